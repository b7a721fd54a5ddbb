using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class LeaveCost
    {
        [DataMember]
        public int Formula { get; set; }

        [DataMember]
        public string IsServicePoint { get; set; } = string.Empty;

        [DataMember]
        public string LeaveType { get; set; } = string.Empty;
    }
}
