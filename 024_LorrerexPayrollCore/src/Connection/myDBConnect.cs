/*
 * Builds database commands, adapters, readers and connections from one stored connection string.
 * The string is captured in the constructor and reused by every helper, each of which passes it to
 * ConnectionFactory. ConnectionFactory picks the provider for the database type the string names.
 * GetDatabaseType tells Access, SQL Server and MySQL strings apart by substring tests. The
 * MasterSQL helpers run a text query against an optional caller-supplied connection and hand back
 * a reader, a table or a whole DataSet.
 */
using System;
using System.Data;

// For catching outside connection
using DataAccess;
using System.IO;
using System.Reflection;

namespace Lorrerex.PayrollCore.Connection
{
    public partial class myDBConnect
    {
        #region Private Declaration

        #endregion

        #region Public Field

        #region Protected Properties

        /// <summary>
        /// Read once from ConnectionProviderConfig in the constructor and passed to every factory
        /// call afterwards. It is protected, so derived table classes also pass it straight to the
        /// factory.
        /// </summary>
        protected string CONNECTSTRING = "";

        public System.Data.IDbConnection transaction_connection;

        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// Read-only view of the stored string, used by SetQuerySyntax and GetParamSyntax.
        /// </summary>
        public string GetCONNECTSTRING { get { return CONNECTSTRING; } }
        /// <summary>
        /// Use to get Database Type using Data Access connection
        /// example : EXT_* param
        /// </summary>
        public string GetDatabaseTypeExt { get { return GetDatabaseType(GetCONNECTSTRING); } }
        /// <summary>
        /// Classifies the stored string rather than one passed in.
        /// </summary>
        public string GetDatabaseType()
        {
            return GetDatabaseType(CONNECTSTRING);
        }
        /// <summary>
        /// Takes the value of the second ';'-separated segment and returns the first two letters,
        /// upper-cased, of its last '_' part. For "Server=s;Database=pay_mssql" that is
        /// "pay_mssql", then "mssql", then "MS". If there are fewer than two segments, no '=', or a
        /// last part shorter than two characters, the exception is swallowed and "MY" is kept.
        /// </summary>
        public string GetDatabaseCode(string connString)
        {
            string EXT = "MY";
            try
            {
                // ita_payroll_mssql
                // ita_payroll_mysql
                string fNames = connString.Split(';')[1].Split('=')[1];
                // Substring(0, 2) throws on a one-letter suffix, which falls through to the "MY"
                // default.
                EXT = fNames.Split('_')[fNames.Split('_').Length - 1].Substring(0, 2).ToUpper();
            }
            catch { }

            return EXT;
        }
        /// <summary>
        /// The tests run in a fixed order, so a string containing both the Access and SQL Server
        /// markers is reported as Access. Anything that matches neither is treated as MySQL,
        /// including an empty string. A null string throws on Contains.
        /// </summary>
        public string GetDatabaseType(string connString)
        {
            string DT = "";

            if (connString.Contains(DbType.Access.Value))
            {
                DT = DbType.Access.Value;
            }
            else if (connString.Contains(DbType.SQLServer.Value))
            {
                DT = DbType.SQLServer.Value;
            }
            else
            {
                DT = DbType.MySql.Value;
            }


            return DT;
        }


        #endregion

        #region Constructor

        public myDBConnect()
        {
           // A later change to ConnectionProviderConfig.ConnectionString does not reach an
           // instance that already exists.
           CONNECTSTRING = ConnectionProviderConfig.ConnectionString;


        }

        #endregion

        #region Public Method

        #region Tobe used via parameter instead

        /// <summary>
        /// Each read calls GetWorkingConnection again, so callers who need one connection should
        /// keep the returned object.
        /// </summary>
        public IDbConnection ActiveConnection { get { return GetWorkingConnection(CONNECTSTRING); } }

        /// <summary>
        /// Commands and adapters built here use the provider for the stored string, with no
        /// connection or transaction attached by this method.
        /// </summary>
        public IDbCommand GetCommand()
        {
            return ConnectionFactory(CONNECTSTRING).CreateCommand();
        }
        public IDbCommand GetCommand(string querySQL)
        {
            return ConnectionFactory(CONNECTSTRING).CreateCommand(querySQL);
        }

        public IDbDataAdapter GetAdapter()
        {
            return ConnectionFactory(CONNECTSTRING).CreateAdapter();
        }
        public IDbDataAdapter GetAdapter(string querySQL)
        {
            return ConnectionFactory(CONNECTSTRING).CreateAdapter(querySQL);
        }

        /// <summary>
        /// The only overload that builds the adapter from a caller-supplied string instead of the
        /// stored one.
        /// </summary>
        public IDbDataAdapter GetAdapter(string querySQL, string connectionString)
        {
            return ConnectionFactory(connectionString).CreateAdapter(querySQL);
        }

