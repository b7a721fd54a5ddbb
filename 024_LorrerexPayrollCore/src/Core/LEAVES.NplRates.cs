/*
 * Computes no-pay-leave (NPL) deduction rates by day and by hour and writes them into
 * pay-transaction rows for one employee, period and cycle. CalCurrentNPLDayRate sets FORMULATYPE
 * and NPLCURRENTDAILYRATE on the instance, and the hourly rate methods read both when FORMULATYPE
 * is "12", so a day-rate calculation has to run before those hourly ones. Each record method
 * follows the same path: load or create the row, pick a salary base, compute and round the rate,
 * take the amount from a script formula or from frequency times rate, fill currency fields, round,
 * save, then reload and push FREQUENCY back. Shared state lives on the instance and on Com,
 * including decimal places, profile code and country.
 */
using System;
using System.Data;
using Lorrerex.PayrollScript.Core;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore;

namespace Lorrerex.PayrollCore.Core
{
    public partial class LEAVES
    {
        /// <summary>
        /// Returns the daily NPL rate for a given salary and NPL type and stores it in
        /// NPLCURRENTDAILYRATE. The formula is chosen by the configured formula type and applied to
        /// a base built from salary, salary component and NPL allowances.
        /// </summary>
        public double CalCurrentNPLDayRate(double NSALARY, string NPLTYPE)
        {
            // Resets FORMULATYPE on every call, so later hourly-rate calls see the type chosen
            // here.
            FORMULATYPE = GetDailyRateFormulaType("");
            Com.PROFILECODE = _PROFILECODE;

            double ValBasicSlry = 0;
            // Writes back to the field, so after the first call SalaryComponent_L holds a copy of
            // SalaryComponent whenever it started at zero.
            if (SalaryComponent_L == 0)
                SalaryComponent_L = SalaryComponent;

            // Types N and L add the L-specific salary component; every other type adds the general
            // one.
            if (NPLTYPE == "NPL Day-N" || NPLTYPE == "NPL Day-L")
                ValBasicSlry = NSALARY + SalaryComponent_L;
            else
                ValBasicSlry = NSALARY + SalaryComponent;

            // Staff that are neither monthly nor daily skip the formulas and use the salary times
            // hours per day, e.g. 12.5 × 8 = 100.
            if (ISMONTHLYSTAFF || ISDAILYSTAFF)
            {
                if (ISMONTHLYSTAFF)
                {
                    // For N and L types a positive SubjectToNoPayLeave_L replaces NPLALLOWANCESUB.
                    // For example, salary 3000 plus component 200 plus 150 gives a base of 3350.
                    if ((NPLTYPE == "NPL Day-L" || NPLTYPE == "NPL Day-N") && SubjectToNoPayLeave_L > 0)
                        EFFECTIVEBASESALARY = ValBasicSlry + SubjectToNoPayLeave_L;
                    else
                        EFFECTIVEBASESALARY = ValBasicSlry + NPLALLOWANCESUB;
                }
                else
                {
                    // Daily staff run the formula on the allowance alone; their salary is added to
                    // the result further down.
                    EFFECTIVEBASESALARY = NPLALLOWANCESUB;
                }

                // The chain compares FORMULATYPE against each known constant. If none matches,
                // NPLCURRENTDAILYRATE keeps the value left by an earlier call.
                if (FORMULATYPE == WORKING_YEAR)
                {
                    NPLCURRENTDAILYRATE = Com.CalWorkDayMonthFormulaYear(EFFECTIVEBASESALARY, WKDAYVALUE,
                        NWKMONTH);
                }

                else if (FORMULATYPE == WORKINGDAY_PER_MTH)
                {
                    // A CODE6 of "6" switches both this object and Com to six decimal places. The
                    // change persists for every later rounding that reads DECIMALP.
                    if (CODE6 != null && CODE6.Trim() == "6")
                    {
                        DECIMALP = 6;
                        DECIMALFORMAT = "0.000000";
                        Com.DECIMALFORMAT = DECIMALFORMAT;
                        Com.DECIMALP = DECIMALP;
                    }

                    // Types O and L pass false as the first argument and all other types pass
                    // true; the rest of the arguments are the same.
                    if (NPLTYPE == "NPL Day-O" || NPLTYPE == "NPL Day-L")
                        NPLCURRENTDAILYRATE = Com.CalWorkDayMonthFormula(false, EFFECTIVEBASESALARY, WORKDAYFHALF, WORKDAYSHALF,
                            LASTMTHNDAYS);
                    else
                        NPLCURRENTDAILYRATE = Com.CalWorkDayMonthFormula(true, EFFECTIVEBASESALARY, WORKDAYFHALF, WORKDAYSHALF,
                            LASTMTHNDAYS);
                }

                else if (FORMULATYPE == WORKINGDAY_PER_WEEK)
                {
                    NPLCURRENTDAILYRATE = Com.CalWorkDayWeekFormula(EFFECTIVEBASESALARY, DAYWORKWEEK);
                }

                else if (FORMULATYPE == DAY26_PER_MTH)
                {
                    NPLCURRENTDAILYRATE = Com.CalDay26MonthFormula(EFFECTIVEBASESALARY);
                }

                else if (FORMULATYPE == DAY22_PER_MTH)
                {
                    NPLCURRENTDAILYRATE = Com.CalDay22MonthFormula(EFFECTIVEBASESALARY);
                }

                else if (FORMULATYPE == CALENDAR_DAY)
                {
                    NPLCURRENTDAILYRATE = Com.CalendarDayFormula(EFFECTIVEBASESALARY);
                }

                else if (FORMULATYPE == DAY14_PER_MTH)
                {
                    NPLCURRENTDAILYRATE = Com.CalDay14MonthFormula(EFFECTIVEBASESALARY);
                }

                else if (FORMULATYPE == DAY24_PER_MTH)
                {
                    NPLCURRENTDAILYRATE = Com.CalDay24MonthFormula(EFFECTIVEBASESALARY);
                }

                else if (FORMULATYPE == DAY16_PER_MTH)
                {
                    NPLCURRENTDAILYRATE = Com.CalDay16MonthFormula(EFFECTIVEBASESALARY);
                }

                else if (FORMULATYPE == USER_DEFINED_DAYS)
                {
                    NPLCURRENTDAILYRATE = Com.UserDefinedDaysFormula(EFFECTIVEBASESALARY, DAYS_PER_USER);
                }

                else if (FORMULATYPE == WORKING_HRS)
                {
                    // Same six-decimal switch as the working-day branch, but this compares CODE6
                    // directly without trimming.
                    if (CODE6 == "6")
                    {
                        DECIMALP = 6;
                        DECIMALFORMAT = "0.000000";
                        Com.DECIMALFORMAT = DECIMALFORMAT;
                        Com.DECIMALP = DECIMALP;
                    }
                    NPLCURRENTDAILYRATE = Com.WorkingHrsYearFormula(EFFECTIVEBASESALARY);
                }

                else if (FORMULATYPE == DAY30_PER_MTH)
                {
                    NPLCURRENTDAILYRATE = Com.CalDay30MonthFormula(EFFECTIVEBASESALARY);
                }

                else if (FORMULATYPE == PAYGROUP)
                {
                    NPLCURRENTDAILYRATE = Com.CalPayGroupMonthFormula(EFFECTIVEBASESALARY);
                }

                else if (FORMULATYPE == LAST_MONTH_CALENDAR_DAY)
                {
                    NPLCURRENTDAILYRATE = Com.CalLastMonthDayFormula(EFFECTIVEBASESALARY);
                }

                // Adds the daily staff salary on top of the formula result from the allowance. For
                // example, a formula result of 20 and a salary of 80 give a rate of 100.
                if (ISDAILYSTAFF)
                {
                    NPLCURRENTDAILYRATE = NPLCURRENTDAILYRATE + ValBasicSlry;
                }
            }
            else
            {
                // Only staff that are neither monthly nor daily reach this line.
                NPLCURRENTDAILYRATE = ValBasicSlry * HRSWORKPERDAY;
            }
            return NPLCURRENTDAILYRATE;
        }

