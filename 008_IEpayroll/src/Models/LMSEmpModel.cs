/*
 * Holds one employee's survey source data. Termination, hire and PR_APPROVE_DATE dates and the
 * days worked per week are nullable, so they may be absent, whereas DOB is a plain DateTime that
 * is DateTime.MinValue when never set.
 */
using IEpayroll.Common;
using System;

namespace IEpayroll.Models
{
    public class LMSEmpModel
    {
        public string EMP_NO { get; set; }

        public string EMP_NAME { get; set; }

        public string FUND_LEVY { get; set; }

        public DateTime? TERMINATION_DATE { get; set; }

        public DateTime? HIRED_DATE { get; set; }

        public string REASON_TERMINATE_CODE { get; set; }

        public string UEN { get; set; }

        public string OCCUPATION_CODE { get; set; }

        public string EDUCATION_CODE { get; set; }

        public string NEW_IC { get; set; }

        public string SEX { get; set; }

        public double? DAY_WORK_PERWEEK { get; set; }

        public DateTime DOB { get; set; }

        public DateTime? PR_APPROVE_DATE { get; set; }
    }
}
