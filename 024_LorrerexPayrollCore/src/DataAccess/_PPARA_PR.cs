/*
 * Wraps the PPARA_PR table in a record object that works like a cursor. Load methods fill one
 * shared DataSet, and currentRow, together with an enumerator over the table's DefaultView, picks
 * the row that the typed properties read and write. Save sends added, modified and deleted rows
 * back through a data adapter. Each property setter writes its value to both the current row and
 * the shared param dictionary, and Save builds its commands from that dictionary, so values are
 * set after AddNew or a load and before Save. Every command gets its connection from GetConnection
 * and the stored transaction, and Save and LoadByKey2 reset param to defaults when they finish.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
namespace Lorrerex.PayrollCore.DataAccess
{
    /// <summary>
    /// GetParamSyntax, CreateParameters, GetAdapter, GetCommand, ActiveConnection,
    /// ResetDictionaryNulls and BindToColumns are inherited. Every parameter name built here is the
    /// GetParamSyntax prefix followed by a column name, and the same prefix goes into the SQL text,
    /// so dictionary keys and placeholders match.
    /// </summary>
    public class _PPARA_PR : Lorrerex.PayrollCore.Connection.myDBConnect
    {
        #region declaration
        /// <summary>
        /// Stays null when the parameterless constructor is used, and then every command runs with
        /// a null Transaction.
        /// </summary>
        public IDbTransaction transaction;
        /// <summary>
        /// Each load method and Save replace it, so it only ever holds the adapter of the most
        /// recent call.
        /// </summary>
        public IDbDataAdapter dataAdapter;
        /// <summary>
        /// When null, GetConnection falls back to the inherited ActiveConnection.
        /// </summary>
        public IDbConnection connection;
        /// <summary>
        /// The 1=0 condition matches no row, so filling with this query gives AddNew a table that
        /// has the PPARA_PR columns but no data rows.
        /// </summary>
        string SelectSQL = "SELECT * FROM PPARA_PR WHERE 1=0";
        /// <summary>
        /// The row that every column property reads and writes. It is null until a load, AddNew or
        /// Rewind finds a row; while it is null, getters return their defaults and setters throw.
        /// </summary>
        DataRow currentRow = null;
        /// <summary>
        /// Enumerates the DefaultView of table 0. Rewind creates it and MoveNext advances it, and
        /// while it is null MoveNext returns false.
        /// </summary>
        IEnumerator enumerator = null;
        /// <summary>
        /// All loads fill this same DataSet and all members use its first table, so rows from
        /// successive loads collect in one table until ClearDataSet, ClearTable or LoadByKey2
        /// removes them.
        /// </summary>
        protected DataSet dataSet = new DataSet();
        /// <summary>
        /// Maps prefixed column names to the values Save binds. Setters keep it in step with the
        /// last value written, and Save and LoadByKey2 reset it.
        /// </summary>
        public Dictionary<string, object> param = new Dictionary<string, object>();
        #endregion
        #region Class Constructors
        /// <summary>
        /// Registers 24 keys with null values. Dictionary.Add throws on a duplicate key, so each
        /// column name can be listed only once, and later code writes through the indexer so the
        /// key set never changes.
        /// </summary>
        public _PPARA_PR()
             : base()
        {
            param.Add(GetParamSyntax() + "ID", null);
            param.Add(GetParamSyntax() + "PRORATE_CODE", null);
            param.Add(GetParamSyntax() + "PRORATE_AMT", null);
            param.Add(GetParamSyntax() + "IS_NPL", null);
            param.Add(GetParamSyntax() + "IS_ANL", null);
            param.Add(GetParamSyntax() + "IS_SIC", null);
            param.Add(GetParamSyntax() + "IS_ABSENT", null);
            param.Add(GetParamSyntax() + "IS_NSP", null);
            param.Add(GetParamSyntax() + "OTH1", null);
            param.Add(GetParamSyntax() + "OTH2", null);
            param.Add(GetParamSyntax() + "OTH3", null);
            param.Add(GetParamSyntax() + "OTH4", null);
            param.Add(GetParamSyntax() + "OTH5", null);
            param.Add(GetParamSyntax() + "OTH6", null);
            param.Add(GetParamSyntax() + "OTH7", null);
            param.Add(GetParamSyntax() + "OTH8", null);
            param.Add(GetParamSyntax() + "OTH9", null);
            param.Add(GetParamSyntax() + "OTH10", null);
            param.Add(GetParamSyntax() + "OTH11", null);
            param.Add(GetParamSyntax() + "OTH12", null);
            param.Add(GetParamSyntax() + "OTH13", null);
            param.Add(GetParamSyntax() + "OTH14", null);
            param.Add(GetParamSyntax() + "OTH15", null);
            param.Add(GetParamSyntax() + "DEDUCT_CODE", null);
        }
        /// <summary>
        /// Keeps the transaction but leaves connection null, so commands use the inherited
        /// ActiveConnection.
        /// </summary>
        public _PPARA_PR(IDbTransaction transaction)
        : this()
        {
            this.transaction = transaction;
        }

        /// <summary>
        /// Every command this object builds uses both values as given.
        /// </summary>
        public _PPARA_PR(IDbConnection connection, IDbTransaction transaction) : this()
        {
            this.transaction = transaction;
            this.connection = connection;
        }
        #endregion
        /// <summary>
        /// Writes through the indexer, so each key stays and only its value changes: strings become
        /// "" and the two numeric entries become 0.
        /// </summary>
        public virtual void InitializeParam()
        {
            // ID and PRORATE_AMT get the int 0, not a double, so after a reset PRORATE_AMT holds a
            // boxed int rather than the double its setter stores.
            param[GetParamSyntax() + "ID"] = 0;
            param[GetParamSyntax() + "PRORATE_CODE"] = "";
            param[GetParamSyntax() + "PRORATE_AMT"] = 0;
            param[GetParamSyntax() + "IS_NPL"] = "";
            param[GetParamSyntax() + "IS_ANL"] = "";
            param[GetParamSyntax() + "IS_SIC"] = "";
            param[GetParamSyntax() + "IS_ABSENT"] = "";
            param[GetParamSyntax() + "IS_NSP"] = "";
            param[GetParamSyntax() + "OTH1"] = "";
            param[GetParamSyntax() + "OTH2"] = "";
            param[GetParamSyntax() + "OTH3"] = "";
            param[GetParamSyntax() + "OTH4"] = "";
            param[GetParamSyntax() + "OTH5"] = "";
            param[GetParamSyntax() + "OTH6"] = "";
            param[GetParamSyntax() + "OTH7"] = "";
            param[GetParamSyntax() + "OTH8"] = "";
            param[GetParamSyntax() + "OTH9"] = "";
            param[GetParamSyntax() + "OTH10"] = "";
            param[GetParamSyntax() + "OTH11"] = "";
            param[GetParamSyntax() + "OTH12"] = "";
            param[GetParamSyntax() + "OTH13"] = "";
            param[GetParamSyntax() + "OTH14"] = "";
            param[GetParamSyntax() + "OTH15"] = "";
            param[GetParamSyntax() + "DEDUCT_CODE"] = "";
        }

        /// <summary>
        /// Appends one empty row in the Added state and makes it current; its column values are
        /// then filled through the property setters.
        /// </summary>
        public virtual void AddNew()
        {
            // The schema query runs only on the first AddNew into an empty DataSet. Later calls
            // reuse table 0, so several AddNew calls stack Added rows in the same table.
            if (dataSet.Tables.Count == 0)
            {
                IDbCommand SelectCommand = GetCommand();
                SelectCommand.Connection = GetConnection();
                SelectCommand.CommandType = CommandType.Text;

                SelectCommand.Transaction = GetTransaction();
                SelectCommand.CommandText = SelectSQL;
                dataAdapter = GetAdapter();
                dataAdapter.SelectCommand = SelectCommand;
                dataAdapter.Fill(dataSet);
            }

            // NewRow takes the table's columns, and Rows.Add gives the row the Added state that
            // Save looks for.
            currentRow = dataSet.Tables[0].NewRow();
            dataSet.Tables[0].Rows.Add(currentRow);
        }

        /// <summary>
        /// Returns true when table 0 holds any row after the fill, and leaves the cursor on the
        /// first row of the default view.
        /// </summary>
        public virtual bool LoadAll()
        {
            bool flag = false;                        
            // This GetAdapter overload takes the SQL and connect string, but the next two lines
            // still set the transaction and connection on the select command, so GetConnection
            // decides which connection runs it.
            dataAdapter = GetAdapter("SELECT * FROM PPARA_PR;", GetConnectString);
            dataAdapter.SelectCommand.Transaction = GetTransaction();
            dataAdapter.SelectCommand.Connection = GetConnection();
            dataAdapter.Fill(dataSet);
            // Counts every row in table 0, including rows kept from earlier loads, because Fill
            // appends to the existing table.
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                flag = true;
            }
            // Runs even when no row was found, and in that case Rewind leaves currentRow and the
            // enumerator null.
            Rewind();
            return flag;
        }
        /// <summary>
        /// Loads the rows whose PRORATE_CODE equals the argument and makes the first row of table 0
        /// current. Returns false when table 0 ends up empty.
        /// </summary>
        public virtual bool LoadByKey(string PRORATE_CODE)
        {
            bool flag = false;
            Dictionary<string, object> Param = new Dictionary<string, object>();
            // The value goes in as a bound parameter, not into the SQL text.
            Param.Add(GetParamSyntax() + "PRORATE_CODE", PRORATE_CODE);
            IDbCommand SelectCommand = CreateParameters(Param);
            SelectCommand.Connection = GetConnection();
            SelectCommand.CommandType = CommandType.Text;
            SelectCommand.CommandText = "SELECT * FROM PPARA_PR WHERE PRORATE_CODE = " + GetParamSyntax() + "PRORATE_CODE;";
            SelectCommand.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = SelectCommand;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                // Rewind builds the enumerator that MoveNext uses. The next line then pins
                // currentRow to Rows[0], which is also the first view row as long as the view is
                // unsorted and the first row is not Deleted.
                Rewind();
                currentRow = dataSet.Tables[0].Rows[0];
                flag = true;
            }
            // Only this local dictionary is cleared; the shared param keeps its values.
            Param.Clear();
            return flag;
        }

        /// <summary>
        /// Returns the distinct, non-blank values of one column for a given PROFILECODE. The first
        /// argument is matched against PROFILECODE, not against PRORATE_CODE.
        /// </summary>
        public virtual bool LoadByKeyDistinct(string PRORATE_CODE, string ColumnName)
        {
            bool flag = false;
            // ColumnName goes straight into the SQL text because a column name cannot be bound as
            // a parameter. It is checked first, and an unusable name returns false without
            // querying.
            if (!IsValidColumnName(ColumnName))
                return flag;
            Dictionary<string, object> Param = new Dictionary<string, object>();
            Param.Add(GetParamSyntax() + "PROFILECODE", PRORATE_CODE);
            IDbCommand SelectCommand = CreateParameters(Param);
            SelectCommand.Connection = GetConnection();
            SelectCommand.CommandType = CommandType.Text;
            // Example: ColumnName "OTH1" gives SELECT DISTINCT OTH1 ... WHERE PROFILECODE = the
            // bound value, and RTRIM(OTH1)<>'' leaves out values made only of spaces, so "   " is
            // not returned.
            SelectCommand.CommandText = "SELECT DISTINCT " + ColumnName + " FROM PPARA_PR WHERE PROFILECODE = " + GetParamSyntax() + "PROFILECODE AND (" + ColumnName + " <> NULL OR RTRIM(" + ColumnName + ")<>'')";
            SelectCommand.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = SelectCommand;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = dataSet.Tables[0].Rows[0];
                flag = true;
            }
            Param.Clear();
            return flag;
        }

        /// <summary>
        /// Accepts only non-empty names made of letters, digits and underscores. For example,
        /// "OTH_1" passes, "OTH 1" fails on the space, and null or "" fails at once.
        /// </summary>
        private static bool IsValidColumnName(string columnName)
        {
            if (string.IsNullOrEmpty(columnName))
                return false;
            foreach (char c in columnName)
            {
                if (!char.IsLetterOrDigit(c) && c != '_')
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Works like the one-key overload, but both PRORATE_CODE and PROFILECODE must match, and
        /// both are bound parameters.
        /// </summary>
        public virtual bool LoadByKey(string PRORATE_CODE, string PROFILECODE)
        {
            bool flag = false;
            Dictionary<string, object> Param = new Dictionary<string, object>();
            Param.Add(GetParamSyntax() + "PRORATE_CODE", PRORATE_CODE);
            Param.Add(GetParamSyntax() + "PROFILECODE", PROFILECODE);
            IDbCommand SelectCommand = CreateParameters(Param);
            SelectCommand.Connection = GetConnection();
            SelectCommand.CommandType = CommandType.Text;
            SelectCommand.CommandText = "SELECT * FROM PPARA_PR WHERE PRORATE_CODE = " + GetParamSyntax() + "PRORATE_CODE AND PROFILECODE = " + GetParamSyntax() + "PROFILECODE ";
            SelectCommand.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = SelectCommand;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = dataSet.Tables[0].Rows[0];
                flag = true;
            }
            Param.Clear();
            return flag;
        }

        /// <summary>
        /// Looks rows up by DEDUCT_CODE instead of PRORATE_CODE, but only when PPARA_PR has a
        /// DEDUCT_CODE column. When the column is absent it returns false and leaves the loaded
        /// rows in place.
        /// </summary>
        public virtual bool LoadByKey2(string PRORATE_CODE, string PROFILECODE)
        {
            // Built from the shared param dictionary, although the probe SQL uses none of its
            // parameters.
            IDbCommand Command = CreateParameters(param); 

            Command.Connection = GetConnection();
            Command.CommandType = CommandType.Text;

            // Checks the SQL Server catalog for the column. When the column exists the batch
            // returns a result set; when it does not, the batch returns none and the probe DataSet
            // ends with no table.
            Command.CommandText = "IF EXISTS(SELECT 1 FROM sys.columns WHERE NAME = N'DEDUCT_CODE' AND Object_ID = Object_ID(N'PPARA_PR')) " +
                "\r\n BEGIN SELECT * FROM PPARA_PR" +
                " \r\n END";
            Command.Transaction = GetTransaction();

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = Command;
            // A separate DataSet keeps the probe's full-table result out of dataSet.
            DataSet probeSet = new DataSet();
            dataAdapter.Fill(probeSet);

            bool flag = false;

            // Example: with no DEDUCT_CODE column, Tables.Count is 0, so the lookup is skipped and
            // flag stays false.
            if (probeSet.Tables.Count > 0)
            {
                // Rows from earlier loads are dropped here so that row 0 after the fill belongs
                // to the DEDUCT_CODE lookup and not to other rows.
                dataSet.Clear();

                Dictionary<string, object> Param = new Dictionary<string, object>();
                Param.Add(GetParamSyntax() + "PRORATE_CODE", PRORATE_CODE);
                Param.Add(GetParamSyntax() + "PROFILECODE", PROFILECODE);
                IDbCommand SelectCommand = CreateParameters(Param);
                SelectCommand.Connection = GetConnection();
                SelectCommand.CommandType = CommandType.Text;
                // The PRORATE_CODE argument is compared with the DEDUCT_CODE column here, not with
                // PRORATE_CODE.
                SelectCommand.CommandText = "SELECT * FROM PPARA_PR WHERE DEDUCT_CODE = " + GetParamSyntax() + "PRORATE_CODE AND PROFILECODE = " + GetParamSyntax() + "PROFILECODE ";
                SelectCommand.Transaction = GetTransaction();
                dataAdapter = GetAdapter();
                dataAdapter.SelectCommand = SelectCommand;
                dataAdapter.Fill(dataSet);
                if (dataSet.Tables[0].Rows.Count > 0)
                {
                    Rewind();
                    currentRow = dataSet.Tables[0].Rows[0];
                    flag = true;
                }
            }
            // This resets the values in the shared param dictionary to their defaults and keeps
            // every key, so the commands built by Save can still bind all of them.
            InitializeParam();
            // The reset above runs on both branches, so values that setters stored before this
            // call are gone by the time Save binds its commands.
            return flag;
        }
        /// <summary>
        /// Finds which kinds of row change exist in table 0, attaches one command for each kind,
        /// and lets the adapter apply them in a single Update call.
        /// </summary>
        public virtual void Save()
        {
            bool insert = false;
            bool update = false;
            bool delete = false;

            try
            {

                // Unchanged and Detached rows set no flag, so a table that holds only unchanged
                // rows gets no commands and Update has nothing to send.
                if (dataSet.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in dataSet.Tables[0].Rows)
                    {
                        switch (dr.RowState)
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


                // Creates a fresh adapter each time, so commands from an earlier Save are not
                // carried over.
                dataAdapter = GetAdapter();

                if (insert)
                {
                    // The insert binds from the shared param dictionary rather than from row
                    // columns. The values written are whatever the column setters last stored, so
                    // with several added rows, each row is saved with the same values. The update
                    // and delete read each changed row's own values.
                    dataAdapter.InsertCommand = CreateInsertCommand(param);
                    dataAdapter.InsertCommand.Connection = GetConnection();
                    dataAdapter.InsertCommand.Transaction = GetTransaction();
                }
                // Example: one loaded row changed through a setter is Modified, so only the update
                // command is built.
                if (update)
                {
                    // ResetDictionaryNulls is inherited, and its result is what the update and
                    // delete commands build their parameters from.
                    dataAdapter.UpdateCommand = CreateUpdateCommand(ResetDictionaryNulls(param));
                    dataAdapter.UpdateCommand.Connection = GetConnection();
                    dataAdapter.UpdateCommand.Transaction = GetTransaction();
                }
                if (delete)
                {
                    dataAdapter.DeleteCommand = CreateDeleteCommand(ResetDictionaryNulls(param));
                    dataAdapter.DeleteCommand.Connection = GetConnection();
                    dataAdapter.DeleteCommand.Transaction = GetTransaction();
                }
                // Sends every Added, Modified and Deleted row, and each kind present already has
                // its command from the flags above.
                dataAdapter.Update(dataSet);
                // Runs only when Update succeeds, so after an exception param keeps its values.
                InitializeParam();
            }
            catch (Exception ex)
            {
                // Only the message text is carried over: the new Exception has no inner exception,
                // so the original type and stack trace do not reach the caller.
                throw new Exception("Error found with details: \n" + "\t" + ex.Message);
            }
        }

        /// <summary>
        /// Prefers the connection passed to the constructor and otherwise uses the inherited
        /// ActiveConnection.
        /// </summary>
        public IDbConnection GetConnection()
        {
            if (connection != null)
                return connection;
            else
                return ActiveConnection;
        }

        /// <summary>
        /// Returns null when no transaction was passed in.
        /// </summary>
        public IDbTransaction GetTransaction()
        {
            return transaction;
        }
        /// <summary>
        /// DataRow.Delete marks a loaded row Deleted so that Save's delete command removes it. An
        /// Added row that was never saved is instead taken out of the table at once and is never
        /// sent.
        /// </summary>
        public virtual void DeleteCurrentRow()
        {
            if (currentRow != null)
            {
                currentRow.Delete();
            }
        }
        /// <summary>
        /// Reports the state of currentRow, or Detached when there is none. Detached is also what
        /// an Added row reports after DeleteCurrentRow removes it.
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
        /// Counts rows in the default view, which leaves out Deleted rows. For example, three
        /// loaded rows with one deleted give RowCount 2 while Rows.Count is 3, and the count is 0
        /// when no table exists.
        /// </summary>
        public int RowCount
        {
            get
            {
                int val = 0;
                if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
                {
                    val = dataSet.Tables[0].DefaultView.Count;
                }
                return val;
            }
        }

        /// <summary>
        /// Places the cursor on the first default-view row, so a full pass is: Rewind or a load,
        /// then read, then repeat while MoveNext returns true.
        /// </summary>
        public void Rewind()
        {
            currentRow = null;
            enumerator = null;
            if (dataSet.Tables[0] != null)
            {
                if (dataSet.Tables[0].DefaultView.Count > 0)
                {
                    // MoveNext is called once here, so the enumerator already stands on the first
                    // row and the caller's first MoveNext goes to the second.
                    enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
                    enumerator.MoveNext();
                    DataRowView drv = enumerator.Current as DataRowView;
                    currentRow = drv.Row;
                }
            }
        }

        /// <summary>
        /// Moves to the next default-view row and returns true. At the end it returns false and
        /// leaves currentRow on the last row.
        /// </summary>
        public bool MoveNext()
        {
            bool flag = false;
            if (enumerator != null)
            {
                if (enumerator.MoveNext())
                {
                    DataRowView drv = enumerator.Current as DataRowView;
                    currentRow = drv.Row;
                    flag = true;
                }
            }
            return flag;
        }

        /// <summary>
        /// DataSet.Clear removes rows but keeps the tables and their columns, so the result is true
        /// whenever table 0 exists. currentRow and the enumerator are not reset here.
        /// </summary>
        public bool ClearDataSet()
        {
            bool flag = false;
            dataSet.Clear();
            if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
                flag = true;

            return flag;
        }

        /// <summary>
        /// Replaces the DataSet and drops its tables and columns, so the next AddNew runs the
        /// schema query again because Tables.Count is 0.
        /// </summary>
        public void ClearTable()
        {
            dataSet = new DataSet();
        }

        /// <summary>
        /// Returns the live DataSet, so edits made through it are what Save sends.
        /// </summary>
        public DataSet GetDataSet
        {
            get { return dataSet; }
        }

        /// <summary>
        /// Writes 12 columns: PRORATE_CODE, PRORATE_AMT, IS_NPL to IS_NSP, and OTH1 to OTH5. ID,
        /// OTH6 to OTH15 and DEDUCT_CODE are not in the list, so the insert does not store values
        /// set on them for a new row.
        /// </summary>
        protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
        {
            IDbCommand InsertCommand = CreateParameters(param);
            InsertCommand.CommandType = CommandType.Text;
            InsertCommand.CommandText = "INSERT INTO PPARA_PR(PRORATE_CODE, PRORATE_AMT, IS_NPL, IS_ANL, IS_SIC, IS_ABSENT, IS_NSP, OTH1, OTH2, OTH3, OTH4, OTH5) " +
            "VALUES (" + GetParamSyntax() + "PRORATE_CODE, " + GetParamSyntax() + "PRORATE_AMT, " + GetParamSyntax() + "IS_NPL, " + GetParamSyntax() + "IS_ANL, " + GetParamSyntax() + "IS_SIC, " + GetParamSyntax() + "IS_ABSENT, " + GetParamSyntax() + "IS_NSP, " + GetParamSyntax() + "OTH1, " + GetParamSyntax() + "OTH2, " + GetParamSyntax() + "OTH3, " + GetParamSyntax() + "OTH4, " + GetParamSyntax() + "OTH5);";
            return InsertCommand;
        }

        /// <summary>
        /// Sets the same 12 columns that the insert writes, so Save never changes OTH6 to OTH15 or
        /// DEDUCT_CODE.
        /// </summary>
        protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
        {
            IDbCommand UpdateCommand = CreateParameters(param);
            UpdateCommand.CommandType = CommandType.Text;

            // Rows are matched by the ID of the row being saved.
            UpdateCommand.CommandText = "UPDATE PPARA_PR SET PRORATE_CODE=" + GetParamSyntax() + "PRORATE_CODE, PRORATE_AMT=" + GetParamSyntax() + "PRORATE_AMT, IS_NPL=" + GetParamSyntax() +
            "IS_NPL, IS_ANL=" + GetParamSyntax() + "IS_ANL, IS_SIC=" + GetParamSyntax() + "IS_SIC, IS_ABSENT=" + GetParamSyntax() + "IS_ABSENT, IS_NSP=" + GetParamSyntax() + "IS_NSP, OTH1=" + GetParamSyntax() + "OTH1, OTH2=" + GetParamSyntax() + "OTH2, OTH3=" + GetParamSyntax() + "OTH3, OTH4=" + GetParamSyntax() + "OTH4, OTH5=" + GetParamSyntax() + "OTH5 WHERE ID=" + GetParamSyntax() + "ID;";
            // Uses the Current version, which holds the values the row has after its edits.
            BindToColumns(UpdateCommand, dataSet.Tables[0], DataRowVersion.Current);
            return UpdateCommand;
        }

        protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
        {
            IDbCommand DeleteCommand = CreateParameters(param);
            DeleteCommand.CommandType = CommandType.Text;
            // The ID to delete is that of the deleted row.
            DeleteCommand.CommandText = "DELETE FROM PPARA_PR WHERE ID=" + GetParamSyntax() + "ID;";
            // A Deleted DataRow has no Current version in ADO.NET, only Original, so the delete
            // reads its values from Original.
            BindToColumns(DeleteCommand, dataSet.Tables[0], DataRowVersion.Original);

            return DeleteCommand;
        }

        #region Column Properties
        /// <summary>
        /// Getters return "" both when currentRow is null and when the column holds DBNull, because
        /// the failed cast is caught. Setters have no catch and throw when currentRow is null.
        /// </summary>
        public virtual string PRORATE_CODE
        {
            get
            {
                try
                {
                    return (string)currentRow["PRORATE_CODE"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                // The row is written first, so if that write throws, param is left unchanged.
                currentRow["PRORATE_CODE"] = value;
                param[GetParamSyntax() + "PRORATE_CODE"] = value;
            }
        }
        /// <summary>
        /// The unbox succeeds only for a value boxed as double. DBNull, a null row or any other
        /// numeric type ends in the catch and gives 0.00.
        /// </summary>
        public virtual double PRORATE_AMT
        {
            get
            {
                try
                {
                    return (double)currentRow["PRORATE_AMT"];
                }
                catch
                {
                    return 0.00;
                }
            }
            set
            {
                currentRow["PRORATE_AMT"] = value;
                param[GetParamSyntax() + "PRORATE_AMT"] = value;
            }
        }
        public virtual string IS_NPL
        {
            get
            {
                try
                {
                    return (string)currentRow["IS_NPL"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["IS_NPL"] = value;
                param[GetParamSyntax() + "IS_NPL"] = value;
            }
        }
        public virtual string IS_ANL
        {
            get
            {
                try
                {
                    return (string)currentRow["IS_ANL"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["IS_ANL"] = value;
                param[GetParamSyntax() + "IS_ANL"] = value;
            }
        }
        public virtual string IS_SIC
        {
            get
            {
                try
                {
                    return (string)currentRow["IS_SIC"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["IS_SIC"] = value;
                param[GetParamSyntax() + "IS_SIC"] = value;
            }
        }
        public virtual string IS_ABSENT
        {
            get
            {
                try
                {
                    return (string)currentRow["IS_ABSENT"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["IS_ABSENT"] = value;
                param[GetParamSyntax() + "IS_ABSENT"] = value;
            }
        }
        public virtual string IS_NSP
        {
            get
            {
                try
                {
                    return (string)currentRow["IS_NSP"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["IS_NSP"] = value;
                param[GetParamSyntax() + "IS_NSP"] = value;
            }
        }
        public virtual string OTH1
        {
            get
            {
                try
                {
                    return (string)currentRow["OTH1"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["OTH1"] = value;
                param[GetParamSyntax() + "OTH1"] = value;
            }
        }
        public virtual string OTH2
        {
            get
            {
                try
                {
                    return (string)currentRow["OTH2"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["OTH2"] = value;
                param[GetParamSyntax() + "OTH2"] = value;
            }
        }
        public virtual string OTH3
        {
            get
            {
                try
                {
                    return (string)currentRow["OTH3"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["OTH3"] = value;
                param[GetParamSyntax() + "OTH3"] = value;
            }
        }
        public virtual string OTH4
        {
            get
            {
                try
                {
                    return (string)currentRow["OTH4"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["OTH4"] = value;
                param[GetParamSyntax() + "OTH4"] = value;
            }
        }
        public virtual string OTH5
        {
            get
            {
                try
                {
                    return (string)currentRow["OTH5"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["OTH5"] = value;
                param[GetParamSyntax() + "OTH5"] = value;
            }
        }
        /// <summary>
        /// OTH6 to OTH15 are kept in the row and in param, but neither the insert nor the update
        /// command includes them.
        /// </summary>
        public virtual string OTH6
        {
            get
            {
                try
                {
                    return (string)currentRow["OTH6"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["OTH6"] = value;
                param[GetParamSyntax() + "OTH6"] = value;
            }
        }
        public virtual string OTH7
        {
            get
            {
                try
                {
                    return (string)currentRow["OTH7"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["OTH7"] = value;
                param[GetParamSyntax() + "OTH7"] = value;
            }
        }
        public virtual string OTH8
        {
            get
            {
                try
                {
                    return (string)currentRow["OTH8"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["OTH8"] = value;
                param[GetParamSyntax() + "OTH8"] = value;
            }
        }
        public virtual string OTH9
        {
            get
            {
                try
                {
                    return (string)currentRow["OTH9"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["OTH9"] = value;
                param[GetParamSyntax() + "OTH9"] = value;
            }
        }
        public virtual string OTH10
        {
            get
            {
                try
                {
                    return (string)currentRow["OTH10"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["OTH10"] = value;
                param[GetParamSyntax() + "OTH10"] = value;
            }
        }
        public virtual string OTH11
        {
            get
            {
                try
                {
                    return (string)currentRow["OTH11"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["OTH11"] = value;
                param[GetParamSyntax() + "OTH11"] = value;
            }
        }
        public virtual string OTH12
        {
            get
            {
                try
                {
                    return (string)currentRow["OTH12"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["OTH12"] = value;
                param[GetParamSyntax() + "OTH12"] = value;
            }
        }
        public virtual string OTH13
        {
            get
            {
                try
                {
                    return (string)currentRow["OTH13"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["OTH13"] = value;
                param[GetParamSyntax() + "OTH13"] = value;
            }
        }
        public virtual string OTH14
        {
            get
            {
                try
                {
                    return (string)currentRow["OTH14"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["OTH14"] = value;
                param[GetParamSyntax() + "OTH14"] = value;
            }
        }
        public virtual string OTH15
        {
            get
            {
                try
                {
                    return (string)currentRow["OTH15"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["OTH15"] = value;
                param[GetParamSyntax() + "OTH15"] = value;
            }
        }

        /// <summary>
        /// Checks for the column first because table 0 may lack DEDUCT_CODE. In that case the
        /// getter gives "" and the setter writes neither the row nor param.
        /// </summary>
        public virtual string DeductCode
        {
            get
            {
                try
                {
                    if (currentRow.Table.Columns.Contains("DEDUCT_CODE")) return (string)currentRow["DEDUCT_CODE"];
                    return "";
                }
                catch
                {
                    return "";
                }
            }
            set
            {

                // This check runs outside any catch, so the setter throws when currentRow is null.
                if (currentRow.Table.Columns.Contains("DEDUCT_CODE"))
                {
                    currentRow["DEDUCT_CODE"] = value;
                    param[GetParamSyntax() + "DEDUCT_CODE"] = value;
                }
            }
        }
        /// <summary>
        /// The getter gives 0 for DBNull or when there is no row. The setter stores only into param
        /// and leaves the row's ID unchanged, so the getter still reads the row's value, not the
        /// one just set.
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
            set
            {
                param[GetParamSyntax() + "ID"] = value;
            }
        }
        #endregion

        #region Column Names
        /// <summary>
        /// Holds constants for the same 24 column names that the param dictionary uses;
        /// PROFILECODE, which several queries filter on, has no constant here.
        /// </summary>
        public class ColumnNames
        {
            public const string PRORATE_CODE = "PRORATE_CODE";
            public const string PRORATE_AMT = "PRORATE_AMT";
            public const string IS_NPL = "IS_NPL";
            public const string IS_ANL = "IS_ANL";
            public const string IS_SIC = "IS_SIC";
            public const string IS_ABSENT = "IS_ABSENT";
            public const string IS_NSP = "IS_NSP";
            public const string OTH1 = "OTH1";
            public const string OTH2 = "OTH2";
            public const string OTH3 = "OTH3";
            public const string OTH4 = "OTH4";
            public const string OTH5 = "OTH5";
            public const string OTH6 = "OTH6";
            public const string OTH7 = "OTH7";
            public const string OTH8 = "OTH8";
            public const string OTH9 = "OTH9";
            public const string OTH10 = "OTH10";
            public const string OTH11 = "OTH11";
            public const string OTH12 = "OTH12";
            public const string OTH13 = "OTH13";
            public const string OTH14 = "OTH14";
            public const string OTH15 = "OTH15";
            public const string DEDUCT_CODE = "DEDUCT_CODE";
            public const string ID = "ID";
        }
        #endregion


    } //end of class
} //end of namespace
