using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class CodeAndDesc
    {
        [DataMember]
        public string Code { get; set; } = string.Empty;

        [DataMember]
        public string Desc { get; set; } = string.Empty;
    }
}
