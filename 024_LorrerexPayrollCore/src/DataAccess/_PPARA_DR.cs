/*
 * Wraps the PPARA_DR table in a disconnected, cursor-style object built on the inherited
 * connection helpers. A load method or AddNew fills the shared DataSet. Rewind and MoveNext then
 * move a current-row pointer over the first table's default view, and the property getters read
 * from that row. Property setters write both the current row and the param dictionary. Save checks
 * row states, builds only the insert, update or delete commands it needs and sends all pending
 * changes through one adapter Update call.
 */
using System;
using System.Data;
using System.Collections.Generic;


/// <summary>
/// _PPARA_DR: Base class that encapsulates the PPARA_DR table
/// </summary>
namespace Lorrerex.PayrollCore.DataAccess
{

    public class _PPARA_DR : Lorrerex.PayrollCore.Connection.myDBConnect
    {       
        /* Add any additional parameters to param before opening the data connection */
        public System.Data.IDbTransaction transaction;
        /// <summary>
        /// Each load and each Save replaces this adapter, so after any of them it holds the adapter
        /// from the most recent call.
        /// </summary>
        public System.Data.IDbDataAdapter dataAdapter;
        public System.Data.IDbConnection connection;        
        public class ColumnNames        
       {
            public const string ID = "ID";
            public const string PROFILECODE = "PROFILECODE";
            public const string DAY_DESC = "DAY_DESC";
            public const string DAILY_HOUR = "DAILY_HOUR";
           
        }
        /* SelectSQL is the base SQL used by AddNew to load the table schema
        *   before a new row is added.
        */
        private string SelectSQL = "SELECT * FROM PPARA_DR WHERE 1=0";

        private DataRow currentRow = null;
        private System.Collections.IEnumerator enumerator = null;
        /// <summary>
        /// Shared by every load, AddNew, the cursor and Save; Tables[0] is the only table the class
        /// uses.
        /// </summary>
        protected DataSet dataSet = new DataSet();

        /// <summary>
        /// Keys are the parameter prefix from GetParamSyntax joined to a column name, one key for
        /// each of the four columns.
        /// </summary>
        public Dictionary<string, object> param = new Dictionary<string, object>();

        /* Default constructor
         * Add all parameters used by this table to the list of parameters here */
        public _PPARA_DR()
        {
            // Entries start as null here; InitializeParam later replaces them with 0 or
            // empty-string defaults.
            param.Add(GetParamSyntax() + "ID", null);
            param.Add(GetParamSyntax() + "PROFILECODE", null);
            param.Add(GetParamSyntax() + "DAY_DESC", null);
            param.Add(GetParamSyntax() + "DAILY_HOUR", null);
        }

        public _PPARA_DR(IDbTransaction transaction): this()
        {
            this.transaction = transaction;
        }

        public _PPARA_DR(IDbTransaction transaction, IDbConnection connection): this()
        {
            this.transaction = transaction;
            this.connection = connection;
        }

        /// <summary>
        /// Does the same as the overload above, with the arguments in the other order.
        /// </summary>
        public _PPARA_DR(IDbConnection connection, IDbTransaction transaction) : this()
        {
            this.transaction = transaction;
            this.connection = connection;
        }
        /* InitializeParam: This method resets all parameters to their default values */
        public virtual void InitializeParam()
        {
            // Save calls this after a successful Update, so values left over from one save do not
            // carry into the next.
            param[GetParamSyntax() + "ID"] = 0;
            param[GetParamSyntax() + "PROFILECODE"] = "";
            param[GetParamSyntax() + "DAY_DESC"] = "";
            param[GetParamSyntax() + "DAILY_HOUR"] = 0;
        }
        
        public virtual void AddNew()
        {           
            // The schema is fetched only once; after ClearDataSet the empty table still exists, so
            // no query runs again.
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
            
            // NewRow alone leaves the row detached; adding it marks it Added, so Save will choose
            // the insert command.
            currentRow = dataSet.Tables[0].NewRow();
            dataSet.Tables[0].Rows.Add(currentRow);
        }

        public virtual bool LoadAll()
        {
            bool isData = false;
            // Fill adds to whatever the DataSet already holds, so rows from earlier loads stay
            // unless ClearDataSet runs first.
            dataAdapter = GetAdapter("SELECT * FROM PPARA_DR;", GetConnectString);
            dataAdapter.SelectCommand.Transaction = GetTransaction();
            dataAdapter.SelectCommand.Connection = GetConnection();
            dataAdapter.Fill(dataSet);
            // Tables[0] throws if Fill created no table; with zero rows the method returns false
            // and Rewind leaves no current row.
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                isData = true;
            }
            Rewind();               
            return isData;
        }

