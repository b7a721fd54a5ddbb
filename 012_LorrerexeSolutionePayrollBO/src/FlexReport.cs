using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class FlexReport
    {
        [DataMember]
        public string Type { get; set; } = string.Empty;

        [DataMember]
        public User User { get; set; } = new User();
    }
}
