using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;

namespace Lorrerex.eSolution.Class
{
    /// <summary>
    /// Lenient conversions of database and screen values: null, DBNull and text that does not
    /// parse give the type's empty value.
    /// </summary>
    public static class Extensions
    {
        public static string ToTrim(this object obj)
        {
            if (obj == DBNull.Value || obj == null) return string.Empty;
            return obj.ToString().Trim();
        }

        public static int ToInt(this object obj)
        {
            if (obj == DBNull.Value || obj == null) return 0;
            int no = 0;
            if (int.TryParse(obj.ToString().Trim(), out no)) return no;
            return 0;
        }

        public static double ToDouble(this object obj)
        {
            if (obj == DBNull.Value || obj == null) return 0;
            double no = 0;
            if (double.TryParse(obj.ToString().Trim(), out no)) return no;
            return 0;
        }

        public static DateTime ToDateTime(this object obj)
        {
            if (obj == DBNull.Value || obj == null) return DateTime.MinValue;
            if (obj is DateTime) return (DateTime)obj;
            DateTime dt = DateTime.MinValue;
            DateTime.TryParse(obj.ToString().Trim(), out dt);
            return dt;
        }

        public static DateTime LastDayOfMonth(this DateTime date)
        {
            return new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month));
        }

        /// <summary>
        /// One column per public property of T, one row per item; null values are stored as
        /// DBNull.
        /// </summary>
        public static DataTable ToTable<T>(this IEnumerable<T> items)
        {
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(typeof(T));
            DataTable table = new DataTable(typeof(T).Name);
            foreach (PropertyDescriptor prop in properties)
                table.Columns.Add(prop.Name, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType);

            if (items == null) return table;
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
