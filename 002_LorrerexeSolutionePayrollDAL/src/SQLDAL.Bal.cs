using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class SQLDAL
    {
        /// <summary>
        /// GetForeignKeyConstraintStatus on the caller's open connection.
        /// </summary>
        public static DataTable GetForeignKeyConstraintStatus(DbConnect dbconn)
        {
            return new SQLDAL().Fill("SELECT OBJECT_NAME(parent_object_id) AS TABLE_NAME, name AS CONSTRAINT_NAME, " +
                " CASE WHEN is_disabled = 1 THEN 'DISABLED' ELSE 'ENABLED' END AS STATUS FROM sys.foreign_keys ORDER BY 1", null, dbconn);
        }

        /// <summary>
        /// Every table and column of the database (TABLE_NAME, COLUMN_NAME, DATA_TYPE) except the
        /// tables listed in ExcludedTables (names joined by "','").
        /// </summary>
        public static DataTable LoadTablesAndColumns2(string ExcludedTables, DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            List<string> names = new List<string>();
            string[] tables = string.IsNullOrEmpty(ExcludedTables) ? new string[0] : ExcludedTables.Split(new string[] { "','" }, StringSplitOptions.None);
            for (int i = 0; i < tables.Length; i++)
            {
                names.Add(dbconn.ParamSyntax + "TABLE" + i.ToString());
                param.Add(dbconn.ParamSyntax + "TABLE" + i.ToString(), tables[i]);
            }
            return new SQLDAL().Fill("SELECT TABLE_NAME, COLUMN_NAME, DATA_TYPE FROM INFORMATION_SCHEMA.COLUMNS" +
                (names.Count > 0 ? " WHERE TABLE_NAME NOT IN (" + string.Join(", ", names) + ")" : string.Empty) + " ORDER BY TABLE_NAME, ORDINAL_POSITION", param, dbconn);
        }
        #region Reimbursement listing (REIMBURSEMENTLIST and its items REIMBURSEMENTLIST_ITEM)

        /// <summary>
        /// The reimbursements (one row per applied expense) of the employees of cQuery whose status
        /// is in ParentStatus (a list of quoted statuses, e.g. "'1','2'") and that hold an item of
        /// ChildStatus, applied between FromDate and ToDate (yyyy-MM-dd) when they are given.
        /// </summary>
        public DataTable GetReimbursementHeaderDistinct(string ParentStatus, string ChildStatus, DbConnect dbconn, string cQuery, string FromDate, string ToDate)
        {
            Dictionary<string, object> param = new Dictionary<string, object> { { dbconn.ParamSyntax + "CHILDSTATUS", ChildStatus } };
            List<string> names = new List<string>();
            foreach (string status in (ParentStatus ?? string.Empty).Split(','))
            {
                names.Add(dbconn.ParamSyntax + "STATUS" + names.Count.ToString());
                param.Add(dbconn.ParamSyntax + "STATUS" + (names.Count - 1).ToString(), status.Trim().Trim('\''));
            }
            string strSQL = "SELECT DISTINCT L.APPLIEDEXPENSEID AS ParentId, L.APPLIEDEXPENSEID AS AppliedExpenseId, L.REIMB_CODE AS ReimbCode, L.EMPNO AS EmpNo, EMPLOYEE.EMP_NAME AS EmpName, "
                + "L.APPLIEDDATE AS AppliedDate, L.STATUS AS Status, L.PAYPERIOD AS PayPeriod, L.PAYCYCLE AS PayCycle, L.RESPONDERCOMMENT AS ResponderComment "
                + "FROM REIMBURSEMENTLIST L INNER JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = L.EMPNO "
                + "WHERE L.STATUS IN (" + string.Join(",", names) + ") AND EXISTS (SELECT 1 FROM REIMBURSEMENTLIST_ITEM I WHERE I.PARENTID = L.APPLIEDEXPENSEID AND ISNULL(I.STATUS, '') = " + dbconn.ParamSyntax + "CHILDSTATUS)";
            if (!string.IsNullOrEmpty(FromDate) && !string.IsNullOrEmpty(ToDate))
            {
                strSQL += " AND L.APPLIEDDATE >= " + dbconn.ParamSyntax + "FROMDATE AND L.APPLIEDDATE < DATEADD(DAY, 1, " + dbconn.ParamSyntax + "TODATE)";
                param.Add(dbconn.ParamSyntax + "FROMDATE", Convert.ToDateTime(FromDate));
                param.Add(dbconn.ParamSyntax + "TODATE", Convert.ToDateTime(ToDate));
            }
            return Fill(strSQL + (cQuery ?? string.Empty) + " ORDER BY L.EMPNO, L.APPLIEDEXPENSEID", param, dbconn);
        }

        /// <summary>
        /// The reimbursements that came in through the expense API, applied between FromDate and
        /// ToDate: GetReimbursementHeaderDistinct over those dates.
        /// </summary>
        public DataTable ApiGetReimbursementList(string ParentStatus, string ChildStatus, string cQuery, DateTime FromDate, DateTime ToDate, DbConnect dbconn)
        {
            return GetReimbursementHeaderDistinct(ParentStatus, ChildStatus, dbconn, cQuery,
                FromDate == DateTime.MinValue ? null : FromDate.ToString("yyyy-MM-dd"), ToDate == DateTime.MinValue ? null : ToDate.ToString("yyyy-MM-dd"));
        }

        /// <summary>
        /// The expense items of the applied expense AppliedExpenseId.
        /// </summary>
        public DataTable GetReimbursementListItems(string AppliedExpenseId, DbConnect dbconn)
        {
            return Fill("SELECT PARENTID AS ParentId, EXPENSEITEMID AS ExpenseItemId, ITEMCODE AS ItemCode, ISNULL(APPROVEDAMOUNT, 0) AS ApprovedAmount, DESCRIPTION AS Description, "
                + "DATEOFEXPENSE AS DateofExpense, CLAIMTYPE AS ClaimType, LEDGER AS Ledger, EXPENSECATEGORY AS ExpenseCategory, PROJECTCODE AS ProjectCode, "
                + "INVOICENUMBER AS InvoiceNumber, ALLOWANCECODE AS AllowanceCode, STATUS AS Status FROM REIMBURSEMENTLIST_ITEM WHERE PARENTID = " + dbconn.ParamSyntax + "PARENTID ORDER BY EXPENSEITEMID",
                new Dictionary<string, object> { { dbconn.ParamSyntax + "PARENTID", AppliedExpenseId } }, dbconn);
        }

        /// <summary>
        /// The items of the applied expense AppliedExpenseId with the employee they are paid to
        /// (EmpNo, AllowanceCode, ApprovedAmount), for the transfer into the pay records.
        /// </summary>
        public DataTable GetReimbursementListItemsForProcess(string AppliedExpenseId, DbConnect dbconn)
        {
            return Fill("SELECT L.EMPNO AS EmpNo, I.ALLOWANCECODE AS AllowanceCode, ISNULL(I.APPROVEDAMOUNT, 0) AS ApprovedAmount, I.EXPENSEITEMID AS ExpenseItemId "
                + "FROM REIMBURSEMENTLIST_ITEM I INNER JOIN REIMBURSEMENTLIST L ON L.APPLIEDEXPENSEID = I.PARENTID WHERE I.PARENTID = " + dbconn.ParamSyntax + "PARENTID ORDER BY I.EXPENSEITEMID",
                new Dictionary<string, object> { { dbconn.ParamSyntax + "PARENTID", AppliedExpenseId } }, dbconn);
        }

        #endregion
    }
}
