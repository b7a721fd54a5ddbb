/*
 * Maps between DataTable rows and objects by reflection and converts loose cell values. ToClass
 * and ToList create objects through a public parameterless constructor. They match each column to
 * the property whose FieldAttribute Name equals the column name, then set the value through the
 * To* converters below. ToDataTable goes the other way, building columns from the property names
 * of T.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Reflection;
using Lorrerex.Helper.ObjectModel;
using System.ComponentModel;

namespace Lorrerex.Helper.Utilities
{
    public static class HelperExtensions
    {
        /// <summary>
        /// Returns the first property, in GetProperties order, that has a FieldAttribute whose Name
        /// equals propertyName exactly (case-sensitive). Properties without the attribute are never
        /// matched, and null means no match.
        /// </summary>
        private static PropertyInfo FindProperty(this Type type, string propertyName)
        {
            foreach (PropertyInfo prop in type.GetProperties())
            {
                object[] attrs = prop.GetCustomAttributes(typeof(FieldAttribute), false);
                foreach (FieldAttribute attr in attrs)
                {
                    if (attr.Name == propertyName)
                        return prop;
                }
            }
            return null;
        }

        /// <summary>
        /// Reads only the first row. A null or empty table yields a freshly constructed, unfilled
        /// instance. T must have a public parameterless constructor, or ctor is null and the Invoke
        /// call throws.
        /// </summary>
        public static T ToClass<T>(this DataTable table)
        {
            Type ty = typeof(T);
            ConstructorInfo ctor = ty.GetConstructor(Type.EmptyTypes);
            T t = (T)ctor.Invoke(null);
            if (table == null || table.Rows.Count == 0) return t;

            DataRow r = table.Rows[0];
            foreach (DataColumn col in table.Columns)
            {
                // Columns without a matching property are skipped, so extra columns are harmless.
                PropertyInfo prop = FindProperty(ty, col.ColumnName);
                if (prop != null)
                {
                    // For nullable properties only DateTime, Int32, Decimal and Boolean cell values
                    // are assigned; other nullable types keep their default.
                    if (prop.PropertyType.Name == "Nullable`1")
                    {
                        // A DBNull cell, or one whose type differs from the property's, matches no
                        // case and the property is left unset.
                        switch (r[col].GetType() == Nullable.GetUnderlyingType(prop.PropertyType) ? r[col].GetType().Name : "")
                        {
                            case "DateTime":
                                prop.SetValue(t, r[col].ToDateTime(), null);
                                break;
                            case "Int32":
                                prop.SetValue(t, r[col].ToInt(), null);
                                break;
                            case "Decimal":
                                prop.SetValue(t, r[col].ToDecimal(), null);
                                break;
                            case "Boolean":
                                prop.SetValue(t, r[col].ToBoolean(), null);
                                break;
                        }
                    }
                    else if (prop.PropertyType.Name == "Boolean")
                        prop.SetValue(t, r[col].ToBoolean(), null);
                    else if (prop.PropertyType.Name == "Int32")
                        prop.SetValue(t, r[col].ToInt(), null);
                    else if (prop.PropertyType.Name == "Double")
                        prop.SetValue(t, r[col].ToDouble(), null);
                    else if (prop.PropertyType.Name == "Decimal")
                        prop.SetValue(t, r[col].ToDecimal(), null);
                    else if (prop.PropertyType.Name == "DateTime")
                        prop.SetValue(t, r[col].ToDateTime(), null);
                    else
                        prop.SetValue(t, r[col].ToString().Trim(), null);
                }
            }
            return t;
        }

        /// <summary>
        /// Unlike ToClass, there is no null check, so table must not be null. Each row gets its own
        /// new instance in row order, and an empty table gives an empty list.
        /// </summary>
        public static List<T> ToList<T>(this DataTable table)
        {
            List<T> l = new List<T>();
            Type ty = typeof(T);
            ConstructorInfo ctor = ty.GetConstructor(Type.EmptyTypes);

            foreach (DataRow r in table.Rows)
            {
                T t = (T)ctor.Invoke(null);
                foreach (DataColumn col in table.Columns)
                {
                    PropertyInfo prop = FindProperty(ty, col.ColumnName);
                    if (prop != null)
                    {
                        if (prop.PropertyType.Name == "Nullable`1")
                        {
                            // The cell's runtime type must equal the nullable's underlying type
                            // exactly, e.g. an Int32 cell for an int? property; any other cell
                            // leaves the property at its default.
                            switch (r[col].GetType() == Nullable.GetUnderlyingType(prop.PropertyType) ? r[col].GetType().Name : "")
                            {
                                case "DateTime":
                                    prop.SetValue(t, r[col].ToDateTime(), null);
                                    break;
                                case "Int32":
                                    prop.SetValue(t, r[col].ToInt(), null);
                                    break;
                                case "Decimal":
                                    prop.SetValue(t, r[col].ToDecimal(), null);
                                    break;
                                case "Boolean":
                                    prop.SetValue(t, r[col].ToBoolean(), null);
                                    break;
                            }
                        }
                        else if (prop.PropertyType.Name == "Boolean")
                            prop.SetValue(t, r[col].ToBoolean(), null);
                        else if (prop.PropertyType.Name == "Int32")
                            prop.SetValue(t, r[col].ToInt(), null);
                        else if (prop.PropertyType.Name == "Double")
                            prop.SetValue(t, r[col].ToDouble(), null);
                        else if (prop.PropertyType.Name == "Decimal")
                            prop.SetValue(t, r[col].ToDecimal(), null);
                        else if (prop.PropertyType.Name == "DateTime")
                            prop.SetValue(t, r[col].ToDateTime(), null);
                        else
                            prop.SetValue(t, r[col].ToTrimString(), null);                        
                    }
                }

                l.Add(t);
            }

            return l;
        }
        
        /// <summary>
        /// Columns are named after the properties of T, not after FieldAttribute names. This
        /// differs from what ToList expects unless the two names match.
        /// </summary>
        public static DataTable ToDataTable<T>(this IList<T> data)
        {
            PropertyDescriptorCollection properties =
                TypeDescriptor.GetProperties(typeof(T));

            DataTable table = new DataTable();
            foreach (PropertyDescriptor prop in properties)
                table.Columns.Add(prop.Name, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType);

            foreach (T item in data)
            {
                DataRow row = table.NewRow();
                foreach (PropertyDescriptor prop in properties)
                    row[prop.Name] = prop.GetValue(item) ?? DBNull.Value;
                table.Rows.Add(row);
            }

            return table;
        }

        /// <summary>
        /// Null, DBNull and text that does not parse under the current culture all give
        /// DateTime.MinValue.
        /// </summary>
        public static DateTime ToDateTime(this object obj)
        {
            if (obj == DBNull.Value || obj == null) return DateTime.MinValue;
            else
            {
                DateTime dt = DateTime.MinValue;
                if (DateTime.TryParse(obj.ToString().Trim(), out dt)) return dt;
                else return dt;
            }
        }

        /// <summary>
        /// Only null or DBNull give null; text that fails to parse returns default(DateTime), which
        /// is DateTime.MinValue, not null.
        /// </summary>
        public static DateTime? ToNullableDateTime(this object obj)
        {
            if (obj == DBNull.Value || obj == null) return null;
            else
            {
                DateTime dt;
                if (DateTime.TryParse(obj.ToString().Trim(), out dt)) return dt;
                else return dt;
            }
        }

        public static string ToTrimString(this object obj)
        {
            if (obj == DBNull.Value || obj == null) return string.Empty;
            else
            {
                return (obj.ToString().Trim());
            }
        }

        /// <summary>
        /// Convert.ToBoolean treats numbers as true when non-zero. Strings must read "True" or
        /// "False", otherwise it throws FormatException.
        /// </summary>
        public static bool? ToBoolean(this object obj)
        {
            if (obj == DBNull.Value || obj == null) return null;
            else return Convert.ToBoolean(obj);
        }

        /// <summary>
        /// Parses the text form, so a decimal 12.00 (text "12.00") fails and gives 0, while a
        /// double 12.0 (text "12") gives 12.
        /// </summary>
        public static int ToInt(this object obj)
        {
            if (obj == DBNull.Value || obj == null) return 0;
            else
            {
                int no = 0;
                if (int.TryParse(obj.ToString().Trim(), out no)) return no;
                else return 0;
            }
        }

        public static double ToDouble(this object obj)
        {
            if (obj == DBNull.Value || obj == null) return 0;
            else
            {
                double no;
                if (double.TryParse(obj.ToString().Trim(), out no)) return no;
                else return 0;
            }
        }

        /// <summary>
        /// DBNull's text is empty and fails to parse, so both null and DBNull give 0, as does
        /// unparseable text.
        /// </summary>
        public static decimal ToDecimal(this object obj)
        {
            decimal no = 0;
            if (obj != null) decimal.TryParse(obj.ToString(), out no);

            return no;
        }
    }
}
