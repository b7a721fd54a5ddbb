/*
 * Computes statutory payroll deductions for one employee in the current PERIOD and CYCLE: a
 * foreign worker levy line, the CPF fund code, and the EPF contribution and voluntary amounts.
 * DeductNPLFWL depends on GetNewLevy_201107 for the daily levy rate and writes the result as a FWL
 * pay transaction row. CalPayTrxCPF and CalPayTrxEPF read shared state such as Fund_Levy,
 * EPF_CLASS, DOB and the wage fields, then pass control to CheckCPF_Group, CheckEPF_Group or
 * GetMthCPF. CheckEPF_Method sets the flags that GetEPFVOLAmt later reads, so it has to run before
 * that method is used.
 */
using System;
using System.Collections.Generic;

using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollScript.Core;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.PayrollCore.Core;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.WebUtil;


namespace Lorrerex.PayrollCore.Core
{
    public partial class MAL_EPF
    {
        #region FWL
        /// <summary>
        /// Writes a FWL row only if CODE4 is "T", nNPLFWL is non-zero, a levy row for aFWLYear and
        /// Fund_Levy loads with CATEGORY "FWL", and GetNewLevy_201107 returns true; in every other
        /// case it returns and nothing is saved.
        /// </summary>
        protected void DeductNPLFWL(string aFWLYear)
        {
            // The script object is created only on first use and is then kept on the instance for
            // later calls.
            if(ScriptMainObj == null)
                ScriptMainObj = new SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);
            double nFWLAmt = 0.0;
            double nDayRate = 0.0;
            _FW_LEVY objFWL = new _FW_LEVY(CONNECTIONS, TRANSACTIONS);                                       
            if (CODE4 == "T")   
            {
                if (nNPLFWL == 0.0)
                {
                    objFWL = null;
                    return;
                }                
                if (!objFWL.LoadByKey(aFWLYear, Fund_Levy))
                {
                    objFWL = null;
                    return;
                }
                if (objFWL.CATEGORY == "FWL")
	            {
                    // Only the daily rate is used below; the monthly maximum returned through
                    // nFWLAmt is not read in this method.
                    if (GetNewLevy_201107(ref nFWLAmt, ref nDayRate))
                    {
                        _P_DTRXAW objDTRXAW = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
                        // An existing row for this period, cycle, employee, paycode "FWL" and
                        // TRIAL_RAN is updated in place, so running the method again overwrites
                        // that row rather than adding a second one.
                        if (!objDTRXAW.LoadByKey(PERIOD, CYCLE, EMPCODE, "FWL", TRIAL_RAN))
                        {
                            objDTRXAW.AddNew();
                        }
                        else
                        {
                            objDTRXAW.ID = objDTRXAW.ID;
                        }
                        objDTRXAW.EMPCODE = EMPCODE;
                        objDTRXAW.CYCLE = CYCLE;
                        objDTRXAW.PERIOD = PERIOD;
                        objDTRXAW.PAYCODE = "FWL";                       
                        objDTRXAW.FREQUENCY = objDTRXAW.FREQUENCY;
                        objDTRXAW.RATE = objDTRXAW.RATE;
                        objDTRXAW.NO = objDTRXAW.NO;
                        objDTRXAW.DESCR = objDTRXAW.DESCR;

                        // A formula result of exactly 0.0 counts as no override and leads to the
                        // rate calculation. Example: nNPLFWL 3 and nDayRate 10.5 give 3 × 10.5 ×
                        // -1 = -31.5, stored as a negative amount.
                        if (_SCRIPT_RUN && ScriptMainObj.GetValueFromFormulaCode("FWL",EMPCODE,PERIOD,CYCLE) != 0.0)
                            objDTRXAW.AMT_EE = ScriptMainObj.GetValueFromFormulaCode("FWL", EMPCODE, PERIOD, CYCLE);
                        else
                            objDTRXAW.AMT_EE = nNPLFWL * nDayRate * -1;

                        objDTRXAW.COMPANY = _CompanyCode;
                        objDTRXAW.DEPARTMENT = _DepartmentCode;
                        objDTRXAW.CATEGORY = _CategoryCode;
                        objDTRXAW.COSTCENTER = _CostCenterCode;
                        objDTRXAW.FCURR_CODE = _FCurr_Code;

                        if (TRIAL_RUN) objDTRXAW.TRIAL_RUN = "T"; else objDTRXAW.TRIAL_RUN = "F";

                        // The exchange rate is forced to 1.0 when the row has no currency or its
                        // trimmed currency equals FCurr_Code; otherwise the value already on the
                        // row is kept.
                        if (string.IsNullOrEmpty(objDTRXAW.FCURR_CODE)) objDTRXAW.EXCHANGE_RATE = 1.0; else if (FCurr_Code.Trim() == objDTRXAW.FCURR_CODE.Trim()) objDTRXAW.EXCHANGE_RATE = 1.0; else objDTRXAW.EXCHANGE_RATE = objDTRXAW.EXCHANGE_RATE;

                        objDTRXAW.BATCH_GROUP = _BATCH_GROUP;
                        objDTRXAW.CPFREFERENCE = _EMPLOYER_CPF_REF;

                        LibObj = new Library();
                        // The amount is rounded to 8 decimals first and then to 2 decimals.
                        objDTRXAW.AMT_EE = LibObj.FltRound(LibObj.FltRound(objDTRXAW.AMT_EE, 8), 2);

                        objDTRXAW.Save(2);
                        objDTRXAW = null;
	                }
                }                
            }            
            objFWL = null;
        }

