/*
 * Builds an employee's fund-contribution rows and the wage totals derived from the period's
 * transaction tables, all keyed by the shared PERIOD, CYCLE, EMPCODE and TRIAL_RAN fields.
 * InsertFundContributions writes or recomputes one row for CFUNDCODE, and on a recompute it first
 * takes the old amount out of NTOTALALLOW and NTOTALALLOW_CV, which the net-wage methods later add
 * in. The dtWages table is shared: both gross-wage methods load it with six paycodes, and both
 * net-wage methods reuse it when it has rows (else they load five codes) and then replace it with
 * an empty table. CalShfNPL_GRP resets NKOUNT, ii, ar and TOTAL, then drives CalcShift once per
 * month through those fields.
 */
using System;
using System.Data;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollScript.Core;

namespace Lorrerex.PayrollCore.Core
{
    public partial class CPF
    {
        /// <summary>
        /// Writes the _P_DTRXAW row for CFUNDCODE under the current period, cycle, employee and
        /// TRIAL_RAN key. A missing row is added only when result is nonzero and an ALLOWANCE
        /// record exists for CFUNDCODE in the year given by the first four characters of PERIOD. An
        /// existing row is recomputed even when result is zero. The amount is the script formula
        /// value when _SCRIPT_RUN is set and that value is nonzero, else the negated result: result
        /// 12.5 stores AMT_EE -12.5.
        /// </summary>
        protected void InsertFundContributions(double result)
        {
            // SDESC stays empty unless the _ALLOWNCE lookup succeeds, and only the update branch
            // copies it into DESCR.
            string SDESC = string.Empty;
            _P_DTRXAW P_DTRXAW = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            // SM is created on first use, because both branches may call GetValueFromFormulaCode
            // on it.
            if (SM == null) SM = new SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);
            if (CFUNDCODE != null && CFUNDCODE.Trim() != "")
            {
                _ALLOWNCE ALLOWNCE = new _ALLOWNCE(CONNECTIONS, TRANSACTIONS);
                // PERIOD must be at least four characters long, or Substring throws. Its first
                // four characters are the year part of the lookup key.
                if (ALLOWNCE.LoadByKey(CFUNDCODE, PERIOD.Substring(0, 4)))
                    SDESC = ALLOWNCE.DESC.Trim();
            }
            // Empties any rows held by the object before the keyed load, so the load's result
            // alone decides between insert and update.
            if (P_DTRXAW.RowCount > 0)
                P_DTRXAW.ClearDataSet();
            // No row for this key means a new row is added below. A found row is taken out of the
            // running totals and then rewritten.
            if (!P_DTRXAW.LoadByKey(PERIOD, CYCLE, EMPCODE, CFUNDCODE, TRIAL_RAN))
            {
                // A zero result with no existing row writes nothing at all.
                if (result != 0.00)
                {
                    ALLOWANCE ALLOWANCE = new ALLOWANCE(CONNECTIONS, TRANSACTIONS);
                    if (ALLOWANCE.LoadByKey(CFUNDCODE, PERIOD.Substring(0, 4)))
                    {
                        P_DTRXAW.AddNew();
                        P_DTRXAW.PAYCODE = CFUNDCODE;
                        // The formula is evaluated twice: once to test for zero and once to take
                        // the value.
                        if (_SCRIPT_RUN && SM.GetValueFromFormulaCode(CFUNDCODE, EMPCODE, PERIOD, CYCLE) != 0)
                            P_DTRXAW.AMT_EE = SM.GetValueFromFormulaCode(CFUNDCODE, EMPCODE, PERIOD, CYCLE);
                        else
                            P_DTRXAW.AMT_EE = result * -1;

                        P_DTRXAW.OT_TYPE = P_DTRXAW.OT_TYPE;
                        P_DTRXAW.PERIOD = PERIOD;
                        P_DTRXAW.CYCLE = CYCLE;
                        P_DTRXAW.EMPCODE = EMPCODE;
                        P_DTRXAW.NO = P_DTRXAW.NO;
                        P_DTRXAW.FREQUENCY = P_DTRXAW.FREQUENCY;
                        P_DTRXAW.RATE = P_DTRXAW.RATE;
                        P_DTRXAW.DESCR = P_DTRXAW.DESCR;
                        P_DTRXAW.DEPARTMENT = _DEPARTMENT;
                        P_DTRXAW.COSTCENTER = _COSTCENTER;
                        P_DTRXAW.CATEGORY = _CATEGORY;
                        P_DTRXAW.COMPANY = _COMPANYCODE;
                        if (TRIAL_RUN)
                            P_DTRXAW.TRIAL_RUN = "T";
                        else
                            P_DTRXAW.TRIAL_RUN = "F";
                        P_DTRXAW.SPLIT_AMT = P_DTRXAW.SPLIT_AMT;

                        // The exchange rate is NEXRATE only when both currency codes are non-blank
                        // after trimming and differ; every other case gives 1. Both codes must be
                        // non-null, because Trim is called on them.
                        if (FCURR_CODE.Trim() != string.Empty && LOCAL_CURR_CODE.Trim() != string.Empty)
                        {
                            if (string.IsNullOrEmpty(FCURR_CODE))
                                P_DTRXAW.EXCHANGE_RATE = 1;
                            else
                            {
                                if (LOCAL_CURR_CODE.Trim() == FCURR_CODE.Trim())
                                    P_DTRXAW.EXCHANGE_RATE = 1;
                                else
                                    P_DTRXAW.EXCHANGE_RATE = NEXRATE;
                            }
                        }
                        else
                        {
                            P_DTRXAW.EXCHANGE_RATE = 1;
                        }

                        // FAMOUNT_EE and CV_AMT_EE both start as AMT_EE, and only FAMOUNT_EE is
                        // scaled when the codes differ. For example, AMT_EE -10 with rate 1.35
                        // gives FAMOUNT_EE -13.5 while CV_AMT_EE stays -10.
                        P_DTRXAW.FAMOUNT_EE = P_DTRXAW.AMT_EE;
                        P_DTRXAW.CV_AMT_EE = P_DTRXAW.AMT_EE;
                        if (FCURR_CODE.Trim() != string.Empty && LOCAL_CURR_CODE.Trim() != string.Empty && LOCAL_CURR_CODE.Trim() != FCURR_CODE.Trim())
                        {
                            if (LOCAL_CURR_CODE.Trim() != FCURR_CODE.Trim())
                            {
                                P_DTRXAW.FAMOUNT_EE = P_DTRXAW.AMT_EE * P_DTRXAW.EXCHANGE_RATE;
                            }

                        }

                        P_DTRXAW.SCURR_CODE = LOCAL_CURR_CODE;
                        P_DTRXAW.FCURR_CODE = FCURR_CODE;
                        P_DTRXAW.BATCH_GROUP = _BATCH_GROUP;
                        P_DTRXAW.CPFREFERENCE = _EMPLOYER_CPF_REF;
                        lib = new Lib.Library();
                        // Each amount goes through two rounds, first to eight places and then to
                        // two, so the two-place round works on an already trimmed value.
                        P_DTRXAW.AMT_EE = lib.FltRound(lib.FltRound(P_DTRXAW.AMT_EE, 8), 2);
                        P_DTRXAW.FAMOUNT_EE = lib.FltRound(lib.FltRound(P_DTRXAW.FAMOUNT_EE, 8), 2);
                        P_DTRXAW.Save(10);
                    }
                }
            }
            else
            {
                // Only a positive old amount is subtracted from NTOTALALLOW. For example, old
                // AMT_EE 20 with NTOTALALLOW 100 leaves 80, and the new amount is then written to
                // the row. A negative or zero old amount leaves the total unchanged.
                if (P_DTRXAW.AMT_EE > 0)
                    NTOTALALLOW -= P_DTRXAW.AMT_EE;

                // The converted total is adjusted the same way, but only in "MULTI" mode.
                if (IS_MULTI_CURRENCY == "MULTI")
                {
                    if(P_DTRXAW.CV_AMT_EE>0)
                        NTOTALALLOW_CV -= P_DTRXAW.CV_AMT_EE;
                }
                P_DTRXAW.ID = P_DTRXAW.ID;
                // The formula is looked up by the row's own PAYCODE, which matches CFUNDCODE
                // because the row was loaded by that key.
                if (_SCRIPT_RUN && SM.GetValueFromFormulaCode(P_DTRXAW.PAYCODE, EMPCODE, PERIOD, CYCLE) != 0)
                    P_DTRXAW.AMT_EE = SM.GetValueFromFormulaCode(P_DTRXAW.PAYCODE, EMPCODE, PERIOD, CYCLE);
                else
                    P_DTRXAW.AMT_EE = result * -1;

                P_DTRXAW.OT_TYPE = P_DTRXAW.OT_TYPE;
                P_DTRXAW.PAYCODE = P_DTRXAW.PAYCODE;
                P_DTRXAW.PERIOD = P_DTRXAW.PERIOD;
                P_DTRXAW.CYCLE = P_DTRXAW.CYCLE;
                P_DTRXAW.EMPCODE = P_DTRXAW.EMPCODE;
                P_DTRXAW.NO = P_DTRXAW.NO;
                P_DTRXAW.FREQUENCY = P_DTRXAW.FREQUENCY;
                P_DTRXAW.RATE = P_DTRXAW.RATE;
                // Unlike the insert branch, this branch overwrites DESCR with SDESC, which is
                // empty when the _ALLOWNCE lookup failed.
                P_DTRXAW.DESCR = SDESC;
                P_DTRXAW.DEPARTMENT = _DEPARTMENT;
                P_DTRXAW.COSTCENTER = _COSTCENTER;
                P_DTRXAW.CATEGORY = _CATEGORY;
                P_DTRXAW.COMPANY = _COMPANYCODE;
                if (TRIAL_RUN)
                    P_DTRXAW.TRIAL_RUN = "T";
                else
                    P_DTRXAW.TRIAL_RUN = "F";
                P_DTRXAW.SPLIT_AMT = P_DTRXAW.SPLIT_AMT;
                if (FCURR_CODE.Trim() != string.Empty && LOCAL_CURR_CODE.Trim() != string.Empty)
                {
                    if (string.IsNullOrEmpty(FCURR_CODE))
                        P_DTRXAW.EXCHANGE_RATE = 1;
                    else
                    {
                        if (LOCAL_CURR_CODE.Trim() == FCURR_CODE.Trim())
                            P_DTRXAW.EXCHANGE_RATE = 1;
                        else
                            P_DTRXAW.EXCHANGE_RATE = NEXRATE;
                    }
                }
                else
                {
                    P_DTRXAW.EXCHANGE_RATE = 1;
                }
                // Here FAMOUNT_EE is scaled whenever the trimmed codes differ, even when one of
                // them is blank. In that case the rate set above is 1. For example, a blank local
                // code with foreign code "X" gives rate 1, so FAMOUNT_EE equals AMT_EE.
                P_DTRXAW.FAMOUNT_EE = 0;
                P_DTRXAW.CV_AMT_EE = 0;
                if (LOCAL_CURR_CODE.Trim() == FCURR_CODE.Trim())
                {
                    P_DTRXAW.FAMOUNT_EE = P_DTRXAW.AMT_EE;
                    P_DTRXAW.CV_AMT_EE = P_DTRXAW.AMT_EE;
                }
                else
                {
                    P_DTRXAW.FAMOUNT_EE = P_DTRXAW.AMT_EE * P_DTRXAW.EXCHANGE_RATE;
                    P_DTRXAW.CV_AMT_EE = P_DTRXAW.AMT_EE;
                }
                P_DTRXAW.SCURR_CODE = LOCAL_CURR_CODE;
                P_DTRXAW.FCURR_CODE = FCURR_CODE;
                P_DTRXAW.BATCH_GROUP = _BATCH_GROUP;
                P_DTRXAW.CPFREFERENCE = _EMPLOYER_CPF_REF;
                // The shared lib field is replaced here. getGRPDrate and
                // GetPayTrxNETTwageLocalCurr read lib without assigning it.
                lib = new Lib.Library();
                P_DTRXAW.AMT_EE = lib.FltRound(lib.FltRound(P_DTRXAW.AMT_EE, 8), 2);
                P_DTRXAW.FAMOUNT_EE = lib.FltRound(lib.FltRound(P_DTRXAW.FAMOUNT_EE, 8), 2);
                P_DTRXAW.Save(10);
            }
            P_DTRXAW = null;
        }

