using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class FormulaType
    {
        [DataMember]
        public string CALENDAR_DAY { get; set; } = string.Empty;

        [DataMember]
        public string DAY14_PER_MTH { get; set; } = string.Empty;

        [DataMember]
        public string DAY16_PER_MTH { get; set; } = string.Empty;

        [DataMember]
        public string DAY22_PER_MTH { get; set; } = string.Empty;

        [DataMember]
        public string DAY24_PER_MTH { get; set; } = string.Empty;

        [DataMember]
        public string DAY26_PER_MTH { get; set; } = string.Empty;

        [DataMember]
        public string DAY30_PER_MTH { get; set; } = string.Empty;

        [DataMember]
        public string USER_DEFINED_DAYS { get; set; } = string.Empty;

        [DataMember]
        public string WORKING_HRS { get; set; } = string.Empty;

        [DataMember]
        public string WORKING_YEAR { get; set; } = string.Empty;

        [DataMember]
        public string WORKINGDAY_PER_MTH { get; set; } = string.Empty;

        [DataMember]
        public string WORKINGDAY_PER_WEEK { get; set; } = string.Empty;
    }
}