        /// <summary>
        /// Builds and saves the NPL day transaction row whose pay code is CNPLTYPE. It needs
        /// TablePayTrxNPLDay and lib to exist on entry, because both are used before lib is
        /// replaced further down.
        /// </summary>
        protected void NPLFirstRecord(string CNPLTYPE)
        {
            // A fresh script engine is created per call and released at the end. Only the
            // script-amount lookup uses it.
            SM = new SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);
            // Refreshes decimal settings on Com before any rounding.
            Com.GetDecimal("L");
            if (TablePayTrxNPLDay != null && TablePayTrxNPLDay.RowCount > 0)
                TablePayTrxNPLDay.ClearDataSet();

            // A missing row is added with FREQUENCY 0, so a new record gets an amount of 0 unless
            // a script supplies one.
            if (!TablePayTrxNPLDay.LoadByKey(PERIOD, CYCLE, EMPCODE, CNPLTYPE, TRIAL_RAN))
            {
                TablePayTrxNPLDay.AddNew();
                TablePayTrxNPLDay.FREQUENCY = 0;
            }
            else
            {
                TablePayTrxNPLDay.FREQUENCY = TablePayTrxNPLDay.FREQUENCY;
                TablePayTrxNPLDay.ID = TablePayTrxNPLDay.ID;
            }

