/*
 * Declares raw-SQL query entry points that return composable queries for entities or mapped result
 * types.
 */
namespace Lorrerex.Enterprise.Infrastruture.EF.Interface;

public interface IQueryableFactory
{
    IQueryable<TEntity> FromSql<TEntity>(FormattableString sql, bool asNoTracking = true) where TEntity : class;
    IQueryable<TDto> SqlQuery<TDto>(FormattableString sql) where TDto : class;
}
