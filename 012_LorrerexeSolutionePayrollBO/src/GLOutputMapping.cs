using System;
using Lorrerex.eSolution.Class;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [Table("GL_OUTPUT_MAPPING")]
    [DataContract]
    public class GLOutputMapping
    {
        [DataMember]
        [Field("CATEGORY1", "DEFAULT")]
        public string Category1 { get; set; } = string.Empty;

        [DataMember]
        [Field("CATEGORY2", "DEFAULT")]
        public string Category2 { get; set; } = string.Empty;

        [DataMember]
        [Field("CATEGORY_VAL1", "DEFAULT")]
        public string CategoryVal1 { get; set; } = string.Empty;

        [DataMember]
        [Field("CATEGORY_VAL2", "DEFAULT")]
        public string CategoryVal2 { get; set; } = string.Empty;

        [DataMember]
        [Field("CODE1", "DEFAULT")]
        public string Code1 { get; set; } = string.Empty;

        [DataMember]
        [Field("CODE2", "DEFAULT")]
        public string Code2 { get; set; } = string.Empty;

        [DataMember]
        [Field("CONDITION1", "DEFAULT")]
        public string Condition1 { get; set; } = string.Empty;

        [DataMember]
        [Field("CONDITION2", "DEFAULT")]
        public string Condition2 { get; set; } = string.Empty;

        [DataMember]
        [Field("ID", "DEFAULT", IsIdentity = true)]
        public int ID { get; set; }

        [DataMember]
        [Field("KEY1", "DEFAULT")]
        public string Key1 { get; set; } = string.Empty;

        [DataMember]
        [Field("PAY_CODE", "DEFAULT")]
        public string PayCode { get; set; } = string.Empty;

        [DataMember]
        [Field("VALUE1", "DEFAULT")]
        public string Value1 { get; set; } = string.Empty;
    }
}
