using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class OccuMap
    {
        [DataMember]
        public bool checkbox { get; set; }

        [DataMember]
        public string Code { get; set; } = string.Empty;

        [DataMember]
        public string Code2 { get; set; } = string.Empty;

        [DataMember]
        public string Code3 { get; set; } = string.Empty;

        [DataMember]
        public string Code4 { get; set; } = string.Empty;

        [DataMember]
        public string Desc { get; set; } = string.Empty;

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string mapType { get; set; } = string.Empty;

        [DataMember]
        public Period Period { get; set; } = new Period();
    }
}
