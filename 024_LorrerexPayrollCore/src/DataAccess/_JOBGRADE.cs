/*
 * Keeps the rows of the shared CODE table whose CATEGORY is 'JOB' in one DataSet, exposes one row
 * at a time through a cursor, and writes changes back with generated SQL. Loads and AddNew fill
 * dataSet.Tables[0] and set currentRow. Rewind and MoveNext walk the table's default view. The
 * typed properties read and write currentRow and also stage each value in param. Save checks the
 * row states, builds only the insert, update and delete commands it needs, runs one adapter Update
 * and then resets the staged values. Every command takes its connection and transaction from
 * GetConnection and GetTransaction.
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
    /// Helpers called without qualification, such as GetAdapter, CreateParameters, BindToColumns
    /// and AddOriginalParameter, are inherited from myDBConnect along with GetParamSyntax and
    /// ActiveConnection.
    /// </summary>
    public class _JOBGRADE : myDBConnect
    {
        #region "Variables"

        /// <summary>
        /// These are the CODE table column names that the DataRow indexers in the properties below
        /// use as literals.
        /// </summary>
        public class ColumnNames
        {
            public const string ID = "ID";
            public const string CODE = "CODE";
            public const string CATEGORY = "CATEGORY";
            public const string DESC = "DESC";
        }

        /// <summary>
        /// A caller can set or swap this after construction. It stays null when the parameterless
        /// constructor was used and nothing was assigned.
        /// </summary>
        public IDbTransaction transaction;
        /// <summary>
        /// AddNew's first fill, each LoadByKey and each Save replace this, so it holds only the
        /// adapter from the most recent of those calls.
        /// </summary>
        public IDbDataAdapter dataAdapter;
        /// <summary>
        /// When this is set, GetConnection uses it instead of the base ActiveConnection.
        /// </summary>
        public IDbConnection connection;
        /// <summary>
        /// The 1=0 condition returns no rows, so Fill only creates the table and its columns, which
        /// AddNew then builds new rows from.
        /// </summary>
        private string SelectSQL = "SELECT * FROM CODE WHERE CATEGORY='JOB' AND 1=0";
        /// <summary>
        /// This is the cursor row that the properties read and write and that DeleteCurrentRow
        /// marks. It is null until a load finds rows or AddNew runs.
        /// </summary>
        private DataRow currentRow = null;
        /// <summary>
        /// Rewind creates this over the default view and MoveNext advances it. LoadByKey and AddNew
        /// move currentRow without resetting it.
        /// </summary>
        private IEnumerator enumerator = null;
        /// <summary>
        /// Every load appends into Tables[0] of this single DataSet, so rows from earlier loads
        /// stay until ClearDataSet removes them.
        /// </summary>
        protected DataSet dataSet = new DataSet();
        #endregion // Variables

        #region "Parameters"

        /// <summary>
        /// Each key is the base parameter prefix plus a column name. Setters write here and Save
        /// passes the whole dictionary to the command builders, so staged values persist until
        /// InitializeParam runs after a successful Save.
        /// </summary>
        public Dictionary<string, object> param = new Dictionary<string, object>();

        /// <summary>
        /// Adds all four keys with null values. The other constructors chain here, so the keys
        /// always exist before a setter assigns one by indexer.
        /// </summary>
        public _JOBGRADE()
        {
            param.Add(base.GetParamSyntax() + "ID", null);
            param.Add(base.GetParamSyntax() + "CODE", null);
            param.Add(base.GetParamSyntax() + "CATEGORY", null);
            param.Add(base.GetParamSyntax() + "DESC", null);
        }

        /// <summary>
        /// Commands then use this transaction together with the base ActiveConnection.
        /// </summary>
        public _JOBGRADE(IDbTransaction transaction) : this()
        {
            this.transaction = transaction;
        }

        /// <summary>
        /// The given connection and transaction are then used for every read and write.
        /// </summary>
        public _JOBGRADE(IDbTransaction transaction, IDbConnection connection) : this()
        {
            this.transaction = transaction;
            this.connection = connection;
        }

        /// <summary>
        /// Sets ID to 0 and every other key to an empty string. Save calls this only after Update
        /// succeeds, so a failed Save leaves the staged values in place.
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
        /// Adds a blank row in the Added state and makes it current, so the next Save inserts it.
        /// The schema query runs only while the DataSet has no table; after a load, the new row
        /// joins the loaded rows in the same table.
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
            // NewRow copies the columns of Tables[0] but leaves the row detached until the next
            // line adds it.
            currentRow = dataSet.Tables[0].NewRow();
            dataSet.Tables[0].Rows.Add(currentRow);
        }

        /// <summary>
        /// Appends every 'JOB' row to Tables[0]. Returns true if the table then holds any row,
        /// including rows kept from earlier loads.
        /// </summary>
        public virtual bool LoadAll()
        {
            bool ret = false;
            // The adapter is built from the connect string, but the next two lines replace its
            // connection and transaction with those from GetConnection and GetTransaction.
            IDbDataAdapter da = GetAdapter("SELECT * FROM CODE WHERE CATEGORY='JOB';", this.GetConnectString);
            da.SelectCommand.Transaction = GetTransaction();
            da.SelectCommand.Connection = GetConnection();
            da.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                // Rewind below resets currentRow to the first row of the default view, so the
                // final cursor position comes from Rewind.
                currentRow = dataSet.Tables[0].Rows[0];
                ret = true;
            }
            Rewind();
            return ret;
        }

        /// <summary>
        /// Makes the first fetched 'JOB' row for this code current. When nothing matches, it
        /// returns false and leaves currentRow unchanged.
        /// </summary>
        public virtual bool LoadByKey(string CODE)
        {
            bool ret = false;
            // This local dictionary hides the param field, so a lookup never disturbs the values
            // staged for Save.
            Dictionary<string, object> param = new Dictionary<string, object>();

            param.Add(base.GetParamSyntax() + "CODE", CODE);

            IDbCommand myCommand = CreateParameters(param);
            myCommand.Connection = GetConnection();
            myCommand.Transaction = GetTransaction();
            myCommand.CommandType = CommandType.Text;
            myCommand.CommandText = "SELECT * FROM CODE WHERE CODE = " + base.GetParamSyntax() + "CODE AND CATEGORY='JOB';";
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = myCommand;
            int fetched = dataAdapter.Fill(dataSet);
            // Only rows returned by this lookup count. Rows from earlier loads are not used.
            if (fetched > 0)
            {
                // Fetched rows sit at the end of the table. Example: with 5 rows held and 2
                // fetched, the count is 7 and the index is 7 - 2 = 5, the first new row.
                currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - fetched];
                ret = true;
            }
            param.Clear();
            return ret;

        }

        /// <summary>
        /// Matches on ID alone with no category filter, so a row of any category with that ID is
        /// loaded into this table.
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
                // Count minus fetched is again the index of the first row this query added.
                currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - fetched];
                ret = true;
            }
            param.Clear();
            return ret;
        }

        /// <summary>
        /// Every write command is built from the single param dictionary, and its parameters are
        /// bound to the table's columns, so each write in one Update call uses its own row's values.
        /// </summary>
        public virtual void Save()
        {
            // These flags record which row states are present. DataAdapter.Update fails on a row
            // whose state has no matching command, so each flag decides whether that command is
            // built. Unchanged rows set no flag.
            bool Added = false;
            bool Updated = false;
            bool Deleted = false;

            try
            {
                // If no table was ever loaded or added, the Tables[0] lookup throws here and the
                // catch below rewraps the error.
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
                // A new adapter is created on each Save, so commands built by an earlier Save are
                // never reused.
                dataAdapter = GetAdapter();
                if (Added == true)
                {
                    dataAdapter.InsertCommand = CreateInsertCommand(param);
                    BindToColumns(dataAdapter.InsertCommand, dataSet.Tables[0], DataRowVersion.Current);
                    dataAdapter.InsertCommand.Connection = GetConnection();
                    dataAdapter.InsertCommand.Transaction = GetTransaction();
                }
                if (Updated == true)
                {
                    // The update and delete builders receive the dictionary after
                    // ResetDictionaryNulls, while the insert builder receives it unchanged.
                    dataAdapter.UpdateCommand = CreateUpdateCommand(ResetDictionaryNulls(param));
                    BindToColumns(dataAdapter.UpdateCommand, dataSet.Tables[0], DataRowVersion.Current);
                    dataAdapter.UpdateCommand.Connection = GetConnection();
                    dataAdapter.UpdateCommand.Transaction = GetTransaction();
                }
                if (Deleted == true)
                {
                    dataAdapter.DeleteCommand = CreateDeleteCommand(ResetDictionaryNulls(param));
                    // A deleted row keeps only its Original version, so the delete parameters must
                    // read from that version.
                    BindToColumns(dataAdapter.DeleteCommand, dataSet.Tables[0], DataRowVersion.Original);
                    dataAdapter.DeleteCommand.Connection = GetConnection();
                    dataAdapter.DeleteCommand.Transaction = GetTransaction();
                }

                // Update runs the matching command for each changed row and accepts each success,
                // so updated rows become Unchanged and deleted rows leave the table.
                dataAdapter.Update(dataSet);

                InitializeParam();
            }
            catch (Exception e)
            {
                // Any failure, whether a missing table or a database error, reaches the caller as
                // a plain Exception that carries only the inner message text.
                throw new Exception("Error found with details: \n\t" + e.Message);
            }
        }

        /// <summary>
        /// Returns the connection supplied to the constructor or assigned to the field, falling
        /// back to the base ActiveConnection.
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
        /// Marks the cursor row for deletion, and nothing reaches the database until Save. A row
        /// still in the Added state is removed from the table at once, so Save sends no delete for
        /// it.
        /// </summary>
        public virtual void DeleteCurrentRow()
        {
            if (currentRow != null)
            {
                currentRow.Delete();
            }
        }

        /// <summary>
        /// Returns the cursor row's state, or Detached when there is no cursor row.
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
        /// Counts through the default view, which leaves out rows marked deleted. Example: with
        /// three loaded rows and one passed to DeleteCurrentRow, this returns 2 while
        /// Tables[0].Rows.Count is still 3.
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
        /// Puts the cursor on the first row of the default view and prepares MoveNext. With an
        /// empty view, both currentRow and the enumerator end up null.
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
                    // Current can only be read after a first MoveNext, and the view count check
                    // above ensures this call finds a row.
                    enumerator.MoveNext();
                    DataRowView row = enumerator.Current as DataRowView;
                    currentRow = row.Row;
                }
            }
        }

        /// <summary>
        /// Moves to the next view row and returns true. Returns false without moving at the end of
        /// the view or when Rewind has not set an enumerator.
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
        /// Removes every row but keeps the columns, so AddNew skips the schema query afterwards.
        /// Cleared rows are not marked deleted, so Save sends nothing for them. Returns true only
        /// when a table exists and is now empty.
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
        /// Returns the DataSet instance this object works on, so changes made through it affect
        /// RowCount, the cursor and Save.
        /// </summary>
        public DataSet GetDataSet
        {
            get { return dataSet; }
        }

        #endregion

        #region "SQL Generator"

        /// <summary>
        /// CATEGORY is fixed to 'JOB' in the SQL and ID is not written, so the insert uses only the
        /// staged CODE and DESC. DESC is bracketed because it is a SQL keyword.
        /// </summary>
        protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
        {
            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "INSERT INTO CODE (CODE, CATEGORY, [DESC]) "
                                + "VALUES (" + base.GetParamSyntax() + "CODE, 'JOB', " + base.GetParamSyntax() + "DESC);";

            return cmd;
        }

        /// <summary>
        /// Rewrites CODE and DESC and always sets CATEGORY back to 'JOB'.
        /// </summary>
        protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
        {

            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            // The WHERE clause matches on the row's original CODE value, so a changed code still
            // finds its row.
            AddOriginalParameter(cmd, "ORIGCODE", "CODE");
            cmd.CommandText = "UPDATE CODE SET CODE=" + base.GetParamSyntax() + "CODE, CATEGORY='JOB', [DESC]=" + base.GetParamSyntax() + "DESC "
                                + "WHERE CODE=" + base.GetParamSyntax() + "ORIGCODE"
                                + " AND CATEGORY='JOB';";

            return cmd;
        }

        /// <summary>
        /// Deletes by the CODE parameter, which Save binds to the Original row version. The
        /// category filter leaves rows of other categories with the same code in place.
        /// </summary>
        protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
        {

            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "DELETE FROM CODE WHERE CODE=" + base.GetParamSyntax() + "CODE" 
                + " AND CATEGORY='JOB';";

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
        /// The getter returns an empty string for a missing row or DBNull. The setter needs a
        /// cursor row; it edits the row, which turns a loaded row Modified, and stages the value
        /// for Save.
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
        /// The value goes only into the row and param, and the insert and update SQL always write
        /// 'JOB', so a value set here is never stored.
        /// </summary>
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
                currentRow["CATEGORY"] = value;
                param[base.GetParamSyntax() + "CATEGORY"] = value;
            }
        }

        /// <summary>
        /// Follows the same pattern as CODE. The column is the bracketed [DESC] in the generated
        /// SQL.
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
