/*
 * Calculates no-pay-leave back pay deductions for one employee and posts them as allowance
 * entries. Process_NPLBackPay works in two phases. First it reads the leave transactions up to a
 * cut-off date and caches, in dtPeriodLoop, one row for each pay period those leaves fall in. Then
 * it reloads the leave for each cached period, works out a count and a rate for each record,
 * stamps the record with the current PAY_PERIOD and PAY_CYCLE and saves it. Day-based results
 * collect in the dtDednpl field and are reduced and inserted at the end, while hourly NPLHOUR
 * records in the main pass are inserted straight away. Get_Leave_Period maps a leave date to its
 * pay-calendar period through Com, so Com must already exist when it is called.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;

namespace Lorrerex.PayrollCore.Core
{
    public partial class LEAVES
    {
        #region Process NPL BackPay
        /// <summary>
        /// Needs PERIOD as a "yyyyMM" string, plus EMPCODE, CYCLE, LeaveCodeMapped and
        /// AllowanceLeaveMapped set on the instance. Bad period or date data is rethrown as a plain
        /// Exception that carries the original message.
        /// </summary>
        protected void Process_NPLBackPay()
        {
            DataRow dR;

            // Set when the current leave date's period is already cached in dtPeriodLoop, so the
            // cross-period lookup is not repeated for it.
            bool Exist = false;

            int v_day = 0;
            // Amount of leave for the current record: hours for hourly codes, otherwise DAY plus
            // HOUR. It is reset at the start of each cached period.
            double TP = 0;
            // Rate for the current record. It is rounded and then negated before use, so
            // deductions are carried as negative rates.
            double NPL_R = 0;

            int v_month = 0;
            int v_year = 0;

            // Rebuilt on every call so rows from an earlier run never reach the final insert. Each
            // row is one pending deduction: rate, count, leave code and target allowance code.
            dtDednpl = new DataTable();
            dtDednpl.Columns.Add(new DataColumn("RATE", typeof(double))); //NPL_R
            dtDednpl.Columns.Add(new DataColumn("DAYCOUNT", typeof(double))); //TP
            dtDednpl.Columns.Add(new DataColumn("NPLCODE", typeof(string))); //lTYPE
            dtDednpl.Columns.Add(new DataColumn("ALLOWCODE", typeof(string))); //lTYPE

            int vyear, vmonth;

            try
            {
                // PERIOD "202403" gives month 3 and year 2024. A value shorter than six characters
                // or with non-digits throws here, and the exception is wrapped.
                vmonth = Convert.ToInt32(PERIOD.Substring(4, 2));
                vyear = Convert.ToInt32(PERIOD.Substring(0, 4));
            }
            catch (Exception e)
            {
                throw new Exception("PERIOD variable data error. Leaves.cs(ln:1461). " + e.Message);
            }

            DateTime ldate = DEFAULT_DATE;
            string lType = string.Empty;

            _LEAV_TRX TRX = new _LEAV_TRX(this.CONNECTIONS, this.TRANSACTIONS);

            DataTable dtPeriodLoop = new DataTable();
            Dictionary<string, object> dPeriodDetails = new Dictionary<string, object>();
            Dictionary<string, object> dPeriodDetails2 = new Dictionary<string, object>();
            #region add lib and comput classes
            // Both helpers are created only when missing, so a COMPUTATIONS instance already set
            // up, with its own profile code, is reused.
            if (lib == null) lib = new Lorrerex.PayrollCore.Lib.Library();
            if (Com == null)
            {
                Com = new COMPUTATIONS(EMPCODE, CYCLE, PERIOD, this.CONNECTIONS, this.TRANSACTIONS);
                Com.PROFILECODE = _PROFILECODE;
            }
            #endregion
            // dtPeriodLoop is prepared by reference. It must end up with the PERIOD, date, X-date,
            // WORKDAY and PG_ columns that the row-filling code below writes, or those assignments
            // fail.
            InitializeTables("PERIOD", ref dtPeriodLoop);
            
            // Active ("AC") and "NH" employees read their period dates from the "LEAVE" calendar,
            // and every other status uses the employee's own pay group. CalculateCrossPeriods
            // below still always receives the employee's pay group.
            string _paygrpcd = Com.PAY_GROUP;
            string _tpaygrp = "LEAVE";
            if (EMPSTATUS != "AC" && EMPSTATUS != "NH")
                _tpaygrp = _paygrpcd;

            // The returned dictionary must hold PERIODSTART, PERIODEND and PERIODMID. A missing
            // key or a non-date value makes the conversions below throw.
            dPeriodDetails = Com.CalculateCrossPeriods(_paygrpcd, PERIOD);

            DateTime PERIODSTART;
            DateTime PERIODEND;
            DateTime PERIODMID;
            DateTime PERIODSTARTDATE;
            DateTime PERIODENDDATE;
            DateTime PERIODMIDDATE;

            try
            {
                PERIODSTART = Convert.ToDateTime(dPeriodDetails["PERIODSTART"]);
                PERIODEND = Convert.ToDateTime(dPeriodDetails["PERIODEND"]);
                PERIODMID = Convert.ToDateTime(dPeriodDetails["PERIODMID"]);
                PERIODSTARTDATE = Convert.ToDateTime(dPeriodDetails["PERIODSTART"]);
                PERIODENDDATE = Convert.ToDateTime(dPeriodDetails["PERIODEND"]);
                PERIODMIDDATE = Convert.ToDateTime(dPeriodDetails["PERIODMID"]);
            }
            catch (Exception e)
            {
                throw new Exception("PERIODSTART/PERIODEND variable data error. Leaves.cs(ln:1495). " + e.Message);
            }

            // When the chosen calendar has a row for PERIOD, its start, mid and end dates replace
            // the computed ones. Otherwise the CalculateCrossPeriods values stay.
            _PGRP_TRX mPGRP = new _PGRP_TRX(this.CONNECTIONS, this.TRANSACTIONS);
            //Load first time...
            if (mPGRP.LoadByKey(_tpaygrp, PERIOD))
            {
                PERIODEND = mPGRP.END_DATE;
                PERIODSTART = mPGRP.START_DATE;
                PERIODMID = mPGRP.MID_DATE;
            }           

            // The cut-off date for fetching leave is the period's mid date for LORREVEX on cycle M, and
            // the period end date otherwise.
            if (CYCLE == "M" && CustomizeCompany == "LORREVEX")
                PERIODENDDATE = PERIODMID;
            else
                PERIODENDDATE = PERIODEND;

            /* For Semi Monthly Leave Remain YTD Backpay. */
            if (Com.IS_SEMI_MTH == "T" && CYCLE == "M" && CustomizeCompany != "LORREVEX")
            {
                // Together with the branch above, the cut-off is the end date only when the
                // company is not LORREVEX and the pay group is not a semi-monthly group on cycle
                // "M". In every other case it is the mid date.
                PERIODENDDATE = PERIODMID;
            }
            

            string ACTUAL_PERIOD = string.Empty;
            bool rowFound = false;
            // This full load only decides which periods are cached. The amounts themselves come
            // from the per-period reloads in the second loop.
            rowFound = TRX.LoadByKeyNPLReProcessBackPay(EMPCODE, LeaveCodeMapped, PERIODENDDATE, PERIOD, CYCLE);

            if (rowFound)
            {
                // Rows are read by index from the first table instead of through the TRX cursor,
                // which leaves the cursor untouched.
                DataTable dtAllLeavTrx = TRX.GetDataSet.Tables[0];
                
                for (int i = 0; i < dtAllLeavTrx.Rows.Count; i++)
                {
                    Exist = false;
                    // The fallback key is built from DEFAULT_DATE and is used when the record's
                    // DATE is empty. The month is padded, so a date of 15 March 2024 gives
                    // "202403".
                    ACTUAL_PERIOD = (DEFAULT_DATE.Year).ToString() + (DEFAULT_DATE.Month).ToString().PadLeft(2, '0');
                    if (!string.IsNullOrEmpty(dtAllLeavTrx.Rows[i]["DATE"].ToString()))
                    {
                        try
                        {
                            ldate = Convert.ToDateTime(dtAllLeavTrx.Rows[i]["DATE"].ToString());
                            ACTUAL_PERIOD = (ldate.Year).ToString() + (ldate.Month).ToString().PadLeft(2, '0');
                        }
                        catch (Exception e)
                        {
                            throw new Exception("dtAllLeavTrx.Rows[i][DATE] variable data error. Leaves.cs(ln:1528). " + e.Message);
                        }
                    }
                    else
                    {
                        ldate = DEFAULT_DATE;
                        ACTUAL_PERIOD = (ldate.Year).ToString() + (ldate.Month).ToString().PadLeft(2, '0');
                    }                    
                    //Fill in the Datetable for future reference.
                    for (int x = 0; x < dtPeriodLoop.Rows.Count; x++)
                    {
                        // A cached row counts as a match only when its cross-period end date is on
                        // or after the leave date and its PERIOD equals the leave's calendar
                        // month.
                        if (Convert.ToDateTime(dtPeriodLoop.Rows[x]["PERIODENDDATEX"]) >= ldate)
                        {
                            if (dtPeriodLoop.Rows[x]["PERIOD"].ToString().Trim() == ACTUAL_PERIOD.Trim())
                            {
                                Exist = true;
                                break;
                            }
                        }
                    }
                    if (!Exist)
                    {
                        try
                        {
                            //Get the Actual Period List;
                            dPeriodDetails = Com.CalculateCrossPeriods(_paygrpcd, ACTUAL_PERIOD);

                            DateTime PERIODSTARTDATEX;
                            DateTime PERIODENDDATEX;
                            DateTime PERIODMIDDATEX;
                            double FIRSTHALF;
                            double SECONDHALF;
                            double FIRSTHALFX;
                            double SECONDHALFX;
                            try
                            {
                                PERIODSTARTDATEX = Convert.ToDateTime(dPeriodDetails["PERIODSTART"]);
                                PERIODMIDDATEX = Convert.ToDateTime(dPeriodDetails["PERIODMID"]);
                                PERIODENDDATEX = Convert.ToDateTime(dPeriodDetails["PERIODEND"]);
                                // The half-month workday counts come from this first dictionary
                                // and are kept even if the dictionary is replaced further down.
                                FIRSTHALF = Convert.ToDouble(dPeriodDetails["FIRSTHALF"]);
                                SECONDHALF = Convert.ToDouble(dPeriodDetails["SECONDHALF"]);
                                FIRSTHALFX = Convert.ToDouble(dPeriodDetails["FIRSTHALFX"]);
                                SECONDHALFX = Convert.ToDouble(dPeriodDetails["SECONDHALFX"]);

                                PERIODSTARTDATE = Convert.ToDateTime(dPeriodDetails["PERIODSTART"]);
                                PERIODENDDATE = Convert.ToDateTime(dPeriodDetails["PERIODEND"]);
                                PERIODMIDDATE = Convert.ToDateTime(dPeriodDetails["PERIODMID"]);

                                // Dictionary.Add throws when the key already exists. The catch
                                // below would wrap that exception.
                                dPeriodDetails.Add("PG_PERIODSTARTDATE", PERIODSTARTDATE);
                                dPeriodDetails.Add("PG_PERIODMIDDATE", PERIODMIDDATE);
                                dPeriodDetails.Add("PG_PERIODENDDATE", PERIODENDDATE);
                            }
                            catch (Exception e)
                            {
                                throw new Exception("dPeriodDetails[PERIODSTART]/dPeriodDetails[PERIODMID]/dPeriodDetails[PERIODEND] variable data error. Leaves.cs(ln:1565). " + e.Message);
                            }
                            
                            // A fresh object, so the dataset from the load for the current PERIOD
                            // is not mixed into this lookup.
                            mPGRP = new _PGRP_TRX(this.CONNECTIONS, this.TRANSACTIONS);

                            //Load 2nd time...
                            if (mPGRP.LoadByKey(_tpaygrp, ACTUAL_PERIOD))
                            {
                                PERIODENDDATEX = mPGRP.END_DATE;
                                PERIODSTARTDATEX = mPGRP.START_DATE;
                                PERIODMIDDATEX = mPGRP.MID_DATE;
                            
                                // Example: a leave on 30 March whose period for "202403" ends on
                                // 25 March is looked up again by its own date. ACTUAL_PERIOD then
                                // becomes whatever period the calendar holds for that date.
                                if (ldate > PERIODENDDATEX) //if last day of leave in previous month and full leave in last month.
                                {
                                    // The dataset is emptied before the by-date load so the
                                    // earlier row does not remain.
                                    if ((object)mPGRP != null && mPGRP.RowCount > 0)
                                        mPGRP.ClearDataSet();

                                    if (mPGRP.LoadPeriodByDate(_tpaygrp, ldate.ToString("yyyy-MM-dd")))
                                    {
                                        PERIODENDDATEX = mPGRP.END_DATE;
                                        PERIODSTARTDATEX = mPGRP.START_DATE;
                                        PERIODMIDDATEX = mPGRP.MID_DATE;
                                        ACTUAL_PERIOD = mPGRP.PERIOD;
                                    }
                                }
                                
                                // Recomputed with the calendar pay group and the possibly shifted
                                // period. When no calendar row exists, the X keys below are read
                                // from the dictionary built at the top of the try.
                                dPeriodDetails = Com.CalculateCrossPeriods(_tpaygrp, ACTUAL_PERIOD);
                            }

                            DateTime PERIODSTARTDATEX2;                                
                            DateTime PERIODMIDDATEX2;                            
                            DateTime PERIODENDDATEX2;

                            try
                            {
                                // These cross-period dates fill the X columns that the cache-hit
                                // test above compares against.
                                PERIODSTARTDATEX2 = Convert.ToDateTime(dPeriodDetails["PERIODSTARTX"]);
                                PERIODMIDDATEX2 = Convert.ToDateTime(dPeriodDetails["PERIODMIDX"]);
                                PERIODENDDATEX2 = Convert.ToDateTime(dPeriodDetails["PERIODENDX"]);
                            }
                            catch (Exception e)
                            {
                                throw new Exception("dPeriodDetails[FIRSTHALF]/[SECONDHALF]/[PERIODSTARTX]/[PERIODMIDX]/[PERIODENDX] variable data error. Leaves.cs(ln:1587). " + e.Message);
                            }
                            // A period already cached under its pay-calendar key is not added again.
                            if (dtPeriodLoop.Select("PERIOD='" + ACTUAL_PERIOD + "'").Length > 0)
                                continue;
                            // Dates are stored as text after ResetDateTime, and later reads turn
                            // them back into dates with Convert.ToDateTime.
                            dR = dtPeriodLoop.NewRow();
                            dR["PERIOD"] = ACTUAL_PERIOD;
                            dR["PERIODSTARTDATE"] = lib.ResetDateTime(PERIODSTARTDATEX).ToString();
                            dR["PERIODMIDDATE"] = lib.ResetDateTime(PERIODMIDDATEX).ToString();
                            dR["PERIODENDDATE"] = lib.ResetDateTime(PERIODENDDATEX).ToString();
                            dR["PERIODSTARTDATEX"] = lib.ResetDateTime(PERIODSTARTDATEX2).ToString();
                            dR["PERIODMIDDATEX"] = lib.ResetDateTime(PERIODMIDDATEX2).ToString();
                            dR["PERIODENDDATEX"] = lib.ResetDateTime(PERIODENDDATEX2).ToString();
                            dR["WORKDAYFHALF"] = FIRSTHALF.ToString();
                            dR["WORKDAYSHALF"] = SECONDHALF.ToString();
                            dR["WORKDAYFHALFX"] = FIRSTHALFX.ToString();
                            dR["WORKDAYSHALFX"] = SECONDHALFX.ToString();

                            // The PG_ columns keep the dates returned by CalculateCrossPeriods,
                            // not the calendar-overridden dates. The LORREVEX/UEMS rate calculation
                            // reads these columns.
                            dR["PG_PERIODSTARTDATE"] = PERIODSTARTDATE;
                            dR["PG_PERIODMIDDATE"] = PERIODMIDDATE;
                            dR["PG_PERIODENDDATE"] = PERIODENDDATE;

                            //Fill Period. for Future Reference
                            dtPeriodLoop.Rows.Add(dR);
                        }
                        catch (Exception e)
                        {
                            // Any failure while building one period is caught here, including the
                            // wrapped exceptions thrown above. That leave adds no cache row and
                            // the loop moves on to the next transaction.
                            string mes = e.Message.ToString();
                        }
                    }
                }
            }

            // These counters only feed the sequence number computed for mapped-code rows.
            int additional_iteration = 0;
            int total_additional_iteration = 0;
            // Second phase: one pass per cached period, in the order the periods were added.
            for (int i = 0; i < dtPeriodLoop.Rows.Count; i++)
            {                
                // The cursor object is cleared so each period's load starts empty.
                TP = 0;
                if (TRX.RowCount > 0)
                    TRX.ClearDataSet();

                DateTime PERIODSTARTDATE1;
                DateTime PERIODENDDATE1;
                DateTime PERIODMIDDATE1;
                try
                {
                    // Reads the calendar-adjusted dates of the cached period, not the cross-period
                    // X dates.
                    PERIODSTARTDATE1 = Convert.ToDateTime(dtPeriodLoop.Rows[i]["PERIODSTARTDATE"]);
                    PERIODENDDATE1 = Convert.ToDateTime(dtPeriodLoop.Rows[i]["PERIODENDDATE"]);
                    PERIODMIDDATE1 = Convert.ToDateTime(dtPeriodLoop.Rows[i]["PERIODMIDDATE"]);

                }
                catch (Exception e)
                {
                    throw new Exception("dtAllLeavTrx.Rows[i][DATE] variable data error. Leaves.cs(ln:1635). " + e.Message);
                }

                // Same cut-off rule as at the start, applied to this period. The semi-monthly
                // override below takes PERIODMID of the current PERIOD, not this cached period's
                // mid date.
                if (CYCLE == "M" && CustomizeCompany == "LORREVEX")
                    PERIODENDDATE = PERIODMIDDATE1;
                else
                    PERIODENDDATE = PERIODENDDATE1;

                /* For Semi Monthly Leave Remain YTD Backpay. */
                if (Com.IS_SEMI_MTH == "T" && CYCLE == "M" && CustomizeCompany != "LORREVEX")
                {
                    PERIODENDDATE = PERIODMID;
                }                

                bool NPL_BACKPAY_ROW_FOUND = false;
                // Loads leave from this period's start date up to the chosen cut-off.
                NPL_BACKPAY_ROW_FOUND = TRX.LoadByKeyNPLReProcessBackPayByPeriod(EMPCODE, PERIODSTARTDATE1, PERIODENDDATE, PERIOD, CYCLE);

                if (NPL_BACKPAY_ROW_FOUND)
                {
                    // The loop moves through TRX as a cursor. Every path calls MoveNext exactly
                    // once, including the skip branches, or the same record would be handled
                    // again.
                    TRX.Rewind();

                    string gPERIOD = string.Empty;
                    double gBASIC = 0;

                    for (int y = 0; y < TRX.RowCount; y++)
                    {
                        // An empty or missing leave code becomes "", which counts as a day-based
                        // record.
                        if ((object)TRX != null && !string.IsNullOrEmpty(TRX.LEAVE_CODE))
                            lType = TRX.LEAVE_CODE.Trim();
                        else
                            lType = "";

                        // For LORREVEX, only leave dated in the current PERIOD month and inside the
                        // cached period's range is counted. TP is the amount for each such record.
                        if (CustomizeCompany == "LORREVEX")
                        {
                            // Example: with PERIOD "202404", a leave dated 28 March 2024 is
                            // skipped even when it falls inside the cached period's dates.
                            ldate = Convert.ToDateTime(TRX.DATE);

                            ACTUAL_PERIOD = (ldate.Year).ToString() + (ldate.Month).ToString().PadLeft(2, '0');

                            if (PERIOD != ACTUAL_PERIOD)
                            {
                                TRX.MoveNext();
                                continue;
                            }                        

                            if (ldate >= PERIODSTARTDATE1 && ldate <= PERIODENDDATE1) 
                            {
                                if (lType == "NPLHOUR")
                                    TP = TRX.HOUR;
                                else
                                    TP = (TRX.DAY + TRX.HOUR);
                            }                                
                            else
                            {
                                TRX.MoveNext();
                                continue;
                            }                                
                        }
                        else
                        {
                            // Outside LORREVEX, TP is the amount for this single record.
                            if (lType == "NPLHOUR")
                                TP = TRX.HOUR;
                            else
                                TP = TRX.DAY + TRX.HOUR;
                        }

                        // The rate uses the basic salary from the career record for the leave's
                        // own pay-calendar period, not for the current PERIOD.
                        gPERIOD = Get_Leave_Period(TRX.DATE);
                        gBASIC = Com.GetBasicSalaryFromCareerBasedOnPeriod("NEW", gPERIOD);

                        v_year = TRX.DATE.Year;
                        v_month = TRX.DATE.Month;
                        v_day = TRX.DATE.Day;

                        if (lType == "NPLHOUR")
                        {
                            // Hourly rate is annual basic divided by yearly hours. With basic
                            // 3000, 2496 hours and 2 decimals: 36000/2496 = 14.4230… → 14.42 →
                            // -14.42. It is inserted straight away under "$DEDHRS" and does not
                            // pass through dtDednpl.
                            NPL_R = Math.Round(((gBASIC * 12) / (HRSWORKPERYEAR)), DECIMALP, MidpointRounding.ToEven) * -1;
                            InsertNPLAllowance("$DEDHRS", lType, NPL_R, TP, null, 0, null);
                        }
                        else
                        {
                            #region Get NPL Backpay Rate
                            try
                            {
                                // gPERIOD comes from the employee's pay-group calendar, while
                                // cache keys come from calendar months or the chosen calendar.
                                // When nothing matches, the current loop row i supplies the dates
                                // and workdays.
                                DataRow[] tr = dtPeriodLoop.Select("PERIOD='" + gPERIOD + "'");
                                if(tr != null && tr.Length > 0)
                                {
                                    // Both branches pass the PG_ dates and 0 as the fifth
                                    // argument, along with the first-half and second-half workday
                                    // counts of the matched row.
                                    if (CustomizeCompany == "LORREVEX" || CustomizeCompany == "UEMS")
                                    {
                                        NPL_R = CalNPLBackPayRate(gBASIC,
                                            Convert.ToDateTime(tr[0]["PG_PERIODSTARTDATE"]),
                                            Convert.ToDateTime(tr[0]["PG_PERIODMIDDATE"]),
                                            Convert.ToDateTime(tr[0]["PG_PERIODENDDATE"]), 0,
                                            Convert.ToDouble(tr[0]["WORKDAYFHALF"]),
                                            Convert.ToDouble(tr[0]["WORKDAYSHALF"]));
                                    }
                                    else
                                    {
                                        NPL_R = 0;
                                        _P_DTRXND TMP1 = new _P_DTRXND(this.CONNECTIONS, this.TRANSACTIONS);
                                        // Outside LORREVEX and UEMS, a rate already posted under "NPL
                                        // Day-C" for that period is reused, and it is only
                                        // calculated when no such posting exists.
                                        if (TMP1.LoadByKey(gPERIOD, CYCLE, EMPCODE, "NPL Day-C", TRIAL_RAN))
                                        {
                                            NPL_R = TMP1.RATE;
                                            TMP1.ClearDataSet();
                                        }
                                        else
                                            NPL_R = CalNPLBackPayRate(gBASIC,
                                                Convert.ToDateTime(tr[0]["PG_PERIODSTARTDATE"]),
                                                Convert.ToDateTime(tr[0]["PG_PERIODMIDDATE"]),
                                                Convert.ToDateTime(tr[0]["PG_PERIODENDDATE"]), 0,
                                                Convert.ToDouble(tr[0]["WORKDAYFHALF"]),
                                                Convert.ToDouble(tr[0]["WORKDAYSHALF"]));
                                    }
                                }
                                else
                                {
                                    NPL_R = CalNPLBackPayRate(gBASIC,
                                        Convert.ToDateTime(dtPeriodLoop.Rows[i]["PG_PERIODSTARTDATE"]),
                                        Convert.ToDateTime(dtPeriodLoop.Rows[i]["PG_PERIODMIDDATE"]),
                                        Convert.ToDateTime(dtPeriodLoop.Rows[i]["PG_PERIODENDDATE"]), 0,
                                        Convert.ToDouble(dtPeriodLoop.Rows[i]["WORKDAYFHALF"]),
                                        Convert.ToDouble(dtPeriodLoop.Rows[i]["WORKDAYSHALF"]));
                                }                                
                            }
                            catch (Exception e)
                            {
                                throw new Exception("dtPeriodLoop.Rows[y][PERIODMIDDATE]/[WORKDAYFHALF]/[WORKDAYSHALF] variable data error. Leaves.cs(ln:1683). " + e.Message);
                            }
                            #endregion

                            // Banker's rounding before negating: with 2 decimals, 115.384615
                            // becomes -115.38 and 0.125 becomes -0.12.
                            NPL_R = Math.Round(NPL_R, DECIMALP, MidpointRounding.ToEven) * -1;

                            // A zero rate adds no deduction row, but the record is still stamped
                            // and saved below.
                            if (NPL_R != 0)
                            {
                                DataRow d = dtDednpl.NewRow();
                                d["DAYCOUNT"] = TP;
                                d["RATE"] = NPL_R;
                                d["NPLCODE"] = lType;
                                d["ALLOWCODE"] = "$DEDNPL";

                                dtDednpl.Rows.Add(d);
                            }
                        }
                     /*
                     *CLOSE - Update on 27-May-2020 to Update PAY_PERIOD and PAY_CYCLE.
                     */
                        TRX.AUTOID = TRX.AUTOID;
                        // Each record that reaches this point is stamped with the current PERIOD
                        // and CYCLE and saved. LORREVEX records skipped above are left unstamped.
                        TRX.PAY_CYCLE = CYCLE;
                        TRX.PAY_PERIOD = PERIOD;

                        TRX.Save(1);
                    /*
                    *CLOSE - Update on 27-May-2020 to Update PAY_PERIOD and PAY_CYCLE.
                    */
                        TRX.MoveNext();
                    }
                }

                /* Other leave codes mapped to allowances */
                if (AllowanceLeaveMapped.Count > 0)
                {
                    // Each key is another leave code that the company maps to an allowance. Each
                    // one is loaded and processed on its own for the current cached period.
                    foreach (KeyValuePair<string, object> kvp in AllowanceLeaveMapped)
                    {
                        string lMAPCODE = kvp.Key.ToString(); // Another Leave Code Mapped to NPL (based on Company Policy)

                        // Cleared before every load so records from the NPL pass or from the
                        // previous mapped code do not remain.
                        TRX.ClearDataSet();
                        if (TRX.LoadByKeyNPLReProcessBackPayByLeaveCodeMapped(EMPCODE, lMAPCODE, PERIODSTARTDATE1, PERIODENDDATE, PERIOD, CYCLE))
                        {
                            // Counts mapped codes that returned data, across all periods. The
                            // counter below counts their individual records.
                            additional_iteration++;

                            TRX.Rewind();

                            string gPERIOD = string.Empty;
                            double gBASIC = 0;
                            string forMAPCODE = string.Empty;

                            for (int y = 0; y < TRX.RowCount; y++)
                            {
                                total_additional_iteration++;

                                if ((object)TRX != null && !String.IsNullOrEmpty(TRX.LEAVE_CODE))
                                    lType = TRX.LEAVE_CODE.Trim();
                                else
                                    lType = "";

                                // The mapped codes accept both "NPLHOUR" and "NPL HOUR" as hourly.
                                // TP here is per record, even for LORREVEX.
                                if (lType == "NPLHOUR" || lType == "NPL HOUR")
                                    TP = TRX.HOUR;
                                else
                                    TP = TRX.DAY + TRX.HOUR;

                                gPERIOD = Get_Leave_Period(TRX.DATE);
                                gBASIC = Com.GetBasicSalaryFromCareerBasedOnPeriod("NEW", gPERIOD);

                                v_year = TRX.DATE.Year;
                                v_month = TRX.DATE.Month;
                                v_day = TRX.DATE.Day;
                                
                                #region Get NPL Backpay Rate
                                try
                                {
                                    // This rate uses the calendar-overridden dates, not the PG_
                                    // dates used for NPL day records.
                                    DataRow[] tr = dtPeriodLoop.Select("PERIOD='" + gPERIOD + "'");

                                    if (tr != null && tr.Length > 0)
                                    {
                                        NPL_R = CalNPLBackPayRate(gBASIC,
                                            Convert.ToDateTime(tr[0]["PERIODSTARTDATE"]),
                                            Convert.ToDateTime(tr[0]["PERIODMIDDATE"]),
                                            Convert.ToDateTime(tr[0]["PERIODENDDATE"]), 0,
                                            Convert.ToDouble(tr[0]["WORKDAYFHALF"]),
                                            Convert.ToDouble(tr[0]["WORKDAYSHALF"]));
                                    }
                                    else
                                    {
                                        NPL_R = CalNPLBackPayRate(gBASIC,
                                            Convert.ToDateTime(dtPeriodLoop.Rows[i]["PERIODSTARTDATE"]),
                                            Convert.ToDateTime(dtPeriodLoop.Rows[i]["PERIODMIDDATE"]),
                                            Convert.ToDateTime(dtPeriodLoop.Rows[i]["PERIODENDDATE"]), 0,
                                            Convert.ToDouble(dtPeriodLoop.Rows[i]["WORKDAYFHALF"]),
                                            Convert.ToDouble(dtPeriodLoop.Rows[i]["WORKDAYSHALF"]));
                                    }
                                }
                                catch (Exception e)
                                {
                                    throw new Exception("dtPeriodLoop.Rows[y][PERIODMIDDATE]/[WORKDAYFHALF]/[WORKDAYSHALF] variable data error. Leaves.cs(ln:1683). " + e.Message);
                                }
                                #endregion

                                NPL_R = Math.Round(NPL_R, DECIMALP, MidpointRounding.ToEven) * -1;

                                // forMAPCODE is declared outside the record loop. When this lookup
                                // misses, it keeps the previous record's value, or stays empty for
                                // the first record.
                                if (AllowanceLeaveMapped.ContainsKey(lType.Trim().ToUpper()))
                                    forMAPCODE = AllowanceLeaveMapped[lType.Trim().ToUpper()].ToString();
                                /*
                                 * code = "INFANT" is automatically taken from the contribution entitlement
                                 * option "1" is auto deduct, "0" is no auto deduct
                                 */

                                #region INFANT CARUMAN
                                bool _auto_mb = false;
                                // The setup flag is read again for each record. Only the value "1"
                                // turns on the automatic infant deduction.
                                _E_SETUP0 SETUP = new _E_SETUP0(this.CONNECTIONS, this.TRANSACTIONS);
                                if (SETUP.LoadByKey("ePayroll", "auto_deduct_infantleave"))
                                    _auto_mb = (SETUP.VALUE.Trim() == "1" ? true : false);

                                if (forMAPCODE == "&INFANT" && _auto_mb)
                                {
                                    // C gives "&INFANT", L gives "&INFANTL", N gives "&INFANTN", O
                                    // gives "&INFANTO", and any other type stays "&INFANT".
                                    forMAPCODE = TRX.C_L_TYPE == "C" ? "&INFANT" : (TRX.C_L_TYPE == "L" ? "&INFANTL" : (TRX.C_L_TYPE == "N" ? "&INFANTN" : (TRX.C_L_TYPE == "O" ? "&INFANTO" : "&INFANT")));
                                    _P_DTRXND TMP = new _P_DTRXND(this.CONNECTIONS, this.TRANSACTIONS);
                                    string schPERIOD = "";
                                    // Only an empty type with the default code searches the
                                    // leave's own period, or PERIOD when gPERIOD is empty. Every
                                    // other case searches the current PERIOD.
                                    if (TRX.C_L_TYPE == "" && forMAPCODE == "&INFANT")
                                        schPERIOD = string.IsNullOrEmpty(gPERIOD) ? PERIOD : gPERIOD;
                                    else
                                        schPERIOD = PERIOD;

                                    if (TMP.LoadByKey(schPERIOD, CYCLE, EMPCODE, 'F'))
                                    {
                                        TMP.Rewind();
                                        for (int cnt = 0; cnt < TMP.RowCount; cnt++)
                                        {
                                            // Each infant code is paired with one posted NPL
                                            // paycode. The first matching posting ends the search.
                                            if ((forMAPCODE == "&INFANT" && (TMP.PAYCODE.Trim() == "NPL Day-C")) ||
                                                (forMAPCODE == "&INFANTL" && (TMP.PAYCODE.Trim() == "NPL Day-L")) ||
                                                (forMAPCODE == "&INFANTN" && (TMP.PAYCODE.Trim() == "NPL Day-N")) ||
                                                (forMAPCODE == "&INFANTO" && (TMP.PAYCODE.Trim() == "NPL Day-O")))
                                            {
                                                /* for Carry Forward Leave PAYCODE for Paid Leave. Only Default PAYCODE */
                                                if (forMAPCODE == "&INFANT" && TRX.C_L_TYPE == "" && !string.IsNullOrEmpty(gPERIOD) && !string.IsNullOrEmpty(PERIOD))
                                                {
                                                    // Example: gPERIOD "202401" and PERIOD "202403" give
                                                    // 1 Jan + 2 months = 1 Mar, which is <= 1 Mar, so
                                                    // the code becomes "$DEDINF". With PERIOD "202402"
                                                    // it stays "&INFANT".
                                                    DateTime _gper = new DateTime(Convert.ToInt32(gPERIOD) / 100, Convert.ToInt32(gPERIOD) % 100, 1);
                                                    DateTime _cper = new DateTime(Convert.ToInt32(PERIOD) / 100, Convert.ToInt32(PERIOD) % 100, 1);

                                                    if (_gper.AddMonths(2) <= _cper)//if 2 months pass do not link INFANT
                                                    {
                                                        forMAPCODE = "$DEDINF";
                                                    }
                                                }

                                                // A matched posting's rate, negated, replaces the
                                                // computed rate. When nothing matches, the rounded
                                                // computed rate stays.
                                                NPL_R = TMP.RATE * -1;
                                                break;
                                            }
                                            TMP.MoveNext();
                                        }
                                    }
                                }
                                #endregion

                                #region OTHERNPL
                                // Fixed to true, so this branch runs whenever the mapping is
                                // "&OTHNPL".
                                bool _auto_cimb = true; /* static value for Another Leave Code Mapping to NPL (based on Company Policy) */
                                if (forMAPCODE == "&OTHNPL" && _auto_cimb)
                                {
                                    // C or an unknown type keeps "&OTHNPL", while L, N and O add
                                    // "_L", "_N" and "_O".
                                    forMAPCODE = TRX.C_L_TYPE == "C" ? forMAPCODE.Trim() : (TRX.C_L_TYPE == "L" ? forMAPCODE.Trim()+"_L" : (TRX.C_L_TYPE == "N" ? forMAPCODE.Trim() + "_N" : (TRX.C_L_TYPE == "O" ? forMAPCODE.Trim() + "_O" : forMAPCODE.Trim())));
                                    _P_DTRXND TMP = new _P_DTRXND(this.CONNECTIONS, this.TRANSACTIONS);
                                    string schPERIOD = "";
                                    // Here an empty type alone decides the search period, whatever
                                    // the mapped code.
                                    if (TRX.C_L_TYPE == "")
                                        schPERIOD = string.IsNullOrEmpty(gPERIOD) ? PERIOD : gPERIOD;
                                    else
                                        schPERIOD = PERIOD;

                                    if (TMP.LoadByKey(schPERIOD, CYCLE, EMPCODE, 'F'))
                                    {
                                        TMP.Rewind();
                                        for (int cnt = 0; cnt < TMP.RowCount; cnt++)
                                        {
                                            // An empty C_L_TYPE is matched with NPL Day-C, like C.
                                            if (((TRX.C_L_TYPE == "C" || TRX.C_L_TYPE == "") && TMP.PAYCODE.Trim() == "NPL Day-C") ||
                                                (TRX.C_L_TYPE == "L" && TMP.PAYCODE.Trim() == "NPL Day-L") ||
                                                (TRX.C_L_TYPE == "N" && TMP.PAYCODE.Trim() == "NPL Day-N") ||
                                                (TRX.C_L_TYPE == "O" && TMP.PAYCODE.Trim() == "NPL Day-O"))
                                            {
                                                /* for Carry Forward Leave PAYCODE for Paid Leave. Only Default PAYCODE */
                                                if (TRX.C_L_TYPE == "" && !string.IsNullOrEmpty(gPERIOD) && !string.IsNullOrEmpty(PERIOD))
                                                {
                                                    DateTime _gper = new DateTime(Convert.ToInt32(gPERIOD) / 100, Convert.ToInt32(gPERIOD) % 100, 1);
                                                    DateTime _cper = new DateTime(Convert.ToInt32(PERIOD) / 100, Convert.ToInt32(PERIOD) % 100, 1);

                                                    if (_gper.AddMonths(2) <= _cper)//if 2 months pass do not link INFANT
                                                    {
                                                        forMAPCODE = "$DEDOTHNPL";
                                                    }
                                                }

                                                NPL_R = TMP.RATE * -1;
                                                break;
                                            }
                                            TMP.MoveNext();
                                        }
                                    }
                                }
                                #endregion
                                
                                // Records whose code maps to nothing add no row, but they are
                                // still stamped and saved.
                                if (forMAPCODE != string.Empty)
                                {
                                    int Additinal_REPORT_SEQ = (-99900 + (total_additional_iteration + i + additional_iteration));
                                    DataRow dR1 = dtDednpl.NewRow();
                                    dR1["DAYCOUNT"] = TP;
                                    dR1["RATE"] = NPL_R;
                                    dR1["NPLCODE"] = lType;
                                    dR1["ALLOWCODE"] = forMAPCODE;
                                    dtDednpl.Rows.Add(dR1);
                                }
                                /*
                                 *CLOSE - Update on 27-May-2020 to Update PAY_PERIOD and PAY_CYCLE.
                                 */
                                TRX.AUTOID = TRX.AUTOID;
                                TRX.PAY_CYCLE = CYCLE;
                                TRX.PAY_PERIOD = PERIOD;

                                TRX.Save(1);
                                /*
                                 *CLOSE - Update on 27-May-2020 to Update PAY_PERIOD and PAY_CYCLE.
                                 */
                                TRX.MoveNext();
                            }
                        }
                    }
                }                
            }
            
            //if dtDednpl is not null, insert into dtranxn and pdtrxnd
            //loop distinct datatable for multiple employee inside
            if (dtDednpl != null &&   dtDednpl.Rows.Count > 0)
            {
                // Rows are reduced by Com.DistinctColumns, keyed on RATE, NPLCODE and ALLOWCODE,
                // with DAYCOUNT given as the value column. Each resulting row becomes one insert.
                DataTable distdtDedNPL = Com.DistinctColumns(dtDednpl, 
                    new List<string> { "RATE", "NPLCODE", "ALLOWCODE" },
                    new List<string> { "DAYCOUNT" });

                for (int i = 0; i < distdtDedNPL.Rows.Count; i++)
                {
                    NPL_R = Convert.ToDouble(distdtDedNPL.Rows[i]["RATE"]);
                    TP = Convert.ToDouble(distdtDedNPL.Rows[i]["DAYCOUNT"]);
                    lType = distdtDedNPL.Rows[i]["NPLCODE"].ToString().Trim();
                    string ftrx_allowcode = distdtDedNPL.Rows[i]["ALLOWCODE"].ToString().Trim();
                    // For HIP, plain "$DEDNPL" rows are not inserted, while rows for mapped
                    // allowance codes still are.
                    if (ftrx_allowcode == "$DEDNPL" && CustomizeCompany == "HIP")
                    {
                        //do nothing but to prevent it execute into InsertNPLAllowance()
                    } else {
                        // Unlike the immediate hourly insert, which passes null, these calls pass
                        // "Y" as the fifth argument.
                        InsertNPLAllowance(ftrx_allowcode, lType, NPL_R, TP, "Y", 0, null);
                    }
                }

                // The field is released after inserting. When no rows were collected it stays as
                // the empty table, and the next call rebuilds it either way.
                dtDednpl = null;
                distdtDedNPL = null;
            }

        }

        /// <summary>
        /// Looks the date up in the employee's pay-group calendar and returns that period's code.
        /// When no period covers the date, it returns DEFAULT_DATE as "yyyyMM". It reads
        /// Com.PAY_GROUP, so Com must already be created.
        /// </summary>
        protected string Get_Leave_Period(DateTime LDATE)
        {
            _PGRP_TRX tmpPGRP = new _PGRP_TRX(this.CONNECTIONS, this.TRANSACTIONS);
            string tmpPERIOD = DEFAULT_DATE.Year.ToString() + DEFAULT_DATE.Month.ToString().PadLeft(2, '0');
            if (tmpPGRP.LoadPeriodByDate(Com.PAY_GROUP, LDATE.ToString("yyyy-MM-dd")))
            {
                tmpPERIOD = tmpPGRP.PERIOD;
            }
            return tmpPERIOD;
        }
        #endregion
    }
}
