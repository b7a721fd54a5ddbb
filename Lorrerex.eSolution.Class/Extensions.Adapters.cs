using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;

namespace Lorrerex.eSolution.Class
{
    /// <summary>
    /// Lists of report items as named tables (the table name is the one a report template's tags use).
    /// </summary>
    public static class CollectionExtensions
    {
        /// <summary>
        /// One column per public property of T, one row per item; null values are stored as DBNull.
        /// </summary>
        public static DataTable ToDataTable<T>(this IEnumerable<T> items, string tableName)
        {
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(typeof(T));
            DataTable table = new DataTable(tableName);
            foreach (PropertyDescriptor prop in properties)
                table.Columns.Add(prop.Name, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType);
            foreach (T item in items)
            {
                DataRow row = table.NewRow();
                foreach (PropertyDescriptor prop in properties)
                    row[prop.Name] = prop.GetValue(item) ?? DBNull.Value;
                table.Rows.Add(row);
            }
            return table;
        }
    }
}
