using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class AuditItem
    {
        [DataMember]
        public string Cycle { get; set; } = string.Empty;

        [DataMember]
        public string Description { get; set; } = string.Empty;

        [DataMember]
        public string Empno { get; set; } = string.Empty;

        [DataMember]
        public string FieldName { get; set; } = string.Empty;

        [DataMember]
        public string NewValue { get; set; } = string.Empty;

        [DataMember]
        public string OldValue { get; set; } = string.Empty;

        [DataMember]
        public string Operation { get; set; } = string.Empty;

        [DataMember]
        public string Otherdesciption { get; set; } = string.Empty;

        [DataMember]
        public string Period { get; set; } = string.Empty;

        [DataMember]
        public string TableName { get; set; } = string.Empty;

        [DataMember]
        public string UserID { get; set; } = string.Empty;
    }
}
