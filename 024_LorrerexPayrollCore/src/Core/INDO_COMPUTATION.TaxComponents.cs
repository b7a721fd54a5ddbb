/*
 * Works out an Indonesian employee's tax-related payroll amounts for one period and cycle, and
 * writes a readable trace of each step. CalculateTaxComponents reads shared salary, allowance and
 * date fields, picks salary bases from the option flags in INDONESIA_OBJ, and fills shared
 * results: BPJS (JKK, JKM, JKN), JHT, pension (JP), gross wage, calculated income and the
 * job-title amount. It must run before CalculateNormalTax, which reads INDO_FUNCTION,
 * INDO_JP_EE/ER and CPFEMPEE. CalculateNormalTax annualises a monthly salary, subtracts reliefs,
 * applies the tax brackets and returns a monthly rounded income tax. Most amounts cost and count
 * only in cycle E.
 */
using System;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollScript.Core;
using System.Data.Common;

namespace Lorrerex.PayrollCore.Core
{
    public partial class INDO_COMPUTATION
    {
        /// <summary>
        /// TAXWAGES is the taxable allowance and overtime total and JSTWAGES the JHT-liable
        /// allowance and overtime. IsNotLoop is true on the main pass, which writes the detailed
        /// log to Sb and SbTaxCal. On repeated tax-on-tax passes it is false, and only a short line
        /// goes to sbLoopTax. Results are written to shared fields rather than returned.
        /// </summary>
        protected void CalculateTaxComponents(INDONESIA_OBJ obj, double TAXWAGES, double JSTWAGES,
            bool IsNotLoop = false)
        {
            // TempAmount first holds the gross wage and later the job-title base.
            // TempAmountJamsostek is the JHT/JKK/JKM salary base. TempAmountForJp is first the JKN
            // base handed to CalculateBPJS, then is reassigned as the pension base.
            double TempAmount = 0, TempAmountJamsostek = 0, TempAmountForJp = 0;
            #region Initialization

            // The header goes only on the main pass, so the log shows one employee block rather
            // than one per loop pass.
            if (IsNotLoop)
            {
                Sb.Append("******Start Calculation******");
                Sb.Append("\r\nEmployee Status : [" + EMPSTATUS + "]");
                Sb.Append("\r\nEmployee No : [" + EMPCODE + "]");
                Sb.Append("\r\nEmployee Name: [" + EMPNAME + "]");
                Sb.Append("\r\nPeriod [" + PERIOD + "]  |  Cycle [" + CYCLE + "]");
            }

            #endregion

            // With monthly income tax switched on, the full salary counts only in cycle E; in
            // other cycles ORIGINAL_TAX_SALARY is set to zero for the rest of this call and for
            // later readers of the field.
            if (IncoByMonthly == "Y")
            {

                if (CYCLE == "E")
                {
                    ORIGINAL_TAX_SALARY = ORIGINAL_TAX_SALARY;
                }
                else
                {
                    ORIGINAL_TAX_SALARY = 0;
                }
            }

            // When the last-payment-date status is set, both salary fields become zero, so every
            // base below is built from allowances and adjustments only.
            if (Com.LAST_PAYMENT_DATE_STATUS == true)
            {
                ORIGINAL_TAX_SALARY = 0;
                MODIFYBASESALARY = 0;
            }

            // JST_C8 picks the income-tax basic: 1 takes the full original salary, any other value
            // takes the modified (incremental) salary.
            if (obj.JST_C8 == 1) //JST BASIC - Option1 : Monthly [Full] , Option2: Incremental
            {
                _INDO_BASE_SALARY = ORIGINAL_TAX_SALARY; //change to original wages
                if (IsNotLoop)
                    Sb.Append("\r\nIs Income Tax Full Basic Salary? [YES]");
            }
            else
            {
                _INDO_BASE_SALARY = MODIFYBASESALARY;
                if (IsNotLoop)
                    Sb.Append("\r\nIs Income Tax Full Basic Salary? [NO]");
            }

            // JST_C6 picks the JHT/JKK/JKM base the same way, full when 1 and modified otherwise.
            if (obj.JST_C6 == 1) //Option1 Full, Option2: Incremental
            {
                TempAmountJamsostek = ORIGINAL_TAX_SALARY; //change to original wages
            }
            else
            {
                TempAmountJamsostek = MODIFYBASESALARY;
            }
            // JKN_C10 picks the base later passed to CalculateBPJS as the JKN amount.
            if (obj.JKN_C10 == 1) //Option1 : Full, Option2: Incremental
            {
                TempAmountForJp = ORIGINAL_TAX_SALARY;
            }
            else
            {
                TempAmountForJp = MODIFYBASESALARY;
            }

            // When a salary increment falls in this period, its effective date is compared with
            // day 15 of the period month. PERIOD is read as YYYYMM, so "YYYYMM" becomes
            // "YYYY-MM-15". On or before that day the new full salary is used; after it the
            // previous salary is used.
            if (JCC == 1 && IsIncrementThisMonth == true)
            {
                if (PayEffDate <= Convert.ToDateTime(PERIOD.Substring(0, 4).ToString() + '-' + PERIOD.Substring(4, 2).ToString() + '-' + "15"))
                {
                    TempAmountForJp = ORIGINAL_TAX_SALARY;
                }
                else
                {
                    TempAmountForJp = BASEPREVIOUSSALARY;
                }
            }
            // The JKN allowance is always added on top of whichever salary was chosen.
            TempAmountForJp += JKN_ALLOW;
            // NTOTAL_NPL and NTOTAL_RD are added as they are, so an unpaid-leave or absence
            // deduction has to arrive as a negative amount to lower the base. This log line is
            // written on loop passes too.
            if (obj.JKK_JKM_JP_APPLY_NPL_RD == 1)
            {
                TempAmountJamsostek = TempAmountJamsostek + NTOTAL_NPL + NTOTAL_RD;
                Sb.Append("\r\nJKN Salary/ JamsosTek Salary deduct NPL/Absent Amount: [" + (NTOTAL_NPL + NTOTAL_RD).ToString() + "]");
            }
            if (IsNotLoop)
                SbTaxCal.Append("\r\nBasic : " + ConvertToCurrency(_INDO_BASE_SALARY));

            // Outside cycle E the income-tax basic is zeroed after the log line above, so cycle B
            // and S income comes only from TAXWAGES, NPL and rest day.
            if (CYCLE != "E")
            {
                _INDO_BASE_SALARY = 0;
                if (IsNotLoop)
                    Sb.Append("\r\nBase Salary: [0] for Cycle B and S. INCO will compute in Cycle E only.");
            }
            else
            {
                if (IsNotLoop)
                    Sb.Append("\r\nBASIC SALARY: [" + ConvertToCurrency(_INDO_BASE_SALARY, 2) + "]");
            }

            if (IsNotLoop)
                Sb.Append("\r\n" + SbTaxWages.ToString());

            // Taxable income for the period is the basic (zero outside cycle E), plus tax wages,
            // plus the NPL/absence amount and the rest-day amount.
            _INDO_INCOME_TAX = _INDO_BASE_SALARY + TAXWAGES + NTOTAL_NPL + NTOTAL_RD;
            if (IsNotLoop)
            {
                Sb.Append("\r\n-------------------");
                Sb.Append("\r\nJHT CALCULATION");
                Sb.Append("\r\n-------------------");
                // An EXPATRIATE value of "T" or "N" marks an expatriate. Only "T" is excluded from
                // JKK, JKM, JKN and JP by the checks below.
                if (EXPATRIATE == "T" || EXPATRIATE == "N")
                {
                    Sb.Append("\r\nExpatriate Employee [YES]");
                    if (EXPATRIATE == "T")
                    {
                        Sb.Append("\r\nExpatriate Tax - Not Subject to JKK,JKM,JKN,JP");
                    }
                    if (EXPATRIATE == "N")
                    {
                        Sb.Append("\r\nExpatriate Tax - Subject to JKK,JKM,JKN,JP");
                    }
                }
                else
                {
                    Sb.Append("\r\nExpatriate Employee [NO]");
                }

            }
            // BPJS runs only for non-"T" employees in cycle E. The JKK/JKM base is the chosen
            // basic plus tax adjustment and JP allowance, and the JKN base is TempAmountForJp.
            if (EXPATRIATE != "T" && CYCLE == "E")
            {
                if (IsNotLoop)
                {
                    sb.Append("\r\nBasic Salary For JKK,JKM :Basic [" + ConvertToCurrency(TempAmountJamsostek, 2) + "] + Tax Adjustment: [" + ConvertToCurrency(NADJUSTWAGES, 2) + "]");
                }
                CalculateBPJS(obj, (TempAmountJamsostek + NADJUSTWAGES + JP_ALLOW), TempAmountForJp, IsNotLoop);//jkkjkmjkn
            }
            //CALCULATE JKN EE, ER BY DATE
            if (TERMINATION_DATE.Year > 1900 && PERIOD == (TERMINATION_DATE.Year.ToString() + TERMINATION_DATE.Month.ToString().PadLeft(2, '0')) && (obj.IsApplyJKNER == 0 || obj.IsApplyJKNER == 2))
            {
                JKN_EE = 0;
                JKN_ER = 0;
            }
            // In the hire month, option 0 clears JKN only when the hire day is after the 15th, and
            // option 3 clears it whatever the day. For example, hired on day 20 with option 0
            // gives JKN EE = JKN ER = 0.
            if (PERIOD == (HIRE_DATE.Year.ToString() + HIRE_DATE.Month.ToString().PadLeft(2, '0')))
            {
                if (obj.IsApplyJKNER == 0)
                {
                    if (HIRE_DATE.Day > 15)
                    {
                        JKN_EE = 0;
                        JKN_ER = 0;
                    }
                }
                if (obj.IsApplyJKNER == 3)
                {
                    JKN_EE = 0;
                    JKN_ER = 0;
                }
            }
            if (IsNotLoop)
            {
                Sb.Append("\r\nJKK [" + ConvertToCurrency(JKK, 2) + "]");
                Sb.Append("\r\nJKM [" + ConvertToCurrency(JKM, 2) + "]");
                Sb.Append("\r\nJKN EE [" + ConvertToCurrency(JKN_EE, 2) + "]");
                Sb.Append("\r\nJKN ER [" + ConvertToCurrency(JKN_ER, 2) + "]");
                SbTaxCal.Append("\r\nJKK : " + ConvertToCurrency(JKK, 2));
                SbTaxCal.Append("\r\nJKM : " + ConvertToCurrency(JKM, 2));
                SbTaxCal.Append("\r\nJKN EE [" + ConvertToCurrency(JKN_EE, 2) + "]");
                SbTaxCal.Append("\r\nJKN ER [" + ConvertToCurrency(JKN_ER, 2) + "]");
            }
            if (!IsNotLoop)
                sbLoopTax.Append("\r\nTax on Tax ==> Total Allowance (Allowance + OT): " + ConvertToCurrency(TAXWAGES));

            if (IsNotLoop)
            {

                SbTaxCal.Append("\r\nTotal Allowance (Allowance + OT): " + ConvertToCurrency(TAXWAGES));

                SbTaxCal.Append("\r\nTotal (NPL + Absent): " + ConvertToCurrency(NTOTAL_NPL));
                SbTaxCal.Append("\r\nTotal Rest Day: " + ConvertToCurrency(NTOTAL_RD));

            }

            // Gross wage starts from taxable income, gains JKK and JKM when JST_C1 is 1, and gains
            // JKN ER when JKN_C12 is 1. For example, 10,000,000 + 24,000 + 30,000 + 400,000 =
            // 10,454,000 with both flags on.
            TempAmount = _INDO_INCOME_TAX; //copy _INDO_INCOME_TAX to new var
            if (obj.JST_C1 == 1) //IF JKK AND JKM APPLIES TO GROSS WAGES
            {
                if (IsNotLoop)
                {
                    Sb.Append("\r\nJKK,JKM Apply to Gross Wages [YES]");
                    Sb.Append("\r\nTotal Gross Wages [" + ConvertToCurrency(TempAmount + JKK + JKM, 2) + "] : Total Tax Wages [" + ConvertToCurrency(TempAmount, 2) + "] + JKK [" + ConvertToCurrency(JKK, 2) + "] + JKM [" + ConvertToCurrency(JKM, 2) + "]");
                }
                TempAmount = TempAmount + JKK + JKM;
            }
            else //IF JKK AND JKM NOT APPLIED TO GROSS WAGES
            {
                if (IsNotLoop)
                {
                    Sb.Append("\r\nJKK,JKM Apply to Gross Wages [NO]");
                    Sb.Append("\r\nTotal Gross Wages [" + ConvertToCurrency(TempAmount, 2) + "] : Total Tax Wages [" + ConvertToCurrency(TempAmount, 2) + "]");
                }
            }
            if (obj.JKN_C12 == 1)
            {
                if (IsNotLoop)
                {
                    Sb.Append("\r\nJKN ER Apply to Gross Wages [YES]");
                    Sb.Append("\r\nTotal Gross Wages [" + ConvertToCurrency(TempAmount + JKN_ER, 2) + "] : Total Tax Wages [" + ConvertToCurrency(TempAmount, 2) + "] + JKN [" + ConvertToCurrency(JKN_ER, 2) + "]");
                }
                TempAmount += JKN_ER;
            }

            else
            {
                if (IsNotLoop)
                {
                    Sb.Append("\r\nJKN ER Apply to Gross Wages [NO]");
                    Sb.Append("\r\nTotal Gross Wages [" + ConvertToCurrency(TempAmount, 2) + "] : Total Tax Wages [" + ConvertToCurrency(TempAmount, 2) + "]");
                }
            }

            // _INDO_GROSS_WAGE follows the flags above, but INDO_CALCULATE_INCOME below always
            // adds JKK, JKM and a JKN ER amount whatever JST_C1 and JKN_C12 say.
            _INDO_GROSS_WAGE = TempAmount;
            // On a recalculation the stored FIXED_JKNER replaces the newly computed JKN ER in
            // calculated income. The log line appears only when the two differ.
            if (IsRecalcuateInco == true)
            {
                if (FIXED_JKNER != JKN_ER)
                {
                    if (IsNotLoop)
                    {
                        Sb.Append("\r\nRecalculate: JKN ER [" + ConvertToCurrency(FIXED_JKNER, 2) + "]");
                    }
                }
                INDO_CALCULATE_INCOME = _INDO_INCOME_TAX + JKK + JKM + FIXED_JKNER;
            }
            else
            {
                INDO_CALCULATE_INCOME = _INDO_INCOME_TAX + JKK + JKM + JKN_ER; //New Default calculate Income results for JKK JKM and Jkn Er
            }

            //CALCULATE JAMSOSTEK FOR EE - JHT EMPLOYER / JHT EMPLOYEE

            if (IsNotLoop)
            {
                if (EXPATRIATE == "T" || EXPATRIATE == "N")
                {
                    Sb.Append("\r\nExpatriate Employee: Jamsostek Amount [0]");
                }
                else
                {
                    if (CYCLE != "E")
                    {
                        Sb.Append("\r\n Only Jamsosket Amount Compute for Cycle (E): JHT AMOUNT [0]");
                    }
                }
            }


            // Both branches compute the same JHT wage. JST_C6 already chose full or modified basic
            // for TempAmountJamsostek, so only the log text differs.
            if (obj.JST_C6 == 1)
            {
                if (IsNotLoop)
                {
                    Sb.Append("\r\nIs JHT based on full basic? [YES]");
                }
                _INDO_JAMSOSTEK = TempAmountJamsostek + JSTWAGES;
                if (IsNotLoop)
                {
                    Sb.Append("\r\nJHT Wages[" + ConvertToCurrency(_INDO_JAMSOSTEK, 2) + "] : Basic Salary [" + ConvertToCurrency(TempAmountJamsostek, 2) + "] + (JHT Allowance + JHT OverTime)[" + ConvertToCurrency(JSTWAGES, 2) + "]");
                }

            }
            else
            {

                if (IsNotLoop)
                {
                    Sb.Append("\r\nIs JHT based on full basic? [NO]");
                }
                _INDO_JAMSOSTEK = TempAmountJamsostek + JSTWAGES;
                if (IsNotLoop)
                {
                    Sb.Append("\r\nJHT Wages[" + ConvertToCurrency(_INDO_JAMSOSTEK, 2) + "] : Basic Salary [" + ConvertToCurrency(TempAmountJamsostek, 2) + "] + (JHT Allowance + JHT OverTime)[" + ConvertToCurrency(JSTWAGES, 2) + "]");
                }
            }

            // JHT employee, employer and the "IT" amount are all computed from the same JHT wage,
            // and only in cycle E for non-"T" employees. The base variable is cleared afterwards.
            if (EXPATRIATE != "T" && CYCLE == "E")
            {
                TempAmountJamsostek = _INDO_JAMSOSTEK;
                _INDO_JAMSOS_EE = CalculateJamsostek(obj, TempAmountJamsostek, "EE", IsNotLoop);
                _INDO_JAMSOS_ER = CalculateJamsostek(obj, TempAmountJamsostek, "ER", IsNotLoop);
                _INDO_JST = CalculateJamsostek(obj, TempAmountJamsostek, "IT", IsNotLoop);
                TempAmountJamsostek = 0;
            }

            //CALCULATE INDO_JP_EE / INDO_JP_ER - JAMINAN PENSUNAN EMPLOYEE / JAMINAN PENSIUNAN EMPLOYER
            if (obj.JPC13 == 1) //JP CALCULATION - FULL / INCREMENTAL
            {
                if (IsNotLoop)
                {
                    Sb.Append("\r\nIs Jaminan Pension base on Full Basic [YES]");
                }
                TempAmountForJp = ORIGINAL_TAX_SALARY + NADJUSTWAGES;
            }
            else
            {
                if (IsNotLoop)
                {
                    Sb.Append("\r\nIs Jaminan Pension base on Full Basic [NO]");
                }
                TempAmountForJp = MODIFYBASESALARY + NADJUSTWAGES;
            }
            TempAmountForJp += JP_ALLOW;
            if (obj.JKK_JKM_JP_APPLY_NPL_RD == 1)
            {
                TempAmountForJp = TempAmountForJp + NTOTAL_NPL + NTOTAL_RD;
                Sb.Append("\r\nJp Salary - deduction NPL and RD");
            }
            if (EXPATRIATE.Trim() != "T")
            {
                // With JPC14 on, the pension base is capped at _JP_MAX before both shares are
                // computed. For example, a 12,000,000 base with a 10,000,000 cap is passed as
                // 10,000,000.
                if (obj.JPC14 == 1)
                {
                    if (IsNotLoop)
                    {
                        Sb.Append("\r\nJaminan Pension based on Capping (" + ConvertToCurrency(_JP_MAX, 2) + ") [YES]");
                    }
                    if (CYCLE == "E")
                    {
                        if (TempAmountForJp > _JP_MAX)
                        {
                            TempAmountForJp = _JP_MAX;
                        }
                        INDO_JP_EE = CalculateJaminanPension(obj, TempAmountForJp, "EE", IsNotLoop);
                        INDO_JP_ER = CalculateJaminanPension(obj, TempAmountForJp, "ER", IsNotLoop);
                    }
                }
                else
                {
                    if (CYCLE == "E")
                    {
                        if (IsNotLoop)
                        {
                            // This message uses a fixed figure in its text and does not read
                            // _JP_MAX.
                            Sb.Append("\r\nJaminan Pension based on Capping (4,725,000.00) [NO]"); // Hardcode
                        }
                        INDO_JP_EE = CalculateJaminanPension(obj, TempAmountForJp, "EE", IsNotLoop);
                        INDO_JP_ER = CalculateJaminanPension(obj, TempAmountForJp, "ER", IsNotLoop);
                    }

                }
            }
            else
            {
                // For "T" expatriates no pension is computed here, so INDO_JP_EE and INDO_JP_ER
                // keep whatever they held on entry.
                if (IsNotLoop)
                {
                    Sb.Append("\r\nJP EE [" + ConvertToCurrency(INDO_JP_EE, 2) + "]");
                    Sb.Append("\r\nJP ER [" + ConvertToCurrency(INDO_JP_ER, 2) + "]");
                }
            }
            // Both pension shares are rounded to whole rupiah with halves away from zero, and the
            // employee share is stored negative as a deduction. For example, 95,432.5 becomes
            // -95,433 for EE and 95,433 for ER.
            INDO_JP_EE = Math.Round(INDO_JP_EE, 0, MidpointRounding.AwayFromZero) * -1;
            INDO_JP_ER = Math.Round(INDO_JP_ER, 0, MidpointRounding.AwayFromZero);

            // On a recalculation, stored fixed pension and JHT employee amounts replace the new
            // ones whenever they differ.
            if (IsRecalcuateInco == true)
            {
                if (FIXED_JPEE != INDO_JP_EE)
                {
                    if (IsNotLoop)
                    {
                        Sb.Append("\r\nRecalculate: JPEE [" + ConvertToCurrency(FIXED_JPEE, 2) + "]");
                    }
                    INDO_JP_EE = FIXED_JPEE;
                }
                if (FIXED_CPF_EE != _INDO_JAMSOS_EE)
                {
                    if (IsNotLoop)
                    {
                        Sb.Append("\r\nRecalculate: JPEE [" + ConvertToCurrency(FIXED_CPF_EE, 2) + "]");
                    }
                    INDO_JAMSOS_EE = FIXED_CPF_EE;
                }
            }

            if (IsNotLoop)
            {
                Sb.Append("\r\n-------------------");
                Sb.Append("\r\nJOB TITLE CALCULATION");
                Sb.Append("\r\n-------------------");
            }
            TempAmount = 0;

            //ADD TW + BASIC
            double tempSalary = MODIFYBASESALARY;
            if (obj.IsFunctionFullBasic == 1)
                tempSalary = ORIGINAL_TAX_SALARY;

            // JST_C9 decides whether JKK, JKM and JKN ER are included in the job-title base
            // (Formula 1) or left out (Formula 2). Both formulas add tax wages, NPL/absence and
            // rest day.
            if (obj.JST_C9 == 1)
            {
                if (IsNotLoop)
                {
                    Sb.Append("\r\nJKK,JKM,JKN ER Apply to Job Title Calculation [YES]");
                }
                //Formula 1
                TempAmount = tempSalary + TAXWAGES + JKK + JKM + JKN_ER + NTOTAL_NPL + NTOTAL_RD;
                if (IsNotLoop)
                {
                    Sb.Append("\r\nTotal amount to compute job title [" + ConvertToCurrency(TempAmount, 2) + "] : Base Salary [" + ConvertToCurrency(MODIFYBASESALARY, 2) + "] + Tax Wages [" + ConvertToCurrency(TAXWAGES, 2) + "] + JKK [" + ConvertToCurrency(JKK, 2) + "] + JKM [" + ConvertToCurrency(JKM, 2) + "] + JKN ER [" + ConvertToCurrency(JKN_ER, 2) + "] - (NPL+Absent) [" + ConvertToCurrency(Math.Abs(NTOTAL_NPL), 2) + "] + Rest Day [" + ConvertToCurrency(NTOTAL_RD, 2) + "]");
                }
            }
            else
            {
                if (IsNotLoop)
                {
                    Sb.Append("\r\nJKK,JKM,JKN ER Apply to Job Title Calculation [NO]");
                }
                //Formula 2
                TempAmount = tempSalary + TAXWAGES + NTOTAL_NPL + NTOTAL_RD;
                if (IsNotLoop)
                {
                    Sb.Append("\r\nTotal amount to compute job title [" + ConvertToCurrency(TempAmount, 2) + "] : Base Salary [" + ConvertToCurrency(MODIFYBASESALARY, 2) + "] + Tax Wages [" + ConvertToCurrency(TAXWAGES, 2) + "] - (NPL+Absent) [" + ConvertToCurrency(Math.Abs(NTOTAL_NPL), 2) + "]  + Rest Day [" + ConvertToCurrency(NTOTAL_RD, 2) + "]");
                }
            }

            // The JP ER and JHT ER addition to the job-title base sits inside the IsNotLoop check,
            // so loop passes build the job-title base without them even when JPC15 is 1.
            if (IsNotLoop)
            {
                if (!(obj.JPC15 == 1))
                    Sb.Append("\r\nJHT ER and JP ER Apply to Job Title Calculation [NO]");
                else
                {
                    Sb.Append("\r\nJHT ER and JP ER Apply to Job Title Calculation [YES]");
                    TempAmount = TempAmount + _INDO_JP_ER + _INDO_JAMSOS_ER;
                }
            }
            if (IsNotLoop)
            {
                if (!(obj.JPC15 == 1))
                    Sb.Append("\r\nTotal amount to compute job title [" + ConvertToCurrency(TempAmount, 2) + "] : Base Salary [" + ConvertToCurrency(MODIFYBASESALARY, 2) + "] + Tax Wages [" + ConvertToCurrency(TAXWAGES, 2) + "] - (NPL+Absent) [" + ConvertToCurrency(Math.Abs(NTOTAL_NPL), 2) + "]  + Rest Day [" + ConvertToCurrency(NTOTAL_RD, 2) + "]");
                else
                    Sb.Append("\r\nTotal amount to compute job title [" + ConvertToCurrency(TempAmount, 2) + "] : Base Salary [" + ConvertToCurrency(MODIFYBASESALARY, 2) + "] + Tax Wages [" + ConvertToCurrency(TAXWAGES, 2) + "] - (NPL+Absent) [" + ConvertToCurrency(Math.Abs(NTOTAL_NPL), 2) + "]  + Rest Day [" + ConvertToCurrency(NTOTAL_RD, 2) + "]JP ER [" + ConvertToCurrency(_INDO_JP_ER, 2) + "] + JHT ER [" + ConvertToCurrency(_INDO_JAMSOS_ER, 2) + "]");
            }

            // Under the same main-pass-only condition, JP ER and JHT ER are also added to
            // INDO_CALCULATE_INCOME.
            if (IsNotLoop)
            {
                if (obj.JPC15 == 1)
                {
                    Sb.Append("\r\nJHT ER and JP ER To Total Groass Salary / Income");
                    INDO_CALCULATE_INCOME = INDO_CALCULATE_INCOME + _INDO_JP_ER + _INDO_JAMSOS_ER;
                }
            }

            // The job-title amount is set only in cycle E. A recalculation takes the stored
            // FIXED_FWL instead of recomputing it, and other cycles leave INDO_FUNCTION unchanged.
            if (CYCLE == "E")
            {
                if (IsRecalcuateInco == true)
                    INDO_FUNCTION = FIXED_FWL;
                else
                    CalculateJobTitle(TempAmount, _BONUSWAGES, obj.JST_C7, IsNotLoop);

                if (INDO_FUNCTION != FIXED_FWL)
                {
                    if (IsNotLoop)
                    {
                        Sb.Append("\r\nRecalculate: JKN ER [" + ConvertToCurrency(FIXED_JKNER, 2) + "]");
                    }
                }
            }
            else
            {
                if (IsNotLoop)
                {
                    Sb.Append("\r\nJOB TITLE [0]: ONLY CYCLE E COMPUTE");
                }
            }

        }

