using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class FundLevy
    {
        [DataMember]
        public string CATEGORY { get; set; } = string.Empty;

        [DataMember]
        public string CLASS { get; set; } = string.Empty;

        [DataMember]
        public string Code { get; set; } = string.Empty;

        [DataMember]
        public Cycle Cycle { get; set; } = new Cycle();

        [DataMember]
        public double DAILY_RATE { get; set; }

        [DataMember]
        public string DESCRIPTION { get; set; } = string.Empty;

        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public string ID_TYPE { get; set; } = string.Empty;

        [DataMember]
        public double MAX_PER_MTH { get; set; }

        [DataMember]
        public Period Period { get; set; } = new Period();

        [DataMember]
        public string PERIOD_PART { get; set; } = string.Empty;

        [DataMember]
        public long RANK { get; set; }

        [DataMember]
        public double SDF { get; set; }

        [DataMember]
        public double SDF_MAX { get; set; }

        [DataMember]
        public double SDF_MIN { get; set; }
    }
}
