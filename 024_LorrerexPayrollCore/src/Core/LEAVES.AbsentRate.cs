/*
 * Works out a daily absence rate for one employee and writes it, with the amounts and currency
 * fields built from it, into an absence transaction row for the period. AbsentRecord loads or
 * creates the row for the current period, cycle, employee and absence code. It picks which salary
 * to pass to CalAbsentRate from the absence code and company settings, then sets the employee
 * amount from a script formula or from frequency times rate. CalAbsentRate builds an effective
 * base salary, picks a formula type from PREMIUM and hands the daily-rate arithmetic to Com. Both
 * methods read and write shared instance fields such as DECIMALP, FORMULATYPE and
 * PREVIOUSABSENTDAILYRATE.
 */
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollScript.Core;
using System;

namespace Lorrerex.PayrollCore.Core
{
    public partial class LEAVES
    {
        #region ABSENT RATE CALC
        /// <summary>
        /// The result is also left in PREVIOUSABSENTDAILYRATE, and EFFECTIVEBASESALARY and
        /// FORMULATYPE stay set after the call. DECIMALP is reset to 2 on every call and raised to
        /// 6 only in the working-days and working-hours branches when CODE6 is "6".
        /// </summary>
        protected double CalAbsentRate(double NSALARY, string CABSENT)
        {
            DECIMALFORMAT = "0.00";
            DECIMALP = 2;
            Com.PROFILECODE = _PROFILECODE;
            double TotalSalary = 0;
            // A zero SalaryComponent_L falls back to SalaryComponent, and that fallback is stored
            // in the field. For example, NSALARY 3000 with SalaryComponent_L 0 and SalaryComponent
            // 200 gives TotalSalary 3200 for Absent-N.
            if (SalaryComponent_L == 0)
                SalaryComponent_L = SalaryComponent;
            if (CABSENT == "Absent-N" || CABSENT == "Absent-L")
                TotalSalary = NSALARY + SalaryComponent_L;
            else
                TotalSalary = NSALARY + SalaryComponent;
            // Staff who are neither monthly nor daily skip the formulas and get TotalSalary times
            // HRSWORKPERDAY.
            if (ISMONTHLYSTAFF || ISDAILYSTAFF)
            {
                if (ISMONTHLYSTAFF)
                {
                    // For monthly staff on Absent-L or Absent-N, a positive SubjectToNoPayLeave_L
                    // is added in place of NPLALLOWANCESUB. Daily staff use NPLALLOWANCESUB alone
                    // here, and TotalSalary is added after the formula.
                    if ((CABSENT == "Absent-L" || CABSENT == "Absent-N") && SubjectToNoPayLeave_L > 0)
                        EFFECTIVEBASESALARY = (TotalSalary + SubjectToNoPayLeave_L);
                    else
                        EFFECTIVEBASESALARY = TotalSalary + NPLALLOWANCESUB;
                }
                else
                    EFFECTIVEBASESALARY = NPLALLOWANCESUB;

                // A PREMIUM of "90" takes the non-DAILY branch of GetDailyRateFormulaType, so
                // NPLRATE_FMLR_CODE is used. Other non-null values are padded to two characters
                // ("5" becomes "05"), and "99" is then overridden to "A". A null PREMIUM leaves
                // FORMULATYPE as it was from an earlier call.
                if (PREMIUM == "90")
                    FORMULATYPE = GetDailyRateFormulaType("");
                else if (PREMIUM != null)
                    FORMULATYPE = PREMIUM.PadLeft(2, '0').Trim();
                if (PREMIUM == "99")
                    FORMULATYPE = "A";

                // If FORMULATYPE matches none of these constants, PREVIOUSABSENTDAILYRATE keeps
                // the value it held before this call.
                if (FORMULATYPE == WORKING_YEAR)
                    PREVIOUSABSENTDAILYRATE = Com.CalWorkDayMonthFormulaYear(EFFECTIVEBASESALARY, WKDAYVALUE, NWKMONTH);
                else if (FORMULATYPE == WORKINGDAY_PER_MTH) //Working Days
                {
                    if (CODE6 == "6")
                    {
                        DECIMALP = 6;
                        DECIMALFORMAT = "0.000000";
                    }
                    if (CABSENT == "Absent-L" || CABSENT == "Absent-O")   // Full day leave wont deduct the lunch hour
                        PREVIOUSABSENTDAILYRATE = Com.CalWorkDayMonthFormula(false, EFFECTIVEBASESALARY, WORKDAYFHALF, WORKDAYSHALF, LASTMTHNDAYS);
                    else
                        PREVIOUSABSENTDAILYRATE = Com.CalWorkDayMonthFormula(true, EFFECTIVEBASESALARY, WORKDAYFHALF, WORKDAYSHALF, LASTMTHNDAYS);
                }
                else if (FORMULATYPE == WORKINGDAY_PER_WEEK)
                    PREVIOUSABSENTDAILYRATE = Com.CalWorkDayWeekFormula(EFFECTIVEBASESALARY, DAYWORKWEEK);
                else if (FORMULATYPE == DAY26_PER_MTH)
                    PREVIOUSABSENTDAILYRATE = Com.CalDay26MonthFormula(EFFECTIVEBASESALARY);
                else if (FORMULATYPE == DAY22_PER_MTH)
                    PREVIOUSABSENTDAILYRATE = Com.CalDay22MonthFormula(EFFECTIVEBASESALARY);
                else if (FORMULATYPE == CALENDAR_DAY)
                    PREVIOUSABSENTDAILYRATE = Com.CalendarDayFormula(EFFECTIVEBASESALARY);
                else if (FORMULATYPE == DAY14_PER_MTH)
                    PREVIOUSABSENTDAILYRATE = Com.CalDay14MonthFormula(EFFECTIVEBASESALARY);
                else if (FORMULATYPE == DAY24_PER_MTH)
                    PREVIOUSABSENTDAILYRATE = Com.CalDay24MonthFormula(EFFECTIVEBASESALARY);
                else if (FORMULATYPE == DAY16_PER_MTH)
                    PREVIOUSABSENTDAILYRATE = Com.CalDay16MonthFormula(EFFECTIVEBASESALARY);
                else if (FORMULATYPE == DAY30_PER_MTH)
                    PREVIOUSABSENTDAILYRATE = Com.CalDay30MonthFormula(EFFECTIVEBASESALARY);
                else if (FORMULATYPE == USER_DEFINED_DAYS)
                    PREVIOUSABSENTDAILYRATE = Com.UserDefinedDaysFormula(EFFECTIVEBASESALARY, DAYS_PER_USER);
                else if (FORMULATYPE == WORKING_HRS)
                {
                    PREVIOUSABSENTDAILYRATE = Com.WorkingHrsYearFormula(EFFECTIVEBASESALARY);
                    if (CODE6 == "6")
                    {
                        DECIMALP = 6;
                        DECIMALFORMAT = "0.000000";
                    }
                }
                else if (FORMULATYPE == PAYGROUP)
                {
                    PREVIOUSABSENTDAILYRATE = Com.CalPayGroupMonthFormula(EFFECTIVEBASESALARY);
                }
                else if (FORMULATYPE == LAST_MONTH_CALENDAR_DAY)
                {
                    PREVIOUSABSENTDAILYRATE = Com.CalLastMonthDayFormula(EFFECTIVEBASESALARY);
                }

                // Daily staff get the formula result on NPLALLOWANCESUB plus the whole
                // TotalSalary. For example, a formula result of 10 with TotalSalary 3200 returns
                // 3210.
                if (ISDAILYSTAFF)
                    PREVIOUSABSENTDAILYRATE += TotalSalary;
            }
            else
                PREVIOUSABSENTDAILYRATE = TotalSalary * HRSWORKPERDAY;

            return PREVIOUSABSENTDAILYRATE;
        }
        #endregion