        /// <summary>
        /// Sets INDO_FUNCTION from the one-argument CalculateJobTitle overload and caps it at
        /// 500,000 when IsCapping is 1. When a bonus is present, it also sets
        /// INDO_FUNCTION_FOR_BONUS for the bonus amount.
        /// </summary>
        protected void CalculateJobTitle(double _TEMP_AMOUNT, double BONUS_AMOUNT, int IsCapping, bool IsNotLopping)
        {
            INDO_FUNCTION = CalculateJobTitle(_TEMP_AMOUNT);
            if (IsCapping == 1)
            {
                if (IsNotLopping)
                {
                    Sb.Append("\r\nJob Title Base on Capping (500,000.00) [YES]");
                }
                if (INDO_FUNCTION > 500000)
                {
                    INDO_FUNCTION = 500000;
                }
            }
            else
            {
                if (IsNotLopping)
                    Sb.Append("\r\nJob Title Base on Capping (500,000.00) [NO]");
            }

            if (BONUS_AMOUNT > 0)
            {
                if (IsNotLopping)
                    Sb.Append("\r\nJob Title Exclude Bonus [" + ConvertToCurrency(INDO_FUNCTION, 2) + "]");

                // With monthly income tax on, the bonus job title is not computed here and
                // INDO_FUNCTION_FOR_BONUS keeps its earlier value.
                if (IncoByMonthly == "Y")
                {

                }
                else
                {
                    INDO_FUNCTION_FOR_BONUS = CalculateJobTitle(BONUS_AMOUNT);
                }

                if (IsNotLopping)
                    Sb.Append("\r\nJob Title for Bonus [" + ConvertToCurrency(INDO_FUNCTION_FOR_BONUS, 2) + "]");

                // The cap applies to the sum of the regular and bonus job titles, and the bonus
                // part takes the cut. For example, 450,000 + 120,000 = 570,000 is over 500,000, so
                // the bonus job title becomes 50,000.
                if (IsCapping == 1 && IncoByMonthly != "Y")
                {
                    if ((INDO_FUNCTION + INDO_FUNCTION_FOR_BONUS) > 500000)
                    {
                        if (IsNotLopping)
                            Sb.Append("\r\nActual Job Title For Bonus [" + ConvertToCurrency((500000 - INDO_FUNCTION), 2) + "]: Total Job Title Capping [" + ConvertToCurrency(500000, 2) + "] - Job Title Exclude Bonus [" + ConvertToCurrency(INDO_FUNCTION, 2) + "]");
                        INDO_FUNCTION_FOR_BONUS = (500000 - INDO_FUNCTION);
                    }

                }
            }
            else
            {
                if (IsNotLopping)
                    Sb.Append("\r\nJob Title [" + ConvertToCurrency(INDO_FUNCTION, 2) + "]");
            }
        }

