using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web.Script.Serialization;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class IrasApiBAL : BaseBAL, IIrasApiBAL
    {
        /// <summary>
        /// Rows of the table as a JSON array of objects (column name to value), written by the JavaScriptSerializer.
        /// </summary>
        public string DataTableToJsonWithJavaScriptSerializer(DataTable dt)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            serializer.MaxJsonLength = int.MaxValue;
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            foreach (DataRow dr in dt.Rows)
            {
                Dictionary<string, object> row = new Dictionary<string, object>();
                foreach (DataColumn col in dt.Columns)
                {
                    row.Add(col.ColumnName, dr[col] == DBNull.Value ? null : dr[col]);
                }
                rows.Add(row);
            }
            return serializer.Serialize(rows);
        }

        /// <summary>
        /// Rows of the table as a JSON array of objects (column name to the value's text), written by hand.
        /// </summary>
        public string DataTableToJsonWithStringBuilder(DataTable dt)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("[");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (i > 0) sb.Append(",");
                sb.Append("{");
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    if (j > 0) sb.Append(",");
                    sb.Append("\"" + System.Web.HttpUtility.JavaScriptStringEncode(dt.Columns[j].ColumnName) + "\":\"" + System.Web.HttpUtility.JavaScriptStringEncode(dt.Rows[i][j].ToString()) + "\"");
                }
                sb.Append("}");
            }
            sb.Append("]");
            return sb.ToString();
        }

        /// <summary>
        /// The employee table cut into tables of at most batchSize rows each, in row order.
        /// </summary>
        public List<DataTable> SplitTable(DataTable dtEmployee, int batchSize)
        {
            List<DataTable> tables = new List<DataTable>();
            DataTable batch = null;
            foreach (DataRow dr in dtEmployee.Rows)
            {
                if (batch == null || batch.Rows.Count == batchSize)
                {
                    batch = dtEmployee.Clone();
                    tables.Add(batch);
                }
                batch.ImportRow(dr);
            }
            return tables;
        }

        /// <summary>
        /// The detail part of a submission report: the parsed reply of the API as readable lines.
        /// </summary>
        private string ConvertHumanReadableMessage(JavaScriptSerializer serializer, dynamic message, string text)
        {
            return ConvertJsonToString(serializer, message);
        }

        /// <summary>
        /// A JSON text as "name: value" lines, nested objects and arrays indented below their name.
        /// </summary>
        private string ConvertJSONToText(string message)
        {
            StringBuilder sb = new StringBuilder();
            AppendJsonText(sb, new JavaScriptSerializer().DeserializeObject(message), "");
            return sb.ToString();
        }

        private void AppendJsonText(StringBuilder sb, object value, string indent)
        {
            IDictionary<string, object> obj = value as IDictionary<string, object>;
            if (obj != null)
            {
                foreach (KeyValuePair<string, object> item in obj)
                {
                    if (item.Value is IDictionary<string, object> || (item.Value is IEnumerable && !(item.Value is string)))
                    {
                        sb.Append(indent + item.Key + ":\r\n");
                        AppendJsonText(sb, item.Value, indent + "    ");
                    }
                    else
                        sb.Append(indent + item.Key + ": " + Convert.ToString(item.Value) + "\r\n");
                }
            }
            else if (value is IEnumerable && !(value is string))
            {
                foreach (object item in (IEnumerable)value)
                    AppendJsonText(sb, item, indent);
            }
            else
                sb.Append(indent + Convert.ToString(value) + "\r\n");
        }

        /// <summary>
        /// A JSON object, or an array of objects, as a table with one column per name and one row per object.
        /// </summary>
        private DataTable ConvertJSONToDataTable(string message)
        {
            DataTable dt = new DataTable();
            object value = new JavaScriptSerializer().DeserializeObject(message);
            IEnumerable rows = value is IDictionary<string, object> ? new object[] { value } : value as IEnumerable;
            if (rows == null) return dt;
            List<IDictionary<string, object>> objs = new List<IDictionary<string, object>>();
            foreach (object row in rows)
            {
                IDictionary<string, object> obj = row as IDictionary<string, object>;
                if (obj == null) continue;
                objs.Add(obj);
                foreach (string key in obj.Keys)
                    if (!dt.Columns.Contains(key)) dt.Columns.Add(key);
            }
            foreach (IDictionary<string, object> obj in objs)
            {
                DataRow dr = dt.NewRow();
                foreach (KeyValuePair<string, object> item in obj)
                    dr[item.Key] = Convert.ToString(item.Value);
                dt.Rows.Add(dr);
            }
            return dt;
        }
    }
}
