/*
 * Reads and writes payroll transaction rows whose TRANSTYPE is 'LEAVE', with trial-run rows kept
 * apart from the rest by the TRIAL_RUN column. One DataSet holds the rows: AddNew fills an empty
 * table to get the columns, and the LoadAll and LoadByKey methods fill it from the database. A
 * cursor made of currentRow and an enumerator over the table's DefaultView is placed by Rewind and
 * moved by MoveNext. The typed properties read from currentRow, and their setters write both
 * currentRow and the param dictionary. Save builds insert, update and delete commands from param
 * and pushes the DataSet's changes through the adapter, so setters or InitializeParam must fill
 * param before Save is called.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;

using Lorrerex.PayrollCore.Connection;
using Lorrerex.DbUtil;
using System.Configuration;


namespace Lorrerex.PayrollCore.DataAccess
{
    /// <summary>
    /// Extends myDBConnect, which supplies GetCommand, GetAdapter, CreateParameters,
    /// GetParamSyntax, DoEncryptDecrypt, ActiveConnection and GetConnectString. Every command this
    /// class builds is given the connection from GetConnection and the transaction from
    /// GetTransaction, so work done through one instance stays inside the caller's transaction when
    /// one is supplied.
    /// </summary>
    public class _P_DTRXLV : myDBConnect
    {
        /// <summary>
        /// Stays null when the parameterless constructor is used. Commands are then given a null
        /// transaction.
        /// </summary>
        public IDbTransaction transaction;
        /// <summary>
        /// Each load and each Save replaces this adapter, so it always holds the last one used.
        /// </summary>
        public IDbDataAdapter dataAdapter;
        /// <summary>
        /// Takes priority over the base class's ActiveConnection in GetConnection when it is set.
        /// </summary>
        public IDbConnection connection;
        /// <summary>
        /// The row that every property getter and setter works on. It is null until a load finds a
        /// row or AddNew runs, and then setters throw, while getters fall back to their default.
        /// </summary>
        private DataRow currentRow = null;
        /// <summary>
        /// Walks the table's DefaultView. Only Rewind creates it, so MoveNext returns false until
        /// Rewind has run.
        /// </summary>
        private System.Collections.IEnumerator enumerator = null;
        /// <summary>
        /// The 1=0 condition makes this query return no rows, so filling with it only creates the
        /// table's columns. It names P_HTRX directly, whatever tablename holds.
        /// </summary>
        private string SelectSQL = "SELECT * FROM P_HTRX WHERE TRANSTYPE = 'LEAVE' AND 1=0";
        /// <summary>
        /// All loads fill this same DataSet, and its first table is the one the cursor, RowCount
        /// and Save work on.
        /// </summary>
        protected DataSet dataSet = new DataSet();
        /// <summary>
        /// Pending column values keyed by the GetParamSyntax prefix plus the column name. The
        /// setters mirror values into it, and the insert, update and delete commands are built from
        /// it.
        /// </summary>
        public Dictionary<string, object> param = new Dictionary<string, object>();
        /// <summary>
        /// Read from configuration once per instance: P_HTRX_TRAX when the TriggerTurboProcess
        /// setting is exactly "1", and P_HTRX when the setting is missing or holds any other value.
        /// </summary>
        private string tablename = ((ConfigurationManager.AppSettings["TriggerTurboProcess"] != null && ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1") ? "P_HTRX_TRAX" : "P_HTRX");

        /// <summary>
        /// Column-name constants used as DataRow indexers by the properties and as the suffix of
        /// each param key.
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
            public const string TRIAL_RUN = "TRIAL_RUN";
            public const string BATCH_GROUP = "BATCH_GROUP";
        }


        /// <summary>
        /// Creates an entry in param for every ColumnNames constant, so later indexer writes and
        /// the lookups in the command builders find their keys. The values stay null until
        /// InitializeParam or a setter replaces them.
        /// </summary>
        public _P_DTRXLV()
        {
            // populate params
            // ID
            param.Add(GetParamSyntax() + "ID", null);
            // PERIOD
            param.Add(GetParamSyntax() + "PERIOD", null);
            // CYCLE
            param.Add(GetParamSyntax() + "CYCLE", null);
            // EMPCODE
            param.Add(GetParamSyntax() + "EMPCODE", null);
            // NO
            param.Add(GetParamSyntax() + "NO", null);
            // PAYCODE
            param.Add(GetParamSyntax() + "PAYCODE", null);
            // SCURR_CODE
            param.Add(GetParamSyntax() + "SCURR_CODE", null);
            // AMT_EE
            param.Add(GetParamSyntax() + "AMT_EE", null);
            // AMT_ER
            param.Add(GetParamSyntax() + "AMT_ER", null);
            // DEPARTMENT
            param.Add(GetParamSyntax() + "DEPARTMENT", null);
            // COSTCENTER
            param.Add(GetParamSyntax() + "COSTCENTER", null);
            // CATEGORY
            param.Add(GetParamSyntax() + "CATEGORY", null);
            // COMPANY
            param.Add(GetParamSyntax() + "COMPANY", null);
            // CPFREFERENCE
            param.Add(GetParamSyntax() + "CPFREFERENCE", null);
            // TRANSTYPE
            param.Add(GetParamSyntax() + "TRANSTYPE", null);
            // CPFTYPE
            param.Add(GetParamSyntax() + "CPFTYPE", null);
            // EXCHANGE_RATE
            param.Add(GetParamSyntax() + "EXCHANGE_RATE", null);
            // FCURR_CODE
            param.Add(GetParamSyntax() + "FCURR_CODE", null);
            // FAMOUNT_EE
            param.Add(GetParamSyntax() + "FAMOUNT_EE", null);
            // FAMOUNT_ER
            param.Add(GetParamSyntax() + "FAMOUNT_ER", null);
            // FREQUENCY
            param.Add(GetParamSyntax() + "FREQUENCY", null);
            // RATE
            param.Add(GetParamSyntax() + "RATE", null);
            // FACTOR
            param.Add(GetParamSyntax() + "FACTOR", null);
            // OT_TYPE
            param.Add(GetParamSyntax() + "OT_TYPE", null);
            // DESCR
            param.Add(GetParamSyntax() + "DESCR", null);
            // DAY
            param.Add(GetParamSyntax() + "DAY", null);
            // HOUR
            param.Add(GetParamSyntax() + "HOUR", null);
            // HOURLYRATE
            param.Add(GetParamSyntax() + "HOURLYRATE", null);
            // DAILYRATE
            param.Add(GetParamSyntax() + "DAILYRATE", null);
            // DAILYAMT
            param.Add(GetParamSyntax() + "DAILYAMT", null);
            // HOURLYAMT
            param.Add(GetParamSyntax() + "HOURLYAMT", null);
            // CV_AMT_EE
            param.Add(GetParamSyntax() + "CV_AMT_EE", null);
            // CV_AMT_ER
            param.Add(GetParamSyntax() + "CV_AMT_ER", null);
            // TRIAL_RUN
            param.Add(GetParamSyntax() + "TRIAL_RUN", null);
            // BATCH_GROUP
            param.Add(GetParamSyntax() + "BATCH_GROUP", null);
        }

        /// <summary>
        /// Commands then use this transaction together with the base class's ActiveConnection.
        /// </summary>
        public _P_DTRXLV(IDbTransaction transaction) : this()
        {
            this.transaction = transaction;
        }

        /// <summary>
        /// Both the connection and the transaction passed in are used for every command in place of
        /// ActiveConnection.
        /// </summary>
        public _P_DTRXLV(IDbConnection connection, IDbTransaction transaction) : this()
        {
            this.transaction = transaction;
            this.connection = connection;
        }

        /// <summary>
        /// Resets every param value to 0 for numeric columns or "" for text columns. The command
        /// builders call ToString on these values, so they need non-null entries. Save calls this
        /// method after a successful update, which leaves ID at 0 for the next update or delete.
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
            param[GetParamSyntax() + "TRIAL_RUN"] = "";
            param[GetParamSyntax() + "BATCH_GROUP"] = "";
        }

        /// <summary>
        /// Appends a blank row and makes it the current row, so the setters that follow fill its
        /// columns. The row enters the table in the Added state, which is the state Save uses to
        /// decide to build the insert command.
        /// </summary>
        public virtual void AddNew()
        {
            // Only the first call, when the DataSet has no table yet, runs the query. Later calls
            // reuse the table that already exists, including one filled by a load.
            if (dataSet.Tables.Count == 0)
            {
                IDbCommand cmd = GetCommand();
                cmd.Connection = GetConnection();
                cmd.CommandType = CommandType.Text;
                cmd.Transaction = GetTransaction();
                // SelectSQL returns no rows, so Fill only creates a table with the right columns
                // for NewRow to follow.
                cmd.CommandText = SelectSQL;

                dataAdapter = GetAdapter();
                dataAdapter.SelectCommand = cmd;
                dataAdapter.Fill(dataSet);
            }

            // Only currentRow changes here. The enumerator is left as it was, so an earlier Rewind
            // position doesn't include the new row.
            currentRow = dataSet.Tables[0].NewRow();
            dataSet.Tables[0].Rows.Add(currentRow);
        }

        /// <summary>
        /// Builds the column list shared by every load. For each amount or rate column, the text
        /// that DoEncryptDecrypt returns for the column name with true is spliced in place of the
        /// plain bracketed name. Some columns selected here, such as SPLIT_AMT, SECTION and
        /// DIVISION, have no property in this class and can only be reached through GetDataSet.
        /// </summary>
        protected string GetPHTRXQuery()
        {
            string select_query = "[ID],[PERIOD] ,[CYCLE] ,[EMPCODE],[NO],[PAYCODE]," + DoEncryptDecrypt("AMT_EE", true) + "," + DoEncryptDecrypt("AMT_ER", true) + ",[DEPARTMENT] ,[COSTCENTER],[CATEGORY],[COMPANY] \r\n ,[TRANSTYPE] ,[CPFREFERENCE],[CPFTYPE],[CURR_CODE],[FAMOUNT]," + DoEncryptDecrypt("RATE", true) + ",[FREQUENCY],[OT_TYPE],[DESCR],[DAY],[HOUR]," + DoEncryptDecrypt("HOURLYRATE", true) + "\r\n ," + DoEncryptDecrypt("DAILYRATE", true) + "," + DoEncryptDecrypt("DAILYAMT", true) + "," + DoEncryptDecrypt("HOURLYAMT", true) + ",[SCURR_CODE],[FCURR_CODE],[EXCHANGE_RATE]," + DoEncryptDecrypt("FAMOUNT_EE", true) + ",[FAMOUNT_ER]," + DoEncryptDecrypt("CV_AMT_EE", true) + "," + DoEncryptDecrypt("CV_AMT_ER", true) + "\r\n ,[BASE_EXCHANGE_RATE],[FACTOR],[BATCH_GROUP],[TRIAL_RUN],[SPLIT_AMT],[SECTION],[DIVISION],[CLASSIFICATION_CODE]";

            return select_query;
        }

        /// <summary>
        /// Loads every LEAVE row in the trial or non-trial set, then rewinds so currentRow is on
        /// the first row and MoveNext can step through the rest. Returns true when the table holds
        /// any rows after the fill.
        /// </summary>
        public virtual bool LoadAll(Char TRIAL)
        {
            bool success = false;
            IDbDataAdapter da;

            // 'T' selects only trial rows. Any other character selects the rest, and the IS NULL
            // branch is needed because in SQL NULL<>'T' is not true, so rows with an empty
            // TRIAL_RUN would otherwise be lost.
            if (TRIAL == 'T')
                da = GetAdapter("SELECT " + GetPHTRXQuery() + " FROM " + tablename + " WHERE TRANSTYPE = 'LEAVE' AND TRIAL_RUN ='T';", GetConnectString);
            else
                da = GetAdapter("SELECT " + GetPHTRXQuery() + " FROM " + tablename + " WHERE TRANSTYPE = 'LEAVE' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);" , GetConnectString);

            // Replaces the adapter's transaction and connection with this instance's, so the query
            // runs inside the caller's transaction when one is set.
            da.SelectCommand.Transaction = GetTransaction();
            da.SelectCommand.Connection = GetConnection();
            // Fill adds to whatever the first table already holds. To get only this query's rows,
            // call ClearDataSet first, because otherwise the row-count test below also counts rows
            // left from earlier loads.
            da.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                success = true;
            }
            // Rewind starts again at the first row of the DefaultView, so currentRow ends up on
            // the view's first row and not only on the table's first row.
            Rewind();
            return (success);
        }

        /// <summary>
        /// Looks up one row by ID in the trial or non-trial set. Unlike the other overloads, this
        /// query has no TRANSTYPE condition. Rewind isn't called, so MoveNext returns false until
        /// Rewind has been called.
        /// </summary>
        public virtual bool LoadByKey(int ID, Char TRIAL)
        {
            bool success = false;
            // A local dictionary hides the param field, so the values waiting for Save are not
            // changed by a lookup.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "ID", ID);
            IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.Transaction = GetTransaction();
            cmd.CommandType = CommandType.Text;

            // The ID goes in as a bound parameter. The trial condition works as in LoadAll.
            if (TRIAL == 'T')
                cmd.CommandText = "SELECT " + GetPHTRXQuery() + " FROM " + tablename + " WHERE ID = " + GetParamSyntax() + "ID AND TRIAL_RUN='T';";
            else
                cmd.CommandText = "SELECT " + GetPHTRXQuery() + " FROM " + tablename + " WHERE ID = " + GetParamSyntax() + "ID AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                success = true;
            }
            return (success);
        }


        /// <summary>
        /// Loads the LEAVE rows for one period, cycle and employee, and returns true when the table
        /// has any rows. For example, PERIOD "P1", CYCLE "C1", EMPCODE "E1" and TRIAL 'T' match
        /// only rows with all three values, TRANSTYPE 'LEAVE' and TRIAL_RUN 'T'.
        /// </summary>
        public virtual bool LoadByKey(string PERIOD, string CYCLE, string EMPCODE, Char TRIAL)
        {
            bool success = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "PERIOD", PERIOD);
            param.Add(GetParamSyntax() + "CYCLE", CYCLE);
            param.Add(GetParamSyntax() + "EMPCODE", EMPCODE);
            IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.Transaction = GetTransaction();
            cmd.CommandType = CommandType.Text;
            // The three key values are bound through the local dictionary. Only the trial
            // condition differs between the two branches.
            if (TRIAL == 'T')
                cmd.CommandText = "SELECT " + GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE = 'LEAVE' AND TRIAL_RUN='T';";
            else
                cmd.CommandText = "SELECT " + GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE = 'LEAVE' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                success = true;
            }
            param.Clear();
            return (success);
        }


        /// <summary>
        /// Same as the three-key overload with PAYCODE added to the filter, which narrows the
        /// result to one pay code for that employee in that period and cycle.
        /// </summary>
        public virtual bool LoadByKey(string PERIOD, string CYCLE, string EMPCODE, string PAYCODE, Char TRIAL)
        {
            bool success = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "PERIOD", PERIOD);
            param.Add(GetParamSyntax() + "CYCLE", CYCLE);
            param.Add(GetParamSyntax() + "EMPCODE", EMPCODE);
            param.Add(GetParamSyntax() + "PAYCODE", PAYCODE);
            IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.Transaction = GetTransaction();
            cmd.CommandType = CommandType.Text;
            if (TRIAL == 'T')
                cmd.CommandText = "SELECT " + GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND TRANSTYPE='LEAVE' AND TRIAL_RUN='T';";
            else
                cmd.CommandText = "SELECT " + GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND TRANSTYPE='LEAVE' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                success = true;
            }
            param.Clear();
            return (success);
        }

        /// <summary>
        /// Adds the line number NO to the four-key filter, so PERIOD, CYCLE, EMPCODE, PAYCODE and
        /// NO together select the rows for a single line.
        /// </summary>
        public virtual bool LoadByKey(string PERIOD, string CYCLE, string EMPCODE, string PAYCODE, int NO, Char TRIAL)
        {
            bool success = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "PERIOD", PERIOD);
            param.Add(GetParamSyntax() + "CYCLE", CYCLE);
            param.Add(GetParamSyntax() + "EMPCODE", EMPCODE);
            param.Add(GetParamSyntax() + "PAYCODE", PAYCODE);
            param.Add(GetParamSyntax() + "NO", NO);
            IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.Transaction = GetTransaction();
            cmd.CommandType = CommandType.Text;
            if (TRIAL == 'T')
                cmd.CommandText = "SELECT " + GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND NO = " + GetParamSyntax() + "NO AND TRANSTYPE='LEAVE' AND TRIAL_RUN='T';";
            else
                cmd.CommandText = "SELECT " + GetPHTRXQuery() + " FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND NO = " + GetParamSyntax() + "NO AND TRANSTYPE='LEAVE' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                success = true;
            }
            param.Clear();
            return (success);
        }

        /// <summary>
        /// Writes the table's pending changes to the database. A command is built only for a row
        /// state that is actually present, and each command is given this instance's connection and
        /// transaction. The values of the insert, update and delete come from param as it stands
        /// when Save is called.
        /// </summary>
        public virtual void Save()
        {
            bool bInsert = false;
            bool bUpdate = false;
            bool bDelete = false;
            try
            {
                // Looks at every row, including rows marked Deleted, to set one flag per kind of
                // change. The adapter's Update needs a command for each state it meets.
                if (dataSet.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow row in dataSet.Tables[0].Rows)
                    {
                        switch (row.RowState)
                        {
                            case DataRowState.Added:
                                bInsert = true;
                                break;
                            case DataRowState.Modified:
                                bUpdate = true;
                                break;
                            case DataRowState.Deleted:
                                bDelete = true;
                                break;
                        }
                    }
                }
                // Creates a new adapter, so the select commands used by the loads are not carried
                // into the update.
                dataAdapter = GetAdapter();
                if (bInsert)
                {
                    // The insert text is built from the current param values. If ToString meets a
                    // null entry, the NullReferenceException is caught below and rethrown with its
                    // message.
                    dataAdapter.InsertCommand = CreateInsertCommand(param);
                    dataAdapter.InsertCommand.Connection = GetConnection();
                    dataAdapter.InsertCommand.Transaction = GetTransaction();
                }
                if (bUpdate)
                {
                    dataAdapter.UpdateCommand = CreateUpdateCommand(param);
                    dataAdapter.UpdateCommand.Connection = GetConnection();
                    dataAdapter.UpdateCommand.Transaction = GetTransaction();
                }
                if (bDelete)
                {
                    dataAdapter.DeleteCommand = CreateDeleteCommand(param);
                    dataAdapter.DeleteCommand.Connection = GetConnection();
                    dataAdapter.DeleteCommand.Transaction = GetTransaction();
                }
                // Runs the insert, update or delete command for each changed row in the DataSet.
                dataAdapter.Update(dataSet);
                // Runs only when Update succeeds, so after a failure param keeps the values that
                // were being saved.
                InitializeParam();
            }
            catch (Exception ex)
            {
                // Rethrows as a plain Exception that carries only the original message, so the
                // original exception type is not passed on.
                throw (new Exception("Error found with details: \n\t" + ex.Message));
            }
        }


        /// <summary>
        /// public methods
        /// </summary>
        public IDbConnection GetConnection()
        {
            // The connection given to the constructor wins, and the base class's ActiveConnection
            // is used otherwise.
            if (connection != null)
                return connection;
            else
                return ActiveConnection;
        }

        public IDbTransaction GetTransaction()
        {
            // Null when the instance was built without a transaction.
            return transaction;
        }

        /// <summary>
        /// Calls DataRow.Delete on the current row. A row loaded from the database is marked
        /// Deleted, while a row still in the Added state is removed at once. Save deletes by the ID
        /// in param, so the ID setter must be given this row's ID first.
        /// </summary>
        public virtual void DeleteCurrentRow()
        {
            if (currentRow != null)
            {
                currentRow.Delete();
            }
        }

        /// <summary>
        /// Returns Detached when no row is current. A table must already exist, because indexing
        /// Tables[0] on a DataSet with no tables throws before the null test is checked.
        /// </summary>
        public DataRowState RowState()
        {
            if ((dataSet.Tables[0] != null) && (currentRow != null))
            {
                return (currentRow.RowState);
            }
            else
            {
                return (DataRowState.Detached);
            }
        }

        /// <summary>
        /// Returns 0 before any table exists.
        /// </summary>
        public int RowCount
        {
            get
            {
                int ret = 0;
                if ((dataSet.Tables.Count > 0) && (dataSet.Tables[0] != null))
                {
                    // DefaultView counts only current rows, so rows marked Deleted are not
                    // included. For example, 3 loaded rows with one deleted give 2.
                    ret = (dataSet.Tables[0]).DefaultView.Count;
                }
                return (ret);
            }
        }


        /// <summary>
        /// method to rewind the dataset
        /// </summary>
        public void Rewind()
        {
            // The cursor is cleared first, so an empty view leaves currentRow null and MoveNext
            // returning false.
            currentRow = null;
            enumerator = null;
            // Tables[0] needs a prior load or AddNew, since the indexer throws when the DataSet
            // has no table.
            if (dataSet.Tables[0] != null)
            {
                if (dataSet.Tables[0].DefaultView.Count > 0)
                {
                    // The enumerator is moved once at once, so after Rewind currentRow is already
                    // the first row and MoveNext moves to the second.
                    enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
                    enumerator.MoveNext();
                    DataRowView dr = enumerator.Current as DataRowView;
                    currentRow = dr.Row;
                }
            }

        }


        /// <summary>
        /// method to get next row in dataset
        /// </summary>
        /// <returns>true if got next row</returns>

        public bool MoveNext()
        {
            // Intended use is Rewind, then process currentRow, then repeat while MoveNext returns
            // true. With two rows, the first MoveNext goes to row 2 and the second returns false.
            // When it returns false, currentRow stays on the last row.
            bool success = false;
            // Returns false without moving when Rewind hasn't set up an enumerator, for example
            // right after LoadByKey or AddNew.
            if ((enumerator != null) && (enumerator.MoveNext()))
            {
                DataRowView dr = enumerator.Current as DataRowView;
                currentRow = dr.Row;
                success = true;
            }
            return (success);
        }

        public bool ClearDataSet()
        {
            bool success = false;
            // DataSet.Clear removes the rows but keeps the tables and their columns, so later
            // loads and AddNew reuse the same table.
            dataSet.Clear();
            // Returns true only when a first table exists and is empty afterwards. Before any load
            // or AddNew it returns false.
            if (dataSet.Tables.Count > 0)
                if (dataSet.Tables[0] != null)
                    if (dataSet.Tables[0].Rows.Count == 0)
                        success = true;
            return (success);
        }

        /// <summary>
        /// Returns the DataSet field itself, so changes made through it show up in RowCount, the
        /// cursor and Save.
        /// </summary>
        public DataSet GetDataSet
        {
            get
            {
                return (dataSet);
            }
        }



        /// <summary>
        /// method to create insert statement
        /// </summary>
        protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
        {
            // CreateParameters binds the param dictionary. The command text then refers to some
            // values by placeholder and puts others in directly.
            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            // ID is not in the column list. TRANSTYPE is the literal 'LEAVE', so the TRANSTYPE
            // setter has no effect here. Each amount and rate value is turned into text with
            // ToString, passed to DoEncryptDecrypt with false, and the returned text is put into
            // the VALUES list instead of a placeholder.
            cmd.CommandText =
                                 "INSERT INTO " + tablename + "(PERIOD, CYCLE, EMPCODE, NO, PAYCODE, SCURR_CODE, AMT_EE, AMT_ER, DEPARTMENT, COSTCENTER, CATEGORY, COMPANY, TRANSTYPE, CPFREFERENCE, CPFTYPE, FCURR_CODE, EXCHANGE_RATE, FAMOUNT_EE, FAMOUNT_ER, RATE, FREQUENCY, FACTOR, OT_TYPE, DESCR, DAY, HOUR, HOURLYRATE, DAILYRATE, DAILYAMT, HOURLYAMT, CV_AMT_EE, CV_AMT_ER, TRIAL_RUN, BATCH_GROUP) VALUES (" + GetParamSyntax() + "PERIOD, " + GetParamSyntax() + "CYCLE, " + GetParamSyntax() + "EMPCODE, " + GetParamSyntax() + "NO, " + GetParamSyntax() + "PAYCODE, " + GetParamSyntax() + "SCURR_CODE, " + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_ER"].ToString(), false) + "," + GetParamSyntax() + "DEPARTMENT, " + GetParamSyntax() + "COSTCENTER, " + GetParamSyntax() + "CATEGORY, " + GetParamSyntax() + "COMPANY, 'LEAVE', " + GetParamSyntax() + "CPFREFERENCE, " + GetParamSyntax() + "CPFTYPE, " + GetParamSyntax() + "FCURR_CODE, " + GetParamSyntax() + "EXCHANGE_RATE, " + DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_EE"].ToString(), false) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_ER"].ToString(), false) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(), false) + "," + GetParamSyntax() + "FREQUENCY, " + GetParamSyntax() + "FACTOR, " + GetParamSyntax() + "OT_TYPE, " + GetParamSyntax() + "DESCR, " + GetParamSyntax() + "DAY, " + GetParamSyntax() + "HOUR, " + DoEncryptDecrypt(param[GetParamSyntax() + "HOURLYRATE"].ToString(), false) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "DAILYRATE"].ToString(), false) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "DAILYAMT"].ToString(), false) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "HOURLYAMT"].ToString(), false) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_EE"].ToString(), false) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_ER"].ToString(), false) + "," + GetParamSyntax() + "TRIAL_RUN, " + GetParamSyntax() + "BATCH_GROUP);";

            return (cmd);
        }

        /// <summary>
        /// method to create update statement
        /// </summary>
        protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
        {
            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            // Overwrites every listed column of the row whose ID equals the ID entry in param.
            // Because only the ID setter writes that entry, it must be set to the target row's ID
            // before Save. TRANSTYPE is forced to 'LEAVE', and the amount and rate values are
            // built the same way as in the insert.
            cmd.CommandText =
                              "UPDATE " + tablename + " SET PERIOD = " + GetParamSyntax() + "PERIOD, CYCLE=" + GetParamSyntax() + "CYCLE, EMPCODE=" + GetParamSyntax() + "EMPCODE, NO=" + GetParamSyntax() + "NO, PAYCODE = " + GetParamSyntax() + "PAYCODE, SCURR_CODE = " + GetParamSyntax() + "SCURR_CODE, AMT_EE = " + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) + ",AMT_ER = " + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_ER"].ToString(), false) + ",DEPARTMENT=" + GetParamSyntax() + "DEPARTMENT, COSTCENTER=" + GetParamSyntax() + "COSTCENTER, CATEGORY=" + GetParamSyntax() + "CATEGORY, COMPANY=" + GetParamSyntax() + "COMPANY, TRANSTYPE='LEAVE', CPFREFERENCE=" + GetParamSyntax() + "CPFREFERENCE, CPFTYPE=" + GetParamSyntax() + "CPFTYPE, FCURR_CODE=" + GetParamSyntax() + "FCURR_CODE, EXCHANGE_RATE =" + GetParamSyntax() + "EXCHANGE_RATE, FAMOUNT_EE = " + DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_EE"].ToString(), false) + ",FAMOUNT_ER = " + DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_ER"].ToString(), false) + ",RATE = " + DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(), false) + ",FREQUENCY=" + GetParamSyntax() + "FREQUENCY, FACTOR=" + GetParamSyntax() + "FACTOR, OT_TYPE=" + GetParamSyntax() + "OT_TYPE, DESCR=" + GetParamSyntax() + "DESCR, DAY=" + GetParamSyntax() + "DAY, HOUR=" + GetParamSyntax() + "HOUR, HOURLYRATE = " + DoEncryptDecrypt(param[GetParamSyntax() + "HOURLYRATE"].ToString(), false) + ",DAILYRATE = " + DoEncryptDecrypt(param[GetParamSyntax() + "DAILYRATE"].ToString(), false) + ",DAILYAMT = " + DoEncryptDecrypt(param[GetParamSyntax() + "DAILYAMT"].ToString(), false) + ",HOURLYAMT = " + DoEncryptDecrypt(param[GetParamSyntax() + "HOURLYAMT"].ToString(), false) + ",CV_AMT_EE =" + DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_EE"].ToString(), false) + ",CV_AMT_ER =" + DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_ER"].ToString(), false) + ",BATCH_GROUP=" + GetParamSyntax() + "BATCH_GROUP, TRIAL_RUN=" + GetParamSyntax() + "TRIAL_RUN WHERE ID=" + GetParamSyntax() + "ID;";
            return (cmd);
        }

        /// <summary>
        /// method to create delete statement
        /// </summary>

        protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
        {
            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            // Deletes by the ID in param, so it needs the same ID preparation as the update.
            cmd.CommandText = "DELETE FROM " + tablename + " WHERE ID = " + GetParamSyntax() + "ID;";
            return (cmd);
        }




        /// <summary>
        /// Builds "UPDATE t SET [a] = &lt;prefix&gt;a, [b] = &lt;prefix&gt;b WHERE [c] =
        /// &lt;prefix&gt;c AND [d] = &lt;prefix&gt;d". Only keys are used and values are left to
        /// the parameters. A null conditionItems gives no WHERE clause and so affects every row. A
        /// key that appears in both dictionaries shares one placeholder name.
        /// </summary>
        public string PrepareUpdateStatement(string tableName, Dictionary<string, object> updateItems, Dictionary<string, object> conditionItems)
        {
            StringBuilder update = new StringBuilder("UPDATE");
            update.Append(" "); update.Append(tableName); update.Append(" ");
            update.Append("SET"); update.Append(" ");
            // Counts down the items so that a separator goes between items and none follows the
            // last. For example, with 3 items, i goes 2, 1, 0 and gives two commas.
            int i = updateItems.Count;
            foreach (KeyValuePair<string, object> item in updateItems)
            {
                update.Append("["); update.Append(item.Key); update.Append("]");
                update.Append(" = ");
                update.Append(GetParamSyntax()); update.Append(item.Key);
                i--;
                if (i > 0) update.Append(", ");
            }
            // The same countdown joins the condition columns with AND instead of commas.
            if (conditionItems != null)
            {
                i = conditionItems.Count;
                update.Append(" "); update.Append("WHERE"); update.Append(" ");
                foreach (KeyValuePair<string, object> item in conditionItems)
                {
                    update.Append("["); update.Append(item.Key); update.Append("]");
                    update.Append(" = ");
                    update.Append(GetParamSyntax()); update.Append(item.Key);
                    i--;
                    if (i > 0) update.Append(" AND ");
                }
            }
            return (update.ToString());
        }

        /// <summary>
        /// Builds "DELETE FROM t WHERE [c] = &lt;prefix&gt;c AND ...", with the same countdown
        /// joining. A null conditionItems gives no WHERE clause, so every row in the table is
        /// deleted.
        /// </summary>
        public string PrepareDeleteStatement(string tableName, Dictionary<string, object> conditionItems)
        {
            StringBuilder delete = new StringBuilder("DELETE FROM");
            delete.Append(" "); delete.Append(tableName);
            // Only the keys become column names and placeholders. ExecutePreparedStatement must be
            // given values under the matching names.
            if (conditionItems != null)
            {
                int i = conditionItems.Count;
                delete.Append(" "); delete.Append("WHERE"); delete.Append(" ");
                foreach (KeyValuePair<string, object> item in conditionItems)
                {
                    delete.Append("["); delete.Append(item.Key); delete.Append("]");
                    delete.Append(" = ");
                    delete.Append(GetParamSyntax()); delete.Append(item.Key);
                    i--;
                    if (i > 0) delete.Append(" AND ");
                }
            }
            return (delete.ToString());
        }

        /// <summary>
        /// Runs text such as the output of the two Prepare methods, with dParams bound through
        /// CreateParameters, on this instance's connection and transaction.
        /// </summary>
        public bool ExecutePreparedStatement(string sSQL, Dictionary<string, object> dParams)
        {
            bool retValue = true;
            IDbCommand sqlComm = CreateParameters(dParams);
            sqlComm.CommandType = CommandType.Text;
            sqlComm.CommandText = sSQL;
            sqlComm.Connection = GetConnection();
            sqlComm.Transaction = GetTransaction();
            // Any exception from running the statement is caught here, so failure is reported only
            // by the false return value.
            try
            {
                sqlComm.ExecuteNonQuery();
            }
            catch (Exception ee)
            {
                // The message is kept in a local only and is not passed to the caller.
                string errmsg = ee.Message;
                retValue = false;
            }

            return (retValue);
        }

        /// <summary>
        /// The getter reads the current row. The setter writes only param, so it picks the row that
        /// Save's update or delete works on without changing any row's ID column.
        /// </summary>
        public virtual int ID
        {
            get
            {
                try
                {
                    // The cast is an unboxing, which needs the exact stored type. A DBNull value,
                    // a value of a different numeric type or a null currentRow all throw here and
                    // give 0.
                    return ((int)(currentRow[ColumnNames.ID]));
                }
                catch { return (int)0; }
            }
            set
            {
                // This is the only place the ID entry in param is changed, apart from
                // InitializeParam setting it back to 0.
                param[GetParamSyntax() + ColumnNames.ID] = value;
            }
        }
        /// <summary>
        /// Getters of the text properties return "" when there is no current row or the column
        /// holds DBNull.
        /// </summary>
        public virtual string PERIOD
        {
            get
            {
                try
                {
                    return ((string)(currentRow[ColumnNames.PERIOD]));
                }
                catch { return (string)""; }
            }
            // Writes the current row first, so with a null currentRow this setter throws before
            // param is changed. The other setters follow the same order.
            set
            {
                currentRow[ColumnNames.PERIOD] = value;
                param[GetParamSyntax() + ColumnNames.PERIOD] = value;
            }
        }
        public virtual string CYCLE
        {
            get
            {
                try
                {
                    return ((string)(currentRow[ColumnNames.CYCLE]));
                }
                catch { return (string)""; }
            }
            set
            {
                currentRow[ColumnNames.CYCLE] = value;
                param[GetParamSyntax() + ColumnNames.CYCLE] = value;
            }
        }
        public virtual string EMPCODE
        {
            get
            {
                try
                {
                    return ((string)(currentRow[ColumnNames.EMPCODE]));
                }
                catch { return (string)""; }
            }
            set
            {
                currentRow[ColumnNames.EMPCODE] = value;
                param[GetParamSyntax() + ColumnNames.EMPCODE] = value;
            }
        }
        /// <summary>
        /// Returns 0 for a null or non-int stored value, so a stored 0 and a missing value look the
        /// same to the caller.
        /// </summary>
        public virtual int NO
        {
            get
            {
                try
                {
                    return ((int)(currentRow[ColumnNames.NO]));
                }
                catch { return (int)0; }
            }
            set
            {
                currentRow[ColumnNames.NO] = value;
                param[GetParamSyntax() + ColumnNames.NO] = value;
            }
        }
        public virtual string PAYCODE
        {
            get
            {
                try
                {
                    return ((string)(currentRow[ColumnNames.PAYCODE]));
                }
                catch { return (string)""; }
            }
            set
            {
                currentRow[ColumnNames.PAYCODE] = value;
                param[GetParamSyntax() + ColumnNames.PAYCODE] = value;
            }
        }
        public virtual string SCURR_CODE
        {
            get
            {
                try
                {
                    return ((string)(currentRow[ColumnNames.SCURR_CODE]));
                }
                catch { return (string)""; }
            }
            set
            {
                currentRow[ColumnNames.SCURR_CODE] = value;
                param[GetParamSyntax() + ColumnNames.SCURR_CODE] = value;
            }
        }
        /// <summary>
        /// Amount and rate properties unbox to double, so a column whose stored type isn't double
        /// reads as 0 even when it holds a value.
        /// </summary>
        public virtual double AMT_EE
        {
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.AMT_EE]));
                }
                catch { return (double)0; }
            }
            set
            {
                currentRow[ColumnNames.AMT_EE] = value;
                param[GetParamSyntax() + ColumnNames.AMT_EE] = value;
            }
        }
        public virtual double AMT_ER
        {
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.AMT_ER]));
                }
                catch { return (double)0; }
            }
            set
            {
                currentRow[ColumnNames.AMT_ER] = value;
                param[GetParamSyntax() + ColumnNames.AMT_ER] = value;
            }
        }
        public virtual string DEPARTMENT
        {
            get
            {
                try
                {
                    return ((string)(currentRow[ColumnNames.DEPARTMENT]));
                }
                catch { return (string)""; }
            }
            set
            {
                currentRow[ColumnNames.DEPARTMENT] = value;
                param[GetParamSyntax() + ColumnNames.DEPARTMENT] = value;
            }
        }
        public virtual string COSTCENTER
        {
            get
            {
                try
                {
                    return ((string)(currentRow[ColumnNames.COSTCENTER]));
                }
                catch { return (string)""; }
            }
            set
            {
                currentRow[ColumnNames.COSTCENTER] = value;
                param[GetParamSyntax() + ColumnNames.COSTCENTER] = value;
            }
        }
        public virtual string CATEGORY
        {
            get
            {
                try
                {
                    return ((string)(currentRow[ColumnNames.CATEGORY]));
                }
                catch { return (string)""; }
            }
            set
            {
                currentRow[ColumnNames.CATEGORY] = value;
                param[GetParamSyntax() + ColumnNames.CATEGORY] = value;
            }
        }
        public virtual string COMPANY
        {
            get
            {
                try
                {
                    return ((string)(currentRow[ColumnNames.COMPANY]));
                }
                catch { return (string)""; }
            }
            set
            {
                currentRow[ColumnNames.COMPANY] = value;
                param[GetParamSyntax() + ColumnNames.COMPANY] = value;
            }
        }
        /// <summary>
        /// Writing TRANSTYPE changes the row and param, but the insert and update text always write
        /// 'LEAVE'.
        /// </summary>
        public virtual string TRANSTYPE
        {
            get
            {
                try
                {
                    return ((string)(currentRow[ColumnNames.TRANSTYPE]));
                }
                catch { return (string)""; }
            }
            set
            {
                // Changes the row in memory, which a later DefaultView walk sees, though the
                // database still receives 'LEAVE'.
                currentRow[ColumnNames.TRANSTYPE] = value;
                param[GetParamSyntax() + ColumnNames.TRANSTYPE] = value;
            }
        }
        public virtual string CPFREFERENCE
        {
            get
            {
                try
                {
                    return ((string)(currentRow[ColumnNames.CPFREFERENCE]));
                }
                catch { return (string)""; }
            }
            set
            {
                currentRow[ColumnNames.CPFREFERENCE] = value;
                param[GetParamSyntax() + ColumnNames.CPFREFERENCE] = value;
            }
        }
        public virtual string CPFTYPE
        {
            get
            {
                try
                {
                    return ((string)(currentRow[ColumnNames.CPFTYPE]));
                }
                catch { return (string)""; }
            }
            set
            {
                currentRow[ColumnNames.CPFTYPE] = value;
                param[GetParamSyntax() + ColumnNames.CPFTYPE] = value;
            }
        }
        public virtual string FCURR_CODE
        {
            get
            {
                try
                {
                    return ((string)(currentRow[ColumnNames.FCURR_CODE]));
                }
                catch { return (string)""; }
            }
            set
            {
                currentRow[ColumnNames.FCURR_CODE] = value;
                param[GetParamSyntax() + ColumnNames.FCURR_CODE] = value;
            }
        }
        public virtual double EXCHANGE_RATE
        {
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.EXCHANGE_RATE]));
                }
                catch { return (double)0; }
            }
            set
            {
                currentRow[ColumnNames.EXCHANGE_RATE] = value;
                param[GetParamSyntax() + ColumnNames.EXCHANGE_RATE] = value;
            }
        }
        public virtual double FAMOUNT_ER
        {
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.FAMOUNT_ER]));
                }
                catch { return (double)0; }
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
                    return ((double)(currentRow[ColumnNames.FAMOUNT_EE]));
                }
                catch { return (double)0; }
            }
            set
            {
                currentRow[ColumnNames.FAMOUNT_EE] = value;
                param[GetParamSyntax() + ColumnNames.FAMOUNT_EE] = value;
            }
        }
        /// <summary>
        /// InitializeParam puts an int 0 into this param entry and the setter puts a double. Both
        /// become "0" through ToString in the commands that read it.
        /// </summary>
        public virtual double FREQUENCY
        {
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.FREQUENCY]));
                }
                catch { return (double)0; }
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
                    return ((double)(currentRow[ColumnNames.RATE]));
                }
                catch { return (double)0; }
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
                    return ((double)(currentRow[ColumnNames.FACTOR]));
                }
                catch { return (double)0; }
            }
            set
            {
                currentRow[ColumnNames.FACTOR] = value;
                param[GetParamSyntax() + ColumnNames.FACTOR] = value;
            }
        }
        public virtual string OT_TYPE
        {
            get
            {
                try
                {
                    return ((string)(currentRow[ColumnNames.OT_TYPE]));
                }
                catch { return (string)""; }
            }
            set
            {
                currentRow[ColumnNames.OT_TYPE] = value;
                param[GetParamSyntax() + ColumnNames.OT_TYPE] = value;
            }
        }
        public virtual string DESCR
        {
            get
            {
                try
                {
                    return ((string)(currentRow[ColumnNames.DESCR]));
                }
                catch { return (string)""; }
            }
            set
            {
                currentRow[ColumnNames.DESCR] = value;
                param[GetParamSyntax() + ColumnNames.DESCR] = value;
            }
        }
        public virtual double DAY
        {
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.DAY]));
                }
                catch { return (double)0; }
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
                    return ((double)(currentRow[ColumnNames.HOUR]));
                }
                catch { return (double)0; }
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
                    return ((double)(currentRow[ColumnNames.HOURLYRATE]));
                }
                catch { return (double)0; }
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
                    return ((double)(currentRow[ColumnNames.DAILYRATE]));
                }
                catch { return (double)0; }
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
                    return ((double)(currentRow[ColumnNames.DAILYAMT]));
                }
                catch { return (double)0; }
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
                    return ((double)(currentRow[ColumnNames.HOURLYAMT]));
                }
                catch { return (double)0; }
            }
            set
            {
                currentRow[ColumnNames.HOURLYAMT] = value;
                param[GetParamSyntax() + ColumnNames.HOURLYAMT] = value;
            }
        }
        public virtual double CV_AMT_EE
        {
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.CV_AMT_EE]));
                }
                catch { return (double)0; }
            }
            set
            {
                currentRow[ColumnNames.CV_AMT_EE] = value;
                param[GetParamSyntax() + ColumnNames.CV_AMT_EE] = value;
            }
        }
        public virtual double CV_AMT_ER
        {
            get
            {
                try
                {
                    return ((double)(currentRow[ColumnNames.CV_AMT_ER]));
                }
                catch { return (double)0; }
            }
            set
            {
                currentRow[ColumnNames.CV_AMT_ER] = value;
                param[GetParamSyntax() + ColumnNames.CV_AMT_ER] = value;
            }
        }
        /// <summary>
        /// This is the flag that the load methods compare with 'T'. A row saved with "" or null
        /// belongs to the non-trial set.
        /// </summary>
        public virtual string TRIAL_RUN
        {
            get
            {
                try
                {
                    return ((string)(currentRow[ColumnNames.TRIAL_RUN]));
                }
                catch { return (string)""; }
            }
            set
            {
                currentRow[ColumnNames.TRIAL_RUN] = value;
                param[GetParamSyntax() + ColumnNames.TRIAL_RUN] = value;
            }
        }
        /// <summary>
        /// Text property with the same fallback to "" as the others.
        /// </summary>
        public virtual string BATCH_GROUP
        {
            get
            {
                try
                {
                    return ((string)(currentRow[ColumnNames.BATCH_GROUP]));
                }
                catch { return (string)""; }
            }
            set
            {
                // Like every setter, this one needs currentRow set by a load or AddNew first.
                currentRow[ColumnNames.BATCH_GROUP] = value;
                param[GetParamSyntax() + ColumnNames.BATCH_GROUP] = value;
            }
        }
    }
}
