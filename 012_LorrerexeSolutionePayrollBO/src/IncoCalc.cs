using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class IncoCalc
    {
        [DataMember]
        public string Cycle { get; set; } = string.Empty;

        [DataMember]
        public string Emp_No { get; set; } = string.Empty;

        [DataMember]
        public string IsAdjustTax { get; set; } = string.Empty;

        [DataMember]
        public string Period { get; set; } = string.Empty;

        [DataMember]
        public string TextFile { get; set; } = string.Empty;

        [DataMember]
        public string UserID { get; set; } = string.Empty;
    }
}
