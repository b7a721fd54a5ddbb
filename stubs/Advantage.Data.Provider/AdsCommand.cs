// Stand-in for the Advantage Database Server provider's command, parameter and data adapter: ordinary
// ADO.NET objects that keep what callers set; a statement runs only on an open AdsConnection, which the
// stand-in never has (see AdsConnection), so running one fails as on a closed connection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace Advantage.Data.Provider
{
    public sealed class AdsCommand : DbCommand
    {
        private readonly AdsParameterCollection _parameters = new AdsParameterCollection();

        public AdsCommand()
        {
            CommandText = string.Empty;
            CommandType = CommandType.Text;
            CommandTimeout = 30;
        }

        public AdsCommand(string commandText) : this()
        {
            CommandText = commandText;
        }

        public AdsCommand(string commandText, AdsConnection connection) : this(commandText)
        {
            Connection = connection;
        }

        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }

        public new AdsConnection Connection { get; set; }

        protected override DbConnection DbConnection
        {
            get { return Connection; }
            set { Connection = (AdsConnection)value; }
        }

        public new AdsParameterCollection Parameters
        {
            get { return _parameters; }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return _parameters; }
        }

        protected override DbTransaction DbTransaction { get; set; }

        public new AdsParameter CreateParameter()
        {
            return new AdsParameter();
        }

        protected override DbParameter CreateDbParameter()
        {
            return CreateParameter();
        }

        public override void Cancel()
        {
        }

        public override void Prepare()
        {
            CheckConnection();
        }

        public override int ExecuteNonQuery()
        {
            CheckConnection();
            return 0;
        }

        public override object ExecuteScalar()
        {
            CheckConnection();
            return null;
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            CheckConnection();
            return null;
        }

        private void CheckConnection()
        {
            if (Connection == null)
                throw new InvalidOperationException("The command has no connection.");
            if (Connection.State != ConnectionState.Open)
                throw new AdsException("The connection is not open.");
        }
    }

    public sealed class AdsParameter : DbParameter
    {
        public AdsParameter()
        {
            ParameterName = string.Empty;
            SourceColumn = string.Empty;
            Direction = ParameterDirection.Input;
        }

        public override DbType DbType { get; set; }
        public override ParameterDirection Direction { get; set; }
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; }
        public override int Size { get; set; }
        public override string SourceColumn { get; set; }
        public override bool SourceColumnNullMapping { get; set; }
        public override object Value { get; set; }

        public override void ResetDbType()
        {
            DbType = DbType.String;
        }
    }

    public sealed class AdsParameterCollection : DbParameterCollection
    {
        private readonly List<AdsParameter> _items = new List<AdsParameter>();

        public override int Count { get { return _items.Count; } }
        public override object SyncRoot { get { return ((ICollection)_items).SyncRoot; } }

        public override int Add(object value)
        {
            _items.Add((AdsParameter)value);
            return _items.Count - 1;
        }

        public override void AddRange(Array values)
        {
            foreach (object value in values) Add(value);
        }

        public override void Clear() { _items.Clear(); }
        public override bool Contains(object value) { return _items.Contains(value as AdsParameter); }
        public override bool Contains(string value) { return IndexOf(value) >= 0; }
        public override void CopyTo(Array array, int index) { ((ICollection)_items).CopyTo(array, index); }
        public override IEnumerator GetEnumerator() { return _items.GetEnumerator(); }
        public override int IndexOf(object value) { return _items.IndexOf(value as AdsParameter); }

        public override int IndexOf(string parameterName)
        {
            return _items.FindIndex(p => string.Equals(p.ParameterName, parameterName, StringComparison.OrdinalIgnoreCase));
        }

        public override void Insert(int index, object value) { _items.Insert(index, (AdsParameter)value); }
        public override void Remove(object value) { _items.Remove(value as AdsParameter); }
        public override void RemoveAt(int index) { _items.RemoveAt(index); }
        public override void RemoveAt(string parameterName) { RemoveAt(IndexOf(parameterName)); }
        protected override DbParameter GetParameter(int index) { return _items[index]; }
        protected override DbParameter GetParameter(string parameterName) { return _items[IndexOf(parameterName)]; }
        protected override void SetParameter(int index, DbParameter value) { _items[index] = (AdsParameter)value; }
        protected override void SetParameter(string parameterName, DbParameter value) { _items[IndexOf(parameterName)] = (AdsParameter)value; }
    }

    public sealed class AdsDataAdapter : DbDataAdapter
    {
        public AdsDataAdapter()
        {
        }

        public AdsDataAdapter(AdsCommand selectCommand)
        {
            SelectCommand = selectCommand;
        }

        public AdsDataAdapter(string selectCommandText, string selectConnectionString)
        {
            SelectCommand = new AdsCommand(selectCommandText, new AdsConnection(selectConnectionString));
        }
    }
}
