using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class EmsDetailEmpMiscItem
    {
        [DataMember]
        public string DemeritIndicator { get; set; } = string.Empty;

        [DataMember]
        public string EmpNo { get; set; } = string.Empty;

        [DataMember]
        public string Ir21 { get; set; } = string.Empty;

        [DataMember]
        public DateTime LastUpdateDate { get; set; }

        [DataMember]
        public string NoSdf { get; set; } = string.Empty;
    }
}