        /// <summary>
        /// Returns true whenever PERIOD falls in a handled range, even if the levy lookup fails; in
        /// that case both outputs stay at 0 and a message is logged. Returns false for the excluded
        /// fund codes and for periods below 201001.
        /// </summary>
        protected bool GetNewLevy_201107(ref double MAX_PER_MTH, ref double DAILY_RATE) 
        {
            bool bisfound = false;
            MESSAGELOG LogObj = new MESSAGELOG(CONNECTIONS, TRANSACTIONS);
            _FW_LEVY objFWL_LEVY = new _FW_LEVY(CONNECTIONS, TRANSACTIONS);
            MAX_PER_MTH = 0;
            DAILY_RATE = 0;

            // These fund codes never get a levy rate, and both outputs stay zeroed.
            if (Fund_Levy == "NONE" || 
                Fund_Levy == "CLASS1" || 
                Fund_Levy == "PR" || 
                Fund_Levy == "PR_ER")
                    return bisfound;

            // PERIOD must parse as an integer, otherwise int.Parse throws. The numeric comparison
            // works because the period strings are fixed-width digits.
            if (int.Parse(PERIOD) >= int.Parse("201001") &&
                 int.Parse(PERIOD) <= int.Parse("201012"))
            {               
                bisfound = true;
                // Periods 201001 to 201006 read levy part "1", and the rest of the range reads
                // part "2". The lookup year is nYear, not PERIOD.
                if (int.Parse(PERIOD) >= int.Parse("201001") && 
                    int.Parse(PERIOD) <= int.Parse("201006"))
                {
                    if (!objFWL_LEVY.LoadByKey(nYear.ToString(), Fund_Levy.Trim(), "FWL", "1"))
                    {
                        LogObj.LogThis(Fund_Levy + " Levy code not found  Year " + nYear.ToString());
                    }
                    else
                    {
                        MAX_PER_MTH = objFWL_LEVY.MAX_PER_MTH;
                        DAILY_RATE = objFWL_LEVY.DAILY_RATE;
                    }                  
                }
                else
                {
                    if (!objFWL_LEVY.LoadByKey(nYear.ToString(), Fund_Levy, "FWL", "2"))
                        LogObj.LogThis(Fund_Levy + " Levy code not found @ YEAR: " + nYear.ToString() + " [Part 2]");
                    else
                    {
                        MAX_PER_MTH = objFWL_LEVY.MAX_PER_MTH;
                        DAILY_RATE = objFWL_LEVY.DAILY_RATE;
                    }                  
                }                
            }
            else if (int.Parse(PERIOD) >= int.Parse("201101") && 
                     int.Parse(PERIOD) <= int.Parse("201112"))
            {
                    bisfound = true;
                // Uses the same part "1" or "2" split as the first range. Example: 201103 reads
                // part "1" and 201109 reads part "2".
                if (int.Parse(PERIOD) >= int.Parse("201101") && 
                    int.Parse(PERIOD) <= int.Parse("201106"))
                {
                    if (!objFWL_LEVY.LoadByKey(nYear.ToString(), Fund_Levy, "FWL", "1"))
                    {
                        LogObj.LogThis(Fund_Levy + " Levy code not found. @ Year: " + nYear.ToString());
                    }
                    else
                    {
                        MAX_PER_MTH = objFWL_LEVY.MAX_PER_MTH;
                        DAILY_RATE = objFWL_LEVY.DAILY_RATE;
                    }                  
                }
                else
                {
                    if (!objFWL_LEVY.LoadByKey(nYear.ToString(), Fund_Levy, "FWL", "2"))
                    {
                        LogObj.LogThis(Fund_Levy + " Levy code not found. @ Year: " + nYear.ToString());
                    }
                    else
                    {
                        MAX_PER_MTH = objFWL_LEVY.MAX_PER_MTH;
                        DAILY_RATE = objFWL_LEVY.DAILY_RATE;
                    }                  
                }                
            }
            else if (int.Parse(PERIOD) >= int.Parse("201201") && 
                     int.Parse(PERIOD) <= int.Parse("201212"))
            {
                bisfound = true;
                // Uses the same first-half and second-half split for this range.
                if (int.Parse(PERIOD) >= int.Parse("201201") && 
                    int.Parse(PERIOD) <= int.Parse("201206"))
                {
                    if (!objFWL_LEVY.LoadByKey(nYear.ToString(), Fund_Levy, "FWL", "1"))
                        LogObj.LogThis(Fund_Levy + " Levy code not found @ Year: " + nYear.ToString());
                    else
                    {
                        MAX_PER_MTH = objFWL_LEVY.MAX_PER_MTH;
                        DAILY_RATE = objFWL_LEVY.DAILY_RATE;
                    }                  
                }
                else
                {
                    if (!objFWL_LEVY.LoadByKey(nYear.ToString(), Fund_Levy, "FWL", "2"))
                        LogObj.LogThis(Fund_Levy + " Levy code not found @ Year: " + nYear.ToString());
                    else
                    {
                        MAX_PER_MTH = objFWL_LEVY.MAX_PER_MTH;
                        DAILY_RATE = objFWL_LEVY.DAILY_RATE;
                    }                  
                }                
            }
            else if(int.Parse(PERIOD) >= int.Parse("201301"))
            {
                bisfound = true;
                // From 201301 on, only part "2" is looked up, and its rates are copied to the
                // outputs when found.
                if(!objFWL_LEVY.LoadByKey(nYear.ToString(), Fund_Levy,"FWL", "2"))
                {
                    LogObj.LogThis(Fund_Levy + " Levy code not found @ Year: " + nYear.ToString());
                }
                else
                {
                    MAX_PER_MTH = objFWL_LEVY.MAX_PER_MTH;
                    DAILY_RATE = objFWL_LEVY.DAILY_RATE;
                }
            }


            return bisfound;
        }
        #endregion

