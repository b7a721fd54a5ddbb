using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class EmsDetailsEmploymentItem
    {
        [DataMember]
        public DateTime ConfirmDueDate { get; set; }

        [DataMember]
        public DateTime ConfirmOnDate { get; set; }

        [DataMember]
        public string DemeritIndicator { get; set; } = string.Empty;

        [DataMember]
        public DateTime EffectiveDate { get; set; }

        [DataMember]
        public string EmploymentStatus { get; set; } = string.Empty;

        [DataMember]
        public string EmpNo { get; set; } = string.Empty;

        [DataMember]
        public string FcurrCode { get; set; } = string.Empty;

        [DataMember]
        public string IcCheckNo { get; set; } = string.Empty;

        [DataMember]
        public string IsDelete { get; set; } = string.Empty;

        [DataMember]
        public DateTime LastUpdateDate { get; set; }

        [DataMember]
        public string NationalService { get; set; } = string.Empty;

        [DataMember]
        public string NssStatus { get; set; } = string.Empty;

        [DataMember]
        public string ProbationPeriod { get; set; } = string.Empty;

        [DataMember]
        public string Restraint { get; set; } = string.Empty;

        [DataMember]
        public string ShiftWorker { get; set; } = string.Empty;

        [DataMember]
        public string TenureServ { get; set; } = string.Empty;
    }
}
