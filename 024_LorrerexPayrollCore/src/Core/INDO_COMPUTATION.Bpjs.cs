/*
 * Works out the wage bases and contribution amounts for one employee in one payroll period.
 * GetCurrentPeriod walks this period's allowance and overtime rows and adds them into shared
 * instance totals such as TAXWAGES, JSTWAGES and BONUSWAGES. GetYearToDateTax does the same for
 * rows from the first month of the year through PERIOD, filling the YTD_ fields. The Calculate
 * methods turn a salary base into JHT, pension, JKK, JKM and JKN amounts using caps, floors and
 * the YTD_EE and YTD_ER offsets. The loaders add with += and never clear a total, so calling
 * either one twice on the same object counts its rows twice.
 */
using System;
using Lorrerex.PayrollCore.DataAccess;

namespace Lorrerex.PayrollCore.Core
{
    public partial class INDO_COMPUTATION
    {
        /// <summary>
        /// Returns the basic-salary part plus jstwages and ncurrent_jstwages. For example, take
        /// cycle "E", IsBaseFullBasic 0, no customization, MODIFYBASESALARY 4,000,000 and jstwages
        /// 500,000: the result is 4,500,000.
        /// </summary>
        protected double GetTotalJstWage(int IsBaseFullBasic, double jstwages, double ncurrent_jstwages)
        {

            string COMPUTATION = "";
            // An expatriate flag of "T" returns zero before any base is chosen, even if the passed
            // wages are nonzero.
            if (EXPATRIATE == "T")
            {
                return 0.0;
            }
            double compute_jst_basic;
            if (IsBaseFullBasic == 1)
            {
                compute_jst_basic = ORIGINAL_BASESALARY;
            }
            else
            {
                // Entered when either customization is non-empty. ADJUST_TAX wins first and
                // BASEWAGE second, and both pick the modified base. Any other pair picks the
                // original base. For example, CUST_PRORATE_TAX "X" with an empty CUST_INCO_JST
                // gives ORIGINAL_BASESALARY.
                if ((CUST_PRORATE_TAX != string.Empty) || (CUST_INCO_JST != string.Empty))
                {
                    if (CUST_PRORATE_TAX == "ADJUST_TAX")
                    {
                        compute_jst_basic = MODIFYBASESALARY;
                    }
                    else
                    {
                        if (CUST_INCO_JST == "BASEWAGE")
                        {
                            compute_jst_basic = MODIFYBASESALARY;
                        }
                        else
                        {
                            compute_jst_basic = ORIGINAL_BASESALARY;
                        }
                    }
                }
                else
                {
                    compute_jst_basic = MODIFYBASESALARY;
                }
            }
            // The basic is dropped for every cycle but "E", so off-cycle runs add up only the
            // allowance wages passed in.
            if (CYCLE != "E")
            {
                compute_jst_basic = 0.0;
            }

            if (COMPUTATION == "JSTNPL")
            {
                return compute_jst_basic + jstwages + NTOTAL_NPL + ncurrent_jstwages;
            }
            else
            {
                return compute_jst_basic + jstwages + ncurrent_jstwages;
            }
        }
        /// <summary>
        /// Maps sex, marital status and child count to a code from 0 to 7. Females and single males
        /// get the child count capped at 3. Married males get 4 plus the capped count, so married
        /// with 2 children gives 6 and married with 5 gives 7. Any other sex or male status gives
        /// 0. A negative DCHILD passes through unchanged for females and single males.
        /// </summary>
        public int GetStatusByEmployeeMaritalStatus(string MSTATUS, string SEX, int DCHILD)
        {
            int resultStatus = 0;

            if (SEX == "F") // Female Employee
            {
                if (DCHILD <= 3) resultStatus = DCHILD;
                else resultStatus = 3;

            }
            if (SEX == "M") // Male Employee
            {
                if (MSTATUS == "S") // Single
                {
                    if (DCHILD <= 3) resultStatus = DCHILD;
                    else resultStatus = 3;
                }

                if (MSTATUS == "M") // Married
                {
                    if (DCHILD == 0) resultStatus = 4;
                    else if (DCHILD == 1) resultStatus = 5;
                    else if (DCHILD == 2) resultStatus = 6;
                    else if (DCHILD == 3) resultStatus = 7;
                    else resultStatus = 7;

                }

            }
            return resultStatus;

        }
        /// <summary>
        /// Single with 2 or 3 children, or married with 1 or 2, gives "B". Single with any other
        /// count, or married with 0, gives "A". Everything else gives "C", including married with 3
        /// or more and any other status. For example, ("S", 4) gives "A" and ("M", 3) gives "C".
        /// </summary>
        public string GetTaxCategoryByEmployeeMaritalStatus(string MSTATUS, int DCHILD)
        {
            if ((MSTATUS == "S" && (DCHILD == 2 || DCHILD == 3)) || (MSTATUS == "M" && (DCHILD == 1 || DCHILD == 2))) return "B";
            else if (MSTATUS == "S" || (MSTATUS == "M" && DCHILD == 0)) return "A";
            else if (MSTATUS == "M" && (DCHILD >= 3)) return "C";
            else return "C";

        }
        /// <summary>
        /// Allowance rows are looked up in the allowance setup for the year in the first four
        /// characters of PERIOD. Overtime rows are looked up in the overtime parameters for
        /// PROFILECODE. Each amount lands in one or more of the shared totals, and an audit trail
        /// goes to SbTaxWages.
        /// </summary>
        public void GetCurrentPeriod()
        {

            _P_HTRX phtrx = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            Lorrerex.PayrollCore.BusinessLogic.ALLOWANCE allow = new Lorrerex.PayrollCore.BusinessLogic.ALLOWANCE(CONNECTIONS, TRANSACTIONS);

            SbTaxWages.Append("\r\n-------------------");
            SbTaxWages.Append("\r\nALLOWANCE AND DEDUCTION.");
            SbTaxWages.Append("\r\n-------------------");
            double overtime_taxjstwage = 0.0;
            double overtime_taxwage = 0.0;
            _P_DTRXOT dtrxot;


            // If nothing loads, the allowance section is skipped, but the summary lines below
            // still print the current field values.
            if (phtrx.LoadByPeriodAndEmpCode(PERIOD, EMPCODE, TRIAL_RAN))
            {
                phtrx.Rewind();
                for (int i = 0; i < phtrx.RowCount; i++)
                {
                    allow.ClearDataSet();
                    // A paycode with no setup for the year adds to no total. The cursor still
                    // advances at the bottom of the loop.
                    if (allow.LoadByKey(phtrx.PAYCODE.Trim(), PERIOD.Substring(0, 4)))
                    {
                        // One row from a different period ends the whole loop, so every remaining
                        // row is ignored, not only this one.
                        if (phtrx.PERIOD.Trim() != PERIOD)
                        {
                            break;
                        }

                        // INCO and INCORECO rows are left out of every current-period total.
                        // MoveNext must come before continue because continue skips the MoveNext
                        // at the bottom, and without it the same row would be read again.
                        if ((allow.ALLOW_CODE.Trim() == "INCO") || (allow.ALLOW_CODE.Trim() == "INCORECO"))
                        {
                            phtrx.MoveNext();
                            continue;
                        }

                        // Back-pay rows from a different cycle are skipped entirely.
                        if ((phtrx.PAYCODE.Trim() == "BACKRAPEL") && (phtrx.CYCLE != CYCLE))
                        {
                            phtrx.MoveNext();
                            continue;
                        }

                        // The before-income-tax total takes only current-cycle, non-GROSSUP rows
                        // whose IS_NPITEM is not "T". It is independent of the bonus and tax
                        // classification below.
                        if ((allow.IS_NPITEM.Trim() != "T") && (allow.ALLOW_CODE.Trim() != "INCORECO") && (allow.ALLOW_CODE.Trim() != "INCO") && (allow.ALLOW_CODE.Trim() != "GROSSUP") && (phtrx.CYCLE == CYCLE))
                        {
                            TotalAllwaonceBeforeIncomeTax += phtrx.AMT_EE;
                        }
                        // IS_PCB "T" sends the row down the bonus path. BONUSWAGES takes it from
                        // any cycle, TotalAllowanceTaxWages only from the current cycle and not
                        // for GROSSUP, JSTWAGES when IS_FUND is "T", and TAXWAGES_BONUS when
                        // IS_TAX is nonzero. Bonus rows never reach TAXWAGES.
                        if ((allow.IS_PCB.Trim() == "T"))
                        {
                            SbTaxWages.Append("\r\nAllowance Code: " + phtrx.PAYCODE.Trim() + "   -   " + "BONUS: " + "[ YES ]" + "   -   " + "Amount: " + "[ " + phtrx.AMT_EE.ToString() + " ]");
                            BONUSWAGES += phtrx.AMT_EE;

                            if ((allow.ALLOW_CODE.Trim() != "INCORECO") && (allow.ALLOW_CODE.Trim() != "INCO") && (allow.ALLOW_CODE.Trim() != "GROSSUP") && (phtrx.CYCLE == CYCLE))
                            {
                                TotalAllowanceTaxWages += phtrx.AMT_EE;
                            }
                            
                            if (allow.IS_FUND.Trim() == "T")
                            {
                                SbTaxWages.Append("\r\nAllowance Code: " + phtrx.PAYCODE.Trim() + "   -   " + "JST: " + "[ " + allow.IS_FUND + " ]" + "   -   " + "Amount: " + "[ " + phtrx.AMT_EE.ToString() + " ]");
                                JSTWAGES += phtrx.AMT_EE;
                            }

                            if (allow.IS_TAX != 0.0)
                            {
                                SbTaxWages.Append("\r\nBonus Code: " + phtrx.PAYCODE.Trim() + "   -   " + "Tax Line: " + "[ " + allow.IS_TAX.ToString() + " ]" + "   -   " + "Amount: " + "[ " + phtrx.AMT_EE.ToString() + " ]");
                                TAXWAGES_BONUS += phtrx.AMT_EE;
                            }

                        }
                        else
                        {
                            // In the non-bonus path, zero amounts are filtered out, so they write
                            // no trail line. A nonzero IS_TAX adds to TAXWAGES, and also to
                            // TotalAllowanceTaxWages for current-cycle, non-GROSSUP rows.
                            if (allow.IS_TAX != 0.0 && phtrx.AMT_EE != 0.0)
                            {
                                SbTaxWages.Append("\r\nAllowance Code: " + phtrx.PAYCODE.Trim() + "   -   " + "Tax Line: " + "[ " + allow.IS_TAX.ToString() + " ]" + "   -   " + "Amount: " + "[ " + phtrx.AMT_EE.ToString() + " ]");
                                TAXWAGES += phtrx.AMT_EE;

                                if ((allow.ALLOW_CODE.Trim() != "INCORECO") && (allow.ALLOW_CODE.Trim() != "INCO") && (allow.ALLOW_CODE.Trim() != "GROSSUP") && (phtrx.CYCLE == CYCLE))
                                {
                                    TotalAllowanceTaxWages += phtrx.AMT_EE;
                                }
                            }

                            if (allow.IS_FUND.Trim() == "T" && phtrx.AMT_EE != 0.0)
                            {
                                SbTaxWages.Append("\r\nAllowance Code: " + phtrx.PAYCODE.Trim() + "   -   " + "JST: " + "[ " + allow.IS_FUND + " ]" + "   -   " + "Amount: " + "[ " + phtrx.AMT_EE.ToString() + " ]");
                                JSTWAGES += phtrx.AMT_EE;
                            }
                        }

                        // The adjustment total is checked on every setup-matched row, whatever its
                        // bonus or tax flags. For example, a current-cycle 1,000,000 row flagged
                        // bonus, fund, taxable and EA_IRA adds 1,000,000 each to BONUSWAGES,
                        // TotalAllowanceTaxWages, JSTWAGES, TAXWAGES_BONUS and NADJUSTWAGES.
                        if (allow.EA_IRA == 1)
                        {
                            SbTaxWages.Append("\r\nAllowance Code: " + phtrx.PAYCODE.Trim() + "   -   " + "Tax Adjust: " + "[ YES ]" + "   -   " + "Amount: " + "[ " + phtrx.AMT_EE.ToString() + " ]");
                            NADJUSTWAGES += phtrx.AMT_EE;
                        }
                    }
                    phtrx.MoveNext();
                }
                allow = null;
            }
            phtrx = null;

            //Total Wages
            SbTaxWages.Append("\r\nTotal Allowance Subject to Tax:" + TAXWAGES.ToString());
            // These print the running field totals, which include anything already in them before
            // this call.
            SbTaxWages.Append("\r\nTotal Allowance Subject to JST:" + JSTWAGES.ToString());
            SbTaxWages.Append("\r\nTotal Tax Adjustment:" + NADJUSTWAGES.ToString());
            SbTaxWages.Append("\r\n-------------------");
            SbTaxWages.Append("\r\nOVER TIME");
            SbTaxWages.Append("\r\n-------------------");


            // The overtime load is keyed by CYCLE as well, so no per-row cycle check is needed as
            // it is for allowances.
            overtime_taxjstwage = 0.0;
            overtime_taxwage = 0.0;
            dtrxot = new _P_DTRXOT(CONNECTIONS, TRANSACTIONS);
            if (dtrxot.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN))
            {
                dtrxot.Rewind();
                for (int i = 0; i < dtrxot.RowCount; i++)
                {
                    // A new parameter object is built for each row. An overtime paycode with no
                    // parameters under PROFILECODE adds to nothing.
                    _PPARA_OT Para_Ot = new _PPARA_OT(CONNECTIONS, TRANSACTIONS);
                    Para_Ot.ClearDataSet();
                    if (Para_Ot.LoadByKey(PROFILECODE, dtrxot.PAYCODE.Trim()))
                    {
                        // A fund-flagged amount is added even when it is negative. Only the trail
                        // line is limited to positive amounts.
                        if (Para_Ot.IS_FUND == "T")
                        {

                            JSTWAGES += dtrxot.AMT_EE;
                            overtime_taxjstwage += dtrxot.AMT_EE;
                            if (dtrxot.AMT_EE > 0.0)
                            {
                                SbTaxWages.Append("\r\nOverTime: " + dtrxot.PAYCODE.Trim() + "   -   " + "JST: " + "[ " + Para_Ot.IS_FUND + " ]" + "   -   " + "Amount: " + "[ " + dtrxot.AMT_EE.ToString() + " ]");
                            }

                        }

                        // The same overtime row can count toward both JSTWAGES and TAXWAGES when
                        // both flags are set.
                        if (Para_Ot.IS_TAX != 0)
                        {

                            TAXWAGES += dtrxot.AMT_EE;
                            overtime_taxwage += dtrxot.AMT_EE;
                            if (dtrxot.AMT_EE > 0.0)
                            {
                                SbTaxWages.Append("\r\nOverTime: " + dtrxot.PAYCODE.Trim() + "   -   " + "Tax Line: " + "[ " + Para_Ot.IS_TAX.ToString() + " ]" + "   -   " + "Amount: " + "[ " + dtrxot.AMT_EE.ToString() + " ]");
                            }

                        }
                    }
                    dtrxot.MoveNext();
                }
            }

