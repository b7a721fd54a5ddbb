using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class LinkToken
    {
        [DataMember]
        public string DBPassword { get; set; } = string.Empty;

        [DataMember]
        public string DBUser { get; set; } = string.Empty;

        [DataMember]
        public string Encrypt { get; set; } = string.Empty;

        [DataMember]
        public short Mode { get; set; }

        [DataMember]
        public string Path { get; set; } = string.Empty;

        [DataMember]
        public string ServerMode { get; set; } = string.Empty;

        [DataMember]
        public string User { get; set; } = string.Empty;
    }
}
