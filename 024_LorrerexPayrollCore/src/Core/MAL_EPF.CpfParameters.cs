/*
 * Works out CPF contribution rates, wage ceilings and shortfall contributions for one employee's
 * payroll run, all through fields shared across the partial MAL_EPF class. GetMthCPF sums the
 * employee's YTD rows from other cycles into the nCurrent totals. CheckCPFPara_NEW2007 calls it,
 * adds those totals into CPF_Wage, then picks a rate band from TableCPF. Calculate_CPF_ShortFall
 * walks the year's rows from its first month, spreads the amount in nYTDActAWWage_200701 over each
 * row's unused room and prices every piece through CheckCPFGroup200701, CheckCPFParaNewCPF2 and
 * Get_CPF_NewContribution. GetOWLimitCurrent, GetOWCapping and GetCPFParameter return
 * period-dependent caps and constants.
 */
using System;
using System.Globalization;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex;

namespace Lorrerex.PayrollCore.Core
{
    public partial class MAL_EPF
    {
        /// <summary>
        /// Spreads nYTDActAWWage_200701 across the year's YTD rows and totals the contributions on
        /// each piece into nExcess_Ee and nExcess_Er. Each row gets at most its gap between
        /// CPFAWWAGE and ACTUAL_AW_PAID. Example: with 3000 to spread, a first gap of 2000 and a
        /// second of 1500, the pieces are 2000 and 1000, and then the loop stops. The current-month
        /// figures are saved first because the per-row rate calls overwrite shared fields.
        /// </summary>
        protected void Calculate_CPF_ShortFall()
        {
            nExcess_Ee = 0;
            nExcess_Er = 0;
            nTmpWage = 0;
            // These copies let the shared fields be zeroed for the per-row pricing and put back at
            // the end, so callers see the current-month contributions and wages unchanged.
            nTmp_nCurrentEmpeeCPF = nCurrentEmpEeCPF;
            nTmp_nCurrentEmperCPF = nCurrentEmpErCPF;
            nTmp_nCPFOrdWage = CPFOrd_Wage;
            nTmp_nCurrentOWWage = nCurrentOWWage;
            nTmp_nCPFAWWage_Sub_Ceiling = nCPFAWCap;   
            
            // Current contributions and wages are zeroed so the per-row calls price only the piece
            // being allocated, not this month's amounts.
            nCurrentEmpEeCPF = 0;
            nCurrentEmpErCPF = 0;
            CPF_Wage = nYTDActAWWage_200701;
            nCPFAWWage_Sub_Ceiling = nYTDActAWWage_200701;
            CPFOrd_Wage = 0;
            nCurrentOWWage = 0;
            NCURRENT_ACTAWWAGE = 0;
            NCURRENT_ACTOWWAGE = 0;
            
            // PERIOD is rewritten for each row below, so the running period is kept in OldPeriod
            // and restored at the end. nStartPeriod is the first four characters of PERIOD plus
            // "01", so a six-character year-month period loads rows from the year's first month.
            OldPeriod = PERIOD;
            string nStartPeriod = PERIOD.Substring(0, 4) + "01";

          
            _MY_YTDEMPL L = new _MY_YTDEMPL(CONNECTIONS, TRANSACTIONS);
            if (L.LoadByKey(EMPCODE, nStartPeriod))
            {
                double nCF;
                for (int X = 0; X < L.RowCount; X++)
                {
                    // Stops once the amount to spread is used up, so a zero or negative starting
                    // amount allocates nothing.
                    if ((nYTDActAWWage_200701 <= 0))
                    {
                        break;
                    }

                    // nCF is the room left in this row: the CPF additional wage minus what was
                    // actually paid. PERIOD is switched to the row's period so the rate lookups
                    // that read PERIOD use that period's tables.
                    nCF = (L.CPFAWWAGE - L.ACTUAL_AW_PAID);
                    PERIOD = L.PERIOD;

                    // Rows with zero or negative room are skipped and leave the remaining amount
                    // untouched.
                    if ((nCF <= 0))
                    {
                        L.MoveNext();
                    }
                    else
                    {
                        // The piece is the smaller of the room and what remains. With 1000 left
                        // and room of 1500, the else branch takes 1000 and zeroes the remainder;
                        // equal values also go to the else branch.
                        if (nYTDActAWWage_200701 > nCF)
                        {
                            nYTDActAWWage_200701 = nYTDActAWWage_200701 - nCF;
                            nTmpWage = nCF;
                        }
                        else
                        {
                            nTmpWage = nYTDActAWWage_200701;
                            nCF = nTmpWage;
                            nYTDActAWWage_200701 = 0;
                        }
                        // CFund is read only after GetCPFFund_Code has run for the row's period.
                        // The piece becomes both the sub-ceiling AW wage and CPF_Wage.
                        // CheckCPFParaNewCPF2 gets a fixed 5000, so the band comes from that value
                        // and not from the piece, though its 20% override still tests CPF_Wage.
                        GetCPFFund_Code(L.PERIOD);
                        nCPFAWWage_Sub_Ceiling = nTmpWage;
                        CPF_Wage = nCPFAWWage_Sub_Ceiling;
                        CheckCPFGroup200701(CFund);
                        CheckCPFParaNewCPF2(5000);
                        // CheckCPFParaNewCPF2 has already turned whole-number rates into
                        // fractions, so voluntary percentages are scaled the same way before being
                        // added. A voluntary 2 adds 0.02 to a 0.17 rate, giving 0.19.
                        EmpEr_CPF_Percentage = EmpEr_CPF_Percentage + (EmpEr_CPFVOL_Percentage / 100);
                        EmpEe_CPF_Percentage = EmpEe_CPF_Percentage + (EmpEe_CPFVOL_Percentage / 100);
                        Get_CPF_NewContribution();
                        // EmployeeCPF_Pay and EmployerCPF_Pay are read after
                        // Get_CPF_NewContribution has run for this piece, and they are summed
                        // across rows.
                        nExcess_Ee += EmployeeCPF_Pay;
                        nExcess_Er += EmployerCPF_Pay;
                        L.MoveNext();
                    }
                }
            }
            // Restores the saved current-month figures. nCPFAWWage_Sub_Ceiling goes back to
            // nCPFAWCap only when that cap is positive. Otherwise it keeps the last piece
            // allocated, or the starting amount if no piece was allocated. CPF_Wage and
            // nYTDActAWWage_200701 are left as the loop set them.
            nCurrentEmpEeCPF = nTmp_nCurrentEmpeeCPF;
            nCurrentEmpErCPF = nTmp_nCurrentEmperCPF;
            CPFOrd_Wage = nTmp_nCPFOrdWage;      
            nCurrentOWWage = nTmp_nCurrentOWWage;
            if (nCPFAWCap > 0)
                nCPFAWWage_Sub_Ceiling = nCPFAWCap;
            PERIOD = OldPeriod;
        }

