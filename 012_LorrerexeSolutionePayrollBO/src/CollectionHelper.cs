using System.Collections.Generic;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.BO
{
    /// <summary>
    /// DataTable rows to objects (columns matched to property names) and back.
    /// </summary>
    public static class CollectionHelper
    {
        public static List<T> ConvertTo<T>(DataTable table) where T : new()
        {
            return (List<T>)ObjectModelCollectionHelper.ConvertTo<T>(table);
        }

        public static DataTable ConvertTo<T>(IList<T> list)
        {
            return ObjectModelCollectionHelper.ToDataTable(list, typeof(T).Name);
        }
    }
}