        /// <summary>
        /// Deletes the SINDA, CDAC, MOSQ and EUCF rows for the current key, one code after another,
        /// through a single reused object. A code with no row is skipped. Each delete is saved at
        /// once with Save(2).
        /// </summary>
        protected void ClearFundContributions()
        {
            _P_DTRXAW P_DTRXAW = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            // This LoadByKey overload takes an extra 0 argument between the paycode and TRIAL_RAN.
            if (P_DTRXAW.LoadByKey(PERIOD, CYCLE, EMPCODE, "SINDA", 0, TRIAL_RAN))
            {
                P_DTRXAW.ID = P_DTRXAW.ID;
                P_DTRXAW.DeleteCurrentRow();
                P_DTRXAW.Save(2);
            }
            // Empties the object between codes, so the next code's load starts with no rows.
            if (P_DTRXAW.RowCount > 0)
                P_DTRXAW.ClearDataSet();

            if (P_DTRXAW.LoadByKey(PERIOD, CYCLE, EMPCODE, "CDAC", 0, TRIAL_RAN))
            {
                P_DTRXAW.ID = P_DTRXAW.ID;
                P_DTRXAW.DeleteCurrentRow();
                P_DTRXAW.Save(2);
            }
            if (P_DTRXAW.RowCount > 0)
                P_DTRXAW.ClearDataSet();

            if (P_DTRXAW.LoadByKey(PERIOD, CYCLE, EMPCODE, "MOSQ", 0, TRIAL_RAN))
            {
                P_DTRXAW.ID = P_DTRXAW.ID;
                P_DTRXAW.DeleteCurrentRow();
                P_DTRXAW.Save(2);
            }
            if (P_DTRXAW.RowCount > 0)
                P_DTRXAW.ClearDataSet();
            if (P_DTRXAW.LoadByKey(PERIOD, CYCLE, EMPCODE, "EUCF", 0, TRIAL_RAN))
            {
                P_DTRXAW.ID = P_DTRXAW.ID;
                P_DTRXAW.DeleteCurrentRow();
                P_DTRXAW.Save(2);
            }
        }

