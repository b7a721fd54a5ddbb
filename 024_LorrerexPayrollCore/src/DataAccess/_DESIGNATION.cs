/*
 * Wraps the designation entries of the shared CODE table, the rows whose CATEGORY is 'OCU', in a
 * DataSet with a row cursor. A load or AddNew fills dataSet, and the CODE and DESC properties edit
 * the current row and copy the same values into param. Save builds each command it needs and then
 * binds it to the table's columns before calling Update. Its UPDATE and DELETE match by CODE with
 * the category fixed to 'OCU' in the SQL. Rewind and MoveNext walk the rows through the default
 * view. Commands run on GetConnection with the constructor's transaction.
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
    /// Loads never clear dataSet first; rows stay until ClearDataSet is called.
    /// </summary>
    public class _DESIGNATION : myDBConnect
    {
        #region Variable Declaration

        /// <summary>
        /// Null unless a constructor or the caller sets it; every command here receives this value
        /// as its Transaction.
        /// </summary>
        public IDbTransaction transaction = null;
        public IDbDataAdapter dataAdapter = null;
        /// <summary>
        /// When set, GetConnection returns it instead of ActiveConnection.
        /// </summary>
        public IDbConnection connection = null;
        /// <summary>
        /// The 1=0 condition matches no row, so AddNew receives the CODE table's columns without
        /// data.
        /// </summary>
        private string SelectSQL = "SELECT * FROM CODE WHERE CATEGORY='OCU' AND 1=0";
        private DataRow currentRow = null;
        private IEnumerator enumerator = null;
        protected DataSet dataSet = new DataSet();
        /// <summary>
        /// Holds the values last written by the setters, keyed by GetParamSyntax() plus the column
        /// name.
        /// </summary>
        public Dictionary<string, object> param = new Dictionary<string, object>();

        #endregion

        #region Constructor

        //Default Constructor
        public _DESIGNATION()
            : base()
        {
            param.Add(GetParamSyntax() + "CODE", null);
            param.Add(GetParamSyntax() + "CATEGORY", null);
            param.Add(GetParamSyntax() + "DESC", null);
            // Every key is seeded with null; InitializeParam later turns the nulls into 0 and
            // empty strings.
            param.Add(GetParamSyntax() + "ID", null);
            
        }
        //Overloaded constructor for existing transaction
        public _DESIGNATION(IDbTransaction transaction)
            : this()
        {
            // The connection stays null, so commands use ActiveConnection with this transaction.
            this.transaction = transaction;
        }
        public _DESIGNATION(IDbTransaction transaction, IDbConnection connection)
            : this()
        {   
            // Neither object is opened, committed or disposed here; the caller owns both.
            this.transaction = transaction;
            this.connection = connection;
        }
        
        #endregion

        #region Methods

        //Methods to Initialize Parameter
        public virtual void InitializeParam()
        {
            // Runs after each successful Save; CATEGORY and ID are reset too, although no setter
            // in this class writes them.
            param[GetParamSyntax() + "ID"] = 0;
            param[GetParamSyntax() + "CODE"] = "";
            param[GetParamSyntax() + "CATEGORY"] = "";
            param[GetParamSyntax() + "DESC"] = "";
            
        }
        //Method to add new row in the Table
        public virtual void AddNew()
        {
            // The schema is fetched only while no table exists.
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

            // Rows.Add marks the row Added, which Save turns into an INSERT.
            dataSet.Tables[0].Rows.Add(currentRow);
        }
        /// <summary>
        /// Returns true when the table holds any row afterwards, including rows from earlier loads.
        /// </summary>
        public virtual bool LoadAll()
        {
            bool isRecordPresentInDB = false;
            // A local adapter is used here, so the dataAdapter field is left as the last AddNew,
            // LoadByKey or Save set it.
            IDbDataAdapter adapter =GetAdapter("SELECT * FROM CODE WHERE CATEGORY='OCU';", GetConnectString);
            adapter.SelectCommand.Transaction = GetTransaction();
            adapter.SelectCommand.Connection = GetConnection();
            adapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                isRecordPresentInDB = true;
            }
            // Rewind makes the first row of the default view current and starts the enumerator.
            Rewind();
            return isRecordPresentInDB;
        }
        /// <summary>
        /// Appends the 'OCU' row whose CODE matches and makes it current; when none is found it
        /// returns false and leaves currentRow unchanged.
        /// </summary>
        public virtual bool LoadByKey( string CODE)
        {
            bool isRecordPresentInDB = false;

            Dictionary<string, object> criteria = new Dictionary<string, object>();
            criteria.Add(GetParamSyntax() + "CODE", CODE);


            IDbCommand cmd = CreateParameters(criteria);       
            cmd.Connection = GetConnection();
            cmd.Transaction = GetTransaction();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText ="SELECT * FROM CODE WHERE CODE = " + GetParamSyntax() + "CODE AND CATEGORY = 'OCU';";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;

            // The row count is taken before Fill, so the first fetched row can be found even when
            // no table existed yet: then rowsBefore is 0 and Rows[0] is the first fetched row.
            // Example: 5 rows before and 1 fetched make Rows[5] current.
            int rowsBefore = dataSet.Tables.Count > 0 ? dataSet.Tables[0].Rows.Count : 0;
            dataAdapter.Fill(dataSet);

            // A larger count means Fill added rows; otherwise nothing matched.
            if (dataSet.Tables[0].Rows.Count > rowsBefore)
            {
                currentRow = dataSet.Tables[0].Rows[rowsBefore];
                isRecordPresentInDB = true;
            }
            criteria.Clear();
            return isRecordPresentInDB;
        }
        /// <summary>
        /// Matches on ID alone; this SQL has no category filter.
        /// </summary>
        public virtual bool LoadByKey( int ID)
        {
            bool isRecordPresentInDB = false;

            Dictionary<string, object> criteria = new Dictionary<string, object>();
            criteria.Add(GetParamSyntax() + "ID", ID);


            IDbCommand cmd = CreateParameters(criteria);   
            cmd.Connection = GetConnection();
            cmd.Transaction = GetTransaction();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText ="SELECT * FROM CODE WHERE ID = " + GetParamSyntax() + "ID;";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;

            int rowsBefore = dataSet.Tables.Count > 0 ? dataSet.Tables[0].Rows.Count : 0;
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > rowsBefore)
            {
                currentRow = dataSet.Tables[0].Rows[rowsBefore];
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
            bool isNew = false,isUpdated = false,isDeleted = false;
            try
            {

                // Tables[0] throws when no load or AddNew has run; the catch below turns that
                // error into a plain Exception.
                if (dataSet.Tables[0].Rows.Count > 0 )
                {   
                    foreach(DataRow dr in dataSet.Tables[0].Rows)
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

                // A fresh adapter, so commands from earlier calls are not reused.
                dataAdapter = GetAdapter();

                if (isNew)
                {
                    // Each insert takes its CODE and DESC values from its own added row.
                    dataAdapter.InsertCommand = CreateInsertCommand(param);
                    BindToColumns(dataAdapter.InsertCommand, dataSet.Tables[0], DataRowVersion.Current);
                    dataAdapter.InsertCommand.Connection = GetConnection();
                    dataAdapter.InsertCommand.Transaction = GetTransaction();
                }
                if (isUpdated)
                {
                    // Matches on the original CODE of each row and writes its current CODE and DESC.
                    dataAdapter.UpdateCommand = CreateUpdateCommand(ResetDictionaryNulls(param));
                    // The binding happens after CreateUpdateCommand has already added OLDCODE, so
                    // that parameter is in place before the others are bound.
                    BindToColumns(dataAdapter.UpdateCommand, dataSet.Tables[0], DataRowVersion.Current);
                    dataAdapter.UpdateCommand.Connection = GetConnection();
                    dataAdapter.UpdateCommand.Transaction = GetTransaction();
                }
                if (isDeleted)
                {
                    // The row to delete is chosen by the original CODE of each deleted row.
                    dataAdapter.DeleteCommand = CreateDeleteCommand(ResetDictionaryNulls(param));
                    BindToColumns(dataAdapter.DeleteCommand, dataSet.Tables[0], DataRowVersion.Original);
                    dataAdapter.DeleteCommand.Connection = GetConnection();
                    dataAdapter.DeleteCommand.Transaction = GetTransaction();
                }
                // Writes the table Fill created, through the default table mapping; each row that
                // succeeds returns to Unchanged.
                dataAdapter.Update(dataSet);
                // Reached only when Update succeeds, so param keeps its values after a failure.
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
            // A connection from the constructor takes priority over the inherited
            // ActiveConnection.
            if (connection != null)
                return connection;
            else
                return ActiveConnection;
        }
        public IDbTransaction GetTransaction()
        {
            // May be null, and then commands run without a transaction.
            return transaction;
        }
        //Method to DELETE the current row
        public virtual void DeleteCurrentRow()
        {
            // Does nothing when no row is current; a loaded row is marked Deleted until Save,
            // while an Added row is removed at once.
            if (currentRow != null)
            {
                currentRow.Delete();
            }
        }
        //Method to Get the Status of the Current DataRow
        public DataRowState RowState()
        {
            // Returns Detached when no row is current or the current row has left the table.
            if (dataSet.Tables[0] != null && currentRow != null)
            {
                return currentRow.RowState;
            }
            else
            {
                return  DataRowState.Detached;
            }
        }
        //Method to Get the Total Count of Rows
        public int RowCount{ get { int rowCount = 0; if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null) {rowCount = dataSet.Tables[0].DefaultView.Count;} return rowCount;}}
        
        // Method to Init the enumerator
        public void Rewind ()
        {
            // The cursor is cleared first, so an empty view leaves no current row and MoveNext
            // returns false.
            currentRow = null;
            enumerator = null;
            // Tables[0] is read directly, so a table must already exist.
            if (dataSet.Tables[0] != null)
            {
                // The default view leaves out Deleted rows, so they are skipped.
                if (dataSet.Tables[0].DefaultView.Count > 0)
                {
                    enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
                    // This first MoveNext makes the first row current; the MoveNext method then
                    // continues from the second.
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
            // Returns false and stays on the same row at the end of the view or before any Rewind.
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
            // Rows are dropped, not marked Deleted, so a following Save sends nothing for them.
            dataSet.Clear();
            // False when no table was ever filled, even though no rows remain.
            if ((dataSet.Tables.Count > 0 && dataSet.Tables[0] != null) && dataSet.Tables[0].Rows.Count == 0)
                isCleared = true;
            return isCleared;
        }
        public DataSet GetDataSet
        {
            get { return dataSet; }set { }
        }
        protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
        {
            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            // DESC is bracketed because it is an SQL keyword; the category is fixed as 'OCU'.
            cmd.CommandText = "INSERT INTO CODE (CODE, CATEGORY, [DESC]) VALUES (" +
                                GetParamSyntax() + "CODE, 'OCU', " +
                                GetParamSyntax() + "DESC);";
            return cmd;
        }
        protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
        {
            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            // The WHERE uses its own OLDCODE placeholder, so a row can be saved under a new CODE.
            cmd.CommandText = "UPDATE CODE SET CODE=" + GetParamSyntax() + "CODE, CATEGORY='OCU', " + 
                                        "[DESC]=" + GetParamSyntax() + "DESC " +
                                        "WHERE CODE=" + GetParamSyntax() + "OLDCODE AND CATEGORY='OCU';";
            // The name OLDCODE must match the placeholder in the WHERE clause above.
            AddOriginalParameter(cmd, "OLDCODE", ColumnNames.CODE);
            return cmd;
        }
        protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
        {
            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            // CATEGORY='OCU' limits the delete to designation rows, even if another category uses
            // the same CODE.
            cmd.CommandText = "DELETE FROM CODE WHERE CODE=" + GetParamSyntax() + "CODE AND " +
                                " CATEGORY='OCU';";
            return cmd;
        }
        #endregion

        #region Public Properties
        
        /// <summary>
        /// There is no setter, so ID comes only from loaded rows; a missing row or non-int value
        /// gives 0.
        /// </summary>
        public virtual int ID
        {
            get 
            {  
                try
                {
                    return  (int)currentRow["ID"]; 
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
                    return  (string)currentRow["CODE"]; 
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
        
        public virtual string DESC
        {
            get 
            {  
                try
                {
                    return  (string)currentRow["DESC"]; 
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
            
            public const string CODE = "CODE"; 
            public const string DESC = "DESC"; 
            public const string ID = "ID"; 
        }
        #endregion

    
    }

}
