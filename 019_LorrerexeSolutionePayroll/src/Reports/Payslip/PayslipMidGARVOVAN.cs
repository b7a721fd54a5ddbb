using FlexCel.Report;
using WarningFlexCelError = FlexCel.Core.WarningFlexCelError;

namespace Lorrerex.eSolution.ePayroll.Reports.Payslip
{
    /// <summary>
    /// One pay item line on a GARVOVAN payslip. PAGE places the line on its page.
    /// </summary>
    public class PayslipMidGARVOVAN : IPayslipItem
    {
        /// <summary>
        /// The string fields start empty so they are never null when a row leaves them unset.
        /// </summary>
        public PayslipMidGARVOVAN()
        {
            EMPCODE = string.Empty;
            TRANSTYPE = string.Empty;
            DESC = string.Empty;
            DP1 = string.Empty;
        }

        public int ID { get; set; }

        public string EMPCODE { get; set; }

        public string TRANSTYPE { get; set; }

        public string DESC { get; set; }

        public string DP1 { get; set; }

        public decimal AMT { get; set; }

        public int PAGE { get; set; }
    }
}
