/*
 * Works out how many annual-leave days an employee is paid out for and writes the matching
 * records. LeaveClaim picks its path from CTYPE: "DEDLV" sets the balance to NMAXBAL and calls
 * UpdatePayTRX, "2" copies a period transaction amount into the employee's history row, and any
 * other value runs the full encashment. The full path finds the leave year from leave settings,
 * hire and termination dates, then reads the balance from the entitlement (EMPENT) or monthly
 * transaction (EMP_LVTX) tables. It rounds and caps that balance, writes an EMPLIEU adjustment row
 * holding the days negated, and lowers AVAIL on the entitlement row. All data access objects share
 * CONNECTIONS and TRANSACTIONS, and results such as NBALANCE, NBF, CFINPERIOD and CLVMONTH are
 * kept in class fields set before UpdateLeave and UpdatePayTRX are called.
 */
using System;

namespace Lorrerex.PayrollCore.Core
{
    public partial class LEAVES
    {
        /// <summary>
        /// CTYPE selects the path and ENCASHMETHOD how the balance is read; the branches test
        /// "TERM", "L", "C" and "B". PAYTYPE marks hourly-rated staff. Nothing is returned: the
        /// results are the saved rows and the fields left set.
        /// </summary>
        public void LeaveClaim(string CTYPE, string ENCASHMETHOD, string PAYTYPE)
        {
            // IsDisMissal is forced false unless CustomizeCompany matches the one value tested, so
            // only that customization can zero the encashment and skip the annual adjustment
            // below.
            if (CustomizeCompany != "LORREVEX")
            {
                IsDisMissal = false;//for LORREVEX only disabled for other company
            }
            // _CFIN takes the PRORATE_METHOD of the matched leave setting; "A", "Z" and "B" switch
            // the leave year to one counted from the hire date.
            string _CFIN = string.Empty;
            LC_CTYPE = CTYPE;
            // The branches below compare the ENCASHMETHOD parameter itself, so its exact case and
            // spacing decide which branch runs.
            _ENCASHMETHOD = string.IsNullOrEmpty(ENCASHMETHOD) ? "" : ENCASHMETHOD.Trim().ToUpper();
            // Trial-run flag as 'T' or 'F', used as part of the period transaction key in the
            // CTYPE "2" path.
            char _IS_TRIAL_RUN = _TRIAL_RUN ? 'T' : 'F';
            DataAccess._P_HIST1 P_HIST_Obj = new DataAccess._P_HIST1(CONNECTIONS, TRANSACTIONS);
            DataAccess._P_DTRXAW P_DTRX_Obj = new DataAccess._P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            DataAccess._LEAVESET LEAVESET_Obj = new DataAccess._LEAVESET(CONNECTIONS, TRANSACTIONS);
            // These three objects are assigned to class fields rather than locals, so each call
            // replaces the objects that other members of the class see afterwards.
            LVTX_Obj = new DataAccess._EMP_LVTX(CONNECTIONS, TRANSACTIONS);
            EMPENT_Obj = new DataAccess._EMPENT(CONNECTIONS, TRANSACTIONS);
            EMPLIEU_Obj = new DataAccess._EMPLIEU(CONNECTIONS, TRANSACTIONS);

            // Keeps an existing Library instance and creates one only when none is set.
            lib = lib == null ? new Lib.Library() : lib;

            // The five HR pay types mark hourly-rated staff; for them the daily hour count comes
            // from the pay-parameter row keyed by PROFILECODE and PAYTYPE. The result of LoadByKey
            // is not checked, so DAILY_HOUR is read either way.
            if (PAYTYPE == "HR1" || PAYTYPE == "HR2" || PAYTYPE == "HR3" || PAYTYPE == "HR4" || PAYTYPE == "HR5")
            {
                _IS_HOURLY_RATED_STAFF = true;
                TablePayparaDR = new DataAccess._PPARA_DR(CONNECTIONS, TRANSACTIONS);
                TablePayparaDR.LoadByKey(PROFILECODE, PAYTYPE);
                _DAILY_HOUR = TablePayparaDR.DAILY_HOUR;
            }

            // Deduction path: the balance is the configured maximum itself, with no lookup of
            // entitlement or transactions, and UpdatePayTRX is called with it.
            if (CTYPE == "DEDLV")
            {
                NBALANCE = NMAXBAL;
                UpdatePayTRX();
            }
            //lvreset
            else if (CTYPE == "2")
            {
                // This path runs only when a history row exists for EMPCODE and _USERID and a
                // period transaction exists for PERIOD, CYCLE, EMPCODE, LEAVECODE and the trial
                // flag; otherwise it writes nothing. Rewind returns to the first loaded history
                // row before that row is edited.
                if (P_HIST_Obj.LoadByKey(EMPCODE, _USERID))
                {
                    P_HIST_Obj.Rewind();
                    if (P_DTRX_Obj.LoadByKey(PERIOD, CYCLE, EMPCODE, LEAVECODE, _IS_TRIAL_RUN))
                    {
                        // Every field but MAR is written back with its loaded value, so the saved
                        // history row changes only in MAR, which takes the employee amount AMT_EE
                        // of the period transaction.
                        P_HIST_Obj.ID = P_HIST_Obj.ID;
                        P_HIST_Obj.PERIOD = P_HIST_Obj.PERIOD;
                        P_HIST_Obj.USERID = P_HIST_Obj.USERID;
                        P_HIST_Obj.EMPCODE = P_HIST_Obj.EMPCODE;
                        P_HIST_Obj.ALW_CODE = P_HIST_Obj.ALW_CODE;
                        P_HIST_Obj.ALW_DESC = P_HIST_Obj.ALW_DESC;
                        P_HIST_Obj.JAN = P_HIST_Obj.JAN;
                        P_HIST_Obj.FEB = P_HIST_Obj.FEB;
                        P_HIST_Obj.MAR = P_DTRX_Obj.AMT_EE;
                        P_HIST_Obj.APR = P_HIST_Obj.APR;
                        P_HIST_Obj.MAY = P_HIST_Obj.MAY;
                        P_HIST_Obj.JUN = P_HIST_Obj.JUN;
                        P_HIST_Obj.JUL = P_HIST_Obj.JUL;
                        P_HIST_Obj.AUG = P_HIST_Obj.AUG;
                        P_HIST_Obj.SEP = P_HIST_Obj.SEP;
                        P_HIST_Obj.OCT = P_HIST_Obj.OCT;
                        P_HIST_Obj.NOV = P_HIST_Obj.NOV;
                        P_HIST_Obj.DEC = P_HIST_Obj.DEC;
                        P_HIST_Obj.FESTIVE_DESC = P_HIST_Obj.FESTIVE_DESC;
                        P_HIST_Obj.TRANSTAMP = P_HIST_Obj.TRANSTAMP;
                        P_HIST_Obj.EMP_NAME = P_HIST_Obj.EMP_NAME;
                        P_HIST_Obj.COMPANYNAME = P_HIST_Obj.COMPANYNAME;
                        P_HIST_Obj.Save(1);
                    }
                }

            }
            else
            {
                // Full encashment path. Both amounts start at zero, so if no entitlement or
                // transaction row is found later the balance stays zero.
                NBALANCE = 0;
                NORIGINAL = 0;
                // PERIOD is read as four year digits followed by two month digits; Substring
                // throws if it is shorter than six characters.
                CFINPERIOD = PERIOD.Substring(0, 4);
                CLVMONTH = PERIOD.Substring(4, 2);

                if (USERID == null)
                    USERID = string.Empty;

                // With an AL encash code, ALPayPeriod replaces PERIOD as the source of the year
                // and month used to find leave settings; PERIOD itself is still what GetAnnMth
                // receives.
                if (ALEncashCode != null && ALEncashCode.ToString() != "")//cuti rehat/relokasi
                {
                    CFINPERIOD = ALPayPeriod.Substring(0, 4);
                    CLVMONTH = ALPayPeriod.Substring(4, 2);
                }

                // Leave settings are tried from the most specific key to the least: year with
                // scheme, leave code and company; year with leave code and company; year with
                // scheme and leave code; year with scheme; year with leave code; year alone. The
                // first match supplies the start month and prorate method. A START_DATE that
                // converts to an empty string falls back to the current month.
                if (LEAVESET_Obj.LoadByKey(CFINPERIOD.Substring(0, 4), LEAVE_SCHEME, LEAVECODE, COMPANYCODE))
                {
                    FINSTMONTH = !string.IsNullOrEmpty(Convert.ToString(LEAVESET_Obj.START_DATE)) ? LEAVESET_Obj.START_DATE.Month : DateTime.Now.Month;  //start month HERE
                    _CFIN = !string.IsNullOrEmpty(LEAVESET_Obj.PRORATE_METHOD) ? LEAVESET_Obj.PRORATE_METHOD : ""; // * get anniversary
                }
                else if (LEAVESET_Obj.LoadByCompanyLeaveCode(CFINPERIOD.Substring(0, 4), LEAVECODE, COMPANYCODE))
                {
                    FINSTMONTH = !string.IsNullOrEmpty(Convert.ToString(LEAVESET_Obj.START_DATE)) ? LEAVESET_Obj.START_DATE.Month : DateTime.Now.Month;  //start month HERE
                    _CFIN = !string.IsNullOrEmpty(LEAVESET_Obj.PRORATE_METHOD) ? LEAVESET_Obj.PRORATE_METHOD : ""; // * get anniversary
                }
                else if (LEAVESET_Obj.LoadByLeaveSchemeLeaveCode(CFINPERIOD.Substring(0, 4), LEAVE_SCHEME, LEAVECODE))
                {
                    FINSTMONTH = !string.IsNullOrEmpty(Convert.ToString(LEAVESET_Obj.START_DATE)) ? LEAVESET_Obj.START_DATE.Month : DateTime.Now.Month;
                    _CFIN = !string.IsNullOrEmpty(LEAVESET_Obj.PRORATE_METHOD) ? LEAVESET_Obj.PRORATE_METHOD : ""; // * get anniversary
                }
                else if (LEAVESET_Obj.LoadByKeyLeaveScheme(CFINPERIOD.Substring(0, 4), LEAVE_SCHEME))
                {
                    FINSTMONTH = !string.IsNullOrEmpty(Convert.ToString(LEAVESET_Obj.START_DATE)) ? LEAVESET_Obj.START_DATE.Month : DateTime.Now.Month;    //start month HERE
                    _CFIN = !string.IsNullOrEmpty(LEAVESET_Obj.PRORATE_METHOD) ? LEAVESET_Obj.PRORATE_METHOD : ""; // * get anniversary
                }
                //Get the finyear and start date from _LEAVESET
                else if (LEAVESET_Obj.LoadByKeyLeaveCode(CFINPERIOD.Substring(0, 4), LEAVECODE))
                {
                    FINSTMONTH = !string.IsNullOrEmpty(Convert.ToString(LEAVESET_Obj.START_DATE)) ? LEAVESET_Obj.START_DATE.Month : DateTime.Now.Month;  //start month HERE
                    _CFIN = !string.IsNullOrEmpty(LEAVESET_Obj.PRORATE_METHOD) ? LEAVESET_Obj.PRORATE_METHOD : ""; // * get anniversary
                }
                else if (LEAVESET_Obj.LoadByKey(CFINPERIOD.Substring(0, 4)))
                {
                    FINSTMONTH = !string.IsNullOrEmpty(Convert.ToString(LEAVESET_Obj.START_DATE)) ? LEAVESET_Obj.START_DATE.Month : DateTime.Now.Month;    //start month HERE
                    _CFIN = !string.IsNullOrEmpty(LEAVESET_Obj.PRORATE_METHOD) ? LEAVESET_Obj.PRORATE_METHOD : ""; // * get anniversary
                }
                else
                {
                    // With no setting for the year, the current month is used and the prorate
                    // method is empty, so the anniversary branch below is skipped.
                    FINSTMONTH = DateTime.Now.Month;
                    _CFIN = "";
                }

                // A termination date after year 1900 counts as set, and the leave year is then
                // taken from the termination year and month instead of the claim's.
                if (Com.TERMINATION_DATE.Year > 1900)
                    CFINPERIOD = Com.GetFinPeriod(Com.TERMINATION_DATE.Year.ToString() + Com.TERMINATION_DATE.Month.ToString().PadLeft(2, '0'));
                else
                    CFINPERIOD = Com.GetFinPeriod(CFINPERIOD + CLVMONTH);

                try
                {
                    // GetAnnMth gives the leave month inside the leave year from PERIOD, the year
                    // as a number, the start month and the method. Convert.ToInt32 throws on a
                    // non-numeric year, and any failure is rethrown carrying only the original
                    // message text, not the original exception.
                    CLVMONTH = Com.GetAnnMth(PERIOD, Convert.ToInt32(CFINPERIOD.Substring(0, 4)), FINSTMONTH, _CFIN);
                }
                catch (Exception er)
                {
                    throw new Exception("CFINPERIOD/Com.GetAnnMth() variable data error. Leaves.cs(ln:2226). " + er.Message);
                }

                // Anniversary methods restart the leave year on the hire date: start year, month
                // and day come from HIRED_DATE, and Anniversary yields the leave year that covers
                // the claim month.
                if (_CFIN == "A" || _CFIN == "Z" || _CFIN == "B")
                {
                    FINSTYEAR = Com.HIRED_DATE.Year;
                    FINSTMONTH = Com.HIRED_DATE.Month;
                    LC_DAY = Com.HIRED_DATE.Day;
                    CFINPERIOD = Com.Anniversary(Com.HIRED_DATE, CFINPERIOD + CLVMONTH, DateTime.Now, false);
                    try
                    {
                        // Here the whole CFINPERIOD is converted rather than its first four
                        // characters, so the Anniversary result must be purely numeric.
                        CLVMONTH = Com.GetAnnMth(PERIOD, Convert.ToInt32(CFINPERIOD), FINSTMONTH, _CFIN);
                    }
                    catch (Exception er)
                    {
                        throw new Exception("CFINPERIOD/Com.GetAnnMth() variable data error. Leaves.cs(ln:2241). " + er.Message);
                    }
                }

                //Calculation of the amount of leave based on finperiod and annmth
                if (LVTX_Obj != null && LVTX_Obj.RowCount > 0)
                    LVTX_Obj.ClearDataSet();

                LVTX_Obj.LoadByKey("ANNU", CFINPERIOD, EMPCODE);

                // NBF is added to NBALANCE wherever the total to encash is formed below, so it
                // starts at zero for each claim.
                NBF = 0;
                // Termination payout: any earlier encashment for the same leave month is reversed
                // first, then the balance is read from the month's transaction row and rounded
                // according to _CODE7.
                if (ENCASHMETHOD == "TERM")
                {
                    //if leave encash record exist, delete and reverse (NBF) it
                    if (CheckLeaveEncashRecord(CFINPERIOD, CLVMONTH))
                    {
                        // Clearing before each LoadByKey keeps rows from an earlier load out of
                        // the set, since the same objects are reused throughout the method.
                        if (EMPENT_Obj.RowCount > 0)
                            EMPENT_Obj.ClearDataSet();
                        if (EMPENT_Obj.LoadByKey(EMPCODE, "ANNU", CFINPERIOD))
                        {
                            NBF = 0;

                            EMPENT_Obj.ID = EMPENT_Obj.ID;
                            EMPENT_Obj.FULL = EMPENT_Obj.FULL;
                            EMPENT_Obj.BF = EMPENT_Obj.BF;
                            EMPENT_Obj.CURRENT = EMPENT_Obj.CURRENT;
                            EMPENT_Obj.AENTITLE = EMPENT_Obj.AENTITLE;
                            EMPENT_Obj.TAKEN = EMPENT_Obj.TAKEN;
                            EMPENT_Obj.FORFEITINIT = EMPENT_Obj.FORFEITINIT;
                            // LVDAY is read from whatever row EMPLIEU_Obj holds now. Encashment
                            // rows store the days negated, so subtracting one adds the days back:
                            // AVAIL 4 minus LVDAY -6 gives 10. All other entitlement fields are
                            // written back unchanged.
                            EMPENT_Obj.AVAIL = EMPENT_Obj.AVAIL - EMPLIEU_Obj.LVDAY;
                            EMPENT_Obj.Save();
                            UpdateLeave();
                        }
                        // The held adjustment row is then deleted and saved, so the adjustment
                        // written later replaces it instead of adding to it.
                        if (EMPLIEU_Obj.RowCount > 0)
                        {
                            EMPLIEU_Obj.ID = EMPLIEU_Obj.ID;
                            EMPLIEU_Obj.DeleteCurrentRow();
                            EMPLIEU_Obj.Save();
                        }
                    }

                    if (LVTX_Obj != null && LVTX_Obj.RowCount > 0)
                        LVTX_Obj.ClearDataSet();

                    // The balance is TXBALANCE of the transaction row whose description matches
                    // the termination month when one is set, or else the leave month. With no
                    // match NBALANCE keeps its value, which is zero here.
                    if (Com.TERMINATION_DATE.Year > 1900)
                        NBALANCE = LVTX_Obj.LoadByKeyByDesc("ANNU", lib.GetPeriodDescription(Com.TERMINATION_DATE.Year.ToString() + Com.TERMINATION_DATE.Month.ToString().PadLeft(2, '0')), EMPCODE) ? LVTX_Obj.TXBALANCE : NBALANCE;
                    else
                        NBALANCE = LVTX_Obj.LoadByKeyByDesc("ANNU", lib.GetPeriodDescription(CFINPERIOD + CLVMONTH), EMPCODE) ? LVTX_Obj.TXBALANCE : NBALANCE;

                    // Rounding by _CODE7: "2" drops the fraction (7.8 to 7); "3" rounds halves up
                    // (7.5 to 8, 7.4 to 7); "4" goes to the nearest half with cut points 0.25 and
                    // 0.74 (7.2 to 7, 7.6 to 7.5, 7.8 to 8). Other values leave the balance as it
                    // is. Math.Floor rounds toward minus infinity, so under "4" a balance of -2.3
                    // has fraction 0.7 and becomes -2.5.
                    if (NBALANCE != 0)
                    {
                        if (_CODE7 == "2")
                        {
                            try
                            {
                                NBALANCE = Math.Floor(NBALANCE);
                            }
                            catch (Exception er)
                            {
                                throw new Exception("NBALANCE variable data error. Leaves.cs(ln:2297). " + er.Message);
                            }
                        }
                        else if (_CODE7 == "3")
                        {
                            try
                            {
                                if (NBALANCE - Math.Floor(NBALANCE) >= 0.5)
                                    NBALANCE = Math.Floor(NBALANCE) + 1;
                                else if (NBALANCE - Math.Floor(NBALANCE) < 0.5)
                                    NBALANCE = Math.Floor(NBALANCE);
                            }
                            catch (Exception er)
                            {
                                throw new Exception("NBALANCE variable data error. Leaves.cs(ln:2308). " + er.Message);
                            }
                        }
                        else if (_CODE7 == "4")
                        {
                            try
                            {
                                if (NBALANCE - Math.Floor(NBALANCE) < 0.25)
                                    NBALANCE = Math.Floor(NBALANCE);
                                else if ((NBALANCE - Math.Floor(NBALANCE) >= 0.25) && (NBALANCE - Math.Floor(NBALANCE) <= 0.74))
                                    NBALANCE = Math.Floor(NBALANCE) + 0.5;
                                else
                                    NBALANCE = Math.Floor(NBALANCE) + 1;
                            }
                            catch (Exception er)
                            {
                                throw new Exception("NBALANCE variable data error. Leaves.cs(ln:2322). " + er.Message);
                            }
                        }
                    }

                    if (NBF != 0)
                    {
                        if (_CODE7 == "2")
                        {
                            try
                            {
                                NBF = Math.Floor(NBF);
                            }
                            catch (Exception er)
                            {
                                throw new Exception("NBF variable data error. Leaves.cs(ln:2341). " + er.Message);
                            }
                        }
                        else if (_CODE7 == "3")
                            NBF = lib.RoundHalf2(NBF);
                        else if (_CODE7 == "4")
                        {
                            if (lib.Frac(NBALANCE) < Convert.ToDecimal(0.25))
                                try
                                {
                                    NBF = Convert.ToInt32(NBF);
                                }
                                catch (Exception er)
                                {
                                    throw new Exception("NBF variable data error. Leaves.cs(ln:2356). " + er.Message);
                                }
                            else if (lib.Frac(NBALANCE) >= Convert.ToDecimal(0.25) && lib.Frac(NBALANCE) <= Convert.ToDecimal(0.74))
                                try
                                {
                                    NBF = Convert.ToInt32(NBF) + 0.5;
                                }
                                catch (Exception er)
                                {
                                    throw new Exception("NBF variable data error. Leaves.cs(ln:2367). " + er.Message);
                                }
                            else
                                try
                                {
                                    NBF = Convert.ToInt32(NBF) + 1;
                                }
                                catch (Exception er)
                                {
                                    throw new Exception("NBF variable data error. Leaves.cs(ln:2378). " + er.Message);
                                }
                        }
                    }

                }
                else if (ENCASHMETHOD == "L")
                {
                    // Method "L": the balance comes from BF on the entitlement row for the leave
                    // year. When _ENCASHBY is 1, NMAXBAL is read as a percentage of BF and the
                    // result is rounded to two places; otherwise all of BF is taken.
                    if (EMPENT_Obj != null && EMPENT_Obj.RowCount > 0)
                        EMPENT_Obj.ClearDataSet();
                    if (EMPENT_Obj.LoadByKey(EMPCODE, "ANNU", CFINPERIOD))
                    {
                        NORIGINAL = EMPENT_Obj.BF;
                        NBALANCE = _ENCASHBY == 1 ? lib.FltRound(NORIGINAL * (NMAXBAL / 100), 2) : EMPENT_Obj.BF;
                    }
                }
                else
                {
                    // Every other method, "C" and "B" included, starts from BF in the same way but
                    // tests ENCASHBY rather than _ENCASHBY. With no entitlement row, both amounts
                    // stay zero.
                    if (EMPENT_Obj != null)
                    {
                        if (EMPENT_Obj.RowCount > 0)
                            EMPENT_Obj.ClearDataSet();
                        if (EMPENT_Obj.LoadByKey(EMPCODE, "ANNU", CFINPERIOD))
                        {
                            NBALANCE = EMPENT_Obj.BF;
                            NORIGINAL = EMPENT_Obj.BF;
                            NBALANCE = ENCASHBY == 1 ? lib.FltRound(NORIGINAL * (NMAXBAL / 100), 2) : NBALANCE;
                        }
                    }
                }

                if (LVTX_Obj != null && LVTX_Obj.RowCount > 0)
                    LVTX_Obj.ClearDataSet();

                // Everything below, the lieu block at the end included, runs only when a
                // transaction row exists for the leave month; without one, none of these steps
                // runs.
                if (LVTX_Obj.LoadByKeyByDesc("ANNU", lib.GetPeriodDescription(CFINPERIOD + CLVMONTH), EMPCODE))
                {
                    // For "TERM" the balance read and rounded above is kept as it is.
                    if (ENCASHMETHOD == "TERM")
                    {
                    }
                    else if (ENCASHMETHOD == "L" || ENCASHMETHOD == "C")
                    {
                        // "L" and "C" subtract the days taken this month, cap the result at
                        // NMAXBAL and floor it at zero: BF 10, taken 2 and maximum 6 give 6; BF 1
                        // and taken 3 give 0.
                        NBALANCE -= LVTX_Obj.TXTAKE;
                        if (NBALANCE > NMAXBAL)
                            NBALANCE = NMAXBAL;
                        NBALANCE = NBALANCE < 0 ? 0 : NBALANCE;
                    }
                    else if (ENCASHMETHOD == "B")
                    {
                        // "B" uses the month's TXBALANCE in place of BF. With ENCASHBY 1 it takes
                        // NMAXBAL percent of that value, made whole by Convert.ToInt32, which
                        // rounds to the nearest integer and sends halves to the even one (4.5 to
                        // 4, 5.5 to 6). Otherwise the balance is capped at NMAXBAL.
                        NORIGINAL = LVTX_Obj.TXBALANCE;
                        if (ENCASHBY == 1)
                        {
                            try
                            {
                                NBALANCE = Convert.ToInt32(LVTX_Obj.TXBALANCE * (NMAXBAL / 100));
                            }
                            catch (Exception er)
                            {
                                throw new Exception("LVTX_Obj.TXBALANCE variable data error. Leaves.cs(ln:2435). " + er.Message);
                            }
                        }
                        else if (LVTX_Obj.TXBALANCE > NMAXBAL)
                            NBALANCE = NMAXBAL;
                        else
                            NBALANCE = LVTX_Obj.TXBALANCE;
                    }
                    else
                    {
                        // Any other method only caps the entitlement balance at NMAXBAL.
                        if (NBALANCE > NMAXBAL)
                            NBALANCE = NMAXBAL;
                    }

                    // A dismissal pays nothing: both parts go to zero, and the annual adjustment
                    // below is skipped.
                    if (IsDisMissal) // insert to 0
                    {
                        NBALANCE = 0;
                        NBF = 0;
                    }

                    // With an AL encash code, a negative total is handled by zeroing NBALANCE
                    // only, leaving NBF as it is; the balance is then capped again at NMAXBAL.
                    if (ALEncashCode != null && ALEncashCode.ToString() != "" && NBALANCE + NBF < 0)
                        NBALANCE = 0;

                    if(!string.IsNullOrEmpty(ALEncashCode))
                    {
                        if (NBALANCE > NMAXBAL)
                            NBALANCE = NMAXBAL;
                    }

                    if (!IsDisMissal)
                    {
                        // No annual adjustment is written when the total is zero. ENCASH_EMP_NO is
                        // set from EMPCODE here, and the status steps below test it.
                        if ((NBALANCE + NBF) != 0)
                        {
                            ENCASH_EMP_NO = EMPCODE;
                            DateTime EncashDate = new DateTime();
                            // When no encashment row exists for this leave month, a new adjustment
                            // row is written and its days are taken from AVAIL; otherwise the held
                            // row is rewritten in the else branch.
                            if (!CheckLeaveEncashRecord(CFINPERIOD, CLVMONTH))
                            {
                                // The row date is the first day of the leave month, or for
                                // anniversary methods the date built from the start month, the
                                // hire day and the leave year.
                                DateTime lvdate = Convert.ToDateTime(CFINPERIOD.Substring(0, 4) + "-" + CLVMONTH.PadLeft(2, '0') + "-01");
                                if (_CFIN == "A" || _CFIN == "Z" || _CFIN == "B")
                                    lvdate = lib.ResetDateTime(FINSTMONTH.ToString(), LC_DAY.ToString(), CFINPERIOD);

                                if (EMPLIEU_Obj.RowCount > 0)
                                    EMPLIEU_Obj.ClearDataSet();
                                // Looking up by employee, ANNU, date and remark first means a
                                // rerun for the same date updates the existing row instead of
                                // adding a second one.
                                if (!EMPLIEU_Obj.LoadByKey(EMPCODE, "ANNU", lvdate, "LEAVE ENCASHMENT ADJUSTMENT"))
                                    EMPLIEU_Obj.AddNew();
                                else
                                    EMPLIEU_Obj.ID = EMPLIEU_Obj.ID;

                                EMPLIEU_Obj.EMP_NO = EMPCODE;
                                EMPLIEU_Obj.LEAVE_CODE = "ANNU";

                                try
                                {
                                    // The total is stored negated, so encashing 6 days writes
                                    // LVDAY -6.
                                    EMPLIEU_Obj.LVDAY = Convert.ToSingle(NBALANCE + NBF) * -1;
                                }
                                catch (Exception er)
                                {
                                    throw new Exception("NBALANCE + NBF variable data error. Leaves.cs(ln:2463). " + er.Message);
                                }

                                try
                                {
                                    // This parses only when CFINPERIOD is a bare four-digit year;
                                    // for anniversary methods the date is replaced just below.
                                    EMPLIEU_Obj.LEAVE_DATE = Convert.ToDateTime(CFINPERIOD + "-" + CLVMONTH.PadLeft(2, '0') + "-01");
                                }
                                catch (Exception er)
                                {
                                    throw new Exception("CFINPERIOD+CLVMONTH variable data error. Leaves.cs(ln:2472). " + er.Message);
                                }
                                EMPLIEU_Obj.EXPIRED_DATE = DEFAULT_DATE;


                                // Anniversary methods reset the leave date as above and change the
                                // expiry only when a leave setting row is loaded. The others use
                                // the setting when one is loaded, and otherwise a set termination
                                // date. With a setting, the expiry is the termination date if set,
                                // else END_DATE; with neither, it stays DEFAULT_DATE.
                                if (_CFIN == "A" || _CFIN == "Z" || _CFIN == "B")
                                {
                                    EMPLIEU_Obj.LEAVE_DATE = lib.ResetDateTime(FINSTMONTH.ToString(), LC_DAY.ToString(), CFINPERIOD);
                                    if (LEAVESET_Obj != null && LEAVESET_Obj.RowCount > 0)
                                    {
                                        if (Com.TERMINATION_DATE.Year > 1900)
                                            EMPLIEU_Obj.EXPIRED_DATE = Com.TERMINATION_DATE;
                                        else
                                            EMPLIEU_Obj.EXPIRED_DATE = !string.IsNullOrEmpty(LEAVESET_Obj.END_DATE.ToString()) ? LEAVESET_Obj.END_DATE : DEFAULT_DATE;
                                    }
                                }
                                else if (LEAVESET_Obj != null && LEAVESET_Obj.RowCount > 0)
                                {
                                    if (Com.TERMINATION_DATE.Year > 1900)
                                        EMPLIEU_Obj.EXPIRED_DATE = Com.TERMINATION_DATE;
                                    else
                                        EMPLIEU_Obj.EXPIRED_DATE = !string.IsNullOrEmpty(LEAVESET_Obj.END_DATE.ToString()) ? LEAVESET_Obj.END_DATE : DEFAULT_DATE;
                                }
                                else if (Com.TERMINATION_DATE.Year > 1900)
                                    EMPLIEU_Obj.EXPIRED_DATE = Com.TERMINATION_DATE;


                                // The leave date is never left earlier than the hire date.
                                if (Com.HIRED_DATE > EMPLIEU_Obj.LEAVE_DATE)
                                    EMPLIEU_Obj.LEAVE_DATE = Com.HIRED_DATE;

                                EMPLIEU_Obj.REMARKS = "LEAVE ENCASHMENT ADJUSTMENT";
                                EMPLIEU_Obj.APPROVAL = "Y";
                                EMPLIEU_Obj.ETC_LINK = "";
                                EMPLIEU_Obj.LVHOUR = 0;
                                EMPLIEU_Obj.SEND_DATE = DEFAULT_DATE;
                                // SEND_WHO carries the pay period of this claim.
                                EMPLIEU_Obj.SEND_WHO = PERIOD;
                                EMPLIEU_Obj.WHICH_SENT = 0;
                                EMPLIEU_Obj.SENT_HOUR = 0;
                                EMPLIEU_Obj.CANCEL_FLAG = "";
                                EMPLIEU_Obj.TAKEN = 0;
                                EMPLIEU_Obj.APPLY_ID = 0;
                                EMPLIEU_Obj.BALANCE = 0;
                                EMPLIEU_Obj.EXPIRED_DAY = 0;
                                EMPLIEU_Obj.USERID = "";
                                EMPLIEU_Obj.REFERENCE = "";
                                EMPLIEU_Obj.AMPM = "";
                                // Status "A" is set only when ENCASH_EMP_NO is non-empty,
                                // IsTimesSolution is "1" and IsMergeVersion is not "1".
                                if(ENCASH_EMP_NO != string.Empty)
                                {
                                    if (IsTimesSolution == "1" && IsMergeVersion != "1")
                                    {
                                        EMPLIEU_Obj.STATUS = "A";
                                    }
                                }


                                // An explicit adjustment type of "1" or "3" is kept. Otherwise the
                                // sign of LVDAY decides, so a positive total (negative LVDAY)
                                // gives "3" and a negative total gives "1".
                                if (EncahsAdjustType != string.Empty && (EncahsAdjustType == "1" || EncahsAdjustType == "3"))
                                {
                                    EMPLIEU_Obj.ADJU_TYPE = EncahsAdjustType;
                                }
                                else
                                {
                                    if (EMPLIEU_Obj.LVDAY < 0)
                                        EMPLIEU_Obj.ADJU_TYPE = "3";
                                    else
                                        EMPLIEU_Obj.ADJU_TYPE = "1";
                                }


                                // The saved leave date is kept so the row can be found again after
                                // Save.
                                EncashDate = EMPLIEU_Obj.LEAVE_DATE;

                               
                                EMPLIEU_Obj.Save();

                                // Under the same flags, the row is reloaded after saving by the
                                // same key, marked "A" and saved with Save2; its ID is copied to
                                // ENCASH_ID.
                                if (ENCASH_EMP_NO != string.Empty)
                                {
                                    if (IsTimesSolution == "1" && IsMergeVersion != "1")
                                    {
                                        if (EMPLIEU_Obj.RowCount > 0)
                                            EMPLIEU_Obj.ClearDataSet();
                                        if (EMPLIEU_Obj.LoadByKey(EMPCODE, "ANNU", EncashDate, "LEAVE ENCASHMENT ADJUSTMENT"))
                                        {
                                            EMPLIEU_Obj.STATUS = "A";
                                            EMPLIEU_Obj.ID = EMPLIEU_Obj.ID;
                                            ENCASH_ID = EMPLIEU_Obj.ID;
                                            EMPLIEU_Obj.Save2();
                                        }
                                    }
                                }

                                if (EMPENT_Obj != null && EMPENT_Obj.RowCount > 0)
                                    EMPENT_Obj.ClearDataSet();

                                // The encashed total is taken from the available balance: AVAIL 10
                                // minus 6 gives 4. Other fields are written back unchanged.
                                if (EMPENT_Obj.LoadByKey(EMPCODE, "ANNU", CFINPERIOD))
                                {
                                    EMPENT_Obj.ID = EMPENT_Obj.ID;
                                    EMPENT_Obj.AVAIL = EMPENT_Obj.AVAIL - (NBALANCE + NBF);
                                    EMPENT_Obj.FULL = EMPENT_Obj.FULL;
                                    EMPENT_Obj.BF = EMPENT_Obj.BF;
                                    EMPENT_Obj.CURRENT = EMPENT_Obj.CURRENT;
                                    EMPENT_Obj.AENTITLE = EMPENT_Obj.AENTITLE;
                                    EMPENT_Obj.TAKEN = EMPENT_Obj.TAKEN;
                                    EMPENT_Obj.FORFEITINIT = EMPENT_Obj.FORFEITINIT;
                                    EMPENT_Obj.Save();
                                }
                            }
                            else
                            {
                                if (EMPENT_Obj != null && EMPENT_Obj.RowCount > 0)
                                    EMPENT_Obj.ClearDataSet();

                                if (EMPENT_Obj.LoadByKey(EMPCODE, "ANNU", CFINPERIOD))
                                {
                                    EMPENT_Obj.ID = EMPENT_Obj.ID;
                                    // LVDAY is read from the row EMPLIEU_Obj holds before that row
                                    // is overwritten. If it is the earlier encashment, stored
                                    // negative, the old days are added back and the new total
                                    // taken: AVAIL 4, old LVDAY -6 and new total 5 give 5.
                                    EMPENT_Obj.AVAIL = EMPENT_Obj.AVAIL - EMPLIEU_Obj.LVDAY - (NBALANCE + NBF);
                                    EMPENT_Obj.FULL = EMPENT_Obj.FULL;
                                    EMPENT_Obj.BF = EMPENT_Obj.BF;
                                    EMPENT_Obj.CURRENT = EMPENT_Obj.CURRENT;
                                    EMPENT_Obj.AENTITLE = EMPENT_Obj.AENTITLE;
                                    EMPENT_Obj.TAKEN = EMPENT_Obj.TAKEN;
                                    EMPENT_Obj.FORFEITINIT = EMPENT_Obj.FORFEITINIT;
                                    EMPENT_Obj.Save();
                                }


                                // Only LVDAY and ADJU_TYPE change on the held row; every other
                                // field is written back with its current value.
                                EMPLIEU_Obj.ID = EMPLIEU_Obj.ID;
                                try
                                {
                                    EMPLIEU_Obj.LVDAY = Convert.ToSingle(NBALANCE + NBF) * -1;
                                    // The amount is stored negative here, with or without an AL
                                    // encash code, the same as in the new-row path.
                                }
                                catch (Exception er)
                                {
                                    throw new Exception("EMPLIEU_Obj.LVDAY set to (NBALANCE + NBF) variable data error. Leaves.cs(ln:2542). " + er.Message);
                                }
                                EMPLIEU_Obj.EMP_NO = EMPLIEU_Obj.EMP_NO;
                                EMPLIEU_Obj.LEAVE_CODE = EMPLIEU_Obj.LEAVE_CODE;
                                EMPLIEU_Obj.LEAVE_DATE = EMPLIEU_Obj.LEAVE_DATE;
                                EMPLIEU_Obj.EXPIRED_DATE = EMPLIEU_Obj.EXPIRED_DATE;
                                EMPLIEU_Obj.REMARKS = EMPLIEU_Obj.REMARKS;
                                EMPLIEU_Obj.APPROVAL = EMPLIEU_Obj.APPROVAL;
                                EMPLIEU_Obj.ETC_LINK = EMPLIEU_Obj.ETC_LINK;
                                EMPLIEU_Obj.LVHOUR = EMPLIEU_Obj.LVHOUR;
                                EMPLIEU_Obj.SEND_DATE = EMPLIEU_Obj.SEND_DATE;
                                EMPLIEU_Obj.SEND_WHO = EMPLIEU_Obj.SEND_WHO;
                                EMPLIEU_Obj.WHICH_SENT = EMPLIEU_Obj.WHICH_SENT;
                                EMPLIEU_Obj.SENT_HOUR = EMPLIEU_Obj.SENT_HOUR;
                                EMPLIEU_Obj.CANCEL_FLAG = EMPLIEU_Obj.CANCEL_FLAG;
                                EMPLIEU_Obj.TAKEN = EMPLIEU_Obj.TAKEN;
                                EMPLIEU_Obj.APPLY_ID = EMPLIEU_Obj.APPLY_ID;
                                EMPLIEU_Obj.BALANCE = EMPLIEU_Obj.BALANCE;
                                EMPLIEU_Obj.EXPIRED_DAY = EMPLIEU_Obj.EXPIRED_DAY;
                                EMPLIEU_Obj.USERID = EMPLIEU_Obj.USERID;
                                EMPLIEU_Obj.REFERENCE = EMPLIEU_Obj.REFERENCE;
                                EMPLIEU_Obj.AMPM = EMPLIEU_Obj.AMPM;

                                // Same adjustment-type rule as for a new row, applied to the new
                                // LVDAY.
                                if (EncahsAdjustType != string.Empty && (EncahsAdjustType == "1" || EncahsAdjustType == "3"))
                                {
                                    EMPLIEU_Obj.ADJU_TYPE = EncahsAdjustType;
                                }
                                else
                                {
                                    if (EMPLIEU_Obj.LVDAY < 0)
                                        EMPLIEU_Obj.ADJU_TYPE = "3";
                                    else
                                        EMPLIEU_Obj.ADJU_TYPE = "1";
                                }

                                EMPLIEU_Obj.Save();
                            }


                            // Both calls run after either branch once the total is nonzero and the
                            // claim is not a dismissal.
                            UpdateLeave();
                            UpdatePayTRX();
                        }
                    }

                    //****** LORREVEX ***** 
                    if (CustomizeCompany == "LORREVEX")
                    {
                        // Lieu payout for the one customization. It runs for dismissals too, since
                        // it sits outside the !IsDisMissal block, and it needs a nonzero
                        // EmpLieuBalance.
                        if (EmpLieuBalance != 0)
                        {

                            // The LIEU row is keyed and dated on the termination date; an existing
                            // row for that date is updated, otherwise a new one is added.
                            DateTime lvdate = Com.TERMINATION_DATE;
                            if (EMPLIEU_Obj.RowCount > 0)
                                EMPLIEU_Obj.ClearDataSet();
                            if (!EMPLIEU_Obj.LoadByKey(EMPCODE, "LIEU", lvdate))
                                EMPLIEU_Obj.AddNew();
                            else
                                EMPLIEU_Obj.ID = EMPLIEU_Obj.ID;

                            EMPLIEU_Obj.EMP_NO = EMPCODE;
                            EMPLIEU_Obj.LEAVE_CODE = "LIEU";

                            try
                            {
                                // The lieu balance is stored negated like the annual total, so 3
                                // days give LVDAY -3.
                                EMPLIEU_Obj.LVDAY = Convert.ToSingle(EmpLieuBalance * -1);
                            }
                            catch (Exception er)
                            {
                                throw new Exception("NBALANCE + NBF variable data error. Leaves.cs(ln:2463). " + er.Message);
                            }

                            try
                            {
                                EMPLIEU_Obj.LEAVE_DATE = Com.TERMINATION_DATE;
                            }
                            catch (Exception er)
                            {
                                throw new Exception("CFINPERIOD+CLVMONTH variable data error. Leaves.cs(ln:2472). " + er.Message);
                            }
                            EMPLIEU_Obj.EXPIRED_DATE = DEFAULT_DATE;
                            EMPLIEU_Obj.REMARKS = "LIEU ENCASHMENT ADJUSTMENT";
                            EMPLIEU_Obj.APPROVAL = "Y";
                            EMPLIEU_Obj.ETC_LINK = "";
                            EMPLIEU_Obj.LVHOUR = 0;
                            EMPLIEU_Obj.SEND_DATE = DEFAULT_DATE;
                            EMPLIEU_Obj.SEND_WHO = "";
                            EMPLIEU_Obj.WHICH_SENT = 0;
                            EMPLIEU_Obj.SENT_HOUR = 0;
                            EMPLIEU_Obj.CANCEL_FLAG = "";
                            EMPLIEU_Obj.TAKEN = 0;
                            EMPLIEU_Obj.APPLY_ID = 0;
                            EMPLIEU_Obj.BALANCE = 0;
                            EMPLIEU_Obj.EXPIRED_DAY = 0;
                            EMPLIEU_Obj.USERID = "";
                            EMPLIEU_Obj.REFERENCE = "";
                            EMPLIEU_Obj.AMPM = "";
                            // The adjustment type is fixed at "3" here, whatever the sign of the
                            // balance.
                            EMPLIEU_Obj.ADJU_TYPE = "3";

                            EMPLIEU_Obj.Save();

                            // UpdatePayTRX_Lieu runs only after the lieu row has been saved.
                            UpdatePayTRX_Lieu();


                        }
                    }
                }
            }
        }
    }
}