        #region "CPF"

        /// <summary>
        /// Resets CPFGroup, skips employees whose calculated age exceeds 120, and maps Fund_Levy to
        /// the CFund code passed to CheckCPF_Group. Codes not handled below fall through to
        /// GetMthCPF.
        /// </summary>
        protected void CalPayTrxCPF()
        {
            CPFGroup = 0;

            if (LibObj.CalcAge(DOB, PERIOD) > 120)
                return;

            dAgeOfEmployee = LibObj.CalcAge(DOB, PERIOD);

            // CLASS1 is mapped to "S". Every other listed code is used as the CFund value
            // unchanged.
            if (Fund_Levy == "CLASS1" ||
                Fund_Levy == "COW" ||
                Fund_Levy == "CSM" ||
                Fund_Levy == "NPE" ||
                Fund_Levy == "MPF" ||
                Fund_Levy == "FIX" ||
                Fund_Levy == "VOL1" ||
                Fund_Levy == "VOL2" ||
                Fund_Levy == "VOL3" ||
                Fund_Levy == "VOL4" ||
                Fund_Levy == "VOL5" ||
                Fund_Levy == "NPE" ||
                Fund_Levy == "PEN")
	        {
                if (Fund_Levy == "CLASS1")
		            CFund = "S";
	            else
	                CFund = Fund_Levy;
                CheckCPF_Group(CFund);
	        }
	        else if (Fund_Levy == "PR")
	        {
                CPFGroup = 4;
                PRYear = GetPRYear();
		  
                // Buckets the PR year: up to 1 gives PR1, above 1 up to 2 gives PR2, and anything
                // higher gives PR3. Example: PRYear 2 gives PR2 and PRYear 3 gives PR3.
                if (PRYear <= 1)
                    CFund = "PR1";
                else if (PRYear > 1 && PRYear <= 2)
                    CFund = "PR2";
                else
                    CFund = "PR3";
                CheckCPF_Group(CFund);
	        }
	        else if (Fund_Levy == "PR_ER")
	        {
                CPFGroup = 4;
                PRYear = GetPRYear();
		  
                // Same buckets as PR, but the first two years use the _ER variants. The third and
                // later years share PR3.
                if (PRYear <= 1)
                    CFund = "PR1_ER";
                else if (PRYear > 1 && PRYear <= 2)
                    CFund = "PR2_ER";
                else
                    CFund = "PR3";
                CheckCPF_Group(CFund);
	        }
	        else
            {
                // Employees converted from FWL follow the PR bucketing, except that after two
                // years they map to "S" instead of PR3.
                if (bIs_FWL_Convert_PR)
                {
                    CPFGroup = 4;
                    PRYear = GetPRYear();
		  
                    if (PRYear <= 1)
                        CFund = "PR1";
                    else if (PRYear > 1 && PRYear <= 2)
                        CFund = "PR2";
                    else
                        CFund = "S";
                    CheckCPF_Group(CFund);
                }
                else
                {
                    // When no fund code applies, the CPF wage is cleared before the monthly CPF
                    // routine runs.
                    CPF_Wage = 0;
		            GetMthCPF();	
                }	          
            }
            
        }
        #endregion

