using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class TERMINATION_OBJ
    {
        [DataMember]
        public double AGE { get; set; }

        [DataMember]
        public string COUNTRY { get; set; } = string.Empty;

        [DataMember]
        public string EMP_NO { get; set; } = string.Empty;

        [DataMember]
        public bool IS_TORMENEX_APPLICATION { get; set; }

        [DataMember]
        public DateTime LAST_PAYMENT_DATE { get; set; }

        [DataMember]
        public string NOTICE_PRD { get; set; } = string.Empty;

        [DataMember]
        public string PERIOD { get; set; } = string.Empty;

        [DataMember]
        public string REASON_TERMINATE_CODE { get; set; } = string.Empty;

        [DataMember]
        public string SERVICE_YEAR { get; set; } = string.Empty;

        [DataMember]
        public string SubReasonTerminationCode1 { get; set; } = string.Empty;

        [DataMember]
        public DateTime TERMINATION_DATE { get; set; }
    }
}
