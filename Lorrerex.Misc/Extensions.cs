using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;

namespace Lorrerex.Misc
{
    public static class Extensions
    {
        /// <summary>
        /// One column per public property of T, one row per item; null values are stored as
        /// DBNull.
        /// </summary>
        public static DataTable ToDataTable<T>(this IEnumerable<T> items)
        {
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(typeof(T));
            DataTable table = new DataTable();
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

        /// <summary>
        /// A copy of the array whose elements are copies too where they can be cloned.
        /// </summary>
        public static T[] DeepClone<T>(this T[] source)
        {
            if (source == null) return null;
            T[] copy = new T[source.Length];
            for (int i = 0; i < source.Length; i++)
            {
                ICloneable cloneable = source[i] as ICloneable;
                copy[i] = cloneable != null ? (T)cloneable.Clone() : source[i];
            }
            return copy;
        }
    }
}
