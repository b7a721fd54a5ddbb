/*
 * Gives read and write access to rows of the ALLOWNCE table through one object that holds a
 * DataSet, a current row and a dictionary of parameter values. Rows come in through LoadAll or a
 * LoadByKey overload, or a blank row is started with AddNew. Rewind and MoveNext walk the rows in
 * the table's default view and move currentRow. Property getters read the current row, and most
 * setters write both that row and the param dictionary. Save looks at the row states and attaches
 * insert, update or delete commands built from param to a data adapter, then runs Update and
 * resets param. Connection and transaction come from the constructor when given, otherwise from
 * the base class's ActiveConnection.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Lorrerex.PayrollCore.Connection;
namespace Lorrerex.PayrollCore.DataAccess
	 {
    /// <summary>
    /// Per-table data access object built on myDBConnect, which supplies GetParamSyntax,
    /// GetCommand, GetAdapter, CreateParameters, ActiveConnection and GetConnectString. One
    /// instance keeps one DataSet and one cursor, so loads, navigation and Save on the same
    /// instance all act on shared state.
    /// </summary>
    public  class _ALLOWNCE : myDBConnect
        {
        #region Constructor
        /// <summary>
        /// Transaction that GetTransaction hands to every command and adapter this class builds. It
        /// may be null, and the commands then run outside any transaction.
        /// </summary>
        public IDbTransaction transaction;
        /// <summary>
        /// Adapter from the most recent load or Save call; each of those methods replaces it with a
        /// new one from GetAdapter.
        /// </summary>
        public IDbDataAdapter dataAdapter;
        /// <summary>
        /// Connection given explicitly through a constructor; when it is null, GetConnection falls
        /// back to the base class's ActiveConnection.
        /// </summary>
        public IDbConnection connection;
        /// <summary>
        /// Query that matches no rows, used by AddNew only to get the table's column layout into
        /// the DataSet before a blank row is added.
        /// </summary>
        string SelectSQL = "SELECT * FROM ALLOWNCE WHERE 1=0";
        /// <summary>
        /// Row that the properties, RowState and DeleteCurrentRow act on; it is null until a load,
        /// AddNew or Rewind sets it.
        /// </summary>
        DataRow currentRow = null;
        /// <summary>
        /// Enumerator over the table's DefaultView, created by Rewind and advanced by MoveNext; it
        /// stays null until Rewind finds at least one row.
        /// </summary>
        System.Collections.IEnumerator enumerator = null;
        /// <summary>
        /// Holds every row loaded or added on this instance; loads add to table 0 rather than
        /// replacing it, and only ClearDataSet empties it.
        /// </summary>
        protected DataSet dataSet = new DataSet();
        /// <summary>
        /// Parameter values keyed by the provider prefix from GetParamSyntax plus the column name,
        /// so the keys match the placeholders in the SQL texts. Save builds its commands from this
        /// dictionary, not from the row.
        /// </summary>
        public Dictionary<string, object> param = new Dictionary<string, object>();
        /// <summary>
        /// Registers a null entry for each column key so that later indexer writes and the command
        /// builders find the names already present.
        /// </summary>
        public _ALLOWNCE() 
            {
            // Dictionary.Add throws on a repeated key, so each column name may appear only once in
            // this list.
            param.Add(GetParamSyntax() + "ID", null);
            param.Add(GetParamSyntax() + "ALLOW_CODE", null);
            param.Add(GetParamSyntax() + "YEAR", null);
            param.Add(GetParamSyntax() + "DESC", null);
            param.Add(GetParamSyntax() + "IS_FUND", null);
            param.Add(GetParamSyntax() + "IS_TAX", null);
            param.Add(GetParamSyntax() + "IS_SDF", null);
            param.Add(GetParamSyntax() + "BFIELD", null);
            param.Add(GetParamSyntax() + "IS_OT", null);
            param.Add(GetParamSyntax() + "IS_NSP", null);
            param.Add(GetParamSyntax() + "IS_NPL", null);
            param.Add(GetParamSyntax() + "IS_GRP", null);
            param.Add(GetParamSyntax() + "IS_GROSS_RATEPAY", null);
            param.Add(GetParamSyntax() + "IS_GROSS", null);
            param.Add(GetParamSyntax() + "IS_MSO", null);
            param.Add(GetParamSyntax() + "IS_UNION", null);
            param.Add(GetParamSyntax() + "GLCODE", null);
            param.Add(GetParamSyntax() + "GL_IDENTIFIER", null);
            param.Add(GetParamSyntax() + "GROUPCODE", null);
            param.Add(GetParamSyntax() + "RPTCODE", null);
            param.Add(GetParamSyntax() + "BACKALLOW", null);
            param.Add(GetParamSyntax() + "IS_NPITEM", null);
            param.Add(GetParamSyntax() + "IS_CUSTOM", null);
            param.Add(GetParamSyntax() + "IS_VOL", null);
            param.Add(GetParamSyntax() + "IS_SOCSO", null);
            param.Add(GetParamSyntax() + "IS_RECURRING", null);
            param.Add(GetParamSyntax() + "IS_PCB", null);
            param.Add(GetParamSyntax() + "IS_PCB_FREQ", null);
            param.Add(GetParamSyntax() + "IS_FORMULA", null);
            param.Add(GetParamSyntax() + "IS_SHIFT", null);
            param.Add(GetParamSyntax() + "IS_ANL", null);
            param.Add(GetParamSyntax() + "IS_SICK_LV", null);
            param.Add(GetParamSyntax() + "IS_ABSENT", null);
            param.Add(GetParamSyntax() + "IS_PRORATE", null);
            param.Add(GetParamSyntax() + "POPULATE", null);
            param.Add(GetParamSyntax() + "ACTUAL_FORMULA", null);
            param.Add(GetParamSyntax() + "EA_IRA", null);
            param.Add(GetParamSyntax() + "TRNNO", null);
            param.Add(GetParamSyntax() + "AMOUNT", null);
            param.Add(GetParamSyntax() + "RATE", null);
            param.Add(GetParamSyntax() + "PAYCODE", null);
            param.Add(GetParamSyntax() + "FORMULA_CODE", null);
            param.Add(GetParamSyntax() + "MULTI_CURR", null);
            param.Add(GetParamSyntax() + "CROSS_RATE", null);
            param.Add(GetParamSyntax() + "IS_HOURLY_WAGE", null);
            param.Add(GetParamSyntax() + "IS_DEDUCTION", null);
            param.Add(GetParamSyntax() + "DAYRATE_FMLR_CODE", null);
            param.Add(GetParamSyntax() + "MY_COLUMN_START", null);
            param.Add(GetParamSyntax() + "IS_EPF", null);
            param.Add(GetParamSyntax() + "IS_HRD", null);
            param.Add(GetParamSyntax() + "BACK_ALLOW", null);
            param.Add(GetParamSyntax() + "TAX_EXEMPT_CODE", null);
            param.Add(GetParamSyntax() + "IS_BONUS", null);
            param.Add(GetParamSyntax() + "IS_EIS", null);
            param.Add(GetParamSyntax() + "IS_RD", null);
            param.Add(GetParamSyntax() + "IS_GRHR", null);
            param.Add(GetParamSyntax() + "FACTOR_UNIT", null);
            param.Add(GetParamSyntax() + "IS_SALARY_COMPONENT", null);
            }
        /// <summary>
        /// Same setup as the parameterless constructor with a caller-supplied transaction; the
        /// connection stays null, so GetConnection uses ActiveConnection.
        /// </summary>
        public _ALLOWNCE(IDbTransaction transaction) : this()
            {
            this.transaction = transaction;
            }
        /// <summary>
        /// Sets both the transaction and the connection after the parameterless constructor has
        /// filled param with null entries.
        /// </summary>
        public _ALLOWNCE(IDbTransaction transaction, IDbConnection connection) : this()
            {
            this.transaction = transaction;
            this.connection = connection;
            }
        /// <summary>
        /// Does not chain to the parameterless constructor, so param starts empty here and holds
        /// keys only after InitializeParam, a Save or property setters write them.
        /// </summary>
        public _ALLOWNCE(IDbConnection connection, IDbTransaction transaction)
            {
            this.transaction = transaction;
            this.connection = connection;
            }
        #endregion
        #region Default methods
        /// <summary>
        /// Sets every param entry to a neutral default: 0 for the numeric keys and an empty string
        /// for the rest. Save calls it after each successful Update so that the next save starts
        /// from these defaults.
        /// </summary>
        public virtual void InitializeParam()
            {
            // ID defaults to 0, and the update and delete commands filter on this value, so after
            // a reset they target ID 0 until the ID property is set again.
            param[GetParamSyntax() + "ID"] = 0;
            param[GetParamSyntax() + "ALLOW_CODE"] = "";
            param[GetParamSyntax() + "YEAR"] = "";
            param[GetParamSyntax() + "DESC"] = "";
            param[GetParamSyntax() + "IS_FUND"] = "";
            // IS_TAX gets the integer 0 here, although its property stores a double; whatever type
            // lands in param is the type the command parameter receives.
            param[GetParamSyntax() + "IS_TAX"] = 0;
            param[GetParamSyntax() + "IS_SDF"] = "";
            param[GetParamSyntax() + "BFIELD"] = "";
            param[GetParamSyntax() + "IS_OT"] = "";
            param[GetParamSyntax() + "IS_NSP"] = "";
            param[GetParamSyntax() + "IS_NPL"] = "";
            param[GetParamSyntax() + "IS_GRP"] = "";
            param[GetParamSyntax() + "IS_GROSS_RATEPAY"] = "";
            param[GetParamSyntax() + "IS_GROSS"] = "";
            param[GetParamSyntax() + "IS_MSO"] = "";
            param[GetParamSyntax() + "IS_UNION"] = "";
            param[GetParamSyntax() + "GLCODE"] = "";
            param[GetParamSyntax() + "GL_IDENTIFIER"] = "";
            param[GetParamSyntax() + "GROUPCODE"] = "";
            param[GetParamSyntax() + "RPTCODE"] = "";
            param[GetParamSyntax() + "BACKALLOW"] = "";
            param[GetParamSyntax() + "IS_NPITEM"] = "";
            param[GetParamSyntax() + "IS_CUSTOM"] = "";
            param[GetParamSyntax() + "IS_VOL"] = "";
            param[GetParamSyntax() + "IS_SOCSO"] = "";
            param[GetParamSyntax() + "IS_RECURRING"] = "";
            param[GetParamSyntax() + "IS_PCB"] = "";
            param[GetParamSyntax() + "IS_PCB_FREQ"] = "";
            param[GetParamSyntax() + "IS_FORMULA"] = "";
            param[GetParamSyntax() + "IS_SHIFT"] = "";
            param[GetParamSyntax() + "IS_ANL"] = "";
            param[GetParamSyntax() + "IS_SICK_LV"] = "";
            param[GetParamSyntax() + "IS_ABSENT"] = "";
            param[GetParamSyntax() + "IS_PRORATE"] = "";
            param[GetParamSyntax() + "POPULATE"] = "";
            param[GetParamSyntax() + "ACTUAL_FORMULA"] = "";
            // EA_IRA, TRNNO, AMOUNT and RATE are the other keys reset to the integer 0 instead of
            // an empty string.
            param[GetParamSyntax() + "EA_IRA"] = 0;
            param[GetParamSyntax() + "TRNNO"] = 0;
            param[GetParamSyntax() + "AMOUNT"] = 0;
            param[GetParamSyntax() + "RATE"] = 0;
            param[GetParamSyntax() + "PAYCODE"] = "";
            param[GetParamSyntax() + "FORMULA_CODE"] = "";
            param[GetParamSyntax() + "MULTI_CURR"] = "";
            param[GetParamSyntax() + "CROSS_RATE"] = "";
            param[GetParamSyntax() + "IS_HOURLY_WAGE"] = "";
            param[GetParamSyntax() + "IS_DEDUCTION"] = "";
            param[GetParamSyntax() + "DAYRATE_FMLR_CODE"] = "";
            param[GetParamSyntax() + "MY_COLUMN_START"] = "";
            param[GetParamSyntax() + "IS_EPF"] = "";
            param[GetParamSyntax() + "IS_HRD"] = "";
            param[GetParamSyntax() + "BACK_ALLOW"] = "";
            param[GetParamSyntax() + "TAX_EXEMPT_CODE"] = "";
            param[GetParamSyntax() + "IS_BONUS"] = "";
            param[GetParamSyntax() + "IS_EIS"] = "";
            param[GetParamSyntax() + "IS_RD"] = "";
            param[GetParamSyntax() + "IS_GRHR"] = "";
            param[GetParamSyntax() + "FACTOR_UNIT"] = "";
            // IS_JKN and IS_JP are not registered in the constructor; the indexer assignment adds
            // them as new keys the first time this method runs.
            param[GetParamSyntax() + "IS_JKN"] = "";
            param[GetParamSyntax() + "IS_JP"] = "";
            param[GetParamSyntax() + "IS_SALARY_COMPONENT"] = "";
            }
        /// <summary>
        /// Appends a blank row to table 0 and makes it current, so the property setters that follow
        /// fill that row and its state is Added when Save runs.
        /// </summary>
        public virtual void AddNew()
            {
            // A table exists only after a previous fetch. On the first call the empty query is run
            // so the new row gets the table's columns; later calls reuse the existing table.
            if (dataSet.Tables.Count == 0)
                {
                IDbCommand cmd = GetCommand();
                cmd.Connection = GetConnection();
                cmd.CommandType = CommandType.Text;
                cmd.Transaction = GetTransaction();
                // SelectSQL matches nothing, so Fill creates the table with its schema but adds no
                // rows.
                cmd.CommandText = SelectSQL;
                dataAdapter = GetAdapter();
                dataAdapter.SelectCommand = cmd;
                dataAdapter.Fill(dataSet);
                }
            // NewRow only creates a detached row with the table's columns; adding it to Rows gives
            // it the Added state that Save looks for.
            currentRow = dataSet.Tables[0].NewRow();
            dataSet.Tables[0].Rows.Add(currentRow);
            }
        /// <summary>
        /// Runs an unfiltered select on ALLOWNCE and adds the results to table 0. It returns true
        /// when the table holds at least one row afterwards, which includes rows already there
        /// before the call.
        /// </summary>
        public virtual bool LoadAll()
            {
            bool isSuccess = false;
            // This GetAdapter overload is given the SQL text and a connect string, and the lines
            // below then replace its select command's transaction and connection with this
            // instance's.
            dataAdapter = GetAdapter("SELECT * FROM ALLOWNCE;", GetConnectString);
            dataAdapter.SelectCommand.Transaction = GetTransaction();
            dataAdapter.SelectCommand.Connection = GetConnection();
            // Fill adds rows to what table 0 already holds, so calling LoadAll twice without
            // ClearDataSet leaves every row in the table twice.
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
                {
                currentRow = dataSet.Tables[0].Rows[0];
                isSuccess = true;
                }
            // Rewind resets the cursor to the first row of the default view; that row replaces the
            // one picked just above and starts the enumerator for MoveNext.
            Rewind();
            return isSuccess;
            }
        /// <summary>
        /// Reports whether a row exists for CODE and YEAR by running the two-key LoadByKey. It does
        /// not read IS_PRORATE. Rows already loaded are cleared first, so the found row becomes
        /// Rows[0] and currentRow.
        /// </summary>
        protected bool IsProratedCode(string CODE, string YEAR)
        {
            bool val = false;
            // Without clearing, Rows[0] would still be an earlier row and the result would be true
            // whenever anything had been loaded before.
            if (RowCount > 0) ClearDataSet();
            if (LoadByKey(CODE, YEAR))
            {
                val = true;
            }
            return val;
        }
        /// <summary>
        /// Selects rows matching both the allowance code and the year, adds them to table 0, and
        /// makes Rows[0] current when the table is not empty.
        /// </summary>
        public virtual bool LoadByKey( string ALLOW_CODE, string YEAR)
            {
            bool isSuccess = false;
            Dictionary<string, object> cond = new Dictionary<string, object>();
            // The code is trimmed before matching, so "A01 " finds the row stored as "A01". The
            // year is passed as given, and a null code throws at Trim.
            cond.Add(GetParamSyntax() + "ALLOW_CODE", ALLOW_CODE.Trim());
            cond.Add(GetParamSyntax() + "YEAR", YEAR);
            // CreateParameters is given only the condition dictionary, so the command carries just
            // the two filter values and not the contents of param.
            IDbCommand cmd = CreateParameters(cond);
           
            cmd.Connection = GetConnection();
            cmd.CommandType = CommandType.Text;
            // The placeholders are the same prefix plus column name used as keys in cond, which is
            // how each value binds to its position in the WHERE clause.
            cmd.CommandText = "SELECT * FROM ALLOWNCE WHERE ALLOW_CODE = " + GetParamSyntax() + "ALLOW_CODE" + " AND YEAR = " + GetParamSyntax() + "YEAR" + ";";
            cmd.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            // The result is added to any rows already in the table, so Rows[0] is the earliest row
            // in the table, not necessarily one returned by this query.
            dataAdapter.Fill(dataSet);
            // The result depends on the row count of the whole table, so it is true whenever the
            // table already held rows, even if this query matched none.
            if (dataSet.Tables[0].Rows.Count > 0)
                {
                currentRow = dataSet.Tables[0].Rows[0];
                isSuccess = true;
                }
            // cond is local to this call, and clearing it does not change the command that was
            // already built from it.
            cond.Clear();
            return isSuccess;
            }
        /// <summary>
        /// Looks up one row by its ID and adds it to table 0. The row selection and return value
        /// follow the same rules as the other LoadByKey overloads, including the case where the
        /// table already held rows.
        /// </summary>
        public virtual bool LoadByKey( int ID)
            {
            bool isSuccess = false;
            Dictionary<string, object> cond = new Dictionary<string, object>();
            cond.Add(GetParamSyntax() + "ID", ID);
            IDbCommand cmd = CreateParameters(cond);
            cmd.Connection = GetConnection();
            cmd.Transaction = GetTransaction();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "SELECT * FROM ALLOWNCE WHERE ID = " + GetParamSyntax() + "ID" + ";";
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
                {
                currentRow = dataSet.Tables[0].Rows[0];
                isSuccess = true;
                }
            cond.Clear();
            return isSuccess;
            }
        /// <summary>
        /// Matches on the allowance code alone, so every year's row for that code is added; Rows[0]
        /// becomes current and MoveNext reaches the rest after a Rewind.
        /// </summary>
        public virtual bool LoadByKey(string ALLOW_CODE)
        {
            bool isSuccess = false;
            Dictionary<string, object> cond = new Dictionary<string, object>();
            // Unlike the two-key overload, this one does not trim the code, so trailing spaces
            // take part in the match.
            cond.Add(GetParamSyntax() + "ALLOW_CODE", ALLOW_CODE);
            IDbCommand cmd = CreateParameters(cond);
            cmd.Connection = GetConnection();
            cmd.Transaction = GetTransaction();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "SELECT * FROM ALLOWNCE WHERE ALLOW_CODE = " + GetParamSyntax() + "ALLOW_CODE" + ";";
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                isSuccess = true;
            }
            cond.Clear();
            return isSuccess;
        }
        /// <summary>
        /// Writes pending changes in table 0 back to ALLOWNCE. A command is attached only for each
        /// kind of change found, then one adapter Update applies them all using the current param
        /// values.
        /// </summary>
        public virtual void Save()
            {
            bool newData = false;
            bool changes = false;
            bool markDelete = false;
            try
                {
                // Each flag is set when at least one row is in that state; Unchanged and Detached
                // rows set nothing. If table 0 does not exist, the access throws and the catch
                // below wraps the error.
                if (dataSet.Tables[0].Rows.Count > 0)
                    {
                    foreach (DataRow row in dataSet.Tables[0].Rows)
                        {
                        switch (row.RowState)
                            {
                            case DataRowState.Added:
                                newData = true;
                                break;
                            case DataRowState.Modified:
                                changes = true;
                                break;
                            case DataRowState.Deleted:
                                markDelete = true;
                                break;
                            }
                        }
                    }
                // A fresh adapter is used, so commands attached during earlier saves or loads are
                // not carried over.
                dataAdapter = GetAdapter();
                if (newData)
                    {
                    // The insert command's values come from param, so the values a new row gets in
                    // the database are those last written through the setters or directly into
                    // param.
                    dataAdapter.InsertCommand = CreateInsertCommand(param);
                    dataAdapter.InsertCommand.Connection = GetConnection();
                    dataAdapter.InsertCommand.Transaction = GetTransaction();
                    }
                if (changes)
                    {
                    // The update writes all 41 columns in its SET list from param. Loading a row
                    // does not copy its values into param, so each column must be set through its
                    // property or param before Save.
                    dataAdapter.UpdateCommand = CreateUpdateCommand(param);
                    dataAdapter.UpdateCommand.Connection = GetConnection();
                    dataAdapter.UpdateCommand.Transaction = GetTransaction();
                    }
                if (markDelete)
                    {
                    // The delete filters on param's ID, which only the ID setter or a direct param
                    // write changes. DeleteCurrentRow alone does not set it.
                    dataAdapter.DeleteCommand = CreateDeleteCommand(param);
                    dataAdapter.DeleteCommand.Connection = GetConnection();
                    dataAdapter.DeleteCommand.Transaction = GetTransaction();
                    }
                // Update needs a command for each kind of change present; the flags above make
                // sure one was attached before this point.
                dataAdapter.Update(dataSet);
                // Resets param only after Update succeeds; when Update throws, this line is
                // skipped and param keeps the values that were sent.
                InitializeParam();
                }
            catch (Exception ex)
                {
                // Any failure, including one from Update, is thrown again as a plain Exception
                // whose message holds only the original message text.
                throw new Exception("Error found with details: \n\t" + ex.Message);
                }
            }
        /// <summary>
        /// Marks the current row for deletion so the next Save sends a delete; with no current row,
        /// nothing happens.
        /// </summary>
        public virtual void DeleteCurrentRow()
            {
            // DataRow.Delete removes a row in the Added state from the table at once, so deleting
            // a row made with AddNew and not yet saved sends nothing to the database.
            if (currentRow != null) { currentRow.Delete(); }
            }
        /// <summary>
        /// Returns the current row's state, or Detached when there is no current row. Reading
        /// Tables[0] needs a table to exist, that is, a load or AddNew must have run first.
        /// </summary>
        public DataRowState RowState()
            {
            if (dataSet.Tables[0] != null && currentRow != null) { return currentRow.RowState; }
            else { return DataRowState.Detached; }
            }
        /// <summary>
        /// Counts the rows visible in table 0's default view, or returns 0 before any table exists.
        /// </summary>
        public int RowCount
            {
            get
                {
                int count = 0;
                if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
                    {
                    // The default view shows current rows only, so rows marked by DeleteCurrentRow
                    // are not counted although they stay in the table until Save.
                    count = dataSet.Tables[0].DefaultView.Count;
                    }
                return count;
                }
            }
        /// <summary>
        /// Moves the cursor to the first row of the default view, or leaves it null when the view
        /// is empty. Callers then read that row and call MoveNext for each following row.
        /// </summary>
        public void Rewind()
            {
            currentRow = null;
            enumerator = null;
            // DataTableCollection's indexer throws when there is no table rather than returning
            // null, so Rewind needs a load or AddNew to have run first.
            if (dataSet.Tables[0] != null)
                {
                if (dataSet.Tables[0].DefaultView.Count > 0)
                    {
                    // The enumerator is moved once here so that it already points at the first
                    // row; the first MoveNext call then goes to the second row.
                    enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
                    enumerator.MoveNext();
                    DataRowView drView = enumerator.Current as DataRowView;
                    currentRow = drView.Row;
                    }
                }
            }
        /// <summary>
        /// Advances to the next row of the default view and makes it current. It returns false,
        /// leaving currentRow unchanged, at the end of the view or when Rewind has not set up an
        /// enumerator.
        /// </summary>
        public bool MoveNext()
            {
            bool isSuccess = false;
            if (enumerator != null && enumerator.MoveNext())
                {
                DataRowView drView = enumerator.Current as DataRowView;
                currentRow = drView.Row;
                isSuccess = true;
                }
            return isSuccess;
            }
        /// <summary>
        /// Empties every table in the DataSet but keeps their columns, and returns true when table
        /// 0 exists and now has no rows. currentRow and the enumerator keep their old references.
        /// </summary>
        public bool ClearDataSet()
            {
            bool isSuccess = false;
            // DataSet.Clear removes rows without recording deletions, so a Save after it sends no
            // deletes for the rows that were cleared.
            dataSet.Clear();
            // Returns false when no table has been created yet, because there was nothing to
            // clear.
            if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0) isSuccess = true;
            return isSuccess;
            }
        /// <summary>
        /// Exposes the live DataSet rather than a copy, so changes made through it are what Save
        /// later sees.
        /// </summary>
        public DataSet GetDataSet
            {
            get { return dataSet; }
            }
        /// <summary>
        /// Picks the connection for every command in this class: the one given to a constructor if
        /// any, else the base class's ActiveConnection.
        /// </summary>
        public IDbConnection GetConnection()
            {
            if (connection != null)
                return connection;
            else
                return ActiveConnection;
            }
        public IDbTransaction GetTransaction()
            {
            return transaction;
            }
        /// <summary>
        /// Builds the insert for one ALLOWNCE row, with values bound from the given dictionary;
        /// Save sets the connection and transaction afterwards.
        /// </summary>
        protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
            {
            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            // 41 columns are written. ID and keys such as TRNNO, MULTI_CURR, IS_EPF and
            // IS_SALARY_COMPONENT are not in the list, so their values in param or in the row are
            // not inserted. DESC is bracketed because it is an SQL keyword.
            cmd.CommandText = "INSERT INTO ALLOWNCE(ALLOW_CODE, YEAR, [DESC], IS_FUND, IS_TAX, IS_SDF, BFIELD, IS_OT, IS_NSP, IS_NPL, IS_GRP, IS_GROSS_RATEPAY, IS_GROSS, IS_MSO, IS_UNION, GLCODE, GL_IDENTIFIER, GROUPCODE, RPTCODE, BACKALLOW, IS_NPITEM, IS_CUSTOM, IS_VOL, IS_SOCSO, IS_RECURRING, IS_PCB, IS_PCB_FREQ, IS_FORMULA, IS_SHIFT, IS_ANL, IS_SICK_LV, IS_ABSENT, IS_PRORATE, POPULATE, ACTUAL_FORMULA, EA_IRA, AMOUNT, RATE, PAYCODE, FORMULA_CODE, CROSS_RATE )"
                            + " VALUES ("
                            + GetParamSyntax() + "ALLOW_CODE, "
                            + GetParamSyntax() + "YEAR, "
                            + GetParamSyntax() + "DESC, "
                            + GetParamSyntax() + "IS_FUND, "
                            + GetParamSyntax() + "IS_TAX, "
                            + GetParamSyntax() + "IS_SDF, "
                            + GetParamSyntax() + "BFIELD, "
                            + GetParamSyntax() + "IS_OT, "
                            + GetParamSyntax() + "IS_NSP, "
                            + GetParamSyntax() + "IS_NPL, "
                            + GetParamSyntax() + "IS_GRP, "
                            + GetParamSyntax() + "IS_GROSS_RATEPAY, "
                            + GetParamSyntax() + "IS_GROSS, "
                            + GetParamSyntax() + "IS_MSO, "
                            + GetParamSyntax() + "IS_UNION, "
                            + GetParamSyntax() + "GLCODE, "
                            + GetParamSyntax() + "GL_IDENTIFIER, "
                            + GetParamSyntax() + "GROUPCODE, "
                            + GetParamSyntax() + "RPTCODE, "
                            + GetParamSyntax() + "BACKALLOW, "
                            + GetParamSyntax() + "IS_NPITEM, "
                            + GetParamSyntax() + "IS_CUSTOM, "
                            + GetParamSyntax() + "IS_VOL, "
                            + GetParamSyntax() + "IS_SOCSO, "
                            + GetParamSyntax() + "IS_RECURRING, "
                            + GetParamSyntax() + "IS_PCB, "
                            + GetParamSyntax() + "IS_PCB_FREQ, "
                            + GetParamSyntax() + "IS_FORMULA, "
                            + GetParamSyntax() + "IS_SHIFT, "
                            + GetParamSyntax() + "IS_ANL, "
                            + GetParamSyntax() + "IS_SICK_LV, "
                            + GetParamSyntax() + "IS_ABSENT, "
                            + GetParamSyntax() + "IS_PRORATE, "
                            + GetParamSyntax() + "POPULATE, "
                            + GetParamSyntax() + "ACTUAL_FORMULA, "
                            + GetParamSyntax() + "EA_IRA, "
                            + GetParamSyntax() + "AMOUNT, "
                            + GetParamSyntax() + "RATE, "
                            + GetParamSyntax() + "PAYCODE, "
                            + GetParamSyntax() + "FORMULA_CODE, "
                            + GetParamSyntax() + "CROSS_RATE);";
            return cmd;
            }
        /// <summary>
        /// Builds the update that sets the same 41 columns as the insert and selects the target row
        /// by param's ID.
        /// </summary>
        protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
            {
            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            // Columns left out of the SET list, such as TRNNO and IS_EPF, keep their database
            // values whatever their properties were set to.
            cmd.CommandText = "UPDATE ALLOWNCE"
                            + " SET "
                            + "ALLOW_CODE=" + GetParamSyntax() + "ALLOW_CODE, "
                            + "YEAR=" + GetParamSyntax() + "YEAR, "
                            + "[DESC]=" + GetParamSyntax() + "DESC, "
                            + "IS_FUND=" + GetParamSyntax() + "IS_FUND, "
                            + "IS_TAX=" + GetParamSyntax() + "IS_TAX, "
                            + "IS_SDF=" + GetParamSyntax() + "IS_SDF, "
                            + "BFIELD=" + GetParamSyntax() + "BFIELD, "
                            + "IS_OT=" + GetParamSyntax() + "IS_OT, "
                            + "IS_NSP=" + GetParamSyntax() + "IS_NSP, "
                            + "IS_NPL=" + GetParamSyntax() + "IS_NPL, "
                            + "IS_GRP=" + GetParamSyntax() + "IS_GRP, "
                            + "IS_GROSS_RATEPAY=" + GetParamSyntax() + "IS_GROSS_RATEPAY, "
                            + "IS_GROSS=" + GetParamSyntax() + "IS_GROSS, "
                            + "IS_MSO=" + GetParamSyntax() + "IS_MSO, "
                            + "IS_UNION=" + GetParamSyntax() + "IS_UNION, "
                            + "GLCODE=" + GetParamSyntax() + "GLCODE, "
                            + "GL_IDENTIFIER=" + GetParamSyntax() + "GL_IDENTIFIER, "
                            + "GROUPCODE=" + GetParamSyntax() + "GROUPCODE, "
                            + "RPTCODE=" + GetParamSyntax() + "RPTCODE, "
                            + "BACKALLOW=" + GetParamSyntax() + "BACKALLOW, "
                            + "IS_NPITEM=" + GetParamSyntax() + "IS_NPITEM, "
                            + "IS_CUSTOM=" + GetParamSyntax() + "IS_CUSTOM, "
                            + "IS_VOL=" + GetParamSyntax() + "IS_VOL, "
                            + "IS_SOCSO=" + GetParamSyntax() + "IS_SOCSO, "
                            + "IS_RECURRING=" + GetParamSyntax() + "IS_RECURRING, "
                            + "IS_PCB=" + GetParamSyntax() + "IS_PCB, "
                            + "IS_PCB_FREQ=" + GetParamSyntax() + "IS_PCB_FREQ, "
                            + "IS_FORMULA=" + GetParamSyntax() + "IS_FORMULA, "
                            + "IS_SHIFT=" + GetParamSyntax() + "IS_SHIFT, "
                            + "IS_ANL=" + GetParamSyntax() + "IS_ANL, "
                            + "IS_SICK_LV=" + GetParamSyntax() + "IS_SICK_LV, "
                            + "IS_ABSENT=" + GetParamSyntax() + "IS_ABSENT, "
                            + "IS_PRORATE=" + GetParamSyntax() + "IS_PRORATE, "
                            + "POPULATE=" + GetParamSyntax() + "POPULATE, "
                            + "ACTUAL_FORMULA=" + GetParamSyntax() + "ACTUAL_FORMULA, "
                            + "EA_IRA=" + GetParamSyntax() + "EA_IRA, "
                            + "AMOUNT=" + GetParamSyntax() + "AMOUNT, "
                            + "RATE=" + GetParamSyntax() + "RATE, "
                            + "PAYCODE=" + GetParamSyntax() + "PAYCODE, "
                            + "FORMULA_CODE=" + GetParamSyntax() + "FORMULA_CODE, "
                            + "CROSS_RATE=" + GetParamSyntax() + "CROSS_RATE"
                            + " WHERE "
                            + "ID=" + GetParamSyntax() + "ID;";
            return cmd;
            }
        /// <summary>
        /// Builds a delete whose only filter is param's ID. If param still holds the default 0, it
        /// matches the row with ID 0, if one exists.
        /// </summary>
        protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
            {
            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "DELETE FROM ALLOWNCE WHERE ID=" + GetParamSyntax() + "ID;";
            return cmd;
            }

        #endregion
        /// <summary>
        /// Reads the current row's ID. Writing it changes only param, which the update and delete
        /// commands use to pick their target row.
        /// </summary>
        public virtual int ID
            {
            get
                {
                try
                    {
                    // The cast unboxes, so it succeeds only when the column holds a boxed int. A
                    // null currentRow, DBNull or any other numeric type goes to the catch and
                    // yields 0.
                    return (int)currentRow["ID"];
                    }
                catch
                    {
                    return 0;
                    }
                }
            // Unlike the other setters, this one leaves currentRow unchanged, so ID still reads
            // the loaded value after it has been set.
            set
                {
                param[GetParamSyntax() + "ID"] = value;
                }
            }
        /// <summary>
        /// Allowance code of the current row, which the two LoadByKey overloads that take a code
        /// use to match rows.
        /// </summary>
        public virtual string ALLOW_CODE
            {
            get
                {
                try
                    {
                    // DBNull cannot be cast to string, so a null column reads as "", the same as a
                    // missing row or a missing column.
                    return (string)currentRow["ALLOW_CODE"];
                    }
                catch
                    {
                    return "";
                    }
                }
            set
                {
                // The row is written first; with no current row this line throws and param stays
                // unchanged. The same order holds for every setter below.
                currentRow["ALLOW_CODE"] = value;
                param[GetParamSyntax() + "ALLOW_CODE"] = value;
                }
            }
        public virtual string YEAR
            {
            get
                {
                try
                    {
                    return (string)currentRow["YEAR"];
                    }
                catch
                    {
                    return "";
                    }
                }
            set
                {
                currentRow["YEAR"] = value;
                param[GetParamSyntax() + "YEAR"] = value;
                }
            }
        /// <summary>
        /// The row column is read as DESC without brackets, because the brackets are needed only
        /// inside SQL text.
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
                param[GetParamSyntax() + "DESC"] = value;
                }
            }
        public virtual string IS_FUND
            {
            get
                {
                try
                    {
                    return (string)currentRow["IS_FUND"];
                    }
                catch
                    {
                    return "";
                    }
                }
            set
                {
                currentRow["IS_FUND"] = value;
                param[GetParamSyntax() + "IS_FUND"] = value;
                }
            }
        /// <summary>
        /// Read as a double although InitializeParam stores an int 0 in param; the getter succeeds
        /// only when the loaded column value is boxed as a double.
        /// </summary>
        public virtual double IS_TAX
            {
            get
                {
                try
                    {
                    // A column stored as decimal or int reads as 0 here, because unboxing to
                    // double needs an exact double.
                    return (double)currentRow["IS_TAX"];
                    }
                catch
                    {
                    return 0;
                    }
                }
            set
                {
                // The double is stored in the row, and the column's data type decides whether the
                // value is converted or the assignment throws.
                currentRow["IS_TAX"] = value;
                param[GetParamSyntax() + "IS_TAX"] = value;
                }
            }
        public virtual string IS_SDF
            {
            get
                {
                try
                    {
                    return (string)currentRow["IS_SDF"];
                    }
                catch
                    {
                    return "";
                    }
                }
            set
                {
                currentRow["IS_SDF"] = value;
                param[GetParamSyntax() + "IS_SDF"] = value;
                }
            }
        public virtual string BFIELD
            {
            get
                {
                try
                    {
                    return (string)currentRow["BFIELD"];
                    }
                catch
                    {
                    return "";
                    }
                }
            set
                {
                currentRow["BFIELD"] = value;
                param[GetParamSyntax() + "BFIELD"] = value;
                }
            }
        public virtual string IS_OT
            {
            get
                {
                try
                    {
                    return (string)currentRow["IS_OT"];
                    }
                catch
                    {
                    return "";
                    }
                }
            set
                {
                currentRow["IS_OT"] = value;
                param[GetParamSyntax() + "IS_OT"] = value;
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
        public virtual string IS_GRP
            {
            get
                {
                try
                    {
                    return (string)currentRow["IS_GRP"];
                    }
                catch
                    {
                    return "";
                    }
                }
            set
                {
                currentRow["IS_GRP"] = value;
                param[GetParamSyntax() + "IS_GRP"] = value;
                }
            }
        public virtual string IS_GROSS_RATEPAY
            {
            get
                {
                try
                    {
                    return (string)currentRow["IS_GROSS_RATEPAY"];
                    }
                catch
                    {
                    return "";
                    }
                }
            set
                {
                currentRow["IS_GROSS_RATEPAY"] = value;
                param[GetParamSyntax() + "IS_GROSS_RATEPAY"] = value;
                }
            }
        public virtual string IS_GROSS
            {
            get
                {
                try
                    {
                    return (string)currentRow["IS_GROSS"];
                    }
                catch
                    {
                    return "";
                    }
                }
            set
                {
                currentRow["IS_GROSS"] = value;
                param[GetParamSyntax() + "IS_GROSS"] = value;
                }
            }
        public virtual string IS_MSO
            {
            get
                {
                try
                    {
                    return (string)currentRow["IS_MSO"];
                    }
                catch
                    {
                    return "";
                    }
                }
            set
                {
                currentRow["IS_MSO"] = value;
                param[GetParamSyntax() + "IS_MSO"] = value;
                }
            }
        public virtual string IS_UNION
            {
            get
                {
                try
                    {
                    return (string)currentRow["IS_UNION"];
                    }
                catch
                    {
                    return "";
                    }
                }
            set
                {
                currentRow["IS_UNION"] = value;
                param[GetParamSyntax() + "IS_UNION"] = value;
                }
            }
        public virtual string GLCODE
            {
            get
                {
                try
                    {
                    return (string)currentRow["GLCODE"];
                    }
                catch
                    {
                    return "";
                    }
                }
            set
                {
                currentRow["GLCODE"] = value;
                param[GetParamSyntax() + "GLCODE"] = value;
                }
            }
        public virtual string GL_IDENTIFIER
            {
            get
                {
                try
                    {
                    return (string)currentRow["GL_IDENTIFIER"];
                    }
                catch
                    {
                    return "";
                    }
                }
            set
                {
                currentRow["GL_IDENTIFIER"] = value;
                param[GetParamSyntax() + "GL_IDENTIFIER"] = value;
                }
            }
        public virtual string GROUPCODE
            {
            get
                {
                try
                    {
                    return (string)currentRow["GROUPCODE"];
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
        public virtual string RPTCODE
            {
            get
                {
                try
                    {
                    return (string)currentRow["RPTCODE"];
                    }
                catch
                    {
                    return "";
                    }
                }
            set
                {
                currentRow["RPTCODE"] = value;
                param[GetParamSyntax() + "RPTCODE"] = value;
                }
            }
        public virtual string BACKALLOW
            {
            get
                {
                try
                    {
                    return (string)currentRow["BACKALLOW"];
                    }
                catch
                    {
                    return "";
                    }
                }
            set
                {
                currentRow["BACKALLOW"] = value;
                param[GetParamSyntax() + "BACKALLOW"] = value;
                }
            }
        public virtual string IS_NPITEM
            {
            get
                {
                try
                    {
                    return (string)currentRow["IS_NPITEM"];
                    }
                catch
                    {
                    return "";
                    }
                }
            set
                {
                currentRow["IS_NPITEM"] = value;
                param[GetParamSyntax() + "IS_NPITEM"] = value;
                }
            }
        public virtual string IS_CUSTOM
            {
            get
                {
                try
                    {
                    return (string)currentRow["IS_CUSTOM"];
                    }
                catch
                    {
                    return "";
                    }
                }
            set
                {
                currentRow["IS_CUSTOM"] = value;
                param[GetParamSyntax() + "IS_CUSTOM"] = value;
                }
            }
        public virtual string IS_VOL
            {
            get
                {
                try
                    {
                    return (string)currentRow["IS_VOL"];
                    }
                catch
                    {
                    return "";
                    }
                }
            set
                {
                currentRow["IS_VOL"] = value;
                param[GetParamSyntax() + "IS_VOL"] = value;
                }
            }
        public virtual string IS_SOCSO
            {
            get
                {
                try
                    {
                    return (string)currentRow["IS_SOCSO"];
                    }
                catch
                    {
                    return "";
                    }
                }
            set
                {
                currentRow["IS_SOCSO"] = value;
                param[GetParamSyntax() + "IS_SOCSO"] = value;
                }
            }
        public virtual string IS_RECURRING
            {
            get
                {
                try
                    {
                    return (string)currentRow["IS_RECURRING"];
                    }
                catch
                    {
                    return "";
                    }
                }
            set
                {
                currentRow["IS_RECURRING"] = value;
                param[GetParamSyntax() + "IS_RECURRING"] = value;
                }
            }
        public virtual string IS_PCB
            {
            get
                {
                try
                    {
                    return (string)currentRow["IS_PCB"];
                    }
                catch
                    {
                    return "";
                    }
                }
            set
                {
                currentRow["IS_PCB"] = value;
                param[GetParamSyntax() + "IS_PCB"] = value;
                }
            }
        public virtual string IS_PCB_FREQ
            {
            get
                {
                try
                    {
                    return (string)currentRow["IS_PCB_FREQ"];
                    }
                catch
                    {
                    return "";
                    }
                }
            set
                {
                currentRow["IS_PCB_FREQ"] = value;
                param[GetParamSyntax() + "IS_PCB_FREQ"] = value;
                }
            }
        public virtual string IS_FORMULA
            {
            get
                {
                try
                    {
                    return (string)currentRow["IS_FORMULA"];
                    }
                catch
                    {
                    return "";
                    }
                }
            set
                {
                currentRow["IS_FORMULA"] = value;
                param[GetParamSyntax() + "IS_FORMULA"] = value;
                }
            }
        public virtual string IS_SHIFT
            {
            get
                {
                try
                    {
                    return (string)currentRow["IS_SHIFT"];
                    }
                catch
                    {
                    return "";
                    }
                }
            set
                {
                currentRow["IS_SHIFT"] = value;
                param[GetParamSyntax() + "IS_SHIFT"] = value;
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
        public virtual string IS_SICK_LV
            {
            get
                {
                try
                    {
                    return (string)currentRow["IS_SICK_LV"];
                    }
                catch
                    {
                    return "";
                    }
                }
            set
                {
                currentRow["IS_SICK_LV"] = value;
                param[GetParamSyntax() + "IS_SICK_LV"] = value;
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
        public virtual string IS_PRORATE
            {
            get
                {
                try
                    {
                    return (string)currentRow["IS_PRORATE"];
                    }
                catch
                    {
                    return "";
                    }
                }
            set
                {
                currentRow["IS_PRORATE"] = value;
                param[GetParamSyntax() + "IS_PRORATE"] = value;
                }
            }
        public virtual string POPULATE
            {
            get
                {
                try
                    {
                    return (string)currentRow["POPULATE"];
                    }
                catch
                    {
                    return "";
                    }
                }
            set
                {
                currentRow["POPULATE"] = value;
                param[GetParamSyntax() + "POPULATE"] = value;
                }
            }
        public virtual string ACTUAL_FORMULA
            {
            get
                {
                try
                    {
                    return (string)currentRow["ACTUAL_FORMULA"];
                    }
                catch
                    {
                    return "";
                    }
                }
            set
                {
                currentRow["ACTUAL_FORMULA"] = value;
                param[GetParamSyntax() + "ACTUAL_FORMULA"] = value;
                }
            }
        /// <summary>
        /// Integer column included in both insert and update. The getter returns 0 unless the value
        /// is boxed as int.
        /// </summary>
        public virtual int EA_IRA
            {
            get
                {
                try
                    {
                    return (int)currentRow["EA_IRA"];
                    }
                catch
                    {
                    return 0;
                    }
                }
            set
                {
                currentRow["EA_IRA"] = value;
                param[GetParamSyntax() + "EA_IRA"] = value;
                }
            }
        /// <summary>
        /// TRNNO is set in the row and in param but is not in the insert or update column lists, so
        /// Save does not send it.
        /// </summary>
        public virtual int TRNNO
            {
            get
                {
                try
                    {
                    return (int)currentRow["TRNNO"];
                    }
                catch
                    {
                    return 0;
                    }
                }
            set
                {
                currentRow["TRNNO"] = value;
                param[GetParamSyntax() + "TRNNO"] = value;
                }
            }
        /// <summary>
        /// AMOUNT and RATE are read as doubles, so a value stored as decimal reads back as 0
        /// through the cast below.
        /// </summary>
        public virtual double AMOUNT
            {
            get
                {
                try
                    {
                    return (double)currentRow["AMOUNT"];
                    }
                catch
                    {
                    return 0;
                    }
                }
            set
                {
                currentRow["AMOUNT"] = value;
                param[GetParamSyntax() + "AMOUNT"] = value;
                }
            }
        public virtual double RATE
            {
            get
                {
                try
                    {
                    return (double)currentRow["RATE"];
                    }
                catch
                    {
                    return 0;
                    }
                }
            set
                {
                currentRow["RATE"] = value;
                param[GetParamSyntax() + "RATE"] = value;
                }
            }
        public virtual string PAYCODE
            {
            get
                {
                try
                    {
                    return (string)currentRow["PAYCODE"];
                    }
                catch
                    {
                    return "";
                    }
                }
            set
                {
                currentRow["PAYCODE"] = value;
                param[GetParamSyntax() + "PAYCODE"] = value;
                }
            }
        public virtual string FORMULA_CODE
            {
            get
                {
                try
                    {
                    return (string)currentRow["FORMULA_CODE"];
                    }
                catch
                    {
                    return "";
                    }
                }
            set
                {
                currentRow["FORMULA_CODE"] = value;
                param[GetParamSyntax() + "FORMULA_CODE"] = value;
                }
            }
        /// <summary>
        /// Not in the insert or update column lists; a value set here shows in the DataSet but Save
        /// does not write it.
        /// </summary>
        public virtual string MULTI_CURR
            {
            get
                {
                try
                    {
                    return (string)currentRow["MULTI_CURR"];
                    }
                catch
                    {
                    return "";
                    }
                }
            set
                {
                currentRow["MULTI_CURR"] = value;
                param[GetParamSyntax() + "MULTI_CURR"] = value;
                }
            }
        public virtual string CROSS_RATE
            {
            get
                {
                try
                    {
                    return (string)currentRow["CROSS_RATE"];
                    }
                catch
                    {
                    return "";
                    }
                }
            set
                {
                currentRow["CROSS_RATE"] = value;
                param[GetParamSyntax() + "CROSS_RATE"] = value;
                }
            }
        /// <summary>
        /// Not in the insert or update column lists, nor is IS_DEDUCTION just below it, so Save
        /// does not store changes to either.
        /// </summary>
        public virtual string IS_HOURLY_WAGE
            {
            get
                {
                try
                    {
                    return (string)currentRow["IS_HOURLY_WAGE"];
                    }
                catch
                    {
                    return "";
                    }
                }
            set
                {
                currentRow["IS_HOURLY_WAGE"] = value;
                param[GetParamSyntax() + "IS_HOURLY_WAGE"] = value;
                }
            }
        public virtual string IS_DEDUCTION
            {
            get
                {
                try
                    {
                    return (string)currentRow["IS_DEDUCTION"];
                    }
                catch
                    {
                    return "";
                    }
                }
            set
                {
                currentRow["IS_DEDUCTION"] = value;
                param[GetParamSyntax() + "IS_DEDUCTION"] = value;
                }
            }
        public virtual string DAYRATE_FMLR_CODE
            {
            get
                {
                try
                    {
                    return (string)currentRow["DAYRATE_FMLR_CODE"];
                    }
                catch
                    {
                    return "";
                    }
                }
            set
                {
                currentRow["DAYRATE_FMLR_CODE"] = value;
                param[GetParamSyntax() + "DAYRATE_FMLR_CODE"] = value;
                }
            }
        public virtual string MY_COLUMN_START
            {
            get
                {
                try
                    {
                    return (string)currentRow["MY_COLUMN_START"];
                    }
                catch
                    {
                    return "";
                    }
                }
            set
                {
                currentRow["MY_COLUMN_START"] = value;
                param[GetParamSyntax() + "MY_COLUMN_START"] = value;
                }
            }
        /// <summary>
        /// IS_EPF and IS_HRD are left out of the insert and update lists, so their setters change
        /// only the DataSet and param.
        /// </summary>
        public virtual string IS_EPF
            {
            get
                {
                try
                    {
                    return (string)currentRow["IS_EPF"];
                    }
                catch
                    {
                    return "";
                    }
                }
            set
                {
                currentRow["IS_EPF"] = value;
                param[GetParamSyntax() + "IS_EPF"] = value;
                }
            }
        public virtual string IS_HRD
            {
            get
                {
                try
                    {
                    return (string)currentRow["IS_HRD"];
                    }
                catch
                    {
                    return "";
                    }
                }
            set
                {
                currentRow["IS_HRD"] = value;
                param[GetParamSyntax() + "IS_HRD"] = value;
                }
            }
        public virtual string BACK_ALLOW
            {
            get
                {
                try
                    {
                    return (string)currentRow["BACK_ALLOW"];
                    }
                catch
                    {
                    return "";
                    }
                }
            set
                {
                currentRow["BACK_ALLOW"] = value;
                param[GetParamSyntax() + "BACK_ALLOW"] = value;
                }
            }
        public virtual string TAX_EXEMPT_CODE
            {
            get
                {
                try
                    {
                    return (string)currentRow["TAX_EXEMPT_CODE"];
                    }
                catch
                    {
                    return "";
                    }
                }
            set
                {
                currentRow["TAX_EXEMPT_CODE"] = value;
                param[GetParamSyntax() + "TAX_EXEMPT_CODE"] = value;
                }
            }
        public virtual string IS_BONUS
            {
            get
                {
                try
                    {
                    return (string)currentRow["IS_BONUS"];
                    }
                catch
                    {
                    return "";
                    }
                }
            set
                {
                currentRow["IS_BONUS"] = value;
                param[GetParamSyntax() + "IS_BONUS"] = value;
                }
            }
        public virtual string IS_GRHR
            {
            get
                {
                try
                    {
                    return (string)currentRow["IS_GRHR"];
                    }
                catch
                    {
                    return "";
                    }
                }
            set
                {
                currentRow["IS_GRHR"] = value;
                param[GetParamSyntax() + "IS_GRHR"] = value;
                }
            }
        public virtual string FACTOR_UNIT
            {
            get
                {
                try
                    {
                    return (string)currentRow["FACTOR_UNIT"];
                    }
                catch
                    {
                    return "";
                    }
                }
            set
                {
                currentRow["FACTOR_UNIT"] = value;
                param[GetParamSyntax() + "FACTOR_UNIT"] = value;
                }
            }

        /// <summary>
        /// IS_EIS and IS_RD are set in the row and param and have ColumnNames constants, but Save
        /// does not write them.
        /// </summary>
        public virtual string IS_EIS
            {
            get
                {
                try
                    {
                    return (string)currentRow["IS_EIS"];
                    }
                catch
                    {
                    return "";
                    }
                }
            set
                {
                currentRow["IS_EIS"] = value;
                param[GetParamSyntax() + "IS_EIS"] = value;
                }
            }
        public virtual string IS_RD
            {
            get
                {
                try
                    {
                    return (string)currentRow["IS_RD"];
                    }
                catch
                    {
                    return "";
                    }
                }
            set
                {
                currentRow["IS_RD"] = value;
                param[GetParamSyntax() + "IS_RD"] = value;
                }
            }
        /// <summary>
        /// The row write throws if the loaded table has no IS_JKN column. The param key is created
        /// by InitializeParam and is not registered in the constructor.
        /// </summary>
        public virtual string IS_JKN
            {
            get
                {
                try
                    {
                    return (string)currentRow["IS_JKN"];
                    }
                catch
                    {
                    return "";
                    }
                }
            set
                {
                currentRow["IS_JKN"] = value;
                param[GetParamSyntax() + "IS_JKN"] = value;
                }
            }
        /// <summary>
        /// Works the same way as IS_JKN: the param key first appears through InitializeParam or
        /// this setter, and Save does not write the column.
        /// </summary>
        public virtual string IS_JP
            {
            get
                {
                try
                    {
                    return (string)currentRow["IS_JP"];
                    }
                catch
                    {
                    return "";
                    }
                }
            set
                {
                currentRow["IS_JP"] = value;
                param[GetParamSyntax() + "IS_JP"] = value;
                }
            }

        /// <summary>
        /// Registered in the constructor and reset by InitializeParam, but not part of the insert
        /// or update column lists.
        /// </summary>
        public virtual string IS_SALARY_COMPONENT
            {
            get
                {
                try
                    {
                    return (string)currentRow["IS_SALARY_COMPONENT"];
                    }
                catch
                    {
                    return "";
                    }
                }
            set
                {
                currentRow["IS_SALARY_COMPONENT"] = value;
                param[GetParamSyntax() + "IS_SALARY_COMPONENT"] = value;
                }
            }


    #region Schema
    /// <summary>
    /// Constant column names for ALLOWNCE, for use in place of string literals when indexing rows
    /// or building filters. It includes IS_JKN and IS_JP, which the constructor does not register
    /// in param.
    /// </summary>
    public class ColumnNames
        {
        public const string ID = "ID";
        public const string ALLOW_CODE = "ALLOW_CODE";
        public const string YEAR = "YEAR";
        /// <summary>
        /// Holds the bare column name; SQL text built from it needs brackets, as the insert and
        /// update do, because DESC is a keyword.
        /// </summary>
        public const string DESC = "DESC";
        public const string IS_FUND = "IS_FUND";
        public const string IS_TAX = "IS_TAX";
        public const string IS_SDF = "IS_SDF";
        public const string BFIELD = "BFIELD";
        public const string IS_OT = "IS_OT";
        public const string IS_NSP = "IS_NSP";
        public const string IS_NPL = "IS_NPL";
        public const string IS_GRP = "IS_GRP";
        public const string IS_GROSS_RATEPAY = "IS_GROSS_RATEPAY";
        public const string IS_GROSS = "IS_GROSS";
        public const string IS_MSO = "IS_MSO";
        public const string IS_UNION = "IS_UNION";
        public const string GLCODE = "GLCODE";
        public const string GL_IDENTIFIER = "GL_IDENTIFIER";
        public const string GROUPCODE = "GROUPCODE";
        public const string RPTCODE = "RPTCODE";
        public const string BACKALLOW = "BACKALLOW";
        public const string IS_NPITEM = "IS_NPITEM";
        public const string IS_CUSTOM = "IS_CUSTOM";
        public const string IS_VOL = "IS_VOL";
        public const string IS_SOCSO = "IS_SOCSO";
        public const string IS_RECURRING = "IS_RECURRING";
        public const string IS_PCB = "IS_PCB";
        public const string IS_PCB_FREQ = "IS_PCB_FREQ";
        public const string IS_FORMULA = "IS_FORMULA";
        public const string IS_SHIFT = "IS_SHIFT";
        public const string IS_ANL = "IS_ANL";
        public const string IS_SICK_LV = "IS_SICK_LV";
        public const string IS_ABSENT = "IS_ABSENT";
        public const string IS_PRORATE = "IS_PRORATE";
        public const string POPULATE = "POPULATE";
        public const string ACTUAL_FORMULA = "ACTUAL_FORMULA";
        public const string EA_IRA = "EA_IRA";
        public const string TRNNO = "TRNNO";
        public const string AMOUNT = "AMOUNT";
        public const string RATE = "RATE";
        public const string PAYCODE = "PAYCODE";
        public const string FORMULA_CODE = "FORMULA_CODE";
        public const string MULTI_CURR = "MULTI_CURR";
        public const string CROSS_RATE = "CROSS_RATE";
        public const string IS_HOURLY_WAGE = "IS_HOURLY_WAGE";
        public const string IS_DEDUCTION = "IS_DEDUCTION";
        public const string DAYRATE_FMLR_CODE = "DAYRATE_FMLR_CODE";
        public const string MY_COLUMN_START = "MY_COLUMN_START";
        public const string IS_EPF = "IS_EPF";
        public const string IS_HRD = "IS_HRD";
        public const string BACK_ALLOW = "BACK_ALLOW";
        public const string TAX_EXEMPT_CODE = "TAX_EXEMPT_CODE";
        public const string IS_BONUS = "IS_BONUS";
        public const string IS_EIS = "IS_EIS";
        public const string IS_RD = "IS_RD";

        public const string IS_GRHR = "IS_GRHR";
        public const string FACTOR_UNIT = "FACTOR_UNIT";
        /// <summary>
        /// IS_JKN and IS_JP are the two names here that appear in InitializeParam but not in the
        /// constructor's param list.
        /// </summary>
        public const string IS_JKN = "IS_JKN";
        public const string IS_JP = "IS_JP";
        public const string IS_SALARY_COMPONENT = "IS_SALARY_COMPONENT";
        }
    #endregion
    }
}
