using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class GLOutputMapping
    {
        [DataMember]
        public string Category1 { get; set; } = string.Empty;

        [DataMember]
        public string Category2 { get; set; } = string.Empty;

        [DataMember]
        public string CategoryVal1 { get; set; } = string.Empty;

        [DataMember]
        public string CategoryVal2 { get; set; } = string.Empty;

        [DataMember]
        public string Code1 { get; set; } = string.Empty;

        [DataMember]
        public string Code2 { get; set; } = string.Empty;

        [DataMember]
        public string Condition1 { get; set; } = string.Empty;

        [DataMember]
        public string Condition2 { get; set; } = string.Empty;

        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public string Key1 { get; set; } = string.Empty;

        [DataMember]
        public string PayCode { get; set; } = string.Empty;

        [DataMember]
        public string Value1 { get; set; } = string.Empty;
    }
}
