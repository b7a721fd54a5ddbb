using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class Inactive
    {
        [DataMember]
        public string CODE { get; set; } = string.Empty;

        [DataMember]
        public string DEPARTMENT_CODE { get; set; } = string.Empty;

        [DataMember]
        public string EMP_NO { get; set; } = string.Empty;

        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public bool IsReport { get; set; }

        [DataMember]
        public int PAY_PERIOD { get; set; }

        [DataMember]
        public DateTime PayEffectiveDateFrom { get; set; }

        [DataMember]
        public DateTime PayEffectiveDateTo { get; set; }

        [DataMember]
        public DateTime PayEfffectiveDate { get; set; }

        [DataMember]
        public Period Period { get; set; } = new Period();
    }
}
