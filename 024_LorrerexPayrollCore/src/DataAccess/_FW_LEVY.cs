/*
 * Wraps the FW_LEVY table in a disconnected DataSet. The load methods fill the first table of
 * dataSet and point currentRow at a row. The typed properties read and write that row, and Save
 * sends the pending inserts, updates and deletes back through a data adapter. Each edit goes to
 * two places at once: into currentRow and into the param dictionary, which is the parameter set
 * the generated commands are built from. Rows are reached either by a load setting currentRow, or
 * by Rewind followed by MoveNext over the table's default view.
 */
using System;
using System.Data;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
    /// <summary>
    ///	Table DataAccess Class 
    /// </summary>

    public class _FW_LEVY : myDBConnect
    {
        #region Variables

        /// <summary>
        /// Set only by the two-argument constructor; when it is null, GetTransaction returns null
        /// and commands are given no transaction.
        /// </summary>
        public IDbTransaction transaction;
        /// <summary>
        /// Replaced by every load and by Save, so it holds whichever adapter was assigned last.
        /// </summary>
        public IDbDataAdapter dataAdapter;
        /// <summary>
        /// When set, GetConnection prefers it over the base class's ActiveConnection.
        /// </summary>
        public IDbConnection connection;

        /// <summary>
        /// The 1=0 condition matches no row, so filling with this query gives AddNew the table's
        /// columns without loading any data.
        /// </summary>
        private string SelectSQL = "SELECT * FROM FW_LEVY WHERE 1=0";

        /// <summary>
        /// The row the typed properties read and write; it is null until a load, AddNew or Rewind
        /// sets it.
        /// </summary>
        private DataRow currentRow = null;

        /// <summary>
        /// Walks the first table's DefaultView; it is built by Rewind and advanced by MoveNext.
        /// </summary>
        private System.Collections.IEnumerator enumerator = null;
        /// <summary>
        /// Only Tables[0] is ever used, and every fill targets this same DataSet, so rows
        /// accumulate across loads until ClearDataSet.
        /// </summary>
        protected DataSet dataSet = new DataSet();
        #endregion

        #region Constructor
        /// <summary>
        /// Registers one param key per column, each with a null value, so the property setters and
        /// InitializeParam can assign by key; the param field initializer has already run when this
        /// body executes.
        /// </summary>
        public _FW_LEVY() : base()
        {
            param.Add(GetParamSyntax() + "ID", null);
            param.Add(GetParamSyntax() + "YEAR", null);
            param.Add(GetParamSyntax() + "CLASS", null);
            param.Add(GetParamSyntax() + "CATEGORY", null);
            param.Add(GetParamSyntax() + "DESCRIPTION", null);
            param.Add(GetParamSyntax() + "DAILY_RATE", null);
            param.Add(GetParamSyntax() + "MAX_PER_MTH", null);
            param.Add(GetParamSyntax() + "PERIOD_PART", null);
        }

        /// <summary>
        /// Chains to the parameterless constructor so the param keys exist before the connection
        /// and transaction are stored.
        /// </summary>
        public _FW_LEVY(IDbConnection connection, IDbTransaction transaction) : this()
        {
            this.transaction = transaction;
            this.connection = connection;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Keys are GetParamSyntax() plus the column name. Save passes this dictionary to the
        /// command builders, and each property setter keeps its entry in step with currentRow.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, object> param = new System.Collections.Generic.Dictionary<string, object>();

        /// <summary>
        /// Puts every entry back to a typed default: 0 for the numeric columns and an empty string
        /// for the text ones. Save calls it after a successful Update.
        /// </summary>
        public virtual void InitializeParam()
        {
            param[GetParamSyntax() + "ID"] = 0;
            param[GetParamSyntax() + "YEAR"] = "";
            param[GetParamSyntax() + "CLASS"] = "";
            param[GetParamSyntax() + "CATEGORY"] = "";
            param[GetParamSyntax() + "DESCRIPTION"] = "";
            param[GetParamSyntax() + "DAILY_RATE"] = 0;
            param[GetParamSyntax() + "MAX_PER_MTH"] = 0;
            param[GetParamSyntax() + "PERIOD_PART"] = "";
        }

        /// <summary>
        /// The schema query runs only while dataSet has no table; after that, each call just
        /// appends a blank row. The row is added at once, so its RowState is Added and the next
        /// Save will insert it.
        /// </summary>
        public virtual void AddNew()
        {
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

            currentRow = dataSet.Tables[0].NewRow();
            dataSet.Tables[0].Rows.Add(currentRow);
        }

        /// <summary>
        /// Fills with every FW_LEVY row and then calls Rewind. currentRow therefore ends on the
        /// first row of the default view, which is the first row of the whole table, not the first
        /// row this call loaded. loaded looks at all rows in the table: with 2 rows already held
        /// and 0 returned, it still returns true.
        /// </summary>
        public virtual bool LoadAll()
        {
            bool loaded = false;

            dataAdapter = GetAdapter("SELECT * FROM FW_LEVY;", CONNECTSTRING);
            // Only the transaction is attached here; the adapter itself is built from
            // CONNECTSTRING rather than from GetConnection.
            dataAdapter.SelectCommand.Transaction = GetTransaction();
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                loaded = true;
            }

            Rewind();
            return loaded;
        }

        /// <summary>
        /// Rows are appended to whatever dataSet already holds. currentRow becomes the first row
        /// that this query added. Rewind is
        /// not called here, so MoveNext returns false until Rewind is called.
        /// </summary>
        public virtual bool LoadByKey(string YEAR, string CLASS, string CATEGORY)
        {
            bool loaded = false;

            System.Collections.Generic.Dictionary<string, object> param = new System.Collections.Generic.Dictionary<string, object>();
            param.Add(GetParamSyntax() + "YEAR", YEAR);
            param.Add(GetParamSyntax() + "CLASS", CLASS);
            param.Add(GetParamSyntax() + "CATEGORY", CATEGORY);

            IDbCommand selectCommand = CreateParameters(param);
            selectCommand.Connection = GetConnection();
            selectCommand.CommandType = CommandType.Text;
            selectCommand.CommandText = "SELECT * FROM FW_LEVY WHERE YEAR = " + GetParamSyntax() + "YEAR AND CLASS = " + GetParamSyntax() + "CLASS AND CATEGORY = " + GetParamSyntax() + "CATEGORY;";
            selectCommand.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            // Marks where this fill's rows will start. With 3 rows already held and 2 matches,
            // Rows[3] becomes currentRow and the method returns true; with no table yet, it is 0.
            int previousCount = dataSet.Tables.Count > 0 ? dataSet.Tables[0].Rows.Count : 0;
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > previousCount)
            {
                currentRow = dataSet.Tables[0].Rows[previousCount];
                loaded = true;
            }
            // Clears the local dictionary, which shadows the param field, so the field's pending
            // edit values are untouched.
            param.Clear();
            return loaded;
        }

        /// <summary>
        /// Same flow as the three-key overload, with PERIOD_PART added to the match.
        /// </summary>
        public virtual bool LoadByKey(string YEAR, string CLASS, string CATEGORY, string PERIOD_PART)
        {
            bool loaded = false;

            System.Collections.Generic.Dictionary<string, object> param = new System.Collections.Generic.Dictionary<string, object>();
            param.Add(GetParamSyntax() + "YEAR", YEAR);
            param.Add(GetParamSyntax() + "CLASS", CLASS);
            param.Add(GetParamSyntax() + "CATEGORY", CATEGORY);
            param.Add(GetParamSyntax() + "PERIOD_PART", PERIOD_PART);

            IDbCommand selectCommand = CreateParameters(param);
            selectCommand.Connection = GetConnection();
            selectCommand.CommandType = CommandType.Text;
            selectCommand.CommandText = "SELECT * FROM FW_LEVY WHERE YEAR = " + GetParamSyntax() + "YEAR AND CLASS = " + GetParamSyntax() + "CLASS AND CATEGORY = " + GetParamSyntax() + "CATEGORY AND PERIOD_PART = " + GetParamSyntax() + "PERIOD_PART;";
            selectCommand.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            int previousCount = dataSet.Tables.Count > 0 ? dataSet.Tables[0].Rows.Count : 0;
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > previousCount)
            {
                currentRow = dataSet.Tables[0].Rows[previousCount];
                loaded = true;
            }
            param.Clear();
            return loaded;
        }

        /// <summary>
        /// Same flow, matching on YEAR and CLASS only, so several rows can be appended. Only the
        /// first becomes currentRow; the rest are reached through Rewind and MoveNext.
        /// </summary>
        public virtual bool LoadByKey(string YEAR, string CLASS)
        {
            bool loaded = false;

            System.Collections.Generic.Dictionary<string, object> param = new System.Collections.Generic.Dictionary<string, object>();
            param.Add(GetParamSyntax() + "YEAR", YEAR);
            param.Add(GetParamSyntax() + "CLASS", CLASS);

            IDbCommand selectCommand = CreateParameters(param);
            selectCommand.Connection = GetConnection();
            selectCommand.CommandType = CommandType.Text;
            selectCommand.CommandText = "SELECT * FROM FW_LEVY WHERE YEAR = " + GetParamSyntax() + "YEAR AND CLASS = " + GetParamSyntax() + "CLASS;";
            selectCommand.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            int previousCount = dataSet.Tables.Count > 0 ? dataSet.Tables[0].Rows.Count : 0;
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > previousCount)
            {
                currentRow = dataSet.Tables[0].Rows[previousCount];
                loaded = true;
            }
            param.Clear();
            return loaded;
        }

        /// <summary>
        /// Scans the row states first, so that a command is built only for each kind of change
        /// present; unchanged rows need none. With no table yet, Tables[0] throws, and like any
        /// other failure here it is rethrown as a plain Exception carrying the inner message.
        /// </summary>
        public virtual void Save()
        {
            try
            {
                bool added = false;
                bool modified = false;
                bool deleted = false;

                if (dataSet.Tables[0].Rows.Count > 0)
                {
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
                            default:
                                break;
                        }
                    }
                }

                dataAdapter = GetAdapter();

                if (added)
                {
                    // The parameter values are taken from each added row when Update runs.
                    dataAdapter.InsertCommand = CreateInsertCommand(param);
                    dataAdapter.InsertCommand.Connection = GetConnection();
                    dataAdapter.InsertCommand.Transaction = GetTransaction();
                }
                if (modified)
                {
                    // The update and delete builders receive the dictionary after
                    // ResetDictionaryNulls, whereas the insert builder gets param as it stands.
                    dataAdapter.UpdateCommand = CreateUpdateCommand(ResetDictionaryNulls(param));
                    dataAdapter.UpdateCommand.Connection = GetConnection();
                    dataAdapter.UpdateCommand.Transaction = GetTransaction();
                }
                if (deleted)
                {
                    dataAdapter.DeleteCommand = CreateDeleteCommand(ResetDictionaryNulls(param));
                    dataAdapter.DeleteCommand.Connection = GetConnection();
                    dataAdapter.DeleteCommand.Transaction = GetTransaction();
                }
                // A single Update call handles all the added, modified and deleted rows in the
                // table.
                dataAdapter.Update(dataSet);
                // Runs only when Update succeeds; on failure, param keeps the values set before
                // the call.
                InitializeParam();
            }
            catch (Exception ex)
            {
                throw new Exception("Error found with details: \n\t" + ex.Message);
            }
        }
        #endregion

        #region Other Methods

        /// <summary>
        /// Returns the connection supplied to the constructor if there is one, otherwise the base
        /// class's ActiveConnection.
        /// </summary>
        public IDbConnection GetConnection()
        {
            if (connection != null)
                return connection;
            else return ActiveConnection;
        }

        public IDbTransaction GetTransaction()
        {
            return transaction;
        }

        /// <summary>
        /// A row in Added state is removed from the table outright; any other row is marked Deleted
        /// and is removed from the database by the next Save. Does nothing when no row is current.
        /// </summary>
        public virtual void DeleteCurrentRow()
        {
            if (currentRow != null)
            {
                currentRow.Delete();
            }
        }

        /// <summary>
        /// Reports Detached when no table exists or no row is current. Callers can't tell this
        /// apart from a row that really is detached, such as an added row that was then deleted.
        /// </summary>
        public DataRowState RowState()
        {
            if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && currentRow != null)
            {
                return currentRow.RowState;
            }
            return DataRowState.Detached;
        }

        /// <summary>
        /// Counts the DefaultView, which by default leaves out rows marked Deleted. After
        /// DeleteCurrentRow on a loaded row, this count drops by one while Rows.Count does not.
        /// </summary>
        public int RowCount
        {
            get
            {
                int retValue = 0;

                if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
                {
                    retValue = dataSet.Tables[0].DefaultView.Count;
                }

                return retValue;
            }
        }

        /// <summary>
        /// Puts currentRow on the first row of the default view, so deleted rows are skipped. On an
        /// empty view, both currentRow and enumerator end null and MoveNext returns false. Because
        /// Rewind has already consumed the first row, the first MoveNext after it lands on the
        /// second row.
        /// </summary>
        public void Rewind()
        {
            currentRow = null;
            enumerator = null;

            if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
            {
                if (dataSet.Tables[0].DefaultView.Count > 0)
                {
                    enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
                    enumerator.MoveNext();

                    DataRowView rowView = enumerator.Current as DataRowView;
                    currentRow = rowView.Row;
                }
            }
        }

        /// <summary>
        /// Returns false when Rewind has not built an enumerator or the view is used up; currentRow
        /// then stays on the last row reached.
        /// </summary>
        public bool MoveNext()
        {
            bool movedNext = false;

            if (enumerator != null)
            {
                if (enumerator.MoveNext())
                {
                    DataRowView rowView = enumerator.Current as DataRowView;
                    currentRow = rowView.Row;
                    movedNext = true;
                }
            }
            return movedNext;
        }

        /// <summary>
        /// Removes every row but keeps the table and its schema, so a later AddNew skips the schema
        /// query. Returns false only when no table has ever been filled.
        /// </summary>
        public bool ClearDataSet()
        {
            bool cleared = false;

            dataSet.Clear();

            if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
                cleared = true;

            return cleared;
        }

        public DataSet GetDataSet
        {
            get { return dataSet; }
        }

        /// <summary>
        /// ID is left out of the column list; only the seven other columns are sent.
        /// </summary>
        protected IDbCommand CreateInsertCommand(System.Collections.Generic.Dictionary<string, object> param)
        {
            IDbCommand insCommand = CreateParameters(param);

            insCommand.CommandType = System.Data.CommandType.Text;
            insCommand.CommandText = "INSERT INTO FW_LEVY(YEAR, CLASS, CATEGORY, DESCRIPTION, DAILY_RATE, MAX_PER_MTH, PERIOD_PART) VALUES (" + GetParamSyntax() + "YEAR, " + GetParamSyntax() + "CLASS, " + GetParamSyntax() + "CATEGORY, " + GetParamSyntax() + "DESCRIPTION, " + GetParamSyntax() + "DAILY_RATE, " + GetParamSyntax() + "MAX_PER_MTH, " + GetParamSyntax() + "PERIOD_PART);";
            BindToColumns(insCommand, dataSet.Tables[0], DataRowVersion.Current);

            return insCommand;
        }

        protected IDbCommand CreateUpdateCommand(System.Collections.Generic.Dictionary<string, object> param)
        {
            IDbCommand updateCommand = CreateParameters(param);

            updateCommand.CommandType = System.Data.CommandType.Text;
            // The row that changes is the one whose ID is held in the edited row.
            updateCommand.CommandText = "UPDATE FW_LEVY SET YEAR=" + GetParamSyntax() + "YEAR, CLASS=" + GetParamSyntax() + "CLASS, CATEGORY=" + GetParamSyntax() + "CATEGORY, DESCRIPTION=" + GetParamSyntax() + "DESCRIPTION, DAILY_RATE=" + GetParamSyntax() + "DAILY_RATE, MAX_PER_MTH=" + GetParamSyntax() + "MAX_PER_MTH, PERIOD_PART=" + GetParamSyntax() + "PERIOD_PART WHERE ID=" + GetParamSyntax() + "ID;";
            BindToColumns(updateCommand, dataSet.Tables[0], DataRowVersion.Current);

            return updateCommand;
        }

        protected IDbCommand CreateDeleteCommand(System.Collections.Generic.Dictionary<string, object> param)
        {
            IDbCommand delCommand = CreateParameters(param);

            delCommand.CommandType = System.Data.CommandType.Text;
            // The row removed is the one whose original ID is in the deleted row.
            delCommand.CommandText = "DELETE FROM FW_LEVY WHERE ID=" + GetParamSyntax() + "ID;";
            // The Original version is bound because a deleted row's current values can no longer
            // be read.
            BindToColumns(delCommand, dataSet.Tables[0], DataRowVersion.Original);

            return delCommand;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Read-only, with no setter, so the key can't be changed through this class.
        /// </summary>
        public virtual int ID
        {
            get
            {
                try
                {
                    return (int)currentRow["ID"];
                }
                catch { return 0; }
            }
        }


        /// <summary>
        /// Like every getter here, any failure in the read yields the type's default instead of an
        /// exception; that covers a null currentRow and a DBNull value that can't be cast. For this
        /// column, that default is an empty string.
        /// </summary>
        public virtual string YEAR
        {
            get
            {
                try
                {
                    return (string)currentRow["YEAR"];
                }
                catch { return ""; }
            }
            // Setters have no such guard: with no current row, they throw. Each one writes both
            // the row and the matching param entry.
            set
            {
                currentRow["YEAR"] = value;
                param[GetParamSyntax() + "YEAR"] = value;
            }
        }


        public virtual string CLASS
        {
            get
            {
                try
                {
                    return (string)currentRow["CLASS"];
                }
                catch { return ""; }
            }
            set
            {
                currentRow["CLASS"] = value;
                param[GetParamSyntax() + "CLASS"] = value;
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
                catch { return ""; }
            }
            set
            {
                currentRow["CATEGORY"] = value;
                param[GetParamSyntax() + "CATEGORY"] = value;
            }
        }


        public virtual string DESCRIPTION
        {
            get
            {
                try
                {
                    return (string)currentRow["DESCRIPTION"];
                }
                catch { return ""; }
            }
            set
            {
                currentRow["DESCRIPTION"] = value;
                param[GetParamSyntax() + "DESCRIPTION"] = value;
            }
        }


        /// <summary>
        /// A column value not stored as a double, for example a decimal, fails the unboxing cast
        /// and reads as 0.
        /// </summary>
        public virtual double DAILY_RATE
        {
            get
            {
                try
                {
                    return (double)currentRow["DAILY_RATE"];
                }
                catch { return 0; }
            }
            set
            {
                currentRow["DAILY_RATE"] = value;
                param[GetParamSyntax() + "DAILY_RATE"] = value;
            }
        }


        /// <summary>
        /// Uses the same cast rule as DAILY_RATE, so any failed read returns 0.
        /// </summary>
        public virtual double MAX_PER_MTH
        {
            get
            {
                try
                {
                    return (double)currentRow["MAX_PER_MTH"];
                }
                catch { return 0; }
            }
            set
            {
                currentRow["MAX_PER_MTH"] = value;
                param[GetParamSyntax() + "MAX_PER_MTH"] = value;
            }
        }

        /// <summary>
        /// Part of the four-key LoadByKey match, and written by the insert and update commands like
        /// the other text columns.
        /// </summary>
        public virtual string PERIOD_PART
        {
            get
            {
                try
                {
                    return (string)currentRow["PERIOD_PART"];
                }
                catch { return ""; }
            }
            set
            {
                currentRow["PERIOD_PART"] = value;
                param[GetParamSyntax() + "PERIOD_PART"] = value;
            }
        }


        /// <summary>
        /// Constant names that match the column keys used by the property indexers, so callers can
        /// refer to a column without a bare string.
        /// </summary>
        public class ColumnNames
        {
            public const string ID = "ID";
            public const string YEAR = "YEAR";
            public const string CLASS = "CLASS";
            public const string CATEGORY = "CATEGORY";
            public const string DESCRIPTION = "DESCRIPTION";
            public const string DAILY_RATE = "DAILY_RATE";
            public const string MAX_PER_MTH = "MAX_PER_MTH";
            public const string PERIOD_PART = "PERIOD_PART";
        }
        #endregion
    }
}