            TablePayTrxNPLDay.PERIOD = PERIOD;
            TablePayTrxNPLDay.CYCLE = CYCLE;
            TablePayTrxNPLDay.EMPCODE = EMPCODE;
            TablePayTrxNPLDay.PAYCODE = CNPLTYPE;
            // N and L take last month's salary by default. Under the customised rate setting with
            // FLAGON set, they use the current BASESALARY instead.
            if (CNPLTYPE == "NPL Day-N")
            {
                if (OTRateSetting == "F" && CustomizeCompany == "NIPPON")
                {
                    if (FLAGON)
                    {
                        TablePayTrxNPLDay.RATE = lib.FltRound(CalCurrentNPLDayRate(BASESALARY, "NPL Day-N"), DECIMALP);
                    }
                    else
                    {
                        TablePayTrxNPLDay.RATE = lib.FltRound(CalCurrentNPLDayRate(LASTMTHSALARY, "NPL Day-N"), DECIMALP);
                    }
                }
                else
                    TablePayTrxNPLDay.RATE = lib.FltRound(CalCurrentNPLDayRate(LASTMTHSALARY, "NPL Day-N"), DECIMALP);
            }
            else if (CNPLTYPE == "NPL Day-O")
                TablePayTrxNPLDay.RATE = lib.FltRound(CalCurrentNPLDayRate(BASESALARY, "NPL Day-O"), DECIMALP);
            else if (CNPLTYPE == "NPL Day-C")
            {
                // Type C is rated on the current base salary, like type O.
                var k = CalCurrentNPLDayRate(BASESALARY, "NPL Day-C");
                TablePayTrxNPLDay.RATE = lib.FltRound(k, DECIMALP);
            }
            else if (CNPLTYPE == "NPL Day-L")
            {
                // Outside the customised setting, a nonzero NLNPLRATE is stored as the rate
                // without going through FltRound. Types not listed here are rated on
                // BASEPREVIOUSSALARY.
                if (OTRateSetting == "F" && CustomizeCompany == "NIPPON")
                {
                    if (FLAGON)
                    {
                        TablePayTrxNPLDay.RATE = lib.FltRound(CalCurrentNPLDayRate(BASESALARY, "NPL Day-L"), DECIMALP);
                    }
                    else
                    {
                        TablePayTrxNPLDay.RATE = lib.FltRound(CalCurrentNPLDayRate(LASTMTHSALARY, "NPL Day-L"), DECIMALP);
                    }
                }
                else if (NLNPLRATE != 0)
                    TablePayTrxNPLDay.RATE = NLNPLRATE;
                else
                    TablePayTrxNPLDay.RATE = lib.FltRound(CalCurrentNPLDayRate(LASTMTHSALARY, "NPL Day-L"), DECIMALP);

            }
            else
                TablePayTrxNPLDay.RATE = lib.FltRound(CalCurrentNPLDayRate(BASEPREVIOUSSALARY, CNPLTYPE), DECIMALP);
            // A nonzero script value for the pay code wins. Otherwise the amount is a negative
            // deduction, e.g. FREQUENCY 2 × RATE 100.50 × -1 = -201.00.
            if (_SCRIPT_RUN && SM.GetValueFromFormulaCode(CNPLTYPE, EMPCODE, PERIOD, CYCLE) != 0)
                TablePayTrxNPLDay.AMT_EE = SM.GetValueFromFormulaCode(CNPLTYPE, EMPCODE, PERIOD, CYCLE);
            else
                TablePayTrxNPLDay.AMT_EE = TablePayTrxNPLDay.FREQUENCY * TablePayTrxNPLDay.RATE * -1;
            TablePayTrxNPLDay.NO = TablePayTrxNPLDay.NO;
            TablePayTrxNPLDay.DESCR = TablePayTrxNPLDay.DESCR;
            TablePayTrxNPLDay.DEPARTMENT = _DEPARTMENT;
            TablePayTrxNPLDay.COSTCENTER = _COSTCENTER;
            TablePayTrxNPLDay.CATEGORY = _CATEGORY;
            TablePayTrxNPLDay.COMPANY = _COMPANYCODE;
            TablePayTrxNPLDay.FCURR_CODE = _FCURR_CODE;
            TablePayTrxNPLDay.BATCH_GROUP = _BATCH_GROUP;
            // EXCHANGE_RATE is 1 unless both currency codes are present and differ, in which case
            // NEXRATE_LOCAL is used.
            if (FCURR_CODE.Trim() != string.Empty && LOCAL_CURR_CODE.Trim() != string.Empty)
            {
                if (string.IsNullOrEmpty(FCURR_CODE))
                    TablePayTrxNPLDay.EXCHANGE_RATE = 1;
                else if (LOCAL_CURR_CODE.Trim() == FCURR_CODE.Trim())
                    TablePayTrxNPLDay.EXCHANGE_RATE = 1;
                else
                    TablePayTrxNPLDay.EXCHANGE_RATE = NEXRATE_LOCAL;
            }
            else
            {
                TablePayTrxNPLDay.EXCHANGE_RATE = 1;
            }
            TablePayTrxNPLDay.SCURR_CODE = LOCAL_CURR_CODE;
            if (TRIAL_RUN)
                TablePayTrxNPLDay.TRIAL_RUN = "T";
            else
                TablePayTrxNPLDay.TRIAL_RUN = "F";

            TablePayTrxNPLDay.CPFREFERENCE = _EMPLOYER_CPF_REF;

