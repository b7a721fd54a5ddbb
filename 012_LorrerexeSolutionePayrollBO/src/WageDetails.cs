using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class WageDetails
    {
        [DataMember]
        public decimal MAX_AMT { get; set; }

        [DataMember]
        public decimal MID_AMT { get; set; }

        [DataMember]
        public decimal MIN_AMT { get; set; }

        [DataMember]
        public char TIER { get; set; }

        [DataMember]
        public decimal WAGE { get; set; }
    }
}
