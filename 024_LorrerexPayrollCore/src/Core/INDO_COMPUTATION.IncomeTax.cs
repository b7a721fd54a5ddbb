/*
 * Computes Indonesian employee income tax for a payroll run: the year-to-date liability, the
 * monthly normal tax plus bonus tax, and the extra tax caused by a bonus, writing each step as
 * readable text into the shared Sb log. IncomeTaxCalculation is the per-run entry point; in the
 * end-of-month cycle it calls CalculateNormalTax and then CalculateBonusTax. CalculateBonusTax
 * prices a bonus as the tax on annualised income with the bonus minus the tax without it. Every
 * tax figure comes from CalculateIncomeTax, and results are kept in class fields such as INCO and
 * YTD_GROSS. IsTaxAlloance finds the employee's first allowance whose tax exempt code is T,
 * records a tax-on-tax amount on it through AppendPayTrxAllowance, and checks whether its dates
 * cover the run month.
 */
using System;
using System.Linq;
using System.Text;
using Lorrerex.PayrollCore.Core;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.DbUtil;
using System.Data.SqlClient;
using Lorrerex.PayrollScript.Core;

namespace Lorrerex.PayrollCore.Core
{
    public partial class INDO_COMPUTATION
    {
        // For payment computation 

        #region Indo private data member

