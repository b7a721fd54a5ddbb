using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class TenureAdjustment
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public string SCHEME { get; set; } = string.Empty;

        [DataMember]
        public short TIER1 { get; set; }

        [DataMember]
        public short TIER2 { get; set; }

        [DataMember]
        public short TIER3 { get; set; }
    }
}
