using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class CodeMapping
    {
        [DataMember]
        public string Category { get; set; } = string.Empty;

        [DataMember]
        public string ChargingCode { get; set; } = string.Empty;

        [DataMember]
        public string Code { get; set; } = string.Empty;

        [DataMember]
        public string CustomizeCompany { get; set; } = string.Empty;

        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public string PayingCode { get; set; } = string.Empty;

        [DataMember]
        public string ProfitCentre { get; set; } = string.Empty;
    }
}