        protected double IncomeTaxYearToDate(INDONESIA_OBJ obj)
        {
            // The result starts at 0 and stays 0 when the adjusted gross is zero, although the 20%
            // step further down still runs on it.
            double FINCOMETAXYTD = 0;
            double nBonusJobTitle = CalculateBonusJobTitleYearToDate(obj.JST_C7); // used for bonus, not including curr month
            // YTD_GROSS is a class field and is overwritten here, so any value from an earlier
            // call is lost. Personal relief is always multiplied by 12, so the full annual relief
            // is deducted even partway through the year.
            YTD_GROSS = YTD_BASIC + YTD_TAXWAGES + YTD_JKK + YTD_JKM + YTD_JKN_ER + YTD_BONUSWAGES - YTD_JOBTITLE - nBonusJobTitle - YTD_JHTEE - YTD_JPEE - obj.PERSONALREILEF * 12;

            // For one company customization with tax-on-tax enabled, the employer-paid tax is
            // grossed up. The tax-on-tax paid so far is added first, and then the tax on this
            // grossed-up amount is added on top.
            if (Com.CUSTOMIZE_COMPANY == "TORDALIO_ID" && IsTaxOnTax)
            {
                Sb.Append("\r\nTordalio PKP - Year End Calcuation.");
                YTD_GROSS += YTD_TAXONTAX;
                Sb.Append("\r\nYTD Gross: [" + ConvertToCurrency(YTD_GROSS) + "]");

                double taxD = 0;
                // Each band divides by the complement of its rate. For example, a gross of
                // 100,000,000 falls in the second band: (100,000,000 - 47,500,000) * 15 / 85 +
                // 2,500,000 = 11,764,705.88. The constant terms make adjacent bands meet, since
                // 47,500,000 * 5 / 95 = 2,500,000. A zero or negative gross adds nothing.
                if (YTD_GROSS <= 0) taxD = 0;
                else if ((YTD_GROSS > 0) & (YTD_GROSS <= 47500000))  
                    taxD = ((YTD_GROSS - 0) * 5d / 95d) + 0;
                else if ((YTD_GROSS > 47500000) & (YTD_GROSS <= 217500000))
                    taxD = ((YTD_GROSS - 47500000) * 15d / 85d) + 2500000;
                else if ((YTD_GROSS > 217500000) & (YTD_GROSS <= 405000000))
                    taxD = ((YTD_GROSS - 217500000) * 25d / 75d) + 32500000;
                else if (YTD_GROSS > 405000000)
                    taxD = ((YTD_GROSS - 405000000) * 30d / 70d) + 95000000;

                // Gross now includes the computed allowance, so the example becomes 111,764,705.88
                // before the thousand round-down below.
                YTD_GROSS += taxD;

                Sb.Append("\r\nPPh 21 - Income Tax (YTD) [" + ConvertToCurrency(taxD) + "]");
                Sb.Append("\r\nPKP - Taxable Income + Tax Allowance  (YTD)[" + YTD_GROSS.ToString() + "]");
            
            }


            // The formula above goes negative when the deductions exceed the income so far, and
            // such a gross is clamped to 0 so no negative tax is computed.
            if (YTD_GROSS < 0)
            {
                Sb.Append("\r\n YTD Gross Wage. [" + ConvertToCurrency(YTD_GROSS) + "]");
                YTD_GROSS = 0;
                Sb.Append("\r\n YTD Gross less than zero. Reset to zero amount. [" + ConvertToCurrency(YTD_GROSS) + "]");
            }
            // Example of the round-down: 12,345,678 becomes 12,345,000.
            if (YTD_GROSS != 0)
            {
                //FLOOR(gross/1000,1)*1000 
                YTD_GROSS = Math.Floor(YTD_GROSS / 1000) * 1000;
                
                Sb.Append("\r\nTotal Taxable Income suppose to pay (round down to thousand) [" + ConvertToCurrency(YTD_GROSS) + "] = \r\nYTD Basic [" + ConvertToCurrency(YTD_BASIC) + "] + YTD Taxable Allowance [" + ConvertToCurrency(YTD_TAXWAGES) + "] + YTD JKK [" + ConvertToCurrency(YTD_JKK) + "] + YTD JKM [" + YTD_JKM + "] + YTD JKN ER [" + ConvertToCurrency(YTD_JKN_ER) + "] + \r\nYTD Bonus Wages [" + ConvertToCurrency(YTD_BONUSWAGES) + "]) - YTD Job Title [" + ConvertToCurrency(YTD_JOBTITLE) + "] - YTD Job Title For Bonus [" + ConvertToCurrency(nBonusJobTitle) + "] - JamsostekEE [" + ConvertToCurrency(YTD_JHTEE) + "] - Jaminan Pension [" + ConvertToCurrency(YTD_JPEE) + "] - (Personal Relief [" + ConvertToCurrency(obj.PERSONALREILEF) + "] * 12)");
                // True is passed for the flag that CalculateBonusTax uses to decide whether steps
                // are logged, so CalculateIncomeTax gets the same setting here.
                FINCOMETAXYTD = CalculateIncomeTax(YTD_GROSS, obj.dt, obj.dtNewTax, obj.NK_NO, true);
                Sb.Append("\r\nPKP - Taxable Income + Tax Allowance (Year To Date) [" + ConvertToCurrency(FINCOMETAXYTD) + "]");
            }

            Sb.Append("\r\nTotal Income Tax suppose to pay :" + ConvertToCurrency(FINCOMETAXYTD));

            // Option to Pay Tax 20% 
            if (INCOME_TAX_NO.Trim() == "")
            {
                Sb.Append("\r\nDo not have Income Tax Number [YES]" );
                // Employees with a blank income tax number pay 20% more, so 1,000,000 becomes
                // 1,200,000. A null INCOME_TAX_NO would throw at Trim, so it must be at least an
                // empty string.
                FINCOMETAXYTD += FINCOMETAXYTD * 20 / 100; 
                Sb.Append("\r\nTotal Income Tax paid  suppose to pay  + 20%:  " + ConvertToCurrency(FINCOMETAXYTD) + ")");
            }

            return FINCOMETAXYTD;
        }
        /// <summary>
        /// Returns the tax attributable to a bonus. It annualises the month's taxable salary,
        /// computes tax with the bonus and without it, and returns the difference, plus 20% when no
        /// tax number is held, rounded to a whole amount. bIsNotLoop only decides whether steps are
        /// written to Sb, and it is passed on to CalculateIncomeTax.
        /// </summary>
        protected double CalculateBonusTax(INDONESIA_OBJ obj, double COMPUTE_SALARY, double COMPUTE_BONUSWAGES, bool bIsNotLoop)
        // used for bonus, not including current month
        {
            double FTAX = 0, FBONUSINCOME = 0, FBONUSEXCLUDE = 0, FPERSIONALREILEF = 0, FFUNCTION = 0, FJAMSOSEE = 0,
            FINCOMEBONUS = 0, FINCOMETAX = 0, FNONTAXINCOMEBONUS = 0, FFUNCTIONFORBONUS = 0, FJPEE = 0;
            // Whatever the cycle, a zero salary returns 0 before anything is logged.
            if (COMPUTE_SALARY == 0 && CYCLE != "E")
            {
                return FTAX;
            }
            else if (COMPUTE_SALARY == 0)
                return FTAX;

            if (bIsNotLoop)
            {
                Sb.Append("\r\n-------------------");
                Sb.Append("\r\nBONUS TAX CALCULATION");
                Sb.Append("\r\n-------------------");
            }

            // Salary, JHT and JP are annualised by this month count, which defaults to 12.
            // Personal relief and job title below always use 12.
            int nNumOfMonth = 12;

            // Under the ADJUST_TAX customization, the month count comes from the employee's
            // NUMERIC10 field when a row exists. A value of 0 forces the bonus tax to 0 further
            // down.
            if (CUST_TAX_ADJ == "ADJUST_TAX")
            {
                _EMPMISC objEmp = new _EMPMISC(CONNECTIONS, TRANSACTIONS);
                if (objEmp.LoadByKey(EMPCODE))
                {
                    if (objEmp.RowCount > 0)
                    {
                        if (!string.IsNullOrEmpty(objEmp.NUMERIC10.ToString()))
                        {
                            nNumOfMonth = Convert.ToInt32(objEmp.NUMERIC10);
                        }
                    }
                }
            }

            FINCOMEBONUS = COMPUTE_SALARY * nNumOfMonth;
            FPERSIONALREILEF = obj.PERSONALREILEF * 12;
            FFUNCTION = (INDO_FUNCTION + INDO_FUNCTION_FOR_BONUS) * 12;
            FFUNCTIONFORBONUS = INDO_FUNCTION_FOR_BONUS * 12;
            // The JHT employee amount is rounded up before annualising, while JP takes its
            // absolute value, so a JP stored as negative still reduces income.
            FJAMSOSEE = Math.Ceiling(INDO_JAMSOS_EE) * nNumOfMonth;
            FJPEE = Math.Abs(INDO_JP_EE) * nNumOfMonth ;

            FINCOMETAX = FINCOMEBONUS - FFUNCTION - FJAMSOSEE - FJPEE + FFUNCTIONFORBONUS + (COMPUTE_BONUSWAGES - INDO_FUNCTION_FOR_BONUS);

            if (bIsNotLoop)
            {
                // SbTaxCal holds text built elsewhere, and it is copied into the log at this
                // point.
                Sb.Append("\r\n" + SbTaxCal.ToString());
                Sb.Append("\r\nPersonal Relief: " + ConvertToCurrency(obj.PERSONALREILEF));
                Sb.Append("\r\nJob Title: " + ConvertToCurrency(INDO_FUNCTION + INDO_FUNCTION_FOR_BONUS));
                Sb.Append("\r\nJob Title For Bonus: " + ConvertToCurrency(INDO_FUNCTION_FOR_BONUS));
                Sb.Append("\r\nJHT EE: " + ConvertToCurrency(Math.Ceiling(Math.Abs(CPFEMPEE))));
                Sb.Append("\r\nBonus Wages: " + ConvertToCurrency(COMPUTE_BONUSWAGES));

                Sb.Append("\r\nAnnual Tax Wages             [" + ConvertToCurrency(FINCOMEBONUS) + "] : Total Taxble Income [" + ConvertToCurrency(COMPUTE_SALARY) + "] * Month [" + nNumOfMonth + "]");
                Sb.Append("\r\nAnnual Personal Relief       [" + ConvertToCurrency(FPERSIONALREILEF) + "] : Personal Relief [" + ConvertToCurrency(obj.PERSONALREILEF) + "] * 12 ");
                Sb.Append("\r\nAnnual Job Title             [" + ConvertToCurrency(FFUNCTION) + "] : Full Job Title [" + ConvertToCurrency(500000) + "] * Month [" + nNumOfMonth + "]");
                Sb.Append("\r\nAnnual Job Title for Bonus   [" + ConvertToCurrency(FFUNCTIONFORBONUS) + "] : Job Title For Bonus [" + ConvertToCurrency(INDO_FUNCTION_FOR_BONUS) + "] * Month [" + nNumOfMonth + "]");
                Sb.Append("\r\nAnnual Jamsostek EE          [" + ConvertToCurrency(FJAMSOSEE) + "] : Jamsostek EE [" + ConvertToCurrency(Math.Abs(INDO_JAMSOS_EE)) + "] * Month [" + nNumOfMonth + "]");
                Sb.Append("\r\nAnnual Jaminan Pension EE    [" + ConvertToCurrency(FJPEE) + "] : Jaminan Pension EE [" + ConvertToCurrency(Math.Abs(INDO_JP_EE)) + "] * Month [" + nNumOfMonth + "]");
            }

            // With NONJAMSOSEE set and BONUSWAGES at 0, JHT and JP are not deducted. This runs
            // after the log lines above, so those lines still show the annualised amounts.
            if (CUST_NO_JAMSOSEE == "NONJAMSOSEE")
            {
                if (BONUSWAGES == 0)
                {
                    FJAMSOSEE = 0;
                    FJPEE = 0;

                }
            }

            if (bIsNotLoop)
            {
                Sb.Append("\r\nGross after bonus [" + ConvertToCurrency(FINCOMEBONUS - FPERSIONALREILEF - FFUNCTION - FJAMSOSEE - FJPEE + FFUNCTIONFORBONUS + (COMPUTE_BONUSWAGES - INDO_FUNCTION_FOR_BONUS)) + "] : (Annual Tax Wages [" + ConvertToCurrency(FINCOMEBONUS) + "] - Annual Personal Relief [" + ConvertToCurrency(FPERSIONALREILEF) + "] - Annual Job Title [" + ConvertToCurrency(FFUNCTION) + "] - Annual Jamsostek EE [" + ConvertToCurrency(FJAMSOSEE) + "] + Annual Job Title for Bonus [" + ConvertToCurrency(FFUNCTIONFORBONUS) + "])");
                Sb.Append(" +(Bonus Wage [" + ConvertToCurrency(COMPUTE_BONUSWAGES) + "] - Function For Bonus [" + ConvertToCurrency(INDO_FUNCTION_FOR_BONUS) + "])");
            }

            // FFUNCTION already contains the bonus job title, so adding FFUNCTIONFORBONUS back
            // leaves only INDO_FUNCTION deducted twelve times. The bonus then enters net of its
            // own job title.
            FINCOMETAX = FINCOMEBONUS - FPERSIONALREILEF - FFUNCTION - FJAMSOSEE - FJPEE + FFUNCTIONFORBONUS + (COMPUTE_BONUSWAGES - INDO_FUNCTION_FOR_BONUS);


            // Example: 150,000,500 rounds down to 150,000,000.
            FINCOMETAX = Math.Floor(FINCOMETAX / 1000) * 1000;

            if (bIsNotLoop)
            {
                Sb.Append("\r\nGross after bonus (round down to thousand) [" + ConvertToCurrency(FINCOMETAX) + "]");
                Sb.Append("\r\nGross before bonus [" + ConvertToCurrency(FINCOMETAX - BONUSWAGES + INDO_FUNCTION_FOR_BONUS) + "] : Yearly Taxable Income include Bonus[" + ConvertToCurrency(FINCOMETAX) + "] - Bonus Wage [" + ConvertToCurrency(BONUSWAGES) + "] + Job Title For Bonus [" + ConvertToCurrency(INDO_FUNCTION_FOR_BONUS) + "]");
            }
            // Income without the bonus removes the BONUSWAGES field, not the COMPUTE_BONUSWAGES
            // argument, and restores the bonus job title. Example: 150,000,000 with a 20,000,000
            // bonus and a 500,000 bonus job title gives 130,500,000.
            FNONTAXINCOMEBONUS = FINCOMETAX - BONUSWAGES + INDO_FUNCTION_FOR_BONUS;
            FNONTAXINCOMEBONUS = Math.Floor(FNONTAXINCOMEBONUS / 1000) * 1000;
            if (bIsNotLoop)
            {
                Sb.Append("\r\nGross before bonus (round down to thousand) [" + ConvertToCurrency(FNONTAXINCOMEBONUS) + "]");
                Sb.Append("\r\n-----------------");
                Sb.Append("\r\nTAX INCLUDE BONUS");
                Sb.Append("\r\n-----------------");
            }
            FBONUSINCOME = CalculateIncomeTax(FINCOMETAX, obj.dt, obj.dtNewTax, obj.NK_NO, bIsNotLoop);

            if (bIsNotLoop)
            {
                Sb.Append("\r\n-----------------");
                Sb.Append("\r\nTAX EXCLUDE BONUS");
                Sb.Append("\r\n-----------------");
            }

            FBONUSEXCLUDE = CalculateIncomeTax(FNONTAXINCOMEBONUS, obj.dt, obj.dtNewTax, obj.NK_NO, bIsNotLoop);
            // The bonus tax is the increase that the bonus causes in the annual figure returned by
            // CalculateIncomeTax.
            FTAX = FBONUSINCOME - FBONUSEXCLUDE;
            if (bIsNotLoop)
            {
                Sb.Append("\r\nIncome tax for bonus [" + ConvertToCurrency(FTAX) + "] =  Tax For Bonus[" + ConvertToCurrency(FBONUSINCOME) + "] - Tax For End Month [" + ConvertToCurrency(FBONUSEXCLUDE) + "]");
            }
            // A month count of 0 annualises salary to 0, and the computed result is thrown away
            // here after it has been logged.
            if (nNumOfMonth == 0)
            {
                FTAX = 0;
            }

            // Option to Pay Tax 20% 
            if ( INCOME_TAX_NO.Trim() == string.Empty)
            {
                if (bIsNotLoop)
                {
                    Sb.Append("\r\nDo not have Income Tax Number [YES]");
                    Sb.Append("\r\nINCO [" + ConvertToCurrency(FTAX + FTAX * 20 / 100) + "] = INCO [" + ConvertToCurrency(FTAX) + "] + (INCO * 20/100)[" + ConvertToCurrency(FTAX * 20 / 100) + "]");
                }
                // Example: a bonus tax of 1,000,000 becomes 1,200,000.
                FTAX += FTAX * 20 / 100;
            }

            // AwayFromZero turns 12,344.5 into 12,345, where default banker's rounding would give
            // 12,344.
            FTAX = Math.Round(FTAX, 0, MidpointRounding.AwayFromZero);
            return FTAX;
        }

