/*
 * Works out the pay for encashed leave and writes it to the payroll tables. It derives a rate from
 * the employee's salary and allowance set-up, multiplies it by the balance being encashed, and
 * stores the result. UpdatePayTRX drives this: it picks the amount, then inserts or updates the
 * allowance transaction row keyed by period, cycle, employee, leave code and trial flag. In
 * multi-currency set-ups it also fills the currency fields, and it finishes with a summary row in
 * P_HIST1. GetBaseRate is called many times in one run and rewrites the shared EFFECTIVEBASESALARY
 * each time. The remaining helpers recompute leave-transaction balances and scan EMPLIEU_Obj rows
 * for adjustment remarks.
 */
using System;
using System.Collections.Generic;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollScript.Core;

namespace Lorrerex.PayrollCore.Core
{
    public partial class LEAVES
    {
        /// <summary>
        /// Returns the rate that one unit of encashed leave is worth. A PAYTYPE of "L" selects the
        /// previous salary, and any other value selects the current one. Hourly-rated staff get
        /// salary times daily hours. Monthly and semi-monthly staff get a daily rate from the
        /// formula configured on the leave's allowance, and all other staff get the effective
        /// salary itself.
        /// </summary>
        private double GetBaseRate(string PAYTYPE)
        {
            // Refreshes the shared decimal-place setting before it is used to round the daily rate
            // further down.
            Com.GetDecimal("");
            DECIMALP = Com.DECIMALP;

            double baseRate = 0d;
            double dailyRate = 0d;
            string rateFormula = string.Empty;
            _ALLOWNCE allowance = new _ALLOWNCE(CONNECTIONS, TRANSACTIONS);
            lib = lib ?? new Library();

            // EFFECTIVEBASESALARY is a shared field, so each call overwrites whatever an earlier
            // call left there. Callers that switch between "L" and other pay types get a different
            // base on each call.
            if (PAYTYPE == "L")
                EFFECTIVEBASESALARY = BASEPREVIOUSSALARY;
            else
                EFFECTIVEBASESALARY = BASESALARY;

            // Under the service-point method the accumulated service amount is added to the salary
            // before any rate formula runs. For example, a salary of 3000 with 200 of service
            // amount gives a base of 3200.
            if (_ENCASHMETHOD == "SERVICEPOINT")
                EFFECTIVEBASESALARY += _TOTAL_SERVAMT;

            // For hourly staff the salary field is treated as a per-hour figure, so it is scaled
            // up by the daily hours. For example, 12.5 per hour over 8 hours gives 100.
            if (_IS_HOURLY_RATED_STAFF)
            {
                baseRate = EFFECTIVEBASESALARY * _DAILY_HOUR;
            }
            else if (_ISMONTHLYSTAFF || _ISSEMIMONTHLYSTAFF)
            {
                // The allowance is looked up by leave code and the first four characters of
                // PERIOD. A PERIOD shorter than four characters makes Substring throw. If no row
                // is found, or its formula field is blank, the formula code becomes "0".
                if (allowance.LoadByKey(_LEAVECODE, PERIOD.Substring(0, 4)))
                    rateFormula = !string.IsNullOrEmpty(allowance.IS_GROSS_RATEPAY) ? allowance.IS_GROSS_RATEPAY.Trim() : "0";
                else
                    rateFormula = "0";

                // Each formula constant maps to one helper in Com. A formula code that matches
                // none of them, including the "0" fallback, leaves dailyRate at 0, so the base
                // rate returned is 0.
                if (rateFormula == WORKINGDAY_PER_MTH)
                    dailyRate = EFFECTIVEBASESALARY / (WORKDAYFHALF + WORKDAYSHALF);
                else if (rateFormula == WORKINGDAY_PER_WEEK)
                    dailyRate = Com.CalWorkDayWeekFormula(EFFECTIVEBASESALARY, DAYWORKWEEK);
                else if (rateFormula == DAY14_PER_MTH)
                    dailyRate = Com.CalDay14MonthFormula(EFFECTIVEBASESALARY);
                else if (rateFormula == DAY24_PER_MTH)
                    dailyRate = Com.CalDay24MonthFormula(EFFECTIVEBASESALARY);
                else if (rateFormula == DAY16_PER_MTH)
                    dailyRate = Com.CalDay16MonthFormula(EFFECTIVEBASESALARY);
                else if (rateFormula == DAY30_PER_MTH)
                    dailyRate = Com.CalDay30MonthFormula(EFFECTIVEBASESALARY);
                else if (rateFormula == DAY26_PER_MTH)
                    dailyRate = Com.CalDay26MonthFormula(EFFECTIVEBASESALARY);
                else if (rateFormula == DAY22_PER_MTH)
                    dailyRate = Com.CalDay22MonthFormula(EFFECTIVEBASESALARY);
                else if (rateFormula == CALENDAR_DAY)
                    dailyRate = Com.CalendarDayFormula(EFFECTIVEBASESALARY);
                else if (rateFormula == WORKING_HRS)
                    dailyRate = Com.WorkingHrsYearFormula(EFFECTIVEBASESALARY);
                else if (rateFormula == USER_DEFINED_DAYS)
                    dailyRate = Com.UserDefinedDaysFormula(EFFECTIVEBASESALARY, DAYS_PER_USER);

                // The working-days-per-month result is returned unrounded; every other formula is
                // rounded to DECIMALP places. For example, 3000 over 11 + 11 working days gives
                // 136.3636…, and that full value is kept.
                if (rateFormula == WORKINGDAY_PER_MTH)
                    baseRate = dailyRate;
                else
                    baseRate = lib.FltRound(dailyRate, DECIMALP);
            }
            else
            {
                // Staff who are neither hourly, monthly nor semi-monthly are paid the whole
                // effective salary as the rate, unchanged.
                baseRate = EFFECTIVEBASESALARY;
            }

            return baseRate;
        }

