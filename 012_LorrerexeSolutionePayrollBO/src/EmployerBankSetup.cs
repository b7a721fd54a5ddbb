using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class EmployerBankSetup
    {
        [DataMember]
        public string ACC_NO_BANK_ID { get; set; } = string.Empty;

        [DataMember]
        public string ACCOUNT_NO { get; set; } = string.Empty;

        [DataMember]
        public string BANK_BRANCH { get; set; } = string.Empty;

        [DataMember]
        public string BANK_ID { get; set; } = string.Empty;

        [DataMember]
        public string BANK_NAME { get; set; } = string.Empty;

        [DataMember]
        public string BankResidentStatus { get; set; } = string.Empty;

        [DataMember]
        public string COMPANYCODE { get; set; } = string.Empty;

        [DataMember]
        public string CompanyName { get; set; } = string.Empty;

        [DataMember]
        public string COUNTRY { get; set; } = string.Empty;

        [DataMember]
        public Cycle Cycle { get; set; } = new Cycle();

        [DataMember]
        public string EMP_NO { get; set; } = string.Empty;

        [DataMember]
        public string ER_BANK_CODE { get; set; } = string.Empty;

        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public Period Period { get; set; } = new Period();
    }
}
