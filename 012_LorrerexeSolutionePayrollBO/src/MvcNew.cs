using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class MvcNew
    {
        [DataMember]
        public int Amount { get; set; }

        [DataMember]
        public string Code { get; set; } = string.Empty;

        [DataMember]
        public Profile Profile { get; set; }

        [DataMember]
        public string Type { get; set; } = string.Empty;
    }
}
