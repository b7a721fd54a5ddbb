/*
 * Wraps the EXRATE table in a disconnected DataSet with a row cursor. Loads fill the shared
 * dataSet and set currentRow. Rewind and MoveNext walk the table's default view. The typed
 * properties read from currentRow, and their setters also copy each value into the param
 * dictionary. AddNew and DeleteCurrentRow change row states, and Save turns those states into
 * insert, update and delete commands built from param and runs them through a data adapter. Every
 * command uses the connection and transaction passed to the constructor, falling back to the base
 * class's active connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.PayrollCore.Connection;
using System.Collections;

namespace Lorrerex.PayrollCore.DataAccess
{
    /// <summary>
    /// State lives in the instance between calls: loads append to the same table, and the cursor
    /// and param values persist until Rewind, Save or ClearDataSet resets them.
    /// </summary>
    public class _EXRATE : myDBConnect
    {
        /// <summary>
        /// Stays null when the parameterless constructor is used, so commands then run without a
        /// transaction.
        /// </summary>
        private IDbTransaction transaction;
        private IDbDataAdapter dataAdapter;
        /// <summary>
        /// When null, GetConnection falls back to the base class's ActiveConnection.
        /// </summary>
        private IDbConnection connection;

        /// <summary>
        /// The condition is never true, so the query returns no rows but still gives Fill the
        /// column layout; AddNew uses it to create an empty table to add rows to.
        /// </summary>
        private string SelectSQL = "SELECT * FROM EXRATE WHERE 1=0";

        private DataRow currentRow = null;
        /// <summary>
        /// Enumerator over the table's default view, set by Rewind and advanced by MoveNext; it
        /// stays null until Rewind finds at least one row.
        /// </summary>
        private IEnumerator enumerator = null;
        protected DataSet dataSet = new DataSet();
        /// <summary>
        /// Parameter values for Save's insert and update commands, keyed by the GetParamSyntax
        /// prefix plus the column name; the property setters keep it in step with the current row.
        /// </summary>
        public Dictionary<string, object> param = new Dictionary<string, object>();
        public _EXRATE()
        {
            // Keys are created up front so the setters and InitializeParam only overwrite existing
            // entries; values stay null until InitializeParam or a setter fills them.
            param.Add(GetParamSyntax() + "PERIOD", null);
            param.Add(GetParamSyntax() + "EX_RATE", null);
            param.Add(GetParamSyntax() + "CURR", null);
            param.Add(GetParamSyntax() + "EXCODE", null);
        }
        public _EXRATE(IDbTransaction transaction)
            : this()
        {
            this.transaction = transaction;
        }
        public _EXRATE(IDbConnection connection, IDbTransaction transaction)
            : this()
        {
            this.transaction = transaction;
            this.connection = connection;
        }
        /// <summary>
        /// Resets every param value to an empty string or zero; Save calls this after a successful
        /// update so values from one save do not carry into the next.
        /// </summary>
        public virtual void InitializeParam()
        {
            param[GetParamSyntax() + "PERIOD"] = "";
            param[GetParamSyntax() + "EX_RATE"] = 0;
            param[GetParamSyntax() + "CURR"] = "";
            param[GetParamSyntax() + "EXCODE"] = "";
        }
        /// <summary>
        /// Appends a blank row and makes it current. The schema-only query runs only while the
        /// DataSet has no table; after any load the existing table is reused, so new rows sit
        /// alongside loaded ones.
        /// </summary>
        public virtual void AddNew()
        {
            if (dataSet.Tables.Count == 0)
            {
                IDbCommand cmdSelect = GetCommand();

                cmdSelect.Connection = GetConnection();
                cmdSelect.CommandType = CommandType.Text;
                cmdSelect.Transaction = GetTransaction();
                cmdSelect.CommandText = SelectSQL;
                dataAdapter = GetAdapter();
                dataAdapter.SelectCommand = cmdSelect;

                dataAdapter.Fill(dataSet);
            }

            // NewRow builds the row with the table's columns; adding it marks the row Added, which
            // is the state Save looks for before attaching the insert command.
            currentRow = dataSet.Tables[0].NewRow();
            dataSet.Tables[0].Rows.Add(currentRow);
        }
        /// <summary>
        /// Fills with every EXRATE row, appended to whatever the DataSet already holds, and returns
        /// true when the table then has any row at all, including rows from earlier loads.
        /// </summary>
        public virtual bool LoadAll()
        {
            bool result = false;



            // The adapter is built from the query and the connect string, then its command is
            // pointed at GetConnection and GetTransaction so the read joins the same transaction
            // as the writes.
            dataAdapter = GetAdapter("SELECT * FROM EXRATE;", GetConnectString);
            dataAdapter.SelectCommand.Transaction = GetTransaction();
            dataAdapter.SelectCommand.Connection = GetConnection();
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];

                result = true;
            }
            // Rewind moves the cursor to the first row of the default view, replacing the row
            // chosen just above; with an empty table it leaves currentRow null.
            Rewind();

            return result;
        }
        /// <summary>
        /// Loads the rows matching a currency and period and makes the first of them current;
        /// returns false when nothing matched, leaving currentRow as it was.
        /// </summary>
        public virtual bool LoadByKey(string CURR_CODE, string PERIOD)
        {
            bool result = false;



            // This local dictionary hides the param field, so a lookup leaves Save's values
            // untouched; the Clear below only empties this local copy.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "CURR", CURR_CODE);
            param.Add(GetParamSyntax() + "PERIOD", PERIOD);

            IDbCommand cmdSelect = CreateParameters(param);
            cmdSelect.Connection = GetConnection();
            cmdSelect.Transaction = GetTransaction();
            cmdSelect.CommandType = CommandType.Text;
            cmdSelect.CommandText = "SELECT * FROM EXRATE WHERE CURR = " + GetParamSyntax() + "CURR AND PERIOD=" + GetParamSyntax() + "PERIOD;";
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmdSelect;
            // Fill returns the number of rows it added to the table.
            int filled = dataAdapter.Fill(dataSet);


            if (filled > 0)
            {
                // New rows land at the end of the table, so Count minus filled is the index of the
                // first of them: with 3 rows already present and 2 fetched, Count is 5 and the row
                // at index 3 becomes current.
                currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - filled];

                result = true;
            }
            param.Clear();


            return result;
        }
        /// <summary>
        /// Works like the two-key overload, with EXCODE as a third filter.
        /// </summary>
        public virtual bool LoadByKey(string CURR_CODE,string EXCODE, string PERIOD)
        {
            bool result = false;



            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "CURR", CURR_CODE);
            param.Add(GetParamSyntax() + "PERIOD", PERIOD);
            param.Add(GetParamSyntax() + "EXCODE", EXCODE);

            IDbCommand cmdSelect = CreateParameters(param);
            cmdSelect.Connection = GetConnection();
            cmdSelect.Transaction = GetTransaction();
            cmdSelect.CommandType = CommandType.Text;
            cmdSelect.CommandText = "SELECT * FROM EXRATE WHERE CURR = " + GetParamSyntax() + "CURR AND PERIOD=" + GetParamSyntax() + "PERIOD AND EXCODE="+ GetParamSyntax() + "EXCODE;";
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmdSelect;
            int filled = dataAdapter.Fill(dataSet);


            if (filled > 0)
            {
                currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - filled];

                result = true;
            }
            param.Clear();


            return result;
        }
        /// <summary>
        /// Loads by the ID column, which has no setter and no param entry; the same current-row
        /// rule applies.
        /// </summary>
        public virtual bool LoadByKey(int ID)
        {
            bool result = false;



            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "ID", ID);

            IDbCommand cmdSelect = CreateParameters(param);
            cmdSelect.Connection = GetConnection();
            cmdSelect.Transaction = GetTransaction();
            cmdSelect.CommandType = CommandType.Text;
            cmdSelect.CommandText = "SELECT * FROM EXRATE WHERE ID= " + GetParamSyntax() + "ID;";
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmdSelect;
            int filled = dataAdapter.Fill(dataSet);


            if (filled > 0)
            {
                currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - filled];

                result = true;
            }
            param.Clear();


            return result;
        }
        /// <summary>
        /// Scans the row states so that only the commands needed for the pending changes are
        /// attached. The insert and update commands take their parameter values from the single
        /// param dictionary, which holds whatever the setters last wrote; the delete command
        /// matches each deleted row by its ID.
        /// </summary>
        public virtual void Save()
        {
            bool insert = false;
            bool update = false;
            bool delete = false;

            // Any failure, including a missing table, is rethrown as a plain Exception whose text
            // carries the inner message.
            try
            {
                // Indexing Tables[0] requires a prior load or AddNew; the flags record whether
                // each kind of change appears at least once.
                if (dataSet.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow row in dataSet.Tables[0].Rows)
                    {
                        switch (row.RowState)
                        {
                            case DataRowState.Added:
                                insert = true;
                                break;
                            case DataRowState.Modified:
                                update = true;
                                break;
                            case DataRowState.Deleted:
                                delete = true;
                                break;
                        }
                    }
                }

                // A fresh adapter is made for each save, and only the commands for change kinds
                // found above are set on it.
                dataAdapter = GetAdapter();

                if (insert)
                {
                    dataAdapter.InsertCommand = CreateInsertCommand(param);
                    dataAdapter.InsertCommand.Connection = GetConnection();
                    dataAdapter.InsertCommand.Transaction = GetTransaction();

                }
                if (update)
                {
                    dataAdapter.UpdateCommand = CreateUpdateCommand(param);
                    dataAdapter.UpdateCommand.Connection = GetConnection();
                    dataAdapter.UpdateCommand.Transaction = GetTransaction();

                }
                if (delete)
                {
                    dataAdapter.DeleteCommand = CreateDeleteCommand(param);
                    dataAdapter.DeleteCommand.Connection = GetConnection();
                    dataAdapter.DeleteCommand.Transaction = GetTransaction();

                }


                // Update sends each changed row through the matching command and accepts the
                // changes on success, so rows return to Unchanged and a repeated Save sends
                // nothing new for them.
                dataAdapter.Update(dataSet);
                // Runs only after Update returns; if Update throws, param keeps its values.
                InitializeParam();
            }
            catch (Exception ex)
            {
                throw new Exception("Error found with details: \n\t" + ex.Message);
            }
        }



        public IDbConnection GetConnection()
        {
            if (this.connection != null)
                return connection;
            else
                return ActiveConnection;
        }
        public IDbTransaction GetTransaction()
        {
            return transaction;
        }
        /// <summary>
        /// Marks a loaded row Deleted so that Save issues the delete command; an Added row that was
        /// never saved is removed from the table instead, so Save sends nothing for it. Does
        /// nothing when there is no current row.
        /// </summary>
        public virtual void DeleteCurrentRow()
        {
            if (currentRow != null)
            {
                currentRow.Delete();
            }
        }
        /// <summary>
        /// Returns Detached when there is no current row, for example after Rewind on an empty
        /// table; reading Tables[0] needs a table to exist.
        /// </summary>
        public DataRowState RowState()
        {
            if (dataSet.Tables[0] != null && currentRow != null)
            {
                return currentRow.RowState;
            }
            else
            {
                return DataRowState.Detached;
            }
        }
        /// <summary>
        /// Counts the default view, which leaves out Deleted rows: after loading 3 rows and
        /// deleting one, this gives 2. Returns 0 before any table exists.
        /// </summary>
        public int RowCount
        {
            get
            {
                int result = 0;
                if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
                {
                    result = dataSet.Tables[0].DefaultView.Count;
                }

                return result;
            }
        }

        /// <summary>
        /// Positions the cursor on the first row of the default view; a typical walk is Rewind,
        /// read the properties, then call MoveNext until it returns false.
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
                    // An enumerator starts before the first item, so one MoveNext is needed before
                    // Current is valid; the count check above makes this call succeed.
                    enumerator.MoveNext();
                    DataRowView currentRowView = (DataRowView)enumerator.Current;
                    currentRow = currentRowView.Row;
                }
            }
        }
        /// <summary>
        /// Advances to the next default-view row and returns true; at the end, or before any
        /// Rewind, it returns false and leaves currentRow where it was.
        /// </summary>
        public bool MoveNext()
        {
            bool result = false;
            if (enumerator != null && enumerator.MoveNext())
            {
                DataRowView currentRowView = (DataRowView)enumerator.Current;
                currentRow = currentRowView.Row;
                result = true;
            }

            return result;
        }
        /// <summary>
        /// Removes all rows but keeps the tables and their columns, so AddNew will not rerun the
        /// schema query. Returns false when no table exists yet.
        /// </summary>
        public bool ClearDataSet()
        {
            bool result = false;
            dataSet.Clear();

            //check if the dataset has been cleared
            if (this.dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
                result = true;

            return result;
        }
        public DataSet GetDataSet
        {
            get { return dataSet; }
        }
        protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
        {
            IDbCommand cmd = CreateParameters(param);


            cmd.CommandType = CommandType.Text;
            // Values come from the param dictionary, not from the row being inserted; ID is left
            // out of the column list.
            cmd.CommandText = "INSERT INTO EXRATE(PERIOD, EX_RATE, CURR, EXCODE) VALUES (" + GetParamSyntax() + "PERIOD, " + GetParamSyntax() + "EX_RATE, " + GetParamSyntax() + "CURR, " + GetParamSyntax() + "EXCODE);";
            return cmd;
        }
        protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
        {
            IDbCommand cmd = CreateParameters(param);

            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "UPDATE EXRATE SET PERIOD=" + GetParamSyntax() + "PERIOD, EX_RATE=" + GetParamSyntax() + "EX_RATE, CURR=" + GetParamSyntax() + "CURR, EXCODE=" + GetParamSyntax() + "EXCODE WHERE ;";
            return cmd;
        }
        protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
        {
            IDbCommand cmd = CreateParameters(param);
            // Attaches the ID parameter named in the WHERE clause below.
            AddOriginalParameter(cmd, "ID", "ID");

            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "DELETE FROM EXRATE WHERE ID=" + GetParamSyntax() + "ID;";
            return cmd;
        }
        /// <summary>
        /// Column-name constants for callers reading the DataSet directly; ID is included although
        /// it has no setter.
        /// </summary>
        public class ColumnNames
        {
            public const string ID = "ID";
            public const string PERIOD = "PERIOD";
            public const string EX_RATE = "EX_RATE";
            public const string CURR = "CURR";
            public const string EXCODE = "EXCODE";
        }
        /// <summary>
        /// Read-only: returns 0 when there is no current row or the value is not a boxed int, such
        /// as DBNull on a row added but not reloaded.
        /// </summary>
        public virtual int ID
        {
            get
            {
                try
                {
                    return (int)(currentRow["ID"]);
                }
                catch
                {
                    return 0;
                }
            }
        }
        public virtual string PERIOD
        {
            get
            {
                try
                {
                    // The cast fails on DBNull, so a null column reads as an empty string.
                    return (string)(currentRow["PERIOD"]);
                }
                catch
                {
                    return "";
                }
            }
            // Writes the row first and then param, so Save sends this value; with no current row
            // the row write throws and param is left unchanged.
            set
            {
                currentRow["PERIOD"] = value;
                param[GetParamSyntax() + "PERIOD"] = value;
            }
        }
        public virtual double EX_RATE
        {
            get
            {
                try
                {
                    return Convert.ToDouble(currentRow["EX_RATE"]);
                }
                catch
                {
                    return 0.0;
                }
            }
            set
            {
                // Setters need a current row from AddNew, a load or Rewind; the param copy is what
                // the insert and update commands send.
                currentRow["EX_RATE"] = value;
                param[GetParamSyntax() + "EX_RATE"] = value;
            }
        }
        public virtual string CURR
        {
            get
            {
                try
                {
                    return (string)(currentRow["CURR"]);
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["CURR"] = value;
                param[GetParamSyntax() + "CURR"] = value;
            }
        }
        public virtual string EXCODE
        {
            get
            {
                try
                {
                    return (string)(currentRow["EXCODE"]);
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["EXCODE"] = value;
                param[GetParamSyntax() + "EXCODE"] = value;
            }
        }
    }
}
