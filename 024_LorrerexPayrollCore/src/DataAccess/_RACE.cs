/*
 * Reads and writes the rows of the shared CODE table whose CATEGORY is 'RAC', keeping them in one
 * DataSet table with a cursor row. Loads and AddNew append to dataSet.Tables[0] and move
 * currentRow, the properties read and write that row, and Rewind and MoveNext walk the default
 * view. Save checks which row states are pending, builds only the matching commands, and sends the
 * whole DataSet through the adapter's Update. Unlike Save in the qualification class, the
 * Create*Command helpers here bind each command to the table themselves, so Save only sets
 * connection and transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Lorrerex.PayrollCore.DataAccess
{
    public class _RACE : Lorrerex.PayrollCore.Connection.myDBConnect
    {
        /// <summary>
        /// Given by the constructors and handed to every command through GetTransaction; null when
        /// the parameterless constructor is used.
        /// </summary>
        private IDbTransaction transaction;
        /// <summary>
        /// Replaced by AddNew, LoadByKey and Save; only the last adapter built is kept.
        /// </summary>
        private IDbDataAdapter dataAdapter;
        /// <summary>
        /// Takes precedence over ActiveConnection in GetConnection whenever it is non-null.
        /// </summary>
        private IDbConnection connection;

        /// <summary>
        /// The row the ID, CODE and DESC properties act on; the setters throw while it is null.
        /// </summary>
        private DataRow currentRow = null;
        /// <summary>
        /// Enumerator over DefaultView that Rewind creates and MoveNext advances.
        /// </summary>
        private System.Collections.IEnumerator enumerator = null;

        /// <summary>
        /// 1=0 never holds, so Fill gives the CODE columns with no rows; AddNew uses it to build
        /// the table.
        /// </summary>
        private string SelectSQL = "SELECT * FROM CODE WHERE CATEGORY='RAC' AND 1=0";

        /// <summary>
        /// All loads share Tables[0] of this DataSet, and Save writes every pending row in it.
        /// </summary>
        protected DataSet dataSet = new DataSet();

        /// <summary>
        /// The properties keep CODE and DESC here as well as in the current row.
        /// </summary>
        public Dictionary<string, object> param = new Dictionary<string, object>();

        public class ColumnNames
        {
            public const string CODE = "CODE";
            public const string DESC = "DESC";
            public const string ID = "ID";
        }

        /// <summary>
        /// Each key is added once, since Dictionary.Add throws on a duplicate; later code only
        /// assigns through the indexer.
        /// </summary>
        public _RACE()
        {
            this.param.Add(this.GetParamSyntax() + "CODE", null);
            this.param.Add(this.GetParamSyntax() + "CATEGORY", null);
            this.param.Add(this.GetParamSyntax() + "DESC", null);
            this.param.Add(this.GetParamSyntax() + "ID", null);
        }

        /// <summary>
        /// With no connection given, GetConnection falls back to ActiveConnection.
        /// </summary>
        public _RACE(IDbTransaction transaction)
            : this()
        {
            this.transaction = transaction;
        }

        /// <summary>
        /// Lets this object run its commands on a connection and transaction owned by the caller.
        /// </summary>
        public _RACE(IDbTransaction transaction, IDbConnection connection)
            : this()
        {
            this.transaction = transaction;
            this.connection = connection;
        }

        #region Default Procedures

        /// <summary>
        /// Sets 0 and empty strings instead of null; Save calls it only after Update succeeds.
        /// </summary>
        public virtual void InitializeParam()
        {
            this.param[this.GetParamSyntax() + "CODE"] = "";
            this.param[this.GetParamSyntax() + "ID"] = 0;
            this.param[this.GetParamSyntax() + "CATEGORY"] = "";
            this.param[this.GetParamSyntax() + "DESC"] = "";
        }

        /// <summary>
        /// The table is built on first use from the empty SelectSQL query; later calls add to that
        /// same table.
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

            // The new row is added in Added state and becomes current, so the property setters
            // fill it and the next Save inserts it.
            this.currentRow = dataSet.Tables[0].NewRow();
            this.dataSet.Tables[0].Rows.Add(this.currentRow);
        }

        /// <summary>
        /// Appends all RAC rows, so a second call duplicates them; the result is true if the table
        /// holds any row, even rows from earlier calls.
        /// </summary>
        public virtual bool LoadAll()
        {
            bool ret = false;
            IDbDataAdapter adapter = GetAdapter("SELECT * FROM CODE WHERE CATEGORY='RAC';", this.GetConnectString);
            // Assigned after GetAdapter returns, so this transaction and connection are the ones
            // used by the fill.
            adapter.SelectCommand.Transaction = this.GetTransaction();
            adapter.SelectCommand.Connection = this.GetConnection();
            adapter.Fill(this.dataSet);
            if (this.dataSet.Tables[0].Rows.Count > 0)
            {
                this.currentRow = this.dataSet.Tables[0].Rows[0];
                ret = true;
            }
            // Rewind moves the cursor to the first row not marked Deleted and sets up MoveNext.
            this.Rewind();
            return ret;
        }

        public virtual bool LoadByKey(string CODE)
        {
            bool ret = false;

            // The local dictionary hides the param field, so the lookup does not disturb values
            // set through the properties.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(this.GetParamSyntax() + "CODE", CODE);

            IDbCommand command = this.CreateParameters(param);
            command.Connection = this.GetConnection();
            command.Transaction = this.GetTransaction();
            command.CommandType = CommandType.Text;
            command.CommandText = "SELECT * FROM CODE WHERE CODE = " + this.GetParamSyntax() + "CODE AND CATEGORY = 'RAC';";
            this.dataAdapter = GetAdapter();
            this.dataAdapter.SelectCommand = command;
            // Fill appends, so the row found by this call starts at the old row count.
            int before = this.dataSet.Tables.Count > 0 ? this.dataSet.Tables[0].Rows.Count : 0;
            this.dataAdapter.Fill(this.dataSet);
            // With 2 rows held before the call, one match makes Count 3 and Rows[2] the found row;
            // no match leaves Count at 2 and the method returns false.
            if (this.dataSet.Tables[0].Rows.Count > before)
            {
                this.currentRow = this.dataSet.Tables[0].Rows[before];
                ret = true;
            }
            param.Clear();

            return ret;
        }

        /// <summary>
        /// The commands take their values from each pending row.
        /// </summary>
        public virtual void Save()
        {
            // Only commands for row states that are present get built; Update throws if it meets a
            // changed row whose command is missing.
            bool HasInsert = false, HasUpdate = false, HasDelete = false;
            try
            {
                // Rows includes rows marked Deleted until changes are accepted; with no table yet,
                // indexing Tables[0] throws and the catch rewraps it.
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

                // A fresh adapter per Save, carrying only write commands.
                this.dataAdapter = GetAdapter();
                if (HasInsert)
                {
                    this.dataAdapter.InsertCommand = CreateInsertCommand(this.param);
                    this.dataAdapter.InsertCommand.Connection = GetConnection();
                    this.dataAdapter.InsertCommand.Transaction = GetTransaction();
                }
                if (HasUpdate)
                {
                    // Matching on the original CODE lets a changed code be updated.
                    this.dataAdapter.UpdateCommand = CreateUpdateCommand(ResetDictionaryNulls(param));
                    this.dataAdapter.UpdateCommand.Connection = GetConnection();
                    this.dataAdapter.UpdateCommand.Transaction = GetTransaction();
                }
                if (HasDelete)
                {
                    // Deletion uses the deleted row's own original CODE.
                    this.dataAdapter.DeleteCommand = CreateDeleteCommand(ResetDictionaryNulls(this.param));
                    this.dataAdapter.DeleteCommand.Connection = GetConnection();
                    this.dataAdapter.DeleteCommand.Transaction = GetTransaction();
                }

                // Rows written successfully normally have their changes accepted, so they turn
                // Unchanged and deleted rows drop out of the table.
                this.dataAdapter.Update(this.dataSet);
                // Skipped when Update throws, so the dictionary keeps its values after a failure.
                this.InitializeParam();
            }
            catch (Exception error)
            {
                // The new exception carries only the message text, not the original type or stack
                // trace.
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
        /// Null unless a transaction was passed to a constructor.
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
            // A row still in Added state is removed outright and never reaches the database; a
            // loaded row is only marked Deleted until Save.
            if (this.currentRow != null)
            {
                this.currentRow.Delete();
            }
        }

        // Gets the Row state
        public DataRowState RowState()
        {
            // Detached is returned both when no row is current and when the current row was a new
            // row removed by DeleteCurrentRow.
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
                    // DefaultView hides Deleted rows, so this can be lower than Rows.Count; 5 rows
                    // with 1 deleted gives 4.
                    count = this.dataSet.Tables[0].DefaultView.Count;
                }
                return count;
            }
        }

        // Go to the beginning of the record set in the table.
        // Sets the currentRow to the first row
        public void Rewind()
        {
            // Clearing first means an empty view leaves currentRow null and MoveNext returns
            // false.
            this.currentRow = null;
            this.enumerator = null;
            if (this.dataSet.Tables[0] != null)
            {
                if (this.dataSet.Tables[0].DefaultView.Count > 0)
                {
                    this.enumerator = this.dataSet.Tables[0].DefaultView.GetEnumerator();
                    // The first row is taken here, so the first MoveNext afterwards lands on the
                    // second row.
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
            // False without moving when Rewind never ran or the view was empty.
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
            // Rows are removed but the table and its columns remain, so AddNew does not refetch
            // the schema.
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
        /// The category 'RAC' is fixed in the text; CODE and DESC are the only row values, and DESC
        /// is bracketed as a reserved word.
        /// </summary>
        protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
        {
            IDbCommand insertCommand = this.CreateParameters(param);
            // Bound with the Current version, the only one a newly added row has.
            this.BindToColumns(insertCommand, this.dataSet.Tables[0], DataRowVersion.Current);
            insertCommand.CommandType = CommandType.Text;
            insertCommand.CommandText = "INSERT INTO CODE(CODE, CATEGORY, [DESC]) " +
                                        "VALUES (" + this.GetParamSyntax() + "CODE, 'RAC', " + this.GetParamSyntax() + "DESC);";

            return insertCommand;
        }

        protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
        {
            IDbCommand updateCommand = this.CreateParameters(param);
            this.BindToColumns(updateCommand, this.dataSet.Tables[0], DataRowVersion.Current);
            // ORIGINAL_CODE matches the placeholder in the WHERE clause built next, tied to the
            // CODE column.
            this.AddOriginalParameter(updateCommand, "ORIGINAL_CODE", "CODE");
            updateCommand.CommandType = CommandType.Text;
            updateCommand.CommandText = "UPDATE CODE SET CODE=" + this.GetParamSyntax() + "CODE, CATEGORY='RAC', [DESC]=" + this.GetParamSyntax() + "DESC " +
                                        "WHERE CODE=" + this.GetParamSyntax() + "ORIGINAL_CODE AND CATEGORY='RAC';";

            return updateCommand;
        }

        protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
        {
            IDbCommand deleteCommand = this.CreateParameters(param);
            // Original is used because a row in Deleted state has no Current version.
            this.BindToColumns(deleteCommand, this.dataSet.Tables[0], DataRowVersion.Original);
            deleteCommand.CommandType = CommandType.Text;
            deleteCommand.CommandText = "DELETE FROM CODE WHERE CODE=" + this.GetParamSyntax() + "CODE AND  CATEGORY='RAC';";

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
                // Writing to a loaded Unchanged row makes it Modified, which Save then updates.
                this.currentRow["CODE"] = value;
                this.param[this.GetParamSyntax() + "CODE"] = value;
            }
            get
            {
                try
                {
                    // A DBNull value or a null current row lands in the catch and gives an empty
                    // string.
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
                    // Falls back to an empty string in the same cases as CODE.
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
