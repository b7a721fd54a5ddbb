using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Text;
using Advantage.Data.Provider;
using Lorrerex.Misc;

namespace Lorrerex.DbUtil
{
    /// <summary>
    /// The rest of DbConnect: the token-based open, the table, scalar, non-query and stored
    /// procedure calls, transactions and the statement builder. Every call returns a bool and
    /// keeps the reason of a failure in ErrMsg ("" when the call succeeded).
    /// </summary>
    public partial class DbConnect : IDisposable
    {
        public enum dbSource { SQLSERVER = 1, ORACLE = 2, ADVANTAGE = 3 }
        public enum DataSource { MS_SQL_DIRECT = 1, MS_SQL_ODBC = 2, ADVANTAGE = 3 }
        public enum EnumDbSource { MSSQL = 1, ORACLE = 2, ADVANTAGE = 3 }
        public enum SourceType { Payroll = 1 }
        public static class DBSource
        {
            public const int SQLServer = 1;
        }

        // Set by the static SetDbVar; used by OpenConnection() when no token was given.
        protected static string sDbVarServer = string.Empty;
        protected static string sDbVarDatabase = string.Empty;
        protected static string sDbVarUser = string.Empty;
        protected static string sDbVarId = string.Empty;
        protected static string sDbVarPromptDebugInfo = string.Empty;
        protected static string sDbVarDebugFilePath = string.Empty;

        // Set by OpenConnection(DbToken); null until then.
        protected string sServer;
        protected string sDatabase;
        protected string sUser;
        protected string sId;

        public DataSet dbDataSet = new DataSet();

        protected IDbCommand myCommand;
        /// <summary>
        /// The command settings the calls take over: a CommandTimeout set here (0 = no limit)
        /// applies to the statements run after it.
        /// </summary>
        public IDbCommand MyCommand
        {
            get
            {
                if (myCommand == null)
                {
                    myCommand = new SqlCommand();
                    myCommand.CommandTimeout = iTimeout;
                }
                return myCommand;
            }
        }

        protected string sIsEncrypt = "F";
        /// <summary>
        /// "F" for a plain database, "T" or a key name where columns are kept encrypted; read by the
        /// SQL encryption helpers.
        /// </summary>
        public string IsEncrypt
        {
            get { return sIsEncrypt; }
            set { sIsEncrypt = value; }
        }

        protected string sConditionText = string.Empty;
        /// <summary>
        /// The prefix the last PrepareUpdateStatement or PrepareDeleteStatement gave the WHERE
        /// parameters: "COND_" when a column stands in both the SET and the WHERE part, else "" (the
        /// WHERE parameters then carry the column names, and callers may pass key values in the
        /// same dictionary as the new values). GetParamDictionary takes it to name the condition
        /// values the same way.
        /// </summary>
        public string ConditionText
        {
            get { return sConditionText; }
        }

        /// <summary>
        /// ParamSyntax is set for the engine in use from the start, so statements and parameter
        /// names can be built before the connection is opened or when dbConn is assigned directly.
        /// </summary>
        public DbConnect()
        {
            GetParamSyntax();
        }

        public static void SetDbVar(string server, string database, string user, string id, int dbsource, string promptDebugInfo, string debugFilePath)
        {
            sDbVarServer = server;
            sDbVarDatabase = database;
            sDbVarUser = user;
            sDbVarId = id;
            if (dbsource != 0) iDbSource = dbsource;
            sDbVarPromptDebugInfo = promptDebugInfo;
            sDbVarDebugFilePath = debugFilePath;
        }

        /// <summary>
        /// Takes "server;database;user;password;dbsource;promptDebugInfo;debugFilePath[;...]",
        /// separated by ';' or, where there is none, by ','.
        /// </summary>
        public static void SetDbVarwithConnectionString(string connection)
        {
            string[] fields = connection.Split(connection.Contains(";") ? ';' : ',');
            int dbsource = 0;
            if (fields.Length > 4) int.TryParse(fields[4].Trim(), out dbsource);
            SetDbVar(fields[0].Trim(), fields.Length > 1 ? fields[1].Trim() : "", fields.Length > 2 ? fields[2].Trim() : "",
                     fields.Length > 3 ? fields[3].Trim() : "", dbsource,
                     fields.Length > 5 ? fields[5].Trim() : "", fields.Length > 6 ? fields[6].Trim() : "");
        }

