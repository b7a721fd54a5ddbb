/*
 * Keeps EMPMISC rows in an in-memory DataSet, shows one current row through typed column
 * properties, and writes added, changed and deleted rows back to the database. AddNew, LoadAll,
 * LoadByKey and LoadByKeyForRAPL all fill the shared dataSet and set currentRow. Rewind and
 * MoveNext walk the table's default view, and each column setter writes both to currentRow and to
 * the param dictionary. Save reads the row states, builds only the insert, update or delete
 * commands those states need, runs the adapter update and then resets param with InitializeParam.
 * A table must exist in dataSet, made by a load or by AddNew, before Save, Rewind or RowState
 * index Tables[0].
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
    /// <summary>
    /// Uses members of myDBConnect: GetParamSyntax, GetCommand, GetAdapter, CreateParameters,
    /// ActiveConnection, GetConnectString, ResetDictionaryNulls and BindToColumns. Every dictionary
    /// key and every SQL placeholder is GetParamSyntax() joined to a column name, so one string
    /// serves as both the key and the placeholder name.
    /// </summary>
    public class _EMPMISC : myDBConnect
    {
        #region Members and Variables
        /// <summary>
        /// Stays null unless a constructor receives one. GetTransaction returns it as is, so with
        /// the parameterless constructor every command gets a null Transaction.
        /// </summary>
        IDbTransaction transaction;
        /// <summary>
        /// Set by AddNew and LoadAll, and replaced on each Save. LoadByKey and LoadByKeyForRAPL use
        /// a local adapter and leave this field alone.
        /// </summary>
        IDbDataAdapter dataAdapter;
        /// <summary>
        /// When this is null, GetConnection falls back to the inherited ActiveConnection.
        /// </summary>
        IDbConnection connection;
        /// <summary>
        /// The condition 1=0 matches no row. Filling with this query creates the table and its
        /// columns in dataSet without loading data, and AddNew runs it only while no table exists.
        /// </summary>
        String SelectSQL = "SELECT * FROM EMPMISC WHERE 1=0";
        /// <summary>
        /// The row that all column properties read and write. Loads, AddNew, Rewind and MoveNext
        /// move it. While it is null, every getter returns its fallback and every setter throws.
        /// </summary>
        DataRow currentRow = null;
        /// <summary>
        /// Walks Tables[0].DefaultView. Only Rewind creates it, and while it is null MoveNext
        /// returns false.
        /// </summary>
        IEnumerator enumerator = null;
        /// <summary>
        /// Holds every row loaded or added through this object. Each load appends to Tables[0]
        /// rather than replacing its rows, and ClearDataSet empties it.
        /// </summary>
        protected DataSet dataSet = new DataSet();
        /// <summary>
        /// Keys are the provider's parameter prefix plus the column name. Save binds its command
        /// parameters to each DataRow's own columns.
        /// </summary>
        public Dictionary<String, Object> param = new Dictionary<String, Object>();
        #endregion

        #region Constructors
        /// <summary>
        /// Seeds param with one null-valued key per table column: 71 keys, in the same order as the
        /// INSERT column list. Dictionary.Add throws on a duplicate key, so a column listed twice
        /// fails at construction. A new table column must be added here, in InitializeParam, in the
        /// INSERT and UPDATE text, as a property and in ColumnNames.
        /// </summary>
        public _EMPMISC()
        {
            param.Add(GetParamSyntax() + "EMP_NO", null);
            param.Add(GetParamSyntax() + "CHAR1", null);
            param.Add(GetParamSyntax() + "CHAR2", null);
            param.Add(GetParamSyntax() + "CHAR3", null);
            param.Add(GetParamSyntax() + "CHAR4", null);
            param.Add(GetParamSyntax() + "CHAR5", null);
            param.Add(GetParamSyntax() + "CHAR6", null);
            param.Add(GetParamSyntax() + "CHAR7", null);
            param.Add(GetParamSyntax() + "CHAR8", null);
            param.Add(GetParamSyntax() + "CHAR9", null);
            param.Add(GetParamSyntax() + "CHAR10", null);
            param.Add(GetParamSyntax() + "DATE1", null);
            param.Add(GetParamSyntax() + "DATE2", null);
            param.Add(GetParamSyntax() + "DATE3", null);
            param.Add(GetParamSyntax() + "DATE4", null);
            param.Add(GetParamSyntax() + "DATE5", null);
            param.Add(GetParamSyntax() + "DATE6", null);
            param.Add(GetParamSyntax() + "DATE7", null);
            param.Add(GetParamSyntax() + "DATE8", null);
            param.Add(GetParamSyntax() + "DATE9", null);
            param.Add(GetParamSyntax() + "DATE10", null);
            param.Add(GetParamSyntax() + "BOOLEAN1", null);
            param.Add(GetParamSyntax() + "BOOLEAN2", null);
            param.Add(GetParamSyntax() + "BOOLEAN3", null);
            param.Add(GetParamSyntax() + "BOOLEAN4", null);
            param.Add(GetParamSyntax() + "BOOLEAN5", null);
            param.Add(GetParamSyntax() + "BOOLEAN6", null);
            param.Add(GetParamSyntax() + "BOOLEAN7", null);
            param.Add(GetParamSyntax() + "BOOLEAN8", null);
            param.Add(GetParamSyntax() + "BOOLEAN9", null);
            param.Add(GetParamSyntax() + "BOOLEAN10", null);
            param.Add(GetParamSyntax() + "NUMERIC1", null);
            param.Add(GetParamSyntax() + "NUMERIC2", null);
            param.Add(GetParamSyntax() + "NUMERIC3", null);
            param.Add(GetParamSyntax() + "NUMERIC4", null);
            param.Add(GetParamSyntax() + "NUMERIC5", null);
            param.Add(GetParamSyntax() + "NUMERIC6", null);
            param.Add(GetParamSyntax() + "NUMERIC7", null);
            param.Add(GetParamSyntax() + "NUMERIC8", null);
            param.Add(GetParamSyntax() + "NUMERIC9", null);
            param.Add(GetParamSyntax() + "NUMERIC10", null);
            param.Add(GetParamSyntax() + "CHECKFLAG1", null);
            param.Add(GetParamSyntax() + "CHECKFLAG2", null);
            param.Add(GetParamSyntax() + "CHECKFLAG3", null);
            param.Add(GetParamSyntax() + "CHECKFLAG4", null);
            param.Add(GetParamSyntax() + "CHECKFLAG5", null);
            param.Add(GetParamSyntax() + "CHECKFLAG6", null);
            param.Add(GetParamSyntax() + "CHECKFLAG7", null);
            param.Add(GetParamSyntax() + "CHECKFLAG8", null);
            param.Add(GetParamSyntax() + "CHECKFLAG9", null);
            param.Add(GetParamSyntax() + "CHECKFLAG10", null);
            param.Add(GetParamSyntax() + "EXCLUDE60", null);
            param.Add(GetParamSyntax() + "AWS_IND", null);
            param.Add(GetParamSyntax() + "CONFIRM", null);
            param.Add(GetParamSyntax() + "N1CLAIM", null);
            param.Add(GetParamSyntax() + "N2CLAIM", null);
            param.Add(GetParamSyntax() + "N3CLAIM", null);
            param.Add(GetParamSyntax() + "DEMERIT_INDICATOR", null);
            param.Add(GetParamSyntax() + "LOCKED", null);
            param.Add(GetParamSyntax() + "ACCESSDATE", null);
            param.Add(GetParamSyntax() + "ACCESSNUM", null);
            param.Add(GetParamSyntax() + "HOBBY_1", null);
            param.Add(GetParamSyntax() + "HOBBY_2", null);
            param.Add(GetParamSyntax() + "HOBBY_3", null);
            param.Add(GetParamSyntax() + "IR21", null);
            param.Add(GetParamSyntax() + "NO_SDF", null);
            param.Add(GetParamSyntax() + "S_CHAR1", null);
            param.Add(GetParamSyntax() + "S_CHAR2", null);
            param.Add(GetParamSyntax() + "S_CHAR3", null);
            param.Add(GetParamSyntax() + "S_CHAR4", null);
            param.Add(GetParamSyntax() + "S_CHAR5", null);
        }

        /// <summary>
        /// Chains to the parameterless constructor so param is seeded first. The connection stays
        /// null, so GetConnection keeps falling back to ActiveConnection.
        /// </summary>
        public _EMPMISC(IDbTransaction transaction) : this()
        {
            this.transaction = transaction;
        }

        /// <summary>
        /// Stores both arguments as given. A null connection keeps the ActiveConnection fallback,
        /// and the transaction is assigned to every command this object builds.
        /// </summary>
        public _EMPMISC(IDbConnection connection, IDbTransaction transaction) : this()
        {
            this.transaction = transaction;
            this.connection = connection;
        }
        #endregion

        #region Public Operations
        /// <summary>
        /// Resets every param entry to a typed default: an empty string for text columns, the
        /// parsed default date for DATE1 to DATE10 and ACCESSDATE, and 0 for the numeric and
        /// integer columns. Only param is written; values already in DataRows stay as they are.
        /// Save calls this only after Update returns, so after a failed Save param still holds
        /// every value set since the last reset.
        /// </summary>
        public virtual void InitializeParam()
        {
            param[GetParamSyntax() + "EMP_NO"] = "";
            param[GetParamSyntax() + "CHAR1"] = "";
            param[GetParamSyntax() + "CHAR2"] = "";
            param[GetParamSyntax() + "CHAR3"] = "";
            param[GetParamSyntax() + "CHAR4"] = "";
            param[GetParamSyntax() + "CHAR5"] = "";
            param[GetParamSyntax() + "CHAR6"] = "";
            param[GetParamSyntax() + "CHAR7"] = "";
            param[GetParamSyntax() + "CHAR8"] = "";
            param[GetParamSyntax() + "CHAR9"] = "";
            param[GetParamSyntax() + "CHAR10"] = "";
            // Day and month are both 01, so the parse yields the same date whichever day-month
            // order the current culture uses.
            param[GetParamSyntax() + "DATE1"] = DateTime.Parse("01/01/1900");
            param[GetParamSyntax() + "DATE2"] = DateTime.Parse("01/01/1900");
            param[GetParamSyntax() + "DATE3"] = DateTime.Parse("01/01/1900");
            param[GetParamSyntax() + "DATE4"] = DateTime.Parse("01/01/1900");
            param[GetParamSyntax() + "DATE5"] = DateTime.Parse("01/01/1900");
            param[GetParamSyntax() + "DATE6"] = DateTime.Parse("01/01/1900");
            param[GetParamSyntax() + "DATE7"] = DateTime.Parse("01/01/1900");
            param[GetParamSyntax() + "DATE8"] = DateTime.Parse("01/01/1900");
            param[GetParamSyntax() + "DATE9"] = DateTime.Parse("01/01/1900");
            param[GetParamSyntax() + "DATE10"] = DateTime.Parse("01/01/1900");
            param[GetParamSyntax() + "BOOLEAN1"] = "";
            param[GetParamSyntax() + "BOOLEAN2"] = "";
            param[GetParamSyntax() + "BOOLEAN3"] = "";
            param[GetParamSyntax() + "BOOLEAN4"] = "";
            param[GetParamSyntax() + "BOOLEAN5"] = "";
            param[GetParamSyntax() + "BOOLEAN6"] = "";
            param[GetParamSyntax() + "BOOLEAN7"] = "";
            param[GetParamSyntax() + "BOOLEAN8"] = "";
            param[GetParamSyntax() + "BOOLEAN9"] = "";
            param[GetParamSyntax() + "BOOLEAN10"] = "";
            // These are boxed int zeros, while the NUMERIC setters store a Double. The entries
            // hold either type, depending on whether a setter ran since the last reset.
            param[GetParamSyntax() + "NUMERIC1"] = 0;
            param[GetParamSyntax() + "NUMERIC2"] = 0;
            param[GetParamSyntax() + "NUMERIC3"] = 0;
            param[GetParamSyntax() + "NUMERIC4"] = 0;
            param[GetParamSyntax() + "NUMERIC5"] = 0;
            param[GetParamSyntax() + "NUMERIC6"] = 0;
            param[GetParamSyntax() + "NUMERIC7"] = 0;
            param[GetParamSyntax() + "NUMERIC8"] = 0;
            param[GetParamSyntax() + "NUMERIC9"] = 0;
            param[GetParamSyntax() + "NUMERIC10"] = 0;
            param[GetParamSyntax() + "CHECKFLAG1"] = "";
            param[GetParamSyntax() + "CHECKFLAG2"] = "";
            param[GetParamSyntax() + "CHECKFLAG3"] = "";
            param[GetParamSyntax() + "CHECKFLAG4"] = "";
            param[GetParamSyntax() + "CHECKFLAG5"] = "";
            param[GetParamSyntax() + "CHECKFLAG6"] = "";
            param[GetParamSyntax() + "CHECKFLAG7"] = "";
            param[GetParamSyntax() + "CHECKFLAG8"] = "";
            param[GetParamSyntax() + "CHECKFLAG9"] = "";
            param[GetParamSyntax() + "CHECKFLAG10"] = "";
            param[GetParamSyntax() + "EXCLUDE60"] = "";
            param[GetParamSyntax() + "AWS_IND"] = "";
            param[GetParamSyntax() + "CONFIRM"] = "";
            param[GetParamSyntax() + "N1CLAIM"] = "";
            param[GetParamSyntax() + "N2CLAIM"] = "";
            param[GetParamSyntax() + "N3CLAIM"] = "";
            param[GetParamSyntax() + "DEMERIT_INDICATOR"] = "";
            // LOCKED and ACCESSNUM are int properties, so this 0 has the same type their setters
            // store.
            param[GetParamSyntax() + "LOCKED"] = 0;
            param[GetParamSyntax() + "ACCESSDATE"] = DateTime.Parse("01/01/1900");
            param[GetParamSyntax() + "ACCESSNUM"] = 0;
            param[GetParamSyntax() + "HOBBY_1"] = "";
            param[GetParamSyntax() + "HOBBY_2"] = "";
            param[GetParamSyntax() + "HOBBY_3"] = "";
            param[GetParamSyntax() + "IR21"] = "";
            param[GetParamSyntax() + "NO_SDF"] = "";
            param[GetParamSyntax() + "S_CHAR1"] = "";
            param[GetParamSyntax() + "S_CHAR2"] = "";
            param[GetParamSyntax() + "S_CHAR3"] = "";
            param[GetParamSyntax() + "S_CHAR4"] = "";
            param[GetParamSyntax() + "S_CHAR5"] = "";
        }

        /// <summary>
        /// Appends a blank row in the Added state and makes it current, so the next Save inserts
        /// it. Column values stay unset until the properties assign them.
        /// </summary>
        public virtual void AddNew()
        {
            // The schema query runs only once. Later calls reuse the existing table and just
            // append another row.
            if (dataSet.Tables.Count == 0)
            {
                IDbCommand selectCommand = GetCommand();
                selectCommand.Connection = GetConnection();
                selectCommand.CommandType = CommandType.Text;
                selectCommand.Transaction = GetTransaction();
                selectCommand.CommandText = SelectSQL;
                dataAdapter = GetAdapter();
                dataAdapter.SelectCommand = selectCommand;
                // With the no-row query this creates Tables[0] with its columns, so NewRow below
                // has the table's shape.
                dataAdapter.Fill(dataSet);
            }
            currentRow = dataSet.Tables[0].NewRow();
            // NewRow alone gives a Detached row that Save's scan of Rows would never see. Adding
            // it here is what gives it the Added state.
            dataSet.Tables[0].Rows.Add(currentRow);
        }

        /// <summary>
        /// Appends every EMPMISC row to dataSet, then calls Rewind, which sets currentRow to the
        /// first row of the default view and starts the enumerator for MoveNext. The result is true
        /// when Tables[0] holds any row afterwards.
        /// </summary>
        public virtual bool LoadAll()
        {
            bool Loaded = false;
            // The adapter is built from the query text and GetConnectString. The next two lines
            // then give its select command this object's transaction and connection before Fill
            // runs.
            dataAdapter = GetAdapter(
                "SELECT * FROM EMPMISC;",
                GetConnectString);
            dataAdapter.SelectCommand.Transaction = GetTransaction();
            dataAdapter.SelectCommand.Connection = GetConnection();
            dataAdapter.Fill(dataSet);

            // Counts all rows in the table, not only those this Fill added. A table that already
            // held rows returns true even if the query read none.
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                Loaded = true;
            }
            // Rewind replaces the row chosen above with the first row of the default view. The two
            // differ only when Rows[0] is marked Deleted, and currentRow becomes null when the
            // view is empty.
            Rewind();
            return Loaded;
        }

        /// <summary>
        /// Loads the row whose EMP_NO equals the argument and makes it current.
        /// Returns false when no row exists.
        /// </summary>
        public virtual bool LoadByKey(String EMP_NO)
        {
            // Stays false when the query returns no row, and currentRow is then left where it was.
            bool Loaded = false;
            //set WHERE clause
            Dictionary<String, Object> param = new Dictionary<String, Object>();
            // This local dictionary hides the param field, so the lookup leaves the field and its
            // pending values untouched.
            param.Add(GetParamSyntax() + "EMP_NO", EMP_NO);

            //get sql parameters and command
            IDbCommand selectCommand = CreateParameters(param);
            selectCommand.Connection = GetConnection();
            selectCommand.Transaction = GetTransaction();
            selectCommand.CommandType = CommandType.Text;
            // The key is sent as a parameter value; only the placeholder prefix is joined into the
            // text.
            selectCommand.CommandText = "SELECT * FROM EMPMISC WHERE EMP_NO = " + GetParamSyntax() + "EMP_NO;";
            //load data from statement
            IDbDataAdapter dataAdapt = GetAdapter();
            dataAdapt.SelectCommand = selectCommand;
            // Rows are appended to any already loaded, so the first row this call read is taken.
            int filled = dataAdapt.Fill(dataSet);
            // Fill returns the number of rows it appended, so 0 means no match. Unlike LoadAll,
            // this method does not call Rewind, and any enumerator from an earlier Rewind stays in
            // place.
            if (filled > 0)
            {
                // For example, with 3 rows already loaded and 1 row read, Rows.Count is 4 and the
                // index is 4 - 1 = 3, the newly appended row.
                currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - filled];
                Loaded = true;
            }
            // Clears only the local dictionary created above; the param field is untouched.
            param.Clear();
            return Loaded;
        }

        /// <summary>
        /// Does the same EMP_NO lookup as LoadByKey, plus one condition that does not depend on the
        /// employee row. A row comes back only when at least one FREEFIELD row matches the fixed
        /// MODULE, CTLFIELD, LINE and CAPTION literals. Otherwise the result is false and
        /// currentRow is unchanged, even when the EMPMISC row exists.
        /// </summary>
        public virtual bool LoadByKeyForRAPL(String EMP_NO)
        {
            bool Loaded = false;
            //set WHERE clause
            Dictionary<String, Object> param = new Dictionary<String, Object>();
            param.Add(GetParamSyntax() + "EMP_NO", EMP_NO);

            //get sql parameters and command
            IDbCommand selectCommand = CreateParameters(param);
            selectCommand.Connection = GetConnection();
            selectCommand.Transaction = GetTransaction();
            selectCommand.CommandType = CommandType.Text;
            // The subquery has no link to EMP_NO, so the same count allows or blocks the lookup
            // for every employee number.
            selectCommand.CommandText = "SELECT * FROM EMPMISC WHERE EMP_NO = " + GetParamSyntax() + "EMP_NO AND (SELECT count(CAPTION) FROM FREEFIELD WHERE MODULE ='UPD' AND CTLFIELD = 'FIELD1' AND LINE ='1' AND CAPTION = 'SDF')>0 ";
            //load data from statement
            IDbDataAdapter dataAdapt = GetAdapter();
            dataAdapt.SelectCommand = selectCommand;
            int filled = dataAdapt.Fill(dataSet);
            if (filled > 0)
            {
                // Uses the same arithmetic as LoadByKey: the first row this Fill appended becomes
                // current.
                currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - filled];
                Loaded = true;
            }
            param.Clear();
            return Loaded;
        }

        /// <summary>
        /// Sends all pending changes in Tables[0] through the adapter. Added rows use the insert
        /// command, Modified rows the update and Deleted rows the delete, and Unchanged rows are
        /// skipped. The rows stay loaded in dataSet afterwards.
        /// </summary>
        public virtual void Save()
        {
            bool added = false;
            bool modified = false;
            bool deleted = false;

            try
            {
                // With no table at all, Tables[0] throws here and the catch below wraps it. With
                // an empty table no flag is set, and Update has nothing to send.
                if (dataSet.Tables[0].Rows.Count > 0)
                {
                    // Only whether a state is present matters: one Added row among a hundred is
                    // enough to build the insert command.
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

                // Commands are attached to the adapter returned here, and only for the row states
                // found above.
                dataAdapter = GetAdapter();
                if (added)
                {
                    // All three commands have their parameters bound to the row columns, so each
                    // changed row's command carries that row's own column values.
                    dataAdapter.InsertCommand = CreateInsertCommand(param);
                    dataAdapter.InsertCommand.Connection = GetConnection();
                    dataAdapter.InsertCommand.Transaction = GetTransaction();
                    // Insert values come from each row's Current version, the only version an
                    // Added row has.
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
                    // Deletes each row by the EMP_NO it had when loaded.
                    dataAdapter.DeleteCommand = CreateDeleteCommand(ResetDictionaryNulls(param));
                    dataAdapter.DeleteCommand.Connection = GetConnection();
                    dataAdapter.DeleteCommand.Transaction = GetTransaction();
                    // A Deleted row's Current values can no longer be read. The key must therefore
                    // come from the Original version, the one that was loaded.
                    BindToColumns(dataAdapter.DeleteCommand, dataSet.Tables[0], DataRowVersion.Original);
                }

                // If any command fails, the exception goes to the catch and the InitializeParam
                // call below is skipped.
                dataAdapter.Update(dataSet);

                // Reached only when Update returns without throwing.
                InitializeParam();
            }
            catch (Exception e)
            {
                // Callers get a base Exception whose message is the original message after a
                // newline and a tab. The original exception is not attached as InnerException, so
                // its type and stack trace are not passed on.
                throw new Exception("Error found with details: \n\t" + e.Message);
            }
        }

        /// <summary>
        /// Returns the connection given to the two-argument constructor, or else the inherited
        /// ActiveConnection. Every command this object builds takes its connection from here.
        /// </summary>
        public IDbConnection GetConnection()
        {
            if (connection != null)
                return connection;
            else
                return ActiveConnection;
        }

        /// <summary>
        /// Null when no transaction was passed to a constructor. Each command built here is still
        /// given this value as its Transaction.
        /// </summary>
        public IDbTransaction GetTransaction()
        {
            return transaction;
        }

        /// <summary>
        /// Marks the current row for deletion in memory only; nothing reaches the database until
        /// Save. A row added since the last Save is removed from the table outright, so Save sends
        /// nothing for it. With no current row, nothing happens.
        /// </summary>
        public virtual void DeleteCurrentRow()
        {
            if (currentRow != null)
            {
                // currentRow still refers to the deleted row afterwards. For a loaded row, reading
                // its values now throws inside each getter, which then returns its fallback.
                currentRow.Delete();
            }
        }

        /// <summary>
        /// Returns the current row's state, so callers can tell a new, edited, deleted or unchanged
        /// row apart. Returns Detached when no row is current.
        /// </summary>
        public DataRowState RowState()
        {
            // The Tables[0] indexer throws when dataSet has no table rather than returning null.
            // The method therefore needs a prior load or AddNew.
            if (dataSet.Tables[0] != null
              && currentRow != null)
            {
                return currentRow.RowState;
            }
            else
            {
                return DataRowState.Detached;
            }
        }

        /// <summary>
        /// Counts the rows visible in the default view, which leaves out rows marked Deleted. For
        /// example, 3 loaded rows with one deleted give 2.
        /// </summary>
        public int RowCount
        {
            get
            {
                int count = 0;
                // Unlike RowState and Rewind, this checks Tables.Count first, so it returns 0
                // instead of throwing before any table exists.
                if (dataSet.Tables.Count > 0
                  && dataSet.Tables[0] != null)
                {
                    count = dataSet.Tables[0].DefaultView.Count;
                }
                return count;
            }
        }

        /// <summary>
        /// Sets currentRow to the first row of the default view and keeps the enumerator so
        /// MoveNext reaches the second. On an empty view both stay null, and MoveNext then returns
        /// false.
        /// </summary>
        public void Rewind()
        {
            currentRow = null;
            enumerator = null;
            // As in RowState, this index throws when no table exists, so Rewind needs a prior load
            // or AddNew.
            if (dataSet.Tables[0] != null)
            {
                if (dataSet.Tables[0].DefaultView.Count > 0)
                {
                    enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
                    // A new enumerator sits before the first item, so this MoveNext must run
                    // before Current can be read.
                    enumerator.MoveNext();
                    DataRowView rowview = enumerator.Current as DataRowView;
                    // Keeps the underlying DataRow, not the view row, because the column
                    // properties index DataRows.
                    currentRow = rowview.Row;
                }
            }
        }

        /// <summary>
        /// Moves to the next row of the default view and makes it current. With 3 rows: after
        /// Rewind the first is current, two calls return true for the second and third, and a
        /// fourth returns false. currentRow then stays on the third row.
        /// </summary>
        public bool MoveNext()
        {
            bool bMoved = false;
            // Without a prior Rewind there is no enumerator, and the method returns false without
            // touching currentRow.
            if (enumerator != null)
            {
                if (enumerator.MoveNext())
                {
                    DataRowView rowview = enumerator.Current as DataRowView;
                    currentRow = rowview.Row;
                    bMoved = true;
                }
            }
            return bMoved;
        }

        /// <summary>
        /// Removes all rows from every table but keeps the tables and their columns, so a later
        /// AddNew skips the schema query. The rows are removed, not marked Deleted, so a Save
        /// afterwards deletes nothing in the database. currentRow and the enumerator are not reset.
        /// </summary>
        public bool ClearDataSet()
        {
            bool cleared = false;
            dataSet.Clear();
            // True only when Tables[0] exists and is now empty; false when no table was ever
            // created.
            if (dataSet.Tables.Count > 0
              && dataSet.Tables[0] != null
              && dataSet.Tables[0].Rows.Count == 0)
                cleared = true;
            return cleared;
        }

        /// <summary>
        /// Returns the dataSet field itself, not a copy. Row states changed through it are found by
        /// the next Save's scan, just like changes made through the properties.
        /// </summary>
        public DataSet GetDataSet
        {
            get
            {
                return dataSet;
            }
        }
        #endregion

        #region Protected Operations
        /// <summary>
        /// Builds one parameter per param entry and an INSERT that names all 71 columns. The column
        /// list and the VALUES list must keep the same length and order, and each placeholder
        /// matches a key added in the constructor.
        /// </summary>
        protected IDbCommand CreateInsertCommand(Dictionary<String, Object> param)
        {
            IDbCommand insertCommand = CreateParameters(param);
            insertCommand.CommandType = CommandType.Text;
            insertCommand.CommandText = "INSERT INTO EMPMISC(EMP_NO, CHAR1, CHAR2, CHAR3, CHAR4, CHAR5, CHAR6, CHAR7, CHAR8, CHAR9, CHAR10, DATE1, DATE2, DATE3, DATE4, DATE5, DATE6, DATE7, DATE8, DATE9, DATE10, BOOLEAN1, BOOLEAN2, BOOLEAN3, BOOLEAN4, BOOLEAN5, BOOLEAN6, BOOLEAN7, BOOLEAN8, BOOLEAN9, BOOLEAN10, NUMERIC1, NUMERIC2, NUMERIC3, NUMERIC4, NUMERIC5, NUMERIC6, NUMERIC7, NUMERIC8, NUMERIC9, NUMERIC10, CHECKFLAG1, CHECKFLAG2, CHECKFLAG3, CHECKFLAG4, CHECKFLAG5, CHECKFLAG6, CHECKFLAG7, CHECKFLAG8, CHECKFLAG9, CHECKFLAG10, EXCLUDE60, AWS_IND, CONFIRM, N1CLAIM, N2CLAIM, N3CLAIM, DEMERIT_INDICATOR, LOCKED, ACCESSDATE, ACCESSNUM, HOBBY_1, HOBBY_2, HOBBY_3, IR21, NO_SDF, S_CHAR1, S_CHAR2, S_CHAR3, S_CHAR4, S_CHAR5) VALUES (" + GetParamSyntax() + "EMP_NO, " + GetParamSyntax() + "CHAR1, " + GetParamSyntax() + "CHAR2, " + GetParamSyntax() + "CHAR3, " + GetParamSyntax() + "CHAR4, " + GetParamSyntax() + "CHAR5, " + GetParamSyntax() + "CHAR6, " + GetParamSyntax() + "CHAR7, " + GetParamSyntax() + "CHAR8, " + GetParamSyntax() + "CHAR9, " + GetParamSyntax() + "CHAR10, " + GetParamSyntax() + "DATE1, " + GetParamSyntax() + "DATE2, " + GetParamSyntax() + "DATE3, " + GetParamSyntax() + "DATE4, " + GetParamSyntax() + "DATE5, " + GetParamSyntax() + "DATE6, " + GetParamSyntax() + "DATE7, " + GetParamSyntax() + "DATE8, " + GetParamSyntax() + "DATE9, " + GetParamSyntax() + "DATE10, " + GetParamSyntax() + "BOOLEAN1, " + GetParamSyntax() + "BOOLEAN2, " + GetParamSyntax() + "BOOLEAN3, " + GetParamSyntax() + "BOOLEAN4, " + GetParamSyntax() + "BOOLEAN5, " + GetParamSyntax() + "BOOLEAN6, " + GetParamSyntax() + "BOOLEAN7, " + GetParamSyntax() + "BOOLEAN8, " + GetParamSyntax() + "BOOLEAN9, " + GetParamSyntax() + "BOOLEAN10, " + GetParamSyntax() + "NUMERIC1, " + GetParamSyntax() + "NUMERIC2, " + GetParamSyntax() + "NUMERIC3, " + GetParamSyntax() + "NUMERIC4, " + GetParamSyntax() + "NUMERIC5, " + GetParamSyntax() + "NUMERIC6, " + GetParamSyntax() + "NUMERIC7, " + GetParamSyntax() + "NUMERIC8, " + GetParamSyntax() + "NUMERIC9, " + GetParamSyntax() + "NUMERIC10, " + GetParamSyntax() + "CHECKFLAG1, " + GetParamSyntax() + "CHECKFLAG2, " + GetParamSyntax() + "CHECKFLAG3, " + GetParamSyntax() + "CHECKFLAG4, " + GetParamSyntax() + "CHECKFLAG5, " + GetParamSyntax() + "CHECKFLAG6, " + GetParamSyntax() + "CHECKFLAG7, " + GetParamSyntax() + "CHECKFLAG8, " + GetParamSyntax() + "CHECKFLAG9, " + GetParamSyntax() + "CHECKFLAG10, " + GetParamSyntax() + "EXCLUDE60, " + GetParamSyntax() + "AWS_IND, " + GetParamSyntax() + "CONFIRM, " + GetParamSyntax() + "N1CLAIM, " + GetParamSyntax() + "N2CLAIM, " + GetParamSyntax() + "N3CLAIM, " + GetParamSyntax() + "DEMERIT_INDICATOR, " + GetParamSyntax() + "LOCKED, " + GetParamSyntax() + "ACCESSDATE, " + GetParamSyntax() + "ACCESSNUM, " + GetParamSyntax() + "HOBBY_1, " + GetParamSyntax() + "HOBBY_2, " + GetParamSyntax() + "HOBBY_3, " + GetParamSyntax() + "IR21, " + GetParamSyntax() + "NO_SDF, " + GetParamSyntax() + "S_CHAR1, " + GetParamSyntax() + "S_CHAR2, " + GetParamSyntax() + "S_CHAR3, " + GetParamSyntax() + "S_CHAR4, " + GetParamSyntax() + "S_CHAR5);";
            return insertCommand;
        }

        /// <summary>
        /// The row is matched by the row's current EMP_NO, and the SET clause writes that same
        /// value back. Changing an employee number through this command therefore updates the row
        /// that already has the new number, not the old one.
        /// </summary>
        protected IDbCommand CreateUpdateCommand(Dictionary<String, Object> param)
        {
            IDbCommand updateCommand = CreateParameters(param);
            updateCommand.CommandType = CommandType.Text;
            updateCommand.CommandText = "UPDATE EMPMISC SET EMP_NO=" + GetParamSyntax() + "EMP_NO, CHAR1=" + GetParamSyntax() + "CHAR1, CHAR2=" + GetParamSyntax() + "CHAR2, CHAR3=" + GetParamSyntax() + "CHAR3, CHAR4=" + GetParamSyntax() + "CHAR4, CHAR5=" + GetParamSyntax() + "CHAR5, CHAR6=" + GetParamSyntax() + "CHAR6, CHAR7=" + GetParamSyntax() + "CHAR7, CHAR8=" + GetParamSyntax() + "CHAR8, CHAR9=" + GetParamSyntax() + "CHAR9, CHAR10=" + GetParamSyntax() + "CHAR10, DATE1=" + GetParamSyntax() + "DATE1, DATE2=" + GetParamSyntax() + "DATE2, DATE3=" + GetParamSyntax() + "DATE3, DATE4=" + GetParamSyntax() + "DATE4, DATE5=" + GetParamSyntax() + "DATE5, DATE6=" + GetParamSyntax() + "DATE6, DATE7=" + GetParamSyntax() + "DATE7, DATE8=" + GetParamSyntax() + "DATE8, DATE9=" + GetParamSyntax() + "DATE9, DATE10=" + GetParamSyntax() + "DATE10, BOOLEAN1=" + GetParamSyntax() + "BOOLEAN1, BOOLEAN2=" + GetParamSyntax() + "BOOLEAN2, BOOLEAN3=" + GetParamSyntax() + "BOOLEAN3, BOOLEAN4=" + GetParamSyntax() + "BOOLEAN4, BOOLEAN5=" + GetParamSyntax() + "BOOLEAN5, BOOLEAN6=" + GetParamSyntax() + "BOOLEAN6, BOOLEAN7=" + GetParamSyntax() + "BOOLEAN7, BOOLEAN8=" + GetParamSyntax() + "BOOLEAN8, BOOLEAN9=" + GetParamSyntax() + "BOOLEAN9, BOOLEAN10=" + GetParamSyntax() + "BOOLEAN10, NUMERIC1=" + GetParamSyntax() + "NUMERIC1, NUMERIC2=" + GetParamSyntax() + "NUMERIC2, NUMERIC3=" + GetParamSyntax() + "NUMERIC3, NUMERIC4=" + GetParamSyntax() + "NUMERIC4, NUMERIC5=" + GetParamSyntax() + "NUMERIC5, NUMERIC6=" + GetParamSyntax() + "NUMERIC6, NUMERIC7=" + GetParamSyntax() + "NUMERIC7, NUMERIC8=" + GetParamSyntax() + "NUMERIC8, NUMERIC9=" + GetParamSyntax() + "NUMERIC9, NUMERIC10=" + GetParamSyntax() + "NUMERIC10, CHECKFLAG1=" + GetParamSyntax() + "CHECKFLAG1, CHECKFLAG2=" + GetParamSyntax() + "CHECKFLAG2, CHECKFLAG3=" + GetParamSyntax() + "CHECKFLAG3, CHECKFLAG4=" + GetParamSyntax() + "CHECKFLAG4, CHECKFLAG5=" + GetParamSyntax() + "CHECKFLAG5, CHECKFLAG6=" + GetParamSyntax() + "CHECKFLAG6, CHECKFLAG7=" + GetParamSyntax() + "CHECKFLAG7, CHECKFLAG8=" + GetParamSyntax() + "CHECKFLAG8, CHECKFLAG9=" + GetParamSyntax() + "CHECKFLAG9, CHECKFLAG10=" + GetParamSyntax() + "CHECKFLAG10, EXCLUDE60=" + GetParamSyntax() + "EXCLUDE60, AWS_IND=" + GetParamSyntax() + "AWS_IND, CONFIRM=" + GetParamSyntax() + "CONFIRM, N1CLAIM=" + GetParamSyntax() + "N1CLAIM, N2CLAIM=" + GetParamSyntax() + "N2CLAIM, N3CLAIM=" + GetParamSyntax() + "N3CLAIM, DEMERIT_INDICATOR=" + GetParamSyntax() + "DEMERIT_INDICATOR, LOCKED=" + GetParamSyntax() + "LOCKED, ACCESSDATE=" + GetParamSyntax() + "ACCESSDATE, ACCESSNUM=" + GetParamSyntax() + "ACCESSNUM, HOBBY_1=" + GetParamSyntax() + "HOBBY_1, HOBBY_2=" + GetParamSyntax() + "HOBBY_2, HOBBY_3=" + GetParamSyntax() + "HOBBY_3, IR21=" + GetParamSyntax() + "IR21, NO_SDF=" + GetParamSyntax() + "NO_SDF, S_CHAR1=" + GetParamSyntax() + "S_CHAR1, S_CHAR2=" + GetParamSyntax() + "S_CHAR2, S_CHAR3=" + GetParamSyntax() + "S_CHAR3, S_CHAR4=" + GetParamSyntax() + "S_CHAR4, S_CHAR5=" + GetParamSyntax() + "S_CHAR5 WHERE EMP_NO=" + GetParamSyntax() + "EMP_NO;";
            return updateCommand;
        }

        /// <summary>
        /// Matches on EMP_NO alone, so it removes every EMPMISC row that holds that value; no other
        /// column affects which rows are deleted.
        /// </summary>
        protected IDbCommand CreateDeleteCommand(Dictionary<String, Object> param)
        {
            IDbCommand deleteCommand = CreateParameters(param);
            deleteCommand.CommandType = CommandType.Text;
            deleteCommand.CommandText = "DELETE FROM EMPMISC WHERE EMP_NO=" + GetParamSyntax() + "EMP_NO;";
            return deleteCommand;
        }
        #endregion

        #region Table Columns
        /// <summary>
        /// Each column property reads and writes currentRow through the matching ColumnNames
        /// constant and copies each written value into param under the prefixed key. For EMP_NO
        /// this is also the value LoadByKey searches on and the UPDATE and DELETE match on.
        /// </summary>
        public virtual String EMP_NO
        {
            get
            {
                // The catch covers a null currentRow, a DBNull value, a deleted row and a value of
                // another type. All of these read as an empty string, which a caller cannot tell
                // apart from a stored empty string.
                try
                {
                    return (String)currentRow[ColumnNames.EMP_NO];
                }
                catch
                {
                    return "";
                }
            }
            // There is no guard: with no current row the indexer throws before param is written,
            // so param changes only after the row has accepted the value.
            set
            {
                // Assigning to a loaded, unchanged row moves it to Modified, which is what makes
                // Save build the update command.
                currentRow[ColumnNames.EMP_NO] = value;
                param[GetParamSyntax() + "EMP_NO"] = value;
            }
        }

        /// <summary>
        /// CHAR1 to CHAR10 follow the same pattern as EMP_NO for text columns, with an empty string
        /// as the read fallback.
        /// </summary>
        public virtual String CHAR1
        {
            get
            {
                try
                {
                    return (String)currentRow[ColumnNames.CHAR1];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.CHAR1] = value;
                param[GetParamSyntax() + "CHAR1"] = value;
            }
        }

        public virtual String CHAR2
        {
            get
            {
                try
                {
                    return (String)currentRow[ColumnNames.CHAR2];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.CHAR2] = value;
                param[GetParamSyntax() + "CHAR2"] = value;
            }
        }

        public virtual String CHAR3
        {
            get
            {
                try
                {
                    return (String)currentRow[ColumnNames.CHAR3];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.CHAR3] = value;
                param[GetParamSyntax() + "CHAR3"] = value;
            }
        }

        public virtual String CHAR4
        {
            get
            {
                try
                {
                    return (String)currentRow[ColumnNames.CHAR4];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.CHAR4] = value;
                param[GetParamSyntax() + "CHAR4"] = value;
            }
        }

        public virtual String CHAR5
        {
            get
            {
                try
                {
                    return (String)currentRow[ColumnNames.CHAR5];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.CHAR5] = value;
                param[GetParamSyntax() + "CHAR5"] = value;
            }
        }

        public virtual String CHAR6
        {
            get
            {
                try
                {
                    return (String)currentRow[ColumnNames.CHAR6];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.CHAR6] = value;
                param[GetParamSyntax() + "CHAR6"] = value;
            }
        }

        public virtual String CHAR7
        {
            get
            {
                try
                {
                    return (String)currentRow[ColumnNames.CHAR7];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.CHAR7] = value;
                param[GetParamSyntax() + "CHAR7"] = value;
            }
        }

        public virtual String CHAR8
        {
            get
            {
                try
                {
                    return (String)currentRow[ColumnNames.CHAR8];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.CHAR8] = value;
                param[GetParamSyntax() + "CHAR8"] = value;
            }
        }

        public virtual String CHAR9
        {
            get
            {
                try
                {
                    return (String)currentRow[ColumnNames.CHAR9];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.CHAR9] = value;
                param[GetParamSyntax() + "CHAR9"] = value;
            }
        }

        public virtual String CHAR10
        {
            get
            {
                try
                {
                    return (String)currentRow[ColumnNames.CHAR10];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.CHAR10] = value;
                param[GetParamSyntax() + "CHAR10"] = value;
            }
        }

        /// <summary>
        /// The cast unboxes, so it succeeds only when the column holds a DateTime. A DBNull date
        /// reads as the parsed default, the same value InitializeParam stores, so an unset date and
        /// a stored default look alike to callers.
        /// </summary>
        public virtual DateTime DATE1
        {
            get
            {
                try
                {
                    return (DateTime)currentRow[ColumnNames.DATE1];
                }
                catch
                {
                    // The fallback is parsed again on every failed read; day and month are both
                    // 01, so every culture gives the same date.
                    return DateTime.Parse("01/01/1900");
                }
            }
            set
            {
                // DateTime is a value type, so this setter cannot store null. Clearing a date to
                // DBNull has to be done on the row itself, for example through GetDataSet.
                currentRow[ColumnNames.DATE1] = value;
                param[GetParamSyntax() + "DATE1"] = value;
            }
        }

        public virtual DateTime DATE2
        {
            get
            {
                try
                {
                    return (DateTime)currentRow[ColumnNames.DATE2];
                }
                catch
                {
                    return DateTime.Parse("01/01/1900");
                }
            }
            set
            {
                currentRow[ColumnNames.DATE2] = value;
                param[GetParamSyntax() + "DATE2"] = value;
            }
        }

        public virtual DateTime DATE3
        {
            get
            {
                try
                {
                    return (DateTime)currentRow[ColumnNames.DATE3];
                }
                catch
                {
                    return DateTime.Parse("01/01/1900");
                }
            }
            set
            {
                currentRow[ColumnNames.DATE3] = value;
                param[GetParamSyntax() + "DATE3"] = value;
            }
        }

        public virtual DateTime DATE4
        {
            get
            {
                try
                {
                    return (DateTime)currentRow[ColumnNames.DATE4];
                }
                catch
                {
                    return DateTime.Parse("01/01/1900");
                }
            }
            set
            {
                currentRow[ColumnNames.DATE4] = value;
                param[GetParamSyntax() + "DATE4"] = value;
            }
        }

        public virtual DateTime DATE5
        {
            get
            {
                try
                {
                    return (DateTime)currentRow[ColumnNames.DATE5];
                }
                catch
                {
                    return DateTime.Parse("01/01/1900");
                }
            }
            set
            {
                currentRow[ColumnNames.DATE5] = value;
                param[GetParamSyntax() + "DATE5"] = value;
            }
        }

        public virtual DateTime DATE6
        {
            get
            {
                try
                {
                    return (DateTime)currentRow[ColumnNames.DATE6];
                }
                catch
                {
                    return DateTime.Parse("01/01/1900");
                }
            }
            set
            {
                currentRow[ColumnNames.DATE6] = value;
                param[GetParamSyntax() + "DATE6"] = value;
            }
        }

        public virtual DateTime DATE7
        {
            get
            {
                try
                {
                    return (DateTime)currentRow[ColumnNames.DATE7];
                }
                catch
                {
                    return DateTime.Parse("01/01/1900");
                }
            }
            set
            {
                currentRow[ColumnNames.DATE7] = value;
                param[GetParamSyntax() + "DATE7"] = value;
            }
        }

        public virtual DateTime DATE8
        {
            get
            {
                try
                {
                    return (DateTime)currentRow[ColumnNames.DATE8];
                }
                catch
                {
                    return DateTime.Parse("01/01/1900");
                }
            }
            set
            {
                currentRow[ColumnNames.DATE8] = value;
                param[GetParamSyntax() + "DATE8"] = value;
            }
        }

        public virtual DateTime DATE9
        {
            get
            {
                try
                {
                    return (DateTime)currentRow[ColumnNames.DATE9];
                }
                catch
                {
                    return DateTime.Parse("01/01/1900");
                }
            }
            set
            {
                currentRow[ColumnNames.DATE9] = value;
                param[GetParamSyntax() + "DATE9"] = value;
            }
        }

        public virtual DateTime DATE10
        {
            get
            {
                try
                {
                    return (DateTime)currentRow[ColumnNames.DATE10];
                }
                catch
                {
                    return DateTime.Parse("01/01/1900");
                }
            }
            set
            {
                currentRow[ColumnNames.DATE10] = value;
                param[GetParamSyntax() + "DATE10"] = value;
            }
        }

        /// <summary>
        /// BOOLEAN1 to BOOLEAN10 are read and written as String with an empty-string fallback; no
        /// conversion to or from bool happens in these properties.
        /// </summary>
        public virtual String BOOLEAN1
        {
            get
            {
                try
                {
                    return (String)currentRow[ColumnNames.BOOLEAN1];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.BOOLEAN1] = value;
                param[GetParamSyntax() + "BOOLEAN1"] = value;
            }
        }

        public virtual String BOOLEAN2
        {
            get
            {
                try
                {
                    return (String)currentRow[ColumnNames.BOOLEAN2];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.BOOLEAN2] = value;
                param[GetParamSyntax() + "BOOLEAN2"] = value;
            }
        }

        public virtual String BOOLEAN3
        {
            get
            {
                try
                {
                    return (String)currentRow[ColumnNames.BOOLEAN3];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.BOOLEAN3] = value;
                param[GetParamSyntax() + "BOOLEAN3"] = value;
            }
        }

        public virtual String BOOLEAN4
        {
            get
            {
                try
                {
                    return (String)currentRow[ColumnNames.BOOLEAN4];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.BOOLEAN4] = value;
                param[GetParamSyntax() + "BOOLEAN4"] = value;
            }
        }

        public virtual String BOOLEAN5
        {
            get
            {
                try
                {
                    return (String)currentRow[ColumnNames.BOOLEAN5];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.BOOLEAN5] = value;
                param[GetParamSyntax() + "BOOLEAN5"] = value;
            }
        }

        public virtual String BOOLEAN6
        {
            get
            {
                try
                {
                    return (String)currentRow[ColumnNames.BOOLEAN6];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.BOOLEAN6] = value;
                param[GetParamSyntax() + "BOOLEAN6"] = value;
            }
        }

        public virtual String BOOLEAN7
        {
            get
            {
                try
                {
                    return (String)currentRow[ColumnNames.BOOLEAN7];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.BOOLEAN7] = value;
                param[GetParamSyntax() + "BOOLEAN7"] = value;
            }
        }

        public virtual String BOOLEAN8
        {
            get
            {
                try
                {
                    return (String)currentRow[ColumnNames.BOOLEAN8];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.BOOLEAN8] = value;
                param[GetParamSyntax() + "BOOLEAN8"] = value;
            }
        }

        public virtual String BOOLEAN9
        {
            get
            {
                try
                {
                    return (String)currentRow[ColumnNames.BOOLEAN9];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.BOOLEAN9] = value;
                param[GetParamSyntax() + "BOOLEAN9"] = value;
            }
        }

        public virtual String BOOLEAN10
        {
            get
            {
                try
                {
                    return (String)currentRow[ColumnNames.BOOLEAN10];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.BOOLEAN10] = value;
                param[GetParamSyntax() + "BOOLEAN10"] = value;
            }
        }

        /// <summary>
        /// Unboxing to Double succeeds only when the column stores a Double. DBNull, or a boxed
        /// decimal or int, goes to the catch and reads as 0, the same as a stored zero.
        /// </summary>
        public virtual Double NUMERIC1
        {
            get
            {
                try
                {
                    return (Double)currentRow[ColumnNames.NUMERIC1];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                // The row converts the Double to the column's DataType. If that conversion fails,
                // the indexer throws before param is written.
                currentRow[ColumnNames.NUMERIC1] = value;
                param[GetParamSyntax() + "NUMERIC1"] = value;
            }
        }

        public virtual Double NUMERIC2
        {
            get
            {
                try
                {
                    return (Double)currentRow[ColumnNames.NUMERIC2];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.NUMERIC2] = value;
                param[GetParamSyntax() + "NUMERIC2"] = value;
            }
        }

        public virtual Double NUMERIC3
        {
            get
            {
                try
                {
                    return (Double)currentRow[ColumnNames.NUMERIC3];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.NUMERIC3] = value;
                param[GetParamSyntax() + "NUMERIC3"] = value;
            }
        }

        public virtual Double NUMERIC4
        {
            get
            {
                try
                {
                    return (Double)currentRow[ColumnNames.NUMERIC4];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.NUMERIC4] = value;
                param[GetParamSyntax() + "NUMERIC4"] = value;
            }
        }

        public virtual Double NUMERIC5
        {
            get
            {
                try
                {
                    return (Double)currentRow[ColumnNames.NUMERIC5];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.NUMERIC5] = value;
                param[GetParamSyntax() + "NUMERIC5"] = value;
            }
        }

        public virtual Double NUMERIC6
        {
            get
            {
                try
                {
                    return (Double)currentRow[ColumnNames.NUMERIC6];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.NUMERIC6] = value;
                param[GetParamSyntax() + "NUMERIC6"] = value;
            }
        }

        public virtual Double NUMERIC7
        {
            get
            {
                try
                {
                    return (Double)currentRow[ColumnNames.NUMERIC7];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.NUMERIC7] = value;
                param[GetParamSyntax() + "NUMERIC7"] = value;
            }
        }

        public virtual Double NUMERIC8
        {
            get
            {
                try
                {
                    return (Double)currentRow[ColumnNames.NUMERIC8];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.NUMERIC8] = value;
                param[GetParamSyntax() + "NUMERIC8"] = value;
            }
        }

        public virtual Double NUMERIC9
        {
            get
            {
                try
                {
                    return (Double)currentRow[ColumnNames.NUMERIC9];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.NUMERIC9] = value;
                param[GetParamSyntax() + "NUMERIC9"] = value;
            }
        }

        public virtual Double NUMERIC10
        {
            get
            {
                try
                {
                    return (Double)currentRow[ColumnNames.NUMERIC10];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.NUMERIC10] = value;
                param[GetParamSyntax() + "NUMERIC10"] = value;
            }
        }

        /// <summary>
        /// CHECKFLAG1 to CHECKFLAG10 are text columns handled like CHAR1. Setting one on an Added
        /// row leaves the row Added, so Save still inserts it rather than updating it.
        /// </summary>
        public virtual String CHECKFLAG1
        {
            get
            {
                try
                {
                    return (String)currentRow[ColumnNames.CHECKFLAG1];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.CHECKFLAG1] = value;
                param[GetParamSyntax() + "CHECKFLAG1"] = value;
            }
        }

        public virtual String CHECKFLAG2
        {
            get
            {
                try
                {
                    return (String)currentRow[ColumnNames.CHECKFLAG2];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.CHECKFLAG2] = value;
                param[GetParamSyntax() + "CHECKFLAG2"] = value;
            }
        }

        public virtual String CHECKFLAG3
        {
            get
            {
                try
                {
                    return (String)currentRow[ColumnNames.CHECKFLAG3];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.CHECKFLAG3] = value;
                param[GetParamSyntax() + "CHECKFLAG3"] = value;
            }
        }

        public virtual String CHECKFLAG4
        {
            get
            {
                try
                {
                    return (String)currentRow[ColumnNames.CHECKFLAG4];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.CHECKFLAG4] = value;
                param[GetParamSyntax() + "CHECKFLAG4"] = value;
            }
        }

        public virtual String CHECKFLAG5
        {
            get
            {
                try
                {
                    return (String)currentRow[ColumnNames.CHECKFLAG5];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.CHECKFLAG5] = value;
                param[GetParamSyntax() + "CHECKFLAG5"] = value;
            }
        }

        public virtual String CHECKFLAG6
        {
            get
            {
                try
                {
                    return (String)currentRow[ColumnNames.CHECKFLAG6];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.CHECKFLAG6] = value;
                param[GetParamSyntax() + "CHECKFLAG6"] = value;
            }
        }

        public virtual String CHECKFLAG7
        {
            get
            {
                try
                {
                    return (String)currentRow[ColumnNames.CHECKFLAG7];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.CHECKFLAG7] = value;
                param[GetParamSyntax() + "CHECKFLAG7"] = value;
            }
        }

        public virtual String CHECKFLAG8
        {
            get
            {
                try
                {
                    return (String)currentRow[ColumnNames.CHECKFLAG8];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.CHECKFLAG8] = value;
                param[GetParamSyntax() + "CHECKFLAG8"] = value;
            }
        }

        public virtual String CHECKFLAG9
        {
            get
            {
                try
                {
                    return (String)currentRow[ColumnNames.CHECKFLAG9];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.CHECKFLAG9] = value;
                param[GetParamSyntax() + "CHECKFLAG9"] = value;
            }
        }

        public virtual String CHECKFLAG10
        {
            get
            {
                try
                {
                    return (String)currentRow[ColumnNames.CHECKFLAG10];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.CHECKFLAG10] = value;
                param[GetParamSyntax() + "CHECKFLAG10"] = value;
            }
        }

        /// <summary>
        /// EXCLUDE60 through DEMERIT_INDICATOR are text columns with the same empty-string fallback
        /// and the same writes to both row and param as CHAR1.
        /// </summary>
        public virtual String EXCLUDE60
        {
            get
            {
                try
                {
                    return (String)currentRow[ColumnNames.EXCLUDE60];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.EXCLUDE60] = value;
                param[GetParamSyntax() + "EXCLUDE60"] = value;
            }
        }

        public virtual String AWS_IND
        {
            get
            {
                try
                {
                    return (String)currentRow[ColumnNames.AWS_IND];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.AWS_IND] = value;
                param[GetParamSyntax() + "AWS_IND"] = value;
            }
        }

        public virtual String CONFIRM
        {
            get
            {
                try
                {
                    return (String)currentRow[ColumnNames.CONFIRM];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.CONFIRM] = value;
                param[GetParamSyntax() + "CONFIRM"] = value;
            }
        }

        public virtual String N1CLAIM
        {
            get
            {
                try
                {
                    return (String)currentRow[ColumnNames.N1CLAIM];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.N1CLAIM] = value;
                param[GetParamSyntax() + "N1CLAIM"] = value;
            }
        }

        public virtual String N2CLAIM
        {
            get
            {
                try
                {
                    return (String)currentRow[ColumnNames.N2CLAIM];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.N2CLAIM] = value;
                param[GetParamSyntax() + "N2CLAIM"] = value;
            }
        }

        public virtual String N3CLAIM
        {
            get
            {
                try
                {
                    return (String)currentRow[ColumnNames.N3CLAIM];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.N3CLAIM] = value;
                param[GetParamSyntax() + "N3CLAIM"] = value;
            }
        }

        public virtual String DEMERIT_INDICATOR
        {
            get
            {
                try
                {
                    return (String)currentRow[ColumnNames.DEMERIT_INDICATOR];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.DEMERIT_INDICATOR] = value;
                param[GetParamSyntax() + "DEMERIT_INDICATOR"] = value;
            }
        }

        /// <summary>
        /// Typed as int, so the getter needs a boxed Int32 in the column. DBNull or an integer of
        /// another width reads as 0, matching the 0 that InitializeParam stores.
        /// </summary>
        public virtual int LOCKED
        {
            get
            {
                try
                {
                    return (int)currentRow[ColumnNames.LOCKED];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.LOCKED] = value;
                param[GetParamSyntax() + "LOCKED"] = value;
            }
        }

        /// <summary>
        /// Handles dates as DATE1 does, and InitializeParam gives it the same parsed default date.
        /// </summary>
        public virtual DateTime ACCESSDATE
        {
            get
            {
                try
                {
                    return (DateTime)currentRow[ColumnNames.ACCESSDATE];
                }
                catch
                {
                    return DateTime.Parse("01/01/1900");
                }
            }
            set
            {
                currentRow[ColumnNames.ACCESSDATE] = value;
                param[GetParamSyntax() + "ACCESSDATE"] = value;
            }
        }

        /// <summary>
        /// Handles values as LOCKED does: the value must be unboxed as Int32, or it reads as 0.
        /// </summary>
        public virtual int ACCESSNUM
        {
            get
            {
                try
                {
                    return (int)currentRow[ColumnNames.ACCESSNUM];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.ACCESSNUM] = value;
                param[GetParamSyntax() + "ACCESSNUM"] = value;
            }
        }

        /// <summary>
        /// HOBBY_1 to HOBBY_3, IR21 and NO_SDF are text columns handled like CHAR1.
        /// </summary>
        public virtual String HOBBY_1
        {
            get
            {
                try
                {
                    return (String)currentRow[ColumnNames.HOBBY_1];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.HOBBY_1] = value;
                param[GetParamSyntax() + "HOBBY_1"] = value;
            }
        }

        public virtual String HOBBY_2
        {
            get
            {
                try
                {
                    return (String)currentRow[ColumnNames.HOBBY_2];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.HOBBY_2] = value;
                param[GetParamSyntax() + "HOBBY_2"] = value;
            }
        }

        public virtual String HOBBY_3
        {
            get
            {
                try
                {
                    return (String)currentRow[ColumnNames.HOBBY_3];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.HOBBY_3] = value;
                param[GetParamSyntax() + "HOBBY_3"] = value;
            }
        }

        public virtual String IR21
        {
            get
            {
                try
                {
                    return (String)currentRow[ColumnNames.IR21];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.IR21] = value;
                param[GetParamSyntax() + "IR21"] = value;
            }
        }

        public virtual String NO_SDF
        {
            get
            {
                try
                {
                    return (String)currentRow[ColumnNames.NO_SDF];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.NO_SDF] = value;
                param[GetParamSyntax() + "NO_SDF"] = value;
            }
        }

        /// <summary>
        /// S_CHAR1 to S_CHAR5 are text columns handled like CHAR1 and close both the constructor's
        /// key list and the INSERT column list.
        /// </summary>
        public virtual String S_CHAR1
        {
            get
            {
                try
                {
                    return (String)currentRow[ColumnNames.S_CHAR1];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.S_CHAR1] = value;
                param[GetParamSyntax() + "S_CHAR1"] = value;
            }
        }

        public virtual String S_CHAR2
        {
            get
            {
                try
                {
                    return (String)currentRow[ColumnNames.S_CHAR2];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.S_CHAR2] = value;
                param[GetParamSyntax() + "S_CHAR2"] = value;
            }
        }

        public virtual String S_CHAR3
        {
            get
            {
                try
                {
                    return (String)currentRow[ColumnNames.S_CHAR3];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.S_CHAR3] = value;
                param[GetParamSyntax() + "S_CHAR3"] = value;
            }
        }

        public virtual String S_CHAR4
        {
            get
            {
                try
                {
                    return (String)currentRow[ColumnNames.S_CHAR4];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.S_CHAR4] = value;
                param[GetParamSyntax() + "S_CHAR4"] = value;
            }
        }

        public virtual String S_CHAR5
        {
            get
            {
                try
                {
                    return (String)currentRow[ColumnNames.S_CHAR5];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.S_CHAR5] = value;
                // The indexer adds a key that is not already present. This line relies on the
                // constructor having created the key, so the key set, and with it the parameters
                // built from param, stays fixed at 71 entries.
                param[GetParamSyntax() + "S_CHAR5"] = value;
            }
        }

        #endregion

        #region Inner Classes
        /// <summary>
        /// Column names that the properties use as DataRow indexers. Each value must name a column
        /// of the loaded table; otherwise the getter returns its fallback and the setter throws.
        /// Being public constants, they can also index Tables[0] directly, for example through
        /// GetDataSet.
        /// </summary>
        public class ColumnNames
        {
            /// <summary>
            /// The column that every key lookup, update and delete matches rows on.
            /// </summary>
            public const string EMP_NO = "EMP_NO";
            public const string CHAR1 = "CHAR1";
            public const string CHAR2 = "CHAR2";
            public const string CHAR3 = "CHAR3";
            public const string CHAR4 = "CHAR4";
            public const string CHAR5 = "CHAR5";
            public const string CHAR6 = "CHAR6";
            public const string CHAR7 = "CHAR7";
            public const string CHAR8 = "CHAR8";
            public const string CHAR9 = "CHAR9";
            public const string CHAR10 = "CHAR10";
            public const string DATE1 = "DATE1";
            public const string DATE2 = "DATE2";
            public const string DATE3 = "DATE3";
            public const string DATE4 = "DATE4";
            public const string DATE5 = "DATE5";
            public const string DATE6 = "DATE6";
            public const string DATE7 = "DATE7";
            public const string DATE8 = "DATE8";
            public const string DATE9 = "DATE9";
            public const string DATE10 = "DATE10";
            public const string BOOLEAN1 = "BOOLEAN1";
            public const string BOOLEAN2 = "BOOLEAN2";
            public const string BOOLEAN3 = "BOOLEAN3";
            public const string BOOLEAN4 = "BOOLEAN4";
            public const string BOOLEAN5 = "BOOLEAN5";
            public const string BOOLEAN6 = "BOOLEAN6";
            public const string BOOLEAN7 = "BOOLEAN7";
            public const string BOOLEAN8 = "BOOLEAN8";
            public const string BOOLEAN9 = "BOOLEAN9";
            public const string BOOLEAN10 = "BOOLEAN10";
            public const string NUMERIC1 = "NUMERIC1";
            public const string NUMERIC2 = "NUMERIC2";
            public const string NUMERIC3 = "NUMERIC3";
            public const string NUMERIC4 = "NUMERIC4";
            public const string NUMERIC5 = "NUMERIC5";
            public const string NUMERIC6 = "NUMERIC6";
            public const string NUMERIC7 = "NUMERIC7";
            public const string NUMERIC8 = "NUMERIC8";
            public const string NUMERIC9 = "NUMERIC9";
            public const string NUMERIC10 = "NUMERIC10";
            public const string CHECKFLAG1 = "CHECKFLAG1";
            public const string CHECKFLAG2 = "CHECKFLAG2";
            public const string CHECKFLAG3 = "CHECKFLAG3";
            public const string CHECKFLAG4 = "CHECKFLAG4";
            public const string CHECKFLAG5 = "CHECKFLAG5";
            public const string CHECKFLAG6 = "CHECKFLAG6";
            public const string CHECKFLAG7 = "CHECKFLAG7";
            public const string CHECKFLAG8 = "CHECKFLAG8";
            public const string CHECKFLAG9 = "CHECKFLAG9";
            public const string CHECKFLAG10 = "CHECKFLAG10";
            public const string EXCLUDE60 = "EXCLUDE60";
            public const string AWS_IND = "AWS_IND";
            public const string CONFIRM = "CONFIRM";
            public const string N1CLAIM = "N1CLAIM";
            public const string N2CLAIM = "N2CLAIM";
            public const string N3CLAIM = "N3CLAIM";
            public const string DEMERIT_INDICATOR = "DEMERIT_INDICATOR";
            public const string LOCKED = "LOCKED";
            public const string ACCESSDATE = "ACCESSDATE";
            public const string ACCESSNUM = "ACCESSNUM";
            public const string HOBBY_1 = "HOBBY_1";
            public const string HOBBY_2 = "HOBBY_2";
            public const string HOBBY_3 = "HOBBY_3";
            public const string IR21 = "IR21";
            public const string NO_SDF = "NO_SDF";
            public const string S_CHAR1 = "S_CHAR1";
            public const string S_CHAR2 = "S_CHAR2";
            public const string S_CHAR3 = "S_CHAR3";
            public const string S_CHAR4 = "S_CHAR4";
            public const string S_CHAR5 = "S_CHAR5";
        }
        #endregion
    }
}
