using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Shared.Helpers
{
    /// <summary>
    /// What a handler was doing when the database failed.
    /// </summary>
    public enum ExceptionType
    {
        GetSelectDBContentFailed,
        DbInsert,
        DbUpdate,
        DbDelete
    }

    /// <summary>
    /// The exception handlers throw (or keep) when a database call fails: the failing call's
    /// exception and what was being done. With isLog set the failure is written to the log.
    /// </summary>
    public class CustomException : Exception
    {
        private readonly bool _isLog;

        public CustomException(bool isLog)
        {
            _isLog = isLog;
        }

        public Exception Exception { get; set; }

        public ExceptionType ExceptionType { get; set; }

        public bool IsLog
        {
            get { return _isLog; }
        }

        public override string Message
        {
            get { return ExceptionType + (Exception != null ? ": " + Exception.Message : string.Empty); }
        }
    }

    /// <summary>
    /// Fills entities from table rows: each property tagged [Field("COLUMN")] takes the row's
    /// value of that column, converted to the property's type (DBNull leaves the property as it is).
    /// </summary>
    public static class EntityHelper
    {
        /// <summary>
        /// The first row as T, or null when the table has no rows.
        /// </summary>
        public static T ToClass<T>(this DataTable table) where T : class, new()
        {
            if (table == null || table.Rows.Count == 0) return null;
            return table.Rows[0].ToClass<T>();
        }

        public static IEnumerable<T> ToCollection<T>(this DataTable table) where T : class, new()
        {
            List<T> list = new List<T>();
            if (table == null) return list;
            foreach (DataRow row in table.Rows) list.Add(row.ToClass<T>());
            return list;
        }

        public static T ToClass<T>(this DataRow row) where T : class, new()
        {
            T entity = new T();
            foreach (PropertyInfo property in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                FieldAttribute field = (FieldAttribute)Attribute.GetCustomAttribute(property, typeof(FieldAttribute));
                if (field == null || !property.CanWrite || !row.Table.Columns.Contains(field.Name)) continue;
                object value = row[field.Name];
                if (value == DBNull.Value) continue;
                property.SetValue(entity, ChangeType(value, property.PropertyType), null);
            }
            return entity;
        }

        public static object ChangeType(object value, Type type)
        {
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsInstanceOfType(value)) return value;
            if (target == typeof(string)) return Convert.ToString(value).Trim();
            if (target == typeof(bool))
            {
                string text = Convert.ToString(value).Trim();
                return text == "1" || text.Equals("Y", StringComparison.OrdinalIgnoreCase) || text.Equals("T", StringComparison.OrdinalIgnoreCase)
                    || text.Equals("true", StringComparison.OrdinalIgnoreCase);
            }
            return Convert.ChangeType(value, target);
        }
    }
}
