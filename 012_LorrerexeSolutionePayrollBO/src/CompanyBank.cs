using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class CompanyBank
    {
        [DataMember]
        public string AccountNo { get; set; } = string.Empty;

        [DataMember]
        public Bank Bank { get; set; } = new Bank();

        [DataMember]
        public Company Company { get; set; } = new Company();

        [DataMember]
        public Cycle Cycle { get; set; } = new Cycle();

        [DataMember]
        public string DefaultTransactCode { get; set; } = string.Empty;

        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public Period Period { get; set; } = new Period();
    }
}
