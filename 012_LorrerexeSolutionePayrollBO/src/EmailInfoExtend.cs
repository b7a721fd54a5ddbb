using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class EmailInfoExtend
    {
        [DataMember]
        public string Category { get; set; } = string.Empty;

        [DataMember]
        public string CostCenter { get; set; } = string.Empty;

        [DataMember]
        public string Department { get; set; } = string.Empty;

        [DataMember]
        public string Division { get; set; } = string.Empty;

        [DataMember]
        public decimal GrossWage { get; set; }

        [DataMember]
        public decimal NettWage { get; set; }

        [DataMember]
        public string Occupation { get; set; } = string.Empty;

        [DataMember]
        public string Section { get; set; } = string.Empty;

        [DataMember]
        public string WorkGroup { get; set; } = string.Empty;
    }
}
