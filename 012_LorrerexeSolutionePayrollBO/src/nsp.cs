using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class nsp
    {
        [DataMember]
        public string Country { get; set; } = string.Empty;

        [DataMember]
        public string DayWorkPerWeek { get; set; } = string.Empty;

        [DataMember]
        public string DRate { get; set; } = string.Empty;

        [DataMember]
        public string EmpFromTo { get; set; } = string.Empty;

        [DataMember]
        public string EmpName { get; set; } = string.Empty;

        [DataMember]
        public string EmpNo { get; set; } = string.Empty;

        [DataMember]
        public string EmprCode { get; set; } = string.Empty;

        [DataMember]
        public string F_Cat { get; set; } = string.Empty;

        [DataMember]
        public string F_Code { get; set; } = string.Empty;

        [DataMember]
        public string HireDate { get; set; } = string.Empty;

        [DataMember]
        public string HRate { get; set; } = string.Empty;

        [DataMember]
        public string LastPeriod { get; set; } = string.Empty;

        [DataMember]
        public double lnDay { get; set; }

        [DataMember]
        public string LoginPeriod { get; set; } = string.Empty;

        [DataMember]
        public string Method { get; set; } = string.Empty;

        [DataMember]
        public int month { get; set; }

        [DataMember]
        public double nDay { get; set; }

        [DataMember]
        public double NewSalary { get; set; }

        [DataMember]
        public double NService { get; set; }

        [DataMember]
        public string PayGroup { get; set; } = string.Empty;

        [DataMember]
        public string PayType { get; set; } = string.Empty;

        [DataMember]
        public string Period { get; set; } = string.Empty;

        [DataMember]
        public string[] PeriodArray { get; set; }

        [DataMember]
        public string profilecode { get; set; } = string.Empty;

        [DataMember]
        public string Remarks { get; set; } = string.Empty;

        [DataMember]
        public string SatDate { get; set; } = string.Empty;

        [DataMember]
        public string UserID { get; set; } = string.Empty;

        [DataMember]
        public int year { get; set; }
    }
}