        /// <summary>
        /// Creates or updates the pay transaction row for allowance CODE for this employee, period,
        /// cycle and trial flag. It stores AMOUNT unless a formula script yields a non-zero value.
        /// It throws when CODE is not defined for the period's year, taken from the first four
        /// characters of PERIOD.
        /// </summary>
        public void AppendPayTrxAllowance(string CODE, double AMOUNT)
        {
            _ALLOWNCE objAllow = new _ALLOWNCE(CONNECTIONS, TRANSACTIONS);

            _P_DTRXAW objP_DTrxAW = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            // SM is a shared field, and each call replaces it with a script engine on the same
            // connection and transaction.
            this.SM = new SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);


            if (objAllow.LoadByKey(CODE, PERIOD.Substring(0, 4)))
            {
                // The lookup uses the trimmed CODE, while PAYCODE below stores CODE as given.
                // IsTaxAlloance passes an already trimmed code.
                if (!objP_DTrxAW.LoadByKey(PERIOD, CYCLE, EMPCODE, CODE.Trim(), TRIAL_RAN))
                {
                    // A new row gets NO = -1 and the run's currency. An existing row keeps its ID,
                    // NO and currency, because those lines assign each field to itself.
                    objP_DTrxAW.AddNew();
                    objP_DTrxAW.NO = -1;
                    objP_DTrxAW.FCURR_CODE = FCURR_CODE;
                }
                else
                {
                    objP_DTrxAW.ID = objP_DTrxAW.ID;
                    objP_DTrxAW.NO = objP_DTrxAW.NO;
                    objP_DTrxAW.FCURR_CODE = objP_DTrxAW.FCURR_CODE;
                }

                objP_DTrxAW.PERIOD = PERIOD;
                objP_DTrxAW.CYCLE = CYCLE;
                objP_DTrxAW.EMPCODE = EMPCODE;
                objP_DTrxAW.PAYCODE = CODE;
                objP_DTrxAW.AMT_EE = AMOUNT;
                objP_DTrxAW.FREQUENCY = objP_DTrxAW.FREQUENCY;
                objP_DTrxAW.RATE = objP_DTrxAW.RATE;
                objP_DTrxAW.DESCR = objAllow.DESC;
                objP_DTrxAW.COMPANY = _COMPANYCODE;
                objP_DTrxAW.DEPARTMENT = _DEPARTMENT;
                objP_DTrxAW.CATEGORY = _CATEGORY;
                objP_DTrxAW.COSTCENTER = _COSTCENTER;
                objP_DTrxAW.FCURR_CODE = objP_DTrxAW.FCURR_CODE;
                objP_DTrxAW.BATCH_GROUP = this.BATCH_GROUP;
                if (TRIAL_RUN) objP_DTrxAW.TRIAL_RUN = "T"; else objP_DTrxAW.TRIAL_RUN = "F";

                // Both branches of _RELOADBASIC pick the amount the same way. A script run uses
                // the formula value for CODE when it is non-zero, and otherwise AMOUNT is used.
                if (_RELOADBASIC)
                {
                    if (_SCRIPT_RUN)
                    {
                        if (SM.GetValueFromFormulaCode(CODE, EMPCODE, PERIOD, CYCLE) != 0)
                            objP_DTrxAW.AMT_EE = SM.GetValueFromFormulaCode(CODE, EMPCODE, PERIOD, CYCLE);
                        else
                            objP_DTrxAW.AMT_EE = AMOUNT;
                    }
                    else
                    {
                        objP_DTrxAW.AMT_EE = AMOUNT;
                    }
                }
                else
                {
                    if (_SCRIPT_RUN)
                    {
                        if (SM.GetValueFromFormulaCode(CODE, EMPCODE, PERIOD, CYCLE) != 0)
                            objP_DTrxAW.AMT_EE = SM.GetValueFromFormulaCode(CODE, EMPCODE, PERIOD, CYCLE);
                        else
                            objP_DTrxAW.AMT_EE = AMOUNT;
                    }
                    else
                    {
                        { objP_DTrxAW.AMT_EE = AMOUNT; }
                    }
                }

                // The exchange rate is 1 when the row has no currency or has the same currency as
                // the run; otherwise the stored rate is kept.
                if (string.IsNullOrEmpty(objP_DTrxAW.FCURR_CODE))
                    objP_DTrxAW.EXCHANGE_RATE = 1;
                else if (this.FCURR_CODE.Trim() == objP_DTrxAW.FCURR_CODE.Trim())
                    objP_DTrxAW.EXCHANGE_RATE = 1;
                else
                    objP_DTrxAW.EXCHANGE_RATE = objP_DTrxAW.EXCHANGE_RATE;
                objP_DTrxAW.CPFREFERENCE = _EMPLOYER_CPF_REF;


                lib = new Lib.Library();
                // The amount goes through Library.FltRound at 8 and then 2 decimals before saving.
                // lib is a shared field that is replaced here.
                objP_DTrxAW.AMT_EE = lib.FltRound(lib.FltRound(objP_DTrxAW.AMT_EE, 8), 2);
                objP_DTrxAW.Save();
                objAllow = null;
                objP_DTrxAW = null;
            }
            else
            {
                // If CODE cannot be found for the year, the method aborts with an exception and
                // nothing is saved.
                throw new Exception("Unable to load TFUND/INCORECO allowance code for year " + PERIOD.Substring(0, 4));
            }
        }