        public bool OpenConnection(DbToken token)
        {
            if (token == null)
            {
                sErrMsg = "No database token.";
                return false;
            }
            sServer = token.Server;
            sDatabase = token.Database;
            sUser = token.User;
            sId = token.Id;
            if (token.DbSource != 0) DbSource = token.DbSource;
            if (!string.IsNullOrEmpty(token.IsEncrypt)) sIsEncrypt = token.IsEncrypt;
            return OpenConnection();
        }

        public bool OpenDB(string server, string dbname, string user, string id)
        {
            DbToken token = new DbToken();
            token.Server = server;
            token.Database = dbname;
            token.User = user;
            token.Id = id;
            token.DbSource = iDbSource;
            return OpenConnection(token);
        }

        public T GetDbConnObj<T>() where T : class
        {
            return dbConn as T;
        }

        public void Dispose()
        {
            CloseConnection();
        }

        #region Transactions

        public bool TransBegin()
        {
            sErrMsg = "";
            try
            {
                if (dbConn.State != ConnectionState.Open) dbConn.Open();
                dbTrans = dbConn.BeginTransaction();
                return true;
            }
            catch (Exception err)
            {
                sErrMsg = TrackErrMsg(err, "");
                return false;
            }
        }

        public bool TransCommit()
        {
            try
            {
                if (dbTrans != null && dbTrans.Connection != null) dbTrans.Commit();
                dbTrans = null;
                return true;
            }
            catch (Exception err)
            {
                sErrMsg = TrackErrMsg(err, "");
                return false;
            }
        }

        /// <summary>
        /// Safe to call when no transaction is open. The error that led to the rollback stays in
        /// ErrMsg.
        /// </summary>
        public bool TransRollback()
        {
            try
            {
                if (dbTrans != null && dbTrans.Connection != null) dbTrans.Rollback();
                dbTrans = null;
                return true;
            }
            catch (Exception err)
            {
                if (sErrMsg == "") sErrMsg = TrackErrMsg(err, "");
                return false;
            }
        }

        /// <summary>
        /// A command on a connection with a pending transaction must run inside it, so the given
        /// transaction is used while it is live, else the open dbTrans, else none.
        /// </summary>
        protected IDbTransaction LiveTransaction(IDbTransaction trans)
        {
            if (trans != null && trans.Connection != null) return trans;
            if (dbTrans != null && dbTrans.Connection != null) return dbTrans;
            return null;
        }

        #endregion

        #region Commands

        protected IDbCommand CreateCommand(string SQL, IDbTransaction trans, Dictionary<string, object> Parameter, CommandType commandType)
        {
            IDbCommand cmd = null;
            switch (iDbSource)
            {
                case (int)HRPayTransC.DataSource.DS_MSSQL:
                    if (Parameter == null) cmd = new SqlCommand();
                    else AddCommandAndParameter(ref cmd, "MSSQL", Parameter);
                    break;

                case (int)HRPayTransC.DataSource.DS_ORACLE:
                    if (Parameter == null) cmd = new OleDbCommand();
                    else AddCommandAndParameter(ref cmd, "Oracle", Parameter);
                    break;

                case (int)HRPayTransC.DataSource.DS_ADS:
                    if (Parameter == null) cmd = new AdsCommand();
                    else AddCommandAndParameter(ref cmd, "Advantage", Parameter);
                    break;

                default:
                    throw new NotSupportedException("Database source " + iDbSource + " is not supported.");
            }

            cmd.CommandText = SQL;
            cmd.CommandType = commandType;
            cmd.CommandTimeout = myCommand != null ? myCommand.CommandTimeout : iTimeout;
            cmd.Connection = dbConn;

            IDbTransaction live = LiveTransaction(trans);
            if (live != null)
            {
                cmd.Connection = live.Connection;
                cmd.Transaction = live;
            }
            return cmd;
        }

