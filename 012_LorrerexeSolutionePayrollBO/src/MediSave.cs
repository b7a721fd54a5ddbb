using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class MediSave
    {
        [DataMember]
        public decimal BF { get; set; }

        [DataMember]
        public decimal Consume { get; set; }

        [DataMember]
        public decimal CpfAmt { get; set; }

        [DataMember]
        public string EmpCode { get; set; } = string.Empty;

        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public decimal MediSaveAmt { get; set; }

        [DataMember]
        public string Period { get; set; } = string.Empty;
    }
}