        /// <summary>
        /// Returns true when a CPFNEW row for CPFYear and the given category covers dAgeOfEmployee,
        /// either within AGE_FROM..AGE_TO inclusive or through a row whose AGE_TO is 0, which
        /// matches any age. It also zeroes EmployeeCPF_Pay and EmployerCPF_Pay. It drops the table
        /// reference before returning, so the matched row is not kept.
        /// </summary>
        protected bool CheckCPFGroup200701(string aCPF_CAT)
        {
            bool result = false;
            EmployeeCPF_Pay = 0;
            EmployerCPF_Pay = 0;

            // PERIOD is parsed as an integer, so a non-numeric PERIOD throws FormatException.
            // Periods at or after the threshold use table variant "2"; earlier periods use variant
            // "1".
            if (int.Parse(PERIOD) >= int.Parse("201009"))
                TableCPFNEW = new _CPFNEW(CONNECTIONS, TRANSACTIONS, "2");

            else
                TableCPFNEW = new _CPFNEW(CONNECTIONS, TRANSACTIONS, "1");

            // Inside this fixed period range CPFYear is forced to the literal year in the code.
            // Outside the range CPFYear keeps whatever value the shared field already holds.
            if ((Convert.ToInt32(PERIOD) >= Convert.ToInt32("201103")) && (Convert.ToInt32(PERIOD) <= Convert.ToInt32("201112")))       
                CPFYear = 2012;



            if (TableCPFNEW.LoadByKey(CPFYear.ToString(), aCPF_CAT))
            {
                for (int X = 0; X < TableCPFNEW.RowCount; X++)
                {
                    // Rows are checked in load order and the first match wins. Example: age 57
                    // matches a row spanning 55 to 60, and any row with AGE_TO 0 matches
                    // regardless of age.
                    if (((dAgeOfEmployee >= TableCPFNEW.AGE_FROM) && (dAgeOfEmployee <= TableCPFNEW.AGE_TO)) || (TableCPFNEW.AGE_TO == 0))
                    {
                        result = true;
                        break;
                    }
                    TableCPFNEW.MoveNext();
                }
            }
            TableCPFNEW = null;
            return result;
        }