        /// <summary>
        /// Builds the adapter from the stored string, then points its select command at the given
        /// connection.
        /// </summary>
        public IDbDataAdapter GetAdapter(string querySQL, System.Data.IDbConnection iDBConnect)
        {
            System.Data.IDbDataAdapter adapter = GetAdapter(querySQL);
            adapter.SelectCommand.Connection = iDBConnect;
            return adapter;
        }
        /// <summary>
        /// CommandTimeout is in seconds. The returned reader is still open and belongs to the
        /// caller to close.
        /// </summary>
        public System.Data.IDataReader GetDataReaderMasterSQL(string querySQL, IDbConnection connection)
        {
            System.Data.IDataReader rO = null;
            System.Data.IDbCommand cmd = ConnectionFactory(CONNECTSTRING).CreateCommand(querySQL);
            if (connection != null) cmd.Connection = connection;
            // The command is built from the stored connection string, and the connection argument,
            // when given, is attached to it here.
            cmd.CommandTimeout = 120;
            cmd.CommandType = System.Data.CommandType.Text;

            // ExecuteReader needs the command's connection to be open already.
            rO = cmd.ExecuteReader();
            return rO;
        }
        /// <summary>
        /// Returns only the first result table, or null when the query produced no table.
        /// </summary>
        public System.Data.DataTable GetDataTableMasterSQL(string querySQL, IDbConnection connection)
        {
            System.Data.DataSet ds = new System.Data.DataSet();
            // The adapter comes from the factory for the database type the connection
            // string names.
            System.Data.IDbDataAdapter adapter = ConnectionFactory(CONNECTSTRING).CreateAdapter();
            System.Data.IDbCommand cmd = ConnectionFactory(CONNECTSTRING).CreateCommand(querySQL);
            if (connection != null) cmd.Connection = connection;
            cmd.CommandTimeout = 120;
            cmd.CommandType = System.Data.CommandType.Text;
            adapter.SelectCommand = cmd;
            ds.Clear();
            adapter.Fill(ds);

            // A batch that returns several result sets loses all but the first here.
            if (ds.Tables.Count > 0)
                return ds.Tables[0];

            return null;
        }
        /// <summary>
        /// Follows the same steps and timeout as GetDataTableMasterSQL.
        /// </summary>
        public System.Data.DataTable GetDataTableGroupMasterSQL(string querySQL, IDbConnection connection)
        {
            System.Data.DataSet ds = new System.Data.DataSet();
            System.Data.IDbDataAdapter adapter = ConnectionFactory(CONNECTSTRING).CreateAdapter();
            System.Data.IDbCommand cmd = ConnectionFactory(CONNECTSTRING).CreateCommand(querySQL);
            if (connection != null) cmd.Connection = connection;
            cmd.CommandTimeout = 120;
            cmd.CommandType = System.Data.CommandType.Text;
            adapter.SelectCommand = cmd;
            ds.Clear();
            adapter.Fill(ds);

            if (ds.Tables.Count > 0)
                return ds.Tables[0];

            return null;
        }
        /// <summary>
        /// Returns every result table in the DataSet; it is empty rather than null when there are
        /// none.
        /// </summary>
        public System.Data.DataSet GetDataSetMasterSQL(string querySQL, IDbConnection connection)
        {
            System.Data.DataSet ds = new System.Data.DataSet();
            System.Data.IDbDataAdapter adapter = ConnectionFactory(CONNECTSTRING).CreateAdapter();
            System.Data.IDbCommand cmd = ConnectionFactory(CONNECTSTRING).CreateCommand(querySQL);
            if (connection != null) cmd.Connection = connection;
            // This helper waits 90 seconds, against 120 in the reader and table helpers.
            cmd.CommandTimeout = 90;
            cmd.CommandType = System.Data.CommandType.Text;
            adapter.SelectCommand = cmd;
            ds.Clear();
            adapter.Fill(ds);

            return ds;
        }

#endregion

        /// <summary>
        /// Adjusts a copy of the string before handing it to the factory, so the stored
        /// CONNECTSTRING is not changed.
        /// </summary>
        private System.Data.IDbConnection GetWorkingConnection(string setConnectionString)
        {

            // Multiple active result sets are switched on only if the string does not already
            // mention the setting. Only SQL Server strings receive it, and a separator is placed
            // before the appended text.
            setConnectionString = setConnectionString.IndexOf("MultipleActiveResultSets=", StringComparison.OrdinalIgnoreCase) >= 0 || GetDatabaseType(setConnectionString) != DbType.SQLServer.Value ? setConnectionString : setConnectionString.TrimEnd().TrimEnd(';') + ";MultipleActiveResultSets=True;";

            // For example, a SQL Server string "Server=s;Database=d; " becomes
            // "Server=s;Database=d;MultipleActiveResultSets=True;". A MySQL string is passed
            // through unchanged.
            System.Data.IDbConnection connection = ConnectionFactory(setConnectionString).CreateConnect();
            return connection;
        }
        /// <summary>
        /// Set Db Syntax before execute command query
        /// </summary>
        /// <param name="sqlQuery"></param>
        /// <returns></returns>
        public string SetQuerySyntax(string sqlQuery)
        {
            // Lets the provider for the stored string rewrite the query text before it is
            // executed.
            return ConnectionFactory(GetCONNECTSTRING).SetDbQuerySyntax(sqlQuery);
        }
        /// <summary>
        /// The prefix the provider expects in front of parameter names. Derived classes put it
        /// before every parameter key and placeholder.
        /// </summary>
        public string GetParamSyntax()
        {
            return ConnectionFactory(GetCONNECTSTRING).GetParamSyntax();
        }


        /// <summary>
        /// Run in those environment
        /// </summary>
        /// <returns></returns>
        protected string CheckEnvironment()
        {
            // Default returned when any step below throws, for example when there is no entry
            // assembly.
            string env = "Air-Payroll";
            try
            {
                // CodeBase is a URI, so it is turned into a file-system path before the parent
                // directory is looked up.
                var location = new Uri(Assembly.GetEntryAssembly().GetName().CodeBase).LocalPath;

                DirectoryInfo parent = Directory.GetParent(location);

                // The result is the name of the folder that holds the entry assembly, not its full
                // path.
                env = parent.Name;
            }
            catch { }
            return env;
        }

        #endregion
    }
}
