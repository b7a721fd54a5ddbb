/*
 * Runs a raw SQL text query on the DbContext's own connection and turns each row into a T through
 * a caller-supplied map delegate.
 */
using System.Data;
using Microsoft.EntityFrameworkCore;

namespace Enterprise.PayrollApp.Common.Helpers
{
    public static class Sqlhelper
    {
        public static List<T> RawSqlQuery<T>(this DbContext context, string query, System.Data.Common.DbParameterCollection param, Func<System.Data.Common.DbDataReader, T> map)
        {
            using (var command = context.Database.GetDbConnection().CreateCommand())
            {
                command.CommandText = query;
                command.CommandType = CommandType.Text;
                // The param collection is copied onto the command so the query can rely on parameters.
                command.Parameters.Clear();
                // A null collection runs the query without parameters. Copies come from the
                // command's own CreateParameter, so they belong to the same provider as the
                // command.
                if (param != null)
                {
                    foreach (System.Data.Common.DbParameter p in param)
                    {
                        var copy = command.CreateParameter();
                        copy.ParameterName = p.ParameterName;
                        copy.DbType = p.DbType;
                        copy.Direction = p.Direction;
                        copy.Size = p.Size;
                        copy.Value = p.Value;
                        command.Parameters.Add(copy);
                    }
                }
                // Rows are mapped while the reader is open, and the reader is disposed before the
                // method returns, so map must copy values out and keep no reference to the reader.
                // A query with no rows returns an empty list.
                context.Database.OpenConnection();
                using (var result = command.ExecuteReader())
                {
                    var entities = new List<T>();
                    while (result.Read())
                    {
                        entities.Add(map(result));
                    }
                    return entities;
                }
            }
        }
    }
}
