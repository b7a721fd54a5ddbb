/*
 * Holds one pay code and its frequency for a miscellaneous batch entry row.
 */
namespace Enterprise.PayrollApp.Models
{
    public class BatchEntryMiscDetailModal
    {
        public int PayCodeId { get; set; }
        public double Frequency { get; set; }
    }
}