        protected DbDataAdapter CreateAdapter(IDbCommand cmd)
        {
            if (cmd is OleDbCommand) return new OleDbDataAdapter((OleDbCommand)cmd);
            if (cmd is AdsCommand) return new AdsDataAdapter((AdsCommand)cmd);
            return new SqlDataAdapter((SqlCommand)cmd);
        }

        protected bool Fill(string SQL, IDbTransaction trans, DataTable dataTable, Dictionary<string, object> Parameter, CommandType commandType)
        {
            sErrMsg = "";
            dataTable.Clear();
            try
            {
                IDbCommand cmd = CreateCommand(SQL, trans, Parameter, commandType);
                using (DbDataAdapter da = CreateAdapter(cmd))
                {
                    da.Fill(dataTable);
                }
                return true;
            }
            catch (Exception err)
            {
                sErrMsg = TrackErrMsg(err, SQL);
                return false;
            }
        }

        protected bool Execute(string SQL, IDbTransaction trans, Dictionary<string, object> Parameter, CommandType commandType)
        {
            sErrMsg = "";
            try
            {
                IDbCommand cmd = CreateCommand(SQL, trans, Parameter, commandType);
                cmd.ExecuteNonQuery();
                return true;
            }
            catch (Exception err)
            {
                sErrMsg = TrackErrMsg(err, SQL);
                return false;
            }
        }

        protected bool Scalar(string SQL, IDbTransaction trans, ref object value, Dictionary<string, object> Parameter)
        {
            sErrMsg = "";
            try
            {
                IDbCommand cmd = CreateCommand(SQL, trans, Parameter, CommandType.Text);
                value = cmd.ExecuteScalar();
                return true;
            }
            catch (Exception err)
            {
                sErrMsg = TrackErrMsg(err, SQL);
                return false;
            }
        }

        /// <summary>
        /// Puts the table in dbDataSet under tableName, in place of one of that name; on failure
        /// the table is there but empty.
        /// </summary>
        protected bool FillDataSet(string SQL, IDbTransaction trans, string tableName, Dictionary<string, object> Parameter, CommandType commandType)
        {
            DataTable table = new DataTable(tableName);
            bool ok = Fill(SQL, trans, table, Parameter, commandType);
            try
            {
                if (dbDataSet == null) dbDataSet = new DataSet();
                if (dbDataSet.Tables.Contains(tableName)) dbDataSet.Tables.Remove(tableName);
                dbDataSet.Tables.Add(table);
            }
            catch (Exception err)
            {
                sErrMsg = TrackErrMsg(err, SQL);
                return false;
            }
            return ok;
        }

        #endregion

        #region FillTable / OpenTable / FillReader / RecordCount

        public bool FillTable(string SQL, bool WithTrans, ref DataTable dataTable, Dictionary<string, object> Parameter = null)
        {
            return FillTable(SQL, WithTrans ? dbTrans : null, ref dataTable, Parameter);
        }

        public bool FillTable(string SQL, IDbTransaction trans, ref DataTable dataTable, Dictionary<string, object> Parameter = null)
        {
            DataTable table = new DataTable(dataTable != null ? dataTable.TableName : string.Empty);
            bool ok = Fill(SQL, trans, table, Parameter, CommandType.Text);
            dataTable = table;
            return ok;
        }

        public bool OpenTable(string SQL, bool WithTrans, string tableName, Dictionary<string, object> Parameter = null)
        {
            return FillDataSet(SQL, WithTrans ? dbTrans : null, tableName, Parameter, CommandType.Text);
        }

        public bool OpenTable(string SQL, string tableName, Dictionary<string, object> Parameter = null)
        {
            return FillDataSet(SQL, null, tableName, Parameter, CommandType.Text);
        }

        public bool OpenTable(string SQL, DataTable dataTable, Dictionary<string, object> Parameter = null)
        {
            return Fill(SQL, null, dataTable, Parameter, CommandType.Text);
        }

        public bool OpenTable(string SQL, ref DataTable dataTable, Dictionary<string, object> Parameter = null)
        {
            return FillTable(SQL, false, ref dataTable, Parameter);
        }

        /// <summary>
        /// The reader is also kept in dbReader, which CloseConnection closes.
        /// </summary>
        public bool FillReader(string SQL, bool WithTrans, ref IDataReader reader)
        {
            return FillReader(SQL, WithTrans, out reader, null);
        }

