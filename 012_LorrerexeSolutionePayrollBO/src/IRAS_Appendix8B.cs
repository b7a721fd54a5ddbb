/*
 * Holds one employee's share-plan gain records and two stored totals, and is reached through
 * EmployeePersonalParticular.appendix8B; nothing here sums the records or derives grossAmountGains
 * from price, market value and share count.
 */
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.BO
{
    public class Appendix8B
    {
        /// <summary>
        /// Null until a caller assigns a list, because it has no initializer.
        /// </summary>
        public List<EebrRecord> eebrRecords { get; set; }
        public decimal totalGrossAmountGainsAfter2003S101b { get; set; }
        public decimal totalGrossAmountGainsBefore2003S101g { get; set; }
    }

    public class EebrRecord
    {
        public int eebrId { get; set; }
        public string companyIdNumber { get; set; }
        public string companyName { get; set; }
        public string planType { get; set; }
        public string dateOfGrant { get; set; }
        public string dateOfExerciseOrVesting { get; set; }
        public decimal exercisePrice { get; set; }
        public decimal openMarketValuePerShare { get; set; }
        public decimal numberOfShares { get; set; }
        public decimal grossAmountGains { get; set; }
    }
}
