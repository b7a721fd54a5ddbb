/*
 * Reads and writes overtime pay rows of the P_HTRX pay-transaction table, or P_HTRX_TRAX when the
 * TriggerTurboProcess setting asks for it, through one DataSet held by the instance. Each Load
 * method binds its keys, runs a SELECT filtered on TRANSTYPE 'OVERTIME' and on the trial flag,
 * fills the result into Tables[0] and points currentRow at the first row, which the typed
 * properties then read. Writes go the other way: AddNew appends an empty row, each setter copies
 * its value into that row and into the shared param dictionary, and Save builds insert, update and
 * delete commands from param, with iSelection choosing the column set. Some methods bypass this
 * and run deletes, audit inserts or a stored procedure directly on the same connection and
 * transaction.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using Lorrerex.PayrollCore.Connection;
using System.Configuration;
using Lorrerex.WebUtil;
namespace Lorrerex.PayrollCore.DataAccess
{
	/// <summary>
	/// Derives from myDBConnect and uses its GetParamSyntax, CreateParameters, GetAdapter,
	/// GetCommand, DoEncryptDecrypt and ActiveConnection members for all SQL work. The instance
	/// holds state: loads, the row cursor and pending saves all share dataSet, currentRow and
	/// param. One instance therefore carries one sequence of load, edit and save.
	/// </summary>
	public  class _P_DTRXOT : myDBConnect
	{
        /// <summary>
        /// Given to every command through GetTransaction. It is null when the parameterless
        /// constructor was used, and commands are then given no transaction.
        /// </summary>
        public IDbTransaction transaction;
        /// <summary>
        /// GetAdapter replaces it on every load, Save and direct delete, so it only ever holds the
        /// adapter from the latest of these calls.
        /// </summary>
        public IDbDataAdapter dataAdapter;
        /// <summary>
        /// When non-null, GetConnection returns it in place of the base class's ActiveConnection.
        /// ExecuteOTMax copies it into dbConn exactly as it is, null included.
        /// </summary>
        public IDbConnection connection;

		/// <summary>
		/// Used only by AddNew. The 1=0 condition returns no rows, so Fill creates Tables[0] with
		/// the P_HTRX columns and no data. The query names P_HTRX even when tablename is
		/// P_HTRX_TRAX.
		/// </summary>
		private string SelectSQL = "SELECT * FROM P_HTRX WHERE TRANSTYPE = 'OVERTIME' AND 1=0";
		/// <summary>
		/// The row that every property getter and setter works on. Load methods set it to
		/// Tables[0].Rows[0], AddNew sets it to the new row, and Rewind and MoveNext set it to the
		/// row under the cursor. Until one of these runs it is null: getters then fall back to
		/// their defaults and setters throw.
		/// </summary>
		private DataRow			currentRow = null;
		/// <summary>
		/// Cursor over Tables[0].DefaultView. Rewind creates it and MoveNext advances it. Of the
		/// loaders, only the two LoadAll overloads reset it, through Rewind.
		/// </summary>
		private System.Collections.IEnumerator enumerator = null;
		/// <summary>
		/// Every Fill adds into this one DataSet, so rows and columns from earlier loads stay in
		/// Tables[0] until ClearDataSet empties it. A loader's currentRow = Rows[0] then refers to
		/// the oldest row still held, which need not come from the query just run. This also
		/// applies to the one-row aggregate queries.
		/// </summary>
		protected DataSet		dataSet=new DataSet();
		/// <summary>
		/// Values for inserts and updates, keyed by GetParamSyntax() plus the column name. The
		/// constructor creates all 35 keys as null, InitializeParam resets them to blanks and
		/// zeros, setters overwrite single entries, and Save builds its commands from the whole
		/// dictionary.
		/// </summary>
		public  Dictionary<string, object>	param = new Dictionary<string, object>();
        public bool IS_PROCESS = true;
        /// <summary>
        /// P_HTRX_TRAX only when the TriggerTurboProcess setting is exactly "1"; otherwise P_HTRX,
        /// including when the setting is missing. The five-argument LoadByKey overwrites this value
        /// for the rest of the instance's life.
        /// </summary>
        private string tablename = ((ConfigurationManager.AppSettings["TriggerTurboProcess"] != null) && (ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1")) ? "P_HTRX_TRAX" : "P_HTRX";
        #region class ColumnNames
		/// <summary>
		/// Each constant serves three purposes: a DataRow column key in the properties, the suffix
		/// of a param key, and a name in the SQL text. Renaming one changes all three, so it must
		/// still match the database column.
		/// </summary>
		public class ColumnNames 
		{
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
			public const string TRIAL_RUN = "TRIAL_RUN";
		}
		#endregion
        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so each column may appear here only once.
        /// Values start as null, not the blanks and zeros that InitializeParam sets.
        /// </summary>
        public _P_DTRXOT()
        {
            param.Add(GetParamSyntax() + ColumnNames.ID, null);
            param.Add(GetParamSyntax() + ColumnNames.PERIOD, null);
            param.Add(GetParamSyntax() + ColumnNames.CYCLE, null);
            param.Add(GetParamSyntax() + ColumnNames.EMPCODE, null);
            param.Add(GetParamSyntax() + ColumnNames.NO, null);
            param.Add(GetParamSyntax() + ColumnNames.PAYCODE, null);
            param.Add(GetParamSyntax() + ColumnNames.SCURR_CODE, null);
            param.Add(GetParamSyntax() + ColumnNames.AMT_EE, null);
            param.Add(GetParamSyntax() + ColumnNames.AMT_ER, null);
            param.Add(GetParamSyntax() + ColumnNames.DEPARTMENT, null);
            param.Add(GetParamSyntax() + ColumnNames.COSTCENTER, null);
            param.Add(GetParamSyntax() + ColumnNames.CATEGORY, null);
            param.Add(GetParamSyntax() + ColumnNames.COMPANY, null);
            param.Add(GetParamSyntax() + ColumnNames.CPFREFERENCE, null);
            param.Add(GetParamSyntax() + ColumnNames.TRANSTYPE, null);
            param.Add(GetParamSyntax() + ColumnNames.CPFTYPE, null);
            param.Add(GetParamSyntax() + ColumnNames.EXCHANGE_RATE, null);
            param.Add(GetParamSyntax() + ColumnNames.FCURR_CODE, null);
            param.Add(GetParamSyntax() + ColumnNames.FAMOUNT_EE, null);
            param.Add(GetParamSyntax() + ColumnNames.FAMOUNT_ER, null);
            param.Add(GetParamSyntax() + ColumnNames.FREQUENCY, null);
            param.Add(GetParamSyntax() + ColumnNames.RATE, null);
            param.Add(GetParamSyntax() + ColumnNames.FACTOR, null);
            param.Add(GetParamSyntax() + ColumnNames.OT_TYPE, null);
            param.Add(GetParamSyntax() + ColumnNames.DESCR, null);
            param.Add(GetParamSyntax() + ColumnNames.DAY, null);
            param.Add(GetParamSyntax() + ColumnNames.HOUR, null);
            param.Add(GetParamSyntax() + ColumnNames.HOURLYRATE, null);
            param.Add(GetParamSyntax() + ColumnNames.DAILYRATE, null);
            param.Add(GetParamSyntax() + ColumnNames.DAILYAMT, null);
            param.Add(GetParamSyntax() + ColumnNames.HOURLYAMT, null);
            param.Add(GetParamSyntax() + ColumnNames.CV_AMT_EE, null);
            param.Add(GetParamSyntax() + ColumnNames.CV_AMT_ER, null);
            param.Add(GetParamSyntax() + ColumnNames.BATCH_GROUP, null);
            param.Add(GetParamSyntax() + ColumnNames.TRIAL_RUN, null);
        }

		/// <summary>
		/// Keeps the transaction but leaves connection null, so GetConnection falls back to
		/// ActiveConnection.
		/// </summary>
		public _P_DTRXOT(IDbTransaction transaction) : this()
		{
			this.transaction = transaction;
		}

		/// <summary>
		/// GetConnection returns the given connection instead of ActiveConnection for as long as
		/// the field stays non-null.
		/// </summary>
		public _P_DTRXOT(IDbConnection connection, IDbTransaction transaction) : this()
		{
			this.transaction = transaction;
			this.connection = connection;
		}

		/// <summary>
		/// Save calls this after a successful update. It uses the indexer, so it also re-creates
		/// keys removed by param.Clear() in the direct delete and audit methods. The defaults are
		/// "" and the int 0, so a Save straight after this sends blanks and zeros, not NULLs; for
		/// example, TRIAL_RUN "" puts the row on the non-trial side.
		/// </summary>
		public virtual void InitializeParam()
		{
			param[GetParamSyntax() + ColumnNames.ID] = 0;
			param[GetParamSyntax() + ColumnNames.PERIOD] = "";
			param[GetParamSyntax() + ColumnNames.CYCLE] = "";
			param[GetParamSyntax() + ColumnNames.EMPCODE] = "";
			param[GetParamSyntax() + ColumnNames.NO] = 0;
			param[GetParamSyntax() + ColumnNames.PAYCODE] = "";
			param[GetParamSyntax() + ColumnNames.SCURR_CODE] = "";
			param[GetParamSyntax() + ColumnNames.AMT_EE] = 0;
			param[GetParamSyntax() + ColumnNames.AMT_ER] = 0;
			param[GetParamSyntax() + ColumnNames.DEPARTMENT] = "";
			param[GetParamSyntax() + ColumnNames.COSTCENTER] = "";
			param[GetParamSyntax() + ColumnNames.CATEGORY] = "";
			param[GetParamSyntax() + ColumnNames.COMPANY] = "";
			param[GetParamSyntax() + ColumnNames.TRANSTYPE] = "";
			param[GetParamSyntax() + ColumnNames.CPFREFERENCE] = "";
			param[GetParamSyntax() + ColumnNames.CPFTYPE] = "";
			param[GetParamSyntax() + ColumnNames.FCURR_CODE] = "";
			param[GetParamSyntax() + ColumnNames.EXCHANGE_RATE] = 0;
			param[GetParamSyntax() + ColumnNames.FAMOUNT_ER] = 0;
			param[GetParamSyntax() + ColumnNames.FAMOUNT_EE] = 0;
			param[GetParamSyntax() + ColumnNames.FREQUENCY] = 0;
			param[GetParamSyntax() + ColumnNames.RATE] = 0;
			param[GetParamSyntax() + ColumnNames.FACTOR] = 0;
			param[GetParamSyntax() + ColumnNames.OT_TYPE] = "";
			param[GetParamSyntax() + ColumnNames.DESCR] = "";
			param[GetParamSyntax() + ColumnNames.DAY] = 0;
			param[GetParamSyntax() + ColumnNames.HOUR] = 0;
			param[GetParamSyntax() + ColumnNames.HOURLYRATE] = 0;
			param[GetParamSyntax() + ColumnNames.DAILYRATE] = 0;
			param[GetParamSyntax() + ColumnNames.DAILYAMT] = 0;
			param[GetParamSyntax() + ColumnNames.HOURLYAMT] = 0;
			param[GetParamSyntax() + ColumnNames.CV_AMT_EE] = 0;
			param[GetParamSyntax() + ColumnNames.CV_AMT_ER] = 0;
			param[GetParamSyntax() + ColumnNames.BATCH_GROUP] = "";
			param[GetParamSyntax() + ColumnNames.TRIAL_RUN] = "";
		}

		/// <summary>
		/// On first use, creates Tables[0] by filling with SelectSQL, which gives the P_HTRX
		/// columns and no rows. Later calls reuse whatever table earlier loads built, so the new
		/// row gets that table's columns. The row is added at once, so its RowState is Added and
		/// the next Save inserts it. currentRow points at it for the setters.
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

        #region P_HTRX QUERY
        // CENTRALIZED COLUMN LIST FOR ALL P_HTRX QUERIES
        protected string GetPHTRXQuery()
        {
            // Builds the SELECT column list with no trailing comma, so callers append " FROM ..."
            // directly. Plain columns are quoted in brackets. Amount and rate columns are replaced
            // by the SQL fragment DoEncryptDecrypt(name, true) returns. The \r\n pieces only break
            // up the text.
            string sSQL = "[" + ColumnNames.ID + "],";
            sSQL += "[" + ColumnNames.PERIOD + "] ,";
            sSQL += "[" + ColumnNames.CYCLE + "] ,";
            sSQL += "[" + ColumnNames.EMPCODE + "],";
            sSQL += "[" + ColumnNames.NO + "],";
            sSQL += "[" + ColumnNames.PAYCODE + "],";
            sSQL += DoEncryptDecrypt(ColumnNames.AMT_EE, true) + ",";
            sSQL += DoEncryptDecrypt(ColumnNames.AMT_ER, true) + ",";
            sSQL += "[" + ColumnNames.DEPARTMENT + "] ,";
            sSQL += "[" + ColumnNames.COSTCENTER + "],";
            sSQL += "[" + ColumnNames.CATEGORY + "],";
            sSQL += "[" + ColumnNames.COMPANY + "] \r\n ,";
            sSQL += "[" + ColumnNames.TRANSTYPE + "] ,";
            sSQL += "[" + ColumnNames.CPFREFERENCE + "],";
            sSQL += "[" + ColumnNames.CPFTYPE + "],";
            // CURR_CODE and FAMOUNT, like BASE_EXCHANGE_RATE, SPLIT_AMT, SECTION, DIVISION and
            // CLASSIFICATION_CODE further down, have no ColumnNames constant and no property.
            // After a load they can only be read through GetDataSet.
            sSQL += "[CURR_CODE],";
            sSQL += "[FAMOUNT],";
            sSQL += DoEncryptDecrypt(ColumnNames.RATE, true) + ",";
            sSQL += "[" + ColumnNames.FREQUENCY + "],";
            sSQL += "[" + ColumnNames.OT_TYPE + "],";
            sSQL += "[" + ColumnNames.DESCR + "],";
            sSQL += "[" + ColumnNames.DAY + "],";
            sSQL += "[" + ColumnNames.HOUR + "],";
            sSQL += DoEncryptDecrypt(ColumnNames.HOURLYRATE, true) + "\r\n ,";
            sSQL += DoEncryptDecrypt(ColumnNames.DAILYRATE, true) + ",";
            sSQL += DoEncryptDecrypt(ColumnNames.DAILYAMT, true) + ",";
            sSQL += DoEncryptDecrypt(ColumnNames.HOURLYAMT, true) + ",";
            sSQL += "[" + ColumnNames.SCURR_CODE + "],";
            sSQL += "[" + ColumnNames.FCURR_CODE + "],";
            sSQL += "[" + ColumnNames.EXCHANGE_RATE + "],";
            sSQL += DoEncryptDecrypt(ColumnNames.FAMOUNT_EE, true) + ",";
            // FAMOUNT_ER is passed through DoEncryptDecrypt, like FAMOUNT_EE.
            sSQL += DoEncryptDecrypt(ColumnNames.FAMOUNT_ER, true) + ",";
            sSQL += DoEncryptDecrypt(ColumnNames.CV_AMT_EE, true) + ",";
            sSQL += DoEncryptDecrypt(ColumnNames.CV_AMT_ER, true) + "\r\n ,";
           
            sSQL += "[BASE_EXCHANGE_RATE],";
            sSQL += "[" + ColumnNames.FACTOR + "],";
            sSQL += "[" + ColumnNames.BATCH_GROUP + "],";
            sSQL += "[" + ColumnNames.TRIAL_RUN + "],";
            sSQL += "[SPLIT_AMT],";
            sSQL += "[SECTION],";
            sSQL += "[DIVISION],";
            // The last entry carries no comma, so a column appended after it needs a comma placed
            // before it.
            sSQL += "[CLASSIFICATION_CODE]";

            return sSQL;
        }
        #endregion

        /// <summary>
        /// Loads every overtime row of one employee, across all periods and cycles, for the trial
        /// side ('T') or the non-trial side. Unlike the keyed loaders it calls Rewind, so MoveNext
        /// can walk the rows straight away.
        /// </summary>
        public virtual bool LoadAll(char TRIAL, string EMPCODE)
        {
            bool result = false;
            Dictionary<string, object> dParam = new Dictionary<string, object>();
            dParam.Add("TRIAL_RUN", TRIAL.ToString());
            dParam.Add("EMPCODE", EMPCODE);

            IDbCommand selectCommand = CreateParameters(dParam);
            selectCommand.Connection = GetConnection();
            selectCommand.Transaction = GetTransaction();
            selectCommand.CommandType = CommandType.Text;
			// 'T' selects trial rows. Any other character selects rows whose TRIAL_RUN is anything
			// but 'T', NULL included. The IS NULL test is needed because NULL <> 'T' is not true
			// in SQL, so untagged rows would otherwise drop out.
			if (TRIAL == 'T') 
				selectCommand.CommandText = "SELECT " + GetPHTRXQuery() + " FROM "+ this.tablename +" WHERE TRANSTYPE = 'OVERTIME' AND TRIAL_RUN ='T' AND EMPCODE=@EMPCODE;";
			else
				selectCommand.CommandText = "SELECT " + GetPHTRXQuery() + " FROM "+ this.tablename +" WHERE TRANSTYPE = 'OVERTIME' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL) AND EMPCODE=@EMPCODE;";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);

            // Rows.Count covers the whole table, so this returns true whenever rows from an
            // earlier load remain, even if this query matched nothing.
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                // Rewind has already moved currentRow to the first DefaultView row. This sets it
                // to Rows[0] directly, which is the same row unless the view is sorted or
                // filtered, or Rows[0] is marked Deleted.
                currentRow = dataSet.Tables[0].Rows[0];
                result = true;
            }
            return result;
        }


        /// <summary>
        /// Same as the employee overload but with no employee filter, so it can bring back every
        /// overtime row on one side of the trial flag.
        /// </summary>
        public virtual bool LoadAll(char TRIAL) {
            bool result = false;
            Dictionary<string, object> dParam = new Dictionary<string, object>();
            dParam.Add("TRIAL_RUN", TRIAL.ToString());

            IDbCommand selectCommand = CreateParameters(dParam);
            selectCommand.Connection = GetConnection();
            selectCommand.Transaction = GetTransaction();
            selectCommand.CommandType = CommandType.Text;
            if (TRIAL == 'T')
                selectCommand.CommandText = "SELECT " + GetPHTRXQuery() + " FROM " + this.tablename + " WHERE TRANSTYPE = 'OVERTIME' AND TRIAL_RUN ='T';";
            else
                selectCommand.CommandText = "SELECT " + GetPHTRXQuery() + " FROM " + this.tablename + " WHERE TRANSTYPE = 'OVERTIME' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = dataSet.Tables[0].Rows[0];
                result = true;
            }                   
            return result;
        }

		/// <summary>
		/// Loads all employees' overtime rows for one period and cycle, ordered by NO. PERIOD and
		/// CYCLE are trimmed first, so a null argument throws NullReferenceException before any
		/// query runs. The same holds for every string argument the loaders below trim.
		/// </summary>
		public virtual bool LoadByKey(string PERIOD, string CYCLE, char TRIAL)
		{
            bool result = false;
            Dictionary<string, object> dParam = new Dictionary<string, object>();
            dParam.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
            dParam.Add(GetParamSyntax() + "CYCLE", CYCLE.Trim());

			IDbCommand selectCommand = CreateParameters(dParam);
            selectCommand.Connection = GetConnection();
            selectCommand.Transaction = GetTransaction();
            selectCommand.CommandType = CommandType.Text;
			if (TRIAL == 'T') 
				selectCommand.CommandText = "SELECT " + GetPHTRXQuery() + " FROM "+ this.tablename +" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND TRANSTYPE = 'OVERTIME' AND TRIAL_RUN='T' ORDER BY [NO];";
			else
				selectCommand.CommandText = "SELECT " + GetPHTRXQuery() + " FROM "+ this.tablename +" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND TRANSTYPE = 'OVERTIME' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL) ORDER BY [NO];";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);

            // Only currentRow is set here, not the enumerator. To walk the rows with MoveNext,
            // call Rewind first.
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                result = true;
            }
            dParam.Clear();
            return result;
		}

        // SUM OF OT FREQUENCY IN OTHER CYCLES OF THE PERIOD, USED FOR OTMAX FREQUENCY
        public virtual bool LoadByFreqNotCycle(string PERIOD, string CYCLE, string EMPCODE, char TRIAL)
        {
            // An aggregate with no GROUP BY always returns one row, so this returns true even when
            // nothing matches; the sum is then NULL and FREQUENCY reads 0.0. Example: cycles 1, 2
            // and 3 of a period with frequencies 2, 3 and 4, called with CYCLE "2", give 6. Rows
            // with NULL FREQUENCY are filtered out.
            bool result = false;
            Dictionary<string, object> dParam = new Dictionary<string, object>();
            dParam.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
            dParam.Add(GetParamSyntax() + "CYCLE", CYCLE.Trim());
  			dParam.Add(GetParamSyntax() + "EMPCODE",EMPCODE.Trim());

            IDbCommand selectCommand = CreateParameters(dParam);
            selectCommand.Connection = GetConnection();
            selectCommand.Transaction = GetTransaction();
            selectCommand.CommandType = CommandType.Text;
            if (TRIAL == 'T')
                 selectCommand.CommandText = "SELECT SUM(FREQUENCY) AS FREQUENCY FROM " + this.tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE <> " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE = 'OVERTIME' AND FREQUENCY IS NOT NULL AND TRIAL_RUN='T';";             
            else
                  selectCommand.CommandText = "SELECT SUM(FREQUENCY) AS FREQUENCY FROM " + this.tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE <> " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE = 'OVERTIME' AND FREQUENCY IS NOT NULL AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                result = true;
            }
            dParam.Clear();
            return result;
        }

        /// <summary>
        /// Sets tablename before delegating: true selects P_HTRX_TRAX and false selects P_HTRX. The
        /// change stays in place, so later loads, Save and the direct deletes on this instance use
        /// the chosen table whatever TriggerTurboProcess says. The test reads the IS_PROCESS
        /// parameter, not the field of the same name.
        /// </summary>
        public virtual bool LoadByKey(string PERIOD, string CYCLE, string EMPCODE, char TRIAL, bool IS_PROCESS)
        {
            if (IS_PROCESS)
            {
                this.tablename = "P_HTRX_TRAX";
            }
            else
            {
                this.tablename = "P_HTRX";
            }

            return LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL);
        }

        /// <summary>
        /// Loads one employee's overtime rows for a period and cycle, ordered by NO. Rows[0] is
        /// therefore the row with the lowest NO, provided no rows remain from an earlier load.
        /// </summary>
        public virtual bool LoadByKey(string PERIOD, string CYCLE, string EMPCODE, char TRIAL)
		{
            bool result = false;
            Dictionary<string, object> dParam = new Dictionary<string, object>();
            dParam.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
            dParam.Add(GetParamSyntax() + "CYCLE", CYCLE.Trim());
			dParam.Add(GetParamSyntax() + "EMPCODE",EMPCODE.Trim());

            IDbCommand selectCommand = CreateParameters(dParam);
            selectCommand.Connection = GetConnection();
            selectCommand.Transaction = GetTransaction();
            selectCommand.CommandType = CommandType.Text;
			if (TRIAL == 'T') 
				selectCommand.CommandText = "SELECT " + GetPHTRXQuery() + " FROM " + this.tablename + " WHERE PERIOD = " + GetParamSyntax()+"PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE = 'OVERTIME' AND TRIAL_RUN='T' ORDER BY [NO]; ";
			else
				selectCommand.CommandText = "SELECT " + GetPHTRXQuery() + " FROM " + this.tablename +" WHERE PERIOD = " + GetParamSyntax()+"PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE = 'OVERTIME' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL) ORDER BY [NO]; ";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                result = true;
            }
            dParam.Clear();
            return result;
		}
        
        /// <summary>
        /// BETWEEN includes both ends, so FROMPERIOD equal to TOPERIOD covers a single period. The
        /// results are ordered only by NO, so rows from different periods mix in NO order.
        /// </summary>
        public virtual bool LoadByKeyFromToPeriod(string FROMPERIOD, string TOPERIOD, string EMPCODE, char TRIAL)
        {
            bool result = false;
            Dictionary<string, object> dParam = new Dictionary<string, object>();
            dParam.Add(GetParamSyntax() + "FPERIOD", FROMPERIOD.Trim());
            dParam.Add(GetParamSyntax() + "TPERIOD", TOPERIOD.Trim());
            dParam.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim());

            IDbCommand selectCommand = CreateParameters(dParam);
            selectCommand.Connection = GetConnection();
            selectCommand.Transaction = GetTransaction();
            selectCommand.CommandType = CommandType.Text;
            if (TRIAL == 'T')
                selectCommand.CommandText = "SELECT " + GetPHTRXQuery() + " FROM " + this.tablename + " WHERE PERIOD BETWEEN " + GetParamSyntax() + "FPERIOD AND " + GetParamSyntax() + "TPERIOD AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE = 'OVERTIME' AND TRIAL_RUN='T' ORDER BY [NO]; ";
            else
                selectCommand.CommandText = "SELECT " + GetPHTRXQuery() + " FROM " + this.tablename + " WHERE PERIOD BETWEEN " + GetParamSyntax() + "FPERIOD AND " + GetParamSyntax() + "TPERIOD AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE = 'OVERTIME' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL) ORDER BY [NO]; ";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                result = true;
            }
            dParam.Clear();
            return result;
        }

		// SUM OF OT AMOUNT AND FREQUENCY IN P_HTRX
		public virtual bool LoadSumOT(string PERIOD, string CYCLE, string EMPCODE, char TRIAL)
		{
			// Returns one aggregate row: AMT_EE summed through the SQL fragment from DoSumDecrypt,
			// and FREQUENCY summed plainly. The AMT_EE IS NOT NULL filter applies to both sums, so
			// a row with a frequency but no amount adds nothing to either. With no match both sums
			// are NULL and read as 0.0, yet the method still returns true.
			bool result = false;
			Dictionary<string, object> dParam = new Dictionary<string, object>();
			dParam.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
			dParam.Add(GetParamSyntax() + "CYCLE", CYCLE.Trim());
			dParam.Add(GetParamSyntax()+"EMPCODE",EMPCODE.Trim());
			IDbCommand selectCommand = CreateParameters(dParam);
            selectCommand.Connection = GetConnection();
			selectCommand.Transaction = GetTransaction();
            selectCommand.CommandType = CommandType.Text;
			if (TRIAL == 'T') 
				selectCommand.CommandText = "SELECT SUM(" + DoSumDecrypt(ColumnNames.AMT_EE) + ") AS AMT_EE, SUM(FREQUENCY) AS FREQUENCY FROM " + this.tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE = 'OVERTIME' AND AMT_EE IS NOT NULL AND TRIAL_RUN='T';";
			else
				 selectCommand.CommandText = "SELECT SUM(" + DoSumDecrypt(ColumnNames.AMT_EE) + ") AS AMT_EE, SUM(FREQUENCY) AS FREQUENCY FROM " + this.tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE = 'OVERTIME' AND AMT_EE IS NOT NULL AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";

			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = selectCommand;
			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				result = true;
			}
			dParam.Clear();
			return result;
		}

		/// <summary>
		/// Looks up a single row by ID but still requires TRANSTYPE 'OVERTIME' and the matching
		/// trial side. An ID that exists on the other side, or with another TRANSTYPE, returns no
		/// row. ID is bound as an int, so it needs no trimming.
		/// </summary>
		public virtual bool LoadByKey(int ID, char TRIAL)
		{
			bool result = false;
			Dictionary<string, object> dParam = new Dictionary<string, object>();
			dParam.Add(GetParamSyntax() + "ID", ID);

			IDbCommand selectCommand = CreateParameters(dParam);
            selectCommand.Connection = GetConnection();
			selectCommand.Transaction = GetTransaction();
            selectCommand.CommandType = CommandType.Text;
			if (TRIAL == 'T')
				selectCommand.CommandText = "SELECT " + GetPHTRXQuery() + " FROM "+ this.tablename +" WHERE ID = "+ GetParamSyntax() + "ID AND TRANSTYPE='OVERTIME' AND TRIAL_RUN='T';";
			else
				selectCommand.CommandText = "SELECT " + GetPHTRXQuery() + " FROM "+ this.tablename +" WHERE ID = "+ GetParamSyntax() + "ID AND TRANSTYPE='OVERTIME' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                result = true;
            }
            return result;
        }

		/// <summary>
		/// Narrows the period, cycle and employee lookup to one pay code. With no ORDER BY, when
		/// several rows match, Rows[0] is whichever the database returns first.
		/// </summary>
		public virtual bool LoadByKey(string PERIOD, string CYCLE, string EMPCODE, string PAYCODE, char TRIAL)
		{
            bool result = false;
            Dictionary<string, object> dParam = new Dictionary<string, object>();
            dParam.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
            dParam.Add(GetParamSyntax() + "CYCLE", CYCLE.Trim());
            dParam.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim());
            dParam.Add(GetParamSyntax() + "PAYCODE", PAYCODE.Trim());

            IDbCommand selectCommand = CreateParameters(dParam);
            selectCommand.Connection = GetConnection();
            selectCommand.Transaction = GetTransaction();
            selectCommand.CommandType = CommandType.Text;
			if (TRIAL == 'T') 
				selectCommand.CommandText = "SELECT " + GetPHTRXQuery() + " FROM "+ this.tablename +" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND TRANSTYPE='OVERTIME' AND TRIAL_RUN='T';";
			else
				selectCommand.CommandText = "SELECT " + GetPHTRXQuery() + " FROM "+ this.tablename +" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND TRANSTYPE='OVERTIME' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                result = true;
            }
            dParam.Clear();
            return result;
		}

		/// <summary>
		/// Looks up a row by its NO number within one employee's period and cycle. NO is bound as
		/// an int.
		/// </summary>
		public virtual bool LoadByKey(string PERIOD, string CYCLE, string EMPCODE, int NO, char TRIAL)
		{
            bool result = false;
            Dictionary<string, object> dParam = new Dictionary<string, object>();
            dParam.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
            dParam.Add(GetParamSyntax() + "CYCLE", CYCLE.Trim());
            dParam.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim());
            dParam.Add(GetParamSyntax() + "NO", NO);

            IDbCommand selectCommand = CreateParameters(dParam);
            selectCommand.Connection = GetConnection();
            selectCommand.Transaction = GetTransaction();
            selectCommand.CommandType = CommandType.Text;
			if (TRIAL == 'T') 
				selectCommand.CommandText = "SELECT " + GetPHTRXQuery() + " FROM "+ this.tablename +" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND NO = " + GetParamSyntax() + "NO AND TRANSTYPE='OVERTIME' AND TRIAL_RUN='T';";
			else
				selectCommand.CommandText = "SELECT " + GetPHTRXQuery() + " FROM "+ this.tablename +" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND NO = " + GetParamSyntax() + "NO AND TRANSTYPE='OVERTIME' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                result = true;
            }
            dParam.Clear();
            return result;
		}

		/// <summary>
		/// The most specific lookup: period, cycle, employee, pay code and NO together.
		/// </summary>
		public virtual bool LoadByKey(string PERIOD, string CYCLE, string EMPCODE, string PAYCODE, int NO, char TRIAL)
		{
            bool result = false;
            Dictionary<string, object> dParam = new Dictionary<string, object>();
            dParam.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
            dParam.Add(GetParamSyntax() + "CYCLE", CYCLE.Trim());
            dParam.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim());
            dParam.Add(GetParamSyntax() + "PAYCODE", PAYCODE.Trim());
            dParam.Add(GetParamSyntax() + "NO", NO);

            IDbCommand selectCommand = CreateParameters(dParam);
            selectCommand.Connection = GetConnection();
            selectCommand.Transaction = GetTransaction();
            selectCommand.CommandType = CommandType.Text;
			if (TRIAL == 'T') 
				selectCommand.CommandText = "SELECT " + GetPHTRXQuery() + " FROM "+ this.tablename +" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND NO = " + GetParamSyntax() + "NO AND TRANSTYPE='OVERTIME' AND TRIAL_RUN = 'T';";
			else
				selectCommand.CommandText = "SELECT " + GetPHTRXQuery() + " FROM "+ this.tablename +" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND NO = " + GetParamSyntax() + "NO AND TRANSTYPE='OVERTIME' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                result = true;
            }
            dParam.Clear();
            return result;
		}

		/// <summary>
		/// Matches PERIOD exactly across every cycle of that period, with no ORDER BY, so
		/// currentRow is whichever matching row comes back first.
		/// </summary>
		public virtual bool LoadNearest(string EMPCODE, string PERIOD, char TRIAL)
		{
			bool result = false;
			Dictionary<string, object> dParam = new Dictionary<string, object>();
			dParam.Add(GetParamSyntax()+"PERIOD", PERIOD.Trim());
			dParam.Add(GetParamSyntax()+"EMPCODE", EMPCODE.Trim());
			IDbCommand selectCommand = CreateParameters(dParam);
			selectCommand.Connection = GetConnection();
			selectCommand.Transaction = GetTransaction();
            selectCommand.CommandType = CommandType.Text;
			if (TRIAL == 'T') 
				selectCommand.CommandText = "SELECT " + GetPHTRXQuery() + " FROM "+ this.tablename +" WHERE PERIOD = " + GetParamSyntax()+"PERIOD AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE='OVERTIME' AND TRIAL_RUN='T';";
			else
				selectCommand.CommandText = "SELECT " + GetPHTRXQuery() + " FROM "+ this.tablename +" WHERE PERIOD = " + GetParamSyntax()+"PERIOD AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE='OVERTIME' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";

			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = selectCommand;
			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				result = true;
			}
			dParam.Clear();
			return result;
		}

		// EXECUTE STORED PROCEDURE FOR OT MAX
		public virtual string ExecuteOTMax(string EMPCODE, string PERIOD, string CYCLE, decimal MAXHOUR, string DEPARTMENT, string COSTCENTER, string CATEGORY, string COMPANY, string CPFREFERENCE, string BATCH_GROUP)
		{
			// result starts as "0" and is passed by ref to ExecuteStoredProcedure under the output
			// name @RESULT. The method returns whatever the string holds afterwards, so "0" comes
			// back if the call leaves it unchanged.
			string result = "0";

			Dictionary<string, object> dParam = new Dictionary<string, object>();
			dParam.Add(GetParamSyntax()+"EMPCODE", EMPCODE.Trim());
			dParam.Add(GetParamSyntax()+"PERIOD", PERIOD.Trim());
			dParam.Add(GetParamSyntax()+"CYCLE", CYCLE.Trim());
			dParam.Add(GetParamSyntax() + "MAXHOUR", MAXHOUR);
			dParam.Add(GetParamSyntax() + "DEPARTMENT", DEPARTMENT.Trim());
			dParam.Add(GetParamSyntax() + "COSTCENTER", COSTCENTER.Trim());
			dParam.Add(GetParamSyntax() + "CATEGORY", CATEGORY.Trim());
			dParam.Add(GetParamSyntax() + "COMPANY", COMPANY.Trim());
			dParam.Add(GetParamSyntax() + "CPFREFERENCE", CPFREFERENCE.Trim());
			
			dParam.Add(GetParamSyntax() + "BATCH_GROUP", BATCH_GROUP.Trim());

			// Copies the connection and transaction fields into the base class's dbConn and
			// dbTrans before the call. It reads the connection field directly, so there is no
			// fallback to ActiveConnection as in GetConnection.
			this.dbConn = this.connection;
			this.dbTrans = this.transaction;
			base.ExecuteStoredProcedure("SP_COMPUTE_OT_MAX", dParam, dbTrans, "@RESULT", ref result);

			return result;
		}

		/// <summary>
		/// Loads an employee's overtime rows that have a non-null AMT_EE, from PERIOD through
		/// ENDPERIOD inclusive, in no set order.
		/// </summary>
		public virtual bool LoadAllOTStartPeriod(string EMPCODE, string PERIOD, string ENDPERIOD, char TRIAL)
		{
			bool result = false;
			Dictionary<string, object> dParam = new Dictionary<string, object>();
			dParam.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
			dParam.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim());
			dParam.Add(GetParamSyntax() + "ENDPERIOD", ENDPERIOD.Trim());

			IDbCommand selectCommand = CreateParameters(dParam);
            selectCommand.Connection = GetConnection();
            selectCommand.Transaction = GetTransaction();
            selectCommand.CommandType = CommandType.Text;
			if (TRIAL == 'T') 
				selectCommand.CommandText = "SELECT " + GetPHTRXQuery() + " FROM "+ this.tablename +" WHERE PERIOD BETWEEN " + GetParamSyntax() + "PERIOD AND " + GetParamSyntax() + "ENDPERIOD AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE='OVERTIME' AND AMT_EE IS NOT NULL AND TRIAL_RUN='T';";
			else
				selectCommand.CommandText = "SELECT " + GetPHTRXQuery() + " FROM "+ this.tablename +" WHERE PERIOD BETWEEN " + GetParamSyntax() + "PERIOD AND " + GetParamSyntax() + "ENDPERIOD AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE='OVERTIME' AND AMT_EE IS NOT NULL AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";

			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = selectCommand;
			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				result = true;
			}
			dParam.Clear();
			return result;
		}

		/// <summary>
		/// Returns true whatever the row count and leaves currentRow as it was, so its rows are
		/// read through GetDataSet. Each row holds only FREQUENCY and CYCLE; COALESCE turns a NULL
		/// frequency into 0, so rows stored with 2 and NULL come back as 2 and 0.
		/// </summary>
		public virtual bool LoadOTMaxFrequency(string EMPCODE, string PERIOD, char TRIAL)
		{
			Dictionary<string, object> dParam = new Dictionary<string, object>();
			dParam.Add(GetParamSyntax()+"PERIOD", PERIOD.Trim());
			dParam.Add(GetParamSyntax()+"EMPCODE", EMPCODE.Trim());

			IDbCommand selectCommand = CreateParameters(dParam);
            selectCommand.Connection = GetConnection();
            selectCommand.Transaction = GetTransaction();
            selectCommand.CommandType = CommandType.Text;
			if (TRIAL == 'T') 
				selectCommand.CommandText = "SELECT COALESCE(FREQUENCY, 0)FREQUENCY,CYCLE FROM "+ this.tablename +" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND EMPCODE = " + GetParamSyntax()+"EMPCODE AND TRANSTYPE='OVERTIME' AND AMT_EE IS NOT NULL AND TRIAL_RUN='T';";
			else
				selectCommand.CommandText = "SELECT COALESCE(FREQUENCY, 0)FREQUENCY,CYCLE FROM "+ this.tablename +" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND EMPCODE = " + GetParamSyntax()+"EMPCODE AND TRANSTYPE='OVERTIME' AND AMT_EE IS NOT NULL AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";

			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = selectCommand;
			dataAdapter.Fill(dataSet);
			dParam.Clear();
			return true;
		}

        // 02-11-2021
        public virtual bool LoadOTMaxFrequencyPaycode(string EMPCODE, string PERIOD, char TRIAL)
        { 
            // Same as LoadOTMaxFrequency with PAYCODE added to each row, so frequencies can be
            // told apart by pay code. It also returns true regardless of the row count.
            Dictionary<string, object> dParam = new Dictionary<string, object>();
            dParam.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
            dParam.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim());

            IDbCommand selectCommand = CreateParameters(dParam);
            selectCommand.Connection = GetConnection();
            selectCommand.Transaction = GetTransaction();
            selectCommand.CommandType = CommandType.Text;
			if (TRIAL == 'T') 
				selectCommand.CommandText = "SELECT COALESCE(FREQUENCY, 0)FREQUENCY,CYCLE,PAYCODE FROM "+ this.tablename +" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND EMPCODE = " + GetParamSyntax()+"EMPCODE AND TRANSTYPE='OVERTIME' AND AMT_EE IS NOT NULL AND TRIAL_RUN='T';";
			else
				selectCommand.CommandText = "SELECT COALESCE(FREQUENCY, 0)FREQUENCY,CYCLE,PAYCODE  FROM "+ this.tablename +" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND EMPCODE = " + GetParamSyntax()+"EMPCODE AND TRANSTYPE='OVERTIME' AND AMT_EE IS NOT NULL AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);
            dParam.Clear();
            return true;
        }
        // DELETE ALL OTMAX ALLOWANCE RECORDS OF THE EMPLOYEE FOR THE PERIOD AND CYCLE
        public bool DeleteOTMaxAllow(string EMPCODE , string CYCLE , string PERIOD)
        {
            // Deletes rows marked TRANSTYPE 'ALLOW' with NO 77777, not overtime rows, so it acts
            // on rows that none of the overtime loaders return. The arguments are bound as given,
            // without the Trim that the loaders apply.
            bool result = false;

            Dictionary<string, object> dParam = new Dictionary<string, object>();
            dParam.Add(GetParamSyntax() + "PERIOD", PERIOD);
            dParam.Add(GetParamSyntax() + "CYCLE", CYCLE);
            dParam.Add(GetParamSyntax() + "EMPCODE", EMPCODE );

            string strSQL = "DELETE FROM "+ this.tablename +" WHERE PERIOD=" + GetParamSyntax() + "PERIOD AND CYCLE=" + GetParamSyntax() + "CYCLE" + " AND EMPCODE=" + GetParamSyntax() + "EMPCODE" + " AND " + "TRANSTYPE='ALLOW' AND NO=77777";
            
            try 
            {
                IDbCommand selectCommand = CreateParameters(dParam);
                selectCommand.Connection = GetConnection();
                selectCommand.CommandType = CommandType.Text;
                selectCommand.CommandText = strSQL;
                selectCommand.Transaction = GetTransaction();
                dataAdapter = GetAdapter();
                // The command sits in the adapter's DeleteCommand slot but runs directly, so
                // dataAdapter.Update plays no part.
                dataAdapter.DeleteCommand = selectCommand;
                // Any exception is caught and only its message read, so the only sign of failure
                // is a false return.
                dataAdapter.DeleteCommand.ExecuteNonQuery();
                // Empties the instance's param dictionary, not dParam, and discards values set
                // through the setters. InitializeParam or the setters must put the keys back
                // before Save, because the insert and update builders index param by key.
                param.Clear();
                result = true;
            }
            catch (Exception ex)
            {
                String sErrMsg = ex.Message;
            }

            return result;
        }

		/// <summary>
		/// Returns ID, FREQUENCY (0 when NULL), RATE and the employee amounts for overtime rows
		/// that have an OT_TYPE. Sorting by OT_TYPE and then NO, both descending, puts the highest
		/// OT_TYPE's highest NO in Rows[0]. Properties for unselected columns, such as PAYCODE,
		/// return their defaults.
		/// </summary>
		public virtual bool LoadOTMax(string EMPCODE, string PERIOD, string CYCLE, char TRIAL)
		{
			bool result = false;

			Dictionary<string, object> dParam = new Dictionary<string, object>();
			dParam.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
			dParam.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim());
			dParam.Add(GetParamSyntax() + "CYCLE", CYCLE.Trim());

			IDbCommand selectCommand = CreateParameters(dParam);
            selectCommand.Connection = GetConnection();
            selectCommand.Transaction = GetTransaction();
            selectCommand.CommandType = CommandType.Text;
			if (TRIAL == 'T') 
				selectCommand.CommandText = "SELECT ID,COALESCE(FREQUENCY, 0)FREQUENCY," + DoEncryptDecrypt(ColumnNames.RATE,true) + "," + DoEncryptDecrypt(ColumnNames.AMT_EE, true) + "," + DoEncryptDecrypt(ColumnNames.FAMOUNT_EE, true) + "," + DoEncryptDecrypt(ColumnNames.CV_AMT_EE, true) + " FROM "+ this.tablename +" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax()+"EMPCODE AND TRANSTYPE='OVERTIME' AND OT_TYPE IS NOT NULL AND TRIAL_RUN='T' ORDER  BY OT_TYPE DESC, NO DESC;";
			else
				selectCommand.CommandText = "SELECT ID,COALESCE(FREQUENCY, 0)FREQUENCY," + DoEncryptDecrypt(ColumnNames.RATE, true) + "," + DoEncryptDecrypt(ColumnNames.AMT_EE, true) + "," + DoEncryptDecrypt(ColumnNames.FAMOUNT_EE, true) + "," + DoEncryptDecrypt(ColumnNames.CV_AMT_EE, true) + "  FROM "+ this.tablename +" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax()+"EMPCODE AND TRANSTYPE='OVERTIME' AND OT_TYPE IS NOT NULL AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL)  ORDER  BY OT_TYPE DESC, NO DESC;";

			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = selectCommand;
			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				result = true;
			}
			dParam.Clear();
			return result;
		}

        // 02-11-2021
        public virtual bool LoadOTMaxPaycode(string EMPCODE, string PERIOD, string CYCLE, char TRIAL)
        {
            // Same rows and order as LoadOTMax, with PAYCODE added to the select list.
            bool result = false;

            Dictionary<string, object> dParam = new Dictionary<string, object>();
            dParam.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
            dParam.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim());
            dParam.Add(GetParamSyntax() + "CYCLE", CYCLE.Trim());

            IDbCommand selectCommand = CreateParameters(dParam);
            selectCommand.Connection = GetConnection();
            selectCommand.Transaction = GetTransaction();
            selectCommand.CommandType = CommandType.Text;
			if (TRIAL == 'T') 
				selectCommand.CommandText = "SELECT ID,COALESCE(FREQUENCY, 0)FREQUENCY," + DoEncryptDecrypt(ColumnNames.RATE, true) + "," + DoEncryptDecrypt(ColumnNames.AMT_EE, true) + "," + DoEncryptDecrypt(ColumnNames.FAMOUNT_EE, true) + "," + DoEncryptDecrypt(ColumnNames.CV_AMT_EE, true) + " , PAYCODE FROM "+ this.tablename +" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax()+"EMPCODE AND TRANSTYPE='OVERTIME' AND OT_TYPE IS NOT NULL AND TRIAL_RUN='T' ORDER  BY OT_TYPE DESC, NO DESC;";
			else
				selectCommand.CommandText = "SELECT ID,COALESCE(FREQUENCY, 0)FREQUENCY," + DoEncryptDecrypt(ColumnNames.RATE, true) + "," + DoEncryptDecrypt(ColumnNames.AMT_EE, true) + "," + DoEncryptDecrypt(ColumnNames.FAMOUNT_EE, true) + "," + DoEncryptDecrypt(ColumnNames.CV_AMT_EE, true) + " , PAYCODE  FROM "+ this.tablename +" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax()+"EMPCODE AND TRANSTYPE='OVERTIME' AND OT_TYPE IS NOT NULL AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL)  ORDER  BY OT_TYPE DESC, NO DESC;";


            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                result = true;
            }
            dParam.Clear();
            return result;
        }

		public virtual bool LoadOTMaxID(string EMPCODE, string PERIOD, string CYCLE, char TRIAL)
		{
			// Collapses the employee's 'ALLOW' rows with pay code OTALLW and NO 77777 for the
			// period and cycle into one row: the largest ID and the summed AMT_EE. With no match,
			// one row still comes back with both values NULL, so the method returns true and ID
			// reads 0.
			bool result = false;

			Dictionary<string, object> dParam = new Dictionary<string, object>();
			dParam.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
			dParam.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim());
			dParam.Add(GetParamSyntax() + "CYCLE", CYCLE.Trim());

			IDbCommand selectCommand = CreateParameters(dParam);
            selectCommand.Connection = GetConnection();
            selectCommand.Transaction = GetTransaction();
            selectCommand.CommandType = CommandType.Text;
			if (TRIAL == 'T') 
				selectCommand.CommandText = "SELECT Max(COALESCE(ID, 0))ID, SUM(" + DoSumDecrypt(ColumnNames.AMT_EE) + ")AMT_EE FROM " + this.tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE='ALLOW' AND PAYCODE='OTALLW' AND NO = '77777' AND TRIAL_RUN='T'";
			else
				selectCommand.CommandText = "SELECT Max(COALESCE(ID, 0))ID,SUM(" + DoSumDecrypt(ColumnNames.AMT_EE) + ")AMT_EE FROM " + this.tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE='ALLOW' AND PAYCODE='OTALLW' AND NO = '77777' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL)";

			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = selectCommand;
			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				result = true;
			}

			dParam.Clear();
			return result;
		}

         // 02-11-2021
        public virtual bool LoadOTMaxID(string EMPCODE, string PERIOD,  string PAYCODE, string CYCLE, char TRIAL)
        {
            // Same aggregate, but the pay code is passed in instead of being fixed at OTALLW. In
            // this overload PAYCODE comes before CYCLE in the argument list.
            bool result = false;

            Dictionary<string, object> dParam = new Dictionary<string, object>();
            dParam.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
            dParam.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim());
            dParam.Add(GetParamSyntax() + "CYCLE", CYCLE.Trim());
            dParam.Add(GetParamSyntax() + "PAYCODE", PAYCODE.Trim());

            IDbCommand selectCommand = CreateParameters(dParam);
            selectCommand.Connection = GetConnection();
            selectCommand.Transaction = GetTransaction();
            selectCommand.CommandType = CommandType.Text;
			if (TRIAL == 'T') 
				selectCommand.CommandText = "SELECT Max(COALESCE(ID, 0))ID, SUM(" + DoSumDecrypt(ColumnNames.AMT_EE) + ")AMT_EE FROM " + this.tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE='ALLOW' AND PAYCODE= " + GetParamSyntax() +"PAYCODE AND NO = '77777' AND TRIAL_RUN='T'";
			else
				selectCommand.CommandText = "SELECT Max(COALESCE(ID, 0))ID,SUM(" + DoSumDecrypt(ColumnNames.AMT_EE) + ")AMT_EE FROM " + this.tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE='ALLOW' AND PAYCODE= " + GetParamSyntax() +"PAYCODE AND NO = '77777' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL)";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                result = true;
            }

            dParam.Clear();
            return result;
        }

		/// <summary>
		/// Returns ID, PAYCODE, RATE, HOURLYRATE, AMT_EE and DESCR for the employee's overtime rows
		/// in a period and cycle, sorted by OT_TYPE and then PAYCODE.
		/// </summary>
		public virtual bool LoadByPayLoad(string EMPCODE, string PERIOD, string CYCLE, char TRIAL)
		{
			bool result = false;
			Dictionary<string, object> dParam = new Dictionary<string, object>();
			dParam.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim());
			dParam.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
			dParam.Add(GetParamSyntax() + "CYCLE", CYCLE.Trim());

			IDbCommand selectCommand=CreateParameters(dParam);
            selectCommand.Connection = GetConnection();
            selectCommand.Transaction = GetTransaction();
            selectCommand.CommandType = CommandType.Text;
            if (TRIAL == 'T')
                selectCommand.CommandText = "SELECT ID, PAYCODE, " + DoEncryptDecrypt(ColumnNames.RATE, true) + "," + DoEncryptDecrypt(ColumnNames.HOURLYRATE, true) + "," + DoEncryptDecrypt(ColumnNames.AMT_EE, true) + ", DESCR FROM " + this.tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND CYCLE = " + GetParamSyntax() + "CYCLE AND TRANSTYPE='OVERTIME' AND TRIAL_RUN ='T' ORDER BY OT_TYPE, PAYCODE;";
            else
                selectCommand.CommandText = "SELECT ID, PAYCODE, " + DoEncryptDecrypt(ColumnNames.RATE, true) + "," + DoEncryptDecrypt(ColumnNames.HOURLYRATE, true) + "," + DoEncryptDecrypt(ColumnNames.AMT_EE, true) + ", DESCR FROM " + this.tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND CYCLE = " + GetParamSyntax() + "CYCLE AND TRANSTYPE='OVERTIME' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL) ORDER BY OT_TYPE, PAYCODE;";

            dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                result = true;
            }
            dParam.Clear();
            return result;
		}

		/// <summary>
		/// OT_TYPE arrives as a decimal and is bound as one, while the OT_TYPE property reads and
		/// writes a string. The comparison is left to the database.
		/// </summary>
		public virtual bool LoadByKeyOTTYPE(string PERIOD, string CYCLE, string EMPCODE, decimal OT_TYPE, char TRIAL)
		{
			bool result = false;
			Dictionary<string, object> dParam = new Dictionary<string, object>();
			dParam.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
			dParam.Add(GetParamSyntax()+"CYCLE", CYCLE.Trim());
			dParam.Add(GetParamSyntax()+"EMPCODE", EMPCODE.Trim());
			dParam.Add(GetParamSyntax()+"OT_TYPE", OT_TYPE);

			IDbCommand selectCommand = CreateParameters(dParam);
            selectCommand.Connection = GetConnection();
            selectCommand.Transaction = GetTransaction();
            selectCommand.CommandType = CommandType.Text;
            if (TRIAL == 'T') 
				selectCommand.CommandText = "SELECT " + GetPHTRXQuery() + " FROM "+ this.tablename +" WHERE PERIOD = " + GetParamSyntax()+"PERIOD AND CYCLE = " + GetParamSyntax()+"CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND OT_TYPE = " + GetParamSyntax() + "OT_TYPE AND TRANSTYPE = 'OVERTIME' AND TRIAL_RUN='T' ORDER BY [NO]; ";
			else
				selectCommand.CommandText = "SELECT " + GetPHTRXQuery() + " FROM "+ this.tablename +" WHERE PERIOD = " + GetParamSyntax()+"PERIOD AND CYCLE = " + GetParamSyntax()+"CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND OT_TYPE = " + GetParamSyntax() + "OT_TYPE AND TRANSTYPE = 'OVERTIME' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL) ORDER BY [NO]; ";

			dataAdapter= GetAdapter();
			dataAdapter.SelectCommand = selectCommand;
			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				result = true;
			}
			dParam.Clear();
			return result;
		}

		/// <summary>
		/// Reads P_HTRX by name rather than tablename, and selects AMT_EE and RATE as stored,
		/// without DoEncryptDecrypt. The AMT_EE &lt;&gt; 0 condition drops rows whose amount is
		/// zero or NULL. Rows come back with the highest NO first.
		/// </summary>
		public virtual bool LoadOverTimeForWorkMan(string PERIOD, string CYCLE, string EMPCODE, char TRIAL)
		{
			bool result = false;
			Dictionary<string, object> dParam = new Dictionary<string, object>();
			dParam.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
			dParam.Add(GetParamSyntax()+"CYCLE", CYCLE.Trim());
			dParam.Add(GetParamSyntax()+"EMPCODE", EMPCODE.Trim());
			dParam.Add(GetParamSyntax()+"OT_TYPE", OT_TYPE);

			IDbCommand selectCommand = CreateParameters(dParam);
            selectCommand.Connection = GetConnection();
            selectCommand.Transaction = GetTransaction();
            selectCommand.CommandType = CommandType.Text;
			if (TRIAL == 'T') 
				selectCommand.CommandText = "SELECT ID, AMT_EE,RATE,PAYCODE, NO FROM P_HTRX WHERE EMPCODE = " + GetParamSyntax() + "EMPCODE " +  " AND PERIOD = " + GetParamSyntax() + "PERIOD " + " AND CYCLE = " + GetParamSyntax() + "CYCLE" + " AND TRANSTYPE = 'OVERTIME' " + " AND AMT_EE<> 0 AND TRIAL_RUN='T' ORDER BY NO DESC";
			else
				selectCommand.CommandText = "SELECT ID, AMT_EE,RATE,PAYCODE, NO FROM P_HTRX WHERE EMPCODE = " + GetParamSyntax() + "EMPCODE " +  " AND PERIOD = " + GetParamSyntax() + "PERIOD " + " AND CYCLE = " + GetParamSyntax() + "CYCLE" + " AND TRANSTYPE = 'OVERTIME' " + " AND AMT_EE<> 0 AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL) ORDER BY NO DESC";

			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = selectCommand;
			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				result = true;
			}
			dParam.Clear();
			return result;
		}

        // 02-11-2021 ADD CHECK PAYCODE
		public virtual bool LoadTotalOTAmt_VPC(string EMPCODE, string PERIOD, string Cycle)
		{
			// Sums AMT_EE over overtime rows plus every row with pay code OTALLW, whatever its
			// TRANSTYPE, for one employee, period and cycle. There is no trial filter, so trial
			// and non-trial rows are summed together, and the table is P_HTRX by name. ISNULL
			// counts NULL amounts as 0, but with no matching row the SUM is still NULL and AMT_EE
			// reads 0.0.
			bool result = false;
			Dictionary<string, object> dParam = new Dictionary<string, object>();
			dParam.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
			dParam.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim());
			dParam.Add(GetParamSyntax() + "CYCLE", Cycle.Trim());

			IDbCommand selectCommand = CreateParameters(dParam);
            selectCommand.Connection = GetConnection();
            selectCommand.Transaction = GetTransaction();
            selectCommand.CommandType = CommandType.Text;
			selectCommand.CommandText = "SELECT SUM(ISNULL(AMT_EE,0)) AMT_EE FROM P_HTRX WHERE EMPCODE = @EMPCODE AND PERIOD = @PERIOD AND CYCLE = @CYCLE AND (TRANSTYPE ='OVERTIME' OR PAYCODE = 'OTALLW')  ";

			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = selectCommand;
			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				result = true;
			}

			dParam.Clear();
			return result;
		}

		/// <summary>
		/// The batch reads the employee's cap from EMPMISC.NUMERIC1 (TOP 1, no ORDER BY) and
		/// returns the cap minus the overtime and OTALLW amounts summed over every cycle of the
		/// period. Example: cap 500 with amounts 120 and 80 returns 300; amounts totalling 620
		/// return -120. A zero cap, or no EMPMISC row (NULL &gt; 0 is not true), returns 0. A
		/// positive cap with no matching pay rows gives NULL, read as 0.0.
		/// </summary>
		public virtual bool LoadGuaranteeOTAmount(string EMPCODE, string PERIOD, char TRIAL)
		{
			bool result = false;
			Dictionary<string, object> dParam = new Dictionary<string, object>();
			dParam.Add(GetParamSyntax()+"PERIOD", PERIOD.Trim());
			dParam.Add(GetParamSyntax()+"EMPCODE", EMPCODE.Trim());

			IDbCommand selectCommand = CreateParameters(dParam);
            selectCommand.Connection = GetConnection();
            selectCommand.Transaction = GetTransaction();
            selectCommand.CommandType = CommandType.Text;
			// The two batches differ only in the TRIAL_RUN test. Both read P_HTRX by name and take
			// AMT_EE as stored.
			if (TRIAL == 'T') 
				selectCommand.CommandText = @"
	DECLARE @GRT_OT_CAP FLOAT; 
	SELECT TOP 1 @GRT_OT_CAP = ISNULL(NUMERIC1, 0) FROM EMPMISC WHERE EMP_NO = @EMPCODE	 
	IF @GRT_OT_CAP > 0 	 
	BEGIN 	 
	SELECT @GRT_OT_CAP - SUM(ISNULL(AMT_EE,0)) AS AMT_EE	 
	FROM P_HTRX	 
	WHERE EMPCODE = @EMPCODE	 
	AND PERIOD =@PERIOD AND TRIAL_RUN='T'	 
	AND (TRANSTYPE ='OVERTIME' OR PAYCODE = 'OTALLW')	 
	END 	 
	ELSE 	 
	SELECT 0 AS AMT_EE	 ";
			else
				selectCommand.CommandText = @"
	DECLARE @GRT_OT_CAP FLOAT; 
	SELECT TOP 1 @GRT_OT_CAP = ISNULL(NUMERIC1, 0) FROM EMPMISC WHERE EMP_NO = @EMPCODE	 
	IF @GRT_OT_CAP > 0 	 
	BEGIN 	 
	SELECT @GRT_OT_CAP - SUM(ISNULL(AMT_EE,0)) AS AMT_EE	 
	FROM P_HTRX	 
	WHERE EMPCODE = @EMPCODE	 
	AND PERIOD =@PERIOD AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL)	 
	AND (TRANSTYPE ='OVERTIME' OR PAYCODE = 'OTALLW')	 
	END 	 
	ELSE 	 
	SELECT 0 AS AMT_EE	 ";

			dataAdapter =GetAdapter();
			dataAdapter.SelectCommand = selectCommand;
			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				result = true;
			}
			dParam.Clear();
			return result;
		}

        /// <summary>
        /// Removes the employee's OTALLW2 rows with NO 77778 for a period and cycle, after first
        /// writing one AuditMain row per removed row, with that row's AMT_EE as NEW_VALUE.
        /// </summary>
        public bool DeleteGuaranteeOT(string EMPCODE, string CYCLE, string PERIOD)
        {
            string UserId = string.Empty;
            // Reads sUserId from the session through the reflection helper. When that yields null,
            // UserId stays empty and the audit rows are written with an empty user.
            object ParamValue = ReflectionUtilSingleton.Instance.GetSessionInstanceValue("EPayrollToken", "Lorrerex.eSolution.ePayroll", "Lorrerex.eSolution.ePayroll.EPayrollSession", "sUserId");

            if (ParamValue != null)
            {
                UserId = ParamValue.ToString();
            }
           
            bool result = false;

            Dictionary<string, object> dParam = new Dictionary<string, object>();
            dParam.Add(GetParamSyntax() + "PERIOD", PERIOD);
            dParam.Add(GetParamSyntax() + "CYCLE", CYCLE);
            dParam.Add(GetParamSyntax() + "EMPCODE", EMPCODE);
            dParam.Add(GetParamSyntax() + "USERID", UserId);

            // The INSERT ... SELECT and the DELETE run as one batch on the same connection and
            // transaction. The insert must come first because it reads the rows the delete
            // removes; in the other order the audit would find nothing. TABLENAME is written as
            // the literal 'P_HTRX' even when tablename is P_HTRX_TRAX.
            string strSQL1 = @"INSERT INTO AuditMain (NEW_VALUE, OTHER_DESC, OP, OP_DESC, TRANSTAMP, USERID, EMP_NO, PERIOD, CYCLE, FIELDNAME, TABLENAME)
 SELECT AMT_EE, 'MODIFY PAY RECORD', 'DELETE','SYS AUTO DELETE ALLOWANCE ON P_HTRX', GETDATE(), @USERID, @EMPCODE, @PERIOD, @CYCLE, 'OTALLW2', 'P_HTRX'
 FROM "+ this.tablename +" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND \r\n CYCLE=" + GetParamSyntax() + "CYCLE AND EMPCODE=" + GetParamSyntax() + "EMPCODE \r\n AND PAYCODE = 'OTALLW2' AND NO = 77778 " ;

            string strSQL = strSQL1 + "\r\n DELETE FROM "+ this.tablename +" WHERE PERIOD=" + GetParamSyntax() + "PERIOD AND \r\n CYCLE=" + GetParamSyntax() + "CYCLE AND EMPCODE=" + GetParamSyntax() + "EMPCODE \r\n AND PAYCODE = 'OTALLW2' AND NO = 77778 ";

            try
            {
                IDbCommand selectCommand = CreateParameters(dParam);
                selectCommand.Connection = GetConnection();
                selectCommand.CommandType = CommandType.Text;
                selectCommand.CommandText = strSQL;
                selectCommand.Transaction = GetTransaction();
                dataAdapter = GetAdapter();
                dataAdapter.DeleteCommand = selectCommand;
                // As in DeleteOTMaxAllow, success empties param, and any exception is caught and
                // turned into a false return.
                dataAdapter.DeleteCommand.ExecuteNonQuery();
                param.Clear();
                result = true;
            }
            catch (Exception ex)
            {
                String sErrMsg = ex.Message;
            }

            return result;
        }
     
        /// <summary>
        /// Writes a single AuditMain row recording an OTALLW2 amount change; it does not touch any
        /// pay row. The amounts become text through double.ToString(), which follows the current
        /// culture, so 1234.5 is stored as "1234,5" under a culture with comma decimals.
        /// </summary>
        public bool AuditForAutoUpdateOTALLW2(string EMPCODE, string CYCLE, string PERIOD, double OLD_AMT_EE, double NEW_AMT_EE)
        {
            string UserId = string.Empty;
            object ParamValue = ReflectionUtilSingleton.Instance.GetSessionInstanceValue("EPayrollToken", "Lorrerex.eSolution.ePayroll", "Lorrerex.eSolution.ePayroll.EPayrollSession", "sUserId");

            if (ParamValue != null)
            {
                UserId = ParamValue.ToString();
            }

            bool result = false;

            Dictionary<string, object> dParam = new Dictionary<string, object>();
            dParam.Add(GetParamSyntax() + "EMPCODE", EMPCODE);
            dParam.Add(GetParamSyntax() + "PERIOD", PERIOD);
            dParam.Add(GetParamSyntax() + "CYCLE", CYCLE);
            dParam.Add(GetParamSyntax() + "USERID", UserId);
            dParam.Add(GetParamSyntax()+ "OLD_AMT_EE", OLD_AMT_EE.ToString());
            dParam.Add(GetParamSyntax()+ "NEW_AMT_EE", NEW_AMT_EE.ToString());
            // A SELECT without FROM yields exactly one row, so each call inserts exactly one audit
            // row.
            string strSQL = "INSERT INTO AuditMain (OLD_VALUE, NEW_VALUE, OTHER_DESC, OP, OP_DESC, TRANSTAMP, USERID, EMP_NO, PERIOD, CYCLE, FIELDNAME, TABLENAME)\r\n SELECT @OLD_AMT_EE, @NEW_AMT_EE, 'MODIFY PAY RECORD', 'UPDATE','SYS AUTO UPDATE ALLOWANCE ON P_HTRX', GETDATE(), @USERID, @EMPCODE, @PERIOD, @CYCLE, 'OTALLW2', 'P_HTRX'";

            try
            {
                IDbCommand selectCommand = CreateParameters(dParam);
                selectCommand.Connection = GetConnection();
                selectCommand.CommandType = CommandType.Text;
                selectCommand.CommandText = strSQL;
                selectCommand.Transaction = GetTransaction();
                dataAdapter = GetAdapter();
                dataAdapter.DeleteCommand = selectCommand;
                dataAdapter.DeleteCommand.ExecuteNonQuery();
                param.Clear();
                result = true;
            }
            catch (Exception ex)
            {
                String sErrMsg = ex.Message;
            }

            return result;
        }

		/// <summary>
		/// Writes the pending changes in Tables[0] through dataAdapter.Update. Every value except
		/// the delete key comes from param rather than from each row, and the amounts are fixed
		/// into the SQL text. Example: two rows added through AddNew with AMT_EE set to 10 and then
		/// 20 both insert the text built from 20. iSelection picks the column set for inserts and
		/// updates.
		/// </summary>
		public virtual void Save(int iSelection)
		{
			bool bAdded = false;
			bool bModified = false;
			bool bDeleted = false;

			try 
			{
				// The scan only sets flags, so a command kind is built only when some row needs
				// it. Tables[0] throws when no table exists yet, and the catch below wraps that
				// error.
				if (dataSet.Tables[0].Rows.Count > 0)
				{
					foreach(DataRow row in dataSet.Tables[0].Rows)
					{
						switch(row.RowState)
						{
							case DataRowState.Added   : bAdded = true; break;
							case DataRowState.Modified: bModified = true; break;
							case DataRowState.Deleted : bDeleted = true; break;
						}
					}
				}
                // A fresh adapter on each Save, so no command from an earlier Save carries over.
                dataAdapter = GetAdapter();
				if (bAdded) 
				{
					dataAdapter.InsertCommand = CreateInsertCommand(param, iSelection);
					dataAdapter.InsertCommand.Connection = GetConnection();
					dataAdapter.InsertCommand.Transaction = GetTransaction();
				}

				if (bModified)
				{
					dataAdapter.UpdateCommand = CreateUpdateCommand(param, iSelection);
					dataAdapter.UpdateCommand.Connection = GetConnection();
					dataAdapter.UpdateCommand.Transaction = GetTransaction();
				}

				if (bDeleted)
				{
					// ResetDictionaryNulls(param) supplies the parameters, and CreateDeleteCommand
					// binds @ID to each row's original ID, so every deleted row is matched by the
					// ID it was loaded with.
					dataAdapter.DeleteCommand = CreateDeleteCommand(ResetDictionaryNulls(param));
					dataAdapter.DeleteCommand.Connection = GetConnection();
					dataAdapter.DeleteCommand.Transaction = GetTransaction();
				}
				// Update runs the matching command for each changed row. On success the rows are
				// accepted, and InitializeParam then resets param for the next edit.
				dataAdapter.Update(dataSet);
				InitializeParam();
			}
			catch (Exception ex)
			{
				// Rethrows a plain Exception that carries only the message text; the original is
				// not attached as an inner exception. InitializeParam is skipped, so param still
				// holds the values that failed.
				throw new Exception("Error found with details: \n\t" + ex.Message);
			}
		}
        /// <summary>
        /// Prefers the connection field and falls back to the base class's ActiveConnection when
        /// the field is null.
        /// </summary>
        public IDbConnection GetConnection()
        {
            if (connection != null) return connection;

            return this.ActiveConnection;
        }

        /// <summary>
        /// Returns the transaction field, which may be null.
        /// </summary>
        public IDbTransaction GetTransaction()
        {
            return this.transaction;
        }

		/// <summary>
		/// Marks currentRow for deletion so the next Save removes it by ID. A row added since the
		/// last Save is instead dropped from the table at once by DataRow.Delete, and nothing is
		/// sent for it. Does nothing when there is no current row.
		/// </summary>
		public virtual void DeleteCurrentRow()
		{
			if (currentRow != null)
			{
				currentRow.Delete();
			}
		}

		/// <summary>
		/// Reports currentRow's state, or Detached when there is no current row. It indexes
		/// Tables[0] first, which throws when no table has been loaded yet.
		/// </summary>
		public DataRowState RowState()
		{
			if (dataSet.Tables[0] != null)
			{
				if (currentRow != null)
					return currentRow.RowState;
			}

			return DataRowState.Detached;
		}

		/// <summary>
		/// Counts DefaultView rows, which leaves out rows marked Deleted. After DeleteCurrentRow
		/// this count drops by one while Tables[0].Rows.Count does not. Returns 0 before any table
		/// exists.
		/// </summary>
		public int RowCount
		{
			get
			{
				int result = 0;
				if (dataSet.Tables.Count > 0)
					if (dataSet.Tables[0]!= null)
					{
						result = dataSet.Tables[0].DefaultView.Count;
					}
				 
				return result;
			}
		}

		/// <summary>
		/// Puts the cursor on the first DefaultView row and makes that row current. With no rows,
		/// both the cursor and currentRow stay null and the getters return their defaults. MoveNext
		/// continues from here.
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
					// The first MoveNext moves the enumerator onto row one; reading Current before
					// that would throw.
					enumerator.MoveNext();
					DataRowView dataRowView = enumerator.Current as DataRowView;
					currentRow = dataRowView.Row;
				}
			}
		}

		/// <summary>
		/// Advances to the next DefaultView row and makes it current. Returns false at the end, or
		/// when Rewind has not created an enumerator, and currentRow then keeps the last row.
		/// Pattern: Rewind, read the first row, then loop while MoveNext() returns true.
		/// </summary>
		public bool MoveNext()
		{
			bool result = false;
			if ((enumerator != null) && enumerator.MoveNext())
			{
				DataRowView dataRowView = enumerator.Current as DataRowView;
				currentRow = dataRowView.Row;
				result = true;
			}
		
			return result;
		}

		/// <summary>
		/// DataSet.Clear removes every row from every table but keeps the tables and columns, so
		/// the next load fills an empty Tables[0]. Returns true only when a table exists and is now
		/// empty, so it is false if nothing was ever loaded. currentRow and the enumerator are left
		/// as they were.
		/// </summary>
		public bool ClearDataSet()
		{
			bool result = false;
			dataSet.Clear();
			if ((dataSet.Tables.Count > 0) && (dataSet.Tables[0] != null) && (dataSet.Tables[0].Rows.Count == 0) )
				result = true;

			return result;
		}

		/// <summary>
		/// Returns the live DataSet itself, so edits made through it are seen by Save and by the
		/// cursor.
		/// </summary>
		public DataSet GetDataSet
		{
			get
			{
				return dataSet;
			}
		}

		/// <summary>
		/// Builds the INSERT for Save from param, always writing TRANSTYPE as the literal
		/// 'OVERTIME'. Amount columns are placed in the text as DoEncryptDecrypt(value.ToString(),
		/// false) returns them; the other columns are bound through CreateParameters. A null amount
		/// in param, as left by the constructor, throws at ToString, so InitializeParam or a setter
		/// must have filled it first.
		/// </summary>
		protected IDbCommand CreateInsertCommand(Dictionary<string, object> param, int iSelection)
		{
			IDbCommand insertCommand = CreateParameters(param);
			insertCommand.CommandType = CommandType.Text;

            // iSelection 1 is the narrow set: it includes FACTOR, OT_TYPE and NO but no
            // organisation or currency columns.
            if (iSelection == 1)
            {
                insertCommand.CommandText ="INSERT INTO " + this.tablename + "(";
                insertCommand.CommandText +="PERIOD, ";
                insertCommand.CommandText +="CYCLE, ";
                insertCommand.CommandText +="EMPCODE, ";
                insertCommand.CommandText +="PAYCODE, ";
                insertCommand.CommandText +="AMT_EE, ";
                insertCommand.CommandText +="TRANSTYPE, ";
                insertCommand.CommandText +="RATE, ";
                insertCommand.CommandText +="FREQUENCY, ";
                insertCommand.CommandText +="DESCR, ";
                insertCommand.CommandText +="FACTOR, ";
                insertCommand.CommandText +="OT_TYPE, ";
                insertCommand.CommandText +="NO, ";
                insertCommand.CommandText +="BATCH_GROUP, ";
                insertCommand.CommandText +="TRIAL_RUN) ";

                insertCommand.CommandText +="VALUES (";
                insertCommand.CommandText +=  GetParamSyntax() + "PERIOD, ";
                insertCommand.CommandText +=  GetParamSyntax() + "CYCLE, ";
                insertCommand.CommandText +=  GetParamSyntax() + "EMPCODE, ";
                insertCommand.CommandText +=  GetParamSyntax() + "PAYCODE, ";
                
                // The double becomes text through ToString in the current culture before
                // DoEncryptDecrypt sees it, so 1234.5 turns into "1234,5" under a culture with
                // comma decimals.
                insertCommand.CommandText +=  myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + ColumnNames.AMT_EE].ToString(), false) + " ";
                insertCommand.CommandText +=  ",'OVERTIME',";
                insertCommand.CommandText +=  myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + ColumnNames.RATE].ToString(), false) + ",";
                insertCommand.CommandText +=  GetParamSyntax() + "FREQUENCY, ";
                insertCommand.CommandText +=  GetParamSyntax() + "DESCR, ";
                insertCommand.CommandText +=  GetParamSyntax() + "FACTOR, ";
                insertCommand.CommandText +=  GetParamSyntax() + "OT_TYPE, ";
                insertCommand.CommandText +=  GetParamSyntax() + "NO, ";
                insertCommand.CommandText +=  GetParamSyntax() + "BATCH_GROUP, ";
                insertCommand.CommandText +=  GetParamSyntax() + "TRIAL_RUN";
                insertCommand.CommandText += ");";
            }
			else if (iSelection == 2)
            {
                // iSelection 2 adds company, department, category, cost center, both currency
                // codes, CPFREFERENCE and EXCHANGE_RATE.
                insertCommand.CommandText ="INSERT INTO " + this.tablename + "(";
                insertCommand.CommandText +="PERIOD, ";
                insertCommand.CommandText +="CYCLE, ";
                insertCommand.CommandText +="EMPCODE, ";
                insertCommand.CommandText +="PAYCODE, ";
                insertCommand.CommandText +="AMT_EE, ";
                insertCommand.CommandText +="TRANSTYPE, ";
                insertCommand.CommandText +="RATE, ";
                insertCommand.CommandText +="FREQUENCY, ";
                insertCommand.CommandText +="DESCR, ";
                insertCommand.CommandText +="NO, ";
                insertCommand.CommandText +="COMPANY, ";
                insertCommand.CommandText +="DEPARTMENT, ";
                insertCommand.CommandText +="CATEGORY, ";
                insertCommand.CommandText +="COSTCENTER, ";
                insertCommand.CommandText +="FCURR_CODE,";
                insertCommand.CommandText +="SCURR_CODE,";
                insertCommand.CommandText +="BATCH_GROUP, ";
                insertCommand.CommandText +="OT_TYPE, ";
                insertCommand.CommandText +="FACTOR, ";
                insertCommand.CommandText +="TRIAL_RUN, ";
                insertCommand.CommandText +="CPFREFERENCE,";
                insertCommand.CommandText +="EXCHANGE_RATE) ";

                insertCommand.CommandText +="VALUES (";
                insertCommand.CommandText +=  GetParamSyntax()+"PERIOD, ";
                insertCommand.CommandText +=  GetParamSyntax()+"CYCLE, ";
                insertCommand.CommandText +=  GetParamSyntax()+"EMPCODE, ";
                insertCommand.CommandText +=  GetParamSyntax()+"PAYCODE, ";
                insertCommand.CommandText +=  myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + ColumnNames.AMT_EE].ToString(), false) + " ";
                insertCommand.CommandText +=  ",'OVERTIME',";
                insertCommand.CommandText +=  myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + ColumnNames.RATE].ToString(), false) + ",";
                insertCommand.CommandText +=  GetParamSyntax()+ "FREQUENCY, ";
                insertCommand.CommandText +=  GetParamSyntax()+ "DESCR, ";
                insertCommand.CommandText +=  GetParamSyntax()+ "NO, ";
                insertCommand.CommandText +=  GetParamSyntax()+ "COMPANY, ";
                insertCommand.CommandText +=  GetParamSyntax()+ "DEPARTMENT, ";
                insertCommand.CommandText +=  GetParamSyntax()+ "CATEGORY, ";
                insertCommand.CommandText +=  GetParamSyntax()+ "COSTCENTER, ";
                insertCommand.CommandText +=  GetParamSyntax()+ "FCURR_CODE, ";
                insertCommand.CommandText +=  GetParamSyntax()+ "SCURR_CODE,";
                insertCommand.CommandText +=  GetParamSyntax()+ "BATCH_GROUP, ";
                insertCommand.CommandText +=  GetParamSyntax()+ "OT_TYPE, ";
                insertCommand.CommandText +=  GetParamSyntax()+ "FACTOR, ";
                insertCommand.CommandText +=  GetParamSyntax()+ "TRIAL_RUN, ";
                insertCommand.CommandText +=  GetParamSyntax()+ "CPFREFERENCE, ";
                insertCommand.CommandText +=  GetParamSyntax()+ "EXCHANGE_RATE);";
            }
			else if (iSelection == 5)
            {
                // iSelection 5 is form 2 plus CV_AMT_EE and FAMOUNT_EE, both passed through
                // DoEncryptDecrypt.
                insertCommand.CommandText ="INSERT INTO " + this.tablename + "(";
                insertCommand.CommandText +="PERIOD, ";
                insertCommand.CommandText +="CYCLE, ";
                insertCommand.CommandText +="EMPCODE, ";
                insertCommand.CommandText +="PAYCODE, ";
                insertCommand.CommandText +="AMT_EE,";
                insertCommand.CommandText +="CV_AMT_EE,";
                insertCommand.CommandText +="FAMOUNT_EE, ";
                insertCommand.CommandText +="TRANSTYPE, ";
                insertCommand.CommandText +="RATE, ";
                insertCommand.CommandText +="FREQUENCY, ";
                insertCommand.CommandText +="DESCR, ";
                insertCommand.CommandText +="NO, ";
                insertCommand.CommandText +="COMPANY, ";
                insertCommand.CommandText +="DEPARTMENT, ";
                insertCommand.CommandText +="CATEGORY, ";
                insertCommand.CommandText +="COSTCENTER, ";
                insertCommand.CommandText +="FCURR_CODE,";
                insertCommand.CommandText +="SCURR_CODE,";
                insertCommand.CommandText +="BATCH_GROUP, ";
                insertCommand.CommandText +="OT_TYPE, ";
                insertCommand.CommandText +="FACTOR, ";
                insertCommand.CommandText +="TRIAL_RUN, ";
                insertCommand.CommandText +="CPFREFERENCE,";
                insertCommand.CommandText +="EXCHANGE_RATE) ";

                insertCommand.CommandText +="VALUES (";
                insertCommand.CommandText +=  GetParamSyntax()+"PERIOD, ";
                insertCommand.CommandText +=  GetParamSyntax()+"CYCLE, ";
                insertCommand.CommandText +=  GetParamSyntax()+"EMPCODE, ";
                insertCommand.CommandText +=  GetParamSyntax()+"PAYCODE, ";
                insertCommand.CommandText +=  myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + ColumnNames.AMT_EE].ToString(), false) + ",";
                insertCommand.CommandText +=  myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + ColumnNames.CV_AMT_EE].ToString(), false) + ",";
                insertCommand.CommandText +=  myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + ColumnNames.FAMOUNT_EE].ToString(), false) + " ";
                insertCommand.CommandText +=  ",'OVERTIME',";
                insertCommand.CommandText +=  myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + ColumnNames.RATE].ToString(), false) + ",";
                insertCommand.CommandText +=  GetParamSyntax()+"FREQUENCY, ";
                insertCommand.CommandText +=  GetParamSyntax()+"DESCR, ";
                insertCommand.CommandText +=  GetParamSyntax()+"NO, ";
                insertCommand.CommandText +=  GetParamSyntax()+"COMPANY, ";
                insertCommand.CommandText +=  GetParamSyntax()+"DEPARTMENT, ";
                insertCommand.CommandText +=  GetParamSyntax()+"CATEGORY, ";
                insertCommand.CommandText +=  GetParamSyntax()+"COSTCENTER, ";
                insertCommand.CommandText +=  GetParamSyntax()+"FCURR_CODE, ";
                insertCommand.CommandText +=  GetParamSyntax()+"SCURR_CODE,";
                insertCommand.CommandText +=  GetParamSyntax()+"BATCH_GROUP, ";
                insertCommand.CommandText +=  GetParamSyntax()+"OT_TYPE, ";
                insertCommand.CommandText +=  GetParamSyntax()+"FACTOR, ";
                insertCommand.CommandText +=  GetParamSyntax()+"TRIAL_RUN, ";
                insertCommand.CommandText +=  GetParamSyntax()+"CPFREFERENCE, ";
                insertCommand.CommandText +=  GetParamSyntax()+"EXCHANGE_RATE);";
            }
			else
            {
                // Any other iSelection, including 3, 4 and 6, which have only update forms, writes
                // the full column list.
                insertCommand.CommandText ="INSERT INTO " + this.tablename + "(";
                insertCommand.CommandText +="PERIOD, ";
                insertCommand.CommandText +="CYCLE, ";
                insertCommand.CommandText +="EMPCODE, ";
                insertCommand.CommandText +="NO, ";
                insertCommand.CommandText +="PAYCODE, ";
                insertCommand.CommandText +="SCURR_CODE, ";
                insertCommand.CommandText +="AMT_EE, ";
                insertCommand.CommandText +="AMT_ER, ";
                insertCommand.CommandText +="DEPARTMENT, ";
                insertCommand.CommandText +="COSTCENTER, ";
                insertCommand.CommandText +="CATEGORY, ";
                insertCommand.CommandText +="COMPANY, ";
                insertCommand.CommandText +="TRANSTYPE, ";
                insertCommand.CommandText +="CPFREFERENCE, ";
                insertCommand.CommandText +="CPFTYPE, ";
                insertCommand.CommandText +="FCURR_CODE, ";
                insertCommand.CommandText +="EXCHANGE_RATE, ";
                insertCommand.CommandText +="FAMOUNT_EE, ";
                insertCommand.CommandText +="FAMOUNT_ER, ";
                insertCommand.CommandText +="RATE, ";
                insertCommand.CommandText +="FREQUENCY, ";
                insertCommand.CommandText +="FACTOR, ";
                insertCommand.CommandText +="OT_TYPE, ";
                insertCommand.CommandText +="DESCR, ";
                insertCommand.CommandText +="DAY, ";
                insertCommand.CommandText +="HOUR, ";
                insertCommand.CommandText +="HOURLYRATE, ";
                insertCommand.CommandText +="DAILYRATE, ";
                insertCommand.CommandText +="DAILYAMT, ";
                insertCommand.CommandText +="HOURLYAMT, ";
                insertCommand.CommandText +="CV_AMT_EE, ";
                insertCommand.CommandText +="CV_AMT_ER, ";
                insertCommand.CommandText +="BATCH_GROUP, ";
                insertCommand.CommandText +="TRIAL_RUN) ";

                insertCommand.CommandText +="VALUES (";
                insertCommand.CommandText +=  GetParamSyntax()+"PERIOD, ";
                insertCommand.CommandText +=  GetParamSyntax()+"CYCLE, ";
                insertCommand.CommandText +=  GetParamSyntax()+"EMPCODE, ";
                insertCommand.CommandText +=  GetParamSyntax()+"NO, ";
                insertCommand.CommandText +=  GetParamSyntax()+"PAYCODE, ";
                insertCommand.CommandText +=  GetParamSyntax()+"SCURR_CODE, ";
                insertCommand.CommandText +=  myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + ColumnNames.AMT_EE].ToString(), false) + ",";
                insertCommand.CommandText +=  myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + ColumnNames.AMT_ER].ToString(), false) + ",";
                insertCommand.CommandText +=  GetParamSyntax()+"DEPARTMENT, ";
                insertCommand.CommandText +=  GetParamSyntax()+"COSTCENTER, ";
                insertCommand.CommandText +=  GetParamSyntax()+"CATEGORY, ";
                insertCommand.CommandText +=  GetParamSyntax()+"COMPANY, ";
                insertCommand.CommandText +=  "'OVERTIME', ";
                insertCommand.CommandText +=  GetParamSyntax()+"CPFREFERENCE, ";
                insertCommand.CommandText +=  GetParamSyntax()+"CPFTYPE, ";
                insertCommand.CommandText +=  GetParamSyntax()+"FCURR_CODE, ";
                insertCommand.CommandText +=  GetParamSyntax()+"EXCHANGE_RATE, ";
                insertCommand.CommandText +=  myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + ColumnNames.FAMOUNT_EE].ToString(), false) + ",";
                insertCommand.CommandText +=  myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + ColumnNames.FAMOUNT_ER].ToString(), false) + ",";
                insertCommand.CommandText +=  myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + ColumnNames.RATE].ToString(), false) + ",";
                insertCommand.CommandText +=  GetParamSyntax()+"FREQUENCY, ";
                insertCommand.CommandText +=  GetParamSyntax()+"FACTOR, ";
                insertCommand.CommandText +=  GetParamSyntax()+"OT_TYPE, ";
                insertCommand.CommandText +=  GetParamSyntax()+"DESCR, ";
                insertCommand.CommandText +=  GetParamSyntax()+"DAY, ";
                insertCommand.CommandText +=  GetParamSyntax()+"HOUR, ";
                insertCommand.CommandText +=  myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + ColumnNames.HOURLYRATE].ToString(), false) + ",";
                insertCommand.CommandText +=  myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + ColumnNames.DAILYRATE].ToString(), false) + ",";
                insertCommand.CommandText +=  myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + ColumnNames.DAILYAMT].ToString(), false) + ",";
                insertCommand.CommandText +=  myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + ColumnNames.HOURLYAMT].ToString(), false) + ",";
                insertCommand.CommandText +=  myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + ColumnNames.CV_AMT_EE].ToString(), false) + ",";
                insertCommand.CommandText +=  myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + ColumnNames.CV_AMT_ER].ToString(), false) + ",";
                insertCommand.CommandText +=  GetParamSyntax()+"BATCH_GROUP, ";
                insertCommand.CommandText +=  GetParamSyntax()+"TRIAL_RUN);";
            }

			return insertCommand;
		}

		protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param, int iSelection)
		{
			// Every form updates by WHERE ID = the ID value in param, which only the ID setter
			// writes. Set ID before Save; otherwise the update uses whatever ID param still holds,
			// which is 0 after InitializeParam.
			IDbCommand updateCommand = CreateParameters(param);
			updateCommand.CommandType = CommandType.Text;

            if (iSelection == 1)
            {

                // iSelection 1 mirrors the narrow insert and also forces TRANSTYPE to 'OVERTIME'.
                updateCommand.CommandText = "UPDATE " + this.tablename + " SET PERIOD = " + GetParamSyntax() + "PERIOD, CYCLE=" + GetParamSyntax() + "CYCLE, EMPCODE=" + GetParamSyntax() + "EMPCODE, PAYCODE = " + GetParamSyntax() + "PAYCODE, " + "AMT_EE =" + DoEncryptDecrypt(param[GetParamSyntax() + ColumnNames.AMT_EE].ToString(), false) + ",TRANSTYPE='OVERTIME',RATE =" + DoEncryptDecrypt(param[GetParamSyntax() + ColumnNames.RATE].ToString(), false) + ",FREQUENCY=" + GetParamSyntax() + "FREQUENCY, DESCR=" + GetParamSyntax() + "DESCR, FACTOR=" + GetParamSyntax() + "FACTOR, OT_TYPE=" + GetParamSyntax() + "OT_TYPE, NO=" + GetParamSyntax() + "NO, BATCH_GROUP = " + GetParamSyntax() + "BATCH_GROUP, TRIAL_RUN=" + GetParamSyntax() + "TRIAL_RUN WHERE ID=" + GetParamSyntax() + "ID;";
            }
			else if (iSelection == 2)
            {

                // iSelection 2 mirrors insert form 2 and leaves TRANSTYPE as stored.
                updateCommand.CommandText = "UPDATE " + this.tablename + " SET PERIOD = " + GetParamSyntax() + "PERIOD, CYCLE=" + GetParamSyntax() + "CYCLE, EMPCODE=" + GetParamSyntax() + "EMPCODE, PAYCODE = " + GetParamSyntax() + "PAYCODE,AMT_EE =" + DoEncryptDecrypt(param[GetParamSyntax() + ColumnNames.AMT_EE].ToString(), false) + ",RATE =" + DoEncryptDecrypt(param[GetParamSyntax() + ColumnNames.RATE].ToString(), false) + ",SCURR_CODE=" + GetParamSyntax() + "SCURR_CODE, DESCR=" + GetParamSyntax() + "DESCR, NO=" + GetParamSyntax() + "NO, FREQUENCY=" + GetParamSyntax() + "FREQUENCY, COMPANY=" + GetParamSyntax() + "COMPANY, DEPARTMENT=" + GetParamSyntax() + "DEPARTMENT, CATEGORY=" + GetParamSyntax() + "CATEGORY, COSTCENTER=" + GetParamSyntax() + "COSTCENTER, FCURR_CODE=" + GetParamSyntax() + "FCURR_CODE,EXCHANGE_RATE =" + GetParamSyntax() + "EXCHANGE_RATE,BATCH_GROUP=" + GetParamSyntax() + "BATCH_GROUP, OT_TYPE=" + GetParamSyntax() + "OT_TYPE, FACTOR=" + GetParamSyntax() + "FACTOR, TRIAL_RUN=" + GetParamSyntax() + "TRIAL_RUN, CPFREFERENCE=" + GetParamSyntax() + "CPFREFERENCE WHERE ID=" + GetParamSyntax() + "ID;";
            }
			else if (iSelection == 3)
            {
                // iSelection 3 changes only FREQUENCY, AMT_EE and FAMOUNT_EE and leaves every
                // other column as stored.
                updateCommand.CommandText = "UPDATE " + this.tablename + " SET FREQUENCY=" + GetParamSyntax() + "FREQUENCY, AMT_EE=" + DoEncryptDecrypt(param[GetParamSyntax() + ColumnNames.AMT_EE].ToString(), false)+ ",FAMOUNT_EE=" + DoEncryptDecrypt(param[GetParamSyntax() + ColumnNames.FAMOUNT_EE].ToString(), false)+ " WHERE ID=@ID; ";
            }
			else if (iSelection == 4)
            {
                // iSelection 4 is form 3 with FREQUENCY set to NULL instead of the param value.
                updateCommand.CommandText = "UPDATE " + this.tablename + " SET FREQUENCY = NULL, AMT_EE=" + DoEncryptDecrypt(param[GetParamSyntax() + ColumnNames.AMT_EE].ToString(), false)+ ",FAMOUNT_EE=" + DoEncryptDecrypt(param[GetParamSyntax() + ColumnNames.FAMOUNT_EE].ToString(), false)+ " WHERE  ID = @ID; ";
            }
			else if (iSelection == 5)
            {
                // iSelection 5 is form 2 plus FAMOUNT_EE and CV_AMT_EE.
                updateCommand.CommandText = "UPDATE " + this.tablename + " SET PERIOD = " + GetParamSyntax() + "PERIOD, CYCLE=" + GetParamSyntax() + "CYCLE, EMPCODE=" + GetParamSyntax() + "EMPCODE, PAYCODE = " + GetParamSyntax() + "PAYCODE,AMT_EE =" + DoEncryptDecrypt(param[GetParamSyntax() + ColumnNames.AMT_EE].ToString(), false) + ",FAMOUNT_EE = " + DoEncryptDecrypt(param[GetParamSyntax() + ColumnNames.FAMOUNT_EE].ToString(), false) + ",CV_AMT_EE =" + DoEncryptDecrypt(param[GetParamSyntax() + ColumnNames.CV_AMT_EE].ToString(), false) + ",RATE =" + DoEncryptDecrypt(param[GetParamSyntax() + ColumnNames.RATE].ToString(), false) + ",SCURR_CODE=" + GetParamSyntax() + "SCURR_CODE, DESCR=" + GetParamSyntax() + "DESCR, NO=" + GetParamSyntax() + "NO, FREQUENCY=" + GetParamSyntax() + "FREQUENCY, COMPANY=" + GetParamSyntax() + "COMPANY, DEPARTMENT=" + GetParamSyntax() + "DEPARTMENT, CATEGORY=" + GetParamSyntax() + "CATEGORY, COSTCENTER=" + GetParamSyntax() + "COSTCENTER, FCURR_CODE=" + GetParamSyntax() + "FCURR_CODE,EXCHANGE_RATE =" + GetParamSyntax() + "EXCHANGE_RATE,BATCH_GROUP=" + GetParamSyntax() + "BATCH_GROUP, OT_TYPE=" + GetParamSyntax() + "OT_TYPE, FACTOR=" + GetParamSyntax() + "FACTOR, TRIAL_RUN=" + GetParamSyntax() + "TRIAL_RUN, CPFREFERENCE=" + GetParamSyntax() + "CPFREFERENCE WHERE ID=" + GetParamSyntax() + "ID;";
            }
			else if (iSelection == 6)
            {
                // iSelection 6 is form 4 plus CV_AMT_EE.
                updateCommand.CommandText = "UPDATE " + this.tablename + " SET FREQUENCY = NULL, AMT_EE=" + DoEncryptDecrypt(param[GetParamSyntax() + ColumnNames.AMT_EE].ToString(), false)+ ",FAMOUNT_EE=" + DoEncryptDecrypt(param[GetParamSyntax() + ColumnNames.FAMOUNT_EE].ToString(), false) + ", CV_AMT_EE=" + DoEncryptDecrypt(param[GetParamSyntax() + ColumnNames.CV_AMT_EE].ToString(), false)+ " WHERE  ID = @ID; ";
            }
			else
            {
                // Any other iSelection rewrites every column, TRANSTYPE included.
                updateCommand.CommandText = "UPDATE " + this.tablename + " SET PERIOD = " + GetParamSyntax() + "PERIOD, CYCLE=" + GetParamSyntax() + "CYCLE, EMPCODE=" + GetParamSyntax() + "EMPCODE, NO=" + GetParamSyntax() + "NO, PAYCODE = " + GetParamSyntax() + "PAYCODE, SCURR_CODE = " + GetParamSyntax() + "SCURR_CODE, " + "AMT_EE = " + DoEncryptDecrypt(param[GetParamSyntax() + ColumnNames.AMT_EE].ToString(), false) + ",AMT_ER = " + DoEncryptDecrypt(param[GetParamSyntax() + ColumnNames.AMT_ER].ToString(), false) + ",DEPARTMENT=" + GetParamSyntax() + "DEPARTMENT, COSTCENTER=" + GetParamSyntax() + "COSTCENTER, CATEGORY=" + GetParamSyntax() + "CATEGORY, COMPANY=" + GetParamSyntax() + "COMPANY, TRANSTYPE='OVERTIME', CPFREFERENCE=" + GetParamSyntax() + "CPFREFERENCE, CPFTYPE=" + GetParamSyntax() + "CPFTYPE, FCURR_CODE=" + GetParamSyntax() + "FCURR_CODE, EXCHANGE_RATE =" + GetParamSyntax() + "EXCHANGE_RATE, FAMOUNT_EE = " + DoEncryptDecrypt(param[GetParamSyntax() + ColumnNames.FAMOUNT_EE].ToString(), false) + ",FAMOUNT_ER = " + DoEncryptDecrypt(param[GetParamSyntax() + ColumnNames.FAMOUNT_ER].ToString(), false) + ",RATE = " + DoEncryptDecrypt(param[GetParamSyntax() + ColumnNames.RATE].ToString(), false) + ",FREQUENCY=" + GetParamSyntax() + "FREQUENCY, FACTOR=" + GetParamSyntax() + "FACTOR, OT_TYPE=" + GetParamSyntax() + "OT_TYPE, DESCR=" + GetParamSyntax() + "DESCR, DAY=" + GetParamSyntax() + "DAY, HOUR=" + GetParamSyntax() + "HOUR, HOURLYRATE = " + DoEncryptDecrypt(param[GetParamSyntax() + ColumnNames.HOURLYRATE].ToString(), false) + ",DAILYRATE = " + DoEncryptDecrypt(param[GetParamSyntax() + ColumnNames.DAILYRATE].ToString(), false) + ",DAILYAMT = " + DoEncryptDecrypt(param[GetParamSyntax() + ColumnNames.DAILYAMT].ToString(), false) + ",HOURLYAMT = " + DoEncryptDecrypt(param[GetParamSyntax() + ColumnNames.HOURLYAMT].ToString(), false) + ",CV_AMT_EE =" + DoEncryptDecrypt(param[GetParamSyntax() + ColumnNames.CV_AMT_EE].ToString(), false) + ",CV_AMT_ER =" + DoEncryptDecrypt(param[GetParamSyntax() + ColumnNames.CV_AMT_ER].ToString(), false) + ",BATCH_GROUP=" + GetParamSyntax() + "BATCH_GROUP, TRIAL_RUN=" + GetParamSyntax() + "TRIAL_RUN WHERE ID=" + GetParamSyntax() + "ID;";
            }

			return updateCommand;
		}

		/// <summary>
		/// This deletes each deleted row by the ID it was loaded with.
		/// </summary>
		protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
		{
			IDbCommand deleteCommand = CreateParameters(param);
			deleteCommand.CommandType = CommandType.Text;
            // Binding with DataRowVersion.Original ties @ID to each deleted row. A deleted row has
            // no Current version, so Original is the only version that can be read.
            deleteCommand.CommandText = "DELETE FROM " + this.tablename + " WHERE ID =" + GetParamSyntax() + "ID";
			BindToColumns(deleteCommand, dataSet.Tables[0], DataRowVersion.Original);
			return deleteCommand;
		}

		/// <summary>
		/// Runs any statement passed in, with dParams, on the shared connection and transaction.
		/// Every exception is caught and reported only as false, and the affected-row count is not
		/// returned.
		/// </summary>
		public bool ExecutePreparedStatement(string sSQL, Dictionary<string, object> dParams)
		{
			bool bIsSuccess = true;

			IDbCommand insertCommand = CreateParameters(dParams);
			insertCommand.CommandType = CommandType.Text;
			insertCommand.CommandText = sSQL;
            insertCommand.Connection = GetConnection();
			insertCommand.Transaction = GetTransaction();

			try
			{
				insertCommand.ExecuteNonQuery();
			}
			catch(Exception ex)
			{
				String strErrorMsg = ex.Message;
				bIsSuccess = false;
			}
			
			return bIsSuccess;
		}
		/// <summary>
		/// Reads ID from currentRow as an int, or returns 0 on any failure: no current row, NULL,
		/// or a column the last query did not select. The setter writes only param, so it sets the
		/// WHERE key of updates without changing the loaded row.
		/// </summary>
		public virtual int ID
		{
			get 
			{
				try
				{
					return Convert.ToInt32(currentRow[ColumnNames.ID]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				param[GetParamSyntax() + ColumnNames.ID] = value;
			}
		}

		/// <summary>
		/// Every property below follows this pattern. The getter casts or converts currentRow's
		/// value and returns "" or 0 when that throws, including on NULL, a column that was not
		/// selected, or no current row. The setter writes the value into both currentRow and param,
		/// so the row becomes Modified (or stays Added) and Save has the value to send. With no
		/// current row, the setter throws before param changes.
		/// </summary>
		public virtual String PERIOD
		{
			get 
			{
				try
				{
					return (String)currentRow[ColumnNames.PERIOD];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow[ColumnNames.PERIOD] = value;
				param[GetParamSyntax() + ColumnNames.PERIOD] = value;
			}
		}

		public virtual String BATCH_GROUP
		{
			get 
			{
				try
				{
					return (String)currentRow[ColumnNames.BATCH_GROUP];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow[ColumnNames.BATCH_GROUP] = value;
				param[GetParamSyntax() + ColumnNames.BATCH_GROUP] = value;
			}
		}

		/// <summary>
		/// This is the flag the loaders filter on. A saved "T" is seen only by loads with TRIAL
		/// 'T'; any other value, "" or NULL is seen only by the others.
		/// </summary>
		public virtual String TRIAL_RUN
		{
			get 
			{
				try
				{
					return (String)currentRow[ColumnNames.TRIAL_RUN];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow[ColumnNames.TRIAL_RUN] = value;
				param[GetParamSyntax() + ColumnNames.TRIAL_RUN] = value;
			}
		}

		public virtual String CYCLE
		{
			get 
			{
				try
				{
					return (String)currentRow[ColumnNames.CYCLE];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow[ColumnNames.CYCLE] = value;
				param[GetParamSyntax() + ColumnNames.CYCLE] = value;
			}
		}

		public virtual String EMPCODE
		{
			get 
			{
				try
				{
					return (String)currentRow[ColumnNames.EMPCODE];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow[ColumnNames.EMPCODE] = value;
				param[GetParamSyntax() + ColumnNames.EMPCODE] = value;
			}
		}

		/// <summary>
		/// Converted with Convert.ToInt32, so a stored fraction is rounded to even: 3.5 reads as 4
		/// and 2.5 as 2.
		/// </summary>
		public virtual int NO
		{
			get 
			{
				try
				{
					return Convert.ToInt32(currentRow[ColumnNames.NO]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow[ColumnNames.NO] = value;
				param[GetParamSyntax() + ColumnNames.NO] = value;
			}
		}

		public virtual String PAYCODE
		{
			get 
			{
				try
				{
					return (String)currentRow[ColumnNames.PAYCODE];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow[ColumnNames.PAYCODE] = value;
				param[GetParamSyntax() + ColumnNames.PAYCODE] = value;
			}
		}

		public virtual String SCURR_CODE
		{
			get 
			{
				try
				{
					return (String)currentRow[ColumnNames.SCURR_CODE];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow[ColumnNames.SCURR_CODE] = value;
				param[GetParamSyntax() + ColumnNames.SCURR_CODE] = value;
			}
		}

		public virtual double AMT_EE
		{
			get 
			{
				try
				{
					return Convert.ToDouble(currentRow[ColumnNames.AMT_EE]);
				}
				catch
				{ 
					return 0.0;
				}
			}
			set
			{
				currentRow[ColumnNames.AMT_EE] = value;
				param[GetParamSyntax() + ColumnNames.AMT_EE] = value;
			}
		}

		/// <summary>
		/// Only the full insert and update forms write AMT_ER, through DoEncryptDecrypt.
		/// </summary>
		public virtual double AMT_ER
		{
			get 
			{
				try
				{
					return Convert.ToDouble(currentRow[ColumnNames.AMT_ER]);
				}
				catch
				{ 
					return 0.0;
				}
			}
			set
			{
				currentRow[ColumnNames.AMT_ER] = value;
				param[GetParamSyntax() + ColumnNames.AMT_ER] = value;
			}
		}

		public virtual String DEPARTMENT
		{
			get 
			{
				try
				{
					return (String)currentRow[ColumnNames.DEPARTMENT];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow[ColumnNames.DEPARTMENT] = value;
				param[GetParamSyntax() + ColumnNames.DEPARTMENT] = value;
			}
		}

		public virtual String COSTCENTER
		{
			get 
			{
				try
				{
					return (String)currentRow[ColumnNames.COSTCENTER];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow[ColumnNames.COSTCENTER] = value;
				param[GetParamSyntax() + ColumnNames.COSTCENTER] = value;
			}
		}

		public virtual String CATEGORY
		{
			get 
			{
				try
				{
					return (String)currentRow[ColumnNames.CATEGORY];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow[ColumnNames.CATEGORY] = value;
				param[GetParamSyntax() + ColumnNames.CATEGORY] = value;
			}
		}

		public virtual String COMPANY
		{
			get 
			{
				try
				{
					return (String)currentRow[ColumnNames.COMPANY];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow[ColumnNames.COMPANY] = value;
				param[GetParamSyntax() + ColumnNames.COMPANY] = value;
			}
		}

		/// <summary>
		/// The stored TRANSTYPE comes from the SQL text, not from this value: inserts always write
		/// 'OVERTIME', and the update forms either write 'OVERTIME' or leave the column as stored.
		/// </summary>
		public virtual String TRANSTYPE
		{
			get 
			{
				try
				{
					return (String)currentRow[ColumnNames.TRANSTYPE];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow[ColumnNames.TRANSTYPE] = value;
				param[GetParamSyntax() + ColumnNames.TRANSTYPE] = value;
			}
		}

		public virtual String CPFREFERENCE
		{
			get 
			{
				try
				{
					return (String)currentRow[ColumnNames.CPFREFERENCE];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow[ColumnNames.CPFREFERENCE] = value;
				param[GetParamSyntax() + ColumnNames.CPFREFERENCE] = value;
			}
		}

		/// <summary>
		/// Only the full insert and update forms write CPFTYPE.
		/// </summary>
		public virtual String CPFTYPE
		{
			get 
			{
				try
				{
					return (String)currentRow[ColumnNames.CPFTYPE];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow[ColumnNames.CPFTYPE] = value;
				param[GetParamSyntax() + ColumnNames.CPFTYPE] = value;
			}
		}

		public virtual String FCURR_CODE
		{
			get 
			{
				try
				{
					return (String)currentRow[ColumnNames.FCURR_CODE];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow[ColumnNames.FCURR_CODE] = value;
				param[GetParamSyntax() + ColumnNames.FCURR_CODE] = value;
			}
		}

		/// <summary>
		/// Selected and written as a plain bound column, unlike the amount fields.
		/// </summary>
		public virtual double EXCHANGE_RATE
		{
			get 
			{
				try
				{
					return Convert.ToDouble(currentRow[ColumnNames.EXCHANGE_RATE]);
				}
				catch
				{ 
					return 0.0;
				}
			}
			set
			{
				currentRow[ColumnNames.EXCHANGE_RATE] = value;
				param[GetParamSyntax() + ColumnNames.EXCHANGE_RATE] = value;
			}
		}

		/// <summary>
		/// Only the full forms write FAMOUNT_ER; forms 3 to 6 update FAMOUNT_EE but not this
		/// column.
		/// </summary>
		public virtual double FAMOUNT_ER
		{
			get 
			{
				try
				{
					return Convert.ToDouble(currentRow[ColumnNames.FAMOUNT_ER]);
				}
				catch
				{ 
					return 0.0;
				}
			}
			set
			{
				currentRow[ColumnNames.FAMOUNT_ER] = value;
				param[GetParamSyntax() + ColumnNames.FAMOUNT_ER] = value;
			}
		}

		public virtual double FAMOUNT_EE
		{
			get 
			{
				try
				{
					return Convert.ToDouble(currentRow[ColumnNames.FAMOUNT_EE]);
				}
				catch
				{ 
					return 0.0;
				}
			}
			set
			{
				currentRow[ColumnNames.FAMOUNT_EE] = value;
				param[GetParamSyntax() + ColumnNames.FAMOUNT_EE] = value;
			}
		}

		/// <summary>
		/// Reads 0.0 for NULL, so a NULL frequency cannot be told from zero. Update forms 4 and 6
		/// write NULL whatever this property holds.
		/// </summary>
		public virtual double FREQUENCY
		{
			get 
			{
				try
				{
					return Convert.ToDouble(currentRow[ColumnNames.FREQUENCY]);
				}
				catch
				{ 
					return 0.0;
				}
			}
			set
			{
				currentRow[ColumnNames.FREQUENCY] = value;
				param[GetParamSyntax() + ColumnNames.FREQUENCY] = value;
			}
		}

		public virtual double RATE
		{
			get 
			{
				try
				{
					return Convert.ToDouble(currentRow[ColumnNames.RATE]);
				}
				catch
				{ 
					return 0.0;
				}
			}
			set
			{
				currentRow[ColumnNames.RATE] = value;
				param[GetParamSyntax() + ColumnNames.RATE] = value;
			}
		}

		public virtual double FACTOR
		{
			get 
			{
				try
				{
					return Convert.ToDouble(currentRow[ColumnNames.FACTOR]);
				}
				catch
				{ 
					return 0.0;
				}
			}
			set
			{
				currentRow[ColumnNames.FACTOR] = value;
				param[GetParamSyntax() + ColumnNames.FACTOR] = value;
			}
		}

		/// <summary>
		/// Cast to String, so a stored value of any other type reads as "".
		/// </summary>
		public virtual String OT_TYPE
		{
			get 
			{
				try
				{
					return (String)currentRow[ColumnNames.OT_TYPE];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow[ColumnNames.OT_TYPE] = value;
				param[GetParamSyntax() + ColumnNames.OT_TYPE] = value;
			}
		}

		public virtual String DESCR
		{
			get 
			{
				try
				{
					return (String)currentRow[ColumnNames.DESCR];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow[ColumnNames.DESCR] = value;
				param[GetParamSyntax() + ColumnNames.DESCR] = value;
			}
		}

		/// <summary>
		/// DAY and HOUR, like HOURLYRATE, DAILYRATE, DAILYAMT and HOURLYAMT below, are written only
		/// by the full insert and update forms; the four rate and amount columns go through
		/// DoEncryptDecrypt.
		/// </summary>
		public virtual double DAY
		{
			get 
			{
				try
				{
					return Convert.ToDouble(currentRow[ColumnNames.DAY]);
				}
				catch
				{ 
					return 0.0;
				}
			}
			set
			{
				currentRow[ColumnNames.DAY] = value;
				param[GetParamSyntax() + ColumnNames.DAY] = value;
			}
		}

		public virtual double HOUR
		{
			get 
			{
				try
				{
					return Convert.ToDouble(currentRow[ColumnNames.HOUR]);
				}
				catch
				{ 
					return 0.0;
				}
			}
			set
			{
				currentRow[ColumnNames.HOUR] = value;
				param[GetParamSyntax() + ColumnNames.HOUR] = value;
			}
		}

		public virtual double HOURLYRATE
		{
			get 
			{
				try
				{
					return Convert.ToDouble(currentRow[ColumnNames.HOURLYRATE]);
				}
				catch
				{ 
					return 0.0;
				}
			}
			set
			{
				currentRow[ColumnNames.HOURLYRATE] = value;
				param[GetParamSyntax() + ColumnNames.HOURLYRATE] = value;
			}
		}

		public virtual double DAILYRATE
		{
			get 
			{
				try
				{
					return Convert.ToDouble(currentRow[ColumnNames.DAILYRATE]);
				}
				catch
				{ 
					return 0.0;
				}
			}
			set
			{
				currentRow[ColumnNames.DAILYRATE] = value;
				param[GetParamSyntax() + ColumnNames.DAILYRATE] = value;
			}
		}

		public virtual double DAILYAMT
		{
			get 
			{
				try
				{
					return Convert.ToDouble(currentRow[ColumnNames.DAILYAMT]);
				}
				catch
				{ 
					return 0.0;
				}
			}
			set
			{
				currentRow[ColumnNames.DAILYAMT] = value;
				param[GetParamSyntax() + ColumnNames.DAILYAMT] = value;
			}
		}

		public virtual double HOURLYAMT
		{
			get 
			{
				try
				{
					return Convert.ToDouble(currentRow[ColumnNames.HOURLYAMT]);
				}
				catch
				{ 
					return 0.0;
				}
			}
			set
			{
				currentRow[ColumnNames.HOURLYAMT] = value;
				param[GetParamSyntax() + ColumnNames.HOURLYAMT] = value;
			}
		}

		/// <summary>
		/// Written by insert form 5, update forms 5 and 6, and the full forms; every other form
		/// leaves the stored value.
		/// </summary>
		public virtual double CV_AMT_EE
		{
			get 
			{
				try
				{
					return Convert.ToDouble(currentRow[ColumnNames.CV_AMT_EE]);
				}
				catch
				{ 
					return 0.0;
				}
			}
			set
			{
				currentRow[ColumnNames.CV_AMT_EE] = value;
				param[GetParamSyntax() + ColumnNames.CV_AMT_EE] = value;
			}
		}

		/// <summary>
		/// Written only by the full insert and update forms.
		/// </summary>
		public virtual double CV_AMT_ER
		{
			get 
			{
				try
				{
					return Convert.ToDouble(currentRow[ColumnNames.CV_AMT_ER]);
				}
				catch
				{ 
					return 0.0;
				}
			}
			set
			{
				currentRow[ColumnNames.CV_AMT_ER] = value;
				param[GetParamSyntax() + ColumnNames.CV_AMT_ER] = value;
			}
		}
	}
}
