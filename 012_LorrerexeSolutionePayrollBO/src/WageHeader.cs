using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class WageHeader
    {
        [DataMember]
        public string Category { get; set; } = string.Empty;

        [DataMember]
        public string CodeType { get; set; } = string.Empty;

        [DataMember]
        public string DEPARTMENT { get; set; } = string.Empty;

        [DataMember]
        public List<WageDetails> DetailList { get; set; } = new List<WageDetails>();

        [DataMember]
        public string EDUCATION_CODE { get; set; } = string.Empty;

        [DataMember]
        public DateTime EFFECTIVE_DATE { get; set; }

        [DataMember]
        public string EMPLOYMENT_TYPE { get; set; } = string.Empty;

        [DataMember]
        public string EmpNo { get; set; } = string.Empty;

        [DataMember]
        public string FreeVar { get; set; } = string.Empty;

        [DataMember]
        public string FromPeriod { get; set; } = string.Empty;

        [DataMember]
        public DateTime INCRE_REVIEW_DATE { get; set; }

        [DataMember]
        public string JOB_GRADE { get; set; } = string.Empty;

        [DataMember]
        public OccuMap OccuMap { get; set; } = new OccuMap();

        [DataMember]
        public string OCCUPATION_CODE { get; set; } = string.Empty;

        [DataMember]
        public decimal ORI_SALARY { get; set; }

        [DataMember]
        public string PERFORMANCE_RATING { get; set; } = string.Empty;

        [DataMember]
        public Period PERIOD { get; set; } = new Period();

        [DataMember]
        public string PromoType { get; set; } = string.Empty;

        [DataMember]
        public string SCHEME { get; set; } = string.Empty;

        [DataMember]
        public string TIER { get; set; } = string.Empty;

        [DataMember]
        public string ToPeriod { get; set; } = string.Empty;

        [DataMember]
        public string WAGE_ID { get; set; } = string.Empty;

        [DataMember]
        public int WAGE_TYPE { get; set; }

        [DataMember]
        public string WORKGROUP { get; set; } = string.Empty;
    }
}
