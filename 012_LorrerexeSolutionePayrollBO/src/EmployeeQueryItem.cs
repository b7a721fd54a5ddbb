using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class EmployeeQueryItem
    {
        [DataMember]
        public string CompanyCode { get; set; } = string.Empty;

        [DataMember]
        public string Country { get; set; } = string.Empty;

        [DataMember]
        public string Cycle { get; set; } = string.Empty;

        [DataMember]
        public string EmpNo { get; set; } = string.Empty;

        [DataMember]
        public string HideWageQueryType { get; set; } = string.Empty;

        [DataMember]
        public string NewIc { get; set; } = string.Empty;

        [DataMember]
        public string Period { get; set; } = string.Empty;

        [DataMember]
        public string ProfileCode { get; set; } = string.Empty;

        [DataMember]
        public string RowState { get; set; } = string.Empty;

        [DataMember]
        public string TrialRun { get; set; } = string.Empty;

        [DataMember]
        public string Uquery { get; set; } = string.Empty;

        [DataMember]
        public string Wquery { get; set; } = string.Empty;

        [DataMember]
        public string Xquery { get; set; } = string.Empty;
    }
}
