using System;
using System.Collections.Generic;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.BusinessLogic;

namespace Lorrerex.PayrollCore.Core
{
    /// <summary>
    /// The CPF contribution of the Singapore fund groups this stage still works out (a worker
    /// converting from levy to PR), the CPF stage's own calculation with this class's fields.
    /// This stage keeps no age-band change and no variable service code, so those CPF steps
    /// have nothing to do here; the BONUSP shares go to the year-to-date row.
    /// </summary>
    public partial class MAL_EPF
    {
        private bool USE_OLDCPF = false;
        private double BONUSP = 0;
        private double BONUSPEE = 0;
        private double BONUSPER = 0;

        protected void CalculateCPF()
        {
            bool IsExcessCPF = false;
            double AgeBandChangeErPercent = 0, AgeBandChangeEePercent = 0;
            nExcess_Ee = 0;
            nExcess_Er = 0;
            dCPFMax = 0;
            sLastCPFCeiling = "F";
            nCPFAWCap = 0;
            dLimit = 0;
            dLimit2 = 0;
            nTmpValue = 0;
            nTmpValue2 = 0;
            nYTDOWWage = 0;
            nYTDAWWage = 0;
            nMaxCPFWage = 0;
            nCPFAWCeiling = 0;
            _CPFMAX d = new _CPFMAX(CONNECTIONS, TRANSACTIONS);
            // dCPFMax is looked up per employee and calendar year (first four characters of PERIOD,
            // e.g. "202403" gives "2024"); if no row exists it stays 0.
            if (d.LoadByKey(EMPCODE, PERIOD.Substring(0, 4)))
            {
                dCPFMax = d.CPFMAX;
            }

            d = null;
            // Derives the ordinary-wage limit from the maximum employee contribution. A percentage
            // above 1 is read as a whole-number rate, e.g. Max_CPF2 1200 at 20 gives 1200 * 100 /
            // 20 = 6000; at 0.2 it gives 1200 / 0.2 = 6000. Both are then scaled by nMultiplier.
            if (Max_CPF2 > 0 && EmpEe_CPF_Percentage != 0)
            {
                if (EmpEe_CPF_Percentage > 1d)
                    dLimit = Max_CPF2 * 100d / EmpEe_CPF_Percentage * nMultiplier;
                else
                    dLimit = Max_CPF2 / EmpEe_CPF_Percentage * nMultiplier;
            }
            else
            {
                dLimit = GetCPFParameter("OWLIMIT") * nMultiplier;
            }

            // Except for MPF, the limit is never allowed below the period's OWLIMIT parameter.
            if (Fund_Levy != "MPF" && dLimit < GetCPFParameter("OWLIMIT"))
                dLimit = GetCPFParameter("OWLIMIT") * nMultiplier;

            // PERIOD is compared as a yyyymm integer, so it must be six digits; a non-numeric
            // PERIOD throws here.
            if (Convert.ToInt32(PERIOD) >= Convert.ToInt32("200401"))
            {
                if (Is_Malaysia_Payroll == "T" || Is_Malaysia_Payroll == "S")
                    GetYTDCPF2004();
                else
                    GetYTDCPF2004OLD();
                bApplyCeiling = true;
                // Builds yyyymm from dateLast_Payment_Date so it can be compared with PERIOD as an
                // integer, e.g. March 2024 gives 202403.
                if (Convert.ToInt32(dateLast_Payment_Date.Year + dateLast_Payment_Date.Month.ToString().PadLeft(2, '0')) >= Convert.ToInt32(PERIOD)) // when last payment period is not earlier than current period
                {
                    // apply ceiling limit automatically
                }
                else if (Hired_Date.Year == nYear) // new hired in the current year
                {
                    // For hires in the current year the ceiling only applies when a backdated case
                    // is found or the period is December.
                    bApplyCeiling = false;
                    if (CheckBackCPF201109())
                        bApplyCeiling = true;
                    else if (PERIOD.Substring(4, 2) == "12")
                        bApplyCeiling = true;
                }
            }
            else
            {
                if (Is_Malaysia_Payroll == "T" || Is_Malaysia_Payroll == "S")
                    GetYTDCPF();
                else
                    GetYTDCPFOld();
            }

            // A flag of "N" always turns the ceiling off, whatever the branches above decided.
            if (Is_Malaysia_Payroll == "N")
                bApplyCeiling = false;
            // Both wage terms are scaled by nMultiplier, so the AW ceiling below is compared in
            // the same scaled units.
            nCPFAWWage_Sub_Ceiling = CPFAW_Wage * nMultiplier + nCurrentAWWage * nMultiplier;
            nCPFAWWage_Sub_Ceiling = nCPFAWWage_Sub_Ceiling;
            try
            {
                // MPF and FIX funds skip the AW ceiling entirely. A negative AW amount is also
                // left uncapped, and a ceiling of zero or less removes all AW.
                if (Fund_Levy == "MPF" || Fund_Levy == "FIX")
                {
                }
                // continue
                else if ((bApplyCeiling || Hired_Date.Year == int.Parse(PERIOD.Substring(0, 4))) && nCPFAWWage_Sub_Ceiling != 0) // check for allowance wages exceed cpf ceiling after updated YTD
                {
                    if (nCPFAWWage_Sub_Ceiling < 0)
                    {
                    }             // continue on
                    else if (nCPFAWCeiling <= 0)
                    {
                        nCPFAWWage_Sub_Ceiling = 0;
                    }
                    else if (nCPFAWWage_Sub_Ceiling > nCPFAWCeiling * nMultiplier)
                    {
                        nCPFAWWage_Sub_Ceiling = nCPFAWCeiling * nMultiplier;
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("CalculateCPF/PERIOD data error. Cpf.cs(ln:6429). " + e.Message);
            }

            nTmpValue = CPFOrd_Wage + CPFAW_Wage;
            // The excess and shortfall handling below runs only when the ceiling applies, the fund
            // is neither MPF nor FIX, and the period is backdated, a December, a termination
            // month, or paid after termination.
            if (!bApplyCeiling)
            {
            }

            else if (sLastCPFCeiling == "Y")
            {
            }
            // continue
            else if (Fund_Levy == "MPF" || Fund_Levy == "FIX")
            {
            }          //continue
            else if (CheckBackCPF201109() || PERIOD.Substring(4, 2) == "12" || (Termination_Date >= PeriodStartDate && Termination_Date <= PeriodEndDate) || (dateLast_Payment_Date >= PeriodStartDate && Termination_Date < PeriodStartDate)) // CASE: tax/cpf backdated in dec , always not cap the backdated classes
            {
                IsExcessCPF = false;
                nYTDActAWWage_200701 = 0;
                nVariance = nYTDAWWage - nYTDActAWWage;
                // A variance of 1 to 3 either way is treated as no variance. Anything under 1 is
                // kept as it is.
                if (Math.Abs(nVariance) >= 1 && Math.Abs(nVariance) <= 3)  // differences of 1 to 3 dollars are treated as no variance
                {
                    nVariance = 0;
                }
                // if emp's cpf ytd exceeds cpfmax, adjust cpf related wage where nCPFMaxBalance amount is found
                // Note: additional ow,aw need to adjust down to 0 if dCPFMax reached so as to stop contribution to cpf if yes else adjust to the additional ow,aw wage to get the cpf max balance amount is achieved
                if (nCPFAWWage_Sub_Ceiling > 0 && nVariance > 0)
                {
                    // Remaining headroom under the yearly cap, e.g. dCPFMax 102000 with 95000
                    // actual AW year to date gives 7000.
                    nCPFMaxBalance = dCPFMax - nYTDActAWWage;
                    if (nVariance >= nCPFMaxBalance)
                    {
                        // if after backdated over cpf max then no ytd can be found on aw wages
                        nCPFAWWage_Sub_Ceiling = 0;
                    }
                    else if (nVariance != 0 && nCPFAWWage_Sub_Ceiling + nVariance >= nCPFMaxBalance)
                    {
                        // Trims current AW so that variance plus AW just fills the headroom, e.g.
                        // balance 7000 with variance 2000 lets through 5000. The trim only ever
                        // lowers the AW, never raises it.
                        nTmp_nCPFAWWage_Sub_Ceiling = nCPFMaxBalance - nVariance;
                        if (nTmp_nCPFAWWage_Sub_Ceiling <= nCPFAWWage_Sub_Ceiling)
                            nCPFAWWage_Sub_Ceiling = nTmp_nCPFAWWage_Sub_Ceiling;
                        nCPFMaxBalance = nVariance;
                    }
                    // then cap the contribution
                    else if (nCPFMaxBalance > nCPFAWWage_Sub_Ceiling || USE_OLDCPF)
                    {
                        if (nVariance >= nCPFMaxBalance)
                            nCPFAWWage_Sub_Ceiling = 0;
                        else
                        {
                            if (nVariance != 0 && nCPFAWWage_Sub_Ceiling + nVariance >= nCPFMaxBalance)
                            {
                                nTmp_nCPFAWWage_Sub_Ceiling = nCPFMaxBalance - nVariance;
                                if (nTmp_nCPFAWWage_Sub_Ceiling <= nCPFAWWage_Sub_Ceiling)
                                    nCPFAWWage_Sub_Ceiling = nTmp_nCPFAWWage_Sub_Ceiling;
                                nCPFMaxBalance = nVariance;
                            }
                            else
                                nCPFMaxBalance = nCPFMaxBalance - nCPFAWWage_Sub_Ceiling;
                        }

                        // A zero balance cannot go through the contribution formula. The AW is
                        // parked in nVariance and the AW wage is zeroed, so no AW contribution is
                        // computed.
                        if (nCPFMaxBalance == 0) // as 0 cannot do calculation in computewithdifferentrateformula, then aw wages should be adjusted back to original and contributions will not be calculated.
                        {
                            nVariance = nCPFAWWage_Sub_Ceiling;
                            nCPFAWWage_Sub_Ceiling = 0;
                            nCPFMaxBalance = nVariance;
                        }
                    }
                    else
                    {
                        nCPFAWWage_Sub_Ceiling = nCPFMaxBalance;
                        nVariance = 0;
                    }
                }
                else
                    nCPFMaxBalance = dCPFMax - nYTDActAWWage;

                // Variance rounded to two decimals decides whether the shortfall branch runs.
                double @is;
                @is = LibObj.FormatFloat(nVariance, "0.00");
                nTmpValue = CPFOrd_Wage + CPFAW_Wage;
                nTmpValue2 = CPFOrd_Wage;
                // A negative balance means contributions already exceed dCPFMax. Flags "S" and "T"
                // only log a refund message and clear IsExcessCPF; the auto-adjust case keeps the
                // flag set.
                if (nCPFMaxBalance < 0)
                {
                    IsExcessCPF = true;
                    if (Is_Malaysia_Payroll == "S")
                    {
                        _MESSAGELOG log = new _MESSAGELOG(CONNECTIONS, TRANSACTIONS);
                        log.AddNew();
                        log.MSG = "Employee#:" + EMPCODE + ", Excess CPF Contribution! please submit CPF refund application.";
                        log.MSG_ID = 0;
                        log.PAGE = "CPF.CS";
                        log.PERIOD = PERIOD;
                        log.TRANSTAMP = DateTime.Now;
                        log.CYCLE = CYCLE;
                        log.TABLE_NAME = "";
                        log.TRANSTYPE = "PROCESS";
                        log.Save(1);
                        IsExcessCPF = false;
                    }       // excess contribution is refunded
                    else if (CPFOrd_Wage + nCPFMaxBalance >= 0)
                    {
                        _MESSAGELOG log = new _MESSAGELOG(CONNECTIONS, TRANSACTIONS);
                        log.AddNew();
                        log.MSG = "Employee#:" + EMPCODE + ", Excess Additional Wages : Auto adjustment is enabled,[" + (nCPFMaxBalance * -1).ToString() + "]";
                        log.MSG_ID = 0;
                        log.PAGE = "CPF.CS";
                        log.PERIOD = PERIOD;
                        log.TRANSTAMP = DateTime.Now;
                        log.CYCLE = CYCLE;
                        log.TABLE_NAME = "";
                        log.TRANSTYPE = "PROCESS";
                        log.Save(1);
                        nVariance = 0;
                        nCPFAWWage_Sub_Ceiling = 0;
                        nTmp_nCPFAWWage_Sub_Ceiling = 0;
                        if (AgeBandChangeErPercent > 0 || AgeBandChangeEePercent > 0)
                            CPFOrd_Wage = GetOWLIMIT(CPFOrd_Wage);
                        else
                            CPFOrd_Wage = GetOWLIMIT(CPFOrd_Wage) + nCPFMaxBalance;
                    }
                    else if (Is_Malaysia_Payroll == "T")
                    {
                        _MESSAGELOG log = new _MESSAGELOG(CONNECTIONS, TRANSACTIONS);
                        log.AddNew();
                        log.MSG = "Employee#:" + EMPCODE + ", Excess CPF Contribution! please submit CPF refund application.";
                        log.MSG_ID = 0;
                        log.PAGE = "CPF.CS";
                        log.PERIOD = PERIOD;
                        log.TRANSTAMP = DateTime.Now;
                        log.CYCLE = CYCLE;
                        log.TABLE_NAME = "";
                        log.TRANSTYPE = "PROCESS";
                        log.Save(1);
                        IsExcessCPF = false;
                    }
                }
                else if (@is > 0 && nCPFMaxBalance > 0) // cpf ytd < cpfmax but cpf ytd > ytd actual wages
                {
                    // A non-empty sErr_Code later forces the shortfall recalculation and keeps the
                    // early return below from firing.
                    sErr_Code = "CPF contribution is adjusted due to dCPFMax shortfall, please verify the CPF contributions.";
                    _MESSAGELOG log = new _MESSAGELOG(CONNECTIONS, TRANSACTIONS);
                    log.AddNew();
                    log.MSG = "Employee#:" + EMPCODE + " " + sErr_Code;
                    log.MSG_ID = 0;
                    log.PAGE = "CPF.CS";
                    log.PERIOD = PERIOD;
                    log.TRANSTAMP = DateTime.Now;
                    log.CYCLE = CYCLE;
                    log.TABLE_NAME = "";
                    log.TRANSTYPE = "PROCESS";
                    log.Save(1);
                    if (nCPFMaxBalance <= nVariance)
                        nYTDActAWWage_200701 = nCPFMaxBalance;
                    else
                        nYTDActAWWage_200701 = nVariance;
                    if (nCPFAWWage_Sub_Ceiling > 0)
                        nCPFAWCap = nCPFAWWage_Sub_Ceiling * nMultiplier + nYTDActAWWage_200701;
                    else
                        nCPFAWCap = nYTDActAWWage_200701;
                    nVariance = 0;
                }
            }

            else if (CPF_Wage <= 0 && nCurrentOWWage + nCurrentAWWage <= 0 && CPFAW_Wage <= 0)
                return;

            // MPF/FIX take OW plus AW without the limit. Otherwise prorated OW is capped at dLimit
            // when CPFGroup is 2 or more. If the group fits neither branch, CPF_Wage keeps its
            // earlier value.
            if (Fund_Levy == "MPF" || Fund_Levy == "FIX")
                CPF_Wage = CPFOrd_Wage * nMultiplier + nCurrentOWWage * nMultiplier + nCPFAWWage_Sub_Ceiling;
            else if (CPFOrd_Wage * nMultiplier * nProrate_CPFOW_Factor + nCurrentOWWage * nMultiplier * nProrate_CPFOW_Factor >= dLimit && CPFGroup >= 2)
                CPF_Wage = dLimit + nCPFAWWage_Sub_Ceiling;
            else if (CPFOrd_Wage * nMultiplier * nProrate_CPFOW_Factor + nCurrentOWWage * nMultiplier * nProrate_CPFOW_Factor < dLimit && CPFGroup >= 1)
                CPF_Wage = CPFOrd_Wage * nMultiplier * nProrate_CPFOW_Factor + nCurrentOWWage * nMultiplier * nProrate_CPFOW_Factor + nCPFAWWage_Sub_Ceiling;
            // Prorated OW is rounded to cents before the unprorated AW is added.
            if (nProrate_CPFOW_Factor != 1)
                nTmp_nCPFOrdWage = LibObj.FltRound((nCurrentOWWage + CPFOrd_Wage) * nProrate_CPFOW_Factor, 2) + (nCurrentAWWage + CPFAW_Wage);
            // Monthly cycles scale the parameter wage by nMultiplier; other cycles pass it
            // unscaled.
            if (CYCLE == "M")
            {
                if (nTmp_nCPFOrdWage != 0 && nProrate_CPFOW_Factor != 1)
                    CheckCPFParaNewCPF2(nTmp_nCPFOrdWage * nMultiplier);
                else
                    CheckCPFParaNewCPF2((nTmpValue + nCurrentAWWage + nCurrentOWWage) * nMultiplier * nProrate_CPFOW_Factor);
            }
            else   // non-monthly cpf parameter
            {
                if (nTmp_nCPFOrdWage != 0 && nProrate_CPFOW_Factor != 1)
                    CheckCPFParaNewCPF2(nTmp_nCPFOrdWage);
                else
                    CheckCPFParaNewCPF2(((nTmpValue + nCurrentAWWage + nCurrentOWWage) * nProrate_CPFOW_Factor));
            }
            IsCPF_Adjusted = false;
            nOriginalCPFWage = 0;
            // From 200701, a total wage under 1500 whose AW was cut by the ceiling is rebuilt from
            // the raw OW and AW, and the capped figure is kept in nOriginalCPFWage.
            if (Convert.ToInt32(PERIOD) >= Convert.ToInt32("200701") && CPF_Wage < 1500 && CPF_Wage > 0 && nCPFAWWage_Sub_Ceiling != (CPFAW_Wage + nCurrentAWWage) * nMultiplier && CPFAW_Wage + nCurrentAWWage > 0 && nProrate_CPFOW_Factor == 1)
            {
                IsCPF_Adjusted = true;
                // Adjust cpfwage below 1500
                nOriginalCPFWage = CPF_Wage;
                CPF_Wage = nCurrentOWWage + CPFOrd_Wage + CPFAW_Wage + nCurrentAWWage;
            }

            string STERMINATION_DATE;
            // do not apply cap for cpfwage which backdate their income after termination, only Do for salary
            STERMINATION_DATE = Termination_Date.Year + Termination_Date.Month.ToString().PadLeft(2, '0');
            try
            {
                // For pay after termination, when the yearly cap is used up, the wage is limited
                // to the OWAW parameter less year-to-date OW and AW. The 01/01/1900 date marks no
                // termination.
                if (dCPFMax - nCPFAWWage_Sub_Ceiling - nYTDActAWWage <= 0 && dateLast_Payment_Date > Termination_Date && int.Parse(STERMINATION_DATE) < int.Parse(PERIOD) && Termination_Date != DateTime.Parse("01/01/1900")) // cpf is over due and emp not has contribution for longer
                {
                    nTmpWage = GetCPFParameter("OWAW") - (nYTDOWWage + nYTDActAWWage);
                    if (nTmpWage < 0)
                    {
                    }
                    else if (CPF_Wage > nTmpWage)
                    {
                        CPF_Wage = nTmpWage;
                        CPFOrd_Wage = nTmpWage;
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("CalculateCPF/PERIOD data error. Cpf.cs(ln:6605). " + e.Message);
            }

            // Stops with nothing to contribute, unless a shortfall message is pending.
            if (CPF_Wage <= 0 && nCurrentAWWage + nCurrentOWWage == 0 && CPFAW_Wage <= 0 && (sErr_Code == null || sErr_Code.Trim() == string.Empty))
                return;
            nMaxCPFWage = CPF_Wage;
            // With voluntary contributions excluded, the voluntary rates and the current
            // contribution amounts are zeroed.
            if (sIncludeVoluntory == "N")
            {
                EmpEe_CPFVOL_Percentage = 0;
                EmpEr_CPFVOL_Percentage = 0;
                EmpEr_CPF_Percentage = EmpEr_CPF_Percentage;
                EmpEe_CPF_Percentage = EmpEe_CPF_Percentage;
                nCurrentEmpEeCPF = 0;
                nCurrentEmpErCPF = 0;
            }
            try
            {
                // Up to 200706 the voluntary rates are added as they stand, and the employer also
                // takes the employee's voluntary rate. Later periods divide them by 100 first. The
                // rates are changed in place, so this method must run once per calculation.
                if (int.Parse(PERIOD) <= int.Parse("200706"))
                {
                    EmpEr_CPF_Percentage = EmpEr_CPF_Percentage + EmpEr_CPFVOL_Percentage + EmpEe_CPFVOL_Percentage;
                    EmpEe_CPF_Percentage = EmpEe_CPF_Percentage + EmpEe_CPFVOL_Percentage;
                    Get_CPF_Contribution();
                }
                else
                {
                    EmpEr_CPF_Percentage = EmpEr_CPF_Percentage + EmpEr_CPFVOL_Percentage / 100;
                    EmpEe_CPF_Percentage = EmpEe_CPF_Percentage + EmpEe_CPFVOL_Percentage / 100;
                    Get_CPF_NewContribution();
                }

                // Bonus Adjustment - Calc CPF for Bonus actual amount include CPFmax Balance
                _P_HTRX pHtrx = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
                double BONUSP = 0;
                // BONUSP rows are run through the contribution formula on their own as pure AW.
                // Every field the formula reads or writes is saved first and restored afterwards,
                // so the main result is left unchanged and only BONUSPEE and BONUSPER get the
                // bonus amounts.
                if (pHtrx.LoadByKeyStartWithBonusp(PERIOD, CYCLE, EMPCODE, "BONUSP%", "ALLOW", TRIAL_RAN))
                {
                    double NEMPLOYEECPFPAY;
                    double NEMPLOYERCPFPAY;
                    double NORECEMPEECPF;
                    double NORECEMPERCPF;
                    double NORECCPFWAGE;
                    double NORECCPFORDWAGE;
                    double NORECCURRENTOWWAGE;
                    double NORECCPFAWWAGE_SUB_CEILING;
                    for (int i = 0, loopTo = pHtrx.RowCount - 1; i <= loopTo; i++)
                    {
                        BONUSP = BONUSP + pHtrx.AMT_EE;
                        pHtrx.MoveNext()  ;
                    }
                    NEMPLOYEECPFPAY = EmployeeCPF_Pay;
                    NEMPLOYERCPFPAY = EmployerCPF_Pay;
                    NORECEMPEECPF = nCurrentEmpEeCPF;
                    NORECEMPERCPF = nCurrentEmpErCPF;
                    NORECCPFWAGE = CPF_Wage;
                    NORECCPFORDWAGE = CPFOrd_Wage;
                    NORECCURRENTOWWAGE = nCurrentOWWage;
                    NORECCPFAWWAGE_SUB_CEILING = nCPFAWWage_Sub_Ceiling;
                    nCurrentEmpEeCPF = 0;
                    nCurrentEmpErCPF = 0;
                    CPF_Wage = BONUSP;
                    CPFOrd_Wage = 0;
                    nCurrentOWWage = 0;
                    nCPFAWWage_Sub_Ceiling = BONUSP;
                    Get_CPF_NewContribution();
                    this.BONUSP = BONUSP;
                    BONUSPEE = EmployeeCPF_Pay;
                    BONUSPER = EmployerCPF_Pay;
                    EmployeeCPF_Pay = NEMPLOYEECPFPAY;
                    EmployerCPF_Pay = NEMPLOYERCPFPAY;
                    nCurrentEmpEeCPF = NORECEMPEECPF;
                    nCurrentEmpErCPF = NORECEMPERCPF;
                    CPF_Wage = NORECCPFWAGE;
                    CPFOrd_Wage = NORECCPFORDWAGE;
                    nCurrentOWWage = NORECCURRENTOWWAGE;
                    nCPFAWWage_Sub_Ceiling = NORECCPFAWWAGE_SUB_CEILING;
                }
            }
            catch (Exception e)
            {
                throw new Exception("Get_CPF_Contribution()/PERIOD data error. Cpf.cs(ln:6641). " + e.Message);
            }

            // ProcessCPFAMT may change PERIOD, so it is saved and restored around the call. The
            // excess amounts are then added back onto the recalculated contributions.
            if (sErr_Code != null && sErr_Code.Trim() != "")
            {
                // if emp has cpf adjusted due to shortfall of dCPFMax, then new cpf amount would be needed for diff reading
                nCPF_Ee = EmployeeCPF_Pay;
                nCPF_Er = EmployerCPF_Pay;
                // if emp as cpf adjusted, need update hdr, reset correct add_wages and cpfwage and not to calc cpf contribution again and insert cpf bal amount for other reading in payslip
                OldPeriod = PERIOD;
                ProcessCPFAMT(PERIOD, CPFGroup + "", CFund, PERIOD);
                PERIOD = OldPeriod;
                Calculate_CPF_ShortFall();
                // Update employer and employee contribution to hdr
                EmployeeCPF_Pay = nCPF_Ee + nExcess_Ee;
                EmployerCPF_Pay = nCPF_Er + nExcess_Er;
                UpdateProcessCPFAMT();
            }

            // For the excess case the AW base becomes the (negative) balance, so the AW split
            // below comes out as a reversal.
            if (IsExcessCPF)
            {
                nCPFAWWage_Sub_Ceiling = nCPFMaxBalance;
            }            // cpf bal amt excess as newly hired
            if (AgeBandChangeErPercent > 0 || AgeBandChangeEePercent > 0)
            {
                nCPFAWWage_Sub_Ceiling = nCPFAWWage_Sub_Ceiling * nDivider;
                nAWCPFEmpEe = nCPFAWWage_Sub_Ceiling * AgeBandChangeEePercent;
                // Employee amounts are stored negative and rounded toward zero: 123.7 gives -123,
                // and -50.2 gives 50.
                if (nAWCPFEmpEe < 0)
                    nAWCPFEmpEe = Math.Floor(Math.Abs(nAWCPFEmpEe));
                else
                    nAWCPFEmpEe = Math.Floor(nAWCPFEmpEe) * -1;
                // The employer AW is the total rate on AW, rounded, less the employee share
                // (added, since the employee share is negative). E.g. 1000 at 17% + 20% gives 370
                // - 200 = 170.
                nAWCPFEmpEr = nCPFAWWage_Sub_Ceiling * (AgeBandChangeErPercent + AgeBandChangeEePercent);
                nAWCPFEmpEr = LibObj.FltRound(nAWCPFEmpEr, 0)+ nAWCPFEmpEe;
                EmployeeCPF_Pay = EmployeeCPF_Pay + nAWCPFEmpEe;
                EmployerCPF_Pay = EmployerCPF_Pay + nAWCPFEmpEr;
                // With no ordinary wage, any OW part is moved into AW so that nothing is reported
                // as OW.
                if (CPFOrd_Wage == 0 && nOWCPFEmpEr != 0)
                {
                    nAWCPFEmpEr = nAWCPFEmpEr + nOWCPFEmpEr;
                    nOWCPFEmpEr = 0;
                }
                if (CPFOrd_Wage == 0 && nOWCPFEmpEe != 0)
                {
                    nAWCPFEmpEe = nAWCPFEmpEe + nOWCPFEmpEe;
                    nOWCPFEmpEe = 0;
                }

                if (EmployerCPF_Pay == 0 && EmployeeCPF_Pay == 0)
                {
                    nCPFAWWage_Sub_Ceiling = 0;
                    nCPFMaxBalance = 0;
                }
            }
            else
            {
                // Actual AW already contributed is taken off before the split.
                nCPFAWWage_Sub_Ceiling = nCPFAWWage_Sub_Ceiling * nDivider - nActAWWage;
                nAWCPFEmpEe = nCPFAWWage_Sub_Ceiling * EmpEe_CPF_Percentage;
                if (nAWCPFEmpEe < 0)
                    nAWCPFEmpEe = Math.Floor(Math.Abs(nAWCPFEmpEe));     // calc aw ee cpf amt without ow amt
                else
                    nAWCPFEmpEe = Math.Floor(nAWCPFEmpEe) * -1;
                // When OW reaches the limit, the OW employee part is fixed at the maximum employee
                // contribution and AW takes the rest.
                if (CPFOrd_Wage >= Math.Floor(dLimit))
                {
                    nOWCPFEmpEe = Math.Floor(Max_CPF2) * -1;      // get ow amt without emp
                    nAWCPFEmpEe = EmployeeCPF_Pay - nOWCPFEmpEe;
                }
                else
                    nOWCPFEmpEe = EmployeeCPF_Pay - nAWCPFEmpEe;   // get ow amt without emp

                nAWCPFEmpEr = nCPFAWWage_Sub_Ceiling * (EmpEr_CPF_Percentage + EmpEe_CPF_Percentage);
                nAWCPFEmpEr = LibObj.FltRound(nAWCPFEmpEr, 0)+ nAWCPFEmpEe;
                nOWCPFEmpEr = EmployerCPF_Pay - nAWCPFEmpEr;
                if (CPFOrd_Wage == 0 && nOWCPFEmpEr != 0)
                {
                    nAWCPFEmpEr = nAWCPFEmpEr + nOWCPFEmpEr;
                    nOWCPFEmpEr = 0;
                }
                if (CPFOrd_Wage == 0 && nOWCPFEmpEe != 0)
                {
                    nAWCPFEmpEe = nAWCPFEmpEe + nOWCPFEmpEe;
                    nOWCPFEmpEe = 0;
                }
            }

            // CPF_Wage is restored to the uncapped OW + AW total that was captured earlier; the
            // capped values were only needed for the contribution.
            CPF_Wage = nTmpValue;
            if (IsExcessCPF)
                CPFOrd_Wage = nTmpValue2;
            nTmpValue2 = 0;
        }
		/// <summary>
		/// This saves one contribution record keyed by run period, employee and the period it
		/// applies to. If the record exists it is updated, and its stored OW and AW wages are kept;
		/// a new record starts them at zero.
		/// </summary>
		protected void ProcessCPFAMT(string PERIOD, string CPFGROUP, string FUND, string CCPFPERIOD)
		{
			var TCPFTRX = new _CPFTRX(CONNECTIONS, TRANSACTIONS);

			if (LibObj == null)
				LibObj = new Library();

			if (!TCPFTRX.LoadByKey(PERIOD, EMPCODE, CCPFPERIOD))
			{
				TCPFTRX.AddNew();
				TCPFTRX.PPERIOD = PERIOD;
				TCPFTRX.PERIOD = CCPFPERIOD;
				TCPFTRX.EMPCODE = EMPCODE;
				TCPFTRX.CPFOWWAGE = 0d;
				TCPFTRX.CPFAWWAGE = 0d;
			}
			else
			{
				TCPFTRX.PPERIOD = PERIOD;
				TCPFTRX.PERIOD = CCPFPERIOD;
				TCPFTRX.EMPCODE = EMPCODE;
				TCPFTRX.CPFOWWAGE = TCPFTRX.CPFOWWAGE;
				TCPFTRX.CPFAWWAGE = TCPFTRX.CPFAWWAGE;
			}

			TCPFTRX.ACTUAL_AW_PAID = nCPFAWWage_Sub_Ceiling;
			TCPFTRX.CPFWAGE = CPF_Wage;
			TCPFTRX.CPFGROUP = CPFGROUP;
			TCPFTRX.FUND_LEVY = FUND;

			// Fund code "S" is stored as CLASS1.
			if (FUND == "S") // refer to self-employed from income tax
				TCPFTRX.FUND_LEVY = "CLASS1";

			TCPFTRX.AGE = AGEOFEMPLOYEE;
			// Rates are held as fractions but stored as percentages, so 0.17 is saved as 17.
			TCPFTRX.CPF_RATE_EE = EmpEe_CPF_Percentage * 100d;
			TCPFTRX.CPF_RATE_ER = EmpEr_CPF_Percentage * 100d;
			// The formula text joins the employee and employer lines with an HTML break, so it is
			// meant to be shown as HTML.
			TCPFTRX.FORMULA = "[CPF Wages$] " + LibObj.FormatFloat(CPF_Wage, "0.00").ToString() + " x [EE Rate%]" + LibObj.FormatFloat(TCPFTRX.CPF_RATE_EE, "0.00").ToString() + " = [Employee Contribution$] " + LibObj.FormatFloat(EmployeeCPF_Pay, "0.00").ToString() + "<br />";
			TCPFTRX.FORMULA = TCPFTRX.FORMULA + "[CPF Wages$] " + LibObj.FormatFloat(CPF_Wage, "0.00").ToString() + " x [ER Rate%]" + LibObj.FormatFloat(TCPFTRX.CPF_RATE_ER, "0.00").ToString() + " = [Employer Contribution$] " + LibObj.FormatFloat(EmployerCPF_Pay, "0.00").ToString();
			TCPFTRX.CPFEE = EmployeeCPF_Pay;
			TCPFTRX.CPFER = EmployerCPF_Pay;
			TCPFTRX.Save();
		}

		/// <summary>
		/// This refreshes every record of the current run period with the year-to-date OW and AW
		/// wages of the period each record applies to.
		/// </summary>
		protected void UpdateProcessCPFAMT()
		{
			double NSUMCPFAW = 0d;
			double NSUMCPFOW = 0d;
			double NSUMACTUAL_AW_PAID = 0d;

			var TCPFTRX = new _CPFTRX(CONNECTIONS, TRANSACTIONS);
			var TYTDEMPL = new _MY_YTDEMPL(CONNECTIONS, TRANSACTIONS);

			var strCPFColumns = new List<string>();
			{
				strCPFColumns.Add("CPFOWWAGE");
				strCPFColumns.Add("CPFAWWAGE");
				strCPFColumns.Add("ACTUAL_AW_PAID");
			}

			if (TCPFTRX.LoadByKey(PERIOD, EMPCODE))
			{
				for (var I = 0; I < TCPFTRX.RowCount; I++)
				{
					// The totals are reset for each record, so one period's wages never carry into
					// the next.
					NSUMCPFOW = 0d;
					NSUMCPFAW = 0d;
					NSUMACTUAL_AW_PAID = 0d;

					TCPFTRX.PERIOD = TCPFTRX.PERIOD;
					TCPFTRX.EMPCODE = TCPFTRX.EMPCODE;
					TCPFTRX.PPERIOD = TCPFTRX.PPERIOD;
					TCPFTRX.CPFWAGE = TCPFTRX.CPFWAGE;
					TCPFTRX.CPFGROUP = TCPFTRX.CPFGROUP;
					TCPFTRX.FUND_LEVY = TCPFTRX.FUND_LEVY;

					if (TYTDEMPL.LoadNearest(EMPCODE, TCPFTRX.PERIOD))
					{
						TYTDEMPL.Rewind();
						for (var J = 0; J < TYTDEMPL.RowCount; J++)
						{
							if (TYTDEMPL.PERIOD != TCPFTRX.PERIOD)
							{
								TYTDEMPL.MoveNext();
							}
							else
							{
								NSUMCPFOW = NSUMCPFOW + TYTDEMPL.CPFOWWAGE;
								NSUMCPFAW = NSUMCPFAW + TYTDEMPL.CPFAWWAGE;
								NSUMACTUAL_AW_PAID = NSUMACTUAL_AW_PAID + TYTDEMPL.ACTUAL_AW_PAID;
								TYTDEMPL.MoveNext();
							}
						}
					}

					TCPFTRX.AGE = TCPFTRX.AGE;
					TCPFTRX.CPF_RATE_EE = TCPFTRX.CPF_RATE_EE;
					TCPFTRX.CPF_RATE_ER = TCPFTRX.CPF_RATE_ER;
					TCPFTRX.FORMULA = TCPFTRX.FORMULA;
					TCPFTRX.CPFEE = TCPFTRX.CPFEE;
					TCPFTRX.CPFER = TCPFTRX.CPFER;
					TCPFTRX.CPFOWWAGE = NSUMCPFOW;
					TCPFTRX.CPFAWWAGE = NSUMCPFAW;

					TCPFTRX.ACTUAL_AW_PAID = TCPFTRX.ACTUAL_AW_PAID;
					// The actual AW paid is replaced only on back-period records. The current
					// period keeps the value ProcessCPFAMT wrote.
					if (TCPFTRX.PERIOD != PERIOD)
						TCPFTRX.ACTUAL_AW_PAID = NSUMACTUAL_AW_PAID;

					TCPFTRX.Save();
					TCPFTRX.MoveNext();
					// The YTD set is cleared so the next LoadNearest for another period starts
					// from an empty set.
					if (TYTDEMPL != null && TYTDEMPL.RowCount > 0)
						TYTDEMPL.ClearDataSet();
				}
			}
		}

		/// <summary>
		/// This returns true only for runs from 201109 to 201112 where the year-to-date AW differs
		/// from the actual AW and an AW sub-ceiling applies. In that case it also sets USE_OLDCPF.
		/// </summary>
		protected bool CheckBackCPF201109()
		{
			bool functionReturnValue = false;
			USE_OLDCPF = false;

			try
			{
				if (nYTDAWWage - nYTDActAWWage != 0 && nCPFAWWage_Sub_Ceiling != 0 && int.Parse(PERIOD) >= int.Parse("201109") && int.Parse(PERIOD) <= int.Parse("201112"))
					functionReturnValue = true;
				else
					functionReturnValue = false;
			}
			catch (Exception ex)
			{
				throw new Exception("PERIOD data error. Cpf.cs(ln:5312). " + ex.Message);
			}

			if (functionReturnValue == true)
				USE_OLDCPF = true;

			return functionReturnValue;
		}

    }
}
