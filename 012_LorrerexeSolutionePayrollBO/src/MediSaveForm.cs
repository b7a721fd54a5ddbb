using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class MediSaveForm
    {
        [DataMember]
        public string Classification { get; set; } = string.Empty;

        [DataMember]
        public string Code1 { get; set; } = string.Empty;

        [DataMember]
        public string Code2 { get; set; } = string.Empty;

        [DataMember]
        public string Code3 { get; set; } = string.Empty;

        [DataMember]
        public string CpfAmt { get; set; } = string.Empty;

        [DataMember]
        public decimal Entitlement { get; set; }

        [DataMember]
        public string FilterBy { get; set; } = string.Empty;

        [DataMember]
        public DateTime FromDate { get; set; }

        [DataMember]
        public List<string> ListPeriod { get; set; } = new List<string>();

        [DataMember]
        public decimal MaxAmount { get; set; }

        [DataMember]
        public Period Period { get; set; } = new Period();

        [DataMember]
        public Query Query { get; set; } = new Query();

        [DataMember]
        public string RoundMethod { get; set; } = string.Empty;

        [DataMember]
        public DateTime ToDate { get; set; }
    }
}