        public virtual bool LoadByKey(string PROFILECODE, string DAY_DESC)
        {
            bool isData = false;            
            Dictionary<string, object> key = new Dictionary<string, object>();
            // Values are passed as parameters under the same prefixed names that appear in the SQL
            // text below.
            key.Add(GetParamSyntax() + "PROFILECODE", PROFILECODE);
            key.Add(GetParamSyntax() + "DAY_DESC", DAY_DESC);
            IDbCommand selectCommand = CreateParameters(key);
            selectCommand.Connection = GetConnection();
            selectCommand.Transaction = GetTransaction();
            selectCommand.CommandType = CommandType.Text;
            selectCommand.CommandText =
                "SELECT * FROM PPARA_DR WHERE PROFILECODE = " + GetParamSyntax() + "PROFILECODE AND DAY_DESC = " + GetParamSyntax() + "DAY_DESC;";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);
            // This counts every row in the table, including rows from earlier loads, so true means
            // the table is not empty. When it is empty, currentRow keeps whatever it pointed to
            // before.
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();                
                // Set after Rewind so the first raw table row is current, while Rewind has also
                // positioned the enumerator for MoveNext.
                currentRow = dataSet.Tables[0].Rows[0];
                isData = true;                
            }
            key.Clear();
            return isData;
        }

        /// <summary>
        /// Rows are inspected for their state here. The values written come from each row,
        /// through the source column set on every command parameter.
        /// </summary>
        public virtual void Save()
        {
            bool isNew = false;
            bool isModified = false;
            bool isDelete = false;
            //Retrieve Rows that need to be updated
            try
            {
                // Tables[0] throws when nothing was loaded or added; the catch below wraps that
                // error like any other failure.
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
                                isModified = true;
                                break;

                            case DataRowState.Deleted:
                                isDelete = true;
                                break;
                        }
                    }
                }

                //Update database
                dataAdapter = GetAdapter();
                // A command is attached only when some row needs it, so the adapter does not need
                // a command for a kind of change that never happened.
                if (isNew == true)
                {
                    dataAdapter.InsertCommand = CreateInsertCommand(param);
                    dataAdapter.InsertCommand.Connection = GetConnection();
                    dataAdapter.InsertCommand.Transaction = GetTransaction();
                }
                
                if (isModified == true)
                {
                    dataAdapter.UpdateCommand = CreateUpdateCommand(ResetDictionaryNulls(param));
                    dataAdapter.UpdateCommand.Connection = GetConnection();
                    dataAdapter.UpdateCommand.Transaction = GetTransaction();
                }
                
                if (isDelete == true)
                {
                    // Deleted rows are bound to their Original version in CreateDeleteCommand,
                    // because a deleted DataRow has no Current version to read.
                    dataAdapter.DeleteCommand = CreateDeleteCommand(ResetDictionaryNulls(param));
                    dataAdapter.DeleteCommand.Connection = GetConnection();
                    dataAdapter.DeleteCommand.Transaction = GetTransaction();
                }

                // Update runs the matching command for each changed row in turn, using the
                // parameter bindings, not the param values alone.
                dataAdapter.Update(dataSet);                
                InitializeParam();
            }
            catch(Exception ex)
            {                               
                // Only the original message is kept in the new exception, not the original
                // exception object.
                throw new Exception("Error found with details: \n\t" + ex.Message);
            }
        }

        public IDbConnection GetConnection()
        {            
            // A connection passed to a constructor takes priority; otherwise the inherited
            // ActiveConnection is used.
            if (connection != null) return connection;
            return ActiveConnection;
        }

        public IDbTransaction GetTransaction()
        {            
            // Null when the object was built without a transaction.
            return transaction;
        }
        public virtual void DeleteCurrentRow()
        {
            if (currentRow != null)
            {
                // An Added row is removed at once and never reaches the database; a loaded row is
                // only marked Deleted until Save.
                currentRow.Delete();
            }
        }

        public DataRowState RowState()
        {
            // Reports Detached when there is no current row. Tables[0] throws if the DataSet has
            // no table yet.
            if (dataSet.Tables[0] != null && currentRow != null)
            {
                return currentRow.RowState;
            }
            return DataRowState.Detached;
        }

        public int RowCount
        {
            get
            {
                int iRows = 0;
                if (dataSet.Tables[0] != null)
                {
                    // DefaultView hides Deleted rows, so with 3 rows loaded and 1 deleted this
                    // returns 2.
                    iRows = dataSet.Tables[0].DefaultView.Count;
                }
                return iRows;
            }
        }

        public void Rewind()
        {
            currentRow = null;
            enumerator = null;

            if (dataSet.Tables[0] != null)
            {
                if (dataSet.Tables[0].DefaultView.Count > 0)
                {
                    // The first MoveNext positions the enumerator on the first row. Example with 3
                    // rows: after Rewind the first row is current, MoveNext returns true twice,
                    // then false.
                    enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
                    enumerator.MoveNext();
                    DataRowView drView = enumerator.Current as DataRowView;
                    currentRow = drView.Row;
                }
            }
        }
        public bool MoveNext()
        {
            bool hasNext = false;
            if (enumerator != null)
            {
                // When the end is reached, currentRow stays on the last row instead of becoming
                // null.
                if (enumerator.MoveNext())
                {
                    DataRowView drView = enumerator.Current as DataRowView;
                    currentRow = drView.Row;
                    hasNext = true;
                }
            }
            return hasNext;
        }

        public bool ClearDataSet()
        {            
            bool isData = false;
            // Clear removes rows but keeps the table and its schema, so the method returns true
            // only when that empty first table exists.
            dataSet.Clear();
            if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
                isData = true;
            return isData;
        }
        
        public DataSet GetDataSet
        {
            get
            {
                // Returns the live DataSet this object works on, so changes made through it are
                // seen by Save.
                return this.dataSet;
            }
        }

        protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
        {
            IDbCommand insertCommand = CreateParameters(param);
            insertCommand.CommandType = CommandType.Text;
            // No ID is supplied, so the new row's ID is left to the database.
            insertCommand.CommandText =
                "INSERT INTO PPARA_DR(PROFILECODE, DAY_DESC, DAILY_HOUR)" +
                " VALUES (" +
                GetParamSyntax() + "PROFILECODE, " +
                GetParamSyntax() + "DAY_DESC, " +
                GetParamSyntax() + "DAILY_HOUR);";
            BindToColumns(insertCommand, dataSet.Tables[0], DataRowVersion.Current);

            return insertCommand;
        }

        protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
        {
            IDbCommand updateCommand = CreateParameters(param);
            updateCommand.CommandType = CommandType.Text;
            // The key column ID is matched in the WHERE clause, while the other three columns are
            // all rewritten.
            updateCommand.CommandText =
                "UPDATE PPARA_DR SET " +
                    "PROFILECODE=" + GetParamSyntax() + "PROFILECODE, " +
                    "DAY_DESC=" + GetParamSyntax() + "DAY_DESC, " +
                    "DAILY_HOUR=" + GetParamSyntax() + "DAILY_HOUR " +
                "WHERE ID=" + GetParamSyntax() + "ID;";
            BindToColumns(updateCommand, dataSet.Tables[0], DataRowVersion.Current);

            return updateCommand;
        }

        protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
        {
            IDbCommand deleteCommand = CreateParameters(param);
            deleteCommand.CommandType = CommandType.Text;
            deleteCommand.CommandText =
                "DELETE FROM PPARA_DR WHERE " +                    
                    "ID=" + GetParamSyntax() + "ID;" ;
            // Original is used because a Deleted row cannot be read through its Current version.
            BindToColumns(deleteCommand, dataSet.Tables[0], DataRowVersion.Original);

            return deleteCommand;
        }

        public virtual int ID
        {
            get
            {
                try
                {
                    // Any failure, such as no current row or a DBNull value, makes the getter
                    // return 0.
                    return (int)currentRow[ColumnNames.ID];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                // This sets only the param value; the current row's ID is not changed.
                param[GetParamSyntax() + "ID"] = value;
            }
        }

        /// <summary>
        /// Reads and writes the PROFILECODE column.
        /// </summary>
        public virtual string YEAR
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.PROFILECODE];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                // Setters have no guard, so they need a current row from AddNew or a load first.
                currentRow[ColumnNames.PROFILECODE] = value;
                param[GetParamSyntax() + "PROFILECODE"] = value;
            }
        }

        public virtual string DAY_DESC
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.DAY_DESC];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.DAY_DESC] = value;
                param[GetParamSyntax() + "DAY_DESC"] = value;
            }
        }

        public virtual double DAILY_HOUR
        {
            get
            {
                try
                {
                    // The stored value must unbox directly to double; any other stored type, or
                    // DBNull, falls through to 0.
                    return (double)currentRow[ColumnNames.DAILY_HOUR];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.DAILY_HOUR] = value;
                param[GetParamSyntax() + "DAILY_HOUR"] = value;
            }
        }
    }

    }
