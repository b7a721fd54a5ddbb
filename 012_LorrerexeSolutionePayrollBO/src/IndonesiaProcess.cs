using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class IndonesiaProcess
    {
        [DataMember]
        public double BasicPay { get; set; }

        [DataMember]
        public Cycle Cycle { get; set; } = new Cycle();

        [DataMember]
        public double ErPercent { get; set; }

        [DataMember]
        public double GrossWage { get; set; }

        [DataMember]
        public double IncomeTax { get; set; }

        [DataMember]
        public bool IsJHT { get; set; }

        [DataMember]
        public sbyte JamsosER { get; set; }

        [DataMember]
        public double JHT { get; set; }

        [DataMember]
        public double JHT_EE { get; set; }

        [DataMember]
        public double JHT_ER { get; set; }

        [DataMember]
        public double JKK { get; set; }

        [DataMember]
        public double JKM { get; set; }

        [DataMember]
        public string MaritalStatus { get; set; } = string.Empty;

        [DataMember]
        public double MarriedTax { get; set; }

        [DataMember]
        public double NTotalTaxWages { get; set; }

        [DataMember]
        public int NumberofChild { get; set; }

        [DataMember]
        public Period Period { get; set; } = new Period();

        [DataMember]
        public double PersonalReilef { get; set; }

        [DataMember]
        public double SingleTax { get; set; }
    }
}
