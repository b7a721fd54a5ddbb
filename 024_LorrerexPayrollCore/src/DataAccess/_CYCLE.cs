/*
 * Wraps the CYCLE table in a one-table DataSet with a row cursor. A load or AddNew fills dataSet,
 * the properties read and write the current row, and Save sends the pending changes back. Each
 * property setter writes both the current row and the matching entry in param. Save builds its
 * INSERT, UPDATE and DELETE commands from param, then resets it with InitializeParam. Rewind and
 * MoveNext walk the rows through the table's default view. Every command uses the connection from
 * GetConnection and the optional transaction from the constructor, so several of these objects can
 * share one transaction.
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
    /// Loads never clear dataSet first, so rows from earlier loads stay until ClearDataSet is
    /// called.
    /// </summary>
    public class _CYCLE : myDBConnect
    {
        #region Variable Declaration

        /// <summary>
        /// Null unless set through the two-argument constructor or directly; every command built
        /// here gets this value as its Transaction.
        /// </summary>
        public IDbTransaction transaction = null;
        public IDbDataAdapter dataAdapter = null;
        /// <summary>
        /// When set, it is used instead of ActiveConnection for every command (see GetConnection).
        /// </summary>
        public IDbConnection connection = null;
        /// <summary>
        /// The 1=0 condition matches no row, so AddNew's Fill brings the CYCLE columns into dataSet
        /// without any data.
        /// </summary>
        private string SelectSQL = "SELECT * FROM CYCLE WHERE 1=0";
        /// <summary>
        /// The row the properties read and write; null until a load, AddNew or Rewind finds a row.
        /// </summary>
        private DataRow currentRow = null;
        /// <summary>
        /// Enumerator over the default view, started by Rewind and advanced by MoveNext.
        /// </summary>
        private IEnumerator enumerator = null;
        protected DataSet dataSet = new DataSet();
        /// <summary>
        /// Holds the value last written through each property setter, keyed by GetParamSyntax()
        /// plus the column name; Save passes it to the command builders.
        /// </summary>
        public Dictionary<string, object> param = new Dictionary<string, object>();

        #endregion

        #region Constructor

        //Default Constructor
        public _CYCLE()
            : base()
        {
            // Seeds one entry per column with null, so the command builders find every key;
            // InitializeParam later replaces the nulls with 0 and empty strings.
            param.Add(GetParamSyntax() + "ID", null);
            param.Add(GetParamSyntax() + "PERIOD", null);
            param.Add(GetParamSyntax() + "CYCLE", null);
            param.Add(GetParamSyntax() + "FLAG", null);
            param.Add(GetParamSyntax() + "DEDUCT_FUND", null);

        }
        //Overloaded constructor for existing transaction
        public _CYCLE(IDbConnection connection, IDbTransaction transaction)
            : this()
        {
            // Both are kept as given; nothing in this class opens, commits or disposes them, so
            // the caller owns their lifetime.
            this.transaction = transaction;
            this.connection = connection;
        }

        #endregion

        #region Methods

        //Methods to Initialize Parameter
        public virtual void InitializeParam()
        {
            // Runs after each successful Save, so values from saved rows don't carry into the next
            // commands; ID goes back to 0.
            param[GetParamSyntax() + "ID"] = 0;
            param[GetParamSyntax() + "PERIOD"] = "";
            param[GetParamSyntax() + "CYCLE"] = "";
            param[GetParamSyntax() + "FLAG"] = "";
            param[GetParamSyntax() + "DEDUCT_FUND"] = "";

        }
        //Method to add new row in the Table
        public virtual void AddNew()
        {
            // The schema is fetched only once: after any load or AddNew has created a table, new
            // rows go straight into it.
            if (dataSet.Tables.Count == 0)
            {
                IDbCommand selectCommand = GetCommand();
                selectCommand.Connection = GetConnection();
                selectCommand.CommandType = CommandType.Text;
                selectCommand.Transaction = GetTransaction();
                selectCommand.CommandText = SelectSQL;
                dataAdapter = GetAdapter();
                dataAdapter.SelectCommand = selectCommand;
                // Because SelectSQL matches no row, this creates Tables[0] with the CYCLE columns
                // and zero rows.
                dataAdapter.Fill(dataSet);
            }
           
            // The new row becomes current, so the property setters called next fill it.
            currentRow = dataSet.Tables[0].NewRow();

            // Rows.Add sets RowState to Added, and that state is what makes Save build an INSERT.
            dataSet.Tables[0].Rows.Add(currentRow);
        }
        /// <summary>
        /// Returns true when the table holds any row after the fill, including rows left from
        /// earlier loads, not only rows just fetched.
        /// </summary>
        public virtual bool LoadAll()
        {
            bool isRecordPresentInDB = false;
            // Unlike the other loads, this one builds its adapter from CONNECTSTRING, so its
            // command is then pointed at GetConnection before the transaction is attached.
            dataAdapter = GetAdapter("SELECT * FROM CYCLE;", CONNECTSTRING);
            dataAdapter.SelectCommand.Connection = GetConnection();
            dataAdapter.SelectCommand.Transaction = GetTransaction();
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                isRecordPresentInDB = true;
            }
            // Rewind replaces the currentRow chosen above with the first row of the default view
            // and starts the enumerator, so MoveNext goes on from there.
            Rewind();
            return isRecordPresentInDB;
        }
        /// <summary>
        /// Appends the rows whose PERIOD equals the argument and makes the first of them current;
        /// when none match it returns false and leaves currentRow as it was.
        /// </summary>
        public virtual bool LoadByKey(string PERIOD)
        {
            bool isRecordPresentInDB = false;

            Dictionary<string, object> criteria = new Dictionary<string, object>();
            criteria.Add(GetParamSyntax() + "PERIOD", PERIOD);


            IDbCommand cmd = CreateParameters(criteria);
            cmd.Connection = GetConnection();
            cmd.CommandType = CommandType.Text;
            // The placeholder is built with the same GetParamSyntax prefix as the criteria key, so
            // the two names agree.
            cmd.CommandText = "SELECT * FROM CYCLE WHERE PERIOD = " + GetParamSyntax() + "PERIOD;";
            cmd.Transaction = GetTransaction();

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;

            // Fill returns how many rows it added; the next step uses that count to find those
            // rows at the end of the table.
            int rowsFetched = dataAdapter.Fill(dataSet);

            if (rowsFetched > 0)
            {
                // Fill adds the new rows after the existing ones, so they are the last rowsFetched
                // rows. Example: 4 rows already loaded and 2 fetched give Rows.Count 6, and index
                // 6 - 2 = 4 is the first new row.
                currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - rowsFetched];
                isRecordPresentInDB = true;
            }
            criteria.Clear();
            return isRecordPresentInDB;
        }
        /// <summary>
        /// Works like the one-key overload but needs both PERIOD and CYCLE to match.
        /// </summary>
        public virtual bool LoadByKey(string PERIOD, string CYCLE)
        {
            bool isRecordPresentInDB = false;

            Dictionary<string, object> criteria = new Dictionary<string, object>();
            criteria.Add(GetParamSyntax() + "PERIOD", PERIOD);
            criteria.Add(GetParamSyntax() + "CYCLE", CYCLE);


            IDbCommand cmd = CreateParameters(criteria);
            cmd.Connection = GetConnection();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "SELECT * FROM CYCLE WHERE PERIOD = " + GetParamSyntax() + "PERIOD" +
                              " AND CYCLE = " + GetParamSyntax() + "CYCLE;";
            cmd.Transaction = GetTransaction();

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;

            int rowsFetched = dataAdapter.Fill(dataSet);

            if (rowsFetched > 0)
            {
                currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - rowsFetched];
                isRecordPresentInDB = true;
            }
            criteria.Clear();
            return isRecordPresentInDB;
        }
        //Method to Save all changed rows into Database
        public virtual void Save()
        {
            // The flags record which row states occur, so only the commands needed are built;
            // DataAdapter.Update throws if it meets a row state whose command is missing.
            bool isNew = false, isUpdated = false, isDeleted = false;
            try
            {

                // Reading Tables[0] throws when nothing has been loaded or added yet; that error
                // leaves through the catch below.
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

                // A fresh adapter, so commands from an earlier Save or load are not reused.
                dataAdapter = GetAdapter();

                if (isNew)
                {
                    // param holds the values last written by the setters, because every setter
                    // writes the same shared entries.
                    dataAdapter.InsertCommand = CreateInsertCommand(param);
                    dataAdapter.InsertCommand.Connection = GetConnection();
                    dataAdapter.InsertCommand.Transaction = GetTransaction();
                }
                if (isUpdated)
                {
                    // UPDATE targets param ID, which only the ID setter fills. If ID was not set
                    // after InitializeParam, the key is 0.
                    dataAdapter.UpdateCommand = CreateUpdateCommand(param);
                    dataAdapter.UpdateCommand.Connection = GetConnection();
                    dataAdapter.UpdateCommand.Transaction = GetTransaction();
                }
                if (isDeleted)
                {
                    // Deleted rows come from DeleteCurrentRow on a loaded row; a row added and
                    // deleted before Save has already left the table.
                    dataAdapter.DeleteCommand = CreateDeleteCommand(param);
                    dataAdapter.DeleteCommand.Connection = GetConnection();
                    dataAdapter.DeleteCommand.Transaction = GetTransaction();
                }
                // Update(DataSet) writes the table that Fill created under the default table
                // mapping; each row that succeeds is accepted and returns to Unchanged.
                dataAdapter.Update(dataSet);
                // Reached only when Update succeeds; after a failure param keeps its values.
                InitializeParam();
            }
            catch(Exception Ex)
            {
                // Callers get a plain Exception whose message includes the original message; the
                // original exception object is not attached.
                throw new Exception("Error found with details: \n\t"
                                           + Ex.Message);
            }
        }
        public IDbConnection GetConnection()
        {
            // A connection given to the constructor takes priority; otherwise the inherited
            // ActiveConnection is used.
            if (connection != null)
                return connection;
            else
                return ActiveConnection;
        }
        public IDbTransaction GetTransaction()
        {
            // May return null, and then commands run without a transaction.
            return transaction;
        }
        //Method to DELETE the current row
        public virtual void DeleteCurrentRow()
        {
            // Does nothing when no row is current. A loaded row is marked Deleted and stays in
            // Rows until Save; an Added row is removed at once and becomes Detached.
            if (currentRow != null)
            {
                currentRow.Delete();
            }
        }
        //Method to Get the Status of the Current DataRow
        public DataRowState RowState()
        {
            // Returns Detached when no row is current, and also when the current row was an Added
            // row that DeleteCurrentRow removed.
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
            // The cursor is cleared first, so with an empty view no row is current afterwards and
            // MoveNext returns false.
            currentRow = null;
            enumerator = null;
            // Tables[0] is read directly, so a table must already exist from a load or AddNew.
            if (dataSet.Tables[0] != null)
            {
                // The default view hides Deleted rows, so iteration visits only rows still in use.
                if (dataSet.Tables[0].DefaultView.Count > 0)
                {
                    enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
                    // This first MoveNext puts the enumerator on the first row, so the MoveNext
                    // method below starts with the second row.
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
            // Returns false without changing currentRow when Rewind has not run or the end of the
            // view is reached.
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
            // Clear removes the rows of every table but keeps the columns; the rows are dropped,
            // not marked Deleted, so a following Save sends nothing for them.
            dataSet.Clear();
            // True only when a table exists; if no table was ever filled the result is false,
            // although no rows remain.
            if ((dataSet.Tables.Count > 0 && dataSet.Tables[0] != null) && dataSet.Tables[0].Rows.Count == 0)
                isCleared = true;
            return isCleared;
        }
        public DataSet GetDataSet
        {
            // Returns the DataSet itself, so changes made through it are what Save sends.
            get { return dataSet; }
        }
        protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
        {
            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            // ID is not in the column list, so the new row's ID value is not sent.
            cmd.CommandText = "INSERT INTO CYCLE(PERIOD, CYCLE, FLAG, DEDUCT_FUND) VALUES (" +
                              GetParamSyntax() + "PERIOD, " +
                              GetParamSyntax() + "CYCLE, " +
                              GetParamSyntax() + "FLAG, " +
                              GetParamSyntax() + "DEDUCT_FUND);";
            return cmd;
        }
        protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
        {
            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            // Every data column is written, and the ID parameter picks the row.
            cmd.CommandText = "UPDATE CYCLE SET PERIOD=" + GetParamSyntax() + "PERIOD, " +
                              "CYCLE=" + GetParamSyntax() + "CYCLE, " +
                              "FLAG=" + GetParamSyntax() + "FLAG, " +
                              "DEDUCT_FUND=" + GetParamSyntax() + "DEDUCT_FUND " +
                              "WHERE ID=" + GetParamSyntax() + "ID;";
            return cmd;
        }
        protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
        {
            // Only the ID placeholder appears in this SQL.
            IDbCommand cmd = CreateParameters(ResetDictionaryNulls(param));
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "DELETE FROM CYCLE WHERE ID=" + GetParamSyntax() + "ID;";
            // Original is passed because a Deleted row keeps only its Original values; reading
            // Current from it throws.
            BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Original);
            return cmd;
        }
        #endregion

        #region Public Properties

        public virtual int ID
        {
            get
            {
                try
                {
                    // Any exception is caught, so a missing current row, a DBNull or a non-int
                    // value all give 0.
                    return (int)currentRow["ID"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                // The row is written first; with no current row this throws before param changes.
                currentRow["ID"] = value;
                param[GetParamSyntax() + "ID"] = value;
            }
        }
        
        public virtual string PERIOD
        {
            get
            {
                try
                {
                    // The cast throws on DBNull or a missing current row, and the catch turns that
                    // into an empty string.
                    return (string)currentRow["PERIOD"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["PERIOD"] = value;
                param[GetParamSyntax() + "PERIOD"] = value;
            }
        }
        
        public virtual string CYCLE
        {
            get
            {
                try
                {
                    return (string)currentRow["CYCLE"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["CYCLE"] = value;
                param[GetParamSyntax() + "CYCLE"] = value;
            }
        }
        
        public virtual string FLAG
        {
            get
            {
                try
                {
                    return (string)currentRow["FLAG"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["FLAG"] = value;
                param[GetParamSyntax() + "FLAG"] = value;
            }
        }
        
        public virtual string DEDUCT_FUND
        {
            get
            {
                try
                {
                    return (string)currentRow["DEDUCT_FUND"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["DEDUCT_FUND"] = value;
                param[GetParamSyntax() + "DEDUCT_FUND"] = value;
            }
        }

        #endregion

        #region Column Names
        /// <summary>
        /// Column names as constants; they match the strings used by the properties and the SQL.
        /// </summary>
        public class ColumnNames
        {
            public const string ID = "ID";
            public const string PERIOD = "PERIOD";
            public const string CYCLE = "CYCLE";
            public const string FLAG = "FLAG";
            public const string DEDUCT_FUND = "DEDUCT_FUND";
        }
        #endregion


    }

}