        public bool FillReader(string SQL, bool WithTrans, out IDataReader reader, Dictionary<string, object> Parameter)
        {
            reader = null;
            sErrMsg = "";
            try
            {
                IDbCommand cmd = CreateCommand(SQL, WithTrans ? dbTrans : null, Parameter, CommandType.Text);
                reader = cmd.ExecuteReader();
                dbReader = reader;
                return true;
            }
            catch (Exception err)
            {
                sErrMsg = TrackErrMsg(err, SQL);
                return false;
            }
        }

        /// <summary>
        /// Gives the number of rows the query returns.
        /// </summary>
        public bool RecordCount(string SQL, ref int count, Dictionary<string, object> Parameter = null)
        {
            DataTable table = new DataTable();
            bool ok = Fill(SQL, null, table, Parameter, CommandType.Text);
            count = table.Rows.Count;
            return ok;
        }

        #endregion

        #region ExecuteNonQuery / ExecuteScalar

        public bool ExecuteNonQuery(string SQL, bool WithTrans, Dictionary<string, object> Parameter = null)
        {
            return Execute(SQL, WithTrans ? dbTrans : null, Parameter, CommandType.Text);
        }

        public bool ExecuteNonQuery(string SQL, IDbTransaction trans, Dictionary<string, object> Parameter = null)
        {
            return Execute(SQL, trans, Parameter, CommandType.Text);
        }

        /// <summary>
        /// Runs the statement and gives back the first value it selects, e.g. the new identity of
        /// an insert made by PrepareInsertStatement.
        /// </summary>
        public bool ExecuteNonQuery(string SQL, bool WithTrans, ref object key, Dictionary<string, object> Parameter = null)
        {
            return Scalar(SQL, WithTrans ? dbTrans : null, ref key, Parameter);
        }

        public bool ExecuteScalar<T>(string SQL, bool WithTrans, ref T value, Dictionary<string, object> Parameter = null)
        {
            return ExecuteScalar(SQL, WithTrans ? dbTrans : null, ref value, Parameter);
        }

        /// <summary>
        /// The result is converted to T; a NULL or empty result leaves value as it was.
        /// </summary>
        public bool ExecuteScalar<T>(string SQL, IDbTransaction trans, ref T value, Dictionary<string, object> Parameter = null)
        {
            object result = null;
            if (!Scalar(SQL, trans, ref result, Parameter)) return false;
            if (result == null || result == DBNull.Value) return true;
            try
            {
                if (result is T) value = (T)result;
                else
                {
                    Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                    value = (T)Convert.ChangeType(result, type);
                }
                return true;
            }
            catch (Exception err)
            {
                sErrMsg = TrackErrMsg(err, SQL);
                return false;
            }
        }

        #endregion

        #region ExecuteStoredProcedure

        public bool ExecuteStoredProcedure(string procedure, DataTable dataTable, Dictionary<string, object> Parameter = null)
        {
            return Fill(procedure, null, dataTable, Parameter, CommandType.StoredProcedure);
        }

        public bool ExecuteStoredProcedure(string procedure, ref DataTable dataTable, Dictionary<string, object> Parameter = null)
        {
            DataTable table = new DataTable(dataTable != null ? dataTable.TableName : string.Empty);
            bool ok = Fill(procedure, null, table, Parameter, CommandType.StoredProcedure);
            dataTable = table;
            return ok;
        }

        public bool ExecuteStoredProcedure(string procedure, string tableName, Dictionary<string, object> Parameter = null)
        {
            return FillDataSet(procedure, null, tableName, Parameter, CommandType.StoredProcedure);
        }

        public bool ExecuteStoredProcedure(string procedure, IDbTransaction trans, Dictionary<string, object> Parameter = null)
        {
            return Execute(procedure, trans, Parameter, CommandType.StoredProcedure);
        }

        public bool ExecuteStoredProcedure(string procedure, Dictionary<string, object> Parameter)
        {
            return Execute(procedure, null, Parameter, CommandType.StoredProcedure);
        }

