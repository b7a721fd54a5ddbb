using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class EmsDetailsCostCenter
    {
        [DataMember]
        public string CostCentre { get; set; } = string.Empty;

        [DataMember]
        public string Department { get; set; } = string.Empty;

        [DataMember]
        public string EmpNo { get; set; } = string.Empty;

        [DataMember]
        public int Percent { get; set; }

        [DataMember]
        public string Period { get; set; } = string.Empty;
    }
}
