/*
 * Reads and writes rows of a transaction table, P_HTRX or P_HTRX_TRAX depending on the
 * TriggerTurboProcess app setting, mostly the rows whose TRANSTYPE is 'NPL_DAY'. The load methods
 * fill one shared DataSet and point currentRow at its first row. Rewind and MoveNext walk the rows
 * through the table's DefaultView, and the typed properties read whichever row is current. Each
 * setter writes both to currentRow, so the row's state records the change, and to the param
 * dictionary, from which Save builds its insert, update and delete commands. Every command takes
 * its connection from GetConnection and its transaction from GetTransaction, and a usual sequence
 * is AddNew or a load, then setters, then Save.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;

namespace Lorrerex.PayrollCore.DataAccess
{

    /// <summary>
    /// This object represents the properties and methods of a _P_DTRXND.
    /// </summary>
    public class _P_DTRXND : Lorrerex.PayrollCore.Connection.myDBConnect
    {
        //--Bug # 0000011/20/2015###Start
        public IDbTransaction transaction;

        /// <summary>
        /// A fresh adapter from GetAdapter is stored here before each use: on AddNew's first call,
        /// in every LoadByKey variant, in LoadInfantLeaveByKey, in Save and in UpdateDirectSys. No
        /// call therefore reads what an earlier one left here. LoadAll uses a local adapter and
        /// leaves this field as it was.
        /// </summary>
        public IDbDataAdapter dataAdapter;

        /// <summary>
        /// Optional connection given by the two-argument constructor. While it is null,
        /// GetConnection falls back to the inherited ActiveConnection. Setting it routes every
        /// command this object builds onto that one connection.
        /// </summary>
        public IDbConnection connection;
        //--Bug # 0000011/20/2015###End   
        private String SelectSQL = "SELECT * FROM P_HTRX WHERE TRANSTYPE = 'NPL_DAY' AND 1=0";
        /// <summary>
        /// Row that the typed properties read and write. A load sets it to Rows[0], AddNew to the
        /// new row, and Rewind and MoveNext to the row under the enumerator. While it is null,
        /// every getter returns its default value and every setter throws a NullReferenceException.
        /// </summary>
        private DataRow currentRow = null;
        /// <summary>
        /// Enumerator over Tables[0].DefaultView, created only by Rewind. MoveNext returns false
        /// while it is null, so iterating over the results of a LoadByKey call needs a Rewind
        /// first.
        /// </summary>
        private IEnumerator enumerator = null;

        /// <summary>
        /// Holds the single table that every load fills and that Save writes back. Fill adds the
        /// rows it reads to the existing Tables[0] and does not replace the ones already there, so
        /// rows from earlier loads stay until ClearDataSet removes them.
        /// </summary>
        protected DataSet dataSet = new DataSet();

        /// <summary>
        /// Values for the SQL commands, keyed by GetParamSyntax() followed by the column name. The
        /// constructor registers the keys with null values, InitializeParam gives them defaults,
        /// and the property setters overwrite them. The command builders called by Save read them
        /// when they build the SQL.
        /// </summary>
        public Dictionary<string, object> param = new Dictionary<string, object>();

        //--06052015 - Dynamic Table selection
        private string tablename = ConfigurationManager.AppSettings["TriggerTurboProcess"] != null && ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1" ? "P_HTRX_TRAX" : "P_HTRX";
        /// <summary>
        /// Registers the parameter keys, 35 in all, each with a null value. Dictionary.Add throws
        /// on a key that is already present, so each name may appear only once here. The null
        /// values stay until InitializeParam or a setter replaces them. The insert and update
        /// builders call ToString on several of these values, which throws on null.
        /// </summary>
        public _P_DTRXND()
        {
            // Each key is spelled exactly like the placeholder in the SQL text, GetParamSyntax()
            // followed by the bare column name. That shared spelling is the only link between a
            // value in param and its placeholder in a command.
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
        //--Bug # 0000011/20/2015###Start
        public _P_DTRXND(IDbTransaction transaction)
            : this()
        {
            // Chains to the parameterless constructor first, so the parameter keys exist. The
            // connection field stays null, so GetConnection uses ActiveConnection, while every
            // command this object builds joins the given transaction.
            this.transaction = transaction;
        }
        public _P_DTRXND(IDbConnection connection, IDbTransaction transaction)
            : this()
        {
            // With both fields set, every command runs on this connection inside this transaction.
            // The caller can then commit or roll back this object's reads and writes together with
            // its own work.
            this.transaction = transaction;
            this.connection = connection;
        }
        //--Bug # 0000011/20/2015###End

        /// <summary>
        ///   this query is used to over come duplicate field issue during join
        /// </summary>
        protected string GetPHTRXQuery()
        {
            // Builds the column list shared by every SELECT in this class. AMT_EE, AMT_ER, RATE,
            // HOURLYRATE, DAILYRATE, DAILYAMT, HOURLYAMT, FAMOUNT_EE, CV_AMT_EE and CV_AMT_ER are
            // each passed by name through DoEncryptDecrypt with true, and the result takes the
            // place of the column in the list. The other columns are bracketed identifiers.
            // CURR_CODE, SPLIT_AMT and CLASSIFICATION_CODE, among others, have no property here
            // and can be read only through GetDataSet.
            string strSQL = "[ID],[PERIOD] ,[CYCLE] ,[EMPCODE],[NO],[PAYCODE]," + DoEncryptDecrypt("AMT_EE", true) + "," + DoEncryptDecrypt("AMT_ER", true) + ",[DEPARTMENT] ,[COSTCENTER],[CATEGORY],[COMPANY] " +
                
                            "\r\n ,[TRANSTYPE] ,[CPFREFERENCE],[CPFTYPE],[CURR_CODE],[FAMOUNT]," + DoEncryptDecrypt("RATE", true) + ",[FREQUENCY],[OT_TYPE],[DESCR],[DAY],[HOUR]," + DoEncryptDecrypt("HOURLYRATE", true) + 
                
                            "\r\n ," + DoEncryptDecrypt("DAILYRATE", true) + "," + DoEncryptDecrypt("DAILYAMT", true) + "," + DoEncryptDecrypt("HOURLYAMT", true) 
                
                            + ",[SCURR_CODE],[FCURR_CODE],[EXCHANGE_RATE]," + DoEncryptDecrypt("FAMOUNT_EE", true) 
                
                            + ",[FAMOUNT_ER]," + DoEncryptDecrypt("CV_AMT_EE", true) + "," + DoEncryptDecrypt("CV_AMT_ER", true) + 
                
                            "\r\n ,[BASE_EXCHANGE_RATE],[FACTOR],[BATCH_GROUP],[TRIAL_RUN],[SPLIT_AMT],[SECTION],[DIVISION],[CLASSIFICATION_CODE]";

            return strSQL;
        }

        /// <summary>
        /// Initialize the Dictionary object
        /// </summary>
        public virtual void InitializeParam()
        {
            // Resets every key to a type default: 0 for ID, NO and the numeric columns, and an
            // empty string for the text columns. The indexer assignment adds a key that is
            // missing, so this also restores the keys that UpdateDirectSys clears. Save calls it
            // after a successful update, so values set for one save never carry into the next.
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
        /// Appends a blank row and makes it current, so the setters that follow fill it in and Save
        /// later finds it in the Added state. Only while the DataSet has no table does this run
        /// SelectSQL, whose AND 1=0 condition matches no row. That Fill therefore creates Tables[0]
        /// with every column of P_HTRX but no data, and later calls reuse that table.
        /// </summary>
        public virtual void AddNew()
        {
            // Tables.Count is zero only before the first load or AddNew. Once any Fill has created
            // Tables[0], new rows go into that table, whichever query created it.
            if (dataSet.Tables.Count == 0)
            {
                IDbCommand cmdToExecute = GetCommand();
                cmdToExecute.Connection = GetConnection();
                cmdToExecute.CommandType = CommandType.Text;
                cmdToExecute.Transaction = GetTransaction();
                cmdToExecute.CommandText = SelectSQL;
                dataAdapter = GetAdapter();
                dataAdapter.SelectCommand = cmdToExecute;
                dataAdapter.Fill(dataSet);
            }
            // NewRow copies the table's columns but stays Detached until Rows.Add. Adding it here
            // puts it in the Added state, which is what Save looks for when it decides to build an
            // insert.
            currentRow = dataSet.Tables[0].NewRow();
            dataSet.Tables[0].Rows.Add(currentRow);
        }        

        /// <summary>
        /// This method retrieves all records from the database using the
        /// column value specified.
        /// </summary>
        public virtual bool LoadAll(char TRIAL)
        {
            // Loads every matching row, makes the first one current and then calls Rewind. Unlike
            // the LoadByKey methods, this leaves the enumerator ready for MoveNext. It returns
            // true when Tables[0] holds at least one row after the fill, and rows left from
            // earlier loads count toward that.
            bool success = false;
            IDbDataAdapter adapter;
            // 'T' selects only trial rows. Any other character, for example 'N' or a space,
            // selects rows whose TRIAL_RUN is anything but 'T'. The explicit IS NULL test is
            // needed because a plain <> comparison in SQL leaves out rows where TRIAL_RUN is NULL.
            if (TRIAL == 'T')
                //--06052015 - Dynamic Table selection
                adapter = GetAdapter("SELECT " + GetPHTRXQuery() + " FROM " + tablename + " WHERE TRANSTYPE = 'NPL_DAY' AND TRIAL_RUN ='T';",
                                     GetConnectString);
            else
                //--06052015 - Dynamic Table selection
                adapter = GetAdapter("SELECT " + GetPHTRXQuery() + " FROM " + tablename + " WHERE TRANSTYPE = 'NPL_DAY' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);",
                                     GetConnectString);
            //--Bug # 0000011/20/2015###Start
            adapter.SelectCommand.Transaction = GetTransaction();
            // The adapter is built from the connection string, and then its command is pointed at
            // GetConnection and GetTransaction. The select therefore runs on the shared connection
            // and, if a transaction was given, inside it.
            adapter.SelectCommand.Connection = GetConnection();
            //--Bug # 0000011/20/2015###End
            adapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                success = true;
            }
            // Rewind sets currentRow again, this time from DefaultView, which skips deleted rows,
            // and creates the enumerator. When the table is empty it leaves currentRow null.
            Rewind();
            return success;
        }

        /// <summary>        
        /// This method retrieves all records from the database using the
        /// primary key value.
        /// ID = @ID
        /// </summary>
        public virtual bool LoadByKey(Int32 ID, char TRIAL)
        {
            // Looks up rows by ID through a bound parameter. Unlike the other loaders, it has no
            // TRANSTYPE filter, so it finds a row with that ID whatever its type, provided its
            // TRIAL_RUN matches the TRIAL flag as in LoadAll.
            bool success = false;

            Dictionary<string, object> keys = new Dictionary<string, object>();
            keys.Add(GetParamSyntax() + "ID", ID);
            IDbCommand cmdToExecute = CreateParameters(keys);
            cmdToExecute.Connection = GetConnection();
            cmdToExecute.Transaction = GetTransaction();
            cmdToExecute.CommandType = CommandType.Text;
            if (TRIAL == 'T')
                //--06052015 - Dynamic Table selection
                cmdToExecute.CommandText = "SELECT " + GetPHTRXQuery() + " FROM " + tablename + " WHERE ID = " + GetParamSyntax() +
                                           "ID AND TRIAL_RUN='T';";
            else
                //--06052015 - Dynamic Table selection
                cmdToExecute.CommandText = "SELECT " + GetPHTRXQuery() + " FROM " + tablename + " WHERE ID = " + GetParamSyntax() +
                                           "ID AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmdToExecute;
            // Fill appends the result to Tables[0], and currentRow becomes Rows[0]. That is the
            // row just loaded only when the table was empty beforehand, so callers that reuse this
            // object should call ClearDataSet first.
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                success = true;
            }
            // The enumerator is not touched here, so MoveNext keeps using whatever Rewind set up
            // earlier. Call Rewind before iterating over these results.
            return success;
        }

        /// <summary>
        /// Loads the NPL_DAY rows of one employee in one period, across all cycles. Both arguments
        /// are trimmed before binding, so ' P01 ' and 'P01' match the same rows. A null argument
        /// throws a NullReferenceException before any query runs.
        /// </summary>
        public virtual bool LoadByKey(String PERIOD, String EMPCODE, char TRIAL)
        {
            bool success = false;

            Dictionary<string, object> keys = new Dictionary<string, object>();
            keys.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
            keys.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim());

            IDbCommand cmdToExecute = CreateParameters(keys);
            cmdToExecute.Connection = GetConnection();
            cmdToExecute.Transaction = GetTransaction();
            cmdToExecute.CommandType = CommandType.Text;
            // Uses the same TRIAL branching as LoadAll: 'T' selects trial rows, and any other
            // value selects the rest, NULL included.
            if (TRIAL == 'T')
                //--06052015 - Dynamic Table selection
                cmdToExecute.CommandText = "SELECT " + GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE = 'NPL_DAY' AND TRIAL_RUN ='T';";
            else
                //--06052015 - Dynamic Table selection
                cmdToExecute.CommandText = "SELECT " + GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE = 'NPL_DAY' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmdToExecute;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                success = true;
            }
            keys.Clear();
            return success;
        }

        /// <summary>
        /// Selects the processing table or the history table, then loads
        /// the records by period, cycle and employee code.
        /// </summary>
        public virtual bool LoadByKey(String PERIOD, String CYCLE, String EMPCODE, char TRIAL, bool IS_PROCESS)
        {
            // Overwrites the instance's table name instead of passing it along. The chosen table
            // therefore stays in use for every later load, Save, UpdateDirectSys and delete on
            // this object, replacing whatever the TriggerTurboProcess setting chose when the
            // object was built.
            if (IS_PROCESS)
                tablename = "P_HTRX_TRAX";
            else
                tablename = "P_HTRX";

            // Delegates to the four-argument overload, which reads tablename when it builds its
            // SQL text, so the assignment above must come first.
            return LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL);
        }

        /// <summary>
        /// This method retrieves all records from the database using the
        /// period, cycle and employee code.
        /// </summary>
        public virtual bool LoadByKey(String PERIOD, String CYCLE, String EMPCODE, char TRIAL)
        {
            // Loads the NPL_DAY rows for one period, cycle and employee. The arguments are bound
            // as given, without the Trim that the two-key overload applies, so leading or trailing
            // spaces go to the database unchanged.
            bool success = false;

            Dictionary<string, object> keys = new Dictionary<string, object>();
            keys.Add(GetParamSyntax() + "PERIOD", PERIOD);
            keys.Add(GetParamSyntax() + "CYCLE", CYCLE);
            keys.Add(GetParamSyntax() + "EMPCODE", EMPCODE);

            IDbCommand cmdToExecute = CreateParameters(keys);
            cmdToExecute.Connection = GetConnection();
            cmdToExecute.Transaction = GetTransaction();
            cmdToExecute.CommandType = CommandType.Text;
            if (TRIAL == 'T')
                //--06052015 - Dynamic Table selection
                cmdToExecute.CommandText = "SELECT " + GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE = 'NPL_DAY' AND TRIAL_RUN='T';";
            else
                //--06052015 - Dynamic Table selection
                cmdToExecute.CommandText = "SELECT " + GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE = 'NPL_DAY' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmdToExecute;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                success = true;
            }
            keys.Clear();
            return success;
        }
        /// <summary>
        /// This method retrieves the infant care leave records from the database using the
        /// period, cycle and employee code.
        /// </summary>
        public virtual bool LoadInfantLeaveByKey(String PERIOD, String CYCLE, String EMPCODE, char TRIAL)
        {
            // Works like the period, cycle and employee lookup, but filters on four fixed PAYCODE
            // values instead of TRANSTYPE. It can therefore return rows of any transaction type
            // that carry one of those codes.
            bool success = false;

            Dictionary<string, object> keys = new Dictionary<string, object>();
            keys.Add(GetParamSyntax() + "PERIOD", PERIOD);
            keys.Add(GetParamSyntax() + "CYCLE", CYCLE);
            keys.Add(GetParamSyntax() + "EMPCODE", EMPCODE);

            IDbCommand cmdToExecute = CreateParameters(keys);
            cmdToExecute.Connection = GetConnection();
            cmdToExecute.Transaction = GetTransaction();
            cmdToExecute.CommandType = CommandType.Text;
            if (TRIAL == 'T')
                //--06052015 - Dynamic Table selection
                cmdToExecute.CommandText = "SELECT " + GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE IN ('&INFANT','&INFANTL','&INFANTO','&INFANTN') AND TRIAL_RUN='T';";
            else
                //--06052015 - Dynamic Table selection
                cmdToExecute.CommandText = "SELECT " + GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE IN ('&INFANT','&INFANTL','&INFANTO','&INFANTN') AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmdToExecute;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                success = true;
            }
            keys.Clear();
            return success;
        }

        /// <summary>
        /// This method retrieves all records from the database using the
        /// period, cycle, employee code and pay code.
        /// </summary>
        public virtual bool LoadByKey(String PERIOD, String CYCLE, String EMPCODE, String PAYCODE, char TRIAL)
        {
            // Narrows the period, cycle and employee lookup to one PAYCODE. When several rows
            // match, currentRow is the first of them, and Rewind followed by MoveNext reaches the
            // rest.
            bool success = false;

            Dictionary<string, object> keys = new Dictionary<string, object>();
            keys.Add(GetParamSyntax() + "PERIOD", PERIOD);
            keys.Add(GetParamSyntax() + "CYCLE", CYCLE);
            keys.Add(GetParamSyntax() + "EMPCODE", EMPCODE);
            keys.Add(GetParamSyntax() + "PAYCODE", PAYCODE);

            IDbCommand cmdToExecute = CreateParameters(keys);
            cmdToExecute.Connection = GetConnection();
            cmdToExecute.Transaction = GetTransaction();
            cmdToExecute.CommandType = CommandType.Text;
            if (TRIAL == 'T')
                //--06052015 - Dynamic Table selection
                cmdToExecute.CommandText = "SELECT " + GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND TRANSTYPE='NPL_DAY' AND TRIAL_RUN='T';";
            else
                //--06052015 - Dynamic Table selection
                cmdToExecute.CommandText = "SELECT " + GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND TRANSTYPE='NPL_DAY' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmdToExecute;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                success = true;
            }
            keys.Clear();
            return success;

        }

        /// <summary>
        /// Looks up rows by period, employee and pay code across all cycles. Each argument is
        /// trimmed, as in the two-key LoadByKey, so a null argument throws before the query is
        /// built.
        /// </summary>
        public virtual bool LoadByKey2(String PERIOD, String EMPCODE, String PAYCODE, char TRIAL)
        {
            bool success = false;

            Dictionary<string, object> keys = new Dictionary<string, object>();
            keys.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());
            keys.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim());
            keys.Add(GetParamSyntax() + "PAYCODE", PAYCODE.Trim());

            IDbCommand cmdToExecute = CreateParameters(keys);
            cmdToExecute.Connection = GetConnection();
            cmdToExecute.CommandType = CommandType.Text;
            if (TRIAL == 'T')
                //--06052015 - Dynamic Table selection
                cmdToExecute.CommandText = "SELECT " + GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND TRANSTYPE = 'NPL_DAY' AND TRIAL_RUN='T';";
            else
                //--06052015 - Dynamic Table selection
                cmdToExecute.CommandText = "SELECT " + GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND TRANSTYPE = 'NPL_DAY' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";
            // Here the transaction is attached after the SQL text, unlike in the other loaders.
            // The order makes no difference as long as both are set before Fill runs.
            cmdToExecute.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmdToExecute;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                success = true;
            }
            keys.Clear();
            return success;

        }
        /// <summary>
        /// This method saves the cuurent row to the database based on the
        /// state of the row
        /// </summary>
        public virtual void Save(Int32 iSelection)
        {
            // Writes every pending change in Tables[0] back with one adapter Update. iSelection
            // chooses the column set of the insert and update: 1, 2 and 3 select narrower sets,
            // and any other number selects the full set. The SQL text of each command is built
            // from the current param values, so the setters must have run before this call.
            bool isNew = false;
            bool isDirty = false;
            bool isDeleted = false;
            try
            {
                if (dataSet.Tables[0].Rows.Count > 0)
                {
                    // A foreach over Rows also visits rows in the Deleted state, because Delete on
                    // a loaded row only marks it until Update runs. The loop records only which
                    // states occur.
                    foreach (DataRow row in dataSet.Tables[0].Rows)
                    {
                        switch (row.RowState)
                        {
                            case DataRowState.Added:
                                isNew = true;
                                break;
                            case DataRowState.Modified:
                                isDirty = true;
                                break;
                            case DataRowState.Deleted:
                                isDeleted = true;
                                break;
                            default:
                                break;
                        }
                    }
                }
                // A command is built only for a state that some row is in, so the fresh adapter
                // gets no command for a state that has no rows.
                dataAdapter = GetAdapter();
                if (isNew)
                {
                    // CreateInsertCommand reads param through the indexer. Every key it names must
                    // exist, and the values it passes to ToString must be non-null, or the build
                    // throws before anything is written, and that exception reaches the catch
                    // below.
                    dataAdapter.InsertCommand = CreateInsertCommand(param, iSelection);
                    //--Bug # 0000011/20/2015###Start
                    dataAdapter.InsertCommand.Connection = GetConnection();
                    dataAdapter.InsertCommand.Transaction = GetTransaction();
                    //--Bug # 0000011/20/2015###End
                }
                if (isDirty)
                {
                    dataAdapter.UpdateCommand = CreateUpdateCommand(param, iSelection);
                    //--Bug # 0000011/20/2015###Start
                    dataAdapter.UpdateCommand.Connection = GetConnection();
                    dataAdapter.UpdateCommand.Transaction = GetTransaction();
                    //--Bug # 0000011/20/2015###End
                }
                if (isDeleted)
                {
                    // The delete command takes no iSelection. It always removes the row whose ID
                    // is in param, so set the ID property before calling Save to delete.
                    dataAdapter.DeleteCommand = CreateDeleteCommand(param);
                    //--Bug # 0000011/20/2015###Start
                    dataAdapter.DeleteCommand.Connection = GetConnection();
                    dataAdapter.DeleteCommand.Transaction = GetTransaction();
                    //--Bug # 0000011/20/2015###End
                }

                // Update runs the matching command for each changed row and, on success, accepts
                // the changes. The rows then return to Unchanged, so a second Save with no new
                // edits writes nothing.
                dataAdapter.Update(dataSet);
                // Runs only when Update succeeded, resetting param so the next AddNew starts from
                // zeros and empty strings. On failure, param keeps its values for another attempt.
                InitializeParam();
            }
            catch (Exception exp)
            {
                // Any failure, from a missing key to a database error, is rethrown as a plain
                // Exception that carries only the message text. The original exception object is
                // not attached as the inner exception.
                throw new Exception("Error found with details: \n\t" + exp.Message);
            }
        }
        /// <summary>
        /// Sets DAY on one row, selected by ID, directly in the database with ExecuteNonQuery and
        /// without going through the DataSet. Rows already loaded keep their old DAY value. It
        /// returns true on success and false on any exception, and the exception's message is
        /// discarded.
        /// </summary>
        public bool UpdateDirectSys(Int32 ID, double DAY)
        {
            bool successUD = false;
            //--06052015 - Dynamic Table selection
            string strSQL = "UPDATE " + tablename + " SET DAY=" + GetParamSyntax() + "DAY WHERE ID=" + GetParamSyntax() + "ID; ";
            // Uses its own key dictionary, so the statement does not depend on what param holds.
            Dictionary<string, object> keys = new Dictionary<string, object>();
            keys.Add(GetParamSyntax() + "ID", ID);
            keys.Add(GetParamSyntax() + "DAY", DAY);
            try
            {
                IDbCommand cmdToExecute = CreateParameters(keys);
                cmdToExecute.Connection = GetConnection();
                cmdToExecute.CommandType = CommandType.Text;
                cmdToExecute.CommandText = strSQL;
                //--Bug # 0000011/20/2015###Start
                cmdToExecute.Transaction = GetTransaction();
                //--Bug # 0000011/20/2015###End
                dataAdapter = GetAdapter();
                dataAdapter.UpdateCommand = cmdToExecute;
                dataAdapter.UpdateCommand.ExecuteNonQuery();
                // Empties param completely once the update has run. The setters and
                // InitializeParam add keys back through the indexer, but the Save builders read
                // several keys directly. Call InitializeParam or set those properties before the
                // next Save.
                param.Clear();
                // True here means only that no exception occurred. An ID that matches no row still
                // gives true, because the row count returned by ExecuteNonQuery is not checked.
                successUD = true;
            }
            catch (Exception exp)
            {
                String strErr = exp.Message;
            }
            return successUD;
        }

        /// <summary>
        /// Every command in this class takes its connection from here. The constructor's connection
        /// is used when one was given; otherwise the inherited ActiveConnection is used.
        /// </summary>
        public IDbConnection GetConnection()
        {
            if (connection != null)
                return connection;
            else
                return ActiveConnection;
        }

        /// <summary>
        /// Returns the constructor's transaction. For an object built with the parameterless
        /// constructor it is null, and commands then run without a transaction.
        /// </summary>
        public IDbTransaction GetTransaction()
        {
            return transaction;
        }
        
        /// <summary>
        /// This method removes the current row from the collection 
        /// of dataset rows
        /// </summary>        
        public virtual void DeleteCurrentRow()
        {
            // Marks the current row as Deleted, so Save builds the delete command for it. A row
            // that was added and never saved is instead removed from the table at once, leaving
            // Save nothing to delete for it. When there is no current row, this does nothing.
            if (currentRow != null)
            {
                currentRow.Delete();
            }
        }

        /// <summary>
        /// This method returns the datarowstate of the current
        /// DataRow in the rowset.
        /// </summary>
        /// <returns>
        /// DataRowState enum
        /// </returns>
        public DataRowState RowState()
        {

            // Reports the state of currentRow, for example Added after AddNew, Modified after a
            // setter on a loaded row, or Deleted after DeleteCurrentRow. It returns Detached when
            // there is no current row. Indexing Tables[0] throws when the DataSet has no table, so
            // call this only after a load or AddNew.
            if ((dataSet.Tables[0] != null) && (currentRow != null))
            {
                return currentRow.RowState;
            }
            else
            {
                return DataRowState.Detached;
            }
        }

        /// <summary>
        /// This method returns the number of rows in the rowset
        /// </summary>        
        public int RowCount
        {
            // Counts rows through DefaultView, whose default filter leaves out Deleted rows. With
            // 3 loaded rows, DeleteCurrentRow brings the count to 2 before Save runs. It returns 0
            // while the DataSet has no table.
            get
            {
                int rowcount = 0;
                if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
                {
                    rowcount = dataSet.Tables[0].DefaultView.Count;
                }
                return rowcount;
            }
        }

        /// <summary>
        /// This method points the internal pointer to the
        /// first row in the row collection
        /// </summary>
        public void Rewind()
        {
            // Resets iteration to the first visible row. Clearing both fields first means that
            // with an empty view, currentRow stays null and MoveNext returns false. Tables[0] must
            // exist, because indexing it throws otherwise.
            currentRow = null;
            enumerator = null;
            if (dataSet.Tables[0] != null)
            {
                if (dataSet.Tables[0].DefaultView.Count > 0)
                {
                    enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
                    // An enumerator starts before its first element, so one MoveNext is needed to
                    // land on row 0. With 3 rows: Rewind reads row 0, MoveNext returns true for
                    // row 1, true for row 2, and then false.
                    enumerator.MoveNext();
                    DataRowView drv = (DataRowView)enumerator.Current;
                    currentRow = drv.Row;
                }
            }
        }

        /// <summary>
        /// This method advances the internal pointer to the next row in the rowset   
        /// <returns>
        /// Returns true if the row is not the last row in the collection, otherwise false
        /// </returns>
        /// </summary>
        public bool MoveNext()
        {
            // Advances to the next row of the view enumerated by Rewind. At the end it returns
            // false and leaves currentRow on the last row, so a loop reads the properties first
            // and then calls MoveNext.
            bool retVal = false;
            if ((enumerator != null) && (enumerator.MoveNext()))
            {
                DataRowView drv = (DataRowView)enumerator.Current;
                currentRow = drv.Row;
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Removes the rows of every table but keeps the tables and their columns, so the next load
        /// or AddNew reuses the same schema. It returns true when Tables[0] exists and is empty
        /// afterwards, and false when the DataSet never had a table. Call Rewind or a load before
        /// using the properties again.
        /// </summary>
        public bool ClearDataSet()
        {
            bool retVal = false;
            dataSet.Clear();
            if(dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
                retVal = true;
            return retVal;
        }

        /// <summary>
        /// Returns the live DataSet, not a copy, so row changes made through it are the ones Save
        /// writes back.
        /// </summary>
        public DataSet GetDataSet
        {
            get { return dataSet; }
        }

        /// <summary>
        /// Builds the insert used by Save. The values of the columns wrapped in DoEncryptDecrypt
        /// are converted with ToString, passed through it with false and placed directly in the
        /// VALUES list. The other values go through CreateParameters(param). TRANSTYPE is always
        /// the literal 'NPL_DAY', and ID is never written. Selection 1 writes 10 columns, 2 writes
        /// 20, 3 writes 22, and any other value writes all 34.
        /// </summary>
        protected IDbCommand CreateInsertCommand(Dictionary<string, object> param, Int32 iSelection)
        {

            IDbCommand cmdToExecute = CreateParameters(param);
            cmdToExecute.CommandType = CommandType.Text;
            //--06052015 - Dynamic Table selection
            if (iSelection == 1)
                cmdToExecute.CommandText = "INSERT INTO " + tablename + "(PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, TRANSTYPE, RATE, FREQUENCY, BATCH_GROUP, TRIAL_RUN) VALUES (" + GetParamSyntax() + "PERIOD, " + GetParamSyntax() + "CYCLE, " + GetParamSyntax() + "EMPCODE, " + GetParamSyntax() + "PAYCODE, " + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) + ", 'NPL_DAY', " + GetParamSyntax() + "RATE, " + GetParamSyntax() + "FREQUENCY, " + GetParamSyntax() + "BATCH_GROUP, " + GetParamSyntax() + "TRIAL_RUN);";
            else if (iSelection == 2)
                cmdToExecute.CommandText = "INSERT INTO " + tablename + "(PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, TRANSTYPE, RATE, FREQUENCY, DESCR, NO, COMPANY, DEPARTMENT, CATEGORY, COSTCENTER, FCURR_CODE,SCURR_CODE, BATCH_GROUP, TRIAL_RUN, CPFREFERENCE,EXCHANGE_RATE) VALUES (" + GetParamSyntax() + "PERIOD, " + GetParamSyntax() + "CYCLE, " + GetParamSyntax() + "EMPCODE, " + GetParamSyntax() + "PAYCODE, " + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) + ", 'NPL_DAY', " + DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(), false) + "," + GetParamSyntax() + "FREQUENCY, " + GetParamSyntax() + "DESCR, " + GetParamSyntax() + "NO, " + GetParamSyntax() + "COMPANY, " + GetParamSyntax() + "DEPARTMENT, " + GetParamSyntax() + "CATEGORY, " + GetParamSyntax() + "COSTCENTER, " + GetParamSyntax() + "FCURR_CODE, " + GetParamSyntax() + "SCURR_CODE, " + GetParamSyntax() + "BATCH_GROUP, " + GetParamSyntax() + "TRIAL_RUN, " + GetParamSyntax() + "CPFREFERENCE, " + GetParamSyntax() + "EXCHANGE_RATE);";
            //04072015: change these strings as well due to added column
            else if (iSelection == 3)
                cmdToExecute.CommandText = "INSERT INTO " + tablename + "(PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE,CV_AMT_EE,FAMOUNT_EE, TRANSTYPE, RATE, FREQUENCY, DESCR, NO, COMPANY, DEPARTMENT, CATEGORY, COSTCENTER, FCURR_CODE,SCURR_CODE, BATCH_GROUP, TRIAL_RUN, CPFREFERENCE,EXCHANGE_RATE) VALUES (" + GetParamSyntax() + "PERIOD, " + GetParamSyntax() + "CYCLE, " + GetParamSyntax() + "EMPCODE, " + GetParamSyntax() + "PAYCODE, " + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_EE"].ToString(), false) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_EE"].ToString(), false) + ", 'NPL_DAY', " + DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(), false) + "," + GetParamSyntax() + "FREQUENCY, " + GetParamSyntax() + "DESCR, " + GetParamSyntax() + "NO, " + GetParamSyntax() + "COMPANY, " + GetParamSyntax() + "DEPARTMENT, " + GetParamSyntax() + "CATEGORY, " + GetParamSyntax() + "COSTCENTER, " + GetParamSyntax() + "FCURR_CODE, " + GetParamSyntax() + "SCURR_CODE, " + GetParamSyntax() + "BATCH_GROUP, " + GetParamSyntax() + "TRIAL_RUN, " + GetParamSyntax() + "CPFREFERENCE, " + GetParamSyntax() + "EXCHANGE_RATE);";
            else
            {
                // Builds the full column list. Its values line up one to one with the column
                // names, so a new column must be added at the same position in both lists.
                cmdToExecute.CommandText = "INSERT INTO " + tablename + "(PERIOD, CYCLE, EMPCODE, NO, PAYCODE, SCURR_CODE, AMT_EE, AMT_ER, DEPARTMENT, COSTCENTER, CATEGORY, COMPANY, TRANSTYPE, CPFREFERENCE, CPFTYPE, FCURR_CODE, EXCHANGE_RATE, FAMOUNT_EE, FAMOUNT_ER, RATE, FREQUENCY, FACTOR, OT_TYPE, DESCR, DAY, HOUR, HOURLYRATE, DAILYRATE, DAILYAMT, HOURLYAMT, CV_AMT_EE, CV_AMT_ER, BATCH_GROUP, TRIAL_RUN) VALUES (" + GetParamSyntax() + "PERIOD, " + GetParamSyntax() + "CYCLE, " + GetParamSyntax() + "EMPCODE, " + GetParamSyntax() + "NO, " + GetParamSyntax() + "PAYCODE, " + GetParamSyntax() + "SCURR_CODE, " + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_ER"].ToString(), false) + "," + GetParamSyntax() + "DEPARTMENT, " + GetParamSyntax() + "COSTCENTER, " + GetParamSyntax() + "CATEGORY, " + GetParamSyntax() + "COMPANY, 'NPL_DAY', " + GetParamSyntax() + "CPFREFERENCE, " + GetParamSyntax() + "CPFTYPE, " + GetParamSyntax() + "FCURR_CODE, " + GetParamSyntax() + "EXCHANGE_RATE, " + DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_EE"].ToString(), false) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_ER"].ToString(), false) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(), false) + "," + GetParamSyntax() + "FREQUENCY, " + GetParamSyntax() + "FACTOR, " + GetParamSyntax() + "OT_TYPE, " + GetParamSyntax() + "DESCR, " + GetParamSyntax() + "DAY, " + GetParamSyntax() + "HOUR, " + DoEncryptDecrypt(param[GetParamSyntax() + "HOURLYRATE"].ToString(), false) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "DAILYRATE"].ToString(), false) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "DAILYAMT"].ToString(), false) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "HOURLYAMT"].ToString(), false) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_EE"].ToString(), false) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_ER"].ToString(), false) + "," + GetParamSyntax() + "BATCH_GROUP, " + GetParamSyntax() + "TRIAL_RUN);";
            }

            return cmdToExecute;
        }

        /// <summary>
        /// Builds the update used by Save. Like the insert, it places the DoEncryptDecrypt output
        /// of several param values directly in the SQL text, binds the rest through
        /// CreateParameters(param) and forces TRANSTYPE to 'NPL_DAY'. It matches the target row by
        /// the ID in param, which only the ID setter fills; with the 0 from InitializeParam it
        /// targets ID 0.
        /// </summary>
        protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param, Int32 iSelection)
        {
            IDbCommand cmdToExecute = CreateParameters(param);
            cmdToExecute.CommandType = CommandType.Text;
            //--06052015 - Dynamic Table selection
            if (iSelection == 1)
                cmdToExecute.CommandText = "UPDATE " + tablename + " SET PERIOD = " + GetParamSyntax() + "PERIOD, CYCLE=" + GetParamSyntax() + "CYCLE, EMPCODE=" + GetParamSyntax() + "EMPCODE, PAYCODE = " + GetParamSyntax() + "PAYCODE,AMT_EE = " + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) + ",TRANSTYPE='NPL_DAY',RATE = " + DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(), false) + ",FREQUENCY=" + GetParamSyntax() + "FREQUENCY, BATCH_GROUP=" + GetParamSyntax() + "BATCH_GROUP, TRIAL_RUN=" + GetParamSyntax() + "TRIAL_RUN WHERE ID=" + GetParamSyntax() + "ID;";
            else if (iSelection == 2)
                cmdToExecute.CommandText = "UPDATE " + tablename + " SET PERIOD = " + GetParamSyntax() + "PERIOD, CYCLE=" + GetParamSyntax() + "CYCLE, EMPCODE=" + GetParamSyntax() + "EMPCODE, PAYCODE = " + GetParamSyntax() + "PAYCODE,AMT_EE = " + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) + ", TRANSTYPE='NPL_DAY', RATE = " + DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(), false) + ",SCURR_CODE=" + GetParamSyntax() + "SCURR_CODE,DESCR=" + GetParamSyntax() + "DESCR, NO=" + GetParamSyntax() + "NO, FREQUENCY=" + GetParamSyntax() + "FREQUENCY, COMPANY=" + GetParamSyntax() + "COMPANY, DEPARTMENT=" + GetParamSyntax() + "DEPARTMENT, CATEGORY=" + GetParamSyntax() + "CATEGORY, COSTCENTER=" + GetParamSyntax() + "COSTCENTER, FCURR_CODE=" + GetParamSyntax() + "FCURR_CODE,EXCHANGE_RATE =" + GetParamSyntax() + "EXCHANGE_RATE, BATCH_GROUP=" + GetParamSyntax() + "BATCH_GROUP, TRIAL_RUN=" + GetParamSyntax() + "TRIAL_RUN, CPFREFERENCE=" + GetParamSyntax() + "CPFREFERENCE WHERE ID=" + GetParamSyntax() + "ID;";
            //04072015: change these strings as well due to added column
            else if (iSelection == 3)
                cmdToExecute.CommandText = "UPDATE " + tablename + " SET PERIOD = " + GetParamSyntax() + "PERIOD, CYCLE=" + GetParamSyntax() + "CYCLE, EMPCODE=" + GetParamSyntax() + "EMPCODE, PAYCODE = " + GetParamSyntax() + "PAYCODE,AMT_EE = " + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) + ",FAMOUNT_EE = " + DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_EE"].ToString(), false) + ",CV_AMT_EE =" + DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_EE"].ToString(), false) + ", TRANSTYPE='NPL_DAY', RATE = " + DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(), false) + ",SCURR_CODE=" + GetParamSyntax() + "SCURR_CODE,DESCR=" + GetParamSyntax() + "DESCR, NO=" + GetParamSyntax() + "NO, FREQUENCY=" + GetParamSyntax() + "FREQUENCY, COMPANY=" + GetParamSyntax() + "COMPANY, DEPARTMENT=" + GetParamSyntax() + "DEPARTMENT, CATEGORY=" + GetParamSyntax() + "CATEGORY, COSTCENTER=" + GetParamSyntax() + "COSTCENTER, FCURR_CODE=" + GetParamSyntax() + "FCURR_CODE,EXCHANGE_RATE =" + GetParamSyntax() + "EXCHANGE_RATE, BATCH_GROUP=" + GetParamSyntax() + "BATCH_GROUP, TRIAL_RUN=" + GetParamSyntax() + "TRIAL_RUN, CPFREFERENCE=" + GetParamSyntax() + "CPFREFERENCE WHERE ID=" + GetParamSyntax() + "ID;";
            else
            {
                // Full SET list for any iSelection other than 1, 2 or 3. It writes the same 34
                // columns as the full insert.
                cmdToExecute.CommandText = "UPDATE " + tablename + " SET PERIOD = " + GetParamSyntax() + "PERIOD, CYCLE=" + GetParamSyntax() + "CYCLE, EMPCODE=" + GetParamSyntax() + "EMPCODE, NO=" + GetParamSyntax() + "NO, PAYCODE = " + GetParamSyntax() + "PAYCODE, SCURR_CODE = " + GetParamSyntax() + "SCURR_CODE,AMT_EE = " + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) + ",AMT_ER = " + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_ER"].ToString(), false) + ",DEPARTMENT=" + GetParamSyntax() + "DEPARTMENT, COSTCENTER=" + GetParamSyntax() + "COSTCENTER, CATEGORY=" + GetParamSyntax() + "CATEGORY, COMPANY=" + GetParamSyntax() + "COMPANY, TRANSTYPE='NPL_DAY', CPFREFERENCE=" + GetParamSyntax() + "CPFREFERENCE, CPFTYPE=" + GetParamSyntax() + "CPFTYPE, FCURR_CODE=" + GetParamSyntax() + "FCURR_CODE, EXCHANGE_RATE =" + GetParamSyntax() + "EXCHANGE_RATE,FAMOUNT_EE = " + DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_EE"].ToString(), false) + ",FAMOUNT_ER = " + DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_ER"].ToString(), false) + ",RATE = " + DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(), false) + ",FREQUENCY=" + GetParamSyntax() + "FREQUENCY, FACTOR=" + GetParamSyntax() + "FACTOR, OT_TYPE=" + GetParamSyntax() + "OT_TYPE, DESCR=" + GetParamSyntax() + "DESCR, DAY=" + GetParamSyntax() + "DAY, HOUR=" + GetParamSyntax() + "HOUR,HOURLYRATE = " + DoEncryptDecrypt(param[GetParamSyntax() + "HOURLYRATE"].ToString(), false) + ",DAILYRATE = " + DoEncryptDecrypt(param[GetParamSyntax() + "DAILYRATE"].ToString(), false) + ",DAILYAMT = " + DoEncryptDecrypt(param[GetParamSyntax() + "DAILYAMT"].ToString(), false) + ",HOURLYAMT = " + DoEncryptDecrypt(param[GetParamSyntax() + "HOURLYAMT"].ToString(), false) + ",CV_AMT_EE =" + DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_EE"].ToString(), false) + ",CV_AMT_ER =" + DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_ER"].ToString(), false) + ",BATCH_GROUP=" + GetParamSyntax() + "BATCH_GROUP, TRIAL_RUN=" + GetParamSyntax() + "TRIAL_RUN WHERE ID=" + GetParamSyntax() + "ID;";
            }

            return cmdToExecute;
        }

        /// <summary>
        /// Builds the delete used by Save. It binds the whole param dictionary, but its SQL uses
        /// only ID, so only that key affects the result. It calls ToString on no value and does not
        /// depend on iSelection.
        /// </summary>
        protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
        {

            IDbCommand cmdToExecute = CreateParameters(param);
            cmdToExecute.CommandType = CommandType.Text;
                //--06052015 - Dynamic Table selection
            cmdToExecute.CommandText = "DELETE FROM " + tablename + " WHERE ID =" + GetParamSyntax() + "ID;";

            return cmdToExecute;
        }

        /// <summary>
        /// The getter reads currentRow, while the setter writes only to param. Assigning ID
        /// therefore chooses the row that Save updates or deletes without changing the loaded row.
        /// The getter's cast is an unboxing cast, so a DBNull or a boxed Int64 fails inside the try
        /// and the catch returns 0.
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
            set
            {
                param[GetParamSyntax() + "ID"] = value;
            }
        }
        /// <summary>
        /// Like every column setter below, this writes both to currentRow and to param. The row
        /// change puts a loaded row in the Modified state so Save builds the update, and param
        /// supplies the value the command sends. The getter turns a missing row or a DBNull value
        /// into an empty string through the catch.
        /// </summary>
        public virtual String PERIOD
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
            set
            {
                currentRow["PERIOD"] = value;
                param[GetParamSyntax() + "PERIOD"] = value;
            }
        }
        /// <summary>
        /// BATCH_GROUP is written by every insert and update selection, always as a bound
        /// parameter.
        /// </summary>
        public virtual String BATCH_GROUP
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
                param[GetParamSyntax() + "BATCH_GROUP"] = value;
            }
        }
        public virtual String CYCLE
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
        public virtual String EMPCODE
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
                param[GetParamSyntax() + "EMPCODE"] = value;
            }
        }
        /// <summary>
        /// The Int32 unboxing cast means a NO value stored as any other integer type reads as 0.
        /// Selections 2, 3 and the full set write NO, but selection 1 does not.
        /// </summary>
        public virtual Int32 NO
        {
            get
            {
                try
                {
                    return (Int32)currentRow["NO"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["NO"] = value;
                param[GetParamSyntax() + "NO"] = value;
            }
        }
        public virtual String PAYCODE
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
        /// <summary>
        /// Selections 2, 3 and the full set write SCURR_CODE as a bound parameter, but selection 1
        /// does not.
        /// </summary>
        public virtual String SCURR_CODE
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
                param[GetParamSyntax() + "SCURR_CODE"] = value;
            }
        }
        /// <summary>
        /// Each numeric getter uses a Double unboxing cast, so it returns the value only when the
        /// row holds a boxed double. A decimal such as 12.5m gives 0.0 through the catch. The
        /// setter stores the plain number, and any DoEncryptDecrypt step happens only when Save
        /// builds its SQL.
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
                    return 0.0;
                }
            }
            set
            {
                currentRow["AMT_EE"] = value;
                param[GetParamSyntax() + "AMT_EE"] = value;
            }
        }
        /// <summary>
        /// Only the full insert and update write AMT_ER, so a Save with selection 1, 2 or 3 does
        /// not store it.
        /// </summary>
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
                    return 0.0;
                }
            }
            set
            {
                currentRow["AMT_ER"] = value;
                param[GetParamSyntax() + "AMT_ER"] = value;
            }
        }
        /// <summary>
        /// Selections 2, 3 and the full set write DEPARTMENT, and likewise COSTCENTER, CATEGORY and
        /// COMPANY below, but selection 1 does not.
        /// </summary>
        public virtual String DEPARTMENT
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
        public virtual String COSTCENTER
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
        public virtual String CATEGORY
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
        public virtual String COMPANY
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
        /// <summary>
        /// The setter changes the row and param, but every insert and update writes the literal
        /// 'NPL_DAY' into TRANSTYPE. The value set here is therefore not what Save stores.
        /// </summary>
        public virtual String TRANSTYPE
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
                currentRow["TRANSTYPE"] = value;
                param[GetParamSyntax() + "TRANSTYPE"] = value;
            }
        }
        /// <summary>
        /// Selections 2, 3 and the full set write CPFREFERENCE, but selection 1 does not.
        /// </summary>
        public virtual String CPFREFERENCE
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
                param[GetParamSyntax() + "CPFREFERENCE"] = value;
            }
        }
        /// <summary>
        /// Only the full insert and update write CPFTYPE.
        /// </summary>
        public virtual String CPFTYPE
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
                param[GetParamSyntax() + "CPFTYPE"] = value;
            }
        }
        public virtual String FCURR_CODE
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
        /// <summary>
        /// Selections 2, 3 and the full set write EXCHANGE_RATE as an ordinary bound parameter, but
        /// selection 1 does not.
        /// </summary>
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
                    return 0.0;
                }
            }
            set
            {
                currentRow["EXCHANGE_RATE"] = value;
                param[GetParamSyntax() + "EXCHANGE_RATE"] = value;
            }
        }
        /// <summary>
        /// Only the full insert and update write FAMOUNT_ER.
        /// </summary>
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
                    return 0.0;
                }
            }
            set
            {
                currentRow["FAMOUNT_ER"] = value;
                param[GetParamSyntax() + "FAMOUNT_ER"] = value;
            }
        }
        /// <summary>
        /// Selection 3 and the full set write FAMOUNT_EE, in both cases through DoEncryptDecrypt.
        /// </summary>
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
                    return 0.0;
                }
            }
            set
            {
                currentRow["FAMOUNT_EE"] = value;
                param[GetParamSyntax() + "FAMOUNT_EE"] = value;
            }
        }
        /// <summary>
        /// FREQUENCY is written by every insert and update selection, always as a bound parameter.
        /// </summary>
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
                    return 0.0;
                }
            }
            set
            {
                currentRow["FREQUENCY"] = value;
                param[GetParamSyntax() + "FREQUENCY"] = value;
            }
        }
        /// <summary>
        /// GetPHTRXQuery reads RATE through DoEncryptDecrypt, so the getter returns whatever that
        /// expression yields for the row.
        /// </summary>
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
                    return 0.0;
                }
            }
            set
            {
                currentRow["RATE"] = value;
                param[GetParamSyntax() + "RATE"] = value;
            }
        }
        /// <summary>
        /// Only the full insert and update write FACTOR. Updates with selections 1 to 3 leave the
        /// stored FACTOR unchanged, and inserts with them omit it.
        /// </summary>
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
                    return 0.0;
                }
            }
            set
            {
                currentRow["FACTOR"] = value;
                param[GetParamSyntax() + "FACTOR"] = value;
            }
        }
        /// <summary>
        /// Only the full insert and update write OT_TYPE.
        /// </summary>
        public virtual String OT_TYPE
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
                param[GetParamSyntax() + "OT_TYPE"] = value;
            }
        }
        /// <summary>
        /// Selections 2, 3 and the full set write DESCR, but selection 1 does not.
        /// </summary>
        public virtual String DESCR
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
                param[GetParamSyntax() + "DESCR"] = value;
            }
        }
        /// <summary>
        /// Save writes DAY only with the full column set, and UpdateDirectSys changes it by ID
        /// without going through Save.
        /// </summary>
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
                    return 0.0;
                }
            }
            set
            {
                currentRow["DAY"] = value;
                param[GetParamSyntax() + "DAY"] = value;
            }
        }
        /// <summary>
        /// Only the full insert and update write HOUR, as a bound parameter.
        /// </summary>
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
                    return 0.0;
                }
            }
            set
            {
                currentRow["HOUR"] = value;
                param[GetParamSyntax() + "HOUR"] = value;
            }
        }
        /// <summary>
        /// Only the full insert and update write HOURLYRATE, and likewise DAILYRATE, DAILYAMT and
        /// HOURLYAMT below, each through DoEncryptDecrypt.
        /// </summary>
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
                    return 0.0;
                }
            }
            set
            {
                currentRow["HOURLYRATE"] = value;
                param[GetParamSyntax() + "HOURLYRATE"] = value;
            }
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
                    return 0.0;
                }
            }
            set
            {
                currentRow["DAILYRATE"] = value;
                param[GetParamSyntax() + "DAILYRATE"] = value;
            }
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
                    return 0.0;
                }
            }
            set
            {
                currentRow["DAILYAMT"] = value;
                param[GetParamSyntax() + "DAILYAMT"] = value;
            }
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
                    return 0.0;
                }
            }
            set
            {
                currentRow["HOURLYAMT"] = value;
                param[GetParamSyntax() + "HOURLYAMT"] = value;
            }
        }
        /// <summary>
        /// Selection 3 and the full set write CV_AMT_EE through DoEncryptDecrypt. CV_AMT_ER below
        /// is written only by the full set.
        /// </summary>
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
                    return 0.0;
                }
            }
            set
            {
                currentRow["CV_AMT_EE"] = value;
                param[GetParamSyntax() + "CV_AMT_EE"] = value;
            }
        }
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
                    return 0.0;
                }
            }
            set
            {
                currentRow["CV_AMT_ER"] = value;
                param[GetParamSyntax() + "CV_AMT_ER"] = value;
            }
        }
        /// <summary>
        /// Every selection writes TRIAL_RUN. The loaders treat 'T' as trial and every other value,
        /// NULL included, as non-trial, so a row saved with 'N' or an empty string is found by any
        /// TRIAL argument other than 'T'.
        /// </summary>
        public virtual String TRIAL_RUN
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
                param[GetParamSyntax() + "TRIAL_RUN"] = value;
            }
        }

        /// <summary>
        /// Names for the 35 columns mapped here, matching the param keys without the GetParamSyntax
        /// prefix. They can be used as DataRow indexers on the table returned by GetDataSet.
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
    }
}
