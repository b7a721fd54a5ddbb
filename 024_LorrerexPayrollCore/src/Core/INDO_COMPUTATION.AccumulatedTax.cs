/*
 * Computes Indonesian monthly income tax on a year-to-date basis. GetYtdAndNumberOfMonthInYtd
 * scans the employee's stored payroll transactions from January through the current PERIOD and
 * fills the shared YTD_* totals and the month counters EmpYtdMonth and MonthToBeEmployedThisYear.
 * IncomeTaxAccumulatedByMonth then adds the current month's amounts to those totals, derives
 * occupational support, annualises the income and passes it to CalculateIncomeTax. The YTD pass
 * has to run first, because the tax method reads those fields and also writes INDO_FUNCTION and
 * INDO_FUNCTION_FOR_BONUS back to shared state. Both methods append their workings to string
 * builders as a readable trace.
 */
using System;
using System.Data;
using System.Linq;

using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.PayrollCore.DataAccess;


namespace Lorrerex.PayrollCore.Core
{
    public partial class INDO_COMPUTATION
    {
        /// <summary>
        /// Mutable holder of per-employee rates, flags and tax tables. Every numeric field starts
        /// at zero and every string at empty, except _CUSTOMID2, and the two DataTables start as
        /// empty tables rather than null. Of its members, the methods below read only JPC15,
        /// PERSONALREILEF, dt, dtNewTax and NK_NO.
        /// </summary>
        public class INDONESIA_OBJ
        {
            #region "Properties"

            public double JPK
            {
                get { return _JPK; }
                set { _JPK = value; }
            }

            public double JKN_ER_PER
            {
                get { return _JKN_ER_PER; }
                set { _JKN_ER_PER = value; }
            }

            public double JKN_EE_PER
            {
                get { return _JKN_EE_PER; }
                set { _JKN_EE_PER = value; }
            }

            public double JKK_PER
            {
                get { return _JKK_PER; }
                set { _JKK_PER = value; }
            }

            public double JHT_PER
            {
                get { return _JHT_PER; }
                set { _JHT_PER = value; }
            }

            public double JKM_PER
            {
                get { return _JKM_PER; }
                set { _JKM_PER = value; }
            }

            public double NADJUSTWAGES
            {
                get { return _nADJUSTWAGES; }
                set { _nADJUSTWAGES = value; }
            }

            /// <summary>
            /// Passed unchanged, together with dtNewTax and NK_NO, as arguments to
            /// CalculateIncomeTax; nothing in this file reads its rows.
            /// </summary>
            public DataTable dt
            {
                get { return _dt; }
                set { _dt = value; }
            }

            public DataTable dtNewTax
            {
                get { return _dtNewTax; }
                set { _dtNewTax = value; }
            }

            public string NK_NO
            {
                get { return _NK_NO; }
                set { _NK_NO = value; }
            }

            /// <summary>
            /// Treated as a monthly amount. The tax method subtracts PERSONALREILEF * 12 from
            /// annualised income, but only on the 2024-rate path when the period is December or
            /// COMPUTE_TFUND is set.
            /// </summary>
            public double PERSONALREILEF
            {
                get { return _PERSONALREILEF; }
                set { _PERSONALREILEF = value; }
            }

            public int NUMBEROFCHILD
            {
                get { return _NUMBEROFCHILD; }
                set { _NUMBEROFCHILD = value; }
            }

            public string JAMSOS_TYPE
            {
                get { return _JAMSOS_TYPE; }
                set { _JAMSOS_TYPE = value; }
            }


            public double MS_PER_MAD
            {
                get { return _MS_PER_MAD; }
                set { _MS_PER_MAD = value; }
            }

            public double MS_PER_SIN
            {
                get { return _MS_PER_SIN; }
                set { _MS_PER_SIN = value; }
            }


            public string CUSTOMID
            {
                get { return _CUSTOMID; }
                set { _CUSTOMID = value; }
            }

            public string MSTATUS
            {
                get { return _MSTATUS; }
                set { _MSTATUS = value; }
            }

            public string SEX
            {
                get { return this._SEX; }
                set { this._SEX = value; }
            }

            public double JAMSOS_EE_PERCENT
            {
                get { return this._JAMSOS_EE_PERCENT; }
                set { this._JAMSOS_EE_PERCENT = value; }
            }

            public double JAMSOS_ER_PERCENT
            {
                get { return this._JAMSOS_ER_PERCENT; }
                set { this._JAMSOS_ER_PERCENT = value; }
            }

            public double JAMSOS_IT_PERCENT
            {
                get { return this._JAMSOS_IT_PERCENT; }
                set { this._JAMSOS_IT_PERCENT = value; }
            }


            public double NTOTAL_TAX_WAGE
            {
                get { return this._nTOTALTAXWAGE; }
                set { this._nTOTALTAXWAGE = value; }
            }

            public double NTOTAL_JST_WAGES
            {
                get { return this._nTOTALJSTWAGES; }
                set { this._nTOTALJSTWAGES = value; }
            }

            public double NTOTALBONUSWAGES
            {
                get { return this._nTOTALBONUSWAGES; }
                set { this._nTOTALBONUSWAGES = value; }
            }

            public string CUSTOMID1
            {
                get { return this._CUSTOMID1; }
                set { this._CUSTOMID1 = value; }
            }

