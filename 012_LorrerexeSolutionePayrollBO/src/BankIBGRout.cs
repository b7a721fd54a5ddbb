using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class BankIBGRout
    {
        [DataMember]
        public string IBG_CODE { get; set; } = string.Empty;

        [DataMember]
        public string IBG_DESC { get; set; } = string.Empty;

        [DataMember]
        public string IBG_ROUTE_CODE { get; set; } = string.Empty;

        [DataMember]
        public int ID { get; set; }
    }
}
