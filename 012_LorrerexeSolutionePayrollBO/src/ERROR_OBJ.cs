using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class ERROR_OBJ
    {
        [DataMember]
        public string ERROR_MSG1 { get; set; } = string.Empty;

        [DataMember]
        public string ERROR_MSG2 { get; set; } = string.Empty;

        [DataMember]
        public string ERROR_MSG3 { get; set; } = string.Empty;

        [DataMember]
        public string ERROR_MSG4 { get; set; } = string.Empty;
    }
}
