/*
 * Contract for payslip rows, where each implementer exposes a settable EMPCODE string.
 */
namespace Lorrerex.eSolution.ePayroll.Reports.Payslip
{
    public interface IPayslipItem
    {
        string EMPCODE { get; set; }
    }
}
