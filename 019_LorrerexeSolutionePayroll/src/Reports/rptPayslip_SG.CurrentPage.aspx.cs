/*
 * Adds a private two-member enum to the partial payslip report page.
 */
namespace Lorrerex.eSolution.ePayroll.Reports
{
    using Lorrerex.eSolution.ePayroll.Core;

    public partial class rptPayslip_SG : EPayrollBasePage
    {
        private enum CurrentPage
        {
            /// <summary>
            /// Payslip is 0 and PayslipCheckingReport is 1.
            /// </summary>
            Payslip,
            PayslipCheckingReport
        }
    }
}
