using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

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
        /// The tables (not views) that hold the employee number, with that column (TABLE_NAME, COLUMN_NAME,
        /// DATA_TYPE), except the tables listed in ExcludedTables (names joined by "','").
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
            return new SQLDAL().Fill("SELECT TABLE_NAME, COLUMN_NAME, DATA_TYPE FROM INFORMATION_SCHEMA.COLUMNS WHERE COLUMN_NAME = 'EMP_NO' AND TABLE_NAME IN (SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_TYPE = 'BASE TABLE')" +
                (names.Count > 0 ? " AND TABLE_NAME NOT IN (" + string.Join(", ", names) + ")" : string.Empty) + " ORDER BY TABLE_NAME, ORDINAL_POSITION", param, dbconn);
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
        #region Global change (one column of one employee's row)

        private void UpdateColumn(string table, string column, string empNoColumn, string empNo, object value, DbConnect dbconn)
        {
            string strSQL = "UPDATE [" + Identifier(table) + "] SET [" + Identifier(column) + "] = " + dbconn.ParamSyntax + "VALUE WHERE [" + Identifier(empNoColumn) + "] = " + dbconn.ParamSyntax + "EMP_NO";
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, new Dictionary<string, object> { { dbconn.ParamSyntax + "VALUE", value ?? DBNull.Value }, { dbconn.ParamSyntax + "EMP_NO", empNo } });
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        private static object GlobalValue(string value)
        {
            return string.IsNullOrEmpty(value) ? (object)DBNull.Value : value;
        }

        /// <summary>
        /// Sets obj.COLUMN_NAME of obj.TABLE_NAME to obj.COLUMN_VALUE (NULL when empty) for the
        /// employee obj.EMP_NO_VALUE (in the column obj.EMP_NO_COLUMN).
        /// </summary>
        public void UpdateGlobalChange(GlobalChangeSchema obj, DbConnect dbconn)
        {
            UpdateColumn(obj.TABLE_NAME, obj.COLUMN_NAME, obj.EMP_NO_COLUMN, obj.EMP_NO_VALUE, GlobalValue(obj.COLUMN_VALUE), dbconn);
        }

        /// <summary>
        /// The same change written to the column ColumnName of obj.TABLE_NAME (the EMPLOYEE copy of
        /// a career code).
        /// </summary>
        public void UpdateGlobalChange(GlobalChangeSchema obj, string ColumnName, DbConnect dbconn)
        {
            UpdateColumn(obj.TABLE_NAME, ColumnName, obj.EMP_NO_COLUMN, obj.EMP_NO_VALUE, GlobalValue(obj.COLUMN_VALUE), dbconn);
        }

        /// <summary>
        /// The education code, stored in EDUCATION_CODE whichever spelling the change names.
        /// </summary>
        public void UpdateGlobalEducationCode(GlobalChangeSchema obj, DbConnect dbconn)
        {
            UpdateColumn(obj.TABLE_NAME, "EDUCATION_CODE", obj.EMP_NO_COLUMN, obj.EMP_NO_VALUE, GlobalValue(obj.COLUMN_VALUE), dbconn);
        }

        /// <summary>
        /// The employee's or employer's voluntary fund rate (Malaysia): a number, 0 when empty.
        /// </summary>
        public void UpdateGlobalEEERVoluntary(GlobalChangeSchema obj, DbConnect dbconn)
        {
            double rate;
            double.TryParse(obj.COLUMN_VALUE, out rate);
            UpdateColumn(obj.TABLE_NAME, obj.COLUMN_NAME, obj.EMP_NO_COLUMN, obj.EMP_NO_VALUE, rate, dbconn);
        }

        /// <summary>
        /// The semi-monthly payment follows the mid-month percent: IS_SEMI_MTH "T" when it is above
        /// 0, else "F".
        /// </summary>
        public void UpdateGlobalChangeSemimonth(GlobalChangeSchema obj, DbConnect dbconn)
        {
            double percent;
            double.TryParse(obj.COLUMN_VALUE, out percent);
            UpdateColumn(obj.TABLE_NAME, "IS_SEMI_MTH", obj.EMP_NO_COLUMN, obj.EMP_NO_VALUE, percent > 0 ? "T" : "F", dbconn);
        }

        #endregion

        /// <summary>
        /// The import logics named PLName with their import headers and the template headers of
        /// their conditions (PLID, PHID, THID; 0 where a logic has none).
        /// </summary>
        public DataTable LoadByPLogicName(string PLName, DbConnect dbconn)
        {
            return Fill("SELECT DISTINCT P.PLID, ISNULL(H.PHID, 0) AS PHID, ISNULL(C.THID, 0) AS THID FROM PLOGIC P LEFT JOIN PHEADER H ON H.PLID = P.PLID "
                + "LEFT JOIN PDETAIL D ON D.PHID = H.PHID LEFT JOIN TCONDITION C ON C.TCID = D.TCID WHERE P.PLNAME = " + dbconn.ParamSyntax + "PLNAME",
                new Dictionary<string, object> { { dbconn.ParamSyntax + "PLNAME", PLName } }, dbconn);
        }

        /// <summary>
        /// An empty P_HTRX (the pay history's columns), without its ID column unless withID.
        /// </summary>
        public DataTable LoadEmptyPhTrx(bool withID, DbConnect dbconn)
        {
            DataTable dt = Fill("SELECT * FROM P_HTRX WHERE 1 = 0", null, dbconn);
            if (!withID && dt.Columns.Contains("ID")) dt.Columns.Remove("ID");
            return dt;
        }

        /// <summary>
        /// An empty YTDEMPL (the year-to-date columns, Malaysia's included).
        /// </summary>
        public DataTable LoadEmptyYtd_MY(DbConnect dbconn)
        {
            return Fill("SELECT * FROM YTDEMPL WHERE 1 = 0", null, dbconn);
        }

        /// <summary>
        /// The identity-management import (IDAM): every row of dt updates the row of the table
        /// dt.TableName whose key, dt's first column, holds the same value; the other columns take
        /// the row's values. Returns the import log, one line per row.
        /// </summary>
        public string exporttotableIDAMUpdate(DataTable dt, DbConnect dbconn)
        {
            System.Text.StringBuilder log = new System.Text.StringBuilder();
            if (dt.Columns.Count < 2) return string.Empty;
            string key = dt.Columns[0].ColumnName;
            List<string> sets = new List<string>();
            for (int c = 1; c < dt.Columns.Count; c++)
                sets.Add("[" + Identifier(dt.Columns[c].ColumnName) + "] = " + dbconn.ParamSyntax + "C" + c.ToString());
            string strSQL = "UPDATE [" + Identifier(dt.TableName) + "] SET " + string.Join(", ", sets) + " WHERE [" + Identifier(key) + "] = " + dbconn.ParamSyntax + "C0";
            foreach (DataRow dr in dt.Rows)
            {
                Dictionary<string, object> param = new Dictionary<string, object>();
                for (int c = 0; c < dt.Columns.Count; c++)
                    param.Add(dbconn.ParamSyntax + "C" + c.ToString(), dr[c] == null || dr[c].ToString() == string.Empty ? DBNull.Value : dr[c]);
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
                log.Append("Update " + dt.TableName + " Where " + key + " = " + dr[0].ToString() + Environment.NewLine);
            }
            return log.ToString();
        }
    }
}
