/*
 * Wraps the base DbConnect for one of three database kinds and keeps the inherited connection and
 * transaction in sync. The IDBSOURCE field chooses which provider classes the factory methods
 * create. The OpenDB overloads copy the S* fields into a DbToken, open through the base class, and
 * then mirror dbConn and dbTrans into private fields and CONNECTSTRING. CloseDB later closes and
 * clears those same objects. The static helpers wrap SQL column text in Query encrypt or decrypt
 * calls whenever the mode read from the session, or kept in a static flag, is on.
 */
using System;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.BO;
using Advantage.Data.Provider;
using System.Data.SqlClient;
using System.Data.OleDb;
using Lorrerex.DbUtil;
using System.Data;
using System.Data.Common;
using System.Web;

namespace Lorrerex.PayrollCore.Connection
{
    /// <summary>
    /// Extends DbConnect, whose dbConn, dbTrans, OpenConnection, CloseConnection and GetParamSyntax
    /// carry the actual connection work; this class adds provider choice and mirrors.
    /// </summary>
    public class myDBConnect : DbConnect
    {
        /// <summary>
        /// Static, so it is shared by every instance in the process; the last constructor to read a
        /// non-blank session value decides the mode for later calls made without such a session value.
        /// </summary>
        public static string ISENCRYPT_MyDB = "F";

        /// <summary>
        /// The values are cast to int for the base DbSource and the token, and cast back from int
        /// by the five-argument OpenDB without a range check. Any other number leaves the factory
        /// methods returning null and GetConnectStringManually returning an empty string.
        /// </summary>
        public enum DBSOURCE
        {
            MSSQL = 1,
            ORACLE = 2,
            ADVANTAGE = 3
        }
        /// <summary>
        /// Copied into the inherited DbSource only in the constructor; OpenDB copies its current
        /// value into the token, so later changes reach the token but not DbSource.
        /// </summary>
        public DBSOURCE IDBSOURCE = DBSOURCE.MSSQL;
        public string CONNECTSTRING = "";
        public string SSERVER = "";
        public string SDATABASE = "";
        public string SUSER = "";
        public string SUSERID = "";
        /// <summary>
        /// Copied into the token's ParamSyntax by each OpenDB overload.
        /// </summary>
        public string SPARAMSYNTAX = "@";

        /// <summary>
        /// Refilled by OpenDB() from the S* fields and passed to OpenConnection; the DbConnect
        /// overload sets only its syntax and source.
        /// </summary>
        protected Lorrerex.DbUtil.DbToken dbt = new Lorrerex.DbUtil.DbToken();
        protected string s = "0";

        private string _SVNAME;
        private string _DBNAME;
        private string _USERID;
        private string _PASSWD;

        /// <summary>
        /// Mirrors of dbConn and dbTrans, taken at the end of each OpenDB overload and cleared by
        /// CloseDB.
        /// </summary>
        private IDbConnection _CONNECTIONS;
        private IDbTransaction _TRANSACTIONS;

        public IDbDataAdapter dataAdapter;

        public IDbConnection CONNECTIONS
        {
            get
            {
                return _CONNECTIONS;
            }
        }

        /// <summary>
        /// The setter changes only the mirror, not the inherited dbTrans.
        /// </summary>
        public IDbTransaction TRANSACTIONS
        {
            get
            {
                return _TRANSACTIONS;
            }
            set
            {
                _TRANSACTIONS = value;
            }
        }

        /// <summary>
        /// SVNAME, DBNAME, USERID and PASSWD only store values here; OpenDB and the connection
        /// strings read SSERVER, SDATABASE, SUSER and SUSERID instead.
        /// </summary>
        public string SVNAME
        {
            get
            {
                return _SVNAME;
            }
            set
            {
                _SVNAME = value;
            }
        }

        public string DBNAME
        {
            get
            {
                return _DBNAME;
            }
            set
            {
                _DBNAME = value;
            }
        }

