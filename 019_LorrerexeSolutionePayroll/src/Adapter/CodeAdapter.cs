using System.Collections.Generic;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    /// <summary>
    /// Loads the codes of one category of CODE into the connection's data set (GL's EVVIRIO pages: the cost
    /// centres, category CST), written from its callers: Open(ref conn, table, parameter) fills
    /// conn.dbDataSet.Tables[table] with the category's CODE and DESC rows in the order the parameter names.
    /// </summary>
    public class CodeAdapter
    {
        public enum Field { CODE, DESC }

        public enum OrderBy { Asc, Desc }

        public class Query
        {
            public string Category { get; set; }
        }

        public class Parameter
        {
            public Query Query { get; set; }
            public Field Field { get; set; }
            public OrderBy OrderBy { get; set; }
        }

        public bool Open(ref DbConnect DbConn, string sTableName, Parameter parameter)
        {
            string sql = "SELECT CODE, [DESC] FROM CODE WHERE CATEGORY = @CATEGORY ORDER BY [" + parameter.Field + "] " + (parameter.OrderBy == OrderBy.Desc ? "DESC" : "ASC");
            sql = sql.Replace("@", DbConn.ParamSyntax);
            return DbConn.OpenTable(sql, sTableName, new Dictionary<string, object> { { DbConn.ParamSyntax + "CATEGORY", parameter.Query.Category } });
        }

        /// <summary>
        /// The project codes (CODE category PRJ, as the report writer names the project codes) into
        /// conn.dbDataSet.Tables["CODETABLE"] with their CODE and DESC (TALRENIX PayrollCostingReport's project list).
        /// </summary>
        public bool OpenTMSProjectCode(ref DbConnect DbConn)
        {
            return Open(ref DbConn, "CODETABLE", new Parameter { Query = new Query { Category = "PRJ" }, Field = Field.CODE, OrderBy = OrderBy.Asc });
        }
    }
}
