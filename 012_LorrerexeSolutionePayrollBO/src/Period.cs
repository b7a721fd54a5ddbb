using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class Period
    {
        [DataMember]
        public string Country { get; set; } = string.Empty;

        [DataMember]
        public DateTime EndDate { get; set; }

        [DataMember]
        public DateTime FirstDateOfYear { get; set; }

        [DataMember]
        public int IniYear { get; set; }

        [DataMember]
        public DateTime LastDateOfYear { get; set; }

        [DataMember]
        public string Month { get; set; } = string.Empty;

        [DataMember]
        public string MonthName { get; set; } = string.Empty;

        [DataMember]
        public string Profile_code { get; set; } = string.Empty;

        [DataMember]
        public int PROJECT_START_YEAR { get; set; }

        [DataMember]
        public string sCycle { get; set; } = string.Empty;

        [DataMember]
        public string sPeriod { get; set; } = string.Empty;

        [DataMember]
        public DateTime StartDate { get; set; }

        [DataMember]
        public string Value { get; set; } = string.Empty;

        [DataMember]
        public string XPeriod { get; set; } = string.Empty;

        [DataMember]
        public string Year { get; set; } = string.Empty;
    }
}