        #region "EPF"

        /// <summary>
        /// For a monthly cycle without mid-month deduction, this only clears the voluntary pay
        /// amounts. Otherwise it copies settings onto PCB_MyObj and dispatches on EPF_CLASS.
        /// </summary>
        protected void CalPayTrxEPF()
        {            
            if (CYCLE == "M" && Is_Deduct_Mid_CPF != "T")
            {
                PCB_MyObj.TRIAL_RUN = TRIAL_RUN;
                EPF_Wage = EPF_Wage;
                EmployerEPFVOL_Pay = 0;
                EmployeeEPFVOL_Pay = 0;
              
            }
            else
            {
                // Both wages are saved here and written back at the end, so any change
                // CheckEPF_Group makes to them does not outlast this call.
                double tempWage = this.EPF_Wage;
                double tempVlWage = this._EPFVOL_Wage;
               
                CPFGroup = 0;
              
                // An age above 120 leaves the method before the wages are restored. Only CPFGroup
                // has changed at that point.
                if (LibObj.CalcAge(DOB, PERIOD) > 120)
                    return;

                AGEOFEMPLOYEE = LibObj.CalcAge(DOB, PERIOD);
                // PCB_MyObj receives age, age-check, voluntary, adjust-basic, trial and rounding
                // settings before any EPF calculation uses it.
                PCB_MyObj.AGEOFEMPLOYEE = AGEOFEMPLOYEE;
                PCB_MyObj.EPF_AGE_CHECK = this.EPF_AGE_CHECK;
                PCB_MyObj.EPF_VOLNTRY_DESC = this.EPF_VOLNTRY_DESC;
                PCB_MyObj.IS_ADJ_BASIC = this.IS_ADJ_BASIC;
                PCB_MyObj.TRIAL_RUN = TRIAL_RUN;
                PCB_MyObj.EPF_NO_ROUND = this.EPF_NO_ROUND;
                if (EPF_CLASS != null && EPF_CLASS.Trim() != "")
                {
                  
                    // Only class names starting with "CLASS" or "CUSTOM" go to table-driven
                    // calculation. A blank EPF_CLASS skips both branches.
                    if (EPF_CLASS.Length >= 5 && (EPF_CLASS.Substring(0, 5) == "CLASS" || (EPF_CLASS.Length >= 6 && EPF_CLASS.Substring(0,6) == "CUSTOM")))
                    {
                        CheckEPF_Group(EPF_CLASS);
                    }
                    else
                    {
                        // Zeroing the temporaries as well means that both EPF wages end up at 0
                        // after the restore below.
                        EPF_Wage = 0;
                        EmployerEPFVOL_Pay = 0;
                        EmployeeEPFVOL_Pay = 0;
                      
                        tempWage = 0.0;
                        tempVlWage = 0.0;
                        FEpfWage = 0.0;
                        
                        GetMthCPF();
                    }
                }

                EPF_Wage = tempWage;
                EPFVOL_Wage = tempVlWage;
                
            }
           
        }


