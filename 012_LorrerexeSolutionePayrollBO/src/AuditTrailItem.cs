using System;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.BO
{
    /// <summary>
    /// One audit-trail row of AuditMain: which field of which table changed, from what to what,
    /// by whom, in which period and cycle.
    /// </summary>
    [Table("AuditMain")]
    public class AuditTrailItem
    {
        [Field("TABLENAME", "DEFAULT")]
        public string TableName { get; set; } = string.Empty;

        [Field("FIELDNAME", "DEFAULT")]
        public string FieldName { get; set; } = string.Empty;

        [Field("OLD_VALUE", "DEFAULT")]
        public string OldValue { get; set; } = string.Empty;

        [Field("NEW_VALUE", "DEFAULT")]
        public string NewValue { get; set; } = string.Empty;

        [Field("USERID", "DEFAULT")]
        public string UserId { get; set; } = string.Empty;

        [Field("TRANSTAMP", "DEFAULT")]
        public DateTime? TranStamp { get; set; }

        [Field("EMP_NO", "DEFAULT")]
        public string EmpNo { get; set; } = string.Empty;

        [Field("OP", "DEFAULT")]
        public string Operation { get; set; } = string.Empty;

        [Field("OP_DESC", "DEFAULT")]
        public string OperationDesc { get; set; } = string.Empty;

        [Field("OTHER_DESC", "DEFAULT")]
        public string OtherDesc { get; set; } = string.Empty;

        [Field("PERIOD", "DEFAULT")]
        public string Period { get; set; } = string.Empty;

        [Field("CYCLE", "DEFAULT")]
        public string Cycle { get; set; } = string.Empty;
    }
}
