using System.Linq.Expressions;

namespace Enterprise.PayrollApp.Common.Interfaces
{
    /// <summary>
    /// Queries over an in-memory list of T (see EntityHelper).
    /// </summary>
    public interface IEntityHelper<T> where T : class, new()
    {
        bool Add(T table);
        T Frist();
        T Get(Expression<Func<T, bool>> predicate);
        bool Any(Expression<Func<T, bool>> predicate);
        T GetDescending(Expression<Func<T, bool>> predicate, Expression<Func<T, DateTime>> order);
        string GetByCode(Expression<Func<T, bool>> predicate, Expression<Func<T, string>> predicateValue);
        List<T> Gets(Expression<Func<T, bool>> predicate);
        List<T> GetsOrderBy(Expression<Func<T, bool>> predicate, Expression<Func<T, DateTime>> order);
        decimal GetValue(Expression<Func<T, bool>> predicate, Expression<Func<T, decimal>> predicateValue);
    }
}
