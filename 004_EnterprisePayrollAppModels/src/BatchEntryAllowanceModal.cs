/*
 * Holds one allowance entry in a batch: the contract, the pay code, an optional frequency, a rate
 * and an amount.
 */
namespace Enterprise.PayrollApp.Models
{
    public class BatchEntryAllowanceModal
    {
        public int ContractId { get; set; } 
        public int PayCodeId { get; set; }
        public double? Frequency { get; set; }
        public double Rate { get; set; }
        public double Amount { get; set; }
    }
}
