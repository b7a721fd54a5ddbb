/*
 * Wraps a caller's list in a queryable view so that it can be searched with expression predicates.
 * The view enumerates the same list, so items added through Add or directly by the caller show up
 * in later queries. EntityHelper hands back a new empty T instead of null when nothing matches,
 * while ValueTypeHelper returns default(T).
 */
using Enterprise.PayrollApp.Common.Interfaces;
using System.Linq.Expressions;

namespace Enterprise.PayrollApp.Common.Helpers
{
    public class EntityHelper<T> : IEntityHelper<T> where T : class, new()
    {
        readonly IQueryable<T> table;
        readonly List<T> list;

        public EntityHelper(List<T> ts)
        {
            list = ts;
            table = ts.AsQueryable();
        }

        public bool Add(T table)
        {
            list.Add(table);
            return true;
        }

        public T Frist()
        {
            // Frist gives the first item in list order. The fallback new T() is not added to the
            // list.
            T data = table.FirstOrDefault();

            return data == null ? new T() : data;
        }

        public T Get(Expression<Func<T, bool>> predicate)
        {

            T data = table.Where(predicate).FirstOrDefault();

            return data == null ? new T() : data;
        }

        public bool Any(Expression<Func<T, bool>> predicate)
        {
            return table.Where(predicate).Any();
        }

        public T GetDescending(Expression<Func<T, bool>> predicate, Expression<Func<T, DateTime>> order)
        {
            // Picks the newest match by the date key. The sort is stable, so among matches with
            // equal dates the one listed first wins.
            T data = table.Where(predicate).OrderByDescending(order).FirstOrDefault();
            return data == null ? new T() : data;
        }

        public string GetByCode(Expression<Func<T, bool>> predicate, Expression<Func<T, string>> predicateValue)
        {
            // Returns null when nothing matches, unlike Get.
            return table.Where(predicate).Select(predicateValue).FirstOrDefault();
        }

        public List<T> Gets(Expression<Func<T, bool>> predicate)
        {
            return table.Where(predicate).ToList();
        }

        public List<T> GetsOrderBy(Expression<Func<T, bool>> predicate, Expression<Func<T, DateTime>> order)
        {
            return table.Where(predicate).OrderBy(order).ToList();
        }

        public decimal GetValue(Expression<Func<T, bool>> predicate, Expression<Func<T, decimal>> predicateValue)
        {

            // A sum over no matches is 0.
            return table.Where(predicate).Sum(predicateValue);
        }
    }

    public class ValueTypeHelper<T>
    {
        readonly IQueryable<T> table;
        readonly List<T> list;

        public ValueTypeHelper(List<T> ts)
        {
            list = ts;
            table = ts.AsQueryable();
        }

        public bool Add(T table)
        {
            list.Add(table);
            return true;
        }

        public T Get(Expression<Func<T, bool>> predicate)
        {
            // No match gives default(T), for example 0 for int or null for a reference type.
            return table.Where(predicate).FirstOrDefault();
        }

        public List<T> Gets(Expression<Func<T, bool>> predicate)
        {
            return table.Where(predicate).ToList();
        }

        public List<T> GetAll()
        {
            // ToList builds a new list, so changes to the result do not reach the wrapped one.
            return table.ToList();
        }
    }
}
