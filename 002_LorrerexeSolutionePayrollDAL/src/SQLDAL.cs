using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Generic data access over any table: lookups built from column lists and search items,
    /// record checks, dynamic selects and the import/export statements of the import module and
    /// the global change.
    /// </summary>
    public partial class SQLDAL
    {
        public SQLDAL() { }

        /// <summary>
        /// Runs "select * FROM table WHERE where order" as dynamic SQL. select is the leading
        /// part (e.g. "SELECT TOP 1 "); where and order are written for a quoted string, so their
        /// quotes come doubled (EMP_NO=''A001'').
        /// </summary>
        public DataTable SelectAndInsertDynamically(string select, string table, string where, string order, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "EXEC('" + select + " * FROM " + table + (string.IsNullOrEmpty(where) ? "" : " WHERE " + where) + " " + order + "')";
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        private DataTable Fill(string strSQL, Dictionary<string, object> param, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        /// <summary>
        /// A connection opened from the static settings (DbConnect.SetDbVar), for the lookups the
        /// import calls with its process header only.
        /// </summary>
        private DbConnect OpenDefault()
        {
            DbConnect dbconn = new DbConnect();
            if (!dbconn.OpenConnection()) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dbconn;
        }

        /// <summary>
        /// " WHERE col1 = @P0 AND col2 = @P1 ..." from the search items (SearchType is the column,
        /// SearchParam the value), adding their values to param.
        /// </summary>
        private string WhereClause(List<Search> searches, Dictionary<string, object> param, DbConnect dbconn)
        {
            List<string> conds = new List<string>();
            for (int i = 0; searches != null && i < searches.Count; i++)
            {
                string column = (searches[i].SearchType ?? string.Empty).Trim();
                conds.Add(column + " = " + dbconn.ParamSyntax + "P" + i.ToString());
                param.Add(dbconn.ParamSyntax + "P" + i.ToString(), searches[i].SearchParam);
            }
            return conds.Count == 0 ? string.Empty : " WHERE " + string.Join(" AND ", conds);
        }

        private static string Identifier(string name)
        {
            return name.Trim();
        }

        /// <summary>
        /// True when the table has a row matching every search item.
        /// </summary>
        public bool HasRecord(DbConnect dbconn, List<Search> searches, string table)
        {
            return HasRecordReturnDataTable(dbconn, searches, table).Rows.Count > 0;
        }

        public bool HasRecord(PHeader pheader, List<Search> searches, string table)
        {
            DbConnect dbconn = OpenDefault();
            try { return HasRecord(dbconn, searches, table); }
            finally { dbconn.CloseConnection(); }
        }

        /// <summary>
        /// The table's rows matching every search item.
        /// </summary>
        public DataTable HasRecordReturnDataTable(DbConnect dbconn, List<Search> searches, string table)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            string strSQL = "SELECT * FROM " + Identifier(table) + WhereClause(searches, param, dbconn);
            return Fill(strSQL, param, dbconn);
        }

        public DataTable HasRecord_Dt(DbConnect dbconn, List<Search> searches, string table)
        {
            return HasRecordReturnDataTable(dbconn, searches, table);
        }

        public DataTable HasRecord_Dt(PHeader pheader, List<Search> searches, string table)
        {
            DbConnect dbconn = OpenDefault();
            try { return HasRecordReturnDataTable(dbconn, searches, table); }
            finally { dbconn.CloseConnection(); }
        }

        public DataTable HasRecordDetails(PHeader pheader, List<Search> searches, string table)
        {
            return HasRecord_Dt(pheader, searches, table);
        }

        /// <summary>
        /// True when the table has a row matching every search item.
        /// </summary>
        public bool ValidateRecord(string table, List<Search> searches, DbConnect dbconn)
        {
            return HasRecord(dbconn, searches, table);
        }

        /// <summary>
        /// The given columns (every column when none are given) of the table's rows matching
        /// every search item.
        /// </summary>
        public DataTable GetData(DbConnect dbconn, string[] columns, List<Search> searches, string table)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            string select = "*";
            if (columns != null && columns.Length > 0)
            {
                List<string> cols = new List<string>();
                foreach (string c in columns) cols.Add(Identifier(c));
                select = string.Join(", ", cols);
            }
            string strSQL = "SELECT " + select + " FROM " + Identifier(table) + WhereClause(searches, param, dbconn);
            return Fill(strSQL, param, dbconn);
        }

        public DataTable GetData(DbConnect dbconn, List<Search> searches, string table)
        {
            return GetData(dbconn, null, searches, table);
        }

        /// <summary>
        /// As GetData, with each item naming its column and value (SearchBy).
        /// </summary>
        public DataTable GetDataBy(DbConnect dbconn, string[] columns, List<SearchBy> searches, string table)
        {
            List<Search> list = new List<Search>();
            foreach (SearchBy s in searches) list.Add(new Search { SearchType = s.ColumnName, SearchParam = s.ColumnValue });
            return GetData(dbconn, columns, list, table);
        }

        /// <summary>
        /// Runs a statement the program built itself and returns its rows.
        /// </summary>
        public DataTable GetDataWithSelectedSQLQuery(DbConnect dbconn, string SQLQuery)
        {
            return Fill(SQLQuery, null, dbconn);
        }

        /// <summary>
        /// The table's columns with no rows.
        /// </summary>
        public DataTable LoadEmptyTable(string table, DbConnect dbconn)
        {
            DataTable dt = Fill("SELECT * FROM " + Identifier(table) + " WHERE 1 = 0", null, dbconn);
            dt.TableName = table;
            return dt;
        }

        public void cleartable(string table, DbConnect dbconn)
        {
            dbconn.ExecuteNonQuery("DELETE FROM " + Identifier(table), dbconn.dbTrans);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        /// <summary>
        /// The user tables of the database (TABLE_NAME).
        /// </summary>
        public DataTable LoadTable(DbConnect dbconn)
        {
            return Fill("SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_TYPE = 'BASE TABLE' ORDER BY TABLE_NAME", null, dbconn);
        }

        /// <summary>
        /// The columns of the table (COLUMN_NAME, DATA_TYPE, CHARACTER_MAXIMUM_LENGTH).
        /// </summary>
        public DataTable LoadColumn(string table, DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object> { { dbconn.ParamSyntax + "TABLE_NAME", table } };
            return Fill("SELECT COLUMN_NAME, DATA_TYPE, CHARACTER_MAXIMUM_LENGTH FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = " +
                dbconn.ParamSyntax + "TABLE_NAME ORDER BY ORDINAL_POSITION", param, dbconn);
        }

        /// <summary>
        /// The tables (not views) that hold the employee number, with that column (TABLE_NAME, COLUMN_NAME, DATA_TYPE):
        /// the employee deletes clear the employee's rows from each.
        /// </summary>
        public DataTable LoadTablesAndColumns(DbConnect dbconn)
        {
            return Fill("SELECT TABLE_NAME, COLUMN_NAME, DATA_TYPE FROM INFORMATION_SCHEMA.COLUMNS WHERE COLUMN_NAME = 'EMP_NO' AND TABLE_NAME IN (SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_TYPE = 'BASE TABLE') ORDER BY TABLE_NAME, ORDINAL_POSITION", null, dbconn);
        }

        public static DataTable LoadTablesAndColumns(DbToken token)
        {
            DbConnect dbconn = new DbConnect();
            if (!dbconn.OpenConnection(token)) { throw new Exception(dbconn.ErrMsg.Trim()); }
            try { return new SQLDAL().LoadTablesAndColumns(dbconn); }
            finally { dbconn.CloseConnection(); }
        }

        /// <summary>
        /// The data type of the column, or "" when the table has no such column.
        /// </summary>
        public string LoadDataType(string column, string table, DbConnect dbconn)
        {
            object result = null;
            Dictionary<string, object> param = new Dictionary<string, object> { { dbconn.ParamSyntax + "TABLE_NAME", table }, { dbconn.ParamSyntax + "COLUMN_NAME", column } };
            dbconn.ExecuteScalar("SELECT DATA_TYPE FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = " + dbconn.ParamSyntax + "TABLE_NAME AND COLUMN_NAME = " +
                dbconn.ParamSyntax + "COLUMN_NAME", dbconn.dbTrans, ref result, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return (result == null || result == DBNull.Value) ? string.Empty : result.ToString().Trim();
        }

        /// <summary>
        /// The maximum length of the column (0 when it has none).
        /// </summary>
        public int LoadSize(string column, string table, DbConnect dbconn)
        {
            object result = null;
            Dictionary<string, object> param = new Dictionary<string, object> { { dbconn.ParamSyntax + "TABLE_NAME", table }, { dbconn.ParamSyntax + "COLUMN_NAME", column } };
            dbconn.ExecuteScalar("SELECT CHARACTER_MAXIMUM_LENGTH FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = " + dbconn.ParamSyntax + "TABLE_NAME AND COLUMN_NAME = " +
                dbconn.ParamSyntax + "COLUMN_NAME", dbconn.dbTrans, ref result, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return (result == null || result == DBNull.Value) ? 0 : Convert.ToInt32(result);
        }

        /// <summary>
        /// "1" when the table has the column, else "0".
        /// </summary>
        public string CheckColumnExist(string table, string column, DbConnect dbconn)
        {
            return LoadDataType(column, table, dbconn) == string.Empty ? "0" : "1";
        }

        /// <summary>
        /// The time stamp column of the row whose unique column holds the value.
        /// </summary>
        public DataTable GetTimeStamp(string table, string column, string uniqueColumn, object uniqueValue, DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object> { { dbconn.ParamSyntax + "VALUE", uniqueValue } };
            return Fill("SELECT " + Identifier(column) + " FROM " + Identifier(table) + " WHERE " + Identifier(uniqueColumn) + " = " + dbconn.ParamSyntax + "VALUE", param, dbconn);
        }

        /// <summary>
        /// The employees whose numbers are listed in EmpList (joined by "','").
        /// </summary>
        public DataTable GetAllEmployees(string EmpList, DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            List<string> names = new List<string>();
            string[] emps = (EmpList ?? string.Empty).Split(new string[] { "','" }, StringSplitOptions.None);
            for (int i = 0; i < emps.Length; i++)
            {
                names.Add(dbconn.ParamSyntax + "EMP" + i.ToString());
                param.Add(dbconn.ParamSyntax + "EMP" + i.ToString(), emps[i].Replace("''", "'"));
            }
            return Fill("SELECT * FROM EMPLOYEE WHERE EMP_NO IN (" + string.Join(",", names) + ")", param, dbconn);
        }

        /// <summary>
        /// The description of the code (any category), or "" when there is none.
        /// </summary>
        public string GetDescByCode(string Code, DbConnect dbconn)
        {
            object result = null;
            Dictionary<string, object> param = new Dictionary<string, object> { { dbconn.ParamSyntax + "CODE", Code } };
            dbconn.ExecuteScalar("SELECT TOP 1 [DESC] FROM CODE WHERE CODE = " + dbconn.ParamSyntax + "CODE", dbconn.dbTrans, ref result, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return (result == null || result == DBNull.Value) ? string.Empty : result.ToString().Trim();
        }

        /// <summary>
        /// The values the import built as SQL literals, each followed by "," (by "^" where SQLBAL.exporttotable
        /// changed the commas, the SYTEREN calendar import).
        /// </summary>
        private static List<string> ImportValues(string values)
        {
            List<string> list = new List<string>();
            StringBuilder cur = new StringBuilder();
            bool quoted = false;
            foreach (char c in values ?? string.Empty)
            {
                if (c == '\'') quoted = !quoted;
                if ((c == ',' || c == '^') && !quoted) { list.Add(cur.ToString()); cur.Clear(); continue; }
                cur.Append(c);
            }
            if (cur.ToString().Trim().Length > 0) list.Add(cur.ToString());
            return list;
        }

        /// <summary>
        /// The column list "[A],[B],..." the import built.
        /// </summary>
        private static List<string> ImportColumns(string columns)
        {
            List<string> list = new List<string>();
            foreach (string c in (columns ?? string.Empty).Split(','))
                if (c.Trim().Length > 0) list.Add(c.Trim());
            return list;
        }

        /// <summary>
        /// Inserts one imported row: columns "[A],[B],..." with values the import built as SQL
        /// literals, each followed by "," (see ImportValues). key receives the new identity (0 when the table has
        /// none). Returns the statement's description for the import log.
        /// </summary>
        public string exporttotable(string columns, string values, string table, DbConnect dbconn, ref int key)
        {
            List<string> cols = ImportColumns(columns);
            List<string> vals = ImportValues(values);
            string strSQL = "INSERT INTO " + Identifier(table) + " (" + string.Join(",", cols) + ") VALUES (" + string.Join(",", vals) + "); SELECT CAST(ISNULL(SCOPE_IDENTITY(), 0) AS INT)";
            int id = 0;
            dbconn.ExecuteScalar(strSQL, dbconn.dbTrans, ref id);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            key = id;
            return "Insert " + table + " (" + string.Join(",", cols) + ") Values (" + string.Join("^", vals) + ")";
        }

        /// <summary>
        /// Updates the imported row whose key columns hold keyValues: every other listed column
        /// takes its value (SQL literals each followed by "," (see ImportValues), in the order of "[A],[B],...").
        /// Returns the statement's description for the import log.
        /// </summary>
        public string exporttotableUpdate(string[] keyValues, string[] keyColumns, string columns, string values, string table, DbConnect dbconn, bool skipKeyColumns)
        {
            List<string> cols = ImportColumns(columns);
            List<string> vals = ImportValues(values);
            Dictionary<string, object> param = new Dictionary<string, object>();
            List<string> keys = new List<string>();
            List<string> where = new List<string>();
            for (int i = 0; i < keyColumns.Length; i++)
            {
                if (string.IsNullOrEmpty(keyColumns[i])) continue;
                string column = Identifier(keyColumns[i].Trim('[', ']'));
                keys.Add(column.ToUpper());
                where.Add("[" + column + "] = " + dbconn.ParamSyntax + "K" + i.ToString());
                param.Add(dbconn.ParamSyntax + "K" + i.ToString(), keyValues[i]);
            }
            List<string> sets = new List<string>();
            for (int i = 0; i < cols.Count && i < vals.Count; i++)
            {
                if (skipKeyColumns && keys.Contains(cols[i].Trim('[', ']').Replace("]]", "]").ToUpper())) continue;
                sets.Add(cols[i] + " = " + vals[i]);
            }
            if (sets.Count == 0) return string.Empty;
            string strSQL = "UPDATE " + Identifier(table) + " SET " + string.Join(", ", sets) + (where.Count > 0 ? " WHERE " + string.Join(" AND ", where) : "");
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return "Update " + table + " Set " + string.Join("^", sets) + (where.Count > 0 ? " Where " + string.Join(" And ", keys) : "");
        }

        /// <summary>
        /// Creates the import's own table "[col] type(len),..." when it does not exist yet.
        /// Returns "" or the description of the creation.
        /// </summary>
        public string createtableifnotexists(string tableDefinition, ref string table, DbConnect dbconn)
        {
            string name = Identifier(table);
            object exists = null;
            Dictionary<string, object> param = new Dictionary<string, object> { { dbconn.ParamSyntax + "TABLE_NAME", name } };
            dbconn.ExecuteScalar("SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = " + dbconn.ParamSyntax + "TABLE_NAME", dbconn.dbTrans, ref exists, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            if (exists != null && exists != DBNull.Value && Convert.ToInt32(exists) > 0) return string.Empty;
            dbconn.ExecuteNonQuery("CREATE TABLE " + name + " (" + tableDefinition + ")", dbconn.dbTrans);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return "Create " + name + " ";
        }

        /// <summary>
        /// The tables and columns that hold an employee number (UPDATETBL: MODULE, TABLE_NAME,
        /// COLUMN_NAME), which a change of employee number updates.
        /// </summary>
        public DataTable GetUpdateTable(DbConnect dbconn)
        {
            return Fill("SELECT MODULE, TABLE_NAME, COLUMN_NAME FROM UPDATETBL ORDER BY MODULE, TABLE_NAME", null, dbconn);
        }

        /// <summary>
        /// Every foreign key of the database with its table and STATUS (ENABLED or DISABLED).
        /// </summary>
        public static DataTable GetForeignKeyConstraintStatus(DbToken token)
        {
            DbConnect dbconn = new DbConnect();
            if (!dbconn.OpenConnection(token)) { throw new Exception(dbconn.ErrMsg.Trim()); }
            try
            {
                return new SQLDAL().Fill("SELECT OBJECT_NAME(parent_object_id) AS TABLE_NAME, name AS CONSTRAINT_NAME, " +
                    " CASE WHEN is_disabled = 1 THEN 'DISABLED' ELSE 'ENABLED' END AS STATUS FROM sys.foreign_keys ORDER BY 1", null, dbconn);
            }
            finally { dbconn.CloseConnection(); }
        }

        /// <summary>
        /// Sets the status of the reimbursements whose codes are listed in ReimbCodes (joined by
        /// "','").
        /// </summary>
        public void UpdateReimbursementStatusByReimbCode(string ReimbCodes, string Status, DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object> { { dbconn.ParamSyntax + "STATUS", Status } };
            List<string> names = new List<string>();
            string[] codes = (ReimbCodes ?? string.Empty).Split(new string[] { "','" }, StringSplitOptions.None);
            for (int i = 0; i < codes.Length; i++)
            {
                names.Add(dbconn.ParamSyntax + "CODE" + i.ToString());
                param.Add(dbconn.ParamSyntax + "CODE" + i.ToString(), codes[i]);
            }
            dbconn.ExecuteNonQuery("UPDATE REIMBURSEMENTLIST SET STATUS = " + dbconn.ParamSyntax + "STATUS WHERE REIMB_CODE IN (" + string.Join(",", names) + ")", dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }
    }
}
