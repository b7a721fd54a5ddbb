using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// Extensions the GL output code calls on its code lists, texts and row sets.
    /// </summary>
    public static class BALExtensions
    {
        /// <summary>
        /// Whether the list holds the value, letter case ignored.
        /// </summary>
        public static bool Contain(this IEnumerable<string> list, string value)
        {
            return list.Any(x => string.Equals(x, value, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Whether the text holds the value, letter case ignored.
        /// </summary>
        public static bool Contain(this string text, string value)
        {
            return text.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// A pivot of the items: one row per distinct row key (its members as the first columns), one column per
        /// distinct column value, each cell the data selected from the items of that row and column.
        /// </summary>
        public static DataTable ToPivotTable<T, TColumn, TRow, TData>(this IEnumerable<T> source, Func<T, TColumn> columnSelector,
            Func<T, TRow> rowSelector, Func<IEnumerable<T>, TData> dataSelector)
        {
            DataTable table = new DataTable();
            PropertyInfo[] rowKeys = typeof(TRow).GetProperties();
            foreach (PropertyInfo key in rowKeys)
                table.Columns.Add(new DataColumn(key.Name, Nullable.GetUnderlyingType(key.PropertyType) ?? key.PropertyType));

            List<TColumn> columns = source.Select(columnSelector).Distinct().ToList();
            foreach (TColumn column in columns)
                table.Columns.Add(new DataColumn(Convert.ToString(column), typeof(TData)));

            foreach (IGrouping<TRow, T> group in source.GroupBy(rowSelector))
            {
                List<object> values = rowKeys.Select(key => key.GetValue(group.Key, null)).ToList();
                foreach (TColumn column in columns)
                    values.Add(dataSelector(group.Where(item => Equals(columnSelector(item), column))));
                table.Rows.Add(values.ToArray());
            }
            return table;
        }
    }
}
