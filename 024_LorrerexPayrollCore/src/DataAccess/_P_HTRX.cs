/*
 * Holds rows of the P_HTRX or P_HTRX_TRAX payroll transaction table in one DataSet and exposes the
 * current row through typed properties. Each load method builds a parameterised SELECT, adds a
 * TRIAL_RUN filter chosen by a 'T' flag, fills the shared DataSet and points currentRow at its
 * first row; Rewind and MoveNext then walk the rows. Property setters write both the current
 * DataRow and the param dictionary, and Save turns param into INSERT, UPDATE or DELETE commands
 * for the adapter, while the Delete...Direct methods run their SQL at once. The tablename field
 * picks the table, and several methods overwrite it, so its value carries over to later calls.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Configuration;
using System.Text.RegularExpressions;
using Lorrerex.PayrollCore.Connection;
namespace Lorrerex.PayrollCore.DataAccess
{
	//Class to wrap a P_HTRX record
	public class _P_HTRX : Lorrerex.PayrollCore.Connection.myDBConnect
	{
		// The Data Adapter
		private System.Data.IDbDataAdapter dataAdapter;

		//Transaction object
		private System.Data.IDbTransaction transaction;

		//Connection object
		private System.Data.IDbConnection connection;

		//The Select SQL
		private string SelectSQL = "SELECT * FROM P_HTRX WHERE TRANSTYPE = 'WAGES' AND 1=0";

		//The current row
		private DataRow currentRow = null;

		//The main DataSet
		protected DataSet dataSet = new DataSet();

		//The parameters for all SQL commands
		public Dictionary<string, object> param = new Dictionary<string, object>();

		//The enumerator for the main DataSet
		private System.Collections.IEnumerator enumerator = null;

		//If the process got the value of `ConfigurationManager.AppSettings["TriggerTurboProcess"]` equals `"1"` then `tablename` will be "P_HTRX_TRAX" else it will be equal to "P_HTRX"
		private string tablename = ConfigurationManager.AppSettings["TriggerTurboProcess"] != null && ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1" ? "P_HTRX_TRAX" : "P_HTRX";

		//A switch to use the table "P_HTRX" regardless of the process setting
		public string Is_Import = string.Empty;

		//Column names
		public class ColumnNames
		{
			/// <summary>
			/// Constants give the column names as used in the SQL below; ADJ_BASIC is listed here
			/// but gets its param entry only from InitializeParam or its setter, not from the
			/// constructor.
			/// </summary>
			public const string ID = "ID";
			public const string PERIOD = "PERIOD";
			public const string CYCLE = "CYCLE";
			public const string EMPCODE = "EMPCODE";
			public const string NO = "NO";
			public const string PAYCODE = "PAYCODE";
			public const string SCURR_CODE = "SCURR_CODE";
			public const string AMT_EE = "AMT_EE";
			public const string AMT_ER = "AMT_ER";
			public const string DEPARTMENT = "DEPARTMENT";
			public const string COSTCENTER = "COSTCENTER";
			public const string CATEGORY = "CATEGORY";
			public const string COMPANY = "COMPANY";
			public const string TRANSTYPE = "TRANSTYPE";
			public const string CPFREFERENCE = "CPFREFERENCE";
			public const string CPFTYPE = "CPFTYPE";
			public const string FCURR_CODE = "FCURR_CODE";
			public const string EXCHANGE_RATE = "EXCHANGE_RATE";
			public const string FAMOUNT_ER = "FAMOUNT_ER";
			public const string FAMOUNT_EE = "FAMOUNT_EE";
			public const string FREQUENCY = "FREQUENCY";
			public const string RATE = "RATE";
			public const string FACTOR = "FACTOR";
			public const string OT_TYPE = "OT_TYPE";
			public const string DESCR = "DESCR";
			public const string DAY = "DAY";
			public const string HOUR = "HOUR";
			public const string HOURLYRATE = "HOURLYRATE";
			public const string DAILYRATE = "DAILYRATE";
			public const string DAILYAMT = "DAILYAMT";
			public const string HOURLYAMT = "HOURLYAMT";
			public const string CV_AMT_EE = "CV_AMT_EE";
			public const string CV_AMT_ER = "CV_AMT_ER";
			public const string BATCH_GROUP = "BATCH_GROUP";
			/// <summary>
			/// TRIAL_RUN is the column every load filters on: rows equal to 'T' for a trial
			/// request, and rows with any other value or NULL otherwise.
			/// </summary>
			public const string TRIAL_RUN = "TRIAL_RUN";
			public const string FIXED_CPF_EE = "FIXED_CPF_EE";
			public const string FIXED_CPF_ER = "FIXED_CPF_ER";
			public const string FIXED_FWL = "FIXED_FWL";
			public const string FIXED_SDF = "FIXED_SDF";
			public const string ADJ_BASIC = "ADJ_BASIC";
		}

		/// <summary>
		/// Registers one param entry per column with a null value, keyed by GetParamSyntax() plus
		/// the column name; Dictionary.Add throws on a repeated key, so each name may appear only
		/// once. The nulls stay until InitializeParam or a property setter replaces them, which
		/// matters because the command builders call ToString on several of these entries.
		/// </summary>
		public _P_HTRX()
		{
			//Set up the Parameter
			this.param.Add(GetParamSyntax() + "ID", null);
			this.param.Add(GetParamSyntax() + "PERIOD", null);
			this.param.Add(GetParamSyntax() + "CYCLE", null);
			this.param.Add(GetParamSyntax() + "EMPCODE", null);
			this.param.Add(GetParamSyntax() + "NO", null);
			this.param.Add(GetParamSyntax() + "PAYCODE", null);
			this.param.Add(GetParamSyntax() + "SCURR_CODE", null);
			this.param.Add(GetParamSyntax() + "AMT_EE", null);
			this.param.Add(GetParamSyntax() + "AMT_ER", null);
			this.param.Add(GetParamSyntax() + "DEPARTMENT", null);
			this.param.Add(GetParamSyntax() + "COSTCENTER", null);
			this.param.Add(GetParamSyntax() + "CATEGORY", null);
			this.param.Add(GetParamSyntax() + "COMPANY", null);
			this.param.Add(GetParamSyntax() + "TRANSTYPE", null);
			this.param.Add(GetParamSyntax() + "CPFREFERENCE", null);
			this.param.Add(GetParamSyntax() + "CPFTYPE", null);
			this.param.Add(GetParamSyntax() + "FCURR_CODE", null);
			this.param.Add(GetParamSyntax() + "EXCHANGE_RATE", null);
			this.param.Add(GetParamSyntax() + "FAMOUNT_ER", null);
			this.param.Add(GetParamSyntax() + "FAMOUNT_EE", null);
			this.param.Add(GetParamSyntax() + "FREQUENCY", null);
			this.param.Add(GetParamSyntax() + "RATE", null);
			this.param.Add(GetParamSyntax() + "FACTOR", null);
			this.param.Add(GetParamSyntax() + "OT_TYPE", null);
			this.param.Add(GetParamSyntax() + "DESCR", null);
			this.param.Add(GetParamSyntax() + "DAY", null);
			this.param.Add(GetParamSyntax() + "HOUR", null);
			this.param.Add(GetParamSyntax() + "HOURLYRATE", null);
			this.param.Add(GetParamSyntax() + "DAILYRATE", null);
			this.param.Add(GetParamSyntax() + "DAILYAMT", null);
			this.param.Add(GetParamSyntax() + "HOURLYAMT", null);
			this.param.Add(GetParamSyntax() + "CV_AMT_EE", null);
			this.param.Add(GetParamSyntax() + "CV_AMT_ER", null);
			this.param.Add(GetParamSyntax() + "BATCH_GROUP", null);
			this.param.Add(GetParamSyntax() + "TRIAL_RUN", null);
			this.param.Add(GetParamSyntax() + "FIXED_CPF_EE", null);
			this.param.Add(GetParamSyntax() + "FIXED_CPF_ER", null);
			this.param.Add(GetParamSyntax() + "FIXED_SDF", null);
			this.param.Add(GetParamSyntax() + "FIXED_FWL", null);
		}

		/// <summary>
		/// Chains to the parameterless constructor for the param entries, then keeps the
		/// transaction for GetTransaction; the connection field stays null, so GetConnection falls
		/// back to ActiveConnection.
		/// </summary>
		public _P_HTRX(System.Data.IDbTransaction transaction) : this()
		{
			this.transaction = transaction;
		}
        /// <summary>
        /// With both values supplied, GetConnection returns this connection instead of
        /// ActiveConnection; passing null for the connection gives the same fallback as the other
        /// constructors, and a null transaction leaves commands without one.
        /// </summary>
        public _P_HTRX(System.Data.IDbConnection connection, System.Data.IDbTransaction transaction) : this()
        {
            this.transaction = transaction;
            this.connection = connection;
        }
        #region "Clone"

        //Make a clone of the Query wrapper
        public _P_HTRX Clone()
		{
			// The clone gets a copy of the first row of the first table, not of the row the cursor
			// is on: after MoveNext to the third row the clone still holds row one. Its param is a
			// new dictionary with the same values, its own DataSet is empty and it has no
			// connection or transaction, so setters change only the copied row. Tables[0] or
			// Rows[0] throws when nothing is loaded.
			return new _P_HTRX
			{
				currentRow = this.dataSet.Tables[0].Copy().Rows[0],
				param = new Dictionary<string, object>(this.param)
			};
		}
		#endregion

		/// <summary>
		/// Resets every param entry to a default: 0 for numeric columns, an empty string for text,
		/// and 'F' for ADJ_BASIC. The indexer adds keys that are absent, which is how ADJ_BASIC
		/// first enters param. Save calls this after a successful update, so values set through
		/// properties do not carry over into the next save.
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
			// CV_AMT_EE and CV_AMT_ER default to an empty string rather than 0, so ToString in the
			// command builders yields "" for them until a setter assigns a number.
			param[GetParamSyntax() + "CV_AMT_EE"] = "";
			param[GetParamSyntax() + "CV_AMT_ER"] = "";
			param[GetParamSyntax() + "BATCH_GROUP"] = "";
			param[GetParamSyntax() + "TRIAL_RUN"] = "";
			param[GetParamSyntax() + "FIXED_CPF_EE"] = 0;
			param[GetParamSyntax() + "FIXED_CPF_ER"] = 0;
			param[GetParamSyntax() + "FIXED_SDF"] = 0;
			param[GetParamSyntax() + "FIXED_FWL"] = 0;
			param[GetParamSyntax() + "ADJ_BASIC"] = "F";
		}

		//Add a new row to the DataSet
		public virtual void AddNew()
		{
			//Load the schema if the DataSet is empty
			if (this.dataSet.Tables.Count == 0)
			{
				//Select command for adapter
				System.Data.IDbCommand selectCMD = GetCommand();
				// The command uses the instance's connection and transaction, so the schema read
				// takes part in the caller's transaction when one was given.
				selectCMD.Connection = GetConnection();
				selectCMD.CommandType = System.Data.CommandType.Text;
				// SelectSQL carries the condition 1=0, so Fill returns no rows but still creates
				// the first table with the columns of P_HTRX; the text names P_HTRX even when
				// tablename is P_HTRX_TRAX.
				selectCMD.CommandText = this.SelectSQL;
				selectCMD.Transaction = GetTransaction();

				//Initialize the DataAdapter
				this.dataAdapter = GetAdapter();
				this.dataAdapter.SelectCommand = selectCMD;

				//Fill the DataSet with schema only
				this.dataAdapter.Fill(this.dataSet);
			}

			// When a load ran earlier, Tables[0] already exists and keeps that load's columns, so
			// the new row has only those; a setter for any other column throws ArgumentException
			// from the DataRow indexer. The row enters the Added state, which Save detects to
			// build the INSERT command.
			this.currentRow = this.dataSet.Tables[0].NewRow();
			//Add the row to the DataTable
			this.dataSet.Tables[0].Rows.Add(this.currentRow);
		}

		/// <summary>
		/// Builds the column list shared by most loads so every load returns the same set of
		/// columns.
		/// </summary>
		protected string GetPHTRXQuery()
        {
			// Amount and rate columns such as AMT_EE, RATE, HOURLYRATE and the CV amounts go
			// through DoEncryptDecrypt with true, while keys, codes and FAMOUNT_ER are selected by
			// bracketed name. FIXED_CPF_EE, FIXED_CPF_ER, FIXED_SDF and FIXED_FWL are not in the
			// list, so on rows loaded with it those property getters fall back to 0.
			string PHTRXQuery = @"[ID],[PERIOD] ,[CYCLE] ,[EMPCODE],[NO],[PAYCODE],"+ DoEncryptDecrypt("AMT_EE",true) + @","+ DoEncryptDecrypt("AMT_ER", true) +",[DEPARTMENT] ,[COSTCENTER],[CATEGORY],[COMPANY] " +
				@"
 ,[TRANSTYPE] ,[CPFREFERENCE],[CPFTYPE],[CURR_CODE],[FAMOUNT],"+ DoEncryptDecrypt("RATE", true) + @",[FREQUENCY],[OT_TYPE],[DESCR],[DAY],[HOUR],"+DoEncryptDecrypt("HOURLYRATE",true)+ @"
 ,"+ DoEncryptDecrypt("DAILYRATE", true) + "," + DoEncryptDecrypt("DAILYAMT", true) + "," + DoEncryptDecrypt("HOURLYAMT", true) + @",[SCURR_CODE],[FCURR_CODE],[EXCHANGE_RATE],"
+ DoEncryptDecrypt("FAMOUNT_EE", true) + ",[FAMOUNT_ER]," + DoEncryptDecrypt("CV_AMT_EE", true) + "," + DoEncryptDecrypt("CV_AMT_ER", true) + @"
 ,[BASE_EXCHANGE_RATE],[FACTOR],[BATCH_GROUP],[TRIAL_RUN],[SPLIT_AMT],[SECTION],[DIVISION],[CLASSIFICATION_CODE],[ADJ_BASIC]";
			return PHTRXQuery;
		}

		//Adds one parameter per value and returns the parameter names for an IN list
		private string BindInList(Dictionary<string, object> param, string prefix, IEnumerable<string> values)
		{
			// For prefix PAYCODEIN and values A and B this adds keys GetParamSyntax()+"PAYCODEIN0"
			// and +"PAYCODEIN1" holding A and B and returns the two names joined by a comma, ready
			// to sit inside IN (...). Dictionary.Add throws on a duplicate key, so the prefix must
			// not produce a name already in the dictionary.
			List<string> names = new List<string>();
			int i = 0;
			foreach (string value in values)
			{
				// The suffix counts from 0 in each call, so a name depends only on the value's
				// position in the sequence.
				string name = GetParamSyntax() + prefix + i++;
				param.Add(name, value);
				names.Add(name);
			}
			// An empty sequence returns an empty string; the callers pass split strings, and
			// splitting any string yields at least one part, so they always get one or more names.
			return string.Join(",", names);
		}

		//Splits a comma separated list of quoted values into the plain values
		private static List<string> SplitQuotedList(string list)
		{
			List<string> values = new List<string>();
			// A null list is treated as empty, and splitting the empty string gives one empty
			// part, so the result always holds at least one entry.
			foreach (string part in (list ?? string.Empty).Split(','))
			{
				string value = part.Trim();
				// Only a part wrapped in single quotes at both ends is unwrapped, and doubled
				// quotes inside become one: "'A', 'B''C' ,D" gives A, B'C and D. Splitting on
				// commas happens before unquoting, so a comma inside quotes still splits the
				// value.
				if (value.Length >= 2 && value[0] == '\'' && value[value.Length - 1] == '\'')
					value = value.Substring(1, value.Length - 2).Replace("''", "'");
				values.Add(value);
			}
			return values;
		}

		//Accepts only an ORDER BY clause made of column names and sort directions
		private static string CheckOrderBy(string orderBy)
		{
			// Null, empty or blank input passes unchanged and adds nothing to the SQL. Otherwise
			// the text must be ORDER BY followed by one or more comma-separated names of word
			// characters, dots and brackets, each with an optional ASC or DESC in any case; "order
			// by EMPCODE desc, [PERIOD]" passes, while a semicolon, quote, parenthesis or
			// expression is rejected with ArgumentException naming ORDERBY.
			if (!string.IsNullOrWhiteSpace(orderBy) && !Regex.IsMatch(orderBy, @"^\s*ORDER\s+BY\s+[\w\.\[\]]+(\s+(ASC|DESC))?(\s*,\s*[\w\.\[\]]+(\s+(ASC|DESC))?)*\s*$", RegexOptions.IgnoreCase))
				throw new ArgumentException("Invalid sort clause.", "ORDERBY");
			return orderBy;
		}

		//Load all records
		public virtual bool LoadAll(char TRIAL)
		{
			bool returnValue = false;
			// TRIAL 'T' selects only trial-run rows; any other character selects rows whose
			// TRIAL_RUN is not 'T' or is NULL, the IS NULL test being needed because <> is not
			// true for NULL. Both queries are limited to TRANSTYPE 'WAGES'.
			this.dataAdapter = TRIAL == 'T' ? GetAdapter("SELECT " + this.GetPHTRXQuery() + " FROM "+ tablename + " WHERE TRANSTYPE = 'WAGES' AND TRIAL_RUN ='T';", this.GetConnectString) : GetAdapter("SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE TRANSTYPE = 'WAGES' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);", this.GetConnectString);
			// The adapter is built from the connect string, but its connection and transaction are
			// then replaced so the select runs on the same connection and transaction as the rest
			// of the instance.
			this.dataAdapter.SelectCommand.Transaction = GetTransaction();
			this.dataAdapter.SelectCommand.Connection = GetConnection();
			// Fill adds rows to the existing first table when there is one, so rows of earlier
			// loads stay unless ClearDataSet ran before.
			this.dataAdapter.Fill(this.dataSet);

			// Rows.Count includes rows from earlier loads, so true can come from rows this query
			// did not return.
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				//Set the first row as the current row
				this.currentRow = this.dataSet.Tables[0].Rows[0];
				returnValue = true;
			}
			// Rewind points currentRow at the first row of the DefaultView and prepares the
			// enumerator, so MoveNext can walk the remaining rows straight away.
			this.Rewind();
			return returnValue;
		}

		//Load all records
		public virtual bool LoadAll(string ORDERBY, char TRIAL)
		{
			bool returnValue = false;
			// The sort text is checked before concatenation because it enters the SQL as text
			// rather than as a parameter.
			ORDERBY = CheckOrderBy(ORDERBY);
			if (TRIAL == 'T')
				this.dataAdapter = GetAdapter("SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE TRANSTYPE = 'WAGES' AND TRIAL_RUN='T' " + ORDERBY + ";", this.GetConnectString);
			else
				this.dataAdapter = GetAdapter("SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE TRANSTYPE = 'WAGES' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL)" + ORDERBY + ";", this.GetConnectString);

			this.dataAdapter.SelectCommand.Transaction = GetTransaction();
			this.dataAdapter.SelectCommand.Connection = GetConnection();
			this.dataAdapter.Fill(this.dataSet);
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				this.currentRow = this.dataSet.Tables[0].Rows[0];
				returnValue = true;
			}
			this.Rewind();
			return returnValue;
		}

		//Load the row specified in the argument
		public virtual bool LoadByKey(int ID, char TRIAL)
		{
			bool returnValue = false;
			// A local dictionary is used, so the lookup leaves the instance's param entries
			// untouched.
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "ID", ID);

			//Select command for adapter
			System.Data.IDbCommand selectCMD = CreateParameters(param);
			selectCMD.Connection = GetConnection();
			selectCMD.CommandType = System.Data.CommandType.Text;
			// Looks up by ID alone with no TRANSTYPE condition, so a row of any transaction type
			// can match.
			if (TRIAL == 'T')
				selectCMD.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE ID = " + GetParamSyntax() + "ID AND TRIAL_RUN='T';";
			else
				selectCMD.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE ID = " + GetParamSyntax() + "ID AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";
			selectCMD.Transaction = GetTransaction();

			//Initialize the DataAdapter
			this.dataAdapter = GetAdapter();
			this.dataAdapter.SelectCommand = selectCMD;

			//Fill the DataSet
			this.dataAdapter.Fill(this.dataSet);

			// Rows[0] is the first row of the whole table, which is an earlier load's row when the
			// DataSet was not cleared; the method then returns true even if this query matched
			// nothing.
			if (dataSet.Tables[0].Rows.Count > 0)

			{
				//Set the first row as the current row
				this.currentRow = this.dataSet.Tables[0].Rows[0];
				returnValue = true;
			}
			// Unlike LoadAll this does not call Rewind, so MoveNext works only after an explicit
			// Rewind.
			return returnValue;
		}

		//Load the row specified in the argument
		public virtual bool LoadByKey(String PERIOD, String EMPCODE,char TRIAL)
		{
			bool returnValue = false;
			Dictionary<string, object> param = new Dictionary<string, object>();
			// Keys are trimmed before binding; Trim on a null argument throws
			// NullReferenceException before any SQL runs.
			param.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
			param.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim());

			//Select command for adapter
			System.Data.IDbCommand selectCMD = CreateParameters(param);
			selectCMD.Connection = GetConnection();
			selectCMD.CommandType = System.Data.CommandType.Text;
			// Matches WAGES rows for the period and employee across every cycle.
			if (TRIAL == 'T')
				selectCMD.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE = 'WAGES' AND TRIAL_RUN='T';";
			else
				selectCMD.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE = 'WAGES' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";
			selectCMD.Transaction = GetTransaction();

			//Initialize the DataAdapter
			this.dataAdapter = GetAdapter();
			this.dataAdapter.SelectCommand = selectCMD;

			//Fill the DataSet
			this.dataAdapter.Fill(this.dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)

			{
				//Set the first row as the current row
				this.currentRow = this.dataSet.Tables[0].Rows[0];
				returnValue = true;
			}
			param.Clear();
			return returnValue;
		}

		//Load the row specified in the argument
		public virtual bool LoadByKeyAllCycleExceptEnd(string PERIOD, string EMPCODE, char TRIAL)
		{
			bool returnValue = false;
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
			param.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim());

			//Select command for adapter
			System.Data.IDbCommand selectCMD = CreateParameters(param);
			selectCMD.Connection = GetConnection();
			selectCMD.CommandType = System.Data.CommandType.Text;
			// Keeps every cycle except 'E' for the period and employee, with no TRANSTYPE filter;
			// rows whose CYCLE is NULL drop out too, because CYCLE <> 'E' is not true for NULL.
			if (TRIAL == 'T')
				selectCMD.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND CYCLE <> 'E' AND TRIAL_RUN='T';";
			else
				selectCMD.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND CYCLE <> 'E' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";
			selectCMD.Transaction = GetTransaction();

			//Initialize the DataAdapter
			this.dataAdapter = GetAdapter();
			this.dataAdapter.SelectCommand = selectCMD;

			//Fill the DataSet
			this.dataAdapter.Fill(this.dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)

			{
				//Set the first row as the current row
				this.currentRow = this.dataSet.Tables[0].Rows[0];
				returnValue = true;
			}
			param.Clear();
			return returnValue;
		}

		//Load the row specified in the argument
		public virtual bool LoadByKeyEnd(string PERIOD, string EMPCODE, char TRIAL)
		{
			bool returnValue = false;
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
			param.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim());

			//Select command for adapter
			System.Data.IDbCommand selectCMD = CreateParameters(param);
			selectCMD.Connection = GetConnection();
			selectCMD.CommandType = System.Data.CommandType.Text;
			// The counterpart of LoadByKeyAllCycleExceptEnd: only rows of cycle 'E', again of any
			// transaction type.
			if (TRIAL == 'T')
				selectCMD.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND CYCLE = 'E' AND TRIAL_RUN='T';";
			else
				selectCMD.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND CYCLE = 'E' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";
			selectCMD.Transaction = GetTransaction();

			//Initialize the DataAdapter
			this.dataAdapter = GetAdapter();
			this.dataAdapter.SelectCommand = selectCMD;

			//Fill the DataSet
			this.dataAdapter.Fill(this.dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)

			{
				//Set the first row as the current row
				this.currentRow = this.dataSet.Tables[0].Rows[0];
				returnValue = true;
			}
			param.Clear();
			return returnValue;
		}

		//Load all record with the PERIOD and the EMPCODE as argument
		public virtual bool LoadByPeriodAndEmpCode(string PERIOD, string EMPCODE, char TRIAL)
		{
			bool returnValue = false;
			Dictionary<string, object> paramCMD = new Dictionary<string, object>();
			paramCMD.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
			paramCMD.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim());

			//Select command for adapter
			System.Data.IDbCommand selectCMD = CreateParameters(paramCMD);
			selectCMD.Connection = GetConnection();
			selectCMD.CommandType = System.Data.CommandType.Text;
			// This overload reads ALLOW rows rather than WAGES, across all cycles of the period.
			if(TRIAL == 'T')
				selectCMD.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRIAL_RUN='T' AND TRANSTYPE ='ALLOW';";
			else
				selectCMD.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL) AND TRANSTYPE ='ALLOW';";
			selectCMD.Transaction = GetTransaction();

			//Initialize the DataAdapter
			this.dataAdapter = GetAdapter();
			this.dataAdapter.SelectCommand = selectCMD;

			//Fill the DataSet
			this.dataAdapter.Fill(this.dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)

			{
				//Set the first row as the current row
				this.currentRow = this.dataSet.Tables[0].Rows[0];
				returnValue = true;
			}
			paramCMD.Clear();
			return returnValue;
		}

		//Load all record with the PERIOD and the EMPCODE as argument
		public virtual bool LoadByPeriodAndEmpCode(string FROMPERIOD, string TOPERIOD, string EMPCODE, char TRIAL)
		{
			bool returnValue = false;
			Dictionary<string, object> param = new Dictionary<string, object>();
			// FPERIOD and TPERIOD are separate names so both range bounds can be bound in one
			// command.
			param.Add(GetParamSyntax() + "FPERIOD", FROMPERIOD.Trim());
			param.Add(GetParamSyntax() + "TPERIOD", TOPERIOD.Trim());
			param.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim());

			//Select command for adapter
			System.Data.IDbCommand selectCMD = CreateParameters(param);
			selectCMD.Connection = GetConnection();
			selectCMD.CommandType = System.Data.CommandType.Text;
			// BETWEEN is inclusive at both ends and compares by the column's type. Rows are kept
			// only when the DoSumDecrypt expression for AMT_EE or for AMT_ER is non-zero, and
			// PERIOD ascending order means a Rewind then MoveNext visits periods in order.
			if (TRIAL == 'T')
				selectCMD.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD BETWEEN " + GetParamSyntax() + "FPERIOD AND " + GetParamSyntax() + "TPERIOD AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND ("+DoSumDecrypt("AMT_EE")+" <> 0 OR "+ DoSumDecrypt("AMT_ER") + " <> 0) AND TRIAL_RUN='T'  ORDER BY PERIOD ASC;";
			else
				selectCMD.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD BETWEEN " + GetParamSyntax() + "FPERIOD AND " + GetParamSyntax() + "TPERIOD AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND  ("+ DoSumDecrypt("AMT_EE") + " <> 0 OR "+DoSumDecrypt("AMT_ER")+" <> 0) AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL)  ORDER BY PERIOD ASC;";
			selectCMD.Transaction = GetTransaction();

			//Initialize the DataAdapter
			this.dataAdapter = GetAdapter();
			this.dataAdapter.SelectCommand = selectCMD;

			//Fill the DataSet
			this.dataAdapter.Fill(this.dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)

			{
				//Set the first row as the current row
				this.currentRow = this.dataSet.Tables[0].Rows[0];
				returnValue = true;
			}
			param.Clear();
			return returnValue;
		}

		//Load all record with the PERIOD and the EMPCODE as argument
		public virtual bool LoadBasicByPeriodAndEmpCode(string FROMPERIOD, string TOPERIOD, string EMPCODE, char TRIAL)
		{
			bool returnValue = false;
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "FPERIOD", FROMPERIOD.Trim());
			param.Add(GetParamSyntax() + "TPERIOD", TOPERIOD.Trim());
			param.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim());

			//Select command for adapter
			System.Data.IDbCommand selectCMD = CreateParameters(param);
			selectCMD.Connection = GetConnection();
			selectCMD.CommandType = System.Data.CommandType.Text;
			// Same period range and ordering as the range overload of LoadByPeriodAndEmpCode, but
			// limited to PAYCODE 'BASIC', with no zero-amount test and no TRANSTYPE condition.
			if (TRIAL == 'T')
				selectCMD.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD BETWEEN " + GetParamSyntax() + "FPERIOD AND " + GetParamSyntax() + "TPERIOD AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = 'BASIC'  AND TRIAL_RUN='T'  ORDER BY PERIOD ASC;";
			else
				selectCMD.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD BETWEEN " + GetParamSyntax() + "FPERIOD AND " + GetParamSyntax() + "TPERIOD AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = 'BASIC' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL)  ORDER BY PERIOD ASC;";
			selectCMD.Transaction = GetTransaction();

			//Initialize the DataAdapter
			this.dataAdapter = GetAdapter();
			this.dataAdapter.SelectCommand = selectCMD;

			//Fill the DataSet
			this.dataAdapter.Fill(this.dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)

			{
				//Set the first row as the current row
				this.currentRow = this.dataSet.Tables[0].Rows[0];
				returnValue = true;
			}
			param.Clear();
			return returnValue;
		}

		/// <summary>
		/// Returns the batch groups the employee has in the period and cycle. Grouping by
		/// BATCH_GROUP makes MAX return each group's own value, so there is one row per distinct
		/// non-empty group: rows in B1, B1 and B2 yield two rows, B1 and B2, in no fixed order.
		/// Only BATCH_GROUP is selected, so other getters on these rows return their defaults.
		/// </summary>
		public virtual bool LoadByBatch(String PERIOD, String CYCLE, string EMPCODE, char TRIAL)
		{
			bool returnValue = false;
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim());
			param.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
			param.Add(GetParamSyntax() + "CYCLE", CYCLE.Trim());

			//Select command for adapter
			System.Data.IDbCommand selectCMD = CreateParameters(param);
			selectCMD.Connection = GetConnection();
			selectCMD.CommandType = System.Data.CommandType.Text;
			if (TRIAL == 'T')
				selectCMD.CommandText = "SELECT MAX(BATCH_GROUP) AS BATCH_GROUP FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND BATCH_GROUP IS NOT NULL AND BATCH_GROUP <> '' AND TRIAL_RUN='T' GROUP BY BATCH_GROUP;";
			else
				selectCMD.CommandText = "SELECT MAX(BATCH_GROUP) AS BATCH_GROUP FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND BATCH_GROUP IS NOT NULL AND BATCH_GROUP <> '' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL) GROUP BY BATCH_GROUP;";
			selectCMD.Transaction = GetTransaction();

			//Initialize the DataAdapter
			this.dataAdapter = GetAdapter();
			this.dataAdapter.SelectCommand = selectCMD;

			//Fill the DataSet
			this.dataAdapter.Fill(this.dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)

			{
				//Set the first row as the current row
				this.currentRow = this.dataSet.Tables[0].Rows[0];
				returnValue = true;
			}
			param.Clear();
			return returnValue;
		}

		//Load all record with the PERIOD and the EMPCODE as argument
		public virtual bool LoadByBatch(String PERIOD, String CYCLE, String BATCH_GROUP, string EMPCODE)
		{
			bool returnValue = false;
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim());
			param.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
			param.Add(GetParamSyntax() + "CYCLE", CYCLE.Trim());
			param.Add(GetParamSyntax() + "BATCH_GROUP", BATCH_GROUP.Trim());

			//Select command for adapter
			System.Data.IDbCommand selectCMD = CreateParameters(param);
			selectCMD.Connection = GetConnection();
			selectCMD.CommandType = System.Data.CommandType.Text;
			// Chosen over the char overload when all four arguments are strings. Returns the
			// employee's code when the employee has rows in the same period and cycle under a
			// non-empty BATCH_GROUP other than the given one; there is no TRIAL_RUN condition.
			selectCMD.CommandText = "SELECT EMPCODE FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND BATCH_GROUP <> " + GetParamSyntax() + "BATCH_GROUP AND BATCH_GROUP <> '' AND BATCH_GROUP IS NOT NULL AND EMPCODE = " + GetParamSyntax() + "EMPCODE GROUP BY EMPCODE;";
			selectCMD.Transaction = GetTransaction();

			//Initialize the DataAdapter
			this.dataAdapter = GetAdapter();
			this.dataAdapter.SelectCommand = selectCMD;

			//Fill the DataSet
			this.dataAdapter.Fill(this.dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)

			{
				//Set the first row as the current row
				this.currentRow = this.dataSet.Tables[0].Rows[0];
				returnValue = true;
			}
			param.Clear();
			return returnValue;
		}

		//Load all record with the PERIOD and the EMPCODE as argument
		public virtual bool LoadByBatch(String PERIOD, String CYCLE, String BATCH_GROUP, string EMPCODE, char TRIAL)
		{
			bool returnValue = false;
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim());
			param.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
			param.Add(GetParamSyntax() + "CYCLE", CYCLE.Trim());
			param.Add(GetParamSyntax() + "BATCH_GROUP", BATCH_GROUP.Trim());

			//Select command for adapter
			System.Data.IDbCommand selectCMD = CreateParameters(param);
			selectCMD.Connection = GetConnection();
			selectCMD.CommandType = System.Data.CommandType.Text;
			// The same test as the four-string overload, narrowed by the TRIAL_RUN filter;
			// grouping by EMPCODE returns at most one row.
			if(TRIAL == 'T')
				selectCMD.CommandText = "SELECT EMPCODE FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND BATCH_GROUP <> " + GetParamSyntax() + "BATCH_GROUP AND BATCH_GROUP <> '' AND BATCH_GROUP IS NOT NULL AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRIAL_RUN='T' GROUP BY EMPCODE;";
			else
				selectCMD.CommandText = "SELECT EMPCODE FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND BATCH_GROUP <> " + GetParamSyntax() + "BATCH_GROUP AND BATCH_GROUP <> '' AND BATCH_GROUP IS NOT NULL AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL) GROUP BY EMPCODE;";
			selectCMD.Transaction = GetTransaction();

			//Initialize the DataAdapter
			this.dataAdapter = GetAdapter();
			this.dataAdapter.SelectCommand = selectCMD;

			//Fill the DataSet
			this.dataAdapter.Fill(this.dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)

			{
				//Set the first row as the current row
				this.currentRow = this.dataSet.Tables[0].Rows[0];
				returnValue = true;
			}
			param.Clear();
			return returnValue;
		}

		//Load the row specified in the argument
		public virtual bool LoadByKey(String PERIOD, String CYCLE, string EMPCODE, char TRIAL)
		{
			bool returnValue = false;
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
			param.Add(GetParamSyntax() + "CYCLE", CYCLE.Trim());
			param.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim());

			//Select command for adapter
			System.Data.IDbCommand selectCMD = CreateParameters(param);
			selectCMD.Connection = GetConnection();
			selectCMD.CommandType = System.Data.CommandType.Text;
			// Narrows the WAGES rows to one cycle; the overload with PAYCODE narrows further to
			// one pay code.
			if (TRIAL == 'T')
				selectCMD.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE = 'WAGES' AND TRIAL_RUN='T';";
			else
				selectCMD.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE = 'WAGES' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";
			selectCMD.Transaction = GetTransaction();

			//Initialize the DataAdapter
			this.dataAdapter = GetAdapter();
			this.dataAdapter.SelectCommand = selectCMD;

			//Fill the DataSet
			this.dataAdapter.Fill(this.dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)

			{
				//Set the first row as the current row
				this.currentRow = this.dataSet.Tables[0].Rows[0];
				returnValue = true;
			}
			param.Clear();
			return returnValue;
		}

		//Load the row specified in the argument
		public virtual bool LoadByKey(String PERIOD, String CYCLE, String EMPCODE, String PAYCODE, char TRIAL)
		{
			bool returnValue = false;
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
			param.Add(GetParamSyntax() + "CYCLE", CYCLE.Trim());
			param.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim());
			param.Add(GetParamSyntax() + "PAYCODE", PAYCODE.Trim());

			//Select command for adapter
			System.Data.IDbCommand selectCMD = CreateParameters(param);
			selectCMD.Connection = GetConnection();
			selectCMD.CommandType = System.Data.CommandType.Text;
			// Every match is loaded, and currentRow is the first in table order when several rows
			// share period, cycle, employee and pay code.
			if (TRIAL == 'T')
				selectCMD.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND TRANSTYPE = 'WAGES' AND TRIAL_RUN='T';";
			else
				selectCMD.CommandText = "SELECT " + this.GetPHTRXQuery() + "  FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND TRANSTYPE = 'WAGES' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";
			selectCMD.Transaction = GetTransaction();

			//Initialize the DataAdapter
			this.dataAdapter = GetAdapter();
			this.dataAdapter.SelectCommand = selectCMD;

			//Fill the DataSet
			this.dataAdapter.Fill(this.dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)

			{
				//Set the first row as the current row
				this.currentRow = this.dataSet.Tables[0].Rows[0];
				returnValue = true;
			}
			param.Clear();
			return returnValue;
		}

		//Load the row specified in the argument
		public virtual bool LoadByKeyPayCodeIn(String PERIOD, String CYCLE, String EMPCODE, String PayCodeIn, char TRIAL)
		{
			bool returnValue = false;
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
			param.Add(GetParamSyntax() + "CYCLE", CYCLE.Trim());
			param.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim());
			// PayCodeIn is a quoted comma list such as 'BASIC','OT'; each value gets its own
			// parameter, PAYCODEIN0, PAYCODEIN1 and so on, so the values are never written into
			// the SQL text.
			string payCodeList = BindInList(param, "PAYCODEIN", SplitQuotedList(PayCodeIn));

			//Select command for adapter
			System.Data.IDbCommand selectCMD = CreateParameters(param);
			selectCMD.Connection = GetConnection();
			selectCMD.CommandType = System.Data.CommandType.Text;
			if (TRIAL == 'T')
				selectCMD.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE IN ("+payCodeList+") AND TRANSTYPE = 'WAGES' AND TRIAL_RUN='T';";
			else
				selectCMD.CommandText = "SELECT " + this.GetPHTRXQuery() + "  FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE IN ("+payCodeList+") AND TRANSTYPE = 'WAGES' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";
			selectCMD.Transaction = GetTransaction();

			//Initialize the DataAdapter
			this.dataAdapter = GetAdapter();
			this.dataAdapter.SelectCommand = selectCMD;

			//Fill the DataSet
			this.dataAdapter.Fill(this.dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)

			{
				//Set the first row as the current row
				this.currentRow = this.dataSet.Tables[0].Rows[0];
				returnValue = true;
			}
			param.Clear();
			return returnValue;
		}


		//Load the row specified in the argument
		public virtual bool LoadByKey(String PERIOD, String CYCLE, String EMPCODE, string PAYCODE, char TRIAL, bool IS_PROCESS)
		{
			// Sets tablename from IS_PROCESS and leaves it set, so later calls on this instance
			// that do not choose the table themselves also use this choice.
			if (IS_PROCESS)
				tablename = "P_HTRX_TRAX";
			else
				tablename = "P_HTRX";
			return LoadByKey(PERIOD, CYCLE, EMPCODE, PAYCODE, TRIAL);
		}

		//Load the row specified in the argument
		public virtual bool LoadByKey(String PERIOD, String CYCLE, String EMPCODE, string PAYCODE, string TRANSTYPE, char TRIAL)
		{
			// Is_Import "T" forces P_HTRX over the TriggerTurboProcess setting; otherwise a
			// setting of "1" selects P_HTRX_TRAX. The result is stored in tablename and also
			// affects later methods that read the field without choosing again.
			if (Is_Import == "T")
				tablename = "P_HTRX";
			else if (ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1")
				tablename = "P_HTRX_TRAX";
			else
				tablename = "P_HTRX";
			bool returnValue = false;
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
			param.Add(GetParamSyntax() + "CYCLE", CYCLE.Trim());
			param.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim());
			param.Add(GetParamSyntax() + "PAYCODE", PAYCODE.Trim());
			param.Add(GetParamSyntax() + "TRANSTYPE", TRANSTYPE.Trim());

			//Select command for adapter
			System.Data.IDbCommand selectCMD = CreateParameters(param);
			selectCMD.Connection = GetConnection();
			selectCMD.CommandType = System.Data.CommandType.Text;

			// TRANSTYPE comes from the caller here instead of being fixed to WAGES.
			if (TRIAL == 'T')
				selectCMD.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND TRANSTYPE = " + GetParamSyntax() + "TRANSTYPE AND TRIAL_RUN='T';";
			else
				selectCMD.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND TRANSTYPE = " + GetParamSyntax() + "TRANSTYPE AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";

			selectCMD.Transaction = GetTransaction();

			//Initialize the DataAdapter
			this.dataAdapter = GetAdapter();
			this.dataAdapter.SelectCommand = selectCMD;

			//Fill the DataSet
			this.dataAdapter.Fill(this.dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)

			{
				//Set the first row as the current row
				this.currentRow = this.dataSet.Tables[0].Rows[0];
				returnValue = true;
			}
			param.Clear();
			return returnValue;
		}

		public virtual bool LoadByKeyStartWithBonusp(String PERIOD, String CYCLE, String EMPCODE, string PAYCODE, string TRANSTYPE, char TRIAL)
		{
			// Same table choice as the TRANSTYPE overload of LoadByKey.
			if (Is_Import == "T")
				tablename = "P_HTRX";
			else if (ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1")
				tablename = "P_HTRX_TRAX";
			else
				tablename = "P_HTRX";
			bool returnValue = false;
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
			param.Add(GetParamSyntax() + "CYCLE", CYCLE.Trim());
			param.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim());
			// PAYCODE is not trimmed and feeds a LIKE comparison, so % and _ in it act as
			// wildcards as given; a null PAYCODE becomes an empty pattern, which matches only
			// empty pay codes.
			param.Add(GetParamSyntax() + "PAYCODE", PAYCODE ?? string.Empty);
			param.Add(GetParamSyntax() + "TRANSTYPE", TRANSTYPE.Trim());

			//Select command for adapter
			System.Data.IDbCommand selectCMD = CreateParameters(param);
			selectCMD.Connection = GetConnection();
			selectCMD.CommandType = System.Data.CommandType.Text;

			if (TRIAL == 'T')
				selectCMD.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE LIKE " + GetParamSyntax() + "PAYCODE AND TRANSTYPE = " + GetParamSyntax() + "TRANSTYPE AND TRIAL_RUN='T';";
			else
				selectCMD.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE LIKE " + GetParamSyntax() + "PAYCODE AND TRANSTYPE = " + GetParamSyntax() + "TRANSTYPE AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";

			selectCMD.Transaction = GetTransaction();

			//Initialize the DataAdapter
			this.dataAdapter = GetAdapter();
			this.dataAdapter.SelectCommand = selectCMD;

			//Fill the DataSet
			this.dataAdapter.Fill(this.dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)

			{
				//Set the first row as the current row
				this.currentRow = this.dataSet.Tables[0].Rows[0];
				returnValue = true;
			}
			param.Clear();
			return returnValue;
		}

		public virtual bool LoadByKeySplitAmount(String PERIOD, String CYCLE, String EMPCODE, string TRANSTYPE, String SplitAmount, char TRIAL)
		{
			// Same table choice as the TRANSTYPE overload of LoadByKey.
			if (Is_Import == "T")
				tablename = "P_HTRX";
			else if (ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1")
				tablename = "P_HTRX_TRAX";
			else
				tablename = "P_HTRX";
			bool returnValue = false;
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
			param.Add(GetParamSyntax() + "CYCLE", CYCLE.Trim());
			param.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim());
			param.Add(GetParamSyntax() + "PAYCODE", PAYCODE.Trim());
			param.Add(GetParamSyntax() + "TRANSTYPE", TRANSTYPE.Trim());

			//Select command for adapter
			System.Data.IDbCommand selectCMD = CreateParameters(param);
			selectCMD.Connection = GetConnection();
			selectCMD.CommandType = System.Data.CommandType.Text;

			// Sums the DoSumDecrypt expressions for AMT_EE and FAMOUNT_EE over rows flagged
			// SPLIT_AMT 'T', one row per SCURR_CODE; with two currencies there are two rows, each
			// holding its own totals under the names AMT_EE and FAMOUNT_EE.
			if (TRIAL == 'T')
				selectCMD.CommandText = "SELECT SUM("+ DoSumDecrypt("AMT_EE") + ")AMT_EE,SUM(" + DoSumDecrypt("FAMOUNT_EE") + ")FAMOUNT_EE,SCURR_CODE FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE  AND TRANSTYPE = " + GetParamSyntax() + "TRANSTYPE AND SPLIT_AMT = 'T' AND TRIAL_RUN='T'  GROUP BY SCURR_CODE;";
			else
				selectCMD.CommandText = "SELECT  SUM(" + DoSumDecrypt("AMT_EE") + ")AMT_EE,SUM(" + DoSumDecrypt("FAMOUNT_EE") + ")FAMOUNT_EE,SCURR_CODE FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE  AND TRANSTYPE = " + GetParamSyntax() + "TRANSTYPE AND SPLIT_AMT = 'T' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL)  GROUP BY SCURR_CODE;";

			selectCMD.Transaction = GetTransaction();

			//Initialize the DataAdapter
			this.dataAdapter = GetAdapter();
			this.dataAdapter.SelectCommand = selectCMD;

			//Fill the DataSet
			this.dataAdapter.Fill(this.dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)

			{
				//Set the first row as the current row
				this.currentRow = this.dataSet.Tables[0].Rows[0];
				returnValue = true;
			}
			param.Clear();
			return returnValue;
		}



		//Load the row specified in the argument
		public virtual bool LoadByKey(String PERIOD, String CYCLE, String EMPCODE, String PAYCODE, string TRANSTYPE, char TRIAL, int NO)
		{
			// Same table choice as the TRANSTYPE overload of LoadByKey.
			if (Is_Import == "T")
				tablename = "P_HTRX";
			else if (ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1")
				tablename = "P_HTRX_TRAX";
			else
				tablename = "P_HTRX";
			bool returnValue = false;
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
			param.Add(GetParamSyntax() + "CYCLE", CYCLE.Trim());
			param.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim());
			param.Add(GetParamSyntax() + "PAYCODE", PAYCODE.Trim());
			param.Add(GetParamSyntax() + "TRANSTYPE", TRANSTYPE.Trim());
			param.Add(GetParamSyntax() + "no", NO);

			//Select command for adapter
			System.Data.IDbCommand selectCMD = CreateParameters(param);
			selectCMD.Connection = GetConnection();
			selectCMD.CommandType = System.Data.CommandType.Text;

			// Adds NO to the key so a single numbered row of the pay code and transaction type is
			// selected.
			if (TRIAL == 'T')
				selectCMD.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND TRANSTYPE = " + GetParamSyntax() + "TRANSTYPE AND NO = " + GetParamSyntax() + "NO AND TRIAL_RUN='T';";
			else
				selectCMD.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND TRANSTYPE = " + GetParamSyntax() + "TRANSTYPE AND NO = " + GetParamSyntax() + "NO AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";

			selectCMD.Transaction = GetTransaction();

			//Initialize the DataAdapter
			this.dataAdapter = GetAdapter();
			this.dataAdapter.SelectCommand = selectCMD;

			//Fill the DataSet
			this.dataAdapter.Fill(this.dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)

			{
				//Set the first row as the current row
				this.currentRow = this.dataSet.Tables[0].Rows[0];
				returnValue = true;
			}
			param.Clear();
			return returnValue;
		}

		//Load the row specified in the argument
		public virtual bool LoadByKey2(String PERIOD, String EMPCODE, String PAYCODE, char TRIAL)
		{
			bool returnValue = false;
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
			param.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim());
			param.Add(GetParamSyntax() + "PAYCODE", PAYCODE.Trim());

			//Select command for adapter
			System.Data.IDbCommand selectCMD = CreateParameters(param);
			selectCMD.Connection = GetConnection();
			selectCMD.CommandType = System.Data.CommandType.Text;
			// Period, employee and pay code for WAGES rows of every cycle; the LoadByKey overloads
			// with CYCLE limit the result to one cycle.
			if (TRIAL == 'T')
				selectCMD.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND TRANSTYPE = 'WAGES' AND TRIAL_RUN='T';";
			else
				selectCMD.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND TRANSTYPE = 'WAGES' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";
			selectCMD.Transaction = GetTransaction();

			//Initialize the DataAdapter
			this.dataAdapter = GetAdapter();
			this.dataAdapter.SelectCommand = selectCMD;

			//Fill the DataSet
			this.dataAdapter.Fill(this.dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)

			{
				//Set the first row as the current row
				this.currentRow = this.dataSet.Tables[0].Rows[0];
				returnValue = true;
			}
			param.Clear();
			return returnValue;
		}

		/// <summary>
		/// Values are bound exactly as passed, without Trim, so surrounding spaces take part in the
		/// comparison; no TRANSTYPE condition is applied.
		/// </summary>
		public virtual bool LoadByKeyChangeFund(String EMP_NO, String PERIOD, String CYCLE, char TRIAL, string PAYCODE)
		{
			bool returnValue = false;
			Dictionary<string, object> param = new Dictionary<string, object>();
			
			param.Add(GetParamSyntax() + "EMPCODE", EMP_NO);
			param.Add(GetParamSyntax() + "PERIOD", PERIOD);
			param.Add(GetParamSyntax() + "CYCLE", CYCLE);
			param.Add(GetParamSyntax() + "PAYCODE", PAYCODE);

			//Select command for adapter
			System.Data.IDbCommand selectCMD = CreateParameters(param);
			selectCMD.Connection = GetConnection();
			selectCMD.CommandType = System.Data.CommandType.Text;
			if (TRIAL == 'T')
				selectCMD.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE EMPCODE = " + GetParamSyntax() + "EMPCODE AND PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND TRIAL_RUN='T';";
			else
				selectCMD.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE EMPCODE = " + GetParamSyntax() + "EMPCODE AND PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";
			selectCMD.Transaction = GetTransaction();

			//Initialize the DataAdapter
			this.dataAdapter = GetAdapter();
			this.dataAdapter.SelectCommand = selectCMD;

			//Fill the DataSet
			this.dataAdapter.Fill(this.dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)

			{
				//Set the first row as the current row
				this.currentRow = this.dataSet.Tables[0].Rows[0];
				returnValue = true;
			}
			return returnValue;
		}

		//Load all record with the PERIOD and the EMPCODE as argument
		public virtual bool LoadPayComponents(String PERIOD, String CYCLE, String EMPCODE, char TRIAL)
		{
			bool returnValue = false;
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
			param.Add(GetParamSyntax() + "CYCLE", CYCLE.Trim());
			param.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim());

			//Select command for adapter
			System.Data.IDbCommand selectCMD = CreateParameters(param);
			selectCMD.Connection = GetConnection();
			selectCMD.CommandType = System.Data.CommandType.Text;
			// Returns the WAGES rows of one cycle except the DAILY_RATE, HOURLY_RATE and PAYDAY
			// pay codes.
			if(TRIAL == 'T')
				selectCMD.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE = 'WAGES' AND PAYCODE<>'DAILY_RATE' AND PAYCODE<>'HOURLY_RATE' AND PAYCODE<>'PAYDAY' AND TRIAL_RUN='T';";
			else
				selectCMD.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE = 'WAGES' AND PAYCODE<>'DAILY_RATE' AND PAYCODE<>'HOURLY_RATE' AND PAYCODE<>'PAYDAY' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";
			selectCMD.Transaction = GetTransaction();

			//Initialize the DataAdapter
			this.dataAdapter = GetAdapter();
			this.dataAdapter.SelectCommand = selectCMD;

			//Fill the DataSet
			this.dataAdapter.Fill(this.dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)

			{
				//Set the first row as the current row
				this.currentRow = this.dataSet.Tables[0].Rows[0];
				returnValue = true;
			}
			// This load ends with Rewind, so callers can iterate with MoveNext right away.
			Rewind();
			param.Clear();
			return returnValue;
		}

		//Load the rows specified in the argument
		public virtual bool LoadByPeriod(string PERIOD, string CYCLE, char TRIAL)
		{
			bool returnValue = false;
			System.Collections.Generic.Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
			param.Add(GetParamSyntax() + "CYCLE", CYCLE.Trim());

			//Select command for adapter
			System.Data.IDbCommand selectCMD = CreateParameters(param);
			selectCMD.Connection = GetConnection();
			selectCMD.CommandType = System.Data.CommandType.Text;
			// Returns one row per employee with WAGES rows in the period and cycle, in EMPCODE
			// order; only EMPCODE is selected.
			if (TRIAL == 'T')
				selectCMD.CommandText = "SELECT EMPCODE FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND TRANSTYPE = 'WAGES' AND TRIAL_RUN='T' GROUP BY EMPCODE ORDER BY EMPCODE;";
			else
				selectCMD.CommandText = "SELECT EMPCODE FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND TRANSTYPE = 'WAGES' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL) GROUP BY EMPCODE ORDER BY EMPCODE;";
			selectCMD.Transaction = GetTransaction();

			//Initialize the DataAdapter
			this.dataAdapter = GetAdapter();
			this.dataAdapter.SelectCommand = selectCMD;

			//Fill the DataSet
			this.dataAdapter.Fill(this.dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)

			{
				//Set the first row as the current row
				this.currentRow = this.dataSet.Tables[0].Rows[0];
				returnValue = true;
			}
			param.Clear();
			return returnValue;
		}

		//Load all record with the PERIOD and the EMPCODE as argument
		public virtual bool LoadByPeriod(string FromPeriod, string ToPeriod, string EmpCode, string PayCode, string TransType, char Trial)
		{
			bool returnValue = false;
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "FROMPERIOD", FromPeriod.Trim());
			param.Add(GetParamSyntax() + "TOPERIOD", ToPeriod.Trim());
			param.Add(GetParamSyntax() + "EMPCODE", EmpCode.Trim());
			// PayCode and TransType are split on the three characters ',' so a caller passes the
			// inner part of a quoted list: "BASIC','OT" gives BASIC and OT, while "'BASIC','OT'"
			// gives 'BASIC and OT' with the outer quotes kept. A null becomes one empty value.
			// SplitQuotedList, by contrast, trims and unquotes.
			string payCodeList = BindInList(param, "PAYCODE", (PayCode ?? string.Empty).Split(new string[] { "','" }, StringSplitOptions.None));
			string transTypeList = BindInList(param, "TRANSTYPE", (TransType ?? string.Empty).Split(new string[] { "','" }, StringSplitOptions.None));

			//Select command for adapter
			System.Data.IDbCommand selectCMD = CreateParameters(param);
			selectCMD.Connection = GetConnection();
			selectCMD.CommandType = System.Data.CommandType.Text;
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append("SELECT \r\n");
			sb.Append(" PERIOD,CYCLE,SUM(AMT_EE)AMT_EE  \r\n");
			// This query names P_HTRX directly and sums the stored AMT_EE column as is, unlike the
			// loads that use tablename and DoSumDecrypt.
			sb.Append(" FROM P_HTRX \r\n");
			sb.Append(" WHERE  CYCLE IN ('E','M')  \r\n");
			sb.Append(" AND PAYCODE IN (" + payCodeList + ")  \r\n");
			sb.Append(" AND PERIOD BETWEEN " + GetParamSyntax() + "FROMPERIOD AND " + GetParamSyntax() + "TOPERIOD \r\n");
			sb.Append(" AND TRANSTYPE IN (" + transTypeList + ") \r\n");
			sb.Append(" AND P_HTRX.EMPCODE =" + GetParamSyntax() + "EMPCODE" + (Trial == 'T' ? " AND TRIAL_RUN='T' " : " AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL) ") + "\r\n");
			sb.Append(" GROUP BY PERIOD,P_HTRX.EMPCODE,CYCLE \r\n");
			// Only cycles E and M are read, totals are per PERIOD and CYCLE, and CYCLE DESC puts M
			// before E inside each period: for period P the rows come as (P, M, total) then (P, E,
			// total).
			sb.Append(" ORDER BY PERIOD, CYCLE DESC");

			selectCMD.CommandText = sb.ToString();
			selectCMD.Transaction = GetTransaction();

			//Initialize the DataAdapter
			this.dataAdapter = GetAdapter();
			this.dataAdapter.SelectCommand = selectCMD;

			//Fill the DataSet
			this.dataAdapter.Fill(this.dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)

			{
				//Set the first row as the current row
				this.currentRow = this.dataSet.Tables[0].Rows[0];
				returnValue = true;
			}
			param.Clear();
			return returnValue;
		}

		/// <summary>
		/// Loads the fixed set of summary pay codes in the IN clause for one cycle; the list is
		/// literal SQL in both the trial and non-trial strings, so a new code must be added to
		/// both.
		/// </summary>
		public bool LoadAllWages(String EMPCODE, String PERIOD, String CYCLE, char TRIAL)
		{
			bool returnValue = false;
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
			param.Add(GetParamSyntax() + "CYCLE", CYCLE.Trim());
			param.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim());

			//Select command for adapter
			System.Data.IDbCommand selectCMD = CreateParameters(param);
			selectCMD.Connection = GetConnection();
			selectCMD.CommandType = System.Data.CommandType.Text;
			if (TRIAL == 'T')
				selectCMD.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE "
				+ " AND TRANSTYPE = 'WAGES' AND TRIAL_RUN='T'"
				+ "AND PAYCODE IN ('NVC','BASICNVC','NPL_AMT','LATENESS_AMT','ABSENT_AMT','TOTAL_NPL','SHIFTAMT','OTAMT','RESTAMT','SDF','FWL','CPFEMP','CPF_WAGE','ANLV_YTD','TOTAL_BONUS','TOTAL_ALLOWANCE','TOTAL_DEDUCTION','TOTAL_CPF','GROSS_WAGE','TOTAL_GROSS_WAGE','NETT_WAGE','VOLCPF');";
			else
				selectCMD.CommandText = "SELECT " + this.GetPHTRXQuery() + "  FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE"
				+ " AND TRANSTYPE = 'WAGES' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL)"
				+ " AND PAYCODE IN ('NVC','BASICNVC','NPL_AMT','LATENESS_AMT','ABSENT_AMT','TOTAL_NPL','SHIFTAMT','OTAMT','RESTAMT','SDF','FWL','CPFEMP','CPF_WAGE','ANLV_YTD','TOTAL_BONUS','TOTAL_ALLOWANCE','TOTAL_DEDUCTION','TOTAL_CPF','GROSS_WAGE','TOTAL_GROSS_WAGE','NETT_WAGE','VOLCPF');";
			selectCMD.Transaction = GetTransaction();

			//Initialize the DataAdapter
			this.dataAdapter = GetAdapter();
			this.dataAdapter.SelectCommand = selectCMD;

			//Fill the DataSet
			this.dataAdapter.Fill(this.dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)

			{
				//Set the first row as the current row
				this.currentRow = this.dataSet.Tables[0].Rows[0];
				returnValue = true;
			}
			param.Clear();
			return returnValue;
		}

		/// <summary>
		/// Returns each matching row's AMT_EE expression, FREQUENCY, PAYCODE and TRANSTYPE with no
		/// aggregation, for TRANSTYPE ABSENT, NPL_DAY, NPL_HOUR, OVERTIME, SHIFT or RESTDAY and a
		/// stored AMT_EE that is not NULL.
		/// </summary>
		public virtual bool LoadSum4TransType(String PERIOD, String CYCLE, String EMPCODE, char TRIAL)
		{
			bool returnValue = false;
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
			param.Add(GetParamSyntax() + "CYCLE", CYCLE.Trim());
			param.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim());

			//Select command for adapter
			System.Data.IDbCommand selectCMD = CreateParameters(param);
			selectCMD.Connection = GetConnection();
			selectCMD.Transaction = GetTransaction();
			selectCMD.CommandType = System.Data.CommandType.Text;
			if (TRIAL == 'T')
				selectCMD.CommandText = "SELECT " + DoEncryptDecrypt("AMT_EE",true) + ",FREQUENCY,PAYCODE,TRANSTYPE " +
				@"FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE " +
				"AND TRANSTYPE IN ('ABSENT','NPL_DAY','NPL_HOUR','OVERTIME','SHIFT','RESTDAY') AND AMT_EE IS NOT NULL AND TRIAL_RUN='T';";
			else
				selectCMD.CommandText = "SELECT " + DoEncryptDecrypt("AMT_EE", true)+",FREQUENCY,PAYCODE,TRANSTYPE " +
				@"FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE " +
				"AND TRANSTYPE IN ('ABSENT','NPL_DAY','NPL_HOUR','OVERTIME','SHIFT','RESTDAY') AND AMT_EE IS NOT NULL AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";


			//Initialize the DataAdapter
			this.dataAdapter = GetAdapter();
			this.dataAdapter.SelectCommand = selectCMD;

			//Fill the DataSet
			this.dataAdapter.Fill(this.dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)

			{
				//Set the first row as the current row
				this.currentRow = this.dataSet.Tables[0].Rows[0];
				returnValue = true;
			}
			param.Clear();
			return returnValue;
		}

		/// <summary>
		/// Returns at most one row with a non-blank CPFREFERENCE for the employee and period in any
		/// cycle; ISNULL(RTRIM(...),'') turns NULL and all-space values into '' so both are
		/// skipped. The query names P_HTRX directly, and TOP 1 without ORDER BY leaves the choice
		/// among several matches to the database.
		/// </summary>
		public virtual bool GetCpfReference(string PERIOD, string EMPCODE, char TRIAL)
		{
			if (Is_Import == "T")
				tablename = "P_HTRX";
			else if (ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1")
				tablename = "P_HTRX_TRAX";
			else
				tablename = "P_HTRX";
			bool returnValue = false;
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
			param.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim());

			//Select command for adapter
			System.Data.IDbCommand selectCMD = CreateParameters(param);
			selectCMD.Connection = GetConnection();
			selectCMD.CommandType = System.Data.CommandType.Text;
			if (TRIAL == 'T')
				selectCMD.CommandText = "SELECT TOP 1 CPFREFERENCE  FROM P_HTRX WHERE EMPCODE = " + GetParamSyntax() + "EMPCODE " +
				 " AND PERIOD = " + GetParamSyntax() + "PERIOD  AND ISNULL(RTRIM(CPFREFERENCE),'')<>'' AND TRIAL_RUN ='T';";
			else
				selectCMD.CommandText = "SELECT TOP 1 CPFREFERENCE  FROM P_HTRX WHERE EMPCODE = " + GetParamSyntax() + "EMPCODE " +
				 " AND PERIOD = " + GetParamSyntax() + "PERIOD  AND ISNULL(RTRIM(CPFREFERENCE),'')<>'' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";


			selectCMD.Transaction = GetTransaction();

			//Initialize the DataAdapter
			this.dataAdapter = GetAdapter();
			this.dataAdapter.SelectCommand = selectCMD;

			//Fill the DataSet
			this.dataAdapter.Fill(this.dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)

			{
				//Set the first row as the current row
				this.currentRow = this.dataSet.Tables[0].Rows[0];
				returnValue = true;
			}
			param.Clear();
			return returnValue;
		}

		//Update data source
		public virtual void Save()
		{
			// The flags record which row states are present, so only the commands the adapter will
			// need are built.
			bool _hasAdd = false;
			bool _hasUpdate = false;
			bool _hasDelete = false;

			try
			{

				//First check if there are any rows to save
				if (this.dataSet.Tables[0].Rows.Count > 0)
				{
					//Loop thru' the rows
					foreach (System.Data.DataRow row in this.dataSet.Tables[0].Rows)
					{
						//Check which action is required for each row
						switch (row.RowState)
						{
							// Unchanged and Detached rows set no flag and are not sent.
							case DataRowState.Added:
								_hasAdd = true;
								break;
							case DataRowState.Modified:
								_hasUpdate = true;
								break;
							case DataRowState.Deleted:
								_hasDelete = true;
								break;
						}
					}
				}

				//Initialize the DataAdapter
				this.dataAdapter = GetAdapter();

				//Create the INSERT command
				if (_hasAdd)
				{
					// The INSERT is built from param at this moment. Amount columns are spliced
					// into the text from param's current values through DoEncryptDecrypt, so those
					// amounts are the same for every added row the adapter sends; set the
					// properties or call InitializeParam first, since a null entry makes ToString
					// throw.
					this.dataAdapter.InsertCommand = CreateInsertCommand(this.param);
					this.dataAdapter.InsertCommand.Connection = GetConnection();
					this.dataAdapter.InsertCommand.Transaction = GetTransaction();
				}
				//Create the UPDATE command
				if (_hasUpdate)
				{
					// The UPDATE targets the record whose ID is in param, set through the ID
					// property or 0 after InitializeParam, not the ID held in the DataRow.
					this.dataAdapter.UpdateCommand = CreateUpdateCommand(this.param);
					this.dataAdapter.UpdateCommand.Connection = GetConnection();
					this.dataAdapter.UpdateCommand.Transaction = GetTransaction();

				}
				//Create the DELETE command
				if (_hasDelete)
				{
					// The DELETE likewise removes by the ID entry in param.
					this.dataAdapter.DeleteCommand = CreateDeleteCommand(this.param);
					this.dataAdapter.DeleteCommand.Connection = GetConnection();
					this.dataAdapter.DeleteCommand.Transaction = GetTransaction();

				}

				//Update the DataAdapter
				this.dataAdapter.Update(this.dataSet);

				//Reset the parameters
				this.InitializeParam();
			}
			catch (System.Exception _ex)
			{
				// Any failure, including Tables[0] with no table loaded, is rethrown as a plain
				// Exception carrying only the original message after the (PHTRX) prefix;
				// InitializeParam is skipped then, so param keeps its values.
				throw new System.Exception("Error found with details: \n (PHTRX) " + _ex.Message);
			}
		}

		/// <summary>
		/// Updates CV_AMT_EE for every row of the period, cycle, employee and pay code, with no
		/// TRANSTYPE or TRIAL_RUN condition, and runs at once rather than through the DataSet.
		/// </summary>
		public virtual bool SavePhtrxCVAmt(String PERIOD, String CYCLE, String EMPCODE, string PAYCODE, double CV_AMT_EE)
		{
			// Forces tablename to P_HTRX, and the field keeps that value for later calls on this
			// instance.
			tablename = "P_HTRX";
			bool returnValue = false;
			System.Collections.Generic.Dictionary<string, object> paramCMD = new Dictionary<string, object>();
			paramCMD.Add(GetParamSyntax() + "PERIOD", PERIOD);
			paramCMD.Add(GetParamSyntax() + "CYCLE", CYCLE);
			paramCMD.Add(GetParamSyntax() + "EMPCODE", EMPCODE);
			paramCMD.Add(GetParamSyntax() + "PAYCODE", PAYCODE);
			paramCMD.Add(GetParamSyntax() + "CV_AMT_EE", CV_AMT_EE);
			// DoEncryptDecrypt receives the parameter name here, not the number; the amount itself
			// travels in paramCMD under that name.
			string sqlstr = "UPDATE " + tablename + " SET CV_AMT_EE =" + DoEncryptDecrypt(GetParamSyntax() + "CV_AMT_EE".ToString(), false) + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD " +
					" AND CYCLE = " + GetParamSyntax() + "CYCLE " + " AND EMPCODE = " + GetParamSyntax() + "EMPCODE " +
					" AND PAYCODE = " + GetParamSyntax() + "PAYCODE ";
			try
			{
				System.Data.IDbCommand sqlCommand = CreateParameters(paramCMD);
				sqlCommand.Connection = GetConnection();
				sqlCommand.CommandType = System.Data.CommandType.Text;
				sqlCommand.CommandText = sqlstr;
				sqlCommand.Transaction = GetTransaction();

				//Initialize the DataAdapter
				this.dataAdapter = GetAdapter();
				this.dataAdapter.UpdateCommand = sqlCommand;
				// ExecuteNonQuery runs the command immediately; the adapter only holds it.
				this.dataAdapter.UpdateCommand.ExecuteNonQuery();

				param.Clear();
				returnValue = true;
			}
			catch (Exception ex)
			{
				// Errors are caught and the method returns false; the message stays in a local.
				string test = ex.Message;
			}
			return returnValue;
		}

		//Delete the current row
		public virtual void DeleteCurrentRow()
		{
			// Delete marks a loaded row as Deleted so Save builds the DELETE; a row still in the
			// Added state is removed from the table at once and never reaches the database.
			// RowCount stops counting it because the DefaultView hides deleted rows.
			if (this.currentRow != null)
			{
				this.currentRow.Delete();
			}
		}

		/// <summary>
		/// Deletes every row of the employee, period, cycle and batch group in tablename
		/// immediately, with no TRIAL_RUN or TRANSTYPE condition. True means the command ran, not
		/// that any row was removed, and any exception yields false.
		/// </summary>
		public virtual bool DeleteDirect1(String EMPCODE, String CYCLE, String PERIOD, String BATCH_GROUP)
		{
			bool returnValue = false;
			System.Collections.Generic.Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "PERIOD", PERIOD);
			param.Add(GetParamSyntax() + "CYCLE", CYCLE);
			param.Add(GetParamSyntax() + "EMPCODE", EMPCODE);
			param.Add(GetParamSyntax() + "BATCH_GROUP", BATCH_GROUP);
			try
			{
				System.Data.IDbCommand sqlCommand = CreateParameters(param);
				sqlCommand.Connection = GetConnection();
				sqlCommand.CommandType = System.Data.CommandType.Text;
				sqlCommand.CommandText = "DELETE FROM " + tablename + " WHERE PERIOD=" + GetParamSyntax() + "PERIOD AND CYCLE=" + GetParamSyntax() + "CYCLE AND EMPCODE=" + GetParamSyntax() + "EMPCODE AND BATCH_GROUP=" + GetParamSyntax() + "BATCH_GROUP ";
				sqlCommand.Transaction = GetTransaction();

				//Initialize the DataAdapter
				this.dataAdapter = GetAdapter();
				this.dataAdapter.DeleteCommand = sqlCommand;
				this.dataAdapter.DeleteCommand.ExecuteNonQuery();

				param.Clear();
				returnValue = true;
			}
			catch { }
			return returnValue;
		}

		public virtual bool DeleteLeavesDirect1(String EMPCODE, String CYCLE, String PERIOD, String BATCH_GROUP)
		{
			bool returnValue = false;
			System.Collections.Generic.Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "PERIOD", PERIOD);
			param.Add(GetParamSyntax() + "CYCLE", CYCLE);
			param.Add(GetParamSyntax() + "EMPCODE", EMPCODE);
			param.Add(GetParamSyntax() + "BATCH_GROUP", BATCH_GROUP);
			try
			{
				System.Data.IDbCommand sqlCommand = CreateParameters(param);
				sqlCommand.Connection = GetConnection();
				sqlCommand.CommandType = System.Data.CommandType.Text;
				// Limited to NPL_DAY, NPL_HOUR and ABSENT rows, keeping those whose NO is -9090;
				// rows with a NULL NO are kept as well, since != is not true for NULL.
				sqlCommand.CommandText = "DELETE FROM " + tablename + " WHERE PERIOD=" + GetParamSyntax() + "PERIOD AND CYCLE=" + GetParamSyntax() + "CYCLE AND EMPCODE=" + GetParamSyntax() + "EMPCODE AND BATCH_GROUP=" + GetParamSyntax() + "BATCH_GROUP AND TRANSTYPE IN ('NPL_DAY', 'NPL_HOUR', 'ABSENT') AND [NO] != -9090; ";
				sqlCommand.Transaction = GetTransaction();

				//Initialize the DataAdapter
				this.dataAdapter = GetAdapter();
				this.dataAdapter.DeleteCommand = sqlCommand;
				this.dataAdapter.DeleteCommand.ExecuteNonQuery();

				param.Clear();
				returnValue = true;
			}
			catch { }
			return returnValue;
		}


		public virtual bool DeleteLeavesDirect1(String EMPCODE, String CYCLE, String PERIOD, String BATCH_GROUP, string P_HTRX_TRANSTYPE)
		{
			bool returnValue = false;
			System.Collections.Generic.Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "PERIOD", PERIOD);
			param.Add(GetParamSyntax() + "CYCLE", CYCLE);
			param.Add(GetParamSyntax() + "EMPCODE", EMPCODE);
			param.Add(GetParamSyntax() + "BATCH_GROUP", BATCH_GROUP);
			param.Add(GetParamSyntax() + "P_HTRX_TRANSTYPE", P_HTRX_TRANSTYPE);
			try
			{
				System.Data.IDbCommand sqlCommand = CreateParameters(param);
				sqlCommand.Connection = GetConnection();
				sqlCommand.CommandType = System.Data.CommandType.Text;
				// Same as the previous overload but for the single transaction type supplied by
				// the caller.
				sqlCommand.CommandText = "DELETE FROM " + tablename + " WHERE PERIOD=" + GetParamSyntax() + "PERIOD AND CYCLE=" + GetParamSyntax() + "CYCLE AND EMPCODE=" + GetParamSyntax() + "EMPCODE AND BATCH_GROUP=" + GetParamSyntax() + "BATCH_GROUP AND TRANSTYPE = @P_HTRX_TRANSTYPE AND [NO] != -9090; ";
				sqlCommand.Transaction = GetTransaction();

				//Initialize the DataAdapter
				this.dataAdapter = GetAdapter();
				this.dataAdapter.DeleteCommand = sqlCommand;
				this.dataAdapter.DeleteCommand.ExecuteNonQuery();

				param.Clear();
				returnValue = true;
			}
			catch { }
			return returnValue;
		}

		public virtual bool DeleteLeavesDirect2(String EMPCODE, String CYCLE, String PERIOD, String BATCH_GROUP)
		{
			bool returnValue = false;
			System.Collections.Generic.Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "PERIOD", PERIOD);
			param.Add(GetParamSyntax() + "CYCLE", CYCLE);
			param.Add(GetParamSyntax() + "EMPCODE", EMPCODE);
			param.Add(GetParamSyntax() + "BATCH_GROUP", BATCH_GROUP);
			try
			{
				System.Data.IDbCommand sqlCommand = CreateParameters(param);
				sqlCommand.Connection = GetConnection();
				sqlCommand.CommandType = System.Data.CommandType.Text;
				// Only rows with NO of 0 or more are deleted, so negative-numbered rows and rows
				// with a NULL NO remain.
				sqlCommand.CommandText = "DELETE FROM " + tablename + " WHERE PERIOD=" + GetParamSyntax() + "PERIOD AND CYCLE=" + GetParamSyntax() + "CYCLE AND EMPCODE=" + GetParamSyntax() + "EMPCODE AND BATCH_GROUP=" + GetParamSyntax() + "BATCH_GROUP AND TRANSTYPE IN ('NPL_DAY', 'NPL_HOUR', 'ABSENT') AND NO >=0 ; ";
				sqlCommand.Transaction = GetTransaction();

				//Initialize the DataAdapter
				this.dataAdapter = GetAdapter();
				this.dataAdapter.DeleteCommand = sqlCommand;
				this.dataAdapter.DeleteCommand.ExecuteNonQuery();

				param.Clear();
				returnValue = true;
			}
			catch { }
			return returnValue;
		}

		public virtual bool GetNObyPeriodCycleEmpCodePayCode(String PERIOD, string EMPCODE, string PAYCODE, char TRIAL, string BATCH_GROUP)
		{
			bool returnValue = false;
			System.Collections.Generic.Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
			param.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim());
			param.Add(GetParamSyntax() + "PAYCODE", PAYCODE.Trim());

			//Select command for adapter
			System.Data.IDbCommand selectCMD = CreateParameters(param);
			selectCMD.Connection = GetConnection();
			selectCMD.CommandType = System.Data.CommandType.Text;
			// Returns NO and CYCLE of every WAGES row for the period, employee and pay code across
			// all cycles; only those two columns are selected.
			if (TRIAL == 'T')
				selectCMD.CommandText = "SELECT NO,CYCLE FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND  EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND TRANSTYPE = 'WAGES' AND TRIAL_RUN='T';";
			else
				selectCMD.CommandText = "SELECT NO,CYCLE FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND TRANSTYPE = 'WAGES' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";

			selectCMD.Transaction = GetTransaction();

			//Initialize the DataAdapter
			this.dataAdapter = GetAdapter();
			this.dataAdapter.SelectCommand = selectCMD;

			//Fill the DataSet
			this.dataAdapter.Fill(this.dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)

			{
				//Set the first row as the current row
				this.currentRow = this.dataSet.Tables[0].Rows[0];
				returnValue = true;
			}
			param.Clear();
			return returnValue;
		}

		public virtual bool DeleteDirect(String EMPCODE, String CYCLE, String PERIOD, String BATCH_GROUP, String PAYCODE)
		{
			bool returnValue = false;
			System.Collections.Generic.Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "PERIOD", PERIOD);
			param.Add(GetParamSyntax() + "CYCLE", CYCLE);
			param.Add(GetParamSyntax() + "EMPCODE", EMPCODE);
			param.Add(GetParamSyntax() + "BATCH_GROUP", BATCH_GROUP);
			param.Add(GetParamSyntax() + "PAYCODE", PAYCODE);
			try
			{
				System.Data.IDbCommand sqlCommand = CreateParameters(param);
				sqlCommand.Connection = GetConnection();
				sqlCommand.CommandType = System.Data.CommandType.Text;
				// Removes only rows with a negative NO for the exact pay code in the batch; rows
				// with NO of 0 or more, or NULL, stay.
				sqlCommand.CommandText = "DELETE FROM "+tablename+" WHERE PERIOD=" + GetParamSyntax() + "PERIOD AND CYCLE=" + GetParamSyntax() + "CYCLE AND EMPCODE=" + GetParamSyntax() + "EMPCODE AND BATCH_GROUP=" + GetParamSyntax() + "BATCH_GROUP AND  PAYCODE=" + GetParamSyntax() + "PAYCODE AND [NO] < 0 ";
				sqlCommand.Transaction = GetTransaction();

				//Initialize the DataAdapter
				this.dataAdapter = GetAdapter();
				this.dataAdapter.DeleteCommand = sqlCommand;
				this.dataAdapter.DeleteCommand.ExecuteNonQuery();

				param.Clear();
				returnValue = true;
			}
			catch { }
			return returnValue;
		}

		public virtual bool DeleteBasicDuplicate(String EmpCode, String Period, String Cycle, String PayCode)
		{
			bool returnValue = false;
			System.Collections.Generic.Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "PERIOD", Period);
			param.Add(GetParamSyntax() + "CYCLE", Cycle);
			param.Add(GetParamSyntax() + "EMPCODE", EmpCode);
			param.Add(GetParamSyntax() + "PAYCODE", PayCode);
			try
			{
				System.Data.IDbCommand sqlCommand = CreateParameters(param);
				sqlCommand.Connection = GetConnection();
				sqlCommand.CommandType = System.Data.CommandType.Text;
				// Numbers the WAGES rows that share period, cycle, employee and pay code by
				// ascending ID and deletes all but the first through the CTE: for IDs 10, 12 and
				// 15, RowNo 2 and 3 go and ID 10 stays. The leading semicolon ends any earlier
				// statement as T-SQL requires before WITH, and the CTE names P_HTRX directly.
				string sqlstr = ";WITH CTE(RowNo) \r\n "+
				" AS(SELECT \r\n"+
				"          ROW_NUMBER() OVER(PARTITION BY[PERIOD], CYCLE, EMPCODE, PAYCODE ORDER By ID) AS RowNo \r\n"+
				"      FROM P_HTRX \r\n"+
				"      WHERE EMPCODE = "+GetParamSyntax()+"EMPCODE  AND PERIOD = "+GetParamSyntax()+"PERIOD AND CYCLE = "+GetParamSyntax()+"CYCLE AND PAYCODE ="+GetParamSyntax()+"PAYCODE AND TRANSTYPE = 'WAGES'\r\n"+
				"      ) \r\n DELETE FROM CTE \r\n WHERE RowNo > 1";
				sqlCommand.CommandText = sqlstr;
				sqlCommand.Transaction = GetTransaction();

				//Initialize the DataAdapter
				this.dataAdapter = GetAdapter();
				this.dataAdapter.DeleteCommand = sqlCommand;
				this.dataAdapter.DeleteCommand.ExecuteNonQuery();

				param.Clear();
				returnValue = true;
			}
			catch { }
			return returnValue;
		}

		//Row State for the Current Row
		public System.Data.DataRowState RowState()
		{
			// Returns Detached when there is no current row; Tables[0] throws when the DataSet has
			// no table yet, so call this after a load or AddNew.
			if (this.dataSet.Tables[0] != null && this.currentRow != null)
			{
				return this.currentRow.RowState;
			}
			else
			{
				return System.Data.DataRowState.Detached;
			}
		}

		//The number of rows
		public int RowCount
		{
			get
			{
				int count = 0;
				if (this.dataSet.Tables.Count > 0 && this.dataSet.Tables[0] != null)
				{
					// DefaultView.Count skips rows marked Deleted, so three rows with one deleted
					// give 2 here while Rows.Count is still 3; before any table exists the count
					// is 0.
					count = this.dataSet.Tables[0].DefaultView.Count;
				}
				return count;
			}

		}

		//Moves the cursor to the first row
		public void Rewind()
		{
			// Both cursor fields are cleared first, so with an empty view currentRow ends null and
			// MoveNext returns false; Tables[0] requires a table to exist.
			this.currentRow = null;
			this.enumerator = null;
			if (this.dataSet.Tables[0] != null)
			{
				if (this.dataSet.Tables[0].DefaultView.Count > 0)
				{
					this.enumerator = this.dataSet.Tables[0].DefaultView.GetEnumerator();
					// The first MoveNext positions on row one and makes it current, so the
					// caller's next MoveNext yields row two.
					this.enumerator.MoveNext();
					System.Data.DataRowView drv = this.enumerator.Current as System.Data.DataRowView;
					this.currentRow = drv.Row;
				}
			}
		}

		//Move to the NEXT row
		public bool MoveNext()
		{
			bool returnValue = false;
			//Check if the enumerator is initialized and has NEXT row
			if (this.enumerator != null && this.enumerator.MoveNext())
			{
				// Once the view is exhausted MoveNext returns false and currentRow stays on the
				// last row.
				System.Data.DataRowView drv = this.enumerator.Current as System.Data.DataRowView;
				this.currentRow = drv.Row;
				returnValue = true;
			}
			//Return
			return returnValue;
		}

		//Clear the DataSet
		public bool ClearDataSet()
		{
			bool returnValue = false;
			// DataSet.Clear removes the rows of every table but keeps tables and columns, so a
			// later AddNew reuses that schema. Returns true when a first table exists and is now
			// empty, false when there is none; currentRow and the enumerator are not reset, so
			// call a load or Rewind afterwards.
			this.dataSet.Clear();
			if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
				returnValue = true;
			return returnValue;
		}

		public DataSet GetDataSet
		{
			// Returns the live DataSet, not a copy, so changes made through it show in the
			// properties and reach Save.
			get { return dataSet; }
		}

		//Get the active connection
		public System.Data.IDbConnection GetConnection()
		{
			// The constructor-supplied connection takes precedence; otherwise ActiveConnection
			// from the base class is used.
			if (connection != null)
				return connection;
			else
				return this.ActiveConnection;
		}

		//Get the transaction
		public System.Data.IDbTransaction GetTransaction()
		{
			// Null unless a constructor received a transaction, in which case commands run without
			// one.
			return transaction;
		}

		protected System.Data.IDbCommand CreateInsertCommand(Dictionary<string, object> param)
		{
			// The first assignment is replaced right away by the choice below, so the target
			// follows Is_Import and TriggerTurboProcess like the other builders.
			tablename = "P_HTRX";
			if (Is_Import == "T")
				tablename = "P_HTRX";
			else if (ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1")
				tablename = "P_HTRX_TRAX";
			else
				tablename = "P_HTRX";
			Dictionary<string, object> param2 = param;
		// param2 is only a second reference to the same dictionary, so CreateParameters sees the
		// caller's entries.
		System.Data.IDbCommand sqlCommand = CreateParameters(param2);
		sqlCommand.CommandType = System.Data.CommandType.Text;
		// ID, ADJ_BASIC and the FIXED_ columns are left out of the column list. Amount and rate
		// columns are inserted as DoEncryptDecrypt of each param value turned to text with
		// ToString, while the other columns use named parameters.
		sqlCommand.CommandText = "INSERT INTO "+tablename+"(PERIOD, CYCLE, EMPCODE, "+
		"NO, PAYCODE, SCURR_CODE, AMT_EE, AMT_ER, DEPARTMENT, COSTCENTER, CATEGORY, "+
		"COMPANY, TRANSTYPE, CPFREFERENCE, CPFTYPE, FCURR_CODE, EXCHANGE_RATE, FAMOUNT_EE, "+
		"FAMOUNT_ER, RATE, FREQUENCY, FACTOR, OT_TYPE, DESCR, DAY, HOUR, HOURLYRATE, "+
		"DAILYRATE, DAILYAMT, HOURLYAMT, CV_AMT_EE, CV_AMT_ER, BATCH_GROUP, TRIAL_RUN) VALUES (" +
		GetParamSyntax() + "PERIOD, " + GetParamSyntax() + "CYCLE, " + GetParamSyntax() + "EMPCODE, " +
		GetParamSyntax() + "NO, " + GetParamSyntax() + "PAYCODE, " + GetParamSyntax() + "SCURR_CODE, "+ DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_ER"].ToString(), false) + ","+
		GetParamSyntax() + "DEPARTMENT, " + GetParamSyntax() + "COSTCENTER, " + GetParamSyntax() + "CATEGORY, " + GetParamSyntax() + "COMPANY, " +
		GetParamSyntax() + "TRANSTYPE, " + GetParamSyntax() + "CPFREFERENCE, " +GetParamSyntax() + "CPFTYPE, " + GetParamSyntax() + "FCURR_CODE, " + GetParamSyntax() + "EXCHANGE_RATE, "+ DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_EE"].ToString(), false) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_ER"].ToString(), false) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(), false) + "," +
		GetParamSyntax() + "FREQUENCY, " + GetParamSyntax() + "FACTOR, " + GetParamSyntax() + "OT_TYPE, " + GetParamSyntax() + "DESCR, " +
		GetParamSyntax() + "DAY, " + GetParamSyntax() + "HOUR, "+ DoEncryptDecrypt(param[GetParamSyntax() + "HOURLYRATE"].ToString(), false) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "DAILYRATE"].ToString(), false) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "DAILYAMT"].ToString(), false) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "HOURLYAMT"].ToString(), false) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_EE"].ToString(), false) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_ER"].ToString(), false) + "," +
		GetParamSyntax() + "BATCH_GROUP, " + GetParamSyntax() + "TRIAL_RUN);";

			return sqlCommand;
		}

		protected System.Data.IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
		{
			if (Is_Import == "T")
				tablename = "P_HTRX";
			else if (ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1")
				tablename = "P_HTRX_TRAX";
			else
				tablename = "P_HTRX";
			Dictionary<string, object> param2 = param;
		System.Data.IDbCommand sqlCommand = CreateParameters(param2);
		sqlCommand.CommandType = System.Data.CommandType.Text;
		// Writes the same columns as the INSERT for the record whose ID equals the ID parameter;
		// amounts are spliced in the same way as in CreateInsertCommand.
		sqlCommand.CommandText = "UPDATE "+tablename+" SET PERIOD = " + GetParamSyntax() + "PERIOD, CYCLE = " + 
		GetParamSyntax() + "CYCLE, EMPCODE= " + GetParamSyntax() + "EMPCODE, NO = " + GetParamSyntax() + "NO, PAYCODE = " + 
		GetParamSyntax() + "PAYCODE, SCURR_CODE = " + GetParamSyntax() + "SCURR_CODE, AMT_EE =" + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) + 
		",AMT_ER =" + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_ER"].ToString(), false) + ",DEPARTMENT = " +
		GetParamSyntax() + "DEPARTMENT, COSTCENTER = " + GetParamSyntax() + "COSTCENTER, CATEGORY = " + GetParamSyntax() + 
		"CATEGORY, COMPANY = " + GetParamSyntax() + "COMPANY, TRANSTYPE = " + GetParamSyntax() + "TRANSTYPE, CPFREFERENCE = " + 
		GetParamSyntax() + "CPFREFERENCE, CPFTYPE = " + GetParamSyntax() + "CPFTYPE, FCURR_CODE = " + GetParamSyntax() + "FCURR_CODE, EXCHANGE_RATE = " + 
		GetParamSyntax() + "EXCHANGE_RATE, FAMOUNT_EE =" + DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_EE"].ToString(), false) + ",FAMOUNT_ER =" + DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_ER"].ToString(), false) + ",RATE =" + DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(), false) + ",FREQUENCY = " + 
		GetParamSyntax() + "FREQUENCY, FACTOR = " + GetParamSyntax() + "FACTOR, OT_TYPE = " + 
		GetParamSyntax() + "OT_TYPE, DESCR = " + GetParamSyntax() + "DESCR, DAY = " + 
		GetParamSyntax() + "DAY, HOUR = " + GetParamSyntax() + "HOUR, HOURLYRATE = " + 
		DoEncryptDecrypt(param[GetParamSyntax() + "HOURLYRATE"].ToString(), false) + ",DAILYRATE = " + DoEncryptDecrypt(param[GetParamSyntax() + "DAILYRATE"].ToString(), false) + ",DAILYAMT = " + 
		DoEncryptDecrypt(param[GetParamSyntax() + "DAILYAMT"].ToString(), false) + ",HOURLYAMT = " + DoEncryptDecrypt(param[GetParamSyntax() + "HOURLYAMT"].ToString(), false) + ",CV_AMT_EE =" + DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_EE"].ToString(), false) + 
		",CV_AMT_ER =" + DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_ER"].ToString(), false) + ",BATCH_GROUP = " +
		GetParamSyntax() + "BATCH_GROUP, TRIAL_RUN = " + GetParamSyntax() + "TRIAL_RUN WHERE ID = " + GetParamSyntax() + "ID;";
			return sqlCommand;
		}

		protected System.Data.IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
		{
			if (Is_Import == "T")
				tablename = "P_HTRX";
			else if (ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1")
				tablename = "P_HTRX_TRAX";
			else
				tablename = "P_HTRX";
			Dictionary<string, object> param2 = param;
			System.Data.IDbCommand sqlCommand = CreateParameters(param2);
			sqlCommand.CommandType = System.Data.CommandType.Text;
			// Removes the single record whose ID matches the ID entry in param.
			sqlCommand.CommandText = "DELETE FROM " + tablename + " WHERE ID =" + GetParamSyntax() + "ID;";
			return sqlCommand;
		}

		protected System.Data.IDbCommand UpdateAmount(Dictionary<string, object> param)
		{
			if (Is_Import == "T")
				tablename = "P_HTRX";
			else if (ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1")
				tablename = "P_HTRX_TRAX";
			else
				tablename = "P_HTRX";
			Dictionary<string, object> param2 = param;
			System.Data.IDbCommand sqlCommand = CreateParameters(param2);
			sqlCommand.CommandType = System.Data.CommandType.Text;
			// Changes only AMT_EE and AMT_ER for the ID in param and leaves the other columns as
			// stored.
			sqlCommand.CommandText = "UPDATE " + tablename + " SET AMT_EE =" + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) + ",AMT_ER =" + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_ER"].ToString(), false) + "WHERE ID = " + GetParamSyntax() + "ID;";
			return sqlCommand;
		}
		public virtual bool LoadByKeyOT_Type(string PERIOD, string CYCLE, string EMPCODE, string PAYCODE, string OT_TYPE, char TRIAL_RUN)
		{
			bool returnValue = false;
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "PERIOD", PERIOD);
			param.Add(GetParamSyntax() + "CYCLE", CYCLE);
			param.Add(GetParamSyntax() + "EMPCODE", EMPCODE);
			param.Add(GetParamSyntax() + "PAYCODE", PAYCODE);
			param.Add(GetParamSyntax() + "OT_TYPE", OT_TYPE);

			//Select command for adapter
			System.Data.IDbCommand selectCMD = CreateParameters(param);
			selectCMD.Connection = GetConnection();
			selectCMD.Transaction = GetTransaction();
			selectCMD.CommandType = System.Data.CommandType.Text;
			// Selects ALLOW rows matching the pay code and OT_TYPE in one cycle; values are not
			// trimmed, and the method does not choose the table, so it uses whatever tablename
			// holds.
			if (TRIAL_RUN == 'T')
				selectCMD.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " +
					GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE " +
					"AND OT_TYPE = " + GetParamSyntax() + "OT_TYPE AND TRANSTYPE='ALLOW' AND TRIAL_RUN ='T';";
			else
				selectCMD.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " +
					GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE " +
					"AND OT_TYPE = " + GetParamSyntax() + "OT_TYPE AND TRANSTYPE='ALLOW' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";


			//Initialize the DataAdapter
			this.dataAdapter = GetAdapter();
			this.dataAdapter.SelectCommand = selectCMD;

			//Fill the DataSet
			this.dataAdapter.Fill(this.dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)

			{
				//Set the first row as the current row
				this.currentRow = this.dataSet.Tables[0].Rows[0];
				returnValue = true;
			}
			param.Clear();
			return returnValue;
		}


		//Update data source
		public virtual void SaveUpdateAmount()
		{
			// Only Modified rows produce a command; if Added or Deleted rows are also pending, the
			// adapter has no command for them and throws InvalidOperationException, which reaches
			// the caller wrapped by the catch below.
			bool _hasUpdate = false;

			try
			{

				//First check if there are any rows to save
				if (this.dataSet.Tables[0].Rows.Count > 0)
				{
					//Loop thru' the rows
					foreach (System.Data.DataRow row in this.dataSet.Tables[0].Rows)
					{
						//Check which action is required for each row
						switch (row.RowState)
						{
							case DataRowState.Modified:
								_hasUpdate = true;
								break;
						}
					}
				}

				//Initialize the DataAdapter
				this.dataAdapter = GetAdapter();

				//Create the UPDATE command
				if (_hasUpdate)
				{
					// UpdateAmount fixes the amounts from param when the command is built, so
					// every modified row sent receives the same AMT_EE and AMT_ER.
					this.dataAdapter.UpdateCommand = UpdateAmount(this.param);
					this.dataAdapter.UpdateCommand.Connection = GetConnection();
					this.dataAdapter.UpdateCommand.Transaction = GetTransaction();

				}

				//Update the DataAdapter
				this.dataAdapter.Update(this.dataSet);

				//Reset the parameters
				this.InitializeParam();
			}
			catch (System.Exception _ex)
			{
				throw new System.Exception("Error found with details: \n (PHTRX) " + _ex.Message);
			}
		}

		public virtual int ID
		{
			get
			{
				int returnValue;
				try
				{
					// The cast needs the column to hold an Int32; DBNull, another numeric type, an
					// absent column or a null currentRow all end in the catch and give 0.
					returnValue = (int)this.currentRow["ID"];
				}
				catch
				{
					returnValue = 0;
				}
				return returnValue;
			}
			set
			{
				// Only param is written, not the row, so the ID chooses which record Save's UPDATE
				// and DELETE target without marking the row Modified.
				this.param[GetParamSyntax() + "ID"] = value;
			}
		}
		public virtual string PERIOD
		{
			get
			{
				string returnValue;
				try
				{
					// A DBNull value fails the string cast and comes back as an empty string, the
					// same as an absent column or no current row.
					returnValue = (string)this.currentRow["PERIOD"];
				}
				catch
				{
					returnValue = "";
				}
				return returnValue;
			}
			set
			{
				// The row is written before param, so with no current row the
				// NullReferenceException leaves param unchanged; writing a loaded row marks it
				// Modified, which makes Save build the UPDATE.
				this.currentRow["PERIOD"] = value;
				this.param[GetParamSyntax() + "PERIOD"] = value;
			}
		}
		public virtual string CYCLE
		{
			get
			{
				string returnValue;
				try
				{
					returnValue = (string)this.currentRow["CYCLE"];
				}
				catch
				{
					returnValue = "";
				}
				return returnValue;
			}
			set
			{
				this.currentRow["CYCLE"] = value;
				this.param[GetParamSyntax() + "CYCLE"] = value;
			}
		}
		public virtual string EMPCODE
		{
			get
			{
				string returnValue;
				try
				{
					returnValue = (string)this.currentRow["EMPCODE"];
				}
				catch
				{
					returnValue = "";
				}
				return returnValue;
			}
			set
			{
				this.currentRow["EMPCODE"] = value;
				this.param[GetParamSyntax() + "EMPCODE"] = value;
			}
		}
		public virtual int NO
		{
			get
			{
				int returnValue;
				try
				{
					// NO is read with a direct Int32 cast, so a column of another numeric type
					// reads as 0.
					returnValue = (int)this.currentRow["NO"];
				}
				catch
				{
					returnValue = 0;
				}
				return returnValue;
			}
			set
			{
				this.currentRow["NO"] = value;
				this.param[GetParamSyntax() + "NO"] = value;
			}
		}
		public virtual string PAYCODE
		{
			get
			{
				string returnValue;
				try
				{
					returnValue = (string)this.currentRow["PAYCODE"];
				}
				catch
				{
					returnValue = "";
				}
				return returnValue;
			}
			set
			{
				this.currentRow["PAYCODE"] = value;
				this.param[GetParamSyntax() + "PAYCODE"] = value;
			}
		}
		public virtual string SCURR_CODE
		{
			get
			{
				string returnValue;
				try
				{
					returnValue = (string)this.currentRow["SCURR_CODE"];
				}
				catch
				{
					returnValue = "";
				}
				return returnValue;
			}
			set
			{
				this.currentRow["SCURR_CODE"] = value;
				this.param[GetParamSyntax() + "SCURR_CODE"] = value;
			}
		}
		public virtual double AMT_EE
		{
			get
			{
				double returnValue;
				try
				{
					returnValue = System.Convert.ToDouble(this.currentRow["AMT_EE"]);
				}
				catch
				{
					returnValue = 0;
				}
				return returnValue;
			}
			set
			{
				// The double goes into param as is; the command builders later convert it with
				// ToString before DoEncryptDecrypt, so its text form follows the current culture.
				this.currentRow["AMT_EE"] = value;
				this.param[GetParamSyntax() + "AMT_EE"] = value;
			}
		}
		public virtual double AMT_ER
		{
			get
			{
				double returnValue;
				try
				{
					returnValue = System.Convert.ToDouble(this.currentRow["AMT_ER"]);
				}
				catch
				{
					returnValue = 0;
				}
				return returnValue;
			}
			set
			{
				this.currentRow["AMT_ER"] = value;
				this.param[GetParamSyntax() + "AMT_ER"] = value;
			}
		}
		public virtual string DEPARTMENT
		{
			get
			{
				string returnValue;
				try
				{
					returnValue = (string)this.currentRow["DEPARTMENT"];
				}
				catch
				{
					returnValue = "";
				}
				return returnValue;
			}
			set
			{
				this.currentRow["DEPARTMENT"] = value;
				this.param[GetParamSyntax() + "DEPARTMENT"] = value;
			}
		}
		public virtual string COSTCENTER
		{
			get
			{
				string returnValue;
				try
				{
					returnValue = (string)this.currentRow["COSTCENTER"];
				}
				catch
				{
					returnValue = "";
				}
				return returnValue;
			}
			set
			{
				this.currentRow["COSTCENTER"] = value;
				this.param[GetParamSyntax() + "COSTCENTER"] = value;
			}
		}
		public virtual string CATEGORY
		{
			get
			{
				string returnValue;
				try
				{
					returnValue = (string)this.currentRow["CATEGORY"];
				}
				catch
				{
					returnValue = "";
				}
				return returnValue;
			}
			set
			{
				this.currentRow["CATEGORY"] = value;
				this.param[GetParamSyntax() + "CATEGORY"] = value;
			}
		}
		public virtual string COMPANY
		{
			get
			{
				string returnValue;
				try
				{
					returnValue = (string)this.currentRow["COMPANY"];
				}
				catch
				{
					returnValue = "";
				}
				return returnValue;
			}
			set
			{
				this.currentRow["COMPANY"] = value;
				this.param[GetParamSyntax() + "COMPANY"] = value;
			}
		}
		public virtual string TRANSTYPE
		{
			get
			{
				string returnValue;
				try
				{
					// Rows loaded by the WAGES-only queries read WAGES here; rows from the
					// TRANSTYPE overloads carry the caller's value.
					returnValue = (string)this.currentRow["TRANSTYPE"];
				}
				catch
				{
					returnValue = "";
				}
				return returnValue;
			}
			set
			{
				this.currentRow["TRANSTYPE"] = value;
				this.param[GetParamSyntax() + "TRANSTYPE"] = value;
			}
		}
		public virtual string CPFREFERENCE
		{
			get
			{
				string returnValue;
				try
				{
					returnValue = (string)this.currentRow["CPFREFERENCE"];
				}
				catch
				{
					returnValue = "";
				}
				return returnValue;
			}
			set
			{
				this.currentRow["CPFREFERENCE"] = value;
				this.param[GetParamSyntax() + "CPFREFERENCE"] = value;
			}
		}
		public virtual string CPFTYPE
		{
			get
			{
				string returnValue;
				try
				{
					returnValue = (string)this.currentRow["CPFTYPE"];
				}
				catch
				{
					returnValue = "";
				}
				return returnValue;
			}
			set
			{
				this.currentRow["CPFTYPE"] = value;
				this.param[GetParamSyntax() + "CPFTYPE"] = value;
			}
		}
		public virtual string FCURR_CODE
		{
			get
			{
				string returnValue;
				try
				{
					returnValue = (string)this.currentRow["FCURR_CODE"];
				}
				catch
				{
					returnValue = "";
				}
				return returnValue;
			}
			set
			{
				this.currentRow["FCURR_CODE"] = value;
				this.param[GetParamSyntax() + "FCURR_CODE"] = value;
			}
		}
		public virtual double EXCHANGE_RATE
		{
			get
			{
				double returnValue;
				try
				{
					// EXCHANGE_RATE is selected by plain name, and Convert turns whatever numeric
					// type the database returns into a double.
					returnValue = System.Convert.ToDouble(this.currentRow["EXCHANGE_RATE"]);
				}
				catch
				{
					returnValue = 0;
				}
				return returnValue;
			}
			set
			{
				this.currentRow["EXCHANGE_RATE"] = value;
				this.param[GetParamSyntax() + "EXCHANGE_RATE"] = value;
			}
		}
		public virtual double FAMOUNT_ER
		{
			get
			{
				double returnValue;
				try
				{
					returnValue = System.Convert.ToDouble(this.currentRow["FAMOUNT_ER"]);
				}
				catch
				{
					returnValue = 0;
				}
				return returnValue;
			}
			set
			{
				this.currentRow["FAMOUNT_ER"] = value;
				this.param[GetParamSyntax() + "FAMOUNT_ER"] = value;
			}
		}
		public virtual double FAMOUNT_EE
		{
			get
			{
				double returnValue;
				try
				{
					returnValue = System.Convert.ToDouble(this.currentRow["FAMOUNT_EE"]);
				}
				catch
				{
					returnValue = 0;
				}
				return returnValue;
			}
			set
			{
				this.currentRow["FAMOUNT_EE"] = value;
				this.param[GetParamSyntax() + "FAMOUNT_EE"] = value;
			}
		}
		public virtual double FREQUENCY
		{
			get
			{
				double returnValue;
				try
				{
					// InitializeParam resets this entry to the integer 0, which converts to the
					// same value as 0.0.
					returnValue = System.Convert.ToDouble(this.currentRow["FREQUENCY"]);
				}
				catch
				{
					returnValue = 0;
				}
				return returnValue;
			}
			set
			{
				this.currentRow["FREQUENCY"] = value;
				this.param[GetParamSyntax() + "FREQUENCY"] = value;
			}
		}
		public virtual double RATE
		{
			get
			{
				double returnValue;
				try
				{
					returnValue = System.Convert.ToDouble(this.currentRow["RATE"]);
				}
				catch
				{
					returnValue = 0;
				}
				return returnValue;
			}
			set
			{
				this.currentRow["RATE"] = value;
				this.param[GetParamSyntax() + "RATE"] = value;
			}
		}
		public virtual double FACTOR
		{
			get
			{
				double returnValue;
				try
				{
					returnValue = System.Convert.ToDouble(this.currentRow["FACTOR"]);
				}
				catch
				{
					returnValue = 0;
				}
				return returnValue;
			}
			set
			{
				this.currentRow["FACTOR"] = value;
				this.param[GetParamSyntax() + "FACTOR"] = value;
			}
		}
		public virtual string OT_TYPE
		{
			get
			{
				string returnValue;
				try
				{
					returnValue = (string)this.currentRow["OT_TYPE"];
				}
				catch
				{
					returnValue = "";
				}
				return returnValue;
			}
			set
			{
				this.currentRow["OT_TYPE"] = value;
				this.param[GetParamSyntax() + "OT_TYPE"] = value;
			}
		}
		public virtual string DESCR
		{
			get
			{
				string returnValue;
				try
				{
					returnValue = (string)this.currentRow["DESCR"];
				}
				catch
				{
					returnValue = "";
				}
				return returnValue;
			}
			set
			{
				this.currentRow["DESCR"] = value;
				this.param[GetParamSyntax() + "DESCR"] = value;
			}
		}
		public virtual double DAY
		{
			get
			{
				double returnValue;
				try
				{
					returnValue = System.Convert.ToDouble(this.currentRow["DAY"]);
				}
				catch
				{
					returnValue = 0;
				}
				return returnValue;
			}
			set
			{
				this.currentRow["DAY"] = value;
				this.param[GetParamSyntax() + "DAY"] = value;
			}
		}
		public virtual double HOUR
		{
			get
			{
				double returnValue;
				try
				{
					returnValue = System.Convert.ToDouble(this.currentRow["HOUR"]);
				}
				catch
				{
					returnValue = 0;
				}
				return returnValue;
			}
			set
			{
				this.currentRow["HOUR"] = value;
				this.param[GetParamSyntax() + "HOUR"] = value;
			}
		}
		public virtual double HOURLYRATE
		{
			get
			{
				double returnValue;
				try
				{
					returnValue = System.Convert.ToDouble(this.currentRow["HOURLYRATE"]);
				}
				catch
				{
					returnValue = 0;
				}
				return returnValue;
			}
			set
			{
				this.currentRow["HOURLYRATE"] = value;
				this.param[GetParamSyntax() + "HOURLYRATE"] = value;
			}
		}
		public virtual double DAILYRATE
		{
			get
			{
				double returnValue;
				try
				{
					returnValue = System.Convert.ToDouble(this.currentRow["DAILYRATE"]);
				}
				catch
				{
					returnValue = 0;
				}
				return returnValue;
			}
			set
			{
				this.currentRow["DAILYRATE"] = value;
				this.param[GetParamSyntax() + "DAILYRATE"] = value;
			}
		}
		public virtual double DAILYAMT
		{
			get
			{
				double returnValue;
				try
				{
					returnValue = System.Convert.ToDouble(this.currentRow["DAILYAMT"]);
				}
				catch
				{
					returnValue = 0;
				}
				return returnValue;
			}
			set
			{
				this.currentRow["DAILYAMT"] = value;
				this.param[GetParamSyntax() + "DAILYAMT"] = value;
			}
		}
		public virtual double HOURLYAMT
		{
			get
			{
				double returnValue;
				try
				{
					returnValue = System.Convert.ToDouble(this.currentRow["HOURLYAMT"]);
				}
				catch
				{
					returnValue = 0;
				}
				return returnValue;
			}
			set
			{
				this.currentRow["HOURLYAMT"] = value;
				this.param[GetParamSyntax() + "HOURLYAMT"] = value;
			}
		}
		public virtual double CV_AMT_EE
		{
			get
			{
				double returnValue;
				try
				{
					// An empty or non-numeric value in this column makes Convert throw
					// FormatException or InvalidCastException, and the getter then returns 0.
					returnValue = System.Convert.ToDouble(this.currentRow["CV_AMT_EE"]);
				}
				catch
				{
					returnValue = 0;
				}
				return returnValue;
			}
			set
			{
				this.currentRow["CV_AMT_EE"] = value;
				this.param[GetParamSyntax() + "CV_AMT_EE"] = value;
			}
		}
		public virtual double CV_AMT_ER
		{
			get
			{
				double returnValue;
				try
				{
					returnValue = System.Convert.ToDouble(this.currentRow["CV_AMT_ER"]);
				}
				catch
				{
					returnValue = 0;
				}
				return returnValue;
			}
			set
			{
				this.currentRow["CV_AMT_ER"] = value;
				this.param[GetParamSyntax() + "CV_AMT_ER"] = value;
			}
		}
		public virtual string BATCH_GROUP
		{
			get
			{
				string returnValue;
				try
				{
					returnValue = (string)this.currentRow["BATCH_GROUP"];
				}
				catch
				{
					returnValue = "";
				}
				return returnValue;
			}
			set
			{
				this.currentRow["BATCH_GROUP"] = value;
				this.param[GetParamSyntax() + "BATCH_GROUP"] = value;
			}
		}
		public virtual string TRIAL_RUN
		{
			get
			{
				string returnValue;
				try
				{
					// 'T' marks a trial row; the loads treat every other value, including NULL
					// read here as "", as non-trial.
					returnValue = (string)this.currentRow["TRIAL_RUN"];
				}
				catch
				{
					returnValue = "";
				}
				return returnValue;
			}
			set
			{
				this.currentRow["TRIAL_RUN"] = value;
				this.param[GetParamSyntax() + "TRIAL_RUN"] = value;
			}
		}
		public virtual double FIXED_CPF_EE
		{
			get
			{
				double returnValue;
				try
				{
					// GetPHTRXQuery does not select this column, so on rows from those loads the
					// indexer throws and the getter returns 0; a row from AddNew has it only when
					// the P_HTRX schema does.
					returnValue = System.Convert.ToDouble(this.currentRow["FIXED_CPF_EE"]);
				}
				catch
				{
					returnValue = 0;
				}
				return returnValue;
			}
			set
			{
				// The DataRow indexer throws ArgumentException when the current row lacks this
				// column, and param then keeps its earlier value.
				this.currentRow["FIXED_CPF_EE"] = value;
				this.param[GetParamSyntax() + "FIXED_CPF_EE"] = value;
			}
		}
		public virtual double FIXED_CPF_ER
		{
			get
			{
				double returnValue;
				try
				{
					returnValue = System.Convert.ToDouble(this.currentRow["FIXED_CPF_ER"]);
				}
				catch
				{
					returnValue = 0;
				}
				return returnValue;
			}
			set
			{
				this.currentRow["FIXED_CPF_ER"] = value;
				this.param[GetParamSyntax() + "FIXED_CPF_ER"] = value;
			}
		}
		public virtual double FIXED_SDF
		{
			get
			{
				double returnValue;
				try
				{
					returnValue = System.Convert.ToDouble(this.currentRow["FIXED_SDF"]);
				}
				catch
				{
					returnValue = 0;
				}
				return returnValue;
			}
			set
			{
				this.currentRow["FIXED_SDF"] = value;
				this.param[GetParamSyntax() + "FIXED_SDF"] = value;
			}
		}
		public virtual double FIXED_FWL
		{
			get
			{
				double returnValue;
				try
				{
					returnValue = System.Convert.ToDouble(this.currentRow["FIXED_FWL"]);
				}
				catch
				{
					returnValue = 0;
				}
				return returnValue;
			}
			set
			{
				this.currentRow["FIXED_FWL"] = value;
				this.param[GetParamSyntax() + "FIXED_FWL"] = value;
			}
		}
		public virtual string ADJ_BASIC
		{
			get
			{
				string returnValue;
				try
				{
					returnValue = (string)this.currentRow["ADJ_BASIC"];
				}
				catch
				{
					// Falls back to "F", matching the InitializeParam default, rather than to an
					// empty string.
					returnValue = "F";
				}
				return returnValue;
			}
			set
			{
				this.currentRow["ADJ_BASIC"] = value;
				this.param[GetParamSyntax() + "ADJ_BASIC"] = value;
			}
		}
	}
}
