/*
 * Pay item line for full GARVOVAN payslips that adds two transaction-type fields, both starting
 * empty rather than null.
 */
using FlexCel.Report;
using WarningFlexCelError = FlexCel.Core.WarningFlexCelError;

namespace Lorrerex.eSolution.ePayroll.Reports.Payslip
{
    public class PayslipMidFullGARVOVAN : PayslipMid
    {
        public PayslipMidFullGARVOVAN()
        {
            TRANSTYPE = string.Empty;
            TRANSTYPE2 = string.Empty;
        }

        public string TRANSTYPE { get; set; }
        public string TRANSTYPE2 { get; set; }
    }
}
