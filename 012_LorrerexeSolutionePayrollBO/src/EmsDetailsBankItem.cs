using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class EmsDetailsBankItem
    {
        [DataMember]
        public int Amount { get; set; }

        [DataMember]
        public string BankAcNo { get; set; } = string.Empty;

        [DataMember]
        public string BankBranch { get; set; } = string.Empty;

        [DataMember]
        public string BankID { get; set; } = string.Empty;

        [DataMember]
        public string CurrencyCode { get; set; } = string.Empty;

        [DataMember]
        public string EmpNo { get; set; } = string.Empty;

        [DataMember]
        public string IsDefault { get; set; } = string.Empty;

        [DataMember]
        public string IsDelete { get; set; } = string.Empty;

        [DataMember]
        public string MultiCurrFlag { get; set; } = string.Empty;

        [DataMember]
        public int Percent_ { get; set; }
    }
}
