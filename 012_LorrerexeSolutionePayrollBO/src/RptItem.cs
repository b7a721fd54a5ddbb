using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class RptItem
    {
        [DataMember]
        public double AMT_EE { get; set; }

        [DataMember]
        public string EMPCODE { get; set; } = string.Empty;

        [DataMember]
        public string PERIOD { get; set; } = string.Empty;

        [DataMember]
        public double Value { get; set; }
    }
}
