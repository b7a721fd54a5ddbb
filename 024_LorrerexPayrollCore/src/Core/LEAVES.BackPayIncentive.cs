using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.PayrollCore.Lib;
using DBUtil = Lorrerex.DbUtil;
using Lorrerex.PayrollCore.DataAccess;
using System.Globalization;


namespace Lorrerex.PayrollCore.Core
{
    public partial class LEAVES
    {
		#region MEDICAL SCHEME

		/// <summary>
		/// Medical Scheme
		/// </summary>
		private void ProcessClaim(_MEDICAL TableMedical, Dictionary<string, object> dParamUpdates, Dictionary<string, object> dParamConditions,
									string sSQL)
        {
            // Seeds the running group code and claim currency from the row the table is currently
            // on, so a first approved row with the same code joins that group instead of
            // triggering a flush. The two dictionaries and sSQL are caller-supplied scratch
            // values: the dictionaries are cleared and refilled for each row and sSQL is
            // overwritten, so nothing the caller put in them survives.
            _MED_COLDCODE = !string.IsNullOrEmpty(TableMedical.ALLW_DED_CODE.Trim()) ? TableMedical.ALLW_DED_CODE.Trim().ToUpper() : "";
            CLAIM_CURR_CODE = TableMedical.CURRENCY_CODE.Trim();
            _MED_ID = -99999999;

            // Each path through the loop body advances the cursor with MoveNext once before the
            // next iteration, so the counter and the table cursor stay in step across all RowCount
            // rows.
            for (int i1 = 0; i1 < TableMedical.RowCount; i1++)
            {
                // Unapproved claims are neither summed nor stamped; they are left untouched in the
                // MEDICAL table.
                if (TableMedical.CLAIM_APPROVED == false)
                    TableMedical.MoveNext();
                else
                {
                    // Rows with this code are not summed or stamped. After advancing, the group
                    // code and currency are reloaded from the next row, so that row continues the
                    // running total under its own code without a DoInsertAllw call.
                    if (TableMedical.ALLW_DED_CODE == "$CLMGIRO")
                    {
                        TableMedical.MoveNext();
                        _MED_COLDCODE = !string.IsNullOrEmpty(TableMedical.ALLW_DED_CODE.Trim()) ? TableMedical.ALLW_DED_CODE.Trim().ToUpper() : "";
                        CLAIM_CURR_CODE = TableMedical.CURRENCY_CODE.Trim();
                        continue;
                    }

                    // _MED_ISOTTYPE1 is set for every approved row that reaches this point,
                    // whatever its OTTYPE1 value.
                    _MED_ISOTTYPE1 = true;

                    // Rows with a non-zero OTTYPE1 and either a DAYALLOW value or a non-zero
                    // OTTYPE are only flagged through _MED_ISOTLEAVECLAIM and stamped as
                    // transferred; they never add to the running amount. Such rows with neither
                    // and no allowance code are skipped unstamped.
                    if (TableMedical.OTTYPE1 != 0)
                    {
                        if (TableMedical.DAYALLOW != "" || TableMedical.OTTYPE != 0)
                        {
                            _MED_ISOTLEAVECLAIM = true;

                            dParamConditions.Clear();
                            dParamConditions.Add("ID", TableMedical.ID);
                            dParamUpdates.Clear();
                            dParamUpdates.Add("TRANSFER_TO_PAYROLL", 1);
                            // The statement is prepared while dParamUpdates holds only
                            // TRANSFER_TO_PAYROLL, with ID as its condition; ID,
                            // PERIOD_TO_TRANSFER and CYCLE are added to the parameter dictionary
                            // afterwards, for execution only.
                            sSQL = TableMedical.PrepareUpdateStatement("MEDICAL", dParamUpdates, dParamConditions);
                            dParamUpdates.Add("ID", TableMedical.ID);
                            dParamUpdates.Add("PERIOD_TO_TRANSFER", PERIOD);
                            dParamUpdates.Add("CYCLE", CYCLE);
                            TableMedical.ExecutePreparedStatement(sSQL, dParamUpdates);
                            TableMedical.MoveNext();
                            continue;
                        }
                        // Without an allowance code the row has no group to join, so it is skipped
                        // and left unstamped.
                        if (TableMedical.ALLW_DED_CODE == "")
                        {
                            TableMedical.MoveNext();
                            continue;
                        }
                    }
                    else if (!string.IsNullOrEmpty(TableMedical.DAYALLOW))
                    {
                        // Rows with a DAYALLOW value are flagged and stamped the same way as the
                        // OTTYPE1 branch above and add nothing to the running amount.
                        if (TableMedical.DAYALLOW != "" || TableMedical.OTTYPE != 0)
                        {
                            _MED_ISOTLEAVECLAIM = true;

                            dParamConditions.Clear();
                            dParamConditions.Add("ID", TableMedical.ID);

                            dParamUpdates.Clear();
                            dParamUpdates.Add("TRANSFER_TO_PAYROLL", 1);

                            sSQL = TableMedical.PrepareUpdateStatement("MEDICAL", dParamUpdates, dParamConditions);

                            dParamUpdates.Add("ID", TableMedical.ID);
                            dParamUpdates.Add("PERIOD_TO_TRANSFER", PERIOD);
                            dParamUpdates.Add("CYCLE", CYCLE);

                            TableMedical.ExecutePreparedStatement(sSQL, dParamUpdates);
                            TableMedical.MoveNext();
                            continue;
                        }
                        if (string.IsNullOrEmpty(TableMedical.ALLW_DED_CODE))
                        {
                            TableMedical.MoveNext();
                            continue;
                        }
                    }

                    // A change of allowance code closes the previous group: DoInsertAllw runs
                    // while _MED_COLDCODE, CLAIM_CURR_CODE and _MED_NAMT still hold that group's
                    // values, and only then are they switched to the new code and the total reset.
                    // Codes are compared trimmed and upper-cased, so ' med ' and 'MED' share a
                    // group. Rows of one code must be adjacent to form one group; a code that
                    // reappears after another starts a new group.
                    if (_MED_COLDCODE != TableMedical.ALLW_DED_CODE.Trim().ToUpper())
                    {
                        DoInsertAllw();
                        _MED_COLDCODE = TableMedical.ALLW_DED_CODE.Trim().ToUpper();
                        CLAIM_CURR_CODE = TableMedical.CURRENCY_CODE.Trim();
                        _MED_NAMT = 0;
                    }
                    // Only allowance rows change the total: deduction rows subtract
                    // EMPLOYEE_AMOUNT, the rest add EMPLOYER_AMOUNT. An employer row of 50
                    // followed by a deduction row with employee amount 20 leaves _MED_NAMT at 30.
                    // Non-allowance rows add nothing but are still stamped below.
                    if (TableMedical.IS_ALLOWANCE)
                    {
                        if (TableMedical.IS_DEDUCT)
                            _MED_NAMT -= TableMedical.EMPLOYEE_AMOUNT;
                        else
                            _MED_NAMT += TableMedical.EMPLOYER_AMOUNT;
                    }
                    dParamConditions.Clear();
                    dParamConditions.Add("ID", TableMedical.ID);

                    // Unlike the two stamping branches above, PERIOD_TO_TRANSFER and CYCLE are
                    // part of the prepared update here; ID is added after preparation to fill the
                    // condition.
                    dParamUpdates.Clear();
                    dParamUpdates.Add("TRANSFER_TO_PAYROLL", 1);
                    dParamUpdates.Add("PERIOD_TO_TRANSFER", PERIOD);
                    dParamUpdates.Add("CYCLE", CYCLE);
                    sSQL = TableMedical.PrepareUpdateStatement("MEDICAL", dParamUpdates, dParamConditions);
                    dParamUpdates.Add("ID", TableMedical.ID);
                    TableMedical.ExecutePreparedStatement(sSQL, dParamUpdates);
                    TableMedical.MoveNext();
                }
            }

            // The last group has no later code change to flush it, so it is written here, but only
            // when it has a code and a non-zero total; IsHasClaim is set only by this final
            // insert.
            if (_MED_COLDCODE != "" && _MED_NAMT != 0)
            {
                DoInsertAllw();
                IsHasClaim = true;
            }
        }

