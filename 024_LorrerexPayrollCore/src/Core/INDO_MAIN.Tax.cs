using System;

namespace Lorrerex.PayrollCore.Core
{
    /// <summary>
    /// The Indonesian settings the pieces read and hand on to INDO_COMPUTATION (PPh21 income tax,
    /// BPJS/Jamsostek): the pay profile's customisation codes, the employee's tax refund and
    /// retirement date, and the tax run options. Declared as INDO_COMPUTATION declares the same
    /// members, which it receives from here.
    /// </summary>
    public partial class INDO_MAIN
    {
        string _LOGIN_USER;
        string _ISFULL_BASIC;
        string _CUST_INCO_JST;
        string _CUST_JOB_TITLE;
        string _CUST_JKK_JHT_JKM;

        public string REASON_TERMINATE_CODE
        {
            get { return _REASON_TERMINATE_CODE; }
            set { _REASON_TERMINATE_CODE = value; }
        }

        /// <summary>
        /// The employee's TAX_REFUND; forced to "Y" when the profile's TAX_REFUND (SysTaxRefund)
        /// is blank.
        /// </summary>
        public string TaxRefund = string.Empty;
        public string SysTaxRefund = string.Empty;
        public DateTime RetiredAgeDate = new DateTime();
        public string IncoByMonthly = "";
        public string AdjustIncome = "F";
        bool IsBonusIsZeroAmount = false;

        /// <summary>
        /// Yearly routine income under which no income tax is due (customer exemption); 0 means
        /// none.
        /// </summary>
        public double dExemptedAmount = 0;
        /// <summary>
        /// "1" when the 2024 income tax rates apply (E_SETUP0 ePayroll income_tax_rate_2024, from
        /// the year 2024 on); read for each employee in EntryPoint2.
        /// </summary>
        public String IsUse2024Rate = string.Empty;
        /// <summary>
        /// Rounding of the taxable income: 1 and 3 round to whole units, 2 drops the fraction,
        /// 0 rounds down to the thousand.
        /// </summary>
        public int TaxableIncomeRoundingOff = 0;
        /// <summary>
        /// Set by the modify pages on a fund change when the income tax is to be worked out again.
        /// </summary>
        public bool IsRecalcuateInco = false;
    }
}
