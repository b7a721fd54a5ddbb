/*
 * Reads and writes WAGES rows of a payroll transaction table through an ADO.NET DataSet with a
 * one-row cursor. The load methods append query results to the first DataTable of dataSet and
 * point currentRow at its first row. The typed properties read that row, and their setters write
 * both the row and the param dictionary. Save scans the row states, builds from param only the
 * insert, update or delete commands that are needed, and hands them to a fresh adapter before
 * resetting param. Call AddNew or a successful load before any property setter, and call
 * ClearDataSet between loads whose results should not mix.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Configuration;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore.Connection;
using System.Data.Common;
using System.Data.SqlClient;

namespace Lorrerex.PayrollCore.DataAccess
{
	/// <summary>
	/// Derives from myDBConnect, whose GetParamSyntax, CreateParameters, GetAdapter, GetCommand,
	/// BindToColumns, ResetDictionaryNulls, GetConnectString and ActiveConnection members the
	/// methods below call.
	/// </summary>
	public class _P_HTRX_TEST : myDBConnect
	{
		/// <summary>
		/// Zero-based position of currentRow within Rows of the first table; MoveNext and
		/// MovePrevious step it, and it is set back to 0 only by Rewind, LoadAll and ClearDataSet,
		/// and by LoadPayComponents through Rewind.
		/// </summary>
		private int idx;

		// Declare a DataAdapter to perform database operations on behalf of the dataSet.
		protected IDbDataAdapter dataAdapter;
		/// <summary>
		/// Optional transaction given to a constructor; GetTransaction hands it to every command
		/// built here, and it stays null when the parameterless constructor is used.
		/// </summary>
		public IDbTransaction transaction;
		/// <summary>
		/// Connection preferred by GetConnection; when it is null the inherited ActiveConnection is
		/// used instead.
		/// </summary>
		public IDbConnection connection;
		/// <summary>
		/// The condition 1=0 matches no row, so AddNew's Fill obtains only the column layout to
		/// build new rows against.
		/// </summary>
		private string SelectSQL = "SELECT * FROM P_HTRX WHERE TRANSTYPE = 'WAGES' AND 1=0";
		/// <summary>
		/// Row that the properties read and write; it is null until AddNew or a load finds rows,
		/// and a setter called while it is null throws NullReferenceException because the setters
		/// have no guard.
		/// </summary>
		private DataRow currentRow = null;
		/// <summary>
		/// Every load and AddNew fill the first table of this DataSet; Fill adds rows to that table
		/// rather than replacing them, so the results of successive loads accumulate.
		/// </summary>
		protected DataSet dataSet = new DataSet();
		/// <summary>
		/// Parameter values for Save's commands, keyed by GetParamSyntax() plus the column name;
		/// the property setters keep it in step with currentRow, the ID setter writes only here,
		/// and InitializeParam resets it after each successful Save.
		/// </summary>
		public Dictionary<string, object> param = new Dictionary<string, object>();

        /// <summary>
        /// Chosen once per instance from the TriggerTurboProcess app setting: the value "1" selects
        /// P_HTRX_TRAX, and a missing or any other value selects P_HTRX; the load, insert, update
        /// and delete text all use it.
        /// </summary>
        private String tablename = (ConfigurationManager.AppSettings["TriggerTurboProcess"] != null && ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1") ? "P_HTRX_TRAX" : "P_HTRX";

		/// <summary>
		/// Registers one null entry per column so the keys exist before InitializeParam or a setter
		/// assigns them by indexer; Dictionary.Add would throw if a name were listed twice.
		/// </summary>
		public _P_HTRX_TEST()
		{
			param.Add(GetParamSyntax() + "ID", null);
			param.Add(GetParamSyntax() + "PERIOD", null);
			param.Add(GetParamSyntax() + "CYCLE", null);
			param.Add(GetParamSyntax() + "EMPCODE", null);
			param.Add(GetParamSyntax() + "NO", null);
			param.Add(GetParamSyntax() + "PAYCODE", null);
			param.Add(GetParamSyntax() + "SCURR_CODE", null);
			param.Add(GetParamSyntax() + "AMT_EE", null);
			param.Add(GetParamSyntax() + "AMT_ER", null);
			param.Add(GetParamSyntax() + "DEPARTMENT", null);
			param.Add(GetParamSyntax() + "COSTCENTER", null);
			param.Add(GetParamSyntax() + "CATEGORY", null);
			param.Add(GetParamSyntax() + "COMPANY", null);
			param.Add(GetParamSyntax() + "TRANSTYPE", null);
			param.Add(GetParamSyntax() + "CPFREFERENCE", null);
			param.Add(GetParamSyntax() + "CPFTYPE", null);
			param.Add(GetParamSyntax() + "FCURR_CODE", null);
			param.Add(GetParamSyntax() + "EXCHANGE_RATE", null);
			param.Add(GetParamSyntax() + "FAMOUNT_ER", null);
			param.Add(GetParamSyntax() + "FAMOUNT_EE", null);
			param.Add(GetParamSyntax() + "FREQUENCY", null);
			param.Add(GetParamSyntax() + "RATE", null);
			param.Add(GetParamSyntax() + "FACTOR", null);
			param.Add(GetParamSyntax() + "OT_TYPE", null);
			param.Add(GetParamSyntax() + "DESCR", null);
			param.Add(GetParamSyntax() + "DAY", null);
			param.Add(GetParamSyntax() + "HOUR", null);
			param.Add(GetParamSyntax() + "HOURLYRATE", null);
			param.Add(GetParamSyntax() + "DAILYRATE", null);
			param.Add(GetParamSyntax() + "DAILYAMT", null);
			param.Add(GetParamSyntax() + "HOURLYAMT", null);
			param.Add(GetParamSyntax() + "CV_AMT_EE", null);
			param.Add(GetParamSyntax() + "CV_AMT_ER", null);
			param.Add(GetParamSyntax() + "BATCH_GROUP", null);
			param.Add(GetParamSyntax() + "TRIAL_RUN", null);
			param.Add(GetParamSyntax() + "FIXED_CPF_EE", null);
			param.Add(GetParamSyntax() + "FIXED_CPF_ER", null);
			param.Add(GetParamSyntax() + "FIXED_SDF", null);
			param.Add(GetParamSyntax() + "FIXED_FWL", null);
		}

		/// <summary>
		/// Chains to the parameterless constructor for the param keys, then keeps the transaction;
		/// the connection still comes from ActiveConnection.
		/// </summary>
		public _P_HTRX_TEST(IDbTransaction transaction) : this()
		{
			this.transaction = transaction;
		}

		/// <summary>
		/// Uses the given connection and transaction for every command instead of the inherited
		/// ActiveConnection.
		/// </summary>
		public _P_HTRX_TEST(IDbConnection connection, IDbTransaction transaction): this()
		{
			this.transaction = transaction;
			this.connection = connection;
		}

		/// <summary>
		/// Column names of the table as string constants, so callers can index the DataRows
		/// returned by GetDataSet without writing literals.
		/// </summary>
		public class ColumnNames
		{
			public const String ID = "ID";
			public const String PERIOD = "PERIOD";
			public const String CYCLE = "CYCLE";
			public const String EMPCODE = "EMPCODE";
			public const String NO = "NO";
			public const String PAYCODE = "PAYCODE";
			public const String SCURR_CODE = "SCURR_CODE";
			public const String AMT_EE = "AMT_EE";
			public const String AMT_ER = "AMT_ER";
			public const String DEPARTMENT = "DEPARTMENT";
			public const String COSTCENTER = "COSTCENTER";
			public const String CATEGORY = "CATEGORY";
			public const String COMPANY = "COMPANY";
			public const String TRANSTYPE = "TRANSTYPE";
			public const String CPFREFERENCE = "CPFREFERENCE";
			public const String CPFTYPE = "CPFTYPE";
			public const String FCURR_CODE = "FCURR_CODE";
			public const String EXCHANGE_RATE = "EXCHANGE_RATE";
			public const String FAMOUNT_ER = "FAMOUNT_ER";
			public const String FAMOUNT_EE = "FAMOUNT_EE";
			public const String FREQUENCY = "FREQUENCY";
			public const String RATE = "RATE";
			public const String FACTOR = "FACTOR";
			public const String OT_TYPE = "OT_TYPE";
			public const String DESCR = "DESCR";
			public const String DAY = "DAY";
			public const String HOUR = "HOUR";
			public const String HOURLYRATE = "HOURLYRATE";
			public const String DAILYRATE = "DAILYRATE";
			public const String DAILYAMT = "DAILYAMT";
			public const String HOURLYAMT = "HOURLYAMT";
			public const String CV_AMT_EE = "CV_AMT_EE";
			public const String CV_AMT_ER = "CV_AMT_ER";
			public const String TRIAL_RUN = "TRIAL_RUN";
			public const String BATCH_GROUP = "BATCH_GROUP";
			public const String FIXED_CPF_EE = "FIXED_CPF_EE";
			public const String FIXED_CPF_ER = "FIXED_CPF_ER";
			public const String FIXED_FWL = "FIXED_FWL";
			public const String FIXED_SDF = "FIXED_SDF";
		}

		/// <summary>
		/// Resets every param entry to 0 or an empty string so that values from the last saved row
		/// do not carry into the next insert or update; Save calls it after Update succeeds, and
		/// because it is virtual, subclasses can change the defaults.
		/// </summary>
		public virtual void InitializeParam()
		{
			param[GetParamSyntax() + "ID"] = 0;
			param[GetParamSyntax() + "PERIOD"] = "";
			param[GetParamSyntax() + "CYCLE"] = "";
			param[GetParamSyntax() + "EMPCODE"] = "";
			param[GetParamSyntax() + "NO"] = 0;
			param[GetParamSyntax() + "PAYCODE"] = "";
			param[GetParamSyntax() + "SCURR_CODE"] = "";
			param[GetParamSyntax() + "AMT_EE"] = 0;
			param[GetParamSyntax() + "AMT_ER"] = 0;
			param[GetParamSyntax() + "DEPARTMENT"] = "";
			param[GetParamSyntax() + "COSTCENTER"] = "";
			param[GetParamSyntax() + "CATEGORY"] = "";
			param[GetParamSyntax() + "COMPANY"] = "";
			param[GetParamSyntax() + "TRANSTYPE"] = "";
			param[GetParamSyntax() + "CPFREFERENCE"] = "";
			param[GetParamSyntax() + "CPFTYPE"] = "";
			param[GetParamSyntax() + "FCURR_CODE"] = "";
			param[GetParamSyntax() + "EXCHANGE_RATE"] = 0;
			param[GetParamSyntax() + "FAMOUNT_ER"] = 0;
			param[GetParamSyntax() + "FAMOUNT_EE"] = 0;
			param[GetParamSyntax() + "FREQUENCY"] = 0;
			param[GetParamSyntax() + "RATE"] = 0;
			param[GetParamSyntax() + "FACTOR"] = 0;
			param[GetParamSyntax() + "OT_TYPE"] = "";
			param[GetParamSyntax() + "DESCR"] = "";
			param[GetParamSyntax() + "DAY"] = 0;
			param[GetParamSyntax() + "HOUR"] = 0;
			param[GetParamSyntax() + "HOURLYRATE"] = 0;
			param[GetParamSyntax() + "DAILYRATE"] = 0;
			param[GetParamSyntax() + "DAILYAMT"] = 0;
			param[GetParamSyntax() + "HOURLYAMT"] = 0;
			param[GetParamSyntax() + "CV_AMT_EE"] = "";
			param[GetParamSyntax() + "CV_AMT_ER"] = "";
			param[GetParamSyntax() + "TRIAL_RUN"] = "";
			param[GetParamSyntax() + "BATCH_GROUP"] = "";
			param[GetParamSyntax() + "FIXED_CPF_EE"] = 0;
			param[GetParamSyntax() + "FIXED_CPF_ER"] = 0;
			param[GetParamSyntax() + "FIXED_SDF"] = 0;
			param[GetParamSyntax() + "FIXED_FWL"] = 0;
		}
		/// <summary>
		/// Adds a new row to the dataSet
		/// </summary>
		public virtual void AddNew()
		{
			// setup table structure
			if (dataSet.Tables.Count == 0)
			{
				// define select command
				IDbCommand selectCmd = GetCommand();
				// Only the first call on a DataSet with no tables queries the database, and that
				// query reads just the schema through SelectSQL; later calls reuse the existing
				// table.
				selectCmd.Connection = GetConnection();
				selectCmd.CommandType = CommandType.Text;
				selectCmd.CommandText = SelectSQL;
				selectCmd.Transaction = GetTransaction();

				// define DataAdapter
				dataAdapter = GetAdapter();
				dataAdapter.SelectCommand = selectCmd;
				dataAdapter.Fill(dataSet);
			}

			// NewRow takes the table's columns, and Rows.Add marks the row Added, which is the
			// state Save looks for when building an insert; idx is not moved, so after a load of 5
			// rows the new sixth row is current while idx still holds its old value.
			currentRow = dataSet.Tables[0].NewRow();
			dataSet.Tables[0].Rows.Add(currentRow);
		}

		/// <summary>
		/// Retrieves all rows from source table
		/// </summary>
		public virtual bool LoadAll(char TRIAL)
		{
			// Any TRIAL other than 'T' selects the non-trial rows; the IS NULL test is needed
			// because TRIAL_RUN<>'T' evaluates to unknown, not true, for a NULL column in SQL.
			bool blnLoad = false;
			// retrieve dataset

			if (TRIAL == 'T')
				dataAdapter = GetAdapter("SELECT * FROM " + tablename + " WHERE TRANSTYPE = 'WAGES' AND TRIAL_RUN='T';", GetConnectString);
			else
				dataAdapter = GetAdapter("SELECT * FROM " + tablename + " WHERE TRANSTYPE = 'WAGES' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);", GetConnectString);

			// GetAdapter receives the connection string, but the command is then pointed at
			// GetConnection() and the current transaction so it runs alongside the other commands
			// of this instance.
			dataAdapter.SelectCommand.Transaction = GetTransaction();
			dataAdapter.SelectCommand.Connection = GetConnection();
			dataAdapter.Fill(dataSet);

			// Rows.Count also counts rows left from earlier loads, so true means the table is
			// non-empty, not that this query matched; Rewind then sets idx and currentRow to the
			// first row again.
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				idx = 0;
				blnLoad = true;
			}

			Rewind();

			return blnLoad;
		}

		/// <summary>
		/// Retrieves rows filter by specific criteria
		/// </summary>

		public virtual bool LoadByKey(int ID, char TRIAL)
		{
			// This local dictionary shadows the param field, so loading by key leaves the values
			// prepared for Save untouched.
			bool blnLoad = false;
			// set query parameter

			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "ID", ID);

			// create select command
			IDbCommand selectCmd = CreateParameters(param);
			selectCmd.Connection = GetConnection();
			selectCmd.CommandType = CommandType.Text;

			// TRIAL chooses between trial rows and all others; unlike the other keyed loads, this
			// one does not filter on TRANSTYPE, so an ID whose row has another type is still
			// loaded.
			if (TRIAL == 'T')
				selectCmd.CommandText = "SELECT * FROM " + tablename + " WHERE ID = " + GetParamSyntax() + "ID AND TRIAL_RUN='T';";
			else
				selectCmd.CommandText = "SELECT * FROM " + tablename + " WHERE ID = " + GetParamSyntax() + "ID AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";

			selectCmd.Transaction = GetTransaction();

			// define DataAdapter
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = selectCmd;
			dataAdapter.Fill(dataSet);

			// currentRow moves to the first row of the table, but idx keeps its old value, so call
			// Rewind before MoveNext when earlier rows remain.
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				blnLoad = true;
			}

			return blnLoad;
		}

		/// <summary>
		/// Matches WAGES rows for one employee in a period across all cycles and pay codes, so
		/// several rows can come back; only the first becomes current.
		/// </summary>
		public virtual bool LoadByKey(string PERIOD, string EMPCODE, char TRIAL)
		{
			bool blnLoad = false;
			// set query parameter

			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "PERIOD", PERIOD);
			param.Add(GetParamSyntax() + "EMPCODE", EMPCODE);

			// create select command
			IDbCommand selectCmd = CreateParameters(param);
			selectCmd.Connection = GetConnection();
			selectCmd.CommandType = CommandType.Text;

			if (TRIAL == 'T')
				selectCmd.CommandText = "SELECT * FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE = 'WAGES' AND TRIAL_RUN='T';";
			else
				selectCmd.CommandText = "SELECT * FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE = 'WAGES' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";
			
			selectCmd.Transaction = GetTransaction();

			// define DataAdapter
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = selectCmd;
			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				blnLoad = true;
			}

			// Clears only the local dictionary; the param field used by Save is a different
			// object.
			param.Clear();

			return blnLoad;
		}

		/// <summary>
		/// Narrows the previous overload to one cycle; rows already in the table from earlier loads
		/// stay in front of the new ones, and the first of those becomes current.
		/// </summary>
		public virtual bool LoadByKey(string PERIOD, string CYCLE, string EMPCODE, char TRIAL)
		{
			bool blnLoad = false;
			// set query parameter

			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "PERIOD", PERIOD);
			param.Add(GetParamSyntax() + "CYCLE", CYCLE);
			param.Add(GetParamSyntax() + "EMPCODE", EMPCODE);

			// create select command
			IDbCommand selectCmd = CreateParameters(param);
			selectCmd.Connection = GetConnection();
			selectCmd.CommandType = CommandType.Text;

			if (TRIAL == 'T')
				selectCmd.CommandText = "SELECT * FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE = 'WAGES' AND TRIAL_RUN='T';";
			else
				selectCmd.CommandText = "SELECT * FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE = 'WAGES' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";

			selectCmd.Transaction = GetTransaction();

			// define DataAdapter
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = selectCmd;
			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				blnLoad = true;
			}

			param.Clear();

			return blnLoad;
		}

		/// <summary>
		/// Adds the pay code to the period, cycle and employee filter.
		/// </summary>
		public virtual bool LoadByKey(string PERIOD, string CYCLE, string EMPCODE, string PAYCODE, char TRIAL)
		{
			bool blnLoad = false;
			// set query parameter

			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "PERIOD", PERIOD);
			param.Add(GetParamSyntax() + "CYCLE", CYCLE);
			param.Add(GetParamSyntax() + "EMPCODE", EMPCODE);
			param.Add(GetParamSyntax() + "PAYCODE", PAYCODE);

			// create select command
			IDbCommand selectCmd = CreateParameters(param);
			selectCmd.Connection = GetConnection();
			selectCmd.CommandType = CommandType.Text;

			// For TRIAL 'T', every key must match and TRIAL_RUN must equal 'T'; for 'N' or any
			// other char, rows whose TRIAL_RUN is NULL or not 'T' match.
			if (TRIAL == 'T')
				selectCmd.CommandText = "SELECT * FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND TRANSTYPE = 'WAGES' AND TRIAL_RUN='T';";
			else
				selectCmd.CommandText = "SELECT * FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND TRANSTYPE = 'WAGES' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";


			selectCmd.Transaction = GetTransaction();

			// define DataAdapter
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = selectCmd;
			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				blnLoad = true;
			}

			param.Clear();

			return blnLoad;
		}

		/// <summary>
		/// Same filter as the four-key overload minus CYCLE, so one pay code can match a row in
		/// each cycle of the period.
		/// </summary>
		public virtual bool LoadByKey2(string PERIOD, string EMPCODE, string PAYCODE, char TRIAL)
		{
			bool blnLoad = false;
			// set query parameter

			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "PERIOD", PERIOD);
			param.Add(GetParamSyntax() + "EMPCODE", EMPCODE);
			param.Add(GetParamSyntax() + "PAYCODE", PAYCODE);

			// create select command
			IDbCommand selectCmd = CreateParameters(param);
			selectCmd.Connection = GetConnection();
			selectCmd.CommandType = CommandType.Text;

			if (TRIAL == 'T')
				selectCmd.CommandText = "SELECT * FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND TRANSTYPE = 'WAGES' AND TRIAL_RUN='T';";
			else
				selectCmd.CommandText = "SELECT * FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND TRANSTYPE = 'WAGES' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";

			selectCmd.Transaction = GetTransaction();

			// define DataAdapter
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = selectCmd;
			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				blnLoad = true;
			}

			param.Clear();

			return blnLoad;
		}

		/// <summary>
		/// Retrieves rows filter by specific criteria
		/// </summary>

		public virtual bool LoadPayComponents(string PERIOD, string CYCLE, string EMPCODE, char TRIAL)
		{
			// Same rows as the period, cycle and employee overload of LoadByKey, except that the
			// DAILY_RATE, HOURLY_RATE and PAYDAY pay codes are left out.
			bool blnLoad = false;
			// set query parameter

			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "PERIOD", PERIOD);
			param.Add(GetParamSyntax() + "CYCLE", CYCLE);
			param.Add(GetParamSyntax() + "EMPCODE", EMPCODE);

			// create select command
			IDbCommand selectCmd = CreateParameters(param);
			selectCmd.Connection = GetConnection();
			selectCmd.CommandType = CommandType.Text;

			if (TRIAL == 'T')
				selectCmd.CommandText = "SELECT * FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE = 'WAGES' AND PAYCODE<>'DAILY_RATE' AND PAYCODE<>'HOURLY_RATE' AND PAYCODE<>'PAYDAY' AND TRIAL_RUN='T';";
			else
				selectCmd.CommandText = "SELECT * FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE = 'WAGES' AND PAYCODE<>'DAILY_RATE' AND PAYCODE<>'HOURLY_RATE' AND PAYCODE<>'PAYDAY' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";

			selectCmd.Transaction = GetTransaction();

			// define DataAdapter
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = selectCmd;
			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				blnLoad = true;
			}

			// Unlike the LoadByKey overloads, this one rewinds, so MoveNext starts from the first
			// row of the table, which may be a row from an earlier load.
			Rewind();

			param.Clear();

			return blnLoad;
		}
		
		/// <summary>
		/// Returns only the EMPCODE column, so on these rows the other getters fall back to 0 or an
		/// empty string, and ID reads as 0.
		/// </summary>
		public virtual bool LoadByPeriod(string PERIOD, string CYCLE, char TRIAL)
		{
			bool blnLoad = false;
			// set query parameter

			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "PERIOD", PERIOD);
			param.Add(GetParamSyntax() + "CYCLE", CYCLE);

			// create select command
			IDbCommand selectCmd = CreateParameters(param);
			selectCmd.Connection = GetConnection();
			selectCmd.CommandType = CommandType.Text;
			
			// Trial selection works as in the other loads; GROUP BY EMPCODE collapses the many pay
			// rows of each employee, so two employees with 10 rows each give 2 rows, in EMPCODE
			// order.
			if (TRIAL == 'T')
				selectCmd.CommandText = "SELECT EMPCODE FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND TRANSTYPE = 'WAGES' AND TRIAL_RUN='T' GROUP BY EMPCODE ORDER BY EMPCODE;";
			else
				selectCmd.CommandText = "SELECT EMPCODE FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND TRANSTYPE = 'WAGES'  AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL) GROUP BY EMPCODE ORDER BY EMPCODE;";

			selectCmd.Transaction = GetTransaction();

			// define DataAdapter
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = selectCmd;
			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				blnLoad = true;
			}

			param.Clear();

			return blnLoad;
		}

		/// <summary>
		/// XQUERY and UQUERY are joined into the text after EMP_NO IS NOT NULL in the EMPLOYEE
		/// subquery, so each must be a fragment that can follow that condition, such as one
		/// beginning with AND; only PERIOD and CYCLE travel as parameters.
		/// </summary>
		public virtual bool LoadByPeriod(string PERIOD, string CYCLE, string XQUERY, string UQUERY, char TRIAL)
		{
			bool blnLoad = false;
			// set query parameter

			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "PERIOD", PERIOD);
			param.Add(GetParamSyntax() + "CYCLE", CYCLE);

			// create select command
			IDbCommand selectCmd = CreateParameters(param);
			selectCmd.Connection = GetConnection();
			selectCmd.CommandType = CommandType.Text;

			if (TRIAL == 'T')
				selectCmd.CommandText = "SELECT EMPCODE FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND TRANSTYPE = 'WAGES' AND TRIAL_RUN='T'AND EMPCODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO IS NOT NULL " + XQUERY + UQUERY + ")  GROUP BY EMPCODE ORDER BY EMPCODE;";
			else
				selectCmd.CommandText = "SELECT EMPCODE FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND TRANSTYPE = 'WAGES' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL) AND EMPCODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO IS NOT NULL " + XQUERY + UQUERY + ")  GROUP BY EMPCODE ORDER BY EMPCODE;";

			selectCmd.Transaction = GetTransaction();

			// define DataAdapter
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = selectCmd;
			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				blnLoad = true;
			}

			param.Clear();

			return blnLoad;
		}

		/// <summary>
		/// Saves the current row to the database
		/// </summary>
		public virtual void Save()
		{
			// The flags record which row states occur anywhere in the table; for example, two
			// Added rows and one Deleted row set addMode and delMode, so an insert and a delete
			// command are built but no update command.
			bool addMode = false;
			bool editMode = false;
			bool delMode = false;

			try
			{

				if (dataSet.Tables[0].Rows.Count > 0)
				{
					foreach (DataRow dr in dataSet.Tables[0].Rows)
					{
						switch (dr.RowState)
						{
							case DataRowState.Added: addMode = true; break;
							case DataRowState.Modified: editMode = true; break;
							case DataRowState.Deleted: delMode = true; break;
							default: break;
						}
					}
				}

				// set DataAdapter command
				dataAdapter = GetAdapter();
				// The adapter just created holds no insert, update or delete command until one of
				// these blocks sets it, so only the row states that were found get a command, and
				// the loading adapter's select command plays no part.
				if (addMode)
				{
					// The insert and update parameters are created from the param field, whose
					// values come from the property setters.
					dataAdapter.InsertCommand = CreateInsertCommand(param);
					dataAdapter.InsertCommand.Connection = GetConnection();
					dataAdapter.InsertCommand.Transaction = GetTransaction();
				}

				if (editMode)
				{
					dataAdapter.UpdateCommand = CreateUpdateCommand(param);
					dataAdapter.UpdateCommand.Connection = GetConnection();
					dataAdapter.UpdateCommand.Transaction = GetTransaction();
				}

				if (delMode)
				{
					// The delete command is built from param after ResetDictionaryNulls has
					// processed it.
					dataAdapter.DeleteCommand = CreateDeleteCommand(ResetDictionaryNulls(param));
					dataAdapter.DeleteCommand.Connection = GetConnection();
					dataAdapter.DeleteCommand.Transaction = GetTransaction();
				}

				// save changes
				dataAdapter.Update(dataSet);

				// Runs only when Update did not throw, so after a failure param still holds the
				// values that were about to be written.
				InitializeParam();

			}

			catch (Exception ex)
			{
				// Any failure, including a DataSet with no table or a database error, is rethrown
				// as a plain Exception whose message is the original text prefixed with (PHTRX);
				// the original exception object is not attached.
				throw new Exception("Error found with details: \n (PHTRX) " + ex.Message);
			}
		}

		/// <summary>
		/// Marks the current row Deleted so the next Save issues a DELETE for it; a row still in
		/// the Added state is instead removed from the table at once by ADO.NET, so Save sends
		/// nothing for it and the indexes of the rows after it shift down by one.
		/// </summary>
		public virtual void DeleteCurrentRow()
		{
			if (currentRow != null)
			{
				currentRow.Delete();
			}
		}

		/// <summary>
		/// Reports the state Save will act on for the current row, such as Added after AddNew or
		/// Modified after a setter runs on a loaded row; a null currentRow gives Detached.
		/// </summary>
		public DataRowState RowState()
		{
			// get the DataRowState of the current row
			// return RowState.Detached if no rows exist in the DataSet
			// or if current row is null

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
		/// Returns an integer indicating the number of rows in a DataSet.
		/// </summary>
		public int RowCount
		{
			// Counts the default view, which hides Deleted rows, while MoveNext walks Rows, which
			// keeps them until changes are accepted; with 3 rows and one deleted, RowCount is 2
			// but the cursor still visits 3 rows.
			get
			{
				int rCount = 0;
				if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
				{
					rCount = dataSet.Tables[0].DefaultView.Count;
				}
				return rCount;
			}
		}

		/// <summary>
		/// Moves pointer to the top of the row list
		/// </summary>
		public void Rewind()
		{
			// Clears currentRow first so that it stays null when the table is empty.
			currentRow = null;
			idx = 0;
			if (dataSet.Tables[0] != null)
			{
				if (dataSet.Tables[0].DefaultView.Count > 0)
				{
					// Because the check uses the default view, a table whose only rows are Deleted
					// leaves currentRow null even though Rows[0] exists.
					currentRow = dataSet.Tables[0].Rows[0];
				}
			}
		}

		/// <summary>
		/// Moves the current position to the next record in the dataset
		/// </summary>

		public bool MoveNext()
		{
			// Returns true only when it moved: with 3 rows and idx 0, two calls move to rows 1 and
			// 2 and return true, and a third returns false with idx 2 and currentRow unchanged.
			bool isEOF = false;
			if (dataSet.Tables[0] != null && idx < dataSet.Tables[0].Rows.Count-1)
			{ 
				idx++;
				currentRow = dataSet.Tables[0].Rows[idx];
				isEOF = true;
			}
			return isEOF;
		}

		/// <summary>
		/// Moves the current position to the previous record in the dataset
		/// </summary>
		public bool MovePrevious()
		{
			// get the current position and subtract 1
			bool isBOF = false;

			// Mirror of MoveNext: returns true after stepping back, and returns false at idx 0
			// with nothing changed.
			if (dataSet.Tables[0] != null && idx > 0)
			{
				idx--;
				currentRow = dataSet.Tables[0].Rows[idx];
				isBOF = true;
			}
			else
			{
				isBOF = false;
			}
			return isBOF;
		}

		/// <summary>
		/// Clears the dataSet of all rows
		/// </summary>
		public bool ClearDataSet()
		{
			// Clear the dataSet of all rows
			bool isEmpty = false;

			// Clear removes the rows of every table but keeps the tables and their columns, so
			// AddNew will not query the schema again.
			dataSet.Clear();
			idx = 0;

			// Returns true when the first table exists and is now empty, and false when no table
			// was ever filled; currentRow is not touched, so call Rewind or a load before using
			// the properties.
			if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
				isEmpty = true;

			return isEmpty;
		}

		/// <summary>
		/// Exposes the live DataSet, so rows changed through it are written by the next Save just
		/// like changes made through the properties.
		/// </summary>
		public DataSet GetDataSet
		{
			get
			{
				// return current dataset
				return dataSet;
			}
		}

		// return database connection
		public IDbConnection GetConnection()
		{
			// An explicit connection from the two-argument constructor wins; otherwise the
			// inherited ActiveConnection is returned, and every command here gets its connection
			// this way.
			if (connection != null)
				return connection;
			else
				return ActiveConnection;
		}

		// return current transaction
		public IDbTransaction GetTransaction()
		{
			// Returns the stored field as is, which is null when the constructor received no
			// transaction.
			return transaction;
		}

		/// <summary>
		/// Creates the Insert command object
		/// </summary>
		protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
		{
			// Parameters come from the given dictionary, while TRANSTYPE is the literal 'WAGES' in
			// the text, so every inserted row is a WAGES row; ID is absent from the column list.
			IDbCommand cmd = CreateParameters(param);
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "INSERT INTO " + tablename + "(PERIOD, CYCLE, EMPCODE, NO, PAYCODE, SCURR_CODE, AMT_EE, AMT_ER, DEPARTMENT, COSTCENTER, CATEGORY, COMPANY, TRANSTYPE, CPFREFERENCE, CPFTYPE, FCURR_CODE, EXCHANGE_RATE, FAMOUNT_EE, FAMOUNT_ER, RATE, FREQUENCY, FACTOR, OT_TYPE, DESCR, DAY, HOUR, HOURLYRATE, DAILYRATE, DAILYAMT, HOURLYAMT, CV_AMT_EE, CV_AMT_ER, TRIAL_RUN) VALUES (" + GetParamSyntax() + "PERIOD, " + GetParamSyntax() + "CYCLE, " + GetParamSyntax() + "EMPCODE, " + GetParamSyntax() + "NO, " + GetParamSyntax() + "PAYCODE, " + GetParamSyntax() + "SCURR_CODE, " + GetParamSyntax() + "AMT_EE, " + GetParamSyntax() + "AMT_ER, " + GetParamSyntax() + "DEPARTMENT, " + GetParamSyntax() + "COSTCENTER, " + GetParamSyntax() + "CATEGORY, " + GetParamSyntax() + "COMPANY, 'WAGES', " + GetParamSyntax() + "CPFREFERENCE, " + GetParamSyntax() + "CPFTYPE, " + GetParamSyntax() + "FCURR_CODE, " + GetParamSyntax() + "EXCHANGE_RATE, " + GetParamSyntax() + "FAMOUNT_EE, " + GetParamSyntax() + "FAMOUNT_ER, " + GetParamSyntax() + "RATE, " + GetParamSyntax() + "FREQUENCY, " + GetParamSyntax() + "FACTOR, " + GetParamSyntax() + "OT_TYPE, " + GetParamSyntax() + "DESCR, " + GetParamSyntax() + "DAY, " + GetParamSyntax() + "HOUR, " + GetParamSyntax() + "HOURLYRATE, " + GetParamSyntax() + "DAILYRATE, " + GetParamSyntax() + "DAILYAMT, " + GetParamSyntax() + "HOURLYAMT, " + GetParamSyntax() + "CV_AMT_EE, " + GetParamSyntax() + "CV_AMT_ER, " + GetParamSyntax() + "TRIAL_RUN);";
			return cmd;
		}

		/// <summary>
		/// Creates the Update Command object
		/// </summary>
		protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
		{
			IDbCommand cmd = CreateParameters(param);
			cmd.CommandType = CommandType.Text;
			// Every listed column is overwritten from param, and the WHERE clause locates the row
			// through the ID entry of param plus TRANSTYPE='WAGES'; in this class, that entry
			// receives a real id only from the ID setter.
			cmd.CommandText = "UPDATE " + tablename + " SET PERIOD = " + GetParamSyntax() + "PERIOD, CYCLE = " + GetParamSyntax() + "CYCLE, EMPCODE= " + GetParamSyntax() + "EMPCODE, NO = " + GetParamSyntax() + "NO, PAYCODE = " + GetParamSyntax() + "PAYCODE, SCURR_CODE = " + GetParamSyntax() + "SCURR_CODE, AMT_EE = " + GetParamSyntax() + "AMT_EE, AMT_ER = " + GetParamSyntax() + "AMT_ER, DEPARTMENT = " + GetParamSyntax() + "DEPARTMENT, COSTCENTER = " + GetParamSyntax() + "COSTCENTER, CATEGORY = " + GetParamSyntax() + "CATEGORY, COMPANY = " + GetParamSyntax() + "COMPANY, TRANSTYPE = 'WAGES', CPFREFERENCE = " + GetParamSyntax() + "CPFREFERENCE, CPFTYPE = " + GetParamSyntax() + "CPFTYPE, FCURR_CODE = " + GetParamSyntax() + "FCURR_CODE, EXCHANGE_RATE = " + GetParamSyntax() + "EXCHANGE_RATE, FAMOUNT_EE = " + GetParamSyntax() + "FAMOUNT_EE, FAMOUNT_ER = " + GetParamSyntax() + "FAMOUNT_ER, RATE = " + GetParamSyntax() + "RATE, FREQUENCY = " + GetParamSyntax() + "FREQUENCY, FACTOR = " + GetParamSyntax() + "FACTOR, OT_TYPE = " + GetParamSyntax() + "OT_TYPE, DESCR = " + GetParamSyntax() + "DESCR, DAY = " + GetParamSyntax() + "DAY, HOUR = " + GetParamSyntax() + "HOUR, HOURLYRATE = " + GetParamSyntax() + "HOURLYRATE, DAILYRATE = " + GetParamSyntax() + "DAILYRATE, DAILYAMT = " + GetParamSyntax() + "DAILYAMT, HOURLYAMT = " + GetParamSyntax() + "HOURLYAMT, CV_AMT_EE = " + GetParamSyntax() + "CV_AMT_EE, CV_AMT_ER = " + GetParamSyntax() + "CV_AMT_ER, TRIAL_RUN = " + GetParamSyntax() + "TRIAL_RUN WHERE ID = " + GetParamSyntax() + "ID AND TRANSTYPE='WAGES';"; 
			return cmd;
		}

		/// <summary>
		/// Creates the Delete command object
		/// </summary>
		protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
		{
			IDbCommand cmd = CreateParameters(param);
			cmd.CommandType = CommandType.Text;
			// Only the ID and the fixed WAGES type identify the row to delete.
			cmd.CommandText = "DELETE FROM " + tablename + " WHERE ID =" + GetParamSyntax() + "ID AND TRANSTYPE = 'WAGES';";
			// Passes DataRowVersion.Original because a Deleted row keeps only its original values;
			// its current values can no longer be read.
			BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Original);
			return cmd;
		}

		/// <summary>
		/// The getter reads the current row, but the setter writes only param, so setting ID
		/// chooses the id that the update text matches without changing the row in the table; the
		/// (int) unboxing succeeds only for an Int32 value, and anything else reads as 0.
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

			set { param[GetParamSyntax() + "ID"] = value; }
		}

		/// <summary>
		/// The properties share this pattern: the getter swallows any exception, so a null current
		/// row, a missing column or DBNull reads as an empty string or 0, while the setter writes
		/// the row and param together without that protection.
		/// </summary>
		public virtual string PERIOD
		{
			get
			{
				try
				{
					return (string)currentRow["PERIOD"];
				}
				catch
				{
					return "";
				}
			}

			set { currentRow["PERIOD"] = value; param[GetParamSyntax() + "PERIOD"] = value; }
		}

		public virtual string CYCLE
		{
			get
			{
				try
				{
					return (string)currentRow["CYCLE"];
				}
				catch
				{
					return "";
				}
			}

			set { currentRow["CYCLE"] = value; param[GetParamSyntax() + "CYCLE"] = value; }
		}

		public virtual string EMPCODE
		{
			get
			{
				try
				{
					return (string)currentRow["EMPCODE"];
				}
				catch
				{
					return "";
				}
			}

			set { currentRow["EMPCODE"] = value; param[GetParamSyntax() + "EMPCODE"] = value; }
		}

		/// <summary>
		/// The loads treat a stored 'T' as a trial row and NULL or any other value as non-trial;
		/// Save writes this value through the TRIAL_RUN parameter.
		/// </summary>
		public virtual string TRIAL_RUN
		{
			get
			{
				try
				{
					return (string)currentRow["TRIAL_RUN"];
				}
				catch
				{
					return "";
				}
			}

			set { currentRow["TRIAL_RUN"] = value; param[GetParamSyntax() + "TRIAL_RUN"] = value; }
		}

		/// <summary>
		/// Kept in both the row and param like the other columns; InitializeParam resets its param
		/// entry to an empty string.
		/// </summary>
		public virtual string BATCH_GROUP
		{
			get
			{
				try
				{
					return (string)currentRow["BATCH_GROUP"];
				}
				catch
				{
					return "";
				}
			}

			set { currentRow["BATCH_GROUP"] = value; param[GetParamSyntax() + "BATCH_GROUP"] = value; }
		}

		/// <summary>
		/// Unboxes as int, so the column must come back as Int32; a value stored as another integer
		/// type reads as 0.
		/// </summary>
		public virtual int NO
		{
			get
			{
				try
				{
					return (int)currentRow["NO"];
				}
				catch
				{
					return 0;
				}
			}

			set { currentRow["NO"] = value; param[GetParamSyntax() + "NO"] = value; }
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

			set { currentRow["PAYCODE"] = value; param[GetParamSyntax() + "PAYCODE"] = value; }
		}

		public virtual string SCURR_CODE
		{
			get
			{
				try
				{
					return (string)currentRow["SCURR_CODE"];
				}
				catch
				{
					return "";
				}
			}

			set { currentRow["SCURR_CODE"] = value; param[GetParamSyntax() + "SCURR_CODE"] = value; }
		}

		/// <summary>
		/// The cast is an unboxing conversion that needs a Double exactly, so a decimal or float
		/// column value throws inside the try and reads as 0; for example, a decimal 125.50 shows
		/// as 0.
		/// </summary>
		public virtual Double AMT_EE
		{
			get
			{
				try
				{
					return (Double)currentRow["AMT_EE"];
				}
				catch
				{
					return 0;
				}
			}

			set { currentRow["AMT_EE"] = value; param[GetParamSyntax() + "AMT_EE"] = value; }
		}

		public virtual Double AMT_ER
		{
			get
			{
				try
				{
					return (Double)currentRow["AMT_ER"];
				}
				catch
				{
					return 0;
				}
			}

			set { currentRow["AMT_ER"] = value; param[GetParamSyntax() + "AMT_ER"] = value; }
		}

		public virtual string DEPARTMENT
		{
			get
			{
				try
				{
					return (string)currentRow["DEPARTMENT"];
				}
				catch
				{
					return "";
				}
			}

			set { currentRow["DEPARTMENT"] = value; param[GetParamSyntax() + "DEPARTMENT"] = value; }
		}

		public virtual string COSTCENTER
		{
			get
			{
				try
				{
					return (string)currentRow["COSTCENTER"];
				}
				catch
				{
					return "";
				}
			}

			set { currentRow["COSTCENTER"] = value; param[GetParamSyntax() + "COSTCENTER"] = value; }
		}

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

			set { currentRow["CATEGORY"] = value; param[GetParamSyntax() + "CATEGORY"] = value; }
		}

		public virtual string COMPANY
		{
			get
			{
				try
				{
					return (string)currentRow["COMPANY"];
				}
				catch
				{
					return "";
				}
			}

			set { currentRow["COMPANY"] = value; param[GetParamSyntax() + "COMPANY"] = value; }
		}

		/// <summary>
		/// The setter changes the row and param, but the insert and update text write the literal
		/// 'WAGES', so a different value set here does not reach the database through Save.
		/// </summary>
		public virtual string TRANSTYPE
		{
			get
			{
				try
				{
					return (string)currentRow["TRANSTYPE"];
				}
				catch
				{
					return "";
				}
			}

			set { currentRow["TRANSTYPE"] = value; param[GetParamSyntax() + "TRANSTYPE"] = value; }
		}

		public virtual string CPFREFERENCE
		{
			get
			{
				try
				{
					return (string)currentRow["CPFREFERENCE"];
				}
				catch
				{
					return "";
				}
			}

			set { currentRow["CPFREFERENCE"] = value; param[GetParamSyntax() + "CPFREFERENCE"] = value; }
		}

		public virtual string CPFTYPE
		{
			get
			{
				try
				{
					return (string)currentRow["CPFTYPE"];
				}
				catch
				{
					return "";
				}
			}

			set { currentRow["CPFTYPE"] = value; param[GetParamSyntax() + "CPFTYPE"] = value; }
		}

		public virtual string FCURR_CODE
		{
			get
			{
				try
				{
					return (string)currentRow["FCURR_CODE"];
				}
				catch
				{
					return "";
				}
			}

			set { currentRow["FCURR_CODE"] = value; param[GetParamSyntax() + "FCURR_CODE"] = value; }
		}

		public virtual Double EXCHANGE_RATE
		{
			get
			{
				try
				{
					return (Double)currentRow["EXCHANGE_RATE"];
				}
				catch
				{
					return 0;
				}
			}

			set { currentRow["EXCHANGE_RATE"] = value; param[GetParamSyntax() + "EXCHANGE_RATE"] = value; }
		}

		public virtual Double FAMOUNT_ER
		{
			get
			{
				try
				{
					return (Double)currentRow["FAMOUNT_ER"];
				}
				catch
				{
					return 0;
				}
			}

			set { currentRow["FAMOUNT_ER"] = value; param[GetParamSyntax() + "FAMOUNT_ER"] = value; }
		}

		public virtual Double FAMOUNT_EE
		{
			get
			{
				try
				{
					return (Double)currentRow["FAMOUNT_EE"];
				}
				catch
				{
					return 0;
				}
			}

			set { currentRow["FAMOUNT_EE"] = value; param[GetParamSyntax() + "FAMOUNT_EE"] = value; }
		}

		public virtual Double FREQUENCY
		{
			get
			{
				try
				{
					return (Double)currentRow["FREQUENCY"];
				}
				catch
				{
					return 0;
				}
			}

			set { currentRow["FREQUENCY"] = value; param[GetParamSyntax() + "FREQUENCY"] = value; }
		}

		public virtual Double RATE
		{
			get
			{
				try
				{
					return (Double)currentRow["RATE"];
				}
				catch
				{
					return 0;
				}
			}

			set { currentRow["RATE"] = value; param[GetParamSyntax() + "RATE"] = value; }
		}

		public virtual Double FACTOR
		{
			get
			{
				try
				{
					return (Double)currentRow["FACTOR"];
				}
				catch
				{
					return 0;
				}
			}

			set { currentRow["FACTOR"] = value; param[GetParamSyntax() + "FACTOR"] = value; }
		}

		public virtual string OT_TYPE
		{
			get
			{
				try
				{
					return (string)currentRow["OT_TYPE"];
				}
				catch
				{
					return "";
				}
			}

			set { currentRow["OT_TYPE"] = value; param[GetParamSyntax() + "OT_TYPE"] = value; }
		}

		public virtual  string DESCR
		{
			get
			{
				try
				{
					return (string)currentRow["DESCR"];
				}
				catch
				{
					return "";
				}
			}

			set { currentRow["DESCR"] = value; param[GetParamSyntax() + "DESCR"] = value; }
		}

		public virtual Double DAY
		{
			get
			{
				try
				{
					return (Double)currentRow["DAY"];
				}
				catch
				{
					return 0;
				}
			}

			set { currentRow["DAY"] = value; param[GetParamSyntax() + "DAY"] = value; }
		}

		public virtual Double HOUR
		{
			get
			{
				try
				{
					return (Double)currentRow["HOUR"];
				}
				catch
				{
					return 0;
				}
			}

			set { currentRow["HOUR"] = value; param[GetParamSyntax() + "HOUR"] = value; }
		}

		public virtual Double HOURLYRATE
		{
			get
			{
				try
				{
					return (Double)currentRow["HOURLYRATE"];
				}
				catch
				{
					return 0;
				}
			}

			set { currentRow["HOURLYRATE"] = value; param[GetParamSyntax() + "HOURLYRATE"] = value; }
		}

		public virtual Double DAILYRATE
		{
			get
			{
				try
				{
					return (Double)currentRow["DAILYRATE"];
				}
				catch
				{
					return 0;
				}
			}

			set { currentRow["DAILYRATE"] = value; param[GetParamSyntax() + "DAILYRATE"] = value; }
		}

		public virtual Double DAILYAMT
		{
			get
			{
				try
				{
					return (Double)currentRow["DAILYAMT"];
				}
				catch
				{
					return 0;
				}
			}

			set { currentRow["DAILYAMT"] = value; param[GetParamSyntax() + "DAILYAMT"] = value; }
		}

		public virtual Double HOURLYAMT
		{
			get
			{
				try
				{
					return (Double)currentRow["HOURLYAMT"];
				}
				catch
				{
					return 0;
				}
			}

			set { currentRow["HOURLYAMT"] = value; param[GetParamSyntax() + "HOURLYAMT"] = value; }
		}

		public virtual Double CV_AMT_EE
		{
			get
			{
				try
				{
					return (Double)currentRow["CV_AMT_EE"];
				}
				catch
				{
					return 0;
				}
			}

			set { currentRow["CV_AMT_EE"] = value; param[GetParamSyntax() + "CV_AMT_EE"] = value; }
		}

		/// <summary>
		/// As with the other FIXED columns, the value is kept in the row and param, and the getter
		/// gives 0 when the loaded rows lack the column, for example after LoadByPeriod.
		/// </summary>
		public virtual Double FIXED_CPF_EE
		{
			get
			{
				try
				{
					return (Double)currentRow["FIXED_CPF_EE"];
				}
				catch
				{
					return 0;
				}
			}

			set { currentRow["FIXED_CPF_EE"] = value; param[GetParamSyntax() + "FIXED_CPF_EE"] = value; }
		}

		public virtual Double FIXED_CPF_ER
		{
			get
			{
				try
				{
					return (Double)currentRow["FIXED_CPF_ER"];
				}
				catch
				{
					return 0;
				}
			}

			set { currentRow["FIXED_CPF_ER"] = value; param[GetParamSyntax() + "FIXED_CPF_ER"] = value; }
		}

		public virtual Double FIXED_SDF
		{
			get
			{
				try
				{
					return (Double)currentRow["FIXED_SDF"];
				}
				catch
				{
					return 0;
				}
			}

			set { currentRow["FIXED_SDF"] = value; param[GetParamSyntax() + "FIXED_SDF"] = value; }
		}

		public virtual Double FIXED_FWL
		{
			get
			{
				try
				{
					return (Double)currentRow["FIXED_FWL"];
				}
				catch
				{
					return 0;
				}
			}

			set { currentRow["FIXED_FWL"] = value; param[GetParamSyntax() + "FIXED_FWL"] = value; }
		}

		/// <summary>
		/// Uses the same getter and setter pattern as CV_AMT_EE; the insert and update commands
		/// both send these two values through their param entries.
		/// </summary>
		public virtual Double CV_AMT_ER
		{
			get
			{
				try
				{
					return (Double)currentRow["CV_AMT_ER"];
				}
				catch
				{
					return 0;
				}
			}

			set { currentRow["CV_AMT_ER"] = value; param[GetParamSyntax() + "CV_AMT_ER"] = value; }
		}


	}
}
