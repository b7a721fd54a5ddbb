using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class RPTRX2
    {
        [DataMember]
        public string ALLW_DED_CODE { get; set; } = string.Empty;

        [DataMember]
        public double AMOUNT { get; set; }

        [DataMember]
        public string Classification { get; set; } = string.Empty;

        [DataMember]
        public string COST_CENTRE { get; set; } = string.Empty;

        [DataMember]
        public string Cycle { get; set; } = string.Empty;

        [DataMember]
        public string DEPARTMENT { get; set; } = string.Empty;

        [DataMember]
        public string DESCR { get; set; } = string.Empty;

        [DataMember]
        public string EMPCODE { get; set; } = string.Empty;

        [DataMember]
        public double FREQ { get; set; }

        [DataMember]
        public DateTime PDATE { get; set; }

        [DataMember]
        public Period Period { get; set; } = new Period();

        [DataMember]
        public double RATE { get; set; }

        [DataMember]
        public string SOURCE_DOCUMENT { get; set; } = string.Empty;
    }
}
