using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class ThrifAndLoanSetup
    {
        [DataMember]
        public string CODE { get; set; } = string.Empty;

        [DataMember]
        public Cycle Cycle { get; set; } = new Cycle();

        [DataMember]
        public decimal DEPOSIT { get; set; }

        [DataMember]
        public string EMP_NO { get; set; } = string.Empty;

        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public decimal INTEREST { get; set; }

        [DataMember]
        public decimal LOAN { get; set; }

        [DataMember]
        public string PERIOD { get; set; } = string.Empty;

        [DataMember]
        public Period Period { get; set; } = new Period();

        [DataMember]
        public decimal SUBSCRIPT { get; set; }

        [DataMember]
        public decimal TOTAL { get; set; }
    }
}