            public string CUSTOMID2
            {
                get { return this._CUSTOMID2; }
                set { this._CUSTOMID2 = value; }
            }


            public int JST_C1
            {
                get { return this._JST_C1; }
                set { this._JST_C1 = value; }
            }

            public int JST_C2
            {
                get { return this._JST_C2; }
                set { this._JST_C2 = value; }
            }
            public int JST_C3
            {
                get { return this._JST_C3; }
                set { this._JST_C3 = value; }
            }
            public int JST_C4
            {
                get { return this._JST_C4; }
                set { this._JST_C4 = value; }
            }
            public int JST_C5
            {
                get { return this._JST_C5; }
                set { this._JST_C5 = value; }
            }
            public int JST_C6
            {
                get { return this._JST_C6; }
                set { this._JST_C6 = value; }
            }
            public int JST_C7
            {
                get { return this._JST_C7; }
                set { this._JST_C7 = value; }
            }
            public int JST_C8
            {
                get { return this._JST_C8; }
                set { this._JST_C8 = value; }
            }
            public int JST_C9
            {
                get { return this._JST_C9; }
                set { this._JST_C9 = value; }
            }

            public int JKN_C10
            {
                get { return this._JKN_C10; }
                set { this._JKN_C10 = value; }
            }

            public int JKN_C11
            {
                get { return this._JKN_C11; }
                set { this._JKN_C11 = value; }
            }
            public int JKN_C12
            {
                get { return this._JKN_C12; }
                set { this._JKN_C12 = value; }
            }

            public int JPC13
            {
                get { return this._JPC13; }
                set { this._JPC13 = value; }
            }
            public int JPC14
            {
                get { return this._JPC14; }
                set { this._JPC14 = value; }
            }
            /// <summary>
            /// Flag read by the tax method: a value of 1 adds the employer JP and Jamsos amounts to
            /// the sub total.
            /// </summary>
            public int JPC15
            {
                get { return this._JPC15; }
                set { this._JPC15 = value; }
            }
            /// <summary>
            /// Public field rather than a property; the methods in this file do not read it.
            /// </summary>
            public int JKK_JKM_JP_APPLY_NPL_RD = 0;

            public double JP_EE_PERCENT
            {
                get { return this._JP_EE_PERCENT; }
                set { this._JP_EE_PERCENT = value; }
            }

            public double JP_ER_PERCENT
            {
                get { return this._JP_ER_PERCENT; }
                set { this._JP_ER_PERCENT = value; }
            }

            public int IsApplyJKNER
            {
                get { return this._IsApplyJKNER; }
                set { this._IsApplyJKNER = value; }
            }

            public int IsFunctionFullBasic
            {
                get { return this._IsFunctionFullBasic; }
                set { this._IsFunctionFullBasic = value; }
            }
            #endregion

            #region "Variables"

            private double _JPK = 0;
            private double _JKN_ER_PER = 0;
            private double _JKN_EE_PER = 0;
            private double _JKK_PER = 0;
            private double _JHT_PER = 0;
            private double _JKM_PER = 0;
            private double _nADJUSTWAGES = 0;

            private DataTable _dt = new DataTable();
            private DataTable _dtNewTax = new DataTable();
            private string _NK_NO = "";
            private double _PERSONALREILEF = 0;
            private int _NUMBEROFCHILD = 0;
            private string _JAMSOS_TYPE = "";

            private double _MS_PER_MAD = 0;
            private double _MS_PER_SIN = 0;

            private string _CUSTOMID = "";

            private string _MSTATUS = "";

            private string _SEX = "";

            private double _JAMSOS_EE_PERCENT = 0;
            private double _JAMSOS_ER_PERCENT = 0;
            private double _JAMSOS_IT_PERCENT = 0;

            private double _nTOTALTAXWAGE = 0;

            private double _nTOTALJSTWAGES = 0;
            private double _nTOTALBONUSWAGES = 0;

            private string _CUSTOMID1 = "";
            /// <summary>
            /// The one string field with a non-empty default.
            /// </summary>
            private string _CUSTOMID2 = "BASEWAGE";
            private int _JST_C1 = 0;
            private int _JST_C2 = 0;
            private int _JST_C3 = 0;
            private int _JST_C4 = 0;
            private int _JST_C5 = 0;
            private int _JST_C6 = 0;
            private int _JST_C7 = 0;
            private int _JST_C8 = 0;
            private int _JST_C9 = 0;

            private int _JKN_C10 = 0;
            private int _JKN_C11 = 0;
            private int _JKN_C12 = 0;

            private int _JPC13 = 0;
            private int _JPC14 = 0;
            private int _JPC15 = 0;

            private double _JP_EE_PERCENT = 0;
            private double _JP_ER_PERCENT = 0;

            private int _IsApplyJKNER = 0;

            private int _IsFunctionFullBasic = 0;

            #endregion
        }