        #endregion

        /// <summary>
        /// Totals unprocessed leave days and hours for the codes in sLeaveCodeNPLHours that fall in
        /// the current pay cycle, stamps each counted transaction with CYCLE and PERIOD, and, when
        /// the total is positive, values it from salary history and inserts a LEAVEAMT allowance.
        /// It works in three passes: collect distinct leave codes, build a table of the months
        /// their transactions fall in, then scan each month's cycle range per code.
        /// </summary>
        protected void ProcessBackPayForLORREVEX()
        {
            DataRow dr;

            bool IsCyclePeriodSetInDepedentTable = false;
            int dDAY = 0;
            double dDAYTOTAL = 0;
            double dLEAVEAMT = 0;
            int dMONTH = 0;
            int dYEAR = 0;

            // Several leave codes packed into one string with quote-comma-quote separators;
            // LoadByKeyNPLNotProcess and LoadSendDate both receive it as is.
            string sLeaveCodeNPLHours = "ANNU','HOSP','SICK','COMP','MATE','EMATE','CHILDLVE','ACHILD','ECHILD','PATE','SPATE','LOAQ";
            string sLEAVECODE = string.Empty;
            DateTime dtPromotionDate;
            string sLeaveTypeDate;
            _LEAV_TRX LEAV_TRX_Obj;
            DataTable dtAllLeavTrx;
            DataTable dtPeriodListing;

            Dictionary<string, object> dPeriodDetails;
			Dictionary<string, object> dDependentDetails;
			Dictionary<string, object> dLeaveTypesListing;

            double dMaxLeaveAmt, dMinLeaveAmt, dAccumAmt;
            DateTime dtPeriodStart, dtPeriodEnd, dtCutOffDate;

            int tech_id = 0;
            int wpl_id = 0;

            try
			{
				// PERIOD is expected as yyyyMM: both substrings must parse as integers, so a
				// shorter or non-numeric value stops the method here with a wrapped exception.
				tech_id = Convert.ToInt32(PERIOD.Substring(4, 2));
				wpl_id = Convert.ToInt32(PERIOD.Substring(0, 4));
			}
			catch (Exception ex)
			{ throw new Exception("PERIOD variable data error. Leaves.cs(ln:1461). " + ex.Message); }

            dtPromotionDate = DEFAULT_DATE;
            sLeaveTypeDate = string.Empty;
            LEAV_TRX_Obj = new _LEAV_TRX(CONNECTIONS, TRANSACTIONS);
            dtAllLeavTrx = new DataTable();
            dtPeriodListing = new DataTable();

            dDependentDetails = new Dictionary<string, object>();
            dPeriodDetails = new Dictionary<string, object>();
            dLeaveTypesListing = new Dictionary<string, object>();

            dMaxLeaveAmt = 0;
            dMinLeaveAmt = 0;
            dAccumAmt = 0;

            // lib and Com are created on demand, Com for the current employee, cycle and period
            // with the stored profile code, so this method works without a prior setup call.
            if (lib == null) lib = new Library();
            if (Com == null)
            {
                Com = new COMPUTATIONS(EMPCODE, CYCLE, PERIOD, CONNECTIONS, TRANSACTIONS)
                {
                    PROFILECODE = _PROFILECODE
                };
            }

            // InitializeTables fills dtPeriodListing by reference; the code below reads its PERIOD
            // column and adds rows with PERIOD, date and work-day columns.
            InitializeTables("PERIOD", ref dtPeriodListing);

            dPeriodDetails = Com.CalculateCrossPeriods(Com.PAY_GROUP, PERIOD);

            // Both PERIODSTART and PERIODEND must exist and be convertible
            try
			{
				dtPeriodStart = Convert.ToDateTime(dPeriodDetails["PERIODSTART"]);
				dtPeriodEnd = Convert.ToDateTime(dPeriodDetails["PERIODEND"]);
			}
			catch (Exception ex)
			{ throw new Exception("PERIODSTART/PERIODEND variable data error. Leaves.cs(ln:1495). " + ex.Message); }

			// Transactions dated up to the current period end are considered, so unprocessed
			// transactions from earlier months are included as well.
			dtCutOffDate = dtPeriodEnd;

            // First pass: collect each distinct leave code among the unprocessed transactions.
            // Codes are trimmed and upper-cased before use as keys, so 'sick ' and 'SICK' count
            // once.
            if (LEAV_TRX_Obj.LoadByKeyNPLNotProcess(EMPCODE, sLeaveCodeNPLHours, dtCutOffDate))
            {
                dtAllLeavTrx = LEAV_TRX_Obj.GetDataSet.Tables[0];
                for (int i = 0; i < dtAllLeavTrx.Rows.Count; i++)
                {
                    sLEAVECODE = dtAllLeavTrx.Rows[i]["LEAVE_CODE"].ToString().ToString().Trim().ToUpper();
                    if (dLeaveTypesListing.Count == 0) dLeaveTypesListing.Add(sLEAVECODE, sLEAVECODE);
                    else { if (!dLeaveTypesListing.ContainsKey(sLEAVECODE.Trim().ToUpper())) dLeaveTypesListing.Add(sLEAVECODE, sLEAVECODE); }
                }
            }

            if (dLeaveTypesListing.Count > 0)
            {
                // The second and third passes run per leave code. dtPeriodListing and dDAYTOTAL
                // are not reset between codes, so months found for one code are also scanned for
                // later codes and the total spans every code.
                foreach (KeyValuePair<string, object> item in dLeaveTypesListing)
                {
                    string sPeriod = string.Empty;
                    string sLVCodes = item.Key.ToString();
                    // ClearDataSet drops the previous load so RowCount and the cursor reflect only
                    // this code's transactions.
                    if (LEAV_TRX_Obj.RowCount > 0) LEAV_TRX_Obj.ClearDataSet();
                    if (LEAV_TRX_Obj.LoadByKeyNPLNotProcess(EMPCODE, sLVCodes, dtPeriodEnd))
                    {
                        dtAllLeavTrx = LEAV_TRX_Obj.GetDataSet.Tables[0];
                        for (int i = 0; i < dtAllLeavTrx.Rows.Count; i++)
                        {
                            IsCyclePeriodSetInDepedentTable = false;
                            // Each transaction's month key defaults to the yyyyMM of DEFAULT_DATE
                            // and is replaced by the month of its DATE when one is present; a DATE
                            // of 18 March 2024 gives 202403.
                            sPeriod = DEFAULT_DATE.Year.ToString() + DEFAULT_DATE.Month.ToString().PadLeft(2, '0');

                            if (!string.IsNullOrEmpty(dtAllLeavTrx.Rows[i]["DATE"].ToString()))
                            {
                                try
								{
									dtPromotionDate = Convert.ToDateTime(dtAllLeavTrx.Rows[i]["DATE"].ToString());
									sPeriod = dtPromotionDate.Year.ToString() + dtPromotionDate.Month.ToString().PadLeft(2, '0');
								}
								catch (Exception ex)
								{ throw new Exception("dtAllLeavTrx.Rows[i][DATE] variable data error. Leaves.cs(ln:1528). " + ex.Message); }
							}
							else
							{
								dtPromotionDate = DEFAULT_DATE;
								sPeriod = dtPromotionDate.Year.ToString() + dtPromotionDate.Month.ToString().PadLeft(2, '0');
							}

                            // Linear search on the month key, so each month gets at most one row
                            // in dtPeriodListing however many transactions fall in it.
                            for (int j = 0; j < dtPeriodListing.Rows.Count; j++)
                            {
                                if (dtPeriodListing.Rows[j]["PERIOD"].ToString().Trim() == sPeriod.Trim())
                                {
                                    IsCyclePeriodSetInDepedentTable = true;
                                    break;
                                }
                            }

                            if (!IsCyclePeriodSetInDepedentTable)
                            {
                                try
                                {
                                    // A new month gets its start, mid and end dates, their X
                                    // variants and four work-day figures from
                                    // CalculateCrossPeriods for the pay group; dates are passed
                                    // through lib.ResetDateTime and every value is stored as a
                                    // string.
                                    dDependentDetails = Com.CalculateCrossPeriods(Com.PAY_GROUP, sPeriod);
                                    DateTime dtStart, dtMid, dtEnd, dtStartX, dtMidX, dtEndX;
                                    double dFirstHalf, dSecondHalf, dFirstHalfX, dSecondHalfX;
									try
									{
										dtStart = Convert.ToDateTime(dDependentDetails["PERIODSTART"]);
										dtMid = Convert.ToDateTime(dDependentDetails["PERIODMID"]);
										dtEnd = Convert.ToDateTime(dDependentDetails["PERIODEND"]);
										dFirstHalf = Convert.ToDouble(dDependentDetails["FIRSTHALF"]);
										dSecondHalf = Convert.ToDouble(dDependentDetails["SECONDHALF"]);
										dFirstHalfX = Convert.ToDouble(dDependentDetails["FIRSTHALFX"]);
										dSecondHalfX = Convert.ToDouble(dDependentDetails["SECONDHALFX"]);
									}
									catch (Exception ex)
									{ throw new Exception("dPeriodDetails[PERIODSTART]/dPeriodDetails[PERIODMID]/dPeriodDetails[PERIODEND] variable data error. Leaves.cs(ln:1565). " + ex.Message); }

									try
									{
										dtStartX = Convert.ToDateTime(dDependentDetails["PERIODSTARTX"]);
										dtMidX = Convert.ToDateTime(dDependentDetails["PERIODMIDX"]);
										dtEndX = Convert.ToDateTime(dDependentDetails["PERIODENDX"]);
									}
									catch (Exception ex)
									{ throw new Exception("dPeriodDetails[FIRSTHALF]/[SECONDHALF]/[PERIODSTARTX]/[PERIODMIDX]/[PERIODENDX] variable data error. Leaves.cs(ln:1587). " + ex.Message); }

									dr = dtPeriodListing.NewRow();
                                    dr["PERIOD"] = sPeriod;
                                    dr["PERIODSTARTDATE"] = lib.ResetDateTime(dtStart).ToString();
                                    dr["PERIODMIDDATE"] = lib.ResetDateTime(dtMid).ToString();
                                    dr["PERIODENDDATE"] = lib.ResetDateTime(dtEnd).ToString();
                                    dr["PERIODSTARTDATEX"] = lib.ResetDateTime(dtStartX).ToString();
                                    dr["PERIODMIDDATEX"] = lib.ResetDateTime(dtMidX).ToString();
                                    dr["PERIODENDDATEX"] = lib.ResetDateTime(dtEndX).ToString();
                                    dr["WORKDAYFHALF"] = dFirstHalf.ToString();
                                    dr["WORKDAYSHALF"] = dSecondHalf.ToString();
                                    dr["WORKDAYFHALFX"] = dFirstHalfX.ToString();
                                    dr["WORKDAYSHALFX"] = dSecondHalfX.ToString();
                                    dtPeriodListing.Rows.Add(dr);
                                }
                                catch (Exception ex)
                                {
                                    // Any failure while resolving a month, including the wrapped
                                    // exceptions above, is caught here and kept only in a local,
                                    // so that month gets no row and processing continues with the
                                    // next transaction.
                                    string msg = ex.Message.ToString();
                                }
                            }
                        }
                    }

                    int technical_id = 0;
                    for (int i = 0; i < dtPeriodListing.Rows.Count; i++)
                    {
                        if (LEAV_TRX_Obj.RowCount > 0) LEAV_TRX_Obj.ClearDataSet();
                        DateTime dtRangeStart, dtRangeEnd, dtRangeMid;
						try
						{
							dtRangeStart = Convert.ToDateTime(dtPeriodListing.Rows[i]["PERIODSTARTDATE"]);
							dtRangeEnd = Convert.ToDateTime(dtPeriodListing.Rows[i]["PERIODENDDATE"]);
							dtRangeMid = Convert.ToDateTime(dtPeriodListing.Rows[i]["PERIODMIDDATE"]);
						}
						catch (Exception ex)
						{ throw new Exception("dtAllLeavTrx.Rows[i][DATE] variable data error. Leaves.cs(ln:1635). " + ex.Message); }
						// The month range is narrowed to the pay cycle: M keeps start through mid,
						// E runs from the day after mid to the end, and any other cycle keeps the
						// whole month. For 1 to 31 March with mid 15 March, cycle E scans 16 to 31
						// March.
						if (CYCLE == "M") dtRangeEnd = dtRangeMid;
                        if (CYCLE == "E") dtRangeStart = dtRangeMid.AddDays(+1);
                        if (LEAV_TRX_Obj.LoadByKeyNPLNotProcess(EMPCODE, sLVCodes, dtRangeStart, dtRangeEnd))
                        {
                            technical_id++;
                            // Rewind puts the cursor on the first loaded row; every iteration
                            // below ends with MoveNext, so each row is visited once.
                            LEAV_TRX_Obj.Rewind();

                            string sFinancePeriod = string.Empty;
                            for (int wpl_d = 0; wpl_d < LEAV_TRX_Obj.RowCount; wpl_d++)
                            {
                                if (LEAV_TRX_Obj != null && !string.IsNullOrEmpty(LEAV_TRX_Obj.LEAVE_CODE)) sLeaveTypeDate = LEAV_TRX_Obj.LEAVE_CODE.Trim();
                                else sLeaveTypeDate = "";

                                // For LORREVEX, only transactions dated in the current PERIOD and
                                // inside the cycle range are counted and stamped. For other
                                // companies, every returned row counts.
                                if (CustomizeCompany == "LORREVEX")
                                {
                                    dtPromotionDate = Convert.ToDateTime(LEAV_TRX_Obj.DATE);
                                    sPeriod = dtPromotionDate.Year.ToString() + dtPromotionDate.Month.ToString().PadLeft(2, '0');

                                    if (PERIOD != sPeriod)
                                    {
                                        LEAV_TRX_Obj.MoveNext();
                                        continue;
                                    }

                                    // Only transactions inside the cycle range add to the total.
                                    // NPLHOUR rows add their HOUR alone; other codes add DAY plus
                                    // HOUR, so a row with DAY 1 and HOUR 0.5 adds 1.5.
                                    if (dtPromotionDate >= dtRangeStart && dtPromotionDate <= dtRangeEnd)
                                    {
                                        if (sLeaveTypeDate == "NPLHOUR") dDAYTOTAL += LEAV_TRX_Obj.HOUR;
                                        else dDAYTOTAL += LEAV_TRX_Obj.DAY + LEAV_TRX_Obj.HOUR;
                                    }
                                    else
                                    {
                                        LEAV_TRX_Obj.MoveNext();
                                        continue;
                                    }
                                }
                                else
                                {
                                    if (sLeaveTypeDate == "NPLHOUR") dDAYTOTAL += LEAV_TRX_Obj.HOUR;
                                    else dDAYTOTAL += LEAV_TRX_Obj.DAY + LEAV_TRX_Obj.HOUR;
                                }

                                // Each counted transaction is stamped with the current CYCLE and
                                // PERIOD and saved through Save(1); rows skipped by the checks
                                // above are neither counted nor stamped.
                                sFinancePeriod = Get_Leave_Period(LEAV_TRX_Obj.DATE);
                                dYEAR = LEAV_TRX_Obj.DATE.Year;
                                dMONTH = LEAV_TRX_Obj.DATE.Month;
                                dDAY = LEAV_TRX_Obj.DATE.Day;
                                LEAV_TRX_Obj.AUTOID = LEAV_TRX_Obj.AUTOID;
                                LEAV_TRX_Obj.PAY_CYCLE = CYCLE;
                                LEAV_TRX_Obj.PAY_PERIOD = PERIOD;
                                LEAV_TRX_Obj.Save(1);
                                LEAV_TRX_Obj.MoveNext();
                            }
                        }
                    }
                }
            }

            // Valuation happens only when some time was counted. The history window normally ends
            // at PERIOD; when LoadSendDate finds a row, the month of its first SEND_DATE is used
            // instead, and that date is passed on so GetAccumAmountForHourlyRated picks its skip
            // rules.
            if (dDAYTOTAL > 0)
            {
                string sPeriod = PERIOD;
                DateTime SendDate;
                SendDate = default(DateTime);
                LEAV_TRX_Obj.ClearDataSet();

                if (LEAV_TRX_Obj.LoadSendDate(EMPCODE, PERIOD, sLeaveCodeNPLHours))
                {
                    dtAllLeavTrx = LEAV_TRX_Obj.GetDataSet.Tables[0];
                    if (dtAllLeavTrx != null && dtAllLeavTrx.Rows.Count > 0)
                    {
                        SendDate = Convert.ToDateTime(dtAllLeavTrx.Rows[0]["SEND_DATE"]);
                        sPeriod = SendDate.Year.ToString() + SendDate.Month.ToString().PadLeft(2, '0');
                    }
                }

                // The average is held between four and eight times BASESALARY. With BASESALARY 10,
                // an average of 100 gives 80, 30 gives 40, 60 stays 60, and a zero average is
                // replaced by 40 before the checks. A negative average fails both range tests and
                // passes through unchanged.
                dMaxLeaveAmt = BASESALARY * 8;
                dMinLeaveAmt = BASESALARY * 4;
                dAccumAmt = GetAccumAmountForHourlyRated(EMPCODE, sPeriod, SendDate);
                if (dAccumAmt == 0)
                    dAccumAmt = dMinLeaveAmt;
                if (dAccumAmt >= dMaxLeaveAmt) dLEAVEAMT = dMaxLeaveAmt;
                else if (dAccumAmt > 0 && dAccumAmt < dMinLeaveAmt) dLEAVEAMT = dMinLeaveAmt;
                else dLEAVEAMT = dAccumAmt;
                // LORREVEX rounds to CODE6 decimal places, or 2 when CODE6 is empty. Other companies
                // round to DECIMALP with banker's rounding.
                if (CustomizeCompany == "LORREVEX")
                    dLEAVEAMT = lib.FltRound(dLEAVEAMT, CODE6 == string.Empty ? 2 : Convert.ToInt16(CODE6));
                else
                    dLEAVEAMT = Math.Round(dLEAVEAMT, DECIMALP, MidpointRounding.ToEven);

                // sLEAVECODE still holds the code from the last row of the first pass; the counted
                // total dDAYTOTAL is written alongside the rounded amount.
                InsertNPLAllowance("LEAVEAMT", sLEAVECODE, dLEAVEAMT, dDAYTOTAL, "1", -888888, null);
            }
        }