            // FCURR_CODE is overwritten from the instance only when RELOADBASIC is set; otherwise
            // the row keeps its current value.
            if (!RELOADBASIC)
            {
                TablePayTrxNPLDay.FCURR_CODE = TablePayTrxNPLDay.FCURR_CODE;
            }
            else
            {
                TablePayTrxNPLDay.FCURR_CODE = FCURR_CODE;
            }

            // When currencies differ, the foreign amount equals AMT_EE and the converted amount is
            // multiplied by NEXRATE_LOCAL, e.g. -200 × 3.2 = -640. When they match, both equal
            // AMT_EE times the row's exchange rate of 1.
            if (LOCAL_CURR_CODE.Trim() != FCURR_CODE.Trim())
            {
                TablePayTrxNPLDay.FAMOUNT_EE = TablePayTrxNPLDay.AMT_EE;
                TablePayTrxNPLDay.CV_AMT_EE = TablePayTrxNPLDay.AMT_EE * NEXRATE_LOCAL;
            }
            else
            {
                TablePayTrxNPLDay.FAMOUNT_EE = TablePayTrxNPLDay.AMT_EE * TablePayTrxNPLDay.EXCHANGE_RATE;
                TablePayTrxNPLDay.CV_AMT_EE = TablePayTrxNPLDay.AMT_EE;
            }
            // Any setting other than "MULTI" zeroes both foreign and converted amounts.
            if (IS_MULTI_CURRENCY != "MULTI")
            {
                TablePayTrxNPLDay.FAMOUNT_EE = 0;
                TablePayTrxNPLDay.CV_AMT_EE = 0;
            }
            // Overwrites the SCURR_CODE set above and resets EXCHANGE_RATE to 1, so the saved row
            // always carries a rate of 1. The earlier rate only affected FAMOUNT_EE.
            TablePayTrxNPLDay.SCURR_CODE = FCURR_CODE;
            TablePayTrxNPLDay.EXCHANGE_RATE = 1;
            // Replaces lib after the rate rounding above has already used the previous instance.
            lib = new Library();
            // For Indonesia the amount is rounded to whole units with midpoints away from zero,
            // e.g. -201.5 becomes -202. Other countries round amount, foreign and converted values
            // to two decimals.
            if (COUNTRY == "INDONESIA")
            {
                TablePayTrxNPLDay.AMT_EE = Math.Round(TablePayTrxNPLDay.AMT_EE, 0, MidpointRounding.AwayFromZero);
            }
            else
            {
                TablePayTrxNPLDay.AMT_EE = lib.FltRound(lib.FltRound(TablePayTrxNPLDay.AMT_EE, 2), 2);
                TablePayTrxNPLDay.FAMOUNT_EE = lib.FltRound(lib.FltRound(TablePayTrxNPLDay.FAMOUNT_EE, 2), 2);
                TablePayTrxNPLDay.CV_AMT_EE = lib.FltRound(lib.FltRound(TablePayTrxNPLDay.CV_AMT_EE, 2), 2);
            }
            TablePayTrxNPLDay.Save(3);

            // Reloads the saved row by the same key to get its stored ID, then passes that ID and
            // FREQUENCY to UpdateDirectSys.
            if (TablePayTrxNPLDay.RowCount > 0) TablePayTrxNPLDay.ClearDataSet();
            if (TablePayTrxNPLDay.LoadByKey(PERIOD, CYCLE, EMPCODE, CNPLTYPE, TRIAL_RAN))
            {
                int RecID = TablePayTrxNPLDay.ID;
                TablePayTrxNPLDay.UpdateDirectSys(RecID, TablePayTrxNPLDay.FREQUENCY);
            }
            SM = null;
        }

        /// <summary>
        /// Writes the current-rate hourly row "NPL Hr-C" first, then the "NPL Hr-L" row.
        /// </summary>
        public void NPLHourTransaction()
        {
            NPLhourFirstRecord();
            NPLhourSecondREcord("NPL Hr-L");
        }