        /// <summary>
        /// Sums the current period's allowance and OT amounts whose setup records have IS_GRP "T".
        /// When IS_FIX_GRP is "T", each flagged allowance contributes GetFixAllowEmp(paycode,
        /// amount) instead of its raw amount. For example, allowances of 100 (flagged) and 50
        /// (unflagged) plus a flagged OT of 30 give 130. The method returns 0 when there are no
        /// rows.
        /// </summary>
        protected double CalGRPallw()
        {
            double totalCum = 0;

            _P_DTRXAW _P_DTRXAW = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            if (_P_DTRXAW.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN))
            {
                _P_DTRXAW.Rewind();
                ALLOWANCE _ALLOWANCE = new ALLOWANCE(CONNECTIONS, TRANSACTIONS);
                for (int x = 0; x < _P_DTRXAW.RowCount; x++)
                {
                    // The lookup object is cleared on every row, so each paycode is checked
                    // against a fresh load.
                    _ALLOWANCE.ClearDataSet();
                    if (_ALLOWANCE.LoadByKey(_P_DTRXAW.PAYCODE, PERIOD.Substring(0, 4)))
                    {
                        if (_ALLOWANCE.IS_GRP == "T")
                        {
                            if (IS_FIX_GRP == "T")
                                totalCum += GetFixAllowEmp(_P_DTRXAW.PAYCODE, _P_DTRXAW.AMT_EE);
                            else
                                totalCum += _P_DTRXAW.AMT_EE;
                        }
                    }
                    // MoveNext sits outside the checks, so rows whose lookup fails still advance
                    // the cursor.
                    _P_DTRXAW.MoveNext();

                }
                _ALLOWANCE = null;
            }
            _P_DTRXAW = null;
            // OT
            _P_DTRXOT p_dtrxot = new _P_DTRXOT(CONNECTIONS, TRANSACTIONS);