        /// <summary>
        /// Averages salary history amounts of the IDs in SalaryTypeID and types in SalaryType over
        /// a window from six months before LeaveKeyInPeriod to the current PERIOD. Certain cycle
        /// rows are skipped, at most twelve rows are summed, and a positive sum is divided by 6 and
        /// then by 11.
        /// </summary>
        protected double GetAccumAmountForHourlyRated(string EmpNo, string LeaveKeyInPeriod, DateTime SendDate = default(DateTime))
        {
            double dDataSalaryVal = 0;
            string SalaryTypeID = "BASIC','20','LEAVEAMT','14','BACK";
            string SalaryType = "WAGES','ALLOW";

            int intCount = 0;

            DataTable dtMTAccum = new DataTable();
			// LeaveKeyInPeriod must be yyyyMM or ParseExact throws. For 202407 the start is 1
			// January 2024, so sFromPeriod is 202401; the window ends at PERIOD, not at
			// LeaveKeyInPeriod.
			DateTime FromPeriod = DateTime.ParseExact(LeaveKeyInPeriod + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).AddMonths(-6);
			string sFromPeriod = FromPeriod.Year.ToString() + FromPeriod.Month.ToString().PadLeft(2, '0');
			string sToPeriod = PERIOD;

            _P_HTRX P_HTRX_Obj = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            if (P_HTRX_Obj.LoadByPeriod(sFromPeriod, sToPeriod, EmpNo, SalaryTypeID, SalaryType, TRIAL_RAN))
            {
                DataTable dt = P_HTRX_Obj.GetDataSet.Tables[0];
                if (dt != null && dt.Rows.Count > 0)
                {
                    // DataRow.Table returns the table that owns the row, so dtMTAccum is simply dt
                    // here.
                    dtMTAccum = dt.Rows[0].Table;
                }

                if (dtMTAccum != null && dtMTAccum.Rows.Count > 0)
                {
                    // Without a send date, the M-cycle row of the first window month and the row
                    // for the current PERIOD and CYCLE are left out. Counting stops after twelve
                    // included rows, in the order the loader returns them.
                    if (SendDate == default(DateTime))
                    {
                        for (int i = 0; i < dtMTAccum.Rows.Count; i++)
                        {
                            int intPeriodPtr = Convert.ToInt32(dtMTAccum.Rows[i]["PERIOD"]);
                            string sCyclePtr = dtMTAccum.Rows[i]["CYCLE"].ToString().Trim();
                            double dAmtPtr = Convert.ToDouble(dtMTAccum.Rows[i]["AMT_EE"]);
                            if (intPeriodPtr == Convert.ToInt32(sFromPeriod) && sCyclePtr == "M")
                                continue;
                            if (intPeriodPtr == Convert.ToInt32(PERIOD) && CYCLE == sCyclePtr)
                                continue;
                            intCount++;
                            dDataSalaryVal += dAmtPtr;
                            if (intCount == 12)
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < dtMTAccum.Rows.Count; i++)
                        {
                            int intPeriodPtr = Convert.ToInt32(dtMTAccum.Rows[i]["PERIOD"]);
                            string sCyclePtr = dtMTAccum.Rows[i]["CYCLE"].ToString().Trim();
                            double dAmtPtr = Convert.ToDouble(dtMTAccum.Rows[i]["AMT_EE"]);
                            // With a send date after 1900, the first window month's M-cycle row is
                            // skipped only when the send date is past the 15th, and current-period
                            // rows are kept. A non-default date in 1900 or earlier instead skips
                            // the current PERIOD and CYCLE row.
                            if (SendDate.Year > 1900)
                            {
                                if (SendDate.Day > 15 && intPeriodPtr == Convert.ToInt32(sFromPeriod) && sCyclePtr == "M")
                                    continue;
                            }
                            else
                            {
                                if (intPeriodPtr == Convert.ToInt32(PERIOD) && CYCLE == sCyclePtr)
                                    continue;
                            }
                            intCount++;
                            dDataSalaryVal += dAmtPtr;
                            if (intCount == 12)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            // A sum of 6600 returns 6600 / 6 / 11 = 100; a zero or negative sum is returned
            // unchanged, and a failed load returns 0.
            return dDataSalaryVal > 0 ? dDataSalaryVal / 6 / 11 : dDataSalaryVal;
        }



        /// <summary>
        /// Returns the NEXRATE field, refreshing it from the exchange-rate table only in MULTI mode
        /// when LOCAL_CURR_CODE and TransactionCode are non-blank and TransactionCode differs from
        /// FCURR_CODE, ignoring case and spaces. In every other case NEXRATE comes back with
        /// whatever value it already holds.
        /// </summary>
        private double GetExRate(string TransactionCode)
        {
            DataAccess._EXRATE EXRATE_Obj = new _EXRATE(CONNECTIONS, TRANSACTIONS);

            if (IS_MULTI_CURRENCY.Trim() == "MULTI")
            {
                if (LOCAL_CURR_CODE.Trim() != "" && TransactionCode.Trim() != "")
                { 
                    if (FCURR_CODE.Trim().ToUpper() != TransactionCode.Trim().ToUpper())
                    {
                        EXRATE_Obj.LoadByKey(TransactionCode, FCURR_CODE, PERIOD);
                        NEXRATE = EXRATE_Obj.EX_RATE;
                    }
                }
            }

            return NEXRATE;
        }


        /// <summary> 
        /// Leave Incentive
        /// </summary>
        /// <param name="promotionDate"></param>
        public void GetLeaveIncentive(DateTime promotionDate, DateTime ConfirmationDate, 
                                      string JobGrade, string OldLeaveScheme)
        {
            // Works out this year's leave entitlement, spreads it over twelve monthly slots and,
            // when the slot for PERIOD's month is positive, stores it in NBALANCE and calls
            // UpdateAllow. Com's hire and termination dates and period helpers are used without a
            // null check.
            string LS_SCHEME, type = "", sChkLVCategory = "";
            string sProrateMethod = string.Empty;
            DateTime START_DATE, WORKING_START;
            DateTime END_DATE;
            START_DATE = WORKING_START = default(DateTime);
            double dBalThisYear = 0, dNEWENTITLE_O = 0, dNEWENTITLE_N = 0;
            double dYos_O;
            double dYos_N;
            double dYos_Current;
            List<string> BalForMonth = new List<string>();

            LS_SCHEME = LEAVE_SCHEME;
            _LEAVESET LEAV_SET_Obj = new _LEAVESET(CONNECTIONS, TRANSACTIONS);

            // The financial year and month start from PERIOD (yyyyMM) and switch to ALPayPeriod
            // whenever ALEncashCode is non-empty.
            CFINPERIOD = PERIOD.Substring(0, 4);
            CLVMONTH = PERIOD.Substring(4, 2);
            if (USERID == null) USERID = string.Empty;
            if (ALEncashCode != null && ALEncashCode.ToString() != "")
            {
                CFINPERIOD = ALPayPeriod.Substring(0, 4);
                CLVMONTH = ALPayPeriod.Substring(4, 2);
            }

            // Leave settings are looked up from the most specific key to the least: year with
            // scheme, leave code and company, then company and leave code, scheme and leave code,
            // scheme alone, leave code alone, and finally the year alone. The first match sets
            // FINSTMONTH from its START_DATE and the prorate method; with no match the current
            // calendar month and an empty method are used.
            if (LEAV_SET_Obj.LoadByKey(CFINPERIOD.Substring(0, 4), LEAVE_SCHEME, LEAVECODE, COMPANYCODE))
            {
                FINSTMONTH = !string.IsNullOrEmpty(LEAV_SET_Obj.START_DATE.ToString()) ? LEAV_SET_Obj.START_DATE.Month : DateTime.Now.Month;
                sProrateMethod = !string.IsNullOrEmpty(LEAV_SET_Obj.PRORATE_METHOD) ? LEAV_SET_Obj.PRORATE_METHOD : "";
            }
            else if (LEAV_SET_Obj.LoadByCompanyLeaveCode(CFINPERIOD.Substring(0, 4), LEAVECODE, COMPANYCODE))
            {
                FINSTMONTH = !string.IsNullOrEmpty(LEAV_SET_Obj.START_DATE.ToString()) ? LEAV_SET_Obj.START_DATE.Month : DateTime.Now.Month;
                sProrateMethod = !string.IsNullOrEmpty(LEAV_SET_Obj.PRORATE_METHOD) ? LEAV_SET_Obj.PRORATE_METHOD : "";
            }
            else if (LEAV_SET_Obj.LoadByLeaveSchemeLeaveCode(CFINPERIOD.Substring(0, 4), LEAVE_SCHEME, LEAVECODE))
            {
                FINSTMONTH = !string.IsNullOrEmpty(LEAV_SET_Obj.START_DATE.ToString()) ? LEAV_SET_Obj.START_DATE.Month : DateTime.Now.Month;
                sProrateMethod = !string.IsNullOrEmpty(LEAV_SET_Obj.PRORATE_METHOD) ? LEAV_SET_Obj.PRORATE_METHOD : "";
            }
            else if (LEAV_SET_Obj.LoadByKeyLeaveScheme(CFINPERIOD.Substring(0, 4), LEAVE_SCHEME))
            {
                FINSTMONTH = !string.IsNullOrEmpty(LEAV_SET_Obj.START_DATE.ToString()) ? LEAV_SET_Obj.START_DATE.Month : DateTime.Now.Month;
                sProrateMethod = !string.IsNullOrEmpty(LEAV_SET_Obj.PRORATE_METHOD) ? LEAV_SET_Obj.PRORATE_METHOD : "";
            }
            else if (LEAV_SET_Obj.LoadByKeyLeaveCode(CFINPERIOD.Substring(0, 4), LEAVECODE))
            {
                FINSTMONTH = !string.IsNullOrEmpty(LEAV_SET_Obj.START_DATE.ToString()) ? LEAV_SET_Obj.START_DATE.Month : DateTime.Now.Month;
                sProrateMethod = !string.IsNullOrEmpty(LEAV_SET_Obj.PRORATE_METHOD) ? LEAV_SET_Obj.PRORATE_METHOD : "";
            }
            else if (LEAV_SET_Obj.LoadByKey(CFINPERIOD.Substring(0, 4)))
            {
                FINSTMONTH = !string.IsNullOrEmpty(LEAV_SET_Obj.START_DATE.ToString()) ? LEAV_SET_Obj.START_DATE.Month : DateTime.Now.Month;
                sProrateMethod = !string.IsNullOrEmpty(LEAV_SET_Obj.PRORATE_METHOD) ? LEAV_SET_Obj.PRORATE_METHOD : "";
            }
            else
            {
                FINSTMONTH = DateTime.Now.Month;
                sProrateMethod = "";
            }

            // A terminated employee's financial period comes from the termination month; otherwise
            // from the year and month chosen above.
            if (Com.TERMINATION_DATE.Year > 1900)
                CFINPERIOD = Com.GetFinPeriod(Com.TERMINATION_DATE.Year.ToString() +
                                              Com.TERMINATION_DATE.Month.ToString().PadLeft(2, '0'));
            else
                CFINPERIOD = Com.GetFinPeriod(CFINPERIOD + CLVMONTH);

            try
            {
                // CLVMONTH is recomputed by GetAnnMth from PERIOD, the financial year, FINSTMONTH
                // and the prorate method; CFINPERIOD must begin with a four-digit year or the
                // wrapped exception is thrown.
                CLVMONTH = Com.GetAnnMth(PERIOD, Convert.ToInt32(CFINPERIOD.Substring(0, 4)), FINSTMONTH, sProrateMethod);
            }
            catch (Exception ex)
			{ throw new Exception("CFINPERIOD/Com.GetAnnMth() variable data error. Leaves.cs(ln:2226). " + ex.Message); }

			// sChkLVCategory later selects the rounding applied by lib.rouding to the year's
			// balance.
			sChkLVCategory = LEAV_SET_Obj.CURRENT_METHOD;

            START_DATE = LEAV_SET_Obj.START_DATE;
            END_DATE = LEAV_SET_Obj.END_DATE;

            // Find Leave Category
            if (LEAV_SET_Obj.CATEGORY.Trim() == "L" || LEAV_SET_Obj.CATEGORY.Trim() == "") type = LS_SCHEME;
            else if (LEAV_SET_Obj.CATEGORY.Trim() == "C") type = CATEGORY;
            else type = JobGrade;

            // FINSTMONTH is overwritten with the hire month here, replacing the settings-based
            // value already passed to GetAnnMth.
            FINSTYEAR = Com.HIRED_DATE.Year;
            FINSTMONTH = Com.HIRED_DATE.Month;
            LC_DAY = Com.HIRED_DATE.Day;

            dNEWENTITLE_O = 0;
            dNEWENTITLE_N = 0;
            // WORKING_START comes from Com.FindAnneryClder with the hire date and the settings
            // year end, and is compared with the settings year below.
            WORKING_START = Com.FindAnneryClder(Com.HIRED_DATE, LEAV_SET_Obj.END_DATE);
            dBalThisYear = 0;

            // A promotion inside the settings year splits service at the day before promotion: the
            // old scheme gets the years up to then, the current category the years to year end,
            // and promotionDate moves back one day for the month split later. Service months are
            // GetEntitlePeriod differences: hired 20 March 2020 gives 24244, year end 31 December
            // 2024 gives 24300, so 56 months or about 4.67 years.
            if (promotionDate.Year > 1900 && promotionDate >= START_DATE && promotionDate <= END_DATE)
            {
                dYos_O = GetEntitlePeriod(Com.HIRED_DATE, "HIRED_DATE", 15);
                dYos_O = GetEntitlePeriod(promotionDate.AddDays(-1), "", 0) - dYos_O;

                dYos_O = dYos_O / 12;
                dYos_N = GetEntitlePeriod(Com.HIRED_DATE, "HIRED_DATE", 15);
                dYos_N = GetEntitlePeriod(END_DATE, "", 0) - dYos_N;

                dYos_N = dYos_N / 12;
                dNEWENTITLE_O = Allocate(OldLeaveScheme, dYos_O);
                dNEWENTITLE_N = Allocate(type, dYos_N);

                promotionDate = promotionDate.AddDays(-1);
            }
            else if (WORKING_START.Year > 1900 && WORKING_START >= START_DATE && WORKING_START <= END_DATE &&
                     Com.HIRED_DATE < START_DATE)
            {
                // When WORKING_START falls in the settings year for someone hired before it, both
                // entitlements use the current category, split at the day before WORKING_START.
                dYos_O = GetEntitlePeriod(Com.HIRED_DATE, "HIRED_DATE", 15);
                dYos_O = GetEntitlePeriod(WORKING_START.AddDays(-1), "", 0) - dYos_O;

                dYos_O = dYos_O / 12;
                dYos_N = GetEntitlePeriod(Com.HIRED_DATE, "HIRED_DATE", 15);
                dYos_N = GetEntitlePeriod(END_DATE, "", 0) - dYos_N;
                dYos_N = dYos_N / 12;
   
                dNEWENTITLE_O = Allocate(type, dYos_O);
                dNEWENTITLE_N = Allocate(type, dYos_N);
            }
            else
            {
                // Otherwise one entitlement covers the year, with service counted to END_DATE
                // using the day-15 cutoff, and the new entitlement stays 0.
                dYos_O = GetEntitlePeriod(Com.HIRED_DATE, "HIRED_DATE", 15);
                dYos_O = GetEntitlePeriod(END_DATE, "END_DATE", 15) - dYos_O;

                dYos_O = dYos_O / 12;
                dYos_N = 0;
                dNEWENTITLE_O = Allocate(type, dYos_O);
                dNEWENTITLE_N = 0;
            }

            int iHiredYear = Com.HIRED_DATE.Year, iHiredMonth = Com.HIRED_DATE.Month, iHiredDay = Com.HIRED_DATE.Day;
            int CNFIRMEDYEAR = ConfirmationDate.Year, CNFIRMEDMONTH = ConfirmationDate.Month, CNFIRMEDDAY = ConfirmationDate.Day;
            int TERMINATEYEAR = Com.TERMINATION_DATE.Year, TERMINATEMONTH = Com.TERMINATION_DATE.Month, TERMINATEDAY = Com.TERMINATION_DATE.Day;
            int PROMOTEYEAR = promotionDate.Year, PROMOTEMONTH = promotionDate.Month, PROMOTEDAY = promotionDate.Day;
            // iSTART and iEND are zero-based month indexes into BalForMonth, January being 0.
            int iSTART = 0, iEND = 11;

            // All twelve slots start as "0", so a month outside iSTART..iEND leaves NBALANCE at
            // zero.
            for (int i = 0; i <= 11; i++)
            {
                BalForMonth.Add("0");
            }

            // dYos_Current is the months between hire and confirmation as measured by
            // lib.MonthDateDiff.
            dYos_Current = lib.MonthDateDiff(Com.HIRED_DATE, ConfirmationDate);

            //Ticket #219231 If employees hired date in current year, then no need to add FINSTMONTH month,as calcualted dYos_Current
            if (Com.HIRED_DATE.Year > 1900 && Com.HIRED_DATE.Year == Convert.ToInt32(PERIOD.Substring(0, 4)))
            {
                // Hired this year: the entitlement is prorated from the hire month, less the
                // months up to confirmation. With a yearly entitlement of 12, hire on 10 March and
                // dYos_Current 3, the balance is 1 × 10 − 1 × 3 = 7. A confirmation in a later
                // year has its month pushed on by 12 per year so the start index keeps counting.
                if (CNFIRMEDYEAR > iHiredYear)
                    CNFIRMEDMONTH = CNFIRMEDMONTH + (CNFIRMEDYEAR - iHiredYear) * 12;

                // A hire day before the 15th counts the hire month itself, 12 − month + 1 months,
                // and filling starts at the confirmation month's own index; later hire days start
                // one slot further on.
                if (Com.HIRED_DATE.Day < 15)
                {
                    dBalThisYear = dNEWENTITLE_O / 12 * (12 - iHiredMonth + 1) - dNEWENTITLE_O / 12 * dYos_Current;
                    iSTART = CNFIRMEDMONTH - 1;
                }
                else
                {
                    dBalThisYear = dNEWENTITLE_O / 12 * (12 - iHiredMonth) - dNEWENTITLE_O / 12 * dYos_Current;
                    iSTART = CNFIRMEDMONTH;
                }
            }
            else if (CNFIRMEDDAY > 0 && CNFIRMEDYEAR == Convert.ToInt32(PERIOD.Substring(0, 4)))
            {
                // Confirmed this year: the balance covers the months after confirmation, one fewer
                // when the hire day is the 15th or later. An entitlement of 12 confirmed in April
                // gives 8, or 7 for a late-month hire.
                if (iHiredDay < 15)
                {
                    dBalThisYear = dNEWENTITLE_O / 12 * (12 - CNFIRMEDMONTH);
                    iSTART = CNFIRMEDMONTH - 1;
                }
                else
                {
                    dBalThisYear = dNEWENTITLE_O / 12 * (12 - CNFIRMEDMONTH - 1);
                    iSTART = CNFIRMEDMONTH;
                }
            }
            else if (WORKING_START.Year > 0 && WORKING_START >= START_DATE && WORKING_START <= END_DATE)
            {
                //Case 1232 - Entitlement Method for Increment
                dBalThisYear = dNEWENTITLE_O / 12 * PROMOTEMONTH + dNEWENTITLE_N / 12 * (12 - PROMOTEMONTH);
            }
            else
            {

                // With a new entitlement, months before the promotion month use the old rate and
                // the rest the new; a July promotion with old 12 and new 18 gives 1 × 6 + 1.5 × 6
                // = 15. PROMOTEMONTH comes from the date already moved back one day. Without a new
                // entitlement the full old one is used.
                if (dNEWENTITLE_N > 0)
                {
                    dBalThisYear = dNEWENTITLE_O / 12 * (PROMOTEMONTH - 1) + dNEWENTITLE_N / 12 * (12 - PROMOTEMONTH + 1);
                }
                else dBalThisYear = dNEWENTITLE_O;
            }
            dBalThisYear = lib.rouding(sChkLVCategory, dBalThisYear);

            // Only deduct for past employees
            if (Com.TERMINATION_DATE.Year > 1900 && TERMINATEYEAR < Convert.ToInt32(PERIOD.Substring(0, 4))) iEND = 0;
            else if (Com.TERMINATION_DATE.Year > 1900 && TERMINATEYEAR == Convert.ToInt32(PERIOD.Substring(0, 4)))
            {
                // A termination after the 15th keeps the termination month as the last slot,
                // otherwise the month before ends it: 20 June gives iEND 5, 10 June gives 4, and a
                // termination in an earlier year gives 0.
                if (TERMINATEDAY > 15) iEND = TERMINATEMONTH - 1;
                else iEND = TERMINATEMONTH - 2;
            }

            // Each slot from iSTART to iEND gets "1" and takes one from the balance, except the
            // final slot of a non-terminated employee, which receives what is left. A balance of
            // 14 over slots 0 to 11 leaves 1 in January to November and 3 in December. If iEND is
            // below iSTART, no slot is filled.
            for (int i = iSTART; i <= iEND; i++)
            {
                if (i == iEND && Com.TERMINATION_DATE.Year <= 1900) BalForMonth[i] = dBalThisYear.ToString();
                else if (i == iEND && Com.TERMINATION_DATE.Year > 1900)
                {
                    BalForMonth[i] = "1"; dBalThisYear -= 1;
                }
                else
                {
                    BalForMonth[i] = "1"; dBalThisYear -= 1;
                }
            }

            // NBALANCE is the slot for PERIOD's month, so the monthly split above decides what
            // this run passes to UpdateAllow.
            NBALANCE = Convert.ToDouble(BalForMonth[Convert.ToInt32(PERIOD.Substring(4, 2)) - 1]);

            // LVTX_Obj is emptied of loaded rows before UpdateAllow runs.
            if (LVTX_Obj != null && LVTX_Obj.RowCount > 0) LVTX_Obj.ClearDataSet();

            if (NBALANCE > 0)
            {
                UpdateAllow();
            }
        }

        /// <summary>
        /// Looks up the entitlement for a category by service years. The first row whose FROM..TO
        /// range contains the years wins and ends the scan; a row with TO 0 and FROM at or below
        /// the years is open-ended and is remembered but can be replaced by a later match. Rows 0–5
        /// → 14 and 5–0 → 18 give 14 for 5 years and 18 for 7; no match returns 0.
        /// </summary>
        private double Allocate(string Category, double nServiceYear)
        {
            double dEntitlement = 0;

            _ALLOCATE ALOCT_Obj = new _ALLOCATE(CONNECTIONS, TRANSACTIONS);

            if (ALOCT_Obj.LoadByKey(Category))
            {
                ALOCT_Obj.Rewind();
                for (int i = 0; i < ALOCT_Obj.RowCount; i++)
                {
                    if (nServiceYear >= ALOCT_Obj.FROM && nServiceYear <= ALOCT_Obj.TO)
                    {
                        dEntitlement = ALOCT_Obj.ENTILEMENT;
                        break;
                    }
                    else if (nServiceYear >= ALOCT_Obj.FROM && ALOCT_Obj.TO == 0)
                    {
                        dEntitlement = ALOCT_Obj.ENTILEMENT;
                    }
                    ALOCT_Obj.MoveNext();
                }
            }
            ALOCT_Obj = null;
            return dEntitlement;
        }


        /// <summary>
        /// Turns a date into a month count, year × 12 + month, with a half-month rule, so the
        /// difference of two results is months of service. A hire date with cutoff 15 counts from
        /// the next month when its day is 15 or later; any other date with cutoff 15 drops back a
        /// month when its day is before 15; other cutoffs ignore the day. Hire on 10 March 2020
        /// gives 24243, the same date as an end gives 24242. Default dates and years before 1900
        /// return 0, and the dYear, dMonth and dDay fields are overwritten.
        /// </summary>
        private double GetEntitlePeriod(DateTime scrDate, string scrType, int GetCutOffValue)
        {
            double ispan = 0;

            if (scrDate == default(DateTime) || scrDate.Year < 1900)
                return ispan;
            else
            {
                dYear = scrDate.Year;
                dMonth = scrDate.Month;
                dDay = scrDate.Day;

                if (scrType == "HIRED_DATE")
                {
                    if (GetCutOffValue == 15)
                    {
                        if (dDay < 15)
                            ispan = dYear * 12 + dMonth;
                        else
                            ispan = dYear * 12 + dMonth + 1;
                    }
                    else
                    {
                        ispan = dYear * 12 + dMonth;
                    }
                }
                else
                {
                    if (GetCutOffValue == 15)
                    {
                        if (dDay >= 15)
                            ispan = dYear * 12 + dMonth;
                        else
                            ispan = dYear * 12 + dMonth - 1;
                    }
                    else
                        ispan = dYear * 12 + dMonth;
                }

                return ispan;
            }
        }
    }
}
