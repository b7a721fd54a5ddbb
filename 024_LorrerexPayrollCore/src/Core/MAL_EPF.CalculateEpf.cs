/*
 * Computes EPF contributions for one employee and period, and holds helpers for CPF fund codes,
 * CPF proration and allowance totals. CheckEPFPara adds the month's wages into EPF_Wage and picks
 * fractional employee and employer rates from TableEPF_MY. CalculateEPF then applies class
 * overrides, a chain of rounding and voluntary modes, and subtracts amounts already recorded,
 * leaving employee amounts negative and employer amounts positive. All state passes through fields
 * of the partial class. On the CPF side, GetCPFFund_Code maps the levy to a fund code and may call
 * CheckCPF_Group, and GetLastMthCPF triggers DoProrateCPF, which reads wages through GetCPF.
 */
using System;

namespace Lorrerex.PayrollCore.Core
{
    public partial class MAL_EPF
    {
        /// <summary>
        /// Results land in EmployeeEPF_Pay, EmployerEPF_Pay and the two voluntary pay fields. EPF
        /// rates are fractions (0.11 for 11%) while voluntary percentages are whole numbers, so the
        /// EPF rate is multiplied by 100 wherever the two are added or passed to GetEPFVOLAmt: 0.11
        /// * 100 + 2 gives 13. Both branches end by multiplying each amount by nDivider, which
        /// CheckEPFPara always sets to 1, and subtracting what is already recorded for the period:
        /// a computed 300 with 120 recorded leaves 180.
        /// </summary>
        protected void CalculateEPF(string aEPF_CLASS)
        {
            // Voluntary results start at zero on every call, including the early return below. The
            // main EPF pay fields are not reset here and keep whatever they held when no branch
            // assigns them.
            EmployeeEPFVOL_Pay = 0;
            EmployerEPFVOL_Pay = 0;
            double tmpEPF_Wage = 0;
            // With description "A" the voluntary percentage fields are copied into the
            // fixed-amount fields, so every later branch that adds EPFVOL_ER_AMT or EPFVOL_EE_AMT
            // uses those values as amounts.
            if (EPF_VOLNTRY_DESC == "A")
            {
                EPFVOL_ER_AMT = EmpEr_EPFVOL_Percentage;
                EPFVOL_EE_AMT = EmpEe_EPFVOL_Percentage;
            }
            // A wage from 0 to 10 inclusive yields no contribution: the method returns before any
            // rate is applied, so the main pay fields keep their previous values. A negative wage
            // passes this test but fails the next one, with the same effect.
            if (EPF_Wage >= 0 && EPF_Wage <= 10)
            {
                return;
            }
            if (EPF_Wage > 0)
            {
                // The entry wage is saved here and written back at the end, so the caller sees
                // EPF_Wage as it was on entry.
                tmpEPF_Wage = EPF_Wage;

                // Each listed class replaces the rates with its own; any class not listed, such as
                // CUSTOM4, keeps the rates already held. CLASS3 clears the employer type, so no
                // employer percentage amount is computed for it. CLASS4 sets only the employee
                // rate and keeps the employer rate already held.
                if (aEPF_CLASS == "CLASS2")
                {
                    _EPF_BY_ER_TYPE = "P";
                    _EPF_BY_EE_TYPE = "P";
                    EmpEe_EPF_Percentage = 0.11;
                    EmpEr_EPF_Percentage = 0.12;
                }

                if (aEPF_CLASS == "CLASS3")
                {
                    _EPF_BY_ER_TYPE = "";
                    _EPF_BY_EE_TYPE = "P";
                    EmpEe_EPF_Percentage = 0.055;
                }
                if (aEPF_CLASS == "CLASS4")
                {
                    _EPF_BY_ER_TYPE = "P";
                    _EPF_BY_EE_TYPE = "P";
                    EmpEe_EPF_Percentage = 0.11;
                }
                if (aEPF_CLASS == "CLASS5")
                {
                    _EPF_BY_ER_TYPE = "P";
                    _EPF_BY_EE_TYPE = "P";
                    EmpEr_EPF_Percentage = 0.06;
                    EmpEe_EPF_Percentage = 0.055;
                }
                if (aEPF_CLASS == "CLASS6")
                {
                    _EPF_BY_ER_TYPE = "P";
                    _EPF_BY_EE_TYPE = "P";
                    EmpEr_EPF_Percentage = 0.065;
                    EmpEe_EPF_Percentage = 0.055;
                }
                if (aEPF_CLASS == "CLASS7")
                {
                    _EPF_BY_ER_TYPE = "P";
                    _EPF_BY_EE_TYPE = "P";
                    EmpEr_EPF_Percentage = 0.13;
                    EmpEe_EPF_Percentage = 0.11;
                }
                if (aEPF_CLASS == "CLASS8")
                {
                    _EPF_BY_ER_TYPE = "P";
                    _EPF_BY_EE_TYPE = "P";
                    EmpEr_EPF_Percentage = 0.12;
                    EmpEe_EPF_Percentage = 0.08;
                }
                if (aEPF_CLASS == "CLASS9")
                {
                    _EPF_BY_ER_TYPE = "P";
                    _EPF_BY_EE_TYPE = "P";
                    EmpEr_EPF_Percentage = 0.13;
                    EmpEe_EPF_Percentage = 0.08;
                }
                if (aEPF_CLASS == "CLASS10")
                {
                    _EPF_BY_ER_TYPE = "P";
                    _EPF_BY_EE_TYPE = "P";
                    EmpEr_EPF_Percentage = 0.06;
                    EmpEe_EPF_Percentage = 0.04;
                }
                if (aEPF_CLASS == "CLASS11")
                {
                    _EPF_BY_ER_TYPE = "P";
                    _EPF_BY_EE_TYPE = "P";
                    EmpEr_EPF_Percentage = 0.065;
                    EmpEe_EPF_Percentage = 0.04;
                }

                // Runs after the class rates are fixed and before any amount is computed.
                CheckEPF_Method();

                // Unless IS_COMP_EPFVOL is "T", voluntary contributions are kept in their own pay
                // fields. With "T" they are folded into the main EPF amounts, and the voluntary
                // fields end at zero.
                if (IS_COMP_EPFVOL != "T")
                {
                    // When the negative-wage flag is set, both amounts become zero, but the
                    // balance step still runs. Each result therefore ends as the negated amount
                    // already recorded.
                    if (bIsNegativeWage == true)
                    {
                        EmployerEPF_Pay = 0;
                        EmployeeEPF_Pay = 0;
                    }
                    else
                    {
                        if (_EPF_BY_EE_TYPE == "P")
                        {
                            // The employee amount is the rate applied to LibObj.RTS of the wage,
                            // passed through LibObj.RTH and negated as a deduction. For a wage of
                            // 20000 or more with EPF_NO_ROUND "T", it is recomputed from the raw
                            // wage without RTS.
                            EmployeeEPF_Pay = ((LibObj.RTH((EmpEe_EPF_Percentage * LibObj.RTS(EPF_Wage)))) * -1);

                            //if employee contribute more than 20k salary
                            if (EPF_Wage >= 20000 && EPF_NO_ROUND == "T")
                            {
                                EmployeeEPF_Pay = ((LibObj.RTH((EmpEe_EPF_Percentage * EPF_Wage))) * -1);
                            }
                        }
                        else
                            EmployeeEPF_Pay = EmployeeEPF_Pay;

                        if (_EPF_BY_ER_TYPE == "P")
                        {
                            // The employer amount follows the same pattern without the sign
                            // change, including the raw-wage recompute at 20000 and above.
                            EmployerEPF_Pay = (LibObj.RTH((EmpEr_EPF_Percentage * LibObj.RTS(EPF_Wage))));

                            //if employer contribute more than 20k salary
                            if (EPF_Wage >= 20000 && EPF_NO_ROUND == "T")
                            {
                                EmployerEPF_Pay = (LibObj.RTH((EmpEr_EPF_Percentage * EPF_Wage)));
                            }

                        }
                        else
                            EmployerEPF_Pay = EmployerEPF_Pay;

                        //calculation for employee voluntary
                        //check if EE voluntary should take prorata part or not
                        if (EPF_VOLNTRY_DESC == "P")
                        {
                            // Voluntary description "P" takes a percentage of EPFVOL_Wage through
                            // GetEPFVOLAmt. Any other description uses the fixed amounts, which
                            // for "A" were copied from the percentage fields at the start.
                            EmployeeEPFVOL_Pay = ((GetEPFVOLAmt(EmpEe_EPFVOL_Percentage, EPFVOL_Wage)) * -1);
                            EmployerEPFVOL_Pay = GetEPFVOLAmt(EmpEr_EPFVOL_Percentage, EPFVOL_Wage);
                        }
                        else
                        {
                            EmployeeEPFVOL_Pay = ((EPFVOL_EE_AMT) * -1);
                            EmployerEPFVOL_Pay = EPFVOL_ER_AMT;
                        }
                    }
                    
                    //deduction for employee
                    EmployeeEPF_Pay = EmployeeEPF_Pay * nDivider - (nCurrentEmpEe_EPF);

                    //contribution for employer
                    EmployerEPF_Pay = EmployerEPF_Pay * nDivider - (nCurrentEmpEr_EPF);

                    //deduction for employee
                    EmployeeEPFVOL_Pay = EmployeeEPFVOL_Pay * nDivider - (nCurrentEmpEe_EPFVOL);

                    //contribution for empoyer
                    EmployerEPFVOL_Pay = EmployerEPFVOL_Pay * nDivider - (nCurrentEmpEr_EPFVOL);


                }
                else
                {
                    //if ER contibution is zero, see ER contribution on wage only
                    if (EmpEr_EPFVOL_Percentage == 0)
                    {
                        // With no voluntary employer rate, only the EPF rate applies. A type of
                        // "P" computes a percentage; any other type leaves EmployerEPF_Pay at its
                        // prior value.
                        if (_EPF_BY_ER_TYPE == "P")
                        {
                            // Under the standard setting, CUSTOM4 applies the rate straight to the
                            // wage. Other classes go through GetEPFVOLAmt with the rate scaled by
                            // 100, so 0.12 is passed as 12.
                            if (bIsUsedEPFStandard == true)
                            {
                                if (aEPF_CLASS == "CUSTOM4")
                                {
                                    //ER
                                    EmployerEPF_Pay = (LibObj.RTH((EmpEr_EPF_Percentage * EPF_Wage)));
                                }
                                else
                                {
                                    // bIsERCal is raised only for the span of the call below and
                                    // lowered right after, so anything reading it sees true only
                                    // during this employer computation.
                                    bIsERCal = true;
                                    //ER
                                    EmployerEPF_Pay = (LibObj.RTH(GetEPFVOLAmt(EmpEr_EPF_Percentage * 100, EPF_Wage)));

                                    bIsERCal = false;
                                }
                            }
                            else
                            {
                                if (aEPF_CLASS == "CUSTOM4")
                                {
                                    //ER
                                    EmployerEPF_Pay = (LibObj.RTH((EmpEr_EPF_Percentage * EPF_Wage)));
                                }
                                else
                                {
                                    //ER
                                    EmployerEPF_Pay = (LibObj.RTH((EmpEr_EPF_Percentage * LibObj.RTS(EPF_Wage))));
                                }
                            }

                            // When bIsUsedActualWageAbove20K is set, this replaces whatever the
                            // branches above produced with the rate applied to the unadjusted
                            // wage.
                            if (bIsUsedActualWageAbove20K == true)
                            {
                                //ER
                                EmployerEPF_Pay = (LibObj.RTH((EmpEr_EPF_Percentage * EPF_Wage)));
                            }
                        }
                        else
                        {
                            EmployerEPF_Pay = EmployerEPF_Pay;
                        }
                    }
                    else
                    {
                        //taking two part of % and cal
                        if (_EPF_BY_ER_TYPE == "P")
                        {
                            // The first amount here is a default. The round-total, RTC and
                            // standard modes below can overwrite it; they are tested in that
                            // order, so only the first that applies takes effect, and if none
                            // applies the default stays.
                            if (EPF_VOLNTRY_DESC == "P")
                            {
                                // For CUSTOM4 the two rates are added before scaling and both
                                // apply to EPF_Wage: EPF 0.12 and voluntary 2 give (12 + 2) / 100
                                // = 0.14, and 0.14 * 3000 is 420. Other classes add each
                                // GetEPFVOLAmt result on its own wage and round the sum once.
                                if (aEPF_CLASS == "CUSTOM4")
                                {
                                    //ER
                                    EmployerEPF_Pay = LibObj.RTH(((EmpEr_EPF_Percentage * 100) + EmpEr_EPFVOL_Percentage) / 100 * EPF_Wage);
                                }
                                else
                                {
                                    //ER
                                    EmployerEPF_Pay = (LibObj.RTH(GetEPFVOLAmt(EmpEr_EPF_Percentage * 100, EPF_Wage) + GetEPFVOLAmt(EmpEr_EPFVOL_Percentage, EPFVOL_Wage)));
                                }                                
                            }
                            else
                            {
                                //ER
                                EmployerEPF_Pay = (LibObj.RTH(GetEPFVOLAmt(EmpEr_EPF_Percentage * 100, EPF_Wage) + EPFVOL_ER_AMT));
                            }

                            //total round
                            if (bIsUsedRoundTotal == true)
                            {
                                // With bIsUsedRoundTotal set, a non-fixed voluntary contribution
                                // is either rounded part by part or computed as one combined rate.
                                // A fixed voluntary contribution is added as the amount held in
                                // EPFVOL_ER_AMT.
                                if (bIsUsedFixVoluntary == false)
                                {
                                    //round wage and voluntary wage seperate
                                    if (bIsSeperateCalculation == true)
                                    {
                                        // The separate calculation rounds the EPF part and the
                                        // voluntary part each through LibObj.RTH before adding
                                        // them, so the sum can differ from rounding the total
                                        // once.
                                        if (aEPF_CLASS == "CUSTOM4")
                                        {
                                            //ER
                                            EmployerEPF_Pay = (LibObj.RTH(((EmpEr_EPF_Percentage * 100) * EPF_Wage / 100)) + LibObj.RTH((EmpEr_EPFVOL_Percentage * EPFVOL_Wage) / 100));
                                        }
                                        else
                                        {
                                            //ER
                                            EmployerEPF_Pay = (LibObj.RTH(GetEPFVOLAmt(EmpEr_EPF_Percentage * 100, EPF_Wage)) + LibObj.RTH(GetEPFVOLAmt(EmpEr_EPFVOL_Percentage, EPFVOL_Wage)));
                                        }                                      
                                    }
                                    else
                                    {
                                        // The rates are summed and applied to EPF_Wage once, so
                                        // EPFVOL_Wage plays no part in this case.
                                        if (aEPF_CLASS == "CUSTOM4")
                                        {
                                            //ER
                                            EmployerEPF_Pay = LibObj.RTH((((EmpEr_EPF_Percentage * 100) + EmpEr_EPFVOL_Percentage) / 100 * EPF_Wage));
                                        }
                                        else
                                        {
                                            //ER
                                            EmployerEPF_Pay = ((LibObj.RTH(GetEPFVOLAmt(EmpEr_EPF_Percentage * 100 + EmpEr_EPFVOL_Percentage, EPF_Wage))));
                                        }
                                    }
                                }
                                else
                                {
                                    //ER
                                    EmployerEPF_Pay = (LibObj.RTH(GetEPFVOLAmt(EmpEr_EPF_Percentage * 100, EPF_Wage) + EPFVOL_ER_AMT));
                                }
                            }
                            //if round type is round up after calculate
                            else if (VOL_ROUND_METHOD == "RTC")
                            {
                                // In RTC mode with a percentage voluntary contribution, CUSTOM4
                                // rounds each part. Other classes add the raw voluntary share
                                // (rate / 100 * EPFVOL_Wage) to the GetEPFVOLAmt result and round
                                // once. With a fixed voluntary amount, only that amount is
                                // rounded, and the GetEPFVOLAmt result is added as returned.
                                if (EPF_VOLNTRY_DESC == "P")
                                {
                                    if (aEPF_CLASS == "CUSTOM4")
                                    {
                                        //ER
                                        EmployerEPF_Pay = (LibObj.RTH(((EmpEr_EPF_Percentage * 100) * EPF_Wage / 100)) + LibObj.RTH((EmpEr_EPFVOL_Percentage * EPFVOL_Wage) / 100));
                                    }
                                    else
                                    {
                                        //ER
                                        EmployerEPF_Pay = LibObj.RTH(GetEPFVOLAmt(EmpEr_EPF_Percentage * 100, EPF_Wage) + ((EmpEr_EPFVOL_Percentage / 100) * EPFVOL_Wage));
                                    }                                    
                                }
                                else
                                {
                                    //ER
                                    EmployerEPF_Pay = (GetEPFVOLAmt(EmpEr_EPF_Percentage * 100, EPF_Wage)) + LibObj.RTH(EPFVOL_ER_AMT);
                                }
                            }
                            else if (bIsUsedEPFStandard == true)
                            {
                                // Standard mode is reached only when neither round-total nor RTC
                                // applies. In the separate case, CUSTOM4 sums the raw parts and
                                // rounds once, while other classes sum the GetEPFVOLAmt results
                                // and round. The combined case applies one summed rate to EPF_Wage
                                // with no extra RTH.
                                if (bIsUsedFixVoluntary == false)
                                {
                                    //round wage and voluntary wage seperate
                                    if (bIsSeperateCalculation == true)
                                    {
                                        if (aEPF_CLASS == "CUSTOM4")
                                        {
                                            //ER             
                                            EmployerEPF_Pay = LibObj.RTH((EmpEr_EPF_Percentage * 100) * EPF_Wage / 100 + (EmpEr_EPFVOL_Percentage * EPFVOL_Wage / 100));
                                        }
                                        else
                                            EmployerEPF_Pay = LibObj.RTH(GetEPFVOLAmt(EmpEr_EPF_Percentage * 100, EPF_Wage) + GetEPFVOLAmt(EmpEr_EPFVOL_Percentage, EPFVOL_Wage));
                                    }
                                    else
                                    {
                                        //ER
                                        EmployerEPF_Pay = GetEPFVOLAmt((EmpEr_EPF_Percentage * 100) + EmpEr_EPFVOL_Percentage, EPF_Wage);
                                    }
                                }
                                else
                                {
                                    // A fixed voluntary amount under the standard mode sets
                                    // bIsERCal for this one call only, as in the zero-voluntary
                                    // branch.
                                    bIsERCal = true;
                                    //ER
                                    EmployerEPF_Pay = (LibObj.RTH(GetEPFVOLAmt(EmpEr_EPF_Percentage * 100, EPF_Wage) + EPFVOL_ER_AMT));
                                    bIsERCal = false;
                                }
                            } 
                        }
                        else
                        {
                            EmployerEPF_Pay = EmployerEPF_Pay;
                        }
                    }

                    // The employee side mirrors the employer side but negates every result. With
                    // no voluntary employee rate, the raw-wage recompute at 20000 with
                    // EPF_NO_ROUND "T" replaces the amount; the employer side uses
                    // bIsUsedActualWageAbove20K instead.
                    if (EmpEe_EPFVOL_Percentage == 0)
                    {
                        if (_EPF_BY_EE_TYPE == "P")
                        {
                            if (bIsUsedEPFStandard == true)
                            {
                                if (aEPF_CLASS == "CUSTOM4")
                                {
                                    //EE
                                    EmployeeEPF_Pay = ((LibObj.RTH((EmpEe_EPF_Percentage * EPF_Wage))) * -1);
                                }
                                else
                                {
                                    // bIsEECal plays the same part for the employee as bIsERCal
                                    // does for the employer, raised only around this call.
                                    bIsEECal = true;
                                    //EE
                                    EmployeeEPF_Pay = ((LibObj.RTH(GetEPFVOLAmt(EmpEe_EPF_Percentage * 100, EPF_Wage))) * -1);
                                    bIsEECal = false;
                                }
                            }
                            else
                            {
                                if (aEPF_CLASS == "CUSTOM4")
                                {
                                    //EE
                                    EmployeeEPF_Pay = ((LibObj.RTH((EmpEe_EPF_Percentage * EPF_Wage))) * -1);
                                }
                                else
                                {
                                    //EE
                                    EmployeeEPF_Pay = ((LibObj.RTH((EmpEe_EPF_Percentage * LibObj.RTS(EPF_Wage)))) * -1);
                                }
                            }
                            //if employee contribute more than 20k salary
                            if (EPF_Wage >= 20000 && EPF_NO_ROUND == "T")
                            {
                                EmployeeEPF_Pay = ((LibObj.RTH((EmpEe_EPF_Percentage * EPF_Wage))) * -1);
                            }

                        }
                        else
                        {
                            EmployeeEPF_Pay = EmployeeEPF_Pay;
                        }
                    }
                    else
                    {
                        if (_EPF_BY_EE_TYPE == "P")
                        {
                            // A non-fixed voluntary employee contribution gets a default amount
                            // that the round-total, RTC or standard modes may overwrite. At 20000
                            // or more with EPF_NO_ROUND "T", the default rounds the two parts
                            // separately and sums them. A fixed voluntary contribution takes the
                            // last branch and is not touched by those modes.
                            if (bIsUsedFixVoluntary == false)
                            {
                                //if employee contribute more than 20k salary
                                if (EPF_Wage >= 20000 && EPF_NO_ROUND == "T")
                                    EmployeeEPF_Pay = ((LibObj.RTH(GetEPFVOLAmt(EmpEe_EPF_Percentage * 100, EPF_Wage)) + LibObj.RTH(GetEPFVOLAmt(EmpEe_EPFVOL_Percentage, EPFVOL_Wage))) * -1);
                                else
                                {
                                    // Equal wages allow one combined rate: 10% EPF and 2 voluntary
                                    // give 12% of the wage. Otherwise each rate applies to its own
                                    // wage and the sum is rounded once.
                                    if (EPF_Wage == EPFVOL_Wage)
                                    {
                                        if (aEPF_CLASS == "CUSTOM4")
                                        {
                                            //EE single formula. eg.10% EE + RM10 voluntary EE. wage 600
                                            EmployeeEPF_Pay = LibObj.RTH(((EmpEe_EPF_Percentage * 100) + EmpEe_EPFVOL_Percentage) / 100 * EPF_Wage) * -1;
                                        }
                                        else
                                        {
                                            //EE single fromula, if EE voluntary is by amount
                                            EmployeeEPF_Pay = ((LibObj.RTH(GetEPFVOLAmt(EmpEe_EPF_Percentage * 100 + EmpEe_EPFVOL_Percentage, EPF_Wage))) * -1);
                                        }
                                    }
                                    else
                                    {
                                        if (aEPF_CLASS == "CUSTOM4")
                                        {
                                            //EE separately formula EE % & EE Fixed vol
                                            EmployeeEPF_Pay = (LibObj.RTH((EmpEe_EPF_Percentage * 100) * EPF_Wage / 100) + LibObj.RTH((EmpEe_EPFVOL_Percentage * EPFVOL_Wage / 100))) * -1;
                                        }
                                        else
                                            //EE separately formula EE % & EE Fixed vol
                                            EmployeeEPF_Pay = LibObj.RTH(GetEPFVOLAmt(EmpEe_EPF_Percentage * 100, EPF_Wage) + GetEPFVOLAmt(EmpEe_EPFVOL_Percentage, EPFVOL_Wage)) * -1;
                                    }
                                }

                                //frictional contribution total round
                                if (bIsUsedRoundTotal == true)
                                {
                                    // With round total, the separate calculation rounds each part
                                    // before adding. Otherwise one combined rate is applied to
                                    // EPF_Wage.
                                    if (bIsSeperateCalculation == true)
                                    {
                                        if (aEPF_CLASS == "CUSTOM4")
                                        {
                                            //round wage and voluntary wage seperate
                                            EmployeeEPF_Pay = (LibObj.RTH((EmpEe_EPF_Percentage * 100) * EPF_Wage / 100) + LibObj.RTH((EmpEe_EPFVOL_Percentage * EPFVOL_Wage / 100))) * -1;
                                        }
                                        else
                                        {
                                            //round wage and voluntary wage seperate
                                            EmployeeEPF_Pay = (LibObj.RTH(GetEPFVOLAmt(EmpEe_EPF_Percentage * 100, EPF_Wage)) + LibObj.RTH(GetEPFVOLAmt(EmpEe_EPFVOL_Percentage, EPFVOL_Wage))) * -1;
                                        }
                                        
                                    }
                                    else
                                    {
                                        if (aEPF_CLASS == "CUSTOM4")
                                        {
                                            //round wage and voluntary wage together
                                            EmployeeEPF_Pay = LibObj.RTH((((EmpEe_EPF_Percentage * 100) + EmpEe_EPFVOL_Percentage) / 100 * EPF_Wage)) * -1;
                                        }
                                        else
                                            EmployeeEPF_Pay = ((LibObj.RTH(GetEPFVOLAmt(EmpEe_EPF_Percentage * 100 + EmpEe_EPFVOL_Percentage, EPF_Wage))) * -1);
                                    }
                                }
                                else if (VOL_ROUND_METHOD == "RTC")
                                {
                                    // In RTC mode, non-CUSTOM4 classes add a percentage voluntary
                                    // contribution raw and round the total once. A fixed voluntary
                                    // amount is rounded alone and added to the unrounded
                                    // GetEPFVOLAmt result.
                                    if (EPF_VOLNTRY_DESC == "P")
                                    {
                                        if (aEPF_CLASS == "CUSTOM4")
                                        {
                                            EmployeeEPF_Pay = (LibObj.RTH(((EmpEe_EPF_Percentage * 100) * EPF_Wage / 100)) + LibObj.RTH((EmpEe_EPFVOL_Percentage * EPFVOL_Wage / 100))) * -1;
                                        }
                                        else
                                        {
                                            EmployeeEPF_Pay = LibObj.RTH(GetEPFVOLAmt(EmpEe_EPF_Percentage * 100, EPF_Wage) + ((EmpEe_EPFVOL_Percentage / 100) * EPFVOL_Wage)) * -1;
                                        }                                        
                                    }
                                    else
                                    {
                                        EmployeeEPF_Pay = (GetEPFVOLAmt(EmpEe_EPF_Percentage * 100, EPF_Wage) + LibObj.RTH(EPFVOL_EE_AMT)) * -1;
                                    }
                                }
                                else if (bIsUsedEPFStandard == true)
                                {
                                    // In standard mode, the separate case adds the parts before a
                                    // single RTH. The combined case passes the summed rate through
                                    // GetEPFVOLAmt with no further RTH.
                                    if (bIsUsedFixVoluntary == false)
                                    {
                                        //round wage and voluntary wage seperate
                                        if (bIsSeperateCalculation == true)
                                        {
                                            if (aEPF_CLASS == "CUSTOM4")
                                            {
                                                //round wage and voluntary wage seperate
                                                EmployeeEPF_Pay = LibObj.RTH((EmpEe_EPF_Percentage * 100) * EPF_Wage / 100 + (EmpEe_EPFVOL_Percentage * EPFVOL_Wage / 100)) * -1;
                                            }
                                            else
                                                EmployeeEPF_Pay = LibObj.RTH(GetEPFVOLAmt(EmpEe_EPF_Percentage * 100, EPF_Wage) + GetEPFVOLAmt(EmpEe_EPFVOL_Percentage, EPFVOL_Wage)) * -1;
                                        }
                                        else
                                        {
                                            //round wage and voluntary wage together
                                            EmployeeEPF_Pay = GetEPFVOLAmt((EmpEe_EPF_Percentage * 100) + EmpEe_EPFVOL_Percentage, EPF_Wage) * -1;
                                        }
                                    }
                                    else
                                    {
                                        if (aEPF_CLASS == "CUSTOM4")
                                        {
                                            EmployeeEPF_Pay = LibObj.RTH((((EmpEe_EPF_Percentage * 100) + EmpEe_EPFVOL_Percentage) / 100 * EPF_Wage)) * -1;
                                        }
                                        else
                                        {
                                            bIsEECal = true;
                                            EmployeeEPF_Pay = LibObj.RTH(GetEPFVOLAmt(EmpEe_EPF_Percentage * 100, EPF_Wage) + EPFVOL_EE_AMT) * -1;
                                            bIsEECal = false;
                                        }
                                    }
                                }                                
                            }
                            else
                            {
                                // For a fixed voluntary amount, the EPF share from GetEPFVOLAmt
                                // plus EPFVOL_EE_AMT is rounded once and negated. The standard
                                // setting differs only in raising bIsEECal during the call.
                                if (bIsUsedEPFStandard == true)
                                {
                                    bIsEECal = true;
                                    EmployeeEPF_Pay = LibObj.RTH(GetEPFVOLAmt(EmpEe_EPF_Percentage * 100, EPF_Wage) + EPFVOL_EE_AMT) * -1;
                                    bIsEECal = false;
                                }
                                else
                                {
                                    EmployeeEPF_Pay = LibObj.RTH(GetEPFVOLAmt(EmpEe_EPF_Percentage * 100, EPF_Wage) + EPFVOL_EE_AMT) * -1;
                                }
                            }

                            
                        }
                        else
                        {
                            EmployeeEPF_Pay = EmployeeEPF_Pay;
                        }
                    }

                    //deduction for employee
                    EmployeeEPF_Pay = EmployeeEPF_Pay * nDivider - (nCurrentEmpEe_EPF);

                    //contribution for employer
                    EmployerEPF_Pay = EmployerEPF_Pay * nDivider - (nCurrentEmpEr_EPF);

                    //deduction for employee
                    EmployeeEPFVOL_Pay = 0;

                    //contribution for empoyer
                    EmployerEPFVOL_Pay = 0;
                }

                // CLASS3 and CLASS4 add a flat 5 to the employer amount. nCurrentEmpEr_EPF is
                // subtracted only in the balance step, and the result is floored at 0.
                if ((aEPF_CLASS == "CLASS3") || (aEPF_CLASS == "CLASS4"))
                {
                    // A balance of 12 becomes 17. A balance of -8 becomes -3 and is then set to 0.
                    EmployerEPF_Pay = EmployerEPF_Pay + 5;

                    if (EmployerEPF_Pay < 0)
                    {
                        EmployerEPF_Pay = 0;
                    }
                }
                
                EPF_Wage = tmpEPF_Wage;
            }
        }

