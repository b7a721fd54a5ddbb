/*
 * Handles CODE table rows with CATEGORY 'LAN': it loads them into a single DataSet, walks them
 * with a cursor, and writes changes back with SQL that always sets the category to 'LAN'. Loads,
 * AddNew, Rewind and MoveNext set currentRow, and the CODE and DESC properties edit that row while
 * staging values in param. Save reads the row states, creates only the needed commands, calls
 * Update once and then resets param. Update and delete both find their row by its original code
 * through an ORIGCODE parameter.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.Odbc;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.DbUtil.Dal.Mssql;

namespace Lorrerex.PayrollCore.DataAccess
{
    /// <summary>
    /// The command, adapter and parameter helpers called without qualification, along with
    /// GetParamSyntax and ActiveConnection, are inherited from myDBConnect.
    /// </summary>
    public class _LANGUAGE : myDBConnect
    {
        #region "Variables"

        /// <summary>
        /// CreateUpdateCommand and CreateDeleteCommand use ColumnNames.CODE; the properties use
        /// literal names.
        /// </summary>
        public class ColumnNames
        {
            public const string ID = "ID";
            public const string CODE = "CODE";
            public const string DESC = "DESC";
        }

        /// <summary>
        /// Stays null unless a transaction is passed in or assigned; every command receives this
        /// value as is.
        /// </summary>
        public IDbTransaction transaction;
        /// <summary>
        /// AddNew's first fill, each LoadByKey and each Save replace it.
        /// </summary>
        public IDbDataAdapter dataAdapter;
        /// <summary>
        /// When set, GetConnection returns this instead of the base ActiveConnection.
        /// </summary>
        public IDbConnection connection;
        /// <summary>
        /// Returns no rows because of 1=0, so Fill only creates the table schema that AddNew builds
        /// rows from.
        /// </summary>
        private string SelectSQL = "SELECT * FROM CODE WHERE CATEGORY='LAN' AND 1=0";
        /// <summary>
        /// The row read and written by the properties; it is null before any successful load or
        /// AddNew.
        /// </summary>
        private DataRow currentRow = null;
        /// <summary>
        /// Created by Rewind and advanced by MoveNext; other calls that change currentRow leave it
        /// alone.
        /// </summary>
        private IEnumerator enumerator = null;
        /// <summary>
        /// Each load appends to Tables[0], so earlier rows stay until ClearDataSet.
        /// </summary>
        protected DataSet dataSet = new DataSet();
        #endregion // Variables

        #region "Parameters"

        /// <summary>
        /// Setters stage the values used by Save, and all inserted rows share them.
        /// </summary>
        public Dictionary<string, object> param = new Dictionary<string, object>();

        /// <summary>
        /// Adds ID, CODE, CATEGORY and DESC with null values; every constructor chains here, so
        /// setters always find their key.
        /// </summary>
        public _LANGUAGE()
        {
            param.Add(base.GetParamSyntax() + "ID", null);
            param.Add(base.GetParamSyntax() + "CODE", null);
            param.Add(base.GetParamSyntax() + "CATEGORY", null);
            param.Add(base.GetParamSyntax() + "DESC", null);
        }

        /// <summary>
        /// Pairs the given transaction with the base ActiveConnection.
        /// </summary>
        public _LANGUAGE(IDbTransaction transaction) : this()
        {
            this.transaction = transaction;
        }

        /// <summary>
        /// Every command then uses this connection and transaction.
        /// </summary>
        public _LANGUAGE(IDbTransaction transaction, IDbConnection connection) : this()
        {
            this.transaction = transaction;
            this.connection = connection;
        }

        /// <summary>
        /// Sets ID back to 0 and the rest to empty strings. Save calls this only after Update
        /// succeeds, so a failed Save keeps the staged values.
        /// </summary>
        public virtual void InitializeParam()
        {
            param[base.GetParamSyntax() + "ID"] = 0;
            param[base.GetParamSyntax() + "CODE"] = "";
            param[base.GetParamSyntax() + "CATEGORY"] = "";
            param[base.GetParamSyntax() + "DESC"] = "";
        }

        #endregion

        #region "Data Manipulation"

        /// <summary>
        /// Adds an Added-state row and makes it current for the setters. The schema query runs only
        /// while no table exists, so after a load the new row is added to the loaded ones.
        /// </summary>
        public virtual void AddNew()
        {
            if (dataSet.Tables.Count == 0)
            {
                IDbCommand cmd = GetCommand();
                cmd.Connection = GetConnection();
                cmd.CommandType = CommandType.Text;
                cmd.Transaction = GetTransaction();
                cmd.CommandText = SelectSQL;
                dataAdapter = GetAdapter();
                dataAdapter.SelectCommand = cmd;
                dataAdapter.Fill(dataSet);
            }
            // NewRow takes the table's columns; the row is attached on the next line.
            currentRow = dataSet.Tables[0].NewRow();
            dataSet.Tables[0].Rows.Add(currentRow);
        }

        /// <summary>
        /// Appends all 'LAN' rows and returns true when Tables[0] holds any row afterwards,
        /// including rows from earlier loads.
        /// </summary>
        public virtual bool LoadAll()
        {
            bool ret = false;
            // The adapter comes from the connect string, but its command gets the shared
            // connection and transaction on the next lines.
            IDbDataAdapter da = GetAdapter("SELECT * FROM CODE WHERE CATEGORY='LAN';", this.GetConnectString);
            da.SelectCommand.Transaction = GetTransaction();
            da.SelectCommand.Connection = GetConnection();
            da.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                // Rewind below sets the cursor again, to the first row of the default view.
                currentRow = dataSet.Tables[0].Rows[0];
                ret = true;
            }
            Rewind();
            return ret;
        }

        /// <summary>
        /// Makes the first fetched 'LAN' row for the code current. When nothing matches, it returns
        /// false and currentRow stays as it was.
        /// </summary>
        public virtual bool LoadByKey(string CODE)
        {
            bool ret = false;
            // Hides the param field, so staged Save values are not affected by a lookup.
            Dictionary<string, object> param = new Dictionary<string, object>();

            param.Add(base.GetParamSyntax() + "CODE", CODE);

            IDbCommand myCommand = CreateParameters(param);
            myCommand.Connection = GetConnection();
            myCommand.Transaction = GetTransaction();
            myCommand.CommandType = CommandType.Text;
            myCommand.CommandText = "SELECT * FROM CODE WHERE CODE = " + base.GetParamSyntax() + "CODE AND CATEGORY = 'LAN';";
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = myCommand;
            // Fill reports how many rows this query appended.
            int fetched = dataAdapter.Fill(dataSet);
            if (fetched > 0)
            {
                // Example: with 3 rows held and 2 fetched, the count is 5 and the index is 5 - 2 =
                // 3, the first of the new rows.
                currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - fetched];
                ret = true;
            }
            param.Clear();
            return ret;

        }

        /// <summary>
        /// Looks up by ID with no category filter, so a matching row from any category is loaded.
        /// </summary>
        public virtual bool LoadByKey(int ID)
        {
            bool ret = false;
            Dictionary<string, object> param = new Dictionary<string, object>();

            param.Add(base.GetParamSyntax() + "ID", ID);

            IDbCommand myCommand = CreateParameters(param);
            myCommand.Connection = GetConnection();
            myCommand.Transaction = GetTransaction();
            myCommand.CommandType = CommandType.Text;
            myCommand.CommandText = "SELECT * FROM CODE WHERE ID = " + base.GetParamSyntax() + "ID;";
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = myCommand;
            int fetched = dataAdapter.Fill(dataSet);
            if (fetched > 0)
            {
                // Count minus fetched points at the first row this query added.
                currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - fetched];
                ret = true;
            }
            param.Clear();
            return ret;
        }

        /// <summary>
        /// One parameter set feeds every insert in this call, so several new rows all write the
        /// last staged values; updates and deletes write each row's own values.
        /// </summary>
        public virtual void Save()
        {
            // Each flag shows whether some row has that state, and only the matching commands are
            // built; Update fails on a row whose state has no command.
            bool Added = false;
            bool Updated = false;
            bool Deleted = false;

            try
            {
                // If no table exists yet, this lookup throws and the catch rewraps the error.
                if (dataSet.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow row in dataSet.Tables[0].Rows)
                    {
                        switch (row.RowState)
                        {
                            case DataRowState.Added:
                                Added = true;
                                break;
                            case DataRowState.Modified:
                                Updated = true;
                                break;
                            case DataRowState.Deleted:
                                Deleted = true;
                                break;
                        }
                    }
                }
                // A new adapter on each Save means commands never carry over from an earlier Save.
                dataAdapter = GetAdapter();
                if (Added == true)
                {
                    dataAdapter.InsertCommand = CreateInsertCommand(param);
                    dataAdapter.InsertCommand.Connection = GetConnection();
                    dataAdapter.InsertCommand.Transaction = GetTransaction();
                }
                if (Updated == true)
                {
                    // The update builder gets the dictionary after ResetDictionaryNulls and binds
                    // to the current values of the changed rows.
                    dataAdapter.UpdateCommand = CreateUpdateCommand(ResetDictionaryNulls(param));
                    BindToColumns(dataAdapter.UpdateCommand, dataSet.Tables[0], DataRowVersion.Current);
                    dataAdapter.UpdateCommand.Connection = GetConnection();
                    dataAdapter.UpdateCommand.Transaction = GetTransaction();
                }
                if (Deleted == true)
                {
                    // The delete builder receives the dictionary as it stands and then adds its
                    // own ORIGCODE parameter for the row match.
                    dataAdapter.DeleteCommand = CreateDeleteCommand(param);
                    dataAdapter.DeleteCommand.Connection = GetConnection();
                    dataAdapter.DeleteCommand.Transaction = GetTransaction();
                }

                // On success, each row's changes are accepted: updated rows become Unchanged and
                // deleted rows are removed from the table.
                dataAdapter.Update(dataSet);

                InitializeParam();
            }
            catch (Exception e)
            {
                // Any failure reaches the caller as a plain Exception holding only the original
                // message text.
                throw new Exception("Error found with details: \n\t" + e.Message);
            }
        }

        /// <summary>
        /// Uses the field connection when one was set, otherwise the base ActiveConnection.
        /// </summary>
        public IDbConnection GetConnection()
        {
            if (this.connection != null)
                return connection;
            else
                return base.ActiveConnection;
        }

        public IDbTransaction GetTransaction()
        {
            return transaction;
        }

        /// <summary>
        /// Marks the cursor row deleted for the next Save. An Added row is instead dropped from the
        /// table right away, so no delete is sent for it.
        /// </summary>
        public virtual void DeleteCurrentRow()
        {
            if (currentRow != null)
            {
                currentRow.Delete();
            }
        }

        /// <summary>
        /// Returns Detached when there is no cursor row, otherwise the row's current state.
        /// </summary>
        public DataRowState RowState()
        {
            if (dataSet.Tables[0] != null && currentRow != null)
            {
                return currentRow.RowState;
            }
            else
                return DataRowState.Detached;
        }

        /// <summary>
        /// Counts rows visible in the default view, which excludes deleted rows. Example: 5 rows
        /// with 2 deleted gives 3.
        /// </summary>
        public int RowCount
        {
            get
            {
                int ret = 0;
                if ((dataSet.Tables.Count > 0) && dataSet.Tables[0] != null)
                {
                    ret = dataSet.Tables[0].DefaultView.Count;
                }
                return ret;
            }
        }

        /// <summary>
        /// Moves the cursor to the first visible row and prepares MoveNext. If the view is empty,
        /// currentRow and the enumerator are both null.
        /// </summary>
        public void Rewind()
        {
            currentRow = null;
            enumerator = null;
            if (dataSet.Tables[0] != null)
            {
                if (dataSet.Tables[0].DefaultView.Count > 0)
                {
                    enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
                    // The enumerator must move once before Current is valid, and the count check
                    // above ensures there is a row.
                    enumerator.MoveNext();
                    DataRowView row = enumerator.Current as DataRowView;
                    currentRow = row.Row;
                }
            }
        }

        /// <summary>
        /// Returns false and leaves currentRow unchanged at the end of the view or when Rewind has
        /// not created an enumerator.
        /// </summary>
        public bool MoveNext()
        {
            bool ret = false;
            if (enumerator != null)
            {
                if (enumerator.MoveNext())
                {
                    DataRowView row = enumerator.Current as DataRowView;
                    currentRow = row.Row;
                    ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// Empties every table but keeps the schema. The removed rows are not marked deleted, so no
        /// deletes follow. Returns true only when a table exists and now has no rows.
        /// </summary>
        public bool ClearDataSet()
        {

            bool ret = false;
            dataSet.Clear();
            if ((dataSet.Tables.Count > 0) && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
                ret = true;
            return ret;
        }

        /// <summary>
        /// Hands out the DataSet this object works on, so edits through it affect the cursor and
        /// Save.
        /// </summary>
        public DataSet GetDataSet
        {
            get { return dataSet; }
        }

        #endregion

        #region "SQL Generator"

        /// <summary>
        /// The category is written as the literal 'LAN' and ID is not inserted, so only the staged
        /// CODE and DESC reach the database. DESC is bracketed because it is a SQL keyword.
        /// </summary>
        protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
        {
            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "INSERT INTO CODE (CODE, CATEGORY, [DESC]) "
                                + "VALUES (" + base.GetParamSyntax() + "CODE, 'LAN', " + base.GetParamSyntax() + "DESC);";

            return cmd;
        }

        /// <summary>
        /// Writes CODE and DESC and forces CATEGORY back to 'LAN'.
        /// </summary>
        protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
        {

            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            // Matched by the row's original CODE value, so a changed code still finds its row.
            cmd.CommandText = "UPDATE CODE SET CODE=" + base.GetParamSyntax() + "CODE, CATEGORY='LAN', [DESC]=" + base.GetParamSyntax() + "DESC "
                                + "WHERE CODE=" + base.GetParamSyntax() + "ORIGCODE"
                                + " AND CATEGORY='LAN';";
            // ColumnNames.CODE supplies the same "CODE" column name that the row indexers use.
            AddOriginalParameter(cmd, "ORIGCODE", ColumnNames.CODE);

            return cmd;
        }

        /// <summary>
        /// Matches on ORIGCODE, the row's original code, so a row whose code was edited before
        /// deletion is still found. The category filter leaves other categories with that code
        /// alone.
        /// </summary>
        protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
        {

            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "DELETE FROM CODE WHERE CODE=" + base.GetParamSyntax() + "ORIGCODE" 
                + " AND  CATEGORY='LAN';";
            AddOriginalParameter(cmd, "ORIGCODE", ColumnNames.CODE);

            return cmd;
        }

        #endregion

        #region "Properties"

        /// <summary>
        /// Read-only. Returns 0 when there is no cursor row or the value is DBNull or not an Int32.
        /// </summary>
        public virtual Int32 ID
        {
            get
            {
                try
                {
                    return (Int32)currentRow["ID"];
                }
                catch
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// The getter falls back to an empty string. The setter needs a cursor row; it changes the
        /// row, which makes a loaded row Modified, and stages the value.
        /// </summary>
        public virtual string CODE
        {
            get
            {
                try
                {
                    return (string)currentRow["CODE"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["CODE"] = value;
                param[base.GetParamSyntax() + "CODE"] = value;
            }
        }

        /// <summary>
        /// Same pattern as CODE; the column is the bracketed [DESC] in the SQL.
        /// </summary>
        public virtual string DESC
        {
            get
            {
                try
                {
                    return (string)currentRow["DESC"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["DESC"] = value;
                param[base.GetParamSyntax() + "DESC"] = value;
            }
        }
        #endregion
    }
}
