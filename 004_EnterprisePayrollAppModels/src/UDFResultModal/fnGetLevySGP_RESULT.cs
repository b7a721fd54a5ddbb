/*
 * Levy rate row for each company and code, effective from a date offset, with an optional daily
 * rate and monthly maximum plus ROW_VERSION bytes.
 */
namespace Enterprise.PayrollApp.Models.UDFResultModal
{
	public class fnGetLevySGP_RESULT
	{
		public Guid COM_ID { get; set; }
        public string CODE { get; set; }
        public string DESCRIPTION { get; set; }
        public DateTimeOffset EFFECTIVE_DATE { get; set; }
        public decimal? DAILY_RATE { get; set; }
        public decimal? MAX_PER_MONTH { get; set; }
        public byte[] ROW_VERSION { get; set; }
    }
}
