/*
 * Wraps one ADO.NET connection, SQL Server, OLE DB or Advantage, chosen by the static iDbSource
 * that every instance shares. OpenConnection builds and opens dbConn on first use. FillTable runs
 * a text query into a DataTable on it, optionally inside a transaction. CloseConnection closes and
 * disposes the connection, transaction and reader and clears them, so the next open starts fresh.
 * Failures return false with the exception message in ErrMsg instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Advantage.Data.Provider;
using System.Data.SqlClient;
using System.Data.OleDb;
using Lorrerex.Misc;

namespace Lorrerex.DbUtil
{
    public partial class DbConnect
    {
        /// <summary>
        /// Public handles used by the methods below; CloseConnection disposes and nulls all three.
        /// </summary>
        public IDataReader dbReader;
        public IDbConnection dbConn;
        public IDbTransaction dbTrans;
        private string sParamSyntax = string.Empty;
        public string ParamSyntax
        {
            get { return sParamSyntax; }
            set { sParamSyntax = value; }
        }

        /// <summary>
        /// Seconds, copied into each command's CommandTimeout by FillTable.
        /// </summary>
        protected int iTimeout = 180;
        public int Timeout
        {
            get { return iTimeout; }
            set { iTimeout = value; }
        }
        /// <summary>
        /// Cleared at the start of OpenConnection and FillTable, and set to the exception message
        /// when a method fails.
        /// </summary>
        protected string sErrMsg = "";
        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }

        /// <summary>
        /// Static, so setting DbSource on any instance switches the provider for all of them,
        /// including the branch CloseConnection takes for a connection already open.
        /// </summary>
        public static int iDbSource = (int)HRPayTransC.DataSource.DS_MSSQL;
        public int DbSource
        {
            get { return iDbSource; }
            set { iDbSource = value; }
        }

        /// <summary>
        /// Returns only the exception's message.
        /// </summary>
        public string TrackErrMsg(Exception Err, string SQL)
        {
            return Err.Message;
        }

        #region  OpenConnection() Connect - Database

        /// <summary>
        /// Database  Connection
        /// </summary>
        public bool OpenConnection()
        {
            // Each setting falls back to its sDbVar counterpart only when the first field is null;
            // an empty string is kept.
            string sServerType = sServer ?? sDbVarServer;
            string sServerName = sDatabase ?? sDbVarDatabase;
            string sUserID = sUser ?? sDbVarUser;
            string sPassword = sId ?? sDbVarId;
            sErrMsg = "";
            GetParamSyntax();

            try
            {
                // The connection string is built only when no connection object exists, so changed
                // server settings take effect only after CloseConnection has set dbConn back to
                // null.
                if (dbConn == null)
                {
                    // An iDbSource matching no case leaves dbConn null; the State check below then
                    // throws, and the catch turns that into false.
                    switch (iDbSource)
                    {
                        case (int)HRPayTransC.DataSource.DS_MSSQL:
                            dbConn = new SqlConnection();
                            dbConn.ConnectionString =
                              "data source=" + sServerType + ";packet size=8060;user id=" + sUserID + ";pwd=" + sPassword + ";persist security info=False;initial catalog=" + sServerName;
                            break;

                        case (int)HRPayTransC.DataSource.DS_ORACLE:
                            dbConn = new OleDbConnection();
                            dbConn.ConnectionString =
                              "Initial Catalog=;Advantage Security Mode=ADS_CHECKRIGHTS;Advantage Table Type=ADS_ADT;" +
                              "Stored Procedure Connection=FALSE;Show Deleted Records in DBF Tables with Advantage=FALSE;" +
                              "Advantage Encryption Password=;Advantage Compression=;Provider=Advantage.OLEDB.1;" +
                              "Increment User Count=FALSE;Trim Trailing Spaces=FALSE;Advantage Character Data Type=ADS_ANSI;" +
                              "Extended Properties=;Mode=ReadWrite;Use NULL values in DBF Tables with Advantage=FALSE;" +
                             "Advantage Filter Options=IGNORE_WHEN_COUNTING;Advantage Locking Mode=ADS_PROPRIETARY_LOCKING;" +
                             "User ID=PAYROLL_USER;Password=YOUR_PASSWORD"
                              + ";Data Source=" + sServerName + ";Advantage Server Type=" + sServerType;
                            break;

                        case (int)HRPayTransC.DataSource.DS_ADS:
                            dbConn = new AdsConnection();
                            dbConn.ConnectionString =
                              "Data Source=" + sServerName + ";User ID=adssys;Password=YOUR_PASSWORD;TableType=ADT;ServerType=" + sServerType;
                            break;
                    }
                }

                // An existing connection that is already open is reused as it is.
                if (dbConn.State != ConnectionState.Open) dbConn.Open();
            }
            catch (Exception Err)
            {
                // Failures are not rethrown; callers must check the result or ErrMsg.
                sErrMsg = TrackErrMsg(Err, "");
                return false;
            }
            return true;
        }

        #endregion

        #region  CloseConnection()  Close connection-Database
        /// <summary>
        /// Close connection-Database
        /// </summary>
        public bool CloseConnection()
        {
            try
            {
                // Having nothing to close counts as success.
                if (dbConn == null) return true;

                // The cast follows the current iDbSource; a value matching no case skips Close,
                // though the connection is still disposed below.
                switch (iDbSource)
                {
                    case (int)HRPayTransC.DataSource.DS_MSSQL:
                        ((SqlConnection)dbConn).Close();
                        break;

                    case (int)HRPayTransC.DataSource.DS_ORACLE:
                        ((OleDbConnection)dbConn).Close();
                        break;

                    case (int)HRPayTransC.DataSource.DS_ADS:
                        ((AdsConnection)dbConn).Close();
                        break;
                }

                // The transaction and reader are released after the connection closes, and each
                // handle is nulled so later calls see them as gone.
                if (dbTrans != null)
                {
                    dbTrans.Dispose();
                    dbTrans = null;
                }

                if (dbReader != null)
                {
                    dbReader.Close();
                    dbReader.Dispose();
                    dbReader = null;
                }

                // Nulling dbConn lets the next OpenConnection build a new connection from the
                // current settings.
                dbConn.Dispose();
                dbConn = null;
            }
            catch (Exception Err)
            {
                // A failure part-way leaves any handle not yet cleared still set.
                sErrMsg = TrackErrMsg(Err, "");
                return false;
            }
            return true;
        }
        #endregion  
        #region GetParamSyntax() Catch specific syntax
        /// <summary>
        ///  * Catch specific syntax, for sql or Oracle
        /// </summary>
        /// <returns></returns>
        public string GetParamSyntax()
        {
            // SQL Server and the OLE DB branch use "@" and Advantage uses ":"; any other source
            // keeps the previous value.
            switch (iDbSource)
            {
                case (int)HRPayTransC.DataSource.DS_MSSQL:
                    sParamSyntax = "@";
                    break;

                case (int)HRPayTransC.DataSource.DS_ORACLE:
                    sParamSyntax = "@";
                    break;

                case (int)HRPayTransC.DataSource.DS_ADS:
                    sParamSyntax = ":";
                    break;
            }

            return sParamSyntax;
        }

        #endregion

        /// <summary>
        /// Returns true once the fill completes, or false with ErrMsg set on any exception; the
        /// Parameter keys are used as parameter names exactly, so they must carry the prefix the
        /// SQL text uses, such as ":emp_no".
        /// </summary>
        public bool FillTable(string SQL, IDbTransaction trans, DataTable dataTable, Dictionary<string, object> Parameter = null)
        {
            bool ok = false;
            IDbDataAdapter da = null;
            IDbCommand cmd = null;
            // Rows are cleared first, so the table's earlier rows are gone even when the call
            // fails.
            dataTable.Clear();
            sErrMsg = "";

            try
            {
                switch (iDbSource)
                {
                    case (int)HRPayTransC.DataSource.DS_MSSQL:
                        da = new SqlDataAdapter();
                        // Without parameters a bare command of the provider's type is made; with
                        // them AddCommandAndParameter creates the command and its parameters
                        // through the ref argument.
                        if (Parameter == null) cmd = new SqlCommand();
                        else AddCommandAndParameter(ref cmd, "MSSQL", Parameter);

                        break;

                    case (int)HRPayTransC.DataSource.DS_ORACLE:
                        da = new OleDbDataAdapter();
                        if (Parameter == null) cmd = new OleDbCommand();
                        else AddCommandAndParameter(ref cmd, "Oracle", Parameter);

                        break;

                    case (int)HRPayTransC.DataSource.DS_ADS:                        
                        da = new AdsDataAdapter();
                        if (Parameter == null) cmd = new AdsCommand();
                        else AddCommandAndParameter(ref cmd, "Advantage", Parameter);

                        break;
                }

                // If iDbSource matched no case, cmd is still null here and the resulting exception
                // is caught below.
                cmd.CommandText = SQL;
                cmd.CommandType = CommandType.Text;
                cmd.CommandTimeout = iTimeout;
                cmd.Connection = dbConn;

                // When the transaction from LiveTransaction has a connection, that connection
                // replaces dbConn so the command runs inside the transaction.
                trans = LiveTransaction(trans);
                if (trans != null && trans.Connection != null)
                {
                    cmd.Connection = trans.Connection;
                    cmd.Transaction = trans;
                }

                da.SelectCommand = cmd;

                // Fill on SqlDataAdapter and OleDbDataAdapter opens a closed connection for the
                // call and closes it afterwards, but dbConn must already exist, which
                // OpenConnection ensures.
                switch (iDbSource)
                {
                    case (int)HRPayTransC.DataSource.DS_MSSQL:
                        ((SqlDataAdapter)da).Fill(dataTable);
                        break;

                    case (int)HRPayTransC.DataSource.DS_ORACLE:
                        ((OleDbDataAdapter)da).Fill(dataTable);
                        break;

                    case (int)HRPayTransC.DataSource.DS_ADS:
                        ((AdsDataAdapter)da).Fill(dataTable);
                        break;
                }

                ok = true;
            }
            catch (Exception err)
            {
                sErrMsg = TrackErrMsg(err, SQL);
            }

            return ok;
        }

        /// <summary>
        /// Replaces cmd with a new command of the named provider and adds one parameter per
        /// dictionary entry; a source type matching no case leaves cmd as passed in.
        /// </summary>
        private void AddCommandAndParameter(ref IDbCommand cmd, string sDbSourceType, Dictionary<string, object> Parameter)
        {
            switch (sDbSourceType)
            {
                case "MSSQL":
                    cmd = new SqlCommand();
                    foreach (KeyValuePair<string, object> para in Parameter)
                    {
                        SqlParameter p = (SqlParameter)cmd.CreateParameter();
                        p.ParameterName = para.Key;
                        // Only this branch maps a null value to DBNull.Value; the OLE DB and
                        // Advantage branches assign null directly.
                        p.IsNullable = true;
                        if (para.Value == null)
                        {
                            p.Value = System.DBNull.Value;
                        }
                        else
                        {
                            p.Value = para.Value;
                        }

                        cmd.Parameters.Add(p);
                    }

                    break;

                case "Oracle":
                    cmd = new OleDbCommand();
                    foreach (KeyValuePair<string, object> para in Parameter)
                    {
                        OleDbParameter p = (OleDbParameter)cmd.CreateParameter();
                        p.ParameterName = para.Key;
                        p.Value = para.Value;
                        cmd.Parameters.Add(p);
                    }

                    break;

                case "Advantage":
                    cmd = new AdsCommand();
                    foreach (KeyValuePair<string, object> para in Parameter)
                    {
                        AdsParameter p = (AdsParameter)cmd.CreateParameter();
                        p.ParameterName = para.Key;
                        p.Value= para.Value;
                        if (para.Value != null)
                        {
                            // A byte array is marked as binary; other values keep the type the
                            // provider infers.
                            if (para.Value.GetType() == typeof(byte[]))
                            {
                                p.DbType = DbType.Binary;
                            }
                        }
                        
                        cmd.Parameters.Add(p);
                    }

                    break;

            }

        }

    }
}
