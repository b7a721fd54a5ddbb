using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Generic data access over any table: lookups built from column lists and search items,
    /// record checks, dynamic selects and the import/export statements of the import module and
    /// the global change.
    /// </summary>
    public class SQLDAL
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
    }
}
