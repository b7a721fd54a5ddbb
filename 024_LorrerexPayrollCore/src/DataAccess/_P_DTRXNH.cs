/*
 * Reads and writes rows of a payroll transaction table whose TRANSTYPE is 'NPL_HOUR', keeping them
 * in one DataSet table and exposing the current row through typed properties. A load method fills
 * the DataSet and picks a current row. Rewind and MoveNext walk the rows through the table's
 * DefaultView, while AddNew, the property setters and DeleteCurrentRow change rows in memory. Save
 * then sends those changes through a data adapter, using commands built at that moment from the
 * shared param dictionary that most setters also write. Every command takes its connection and
 * transaction from GetConnection and GetTransaction, so all reads and writes can run inside one
 * caller-supplied transaction.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Collections;
using System.Configuration;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
    /// <summary>
    /// Relies on inherited members GetParamSyntax, GetAdapter, GetCommand, CreateParameters,
    /// DoEncryptDecrypt, ActiveConnection and GetConnectString for the database-specific pieces.
    /// This class supplies only the SQL text, the row cursor and the mapping between properties,
    /// row columns and command values.
    /// </summary>
    public class _P_DTRXNH :  Lorrerex.PayrollCore.Connection.myDBConnect
    {
        /// <summary>
        /// Attached to every command this class builds. It stays null when the parameterless
        /// constructor is used, and commands then run with no transaction set.
        /// </summary>
        public IDbTransaction transaction;
        /// <summary>
        /// Replaced by AddNew, the key-based loads, Save and UpdateDirectSys, so it only holds the
        /// commands of the most recent of those calls. LoadAll uses a local adapter instead and
        /// leaves this field alone.
        /// </summary>
        public IDbDataAdapter dataAdapter;
        /// <summary>
        /// When set by the two-argument constructor, GetConnection returns it in place of the
        /// inherited ActiveConnection.
        /// </summary>
        public IDbConnection connection;
        /// <summary>
        /// Row that the typed properties read and write. It is null before any load or AddNew, and
        /// after Rewind on an empty view. While it is null, getters return their defaults and
        /// setters throw.
        /// </summary>
        private DataRow currentRow = null;
        /// <summary>
        /// Enumerator over the first table's DefaultView, created by Rewind. While it is null,
        /// MoveNext returns false.
        /// </summary>
        private IEnumerator enumerator = null;
        /// <summary>
        /// Schema-only query used by AddNew. The always-false 1=0 condition returns no rows, so
        /// Fill only creates the table's columns. It names P_HTRX with SELECT * and does not follow
        /// tablename.
        /// </summary>
        private String SelectSQL = "SELECT * FROM P_HTRX WHERE TRANSTYPE = 'NPL_HOUR' AND 1=0";
        /// <summary>
        /// Holds the single table at index 0 that every load fills. Fill adds rows to an existing
        /// table, so rows from earlier loads stay until ClearDataSet runs.
        /// </summary>
        protected DataSet dataSet = new System.Data.DataSet();
        /// <summary>
        /// Values for the insert, update and delete commands, keyed by the GetParamSyntax prefix
        /// plus the column name. Property setters write here and Save reads from here, so the
        /// dictionary carries state from the setters to the next Save.
        /// </summary>
        public Dictionary<string, object> param = new Dictionary<string, object>();
        /// <summary>
        /// Target table, chosen once per instance. Only when the TriggerTurboProcess app setting is
        /// exactly "1" does it become P_HTRX_TRAX; a missing setting or any other value gives
        /// P_HTRX. The five-argument LoadByKey overwrites it for every later call on the instance.
        /// </summary>
        string tablename =  Convert.ToString(ConfigurationManager.AppSettings["TriggerTurboProcess"]) != null && Convert.ToString(ConfigurationManager.AppSettings["TriggerTurboProcess"]) == "1"? "P_HTRX_TRAX" : "P_HTRX";

        /// <summary>
        /// Registers every key that the command builders and setters look up, each with a null
        /// value. Dictionary.Add throws on a duplicate key, so each name may be added only once
        /// here.
        /// </summary>
        public _P_DTRXNH()
        {
            // The key is the GetParamSyntax prefix followed by the column name. It has to match
            // the placeholder text that the SQL builders write, for example the prefix plus ID in
            // each WHERE ID clause.
            param.Add(GetParamSyntax() + "ID", null);
            param.Add(GetParamSyntax() + "PERIOD", null);
            param.Add(GetParamSyntax() + "CYCLE", null);
            param.Add(GetParamSyntax() + "EMPCODE", null);
            param.Add(GetParamSyntax() + "NO", null);
            param.Add(GetParamSyntax() + "PAYCODE", null);
            param.Add(GetParamSyntax() + "SCURR_CODE", null);
            // These null values stay until a setter or InitializeParam replaces them. The command
            // builders call ToString on the amount and rate entries, which throws on null. For
            // example, an AMT_EE that was never set makes Save fail.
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
            param.Add(GetParamSyntax() + "BATCH_GROUP",null);
            param.Add(GetParamSyntax() + "TRIAL_RUN",null);
        }
        /// <summary>
        /// Chains to the parameterless constructor so the param keys exist first, then keeps the
        /// transaction for all commands. The connection still comes from ActiveConnection.
        /// </summary>
        public _P_DTRXNH(IDbTransaction transaction)
            : this()
        {
            this.transaction = transaction;
        }
        /// <summary>
        /// With both values supplied, GetConnection returns this connection instead of
        /// ActiveConnection, and every command joins the given transaction.
        /// </summary>
        public _P_DTRXNH(IDbConnection connection, IDbTransaction transaction)
            : this()
        {
            this.transaction = transaction;
            this.connection = connection;
        }

        /// <summary>
        /// Builds the select list shared by every load query. Bracketed names are used as they
        /// stand, while the amount and rate columns are replaced by the text DoEncryptDecrypt
        /// returns for the column name with true as its second argument. The list also includes
        /// columns such as BASE_EXCHANGE_RATE, SPLIT_AMT, SECTION, DIVISION and
        /// CLASSIFICATION_CODE, which have no property here; callers reach them only through
        /// GetDataSet.
        /// </summary>
        protected string GetPHTRXQuery()
        {
            // The embedded \r\n pieces only add line breaks to the SQL text. The commas around
            // each DoEncryptDecrypt call are what keep the list valid, so edits must keep exactly
            // one comma between entries.
            string pSQL = "[ID],[PERIOD] ,[CYCLE] ,[EMPCODE],[NO],[PAYCODE]," + DoEncryptDecrypt("AMT_EE", true) + "," + DoEncryptDecrypt("AMT_ER", true) + ",[DEPARTMENT] ,[COSTCENTER],[CATEGORY],[COMPANY] " +
 "\r\n ,[TRANSTYPE] ,[CPFREFERENCE],[CPFTYPE],[CURR_CODE],[FAMOUNT]," + DoEncryptDecrypt("RATE", true) + ",[FREQUENCY],[OT_TYPE],[DESCR],[DAY],[HOUR]," +
DoEncryptDecrypt("HOURLYRATE", true) + "\r\n ," + DoEncryptDecrypt("DAILYRATE", true) + "," + DoEncryptDecrypt("DAILYAMT", true) + "," + DoEncryptDecrypt("HOURLYAMT", true) + ",[SCURR_CODE],[FCURR_CODE],[EXCHANGE_RATE]," + DoEncryptDecrypt("FAMOUNT_EE", true) + ",[FAMOUNT_ER]," + DoEncryptDecrypt("CV_AMT_EE", true) + "," + DoEncryptDecrypt("CV_AMT_ER", true) + "\r\n " +
 ",[BASE_EXCHANGE_RATE],[FACTOR],[BATCH_GROUP],[TRIAL_RUN],[SPLIT_AMT],[SECTION],[DIVISION],[CLASSIFICATION_CODE]";

            return pSQL;
        }
        //Initialize All Parameters
        public virtual void InitializeParam()
        {
            // Resets the shared command values to typed defaults: 0 for numeric columns and an
            // empty string for text columns. Assigning through the indexer adds any missing key,
            // so this also rebuilds the dictionary after UpdateDirectSys has cleared it. Save
            // calls it after a successful update. Calling it before filling a new row means no
            // entry is null when the builders call ToString.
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
        //Property to AddNew record to dataset
        public virtual void AddNew()
        {
            // Only the first call on a DataSet with no table runs the schema query. Later calls
            // reuse the table that a load or an earlier AddNew created, so the new row has that
            // table's columns.
            if (dataSet.Tables.Count == 0)
            {
                IDbCommand selectCmd = GetCommand();
                // The schema query uses the instance's connection and transaction, so it can run
                // inside the caller's open transaction.
                selectCmd.Connection = GetConnection();
                selectCmd.CommandType = CommandType.Text;
                selectCmd.Transaction = GetTransaction();
                selectCmd.CommandText = this.SelectSQL;
                this.dataAdapter = GetAdapter();
                this.dataAdapter.SelectCommand = selectCmd;
                // Fill on an empty DataSet creates table 0 with the columns of SELECT * FROM
                // P_HTRX and, because of 1=0, no rows.
                this.dataAdapter.Fill(this.dataSet);
            }

            // NewRow gives a row with the table's columns but no values yet, so getters return
            // their defaults until each property is set.
            currentRow = this.dataSet.Tables[0].NewRow();

            // Adding the row marks it Added, which is what makes Save build an insert command.
            // currentRow now points at it, so the following property setters fill this row.
            this.dataSet.Tables[0].Rows.Add(currentRow);
        }

        public virtual bool LoadAll(char TRIAL)
        {
            // Loads every 'NPL_HOUR' row of tablename for one trial mode, then positions on the
            // first row of the view. It returns true when the first table holds at least one row,
            // and that count includes rows left from earlier loads.
            bool retValue = false;
            IDbDataAdapter adapter;
            // TRIAL 'T' selects rows whose TRIAL_RUN is 'T'. Any other character, for example 'N',
            // selects rows whose TRIAL_RUN is not 'T' or is NULL, so the two modes split the table
            // with no overlap.
            if (TRIAL == 'T')
                adapter = GetAdapter("SELECT " + this.GetPHTRXQuery() + " FROM " + this.tablename + " WHERE TRANSTYPE = 'NPL_HOUR' AND TRIAL_RUN ='T';", GetConnectString);
            else
                adapter = GetAdapter("SELECT " + this.GetPHTRXQuery() + " FROM " + this.tablename + " WHERE TRANSTYPE = 'NPL_HOUR' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);", GetConnectString);
            // GetAdapter received only a connect string, so the connection and transaction are set
            // here to make the select join the caller's transaction.
            adapter.SelectCommand.Transaction = this.GetTransaction();
            adapter.SelectCommand.Connection = this.GetConnection();
            adapter.Fill(this.dataSet);

            if (this.dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = this.dataSet.Tables[0].Rows[0];
                retValue = true;
            }
            // Rewind replaces the currentRow set above with the first row of DefaultView and
            // prepares the enumerator. Without this call, MoveNext would return false.
            this.Rewind();
            return retValue;
        }

        //Load by provided key
        public virtual bool LoadByKey(int ID, char TRIAL)
        {
            // Loads the row with the given ID under the same trial rule as LoadAll. Unlike the
            // other loads, this query does not filter on TRANSTYPE. The local param hides the
            // shared field, so the command values kept for Save are untouched.
            bool retValue = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "ID", ID);
            IDbCommand command = CreateParameters(param);
            command.Connection = this.GetConnection();
            command.Transaction = this.GetTransaction();
            command.CommandType = CommandType.Text;
            if (TRIAL == 'T')
                command.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + this.tablename + " WHERE ID = " + this.GetParamSyntax() + "ID AND TRIAL_RUN='T';";
            else
                command.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + this.tablename + " WHERE ID = " + this.GetParamSyntax() + "ID AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";
            // No Rewind follows this load, so the enumerator is not reset. Call Rewind before
            // looping with MoveNext.
            this.dataAdapter = GetAdapter();
            this.dataAdapter.SelectCommand = command;
            this.dataAdapter.Fill(this.dataSet);

            // Rows[0] is the first row in the table. If an earlier fill left rows behind, that can
            // be an older row rather than the one with this ID.
            if (this.dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = this.dataSet.Tables[0].Rows[0];
                retValue = true;
            }
            return retValue;
        }

        //Load by provided keys (PERIOD, CYCLE, EMPCODE)
        public virtual bool LoadByKey(string PERIOD, string CYCLE, string EMPCODE, char TRIAL, bool IS_PROCESS)
        {
            // Switches tablename for this call and for every later load, Save and UpdateDirectSys
            // on the instance, overriding the TriggerTurboProcess choice. true picks P_HTRX_TRAX
            // and false picks P_HTRX.
            if (IS_PROCESS) tablename = "P_HTRX_TRAX";
            else tablename = "P_HTRX";

            return this.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL);
        }
        //Load by provided keys (PERIOD, CYCLE, EMPCODE)
        public virtual bool LoadByKey(string PERIOD, string CYCLE, string EMPCODE, char TRIAL)
        {
            // Loads the 'NPL_HOUR' rows of one employee for one PERIOD and CYCLE under the LoadAll
            // trial rule. The three values go to CreateParameters under prefixed keys that match
            // the placeholders written into the WHERE clause.
            bool retValue = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "PERIOD", PERIOD);
            param.Add(GetParamSyntax() + "CYCLE", CYCLE);
            param.Add(GetParamSyntax() + "EMPCODE", EMPCODE);
            IDbCommand command = CreateParameters(param);
            command.Connection = this.GetConnection();
            command.Transaction = this.GetTransaction();
            command.CommandType = CommandType.Text;

            // For example, with TRIAL 'T' only the employee's trial rows come back; with 'N' only
            // rows whose TRIAL_RUN is not 'T' or is NULL come back.
            if (TRIAL == 'T')
                command.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + this.tablename + " WHERE " +
                    "PERIOD = " + this.GetParamSyntax() + "PERIOD AND CYCLE = " + this.GetParamSyntax() + "CYCLE " +
                    "AND EMPCODE = " + this.GetParamSyntax() + "EMPCODE AND TRANSTYPE = 'NPL_HOUR' AND TRIAL_RUN='T';";
            else
                command.CommandText = "SELECT " + this.GetPHTRXQuery() + " FROM " + this.tablename + " WHERE " +
                    "PERIOD = " + this.GetParamSyntax() + "PERIOD AND CYCLE = " + this.GetParamSyntax() + "CYCLE " +
                    "AND EMPCODE = " + this.GetParamSyntax() + "EMPCODE AND TRANSTYPE = 'NPL_HOUR' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";
            this.dataAdapter = GetAdapter();
            this.dataAdapter.SelectCommand = command;
            this.dataAdapter.Fill(this.dataSet);

            if (this.dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = this.dataSet.Tables[0].Rows[0];
                retValue = true;
            }
            // Clears only the local dictionary built above, not the shared param field that Save
            // uses.
            param.Clear();
            return retValue;
        }
        //Load by provided keys (PERIOD, CYCLE, EMPCODE, PAYCODE)
        public virtual bool LoadByKey(string PERIOD, string CYCLE, string EMPCODE, string PAYCODE, char TRIAL)
        {
            // Works like the three-key load with PAYCODE as a fourth filter, narrowing the result
            // to one pay code for the employee, period and cycle.
            bool retValue = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "PERIOD", PERIOD);
            param.Add(GetParamSyntax() + "CYCLE", CYCLE);
            param.Add(GetParamSyntax() + "EMPCODE", EMPCODE);
            param.Add(GetParamSyntax() + "PAYCODE", PAYCODE);
            IDbCommand command = CreateParameters(param);
            command.Connection = this.GetConnection();
            command.Transaction = this.GetTransaction();
            command.CommandType = CommandType.Text;
            if (TRIAL == 'T')
                command.CommandText = "SELECT " + this.GetPHTRXQuery() + " " +
                    "FROM " + this.tablename + " WHERE PERIOD = " + this.GetParamSyntax() + "PERIOD " +
                    "AND CYCLE = " + this.GetParamSyntax() + "CYCLE AND EMPCODE = " + this.GetParamSyntax() + "EMPCODE " +
                    "AND PAYCODE = " + this.GetParamSyntax() + "PAYCODE AND TRANSTYPE='NPL_HOUR' AND TRIAL_RUN='T';";
            else
                command.CommandText = "SELECT " + this.GetPHTRXQuery() + " " +
                    "FROM " + this.tablename + " WHERE PERIOD = " + this.GetParamSyntax() + "PERIOD " +
                    "AND CYCLE = " + this.GetParamSyntax() + "CYCLE AND EMPCODE = " + this.GetParamSyntax() + "EMPCODE " +
                    "AND PAYCODE = " + this.GetParamSyntax() + "PAYCODE AND TRANSTYPE='NPL_HOUR' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";
            // As in the other key loads, the current row becomes the table's first row and the
            // enumerator is left as it was.
            this.dataAdapter = GetAdapter();
            this.dataAdapter.SelectCommand = command;
            this.dataAdapter.Fill(this.dataSet);

            if (this.dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = this.dataSet.Tables[0].Rows[0];
                retValue = true;
            }
            param.Clear();
            return retValue;
        }

        //Save changes in dataset
        public virtual void Save(int iSelection)
        {
            // Sends every pending row change to tablename. It first scans row states so that it
            // only builds the insert, update or delete commands that are needed; iSelection picks
            // the column set those insert and update commands write. The commands read the shared
            // param dictionary now, so the properties, including ID for updates and deletes, must
            // be set before calling.
            bool isAdded = false;
            bool isModified = false;
            bool isDeleted = false;
            try
            {
                // With no table at all, Tables[0] throws here and the catch below rethrows the
                // error. With an empty table every flag stays false and Update has nothing to
                // send.
                if (dataSet.Tables[0].Rows.Count > 0)
                {
                    // Rows marked Deleted are still in Rows with state Deleted, so this loop sees
                    // them. Unchanged rows set no flag.
                    foreach (DataRow dr in dataSet.Tables[0].Rows)
                    {
                        switch (dr.RowState)
                        {
                            case DataRowState.Added:
                                isAdded = true;
                                break;
                            case DataRowState.Modified:
                                isModified = true;
                                break;
                            case DataRowState.Deleted:
                                isDeleted = true;
                                break;
                        }
                    }
                }
                // A fresh adapter is taken each time, so commands left by an earlier Save or
                // UpdateDirectSys are never reused.
                this.dataAdapter = GetAdapter();
                if (isAdded)
                {
                    // Each command gets the same connection and transaction as the loads, so the
                    // writes commit or roll back with the caller's transaction.
                    this.dataAdapter.InsertCommand = this.CreateInsertCommand(this.param,iSelection);
                    this.dataAdapter.InsertCommand.Connection = this.GetConnection();
                    this.dataAdapter.InsertCommand.Transaction = this.GetTransaction();
                }
                if (isModified)
                {
                    this.dataAdapter.UpdateCommand = this.CreateUpdateCommand(this.param,iSelection);
                    this.dataAdapter.UpdateCommand.Connection = this.GetConnection();
                    this.dataAdapter.UpdateCommand.Transaction = this.GetTransaction();
                }
                if (isDeleted)
                {
                    this.dataAdapter.DeleteCommand = this.CreateDeleteCommand(this.param);
                    this.dataAdapter.DeleteCommand.Connection = this.GetConnection();
                    this.dataAdapter.DeleteCommand.Transaction = this.GetTransaction();
                }
                // Update runs the matching command for each Added, Modified or Deleted row. For
                // each row that succeeds it accepts the changes, so the row becomes Unchanged and
                // a second Save does not send it again.
                this.dataAdapter.Update(this.dataSet);
                // Reached only after Update succeeds, so a failed Save leaves the param values in
                // place for another attempt.
                this.InitializeParam();
            }
            catch (Exception err)
            {
                // The new exception keeps only the message text of err. The exception type and
                // stack trace are lost, so callers can only catch Exception here.
                throw new Exception("Error found with details: \n\t" + err.Message);
            }
        }

        /// <summary>
        /// Writes a new DAY value straight to the database for one ID, bypassing the DataSet, so a
        /// loaded row keeps its old DAY and its RowState does not change. It returns true when
        /// ExecuteNonQuery completes, and false when anything throws, because the exception is
        /// caught and dropped. The affected-row count is ignored, so true does not mean a row
        /// matched.
        /// </summary>
        public bool UpdateDirectSys(int ID, double DAY)
        {
            bool retValue = false;

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "ID", ID);
            param.Add(GetParamSyntax() + "DAY", DAY);

            // Uses tablename, so after the five-argument LoadByKey it targets whichever table that
            // call chose.
            string cmd = "UPDATE " + tablename + " SET DAY=" + GetParamSyntax() + "DAY WHERE ID=" + GetParamSyntax() + "ID; ";
            try
            {
                IDbCommand iCommand = CreateParameters(param);
                iCommand.Connection = this.GetConnection();
                iCommand.CommandType = CommandType.Text;
                iCommand.CommandText = cmd;
                iCommand.Transaction = this.GetTransaction();
                this.dataAdapter = GetAdapter();
                this.dataAdapter.UpdateCommand = iCommand;
                this.dataAdapter.UpdateCommand.ExecuteNonQuery();
                // Clears the shared param field, not the local dictionary. After this, Save needs
                // InitializeParam or the property setters to put keys back, because the command
                // builders index those entries directly.
                this.param.Clear();
                retValue = true;
            }
            catch (Exception err)
            {
                // The message is read into a local and discarded, so the false result is the only
                // sign of failure.
                string tmp = err.Message;
            }

            return retValue;

        }

        /// <summary>
        /// Prefers the connection passed to the constructor; otherwise falls back to the inherited
        /// ActiveConnection.
        /// </summary>
        public IDbConnection GetConnection()
        {
            if (connection != null)
                return connection;
            else
                return ActiveConnection;
        }

        /// <summary>
        /// Returns null when no transaction was supplied to a constructor; every command then gets
        /// a null Transaction.
        /// </summary>
        public IDbTransaction GetTransaction()
        {
            return this.transaction;
        }
        //Property to DeleteCurrentrow to dataset
        public virtual void DeleteCurrentRow()
        {
            // Delete on an Added row removes it from the table at once, so Save sends nothing for
            // it. On a loaded row, Delete marks the row Deleted, and Save later runs the delete
            // command with the shared ID value.
            if (currentRow != null)
            {
                currentRow.Delete();
            }
        }
        //Property to check RowState 
        public DataRowState RowState()
        {
            // Reports the current row's state, for example Added after AddNew, or Modified after a
            // setter on a loaded row. It returns Detached when no row is current.
            if (this.dataSet.Tables[0] != null && currentRow != null)
            {

                return this.currentRow.RowState;
            }
            else
            {
                return DataRowState.Detached;
            }
        }
        //Property to RowCount in DataSet
        public int RowCount
        {
            get
            {
                int count = 0;
                if (this.dataSet.Tables.Count > 0 && this.dataSet.Tables[0] != null)
                {
                    // DefaultView hides rows marked Deleted. With three loaded rows and one
                    // deleted, the count is 2. When no table has been filled, the result is 0.
                    count = this.dataSet.Tables[0].DefaultView.Count;
                }
                return count;
            }
        }
        //Property to Reset Enumerator
        public void Rewind()
        {
            // Positions on the first visible row of the view and readies MoveNext for the second.
            // On an empty view, both currentRow and the enumerator stay null.
            this.currentRow = null;
            this.enumerator = null;
            if (this.dataSet.Tables[0] != null)
            {
                if (this.dataSet.Tables[0].DefaultView.Count > 0)
                {
                    this.enumerator = this.dataSet.Tables[0].DefaultView.GetEnumerator();
                    // This first MoveNext consumes the first row, so a loop must handle the
                    // current row before calling MoveNext. For example: Rewind, handle row 1, then
                    // MoveNext returns true and moves to row 2.
                    this.enumerator.MoveNext();
                    DataRowView dataRowView = this.enumerator.Current as DataRowView;
                    currentRow = dataRowView.Row;
                }
            }
        }

        public bool MoveNext()
        {
            // Advances to the next row of the view. At the end it returns false, and currentRow
            // keeps the last row.
            bool retFlag = false;
            if (this.enumerator != null)
            {
                if (this.enumerator.MoveNext())
                {
                    // Each view entry is a DataRowView; its Row is the DataRow that the properties
                    // then read and write.
                    DataRowView dataRowView = this.enumerator.Current as DataRowView;
                    this.currentRow = dataRowView.Row;
                    retFlag = true;
                }
            }
            return retFlag;
        }
        //Property to Clear the dataset.
        public bool ClearDataSet()
        {
            bool retFlag = false;
            // DataSet.Clear removes all rows but keeps the tables and their columns, so later
            // loads and AddNew use the same table.
            this.dataSet.Clear();
            // True only when a table exists and is now empty; false when nothing was ever loaded
            // or added.
            if (this.dataSet.Tables.Count > 0 && this.dataSet.Tables[0] != null && this.dataSet.Tables[0].Rows.Count == 0)
                retFlag = true;
            return retFlag;
        }
        //Property to get dataSet.
        public DataSet GetDataSet
        {
            get
            {
                // Returns the live DataSet, so any change a caller makes through it is sent by the
                // next Save.
                return this.dataSet;
            }
        }
        //Create Insert Query
        protected IDbCommand CreateInsertCommand(Dictionary<string, object> param, int iSelection)
        {
            // Builds the INSERT for Added rows. iSelection 1 writes a short column set. 2 adds
            // DESCR, NO, COMPANY, DEPARTMENT, CATEGORY, COSTCENTER, both currency codes,
            // CPFREFERENCE and EXCHANGE_RATE. 3 also writes CV_AMT_EE and FAMOUNT_EE, and any
            // other value writes the full list. TRANSTYPE is always the literal 'NPL_HOUR'. Amount
            // columns are spliced in as DoEncryptDecrypt of the value's current ToString; for
            // example, AMT_EE 12.5 passes "12.5".
            IDbCommand command = CreateParameters(param);
            command.CommandType = CommandType.Text;

            if (iSelection == 1)
            {
                // In set 1, RATE goes in through its placeholder and AMT_EE is the only column
                // built from DoEncryptDecrypt.
                command.CommandText = "INSERT INTO " + this.tablename + "(PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, " +
                    "TRANSTYPE, RATE, FREQUENCY, BATCH_GROUP, TRIAL_RUN) " +
                    "VALUES (" + this.GetParamSyntax() + "PERIOD, " +
                    "" + this.GetParamSyntax() + "CYCLE, " +
                    "" + this.GetParamSyntax() + "EMPCODE, " +
                    "" + this.GetParamSyntax() + "PAYCODE, " + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString()) + ", " +
                    "'NPL_HOUR', " + this.GetParamSyntax() + "RATE, " +
                    "" + this.GetParamSyntax() + "FREQUENCY, " +
                    "" + this.GetParamSyntax() + "BATCH_GROUP, " +
                    "" + this.GetParamSyntax() + "TRIAL_RUN);";
            }
            else if (iSelection == 2)
            {
                // Columns left out of the list, such as CPFTYPE, AMT_ER and the hourly and daily
                // values, are not given by this INSERT and take whatever the table supplies.
                command.CommandText = "INSERT INTO " + this.tablename + "(PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, " +
                    "TRANSTYPE, RATE, FREQUENCY, DESCR, NO, COMPANY, DEPARTMENT, CATEGORY, COSTCENTER, FCURR_CODE,SCURR_CODE, BATCH_GROUP, TRIAL_RUN, CPFREFERENCE, EXCHANGE_RATE) " +
                    "VALUES (" + this.GetParamSyntax() + "PERIOD, " +
                    "" + this.GetParamSyntax() + "CYCLE, " +
                    "" + this.GetParamSyntax() + "EMPCODE, " +
                    "" + this.GetParamSyntax() + "PAYCODE, " + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString()) + ", " +
                    "'NPL_HOUR', " + DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString()) + "," +
                    "" + this.GetParamSyntax() + "FREQUENCY, " +
                    "" + this.GetParamSyntax() + "DESCR, " +
                    "" + this.GetParamSyntax() + "NO, " +
                    "" + this.GetParamSyntax() + "COMPANY, " +
                    "" + this.GetParamSyntax() + "DEPARTMENT, " +
                    "" + this.GetParamSyntax() + "CATEGORY, " +
                    "" + this.GetParamSyntax() + "COSTCENTER, " +
                    "" + this.GetParamSyntax() + "FCURR_CODE, " +
                    "" + this.GetParamSyntax() + "SCURR_CODE," +
                    "" + this.GetParamSyntax() + "BATCH_GROUP, " +
                    "" + this.GetParamSyntax() + "TRIAL_RUN, " +
                    "" + this.GetParamSyntax() + "CPFREFERENCE, " +
                    "" + this.GetParamSyntax() + "EXCHANGE_RATE);";
            }else if (iSelection == 3){
                // Same as set 2 plus CV_AMT_EE and FAMOUNT_EE. The spliced values follow the order
                // of the column list, so a column added to the list needs its value added at the
                // same position.
                command.CommandText = "INSERT INTO " + this.tablename + "(PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE,CV_AMT_EE,FAMOUNT_EE, " +
                    "TRANSTYPE, RATE, FREQUENCY, DESCR, NO, COMPANY, DEPARTMENT, CATEGORY, COSTCENTER, FCURR_CODE,SCURR_CODE, BATCH_GROUP, TRIAL_RUN, CPFREFERENCE, EXCHANGE_RATE) " +
                    "VALUES (" + this.GetParamSyntax() + "PERIOD, " +
                    "" + this.GetParamSyntax() + "CYCLE, " +
                    "" + this.GetParamSyntax() + "EMPCODE, " +
                    "" + this.GetParamSyntax() + "PAYCODE, " + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString()) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_EE"].ToString()) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_EE"].ToString()) + ", " +
                    "'NPL_HOUR', " + DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString()) + "," +
                    "" + this.GetParamSyntax() + "FREQUENCY, " +
                    "" + this.GetParamSyntax() + "DESCR, " +
                    "" + this.GetParamSyntax() + "NO, " +
                    "" + this.GetParamSyntax() + "COMPANY, " +
                    "" + this.GetParamSyntax() + "DEPARTMENT, " +
                    "" + this.GetParamSyntax() + "CATEGORY, " +
                    "" + this.GetParamSyntax() + "COSTCENTER, " +
                    "" + this.GetParamSyntax() + "FCURR_CODE, " +
                    "" + this.GetParamSyntax() + "SCURR_CODE," +
                    "" + this.GetParamSyntax() + "BATCH_GROUP, " +
                    "" + this.GetParamSyntax() + "TRIAL_RUN, " +
                    "" + this.GetParamSyntax() + "CPFREFERENCE, " +
                    "" + this.GetParamSyntax() + "EXCHANGE_RATE);";
            }
            else
            {
                // Full set: it lists every column that has a property here except ID, which this
                // INSERT never supplies.
                command.CommandText = "INSERT INTO " + this.tablename + "(PERIOD, CYCLE, EMPCODE, NO, PAYCODE, SCURR_CODE, AMT_EE, AMT_ER, " +
                    "DEPARTMENT, COSTCENTER, CATEGORY, COMPANY, TRANSTYPE, CPFREFERENCE, CPFTYPE, " +
                    "FCURR_CODE, EXCHANGE_RATE, FAMOUNT_EE, FAMOUNT_ER, RATE, FREQUENCY, FACTOR, " +
                    "OT_TYPE, DESCR, DAY, HOUR, HOURLYRATE, DAILYRATE, DAILYAMT, HOURLYAMT, " +
                    "CV_AMT_EE, CV_AMT_ER, BATCH_GROUP, TRIAL_RUN) " +
                    "VALUES (" + this.GetParamSyntax() + "PERIOD, " +
                     "" + this.GetParamSyntax() + "CYCLE, " +
                    "" + this.GetParamSyntax() + "EMPCODE, " +
                    "" + this.GetParamSyntax() + "NO, " +
                     "" + this.GetParamSyntax() + "PAYCODE, " +
                     "" + this.GetParamSyntax() + "SCURR_CODE, " + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString()) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_ER"].ToString()) + "," +
                     "" + this.GetParamSyntax() + "DEPARTMENT, " +
                     "" + this.GetParamSyntax() + "COSTCENTER, " +
                     "" + this.GetParamSyntax() + "CATEGORY, " +
                     "" + this.GetParamSyntax() + "COMPANY, " +
                     "'NPL_HOUR', " +
                     "" + this.GetParamSyntax() + "CPFREFERENCE, " +
                    "" + this.GetParamSyntax() + "CPFTYPE, " +
                    "" + this.GetParamSyntax() + "FCURR_CODE, " +
                    "" + this.GetParamSyntax() + "EXCHANGE_RATE, " +
                    "" + DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_EE"].ToString()) + "," +
                    "" + DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_ER"].ToString()) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString()) + "," +
                    "" + this.GetParamSyntax() + "FREQUENCY, " +
                    "" + this.GetParamSyntax() + "FACTOR, " +
                    "" + this.GetParamSyntax() + "OT_TYPE, " +
                    "" + this.GetParamSyntax() + "DESCR, " +
                    "" + this.GetParamSyntax() + "DAY, " +
                    "" + this.GetParamSyntax() + "HOUR, " + DoEncryptDecrypt(param[GetParamSyntax() + "HOURLYRATE"].ToString()) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "DAILYRATE"].ToString()) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "DAILYAMT"].ToString()) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "HOURLYAMT"].ToString()) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_EE"].ToString()) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_ER"].ToString()) + "," +
                    "" + this.GetParamSyntax() + "BATCH_GROUP, " +
                    "" + this.GetParamSyntax() + "TRIAL_RUN);";
            }

            return command;
        }
        //Create CreateUpdateQuery to update
        protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param, int iSelection)
        {
            // Builds the UPDATE for Modified rows using the same iSelection column sets as the
            // insert. It always resets TRANSTYPE to 'NPL_HOUR' and matches rows on the ID entry of
            // the shared param dictionary. The ID setter writes only that entry, so it must be set
            // before Save for the WHERE clause to hit the intended row.
            IDbCommand command = CreateParameters(param);
            command.CommandType = CommandType.Text;
            if (iSelection == 1)
            {
                // Set 1 matches insert set 1 in columns, but here RATE is built from
                // DoEncryptDecrypt rather than its placeholder.
                command.CommandText = "UPDATE " + this.tablename + " SET PERIOD = " + this.GetParamSyntax() + "PERIOD, " +
                "CYCLE=" + this.GetParamSyntax() + "CYCLE, EMPCODE=" + this.GetParamSyntax() + "EMPCODE, " +
                "PAYCODE = " + this.GetParamSyntax() + "PAYCODE," +
                "AMT_EE = " + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString()) + "," +
                "TRANSTYPE='NPL_HOUR'," +
                "RATE = " + DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString()) + "," +
                "FREQUENCY=" + this.GetParamSyntax() + "FREQUENCY, " +
                "BATCH_GROUP=" + this.GetParamSyntax() + "BATCH_GROUP, " +
                "TRIAL_RUN=" + this.GetParamSyntax() + "TRIAL_RUN " +
                "WHERE ID=" + this.GetParamSyntax() + "ID";
            }
            else if (iSelection == 2)
            {
                // Set 2 writes the same columns as insert set 2, identified by the shared ID
                // value.
                command.CommandText = "UPDATE " + this.tablename + " SET PERIOD = " + this.GetParamSyntax() + "PERIOD, " +
               "CYCLE=" + this.GetParamSyntax() + "CYCLE, EMPCODE=" + this.GetParamSyntax() + "EMPCODE, " +
               "PAYCODE = " + this.GetParamSyntax() + "PAYCODE," +
               "AMT_EE = " + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString()) + ", " +
               "TRANSTYPE='NPL_HOUR', " +
               "RATE = " + DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString()) + "," +
               "SCURR_CODE="
               + GetParamSyntax() + "SCURR_CODE," +
               "DESCR="
               + GetParamSyntax() + "DESCR, " +
               "NO="
               + GetParamSyntax() + "NO, " +
               "FREQUENCY=" + this.GetParamSyntax() + "FREQUENCY, " +
               "COMPANY=" + this.GetParamSyntax() + "COMPANY, " +
               "DEPARTMENT=" + this.GetParamSyntax() + "DEPARTMENT, " +
               "CATEGORY=" + this.GetParamSyntax() + "CATEGORY, " +
               "COSTCENTER=" + this.GetParamSyntax() + "COSTCENTER, " +
               "FCURR_CODE=" + this.GetParamSyntax() + "FCURR_CODE, " +
               "BATCH_GROUP=" + this.GetParamSyntax() + "BATCH_GROUP, " +
               "TRIAL_RUN=" + this.GetParamSyntax() + "TRIAL_RUN, " +
               "CPFREFERENCE=" + this.GetParamSyntax() + "CPFREFERENCE, " +
               "EXCHANGE_RATE="+ GetParamSyntax() + "EXCHANGE_RATE " +
               "WHERE ID="
               + GetParamSyntax() + "ID;" ;
            }
            else if (iSelection == 3)
            {
                // Set 3 adds FAMOUNT_EE and CV_AMT_EE to set 2, both spliced through
                // DoEncryptDecrypt.
                command.CommandText = "UPDATE " + this.tablename + " SET PERIOD = " + this.GetParamSyntax() + "PERIOD, " +
               "CYCLE=" + this.GetParamSyntax() + "CYCLE, EMPCODE=" + this.GetParamSyntax() + "EMPCODE, " +
               "PAYCODE = " + this.GetParamSyntax() + "PAYCODE," +
               "AMT_EE = " + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString()) + "," +
               "FAMOUNT_EE = " + DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_EE"].ToString()) + "," +
               "CV_AMT_EE =" + DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_EE"].ToString()) + ", " +
               "TRANSTYPE='NPL_HOUR', " +
               "RATE = " + DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString()) + "," +
               "SCURR_CODE=" + GetParamSyntax() + "SCURR_CODE," + "DESCR="
               + GetParamSyntax() + "DESCR, " + "NO="
               + GetParamSyntax() + "NO, " +
               "FREQUENCY=" + this.GetParamSyntax() + "FREQUENCY, " +
               "COMPANY=" + this.GetParamSyntax() + "COMPANY, " +
               "DEPARTMENT=" + this.GetParamSyntax() + "DEPARTMENT, " +
               "CATEGORY=" + this.GetParamSyntax() + "CATEGORY, " +
               "COSTCENTER=" + this.GetParamSyntax() + "COSTCENTER, " +
               "FCURR_CODE=" + this.GetParamSyntax() + "FCURR_CODE, " +
               "BATCH_GROUP=" + this.GetParamSyntax() + "BATCH_GROUP, " +
               "TRIAL_RUN=" + this.GetParamSyntax() + "TRIAL_RUN, " +
               "CPFREFERENCE=" + this.GetParamSyntax() + "CPFREFERENCE, " +
               "EXCHANGE_RATE="+ GetParamSyntax() + "EXCHANGE_RATE " +
               "WHERE ID="
               + GetParamSyntax() + "ID;";
            }else
            {
                // The full set rewrites every column that the full insert writes, matched on the
                // shared ID value.
                command.CommandText = "UPDATE " + this.tablename + " SET PERIOD = " + this.GetParamSyntax() + "PERIOD, " +
               "CYCLE=" + this.GetParamSyntax() + "CYCLE, EMPCODE=" + this.GetParamSyntax() + "EMPCODE, NO=" + this.GetParamSyntax() + "NO, " +
               "PAYCODE = " + this.GetParamSyntax() + "PAYCODE, SCURR_CODE = " + this.GetParamSyntax() + "SCURR_CODE," +
               "AMT_EE = " + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString()) + "," +
               "AMT_ER = " + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_ER"].ToString()) + "," +
               "DEPARTMENT=" + this.GetParamSyntax() + "DEPARTMENT, " +
               "COSTCENTER=" + this.GetParamSyntax() + "COSTCENTER, " +
               "CATEGORY=" + this.GetParamSyntax() + "CATEGORY, " +
               "COMPANY=" + this.GetParamSyntax() + "COMPANY, " +
               "TRANSTYPE='NPL_HOUR', " +
               "CPFREFERENCE=" + this.GetParamSyntax() + "CPFREFERENCE, " +
               "CPFTYPE=" + this.GetParamSyntax() + "CPFTYPE, " +
               "FCURR_CODE=" + this.GetParamSyntax() + "FCURR_CODE, " +
               "EXCHANGE_RATE =" + this.GetParamSyntax() + "EXCHANGE_RATE," +
               "FAMOUNT_EE = " + DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_EE"].ToString()) + "," +
               "FAMOUNT_ER = " + DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_ER"].ToString()) + "," +
               "RATE = " + DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString()) + "," +
               "FREQUENCY=" + this.GetParamSyntax() + "FREQUENCY, " +
               "FACTOR=" + this.GetParamSyntax() + "FACTOR, " +
               "OT_TYPE=" + this.GetParamSyntax() + "OT_TYPE, " +
               "DESCR=" + this.GetParamSyntax() + "DESCR, " +
               "DAY=" + this.GetParamSyntax() + "DAY, " +
               "HOUR=" + this.GetParamSyntax() + "HOUR," +
               "HOURLYRATE = " + DoEncryptDecrypt(param[GetParamSyntax() + "HOURLYRATE"].ToString()) + "," +
               "DAILYRATE = " + DoEncryptDecrypt(param[GetParamSyntax() + "DAILYRATE"].ToString()) + "," +
               "DAILYAMT = " + DoEncryptDecrypt(param[GetParamSyntax() + "DAILYAMT"].ToString()) + "," +
               "HOURLYAMT = " + DoEncryptDecrypt(param[GetParamSyntax() + "HOURLYAMT"].ToString()) + "," +
               "CV_AMT_EE =" + DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_EE"].ToString()) + "," +
               "CV_AMT_ER =" + DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_ER"].ToString()) + "," +
               "BATCH_GROUP=" + this.GetParamSyntax() + "BATCH_GROUP, " +
               "TRIAL_RUN=" + this.GetParamSyntax() + "TRIAL_RUN " +
               "WHERE ID=" + this.GetParamSyntax() + "ID;";
            }
           
            return command;
        }
        //Create CreateDeleteQuery to Delete
        protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
        {
            // Deletes by the shared ID entry, so the value set through the ID property before Save
            // decides which row is removed.
            IDbCommand command = CreateParameters(param);
            command.CommandType = CommandType.Text;
            command.CommandText = "DELETE FROM " + this.tablename + " WHERE ID =" + this.GetParamSyntax() + "ID;";
            return command;
        }
        //Property to set/get ID
        public virtual int ID
        {
            get
            {
                try
                {
                    // The (int) cast unboxes, so it succeeds only when the column holds a boxed
                    // int. No current row, DBNull or any other numeric type ends in the catch and
                    // gives 0.
                    return (int)currentRow["ID"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                // This setter does not touch the row; it only feeds the WHERE clauses of the
                // update and delete commands.
                param[GetParamSyntax() + "ID"] = value;
            }
        }
        //Property to set/get PERIOD
        public virtual string PERIOD
        {
            get
            {
                try
                {
                    // As in every getter here, the lookup and cast sit inside a catch-all, so a
                    // missing row, a DBNull value or a missing column gives the default instead of
                    // an error.
                    return (string)currentRow["PERIOD"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                // Writing the column marks a loaded row Modified, so Save will build an update,
                // and the same value goes to param for that command. It throws when no row is
                // current.
                currentRow["PERIOD"] = value;
                param[GetParamSyntax() + "PERIOD"] = value;
            }
        }
        //Property to set/get CYCLE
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
            set
            {
                currentRow["CYCLE"] = value;
                param[GetParamSyntax() + "CYCLE"] = value;
            }
        }

        //Property to set/get BATCH_GROUP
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
            set
            {
                currentRow["BATCH_GROUP"] = value;
                // Every insert and update set writes BATCH_GROUP through its placeholder.
                param[GetParamSyntax() + "BATCH_GROUP"] = value;
            }
        }
        //Property to set/get EMPCODE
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
            set
            {
                currentRow["EMPCODE"] = value;
                // Together with PERIOD and CYCLE, this forms the filter of the key-based loads.
                param[GetParamSyntax() + "EMPCODE"] = value;
            }
        }
        //Property to set/get NO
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
            set
            {
                currentRow["NO"] = value;
                // Written by sets 2, 3 and the full set; set 1 leaves NO out of both the insert
                // and the update.
                param[GetParamSyntax() + "NO"] = value;
            }
        }
        //Property to set/get PAYCODE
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
                // The four-key LoadByKey filters on this column in addition to PERIOD, CYCLE and
                // EMPCODE.
                param[GetParamSyntax() + "PAYCODE"] = value;
            }
        }
        //Property to set/get SCURR_CODE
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
            set
            {
                currentRow["SCURR_CODE"] = value;
                // Written by sets 2, 3 and the full set; set 1 leaves it out.
                param[GetParamSyntax() + "SCURR_CODE"] = value;
            }
        }
        //Property to set/get AMT_EE
        public virtual double AMT_EE
        {
            get
            {
                try
                {
                    // The column comes from the select list built with DoEncryptDecrypt. The
                    // (double) cast succeeds only when the column holds a boxed double; any other
                    // type, or DBNull, gives 0.
                    return (double)currentRow["AMT_EE"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                // For this column the command text is built from the param copy's ToString at Save
                // time, not from the row.
                currentRow["AMT_EE"] = value;
                param[GetParamSyntax() + "AMT_EE"] = value;
            }
        }
        //Property to set/get AMT_ER
        public virtual double AMT_ER
        {
            get
            {
                try
                {
                    return (double)currentRow["AMT_ER"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["AMT_ER"] = value;
                // Only the full insert and update sets write AMT_ER.
                param[GetParamSyntax() + "AMT_ER"] = value;
            }
        }
        //Property to set/get DEPARTMENT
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
            set
            {
                currentRow["DEPARTMENT"] = value;
                param[GetParamSyntax() + "DEPARTMENT"] = value;
            }
        }
        //Property to set/get COSTCENTER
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
            set
            {
                currentRow["COSTCENTER"] = value;
                param[GetParamSyntax() + "COSTCENTER"] = value;
            }
        }
        //Property to set/get CATEGORY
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
            set
            {
                currentRow["CATEGORY"] = value;
                param[GetParamSyntax() + "CATEGORY"] = value;
            }
        }
        //Property to set/get COMPANY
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
            set
            {
                currentRow["COMPANY"] = value;
                param[GetParamSyntax() + "COMPANY"] = value;
            }
        }
        //Property to set/get TRANSTYPE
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
            set
            {
                // Every insert and update writes the literal 'NPL_HOUR', so the value set here is
                // not what reaches the database.
                currentRow["TRANSTYPE"] = value;
                param[GetParamSyntax() + "TRANSTYPE"] = value;
            }
        }
        //Property to set/get CPFREFERENCE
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
            set
            {
                currentRow["CPFREFERENCE"] = value;
                // Written by sets 2, 3 and the full set.
                param[GetParamSyntax() + "CPFREFERENCE"] = value;
            }
        }
        //Property to set/get CPFTYPE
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
            set
            {
                currentRow["CPFTYPE"] = value;
                // Only the full insert and update sets write CPFTYPE.
                param[GetParamSyntax() + "CPFTYPE"] = value;
            }
        }
        //Property to set/get FCURR_CODE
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
            set
            {
                currentRow["FCURR_CODE"] = value;
                param[GetParamSyntax() + "FCURR_CODE"] = value;
            }
        }
        //Property to set/get EXCHANGE_RATE
        public virtual double EXCHANGE_RATE
        {
            get
            {
                try
                {
                    return (double)currentRow["EXCHANGE_RATE"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["EXCHANGE_RATE"] = value;
                // EXCHANGE_RATE goes in through its placeholder in sets 2, 3 and the full set,
                // while most other rate and amount columns are spliced through DoEncryptDecrypt.
                param[GetParamSyntax() + "EXCHANGE_RATE"] = value;
            }
        }
        //Property to set/get FAMOUNT_ER
        public virtual double FAMOUNT_ER
        {
            get
            {
                try
                {
                    return (double)currentRow["FAMOUNT_ER"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["FAMOUNT_ER"] = value;
                // Only the full insert and update sets write FAMOUNT_ER.
                param[GetParamSyntax() + "FAMOUNT_ER"] = value;
            }
        }
        //Property to set/get FAMOUNT_EE
        public virtual double FAMOUNT_EE
        {
            get
            {
                try
                {
                    return (double)currentRow["FAMOUNT_EE"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["FAMOUNT_EE"] = value;
                // Written by set 3 and the full set, spliced through DoEncryptDecrypt.
                param[GetParamSyntax() + "FAMOUNT_EE"] = value;
            }
        }
        //Property to set/get FREQUENCY
        public virtual double FREQUENCY
        {
            get
            {
                try
                {
                    return (double)currentRow["FREQUENCY"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["FREQUENCY"] = value;
                // Every insert and update set writes FREQUENCY through its placeholder.
                param[GetParamSyntax() + "FREQUENCY"] = value;
            }
        }
        //Property to set/get RATE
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
                // Insert set 1 sends RATE through its placeholder; every other insert and update
                // set splices it through DoEncryptDecrypt.
                param[GetParamSyntax() + "RATE"] = value;
            }
        }
        //Property to set/get FACTOR
        public virtual double FACTOR
        {
            get
            {
                try
                {
                    return (double)currentRow["FACTOR"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["FACTOR"] = value;
                // Only the full insert and update sets write FACTOR.
                param[GetParamSyntax() + "FACTOR"] = value;
            }
        }
        //Property to set/get OT_TYPE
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
            set
            {
                currentRow["OT_TYPE"] = value;
                // Only the full insert and update sets write OT_TYPE.
                param[GetParamSyntax() + "OT_TYPE"] = value;
            }
        }
        //Property to set/get DESCR
        public virtual string DESCR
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
            set
            {
                currentRow["DESCR"] = value;
                // Written by sets 2, 3 and the full set.
                param[GetParamSyntax() + "DESCR"] = value;
            }
        }
        //Property to set/get DAY
        public virtual double DAY
        {
            get
            {
                try
                {
                    return (double)currentRow["DAY"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["DAY"] = value;
                // UpdateDirectSys changes DAY in the database without going through this setter,
                // so a row loaded before that call keeps its old DAY here.
                param[GetParamSyntax() + "DAY"] = value;
            }
        }
        //Property to set/get HOUR
        public virtual double HOUR
        {
            get
            {
                try
                {
                    return (double)currentRow["HOUR"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["HOUR"] = value;
                // Only the full insert and update sets write HOUR.
                param[GetParamSyntax() + "HOUR"] = value;
            }
        }
        //Property to set/get HOURLYRATE
        public virtual double HOURLYRATE
        {
            get
            {
                try
                {
                    return (double)currentRow["HOURLYRATE"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["HOURLYRATE"] = value;
                // Only the full sets write HOURLYRATE, spliced through DoEncryptDecrypt like
                // DAILYRATE, DAILYAMT and HOURLYAMT.
                param[GetParamSyntax() + "HOURLYRATE"] = value;
            }
        }
        //Property to set/get DAILYRATE
        public virtual double DAILYRATE
        {
            get
            {
                try
                {
                    return (double)currentRow["DAILYRATE"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["DAILYRATE"] = value;
                param[GetParamSyntax() + "DAILYRATE"] = value;
            }
        }
        //Property to set/get DAILYAMT
        public virtual double DAILYAMT
        {
            get
            {
                try
                {
                    return (double)currentRow["DAILYAMT"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["DAILYAMT"] = value;
                param[GetParamSyntax() + "DAILYAMT"] = value;
            }
        }
        //Property to set/get HOURLYAMT
        public virtual double HOURLYAMT
        {
            get
            {
                try
                {
                    return (double)currentRow["HOURLYAMT"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["HOURLYAMT"] = value;
                param[GetParamSyntax() + "HOURLYAMT"] = value;
            }
        }
        //Property to set/get CV_AMT_EE
        public virtual double CV_AMT_EE
        {
            get
            {
                try
                {
                    return (double)currentRow["CV_AMT_EE"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["CV_AMT_EE"] = value;
                // Written by set 3 and the full set.
                param[GetParamSyntax() + "CV_AMT_EE"] = value;
            }
        }
        //Property to set/get CV_AMT_ER
        public virtual double CV_AMT_ER
        {
            get
            {
                try
                {
                    return (double)currentRow["CV_AMT_ER"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["CV_AMT_ER"] = value;
                // Only the full insert and update sets write CV_AMT_ER.
                param[GetParamSyntax() + "CV_AMT_ER"] = value;
            }
        }

        //Property to set/get TRIAL_RUN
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
            set
            {
                currentRow["TRIAL_RUN"] = value;
                // The loads treat 'T' as a trial row and anything else, including NULL, as a
                // non-trial row. This value therefore decides which LoadAll mode finds the row
                // later.
                param[GetParamSyntax() + "TRIAL_RUN"] = value;
            }
        }

        /// <summary>
        /// Holds constant column names that match the strings the properties use to index
        /// currentRow. Callers can use them to read rows from GetDataSet without writing literal
        /// names.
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
            public const String BATCH_GROUP = "BATCH_GROUP";
            public const String TRIAL_RUN = "TRIAL_RUN";
        }
    }
}