        /// <summary>
        /// checks if employee has existing contribution eligible for specified KWSP Class
        /// Calculates the monthly contribution value for  KWSP Class 1, 2, specify and custom classes
        /// </summary>
        /// <param name="aEPF_CLASS">Specify Employee KWSP Class</param>
        protected void CheckEPF_Group(string aEPF_CLASS)
        {
          
            // A monthly cycle with CheckTerm "M" goes on to calculate. A monthly cycle without
            // mid-month deduction hands over to GetMthCPF and skips everything here.
            if (CheckTerm == "M" && CYCLE == "M")
            {

            }
            else if (Is_Deduct_Mid_CPF != "T" && CYCLE == "M")
            {
                GetMthCPF();
                return;
            } 
            // The four pay amounts are cleared first, so they stay at 0 when no age band matches.
            EmployeeEPF_Pay = 0;
            EmployerEPF_Pay = 0;
            EmployeeEPFVOL_Pay = 0;
            EmployerEPFVOL_Pay = 0;

            TableEPF_MY = new _EPF_MY(CONNECTIONS, TRANSACTIONS);

            // The EPF_CLASS field decides whether a rate table is used, while aEPF_CLASS is the
            // key for the lookup.
            if (EPF_CLASS.Trim() == "CLASS1" || EPF_CLASS.Substring(0, 6).Trim() == "CUSTOM")
            {
                // With the age check on, a single row keyed "1" is loaded and the age is set to 0.
                // That makes the first row match in the loop below, and the employee's age field
                // stays at 0 afterwards.
                if (EPF_AGE_CHECK == "T")
                {
                    TableEPF_MY.LoadByKey("1", aEPF_CLASS, PERIOD.Substring(0, 4));
                   
                    
                    AGEOFEMPLOYEE = 0.0;
                }
                else
                {
                    // The YEAR filter uses the first four characters of PERIOD. It is removed
                    // after the load so it does not affect later loads on this object.
                    TableEPF_MY.param.Add("YEAR", PERIOD.Substring(0, 4));
                    TableEPF_MY.LoadAll(aEPF_CLASS);
                    TableEPF_MY.param.Remove("YEAR");

                }               


                if (TableEPF_MY.RowCount > 0)
                {
                    TableEPF_MY.Rewind();
                    for (int i = 0; i < TableEPF_MY.RowCount; i++)
                    {
                        // The age bands are inclusive at both ends. The first matching row is
                        // used, and the calculation runs at most once with the table positioned on
                        // that row.
                        if ((AGEOFEMPLOYEE >= TableEPF_MY.AGE_FROM && AGEOFEMPLOYEE <= TableEPF_MY.AGE_TO) || AGEOFEMPLOYEE == 0)
                        {
                            this.CheckEPFPara();
                            this.CalculateEPF(aEPF_CLASS);
                            break;
                        }
                        TableEPF_MY.MoveNext();
                    }
                }
            }
            else
            {
                // Other class names are calculated directly, with no rate table lookup.
                this.CheckEPFPara();
                this.CalculateEPF(aEPF_CLASS);
            }
        }


       

        /// <summary>
        /// Derives the flags that GetEPFVOLAmt and the EE/ER calculations read. It must run after
        /// the wages, percentages and VOL_ROUND_METHOD are set.
        /// </summary>
        protected void CheckEPF_Method()
        {
            // The "RT" and "ES" codes set their flags to true, and any other code leaves the
            // existing flag values as they are.
            switch (VOL_ROUND_METHOD)
            {
                case "RT":
                    bIsUsedRoundTotal = true;
                    break;
                case "ES":
                    bIsUsedEPFStandard = true;
                    break;
                default:
                    break;
            }

            if (EPF_VOLNTRY_DESC == "P")
                bIsUsedFixVoluntary = false;
            else
                bIsUsedFixVoluntary = true;
                        

            // Voluntary amounts are calculated separately whenever the voluntary wage differs from
            // the EPF wage.
            if (EPF_Wage != EPFVOL_Wage)
                bIsSeperateCalculation = true;
            else
                bIsSeperateCalculation = false;

            // Actual-wage mode applies only when EPF_Wage is at least 20000.0 and either
            // EPF_NO_ROUND is "T" or the "ES" method is in use.
            if (EPF_Wage >= 20000.0 && EPF_NO_ROUND == "T" || (EPF_Wage >= 20000.0 && bIsUsedEPFStandard))            
                bIsUsedActualWageAbove20K = true;
            else
                bIsUsedActualWageAbove20K = false;

            // The sum differs from the base percentage when the voluntary percentage is non-zero.
            // Example: 11 against 11 + 2 = 13 marks voluntary as existing, provided
            // EPF_VOLNTRY_DESC is "P" and the "ES" method is in use.
            if (EmpEe_EPF_Percentage != (EmpEe_EPF_Percentage + EmpEe_EPFVOL_Percentage) && EPF_VOLNTRY_DESC == "P" && bIsUsedEPFStandard)
                bIsExistedVoluntaryEE = true;
            else
                bIsExistedVoluntaryEE = false;


            if (EmpEr_EPF_Percentage != (EmpEr_EPF_Percentage + EmpEr_EPFVOL_Percentage) && bIsUsedEPFStandard)
                bIsExistedVoluntaryER = true;
            else
                bIsExistedVoluntaryER = false;
            
            
            // The EE actual-wage flag is only ever set to true here, never cleared. With a fixed
            // voluntary amount, the "ES" method also needs the wage of 20000.0 or more.
            if (bIsExistedVoluntaryEE || (bIsUsedActualWageAbove20K && bIsUsedEPFStandard))
            {
                if (!bIsUsedFixVoluntary)
                {                    
                     bIsUsedActualWageEE = true;
                }
                else if (bIsUsedFixVoluntary && bIsUsedActualWageAbove20K)
                {
                    bIsUsedActualWageEE = true;
                }

            }
            else if (bIsUsedActualWageAbove20K && !bIsUsedEPFStandard)
            {
                bIsUsedActualWageEE = true;
            }


            // Mirrors the EE rule for the employer side, using the ER voluntary flag.
            if (bIsExistedVoluntaryER || (bIsUsedActualWageAbove20K && bIsUsedEPFStandard))
            {
                if (!bIsUsedFixVoluntary)
                {
                    bIsUsedActualWageER = true;
                }
                else if (bIsUsedFixVoluntary && bIsUsedActualWageAbove20K)
                {
                    bIsUsedActualWageER = true;
                }

            }
            else if (bIsUsedActualWageAbove20K && !bIsUsedEPFStandard)
            {
                bIsUsedActualWageER = true;               
                
            }

        }