        public string USERID
        {
            get
            {
                return _USERID;
            }
            set
            {
                _USERID = value;
            }
        }

        public string PASSWD
        {
            get
            {
                return _PASSWD;
            }
            set
            {
                _PASSWD = value;
            }
        }

        /// <summary>
        /// iTimeout is set to 60000, and the shared encryption flag is refreshed from the current
        /// session on every construction.
        /// </summary>
        public myDBConnect()
        {
            DbSource = (int)IDBSOURCE;
            iTimeout = 60000;
            ISENCRYPT_MyDB = CurrentEncryptMode();
        }

        // Outside a request, or with no session, or with a null or blank session value, the
        // static flag keeps whatever value it already had.
        internal static string CurrentEncryptMode()
        {
            HttpContext ctx = HttpContext.Current;
            if (ctx != null && ctx.Session != null && ctx.Session["IsEncrypt"] != null && ctx.Session["IsEncrypt"].ToString().Trim() != "")
                return ctx.Session["IsEncrypt"].ToString();
            return ISENCRYPT_MyDB;
        }

        /// <summary>
        /// Encryption counts as on for "T" or any other value that is not blank or "F" after
        /// trimming; for example, "F " and " " count as off. The mode string itself is passed on to
        /// Query. With encryption off, the column text comes back unchanged in both forms.
        /// </summary>
        public static string DoEncryptDecrypt(string column, bool IsSelect)
        {
            string mode = CurrentEncryptMode();
            if (mode == "T" || (mode.Trim() != "F" && mode.Trim() != ""))
            {
                string value = IsSelect ? Query.Decrypt(column, mode) + column : Query.Encrypt(column, mode);
                column = value;
                return value;
            }
            else
            {
                return column;
            }
        }

        /// <summary>
        /// The write form, for a value spliced into an INSERT or UPDATE.
        /// </summary>
        public static string DoEncryptDecrypt(string column)
        {
            return DoEncryptDecrypt(column, false);
        }

        /// <summary>
        /// Same on/off test as DoEncryptDecrypt, but it calls the _Audit variants of Query.
        /// </summary>
        public static string DoEncryptDecryptVarchar(string column, bool IsSelect)
        {
            string mode = CurrentEncryptMode();
            if (mode == "T" || (mode.Trim() != "F" && mode.Trim() != ""))
            {
                string value = IsSelect ? Query.Decrypt_Audit(column, mode) + column : Query.Encrypt_Audit(column, mode);
                column = value;
                return value;
            }
            else
            {
                // With encryption off, writes come back wrapped in single quotes with any quote
                // inside doubled, as Query.Encrypt_Audit does, so callers splice the value
                // straight into SQL text.
                if (IsSelect)
                { return column; }
                else
                { return "'" + column.Replace("'", "''") + "'"; }
            }
        }

        /// <summary>
        /// Unlike the read form of DoEncryptDecrypt, this returns only Query.Decrypt's text,
        /// without the column text appended after it.
        /// </summary>
        public static string DoEncryptDecryptWithAlias(string column)
        {
            string mode = CurrentEncryptMode();
            if (mode == "T" || (mode.Trim() != "F" && mode.Trim() != ""))
                return column = Query.Decrypt(column, mode);
            else
                return column;
        }

        /// <summary>
        /// Applies the same test as DoEncryptDecryptWithAlias and returns the same result.
        /// </summary>
        public static string DoSumDecrypt(string column)
        {
            string mode = CurrentEncryptMode();
            if (mode == "T" || (mode.Trim() != "F" && mode.Trim() != ""))
                return column = Query.Decrypt(column, mode);
            else
                return column;
        }

        /// <summary>
        /// With an open connection, returns the connection's own string followed by "pwd=" +
        /// SUSERID + ";". With no connection, or an empty string, it opens first and then returns
        /// the manually built string.
        /// </summary>
        public string GetConnectString
        {
            get
            {
                if (dbConn != null && dbConn.ConnectionString != "")
                    return dbConn.ConnectionString + "pwd=" + SUSERID + ";";
                else
                {
                    OpenDB();
                    return GetConnectStringManually;
                }
            }
        }

