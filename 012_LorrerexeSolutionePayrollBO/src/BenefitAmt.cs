using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class BenefitAmt
    {
        [DataMember]
        public string BENEFIT { get; set; } = string.Empty;

        [DataMember]
        public string CHILD { get; set; } = string.Empty;

        [DataMember]
        public string COMPANYCODE { get; set; } = string.Empty;

        [DataMember]
        public string COURSE { get; set; } = string.Empty;

        [DataMember]
        public string DATE_TANGGAL { get; set; } = string.Empty;

        [DataMember]
        public string EMP_NO { get; set; } = string.Empty;

        [DataMember]
        public string OTHERS { get; set; } = string.Empty;

        [DataMember]
        public string PEMOTONG_NAME { get; set; } = string.Empty;

        [DataMember]
        public string PEMOTONG_NPWP { get; set; } = string.Empty;

        [DataMember]
        public string RICE { get; set; } = string.Empty;

        [DataMember]
        public string STRUCTURE { get; set; } = string.Empty;

        [DataMember]
        public string USER_ID { get; set; } = string.Empty;

        [DataMember]
        public string WIFE { get; set; } = string.Empty;

        [DataMember]
        public string YEARS { get; set; } = string.Empty;
    }
}
