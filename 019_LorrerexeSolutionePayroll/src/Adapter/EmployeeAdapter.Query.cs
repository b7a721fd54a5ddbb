using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class EmployeeAdapter
    {
        /// <summary>
        /// The tables (TABLE_NAME) and their columns (COLUMN_NAME) that hold an employee number (EMP_NO), into dt.
        /// </summary>
        public bool SearchTableAndColumn(ref DbConnect DbConn, ref DataTable dt)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "COLUMN_NAME", "EMP_NO");
            param.Add(DbConn.ParamSyntax + "TABLE_TYPE", "BASE TABLE");
            string sSql = "SELECT C.TABLE_NAME, C.COLUMN_NAME FROM INFORMATION_SCHEMA.COLUMNS C " +
                "INNER JOIN INFORMATION_SCHEMA.TABLES T ON T.TABLE_NAME = C.TABLE_NAME AND T.TABLE_SCHEMA = C.TABLE_SCHEMA " +
                "WHERE C.COLUMN_NAME = " + DbConn.ParamSyntax + "COLUMN_NAME AND T.TABLE_TYPE = " + DbConn.ParamSyntax + "TABLE_TYPE ORDER BY C.TABLE_NAME";
            bool fResult = DbConn.FillTable(sSql, false, ref dt, param);
            if (!fResult)
                ErrMsg = DbConn.ErrMsg;
            return fResult;
        }

        /// <summary>
        /// Deletes the rows of tableName whose columnName holds the value.
        /// </summary>
        public bool SearchAndDelete(ref DbConnect DbConn, string value, string tableName, string columnName)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "VALUE", value);
            string sSql = "DELETE FROM [" + tableName + "] WHERE [" + columnName + "] = " + DbConn.ParamSyntax + "VALUE";
            bool fResult = DbConn.ExecuteNonQuery(sSql, false, param);
            if (!fResult)
                ErrMsg = DbConn.ErrMsg;
            return fResult;
        }
    }
}
