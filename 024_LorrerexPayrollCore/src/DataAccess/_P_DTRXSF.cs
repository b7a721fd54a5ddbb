/*
 * Gives read and write access to the 'SHIFT' rows of a payroll transaction table through one
 * in-memory DataSet and a movable "current row". The LoadAll, LoadByKey and LoadByKeyStatus
 * methods fill the DataSet and point currentRow at a row; Rewind and MoveNext walk the rows
 * through the table's DefaultView. The typed properties read currentRow and, on set, write both
 * the row and the shared param dictionary. Save later turns that dictionary into INSERT, UPDATE or
 * DELETE commands. Amount columns are read and written through SQL fragments from
 * DoEncryptDecrypt, not as plain column names. The table name depends on a config setting and can
 * be switched at load time.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

using Advantage.Data.Provider;
using System.Security.Cryptography;
using Lorrerex.PayrollCore.Connection;
using System.Web;

namespace Lorrerex.PayrollCore.DataAccess
{
	/// <summary>
	/// DAO for the shift records ('SHIFT' transactions) of the payroll transaction table.
	/// </summary>
	public class _P_DTRXSF: Lorrerex.PayrollCore.Connection.myDBConnect
	{
		/// <summary>
		/// Returned by GetTransaction and attached to every command this class builds; when it is
		/// null, commands are given a null transaction.
		/// </summary>
		public IDbTransaction transaction;
        /// <summary>
        /// Replaced by AddNew, by each LoadByKey overload and by Save, so it always holds the
        /// adapter of the most recent of those calls. LoadAll and LoadByKeyLEPeriod's sibling
        /// LoadAll use a local adapter and leave it unchanged.
        /// </summary>
        public IDbDataAdapter dataAdapter;
        /// <summary>
        /// When set, GetConnection returns it in place of the inherited ActiveConnection, so every
        /// command runs on this connection.
        /// </summary>
        public IDbConnection connection;

        /// <summary>
        /// Constants used as column indexes into currentRow by the typed properties. The SELECT
        /// list from GetPHTRXQuery also returns CURR_CODE, FAMOUNT, BASE_EXCHANGE_RATE, SPLIT_AMT,
        /// SECTION, DIVISION and CLASSIFICATION_CODE, which have no constant or property here.
        /// </summary>
        public class ColumnNames
		{
			 public const string ID   						= "ID";
			 public const string PERIOD   						= "PERIOD";
			 public const string CYCLE   						= "CYCLE";
			 public const string EMPCODE   						= "EMPCODE";
			 public const string NO   						= "NO";
			 public const string PAYCODE   						= "PAYCODE";
			 public const string SCURR_CODE   						= "SCURR_CODE";
			 public const string AMT_EE   						= "AMT_EE";
			 public const string AMT_ER   						= "AMT_ER";
			 public const string DEPARTMENT   						= "DEPARTMENT";
			 public const string COSTCENTER   						= "COSTCENTER";
			 public const string CATEGORY   						= "CATEGORY";
			 public const string COMPANY   						= "COMPANY";
			 public const string TRANSTYPE   						= "TRANSTYPE";
			 public const string CPFREFERENCE   						= "CPFREFERENCE";
			 public const string CPFTYPE   						= "CPFTYPE";
			 public const string FCURR_CODE   						= "FCURR_CODE";
			 public const string EXCHANGE_RATE   						= "EXCHANGE_RATE";
			 public const string FAMOUNT_ER   						= "FAMOUNT_ER";
			 public const string FAMOUNT_EE   						= "FAMOUNT_EE";
			 public const string FREQUENCY   						= "FREQUENCY";
			 public const string RATE   						= "RATE";
			 public const string FACTOR   						= "FACTOR";
			 public const string OT_TYPE   						= "OT_TYPE";
			 public const string DESCR   						= "DESCR";
			 public const string DAY   						= "DAY";
			 public const string HOUR   						= "HOUR";
			 public const string HOURLYRATE   						= "HOURLYRATE";
			 public const string DAILYRATE   						= "DAILYRATE";
			 public const string DAILYAMT   						= "DAILYAMT";
			 public const string HOURLYAMT   						= "HOURLYAMT";
			 public const string CV_AMT_EE   						= "CV_AMT_EE";
			 public const string CV_AMT_ER   						= "CV_AMT_ER";
			 public const string BATCH_GROUP   						= "BATCH_GROUP";
			 public const string TRIAL_RUN   						= "TRIAL_RUN";
			
		}

		/// <summary>
		/// The row that every property getter and setter works on; null until AddNew, a load that
		/// finds rows, or Rewind on a non-empty view sets it.
		/// </summary>
		private DataRow currentRow   = null;
		/// <summary>
		/// Enumerator over dataSet.Tables[0].DefaultView created by Rewind and advanced by
		/// MoveNext; null when the view is empty or Rewind has not run.
		/// </summary>
		private IEnumerator enumerator = null;
		/// <summary>
		/// The condition 1=0 makes the query return no rows, so AddNew gets only the column schema.
		/// It always names P_HTRX, whatever tablename holds.
		/// </summary>
		private string SelectSQL = "SELECT * FROM P_HTRX WHERE TRANSTYPE = 'SHIFT' AND 1=0";
		
		/// <summary>
		/// Holds every row loaded or added by this instance in Tables[0]; Fill adds to that table,
		/// so rows from earlier loads remain until ClearDataSet is called.
		/// </summary>
		protected DataSet dataSet = new DataSet();

		/// <summary>
		/// Shared parameter values keyed by GetParamSyntax() plus column name. Property setters
		/// write into it and Save builds its commands from it, so the values saved are the last
		/// ones set through the properties. The load methods use their own local dictionaries and
		/// leave this one untouched.
		/// </summary>
		public Dictionary<string, object> param = new Dictionary<string, object>();
        /// <summary>
        /// Resolved once per instance: AppSettings "TriggerTurboProcess" equal to "1" selects
        /// P_HTRX_TRAX, a missing or any other value selects P_HTRX. The five-argument LoadByKey
        /// overload overwrites it for all later calls on this instance, Save included.
        /// </summary>
        private string tablename = ((ConfigurationManager.AppSettings["TriggerTurboProcess"] != null) && (ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1")) ? "P_HTRX_TRAX" : "P_HTRX";


		/// <summary>
		/// Creates every parameter key up front with a null value, so CreateParameters receives the
		/// full set even if only some properties are set before Save.
		/// </summary>
		public _P_DTRXSF()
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
			param.Add(GetParamSyntax() + "CPFREFERENCE", null);
			param.Add(GetParamSyntax() + "TRANSTYPE", null);
			param.Add(GetParamSyntax() + "CPFTYPE", null);
			param.Add(GetParamSyntax() + "EXCHANGE_RATE", null);
			param.Add(GetParamSyntax() + "FCURR_CODE", null);
			param.Add(GetParamSyntax() + "FAMOUNT_EE", null);
			param.Add(GetParamSyntax() + "FAMOUNT_ER", null);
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
		}

		/// <summary>
		/// Runs the default constructor first so param is populated, then keeps the transaction for
		/// GetTransaction.
		/// </summary>
		public _P_DTRXSF(IDbTransaction transaction) : this()        
		{
			this.transaction = transaction;
		}

        /// <summary>
        ///  To Connect to Multitenants
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="transaction"></param>
        public _P_DTRXSF(IDbConnection connection, IDbTransaction transaction)
            : this()
        {
            // Both values are only stored; GetConnection and GetTransaction hand them to each
            // command built later.
            this.transaction = transaction;
            this.connection = connection;
        }
		
		/// <summary>
		/// Builds the SELECT column list shared by all load methods. Columns such as AMT_EE, RATE
		/// and the rate and amount columns are not named directly but replaced by the fragment
		/// DoEncryptDecrypt returns for that column name with the flag true. Other columns are
		/// bracketed names taken as stored.
		/// </summary>
		protected string GetPHTRXQuery()
		{
            string PHTRXQuery = "[ID],[PERIOD] ,[CYCLE] ,[EMPCODE],[NO],[PAYCODE]," + DoEncryptDecrypt("AMT_EE", true) + "," + DoEncryptDecrypt("AMT_ER", true) + ",[DEPARTMENT] ,[COSTCENTER],[CATEGORY],[COMPANY] \r\n " +
                                      ",[TRANSTYPE] ,[CPFREFERENCE],[CPFTYPE],[CURR_CODE],[FAMOUNT]," + DoEncryptDecrypt("RATE", true) + ",[FREQUENCY],[OT_TYPE],[DESCR],[DAY],[HOUR]," + DoEncryptDecrypt("HOURLYRATE", true) + "\r\n " +
                                      "," + DoEncryptDecrypt("DAILYRATE", true) + "," + DoEncryptDecrypt("DAILYAMT", true) + "," + DoEncryptDecrypt("HOURLYAMT", true) + ",[SCURR_CODE],[FCURR_CODE],[EXCHANGE_RATE]," + DoEncryptDecrypt("FAMOUNT_EE", true) + ",[FAMOUNT_ER]," + DoEncryptDecrypt("CV_AMT_EE", true) + "," + DoEncryptDecrypt("CV_AMT_ER", true) + "\r\n " +
                                      ",[BASE_EXCHANGE_RATE],[FACTOR],[BATCH_GROUP],[TRIAL_RUN],[SPLIT_AMT],[SECTION],[DIVISION],[CLASSIFICATION_CODE]";
			return PHTRXQuery;
		}


		/// <summary>
		/// Resets every param entry after Save: 0 for numeric columns, an empty string for text
		/// columns, with ID set to 0. Callers must set ID again before a later update or delete,
		/// since the commands filter on it.
		/// </summary>
		public virtual void InitializeParam()
		{	
			param[GetParamSyntax()+ "ID"] = 0;
			param[GetParamSyntax()+ "PERIOD"] = "";
			param[GetParamSyntax()+ "CYCLE"] = "";
			param[GetParamSyntax()+ "EMPCODE"] = "";
			param[GetParamSyntax()+ "NO"] = 0;
			param[GetParamSyntax()+ "PAYCODE"] = "";
			param[GetParamSyntax()+ "SCURR_CODE"] = "";
			param[GetParamSyntax()+ "AMT_EE"] = 0;
			param[GetParamSyntax()+ "AMT_ER"] = 0;
			param[GetParamSyntax()+ "DEPARTMENT"] = "";
			param[GetParamSyntax()+ "COSTCENTER"] = "";
			param[GetParamSyntax()+ "CATEGORY"] = "";
			param[GetParamSyntax()+ "COMPANY"] = "";
			param[GetParamSyntax()+ "TRANSTYPE"] = "";
			param[GetParamSyntax()+ "CPFREFERENCE"] = "";
			param[GetParamSyntax()+ "CPFTYPE"] = "";
			param[GetParamSyntax()+ "FCURR_CODE"] = "";
			param[GetParamSyntax()+ "EXCHANGE_RATE"] = 0;
			param[GetParamSyntax()+ "FAMOUNT_ER"] = 0;
			param[GetParamSyntax()+ "FAMOUNT_EE"] = 0;
			param[GetParamSyntax()+ "FREQUENCY"] = 0;
			param[GetParamSyntax()+ "RATE"] = 0;
			param[GetParamSyntax()+ "FACTOR"] = 0;
			param[GetParamSyntax()+ "OT_TYPE"] = "";
			param[GetParamSyntax()+ "DESCR"] = "";
			param[GetParamSyntax()+ "DAY"] = 0;
			param[GetParamSyntax()+ "HOUR"] = 0;
			param[GetParamSyntax()+ "HOURLYRATE"] = 0;
			param[GetParamSyntax()+ "DAILYRATE"] = 0;
			param[GetParamSyntax()+ "DAILYAMT"] = 0;
			param[GetParamSyntax()+ "HOURLYAMT"] = 0;
			param[GetParamSyntax()+ "CV_AMT_EE"] = 0;
			param[GetParamSyntax()+ "CV_AMT_ER"] = 0;
			param[GetParamSyntax()+ "BATCH_GROUP"] = 0;
			param[GetParamSyntax()+ "TRIAL_RUN"] = "";

		}
		
		/// <summary>
		/// Appends a new Added row and makes it current; its values must then be set through the
		/// properties before Save inserts it.
		/// </summary>
		public virtual void AddNew()
		{
			// Only the first call on an empty DataSet queries the database, running SelectSQL to
			// create Tables[0] with the table's columns; later calls reuse that schema.
			// ClearDataSet keeps the table, so no refill happens after it.
			if (dataSet.Tables.Count == 0) 
			{
				IDbCommand cmd = this.GetCommand();
				cmd.Connection = this.GetConnection();									
				cmd.CommandType = CommandType.Text;
				cmd.Transaction = this.GetTransaction();
				cmd.CommandText = SelectSQL;
				
				dataAdapter = GetAdapter();
				dataAdapter.SelectCommand = cmd;
				dataAdapter.Fill(dataSet);												
			}
			// The row is added to the same table as any loaded rows, so Save sees both loaded
			// changes and new rows together.
			currentRow = dataSet.Tables[0].NewRow();		
			dataSet.Tables[0].Rows.Add(currentRow);			
		}
		
		/// <summary>
		/// Loads every SHIFT row of tablename for one trial state and returns true when the table
		/// then has at least one row. A TRIAL of 'T' selects TRIAL_RUN = 'T'; any other character
		/// selects the other rows.
		/// </summary>
		public virtual bool LoadAll(char TRIAL)
		{
			bool retValue = false;

			IDbDataAdapter adapter;
			// The NULL test in the else branch is needed because TRIAL_RUN <> 'T' is not true for
			// NULL, so those rows would otherwise be dropped from the non-trial set.
			if (TRIAL =='T')
				adapter = GetAdapter("SELECT " + GetPHTRXQuery() + " FROM " + tablename + " WHERE TRANSTYPE = 'SHIFT' AND TRIAL_RUN ='T';", GetConnectString);
			else
				adapter = GetAdapter("SELECT " + GetPHTRXQuery() + " FROM " + tablename +  " WHERE TRANSTYPE = 'SHIFT' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);", GetConnectString);

			// The adapter from GetAdapter(sql, GetConnectString) is rebound to this instance's
			// transaction and connection before Fill, so multitenant or transactional callers read
			// on their own connection.
			adapter.SelectCommand.Transaction = GetTransaction();
			adapter.SelectCommand.Connection = GetConnection();
			adapter.Fill(dataSet);
			
			// Counts all rows in Tables[0], including rows from earlier loads, so true can also
			// mean rows were already present.
			if(dataSet.Tables[0].Rows.Count > 0) 
			{
				currentRow = dataSet.Tables[0].Rows[0];
				retValue = true;
			}

			// Makes currentRow the first row of the DefaultView and prepares MoveNext; on an empty
			// table currentRow ends up null.
			Rewind();

			return retValue;
		}
		
		/// <summary>
		/// Looks up one row by its ID and the trial state, making Rows[0] current. This overload
		/// filters only on ID and TRIAL_RUN and adds no TRANSTYPE condition.
		/// </summary>
		public virtual bool LoadByKey(int ID, char TRIAL)
		{
			bool retValue = false;
			
			// This local dictionary hides the param field, so the lookup key never changes the
			// values Save will use.
			Dictionary<string, object> param = new System.Collections.Generic.Dictionary<string, object>();
			param.Add(GetParamSyntax()+ "ID", ID);
						
			IDbCommand cmd = CreateParameters(param);
			cmd.Connection = this.GetConnection();		
			cmd.Transaction = this.GetTransaction();
			cmd.CommandType = CommandType.Text;
			// With TRIAL 'T' the query matches only trial rows; any other character matches rows
			// whose TRIAL_RUN is not 'T' or is NULL.
			if (TRIAL =='T')
				cmd.CommandText = "SELECT " + GetPHTRXQuery() + " FROM "+ tablename +" WHERE ID = " + GetParamSyntax()+ "ID AND TRIAL_RUN='T';";
			else
				cmd.CommandText = "SELECT " + GetPHTRXQuery()+ " FROM "+ tablename + " WHERE ID = " + GetParamSyntax()+ "ID AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";

            dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;
			dataAdapter.Fill(dataSet);
			
			if(dataSet.Tables[0].Rows.Count > 0) 
			{
				currentRow = dataSet.Tables[0].Rows[0];
				retValue = true;
			}				
			
			return retValue;
		}		
		
		/// <summary>
		/// Loads the SHIFT rows for one PERIOD and EMPCODE across all cycles, matching PERIOD by
		/// equality. It returns true when Tables[0] holds any row afterwards.
		/// </summary>
		public virtual bool LoadByKeyLEPeriod(string PERIOD, string EMPCODE, char TRIAL)
		{
			bool retValue = false;
			
			Dictionary<string, object> param = new System.Collections.Generic.Dictionary<string, object>();
			// Both inputs are trimmed before binding, so a null PERIOD or EMPCODE throws here
			// before any query runs.
			param.Add(GetParamSyntax()+ "PERIOD", PERIOD.Trim());
			param.Add(GetParamSyntax()+ "EMPCODE", EMPCODE.Trim());
						
			IDbCommand cmd = CreateParameters(param);
			cmd.Connection = this.GetConnection();		
			cmd.Transaction = this.GetTransaction();
			cmd.CommandType = CommandType.Text;
			if (TRIAL =='T')
				cmd.CommandText = "SELECT "+GetPHTRXQuery()+" FROM "+tablename+" WHERE PERIOD = " + GetParamSyntax()+ "PERIOD AND EMPCODE = " + GetParamSyntax()+ "EMPCODE AND TRANSTYPE = 'SHIFT' AND TRIAL_RUN ='T';";
			else
				cmd.CommandText = "SELECT "+GetPHTRXQuery()+" FROM "+tablename+" WHERE PERIOD = " + GetParamSyntax()+ "PERIOD AND EMPCODE = " + GetParamSyntax()+ "EMPCODE AND TRANSTYPE = 'SHIFT' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";

            dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;
			dataAdapter.Fill(dataSet);
			
			if(dataSet.Tables[0].Rows.Count > 0) 
			{
				currentRow = dataSet.Tables[0].Rows[0];
				retValue = true;
			}				
			param.Clear();
			return retValue;
		}

        /// <summary>
        /// Chooses the table for this and every later call on the instance: true selects
        /// P_HTRX_TRAX, false P_HTRX, replacing the config choice made at construction. It then
        /// delegates to the four-argument overload.
        /// </summary>
        public virtual bool LoadByKey(string PERIOD , string CYCLE, string EMPCODE, char TRIAL,bool IS_PROCESS)
        {
            if (IS_PROCESS)
                tablename = "P_HTRX_TRAX";
            else
                tablename = "P_HTRX";
            return LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL);
        }

		/// <summary>
		/// Loads all SHIFT rows of one employee, period and cycle for the given trial state, sorted
		/// by NO. Rows[0] becomes current, but the enumerator is not reset, so call Rewind before
		/// iterating with MoveNext.
		/// </summary>
		public virtual bool LoadByKey(string PERIOD , string CYCLE, string EMPCODE, char TRIAL)
		{
			bool retValue = false;
			
			Dictionary<string, object> param = new System.Collections.Generic.Dictionary<string, object>();
			param.Add(GetParamSyntax()+ "PERIOD", PERIOD);
			param.Add(GetParamSyntax()+ "CYCLE", CYCLE);
			param.Add(GetParamSyntax()+ "EMPCODE", EMPCODE);
						
			IDbCommand cmd = CreateParameters(param);
			cmd.Connection = this.GetConnection();				
			cmd.Transaction = this.GetTransaction();
			cmd.CommandType = CommandType.Text;
			// ORDER BY [NO] fixes the fill order, so Rows[0] is the row with the lowest NO among
			// those loaded by this call when the table was empty beforehand.
			if (TRIAL=='T')
				cmd.CommandText = "SELECT "+GetPHTRXQuery()+" FROM "+tablename+" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE = 'SHIFT' AND TRIAL_RUN='T' ORDER BY [NO];";
			else
				cmd.CommandText = "SELECT "+GetPHTRXQuery()+" FROM "+tablename+" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE = 'SHIFT' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL)  ORDER BY [NO];";

            dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;
			dataAdapter.Fill(dataSet);
			
			if(dataSet.Tables[0].Rows.Count > 0) 
			{
				currentRow = dataSet.Tables[0].Rows[0];
				retValue = true;
			}				
			param.Clear();
			return retValue;
		}		

		/// <summary>
		/// Like the four-argument overload but also matches PAYCODE, and without a sort order; true
		/// when Tables[0] holds any row afterwards.
		/// </summary>
		public virtual bool LoadByKey(string PERIOD, string CYCLE, string EMPCODE, string PAYCODE, char TRIAL)
		{
			bool retValue = false;
			
			Dictionary<string, object> param = new System.Collections.Generic.Dictionary<string, object>();
			param.Add(GetParamSyntax()+ "PERIOD", PERIOD);
			param.Add(GetParamSyntax()+ "CYCLE", CYCLE);
			param.Add(GetParamSyntax()+ "EMPCODE", EMPCODE);
			param.Add(GetParamSyntax()+ "PAYCODE", PAYCODE);
						
			IDbCommand cmd = CreateParameters(param);
			cmd.Connection = this.GetConnection();		
			cmd.Transaction = this.GetTransaction();
			cmd.CommandType = CommandType.Text;
			if (TRIAL == 'T')
				cmd.CommandText = "SELECT "+GetPHTRXQuery()+" FROM "+tablename+" WHERE PERIOD = " + GetParamSyntax()+ "PERIOD AND CYCLE = " + GetParamSyntax()+ "CYCLE AND EMPCODE = " + GetParamSyntax()+ "EMPCODE AND PAYCODE = " + GetParamSyntax()+ "PAYCODE AND TRANSTYPE='SHIFT' AND TRIAL_RUN='T';";
			else
				cmd.CommandText = "SELECT "+GetPHTRXQuery()+" FROM "+tablename+" WHERE PERIOD = " + GetParamSyntax()+ "PERIOD AND CYCLE = " + GetParamSyntax()+ "CYCLE AND EMPCODE = " + GetParamSyntax()+ "EMPCODE AND PAYCODE = " + GetParamSyntax()+ "PAYCODE AND TRANSTYPE='SHIFT' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";

            dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;
			dataAdapter.Fill(dataSet);
			
			if(dataSet.Tables[0].Rows.Count > 0) 
			{
				currentRow = dataSet.Tables[0].Rows[0];
				retValue = true;
			}				
			
			param.Clear();
			return retValue;
		}		
		
		/// <summary>
		/// The int STATUS argument is matched against the NO column, not against a status column.
		/// </summary>
		public virtual bool LoadByKey(string PERIOD, string CYCLE, string EMPCODE, int STATUS, char TRIAL)
		{
			bool retValue = false;
			
			Dictionary<string, object> param = new System.Collections.Generic.Dictionary<string, object>();
			param.Add(GetParamSyntax()+ "PERIOD", PERIOD);
			param.Add(GetParamSyntax()+ "CYCLE", CYCLE);
			param.Add(GetParamSyntax()+ "EMPCODE", EMPCODE);
			// The key NO is used so the parameter name in the WHERE clause below lines up with
			// this entry.
			param.Add(GetParamSyntax()+ "NO", STATUS);
			
			
			IDbCommand cmd = CreateParameters(param);
			cmd.Connection = this.GetConnection();													
			cmd.Transaction = this.GetTransaction();
			cmd.CommandType = CommandType.Text;

			if (TRIAL == 'T')
				cmd.CommandText = "SELECT "+GetPHTRXQuery()+" FROM "+tablename+" WHERE PERIOD = " + GetParamSyntax()+ "PERIOD AND CYCLE = " + GetParamSyntax()+ "CYCLE AND EMPCODE = " + GetParamSyntax()+ "EMPCODE AND NO = " + GetParamSyntax()+ "NO AND TRANSTYPE='SHIFT' AND TRIAL_RUN='T';";
			else
				cmd.CommandText = "SELECT "+GetPHTRXQuery()+" FROM "+tablename+" WHERE PERIOD = " + GetParamSyntax()+ "PERIOD AND CYCLE = " + GetParamSyntax()+ "CYCLE AND EMPCODE = " + GetParamSyntax()+ "EMPCODE AND NO = " + GetParamSyntax()+ "NO AND TRANSTYPE='SHIFT' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";

            dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;
			dataAdapter.Fill(dataSet);
			
			if(dataSet.Tables[0].Rows.Count > 0) 
			{
				// Rewind positions the enumerator on the first view row so MoveNext continues from
				// the second; currentRow is then set to Rows[0] directly.
				Rewind();
				currentRow = dataSet.Tables[0].Rows[0];
				retValue = true;
			}				
			
			param.Clear();
			return retValue;
		}

		/// <summary>
		/// Matches the SHIFT_DESC argument against the PAYCODE column, along with period, cycle,
		/// employee and trial state.
		/// </summary>
		public virtual bool LoadByKeyStatus(string PERIOD, string CYCLE, string EMPCODE, string SHIFT_DESC, char TRIAL)
		{
			bool retValue = false;
			
			Dictionary<string, object> param = new System.Collections.Generic.Dictionary<string, object>();
			param.Add(GetParamSyntax()+ "PERIOD", PERIOD);
			param.Add(GetParamSyntax()+ "CYCLE", CYCLE);
			param.Add(GetParamSyntax()+ "EMPCODE", EMPCODE);
			// SHIFT_DESC is a parameter name only used in this query; it is not a key of the param
			// field.
			param.Add(GetParamSyntax()+ "SHIFT_DESC", SHIFT_DESC);
			

			IDbCommand cmd = CreateParameters(param);
			cmd.Connection = this.GetConnection();	
			cmd.Transaction = this.GetTransaction();
			cmd.CommandType = CommandType.Text;
			if (TRIAL == 'T')
				cmd.CommandText = "SELECT "+GetPHTRXQuery()+" FROM "+tablename +" WHERE PERIOD = " + GetParamSyntax()+ "PERIOD AND CYCLE = " + GetParamSyntax()+ "CYCLE AND EMPCODE = " + GetParamSyntax()+ "EMPCODE AND PAYCODE = " + GetParamSyntax()+ "SHIFT_DESC AND TRANSTYPE='SHIFT' AND TRIAL_RUN='T';";
			else
				cmd.CommandText = "SELECT "+GetPHTRXQuery()+" FROM "+tablename+" WHERE PERIOD = " + GetParamSyntax()+ "PERIOD AND CYCLE = " + GetParamSyntax()+ "CYCLE AND EMPCODE = " + GetParamSyntax()+ "EMPCODE AND PAYCODE = " + GetParamSyntax()+ "SHIFT_DESC AND TRANSTYPE='SHIFT' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
			dataAdapter.Fill(dataSet);
			
			if(dataSet.Tables[0].Rows.Count > 0) 
			{
				Rewind();
				currentRow = dataSet.Tables[0].Rows[0];
				retValue = true;
			}				
			
			param.Clear();
			return retValue;
		}

		/// <summary>
		/// Writes pending changes of Tables[0] back to tablename. iSelection picks the column set
		/// of the INSERT and UPDATE commands: 1 and 2 are narrower forms and any other value writes
		/// the full column list. Tables[0] must exist, so AddNew or a load has to run first.
		/// </summary>
		public virtual void Save(int iSelection)
		{
			bool bInsert = false; 
			bool bUpdate = false; 
			bool bDelete = false;
			
			try
			{
				// checks the whole dataset to see if theres any insert, update or delete
				// and set the flag to true
				if(dataSet.Tables[0].Rows.Count > 0) 
				{
					// Scans row states so only the commands actually needed are built. For
					// example, rows in states Added, Unchanged and Deleted set bInsert and
					// bDelete, so no UPDATE command is created.
					foreach(DataRow row in dataSet.Tables[0].Rows) 
					{
						switch (row.RowState) 
						{
							case DataRowState.Added: bInsert = true; break;
							case DataRowState.Modified: bUpdate= true; break;
							case DataRowState.Deleted: bDelete= true; break;
						}
					}
				}

				// A fresh adapter is used, so the select command from an earlier load is not
				// carried into the update.
				dataAdapter = GetAdapter();
				if (bInsert) 
				{
					dataAdapter.InsertCommand = CreateInsertCommand(param, iSelection);
					dataAdapter.InsertCommand.Connection = GetConnection();
					dataAdapter.InsertCommand.Transaction = GetTransaction();
				}
				if (bUpdate) 
				{
					dataAdapter.UpdateCommand = CreateUpdateCommand(param, iSelection);
					dataAdapter.UpdateCommand.Connection = GetConnection();
					dataAdapter.UpdateCommand.Transaction = GetTransaction();
				}
				if (bDelete) 
				{
					dataAdapter.DeleteCommand = CreateDeleteCommand(param);
					dataAdapter.DeleteCommand.Connection = GetConnection();
					dataAdapter.DeleteCommand.Transaction = GetTransaction();
				}
				// The adapter runs the matching command for each changed row; the command texts
				// and parameter values come from param, so each changed row is written with the
				// same param values.
				dataAdapter.Update(dataSet);
				// Runs only after Update succeeds, so on failure param keeps its values for
				// inspection or a retry.
				InitializeParam();
			}
			catch(Exception ex)
			{
				// The new exception carries only the message text; the original exception type and
				// stack trace are not kept as an inner exception.
				throw new Exception("Error found with details: \n\t" + ex.Message);
			}

		}

        /// <summary>
        /// To handle Multitenants
        /// </summary>
        /// <returns></returns>
        public IDbConnection GetConnection()
        {
            // The stored connection from the multitenant constructor takes precedence; otherwise
            // the inherited ActiveConnection is used.
            if (connection != null)
                return connection;
            return this.ActiveConnection;
        }
		
		public IDbTransaction GetTransaction()
        {
            return transaction;
        }

        public virtual void DeleteCurrentRow()
		{
			// With no current row nothing happens. On a row that was added and never saved, Delete
			// removes it from the table at once; on a loaded row it marks the row Deleted so Save
			// issues the DELETE.
			if(currentRow != null)
			{
				currentRow.Delete();		
			}
		}
		
		/// <summary>
		/// Returns Detached when there is no current row, which also covers a never-loaded instance
		/// only if Tables[0] exists, since the indexer is read first.
		/// </summary>
		public DataRowState RowState()
		{
			if(dataSet.Tables[0] != null && currentRow != null)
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
				int retVal = 0;
				if(dataSet.Tables.Count > 0 && dataSet.Tables[0] != null) 
				{
					// Counts the DefaultView, whose default filter leaves out deleted rows. For
					// example, after loading 3 rows and deleting one, Rows.Count stays 3 while
					// RowCount returns 2.
					retVal = dataSet.Tables[0].DefaultView.Count;
				}				
				return retVal;
			}
		}		

		/// <summary>
		/// Resets iteration to the start of the DefaultView; with an empty view both currentRow and
		/// enumerator stay null, and MoveNext then returns false.
		/// </summary>
		public void Rewind()
		{				
			currentRow = null;
			enumerator = null;
			
			if(dataSet.Tables[0] != null) 
			{				
				if(dataSet.Tables[0].DefaultView.Count > 0)
				{									
					// MoveNext is called once here so the enumerator already sits on the first
					// row, matching currentRow; the next MoveNext call moves to the second row.
					enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
					enumerator.MoveNext();
					DataRowView dataRowView = enumerator.Current as DataRowView;					
					currentRow = dataRowView.Row;
				}
			}
		}

		/// <summary>
		/// Advances currentRow to the next view row and returns true, or returns false at the end
		/// and leaves currentRow on the last row it reached.
		/// </summary>
		public bool MoveNext()
		{
			bool bRetVal = false;
			// A null enumerator, from no Rewind or an empty view, makes this return false without
			// touching currentRow.
			if(enumerator != null && enumerator.MoveNext()) 
			{				
				DataRowView dataRowView = enumerator.Current as DataRowView;
				currentRow = dataRowView.Row;
				bRetVal = true;				
			}
			
			return bRetVal;
		}

		/// <summary>
		/// Removes all rows but keeps the table and its columns, so later loads and AddNew reuse
		/// the schema.
		/// </summary>
		public bool ClearDataSet()
		{
			bool bRetVal = false;
			dataSet.Clear();
			// Returns false when no table exists yet, even though nothing is left to clear.
			if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
				bRetVal = true;
			
			return bRetVal;
		}

		/// <summary>
		/// Exposes the live DataSet; changes made through it are seen by the properties, RowCount
		/// and Save.
		/// </summary>
		public DataSet GetDataSet 
		{
			get 
			{				
				return dataSet;				
			}
		}
        
        /// <summary>
        /// Builds the INSERT from the param dictionary. TRANSTYPE is always the literal 'SHIFT', so
        /// the TRANSTYPE param is not used. Encrypted columns take the DoEncryptDecrypt fragment
        /// for the current param value with flag false, spliced into the SQL text at build time.
        /// </summary>
        protected IDbCommand CreateInsertCommand(Dictionary<string, object> param, int iSelection)
        {
            IDbCommand myCommand = CreateParameters(param);
            myCommand.CommandType = CommandType.Text;
            // Mode 1 writes 21 columns, including CPFREFERENCE, but no CV, FAMOUNT, CPFTYPE or
            // hour and day columns.
            if (iSelection == 1)
            {
                myCommand.CommandText = @"INSERT INTO " + tablename + "(PERIOD, CYCLE, EMPCODE, NO, PAYCODE, SCURR_CODE, AMT_EE, AMT_ER, DEPARTMENT, COSTCENTER, CATEGORY, COMPANY, TRANSTYPE, FCURR_CODE, EXCHANGE_RATE, RATE, FREQUENCY, DESCR, BATCH_GROUP, TRIAL_RUN, CPFREFERENCE) " +
                                          "VALUES (" + GetParamSyntax() + "PERIOD, " + GetParamSyntax() + "CYCLE, " + GetParamSyntax() + "EMPCODE, " + GetParamSyntax()
                                          + "NO, " + GetParamSyntax() + "PAYCODE, " + GetParamSyntax() + "SCURR_CODE, " + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) + "," + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "AMT_ER"].ToString(), false) + "," + GetParamSyntax()
                                          + "DEPARTMENT, " + GetParamSyntax() + "COSTCENTER, " + GetParamSyntax() + "CATEGORY, " + GetParamSyntax() + "COMPANY, 'SHIFT', " + GetParamSyntax()
                                          + "FCURR_CODE, " + GetParamSyntax() + "EXCHANGE_RATE, " + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(), false) + "," + GetParamSyntax() + "FREQUENCY, " + GetParamSyntax()
                                          + "DESCR, " + GetParamSyntax() + "BATCH_GROUP, " + GetParamSyntax() + "TRIAL_RUN, " + GetParamSyntax() + "CPFREFERENCE);";
            }
            else if (iSelection == 2)
            {
                // Mode 2 is mode 1 plus CV_AMT_EE and FAMOUNT_EE, both passed through
                // DoEncryptDecrypt.
                myCommand.CommandText = @"INSERT INTO " + tablename + "(PERIOD, CYCLE, EMPCODE, NO, PAYCODE, SCURR_CODE, AMT_EE, AMT_ER, CV_AMT_EE,FAMOUNT_EE,DEPARTMENT, COSTCENTER, CATEGORY, COMPANY, TRANSTYPE, FCURR_CODE, EXCHANGE_RATE, RATE, FREQUENCY, DESCR, BATCH_GROUP, TRIAL_RUN, CPFREFERENCE) " +
                                          "VALUES (" + GetParamSyntax() + "PERIOD, " + GetParamSyntax() + "CYCLE, " + GetParamSyntax() + "EMPCODE, " + GetParamSyntax()
                                          + "NO, " + GetParamSyntax() + "PAYCODE, " + GetParamSyntax() + "SCURR_CODE, " + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) + "," + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "AMT_ER"].ToString(), false) + "," + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_EE"].ToString(), false) + "," + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_EE"].ToString(), false) + "," + GetParamSyntax()
                                          + "DEPARTMENT, " + GetParamSyntax() + "COSTCENTER, " + GetParamSyntax() + "CATEGORY, " + GetParamSyntax() + "COMPANY, 'SHIFT', " + GetParamSyntax()
                                          + "FCURR_CODE, " + GetParamSyntax() + "EXCHANGE_RATE, " + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(), false) + "," + GetParamSyntax() + "FREQUENCY, " + GetParamSyntax()
                                          + "DESCR, " + GetParamSyntax() + "BATCH_GROUP, " + GetParamSyntax() + "TRIAL_RUN, " + GetParamSyntax() + "CPFREFERENCE);";
            }
            else
            {
                // Any other iSelection writes 34 columns, CPFTYPE, FACTOR, OT_TYPE, DAY and HOUR
                // among them, with FAMOUNT_ER and the rate and amount columns spliced from
                // DoEncryptDecrypt.
                myCommand.CommandText = @"INSERT INTO " + tablename + "(PERIOD, CYCLE, EMPCODE, NO, PAYCODE, SCURR_CODE, AMT_EE, AMT_ER, DEPARTMENT, COSTCENTER, CATEGORY, COMPANY, TRANSTYPE, CPFREFERENCE, CPFTYPE, FCURR_CODE, EXCHANGE_RATE, FAMOUNT_EE, FAMOUNT_ER, RATE, FREQUENCY, FACTOR, OT_TYPE, DESCR, DAY, HOUR, HOURLYRATE, DAILYRATE, DAILYAMT, HOURLYAMT, CV_AMT_EE, CV_AMT_ER, BATCH_GROUP, TRIAL_RUN) " +
                                          "VALUES (" + GetParamSyntax() + "PERIOD, " + GetParamSyntax() + "CYCLE, " + GetParamSyntax() + "EMPCODE, " + GetParamSyntax()
                                          + "NO, " + GetParamSyntax() + "PAYCODE, " + GetParamSyntax() + "SCURR_CODE, " + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) + "," + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "AMT_ER"].ToString(), false) + "," + GetParamSyntax()
                                          + "DEPARTMENT, " + GetParamSyntax() + "COSTCENTER, " + GetParamSyntax() + "CATEGORY, " + GetParamSyntax() + "COMPANY, 'SHIFT', " + GetParamSyntax()
                                          + "CPFREFERENCE, " + GetParamSyntax() + "CPFTYPE, " + GetParamSyntax() + "FCURR_CODE, " + GetParamSyntax() + "EXCHANGE_RATE, " + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_EE"].ToString(), false) + "," + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_ER"].ToString(), false) + "," + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(), false) + "," + GetParamSyntax() + "FREQUENCY, " + GetParamSyntax()
                                          + "FACTOR, " + GetParamSyntax() + "OT_TYPE, " + GetParamSyntax() + "DESCR, " + GetParamSyntax() + "DAY, " + GetParamSyntax() + "HOUR, " + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "HOURLYRATE"].ToString(), false) + "," + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "DAILYRATE"].ToString(), false) + "," + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "DAILYAMT"].ToString(), false) + "," + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "HOURLYAMT"].ToString(), false) + "," + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_EE"].ToString(), false) + "," + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_ER"].ToString(), false) + "," + GetParamSyntax()
                                          + "BATCH_GROUP, " + GetParamSyntax() + "TRIAL_RUN);";
            }

            return myCommand;
        }
        		
		/// <summary>
		/// Builds the UPDATE, keyed by the ID param, so the ID property must be set to the target
		/// row before Save. As in the insert, TRANSTYPE is fixed to 'SHIFT'.
		/// </summary>
		protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param, int iSelection)
		{
			IDbCommand myCommand = CreateParameters(param);
			
			myCommand.CommandType = CommandType.Text;
			if (iSelection == 1)
			{
				// In modes 1 and 2 RATE is bound as a plain parameter, while AMT_EE and AMT_ER are
				// spliced from DoEncryptDecrypt.
				myCommand.CommandText = @"UPDATE " + tablename + " SET PERIOD = " + GetParamSyntax() + "PERIOD, CYCLE=" + GetParamSyntax() + "CYCLE, EMPCODE=" + GetParamSyntax() + "EMPCODE, NO=" + GetParamSyntax() + "NO, PAYCODE = "
					+ GetParamSyntax() + "PAYCODE, SCURR_CODE = "+ GetParamSyntax()+"SCURR_CODE,"+"AMT_EE = "+myDBConnect.DoEncryptDecrypt(param[GetParamSyntax()+"AMT_EE"].ToString() , false)+",AMT_ER = "+myDBConnect.DoEncryptDecrypt(param[GetParamSyntax()+"AMT_ER"].ToString() , false)+",DEPARTMENT="+ GetParamSyntax() +"DEPARTMENT, COSTCENTER=" + GetParamSyntax() + "COSTCENTER, CATEGORY=" + GetParamSyntax() + "CATEGORY, COMPANY=" + GetParamSyntax() + "COMPANY, TRANSTYPE='SHIFT', FCURR_CODE=" + GetParamSyntax() + "FCURR_CODE, EXCHANGE_RATE =" + GetParamSyntax() + "EXCHANGE_RATE,"
					+ "RATE=" + GetParamSyntax() + "RATE,FREQUENCY=" + GetParamSyntax() + "FREQUENCY, DESCR=" + GetParamSyntax() + "DESCR, BATCH_GROUP = " + GetParamSyntax() + "BATCH_GROUP, TRIAL_RUN= " + GetParamSyntax() + "TRIAL_RUN, CPFREFERENCE= " + GetParamSyntax() + "CPFREFERENCE WHERE ID=" + GetParamSyntax() + "ID;";
			}
			else if (iSelection == 2)
			{
				// Mode 2 adds FAMOUNT_EE and CV_AMT_EE, both spliced from DoEncryptDecrypt.
				myCommand.CommandText = @"UPDATE " + tablename + " SET PERIOD = " + GetParamSyntax() + "PERIOD, CYCLE=" + GetParamSyntax() + "CYCLE, EMPCODE=" + GetParamSyntax() + "EMPCODE, NO=" + GetParamSyntax() + "NO, PAYCODE = "
					+ GetParamSyntax() + "PAYCODE, SCURR_CODE = " + GetParamSyntax() + "SCURR_CODE," + "AMT_EE = " + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) + ",AMT_ER = " + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "AMT_ER"].ToString(), false) + ",FAMOUNT_EE = " + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_EE"].ToString(), false) + ",CV_AMT_EE =" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_EE"].ToString(), false) + ",DEPARTMENT=" + GetParamSyntax() + "DEPARTMENT, COSTCENTER=" + GetParamSyntax() + "COSTCENTER, CATEGORY=" + GetParamSyntax() + "CATEGORY, COMPANY=" + GetParamSyntax() + "COMPANY, TRANSTYPE='SHIFT', FCURR_CODE=" + GetParamSyntax() + "FCURR_CODE, EXCHANGE_RATE =" + GetParamSyntax() + "EXCHANGE_RATE,"
					+ "RATE=" + GetParamSyntax() + "RATE,FREQUENCY=" + GetParamSyntax() + "FREQUENCY, DESCR=" + GetParamSyntax() + "DESCR, BATCH_GROUP = " + GetParamSyntax() + "BATCH_GROUP, TRIAL_RUN= " + GetParamSyntax() + "TRIAL_RUN, CPFREFERENCE= " + GetParamSyntax() + "CPFREFERENCE WHERE ID=" + GetParamSyntax() + "ID;";
			}
			else
			{
				// The full update also writes CPFTYPE, FACTOR, OT_TYPE, DAY and HOUR, and splices
				// RATE and every rate and amount column from DoEncryptDecrypt.
				myCommand.CommandText = @"UPDATE " + tablename + " SET PERIOD = " + GetParamSyntax() + "PERIOD, CYCLE=" + GetParamSyntax() + "CYCLE, EMPCODE=" + GetParamSyntax() + "EMPCODE, NO=" + GetParamSyntax() + "NO, PAYCODE = "
					+ GetParamSyntax() + "PAYCODE, SCURR_CODE = " + GetParamSyntax() + "SCURR_CODE," + "AMT_EE =" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) + ",AMT_ER =" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "AMT_ER"].ToString(), false) + ",DEPARTMENT=" + GetParamSyntax() + "DEPARTMENT, COSTCENTER=" + GetParamSyntax() + "COSTCENTER, CATEGORY=" + GetParamSyntax() + "CATEGORY, COMPANY=" + GetParamSyntax() + "COMPANY, TRANSTYPE='SHIFT', CPFREFERENCE=" + GetParamSyntax() + "CPFREFERENCE, CPFTYPE=" + GetParamSyntax() + "CPFTYPE, FCURR_CODE=" + GetParamSyntax() + "FCURR_CODE, EXCHANGE_RATE =" + GetParamSyntax() + "EXCHANGE_RATE,FAMOUNT_EE = " + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_EE"].ToString(), false) + ",FAMOUNT_ER = " + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_ER"].ToString(), false) + ",RATE = " + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(), false) + ",FREQUENCY=" + GetParamSyntax() + "FREQUENCY, FACTOR=" + GetParamSyntax() + "FACTOR, OT_TYPE=" + GetParamSyntax() + "OT_TYPE, DESCR=" + GetParamSyntax() + "DESCR, DAY=" + GetParamSyntax() + "DAY, HOUR=" + GetParamSyntax() + "HOUR,HOURLYRATE = " + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "HOURLYRATE"].ToString(), false) + ",DAILYRATE = " + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "DAILYRATE"].ToString(), false) + ",DAILYAMT = " + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "DAILYAMT"].ToString(), false) + ",HOURLYAMT = " + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "HOURLYAMT"].ToString(), false) + ",CV_AMT_EE =" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_EE"].ToString(), false) + ",CV_AMT_ER =" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_ER"].ToString(), false) + ",BATCH_GROUP = " + GetParamSyntax() + "BATCH_GROUP, TRIAL_RUN=" + GetParamSyntax() + "TRIAL_RUN WHERE ID=" + GetParamSyntax() + "ID;";
			}
			return myCommand;
			
		}
		
		/// <summary>
		/// Deletes by the ID param only, so deleting a row through Save needs the ID property set
		/// to that row's ID first.
		/// </summary>
		protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
		{
			IDbCommand myCommand = CreateParameters(param);						
			myCommand.CommandType = CommandType.Text;
			myCommand.CommandText = @"DELETE FROM "+tablename+" WHERE ID =" + GetParamSyntax() + "ID;";
																																		 
			return myCommand;
		}
		
		/// <summary>
		/// The getter reads ID from currentRow; the setter only writes param, which is what the
		/// UPDATE and DELETE commands filter on.
		/// </summary>
		public virtual int ID 
		{
			get 
			{	
				// A null currentRow, a DBNull value or a non-Int32 column makes the cast or lookup
				// throw, and the catch returns 0.
				try
				{return (Int32) currentRow[ColumnNames.ID];}
				catch {return 0;}
			}				
			set 
			{	
				param[GetParamSyntax()+ ColumnNames.ID] = value;
			}
		}
		
		/// <summary>
		/// All text properties follow this pattern: the getter falls back to an empty string on any
		/// failure, including DBNull or no current row.
		/// </summary>
		public virtual string PERIOD 
		{
			get 
			{	
				try
				{return (string) currentRow[ColumnNames.PERIOD];}
				catch {return "";}
			}	
			set 
			{
				
				// The setter writes the row first, so with no current row it throws before param
				// is updated; AddNew or a successful load must come first.
				currentRow[ColumnNames.PERIOD] = value;
				param[GetParamSyntax()+ ColumnNames.PERIOD] = value;
			}
		}
		
		public virtual string CYCLE 
		{
			get 
			{	
				try
				{return (string) currentRow[ColumnNames.CYCLE];}
				catch {return "";}
			}	
			set 
			{
				
				currentRow[ColumnNames.CYCLE] = value;
				param[GetParamSyntax()+ ColumnNames.CYCLE] = value;
			}
		}
		
		public virtual string EMPCODE 
		{
			get 
			{	
				try
				{return (string) currentRow[ColumnNames.EMPCODE];}
				catch {return "";}
			}	
			set 
			{
				
				currentRow[ColumnNames.EMPCODE] = value;
				param[GetParamSyntax()+ ColumnNames.EMPCODE] = value;
			}
		}
		
		/// <summary>
		/// NO holds the sequence used by the ORDER BY in the period and cycle load and is the
		/// column matched by the STATUS overload.
		/// </summary>
		public virtual int NO 
		{
			get 
			{	
				try
				{return (Int32) currentRow[ColumnNames.NO];}
				catch {return 0;}
			}				
			set 
			{	
				currentRow[ColumnNames.NO] = value;
				param[GetParamSyntax()+ ColumnNames.NO] = value;
			}
		}
		
		public virtual string PAYCODE 
		{
			get 
			{	
				try
				{return (string) currentRow[ColumnNames.PAYCODE];}
				catch {return "";}
			}	
			set 
			{ 
				currentRow[ColumnNames.PAYCODE] = value;
				param[GetParamSyntax()+ ColumnNames.PAYCODE] = value;
			}
		}
		
		public virtual string SCURR_CODE 
		{
			get 
			{	
				try
				{return (string) currentRow[ColumnNames.SCURR_CODE];}
				catch {return "";}
			}	
			set 
			{
				
				currentRow[ColumnNames.SCURR_CODE] = value;
				param[GetParamSyntax()+ ColumnNames.SCURR_CODE] = value;
			}
		}
		
		/// <summary>
		/// The numeric properties cast the stored value to double and return 0.00 when the cast
		/// fails, such as for DBNull or a column stored as another numeric type.
		/// </summary>
		public virtual double AMT_EE 
		{
			get 
			{	
				try
				{return (double) currentRow[ColumnNames.AMT_EE];}
				catch {return 0.00;}
			}				
			set 
			{	
				currentRow[ColumnNames.AMT_EE] = value;
				// This param value is later turned into SQL text through DoEncryptDecrypt by Save,
				// so it is not sent as a bound parameter.
				param[GetParamSyntax()+ ColumnNames.AMT_EE] = value;
			}
		}
		
		public virtual double AMT_ER 
		{
			get 
			{	
				try
				{return (double) currentRow[ColumnNames.AMT_ER];}
				catch {return 0.00;}
			}				
			set 
			{	
				currentRow[ColumnNames.AMT_ER] = value;
				param[GetParamSyntax()+ ColumnNames.AMT_ER] = value;
			}
		}
		
		public virtual string DEPARTMENT 
		{
			get 
			{	
				try
				{return (string) currentRow[ColumnNames.DEPARTMENT];}
				catch {return "";}
			}	
			set 
			{ 
				currentRow[ColumnNames.DEPARTMENT] = value;
				param[GetParamSyntax()+ ColumnNames.DEPARTMENT] = value;
			}
		}
		
		public virtual string COSTCENTER 
		{
			get 
			{	
				try
				{return (string) currentRow[ColumnNames.COSTCENTER];}
				catch {return "";}
			}	
			set 
			{ 
				currentRow[ColumnNames.COSTCENTER] = value;
				param[GetParamSyntax()+ ColumnNames.COSTCENTER] = value;
			}
		}
		
		public virtual string CATEGORY 
		{
			get 
			{	
				try
				{return (string) currentRow[ColumnNames.CATEGORY];}
				catch {return "";}
			}	
			set 
			{ 
				currentRow[ColumnNames.CATEGORY] = value;
				param[GetParamSyntax()+ ColumnNames.CATEGORY] = value;
			}
		}
		
		public virtual string COMPANY 
		{
			get 
			{	
				try
				{return (string) currentRow[ColumnNames.COMPANY];}
				catch {return "";}
			}	
			set 
			{ 
				currentRow[ColumnNames.COMPANY] = value;
				param[GetParamSyntax()+ ColumnNames.COMPANY] = value;
			}
		}
		
		/// <summary>
		/// Setting this has no effect on saved data, because the INSERT and UPDATE always write the
		/// literal 'SHIFT'.
		/// </summary>
		public virtual string TRANSTYPE 
		{
			get 
			{	
				try
				{return (string) currentRow[ColumnNames.TRANSTYPE];}
				catch {return "";}
			}	
			set 
			{
				
				currentRow[ColumnNames.TRANSTYPE] = value;
				param[GetParamSyntax()+ ColumnNames.TRANSTYPE] = value;
			}
		}
		
		public virtual string CPFREFERENCE 
		{
			get 
			{	
				try
				{return (string) currentRow[ColumnNames.CPFREFERENCE];}
				catch {return "";}
			}	
			set 
			{ 
				currentRow[ColumnNames.CPFREFERENCE] = value;
				param[GetParamSyntax()+ ColumnNames.CPFREFERENCE] = value;
			}
		}
		
		public virtual string CPFTYPE 
		{
			get 
			{	
				try
				{return (string) currentRow[ColumnNames.CPFTYPE];}
				catch {return "";}
			}	
			set 
			{ 
				currentRow[ColumnNames.CPFTYPE] = value;
				param[GetParamSyntax()+ ColumnNames.CPFTYPE] = value;
			}
		}
		
		public virtual string FCURR_CODE 
		{
			get 
			{	
				try
				{return (string) currentRow[ColumnNames.FCURR_CODE];}
				catch {return "";}
			}	
			set 
			{
				
				currentRow[ColumnNames.FCURR_CODE] = value;
				param[GetParamSyntax()+ ColumnNames.FCURR_CODE] = value;
			}
		}
		
		public virtual double EXCHANGE_RATE 
		{
			get 
			{	
				try
				{return (double) currentRow[ColumnNames.EXCHANGE_RATE];}
				catch {return 0.00;}
			}				
			set 
			{	
				currentRow[ColumnNames.EXCHANGE_RATE] = value;
				param[GetParamSyntax()+ ColumnNames.EXCHANGE_RATE] = value;
			}
		}
		
		public virtual double FAMOUNT_ER 
		{
			get 
			{	
				try
				{return (double) currentRow[ColumnNames.FAMOUNT_ER];}
				catch {return 0.00;}
			}				
			set 
			{	
				currentRow[ColumnNames.FAMOUNT_ER] = value;
				param[GetParamSyntax()+ ColumnNames.FAMOUNT_ER] = value;
			}
		}
		
		public virtual double FAMOUNT_EE 
		{
			get 
			{	
				try
				{return (double) currentRow[ColumnNames.FAMOUNT_EE];}
				catch {return 0.00;}
			}				
			set 
			{	
				currentRow[ColumnNames.FAMOUNT_EE] = value;
				param[GetParamSyntax()+ ColumnNames.FAMOUNT_EE] = value;
			}
		}
		
		public virtual double FREQUENCY 
		{
			get 
			{	
				try
				{return (double) currentRow[ColumnNames.FREQUENCY];}
				catch {return 0.00;}
			}				
			set 
			{	
				currentRow[ColumnNames.FREQUENCY] = value;
				param[GetParamSyntax()+ ColumnNames.FREQUENCY] = value;
			}
		}
		
		public virtual double RATE 
		{
			get 
			{	
				try
				{return (double) currentRow[ColumnNames.RATE];}
				catch {return 0.00;}
			}				
			set 
			{	
				currentRow[ColumnNames.RATE] = value;
				param[GetParamSyntax()+ ColumnNames.RATE] = value;
			}
		}
		
		public virtual double FACTOR 
		{
			get 
			{	
				try
				{return (double) currentRow[ColumnNames.FACTOR];}
				catch {return 0.00;}
			}				
			set 
			{	
				currentRow[ColumnNames.FACTOR] = value;
				param[GetParamSyntax()+ ColumnNames.FACTOR] = value;
			}
		}
		
		public virtual string OT_TYPE 
		{
			get 
			{	
				try
				{return (string) currentRow[ColumnNames.OT_TYPE];}
				catch {return "";}
			}	
			set 
			{ 
				currentRow[ColumnNames.OT_TYPE] = value;
				param[GetParamSyntax()+ ColumnNames.OT_TYPE] = value;
			}
		}
		
		public virtual string DESCR 
		{
			get 
			{	
				try
				{return (string) currentRow[ColumnNames.DESCR];}
				catch {return "";}
			}	
			set 
			{ 
				currentRow[ColumnNames.DESCR] = value;
				param[GetParamSyntax()+ ColumnNames.DESCR] = value;
			}
		}
		
		public virtual double DAY 
		{
			get 
			{	
				try
				{return (double) currentRow[ColumnNames.DAY];}
				catch {return 0.00;}
			}				
			set 
			{	
				currentRow[ColumnNames.DAY] = value;
				param[GetParamSyntax()+ ColumnNames.DAY] = value;
			}
		}
		
		public virtual double HOUR 
		{
			get 
			{	
				try
				{return (double) currentRow[ColumnNames.HOUR];}
				catch {return 0.00;}
			}				
			set 
			{	
				currentRow[ColumnNames.HOUR] = value;
				param[GetParamSyntax()+ ColumnNames.HOUR] = value;
			}
		}
		
		public virtual double HOURLYRATE 
		{
			get 
			{	
				try
				{return (double) currentRow[ColumnNames.HOURLYRATE];}
				catch {return 0.00;}
			}				
			set 
			{	
				currentRow[ColumnNames.HOURLYRATE] = value;
				param[GetParamSyntax()+ ColumnNames.HOURLYRATE] = value;
			}
		}
		
		public virtual double DAILYRATE 
		{
			get 
			{	
				try
				{return (double) currentRow[ColumnNames.DAILYRATE];}
				catch {return 0.00;}
			}				
			set 
			{	
				currentRow[ColumnNames.DAILYRATE] = value;
				param[GetParamSyntax()+ ColumnNames.DAILYRATE] = value;
			}
		}
		
		public virtual double DAILYAMT 
		{
			get 
			{	
				try
				{return (double) currentRow[ColumnNames.DAILYAMT];}
				catch {return 0.00;}
			}				
			set 
			{	
				currentRow[ColumnNames.DAILYAMT] = value;
				param[GetParamSyntax()+ ColumnNames.DAILYAMT] = value;
			}
		}
		
		public virtual double HOURLYAMT 
		{
			get 
			{	
				try
				{return (double) currentRow[ColumnNames.HOURLYAMT];}
				catch {return 0.00;}
			}				
			set 
			{	
				currentRow[ColumnNames.HOURLYAMT] = value;
				param[GetParamSyntax()+ ColumnNames.HOURLYAMT] = value;
			}
		}
		
		public virtual double CV_AMT_EE 
		{
			get 
			{	
				try
				{return (double) currentRow[ColumnNames.CV_AMT_EE];}
				catch {return 0.00;}
			}				
			set 
			{	
				currentRow[ColumnNames.CV_AMT_EE] = value;
				param[GetParamSyntax()+ ColumnNames.CV_AMT_EE] = value;
			}
		}
		
		public virtual double CV_AMT_ER 
		{
			get 
			{	
				try
				{return (double) currentRow[ColumnNames.CV_AMT_ER];}
				catch {return 0.00;}
			}				
			set 
			{	
				currentRow[ColumnNames.CV_AMT_ER] = value;
				param[GetParamSyntax()+ ColumnNames.CV_AMT_ER] = value;
			}
		}
		
		/// <summary>
		/// Read as a string; InitializeParam resets its param entry to the number 0.
		/// </summary>
		public virtual string BATCH_GROUP 
		{
			get 
			{	
				try
				{return (string) currentRow[ColumnNames.BATCH_GROUP];}
				catch {return "";}
			}	
			set 
			{ 
				currentRow[ColumnNames.BATCH_GROUP] = value;
				param[GetParamSyntax()+ ColumnNames.BATCH_GROUP] = value;
			}
		}
		
		/// <summary>
		/// Set to 'T' to save a trial row; the load methods return it only when called with TRIAL
		/// 'T'.
		/// </summary>
		public virtual string TRIAL_RUN 
		{
			get 
			{	
				try
				{return (string) currentRow[ColumnNames.TRIAL_RUN];}
				catch {return "";}
			}	
			set 
			{ 
				currentRow[ColumnNames.TRIAL_RUN] = value;
				param[GetParamSyntax()+ ColumnNames.TRIAL_RUN] = value;
			}
		}

	}
}
