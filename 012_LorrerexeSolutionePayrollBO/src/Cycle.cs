using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class Cycle
    {
        [DataMember]
        public string cCycles { get; set; } = string.Empty;

        [DataMember]
        public string Code { get; set; } = string.Empty;

        [DataMember]
        public string CycleAlias { get; set; } = string.Empty;

        [DataMember]
        public string Name { get; set; } = string.Empty;

        [DataMember]
        public string sCycle { get; set; } = string.Empty;

        [DataMember]
        public string sMonth { get; set; } = string.Empty;
    }
}
