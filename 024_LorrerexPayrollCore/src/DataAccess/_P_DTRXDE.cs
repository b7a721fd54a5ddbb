/*
 * Reads and writes the deduction rows of the payroll transaction table. The table is P_HTRX_TRAX
 * when the TriggerTurboProcess app setting is "1" and P_HTRX otherwise. Each load method fills one
 * shared DataSet through an adapter and keeps trial rows (TRIAL_RUN = 'T') apart from all others,
 * then points currentRow at the first row of the first table; Rewind and MoveNext walk the rows
 * through that table's DefaultView. The typed properties read from currentRow and, when set, copy
 * the value into the param dictionary as well. Save checks the row states, builds insert, update
 * and delete commands from param and hands them to a fresh adapter, so the values must be set
 * through the properties before Save. Commands use the connection and transaction given to the
 * constructor, or the base class's ActiveConnection when no connection was given.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using Lorrerex.PayrollCore.Connection;
using System.Configuration;

namespace Lorrerex.PayrollCore.DataAccess
{
    /// <summary>
    /// Derives from myDBConnect, which supplies GetParamSyntax, CreateParameters, GetAdapter,
    /// GetCommand, ActiveConnection and DoEncryptDecrypt. One instance holds a single DataSet and a
    /// single cursor, so every load made on the same instance shares those rows.
    /// </summary>
    public class _P_DTRXDE:myDBConnect
    {
        /// <summary>
        /// Transaction assigned to every command built here. It is null when the parameterless
        /// constructor is used, and the commands then get a null Transaction.
        /// </summary>
        public IDbTransaction transaction;
        /// <summary>
        /// Adapter used most recently. Each load and each Save replaces it with a fresh one from
        /// GetAdapter, so commands set on it last only until the next such call.
        /// </summary>
        public IDbDataAdapter dataAdapter;
        /// <summary>
        /// Connection given to the two-argument constructor. When it is null, GetConnection falls
        /// back to ActiveConnection.
        /// </summary>
        public IDbConnection connection;
        /// <summary>
        /// Used only by AddNew when the DataSet has no table yet. The 1=0 condition matches no row,
        /// so Fill builds the column schema from P_HTRX and adds zero rows.
        /// </summary>
        private string SelectSQL = "SELECT * FROM P_HTRX WHERE TRANSTYPE = 'DEDUCT' AND 1=0";
        /// <summary>
        /// The row that every property getter and setter works on; loads, AddNew, Rewind and
        /// MoveNext set it. While it is null, getters return their defaults and setters throw.
        /// </summary>
        private DataRow currentRow = null;
        /// <summary>
        /// Enumerator over the first table's DefaultView. Rewind creates it and MoveNext advances
        /// it; it stays null until Rewind finds a visible row.
        /// </summary>
        private IEnumerator enumerator = null;
        /// <summary>
        /// Holds every loaded or added row, and all methods work on its first table. Loads do not
        /// empty it first, so call ClearDataSet between unrelated loads.
        /// </summary>
        protected DataSet dataSet = new DataSet();
        /// <summary>
        /// Values for the insert, update and delete commands, keyed by GetParamSyntax() plus the
        /// column name. The setters and InitializeParam fill it, and Save builds its commands from
        /// it.
        /// </summary>
        public Dictionary<string, object> param = new Dictionary<string, object>();
        /// <summary>
        /// Read once for each instance when it is constructed. Only the exact string "1" selects
        /// P_HTRX_TRAX; a missing setting, "0" or "true" all give P_HTRX. Every query and command
        /// except SelectSQL uses this name.
        /// </summary>
        private string tablename = ((ConfigurationManager.AppSettings["TriggerTurboProcess"] != null) && (ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1")) ? "P_HTRX_TRAX" : "P_HTRX";
        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public _P_DTRXDE()
        {
            // Adds all 34 keys with null values. Dictionary.Add throws on a duplicate key, so each
            // column appears once. Either InitializeParam or the amount setters must run before
            // Save, because the command builders call ToString on the amount entries and a null
            // entry fails there.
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
            this.param.Add(GetParamSyntax() + "CPFREFERENCE", null);
            this.param.Add(GetParamSyntax() + "TRANSTYPE", null);
            this.param.Add(GetParamSyntax() + "CPFTYPE", null);
            this.param.Add(GetParamSyntax() + "EXCHANGE_RATE", null);
            this.param.Add(GetParamSyntax() + "FCURR_CODE", null);
            this.param.Add(GetParamSyntax() + "FAMOUNT_EE", null);
            this.param.Add(GetParamSyntax() + "FAMOUNT_ER", null);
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
            this.param.Add(GetParamSyntax() + "TRIAL_RUN", null);
        }
		
		/// <summary>
		/// Uses the given transaction for every command; the connection then comes from
		/// ActiveConnection.
		/// </summary>
		public _P_DTRXDE(IDbTransaction transaction) : this()
		{
			this.transaction = transaction;
        }
        /// <summary>
        /// Takes both values, and GetConnection then returns this connection instead of
        /// ActiveConnection. The transaction should belong to this connection.
        /// </summary>
        public _P_DTRXDE(IDbConnection connection, IDbTransaction transaction) : this()
        {
            this.transaction = transaction;
            this.connection = connection;
        }
        /// <summary>
        /// Initializes all the parameters to their default values.
        /// </summary>
        public virtual void InitializeParam()
        {
            // Resets each entry to an empty string or an int 0. A numeric entry holds an int until
            // a double setter overwrites it, and ToString gives "0" either way. Save calls this
            // after a successful update, so ID returns to 0 and must be set again before saving
            // another update or delete.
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
            param[GetParamSyntax() + "TRIAL_RUN"] = ""; //S/T
        }

        /// <summary>
        /// Appends a blank row in the Added state and makes it current, so the setters called next
        /// write into that row. The first call, made when there is no table yet, loads the schema
        /// with SelectSQL; later calls reuse the existing table, which may come from a load.
        /// </summary>
        public virtual void AddNew()
        {
            if (dataSet.Tables.Count == 0)
            {
                IDbCommand dbCommand = this.GetCommand();
                dbCommand.Connection = this.GetConnection();
                dbCommand.CommandType = CommandType.Text;
                dbCommand.Transaction = GetTransaction();
                dbCommand.CommandText = this.SelectSQL;

                this.dataAdapter = GetAdapter();
                this.dataAdapter.SelectCommand = dbCommand;
                this.dataAdapter.Fill(dataSet);
            }
            // NewRow gives a row with the table's columns that is not yet attached. Rows.Add
            // attaches it in the Added state, which Save treats as an insert.
            this.currentRow = dataSet.Tables[0].NewRow();
            dataSet.Tables[0].Rows.Add(this.currentRow);
        }
        /// <summary>
        /// Builds the select column list shared by most loads. Some names are passed to
        /// myDBConnect.DoEncryptDecrypt with true, and the returned text takes the place of the
        /// bracketed name; the rest stay bracketed names. The \r\n pieces are only whitespace
        /// inside the SQL. BATCH_GROUP, SECTION and DIVISION have no property here, but they are
        /// still in the filled table and can be reached through GetDataSet.
        /// </summary>
        protected string GetPHTRXQuery()
        {
            string query = "[ID],[PERIOD] ,[CYCLE] ,[EMPCODE],[NO],[PAYCODE]," + myDBConnect.DoEncryptDecrypt("AMT_EE", true) + "," +
                        myDBConnect.DoEncryptDecrypt("AMT_ER", true) + ",[DEPARTMENT] ,[COSTCENTER],[CATEGORY],[COMPANY] \r\n " +
                        ",[TRANSTYPE] ,[CPFREFERENCE],[CPFTYPE],[CURR_CODE],[FAMOUNT]," + myDBConnect.DoEncryptDecrypt("RATE", true) + ",[FREQUENCY],[OT_TYPE]," +
                        "[DESCR],[DAY],[HOUR]," + myDBConnect.DoEncryptDecrypt("HOURLYRATE", true) + "\r\n ," + myDBConnect.DoEncryptDecrypt("DAILYRATE", true) + "," +
                        myDBConnect.DoEncryptDecrypt("DAILYAMT", true) + "," + myDBConnect.DoEncryptDecrypt("HOURLYAMT", true) + ",[SCURR_CODE],[FCURR_CODE],[EXCHANGE_RATE]," +
                        myDBConnect.DoEncryptDecrypt("FAMOUNT_EE", true) + ",[FAMOUNT_ER]," + myDBConnect.DoEncryptDecrypt("CV_AMT_EE", true) + "," + myDBConnect.DoEncryptDecrypt("CV_AMT_ER", true) + "\r\n " +
                        ",[BASE_EXCHANGE_RATE],[FACTOR],[BATCH_GROUP],[TRIAL_RUN],[SPLIT_AMT],[SECTION],[DIVISION],[CLASSIFICATION_CODE]";
            return query;
        }

        /// <summary>
        /// Loads a record from the database into this object.
        /// </summary>
        /// <returns>
        ///	Load a record from table
        /// </returns>
        public virtual bool LoadAll(char TRIAL)
        {
            // Loads every deduction row of one kind. TRIAL 'T' gives the trial rows, and any other
            // char, for example 'S', gives rows whose TRIAL_RUN is anything else or NULL. Unlike
            // the LoadByKey methods, it ends with Rewind, so MoveNext can walk the rows right
            // away.
            bool returnValue = false;

            IDbDataAdapter dbAdapter;
            if (TRIAL == 'T')
                dbAdapter = GetAdapter("SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE TRANSTYPE = 'DEDUCT' AND TRIAL_RUN ='T';", this.GetConnectString);
            else
                dbAdapter = GetAdapter("SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE TRANSTYPE = 'DEDUCT' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);", this.GetConnectString);
            // The adapter is built from the SQL text and GetConnectString. Its command's
            // transaction and connection are then set from GetTransaction and GetConnection, so
            // the query runs on this object's connection.
            dbAdapter.SelectCommand.Transaction = GetTransaction();
            dbAdapter.SelectCommand.Connection = this.GetConnection();
            dbAdapter.Fill(dataSet);
            // Rows[0] is the first row of the table. Fill does not empty the table, so this can be
            // a row left from an earlier load.
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                returnValue = true;
            }

            // Rewind sets currentRow again from the first visible row and prepares the enumerator.
            // If every row is Deleted, currentRow becomes null even though returnValue is already
            // true.
            Rewind();

            return returnValue;
        }

        /// <summary>
        /// Looks up rows by ID within the trial or non-trial set. Unlike the other lookups it does
        /// not filter on TRANSTYPE, so it can load a row of any type.
        /// </summary>
        public virtual bool LoadByKey(int ID, char TRIAL)
        {
            bool returnValue = false;

            Dictionary<string, object> paramByKey = new Dictionary<string, object>();
            paramByKey.Add(GetParamSyntax() + "ID", ID);
            // CreateParameters turns the one-entry dictionary into a command that carries the ID
            // parameter. The placeholder in the SQL uses the same GetParamSyntax() prefix, so the
            // two names match.
            IDbCommand dbCommand = this.CreateParameters(paramByKey);
            dbCommand.Connection = this.GetConnection();
            dbCommand.Transaction = GetTransaction();
            dbCommand.CommandType = CommandType.Text;

            if (TRIAL == 'T')
                dbCommand.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE ID = " + GetParamSyntax() + "ID AND TRIAL_RUN='T';";
            else
                dbCommand.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE ID = " + GetParamSyntax() + "ID AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";

            // A fresh adapter replaces the stored one. currentRow is set, but the enumerator is
            // not, so call Rewind before MoveNext.
            this.dataAdapter = GetAdapter();
            this.dataAdapter.SelectCommand = dbCommand;
            this.dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                returnValue = true;
            }

            return returnValue;
        }

        /// <summary>
        /// Loads a record from the database into this object.
        /// </summary>
        /// <returns>
        ///	Load a record from table
        /// </returns>
        public virtual bool LoadByKey(string EMPCODE, string PERIOD, char TRIAL)
        {
            // Finds one employee's deductions for a period across every cycle. Several rows can
            // match, and currentRow goes to the first row of the table.
            bool returnValue = false;

            Dictionary<string, object> paramByKey = new Dictionary<string, object>();
            paramByKey.Add(GetParamSyntax() + "PERIOD", PERIOD);
            paramByKey.Add(GetParamSyntax() + "EMPCODE", EMPCODE);
            IDbCommand dbCommand = CreateParameters(paramByKey);
            dbCommand.Connection = GetConnection();
            dbCommand.Transaction = GetTransaction();
            dbCommand.CommandType = CommandType.Text;

            if (TRIAL == 'T')
                dbCommand.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE = 'DEDUCT' AND TRIAL_RUN='T';";
            else
                dbCommand.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE = 'DEDUCT' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = dbCommand;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                returnValue = true;
            }

            return returnValue;
        }


        /// <summary>
        /// Returns one employee's deductions for a period and cycle. The LEFT JOIN on PAYCODE =
        /// ALLOW_CODE keeps rows that have no allowance, adds no columns to the select list, and
        /// gives one result row for each matching ALLOWNCE row. The filter columns carry the
        /// tablename prefix because both tables are in the FROM clause.
        /// </summary>
        public virtual bool LoadByKey(string PERIOD, string CYCLE, string EMPCODE, char TRIAL)
        {
            bool returnValue = false;

            Dictionary<string, object> paramByKey = new Dictionary<string, object>();
            paramByKey.Add(GetParamSyntax() + "PERIOD", PERIOD);
            paramByKey.Add(GetParamSyntax() + "CYCLE", CYCLE);
            paramByKey.Add(GetParamSyntax() + "EMPCODE", EMPCODE);
            IDbCommand dbCommand = CreateParameters(paramByKey);
            dbCommand.Connection = GetConnection();
            dbCommand.Transaction = GetTransaction();
            dbCommand.CommandType = CommandType.Text;

            if (TRIAL == 'T')
                dbCommand.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " LEFT JOIN ALLOWNCE ON (" + tablename + ".PAYCODE = ALLOWNCE.ALLOW_CODE) WHERE " + tablename + ".PERIOD = " + GetParamSyntax() + "PERIOD AND " + tablename + ".CYCLE = " + GetParamSyntax() + "CYCLE AND " + tablename + ".EMPCODE = " + GetParamSyntax() + "EMPCODE AND " + tablename + ".TRANSTYPE = 'DEDUCT' AND TRIAL_RUN='T';";
            else
                dbCommand.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " LEFT JOIN ALLOWNCE ON (" + tablename + ".PAYCODE = ALLOWNCE.ALLOW_CODE) WHERE " + tablename + ".PERIOD = " + GetParamSyntax() + "PERIOD AND " + tablename + ".CYCLE = " + GetParamSyntax() + "CYCLE AND " + tablename + ".EMPCODE = " + GetParamSyntax() + "EMPCODE AND " + tablename + ".TRANSTYPE = 'DEDUCT' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = dbCommand;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                returnValue = true;
            }
            // The command has already run, so clearing the dictionary only empties this local
            // copy.
            paramByKey.Clear();
            return returnValue;
        }
        /// <summary>
        /// Loads a record from the database into this object.
        /// </summary>
        /// <returns>
        ///	Load a record from table
        /// </returns>
        public virtual bool LoadByKey(string PERIOD, string CYCLE, string EMPCODE, string PAYCODE, char TRIAL)
        {
            // Narrows the lookup to one pay code within a period, cycle and employee. Rows that
            // differ only in NO all match: for example, PAYCODE "D01" stored with NO 1 and NO 2
            // returns two rows. The next overload adds NO to the key.
            bool returnValue = false;
           
            Dictionary<string, object> paramByKey = new Dictionary<string, object>();
            paramByKey.Add(GetParamSyntax() + "PERIOD", PERIOD);
            paramByKey.Add(GetParamSyntax() + "CYCLE", CYCLE);
            paramByKey.Add(GetParamSyntax() + "EMPCODE", EMPCODE);
            paramByKey.Add(GetParamSyntax() + "PAYCODE", PAYCODE);
            IDbCommand dbCommand = CreateParameters(paramByKey);
            dbCommand.Connection = GetConnection();
            dbCommand.Transaction = GetTransaction();
            dbCommand.CommandType = CommandType.Text;

            if (TRIAL == 'T')
                dbCommand.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND TRANSTYPE='DEDUCT' AND TRIAL_RUN='T';";
            else
                dbCommand.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND TRANSTYPE='DEDUCT' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = dbCommand;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                returnValue = true;
            }
            paramByKey.Clear();
            return returnValue;
        }
        /// <summary>
        /// Loads a record from the database into this object.
        /// </summary>
        /// <returns>
        ///	Load a record from table
        /// </returns>
        public virtual bool LoadByKey(string PERIOD, string CYCLE, string EMPCODE, string PAYCODE, int NO, char TRIAL)
        {
            // Adds NO to the key so that one occurrence of a pay code is chosen. NO is bound as
            // the int passed in.
            bool returnValue = false;
            
            Dictionary<string, object> paramByKey = new Dictionary<string, object>();
            paramByKey.Add(GetParamSyntax() + "PERIOD", PERIOD);
            paramByKey.Add(GetParamSyntax() + "CYCLE", CYCLE);
            paramByKey.Add(GetParamSyntax() + "EMPCODE", EMPCODE);
            paramByKey.Add(GetParamSyntax() + "PAYCODE", PAYCODE);
            paramByKey.Add(GetParamSyntax() + "NO", NO);
            IDbCommand dbCommand = CreateParameters(paramByKey);
            dbCommand.Connection = GetConnection();
            dbCommand.Transaction = GetTransaction();
            dbCommand.CommandType = CommandType.Text;

            if (TRIAL == 'T')
                dbCommand.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND NO = " + GetParamSyntax() + "NO AND TRANSTYPE='DEDUCT' AND TRIAL_RUN ='T';";
            else
                dbCommand.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND NO = " + GetParamSyntax() + "NO AND TRANSTYPE='DEDUCT' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = dbCommand;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                returnValue = true;
            }
            paramByKey.Clear();
            return returnValue;
        }
        /// <summary>
        /// Loads a record from the database into this object.
        /// </summary>
        /// <returns>
        ///	Load a record from table
        /// </returns>
        public virtual bool LoadByPayLoad(string EMPCODE, string PERIOD, string CYCLE, char TRIAL)
        {
            // Fills only ID, PAYCODE, DESCR, AMT_EE and TYPE, ordered by OT_TYPE and then PAYCODE.
            // TYPE is the ALLOWNCE.IS_FUND value for the row's PAYCODE, or NULL when there is
            // none; as a scalar subquery, it fails if ALLOW_CODE matches more than one row.
            // Properties for columns that are not selected return their defaults unless the
            // DataSet already held a table with those columns.
            bool returnValue = false;

            Dictionary<string, object> paramByKey = new Dictionary<string, object>();
            paramByKey.Add(GetParamSyntax() + "EMPCODE", EMPCODE);
            paramByKey.Add(GetParamSyntax() + "PERIOD", PERIOD);
            paramByKey.Add(GetParamSyntax() + "CYCLE", CYCLE);
            IDbCommand dbCommand = CreateParameters(paramByKey);
            dbCommand.Connection = GetConnection();
            dbCommand.Transaction = GetTransaction();
            dbCommand.CommandType = CommandType.Text;

            if (TRIAL == 'T')
                dbCommand.CommandText = "SELECT H.ID, H.PAYCODE, H.DESCR, H.AMT_EE, (SELECT A.IS_FUND FROM ALLOWNCE A WHERE A.ALLOW_CODE = H.PAYCODE) AS TYPE FROM " + tablename + " H WHERE H.PERIOD = " + GetParamSyntax() + "PERIOD AND H.EMPCODE = " + GetParamSyntax() + "EMPCODE AND H.CYCLE = " + GetParamSyntax() + "CYCLE AND H.TRANSTYPE='DEDUCT' AND TRIAL_RUN = 'T' ORDER BY H.OT_TYPE, H.PAYCODE;";
            else
                dbCommand.CommandText = "SELECT H.ID, H.PAYCODE, H.DESCR, H.AMT_EE, (SELECT A.IS_FUND FROM ALLOWNCE A WHERE A.ALLOW_CODE = H.PAYCODE) AS TYPE FROM " + tablename + " H WHERE H.PERIOD = " + GetParamSyntax() + "PERIOD AND H.EMPCODE = " + GetParamSyntax() + "EMPCODE AND H.CYCLE = " + GetParamSyntax() + "CYCLE AND H.TRANSTYPE='DEDUCT' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL) ORDER BY H.OT_TYPE, H.PAYCODE;";
            
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = dbCommand;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                returnValue = true;
            }
            paramByKey.Clear();
            return returnValue;
        }
        /// <summary>
        /// Loads a record from the database into this object.
        /// </summary>
        /// <returns>
        ///	Load a record from table
        /// </returns>
        public virtual bool LoadPayRecord(string PERIOD, string CYCLE, string EMPCODE, char TRIAL)
        {
            // Loads the employee's WAGES row with PAYCODE 'BASIC', then the deductions ordered by
            // ID, into the same table with two Fill calls on one command whose CommandText changes
            // between them. Example, on an empty DataSet: one BASIC row and three deductions give
            // four rows, and currentRow is the BASIC row because it was filled first.
            bool returnValue = false;

            Dictionary<string, object> paramByKey = new Dictionary<string, object>();
            paramByKey.Add(GetParamSyntax() + "PERIOD", PERIOD);
            paramByKey.Add(GetParamSyntax() + "CYCLE", CYCLE);
            paramByKey.Add(GetParamSyntax() + "EMPCODE", EMPCODE);
            IDbCommand dbCommand = CreateParameters(paramByKey);
            dbCommand.Connection = GetConnection();
            dbCommand.Transaction = GetTransaction();
            dbCommand.CommandType = CommandType.Text;
            // The adapter is taken before the text is set; it reads SelectCommand only when Fill
            // runs.
            dataAdapter = GetAdapter();
            if (TRIAL == 'T')
                dbCommand.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='BASIC' AND TRIAL_RUN='T';";
            else
                dbCommand.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='BASIC' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";

            dataAdapter.SelectCommand = dbCommand;
            dataAdapter.Fill(dataSet);
            // The parameters stay on the command, so the second query reuses the same PERIOD,
            // CYCLE and EMPCODE.
            if (TRIAL == 'T')
                dbCommand.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE='DEDUCT' AND TRIAL_RUN ='T' ORDER BY ID;";
            else
                dbCommand.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE='DEDUCT' AND (TRIAL_RUN <>'T' OR TRIAL_RUN IS NULL) ORDER BY ID;";
            dataAdapter.SelectCommand = dbCommand;
            dataAdapter.Fill(dataSet);
            // True if either query found a row. With no BASIC row, currentRow is the deduction
            // with the lowest ID.
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                returnValue = true;
            }
            paramByKey.Clear();
            return returnValue;
        }

        /// <summary>
        /// Saves all changes made to the dataset and updates the data source.
        /// </summary>
        public virtual void Save()
        {
            // Writes back the pending changes of the first table. It first scans the row states so
            // that it builds only the commands needed: Added rows need an insert, Modified rows an
            // update and Deleted rows a delete, while Unchanged rows need none. If no table
            // exists, Tables[0] throws and the catch below wraps the error.
            bool hasNew = false, hasUpdate = false, hasDelete = false;
            try
            {
                if (dataSet.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow row in dataSet.Tables[0].Rows)
                    {
                        switch (row.RowState)
                        {
                            case DataRowState.Added:
                                hasNew = true;
                                break;
                            case DataRowState.Modified:
                                hasUpdate = true;
                                break;
                            case DataRowState.Deleted:
                                hasDelete = true;
                                break;
                        }
                    }
                }

                // A fresh adapter keeps commands from an earlier Save from being reused. Every
                // command built below takes its values from param as it is now, so the needed
                // setters, and ID for an update or delete, must be called first.
                dataAdapter = GetAdapter();
                if (hasNew)
                {
                    dataAdapter.InsertCommand = CreateInsertCommand(param);
                    dataAdapter.InsertCommand.Connection = this.GetConnection();
                    dataAdapter.InsertCommand.Transaction = GetTransaction();
                }

                if (hasUpdate)
                {
                    dataAdapter.UpdateCommand = CreateUpdateCommand(param);
                    dataAdapter.UpdateCommand.Connection = this.GetConnection();
                    dataAdapter.UpdateCommand.Transaction = GetTransaction();
                }

                if (hasDelete)
                {
                    dataAdapter.DeleteCommand = CreateDeleteCommand(param);
                    dataAdapter.DeleteCommand.Connection = this.GetConnection();
                    dataAdapter.DeleteCommand.Transaction = GetTransaction();
                }
                // Update runs the matching command for each changed row. When it succeeds, the
                // adapter accepts the changes, so the rows become Unchanged and a second Save
                // writes nothing.
                dataAdapter.Update(dataSet);
                // Runs only after Update succeeds; if Update fails, param keeps its values.
                InitializeParam();
            }
            catch (Exception ex)
            {
                // Replaces the original exception with a plain Exception whose message holds the
                // original message text.
                throw new Exception("Error found with details: \n\t" + ex.Message);
            }
        }

        /// <summary>
        /// Returns the connection given to the constructor if there is one, and ActiveConnection
        /// otherwise. Every command in this class is bound to the result.
        /// </summary>
        public IDbConnection GetConnection()
        {
            if (connection != null)
                return this.connection;
            else
                return this.ActiveConnection;

        }
        /// <summary>
        /// Returns the constructor's transaction, or null when none was given.
        /// </summary>
        public IDbTransaction GetTransaction()
        {
            return this.transaction;
        }

        /// <summary>
        /// Deletes the current row
        /// </summary>
        public virtual void DeleteCurrentRow()
        {
            // Calling Delete on a row added since the last Save removes it from the table at once,
            // so Save issues nothing for it. On a loaded row, Delete only marks it Deleted, and
            // Save then runs the delete command. Getters on a Deleted row return defaults, because
            // reading such a row throws and the catch handles it.
            if (this.currentRow != null)
            {
                this.currentRow.Delete();
            }
        }
        /// <summary>
        /// Reports the state of currentRow, or Detached when there is none. Tables[0] must exist,
        /// which is true once a load or AddNew has run.
        /// </summary>
        public DataRowState RowState()
        {
            if ((dataSet.Tables[0] != null) && (this.currentRow != null))
            {
                return this.currentRow.RowState;
            }
            else
            {
                return DataRowState.Detached;
            }
        }

        /// <summary>
        /// Counts the rows in the DefaultView, which leaves out Deleted rows by default, so the
        /// count can be lower than Rows.Count. It is 0 when no table exists yet. Example: three
        /// loaded rows, one of them deleted with DeleteCurrentRow, give 2.
        /// </summary>
        public int RowCount
        {
            get {
                int rowCount = 0;
                if ((dataSet.Tables.Count > 0) && (dataSet.Tables[0] != null))
                {
                    rowCount = dataSet.Tables[0].DefaultView.Count;
                }
                return rowCount;
            }
        }

        /// <summary>
        /// Starts at the first visible row and makes it current. If there are no visible rows,
        /// currentRow and the enumerator stay null and MoveNext returns false. Tables[0] must
        /// already exist. Because the view skips Deleted rows, walking with Rewind and MoveNext
        /// never stops on one.
        /// </summary>
        public void Rewind()
        {
            this.currentRow = null;
            this.enumerator = null;
            if (dataSet.Tables[0] != null)
            {
                if (dataSet.Tables[0].DefaultView.Count > 0)
                {
                    this.enumerator = ((IEnumerable)this.dataSet.Tables[0].DefaultView).GetEnumerator();
                    // This first MoveNext puts the enumerator on row one. After Rewind, the caller
                    // reads the first row and then calls MoveNext to reach the second.
                    this.enumerator.MoveNext();
                    var rowView = this.enumerator.Current as DataRowView;
                    this.currentRow = rowView.Row;
                }
            }
        }

        /// <summary>
        /// Moves to the next visible row and makes it current. When the enumerator is null or
        /// already past the end, it returns false and currentRow stays on the last row reached.
        /// Typical loop: call Rewind, read, then read again each time MoveNext returns true.
        /// </summary>
        public bool MoveNext()
        {
            bool returnValue = false;
            if ((this.enumerator != null) && (this.enumerator.MoveNext()))
            {
                var rowView = this.enumerator.Current as DataRowView;
                this.currentRow = rowView.Row;
                returnValue = true;
            }
            return returnValue;
        }

        /// <summary>
        /// DataSet.Clear removes the rows from every table but keeps the tables and columns, so
        /// AddNew reuses the schema afterwards. Removed rows are not marked Deleted, so a later
        /// Save does not delete them from the database. Returns true only when the first table
        /// exists and is now empty. currentRow and the enumerator are not reset, so Rewind or a
        /// load must follow before rows are read.
        /// </summary>
        public bool ClearDataSet()
        {
            bool result = false;
            this.dataSet.Clear();

            if ((this.dataSet.Tables.Count > 0) && (this.dataSet.Tables[0] != null) && (this.dataSet.Tables[0].Rows.Count == 0))
                result = true;
            return result;

        }

        /// <summary>
        /// Returns the same DataSet this object uses. Rows added, changed or deleted through it are
        /// picked up by the next Save's row-state scan.
        /// </summary>
        public System.Data.DataSet GetDataSet
        {
            get
            {
                return dataSet;
            }
        }
	#region Method
        /// <summary>
        /// Generates the insert command.
        /// </summary>
        protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
        {
            // Builds the insert for Save. ID is not in the column list and TRANSTYPE is the
            // literal 'DEDUCT', so the ID and TRANSTYPE entries of param are not used. The amount
            // columns, from AMT_EE through CV_AMT_ER, are not bound parameters: the ToString of
            // each value is passed to DoEncryptDecrypt with false, and the returned text goes
            // straight into the SQL. Example: AMT_EE set to 12.5 passes "12.5". The other columns
            // are placeholders bound by CreateParameters.
            IDbCommand dbCommand = CreateParameters(param);
            dbCommand.CommandType = CommandType.Text;

            dbCommand.CommandText = "INSERT INTO " + tablename + "(PERIOD, CYCLE, EMPCODE, NO, PAYCODE, SCURR_CODE, AMT_EE, AMT_ER, DEPARTMENT, COSTCENTER, CATEGORY, COMPANY, TRANSTYPE, CPFREFERENCE, CPFTYPE, FCURR_CODE, EXCHANGE_RATE, FAMOUNT_EE, FAMOUNT_ER, RATE, FREQUENCY, FACTOR, OT_TYPE, DESCR, DAY, HOUR, HOURLYRATE, DAILYRATE, DAILYAMT, HOURLYAMT, CV_AMT_EE, CV_AMT_ER, TRIAL_RUN) VALUES (" + GetParamSyntax() + "PERIOD, " + GetParamSyntax() + "CYCLE, " + GetParamSyntax() + "EMPCODE, " + GetParamSyntax() + "NO, " + GetParamSyntax() + "PAYCODE, " + GetParamSyntax() + "SCURR_CODE, " + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(),false) + "," + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "AMT_ER"].ToString(),false) + "," + GetParamSyntax() + "DEPARTMENT, " + GetParamSyntax() + "COSTCENTER, " + GetParamSyntax() + "CATEGORY, " + GetParamSyntax() + "COMPANY, 'DEDUCT', " + GetParamSyntax() + "CPFREFERENCE, " + GetParamSyntax()+"CPFTYPE, " + GetParamSyntax() + "FCURR_CODE, " + GetParamSyntax() + "EXCHANGE_RATE, " + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_EE"].ToString(), false) + "," + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_ER"].ToString(), false) + "," + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(), false) + "," + GetParamSyntax() + "FREQUENCY, " + GetParamSyntax() + "FACTOR, " + GetParamSyntax() + "OT_TYPE, " + GetParamSyntax() + "DESCR, " + GetParamSyntax() + "DAY, " + GetParamSyntax() + "HOUR, " + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "HOURLYRATE"].ToString(), false) + "," + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "DAILYRATE"].ToString(), false) + "," + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "DAILYAMT"].ToString(), false) + "," + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "HOURLYAMT"].ToString(), false) + "," + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_EE"].ToString(), false) + "," + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_ER"].ToString(), false) + "," + GetParamSyntax() + "TRIAL_RUN);";
            return dbCommand;
        }

        /// <summary>
        /// Generates the update command.
        /// </summary>
        protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
        {
            // Builds the update for Save and matches the row by the ID entry of param, which is 0
            // after InitializeParam. AMT_ER and TRANSTYPE are not in the SET list, so their stored
            // values stay as they are. The amount columns are spliced in through DoEncryptDecrypt
            // as in the insert, while EXCHANGE_RATE and the text columns are bound placeholders.
            IDbCommand dbCommand = CreateParameters(param);
            dbCommand.CommandType = CommandType.Text;

            dbCommand.CommandText = "UPDATE " + tablename + " SET PERIOD = " + GetParamSyntax() + "PERIOD, CYCLE=" + GetParamSyntax() + "CYCLE, EMPCODE=" + GetParamSyntax() + "EMPCODE, NO=" + GetParamSyntax() + "NO, PAYCODE = " + GetParamSyntax() + "PAYCODE, SCURR_CODE = " + GetParamSyntax() + "SCURR_CODE, AMT_EE =" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) + ",DEPARTMENT=" + GetParamSyntax() + "DEPARTMENT, COSTCENTER=" + GetParamSyntax() + "COSTCENTER, CATEGORY=" + GetParamSyntax() + "CATEGORY, COMPANY=" + GetParamSyntax() + "COMPANY, CPFREFERENCE=" + GetParamSyntax() + "CPFREFERENCE, CPFTYPE=" + GetParamSyntax() + "CPFTYPE, FCURR_CODE=" + GetParamSyntax() + "FCURR_CODE, EXCHANGE_RATE =" + GetParamSyntax() + "EXCHANGE_RATE,FAMOUNT_EE = " + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_EE"].ToString(), false) + ",FAMOUNT_ER = " + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_ER"].ToString(), false) + ",RATE = " + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(), false) + ",FREQUENCY=" + GetParamSyntax() + "FREQUENCY, FACTOR=" + GetParamSyntax() + "FACTOR, OT_TYPE=" + GetParamSyntax() + "OT_TYPE, DESCR=" + GetParamSyntax() + "DESCR, DAY=" + GetParamSyntax() + "DAY, HOUR=" + GetParamSyntax()+"HOUR,HOURLYRATE = " + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "HOURLYRATE"].ToString(), false) + ",DAILYRATE = " + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "DAILYRATE"].ToString(), false) + ",DAILYAMT = " + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "DAILYAMT"].ToString(), false) + ",HOURLYAMT = " + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "HOURLYAMT"].ToString(), false) + ",CV_AMT_EE =" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_EE"].ToString(), false) + ",CV_AMT_ER =" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_ER"].ToString(), false) + ",TRIAL_RUN=" + GetParamSyntax() + "TRIAL_RUN WHERE ID =" + GetParamSyntax() + "ID";
            return dbCommand;
        }

        /// <summary>
        /// Generates the delete command.
        /// </summary>
        protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
        {
            // Builds the delete for Save. All of param goes to CreateParameters, but the SQL names
            // only ID. If ID is left at 0, the delete matches a stored row whose ID is 0, if there
            // is one.
            IDbCommand dbCommand = CreateParameters(param);
            dbCommand.CommandType = CommandType.Text;

            dbCommand.CommandText = "DELETE FROM " + tablename + " WHERE ID =" + GetParamSyntax() + "ID";
            return dbCommand;
        }
	#endregion

	#region Public Properties

        /// <summary>
        /// Reads the loaded row's ID, or returns 0 when there is no current row or the value is not
        /// an int. The setter writes only to param, where the update and delete commands use it as
        /// the key; the row's own ID column keeps its loaded value.
        /// </summary>
        public virtual int ID
        {
            get {
				try
				{
					return (int) this.currentRow["ID"];
				}
				catch
				{
					return 0;
				}
			}
            set{
				this.param[GetParamSyntax() + "ID"] = value;
			}
        }

        /// <summary>
        /// The getters below follow one pattern: read currentRow, cast the value, and return an
        /// empty string or 0 when anything fails, such as no current row, a DBNull value, a column
        /// missing from the filled table or a value of another type. Example: a DBNull PERIOD
        /// returns "". The setters write into both currentRow and param, and throw when currentRow
        /// is null.
        /// </summary>
        public virtual string PERIOD
        {
            get {
				try
				{
					return (string) this.currentRow["PERIOD"];
				}
				catch
				{
					return "";
				}
			}
            set{
				this.currentRow["PERIOD"] = value;
				this.param[GetParamSyntax() + "PERIOD"] = value;
			}
        }

        /// <summary>
        /// The loads bind CYCLE from their own arguments, never from this property; the setter only
        /// affects what Save writes.
        /// </summary>
        public virtual string CYCLE
        {
            get {
				try
				{
					return (string) this.currentRow["CYCLE"];
				}
				catch
				{
					return "";
				}
			}
            set{
				this.currentRow["CYCLE"] = value;
				this.param[GetParamSyntax() + "CYCLE"] = value;
			}
        }

          ///<summary>
          ///Remarks:	refer employee table
          ///</summary>
        public virtual string EMPCODE
        {
            get {
				try
				{
					return (string) this.currentRow["EMPCODE"];
				}
				catch
				{
					return "";
				}
			}
            // Changing it updates both the row and the value the insert and update commands write.
            set{
				this.currentRow["EMPCODE"] = value;
				this.param[GetParamSyntax() + "EMPCODE"] = value;
			}
        }

        /// <summary>
        /// The cast unboxes, so NO returns 0 unless the filled column holds an int. In the
        /// LoadByKey overload that takes NO, it is part of the key.
        /// </summary>
        public virtual int NO
        {
            get {
				try
				{
					return (int) this.currentRow["NO"];
				}
				catch
				{
					return 0;
				}
			}
            set{
				this.currentRow["NO"] = value;
				this.param[GetParamSyntax() + "NO"] = value;
			}
        }

          ///<summary>
          ///Remarks:	refer table allownce
          ///</summary>
        public virtual string PAYCODE
        {
            // Matched against ALLOWNCE.ALLOW_CODE by the join in one LoadByKey overload and by the
            // TYPE subquery in LoadByPayLoad.
            get {
				try
				{
					return (string) this.currentRow["PAYCODE"];
				}
				catch
				{
					return "";
				}
			}
            set{
				this.currentRow["PAYCODE"] = value;
				this.param[GetParamSyntax() + "PAYCODE"] = value;
			}
        }
        /// <summary>
        /// Sent as a bound parameter by both the insert and the update.
        /// </summary>
        public virtual string SCURR_CODE
        {
            get
            {
                try
                {
                    return (string)this.currentRow["SCURR_CODE"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                this.currentRow["SCURR_CODE"] = value;
                this.param[GetParamSyntax() + "SCURR_CODE"] = value;
            }
        }

        /// <summary>
        /// The double cast unboxes, so the getter returns 0 unless the filled column holds a
        /// double. The value in param reaches the database through DoEncryptDecrypt in both the
        /// insert and the update.
        /// </summary>
        public virtual double AMT_EE
        {
            get {
				try
				{
					return (double) this.currentRow["AMT_EE"];
				}
				catch
				{
					return 0;
				}
			}
            set{
				this.currentRow["AMT_EE"] = value;
				this.param[GetParamSyntax() + "AMT_EE"] = value;
			}
        }

        /// <summary>
        /// The insert writes this value through DoEncryptDecrypt, but the update command has no
        /// AMT_ER column, so a change to a loaded row is not stored by Save.
        /// </summary>
        public virtual double AMT_ER
        {
            get {
				try
				{
					return (double) this.currentRow["AMT_ER"];
				}
				catch
				{
					return 0;
				}
			}
            set{
				this.currentRow["AMT_ER"] = value;
				this.param[GetParamSyntax() + "AMT_ER"] = value;
			}
        }

        /// <summary>
        /// DEPARTMENT, COSTCENTER, CATEGORY and COMPANY are text columns sent as bound parameters
        /// by both the insert and the update.
        /// </summary>
        public virtual string DEPARTMENT
        {
            get {
				try
				{
					return (string) this.currentRow["DEPARTMENT"];
				}
				catch
				{
					return "";
				}
			}
            set{
				this.currentRow["DEPARTMENT"] = value;
				this.param[GetParamSyntax() + "DEPARTMENT"] = value;
			}
        }

        public virtual string COSTCENTER
        {
            get {
				try
				{
					return (string) this.currentRow["COSTCENTER"];
				}
				catch
				{
					return "";
				}
			}
            set{
				this.currentRow["COSTCENTER"] = value;
				this.param[GetParamSyntax() + "COSTCENTER"] = value;
			}
        }

        public virtual string CATEGORY
        {
            get {
				try
				{
					return (string) this.currentRow["CATEGORY"];
				}
				catch
				{
					return "";
				}
			}
            set{
				this.currentRow["CATEGORY"] = value;
				this.param[GetParamSyntax() + "CATEGORY"] = value;
			}
        }
        public virtual string COMPANY
        {
            get
            {
                try
                {
                    return (string)this.currentRow["COMPANY"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                this.currentRow["COMPANY"] = value;
                this.param[GetParamSyntax() + "COMPANY"] = value;
            }
        }
        /// <summary>
        /// Purpose:	EARN/DEDUCT/WAGES
        ///</summary>
        public virtual string TRANSTYPE
        {
            get
            {
                try
                {
                    return (string)this.currentRow["TRANSTYPE"];
                }
                catch
                {
                    return "";
                }
            }
            // The setter changes the row and param, but the insert always writes 'DEDUCT' and the
            // update leaves TRANSTYPE unchanged, so this value is never stored.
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
                try
                {
                    return (string)this.currentRow["CPFREFERENCE"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                // Sent as a bound parameter by both the insert and the update.
                this.currentRow["CPFREFERENCE"] = value;
                this.param[GetParamSyntax() + "CPFREFERENCE"] = value;
            }
        }
        public virtual string CPFTYPE
        {
            get
            {
                try
                {
                    return (string)this.currentRow["CPFTYPE"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                // Sent as a bound parameter by both the insert and the update.
                currentRow["CPFTYPE"] = value;
                param[GetParamSyntax() + "CPFTYPE"] = value;
            }
        }
        public virtual string FCURR_CODE
        {
            get
            {
                try
                {
                    return (string)this.currentRow["FCURR_CODE"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                this.currentRow["FCURR_CODE"] = value;
                this.param[GetParamSyntax() + "FCURR_CODE"] = value;
            }
        }
        /// <summary>
        /// Unlike most other doubles here, this value is a bound placeholder in the insert and
        /// update and does not go through DoEncryptDecrypt.
        /// </summary>
        public virtual double EXCHANGE_RATE
        {
            get
            {
                try
                {
                    return (double)this.currentRow["EXCHANGE_RATE"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["EXCHANGE_RATE"] = value;
                this.param[GetParamSyntax() + "EXCHANGE_RATE"] = value;
            }
        }

        /// <summary>
        /// Sent through DoEncryptDecrypt by both the insert and the update.
        /// </summary>
        public virtual double FAMOUNT_ER
        {
            get
            {
                try
                {
                    return (double)this.currentRow["FAMOUNT_ER"];
                }
                catch
                {
                    return 0;
                }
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
                try
                {
                    return (double)this.currentRow["FAMOUNT_EE"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["FAMOUNT_EE"] = value;
                this.param[GetParamSyntax() + "FAMOUNT_EE"] = value;
            }
        }
        /// <summary>
        /// Exposed as a double, while InitializeParam stores an int 0 in param, so the bound
        /// parameter carries an int until this setter runs.
        /// </summary>
        public virtual double FREQUENCY
        {
            get
            {
                try
                {
                    return (double)this.currentRow["FREQUENCY"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["FREQUENCY"] = value;
                this.param[GetParamSyntax() + "FREQUENCY"] = value;
            }
        }
        /// <summary>
        /// Sent through DoEncryptDecrypt by both the insert and the update.
        /// </summary>
        public virtual double RATE
        {
            get
            {
                try
                {
                    return (double)this.currentRow["RATE"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["RATE"] = value;
                this.param[GetParamSyntax() + "RATE"] = value;
            }
        }
        /// <summary>
        /// A bound placeholder in both the insert and the update; param holds an int 0 after
        /// InitializeParam.
        /// </summary>
        public virtual double FACTOR
        {
            get
            {
                try
                {
                    return (double)this.currentRow["FACTOR"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["FACTOR"] = value;
                this.param[GetParamSyntax() + "FACTOR"] = value;
            }
        }
        /// <summary>
        /// LoadByPayLoad sorts on this column first, ahead of PAYCODE.
        /// </summary>
        public virtual string OT_TYPE
        {
            get
            {
                try
                {
                    return (string)this.currentRow["OT_TYPE"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                this.currentRow["OT_TYPE"] = value;
                this.param[GetParamSyntax() + "OT_TYPE"] = value;
            }
        }
        /// <summary>
        /// One of the few columns LoadByPayLoad fills, so it still reads correctly after that load.
        /// </summary>
        public virtual string DESCR
        {
            get
            {
                try
                {
                    return (string)this.currentRow["DESCR"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                this.currentRow["DESCR"] = value;
                this.param[GetParamSyntax() + "DESCR"] = value;
            }
        }
        /// <summary>
        /// DAY and HOUR are bound placeholders; as with FREQUENCY, param holds an int 0 after
        /// InitializeParam.
        /// </summary>
        public virtual double DAY
        {
            get
            {
                try
                {
                    return (double)this.currentRow["DAY"];
                }
                catch
                {
                    return 0;
                }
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
                try
                {
                    return (double)this.currentRow["HOUR"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["HOUR"] = value;
                this.param[GetParamSyntax() + "HOUR"] = value;
            }
        }
        /// <summary>
        /// This rate and the next three amounts are sent through DoEncryptDecrypt by both the
        /// insert and the update.
        /// </summary>
        public virtual double HOURLYRATE
        {
            get
            {
                try
                {
                    return (double)this.currentRow["HOURLYRATE"];
                }
                catch
                {
                    return 0;
                }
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
                try
                {
                    return (double)this.currentRow["DAILYRATE"];
                }
                catch
                {
                    return 0;
                }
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
                try
                {
                    return (double)this.currentRow["DAILYAMT"];
                }
                catch
                {
                    return 0;
                }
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
                try
                {
                    return (double)this.currentRow["HOURLYAMT"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["HOURLYAMT"] = value;
                this.param[GetParamSyntax() + "HOURLYAMT"] = value;
            }
        }
        /// <summary>
        /// CV_AMT_EE and CV_AMT_ER go through DoEncryptDecrypt in the select list, the insert and
        /// the update alike.
        /// </summary>
        public virtual double CV_AMT_EE
        {
            get
            {
                try
                {
                    return (double)this.currentRow["CV_AMT_EE"];
                }
                catch
                {
                    return 0;
                }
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
                try
                {
                    return (double)this.currentRow["CV_AMT_ER"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["CV_AMT_ER"] = value;
                this.param[GetParamSyntax() + "CV_AMT_ER"] = value;
            }
        }
        /// <summary>
        /// Purpose:	TRIAL RUN = S/T
        ///</summary>
        public virtual string TRIAL_RUN
        {
            get
            {
                try
                {
                    return (string)this.currentRow["TRIAL_RUN"];
                }
                catch
                {
                    return "";
                }
            }
            // The loads treat only "T" as a trial row; any other value, or NULL, matches loads
            // called with a TRIAL char other than 'T'. Example: a row saved with "S" is found by
            // LoadAll('S') but not by LoadAll('T').
            set
            {
                this.currentRow["TRIAL_RUN"] = value;
                this.param[GetParamSyntax() + "TRIAL_RUN"] = value;
            }
        }

	#endregion

	#region Public class definition
        /// <summary>
        /// Encapsulates all the column names of the P_HTRX table.
        /// </summary>
        public class ColumnNames
        {
            /// <summary>
            /// The methods above spell column names as literal strings rather than using these
            /// constants, so changing a constant does not change any SQL.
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
            public const string TRIAL_RUN = "TRIAL_RUN";
        }
        #endregion
    }
}
