using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class EmsDetailCareerItem
    {
        [DataMember]
        public int AnnualAmt { get; set; }

        [DataMember]
        public int AnnualIncPer { get; set; }

        [DataMember]
        public string Classification { get; set; } = string.Empty;

        [DataMember]
        public string Code { get; set; } = string.Empty;

        [DataMember]
        public string CompanyCode { get; set; } = string.Empty;

        [DataMember]
        public DateTime CreationDate { get; set; }

        [DataMember]
        public string EmpNo { get; set; } = string.Empty;

        [DataMember]
        public DateTime IncrementReviewDate { get; set; }

        [DataMember]
        public string Isdelete { get; set; } = string.Empty;

        [DataMember]
        public DateTime LastupdateDate { get; set; }

        [DataMember]
        public DateTime NextincrementDate { get; set; }

        [DataMember]
        public int Nvc { get; set; }

        [DataMember]
        public int NvcAccum { get; set; }

        [DataMember]
        public int NvcMax { get; set; }

        [DataMember]
        public int NvcPercent { get; set; }

        [DataMember]
        public DateTime PayeffectiveDate { get; set; }

        [DataMember]
        public string PayGroup { get; set; } = string.Empty;

        [DataMember]
        public int Percent { get; set; }

        [DataMember]
        public DateTime ProgressionDate { get; set; }

        [DataMember]
        public string SalarRange { get; set; } = string.Empty;
    }
}