        /// <summary>
        /// Returns the job title on year-to-date bonus wages, or 0 when there are none. With
        /// capping, the year's job title already recorded plus this amount may not pass 6,000,000.
        /// For example, 5,800,000 already used and 400,000 computed gives 200,000.
        /// </summary>
        protected double CalculateBonusJobTitleYearToDate(int IsCapping)
        {
            double TempFunctionBonusAmount = 0;
            if (YTD_BONUSWAGES > 0)
            {
                TempFunctionBonusAmount = CalculateJobTitle(YTD_BONUSWAGES);
                if (IsCapping == 1)
                {
                    if ((TempFunctionBonusAmount + YTD_JOBTITLE) > 6000000)
                    {
                        TempFunctionBonusAmount = 6000000 - YTD_JOBTITLE;
                    }
                }
            }
            return TempFunctionBonusAmount;
        }

        /// <summary>
        /// Returns the monthly income tax for COMPUTE_SALARY. The salary is annualised with
        /// multiplier temp_i, then relief, job title, JHT EE and JP EE (and JP ER under JPC15) are
        /// subtracted. The result is floored to thousands, run through the tax brackets, divided
        /// back to a month, raised by 20% without a tax number, and rounded to whole rupiah.
        /// </summary>
        protected double CalculateNormalTax(INDONESIA_OBJ obj, double COMPUTE_SALARY, bool bIsNotLoop)
        {
            #region Description
            //DESCRIPTION
            //Gross taxable Income=((Basic + JKK +JKM  + JKN ER total allowance+ OT- NPL) x 12) –(personnel relief x 12) –( job title x 12) –( JHTEE x 12) - (JPEE x 12) 
            //Note: NPL is under cycle b. already deducted

            #endregion

            // PREPARATION OF VARIABLES
            double temp_amount = 0;
            // temp_amount_year holds personal relief for the year and always uses temp_j (12),
            // while the other deductions use temp_i.
            double temp_amount_year = 0;
            double temp_amount_function = 0;
            double temp_amount_cpf = 0;
            double temp_amount_jp = 0;
            double temp_amount_total = 0;
            double temp_amount_jp_er = 0;

            // temp_i is the annualising multiplier and can be changed by the period logic, a
            // per-employee override or a customization. temp_j stays 12.
            int temp_i = 0, temp_j = 12;

            // Both branches return 0 for a zero salary, whatever the cycle, so no brackets run.
            if (COMPUTE_SALARY == 0 && CYCLE != "E")
            {
                return temp_amount_total;
            }
            else if (COMPUTE_SALARY == 0)
                return temp_amount_total;

            #region CALCULATION ON AF

            // JST_C5 = 0 means yearly, giving a multiplier of 12. Otherwise, when the employee was
            // hired in the period's year, only the months from hire onward count. For example,
            // hired in month 4 gives 12 - 4 + 1 = 9, or 18 in cycle M, which doubles every count.
            if (obj.JST_C5 == 0) // OPTION 1 - YEARLY , OPTION 2 - MONTHLY
            {
                temp_i = 12;
            }
            else //IF MONTHLY
            {
                if (HIRE_DATE.Year == Convert.ToInt32(PERIOD.Substring(0, 4)))
                {
                    if (CYCLE == "M")
                    {
                        //HARDCODE 2 FOR MONTHLY
                        temp_i = 2 * (12 - HIRE_DATE.Month + 1);
                    }
                    else
                    {
                        temp_i = 12 - HIRE_DATE.Month + 1;
                    }
                }
                else
                {
                    if (CYCLE == "M")
                    {
                        //HARDCODE 2 FOR MONTHLY
                        temp_i = 24;
                    }
                    else
                    {
                        temp_i = 12;
                    }
                }
            }
            #endregion;

            // With the tax-adjust customization, a non-empty NUMERIC10 in the employee's _EMPMISC
            // record replaces the multiplier computed above.
            if (CUST_TAX_ADJ == "ADJUST_TAX")
            {
                _EMPMISC objEmpTax = new _EMPMISC(CONNECTIONS, TRANSACTIONS);
                if (objEmpTax.LoadByKey(EMPCODE) == true)
                {
                    if (objEmpTax.RowCount > 0)
                    {
                        if (!string.IsNullOrEmpty(objEmpTax.NUMERIC10.ToString()))
                        {
                            temp_i = Convert.ToInt32(objEmpTax.NUMERIC10);
                        }
                    }
                }
            }

            // For one specific customization value with COMPUTE_TFUND set, the multiplier becomes
            // the month number of LAST_PAYMENT_DATE and overrides any earlier value.
            if (Com.CUSTOMIZE_COMPANY == "TORDALIO_ID" && COMPUTE_TFUND == true)
                temp_i = Com.LAST_PAYMENT_DATE.Month;



            #region DESCRIPTION
            //DESCRIPTION
            //Gross taxable Income=((Basic + JKK +JKM  + JKN ER total allowance+ OT- NPL) x 12) –(personnel relief x 12) –( job title x 12) –( JHTEE x 12) - (JPEE x 12) + (JPER x 12)
            //Note: NPL is under cycle b. already deducted
            #endregion

            temp_amount = (COMPUTE_SALARY) * temp_i; //700000 * 12

            //ADD JPEE + JHTEE
            temp_amount_year = obj.PERSONALREILEF * temp_j;//_INDONESIA_BASIC_TAX_ALLOWANCE * 12
            temp_amount_function = INDO_FUNCTION * temp_i;//INDO_FUNCTION * 12
            // JHT EE is taken as an absolute value and rounded up before annualising, so a stored
            // deduction of -150,000.4 counts as 150,001 per month.
            temp_amount_cpf = Math.Ceiling(Math.Abs(CPFEMPEE)) * temp_i; //CPFEMPEE * 12
            temp_amount_jp = Math.Abs(INDO_JP_EE) * temp_i; // INDO_JP_EE * 12
            if (obj.JPC15 == 1)
                temp_amount_jp_er = Math.Abs(INDO_JP_ER) * temp_i;
            else
                temp_amount_jp_er = 0;
            // The formula text and the values behind it are logged only on the main pass.
            // SbTaxCal, filled by CalculateTaxComponents, is copied in here.
            if (bIsNotLoop == true)
            {
                if (obj.JPC15 == 1)
                    Sb.Append("\r\nGross taxable Income=((Basic + JKK +JKM  + JKN ER total allowance+ OT- NPL + JP ER) x " + temp_i.ToString() + ") –(personnel relief x 12) –( job title x " + temp_i.ToString() + ") –( JHTEE x " + temp_i.ToString() + ") - (JPEE x " + temp_i.ToString() + ") +  (JPER x " + temp_i.ToString() + ")");
                else
                    Sb.Append("\r\nGross taxable Income=((Basic + JKK +JKM  + JKN ER total allowance+ OT- NPL) x " + temp_i.ToString() + ") –(personnel relief x 12) –( job title x " + temp_i.ToString() + ") –( JHTEE x " + temp_i.ToString() + ") - (JPEE x " + temp_i.ToString() + ")");
                Sb.Append("\r\n" + SbTaxCal.ToString());
                Sb.Append("\r\nPersonal Relief: " + ConvertToCurrency(obj.PERSONALREILEF, 2));
                Sb.Append("\r\nJob Title: " + ConvertToCurrency(INDO_FUNCTION, 2));
                Sb.Append("\r\nJHT EE: " + ConvertToCurrency(Math.Ceiling(Math.Abs(CPFEMPEE)), 2));
                if (obj.JPC15 == 1)
                {
                    Sb.Append("\r\nJaminan Pension EE: " + ConvertToCurrency(Math.Abs(INDO_JP_EE), 2));
                    Sb.Append("\r\nJaminan Pension ER: " + ConvertToCurrency(Math.Abs(INDO_JP_ER), 2));
                    // The two branches below are selected by JPC15 and differ only in the log
                    // text. The amounts used are the ones set above.
                    Sb.Append("\r\nGross taxable Income= ((" + ConvertToCurrency(COMPUTE_SALARY, 2) + ") x " + temp_i.ToString() + ") - ( " + ConvertToCurrency(obj.PERSONALREILEF, 2) + " x 12) - (" + ConvertToCurrency(INDO_FUNCTION, 2) + " x " + temp_i.ToString() + ") - (" + ConvertToCurrency(Math.Ceiling(Math.Abs(CPFEMPEE)), 2) + " x " + temp_i.ToString() + ") - (" + ConvertToCurrency(Math.Abs(INDO_JP_EE), 2) + " x " + temp_i.ToString() + ")");
                }
                else
                {
                    Sb.Append("\r\nJaminan Pension EE: " + ConvertToCurrency(Math.Abs(INDO_JP_EE), 2));
                    Sb.Append("\r\nGross taxable Income= ((" + ConvertToCurrency(COMPUTE_SALARY, 2) + ") x " + temp_i.ToString() + ") - ( " + ConvertToCurrency(obj.PERSONALREILEF, 2) + " x 12) - (" + ConvertToCurrency(INDO_FUNCTION, 2) + " x " + temp_i.ToString() + ") - (" + ConvertToCurrency(Math.Ceiling(Math.Abs(CPFEMPEE)), 2) + " x " + temp_i.ToString() + ") - (" + ConvertToCurrency(Math.Abs(INDO_JP_EE), 2) + " x " + temp_i.ToString() + ") + (" + ConvertToCurrency(Math.Abs(INDO_JP_ER), 2) + " x " + temp_i.ToString() + ")");
                }
            }
            //added for NONJAMSOSEE
            if (CUST_NO_JAMSOSEE == "NONJAMSOSEE")
            {
                // Under the no-JHT-EE customization, JHT EE and JP EE are not deducted when there
                // is no bonus in this run.
                if (BONUSWAGES == 0)
                {
                    temp_amount_cpf = 0;
                    temp_amount_jp = 0;
                }
            }

            // Both cycle branches give the same value, since temp_amount already equals
            // COMPUTE_SALARY × temp_i. For example, 10,000,000 × 12 − 4,500,000 × 12 − 500,000 ×
            // 12 − 200,000 × 12 − 100,000 × 12 = 56,400,000.
            if (CYCLE == "M")
            {
                if (obj.JPC15 == 1)
                    temp_amount_total = (COMPUTE_SALARY) * temp_i - (temp_amount_year) - temp_amount_function - temp_amount_cpf - temp_amount_jp - temp_amount_jp_er;
                else
                    temp_amount_total = (COMPUTE_SALARY) * temp_i - (temp_amount_year) - temp_amount_function - temp_amount_cpf - temp_amount_jp;
            }
            else
            {
                if (obj.JPC15 == 1)
                    temp_amount_total = temp_amount - (temp_amount_year) - temp_amount_function - temp_amount_cpf - temp_amount_jp - temp_amount_jp_er;
                else
                    temp_amount_total = temp_amount - (temp_amount_year) - temp_amount_function - temp_amount_cpf - temp_amount_jp;
            }
            if (bIsNotLoop == true)
            {
                Sb.Append("\r\nGross taxable Income = " + ConvertToCurrency(temp_amount_total, 2));
            }

            //round down to nearest thousands e.g. 7,569 > 7,000
            temp_amount_total = Math.Floor(temp_amount_total / 1000) * 1000;
            if (bIsNotLoop == true)
            {
                Sb.Append("\r\nGross taxable Income (round down to thousand) [" + ConvertToCurrency(temp_amount_total, 2) + "]");
            }
            //FOR EXECUTIVE EXEMPTION FROM CUSTOMER
            bool bFound = false;
            // When annual routine income (before deductions) is below dExemptedAmount, the tax is
            // 0 and the brackets are skipped. This message is written even on loop passes.
            if (dExemptedAmount > 0)
            {
                if ((COMPUTE_SALARY) * temp_i < dExemptedAmount)
                {
                    Sb.Append("\r\n\r\nYearly routine income [" + ConvertToCurrency((COMPUTE_SALARY) * temp_i, 2) + "] is less than Income Tax Exempted amount [" + ConvertToCurrency(dExemptedAmount, 2) + "]\r\n");
                    Sb.Append("Income Tax = 0\r\n");
                    bFound = true;
                }
            }
            // CalculateIncomeTax applies the bracket tables in obj.dt and obj.dtNewTax, chosen
            // with obj.NK_NO, to the annual taxable amount.
            if (!bFound)
                temp_amount_total = CalculateIncomeTax(temp_amount_total, obj.dt, obj.dtNewTax, obj.NK_NO, bIsNotLoop);
            else
                temp_amount_total = 0;
            // A zero multiplier forces a zero tax, and the check after it skips the division
            // below, which would otherwise divide by zero.
            if (temp_i == 0)
            {
                temp_amount_total = 0;
            }

            if (temp_i == 0)
            {
                Sb.Append("\r\nINCO [ 0 ]");
            }
            else
            {
                if (bIsNotLoop)
                {
                    Sb.Append("\r\nINCO [" + ConvertToCurrency(temp_amount_total / temp_i, 2) + "] : Result From Tax Bracket [" + ConvertToCurrency(temp_amount_total, 2) + "] / Month [" + temp_i.ToString() + "]");
                }

                // Converts the annual tax back to one month by dividing by the same multiplier
                // used to annualise. For example, 3,000,000 / 12 = 250,000.
                temp_amount_total /= temp_i; //to monthly
                // An employee with a blank income tax number pays 20% more. For example, 250,000
                // becomes 250,000 + 50,000 = 300,000.
                if (INCOME_TAX_NO.Trim() == "")
                {
                    if (bIsNotLoop)
                    {
                        Sb.Append("\r\nDo not have Income Tax Number [YES]");
                        Sb.Append("\r\nINCO [" + ConvertToCurrency((temp_amount_total) + (temp_amount_total * 20 / 100)) + "] = INCO [" + ConvertToCurrency(temp_amount_total) + "] + (INCO * 20/100)[" + ConvertToCurrency(temp_amount_total * 20 / 100) + "]");
                    }
                    temp_amount_total += (temp_amount_total * 20 / 100);
                }
            }
            // The final monthly tax is rounded to a whole rupiah with halves going away from zero,
            // so 250,000.5 becomes 250,001.
            temp_amount_total = Math.Round(temp_amount_total, 0, MidpointRounding.AwayFromZero);

            if (bIsNotLoop)
            {
                Sb.Append("\r\nINCO Round to Nearest rupiah: [" + ConvertToCurrency(temp_amount_total) + "]");
            }

            return temp_amount_total;
        }
    }
}
