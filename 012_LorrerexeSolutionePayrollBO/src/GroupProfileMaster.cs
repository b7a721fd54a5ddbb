using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class GroupProfileMaster
    {
        [DataMember]
        public string Code { get; set; } = string.Empty;

        [DataMember]
        public string Description { get; set; } = string.Empty;

        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public Period Period { get; set; } = new Period();

        [DataMember]
        public string Profile { get; set; } = string.Empty;
    }
}