        /// <summary>
        /// Walks every row of the leave transaction set from the start and saves each one with
        /// recomputed totals. The carried-forward figure comes from EMPENT_Obj, which is not moved
        /// inside the loop, so each row receives the same carried-forward value.
        /// </summary>
        private void UpdateLeave()
        {
            // Rewind puts the cursor back on the first row; otherwise the loop would start
            // wherever an earlier caller left it.
            if (LVTX_Obj != null && LVTX_Obj.RowCount > 0)
                LVTX_Obj.Rewind();

            // The null and RowCount checks sit in the loop condition, so a null or empty set
            // simply skips the loop.
            for (int i = 0; LVTX_Obj != null && LVTX_Obj.RowCount > 0 && i < LVTX_Obj.RowCount; i++)
            {
                // Each field is written back from its current value so that every column is set on
                // the row before Save.
                LVTX_Obj.ENTITLE_DAY = LVTX_Obj.ENTITLE_DAY;
                LVTX_Obj.TXTOTAL = LVTX_Obj.TXTOTAL;
                LVTX_Obj.TXTAKE = LVTX_Obj.TXTAKE;
                LVTX_Obj.DESC = LVTX_Obj.DESC;
                LVTX_Obj.TXADJU = LVTX_Obj.TXADJU;
                LVTX_Obj.FORFEIT = LVTX_Obj.FORFEIT;
                LVTX_Obj.P_PERIOD = LVTX_Obj.P_PERIOD;
                LVTX_Obj.TXBF2 = LVTX_Obj.TXBF2;
                LVTX_Obj.TXFORFEIT = LVTX_Obj.TXFORFEIT;
                LVTX_Obj.FIN_PERIOD = LVTX_Obj.FIN_PERIOD;
                LVTX_Obj.EMPCODE = LVTX_Obj.EMPCODE;
                LVTX_Obj.LEAVE_CODE = LVTX_Obj.LEAVE_CODE;
                LVTX_Obj.YEAR = LVTX_Obj.YEAR;
                LVTX_Obj.MONTH = LVTX_Obj.MONTH;
                // Carried-forward days are the entitlement record's brought-forward, current and
                // available figures added together. For example, 2 + 10 + 3 gives 15.
                LVTX_Obj.TXBF = EMPENT_Obj.BF + EMPENT_Obj.CURRENT + EMPENT_Obj.AVAIL;
                // Continuing the example, a TXTOTAL of 5 gives an entitlement of 20.
                LVTX_Obj.TXENTITLE = LVTX_Obj.TXTOTAL + LVTX_Obj.TXBF;
                // The balance is entitlement minus days taken, so 20 − 4 gives 16. It depends on
                // TXENTITLE, so it has to be computed after the line above.
                LVTX_Obj.TXBALANCE = LVTX_Obj.TXENTITLE - LVTX_Obj.TXTAKE;
                LVTX_Obj.Save();
                // MoveNext is called after Save so that the save applies to the row just
                // recomputed.
                LVTX_Obj.MoveNext();
            }
        }

        /// <summary>
        /// Reports whether the employee already has an "ANNU" lieu record for the first day of the
        /// given month whose remarks mark it as a leave encashment adjustment. It returns false
        /// when no rows load or none match.
        /// </summary>
        private bool CheckLeaveEncashRecord(string YEAR, string MONTH)
        {
            bool found = false;

            // Clears any rows left from an earlier lookup so that LoadByKey starts from an empty
            // set.
            if (EMPLIEU_Obj != null && EMPLIEU_Obj.RowCount > 0)
                EMPLIEU_Obj.ClearDataSet();

            DateTime leaveDate;
            try
            {
                // YEAR and MONTH are joined into a year-month-01 string and parsed. A value that
                // does not parse is rethrown as a plain Exception carrying the parser's message.
                leaveDate = Convert.ToDateTime(YEAR + "-" + MONTH + "-01");
            }
            catch (Exception ex)
            {
                throw new Exception("dtEmpLieu variable data error. Leaves.cs(ln:2676). " + ex.Message);
            }

            // The row loop only runs when the load succeeds, so a null EMPLIEU_Obj or a failed
            // load returns false.
            if (EMPLIEU_Obj != null && EMPLIEU_Obj.LoadByKey(EMPCODE, "ANNU", leaveDate))
            {
                for (int row = 0; row < EMPLIEU_Obj.RowCount; row++)
                {
                    // Only an exact match after trimming counts; case or wording differences do
                    // not.
                    if (EMPLIEU_Obj.REMARKS.Trim() == "LEAVE ENCASHMENT ADJUSTMENT")
                    {
                        found = true;
                        break;
                    }
                    // The cursor moves on only after a row fails to match, so on a match it is
                    // left on the matching row.
                    EMPLIEU_Obj.MoveNext();
                }
            }

            return found;
        }