        /// <summary>
        /// Built only from the S* fields. MSSQL puts SSERVER in data source and SDATABASE in
        /// initial catalog; the other two kinds put SDATABASE in Data Source and SSERVER in the
        /// server type. Any other source yields "".
        /// </summary>
        public string GetConnectStringManually
        {
            get
            {
                string result = "";
                switch (IDBSOURCE)
                {
                    case DBSOURCE.MSSQL:
                        result = "data source=" + SSERVER + ";packet size=4096;user id=" + SUSER + ";pwd=" + SUSERID + ";persist security info=False;initial catalog=" + SDATABASE;
                        break;
                    case DBSOURCE.ORACLE:
                        result = "Initial Catalog=;Advantage Security Mode=ADS_CHECKRIGHTS;Advantage Table Type=ADS_ADT;Stored Procedure Connection=FALSE;Show Deleted Records in DBF Tables with Advantage=FALSE;Advantage Encryption Password=;Advantage Compression=;Provider=Advantage.OLEDB.1;Increment User Count=FALSE;Trim Trailing Spaces=FALSE;Advantage Character Data Type=ADS_ANSI;Extended Properties=;Mode=ReadWrite;Use NULL values in DBF Tables with Advantage=FALSE;Advantage Filter Options=IGNORE_WHEN_COUNTING;Advantage Locking Mode=ADS_PROPRIETARY_LOCKING;User ID=<ADS_USER>;Password=<ADS_PASSWORD>;Data Source=" + SDATABASE + ";Advantage Server Type=" + SSERVER;
                        break;
                    case DBSOURCE.ADVANTAGE:
                        result = "Data Source=" + SDATABASE + ";User ID=<ADS_USER>;Password=<ADS_PASSWORD>;ServerType=" + SSERVER;
                        break;
                }
                return result;
            }
        }

        /// <summary>
        /// A missing connection triggers OpenDB. An existing connection with an empty string gets
        /// the manual string but is not opened here.
        /// </summary>
        public IDbConnection ActiveConnection
        {
            get
            {
                if (dbConn == null)
                    OpenDB();
                else if (dbConn.ConnectionString == "")
                    dbConn.ConnectionString = GetConnectStringManually;
                return dbConn;
            }
        }

        /// <summary>
        /// Hides the base four-argument OpenDB. It keeps the current source and stores the four
        /// values where OpenDB() reads them.
        /// </summary>
        public new bool OpenDB(string server, string dbname, string user, string id)
        {
            SSERVER = server;
            SDATABASE = dbname;
            SUSER = user;
            SUSERID = id;
            return OpenDB();
        }

        /// <summary>
        /// The int goes straight into IDBSOURCE, so it must be 1, 2 or 3 for the factory methods to
        /// return anything.
        /// </summary>
        public bool OpenDB(string server, string dbname, string user, string id, int dbsource)
        {
            SSERVER = server;
            SDATABASE = dbname;
            SUSER = user;
            SUSERID = id;
            IDBSOURCE = (DBSOURCE)dbsource;
            return OpenDB();
        }

