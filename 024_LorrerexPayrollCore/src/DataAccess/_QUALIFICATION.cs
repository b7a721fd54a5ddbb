/*
 * Reads and writes the rows of the shared CODE table whose CATEGORY is 'QUALIFICATION', keeping
 * them in one DataSet table and a cursor row. LoadAll, both LoadByKey overloads and AddNew append
 * rows to dataSet.Tables[0] and set currentRow. The ID, CODE and DESC properties read or write
 * that row, and Rewind and MoveNext walk the table's default view. Save checks the row states,
 * builds only the insert, update and delete commands it needs, and passes the whole DataSet to the
 * adapter's Update. Connection and transaction come from the constructor when given; otherwise the
 * inherited ActiveConnection is used and the transaction is null.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Lorrerex.PayrollCore.DataAccess
{
    public class _QUALIFICATION : Lorrerex.PayrollCore.Connection.myDBConnect
    {
        /// <summary>
        /// Set only by the constructors and handed to every command through GetTransaction; it
        /// stays null with the parameterless constructor.
        /// </summary>
        private IDbTransaction transaction;
        /// <summary>
        /// Reassigned by AddNew, LoadByKey and Save, so it only ever holds the adapter used by the
        /// last of those calls.
        /// </summary>
        private IDbDataAdapter dataAdapter;
        /// <summary>
        /// When non-null it takes precedence over the inherited ActiveConnection in GetConnection.
        /// </summary>
        private IDbConnection connection;

        /// <summary>
        /// Cursor row that the ID, CODE and DESC properties work on; it stays null until a load,
        /// AddNew or Rewind finds a row, and the setters throw while it is null.
        /// </summary>
        private DataRow currentRow = null;
        /// <summary>
        /// Created by Rewind over the table's DefaultView; MoveNext does nothing while it is null.
        /// </summary>
        private System.Collections.IEnumerator enumerator = null;

        /// <summary>
        /// The condition 1=0 is never true, so Fill returns the CODE table's columns with no rows;
        /// AddNew uses this to create the table it appends to.
        /// </summary>
        private string SelectSQL = "SELECT * FROM CODE WHERE CATEGORY='QUALIFICATION' AND 1=0";

        /// <summary>
        /// Every load and AddNew appends to Tables[0] of this one DataSet, and Save writes every
        /// pending row in it, not only the current one.
        /// </summary>
        protected DataSet dataSet = new DataSet();

        /// <summary>
        /// Keys are the provider's parameter prefix plus a column name; the CODE and DESC setters
        /// copy into it, though Save takes CODE and DESC from each row it writes.
        /// </summary>
        public Dictionary<string, object> param = new Dictionary<string, object>();

        /// <summary>
        /// String constants for column names; CreateUpdateCommand takes CODE from here.
        /// </summary>
        public class ColumnNames
        {
            public const string ID = "ID";
            public const string CODE = "CODE";
            public const string DESC = "DESC";
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so each key is added once here and later code
        /// only assigns through the indexer.
        /// </summary>
        public _QUALIFICATION()
        {
            this.param.Add(this.GetParamSyntax() + "ID", null);
            this.param.Add(this.GetParamSyntax() + "CODE", null);
            this.param.Add(this.GetParamSyntax() + "CATEGORY", null);
            this.param.Add(this.GetParamSyntax() + "DESC", null);
        }

        /// <summary>
        /// The connection is not supplied here, so GetConnection falls back to ActiveConnection.
        /// </summary>
        public _QUALIFICATION(IDbTransaction transaction)
            : this()
        {
            this.transaction = transaction;
        }

        /// <summary>
        /// Supplying both makes every command here run on the caller's connection and transaction.
        /// </summary>
        public _QUALIFICATION(IDbTransaction transaction, IDbConnection connection)
            : this()
        {
            this.transaction = transaction;
            this.connection = connection;
        }

        #region Default Procedures

        /// <summary>
        /// Resets the dictionary to 0 and empty strings rather than null; Save calls it after a
        /// successful Update so values from one save are not carried into the next.
        /// </summary>
        public virtual void InitializeParam()
        {
            this.param[this.GetParamSyntax() + "ID"] = 0;
            this.param[this.GetParamSyntax() + "CODE"] = "";
            this.param[this.GetParamSyntax() + "CATEGORY"] = "";
            this.param[this.GetParamSyntax() + "DESC"] = "";
        }

        /// <summary>
        /// The table is created on first use: with no table yet, the empty SelectSQL query is
        /// filled to get the schema, and later calls reuse that table.
        /// </summary>
        public virtual void AddNew()
        {
            if (this.dataSet.Tables.Count == 0)
            {
                IDbCommand command = GetCommand();
                command.Connection = this.GetConnection();
                command.CommandType = CommandType.Text;
                command.Transaction = this.GetTransaction();
                command.CommandText = SelectSQL;
                 
                this.dataAdapter = GetAdapter();
                this.dataAdapter.SelectCommand = command;
                this.dataAdapter.Fill(this.dataSet);
            }

            // NewRow only builds a detached row with the table's columns; adding it to Rows puts
            // it in Added state, so Save sees it as an insert and it becomes the cursor row.
            this.currentRow = dataSet.Tables[0].NewRow();
            this.dataSet.Tables[0].Rows.Add(this.currentRow);
        }

        /// <summary>
        /// Appends every QUALIFICATION row to Tables[0], so calling it twice holds each row twice;
        /// the result is true when the table has any row at all, including rows left by earlier
        /// loads or AddNew.
        /// </summary>
        public virtual bool LoadAll()
        {
            bool ret = false;
            IDbDataAdapter adapter = GetAdapter("SELECT * FROM CODE WHERE CATEGORY='QUALIFICATION';", this.GetConnectString);
            // Transaction and connection are assigned after GetAdapter returns, so these are the
            // values the fill runs with.
            adapter.SelectCommand.Transaction = this.GetTransaction();
            adapter.SelectCommand.Connection = this.GetConnection();
            adapter.Fill(this.dataSet);
            if (this.dataSet.Tables[0].Rows.Count > 0)
            {
                this.currentRow = this.dataSet.Tables[0].Rows[0];
                ret = true;
            }
            // Rewind replaces the row picked above with the first row of DefaultView, which skips
            // rows marked Deleted, and starts the enumerator that MoveNext continues.
            this.Rewind();
            return ret;
        }

        public virtual bool LoadByKey(string CODE)
        {
            bool ret = false;

            // This local dictionary hides the param field, so a lookup leaves the values set
            // through the properties untouched.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(this.GetParamSyntax() + "CODE", CODE);

            IDbCommand command = this.CreateParameters(param);
            command.Connection = this.GetConnection();
            command.Transaction = this.GetTransaction();
            command.CommandType = CommandType.Text;
            // The code travels as a parameter, while the category is fixed in the text.
            command.CommandText = "SELECT * FROM CODE WHERE CODE = " + this.GetParamSyntax() + "CODE AND CATEGORY = 'QUALIFICATION';";
            this.dataAdapter = GetAdapter();
            this.dataAdapter.SelectCommand = command;
            // Fill returns the number of rows it added or refreshed. With 3 rows already held and
            // 1 match, Count becomes 4 and the found row sits at index 4 - 1 = 3.
            int added = this.dataAdapter.Fill(this.dataSet);
            if (added > 0)
            {
                this.currentRow = this.dataSet.Tables[0].Rows[this.dataSet.Tables[0].Rows.Count - added];
                ret = true;
            }
            param.Clear();

            return ret;
        }

        /// <summary>
        /// Same flow as the CODE lookup; currentRow moves to the matched row but the enumerator
        /// from an earlier Rewind is left as it was.
        /// </summary>
        public virtual bool LoadByKey(int ID)
        {
            bool ret = false;

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(this.GetParamSyntax() + "ID", ID);

            IDbCommand command = this.CreateParameters(param);
            command.Connection = this.GetConnection();
            command.Transaction = this.GetTransaction();
            command.CommandType = CommandType.Text;
            // Unlike the CODE lookup, this text has no CATEGORY condition and matches on ID alone.
            command.CommandText = "SELECT * FROM CODE WHERE ID = " + this.GetParamSyntax() + "ID;";
            this.dataAdapter = GetAdapter();
            this.dataAdapter.SelectCommand = command;
            int added = this.dataAdapter.Fill(this.dataSet);
            if (added > 0)
            {
                this.currentRow = this.dataSet.Tables[0].Rows[this.dataSet.Tables[0].Rows.Count - added];
                ret = true;
            }
            param.Clear();

            return ret;
        }

        /// <summary>
        /// Each command takes CODE and DESC from the row it writes, so several changed rows are
        /// saved with their own values.
        /// </summary>
        public virtual void Save()
        {
            // The flags record which row states are present so only the needed commands are built;
            // an adapter that meets an Added, Modified or Deleted row without the matching command
            // throws during Update.
            bool HasInsert = false, HasUpdate = false, HasDelete = false;
            try
            {
                // Rows still holds rows marked Deleted until changes are accepted, so deletions
                // are found by this scan; with no table yet, Tables[0] throws and the catch below
                // rewraps it.
                if (this.dataSet.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow row in dataSet.Tables[0].Rows)
                    {
                        switch (row.RowState)
                        {
                            case DataRowState.Added:
                                HasInsert = true;
                                break;
                            case DataRowState.Modified:
                                HasUpdate = true;
                                break;
                            case DataRowState.Deleted:
                                HasDelete = true;
                                break;
                        }
                    }
                }

                // A new adapter for each Save, given only the write commands that are needed and
                // no select command.
                this.dataAdapter = GetAdapter();
                if (HasInsert)
                {
                    this.dataAdapter.InsertCommand = CreateInsertCommand(this.param);
                    // Inserted rows have only a Current version, which is the version passed here.
                    BindToColumns(this.dataAdapter.InsertCommand, this.dataSet.Tables[0], DataRowVersion.Current);
                    this.dataAdapter.InsertCommand.Connection = GetConnection();
                    this.dataAdapter.InsertCommand.Transaction = GetTransaction();
                }
                if (HasUpdate)
                {
                    // The WHERE clause matches on each row's original CODE value.
                    this.dataAdapter.UpdateCommand = CreateUpdateCommand(ResetDictionaryNulls(this.param));
                    BindToColumns(this.dataAdapter.UpdateCommand, this.dataSet.Tables[0], DataRowVersion.Current);
                    this.dataAdapter.UpdateCommand.Connection = GetConnection();
                    this.dataAdapter.UpdateCommand.Transaction = GetTransaction();
                }
                if (HasDelete)
                {
                    // Rows deleted with DeleteCurrentRow are matched on the deleted row's own
                    // original code.
                    this.dataAdapter.DeleteCommand = CreateDeleteCommand(ResetDictionaryNulls(this.param));
                    // Original is passed because a row in Deleted state no longer has a Current
                    // version to read.
                    BindToColumns(this.dataAdapter.DeleteCommand, this.dataSet.Tables[0], DataRowVersion.Original);
                    this.dataAdapter.DeleteCommand.Connection = GetConnection();
                    this.dataAdapter.DeleteCommand.Transaction = GetTransaction();
                }

                // Rows the adapter writes successfully normally have their changes accepted, so
                // Added and Modified rows become Unchanged and deleted rows leave the table.
                this.dataAdapter.Update(this.dataSet);
                // Reached only when Update did not throw, so after a failed save the dictionary
                // keeps the values that were assigned.
                this.InitializeParam();
            }
            catch (Exception error)
            {
                // Only the message text goes into the new exception; the original exception's type
                // and stack trace are not passed on.
                throw new Exception("Error found with details: \n\t" + error.Message);
            }
        }

        #endregion

        #region Specialized Codes

        public IDbConnection GetConnection()
        {
            if (connection != null)
                return connection;
            else
                return this.ActiveConnection;
        }

        #endregion

        #region Transaction

        /// <summary>
        /// Returns the constructor's transaction, or null when none was given; every command here
        /// is assigned this value.
        /// </summary>
        public IDbTransaction GetTransaction()
        {
            return this.transaction;
        }

        #endregion Transaction

        #region Table Methods

        // Deletes the current row
        public virtual void DeleteCurrentRow()
        {
            // Delete on a row in Added state removes it from the table at once and it becomes
            // Detached, so nothing reaches the database; on a loaded row it only marks the row
            // Deleted for the next Save.
            if (this.currentRow != null)
            {
                this.currentRow.Delete();
            }
        }

        // Gets the Row state
        public DataRowState RowState()
        {
            // Detached is also the answer when there is no current row, so it cannot tell that
            // case apart from a removed new row.
            if (this.dataSet.Tables[0] != null && this.currentRow != null)
            {
                return this.currentRow.RowState;
            }
            else return DataRowState.Detached;
        }

        // Gets the rowcount
        public int RowCount
        {
            get
            {
                int count = 0;
                if (this.dataSet.Tables.Count > 0 && this.dataSet.Tables[0] != null)
                {
                    // DefaultView leaves out Deleted rows, so after deleting one of 5 loaded rows
                    // this returns 4 while Rows.Count is still 5.
                    count = this.dataSet.Tables[0].DefaultView.Count;
                }
                return count;
            }
        }

        // Go to the beginning of the record set in the table.
        // Sets the currentRow to the first row
        public void Rewind()
        {
            // Both are cleared first, so an empty view leaves no cursor and MoveNext returns
            // false.
            this.currentRow = null;
            this.enumerator = null;
            if (this.dataSet.Tables[0] != null)
            {
                if (this.dataSet.Tables[0].DefaultView.Count > 0)
                {
                    this.enumerator = this.dataSet.Tables[0].DefaultView.GetEnumerator();
                    // This puts the enumerator on the first row, which then counts as visited; the
                    // next MoveNext gives the second row.
                    this.enumerator.MoveNext();

                    DataRowView rowView = this.enumerator.Current as DataRowView;
                    this.currentRow = rowView.Row;

                }
            }
        }

        // Gets the next record in the dataset.
        // If there is no next, return false
        // If there is, set currentRow to the next row and return true
        public bool MoveNext()
        {
            bool ret = false;
            // Returns false without moving when Rewind was never called or found no rows.
            if (this.enumerator != null && this.enumerator.MoveNext())
            {
                DataRowView rowView = this.enumerator.Current as DataRowView;
                this.currentRow = rowView.Row;
                ret = true;
            }
            return ret;
        }

        //Clears the DataSet
        public bool ClearDataSet()
        {
            bool ret = false;
            // Clear removes the rows but keeps the table and its columns, so AddNew will not fetch
            // the schema again afterwards.
            dataSet.Clear();
            // True only if a table exists; before any load or AddNew the DataSet has no tables and
            // this returns false.
            if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0) ret = true;
            return ret;
        }

        public DataSet GetDataSet
        {
            get { return this.dataSet; }

            // The set accessor is empty, so assigning to this property has no effect.
            set { }
        }
        #endregion

        #region Helper Functions

        /// <summary>
        /// The category literal is written into the text, so only the CODE and DESC parameters
        /// change from row to row; DESC is bracketed because it is a reserved word in SQL.
        /// </summary>
        protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
        {
            IDbCommand insertCommand = this.CreateParameters(param);
            insertCommand.CommandType = CommandType.Text;
            insertCommand.CommandText = "INSERT INTO CODE(CODE, CATEGORY, [DESC]) " +
                                        "VALUES (" + this.GetParamSyntax() + "CODE, 'QUALIFICATION', " + this.GetParamSyntax() + "DESC);";

            return insertCommand;
        }

        protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
        {
            IDbCommand updateCommand = this.CreateParameters(param);
            updateCommand.CommandType = CommandType.Text;
            updateCommand.CommandText = "UPDATE CODE SET CODE=" + this.GetParamSyntax() + "CODE, CATEGORY='QUALIFICATION', [DESC]=" + this.GetParamSyntax() + "DESC " +
                                        "WHERE CODE=" + this.GetParamSyntax() + "ORIGINAL_CODE AND CATEGORY='QUALIFICATION';";
            // The name ORIGINAL_CODE matches the placeholder in the WHERE clause above, and the
            // CODE column is named through ColumnNames.
            AddOriginalParameter(updateCommand, "ORIGINAL_CODE", ColumnNames.CODE);

            return updateCommand;
        }

        protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
        {
            IDbCommand deleteCommand = this.CreateParameters(param);
            deleteCommand.CommandType = CommandType.Text;
            // The key is the CODE parameter itself; Save binds this command with the Original row
            // version.
            deleteCommand.CommandText = "DELETE FROM CODE WHERE CODE=" + this.GetParamSyntax() + "CODE AND CATEGORY='QUALIFICATION';";

            return deleteCommand;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Any failure returns 0, such as no current row or a DBNull ID on a row that is not saved
        /// yet.
        /// </summary>
        public virtual int ID
        {
            get
            {
                try
                {
                    return (int)this.currentRow["ID"];
                }
                catch
                {
                    return 0;
                }

            }
        }

        /// <summary>
        /// Writing to an Unchanged loaded row makes it Modified, so Save will update it; a row
        /// added by AddNew stays Added.
        /// </summary>
        public virtual string CODE
        {
            set
            {
                this.currentRow["CODE"] = value;
                this.param[this.GetParamSyntax() + "CODE"] = value;
            }
            get
            {
                try
                {
                    // A DBNull value fails the cast, and so does a null current row; both give an
                    // empty string.
                    return (string)this.currentRow["CODE"];
                }
                catch
                {
                    return "";
                }
            }
        }

        public virtual string DESC
        {
            set
            {
                this.currentRow["DESC"] = value;
                this.param[this.GetParamSyntax() + "DESC"] = value;
            }
            get
            {
                try
                {
                    // Same fallback as CODE: a DBNull DESC or a missing row gives an empty string.
                    return (string)this.currentRow["DESC"];
                }
                catch
                {
                    return "";
                }
            }
        }
        #endregion
    }
}
