/*
 * Moves tabular data into FlexCel spreadsheets and compares objects. ToDataTable turns a list into
 * a DataTable with one column per public instance property. Heading writes the column names into
 * row 1 only, so Details must start at row 2 or later to avoid overwriting them. Three comparers
 * decide equality: by JSON text, by every public property, or by properties with an early exit.
 */
using System.Data;
using FlexCel.XlsAdapter;

namespace Enterprise.PayrollApp.Common.Extensions
{
    public static class ObjectExension
    {
        /// <summary>
        /// Writes each data row on Row, Row+1 and so on, with cells from column 1. It returns the
        /// next free row: starting at Row 2 with three data rows returns 5.
        /// </summary>
        public static int Details(this XlsFile xls, DataTable dataTable, int Row)
        {
            int i = 0;
            DataRow newrow = dataTable.NewRow();
            foreach (DataRow x in dataTable.Rows)
            {
                i = 1;
                foreach (DataColumn y in dataTable.Columns)
                {
                    // The cell write is chosen by the value's runtime type. A value of any other
                    // type, including DBNull for empty fields, leaves the cell blank but still
                    // advances the column.
                    Type xType = x[y.ColumnName].GetType();
                    if (xType.Equals(typeof(System.DateTime)))
                    {
                        DateTime xdate = ((DateTime)x[y.ColumnName]);
                        // Dates in year 1000 or earlier, such as DateTime.MinValue, are skipped
                        // and the cell is left empty.
                        if (xdate.Year > 1000)
                            xls.SetCellValue(Row, i, xdate, 6);
                    }
                    else
                    if (xType.Equals(typeof(double)))
                    {
                        double num = (double)x[y.ColumnName];
                        xls.SetCellValue(Row, i, num, 5);
                    }
                    else
                    if (xType.Equals(typeof(decimal)))
                    {
                        decimal deci = ((decimal)x[y.ColumnName]);
                        xls.SetCellValue(Row, i, deci);
                    }
                    else
                    if (xType.Equals(typeof(string)))
                    {
                        xls.SetCellValue(Row, i, (string)x[y.ColumnName]);
                    }
                    else
                    if (xType.Equals(typeof(int)))
                    {
                        xls.SetCellValue(Row, i, (int)x[y.ColumnName]);
                    }
                    i++;
                }
                Row++;
            }
            return Row;
        }
        public static void Heading(this XlsFile xls, DataTable dataTable)
        {
            DataColumnCollection cols = dataTable.Columns;
            int j = 1;
            int row = 1;
            foreach (DataColumn col in cols)
            {
                xls.SetCellValue(row, j, col.ColumnName, 2);
                j++;
            }
        }
        public static DataTable ToDataTable<T>(this List<T> items)
        {
            var dataTable = new DataTable(typeof(T).Name);

            // Get all the properties
            var Props = typeof(T).GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
            // Setting column names as Property names
            foreach (var prop in Props)
            {
                // Columns added by name alone are string-typed, so property values are stored as
                // text and Details then writes them through its string branch.
                dataTable.Columns.Add(prop.Name);
            }
            foreach (var item in items)
            {
                var values = new object[Props.Length];
                for (var i = 0; i < Props.Length; i++)
                {
                    //inserting property values to datatable rows
                    values[i] = Props[i].GetValue(item, null);
                }
                dataTable.Rows.Add(values);
            }
            return dataTable;
        }

        public static bool JsonCompare(this object obj, object another)
        {
            // == on object is reference equality, so the same instance or two nulls return true.
            // Otherwise both must have the same runtime type and serialize with Newtonsoft to
            // identical text.
            if (obj == another) return true;

            if ((obj == null) || (another == null)) return false;

            if (obj.GetType() != another.GetType()) return false;

            string objJson = Newtonsoft.Json.JsonConvert.SerializeObject(obj);

            string anotherJson = Newtonsoft.Json.JsonConvert.SerializeObject(another);

            return objJson == anotherJson;
        }

        public static bool DeepCompare(this object obj, object another)
        {
            if (obj == another) return true;

            if ((obj == null) || (another == null)) return false;

            if (obj.GetType() != another.GetType()) return false;

            bool result = true;
            // Each public property is compared with object.Equals, so a nested class property
            // matches only when its Equals says so, which by default means the same instance. All
            // properties are checked even after a mismatch.
            foreach (var property in obj.GetType().GetProperties())
            {
                var objValue = property.GetValue(obj);
                var anotherValue = property.GetValue(another);
                if (!object.Equals(objValue, anotherValue))
                    result = false;
            }
            return result;
        }

        public static bool CompareEx(this object obj, object another)
        {
            // Value types such as int or DateTime are compared by Equals directly. Classes compare
            // their properties and stop at the first mismatch.
            if (object.ReferenceEquals(obj, another)) return true;

            if ((obj == null) || (another == null)) return false;

            if (obj.GetType() != another.GetType()) return false;
            //properties: int, double, DateTime, etc, not class
            if (!obj.GetType().IsClass) return obj.Equals(another);

            bool result = true;
            foreach (var property in obj.GetType().GetProperties())
            {
                var objValue = property.GetValue(obj);
                var anotherValue = property.GetValue(another);
                if (objValue == null && anotherValue == null) continue;
                // Null on only one side counts as a mismatch. Equals is reached only when both
                // values are non-null, since the both-null case was skipped above.
                if ((objValue == null && anotherValue != null) || (objValue != null && anotherValue == null) || !objValue.Equals(anotherValue))
                    result = false;
                if (!result)
                    break;
            }
            return result;
        }
    }
}
