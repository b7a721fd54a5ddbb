/*
 * Reads and writes the rows of the shared CODE table whose CATEGORY is 'REL', holding them in one
 * DataSet table with a cursor row. Loads and AddNew append to dataSet.Tables[0] and set
 * currentRow, the properties work on that row, and Rewind and MoveNext move through the default
 * view. Save checks the pending row states, builds only the commands it needs through the
 * Create*Command helpers, which bind each command to the table, and applies all pending rows
 * through one Update call. The transaction, adapter and connection fields are public, so callers
 * can read or replace them between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Lorrerex.PayrollCore.DataAccess
{
    public class _RELIGION : Lorrerex.PayrollCore.Connection.myDBConnect
    {
        /// <summary>
        /// Public and read on every GetTransaction call, so replacing it changes the transaction
        /// used by all later commands.
        /// </summary>
        public IDbTransaction transaction;
        /// <summary>
        /// Public, but AddNew, LoadByKey and Save each overwrite it with a new adapter.
        /// </summary>
        public IDbDataAdapter dataAdapter;
        /// <summary>
        /// Public; when non-null it takes precedence over ActiveConnection in GetConnection.
        /// </summary>
        public IDbConnection connection;

        /// <summary>
        /// The row the properties read and write; the setters throw while it is null.
        /// </summary>
        private DataRow currentRow = null;
        /// <summary>
        /// Enumerator over DefaultView, created by Rewind and advanced by MoveNext.
        /// </summary>
        private System.Collections.IEnumerator enumerator = null;

        /// <summary>
        /// The condition 1=0 is never true, so the fill gives only the table's columns; AddNew
        /// relies on this to create the table.
        /// </summary>
        private string SelectSQL = "SELECT * FROM CODE WHERE CATEGORY='REL' AND 1=0";

        /// <summary>
        /// Shared by every load and AddNew; Save writes all its pending rows, not only the current
        /// one.
        /// </summary>
        protected DataSet dataSet = new DataSet();

        /// <summary>
        /// Holds the last CODE and DESC assigned; Save takes row values from each row itself.
        /// </summary>
        public Dictionary<string, object> param = new Dictionary<string, object>();

        public class ColumnNames
        {
            public const string CODE = "CODE";
            public const string DESC = "DESC";
            public const string ID = "ID";
        }

        /// <summary>
        /// Each key is added once because Dictionary.Add throws on duplicates; later code assigns
        /// through the indexer.
        /// </summary>
        public _RELIGION()
        {
            this.param.Add(this.GetParamSyntax() + "CODE", null);
            this.param.Add(this.GetParamSyntax() + "CATEGORY", null);
            this.param.Add(this.GetParamSyntax() + "DESC", null);
            this.param.Add(this.GetParamSyntax() + "ID", null);
        }

        /// <summary>
        /// No connection is stored here, so GetConnection uses ActiveConnection.
        /// </summary>
        public _RELIGION(IDbTransaction transaction)
            : this()
        {
            this.transaction = transaction;
        }

        /// <summary>
        /// Runs every command on a connection and transaction that the caller owns.
        /// </summary>
        public _RELIGION(IDbTransaction transaction, IDbConnection connection)
            : this()
        {
            this.transaction = transaction;
            this.connection = connection;
        }
        #region Default Procedures

        /// <summary>
        /// Resets to 0 and empty strings instead of null; Save calls it only after Update succeeds.
        /// </summary>
        public virtual void InitializeParam()
        {
            this.param[this.GetParamSyntax() + "ID"] = 0;
            this.param[this.GetParamSyntax() + "CODE"] = "";
            this.param[this.GetParamSyntax() + "CATEGORY"] = "";
            this.param[this.GetParamSyntax() + "DESC"] = "";
        }

        /// <summary>
        /// On the first call there is no table, so the empty SelectSQL query is filled for its
        /// schema; later calls add to that table.
        /// </summary>
        public virtual void AddNew()
        {
            if (this.dataSet.Tables.Count == 0)
            {
                IDbCommand command = GetCommand();
                command.Connection = this.GetConnection();
                command.Transaction = this.GetTransaction();
                command.CommandType = CommandType.Text;
                command.CommandText = SelectSQL;

                this.dataAdapter = GetAdapter();
                this.dataAdapter.SelectCommand = command;
                this.dataAdapter.Fill(this.dataSet);
            }

            // The row goes into Added state and becomes current, ready for the setters and for
            // insertion by the next Save.
            this.currentRow = dataSet.Tables[0].NewRow();
            this.dataSet.Tables[0].Rows.Add(this.currentRow);
        }

        /// <summary>
        /// Appends every REL row, so repeated calls duplicate rows; the result is true whenever the
        /// table holds any row, including older ones.
        /// </summary>
        public virtual bool LoadAll()
        {
            bool ret = false;
            IDbDataAdapter adapter = GetAdapter("SELECT * FROM CODE WHERE CATEGORY='REL';", this.GetConnectString);
            // Set after GetAdapter returns, so the fill runs with this object's transaction and
            // connection.
            adapter.SelectCommand.Transaction = this.GetTransaction();
            adapter.SelectCommand.Connection = this.GetConnection();
            adapter.Fill(this.dataSet);
            if (this.dataSet.Tables[0].Rows.Count > 0)
            {
                this.currentRow = this.dataSet.Tables[0].Rows[0];
                ret = true;
            }
            // Rewind moves the cursor to the first row not marked Deleted and prepares MoveNext.
            this.Rewind();
            return ret;
        }

        public virtual bool LoadByKey(string CODE)
        {
            bool ret = false;

            // The local dictionary hides the param field, so values set through the properties are
            // kept.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(this.GetParamSyntax() + "CODE", CODE);

            IDbCommand command = this.CreateParameters(param);
            command.Connection = this.GetConnection();
            command.Transaction = this.GetTransaction();
            command.CommandType = CommandType.Text;
            command.CommandText = "SELECT * FROM CODE WHERE CODE = " + this.GetParamSyntax() + "CODE AND CATEGORY = 'REL';";
            this.dataAdapter = GetAdapter();
            this.dataAdapter.SelectCommand = command;
            // Fill appends, so the row found by this call starts at the old row count.
            int before = this.dataSet.Tables.Count > 0 ? this.dataSet.Tables[0].Rows.Count : 0;
            this.dataAdapter.Fill(this.dataSet);
            // Holding 4 rows before the call, one match makes Count 5 and Rows[4] the found row;
            // no match leaves Count at 4 and the method returns false.
            if (this.dataSet.Tables[0].Rows.Count > before)
            {
                this.currentRow = this.dataSet.Tables[0].Rows[before];
                ret = true;
            }
            param.Clear();

            return ret;
        }

        /// <summary>
        /// Commands take their values from each row, so several edits can be batched in one Save.
        /// </summary>
        public virtual void Save()
        {
            // Commands are built only for row states that are present; Update throws if a changed
            // row has no matching command.
            bool HasInsert = false, HasUpdate = false, HasDelete = false;
            try
            {
                // Deleted rows stay in Rows until changes are accepted, so the scan finds them;
                // with no table yet, Tables[0] throws and the catch rewraps it.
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

                // A new adapter per Save, with write commands only.
                this.dataAdapter = GetAdapter();
                if (HasInsert)
                {
                    this.dataAdapter.InsertCommand = CreateInsertCommand(this.param);
                    this.dataAdapter.InsertCommand.Connection = GetConnection();
                    this.dataAdapter.InsertCommand.Transaction = GetTransaction();
                }
                if (HasUpdate)
                {
                    // The update filters on the row's original CODE.
                    this.dataAdapter.UpdateCommand = CreateUpdateCommand(ResetDictionaryNulls(param));
                    this.dataAdapter.UpdateCommand.Connection = GetConnection();
                    this.dataAdapter.UpdateCommand.Transaction = GetTransaction();
                }
                if (HasDelete)
                {
                    // Deletes by each deleted row's original CODE.
                    this.dataAdapter.DeleteCommand = CreateDeleteCommand(ResetDictionaryNulls(this.param));
                    this.dataAdapter.DeleteCommand.Connection = GetConnection();
                    this.dataAdapter.DeleteCommand.Transaction = GetTransaction();
                }

                // Rows the adapter writes successfully normally have their changes accepted, so
                // they become Unchanged and deleted rows leave the table.
                this.dataAdapter.Update(this.dataSet);
                // Not reached when Update throws, so a failed save keeps the dictionary values.
                this.InitializeParam();
            }
            catch (Exception error)
            {
                // Only the message text is kept; the original exception's type and stack trace are
                // dropped.
                throw new Exception("Error found with details: \n\t" + error.Message);
            }
        }

        #endregion

        #region Specialized Codes

        /// <summary>
        /// Reads the public connection field on every call, falling back to ActiveConnection when
        /// it is null.
        /// </summary>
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
        /// Returns whatever the public transaction field holds at the time of the call, possibly
        /// null.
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
            // A row still in Added state is removed at once and never sent to the database; a
            // loaded row is marked Deleted for the next Save.
            if (this.currentRow != null)
            {
                this.currentRow.Delete();
            }
        }

        // Gets the Row state
        public DataRowState RowState()
        {
            // Detached also stands for having no current row.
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
                    // DefaultView leaves out Deleted rows, so 6 rows with 2 deleted gives 4.
                    count = this.dataSet.Tables[0].DefaultView.Count;
                }
                return count;
            }
        }

        // Go to the beginning of the record set in the table.
        // Sets the currentRow to the first row
        public void Rewind()
        {
            // Clearing first means an empty view leaves no cursor and MoveNext returns false.
            this.currentRow = null;
            this.enumerator = null;
            if (this.dataSet.Tables[0] != null)
            {
                if (this.dataSet.Tables[0].DefaultView.Count > 0)
                {
                    this.enumerator = this.dataSet.Tables[0].DefaultView.GetEnumerator();
                    // Takes the first row here, so the next MoveNext gives the second row.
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
            // Returns false without moving when Rewind never ran or found nothing.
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
            // Rows go but the table and its columns stay, so AddNew skips the schema query
            // afterwards.
            dataSet.Clear();
            // False when no table has been created yet.
            if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0) ret = true;
            return ret;
        }

        public DataSet GetDataSet
        {
            get { return this.dataSet; }
        }
        #endregion

        #region Helper Functions

        /// <summary>
        /// The category 'REL' is fixed in the text, leaving CODE and DESC as the per-row
        /// parameters; DESC is bracketed because it is a reserved word.
        /// </summary>
        protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
        {
            IDbCommand insertCommand = this.CreateParameters(param);
            insertCommand.CommandType = CommandType.Text;
            insertCommand.CommandText = "INSERT INTO CODE(CODE, CATEGORY, [DESC]) " +
                                        "VALUES (" + this.GetParamSyntax() + "CODE, 'REL', " + this.GetParamSyntax() + "DESC);";

            // Inserted rows have only a Current version, which is the one passed here.
            this.BindToColumns(insertCommand, this.dataSet.Tables[0], DataRowVersion.Current);
            return insertCommand;
        }

        protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
        {
            IDbCommand updateCommand = this.CreateParameters(param);
            updateCommand.CommandType = CommandType.Text;
            updateCommand.CommandText = "UPDATE CODE SET CODE=" + this.GetParamSyntax() + "CODE, CATEGORY='REL', [DESC]=" + this.GetParamSyntax() + "DESC " +
                                        "WHERE CODE=" + this.GetParamSyntax() + "ORIGCODE AND CATEGORY='REL';";

            this.BindToColumns(updateCommand, this.dataSet.Tables[0], DataRowVersion.Current);
            // The name ORIGCODE must match the placeholder in the WHERE clause above; it is tied
            // to the CODE column through ColumnNames.
            this.AddOriginalParameter(updateCommand, "ORIGCODE", ColumnNames.CODE);
            return updateCommand;
        }

        protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
        {
            IDbCommand deleteCommand = this.CreateParameters(param);
            deleteCommand.CommandType = CommandType.Text;
            deleteCommand.CommandText = "DELETE FROM CODE WHERE CODE=" + this.GetParamSyntax() + "CODE AND  CATEGORY='REL';";

            // Original is passed because a row in Deleted state has no Current version to read.
            this.BindToColumns(deleteCommand, this.dataSet.Tables[0], DataRowVersion.Original);
            return deleteCommand;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns 0 on any failure, such as no current row or a DBNull ID on an unsaved row.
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

        public virtual string CODE
        {
            set
            {
                // Writing to a loaded Unchanged row marks it Modified, so Save will update it.
                this.currentRow["CODE"] = value;
                this.param[this.GetParamSyntax() + "CODE"] = value;
            }
            get
            {
                try
                {
                    // DBNull or a null current row ends in the catch and gives an empty string.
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
                    // Gives an empty string in the same cases as CODE.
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
