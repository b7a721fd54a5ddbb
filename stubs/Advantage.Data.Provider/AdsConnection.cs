// Stand-in for the Advantage Database Server provider's connection (the ADS server can't be had here):
// it keeps its connection string like any ADO.NET connection, and Open fails with an AdsException,
// as it does when no Advantage server answers at the data source.
using System;
using System.Data;
using System.Data.Common;

namespace Advantage.Data.Provider
{
    public sealed class AdsConnection : DbConnection
    {
        private string _connectionString = string.Empty;
        private ConnectionState _state = ConnectionState.Closed;

        public AdsConnection()
        {
        }

        public AdsConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public override string ConnectionString
        {
            get { return _connectionString; }
            set { _connectionString = value ?? string.Empty; }
        }

        public override string Database
        {
            get { return DataSource; }
        }

        public override string DataSource
        {
            get
            {
                DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
                builder.ConnectionString = _connectionString;
                object value;
                return builder.TryGetValue("Data Source", out value) ? Convert.ToString(value) : string.Empty;
            }
        }

        public override string ServerVersion
        {
            get { return string.Empty; }
        }

        public override ConnectionState State
        {
            get { return _state; }
        }

        public override void Open()
        {
            if (_state == ConnectionState.Open) return;
            throw new AdsException("Error 6420:  The Advantage Database Server was not found at the data source \"" + DataSource + "\". axServerConnect");
        }

        public override void Close()
        {
            _state = ConnectionState.Closed;
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw new AdsException("The connection is not open.");
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            throw new AdsException("The connection is not open.");
        }

        protected override DbCommand CreateDbCommand()
        {
            AdsCommand command = new AdsCommand();
            command.Connection = this;
            return command;
        }
    }

    /// <summary>
    /// The error the provider raises for a failed Advantage call.
    /// </summary>
    [Serializable]
    public class AdsException : DbException
    {
        public AdsException(string message) : base(message)
        {
        }
    }
}
