/*
 * Computes one employee's MSO contribution for a payroll period and cycle under several variants,
 * and the SDF amount for the cycle. It reads earlier rows through the record classes (_P_DTRXAW,
 * _P_HTRX, _EMPMISC, _E_SETUP0) and writes the MSO result back through Com.UpdateWages as an
 * ANLV_BAL wage entry. CalPayTrxSDF is the entry point: it picks one MSO variant from a setup
 * value, OEA_IRA and CUSTOMID1, then works out SDF from the wage fields and subtracts what
 * CheckSDF finds already booked in other cycles. The variants share class fields such as
 * NCURRENTMSO, NADDAMT and NMSOADDWAGE and change them in place, so each should run once per
 * calculation. CalcAddMSOContribution and MSOAWCapping depend on nOWMSOLimit, which the variants
 * set before calling them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollScript.Core;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.DbUtil;

namespace Lorrerex.PayrollCore.Core 
{
    public partial class CPF
    {
        #region Protected Method
        // Calculate OEA Plus
        protected void CalculateMSoSDIC()  
        {
            // Works out a rate from the ratio of BONU pay to wages, applies it to a base amount
            // and an add-on amount, and writes the total as ANLV_BAL.
            nOWMSOLimit = 7000;
            double dMSOADDRATE = 0, nTempYTDOW = 0, nTempYTDAW = 0, nMSOCONTRIBAMT = 0, nMSOADDCAL = 0, nResult = 0, nMSOAWC = 0, nMSOWageCUR = 0;

            bool FIRST_PERIOD = false;

            // Adds up AMT_EE for every row whose trimmed PAYCODE starts with "BONU". Current-cycle
            // rows go into nTempYTDAW and other-cycle rows into nTempYTDOW. MoveNext runs on both
            // paths so the loop never reads the same row twice.
            _P_DTRXAW DaW = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);

            if (DaW.LoadByKey(EMPCODE, PERIOD, TRIAL_RAN))
            {
                DaW.Rewind();
                for (int i = 0; i < DaW.RowCount; i++)
                {

                    if (DaW.PAYCODE.Trim().StartsWith("BONU") == false)
                    {
                        DaW.MoveNext();
                        continue;
                    }

                    if (CYCLE == DaW.CYCLE)
                    {
                        nTempYTDAW += DaW.AMT_EE;
                    }
                    else
                    {
                        nTempYTDOW += DaW.AMT_EE;
                    }
                    DaW.MoveNext();
                }
            }

            // For any cycle other than "E", FIRST_PERIOD becomes true only when a BASIC row from
            // another cycle of this period exists. Those amounts are added onto NTempBasic, which
            // is not reset here. Cycle "E" always counts as FIRST_PERIOD.
            if (this.CYCLE != "E")
            {
                _P_HTRX HtX = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
                HtX.ClearDataSet();
                
                if (HtX.LoadByKey2(PERIOD, EMPCODE, "BASIC", TRIAL_RAN))
                {
                    HtX.Rewind();
                    for (int i = 0; i < HtX.RowCount; i++)
                    {
                        if (CYCLE != HtX.CYCLE)
                        {
                            NTempBasic += HtX.AMT_EE;
                            FIRST_PERIOD = true;
                        }
                        HtX.MoveNext();
                    }
                }
            }
            else
            {
                FIRST_PERIOD = true;
            }

            NMSOADDWAGE = nTempYTDAW;            

            // A zero MSOADDMAX clears the add-on wage inputs. nMSOADDCAL below is then 0, so the
            // rate is 0.
            if (MSOADDMAX == 0)
            {
                NMSOADDWAGE = 0;
                NCURRENTMSOAWAGE = 0;
                nTempYTDOW = 0;
            }

            nMSOCONTRIBAMT = 0;
            nMSOADDCAL = 0;
            nResult = 0;
            nMSOAWC = 0;
            nMSOWageCUR = (NMSOWAGE + NCURRENTMSOWAGE);
            dMSOADDRATE = 2;
            // NCURRENTMSO is a field, so this subtraction lasts after the method returns. Running
            // a second variant in the same pass would subtract NCURRENT_MSO_ADDON again.
            NCURRENTMSO -= NCURRENT_MSO_ADDON;
            //If < =55 and 60 PR then eligible for mso+ Else add to normal
            if ((OEA_IRA == "1" || OEA_IRA == "2" || OEA_IRA == "4") && (FUND_CLASS == "T" || FUND_CLASS == "A"))
            {
                // Only OEA_IRA 1, 2 or 4 with FUND_CLASS T or A is eligible. Otherwise both
                // amounts stay 0 and only MSO_ALW reaches ANLV_BAL.
                nMSOADDCAL = NMSOADDWAGE + nTempYTDOW;

                // The rate is the BONU total divided by wages, rounded to 2 places. BASESALARY is
                // added to the divisor when FIRST_PERIOD is false, and a zero divisor gives a rate
                // of 0. Example: BONU 3000 and wages 2000 with FIRST_PERIOD true give 1.5.
                dMSOADDRATE = (!FIRST_PERIOD ? nMSOWageCUR + BASESALARY : nMSOWageCUR) == 0 ? 0 : lib.FltRound(nMSOADDCAL / (!FIRST_PERIOD ? nMSOWageCUR + BASESALARY : nMSOWageCUR), 2);

                if (dMSOADDRATE > 5) dMSOADDRATE = 5;

                // The base is the wages at that rate as a percent. It is rounded to a whole number
                // for OEA_IRA 1, to 2 decimals for 4, and with RoundHalf2 otherwise. Example: 2000
                // × 1.5 / 100 = 30.
                nMSOCONTRIBAMT = (NMSOWAGE + NCURRENTMSOWAGE) * dMSOADDRATE / 100;
                								

                if (nMSOCONTRIBAMT <= 0)            
                    nMSOCONTRIBAMT = 0;
                else if (OEA_IRA == "1")
                    nMSOCONTRIBAMT = lib.RoundWhole(nMSOCONTRIBAMT);
                else if (OEA_IRA == "4")
                    nMSOCONTRIBAMT = lib.FltRound(nMSOCONTRIBAMT, 2);
                else
                    nMSOCONTRIBAMT = lib.RoundHalf2(nMSOCONTRIBAMT);

																
                if (nMSOCONTRIBAMT > MSOMAX) nMSOCONTRIBAMT = MSOMAX;

               
                // When wages are 2500 or less, a nonzero base below 50 is raised to 50, so the 30
                // in the example becomes 50.
                if ((NMSOWAGE + NCURRENTMSOWAGE) <= 2500)
                {
                    if (nMSOCONTRIBAMT < 50 && nMSOCONTRIBAMT != 0)
                        nMSOCONTRIBAMT = 50;
                }

                
                // The add-on is wages, capped at nOWMSOLimit, × rate × 0.02. Example: 2000 × 1.5 ×
                // 0.02 = 60, while wages of 9000 are limited to 7000 and give 210. The result is
                // then rounded and held at 700 or less.
                if ((NMSOWAGE + NCURRENTMSOWAGE) > nOWMSOLimit)
                    nResult = nOWMSOLimit * dMSOADDRATE * 0.02;
                else
                    nResult = (NMSOWAGE + NCURRENTMSOWAGE) * dMSOADDRATE * 0.02;

                nResult = msoRound(nResult);
                
                if (nResult > 700) nResult = 700;
                
                // The 50 minimum for the add-on depends on nMSOADDCAL, not on wages. With a BONU
                // total of 3000 the 60 is kept.
                if (nMSOADDCAL < 2500)
                {
                    if (nResult <= 50 && nResult > 0)
                        nResult = 50;
                }
                
                // The remaining yearly room, MSOADDMAX minus NYTDMSOADD, caps the add-on. When
                // there is no room left the add-on is 0.
                nMSOAWC = MSOADDMAX - NYTDMSOADD;
                if (nMSOAWC > 0)
                {
                    if (nResult > nMSOAWC) nResult = nMSOAWC;
                }
                else
                {
                    nResult = 0;
                }
                
                // Both amounts are netted against what this cycle already holds. In the example
                // with NCURRENTMSO at 0 the result is 50 + 60 = 110, and NADDAMT gets the add-on
                // less NCURRENTMSOA.
                nMSOCONTRIBAMT = (nMSOCONTRIBAMT + nResult) - NCURRENTMSO;                

                nResult = nResult - NCURRENTMSOA;

            }

            // MSO_ALW is added after netting, whether or not the employee is eligible. A negative
            // total is stored as 0; otherwise it is formatted to 2 decimals.
            nMSOCONTRIBAMT += MSO_ALW;

            if (nMSOCONTRIBAMT < 0) ANLVBAL_AMT = 0;
            else ANLVBAL_AMT = lib.FormatFloat(nMSOCONTRIBAMT, "0.00");

            NADDAMT = nResult;

            // When _IS_CHG_FUND is "T" and either fund-setting flag is on, _FIXED_ANLV_BAL is
            // written instead of the computed amount. NADDAMT has already been set either way.
            if (!string.IsNullOrEmpty(this._IS_CHG_FUND) && this._IS_CHG_FUND.Trim() == "T" && (this._SET_FUNDS || this._SET_FUNDS_WITH_TRANSFER))
            {
                Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "ANLV_BAL", -1, this._FIXED_ANLV_BAL, 0, DEPARTMENT, COSTCENTER, CATEGORY, this.COMPANYCODE, this._EMPLOYER_CPF_REF, "", "", "", -1, -1, -1, -1,-1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
            }
            else
            {
                Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "ANLV_BAL", -1, ANLVBAL_AMT, 0, DEPARTMENT, COSTCENTER, CATEGORY, this.COMPANYCODE, this._EMPLOYER_CPF_REF, "", "", "", -1, -1, -1, -1,-1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
            }
        }

        // Calculate OEA Plus
        protected void CalculateMSQ()
        {
            // Applies a flat 2% base plus an add-on from CalcAddMSOContribution, limited by
            // MSOAWCapping. CalPayTrxSDF does not pick this variant.
            nOWMSOLimit = 7000;
            
            double nContribMSO = 0, nMSOAWC = 0;
                                   
            double dMSOADDRATE = 2;

            // Both fields are cleared up front, so an ineligible employee leaves them at 0.
            NMSOADDWAGE = 0; NADDAMT = 0;

            NCURRENTMSO -= NCURRENT_MSO_ADDON;

            //If < =55 and 60 PR then eligible for mso+ Else add to normal
            if ((OEA_IRA == "1" || OEA_IRA == "2" || OEA_IRA == "4") && (FUND_CLASS == "T" || FUND_CLASS == "A"))
            {                
                // Example: wages of 3000 with OEA_IRA "4" give 60. Here the minimum of 50 applies
                // at every wage level.
                nContribMSO = (NMSOWAGE + NCURRENTMSOWAGE) * dMSOADDRATE / 100;

                if (nContribMSO <= 0)            
                    nContribMSO = 0;
                else if (OEA_IRA == "1")
                    nContribMSO = lib.RoundWhole(nContribMSO);
                else if (OEA_IRA == "4")
                    nContribMSO = lib.FltRound(nContribMSO, 2);
                else
                    nContribMSO = lib.RoundHalf2(nContribMSO);

                if (nContribMSO < 50 && nContribMSO != 0)
                    nContribMSO = 50;

                NMSOADDWAGE = NCPFAWWAGE;

                // For wages from 2500 up to nOWMSOLimit, the add-on is worked out on OW plus AW,
                // and the base and NCURRENTMSOA are taken off it. Example: wages 3000, NCPFAWWAGE
                // 1000, current amounts 0 gives 80 − 60 = 20. Outside that range the add-on is on
                // AW alone. Both branches reduce the base by NCURRENTMSO − NCURRENTMSOA.
                if (((NMSOWAGE + NCURRENTMSOWAGE) >= 2500) && ((NMSOWAGE + NCURRENTMSOWAGE) <= nOWMSOLimit))
                {
                    NADDAMT = CalcAddMSOContribution(NMSOWAGE + NCPFAWWAGE + NCURRENTMSOAWAGE + NCURRENTMSOWAGE, dMSOADDRATE);
                    NADDAMT = msoRound(NADDAMT) - nContribMSO - NCURRENTMSOA;
                    nContribMSO -= (NCURRENTMSO - NCURRENTMSOA);
                }
                else
                {
                    nContribMSO -= (NCURRENTMSO - NCURRENTMSOA);
                    NADDAMT = CalcAddMSOContribution(NMSOADDWAGE, dMSOADDRATE);
                    NADDAMT = msoRound(NADDAMT);
                }

                // MSOADDMAX caps the add-on only when it is nonzero.
                if (NADDAMT != 0 && MSOADDMAX != 0 && NADDAMT > MSOADDMAX)
                    NADDAMT = MSOADDMAX;
               
                if(NADDAMT != 0)
                {
                    // With "AMOUNT", MSOAWCapping returns 2% of five times the capped wages. Any
                    // amount by which YTD plus this add-on plus NCURRENTMSOA goes over that is
                    // removed. Example: wages 3000 give a cap of 300; YTD 250 with NADDAMT 80 is
                    // 30 over, so NADDAMT becomes 50.
                    nMSOAWC = MSOAWCapping("AMOUNT", NMSOWAGE + NCURRENTMSOWAGE) - (NYTDMSOADD + NADDAMT + NCURRENTMSOA);
                    if (nMSOAWC < 0)
                        NADDAMT += nMSOAWC;
                    NADDAMT = msoRound(NADDAMT);
                }

                // The 50 minimum on the total applies only when the base was nonzero. A zero base
                // just takes NADDAMT as it is.
                if (nContribMSO != 0)
                {
                    nContribMSO += NADDAMT;
                    if (nContribMSO < 50 && nContribMSO != 0)
                        nContribMSO = 50;
                }
                else
                {
                    nContribMSO += NADDAMT;
                }
            }
            else
                NMSOWAGE = 0;

            nContribMSO += MSO_ALW;

            if (nContribMSO < 0) ANLVBAL_AMT = 0;
            else ANLVBAL_AMT = lib.FormatFloat(nContribMSO, "0.00");

            if (!string.IsNullOrEmpty(this._IS_CHG_FUND) && this._IS_CHG_FUND.Trim() == "T" && (this._SET_FUNDS || this._SET_FUNDS_WITH_TRANSFER))
            {
                Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "ANLV_BAL", -1, this._FIXED_ANLV_BAL, 0, DEPARTMENT, COSTCENTER, CATEGORY, this.COMPANYCODE, this._EMPLOYER_CPF_REF, "", "", "", -1, -1, -1, -1,-1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
            }
            else
            {
                Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "ANLV_BAL", -1, ANLVBAL_AMT, 0, DEPARTMENT, COSTCENTER, CATEGORY, this.COMPANYCODE, this._EMPLOYER_CPF_REF, "", "", "", -1, -1, -1, -1,-1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
            }
        }

        // Calculate OEA Plus
        protected void CalculateMSOCustom()
        {

            // Only FUND_CLASS T is handled; any other class returns without writing ANLV_BAL. The
            // rate is 1% in every case, including PT.
            if (FUND_CLASS != "T") return;

            double nMax = this.MSOMAX;
            double nMaxMSOAddWage = this.MSOADDMAX;
            double nResult = 0;
            double nRate = 0;

            nRate = 1;
            
            if (TenureService == "PT")
                nRate = 1;

            nResult = (NMSOWAGE + NCURRENTMSOWAGE) * nRate / 100;

            // Amounts at or below MSOMAX are raised to MSOMAX, and larger ones are rounded to a
            // whole number. Anything above MSOADDMAX is reset to MSOMAX. Example with MSOMAX 16
            // and MSOADDMAX 25: wages 1000 → 16, 2000 → 20, 3000 → 30 → 16.
            if (nResult <= 0)
                nResult = 0;
            else if (nResult <= nMax)
                nResult = nMax;
            else
                nResult = lib.RoundWhole(nResult);

            if (nResult > nMaxMSOAddWage)
                nResult = nMax;
			
			// Only NCURRENTMSO is taken off. This variant neither removes NCURRENT_MSO_ADDON nor
			// adds MSO_ALW.
			nResult -= NCURRENTMSO;
			
			if (nResult < 0) ANLVBAL_AMT = 0;
			else ANLVBAL_AMT = lib.FormatFloat(nResult, "0.00");
            
			if (!string.IsNullOrEmpty(this._IS_CHG_FUND) && this._IS_CHG_FUND.Trim() == "T" && (this._SET_FUNDS || this._SET_FUNDS_WITH_TRANSFER))
			{
				Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "ANLV_BAL", -1, this._FIXED_ANLV_BAL, 0, DEPARTMENT, COSTCENTER, CATEGORY, this.COMPANYCODE, this._EMPLOYER_CPF_REF, "", "", "", -1, -1, -1, -1,-1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
			}
			else
			{
				Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "ANLV_BAL", -1, ANLVBAL_AMT, 0, DEPARTMENT, COSTCENTER, CATEGORY, this.COMPANYCODE, this._EMPLOYER_CPF_REF, "", "", "", -1, -1, -1, -1,-1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
			}
        }

        // Calculate OEA PMBS
        protected void CalculatePMBS()
        {

            // Only FUND_CLASS T is handled. MSOMAX serves as the percent rate, or 1 for PT, and
            // MSOADDMAX is the yearly cap checked against YTDPMBS.
            if (FUND_CLASS != "T") return;

            double nMSOCONTRIBAMT = 0; NADDAMT = 0; NMSOADDWAGE = 0;

            // A fixed ceiling of 9999 on a single calculation.
            double nMSOADDMAX = 9999;

            double nMax = MSOADDMAX;
            double Rate = 0;
            double nCapRemaining = 0;


            Rate = MSOMAX;

            if (TenureService == "PT") Rate = 1;

            // The room left under the yearly cap, never below 0.
            if (YTDPMBS > nMax) nCapRemaining = 0;
            else nCapRemaining = nMax - YTDPMBS;


            nMSOCONTRIBAMT = (NMSOWAGE + NCURRENTMSOWAGE) * Rate / 100;


            // Positive amounts have a minimum of 16; larger ones are rounded to a whole number.
            if (nMSOCONTRIBAMT <= 0)
                nMSOCONTRIBAMT = 0;
            else if (nMSOCONTRIBAMT <= 16)
                nMSOCONTRIBAMT = 16;
            else
                nMSOCONTRIBAMT = lib.RoundWhole(nMSOCONTRIBAMT);


            if (nMSOCONTRIBAMT > nMSOADDMAX)
                nMSOCONTRIBAMT = nMSOADDMAX;


            // An amount above the room left is replaced by that room. Example: rate 1 on wages
            // 2000 gives 20; with 15 left the result is 15 − NCURRENTMSO.
            if (nMSOCONTRIBAMT > nCapRemaining)
                nMSOCONTRIBAMT = nCapRemaining - NCURRENTMSO;
            else
                nMSOCONTRIBAMT -= NCURRENTMSO;


            if (nMSOCONTRIBAMT < 0) ANLVBAL_AMT = 0;
            else ANLVBAL_AMT = lib.FormatFloat(nMSOCONTRIBAMT, "0.00");


            if (!string.IsNullOrEmpty(this._IS_CHG_FUND) && this._IS_CHG_FUND.Trim() == "T" && (this._SET_FUNDS || this._SET_FUNDS_WITH_TRANSFER))
            {
                Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "ANLV_BAL", -1, this._FIXED_ANLV_BAL, 0, DEPARTMENT, COSTCENTER, CATEGORY, this.COMPANYCODE, this._EMPLOYER_CPF_REF, "", "", "", -1, -1, -1, -1, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
            }
            else
            {
                Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "ANLV_BAL", -1, ANLVBAL_AMT, 0, DEPARTMENT, COSTCENTER, CATEGORY, this.COMPANYCODE, this._EMPLOYER_CPF_REF, "", "", "", -1, -1, -1, -1, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
            }
        }
        /// <summary>
        /// Returns Percent of Wages, rounded with msoRound. When OW (NMSOWAGE + NCURRENTMSOWAGE) is
        /// above nOWMSOLimit, Wages is scaled by the limit over OW. Example: OW 10000 and Wages
        /// 12000 at 2% give 12000 / 10000 × 7000 × 0.02 = 168. The division only happens when OW is
        /// above the limit, so OW is not zero there.
        /// </summary>
        protected double CalcAddMSOContribution(double Wages, double Percent)
        {
            double nResult = 0;

            if ((NMSOWAGE + NCURRENTMSOWAGE) > nOWMSOLimit)
            {          
                nResult = (Wages / (NMSOWAGE + NCURRENTMSOWAGE)) * nOWMSOLimit * (Percent / 100);

                nResult = msoRound(nResult);
            }
            else
            {
                nResult = Wages * (Percent / 100);

                nResult = msoRound(nResult);
            }

            return nResult;
        }

        
        // Round the MSO
        private double msoRound(double Amount)
        {
            // Rounds by OEA_IRA: a whole number for "1", 2 decimals for "4", RoundHalf2 otherwise.
            // Zero gives 0, "4" gives 0 for any amount that is not positive, and under the other
            // codes a negative amount is rounded and then multiplied by −1.
            double result = 0;

            if (OEA_IRA == "1")
            {
                if (Amount > 0)
                    result = lib.RoundWhole(Amount);
                else if (Amount < 0)
                {
                    result = lib.RoundWhole(Amount) * -1;
                }
            }
            else if (OEA_IRA == "4")
            {
                if (Amount > 0)
                    result =  lib.FltRound(Amount,2);
            }
            else
            {
                if (Amount > 0)
                    result = lib.RoundHalf2(Amount);
                else if (Amount < 0)
                {
                    result = lib.RoundHalf2(Amount) * -1;
                }
            }

            return result;
        }

        /// <summary>
        /// Caps wages at nOWMSOLimit. FType "Wages", matched case-sensitively, returns five times
        /// that; any other FType returns 2% of it. Example: wages 8000 → 7000 → 35000, or 700.
        /// </summary>
        private double MSOAWCapping(string FType, double MsoWages)
        {
            double nResult = 0;

            if (MsoWages >= nOWMSOLimit)
                MsoWages = nOWMSOLimit;

            if (FType == "Wages")
                nResult = lib.FltRound((MsoWages * 5), 2);
            else
                nResult = lib.FltRound((MsoWages * 5) * 0.02, 2);

            return nResult;
        }

        /// <summary>
        /// The default variant in CalPayTrxSDF. BASIC amounts from other cycles of the period are
        /// added onto NTempBasic without resetting it first.
        /// </summary>
        protected void CalculateMSQ2022()
        {
            _P_HTRX HtX = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            
            if (HtX.LoadByKey2(PERIOD, EMPCODE, "BASIC", TRIAL_RAN))
            {
                HtX.Rewind();
                for (int i = 0; i < HtX.RowCount; i++)
                {
                    if (CYCLE != HtX.CYCLE)
                    {
                        NTempBasic += HtX.AMT_EE;
                    }
                    HtX.MoveNext();
                }
            }
            HtX = null;

            // Add-on wages come from NCPFAWWAGE. When MSOADDMAX is 0 they are cleared together
            // with NCURRENTMSOAWAGE, so the add-on is 0.
            NMSOADDWAGE = NCPFAWWAGE;

            if (MSOADDMAX == 0)
            {
                NMSOADDWAGE = 0;
                NCURRENTMSOAWAGE = 0;
            }

            double nResult = 0;
            double nMSOADDAMT = 0;
            double nMSOAWC = 0;
            double nMSOMAX = 0;
            double nMSOWageCUR = (NMSOWAGE + NCURRENTMSOWAGE);
            double nOEARate = 2;

            NCURRENTMSO -= NCURRENT_MSO_ADDON;

            if ((OEA_IRA == "1" || OEA_IRA == "2" || OEA_IRA == "4") && (FUND_CLASS == "T" || FUND_CLASS == "A"))
            {
                // The base is 2% of wages, rounded by OEA_IRA and capped at MSOMAX. The minimum of
                // 50 for wages of 2500 or less is skipped for OEA_IRA "4".
                nMSOMAX = (NMSOWAGE + NCURRENTMSOWAGE) * nOEARate / 100;

                if (nMSOMAX <= 0)
                    nMSOMAX = 0;
                else if (OEA_IRA == "1")
                    nMSOMAX = lib.RoundWhole(nMSOMAX);
                else if (OEA_IRA == "4")
                    nMSOMAX = lib.FltRound(nMSOMAX, 2);
                else
                    nMSOMAX = lib.RoundHalf2(nMSOMAX);

                if (nMSOMAX > MSOMAX) nMSOMAX = MSOMAX;

                if (OEA_IRA != "4")
                {
                    if (nMSOWageCUR <= 2500)
                    {
                        if (nMSOMAX < 50 && nMSOMAX != 0)
                            nMSOMAX = 50;
                    }
                }

                // The add-on is 2% of prior plus current AW. Its minimum of 50 uses wages strictly
                // below 2500 and is again skipped for "4".
                nMSOADDAMT = NMSOADDWAGE + NCURRENTMSOAWAGE;

                nResult = nMSOADDAMT * (nOEARate / 100);

                nResult = msoRound(nResult);
                
                if (OEA_IRA != "4")
                {
                    if (nMSOWageCUR < 2500)
                    {
                        if (nResult <= 50 && nResult > 0)
                            nResult = 50;
                    }
                }

                nMSOAWC = MSOADDMAX - NYTDMSOADD;                

                if (nMSOAWC > 0)
                {
                    if (nResult > nMSOAWC) nResult = nMSOAWC;
                }
                else
                {
                    nResult = 0;
                }

                // Example: wages 2000, AW 1000, OEA_IRA "1", MSOMAX at least 50, room 200, current
                // amounts 0. The base 40 becomes 50 and the add-on 20 becomes 50, so the total is
                // 100 and NADDAMT is 50.
                nMSOMAX = nMSOMAX + nResult - NCURRENTMSO;
                
                nResult = nResult - NCURRENTMSOA;
            }

            nMSOMAX += MSO_ALW;

            if (nMSOMAX < 0) ANLVBAL_AMT = 0;
            else ANLVBAL_AMT = lib.FormatFloat(nMSOMAX, "0.00");

            NADDAMT = nResult;

            if (!string.IsNullOrEmpty(this._IS_CHG_FUND) && this._IS_CHG_FUND.Trim() == "T" && (this._SET_FUNDS || this._SET_FUNDS_WITH_TRANSFER))
            {
                Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "ANLV_BAL", -1, this._FIXED_ANLV_BAL, 0, DEPARTMENT, COSTCENTER, CATEGORY, this.COMPANYCODE, this._EMPLOYER_CPF_REF, "", "", "", -1, -1, -1, -1,-1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
            }
            else
            {
                Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "ANLV_BAL", -1, ANLVBAL_AMT, 0, DEPARTMENT, COSTCENTER, CATEGORY, this.COMPANYCODE, this._EMPLOYER_CPF_REF, "", "", "", -1, -1, -1, -1,-1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
            }
        }

        protected void ZeroSDF()
        {
            // Rewrites this employee's SDF rows for the period and cycle and saves each one.
            // AMT_ER is always set to 0 and blank organisation fields become "NONE". The SM field
            // is replaced here and set to null at the end.
            SM = new SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);

            _P_HTRX HtX = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            
            if (HtX.LoadByKey(PERIOD, CYCLE, EMPCODE, "SDF", TRIAL_RAN))
            {
                HtX.Rewind();
                for (int i = 0; i < HtX.RowCount; i++)
                {
                    HtX.ID = HtX.ID;
                    HtX.PERIOD = HtX.PERIOD;
                    HtX.CYCLE = HtX.CYCLE;
                    HtX.EMPCODE = HtX.EMPCODE;
                    HtX.PAYCODE = HtX.PAYCODE;
                    HtX.NO = HtX.NO;
                    HtX.SCURR_CODE = HtX.SCURR_CODE;

                    // When a script run gives a nonzero formula value for the pay code, AMT_EE
                    // keeps its loaded value because the repeated call's result is not stored.
                    // Otherwise AMT_EE is set to 0.
                    if (_SCRIPT_RUN && SM.GetValueFromFormulaCode(HtX.PAYCODE, this.EMPCODE, PERIOD, CYCLE) != 0)
                        SM.GetValueFromFormulaCode(HtX.PAYCODE, this.EMPCODE, PERIOD, CYCLE);
                    else
                        HtX.AMT_EE = 0;

                    HtX.AMT_ER = 0;

                    HtX.DEPARTMENT = (HtX.DEPARTMENT != "" && HtX.DEPARTMENT != null) ? HtX.DEPARTMENT : "NONE";
                    HtX.COSTCENTER = (HtX.COSTCENTER != "" && HtX.COSTCENTER != null) ? HtX.COSTCENTER : "NONE";
                    HtX.CATEGORY = (HtX.CATEGORY != "" && HtX.CATEGORY != null) ? HtX.CATEGORY : "NONE";
                    HtX.COMPANY = (HtX.COMPANY != "" && HtX.COMPANY != null) ? HtX.COMPANY : "NONE";
                    
                    HtX.CPFREFERENCE = _EMPLOYER_CPF_REF;
                    
                    HtX.CPFTYPE = HtX.CPFTYPE;

                    HtX.FCURR_CODE = HtX.FCURR_CODE;
                    HtX.EXCHANGE_RATE = HtX.EXCHANGE_RATE;
                    HtX.FAMOUNT_EE = HtX.FAMOUNT_EE;
                    HtX.FAMOUNT_ER = HtX.FAMOUNT_ER;
                    
                    HtX.FREQUENCY = HtX.FREQUENCY;
                    HtX.RATE = HtX.RATE;
                    HtX.FACTOR = HtX.FACTOR;
                    HtX.OT_TYPE = HtX.OT_TYPE;

                    HtX.DESCR = HtX.DESCR;
                    HtX.DAY = HtX.DAY;
                    HtX.HOUR = HtX.HOUR;
                    HtX.HOURLYRATE = HtX.HOURLYRATE;
                    HtX.DAILYRATE = HtX.DAILYRATE;
                    HtX.DAILYAMT = HtX.DAILYAMT;
                    HtX.HOURLYAMT = HtX.HOURLYAMT;
                    HtX.CV_AMT_EE = HtX.CV_AMT_EE;
                    HtX.CV_AMT_ER = HtX.CV_AMT_ER;

                    // The saved flag comes from the bool TRIAL_RUN, not from TRIAL_RAN.
                    if (TRIAL_RUN)
                        HtX.TRIAL_RUN = "T";
                    else
                        HtX.TRIAL_RUN = "F";

                    HtX.BATCH_GROUP = _BATCH_GROUP;

                    HtX.TRANSTYPE = "WAGES";
                    HtX.Save();
                    HtX.MoveNext();
                }
            }
            
            HtX = null;
            SM = null;

        }

        /// <summary>
        /// Returns the SDF employer amount already recorded for this employee in other cycles of
        /// the same period. The amount is read from tablename, with AMT_ER passed through
        /// DoSumDecrypt before SUM. Values are bound as parameters using the prefix from
        /// GetParamSyntax.
        /// </summary>
        protected double CheckSDF(string CFIELD)
        {
            double Amount = 0;

            DbConnect ODbCheckSDF = new DbConnect();
            
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            
            parameters.Add("PERIOD", PERIOD);
            parameters.Add("CYCLE", CYCLE);
            parameters.Add("EMPCODE", EMPCODE);
            parameters.Add("TRIAL_RUN", TRIAL_RAN);
            
            ODbCheckSDF.dbConn = this.CONNECTIONS;
            ODbCheckSDF.dbTrans = this.TRANSACTIONS;
            ODbCheckSDF.DbSource = 1;

            // Trial runs count only rows flagged T. Other runs count rows not flagged T, including
            // null flags, so trial and live totals never mix.
            if (this.TRIAL_RAN == 'T')
            {
                ODbCheckSDF.ExecuteScalar("SELECT SUM(" + DoSumDecrypt(tablename + ".AMT_ER") + ")AMT_ER FROM " + tablename + " " +
                             "WHERE TRANSTYPE='WAGES' AND PERIOD=" + ODbCheckSDF.GetParamSyntax() + "PERIOD AND CYCLE<>" + ODbCheckSDF.GetParamSyntax() + "CYCLE " +
                             "AND EMPCODE=" + ODbCheckSDF.GetParamSyntax() + "EMPCODE AND AMT_ER IS NOT NULL AND PAYCODE='SDF' AND TRIAL_RUN='T';", true, ref Amount, parameters);
            }
            else
            {
                ODbCheckSDF.ExecuteScalar("SELECT SUM(" + DoSumDecrypt(tablename + ".AMT_ER") + ")AMT_ER FROM " + tablename + " " +
                              "WHERE TRANSTYPE='WAGES' AND PERIOD=" + ODbCheckSDF.GetParamSyntax() + "PERIOD AND CYCLE<>" + ODbCheckSDF.GetParamSyntax() + "CYCLE " +
                              "AND EMPCODE=" + ODbCheckSDF.GetParamSyntax() + "EMPCODE AND AMT_ER IS NOT NULL AND PAYCODE='SDF' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);", true, ref Amount, parameters);
            }

            ODbCheckSDF = null;

            return Amount;
        }
        
        /// <summary>
        /// Returns the total of negative AMT_EE for the CP38_CODE pay code, or "NSP" when CP38_CODE
        /// is an empty string. Positive amounts are ignored, so the result is 0 or less.
        /// </summary>
        protected double CheckNSP()
        {
            double ReturnValue = 0;
            string tempcp38_code = "";

            tempcp38_code = CP38_CODE;
            
            if (tempcp38_code == "")
                tempcp38_code = "NSP";

            _P_DTRXAW DaW = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            
            // The first pass reads from wherever the cursor sits after the load. It stops at the
            // first row of another employee or period and adds up negatives from other cycles
            // without checking PAYCODE.
            if (DaW.LoadByKey(EMPCODE, PERIOD, tempcp38_code, TRIAL_RAN))
            {
                for (int i = 0; i < DaW.RowCount; i++)
                {
                    if (EMPCODE != DaW.EMPCODE) break;
                    if (PERIOD != DaW.PERIOD) break;

                    if (CYCLE != DaW.CYCLE)
                    {
                        if (DaW.AMT_EE < 0)
                            ReturnValue += DaW.AMT_EE;

                        DaW.MoveNext();
                    }
                    else
                        DaW.MoveNext();
                }
            }

            // The rewind and second pass run even when the load returned false.
            DaW.Rewind();
            
            // This second pass starts again from the first row. It counts matching pay code rows
            // from the current cycle only.
            for (int i = 0; i < DaW.RowCount; i++)
            {
                if (EMPCODE != DaW.EMPCODE) break;
                if (PERIOD != DaW.PERIOD) break;

                if (CYCLE == DaW.CYCLE && tempcp38_code == DaW.PAYCODE && DaW.AMT_EE < 0)
                    ReturnValue += DaW.AMT_EE;
                
                DaW.MoveNext();
            }

            DaW = null;

            // Example: other cycle −100, current cycle −50 and +30 gives −150.
            return ReturnValue;
        }
        
        protected double CalPayTrxSDF()
        {
            // Runs the chosen MSO variant and returns the SDF for this cycle. RetValue starts at
            // SDF_ALW, which is what every early exit returns.
            double RetValue = 0;
            bool bSDF = false;

            RetValue = SDF_ALW;

            _EMPMISC Msc = new _EMPMISC(CONNECTIONS, TRANSACTIONS);
            
            if (Msc.LoadByKey(EMPCODE)) bSDF = true;       
	
	 
			string SDFCTRL = string.Empty;

			_E_SETUP0 oSetup0 = new _E_SETUP0(CONNECTIONS, TRANSACTIONS);

			
			// The "cust_mso" setup value picks the variant: "1" for custom, "SDIC" in any case,
			// OEA_IRA "3" for PMBS, and CalculateMSQ2022 otherwise, unless CUSTOMID1 is the value
			// excluded here, in which case no variant runs. A missing setup leaves the value
			// empty.
			if (oSetup0.LoadByKey("ePayroll", "cust_mso"))
            {
                DataTable dt = oSetup0.GetDataSet.Tables[0];

                if (dt != null && dt.Rows.Count > 0)
                {   
                    SDFCTRL = dt.Rows[0]["VALUE"].ToString().Trim();
                }
            }
			 
			 
			if (SDFCTRL == "1")
				CalculateMSOCustom();
			else if (SDFCTRL.ToUpper() == "SDIC")
				CalculateMSoSDIC();
			else if (this.OEA_IRA == "3")
				CalculatePMBS();
			else if (this.CUSTOMID1 != "NTUCCLUB")
			{				
				CalculateMSQ2022();
			}
			

                 

            if (CUSTOMIZE_COMPANY.Trim().ToUpper() == "TELTEBEX")
            {
                if (Msc.LoadByKeyForRAPL(EMPCODE))
                {
                    if (Msc.CHAR1.Trim() != string.Empty)
                    {
                        RetValue = Convert.ToDouble(Msc.CHAR1.Trim());
                        IS_SDF_RAPL = true;                        
                        return RetValue;
                    }
                }
            }

            // "NOSDF" in CHAR1, or NO_SDF "T" on any loaded row, exits with SDF_ALW.
            if (bSDF && Msc.CHAR1.Trim() == "NOSDF") return RetValue;


            //if no SDF = T
            Msc.Rewind();
            for (int i = 0; i < Msc.RowCount; i++)
            {
                if (Msc.NO_SDF != null)
                {
                    if (Msc.NO_SDF == "T")
                        return RetValue;
                }

                Msc.MoveNext();
            }

			// NTSDFWAGE grows by the result of GETSDFWage on each call. The PENSION levy then
			// returns before any wage base is built.
			NSDFWAGE = 0;
			
            NTSDFWAGE += GETSDFWage();

            if (this.FUND_LEVY == "PENSION")
                return RetValue;

            // With a nonzero CPF wage, the base is CPF wages plus the current, extra and negative
            // amounts. IS_FWL_CONVERT_PR always switches to the AW and OW sum; otherwise that sum
            // is used only when the first base came to 0.
            if (NCPFWAGE != 0) NSDFWAGE = NCPFWAGE + NCURRENTCPFWAGE + NTSDFWAGE + NegativeAWWage + NegativeWageCurrent;

            if (IS_FWL_CONVERT_PR)
                NSDFWAGE = NCURRENTAW + NCURRENTOW + NACTOW + NACTAW + NTSDFWAGE + NegativeAWWage + NegativeWageCurrent;
            else if (NSDFWAGE == 0)
                NSDFWAGE = NCURRENTAW + NCURRENTOW + NACTOW + NACTAW + NTSDFWAGE + NegativeAWWage + NegativeWageCurrent;
                        
            int N;
            // Parsing here turns a PERIOD that is not numeric into a readable error before the
            // Int32.Parse further down.
            try
            {
                N = Int32.Parse(PERIOD.ToString());
            }
            catch (Exception ex)
            {
                throw new Exception("PERIOD data error. Cpf.cs(ln:7924). " + ex.Message);
            }
            


            NSDFWAGE = lib.FltRound(NSDFWAGE, 2);
            // A zero wage base gives an SDF of 0.
            if (NSDFWAGE == 0) RetValue = 0;

            // From 200810 on, wages are capped at SDFCEILING_AMOUNT and then charged. Example:
            // ceiling 4500, 0.25%, minimum 2; wage 6000 gives 11.25 and wage 500 gives 1.25 → 2.
            // Before that period, wages above the ceiling leave RetValue as it was set earlier.
            if (!(Int32.Parse(PERIOD) < Int32.Parse("200810")))
            {
                if (NSDFWAGE > 0 && SDFCEILING_PERCENT > 0)
                {
                    if (NSDFWAGE > SDFCEILING_AMOUNT) NSDFWAGE = SDFCEILING_AMOUNT;

                    RetValue = NSDFWAGE * SDFCEILING_PERCENT / 100;

                    if (RetValue < SDFMIN_AMOUNT && RetValue > 0) RetValue = SDFMIN_AMOUNT;

                }
            }
            else
            {
                if (NSDFWAGE > 0 && NSDFWAGE <= SDFCEILING_AMOUNT && SDFCEILING_PERCENT > 0)
                {
                    RetValue = NSDFWAGE * SDFCEILING_PERCENT / 100;

                    if (RetValue < SDFMIN_AMOUNT && RetValue > 0) RetValue = SDFMIN_AMOUNT;
                }
            }            
            RetValue = lib.FltRoundWithHelper(RetValue, 2);
            // Math.Round uses midpoint-to-even rounding by default.
            RetValue = Math.Round(RetValue, 2);

            // SDF already booked in other cycles is taken off before SDF_ALW is added, so only the
            // net amount for this cycle is returned.
            RetValue -= CheckSDF("SDF");

            Msc = null;

            RetValue += SDF_ALW;

            return RetValue;
        }
        
        /// <summary>
        /// Adds up AMT_EE for the fund code in this period and employee across other cycles,
        /// skipping rows whose NO is −1. Returns 0 when nothing matches.
        /// </summary>
        protected double Get_Fund_Deducted(string FUNDCODE)
        {
            double Amount = 0;

            _P_DTRXAW da = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            
            if (da.LoadByKey2(PERIOD.Trim(), EMPCODE.Trim(), FUNDCODE.Trim(), TRIAL_RAN))
            {
                da.Rewind();
                for (int i = 0; i < da.RowCount; i++)
                {
                    if (da.CYCLE == CYCLE)
                    {
                        da.MoveNext();
                        continue;
                    }

                    if (da.NO == -1)
                    {
                        da.MoveNext();
                        continue;
                    }

                    Amount += da.AMT_EE;
                    da.MoveNext();
                }
            }

            return Amount;        
        }
        #endregion
    }
}
