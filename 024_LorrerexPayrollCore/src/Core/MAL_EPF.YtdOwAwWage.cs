/*
 * Works out one employee's year-to-date CPF ordinary (OW) and additional (AW) wages, a yearly
 * ceiling kept in a _CPFMAX record, and the employee and employer contributions for the current
 * payroll run, all through fields shared across the partial MAL_EPF class. GetYTDCPF and
 * GetYTDCPFOld sum this year's _MY_YTDEMPL rows, may save this year's _CPFMAX row, and leave
 * bApplyCeiling and nCPFAWCeiling for later steps, while GetOWAWWage adds a range of months into
 * the same YTD totals. GetCPFWage returns a capped contribution wage and, as a side effect, sets
 * dLimit and dLimit2, which Get_CPF_Contribution reads. Get_CPF_Contribution divides the rate
 * fields by 100, while Get_CPF_NewContribution multiplies the wage by them directly. Both finish
 * by scaling with nDivider and subtracting what is already recorded for the period, so their
 * results are what remains due.
 */
using System.Data.SqlClient;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.Engine.Leave;

namespace Lorrerex.PayrollCore.Core
{
    public partial class MAL_EPF
    {
        /// <summary>
        /// Sums this year's YTD rows, then takes the AW ceiling from last year's saved max. Once
        /// total wages pass the OWAW parameter it rebuilds and saves this year's _CPFMAX row. The
        /// shared totals are zeroed first because the loop adds onto them.
        /// </summary>
        protected void GetYTDCPFOld()
        {
            bApplyCeiling = false;
            nYTDOWWage = 0;
            nYTDAWWage = 0;
            nCPFAWCeiling = 0;
            nYTDActAWWage = 0;
            dNewMaxCPF = 0;
            nFixAmount = 0;
            dYTDSalary = 0;
            nAdjuBasic = 0;
            nYTDMSOAWWage = 0;
            string aPeriod = PERIOD.Substring(0, 4) + "01"; // ytd wages start from Jan this year
            int x;
            double dMaxCPF;
            _MY_YTDEMPL YTDEmplObj = new _MY_YTDEMPL(CONNECTIONS, TRANSACTIONS);
            YTDEmplObj.LoadByKey(EMPCODE, aPeriod);
            // Every row loaded for the January key is added, with no check on its period.
            for (x = 0; x < YTDEmplObj.RowCount; x++)
            {
                nYTDOWWage = nYTDOWWage + YTDEmplObj.CPFOWWAGE;
                nYTDAWWage = nYTDAWWage + YTDEmplObj.CPFAWWAGE;
                nYTDMSOAWWage = nYTDMSOAWWage + YTDEmplObj.MSOADDWAGE;
                nYTDActAWWage = nYTDActAWWage + YTDEmplObj.ACTUAL_AW_PAID;
                YTDEmplObj.MoveNext();
            }

            nMaxCPFWage = 0;
            // x is reused as the previous year: for PERIOD 202405 it becomes 2023, so last year's
            // saved CPFMAX seeds this run's ceiling.
            x = int.Parse(PERIOD.Substring(0, 4)) - 1;
            _CPFMAX CPFMAXObj = new _CPFMAX(CONNECTIONS, TRANSACTIONS);
            if (CPFMAXObj.LoadByKey(EMPCODE, x.ToString()))
            {
                // A non-positive saved max ends the method here, leaving bApplyCeiling false and
                // skipping the rebuild below.
                if (CPFMAXObj.CPFMAX <= 0)
                    return;

                bApplyCeiling = true;
                nMaxCPFWage = CPFMAXObj.CPFMAX;
                // January has no earlier AW this year, so the ceiling is the smaller of last
                // year's max and this run's AW; with a max of 5000 and an AW of 3000 it is 3000.
                if (PERIOD.Substring(4, 2) == "01")
                {
                    if (nMaxCPFWage >= (CPFAW_Wage + nCurrentAWWage))
                        nCPFAWCeiling = CPFAW_Wage + nCurrentAWWage;
                    else
                        nCPFAWCeiling = nMaxCPFWage;
                }
                else
                {
                    // Later months take the YTD AW off the max: 5000 less 1200 gives 3800, and the
                    // result goes negative when YTD AW already exceeds the max.
                    nCPFAWCeiling = nMaxCPFWage - nYTDAWWage;
                }
            }
            dMaxCPF = 0;

            // The total is YTD plus both current OW and AW sources, and it must be strictly above
            // the OWAW parameter. Otherwise dMaxCPF stays 0.
            if ((nYTDOWWage + CPFOrd_Wage + nCurrentOWWage + nYTDAWWage + CPFAW_Wage + nCurrentAWWage) > GetCPFParameter("OWAW"))
            {
                CPFMAXObj.ClearDataSet();
                // The same object is reused with this year's key; when no row loads, a new one is
                // added.
                if (CPFMAXObj.LoadByKey(EMPCODE, PERIOD.Substring(0, 4)))
                {
                    CPFMAXObj.ID = CPFMAXObj.ID;
                }
                else
                {
                    CPFMAXObj.AddNew();
                }
                CPFMAXObj.EMPCODE = EMPCODE;
                CPFMAXObj.YEAR = PERIOD.Substring(0, 4);

                CPFMAXObj.OWWAGE = nYTDOWWage + CPFOrd_Wage + nCurrentOWWage;
                CPFMAXObj.AWWAGE = nYTDAWWage + CPFAW_Wage + nCurrentAWWage;

                // For example, an OW of 60000 above the OW parameter at PERCENT 20 gives a max of
                // 12000. An OW of 40000 at or below it leaves OWAW minus 40000 as the max.
                if (CPFMAXObj.OWWAGE > GetCPFParameter("OW"))
                    CPFMAXObj.CPFMAX = GetCPFParameter("PERCENT") / 100 * CPFMAXObj.OWWAGE;
                else
                    CPFMAXObj.CPFMAX = GetCPFParameter("OWAW") - CPFMAXObj.OWWAGE;

                CPFMAXObj.EMP_NAME = EmpName;
                CPFMAXObj.BASIC = CPFMAXObj.BASIC;
                CPFMAXObj.Save();

                dMaxCPF = CPFMAXObj.CPFMAX;
                nMaxCPFWage = CPFMAXObj.CPFMAX;
                // Because && binds tighter than ||, this fires in December or when the termination
                // date falls inside this pay period. The ceiling is then reset from the new max by
                // the same January rule.
                if (PERIOD.Substring(4, 2) == "12" || Termination_Date >= PeriodStartDate && Termination_Date <= PeriodEndDate)
                {
                    bApplyCeiling = true;
                    if (PERIOD.Substring(4, 2) == "01")
                    {
                        if (nMaxCPFWage >= (CPFAW_Wage + nCurrentAWWage))
                            nCPFAWCeiling = CPFAW_Wage + nCurrentAWWage;
                        else
                            nCPFAWCeiling = nMaxCPFWage;
                    }
                    else
                    {
                        nCPFAWCeiling = nMaxCPFWage - nYTDAWWage;
                    }
                }
            }


            // On the same final-run test, the ceiling becomes the new max less the AW actually
            // paid, replacing any value set above. When no row was rebuilt, dMaxCPF is 0 and the
            // ceiling is switched off.
            if (PERIOD.Substring(4, 2) == "12" || Termination_Date >= PeriodStartDate && Termination_Date <= PeriodEndDate)
            {
                nCPFAWCeiling = dMaxCPF - nYTDActAWWage;
                if (dMaxCPF == 0)
                    bApplyCeiling = false;
            }
        }

