/*
 * Holds one year-to-date row per employee. The constructor sets EMPCODE and DESC to empty strings,
 * so filler rows carry no null text and their amounts stay null.
 */
namespace Lorrerex.eSolution.ePayroll.Reports.Payslip
{
    public class PayslipYTD : IPayslipItem
    {
        public PayslipYTD()
        {
                EMPCODE= string.Empty;
                DESC= string.Empty;
        }
        public int ID { get; set; }
        public string EMPCODE { get; set; }
        public string DESC { get; set; }
        public decimal? CURRENT { get; set; }
        public decimal? YEARLY { get; set; }
        public decimal? BALANCE { get; set; }

    }
}
