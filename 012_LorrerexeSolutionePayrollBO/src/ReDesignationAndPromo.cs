using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class ReDesignationAndPromo
    {
        [DataMember]
        public string APP_GRADE { get; set; } = string.Empty;

        [DataMember]
        public DateTime AWS_DATE { get; set; }

        [DataMember]
        public string CATEGORY { get; set; } = string.Empty;

        [DataMember]
        public decimal COMPUTE { get; set; }

        [DataMember]
        public string CpfAcNo { get; set; } = string.Empty;

        [DataMember]
        public string CPFLEVY { get; set; } = string.Empty;

        [DataMember]
        public string CST { get; set; } = string.Empty;

        [DataMember]
        public string DEP { get; set; } = string.Empty;

        [DataMember]
        public string DIV { get; set; } = string.Empty;

        [DataMember]
        public string EMP_NO { get; set; } = string.Empty;

        [DataMember]
        public string EMP_TYPE { get; set; } = string.Empty;

        [DataMember]
        public DateTime HIRED_DATE { get; set; }

        [DataMember]
        public string IC { get; set; } = string.Empty;

        [DataMember]
        public string IncomeTaxNo { get; set; } = string.Empty;

        [DataMember]
        public DateTime INCRE_REVIEW_DATE { get; set; }

        [DataMember]
        public string IS_AWS { get; set; } = string.Empty;

        [DataMember]
        public string IS_INCREMENT { get; set; } = string.Empty;

        [DataMember]
        public string IsChangedPayGroup { get; set; } = string.Empty;

        [DataMember]
        public string IsSemiMonth { get; set; } = string.Empty;

        [DataMember]
        public string JOB { get; set; } = string.Empty;

        [DataMember]
        public int MidMonthPercent { get; set; }

        [DataMember]
        public string MODIFY_BY { get; set; } = string.Empty;

        [DataMember]
        public DateTime MODIFY_DATE { get; set; }

        [DataMember]
        public string NEW_EMP_TYPE { get; set; } = string.Empty;

        [DataMember]
        public int NEW_ID { get; set; }

        [DataMember]
        public string New_Leave_Scheme { get; set; } = string.Empty;

        [DataMember]
        public decimal NEW_SAL { get; set; }

        [DataMember]
        public DateTime NEXT_AWS_DATE { get; set; }

        [DataMember]
        public DateTime NEXT_INCR_DATE { get; set; }

        [DataMember]
        public string OCU { get; set; } = string.Empty;

        [DataMember]
        public string OLD_CST { get; set; } = string.Empty;

        [DataMember]
        public string OLD_DEP { get; set; } = string.Empty;

        [DataMember]
        public int OLD_ID { get; set; }

        [DataMember]
        public string Old_Leave_Scheme { get; set; } = string.Empty;

        [DataMember]
        public string OLD_OCU { get; set; } = string.Empty;

        [DataMember]
        public string Pay_Group { get; set; } = string.Empty;

        [DataMember]
        public string PayType { get; set; } = string.Empty;

        [DataMember]
        public decimal PB_BONUS { get; set; }

        [DataMember]
        public Period PERIOD { get; set; } = new Period();

        [DataMember]
        public DateTime PR_APRR_DATE { get; set; }

        [DataMember]
        public string PRO { get; set; } = string.Empty;

        [DataMember]
        public DateTime PRO_DATE { get; set; }

        [DataMember]
        public string PROMO_TYPE { get; set; } = string.Empty;

        [DataMember]
        public string SCHEME { get; set; } = string.Empty;

        [DataMember]
        public string SEC { get; set; } = string.Empty;

        [DataMember]
        public string StoreEmail { get; set; } = string.Empty;

        [DataMember]
        public string WORKGROUP { get; set; } = string.Empty;
    }
}