            dtrxot = null;

            // The local overtime totals cover only this call's overtime rows. TAXWAGES and
            // JSTWAGES mix allowances and overtime.
            SbTaxWages.Append("\r\nOvertime Wages Subject to Tax: " + overtime_taxwage.ToString());
            SbTaxWages.Append("\r\nOvertime Wages Subject to JST: " + overtime_taxjstwage.ToString());

            SbTaxWages.Append("\r\n-------------------");
            SbTaxWages.Append("\r\nBONUS");
            SbTaxWages.Append("\r\n-------------------");
            SbTaxWages.Append("\r\nBonus Wages: " + BONUSWAGES.ToString());
            SbTaxWages.Append("\r\nTax Bonus Wages: " + TAXWAGES_BONUS.ToString());
            SbTaxWages.Append("\r\n");
        }

        /// <summary>
        /// Covers January of PERIOD's year through PERIOD. ALLOW rows are classified through the
        /// allowance setup, and fixed paycodes feed specific YTD fields. The code reads PERIOD as
        /// yyyyMM through Substring(0,4) and Substring(4,2).
        /// </summary>
        public void GetYearToDateTax(INDONESIA_OBJ obj)
        {
            sbYTD.Append("\r\n-------------------");
            sbYTD.Append("\r\nYTD Data Retrieve");
            sbYTD.Append("\r\n-------------------");

            // For example, PERIOD "202406" gives fromperiod "202401".
            string fromperiod = PERIOD.Substring(0, 4) + "01";
            _P_HTRX phtrx = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            Lorrerex.PayrollCore.BusinessLogic.ALLOWANCE allow = new Lorrerex.PayrollCore.BusinessLogic.ALLOWANCE(CONNECTIONS, TRANSACTIONS);

            if (phtrx.LoadByPeriodAndEmpCode(fromperiod, PERIOD, EMPCODE, TRIAL_RAN))
            {
                phtrx.Rewind();
                for (int i = 0; i < phtrx.RowCount; i++)
                {
                    allow.ClearDataSet();
                    if (phtrx.TRANSTYPE.Trim() == "ALLOW")
                    {
                        // INCO and INCORECO rows from months other than the current month add to
                        // YTD_INCO with the sign flipped, so a stored -300,000 adds 300,000. For
                        // statuses RE, RM, TD and TU, the row from the termination month is also
                        // left out. Unlike GetCurrentPeriod, these rows are not skipped, and they
                        // still go through the setup lookup below.
                        if ((phtrx.PAYCODE.Trim() == "INCO") || (phtrx.PAYCODE.Trim() == "INCORECO"))
                        {
                            if (phtrx.PERIOD.Trim().Substring(4, 2) != PERIOD.Substring(4, 2))
                            {

                                if ((EMPSTATUS == "RE") || (EMPSTATUS == "RM") || (EMPSTATUS == "TD") || (EMPSTATUS == "TU"))
                                {
                                    // The termination date is built as yyyyMM, so March 2024
                                    // becomes "202403", and compared with the untrimmed row
                                    // PERIOD.
                                    if (TERMINATION_DATE.Year.ToString() + TERMINATION_DATE.Month.ToString().PadLeft(2, '0') != phtrx.PERIOD)
                                        YTD_INCO += phtrx.AMT_EE * -1;
                                }
                                else
                                {
                                    YTD_INCO += phtrx.AMT_EE * -1;
                                }
                            }

                        }
                        if (allow.LoadByKey(phtrx.PAYCODE.Trim(), PERIOD.Substring(0, 4)))
                        {
                            // Bonus rows go to YTD_BONUSWAGES, and also to YTD_JSTWAGES when
                            // fund-flagged. Non-bonus rows count as taxable only when IS_TAX is
                            // nonzero and TAX_EXEMPT_CODE is not "T".
                            if (allow.IS_PCB.Trim() == "T")
                            {
                                YTD_BONUSWAGES += phtrx.AMT_EE;
                                if (allow.IS_FUND.Trim() == "T")
                                {
                                    YTD_JSTWAGES += phtrx.AMT_EE;
                                }
                            }
                            else
                            {
                                if ((allow.IS_TAX != 0.0) && (allow.TAX_EXEMPT_CODE != "T"))
                                {
                                    YTD_TAXWAGES += phtrx.AMT_EE;
                                }
                                if (allow.IS_FUND.Trim() == "T")
                                {
                                    YTD_JSTWAGES += phtrx.AMT_EE;
                                }
                            }
                        }
                    }
                    // Each cycle-"E" BASIC row adds to YTD_BASIC and may add one service month.
                    // The count is per row, so two BASIC rows in one month count twice.
                    if (phtrx.PAYCODE.Trim() == "BASIC" && phtrx.CYCLE.Trim() == "E")
                    {
                        YTD_BASIC += phtrx.AMT_EE;
                        if (phtrx.PERIOD.Substring(0, 4) == PERIOD.Substring(0, 4))
                        {
                            // Rows up to the termination month always count. Later rows count only
                            // when PERIOD is month 12. For example, with termination 202403 and
                            // BASIC rows January to June: at PERIOD 202406 the count is 3, and at
                            // 202412 with twelve rows it is 12. Convert.ToInt32 throws if a PERIOD
                            // is not numeric.
                            if (Convert.ToInt32(phtrx.PERIOD) <= Convert.ToInt32(TERMINATION_DATE.Year.ToString() + TERMINATION_DATE.Month.ToString().PadLeft(2, '0'))) SERVICEMONTH += 1.0;
                            else
                            {

                                if (PERIOD.Substring(4, 2) == "12") SERVICEMONTH += 1.0;
                            }
                        }

                    }
                    // Employee-side amounts for CPFEMP and JMP are flipped positive. The JMP
                    // employer amount is taken as stored.
                    if (phtrx.PAYCODE.Trim() == "CPFEMP" && phtrx.CYCLE.Trim() == "E")
                    {

                        YTD_JHTEE += phtrx.AMT_EE * -1;
                    }
                    if (phtrx.PAYCODE.Trim() == "JMP" && phtrx.CYCLE.Trim() == "E")
                    {

                        YTD_JPEE += phtrx.AMT_EE * -1;
                        YTD_JPER += phtrx.AMT_ER;
                    }
                    // JKK, JKM, FWL and JKN amounts count only from cycle "E". For JKN, only the
                    // employer amount is used.
                    if (phtrx.PAYCODE.Trim() == "JKK" && phtrx.CYCLE.Trim() == "E")
                    {
                        YTD_JKK += phtrx.AMT_EE;
                    }
                    if (phtrx.PAYCODE.Trim() == "JKM" && phtrx.CYCLE.Trim() == "E")
                    {
                        YTD_JKM += phtrx.AMT_EE;
                    }
                    if (phtrx.PAYCODE.Trim() == "FWL" && phtrx.CYCLE.Trim() == "E")
                    {
                        YTD_JOBTITLE += phtrx.AMT_EE;
                    }
                    if (phtrx.PAYCODE.Trim() == "JKN" && phtrx.CYCLE.Trim() == "E")
                    {
                        YTD_JKN_ER += phtrx.AMT_ER;
                    }
                    // These four paycodes add straight to YTD_TAXWAGES from any cycle and any
                    // transaction type, without a setup lookup.
                    if (phtrx.PAYCODE.Trim() == "RESTAMT")
                    {
                        YTD_TAXWAGES += phtrx.AMT_EE;
                    }
                    if (phtrx.PAYCODE.Trim() == "TOTAL_NPL")
                    {
                        YTD_TAXWAGES += phtrx.AMT_EE;
                    }
                    if (phtrx.PAYCODE.Trim() == "SHIFTAMT")
                    {
                        YTD_TAXWAGES += phtrx.AMT_EE;
                    }
                    if (phtrx.PAYCODE.Trim() == "OTAMT")
                    {
                        YTD_TAXWAGES += phtrx.AMT_EE;
                    }
                    phtrx.MoveNext();
                }
                allow = null;
            }

            phtrx = null;

            //Job Title Wages
            if (Com.CUSTOMIZE_COMPANY == "TORDALIO_ID")
            {
                // Under the company customization, when COMPUTE_TFUND is set or PERIOD is
                // December, YTD_JOBTITLE is replaced by the lesser of 500,000 per service month
                // and 5% of YTD wages. This overrides the FWL sum collected above. Otherwise that
                // sum is reported as it is.
                if (COMPUTE_TFUND || PERIOD.Substring(4, 2) == "12")
                {
                    double ytdFunctionMaxMonthWages = 500000.0 * SERVICEMONTH;
                    sbYTD.Append("\r\nJob title Service Month: " + SERVICEMONTH.ToString());
                    double ytdTotalWages = YTD_BASIC + YTD_TAXWAGES + YTD_JKK + YTD_JKM + YTD_JKN_ER + YTD_BONUSWAGES;
                    sbYTD.Append("\r\nYTD  Wages (YTD Basic + YTD Taxable Allowance + YTD JKK + YTD JKM + YTD JKN ER + Bonus Wages) : " + ConvertToCurrency(ytdTotalWages, 2));
                    // The 5% is rounded up to a whole unit, so 1,234,567 gives 61,729.
                    double ytdTotalJobWages = Math.Ceiling(ytdTotalWages * 0.05);
                    sbYTD.Append("\r\nJob Tittle (Function) Max of service month (500,000 x Number of Service Month) : " + ConvertToCurrency(ytdFunctionMaxMonthWages, 2));
                    sbYTD.Append("\r\nYTD Total Job Title (Function) YTD Wages x 5% : " + ConvertToCurrency(ytdTotalJobWages, 2));

                    sbYTD.Append("\r\nCompare YTD Job Title vs Job Title Max of service month. Take less amount.");
                    // For example, 12 service months cap at 6,000,000. YTD wages of 150,000,000
                    // give 7,500,000, so 6,000,000 is kept. On a tie the cap branch runs with the
                    // same value.
                    if (ytdTotalJobWages >= ytdFunctionMaxMonthWages)
                    {
                        sbYTD.Append("\r\nYTD Job Title Wages is more than Job Title Max of service month.");
                        YTD_JOBTITLE = ytdFunctionMaxMonthWages;
                    }
                    else
                    {
                        sbYTD.Append("\r\nYTD Job Title Wages is less than Job Title Max of service");
                        YTD_JOBTITLE = ytdTotalJobWages;
                    }
                    sbYTD.Append("\r\nYTD Total Job Title (Function): " + ConvertToCurrency(YTD_JOBTITLE, 2));
                }
                else
                {

                    sbYTD.Append("\r\nYTD Total Job Title (Function): " + ConvertToCurrency(YTD_JOBTITLE, 2));
                }
            }
            else
            {
                sbYTD.Append("\r\nYTD Total Job Title (Function): " + ConvertToCurrency(YTD_JOBTITLE, 2));
            }
            //Job Title Wages
            sbYTD.Append("\r\nYTD Basic Salary: " + ConvertToCurrency(YTD_BASIC, 2));
            sbYTD.Append("\r\nYTD Bonus Wages: " + ConvertToCurrency(YTD_BONUSWAGES, 2));
            sbYTD.Append("\r\nYTD Total Allowance Subject to Tax: " + ConvertToCurrency(YTD_TAXWAGES, 2));
            sbYTD.Append("\r\nYTD Total JHTEE: " + ConvertToCurrency(YTD_JHTEE, 2));
            sbYTD.Append("\r\nYTD Total Jaminan Pension: " + ConvertToCurrency(YTD_JPEE, 2));
            sbYTD.Append("\r\nYTD Total JKK: " + ConvertToCurrency(YTD_JKK, 2));
            sbYTD.Append("\r\nYTD Total JKM: " + ConvertToCurrency(YTD_JKM, 2));
            sbYTD.Append("\r\nYTD Total JKN ER: " + ConvertToCurrency(YTD_JKN_ER, 2));
            sbYTD.Append("\r\nYTD Total JKN + JKM + JKK: " + (YTD_JKM + YTD_JKN_ER + YTD_JKK).ToString());
            sbYTD.Append("\r\nYTD Total INCO: " + ConvertToCurrency(YTD_INCO, 2));
        }