        /// <summary>
        /// Builds the year's totals from rows before the current period and projects the rest of
        /// the year for staying employees. When the projected total passes OWAW, it saves this
        /// year's _CPFMAX row and sets the AW ceiling to that max minus AW actually paid.
        /// </summary>
        protected void GetYTDCPF()
        {
            bApplyCeiling = false;
            nYTDOWWage = 0;
            nYTDAWWage = 0;
            nCurrentPaidAW = 0;
            nCPFAWCeiling = 0;
            nYTDActAWWage = 0;
            nYTDMSOAWWage = 0;
            dNewMaxCPF = 0;
            nFixAmount = 0;
            dYTDSalary = 0;
            nAdjuBasic = 0;
            string aPeriod = PERIOD.Substring(0, 4) + "01"; // ytd wages start from Jan this year
            _MY_YTDEMPL YTDEmplObj = new _MY_YTDEMPL(CONNECTIONS, TRANSACTIONS);
            // Rows are loaded nearest January first, so this year's come in ascending period
            // order; rows before January are skipped and the walk stops at a later period.
            if (YTDEmplObj.LoadNearest(EMPCODE, aPeriod)) {
                for (int i = 0; i < YTDEmplObj.RowCount; i++) { 
                // Periods compare as integers of the form yyyyMM, so 202312 is less than 202401.
                if (int.Parse(YTDEmplObj.PERIOD) < int.Parse(aPeriod))
                {
                    YTDEmplObj.MoveNext();
                    continue;
                }
                // Rows of the current period never enter the YTD totals. AW paid in another cycle
                // of the same period is collected in nCurrentPaidAW instead.
                if (YTDEmplObj.PERIOD == PERIOD)
                {
                    if (YTDEmplObj.CYCLE != CYCLE)
                    {
                        nCurrentPaidAW = nCurrentPaidAW + YTDEmplObj.ACTUAL_AW_PAID;
                    }
                    YTDEmplObj.MoveNext();
                    continue;
                }

                    if (int.Parse(YTDEmplObj.PERIOD) > int.Parse(PERIOD))
                    {
                        break;
                    }

                // Only rows from January up to the month before PERIOD reach these sums.
                nYTDOWWage += YTDEmplObj.CPFOWWAGE;                                      
                nYTDAWWage += YTDEmplObj.CPFAWWAGE;
                nYTDMSOAWWage += YTDEmplObj.MSOADDWAGE;
                nYTDActAWWage += YTDEmplObj.ACTUAL_AW_PAID;

                YTDEmplObj.MoveNext();
                }
            }

            // Employees not terminating this period, and whose status is none of RE, RM, TD or TU,
            // get the remaining months added. The nYear*12 terms cancel, leaving (12 - nMonth)
            // times BaseSalary: nMonth 3 adds nine times BaseSalary, plus GetFixAmt. dYTDSalary
            // keeps only the projected part.
            if (!(Termination_Date >= PeriodStartDate && Termination_Date <= PeriodEndDate) && !(((EmpStatus == "RE") || (EmpStatus == "RM") || (EmpStatus == "TD")) || EmpStatus == "TU"))
            {
                nYTDOWWage += (nYear * 12 + 12 - (nYear * 12 + nMonth)) * BaseSalary;
                dYTDSalary = (nYear * 12 + 12 - (nYear * 12 + nMonth)) * BaseSalary;
                nFixAmount = GetFixAmt();
                nYTDOWWage += nFixAmount;
                dYTDSalary += nFixAmount;
            }

            _CPFMAX CPFMAXObj = new _CPFMAX(CONNECTIONS, TRANSACTIONS);
            // BASIC from an existing row for this year counts toward the OWAW test and the max,
            // but it is not written into OWWAGE.
            if (CPFMAXObj.LoadByKey(EMPCODE, PERIOD.Substring(0, 4))) nAdjuBasic = CPFMAXObj.BASIC;

            if ((nAdjuBasic + nYTDOWWage + CPFOrd_Wage + nCurrentOWWage + nYTDAWWage + CPFAW_Wage + nCurrentAWWage) > GetCPFParameter("OWAW"))
            {
                bApplyCeiling = true;

                // The row is loaded again by the same key, and a new one with its key fields is
                // created only when none exists.
                if (!CPFMAXObj.LoadByKey(EMPCODE, PERIOD.Substring(0, 4)))
                {
                    CPFMAXObj.AddNew();
                    CPFMAXObj.EMPCODE = EMPCODE;
                    CPFMAXObj.YEAR = PERIOD.Substring(0, 4);
                }

                CPFMAXObj.OWWAGE = nYTDOWWage + CPFOrd_Wage + nCurrentOWWage;
                CPFMAXObj.AWWAGE = nYTDAWWage + CPFAW_Wage + nCurrentAWWage;

                // nAdjuBasic is added to the OW here: an OW of 50000 plus a BASIC of 10000, above
                // the OW parameter, gives PERCENT of 60000.
                if ((CPFMAXObj.OWWAGE + nAdjuBasic) > GetCPFParameter("OW"))
                    CPFMAXObj.CPFMAX = GetCPFParameter("PERCENT") / 100 * (CPFMAXObj.OWWAGE + nAdjuBasic);
                else
                    CPFMAXObj.CPFMAX = GetCPFParameter("OWAW") - (CPFMAXObj.OWWAGE + nAdjuBasic);

                CPFMAXObj.Save();
                dNewMaxCPF = CPFMAXObj.CPFMAX;

                // When the total stays at or under OWAW, this block is skipped, so bApplyCeiling
                // stays false and the ceiling stays 0.
                nCPFAWCeiling = dNewMaxCPF - nYTDActAWWage;
            }
        }

