using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class CodeSubBO
    {
        [DataMember]
        public Cycle Cycle { get; set; } = new Cycle();

        [DataMember]
        public string ID { get; set; } = string.Empty;

        [DataMember]
        public string IS_ACTIVE { get; set; } = string.Empty;

        [DataMember]
        public string IS_OLD_ACTIVE { get; set; } = string.Empty;

        [DataMember]
        public string M_CODE { get; set; } = string.Empty;

        [DataMember]
        public string M_TYPE { get; set; } = string.Empty;

        [DataMember]
        public Period Period { get; set; } = new Period();

        [DataMember]
        public string S_CODE { get; set; } = string.Empty;

        [DataMember]
        public string S_CODE_ID { get; set; } = string.Empty;

        [DataMember]
        public string S_DESC { get; set; } = string.Empty;
    }
}
