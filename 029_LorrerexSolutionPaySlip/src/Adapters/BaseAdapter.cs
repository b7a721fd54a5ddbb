/*
 * Gives PaySlip adapters direct SQL access. Each query method resolves a database helper from
 * DbConnToken on every call and passes the SQL and the optional condition dictionary through
 * unchanged. A helper turns the first column of a result table into a list of strings.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.Data;
using Lorrerex.Data.Helpers;
using Lorrerex.Shared;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Adapters;

namespace Lorrerex.Solution.PaySlip.Adapters
{
    public class BaseAdapter : Lorrerex.Solution.Shared.Adapters.BaseAdapter
    {
        public BaseAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }

        #region 重载
        public override string TableName { get; set; }
        #endregion

        #region 通用数据库查询
        /// <summary>
        /// This hides the inherited Open with new, so calls made through a reference of this type
        /// go to the helper's OpenTable.
        /// </summary>
        public new DataTable Open(string sql, string tableName = null, Dictionary<string, object> conditions = null)
        {
            return DbHelperFactory.Instance(DbConnToken).OpenTable(sql, tableName, conditions);
        }

        //内部大量数据通过ExecuteNonQuery执行执行，INSERT、DELETE、UPDATE的执行方式
        public int ExecuteNonQuery(string sql, Dictionary<string, object> conditions = null)
        {
            return DbHelperFactory.Instance(DbConnToken).ExecuteNonQuery(sql, conditions);
        }
        public object ExecuteScalar(string sql, Dictionary<string, object> conditions = null)
        {
            return DbHelperFactory.Instance(DbConnToken).ExecuteScalar(sql, conditions);
        }

        /// <summary>
        /// Reads column 0 of each row in order, converting with ToString and trimming. For example,
        /// " A01 " becomes "A01" and DBNull becomes an empty string. A table with no columns
        /// throws.
        /// </summary>
        public List<string> Datable0ToStringList(ref DataTable table)
        {
            List<string> list = new List<string>();
            foreach (DataRow dr in table.Rows) list.Add(dr[0].ToString().Trim());
            return list;
        }

        #endregion
    }
}
