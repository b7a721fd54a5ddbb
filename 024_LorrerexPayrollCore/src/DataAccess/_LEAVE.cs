/*
 * Wraps the CODE-table rows whose CATEGORY is 'LEA' in one shared DataSet, with a cursor row that
 * the typed properties read and write. The load methods and AddNew fill or extend table 0, while
 * Rewind and MoveNext walk its default view. Property setters write to the cursor row and also to
 * the param dictionary, and Save uses both to build the insert, update and delete commands. All
 * commands use the connection and transaction chosen by GetConnection and GetTransaction. Rewind,
 * RowState and Save index table 0 directly, so a load or AddNew has to run before them.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Lorrerex.PayrollCore.DataAccess
{
    public class _LEAVE : PayrollCore.Connection.myDBConnect
    {
        #region declare a variable
        public IDbTransaction transaction;
        public IDbDataAdapter dataAdapter;
        public IDbConnection connection;
        /// <summary>
        /// The "1=0" clause returns no rows but still gives the adapter the CODE columns, so AddNew
        /// can create an empty table with the right schema.
        /// </summary>
        private string SelectSQL = "SELECT * FROM CODE WHERE CATEGORY='LEA' AND 1=0";
        /// <summary>
        /// The cursor row that every property reads and writes; it stays null until a load, AddNew
        /// or Rewind sets it.
        /// </summary>
        private DataRow currentRow = null;

        /// <summary>
        /// Walks table 0's DefaultView. Rewind creates it and MoveNext advances it; while it is
        /// null, MoveNext returns false.
        /// </summary>
        private System.Collections.IEnumerator enumerator = null;

        protected DataSet dataSet = new DataSet();

        /// <summary>
        /// Keys are the GetParamSyntax prefix plus a column name. Setters keep the latest value
        /// here, and Save builds its commands from this dictionary.
        /// </summary>
        public Dictionary<string, object> param = new Dictionary<string, object>();
        #endregion

        public _LEAVE()
        {
            // Seeds one null entry per column, so the dictionary starts with all eleven keys;
            // calling Add twice for the same key would throw.
            param.Add(GetParamSyntax() + "ID", null);
            param.Add(GetParamSyntax() + "CODE", null);
            param.Add(GetParamSyntax() + "CATEGORY", null);
            param.Add(GetParamSyntax() + "DESC", null);
            param.Add(GetParamSyntax() + "ISACTIVE", null);
            param.Add(GetParamSyntax() + "GROUPCODE", null);
            param.Add(GetParamSyntax() + "METHOD", null);
            param.Add(GetParamSyntax() + "DAY", null);
            param.Add(GetParamSyntax() + "N1CLAIM", null);
            param.Add(GetParamSyntax() + "N2CLAIM", null);
            param.Add(GetParamSyntax() + "ALLOW_CODE", null);
        }

        /// <summary>
        /// With no connection given, GetConnection falls back to the base class's ActiveConnection.
        /// </summary>
        public _LEAVE(IDbTransaction transaction)
            : this()
        {
            this.transaction = transaction;
        }

        public _LEAVE(IDbConnection connection, IDbTransaction transaction)
            : this()
        {
            this.transaction = transaction;
            this.connection = connection;
        }

        /// <summary>
        /// Resets the values by type: 0 for ID, ISACTIVE and DAY, and empty strings for the rest.
        /// Save calls this after a successful Update.
        /// </summary>
        public virtual void InitializeParam()
        {
            param[GetParamSyntax() + "ID"] = 0;
            param[GetParamSyntax() + "CODE"] = "";
            param[GetParamSyntax() + "CATEGORY"] = "";
            param[GetParamSyntax() + "DESC"] = "";
            param[GetParamSyntax() + "ISACTIVE"] = 0;
            param[GetParamSyntax() + "GROUPCODE"] = "";
            param[GetParamSyntax() + "METHOD"] = "";
            param[GetParamSyntax() + "DAY"] = 0;
            param[GetParamSyntax() + "N1CLAIM"] ="";
            param[GetParamSyntax() + "N2CLAIM"] = "";
            param[GetParamSyntax() + "ALLOW_CODE"] = "";
        }

        #region update, insert, select , delete

        public virtual void AddNew()
        {
            // Only the first AddNew queries the database; later calls reuse the table. For
            // example, three AddNew calls run one query and leave three Added rows.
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
            // The new row is in the Added state and becomes the cursor, so the setters that follow
            // write into it.
            currentRow = dataSet.Tables[0].NewRow();
            dataSet.Tables[0].Rows.Add(currentRow);
        }

        public virtual Boolean LoadAll()
        {
            Boolean retVal = false;
            // The adapter is built from this SQL and the connect string, then pointed at the
            // shared connection and transaction.
            String s = "SELECT * FROM CODE WHERE CATEGORY='LEA';";
            IDbDataAdapter adapter = GetAdapter(s, GetConnectString);
            adapter.SelectCommand.Transaction = GetTransaction();
            adapter.SelectCommand.Connection = GetConnection();
            // Fill appends to rows already in table 0, so the count check below also counts rows
            // from earlier loads.
            adapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                retVal = true;
            }
            // Rewind moves the cursor back to the first row of the default view and starts the
            // enumerator, so the first MoveNext lands on the second row.
            Rewind();
            return retVal;
        }
        public virtual Boolean LoadAllPayrollLV()
        {
            Boolean retVal = false;
            IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.Transaction = GetTransaction();
            cmd.CommandType = CommandType.Text;
            // Returns only CODE and ALLOW_CODE. It keeps codes in the fixed list and codes
            // starting with '%' or '&'. When this load creates table 0, the other properties fall
            // into their catch blocks and return 0 or "".
            cmd.CommandText = "SELECT DISTINCT [CODE], ISNULL(ALLOW_CODE,'') ALLOW_CODE FROM CODE WHERE CATEGORY = 'LEA' AND ([CODE] IN ('NPL', 'NPLHOUR', 'ANNU', 'ABSENT', 'SICK','HOSP') OR SUBSTRING([CODE], 1, 1) = '%' OR SUBSTRING([CODE], 1, 1) = '&') ";
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                // Rewind positions the enumerator at the first view row, and the next line sets
                // the cursor explicitly.
                Rewind();
                currentRow = dataSet.Tables[0].Rows[0];
                retVal = true;
            }
            // Clear removes the keys themselves, not just their values. InitializeParam or the
            // setters add them back through the indexer.
            param.Clear();
            return retVal;
        }

        /// <summary>
        /// This matches on code and on the 'LEA' category. Rows are appended to any already loaded,
        /// and the current row is the first row this load returns.
        /// </summary>
        public virtual Boolean LoadByKey(String CODE)
        {
            Boolean retVal = false;
            Dictionary<String, Object> parameters = new Dictionary<String, Object>();
            parameters.Add(GetParamSyntax() + "CODE", CODE);
            IDbCommand cmd = CreateParameters(parameters);
            cmd.Connection = GetConnection();
            cmd.Transaction = GetTransaction();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "SELECT * FROM CODE "
            +"WHERE CODE = " + GetParamSyntax() + "CODE AND CATEGORY = 'LEA';";
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            // The count is taken before Fill so the first returned row can be found. With 5 rows
            // already loaded and 1 row fetched, Rows[5] becomes current.
            int existing = dataSet.Tables.Count > 0 ? dataSet.Tables[0].Rows.Count : 0;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > existing)
            {
                currentRow = dataSet.Tables[0].Rows[existing];
                retVal = true;
            }
            parameters.Clear();
            return retVal;
        }

        /// <summary>
        /// Unlike the CODE overload, this query does not filter on the 'LEA' category.
        /// </summary>
        public virtual Boolean LoadByKey(int ID)
        {
            Boolean retVal = false;
            Dictionary<String, Object> parameters = new Dictionary<String, Object>();
            parameters.Add(GetParamSyntax() + "ID", ID);
            IDbCommand cmd = CreateParameters(parameters);
            cmd.Connection = GetConnection();
            cmd.Transaction = GetTransaction();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "SELECT * FROM CODE "
            + "WHERE ID = " + GetParamSyntax() + "ID;";
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            int existing = dataSet.Tables.Count > 0 ? dataSet.Tables[0].Rows.Count : 0;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > existing)
            {
                currentRow = dataSet.Tables[0].Rows[existing];
                retVal = true;
            }
            parameters.Clear();
            return retVal;
        }

        /// <summary>
        /// Every row's state is checked, and only the commands needed for the states found are
        /// built. Each command takes its parameter values from the matching columns of each row
        /// it writes.
        /// </summary>
        public virtual void Save()
        {
            bool added = false;
            bool modified = false;
            bool deleted = false;
            try
            {
                //check current row state
                //when its newly added, modified ot deleted

                if (dataSet.Tables[0].Rows.Count > 0)
                {
                    // Collects which kinds of change exist, so only the needed commands are
                    // attached to the adapter.
                    foreach (DataRow row in dataSet.Tables[0].Rows)
                    {
                        switch (row.RowState)
                        {
                            case DataRowState.Added:
                                added = true;
                                break;
                            case DataRowState.Modified:
                                modified = true;
                                break;
                            case DataRowState.Deleted:
                                deleted = true;
                                break;
                        }
                    }
                }

                // A fresh adapter on each Save means commands from an earlier Save are not reused.
                dataAdapter = GetAdapter();
                //if any of the above is true then
                if (added)
                {
                    dataAdapter.InsertCommand = CreateInsertCommand(param);
                    dataAdapter.InsertCommand.Connection = GetConnection();
                    dataAdapter.InsertCommand.Transaction = GetTransaction();
                    // Binds the insert parameters to the Current version of each Added row.
                    BindToColumns(dataAdapter.InsertCommand, dataSet.Tables[0], DataRowVersion.Current);

                }
                if (modified)
                {
                    dataAdapter.UpdateCommand = CreateUpdateCommand(ResetDictionaryNulls(param));
                    dataAdapter.UpdateCommand.Connection = GetConnection();
                    dataAdapter.UpdateCommand.Transaction = GetTransaction();
                    BindToColumns(dataAdapter.UpdateCommand, dataSet.Tables[0], DataRowVersion.Current);

                }
                if (deleted)
                {
                    dataAdapter.DeleteCommand = CreateDeleteCommand(ResetDictionaryNulls(param));
                    dataAdapter.DeleteCommand.Connection = GetConnection();
                    dataAdapter.DeleteCommand.Transaction = GetTransaction();
                    // Deleted rows have no Current version, so the delete binds to Original
                    // values.
                    BindToColumns(dataAdapter.DeleteCommand, dataSet.Tables[0], DataRowVersion.Original);
                }

                // Update runs the matching command for each Added, Modified or Deleted row in
                // table 0. With the adapter's defaults, it then accepts the changes, so the rows
                // become Unchanged or leave the table.
                dataAdapter.Update(dataSet);
                //re-initialize the parameters
                //to suite the criteria, changes and user input
                InitializeParam();
            }
            catch (Exception x)
            {
                // The new exception carries only the original message text after a fixed prefix.
                // InitializeParam is skipped when Save fails.
                throw new Exception("Error found with details: \n\t" + x.Message);
            }
        }

        /// <summary>
        /// A connection given to the constructor wins; otherwise the base class's ActiveConnection
        /// is used.
        /// </summary>
        public IDbConnection GetConnection()
        {
            if (connection != null)
                return connection;
            else
                return this.ActiveConnection;
        }

        public IDbTransaction GetTransaction()
        {
            return transaction;
        }

        public virtual void DeleteCurrentRow()
        {
            if (currentRow != null)
            {
                // An Added row that was never saved leaves the table at once. A loaded row is
                // marked Deleted and is removed from the database on Save. The cursor keeps
                // pointing at the row in both cases.
                currentRow.Delete();
            }
        }

        /// <summary>
        /// Returns Detached when there is no cursor row.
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

        public int RowCount
        {
            get
            {
                int rows = 0;
                if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
                {
                    // The default view counts current rows only, so a row marked Deleted stops
                    // counting before Save.
                    rows = dataSet.Tables[0].DefaultView.Count;
                }
                return rows;
            }
        }

        /// <summary>
        /// On an empty view, both the cursor and the enumerator stay null.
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
                    // Moves to the first view row, so the cursor starts there and not before it.
                    enumerator.MoveNext();
                    DataRowView rowView = enumerator.Current as DataRowView;
                    currentRow = rowView.Row;
                }
            }
        }

        /// <summary>
        /// At the end of the view this returns false and leaves the cursor on the last row.
        /// </summary>
        public Boolean MoveNext()
        {
            Boolean retVal = false;
            if (enumerator != null && enumerator.MoveNext())
            {
                DataRowView rowView = enumerator.Current as DataRowView;
                currentRow = rowView.Row;
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Removes rows but keeps the tables and their schema, so a later AddNew does not query
        /// again. Returns true only when table 0 exists and is now empty.
        /// </summary>
        public Boolean ClearDataSet()
        {
            Boolean retVal = false;
            dataSet.Clear();
            if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
                retVal = true;
            return retVal;
        }

        /// <summary>
        /// Exposes the shared DataSet itself, so changes made through it are seen by Save.
        /// </summary>
        public DataSet GetDataSet
        {
            get
            {
                return dataSet;
            }
        }

        protected IDbCommand CreateInsertCommand(Dictionary<String, Object> param)
        {
            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            // Writes only CODE and DESC, with the category fixed to 'LEA'. Other column values in
            // the row are not inserted.
            cmd.CommandText = "INSERT INTO CODE (CODE, CATEGORY, [DESC]) VALUES ("
            + GetParamSyntax() + "CODE, 'LEA', "
            + GetParamSyntax() + "DESC);";
            return cmd;
        }

        protected IDbCommand CreateUpdateCommand(Dictionary<String, Object> param)
        {
            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            // Finds the row by CODE within 'LEA' and writes CODE and DESC only.
            cmd.CommandText = "UPDATE CODE SET CODE="
            + GetParamSyntax() + "CODE, CATEGORY='LEA', "
            + "[DESC]=" + GetParamSyntax() + "DESC "
            + "WHERE CODE=" + GetParamSyntax() + "CODE AND CATEGORY='LEA';";
            return cmd;
        }

        protected IDbCommand CreateDeleteCommand(Dictionary<String, Object> param)
        {
            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            // Deletes by CODE within the 'LEA' category only.
            cmd.CommandText = "DELETE FROM CODE WHERE CODE=" + GetParamSyntax()
            + "CODE AND  CATEGORY='LEA';";

            return cmd;
        }

        #endregion

        #region properties

        /// <summary>
        /// Read-only. Any failure, such as no cursor row, a missing column, DBNull or a different
        /// stored type, returns 0.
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
                    // A DBNull value fails the cast and returns "".
                    return (String)currentRow["CODE"];
                }
                catch 
                {
                    return "";
                }
            }
            set 
            {
                // Needs a cursor row, because there is no null check. The row is written first,
                // then param.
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
                    return (String)currentRow["DESC"];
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

        public virtual int ISACTIVE
        {
            get 
            {
                try
                {
                    // The unboxing cast succeeds only for a stored int. Any other type, or DBNull,
                    // returns 0.
                    return (int)currentRow["ISACTIVE"];
                }
                catch
                {
                    return 0;
                }
            }
            set 
            {
                currentRow["ISACTIVE"] = value;
                param[GetParamSyntax() + "ISACTIVE"] = value;
            }
        }

        public virtual string GROUPCODE
        {
            get
            {
                try
                {
                    return (String)currentRow["GROUPCODE"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["GROUPCODE"] = value;
                param[GetParamSyntax() + "GROUPCODE"] = value;
            }
        }

        public virtual string METHOD
        {
            get
            {
                try
                {
                    return (String)currentRow["METHOD"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["METHOD"] = value;
                param[GetParamSyntax() + "METHOD"] = value;
            }
        }

        public virtual double DAY
        {
            get
            {
                try
                {
                    // The cast requires a stored double. A column holding a decimal 1.5 falls into
                    // the catch and returns 0.
                    return (double)currentRow["DAY"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                // The row and param both hold the double, and Save binds parameters from the row's
                // column.
                currentRow["DAY"] = value;
                param[GetParamSyntax() + "DAY"] = value;
            }
        }
        public virtual string N1CLAIM
        {
            get
            {
                try
                {
                    return (String)currentRow["N1CLAIM"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["N1CLAIM"] = value;
                param[GetParamSyntax() + "N1CLAIM"] = value;
            }
        }
        public virtual string N2CLAIM
        {
            get
            {
                try
                {
                    return (String)currentRow["N2CLAIM"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["N2CLAIM"] = value;
                param[GetParamSyntax() + "N2CLAIM"] = value;
            }
        }

        public virtual string ALLOW_CODE
        {
            get
            {
                try
                {
                    // When the row comes from LoadAllPayrollLV, a NULL ALLOW_CODE has already
                    // become '' in the SQL, so this returns "" the same way either way.
                    return (String)currentRow["ALLOW_CODE"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["ALLOW_CODE"] = value;
                param[GetParamSyntax() + "ALLOW_CODE"] = value;
            }
        }


        #endregion

        #region column name class

        /// <summary>
        /// Holds the same column-name strings that the properties use as row indexers.
        /// </summary>
        public class ColumnNames
        {
            public const String CODE = "CODE";//db field name
            public const String DESC = "DESC";//db field name
            public const String ID = "ID";//db field name
            public const String ISACTIVE = "ISACTIVE";//db field name
            public const String GROUPCODE = "GROUPCODE";//db field name
            public const String METHOD = "METHOD";//db field name
            public const String DAY = "DAY";//db field name
            public const String N1CLAIM = "N1CLAIM";//db field name
            public const String N2CLAIM = "N2CLAIM";//db field name
            public const String ALLOW_CODE = "ALLOW_CODE";//db field name
        }

        #endregion
    }//eof
}