        /// <summary>
        /// Reports whether the employee has a "LIEU" record for the month of Com.TERMINATION_DATE
        /// with the lieu encashment adjustment remark. The period it searches comes from the
        /// termination date, not from the YEAR and MONTH arguments.
        /// </summary>
        private bool CheckLieuhRecord(string YEAR, string MONTH)
        {
            bool found = false;

            if (EMPLIEU_Obj != null && EMPLIEU_Obj.RowCount > 0)
                EMPLIEU_Obj.ClearDataSet();

            string terminationPeriod = string.Empty;
            try
            {
                // Builds a six-character year-and-month key, padding the month to two digits. For
                // example, month 3 becomes "03" after the four-digit year.
                terminationPeriod = Com.TERMINATION_DATE.Year.ToString() + Com.TERMINATION_DATE.Month.ToString().PadLeft(2, '0');
            }
            catch (Exception ex)
            {
                throw new Exception("dtEmpLieu variable data error. Leaves.cs(ln:2676). " + ex.Message);
            }

            // As in the annual check, the loop runs only after a successful load. A match stops
            // the scan on that row; otherwise the result is false.
            if (EMPLIEU_Obj != null && EMPLIEU_Obj.LoadByKey(EMPCODE, "LIEU", terminationPeriod))
            {
                for (int row = 0; row < EMPLIEU_Obj.RowCount; row++)
                {
                    if (EMPLIEU_Obj.REMARKS.Trim() == "LIEU ENCASHMENT ADJUSTMENT")
                    {
                        found = true;
                        break;
                    }
                    EMPLIEU_Obj.MoveNext();
                }
            }

            return found;
        }

        /// <summary>
        /// Computes the encashment amount and upserts the allowance transaction row, then writes
        /// the history row. The amount is decided first, because every insert, update and history
        /// branch below reads it. The "L" encashment method uses OT_TYPE "X" and the
        /// previous-salary rate. Every other method uses OT_TYPE "C" and the current salary.
        /// </summary>
        private void UpdatePayTRX()
        {
            _P_DTRXAW allowanceTrx = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            _P_HIST1 history = new _P_HIST1(CONNECTIONS, TRANSACTIONS);
            Dictionary<string, object> keyValues = new Dictionary<string, object>();
            Dictionary<string, object> updateValues = new Dictionary<string, object>();
            Dictionary<string, object> insertValues = new Dictionary<string, object>();
            lib = lib ?? new Library();
            string sql = string.Empty;
            // SM is rebuilt on each call and used below to read script-computed amounts for the
            // leave code.
            SM = new SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);
            // A fixed default currency code. It is replaced only in multi-currency mode, and then
            // only when the allowance row loads.
            string currencyCode = "SGD";
            double amount = 0d;
            double exchangeRate = 0d;
            double hourlyRate = 0d;
            bool useHourlyRate = false;

            // For one customised company value and five hourly employment types, the rate comes
            // from an accumulated amount rather than from GetBaseRate. That rate is then also used
            // as RATE on every insert and update.
            if (CustomizeCompany == "LORREVEX" &&
                (EmploymentType == "HRRT" || EmploymentType == "HRCO" || EmploymentType == "HRNC" || EmploymentType == "HRFM" || EmploymentType == "HRGE"))
            {
                useHourlyRate = true;
                // The accumulated amount is held between 4 and 8 times BASESALARY. With a
                // BASESALARY of 10, the limits are 40 and 80.
                double maxRate = BASESALARY * 8d;
                double minRate = BASESALARY * 4d;
                double accumAmount = GetAccumAmountForHourlyRated(EMPCODE, PERIOD, default(DateTime));
                // An accumulated amount of 0 is treated as the minimum. With the example above,
                // that gives 40.
                if (accumAmount == 0d)
                    accumAmount = minRate;

                // Continuing the example, 100 is capped at 80, 30 is raised to 40, and 60 is used
                // as is.
                if (accumAmount >= maxRate)
                    hourlyRate = maxRate;
                else if (accumAmount > 0d && accumAmount < minRate)
                    hourlyRate = minRate;
                else
                    hourlyRate = accumAmount;

                // The hourly rate times the encashed balance is rounded to 2 places. For example,
                // 40 × 1.5 gives 60.00.
                amount = lib.FltRound(hourlyRate * NBALANCE, 2);
            }
            else if (LC_CTYPE == "DEDLV")
            {
                // The branches are checked in order, so the DEDLV type wins over any encash
                // method. If no branch applies, amount stays 0.
                amount = lib.FltRound(GetBaseRate("C") * NBALANCE, 2);
            }
            else if (ENCASHMETHOD == "L")
            {
                amount = lib.FltRound(GetBaseRate("L") * NBALANCE, 2);
            }
            else if (ENCASHMETHOD == "C" || ENCASHMETHOD == "TERM")
            {
                amount = lib.FltRound(GetBaseRate("C") * NBALANCE, 2);
            }

