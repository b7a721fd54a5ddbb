/*
 * Works out year-to-date CPF wage totals and a yearly CPF ceiling for one employee and period, and
 * runs the PCB pass for Malaysian EPF payroll. GetYTDCPF2004 and GetYTDCPF2004OLD read YTD rows,
 * cap each month's ordinary wage through GetOWLIMIT, and store the result in the employee's
 * _CPFMAX row for the year. Both then set _nCPFAWCeiling from that row. CalPayTrx_PCB copies this
 * object's wage, bonus, relief and currency fields into PCB_MyObj before GeneratePayTransaction
 * and reads the relief results back. The two query helpers count or sum bonus-flagged allowance
 * transactions under the current trial-run mode, and MultiCurrencyConversion turns
 * foreign-currency wages into local ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using Lorrerex.DbUtil;
using Lorrerex.PayrollScript;
using Lorrerex.PayrollCore.DataAccess;

namespace Lorrerex.PayrollCore.Core
{
    public partial class MAL_EPF
    {
        /// <summary>
        /// Caps one ordinary-wage amount. Funds whose Fund_Levy starts with "VOL" use GetOWCapping;
        /// all others use the "OWLIMIT" parameter. For example, with a cap of 6000, 7500 returns
        /// 6000 and 4200 returns 4200.
        /// </summary>
        protected double GetOWLIMIT(double aVALUE)
        {
            double lVALUE = 0.00;
            // The length test stops Substring from throwing when Fund_Levy is shorter than three
            // characters.
            if (Fund_Levy.Length >= 3 && Fund_Levy.Substring(0, 3) == "VOL")
            {
                if (aVALUE > GetOWCapping())
                    lVALUE = GetOWCapping();
                else
                    lVALUE = aVALUE;
            }
            else
            {
                if (aVALUE > GetCPFParameter("OWLIMIT"))
                    lVALUE = GetCPFParameter("OWLIMIT");
                else
                    lVALUE = aVALUE;
            }
            return lVALUE;
        }

        /// <summary>
        /// Sets the YTD fields from _MY_YTDEMPL rows, then writes the year's _CPFMAX record and
        /// sets dNewMaxCPF and _nCPFAWCeiling from it. It clears most YTD fields first, so it can
        /// be called again for a new period.
        /// </summary>
        protected void GetYTDCPF2004()
        {
            _OldPeriod = "";
            _nYTDActAWWage_200701 = 0;
            _nYTDActAWWage_200707 = 0;
            _nYtdMSOAdd = 0;
            string lPERIOD;
            double lVALUE = 0;
            double lVALUE1 = 0;
            _nYTDMSOAWWage = 0;
            _bApplyCeiling = false;
            _nYTDOWWage = 0;
            _nYTDOWWage = 0;
            _nCurrentPaidAW = 0;
            _nCPFAWCeiling = 0;
            _nYTDActAWWage = 0;
            _dNewMaxCPF = 0;
            _nFixAmount = 0;
            _dYTDSalary = 0;
            _nAdjuBasic = 0;

            // Builds the first period of the year, e.g. PERIOD "201806" gives "201801", so the YTD
            // load starts in January.
            lPERIOD = PERIOD.Substring(0, 4) + "01";
            nFixAmount = GetFixAmt();

            _MY_YTDEMPL lYTD = new _MY_YTDEMPL(CONNECTIONS, TRANSACTIONS);

            if (_LibObj == null)
            {
                _LibObj = new Lib.Library();
            }
            if (CYCLE == "B" ||
                CYCLE == "S")
            {
                // For cycles B and S with no "E" row at the year's first period, lVALUE stands for
                // one extra capped month of base salary. It is zeroed when the employee left
                // before this period started.
                if (!lYTD.LoadByKey(EMPCODE, lPERIOD, "E"))
                {
                    lVALUE = GetOWLIMIT(BaseSalary);
                    // A Termination_Date equal to 01/01/1900 skips this check, the same test used
                    // in the later termination conditions.
                    if (Termination_Date != Convert.ToDateTime("01/01/1900"))
                        if (Termination_Date < Convert.ToDateTime(PeriodStartDate))
                            lVALUE = 0;
                }
            }
            if (lYTD.LoadByKey(EMPCODE, lPERIOD))
            {
                lYTD.Rewind();
                // lPERIOD now follows the period of the row being grouped, so ordinary wages can
                // be summed per period and capped once per period.
                lPERIOD = lYTD.PERIOD.Trim();
                for (int I = 0; I < lYTD.RowCount; I++)
                {
                    // Reading stops at the first row for another employee or, further on, at the
                    // first period after PERIOD.
                    if (lYTD.EMP_CODE != EMPCODE)
                        break;
                    // Rows of the current period add only AW actually paid in other cycles. This
                    // cycle's own row is left out of the YTD totals.
                    if (lYTD.PERIOD == PERIOD)
                    {
                        if (lYTD.CYCLE != CYCLE)
                        {
                            _nCurrentPaidAW += lYTD.ACTUAL_AW_PAID;
                        }
                        lYTD.MoveNext();
                    }
                    else
                    {
                        if (Convert.ToInt32(lYTD.PERIOD) > Convert.ToInt32(PERIOD))
                        {
                            break;
                        }
                        else
                        {
                            _nYTDAWWage += lYTD.CPFAWWAGE;
                            _nYTDActAWWage += lYTD.ACTUAL_AW_PAID;
                            _nYTDActAWWage_200701 = _nYTDActAWWage_200701 + lYTD.CPFAWWAGE - lYTD.ACTUAL_AW_PAID;
                            _nYTDMSOAWWage += lYTD.MSOADDWAGE;
                            _nYtdMSOAdd += lYTD.MSOADD;
                            // Ordinary wage rows for the same period must be adjacent. lVALUE1
                            // collects one period's total, and when the period changes that total
                            // is capped and added. For example, 4000 and 3000 in one period with a
                            // cap of 6000 add 6000, not 7000.
                            if (lYTD.PERIOD == lPERIOD)
                                lVALUE1 += lYTD.CPFOWWAGE;
                            else
                            {
                                _nYTDOWWage = nYTDOWWage + GetOWLIMIT(lVALUE1);
                                lVALUE1 = lYTD.CPFOWWAGE;
                                lPERIOD = lYTD.PERIOD;
                            }
                            lYTD.MoveNext();
                        }
                    }
                }
            }
            // Adds the last period's group, which the loop never flushes because no later row
            // changes the period.
            _nYTDOWWage += GetOWLIMIT(lVALUE1);
            EmpStatus = CheckTerm;
            // Employees terminated by the period end, and statuses F, M, T and NT, keep dYTDSalary
            // at 0.
            if (Convert.ToDateTime(PeriodEndDate) >= Convert.ToDateTime(Termination_Date) &&
                Termination_Date != Convert.ToDateTime("01/01/1900"))
            { }
            else
            {
                if (EmpStatus != "F" &&
                    EmpStatus != "M" &&
                    EmpStatus != "T" &&
                    EmpStatus != "NT")
                {
                    // Annualises capped ordinary wages and subtracts what is already YTD. For
                    // example, lVALUE 0, YTD 10000, capped current 2000 and nMonth 6 give
                    // 12000*12/6 - 10000 = 14000.
                    dYTDSalary = LibObj.FltRound((lVALUE + nYTDOWWage + GetOWLIMIT(nFixAmount + CPFOrd_Wage + nCurrentOWWage)) * 12.0 / nMonth, 2) - nYTDOWWage;
                }
            }
            bApplyCeiling = true;
            _CPFMAX lxCPF = new _CPFMAX(CONNECTIONS, TRANSACTIONS);
            // Keeps one _CPFMAX row per employee and year. It is created when absent and updated
            // otherwise, so repeated runs overwrite the same row.
            if (!lxCPF.LoadByKey(EMPCODE, PERIOD.Substring(0, 4)))
            {
                lxCPF.AddNew();
                lxCPF.EMPCODE = EMPCODE;
                lxCPF.YEAR = PERIOD.Substring(0, 4);
            }
            else
            {
                lxCPF.ID = lxCPF.ID;
                lxCPF.EMPCODE = EMPCODE;
                lxCPF.YEAR = PERIOD.Substring(0, 4);
            }

            // In December or the termination month no later months are projected. The else branch
            // adds (12 - nMonth) more months of capped base salary plus fixed amount.
            if (PERIOD.Substring(4, 2) == "12" || (PeriodEndDate >= Termination_Date && Termination_Date != Convert.ToDateTime("01/01/1900")))
            {
                // A B-cycle run with no current ordinary wage counts base salary and fixed amount
                // in the capped current month in place of lVALUE.
                if (CYCLE == "B" && nCurrentOWWage == 0)
                {
                    lxCPF.CPFMAX = GetCPFParameter("OWAW") - (nYTDOWWage + GetOWLIMIT(CPFOrd_Wage + nCurrentOWWage + BaseSalary + nFixAmount));
                    lxCPF.OWWAGE = nYTDOWWage + GetOWLIMIT(CPFOrd_Wage + nCurrentOWWage + BaseSalary + nFixAmount);
                }
                else
                {
                    lxCPF.CPFMAX = GetCPFParameter("OWAW") - (lVALUE + nYTDOWWage + GetOWLIMIT(CPFOrd_Wage + nCurrentOWWage));
                    lxCPF.OWWAGE = lVALUE + nYTDOWWage + GetOWLIMIT(CPFOrd_Wage + nCurrentOWWage);
                }
            }
            else
            {
                // For example, with nMonth 6 and capped base plus fixed amount of 5000, the
                // projection adds 6 * 5000 = 30000 to OWWAGE and takes it off CPFMAX.
                lxCPF.CPFMAX = GetCPFParameter("OWAW") - (lVALUE + nYTDOWWage + GetOWLIMIT(CPFOrd_Wage + nCurrentOWWage) + ((12 - nMonth) * GetOWLIMIT(BaseSalary + nFixAmount)));
                lxCPF.OWWAGE = lVALUE + nYTDOWWage + GetOWLIMIT(CPFOrd_Wage + nCurrentOWWage) + ((12 - nMonth) * GetOWLIMIT(BaseSalary + nFixAmount));
            }
            // With no current ordinary wage, AWWAGE holds annualised capped base pay. Otherwise it
            // holds YTD, current and this-cycle additional wages.
            if ((lVALUE + CPFOrd_Wage + nCurrentOWWage) == 0)
                lxCPF.AWWAGE = LibObj.FltRound((nYTDOWWage + GetOWLIMIT(BaseSalary + nFixAmount)) * 12.0 / nMonth, 2);
            else
                lxCPF.AWWAGE = nYTDAWWage + CPFAW_Wage + nCurrentAWWage;
            lxCPF.BASIC = lxCPF.BASIC;
            lxCPF.EMP_NAME = EmpName;
            lxCPF.Save();

            dNewMaxCPF = lxCPF.CPFMAX;

            // The AW ceiling is the yearly maximum less AW already paid this year, floored at 0.
            // For example, 20000 - 23000 gives 0.
            _nCPFAWCeiling = dNewMaxCPF - nYTDActAWWage;
            if (_nCPFAWCeiling < 0)
            {
                _nCPFAWCeiling = 0;
            }
        }

        /// <summary>
        /// A second version of the ceiling calculation. YTD actual AW and MSO add wage come from
        /// _MY_YTDEMPL, but ordinary and additional wage totals come from GetOWAWWage over a chosen
        /// period range.
        /// </summary>
        protected void GetYTDCPF2004OLD()
        {
            bApplyCeiling = false;
            _nYTDOWWage = 0;
            _nYTDOWWage = 0;
            _nCurrentPaidAW = 0;
            _nCPFAWCeiling = 0;
            _nYTDActAWWage = 0;
            _dNewMaxCPF = 0;
            _nFixAmount = 0;
            _dYTDSalary = 0;
            _nAdjuBasic = 0;
            _nYTDMSOAWWage = 0;

            string lPERIOD = PERIOD.Substring(0, 4) + "01";//get the year (eg:2018) and preparing so that start month is 01
            string LASTPERIOD;
            _MY_YTDEMPL obj_ytdempl = new _MY_YTDEMPL(CONNECTIONS, TRANSACTIONS);//get YTD Trans from the start(eg:2018-01)
            if (obj_ytdempl.LoadByKey(EMPCODE, lPERIOD))
            {
                obj_ytdempl.Rewind();
                for (int I = 0; I < obj_ytdempl.RowCount; I++)
                {
                    if (obj_ytdempl.EMP_CODE != EMPCODE)
                        break;
                    if (Convert.ToInt32(obj_ytdempl.PERIOD) > Convert.ToInt32(PERIOD))
                    {
                        break;
                    }
                    else
                    {
                        // Rows of the current period are skipped in every cycle, so only earlier
                        // months add to _nYTDActAWWage and _nYTDMSOAWWage.
                        if (obj_ytdempl.PERIOD == PERIOD)
                        {
                            obj_ytdempl.MoveNext();
                        }
                        else
                        {
                            _nYTDActAWWage += obj_ytdempl.ACTUAL_AW_PAID;
                            _nYTDMSOAWWage += obj_ytdempl.MSOADDWAGE;
                            obj_ytdempl.MoveNext();
                        }
                    }
                }
            }

            EmpStatus = CheckTerm;
            //This section is to calculate annnual wages (definition started from year start and ends with year end)
            if (PERIOD.Substring(4, 2) == "12" || PeriodEndDate >= Termination_Date && Termination_Date != Convert.ToDateTime("01/01/1900"))
            {
                //Year Start (01) - If last month of the year that has been selected (12)
                sLastCPFCeiling = "F";
                lPERIOD = PERIOD.Substring(0, 4) + "01";
                LASTPERIOD = PERIOD;
                GetOWAWWage(lPERIOD, LASTPERIOD);//Calculate YTD up to December
            }
            else
            {
                // Outside December and the termination month, the previous calendar year, January
                // to December, is used. sLastCPFCeiling "Y" records that choice, and "F" records
                // the current-year choice.
                sLastCPFCeiling = "Y";
                lPERIOD = (Convert.ToInt32(PERIOD.Substring(0, 4)) - 1).ToString() + "01";//last year of 12 calendar months
                LASTPERIOD = (Convert.ToInt32(PERIOD.Substring(0, 4)) - 1).ToString() + "12";//last year of 12 calendar months
                GetOWAWWage(lPERIOD, LASTPERIOD);

            }

            bApplyCeiling = true;
            _CPFMAX lxCPF = new _CPFMAX(CONNECTIONS, TRANSACTIONS);
            if (!lxCPF.LoadByKey(EMPCODE, PERIOD.Substring(0, 4)))
            {
                lxCPF.AddNew();
                lxCPF.EMPCODE = EMPCODE;
                lxCPF.YEAR = PERIOD.Substring(0, 4);
            }
            else
            {
                lxCPF.ID = lxCPF.ID;
                lxCPF.EMPCODE = EMPCODE;
                lxCPF.YEAR = PERIOD.Substring(0, 4);
            }

            // Since && binds tighter than ||, this reads as December, or terminated by period end
            // with a real termination date. It is the same test as the one in GetYTDCPF2004 that
            // has brackets.
            if (PERIOD.Substring(4, 2) == "12" || PeriodEndDate >= Termination_Date && Termination_Date != Convert.ToDateTime("01/01/1900"))
            {
                lxCPF.CPFMAX = GetCPFParameter("OWAW") - (nYTDOWWage + GetOWLIMIT(CPFOrd_Wage + nCurrentOWWage));
            }
            else
            {
                // In the year of hire, the YTD and current ordinary wages are capped together as
                // one amount before being taken from the OWAW parameter. In other years only the
                // YTD total is taken from it.
                if (Hired_Date.Year == Convert.ToInt32(PERIOD.Substring(0, 4)))
                    lxCPF.CPFMAX = GetCPFParameter("OWAW") - GetOWLIMIT(nYTDOWWage + CPFOrd_Wage + nCurrentOWWage);
                else
                    lxCPF.CPFMAX = GetCPFParameter("OWAW") - (nYTDOWWage);
            }
            lxCPF.OWWAGE = nYTDOWWage;
            lxCPF.AWWAGE = nYTDAWWage;
            lxCPF.BASIC = lxCPF.BASIC;
            lxCPF.EMP_NAME = EmpName;
            lxCPF.EMPCODE = EMPCODE;
            lxCPF.Save();
            dNewMaxCPF = lxCPF.CPFMAX;

            _nCPFAWCeiling = dNewMaxCPF - nYTDActAWWage;
            if (_nCPFAWCeiling < 0)
            {
                _nCPFAWCeiling = 0;
            }
        }
        #region Pay Transaction

        /// <summary>
        /// Every input must be copied into PCB_MyObj before GeneratePayTransaction, because that
        /// call works only from PCB_MyObj's own fields.
        /// </summary>
        protected void CalPayTrx_PCB()
        {
            PCB_MyObj.EPF_NO_ROUND = EPF_NO_ROUND;
            PCB_MyObj.PCB_Wage = PCB_Wage;
            PCB_MyObj.nCurrentPCB_Wage = nCurrentPCB_Wage;
            PCB_MyObj.EPF_FIXED_EE = FIXED_EPF_EE;
            PCB_MyObj.EPF_FIXED_ER = FIXED_EPF_ER;
            PCB_MyObj.BONUS_PCB_Wage = BONUS_PCB_Wage;
            PCB_MyObj.nCurrentBONUS_PCB_Wage = nCurrentBONUS_PCB_Wage;
            PCB_MyObj.EPF_Wage = EPF_Wage;
            PCB_MyObj.EPFVOL_Wage = EPFVOL_Wage;
            PCB_MyObj.BONUS_EPF_Wage = BONUS_EPF_Wage;
            PCB_MyObj.BONUS_EPFVOL_Wage = BONUS_EPFVOL_Wage;
            PCB_MyObj.nCurrentEPF_Wage = nCurrentEPF_Wage;
            PCB_MyObj.nCurrentEPFVOL_Wage = nCurrentEPFVOL_Wage;
            PCB_MyObj.nCurrentBONUS_EPF_Wage = nCurrentBONUS_EPF_Wage;
            PCB_MyObj.nCurrentBONUS_EPFVOL_Wage = nCurrentBONUS_EPFVOL_Wage;
            PCB_MyObj.nCPFBonusAmt = nCPFBonusAmt;
            PCB_MyObj.nCPFBonusAmt2 = nCPFBonusAmt2;
            PCB_MyObj.nTaxExemptAmt = nTaxExemptAmt;
            PCB_MyObj.nCurrentTaxExemptAmt = nCurrentTaxExemptAmt;
            PCB_MyObj.nCurrentPCB_Relief = nCurrentPCB_Relief;
            PCB_MyObj.nCurrentBONUS_PCB_Relief = nCurrentBONUS_PCB_Relief;
            PCB_MyObj.LOCAL_CURR_CODE = LocalCurrCode;
            PCB_MyObj.FCurr_Code = FCurr_Code;
            PCB_MyObj.NEXRATE = NextRate;
            PCB_MyObj.NEXRATE_LOCAL = NextRateLocal;
            PCB_MyObj.IS_MULTI_CURRENCY = IS_MULTI_CURRENCY;

            //Passed data to MAL_PCB.cs to process the 'Final Result' of calculating EPF/PCB for the current employee
            PCB_MyObj.VOL_ROUND_METHOD = VOL_ROUND_METHOD;
            PCB_MyObj.GeneratePayTransaction(); //This function will be calculating PCB based on the employee's EE and ER

            // The EPF relief results are copied back after the calculation, before any
            // formula-based pass when PCB_BY_FORMULA is "T".
            nNormal_EPF_Relief = PCB_MyObj.nNormal_EPF_Relief;
            nBonus_EPF_Relief = PCB_MyObj.nBonus_EPF_Relief;
            if (PCB_BY_FORMULA == "T")
                CalPayTrx_PCB_By_Formula();
        }

        #endregion

        /// <summary>
        /// Sums AMT_EE of bonus-flagged ALLOW transactions for this employee and period in cycles
        /// other than aCycle, for the allowance year given. ISNULL makes the result 0 when nothing
        /// matches.
        /// </summary>
        protected double GetOtherCycleEpfBonusAmount(string aPeriod, string aCycle, string aEmpCode, string aYear)
        {
            double lRtn = 0;

            DbConnect lCdb = new DbConnect();
            System.Collections.Generic.Dictionary<string, object> lCols = new System.Collections.Generic.Dictionary<string, object>();
            lCols = new System.Collections.Generic.Dictionary<string, object>();
            lCols.Add("PERIOD", aPeriod);
            lCols.Add("CYCLE", aCycle);
            lCols.Add("EMPCODE", aEmpCode);
            lCols.Add("YEAR", aYear);

            lCdb.dbConn = CONNECTIONS;
            lCdb.dbTrans = TRANSACTIONS;
            lCdb.DbSource = Convert.ToInt16(enumDBSource.dbConn);
            // The TRIAL_RUN filter follows the current run. Trial runs see only 'T' rows, and
            // other runs see rows not marked 'T', including NULL.
            lCdb.ExecuteScalar(@"SELECT ISNULL(SUM(AMT_EE), 0) AMT FROM P_HTRX
INNER JOIN ALLOWNCE ON P_HTRX.PAYCODE = ALLOWNCE.ALLOW_CODE
 WHERE EMPCODE = " + lCdb.GetParamSyntax() + @"EMPCODE AND PERIOD = " + lCdb.GetParamSyntax() + @"PERIOD AND CYCLE <> " + lCdb.GetParamSyntax() + @"CYCLE AND TRANSTYPE='ALLOW' " +
 (TRIAL_RUN == true ? " AND TRIAL_RUN='T'" : " AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL)") + " AND ALLOWNCE.YEAR = " + lCdb.GetParamSyntax() + "YEAR AND ALLOWNCE.IS_BONUS = 'T'", true, ref lRtn, lCols);
            lCdb = null;

            return lRtn;
        }

        /// <summary>
        /// Returns true when at least one bonus-flagged ALLOW transaction exists for the employee,
        /// period and allowance year, whatever its cycle, under the same trial-run filter.
        /// </summary>
        protected bool CheckAllowanceIsBonusTicked(string aPeriod, string aCycle, string aEmpCode, string aYear)
        {
            bool lRtnVal = false;
            int lRtn = 0;

            DbConnect lCdb = new DbConnect();
            System.Collections.Generic.Dictionary<string, object> lCols = new System.Collections.Generic.Dictionary<string, object>();
            lCols = new System.Collections.Generic.Dictionary<string, object>();
            lCols.Add("PERIOD", aPeriod);
            lCols.Add("CYCLE", aCycle);
            lCols.Add("EMPCODE", aEmpCode);
            lCols.Add("YEAR", aYear);

            lCdb.dbConn = CONNECTIONS;
            lCdb.dbTrans = TRANSACTIONS;
            lCdb.DbSource = Convert.ToInt16(enumDBSource.dbConn);
            lCdb.ExecuteScalar(@"SELECT COUNT(P_HTRX.PAYCODE) FROM P_HTRX
INNER JOIN ALLOWNCE ON P_HTRX.PAYCODE = ALLOWNCE.ALLOW_CODE
 WHERE EMPCODE = " + lCdb.GetParamSyntax() + @"EMPCODE AND PERIOD = " + lCdb.GetParamSyntax() + @"PERIOD AND TRANSTYPE='ALLOW' " +
 (TRIAL_RUN == true ? " AND TRIAL_RUN='T'" : " AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL)") +
 " AND ALLOWNCE.YEAR = " + lCdb.GetParamSyntax() + "YEAR AND ALLOWNCE.IS_BONUS = 'T'", true, ref lRtn, lCols);
            lCdb = null;

            if (lRtn > 0)
            {
                lRtnVal = true;
            }
            return lRtnVal;
        }

        /// <summary>
        /// Has an effect only in "MULTI" mode. Foreign wages are multiplied by NextRateLocal and
        /// rounded to 2 decimals; for example, 1000 at 3.456 gives 3456.00.
        /// </summary>
        private void MultiCurrencyConversion()
        {
            if (IS_MULTI_CURRENCY == "MULTI")
            {
                if (FCurr_Code != LocalCurrCode)
                {
                    EIS_Wage = FEisWage * NextRateLocal;
                    EIS_Wage = Math.Round(EIS_Wage, 2);
                    SOCSO_Wage = FSocsoWage * NextRateLocal;
                    SOCSO_Wage = Math.Round(SOCSO_Wage, 2);

                    // EPF_Wage is converted from its own current value, not from a separate
                    // foreign field, so each further call multiplies it again.
                    EPF_Wage = EPF_Wage * NextRateLocal;
                    EPF_Wage = Math.Round(EPF_Wage, 2);

                    HRD_Wage = FHrd_Wage * NextRateLocal;
                    HRD_Wage = Math.Round(HRD_Wage, 2);
                }
                else
                {
                    // When the currencies match, the foreign amounts are copied unchanged and
                    // EPF_Wage is left as it is.
                    EIS_Wage = FEisWage;
                    SOCSO_Wage = FSocsoWage;
                    HRD_Wage = FHrd_Wage;
                }
            }
        }
    }
}
