using System.Collections.Generic;
using Lorrerex.DbUtil;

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
    }
}