        #endregion
        #region Public Method

        #region Public Property

        /// <summary>
        /// These are plain get/set wrappers over backing fields. CalculateBonusTax reads
        /// INDO_FUNCTION, INDO_FUNCTION_FOR_BONUS, INDO_JAMSOS_EE and INDO_JP_EE.
        /// IncomeTaxCalculation sets INDO_BONUSWAGES and reads INDO_CALCULATE_INCOME.
        /// </summary>
        public double INDO_BONUSWAGES
        {
            get { return _INDO_BONUSWAGES; }
            set { _INDO_BONUSWAGES = value; }
        }
        public double INDO_BASE_SALARY
        {
            get { return _INDO_BASE_SALARY; }
            set { _INDO_BASE_SALARY = value; }
        }
        public double INDO_JAMSOS_EE
        {
            get { return _INDO_JAMSOS_EE; }
            set { _INDO_JAMSOS_EE = value; }
        }
        public double INDO_JAMSOS_ER
        {
            get { return _INDO_JAMSOS_ER; }
            set { _INDO_JAMSOS_ER = value; }
        }
        public double INDO_JST
        {
            get { return _INDO_JST; }
            set { _INDO_JST = value; }
        }
        public double INDO_FUNCTION
        {
            get { return _INDO_FUNCTION; }
            set { _INDO_FUNCTION = value; }
        }
        public double INDO_FUNCTION_FOR_BONUS
        {
            get { return _INDO_FUNCTION_FOR_BONUS; }
            set { _INDO_FUNCTION_FOR_BONUS = value; }
        }
        public double INDO_JAMSOSTEK
        {
            get { return _INDO_JAMSOSTEK; }
            set { _INDO_JAMSOSTEK = value; }
        }
        public double INDO_INCOME_TAX
        {
            get { return _INDO_INCOME_TAX; }
            set { _INDO_INCOME_TAX = value; }
        }
        public double INDO_CALCULATE_INCOME
        {
            get { return _INDO_CALCULATE_INCOME; }
            set { _INDO_CALCULATE_INCOME = value; }
        }
        public double INDO_GROSS_WAGE
        {
            get { return _INDO_GROSS_WAGE; }
            set { _INDO_GROSS_WAGE = value; }
        }
        public double INDO_JP_EE
        {
            get { return _INDO_JP_EE; }
            set { _INDO_JP_EE = value; }
        }
        public double INDO_JP_ER
        {
            get { return _INDO_JP_ER; }
            set { _INDO_JP_ER = value; }
        }