        /// <summary>
        /// When dJhtMaxWages is nonzero the salary is capped at it, and 0 means no cap. The rate is
        /// applied and the absolute value of YTD_EE or YTD_ER is subtracted, whatever its sign. The
        /// returned amount is unrounded; rounding is used only in the trail. Any type other than
        /// "EE" or "ER" returns 0. For example, 10,000,000 capped at 9,000,000 at 2% is 180,000,
        /// and YTD_EE -50,000 leaves 130,000.
        /// </summary>
        protected double CalculateJamsostek(INDONESIA_OBJ obj, double COMPUTE_SALARY, string JAMSOSTYPE, bool bIsNotLoop)
        {
            if (dJhtMaxWages != 0.0)
            {
                //Kalau gaji lebih dari JHT max wages, maka akan berubah gaji

                if (COMPUTE_SALARY >= dJhtMaxWages)
                {
                    // bIsNotLoop only controls trail output; the cap is applied either way.
                    if (bIsNotLoop)
                    {
                        Sb.Append("\r\nWages (" + ConvertToCurrency(COMPUTE_SALARY, 2) + ") >= JHT Max Wages (" + ConvertToCurrency(dJhtMaxWages, 2) + ")");
                    }
                    COMPUTE_SALARY = dJhtMaxWages;
                }
            }
            double JamsostComp = 0.0;
            if (JAMSOSTYPE == "EE")
            {
                JamsostComp = (COMPUTE_SALARY * obj.JAMSOS_EE_PERCENT / 100) - Math.Abs(YTD_EE);
                if (bIsNotLoop)
                {
                    Sb.Append("\r\nJHT EE% : [" + obj.JAMSOS_EE_PERCENT.ToString() + "]");
                    Sb.Append("\r\nJHT EE [" + ConvertToCurrency(Math.Round(JamsostComp, 0, MidpointRounding.AwayFromZero)) + "]");
                }
                return JamsostComp;
            }
            else if (JAMSOSTYPE == "ER")
            {
                JamsostComp = (COMPUTE_SALARY * obj.JAMSOS_ER_PERCENT / 100) - Math.Abs(YTD_ER);
                if (bIsNotLoop)
                {
                    Sb.Append("\r\nJHT ER% : [" + obj.JAMSOS_ER_PERCENT.ToString() + "]");
                    Sb.Append("\r\nJHT ER [" + ConvertToCurrency(Math.Round(JamsostComp, 0, MidpointRounding.AwayFromZero)) + "]");
                }
                //add JST Global
                if (JamsostComp != 0.0)
                {
                    // The global amount is added only when the ER result is nonzero and JST_C3 is
                    // 1, so a zero ER result stays zero.
                    if (obj.JST_C3 == 1)
                    {
                        JamsostComp = JamsostComp + GetGlobalJST(obj);
                    }
                }
                return JamsostComp;
            }
            else
                return JamsostComp;
        }

