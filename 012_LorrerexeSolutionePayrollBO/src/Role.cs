using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class Role
    {
        [DataMember]
        public string EMP_NO { get; set; } = string.Empty;

        [DataMember]
        public string OLD_EMP { get; set; } = string.Empty;

        [DataMember]
        public string ROLE { get; set; } = string.Empty;
    }
}
