using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Lorrerex.eSolution.Class;
using Lorrerex.Misc;

namespace Lorrerex.eSolution.ePayroll.BO
{
    /// <summary>
    /// Reads the Table and Field attributes of the model classes: table and column names, the
    /// column lists and conditions the SQL builders take, field values by column name, and the
    /// conversions between DataTables and model lists.
    /// </summary>
    public static class ObjectModelCollectionHelper
    {
        /// <summary>
        /// The name in the class's Table attribute, or the class name when it has none.
        /// </summary>
        public static string GetTableName(Type type)
        {
            TableAttribute table = (TableAttribute)Attribute.GetCustomAttribute(type, typeof(TableAttribute));
            return table != null ? table.Name : type.Name;
        }

        /// <summary>
        /// The column of the named property (its Field name), or the given name when the
        /// property has no Field attribute.
        /// </summary>
        public static string GetColumn(Type type, string propertyName)
        {
            PropertyInfo property = type.GetProperty(propertyName);
            FieldAttribute field = property != null ? GetField(property) : null;
            return field != null ? field.Name : propertyName;
        }

        /// <summary>
        /// The columns of obj's class. A column flagged DEFAULT is taken when it is an identity
        /// column and includeIdentity is set, or a plain column and includeNonIdentity is set; a
        /// column flagged with another given category (AUTOINC, UPDATE, ...) is always taken.
        /// </summary>
        public static List<string> GetColumns<T>(T obj, string category = "", bool includeNonIdentity = true, bool includeIdentity = true)
        {
            List<string> columns = new List<string>();
            foreach (KeyValuePair<PropertyInfo, FieldAttribute> item in GetFields(obj.GetType()))
            {
                bool inCategory = !string.IsNullOrEmpty(category) && category != "DEFAULT" && HasFlag(item.Value, category);
                bool isDefault = HasFlag(item.Value, "DEFAULT") && (item.Value.IsIdentity ? includeIdentity : includeNonIdentity);
                if (inCategory || isDefault)
                    columns.Add(item.Value.Name);
            }
            return columns;
        }

        /// <summary>
        /// The columns flagged with the category (AUDIT_INSERT, AUDIT_UPDATE, ...).
        /// </summary>
        public static List<string> GetColumnsByCategory<T>(T obj, string category)
        {
            return GetFields(obj.GetType()).Where(f => HasFlag(f.Value, category)).Select(f => f.Value.Name).ToList();
        }

        /// <summary>
        /// One condition per column whose value is set on obj (not null, not empty, not zero, not
        /// DateTime.MinValue).
        /// </summary>
        public static List<QI> GetConditions<T>(T obj)
        {
            List<QI> conditions = new List<QI>();
            foreach (KeyValuePair<PropertyInfo, FieldAttribute> item in GetFields(obj.GetType()))
            {
                object value = item.Key.GetValue(obj, null);
                if (IsSet(value))
                    conditions.Add(new QI(item.Value.Name, value));
            }
            return conditions;
        }

        public static object GetFieldValue<T>(Type type, string column, object item)
        {
            return GetFieldValue(type, column, item);
        }

        /// <summary>
        /// The value of the property mapped to the column (by Field name, else by property name).
        /// </summary>
        public static object GetFieldValue(Type type, string column, object item)
        {
            PropertyInfo property = FindProperty(type, column);
            if (property == null)
                throw new ArgumentException("No property of " + type.Name + " maps to column " + column + ".");
            return property.GetValue(item, null);
        }

        /// <summary>
        /// The values of the columns flagged with the categories, joined by the delimiter; with
        /// isDelimLastVal the delimiter also follows the last value.
        /// </summary>
        public static string GetStrFixedColumnsValues<T>(T obj, string categories, string delimiter = ", ", bool isDelimLastVal = true)
        {
            List<string> values = new List<string>();
            foreach (KeyValuePair<PropertyInfo, FieldAttribute> item in GetFields(obj.GetType()))
            {
                if (categories.Split(',').Any(c => HasFlag(item.Value, c.Trim())))
                    values.Add(Convert.ToString(item.Key.GetValue(obj, null)));
            }
            string result = string.Join(delimiter, values);
            return isDelimLastVal && values.Count > 0 ? result + delimiter : result;
        }

        public static string GetPropertyName<T, TProperty>(Expression<Func<T, TProperty>> expression)
        {
            Expression body = expression.Body is UnaryExpression unary ? unary.Operand : expression.Body;
            return ((MemberExpression)body).Member.Name;
        }

        public static DataTable ToDataTable<T>(IEnumerable<T> items, string tableName = "")
        {
            DataTable table = items.ToDataTable();
            table.TableName = tableName;
            return table;
        }

        /// <summary>
        /// One T per row; each property takes the value of its column (Field name, else property
        /// name, case-insensitive) where the table has it and the value is not DBNull.
        /// </summary>
        public static IList<T> ConvertTo<T>(DataTable table) where T : new()
        {
            List<T> list = new List<T>();
            if (table == null) return list;
            PropertyInfo[] properties = typeof(T).GetProperties().Where(p => p.CanWrite).ToArray();
            foreach (DataRow row in table.Rows)
            {
                T item = new T();
                foreach (PropertyInfo property in properties)
                {
                    FieldAttribute field = GetField(property);
                    string column = field != null && table.Columns.Contains(field.Name) ? field.Name : property.Name;
                    if (!table.Columns.Contains(column) || row[column] == DBNull.Value) continue;
                    // Columns match case-insensitively: a column spelt exactly as another property (PERIOD beside Period) is that one's.
                    if (table.Columns[column].ColumnName != property.Name && typeof(T).GetProperty(table.Columns[column].ColumnName) != null) continue;
                    property.SetValue(item, ChangeType(row[column], property.PropertyType), null);
                }
                list.Add(item);
            }
            return list;
        }

        private static object ChangeType(object value, Type type)
        {
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsInstanceOfType(value)) return value;
            if (target.IsEnum) return Enum.Parse(target, value.ToString());
            if (target == typeof(string)) return value.ToString();
            if (target == typeof(char)) return value.ToString().Length > 0 ? value.ToString()[0] : '\0';
            return Convert.ChangeType(value, target);
        }

        private static IEnumerable<KeyValuePair<PropertyInfo, FieldAttribute>> GetFields(Type type)
        {
            foreach (PropertyInfo property in type.GetProperties())
            {
                FieldAttribute field = GetField(property);
                if (field != null)
                    yield return new KeyValuePair<PropertyInfo, FieldAttribute>(property, field);
            }
        }

        private static FieldAttribute GetField(PropertyInfo property)
        {
            return (FieldAttribute)Attribute.GetCustomAttribute(property, typeof(FieldAttribute));
        }

        private static PropertyInfo FindProperty(Type type, string column)
        {
            PropertyInfo byField = type.GetProperties().FirstOrDefault(p => GetField(p) != null && string.Equals(GetField(p).Name, column, StringComparison.OrdinalIgnoreCase));
            return byField ?? type.GetProperty(column, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
        }

        private static bool HasFlag(FieldAttribute field, string flag)
        {
            return (field.Flags ?? string.Empty).Split(',').Any(f => string.Equals(f.Trim(), flag, StringComparison.OrdinalIgnoreCase));
        }

        private static bool IsSet(object value)
        {
            if (value == null) return false;
            if (value is string) return ((string)value).Length > 0;
            if (value is DateTime) return (DateTime)value != DateTime.MinValue;
            if (value is int || value is long || value is short || value is double || value is decimal || value is float)
                return Convert.ToDecimal(value) != 0;
            return true;
        }
    }
}