        #region LEAVES RECORD METHODS
        /// <summary>
        /// Steps run in order: clear, load or create the row, fill the descriptive fields, compute
        /// the rate, amount and currency values, round, save, then reload and call UpdateDirectSys.
        /// A new row starts with FREQUENCY 0, so the non-script amount for it is zero.
        /// </summary>
        public void AbsentRecord(string CABSENT)
        {
            // A fresh SCRIPT_MAIN is created on the same connection and transaction, and released
            // at the end of the method.
            SM = new SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);
            // Clearing first means LoadByKey does not mix rows left from an earlier employee or
            // absence code.
            if (TablePayTrxAbsent != null && TablePayTrxAbsent.RowCount > 0)
                TablePayTrxAbsent.ClearDataSet();
            if (!TablePayTrxAbsent.LoadByKey(PERIOD, CYCLE, EMPCODE, CABSENT, TRIAL_RAN))
            {
                TablePayTrxAbsent.AddNew();
                TablePayTrxAbsent.FREQUENCY = 0;
            }
            else
            {
                TablePayTrxAbsent.ID = TablePayTrxAbsent.ID;
                TablePayTrxAbsent.FREQUENCY = TablePayTrxAbsent.FREQUENCY;

            }

            TablePayTrxAbsent.EMPCODE = EMPCODE;
            TablePayTrxAbsent.PERIOD = PERIOD;
            TablePayTrxAbsent.CYCLE = CYCLE;
            TablePayTrxAbsent.PAYCODE = CABSENT;
            TablePayTrxAbsent.NO = TablePayTrxAbsent.NO;
            TablePayTrxAbsent.DESCR = TablePayTrxAbsent.DESCR;
            TablePayTrxAbsent.COMPANY = _COMPANYCODE;
            TablePayTrxAbsent.DEPARTMENT = _DEPARTMENT;
            TablePayTrxAbsent.CATEGORY = _CATEGORY;
            TablePayTrxAbsent.COSTCENTER = _COSTCENTER;
            TablePayTrxAbsent.FCURR_CODE = _FCURR_CODE;
            TablePayTrxAbsent.BATCH_GROUP = _BATCH_GROUP;

