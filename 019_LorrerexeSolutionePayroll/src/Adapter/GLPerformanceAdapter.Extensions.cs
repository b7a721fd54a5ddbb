using System;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.Adapter.GLRows
{
    /// <summary>
    /// The GL performance process sets a grouped row's totals in one chain (g.First().SetField(..).SetField(..)):
    /// SetField that hands the row back (imported inside the namespace block of that piece only, where it comes
    /// before System.Data's).
    /// </summary>
    public static class GLDataRowExtensions
    {
        public static DataRow SetField<T>(this DataRow row, string columnName, T value)
        {
            row[columnName] = (object)value ?? DBNull.Value;
            return row;
        }
    }
}
