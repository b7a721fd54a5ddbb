using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class EmployeeSearchParam
    {
        [DataMember]
        public string CompanyCode { get; set; } = string.Empty;

        [DataMember]
        public string EmpNo { get; set; } = string.Empty;

        [DataMember]
        public DateTime EndDate { get; set; }

        [DataMember]
        public string NevigateDirection { get; set; } = string.Empty;

        [DataMember]
        public Period Period { get; set; } = new Period();

        [DataMember]
        public DateTime StartDate { get; set; }

        [DataMember]
        public string UQuery { get; set; } = string.Empty;

        [DataMember]
        public bool WithDesc { get; set; }

        [DataMember]
        public string XQuery { get; set; } = string.Empty;

        [DataMember]
        public string Year { get; set; } = string.Empty;
    }
}
