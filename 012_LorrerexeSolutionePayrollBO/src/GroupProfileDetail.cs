using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class GroupProfileDetail
    {
        [DataMember]
        public char ALLOW_ADD { get; set; }

        [DataMember]
        public char ALLOW_DELETE { get; set; }

        [DataMember]
        public char ALLOW_EDIT { get; set; }

        [DataMember]
        public char ALLOW_VIEW { get; set; }

        [DataMember]
        public AuditPageAccess AuditPageAccess { get; set; } = new AuditPageAccess();

        [DataMember]
        public string GROUP_ID { get; set; } = string.Empty;

        [DataMember]
        public int NODE_ID { get; set; }

        [DataMember]
        public int ORDER_NO { get; set; }

        [DataMember]
        public int PARENT_ID { get; set; }

        [DataMember]
        public Period Period { get; set; } = new Period();

        [DataMember]
        public string PROFILE_ID { get; set; } = string.Empty;

        [DataMember]
        public string WORD { get; set; } = string.Empty;
    }
}
