using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using FlexCel.Report;

namespace Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports
{
    /// <summary>
    /// Helpers the FlexCel report classes share: report parameters into a FlexCelReport, lists of
    /// report rows to and from DataTables.
    /// </summary>
    public static class FlexcelUtility
    {
        public enum Country
        {
            Singapore = 0,
            Malaysia = 1,
            Indonesia = 2,
        }

        public enum ReportSize
        {
            A4 = 0,
            FourInch = 4,
            FivePointFiveInch = 5,
        }

        /// <summary>
        /// Each parameter becomes a report value under its key, for the template's &lt;#KEY&gt; tags.
        /// </summary>
        public static void BindReportParameterToFlexCel(this FlexCelReport fr, Dictionary<string, string> param)
        {
            foreach (KeyValuePair<string, string> p in param)
                fr.SetValue(p.Key, p.Value);
        }

        /// <summary>
        /// One column per public property (nullable types as their underlying type), one row per item.
        /// </summary>
        public static DataTable CreateDataTable<T>(this IEnumerable<T> list, string tableName = null)
        {
            PropertyInfo[] properties = typeof(T).GetProperties();
            DataTable table = new DataTable();
            foreach (PropertyInfo prop in properties)
                table.Columns.Add(new DataColumn(prop.Name, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType));
            foreach (T rec in list)
            {
                object[] values = new object[properties.Length];
                for (int i = 0; i < properties.Length; i++)
                    values[i] = properties[i].GetValue(rec, null) ?? DBNull.Value;
                table.Rows.Add(values);
            }
            if (!string.IsNullOrEmpty(tableName)) table.TableName = tableName;
            return table;
        }

        public static List<T> CreateListFromTable<T>(this DataTable tbl) where T : new()
        {
            List<T> lst = new List<T>();
            foreach (DataRow r in tbl.Rows)
                lst.Add(CreateItemFromRow<T>(r));
            return lst;
        }

        /// <summary>
        /// Each column with a writable property of the same name and a value other than DBNull sets
        /// that property, converted to its type; strings are trimmed.
        /// </summary>
        public static T CreateItemFromRow<T>(DataRow row) where T : new()
        {
            T item = new T();
            foreach (DataColumn c in row.Table.Columns)
            {
                PropertyInfo p = typeof(T).GetProperty(c.ColumnName);
                if (p == null || row[c] == DBNull.Value || p.GetSetMethod() == null) continue;
                Type type = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                if (type == typeof(string))
                    p.SetValue(item, row[c].ToString().Trim(), null);
                else if (type == typeof(bool))
                {
                    string s = row[c].ToString().ToLower().Trim();
                    p.SetValue(item, s.StartsWith("t") || s.StartsWith("y"), null);
                }
                else if (type == typeof(byte[]))
                    p.SetValue(item, row[c] as byte[], null);
                else
                    p.SetValue(item, Convert.ChangeType(row[c], type), null);
            }
            return item;
        }

        public static string BooleanToString(this bool val)
        {
            if (val) return "TRUE";
            else return "FALSE";
        }
    }
}