        /// <summary>
        /// Adds OW and AW from the loaded rows into nYTDOWWage and nYTDAWWage without zeroing them,
        /// so they keep whatever was there before the call. OW is grouped by month, and each
        /// month's sum goes through GetOWLimitCurrent, while AW is added unchanged.
        /// </summary>
        public void GetOWAWWage(string aPeriod, string aPeriodTo)
        {
            double dCPFOW = 0;
            nCurrentPaidAW = 0;
            _MY_YTDEMPL YTDEmplObj = new _MY_YTDEMPL(CONNECTIONS, TRANSACTIONS);
            YTDEmplObj.LoadByKey(EMPCODE, PERIOD);
            // aPeriod now tracks the month whose OW is being grouped, starting at the first row's
            // period.
            aPeriod = YTDEmplObj.PERIOD;
            for (int i = 0; i < YTDEmplObj.RowCount; i++) {
                // Rows of PERIOD itself only add AW paid in other cycles to nCurrentPaidAW.
                if (YTDEmplObj.PERIOD == PERIOD)
                {
                    if (YTDEmplObj.CYCLE != CYCLE)
                    {
                        nCurrentPaidAW = nCurrentPaidAW + YTDEmplObj.ACTUAL_AW_PAID;
                    }
                    YTDEmplObj.MoveNext();
                    continue;
                }

                    if (int.Parse(YTDEmplObj.PERIOD) > int.Parse(aPeriodTo))
                    {
                        break;
                    }
                    // do calculation on OW for each month , before summation - Feb 2007
                    if (YTDEmplObj.PERIOD == aPeriod)
                        dCPFOW = dCPFOW + YTDEmplObj.CPFOWWAGE;
                    else
                    {
                        // Grouping needs one month's rows to be adjacent. Rows 202401 OW 3000,
                        // 202401 OW 500 and 202402 OW 4000 pass 3500 here at the switch and 4000
                        // after the loop.
                        nYTDOWWage = nYTDOWWage + GetOWLimitCurrent(aPeriodTo, dCPFOW);
                        dCPFOW = YTDEmplObj.CPFOWWAGE;
                        aPeriod = YTDEmplObj.PERIOD;
                    }

                    nYTDAWWage = nYTDAWWage + YTDEmplObj.CPFAWWAGE;
                    YTDEmplObj.MoveNext();
            }
            // Flushes the last month's OW, which no period change passes on; with no rows it
            // passes 0.
            nYTDOWWage = nYTDOWWage + GetOWLimitCurrent(aPeriodTo, dCPFOW);
        }

