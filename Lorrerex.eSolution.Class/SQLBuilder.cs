using System.Collections.Generic;
using System.Text;

namespace Lorrerex.eSolution.Class
{
    /// <summary>
    /// Builds one statement on a model's table from the parts a derived builder fills in:
    /// PassInColumns (select list, "[COL]=@COL" assignments or insert columns), InsertValues,
    /// Query (the WHERE conditions, joined by AND) and the order. SqlType 1 selects, 2 updates,
    /// 3 inserts (then selects the new identity) and 4 deletes. Parameter values go to
    /// sqlParameters under the names the text
    /// uses after "@".
    /// </summary>
    public class SQLBuilder<TModel>
    {
        public string TableName { get; set; }
        public int SqlType { get; set; } = 1;
        public TModel DataItem { get; set; }
        public string[] PassInColumns { get; set; } = new string[0];
        public string[] InsertValues { get; set; } = new string[0];
        public string[] Query { get; set; } = new string[0];
        public string[] OrderByColumns { get; set; } = new string[0];
        public Dictionary<string, object> sqlParameters = new Dictionary<string, object>();

        public SQLBuilder<TModel> OrderBy(params string[] columns)
        {
            OrderByColumns = columns;
            return this;
        }

        public string Sql
        {
            get
            {
                StringBuilder sql = new StringBuilder();
                switch (SqlType)
                {
                    case 2:
                        sql.Append("UPDATE ").Append(TableName).Append(" SET ").Append(string.Join(", ", PassInColumns));
                        AppendWhere(sql);
                        break;
                    case 3:
                        sql.Append("INSERT INTO ").Append(TableName)
                           .Append(" (").Append(string.Join(", ", PassInColumns)).Append(")")
                           .Append(" VALUES (").Append(string.Join(", ", InsertValues)).Append(")")
                           // the new row's identity, which the adapters' inserts read back as an int (DatabaseGroupAdapter.Insert)
                           .Append("; SELECT CAST(SCOPE_IDENTITY() AS INT)");
                        break;
                    case 4:
                        sql.Append("DELETE FROM ").Append(TableName);
                        AppendWhere(sql);
                        break;
                    default:
                        sql.Append("SELECT ").Append(PassInColumns.Length > 0 ? string.Join(", ", PassInColumns) : "*")
                           .Append(" FROM ").Append(TableName);
                        AppendWhere(sql);
                        if (OrderByColumns.Length > 0)
                            sql.Append(" ORDER BY ").Append(string.Join(", ", OrderByColumns));
                        break;
                }
                return sql.ToString();
            }
        }

        private void AppendWhere(StringBuilder sql)
        {
            if (Query != null && Query.Length > 0)
                sql.Append(" WHERE ").Append(string.Join(" AND ", Query));
        }
    }

    /// <summary>
    /// One query item: a column (or a raw condition when no value is given) and its values.
    /// </summary>
    public class QI
    {
        public QI(string item, params object[] value)
        {
            Item = item;
            Value = value;
        }

        public string Item { get; set; }
        public object Value { get; set; }
    }
}