        /// <summary>
        /// Unlike the JHT calculation, no maximum-wage cap is applied here; ComputedSalary is used
        /// as given. The same YTD_EE and YTD_ER fields are subtracted by absolute value, and any
        /// type other than "EE" or "ER" returns 0.
        /// </summary>
        protected double CalculateJaminanPension(INDONESIA_OBJ obj, double ComputedSalary, string JpType, bool IsNotLoop)
        {
            double ComputedJP = 0.0;
            if (JpType == "EE")
            {
                ComputedJP = (ComputedSalary * obj.JP_EE_PERCENT / 100) - Math.Abs(YTD_EE);
                if (IsNotLoop)
                {
                    Sb.Append("\r\nJaminan Pension EE% : [" + ConvertToCurrency(obj.JP_EE_PERCENT, 2) + "]");
                    Sb.Append("\r\nJaminan Pension EE [" + ConvertToCurrency(Math.Round(ComputedJP, 0, MidpointRounding.AwayFromZero), 2) + "]");
                }
            }
            if (JpType == "ER")
            {
                ComputedJP = (ComputedSalary * obj.JP_ER_PERCENT / 100) - Math.Abs(YTD_ER);
                if (IsNotLoop)
                {
                    Sb.Append("\r\nJaminan Pension ER% : [" + ConvertToCurrency(obj.JP_ER_PERCENT, 2) + "]");
                    Sb.Append("\r\nJaminan Pension ER [" + ConvertToCurrency(Math.Round(ComputedJP, 0, MidpointRounding.AwayFromZero), 2) + "]");
                }
            }
            return ComputedJP;
        }