            if (TRIAL_RUN == true)
                TablePayTrxAbsent.TRIAL_RUN = "T";
            else
                TablePayTrxAbsent.TRIAL_RUN = "F";

            #region DAILY RATE

            // Absent-O and Absent-C always rate on BASESALARY. Absent-N, and Absent-L without a
            // preset NLABSRATE, use LASTMTHSALARY unless OTRateSetting is "F", the
            // CustomizeCompany value matches and FLAGON is set; then they use BASESALARY. A
            // nonzero NLABSRATE is used directly for Absent-L outside that company case. Any other
            // code uses LASTMTHSALARY.
            if (CABSENT == "Absent-N")
            {
                if (OTRateSetting == "F" && CustomizeCompany == "SYTEREN")
                {
                    if (FLAGON)
                        TablePayTrxAbsent.RATE = lib.FltRound(CalAbsentRate(BASESALARY, "Absent-N"), Com.DECIMALP);
                    else
                        TablePayTrxAbsent.RATE = lib.FltRound(CalAbsentRate(LASTMTHSALARY, "Absent-N"), Com.DECIMALP);
                }
                else
                    TablePayTrxAbsent.RATE = lib.FltRound(CalAbsentRate(LASTMTHSALARY, "Absent-N"), Com.DECIMALP);
            }
            else if (CABSENT == "Absent-O")
                TablePayTrxAbsent.RATE = lib.FltRound(CalAbsentRate(BASESALARY, "Absent-O"), Com.DECIMALP);
            else if (CABSENT == "Absent-C")
                TablePayTrxAbsent.RATE = lib.FltRound(CalAbsentRate(BASESALARY, "Absent-C"), Com.DECIMALP);
            else if (NLABSRATE != 0 && CABSENT == "Absent-L")
            {
                if (OTRateSetting == "F" && CustomizeCompany == "SYTEREN")
                {
                    if (FLAGON)
                        TablePayTrxAbsent.RATE = lib.FltRound(CalAbsentRate(BASESALARY, "Absent-L"), Com.DECIMALP);
                    else
                        TablePayTrxAbsent.RATE = lib.FltRound(CalAbsentRate(LASTMTHSALARY, "Absent-L"), Com.DECIMALP);
                }
                else
                    TablePayTrxAbsent.RATE = lib.FltRound(NLABSRATE, Com.DECIMALP);
            }
            else if (CABSENT == "Absent-L")
            {
                if (OTRateSetting == "F" && CustomizeCompany == "SYTEREN")
                {
                    if (FLAGON)
                        TablePayTrxAbsent.RATE = lib.FltRound(CalAbsentRate(BASESALARY, "Absent-L"), Com.DECIMALP);
                    else
                        TablePayTrxAbsent.RATE = lib.FltRound(CalAbsentRate(LASTMTHSALARY, "Absent-L"), Com.DECIMALP);
                }
                else
                    TablePayTrxAbsent.RATE = lib.FltRound(CalAbsentRate(LASTMTHSALARY, "Absent-L"), Com.DECIMALP);
            }
            else
                TablePayTrxAbsent.RATE = lib.FltRound(CalAbsentRate(LASTMTHSALARY, CABSENT), Com.DECIMALP);

            #endregion DAILY RATE

            // A nonzero script formula value takes priority and is fetched twice. Otherwise the
            // amount is the negated product; for example, frequency 2 at rate 115.38 gives
            // -230.76.
            if (_SCRIPT_RUN && SM.GetValueFromFormulaCode(CABSENT.Trim(), EMPCODE, PERIOD, CYCLE) != 0)
                TablePayTrxAbsent.AMT_EE = SM.GetValueFromFormulaCode(CABSENT.Trim(), EMPCODE, PERIOD, CYCLE);
            else
                TablePayTrxAbsent.AMT_EE = TablePayTrxAbsent.FREQUENCY * TablePayTrxAbsent.RATE * -1;

            #region Exchange

