using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;

namespace Lorrerex.Data.Helpers
{
    /// <summary>
    /// Hands out the helper that runs an adapter's statements on the database a DbToken names.
    /// </summary>
    public static class DbHelperFactory
    {
        public static DbHelper Instance(DbToken dbToken)
        {
            return new DbHelper(dbToken);
        }
    }

    /// <summary>
    /// Runs one statement per call on its own DbConnect, opened and closed around it. Statements
    /// write their parameters as {0}NAME: {0} becomes the engine's parameter prefix and NAME the key
    /// of the conditions dictionary. A failure throws with the database's message, for the
    /// handlers to wrap in their CustomException.
    /// </summary>
    public class DbHelper
    {
        private readonly DbToken _dbToken;

        public DbHelper(DbToken dbToken)
        {
            _dbToken = dbToken;
        }

        public DataTable OpenTable(string sql, string tableName = null, Dictionary<string, object> conditions = null)
        {
            DataTable table = new DataTable(tableName ?? string.Empty);
            Run(db =>
            {
                if (!db.OpenTable(Prepare(db, sql), ref table, conditions)) throw new Exception(db.ErrMsg);
                table.TableName = tableName ?? string.Empty;
            });
            return table;
        }

        public object ExecuteScalar(string sql, Dictionary<string, object> conditions = null)
        {
            object value = null;
            Run(db =>
            {
                if (!db.ExecuteNonQuery(Prepare(db, sql), false, ref value, conditions)) throw new Exception(db.ErrMsg);
            });
            return value;
        }

        /// <summary>
        /// Gives the number of rows the statement changed.
        /// </summary>
        public int ExecuteNonQuery(string sql, Dictionary<string, object> conditions = null)
        {
            int count = 0;
            Run(db =>
            {
                IDbCommand cmd = db.dbConn.CreateCommand();
                cmd.CommandText = Prepare(db, sql);
                cmd.CommandTimeout = db.Timeout;
                if (conditions != null)
                {
                    foreach (KeyValuePair<string, object> item in conditions)
                    {
                        IDbDataParameter p = cmd.CreateParameter();
                        p.ParameterName = db.ParamSyntax + item.Key;
                        p.Value = item.Value ?? DBNull.Value;
                        cmd.Parameters.Add(p);
                    }
                }
                count = cmd.ExecuteNonQuery();
            });
            return count;
        }

        private static string Prepare(DbConnect db, string sql)
        {
            return sql.Replace("{0}", db.GetParamSyntax());
        }

        private void Run(Action<DbConnect> action)
        {
            DbConnect db = new DbConnect();
            try
            {
                if (!db.OpenConnection(_dbToken)) throw new Exception(db.ErrMsg);
                action(db);
            }
            finally
            {
                db.CloseConnection();
            }
        }
    }
}
