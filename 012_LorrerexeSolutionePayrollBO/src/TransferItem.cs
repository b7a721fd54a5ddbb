using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class TransferItem
    {
        [DataMember]
        public string Category { get; set; } = string.Empty;

        [DataMember]
        public string Company { get; set; } = string.Empty;

        [DataMember]
        public string CostCentre { get; set; } = string.Empty;

        [DataMember]
        public string Country { get; set; } = string.Empty;

        [DataMember]
        public string Department { get; set; } = string.Empty;

        [DataMember]
        public string Division { get; set; } = string.Empty;

        [DataMember]
        public string EffectiveDate { get; set; } = string.Empty;

        [DataMember]
        public string EmpNo { get; set; } = string.Empty;

        [DataMember]
        public string JobLevel { get; set; } = string.Empty;

        [DataMember]
        public string Progression { get; set; } = string.Empty;

        [DataMember]
        public string Section { get; set; } = string.Empty;
    }
}
