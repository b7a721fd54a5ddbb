using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class EIrasItems
    {
        [DataMember]
        public string COMPANY_CODE { get; set; } = string.Empty;

        [DataMember]
        public Cycle Cycle { get; set; } = new Cycle();

        [DataMember]
        public string EMAIL { get; set; } = string.Empty;

        [DataMember]
        public string EMP_NAME { get; set; } = string.Empty;

        [DataMember]
        public string EMPNO { get; set; } = string.Empty;

        [DataMember]
        public string PASSWORD { get; set; } = string.Empty;

        [DataMember]
        public Period Period { get; set; } = new Period();

        [DataMember]
        public string TYPE { get; set; } = string.Empty;
    }
}