            // The currency comes from the allowance's MULTI_CURR for the current year. A blank
            // value falls back to FCURR_CODE.
            if (IS_MULTI_CURRENCY == "MULTI")
            {
                _ALLOWNCE allowance = new _ALLOWNCE(CONNECTIONS, TRANSACTIONS);
                if (allowance.LoadByKey(LEAVECODE, Com.NYEAR.ToString()))
                {
                    currencyCode = allowance.MULTI_CURR.Trim() == string.Empty ? FCURR_CODE : allowance.MULTI_CURR.Trim();
                }
            }

            // NEXRATE is reset to 1 so that a rate from an earlier call is not carried over. It is
            // only replaced when GetExRate runs in a multi-currency branch.
            NEXRATE = 1d;

            if (ENCASHMETHOD == "L")
            {
                // Clears leftover rows so that the LoadByKey result reflects this key alone.
                if (allowanceTrx.RowCount > 0)
                    allowanceTrx.ClearDataSet();

                // A new row is inserted only when none exists and _RELOADBASIC is set. The update
                // branch runs when a row was loaded, and also when none loaded but _RELOADBASIC is
                // false.
                if (!allowanceTrx.LoadByKey(PERIOD, CYCLE, EMPCODE, LEAVECODE, TRIAL_RAN) && _RELOADBASIC)
                {
                    insertValues.Clear();
                    insertValues.Add("PERIOD", PERIOD);
                    insertValues.Add("CYCLE", CYCLE);
                    insertValues.Add("EMPCODE", EMPCODE);
                    insertValues.Add("PAYCODE", LEAVECODE);
                    insertValues.Add("TRIAL_RUN", TRIAL_RAN);
                    insertValues.Add("TRANSTYPE", "ALLOW");
                    insertValues.Add("NO", 0);
                    // On insert, both DAY and FREQUENCY hold the encashed balance, and RATE holds
                    // the per-unit rate.
                    insertValues.Add("OT_TYPE", "X");
                    insertValues.Add("FREQUENCY", NBALANCE);
                    insertValues.Add("DAY", NBALANCE);
                    insertValues.Add("RATE", useHourlyRate ? hourlyRate : GetBaseRate("L"));
                    insertValues.Add("AMT_EE", amount);

                    if (IS_MULTI_CURRENCY == "MULTI")
                    {
                        NEXRATE = GetExRate(currencyCode);
                        insertValues.Add("FCURR_CODE", FCURR_CODE);
                        insertValues.Add("SCURR_CODE", currencyCode);

                        // The exchange rate is 1 when any of the three currency codes is blank or
                        // when the source currency equals FCURR_CODE. Otherwise it is NEXRATE from
                        // GetExRate.
                        if (currencyCode.Trim() != string.Empty && FCURR_CODE.Trim() != string.Empty && LOCAL_CURR_CODE.Trim() != string.Empty)
                        {
                            if (string.IsNullOrEmpty(FCURR_CODE))
                                exchangeRate = 1d;
                            else if (currencyCode.Trim() == FCURR_CODE.Trim())
                                exchangeRate = 1d;
                            else
                                exchangeRate = NEXRATE;
                        }
                        else
                        {
                            exchangeRate = 1d;
                        }

                        insertValues.Add("EXCHANGE_RATE", exchangeRate);

                        // When the source currency equals FCURR_CODE, the foreign amount is the
                        // amount itself and the converted amount is scaled by NEXRATE_LOCAL.
                        // Otherwise the foreign amount is scaled by the exchange rate. For
                        // example, 100 at 1.35 gives 135, and the converted amount stays 100.
                        if (currencyCode.Trim() == FCURR_CODE.Trim())
                        {
                            insertValues.Add("FAMOUNT_EE", amount);
                            insertValues.Add("CV_AMT_EE", amount * NEXRATE_LOCAL);
                        }
                        else
                        {
                            insertValues.Add("FAMOUNT_EE", amount * exchangeRate);
                            insertValues.Add("CV_AMT_EE", amount);
                        }
                    }

                    insertValues.Add("AMT_ER", 0);
                    insertValues.Add("DEPARTMENT", DEPARTMENT);
                    insertValues.Add("COSTCENTER", COSTCENTER);
                    insertValues.Add("CATEGORY", CATEGORY);
                    insertValues.Add("COMPANY", COMPANYCODE);
                    insertValues.Add("CPFREFERENCE", EMPLOYER_CPF_REF);
                    insertValues.Add("BATCH_GROUP", BATCH_GROUP);
                    // The insert statement is built from the same dictionary later passed as
                    // parameters, so column names and values stay paired.
                    sql = allowanceTrx.PrepareInsertStatement(tablename, insertValues);
                    allowanceTrx.ExecutePreparedStatement(sql, insertValues);
                }
                else
                {
                    // The update targets the loaded row by its ID.
                    keyValues.Clear();
                    keyValues.Add("ID", allowanceTrx.ID);
                    updateValues.Clear();
                    updateValues.Add("PERIOD", PERIOD);
                    updateValues.Add("CYCLE", CYCLE);
                    updateValues.Add("EMPCODE", EMPCODE);
                    updateValues.Add("PAYCODE", LEAVECODE);
                    updateValues.Add("TRIAL_RUN", TRIAL_RAN);
                    updateValues.Add("TRANSTYPE", "ALLOW");
                    updateValues.Add("NO", 0);
                    updateValues.Add("OT_TYPE", "X");
                    updateValues.Add("RATE", useHourlyRate ? hourlyRate : GetBaseRate("L"));

                    // With _RELOADBASIC, days are reset to the current balance. A non-zero script
                    // value for the leave code then replaces the computed amount.
                    if (_RELOADBASIC)
                    {
                        updateValues.Add("DAY", NBALANCE);
                        updateValues.Add("FREQUENCY", NBALANCE);
                        // The script value is computed once for the test and again for the value,
                        // so both calls must give the same result for the check to be meaningful.
                        if (_SCRIPT_RUN && SM.GetValueFromFormulaCode(LEAVECODE.Trim(), EMPCODE, PERIOD, CYCLE) != 0d)
                            updateValues.Add("AMT_EE", SM.GetValueFromFormulaCode(LEAVECODE.Trim(), EMPCODE, PERIOD, CYCLE));
                        else
                            updateValues.Add("AMT_EE", amount);
                    }
                    else if (_SCRIPT_RUN && SM.GetValueFromFormulaCode(LEAVECODE.Trim(), EMPCODE, PERIOD, CYCLE) != 0d)
                    {
                        // Without reload, a non-zero script amount is converted back into days by
                        // dividing by the base rate and rounding to 2 places. For example, 500 ÷
                        // 125 gives 4. A base rate of 0 keeps the stored frequency instead of
                        // dividing.
                        double scriptBaseRate = GetBaseRate("L");
                        updateValues.Add("DAY", scriptBaseRate != 0d ? lib.FltRound(SM.GetValueFromFormulaCode(LEAVECODE.Trim(), EMPCODE, PERIOD, CYCLE) / scriptBaseRate, 2) : allowanceTrx.FREQUENCY);
                        updateValues.Add("FREQUENCY", scriptBaseRate != 0d ? lib.FltRound(SM.GetValueFromFormulaCode(LEAVECODE.Trim(), EMPCODE, PERIOD, CYCLE) / scriptBaseRate, 2) : allowanceTrx.FREQUENCY);
                        updateValues.Add("AMT_EE", SM.GetValueFromFormulaCode(LEAVECODE.Trim(), EMPCODE, PERIOD, CYCLE));
                    }
                    else
                    {
                        // Otherwise the stored frequency is kept and the amount is recomputed from
                        // the current rate, without rounding. For example, 136.36 × 2 gives
                        // 272.72.
                        updateValues.Add("DAY", allowanceTrx.FREQUENCY);
                        updateValues.Add("FREQUENCY", allowanceTrx.FREQUENCY);
                        updateValues.Add("AMT_EE", GetBaseRate("L") * allowanceTrx.FREQUENCY);
                    }

                    if (IS_MULTI_CURRENCY == "MULTI")
                    {
                        // Updates use the currency codes already stored on the row, not the ones
                        // resolved above, so an existing row keeps its currency.
                        NEXRATE = GetExRate(allowanceTrx.SCURR_CODE);
                        updateValues.Add("FCURR_CODE", allowanceTrx.FCURR_CODE);
                        updateValues.Add("SCURR_CODE", allowanceTrx.SCURR_CODE);

                        if (allowanceTrx.SCURR_CODE.Trim() != string.Empty && FCURR_CODE.Trim() != string.Empty && LOCAL_CURR_CODE.Trim() != string.Empty)
                        {
                            if (string.IsNullOrEmpty(FCURR_CODE))
                                exchangeRate = 1d;
                            else if (allowanceTrx.SCURR_CODE.Trim() == FCURR_CODE.Trim())
                                exchangeRate = 1d;
                            else
                                exchangeRate = NEXRATE;
                        }
                        else
                        {
                            exchangeRate = 1d;
                        }

                        updateValues.Add("EXCHANGE_RATE", exchangeRate);

                        // The converted amounts are derived from the AMT_EE value chosen by
                        // whichever branch above ran, so AMT_EE has to be added to the dictionary
                        // first.
                        if (allowanceTrx.SCURR_CODE.Trim() == FCURR_CODE.Trim())
                        {
                            updateValues.Add("FAMOUNT_EE", Convert.ToDouble(updateValues["AMT_EE"]));
                            updateValues.Add("CV_AMT_EE", Convert.ToDouble(updateValues["AMT_EE"]) * NEXRATE_LOCAL);
                        }
                        else
                        {
                            updateValues.Add("FAMOUNT_EE", Convert.ToDouble(updateValues["AMT_EE"]) * exchangeRate);
                            updateValues.Add("CV_AMT_EE", Convert.ToDouble(updateValues["AMT_EE"]));
                        }
                    }

                    updateValues.Add("AMT_ER", 0);
                    updateValues.Add("DEPARTMENT", DEPARTMENT);
                    updateValues.Add("COSTCENTER", COSTCENTER);
                    updateValues.Add("CATEGORY", CATEGORY);
                    updateValues.Add("COMPANY", COMPANYCODE);
                    updateValues.Add("CPFREFERENCE", EMPLOYER_CPF_REF);
                    updateValues.Add("BATCH_GROUP", BATCH_GROUP);
                    // The statement is prepared before ID is added, so ID serves only as the key
                    // parameter and is not listed among the columns being set.
                    sql = allowanceTrx.PrepareUpdateStatement(tablename, updateValues, keyValues);
                    // ID is added after preparing so that the executed parameter set still
                    // supplies the key value the statement needs.
                    updateValues.Add("ID", allowanceTrx.ID);
                    allowanceTrx.ExecutePreparedStatement(sql, updateValues);
                }
            }
            else
            {
                // This branch covers every method other than "L", including DEDLV, "C", "TERM" and
                // "B", and writes OT_TYPE "C".
                if (allowanceTrx.RowCount > 0)
                    allowanceTrx.ClearDataSet();

                // For method "B" with an encash code set, the amount is computed here if nothing
                // above produced one. This excludes leave codes starting with "%" or "&". An empty
                // LEAVECODE would make Substring throw, but the string test comes first, so
                // LEAVECODE is only read once the earlier conditions hold.
                if (!string.IsNullOrEmpty(ALEncashCode) && ENCASHMETHOD == "B" && LEAVECODE.Substring(0, 1) != "%" && LEAVECODE.Substring(0, 1) != "&" && amount == 0d)
                {
                    amount = lib.FltRound(GetBaseRate("") * NBALANCE, 2);
                }

                // The same insert-or-update rule as the "L" branch applies: insert only when no
                // row exists and _RELOADBASIC is set.
                if (!allowanceTrx.LoadByKey(PERIOD, CYCLE, EMPCODE, LEAVECODE, TRIAL_RAN) && _RELOADBASIC)
                {
                    insertValues.Clear();
                    insertValues.Add("PERIOD", PERIOD);
                    insertValues.Add("CYCLE", CYCLE);
                    insertValues.Add("EMPCODE", EMPCODE);
                    insertValues.Add("PAYCODE", LEAVECODE);
                    insertValues.Add("TRIAL_RUN", TRIAL_RAN);
                    insertValues.Add("TRANSTYPE", "ALLOW");
                    insertValues.Add("NO", 0);
                    insertValues.Add("OT_TYPE", "C");
                    insertValues.Add("FREQUENCY", NBALANCE);
                    insertValues.Add("DAY", NBALANCE);
                    // The insert rate uses GetBaseRate with an empty pay type, while the update
                    // below passes "C". Both select the current salary, because only "L" selects
                    // the previous one.
                    insertValues.Add("RATE", useHourlyRate ? hourlyRate : GetBaseRate(""));

                    if (IS_MULTI_CURRENCY == "MULTI")
                    {
                        NEXRATE = GetExRate(currencyCode);
                        insertValues.Add("FCURR_CODE", FCURR_CODE);
                        insertValues.Add("SCURR_CODE", currencyCode);

                        if (currencyCode.Trim() != string.Empty && FCURR_CODE.Trim() != string.Empty && LOCAL_CURR_CODE.Trim() != string.Empty)
                        {
                            if (string.IsNullOrEmpty(FCURR_CODE))
                                exchangeRate = 1d;
                            else if (currencyCode.Trim() == FCURR_CODE.Trim())
                                exchangeRate = 1d;
                            else
                                exchangeRate = NEXRATE;
                        }
                        else
                        {
                            exchangeRate = 1d;
                        }

                        insertValues.Add("EXCHANGE_RATE", exchangeRate);

                        if (currencyCode.Trim() == FCURR_CODE.Trim())
                        {
                            insertValues.Add("FAMOUNT_EE", amount);
                            insertValues.Add("CV_AMT_EE", amount * NEXRATE_LOCAL);
                        }
                        else
                        {
                            insertValues.Add("FAMOUNT_EE", amount * exchangeRate);
                            insertValues.Add("CV_AMT_EE", amount);
                        }
                    }

                    // In this branch AMT_EE is added after the currency fields. The dictionary
                    // order sets column order, not the stored values.
                    insertValues.Add("AMT_EE", amount);
                    insertValues.Add("AMT_ER", 0);
                    insertValues.Add("DEPARTMENT", DEPARTMENT);
                    insertValues.Add("COSTCENTER", COSTCENTER);
                    insertValues.Add("CATEGORY", CATEGORY);
                    insertValues.Add("COMPANY", COMPANYCODE);
                    insertValues.Add("CPFREFERENCE", EMPLOYER_CPF_REF);
                    insertValues.Add("BATCH_GROUP", BATCH_GROUP);
                    sql = allowanceTrx.PrepareInsertStatement(tablename, insertValues);
                    allowanceTrx.ExecutePreparedStatement(sql, insertValues);
                }
                else
                {
                    // This update mirrors the "L" branch, using the current-salary rate for days,
                    // amount and the script conversion.
                    keyValues.Clear();
                    keyValues.Add("ID", allowanceTrx.ID);
                    updateValues.Clear();
                    updateValues.Add("PERIOD", PERIOD);
                    updateValues.Add("CYCLE", CYCLE);
                    updateValues.Add("EMPCODE", EMPCODE);
                    updateValues.Add("PAYCODE", LEAVECODE);
                    updateValues.Add("TRIAL_RUN", TRIAL_RAN);
                    updateValues.Add("TRANSTYPE", "ALLOW");
                    updateValues.Add("NO", 0);
                    updateValues.Add("OT_TYPE", "C");
                    // Hourly-rated staff keep the clamped hourly rate; everyone else gets the
                    // current-salary base rate.
                    updateValues.Add("RATE", useHourlyRate ? hourlyRate : GetBaseRate("C"));

                    if (_RELOADBASIC)
                    {
                        updateValues.Add("DAY", NBALANCE);
                        updateValues.Add("FREQUENCY", NBALANCE);
                        if (_SCRIPT_RUN && SM.GetValueFromFormulaCode(LEAVECODE.Trim(), EMPCODE, PERIOD, CYCLE) != 0d)
                            updateValues.Add("AMT_EE", SM.GetValueFromFormulaCode(LEAVECODE.Trim(), EMPCODE, PERIOD, CYCLE));
                        else
                            updateValues.Add("AMT_EE", amount);
                    }
                    else if (_SCRIPT_RUN && SM.GetValueFromFormulaCode(LEAVECODE.Trim(), EMPCODE, PERIOD, CYCLE) != 0d)
                    {
                        double scriptBaseRate = GetBaseRate("C");
                        updateValues.Add("DAY", scriptBaseRate != 0d ? lib.FltRound(SM.GetValueFromFormulaCode(LEAVECODE.Trim(), EMPCODE, PERIOD, CYCLE) / scriptBaseRate, 2) : allowanceTrx.FREQUENCY);
                        updateValues.Add("FREQUENCY", scriptBaseRate != 0d ? lib.FltRound(SM.GetValueFromFormulaCode(LEAVECODE.Trim(), EMPCODE, PERIOD, CYCLE) / scriptBaseRate, 2) : allowanceTrx.FREQUENCY);
                        updateValues.Add("AMT_EE", SM.GetValueFromFormulaCode(LEAVECODE.Trim(), EMPCODE, PERIOD, CYCLE));
                    }
                    else
                    {
                        updateValues.Add("DAY", allowanceTrx.FREQUENCY);
                        updateValues.Add("FREQUENCY", allowanceTrx.FREQUENCY);
                        updateValues.Add("AMT_EE", GetBaseRate("C") * allowanceTrx.FREQUENCY);
                    }

                    if (IS_MULTI_CURRENCY == "MULTI")
                    {
                        NEXRATE = GetExRate(allowanceTrx.SCURR_CODE);
                        updateValues.Add("FCURR_CODE", allowanceTrx.FCURR_CODE);
                        updateValues.Add("SCURR_CODE", allowanceTrx.SCURR_CODE);

                        if (allowanceTrx.SCURR_CODE.Trim() != string.Empty && FCURR_CODE.Trim() != string.Empty && LOCAL_CURR_CODE.Trim() != string.Empty)
                        {
                            if (string.IsNullOrEmpty(FCURR_CODE))
                                exchangeRate = 1d;
                            else if (allowanceTrx.SCURR_CODE.Trim() == FCURR_CODE.Trim())
                                exchangeRate = 1d;
                            else
                                exchangeRate = NEXRATE;
                        }
                        else
                        {
                            exchangeRate = 1d;
                        }

                        updateValues.Add("EXCHANGE_RATE", exchangeRate);

                        if (allowanceTrx.SCURR_CODE.Trim() == FCURR_CODE.Trim())
                        {
                            updateValues.Add("FAMOUNT_EE", Convert.ToDouble(updateValues["AMT_EE"]));
                            updateValues.Add("CV_AMT_EE", Convert.ToDouble(updateValues["AMT_EE"]) * NEXRATE_LOCAL);
                        }
                        else
                        {
                            updateValues.Add("FAMOUNT_EE", Convert.ToDouble(updateValues["AMT_EE"]) * exchangeRate);
                            updateValues.Add("CV_AMT_EE", Convert.ToDouble(updateValues["AMT_EE"]));
                        }
                    }

                    updateValues.Add("AMT_ER", 0);
                    updateValues.Add("DEPARTMENT", DEPARTMENT);
                    updateValues.Add("COSTCENTER", COSTCENTER);
                    updateValues.Add("CATEGORY", CATEGORY);
                    updateValues.Add("COMPANY", COMPANYCODE);
                    updateValues.Add("CPFREFERENCE", EMPLOYER_CPF_REF);
                    updateValues.Add("BATCH_GROUP", BATCH_GROUP);
                    sql = allowanceTrx.PrepareUpdateStatement(tablename, updateValues, keyValues);
                    updateValues.Add("ID", allowanceTrx.ID);
                    allowanceTrx.ExecutePreparedStatement(sql, updateValues);
                }
            }

