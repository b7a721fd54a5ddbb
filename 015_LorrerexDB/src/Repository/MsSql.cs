/*
 * Runs commands against SQL Server through System.Data.SqlClient, building the connection string
 * from an IDatabase. OpenConnection keeps one shared connection, and BeginTransaction, Commit and
 * Rollback manage a single transaction on it. ExecuteReader runs on that same connection and
 * transaction. OpenTable, ExecuteScalar and the ExecuteNonQuery overloads without a connection or
 * transaction argument each open a private connection inside a using block, so they run outside
 * any shared transaction.
 */
using Lorrerex.DB.DomainModelLayer.Databases;
using Lorrerex.DB.Helpers.Repository;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Lorrerex.DB.Repository
{
    sealed class MsSql : IDBMS
    {
        /// <summary>
        /// Supplies the server, login, password, database and timeout. Dispose sets this field to
        /// null, and after that ConnectionString is null too.
        /// </summary>
        IDatabase _dbConnToken;

        /// <summary>
        /// The current transaction on _dbConn, or null. BeginTransaction creates it on first
        /// request, and ExecuteReader attaches it to its command.
        /// </summary>
        IDbTransaction _dbTrans;
        /// <summary>
        /// The shared connection, created on the first OpenConnection and dropped by
        /// CloseConnection.
        /// </summary>
        IDbConnection _dbConn;

        RepositoryType _dbmsType;

        public MsSql(IDatabase dbConntoken)
        {
            this._dbConnToken = dbConntoken;
            // Set to MSSQL regardless of the token's RepoType.
            this.DBMSType = RepositoryType.MSSQL;
        }

        public string ConnectionString
        {
            get
            {
                if (this._dbConnToken == null) return null;

                // For example, server "S1", login "u", password "p" and database "Db" give "data
                // source=S1;packet size=8060;user id=u;pwd=p;persist security info=False;initial
                // catalog=Db". The packet size is always 8060, and the token's DataPacket is not
                // used here.
                string connectionstring = "data source=" + _dbConnToken.ServerName +
                                     ";packet size=8060;user id=" + _dbConnToken.Login +
                                     ";pwd=" + _dbConnToken.Password +
                                     ";persist security info=False;initial catalog=" + _dbConnToken.DbName;
                return connectionstring;
            }

        }

        public IDbConnection OpenConnection()
        {
            // Builds a SqlConnection only when none is held, so each call after CloseConnection
            // gets a new one, and then opens it.
            if (this._dbConn == null)
            {
                this._dbConn = new SqlConnection(this.ConnectionString);
            }
            this._dbConn.Open();

            return this._dbConn;
        }

        public RepositoryType DBMSType
        {
            get
            {
                return this._dbmsType;
            }
            set
            {
                this._dbmsType = value;
            }
        }

        public void CloseConnection()
        {
            // Without a shared connection this does nothing.
            if (this._dbConn == null) return;
            this._dbConn.Close();
            // Nulling the fields lets the next OpenConnection build a new connection, and the
            // next BeginTransaction start a new transaction on it.
            this._dbConn = null;
            this._dbTrans = null;
        }

        public IDbTransaction BeginTransaction(
            IsolationLevel isolationLevel = System.Data.IsolationLevel.ReadCommitted)
        {
            // This returns null when OpenConnection has not been called or the connection is
            // closed. Once a transaction is started, later calls return that same transaction
            // whatever isolation level is passed, until Commit, Rollback or CloseConnection
            // clears it.
            return (this._dbConn == null || this._dbConn.State == ConnectionState.Closed
                        ? null
                        : this._dbTrans ?? (this._dbTrans = this._dbConn.BeginTransaction(isolationLevel)));
        }

        public void Commit()
        {
            // Calling this before any transaction has begun is a silent no-op. The transaction
            // field is cleared, so a second BeginTransaction starts a new transaction.
            if (this._dbTrans == null) return;
            this._dbTrans.Commit();
            this._dbTrans = null;
        }

        public void Rollback()
        {
            // Does nothing when there is no transaction. Otherwise it rolls back and forgets the
            // transaction, so the next BeginTransaction starts a new one.
            if (this._dbTrans == null) return;
            this._dbTrans.Rollback();
            this._dbTrans = null;
        }

        public DataTable OpenTable(string commandText, string tableName = null,
                                   Dictionary<string, object> conditions = null)
        {
            return this.OpenTable(System.Data.CommandType.Text, commandText, tableName, conditions);
        }

        /// <summary>
        /// Loads a result set into a DataTable using a connection of its own, which is closed
        /// before returning. OpenConnection is not required, and the shared transaction does not
        /// apply.
        /// </summary>
        public DataTable OpenTable(CommandType commandType, string commandText, string tableName = null,
                                   Dictionary<string, object> conditions = null)
        {
            DataTable tableObject;

            using (SqlConnection localConnection = new SqlConnection(this.ConnectionString))
            {
                try
                {
                    localConnection.Open();
                    using (SqlCommand selectCommand = new SqlCommand(commandText, localConnection))
                    {
                        selectCommand.CommandTimeout = this._dbConnToken.TimeOut;

                        if (conditions != null)
                            AddCommandAndParameter(selectCommand, conditions);

                        using (SqlDataAdapter dataAdapter = new SqlDataAdapter(selectCommand))
                        {
                            DataSet dataSet = new DataSet();

                            // A null or empty name gets a new GUID string, so Fill and the lookup
                            // below always use the same name. A given name such as "Orders" is
                            // used as is.
                            tableName = !String.IsNullOrEmpty(tableName) ? tableName : Guid.NewGuid().ToString();
                            dataAdapter.Fill(dataSet, tableName);

                            localConnection.Close();

                            DataTable ormTable = dataSet.Tables[tableName];
                            tableObject = ormTable;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Rethrowing as a plain Exception keeps only the message. The SqlException
                    // type, its error number and the inner stack are not passed on.
                    throw new Exception(ex.Message);
                }
 finally{ }
            }

            return tableObject;
        }

        public int ExecuteNonQuery(string commandText, Dictionary<string, object> commandParameters = null)
        {
            return this.ExecuteNonQuery(CommandType.Text, commandText, commandParameters);
        }

        public Object ExecuteDirectSqlNonQuery(string commandText)
        {
            // The int row count is returned boxed as an object.
            return this.ExecuteNonQuery(CommandType.Text, commandText, null);
        }

        
        /// <summary>
        /// Each call gets its own SqlConnection, opened here and disposed by the using block, and
        /// then hands off to the connection overload.
        /// </summary>
        public int ExecuteNonQuery(CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null)
        {
            using (var connection = new SqlConnection(this.ConnectionString))
            {
                try
                {
                    connection.Open();
                    return this.ExecuteNonQuery(connection, commandType, commandText, commandParameters);
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message);
                }
                finally { }
            }
        }

        /// <summary>
        /// PrepareCommand opens the caller's connection if needed, and the connection is left open
        /// afterwards. The result is the row count as SqlClient reports it, which is -1 for
        /// statements other than INSERT, UPDATE and DELETE.
        /// </summary>
        public int ExecuteNonQuery(IDbConnection connection, CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null)
        {
            var cmd = new SqlCommand();
            cmd.CommandTimeout = this._dbConnToken.TimeOut;
            this.PrepareCommand(cmd, connection, null, commandType, commandText, commandParameters);
            var rtn = cmd.ExecuteNonQuery();
            cmd.Parameters.Clear();
            return rtn;
        }

        public int ExecuteNonQuery(IDbTransaction transaction, CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null)
        {
            var cmd = new SqlCommand();
            cmd.CommandTimeout = this._dbConnToken.TimeOut;
            // The command is bound to transaction.Connection, so the transaction must still be
            // pending. A null transaction throws NullReferenceException here.
            this.PrepareCommand(cmd, transaction.Connection, transaction, commandType, commandText, commandParameters);
            var rtn = cmd.ExecuteNonQuery();
            cmd.Parameters.Clear();
            return rtn;
        }

        
        /// <summary>
        /// The command runs on the shared connection and any current transaction, so
        /// OpenConnection must have been called first. The caller must close the returned reader.
        /// </summary>
        public IDataReader ExecuteReader(CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null)
        {
            try
            {
                var cmd = new SqlCommand();
                cmd.CommandTimeout = this._dbConnToken.TimeOut;
                cmd.CommandText = commandText;
                cmd.CommandType = commandType;
                cmd.Connection = (SqlConnection)this._dbConn;
                // A null _dbTrans casts to null and leaves the command outside any transaction.
                // While a local transaction is pending, SqlClient requires it on every command run
                // on that connection.
                cmd.Transaction = (SqlTransaction)this._dbTrans;
                this.AddCommandAndParameter(cmd, commandParameters);
                var reader = cmd.ExecuteReader();

                cmd.Parameters.Clear();
                return reader;
            }
            catch
            {
                throw;
            }
            finally
            {
            }
        }


        public object ExecuteScalar(string commandText, Dictionary<string, object> commandParameters = null)
        {
            return this.ExecuteScalar(CommandType.Text, commandText, commandParameters);
        }

        
        /// <summary>
        /// Like OpenTable, this uses a private connection and so runs outside the shared
        /// transaction. The result is the first column of the first row, or null when the result is
        /// empty.
        /// </summary>
        public object ExecuteScalar(CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null)
        {
            using (var connection = new SqlConnection(this.ConnectionString))
            {
                try
                {
                    connection.Open();
                    var cmd = new SqlCommand();
                    this.PrepareCommand(cmd, connection, null, commandType, commandText, commandParameters);
                    var rtn = cmd.ExecuteScalar();
                    cmd.Parameters.Clear();
                    return rtn;
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message);
                }
                finally { }
            }
        }

        
        /// <summary>
        /// Opens the connection unless its State is Open. It then sets the connection, timeout,
        /// text and command type, and attaches the transaction and parameters only when they are
        /// supplied.
        /// </summary>
        private void PrepareCommand(IDbCommand command, IDbConnection connection, IDbTransaction transaction, CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null)
        {
            if (!(connection.State == ConnectionState.Open))
            {
                connection.Open();
            }

            command.Connection = connection;
            command.CommandTimeout = this._dbConnToken.TimeOut;
            command.CommandText = commandText;

            if (transaction != null)
            {
                command.Transaction = transaction;
            }

            command.CommandType = commandType;

            if (commandParameters != null)
            {
                this.AddCommandAndParameter(command, commandParameters);
            }
        }

        private void AddCommandAndParameter(IDbCommand cmd, Dictionary<string, object> commandParameters = null)
        {
            if (commandParameters != null)
            {
                foreach (var cp in commandParameters)
                {
                    if (cmd != null)
                    {
                        var param = (SqlParameter)cmd.CreateParameter();
                        param.ParameterName = cp.Key;
                        param.Value = cp.Value;

                        if (cp.Value != null && cp.Value.GetType() == typeof(Byte[]))
                        {
                            param.DbType = DbType.Binary;
                        }

                        cmd.Parameters.Add(param);
                    }
                }
            }
        }

        public void Dispose()
        {
            // Drops the transaction and token references and disposes the shared connection if one
            // is held. Nothing is committed here.
            this._dbTrans = null;
            this._dbConnToken = null;
            if (this._dbConn != null) this._dbConn.Dispose();
        }
    }


}
