/*
 * Runs commands against an Advantage database through the Advantage.Data.Provider classes,
 * building its connection string from an IDatabase. Two modes exist side by side. OpenConnection
 * keeps one shared connection, which BeginTransaction, Commit, Rollback and ExecuteReader use.
 * OpenTable, and the ExecuteNonQuery and ExecuteScalar overloads without a connection or
 * transaction argument, each open and dispose a connection of their own, so they run outside the
 * shared transaction. PrepareCommand and AddCommandAndParameter fill in each command's connection,
 * timeout, type and parameters.
 */
using Lorrerex.DB.DomainModelLayer.Databases;
using Lorrerex.DB.Helpers.Repository;
using Advantage.Data.Provider;
using System;
using System.Collections.Generic;
using System.Data;

namespace Lorrerex.DB.Repository
{
    sealed class AdvantageSql : IDBMS
    {
        /// <summary>
        /// Every command takes its timeout from these settings. Dispose clears the field, and after
        /// that ConnectionString returns null.
        /// </summary>
        IDatabase _dbConnToken;

        /// <summary>
        /// Holds the one transaction open on _dbConn, or null. Commit, Rollback and CloseConnection
        /// reset it to null.
        /// </summary>
        IDbTransaction _dbTrans;
        /// <summary>
        /// The shared connection, built by OpenConnection and used by BeginTransaction and
        /// ExecuteReader. It is null before the first OpenConnection and after CloseConnection.
        /// </summary>
        IDbConnection _dbConn;

        RepositoryType _dbmsType;

        public AdvantageSql(IDatabase dbConntoken)
        {
            this._dbConnToken = dbConntoken;
            // The type is fixed here, whatever RepoType the token holds; the public setter lets it
            // be changed afterwards.
            this.DBMSType = RepositoryType.Advantage;
        }

        public string ConnectionString
        {
            get
            {
                if (this._dbConnToken == null) return null;

                // DbName fills Data Source, ServerName fills ServerType, and TableType is always
                // ADT. The string is rebuilt from the token on every read.
                string connectionstring = string.Format("Data Source={0};User ID={1};Password={2};TableType=ADT;ServerType={3}",
                                                        _dbConnToken.DbName,
                                                        _dbConnToken.Login,
                                                        _dbConnToken.Password,
                                                        _dbConnToken.ServerName
                                       );

                return connectionstring;
            }

        }

