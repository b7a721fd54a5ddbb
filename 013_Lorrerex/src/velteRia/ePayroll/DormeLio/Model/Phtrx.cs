using Lorrerex.eSolution.ePayroll.DormeLio.Core;

namespace Lorrerex.eSolution.ePayroll.DormeLio.Model
{
    /// <summary>
    /// Payhead transaction value for each employee 
    /// </summary>
    public class Phtrx : BaseEntity
    {
        /// <summary>
        /// Employee Code
        /// </summary>
        public string EMPCODE { get; set; }

        /// <summary>
        /// Adjustment Code
        /// </summary>
        public string PAYCODE { get; set; }

        /// <summary>
        /// Adjustment payment amount information for employees
        /// </summary>
        public decimal? AMT_EE { get; set; }

        /// <summary>
        /// Adjustment payment amount information for employer
        /// </summary>
        public decimal? AMT_ER { get; set; }

        /// <summary>
        /// Payroll process period "YYYYMM"
        /// </summary>
        public string PERIOD { get; set; }

        /// <summary>
        /// Payroll process cycle "A, B, F, 1, 2, 3"
        /// </summary>
        public string CYCLE { get; set; }

        /// <summary>
        /// Adjustment payment rate information for employees
        /// </summary>
        public decimal? RATE { get; set; }
    }
}