            // The exchange rate is 1 when either code is blank or the two codes match, else
            // NEXRATE_LOCAL. It only affects FAMOUNT_EE below, because EXCHANGE_RATE is set to 1
            // again before saving.
            if (FCURR_CODE.Trim() != string.Empty && LOCAL_CURR_CODE.Trim()!=string.Empty)
            {
                if (string.IsNullOrEmpty(FCURR_CODE))
                    TablePayTrxAbsent.EXCHANGE_RATE = 1;
                else if (LOCAL_CURR_CODE.Trim() == FCURR_CODE.Trim())
                    TablePayTrxAbsent.EXCHANGE_RATE = 1;
                else
                    TablePayTrxAbsent.EXCHANGE_RATE = NEXRATE_LOCAL;
            }
            else
            {
                TablePayTrxAbsent.EXCHANGE_RATE = 1;
            }

            // Without RELOADBASIC, the row keeps the currency code assigned from _FCURR_CODE
            // above.
            if (!RELOADBASIC)
            {
                TablePayTrxAbsent.FCURR_CODE = TablePayTrxAbsent.FCURR_CODE;
            }
            else
            {
                TablePayTrxAbsent.FCURR_CODE = FCURR_CODE;
            }

            // When the currencies differ, the converted amount uses NEXRATE_LOCAL directly; for
            // example, AMT_EE -100 at 1.35 gives CV_AMT_EE -135. When they match, the exchange
            // rate is 1, so both figures equal AMT_EE.
            if (LOCAL_CURR_CODE.Trim() != FCURR_CODE.Trim())
            {
                TablePayTrxAbsent.FAMOUNT_EE = TablePayTrxAbsent.AMT_EE;
                TablePayTrxAbsent.CV_AMT_EE = TablePayTrxAbsent.AMT_EE * NEXRATE_LOCAL;
            }
            else
            {
                TablePayTrxAbsent.FAMOUNT_EE = TablePayTrxAbsent.AMT_EE * TablePayTrxAbsent.EXCHANGE_RATE;
                TablePayTrxAbsent.CV_AMT_EE = TablePayTrxAbsent.AMT_EE;
            }

            // Unless multi-currency is "MULTI", both foreign and converted amounts are zeroed.
            if (IS_MULTI_CURRENCY != "MULTI")
            {
                TablePayTrxAbsent.FAMOUNT_EE = 0;
                TablePayTrxAbsent.CV_AMT_EE = 0;
            }

            TablePayTrxAbsent.SCURR_CODE = FCURR_CODE;
            TablePayTrxAbsent.EXCHANGE_RATE = 1;
            lib = new Lorrerex.PayrollCore.Lib.Library();
            // For INDONESIA only, AMT_EE is rounded to whole units with midpoints away from zero
            // (-230.5 becomes -231), and the foreign and converted amounts are left unrounded.
            // Every other country rounds all three amounts to 2 decimals.
            if (COUNTRY == "INDONESIA")
            {
                TablePayTrxAbsent.AMT_EE = Math.Round(TablePayTrxAbsent.AMT_EE, 0, MidpointRounding.AwayFromZero);
            }
            else
            {
                TablePayTrxAbsent.AMT_EE = lib.FltRound(lib.FltRound(TablePayTrxAbsent.AMT_EE, 2), 2);
                TablePayTrxAbsent.FAMOUNT_EE = lib.FltRound(lib.FltRound(TablePayTrxAbsent.FAMOUNT_EE, 2), 2);
                TablePayTrxAbsent.CV_AMT_EE = lib.FltRound(lib.FltRound(TablePayTrxAbsent.CV_AMT_EE, 2), 2);
            }


            TablePayTrxAbsent.CPFREFERENCE = _EMPLOYER_CPF_REF;
            #endregion
            // The row is reloaded after saving so that its stored ID, including one newly assigned
            // to a new row, can be passed to UpdateDirectSys with the frequency.
            TablePayTrxAbsent.Save(3);
            if (TablePayTrxAbsent.RowCount > 0)
                TablePayTrxAbsent.ClearDataSet();
            if (TablePayTrxAbsent.LoadByKey(PERIOD, CYCLE, EMPCODE, CABSENT, TRIAL_RAN))
            {
                int ID = TablePayTrxAbsent.ID;
                TablePayTrxAbsent.UpdateDirectSys(ID, TablePayTrxAbsent.FREQUENCY);
            }
            SM = null;
        }

        /// <summary>
        /// "DAILY" returns the trimmed day-rate formula code. Any other argument, including the
        /// empty string, returns the trimmed no-pay-leave formula code. A null code gives "".
        /// </summary>
        public string GetDailyRateFormulaType(string CTYPE)
        {
            if (CTYPE == "DAILY")
            {
                if (DAYRATE_FMLR_CODE != null)
                    return DAYRATE_FMLR_CODE.Trim();
                else
                    return "";
            }
            else
            {
                if (NPLRATE_FMLR_CODE != null)
                    return NPLRATE_FMLR_CODE.Trim();
                else
                    return "";
            }
        }
        #endregion
    }
}
