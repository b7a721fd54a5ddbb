using System;
using Lorrerex.eSolution.ePayroll.DormeLio.Core;

namespace Lorrerex.eSolution.ePayroll.DormeLio.Model
{
    /// <summary>
    /// Worker movement information model class 
    /// </summary>
    public class WorkerMovement : BaseEntity
    {
        /// <summary>
        /// Employee Number
        /// </summary>
        public string EMP_NO { get; set; }

        /// <summary>
        /// Check In Date
        /// </summary>
        public DateTime? CHECK_IN_DATE { get; set; }

        /// <summary>
        /// Check Out Date
        /// </summary>
        public DateTime? CHECK_OUT_DATE { get; set; }

        /// <summary>
        /// Accommodation Address Code
        /// </summary>
        public string ACCOM_ADDR_CODE { get; set; }

        /// <summary>
        /// Accommodation Address
        /// </summary>
        public string ACCOM_ADDR { get; set; }

        /// <summary>
        /// Remark
        /// </summary>
        public string REMARK { get; set; }

        /// <summary>
        /// Occupation
        /// </summary>
        public string OCCUPATION { get; set; }

        /// <summary>
        /// Payroll Group
        /// </summary>
        public string PAY_GROUP { get; set; }

        /// <summary>
        /// Employee Name
        /// </summary>
        public string EMP_NAME { get; set; }

        /// <summary>
        /// Nationality
        /// </summary>
        public string NATIONALITY { get; set; }

        /// <summary>
        /// Work Permit
        /// </summary>
        public string WP { get; set; }

        /// <summary>
        /// Work Permit Expiry Date
        /// </summary>
        public DateTime? WP_EXPIRY { get; set; }

        /// <summary>
        /// Work Permit Issue Date
        /// </summary>
        public DateTime? WP_ISSUE_DATE { get; set; }

        /// <summary>
        /// Last Payment Date
        /// </summary>
        public DateTime? LAST_PAYMENT_DATE { get; set; }
    }
}
