using System;
using Lorrerex.eSolution.ePayroll.DormeLio.Core;

namespace Lorrerex.eSolution.ePayroll.DormeLio.Model
{
    /// <summary>
    /// Employee information model class 
    /// </summary>
    public class Employee:BaseEntity
    {
        /// <summary>
        /// Employee Number
        /// </summary>
        public string EMP_NO { get; set; }

        /// <summary>
        /// Pay Type
        /// </summary>
        public string PAY_TYPE { get; set; }

        /// <summary>
        /// Occupation
        /// </summary>
        public string OCCUPATION { get; set; }

        /// <summary>
        /// Employee Name
        /// </summary>
        public string EMP_NAME { get; set; }

        /// <summary>
        /// Employee Section
        /// </summary>
        public string SECTION { get; set; }

        /// <summary>
        /// Category
        /// </summary>
        public string CATEGORY { get; set; }

        /// <summary>
        /// Job Grade
        /// </summary>
        public string JOB_GRADE { get; set; }

        /// <summary>
        /// Bank Account No
        /// </summary>
        public string BANK_AC_NO { get; set; }

        /// <summary>
        /// Bank Branch Code
        /// </summary>
        public string BANK_BRANCH_CODE { get; set; }

        /// <summary>
        /// Bank ID
        /// </summary>
        public string BANK_ID { get; set; }

        /// <summary>
        /// Hired Date
        /// </summary>
        public DateTime HIRED_DATE { get; set; }

        /// <summary>
        /// Terminated Date
        /// </summary>
        public DateTime? TERMINATION_DATE { get; set; }

        /// <summary>
        /// New Salary
        /// </summary>
        public decimal NEW_SALARY { get; set; }

        /// <summary>
        /// Old Salary
        /// </summary>
        public decimal OLD_SALARY { get; set; }
    }
}