        /// <summary>
        /// Returns aPercent percent of aWage, rounded according to VOL_ROUND_METHOD and the flags
        /// from CheckEPF_Method. The first branch that matches wins.
        /// </summary>
        protected double GetEPFVOLAmt(double aPercent, double aWage)
        {          
            double aEpfVolAmount = 0.0;

            // Example: with "RTL", 2 percent of 3025 is 60.5, which is floored to 60.
            if (VOL_ROUND_METHOD == "RTH")
                aEpfVolAmount = LibObj.RTH((aPercent / 100.0) * aWage);
            else if (VOL_ROUND_METHOD == "RTL")
                aEpfVolAmount = Math.Floor((aPercent / 100.0) * aWage);
            else if (VOL_ROUND_METHOD == "RTC" && EPF_NO_ROUND == "T" && aWage >= 20000.0)
                aEpfVolAmount = LibObj.RTH((aPercent / 100.0) * aWage);
            else if (bIsUsedRoundTotal)
            {
                // Under round-total, a wage of 20000.0 or more is used as is only in actual-wage
                // mode. Every other wage passes through LibObj.RTS before the percentage is
                // applied.
                if (aWage >= 20000.0)
                {
                    if (bIsUsedActualWageAbove20K)
                    {
                        aEpfVolAmount = (aPercent / 100.0) * aWage;
                    }
                    else
                    {
                        aEpfVolAmount = (aPercent / 100.0) * LibObj.RTS(aWage);
                    }
                }
                else
                {
                    aEpfVolAmount = (aPercent / 100.0) * LibObj.RTS(aWage);
                }
            }
            else if (bIsUsedEPFStandard)
            {
                // The wage goes through LibObj.RTS when the side currently being calculated
                // (bIsEECal or bIsERCal) is not in actual-wage mode. If both conditions hold, it
                // passes through twice.
                if (!bIsUsedActualWageEE && bIsEECal)
                    aWage = LibObj.RTS(aWage);

                if (!bIsUsedActualWageER && bIsERCal)
                    aWage = LibObj.RTS(aWage);

                // A separate calculation returns the unrounded product. Otherwise LibObj.RTH is
                // applied to the product.
                if (bIsSeperateCalculation)
                {
                    aEpfVolAmount = (aPercent / 100.0) * aWage;
                }
                else
                {
                    aEpfVolAmount = LibObj.RTH((aPercent / 100.0) * aWage);
                }
            }
            else
                aEpfVolAmount = LibObj.RTH((aPercent / 100.0) * LibObj.RTS(aWage));

            // A method with none of the handled codes or flags falls through to LibObj.RTH applied
            // to the percentage of LibObj.RTS(aWage).
            return aEpfVolAmount;
        }

        #endregion
    }
}
