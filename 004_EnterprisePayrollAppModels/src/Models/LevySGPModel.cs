/*
 * Levy entry holding a code, a description, and an optional daily rate and monthly maximum.
 */
namespace Enterprise.PayrollApp.Models.Models
{
    public class LevySGPModel
    {
        public string CODE { get; set; }
        public string DESCRIPTION { get; set; }       
        public decimal? DAILY_RATE { get; set; }
        public decimal? MAX_PER_MONTH { get; set; }
    }
}
