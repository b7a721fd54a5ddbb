using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class EmployeeAutoComplete
    {
        [DataMember]
        public string EMP_NAME { get; set; } = string.Empty;

        [DataMember]
        public string EMP_NO { get; set; } = string.Empty;

        [DataMember]
        public DateTime HIRED_DATE { get; set; }

        [DataMember]
        public string PAY_GROUP { get; set; } = string.Empty;

        [DataMember]
        public string PreviousValue { get; set; } = string.Empty;

        [DataMember]
        public long SRNO { get; set; }

        [DataMember]
        public DateTime TERMINATION_DATE { get; set; }

        [DataMember]
        public string TERMINATION_STATUS { get; set; } = string.Empty;

        [DataMember]
        public int TotalCount { get; set; }
    }
}
