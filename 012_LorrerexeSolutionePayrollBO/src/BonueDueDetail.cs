using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    /// <summary>
    /// One bonus due (or next AWS) row with its employee's details, as the bonus due pages'
    /// GetDetailsByID hands it to the page (EmployeeBAL.GetBonusDueDetailsByID table 0); Json
    /// carries the pay rows of its table 1.
    /// </summary>
    [DataContract]
    public class BonueDueDetail
    {
        [DataMember]
        public int AUTOID { get; set; }

        [DataMember]
        public DateTime? AWS_DATE { get; set; }

        [DataMember]
        public decimal BONUS_DUE_AMT { get; set; }

        [DataMember]
        public DateTime? CONFIRM_ON_DATE { get; set; }

        [DataMember]
        public string DEPARTMENT_CODE { get; set; } = string.Empty;

        [DataMember]
        public string EDUCATION_CODE { get; set; } = string.Empty;

        [DataMember]
        public string EMP_NO { get; set; } = string.Empty;

        [DataMember]
        public string EMPLOYMENT_TYPE { get; set; } = string.Empty;

        [DataMember]
        public string GRADE { get; set; } = string.Empty;

        [DataMember]
        public DateTime? HIRED_DATE { get; set; }

        [DataMember]
        public string IS_PAYMENT { get; set; } = string.Empty;

        [DataMember]
        public string JOBGRADE { get; set; } = string.Empty;

        [DataMember]
        public string Json { get; set; } = string.Empty;

        [DataMember]
        public string NATIONAL_CODE { get; set; } = string.Empty;

        [DataMember]
        public string OCCUPATION { get; set; } = string.Empty;

        [DataMember]
        public decimal PB { get; set; }

        [DataMember]
        public string PERIOD { get; set; } = string.Empty;

        [DataMember]
        public decimal TOTAL_WAGE { get; set; }

        [DataMember]
        public int WORK_PAID_PERIOD { get; set; }
    }
}
