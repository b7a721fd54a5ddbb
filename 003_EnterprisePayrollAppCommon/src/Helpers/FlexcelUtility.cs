/*
 * Converts between object lists and DataTables by reflection, pairing public properties with
 * columns by name. CreateDataTable builds one column per property and one row per item.
 * CreateListFromTable makes a new T per row and fills it through SetItemFromRow, which converts
 * each cell to its property's type. The enums and BooleanToString are plain values for callers.
 */
using Enterprise.Security;
using System.Data;
using System.Reflection;

namespace Enterprise.PayrollApp.Common.Helpers
{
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

        public static DataTable CreateDataTable<T>(IEnumerable<T> list, string tableName = null)
        {
            var properties = typeof(T).GetProperties();
            var table = new DataTable();
            foreach (var prop in properties)
            {
                // DataColumn does not accept Nullable<T> as its type, so an int? property becomes
                // an int column.
                table.Columns.Add(new DataColumn(prop.Name, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType));
            }

            foreach (var rec in list)
            {
                // Values follow the same property order as the columns, so position i in the array
                // lands in column i.
                var values = new object[properties.Length];
                for (int i = 0; i < properties.Length; i++)
                    values[i] = properties[i].GetValue(rec, null);

                table.Rows.Add(values);
            }

            // Without a name the table keeps DataTable's default empty name.
            if (!string.IsNullOrEmpty(tableName)) table.TableName = tableName;

            return table;
        }

        public static List<T> CreateListFromTable<T>(DataTable tbl) where T : new()
        {
            var lst = new List<T>();
            foreach (DataRow r in tbl.Rows)
                lst.Add(CreateItemFromRow<T>((DataRow)r));
            return lst;
        }

        public static T CreateItemFromRow<T>(DataRow row) where T : new()
        {
            var item = new T();
            SetItemFromRow(item, row);
            return item;
        }

        /// <summary>
        /// A column is used only if a property has exactly its name, a public setter exists and the
        /// cell is not DBNull. Other columns are skipped, and their properties keep whatever the
        /// constructor set.
        /// </summary>
        private static void SetItemFromRow<T>(T item, DataRow row) where T : new()
        {

            foreach (DataColumn c in row.Table.Columns)
            {
                PropertyInfo p = item.GetType().GetProperty(c.ColumnName);

                if (p != null && row[c] != DBNull.Value && p.GetSetMethod() != null)
                {
                    // Dispatches on the type's full name. Any property type not listed, such as
                    // long or an enum, throws as soon as one matching non-null cell reaches it.
                    switch (p.PropertyType.ToString())
                    {
                        case "System.Double":
                            p.SetValue(item, Convert.ToDouble(row[c]), null);
                            break;
                        case "System.Nullable`1[System.Double]":
                            if (row[c] != null) p.SetValue(item, Convert.ToDouble(row[c]), null);
                            else p.SetValue(item, null, null);
                            break;
                        case "System.Integer":
                        case "System.Int32":
                            p.SetValue(item, Convert.ToInt32(row[c]), null);
                            break;
                        case "System.Nullable`1[System.Int32]":
                            if (row[c] != null) p.SetValue(item, Convert.ToInt32(row[c]), null);
                            else p.SetValue(item, null, null);
                            break;
                        case "System.Decimal":
                            p.SetValue(item, Convert.ToDecimal(row[c]), null);
                            break;
                        case "System.Nullable`1[System.Decimal]":
                            if (row[c] != null) p.SetValue(item, Convert.ToDecimal(row[c]), null);
                            else p.SetValue(item, null, null);
                            break;
                        case "System.String":
                            // Strings are trimmed, so padded fixed-width text loses its trailing
                            // spaces.
                            p.SetValue(item, row[c].ToString().Trim(), null);
                            break;
                        case "System.Byte[]":
                            p.SetValue(item, row[c] as byte[], null);
                            break;
                        case "System.DateTime":
                            p.SetValue(item, Convert.ToDateTime(row[c]), null);
                            break;
                        case "System.Nullable`1[System.DateTime]":
                            if (row[c] != null) p.SetValue(item, Convert.ToDateTime(row[c]), null);
                            else p.SetValue(item, null, null);
                            break;
                        case "System.Boolean":
                            // Text that starts with t or y after lowering and trimming is true, so
                            // True, Y and yes give true while 1 and no give false.
                            string s = ((string)row[c].ToString()).ToLower().Trim();
                            p.SetValue(item, ((s.StartsWith("t") || s.StartsWith("y")) ? true : false), null);
                            break;
                        default:
                            throw new Exception(p.PropertyType.ToString() + " is not expected.");
                    }
                }

            }
        }

        /// <summary>
        /// Gives uppercase TRUE or FALSE, unlike bool.ToString, which gives True and False.
        /// </summary>
        public static string BooleanToString(bool val)
        {
            if (val) return "TRUE";
            else return "FALSE";
        }
    }
}
