using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class OutDisk
    {
        [DataMember]
        public string Code { get; set; } = string.Empty;

        [DataMember]
        public Code Combo { get; set; } = new Code();

        [DataMember]
        public Code Component { get; set; } = new Code();

        [DataMember]
        public string LabelText { get; set; } = string.Empty;

        [DataMember]
        public string ProcessType { get; set; } = string.Empty;

        [DataMember]
        public string ValueSrc { get; set; } = string.Empty;
    }
}
