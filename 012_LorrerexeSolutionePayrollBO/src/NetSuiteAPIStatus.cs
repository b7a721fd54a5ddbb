using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class NetSuiteAPIStatus
    {
        [DataMember]
        public string Approved { get; set; } = string.Empty;

        [DataMember]
        public string Date { get; set; } = string.Empty;

        [DataMember]
        public string Document_No { get; set; } = string.Empty;

        [DataMember]
        public string ExchangeRate { get; set; } = string.Empty;

        [DataMember]
        public string Memo { get; set; } = string.Empty;

        [DataMember]
        public string Status { get; set; } = string.Empty;

        [DataMember]
        public string Subsidiary { get; set; } = string.Empty;
    }
}