            if (p_dtrxot.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN))
            {
                p_dtrxot.Rewind();

                for (int i = 0; i <= p_dtrxot.RowCount - 1; i++)
                {
                    // A new _PPARA_OT is built for each OT row and looked up by PROFILECODE and
                    // the row's PAYCODE.
                    _PPARA_OT ppara_ot = new _PPARA_OT(CONNECTIONS, TRANSACTIONS);

                    if (ppara_ot.LoadByKey(PROFILECODE, p_dtrxot.PAYCODE))
                    {
                        if (ppara_ot.IS_GRP == "T")
                        {
                            totalCum += p_dtrxot.AMT_EE;
                        }
                    }
                    p_dtrxot.MoveNext();
                }
            }
            p_dtrxot = null;

            return totalCum;
        }

        /// <summary>
        /// Sums the current period's shift amounts whose _PPARA_SF setup, keyed by PROFILECODE and
        /// a numeric paycode, has IS_GRP "T".
        /// </summary>
        protected double CalCurShift()
        {
            double t = 0;
            _P_DTRXSF _P_DTRXSF = new _P_DTRXSF(CONNECTIONS, TRANSACTIONS);
            if (_P_DTRXSF.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN))
                _P_DTRXSF.Rewind();

            _PPARA_SF _PPARA_SF = new _PPARA_SF(CONNECTIONS, TRANSACTIONS);
            int paycode;
            for (int i = 0; i < _P_DTRXSF.RowCount; i++)
            {
                try
                {
                    // A PAYCODE that int.Parse rejects (non-numeric, null or out of range) falls
                    // back to 0. For example, "A1" is looked up as paycode 0.
                    paycode = int.Parse(_P_DTRXSF.PAYCODE);
                }
                catch
                {
                    paycode = 0;
                }
                if (_PPARA_SF.LoadByKey(PROFILECODE, paycode))
                {
                    if (_PPARA_SF.IS_GRP == "T")
                    {
                        t += _P_DTRXSF.AMT_EE;
                    }
                }
                _P_DTRXSF.MoveNext();
            }

            _P_DTRXSF = null;
            _PPARA_SF = null;
            return t;
        }

        /// <summary>
        /// Computes the daily rate from the group-wage base and rounds it to two places. The
        /// NDAILYRATE and EFFECTIVEBASESALARY fields are also overwritten. Com.CODE5 and
        /// Com.PROFILECODE are set before any Com formula runs.
        /// </summary>
        protected double getGRPDrate()
        {
            double NDAILYRATEGRP = 0.00;
            Com.CODE5 = _CODE5;
            Com.PROFILECODE = _PROFILECODE;
            // Monthly staff use BASESALARY + NALLOWANCESUB_GRP as the base, and daily-rate staff
            // use NALLOWANCESUB_GRP alone. Any other staff get BASESALARY * HRSWORKPERDAY, with no
            // formula applied.
            if (ISMONTHLYSTAFF || ISDAILYRATESTAFF)
            {
                if (ISMONTHLYSTAFF)
                    EFFECTIVEBASESALARY = BASESALARY + NALLOWANCESUB_GRP;
                else
                    EFFECTIVEBASESALARY = NALLOWANCESUB_GRP;

                // The local ANNUALCODE hides the field of the same name. The field is the
                // allowance lookup key, and the local holds the formula selector read from
                // IS_GROSS_RATEPAY.
                string ANNUALCODE;
                ALLOWANCE _ALLOWANCE = new ALLOWANCE(CONNECTIONS, TRANSACTIONS);
                if (_ALLOWANCE.LoadByKey(this.ANNUALCODE, this.PERIOD.Substring(0, 4)))
                    ANNUALCODE = _ALLOWANCE.IS_GROSS_RATEPAY;
                else
                    ANNUALCODE = "01";

                // When the selector matches none of the Com constants, NDAILYRATE keeps whatever
                // value it already held.
                if (ANNUALCODE == Com.WORKING_YEAR)
                    NDAILYRATE = Com.CalWorkDayMonthFormulaYear(EFFECTIVEBASESALARY, WKDAYVALUE, NWKMONTH);
                else if (ANNUALCODE == Com.WORKINGDAY_PER_MTH)
                    NDAILYRATE = Com.CalWorkDayMonthFormula(true, EFFECTIVEBASESALARY, WORKDAYFHALF, WORKDAYSHALF, LASTMTHNDAYS);
                else if (ANNUALCODE == Com.WORKINGDAY_PER_WEEK)
                    NDAILYRATE = Com.CalWorkDayWeekFormula(EFFECTIVEBASESALARY, DAYWORKPERWEEK);
                else if (ANNUALCODE == Com.DAY26_PER_MTH)
                    NDAILYRATE = Com.CalDay26MonthFormula(EFFECTIVEBASESALARY);
                else if (ANNUALCODE == Com.DAY22_PER_MTH)
                    NDAILYRATE = Com.CalDay22MonthFormula(EFFECTIVEBASESALARY);
                else if (ANNUALCODE == Com.CALENDAR_DAY)
                    NDAILYRATE = Com.CalendarDayFormula(EFFECTIVEBASESALARY);
                else if (ANNUALCODE == Com.DAY14_PER_MTH)
                    NDAILYRATE = Com.CalDay14MonthFormula(EFFECTIVEBASESALARY);
                else if (ANNUALCODE == Com.DAY24_PER_MTH)
                    NDAILYRATE = Com.CalDay24MonthFormula(EFFECTIVEBASESALARY);
                else if (ANNUALCODE == Com.DAY16_PER_MTH)
                    NDAILYRATE = Com.CalDay16MonthFormula(EFFECTIVEBASESALARY);
                else if (ANNUALCODE == Com.WORKING_HRS)
                    NDAILYRATE = Com.WorkingHrsYearFormula(EFFECTIVEBASESALARY);
                else if (ANNUALCODE == Com.DAY30_PER_MTH)
                    NDAILYRATE = Com.CalDay30MonthFormula(EFFECTIVEBASESALARY);

                // For daily-rate staff, BASESALARY is added after the formula, which was applied
                // to the allowance base only.
                if (ISDAILYRATESTAFF)
                    NDAILYRATE = NDAILYRATE + BASESALARY;

                _ALLOWANCE = null;
            }
            else
                NDAILYRATE = BASESALARY * HRSWORKPERDAY;

            NDAILYRATEGRP = lib.FltRound(NDAILYRATE, 2);
            return NDAILYRATEGRP;
        }

        /// <summary>
        /// Adds the year-to-date NSPOT to NCPF_PR_OWAGES and NSPSHIFT to NCPF_PR_AWAGES. The method
        /// accumulates into those fields, so calling it twice for the same record counts the
        /// amounts twice.
        /// </summary>
        protected void GetCPFWAGE_FOR_PR(_YTDEMPL TableYTDEMPL)
        {
            if (TableYTDEMPL.NSPOT != 0)
            {
                NCPF_PR_OWAGES = NCPF_PR_OWAGES + TableYTDEMPL.NSPOT;
            }

            if (TableYTDEMPL.NSPSHIFT != 0)
            {
                NCPF_PR_AWAGES = NCPF_PR_AWAGES + TableYTDEMPL.NSPSHIFT;
            }
        }

        /// <summary>
        /// Sets TOTAL to the sum of IS_GRP shift amounts for one month, then records that month.
        /// With IND 1, rows are loaded by LoadByKeyLEPeriod for EMPCODE and STARTPERIOD. With any
        /// other IND, no load is made.
        /// </summary>
        protected void CalcShift(int IND)
        {
            double t = 0;
            TOTAL = 0;
            _P_DTRXSF TableDETS = new _P_DTRXSF(CONNECTIONS, TRANSACTIONS);

            _PPARA_SF PPARA_SF = new _PPARA_SF(CONNECTIONS, TRANSACTIONS);
            if (IND == 1)
            {
                TableDETS.LoadByKeyLEPeriod(EMPCODE, STARTPERIOD, TRIAL_RAN);
            }

            int paycode;

            for (int i = 0; i <= TableDETS.RowCount - 1; i++)
            {
                try
                {
                    paycode = int.Parse(TableDETS.PAYCODE);
                }
                catch
                {
                    paycode = 0;
                }
                if (PPARA_SF.LoadByKey(PROFILECODE, paycode))
                {
                    if (PPARA_SF.IS_GRP == "T")
                    {
                        t += TableDETS.AMT_EE;
                        TOTAL += TableDETS.AMT_EE;
                    }
                }
                TableDETS.MoveNext();
            }

            // Only months with a positive total raise NKOUNT, which CalShfNPL_GRP uses as the
            // divisor.
            if (TOTAL > 0)
                NKOUNT += 1;
            // ar holds seven slots; a month past the seventh is counted but not stored.
            if (ii < ar.Length)
                ar[ii] = TOTAL;
            // ii advances on every call, including zero-total months and months past the array's
            // end.
            ii += 1;
        }

        /// <summary>
        /// Averages monthly group-shift totals. With SHF_AVG_MTH = N &gt; 0, N+1 earlier months are
        /// summed, excluding the current one. For example, NMONTH 2 with N = 2 visits month 01 of
        /// NYEAR and months 12 and 11 of the year before. The sum is divided by the count of months
        /// whose total was positive: totals 300, 0 and 150 give 450 / 2 = 225. When no month is
        /// positive, the sum is returned undivided.
        /// </summary>
        protected double CalShfNPL_GRP()
        {
            double NGROSS = 0.00;
            NKOUNT = 0;
            ii = 0;
            TOTAL = 0;

            // ar must have at least seven elements, and all seven are zeroed on every run.
            for (int i = 0; i <= 6; i++)
                ar[i] = 0;

            NYMONTH = NMONTH;
            NYYEAR = NYEAR;

            COUNT = SHF_AVG_MTH;
            if (COUNT > 0)
            {
                // The loop runs from COUNT down to 0 inclusive, so it makes COUNT+1 calls. Each
                // step moves back one month before its call, wrapping from month 1 to month 12 of
                // the previous year.
                for (int x = COUNT; x >= 0; x--)
                {
                    NYMONTH -= 1;
                    if (NYMONTH == 0)
                    {
                        NYYEAR -= 1;
                        NYMONTH = 12;
                    }

                    // STARTPERIOD is the year followed by a two-digit month, zero-padded below 10.
                    STARTPERIOD = NYYEAR.ToString();
                    if (NYMONTH <= 9)
                        STARTPERIOD = STARTPERIOD + "0" + NYMONTH.ToString();
                    else
                        STARTPERIOD = STARTPERIOD + NYMONTH.ToString();

                    CalcShift(1);
                    NGROSS += TOTAL;
                }
            }
            else
            {
                // Without an averaging window, CalcShift is called with 2, so no rows are loaded
                // there.
                STARTPERIOD = PERIOD;
                CalcShift(2);
                NGROSS += TOTAL;
            }

            if (NKOUNT > 0)
                NGROSS = NGROSS / NKOUNT;

            return NGROSS;
        }

        /// <summary>
        /// Sums AMT_EE over every GROSS_WAGE header row for PERIOD and EMPCODE. The lookup passes
        /// no CYCLE. The result is 0 when no row is found.
        /// </summary>
        protected double CalTotalPayTrxGrossWage()
        {
            _P_HTRX _P_HTRX = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            double ret = 0;
            if (_P_HTRX.LoadByKey2(PERIOD, EMPCODE, "GROSS_WAGE", TRIAL_RAN))
            {
                _P_HTRX.Rewind();
                for (int x = 0; x < _P_HTRX.RowCount; x++)
                {
                    ret = ret + _P_HTRX.AMT_EE;
                    _P_HTRX.MoveNext();
                }
            }

            return ret;
        }

        /// <summary>
        /// Computes the gross wage and stores it in NGROSSWAGE. With CODE2 empty, it starts from
        /// NBONUSAMT + NTOTALCPFDEDUCT and also adds TOTAL_ALLOWANCE and NTOTALATDOLLAR; otherwise
        /// it starts from NALLOWWAGE. BASIC, TOTAL_NPL, SHIFTAMT, OTAMT and RESTAMT always add
        /// AMT_EE, even in "MULTI" mode. For example, with CODE2 empty, zero bonus and deductions,
        /// BASIC 3000, OTAMT 200 and TOTAL_ALLOWANCE 500, the result is 3700.
        /// </summary>
        protected double CalPayTrxGrossWage()
        {
            _P_HTRX _P_HTRX = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            _P_DTRXAW _P_DTRXAW = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);

            // This is a quoted, comma-separated paycode list passed to LoadByKeyPayCodeIn.
            string sql = "'BASIC','TOTAL_NPL','SHIFTAMT','OTAMT','RESTAMT','TOTAL_ALLOWANCE'";
            System.Data.DataRow[] dr = null;
            if (_P_HTRX.LoadByKeyPayCodeIn(PERIOD, CYCLE, EMPCODE, sql, TRIAL_RAN))
            {
                // dtWages is replaced only when the load succeeds. A failed load leaves any table
                // cached by an earlier call in place.
                dtWages = _P_HTRX.GetDataSet.Tables[0];
            }

            // With no rows, NGROSSWAGE is returned unchanged from its previous value.
            if (dtWages != null && dtWages.Rows.Count > 0)
            {
                if (CODE2 == "")
                    NGROSSWAGE = (NBONUSAMT + NTOTALCPFDEDUCT);
                else
                    NGROSSWAGE = NALLOWWAGE;

                dr = dtWages.Select("PAYCODE='BASIC'");
                if (dr.Length > 0)
                {
                    if (dr != null && dr.Length > 0)
                    {
                        NGROSSWAGE += Convert.ToDouble(dr[0]["AMT_EE"]);
                    }
                }

                dr = dtWages.Select("PAYCODE='TOTAL_NPL'");
                if (dr.Length > 0)
                {
                    if (dr != null && dr.Length > 0)
                    {
                        NGROSSWAGE += Convert.ToDouble(dr[0]["AMT_EE"]);
                    }
                }

                dr = dtWages.Select("PAYCODE='SHIFTAMT'");
                if (dr.Length > 0)
                {
                    if (dr != null && dr.Length > 0)
                    {
                        NGROSSWAGE += Convert.ToDouble(dr[0]["AMT_EE"]);
                    }
                }

                dr = dtWages.Select("PAYCODE='OTAMT'");
                if (dr.Length > 0)
                {
                    if (dr != null && dr.Length > 0)
                    {
                        NGROSSWAGE += Convert.ToDouble(dr[0]["AMT_EE"]);
                    }
                }

                dr = dtWages.Select("PAYCODE='RESTAMT'");
                if (dr.Length > 0)
                {
                    if (dr != null && dr.Length > 0)
                    {
                        NGROSSWAGE += Convert.ToDouble(dr[0]["AMT_EE"]);
                    }
                }

                if (CODE2 == "")
                {
                    dr = dtWages.Select("PAYCODE='TOTAL_ALLOWANCE'");
                    if (dr.Length > 0)
                    {
                        if (dr != null && dr.Length > 0)
                        {
                            // Only TOTAL_ALLOWANCE switches to FAMOUNT_EE in "MULTI" mode.
                            if (IS_MULTI_CURRENCY.Trim() == "MULTI")
                            {
                                NGROSSWAGE += Convert.ToDouble(dr[0]["FAMOUNT_EE"]);
                            }
                            else
                            {
                                NGROSSWAGE += Convert.ToDouble(dr[0]["AMT_EE"]);
                            }
                        }
                    }
                    NGROSSWAGE += NTOTALATDOLLAR;
                }

            }


            return NGROSSWAGE;
        }

        /// <summary>
        /// Loads the same six paycodes, starts from NALLOWWAGE_CV, and adds the CV_AMT_EE of BASIC,
        /// TOTAL_NPL, SHIFTAMT, OTAMT and RESTAMT. The TOTAL_ALLOWANCE row is loaded but not
        /// summed. The result is also stored in NGROSSWAGE.
        /// </summary>
        protected double GetGrossWageLocalCurr()
        {
            _P_HTRX _P_HTRX = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            _P_DTRXAW _P_DTRXAW = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);

            string sql = "'BASIC','TOTAL_NPL','SHIFTAMT','OTAMT','RESTAMT','TOTAL_ALLOWANCE'";
            System.Data.DataRow[] dr = null;
            if (_P_HTRX.LoadByKeyPayCodeIn(PERIOD, CYCLE, EMPCODE, sql, TRIAL_RAN))
            {
                dtWages = _P_HTRX.GetDataSet.Tables[0];
            }

            if (dtWages != null && dtWages.Rows.Count > 0)
            {
                NGROSSWAGE = NALLOWWAGE_CV;

                dr = dtWages.Select("PAYCODE='BASIC'");
                if (dr.Length > 0)
                {
                    if (dr != null && dr.Length > 0)
                    {
                        NGROSSWAGE += Convert.ToDouble(dr[0]["CV_AMT_EE"]);
                    }
                }

                dr = dtWages.Select("PAYCODE='TOTAL_NPL'");
                if (dr.Length > 0)
                {
                    if (dr != null && dr.Length > 0)
                    {
                        NGROSSWAGE += Convert.ToDouble(dr[0]["CV_AMT_EE"]);
                    }
                }

                dr = dtWages.Select("PAYCODE='SHIFTAMT'");
                if (dr.Length > 0)
                {
                    if (dr != null && dr.Length > 0)
                    {
                        NGROSSWAGE += Convert.ToDouble(dr[0]["CV_AMT_EE"]);
                    }
                }

                dr = dtWages.Select("PAYCODE='OTAMT'");
                if (dr.Length > 0)
                {
                    if (dr != null && dr.Length > 0)
                    {
                        NGROSSWAGE += Convert.ToDouble(dr[0]["CV_AMT_EE"]);
                    }
                }

                dr = dtWages.Select("PAYCODE='RESTAMT'");
                if (dr.Length > 0)
                {
                    if (dr != null && dr.Length > 0)
                    {
                        NGROSSWAGE += Convert.ToDouble(dr[0]["CV_AMT_EE"]);
                    }
                }
            }

            return NGROSSWAGE;
        }

        /// <summary>
        /// Computes the net wage in converted amounts: the CV_AMT_EE of the wage rows, plus
        /// NTOTALDEDUCT_CV and NTOTALALLOW_CV, plus CPFEMPEE at most once. The result is rounded
        /// through eight and then two places.
        /// </summary>
        protected double GetPayTrxNETTwageLocalCurr()
        {
            double NETWAGE = 0;
            _P_HTRX _P_HTRX = new _P_HTRX(CONNECTIONS, TRANSACTIONS);

            string sql = "'BASIC','TOTAL_NPL','SHIFTAMT','OTAMT','RESTAMT'";
            System.Data.DataRow[] dr = null;
            // A table cached by a gross-wage call is reused here, so its TOTAL_ALLOWANCE row is
            // present but never selected below.
            if (dtWages == null || dtWages.Rows.Count == 0)
            {
                if (_P_HTRX.LoadByKeyPayCodeIn(PERIOD, CYCLE, EMPCODE, sql, TRIAL_RAN))
                {
                    dtWages = _P_HTRX.GetDataSet.Tables[0];
                }
            }


            if (dtWages != null && dtWages.Rows.Count > 0)
            {

                dr = dtWages.Select("PAYCODE='BASIC'");
                // BASIC counts unless CYCLE is "S" or "B". For those two cycles, it counts only
                // when CYCLE equals IsComputeBasic.
                if (CYCLE != "S" && CYCLE != "B" && dr.Length > 0)
                {
                    if (dr != null && dr.Length > 0)
                    {
                        NETWAGE += Convert.ToDouble(dr[0]["CV_AMT_EE"]);
                    }
                }
                else if (CYCLE == IsComputeBasic)
                {
                    dr = dtWages.Select("PAYCODE='BASIC'");
                    if (dr != null && dr.Length > 0)
                    {
                        NETWAGE += Convert.ToDouble(dr[0]["CV_AMT_EE"]);
                    }
                }

                dr = dtWages.Select("PAYCODE='TOTAL_NPL'");
                if (dr.Length > 0)
                {
                    NETWAGE += Convert.ToDouble(dr[0]["CV_AMT_EE"]);
                }

                dr = dtWages.Select("PAYCODE='SHIFTAMT'");
                if (dr.Length > 0)
                {
                    NETWAGE += Convert.ToDouble(dr[0]["CV_AMT_EE"]);
                }

                dr = dtWages.Select("PAYCODE='OTAMT'");
                if (dr.Length > 0)
                {
                    NETWAGE += Convert.ToDouble(dr[0]["CV_AMT_EE"]);
                }

                dr = dtWages.Select("PAYCODE='RESTAMT'");
                if (dr.Length > 0)
                {
                    NETWAGE += Convert.ToDouble(dr[0]["CV_AMT_EE"]);
                }
            }

            NETWAGE += NTOTALDEDUCT_CV;
            NETWAGE += NTOTALALLOW_CV;
            bool CPFDONE = false;
            // CPF_BORNED_BY_EE is a comma-separated company list, matched after trimming and
            // uppercasing. For example, "A, b" matches COMPANYCODE "B". It must be non-null,
            // because Split is called whenever it differs from the empty string.
            if (CPF_BORNED_BY_EE != string.Empty)
            {
                string[] COMPANY_NETWAGE = CPF_BORNED_BY_EE.Split(',');
                for (int h = 0; h < COMPANY_NETWAGE.Length; h++)
                {
                    if (COMPANYCODE.Trim().ToUpper() == COMPANY_NETWAGE[h].Trim().ToUpper())
                    {
                        NETWAGE += CPFEMPEE;
                        CPFDONE = true;
                        break;
                    }
                }
            }

            // With no company match, CPFEMPEE is still added unless CPF_BORNED_BY_ER is "T". A
            // match and this branch never both add it.
            if (CPF_BORNED_BY_ER != "T" && !CPFDONE)
            {
                NETWAGE += CPFEMPEE;
            }
            // Resetting dtWages makes the next calculation query again instead of reusing this
            // employee's rows.
            dtWages = new DataTable();
            // A magnitude below 1e-8 is set to exactly 0 before the two-stage rounding.
            if (Math.Abs(NETWAGE) < 0.00000001)
                NETWAGE = 0.00000000;
            return lib.FltRound(lib.FltRound(NETWAGE, 8), 2);
        }

        /// <summary>
        /// Computes the net wage the same way as GetPayTrxNETTwageLocalCurr, but from unconverted
        /// totals. In "MULTI" mode it reads FAMOUNT_EE and adds famout_ee; otherwise it reads
        /// AMT_EE and adds CPFEMPEE. No rounding is applied to the result.
        /// </summary>
        protected double CalPayTrxNETTwage()
        {
            double NPAYTRXNETWAGE = 0;
            _P_HTRX _P_HTRX = new _P_HTRX(CONNECTIONS, TRANSACTIONS);

            string sql = "'BASIC','TOTAL_NPL','SHIFTAMT','OTAMT','RESTAMT'";
            System.Data.DataRow[] dr = null;
            if (dtWages == null || dtWages.Rows.Count == 0)
            {
                if (_P_HTRX.LoadByKeyPayCodeIn(PERIOD, CYCLE, EMPCODE, sql, TRIAL_RAN))
                {
                    dtWages = _P_HTRX.GetDataSet.Tables[0];
                }
            }


            if (dtWages != null && dtWages.Rows.Count > 0)
            {

                dr = dtWages.Select("PAYCODE='BASIC'");
                // BASIC counts unless CYCLE is "S" or "B". For those two cycles, it counts only
                // when CYCLE equals IsComputeBasic.
                if (CYCLE != "S" && CYCLE != "B" && dr.Length > 0)
                {
                    if (dr != null && dr.Length > 0)
                    {
                        if (IS_MULTI_CURRENCY == "MULTI")
                        {
                            NPAYTRXNETWAGE += Convert.ToDouble(dr[0]["FAMOUNT_EE"]);
                        }
                        else
                        {
                            NPAYTRXNETWAGE += Convert.ToDouble(dr[0]["AMT_EE"]);
                        }
                    }
                }
                else if (CYCLE == IsComputeBasic)
                {
                    dr = dtWages.Select("PAYCODE='BASIC'");
                    if (dr != null && dr.Length > 0)
                    {
                        if (IS_MULTI_CURRENCY == "MULTI")
                        {
                            NPAYTRXNETWAGE += Convert.ToDouble(dr[0]["FAMOUNT_EE"]);
                        }
                        else
                        {
                            NPAYTRXNETWAGE += Convert.ToDouble(dr[0]["AMT_EE"]);
                        }
                    }
                }

                dr = dtWages.Select("PAYCODE='TOTAL_NPL'");
                if (dr.Length > 0)
                {
                    if (IS_MULTI_CURRENCY == "MULTI")
                    {
                        NPAYTRXNETWAGE += Convert.ToDouble(dr[0]["FAMOUNT_EE"]);
                    }
                    else
                    {
                        NPAYTRXNETWAGE += Convert.ToDouble(dr[0]["AMT_EE"]);
                    }
                }

                dr = dtWages.Select("PAYCODE='SHIFTAMT'");
                if (dr.Length > 0)
                {
                    if (IS_MULTI_CURRENCY == "MULTI")
                    {
                        NPAYTRXNETWAGE += Convert.ToDouble(dr[0]["FAMOUNT_EE"]);
                    }
                    else
                    {
                        NPAYTRXNETWAGE += Convert.ToDouble(dr[0]["AMT_EE"]);
                    }
                }

                dr = dtWages.Select("PAYCODE='OTAMT'");
                if (dr.Length > 0)
                {
                    if (IS_MULTI_CURRENCY == "MULTI")
                    {
                        NPAYTRXNETWAGE += Convert.ToDouble(dr[0]["FAMOUNT_EE"]);
                    }
                    else
                    {
                        NPAYTRXNETWAGE += Convert.ToDouble(dr[0]["AMT_EE"]);
                    }
                }

                dr = dtWages.Select("PAYCODE='RESTAMT'");
                if (dr.Length > 0)
                {
                    if (IS_MULTI_CURRENCY == "MULTI")
                    {
                        NPAYTRXNETWAGE += Convert.ToDouble(dr[0]["FAMOUNT_EE"]);
                    }
                    else
                    {
                        NPAYTRXNETWAGE += Convert.ToDouble(dr[0]["AMT_EE"]);
                    }
                }
            }

            // NTOTALALLOW already has any replaced fund-contribution amounts removed by
            // InsertFundContributions.
            NPAYTRXNETWAGE += NTOTALDEDUCT;
            NPAYTRXNETWAGE += NTOTALALLOW;
            bool CPFDONE = false;
            // The company list is matched after trimming and uppercasing, and the employee CPF
            // amount is added at most once across this check and the next.
            if (CPF_BORNED_BY_EE != string.Empty)
            {
                string[] COMPANY_NETWAGE = CPF_BORNED_BY_EE.Split(',');
                for (int h = 0; h < COMPANY_NETWAGE.Length; h++)
                {
                    if (COMPANYCODE.Trim().ToUpper() == COMPANY_NETWAGE[h].Trim().ToUpper())
                    {
                        if (IS_MULTI_CURRENCY == "MULTI")
                            NPAYTRXNETWAGE += famout_ee;
                        else
                            NPAYTRXNETWAGE += CPFEMPEE;
                        CPFDONE = true;
                        break;
                    }
                }
            }

            if (CPF_BORNED_BY_ER != "T" && !CPFDONE)
            {
                if (IS_MULTI_CURRENCY == "MULTI")
                    NPAYTRXNETWAGE += famout_ee;
                else
                    NPAYTRXNETWAGE += CPFEMPEE;
            }

            // dtWages is reset to an empty table, so the next caller loads fresh rows.
            dtWages = new DataTable();

            return NPAYTRXNETWAGE;
        }
    }
}
