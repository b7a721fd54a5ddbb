using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class Audit
    {
        [DataMember]
        public string ApprovedDate { get; set; } = string.Empty;

        [DataMember]
        public Cycle Cycle { get; set; } = new Cycle();

        [DataMember]
        public string Description { get; set; } = string.Empty;

        [DataMember]
        public string Empno { get; set; } = string.Empty;

        [DataMember]
        public string FieldName { get; set; } = string.Empty;

        [DataMember]
        public string Key_Column { get; set; } = string.Empty;

        [DataMember]
        public string Key_Value { get; set; } = string.Empty;

        [DataMember]
        public string NewValue { get; set; } = string.Empty;

        [DataMember]
        public string OldValue { get; set; } = string.Empty;

        [DataMember]
        public string Operation { get; set; } = string.Empty;

        [DataMember]
        public string Otherdesciption { get; set; } = string.Empty;

        [DataMember]
        public Period Period { get; set; } = new Period();

        [DataMember]
        public string Remarks { get; set; } = string.Empty;

        [DataMember]
        public string RowID { get; set; } = string.Empty;

        [DataMember]
        public string Status { get; set; } = string.Empty;

        [DataMember]
        public string TableName { get; set; } = string.Empty;

        [DataMember]
        public int TransID { get; set; }

        [DataMember]
        public DateTime TranStamp { get; set; }

        [DataMember]
        public int Type { get; set; }

        [DataMember]
        public User User { get; set; } = new User();
    }
}
