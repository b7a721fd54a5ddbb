using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class EmployeePayGroupItem
    {
        [DataMember]
        public string DailyRateFormula { get; set; } = string.Empty;

        [DataMember]
        public double DayWorkPerWeek { get; set; }

        [DataMember]
        public DateTime EndDate { get; set; }

        [DataMember]
        public double HourWorkPerYear { get; set; }

        [DataMember]
        public string NplFormula { get; set; } = string.Empty;

        [DataMember]
        public string PayGroup { get; set; } = string.Empty;

        [DataMember]
        public DateTime StartDate { get; set; }

        [DataMember]
        public int TotalDay { get; set; }
    }
}