        /// <summary>
        /// Returns the hourly NPL rate based on the current BASESALARY. Malaysia has its own
        /// pay-group branch; otherwise it uses either the stored daily rate or the employee
        /// hourly-rate helper.
        /// </summary>
        public double CalCurrentNPLhourRate(string NPLCODE)
        {
            Com.PROFILECODE = _PROFILECODE;
            Com.COUNTRY = _COUNTRY;
            double NRATE = 0, ValBasicSlry = 0;
            if (SalaryComponent_L == 0)
                SalaryComponent_L = SalaryComponent;

            // Only "NPL Hr-L" adds the L-specific salary component; other codes add the general
            // one.
            if (NPLCODE == "NPL Hr-L")
                ValBasicSlry = BASESALARY + SalaryComponent_L;
            else
                ValBasicSlry = BASESALARY + SalaryComponent;

            // Country is copied onto Com just above, so this reads the instance's _COUNTRY.
            if (Com.COUNTRY == "MALAYSIA")
            {
                if (IS_FORMULA_RATE_HOUR_NPL)
                {
                    _PAYGROUPMASTER TblPayGroup = new _PAYGROUPMASTER(TRANSACTIONS, CONNECTIONS);
                    // The pay-group year comes from the first four characters of PERIOD. A shorter
                    // or non-numeric period makes Substring or Int16.Parse throw.
                    TblPayGroup.LoadByKey(Com.PAY_GROUP, Int16.Parse(PERIOD.Substring(0, 4)));

                    // With two decimal places, the numerator is rounded before dividing, e.g.
                    // 120.004 rounds to 120.00, and with WorkingHours "8" gives 15. At other
                    // precisions no rounding is done before the divide.
                    if (Com.DECIMALP == 2)
                    {
                        // A pay type starting with "D" divides the salary directly; other pay
                        // types divide the pay-group monthly formula result.
                        if (Com.PAY_TYPE.Substring(0, 1) == "D")
                        {
                            NRATE = Math.Round(ValBasicSlry, Com.DECIMALP) / double.Parse(TblPayGroup.WorkingHours.Trim());
                        }
                        else
                        {
                            NRATE = Math.Round(Com.CalPayGroupMonthFormula(ValBasicSlry), Com.DECIMALP) / double.Parse(TblPayGroup.WorkingHours.Trim());
                        }
                    }
                    else
                    {
                        if (Com.PAY_TYPE.Substring(0, 1) == "D")
                        {
                            NRATE = ValBasicSlry / double.Parse(TblPayGroup.WorkingHours.Trim());
                        }
                        else
                        {
                            NRATE = Com.CalPayGroupMonthFormula(ValBasicSlry) / double.Parse(TblPayGroup.WorkingHours.Trim());
                        }
                    }
                }
                else
                {
                    // Formula type "12" divides NPLCURRENTDAILYRATE, which must already be set by
                    // a day-rate calculation, by hours per day.
                    if (FORMULATYPE == "12")
                    {
                        NRATE = NPLCURRENTDAILYRATE / HRSWORKPERDAY;
                    }
                    else
                    {
                        NRATE = Com.GetEmployeeHourlyRate(ValBasicSlry, "BASNPL", MONTHPERYEAR, HRSWORKPERYEAR,
                            HRSWORKPERDAY, NPLALLOWANCESUB);
                    }
                }
            }
            else
            {
                if (FORMULATYPE == "12")
                {
                    NRATE = NPLCURRENTDAILYRATE / HRSWORKPERDAY;
                }
                else
                {
                    NRATE = Com.GetEmployeeHourlyRate(ValBasicSlry, "BASNPL", MONTHPERYEAR, HRSWORKPERYEAR, HRSWORKPERDAY,
                    NPLALLOWANCESUB);
                }
            }

            return NRATE;

        }

        /// <summary>
        /// Returns the hourly NPL rate based on LASTMTHSALARY. Unlike the current-rate version it
        /// has no Malaysia pay-group branch.
        /// </summary>
        public double CalPreviousNPLHourRate(string NPLCODE)
        {
            Com.PROFILECODE = _PROFILECODE;
            Com.COUNTRY = _COUNTRY;

            double HRPREVIOUSRATE = 0, ValBasicSlry = 0;

            if (SalaryComponent_L == 0)
                SalaryComponent_L = SalaryComponent;

            // "NPL Hr-L" adds SalaryComponent_L, which was defaulted just above from
            // SalaryComponent when zero.
            if (NPLCODE == "NPL Hr-L")
                ValBasicSlry = LASTMTHSALARY + SalaryComponent_L;
            else
                ValBasicSlry = LASTMTHSALARY + SalaryComponent;

            if (FORMULATYPE == "12")
            {
                HRPREVIOUSRATE = NPLCURRENTDAILYRATE / HRSWORKPERDAY;
            }
            else
            {
                // A positive SubjectToNoPayLeave_L replaces NPLALLOWANCESUB as the allowance
                // passed to the hourly-rate helper.
                if (SubjectToNoPayLeave_L > 0)
                {
                    HRPREVIOUSRATE = Com.GetEmployeeHourlyRate(ValBasicSlry, "BASNPL", MONTHPERYEAR, HRSWORKPERYEAR,
                   HRSWORKPERDAY, SubjectToNoPayLeave_L);

                }
                else
                    HRPREVIOUSRATE = Com.GetEmployeeHourlyRate(ValBasicSlry, "BASNPL", MONTHPERYEAR, HRSWORKPERYEAR,
              HRSWORKPERDAY, NPLALLOWANCESUB);

            }

            return HRPREVIOUSRATE;
        }



        /// <summary>
        /// Builds and saves the "NPL Hr-C" row from the current hourly rate. It shares
        /// TablePayTrxNPLhour with the "NPL Hr-L" record, so it clears the table before loading.
        /// </summary>
        public void NPLhourFirstRecord()
        {
            SM = new SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);
            Com.GetDecimal("L");
            if (TablePayTrxNPLhour != null && TablePayTrxNPLhour.RowCount > 0)
                TablePayTrxNPLhour.ClearDataSet();

