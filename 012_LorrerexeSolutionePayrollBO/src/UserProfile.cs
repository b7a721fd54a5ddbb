using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class UserProfile
    {
        [DataMember]
        public DateTime ACCESS_DATE { get; set; }

        [DataMember]
        public string AdId { get; set; } = string.Empty;

        [DataMember]
        public DateTime CANCEL_DATE { get; set; }

        [DataMember]
        public char ISLOCK { get; set; }

        [DataMember]
        public bool IsResetPassword { get; set; }

        [DataMember]
        public string OLD_USERID { get; set; } = string.Empty;

        [DataMember]
        public string PROFILE_ID { get; set; } = string.Empty;

        [DataMember]
        public DateTime PW_EFF_DATE { get; set; }

        [DataMember]
        public int PW_ERR_COUNT { get; set; }

        [DataMember]
        public DateTime PW_EXPIRY_DATE { get; set; }

        [DataMember]
        public DateTime PW_LAST_CHANGE { get; set; }

        [DataMember]
        public int PW_RENEW_COUNT { get; set; }

        [DataMember]
        public string SkipEmpNoChecking { get; set; } = string.Empty;

        [DataMember]
        public string SUPERVISOR { get; set; } = string.Empty;

        [DataMember]
        public DateTime USER_CREATE_DATE { get; set; }

        [DataMember]
        public string USER_NAME { get; set; } = string.Empty;

        [DataMember]
        public string USER_PW { get; set; } = string.Empty;

        [DataMember]
        public string USERID { get; set; } = string.Empty;
    }
}
