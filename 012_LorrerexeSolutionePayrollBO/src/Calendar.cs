using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class Calendar
    {
        public Calendar()
        {
        }

        public Calendar(Employee employee)
        {
            Employee = employee;
        }

        [DataMember]
        public DateTime Date { get; set; }

        [DataMember]
        public int dayOfWeekStart { get; set; }

        [DataMember]
        public Employee Employee { get; set; }

        [DataMember]
        public string WorkCode { get; set; } = string.Empty;
    }
}