        /// <summary>
        /// Sb collects the tax trace, and the tax methods here append to it without a null check,
        /// so a null builder makes them throw.
        /// </summary>
        public StringBuilder Sb
        {
            get { return sb; }
            set { sb = value; }
        }
        public StringBuilder SbTaxWages
        {
            get { return sbTaxWages; }
            set { sbTaxWages = value; }
        }
        public StringBuilder SbTaxCal
        {
            get { return _sbTaxCal; }
            set { _sbTaxCal = value; }
        }
        #endregion
        /// <summary>
        /// The DecimalPlace argument is overwritten with 0, so this overload formats with no
        /// decimals, like the other one. The conversion to decimal throws on NaN or infinity.
        /// </summary>
        private string ConvertToCurrency(double d, int DecimalPlace)
        {
            DecimalPlace = 0;
            return string.Format("{0:n" + DecimalPlace + "}", Convert.ToDecimal(d));
        }
        /// <summary>
        /// The n0 format uses the current culture's group separator and rounds off any fraction, so
        /// 1234567.6 shows as 1,234,568 under an English culture.
        /// </summary>
        private string ConvertToCurrency(double d)
        {
            return string.Format("{0:n0}", d);
        }
        /// <summary>
        /// Returns the monthly share of the grossed-up tax for an annual taxable income, using the
        /// same bands as the year-to-date gross-up. Example: 300,000,000 over 12 months gives
        /// ((300,000,000 - 217,500,000) * 25 / 75 + 32,500,000) / 12 = 5,000,000. Zero or negative
        /// income is not clamped, and a nummonth of 0 yields an infinite or NaN double instead of
        /// an exception.
        /// </summary>
        private double GetTaxEq(double PKP_Yearly, double nummonth)
        {
            double xxxx = 0;

            if (PKP_Yearly <= 47500000)
                xxxx = (PKP_Yearly * 5d / 95d);
            else if (PKP_Yearly > 47500000 && PKP_Yearly <= 217500000)
                xxxx = ((PKP_Yearly - 47500000) * 15f / 85f) + 2500000;
            else if ((PKP_Yearly > 217500000 && PKP_Yearly <= 405000000))
                xxxx = ((PKP_Yearly - 217500000) * 25f / 75f) + 32500000;
            else
                xxxx = ((PKP_Yearly - 405000000) * 30f / 70f) + 95000000;
            xxxx = xxxx / nummonth;
            xxxx = Math.Round(xxxx, 0, MidpointRounding.AwayFromZero);

            return xxxx;
        }