            // A missing row is added with FREQUENCY 0, so its computed amount is 0.
            if (!TablePayTrxNPLhour.LoadByKey(PERIOD, CYCLE, EMPCODE, "NPL Hr-C", TRIAL_RAN))
            {
                TablePayTrxNPLhour.AddNew();
                TablePayTrxNPLhour.FREQUENCY = 0;
            }
            else
            {
                TablePayTrxNPLhour.FREQUENCY = TablePayTrxNPLhour.FREQUENCY;
                TablePayTrxNPLhour.ID = TablePayTrxNPLhour.ID;
            }


            TablePayTrxNPLhour.PERIOD = PERIOD;
            TablePayTrxNPLhour.CYCLE = CYCLE;
            TablePayTrxNPLhour.EMPCODE = EMPCODE;
            TablePayTrxNPLhour.PAYCODE = "NPL Hr-C";
            TablePayTrxNPLhour.DEPARTMENT = _DEPARTMENT;
            TablePayTrxNPLhour.COSTCENTER = _COSTCENTER;
            TablePayTrxNPLhour.CATEGORY = _CATEGORY;
            TablePayTrxNPLhour.COMPANY = _COMPANYCODE;
            TablePayTrxNPLhour.FCURR_CODE = _FCURR_CODE;
            TablePayTrxNPLhour.NO = TablePayTrxNPLhour.NO;
            TablePayTrxNPLhour.DESCR = TablePayTrxNPLhour.DESCR;
            if (FCURR_CODE.Trim() != string.Empty && LOCAL_CURR_CODE.Trim() != string.Empty)
            {
                if (string.IsNullOrEmpty(FCURR_CODE))
                    TablePayTrxNPLhour.EXCHANGE_RATE = 1;
                else if (LOCAL_CURR_CODE.Trim() == FCURR_CODE.Trim())
                    TablePayTrxNPLhour.EXCHANGE_RATE = 1;
                else
                    TablePayTrxNPLhour.EXCHANGE_RATE = NEXRATE_LOCAL;
            }
            else
            {
                TablePayTrxNPLhour.EXCHANGE_RATE = 1;
            }
            // The rate is rounded to Com.DECIMALP, which GetDecimal refreshed above.
            TablePayTrxNPLhour.RATE = lib.FltRound(CalCurrentNPLhourRate("NPL Hr-C"), Com.DECIMALP);
            // dNPL_C keeps the rate at two decimals with banker's rounding, e.g. 15.125 becomes
            // 15.12.
            dNPL_C = Math.Round(TablePayTrxNPLhour.RATE, 2, MidpointRounding.ToEven);
            // A NaN rate, for example from dividing zero by zero hours, is stored as 0, so the
            // fallback amount becomes 0.
            if (double.IsNaN(TablePayTrxNPLhour.RATE))
                TablePayTrxNPLhour.RATE = 0d;
			// A nonzero script value overrides frequency × rate × -1.
			if (_SCRIPT_RUN && SM.GetValueFromFormulaCode(TablePayTrxNPLhour.PAYCODE.Trim(), EMPCODE, PERIOD, CYCLE) != 0)
				TablePayTrxNPLhour.AMT_EE = SM.GetValueFromFormulaCode(TablePayTrxNPLhour.PAYCODE.Trim(), EMPCODE, PERIOD, CYCLE);
			else
                TablePayTrxNPLhour.AMT_EE = TablePayTrxNPLhour.FREQUENCY * TablePayTrxNPLhour.RATE * -1;
            TablePayTrxNPLhour.BATCH_GROUP = _BATCH_GROUP;

            if (TRIAL_RUN)
                TablePayTrxNPLhour.TRIAL_RUN = "T";
            else
                TablePayTrxNPLhour.TRIAL_RUN = "F";

            if (!RELOADBASIC)
            {
                TablePayTrxNPLhour.FCURR_CODE = TablePayTrxNPLhour.FCURR_CODE;
            }
            else
            {
                TablePayTrxNPLhour.FCURR_CODE = FCURR_CODE;
            }