        /// <summary>
        /// Picks a contribution band by testing aTmpWage against SALARY_TO5 down to SALARY_TO1,
        /// then copies that band's rates, add-ons and wage deductions into shared fields. Example
        /// with thresholds 50, 500, 750, 1200 and 2000: a wage of 900 fails the TO5 and TO4 tests
        /// and passes TO3, giving group 3. A wage exactly equal to SALARY_TO1 matches no branch, so
        /// CPFGroup and the rates keep their values from entry.
        /// </summary>
        protected void CheckCPFParaNewCPF2(double aTmpWage)
        {
            // Add-ons and deductions are cleared so that bands 5 and 0, which do not set them,
            // leave them at zero.
            PlusAmount_Er = 0;
            PlusAmount_Ee = 0;
            MinusWages_Er = 0;
            MinusWages_Ee = 0;
            Max_CPF1 = 0;
            Max_CPF2 = 0;

            // Band 5 takes the employer OW rate and the employee AW rate and carries the wage
            // maxima; it has no add-on or deduction.
            if (aTmpWage > TableCPF.SALARY_TO5)
            {
                CPFGroup = 5;
                EmpEr_CPF_Percentage = TableCPF.S5_OW_ER;
                EmpEe_CPF_Percentage = TableCPF.S5_AW_EE;
                Max_CPF1 = TableCPF.S5_MAXWAGE_ER;
                Max_CPF2 = TableCPF.S5_MAXWAGE_EE;

            }
            else if (aTmpWage > TableCPF.SALARY_TO4)
            {
                CPFGroup = 4;
                EmpEr_CPF_Percentage = TableCPF.S4_ER;
                EmpEe_CPF_Percentage = TableCPF.S4_EE;
                PlusAmount_Er = TableCPF.S4_ADD_ER;
                PlusAmount_Ee = TableCPF.S4_ADD_EE;
                MinusWages_Er = TableCPF.S4_MINUS_ER;
                MinusWages_Ee = TableCPF.S4_MINUS_EE;
            }
            else if (aTmpWage > TableCPF.SALARY_TO3)
            {
                CPFGroup = 3;
                EmpEr_CPF_Percentage = TableCPF.S3_ER;
                EmpEe_CPF_Percentage = TableCPF.S3_EE;
                PlusAmount_Er = TableCPF.S3_ADD_ER;
                PlusAmount_Ee = TableCPF.S3_ADD_EE;
                MinusWages_Er = TableCPF.S3_MINUS_ER;
                MinusWages_Ee = TableCPF.S3_MINUS_EE;

            }
            else if (aTmpWage > TableCPF.SALARY_TO2)
            {
                CPFGroup = 2;
                EmpEr_CPF_Percentage = TableCPF.S2_ER;
                EmpEe_CPF_Percentage = TableCPF.S2_EE;
                PlusAmount_Er = TableCPF.S2_ADD_ER;
                PlusAmount_Ee = TableCPF.S2_ADD_EE;
                MinusWages_Er = TableCPF.S2_MINUS_ER;
                MinusWages_Ee = TableCPF.S2_MINUS_EE;
            }
            else if (aTmpWage > TableCPF.SALARY_TO1)
            {
                CPFGroup = 1;
                EmpEr_CPF_Percentage = TableCPF.S1_ER;
                EmpEe_CPF_Percentage = TableCPF.S1_EE;
                PlusAmount_Er = TableCPF.S1_ADD_ER;
                PlusAmount_Ee = TableCPF.S1_ADD_EE;
                MinusWages_Er = TableCPF.S1_MINUS_ER;
                MinusWages_Ee = TableCPF.S1_MINUS_EE;
            }
            else if (aTmpWage < TableCPF.SALARY_TO1)
            {
                CPFGroup = 0;
                EmpEr_CPF_Percentage = 0;
                EmpEe_CPF_Percentage = 0;
            }

            // The 20% rule applies only in cycles "B" and "S", with both flags on and a CPF_Wage
            // of at least 1; it tests CPF_Wage, not aTmpWage. It forces band 5 and records a
            // CPF_20_PERCENT wage entry through UpdateWages, which the else branch looks up in
            // later runs.
            if ((_TORMENEX_ENABLED) && (_CPF_20_PERCENT) && (CPF_Wage >= 1) && ((CYCLE == "B") || (CYCLE == "S")))
            {
                CPFGroup = 5;
                EmpEr_CPF_Percentage = TableCPF.S5_OW_ER;
                EmpEe_CPF_Percentage = TableCPF.S5_AW_EE;
                Max_CPF1 = TableCPF.S5_MAXWAGE_ER;
                Max_CPF2 = TableCPF.S5_MAXWAGE_EE;




                ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "CPF_20_PERCENT", -1, 0, 0, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, 0, 0, 0, 0, "", "20% CPF CALCULATION", 0, 0, 0, 0, 0, 0, 0, 0, 0, TRIAL_RUN, BATCH_GROUP);
            }
            else if (!(_RELOADBASIC))
            {
                _P_HTRX tbl_HTRX = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
                if (tbl_HTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "CPF_20_PERCENT", TRIAL_RAN))
                {
                    CPFGroup = 5;
                    EmpEr_CPF_Percentage = TableCPF.S5_OW_ER;
                    EmpEe_CPF_Percentage = TableCPF.S5_AW_EE;
                    Max_CPF1 = TableCPF.S5_MAXWAGE_ER;
                    Max_CPF2 = TableCPF.S5_MAXWAGE_EE;
                }

                tbl_HTRX = null;
            }

            // Maxima are set to the band 5 values on every path, overriding anything chosen above.
            Max_CPF1 = TableCPF.S5_MAXWAGE_ER;
            Max_CPF2 = TableCPF.S5_MAXWAGE_EE;

