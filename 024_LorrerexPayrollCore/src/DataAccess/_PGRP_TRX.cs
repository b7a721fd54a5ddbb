/*
 * Keeps rows of the PGRP_TRX table in a DataSet and exposes one row at a time through typed
 * properties. Load methods fill the data set with a parameterised SELECT and point the current row
 * at the table's first row, while Rewind and MoveNext walk the rows in view order. AddNew and the
 * property setters change rows in memory, and each setter also copies its value into the shared
 * param dictionary. Save builds only the insert, update and delete commands that the rows' states
 * call for, pushes all changes through one adapter Update, then resets param. The
 * DeletePayGroupTRX overloads skip the data set and run a DELETE straight away from values held in
 * param.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
    public class _PGRP_TRX : myDBConnect
    {

        /// <summary>
        /// Column name constants for the table; the SQL text and the row indexers in this class
        /// write the names out directly rather than using these.
        /// </summary>
        public class ColumnNames
        {
            public const string PAY_GROUP = "PAY_GROUP";  
            public const string YEAR = "YEAR";  
            public const string PERIOD = "PERIOD";  
            public const string START_DATE = "START_DATE";  
            public const string MID_DATE = "MID_DATE";  
            public const string END_DATE = "END_DATE";  
            public const string WORK_DAY1 = "WORK_DAY1";  
            public const string WORK_DAY2 = "WORK_DAY2";  
            public const string TOTAL = "TOTAL";  
            public const string ID = "ID";  
            public const string WEEKNUMBER = "WEEKNUMBER";  
            public const string OT_START_DATE = "OT_START_DATE";  
            public const string OT_END_DATE = "OT_END_DATE";  
        }

        /// <summary>
        /// Set only through the constructors and attached to every command built here; when none
        /// was given, commands run with a null transaction.
        /// </summary>
        IDbTransaction transaction;
        /// <summary>
        /// Replaced by each load, Save and direct delete, so it only ever holds the adapter from
        /// the latest operation.
        /// </summary>
        IDbDataAdapter dataAdapter;
        IDbConnection connection;
        /// <summary>
        /// The WHERE 1=0 filter returns no rows, so filling with it yields an empty table that
        /// carries only the PGRP_TRX column schema, which AddNew needs before it can create a row.
        /// </summary>
        string SelectSQL = "SELECT * FROM PGRP_TRX WHERE 1=0";
        /// <summary>
        /// The row the properties read and write; null until a load finds rows, AddNew runs or
        /// Rewind finds a row in view.
        /// </summary>
        DataRow currentRow = null;
        /// <summary>
        /// Enumerator over the table's DefaultView, created by Rewind and advanced by MoveNext;
        /// null means MoveNext returns false.
        /// </summary>
        System.Collections.IEnumerator enumerator = null;
        protected DataSet dataSet = new DataSet();
        /// <summary>
        /// Shared parameter values keyed by the provider's parameter prefix plus column name;
        /// setters, InitializeParam and the delete methods write it, and Save and DeletePayGroupTRX
        /// read it.
        /// </summary>
        public Dictionary<string,object> param = new Dictionary<string,object>();


        #region Constructors
        public _PGRP_TRX()
        {
            
            
            // Registers every column key once with a null value, so later indexer writes find the
            // key already present; Add would throw if a key were registered twice.
            param.Add(GetParamSyntax() + "ID", null);
            param.Add(GetParamSyntax() + "PAY_GROUP", null);
            param.Add(GetParamSyntax() + "YEAR", null);
            param.Add(GetParamSyntax() + "PERIOD", null);
            param.Add(GetParamSyntax() + "START_DATE", null);
            param.Add(GetParamSyntax() + "MID_DATE", null);
            param.Add(GetParamSyntax() + "END_DATE", null);
            param.Add(GetParamSyntax() + "WORK_DAY1", null);
            param.Add(GetParamSyntax() + "WORK_DAY2", null);
            param.Add(GetParamSyntax() + "TOTAL", null);
            param.Add(GetParamSyntax() + "WEEKNUMBER", null);
            param.Add(GetParamSyntax() + "OT_START_DATE", null);
            param.Add(GetParamSyntax() + "OT_END_DATE", null);
        }

		/// <summary>
		/// Uses the given transaction for every command, with the connection falling back to the
		/// base class's active connection.
		/// </summary>
		public _PGRP_TRX(IDbTransaction transaction) : 
                this()
        {
            this.transaction = transaction;
        }

		/// <summary>
		/// An explicit connection here takes precedence over the base class's active connection in
		/// GetConnection.
		/// </summary>
		public _PGRP_TRX(IDbConnection connection, IDbTransaction transaction) : 
                this()
        {
			this.transaction = transaction;
			this.connection = connection;
        }



        #endregion

        #region Public methods

		/// <summary>
		/// Resets every param entry to a default (0, an empty string or 1 January 1900), and
		/// re-creates any key that a direct delete had cleared, since the indexer adds missing
		/// keys. Save calls it after each successful update, so an insert that follows without
		/// setters sends these defaults.
		/// </summary>
		public virtual void InitializeParam()
		{
			param[GetParamSyntax() + "ID"] = 0;
			param[GetParamSyntax() + "PAY_GROUP"] = "";
			param[GetParamSyntax() + "YEAR"] = 0;
			param[GetParamSyntax() + "PERIOD"] =  "";
			// The string reads as 1 January 1900 under both month-first and day-first cultures,
			// which keeps the placeholder date stable; the same value is filtered out by
			// LoadMinDate and LoadMaxDate and returned by the date getters on failure.
			param[GetParamSyntax() + "START_DATE"] = DateTime.Parse("01/01/1900");
			param[GetParamSyntax() + "MID_DATE"] = DateTime.Parse("01/01/1900");
			param[GetParamSyntax() + "END_DATE"] = DateTime.Parse("01/01/1900");
			param[GetParamSyntax() + "WORK_DAY1"] = 0;
			param[GetParamSyntax() + "WORK_DAY2"] = 0;
			param[GetParamSyntax() + "TOTAL"] = 0;
			param[GetParamSyntax() + "WEEKNUMBER"] = 0;
			param[GetParamSyntax() + "OT_START_DATE"] = DateTime.Parse("01/01/1900");
			param[GetParamSyntax() + "OT_END_DATE"] = DateTime.Parse("01/01/1900");
		}

        public virtual void AddNew()
        {
            // Loads the schema only once; after any earlier fill the existing table is reused and
            // only a new row is added.
            if (dataSet.Tables.Count == 0)
            {
                IDbCommand cmd;
                cmd = this.GetCommand(); 
                cmd.Connection = this.GetConnection();
                cmd.CommandType = CommandType.Text;
                cmd.Transaction = GetTransaction();
                cmd.CommandText = SelectSQL;
                this.dataAdapter = this.GetAdapter();
                this.dataAdapter.SelectCommand = cmd;
                this.dataAdapter.Fill(dataSet);
            }

            // Adding the row at once gives it the Added state, which makes Save build an insert
            // command; the row's columns stay empty until the setters fill them.
            currentRow = dataSet.Tables[0].NewRow();
            dataSet.Tables[0].Rows.Add(currentRow);
        }

        /// <summary>
        /// Load all rows from PGRP_TRX table
        /// </summary>
        ///
        public virtual bool LoadAll()
        {
            // Returns true only when the table holds at least one row after the fill.
            bool result = false;
            this.dataAdapter = this.GetAdapter("SELECT * FROM PGRP_TRX;", this.GetConnectString);
            dataAdapter.SelectCommand.Transaction = GetTransaction();
            dataAdapter.SelectCommand.Connection = GetConnection();
            // Fill adds the rows to the table already in the data set, so rows from earlier loads
            // stay unless ClearDataSet runs first.
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = (DataRow)dataSet.Tables[0].Rows[0];
                result = true;
            }
            // Rewind re-points the current row at the first row in view order and creates the
            // enumerator, so MoveNext can walk the loaded rows straight after this call.
            Rewind();
            return result;
        }

        /// <summary>
        /// Load all rows from PGRP_TRX table for the specified YEAR and PERIOD
        /// </summary>
		public virtual bool LoadAll(int YEAR, string PERIOD)
        {
            bool result = false;
            // This local dictionary hides the shared param field, so values staged through the
            // setters are neither used nor cleared by this query.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "YEAR", YEAR);
            param.Add(GetParamSyntax() + "PERIOD", PERIOD);

            IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.Transaction = GetTransaction();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "SELECT * FROM PGRP_TRX WHERE YEAR = " + GetParamSyntax() + "YEAR" + " AND PERIOD = " + GetParamSyntax() + "PERIOD" + ";";
            this.dataAdapter = this.GetAdapter();
            this.dataAdapter.SelectCommand = cmd;
            // No Rewind follows, so MoveNext stays tied to whatever enumerator an earlier Rewind
            // created; call Rewind before iterating these rows.
            this.dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = (DataRow)dataSet.Tables[0].Rows[0];
                result = true;
            }

            // Empties only the local dictionary built above.
            param.Clear();

            return result;
        }

        /// <summary>
        ///  Load a row from PGRP_TRX table based on the specified search criteria
        /// </summary>

        public virtual bool LoadByKey(string PAY_GROUP, int YEAR, string PERIOD)
        {
            bool result = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "PAY_GROUP", PAY_GROUP);
            param.Add(GetParamSyntax() + "YEAR", YEAR);
            param.Add(GetParamSyntax() + "PERIOD", PERIOD);

            IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.Transaction = GetTransaction();
            cmd.CommandType = CommandType.Text;
            // Matches on the three columns the update and delete statements also use, apart from
            // WEEKNUMBER, so more than one row can come back; the current row is the table's
            // first.
            cmd.CommandText = "SELECT * FROM PGRP_TRX WHERE PAY_GROUP = " + GetParamSyntax() + "PAY_GROUP" + " AND YEAR = " + GetParamSyntax() + "YEAR" + " AND PERIOD = " + GetParamSyntax() + "PERIOD" + ";";
            this.dataAdapter = this.GetAdapter();
            this.dataAdapter.SelectCommand = cmd;
            this.dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = (DataRow)dataSet.Tables[0].Rows[0];
                result = true;
            }

            param.Clear();

            return result;
        }


        /// <summary>
        /// Same search without YEAR, so rows of the given pay group and period from any year are
        /// loaded.
        /// </summary>
        public virtual bool LoadByKey(string PAY_GROUP, string PERIOD)
        {
            bool result = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "PAY_GROUP", PAY_GROUP);
            param.Add(GetParamSyntax() + "PERIOD", PERIOD);

            IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.Transaction = GetTransaction();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "SELECT * FROM PGRP_TRX WHERE PAY_GROUP = " + GetParamSyntax() + "PAY_GROUP" + " AND PERIOD = " + GetParamSyntax() + "PERIOD" + ";";
            this.dataAdapter = this.GetAdapter();
            this.dataAdapter.SelectCommand = cmd;
            this.dataAdapter.Fill(dataSet);

            // Checking Tables.Count first avoids an index exception when the fill created no
            // table.
            if (dataSet.Tables.Count>0 && dataSet.Tables[0].Rows.Count > 0)
            {   Rewind();
                currentRow = (DataRow)dataSet.Tables[0].Rows[0];
                result = true;
            }

            param.Clear();

            return result;
        }

        /// <summary>
        /// The week number is passed as a string and compared with the WEEKNUMBER column by the
        /// database.
        /// </summary>
        public virtual bool LoadByKey(string PAY_GROUP, string PERIOD, string WeekNumber)
        {
            bool result = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "PAY_GROUP", PAY_GROUP);
            param.Add(GetParamSyntax() + "PERIOD", PERIOD);
            param.Add(GetParamSyntax() + "WEEKNUMBER", WeekNumber);

            IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.Transaction = GetTransaction();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "SELECT * FROM PGRP_TRX WHERE PAY_GROUP = " + GetParamSyntax() + "PAY_GROUP" + " AND PERIOD = " + GetParamSyntax() + "PERIOD" + " AND WEEKNUMBER=" + GetParamSyntax() + "WEEKNUMBER" + ";";
            this.dataAdapter = this.GetAdapter();
            this.dataAdapter.SelectCommand = cmd;
            this.dataAdapter.Fill(dataSet);

            if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = (DataRow)dataSet.Tables[0].Rows[0];
                result = true;
            }

            param.Clear();

            return result;
        }

        /// <summary>
        /// Loads every period of the pay group for the year, for example a full set of weekly
        /// periods, with the first table row made current.
        /// </summary>
        public virtual bool LoadByKey(string PAY_GROUP, int YEAR)
        {
            bool result = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "PAY_GROUP", PAY_GROUP);
            param.Add(GetParamSyntax() + "YEAR", YEAR);

            IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.Transaction = GetTransaction();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "SELECT * FROM PGRP_TRX WHERE PAY_GROUP = " + GetParamSyntax() + "PAY_GROUP" + " AND YEAR = " + GetParamSyntax() + "YEAR" + ";";
            this.dataAdapter = this.GetAdapter();
            this.dataAdapter.SelectCommand = cmd;
            this.dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = (DataRow)dataSet.Tables[0].Rows[0];
                result = true;
            }

            param.Clear();

            return result;
        }

        /// <summary>
        /// Loads one aggregate row whose START_DATE column holds the earliest real start date for
        /// the pay group and year.
        /// </summary>
        public virtual bool LoadMinDate(string PAY_GROUP, int YEAR)
        {
            bool result = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "PAY_GROUP", PAY_GROUP);
            param.Add(GetParamSyntax() + "YEAR", YEAR);

            IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.Transaction = GetTransaction();
            cmd.CommandType = CommandType.Text;
            // Rows whose START_DATE is the 1900 placeholder or NULL are excluded from the
            // aggregate. An aggregate without GROUP BY still returns one row when nothing matches,
            // holding NULL, so the method returns true and the START_DATE getter falls back to the
            // 1900 date.
            cmd.CommandText = "SELECT MIN(START_DATE) AS START_DATE FROM PGRP_TRX WHERE PAY_GROUP = " + GetParamSyntax() + "PAY_GROUP" + " AND YEAR = " + GetParamSyntax() + "YEAR" + " AND ([START_DATE] <> '1900-01-01' AND [START_DATE] IS NOT NULL AND [START_DATE]<>'01/01/1900')" + ";";
            this.dataAdapter = this.GetAdapter();
            this.dataAdapter.SelectCommand = cmd;
            this.dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = (DataRow)dataSet.Tables[0].Rows[0];
                result = true;
            }

            param.Clear();

            return result;
        }

        /// <summary>
        /// Loads one aggregate row whose END_DATE column holds the latest end date for the pay
        /// group and year.
        /// </summary>
        public virtual bool LoadMaxDate(string PAY_GROUP, int YEAR)
        {
            bool result = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "PAY_GROUP", PAY_GROUP);
            param.Add(GetParamSyntax() + "YEAR", YEAR);

            IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.Transaction = GetTransaction();
            cmd.CommandType = CommandType.Text;
            // The filter is on START_DATE, so only rows with a real start date count towards the
            // latest END_DATE; as with LoadMinDate, no match still yields one row holding NULL.
            cmd.CommandText = "SELECT MAX(END_DATE) AS END_DATE FROM PGRP_TRX WHERE PAY_GROUP = " + GetParamSyntax() + "PAY_GROUP" + " AND YEAR = " + GetParamSyntax() + "YEAR" + " AND ([START_DATE] <> '1900-01-01' AND [START_DATE] IS NOT NULL AND [START_DATE]<>'01/01/1900')" + ";";
            this.dataAdapter = this.GetAdapter();
            this.dataAdapter.SelectCommand = cmd;
            this.dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = (DataRow)dataSet.Tables[0].Rows[0];
                result = true;
            }

            param.Clear();

            return result;
        }

        /// <summary>
        /// Finds the period whose date range contains VDATE; both bounds are inclusive, so a date
        /// equal to END_DATE still matches that period.
        /// </summary>
        public virtual bool LoadPeriodByDate(string PAY_GROUP, string VDATE)
        {
            bool result = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "PAY_GROUP", PAY_GROUP);
            // VDATE is sent as a string, so the database converts it for the date comparisons.
            param.Add(GetParamSyntax() + "VDATE", VDATE);

            IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.Transaction = GetTransaction();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "SELECT * FROM PGRP_TRX WHERE PAY_GROUP = " + GetParamSyntax() + "PAY_GROUP" + " AND START_DATE <= " + GetParamSyntax() + "VDATE" + " AND END_DATE >= " + GetParamSyntax() + "VDATE ";
            this.dataAdapter = this.GetAdapter();
            this.dataAdapter.SelectCommand = cmd;
            this.dataAdapter.Fill(dataSet);

            if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = (DataRow)dataSet.Tables[0].Rows[0];
                result = true;
            }

            param.Clear();

            return result;
        }
        
        /// <summary>
        /// Pushes every pending row change of the table to the database in one adapter Update, then
        /// resets param to defaults.
        /// </summary>
        public virtual void Save()
        {
            bool newRow = false;
            bool modifiedRow = false;
            bool deletedRow = false;
            try
            {

                // Scans the row states so that only the commands needed are built; the adapter
                // throws during Update if it meets a row state for which no command was set.
                if (dataSet.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow row in dataSet.Tables[0].Rows)
                    {
                        switch (row.RowState)
                        {
                            case DataRowState.Added:
                                newRow = true;
                                break;
                            case DataRowState.Modified:
                                modifiedRow = true;
                                break;
                            case DataRowState.Deleted:
                                deletedRow = true;
                                break;
                        }
                    }
                }

                // A fresh adapter is used, so the command wiring below comes only from this call.
                dataAdapter = this.GetAdapter();

                if (newRow)
                {
                    // The insert reads its values, except the OT dates, from param, so the setters
                    // must have run for the new row before Save.
                    dataAdapter.InsertCommand = CreateInsertCommand(param);
                    dataAdapter.InsertCommand.Connection = GetConnection();
                    dataAdapter.InsertCommand.Transaction = GetTransaction();
                    
                }
                if (modifiedRow)
                {
                    // Both update and delete pass param through ResetDictionaryNulls before their
                    // commands are built.
                    dataAdapter.UpdateCommand = CreateUpdateCommand(ResetDictionaryNulls(param));
                    dataAdapter.UpdateCommand.Connection = GetConnection();
                    dataAdapter.UpdateCommand.Transaction = GetTransaction();

                }
                if (deletedRow)
                {
                    dataAdapter.DeleteCommand = CreateDeleteCommand(ResetDictionaryNulls(param));
                    dataAdapter.DeleteCommand.Connection = GetConnection();
                    dataAdapter.DeleteCommand.Transaction = GetTransaction();

                }

                // The insert sends the values last assigned through the property setters, except
                // the OT dates, which it reads from each new row. The update and delete read each
                // changed row's own values.
                dataAdapter.Update(dataSet);
                // Runs only after Update succeeds; on failure param keeps the values staged by the
                // setters.
                InitializeParam();
            }
            catch (Exception err)
            {
                // The rethrown exception carries only the original message; its type and stack
                // trace are not passed on. A data set with no table also ends up here, since
                // Tables[0] throws.
                throw new Exception("Error found with details: \n\t" + err.Message );
            }

        }

        /// <summary>
        /// Returns the connection given to the constructor when there is one, otherwise the base
        /// class's active connection.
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
        /// Mark as deleted the row being pointed by the current record.
        /// </summary>
        public virtual void DeleteCurrentRow()
        {
            if (currentRow != null)
            {
                // Only marks the row as deleted. The database changes when Save runs, matching
                // the row on its PAY_GROUP, YEAR, PERIOD and WEEKNUMBER.
                currentRow.Delete();
            }

        }

        /// <summary>
        /// Deletes every row for PAY_GROUP and YEAR as currently held in the shared param, so both
        /// must be staged through the setters or by writing param before the call.
        /// </summary>
        public virtual bool DeletePayGroupTRX()
        {
            bool result = false;
            try
            {
                IDbCommand cmd;
                cmd = CreateParameters(param);
                cmd.Connection = GetConnection();
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = "DELETE FROM PGRP_TRX WHERE PAY_GROUP=" + GetParamSyntax() + "PAY_GROUP AND YEAR=" + GetParamSyntax() + "YEAR;";
                cmd.Transaction = GetTransaction();
                this.dataAdapter = this.GetAdapter();
                dataAdapter.DeleteCommand = cmd;
                // Runs immediately; assigning the command to the adapter does not route it through
                // Update.
                this.dataAdapter.DeleteCommand.ExecuteNonQuery();
                // Clearing removes every key from the shared param, so later inserts depend on
                // setters or InitializeParam refilling it.
                param.Clear();
                result = true;
            }
            catch { }

            return result;
        }

        /// <summary>
        /// Deletes by PAY_GROUP taken from param and the given Period, which is staged into param
        /// before the statement runs.
        /// </summary>
        public virtual bool DeletePayGroupTRX(string Period)
        {
            bool result = false;
            try
            {
                IDbCommand cmd;
                // The period is written into the shared param before the delete, so it stays there
                // if the statement fails.
                param[GetParamSyntax() + "PERIOD"] = Period;
                cmd = CreateParameters(param);
                cmd.Connection = GetConnection();
                cmd.CommandType = CommandType.Text;
                // Rows of every year that match the pay group and period are deleted.
                cmd.CommandText = "DELETE FROM PGRP_TRX WHERE PAY_GROUP=" + GetParamSyntax() + "PAY_GROUP AND PERIOD=" + GetParamSyntax() + "PERIOD;";
                cmd.Transaction = GetTransaction();
                this.dataAdapter = this.GetAdapter();
                dataAdapter.DeleteCommand = cmd;
                this.dataAdapter.DeleteCommand.ExecuteNonQuery();
                param.Clear();
                result = true;
            }
            catch { }

            return result;
        }

        /// <summary>
        /// Reports the current row's state, such as Added after AddNew or Modified after a setter,
        /// and Detached when there is no current row.
        /// </summary>
        public DataRowState RowState()
        {
            if(dataSet.Tables[0]!=null && currentRow!=null)
            {
                return currentRow.RowState;
            }
            else
            {
                return DataRowState.Detached;
            }
        }

        /// <summary>
        /// Counts rows through the DefaultView, whose default filter hides rows marked deleted. For
        /// example, with three rows loaded and one passed to DeleteCurrentRow, the count is 2.
        /// </summary>
        public int RowCount
        {
            get
            { int result = 0;
                if (dataSet.Tables.Count>0 && dataSet.Tables[0] != null)
                {
                    result = dataSet.Tables[0].DefaultView.Count; 
                }
                return result;
            }
        }

        /// <summary>
        /// Makes the first row in view order current and readies the enumerator for MoveNext; on an
        /// empty view both stay null.
        /// </summary>
        public void Rewind()
        {
            currentRow = null;
            enumerator = null;
            if (dataSet.Tables[0] != null)
            {
                if (dataSet.Tables[0].DefaultView.Count > 0)
                {
                    // The enumerator runs over the DefaultView, so rows marked deleted are skipped
                    // during iteration.
                    enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
                    // The first MoveNext places the enumerator on the first row, so the next
                    // MoveNext call moves to the second row.
                    enumerator.MoveNext();
                    DataRowView row = enumerator.Current as DataRowView;
                    currentRow = row.Row; 
                }
            }
        }

        /// <summary>
        /// Advances to the next row in view order and makes it current; returns false at the end or
        /// when Rewind has not prepared an enumerator.
        /// </summary>
        public bool MoveNext()
        {
            bool result = false;
            if (enumerator != null && enumerator.MoveNext())
            {
                DataRowView row = enumerator.Current as DataRowView;
                currentRow = row.Row;
                result = true;
            }
            return result;
        }

        /// <summary>
        /// DataSet.Clear removes the rows but keeps the tables and their schema, so this returns
        /// true whenever a table exists and false before any load.
        /// </summary>
        public bool ClearDataSet()
        {
            bool result = false;
            dataSet.Clear();
            if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count==0)
                result = true;
            return result;
        }
        #endregion

        #region Public Properties

        public DataSet GetDataSet
        {
            get { return this.dataSet; }
        } 
        #endregion

        #region Protected Methods

        /// <summary>
        /// Builds the insert from a copy of param, so removing the OT date keys does not change the
        /// shared dictionary.
        /// </summary>
        protected IDbCommand CreateInsertCommand(Dictionary<string,object> param)
        {
            Dictionary<string, object> values = new Dictionary<string, object>(param);
            values.Remove(GetParamSyntax() + "OT_START_DATE");
            values.Remove(GetParamSyntax() + "OT_END_DATE");
            IDbCommand cmd = CreateParameters(values);
            cmd.CommandType = CommandType.Text;
            // ID is left out, so its value comes from the database. The OT dates are read from
            // each new row, so a row whose OT dates were not set stores NULL, as before.
            cmd.CommandText = "INSERT INTO PGRP_TRX(PAY_GROUP, YEAR, PERIOD, START_DATE, MID_DATE, END_DATE, WORK_DAY1, WORK_DAY2, TOTAL, WEEKNUMBER, OT_START_DATE, OT_END_DATE) VALUES (" + GetParamSyntax() + "PAY_GROUP, " + GetParamSyntax() + "YEAR, " + GetParamSyntax() + "PERIOD, " + GetParamSyntax() + "START_DATE, " + GetParamSyntax() + "MID_DATE, " + GetParamSyntax() + "END_DATE, " + GetParamSyntax() + "WORK_DAY1, " + GetParamSyntax() + "WORK_DAY2, " + GetParamSyntax() + "TOTAL, " + GetParamSyntax() + "WEEKNUMBER, " + GetParamSyntax() + "OT_START_DATE, " + GetParamSyntax() + "OT_END_DATE);";  
            // Binding these parameters to source columns makes the adapter fill them from each
            // inserted row rather than from param.
            foreach (string column in new string[] { "OT_START_DATE", "OT_END_DATE" })
            {
                IDbDataParameter otDate = (IDbDataParameter)cmd.CreateParameter();
                otDate.ParameterName = GetParamSyntax() + column;
                otDate.SourceColumn = column;
                cmd.Parameters.Add(otDate);
            }
            return cmd;
        }
        protected IDbCommand CreateUpdateCommand(Dictionary<string,object> param)
        {
            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            // The WHERE clause uses the row's current PAY_GROUP, YEAR and PERIOD, so changing one
            // of those makes the row match only if it already had the new values. WEEKNUMBER is
            // matched on its original value, a NULL week number included.
            cmd.CommandText = "UPDATE PGRP_TRX SET PAY_GROUP=" + GetParamSyntax() + "PAY_GROUP, YEAR=" + GetParamSyntax() + "YEAR, PERIOD=" + GetParamSyntax() + "PERIOD, START_DATE=" + GetParamSyntax() + "START_DATE, MID_DATE=" + GetParamSyntax() + "MID_DATE, END_DATE=" + GetParamSyntax() + "END_DATE, WORK_DAY1=" + GetParamSyntax() + "WORK_DAY1, WORK_DAY2=" + GetParamSyntax() + "WORK_DAY2, TOTAL=" + GetParamSyntax() + "TOTAL, WEEKNUMBER=" + GetParamSyntax() + "WEEKNUMBER, OT_START_DATE=" + GetParamSyntax() + "OT_START_DATE, OT_END_DATE=" + GetParamSyntax() + "OT_END_DATE WHERE PAY_GROUP=" + GetParamSyntax() + "PAY_GROUP AND YEAR=" + GetParamSyntax() + "YEAR AND PERIOD=" + GetParamSyntax() + "PERIOD AND (WEEKNUMBER="+GetParamSyntax()+"ORIG_WEEKNUMBER OR (WEEKNUMBER IS NULL AND "+GetParamSyntax()+"ORIG_WEEKNUMBER IS NULL));";  
            // Binds the command's parameters to the table's columns at their current version, so
            // each modified row supplies its own new values.
            BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Current);
            // Adds an extra parameter for the row's original WEEKNUMBER, which the WHERE clause
            // matches against.
            AddOriginalParameter(cmd, "ORIG_WEEKNUMBER", "WEEKNUMBER");
            return cmd;
        }
      
        protected IDbCommand CreateDeleteCommand(Dictionary<string,object> param)
        {
            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            // Deletes the row for the pay group, year, period and week number (a NULL week number
            // included) the deleted row was loaded with.
            cmd.CommandText = "DELETE FROM PGRP_TRX WHERE PAY_GROUP=" + GetParamSyntax() + "PAY_GROUP AND  YEAR=" + GetParamSyntax() + "YEAR AND  PERIOD=" + GetParamSyntax() + "PERIOD AND (WEEKNUMBER=" + GetParamSyntax() + "WEEKNUMBER OR (WEEKNUMBER IS NULL AND " + GetParamSyntax() + "WEEKNUMBER IS NULL));";  
            // Binds to the original row version, since a deleted row's current values cannot be
            // read.
            BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Original);
            return cmd;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Read-only here; the insert leaves ID out, so the value comes from the database. A
        /// missing row or NULL value reads as 0.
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
        /// Each getter catches any failure, such as no current row or a NULL column, and returns a
        /// default instead: an empty string here.
        /// </summary>
        public virtual String PAY_GROUP
        {
            get
            {
                try
                {
                    return (String)currentRow["PAY_GROUP"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                    // Setters write both the current row and the shared param entry. Both are
                    // needed: the row marks the change state and supplies the update and delete
                    // values, and param supplies the insert values (all but the OT dates) and
                    // those of DeletePayGroupTRX. They throw if no row is current.
                    currentRow["PAY_GROUP"] = value;
					param[GetParamSyntax() + "PAY_GROUP"] =value;
                } 
	    }
	    /// <summary>
	    /// A NULL or missing YEAR reads as 0, which cannot be told apart from a stored 0.
	    /// </summary>
	    public virtual Int32 YEAR
        {
            get
            {
                try
                {
                    return (Int32)currentRow["YEAR"];
                }
                catch
                {
                    return 0;
                }
            }

            set
            {
                    currentRow["YEAR"] = value;
					param[GetParamSyntax() + "YEAR"] =value;
                } 
	    }
	    public virtual String PERIOD
        {
            get
            {
                try
                {
                    return (String)currentRow["PERIOD"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                    currentRow["PERIOD"] = value;
					param[GetParamSyntax() + "PERIOD"] =value;
                } 
	    }
	    /// <summary>
	    /// Falls back to the 1900 placeholder date when the row or value is missing.
	    /// </summary>
	    public virtual DateTime START_DATE
        {
            get
            {
                try
                {
                    return (DateTime)currentRow["START_DATE"];
                }
                catch
                {
                    return DateTime.Parse("01/01/1900");
                }
            }

            set
            {
                    currentRow["START_DATE"] = value;
					param[GetParamSyntax() + "START_DATE"] =value;
                } 
	    }
	    /// <summary>
	    /// The explicit null check gives the same placeholder the catch block would return, without
	    /// relying on an exception.
	    /// </summary>
	    public virtual DateTime MID_DATE
        {
            get
            {
                try
                {
                    if (currentRow == null)
                    {
                        return DateTime.Parse("01/01/1900");
                    }
                    return (DateTime)currentRow["MID_DATE"];
                }
                catch
                {
                    return DateTime.Parse("01/01/1900");
                }
            }

            set
            {
                    currentRow["MID_DATE"] = value;
					param[GetParamSyntax() + "MID_DATE"] =value;
                } 
	    }
	    public virtual DateTime END_DATE
        {
            get
            {
                try
                {
                    return (DateTime)currentRow["END_DATE"];
                }
                catch
                {
                    return DateTime.Parse("01/01/1900");
                }
            }

            set
            {
                    currentRow["END_DATE"] = value;
					param[GetParamSyntax() + "END_DATE"] =value;
                } 
	    }
	    /// <summary>
	    /// The column is read as Double; a stored value of another type fails the cast and reads as
	    /// 0.
	    /// </summary>
	    public virtual Double WORK_DAY1
        {
            get
            {
                try
                {
                    return (Double)currentRow["WORK_DAY1"];
                }
                catch
                {
                    return 0;
                }
            }

            set
            {
                    currentRow["WORK_DAY1"] = value;
					param[GetParamSyntax() + "WORK_DAY1"] =value;
                } 
	    }
	    public virtual Double WORK_DAY2
        {
            get
            {
                try
                {
                    return (Double)currentRow["WORK_DAY2"];
                }
                catch
                {
                    return 0;
                }
            }

            set
            {
                    currentRow["WORK_DAY2"] = value;
					param[GetParamSyntax() + "WORK_DAY2"] =value;
                } 
	    }
	    public virtual Double TOTAL
        {
            get
            {
                try
                {
                    return (Double)currentRow["TOTAL"];
                }
                catch
                {
                    return 0;
                }
            }

            set
            {
                    currentRow["TOTAL"] = value;
					param[GetParamSyntax() + "TOTAL"] =value;
                } 
	    }
        /// <summary>
        /// A NULL week number reads as 0, although the update and delete statements treat NULL and
        /// 0 as different week numbers.
        /// </summary>
        public virtual Double WEEKNUMBER
        {
            get
            {
                try
                {
                    return (Double)currentRow["WEEKNUMBER"];
                }
                catch
                {
                    return 0;
                }
            }

            set
            {
                currentRow["WEEKNUMBER"] = value;
                param[GetParamSyntax() + "WEEKNUMBER"] = value;
            }
        }
        #endregion

        /// <summary>
        /// The OT dates also fall back to the 1900 placeholder; on insert their values come from
        /// the row itself rather than from param.
        /// </summary>
        public virtual DateTime OT_START_DATE
        {
            get
            {
                try
                {
                    return (DateTime)currentRow["OT_START_DATE"];
                }
                catch
                {
                    return DateTime.Parse("01/01/1900");
                }
            }

            set
            {
                // Writing the row is what the insert uses; the param entry matters for update and
                // delete command building.
                currentRow["OT_START_DATE"] = value;
                param[GetParamSyntax() + "OT_START_DATE"] = value;
            }
        }

        /// <summary>
        /// Reading this on a new row whose OT end date was never set returns the 1900 placeholder,
        /// while the insert stores NULL.
        /// </summary>
        public virtual DateTime OT_END_DATE
        {
            get
            {
                try
                {
                    return (DateTime)currentRow["OT_END_DATE"];
                }
                catch
                {
                    return DateTime.Parse("01/01/1900");
                }
            }

            set
            {
                currentRow["OT_END_DATE"] = value;
                param[GetParamSyntax() + "OT_END_DATE"] = value;
            }
        }
    }
}
