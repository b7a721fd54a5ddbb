using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class PeriodRangeItem
    {
        [DataMember]
        public string Month { get; set; } = string.Empty;

        [DataMember]
        public string Year { get; set; } = string.Empty;
    }
}
