using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class RDCeiling
    {
        [DataMember]
        public double _FROM { get; set; }

        [DataMember]
        public double _TO { get; set; }

        [DataMember]
        public bool BCheckDuplicate { get; set; }

        [DataMember]
        public string CODE { get; set; } = string.Empty;

        [DataMember]
        public Cycle Cycle { get; set; } = new Cycle();

        [DataMember]
        public double FIXRATE { get; set; }

        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public Period Period { get; set; } = new Period();

        [DataMember]
        public string RD_CEILING_BASIC { get; set; } = string.Empty;

        [DataMember]
        public double RD_CEILING_MAX { get; set; }

        [DataMember]
        public double RD_CEILING_MIN { get; set; }

        [DataMember]
        public double SALARY { get; set; }
    }
}