        /// <summary>
        /// For any cycle other than M, returns the AW wage of this period's M-cycle row if that row
        /// recorded no employer CPF. Otherwise, or if no such row loads, it returns 0.
        /// </summary>
        protected double CheckMidMonthCPFAWWAGE()
        {
            double dCPFAWWAGE = 0;
            _MY_YTDEMPL YTDEmplObj = new _MY_YTDEMPL(CONNECTIONS, TRANSACTIONS);

            if (CYCLE != "M")
            {
                if (YTDEmplObj.LoadByKey(EMPCODE, PERIOD, "M"))
                {
                    if (YTDEmplObj.EMPLOYERCPF == 0)
                        dCPFAWWAGE = YTDEmplObj.CPFAWWAGE;
                }
            }

            YTDEmplObj = null;

            return dCPFAWWAGE;
        }
        /// <summary>
        /// Returns the contribution wage for the employee ("E") or, for any other code, the
        /// employer. It also sets the dLimit and dLimit2 fields, which the contribution methods
        /// compare against and cap with.
        /// </summary>
        protected double GetCPFWage(string aEE)
        {
            double dEE, dER, dRet = 0;

            dEE = EmpEe_CPF_Percentage;
            dER = EmpEr_CPF_Percentage;

            // From period 200707 on, the rates are multiplied by 100 before the limit formulas
            // divide by them; earlier periods use them unchanged.
            if (int.Parse(PERIOD) >= int.Parse("200707"))
            {
                dEE = EmpEe_CPF_Percentage * 100;
                dER = EmpEr_CPF_Percentage * 100;
            }

            // dLimit is the wage at which the employee contribution reaches Max_CPF2: Max_CPF2 50
            // at a rate of 10 gives 50*100/10 = 500, times nMultiplier. A negative rate gives 0,
            // and no Max_CPF2 or a zero rate falls back to OWLIMIT.
            if (Max_CPF2 > 0 && dEE != 0)
            {
                if (dEE > 0)
                    dLimit = (Max_CPF2 * 100) / dEE * nMultiplier;
                else
                    dLimit = 0;
            }
            else
                dLimit = GetCPFParameter("OWLIMIT") * nMultiplier;

            // dLimit2 is derived the same way from Max_CPF1 and the employer rate, with OWLIMITGOV
            // as the fallback.
            if (Max_CPF1 > 0 && EmpEr_CPF_Percentage != 0)
            {
                if (dER > 0)
                    dLimit2 = (Max_CPF1 * 100) / dER * nMultiplier;
                else
                    dLimit2 = 0;

            }
            else
                dLimit2 = GetCPFParameter("OWLIMITGOV") * nMultiplier;

            dLimit = LibObj.FltRound(dLimit, 0);
            dLimit2 = LibObj.FltRound(dLimit2, 0);

            double p;

            if (aEE == "E")
                p = dLimit;
            else
                p = dLimit2;

            // The chosen limit is raised to at least OWLIMIT, without nMultiplier, so a 0 limit
            // from a negative rate becomes OWLIMIT.
            if (p < GetCPFParameter("OWLIMIT"))
                p = GetCPFParameter("OWLIMIT");

            // MPF and FIX take the full OW times nMultiplier, with no cap or proration, plus
            // nCPFAWWage_Sub_Ceiling.
            if (Fund_Levy == "MPF" || Fund_Levy == "FIX")
            {
                dRet = (CPFOrd_Wage * nMultiplier) + (nCurrentOWWage * nMultiplier) + nCPFAWWage_Sub_Ceiling;
            }
            else if (((CPFOrd_Wage * nMultiplier * nProrate_CPFOW_Factor) + (nCurrentOWWage * nMultiplier * nProrate_CPFOW_Factor) >= p) && CPFGroup >= 2)
            {
                // For CPFGroup 2 and above, the prorated OW is capped at p: a prorated 4000
                // against a p of 3000 gives 3000 plus the AW part. The two tests cover every
                // value, so only lower groups reach the branch below.
                dRet = p + nCPFAWWage_Sub_Ceiling;
            }
            else if (((CPFOrd_Wage * nMultiplier * nProrate_CPFOW_Factor) + (nCurrentOWWage * nMultiplier * nProrate_CPFOW_Factor) < p) && CPFGroup >= 2)
            {
                dRet = (CPFOrd_Wage * nMultiplier * nProrate_CPFOW_Factor) + (nCurrentOWWage * nMultiplier * nProrate_CPFOW_Factor) + nCPFAWWage_Sub_Ceiling;
            }
            else if (_TORMENEX_ENABLED && _CPF_20_PERCENT && CPF_Wage >= 1.0)
            {
                // Lower groups get a wage only with both flags set, CPF_Wage at least 1 and cycle
                // B or S, capped the same way. Every other case returns 0.
                if (CYCLE == "B" || CYCLE == "S")
                {

                    if (((CPFOrd_Wage * nMultiplier * nProrate_CPFOW_Factor) + (nCurrentOWWage * nMultiplier * nProrate_CPFOW_Factor) >= p))
                    {
                        dRet = p + nCPFAWWage_Sub_Ceiling;
                    }
                    else if (((CPFOrd_Wage * nMultiplier * nProrate_CPFOW_Factor) + (nCurrentOWWage * nMultiplier * nProrate_CPFOW_Factor) < p))
                    {
                        dRet = (CPFOrd_Wage * nMultiplier * nProrate_CPFOW_Factor) + (nCurrentOWWage * nMultiplier * nProrate_CPFOW_Factor) + nCPFAWWage_Sub_Ceiling;
                    }
                }
            }

            return dRet;
        }

