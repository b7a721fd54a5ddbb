using Lorrerex.eSolution.ePayroll.Reports.Payslip;

namespace Lorrerex.eSolution.ePayroll.Reports.PayslipCheckingReport
{
    /// <summary>
    /// The checking report's employee row: the payslip's employee row (code, name, sort-by
    /// descriptions), as PAYSLIPCHECKING_EMPLOYEE returns it.
    /// </summary>
    public class PayslipCheckingReportEmployee : PayslipEmployee
    {
    }

    /// <summary>
    /// The checking report's earnings and deductions row: the payslip's mid row, as
    /// PAYSLIPCHECKING_MID returns it.
    /// </summary>
    public class PayslipCheckingReportMid : PayslipMid
    {
    }
}
