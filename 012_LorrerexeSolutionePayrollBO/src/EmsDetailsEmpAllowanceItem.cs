using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class EmsDetailsEmpAllowanceItem
    {
        [DataMember]
        public string AllowCode { get; set; } = string.Empty;

        [DataMember]
        public string AllowDesc { get; set; } = string.Empty;

        [DataMember]
        public int Amount { get; set; }

        [DataMember]
        public string CurrCode { get; set; } = string.Empty;

        [DataMember]
        public DateTime EffDate { get; set; }

        [DataMember]
        public string EmpNo { get; set; } = string.Empty;

        [DataMember]
        public DateTime EndDate { get; set; }

        [DataMember]
        public int Incremental { get; set; }

        [DataMember]
        public string IsPaymonthly { get; set; } = string.Empty;

        [DataMember]
        public string IsPcb { get; set; } = string.Empty;

        [DataMember]
        public int RepaymentTime { get; set; }

        [DataMember]
        public DateTime StartDate { get; set; }

        [DataMember]
        public int TotalAmount { get; set; }

        [DataMember]
        public string Year { get; set; } = string.Empty;
    }
}
