using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class Department
    {
        [DataMember]
        public string Code { get; set; } = string.Empty;

        [DataMember]
        public string CODE { get; set; } = string.Empty;

        [DataMember]
        public string Description { get; set; } = string.Empty;

        [DataMember]
        public string Value { get; set; } = string.Empty;
    }
}