        /// <summary>
        /// Sets EmployeeCPF_Pay as a negative deduction and EmployerCPF_Pay, using rates divided by
        /// 100. The formula is chosen by Fund_Levy, then CPFGroup, and each branch ends by scaling
        /// with nDivider and subtracting nCurrentEmpEeCPF and nCurrentEmpErCPF.
        /// </summary>
        private void Get_CPF_Contribution()
        {
            if (Fund_Levy == "FIX")
            {
                // EmpEr_CPF_Percentage acts as the total rate here, with the employer paying the
                // difference: a wage of 1000 at rates 20 and 37 gives -200 and 170 before nDivider
                // and the recorded amounts apply.
                EmployeeCPF_Pay = CPF_Wage * (EmpEe_CPF_Percentage / 100);
                EmployeeCPF_Pay = LibObj.FltRound(EmployeeCPF_Pay, 0) * -1;
                EmployerCPF_Pay = CPF_Wage * ((EmpEr_CPF_Percentage - EmpEe_CPF_Percentage) / 100);
                EmployerCPF_Pay = Math.Round(EmployerCPF_Pay, 2, MidpointRounding.AwayFromZero);
                EmployerCPF_Pay = LibObj.FormatFloat(EmployerCPF_Pay, "0.00");
                EmployeeCPF_Pay = LibObj.FormatFloat(EmployeeCPF_Pay, "0.00");
                EmployerCPF_Pay = LibObj.FltRound(EmployerCPF_Pay, 0);
                EmployeeCPF_Pay = (EmployeeCPF_Pay * nDivider) - nCurrentEmpEeCPF;
                EmployerCPF_Pay = (EmployerCPF_Pay * nDivider) - nCurrentEmpErCPF;
            }
            else if (Fund_Levy == "MPF")
            {
                // CPF_Wage itself is lowered to dLimit, as GetCPFWage sets it, so the capped wage
                // stays in the field after this call.
                if (CPF_Wage > dLimit)
                {
                    CPF_Wage = dLimit;
                }
                EmployeeCPF_Pay = CPF_Wage * (EmpEe_CPF_Percentage / 100) * -1;
                EmployerCPF_Pay = CPF_Wage * ((EmpEr_CPF_Percentage - EmpEe_CPF_Percentage) / 100);
                EmployerCPF_Pay = Math.Round(EmployerCPF_Pay, 2, MidpointRounding.AwayFromZero);
                EmployeeCPF_Pay = Math.Round(EmployeeCPF_Pay, 2, MidpointRounding.AwayFromZero);
                EmployerCPF_Pay = LibObj.FormatFloat(EmployerCPF_Pay, "0.00");
                EmployeeCPF_Pay = LibObj.FormatFloat(EmployeeCPF_Pay, "0.00");
                EmployeeCPF_Pay = (EmployeeCPF_Pay * nDivider) - nCurrentEmpEeCPF;
                EmployerCPF_Pay = (EmployerCPF_Pay * nDivider) - nCurrentEmpErCPF;
            }
            else if (CPFGroup == 5)
            {
                EmployeeCPF_Pay = (CPF_Wage * (EmpEe_CPF_Percentage / 100)) * (-1);
                // Negating, flooring and negating again drops the cents toward zero: -123.45
                // becomes -123.
                EmployeeCPF_Pay = Math.Floor(EmployeeCPF_Pay * -1) * -1;
                EmployerCPF_Pay = CPF_Wage * ((EmpEr_CPF_Percentage - EmpEe_CPF_Percentage) / 100);
                EmployerCPF_Pay = Math.Round(EmployerCPF_Pay, 2, MidpointRounding.AwayFromZero);
                EmployeeCPF_Pay = Math.Round(EmployeeCPF_Pay, 2, MidpointRounding.AwayFromZero);
                EmployerCPF_Pay = LibObj.FormatFloat(EmployerCPF_Pay, "0.00");
                EmployeeCPF_Pay = LibObj.FormatFloat(EmployeeCPF_Pay, "0.00");
                EmployerCPF_Pay = LibObj.FltRound(EmployerCPF_Pay, 0);
                EmployeeCPF_Pay = (EmployeeCPF_Pay * nDivider) - nCurrentEmpEeCPF;
                EmployerCPF_Pay = (EmployerCPF_Pay * nDivider) - nCurrentEmpErCPF;
            }
            else if (CPFGroup == 4)
            {
                // Each GetCPFWage call also refreshes dLimit and dLimit2, so the test below sees
                // this run's limits. Math.Floor on the negative deduction moves away from zero:
                // -123.4 becomes -124.
                EmployeeCPF_Pay = (GetCPFWage("E") * (EmpEe_CPF_Percentage / 100)) * (-1);
                EmployeeCPF_Pay = Math.Floor(EmployeeCPF_Pay);
                // When both limits equal the parameter defaults, the total is the employee rate on
                // the employee wage plus the rate difference on the employer wage. Otherwise the
                // full rate applies to the employer wage.
                if (dLimit == GetCPFParameter("OWLIMIT") && dLimit2 == GetCPFParameter("OWLIMITGOV"))
                    EmployerCPF_Pay = (GetCPFWage("E") * (EmpEe_CPF_Percentage / 100)) + (GetCPFWage("R") * ((EmpEr_CPF_Percentage - EmpEe_CPF_Percentage) / 100));
                else
                    EmployerCPF_Pay = GetCPFWage("R") * (EmpEr_CPF_Percentage / 100);

                EmployerCPF_Pay = Math.Round(EmployerCPF_Pay, 2, MidpointRounding.AwayFromZero);
                EmployeeCPF_Pay = Math.Round(EmployeeCPF_Pay, 2, MidpointRounding.AwayFromZero);
                EmployerCPF_Pay = LibObj.FormatFloat(EmployerCPF_Pay, "0.00");
                EmployeeCPF_Pay = LibObj.FormatFloat(EmployeeCPF_Pay, "0.00");
                // Adding the negative employee amount turns the total into the employer's share:
                // 370 with an employee amount of -200 leaves 170.
                EmployerCPF_Pay = EmployerCPF_Pay + EmployeeCPF_Pay;

                EmployerCPF_Pay = LibObj.FltRound((EmployerCPF_Pay), 0);
                EmployeeCPF_Pay = (Math.Floor(EmployeeCPF_Pay * nDivider)) - nCurrentEmpEeCPF;
                EmployerCPF_Pay = LibObj.FltRound((EmployerCPF_Pay * nDivider), 0) - nCurrentEmpErCPF;
            }
            else if (CPFGroup == 3)
            {
                // When FACTOR2_3 is set, the employee part adds a sloped amount on the wage above
                // WAGES1_3: a wage of 1200, WAGES1_3 of 1000 and factors 1 and 4 add 200*0.25 =
                // 50.
                if (EmpEe_CPF_Percentage != 0)
                    EmployeeCPF_Pay = (CPF_Wage * (EmpEe_CPF_Percentage / 100));
                if (FACTOR2_3 != 0)
                    EmployeeCPF_Pay = EmployeeCPF_Pay + (CPF_Wage - WAGES1_3) * (FACTOR1_3 / FACTOR2_3);

                EmployeeCPF_Pay = Math.Floor(EmployeeCPF_Pay) * -1;
                EmployerCPF_Pay = (CPF_Wage * (EmpEr_CPF_Percentage / 100));
                // The employer total likewise gets a sloped part above WAGES2_3, and adding the
                // negative employee amount below leaves the employer share.
                if (WAGES2_3 != 0 && FACTOR2A_3 > 0) EmployerCPF_Pay = EmployerCPF_Pay + (CPF_Wage - WAGES2_3) * (FACTOR1A_3 / FACTOR2A_3);

                EmployerCPF_Pay = Math.Round(EmployerCPF_Pay, 2, MidpointRounding.AwayFromZero);
                EmployeeCPF_Pay = Math.Round(EmployeeCPF_Pay, 2, MidpointRounding.AwayFromZero);
                EmployerCPF_Pay = LibObj.FormatFloat(EmployerCPF_Pay, "0.00");
                EmployeeCPF_Pay = LibObj.FormatFloat(EmployeeCPF_Pay, "0.00");
                EmployerCPF_Pay = EmployerCPF_Pay + EmployeeCPF_Pay;

                EmployerCPF_Pay = LibObj.FltRound((EmployerCPF_Pay), 0);
                EmployeeCPF_Pay = (Math.Floor(EmployeeCPF_Pay * nDivider)) - nCurrentEmpEeCPF;
                EmployerCPF_Pay = LibObj.FltRound((EmployerCPF_Pay * nDivider), 0) - nCurrentEmpErCPF;
            }
            else if (CPFGroup == 2)
            {
                // Group 2 has no employee share. The rate times the wage is rounded whole and then
                // divided by 100: a wage of 1234 at 17 gives 20978, then 209.78.
                EmployerCPF_Pay = LibObj.FltRound(((CPF_Wage * EmpEr_CPF_Percentage)), 0) / 100;
                EmployerCPF_Pay = Math.Round(EmployerCPF_Pay, 2, MidpointRounding.AwayFromZero);
                EmployerCPF_Pay = LibObj.FormatFloat(EmployerCPF_Pay, "0.00");
                EmployerCPF_Pay = (EmployerCPF_Pay * nDivider) - nCurrentEmpErCPF;
                EmployeeCPF_Pay = (nCurrentEmpEeCPF) * -1;
            }
            else if (CPFGroup == 1)
            {
                // Group 1 owes nothing this run, so both nets are the recorded amounts reversed.
                EmployeeCPF_Pay = -1 * (nCurrentEmpEeCPF);
                EmployerCPF_Pay = -1 * (nCurrentEmpErCPF);
            }
        }