            if (LOCAL_CURR_CODE.Trim() != FCURR_CODE.Trim())
            {
                TablePayTrxNPLhour.FAMOUNT_EE = TablePayTrxNPLhour.AMT_EE;
                TablePayTrxNPLhour.CV_AMT_EE = TablePayTrxNPLhour.AMT_EE * NEXRATE_LOCAL;
            }
            else
            {
                TablePayTrxNPLhour.FAMOUNT_EE = TablePayTrxNPLhour.AMT_EE * TablePayTrxNPLhour.EXCHANGE_RATE;
                TablePayTrxNPLhour.CV_AMT_EE = TablePayTrxNPLhour.AMT_EE;
            }
            if (IS_MULTI_CURRENCY != "MULTI")
            {
                TablePayTrxNPLhour.FAMOUNT_EE = 0;
                TablePayTrxNPLhour.CV_AMT_EE = 0;
            }
            TablePayTrxNPLhour.SCURR_CODE = FCURR_CODE;
            TablePayTrxNPLhour.EXCHANGE_RATE = 1;
            lib = new Library();
            if (COUNTRY == "INDONESIA")
            {
                TablePayTrxNPLhour.AMT_EE = Math.Round(TablePayTrxNPLhour.AMT_EE, 0, MidpointRounding.AwayFromZero);
            }
            else
            {
                TablePayTrxNPLhour.AMT_EE = lib.FltRound(lib.FltRound(TablePayTrxNPLhour.AMT_EE, 2), 2);
                TablePayTrxNPLhour.FAMOUNT_EE = lib.FltRound(lib.FltRound(TablePayTrxNPLhour.FAMOUNT_EE, 2), 2);
                TablePayTrxNPLhour.CV_AMT_EE = lib.FltRound(lib.FltRound(TablePayTrxNPLhour.CV_AMT_EE, 2), 2);
            }
            TablePayTrxNPLhour.CPFREFERENCE = _EMPLOYER_CPF_REF;
            TablePayTrxNPLhour.Save(3);

