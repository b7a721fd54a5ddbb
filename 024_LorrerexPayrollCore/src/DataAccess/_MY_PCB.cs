/*
 * Keeps rows of the PCB_MY table in table 0 of an in-memory DataSet and uses currentRow as a
 * cursor. The load methods fill the table and pick a row, the typed properties read and write that
 * row's columns, and Save writes pending adds, edits and deletes back through one data adapter.
 * Each setter also copies its value into the param dictionary, keyed by the parameter prefix plus
 * the column name, and Save builds its INSERT, UPDATE and DELETE commands from that dictionary.
 * Every command gets its connection and transaction from GetConnection and GetTransaction. A row
 * must be current, through AddNew, a load or Rewind, before any setter runs.
 */
using System;
using System.Data;
using System.Collections;
using Lorrerex.PayrollCore.Connection;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace Lorrerex.PayrollCore.DataAccess
{
    /// <summary>
    /// Each instance holds one table's rows in table 0 of dataSet, with currentRow as the single
    /// cursor that every typed property reads and writes.
    /// </summary>
    internal class _MY_PCB : myDBConnect
    {
        #region datamembers

        /// <summary>
        /// Set by the two-argument constructor. GetTransaction returns it as is, so with the
        /// default constructor every command is assigned a null transaction.
        /// </summary>
        public IDbTransaction transaction;
        /// <summary>
        /// Replaced by LoadAll, LoadNearest, LoadByKey, the first AddNew and every Save. Save
        /// assigns it again from GetAdapter() and sets its own change commands, so it does not
        /// reuse the SelectCommand of the last load.
        /// </summary>
        public IDbDataAdapter dataAdapter;
        /// <summary>
        /// When this is not null, GetConnection returns it instead of ActiveConnection.
        /// </summary>
        public IDbConnection connection;
        /// <summary>
        /// The WHERE clause can never be true, so the query returns the table's columns and no
        /// rows. AddNew uses it to give dataSet a table with the right schema before it adds a
        /// blank row.
        /// </summary>
        private string SelectSQL = "SELECT * FROM PCB_MY WHERE 1 = 0";
        /// <summary>
        /// This is the row the typed properties act on. It is null until a load finds a row, AddNew
        /// runs, or Rewind finds a visible row. While it is null, each getter returns its default
        /// and each setter fails on the indexer.
        /// </summary>
        private DataRow currentRow = null;
        /// <summary>
        /// Walks table 0's DefaultView. Rewind sets it and MoveNext advances it. AddNew,
        /// LoadNearest and LoadByKey leave it as it was.
        /// </summary>
        private IEnumerator enumerator = null;
        /// <summary>
        /// Only Tables[0] is ever used. The adapters' Fill calls create it on first use and add
        /// rows to it afterwards.
        /// </summary>
        protected DataSet dataSet = new DataSet();
        /// <summary>
        /// Holds 47 keys, each the parameter prefix from GetParamSyntax plus one ColumnNames value.
        /// Values are null after construction, 0 or empty after InitializeParam, and otherwise the
        /// last value each setter wrote. Save hands this dictionary to the Create...Command
        /// methods.
        /// </summary>
        public Dictionary<String, Object> param = new Dictionary<string, Object>();
        #endregion

        /// <summary>
        /// These are the column names the getters and setters use to index currentRow, and each
        /// constant's value equals its name. Renaming a column means changing the constant, the
        /// param keys and the SQL text together.
        /// </summary>
        public class ColumnNames
        {
            #region ColumnNames

            public const string ID = "ID";

            public const string YEAR = "YEAR";

            public const string TAXWAGES_FROM = "TAXWAGES_FROM";

            public const string TAXWAGES_TO = "TAXWAGES_TO";

            public const string K1 = "K1";

            public const string KA0 = "KA0";

            public const string KA1 = "KA1";

            public const string KA2 = "KA2";

            public const string KA3 = "KA3";

            public const string KA4 = "KA4";

            public const string KA5 = "KA5";

            public const string KA6 = "KA6";

            public const string KA7 = "KA7";

            public const string KA8 = "KA8";

            public const string KA9 = "KA9";

            public const string KA10 = "KA10";

            public const string KA11 = "KA11";

            public const string KA12 = "KA12";

            public const string KA13 = "KA13";

            public const string KA14 = "KA14";

            public const string KA15 = "KA15";

            public const string KA16 = "KA16";

            public const string KA17 = "KA17";

            public const string KA18 = "KA18";

            public const string KA19 = "KA19";

            public const string KA20 = "KA20";

            public const string KN0 = "KN0";

            public const string KN1 = "KN1";

            public const string KN2 = "KN2";

            public const string KN3 = "KN3";

            public const string KN4 = "KN4";

            public const string KN5 = "KN5";

            public const string KN6 = "KN6";

            public const string KN7 = "KN7";

            public const string KN8 = "KN8";

            public const string KN9 = "KN9";

            public const string KN10 = "KN10";

            public const string KN11 = "KN11";

            public const string KN12 = "KN12";

            public const string KN13 = "KN13";

            public const string KN14 = "KN14";

            public const string KN15 = "KN15";

            public const string KN16 = "KN16";

            public const string KN17 = "KN17";

            public const string KN18 = "KN18";

            public const string KN19 = "KN19";

            public const string KN20 = "KN20";

    #endregion
        }
        //-------------------------------------
        #region Constructor

        public _MY_PCB()
        {
            // Registers every parameter key with a null value, so InitializeParam and the setters
            // only replace values later. Dictionary.Add throws on a duplicate key, so each name
            // may appear only once. ID is registered even though only the UPDATE and DELETE
            // statements refer to it.
            param.Add(this.GetParamSyntax() + "ID", null);
            param.Add(this.GetParamSyntax() + "YEAR", null);
            param.Add(this.GetParamSyntax() + "TAXWAGES_FROM", null);
            param.Add(this.GetParamSyntax() + "TAXWAGES_TO", null);
            param.Add(this.GetParamSyntax() + "K1", null);
            param.Add(this.GetParamSyntax() + "KA0", null);
            param.Add(this.GetParamSyntax() + "KA1", null);
            param.Add(this.GetParamSyntax() + "KA2", null);
            param.Add(this.GetParamSyntax() + "KA3", null);
            param.Add(this.GetParamSyntax() + "KA4", null);
            param.Add(this.GetParamSyntax() + "KA5", null);
            param.Add(this.GetParamSyntax() + "KA6", null);
            param.Add(this.GetParamSyntax() + "KA7", null);
            param.Add(this.GetParamSyntax() + "KA8", null);
            param.Add(this.GetParamSyntax() + "KA9", null);
            param.Add(this.GetParamSyntax() + "KA10", null);
            param.Add(this.GetParamSyntax() + "KA11", null);
            param.Add(this.GetParamSyntax() + "KA12", null);
            param.Add(this.GetParamSyntax() + "KA13", null);
            param.Add(this.GetParamSyntax() + "KA14", null);
            param.Add(this.GetParamSyntax() + "KA15", null);
            param.Add(this.GetParamSyntax() + "KA16", null);
            param.Add(this.GetParamSyntax() + "KA17", null);
            param.Add(this.GetParamSyntax() + "KA18", null);
            param.Add(this.GetParamSyntax() + "KA19", null);
            param.Add(this.GetParamSyntax() + "KA20", null);
            param.Add(this.GetParamSyntax() + "KN0", null);
            param.Add(this.GetParamSyntax() + "KN1", null);
            param.Add(this.GetParamSyntax() + "KN2", null);
            param.Add(this.GetParamSyntax() + "KN3", null);
            param.Add(this.GetParamSyntax() + "KN4", null);
            param.Add(this.GetParamSyntax() + "KN5", null);
            param.Add(this.GetParamSyntax() + "KN6", null);
            param.Add(this.GetParamSyntax() + "KN7", null);
            param.Add(this.GetParamSyntax() + "KN8", null);
            param.Add(this.GetParamSyntax() + "KN9", null);
            param.Add(this.GetParamSyntax() + "KN10", null);
            param.Add(this.GetParamSyntax() + "KN11", null);
            param.Add(this.GetParamSyntax() + "KN12", null);
            param.Add(this.GetParamSyntax() + "KN13", null);
            param.Add(this.GetParamSyntax() + "KN14", null);
            param.Add(this.GetParamSyntax() + "KN15", null);
            param.Add(this.GetParamSyntax() + "KN16", null);
            param.Add(this.GetParamSyntax() + "KN17", null);
            param.Add(this.GetParamSyntax() + "KN18", null);
            param.Add(this.GetParamSyntax() + "KN19", null);
            param.Add(this.GetParamSyntax() + "KN20", null);
        }

        /// <summary>
        /// Chains to the default constructor so param is filled first, then keeps the caller's
        /// connection and transaction for every later command. Nothing in the class closes the
        /// connection or commits the transaction, so both stay the caller's to finish.
        /// </summary>
        public _MY_PCB(IDbConnection aConnection, IDbTransaction aTransaction) : this()
        {
            this.transaction = aTransaction;
            this.connection = aConnection;
        }

        #endregion

        #region InitializeParam function
        /// <summary>
        /// Resets every param value: 0 for ID and the numeric columns, and an empty string for
        /// YEAR. Save calls it after a successful Update. Because it is virtual, an override
        /// changes what Save resets the dictionary to.
        /// </summary>
        public virtual void InitializeParam()
        {
            param[this.GetParamSyntax() + "ID"] = 0;
            param[this.GetParamSyntax() + "YEAR"] = "";
            param[this.GetParamSyntax() + "TAXWAGES_FROM"] = 0;
            param[this.GetParamSyntax() + "TAXWAGES_TO"] = 0;
            param[this.GetParamSyntax() + "K1"] = 0;
            param[this.GetParamSyntax() + "KA0"] = 0;
            param[this.GetParamSyntax() + "KA1"] = 0;
            param[this.GetParamSyntax() + "KA2"] = 0;
            param[this.GetParamSyntax() + "KA3"] = 0;
            param[this.GetParamSyntax() + "KA4"] = 0;
            param[this.GetParamSyntax() + "KA5"] = 0;
            param[this.GetParamSyntax() + "KA6"] = 0;
            param[this.GetParamSyntax() + "KA7"] = 0;
            param[this.GetParamSyntax() + "KA8"] = 0;
            param[this.GetParamSyntax() + "KA9"] = 0;
            param[this.GetParamSyntax() + "KA10"] = 0;
            param[this.GetParamSyntax() + "KA11"] = 0;
            param[this.GetParamSyntax() + "KA12"] = 0;
            param[this.GetParamSyntax() + "KA13"] = 0;
            param[this.GetParamSyntax() + "KA14"] = 0;
            param[this.GetParamSyntax() + "KA15"] = 0;
            param[this.GetParamSyntax() + "KA16"] = 0;
            param[this.GetParamSyntax() + "KA17"] = 0;
            param[this.GetParamSyntax() + "KA18"] = 0;
            param[this.GetParamSyntax() + "KA19"] = 0;
            param[this.GetParamSyntax() + "KA20"] = 0;
            param[this.GetParamSyntax() + "KN0"] = 0;
            param[this.GetParamSyntax() + "KN1"] = 0;
            param[this.GetParamSyntax() + "KN2"] = 0;
            param[this.GetParamSyntax() + "KN3"] = 0;
            param[this.GetParamSyntax() + "KN4"] = 0;
            param[this.GetParamSyntax() + "KN5"] = 0;
            param[this.GetParamSyntax() + "KN6"] = 0;
            param[this.GetParamSyntax() + "KN7"] = 0;
            param[this.GetParamSyntax() + "KN8"] = 0;
            param[this.GetParamSyntax() + "KN9"] = 0;
            param[this.GetParamSyntax() + "KN10"] = 0;
            param[this.GetParamSyntax() + "KN11"] = 0;
            param[this.GetParamSyntax() + "KN12"] = 0;
            param[this.GetParamSyntax() + "KN13"] = 0;
            param[this.GetParamSyntax() + "KN14"] = 0;
            param[this.GetParamSyntax() + "KN15"] = 0;
            param[this.GetParamSyntax() + "KN16"] = 0;
            param[this.GetParamSyntax() + "KN17"] = 0;
            param[this.GetParamSyntax() + "KN18"] = 0;
            param[this.GetParamSyntax() + "KN19"] = 0;
            param[this.GetParamSyntax() + "KN20"] = 0;
        }
        #endregion

        #region AddNew function
        /// <summary>
        /// Appends a blank row to table 0 and makes it current, so the setters that follow fill it
        /// in. Its Added state is what makes Save build an INSERT.
        /// </summary>
        public virtual void AddNew()
        {
            // The empty schema query runs only when no table exists yet. Once any load or AddNew
            // has created table 0, later calls reuse its columns and add rows to it.
            if (dataSet.Tables.Count == 0)
            {
                IDbCommand cmd = this.GetCommand();
                cmd.Connection = this.GetConnection();
                cmd.CommandType = CommandType.Text;
                    cmd.Transaction = this.GetTransaction();
                cmd.CommandText = SelectSQL;
                dataAdapter = this.GetAdapter();
                dataAdapter.SelectCommand = cmd;
                // The query returns no rows, so Fill only creates the table and its columns, which
                // NewRow below needs.
                dataAdapter.Fill(dataSet);
            }
            // NewRow starts each column at its DefaultValue, which is DBNull unless the column
            // defines one. Until a setter runs, the getters therefore return 0, 0.00 or an empty
            // string.
            currentRow = dataSet.Tables[0].NewRow();
            // NewRow alone leaves the row detached. Adding it to Rows gives it the Added state
            // that Save scans for.
            dataSet.Tables[0].Rows.Add(currentRow);
        }
        #endregion

        #region Load.. functions
        /// <summary>
        /// Reads every PCB_MY row into dataSet and moves the cursor to the first DefaultView row
        /// through Rewind. Returns true when table 0 holds at least one row after the read.
        /// </summary>
        public virtual bool LoadAll()
        {
            bool blnResult = false;
            // This overload receives the SQL and CONNECTSTRING, but the next two lines replace the
            // command's connection and transaction. The read therefore shares GetConnection and
            // GetTransaction with every other command.
            dataAdapter = this.GetAdapter("SELECT * FROM PCB_MY;", CONNECTSTRING);
            dataAdapter.SelectCommand.Connection = this.GetConnection();
            dataAdapter.SelectCommand.Transaction = this.GetTransaction();

                // If table 0 already exists, Fill adds rows to it rather than replacing it. The
                // count below then includes rows from earlier loads or AddNew calls, unless
                // ClearDataSet ran first.
                dataAdapter.Fill(dataSet);
                if (dataSet.Tables[0].Rows.Count > 0)
                {
                    currentRow = dataSet.Tables[0].Rows[0];
                    blnResult = true;
                }
            
            
            // Rewind selects the first visible row again and readies the enumerator, so MoveNext
            // steps on from the second row. With no visible rows, currentRow ends as null.
            Rewind();
            return blnResult;
        }
        /// <summary>
        /// For one YEAR, picks the row with the largest TAXWAGES_TO that does not exceed
        /// aTaxWages_To. Returns false when table 0 is still empty after the read, leaving
        /// currentRow unchanged. Example: starting from an empty dataSet, rows with TAXWAGES_TO
        /// 1000, 2000 and 3000 and a limit of 2500 come back ordered 2000 then 1000, so the 2000
        /// row becomes current. With a limit of 500 nothing matches and the result is false.
        /// </summary>
        public virtual bool LoadNearest(string aYear, double aTaxWages_To)
        {
            bool blnResult = false;
            // This local dictionary hides the param field, so the lookup values never reach the
            // dictionary Save uses. It holds only the two keys the query needs.
            Dictionary<String, Object> param = new Dictionary<string, Object>();
            param.Add(this.GetParamSyntax() + "YEAR", aYear);
            param.Add(this.GetParamSyntax() + "TAXWAGES_TO", aTaxWages_To);
            IDbCommand cmd = this.CreateParameters(param);
            cmd.Connection = this.GetConnection();
            cmd.CommandType = CommandType.Text;
            // The placeholders carry the same prefix as the dictionary keys, so the parameters
            // built by CreateParameters line up with them. Ordering by TAXWAGES_TO descending puts
            // the closest row at or below the limit first. Among rows that tie on TAXWAGES_TO, the
            // database decides which comes first.
            cmd.CommandText = "SELECT * FROM PCB_MY WHERE YEAR = " + this.GetParamSyntax() + "YEAR   AND TAXWAGES_TO <= " + this.GetParamSyntax() + "TAXWAGES_TO ORDER BY TAXWAGES_TO DESC;";
            cmd.Transaction = this.GetTransaction();
            dataAdapter = this.GetAdapter();
            dataAdapter.SelectCommand = cmd;

                // Rows[0] below is this query's best match only when table 0 was empty before the
                // call, for example after ClearDataSet.
                dataAdapter.Fill(dataSet);
                if (dataSet.Tables[0].Rows.Count > 0)
                {
                    currentRow = dataSet.Tables[0].Rows[0];
                    blnResult = true;
                }
            
            // Clears the local dictionary only; the param field keeps its values.
            param.Clear();
            return blnResult;
        }
        /// <summary>
        /// Reads every row whose YEAR equals aYear and makes the first row of table 0 current.
        /// Returns true when table 0 then has any row. With no ORDER BY, the database decides which
        /// of several rows for one year comes first. The enumerator is not reset here, so call
        /// Rewind before stepping with MoveNext.
        /// </summary>
        public virtual bool LoadByKey(string aYear)
        {
            bool blnResult = false;
            Dictionary<String, Object> param = new Dictionary<string, Object>();
            param.Add(this.GetParamSyntax() + "YEAR", aYear);
            IDbCommand cmd = this.CreateParameters(param);
            cmd.Connection = this.GetConnection();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "SELECT * FROM PCB_MY WHERE YEAR = " + this.GetParamSyntax() + "YEAR;";
            cmd.Transaction = this.GetTransaction();
            dataAdapter = this.GetAdapter();
            dataAdapter.SelectCommand = cmd;

                dataAdapter.Fill(dataSet);
                if (dataSet.Tables[0].Rows.Count > 0)
                {
                    currentRow = dataSet.Tables[0].Rows[0];
                    blnResult = true;
                }
            
            param.Clear();
            return blnResult;
        }
        #endregion

        #region Save function
        /// <summary>
        /// Writes table 0's pending changes to PCB_MY in one Update call, building only the INSERT,
        /// UPDATE and DELETE commands that some row actually needs. Unchanged rows need no command.
        /// After success, InitializeParam resets the param field. Any failure, including table 0
        /// not existing yet, is rethrown as a plain Exception.
        /// </summary>
        public virtual void Save()
        {
            bool blnInsert = false;
            bool blnUpdate = false;
            bool blnDelete = false;
            try
            {
                // Rows marked Deleted are still in Rows until their changes are accepted, so they
                // are counted here. For example, one new row plus one edited row set blnInsert and
                // blnUpdate, and no DeleteCommand is built.
                if (dataSet.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in dataSet.Tables[0].Rows)
                    {
                        switch (dr.RowState)
                        {
                            case DataRowState.Added:
                                blnInsert = true;
                                break;
                            case DataRowState.Modified:
                                blnUpdate = true;
                                break;
                            case DataRowState.Deleted:
                                blnDelete = true;
                                break;
                        }//switch dr.RowState
                    }
                }

                // Update needs only the change commands set below, not a SelectCommand, so the
                // adapter is taken fresh from GetAdapter().
                dataAdapter = this.GetAdapter();
                if (blnInsert)
                {
                    // Insert, update and delete commands take their parameter values from the
                    // matching columns of each row being saved.
                    dataAdapter.InsertCommand = this.CreateInsertCommand(this.param);
                    BindToColumns(dataAdapter.InsertCommand, dataSet.Tables[0], DataRowVersion.Current);
                    dataAdapter.InsertCommand.Connection = this.GetConnection();
                    dataAdapter.InsertCommand.Transaction = this.GetTransaction();
                }

                if (blnUpdate)
                {
                    // The UPDATE is matched on ID, so each Modified row must carry the ID it was
                    // loaded with. Unlike the insert path, the dictionary passes through
                    // ResetDictionaryNulls before the command is built.
                    dataAdapter.UpdateCommand = this.CreateUpdateCommand(this.ResetDictionaryNulls(this.param));
                    BindToColumns(dataAdapter.UpdateCommand, dataSet.Tables[0], DataRowVersion.Current);
                    dataAdapter.UpdateCommand.Connection = this.GetConnection();
                    dataAdapter.UpdateCommand.Transaction = this.GetTransaction();
                }

                if (blnDelete)
                {
                    dataAdapter.DeleteCommand = this.CreateDeleteCommand(this.ResetDictionaryNulls(this.param));
                    // A row marked Deleted has no Current version, so the ID for the WHERE clause
                    // comes from its Original values.
                    BindToColumns(dataAdapter.DeleteCommand, dataSet.Tables[0], DataRowVersion.Original);
                    dataAdapter.DeleteCommand.Connection = this.GetConnection();
                    dataAdapter.DeleteCommand.Transaction = this.GetTransaction();
                }

                // Update(DataSet) uses the default table mapping, which matches the table the Fill
                // calls created. By default each row's changes are accepted once its command
                // succeeds, so Deleted rows leave table 0 and Added or Modified rows become
                // Unchanged.
                dataAdapter.Update(dataSet);
                // Reached only when Update returned without an exception. On failure, the param
                // field keeps the values the setters wrote.
                this.InitializeParam();
            }
            catch (Exception ex)
            {
                // Keeps only ex.Message behind a fixed prefix. The caught exception is not
                // attached as an inner exception.
                throw new Exception("Error found with details: \n\t" + ex.Message);
            }
        }
        #endregion

        #region GetConnection function
        /// <summary>
        /// Uses the connection passed to the two-argument constructor when there is one, and
        /// ActiveConnection otherwise. Every select and change command in the class takes its
        /// connection from here.
        /// </summary>
        public IDbConnection GetConnection()
        {
            if (connection != null)
                return connection;
            else
                return ActiveConnection;
        }
        #endregion

        #region GetTransaction function
        /// <summary>
        /// Returns the stored transaction unchanged, or null when none was supplied. Commands are
        /// assigned it even when it is null.
        /// </summary>
        public IDbTransaction GetTransaction()
        {
            return transaction;
        }
        #endregion

        #region Property functions

        //-----------------------------
        public virtual void DeleteCurrentRow()
        {
            // Acts on the cursor row only and leaves the cursor where it is. An Added row is
            // removed from the table at once. Any other row stays, marked Deleted, until Save runs
            // the DELETE. A Deleted row's fields can no longer be read, so the getters then return
            // their defaults.
            if (currentRow != null)
            {
                currentRow.Delete();
            }
        }
        //-------------------------------------------
        public DataRowState RowState()
        {
            // The state tells what Save will do with the cursor row: Added means an INSERT,
            // Modified an UPDATE, Deleted a DELETE, and Unchanged nothing. With no current row it
            // reports Detached.
            if ((dataSet.Tables[0] != null) && (currentRow != null))
            {
                return currentRow.RowState;
            }
            else
            {
                return DataRowState.Detached;
            }
        }
        //-------------------------------------------
        public int RowCount
        {
            // Counts rows in table 0's DefaultView, whose default filter hides Deleted rows. For
            // example, three loaded rows with one passed to DeleteCurrentRow give a RowCount of 2,
            // while Rows.Count stays 3 until Save. Returns 0 when no table exists yet.
            get
            {
                int intResult = 0;
                if ((dataSet.Tables.Count > 0) && (dataSet.Tables[0] != null))
                {
                    intResult = dataSet.Tables[0].DefaultView.Count;
                }

                return intResult;
            }
        }
        //-------------------------------------------
        public void Rewind()
        {
            // Clears the cursor first, so an empty view leaves both currentRow and enumerator null
            // and MoveNext then returns false. Otherwise the enumerator is placed on the first
            // view row, which becomes current.
            currentRow = null;
            enumerator = null;
            if (dataSet.Tables[0] != null)
            {
                if (dataSet.Tables[0].DefaultView.Count > 0)
                {
                    // The walk follows DefaultView order, so a Sort or RowFilter set on the view
                    // changes which row comes first and which rows are visited at all.
                    enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
                    enumerator.MoveNext();
                    DataRowView _aDataRowView = enumerator.Current as DataRowView;
                    currentRow = _aDataRowView.Row;
                }
            }
        }
        //-------------------------------------------
        public bool MoveNext()
        {
            // Advances to the next DefaultView row and makes it current. Returns false when there
            // is no enumerator or the view is exhausted, and then currentRow keeps the last row.
            // Calling Rewind, reading, then reading again after each true MoveNext visits each
            // visible row once.
            bool bResult = false;
            if ((enumerator != null) && enumerator.MoveNext())
            {
                DataRowView _aDataRowView = enumerator.Current as DataRowView;
                currentRow = _aDataRowView.Row;
                bResult = true;
            }
            return bResult;
        }
        //-------------------------------------------
        public bool ClearDataSet()
        {
            // DataSet.Clear empties every table but keeps the tables and their columns, so a later
            // AddNew reuses the schema without querying. Returns true only when table 0 exists and
            // is now empty, and false when nothing was ever loaded. currentRow and enumerator are
            // not reset here.
            bool blnResult = false;
            dataSet.Clear();
            if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
                blnResult = true;
            return blnResult;
        }
        //-------------------------------------------
        public DataSet GetDataSet
        {
            // Returns the live DataSet, so rows changed through it are written by Save just like
            // changes made through the properties.
            get
            {
                return dataSet;
            }
        }
        //-------------------------------------------
        #endregion

        #region CreateCommand functions
        protected IDbCommand CreateInsertCommand(Dictionary<String, Object> param)
        {
            // Builds the INSERT from parameters created out of the given dictionary. The statement
            // lists 46 columns and leaves out ID, so no ID value is sent. Connection and
            // transaction are not set here; Save assigns them after binding.
            IDbCommand cmd = this.CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "INSERT INTO PCB_MY (   YEAR,   TAXWAGES_FROM,   TAXWAGES_TO,   K1,   KA0,   KA1,   KA2,   KA3,   KA4,   KA5,   KA6,   KA7,   KA8,   KA9,   KA10,   KA11,   KA12,   KA13,   KA14,   KA15,   KA16,   KA17,   KA18,   KA19,   KA20,   KN0,   KN1,   KN2,   KN3,   KN4,   KN5,   KN6,   KN7,   KN8,   KN9,   KN10,   KN11,   KN12,   KN13,   KN14,   KN15,   KN16,   KN17,   KN18,   KN19,   KN20 ) VALUES ( " + this.GetParamSyntax() + "YEAR, " + this.GetParamSyntax() + "TAXWAGES_FROM, " + this.GetParamSyntax() + "TAXWAGES_TO, " + this.GetParamSyntax() + "K1, " + this.GetParamSyntax() + "KA0, " + this.GetParamSyntax() + "KA1, " + this.GetParamSyntax() + "KA2, " + this.GetParamSyntax() + "KA3, " + this.GetParamSyntax() + "KA4, " + this.GetParamSyntax() + "KA5, " + this.GetParamSyntax() + "KA6, " + this.GetParamSyntax() + "KA7, " + this.GetParamSyntax() + "KA8, " + this.GetParamSyntax() + "KA9, " + this.GetParamSyntax() + "KA10, " + this.GetParamSyntax() + "KA11, " + this.GetParamSyntax() + "KA12, " + this.GetParamSyntax() + "KA13, " + this.GetParamSyntax() + "KA14, " + this.GetParamSyntax() + "KA15, " + this.GetParamSyntax() + "KA16, " + this.GetParamSyntax() + "KA17, " + this.GetParamSyntax() + "KA18, " + this.GetParamSyntax() + "KA19, " + this.GetParamSyntax() + "KA20, " + this.GetParamSyntax() + "KN0, " + this.GetParamSyntax() + "KN1, " + this.GetParamSyntax() + "KN2, " + this.GetParamSyntax() + "KN3, " + this.GetParamSyntax() + "KN4, " + this.GetParamSyntax() + "KN5, " + this.GetParamSyntax() + "KN6, " + this.GetParamSyntax() + "KN7, " + this.GetParamSyntax() + "KN8, " + this.GetParamSyntax() + "KN9, " + this.GetParamSyntax() + "KN10, " + this.GetParamSyntax() + "KN11, " + this.GetParamSyntax() + "KN12, " + this.GetParamSyntax() + "KN13, " + this.GetParamSyntax() + "KN14, " + this.GetParamSyntax() + "KN15, " + this.GetParamSyntax() + "KN16, " + this.GetParamSyntax() + "KN17, " + this.GetParamSyntax() + "KN18, " + this.GetParamSyntax() + "KN19, " + this.GetParamSyntax() + "KN20 );";
            return cmd;
        }
        //--------------
        protected IDbCommand CreateUpdateCommand(Dictionary<String, Object> param)
        {
            // Sets all 46 non-key columns and matches the row by ID, so the dictionary must
            // contain the ID key, which the constructor adds. Save binds these parameters to each
            // row's Current values.
            IDbCommand cmd = this.CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "UPDATE PCB_MY SET   YEAR = " + this.GetParamSyntax() + "YEAR,   TAXWAGES_FROM = " + this.GetParamSyntax() + "TAXWAGES_FROM,   TAXWAGES_TO = " + this.GetParamSyntax() + "TAXWAGES_TO,   K1 = " + this.GetParamSyntax() + "K1,   KA0 = " + this.GetParamSyntax() + "KA0,   KA1 = " + this.GetParamSyntax() + "KA1,   KA2 = " + this.GetParamSyntax() + "KA2,   KA3 = " + this.GetParamSyntax() + "KA3,   KA4 = " + this.GetParamSyntax() + "KA4,   KA5 = " + this.GetParamSyntax() + "KA5,   KA6 = " + this.GetParamSyntax() + "KA6,   KA7 = " + this.GetParamSyntax() + "KA7,   KA8 = " + this.GetParamSyntax() + "KA8,   KA9 = " + this.GetParamSyntax() + "KA9,   KA10 = " + this.GetParamSyntax() + "KA10,   KA11 = " + this.GetParamSyntax() + "KA11,   KA12 = " + this.GetParamSyntax() + "KA12,   KA13 = " + this.GetParamSyntax() + "KA13,   KA14 = " + this.GetParamSyntax() + "KA14,   KA15 = " + this.GetParamSyntax() + "KA15,   KA16 = " + this.GetParamSyntax() + "KA16,   KA17 = " + this.GetParamSyntax() + "KA17,   KA18 = " + this.GetParamSyntax() + "KA18,   KA19 = " + this.GetParamSyntax() + "KA19,   KA20 = " + this.GetParamSyntax() + "KA20,   KN0 = " + this.GetParamSyntax() + "KN0,   KN1 = " + this.GetParamSyntax() + "KN1,   KN2 = " + this.GetParamSyntax() + "KN2,   KN3 = " + this.GetParamSyntax() + "KN3,   KN4 = " + this.GetParamSyntax() + "KN4,   KN5 = " + this.GetParamSyntax() + "KN5,   KN6 = " + this.GetParamSyntax() + "KN6,   KN7 = " + this.GetParamSyntax() + "KN7,   KN8 = " + this.GetParamSyntax() + "KN8,   KN9 = " + this.GetParamSyntax() + "KN9,   KN10 = " + this.GetParamSyntax() + "KN10,   KN11 = " + this.GetParamSyntax() + "KN11,   KN12 = " + this.GetParamSyntax() + "KN12,   KN13 = " + this.GetParamSyntax() + "KN13,   KN14 = " + this.GetParamSyntax() + "KN14,   KN15 = " + this.GetParamSyntax() + "KN15,   KN16 = " + this.GetParamSyntax() + "KN16,   KN17 = " + this.GetParamSyntax() + "KN17,   KN18 = " + this.GetParamSyntax() + "KN18,   KN19 = " + this.GetParamSyntax() + "KN19,   KN20 = " + this.GetParamSyntax() + "KN20 WHERE ID = " + this.GetParamSyntax() + "ID;";
            return cmd;
        }
        //--------------
        protected IDbCommand CreateDeleteCommand(Dictionary<String, Object> param)
        {
            // Matches on ID alone, so it removes every PCB_MY row carrying that ID. Save binds it
            // to the Original values of each Deleted row.
            IDbCommand cmd = this.CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "DELETE FROM PCB_MY WHERE ID = " + this.GetParamSyntax() + "ID;";
            return cmd;
        }
        #endregion

        #region datamers property

        /// <summary>
        /// There is no setter, so ID is not written through the properties. The unboxing cast
        /// succeeds only when the column holds an int. DBNull, another numeric type, a null cursor
        /// or a Deleted row all land in the catch and read as 0.
        /// </summary>
        public virtual int ID
        {
            get
            {
                try
                {
                    return ((int)(currentRow[ColumnNames.ID]));
                }
                catch
                {
                    return 0;
                }
            }
        }//end

        //-----------------------------
        public virtual string YEAR
        {
            // On a new row or with no current row, the cast or the indexer fails and the catch
            // returns an empty string, the same value InitializeParam stores for YEAR.
            get
            {
                try
                {
                    return ((string)(currentRow[ColumnNames.YEAR]));
                }
                catch
                {
                    return "";
                }
            }

            // Writes the row first and the param entry second, so if the indexer throws, for
            // example with no current row, param is left unchanged. LoadByKey and LoadNearest both
            // filter on this column.
            set
            {
                currentRow[ColumnNames.YEAR] = value;
                param[this.GetParamSyntax() + "YEAR"] = value;
            }
        }//end

        //-----------------------------
        public virtual double TAXWAGES_FROM
        {
            // The cast is an unbox, so the stored value must be a double. DBNull from a freshly
            // added row lands in the catch and reads as 0.00.
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.TAXWAGES_FROM]));
                }
                catch
                {
                    return 0.00;
                }
            }

            // Writing a value to an Unchanged row makes it Modified, which is what leads Save to
            // build its UPDATE command.
            set
            {
                currentRow[ColumnNames.TAXWAGES_FROM] = value;
                param[this.GetParamSyntax() + "TAXWAGES_FROM"] = value;
            }
        }//end

        //-----------------------------
        public virtual double TAXWAGES_TO
        {
            // Because LoadNearest keeps only rows at or below its limit, this getter on the row it
            // selects returns a value no greater than the aTaxWages_To passed in.
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.TAXWAGES_TO]));
                }
                catch
                {
                    return 0.00;
                }
            }

            // The param key is the prefix plus the column name, the same key that reaches
            // CreateParameters through Save's dictionary.
            set
            {
                currentRow[ColumnNames.TAXWAGES_TO] = value;
                param[this.GetParamSyntax() + "TAXWAGES_TO"] = value;
            }
        }//end

        //-----------------------------
        public virtual double K1
        {
            // Follows the pattern of the other double columns: unbox on read with 0.00 as the
            // fallback, and on write update both currentRow and param.
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.K1]));
                }
                catch
                {
                    return 0.00;
                }
            }

            set
            {
                currentRow[ColumnNames.K1] = value;
                param[this.GetParamSyntax() + "K1"] = value;
            }
        }//end

        //-----------------------------
        public virtual double KA0
        {
            // Starts the 21 KA columns, KA0 to KA20, which all share this pattern and keep the
            // same order in the INSERT and UPDATE text. Adding a column to the series means a new
            // constant, a param key in the constructor and in InitializeParam, a property, and
            // entries in both SQL strings.
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.KA0]));
                }
                catch
                {
                    return 0.00;
                }
            }

            set
            {
                currentRow[ColumnNames.KA0] = value;
                param[this.GetParamSyntax() + "KA0"] = value;
            }
        }//end

        //-----------------------------
        public virtual double KA1
        {
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.KA1]));
                }
                catch
                {
                    return 0.00;
                }
            }

            set
            {
                currentRow[ColumnNames.KA1] = value;
                param[this.GetParamSyntax() + "KA1"] = value;
            }
        }//end

        //-----------------------------
        public virtual double KA2
        {
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.KA2]));
                }
                catch
                {
                    return 0.00;
                }
            }

            set
            {
                currentRow[ColumnNames.KA2] = value;
                param[this.GetParamSyntax() + "KA2"] = value;
            }
        }//end

        //-----------------------------
        public virtual double KA3
        {
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.KA3]));
                }
                catch
                {
                    return 0.00;
                }
            }

            set
            {
                currentRow[ColumnNames.KA3] = value;
                param[this.GetParamSyntax() + "KA3"] = value;
            }
        }//end

        //-----------------------------
        public virtual double KA4
        {
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.KA4]));
                }
                catch
                {
                    return 0.00;
                }
            }

            set
            {
                currentRow[ColumnNames.KA4] = value;
                param[this.GetParamSyntax() + "KA4"] = value;
            }
        }//end

        //-----------------------------
        public virtual double KA5
        {
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.KA5]));
                }
                catch
                {
                    return 0.00;
                }
            }

            set
            {
                currentRow[ColumnNames.KA5] = value;
                param[this.GetParamSyntax() + "KA5"] = value;
            }
        }//end

        //-----------------------------
        public virtual double KA6
        {
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.KA6]));
                }
                catch
                {
                    return 0.00;
                }
            }

            set
            {
                currentRow[ColumnNames.KA6] = value;
                param[this.GetParamSyntax() + "KA6"] = value;
            }
        }//end

        //-----------------------------
        public virtual double KA7
        {
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.KA7]));
                }
                catch
                {
                    return 0.00;
                }
            }

            set
            {
                currentRow[ColumnNames.KA7] = value;
                param[this.GetParamSyntax() + "KA7"] = value;
            }
        }//end

        //-----------------------------
        public virtual double KA8
        {
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.KA8]));
                }
                catch
                {
                    return 0.00;
                }
            }

            set
            {
                currentRow[ColumnNames.KA8] = value;
                param[this.GetParamSyntax() + "KA8"] = value;
            }
        }//end

        //-----------------------------
        public virtual double KA9
        {
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.KA9]));
                }
                catch
                {
                    return 0.00;
                }
            }

            set
            {
                currentRow[ColumnNames.KA9] = value;
                param[this.GetParamSyntax() + "KA9"] = value;
            }
        }//end

        //-----------------------------
        public virtual double KA10
        {
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.KA10]));
                }
                catch
                {
                    return 0.00;
                }
            }

            set
            {
                currentRow[ColumnNames.KA10] = value;
                param[this.GetParamSyntax() + "KA10"] = value;
            }
        }//end

        //-----------------------------
        public virtual double KA11
        {
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.KA11]));
                }
                catch
                {
                    return 0.00;
                }
            }

            set
            {
                currentRow[ColumnNames.KA11] = value;
                param[this.GetParamSyntax() + "KA11"] = value;
            }
        }//end

        //-----------------------------
        public virtual double KA12
        {
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.KA12]));
                }
                catch
                {
                    return 0.00;
                }
            }

            set
            {
                currentRow[ColumnNames.KA12] = value;
                param[this.GetParamSyntax() + "KA12"] = value;
            }
        }//end

        //-----------------------------
        public virtual double KA13
        {
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.KA13]));
                }
                catch
                {
                    return 0.00;
                }
            }

            set
            {
                currentRow[ColumnNames.KA13] = value;
                param[this.GetParamSyntax() + "KA13"] = value;
            }
        }//end

        //-----------------------------
        public virtual double KA14
        {
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.KA14]));
                }
                catch
                {
                    return 0.00;
                }
            }

            set
            {
                currentRow[ColumnNames.KA14] = value;
                param[this.GetParamSyntax() + "KA14"] = value;
            }
        }//end

        //-----------------------------
        public virtual double KA15
        {
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.KA15]));
                }
                catch
                {
                    return 0.00;
                }
            }

            set
            {
                currentRow[ColumnNames.KA15] = value;
                param[this.GetParamSyntax() + "KA15"] = value;
            }
        }//end

        //-----------------------------
        public virtual double KA16
        {
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.KA16]));
                }
                catch
                {
                    return 0.00;
                }
            }

            set
            {
                currentRow[ColumnNames.KA16] = value;
                param[this.GetParamSyntax() + "KA16"] = value;
            }
        }//end

        //-----------------------------
        public virtual double KA17
        {
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.KA17]));
                }
                catch
                {
                    return 0.00;
                }
            }

            set
            {
                currentRow[ColumnNames.KA17] = value;
                param[this.GetParamSyntax() + "KA17"] = value;
            }
        }//end

        //-----------------------------
        public virtual double KA18
        {
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.KA18]));
                }
                catch
                {
                    return 0.00;
                }
            }

            set
            {
                currentRow[ColumnNames.KA18] = value;
                param[this.GetParamSyntax() + "KA18"] = value;
            }
        }//end

        //-----------------------------
        public virtual double KA19
        {
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.KA19]));
                }
                catch
                {
                    return 0.00;
                }
            }

            set
            {
                currentRow[ColumnNames.KA19] = value;
                param[this.GetParamSyntax() + "KA19"] = value;
            }
        }//end

        //-----------------------------
        public virtual double KA20
        {
            // Last KA column. Like every double getter, it returns 0.00 for DBNull, so a zero read
            // cannot tell an unset value from a stored zero.
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.KA20]));
                }
                catch
                {
                    return 0.00;
                }
            }

            set
            {
                currentRow[ColumnNames.KA20] = value;
                param[this.GetParamSyntax() + "KA20"] = value;
            }
        }//end

        //-----------------------------
        public virtual double KN0
        {
            // Starts the 21 KN columns, KN0 to KN20, which follow the same pattern as the KA
            // series and come after it in every SQL statement.
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.KN0]));
                }
                catch
                {
                    return 0.00;
                }
            }

            set
            {
                currentRow[ColumnNames.KN0] = value;
                param[this.GetParamSyntax() + "KN0"] = value;
            }
        }//end

        //-----------------------------
        public virtual double KN1
        {
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.KN1]));
                }
                catch
                {
                    return 0.00;
                }
            }

            set
            {
                currentRow[ColumnNames.KN1] = value;
                param[this.GetParamSyntax() + "KN1"] = value;
            }
        }//end

        //-----------------------------
        public virtual double KN2
        {
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.KN2]));
                }
                catch
                {
                    return 0.00;
                }
            }

            set
            {
                currentRow[ColumnNames.KN2] = value;
                param[this.GetParamSyntax() + "KN2"] = value;
            }
        }//end

        //-----------------------------
        public virtual double KN3
        {
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.KN3]));
                }
                catch
                {
                    return 0.00;
                }
            }

            set
            {
                currentRow[ColumnNames.KN3] = value;
                param[this.GetParamSyntax() + "KN3"] = value;
            }
        }//end

        //-----------------------------
        public virtual double KN4
        {
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.KN4]));
                }
                catch
                {
                    return 0.00;
                }
            }

            set
            {
                currentRow[ColumnNames.KN4] = value;
                param[this.GetParamSyntax() + "KN4"] = value;
            }
        }//end

        //-----------------------------
        public virtual double KN5
        {
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.KN5]));
                }
                catch
                {
                    return 0.00;
                }
            }

            set
            {
                currentRow[ColumnNames.KN5] = value;
                param[this.GetParamSyntax() + "KN5"] = value;
            }
        }//end

        //-----------------------------
        public virtual double KN6
        {
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.KN6]));
                }
                catch
                {
                    return 0.00;
                }
            }

            set
            {
                currentRow[ColumnNames.KN6] = value;
                param[this.GetParamSyntax() + "KN6"] = value;
            }
        }//end

        //-----------------------------
        public virtual double KN7
        {
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.KN7]));
                }
                catch
                {
                    return 0.00;
                }
            }

            set
            {
                currentRow[ColumnNames.KN7] = value;
                param[this.GetParamSyntax() + "KN7"] = value;
            }
        }//end

        //-----------------------------
        public virtual double KN8
        {
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.KN8]));
                }
                catch
                {
                    return 0.00;
                }
            }

            set
            {
                currentRow[ColumnNames.KN8] = value;
                param[this.GetParamSyntax() + "KN8"] = value;
            }
        }//end

        //-----------------------------
        public virtual double KN9
        {
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.KN9]));
                }
                catch
                {
                    return 0.00;
                }
            }

            set
            {
                currentRow[ColumnNames.KN9] = value;
                param[this.GetParamSyntax() + "KN9"] = value;
            }
        }//end

        //-----------------------------
        public virtual double KN10
        {
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.KN10]));
                }
                catch
                {
                    return 0.00;
                }
            }

            set
            {
                currentRow[ColumnNames.KN10] = value;
                param[this.GetParamSyntax() + "KN10"] = value;
            }
        }//end

        //-----------------------------
        public virtual double KN11
        {
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.KN11]));
                }
                catch
                {
                    return 0.00;
                }
            }

            set
            {
                currentRow[ColumnNames.KN11] = value;
                param[this.GetParamSyntax() + "KN11"] = value;
            }
        }//end

        //-----------------------------
        public virtual double KN12
        {
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.KN12]));
                }
                catch
                {
                    return 0.00;
                }
            }

            set
            {
                currentRow[ColumnNames.KN12] = value;
                param[this.GetParamSyntax() + "KN12"] = value;
            }
        }//end

        //-----------------------------
        public virtual double KN13
        {
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.KN13]));
                }
                catch
                {
                    return 0.00;
                }
            }

            set
            {
                currentRow[ColumnNames.KN13] = value;
                param[this.GetParamSyntax() + "KN13"] = value;
            }
        }//end

        //-----------------------------
        public virtual double KN14
        {
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.KN14]));
                }
                catch
                {
                    return 0.00;
                }
            }

            set
            {
                currentRow[ColumnNames.KN14] = value;
                param[this.GetParamSyntax() + "KN14"] = value;
            }
        }//end

        //-----------------------------
        public virtual double KN15
        {
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.KN15]));
                }
                catch
                {
                    return 0.00;
                }
            }

            set
            {
                currentRow[ColumnNames.KN15] = value;
                param[this.GetParamSyntax() + "KN15"] = value;
            }
        }//end

        //-----------------------------
        public virtual double KN16
        {
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.KN16]));
                }
                catch
                {
                    return 0.00;
                }
            }

            set
            {
                currentRow[ColumnNames.KN16] = value;
                param[this.GetParamSyntax() + "KN16"] = value;
            }
        }//end

        //-----------------------------
        public virtual double KN17
        {
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.KN17]));
                }
                catch
                {
                    return 0.00;
                }
            }

            set
            {
                currentRow[ColumnNames.KN17] = value;
                param[this.GetParamSyntax() + "KN17"] = value;
            }
        }//end

        //-----------------------------
        public virtual double KN18
        {
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.KN18]));
                }
                catch
                {
                    return 0.00;
                }
            }

            set
            {
                currentRow[ColumnNames.KN18] = value;
                param[this.GetParamSyntax() + "KN18"] = value;
            }
        }//end

        //-----------------------------
        public virtual double KN19
        {
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.KN19]));
                }
                catch
                {
                    return 0.00;
                }
            }

            set
            {
                currentRow[ColumnNames.KN19] = value;
                param[this.GetParamSyntax() + "KN19"] = value;
            }
        }//end

        //-----------------------------
        public virtual double KN20
        {
            // Last mapped column, and both the INSERT and UPDATE lists end with it. A column added
            // after it must go at the end of both lists and of ColumnNames.
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.KN20]));
                }
                catch
                {
                    return 0.00;
                }
            }

            set
            {
                // Like every setter, this needs a current row. After Save, InitializeParam sets
                // this param entry back to 0 while the row keeps the written value.
                currentRow[ColumnNames.KN20] = value;
                param[this.GetParamSyntax() + "KN20"] = value;
            }
        }
        #endregion
    }
}