        public bool ExecuteStoredProcedure(string procedure, Dictionary<string, object> Parameter, string outputName, ref string outputValue)
        {
            return ExecuteStoredProcedure(procedure, Parameter, null, outputName, ref outputValue);
        }

        /// <summary>
        /// Runs the procedure and gives back its output parameter outputName as text.
        /// </summary>
        public bool ExecuteStoredProcedure(string procedure, Dictionary<string, object> Parameter, IDbTransaction trans, string outputName, ref string outputValue)
        {
            sErrMsg = "";
            try
            {
                IDbCommand cmd = CreateCommand(procedure, trans, Parameter, CommandType.StoredProcedure);
                IDbDataParameter output;
                if (cmd.Parameters.Contains(outputName))
                {
                    output = (IDbDataParameter)cmd.Parameters[outputName];
                    output.Direction = ParameterDirection.InputOutput;
                }
                else
                {
                    output = cmd.CreateParameter();
                    output.ParameterName = outputName;
                    output.DbType = DbType.String;
                    output.Direction = ParameterDirection.Output;
                    cmd.Parameters.Add(output);
                }
                output.Size = 4000;
                cmd.ExecuteNonQuery();
                outputValue = output.Value == null || output.Value == DBNull.Value ? string.Empty : output.Value.ToString();
                return true;
            }
            catch (Exception err)
            {
                sErrMsg = TrackErrMsg(err, procedure);
                return false;
            }
        }

        #endregion

        #region Parameter dictionaries

        /// <summary>
        /// {"CODE": v} becomes {ParamSyntax + "CODE": v}, for the values of a prepared statement.
        /// </summary>
        public Dictionary<string, object> GetParamDictionary(Dictionary<string, object> values)
        {
            return GetParamDictionary(values, null, null);
        }

        /// <summary>
        /// {"CODE": v} becomes {ParamSyntax + conditionText + "CODE": v}, for the WHERE part of a
        /// prepared update or delete.
        /// </summary>
        public Dictionary<string, object> GetParamDictionary(Dictionary<string, object> conditions, string conditionText)
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            AddParams(result, conditions, conditionText);
            return result;
        }

