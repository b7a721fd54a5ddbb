/*
 * SDF rate for each company: a percent, a salary maximum and a minimum contribution, effective
 * from a date, with row version bytes.
 */
namespace Enterprise.PayrollApp.Models.UDFResultModal
{
	public class fnGetSDFSGP_RESULT
	{
		public Guid COM_ID { get; set; }
		public decimal PERCENT { get; set; }
		public decimal MAX_SALARY { get; set; }
		public decimal MIN_CONTRIBUTION { get; set; }
        public DateTimeOffset EFFECTIVE_DATE { get; set; }
        public byte[] ROW_VERSION { get; set; }
    }
}