        /// <summary>
        /// Any exception, such as a cast that fails because the mirror holds another provider's
        /// type, or a null mirror, turns the result into false. Fields that were not reached keep
        /// their values.
        /// </summary>
        public bool CloseDB()
        {
            bool result = true;
            try
            {
                switch (IDBSOURCE)
                {
                    case DBSOURCE.MSSQL:
                        ((SqlConnection)_CONNECTIONS).Close();
                        break;
                    case DBSOURCE.ORACLE:
                        ((OleDbConnection)_CONNECTIONS).Close();
                        break;
                    case DBSOURCE.ADVANTAGE:
                        ((AdsConnection)_CONNECTIONS).Close();
                        break;
                }
                // Both references are disposed and cleared before the base close runs, so
                // ActiveConnection or GetConnectString will open a fresh connection next time.
                dbConn.Dispose();
                _CONNECTIONS.Dispose();
                dbConn = null;
                _CONNECTIONS = null;
                if (! base.CloseConnection())
                    result = false;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Returns a new command with no connection, transaction or text; the caller attaches
        /// those. Any unknown source gives null.
        /// </summary>
        public IDbCommand GetCommand()
        {
            IDbCommand myDBCommand;

            switch (IDBSOURCE)
            {
                case DBSOURCE.MSSQL:
                    myDBCommand = new SqlCommand();
                    break;
                case DBSOURCE.ORACLE:
                    myDBCommand = new OleDbCommand();
                    break;
                case DBSOURCE.ADVANTAGE:
                    myDBCommand = new AdsCommand();
                    break;
                default:
                    myDBCommand = null;
                    break;
            }

            return myDBCommand;
        }

        public IDbDataAdapter GetAdapter()
        {
            IDbDataAdapter myDataAdapter;

            switch (IDBSOURCE)
            {
                case DBSOURCE.MSSQL:
                    myDataAdapter = new SqlDataAdapter();
                    break;
                case DBSOURCE.ORACLE:
                    myDataAdapter = new OleDbDataAdapter();
                    break;
                case DBSOURCE.ADVANTAGE:
                    myDataAdapter = new AdsDataAdapter();
                    break;
                default:
                    myDataAdapter = null;
                    break;
            }

            return myDataAdapter;
        }

        /// <summary>
        /// The second argument is a connection string, not an open connection, for all three
        /// providers.
        /// </summary>
        public IDbDataAdapter GetAdapter(string selectcommand, string connection)
        {
            IDbDataAdapter myDataAdapter;

            switch (IDBSOURCE)
            {
                case DBSOURCE.MSSQL:
                    myDataAdapter = new SqlDataAdapter(selectcommand, connection);
                    break;
                case DBSOURCE.ORACLE:
                    myDataAdapter = new OleDbDataAdapter(selectcommand, connection);
                    break;
                case DBSOURCE.ADVANTAGE:
                    myDataAdapter = new AdsDataAdapter(selectcommand, connection);
                    break;
                default:
                    myDataAdapter = null;
                    break;
            }

            return myDataAdapter;
        }

        public IDbDataParameter GetParameter()
        {
            IDbDataParameter myDataParameter;

            switch (IDBSOURCE)
            {
                case DBSOURCE.MSSQL:
                    myDataParameter = new SqlParameter();
                    break;
                case DBSOURCE.ORACLE:
                    myDataParameter = new OleDbParameter();
                    break;
                case DBSOURCE.ADVANTAGE:
                    myDataParameter = new AdsParameter();
                    break;
                default:
                    myDataParameter = null;
                    break;
            }

            return myDataParameter;
        }

        public IDbCommand CreateParameters(Dictionary<string, object> Parameter)
        {
            IDbCommand myDBCommand = GetCommand();

            switch (IDBSOURCE)
            {
                case DBSOURCE.MSSQL:
                    myDBCommand = new SqlCommand();
                    foreach (KeyValuePair<string, object> item in Parameter)
                    {
                        SqlParameter param = (SqlParameter)myDBCommand.CreateParameter();
                        if (item.Value != null)
                        {
                            param.ParameterName = item.Key;
                            param.Value = item.Value;
                            myDBCommand.Parameters.Add(param);
                        }
                    }
                    break;
                case DBSOURCE.ORACLE:
                    myDBCommand = new OleDbCommand();
                    foreach (KeyValuePair<string, object> item in Parameter)
                    {
                        OleDbParameter param = (OleDbParameter)myDBCommand.CreateParameter();
                        if (item.Value != null)
                        {
                            param.ParameterName = item.Key;
                            param.Value = item.Value;
                            myDBCommand.Parameters.Add(param);
                        }
                    }
                    break;
                case DBSOURCE.ADVANTAGE:
                    myDBCommand = new AdsCommand();
                    foreach (KeyValuePair<string, object> item in Parameter)
                    {
                        AdsParameter param = (AdsParameter)myDBCommand.CreateParameter();
                        if (item.Value != null)
                        {
                            param.ParameterName = item.Key;
                            param.Value = item.Value;
                            myDBCommand.Parameters.Add(param);
                        }
                    }
                    break;

            }

            // For an unknown source, this is GetCommand's null.
            return myDBCommand;
        }

        /// <summary>
        /// Binds each parameter of cmd whose name, without the parameter prefix, is a column of table
        /// to that column in the given version, so that the adapter sends each saved row's own values;
        /// the other parameters keep theirs.
        /// </summary>
        protected void BindToColumns(IDbCommand cmd, DataTable table, DataRowVersion version)
        {
            string prefix = GetParamSyntax();
            foreach (IDataParameter p in cmd.Parameters)
            {
                // With prefix "@", the name "@EMPNO" maps to column EMPNO. A name without the
                // prefix is matched whole.
                string column = p.ParameterName.StartsWith(prefix) ? p.ParameterName.Substring(prefix.Length) : p.ParameterName;
                if (table.Columns.Contains(column))
                {
                    p.SourceColumn = column;
                    p.SourceVersion = version;
                }
            }
        }

        /// <summary>
        /// Adds the parameter name that reads column of the saved row as it was loaded, for a WHERE
        /// clause that still finds the row when that column changes.
        /// </summary>
        protected void AddOriginalParameter(IDbCommand cmd, string name, string column)
        {
            // With prefix "@", AddOriginalParameter(cmd, "OLD_EMPNO", "EMPNO") adds @OLD_EMPNO,
            // which reads EMPNO as it was loaded.
            IDbDataParameter p = (IDbDataParameter)cmd.CreateParameter();
            p.ParameterName = GetParamSyntax() + name;
            p.SourceColumn = column;
            p.SourceVersion = DataRowVersion.Original;
            cmd.Parameters.Add(p);
        }

        /// <summary>
        /// Shares the other object's connection and transaction instead of opening one, and returns
        /// false in every case. If that connection is null, GetConnectString opens one from this
        /// object's own S* fields.
        /// </summary>
        public virtual bool OpenDB(DbConnect DbConnection)
        {
            bool result = false;

            dbt.ParamSyntax = SPARAMSYNTAX;
            dbt.DbSource = (int)IDBSOURCE;
            dbConn = DbConnection.dbConn;
            dbTrans = DbConnection.dbTrans;
            _CONNECTIONS = dbConn;
            _TRANSACTIONS = dbTrans;
            CONNECTSTRING = GetConnectString;

            return result;
        }

        /// <summary>
        /// The mirrors are copied whatever OpenConnection returned, so after a failure they hold
        /// whatever the base left in dbConn and dbTrans.
        /// </summary>
        public virtual bool OpenDB()
        {
            bool result = false;

            dbt.Database = SDATABASE;
            dbt.Server = SSERVER;
            dbt.User = SUSER;
            dbt.Id = SUSERID;
            dbt.ParamSyntax = SPARAMSYNTAX;
            dbt.DbSource = (int)IDBSOURCE;

            if (OpenConnection(dbt))
                result = true;
            else
                result = false;
            _CONNECTIONS = dbConn;
            _TRANSACTIONS = dbTrans;
            CONNECTSTRING = GetConnectString;
            return result;
        }

        public Dictionary<string, object> ResetDictionaryNulls(Dictionary<string, object> param)
        {
            Dictionary<string, object> newParam = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> item in param)
            {
                if (item.Value == null)
                    newParam.Add(item.Key, "");
                else
                    newParam.Add(item.Key, item.Value);
            }
            return newParam;
        }
    }

}
