/*
 * Computes one employee's CPF figures for a pay period: year-to-date wage totals, the yearly
 * additional-wage (AW) ceiling, the CPF-able wage, and the employee and employer contributions. It
 * reads `_YTDEMPL` history rows, `_CPFMAX` yearly rows and `_P_HTRX` transactions. GetYTDCPF and
 * GetYTDCPFOLD reset and refill shared fields such as NYTDOWWAGE, NYTDAWWAGE, NCPFAWCEILING and
 * APPLYCEILING. When total wages pass the OWAW parameter, they also save a `_CPFMAX` row for the
 * year. GetCPFWage sets LIMIT and LIMIT2 as a side effect, and Get_CPF_Contribution reads those
 * fields. Periods are yyyyMM strings, ordered by comparing them as integers.
 */
using System;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollCore.DataAccess;

namespace Lorrerex.PayrollCore.Core
{
    public partial class CPF
    {
        /// <summary>
        /// Builds year-to-date totals from rows strictly before the current period, then takes the
        /// ceiling from the previous year's `_CPFMAX` row. If that row holds a CPFMAX of zero or
        /// less, the method returns at once, which skips both the current-year upsert and the
        /// December/termination adjustment.
        /// </summary>
        protected void GetYTDCPFOLD()
        {
            APPLYCEILING = false;
            NYTDOWWAGE = 0;
            NYTDAWWAGE = 0;
            NCPFAWCEILING = 0;
            NYTDACTAWWAGE = 0;
            NEWMAXCPF = 0;
            NFIXAMOUNT = 0;
            YTDSALARY = 0;
            NADJUBASIC = 0;
            NYTDMSOAWWAGE = 0;
            YTDPMBS = 0;

            // For PERIOD "202403" this gives "202401", so only rows from January of the same year
            // are summed.
            string firstPeriod = this.PERIOD.Substring(0, 4) + "01";
            _YTDEMPL ytd = new _YTDEMPL(CONNECTIONS, TRANSACTIONS);
            if (ytd.LoadNearest(EMPCODE, firstPeriod, null))
            {
                ytd.Rewind();
                for (int i = 0; i < ytd.RowCount; i++)
                {
                    try
                    {
                        if (int.Parse(ytd.PERIOD) < int.Parse(firstPeriod))
                        {
                            ytd.MoveNext();
                            continue;
                        }
                        // Rows of the current period and later end the loop, so the totals never
                        // include the run being computed.
                        if (int.Parse(ytd.PERIOD) >= int.Parse(PERIOD))
                        {
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A non-numeric PERIOD stops the calculation rather than silently skipping
                        // the row.
                        throw new Exception("TableYTDEMPL.PERIOD data error. Cpf.cs(ln:4407). " + ex.Message);
                    }
                    NYTDOWWAGE += ytd.CPFOWWAGE;
                    NYTDAWWAGE += ytd.CPFAWWAGE;
                    NYTDMSOAWWAGE += ytd.MSOADDWAGE;
                    YTDPMBS += ytd.MSO;
                    NYTDACTAWWAGE += ytd.ACTUAL_AW_PAID;
                    ytd.MoveNext();
                }
            }
            NMAXCPFWAGE = 0;
            int previousYear;
            try
            {
                // For PERIOD "202403" the previous year is 2023, which is the key used to look up
                // last year's maximum.
                previousYear = int.Parse(PERIOD.Substring(0, 4)) - 1;
            }
            catch (Exception ex)
            {
                throw new Exception("PERIOD data error. Cpf.cs(ln:4432). " + ex.Message);
            }

            _CPFMAX maxTable = new _CPFMAX(CONNECTIONS, TRANSACTIONS);

            if (maxTable.LoadByKey(EMPCODE, previousYear.ToString()))
            {
                if (maxTable.CPFMAX <= 0)
                {
                    return;
                }
                APPLYCEILING = true;
                NMAXCPFWAGE = maxTable.CPFMAX;
                // In January there is no year-to-date AW yet, so the ceiling is the smaller of the
                // maximum and this period's AW. For example, a maximum of 500 against AW of 300
                // gives 300. In later months the ceiling is the maximum minus the AW already paid
                // this year.
                if (PERIOD.Substring(4, 2) == "01")
                {
                    if (NMAXCPFWAGE >= NCPFAWWAGE + NCURRENTAWWAGE)
                    {
                        NCPFAWCEILING = NCPFAWWAGE + NCURRENTAWWAGE;
                    }
                    else
                    {
                        NCPFAWCEILING = NMAXCPFWAGE;
                    }
                }
                else
                {
                    NCPFAWCEILING = NMAXCPFWAGE - NYTDAWWAGE;
                }
            }

            // Stays 0 unless the current-year row is written below. The December/termination block
            // at the end then reads this 0 as "no ceiling".
            double newCeiling = 0;
            // The OWAW parameter is the threshold. Only when ordinary plus additional wages
            // (year-to-date, this period and current run) exceed it is a current-year maximum
            // stored.
            if (NYTDOWWAGE + NCPFORDWAGE + NCURRENTOWWAGE + NYTDAWWAGE + NCPFAWWAGE + NCURRENTAWWAGE > Com.GetCPFParameter(PERIOD, "OWAW"))
            {
                maxTable.ClearDataSet();
                // Loads the existing current-year row or adds a new one, so each employee keeps a
                // single row per year.
                if (!maxTable.LoadByKey(EMPCODE, PERIOD.Substring(0, 4)))
                {
                    maxTable.AddNew();
                }
                else
                {
                    maxTable.ID = maxTable.ID;
                }
                maxTable.EMPCODE = EMPCODE;
                maxTable.YEAR = PERIOD.Substring(0, 4);
                maxTable.OWWAGE = NYTDOWWAGE + NCPFORDWAGE + NCURRENTOWWAGE;
                maxTable.AWWAGE = NYTDAWWAGE + NCPFAWWAGE + NCURRENTAWWAGE;
                // Above the OW parameter, the maximum is a percentage of the ordinary wage;
                // otherwise it is OWAW minus OWWAGE. For example, with OWAW 100, OW 80 and OWWAGE
                // 60, CPFMAX is 40.
                if (maxTable.OWWAGE > Com.GetCPFParameter(PERIOD, "OW"))
                {
                    maxTable.CPFMAX = Com.GetCPFParameter(PERIOD, "PERCENT") / 100 * maxTable.OWWAGE;
                }
                else
                {
                    maxTable.CPFMAX = Com.GetCPFParameter(PERIOD, "OWAW") - maxTable.OWWAGE;
                }

                maxTable.EMP_NAME = EMPNAME;
                maxTable.BASIC = maxTable.BASIC;
                maxTable.Save();
                newCeiling = maxTable.CPFMAX;
                NMAXCPFWAGE = maxTable.CPFMAX;
                // The ceiling is applied only in December or when the termination date falls
                // inside this period. The month test and the formula match the earlier
                // previous-year branch.
                if (PERIOD.Substring(4, 2) == "12" || (TERMINATION_DATE >= PERIODSTARTDATE && TERMINATION_DATE <= PERIODENDDATE))
                {
                    APPLYCEILING = true;
                    if (PERIOD.Substring(4, 2) == "01")
                    {
                        if (NMAXCPFWAGE >= NCPFAWWAGE + NCURRENTAWWAGE)
                        {
                            NCPFAWCEILING = NCPFAWWAGE + NCURRENTAWWAGE;
                        }
                        else
                        {
                            NCPFAWCEILING = NMAXCPFWAGE;
                        }
                    }
                    else
                    {
                        NCPFAWCEILING = NMAXCPFWAGE - NYTDAWWAGE;
                    }
                }
            }

            // Runs whether or not a row was written. It replaces any ceiling set above with the
            // new maximum less the AW actually paid this year, and turns the ceiling off when no
            // new maximum was computed.
            if (PERIOD.Substring(4, 2) == "12" || (TERMINATION_DATE >= PERIODSTARTDATE && TERMINATION_DATE <= PERIODENDDATE))
            {
                NCPFAWCEILING = newCeiling - NYTDACTAWWAGE;
                if (newCeiling == 0)
                {
                    APPLYCEILING = false;
                }
            }
        }



        /// <summary>
        /// Builds year-to-date totals up to the current period, projects ordinary wages to year
        /// end, and stores a current-year `_CPFMAX` row when wages exceed OWAW. Unlike
        /// GetYTDCPFOLD, it applies the ceiling in any month once that threshold is passed.
        /// </summary>
        protected void GetYTDCPF()
        {
            APPLYCEILING = false;
            NYTDOWWAGE = 0.00;
            NYTDAWWAGE = 0.00;
            NCURRENTPAIDAW = 0.00;
            NCPFAWCEILING = 0.00;
            NYTDACTAWWAGE = 0.00;
            NYTDMSOAWWAGE = 0.00;
            NEWMAXCPF = 0.00;
            NFIXAMOUNT = 0.00;
            YTDSALARY = 0.00;
            NADJUBASIC = 0.00;
            YTDPMBS = 0.00;

            string firstPeriod = PERIOD.Substring(0, 4) + "01";
            // Only these columns are requested from the history table, and they are the only
            // fields read below besides PERIOD and CYCLE.
            List<string> columns = new List<string>();
            columns.Add("ACTUAL_AW_PAID");
            columns.Add("CPFOWWAGE");
            columns.Add("CPFAWWAGE");
            columns.Add("MSOADDWAGE");
            columns.Add("MSO");
            _YTDEMPL ytd = new _YTDEMPL(CONNECTIONS, TRANSACTIONS);

            if (ytd.LoadNearest(EMPCODE, firstPeriod, columns))
            {
                ytd.Rewind();
                for (int i = 0; i < ytd.RowCount; i++)
                {
                    try
                    {
                        if (int.Parse(ytd.PERIOD) < int.Parse(firstPeriod))
                        {
                            ytd.MoveNext();
                            continue;
                        }
                        // Rows of the current period are never added to the year-to-date sums. AW
                        // actually paid by other cycles of this period is kept separately in
                        // NCURRENTPAIDAW, while the current cycle's own row is skipped.
                        if (ytd.PERIOD == PERIOD)
                        {
                            if (ytd.CYCLE != CYCLE)
                            {
                                NCURRENTPAIDAW += ytd.ACTUAL_AW_PAID;
                            }
                            ytd.MoveNext();
                            continue;
                        }
                        // Unlike GetYTDCPFOLD, this uses a strict greater-than, because the equal
                        // case was already handled above.
                        if (int.Parse(ytd.PERIOD) > int.Parse(PERIOD))
                        {
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("TableYTDEMPL.PERIOD data error. Cpf.cs(ln:4537). "
                                            + ex.Message);
                    }
                    NYTDOWWAGE += ytd.CPFOWWAGE;
                   NYTDAWWAGE += ytd.CPFAWWAGE;
                    NYTDMSOAWWAGE += ytd.MSOADDWAGE;
                    NYTDACTAWWAGE += ytd.ACTUAL_AW_PAID;
                    YTDPMBS += ytd.MSO;
                    ytd.MoveNext();
                }
            }
            // The projection is skipped when the employee leaves within this period or has status
            // RE, RM, TD or TU, since no further salary is expected.
            if (!(TERMINATION_DATE >= PERIODSTARTDATE && TERMINATION_DATE <= PERIODENDDATE))
            {
                if (!((EMPSTATUS == "RE" || EMPSTATUS == "RM" || EMPSTATUS == "TD") || EMPSTATUS == "TU"))
                {
                    // The expression reduces to (12 − NMONTH) × BASESALARY. With NMONTH 3 and
                    // BASESALARY 2000, it adds 18000 for the nine remaining months.
                    NYTDOWWAGE += (NYEAR * 12 + 12 - (NYEAR * 12 + NMONTH)) * BASESALARY;
                    YTDSALARY = (NYEAR * 12 + 12 - (NYEAR * 12 + NMONTH)) * BASESALARY;
                    // GetFixAmt's result is added both to the ordinary year-to-date wage and to
                    // YTDSALARY, and is kept in NFIXAMOUNT.
                    NFIXAMOUNT = GetFixAmt();
                    NYTDOWWAGE += NFIXAMOUNT;
                    YTDSALARY += NFIXAMOUNT;
                }
            }
            _CPFMAX maxTable = new _CPFMAX(CONNECTIONS, TRANSACTIONS);

            // BASIC from an existing current-year row is added to every threshold and maximum test
            // below. It is 0 when the row is absent.
            if (maxTable.LoadByKey(EMPCODE, PERIOD.Substring(0, 4)))
            {
                NADJUBASIC = maxTable.BASIC;
            }
            if (NADJUBASIC + NYTDOWWAGE + NCPFORDWAGE + NCURRENTOWWAGE + NYTDAWWAGE + NCPFAWWAGE + NCURRENTAWWAGE >
                Com.GetCPFParameter(PERIOD, "OWAW"))
            {
                APPLYCEILING = true;
                // The reload keeps an existing row's EMPCODE and YEAR. Only a new row gets them
                // set here.
                if (!maxTable.LoadByKey(EMPCODE, PERIOD.Substring(0, 4)))
                {
                    maxTable.AddNew();
                    maxTable.EMPCODE = EMPCODE;
                    maxTable.YEAR = PERIOD.Substring(0, 4);
                }

                // OWWAGE is stored without NADJUBASIC, but the maximum below is computed with it
                // included.
                maxTable.OWWAGE = NYTDOWWAGE + NCPFORDWAGE + NCURRENTOWWAGE;
                maxTable.AWWAGE = NYTDAWWAGE + NCPFAWWAGE + NCURRENTAWWAGE;
                if (maxTable.OWWAGE + NADJUBASIC > Com.GetCPFParameter(PERIOD, "OW"))
                {
                    maxTable.CPFMAX = Com.GetCPFParameter(PERIOD, "PERCENT") / 100 * (maxTable.OWWAGE + NADJUBASIC);
                }
                else
                {
                    maxTable.CPFMAX = Com.GetCPFParameter(PERIOD, "OWAW") - (maxTable.OWWAGE + NADJUBASIC);
                }
                maxTable.Save();
                NEWMAXCPF = maxTable.CPFMAX;
                // The remaining AW ceiling is the new maximum less AW actually paid this year. For
                // example, 5000 − 1200 = 3800.
                NCPFAWCEILING = NEWMAXCPF - NYTDACTAWWAGE;
            }
        }

        /// <summary>
        /// Adds to NYTDOWWAGE and NYTDAWWAGE over a period range without resetting them first, so
        /// the caller must start them from the intended values. Ordinary wages are grouped by
        /// period and passed through GetOWLimitCurrent once per period, while AW is summed as is.
        /// </summary>
        public void GetOWAWWage(string Period, string PeriodTo)
        {
            double owWage = 0;
            NCURRENTPAIDAW = 0;
            _YTDEMPL ytd = new _YTDEMPL(CONNECTIONS, TRANSACTIONS);

            // startPeriod keeps the requested lower bound, because the parameter Period is reused
            // from here on as the key of the period group being summed.
            string startPeriod = Period;
            if (ytd.LoadNearest(EMPCODE, Period, null))
            {
                ytd.Rewind();
            }
            Period = ytd.PERIOD;
            for (int i = 0; i < ytd.RowCount; i++)
            {
                try
                {
                    if (int.Parse(ytd.PERIOD) < int.Parse(startPeriod))
                    {
                        ytd.MoveNext();
                        continue;
                    }
                    // This compares against the PERIOD field, not the Period parameter. Rows of
                    // the current pay period are kept out of the totals, and only other cycles'
                    // paid AW is collected.
                    if (ytd.PERIOD == PERIOD)
                    {
                        if (ytd.CYCLE != CYCLE)
                        {
                            NCURRENTPAIDAW += ytd.ACTUAL_AW_PAID;
                        }
                        ytd.MoveNext();
                        continue;
                    }
                    if (int.Parse(ytd.PERIOD) > int.Parse(PeriodTo))
                    {
                        break;
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("TableYTDEMPL.PERIOD data error. Cpf.cs(ln:4629). "
                                        + ex.Message);
                }
                // Grouping relies on rows of one period being adjacent. Each change of period
                // flushes the previous group's total through GetOWLimitCurrent. For example,
                // period A rows of 300 and 200 become a single call with 500.
                if (ytd.PERIOD == Period)
                {
                    owWage += ytd.CPFOWWAGE;
                }
                else
                {
                    NYTDOWWAGE += GetOWLimitCurrent(PeriodTo, owWage);
                    owWage = ytd.CPFOWWAGE;
                    Period = ytd.PERIOD;
                }
                NYTDAWWAGE += ytd.CPFAWWAGE;
                ytd.MoveNext();
            }
            // Flushes the last group, which the loop never reaches because no later period follows
            // it.
            NYTDOWWAGE += GetOWLimitCurrent(PeriodTo, owWage);
        }
        /// <summary>
        /// Same grouping and limiting as GetOWAWWage, but the loader is given both bounds, so no
        /// lower-bound skip is done in the loop.
        /// </summary>
        public void GetOWAWWage2(string Period, string PeriodTo)
        {
            double owWage = 0;
            NCURRENTPAIDAW = 0;
            _YTDEMPL ytd = new _YTDEMPL(CONNECTIONS, TRANSACTIONS);

            // The cast picks the overload that takes a column list, and null presumably requests
            // the default column set.
            if (ytd.LoadByKeyLessPeriod(EMPCODE, Period, PeriodTo, (List<string>)null))
            {
                ytd.Rewind();
            }
            Period = ytd.PERIOD;
            for (int i = 0; i < ytd.RowCount; i++)
            {
                try
                {
                    if (ytd.PERIOD == PERIOD)
                    {
                        if (ytd.CYCLE != CYCLE)
                        {
                            NCURRENTPAIDAW += ytd.ACTUAL_AW_PAID;
                        }
                        ytd.MoveNext();
                        continue;
                    }
                    if (int.Parse(ytd.PERIOD) > int.Parse(PeriodTo))
                    {
                        break;
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("TableYTDEMPL.PERIOD data error. Cpf.cs(ln:4677). "
                                        + ex.Message);
                }
                if (ytd.PERIOD == Period)
                {
                    owWage += ytd.CPFOWWAGE;
                }
                else
                {
                    NYTDOWWAGE += GetOWLimitCurrent(PeriodTo, owWage);
                    owWage = ytd.CPFOWWAGE;
                    Period = ytd.PERIOD;
                }
                NYTDAWWAGE += ytd.CPFAWWAGE;
                ytd.MoveNext();
            }
            NYTDOWWAGE += GetOWLimitCurrent(PeriodTo, owWage);
        }

        /// <summary>
        /// Returns the AW wage of this period's "M" cycle row when the current cycle is not "M" and
        /// that row carries no employer CPF. Otherwise it returns 0.
        /// </summary>
        protected double CheckMidMonthCPFAWWAGE()
        {
            double result = 0;
            _YTDEMPL ytd = new _YTDEMPL(CONNECTIONS, TRANSACTIONS);
            // The && chain short-circuits, so no load happens in cycle "M", and EMPLOYERCPF is
            // read only after a successful load.
            if (CYCLE != "M" && ytd.LoadByKey(EMPCODE, PERIOD, "M", (List<string>)null) && ytd.EMPLOYERCPF == 0)
            {
                result = ytd.CPFAWWAGE;
            }
            ytd = null;
            return result;
        }

        /// <summary>
        /// True only in cycle "E" when this period's "M" row shows any CPF. Absolute values make a
        /// negative employee amount count as well.
        /// </summary>
        protected bool CheckMidMonthCpf()
        {
            bool result = false;
            _YTDEMPL ytd = new _YTDEMPL(CONNECTIONS, TRANSACTIONS);
            if (CYCLE == "E" && ytd.LoadByKey(EMPCODE, PERIOD, "M", (List<string>)null) && Math.Abs(ytd.EMPLOYEECPF) + Math.Abs(ytd.EMPLOYERCPF) > 0)
            {
                result = true;
            }
            ytd = null;
            return result;
        }

        /// <summary>
        /// True when the "M" cycle history transaction of type FWL/WAGES for this period has a
        /// nonzero AMT_EE. It is false when no such transaction is found or the amount is zero.
        /// </summary>
        protected bool CheckMidMonthFWL()
        {
            bool result = false;
            _P_HTRX history = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            if (history.LoadByKey(PERIOD, "M", EMPCODE, "FWL", "WAGES", TRIAL_RAN))
            {
                if (history.AMT_EE == 0)
                {
                    result = false;
                }
                else
                {
                    result = true;
                }
            }
            history = null;
            return result;
        }
        /// <summary>
        /// Returns the CPF-able wage for the current run. EE "E" selects LIMIT; any other value
        /// selects LIMIT2. The method also rewrites the LIMIT and LIMIT2 fields, which
        /// Get_CPF_Contribution reads afterwards.
        /// </summary>
        protected double GetCPFWage(string EE)
        {
            double result = 0;
            if (_lib == null)
            {
                _lib = new Library();
            }
            double employeeRate = EMPEE_PERCENTAGE;
            double employerRate = EMPER_PERCENTAGE;
            try
            {
                if (int.Parse(this.PERIOD) >= int.Parse("200707"))
                {
                    employeeRate = EMPEE_PERCENTAGE * 100;
                    employerRate = EMPER_PERCENTAGE * 100;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("PERIOD data error. Cpf.cs(ln:4738). " + ex.Message);
            }

            // Both limits are scaled by NMULTIPLIER and rounded to whole units. For example, an
            // OWLIMIT of 6000 with NMULTIPLIER 0.5 gives 3000.
            this.LIMIT = Com.GetCPFParameter(this.PERIOD, "OWLIMIT") * NMULTIPLIER;
            LIMIT2 = Com.GetCPFParameter(PERIOD, "OWLIMITGOV") * NMULTIPLIER;
            LIMIT = lib.FltRound(LIMIT, 0);
            LIMIT2 = lib.FltRound(LIMIT2, 0);
            double wageLimit;
            if (EE == "E")
            {
                wageLimit = LIMIT;
            }
            else
            {
                wageLimit = LIMIT2;
            }
            // The scaled limit is never allowed below the unscaled OWLIMIT, so the 3000 in the
            // example above is raised back to 6000.
            if (wageLimit < Com.GetCPFParameter(PERIOD, "OWLIMIT"))
            {
                wageLimit = Com.GetCPFParameter(PERIOD, "OWLIMIT");
            }
            // MPF and FIX use no cap and no proration factor: ordinary wages times the multiplier,
            // plus the AW portion under the ceiling.
            if (FUND_LEVY == "MPF" || FUND_LEVY == "FIX")
            {
                result = NCPFORDWAGE * NMULTIPLIER + NCURRENTOWWAGE * NMULTIPLIER + NCPFAWWAGE_SUB_CEILING;
            }
            else
            {
                // Groups 2 and up cap the prorated ordinary wage at the limit. Lower groups reach
                // the inner branch only under the TORMENEX 20-percent setting in cycles B or S, and
                // otherwise return 0.
                if (NCPFORDWAGE * NMULTIPLIER * NPRORATE_CPFOW_FACTOR + NCURRENTOWWAGE * NMULTIPLIER * NPRORATE_CPFOW_FACTOR >=
                    wageLimit && CPFGROUP >= 2)
                {
                    result = wageLimit + NCPFAWWAGE_SUB_CEILING;
                }
                else
                {
                    if (NCPFORDWAGE * NMULTIPLIER * NPRORATE_CPFOW_FACTOR + NCURRENTOWWAGE * NMULTIPLIER * NPRORATE_CPFOW_FACTOR <
                        wageLimit && CPFGROUP >= 2)
                    {
                        result = NCPFORDWAGE * NMULTIPLIER * NPRORATE_CPFOW_FACTOR +
                                 NCURRENTOWWAGE * NMULTIPLIER * NPRORATE_CPFOW_FACTOR +
                                 NCPFAWWAGE_SUB_CEILING;
                    }
                    else
                    {
                        if (_TORMENEX_ENABLED && _CPF_20_PERCENT && NCPFWAGE >= 1 && (CYCLE == "B" || CYCLE == "S"))
                        {
                            if (NCPFORDWAGE * NMULTIPLIER * NPRORATE_CPFOW_FACTOR + NCURRENTOWWAGE * NPRORATE_CPFOW_FACTOR
                                >= wageLimit)
                            {
                                result = wageLimit + NCPFAWWAGE_SUB_CEILING;
                            }
                            else if (NCPFORDWAGE * NMULTIPLIER * NPRORATE_CPFOW_FACTOR + NCURRENTOWWAGE * NPRORATE_CPFOW_FACTOR
                                < wageLimit)
                            {
                                result = NCPFORDWAGE * NMULTIPLIER * NPRORATE_CPFOW_FACTOR +
                                         NCURRENTOWWAGE * NMULTIPLIER * NPRORATE_CPFOW_FACTOR +
                                         NCPFAWWAGE_SUB_CEILING;
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Sets EMPLOYEECPFPAY (negative, a deduction) and EMPLOYERCPFPAY for this run. Each branch
        /// scales by NDIVIDER and subtracts amounts already paid, NCURRENTEMPEECPF and
        /// NCURRENTEMPERCPF, so the result is only what remains due. The branch is chosen by
        /// FUND_LEVY, then by CPFGROUP.
        /// </summary>
        private void Get_CPF_Contribution()
        {
            if (FUND_LEVY == "FIX")
            {
                // EMPER_PERCENTAGE acts as the total rate, and the employer share is its
                // difference from the employee rate. With NCPFWAGE 1000, EE 20 and ER 37, this
                // gives −200 for the employee and 170 for the employer.
                EMPLOYEECPFPAY = NCPFWAGE * EMPEE_PERCENTAGE / 100;
                EMPLOYEECPFPAY = lib.FltRound(EMPLOYEECPFPAY, 0) * -1;
                EMPLOYERCPFPAY = NCPFWAGE * (EMPER_PERCENTAGE - EMPEE_PERCENTAGE) / 100;
                EMPLOYERCPFPAY = Math.Round(EMPLOYERCPFPAY, 2, MidpointRounding.AwayFromZero);
                EMPLOYERCPFPAY = lib.FormatFloat(EMPLOYERCPFPAY, "0.00");
                EMPLOYEECPFPAY = lib.FormatFloat(EMPLOYEECPFPAY, "0.00");
                EMPLOYERCPFPAY = lib.FltRound(EMPLOYERCPFPAY, 0);
                EMPLOYEECPFPAY = EMPLOYEECPFPAY * NDIVIDER - NCURRENTEMPEECPF;
                EMPLOYERCPFPAY = EMPLOYERCPFPAY * NDIVIDER - NCURRENTEMPERCPF;
            }
            else
            {
                if (FUND_LEVY == "MPF")
                {
                    // This reduces the NCPFWAGE field itself to LIMIT, which an earlier GetCPFWage
                    // call must have set.
                    if (NCPFWAGE > LIMIT)
                    {
                        NCPFWAGE = LIMIT;
                    }

                    EMPLOYEECPFPAY = NCPFWAGE * EMPEE_PERCENTAGE / 100 * -1;
                    EMPLOYERCPFPAY = NCPFWAGE * (EMPER_PERCENTAGE - EMPEE_PERCENTAGE) / 100;
                    EMPLOYERCPFPAY = Math.Round(EMPLOYERCPFPAY, 2, MidpointRounding.AwayFromZero);
                    EMPLOYEECPFPAY = Math.Round(EMPLOYEECPFPAY, 2, MidpointRounding.AwayFromZero);
                    EMPLOYERCPFPAY = lib.FormatFloat(EMPLOYERCPFPAY, "0.00");
                    EMPLOYEECPFPAY = lib.FormatFloat(EMPLOYEECPFPAY, "0.00");
                    EMPLOYEECPFPAY = EMPLOYEECPFPAY * NDIVIDER - NCURRENTEMPEECPF;
                    EMPLOYERCPFPAY = EMPLOYERCPFPAY * NDIVIDER - NCURRENTEMPERCPF;
                }
                else
                {
                    if (CPFGROUP == 5)
                    {
                        EMPLOYEECPFPAY = NCPFWAGE * EMPEE_PERCENTAGE / 100 * -1;
                        // Floors the magnitude and restores the sign, so −200.7 becomes −200
                        // rather than −201.
                        EMPLOYEECPFPAY = Math.Floor(EMPLOYEECPFPAY * -1) * -1;
                        EMPLOYERCPFPAY = NCPFWAGE * (EMPER_PERCENTAGE - EMPEE_PERCENTAGE) / 100;
                        EMPLOYERCPFPAY = Math.Round(EMPLOYERCPFPAY, 2, MidpointRounding.AwayFromZero);
                        EMPLOYEECPFPAY = Math.Round(EMPLOYEECPFPAY, 2, MidpointRounding.AwayFromZero);
                        EMPLOYERCPFPAY = lib.FormatFloat(EMPLOYERCPFPAY, "0.00");
                        EMPLOYEECPFPAY = lib.FormatFloat(EMPLOYEECPFPAY, "0.00");
                        EMPLOYERCPFPAY = lib.FltRound(EMPLOYERCPFPAY, 0);
                        EMPLOYEECPFPAY = EMPLOYEECPFPAY * NDIVIDER - NCURRENTEMPEECPF;
                        EMPLOYERCPFPAY = EMPLOYERCPFPAY * NDIVIDER - NCURRENTEMPERCPF;
                    }
                    else
                    {
                        if (CPFGROUP == 4)
                        {
                            // This call runs GetCPFWage before the test below, so LIMIT and LIMIT2
                            // are fresh when they are compared. Math.Floor on the negative amount
                            // turns −200.3 into −201.
                            EMPLOYEECPFPAY = GetCPFWage("E") * EMPEE_PERCENTAGE / 100 * -1;
                            EMPLOYEECPFPAY = Math.Floor(EMPLOYEECPFPAY);
                            // The limits equal their parameters only when scaling and rounding
                            // leave them unchanged, for example with NMULTIPLIER 1. In that case
                            // the employee part uses the "E" wage and the rest uses the "R" wage.
                            if (LIMIT == Com.GetCPFParameter(PERIOD, "OWLIMIT") && LIMIT2 == Com.GetCPFParameter(PERIOD, "OWLIMITGOV"))
                            {
                                EMPLOYERCPFPAY = GetCPFWage("E") * EMPEE_PERCENTAGE / 100 +
                                                 GetCPFWage("R") * (EMPER_PERCENTAGE - EMPEE_PERCENTAGE) / 100;
                            }
                            else
                            {
                                EMPLOYERCPFPAY = GetCPFWage("R") * EMPER_PERCENTAGE / 100;
                            }
                            EMPLOYERCPFPAY = Math.Round(EMPLOYERCPFPAY, 2, MidpointRounding.AwayFromZero);
                            EMPLOYEECPFPAY = Math.Round(EMPLOYEECPFPAY, 2, MidpointRounding.AwayFromZero);
                            EMPLOYERCPFPAY = lib.FormatFloat(EMPLOYERCPFPAY, "0.00");
                            EMPLOYEECPFPAY = lib.FormatFloat(EMPLOYEECPFPAY, "0.00");
                            // The employee amount is negative, so this nets the employee share out
                            // of the total. For example, a total of 370 with an employee amount of
                            // −200 leaves 170 for the employer.
                            EMPLOYERCPFPAY += EMPLOYEECPFPAY;
                            EMPLOYERCPFPAY = lib.FltRound(EMPLOYERCPFPAY, 0);
                            EMPLOYEECPFPAY = Math.Floor(EMPLOYEECPFPAY * NDIVIDER) - NCURRENTEMPEECPF;
                            EMPLOYERCPFPAY = lib.FltRound(EMPLOYERCPFPAY * NDIVIDER, 0) - NCURRENTEMPERCPF;
                        }
                        else
                        {
                            if (CPFGROUP == 3)
                            {
                                if (EMPEE_PERCENTAGE != 0)
                                {
                                    EMPLOYEECPFPAY = NCPFWAGE * EMPEE_PERCENTAGE / 100;
                                }
                                // The FACTOR2_3 test prevents division by zero. Above WAGES1_3, a
                                // phased amount is added. For example, wage 700, EE 10, WAGES1_3
                                // 500 and factors 0.3/1 give 70 + 60 = 130, which becomes −130.
                                if (FACTOR2_3 != 0)
                                {
                                    EMPLOYEECPFPAY += (NCPFWAGE - WAGES1_3) * (FACTOR1_3 / FACTOR2_3);
                                }

                                EMPLOYEECPFPAY = Math.Floor(EMPLOYEECPFPAY) * -1;
                                EMPLOYERCPFPAY = NCPFWAGE * EMPER_PERCENTAGE / 100;
                                // The employer phase-in is added only when WAGES2_3 is set and
                                // FACTOR2A_3 is positive, which also keeps the divisor nonzero.
                                if (WAGES2_3 != 0 && FACTOR2A_3 > 0)
                                {
                                    EMPLOYERCPFPAY += (NCPFWAGE - WAGES2_3) * (FACTOR1A_3 / FACTOR2A_3);
                                }

                                EMPLOYERCPFPAY = Math.Round(EMPLOYERCPFPAY, 2, MidpointRounding.AwayFromZero);
                                EMPLOYEECPFPAY = Math.Round(EMPLOYEECPFPAY, 2, MidpointRounding.AwayFromZero);
                                EMPLOYERCPFPAY = lib.FormatFloat(EMPLOYERCPFPAY, "0.00");
                                EMPLOYEECPFPAY = lib.FormatFloat(EMPLOYEECPFPAY, "0.00");
                                EMPLOYERCPFPAY += EMPLOYEECPFPAY;
                                EMPLOYERCPFPAY = lib.FltRound(EMPLOYERCPFPAY, 0);
                                EMPLOYEECPFPAY = Math.Floor(EMPLOYEECPFPAY * NDIVIDER) - NCURRENTEMPEECPF;
                                EMPLOYERCPFPAY = lib.FltRound(EMPLOYERCPFPAY * NDIVIDER, 0) - NCURRENTEMPERCPF;
                            }
                            else
                            {
                                if (CPFGROUP == 2)
                                {
                                    // Only an employer contribution is due. The wage times the
                                    // rate is rounded to a whole number before dividing by 100,
                                    // which yields cents.
                                    EMPLOYERCPFPAY = lib.FltRound(NCPFWAGE * EMPER_PERCENTAGE, 0) / 100;
                                    EMPLOYERCPFPAY = Math.Round(EMPLOYERCPFPAY, 2, MidpointRounding.AwayFromZero);
                                    EMPLOYERCPFPAY = lib.FormatFloat(EMPLOYERCPFPAY, "0.00");
                                    EMPLOYERCPFPAY = EMPLOYERCPFPAY * NDIVIDER - NCURRENTEMPERCPF;
                                    // The employee amount becomes the reverse of what was already
                                    // deducted, which brings this run's employee total back to
                                    // zero.
                                    EMPLOYEECPFPAY = NCURRENTEMPEECPF * -1;
                                }
                                else
                                {
                                    if (CPFGROUP == 1)
                                    {
                                        // Both amounts reverse what was already paid, so the net
                                        // for the period is zero. Groups outside 1 to 5 leave both
                                        // fields unchanged.
                                        EMPLOYEECPFPAY = -1 * NCURRENTEMPEECPF;
                                        EMPLOYERCPFPAY = -1 * NCURRENTEMPERCPF;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
