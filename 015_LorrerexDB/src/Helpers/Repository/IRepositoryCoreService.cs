/*
 * Defines the contract that both repository classes implement. They keep one shared connection,
 * opened with OpenConnection, and one transaction on it. They also offer helpers that run text or
 * stored-procedure commands, with parameters passed as name-to-value dictionaries. IUnitOfWork
 * adds Commit and Rollback for that transaction, and both interfaces are disposable.
 */
using Lorrerex.DB.DomainModelLayer.Databases;
using System;
using System.Collections.Generic;
using System.Data;

namespace Lorrerex.DB.Helpers.Repository
{
    public interface  IDBMS:
        IUnitOfWork, IDisposable
    {
        RepositoryType DBMSType { get; }
        string ConnectionString { get; }

        IDbConnection OpenConnection();
        void CloseConnection();
        /// <summary>
        /// In both implementations this needs the shared connection to be open, and it returns null
        /// otherwise.
        /// </summary>
        IDbTransaction BeginTransaction(IsolationLevel isolationLevel = IsolationLevel.ReadCommitted);

        /// <summary>
        /// Each dictionary key becomes a parameter name exactly as given, so the keys must match
        /// the placeholders in commandText.
        /// </summary>
        DataTable OpenTable(string commandText, string tableName = null, Dictionary<string, object> dnParam = null);
        DataTable OpenTable(CommandType commandType, string commandText, string tableName = null, Dictionary<string, object> dnParam = null);
        int ExecuteNonQuery(string commandText, Dictionary<string, object> commandParameters = null);
        int ExecuteNonQuery(CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null);
        /// <summary>
        /// These two overloads run on a connection or transaction that the caller supplies. The
        /// overloads without one open and dispose their own connection.
        /// </summary>
        int ExecuteNonQuery(IDbConnection connection, CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null);
        int ExecuteNonQuery(IDbTransaction transaction, CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null);
        IDataReader ExecuteReader(CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null);
        object ExecuteScalar(string commandText, Dictionary<string, object> commandParameters = null);
        object ExecuteScalar(CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null);
        object ExecuteDirectSqlNonQuery(string query);
    }

    public interface IUnitOfWork: IDisposable
    {
        void Commit();
        void Rollback();
    }
}
