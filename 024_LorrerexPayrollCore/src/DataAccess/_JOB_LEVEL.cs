/*
 * Manages the rows of the CODE table with CATEGORY 'LVL': it loads them into one DataSet, moves a
 * cursor over them, and saves added, changed and deleted rows with SQL that always writes 'LVL' as
 * the category. Loads, AddNew and the cursor methods set currentRow, which the CODE and DESC
 * properties read and write while also staging values in param. Save checks row states, builds
 * just the commands it needs, runs a single adapter Update and then resets param. All commands
 * share the connection and transaction chosen by GetConnection and GetTransaction.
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
    /// GetAdapter, CreateParameters, BindToColumns, AddOriginalParameter and ResetDictionaryNulls
    /// are inherited from myDBConnect, along with the parameter prefix and ActiveConnection.
    /// </summary>
    public class _JOB_LEVEL : myDBConnect
    {
        #region "Variables"

        /// <summary>
        /// The row indexers below use these names as literals. There is no CATEGORY constant or
        /// property; the category comes from the SQL text.
        /// </summary>
        public class ColumnNames
        {
            public const string CODE = "CODE";
            public const string DESC = "DESC";
            public const string ID = "ID";
        }

        /// <summary>
        /// Public and settable at any time. GetTransaction returns it unchanged, which is null when
        /// no transaction was supplied.
        /// </summary>
        public IDbTransaction transaction;
        /// <summary>
        /// Overwritten by AddNew's first fill, by each LoadByKey and by Save, so it holds only the
        /// last of these adapters.
        /// </summary>
        public IDbDataAdapter dataAdapter;
        /// <summary>
        /// Takes precedence over the base ActiveConnection when it is not null.
        /// </summary>
        public IDbConnection connection;
        /// <summary>
        /// With 1=0 the query returns no rows, so Fill only sets up the table columns that AddNew
        /// needs for NewRow.
        /// </summary>
        private string SelectSQL = "SELECT * FROM CODE WHERE CATEGORY='LVL' AND 1=0";
        /// <summary>
        /// The row the properties and DeleteCurrentRow act on. It is null until a load finds a row
        /// or AddNew runs.
        /// </summary>
        private DataRow currentRow = null;
        /// <summary>
        /// Set by Rewind over the default view and advanced by MoveNext. AddNew and LoadByKey do
        /// not reset it.
        /// </summary>
        private IEnumerator enumerator = null;
        /// <summary>
        /// All loads append into its first table, so rows accumulate across calls until
        /// ClearDataSet.
        /// </summary>
        protected DataSet dataSet = new DataSet();
        #endregion // Variables

        #region "Parameters"

        /// <summary>
        /// Setters stage values here, and Save sends the same values to every insert.
        /// </summary>
        public Dictionary<string, object> param = new Dictionary<string, object>();

        /// <summary>
        /// Registers CATEGORY along with ID, CODE and DESC, so the dictionary holds four keys even
        /// though only CODE and DESC have setters.
        /// </summary>
        public _JOB_LEVEL()
        {
            param.Add(base.GetParamSyntax() + "ID", null);
            param.Add(base.GetParamSyntax() + "CODE", null);
            param.Add(base.GetParamSyntax() + "CATEGORY", null);
            param.Add(base.GetParamSyntax() + "DESC", null);
        }

        /// <summary>
        /// Uses this transaction with the base ActiveConnection.
        /// </summary>
        public _JOB_LEVEL(IDbTransaction transaction) : this()
        {
            this.transaction = transaction;
        }

        /// <summary>
        /// Both arguments are then used by every command this object builds.
        /// </summary>
        public _JOB_LEVEL(IDbTransaction transaction, IDbConnection connection) : this()
        {
            this.transaction = transaction;
            this.connection = connection;
        }

        /// <summary>
        /// Unlike the other keys' empty-string reset, ID is also set to an empty string here rather
        /// than a number. Save calls this only after Update succeeds.
        /// </summary>
        public virtual void InitializeParam()
        {
            param[base.GetParamSyntax() + "ID"] = "";
            param[base.GetParamSyntax() + "CODE"] = "";
            param[base.GetParamSyntax() + "CATEGORY"] = "";
            param[base.GetParamSyntax() + "DESC"] = "";
        }

        #endregion

        #region "Data Manipulation"

        /// <summary>
        /// Adds an Added-state row and makes it current. The schema query runs only while the
        /// DataSet has no table, so after a load the new row is appended to the loaded rows.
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
            // The row gets the table's columns here but joins the table only on the next line.
            currentRow = dataSet.Tables[0].NewRow();
            dataSet.Tables[0].Rows.Add(currentRow);
        }

        /// <summary>
        /// Appends every 'LVL' row and returns true if Tables[0] then holds any row, counting rows
        /// left from earlier loads.
        /// </summary>
        public virtual bool LoadAll()
        {
            bool ret = false;
            // The connect string only builds the adapter; its connection and transaction are
            // replaced just below.
            IDbDataAdapter da = GetAdapter("SELECT * FROM CODE WHERE CATEGORY='LVL';", this.GetConnectString);
            da.SelectCommand.Transaction = GetTransaction();
            da.SelectCommand.Connection = GetConnection();
            da.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                // Rewind then moves currentRow to the first row of the default view, so Rewind
                // decides the final position.
                currentRow = dataSet.Tables[0].Rows[0];
                ret = true;
            }
            Rewind();
            return ret;
        }

        /// <summary>
        /// Both code and 'LVL' category must match.
        /// </summary>
        public virtual bool LoadByKey(string CODE)
        {
            bool ret = false;
            // Declared locally, so it hides the param field and leaves values staged for Save
            // untouched.
            Dictionary<string, object> param = new Dictionary<string, object>();

            param.Add(base.GetParamSyntax() + "CODE", CODE);

            IDbCommand myCommand = CreateParameters(param);
            myCommand.Connection = GetConnection();
            myCommand.Transaction = GetTransaction();
            myCommand.CommandType = CommandType.Text;
            myCommand.CommandText = "SELECT * FROM CODE WHERE CODE = " + base.GetParamSyntax() + "CODE AND CATEGORY = 'LVL';";
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = myCommand;
            // Fill returns how many rows this query added to the end of Tables[0].
            int fetched = dataAdapter.Fill(dataSet);
            if (fetched > 0)
            {
                // Example: with 10 rows already held and 1 fetched, the count is 11 and the index
                // is 11 - 1 = 10, the fetched row.
                currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - fetched];
                ret = true;
            }
            param.Clear();
            return ret;

        }

        /// <summary>
        /// Filters on ID only, so a row from any category with that ID is fetched into this table.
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
                // Count minus fetched gives the first row this query appended.
                currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - fetched];
                ret = true;
            }
            param.Clear();
            return ret;
        }

        /// <summary>
        /// Builds only the commands whose row states are present. Inserts take the one shared
        /// parameter set, so several new rows all get the last values staged; updates and deletes
        /// take each row's own values.
        /// </summary>
        public virtual void Save()
        {
            // Each flag is set if at least one row has that state. Only the matching commands are
            // built, because Update needs a command for every state it meets.
            bool Added = false;
            bool Updated = false;
            bool Deleted = false;

            try
            {
                // Throws when no table exists yet; the catch below turns that into a plain
                // Exception.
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
                // Each Save builds a fresh adapter, so no command from an earlier Save carries
                // over.
                dataAdapter = GetAdapter();
                if (Added == true)
                {
                    dataAdapter.InsertCommand = CreateInsertCommand(param);
                    dataAdapter.InsertCommand.Connection = GetConnection();
                    dataAdapter.InsertCommand.Transaction = GetTransaction();
                }
                if (Updated == true)
                {
                    // The update and delete builders get the dictionary after
                    // ResetDictionaryNulls; the insert builder gets it unchanged.
                    dataAdapter.UpdateCommand = CreateUpdateCommand(ResetDictionaryNulls(param));
                    BindToColumns(dataAdapter.UpdateCommand, dataSet.Tables[0], DataRowVersion.Current);
                    dataAdapter.UpdateCommand.Connection = GetConnection();
                    dataAdapter.UpdateCommand.Transaction = GetTransaction();
                }
                if (Deleted == true)
                {
                    dataAdapter.DeleteCommand = CreateDeleteCommand(ResetDictionaryNulls(param));
                    // Deleted rows expose only their Original version, so the bindings must use
                    // it.
                    BindToColumns(dataAdapter.DeleteCommand, dataSet.Tables[0], DataRowVersion.Original);
                    dataAdapter.DeleteCommand.Connection = GetConnection();
                    dataAdapter.DeleteCommand.Transaction = GetTransaction();
                }

                // Each successful row is accepted: updated rows become Unchanged and deleted rows
                // leave the table.
                dataAdapter.Update(dataSet);

                InitializeParam();
            }
            catch (Exception e)
            {
                // The caller gets only the inner message inside a plain Exception, with no inner
                // exception attached.
                throw new Exception("Error found with details: \n\t" + e.Message);
            }
        }

        /// <summary>
        /// Prefers the connection given to the constructor and falls back to the base
        /// ActiveConnection.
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
        /// Marks the cursor row deleted for the next Save. A row still Added is removed
        /// immediately, so no delete is sent for it.
        /// </summary>
        public virtual void DeleteCurrentRow()
        {
            if (currentRow != null)
            {
                currentRow.Delete();
            }
        }

        /// <summary>
        /// Returns Detached when there is no cursor row; otherwise returns that row's state.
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
        /// Uses the default view, which hides deleted rows. Example: with 4 rows held and 1
        /// deleted, this returns 3.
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
        /// Sets the cursor to the first visible row. With an empty view, currentRow and the
        /// enumerator are both left null, so MoveNext returns false.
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
                    // Current can be read only after this first move, and the count check above
                    // ensures it lands on a row.
                    enumerator.MoveNext();
                    DataRowView row = enumerator.Current as DataRowView;
                    currentRow = row.Row;
                }
            }
        }

        /// <summary>
        /// Returns true and moves currentRow when another view row exists; otherwise returns false
        /// and leaves the cursor where it was.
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
        /// Clears all rows but keeps the table and its columns. The removed rows are not marked
        /// deleted, so Save sends nothing for them. Returns true only if a table exists and is now
        /// empty.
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
        /// Returns the DataSet this object works on. The setter discards whatever is assigned, so
        /// this object always keeps its own DataSet.
        /// </summary>
        public DataSet GetDataSet
        {
            get { return dataSet; }
            set { }
        }

        #endregion

        #region "SQL Generator"

        /// <summary>
        /// Category 'LVL' is part of the SQL text and ID is left out, so only the CODE and DESC
        /// values are sent. DESC is bracketed as a SQL keyword.
        /// </summary>
        protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
        {
            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "INSERT INTO CODE (CODE, CATEGORY, [DESC]) "
                                + "VALUES (" + base.GetParamSyntax() + "CODE, 'LVL', " + base.GetParamSyntax() + "DESC);";

            return cmd;
        }

        /// <summary>
        /// Writes CODE and DESC and always sets CATEGORY back to 'LVL'.
        /// </summary>
        protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
        {

            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            // Matched by the row's original CODE value, so a renamed code still updates its row.
            AddOriginalParameter(cmd, "ORIGCODE", "CODE");
            cmd.CommandText = "UPDATE CODE SET CODE=" + base.GetParamSyntax() + "CODE, CATEGORY='LVL', [DESC]=" + base.GetParamSyntax() + "DESC "
                                + "WHERE CODE=" + base.GetParamSyntax() + "ORIGCODE"
                                + " AND CATEGORY='LVL';";

            return cmd;
        }

        /// <summary>
        /// Removes only the 'LVL' row with the given code; Save binds CODE to the deleted row's
        /// Original version.
        /// </summary>
        protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
        {

            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "DELETE FROM CODE WHERE CODE=" + base.GetParamSyntax() + "CODE" 
                + " AND  CATEGORY='LVL';";

            return cmd;
        }

        #endregion

        #region "Properties"

        /// <summary>
        /// Read-only. Returns 0 for a missing cursor row or a value that is DBNull or not an Int32.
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
        /// The getter returns an empty string when there is no row or the value is DBNull. The
        /// setter requires a cursor row and updates both the row and the staged parameter; a loaded
        /// row becomes Modified.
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
        /// Works like CODE. The column is the one the SQL brackets as [DESC].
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
