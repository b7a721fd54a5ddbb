using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.Adapter
{
    /// <summary>
    /// The system parameters (table E_SETUP0: CATEGORY, SUB_CATEGORY, PARAM, VALUE, MEMO,
    /// SORT_ORDER) by category, subcategory, parameter name and value.
    /// </summary>
    public class ParameterAdapter
    {
        public enum OrderBy
        {
            Order,
            ParamAscending
        }

        public class ParameterQuery
        {
            public string Category { get; set; }
            public string SubCategory { get; set; }
            public string Param { get; set; }
            public string Value { get; set; }
            public string Access { get; set; }
        }

        public class Parameter
        {
            public Parameter()
            {
                Query = new ParameterQuery();
            }
            public ParameterQuery Query { get; set; }
            public OrderBy OrderBy { get; set; }
        }

        public string ErrMsg { get; set; }

        /// <summary>
        /// Puts the rows that match every non-empty field of the query into DbConn.dbDataSet under
        /// sTableName. E_SETUP0 has no access column, so Access selects nothing more.
        /// </summary>
        public bool Open(ref DbConnect DbConn, string sTableName, Parameter item)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            string sSQL = "SELECT * FROM E_SETUP0 WHERE 1 = 1";
            if (!string.IsNullOrEmpty(item.Query.Category)) { sSQL += " AND CATEGORY = @CATEGORY"; parameters.Add("@CATEGORY", item.Query.Category); }
            if (!string.IsNullOrEmpty(item.Query.SubCategory)) { sSQL += " AND SUB_CATEGORY = @SUB_CATEGORY"; parameters.Add("@SUB_CATEGORY", item.Query.SubCategory); }
            if (!string.IsNullOrEmpty(item.Query.Param)) { sSQL += " AND [PARAM] = @PARAM"; parameters.Add("@PARAM", item.Query.Param); }
            if (!string.IsNullOrEmpty(item.Query.Value)) { sSQL += " AND [VALUE] = @VALUE"; parameters.Add("@VALUE", item.Query.Value); }
            sSQL += item.OrderBy == OrderBy.ParamAscending ? " ORDER BY [PARAM]" : " ORDER BY SORT_ORDER";
            bool bResult = DbConn.OpenTable(sSQL, sTableName, parameters);
            if (!bResult) ErrMsg = DbConn.ErrMsg;
            return bResult;
        }

        /// <summary>
        /// Adds the parameter of the item's category (its members left null are left blank).
        /// </summary>
        public bool Insert(ref DbConnect DbConn, bool bWithTrans, MiscSettingItem item)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                { "@CATEGORY", (object)item.Category ?? System.DBNull.Value }, { "@SUB_CATEGORY", (object)item.SubCategory ?? System.DBNull.Value },
                { "@PARAM", item.Param }, { "@VALUE", (object)item.Value ?? System.DBNull.Value }, { "@MEMO", (object)item.Memo ?? System.DBNull.Value },
                { "@SORT_ORDER", (object)item.SortOrder ?? System.DBNull.Value },
            };
            bool bResult = DbConn.ExecuteNonQuery("INSERT INTO E_SETUP0 (CATEGORY, SUB_CATEGORY, [PARAM], [VALUE], MEMO, SORT_ORDER) VALUES (@CATEGORY, @SUB_CATEGORY, @PARAM, @VALUE, @MEMO, @SORT_ORDER)", bWithTrans, parameters);
            if (!bResult) ErrMsg = DbConn.ErrMsg;
            return bResult;
        }

        /// <summary>
        /// Writes the item's value, memo, subcategory and sort order (those not null) into the parameter of its
        /// category.
        /// </summary>
        public bool Update(ref DbConnect DbConn, bool bWithTrans, MiscSettingItem item)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object> { { "@CATEGORY", item.Category ?? string.Empty }, { "@PARAM", item.Param } };
            List<string> sets = new List<string>();
            if (item.Value != null) { sets.Add("[VALUE] = @VALUE"); parameters.Add("@VALUE", item.Value); }
            if (item.Memo != null) { sets.Add("MEMO = @MEMO"); parameters.Add("@MEMO", item.Memo); }
            if (item.SubCategory != null) { sets.Add("SUB_CATEGORY = @SUB_CATEGORY"); parameters.Add("@SUB_CATEGORY", item.SubCategory); }
            if (item.SortOrder != null) { sets.Add("SORT_ORDER = @SORT_ORDER"); parameters.Add("@SORT_ORDER", item.SortOrder); }
            if (sets.Count == 0) return true;
            bool bResult = DbConn.ExecuteNonQuery("UPDATE E_SETUP0 SET " + string.Join(", ", sets) + " WHERE CATEGORY = @CATEGORY AND [PARAM] = @PARAM", bWithTrans, parameters);
            if (!bResult) ErrMsg = DbConn.ErrMsg;
            return bResult;
        }

        /// <summary>
        /// Removes the parameter of the item's category.
        /// </summary>
        public bool Delete(ref DbConnect DbConn, bool bWithTrans, MiscSettingItem item)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object> { { "@CATEGORY", item.Category ?? string.Empty }, { "@PARAM", item.Param } };
            bool bResult = DbConn.ExecuteNonQuery("DELETE FROM E_SETUP0 WHERE CATEGORY = @CATEGORY AND [PARAM] = @PARAM", bWithTrans, parameters);
            if (!bResult) ErrMsg = DbConn.ErrMsg;
            return bResult;
        }
    }
}