        public IDbConnection OpenConnection()
        {
            // The connection object is built on the first call and then reused. After
            // CloseConnection sets the field to null, the next call builds a new one from the
            // current ConnectionString.
            if (this._dbConn == null)
            {
                this._dbConn = new AdsConnection(this.ConnectionString);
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
            if (this._dbConn == null) return;
            // Both fields are cleared, so the next OpenConnection builds a new connection and the
            // next BeginTransaction starts a new transaction. A transaction still pending is
            // dropped without a call to Commit or Rollback.
            this._dbConn.Close();
            this._dbConn = null;
            this._dbTrans = null;
        }

        public IDbTransaction BeginTransaction(
            IsolationLevel isolationLevel = System.Data.IsolationLevel.ReadCommitted)
        {
            // This returns null unless OpenConnection has succeeded. Until Commit, Rollback or
            // CloseConnection clears it, the cached transaction is returned regardless of the
            // isolation level passed.
            return (this._dbConn == null || this._dbConn.State == ConnectionState.Closed
                        ? null
                        : this._dbTrans ?? (this._dbTrans = this._dbConn.BeginTransaction(isolationLevel)));
        }

        public void Commit()
        {
            // A no-op when no transaction exists. The cached transaction is cleared after commit.
            if (this._dbTrans == null) return;
            this._dbTrans.Commit();
            this._dbTrans = null;
        }

        public void Rollback()
        {
            if (this._dbTrans == null) return;
            // As in Commit, the field is cleared afterwards, so a later BeginTransaction starts a
            // new transaction instead of returning this finished one.
            this._dbTrans.Rollback();
            this._dbTrans = null;
        }

        public DataTable OpenTable(string commandText, string tableName = null, Dictionary<string, object> conditions = null)
        {
            return this.OpenTable(System.Data.CommandType.Text, commandText, tableName, conditions);
        }

        /// <summary>
        /// Fills a DataTable from a query on a connection opened just for this call. It therefore
        /// needs no OpenConnection and does not join the shared transaction. The returned table
        /// stays inside the DataSet that Fill created.
        /// </summary>
        public DataTable OpenTable(CommandType commandType, string commandText, string tableName = null, Dictionary<string, object> conditions = null)
        {
            DataTable tableObject;

            using (AdsConnection localConnection = new AdsConnection(ConnectionString))
            {
                try
                {
                    localConnection.Open();
                    using (AdsCommand selectCommand = new AdsCommand(commandText, localConnection))
                    {
                        selectCommand.CommandTimeout = this._dbConnToken.TimeOut;

                        if (conditions != null)
                            AddCommandAndParameter(selectCommand, conditions);

                        using (AdsDataAdapter dataAdapter = new AdsDataAdapter(selectCommand))
                        {
                            DataSet dataSet = new DataSet();

                            // A null or empty name gets a new GUID string, so Fill and the lookup
                            // below agree on one name. A given name such as "Emp" is used as is,
                            // and the table named "Emp" is returned.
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
                    // Any error is rethrown as a plain Exception carrying only the original
                    // message, so callers see that type instead of the provider's own exception.
                    throw new Exception(ex.Message);
                }
                finally { }
            }

            return tableObject;
        }

        public int ExecuteNonQuery(string commandText, Dictionary<string, object> commandParameters = null)
        {
            return this.ExecuteNonQuery(CommandType.Text, commandText, commandParameters);
        }

        public Object ExecuteDirectSqlNonQuery(string commandText)
        {
            // The affected-row count from ExecuteNonQuery comes back boxed as an object.
            return this.ExecuteNonQuery(CommandType.Text, commandText, null);
        }

        /// <summary>
        /// Opens a dedicated connection and runs the command through the connection overload. The
        /// using block disposes the connection whether that overload returns or throws.
        /// </summary>
        public int ExecuteNonQuery(CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null)
        {
            using (var connection = new AdsConnection(this.ConnectionString))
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
        /// Runs on the caller's connection, which PrepareCommand opens if it is not already open.
        /// The connection is not closed here, so the caller owns it.
        /// </summary>
        public int ExecuteNonQuery(IDbConnection connection, CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null)
        {
            var cmd = new AdsCommand();
            cmd.CommandTimeout = this._dbConnToken.TimeOut;
            this.PrepareCommand(cmd, connection, null, commandType, commandText, commandParameters);
            var rtn = cmd.ExecuteNonQuery();
            cmd.Parameters.Clear();
            return rtn;
        }

        public int ExecuteNonQuery(IDbTransaction transaction, CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null)
        {
            var cmd = new AdsCommand();
            cmd.CommandTimeout = this._dbConnToken.TimeOut;
            // The command runs on transaction.Connection, so the transaction must still be
            // pending. A null transaction throws NullReferenceException here, before anything
            // runs.
            this.PrepareCommand(cmd, transaction.Connection, transaction, commandType, commandText, commandParameters);
            var rtn = cmd.ExecuteNonQuery();
            cmd.Parameters.Clear();
            return rtn;
        }

        /// <summary>
        /// commandType and the parameters are applied. The command runs against the shared
        /// connection, which must already be open, and the caller must close the reader.
        /// </summary>
        public IDataReader ExecuteReader(CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null)
        {
            try
            {
                var cmd = new AdsCommand();
                cmd.CommandTimeout = this._dbConnToken.TimeOut;
                cmd.CommandText = commandText;
                cmd.CommandType = commandType;
                this.AddCommandAndParameter(cmd, commandParameters);
                cmd.Connection = (AdsConnection)this._dbConn;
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
        /// Opens its own connection, as ExecuteNonQuery does. ExecuteScalar returns the first
        /// column of the first row, or null when the result has no rows.
        /// </summary>
        public object ExecuteScalar(CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null)
        {
            using (var connection = new AdsConnection(this.ConnectionString))
            {
                try
                {
                    connection.Open();
                    var cmd = new AdsCommand();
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
        /// Common setup for the execution methods. It opens the connection when its state is
        /// anything but Open. It then sets the connection, the token's timeout, the text and the
        /// command type, and adds the transaction and parameters only when they are non-null.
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

        /// <summary>
        /// Adds one provider parameter for each dictionary entry, named exactly by its key and
        /// holding its value. A byte[] value is marked DbType.Binary, and other values, including
        /// null, are left for the provider to type. An empty dictionary adds nothing.
        /// </summary>
        private void AddCommandAndParameter(IDbCommand cmd, Dictionary<string, object> commandParameters = null)
        {
            if (commandParameters != null)
            {
                foreach (var cp in commandParameters)
                {
                    if (cmd != null)
                    {
                        var param = (AdsParameter)cmd.CreateParameter();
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
            // Clears the token and transaction references and disposes the shared connection if
            // one exists. Nothing is committed here.
            this._dbTrans = null;
            this._dbConnToken = null;
            if (this._dbConn != null) this._dbConn.Dispose();
        }
    }


}
