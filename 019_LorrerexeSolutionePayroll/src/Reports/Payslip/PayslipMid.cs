/*
 * Holds one payslip item line with two side-by-side entries, the second marked by the "2" suffix,
 * plus SEQ and PAGE numbers. The constructor starts every text field as an empty string rather
 * than null, so a row filled on one side still has non-null text on the other. Numeric fields stay
 * at zero until set. Amounts, hours, days and base salary are decimal, while RATE and RATE2 are
 * double.
 */
using System;

namespace Lorrerex.eSolution.ePayroll.Reports.Payslip
{
    public class PayslipMid : IPayslipItem
    {
        public PayslipMid()
            : base()
        {
            EMPCODE = string.Empty;
            DESC = string.Empty;
            DP1 = string.Empty;
            ITEMTYPE = string.Empty;
            FACTOR_UNIT = string.Empty;
            DESC2 = string.Empty;
            DP12 = string.Empty;
            ITEMTYPE2 = string.Empty;
            FACTOR_UNIT2 = string.Empty;
            DP2 = string.Empty;
        }
        public int ID { get; set; }
        public int SEQ { get; set; }
        public string EMPCODE { get; set; }
        public string DESC { get; set; }
        public decimal B_SALARY { get; set; }
        public decimal HOURS { get; set; }
        public decimal DAYS { get; set; }
        public double RATE { get; set; }
        public string DP1 { get; set; }
        public decimal AMT { get; set; }
        public string ITEMTYPE { get; set; }
        public string FACTOR_UNIT { get; set; }

        public string DESC2 { get; set; }
        public decimal B_SALARY2 { get; set; }
        public decimal HOURS2 { get; set; }
        public decimal DAYS2 { get; set; }
        public double RATE2 { get; set; }
        public string DP12 { get; set; }
        public decimal AMT2 { get; set; }
        public string ITEMTYPE2 { get; set; }
        public string FACTOR_UNIT2 { get; set; }
        public int PAGE { get; set; }
        public String DP2 { get; set; }
    }
}