        /// <summary>
        /// Prepares what CalculateEPF reads: the rate types, fractional EPF rates, whole-number
        /// voluntary percentages, nDivider, nMultiplier, and the period's EPF_Wage and EPFVOL_Wage.
        /// If TableEPF_MY has no rows, both types stay empty and both rates stay zero, so only a
        /// class override in CalculateEPF can yield a percentage amount.
        /// </summary>
        protected void CheckEPFPara()
        {
            _EPF_BY_EE_TYPE = "";
            _EPF_BY_ER_TYPE = "";
            EmpEr_EPF_Percentage = 0;
            EmpEe_EPF_Percentage = 0;

            // The voluntary percentages are copied unchanged, so they keep the whole-number scale
            // that CalculateEPF expects.
            EmpEr_EPFVOL_Percentage = EPF_VOLNTRY_ER_PREC;
            EmpEe_EPFVOL_Percentage = EPF_VOLNTRY_EE_PREC;

            // Every branch sets nDivider and nMultiplier to 1. The current-month wages are
            // therefore added at face value, and the balance step in CalculateEPF does not scale.
            if (CYCLE == "M")
            {
                //RE-MONTH
                if (CheckTerm != "M")
                {
                    nDivider = 1;
                    nMultiplier = 1;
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

            double nYearTD = 0;
            double nCPFWage = 0;
            // The month's wages are added only when the month has not been loaded yet. If it has,
            // nCPFWage is worked out from the EPF_Wage already held.
            if (IsGetMthCPF == false)
            {
                // Called before the two additions, which read nCurrentEPF_Wage and
                // nCurrentEPFVOL_Wage.
                GetMthCPF();
                EPF_Wage += (nCurrentEPF_Wage * nMultiplier);
                EPFVOL_Wage += (nCurrentEPFVOL_Wage * nMultiplier);
            }

            // PERIOD is a yyyyMM string, so its first four characters are the year passed to the
            // other-cycle bonus lookup.
            nYearTD = GetOtherCycleEpfBonusAmount(PERIOD, CYCLE, EMPCODE, PERIOD.Substring(0, 4));
            // Bonus and other-cycle amounts are removed before the wage band is chosen, and the
            // result is floored at 0. For example, a wage of 6000 with a bonus of 1000 and 500
            // from other cycles leaves 4500.
            nCPFWage = EPF_Wage - (nCPFBonusAmt + nYearTD);
            nCPFWage = nCPFWage < 0 ? 0 : nCPFWage;

            // Both rate types come from the row's AGE_CODE, so the employee and employer are
            // always of the same type here. A reduced wage above SALARY_TO1 takes the first rate
            // pair; otherwise the second pair applies.
            if (TableEPF_MY.RowCount > 0)
            {
                _EPF_BY_EE_TYPE = TableEPF_MY.AGE_CODE;
                _EPF_BY_ER_TYPE = TableEPF_MY.AGE_CODE;

                if (nCPFWage > TableEPF_MY.SALARY_TO1)
                {
                    EmpEr_EPF_Percentage = TableEPF_MY.EMP_ER1;
                    EmpEe_EPF_Percentage = TableEPF_MY.EMP_EE1;
                }
                else
                {
                    EmpEr_EPF_Percentage = TableEPF_MY.EMP_ER2;
                    EmpEe_EPF_Percentage = TableEPF_MY.EMP_EE2;

                    //check if got tick actual wage then follow old way
                    if (CheckAllowanceIsBonusTicked(PERIOD, CYCLE, EMPCODE, PERIOD.Substring(0, 4)) == true)
                    {
                        // This tests the full EPF_Wage, not the reduced nCPFWage. With the
                        // allowance ticked, a wage above 5000 sets bIsUsedActualWageER even though
                        // the reduced wage fell in the lower band. This method only ever sets the
                        // flag and never clears it.
                        if (EPF_Wage > 5000)
                        {
                            bIsUsedActualWageER = true;
                        }
                    }
                }
            }

            //convert all to percentage
            if (EmpEr_EPF_Percentage > 1) EmpEr_EPF_Percentage = EmpEr_EPF_Percentage / 100;
            // Rates above 1 are read as whole percentages, so 12 becomes 0.12 while 0.12 is left
            // alone. A stored value of exactly 1 stays 1.
            if (EmpEe_EPF_Percentage > 1) EmpEe_EPF_Percentage = EmpEe_EPF_Percentage / 100;
        }

        /// <summary>
        /// Returns LibObj.CalcAge from the PR approval date to PERIOD. GetCPFFund_Code compares the
        /// result against 1 and 2 to pick the PR band.
        /// </summary>
        protected double GetPRYear()
        {
            return LibObj.CalcAge(PR_Approve_Date, PERIOD);
        }

        /// <summary>
        /// Sets CFund from Fund_Levy and, for the PR cases, from the years since PR approval. A
        /// levy matching no branch, with the conversion flag unset, leaves CFund unchanged. Only
        /// the PR_ER branch goes on to CheckCPF_Group.
        /// </summary>
        protected void GetCPFFund_Code(string cPERIOD)
        {
            // An age above 120 ends the method before dAgeOfEmployee or CFund is set, so both keep
            // their previous values.
            if (LibObj.CalcAge(DOB, PERIOD) > 120) return;

            dAgeOfEmployee = LibObj.CalcAge(DOB, PERIOD);

            // For the listed levies, the code itself becomes the fund, except CLASS1, which maps
            // to S.
            if (Fund_Levy == "CLASS1" || Fund_Levy == "COW" || Fund_Levy == "CSM" || Fund_Levy == "NPE" || Fund_Levy == "MPF"
                || Fund_Levy == "FIX" || Fund_Levy == "VOL1" || Fund_Levy == "VOL2" || Fund_Levy == "VOL3"
                || Fund_Levy == "VOL4" || Fund_Levy == "VOL5" || Fund_Levy == "NPE" || Fund_Levy == "PEN")
            {
                if (Fund_Levy == "CLASS1") CFund = "S";
                else
                    CFund = Fund_Levy;
            }
            else if (Fund_Levy == "PR")
            {
                PRYear = GetPRYear();

                // Up to 1 year gives PR1, above 1 and up to 2 gives PR2, and beyond that gives
                // PR3. For example, 1.5 gives PR2.
                if (PRYear <= 1) CFund = "PR1";
                else if (PRYear > 1 && PRYear <= 2) CFund = "PR2";
                else CFund = "PR3";
            }
            else if (Fund_Levy == "PR_ER")
            {
                // Uses the same banding with an _ER suffix on the first two bands; the third band
                // is plain PR3.
                PRYear = GetPRYear();

                if (PRYear <= 1) CFund = "PR1_ER";
                else if (PRYear > 1 && PRYear <= 2) CFund = "PR2_ER";
                else CFund = "PR3";
                CheckCPF_Group(CFund);
            }
            else if (bIs_FWL_Convert_PR == true)
            {
                // The converted case also sets CPFGroup to 4 and uses S instead of PR3 after two
                // years.
                CPFGroup = 4;
                PRYear = GetPRYear();

                if (PRYear <= 1) CFund = "PR1";
                else if (PRYear > 1 && PRYear <= 2) CFund = "PR2";
                else CFund = "S";
            }
        }

        /// <summary>
        /// Picks the CPF rate table version by period and runs the CPF calculation for the first
        /// age band that fits. PERIOD is compared as a yyyyMM integer, so 201008 loads version "1"
        /// and 201009 or later loads "2".
        /// </summary>
        protected void CheckCPF_Group(string aCPF_CAT)
        {
            if (int.Parse(PERIOD) < int.Parse("201009"))
                TableCPF = new DataAccess._CPFNEW(CONNECTIONS, TRANSACTIONS, "1");
            else
                TableCPF = new DataAccess._CPFNEW(CONNECTIONS, TRANSACTIONS, "2");

            // A remonth run on the monthly cycle falls through to the calculation. Any other
            // monthly run without Is_Deduct_Mid_CPF "T" only calls GetMthCPF and returns, leaving
            // the CPF pay fields untouched.
            if (CheckTerm == "RM" && CYCLE == "M")
            {

            }
            else if (Is_Deduct_Mid_CPF != "T" && CYCLE == "M")
            {
                GetMthCPF();

                return;
            }

            // From here both CPF pays restart at zero, so they stay zero if no age band matches.
            EmployeeCPF_Pay = 0; EmployerCPF_Pay = 0;

            // Periods 201103 through 201112 use the 2012 rate year. Other periods keep CPFYear as
            // held.
            if (Convert.ToInt32(PERIOD) >= Convert.ToInt32("201103"))
            {
                if (Convert.ToInt32(PERIOD) <= Convert.ToInt32("201112")) CPFYear = 2012;
            }

            if (TableCPF.LoadByKey(CPFYear.ToString(), aCPF_CAT) == true)
            {
                TableCPF.Rewind();
                // Rows are walked from the start. The first row whose age range holds the
                // employee's age, or whose AGE_TO of 0 matches any age, sets the CPF parameters
                // and runs CalculateCPF, and then the loop stops. MoveNext runs only on a miss.
                for (int nLoop = 0; nLoop < TableCPF.RowCount; ++nLoop)
                {
                    //check for legal age
                    if ((dAgeOfEmployee >= TableCPF.AGE_FROM && dAgeOfEmployee <= TableCPF.AGE_TO) || TableCPF.AGE_TO == 0)
                    {
                        CheckCPFPara_NEW2007();
                        CalculateCPF();
                        break;
                    }
                    else
                    {
                        TableCPF.MoveNext();
                    }
                }
            }
        }

        /// <summary>
        /// Sums CPFOWWAGE and CPFAWWAGE over the year-to-date rows for this employee and period,
        /// then picks CPF rates from the row TableCPF is positioned on, so TableCPF must already be
        /// loaded.
        /// </summary>
        protected double GetCPF(string aCPFPeriod)
        {
            double nWage = 0;

            DataAccess._MY_YTDEMPL TableCPFEmp = new DataAccess._MY_YTDEMPL(CONNECTIONS, TRANSACTIONS);

            if (TableCPFEmp.LoadByKey(EMPCODE, aCPFPeriod) == true)
            {
                // Stops at the first row with another period or employee, so only the leading
                // block of matching rows is counted.
                for (int nLoop = 0; nLoop < TableCPFEmp.RowCount; nLoop++)
                {
                    if (TableCPFEmp.PERIOD != aCPFPeriod)
                    {
                        break;
                    }
                    if (TableCPFEmp.EMP_CODE != EMPCODE)
                    {
                        break;
                    }

                    nWage = nWage + TableCPFEmp.CPFOWWAGE + TableCPFEmp.CPFAWWAGE;

                    TableCPFEmp.MoveNext();
                }
            }

            // A wage above SALARY_TO1 and up to SALARY_TO2 takes the S2 employer rate with no
            // employee share. Any other wage, including one at or below SALARY_TO1, takes the S4
            // pair.
            if (nWage > TableCPF.SALARY_TO1 && nWage <= TableCPF.SALARY_TO2)
            {
                EmpEr_CPF_Percentage = TableCPF.S2_ER;
                EmpEe_CPF_Percentage = 0;
            }
            else
            {
                EmpEr_CPF_Percentage = TableCPF.S4_ER;
                EmpEe_CPF_Percentage = TableCPF.S4_EE;
            }


            TableCPFEmp = null;

            return nWage;
        }

        /// <summary>
        /// Adds CPF for the hire month and the month after to the pay fields already held. In both
        /// months the employer gets the difference between the employer and employee rates on that
        /// month's wage; only the second month adds a prorated employee share. Rates are whole
        /// percentages divided by 100, and results go through FltRound to 2 places.
        /// </summary>
        protected void DoProrateCPF()
        {
            int nHired_Year = Hired_Date.Year;
            int nHired_Month = Hired_Date.Month;

            int nCount = LibObj.DaysInMonth(Hired_Date.Month, Hired_Date.Year);
            int nDays = LibObj.DaysInMonth(Hired_Date.Month, Hired_Date.Year) - Hired_Date.Month + 1;

            // Period keys are yyyyMM with the month zero-padded, so March 2024 gives 202403.
            String sYearsMonth;
            //Step 1: Add first month into epf
            if (nHired_Month > 9)
                sYearsMonth = nHired_Year.ToString() + nHired_Month.ToString();
            else
                sYearsMonth = nHired_Year.ToString() + "0" + nHired_Month.ToString();

            //Get Wage payment 
            nWage = GetCPF(sYearsMonth);
            // A wage of 3000 with employer rate 17 and employee rate 0 adds 510.00 to
            // EmployerCPF_Pay. nWage is not declared in this method, so the last wage read stays
            // on it afterwards.
            EmployerCPF_Pay = EmployerCPF_Pay + LibObj.FltRound((nWage * (EmpEr_CPF_Percentage - EmpEe_CPF_Percentage) / 100), 2);
            //End First month

            //Step 2: Add next month into epf
            nHired_Month = nHired_Month + 1;
            // December rolls over to January of the next year in the key, so a hire in December
            // 2023 gives 202401.
            if (nHired_Month > 12)
            {
                nHired_Month = 1;
                sYearsMonth = (nHired_Year + 1).ToString() + "01";
            }
            else
            {
                if (nHired_Month > 9)
                    sYearsMonth = nHired_Year.ToString() + nHired_Month.ToString();
                else
                    sYearsMonth = nHired_Year.ToString() + "0" + nHired_Month.ToString();
            }

            //Get Wage payment 
            nWage = GetCPF(sYearsMonth);
            nCount = LibObj.DaysPerMonth(nHired_Year, nHired_Month);

            DateTime tmpHired_Date = Hired_Date.AddDays(30);

            // These are the days left in the second month after the hire date plus 30 days. In a
            // 30-day month with that date on the 10th, nDays is 30 - 11 = 19.
            nDays = (nCount - (tmpHired_Date.Day + 1));

            // The guard avoids dividing by a zero day count. With a wage of 3000, 30 days, 19 days
            // and employee rate 20, the share is 3000 / 30 * 19 * 0.2 = 380, stored as -380.00.
            if (nCount > 0)
                EmployeeCPF_Pay = EmployeeCPF_Pay + LibObj.FltRound((nWage / nCount * nDays * EmpEe_CPF_Percentage / 100 * -1), 2);

            EmployerCPF_Pay = EmployerCPF_Pay + LibObj.FltRound((nWage * (EmpEr_CPF_Percentage - EmpEe_CPF_Percentage) / 100), 2);
            //End Second month
        }

        /// <summary>
        /// Runs the proration only in the payroll month (nYear, nMonth) that holds the hire date
        /// plus 60 days, comparing months as year * 12 + month. A hire on 15 January 2024 moves to
        /// 15 March 2024, which matches only when nYear is 2024 and nMonth is 3.
        /// </summary>
        protected void GetLastMthCPF()
        {
            DateTime tmpHired_Date = Hired_Date.AddDays(60);

            if (((tmpHired_Date.Year * 12 + tmpHired_Date.Month) == ((nYear * 12) + nMonth)))
                DoProrateCPF();
        }

        /// <summary>
        /// Returns AMT when the employee's allowance counts for PERIOD, and 0 otherwise or when no
        /// record loads; 01/01/1900 marks an unset date. With all dates unset and both months 0,
        /// the amount is returned. With a start date set, it is returned if there is no end date or
        /// the end's yyyyMM is at or after PERIOD; the start date itself is never compared with
        /// PERIOD. With the start date unset, it is returned only when both months are 0.
        /// </summary>
        protected double IsAllowanceEffective(string aAllowCode)
        {
            double dAmount = 0;

            DataAccess._EMP_ALW TableEmpAlw = new DataAccess._EMP_ALW(CONNECTIONS, TRANSACTIONS);

            if (TableEmpAlw.LoadByKey(EMPCODE, aAllowCode) == true)
            {
                if (TableEmpAlw.STARTDATE == DateTime.Parse("01/01/1900") && TableEmpAlw.ENDDATE == DateTime.Parse("01/01/1900")
                    && TableEmpAlw.START_MTH == 0 && TableEmpAlw.END_MTH == 0)
                    dAmount = TableEmpAlw.AMT;
                else if (TableEmpAlw.STARTDATE != DateTime.Parse("01/01/1900"))
                {
                    // The end date becomes yyyyMM with a padded month, so March 2024 gives 202403.
                    // With PERIOD 202404 the allowance has ended and 0 is returned.
                    String sPeriodEnd = TableEmpAlw.ENDDATE.Year.ToString() + TableEmpAlw.ENDDATE.Month.ToString().PadLeft(2, '0');

                    if (TableEmpAlw.ENDDATE == DateTime.Parse("01/01/1900"))
                        dAmount = TableEmpAlw.AMT;
                    else if (int.Parse(sPeriodEnd) >= int.Parse(PERIOD))
                        dAmount = TableEmpAlw.AMT;
                }
                else if (TableEmpAlw.START_MTH == 0 && TableEmpAlw.END_MTH == 0)
                    dAmount = TableEmpAlw.AMT;

            }

            TableEmpAlw = null;

            return dAmount;
        }

        /// <summary>
        /// Totals the effective amounts of the employee's allowances loaded from the period start
        /// date. Only allowances whose master record has IS_FUND "O" and MULTI_CURR null, empty or
        /// NONE are counted. Each counted code is passed to IsAllowanceEffective, which looks the
        /// allowance up again by code.
        /// </summary>
        protected double GetFixAmt()
        {
            double nAmount = 0;
            DataAccess._EMP_ALW TableEmpAlw = new DataAccess._EMP_ALW(CONNECTIONS, TRANSACTIONS);
            BusinessLogic.ALLOWANCE TableALW = new BusinessLogic.ALLOWANCE(CONNECTIONS, TRANSACTIONS);

            if (TableEmpAlw.LoadByKeyStartDate(EMPCODE, ComObj.PERIODSTARTDATE, false) == true)
            {
                for (int nLoop = 0; nLoop < TableEmpAlw.RowCount; ++nLoop)
                {
                    // The @$OTADJU code is skipped. The skip branch moves to the next row itself,
                    // so every pass advances exactly once.
                    if (TableEmpAlw.ALLOW_CODE == "@$OTADJU")
                    {
                        TableEmpAlw.MoveNext();
                        continue;
                    }
                    else
                    {
                        TableALW.ClearDataSet();
                        // Because && short-circuits, the IS_FUND and MULTI_CURR tests are read
                        // only after LoadByKey has returned true.
                        if (TableALW.LoadByKey(TableEmpAlw.ALLOW_CODE) == true && TableALW.IS_FUND == "O" && ((TableALW.MULTI_CURR == "" || TableALW.MULTI_CURR == null) || (TableALW.MULTI_CURR == "NONE")))
                            nAmount = nAmount + IsAllowanceEffective(TableEmpAlw.ALLOW_CODE);
                    }

                    TableEmpAlw.MoveNext();
                }
            }

            TableALW = null;
            TableEmpAlw = null;

            return nAmount;
        }
    }
}
