using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class AuditKnow
    {
        [DataMember]
        public string Action { get; set; } = string.Empty;

        [DataMember]
        public string EmpNo { get; set; } = string.Empty;

        [DataMember]
        public string Status { get; set; } = string.Empty;

        [DataMember]
        public string TableName { get; set; } = string.Empty;

        [DataMember]
        public DateTime TransDate { get; set; }

        [DataMember]
        public string UserID { get; set; } = string.Empty;
    }
}
