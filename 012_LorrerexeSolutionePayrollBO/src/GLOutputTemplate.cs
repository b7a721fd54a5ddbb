using System;
using Lorrerex.eSolution.Class;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [Table("GL_OUTPUT_TEMPLATE")]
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
        [Field("ID", "DEFAULT", IsIdentity = true)]
        public int ID { get; set; }

        [DataMember]
        [Field("CELL", "DEFAULT")]
        public string Cell { get; set; } = string.Empty;

        [DataMember]
        [Field("CODE", "DEFAULT")]
        public string Code { get; set; } = string.Empty;

        [DataMember]
        [Field("COLUMN_FROM", "DEFAULT")]
        public int ColumnFrom { get; set; }

        [DataMember]
        [Field("COLUMN_TO", "DEFAULT")]
        public int ColumnTo { get; set; }

        [DataMember]
        [Field("COMMENT", "DEFAULT")]
        public string Comment { get; set; } = string.Empty;

        [DataMember]
        [Field("DELIMITER", "DEFAULT")]
        public string DELIMITER { get; set; } = string.Empty;

        [DataMember]
        [Field("DESCRIPTION", "DEFAULT")]
        public string Description { get; set; } = string.Empty;

        [DataMember]
        [Field("FIELDTYPE", "DEFAULT")]
        public string FieldType { get; set; } = string.Empty;

        [DataMember]
        [Field("FORMULA_CODE", "DEFAULT")]
        public string FormulaCode { get; set; } = string.Empty;

        [DataMember]
        [Field("VALUE", "DEFAULT")]
        public string Value { get; set; } = string.Empty;
    }
}
