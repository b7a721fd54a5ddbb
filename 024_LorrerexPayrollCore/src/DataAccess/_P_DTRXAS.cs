/*
 * Reads and writes rows whose TRANSTYPE is 'ABSENT' in the P_HTRX or P_HTRX_TRAX table, holding
 * them in one DataSet whose first table is the working set. The Load methods build parameterized
 * SELECT text from GetPHTRXQuery, fill that table and point currentRow at its first row, while
 * Rewind and MoveNext walk it through its DefaultView. Property setters write each value both into
 * currentRow and into the shared param dictionary. Save then picks insert, update and delete
 * commands from the row states and runs them through a fresh adapter. Connection, transaction and
 * table name are instance state that every command picks up.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
    /// <summary>
    /// Encapsulates access to the P_HTRX database table or view.
    /// </summary>
    public class _P_DTRXAS : myDBConnect
    {
        /// <summary>
        /// Optional transaction that GetTransaction hands to every command; when it is null the
        /// commands run with no transaction attached.
        /// </summary>
        public IDbTransaction transaction;
        /// <summary>
        /// AddNew, the LoadByKey overloads, Save and UpdateDirectSys each store a new adapter from
        /// GetAdapter here, so it holds whichever one ran last; LoadAll works with a local adapter
        /// instead.
        /// </summary>
        public IDbDataAdapter dataAdapter;
        /// <summary>
        /// When set, GetConnection returns it in place of the base class ActiveConnection.
        /// </summary>
        public IDbConnection connection;
        /// <summary>
        /// The 1=0 condition is never true, so filling with this text brings back the column layout
        /// with zero rows. It names P_HTRX directly, so AddNew takes its schema from that table
        /// even when tablename is P_HTRX_TRAX.
        /// </summary>
        private string SelectSQL = "SELECT * FROM P_HTRX WHERE TRANSTYPE='ABSENT' AND 1=0";
        /// <summary>
        /// Row the properties read and write. It is null until AddNew, a successful load or Rewind
        /// sets it; while it is null the getters fall back to defaults and every setter except ID
        /// throws.
        /// </summary>
        private DataRow currentRow = null;
        /// <summary>
        /// Walks Tables[0].DefaultView; Rewind creates it and MoveNext advances it. While it is
        /// null MoveNext returns false.
        /// </summary>
        private System.Collections.IEnumerator enumerator = null;
        /// <summary>
        /// Only Tables[0] is ever used. Every Fill adds into it, so rows from earlier loads stay
        /// until ClearDataSet empties it.
        /// </summary>
        protected DataSet dataSet = new DataSet();
        /// <summary>
        /// Keyed by the GetParamSyntax prefix plus the column name. The values here, not the row
        /// contents, feed the INSERT and UPDATE text that Save builds.
        /// </summary>
        public Dictionary<string, object> param = new Dictionary<string, object>();
        /// <summary>
        /// Chosen once per instance from the TriggerTurboProcess app setting: "1" gives
        /// P_HTRX_TRAX, while a missing key or any other value such as "0" gives P_HTRX. The
        /// LoadByKey overload with IS_PROCESS can overwrite it later.
        /// </summary>
        private string tablename = System.Configuration.ConfigurationManager.AppSettings["TriggerTurboProcess"] != null && System.Configuration.ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1" ? "P_HTRX_TRAX" : "P_HTRX";


        /// <summary>
        /// Represents the columns that exist in the P_HTRX.
        /// </summary>
        public class ColumnNames
        {
            /// <summary>
            /// These strings index currentRow in the property getters and setters, so each must
            /// match a column name produced by the SELECT list in GetPHTRXQuery or by SelectSQL.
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
            public const string TRIAL_RUN = "TRIAL_RUN";
        }

        /// <summary>
        /// Adds every key once with a null value. Later code assigns through the indexer, whereas a
        /// second Add of the same key would throw ArgumentException.
        /// </summary>
        public _P_DTRXAS()
        {
            // Until InitializeParam or a setter runs, these values stay null. CreateInsertCommand
            // and CreateUpdateCommand read the amount entries with ToString, which would then
            // throw NullReferenceException.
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
        /// Chains to the parameterless constructor first so the param keys exist before anything
        /// else runs. The connection stays null, so GetConnection falls back to the base
        /// ActiveConnection.
        /// </summary>
        public _P_DTRXAS(IDbTransaction transaction)
            : this()
        {
            this.transaction = transaction;
        }

        /// <summary>
        /// Every command the instance builds uses both objects given here. Nothing in this class
        /// opens, commits or disposes them, so the caller keeps control of their lifetime.
        /// </summary>
        public _P_DTRXAS(IDbConnection connection, IDbTransaction transaction)
            : this()
        {
            this.transaction = transaction;
            this.connection = connection;
        }

        /// <summary>
        /// Resets every param entry to 0 for numeric columns and to an empty string for text
        /// columns, ID included. Save calls it after a successful Update, so values from one save
        /// do not carry into the next.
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
            param[GetParamSyntax() + "CV_AMT_EE"] = 0;
            param[GetParamSyntax() + "CV_AMT_ER"] = 0;
            param[GetParamSyntax() + "BATCH_GROUP"] = "";
            param[GetParamSyntax() + "TRIAL_RUN"] = "";
        }

        /// <summary>
        /// Creates a new DataRow.
        /// </summary>
        public virtual void AddNew()
        {
            IDbCommand selectCommand;

            // The schema is fetched only while the DataSet has no table. After a load, the new row
            // joins the loaded table and takes its columns from the GetPHTRXQuery projection
            // instead.
            if (dataSet.Tables.Count == 0)
            {
                selectCommand = GetCommand();
                selectCommand.Connection = GetConnection();
                selectCommand.CommandType = CommandType.Text;
                selectCommand.Transaction = GetTransaction();
                selectCommand.CommandText = SelectSQL;

                dataAdapter = GetAdapter();
                dataAdapter.SelectCommand = selectCommand;

                // Because of the 1=0 filter, Fill creates Tables[0] with the columns of P_HTRX and
                // no rows.
                dataAdapter.Fill(dataSet);
            }
            // NewRow only builds a row with the table's columns. Adding it to Rows right away
            // gives it the Added state, which Save looks for when deciding to build the INSERT
            // command.
            currentRow = dataSet.Tables[0].NewRow();
            dataSet.Tables[0].Rows.Add(currentRow);
        }

        /// <summary>
        /// Returns only the column list; callers prepend "SELECT " and append the FROM and WHERE
        /// parts.
        /// </summary>
        protected string GetPHTRXQuery()
        {
            // Amount and rate columns are not named directly: each is replaced by whatever text
            // DoEncryptDecrypt returns for the column name with true. Several columns here, such
            // as SPLIT_AMT, SECTION and DIVISION, are loaded into the row but have no property on
            // this class. The \r\n pieces only break the SQL text into lines.
            string query = "[ID]" +
    ",[PERIOD] " +
    ",[CYCLE] " +
    ",[EMPCODE]" +
    ",[NO]" +
    ",[PAYCODE]" +
    ","+DoEncryptDecrypt("AMT_EE", true)+
    ","+ DoEncryptDecrypt("AMT_ER", true)+
    ",[DEPARTMENT] " +
    ",[COSTCENTER]" +
    ",[CATEGORY]" +
    ",[COMPANY] " +
    "\r\n ,[TRANSTYPE] " +
    ",[CPFREFERENCE]" +
    ",[CPFTYPE]" +
    ",[CURR_CODE]" +
    ",[FAMOUNT]" +
    "," + DoEncryptDecrypt("RATE", true) + "" +
    ",[FREQUENCY]" +
    ",[OT_TYPE]" +
    ",[DESCR]" +
    ",[DAY]" +
    ",[HOUR]" +
    ","+DoEncryptDecrypt("HOURLYRATE", true)+
    "\r\n ,"+ DoEncryptDecrypt("DAILYRATE", true)+
    ","+ DoEncryptDecrypt("DAILYAMT", true)+
    ","+ DoEncryptDecrypt("HOURLYAMT", true )+
    ",[SCURR_CODE]" +
    ",[FCURR_CODE]" +
    ",[EXCHANGE_RATE]" +
    ","+ DoEncryptDecrypt("FAMOUNT_EE", true) +
    ","+ DoEncryptDecrypt("FAMOUNT_ER", true) +
    "," + DoEncryptDecrypt("CV_AMT_EE", true) + "" +
    ","+ DoEncryptDecrypt("CV_AMT_ER", true) +
    "\r\n ,[BASE_EXCHANGE_RATE]" +
    ",[FACTOR]" +
    ",[BATCH_GROUP]" +
    ",[TRIAL_RUN]" +
    ",[SPLIT_AMT]" +
    ",[SECTION]" +
    ",[DIVISION]" +
    ",[CLASSIFICATION_CODE]";
            return query;
        }

        /// <summary>
        /// Loads all absence records for the given trial run flag.
        /// </summary>
        public virtual bool LoadAll(char TRIAL_RUN)
        {
            bool DataFound = false;
            IDbDataAdapter dataAdapter;
            // 'T' keeps only trial-run rows, and any other character, including a lowercase 't',
            // takes the other branch. There, TRIAL_RUN <> 'T' alone would drop rows where the
            // column is NULL, because a comparison with NULL is never true in SQL; the IS NULL
            // alternative keeps them.
            if(TRIAL_RUN == 'T')
                dataAdapter = GetAdapter("SELECT " + GetPHTRXQuery() + " FROM "+ tablename + " WHERE TRANSTYPE = 'ABSENT' AND TRIAL_RUN = 'T';", GetConnectString);
            else
                dataAdapter = GetAdapter("SELECT " + GetPHTRXQuery() + " FROM " + tablename + " WHERE TRANSTYPE = 'ABSENT' AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL);", GetConnectString);
            // Connection and transaction are set after GetAdapter, so the SELECT runs on this
            // instance's connection and inside its transaction, whatever the adapter was built
            // with.
            dataAdapter.SelectCommand.Transaction = GetTransaction();
            dataAdapter.SelectCommand.Connection = GetConnection();
            dataAdapter.Fill(dataSet);
            // The count covers all rows in Tables[0], including any kept from an earlier load, so
            // true does not by itself mean this query matched.
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                DataFound = true;
            }
            // Rewind sets currentRow again, to the first row of the DefaultView, and prepares the
            // enumerator, so callers can read the first record and then loop with MoveNext.
            Rewind();
            return DataFound;
        }

        /// <summary>
        /// Loads a DataRow from a unique index or primary key.
        /// </summary>
        public virtual bool LoadByKey(int ID)
        {
            bool isKeyExists = false;

            // This local dictionary hides the field of the same name, so a key lookup leaves the
            // field values set through properties untouched.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "ID", ID);
            IDbCommand selectCommand = CreateParameters(param);
            selectCommand.Connection = GetConnection();
            selectCommand.Transaction = GetTransaction();
            selectCommand.CommandType = CommandType.Text;
            // Unlike the other key lookups, this one has no TRANSTYPE filter: it finds the row
            // with this ID whatever its type, as long as it is not a trial-run row.
            selectCommand.CommandText = "SELECT " + GetPHTRXQuery() + " FROM "+ tablename + " WHERE ID = " + GetParamSyntax() + "ID AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL);";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            // The LoadByKey methods do not call Rewind, so call it before walking the loaded rows
            // with MoveNext.
            dataAdapter.Fill(dataSet);
            // currentRow becomes Rows[0], the first row in the table. After several loads without
            // ClearDataSet that is the earliest loaded row, not necessarily the one just matched.
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                isKeyExists = true;
            }
            return isKeyExists;
        }

        /// <summary>
        /// Loads a DataRow from a unique index or primary key.
        /// </summary>
        public virtual bool LoadByKey(string EMPCODE, string PERIOD)
        {
            // Arguments arrive as EMPCODE then PERIOD, the reverse of the overloads that take
            // PERIOD first. A null string throws NullReferenceException at Trim.
            bool isKeyExists = false;

            Dictionary<string, object> param = new Dictionary<string, object>();
            // Trim strips surrounding spaces, so " P1 " and "P1" match the same rows.
            param.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
            param.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim());
            IDbCommand selectCommand = CreateParameters(param);
            selectCommand.Connection = GetConnection();
            selectCommand.Transaction = GetTransaction();
            selectCommand.CommandType = CommandType.Text;
            selectCommand.CommandText = "SELECT " + GetPHTRXQuery() + " FROM "+ tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE = 'ABSENT' AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL);";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                isKeyExists = true;
            }
            // Clearing the local dictionary has no effect outside this call.
            param.Clear();
            return isKeyExists;
        }

        /// <summary>
        /// Loads a DataRow from a unique index or primary key.
        /// </summary>
        public virtual bool LoadByKey(string PERIOD, string CYCLE, string EMPCODE)
        {
            bool isKeyExists = false;

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
            param.Add(GetParamSyntax() + "CYCLE", CYCLE.Trim());
            param.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim());
            IDbCommand selectCommand = CreateParameters(param);
            selectCommand.Connection = GetConnection();
            selectCommand.Transaction = GetTransaction();
            selectCommand.CommandType = CommandType.Text;
            // Matches every pay code for one employee in one period and cycle; when several rows
            // match, currentRow is simply the first row in the table.
            selectCommand.CommandText = "SELECT " + GetPHTRXQuery() + " FROM "+ tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE = 'ABSENT' AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL);";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                isKeyExists = true;
            }
            param.Clear();
            return isKeyExists;
        }

        /// <summary>
        /// Loads a DataRow from a unique index or primary key.
        /// </summary>
        public virtual bool LoadByKey(string PERIOD, string CYCLE, string EMPCODE, string PAYCODE)
        {
            bool isKeyExists = false;

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
            param.Add(GetParamSyntax() + "CYCLE", CYCLE.Trim());
            param.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim());
            param.Add(GetParamSyntax() + "PAYCODE", PAYCODE.Trim());
            IDbCommand selectCommand = CreateParameters(param);
            selectCommand.Connection = GetConnection();
            selectCommand.Transaction = GetTransaction();
            selectCommand.CommandType = CommandType.Text;
            // Adds PAYCODE to the period, cycle and employee match, still limited to 'ABSENT' rows
            // that are not trial runs.
            selectCommand.CommandText = "SELECT " + GetPHTRXQuery() + " FROM "+ tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND TRANSTYPE='ABSENT' AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL);";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                isKeyExists = true;
            }
            param.Clear();
            return isKeyExists;
        }

        /// <summary>
        /// Loads a DataRow from a unique index or primary key.
        /// </summary>
        public virtual bool LoadByKey(string PERIOD, string CYCLE, string EMPCODE, string PAYCODE, int NO)
        {
            // NO is passed as an int and the rest as trimmed strings; together they form the
            // narrowest non-trial lookup in this class.
            bool isKeyExists = false;

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
            param.Add(GetParamSyntax() + "CYCLE", CYCLE.Trim());
            param.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim());
            param.Add(GetParamSyntax() + "PAYCODE", PAYCODE.Trim());
            param.Add(GetParamSyntax() + "NO", NO);
            IDbCommand selectCommand = CreateParameters(param);
            selectCommand.Connection = GetConnection();
            selectCommand.Transaction = GetTransaction();
            selectCommand.CommandType = CommandType.Text;
            selectCommand.CommandText = "SELECT " + GetPHTRXQuery() + " FROM "+ tablename + " WHERE PERIOD = "+ GetParamSyntax() + "PERIOD AND CYCLE = "+ GetParamSyntax() + "CYCLE AND EMPCODE = "+ GetParamSyntax() + "EMPCODE AND PAYCODE = "+ GetParamSyntax() + "PAYCODE AND NO = "+ GetParamSyntax() + "NO AND TRANSTYPE='ABSENT' AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL);";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                isKeyExists = true;
            }
            param.Clear();
            return isKeyExists;
        }

        /// <summary>
        /// Loads a DataRow from a unique index or primary key.
        /// </summary>
        public virtual bool LoadByKey(int ID, char TRIAL_RUN)
        {
            // The same ID lookup as LoadByKey(int), but the caller picks the trial-run side.
            // Neither branch filters on TRANSTYPE.
            bool isKeyExists = false;

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "ID", ID);
            IDbCommand selectCommand = CreateParameters(param);
            selectCommand.Connection = GetConnection();
            selectCommand.Transaction = GetTransaction();
            selectCommand.CommandType = CommandType.Text;
            if(TRIAL_RUN == 'T')
                selectCommand.CommandText = "SELECT " + GetPHTRXQuery() + " FROM " + tablename + " WHERE ID = " + GetParamSyntax() + "ID AND TRIAL_RUN ='T';";
            else
                selectCommand.CommandText = "SELECT " + GetPHTRXQuery() + " FROM " + tablename + " WHERE ID = " + GetParamSyntax() + "ID AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL);";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                isKeyExists = true;
            }
            return isKeyExists;
        }

        /// <summary>
        /// Loads a DataRow from a unique index or primary key.
        /// </summary>
        public virtual bool LoadByKey(string EMPCODE, string PERIOD, char TRIAL_RUN)
        {
            // Uses the same argument order as LoadByKey(EMPCODE, PERIOD): employee first, then
            // period.
            bool isKeyExists = false;

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
            param.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim());
            IDbCommand selectCommand = CreateParameters(param);
            selectCommand.Connection = GetConnection();
            selectCommand.Transaction = GetTransaction();
            selectCommand.CommandType = CommandType.Text;
            // 'T' returns only trial-run rows; any other value returns rows whose TRIAL_RUN is not
            // 'T' or is NULL.
            if(TRIAL_RUN == 'T')
                selectCommand.CommandText = "SELECT " + GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE = 'ABSENT' AND TRIAL_RUN = 'T';";
            else
                selectCommand.CommandText = "SELECT " + GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE = 'ABSENT' AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL);";
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                isKeyExists = true;
            }
            param.Clear();
            return isKeyExists;
        }

        /// <summary>
        /// Loads a DataRow from a unique index or primary key.
        /// </summary>
        public virtual bool LoadByKey(string PERIOD, string CYCLE, string EMPCODE, char TRIAL, bool IS_PROCESS)
        {
            // This overwrites the instance's tablename, so the choice stays in force for every
            // later load, save and UpdateDirectSys call on this object. For example, after a call
            // with IS_PROCESS true, LoadAll reads from P_HTRX_TRAX even if the app setting is not
            // "1".
            if (IS_PROCESS)
                tablename = "P_HTRX_TRAX";
            else
                tablename = "P_HTRX";
            // Resolves to the four-argument overload whose last parameter is a char, so the
            // trial-flag filtering happens there.
            return LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL);
        }

        /// <summary>
        /// The table searched is whatever tablename holds at the time, which the IS_PROCESS
        /// overload may have just set.
        /// </summary>
        public virtual bool LoadByKey(string PERIOD, string CYCLE, string EMPCODE, char TRIAL_RUN)
        {
            bool isKeyExists = false;

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
            param.Add(GetParamSyntax() + "CYCLE", CYCLE.Trim());
            param.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim());
            IDbCommand selectCommand = CreateParameters(param);
            selectCommand.Connection = GetConnection();
            selectCommand.Transaction = GetTransaction();
            selectCommand.CommandType = CommandType.Text;
            // Apart from the trial-run clause, both texts match on period, cycle, employee and the
            // 'ABSENT' type.
            if (TRIAL_RUN == 'T')
                selectCommand.CommandText = "SELECT " + GetPHTRXQuery() + " FROM "+ tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE = 'ABSENT' AND TRIAL_RUN = 'T';";
            else
                selectCommand.CommandText = "SELECT " + GetPHTRXQuery() + " FROM "+ tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE = 'ABSENT' AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL);";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                isKeyExists = true;
            }
            param.Clear();
            return isKeyExists;
        }

        /// <summary>
        /// Loads a DataRow from a unique index or primary key.
        /// </summary>
        public virtual bool LoadByKey(string PERIOD, string CYCLE, string EMPCODE, string PAYCODE, char TRIAL_RUN)
        {
            bool isKeyExists = false;

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
            param.Add(GetParamSyntax() + "CYCLE", CYCLE.Trim());
            param.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim());
            param.Add(GetParamSyntax() + "PAYCODE", PAYCODE.Trim());
            IDbCommand selectCommand = CreateParameters(param);
            selectCommand.Connection = GetConnection();
            selectCommand.Transaction = GetTransaction();
            selectCommand.CommandType = CommandType.Text;
            // The pay code narrows the match; the TRIAL_RUN argument only chooses between the two
            // SQL texts.
            if (TRIAL_RUN == 'T')
                selectCommand.CommandText = "SELECT " + GetPHTRXQuery() + " FROM "+ tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND TRANSTYPE='ABSENT' AND TRIAL_RUN = 'T';";
            else
                selectCommand.CommandText = "SELECT " + GetPHTRXQuery() + " FROM "+ tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND TRANSTYPE='ABSENT' AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL);";
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                isKeyExists = true;
            }
            param.Clear();
            return isKeyExists;
        }

        /// <summary>
        /// Loads a DataRow from a unique index or primary key.
        /// </summary>
        public virtual bool LoadByKey(string PERIOD, string CYCLE, string EMPCODE, string PAYCODE, int NO, char TRIAL_RUN)
        {
            bool isKeyExists = false;

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
            param.Add(GetParamSyntax() + "CYCLE", CYCLE.Trim());
            param.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim());
            param.Add(GetParamSyntax() + "PAYCODE", PAYCODE.Trim());
            param.Add(GetParamSyntax() + "NO", NO);
            param.Add(GetParamSyntax() + "TRIAL_RUN", TRIAL_RUN);
            IDbCommand selectCommand = CreateParameters(param);
            selectCommand.Connection = GetConnection();
            selectCommand.Transaction = GetTransaction();
            selectCommand.CommandType = CommandType.Text;
            // 'T' picks the trial-run text and every other character picks the non-trial text, the
            // same split used by all the char overloads.
            if (TRIAL_RUN == 'T')
                selectCommand.CommandText = "SELECT " + GetPHTRXQuery() + " FROM "+ tablename + " WHERE PERIOD = "+ GetParamSyntax() + "PERIOD AND CYCLE = "+ GetParamSyntax() + "CYCLE AND EMPCODE = "+ GetParamSyntax() + "EMPCODE AND PAYCODE = "+ GetParamSyntax() + "PAYCODE AND NO = "+ GetParamSyntax() + "NO AND TRANSTYPE='ABSENT' AND TRIAL_RUN ='T';";
            else
                selectCommand.CommandText = "SELECT " + GetPHTRXQuery() + " FROM "+ tablename + " WHERE PERIOD = "+ GetParamSyntax() + "PERIOD AND CYCLE = "+ GetParamSyntax() + "CYCLE AND EMPCODE = "+ GetParamSyntax() + "EMPCODE AND PAYCODE = "+ GetParamSyntax() + "PAYCODE AND NO = "+ GetParamSyntax() + "NO AND TRANSTYPE='ABSENT' AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL);";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                isKeyExists = true;
            }
            param.Clear();
            return isKeyExists;
        }

        /// <summary>
        /// Saves the data set. Inserts all Added records, updates Modified records, 
        /// and deletes Deleted records.
        /// </summary>
        public virtual void Save(int iSelection)
        {
            
            // The three flags record which kinds of pending change exist, so Save builds only the
            // commands the adapter will need.
            bool addIsNeeded = false;
            bool updateIsNeeded = false;
            bool deleteIsNeeded = false;

            try
            {
                // Save needs Tables[0] to exist, so AddNew or a load must have run first;
                // otherwise the lookup throws and comes out as the wrapped exception below.
                if (dataSet.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow row in dataSet.Tables[0].Rows)
                    {
                        // Unchanged rows set no flag. For example, one Added row and one Deleted
                        // row set addIsNeeded and deleteIsNeeded, so an InsertCommand and a
                        // DeleteCommand are built and UpdateCommand is left unset.
                        switch (row.RowState)
                        {
                            case DataRowState.Added:
                                addIsNeeded = true;
                                break;
                            case DataRowState.Modified:
                                updateIsNeeded = true;
                                break;
                            case DataRowState.Deleted:
                                deleteIsNeeded = true;
                                break;
                        }
                    }
                }

                // A fresh adapter is used here, so commands set on an adapter during an earlier
                // load do not carry over.
                dataAdapter = GetAdapter();
                if (addIsNeeded)
                {
                    // All three commands are built from the shared param dictionary rather than
                    // from each row. The values last assigned through the property setters (and ID
                    // for update) are what get written. That holds even if several rows are
                    // pending. Only the delete takes the ID of each row it removes.
                    dataAdapter.InsertCommand = CreateInsertCommand(param, iSelection);
                    dataAdapter.InsertCommand.Connection = GetConnection();
                    dataAdapter.InsertCommand.Transaction = GetTransaction();
                }
                if (updateIsNeeded)
                {
                    
                    // The UPDATE's WHERE clause takes ID from param, and only the ID property
                    // setter puts it there; the row's own ID is not read. Set ID before saving a
                    // modified row. Otherwise the entry holds 0 after InitializeParam, or null
                    // before it.
                    dataAdapter.UpdateCommand = CreateUpdateCommand(param, iSelection);
                    dataAdapter.UpdateCommand.Connection = this.GetConnection();
                    dataAdapter.UpdateCommand.Transaction = GetTransaction();
                }
                if (deleteIsNeeded)
                {
                    
                    // The delete command receives the dictionary after ResetDictionaryNulls, and
                    // its ID parameter is then bound to the ID column of each deleted row.
                    dataAdapter.DeleteCommand = CreateDeleteCommand(ResetDictionaryNulls(param));
                    dataAdapter.DeleteCommand.Connection = this.GetConnection();
                    dataAdapter.DeleteCommand.Transaction = GetTransaction();
                }
                // Update runs the matching command for each changed row of the table and then
                // accepts the changes, so rows become Unchanged and Deleted rows leave the table.
                // With no pending changes it runs no command.
                dataAdapter.Update(dataSet);

                // Runs only after Update returns without an exception. On failure, param keeps its
                // values, so the same save can be tried again.
                InitializeParam();
            }
            catch (Exception x)
            {
                // The new exception carries only the original message text after a fixed prefix;
                // the original exception object and its stack trace are not attached.
                throw new Exception("Error found with details: \n\t" + x.Message);
            }
        }
        /// <summary>
        /// Changes only DAY for one row, directly in the database and without touching the DataSet,
        /// so a loaded copy of that row keeps its old DAY.
        /// </summary>
        public bool UpdateDirectSys(int ID, double DAY)
        {
            bool IsUpdate = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "ID", ID);
            param.Add(GetParamSyntax() + "DAY", DAY);

            // No TRANSTYPE filter applies here, so the row with this ID in the current tablename
            // is updated whatever its type.
            string sqlstmt = "UPDATE " + tablename + " SET DAY=" + GetParamSyntax() + "DAY WHERE ID=" + GetParamSyntax() + "ID; ";
            try
            {
                IDbCommand updateCommand = CreateParameters(param);
                updateCommand.Connection = this.GetConnection();
                updateCommand.CommandType = CommandType.Text;
                updateCommand.CommandText = sqlstmt;
                updateCommand.Transaction = this.GetTransaction();

                dataAdapter = GetAdapter();
                dataAdapter.UpdateCommand = updateCommand;
                // Runs at once. The adapter only holds the command, and its Update method is not
                // called. Success is reported even when no row has the given ID, because the
                // affected-row count is not checked.
                dataAdapter.UpdateCommand.ExecuteNonQuery();
                param.Clear();
                IsUpdate = true;
            }
            catch (Exception x)
            {
                // Any exception ends up here; the method returns false without rethrowing, and the
                // message stays in a local.
                string y = x.Message;
            }

            return IsUpdate;
        }
        /// <summary>
        /// Returns the isolated database connection for this instance of the class.
        /// </summary>
        /// <returns>A SqlConnection object already linked to the connection string
        /// for this application.</returns>
        public IDbConnection GetConnection()
        {
            // An explicit connection from the constructor wins. Otherwise the base class
            // connection is used, so instances built without one share whatever ActiveConnection
            // provides.
            if (connection != null)
                return connection;
            else
                return base.ActiveConnection;
        }

        public IDbTransaction GetTransaction()
        {
            // May be null, in which case the commands run outside a transaction.
            return transaction;
        }

        /// <summary>
        /// Deletes the current record.
        /// </summary>
        /// <remarks>
        /// You can decide to perform the delete in the database by calling the <b>Save()</b> method or
        /// you can delete everything loaded in the dataset.
        /// </remarks>
        public virtual void DeleteCurrentRow()
        {
            // With no current row nothing happens.
            if (currentRow != null)
            {
                // Deleting a row loaded from the database marks it Deleted, and Save then issues
                // the DELETE. Deleting a row that AddNew created and that has not been saved
                // removes it from the table at once, so no DELETE is sent for it. currentRow still
                // refers to the row afterwards.
                currentRow.Delete();
            }
        }

        /// <summary>
        /// Returns a DataRowState for the current record.
        /// </summary>
        public DataRowState RowState()
        {
            // For example, after DeleteCurrentRow on an unsaved added row this returns Detached,
            // and on a loaded row it returns Deleted.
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
        /// Returns the number of records in the dataset.
        /// </summary>
        public int RowCount
        {
            get
            {
                int rowCount = 0;
                if ((dataSet.Tables.Count > 0) && (dataSet.Tables[0] != null))
                {
                    // Counts rows in the DefaultView, which by default leaves out rows marked
                    // Deleted. For example, three loaded rows with one deleted give 2.
                    rowCount = dataSet.Tables[0].DefaultView.Count;
                }
                return rowCount;
            }
        }

        /// <summary>
        /// Rewinds the datatable's current record position to the top.
        /// </summary>
        public void Rewind()
        {
            // Both are cleared first, so with an empty view there is no current row and MoveNext
            // returns false.
            currentRow = null;
            enumerator = null;
            if (dataSet.Tables[0] != null)
            {
                if (dataSet.Tables[0].DefaultView.Count > 0)
                {
                    // The enumerator comes from the DefaultView, so traversal follows the view's
                    // order and skips rows marked Deleted.
                    enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
                    // This first MoveNext places the enumerator on the first row at once. That is
                    // why the first record can be read straight after Rewind and the next MoveNext
                    // call moves to the second.
                    enumerator.MoveNext();
                    DataRowView view = (DataRowView)enumerator.Current;
                    currentRow = view.Row;
                }
            }
        }

        /// <summary>
        /// Fetches the next record in the table.
        /// </summary>
        /// <returns>true - The next record exists and was fetched
        /// false - The next record does not exist, use RowCount to check this condition</returns>
        public bool MoveNext()
        {
            bool nextRecordFound = false;

            // Returns false at the end of the view and also when Rewind has not run or found no
            // rows; currentRow then keeps the last row reached.
            if (enumerator != null)
            {
                if (enumerator.MoveNext())
                {
                    DataRowView view = (DataRowView)enumerator.Current;
                    currentRow = view.Row;
                    nextRecordFound = true;
                }
            }
            return nextRecordFound;
        }

        /// <summary>
        /// Clears the recordset.
        /// </summary>
        public bool ClearDataSet()
        {
            bool ClearDataSetFlag = false;

            // DataSet.Clear drops all rows but keeps the tables and their columns, so AddNew does
            // not fetch the schema again afterwards.
            dataSet.Clear();
            // True only when a table exists and is now empty; false when no table was ever
            // created. currentRow and the enumerator are not reset, so call Rewind or a load
            // before reading again.
            if ((dataSet.Tables.Count > 0) && (dataSet.Tables[0] != null) && (dataSet.Tables[0].Rows.Count == 0))
                ClearDataSetFlag = true;
            return ClearDataSetFlag;
        }

        /// <summary>
        /// Exposes the internal recordset, allowing external operations to update or fill
        /// data values as needed.
        /// </summary>
        public DataSet GetDataSet
        {
            // Returns the DataSet the class itself works on, so rows changed or added through it
            // are picked up by Save.
            get { return dataSet; }
        }

        /// <summary>
		/// The _Insert method is invoked when an Update method is called and 
		/// a table row has been added.  This method will execute an 
		/// "INSERT INTO ..." SQL statement, using the parameter hash table 
		/// generated from the Update Method.
		/// </summary>
		/// <param name="param">A hash table contain all the paramaters that will
		/// be used to fill the insert sql.</param>
        protected IDbCommand CreateInsertCommand(Dictionary<string, object> param, int iSelection)
        {
            IDbCommand insertCommand = CreateParameters(param);
            insertCommand.CommandType = CommandType.Text;
            // iSelection picks the column set. 1 writes ten columns, 2 adds descriptive and
            // organisational columns, 3 adds CV_AMT_EE and FAMOUNT_EE to that, and any other value
            // writes the full set. TRANSTYPE is always the literal 'ABSENT', whatever the
            // TRANSTYPE entry in param holds.
            if (iSelection == 1)
            {
                // Amounts are not bound as parameters. The current AMT_EE value is turned into
                // text with ToString and passed to DoEncryptDecrypt, whose result goes into the
                // VALUES list. RATE is bound as a plain parameter in this branch only.
                insertCommand.CommandText =
                "INSERT INTO " + tablename + "(PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, TRANSTYPE, RATE, FREQUENCY, BATCH_GROUP, TRIAL_RUN) " +
                "VALUES (" +
                GetParamSyntax() + "PERIOD, " +
                GetParamSyntax() + "CYCLE, " +
                GetParamSyntax() + "EMPCODE, " +
                GetParamSyntax() + "PAYCODE, " +
                DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) + ", 'ABSENT', " +
                GetParamSyntax() + "RATE, " +
                GetParamSyntax() + "FREQUENCY, " +
                GetParamSyntax() + "BATCH_GROUP, " +
                GetParamSyntax() + "TRIAL_RUN);";
            } else if(iSelection == 2)
            {
                // Writes twenty columns. AMT_EE and RATE go through DoEncryptDecrypt, and every
                // other value goes through a named parameter.
                insertCommand.CommandText =
                "INSERT INTO " + tablename + "(PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, TRANSTYPE, RATE, FREQUENCY, DESCR, NO, COMPANY, DEPARTMENT, CATEGORY, COSTCENTER, FCURR_CODE,SCURR_CODE, BATCH_GROUP, TRIAL_RUN, CPFREFERENCE, EXCHANGE_RATE) " +
                "VALUES (" +
                GetParamSyntax() + "PERIOD, " +
                GetParamSyntax() + "CYCLE, " +
                GetParamSyntax() + "EMPCODE, " +
                GetParamSyntax() + "PAYCODE, " +
                DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) + ", 'ABSENT', " +
                DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(), false) + "," +
                GetParamSyntax() + "FREQUENCY, " +
                GetParamSyntax() + "DESCR, " +
                GetParamSyntax() + "NO, " +
                GetParamSyntax() + "COMPANY, " +
                GetParamSyntax() + "DEPARTMENT, " +
                GetParamSyntax() + "CATEGORY, " +
                GetParamSyntax() + "COSTCENTER, " +
                GetParamSyntax() + "FCURR_CODE, " +
                GetParamSyntax() + "SCURR_CODE," +
                GetParamSyntax() + "BATCH_GROUP, " +
                GetParamSyntax() + "TRIAL_RUN, " +
                GetParamSyntax() + "CPFREFERENCE, " +
                GetParamSyntax() + "EXCHANGE_RATE);";
            } else if(iSelection == 3)
            {
                // Branch 2 plus CV_AMT_EE and FAMOUNT_EE, both passed through DoEncryptDecrypt
                // after AMT_EE, for 22 columns. The column list and the VALUES list must stay in
                // the same order when columns are added.
                insertCommand.CommandText =
                "INSERT INTO " + tablename + "(PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE,CV_AMT_EE,FAMOUNT_EE, TRANSTYPE, RATE, FREQUENCY, DESCR, NO, COMPANY, DEPARTMENT, CATEGORY, COSTCENTER, FCURR_CODE,SCURR_CODE, BATCH_GROUP, TRIAL_RUN, CPFREFERENCE, EXCHANGE_RATE) " +
                "VALUES (" +
                GetParamSyntax() + "PERIOD, " +
                GetParamSyntax() + "CYCLE, " +
                GetParamSyntax() + "EMPCODE, " +
                GetParamSyntax() + "PAYCODE, " +
                DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) + "," +
                DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_EE"].ToString(), false) + "," +
                DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_EE"].ToString(), false) + ", 'ABSENT', " +
                DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(), false) + "," +
                GetParamSyntax() + "FREQUENCY, " +
                GetParamSyntax() + "DESCR, " +
                GetParamSyntax() + "NO, " +
                GetParamSyntax() + "COMPANY, " +
                GetParamSyntax() + "DEPARTMENT, " +
                GetParamSyntax() + "CATEGORY, " +
                GetParamSyntax() + "COSTCENTER, " +
                GetParamSyntax() + "FCURR_CODE, " +
                GetParamSyntax() + "SCURR_CODE," +
                GetParamSyntax() + "BATCH_GROUP, " +
                GetParamSyntax() + "TRIAL_RUN, " +
                GetParamSyntax() + "CPFREFERENCE, " +
                GetParamSyntax() + "EXCHANGE_RATE);";
            }
            else
            {
                // Writes all 34 columns. Eleven amount and rate values go through DoEncryptDecrypt
                // after ToString on their param entry, so each of those entries must be non-null
                // when Save runs.
                insertCommand.CommandText =
                    "INSERT INTO " + tablename + "(PERIOD, CYCLE, EMPCODE, NO, PAYCODE, SCURR_CODE, AMT_EE, AMT_ER, DEPARTMENT, COSTCENTER, CATEGORY, COMPANY, TRANSTYPE, CPFREFERENCE, CPFTYPE, FCURR_CODE, EXCHANGE_RATE, FAMOUNT_EE, FAMOUNT_ER, RATE, FREQUENCY, FACTOR, OT_TYPE, DESCR, DAY, HOUR, HOURLYRATE, DAILYRATE, DAILYAMT, HOURLYAMT, CV_AMT_EE, CV_AMT_ER, BATCH_GROUP, TRIAL_RUN) " +
                    "VALUES (" +
                    GetParamSyntax() + "PERIOD, " +
                    GetParamSyntax() + "CYCLE, " +
                    GetParamSyntax() + "EMPCODE, " +
                    GetParamSyntax() + "NO, " +
                    GetParamSyntax() + "PAYCODE, " +
                    GetParamSyntax() + "SCURR_CODE, " +
                    DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) + "," +
                    DoEncryptDecrypt(param[GetParamSyntax() + "AMT_ER"].ToString(), false) + "," +
                    GetParamSyntax() + "DEPARTMENT, " +
                    GetParamSyntax() + "COSTCENTER, " +
                    GetParamSyntax() + "CATEGORY, " +
                    GetParamSyntax() + "COMPANY, 'ABSENT', " +
                    GetParamSyntax() + "CPFREFERENCE, " +
                    GetParamSyntax() + "CPFTYPE, " +
                    GetParamSyntax() + "FCURR_CODE, " +
                    GetParamSyntax() + "EXCHANGE_RATE, " +
                    DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_EE"].ToString(), false) + "," +
                    DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_ER"].ToString(), false) + "," +
                    DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(), false) + "," +
                    GetParamSyntax() + "FREQUENCY, " +
                    GetParamSyntax() + "FACTOR, " +
                    GetParamSyntax() + "OT_TYPE, " +
                    GetParamSyntax() + "DESCR, " +
                    GetParamSyntax() + "DAY, " +
                    GetParamSyntax() + "HOUR, " +
                    DoEncryptDecrypt(param[GetParamSyntax() + "HOURLYRATE"].ToString(), false) + "," +
                    DoEncryptDecrypt(param[GetParamSyntax() + "DAILYRATE"].ToString(), false) + "," +
                    DoEncryptDecrypt(param[GetParamSyntax() + "DAILYAMT"].ToString(), false) + "," +
                    DoEncryptDecrypt(param[GetParamSyntax() + "HOURLYAMT"].ToString(), false) + "," +
                    DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_EE"].ToString(), false) + "," +
                    DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_ER"].ToString(), false) + "," +
                    GetParamSyntax() + "BATCH_GROUP, " +
                    GetParamSyntax() + "TRIAL_RUN);";
            }
            // The command has no connection or transaction yet; Save sets both before the adapter
            // runs it.
            return insertCommand;
        }

        /// <summary>
        /// The Update method is invoked when an Update method is called and 
        /// a table row has been modified.  This method will execute an 
        /// "UPDATE ... WHERE ..." SQL statement, using the parameter hash table 
        /// generated from the Update Method.
        /// </summary>
        /// <param name="param">A hash table contain all the paramaters that will
        /// be used to fill the update sql.</param>
        protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param, int iSelection)
        {
            IDbCommand updateCommand = CreateParameters(param);
            updateCommand.CommandType = CommandType.Text;

            // Save passes the same iSelection to the insert and the update, so a batch with both
            // added and modified rows writes one column set for both statements.
            if (iSelection == 1)
            {
                // The WHERE clause needs TRANSTYPE 'ABSENT' as well as the ID, so an ID that
                // belongs to another transaction type updates nothing. Unlike insert branch 1,
                // RATE here goes through DoEncryptDecrypt.
                updateCommand.CommandText =
                    "UPDATE " + tablename + " SET " +
                    "PERIOD = " + GetParamSyntax() + "PERIOD" +
                    ", CYCLE=" + GetParamSyntax() + "CYCLE" +
                    ", EMPCODE=" + GetParamSyntax() + "EMPCODE" +
                    ", PAYCODE = " + GetParamSyntax() + "PAYCODE" +
                    ",AMT_EE = " + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) + 
                    ",TRANSTYPE='ABSENT'," +
                    "RATE = " + DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(), false) +
                    ",FREQUENCY=" + GetParamSyntax() + "FREQUENCY" +
                    ", BATCH_GROUP=" + GetParamSyntax() + "BATCH_GROUP" +
                    ", TRIAL_RUN=" + GetParamSyntax() + "TRIAL_RUN" +
                    " WHERE ID=" + GetParamSyntax() + "ID" +
                    " AND TRANSTYPE='ABSENT';";
            } else if(iSelection == 2)
            {
                // Writes the same twenty columns as insert branch 2, with AMT_EE and RATE through
                // DoEncryptDecrypt.
                updateCommand.CommandText =
                    "UPDATE " + tablename + " SET " +
                    "PERIOD = " + GetParamSyntax() + "PERIOD" +
                    ", CYCLE=" + GetParamSyntax() + "CYCLE" +
                    ", EMPCODE=" + GetParamSyntax() + "EMPCODE" +
                    ", PAYCODE = " + GetParamSyntax() + "PAYCODE" +
                    ",AMT_EE = " + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) + 
                    ", TRANSTYPE='ABSENT', " +
                    "RATE = " + DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(), false) +
                    ",SCURR_CODE=" + GetParamSyntax() + "SCURR_CODE" +
                    ",DESCR=" + GetParamSyntax() + "DESCR" +
                    ", NO=" + GetParamSyntax() + "NO" +
                    ", FREQUENCY=" + GetParamSyntax() + "FREQUENCY" +
                    ", COMPANY=" + GetParamSyntax() + "COMPANY" +
                    ", DEPARTMENT=" + GetParamSyntax() + "DEPARTMENT" +
                    ", CATEGORY=" + GetParamSyntax() + "CATEGORY" +
                    ", COSTCENTER=" + GetParamSyntax() + "COSTCENTER" +
                    ", FCURR_CODE=" + GetParamSyntax() + "FCURR_CODE" +
                    ", BATCH_GROUP=" + GetParamSyntax() + "BATCH_GROUP" +
                    ", TRIAL_RUN=" + GetParamSyntax() + "TRIAL_RUN" +
                    ", CPFREFERENCE=" + GetParamSyntax() + "CPFREFERENCE" +
                    ", EXCHANGE_RATE=" + GetParamSyntax() + "EXCHANGE_RATE" +
                    " WHERE ID=" + GetParamSyntax() + "ID" +
                    " AND TRANSTYPE='ABSENT';";
            } else if(iSelection == 3)
            {
                // Adds FAMOUNT_EE and CV_AMT_EE to branch 2, both spliced in through
                // DoEncryptDecrypt.
                updateCommand.CommandText =
                    "UPDATE " + tablename + " SET " +
                    "PERIOD = " + GetParamSyntax() + "PERIOD" +
                    ", CYCLE=" + GetParamSyntax() + "CYCLE" +
                    ", EMPCODE=" + GetParamSyntax() + "EMPCODE" +
                    ", PAYCODE = " + GetParamSyntax() + "PAYCODE" +
                    ",AMT_EE = " + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) +
                    ",FAMOUNT_EE = " + DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_EE"].ToString(), false) +
                    ",CV_AMT_EE =" + DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_EE"].ToString(), false) +
                    ", TRANSTYPE='ABSENT', " +
                    "RATE = " + DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(), false) +
                    ",SCURR_CODE=" + GetParamSyntax() + "SCURR_CODE" +
                    ",DESCR=" + GetParamSyntax() + "DESCR" +
                    ", NO=" + GetParamSyntax() + "NO" +
                    ", FREQUENCY=" + GetParamSyntax() + "FREQUENCY" +
                    ", COMPANY=" + GetParamSyntax() + "COMPANY" +
                    ", DEPARTMENT=" + GetParamSyntax() + "DEPARTMENT" +
                    ", CATEGORY=" + GetParamSyntax() + "CATEGORY" +
                    ", COSTCENTER=" + GetParamSyntax() + "COSTCENTER" +
                    ", FCURR_CODE=" + GetParamSyntax() + "FCURR_CODE" +
                    ", BATCH_GROUP=" + GetParamSyntax() + "BATCH_GROUP" +
                    ", TRIAL_RUN=" + GetParamSyntax() + "TRIAL_RUN" +
                    ", CPFREFERENCE=" + GetParamSyntax() + "CPFREFERENCE" +
                    ", EXCHANGE_RATE=" + GetParamSyntax() + "EXCHANGE_RATE" +
                    " WHERE ID=" + GetParamSyntax() + "ID" +
                    " AND TRANSTYPE='ABSENT';";
            }
            else
            {
                // Every column except ID is rewritten. Any param entry still at its
                // InitializeParam default therefore overwrites the stored value with 0 or an empty
                // string.
                updateCommand.CommandText =
                    "UPDATE " + tablename + " SET " +
                    "PERIOD = " + GetParamSyntax() + "PERIOD" +
                    ", CYCLE=" + GetParamSyntax() + "CYCLE" +
                    ", EMPCODE=" + GetParamSyntax() + "EMPCODE" +
                    ", NO=" + GetParamSyntax() + "NO" +
                    ", PAYCODE = " + GetParamSyntax() + "PAYCODE" +
                    ", SCURR_CODE = " + GetParamSyntax() + "SCURR_CODE" +
                    ",AMT_EE = " + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) +
                    ",AMT_ER = " + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_ER"].ToString(), false) +
                    ",DEPARTMENT=" + GetParamSyntax() + "DEPARTMENT" +
                    ", COSTCENTER=" + GetParamSyntax() + "COSTCENTER" +
                    ", CATEGORY=" + GetParamSyntax() + "CATEGORY" +
                    ", COMPANY=" + GetParamSyntax() + "COMPANY" +
                    ", TRANSTYPE='ABSENT', " +
                    "CPFREFERENCE=" + GetParamSyntax() + "CPFREFERENCE" +
                    ", CPFTYPE=" + GetParamSyntax() + "CPFTYPE" +
                    ", FCURR_CODE=" + GetParamSyntax() + "FCURR_CODE" +
                    ", EXCHANGE_RATE =" + GetParamSyntax() + "EXCHANGE_RATE" +
                    ",FAMOUNT_EE = " + DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_EE"].ToString(), false) +
                    ",FAMOUNT_ER = " + DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_ER"].ToString(), false) +
                    ",RATE = " + DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(), false) +
                    ",FREQUENCY=" + GetParamSyntax() + "FREQUENCY" +
                    ", FACTOR=" + GetParamSyntax() + "FACTOR" +
                    ", OT_TYPE=" + GetParamSyntax() + "OT_TYPE" +
                    ", DESCR=" + GetParamSyntax() + "DESCR" +
                    ", DAY=" + GetParamSyntax() + "DAY" +
                    ", HOUR=" + GetParamSyntax() + "HOUR" +
                    ",HOURLYRATE = " + DoEncryptDecrypt(param[GetParamSyntax() + "HOURLYRATE"].ToString(), false) +
                    ",DAILYRATE = " + DoEncryptDecrypt(param[GetParamSyntax() + "DAILYRATE"].ToString(), false) +
                    ",DAILYAMT = " + DoEncryptDecrypt(param[GetParamSyntax() + "DAILYAMT"].ToString(), false) +
                    ",HOURLYAMT = " + DoEncryptDecrypt(param[GetParamSyntax() + "HOURLYAMT"].ToString(), false) +
                    ",CV_AMT_EE =" + DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_EE"].ToString(), false) +
                    ",CV_AMT_ER =" + DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_ER"].ToString(), false) +
                    ",BATCH_GROUP=" + GetParamSyntax() + "BATCH_GROUP" +
                    ", TRIAL_RUN=" + GetParamSyntax() + "TRIAL_RUN" +
                    " WHERE ID=" + GetParamSyntax() + "ID" +
                    " AND TRANSTYPE='ABSENT';";
            }
            return updateCommand;
        }

        /// <summary>
		/// The Delete method is invoked when an Update method is called and 
		/// a table row has been deleted.  This method will execute a 
		/// "DELETE FROM ... WHERE ..." SQL statement, using the parameter hash
		/// table generated from the Update Method.
		/// </summary>
		/// <param name="param">A hash table contain all the paramaters that will
		/// be used to fill the delete sql.</param>
        protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
        {
            IDbCommand deleteCommand = CreateParameters(param);
            deleteCommand.CommandType = CommandType.Text;
            // Deletion goes by the ID each deleted row was loaded with. Only rows with TRANSTYPE
            // 'ABSENT' can be removed.
            deleteCommand.CommandText = "DELETE FROM "+tablename + " WHERE ID =" + GetParamSyntax() + "ID AND TRANSTYPE = 'ABSENT';";
            // Binding to Original values is needed because a Deleted row has no Current version,
            // and reading one would throw. Each deleted row thus supplies the ID it had when
            // loaded.
            BindToColumns(deleteCommand, dataSet.Tables[0], DataRowVersion.Original);
            return deleteCommand;
        }

        /// <summary>
        /// The ID property maps to the "ID" column in the P_HTRX table.
        /// </summary>
        public virtual int ID
        {
            // The cast unboxes, which succeeds only when the stored object is an int. DBNull, a
            // null currentRow or any other type falls into the catch and gives 0.
            get { try { return (int)currentRow[ColumnNames.ID]; } catch { return 0; } }
            // Only param is set; the row keeps its own ID. This value is what the UPDATE's WHERE
            // clause uses.
            set { param[GetParamSyntax() + "ID"] = value; }
        }

        /// <summary>
        /// The PERIOD property maps to the "PERIOD" column in the P_HTRX table.
        /// </summary>
        public virtual string PERIOD
        {
            // Returns "" for a DBNull column or when no row is current, so an empty result cannot
            // be told apart from a stored empty string.
            get { try { return (string)currentRow[ColumnNames.PERIOD]; } catch { return ""; } }
            set
            {
                // Writing to the row moves it from Unchanged to Modified, while an Added row stays
                // Added; that state tells Save an update is needed. With a null currentRow this
                // throws before param is touched.
                currentRow[ColumnNames.PERIOD] = value;
                param[GetParamSyntax() + "PERIOD"] = value;
            }
        }

        /// <summary>
        /// The CYCLE property maps to the "CYCLE" column in the P_HTRX table.
        /// </summary>
        public virtual string CYCLE
        {
            get { try { return (string)currentRow[ColumnNames.CYCLE]; } catch { return ""; } }
            set
            {
                currentRow[ColumnNames.CYCLE] = value;
                param[GetParamSyntax() + "CYCLE"] = value;
            }
        }

        /// <summary>
        /// The BATCH_GROUP property maps to the "BATCH_GROUP" column in the P_HTRX table.
        /// </summary>
        public virtual string BATCH_GROUP
        {
            get { try { return (string)currentRow[ColumnNames.BATCH_GROUP]; } catch { return ""; } }
            set
            {
                currentRow[ColumnNames.BATCH_GROUP] = value;
                param[GetParamSyntax() + "BATCH_GROUP"] = value;
            }
        }

        /// <summary>
        /// The EMPCODE property maps to the "EMPCODE" column in the P_HTRX table.
        /// </summary>
        public virtual string EMPCODE
        {
            get { try { return (string)currentRow[ColumnNames.EMPCODE]; } catch { return ""; } }
            set
            {
                currentRow[ColumnNames.EMPCODE] = value;
                param[GetParamSyntax() + "EMPCODE"] = value;
            }
        }

        /// <summary>
        /// The NO property maps to the "NO" column in the P_HTRX table.
        /// </summary>
        public virtual int NO
        {
            // The getter returns a nonzero value only when the column comes back as an int.
            get { try { return (int)currentRow[ColumnNames.NO]; } catch { return 0; } }
            set
            {
                currentRow[ColumnNames.NO] = value;
                param[GetParamSyntax() + "NO"] = value;
            }
        }

        /// <summary>
        /// The PAYCODE property maps to the "PAYCODE" column in the P_HTRX table.
        /// </summary>
        public virtual string PAYCODE
        {
            get { try { return (string)currentRow[ColumnNames.PAYCODE]; } catch { return ""; } }
            set
            {
                currentRow[ColumnNames.PAYCODE] = value;
                param[GetParamSyntax() + "PAYCODE"] = value;
            }
        }

        /// <summary>
        /// The SCURR_CODE property maps to the "SCURR_CODE" column in the P_HTRX table.
        /// </summary>
        public virtual string SCURR_CODE
        {
            get { try { return (string)currentRow[ColumnNames.SCURR_CODE]; } catch { return ""; } }
            set
            {
                currentRow[ColumnNames.SCURR_CODE] = value;
                param[GetParamSyntax() + "SCURR_CODE"] = value;
            }
        }

        /// <summary>
        /// The AMT_EE property maps to the "AMT_EE" column in the P_HTRX table.
        /// </summary>
        public virtual double AMT_EE
        {
            // Unboxing to double needs an exact double. If the SELECT expression from
            // DoEncryptDecrypt yields a decimal or a string, the getter returns 0 instead of the
            // stored amount.
            get { try { return (double)currentRow[ColumnNames.AMT_EE]; } catch { return 0; } }
            set
            {
                currentRow[ColumnNames.AMT_EE] = value;
                param[GetParamSyntax() + "AMT_EE"] = value;
            }
        }

        /// <summary>
        /// The AMT_ER property maps to the "AMT_ER" column in the P_HTRX table.
        /// </summary>
        public virtual double AMT_ER
        {
            get { try { return (double)currentRow[ColumnNames.AMT_ER]; } catch { return 0; } }
            set
            {
                currentRow[ColumnNames.AMT_ER] = value;
                param[GetParamSyntax() + "AMT_ER"] = value;
            }
        }

        /// <summary>
        /// The DEPARTMENT property maps to the "DEPARTMENT" column in the P_HTRX table.
        /// </summary>
        public virtual string DEPARTMENT
        {
            get { try { return (string)currentRow[ColumnNames.DEPARTMENT]; } catch { return ""; } }
            set
            {
                currentRow[ColumnNames.DEPARTMENT] = value;
                param[GetParamSyntax() + "DEPARTMENT"] = value;
            }
        }

        /// <summary>
        /// The COSTCENTER property maps to the "COSTCENTER" column in the P_HTRX table.
        /// </summary>
        public virtual string COSTCENTER
        {
            get { try { return (string)currentRow[ColumnNames.COSTCENTER]; } catch { return ""; } }
            set
            {
                currentRow[ColumnNames.COSTCENTER] = value;
                param[GetParamSyntax() + "COSTCENTER"] = value;
            }
        }

        /// <summary>
        /// The CATEGORY property maps to the "CATEGORY" column in the P_HTRX table.
        /// </summary>
        public virtual string CATEGORY
        {
            get { try { return (string)currentRow[ColumnNames.CATEGORY]; } catch { return ""; } }
            set
            {
                currentRow[ColumnNames.CATEGORY] = value;
                param[GetParamSyntax() + "CATEGORY"] = value;
            }
        }

        /// <summary>
        /// The COMPANY property maps to the "COMPANY" column in the P_HTRX table.
        /// </summary>
        public virtual string COMPANY
        {
            get { try { return (string)currentRow[ColumnNames.COMPANY]; } catch { return ""; } }
            set
            {
                currentRow[ColumnNames.COMPANY] = value;
                param[GetParamSyntax() + "COMPANY"] = value;
            }
        }

        /// <summary>
        /// The TRANSTYPE property maps to the "TRANSTYPE" column in the P_HTRX table.
        /// </summary>
        public virtual string TRANSTYPE
        {
            get { try { return (string)currentRow[ColumnNames.TRANSTYPE]; } catch { return ""; } }
            set
            {
                // The value lands in the row and in param, but the insert and update statements
                // always write 'ABSENT' to this column.
                currentRow[ColumnNames.TRANSTYPE] = value;
                param[GetParamSyntax() + "TRANSTYPE"] = value;
            }
        }

        /// <summary>
        /// The CPFREFERENCE property maps to the "CPFREFERENCE" column in the P_HTRX table.
        /// </summary>
        public virtual string CPFREFERENCE
        {
            get { try { return (string)currentRow[ColumnNames.CPFREFERENCE]; } catch { return ""; } }
            set
            {
                currentRow[ColumnNames.CPFREFERENCE] = value;
                param[GetParamSyntax() + "CPFREFERENCE"] = value;
            }
        }

        /// <summary>
        /// The CPFTYPE property maps to the "CPFTYPE" column in the P_HTRX table.
        /// </summary>
        public virtual string CPFTYPE
        {
            get { try { return (string)currentRow[ColumnNames.CPFTYPE]; } catch { return ""; } }
            set
            {
                currentRow[ColumnNames.CPFTYPE] = value;
                param[GetParamSyntax() + "CPFTYPE"] = value;
            }
        }

        /// <summary>
        /// The FCURR_CODE property maps to the "FCURR_CODE" column in the P_HTRX table.
        /// </summary>
        public virtual string FCURR_CODE
        {
            get { try { return (string)currentRow[ColumnNames.FCURR_CODE]; } catch { return ""; } }
            set
            {
                currentRow[ColumnNames.FCURR_CODE] = value;
                param[GetParamSyntax() + "FCURR_CODE"] = value;
            }
        }

        /// <summary>
        /// The EXCHANGE_RATE property maps to the "EXCHANGE_RATE" column in the P_HTRX table.
        /// </summary>
        public virtual double EXCHANGE_RATE
        {
            // EXCHANGE_RATE is bound as a plain parameter in every insert and update branch,
            // unlike the amounts.
            get { try { return (double)currentRow[ColumnNames.EXCHANGE_RATE]; } catch { return 0; } }
            set
            {
                currentRow[ColumnNames.EXCHANGE_RATE] = value;
                param[GetParamSyntax() + "EXCHANGE_RATE"] = value;
            }
        }

        /// <summary>
        /// The FAMOUNT_ER property maps to the "FAMOUNT_ER" column in the P_HTRX table.
        /// </summary>
        public virtual double FAMOUNT_ER
        {
            get { try { return (double)currentRow[ColumnNames.FAMOUNT_ER]; } catch { return 0; } }
            set
            {
                currentRow[ColumnNames.FAMOUNT_ER] = value;
                param[GetParamSyntax() + "FAMOUNT_ER"] = value;
            }
        }

        /// <summary>
        /// The FAMOUNT_EE property maps to the "FAMOUNT_EE" column in the P_HTRX table.
        /// </summary>
        public virtual double FAMOUNT_EE
        {
            get { try { return (double)currentRow[ColumnNames.FAMOUNT_EE]; } catch { return 0; } }
            set
            {
                currentRow[ColumnNames.FAMOUNT_EE] = value;
                param[GetParamSyntax() + "FAMOUNT_EE"] = value;
            }
        }

        /// <summary>
        /// The FREQUENCY property maps to the "FREQUENCY" column in the P_HTRX table.
        /// </summary>
        public virtual double FREQUENCY
        {
            get { try { return (double)currentRow[ColumnNames.FREQUENCY]; } catch { return 0; } }
            set
            {
                currentRow[ColumnNames.FREQUENCY] = value;
                param[GetParamSyntax() + "FREQUENCY"] = value;
            }
        }

        /// <summary>
        /// The RATE property maps to the "RATE" column in the P_HTRX table.
        /// </summary>
        public virtual double RATE
        {
            get { try { return (double)currentRow[ColumnNames.RATE]; } catch { return 0; } }
            set
            {
                currentRow[ColumnNames.RATE] = value;
                param[GetParamSyntax() + "RATE"] = value;
            }
        }

        /// <summary>
        /// The FACTOR property maps to the "FACTOR" column in the P_HTRX table.
        /// </summary>
        public virtual double FACTOR
        {
            get { try { return (double)currentRow[ColumnNames.FACTOR]; } catch { return 0; } }
            set
            {
                currentRow[ColumnNames.FACTOR] = value;
                param[GetParamSyntax() + "FACTOR"] = value;
            }
        }

        /// <summary>
        /// The OT_TYPE property maps to the "OT_TYPE" column in the P_HTRX table.
        /// </summary>
        public virtual string OT_TYPE
        {
            get { try { return (string)currentRow[ColumnNames.OT_TYPE]; } catch { return ""; } }
            set
            {
                currentRow[ColumnNames.OT_TYPE] = value;
                param[GetParamSyntax() + "OT_TYPE"] = value;
            }
        }

        /// <summary>
        /// The DESCR property maps to the "DESCR" column in the P_HTRX table.
        /// </summary>
        public virtual string DESCR
        {
            get { try { return (string)currentRow[ColumnNames.DESCR]; } catch { return ""; } }
            set
            {
                currentRow[ColumnNames.DESCR] = value;
                param[GetParamSyntax() + "DESCR"] = value;
            }
        }

        /// <summary>
        /// The DAY property maps to the "DAY" column in the P_HTRX table.
        /// </summary>
        public virtual double DAY
        {
            // UpdateDirectSys also rewrites DAY, directly in the database and outside this row.
            get { try { return (double)currentRow[ColumnNames.DAY]; } catch { return 0; } }
            set
            {
                currentRow[ColumnNames.DAY] = value;
                param[GetParamSyntax() + "DAY"] = value;
            }
        }

        /// <summary>
        /// The HOUR property maps to the "HOUR" column in the P_HTRX table.
        /// </summary>
        public virtual double HOUR
        {
            get { try { return (double)currentRow[ColumnNames.HOUR]; } catch { return 0; } }
            set
            {
                currentRow[ColumnNames.HOUR] = value;
                param[GetParamSyntax() + "HOUR"] = value;
            }
        }

        /// <summary>
        /// The HOURLYRATE property maps to the "HOURLYRATE" column in the P_HTRX table.
        /// </summary>
        public virtual double HOURLYRATE
        {
            get { try { return (double)currentRow[ColumnNames.HOURLYRATE]; } catch { return 0; } }
            set
            {
                currentRow[ColumnNames.HOURLYRATE] = value;
                param[GetParamSyntax() + "HOURLYRATE"] = value;
            }
        }

        /// <summary>
        /// The DAILYRATE property maps to the "DAILYRATE" column in the P_HTRX table.
        /// </summary>
        public virtual double DAILYRATE
        {
            get { try { return (double)currentRow[ColumnNames.DAILYRATE]; } catch { return 0; } }
            set
            {
                currentRow[ColumnNames.DAILYRATE] = value;
                param[GetParamSyntax() + "DAILYRATE"] = value;
            }
        }

        /// <summary>
        /// The DAILYAMT property maps to the "DAILYAMT" column in the P_HTRX table.
        /// </summary>
        public virtual double DAILYAMT
        {
            get { try { return (double)currentRow[ColumnNames.DAILYAMT]; } catch { return 0; } }
            set
            {
                currentRow[ColumnNames.DAILYAMT] = value;
                param[GetParamSyntax() + "DAILYAMT"] = value;
            }
        }

        /// <summary>
        /// The HOURLYAMT property maps to the "HOURLYAMT" column in the P_HTRX table.
        /// </summary>
        public virtual double HOURLYAMT
        {
            get { try { return (double)currentRow[ColumnNames.HOURLYAMT]; } catch { return 0; } }
            set
            {
                currentRow[ColumnNames.HOURLYAMT] = value;
                param[GetParamSyntax() + "HOURLYAMT"] = value;
            }
        }

        /// <summary>
        /// The CV_AMT_EE property maps to the "CV_AMT_EE" column in the P_HTRX table.
        /// </summary>
        public virtual double CV_AMT_EE
        {
            get { try { return (double)currentRow[ColumnNames.CV_AMT_EE]; } catch { return 0; } }
            set
            {
                currentRow[ColumnNames.CV_AMT_EE] = value;
                param[GetParamSyntax() + "CV_AMT_EE"] = value;
            }
        }

        /// <summary>
        /// The CV_AMT_ER property maps to the "CV_AMT_ER" column in the P_HTRX table.
        /// </summary>
        public virtual double CV_AMT_ER
        {
            get { try { return (double)currentRow[ColumnNames.CV_AMT_ER]; } catch { return 0; } }
            set
            {
                currentRow[ColumnNames.CV_AMT_ER] = value;
                param[GetParamSyntax() + "CV_AMT_ER"] = value;
            }
        }

        /// <summary>
        /// The TRIAL_RUN property maps to the "TRIAL_RUN" column in the P_HTRX table.
        /// </summary>
        public virtual string TRIAL_RUN
        {
            // The row holds TRIAL_RUN as a string, while the Load methods take the flag as a char,
            // and only 'T' selects trial-run rows there.
            get { try { return (string)currentRow[ColumnNames.TRIAL_RUN]; } catch { return ""; } }
            set
            {
                // Any string is accepted. An empty string left by InitializeParam is written as-is
                // by Save, and the load filters then treat that row as a non-trial row because the
                // value is not 'T'.
                currentRow[ColumnNames.TRIAL_RUN] = value;
                param[GetParamSyntax() + "TRIAL_RUN"] = value;
            }
        }
    }
}