            // Table rates may be stored as whole percentages, so any rate above 1 is divided by
            // 100: 17 becomes 0.17, while a rate of exactly 1 stays 1.
            if (EmpEr_CPF_Percentage > 1)
                EmpEr_CPF_Percentage = EmpEr_CPF_Percentage / 100;
            if (EmpEe_CPF_Percentage > 1)
                EmpEe_CPF_Percentage = EmpEe_CPF_Percentage / 100;
        }






        /// <summary>
        /// Caps aVALUE at an ordinary wage ceiling and returns the smaller of the two. The ceiling
        /// comes from the year in aPERIOD's first four characters: the earliest bracket gives 6000,
        /// the next two single years give 5500 and 5000, and every later year gives 4500. Example:
        /// 7000 against a ceiling of 4500 returns 4500, and 3000 returns 3000.
        /// </summary>
        protected double GetOWLimitCurrent(string aPERIOD, double aVALUE)
        {
            double nOWCapping;
            double result = 0;
            if (int.Parse(aPERIOD.Substring(0, 4)) <= int.Parse("2003"))
            {
                nOWCapping = 6000;
            }
            else
            {
                if (aPERIOD.Substring(0, 4) == "2004")
                {
                    nOWCapping = 5500;
                }
                else
                {
                    if (aPERIOD.Substring(0, 4) == "2005")
                    {
                        nOWCapping = 5000;
                    }
                    else
                    {
                        nOWCapping = 4500;
                    }
                }
            }

           

            // A Fund_Levy starting with "VOL" uses the rate-derived ceiling from GetOWCapping
            // instead of the year table. A null, empty or shorter-than-three Fund_Levy falls back
            // to the year table.
            if ((Fund_Levy != null) && (Fund_Levy != "") && (Fund_Levy.Length >= 3))
            {
                if (Fund_Levy.Substring(0, 3) == "VOL")
                {
                    if ((aVALUE > GetOWCapping()))
                        result = GetOWCapping();
                    else
                        result = aVALUE;
                }
                else
                {
                    if ((aVALUE > nOWCapping))
                        result = nOWCapping;
                    else
                        result = aVALUE;

                }
            }
            else
            {
                if ((aVALUE > nOWCapping))
                    result = nOWCapping;
                else
                    result = aVALUE;

            }
              return result;
        }

        /// <summary>
        /// Derives the wage at which the employee maximum Max_CPF2 is reached by dividing it by the
        /// employee rate. Before the period threshold the rate is treated as a whole percentage,
        /// and afterwards as a fraction. Example: 900 with a rate of 20 gives 900*100/20 = 4500,
        /// and 900 with 0.2 gives 900*100/(0.2*100) = 4500. A zero rate leaves the result at 0.
        /// </summary>
        protected double GetOWCapping()
        {
            double result = 0;
            if (int.Parse(PERIOD) < int.Parse("200707"))
            {
                if ((EmpEe_CPF_Percentage != 0))
                    result = (Max_CPF2 * 100) / (EmpEe_CPF_Percentage);
            }
            else
            {
                if ((EmpEe_CPF_Percentage != 0))
                    result = Max_CPF2 * 100 / (EmpEe_CPF_Percentage * 100);
            }

            // Convert.ToInt32 rounds to the nearest whole number, and halves go to the even
            // neighbour, so 4500.5 becomes 4500. The result is then raised to at least 4500, which
            // also covers the zero-rate case.
            result = Convert.ToInt32(result);
            if (result < 4500)
                result = 4500;
            return result;
        }

        /// <summary>
        /// Looks up a period-dependent constant by name: "OWLIMITGOV", "OWLIMIT", "OWAW", "OW" or
        /// "PERCENT". Each name uses an earliest bracket tested on the whole six-digit PERIOD, then
        /// single years tested on the year prefix, then every later year. "PERCENT" has only one
        /// single-year step before the later-year value. An unrecognised name returns 0.
        /// </summary>
        protected double GetCPFParameter(string aPARAM)
        {
            double result = 0;
            if (aPARAM == "OWLIMITGOV")
            {
                if (int.Parse(PERIOD) <= int.Parse("200312"))
                {
                    result = 7000;
                }
                else
                {
                    if (PERIOD.Substring(0, 4) == "2004")
                    {
                        result = 6000;
                    }
                    else
                    {
                        if (PERIOD.Substring(0, 4) == "2005")
                        {
                            result = 5500;
                        }
                        else
                        {
                            if (int.Parse(PERIOD.Substring(0, 4)) >= int.Parse("2006"))

                                result = 5000;
                        }
                    }
                }
            }
            else
            {
                // "OWLIMIT" gives the same 6000, 5500, 5000 and 4500 steps as the year table in
                // GetOWLimitCurrent.
                if (aPARAM == "OWLIMIT")
                {
                    if (int.Parse(PERIOD) <= int.Parse("200312"))
                    {
                        result = 6000;
                    }
                    else
                    {
                        if (PERIOD.Substring(0, 4) == "2004")
                        {
                            result = 5500;
                        }
                        else
                        {
                            if (PERIOD.Substring(0, 4) == "2005")
                            {
                                result = 5000;
                            }
                            else if (int.Parse(PERIOD.Substring(0, 4)) >= int.Parse("2006"))

                                result = 4500;
                        }
                    }
                }
                else
                {
                    if (aPARAM == "OWAW")
                    {
                        if (int.Parse(PERIOD) <= int.Parse("200312"))
                        {
                            result = 100000;
                        }
                        else
                        {
                            if (PERIOD.Substring(0, 4) == "2004")
                            {
                                result = 93500;
                            }
                            else
                            {
                                if (PERIOD.Substring(0, 4) == "2005")
                                {
                                    result = 85000;
                                }
                                else if (int.Parse(PERIOD.Substring(0, 4)) >= int.Parse("2006"))

                                    result = 76500;
                            }
                        }
                    }
                    else
                    {
                        if (aPARAM == "OW")
                        {
                            if (int.Parse(PERIOD) <= int.Parse("200312"))
                            {
                                result = 72000;
                            }
                            else
                            {
                                if (PERIOD.Substring(0, 4) == "2004")
                                {
                                    result = 66000;
                                }
                                else
                                {
                                    if (PERIOD.Substring(0, 4) == "2005")
                                    {
                                        result = 60000;
                                    }
                                    else if (int.Parse(PERIOD.Substring(0, 4)) >= int.Parse("2006"))

                                        result = 54000;
                                }
                            }
                        }
                        else
                        {
                            if (aPARAM == "PERCENT")
                            {
                                if (int.Parse(PERIOD) <= int.Parse("200312"))
                                {
                                    result = 40;
                                }
                                else
                                {
                                    if (PERIOD.Substring(0, 4) == "2004")
                                    {
                                        result = 33;
                                    }
                                    else if (int.Parse(PERIOD.Substring(0, 4)) >= int.Parse("2005"))

                                        result = 30;
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Sets the band, rates and maxima for the current run from CPF_Wage after adding other
        /// cycles' wages in the same period. Order matters here. The monthly low-wage doubling runs
        /// before GetMthCPF refreshes the current totals, so its test on nCurrentEmpErCPF and
        /// nCurrentEmpEeCPF reads values left from earlier calls.
        /// </summary>
        protected void CheckCPFPara_NEW2007()
        {
            EmpEr_CPF_Percentage = 0;
            EmpEe_CPF_Percentage = 0;
            // Voluntary percentages come from ER_VOLNTRY_FUND and EE_VOLNTRY_FUND, except that a
            // "FIXCPF" description turns them off.
            EmpEr_CPFVOL_Percentage = ER_VOLNTRY_FUND;
            EmpEe_CPFVOL_Percentage = EE_VOLNTRY_FUND;
            if (Volntry_Desc == "FIXCPF")
            {
                EmpEr_CPFVOL_Percentage = 0;
                EmpEe_CPFVOL_Percentage = 0;
            }
            PlusAmount_Er = 0;
            PlusAmount_Ee = 0;
            MinusWages_Er = 0;
            MinusWages_Ee = 0;
            Max_CPF1 = 0;
            Max_CPF2 = 0;
            FACTOR1_3 = 0;
            FACTOR2_3 = 0;
            FACTOR1A_3 = 0;
            FACTOR2A_3 = 0;
            WAGES1_3 = 0;
            WAGES2_3 = 0;
            
            
            // In the monthly cycle a wage under 1500 is doubled, with nMultiplier 2 and nDivider
            // 0.5. This is skipped when CheckTerm is "RM", when IsIncPreFixs is "1", or when
            // contributions already exist this month. Example: 1200 becomes 2400 and is banded as
            // 2400. Every other path keeps both factors at 1.
            if (CYCLE == "M")
            {
                nDivider = 1;
                nMultiplier = 1;

                if (CheckTerm != "RM")
                {
                    if (IsIncPreFixs == "1")
                    {
                        nDivider = 1;
                        nMultiplier = 1;

                    }
                    else if ((nCurrentEmpErCPF != 0) || (nCurrentEmpEeCPF != 0))
                    {
                        nDivider = 1;
                        nMultiplier = 1;
                    }
                    else
                    {
                        if (CPF_Wage < 1500)
                        {
                            nDivider = 0.5;
                            nMultiplier = 2;
                            CPF_Wage = CPF_Wage * 2;
                        }
                    }
                }
                else
                {
                    nDivider = 1;
                    nMultiplier = 1;
                }
            }
            else
            {
                nDivider = 1;
                nMultiplier = 1;
            }

            // GetMthCPF zeroes and rebuilds the current totals from other cycles, and those OW and
            // AW wages are scaled by the same multiplier: 2400 plus (300 + 0) * 2 gives 3000. When
            // IsGetMthCPF is true neither step runs, and cBonusFlag keeps its earlier value.
            if (IsGetMthCPF == false)
            {
                GetMthCPF();
                CPF_Wage = CPF_Wage + ((nCurrentOWWage + nCurrentAWWage) * nMultiplier);
            }
            // A bonus run with flag "L" always takes band 5, whatever the wage.
            if ((CYCLE == "B") && (cBonusFlag == "L"))
            {
                CPFGroup = 5;
                EmpEr_CPF_Percentage = TableCPF.S5_OW_ER;
                EmpEe_CPF_Percentage = TableCPF.S5_AW_EE;
                Max_CPF1 = TableCPF.S5_MAXWAGE_ER;
                Max_CPF2 = TableCPF.S5_MAXWAGE_EE;
            }
            else
            {
                // An "MPF" fund always takes band 5. Its employee rate is zero when CPF_Wage is
                // above TableCPF.SALARY_TO1 and at most TableCPFNEW.SALARY_TO2, a bound read from
                // the other table.
                if (Fund_Levy == "MPF")
                {
                    CPFGroup = 5;
                    if ((CPF_Wage > TableCPF.SALARY_TO1) && (CPF_Wage <= TableCPFNEW.SALARY_TO2))
                    {
                        EmpEr_CPF_Percentage = TableCPF.S5_OW_ER;
                        EmpEe_CPF_Percentage = 0;
                    }
                    else
                    {
                        EmpEr_CPF_Percentage = TableCPF.S5_OW_ER;
                        EmpEe_CPF_Percentage = TableCPF.S5_AW_EE;
                    }

                   

                    Max_CPF1 = TableCPF.S5_MAXWAGE_ER;
                    Max_CPF2 = TableCPF.S5_MAXWAGE_EE;

                    // The exemption ends 60 days after Hired_Date, or at Termination_Date when
                    // that is later than the fixed base date in the code and earlier than that
                    // point. It is then moved to the 28th of its month. Any payroll month whose
                    // first day falls before that 28th, including that month itself, gets zero
                    // rates.
                    DateTime nTmpExemptDate = Hired_Date.AddDays(60);
                    if ((Termination_Date > DateTime.Parse("01/01/1900", CultureInfo.InvariantCulture)) && (Termination_Date < nTmpExemptDate))
                        nTmpExemptDate = Termination_Date;
                    // These date strings are month/day/year, so they are parsed with the invariant
                    // culture, which reads that order.
                    nTmpExemptDate = DateTime.Parse((nTmpExemptDate.Month).ToString() + "/28/" + (nTmpExemptDate.Year).ToString(), CultureInfo.InvariantCulture);

                    if (DateTime.Parse((nMonth).ToString() + "/01/" + (nYear).ToString(), CultureInfo.InvariantCulture) < nTmpExemptDate)
                    {
                        EmpEr_CPF_Percentage = 0;
                        EmpEe_CPF_Percentage = 0;
                    }
                }
                else if (CPF_Wage > TableCPF.SALARY_TO5)
                {
                    CPFGroup = 5;
                    EmpEr_CPF_Percentage = TableCPF.S5_OW_ER;
                    EmpEe_CPF_Percentage = TableCPF.S5_AW_EE;

                    Max_CPF1 = TableCPF.S5_MAXWAGE_ER;
                    Max_CPF2 = TableCPF.S5_MAXWAGE_EE;

                }
                else if (CPF_Wage > TableCPF.SALARY_TO4)
                {
                    CPFGroup = 4;
                    EmpEr_CPF_Percentage = TableCPF.S4_ER;
                    EmpEe_CPF_Percentage = TableCPF.S4_EE;
                    PlusAmount_Er = TableCPF.S4_ADD_ER;
                    PlusAmount_Ee = TableCPF.S4_ADD_EE;
                    MinusWages_Er = TableCPF.S4_MINUS_ER;
                    MinusWages_Ee = TableCPF.S4_MINUS_EE;
                }
                else if (CPF_Wage > TableCPF.SALARY_TO3)
                {
                    CPFGroup = 3;
                    EmpEr_CPF_Percentage = TableCPF.S3_ER;
                    EmpEe_CPF_Percentage = TableCPF.S3_EE;
                    PlusAmount_Er = TableCPF.S3_ADD_ER;
                    PlusAmount_Ee = TableCPF.S3_ADD_EE;
                    MinusWages_Er = TableCPF.S3_MINUS_ER;
                    MinusWages_Ee = TableCPF.S3_MINUS_EE;

                }
                else if (CPF_Wage > TableCPF.SALARY_TO2)
                {
                    CPFGroup = 2;
                    EmpEr_CPF_Percentage = TableCPF.S2_ER;
                    EmpEe_CPF_Percentage = TableCPF.S2_EE;
                    PlusAmount_Er = TableCPF.S2_ADD_ER;
                    PlusAmount_Ee = TableCPF.S2_ADD_EE;
                    MinusWages_Er = TableCPF.S2_MINUS_ER;
                    MinusWages_Ee = TableCPF.S2_MINUS_EE;
                }
                else if (CPF_Wage > TableCPF.SALARY_TO1)
                {
                    CPFGroup = 1;
                    EmpEr_CPF_Percentage = TableCPF.S1_ER;
                    EmpEe_CPF_Percentage = TableCPF.S1_EE;
                    PlusAmount_Er = TableCPF.S1_ADD_ER;
                    PlusAmount_Ee = TableCPF.S1_ADD_EE;
                    MinusWages_Er = TableCPF.S1_MINUS_ER;
                    MinusWages_Ee = TableCPF.S1_MINUS_EE;
                }
                else if (CPF_Wage < TableCPF.SALARY_TO1)
                {
                    CPFGroup = 0;
                    EmpEr_CPF_Percentage = 0;
                    EmpEe_CPF_Percentage = 0;
                }
            }
            // The 20% override and its stored-entry check work as in CheckCPFParaNewCPF2, so this
            // method can also write the CPF_20_PERCENT wage entry.
            if ((_TORMENEX_ENABLED) && (_CPF_20_PERCENT) && (CPF_Wage >= 1) && ((CYCLE == "B") || (CYCLE == "S")))
            {
                CPFGroup = 5;
                EmpEr_CPF_Percentage = TableCPF.S5_OW_ER;
                EmpEe_CPF_Percentage = TableCPF.S5_AW_EE;
                Max_CPF1 = TableCPF.S5_MAXWAGE_ER;
                Max_CPF2 = TableCPF.S5_MAXWAGE_EE;

                ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "CPF_20_PERCENT", -1, 0, 0, DepartmentCode, CostCenterCode, CategoryCode, CompanyCode, _EMPLOYER_CPF_REF, "", "", "", 0, 0, 0, 0, 0, "", "20% CPF CALCULATION", 0, 0, 0, 0, 0, 0, 0, 0, 0, TRIAL_RUN, BATCH_GROUP);
            }
            else if (!(_RELOADBASIC))
            {
                _P_HTRX tbl_HTRX = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
                if (tbl_HTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "CPF_20_PERCENT", TRIAL_RAN))
                {
                    CPFGroup = 5;
                    EmpEr_CPF_Percentage = TableCPF.S5_OW_ER;
                    EmpEe_CPF_Percentage = TableCPF.S5_AW_EE;
                    Max_CPF1 = TableCPF.S5_MAXWAGE_ER;
                    Max_CPF2 = TableCPF.S5_MAXWAGE_EE;
                }
                tbl_HTRX = null;
            }

            // Maxima end as the band 5 values whatever the band, and rates above 1 become
            // fractions, so 17 ends as 0.17.
            Max_CPF1 = TableCPF.S5_MAXWAGE_ER;
            Max_CPF2 = TableCPF.S5_MAXWAGE_EE;

            if (EmpEr_CPF_Percentage > 1)
                EmpEr_CPF_Percentage = EmpEr_CPF_Percentage / 100;
            if (EmpEe_CPF_Percentage > 1)
                EmpEe_CPF_Percentage = EmpEe_CPF_Percentage / 100;
        }

        /// <summary>
        /// Rebuilds the employee's current-period totals from YTD rows, counting only rows of other
        /// cycles in the same or a later period, so the run being calculated is not counted. It
        /// also reads the bonus cycle flag for PERIOD into cBonusFlag, which CheckCPFPara_NEW2007
        /// uses after this call.
        /// </summary>
        protected void GetMthCPF()
        {
            // Every total, CPF and non-CPF alike, is zeroed first, so no total carries over
            // between calls.
            nCPF_PR_OWages = 0;
            nCPF_PR_AWages = 0;
            nCurrentMSOA = 0;
            nCurrentMSOAWage = 0;
            nCurrentMSO = 0;
            nCurrentMSOWage = 0;
            nCurrentEmpEeCPF = 0;
            nCurrentEmpErCPF = 0;
            nCurrentOWWage = 0;
            nCurrentAWWage = 0;

            NCURRENT_ACTAWWAGE = 0;
            NCURRENT_ACTOWWAGE = 0;

            nCurrentMSOAWWage = 0;
            nActAWWage = 0;
            nCurrentPaidAW = 0;
            nCurrentCPF_Wage = 0;
            nCurrentUnionWage = 0;
            nCurrentOW = 0;
            nCurrentAW = 0;
            nCurrentEmpEe_EPF = 0;
            nCurrentEmpEr_EPF = 0;
            nCurrentEmpEe_EPFVOL = 0;
            nCurrentEmpEr_EPFVOL = 0;
            nCurrentEPFVOL_Wage = 0;
            nCurrentPCB_Relief = 0;
            nCurrentEPF_Wage = 0;
            nCurrentHRD_Wage = 0;
            nCurrentBONUS_PCB_Relief = 0;
            nCurrentEmpEr_SOCSO = 0;
            nCurrentEmpEe_SOCSO = 0;
            nCurrentSOCSO_Wage = 0;
            nCurrentPCB_Wage = 0;
            nCurrentBONUS_PCB_Wage = 0;
            nCurrentBONUS_EPF_Wage = 0;
            nCurrentBONUS_EPFVOL_Wage = 0;
            nCurrentBONUS_EPFVOL_PCB = 0;
            nCurrentTaxExemptAmt = 0;
            nCurrentGross_Wage = 0;

            nCurrentEIS_Wage = 0;
            nCurrentEmpEr_EIS = 0;
            nCurrentEmpEe_EIS = 0;


            // cBonusFlag is left empty when no "B" cycle row exists for PERIOD.
            _CYCLE tbl_CYCLE = new _CYCLE(CONNECTIONS, TRANSACTIONS);
            if (tbl_CYCLE.LoadByKey(PERIOD, "B"))
                cBonusFlag = tbl_CYCLE.FLAG;
            else
                cBonusFlag = "";
            tbl_CYCLE = null;
            _MY_YTDEMPL L = new _MY_YTDEMPL(CONNECTIONS, TRANSACTIONS);
            // Rewind runs only when the load succeeds. Each branch of the loop calls MoveNext, so
            // each pass reads the next row.
            if (L.LoadByKey(EMPCODE, PERIOD))
                L.Rewind();

            for (int R = 0; R < L.RowCount; R++)
            {
                // Rows of the cycle being run are skipped first, then rows from earlier periods.
                if (L.CYCLE == CYCLE)
                    L.MoveNext();
                else if (Convert.ToInt32(L.PERIOD) < Convert.ToInt32(PERIOD))
                {
                    L.MoveNext();
                }
                else if ((CYCLE == "B") && (cBonusFlag == "L"))
                {
                    nCurrentGross_Wage = nCurrentGross_Wage + L.GROSSWAGE;
                    if ((L.CPFOWWAGE + L.CPFAWWAGE != 0))
                        nCurrentCPF_Wage = nCurrentCPF_Wage + L.CPFOWWAGE + L.CPFAWWAGE;
                    GetCPFWAGE_FOR_PR(L);

                    nCurrentMSOWage = nCurrentMSOWage + L.MSOWAGE;
                    nCurrentMSO = nCurrentMSO + L.MSO;
                    nCurrentMSOA = nCurrentMSOA + L.MSOADD;
                    nCurrentMSOAWage = nCurrentMSOAWage + L.MSOADDWAGE;
                    nCurrentUnionWage = nCurrentUnionWage + L.UNIONWAGE;
                    nCurrentOW = nCurrentOW + L.NSPOT;
                    nCurrentAW = nCurrentAW + L.NSPSHIFT;
                    nCurrentEPF_Wage = nCurrentEPF_Wage + L.EPF_WAGE;
                    L.MoveNext();
                }
                else if ((cBonusFlag == "L") && (L.CYCLE == "B"))
                {

                    GetCPFWAGE_FOR_PR(L);

                    nCurrentGross_Wage = nCurrentGross_Wage + L.GROSSWAGE;
                    if ((L.CPFOWWAGE + L.CPFAWWAGE != 0))
                        nCurrentCPF_Wage = nCurrentCPF_Wage + L.CPFOWWAGE + L.CPFAWWAGE;
                    nCurrentMSOWage = nCurrentMSOWage + L.MSOWAGE;
                    nCurrentMSO = nCurrentMSO + L.MSO;
                    nCurrentMSOA = nCurrentMSOA + L.MSOADD;
                    nCurrentMSOAWage = nCurrentMSOAWage + L.MSOADDWAGE;
                    nCurrentUnionWage = nCurrentUnionWage + L.UNIONWAGE;
                    nCurrentOW = nCurrentOW + L.NSPOT;
                    nCurrentAW = nCurrentAW + L.NSPSHIFT;
                    nCurrentEPF_Wage = nCurrentEPF_Wage + L.EPF_WAGE;
                    L.MoveNext();
                }
                else
                {
                    // All other rows add every wage and contribution. Here MSOADD is counted only
                    // when the row's MSOADDWAGE is non-zero, unlike in the bonus branches.
                    nCurrentUnionWage = nCurrentUnionWage + L.UNIONWAGE;
                    nCurrentMSOWage = nCurrentMSOWage + L.MSOWAGE;
                    nCurrentMSO = nCurrentMSO + L.MSO;
                    if ((L.MSOADDWAGE != 0))
                        nCurrentMSOA = nCurrentMSOA + L.MSOADD;
                    nCurrentMSOAWage = nCurrentMSOAWage + L.MSOADDWAGE;
                    if ((L.CPFOWWAGE + L.CPFAWWAGE != 0))
                        nCurrentCPF_Wage = nCurrentCPF_Wage + L.CPFOWWAGE + L.CPFAWWAGE;
                    GetCPFWAGE_FOR_PR(L);
                    nCurrentEmpEeCPF = nCurrentEmpEeCPF + L.EMPLOYEECPF;
                    nCurrentEmpErCPF = nCurrentEmpErCPF + L.EMPLOYERCPF;
                    nCurrentOWWage = nCurrentOWWage + L.CPFOWWAGE;
                    nCurrentAWWage = nCurrentAWWage + L.CPFAWWAGE;
                    // NCURRENT_ACTOWWAGE and NCURRENT_ACTAWWAGE receive the same OW and AW sums as
                    // nCurrentOWWage and nCurrentAWWage.
                    NCURRENT_ACTOWWAGE = NCURRENT_ACTOWWAGE + L.CPFOWWAGE;
                    NCURRENT_ACTAWWAGE = NCURRENT_ACTAWWAGE + L.CPFAWWAGE;

                    nCurrentOW = nCurrentOW + L.NSPOT;
                    nCurrentAW = nCurrentAW + L.NSPSHIFT;
                    nActAWWage = nActAWWage + L.ACTUAL_AW_PAID;
                    nCurrentEPF_Wage = nCurrentEPF_Wage + L.EPF_WAGE;
                    nCurrentEmpEr_EPF = nCurrentEmpEr_EPF + L.EMPLOYER_EPF;
                    nCurrentEmpEe_EPF = nCurrentEmpEe_EPF + L.EMPLOYEE_EPF;
                    nCurrentEPFVOL_Wage = nCurrentEPFVOL_Wage + L.EPFVOL_WAGE;
                    nCurrentEmpEr_EPFVOL = nCurrentEmpEr_EPFVOL + L.EMPLOYER_EPFVOL;
                    nCurrentEmpEe_EPFVOL = nCurrentEmpEe_EPFVOL + L.EMPLOYEE_EPFVOL;
                    nCurrentSOCSO_Wage = nCurrentSOCSO_Wage + L.SOCSO_WAGE;
                    nCurrentEmpEr_SOCSO = nCurrentEmpEr_SOCSO + L.SOCSO_ER;
                    nCurrentEmpEe_SOCSO = nCurrentEmpEe_SOCSO + L.SOCSO_EE;
                    nCurrentEIS_Wage = nCurrentEIS_Wage + L.EIS_WAGE;
                    nCurrentEmpEr_EIS = nCurrentEmpEr_EIS + L.EIS_ER;
                    nCurrentEmpEe_EIS = nCurrentEmpEe_EIS + L.EIS_EE;

                    nCurrentHRD_Wage = nCurrentHRD_Wage + L.HRD_WAGE;
                    // A row's PCB wage counts only when PCB_WAGE plus PCB_BONUS is not negative.
                    // Example: 500 with a bonus of -800 sums to -300, so 0 is added.
                    nCurrentPCB_Wage = nCurrentPCB_Wage + ((L.PCB_WAGE + L.PCB_BONUS) < 0 ? 0 : L.PCB_WAGE);
                    nCurrentPCB_Relief = nCurrentPCB_Relief + L.PCB_RELIEF;
                    nCurrentTaxExemptAmt = nCurrentTaxExemptAmt + L.TAX_EXEMPT;
                    nCurrentBONUS_PCB_Wage = nCurrentBONUS_PCB_Wage + L.PCB_BONUS;
                    nCurrentBONUS_EPF_Wage = nCurrentBONUS_EPF_Wage + L.EPF_BONUS;
                    nCurrentBONUS_EPFVOL_Wage = nCurrentBONUS_EPFVOL_Wage + L.EPFVOL_BONUS;
                    nCurrentBONUS_PCB_Relief = nCurrentBONUS_PCB_Relief + L.PCB_RELIEF_BONUS;
                    nCurrentGross_Wage = nCurrentGross_Wage + L.GROSSWAGE;
                    L.MoveNext();
                }
            }
            L = null;
        }

    }
}