        /// <summary>
        /// Returns the tax for the current point in the year. It sums YTD figures with this month's
        /// values, caps occupational support, annualises income by one of three formulas, applies
        /// relief and rounding, and looks up tax via CalculateIncomeTax. Outside the 2024-rate path
        /// it then scales the annual tax back to the months worked. isNotLoop gates all trace
        /// output, the round-down to a thousand and the INCO override, so a call with false gets
        /// the raw figure. BonusWage is this month's bonus, and the YTD bonus is added to it.
        /// </summary>
        protected double IncomeTaxAccumulatedByMonth(INDO_COMPUTATION.INDONESIA_OBJ obj, bool isNotLoop, double BonusWage)
        {
            // Returns zero when nothing taxable is paid this run. Cycle "E" never takes this exit,
            // even when all three amounts are zero.
            if (INDO_BASE_SALARY == 0 && TAXWAGES == 0 && BonusWage == 0 && CYCLE != "E")
            {
                return 0;
            }
            else
            {
                // These are local copies of the current-month contributions. When recalculating,
                // they may be replaced by the FIXED_* values below, but the shared fields
                // themselves are left unchanged.
                double INDOFWL = INDO_FUNCTION;
                double CPFEMP = EMPLOYEECPFPAY;
                double JPEE = INDO_JP_EE;
                double JKNER = JKN_ER;

                // Each override applies only when IsRecalcuateInco is set and the value differs.
                // The change is traced only on the non-loop call.
                if (IsRecalcuateInco && INDOFWL != FIXED_FWL)
                {
                    INDOFWL = FIXED_FWL;
                    if (isNotLoop)
                    {
                        Sb.Append(Environment.NewLine + "Changed Function: " + ConvertToCurrency(INDOFWL, 2));
                    }
                }

                if (IsRecalcuateInco && CPFEMP != FIXED_CPF_EE)
                {
                    CPFEMP = FIXED_CPF_EE;
                    if (isNotLoop)
                    {
                        Sb.Append(Environment.NewLine + "Changed JHT EE: " + ConvertToCurrency(CPFEMP, 2));
                    }
                }

                if (IsRecalcuateInco && JPEE != FIXED_JPEE)
                {
                    JPEE = FIXED_JPEE;
                    if (isNotLoop)
                    {
                        Sb.Append(Environment.NewLine + "Changed JP EE: " + ConvertToCurrency(JPEE, 2));
                    }
                }

                if (IsRecalcuateInco && JKNER != FIXED_JKNER)
                {
                    JKNER = FIXED_JKNER;
                    if (isNotLoop)
                    {
                        Sb.Append(Environment.NewLine + "Changed JKN ER: " + ConvertToCurrency(JKNER, 2));
                    }
                }

                #region "Perhitungan Per Item"

                // The YTD totals exclude the current run's own rows, because the YTD pass skips
                // them. Adding the current values here therefore counts each amount once.
                double YTDBasicSalary = YTD_BASIC + INDO_BASE_SALARY;
                double YTDBonusWages = YTD_BONUSWAGES;
                double YTDTaxWages = YTD_TAXWAGES + TAXWAGES;
                // The YTD pass stores JHT EE and JP EE with their sign flipped, and current
                // amounts may carry either sign. Abs makes the sign irrelevant, so every
                // contribution adds as a positive deduction.
                double PensionContribution = System.Math.Abs(YTD_JHTEE) + System.Math.Abs(CPFEMP);
                double JaminanPension = System.Math.Abs(YTD_JPEE) + System.Math.Abs(JPEE);

                double YTDJKK = System.Math.Abs(YTD_JKK) + System.Math.Abs(JKK);
                double YTDJKM = System.Math.Abs(YTD_JKM) + System.Math.Abs(JKM);
                double YTDJKN_ER = System.Math.Abs(YTD_JKN_ER) + System.Math.Abs(JKNER);

                #endregion

                #region "TAX INCOME - DI AMBIL DARI FUNCTION CITY"

                double JobTitleAmtSalary = EmpYtdMonth * System.Math.Abs(INDOFWL);
                double JobTitleBonus = System.Math.Abs(INDO_FUNCTION_FOR_BONUS);

                // From here on, BonusWage holds the cumulative bonus including this month, and
                // every later bonus test uses that value.
                BonusWage = YTDBonusWages + BonusWage;

                #endregion

                #region "GET SUB TOTAL INCOME"

                double BPJSWorkForce = YTDJKK + YTDJKM;
                double BPJSHealth = YTDJKN_ER;
                // The sub total is the base for occupational support: YTD basic, taxable
                // allowances, employer JKK, JKM and JKN, plus the current NTOTAL_NPL and
                // NTOTAL_RD. Example: basic 30,000,000 + allowances 6,000,000 + BPJS 1,000,000 +
                // NPL/RD 3,000,000 gives 40,000,000.
                double SubTotalIncome = YTDBasicSalary + YTDTaxWages + BPJSWorkForce + BPJSHealth + NTOTAL_NPL + NTOTAL_RD;

                #endregion
                
                #region "Calculate Occup Support"

                 // Cumulative occupational support is 5% of the sub total, capped at 500,000 per
                 // month employed YTD. Example: with 3 months and a sub total of 40,000,000, 5% is
                 // 2,000,000 against a cap of 1,500,000, so the result is 1,500,000.
                 if (0.05 * SubTotalIncome > EmpYtdMonth * 500000)
                        {
                               JobTitleAmtSalary = EmpYtdMonth * 500000;
                        }
                        else
                        {
                               JobTitleAmtSalary = 0.05 * SubTotalIncome;
                        }

                // Overwrites the shared INDO_FUNCTION with this month's posting: the cumulative
                // support less what earlier FWL rows already booked (YTD_JOBTITLE). Example:
                // 1,500,000 cumulative with 1,000,000 already booked posts 500,000 now.
                INDO_FUNCTION = JobTitleAmtSalary - YTD_JOBTITLE;

                // Bonus support uses only the headroom the salary support leaves under the same
                // cap. Example: cap 1,500,000, salary support 1,200,000, cumulative bonus
                // 10,000,000. 5% of the bonus is 500,000, which would reach 1,700,000, so only
                // 300,000 is allowed. When the salary support already fills the cap, bonus support
                // is zero.
                if (BonusWage > 0)
                {
                    if (500000 * EmpYtdMonth > JobTitleAmtSalary)
                    {
                        if (0.05 * BonusWage + JobTitleAmtSalary > 500000 * EmpYtdMonth)
                        {
                            INDO_FUNCTION_FOR_BONUS = 500000 * EmpYtdMonth - JobTitleAmtSalary;
                        }
                        else
                        {
                            INDO_FUNCTION_FOR_BONUS = 0.05 * BonusWage;
                        }
                    }
                    else
                    {
                        INDO_FUNCTION_FOR_BONUS = 0;
                    }
                }
                else
                {
                    INDO_FUNCTION_FOR_BONUS = 0;
                }

                JobTitleBonus = INDO_FUNCTION_FOR_BONUS;

                #endregion

                // This runs after the support calculation, so JP ER and Jamsos ER raise the
                // taxable sub total but not the 5% support base. Moving this block above the
                // support block would change the support amounts.
                if (obj.JPC15 == 1)
                {
                    Sb.Append("\r\nJHT ER and JP ER To Total Groass Salary / Income: Sub Total + Jp Er + Jamsos Er");

                    SubTotalIncome = SubTotalIncome + _INDO_JP_ER + _INDO_JAMSOS_ER;
                }

                double TOTAL_INCOME_IN_YEAR = SubTotalIncome + BonusWage;
                // LESS_INCOME deducts both support amounts and both employee pension
                // contributions. LESS_INCOME_BONUS holds only the two pension contributions,
                // because the non-expatriate formula takes the salary and bonus support off
                // separately.
                double LESS_INCOME = JobTitleAmtSalary + JobTitleBonus + PensionContribution + JaminanPension;

                double LESS_INCOME_BONUS = JaminanPension + PensionContribution;

                double annualised_income = 0;
                double TAX_THEREON = 0;

                // Expatriates get straight-line annualisation of net income. Example: total
                // 30,000,000, less 2,000,000 and 4 months YTD gives 28,000,000 * 12 / 4 =
                // 84,000,000. Zero months yields zero instead of dividing.
                if (EXPATRIATE == "T")
                {
                    if (EmpYtdMonth == 0)
                        annualised_income = 0;
                    else
                    {
                        annualised_income = ((TOTAL_INCOME_IN_YEAR - LESS_INCOME) * 12 / EmpYtdMonth);
                    }
                }
                else if (IsUse2024Rate == "1" && (this.PERIOD.Substring(4, 2) != "12") && !COMPUTE_TFUND)
                {
                    // On the 2024-rate path, outside December and outside COMPUTE_TFUND, the full
                    // cumulative gross (bonus included) is used with no deductions and no
                    // annualising. Deductions and relief come in only through the December or
                    // COMPUTE_TFUND branches.
                    annualised_income = TOTAL_INCOME_IN_YEAR;
                }
                else
                {
                    // With zero months YTD, only the bonus net of its support remains.
                    if (EmpYtdMonth == 0)
                        annualised_income = (BonusWage - JobTitleBonus);
                    else
                    {
                        // Regular net income is extrapolated by MonthToBeEmployedThisYear /
                        // EmpYtdMonth, and the net bonus is added once without extrapolation.
                        // Example: net salary 37,300,000 after 3 of 12 months gives 37,300,000 * 4
                        // = 149,200,000, plus a bonus of 10,000,000 less 300,000 support. After a
                        // COMPUTE_TFUND YTD pass the two month counts are equal, so the ratio is
                        // 1.
                        annualised_income = ((SubTotalIncome - JobTitleAmtSalary - LESS_INCOME_BONUS - 0) * (MonthToBeEmployedThisYear / EmpYtdMonth) + (BonusWage - JobTitleBonus));
                    }
                }

                // The JHT EE, JP EE and JKN ER lines print the shared fields, not the locals that
                // a recalculation may have replaced. The Job Title line shows INDO_FUNCTION as
                // just rewritten above.
                if (isNotLoop)
                {
                    sb.Append("\r\n=================Current Month==========================\r\n");
                    Sb.Append("\r\nJob Title :" + ConvertToCurrency(INDO_FUNCTION, 2));
                    Sb.Append("\r\nJHT EE :" + ConvertToCurrency(EMPLOYEECPFPAY, 2));
                    Sb.Append("\r\nJP EE :" + ConvertToCurrency(INDO_JP_EE, 2));
                    Sb.Append("\r\nJKK :" + ConvertToCurrency(JKK, 2));
                    Sb.Append("\r\nJKM :" + ConvertToCurrency(JKM, 2));
                    Sb.Append("\r\nJKN ER :" + ConvertToCurrency(JKN_ER, 2));
                    Sb.Append("\r\nJOB TITLE BONUS :" + ConvertToCurrency(INDO_FUNCTION_FOR_BONUS, 2));
                    Sb.Append("\r\nSub Total:" + ConvertToCurrency(SubTotalIncome, 2));
                    Sb.Append("\r\nNPL:" + ConvertToCurrency(NTOTAL_NPL, 2));
                    Sb.Append("\r\nRD:" + ConvertToCurrency(NTOTAL_RD, 2));

                    sb.Append("\r\n=================YTD==========================\r\n");
                    Sb.Append("\r\nBasic Salary: " + ConvertToCurrency(YTDBasicSalary, 2));
                    Sb.Append("\r\nAllowance: " + ConvertToCurrency(YTDTaxWages, 2));
                    Sb.Append("\r\nBPJS Work Force (JKK + JKM) :" + ConvertToCurrency(BPJSWorkForce, 2));
                    Sb.Append("\r\nBPJS Health (JKN ER) :" + ConvertToCurrency(BPJSHealth, 2));
                    if (IsUse2024Rate == "1" && (this.PERIOD.Substring(4, 2) != "12")) Sb.Append("\r\n2024 New Tax Formual: Taxable Income(" + SubTotalIncome.ToString() + ") = Sub Total (Basic + Tax Wages + BPJS WorkForce + BPJS Health +  NPL + RD)");
                    else Sb.Append("\r\nSub Total (Basic + Tax Wages + BPJS WorkForce + BPJS Health+  NPL + RD): " + ConvertToCurrency(SubTotalIncome, 2));
                    Sb.Append("\r\nTotal Income (Sub Total + Bonus Wage) :" + ConvertToCurrency(TOTAL_INCOME_IN_YEAR, 2));

                    Sb.Append("\r\n\r\nLess: Occup. Support - Salary: " + ConvertToCurrency(JobTitleAmtSalary, 2));
                    Sb.Append("\r\nLess: Occup. Support - THR: " + ConvertToCurrency(JobTitleBonus, 2));
                    Sb.Append("\r\nLess: Pension Contribution: (JHT EE + JP EE): " + ConvertToCurrency(LESS_INCOME_BONUS, 2));
                    Sb.Append("\r\nLess: JHT Contribution:" + ConvertToCurrency(0, 2));
                    Sb.Append("\r\nLess Income (Job Title + Bonus Job Title + JHT EE + JP EE): " + ConvertToCurrency(LESS_INCOME, 2));

                    if (EXPATRIATE == "T")
                        Sb.Append("\r\n\r\nAnnualised Income (Total Income - Less Income) * 12 / Month Employed YTD: " + ConvertToCurrency(annualised_income, 2));
                    else
                                Sb.Append("\r\n\r\nAnnualised Income (Sub Total - Job Title - Pension Contribution - JHT Contribution) * Months To Be Employed This Year / Month Employed YTD + (Bonus Wages + Long Service Award +  Bonus Job Title): " + ConvertToCurrency(annualised_income, 2));
                }

                // On the 2024-rate path in December or under COMPUTE_TFUND, twelve months of
                // personal relief are taken off. The other paths take no relief off in this
                // method.
                if (IsUse2024Rate == "1" && (this.PERIOD.Substring(4, 2) == "12" || COMPUTE_TFUND))
                    annualised_income -= (obj.PERSONALREILEF * 12);

                if (isNotLoop)
                {
                    // Applied after relief, and only on the non-loop call with
                    // TaxableIncomeRoundingOff at 0, this rounds down to a whole thousand:
                    // 149,234,567 becomes 149,234,000. A negative value floors away from zero, so
                    // -1,500 becomes -2,000.
                    if (TaxableIncomeRoundingOff == 0) annualised_income = Math.Floor(annualised_income / 1000) * 1000;
                    if (IsUse2024Rate == "1" && (this.PERIOD.Substring(4, 2) == "12" || COMPUTE_TFUND)) Sb.Append("\r\nPTKP (Personal Relief) * 12 :" + ConvertToCurrency(obj.PERSONALREILEF * 12, 2));
                    else Sb.Append("\r\nLess PTKP (Personal Relief): " + ConvertToCurrency(annualised_income, 2));
                }

                // Looks up the annual tax on the annualised figure, using the tables and NK_NO
                // carried by obj.
                TAX_THEREON = CalculateIncomeTax(annualised_income, obj.dt, obj.dtNewTax, obj.NK_NO, true);

                if (isNotLoop)
                {
                    Sb.Append("\r\nTax Thereon: " + ConvertToCurrency(TAX_THEREON, 2));
                    Sb.Append("\r\n.......");
                }

                // Outside the 2024-rate path, the annual tax is cut back to the share for months
                // employed so far. Example: 12,000,000 annual tax with 3 of 12 months gives
                // 3,000,000. Zero months to be employed gives zero. The 2024 path returns the
                // table result unscaled.
                if (IsUse2024Rate != "1")
                {
                    if (MonthToBeEmployedThisYear == 0)
                        TAX_THEREON = 0;
                    else
                        TAX_THEREON = TAX_THEREON * EmpYtdMonth / MonthToBeEmployedThisYear;
                }

                if (isNotLoop)
                {
                    // On the non-loop call, a positive INCO replaces the computed tax entirely.
                    if (INCO > 0) TAX_THEREON = INCO;
                }

                return TAX_THEREON;
            }
        }

