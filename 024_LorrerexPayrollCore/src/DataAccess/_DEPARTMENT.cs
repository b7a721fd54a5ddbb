/*
 * Wraps the department entries of the shared CODE table, the rows whose CATEGORY is 'DEP', in a
 * DataSet with a row cursor. A load or AddNew fills dataSet. The CODE, CATEGORY and DESC
 * properties edit the current row and copy the same values into param. Save then sends the pending
 * changes. Save's commands write the category into the SQL text as 'DEP' rather than taking it
 * from the row. Rewind and MoveNext walk the rows through the table's default view. Every command
 * uses GetConnection and the transaction given to the constructor.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Collections.Generic;
using Advantage.Data.Provider;
using Lorrerex.PayrollCore.Connection;
using System.Collections;

namespace Lorrerex.PayrollCore.DataAccess
{
    /// <summary>
    /// Loads never clear dataSet first, so rows from earlier loads pile up until ClearDataSet is
    /// called.
    /// </summary>
    public class _DEPARTMENT : myDBConnect
    {
        #region Variable Declaration

        /// <summary>
        /// Null unless a constructor or the caller sets it; every command here gets this value as
        /// its Transaction.
        /// </summary>
        public IDbTransaction transaction = null;
        public IDbDataAdapter dataAdapter = null;
        /// <summary>
        /// When set, GetConnection returns it instead of ActiveConnection.
        /// </summary>
        public IDbConnection connection = null;
        /// <summary>
        /// Besides the category filter, 1=0 makes this match no row, so AddNew gets the CODE
        /// table's columns with no data.
        /// </summary>
        private string SelectSQL = "SELECT * FROM CODE WHERE CATEGORY='DEP' AND 1=0";
        private DataRow currentRow = null;
        private IEnumerator enumerator = null;
        protected DataSet dataSet = new DataSet();
        /// <summary>
        /// Holds the values last written through the setters, keyed by GetParamSyntax() plus the
        /// column name.
        /// </summary>
        public Dictionary<string, object> param = new Dictionary<string, object>();

        #endregion

        #region Constructor

        //Default Constructor
        public _DEPARTMENT()
            : base()
        {
            // Seeds every key with null; InitializeParam later replaces the nulls with 0 and empty
            // strings.
            param.Add(GetParamSyntax() + "CODE", null);
            param.Add(GetParamSyntax() + "CATEGORY", null);
            param.Add(GetParamSyntax() + "DESC", null);
            param.Add(GetParamSyntax() + "ID", null);

        }
        //Overloaded constructor for existing transaction
        public _DEPARTMENT(IDbTransaction transaction)
            : this()
        {
            // The connection stays null here, so commands use ActiveConnection together with this
            // transaction.
            this.transaction = transaction;
        }
        public _DEPARTMENT(IDbTransaction transaction, IDbConnection connection)
            : this()
        {
            // Neither object is opened, committed or disposed in this class; the caller owns both.
            this.transaction = transaction;
            this.connection = connection;
        }

        #endregion

        #region Methods

        //Methods to Initialize Parameter
        public virtual void InitializeParam()
        {
            // Runs after each successful Save; ID is reset too, although no setter here writes it.
            param[GetParamSyntax() + "ID"] = 0;
            param[GetParamSyntax() + "CODE"] = "";
            param[GetParamSyntax() + "CATEGORY"] = "";
            param[GetParamSyntax() + "DESC"] = "";

        }
        //Method to add new row in the Table
        public virtual void AddNew()
        {
            // The schema is fetched only when no table exists yet; later calls add rows to the
            // existing table.
            if (dataSet.Tables.Count == 0)
            {
                IDbCommand selectCommand = GetCommand();
                selectCommand.Connection = GetConnection();
                selectCommand.CommandType = CommandType.Text;
                selectCommand.Transaction = GetTransaction();
                selectCommand.CommandText = SelectSQL;
                dataAdapter = GetAdapter();
                dataAdapter.SelectCommand = selectCommand;
                dataAdapter.Fill(dataSet);
            }
           
            // The new row becomes current, so the setters called next fill it.
            currentRow = dataSet.Tables[0].NewRow();

            // Adding the row sets its state to Added, which makes Save build the INSERT.
            dataSet.Tables[0].Rows.Add(currentRow);
        }
        /// <summary>
        /// Appends every 'DEP' row and returns true when the table holds any row afterwards,
        /// counting rows from earlier loads.
        /// </summary>
        public virtual bool LoadAll()
        {
            bool isRecordPresentInDB = false;
            // A local adapter is used here, so the dataAdapter field keeps whatever the last
            // AddNew, LoadByKey or Save left in it.
            IDbDataAdapter adapter = GetAdapter("SELECT * FROM CODE WHERE CATEGORY='DEP';", GetConnectString);
            adapter.SelectCommand.Transaction = GetTransaction();
            adapter.SelectCommand.Connection = GetConnection();
            adapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                isRecordPresentInDB = true;
            }
            // Rewind replaces the row chosen above with the first row of the default view and
            // starts the enumerator for MoveNext.
            Rewind();
            return isRecordPresentInDB;
        }
        /// <summary>
        /// Appends the 'DEP' row whose CODE matches and makes it current; when none matches it
        /// returns false and leaves currentRow unchanged.
        /// </summary>
        public virtual bool LoadByKey(string CODE, string CATEGORY)
        {
            bool isRecordPresentInDB = false;

            Dictionary<string, object> criteria = new Dictionary<string, object>();
            criteria.Add(GetParamSyntax() + "CODE", CODE);
            criteria.Add(GetParamSyntax() + "CATEGORY", CATEGORY);


            IDbCommand cmd = CreateParameters(criteria);
            cmd.Connection = GetConnection();
            cmd.Transaction = GetTransaction();
            cmd.CommandType = CommandType.Text;
            // The category is fixed in the SQL text as 'DEP'.
            cmd.CommandText = "SELECT * FROM CODE WHERE CODE = " + GetParamSyntax() + "CODE AND CATEGORY = 'DEP';";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;

            // Fill returns the number of rows it added; the next step uses that count to locate
            // them.
            int filled = dataAdapter.Fill(dataSet);

            if (filled > 0)
            {
                // The new rows sit at the end of the table. Example: 10 rows present and 1 fetched
                // give Rows.Count 11, and index 11 - 1 = 10 is the fetched row.
                currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - filled];
                isRecordPresentInDB = true;
            }
            criteria.Clear();
            return isRecordPresentInDB;
        }
        /// <summary>
        /// Matches on ID alone; this SQL has no category filter.
        /// </summary>
        public virtual bool LoadByKey(int ID)
        {
            bool isRecordPresentInDB = false;

            Dictionary<string, object> criteria = new Dictionary<string, object>();
            criteria.Add(GetParamSyntax() + "ID", ID);


            IDbCommand cmd = CreateParameters(criteria);
            cmd.Connection = GetConnection();
            cmd.Transaction = GetTransaction();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "SELECT * FROM CODE WHERE ID = " + GetParamSyntax() + "ID;";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;

            int filled = dataAdapter.Fill(dataSet);

            if (filled > 0)
            {
                currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - filled];
                isRecordPresentInDB = true;
            }
            criteria.Clear();
            return isRecordPresentInDB;
        }
        //Method to Save all changed rows into Database
        public virtual void Save()
        {
            // The flags record which row states occur, so only the commands needed are built;
            // Update throws on a row state that has no command.
            bool isNew = false, isUpdated = false, isDeleted = false;
            try
            {

                // Reading Tables[0] throws when no load or AddNew has run; that error goes out
                // through the catch below.
                if (dataSet.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in dataSet.Tables[0].Rows)
                    {
                        switch (dr.RowState)
                        {
                            case DataRowState.Added:
                                isNew = true;
                                break;
                            case DataRowState.Modified:
                                isUpdated = true;
                                break;
                            case DataRowState.Deleted:
                                isDeleted = true;
                                break;
                        }
                    }
                }

                // A fresh adapter, so no command from an earlier call is reused.
                dataAdapter = GetAdapter();

                if (isNew)
                {
                    // The INSERT takes CODE and DESC from each added row.
                    dataAdapter.InsertCommand = CreateInsertCommand(param);
                    dataAdapter.InsertCommand.Connection = GetConnection();
                    dataAdapter.InsertCommand.Transaction = GetTransaction();
                }
                if (isUpdated)
                {
                    // Matches on the original CODE of each row and writes its current CODE and DESC.
                    dataAdapter.UpdateCommand = CreateUpdateCommand(ResetDictionaryNulls(param));
                    dataAdapter.UpdateCommand.Connection = GetConnection();
                    dataAdapter.UpdateCommand.Transaction = GetTransaction();
                }
                if (isDeleted)
                {
                    // Deletes each deleted row by its original CODE.
                    dataAdapter.DeleteCommand = CreateDeleteCommand(ResetDictionaryNulls(param));
                    dataAdapter.DeleteCommand.Connection = GetConnection();
                    dataAdapter.DeleteCommand.Transaction = GetTransaction();
                }
                // Writes the table Fill created, through the default table mapping; each row that
                // succeeds returns to Unchanged.
                dataAdapter.Update(dataSet);
                // Reached only when Update succeeds, so after a failure param keeps its values.
                InitializeParam();
            }
            catch(Exception Ex)
            {
                // The caller gets a plain Exception carrying the original message; the original
                // exception object is not attached.
                throw new Exception("Error found with details: \n\t"
                                           + Ex.Message);
            }
        }
        public IDbConnection GetConnection()
        {
            // A connection given to the constructor takes priority over the inherited
            // ActiveConnection.
            if (connection != null)
                return connection;
            else
                return ActiveConnection;
        }
        public IDbTransaction GetTransaction()
        {
            // May be null, and then commands run outside any transaction.
            return transaction;
        }
        //Method to DELETE the current row
        public virtual void DeleteCurrentRow()
        {
            // Does nothing when no row is current; a loaded row is marked Deleted until Save,
            // while an Added row leaves the table at once.
            if (currentRow != null)
            {
                currentRow.Delete();
            }
        }
        //Method to Get the Status of the Current DataRow
        public DataRowState RowState()
        {
            // Returns Detached when no row is current or the current row has been removed from the
            // table.
            if (dataSet.Tables[0] != null && currentRow != null)
            {
                return currentRow.RowState;
            }
            else
            {
                return DataRowState.Detached;
            }
        }
        //Method to Get the Total Count of Rows
        public int RowCount { get { int rowCount = 0; if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null) { rowCount = dataSet.Tables[0].DefaultView.Count; } return rowCount; } }

        // Method to Init the enumerator
        public void Rewind()
        {
            // The cursor is cleared first, so an empty view leaves no current row and MoveNext
            // returns false.
            currentRow = null;
            enumerator = null;
            // Tables[0] is read directly, so a table must exist from a load or AddNew.
            if (dataSet.Tables[0] != null)
            {
                // The default view leaves out Deleted rows, so iteration skips them.
                if (dataSet.Tables[0].DefaultView.Count > 0)
                {
                    enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
                    // The first MoveNext places the enumerator on the first row; the MoveNext
                    // method below continues from the second.
                    enumerator.MoveNext();
                    DataRowView dataRowView = enumerator.Current as DataRowView;
                    currentRow = dataRowView.Row;
                }
            }
        }
        //Method to move the enumerator forward
        public bool MoveNext()
        {
            bool moveToNextRow = false;
            // Stays on the same row and returns false at the end of the view or before any Rewind.
            if (enumerator != null && enumerator.MoveNext())
            {
                DataRowView dataRowView = enumerator.Current as DataRowView;
                currentRow = dataRowView.Row;
                moveToNextRow = true;
            }
            return moveToNextRow;
        }
        //Method used to Clear the Dataset
        public bool ClearDataSet()
        {
            bool isCleared = false;
            // Removes rows without marking them Deleted, so a following Save sends no DELETE for
            // them.
            dataSet.Clear();
            // False when no table was ever filled, even though no rows remain.
            if ((dataSet.Tables.Count > 0 && dataSet.Tables[0] != null) && dataSet.Tables[0].Rows.Count == 0)
                isCleared = true;
            return isCleared;
        }
        public DataSet GetDataSet
        {
            // Returns the DataSet itself, so edits made through it are what Save sends.
            get { return dataSet; }
        }
        protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
        {
            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            // DESC is bracketed because it is an SQL keyword; CATEGORY is written as 'DEP'
            // whatever value the row's CATEGORY holds.
            cmd.CommandText = "INSERT INTO CODE (CODE, CATEGORY, [DESC]) VALUES (" +
                                GetParamSyntax() + "CODE, 'DEP', " +
                                GetParamSyntax() + "DESC);";
            // Current is used because an Added row has only current values and no Original
            // version.
            BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Current);
            return cmd;
        }
        protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
        {
            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            // CATEGORY is set to 'DEP' on every update, and the WHERE uses its own OLDCODE
            // placeholder, so a row's CODE can be changed.
            cmd.CommandText = "UPDATE CODE SET CODE=" + GetParamSyntax() + "CODE, CATEGORY='DEP', " +
                                        "[DESC]=" + GetParamSyntax() + "DESC " +
                                        "WHERE CODE=" + GetParamSyntax() + "OLDCODE AND CATEGORY='DEP'";
            BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Current);
            // The name OLDCODE must match the placeholder in the WHERE clause above.
            AddOriginalParameter(cmd, "OLDCODE", ColumnNames.CODE);
            return cmd;
        }
        protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
        {
            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            // CATEGORY='DEP' keeps the delete from reaching rows of other categories that share a
            // CODE.
            cmd.CommandText = "DELETE FROM CODE WHERE CODE=" + GetParamSyntax() + "CODE AND " +
                                " CATEGORY='DEP';";
            // Original is used because a Deleted row keeps only its Original values; reading
            // Current from it throws.
            BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Original);
            return cmd;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// There is no setter, so ID comes only from loaded rows; the getter returns 0 when no row
        /// is current or the value is not an int.
        /// </summary>
        public virtual int ID
        {
            get
            {
                try
                {
                    return (int)currentRow["ID"];
                }
                catch
                {
                    return 0;
                }
            }
        }
        
        public virtual string CODE
        {
            get
            {
                try
                {
                    // Any failure, such as a DBNull value or no current row, is caught and gives
                    // an empty string.
                    return (string)currentRow["CODE"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                // The row is written first; with no current row this throws before param changes.
                currentRow["CODE"] = value;
                param[GetParamSyntax() + "CODE"] = value;
            }
        }
        
        public virtual string CATEGORY
        {
            get
            {
                try
                {
                    return (string)currentRow["CATEGORY"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                // Changes the row and param, but Save's SQL still writes 'DEP' as the category.
                currentRow["CATEGORY"] = value;
                param[GetParamSyntax() + "CATEGORY"] = value;
            }
        }
        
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
                param[GetParamSyntax() + "DESC"] = value;
            }
        }

        #endregion

        #region Column Names
        /// <summary>
        /// Column names as constants, matching the strings the properties and SQL use.
        /// </summary>
        public class ColumnNames
        {
            public const string ID = "ID";
            public const string CODE = "CODE";
            public const string CATEGORY = "CATEGORY";
            public const string DESC = "DESC";
        }
        #endregion


    }

}
