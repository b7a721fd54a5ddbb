using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class GLOutputTemplate
    {
        public GLOutputTemplate()
        {
        }

        public GLOutputTemplate(string code)
        {
            Code = code;
        }

        [DataMember]
        public string Cell { get; set; } = string.Empty;

        [DataMember]
        public string Code { get; set; } = string.Empty;

        [DataMember]
        public int ColumnFrom { get; set; }

        [DataMember]
        public int ColumnTo { get; set; }

        [DataMember]
        public string Comment { get; set; } = string.Empty;

        [DataMember]
        public string DELIMITER { get; set; } = string.Empty;

        [DataMember]
        public string Description { get; set; } = string.Empty;

        [DataMember]
        public string FieldType { get; set; } = string.Empty;

        [DataMember]
        public string FormulaCode { get; set; } = string.Empty;

        [DataMember]
        public string Value { get; set; } = string.Empty;
    }
}