        /// <summary>
        /// Gives the same outputs as Get_CPF_Contribution, but the rates multiply the wage
        /// directly, and the total rate is the employer rate plus the employee rate. The employee
        /// deduction is cut toward zero to whole units, the employer takes the rounded total minus
        /// it, and each is scaled by nDivider less what is already recorded.
        /// </summary>
        private void Get_CPF_NewContribution()
        {
            if (Fund_Levy == "FIX")
            {
                EmployeeCPF_Pay = CPF_Wage * EmpEe_CPF_Percentage * -1;
                if (EmployeeCPF_Pay < 0)
                    EmployeeCPF_Pay = Math.Floor(Math.Abs(EmployeeCPF_Pay)) * -1;
                else
                    EmployeeCPF_Pay = Math.Floor(EmployeeCPF_Pay);

                // With a wage of 1234.5 and rates 0.2 and 0.17, the employee amount of -246.9
                // becomes -246. The total of 456.765 less 246 leaves 210.765, which rounds to 211.
                EmployerCPF_Pay = CPF_Wage * (EmpEr_CPF_Percentage + EmpEe_CPF_Percentage);
                EmployerCPF_Pay = (EmployerCPF_Pay + EmployeeCPF_Pay);
                // Rounding to three places before rounding to zero settles binary noise, so
                // 210.4999999 becomes 210.5 and then rounds up to 211.
                EmployeeCPF_Pay = Math.Round(EmployeeCPF_Pay, 3, MidpointRounding.AwayFromZero);
                EmployerCPF_Pay = Math.Round(EmployerCPF_Pay, 3, MidpointRounding.AwayFromZero);
                EmployerCPF_Pay = Math.Round(EmployerCPF_Pay, 0, MidpointRounding.AwayFromZero);

                // The employee side is scaled by nDivider and again cut toward zero by magnitude,
                // keeping its sign, before the recorded amount is taken off.
                if (EmployeeCPF_Pay < 0)
                    EmployeeCPF_Pay = Math.Floor(Math.Abs(EmployeeCPF_Pay) * nDivider) * -1 - nCurrentEmpEeCPF;
                else
                    EmployeeCPF_Pay = Math.Floor(EmployeeCPF_Pay * nDivider) - nCurrentEmpEeCPF;

                EmployerCPF_Pay = Math.Round(EmployerCPF_Pay * nDivider, 0, MidpointRounding.AwayFromZero) - nCurrentEmpErCPF;
            }
            else if (Fund_Levy == "MPF")
            {
                // CPF_Wage is capped in place at dLimit, as in the other method.
                if (CPF_Wage > dLimit)
                    CPF_Wage = dLimit;

                EmployeeCPF_Pay = CPF_Wage * EmpEe_CPF_Percentage * -1;
                if (EmployeeCPF_Pay < 0)
                    EmployeeCPF_Pay = Math.Floor(Math.Abs(EmployeeCPF_Pay)) * -1;
                else
                    EmployeeCPF_Pay = Math.Floor(EmployeeCPF_Pay);

                EmployerCPF_Pay = CPF_Wage * (EmpEr_CPF_Percentage + EmpEe_CPF_Percentage);
                EmployerCPF_Pay = EmployerCPF_Pay + EmployeeCPF_Pay;
                EmployeeCPF_Pay = Math.Round(EmployeeCPF_Pay, 3, MidpointRounding.AwayFromZero);
                EmployerCPF_Pay = Math.Round(EmployerCPF_Pay, 3, MidpointRounding.AwayFromZero);
                EmployerCPF_Pay = Math.Round(EmployerCPF_Pay, 0, MidpointRounding.AwayFromZero);

                if (EmployeeCPF_Pay < 0)
                    EmployeeCPF_Pay = Math.Floor(Math.Abs(EmployeeCPF_Pay) * nDivider) * -1 - nCurrentEmpEeCPF;
                else
                    EmployeeCPF_Pay = Math.Floor(EmployeeCPF_Pay * nDivider) - nCurrentEmpEeCPF;

                EmployerCPF_Pay = Math.Round(EmployerCPF_Pay * nDivider, 0, MidpointRounding.AwayFromZero) - nCurrentEmpErCPF;
            }
            else if (CPFGroup == 5)
            {
                // The employee deduction uses GetCPFWage("E"), and the total uses GetCPFWage("R")
                // at the combined rate; both calls refresh dLimit and dLimit2.
                EmployeeCPF_Pay = GetCPFWage("E") * EmpEe_CPF_Percentage * -1;
                if (EmployeeCPF_Pay < 0)
                    EmployeeCPF_Pay = Math.Floor(Math.Abs(EmployeeCPF_Pay)) * -1;
                else
                    EmployeeCPF_Pay = Math.Floor(EmployeeCPF_Pay);

                EmployerCPF_Pay = GetCPFWage("R") * (EmpEr_CPF_Percentage + EmpEe_CPF_Percentage);
                EmployerCPF_Pay = EmployerCPF_Pay + EmployeeCPF_Pay;
                EmployeeCPF_Pay = Math.Round(EmployeeCPF_Pay, 3, MidpointRounding.AwayFromZero);
                EmployerCPF_Pay = Math.Round(EmployerCPF_Pay, 3, MidpointRounding.AwayFromZero);
                EmployerCPF_Pay = Math.Round(EmployerCPF_Pay, 0, MidpointRounding.AwayFromZero);

                if (EmployeeCPF_Pay < 0)
                    EmployeeCPF_Pay = Math.Floor(Math.Abs(EmployeeCPF_Pay) * nDivider) * -1 - nCurrentEmpEeCPF;
                else
                    EmployeeCPF_Pay = Math.Floor(EmployeeCPF_Pay * nDivider) - nCurrentEmpEeCPF;

                EmployerCPF_Pay = Math.Round(EmployerCPF_Pay * nDivider, 0, MidpointRounding.AwayFromZero) - nCurrentEmpErCPF;
            }
            else if (CPFGroup > 1)
            {
                // Every CPFGroup above 1 other than 5 lands here. The flagged B/S figure from
                // GetCPFWage("E") is replaced below whenever EmpEe_CPF_Percentage is nonzero.
                if (_TORMENEX_ENABLED && _CPF_20_PERCENT)
                {
                    if (CPF_Wage >= 1.0 && (CYCLE == "B" || CYCLE == "S"))
                    {
                        EmployeeCPF_Pay = GetCPFWage("E") * EmpEe_CPF_Percentage * -1;
                    }
                }
                // Each side is a fixed PlusAmount plus the rate on the wage above MinusWages, and
                // both come out positive here: PlusAmount_Ee 50, MinusWages_Ee 500, a wage of 800
                // and a rate of 0.3 give 50 + 300*0.3 = 140.
                if (EmpEe_CPF_Percentage != 0)
                    EmployeeCPF_Pay = PlusAmount_Ee + (CPF_Wage - MinusWages_Ee) * EmpEe_CPF_Percentage;
                if (EmpEr_CPF_Percentage != 0)
                    EmployerCPF_Pay = PlusAmount_Er + (CPF_Wage - MinusWages_Er) * EmpEr_CPF_Percentage;

                EmployeeCPF_Pay = Math.Round(EmployeeCPF_Pay, 3, MidpointRounding.AwayFromZero);
                EmployerCPF_Pay = Math.Round(EmployerCPF_Pay, 3, MidpointRounding.AwayFromZero);

                if (IsCPF_Adjusted)
                {
                    // The total is scaled by nOriginalCPFWage / CPF_Wage, so a total of 300 with
                    // an original wage of 900 and a wage of 1000 gives 270. The employee share is
                    // scaled and floored the same way before it is negated and subtracted.
                    EmployerCPF_Pay = EmployerCPF_Pay + EmployeeCPF_Pay;
                    EmployerCPF_Pay = Math.Round(EmployerCPF_Pay * nOriginalCPFWage / CPF_Wage,0,MidpointRounding.AwayFromZero);

                    EmployeeCPF_Pay = Math.Floor(EmployeeCPF_Pay * nOriginalCPFWage / CPF_Wage) * -1;

                    EmployerCPF_Pay = EmployerCPF_Pay + EmployeeCPF_Pay;
                    if (EmployeeCPF_Pay < 0)
                        EmployeeCPF_Pay = Math.Floor(Math.Abs(EmployeeCPF_Pay) * nDivider) * -1 - nCurrentEmpEeCPF;
                    else
                        EmployeeCPF_Pay = Math.Floor((EmployeeCPF_Pay) * nDivider) - nCurrentEmpEeCPF;

                    EmployerCPF_Pay = Math.Round(EmployerCPF_Pay * nDivider, 0, MidpointRounding.AwayFromZero) - nCurrentEmpErCPF;

                }
                else
                {
                    // An employer amount of 170.3 and an employee amount of 140.6 give a total of
                    // 311, an employee amount of -140 and an employer amount of 171.
                    EmployerCPF_Pay = EmployerCPF_Pay + EmployeeCPF_Pay;
                    EmployerCPF_Pay = Math.Round(EmployerCPF_Pay, 0, MidpointRounding.AwayFromZero);

                    EmployeeCPF_Pay = Math.Floor(EmployeeCPF_Pay) * -1;
                    EmployerCPF_Pay = EmployerCPF_Pay + EmployeeCPF_Pay;
                    if (EmployeeCPF_Pay < 0)
                        EmployeeCPF_Pay = Math.Floor(Math.Abs(EmployeeCPF_Pay) * nDivider) * -1 - nCurrentEmpEeCPF;
                    else
                        EmployeeCPF_Pay = Math.Floor((EmployeeCPF_Pay) * nDivider) - nCurrentEmpEeCPF;

                    EmployerCPF_Pay = Math.Round(EmployerCPF_Pay * nDivider, 0, MidpointRounding.AwayFromZero) - nCurrentEmpErCPF;
                }


            }
            else if (CPFGroup == 1)
            {
                // Only an employer amount is computed, from the rate on the wage above
                // MinusWages_Er, using nOriginalCPFWage when IsCPF_Adjusted. The employee net is
                // the recorded amount reversed, unless both flags are set, CPF_Wage is at least 1
                // and the cycle is B or S.
                if (IsCPF_Adjusted)
                {
                    if (EmpEr_CPF_Percentage != 0)
                        EmployerCPF_Pay = (nOriginalCPFWage - MinusWages_Er) * EmpEr_CPF_Percentage;

                    EmployeeCPF_Pay = Math.Round(EmployeeCPF_Pay, 3, MidpointRounding.AwayFromZero);
                    EmployerCPF_Pay = Math.Round(EmployerCPF_Pay, 3, MidpointRounding.AwayFromZero);

                    EmployerCPF_Pay = Math.Round(EmployerCPF_Pay * nDivider, 0, MidpointRounding.AwayFromZero) - nCurrentEmpErCPF;

                    if (_TORMENEX_ENABLED && _CPF_20_PERCENT)
                    {
                        if (CPF_Wage >= 1.0 && (CYCLE == "B" || CYCLE == "S"))
                        {
                            EmployeeCPF_Pay = GetCPFWage("E") * EmpEe_CPF_Percentage * -1;
                            if (EmployeeCPF_Pay < 0)
                                EmployeeCPF_Pay = Math.Floor(Math.Abs(EmployeeCPF_Pay) * nDivider) * -1 - nCurrentEmpEeCPF;
                            else
                                EmployeeCPF_Pay = Math.Floor(EmployeeCPF_Pay * nDivider) - nCurrentEmpEeCPF;
                        }
                        else
                            EmployeeCPF_Pay = -1 * (nCurrentEmpEeCPF);
                    }
                    else
                        EmployeeCPF_Pay = -1 * (nCurrentEmpEeCPF);

                }
                else
                {
                    if (EmpEr_CPF_Percentage != 0)
                        EmployerCPF_Pay = (CPF_Wage - MinusWages_Er) * EmpEr_CPF_Percentage;

                    EmployeeCPF_Pay = Math.Round(EmployeeCPF_Pay, 3, MidpointRounding.AwayFromZero);
                    EmployerCPF_Pay = Math.Round(EmployerCPF_Pay, 3, MidpointRounding.AwayFromZero);

                    EmployerCPF_Pay = Math.Round(EmployerCPF_Pay * nDivider, 0, MidpointRounding.AwayFromZero) - nCurrentEmpErCPF;

                    if (_TORMENEX_ENABLED && _CPF_20_PERCENT)
                    {
                        if (CPF_Wage >= 1.0 && (CYCLE == "B" || CYCLE == "S"))
                        {
                            EmployeeCPF_Pay = GetCPFWage("E") * EmpEe_CPF_Percentage * -1;
                            if (EmployeeCPF_Pay < 0)
                                EmployeeCPF_Pay = Math.Floor(Math.Abs(EmployeeCPF_Pay) * nDivider) * -1 - nCurrentEmpEeCPF;
                            else
                                EmployeeCPF_Pay = Math.Floor(EmployeeCPF_Pay * nDivider) - nCurrentEmpEeCPF;
                        }
                        else
                            EmployeeCPF_Pay = -1 * (nCurrentEmpEeCPF);
                    }
                    else
                        EmployeeCPF_Pay = -1 * (nCurrentEmpEeCPF);
                }

            }
            else
            {
                // Groups below 1, outside MPF and FIX, owe no employer amount, and the employee
                // amount follows the same flag and cycle rule as group 1.
                if (_TORMENEX_ENABLED && _CPF_20_PERCENT)
                {
                    if (CPF_Wage >= 1.0 && (CYCLE == "B" || CYCLE == "S"))
                    {
                        EmployeeCPF_Pay = GetCPFWage("E") * EmpEe_CPF_Percentage * -1;
                        if (EmployeeCPF_Pay < 0)
                            EmployeeCPF_Pay = Math.Floor(Math.Abs(EmployeeCPF_Pay) * nDivider) * -1 - nCurrentEmpEeCPF;
                        else
                            EmployeeCPF_Pay = Math.Floor(EmployeeCPF_Pay * nDivider) - nCurrentEmpEeCPF;
                    }
                    else
                        EmployeeCPF_Pay = -nCurrentEmpEeCPF;
                }
                else
                    EmployeeCPF_Pay = -nCurrentEmpEeCPF;

                EmployerCPF_Pay = -nCurrentEmpErCPF;
            }
        }
        //end of CALCULATE CPF
    }
}
