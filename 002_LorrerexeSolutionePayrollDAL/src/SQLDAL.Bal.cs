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
    }
}
