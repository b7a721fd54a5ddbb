/*
 * Wraps the SALARY_INC table in a row cursor. Load methods fill a shared DataSet through a data
 * adapter and point currentRow at a row. Rewind and MoveNext walk the first table's default view,
 * and the typed properties read and write whichever row is current. Each setter also copies its
 * value into the param dictionary, and Save builds its UPDATE command from that dictionary before
 * passing the DataSet to the adapter. Call AddNew or a load method before using the properties,
 * because they all act on currentRow and on Tables[0].
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
    /// <summary>
    /// Command, adapter, parameter and connection helpers come from myDBConnect. Every query here
    /// runs on GetConnection() and GetTransaction().
    /// </summary>
    public class _SALARY_INC : myDBConnect
    {
        #region Property
        /// <summary>
        /// Stays null when the parameterless constructor is used, so every command then gets a null
        /// transaction.
        /// </summary>
        private IDbTransaction transaction;
        private IDbDataAdapter dataAdapter;
        /// <summary>
        /// When set, this connection takes precedence over the base class's ActiveConnection in
        /// GetConnection.
        /// </summary>
        private IDbConnection connection;
        /// <summary>
        /// WHERE 1=0 matches no row, so filling with this query gives AddNew the table's columns
        /// without loading any data.
        /// </summary>
        private string SelectSQL = "SELECT * FROM SALARY_INC WHERE 1=0";
        /// <summary>
        /// The row that every column property and DeleteCurrentRow act on. It is null until AddNew,
        /// a successful load or Rewind sets it.
        /// </summary>
        private DataRow currentRow = null;
        /// <summary>
        /// Enumerates Tables[0].DefaultView. Rewind creates it and MoveNext advances it, so
        /// MoveNext returns false until Rewind has run.
        /// </summary>
        private IEnumerator enumerator = null;
        protected DataSet dataSet = new DataSet();
        #endregion
        #region Helper Fields
        /// <summary>
        /// Keys are the prefix from GetParamSyntax plus a column name. Setters keep the values
        /// current, and Save passes them to CreateUpdateCommand.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, object> param = new System.Collections.Generic.Dictionary<string, object>();

        /// <summary>
        /// Column-name constants used by the property accessors to index currentRow.
        /// </summary>
        public class ColumnNames
        {
            public const string AUTOID = "AUTOID";
            public const string CAREERID = "CAREERID";
            public const string NEW_SALARY = "NEW_SALARY";
            public const string OLD_SALARY = "OLD_SALARY";
            public const string WAGE_INC_AMT = "WAGE_INC_AMT";
            public const string COMPUTED_SALARY = "COMPUTED_SALARY";
            public const string ANNU_INC_DATE = "ANNU_INC_DATE";
            public const string SALARY_WAGE_MAX = "SALARY_WAGE_MAX";
            public const string P_BONUS = "P_BONUS";
            public const string PERIOD = "PERIOD";
            public const string EFFECTIVE_DATE = "EFFECTIVE_DATE";
            public const string INCR_ID = "INCR_ID";
            public const string PB_RATING = "PB_RATING";
            public const string NOWPR = "NOWPR";
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Seeds one null entry for each of the 14 columns. Dictionary.Add throws on a duplicate
        /// key, so these keys are added only here.
        /// </summary>
        public _SALARY_INC()
        {
            param.Add(GetParamSyntax() + "AUTOID", null);
            param.Add(GetParamSyntax() + "CAREERID", null);
            param.Add(GetParamSyntax() + "NEW_SALARY", null);
            param.Add(GetParamSyntax() + "OLD_SALARY", null);
            param.Add(GetParamSyntax() + "WAGE_INC_AMT", null);
            param.Add(GetParamSyntax() + "COMPUTED_SALARY", null);
            param.Add(GetParamSyntax() + "ANNU_INC_DATE", null);
            param.Add(GetParamSyntax() + "SALARY_WAGE_MAX", null);
            param.Add(GetParamSyntax() + "P_BONUS", null);
            param.Add(GetParamSyntax() + "PERIOD", null);
            param.Add(GetParamSyntax() + "EFFECTIVE_DATE", null);
            param.Add(GetParamSyntax() + "INCR_ID", null);
            param.Add(GetParamSyntax() + "PB_RATING", null);
            param.Add(GetParamSyntax() + "NOWPR", null);
        }

        /// <summary>
        /// Chains to the parameterless constructor so the param keys exist before the transaction
        /// is stored.
        /// </summary>
        public _SALARY_INC(IDbTransaction transaction) : this()
        {
            this.transaction = transaction;
        }

        /// <summary>
        /// The given connection replaces ActiveConnection for every command this instance builds.
        /// </summary>
        public _SALARY_INC(IDbConnection connection, IDbTransaction transaction) : this()
        {
            this.transaction = transaction;
            this.connection = connection;
        }
        #endregion
        #region Virtual Methods
        /// <summary>
        /// Resets every param entry to a default: 0 for numbers, "" for text, and 1 January 1900
        /// for dates. Save calls it after a successful update, so values set before one Save do not
        /// carry into the next.
        /// </summary>
        public virtual void InitializeParam()
        {
            param[GetParamSyntax() + "AUTOID"] = 0;
            param[GetParamSyntax() + "CAREERID"] = 0;
            param[GetParamSyntax() + "NEW_SALARY"] = 0;
            param[GetParamSyntax() + "OLD_SALARY"] = 0;
            param[GetParamSyntax() + "WAGE_INC_AMT"] = 0;
            param[GetParamSyntax() + "COMPUTED_SALARY"] = 0;
            // "01/01/1900" reads the same whether the culture puts day or month first.
            param[GetParamSyntax() + "ANNU_INC_DATE"] = DateTime.Parse("01/01/1900");
            param[GetParamSyntax() + "SALARY_WAGE_MAX"] = 0;
            param[GetParamSyntax() + "P_BONUS"] = 0;
            param[GetParamSyntax() + "PERIOD"] = "";
            param[GetParamSyntax() + "EFFECTIVE_DATE"] = DateTime.Parse("01/01/1900");
            param[GetParamSyntax() + "INCR_ID"] = 0;
            param[GetParamSyntax() + "PB_RATING"] = "";
            param[GetParamSyntax() + "NOWPR"] = 0;
        }

        public virtual void AddNew()
        {
            // Builds the schema only once. Later calls add rows to the table that is already
            // there.
            if (dataSet.Tables.Count == 0)
            {
                var selectCommand = GetCommand();
                selectCommand.Connection = GetConnection();
                selectCommand.CommandType = System.Data.CommandType.Text;
                selectCommand.Transaction = GetTransaction();
                selectCommand.CommandText = SelectSQL;
                dataAdapter = GetAdapter();
                dataAdapter.SelectCommand = selectCommand;
                // The empty result still creates Tables[0] with its columns, so NewRow below has a
                // schema to follow.
                dataAdapter.Fill(dataSet);
            }
            // The new row is added at once, with RowState Added, and becomes current, so the
            // property setters fill it in place.
            currentRow = dataSet.Tables[0].NewRow();
            dataSet.Tables[0].Rows.Add(currentRow);
        }

        public virtual bool LoadAll()
        {
            var result = false;
            // The adapter is built from the SQL text and connect string, then its connection and
            // transaction are replaced by this instance's.
            dataAdapter = GetAdapter("SELECT * FROM SALARY_INC;", this.GetConnectString);
            dataAdapter.SelectCommand.Transaction = GetTransaction();
            dataAdapter.SelectCommand.Connection = GetConnection();
            // Fill adds rows to whatever the DataSet already holds. Call ClearDataSet first to see
            // only this query's rows.
            dataAdapter.Fill(dataSet);
            // With at least one row the method returns true. For example, 5 rows give true, and 0
            // rows give false with currentRow left null by Rewind.
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                result = true;
            }
            // Rewind also creates the enumerator, so MoveNext can walk the loaded rows from the
            // first one.
            Rewind();
            return result;
        }
        public virtual bool LoadByByPeriod(string PERIOD)
        {
            var result = false;
            var parameter = new System.Collections.Generic.Dictionary<string, object>();
            parameter.Add(GetParamSyntax() + "PERIOD", PERIOD);
            // The value travels as a command parameter, and only the parameter name is spliced
            // into the SQL text.
            var selectCommand = CreateParameters(parameter);
            selectCommand.Connection = this.GetConnection();
            selectCommand.Transaction = this.GetTransaction();
            selectCommand.CommandType = System.Data.CommandType.Text;
            selectCommand.CommandText = "SELECT * FROM SALARY_INC WHERE PERIOD=" + GetParamSyntax() + "PERIOD;";
            this.dataAdapter = GetAdapter();
            this.dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);

            // Rewind runs before currentRow is set because Rewind itself clears currentRow and
            // rebuilds the enumerator.
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = dataSet.Tables[0].Rows[0];
                result = true;
            }
            // The local dictionary serves this one query only and is emptied before returning.
            parameter.Clear();
            return result;
        }
        public virtual bool LoadByAutoID(Int32 ID)
        {
            var result = false;
            var parameter = new System.Collections.Generic.Dictionary<string, object>();
            // Same flow as LoadByByPeriod, filtered on AUTOID instead of PERIOD.
            parameter.Add(GetParamSyntax() + "AUTOID", ID);
            var selectCommand = CreateParameters(parameter);
            selectCommand.Connection = this.GetConnection();
            selectCommand.Transaction = this.GetTransaction();
            selectCommand.CommandType = System.Data.CommandType.Text;
            selectCommand.CommandText = "SELECT * FROM SALARY_INC WHERE AUTOID= " + GetParamSyntax() + "AUTOID;";
            this.dataAdapter = GetAdapter();
            this.dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = dataSet.Tables[0].Rows[0];
                result = true;
            }
            parameter.Clear();
            return result;
        }
        public virtual bool LoadByKey(Int32 CAREERID)
        {
            var result = false;
            var parameter = new System.Collections.Generic.Dictionary<string, object>();
            // The CAREERID argument is bound under the CAREERID parameter name that the SQL text
            // below refers to.
            parameter.Add(GetParamSyntax() + "CAREERID", CAREERID);
            var selectCommand = CreateParameters(parameter);
            selectCommand.Connection = this.GetConnection();
            selectCommand.Transaction = this.GetTransaction();
            selectCommand.CommandType = System.Data.CommandType.Text;
            selectCommand.CommandText = "SELECT * FROM SALARY_INC WHERE INCR_ID= " + GetParamSyntax() + "CAREERID;";
            this.dataAdapter = GetAdapter();
            this.dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = dataSet.Tables[0].Rows[0];
                result = true;
            }
            parameter.Clear();
            return result;
        }

        /// <summary>
        /// Passes pending row changes to the adapter. The custom UpdateCommand is attached only
        /// when at least one row is in the Modified state.
        /// </summary>
        public virtual void Save()
        {
            bool boolModified = false;
            try
            {
                if (dataSet.Tables[0].Rows.Count > 0)
                {
                    // Scans every row. A single Modified row is enough to set the flag, and Added
                    // or Deleted rows do not set it.
                    foreach (System.Data.DataRow row in dataSet.Tables[0].Rows)
                    {
                        switch (row.RowState)
                        {
                            case System.Data.DataRowState.Modified:
                                boolModified = true;
                                break;
                            default:
                                break;
                        }
                    }
                }
                // A fresh adapter is taken on each Save, so commands from earlier loads are not
                // reused here.
                dataAdapter = GetAdapter();
                if (boolModified)
                {
                    // The param values go through ResetDictionaryNulls before the update command
                    // is built from them.
                    dataAdapter.UpdateCommand = CreateUpdateCommand(ResetDictionaryNulls(param));
                    dataAdapter.UpdateCommand.Connection = this.GetConnection();
                    dataAdapter.UpdateCommand.Transaction = this.GetTransaction();
                }
                dataAdapter.Update(dataSet);
                // Runs only when Update did not throw, so a failed Save leaves param as it was.
                InitializeParam();
            }
            catch (Exception ex)
            {
                // Callers receive only the message text, and the original exception is not
                // attached as InnerException.
                throw new Exception("Error found with details: \n\t" + ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// Prefers the connection passed to the constructor and falls back to ActiveConnection.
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
        /// <summary>
        /// No-op when there is no current row. DataRow.Delete removes an Added row outright and
        /// marks any other row Deleted until the next Update.
        /// </summary>
        public virtual void DeleteCurrentRow()
        {
            if (currentRow != null)
            {
                currentRow.Delete();
            }
        }
        /// <summary>
        /// Returns Detached when no row is current, for example before any load or after an empty
        /// result.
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
        public Int32 RowCount
        {
            get
            {
                var rowCount = 0;
                if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
                {
                    // DefaultView shows current rows only, so rows marked Deleted are left out of
                    // this count.
                    rowCount = dataSet.Tables[0].DefaultView.Count;
                }
                return rowCount;
            }
        }
        /// <summary>
        /// Positions on the first row of the default view. With 3 rows, Rewind selects row 1,
        /// MoveNext twice reaches row 3, and the next MoveNext returns false.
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
                    // The first MoveNext moves the enumerator from before the start onto the first
                    // row.
                    enumerator.MoveNext();
                    var row = enumerator.Current as DataRowView;
                    currentRow = row.Row;
                }
            }
        }
        /// <summary>
        /// On false, currentRow keeps the last row reached, so the cursor stays on the final row.
        /// </summary>
        public bool MoveNext()
        {
            var result = false;
            if (enumerator != null && enumerator.MoveNext())
            {
                var row = enumerator.Current as System.Data.DataRowView;
                currentRow = row.Row;
                result = true;
            }
            return result;
        }
        public bool ClearDataSet()
        {
            var result = false;
            // DataSet.Clear removes rows but keeps tables and columns. The result is true after
            // any load and false if no table was ever created.
            dataSet.Clear();
            if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
                result = true;
            return result;
        }
        /// <summary>
        /// Exposes the live DataSet, so any changes made through it are what Save sends.
        /// </summary>
        public System.Data.DataSet GetDataSet
        {
            get { return dataSet; }
        }
        /// <summary>
        /// Builds the parameterized UPDATE command for modified rows, using the param values passed
        /// in.
        /// </summary>
        protected IDbCommand CreateUpdateCommand(System.Collections.Generic.Dictionary<string, object> param)
        {
            var updateCommand = CreateParameters(param);
            updateCommand.CommandType = System.Data.CommandType.Text;
            // Sets the 12 columns other than AUTOID and CAREERID, and matches the row through the
            // OLDCAREERID parameter.
            updateCommand.CommandText = "UPDATE SALARY_INC SET NEW_SALARY=" + GetParamSyntax() + "NEW_SALARY, OLD_SALARY=" + GetParamSyntax() + "OLD_SALARY, WAGE_INC_AMT=" + GetParamSyntax() + "WAGE_INC_AMT, COMPUTED_SALARY=" + GetParamSyntax() + "COMPUTED_SALARY"
                + ", ANNU_INC_DATE=" + GetParamSyntax() + "ANNU_INC_DATE, SALARY_WAGE_MAX=" + GetParamSyntax() + "SALARY_WAGE_MAX, P_BONUS=" + GetParamSyntax() + "P_BONUS, PERIOD=" + GetParamSyntax() + "PERIOD"
                + ", EFFECTIVE_DATE=" + GetParamSyntax() + "EFFECTIVE_DATE, INCR_ID=" + GetParamSyntax() + "INCR_ID, PB_RATING=" + GetParamSyntax() + "PB_RATING, NOWPR=" + GetParamSyntax() + "NOWPR"
                + " WHERE CAREERID=" + GetParamSyntax() + "OLDCAREERID";
            // The parameters are tied to the table's columns through their Current row version.
            BindToColumns(updateCommand, dataSet.Tables[0], DataRowVersion.Current);
            // OLDCAREERID is given the CAREERID column, so the WHERE clause has a key for the row
            // being updated.
            AddOriginalParameter(updateCommand, "OLDCAREERID", ColumnNames.CAREERID);
            return updateCommand;
        }
        #region Column value
        /// <summary>
        /// Read-only. There is no setter, so AUTOID is never written through this class.
        /// </summary>
        public virtual Int32 AUTOID
        {
            get
            {
                // Each getter falls back to a default when the cast or the row lookup fails, for
                // example on DBNull or a null currentRow.
                try { return (Int32)currentRow[ColumnNames.AUTOID]; }
                catch { return 0; }
            }
        }

        public virtual string PERIOD
        {
            get
            {
                try { return (string)currentRow[ColumnNames.PERIOD]; }
                catch { return ""; }
            }
            // Writes both the row and param, so the change reaches the DataSet and the next update
            // command.
            set
            {
                currentRow[ColumnNames.PERIOD] = value;
                param[GetParamSyntax() + "PERIOD"] = value;
            }
        }
        public virtual string NOWPR
        {
            get
            {
                try { return (string)currentRow[ColumnNames.NOWPR]; }
                catch { return ""; }
            }
            set
            {
                currentRow[ColumnNames.NOWPR] = value;
                param[GetParamSyntax() + "NOWPR"] = value;
            }
        }
        public virtual string PB_RATING
        {
            get
            {
                try { return (string)currentRow[ColumnNames.PB_RATING]; }
                catch { return ""; }
            }
            set
            {
                currentRow[ColumnNames.PB_RATING] = value;
                param[GetParamSyntax() + "PB_RATING"] = value;
            }
        }
        public virtual Int32 CAREERID
        {
            get
            {
                try { return (Int32)currentRow[ColumnNames.CAREERID]; }
                catch { return 0; }
            }
            set
            {
                currentRow[ColumnNames.CAREERID] = value;
                param[GetParamSyntax() + "CAREERID"] = value;
            }
        }
        public virtual Int32 INCR_ID
        {
            get
            {
                try { return (Int32)currentRow[ColumnNames.INCR_ID]; }
                catch { return 0; }
            }
            set
            {
                currentRow[ColumnNames.INCR_ID] = value;
                param[GetParamSyntax() + "INCR_ID"] = value;
            }
        }
        public virtual Decimal NEW_SALARY
        {
            get
            {
                // A DBNull column fails the Decimal cast and yields 0.00 instead of an exception.
                try { return (Decimal)currentRow[ColumnNames.NEW_SALARY]; }
                catch { return (Decimal)0.00; }
            }
            set
            {
                currentRow[ColumnNames.NEW_SALARY] = value;
                param[GetParamSyntax() + "NEW_SALARY"] = value;
            }
        }
        public virtual Decimal OLD_SALARY
        {
            get
            {
                try { return (Decimal)currentRow[ColumnNames.OLD_SALARY]; }
                catch { return (Decimal)0.00; }
            }
            set
            {
                currentRow[ColumnNames.OLD_SALARY] = value;
                param[GetParamSyntax() + "OLD_SALARY"] = value;
            }
        }
        public virtual Decimal WAGE_INC_AMT
        {
            get
            {
                try { return (Decimal)currentRow[ColumnNames.WAGE_INC_AMT]; }
                catch { return (Decimal)0.00; }
            }
            set
            {
                currentRow[ColumnNames.WAGE_INC_AMT] = value;
                param[GetParamSyntax() + "WAGE_INC_AMT"] = value;
            }
        }
        public virtual Decimal COMPUTED_SALARY
        {
            get
            {
                try { return (Decimal)currentRow[ColumnNames.COMPUTED_SALARY]; }
                catch { return (Decimal)0.00; }
            }
            set
            {
                currentRow[ColumnNames.COMPUTED_SALARY] = value;
                param[GetParamSyntax() + "COMPUTED_SALARY"] = value;
            }
        }
        public virtual DateTime ANNU_INC_DATE
        {
            get
            {
                // Missing or DBNull dates come back as 1 January 1900, matching the default set in
                // InitializeParam.
                try { return (DateTime)currentRow[ColumnNames.ANNU_INC_DATE]; }
                catch { return DateTime.Parse("01/01/1900"); }
            }
            set
            {
                currentRow[ColumnNames.ANNU_INC_DATE] = value;
                param[GetParamSyntax() + "ANNU_INC_DATE"] = value;
            }
        }
        public virtual DateTime EFFECTIVE_DATE
        {
            get
            {
                try { return (DateTime)currentRow[ColumnNames.EFFECTIVE_DATE]; }
                catch { return DateTime.Parse("01/01/1900"); }
            }
            set
            {
                currentRow[ColumnNames.EFFECTIVE_DATE] = value;
                param[GetParamSyntax() + "EFFECTIVE_DATE"] = value;
            }
        }
        public virtual Decimal SALARY_WAGE_MAX
        {
            get
            {
                try { return (Decimal)currentRow[ColumnNames.SALARY_WAGE_MAX]; }
                catch { return (Decimal)0.00; }
            }
            set
            {
                currentRow[ColumnNames.SALARY_WAGE_MAX] = value;
                param[GetParamSyntax() + "SALARY_WAGE_MAX"] = value;
            }
        }
        public virtual Decimal P_BONUS
        {
            get
            {
                try { return (Decimal)currentRow[ColumnNames.P_BONUS]; }
                catch { return (Decimal)0.00; }
            }
            set
            {
                currentRow[ColumnNames.P_BONUS] = value;
                param[GetParamSyntax() + "P_BONUS"] = value;
            }
        }
        #endregion
    }
}