            // One P_HIST1 summary row is kept per employee and user. DEDLV writes balance and
            // amount with a zero first column. The "TERM" method writes no history row.
            if (LC_CTYPE == "DEDLV")
            {
                // The lookup uses EMPCODE and USERID, while the written key values use _EMPCODE
                // and _USERID.
                if (!history.LoadByKey(EMPCODE, USERID))
                {
                    insertValues.Clear();
                    insertValues.Add("USERID", _USERID);
                    insertValues.Add("EMPCODE", _EMPCODE);
                    insertValues.Add("ALW_DESC", _EMP_NAME);
                    insertValues.Add("ID", "");
                    insertValues.Add("ALW_CODE", "");
                    insertValues.Add("JAN", 0);
                    // FEB holds the encashed balance and MAR the computed amount, matching the
                    // non-DEDLV layout below.
                    insertValues.Add("FEB", NBALANCE);
                    insertValues.Add("MAR", amount);
                    sql = history.PrepareInsertStatement("P_HIST1", insertValues);
                    history.ExecutePreparedStatement(sql, insertValues);
                }
                else
                {
                    keyValues.Clear();
                    keyValues.Add("USERID", _USERID);
                    keyValues.Add("EMPCODE", _EMPCODE);
                    updateValues.Clear();
                    updateValues.Add("JAN", 0);
                    updateValues.Add("FEB", NBALANCE);
                    updateValues.Add("MAR", amount);
                    sql = history.PrepareUpdateStatement("P_HIST1", updateValues, keyValues);
                    updateValues.Add("USERID", _USERID);
                    updateValues.Add("EMPCODE", _EMPCODE);
                    history.ExecutePreparedStatement(sql, updateValues);
                }
            }
            else if (ENCASHMETHOD != "TERM")
            {
                // Other methods also record the original balance in JAN and the maximum balance in
                // APR, alongside the balance and amount.
                if (!history.LoadByKey(EMPCODE, USERID))
                {
                    insertValues.Clear();
                    insertValues.Add("ID", "");
                    insertValues.Add("USERID", _USERID);
                    insertValues.Add("EMPCODE", _EMPCODE);
                    insertValues.Add("ALW_DESC", _EMP_NAME);
                    // These columns are written from shared fields, so they must already be set
                    // before UpdatePayTRX runs.
                    insertValues.Add("JAN", NORIGINAL);
                    insertValues.Add("FEB", NBALANCE);
                    insertValues.Add("MAR", amount);
                    insertValues.Add("APR", NMAXBAL);
                    insertValues.Add("ALW_CODE", "");
                    sql = history.PrepareInsertStatement("P_HIST1", insertValues);
                    history.ExecutePreparedStatement(sql, insertValues);
                }
                else
                {
                    keyValues.Clear();
                    keyValues.Add("USERID", _USERID);
                    keyValues.Add("EMPCODE", _EMPCODE);
                    updateValues.Clear();
                    updateValues.Add("JAN", NORIGINAL);
                    updateValues.Add("FEB", NBALANCE);
                    updateValues.Add("MAR", amount);
                    updateValues.Add("APR", NMAXBAL);
                    sql = history.PrepareUpdateStatement("P_HIST1", updateValues, keyValues);
                    updateValues.Add("USERID", _USERID);
                    updateValues.Add("EMPCODE", _EMPCODE);
                    history.ExecutePreparedStatement(sql, updateValues);
                }
            }
        }
    }
}