        /// <summary>
        /// Writes its results to the JKK, JKM, JKN_EE and JKN_ER fields instead of returning them.
        /// For JKK and JKM, the salary is capped at the nonzero maximums, then raised to the
        /// positive minimums, then rounded. For example, with a 10,000,000 maximum, a 12,000,000
        /// salary is computed on 10,000,000.
        /// </summary>
        protected void CalculateBPJS(INDONESIA_OBJ obj, double COMPUTE_SALARY, double JknSalary, bool IsNotLoop)
        {
            if (dJkkMaxWages != 0.0)
            {
                if (COMPUTE_SALARY >= dJkkMaxWages)
                {
                    if (IsNotLoop)
                    {
                        Sb.Append("\r\nWages(" + ConvertToCurrency(COMPUTE_SALARY, 2) + ") >= JKK Max Wages (" + ConvertToCurrency(dJkkMaxWages, 2) + ")");
                    }
                    JKK = dJkkMaxWages * obj.JKK_PER / 100;
                }
                else
                    JKK = COMPUTE_SALARY * obj.JKK_PER / 100;
            }
            else
                JKK = COMPUTE_SALARY * obj.JKK_PER / 100;

            if (dJkmMaxWages != 0.0)
            {
                if (COMPUTE_SALARY >= dJkmMaxWages)
                {
                    if (IsNotLoop)
                    {
                        Sb.Append("\r\nWages(" + ConvertToCurrency(COMPUTE_SALARY, 2) + ") >= JKK Max Wages (" + ConvertToCurrency(dJkmMaxWages, 2) + ")");
                    }
                    JKM = dJkmMaxWages * obj.JKM_PER / 100;
                }
                else
                    JKM = COMPUTE_SALARY * obj.JKM_PER / 100;
            }
            else
                JKM = COMPUTE_SALARY * obj.JKM_PER / 100;

            // Floors are applied after ceilings, so a floor above the ceiling wins. For example,
            // with salary 5,000,000, ceiling 4,000,000 and floor 6,000,000, the amount is computed
            // on 6,000,000.
            if (dJKKminimumCapping > 0.0)
            {
                if (dJKKminimumCapping > COMPUTE_SALARY)
                {
                    if (IsNotLoop)
                    {
                        Sb.Append("\r\nJKK based on minimum Capping (" + ConvertToCurrency(dJKKminimumCapping, 2) + ") [YES]");
                    }
                    JKK = dJKKminimumCapping * obj.JKK_PER / 100;
                }
            }
            if (dJKMminimumCapping > 0.0)
            {
                if (dJKMminimumCapping > COMPUTE_SALARY)
                {
                    if (IsNotLoop)
                    {
                        Sb.Append("\r\nJKM based on minimum Capping (" + ConvertToCurrency(dJKMminimumCapping, 2) + ") [YES]");
                    }
                    JKM = dJKMminimumCapping * obj.JKM_PER / 100;
                }
            }

            // Rounding is half away from zero to whole units, so 9,600.5 becomes 9,601.
            JKK = Math.Round(JKK, 0, MidpointRounding.AwayFromZero);
            JKM = Math.Round(JKM, 0, MidpointRounding.AwayFromZero);

            if (IsNotLoop)
            {
                Sb.Append("\r\nJKK % [" + ConvertToCurrency(obj.JKK_PER, 2) + "]");
                Sb.Append("\r\nJKM % [" + ConvertToCurrency(obj.JKM_PER, 2) + "]");
            }

            if (IsNotLoop)
            {
                if (obj.JKN_C10 == 1)
                {
                    Sb.Append("\r\nIs JKN based on full basic? [YES]");
                }
                else
                {
                    Sb.Append("\r\nIs JKN based on full basic? [NO]");
                }
                sb.Append("\r\nJKN Allownace: " + ConvertToCurrency(JKN_ALLOW, 2));
                sb.Append("\r\nJP Allownace: " + ConvertToCurrency(JP_ALLOW, 2));
                if (JCC == 1)
                {
                    Sb.Append("\r\nJKN Calculation Apply to Increment Date Condition? [YES]");
                }
                else
                {
                    Sb.Append("\r\nJKN Calculation Apply to Increment Date Condition? [NO]");
                }
            }

            // The JKN base comes from JknSalary, not from COMPUTE_SALARY. With JKN_C11 set to 1 it
            // is the lesser of JknSalary and JK_MAX, so 15,000,000 against 12,000,000 gives
            // 12,000,000.
            if (obj.JKN_C11 == 1)
            {
                if (IsNotLoop)
                {
                    Sb.Append("\r\nJKN Base on Capping (" + ConvertToCurrency(JK_MAX, 2) + ") [YES]");
                }

                if (JknSalary < JK_MAX)
                {
                    COMPUTE_SALARY = JknSalary;
                }
                else
                {
                    COMPUTE_SALARY = JK_MAX;
                }
            }
            else
            {
                if (IsNotLoop)
                {
                    COMPUTE_SALARY = JknSalary;
                    Sb.Append("\r\nJKN Base on Capping (4,725,000) [NO]");
                }
            }
            if (IsNotLoop)
            {
                Sb.Append("\r\nJKN Compute Amount [" + ConvertToCurrency(COMPUTE_SALARY, 2) + "]");
            }

            // The employee share is stored negative as a deduction and the employer share
            // positive. For example, a 12,000,000 base at 1% and 4% gives -120,000 and 480,000.
            // Rounding away from zero turns -12,500.5 into -12,501.
            JKN_EE = (COMPUTE_SALARY * obj.JKN_EE_PER / 100) * -1; ;
            JKN_ER = (COMPUTE_SALARY * obj.JKN_ER_PER / 100);

            //'Rounding
            JKN_EE = Math.Round(JKN_EE, 0, MidpointRounding.AwayFromZero);
            JKN_ER = Math.Round(JKN_ER, 0, MidpointRounding.AwayFromZero);

            if (IsNotLoop)
            {
                Sb.Append("\r\nJKN EE % [" + obj.JKN_EE_PER.ToString() + "]");
                Sb.Append("\r\nJKN ER % [" + obj.JKN_ER_PER.ToString() + "]");
            }
        }

        /// <summary>
        /// Returns 5% of the given salary rounded half away from zero, so 4,500,010 gives 225,001.
        /// Unlike the year-to-date job-title figure, there is no ceiling rounding and no
        /// service-month cap.
        /// </summary>
        protected double CalculateJobTitle(double COMPUTE_SALARY)
        {
            double jtComputation = 0.0;
            //Function Wages = Basic x 5%
            jtComputation = COMPUTE_SALARY * 5 / 100;

            jtComputation = Math.Round(jtComputation, 0, MidpointRounding.AwayFromZero);
            return jtComputation;
        }

    }


}