        /// <summary>
        /// Fills the YTD_* accumulators and month counters from stored transactions between January
        /// and PERIOD. Every total is increased with += and never reset here, so the fields need to
        /// be zero before each call or earlier results are counted again. The current run's own
        /// rows (same CYCLE and PERIOD) are skipped, because the tax method adds the current
        /// amounts on top. obj is not read.
        /// </summary>
        protected void GetYtdAndNumberOfMonthInYtd(INDO_COMPUTATION.INDONESIA_OBJ obj)
        {
            sbYTD.Append(Environment.NewLine + "-------------------");
            sbYTD.Append(Environment.NewLine + "YTD Data Retrieve");
            sbYTD.Append(Environment.NewLine + "-------------------");

            int nStartMonth = 0;
            if (HIRE_DATE.Year == Convert.ToInt32(PERIOD.Substring(0, 4)))
                nStartMonth = HIRE_DATE.Month;

            // Periods are YYYYMM strings, so a PERIOD of YYYY05 gives a window start of YYYY01.
            string nStart = PERIOD.Substring(0, 4) + "01";

            _P_HTRX p_hrTrx = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            ALLOWANCE alw = new ALLOWANCE(CONNECTIONS, TRANSACTIONS);
            string strEmpty = string.Empty;

            #region "Use ActPeriod For get Terminated Period"
            // Under COMPUTE_TFUND, this counts the same-year BASIC cycle E rows whose period is
            // not after the termination month, storing the count in EmpYtdMonth_Terminated.
            // Example: a termination in month 3 builds YYYY03, so rows for YYYY01 to YYYY03 count
            // and YYYY04 does not.
            if (COMPUTE_TFUND)
            {
                if (p_hrTrx.LoadBasicByPeriodAndEmpCode(nStart, PERIOD, EMPCODE, TRIAL_RAN))
                {
                    p_hrTrx.Rewind();

                    for (int i = 0; i < p_hrTrx.RowCount; i++)
                    {
                        if (p_hrTrx.CYCLE.Trim() == CYCLE && p_hrTrx.PERIOD == PERIOD)
                        {
                            p_hrTrx.MoveNext();
                            continue;
                        }
                        else
                        {
                            if (p_hrTrx.PAYCODE.Trim() == "BASIC" && p_hrTrx.CYCLE.Trim() == "E")
                            {
                                if (p_hrTrx.PERIOD.Substring(0, 4) == PERIOD.Substring(0, 4))
                                {
                                    // The month is left-padded so the concatenation compares
                                    // numerically as YYYYMM. Without padding, month 3 would give a
                                    // five-digit YYYY3 that sorts below every real period.
                                    if (Convert.ToInt32(p_hrTrx.PERIOD) <= Convert.ToInt32(this.TERMINATION_DATE.Year.ToString() + this.TERMINATION_DATE.Month.ToString().PadLeft(2, '0')))
                                        EmpYtdMonth_Terminated += 1;
                                }
                            }
                            p_hrTrx.MoveNext();
                        }
                    }
                }
                // Clears the loaded rows so the same data-access object can be reused for the full
                // load below.
                p_hrTrx.ClearDataSet();
            }
            #endregion
            // In the main pass, every branch calls MoveNext exactly once per row, which keeps the
            // index loop and the cursor in step. Any new branch needs to do the same.
            if (p_hrTrx.LoadByPeriodAndEmpCode(nStart, PERIOD, EMPCODE, TRIAL_RAN))
            {
                p_hrTrx.Rewind();

                for (int i = 0; i < p_hrTrx.RowCount; i++)
                {
                    if (p_hrTrx.CYCLE.Trim() == CYCLE && p_hrTrx.PERIOD == PERIOD)
                    {
                        p_hrTrx.MoveNext();
                        continue;
                    }
                    else if (p_hrTrx.PAYCODE.Trim() == "BACKRAPEL")
                    {
                        // BACKRAPEL rows count as basic salary in any cycle and bypass all the
                        // paycode checks below.
                        YTD_BASIC += p_hrTrx.AMT_EE;
                        p_hrTrx.MoveNext();
                        continue;
                    }
                    else
                    {
                        // Allowance rows are classified by their allowance master record for the
                        // PERIOD's year. When that lookup fails, the row gets none of the
                        // allowance, INCO or tax-on-tax handling, but it still reaches the paycode
                        // checks further down.
                        if (p_hrTrx.TRANSTYPE.Trim() == "ALLOW")
                        {
                            alw.ClearDataSet();

                            if (alw.LoadByKey(p_hrTrx.PAYCODE.Trim(), PERIOD.Substring(0, 4)))
                            {
                                alw.Rewind();

                                // When IS_PCB is "T", the amount goes to YTD_BONUSWAGES (and to
                                // JST wages if IS_FUND is set), but only for rows from other
                                // periods. The current month's bonus is added by the tax method
                                // from its BonusWage argument.
                                if (alw.IS_PCB.Trim() == "T")
                                {
                                    if (this.PERIOD != p_hrTrx.PERIOD)
                                    {
                                        YTD_BONUSWAGES += p_hrTrx.AMT_EE;

                                        if (alw.IS_FUND.Trim() == "T")
                                        {
                                            YTD_JSTWAGES += p_hrTrx.AMT_EE;
                                        }
                                    }
                                }
                                else
                                {
                                    // Other allowances count toward taxable wages when both the
                                    // amount and IS_TAX are non-zero. The exception is a cycle E
                                    // row of the current PERIOD while CYCLE is S or B, which adds
                                    // zero.
                                    if (!(p_hrTrx.AMT_EE == 0 || alw.IS_TAX == 0))
                                    {
                                        if (p_hrTrx.PERIOD == PERIOD && p_hrTrx.CYCLE == "E" && (CYCLE == "S" || CYCLE == "B"))
                                            YTD_TAXWAGES += 0;
                                        else
                                            YTD_TAXWAGES += p_hrTrx.AMT_EE;
                                    }

                                    if (alw.IS_FUND.Trim() == "T")
                                    {
                                        if (p_hrTrx.AMT_EE != 0)
                                        {
                                            YTD_JSTWAGES += p_hrTrx.AMT_EE;
                                        }
                                    }
                                }

                                if (p_hrTrx.PAYCODE.Trim() == "INCO" || p_hrTrx.PAYCODE.Trim() == "INCORECO")
                                {
                                    // The sign is flipped, so an AMT_EE of -250,000 adds 250,000
                                    // to YTD_INCO.
                                    YTD_INCO += p_hrTrx.AMT_EE * -1;
                                }

                                if (alw.TAX_EXEMPT_CODE == "T")
                                {
                                    YTD_TAXONTAX += p_hrTrx.AMT_EE;
                                }
                                // INCORECO amounts are subtracted from YTD_TAXONTAX. If that
                                // allowance also has TAX_EXEMPT_CODE "T", the addition above and
                                // this subtraction cancel out.
                                if (p_hrTrx.PAYCODE.Trim() == "INCORECO")
                                {
                                    YTD_TAXONTAX -= p_hrTrx.AMT_EE;
                                }

                            }
                        }

                        // Each BASIC cycle E row in the PERIOD's year counts as one month worked.
                        // When the hire year is the current year, the first such period seen is
                        // kept in strEmpty for the start-month calculation below.
                        if (p_hrTrx.PAYCODE.Trim() == "BASIC" && p_hrTrx.CYCLE.Trim() == "E")
                        {
                            YTD_BASIC += p_hrTrx.AMT_EE;

                            if (p_hrTrx.PERIOD.Substring(0, 4) == PERIOD.Substring(0, 4))
                            {
                                EmpYtdMonth += 1;
                            }

                            if (HIRE_DATE.Year == Convert.ToInt32(PERIOD.Substring(0, 4)))
                            {
                                if (strEmpty == string.Empty)
                                    strEmpty = p_hrTrx.PERIOD;
                            }

                        }

                        if (p_hrTrx.PAYCODE.Trim() == "CPFEMP" && p_hrTrx.CYCLE.Trim() == "E")
                        {
                            // JHT EE and JP EE amounts are added with their sign flipped; the tax
                            // method applies Abs to these totals anyway.
                            YTD_JHTEE += (p_hrTrx.AMT_EE) * -1;
                        }

                        if (p_hrTrx.PAYCODE.Trim() == "JMP" && p_hrTrx.CYCLE.Trim() == "E")
                        {
                            YTD_JPEE += (p_hrTrx.AMT_EE) * -1;
                        }

                        if (p_hrTrx.PAYCODE.Trim() == "JKK" && p_hrTrx.CYCLE.Trim() == "E")
                        {
                            YTD_JKK += (p_hrTrx.AMT_EE);
                        }

                        if (p_hrTrx.PAYCODE.Trim() == "JKM" && p_hrTrx.CYCLE.Trim() == "E")
                        {
                            YTD_JKM += (p_hrTrx.AMT_EE);
                        }
                    
                        if (p_hrTrx.PAYCODE.Trim() == "FWL" && p_hrTrx.CYCLE.Trim() == "E")
                        {
                            YTD_JOBTITLE += (p_hrTrx.AMT_EE);
                        }

                        if (p_hrTrx.PAYCODE.Trim() == "JKN" && p_hrTrx.CYCLE.Trim() == "E")
                        {
                            // JKN is the only contribution here taken from the employer column,
                            // AMT_ER.
                            YTD_JKN_ER += (p_hrTrx.AMT_ER);
                        }
                        
                        // RESTAMT, TOTAL_NPL, SHIFTAMT and OTAMT add to YTD_TAXWAGES in any cycle,
                        // independently of the allowance branch above.
                        if (p_hrTrx.PAYCODE.Trim() == "RESTAMT")
                        {
                            YTD_TAXWAGES += p_hrTrx.AMT_EE;
                        }

                        if (p_hrTrx.PAYCODE.Trim() == "TOTAL_NPL")
                        {
                            YTD_TAXWAGES += p_hrTrx.AMT_EE;
                        }

                        if (p_hrTrx.PAYCODE.Trim() == "SHIFTAMT")
                        {
                            YTD_TAXWAGES += p_hrTrx.AMT_EE;
                        }

                        if (p_hrTrx.PAYCODE.Trim() == "OTAMT")
                        {
                            YTD_TAXWAGES += p_hrTrx.AMT_EE;
                        }

                        p_hrTrx.MoveNext();
                    }
                }

                alw = null;
            }

            // nEndMonth is the last month before employment began, and it gives
            // MonthToBeEmployedThisYear = 12 - nEndMonth. With no BASIC row found, a hire month
            // equal to the PERIOD month keeps hire month - 1; otherwise the hire month itself is
            // used. With a BASIC row, the month before the first paid period is used. Example:
            // hired in month 4 and first paid in month 4 gives 3, so 9 months.
            int nEndMonth = HIRE_DATE.Month - 1;
            if (strEmpty == string.Empty && HIRE_DATE.Year == Convert.ToInt32(PERIOD.Substring(0, 4)))
            {
                if (HIRE_DATE.Month == Convert.ToInt32(PERIOD.Substring(4, 2)))
                    nEndMonth = HIRE_DATE.Month - 1;
                else
                    nEndMonth = HIRE_DATE.Month;
            }

            if (strEmpty != string.Empty && HIRE_DATE.Year == Convert.ToInt32(PERIOD.Substring(0, 4)))
            {
                nEndMonth = Convert.ToInt32(strEmpty.Substring(4, 2)) - 1;
            }

            // Adds the current month, whose own rows were skipped above, so EmpYtdMonth includes
            // this run.
            EmpYtdMonth += 1;

            // An employee hired in an earlier year is treated as employed for all 12 months.
            if (HIRE_DATE.Year == Convert.ToInt32(PERIOD.Substring(0, 4)))
                MonthToBeEmployedThisYear = 12 - nEndMonth;
            else
                MonthToBeEmployedThisYear = 12;

            #region "Use ActPeriod For get Termination Calc"
            // For COMPUTE_TFUND, the forecast is set equal to the months worked. Both the
            // extrapolation ratio and the tax proration in IncomeTaxAccumulatedByMonth then become
            // 1.
            if (COMPUTE_TFUND)
            {
                MonthToBeEmployedThisYear = EmpYtdMonth;
                MonthToBeEmployedThisYear_Terminated = EmpYtdMonth_Terminated;
            }
            #endregion

            p_hrTrx = null;

            sbYTD.Append(Environment.NewLine + "YTD Basic Salary: " + ConvertToCurrency(YTD_BASIC, 2));
            sbYTD.Append(Environment.NewLine + "YTD Bonus Wages: " + ConvertToCurrency(YTD_BONUSWAGES, 2));
            sbYTD.Append(Environment.NewLine + "YTD Total Allowance Subject to Tax: " + ConvertToCurrency(YTD_TAXWAGES, 2));
            sbYTD.Append(Environment.NewLine + "YTD Total Job Title (End Month): " + ConvertToCurrency(YTD_JOBTITLE, 2));
            sbYTD.Append(Environment.NewLine + "YTD Total JHTEE: " + ConvertToCurrency(YTD_JHTEE, 2));
            sbYTD.Append(Environment.NewLine + "YTD Total Jaminan Pension: " + ConvertToCurrency(YTD_JPEE, 2));
            sbYTD.Append(Environment.NewLine + "YTD Total JKK: " + ConvertToCurrency(YTD_JKK, 2));
            sbYTD.Append(Environment.NewLine + "YTD Total JKM: " + ConvertToCurrency(YTD_JKM, 2));
            sbYTD.Append(Environment.NewLine + "YTD Total JKN ER: " + ConvertToCurrency(YTD_JKN_ER, 2));
            sbYTD.Append(Environment.NewLine + "YTD Total INCO: " + ConvertToCurrency(YTD_INCO, 2));
            sbYTD.Append(Environment.NewLine + "YTD Total Tax on Tax: " + ConvertToCurrency(YTD_TAXONTAX, 2));

            #region "Use ActPeriod For get Termination Calc"
            // Under COMPUTE_TFUND, the two labels show MonthToBeEmployedThisYear (equal to
            // EmpYtdMonth at this point) and the terminated month count.
            if (COMPUTE_TFUND)
            {
                sbYTD.Append(Environment.NewLine + "Month Employed YTD: " + MonthToBeEmployedThisYear.ToString());
                sbYTD.Append(Environment.NewLine + "Month to be Employed :" + MonthToBeEmployedThisYear_Terminated.ToString());
            }
            else
            {
                sbYTD.Append(Environment.NewLine + "Month Employed YTD: " + EmpYtdMonth.ToString());
                sbYTD.Append(Environment.NewLine + "Month to be Employed :" + MonthToBeEmployedThisYear.ToString());
            }
            #endregion
        }


        /// <summary>
        /// Returns up to the last n non-empty CRLF-separated lines, in their original order, with
        /// blank lines dropped before counting. Example: a\r\n\r\nb\r\nc with n = 2 gives b and c,
        /// and n = 10 gives all three lines.
        /// </summary>
        private string[] GetLastNSentences(string input, int n)
        {
            // Split the input string into sentences using '\r\n' as the delimiter
            string[] lines = input.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

            // Take the last n sentences
            int count = Math.Min(n, lines.Length);
            // If n is negative, Math.Min gives a negative count, so the skip exceeds the array
            // length and the result is empty.
            return lines.Skip(lines.Length - count).ToArray();
        }
    }
}
