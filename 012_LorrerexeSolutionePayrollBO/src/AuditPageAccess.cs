using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class AuditPageAccess
    {
        [DataMember]
        public string IsAuditForApproval { get; set; } = string.Empty;

        [DataMember]
        public int NodeID { get; set; }

        [DataMember]
        public string PageName { get; set; } = string.Empty;

        [DataMember]
        public string ProfileID { get; set; } = string.Empty;

        [DataMember]
        public string RoleID { get; set; } = string.Empty;
    }
}
