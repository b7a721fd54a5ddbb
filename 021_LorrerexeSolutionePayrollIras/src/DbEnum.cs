namespace Lorrerex.eSolution.ePayroll.Iras
{
    /// <summary>
    /// Names written to the audit trail (Audit.Operation, Audit.TableName) by the IRAS record pages.
    /// </summary>
    public class DbEnum
    {
        public enum AuditOperationEnum
        {
            INSERT,
            UPDATE,
            DELETE
        }

        public enum IRASAuditTableNameEnum
        {
            IR8A_ADJ,
            IRDX8A
        }
    }
}