        /// <summary>
        /// Returns true when the employee's first allowance with tax exempt code T is in force for
        /// the run month, counted as year * 12 + month. Finding that allowance already writes
        /// TaxOnTax to it through AppendPayTrxAllowance before any dates are checked, so the row is
        /// saved even when false is returned.
        /// </summary>
        private bool IsTaxAlloance(double TaxOnTax)
        {
            int EMPYEAR, EMPMONTH, EMPDATE;
            int ENDYEAR, ENDMONTH, ENDDATE;

            int MONTHDIFF, MONTHDIFF2, ENDMONTHDIFF, ENDMONTHDIFF2;
            bool IsTax = false;
            bool fil = false;

            _EMP_ALW oEmpAllowance = new _EMP_ALW(CONNECTIONS, TRANSACTIONS);
            _ALLOWNCE oAllow = new _ALLOWNCE(CONNECTIONS, TRANSACTIONS);

            oEmpAllowance.ClearDataSet();
            // Rows are read in the order LoadByKeyStartDate returns them, and the multi-currency
            // setting is passed through. oAllow is reused for each allowance code.
            if (oEmpAllowance.LoadByKeyStartDate(EMPCODE, Com.PERIODSTARTDATE, (IS_MULTI_CURRENCY == "MULTI" ? true : false)))
            {
                oEmpAllowance.Rewind();
                for (int i = 0; i < oEmpAllowance.RowCount; i++)
                {
                    // The scan stops at the first row that belongs to another employee.
                    if (oEmpAllowance.EMP_NO.Trim() != EMPCODE.Trim())
                        break;
                    oAllow.LoadByKey(oEmpAllowance.ALLOW_CODE.Trim(), PERIOD.Substring(0, 4));
                    // Only the first definition with code T counts, and the break leaves fil set
                    // for the date check.
                    for (int j = 0; j < oAllow.RowCount; j++)
                    {
                        if (oAllow.TAX_EXEMPT_CODE == "T")
                        {
                            fil = true;
                            AppendPayTrxAllowance(oEmpAllowance.ALLOW_CODE.Trim(), TaxOnTax);
                            break;

                        }
                        oAllow.MoveNext();
                    }
                    // Once fil is set, only that row's dates are checked and the loop ends.
                    // Employee allowances before the first tax-exempt match are skipped.
                    if (fil == false)
                    {
                        oAllow.ClearDataSet();
                        oEmpAllowance.MoveNext();
                        continue;
                    }
                    
                    // These month indices from the START and END fields are used only when EFFDATE
                    // is unset.
                    ENDMONTHDIFF = oEmpAllowance.START_MTH + oEmpAllowance.START_YEAR * 12;
			
                    ENDMONTHDIFF2 = oEmpAllowance.END_MTH + oEmpAllowance.END_YEAR * 12;

                    MONTHDIFF = NMONTH + NYEAR * 12;

                    // An EFFDATE after the sentinel date means the real effective dates are used.
                    // An unset end date is replaced by December of year 2999, which keeps the
                    // range open.
                    if (oEmpAllowance.EFFDATE > DateTime.Parse("01/01/1900"))
                    {

                        EMPYEAR = oEmpAllowance.EFFDATE.Year;
                        EMPMONTH = oEmpAllowance.EFFDATE.Month;
                        EMPDATE = oEmpAllowance.EFFDATE.Day;

                        if (oEmpAllowance.ENDDATE > DateTime.Parse("01/01/1900"))
                        {
                            ENDYEAR = oEmpAllowance.ENDDATE.Year;
                            ENDMONTH = oEmpAllowance.ENDDATE.Month;
                            ENDDATE = oEmpAllowance.ENDDATE.Day;
                        }
                        else
                        {
                            ENDYEAR = 2999;
                            ENDMONTH = 12;
                        }

                        MONTHDIFF2 = EMPYEAR * 12 + EMPMONTH;
			
                        ENDMONTHDIFF2 = ENDYEAR * 12 + ENDMONTH;
			
                        // The range is inclusive at both ends, so an allowance that starts and
                        // ends in the run month counts.
                        if (MONTHDIFF >= MONTHDIFF2 && MONTHDIFF <= ENDMONTHDIFF2)
                        {
                            IsTax = true;
                            break;
                        }
                        else
                        {
                            IsTax = false;
                        }
                    }
                    else
                    {
                        // Without dates, a start and end that are both zero, or both equal to the
                        // fixed index in the code, count as always in force. Otherwise the run
                        // month must lie between the stored start and end months.
                        if (ENDMONTHDIFF == 22801 && ENDMONTHDIFF2 == 22801 || (ENDMONTHDIFF == 0 && ENDMONTHDIFF2 == 0))
                        {
                            IsTax = true;
                            break;
                        }
                        else if (MONTHDIFF >= ENDMONTHDIFF && MONTHDIFF <= ENDMONTHDIFF2)
                        {
                            IsTax = true;
                            break;
                        }
                    }
                    // Whatever the date outcome, the loop ends after the first matched allowance,
                    // so later allowances are never examined.
                    oEmpAllowance.MoveNext();
                    break;
                }
            }
            return IsTax;

        }