            // Reloads the saved row to pass its ID and FREQUENCY to UpdateDirectSys.
            if (TablePayTrxNPLhour.RowCount > 0) TablePayTrxNPLhour.ClearDataSet();
            if (TablePayTrxNPLhour.LoadByKey(PERIOD, CYCLE, EMPCODE, "NPL Hr-C", TRIAL_RAN))
            {
                int Row_ID = TablePayTrxNPLhour.ID;
                TablePayTrxNPLhour.UpdateDirectSys(Row_ID, TablePayTrxNPLhour.FREQUENCY);
            }
            SM = null;
        }

        /// <summary>
        /// Builds and saves the hourly row for CTYPE, which NPLHourTransaction calls with "NPL
        /// Hr-L". Unlike the first record it does not call Com.GetDecimal, so it uses whatever
        /// decimal settings are already on Com.
        /// </summary>
        public void NPLhourSecondREcord(string CTYPE)
        {
            SM = new SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);
            if (TablePayTrxNPLhour != null && TablePayTrxNPLhour.RowCount > 0)
                TablePayTrxNPLhour.ClearDataSet();
            if (!TablePayTrxNPLhour.LoadByKey(PERIOD, CYCLE, EMPCODE, CTYPE, TRIAL_RAN))
            {
                TablePayTrxNPLhour.AddNew();
                TablePayTrxNPLhour.FREQUENCY = 0;
            }
            else
            {
                TablePayTrxNPLhour.ID = TablePayTrxNPLhour.ID;
                TablePayTrxNPLhour.FREQUENCY = TablePayTrxNPLhour.FREQUENCY;
            }
            TablePayTrxNPLhour.EMPCODE = EMPCODE;
            TablePayTrxNPLhour.PERIOD = PERIOD;
            TablePayTrxNPLhour.CYCLE = CYCLE;
            TablePayTrxNPLhour.PAYCODE = CTYPE;
            TablePayTrxNPLhour.DEPARTMENT = _DEPARTMENT;
            TablePayTrxNPLhour.COSTCENTER = _COSTCENTER;
            TablePayTrxNPLhour.CATEGORY = _CATEGORY;
            TablePayTrxNPLhour.COMPANY = _COMPANYCODE;
            TablePayTrxNPLhour.FCURR_CODE = _FCURR_CODE;
            TablePayTrxNPLhour.NO = TablePayTrxNPLhour.NO;
            TablePayTrxNPLhour.DESCR = TablePayTrxNPLhour.DESCR;
            // Under the customised rate setting, FLAGON chooses between the current and the
            // previous-salary hourly rate. Otherwise a nonzero NLNPLHRRATE override is used, and
            // the previous-salary rate is the fallback.
            if (OTRateSetting == "F" && CustomizeCompany == "NIPPON")
            {
                if (FLAGON)
                {
                    TablePayTrxNPLhour.RATE = lib.FltRound(CalCurrentNPLhourRate(CTYPE), Com.DECIMALP);
                }
                else
                {
                    TablePayTrxNPLhour.RATE = lib.FltRound(CalPreviousNPLHourRate(CTYPE), Com.DECIMALP);
                }

            }
            else if (NLNPLHRRATE != 0)
                TablePayTrxNPLhour.RATE = lib.FltRound(NLNPLHRRATE, Com.DECIMALP);
            else
                TablePayTrxNPLhour.RATE = lib.FltRound(CalPreviousNPLHourRate(CTYPE), Com.DECIMALP);

            // The NaN check runs before dNPL_L is taken, so dNPL_L is never NaN.
            if (double.IsNaN(TablePayTrxNPLhour.RATE))
                TablePayTrxNPLhour.RATE = 0d;
            // Banker's rounding to two decimals, as for dNPL_C.
            dNPL_L = Math.Round(TablePayTrxNPLhour.RATE, 2, MidpointRounding.ToEven);

            if (_SCRIPT_RUN && SM.GetValueFromFormulaCode(CTYPE.Trim(), EMPCODE, PERIOD, CYCLE) != 0)
                TablePayTrxNPLhour.AMT_EE = SM.GetValueFromFormulaCode(CTYPE.Trim(), EMPCODE, PERIOD, CYCLE);
            else
                TablePayTrxNPLhour.AMT_EE = TablePayTrxNPLhour.FREQUENCY * TablePayTrxNPLhour.RATE * -1;
            TablePayTrxNPLhour.BATCH_GROUP = _BATCH_GROUP;

            if (TRIAL_RUN)
                TablePayTrxNPLhour.TRIAL_RUN = "T";
            else
                TablePayTrxNPLhour.TRIAL_RUN = "F";

            // Same exchange-rate choice as the other records; it is reset to 1 before saving.
            if (FCURR_CODE.Trim() != string.Empty && LOCAL_CURR_CODE.Trim() != string.Empty)
            {
                if (string.IsNullOrEmpty(FCURR_CODE))
                    TablePayTrxNPLhour.EXCHANGE_RATE = 1;
                else if (LOCAL_CURR_CODE.Trim() == FCURR_CODE.Trim())
                    TablePayTrxNPLhour.EXCHANGE_RATE = 1;
                else
                    TablePayTrxNPLhour.EXCHANGE_RATE = NEXRATE_LOCAL;
            }
            else
            {
                TablePayTrxNPLhour.EXCHANGE_RATE = 1;
            }

            if (!RELOADBASIC)
            {
                TablePayTrxNPLhour.FCURR_CODE = TablePayTrxNPLhour.FCURR_CODE;
            }
            else
            {
                TablePayTrxNPLhour.FCURR_CODE = FCURR_CODE;
            }

            if (LOCAL_CURR_CODE.Trim() != FCURR_CODE.Trim())
            {
                TablePayTrxNPLhour.FAMOUNT_EE = TablePayTrxNPLhour.AMT_EE;
                TablePayTrxNPLhour.CV_AMT_EE = TablePayTrxNPLhour.AMT_EE * NEXRATE_LOCAL;
            }
            else
            {
                TablePayTrxNPLhour.FAMOUNT_EE = TablePayTrxNPLhour.AMT_EE * TablePayTrxNPLhour.EXCHANGE_RATE;
                TablePayTrxNPLhour.CV_AMT_EE = TablePayTrxNPLhour.AMT_EE;
            }
            if (IS_MULTI_CURRENCY != "MULTI")
            {
                TablePayTrxNPLhour.FAMOUNT_EE = 0;
                TablePayTrxNPLhour.CV_AMT_EE = 0;
            }
            // The saved row always has SCURR_CODE equal to FCURR_CODE and an exchange rate of 1.
            TablePayTrxNPLhour.SCURR_CODE = FCURR_CODE;
            TablePayTrxNPLhour.EXCHANGE_RATE = 1;
            lib = new Library();
            if (COUNTRY == "INDONESIA")
            {
                TablePayTrxNPLhour.AMT_EE = Math.Round(TablePayTrxNPLhour.AMT_EE, 0, MidpointRounding.AwayFromZero);
            }
            else
            {
                TablePayTrxNPLhour.AMT_EE = lib.FltRound(lib.FltRound(TablePayTrxNPLhour.AMT_EE, 2), 2);
                TablePayTrxNPLhour.FAMOUNT_EE = lib.FltRound(lib.FltRound(TablePayTrxNPLhour.FAMOUNT_EE, 2), 2);
                TablePayTrxNPLhour.CV_AMT_EE = lib.FltRound(lib.FltRound(TablePayTrxNPLhour.CV_AMT_EE, 2), 2);
            }
            TablePayTrxNPLhour.CPFREFERENCE = _EMPLOYER_CPF_REF;
            TablePayTrxNPLhour.Save(3);

            // Reloads by key after saving so UpdateDirectSys gets the stored ID and FREQUENCY.
            if (TablePayTrxNPLhour.RowCount > 0) TablePayTrxNPLhour.ClearDataSet();
			if (TablePayTrxNPLhour.LoadByKey(PERIOD, CYCLE, EMPCODE, CTYPE, TRIAL_RAN))
			{
				int Row_ID_1 = TablePayTrxNPLhour.ID;
				TablePayTrxNPLhour.UpdateDirectSys(Row_ID_1, TablePayTrxNPLhour.FREQUENCY);

			}
			SM = null;
        }

        /// <summary>
        /// Runs AbsentRecord for the pay codes C, L, N and O, in that order.
        /// </summary>
        public void AbsentTransaction()
        {
            AbsentRecord("Absent-C");
            AbsentRecord("Absent-L");
            AbsentRecord("Absent-N");
            AbsentRecord("Absent-O");
        }
    }
}
