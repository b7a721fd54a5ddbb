/*
 * Builds LINQ queries from interpolated raw SQL on the injected DbContext, either as entity sets
 * with optional change tracking or as unmapped result types read through the database facade.
 */
using Microsoft.EntityFrameworkCore;
using Lorrerex.Enterprise.Infrastruture.EF.Interface;

namespace Lorrerex.Enterprise.Infrastruture.EF.Factory;

public sealed class EfQueryableFactory : IQueryableFactory
{
    private readonly DbContext _db;
    public EfQueryableFactory(DbContext db) => _db = db;

    public IQueryable<TEntity> FromSql<TEntity>(FormattableString sql, bool asNoTracking = true) where TEntity : class
    {
        var q = _db.Set<TEntity>().FromSqlInterpolated(sql);
        // Tracking is off by default, so returned entities are only change-tracked when the caller
        // passes false.
        return asNoTracking ? q.AsNoTracking() : q;
    }

    public IQueryable<TDto> SqlQuery<TDto>(FormattableString sql) where TDto : class
        => _db.Database.SqlQuery<TDto>(sql);
}