        /// <summary>
        /// The values and the conditions of a prepared update in one dictionary; conditionText
        /// defaults to ConditionText.
        /// </summary>
        public Dictionary<string, object> GetParamDictionary(Dictionary<string, object> values, Dictionary<string, object> conditions, string conditionText = null)
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            AddParams(result, values, string.Empty);
            AddParams(result, conditions, conditionText ?? sConditionText);
            return result;
        }

        public Dictionary<string, object> GetParamConDictionary(Dictionary<string, object> conditions)
        {
            return GetParamDictionary(conditions, sConditionText);
        }

        protected void AddParams(Dictionary<string, object> result, Dictionary<string, object> items, string prefix)
        {
            if (items == null) return;
            string syntax = GetParamSyntax();
            foreach (KeyValuePair<string, object> item in items)
                result[syntax + prefix + item.Key] = item.Value;
        }

        public void SetDBParamDictionary(ref Dictionary<string, object> param, string key, object value)
        {
            if (param == null) param = new Dictionary<string, object>();
            param[key] = value;
        }

        #endregion

        #region Statement builder

        public string PrepareInsertStatement(string tableName, Dictionary<string, object> insertItems)
        {
            return PrepareInsertStatement(tableName, insertItems, true);
        }

        /// <summary>
        /// "INSERT INTO T([A],[B]) VALUES (@A,@B)", with the select of the new identity appended
        /// when bReturnLastID.
        /// </summary>
        public string PrepareInsertStatement(string tableName, Dictionary<string, object> insertItems, bool bReturnLastID)
        {
            StringBuilder strBuilder = new StringBuilder("INSERT INTO");
            strBuilder.Append(" ");
            strBuilder.Append(tableName);
            strBuilder.Append("(");

            int count = insertItems.Count;

            foreach (KeyValuePair<string, object> fld in insertItems)
            {
                strBuilder.Append("[");
                strBuilder.Append(fld.Key);
                strBuilder.Append("]");
                count--;
                if (count > 0)
                    strBuilder.Append(",");
            }

            strBuilder.Append(") VALUES (");

            count = insertItems.Count;

            foreach (KeyValuePair<string, object> fld in insertItems)
            {
                strBuilder.Append(GetParamSyntax());
                strBuilder.Append(fld.Key);
                count--;
                if (count > 0)
                    strBuilder.Append(",");
                else
                    strBuilder.Append(")");
            }

            if (bReturnLastID)
            {
                switch (iDbSource)
                {
                    case 1:
                        strBuilder.Append(";SELECT SCOPE_IDENTITY();");
                        break;
                    case 2:
                        strBuilder.Append(";SELECT SCOPE_IDENTITY();");
                        break;
                    case 3:
                        strBuilder.Append(";SELECT LASTAUTOINC(STATEMENT) FROM system.iota;");
                        break;
                }
            }

            return strBuilder.ToString();
        }

        /// <summary>
        /// "UPDATE T SET [A] = @A WHERE [K] = @K", or "... SET [K] = @K WHERE [K] = @COND_K" when K
        /// stands in both; with no conditions there is no WHERE.
        /// </summary>
        public string PrepareUpdateStatement(string tableName, Dictionary<string, object> updateItems, Dictionary<string, object> conditionItems)
        {
            StringBuilder sSQL = new StringBuilder("UPDATE");

            sSQL.Append(" ");
            sSQL.Append(tableName);
            sSQL.Append(" ");
            sSQL.Append("SET");
            sSQL.Append(" ");

            int nCount = updateItems.Count;
            sConditionText = string.Empty;
            if (conditionItems != null)
                foreach (string key in conditionItems.Keys)
                    foreach (string column in updateItems.Keys)
                        if (string.Equals(key, column, StringComparison.OrdinalIgnoreCase)) sConditionText = "COND_";

            foreach (KeyValuePair<string, object> item in updateItems)
            {
                sSQL.Append("[");
                sSQL.Append(item.Key);
                sSQL.Append("]");
                sSQL.Append(" = ");
                sSQL.Append(GetParamSyntax());
                sSQL.Append(item.Key);
                nCount--;
                if (nCount > 0)
                    sSQL.Append(", ");
            }

            AppendCondition(sSQL, conditionItems);
            return sSQL.ToString();
        }

        /// <summary>
        /// "DELETE FROM T WHERE [K] = @K"; with no conditions there is no WHERE.
        /// </summary>
        public string PrepareDeleteStatement(string tableName, Dictionary<string, object> conditionItems)
        {
            StringBuilder sSQL = new StringBuilder("DELETE FROM");

            sSQL.Append(" ");
            sSQL.Append(tableName);

            sConditionText = string.Empty;
            AppendCondition(sSQL, conditionItems);
            return sSQL.ToString();
        }

        protected void AppendCondition(StringBuilder sSQL, Dictionary<string, object> conditionItems)
        {
            if (conditionItems == null || conditionItems.Count == 0) return;

            int nCount = conditionItems.Count;
            sSQL.Append(" ");
            sSQL.Append("WHERE");
            sSQL.Append(" ");

            foreach (KeyValuePair<string, object> item in conditionItems)
            {
                sSQL.Append("[");
                sSQL.Append(item.Key);
                sSQL.Append("]");
                sSQL.Append(" = ");
                sSQL.Append(GetParamSyntax());
                sSQL.Append(sConditionText);
                sSQL.Append(item.Key);
                nCount--;
                if (nCount > 0)
                    sSQL.Append(" AND ");
            }
        }

        #endregion

        /// <summary>
        /// True when value is free in table.column: on add, no row holds it; on edit, it is the
        /// record's own oldValue or no row holds it.
        /// </summary>
        public bool ChkPrim(string value, string oldValue, bool isAdd, string table, string column)
        {
            if (!isAdd && value.Trim().ToUpper() == (oldValue ?? "").Trim().ToUpper()) return true;

            string syntax = GetParamSyntax();
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(syntax + "VALUE", value.Trim());
            int count = 0;
            if (!ExecuteScalar("SELECT COUNT(*) FROM " + table + " WHERE [" + column + "] = " + syntax + "VALUE", dbTrans, ref count, param))
                return false;
            return count == 0;
        }
    }
}
