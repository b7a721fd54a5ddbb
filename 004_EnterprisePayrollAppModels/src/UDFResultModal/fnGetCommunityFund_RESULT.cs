/*
 * Community fund rate row for each company and code, covering the salary band from FROM_SALARY to
 * TO_SALARY with its RATE.
 */
namespace Enterprise.PayrollApp.Models.UDFResultModal
{
    public class fnGetCommunityFund_RESULT
    {
        public Guid COM_ID { get; set; }
        public string CODE { get; set; }
        public string DESCRIPTION { get; set; }
        public decimal FROM_SALARY { get; set; }
        public decimal TO_SALARY { get; set; }
        public decimal RATE { get; set; }
    }
}