        /// <summary>
        /// Returns this run's INCO. In the end-of-month cycle E, that is the normal tax plus the
        /// bonus tax when BONUSWAGES is positive; in any other cycle it is 0.
        /// </summary>
        protected double IncomeTaxCalculation(INDONESIA_OBJ obj, bool bIsNotLoop)
        {
            if (BONUSWAGES > 0)
            {
                obj.NTOTALBONUSWAGES = BONUSWAGES;
                INDO_BONUSWAGES = BONUSWAGES;
                if (CYCLE == "E")
                {
                    double NBONUS = 0;
                    if (bIsNotLoop)
                    {
                        Sb.Append("\r\n--------------------------------");
                        Sb.Append("\r\nNORMAL TAX CALCULATION");
                        Sb.Append("\r\n--------------------------------");
                    }

                    // The normal tax is computed first and logged as the end-month tax before the
                    // bonus part is added.
                    INCO = CalculateNormalTax(obj, INDO_CALCULATE_INCOME, bIsNotLoop);

                    if (bIsNotLoop)
                    {
                        Sb.Append("\r\nTax For End Month Cycle [" + ConvertToCurrency(INCO) + "]");
                        Sb.Append("\r\n--------------------------------");
                    }

                    // CalculateBonusTax reads the BONUSWAGES field, so the reset below must stay
                    // after this call.
                    NBONUS = CalculateBonusTax(obj, INDO_CALCULATE_INCOME, INDO_BONUSWAGES, bIsNotLoop);

                    if (bIsNotLoop)
                    {
                        Sb.Append("\r\nTax For Bonus Cycle [" + ConvertToCurrency(NBONUS) + "]");
                        Sb.Append("\r\nFinal Tax Amount (INCO) [" + ConvertToCurrency(INCO + NBONUS) + "]: Tax For End Month Cycle [" + ConvertToCurrency(INCO) + "] + Tax For Bonus Cycle [" + ConvertToCurrency(NBONUS) + "]");
                    }

                    INCO += NBONUS;
                }
                else
                {
                    INCO = 0;
                }

                // Clearing the bonus means a repeated call in the same run takes the no-bonus
                // branch and returns only the normal tax.
                obj.NTOTALBONUSWAGES = 0;
                BONUSWAGES = 0;
            }
            else
            {
                INCO = 0;
                if (CYCLE == "E")
                {
                    if (bIsNotLoop)
                    {
                        Sb.Append("\r\n--------------------------------");
                        Sb.Append("\r\nNORMAL TAX CALCULATION");
                        Sb.Append("\r\n--------------------------------");
                    }

                    INCO = CalculateNormalTax(obj, INDO_CALCULATE_INCOME, bIsNotLoop);

                    if (bIsNotLoop)
                    {
                        Sb.Append("\r\nFinal Tax Amount (INCO) [" + ConvertToCurrency(INCO) + "]");
                    }
                }
            }

            return INCO;
        }
        #endregion
    }
}
