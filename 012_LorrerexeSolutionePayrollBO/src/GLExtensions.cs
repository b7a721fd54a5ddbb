using System;
using System.Data;
using System.Linq;

namespace Lorrerex.eSolution.ePayroll.BO
{
    /// <summary>
    /// The GL output code reads a template row as its business object.
    /// </summary>
    public static class GLExtensions
    {
        /// <summary>
        /// The table's first row as T (through ObjectModelCollectionHelper.ConvertTo), or a new T
        /// when the table has no rows.
        /// </summary>
        public static T ToClass<T>(this DataTable table) where T : new()
        {
            return ObjectModelCollectionHelper.ConvertTo<T>(table).DefaultIfEmpty(new T()).First();
        }
    }
}
