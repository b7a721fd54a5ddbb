/*
 * Reads and writes allowance transactions (TRANSTYPE 'ALLOW') for a payroll period, cycle and
 * employee in P_HTRX, or in P_HTRX_TRAX when the TriggerTurboProcess setting is "1". Each Load
 * method builds SQL, fills the result into one shared DataSet and points currentRow at a row. The
 * typed properties read that row, and their setters write both the row and the shared param
 * dictionary. Save looks at row states and builds insert, update and delete commands from param,
 * in a column layout picked by an iSelection number, then resets param. The Direct and Prepare
 * methods run or build one-off statements outside that cycle.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
    /// <summary>
    /// Works as a stateful cursor over one DataSet: a Load call appends rows, Rewind and MoveNext
    /// walk them, and Save writes the changes back, so one instance carries state from call to
    /// call. Helpers such as GetParamSyntax, CreateParameters, GetAdapter, GetCommand,
    /// DoEncryptDecrypt and ExecuteScalar are inherited from myDBConnect. Every command built here
    /// takes its connection from GetConnection and its transaction from GetTransaction, so all
    /// database work of one instance joins the transaction given to its constructor.
    /// </summary>
    public class _P_DTRXAW : myDBConnect
    {
        #region Member Variables
        /// <summary>
        /// Column names used as keys into currentRow by the properties below and, with the
        /// GetParamSyntax() prefix, as keys into param. A loaded row only has the columns its query
        /// selected. IS_FUND, IS_NPITEM and CROSS_RATE come only from the queries that look them up
        /// in ALLOWNCE, so on rows loaded through GetPHTRXQuery their getters fall back to their
        /// defaults.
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
            public const String IS_FUND = "IS_FUND";
            public const String BATCH_GROUP = "BATCH_GROUP";
            public const String TRIAL_RUN = "TRIAL_RUN";
            public const String IS_NPITEM = "IS_NPITEM";
            public const String CROSS_RATE = "CROSS_RATE";
            public const String SPLIT_AMT = "SPLIT_AMT";
        }

        /// <summary>
        /// Transaction given to a constructor and handed back by GetTransaction; while it is null,
        /// every command here runs with no transaction attached.
        /// </summary>
        public IDbTransaction transaction = null;
        /// <summary>
        /// Most calls replace this with a fresh GetAdapter() result. The Direct methods also park
        /// their one-off command on it before executing it, so its command slots hold whatever the
        /// last call left there.
        /// </summary>
        public IDbDataAdapter dataAdapter;
        /// <summary>
        /// Optional connection override set by the two-argument constructor; GetConnection falls
        /// back to the inherited ActiveConnection while this is null.
        /// </summary>
        public IDbConnection connection = null;
        /// <summary>
        /// The 1=0 condition is never true, so filling with this query returns P_HTRX's column
        /// layout and no rows; AddNew uses it to create an empty table. It always names P_HTRX,
        /// even when tablename is P_HTRX_TRAX.
        /// </summary>
        private String SelectSQL = "SELECT * FROM P_HTRX WHERE TRANSTYPE = 'ALLOW' AND 1=0";
        /// <summary>
        /// Row that the typed properties read and write. It is null before any load or AddNew;
        /// getters then return their defaults and setters throw a NullReferenceException.
        /// </summary>
        private DataRow currentRow = null;
        /// <summary>
        /// Enumerator over the first table's DefaultView, created by Rewind and advanced by
        /// MoveNext. Load methods that skip Rewind leave it as an earlier call left it.
        /// </summary>
        private IEnumerator enumerator = null;
        /// <summary>
        /// One DataSet shared by every load. Each Fill here names no table, so the adapter writes
        /// to the same default table every time. Rows from successive loads therefore pile up in
        /// Tables[0] until ClearDataSet empties it, and Rows[0] stays the first row that was ever
        /// added.
        /// </summary>
        protected DataSet dataSet = new DataSet();
        /// <summary>
        /// Values that Save writes, keyed by GetParamSyntax() plus a column name. Property setters
        /// overwrite them, the create methods read them, and InitializeParam resets them after
        /// Save. The Direct methods clear it completely, and CreateInsertCommand and
        /// CreateUpdateCommand then throw at their first key lookup until the keys are set again.
        /// </summary>
        public Dictionary<String, Object> param = new Dictionary<String, Object>();
        /// <summary>
        /// Picked when the instance is created: P_HTRX_TRAX only when the TriggerTurboProcess
        /// setting is exactly "1", otherwise P_HTRX, including when the setting is missing. The
        /// LoadByKeyExFund and LoadByKeyInFund overloads that take IS_PROCESS overwrite it. From
        /// then on every later query, insert, update and delete on this instance uses the new name.
        /// </summary>
        private String tablename = (ConfigurationManager.AppSettings["TriggerTurboProcess"] == null || ConfigurationManager.AppSettings["TriggerTurboProcess"] != "1") ? "P_HTRX" : "P_HTRX_TRAX";
        #endregion
        #region Constructors
        public _P_DTRXAW()
        {
            // Seeds every key with null so the create methods' lookups find the keys on a new
            // instance. The create methods call ToString() on the amount values, so the amounts
            // and RATE must be given through setters, or InitializeParam must be called, before
            // the first Save.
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
            param.Add(GetParamSyntax() + "IS_FUND", null);
            param.Add(GetParamSyntax() + "BATCH_GROUP", null);
            param.Add(GetParamSyntax() + "TRIAL_RUN", null);
            param.Add(GetParamSyntax() + "IS_NPITEM", null);
            param.Add(GetParamSyntax() + "CROSS_RATE", null);
            param.Add(GetParamSyntax() + "SPLIT_AMT", null);
        }

        public _P_DTRXAW(IDbTransaction transaction) : this()
        {
            // Joins all commands of this instance to the given transaction; the connection still
            // comes from ActiveConnection because the connection field stays null.
            this.transaction = transaction;
        }
        public _P_DTRXAW(IDbConnection connection, IDbTransaction transaction) : this()
        {
            // Supplies both connection and transaction, so GetConnection returns this connection
            // rather than ActiveConnection.
            this.transaction = transaction;
            this.connection = connection;
        }
        #endregion
        #region BaseAccess Methods
        /// <summary>
        /// Initialize Member Variable initial values
        /// </summary>
        public virtual void  InitializeParam()
        {
            // Resets every value after a Save: numeric columns get a boxed int 0 and text columns
            // an empty string. The create methods embed amounts from value.ToString(), so until a
            // setter stores a Double, an embedded amount is DoEncryptDecrypt("0", false).
            // CROSS_RATE and SPLIT_AMT are reset to text.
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
            param[GetParamSyntax() + "IS_FUND"] = "";
            param[GetParamSyntax() + "BATCH_GROUP"] = "";
            param[GetParamSyntax() + "TRIAL_RUN"] = "";
            param[GetParamSyntax() + "IS_NPITEM"] = "";
            param[GetParamSyntax() + "CROSS_RATE"] = "";
            param[GetParamSyntax() + "SPLIT_AMT"] = "";

        }
        /// <summary>
        /// Add New Row
        /// </summary>
        public virtual void AddNew()
        {
            // The schema query runs only while the DataSet has no table. If a Load already filled
            // it, the new row takes that table's columns, which may include columns that P_HTRX
            // lacks.
            if(dataSet.Tables.Count == 0)
            {
                IDbCommand selectCMD = GetCommand();
                selectCMD.Connection = GetConnection();
                selectCMD.CommandType = CommandType.Text;
                selectCMD.Transaction = GetTransaction();
                selectCMD.CommandText = SelectSQL;
                dataAdapter = GetAdapter();
                dataAdapter.SelectCommand = selectCMD;
                // Fills zero rows, leaving Tables[0] with P_HTRX's columns, ready for NewRow.
                dataAdapter.Fill(dataSet);
            }
            // NewRow alone leaves the row detached. Adding it marks it Added, so the next Save
            // inserts it. currentRow now points at it, which lets the property setters fill its
            // fields and param at the same time.
            currentRow = dataSet.Tables[0].NewRow();
            dataSet.Tables[0].Rows.Add(currentRow);
        }

        protected String GetPHTRXQuery()
        {
            // Column list shared by most loads. Plain columns are selected in brackets. The amount
            // and rate columns are replaced by the SQL text that DoEncryptDecrypt(column, true)
            // returns. The list also selects CURR_CODE, FAMOUNT, BASE_EXCHANGE_RATE, SECTION,
            // DIVISION and CLASSIFICATION_CODE, which have no property here, and leaves out
            // IS_FUND, IS_NPITEM and CROSS_RATE. The \r\n pieces are only line breaks inside the
            // SQL.
            String sSQL = "[ID],[PERIOD] ,[CYCLE] ,[EMPCODE],[NO],[PAYCODE],"+DoEncryptDecrypt("AMT_EE",true)+","+ DoEncryptDecrypt("AMT_ER", true)+",[DEPARTMENT] ,[COSTCENTER],[CATEGORY],[COMPANY] \r\n ,[TRANSTYPE] ,[CPFREFERENCE],[CPFTYPE],[CURR_CODE],[FAMOUNT],"+ DoEncryptDecrypt("RATE", true) + ",[FREQUENCY],[OT_TYPE],[DESCR],[DAY],[HOUR],"+ DoEncryptDecrypt("HOURLYRATE", true) + "\r\n ,"+ DoEncryptDecrypt("DAILYRATE", true)+","+DoEncryptDecrypt("DAILYAMT", true)+","+ DoEncryptDecrypt("HOURLYAMT", true) + ",[SCURR_CODE],[FCURR_CODE],[EXCHANGE_RATE]," + DoEncryptDecrypt("FAMOUNT_EE", true) + "," + DoEncryptDecrypt("FAMOUNT_ER", true) + "," + DoEncryptDecrypt("CV_AMT_EE", true) + "," + DoEncryptDecrypt("CV_AMT_ER", true) + "\r\n ,[BASE_EXCHANGE_RATE],[FACTOR],[BATCH_GROUP],[TRIAL_RUN],[SPLIT_AMT],[SECTION],[DIVISION],[CLASSIFICATION_CODE]";
            return sSQL;
        }
        /// <summary>
        /// Load all Records
        /// </summary>
        public virtual bool LoadAll(char TRIAL_RUN)
        {
            // Loads every allowance row of the table on one side of the trial split, with no
            // period, cycle or employee filter.
            Boolean bResult = false;
            // This local dictionary hides the instance field of the same name, so the values kept
            // for Save are untouched by this load.
            Dictionary<String, Object> param = new Dictionary<String, Object>();
            param.Add("TRIAL_RUN", TRIAL_RUN.ToString());
            IDbCommand selectCMD = CreateParameters(param);

            selectCMD.Connection = GetConnection();
            selectCMD.Transaction = GetTransaction();
            selectCMD.CommandType = CommandType.Text;
            // 'T' selects only trial rows. Any other character, such as 'N', 'X' or a space,
            // selects every row not marked 'T'. The IS NULL arm is needed because TRIAL_RUN<>'T'
            // is unknown rather than true when the column is NULL; without it, unmarked rows would
            // be dropped. The other Load methods split on TRIAL_RUN the same way.
            if(TRIAL_RUN=='T')
                selectCMD.CommandText = "SELECT " + GetPHTRXQuery() + " FROM "+tablename+" WHERE TRANSTYPE = 'ALLOW' AND TRIAL_RUN='T';";
            else
                selectCMD.CommandText = "SELECT  " + GetPHTRXQuery() + "  FROM "+tablename+" WHERE TRANSTYPE = 'ALLOW' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCMD;
            // Appends to the shared table, so rows left by any earlier load stay ahead of these.
            dataAdapter.Fill(dataSet);            

            // Counts the whole table, so rows left over from an earlier load also make this true
            // when this query matched nothing.
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                // Rewind sets up the enumerator so MoveNext can continue from the first row.
                // currentRow is then set to Rows[0], which matches the view's first row unless
                // earlier rows are marked Deleted.
                Rewind();
                currentRow = dataSet.Tables[0].Rows[0];
                bResult  = true;
            }
            return bResult;
        }

        /// <summary>
        /// Looks up by ID with only the trial split applied, with no TRANSTYPE condition. There is
        /// no Rewind, so MoveNext continues whatever enumerator an earlier call left.
        /// </summary>
        public virtual bool LoadByKey(int ID,char TRIAL_RUN)
        {
            Boolean bResult = false;
            Dictionary<String, Object> param = new Dictionary<String, Object>();
            // This ID key goes into the local dictionary and is bound as a parameter; it is not
            // embedded in the SQL text.
            param.Add(GetParamSyntax() + "ID", ID);
            IDbCommand selectCMD = CreateParameters(param);

            selectCMD.Connection = GetConnection();
            selectCMD.Transaction = GetTransaction();
            selectCMD.CommandType = CommandType.Text;
            if(TRIAL_RUN=='T')
                selectCMD.CommandText = "SELECT  " + GetPHTRXQuery() + "  FROM "+tablename+" WHERE ID = "+GetParamSyntax()+"ID AND TRIAL_RUN='T';";
            else
                selectCMD.CommandText = "SELECT  " + GetPHTRXQuery() + "  FROM "+tablename+" WHERE ID = " + GetParamSyntax() + "ID AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCMD;
            dataAdapter.Fill(dataSet);            

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                bResult  = true;
            }
            return bResult;
        }

        /// <summary>
        /// Matches period and employee in every cycle, for allowance rows on one side of the trial
        /// split.
        /// </summary>
        public virtual bool LoadByKey(String EMPCODE,String PERIOD,char TRIAL_RUN)
        {
            Boolean bResult = false;
            Dictionary<String, Object> param = new Dictionary<String, Object>();
            // Both keys are bound as given. The overloads that take PERIOD, CYCLE and EMPCODE
            // separately call Trim first, and throw on a null argument.
            param.Add(GetParamSyntax() + "PERIOD", PERIOD); param.Add(GetParamSyntax() + "EMPCODE", EMPCODE);
            IDbCommand selectCMD = CreateParameters(param);

            selectCMD.Connection = GetConnection();
            selectCMD.Transaction = GetTransaction();
            selectCMD.CommandType = CommandType.Text;
            if(TRIAL_RUN=='T')
                selectCMD.CommandText = "SELECT  " + GetPHTRXQuery() + "  FROM "+tablename+" WHERE PERIOD = "+GetParamSyntax()+"PERIOD AND EMPCODE = "+GetParamSyntax()+"EMPCODE AND TRANSTYPE = 'ALLOW' AND TRIAL_RUN='T';";
            else
                selectCMD.CommandText = "SELECT  " + GetPHTRXQuery() + "  FROM "+tablename+" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE = 'ALLOW' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";
                dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCMD;
            dataAdapter.Fill(dataSet);            

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                bResult  = true;
            }
            return bResult;
        }
        
        /// <summary>
        /// Loads allowance rows for one employee, period and cycle together with four values looked
        /// up in ALLOWNCE for the same year. The IS_NPITEM, DESCR, IS_FUND and CROSS_RATE
        /// properties can read these rows.
        /// </summary>
        public virtual bool LoadByKey(String PERIOD,String CYCLE,String EMPCODE,char TRIAL_RUN)
        {
            Boolean bResult = false;
            Dictionary<String, Object> param = new Dictionary<String, Object>();
            // Trimming makes a null argument throw here. YEAR is the integer value of PERIOD's
            // first four characters: a PERIOD starting "2024" gives 2024. A PERIOD shorter than
            // four characters, or whose first four characters are not a number, throws before any
            // query runs.
            param.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim()); param.Add(GetParamSyntax() + "CYCLE", CYCLE.Trim()); param.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim()); param.Add(GetParamSyntax() + "YEAR", Convert.ToInt32(PERIOD.Substring(0, 4)));
            IDbCommand selectCMD = CreateParameters(param);

            selectCMD.Connection = GetConnection();
            selectCMD.Transaction = GetTransaction();
            selectCMD.CommandType = CommandType.Text;
            // Each scalar subquery takes TOP 1 from ALLOWNCE for the pay code and year, so a code
            // with several ALLOWNCE rows still yields one value, and a code with none yields NULL.
            // DESCR here is ALLOWNCE's [DESC], not the transaction's own DESCR. DISTINCT only
            // merges rows that match in every selected column, and P.ID is selected, so rows with
            // different IDs all stay.
            if(TRIAL_RUN=='T')
                selectCMD.CommandText = "SELECT DISTINCT " +
                                        "(SELECT TOP 1 A.IS_NPITEM FROM ALLOWNCE A WHERE A.ALLOW_CODE=P.PAYCODE AND A.YEAR=" + GetParamSyntax() + "YEAR) AS IS_NPITEM, " +
                                        "(SELECT TOP 1 A.[DESC] FROM ALLOWNCE A WHERE A.ALLOW_CODE=P.PAYCODE AND A.YEAR=" + GetParamSyntax() + "YEAR) AS DESCR, " +
                                        "(SELECT TOP 1 A.IS_FUND FROM ALLOWNCE A WHERE A.ALLOW_CODE=P.PAYCODE AND A.YEAR=" + GetParamSyntax() + "YEAR) AS IS_FUND, " +
                                        "(SELECT TOP 1 A.CROSS_RATE FROM ALLOWNCE A WHERE A.ALLOW_CODE=P.PAYCODE AND A.YEAR=" + GetParamSyntax() + "YEAR) AS CROSS_RATE, " +
                                        "P.ID, P.PERIOD, P.CYCLE, P.EMPCODE, P.NO, P.PAYCODE, P.SCURR_CODE, " +
                                        DoEncryptDecryptWithAlias("P.AMT_EE")+" AMT_EE, " + DoEncryptDecryptWithAlias("P.AMT_ER") + " AMT_ER, P.DEPARTMENT, " +
                                        "P.COSTCENTER, P.CATEGORY, P.COMPANY, P.TRANSTYPE, P.CPFREFERENCE, P.CPFTYPE, P.FCURR_CODE," +
                                        "P.EXCHANGE_RATE, " + DoEncryptDecryptWithAlias("P.FAMOUNT_EE") + " FAMOUNT_EE, " + DoEncryptDecryptWithAlias("P.FAMOUNT_ER") + " FAMOUNT_ER, P.FREQUENCY,  " + DoEncryptDecryptWithAlias("P.RATE") + " RATE, P.FACTOR, " +
                                        "P.OT_TYPE, P.DAY, P.HOUR, " + DoEncryptDecryptWithAlias("P.HOURLYRATE") + " HOURLYRATE, P.BATCH_GROUP," + DoEncryptDecryptWithAlias("P.DAILYRATE") + " DAILYRATE, " + DoEncryptDecryptWithAlias("P.DAILYAMT") + " DAILYAMT, " + DoEncryptDecryptWithAlias("P.HOURLYAMT") + " HOURLYAMT," + DoEncryptDecryptWithAlias("P.CV_AMT_EE") + " CV_AMT_EE, " + DoEncryptDecryptWithAlias("P.CV_AMT_ER") + " CV_AMT_ER, " +
                                        "P.TRIAL_RUN, P.SPLIT_AMT FROM "+tablename+" P WHERE P.PERIOD = " + GetParamSyntax() + "PERIOD AND P.CYCLE = " + GetParamSyntax() + "CYCLE AND P.EMPCODE = " + GetParamSyntax() + "EMPCODE AND P.TRANSTYPE = 'ALLOW' AND TRIAL_RUN='T'; ";
            else
                selectCMD.CommandText = "SELECT DISTINCT " +
                                        "(SELECT TOP 1 A.IS_NPITEM FROM ALLOWNCE A WHERE A.ALLOW_CODE=P.PAYCODE AND A.YEAR=" + GetParamSyntax() + "YEAR) AS IS_NPITEM, " +
                                        "(SELECT TOP 1 A.[DESC] FROM ALLOWNCE A WHERE A.ALLOW_CODE=P.PAYCODE AND A.YEAR=" + GetParamSyntax() + "YEAR) AS DESCR, " +
                                        "(SELECT TOP 1 A.IS_FUND FROM ALLOWNCE A WHERE A.ALLOW_CODE=P.PAYCODE AND A.YEAR=" + GetParamSyntax() + "YEAR) AS IS_FUND, " +
                                        "(SELECT TOP 1 A.CROSS_RATE FROM ALLOWNCE A WHERE A.ALLOW_CODE=P.PAYCODE AND A.YEAR=" + GetParamSyntax() + "YEAR) AS CROSS_RATE, " +
                                        "P.ID, P.PERIOD, P.CYCLE, P.EMPCODE, P.NO, P.PAYCODE, P.SCURR_CODE, " +
                                        DoEncryptDecryptWithAlias("P.AMT_EE") + " AMT_EE, " + DoEncryptDecryptWithAlias("P.AMT_ER") + " AMT_ER, P.DEPARTMENT, " +
                                        "P.COSTCENTER, P.CATEGORY, P.COMPANY, P.TRANSTYPE, P.CPFREFERENCE, P.CPFTYPE, P.FCURR_CODE," +
                                        "P.EXCHANGE_RATE, " + DoEncryptDecryptWithAlias("P.FAMOUNT_EE") + " FAMOUNT_EE, " + DoEncryptDecryptWithAlias("P.FAMOUNT_ER") + " FAMOUNT_ER, P.FREQUENCY,  " + DoEncryptDecryptWithAlias("P.RATE") + " RATE, P.FACTOR, " +
                                        "P.OT_TYPE, P.DAY, P.HOUR, " + DoEncryptDecryptWithAlias("P.HOURLYRATE") + " HOURLYRATE, P.BATCH_GROUP," + DoEncryptDecryptWithAlias("P.DAILYRATE") + " DAILYRATE, " + DoEncryptDecryptWithAlias("P.DAILYAMT") + " DAILYAMT, " + DoEncryptDecryptWithAlias("P.HOURLYAMT") + " HOURLYAMT," + DoEncryptDecryptWithAlias("P.CV_AMT_EE") + " CV_AMT_EE, " + DoEncryptDecryptWithAlias("P.CV_AMT_ER") + " CV_AMT_ER, " +
                                        "P.TRIAL_RUN, P.SPLIT_AMT FROM "+tablename+" P WHERE P.PERIOD = "+GetParamSyntax()+"PERIOD AND P.CYCLE = "+GetParamSyntax()+"CYCLE AND P.EMPCODE = "+GetParamSyntax()+"EMPCODE AND P.TRANSTYPE = 'ALLOW' AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL);";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCMD;
            // Appends these rows to the shared table, after any rows an earlier load left there.
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                bResult  = true;
                // Runs after currentRow is set, so the view's first row overwrites currentRow and
                // MoveNext is ready to step to the second row.
                Rewind();
            }
            // Clears only the local dictionary; the instance param keeps the values set for Save.
            param.Clear();
            return bResult;
        }

        /// <summary>
        /// Same ALLOWNCE-enriched lookup as the previous overload, narrowed by an AMT_EE comparison
        /// built from AMOUNT.
        /// </summary>
        public virtual bool LoadByKey(String PERIOD, String CYCLE, String EMPCODE, Double AMOUNT, char TRIAL_RUN)
        {
            Boolean bResult = false; 
            Dictionary<String, Object> param = new Dictionary<String, Object>();
            // AMOUNT is stored under the AMT_EE key. The filter then embeds
            // DoEncryptDecrypt(AMOUNT.ToString(), false) as SQL text, so the comparison uses that
            // embedded text. Double.ToString follows the current culture, so 1500.5 becomes
            // "1500.5" or "1500,5" depending on the thread's culture.
            param.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim()); param.Add(GetParamSyntax() + "CYCLE", CYCLE.Trim()); param.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim()); param.Add(GetParamSyntax() + "YEAR", Convert.ToInt32(PERIOD.Substring(0, 4))); param.Add(GetParamSyntax() + "AMT_EE", AMOUNT);
            IDbCommand selectCMD = CreateParameters(param);

            selectCMD.Connection = GetConnection();
            selectCMD.Transaction = GetTransaction();
            selectCMD.CommandType = CommandType.Text;
            if (TRIAL_RUN == 'T')
                selectCMD.CommandText = "SELECT DISTINCT " +
                                        "(SELECT TOP 1 A.IS_NPITEM FROM ALLOWNCE A WHERE A.ALLOW_CODE=P.PAYCODE AND A.YEAR=" + GetParamSyntax() + "YEAR) AS IS_NPITEM, " +
                                        "(SELECT TOP 1 A.[DESC] FROM ALLOWNCE A WHERE A.ALLOW_CODE=P.PAYCODE AND A.YEAR=" + GetParamSyntax() + "YEAR) AS DESCR, " +
                                        "(SELECT TOP 1 A.IS_FUND FROM ALLOWNCE A WHERE A.ALLOW_CODE=P.PAYCODE AND A.YEAR=" + GetParamSyntax() + "YEAR) AS IS_FUND, " +
                                        "(SELECT TOP 1 A.CROSS_RATE FROM ALLOWNCE A WHERE A.ALLOW_CODE=P.PAYCODE AND A.YEAR=" + GetParamSyntax() + "YEAR) AS CROSS_RATE, " +
                                        "P.ID, P.PERIOD, P.CYCLE, P.EMPCODE, P.NO, P.PAYCODE, P.SCURR_CODE, " +
                                        DoEncryptDecryptWithAlias("P.AMT_EE") + " AMT_EE, " + DoEncryptDecryptWithAlias("P.AMT_ER") + " AMT_ER, P.DEPARTMENT, " +
                                        "P.COSTCENTER, P.CATEGORY, P.COMPANY, P.TRANSTYPE, P.CPFREFERENCE, P.CPFTYPE, P.FCURR_CODE," +
                                        "P.EXCHANGE_RATE, " + DoEncryptDecryptWithAlias("P.FAMOUNT_EE") + " FAMOUNT_EE, " + DoEncryptDecryptWithAlias("P.FAMOUNT_ER") + " FAMOUNT_ER, P.FREQUENCY,  " + DoEncryptDecryptWithAlias("P.RATE") + " RATE, P.FACTOR, " +
                                        "P.OT_TYPE, P.DAY, P.HOUR, " + DoEncryptDecryptWithAlias("P.HOURLYRATE") + " HOURLYRATE, P.BATCH_GROUP," + DoEncryptDecryptWithAlias("P.DAILYRATE") + " DAILYRATE, " + DoEncryptDecryptWithAlias("P.DAILYAMT") + " DAILYAMT, " + DoEncryptDecryptWithAlias("P.HOURLYAMT") + " HOURLYAMT," + DoEncryptDecryptWithAlias("P.CV_AMT_EE") + " CV_AMT_EE, " + DoEncryptDecryptWithAlias("P.CV_AMT_ER") + " CV_AMT_ER, " +
                                        "P.TRIAL_RUN, P.SPLIT_AMT FROM " + tablename + " P WHERE P.PERIOD = " + GetParamSyntax() + "PERIOD AND P.CYCLE = " + GetParamSyntax() + "CYCLE AND P.EMPCODE = " + GetParamSyntax() + "EMPCODE AND P.TRANSTYPE = 'ALLOW' AND P.TRIAL_RUN='T' AND " + DoEncryptDecryptWithAlias("P.AMT_EE") + " AMT_EE=" + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) + "; ";
            else
                selectCMD.CommandText = "SELECT DISTINCT " +
                                        "(SELECT TOP 1 A.IS_NPITEM FROM ALLOWNCE A WHERE A.ALLOW_CODE=P.PAYCODE AND A.YEAR=" + GetParamSyntax() + "YEAR) AS IS_NPITEM, " +
                                        "(SELECT TOP 1 A.[DESC] FROM ALLOWNCE A WHERE A.ALLOW_CODE=P.PAYCODE AND A.YEAR=" + GetParamSyntax() + "YEAR) AS DESCR, " +
                                        "(SELECT TOP 1 A.IS_FUND FROM ALLOWNCE A WHERE A.ALLOW_CODE=P.PAYCODE AND A.YEAR=" + GetParamSyntax() + "YEAR) AS IS_FUND, " +
                                        "(SELECT TOP 1 A.CROSS_RATE FROM ALLOWNCE A WHERE A.ALLOW_CODE=P.PAYCODE AND A.YEAR=" + GetParamSyntax() + "YEAR) AS CROSS_RATE, " +
                                        "P.ID, P.PERIOD, P.CYCLE, P.EMPCODE, P.NO, P.PAYCODE, P.SCURR_CODE, " +
                                        DoEncryptDecryptWithAlias("P.AMT_EE") + " AMT_EE, " + DoEncryptDecryptWithAlias("P.AMT_ER") + " AMT_ER, P.DEPARTMENT, " +
                                        "P.COSTCENTER, P.CATEGORY, P.COMPANY, P.TRANSTYPE, P.CPFREFERENCE, P.CPFTYPE, P.FCURR_CODE," +
                                        "P.EXCHANGE_RATE, " + DoEncryptDecryptWithAlias("P.FAMOUNT_EE") + " FAMOUNT_EE, " + DoEncryptDecryptWithAlias("P.FAMOUNT_ER") + " FAMOUNT_ER, P.FREQUENCY,  " + DoEncryptDecryptWithAlias("P.RATE") + " RATE, P.FACTOR, " +
                                        "P.OT_TYPE, P.DAY, P.HOUR, " + DoEncryptDecryptWithAlias("P.HOURLYRATE") + " HOURLYRATE, P.BATCH_GROUP," + DoEncryptDecryptWithAlias("P.DAILYRATE") + " DAILYRATE, " + DoEncryptDecryptWithAlias("P.DAILYAMT") + " DAILYAMT, " + DoEncryptDecryptWithAlias("P.HOURLYAMT") + " HOURLYAMT," + DoEncryptDecryptWithAlias("P.CV_AMT_EE") + " CV_AMT_EE, " + DoEncryptDecryptWithAlias("P.CV_AMT_ER") + " CV_AMT_ER, " +
                                        "P.TRIAL_RUN, P.SPLIT_AMT FROM " + tablename + " P WHERE P.PERIOD = " + GetParamSyntax() + "PERIOD AND P.CYCLE = " + GetParamSyntax() + "CYCLE AND P.EMPCODE = " + GetParamSyntax() + "EMPCODE AND P.TRANSTYPE = 'ALLOW' AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL) AND " + DoEncryptDecryptWithAlias("P.AMT_EE") + " AMT_EE=" + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) + "; ";                                

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCMD;
            // Appends to the shared table; the previous overload's rows, if still present, come
            // first.
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                bResult = true;
                // Rewinding after the assignment leaves currentRow on the view's first row and
                // readies MoveNext.
                Rewind();
            }
            param.Clear();
            return bResult;
        }

        /// <summary>
        /// Sets tablename to P_HTRX_TRAX when IS_PROCESS is true and to P_HTRX when it is false,
        /// then runs the four-argument overload. The change stays on the instance and replaces the
        /// TriggerTurboProcess choice for every later call.
        /// </summary>
        public virtual bool LoadByKeyExFund(String PERIOD, String CYCLE, String EMPCODE,char TRIAL,Boolean IS_PROCESS)
        {
            if (IS_PROCESS)
                tablename = "P_HTRX_TRAX";
            else
                tablename = "P_HTRX";
            return LoadByKeyExFund(PERIOD,  CYCLE,  EMPCODE,  TRIAL);
        }
        /// <summary>
        /// Loads allowance rows with the ALLOWNCE values, leaving out pay codes MOSQ, CDAC and
        /// SINDA. Results are ordered by PAYCODE, so MoveNext walks the rest in code order.
        /// LoadByKeyInFund loads exactly those three codes instead.
        /// </summary>
        public virtual bool LoadByKeyExFund(String PERIOD, String CYCLE, String EMPCODE, char TRIAL_RUN)
        {
            Boolean bResult = false;
            Dictionary<String, Object> param = new Dictionary<String, Object>();
            // YEAR comes from the first four characters of PERIOD as an int, so a PERIOD of fewer
            // than four characters throws before the query.
            param.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim()); param.Add(GetParamSyntax() + "CYCLE", CYCLE.Trim()); param.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim()); param.Add(GetParamSyntax() + "YEAR", Convert.ToInt32(PERIOD.Substring(0, 4)));
            IDbCommand selectCMD = CreateParameters(param);

            selectCMD.Connection = GetConnection();
            selectCMD.Transaction = GetTransaction();
            selectCMD.CommandType = CommandType.Text;
            // The exclusion is three <> tests joined by AND. A row with a NULL PAYCODE fails each
            // test, so it is left out as well.
            if (TRIAL_RUN == 'T')
                selectCMD.CommandText = "SELECT DISTINCT " +
                                        "(SELECT TOP 1 A.IS_NPITEM FROM ALLOWNCE A WHERE A.ALLOW_CODE=P.PAYCODE AND A.YEAR=" + GetParamSyntax() + "YEAR) AS IS_NPITEM, " +
                                        "(SELECT TOP 1 A.[DESC] FROM ALLOWNCE A WHERE A.ALLOW_CODE=P.PAYCODE AND A.YEAR=" + GetParamSyntax() + "YEAR) AS DESCR, " +
                                        "(SELECT TOP 1 A.IS_FUND FROM ALLOWNCE A WHERE A.ALLOW_CODE=P.PAYCODE AND A.YEAR=" + GetParamSyntax() + "YEAR) AS IS_FUND, " +
                                        "(SELECT TOP 1 A.CROSS_RATE FROM ALLOWNCE A WHERE A.ALLOW_CODE=P.PAYCODE AND A.YEAR=" + GetParamSyntax() + "YEAR) AS CROSS_RATE, " +
                                        "P.ID, P.PERIOD, P.CYCLE, P.EMPCODE, P.NO, P.PAYCODE, P.SCURR_CODE, " +
                                        DoEncryptDecryptWithAlias("P.AMT_EE") + " AMT_EE, " + DoEncryptDecryptWithAlias("P.AMT_ER") + " AMT_ER, P.DEPARTMENT, " +
                                        "P.COSTCENTER, P.CATEGORY, P.COMPANY, P.TRANSTYPE, P.CPFREFERENCE, P.CPFTYPE, P.FCURR_CODE," +
                                        "P.EXCHANGE_RATE, " + DoEncryptDecryptWithAlias("P.FAMOUNT_EE") + " FAMOUNT_EE, " + DoEncryptDecryptWithAlias("P.FAMOUNT_ER") + " FAMOUNT_ER, P.FREQUENCY,  " + DoEncryptDecryptWithAlias("P.RATE") + " RATE, P.FACTOR, " +
                                        "P.OT_TYPE, P.DAY, P.HOUR, " + DoEncryptDecryptWithAlias("P.HOURLYRATE") + " HOURLYRATE, P.BATCH_GROUP," + DoEncryptDecryptWithAlias("P.DAILYRATE") + " DAILYRATE, " + DoEncryptDecryptWithAlias("P.DAILYAMT") + " DAILYAMT, " + DoEncryptDecryptWithAlias("P.HOURLYAMT") + " HOURLYAMT," + DoEncryptDecryptWithAlias("P.CV_AMT_EE") + " CV_AMT_EE, " + DoEncryptDecryptWithAlias("P.CV_AMT_ER") + " CV_AMT_ER, " +
                                        "P.TRIAL_RUN, P.SPLIT_AMT FROM " + tablename + " P WHERE P.PERIOD = " + GetParamSyntax() + "PERIOD AND P.CYCLE = " + GetParamSyntax() + "CYCLE AND P.EMPCODE = " + GetParamSyntax() + "EMPCODE AND P.TRANSTYPE = 'ALLOW' AND P.PAYCODE<>'MOSQ' AND P.PAYCODE<>'CDAC' AND P.PAYCODE<>'SINDA' AND TRIAL_RUN='T' ORDER BY P.PAYCODE; ";
            else
                selectCMD.CommandText = "SELECT DISTINCT " +
                                        "(SELECT TOP 1 A.IS_NPITEM FROM ALLOWNCE A WHERE A.ALLOW_CODE=P.PAYCODE AND A.YEAR=" + GetParamSyntax() + "YEAR) AS IS_NPITEM, " +
                                        "(SELECT TOP 1 A.[DESC] FROM ALLOWNCE A WHERE A.ALLOW_CODE=P.PAYCODE AND A.YEAR=" + GetParamSyntax() + "YEAR) AS DESCR, " +
                                        "(SELECT TOP 1 A.IS_FUND FROM ALLOWNCE A WHERE A.ALLOW_CODE=P.PAYCODE AND A.YEAR=" + GetParamSyntax() + "YEAR) AS IS_FUND, " +
                                        "(SELECT TOP 1 A.CROSS_RATE FROM ALLOWNCE A WHERE A.ALLOW_CODE=P.PAYCODE AND A.YEAR=" + GetParamSyntax() + "YEAR) AS CROSS_RATE, " +
                                        "P.ID, P.PERIOD, P.CYCLE, P.EMPCODE, P.NO, P.PAYCODE, P.SCURR_CODE, " +
                                        DoEncryptDecryptWithAlias("P.AMT_EE") + " AMT_EE, " + DoEncryptDecryptWithAlias("P.AMT_ER") + " AMT_ER, P.DEPARTMENT, " +
                                        "P.COSTCENTER, P.CATEGORY, P.COMPANY, P.TRANSTYPE, P.CPFREFERENCE, P.CPFTYPE, P.FCURR_CODE," +
                                        "P.EXCHANGE_RATE, " + DoEncryptDecryptWithAlias("P.FAMOUNT_EE") + " FAMOUNT_EE, " + DoEncryptDecryptWithAlias("P.FAMOUNT_ER") + " FAMOUNT_ER, P.FREQUENCY,  " + DoEncryptDecryptWithAlias("P.RATE") + " RATE, P.FACTOR, " +
                                        "P.OT_TYPE, P.DAY, P.HOUR, " + DoEncryptDecryptWithAlias("P.HOURLYRATE") + " HOURLYRATE, P.BATCH_GROUP," + DoEncryptDecryptWithAlias("P.DAILYRATE") + " DAILYRATE, " + DoEncryptDecryptWithAlias("P.DAILYAMT") + " DAILYAMT, " + DoEncryptDecryptWithAlias("P.HOURLYAMT") + " HOURLYAMT," + DoEncryptDecryptWithAlias("P.CV_AMT_EE") + " CV_AMT_EE, " + DoEncryptDecryptWithAlias("P.CV_AMT_ER") + " CV_AMT_ER, " +
                                        "P.TRIAL_RUN, P.SPLIT_AMT FROM " + tablename + " P WHERE P.PERIOD = " + GetParamSyntax() + "PERIOD AND P.CYCLE = " + GetParamSyntax() + "CYCLE AND P.EMPCODE = " + GetParamSyntax() + "EMPCODE AND P.TRANSTYPE = 'ALLOW' AND P.PAYCODE<>'MOSQ' AND P.PAYCODE<>'CDAC' AND P.PAYCODE<>'SINDA' AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL)  ORDER BY P.PAYCODE;";
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCMD;
            // ORDER BY applies only within this result; rows left by earlier loads stay ahead of
            // these in the table.
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                bResult = true;
                Rewind();
            }
            param.Clear();
            return bResult;
        }
        /// <summary>
        /// Like LoadByKeyExFund, but it also leaves out BASIC and keeps only rows whose SPLIT_AMT
        /// is 'T'. A NULL SPLIT_AMT does not match. There is no ORDER BY, so the database decides
        /// the row order.
        /// </summary>
        public virtual bool LoadByKeyExFundSplit(String PERIOD, String CYCLE, String EMPCODE, char TRIAL_RUN)
        {
            Boolean bResult = false;
            Dictionary<String, Object> param = new Dictionary<String, Object>();
            param.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim()); param.Add(GetParamSyntax() + "CYCLE", CYCLE.Trim()); param.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim()); param.Add(GetParamSyntax() + "YEAR", Convert.ToInt32(PERIOD.Substring(0, 4)));
            IDbCommand selectCMD = CreateParameters(param);

            selectCMD.Connection = GetConnection();
            selectCMD.Transaction = GetTransaction();
            selectCMD.CommandType = CommandType.Text;
            // The trial branch qualifies P.TRIAL_RUN and the other branch writes TRIAL_RUN bare.
            // ALLOWNCE appears only inside subqueries, so both forms name the same P column.
            if (TRIAL_RUN == 'T')
                selectCMD.CommandText = "SELECT DISTINCT " +
                                        "(SELECT TOP 1 A.IS_NPITEM FROM ALLOWNCE A WHERE A.ALLOW_CODE=P.PAYCODE AND A.YEAR=" + GetParamSyntax() + "YEAR) AS IS_NPITEM, " +
                                        "(SELECT TOP 1 A.[DESC] FROM ALLOWNCE A WHERE A.ALLOW_CODE=P.PAYCODE AND A.YEAR=" + GetParamSyntax() + "YEAR) AS DESCR, " +
                                        "(SELECT TOP 1 A.IS_FUND FROM ALLOWNCE A WHERE A.ALLOW_CODE=P.PAYCODE AND A.YEAR=" + GetParamSyntax() + "YEAR) AS IS_FUND, " +
                                        "(SELECT TOP 1 A.CROSS_RATE FROM ALLOWNCE A WHERE A.ALLOW_CODE=P.PAYCODE AND A.YEAR=" + GetParamSyntax() + "YEAR) AS CROSS_RATE, " +
                                        "P.ID, P.PERIOD, P.CYCLE, P.EMPCODE, P.NO, P.PAYCODE, P.SCURR_CODE, " +
                                        DoEncryptDecryptWithAlias("P.AMT_EE") + " AMT_EE, " + DoEncryptDecryptWithAlias("P.AMT_ER") + " AMT_ER, P.DEPARTMENT, " +
                                        "P.COSTCENTER, P.CATEGORY, P.COMPANY, P.TRANSTYPE, P.CPFREFERENCE, P.CPFTYPE, P.FCURR_CODE," +
                                        "P.EXCHANGE_RATE, " + DoEncryptDecryptWithAlias("P.FAMOUNT_EE") + " FAMOUNT_EE, " + DoEncryptDecryptWithAlias("P.FAMOUNT_ER") + " FAMOUNT_ER, P.FREQUENCY,  " + DoEncryptDecryptWithAlias("P.RATE") + " RATE, P.FACTOR, " +
                                        "P.OT_TYPE, P.DAY, P.HOUR, " + DoEncryptDecryptWithAlias("P.HOURLYRATE") + " HOURLYRATE, P.BATCH_GROUP," + DoEncryptDecryptWithAlias("P.DAILYRATE") + " DAILYRATE, " + DoEncryptDecryptWithAlias("P.DAILYAMT") + " DAILYAMT, " + DoEncryptDecryptWithAlias("P.HOURLYAMT") + " HOURLYAMT," + DoEncryptDecryptWithAlias("P.CV_AMT_EE") + " CV_AMT_EE, " + DoEncryptDecryptWithAlias("P.CV_AMT_ER") + " CV_AMT_ER, " +
                                        "P.TRIAL_RUN, P.SPLIT_AMT FROM " + tablename + " P WHERE P.PERIOD = " + GetParamSyntax() + "PERIOD AND P.CYCLE = " + GetParamSyntax() + "CYCLE AND P.EMPCODE = " + GetParamSyntax() + "EMPCODE AND P.TRANSTYPE = 'ALLOW' AND P.PAYCODE<>'MOSQ' AND P.PAYCODE<>'CDAC' AND P.PAYCODE<>'SINDA' AND P.PAYCODE<>'BASIC' AND P.TRIAL_RUN='T' AND P.SPLIT_AMT='T'; ";
            else
                selectCMD.CommandText = "SELECT DISTINCT " +
                                        "(SELECT TOP 1 A.IS_NPITEM FROM ALLOWNCE A WHERE A.ALLOW_CODE=P.PAYCODE AND A.YEAR=" + GetParamSyntax() + "YEAR) AS IS_NPITEM, " +
                                        "(SELECT TOP 1 A.[DESC] FROM ALLOWNCE A WHERE A.ALLOW_CODE=P.PAYCODE AND A.YEAR=" + GetParamSyntax() + "YEAR) AS DESCR, " +
                                        "(SELECT TOP 1 A.IS_FUND FROM ALLOWNCE A WHERE A.ALLOW_CODE=P.PAYCODE AND A.YEAR=" + GetParamSyntax() + "YEAR) AS IS_FUND, " +
                                        "(SELECT TOP 1 A.CROSS_RATE FROM ALLOWNCE A WHERE A.ALLOW_CODE=P.PAYCODE AND A.YEAR=" + GetParamSyntax() + "YEAR) AS CROSS_RATE, " +
                                        "P.ID, P.PERIOD, P.CYCLE, P.EMPCODE, P.NO, P.PAYCODE, P.SCURR_CODE, " +
                                        DoEncryptDecryptWithAlias("P.AMT_EE") + " AMT_EE, " + DoEncryptDecryptWithAlias("P.AMT_ER") + " AMT_ER, P.DEPARTMENT, " +
                                        "P.COSTCENTER, P.CATEGORY, P.COMPANY, P.TRANSTYPE, P.CPFREFERENCE, P.CPFTYPE, P.FCURR_CODE, P.EXCHANGE_RATE, " + DoEncryptDecryptWithAlias("P.FAMOUNT_EE") + " FAMOUNT_EE, " + DoEncryptDecryptWithAlias("P.FAMOUNT_ER") + " FAMOUNT_ER, P.FREQUENCY,  " + DoEncryptDecryptWithAlias("P.RATE") + " RATE, P.FACTOR, " +
                                        "P.OT_TYPE, P.DAY, P.HOUR, " + DoEncryptDecryptWithAlias("P.HOURLYRATE") + " HOURLYRATE, P.BATCH_GROUP," + DoEncryptDecryptWithAlias("P.DAILYRATE") + " DAILYRATE, " + DoEncryptDecryptWithAlias("P.DAILYAMT") + " DAILYAMT, " + DoEncryptDecryptWithAlias("P.HOURLYAMT") + " HOURLYAMT," + DoEncryptDecryptWithAlias("P.CV_AMT_EE") + " CV_AMT_EE, " + DoEncryptDecryptWithAlias("P.CV_AMT_ER") + " CV_AMT_ER, " +
                                        "P.TRIAL_RUN, P.SPLIT_AMT FROM " + tablename + " P WHERE P.PERIOD = " + GetParamSyntax() + "PERIOD AND P.CYCLE = " + GetParamSyntax() + "CYCLE AND P.EMPCODE = " + GetParamSyntax() + "EMPCODE AND P.TRANSTYPE = 'ALLOW' AND P.PAYCODE<>'MOSQ' AND P.PAYCODE<>'CDAC' AND P.PAYCODE<>'SINDA' AND P.PAYCODE <> 'BASIC' AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL) AND P.SPLIT_AMT='T'; ";
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCMD;
            // Appends to the shared table; earlier rows keep their places ahead of these.
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                bResult = true;
                Rewind();
            }
            param.Clear();
            return bResult;
        }
        /// <summary>
        /// Switches tablename for the rest of this instance's life, as the LoadByKeyExFund overload
        /// does, then delegates.
        /// </summary>
        public virtual bool LoadByKeyInFund(String PERIOD, String CYCLE, String EMPCODE, char TRIAL, Boolean IS_PROCESS)
        {
            if (IS_PROCESS)
                tablename = "P_HTRX_TRAX";
            else
                tablename = "P_HTRX";
            return LoadByKeyInFund(PERIOD, CYCLE, EMPCODE, TRIAL);
        }
        /// <summary>
        /// Keeps only pay codes MOSQ, CDAC and SINDA. They are joined by OR inside parentheses, so
        /// the period, cycle, employee, ALLOW and trial conditions still apply to all three. There
        /// is no ORDER BY.
        /// </summary>
        public virtual bool LoadByKeyInFund(String PERIOD, String CYCLE, String EMPCODE, char TRIAL_RUN)
        {
            Boolean bResult = false;
            Dictionary<String, Object> param = new Dictionary<String, Object>();
            param.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim()); param.Add(GetParamSyntax() + "CYCLE", CYCLE.Trim()); param.Add(GetParamSyntax() + "EMPCODE", EMPCODE.Trim()); param.Add(GetParamSyntax() + "YEAR", Convert.ToInt32(PERIOD.Substring(0, 4)));
            IDbCommand selectCMD = CreateParameters(param);

            selectCMD.Connection = GetConnection();
            selectCMD.Transaction = GetTransaction();
            selectCMD.CommandType = CommandType.Text;
            // Both branches select the same ALLOWNCE-enriched columns; only the trial condition
            // differs.
            if (TRIAL_RUN == 'T')
                selectCMD.CommandText = "SELECT DISTINCT " +
                                        "(SELECT TOP 1 A.IS_NPITEM FROM ALLOWNCE A WHERE A.ALLOW_CODE=P.PAYCODE AND A.YEAR=" + GetParamSyntax() + "YEAR) AS IS_NPITEM, " +
                                        "(SELECT TOP 1 A.[DESC] FROM ALLOWNCE A WHERE A.ALLOW_CODE=P.PAYCODE AND A.YEAR=" + GetParamSyntax() + "YEAR) AS DESCR, " +
                                        "(SELECT TOP 1 A.IS_FUND FROM ALLOWNCE A WHERE A.ALLOW_CODE=P.PAYCODE AND A.YEAR=" + GetParamSyntax() + "YEAR) AS IS_FUND, " +
                                        "(SELECT TOP 1 A.CROSS_RATE FROM ALLOWNCE A WHERE A.ALLOW_CODE=P.PAYCODE AND A.YEAR=" + GetParamSyntax() + "YEAR) AS CROSS_RATE, " +
                                        "P.ID, P.PERIOD, P.CYCLE, P.EMPCODE, P.NO, P.PAYCODE, P.SCURR_CODE," +
                                        DoEncryptDecryptWithAlias("P.AMT_EE")+" AMT_EE, "+DoEncryptDecryptWithAlias("P.AMT_ER")+" AMT_ER, P.DEPARTMENT, " +
                                        "P.COSTCENTER, P.CATEGORY, P.COMPANY, P.TRANSTYPE, P.CPFREFERENCE, P.CPFTYPE, P.FCURR_CODE,P.EXCHANGE_RATE, " +
                                        DoEncryptDecryptWithAlias("P.FAMOUNT_EE")+" FAMOUNT_EE, "+DoEncryptDecryptWithAlias("P.FAMOUNT_ER")+" FAMOUNT_ER, P.FREQUENCY,  " + DoEncryptDecryptWithAlias("P.RATE") + " RATE, P.FACTOR, " +
                                        "P.OT_TYPE, P.DAY, P.HOUR, " + DoEncryptDecryptWithAlias("P.HOURLYRATE") + " HOURLYRATE, P.BATCH_GROUP," + DoEncryptDecryptWithAlias("P.DAILYRATE") + " DAILYRATE, " + DoEncryptDecryptWithAlias("P.DAILYAMT") + " DAILYAMT, " + DoEncryptDecryptWithAlias("P.HOURLYAMT") + " HOURLYAMT," + DoEncryptDecryptWithAlias("P.CV_AMT_EE") + " CV_AMT_EE, " + DoEncryptDecryptWithAlias("P.CV_AMT_ER") + " CV_AMT_ER, " +
                                        "P.TRIAL_RUN, P.SPLIT_AMT FROM "+tablename+" P WHERE P.PERIOD = " + GetParamSyntax() + "PERIOD AND P.CYCLE = " + GetParamSyntax() + "CYCLE AND P.EMPCODE = " + GetParamSyntax() + "EMPCODE AND P.TRANSTYPE = 'ALLOW' AND (P.PAYCODE='MOSQ' OR P.PAYCODE='CDAC' or P.PAYCODE='SINDA') AND TRIAL_RUN='T'; ";
            else
                selectCMD.CommandText = "SELECT DISTINCT " +
                                        "(SELECT TOP 1 A.IS_NPITEM FROM ALLOWNCE A WHERE A.ALLOW_CODE=P.PAYCODE AND A.YEAR=" + GetParamSyntax() + "YEAR) AS IS_NPITEM, " +
                                        "(SELECT TOP 1 A.[DESC] FROM ALLOWNCE A WHERE A.ALLOW_CODE=P.PAYCODE AND A.YEAR=" + GetParamSyntax() + "YEAR) AS DESCR, " +
                                        "(SELECT TOP 1 A.IS_FUND FROM ALLOWNCE A WHERE A.ALLOW_CODE=P.PAYCODE AND A.YEAR=" + GetParamSyntax() + "YEAR) AS IS_FUND, " +
                                        "(SELECT TOP 1 A.CROSS_RATE FROM ALLOWNCE A WHERE A.ALLOW_CODE=P.PAYCODE AND A.YEAR=" + GetParamSyntax() + "YEAR) AS CROSS_RATE, " +
                                        "P.ID, P.PERIOD, P.CYCLE, P.EMPCODE, P.NO, P.PAYCODE, P.SCURR_CODE, " +
                                        DoEncryptDecryptWithAlias("P.AMT_EE") + " AMT_EE, " + DoEncryptDecryptWithAlias("P.AMT_ER") + " AMT_ER, P.DEPARTMENT, " +
                                        "P.COSTCENTER, P.CATEGORY, P.COMPANY, P.TRANSTYPE, P.CPFREFERENCE, P.CPFTYPE, P.FCURR_CODE,P.EXCHANGE_RATE, " +
                                        DoEncryptDecryptWithAlias("P.FAMOUNT_EE") + " FAMOUNT_EE, " + DoEncryptDecryptWithAlias("P.FAMOUNT_ER") + " FAMOUNT_ER, P.FREQUENCY,  " + DoEncryptDecryptWithAlias("P.RATE") + " RATE, P.FACTOR, " +
                                        "P.OT_TYPE, P.DAY, P.HOUR, " + DoEncryptDecryptWithAlias("P.HOURLYRATE") + " HOURLYRATE, P.BATCH_GROUP," + DoEncryptDecryptWithAlias("P.DAILYRATE") + " DAILYRATE, " + DoEncryptDecryptWithAlias("P.DAILYAMT") + " DAILYAMT, " + DoEncryptDecryptWithAlias("P.HOURLYAMT") + " HOURLYAMT," + DoEncryptDecryptWithAlias("P.CV_AMT_EE") + " CV_AMT_EE, " + DoEncryptDecryptWithAlias("P.CV_AMT_ER") + " CV_AMT_ER, " +
                                        "P.TRIAL_RUN, P.SPLIT_AMT FROM " + tablename + " P WHERE P.PERIOD = " + GetParamSyntax() + "PERIOD AND P.CYCLE = " + GetParamSyntax() + "CYCLE AND P.EMPCODE = " + GetParamSyntax() + "EMPCODE AND P.TRANSTYPE = 'ALLOW' AND (P.PAYCODE='MOSQ' OR P.PAYCODE='CDAC' or P.PAYCODE='SINDA') AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL);";
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCMD;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                bResult = true;
                Rewind();
            }
            param.Clear();
            return bResult;
        }

        /// <summary>
        /// Key lookup on period, cycle, employee and pay code, with the GetPHTRXQuery columns. Rows
        /// with different NO values for the same pay code all load, and Rows[0] is whichever row
        /// the database returns first.
        /// </summary>
        public virtual bool LoadByKey(String PERIOD,String CYCLE,String EMPCODE,String PAYCODE,char TRIAL_RUN)
        {
            Boolean bResult = false;
            Dictionary<String, Object> param = new Dictionary<String, Object>();
            // Values are bound exactly as given, without the Trim that the PERIOD/CYCLE/EMPCODE
            // overloads apply.
            param.Add(GetParamSyntax() + "PERIOD", PERIOD); param.Add(GetParamSyntax() + "CYCLE", CYCLE); param.Add(GetParamSyntax() + "EMPCODE", EMPCODE); param.Add(GetParamSyntax() + "PAYCODE", PAYCODE);
            IDbCommand selectCMD = CreateParameters(param);

            selectCMD.Connection = GetConnection();
            selectCMD.Transaction = GetTransaction();
            selectCMD.CommandType = CommandType.Text;
            if(TRIAL_RUN=='T')
                selectCMD.CommandText = "SELECT " + GetPHTRXQuery() + " FROM "+tablename+" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND TRANSTYPE='ALLOW' AND TRIAL_RUN ='T';";
            else
                selectCMD.CommandText = "SELECT " + GetPHTRXQuery() + " FROM "+tablename+" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND TRANSTYPE='ALLOW' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCMD;
            dataAdapter.Fill(dataSet);           

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                bResult  = true;
            }
            param.Clear();
            return bResult;
        }

        /// <summary>
        /// Same filter as the pay-code LoadByKey, ordered by NO descending. On a DataSet that was
        /// empty beforehand, Rows[0], and so currentRow, is the row with the highest NO: stored
        /// values 0, 2 and 5 put 5 first.
        /// </summary>
        public virtual bool LoadByKeyAndOrderByNo(String PERIOD, String CYCLE, String EMPCODE, String PAYCODE, char TRIAL_RUN)
        {
            Boolean bResult = false;
            Dictionary<String, Object> param = new Dictionary<String, Object>();
            param.Add(GetParamSyntax() + "PERIOD", PERIOD); param.Add(GetParamSyntax() + "CYCLE", CYCLE); param.Add(GetParamSyntax() + "EMPCODE", EMPCODE); param.Add(GetParamSyntax() + "PAYCODE", PAYCODE);
            IDbCommand selectCMD = CreateParameters(param);

            selectCMD.Connection = GetConnection();
            selectCMD.Transaction = GetTransaction();
            selectCMD.CommandType = CommandType.Text;
            if (TRIAL_RUN == 'T')
                selectCMD.CommandText = "SELECT " + GetPHTRXQuery() + " FROM "+tablename+" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND TRANSTYPE='ALLOW' AND TRIAL_RUN ='T' ORDER BY [NO] DESC;";
            else
                selectCMD.CommandText = "SELECT " + GetPHTRXQuery() + " FROM "+tablename+" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND TRANSTYPE='ALLOW' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL) ORDER BY [NO] DESC;";
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCMD;
            dataAdapter.Fill(dataSet);           

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                bResult  = true;
            }
            param.Clear();
            return bResult;
        }

        /// <summary>
        /// Adds a text match on OT_TYPE to the pay-code lookup, on one side of the trial split.
        /// </summary>
        public virtual bool LoadByKeyOT_Type(String PERIOD, String CYCLE, String EMPCODE, String PAYCODE, String OT_TYPE,char TRIAL_RUN)
        {
            Boolean bResult = false;
            Dictionary<String, Object> param = new Dictionary<String, Object>();
            param.Add(GetParamSyntax() + "PERIOD", PERIOD); param.Add(GetParamSyntax() + "CYCLE", CYCLE); param.Add(GetParamSyntax() + "EMPCODE", EMPCODE); param.Add(GetParamSyntax() + "PAYCODE", PAYCODE); param.Add(GetParamSyntax() + "OT_TYPE", OT_TYPE);
            IDbCommand selectCMD = CreateParameters(param);

            selectCMD.Connection = GetConnection();
            selectCMD.Transaction = GetTransaction();
            selectCMD.CommandType = CommandType.Text;
            if(TRIAL_RUN=='T')
                selectCMD.CommandText = "SELECT " + GetPHTRXQuery() + " FROM "+tablename+" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND OT_TYPE = " + GetParamSyntax() + "OT_TYPE AND TRANSTYPE='ALLOW' AND TRIAL_RUN ='T';";
            else
                selectCMD.CommandText = "SELECT " + GetPHTRXQuery() + " FROM "+tablename+" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND OT_TYPE = " + GetParamSyntax() + "OT_TYPE AND TRANSTYPE='ALLOW' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCMD;
            dataAdapter.Fill(dataSet);           

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                bResult  = true;
            }
            param.Clear();
            return bResult;
        }

        /// <summary>
        /// MAX without GROUP BY always returns exactly one row, so this returns true whenever the
        /// query runs. When nothing matches, NO is NULL and the NO property's catch turns it into
        /// 0. The one-column row goes into the shared table, so it is Rows[0] only when the DataSet
        /// was empty beforehand.
        /// </summary>
        public virtual bool LoadMaxNo(String PERIOD, String CYCLE, String EMPCODE, String PAYCODE, char TRIAL_RUN)
        {
            Boolean bResult = false;
            Dictionary<String, Object> param = new Dictionary<String, Object>();
            param.Add(GetParamSyntax() + "PERIOD", PERIOD); param.Add(GetParamSyntax() + "CYCLE", CYCLE); param.Add(GetParamSyntax() + "EMPCODE", EMPCODE); param.Add(GetParamSyntax() + "PAYCODE", PAYCODE);
            IDbCommand selectCMD = CreateParameters(param);

            selectCMD.Connection = GetConnection();
            selectCMD.Transaction = GetTransaction();
            selectCMD.CommandType = CommandType.Text;
            if(TRIAL_RUN=='T')
                selectCMD.CommandText = "SELECT MAX(NO) AS NO FROM "+tablename+" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND TRANSTYPE='ALLOW' AND TRIAL_RUN ='T';";
            else
                selectCMD.CommandText = "SELECT MAX(NO) AS NO FROM "+tablename+" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND TRANSTYPE='ALLOW' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCMD;
            dataAdapter.Fill(dataSet);           

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                bResult  = true;
            }
            param.Clear();
            return bResult;
        }

        /// <summary>
        /// Smallest NO across all allowance pay codes for the employee, period and cycle, skipping
        /// rows whose NO is -772022. As with LoadMaxNo, one row always comes back, holding NULL
        /// when nothing matches.
        /// </summary>
        public virtual bool LoadMinNo(String PERIOD, String CYCLE, String EMPCODE, char TRIAL_RUN)
        {
            Boolean bResult = false;
            Dictionary<String, Object> param = new Dictionary<String, Object>();
            param.Add(GetParamSyntax() + "PERIOD", PERIOD); param.Add(GetParamSyntax() + "CYCLE", CYCLE); param.Add(GetParamSyntax() + "EMPCODE", EMPCODE);
            IDbCommand selectCMD = CreateParameters(param);

            selectCMD.Connection = GetConnection();
            selectCMD.Transaction = GetTransaction();
            selectCMD.CommandType = CommandType.Text;
            if(TRIAL_RUN=='T')
                selectCMD.CommandText = "SELECT MIN(NO) AS NO FROM "+tablename+" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE='ALLOW' AND TRIAL_RUN ='T' AND [NO] != -772022;";
            else
                selectCMD.CommandText = "SELECT MIN(NO) AS NO FROM "+tablename+" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE='ALLOW' AND [NO] != -772022 AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCMD;
            dataAdapter.Fill(dataSet);           

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                bResult  = true;
            }
            param.Clear();
            return bResult;
        }

        /// <summary>
        /// Pay-code lookup with no TRIAL_RUN condition, so trial and non-trial rows load together.
        /// </summary>
        public virtual bool LoadByKey(String PERIOD,String CYCLE,String EMPCODE,String PAYCODE)
        {
            Boolean bResult = false;
            Dictionary<String, Object> param = new Dictionary<String, Object>();
            param.Add(GetParamSyntax() + "PERIOD", PERIOD); param.Add(GetParamSyntax() + "CYCLE", CYCLE); param.Add(GetParamSyntax() + "EMPCODE", EMPCODE); param.Add(GetParamSyntax() + "PAYCODE", PAYCODE);
            IDbCommand selectCMD = CreateParameters(param);

            selectCMD.Connection = GetConnection();
            selectCMD.Transaction = GetTransaction();
            selectCMD.CommandType = CommandType.Text;
            selectCMD.CommandText = "SELECT " + GetPHTRXQuery() + " FROM "+tablename+" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND TRANSTYPE='ALLOW';";
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCMD;
            dataAdapter.Fill(dataSet);           

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                bResult  = true;
            }
            param.Clear();
            return bResult;
        }

        /// <summary>
        /// Matches rows with the same cycle, employee and pay code in every period except the given
        /// one, where OT_TYPE equals NO. NO is bound as its string form, so NO 3 matches OT_TYPE
        /// '3' as text.
        /// </summary>
        public virtual bool LoadByKeyBackPayExist(String PERIOD, String CYCLE, String EMPCODE, String PAYCODE,        int NO, char TRIAL_RUN)
        {
            Boolean bResult = false;
            Dictionary<String, Object> param = new Dictionary<String, Object>();
            param.Add(GetParamSyntax() + "PERIOD", PERIOD); param.Add(GetParamSyntax() + "CYCLE", CYCLE); param.Add(GetParamSyntax() + "EMPCODE", EMPCODE); param.Add(GetParamSyntax() + "PAYCODE", PAYCODE); param.Add(GetParamSyntax() + "NO", NO.ToString());
            IDbCommand selectCMD = CreateParameters(param);

            selectCMD.Connection = GetConnection();
            selectCMD.Transaction = GetTransaction();
            selectCMD.CommandType = CommandType.Text;
            if(TRIAL_RUN=='T')
                selectCMD.CommandText = "SELECT " + GetPHTRXQuery() + " FROM "+tablename+" WHERE PERIOD <> " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND TRANSTYPE='ALLOW' AND TRIAL_RUN ='T' AND OT_TYPE = " + GetParamSyntax() + "NO ";
            else
                selectCMD.CommandText = "SELECT " + GetPHTRXQuery() + " FROM "+tablename+" WHERE PERIOD <> " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND TRANSTYPE='ALLOW' AND (TRIAL_RUN <>'T' OR TRIAL_RUN IS NULL) AND OT_TYPE = " + GetParamSyntax() + "NO ";
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCMD;
            dataAdapter.Fill(dataSet);           

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                bResult  = true;
            }
            param.Clear();
            return bResult;
        }       

        /// <summary>
        /// Lookup on the pay-code key plus NO, bound as an int, for one trial side.
        /// </summary>
        public virtual bool LoadByKey(String PERIOD, String CYCLE, String EMPCODE, String PAYCODE, int NO, char TRIAL_RUN)
        {
            Boolean bResult = false;
            Dictionary<String, Object> param = new Dictionary<String, Object>();
            param.Add(GetParamSyntax() + "PERIOD", PERIOD); param.Add(GetParamSyntax() + "CYCLE", CYCLE); param.Add(GetParamSyntax() + "EMPCODE", EMPCODE); param.Add(GetParamSyntax() + "NO", NO); param.Add(GetParamSyntax() + "PAYCODE", PAYCODE);
            IDbCommand selectCMD = CreateParameters(param);

            selectCMD.Connection = GetConnection();
            selectCMD.Transaction = GetTransaction();
            selectCMD.CommandType = CommandType.Text;
            if(TRIAL_RUN=='T')
                selectCMD.CommandText = "SELECT  " + GetPHTRXQuery() + "  FROM "+tablename+" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND NO = " + GetParamSyntax() + "NO AND TRANSTYPE='ALLOW' AND TRIAL_RUN ='T';";
            else
                selectCMD.CommandText = "SELECT  " + GetPHTRXQuery() + "  FROM "+tablename+" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND NO = " + GetParamSyntax() + "NO AND TRANSTYPE='ALLOW' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCMD;
            dataAdapter.Fill(dataSet);           

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                bResult  = true;
            }
            param.Clear();
            return bResult;
        }          

       /// <summary>
       /// Stays in the given period and compares OT_TYPE with NO. NO is bound here as an int, where
       /// LoadByKeyBackPayExist binds its string form.
       /// </summary>
       public virtual bool LoadByKeyBackPay(String PERIOD, String CYCLE, String EMPCODE, String PAYCODE,int NO, char TRIAL_RUN)
       {
           Boolean bResult = false;
           Dictionary<String, Object> param = new Dictionary<String, Object>();
           param.Add(GetParamSyntax() + "PERIOD", PERIOD); param.Add(GetParamSyntax() + "CYCLE", CYCLE); param.Add(GetParamSyntax() + "EMPCODE", EMPCODE); param.Add(GetParamSyntax() + "PAYCODE", PAYCODE); param.Add(GetParamSyntax() + "NO", NO);
           IDbCommand selectCMD = CreateParameters(param);

           selectCMD.Connection = GetConnection();
           selectCMD.Transaction = GetTransaction();
           selectCMD.CommandType = CommandType.Text;
           if (TRIAL_RUN == 'T')
               selectCMD.CommandText = "SELECT  " + GetPHTRXQuery() + "  FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND TRANSTYPE='ALLOW' AND TRIAL_RUN ='T' AND OT_TYPE = " + GetParamSyntax() + "NO ";
           else
               selectCMD.CommandText = "SELECT  " + GetPHTRXQuery() + "  FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND TRANSTYPE='ALLOW' AND (TRIAL_RUN <>'T' OR TRIAL_RUN IS NULL) AND OT_TYPE = " + GetParamSyntax() + "NO ";
           dataAdapter = GetAdapter();
           dataAdapter.SelectCommand = selectCMD;
           dataAdapter.Fill(dataSet);

           if (dataSet.Tables[0].Rows.Count > 0)
           {
               currentRow = dataSet.Tables[0].Rows[0];
               bResult = true;
           }
           param.Clear();
           return bResult;
       }
        
        /// <summary>
        /// Looks up by period, cycle, employee, OT_TYPE and NO across every pay code.
        /// </summary>
        public virtual bool LoadByKey(String PERIOD,String CYCLE,String EMPCODE,int NO,String OT_TYPE,char TRIAL_RUN)
        {
            Boolean bResult = false;
            Dictionary<String, Object> param = new Dictionary<String, Object>();
            param.Add(GetParamSyntax() + "PERIOD", PERIOD); param.Add(GetParamSyntax() + "CYCLE", CYCLE); param.Add(GetParamSyntax() + "EMPCODE", EMPCODE); param.Add(GetParamSyntax() + "OT_TYPE", OT_TYPE); param.Add(GetParamSyntax() + "NO", NO);
            IDbCommand selectCMD = CreateParameters(param);

            selectCMD.Connection = GetConnection();
            selectCMD.Transaction = GetTransaction();
            selectCMD.CommandType = CommandType.Text;
            if(TRIAL_RUN=='T')
                selectCMD.CommandText = "SELECT  " + GetPHTRXQuery() + "  FROM "+tablename+" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE='ALLOW' AND TRIAL_RUN ='T' AND OT_TYPE = " + GetParamSyntax() + "OT_TYPE AND NO = " + GetParamSyntax() + "NO ";
            else
                selectCMD.CommandText = "SELECT  " + GetPHTRXQuery() + "  FROM "+tablename+" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE='ALLOW' AND (TRIAL_RUN <>'T' OR TRIAL_RUN IS NULL) AND OT_TYPE = " + GetParamSyntax() + "OT_TYPE AND NO = " + GetParamSyntax() + "NO ";
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCMD;
            dataAdapter.Fill(dataSet);            

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                bResult  = true;
            }
            param.Clear();
            return bResult;
        }

        /// <summary>
        /// Pay-code lookup also filtered on RATE. The rate is embedded as the text DoEncryptDecrypt
        /// returns for RATE.ToString(), so the comparison is against that text, formatted in the
        /// current culture. Rewind runs before currentRow is assigned, and the assignment then sets
        /// currentRow to Rows[0].
        /// </summary>
        public virtual bool LoadByKey(String PERIOD,String CYCLE,String EMPCODE,String PAYCODE,double RATE,char TRIAL_RUN)
        {
            Boolean bResult = false;
            Dictionary<String, Object> param = new Dictionary<String, Object>();
            param.Add(GetParamSyntax() + "PERIOD", PERIOD); param.Add(GetParamSyntax() + "CYCLE", CYCLE); param.Add(GetParamSyntax() + "EMPCODE", EMPCODE); param.Add(GetParamSyntax() + "PAYCODE", PAYCODE); param.Add(GetParamSyntax() + "RATE", RATE);
            IDbCommand selectCMD = CreateParameters(param);

            selectCMD.Connection = GetConnection();
            selectCMD.Transaction = GetTransaction();
            selectCMD.CommandType = CommandType.Text;
            if(TRIAL_RUN=='T')
                selectCMD.CommandText = "SELECT  " + GetPHTRXQuery() + "  FROM "+tablename+" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND RATE=" + DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(), false) + " AND TRANSTYPE='ALLOW' AND TRIAL_RUN ='T';";
            else
                selectCMD.CommandText = "SELECT  " + GetPHTRXQuery() + "  FROM "+tablename+" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND RATE=" + DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(), false) + " AND TRANSTYPE='ALLOW' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCMD;
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = dataSet.Tables[0].Rows[0];
                bResult  = true;
            }
            param.Clear();
            return bResult;
        }

        /// <summary>
        /// Loads every allowance row with the given NO for the employee, period and cycle, across
        /// all pay codes.
        /// </summary>
        public virtual bool LoadByKey(String PERIOD,String CYCLE,String EMPCODE,int NO,char TRIAL_RUN)
        {
            Boolean bResult = false;
            Dictionary<String, Object> param = new Dictionary<String, Object>();
            param.Add(GetParamSyntax() + "PERIOD", PERIOD); param.Add(GetParamSyntax() + "CYCLE", CYCLE); param.Add(GetParamSyntax() + "EMPCODE", EMPCODE); param.Add(GetParamSyntax() + "NO", NO);
            IDbCommand selectCMD = CreateParameters(param);

            selectCMD.Connection = GetConnection();
            selectCMD.Transaction = GetTransaction();
            selectCMD.CommandType = CommandType.Text;
            if(TRIAL_RUN=='T')
                selectCMD.CommandText = "SELECT  " + GetPHTRXQuery() + "  FROM "+tablename+" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND NO = " + GetParamSyntax() + "NO AND TRANSTYPE='ALLOW' AND TRIAL_RUN='T';";
            else
                selectCMD.CommandText = "SELECT  " + GetPHTRXQuery() + "  FROM "+tablename+" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND NO = " + GetParamSyntax() + "NO AND TRANSTYPE='ALLOW' AND (TRIAL_RUN <>'T' OR TRIAL_RUN IS NULL);";
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCMD;
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = dataSet.Tables[0].Rows[0];
                bResult  = true;
            }
            param.Clear();
            return bResult;
        }

        /// <summary>
        /// Loads rows whose NO is -993 or lower for the employee, period and cycle, across all pay
        /// codes. NO -993 and -1000 match; -992 and 0 do not.
        /// </summary>
        public virtual bool LoadByKey993(String PERIOD, String CYCLE, String EMPCODE,char TRIAL_RUN)
        {
            Boolean bResult = false;
            Dictionary<String, Object> param = new Dictionary<String, Object>();
            param.Add(GetParamSyntax() + "PERIOD", PERIOD); param.Add(GetParamSyntax() + "CYCLE", CYCLE); param.Add(GetParamSyntax() + "EMPCODE", EMPCODE); param.Add(GetParamSyntax() + "NO", -993);
            IDbCommand selectCMD = CreateParameters(param);

            selectCMD.Connection = GetConnection();
            selectCMD.Transaction = GetTransaction();
            selectCMD.CommandType = CommandType.Text;
            if(TRIAL_RUN=='T')
                selectCMD.CommandText = "SELECT  " + GetPHTRXQuery() + "  FROM "+tablename+" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND NO <= " + GetParamSyntax() + "NO AND TRANSTYPE='ALLOW' AND TRIAL_RUN='T';";
            else
                selectCMD.CommandText = "SELECT  " + GetPHTRXQuery() + "  FROM "+tablename+" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND NO <= " + GetParamSyntax() + "NO AND TRANSTYPE='ALLOW' AND (TRIAL_RUN <>'T' OR TRIAL_RUN IS NULL);";
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCMD;
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = dataSet.Tables[0].Rows[0];
                bResult  = true;
            }
            param.Clear();
            return bResult;
        }

        /// <summary>
        /// Same NO range as LoadByKey993, limited to pay codes $DEDNPL, $DEDABS and $DEDHRS.
        /// </summary>
        public virtual bool LoadByKey993DED(String PERIOD, String CYCLE, String EMPCODE, char TRIAL_RUN)
        {
            Boolean bResult = false;
            Dictionary<String, Object> param = new Dictionary<String, Object>();
            param.Add(GetParamSyntax() + "PERIOD", PERIOD); param.Add(GetParamSyntax() + "CYCLE", CYCLE); param.Add(GetParamSyntax() + "EMPCODE", EMPCODE); param.Add(GetParamSyntax() + "NO", -993);
            IDbCommand selectCMD = CreateParameters(param);

            selectCMD.Connection = GetConnection();
            selectCMD.Transaction = GetTransaction();
            selectCMD.CommandType = CommandType.Text;
            if (TRIAL_RUN == 'T')
                selectCMD.CommandText = "SELECT  " + GetPHTRXQuery()+ "  FROM " + tablename + " WHERE PAYCODE IN('$DEDNPL', '$DEDABS', '$DEDHRS') AND PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND NO <= " + GetParamSyntax() + "NO AND TRANSTYPE='ALLOW' AND TRIAL_RUN='T';";
            else
                selectCMD.CommandText = "SELECT  " + GetPHTRXQuery()+  "  FROM " + tablename + " WHERE PAYCODE IN('$DEDNPL', '$DEDABS', '$DEDHRS') AND PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND NO <= " + GetParamSyntax() + "NO AND TRANSTYPE='ALLOW' AND (TRIAL_RUN <>'T' OR TRIAL_RUN IS NULL);";
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCMD;
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = dataSet.Tables[0].Rows[0];
                bResult = true;
            }
            param.Clear();
            return bResult;
        }

        /// <summary>
        /// Because of GROUP BY [NO], MIN is computed for each distinct NO, so the result has one
        /// row per distinct NO at or below -993. Stored values -993, -993 and -995 give two rows,
        /// -993 and -995. With no ORDER BY, Rows[0] is whichever row the database returns first.
        /// </summary>
        public virtual bool LoadByMinKey993(String PERIOD,String CYCLE,String EMPCODE,char TRIAL_RUN)
        {
            Boolean bResult = false;
            Dictionary<String, Object> param = new Dictionary<String, Object>();
            param.Add(GetParamSyntax() + "PERIOD", PERIOD); param.Add(GetParamSyntax() + "CYCLE", CYCLE); param.Add(GetParamSyntax() + "EMPCODE", EMPCODE); param.Add(GetParamSyntax() + "NO", -993);
            IDbCommand selectCMD = CreateParameters(param);

            selectCMD.Connection = GetConnection();
            selectCMD.Transaction = GetTransaction();
            selectCMD.CommandType = CommandType.Text;
            if(TRIAL_RUN=='T')
                selectCMD.CommandText = "SELECT MIN([NO]) AS [NO] FROM "+tablename+" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND [NO] <= " + GetParamSyntax() + "NO AND TRANSTYPE='ALLOW' AND TRIAL_RUN='T' GROUP BY [NO];";
            else
                selectCMD.CommandText = "SELECT MIN([NO]) AS [NO] FROM "+tablename+" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND [NO] <= " + GetParamSyntax() + "NO AND TRANSTYPE='ALLOW' AND (TRIAL_RUN <>'T' OR TRIAL_RUN IS NULL) GROUP BY [NO];";
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCMD;
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = dataSet.Tables[0].Rows[0];
                bResult  = true;
            }
            param.Clear();
            return bResult;
        }
        
        /// <summary>
        /// Keeps rows whose RATE equals the negated dRate. dRate 12.5 stores -12.5 and embeds
        /// DoEncryptDecrypt("-12.5", false), provided the current culture uses a dot as decimal
        /// separator. No NO bound applies here, and GROUP BY again gives one row per distinct NO.
        /// </summary>
        public virtual bool LoadByMinKey993(String PERIOD,String CYCLE,String EMPCODE,String PAYCODE,double dRate,char TRIAL_RUN)
        {
            Boolean bResult = false;
            Dictionary<String, Object> param = new Dictionary<String, Object>();
            param.Add(GetParamSyntax() + "PERIOD", PERIOD); param.Add(GetParamSyntax() + "CYCLE", CYCLE); param.Add(GetParamSyntax() + "EMPCODE", EMPCODE); param.Add(GetParamSyntax() + "PAYCODE", PAYCODE); param.Add(GetParamSyntax() + "RATE", -dRate);
            IDbCommand selectCMD = CreateParameters(param);

            selectCMD.Connection = GetConnection();
            selectCMD.Transaction = GetTransaction();
            selectCMD.CommandType = CommandType.Text;
            if(TRIAL_RUN=='T')
                selectCMD.CommandText = "SELECT MIN([NO]) AS [NO] FROM "+tablename+" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND RATE=" + DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(), false) + " AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE='ALLOW' AND TRIAL_RUN='T' GROUP BY [NO];";
            else
                selectCMD.CommandText = "SELECT MIN([NO]) AS [NO] FROM "+tablename+" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND RATE=" + DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(), false) + " AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE='ALLOW' AND (TRIAL_RUN <>'T' OR TRIAL_RUN IS NULL) GROUP BY [NO];";
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCMD;
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = dataSet.Tables[0].Rows[0];
                bResult  = true;
            }
            param.Clear();
            return bResult;
        }

        /// <summary>
        /// Limits NO to the range from -992 to -1 through NO &lt;= -1 and NO &gt; -993. Values -1,
        /// -50 and -992 qualify; 0 and -993 do not. GROUP BY [NO] gives one row per distinct NO in
        /// that range.
        /// </summary>
        public virtual bool LoadByMinKey1(String PERIOD, String CYCLE, String EMPCODE, char TRIAL_RUN)
        {
            Boolean bResult = false;
            Dictionary<String, Object> param = new Dictionary<String, Object>();
            param.Add(GetParamSyntax() + "PERIOD", PERIOD); param.Add(GetParamSyntax() + "CYCLE", CYCLE); param.Add(GetParamSyntax() + "EMPCODE", EMPCODE); param.Add(GetParamSyntax() + "NO", -1); param.Add(GetParamSyntax() + "HNO", -993);
            IDbCommand selectCMD = CreateParameters(param);

            selectCMD.Connection = GetConnection();
            selectCMD.Transaction = GetTransaction();
            selectCMD.CommandType = CommandType.Text;
            if (TRIAL_RUN == 'T')
                selectCMD.CommandText = "SELECT MIN([NO]) AS [NO] FROM "+tablename+" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND [NO] <= " + GetParamSyntax() + "NO AND [NO] > " + GetParamSyntax() + "HNO AND TRANSTYPE='ALLOW' AND TRIAL_RUN='T' GROUP BY [NO];";
            else
                selectCMD.CommandText = "SELECT MIN([NO]) AS [NO] FROM "+tablename+" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND [NO] <= " + GetParamSyntax() + "NO AND [NO] > " + GetParamSyntax() + "HNO AND TRANSTYPE='ALLOW' AND (TRIAL_RUN <>'T' OR TRIAL_RUN IS NULL) GROUP BY [NO];";
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCMD;
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = dataSet.Tables[0].Rows[0];
                bResult = true;
            }
            param.Clear();
            return bResult;
        }

        /// <summary>
        /// Period, employee and pay code in every cycle, on one trial side.
        /// </summary>
        public virtual bool LoadByKey2(String PERIOD,String EMPCODE,String PAYCODE,char TRIAL_RUN)
        {
            Boolean bResult = false;
            Dictionary<String, Object> param = new Dictionary<String, Object>();
            param.Add(GetParamSyntax() + "PERIOD", PERIOD); param.Add(GetParamSyntax() + "EMPCODE", EMPCODE); param.Add(GetParamSyntax() + "PAYCODE", PAYCODE);
            IDbCommand selectCMD = CreateParameters(param);

            selectCMD.Connection = GetConnection();
            selectCMD.Transaction = GetTransaction();
            selectCMD.CommandType = CommandType.Text;
            if(TRIAL_RUN=='T')
                selectCMD.CommandText = "SELECT  " + GetPHTRXQuery() + "  FROM "+tablename+" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND TRANSTYPE='ALLOW' AND TRIAL_RUN = 'T';";
            else
                selectCMD.CommandText = "SELECT  " + GetPHTRXQuery() + "  FROM "+tablename+" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND PAYCODE = " + GetParamSyntax() + "PAYCODE AND TRANSTYPE='ALLOW' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCMD;
            dataAdapter.Fill(dataSet);            

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                bResult  = true;
            }
            param.Clear();
            return bResult;
        }

        /// <summary>
        /// Returns a narrow row set: ID, PAYCODE, the transaction's DESCR, AMT_EE through the alias
        /// helper, and TYPE, which is the matching ALLOWNCE code's IS_FUND. Rows are sorted by
        /// OT_TYPE, then PAYCODE. TYPE has no property and can be read through GetDataSet; the
        /// other properties return their defaults on these rows.
        /// </summary>
        public virtual bool LoadByPayLoad(String EMPCODE, String PERIOD,String CYCLE,char TRIAL_RUN)
        {
            Boolean bResult = false;
            Dictionary<String, Object> param = new Dictionary<String, Object>();
            param.Add(GetParamSyntax() + "EMPCODE", EMPCODE); param.Add(GetParamSyntax() + "PERIOD", PERIOD); param.Add(GetParamSyntax() + "CYCLE", CYCLE);
            IDbCommand selectCMD = CreateParameters(param);

            selectCMD.Connection = GetConnection();
            selectCMD.Transaction = GetTransaction();
            selectCMD.CommandType = CommandType.Text;
            if(TRIAL_RUN=='T')
                selectCMD.CommandText = "SELECT H.ID, H.PAYCODE, H.DESCR, " + DoEncryptDecryptWithAlias("H.AMT_EE") + " AMT_EE, (SELECT A.IS_FUND FROM ALLOWNCE A WHERE A.ALLOW_CODE = H.PAYCODE) AS TYPE FROM "+tablename+" H " +
                                    "WHERE H.PERIOD = " + GetParamSyntax() + "PERIOD AND H.EMPCODE = " + GetParamSyntax() + "EMPCODE AND H.CYCLE = " + GetParamSyntax() + "CYCLE AND H.TRANSTYPE='ALLOW' AND H.TRIAL_RUN='T' ORDER BY H.OT_TYPE, H.PAYCODE;";
            else
                selectCMD.CommandText = "SELECT H.ID, H.PAYCODE, H.DESCR, " + DoEncryptDecryptWithAlias("H.AMT_EE") + " AMT_EE, (SELECT A.IS_FUND FROM ALLOWNCE A WHERE A.ALLOW_CODE = H.PAYCODE) AS TYPE FROM "+tablename+" H " +
                                    "WHERE H.PERIOD = " + GetParamSyntax() + "PERIOD AND H.EMPCODE = " + GetParamSyntax() + "EMPCODE AND H.CYCLE = " + GetParamSyntax() + "CYCLE AND H.TRANSTYPE='ALLOW' AND (H.TRIAL_RUN<>'T' OR H.TRIAL_RUN IS NULL) ORDER BY H.OT_TYPE, H.PAYCODE;";
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCMD;
            dataAdapter.Fill(dataSet);            

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                bResult  = true;
            }
            param.Clear();
            return bResult;
        }       

        public virtual bool LoadPayRecord(String PERIOD,String CYCLE,String EMPCODE,char TRIAL_RUN)
        {
            Boolean bResult = false; 
            Dictionary<String, Object> param = new Dictionary<String, Object>();
            param.Add(GetParamSyntax() + "PERIOD", PERIOD); param.Add(GetParamSyntax() + "CYCLE", CYCLE); param.Add(GetParamSyntax() + "EMPCODE", EMPCODE);
            IDbCommand selectCMD = CreateParameters(param);

            selectCMD.Connection = GetConnection();
            selectCMD.Transaction = GetTransaction();
            selectCMD.CommandType = CommandType.Text;
            // The adapter is created before the text is set. Both fills below reuse it and
            // selectCMD, so the bound parameters, connection and transaction stay the same.
            dataAdapter = GetAdapter();
            // First fill: the employee's BASIC row of TRANSTYPE WAGES, which goes into the table
            // ahead of the allowances.
            if(TRIAL_RUN=='T')
                selectCMD.CommandText = "SELECT  " + GetPHTRXQuery() + "  FROM "+tablename+" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='BASIC' AND TRIAL_RUN='T';";
            else
                selectCMD.CommandText = "SELECT  " + GetPHTRXQuery() + "  FROM "+tablename+" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='BASIC' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";
            dataAdapter.SelectCommand = selectCMD;
            dataAdapter.Fill(dataSet);
            // Only CommandText changes. The second fill appends the allowance rows, ordered by ID,
            // after the BASIC row. On an empty DataSet, Rows[0] is the BASIC row whenever one
            // exists.
            if (TRIAL_RUN == 'T')
                selectCMD.CommandText = "SELECT  " + GetPHTRXQuery() + "  FROM "+tablename+" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE='ALLOW' AND TRIAL_RUN='T' ORDER BY ID;";
            else
                selectCMD.CommandText = "SELECT  " + GetPHTRXQuery() + "  FROM "+tablename+" WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE='ALLOW' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL) ORDER BY ID;";

            dataAdapter.SelectCommand = selectCMD;
            dataAdapter.Fill(dataSet);            
            // True if either fill produced rows, or if earlier loads left rows in the table.
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                bResult  = true;
            }
            param.Clear();
            return bResult;
        }

        /// <summary>
        /// Returns the summed AMT_EE of earlier periods for the same cycle, employee, pay code and
        /// NO. PERIOD is compared as text with &lt;, character by character, so fixed-width numeric
        /// periods sort in order: "202403" &lt; "202404".
        /// </summary>
        public virtual Double LoadTotalAllowanceForBackpay(String PERIOD, String CYCLE, String EMPCODE, char TRIAL_RUN,String PAYCODE,int NO)
        {
            Double total = 0;
            Dictionary<String, Object> param = new Dictionary<String, Object>();
            param.Add(GetParamSyntax() + "PERIOD", PERIOD); param.Add(GetParamSyntax() + "CYCLE", CYCLE); param.Add(GetParamSyntax() + "EMPCODE", EMPCODE); param.Add(GetParamSyntax() + "PAYCODE", PAYCODE); param.Add(GetParamSyntax() + "NO", NO);
            IDbCommand selectCMD = CreateParameters(param);

            selectCMD.Connection = GetConnection();
            selectCMD.Transaction = GetTransaction();
            selectCMD.CommandType = CommandType.Text;
            // ExecuteScalar receives only the SQL text and param, not selectCMD. The inherited
            // dbConn and dbTrans are set to this instance's connection and transaction just before
            // it runs.
            dbConn = GetConnection();
            dbTrans = GetTransaction();
            // DoSumDecrypt supplies the expression inside SUM; the trial test is qualified with
            // the table name.
            if(TRIAL_RUN=='T')
                selectCMD.CommandText = "SELECT SUM(" + DoSumDecrypt("AMT_EE") + ") AMT_EE FROM "+tablename+" WHERE PERIOD < " + GetParamSyntax() + "PERIOD AND CYCLE=" + GetParamSyntax() + "CYCLE AND EMPCODE=" + GetParamSyntax() + "EMPCODE AND TRANSTYPE='ALLOW' AND PAYCODE=" + GetParamSyntax() + "PAYCODE AND [NO]=" + GetParamSyntax() + "NO AND "+tablename+".TRIAL_RUN='T' ";
            else
                selectCMD.CommandText = "SELECT SUM(" + DoSumDecrypt("AMT_EE") + ") AMT_EE FROM "+tablename+" WHERE PERIOD < " + GetParamSyntax() + "PERIOD AND CYCLE=" + GetParamSyntax() + "CYCLE AND EMPCODE=" + GetParamSyntax() + "EMPCODE AND TRANSTYPE='ALLOW' AND PAYCODE=" + GetParamSyntax() + "PAYCODE AND [NO]=" + GetParamSyntax() + "NO AND ("+tablename+".TRIAL_RUN<>'T' OR "+tablename+".TRIAL_RUN IS NULL) ";
            // Any exception is caught and dropped, so a failed query and an empty sum both return
            // 0.
            try
            {
                // The ref argument carries the scalar result into total; the Boolean result is not
                // used afterwards.
                Boolean bResult = ExecuteScalar(selectCMD.CommandText, true, ref total, param);
            }
            catch (Exception ex)
            {
                string strException = ex.Message.ToString();
            }
            return total;
        }

        /// <summary>
        /// Sums AMT_EE through DoSumDecrypt over allowance rows joined to ALLOWNCE for the year
        /// taken from PERIOD. Items flagged IS_NPITEM 'T' are skipped; NULL counts as not flagged.
        /// The AMT_EE &gt; 0 test applies to the column as stored, not to the DoSumDecrypt
        /// expression.
        /// </summary>
        public virtual Double LoadTotalAllowance(String PERIOD, String CYCLE, String EMPCODE, char TRIAL_RUN)
        {
            Double total = 0;
            Dictionary<String, Object> param = new Dictionary<String, Object>();
            param.Add(GetParamSyntax() + "PERIOD", PERIOD); param.Add(GetParamSyntax() + "CYCLE", CYCLE); param.Add(GetParamSyntax() + "EMPCODE", EMPCODE); param.Add(GetParamSyntax() + "YEAR", Convert.ToInt32(PERIOD.Substring(0, 4)));
            IDbCommand selectCMD = CreateParameters(param);

            selectCMD.Connection = GetConnection();
            selectCMD.Transaction = GetTransaction();
            selectCMD.CommandType = CommandType.Text;
            // The inherited connection fields are set the same way as in
            // LoadTotalAllowanceForBackpay before ExecuteScalar.
            dbConn = GetConnection();
            dbTrans = GetTransaction();
            if (TRIAL_RUN == 'T')
                selectCMD.CommandText = "SELECT SUM(" + DoSumDecrypt("AMT_EE") + ") FROM " + tablename + 
                                        " INNER JOIN ALLOWNCE ON " + tablename + ".PAYCODE = ALLOWNCE.ALLOW_CODE" +
                                        " WHERE " + tablename + ".PERIOD = " + GetParamSyntax() + "PERIOD AND " + tablename + ".CYCLE = " + GetParamSyntax() + "CYCLE AND " + tablename + ".EMPCODE = " + GetParamSyntax() + "EMPCODE AND " + tablename + ".TRANSTYPE='ALLOW' AND " + tablename + ".TRIAL_RUN='T' AND " + tablename + ".AMT_EE > 0 AND ALLOWNCE.YEAR= " + GetParamSyntax() + "YEAR AND (ALLOWNCE.IS_NPITEM<>'T' OR ALLOWNCE.IS_NPITEM IS NULL);";
            else
                selectCMD.CommandText = "SELECT SUM(" + DoSumDecrypt("AMT_EE") + ") FROM " + tablename +
                                        " INNER JOIN ALLOWNCE ON " + tablename + ".PAYCODE = ALLOWNCE.ALLOW_CODE" +
                                        " WHERE " + tablename + ".PERIOD = " + GetParamSyntax() + "PERIOD AND " + tablename + ".CYCLE = " + GetParamSyntax() + "CYCLE AND " + tablename + ".EMPCODE = " + GetParamSyntax() + "EMPCODE AND " + tablename + ".TRANSTYPE='ALLOW' AND (" + tablename + ".TRIAL_RUN<>'T' OR " + tablename + ".TRIAL_RUN IS NULL) AND " + tablename + ".AMT_EE > 0 AND ALLOWNCE.YEAR= " + GetParamSyntax() + "YEAR AND (ALLOWNCE.IS_NPITEM<>'T' OR ALLOWNCE.IS_NPITEM IS NULL);";
            // Failures are swallowed, leaving total at 0.
            try
            {
                Boolean bResult = ExecuteScalar(selectCMD.CommandText, true, ref total, param);
            }
            catch (Exception ex)
            {
                string strException = ex.Message.ToString();
            }
            return total;
        }

        /// <summary>
        /// Loads all allowance rows for the employee, period and cycle with the ALLOWNCE values.
        /// Its subqueries have no TOP 1, so each must find at most one ALLOWNCE row per code and
        /// year for the query to succeed. Any exception is caught and the method returns false.
        /// </summary>
        public virtual Boolean LoadHourlyWageAllowance(String PERIOD, String CYCLE, String EMPCODE, char TRIAL_RUN)
        {
            Boolean bResult = false;
            Dictionary<String, Object> param = new Dictionary<String, Object>();
            param.Add(GetParamSyntax() + "PERIOD", PERIOD); param.Add(GetParamSyntax() + "CYCLE", CYCLE); param.Add(GetParamSyntax() + "EMPCODE", EMPCODE); param.Add(GetParamSyntax() + "YEAR", Convert.ToInt32(PERIOD.Substring(0, 4)));
            IDbCommand selectCMD = CreateParameters(param);

            selectCMD.Connection = GetConnection();
            selectCMD.Transaction = GetTransaction();
            selectCMD.CommandType = CommandType.Text;
            dataAdapter = GetAdapter();
            // The trial branch filters on bare TRIAL_RUN and the other on P.TRIAL_RUN; both refer
            // to the P column.
            if(TRIAL_RUN=='T')
                selectCMD.CommandText = "SELECT DISTINCT " +
                                        "(SELECT A.IS_NPITEM FROM ALLOWNCE A WHERE A.ALLOW_CODE=P.PAYCODE AND A.YEAR=" + GetParamSyntax() + "YEAR) AS IS_NPITEM, " +
                                        "(SELECT A.[DESC] FROM ALLOWNCE A WHERE A.ALLOW_CODE=P.PAYCODE AND A.YEAR=" + GetParamSyntax() + "YEAR) AS DESCR, " +
                                        "(SELECT A.IS_FUND FROM ALLOWNCE A WHERE A.ALLOW_CODE=P.PAYCODE AND A.YEAR=" + GetParamSyntax() + "YEAR) AS IS_FUND, " +
                                        "(SELECT A.CROSS_RATE FROM ALLOWNCE A WHERE A.ALLOW_CODE=P.PAYCODE AND A.YEAR=" + GetParamSyntax() + "YEAR) AS CROSS_RATE, " +
                                        "P.ID, P.PERIOD, P.CYCLE, P.EMPCODE, P.NO, P.PAYCODE, P.SCURR_CODE,  " +
                                        DoEncryptDecryptWithAlias("P.AMT_EE") + " AMT_EE, " + DoEncryptDecryptWithAlias("P.AMT_ER") + " AMT_ER, P.DEPARTMENT, " +
                                        "P.COSTCENTER, P.CATEGORY, P.COMPANY, P.TRANSTYPE, P.CPFREFERENCE, P.CPFTYPE, P.FCURR_CODE, P.EXCHANGE_RATE, " + DoEncryptDecryptWithAlias("P.FAMOUNT_EE") + " FAMOUNT_EE, " + DoEncryptDecryptWithAlias("P.FAMOUNT_ER") + " FAMOUNT_ER, P.FREQUENCY,  " + DoEncryptDecryptWithAlias("P.RATE") + " RATE, P.FACTOR, " +
                                        "P.OT_TYPE, P.DAY, P.HOUR, " + DoEncryptDecryptWithAlias("P.HOURLYRATE") + " HOURLYRATE, P.BATCH_GROUP," + DoEncryptDecryptWithAlias("P.DAILYRATE") + " DAILYRATE, " + DoEncryptDecryptWithAlias("P.DAILYAMT") + " DAILYAMT, " + DoEncryptDecryptWithAlias("P.HOURLYAMT") + " HOURLYAMT," + DoEncryptDecryptWithAlias("P.CV_AMT_EE") + " CV_AMT_EE, " + DoEncryptDecryptWithAlias("P.CV_AMT_ER") + " CV_AMT_ER, " +
                                        "P.TRIAL_RUN, P.SPLIT_AMT FROM "+tablename+" P WHERE P.PERIOD = "+GetParamSyntax()+"PERIOD AND P.CYCLE = "+GetParamSyntax()+"CYCLE AND P.EMPCODE = "+GetParamSyntax()+"EMPCODE AND P.TRANSTYPE = 'ALLOW' AND TRIAL_RUN='T' " ;
            else
                selectCMD.CommandText = "SELECT DISTINCT " +
                                        "(SELECT A.IS_NPITEM FROM ALLOWNCE A WHERE A.ALLOW_CODE=P.PAYCODE AND A.YEAR=" + GetParamSyntax() + "YEAR) AS IS_NPITEM, " +
                                        "(SELECT A.[DESC] FROM ALLOWNCE A WHERE A.ALLOW_CODE=P.PAYCODE AND A.YEAR=" + GetParamSyntax() + "YEAR) AS DESCR, " +
                                        "(SELECT A.IS_FUND FROM ALLOWNCE A WHERE A.ALLOW_CODE=P.PAYCODE AND A.YEAR=" + GetParamSyntax() + "YEAR) AS IS_FUND, " +
                                        "(SELECT A.CROSS_RATE FROM ALLOWNCE A WHERE A.ALLOW_CODE=P.PAYCODE AND A.YEAR=" + GetParamSyntax() + "YEAR) AS CROSS_RATE, " +
                                        "P.ID, P.PERIOD, P.CYCLE, P.EMPCODE, P.NO, P.PAYCODE, P.SCURR_CODE, " +
                                        DoEncryptDecryptWithAlias("P.AMT_EE") + " AMT_EE, " + DoEncryptDecryptWithAlias("P.AMT_ER") + " AMT_ER, P.DEPARTMENT, " +
                                        "P.COSTCENTER, P.CATEGORY, P.COMPANY, P.TRANSTYPE, P.CPFREFERENCE, P.CPFTYPE, P.FCURR_CODE, P.EXCHANGE_RATE, " + DoEncryptDecryptWithAlias("P.FAMOUNT_EE") + " FAMOUNT_EE, " + DoEncryptDecryptWithAlias("P.FAMOUNT_ER") + " FAMOUNT_ER, P.FREQUENCY,  " + DoEncryptDecryptWithAlias("P.RATE") + " RATE, P.FACTOR, " +
                                        "P.OT_TYPE, P.DAY, P.HOUR, " + DoEncryptDecryptWithAlias("P.HOURLYRATE") + " HOURLYRATE, P.BATCH_GROUP," + DoEncryptDecryptWithAlias("P.DAILYRATE") + " DAILYRATE, " + DoEncryptDecryptWithAlias("P.DAILYAMT") + " DAILYAMT, " + DoEncryptDecryptWithAlias("P.HOURLYAMT") + " HOURLYAMT," + DoEncryptDecryptWithAlias("P.CV_AMT_EE") + " CV_AMT_EE, " + DoEncryptDecryptWithAlias("P.CV_AMT_ER") + " CV_AMT_ER, " +
                                        "P.TRIAL_RUN, P.SPLIT_AMT FROM "+tablename+" P WHERE P.PERIOD = "+GetParamSyntax()+"PERIOD AND P.CYCLE = "+GetParamSyntax()+"CYCLE AND P.EMPCODE = "+GetParamSyntax()+"EMPCODE AND P.TRANSTYPE = 'ALLOW' AND (P.TRIAL_RUN<>'T' OR P.TRIAL_RUN IS NULL) ";
            // Fill runs inside the try, so an error leaves bResult false and skips the clear of
            // the local dictionary.
            try
            {
                dataAdapter.SelectCommand = selectCMD;
                dataAdapter.Fill(dataSet);

                if (dataSet.Tables[0].Rows.Count > 0)
                {
                    currentRow = dataSet.Tables[0].Rows[0];
                    bResult = true;
                }
                param.Clear();
            }
            catch (Exception ex)
            {
                string strException = ex.Message.ToString();
            }
            return bResult;
        }
        #endregion

        #region CRUD Methods
        /// <summary>
        /// Save with no selection of its own: inserts take the full column list. The pay run calls
        /// it after marking rows with DeleteCurrentRow.
        /// </summary>
        public virtual void Save()
        {
            // Selection 0 matches no numbered branch, so inserts and updates use the full-column
            // default statements.
            Save(0);
        }

        public virtual void Save(int iSelection)
        {
            Boolean isAdded = false;
            Boolean isModified = false;
            Boolean isDeleted = false;
            try
            {
                // Checks every row, not only currentRow, to learn which commands Update will need.
                // Update throws for a changed row whose command is missing, so a command is built
                // only when at least one row needs it. A table with only Unchanged rows needs
                // none.
                if (dataSet.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow row in dataSet.Tables[0].Rows)
                    {
                        switch (row.RowState)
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
                            default:
                                break;
                        }
                    }
                }
                // A fresh adapter means Update sees only the commands set below, not a load's
                // select command.
                dataAdapter = GetAdapter();
                if (isAdded == true)
                {
                    // Commands are built once from param, so the amounts embedded through
                    // DoEncryptDecrypt are fixed here and shared by every Added row in this Save.
                    // Rows that need different embedded amounts must each be saved before the next
                    // is added.
                    dataAdapter.InsertCommand = CreateInsertCommand(param,iSelection);
                    dataAdapter.InsertCommand.Connection = GetConnection();
                    dataAdapter.InsertCommand.Transaction = GetTransaction();
                }
                if (isModified == true)
                {
                    // iSelection picks the SET layout. Selections 3, 8 and 9 match on period,
                    // batch group, cycle and employee rather than ID, so they touch every matching
                    // allowance row.
                    dataAdapter.UpdateCommand = CreateUpdateCommand(param,iSelection);
                    dataAdapter.UpdateCommand.Connection = GetConnection();
                    dataAdapter.UpdateCommand.Transaction = GetTransaction();
                }
                if (isDeleted == true)
                {
                    // The delete text matches on the ID entry of param; iSelection plays no part.
                    dataAdapter.DeleteCommand = CreateDeleteCommand(param);
                    dataAdapter.DeleteCommand.Connection = GetConnection();
                    dataAdapter.DeleteCommand.Transaction = GetTransaction();
                }
                // Runs the commands for the table's changed rows inside GetTransaction(), then
                // accepts the changes: saved rows become Unchanged and deleted rows leave the
                // table.
                dataAdapter.Update(dataSet);
                // Resets param so values set for this Save do not carry into the next; the row
                // values themselves stay.
                InitializeParam();
            }
            catch (Exception ex)
            {
                // Only the message text is carried into the new Exception; the original exception
                // is not attached as its inner exception.
                throw new Exception("Error found with details: \n\t" + ex.Message);
            }
        }            

        public IDbConnection GetConnection()
        {
            // Prefers the connection given to the constructor, otherwise the inherited
            // ActiveConnection.
            if (connection != null)
                return connection;
            else
                return ActiveConnection;
        }
        public IDbTransaction GetTransaction()
        {
            // Null unless a constructor supplied a transaction.
            return transaction;
        }

        public virtual void DeleteCurrentRow()
        {
            // A null currentRow is ignored. Delete marks a loaded row Deleted and drops an unsaved
            // Added row from the table outright. The database sees the deletion only at the next
            // Save.
            if (currentRow != null)
            {
                currentRow.Delete();
            }
        }

        /// <summary>
        /// Deletes at once, outside the DataSet, every allowance row for the period, cycle,
        /// employee and pay code. There is no TRIAL_RUN or NO condition, so trial and non-trial
        /// rows both go.
        /// </summary>
        public bool DeleteEndCycleTransForMidAdvance(String sPeriod, String sCycle, String sEmpCode, String spayCode)
        {
            Boolean bResult = false;

            Dictionary<String, Object> dParams = new Dictionary<String, Object>();
            dParams.Add(GetParamSyntax() + "PERIOD", sPeriod);
            dParams.Add(GetParamSyntax() + "CYCLE", sCycle);
            dParams.Add(GetParamSyntax() + "EMPCODE", sEmpCode);
            dParams.Add(GetParamSyntax() + "PAYCODE", spayCode);

            String sSQL = "DELETE FROM "+tablename+" WHERE PERIOD=" + GetParamSyntax() + "PERIOD AND CYCLE=" + GetParamSyntax() + "CYCLE AND EMPCODE=" + GetParamSyntax() + "EMPCODE AND TRANSTYPE='ALLOW' AND PAYCODE =" + GetParamSyntax() + "PAYCODE ";
            try
            {
                IDbCommand cmd = CreateParameters(dParams);
                cmd.Connection = GetConnection();
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sSQL;
                cmd.Transaction = GetTransaction();
                dataAdapter = GetAdapter();
                dataAdapter.DeleteCommand = cmd;
                // Runs straight away; the adapter only holds the command.
                dataAdapter.DeleteCommand.ExecuteNonQuery();
                // This clears the instance param, not dParams, so every key Save's create methods
                // look up is gone. Call InitializeParam or the setters again before the next Save.
                param.Clear();
                bResult = true;
            }
            catch (Exception ex)
            {
                // The exception is dropped; the caller sees only the false return.
                String dE = ex.Message;
            }
            return bResult;
        }

        /// <summary>
        /// Deletes allowance rows with NO = 0 whose PAYCODE is in a comma-separated list. Each code
        /// is bound as its own parameter instead of being written into the SQL.
        /// </summary>
        public bool DeleteDirectCustomTORMENEX(String sPeriod, String sCycle, String sEmpCode, String sFilter)
        {
            Boolean bResult = false;

            Dictionary<String, Object> dParams = new Dictionary<String, Object>();
            dParams.Add(GetParamSyntax() + "PERIOD", sPeriod);
            dParams.Add(GetParamSyntax() + "CYCLE", sCycle);
            dParams.Add(GetParamSyntax() + "EMPCODE", sEmpCode);

            List<String> payCodeParams = new List<String>();
            // A null filter becomes an empty string, which splits into one empty entry that the
            // loop then skips.
            String[] payCodes = (sFilter ?? "").Split(',');
            for (int i = 0; i < payCodes.Length; i++)
            {
                String code = payCodes[i].Trim();
                if (code.Length == 0)
                    continue;
                // Strips one pair of surrounding single quotes and turns doubled quotes back into
                // one, so SQL-literal style input works: "'A', 'B''C', D" yields A, B'C and D.
                if (code.Length >= 2 && code.StartsWith("'") && code.EndsWith("'"))
                    code = code.Substring(1, code.Length - 2).Replace("''", "'");
                // Names are numbered by how many codes have been kept so far, giving PAYCODE0,
                // PAYCODE1, PAYCODE2 after the prefix, with no gaps where blank entries were
                // skipped.
                String paramName = GetParamSyntax() + "PAYCODE" + payCodeParams.Count;
                dParams.Add(paramName, code);
                payCodeParams.Add(paramName);
            }

            // When no code survives, the IN list is empty, the database rejects the statement, and
            // the catch returns false.
            String sSQL = "DELETE FROM "+tablename+" WHERE PERIOD=" + GetParamSyntax() + "PERIOD AND CYCLE=" + GetParamSyntax() + "CYCLE AND EMPCODE=" + GetParamSyntax() + "EMPCODE AND TRANSTYPE='ALLOW' AND NO=0 AND PAYCODE IN (" + String.Join(", ", payCodeParams) + ") ";
            try
            {
                IDbCommand cmd = CreateParameters(dParams);
                cmd.Connection = GetConnection();
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sSQL;
                cmd.Transaction = GetTransaction();
                dataAdapter = GetAdapter();
                dataAdapter.DeleteCommand = cmd;
                dataAdapter.DeleteCommand.ExecuteNonQuery();
                param.Clear();
                bResult = true;
            }
            catch (Exception ex)
            {
                String dE = ex.Message;
            }
            return bResult;
        }

        /// <summary>
        /// Deletes system deductions with NO at or below -993 for the employee, period and cycle.
        /// The SQL is a T-SQL IF/ELSE: at run time it checks E_SETUP0 for auto_deduct_infantleave
        /// set to 1 and runs one of two DELETE statements.
        /// </summary>
        public bool DeleteDirectSysDeduct(String sPeriod, String sCycle, String sEmpCode, Boolean IsDeleteFromIncrement = false)
        {
            Boolean bResult = false;

            Dictionary<String, Object> dParams = new Dictionary<String, Object>();
            dParams.Add(GetParamSyntax() + "PERIOD", sPeriod);
            dParams.Add(GetParamSyntax() + "CYCLE", sCycle);
            dParams.Add(GetParamSyntax() + "EMPCODE", sEmpCode);

            // Setting absent: deletes $DEDNPL, $DEDABS and $DEDHRS, leave codes from CODE with
            // category LEA and OT_TYPE SYS, and ABSENT with OT_TYPE SYS. When
            // IsDeleteFromIncrement is true, a DESCR filter follows the closing parenthesis, so it
            // narrows all three groups.
            String sSQL = "IF NOT EXISTS (SELECT 1 FROM E_SETUP0 WHERE PARAM = 'auto_deduct_infantleave' AND VALUE = 1) \r\n" +
                          "DELETE FROM " + tablename + " WHERE PERIOD=" + GetParamSyntax() + "PERIOD AND CYCLE=" + GetParamSyntax() + "CYCLE AND EMPCODE=" + GetParamSyntax() + "EMPCODE AND TRANSTYPE='ALLOW' AND NO<=-993 AND (PAYCODE IN ('$DEDNPL', '$DEDABS', '$DEDHRS') OR (PAYCODE IN (SELECT ALLOW_CODE FROM CODE WHERE CATEGORY = 'LEA' AND ALLOW_CODE!='') AND OT_TYPE = 'SYS') OR (PAYCODE IN ('ABSENT') AND OT_TYPE='SYS' ))" + (IsDeleteFromIncrement == true ? "  AND DESCR IN ('NPL INCREMENT DEDUCTION','ABSENT INCREMENT DEDUCTION')" : "");
                          // Setting present: deletes the same groups plus $DEDINF while never
                          // touching &INFANT. With IsDeleteFromIncrement, the DESCR list also
                          // accepts the infant-leave increment text.
                          sSQL += "\r\n ELSE \r\n " +
                          "DELETE FROM " + tablename + " WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE=" + GetParamSyntax() + "CYCLE AND EMPCODE=" + GetParamSyntax() + "EMPCODE AND TRANSTYPE='ALLOW' AND NO<=-993 AND PAYCODE != '&INFANT' AND (PAYCODE IN ('$DEDINF','$DEDNPL', '$DEDABS', '$DEDHRS') OR (PAYCODE IN (SELECT ALLOW_CODE FROM CODE WHERE CATEGORY = 'LEA' AND ALLOW_CODE!='') AND OT_TYPE = 'SYS') OR (PAYCODE IN ('ABSENT') AND OT_TYPE='SYS' ))" + (IsDeleteFromIncrement == true ? "  AND DESCR IN ('NPL INCREMENT DEDUCTION','ABSENT INCREMENT DEDUCTION', 'INFANT LEAVE INCREMENT DEDUCTION')" : "");
            try
            {
                IDbCommand cmd = CreateParameters(dParams);
                cmd.Connection = GetConnection();
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sSQL;
                cmd.Transaction = GetTransaction();
                dataAdapter = GetAdapter();
                dataAdapter.DeleteCommand = cmd;
                dataAdapter.DeleteCommand.ExecuteNonQuery();
                // Clears the instance param, as in the other Direct methods.
                param.Clear();
                bResult = true;
            }
            catch (Exception ex)
            {
                String dE = ex.Message;
            }
            return bResult;
        }

        /// <summary>
        /// Checks whether PPARA_PR has a DEDUCT_CODE column, then deletes allowance rows with
        /// negative NO whose pay code is a DEFAULT-profile DEDUCT_CODE in PPARA_PR.
        /// </summary>
        public bool DeleteDirectProratedDeduction(String sPeriod, String sCycle, String sEmpCode, Boolean IsDeleteFromIncrement = false)
        {       
            // The probe command is built from the instance param; its SQL names no parameter.
            IDbCommand selectCMD = CreateParameters(param);

            selectCMD.Connection = GetConnection();            
            selectCMD.CommandType = CommandType.Text;                
            // The IF returns PPARA_PR's rows only when the column exists; otherwise the batch
            // returns no result set.
            selectCMD.CommandText = "IF EXISTS(SELECT 1 FROM sys.columns WHERE NAME = N'DEDUCT_CODE' AND Object_ID = Object_ID(N'PPARA_PR')) \r\n BEGIN SELECT * FROM PPARA_PR \r\n END";                    
            selectCMD.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCMD;
            // This Fill writes to the same default table as the loads, so PPARA_PR's columns and
            // rows join Tables[0] beside any allowance rows already there.
            dataAdapter.Fill(dataSet);
            Boolean bResult = false;
            if (dataSet != null && dataSet.Tables.Count > 0)
            {
                // Removes the rows of every table, including allowance rows loaded earlier, so
                // currentRow and the cursor afterwards refer to rows no longer in the table.
                dataSet.Clear();

                Dictionary<String, Object> dParams = new Dictionary<String, Object>();
                dParams.Add(GetParamSyntax() + "PERIOD", sPeriod);
                dParams.Add(GetParamSyntax() + "CYCLE", sCycle);
                dParams.Add(GetParamSyntax() + "EMPCODE", sEmpCode);

                // Names P_HTRX directly, whatever tablename holds.
                String sSQL = "DELETE FROM P_HTRX WHERE EMPCODE = " + GetParamSyntax() + "EMPCODE "+ 
                         " AND PAYCODE IN(SELECT DEDUCT_CODE FROM PPARA_PR WHERE DEDUCT_CODE = PAYCODE AND PROFILECODE = 'DEFAULT') \r\n" +
                         " AND TRANSTYPE='ALLOW' AND [NO] < 0 " +
                         " AND PERIOD=" + GetParamSyntax() + "PERIOD AND CYCLE=" + GetParamSyntax() + "CYCLE ";
                try
                {
                    IDbCommand cmd = CreateParameters(dParams);
                    cmd.Connection = GetConnection();
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSQL;
                    cmd.Transaction = GetTransaction();
                    dataAdapter = GetAdapter();
                    dataAdapter.DeleteCommand = cmd;
                    dataAdapter.DeleteCommand.ExecuteNonQuery();
                    // Clears the instance param, as in the other Direct methods.
                    param.Clear();
                    bResult = true;
                }
                catch (Exception ex)
                {
                    String dE = ex.Message;
                }
            }
            return bResult;
        }

        /// <summary>
        /// Sets DAY on one row by ID at once, bypassing the DataSet; currentRow is not changed.
        /// </summary>
        public Boolean UpdateDirectSys(int ID, double DAY)
        {
            Boolean bResult = false;

            Dictionary<String, Object> dParams = new Dictionary<String, Object>();
            dParams.Add(GetParamSyntax() + "ID", ID);
            dParams.Add(GetParamSyntax() + "DAY", DAY);
            
            String sSQL = "UPDATE "+tablename+" SET DAY=" + GetParamSyntax() + "DAY WHERE ID=" + GetParamSyntax() + "ID; ";
            try
            {
                IDbCommand cmd = CreateParameters(dParams);
                cmd.Connection = GetConnection();
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sSQL;
                cmd.Transaction = GetTransaction();
                dataAdapter = GetAdapter();
                dataAdapter.UpdateCommand = cmd;
                dataAdapter.UpdateCommand.ExecuteNonQuery();
                param.Clear();
                bResult = true;
            }
            catch (Exception ex)
            {                
                String dE = ex.Message;
            }
            return bResult;
        }

        /// <summary>
        /// Sets CPFREFERENCE on one row by ID at once, bypassing the DataSet.
        /// </summary>
        public Boolean UpdateDirectEmployerRef(int ID,String CPFREFERENCE)
        {
            Boolean bResult = false;

            Dictionary<String, Object> dParams = new Dictionary<String, Object>();
            dParams.Add(GetParamSyntax() + "ID", ID);
            dParams.Add(GetParamSyntax() + "CPFREFERENCE", CPFREFERENCE);

            String sSQL = "UPDATE " + tablename + " SET CPFREFERENCE=" + GetParamSyntax() + "CPFREFERENCE WHERE ID=" + GetParamSyntax() + "ID; ";
            try
            {
                IDbCommand cmd = CreateParameters(dParams);
                cmd.Connection = GetConnection();
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sSQL;
                cmd.Transaction = GetTransaction();
                dataAdapter = GetAdapter();
                dataAdapter.UpdateCommand = cmd;
                dataAdapter.UpdateCommand.ExecuteNonQuery();
                param.Clear();
                bResult = true;
            }
            catch (Exception ex)
            {
                String dE = ex.Message;
            }
            return bResult;
        }

        /// <summary>
        /// Deletes one row by ID at once, whatever its TRANSTYPE or TRIAL_RUN.
        /// </summary>
        public Boolean DeleteDirectByID(int ID)
        {
            Boolean bResult = false;

            Dictionary<String, Object> dParams = new Dictionary<String, Object>();
            dParams.Add(GetParamSyntax() + "ID", ID);

            String sSQL = "DELETE FROM " + tablename + " WHERE ID=" + GetParamSyntax() + "ID";
            try
            {
                IDbCommand cmd = CreateParameters(dParams);
                cmd.Connection = GetConnection();
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sSQL;
                cmd.Transaction = GetTransaction();
                dataAdapter = GetAdapter();
                dataAdapter.DeleteCommand = cmd;
                dataAdapter.DeleteCommand.ExecuteNonQuery();
                param.Clear();
                bResult = true;
            }
            catch (Exception ex)
            {
                String dE = ex.Message;
            }
            return bResult;
        }

        #endregion

        #region Cursor Navigation

        public DataRowState RowState()
        {
            // Added after AddNew, Modified after a setter on a loaded row, Deleted after
            // DeleteCurrentRow, Unchanged after a load or a Save. With no currentRow, Detached is
            // returned.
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
        /// Counts rows in the default view, which hides Deleted rows. After DeleteCurrentRow this
        /// drops by one, while Rows.Count only drops after Save. It is 0 when there are no tables.
        /// </summary>
        public int RowCount
        {
            get 
            {
                int count = 0;
                if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
                {
                    count = dataSet.Tables[0].DefaultView.Count;
                }
                return count;
            }
        }
        
        /// <summary>
        /// Resets cursor to start position
        /// </summary>
        /// <returns></returns>
        public void Rewind()
        {
            // Both are cleared first, so on an empty view the cursor ends with no current row and
            // MoveNext returns false.
            currentRow = null;
            enumerator = null;
            if (dataSet.Tables[0] != null)
            {
                if (dataSet.Tables[0].DefaultView.Count > 0)
                {
                    // The enumerator walks the view, skipping Deleted rows; this first MoveNext
                    // places it on the first row.
                    enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
                    enumerator.MoveNext();
                    DataRowView row = enumerator.Current as DataRowView;
                    currentRow = row.Row;
                }
            }
        }

        /// <summary>
        /// Moves cursor to next position
        /// </summary>
        /// <returns></returns>
        public Boolean MoveNext()
        {
            Boolean bResult = false;
            // Returns false at the end, or when Rewind never created an enumerator; currentRow
            // then keeps its last value.
            if (enumerator != null && enumerator.MoveNext())
            {
                DataRowView row = enumerator.Current as DataRowView;
                currentRow = row.Row;
                bResult = true;
            }
            return bResult;
        }

        /// <summary>
        /// Clears ADO.NET DataSet
        /// </summary>
        /// <returns></returns>
        public Boolean ClearDataSet()
        {
            Boolean bResult = false;
            // Removes all rows but keeps tables and columns, so the next load appends to an empty
            // table and its first row becomes Rows[0]. Returns true only when a first table exists
            // and is now empty, and false when there are no tables.
            dataSet.Clear();
            if (dataSet.Tables.Count > 0 &&
                dataSet.Tables[0] != null &&
                dataSet.Tables[0].Rows.Count == 0)
                bResult = true;
            return bResult;
        }
        #endregion

        #region Properties
        public DataSet GetDataSet
        {
            get
            {
                // Exposes the live DataSet, not a copy, so edits made through it affect the next
                // Save.
                return dataSet;
            }
        }
        #endregion

        #region Create Methods
        /// <summary>
        /// Builds the INSERT for Save from param. Plain columns are bound through CreateParameters.
        /// Amount and rate columns are embedded as the SQL text DoEncryptDecrypt(value.ToString(),
        /// false) returns, so their values are fixed when the command is built, and a null value
        /// throws.
        /// </summary>
        protected IDbCommand CreateInsertCommand(Dictionary<String, Object> param,int iSelection)
        {
            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;

            // Looks for the literal key "@SPLIT_AMT", not GetParamSyntax() plus SPLIT_AMT. The
            // column and its value are added only to selections 8, 10 and the default, and only
            // when that exact key exists.
            Boolean isExistSPLITIPayCode = param.ContainsKey("@SPLIT_AMT");
            String split_param = "";
            String split_param_value = "";

            if (isExistSPLITIPayCode)
            {
                split_param = ",SPLIT_AMT";
                split_param_value = ",@SPLIT_AMT";
            }
            
            // Selection 1: minimal row with amount, rate, frequency, description, NO, batch group
            // and trial flag; TRANSTYPE is fixed to ALLOW.
            if (iSelection == 1)
            {
                cmd.CommandText = "INSERT INTO "+tablename+"(PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, TRANSTYPE, RATE, FREQUENCY, DESCR, NO, BATCH_GROUP, TRIAL_RUN) " +
                                "VALUES (" + GetParamSyntax() + "PERIOD, " + GetParamSyntax() + "CYCLE, " + GetParamSyntax() + "EMPCODE, " + GetParamSyntax() + "PAYCODE, " + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) + ",'ALLOW'," + DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(), false) + "," + GetParamSyntax() + "FREQUENCY, " + GetParamSyntax() + "DESCR, " + GetParamSyntax() + "NO, " + GetParamSyntax() + "BATCH_GROUP, " + GetParamSyntax() + "TRIAL_RUN);";
            }
            else if (iSelection == 2)
            {
                // Selection 2 adds company, department, category, cost centre, foreign currency
                // code, exchange rate and CPF reference to selection 1.
                cmd.CommandText = "INSERT INTO "+tablename+"(PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, TRANSTYPE, RATE, FREQUENCY, DESCR, NO, COMPANY, DEPARTMENT, CATEGORY, COSTCENTER, FCURR_CODE, EXCHANGE_RATE, BATCH_GROUP, TRIAL_RUN, CPFREFERENCE) " +
                                             "VALUES (" + GetParamSyntax() + "PERIOD, " + GetParamSyntax() + "CYCLE, " + GetParamSyntax() + "EMPCODE, " + GetParamSyntax() + "PAYCODE, " + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) + ",'ALLOW'," + DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(), false) + "," + GetParamSyntax() + "FREQUENCY, " + GetParamSyntax() + "DESCR, " + GetParamSyntax() + "NO, " + GetParamSyntax() + "COMPANY, " + GetParamSyntax() + "DEPARTMENT, " + GetParamSyntax() + "CATEGORY, " + GetParamSyntax() + "COSTCENTER, " + GetParamSyntax() + "FCURR_CODE, " + GetParamSyntax() + "EXCHANGE_RATE, " + GetParamSyntax() + "BATCH_GROUP, " + GetParamSyntax() + "TRIAL_RUN, " + GetParamSyntax() + "CPFREFERENCE);";
            }
            else if (iSelection == 4)
            {
                // Selection 4 is selection 2 plus FAMOUNT_EE, embedded the same way as AMT_EE.
                cmd.CommandText = "INSERT INTO "+tablename+"(PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, TRANSTYPE, RATE, FREQUENCY, DESCR, NO, COMPANY, DEPARTMENT, CATEGORY, COSTCENTER, FCURR_CODE, EXCHANGE_RATE, BATCH_GROUP, TRIAL_RUN, FAMOUNT_EE, CPFREFERENCE) " +
                                             "VALUES (" + GetParamSyntax() + "PERIOD, " + GetParamSyntax() + "CYCLE, " + GetParamSyntax() + "EMPCODE, " + GetParamSyntax() + "PAYCODE, " + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) + ",'ALLOW'," + DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(), false) + "," + GetParamSyntax() + "FREQUENCY, " + GetParamSyntax() + "DESCR, " + GetParamSyntax() + "NO, " + GetParamSyntax() + "COMPANY, " + GetParamSyntax() + "DEPARTMENT, " + GetParamSyntax() + "CATEGORY, " + GetParamSyntax() + "COSTCENTER, " + GetParamSyntax() + "FCURR_CODE, " + GetParamSyntax() + "EXCHANGE_RATE, " + GetParamSyntax() + "BATCH_GROUP, " + GetParamSyntax() + "TRIAL_RUN, " + DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_EE"].ToString(), false) + "," + GetParamSyntax() + "CPFREFERENCE);";
            }
            else if (iSelection == 5)
            {
                // Selection 5 is selection 2 plus SCURR_CODE and OT_TYPE, both bound.
                cmd.CommandText = "INSERT INTO "+tablename+"(PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, TRANSTYPE, RATE, FREQUENCY, DESCR, NO, COMPANY, DEPARTMENT, CATEGORY, COSTCENTER, FCURR_CODE,SCURR_CODE, EXCHANGE_RATE, BATCH_GROUP, TRIAL_RUN, CPFREFERENCE, OT_TYPE) " +
                                             "VALUES (" + GetParamSyntax() + "PERIOD, " + GetParamSyntax() + "CYCLE, " + GetParamSyntax() + "EMPCODE, " + GetParamSyntax() + "PAYCODE, " + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) + ",'ALLOW'," + DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(), false) + "," + GetParamSyntax() + "FREQUENCY, " + GetParamSyntax() + "DESCR, " + GetParamSyntax() + "NO, " + GetParamSyntax() + "COMPANY, " + GetParamSyntax() + "DEPARTMENT, " + GetParamSyntax() + "CATEGORY, " + GetParamSyntax() + "COSTCENTER, " + GetParamSyntax() + "FCURR_CODE, " + GetParamSyntax() + "SCURR_CODE," + GetParamSyntax() + "EXCHANGE_RATE, " + GetParamSyntax() + "BATCH_GROUP, " + GetParamSyntax() + "TRIAL_RUN, " + GetParamSyntax() + "CPFREFERENCE, " + GetParamSyntax() + "OT_TYPE);";
            }
            else if (iSelection == 6)
            {
                // Selection 6 is selection 2 plus DAILYRATE and HOURLYRATE, bound as parameters.
                cmd.CommandText = "INSERT INTO "+tablename+"(PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, TRANSTYPE, RATE, FREQUENCY, DESCR, NO, COMPANY, DEPARTMENT, CATEGORY, COSTCENTER, FCURR_CODE, EXCHANGE_RATE, BATCH_GROUP, TRIAL_RUN, CPFREFERENCE, DAILYRATE, HOURLYRATE) " +
                                             "VALUES (" + GetParamSyntax() + "PERIOD, " + GetParamSyntax() + "CYCLE, " + GetParamSyntax() + "EMPCODE, " + GetParamSyntax() + "PAYCODE, " + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) + ",'ALLOW'," + DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(), false) + "," + GetParamSyntax() + "FREQUENCY, " + GetParamSyntax() + "DESCR, " + GetParamSyntax() + "NO, " + GetParamSyntax() + "COMPANY, " + GetParamSyntax() + "DEPARTMENT, " + GetParamSyntax() + "CATEGORY, " + GetParamSyntax() + "COSTCENTER, " + GetParamSyntax() + "FCURR_CODE, " + GetParamSyntax() + "EXCHANGE_RATE, " + GetParamSyntax() + "BATCH_GROUP, " + GetParamSyntax() + "TRIAL_RUN, " + GetParamSyntax() + "CPFREFERENCE, " + GetParamSyntax() + "DAILYRATE, " + GetParamSyntax() + "HOURLYRATE);";
            }
            else if (iSelection == 7)
            {
                // Selection 7 is selection 2 plus OT_TYPE, an embedded FAMOUNT_EE and a bound
                // CV_AMT_EE.
                cmd.CommandText = "INSERT INTO "+tablename+"(PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, TRANSTYPE, RATE, FREQUENCY, DESCR, NO, COMPANY, DEPARTMENT, CATEGORY, COSTCENTER, FCURR_CODE, EXCHANGE_RATE, BATCH_GROUP, TRIAL_RUN, CPFREFERENCE, OT_TYPE, FAMOUNT_EE, CV_AMT_EE) " +
                                             "VALUES (" + GetParamSyntax() + "PERIOD, " + GetParamSyntax() + "CYCLE, " + GetParamSyntax() + "EMPCODE, " + GetParamSyntax() + "PAYCODE, " + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) + ",'ALLOW'," + DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(), false) + "," + GetParamSyntax() + "FREQUENCY, " + GetParamSyntax() + "DESCR, " + GetParamSyntax() + "NO, " + GetParamSyntax() + "COMPANY, " + GetParamSyntax() + "DEPARTMENT, " + GetParamSyntax() + "CATEGORY, " + GetParamSyntax() + "COSTCENTER, " + GetParamSyntax() + "FCURR_CODE, " + GetParamSyntax() + "EXCHANGE_RATE, " + GetParamSyntax() + "BATCH_GROUP, " + GetParamSyntax() + "TRIAL_RUN, " + GetParamSyntax() + "CPFREFERENCE, " + GetParamSyntax() + "OT_TYPE, " + DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_EE"].ToString(), false) + "," + GetParamSyntax() + "CV_AMT_EE);";
            }
            else if (iSelection == 8)
            {
                // Selection 8 writes both AMT_EE and AMT_ER, takes TRANSTYPE from param instead of
                // fixing ALLOW, and has no RATE or DESCR. The optional split column follows
                // TRIAL_RUN.
                cmd.CommandText = "INSERT INTO "+tablename+"(PERIOD, CYCLE, EMPCODE, NO, PAYCODE, AMT_EE, AMT_ER, DEPARTMENT, COSTCENTER, CATEGORY,TRANSTYPE,EXCHANGE_RATE, CPFREFERENCE,BATCH_GROUP, TRIAL_RUN" + split_param + ") " +
                                             "VALUES (" + GetParamSyntax() + "PERIOD, " + GetParamSyntax() + "CYCLE, " + GetParamSyntax() + "EMPCODE, " + GetParamSyntax() + "NO, " + GetParamSyntax() + "PAYCODE, " + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_ER"].ToString(), false) + "," + GetParamSyntax() + "DEPARTMENT, " + GetParamSyntax() + "COSTCENTER, " + GetParamSyntax() + "CATEGORY, " + GetParamSyntax() + "TRANSTYPE, " + GetParamSyntax() + "EXCHANGE_RATE, " + GetParamSyntax() + "CPFREFERENCE," + GetParamSyntax() + "BATCH_GROUP, " + GetParamSyntax() + "TRIAL_RUN" + split_param_value + ");";
            }
            else if (iSelection == 10)
            {
                // Selection 10 is selection 2 plus embedded FAMOUNT_EE and CV_AMT_EE, bound
                // SCURR_CODE and OT_TYPE, and the optional split column.
                cmd.CommandText = "INSERT INTO "+tablename+"(PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, TRANSTYPE, RATE, FREQUENCY, DESCR, NO, COMPANY, DEPARTMENT, CATEGORY, COSTCENTER, FCURR_CODE, EXCHANGE_RATE, BATCH_GROUP, TRIAL_RUN, FAMOUNT_EE,CV_AMT_EE,SCURR_CODE, CPFREFERENCE, OT_TYPE" + split_param + ")" +
                                "VALUES (" + GetParamSyntax() + "PERIOD, " + GetParamSyntax() + "CYCLE, " + GetParamSyntax() + "EMPCODE, " + GetParamSyntax() + "PAYCODE, " + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) + ",'ALLOW'," + DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(), false) + "," + GetParamSyntax() + "FREQUENCY, " + GetParamSyntax() + "DESCR, " + GetParamSyntax() + "NO, " + GetParamSyntax() + "COMPANY, " + GetParamSyntax() + "DEPARTMENT, " + GetParamSyntax() + "CATEGORY, " + GetParamSyntax() + "COSTCENTER, " + GetParamSyntax() + "FCURR_CODE, " + GetParamSyntax() + "EXCHANGE_RATE, " + GetParamSyntax() + "BATCH_GROUP, " + GetParamSyntax() + "TRIAL_RUN, " + DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_EE"].ToString(), false) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_EE"].ToString(), false) + "," + GetParamSyntax() + "SCURR_CODE, " + GetParamSyntax() + "CPFREFERENCE," + GetParamSyntax() + "OT_TYPE" + split_param_value + ");";
            }
            else
            {
                // Any other selection, including 0 from Save() and the numbers without a branch
                // above, inserts every column. All amounts and rates are embedded and TRANSTYPE is
                // fixed to ALLOW.
                cmd.CommandText = "INSERT INTO "+tablename+"(PERIOD, CYCLE, EMPCODE, NO, PAYCODE, SCURR_CODE, AMT_EE, AMT_ER, DEPARTMENT, COSTCENTER, CATEGORY, COMPANY, TRANSTYPE, CPFREFERENCE, CPFTYPE, FCURR_CODE, EXCHANGE_RATE, FAMOUNT_EE, FAMOUNT_ER, RATE, FREQUENCY, FACTOR, OT_TYPE, DESCR, DAY, HOUR, HOURLYRATE, DAILYRATE, DAILYAMT, HOURLYAMT, CV_AMT_EE, CV_AMT_ER, BATCH_GROUP, TRIAL_RUN" + split_param + ") " +
                                             "VALUES (" + GetParamSyntax() + "PERIOD, " + GetParamSyntax() + "CYCLE, " + GetParamSyntax() + "EMPCODE, " + GetParamSyntax() + "NO, " + GetParamSyntax() + "PAYCODE, " + GetParamSyntax() + "SCURR_CODE, " + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_ER"].ToString(), false) + "," + GetParamSyntax() + "DEPARTMENT, " + GetParamSyntax() + "COSTCENTER, " + GetParamSyntax() + "CATEGORY, " + GetParamSyntax() + "COMPANY, 'ALLOW', " + GetParamSyntax() + "CPFREFERENCE, " + GetParamSyntax() + "CPFTYPE, " + GetParamSyntax() + "FCURR_CODE, " + GetParamSyntax() + "EXCHANGE_RATE, " + DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_EE"].ToString(), false) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_ER"].ToString(), false) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(), false) + "," + GetParamSyntax() + "FREQUENCY, " + GetParamSyntax() + "FACTOR, " + GetParamSyntax() + "OT_TYPE, " + GetParamSyntax() + "DESCR, " + GetParamSyntax() + "DAY, " + GetParamSyntax() + "HOUR, " + DoEncryptDecrypt(param[GetParamSyntax() + "HOURLYRATE"].ToString(), false) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "DAILYRATE"].ToString(), false) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "DAILYAMT"].ToString(), false) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "HOURLYAMT"].ToString(), false) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_EE"].ToString(), false) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_ER"].ToString(), false) + "," + GetParamSyntax() + "BATCH_GROUP, " + GetParamSyntax() + "TRIAL_RUN" + split_param_value + ");";
            }
            return cmd;
        }

        /// <summary>
        /// Builds the UPDATE for Save from param. Most selections match WHERE ID against the ID
        /// entry of param, which only the ID setter or InitializeParam changes.
        /// </summary>
        protected IDbCommand CreateUpdateCommand(Dictionary<String, Object> param,int iSelection)
        {
            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            // Same literal "@SPLIT_AMT" test as the insert. split_param_value has no leading
            // comma, because split_param supplies it and the default branch writes "=" between the
            // two.
            Boolean isExistSPLIT = param.ContainsKey("@SPLIT_AMT");
            String split_param = "";
            String split_param_value = "";

            if (isExistSPLIT)
            {
                split_param = ",SPLIT_AMT";
                split_param_value = "@SPLIT_AMT";
            }

            // Selection 1 mirrors insert selection 1 and matches by ID.
            if (iSelection == 1)
            {
                cmd.CommandText = "UPDATE " + tablename + " SET " +
                                  "PERIOD = " + GetParamSyntax() + "PERIOD, " +
                                  "CYCLE=" + GetParamSyntax() + "CYCLE, " +
                                  "EMPCODE=" + GetParamSyntax() + "EMPCODE, " +
                                  "PAYCODE = " + GetParamSyntax() + "PAYCODE, " +
                                  "AMT_EE =" + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) + ",TRANSTYPE='ALLOW', " +
                                  "RATE=" + DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(), false) + "," +
                                  "DESCR=" + GetParamSyntax() + "DESCR, " +
                                  "NO=" + GetParamSyntax() + "NO, " +
                                  "FREQUENCY=" + GetParamSyntax() + "FREQUENCY, " +
                                  "BATCH_GROUP=" + GetParamSyntax() + "BATCH_GROUP, " +
                                  "TRIAL_RUN=" + GetParamSyntax() + "TRIAL_RUN " +
                                  "WHERE ID=" + GetParamSyntax() + "ID;";
            }
            else if (iSelection == 2)
            {
                // Selection 2 mirrors insert selection 2 and matches by ID.
                cmd.CommandText = "UPDATE " + tablename + " SET " +
                                 "PERIOD = " + GetParamSyntax() + "PERIOD, " +
                                 "CYCLE=" + GetParamSyntax() + "CYCLE, " +
                                 "EMPCODE=" + GetParamSyntax() + "EMPCODE, " +
                                 "PAYCODE = " + GetParamSyntax() + "PAYCODE,AMT_EE =" + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) + ",TRANSTYPE='ALLOW', " +
                                 "RATE=" + DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(), false) + "," +
                                 "DESCR=" + GetParamSyntax() + "DESCR, " +
                                 "NO=" + GetParamSyntax() + "NO, " +
                                 "FREQUENCY=" + GetParamSyntax() + "FREQUENCY, " +
                                 "COMPANY=" + GetParamSyntax() + "COMPANY, " +
                                 "DEPARTMENT=" + GetParamSyntax() + "DEPARTMENT, " +
                                 "EXCHANGE_RATE=" + GetParamSyntax() + "EXCHANGE_RATE, " +
                                 "CATEGORY=" + GetParamSyntax() + "CATEGORY, " +
                                 "COSTCENTER=" + GetParamSyntax() + "COSTCENTER, " +
                                 "FCURR_CODE=" + GetParamSyntax() + "FCURR_CODE, " +
                                 "BATCH_GROUP=" + GetParamSyntax() + "BATCH_GROUP, " +
                                 "TRIAL_RUN=" + GetParamSyntax() + "TRIAL_RUN, " +
                                 "CPFREFERENCE=" + GetParamSyntax() + "CPFREFERENCE " +
                                 "WHERE ID=" + GetParamSyntax() + "ID;";
            }            
            else if (iSelection == 3)
            {
                // Selection 3 changes only AMT_EE, on every allowance row sharing the period,
                // batch group, cycle and employee, so several pay codes can change at once.
                cmd.CommandText = "UPDATE " + tablename + " SET AMT_EE =" + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) + " " +
                                  "WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND BATCH_GROUP= " + GetParamSyntax() + "BATCH_GROUP AND CYCLE=" + GetParamSyntax() + "CYCLE AND EMPCODE=" + GetParamSyntax() + "EMPCODE AND TRANSTYPE='ALLOW';";
            }
            else if (iSelection == 4)
            {
                // Selection 4 mirrors insert 4, embedding FAMOUNT_EE.
                cmd.CommandText = "UPDATE " + tablename + " SET PERIOD = " + GetParamSyntax() + "PERIOD, " +
                                   "CYCLE=" + GetParamSyntax() + "CYCLE, " +
                                   "EMPCODE=" + GetParamSyntax() + "EMPCODE, " +
                                   "PAYCODE = " + GetParamSyntax() + "PAYCODE, " +
                                   "AMT_EE =" + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) + ",TRANSTYPE='ALLOW', " +
                                   "RATE=" + DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(), false) + "," +
                                   "DESCR=" + GetParamSyntax() + "DESCR, " +
                                   "NO=" + GetParamSyntax() + "NO, " +
                                   "FREQUENCY=" + GetParamSyntax() + "FREQUENCY, " +
                                   "COMPANY=" + GetParamSyntax() + "COMPANY, " +
                                   "DEPARTMENT=" + GetParamSyntax() + "DEPARTMENT, " +
                                   "EXCHANGE_RATE=" + GetParamSyntax() + "EXCHANGE_RATE, " +
                                   "CATEGORY=" + GetParamSyntax() + "CATEGORY, " +
                                   "COSTCENTER=" + GetParamSyntax() + "COSTCENTER, " +
                                   "FCURR_CODE=" + GetParamSyntax() + "FCURR_CODE, " +
                                   "BATCH_GROUP=" + GetParamSyntax() + "BATCH_GROUP, " +
                                   "TRIAL_RUN=" + GetParamSyntax() + "TRIAL_RUN," +
                                   "FAMOUNT_EE=" + DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_EE"].ToString(), false) + "," +
                                   "CPFREFERENCE=" + GetParamSyntax() + "CPFREFERENCE " +
                                   "WHERE ID=" + GetParamSyntax() + "ID;";                
            }
            else if (iSelection == 5)
            {
                // Selection 5 updates OT_TYPE like insert 5 but leaves SCURR_CODE as stored.
                cmd.CommandText = "UPDATE " + tablename + " SET PERIOD = " + GetParamSyntax() + "PERIOD, " +
                                   "CYCLE=" + GetParamSyntax() + "CYCLE, " +
                                   "EMPCODE=" + GetParamSyntax() + "EMPCODE, " +
                                   "PAYCODE = " + GetParamSyntax() + "PAYCODE, " +
                                   "AMT_EE =" + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) + ", " +
                                   "TRANSTYPE='ALLOW', " +
                                   "RATE=" + DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(), false) + "," +
                                   "DESCR=" + GetParamSyntax() + "DESCR, " +
                                   "NO=" + GetParamSyntax() + "NO, " +
                                   "FREQUENCY=" + GetParamSyntax() + "FREQUENCY, " +
                                   "COMPANY=" + GetParamSyntax() + "COMPANY, " +
                                   "DEPARTMENT=" + GetParamSyntax() + "DEPARTMENT, " +
                                   "EXCHANGE_RATE=" + GetParamSyntax() + "EXCHANGE_RATE, " +
                                   "CATEGORY=" + GetParamSyntax() + "CATEGORY, " +
                                   "COSTCENTER=" + GetParamSyntax() + "COSTCENTER, " +
                                   "FCURR_CODE=" + GetParamSyntax() + "FCURR_CODE, " +
                                   "BATCH_GROUP=" + GetParamSyntax() + "BATCH_GROUP, " +
                                   "TRIAL_RUN=" + GetParamSyntax() + "TRIAL_RUN, " +
                                   "CPFREFERENCE=" + GetParamSyntax() + "CPFREFERENCE, " +
                                   "OT_TYPE=" + GetParamSyntax() + "OT_TYPE " +
                                   "WHERE ID=" + GetParamSyntax() + "ID;";
            }
            else if (iSelection == 6)
            {
                // Selection 6 embeds DAILYRATE and HOURLYRATE through DoEncryptDecrypt.
                cmd.CommandText = "UPDATE " + tablename + " SET PERIOD = " + GetParamSyntax() + "PERIOD, " +
                                   "CYCLE=" + GetParamSyntax() + "CYCLE, " +
                                   "EMPCODE=" + GetParamSyntax() + "EMPCODE, " +
                                   "PAYCODE = " + GetParamSyntax() + "PAYCODE,AMT_EE =" + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) + ", TRANSTYPE='ALLOW',RATE=" + DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(), false) + "," +
                                   "DESCR=" + GetParamSyntax() + "DESCR, " +
                                   "NO=" + GetParamSyntax() + "NO, " +
                                   "FREQUENCY=" + GetParamSyntax() + "FREQUENCY, " +
                                   "COMPANY=" + GetParamSyntax() + "COMPANY, " +
                                   "DEPARTMENT=" + GetParamSyntax() + "DEPARTMENT, " +
                                   "EXCHANGE_RATE=" + GetParamSyntax() + "EXCHANGE_RATE, " +
                                   "CATEGORY=" + GetParamSyntax() + "CATEGORY, " +
                                   "COSTCENTER=" + GetParamSyntax() + "COSTCENTER, " +
                                   "FCURR_CODE=" + GetParamSyntax() + "FCURR_CODE, " +
                                   "BATCH_GROUP=" + GetParamSyntax() + "BATCH_GROUP, " +
                                   "TRIAL_RUN=" + GetParamSyntax() + "TRIAL_RUN, " +
                                   "CPFREFERENCE=" + GetParamSyntax() + "CPFREFERENCE," +
                                   "DAILYRATE=" + DoEncryptDecrypt(param[GetParamSyntax() + "DAILYRATE"].ToString(), false) + "," +
                                   "HOURLYRATE=" + DoEncryptDecrypt(param[GetParamSyntax() + "HOURLYRATE"].ToString(), false) + " " +
                                   "WHERE ID=" + GetParamSyntax() + "ID;";
            }
            else if (iSelection == 7)
            {
                // Selection 7 embeds both FAMOUNT_EE and CV_AMT_EE.
                cmd.CommandText = "UPDATE " + tablename + " SET PERIOD = " + GetParamSyntax() + "PERIOD, " +
                                   "CYCLE=" + GetParamSyntax() + "CYCLE, " +
                                   "EMPCODE=" + GetParamSyntax() + "EMPCODE, " +
                                   "PAYCODE = " + GetParamSyntax() + "PAYCODE, AMT_EE =" + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) + ", TRANSTYPE='ALLOW',RATE=" + DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(), false) + "," +
                                   "DESCR=" + GetParamSyntax() + "DESCR, " +
                                   "NO=" + GetParamSyntax() + "NO, " +
                                   "FREQUENCY=" + GetParamSyntax() + "FREQUENCY, " +
                                   "COMPANY=" + GetParamSyntax() + "COMPANY, " +
                                   "DEPARTMENT=" + GetParamSyntax() + "DEPARTMENT, " +
                                   "EXCHANGE_RATE=" + GetParamSyntax() + "EXCHANGE_RATE, " +
                                   "CATEGORY=" + GetParamSyntax() + "CATEGORY, " +
                                   "COSTCENTER=" + GetParamSyntax() + "COSTCENTER, " +
                                   "FCURR_CODE=" + GetParamSyntax() + "FCURR_CODE, " +
                                   "BATCH_GROUP=" + GetParamSyntax() + "BATCH_GROUP, " +
                                   "TRIAL_RUN=" + GetParamSyntax() + "TRIAL_RUN, " +
                                   "CPFREFERENCE=" + GetParamSyntax() + "CPFREFERENCE, " +
                                   "OT_TYPE=" + GetParamSyntax() + "OT_TYPE," +
                                   "FAMOUNT_EE=" + DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_EE"].ToString(), false) + "," +
                                   "CV_AMT_EE=" + DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_EE"].ToString(), false) + " " +                                   
                                   "WHERE ID=" + GetParamSyntax() + "ID;";
            }
            else if (iSelection == 8)
            {
                // Selection 8 narrows selection 3 to one pay code.
                cmd.CommandText = "UPDATE " + tablename + " SET AMT_EE =" + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) + " " +
                                  "WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND BATCH_GROUP= " + GetParamSyntax() + "BATCH_GROUP AND CYCLE=" + GetParamSyntax() + "CYCLE AND EMPCODE=" + GetParamSyntax() + "EMPCODE AND PAYCODE=" + GetParamSyntax() + "PAYCODE AND TRANSTYPE='ALLOW';";
            }
            else if (iSelection == 9)
            {
                // Selection 9 narrows selection 3 to one CPF reference instead.
                cmd.CommandText = "UPDATE " + tablename + " SET AMT_EE =" + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) + " " +
                                  "WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND BATCH_GROUP= " + GetParamSyntax() + "BATCH_GROUP AND CYCLE=" + GetParamSyntax() + "CYCLE AND EMPCODE=" + GetParamSyntax() + "EMPCODE AND CPFREFERENCE=" + GetParamSyntax() + "CPFREFERENCE AND TRANSTYPE='ALLOW';";
            }
            else if (iSelection == 10)
            {
                // Selection 10 mirrors insert 10, including SCURR_CODE, without the split column.
                cmd.CommandText = "UPDATE " + tablename + " SET PERIOD = " + GetParamSyntax() + "PERIOD, " +
                                   "CYCLE=" + GetParamSyntax() + "CYCLE, " +
                                   "EMPCODE=" + GetParamSyntax() + "EMPCODE, " +
                                   "PAYCODE = " + GetParamSyntax() + "PAYCODE, " +
                                   "SCURR_CODE = " + GetParamSyntax() + "SCURR_CODE, " +
                                   "AMT_EE =" + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) + ", " +
                                   "TRANSTYPE='ALLOW', " +
                                   "RATE=" + DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(), false) + "," +
                                   "DESCR=" + GetParamSyntax() + "DESCR, " +
                                   "NO=" + GetParamSyntax() + "NO, " +
                                   "FREQUENCY=" + GetParamSyntax() + "FREQUENCY, " +
                                   "COMPANY=" + GetParamSyntax() + "COMPANY, " +
                                   "DEPARTMENT=" + GetParamSyntax() + "DEPARTMENT, " +
                                   "EXCHANGE_RATE=" + GetParamSyntax() + "EXCHANGE_RATE, " +
                                   "CATEGORY=" + GetParamSyntax() + "CATEGORY, " +
                                   "COSTCENTER=" + GetParamSyntax() + "COSTCENTER, " +
                                   "FCURR_CODE=" + GetParamSyntax() + "FCURR_CODE, " +
                                   "BATCH_GROUP=" + GetParamSyntax() + "BATCH_GROUP, " +
                                   "TRIAL_RUN=" + GetParamSyntax() + "TRIAL_RUN," +
                                   "FAMOUNT_EE=" + DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_EE"].ToString(), false) + "," +
                                   "CV_AMT_EE=" + DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_EE"].ToString(), false) + "," +
                                   "CPFREFERENCE=" + GetParamSyntax() + "CPFREFERENCE, " +
                                   "OT_TYPE=" + GetParamSyntax() + "OT_TYPE " +
                                   "WHERE ID=" + GetParamSyntax() + "ID;";
            }
            else if (iSelection == 11)
            {
                // Selection 11 rewrites only the four embedded values, AMT_EE, FAMOUNT_EE,
                // CV_AMT_EE and RATE, for one ID.
                cmd.CommandText = "UPDATE " + tablename + " SET AMT_EE =" + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) + ",FAMOUNT_EE=" + DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_EE"].ToString(), false) + ",CV_AMT_EE=" + DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_EE"].ToString(), false) + ",RATE =" + DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(), false) + " " +
                                  "WHERE ID=" + GetParamSyntax() + "ID;";
            }
            else
            {
                // Default, including selection 0: rewrites every column by ID. With the
                // "@SPLIT_AMT" key present, ",SPLIT_AMT=@SPLIT_AMT" follows the TRIAL_RUN
                // assignment.
                cmd.CommandText = "UPDATE " + tablename + " SET " +
                                  "PERIOD = " + GetParamSyntax() + "PERIOD, " +
                                  "CYCLE=" + GetParamSyntax() + "CYCLE, " +
                                  "EMPCODE=" + GetParamSyntax() + "EMPCODE, " +
                                  "NO=" + GetParamSyntax() + "NO, " +
                                  "PAYCODE = " + GetParamSyntax() + "PAYCODE, " +
                                  "SCURR_CODE = " + GetParamSyntax() + "SCURR_CODE, " +
                                  "AMT_EE =" + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_EE"].ToString(), false) + ",AMT_ER =" + DoEncryptDecrypt(param[GetParamSyntax() + "AMT_ER"].ToString(), false) + "," +
                                  "DEPARTMENT=" + GetParamSyntax() + "DEPARTMENT, " +
                                  "COSTCENTER=" + GetParamSyntax() + "COSTCENTER, " +
                                  "CATEGORY=" + GetParamSyntax() + "CATEGORY, " +
                                  "COMPANY=" + GetParamSyntax() + "COMPANY, " +
                                  "CPFREFERENCE=" + GetParamSyntax() + "CPFREFERENCE, " +
                                  "CPFTYPE=" + GetParamSyntax() + "CPFTYPE, " +
                                  "FCURR_CODE=" + GetParamSyntax() + "FCURR_CODE, " +
                                  "EXCHANGE_RATE =" + GetParamSyntax() + "EXCHANGE_RATE," +
                                  "FAMOUNT_EE=" + DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_EE"].ToString(), false) + "," +
                                  "FAMOUNT_ER=" + DoEncryptDecrypt(param[GetParamSyntax() + "FAMOUNT_ER"].ToString(), false) + "," +
                                  "RATE=" + DoEncryptDecrypt(param[GetParamSyntax() + "RATE"].ToString(), false) + "," +
                                  "FREQUENCY=" + GetParamSyntax() + "FREQUENCY, " +
                                  "FACTOR=" + GetParamSyntax() + "FACTOR, " +
                                  "OT_TYPE=" + GetParamSyntax() + "OT_TYPE, " +
                                  "DESCR=" + GetParamSyntax() + "DESCR, " +
                                  "DAY=" + GetParamSyntax() + "DAY, " +
                                  "HOUR=" + GetParamSyntax() + "HOUR," +
                                  "HOURLYRATE=" + DoEncryptDecrypt(param[GetParamSyntax() + "HOURLYRATE"].ToString(), false) + "," +
                                  "DAILYRATE=" + DoEncryptDecrypt(param[GetParamSyntax() + "DAILYRATE"].ToString(), false) + "," +
                                  "DAILYAMT=" + DoEncryptDecrypt(param[GetParamSyntax() + "DAILYAMT"].ToString(), false) + "," +
                                  "HOURLYAMT=" + DoEncryptDecrypt(param[GetParamSyntax() + "HOURLYAMT"].ToString(), false) + "," +
                                  "CV_AMT_EE=" + DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_EE"].ToString(), false) + "," +
                                  "CV_AMT_ER=" + DoEncryptDecrypt(param[GetParamSyntax() + "CV_AMT_ER"].ToString(), false) + "," +
                                  "BATCH_GROUP=" + GetParamSyntax() + "BATCH_GROUP, " +
                                  "TRIAL_RUN=" + GetParamSyntax() + "TRIAL_RUN" + split_param + "=" + split_param_value + " " +
                                  "WHERE ID =" + GetParamSyntax() + "ID";
            }
            return cmd;
        }

        protected IDbCommand CreateDeleteCommand(Dictionary<String, Object> param)
        {   
            
            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            // Every row marked Deleted in one Save runs this same text, which matches the ID entry
            // of param.
            cmd.CommandText = "DELETE FROM "+tablename+" WHERE ID =" + GetParamSyntax() + "ID;";
            return cmd;
        }
        #endregion

        #region Insert - Update - Delete Format String
        public String PrepareInsertStatement(String tableName, Dictionary<String, Object> insertItems)
        {
            // Passes true for bReturnLastID, so the statement ends with the identity query for the
            // current database source.
            return PrepareInsertStatement(tableName, insertItems, true);
        }

        /// <summary>
        /// Builds an insert that binds each key as a parameter. AMT_EE and AMT_ER are embedded
        /// encrypted when the encryption mode is "T". Keys are used as column names in brackets.
        /// </summary>
        public String PrepareInsertStatement(String tableName, Dictionary<String, Object> insertItems, Boolean bReturnLastID)
        {
            // Column list: each key in brackets. The countdown i adds a comma after every item
            // except the last.
            System.Text.StringBuilder insertStr = new System.Text.StringBuilder("INSERT INTO");
            insertStr.Append(" ");
            insertStr.Append(tableName);
            insertStr.Append("(");
            int i = insertItems.Count;
            foreach (KeyValuePair<String, Object> item in insertItems)
            {
                insertStr.Append("[");
                insertStr.Append(item.Key);
                insertStr.Append("]");
                i--;
                if (i > 0)
                    insertStr.Append(",");
            }
            insertStr.Append(") VALUES (");
            i = insertItems.Count;
            foreach (KeyValuePair<String, Object> item in insertItems)
            {
                // CurrentEncryptMode is checked for each item. Only in mode "T" are AMT_EE and
                // AMT_ER embedded as DoEncryptDecrypt text; every other key, and every key in
                // other modes, is bound as GetParamSyntax() plus the key. Keys PERIOD and AMT_EE
                // in mode "T" give VALUES (prefix+PERIOD,<DoEncryptDecrypt text>).
                if (CurrentEncryptMode() == "T")
                {
                    if (item.Key.Trim().ToUpper() == "AMT_EE")
                    {
                        insertStr.Append(DoEncryptDecrypt(insertItems["AMT_EE"].ToString(), false));
                    }
                    else if (item.Key.Trim().ToUpper() == "AMT_ER")
                    {
                        insertStr.Append(DoEncryptDecrypt(insertItems["AMT_ER"].ToString(), false));                        
                    }
                    else
                    {
                        insertStr.Append(GetParamSyntax());
                        insertStr.Append(item.Key);
                    }
                }
                else
                {
                    insertStr.Append(GetParamSyntax());
                    insertStr.Append(item.Key);
                }

                // The closing parenthesis is written after the last value instead of a comma.
                i--;
                if (i > 0)
                    insertStr.Append(",");
                else
                    insertStr.Append(")");
            }
            // Appends an identity query chosen by database source: the SCOPE_IDENTITY text for the
            // SQL Server and Oracle values, LASTAUTOINC for Advantage. Any other source appends
            // nothing.
            if (bReturnLastID)
            {
                switch (Lorrerex.DbUtil.DbConnect.iDbSource)
                {
                    case (int)Lorrerex.DbUtil.DbConnect.dbSource.SQLSERVER:
                        insertStr.Append(";SELECT SCOPE_IDENTITY();");
                        break;
                    case (int)Lorrerex.DbUtil.DbConnect.dbSource.ORACLE:
                        insertStr.Append(";SELECT SCOPE_IDENTITY();");
                        break;
                    case (int)Lorrerex.DbUtil.DbConnect.dbSource.ADVANTAGE:
                        insertStr.Append(";SELECT LASTAUTOINC(STATEMENT) FROM system.iota;");
                        break;
                }
            }
            return insertStr.ToString();
        }

        public String PrepareUpdateStatement(String tableName, Dictionary<String, Object> updateItems, Dictionary<String, Object> conditionItems)
        {
            // Builds UPDATE table SET [key] = value, ... with the same mode "T" embedding of
            // AMT_EE and AMT_ER as PrepareInsertStatement; WHERE values are always bound.
            System.Text.StringBuilder updateStr = new System.Text.StringBuilder("UPDATE");
            updateStr.Append(" ");
            updateStr.Append(tableName);
            updateStr.Append(" ");
            updateStr.Append("SET");
            updateStr.Append(" ");
            int i = updateItems.Count;
            foreach (KeyValuePair<String, Object> item in updateItems)
            {
                updateStr.Append("[");
                updateStr.Append(item.Key);
                updateStr.Append("]");
                updateStr.Append(" = ");

                if (CurrentEncryptMode() == "T")
                {
                    if (item.Key.Trim().ToUpper() == "AMT_EE")
                    {
                        updateStr.Append(DoEncryptDecrypt(updateItems["AMT_EE"].ToString(), false));
                    }
                    else if (item.Key.Trim().ToUpper() == "AMT_ER")
                    {
                        updateStr.Append(DoEncryptDecrypt(updateItems["AMT_ER"].ToString(), false));
                    }
                    else
                    {
                        updateStr.Append(GetParamSyntax());
                        updateStr.Append(item.Key);
                    }
                }
                else
                {
                    updateStr.Append(GetParamSyntax());
                    updateStr.Append(item.Key);
                }

                i--;
                if (i > 0)
                    updateStr.Append(", ");
            }
            // A null conditionItems writes no WHERE, so the statement applies to every row of the
            // table. A key that appears in both dictionaries gets the same parameter name in SET
            // and WHERE, so both places bind one value.
            if (conditionItems != null)
            {
                i = conditionItems.Count;
                updateStr.Append(" ");
                updateStr.Append("WHERE");
                updateStr.Append(" ");
                foreach (KeyValuePair<String, Object> item in conditionItems)
                {
                    updateStr.Append("[");
                    updateStr.Append(item.Key);
                    updateStr.Append("]");
                    updateStr.Append(" = ");
                    updateStr.Append(GetParamSyntax());
                    updateStr.Append(item.Key);

                    i--;
                    if (i > 0)
                        updateStr.Append(" AND ");
                }
            }
            return updateStr.ToString();
        }

        public String PrepareDeleteStatement(String tableName, Dictionary<String, Object> conditionItems)
        {
            // DELETE with one bracketed equality per condition key, joined by AND and all bound. A
            // null conditionItems gives a DELETE with no WHERE, which removes every row of the
            // table.
            System.Text.StringBuilder deleteStr = new System.Text.StringBuilder("DELETE FROM");
            deleteStr.Append(" ");
            deleteStr.Append(tableName);

            if (conditionItems != null)
            {
                int i = conditionItems.Count;
                deleteStr.Append(" ");
                deleteStr.Append("WHERE");
                deleteStr.Append(" ");
                foreach (KeyValuePair<String, Object> item in conditionItems)
                {
                    deleteStr.Append("[");
                    deleteStr.Append(item.Key);
                    deleteStr.Append("]");
                    deleteStr.Append(" = ");
                    deleteStr.Append(GetParamSyntax());
                    deleteStr.Append(item.Key);

                    i--;
                    if (i > 0)
                        deleteStr.Append(" AND ");
                }
            }
            return deleteStr.ToString();
        }

        #endregion

        #region Custom Insert - Update - Delete Methods
        public bool ExecutePreparedStatement(String sSQL, Dictionary<String, Object> dParams)
        {
            // Runs any statement, such as one built by the Prepare methods, with dParams bound
            // through CreateParameters on this instance's connection and transaction. Returns true
            // unless ExecuteNonQuery throws; the exception message is then dropped and false
            // returned.
            Boolean bResult = true;
            
            IDbCommand cmd = CreateParameters(dParams);
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = sSQL;
            cmd.Connection = GetConnection();
            cmd.Transaction = GetTransaction();
            try
            {
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                String dE = ex.Message;
                bResult = false;
            }
            return bResult;
        }
        #endregion

        public virtual Boolean LoadTotalAllowancePayRecordAmtSubOT(String PERIOD, String CYCLE, String EMPCODE,        char TRIAL_RUN)
        {
            // Sums AMT_EE through DoSumDecrypt for allowance rows whose pay code is flagged IS_OT
            // 'T' in ALLOWNCE for the year. ISNULL(...,0) means one row always comes back, 0 when
            // nothing matches, so this returns true whenever the query runs.
            Boolean bResult = false;
            Dictionary<String, Object> param = new Dictionary<String, Object>();
            param.Add(GetParamSyntax() + "PERIOD", PERIOD); param.Add(GetParamSyntax() + "CYCLE", CYCLE); param.Add(GetParamSyntax() + "EMPCODE", EMPCODE);
            // YEAR is bound here as the four-character string; the other year lookups bind an int.
            param.Add(GetParamSyntax() + "YEAR", PERIOD.Substring(0, 4));
            IDbCommand selectCMD = CreateParameters(param);

            selectCMD.Connection = GetConnection();
            selectCMD.Transaction = GetTransaction();
            selectCMD.CommandType = CommandType.Text;
            dataAdapter = GetAdapter();
            // The WHERE conditions on ALW.IS_OT and ALW.YEAR require a matching ALLOWNCE row for
            // each summed transaction.
            if(TRIAL_RUN=='T')
                selectCMD.CommandText = "SELECT  ISNULL(SUM(" + DoSumDecrypt("AMT_EE") + "),0) as AMT_EE  FROM "+tablename+" LEFT JOIN ALLOWNCE ALW ON " + tablename + ".PAYCODE = ALW.ALLOW_CODE   WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE='ALLOW' AND ALW.IS_OT='T' AND ALW.YEAR= " + GetParamSyntax() + "YEAR AND TRIAL_RUN='T';";
            else
                selectCMD.CommandText = "SELECT ISNULL(SUM(" + DoSumDecrypt("AMT_EE") + "),0) as AMT_EE  FROM "+tablename+" LEFT JOIN ALLOWNCE ALW ON " + tablename + ".PAYCODE = ALW.ALLOW_CODE   WHERE PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE AND EMPCODE = " + GetParamSyntax() + "EMPCODE AND TRANSTYPE='ALLOW' AND ALW.IS_OT='T' AND ALW.YEAR= " + GetParamSyntax() + "YEAR AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";
            dataAdapter.SelectCommand = selectCMD;
            // The one-row sum goes into the shared table, so it is Rows[0] only when the DataSet
            // was empty beforehand.
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                bResult = true;
            }
            param.Clear();
            return bResult;
        }

        #region Public Properties

        /// <summary>
        /// The (int) cast only works on a boxed int, so any other numeric type, DBNull, a missing
        /// column or a null currentRow returns 0. The setter writes only param and leaves the row
        /// and its state alone; this is how the update and delete commands get their WHERE ID
        /// value.
        /// </summary>
        public virtual int ID
        {
            get
            {
                try
                {
                    return ((int)(currentRow[ColumnNames.ID]));
                }
                catch
                {
                    return (0);
                }
            }
            set
            {
                param[GetParamSyntax() + ColumnNames.ID] = value;
            }
        }
        /// <summary>
        /// Text pattern used by most string properties: the getter casts to String and returns ""
        /// for DBNull, a missing column or a null currentRow. The setter writes the row first, so
        /// with no currentRow it throws before param changes.
        /// </summary>
        public virtual String PERIOD
        {
            get
            {
                try
                {
                    return ((String)(currentRow[ColumnNames.PERIOD]));
                }
                catch
                {
                    return ("");
                }
            }
            set
            {
                currentRow[ColumnNames.PERIOD] = value;
                param[GetParamSyntax() + ColumnNames.PERIOD] = value;
            }
        }
        /// <summary>
        /// Convert.ToString turns DBNull into "" without an exception. A missing column or a null
        /// currentRow also returns "" through the catch.
        /// </summary>
        public virtual String SPLIT_AMT
        {
            get
            {
                try
                {
                    return Convert.ToString(currentRow[ColumnNames.SPLIT_AMT]);
                }
                catch
                {
                    return ("");
                }
            }
            set
            {
                currentRow[ColumnNames.SPLIT_AMT] = value;
                param[GetParamSyntax() + ColumnNames.SPLIT_AMT] = value;
            }
        }
        /// <summary>
        /// Same text pattern as PERIOD. The value feeds the CYCLE parameter of the insert and
        /// update layouts.
        /// </summary>
        public virtual String CYCLE
        {
            get
            {
                try
                {
                    return ((String)(currentRow[ColumnNames.CYCLE]));
                }
                catch
                {
                    return ("");
                }
            }
            set
            {
                currentRow[ColumnNames.CYCLE] = value;
                param[GetParamSyntax() + ColumnNames.CYCLE] = value;
            }
        }
        /// <summary>
        /// Same text pattern as PERIOD. Setting it on a loaded row marks that row Modified for the
        /// next Save.
        /// </summary>
        public virtual String EMPCODE
        {
            get
            {
                try
                {
                    return ((String)(currentRow[ColumnNames.EMPCODE]));
                }
                catch
                {
                    return ("");
                }
            }
            set
            {
                currentRow[ColumnNames.EMPCODE] = value;
                param[GetParamSyntax() + ColumnNames.EMPCODE] = value;
            }
        }
        /// <summary>
        /// Convert.ToInt32 accepts any numeric column type and rounds fractions to the nearest even
        /// integer: 2.5 gives 2 and 3.5 gives 4. DBNull, a missing column or an out-of-range value
        /// returns 0, which is what LoadMaxNo and LoadMinNo give when nothing matched.
        /// </summary>
        public virtual int NO
        {
            get
            {
                try
                {
                    return (Convert.ToInt32(currentRow[ColumnNames.NO]));
                }
                catch
                {
                    return (0);
                }
            }
            set
            {
                currentRow[ColumnNames.NO] = value;
                param[GetParamSyntax() + ColumnNames.NO] = value;
            }
        }
        /// <summary>
        /// Same text pattern as PERIOD. Rows loaded by LoadByPayLoad also carry this column.
        /// </summary>
        public virtual String PAYCODE
        {
            get
            {
                try
                {
                    return ((String)(currentRow[ColumnNames.PAYCODE]));
                }
                catch
                {
                    return ("");
                }
            }
            set
            {
                currentRow[ColumnNames.PAYCODE] = value;
                param[GetParamSyntax() + ColumnNames.PAYCODE] = value;
            }
        }
        /// <summary>
        /// Same text pattern as PERIOD. Only insert selections 5, 10 and the default, and update
        /// selection 10 and the default, write SCURR_CODE.
        /// </summary>
        public virtual String SCURR_CODE
        {
            get
            {
                try
                {
                    return ((String)(currentRow[ColumnNames.SCURR_CODE]));
                }
                catch
                {
                    return ("");
                }
            }
            set
            {
                currentRow[ColumnNames.SCURR_CODE] = value;
                param[GetParamSyntax() + ColumnNames.SCURR_CODE] = value;
            }
        }
        /// <summary>
        /// Returns the row's AMT_EE only when it is a boxed double; any other type, DBNull or a
        /// missing column gives 0.0. The setter updates both the row and the param value that the
        /// create methods embed through DoEncryptDecrypt.
        /// </summary>
        public virtual Double AMT_EE
        {
            get
            {
                try
                {
                    return ((Double)(currentRow[ColumnNames.AMT_EE]));
                }
                catch
                {
                    return (0.0);
                }
            }
            set
            {
                currentRow[ColumnNames.AMT_EE] = value;
                param[GetParamSyntax() + ColumnNames.AMT_EE] = value;
            }
        }
        /// <summary>
        /// Same Double pattern as AMT_EE. Only insert selection 8 and the default, and update's
        /// default, write AMT_ER.
        /// </summary>
        public virtual Double AMT_ER
        {
            get
            {
                try
                {
                    return ((Double)(currentRow[ColumnNames.AMT_ER]));
                }
                catch
                {
                    return (0.0);
                }
            }
            set
            {
                currentRow[ColumnNames.AMT_ER] = value;
                param[GetParamSyntax() + ColumnNames.AMT_ER] = value;
            }
        }
        /// <summary>
        /// Same text pattern as PERIOD.
        /// </summary>
        public virtual String DEPARTMENT
        {
            get
            {
                try
                {
                    return ((String)(currentRow[ColumnNames.DEPARTMENT]));
                }
                catch
                {
                    return ("");
                }
            }
            set
            {
                currentRow[ColumnNames.DEPARTMENT] = value;
                param[GetParamSyntax() + ColumnNames.DEPARTMENT] = value;
            }
        }

        /// <summary>
        /// Same text pattern as PERIOD.
        /// </summary>
        public virtual String COSTCENTER
        {
            get
            {
                try
                {
                    return ((String)(currentRow[ColumnNames.COSTCENTER]));
                }
                catch
                {
                    return ("");
                }
            }
            set
            {
                currentRow[ColumnNames.COSTCENTER] = value;
                param[GetParamSyntax() + ColumnNames.COSTCENTER] = value;
            }
        }
        /// <summary>
        /// Same text pattern as PERIOD.
        /// </summary>
        public virtual String CATEGORY
        {
            get
            {
                try
                {
                    return ((String)(currentRow[ColumnNames.CATEGORY]));
                }
                catch
                {
                    return ("");
                }
            }
            set
            {
                currentRow[ColumnNames.CATEGORY] = value;
                param[GetParamSyntax() + ColumnNames.CATEGORY] = value;
            }
        }
        /// <summary>
        /// Same text pattern as PERIOD. The ALLOWNCE-enriched loads select COMPANY from the
        /// transaction row.
        /// </summary>
        public virtual String COMPANY
        {
            get
            {
                try
                {
                    return ((String)(currentRow[ColumnNames.COMPANY]));
                }
                catch
                {
                    return ("");
                }
            }
            set
            {
                currentRow[ColumnNames.COMPANY] = value;
                param[GetParamSyntax() + ColumnNames.COMPANY] = value;
            }
        }
        /// <summary>
        /// Same text pattern as PERIOD. Most insert and update layouts write the literal ALLOW
        /// whatever this holds; only insert selection 8 reads the TRANSTYPE entry from param.
        /// </summary>
        public virtual String TRANSTYPE
        {
            get
            {
                try
                {
                    return ((String)(currentRow[ColumnNames.TRANSTYPE]));
                }
                catch
                {
                    return ("");
                }
            }
            set
            {
                currentRow[ColumnNames.TRANSTYPE] = value;
                param[GetParamSyntax() + ColumnNames.TRANSTYPE] = value;
            }
        }
        /// <summary>
        /// Same text pattern as PERIOD. UpdateDirectEmployerRef changes this column in the database
        /// without touching the row or param.
        /// </summary>
        public virtual String CPFREFERENCE
        {
            get
            {
                try
                {
                    return ((String)(currentRow[ColumnNames.CPFREFERENCE]));
                }
                catch
                {
                    return ("");
                }
            }
            set
            {
                currentRow[ColumnNames.CPFREFERENCE] = value;
                param[GetParamSyntax() + ColumnNames.CPFREFERENCE] = value;
            }
        }
        /// <summary>
        /// Same text pattern as PERIOD. Only the default insert and update layouts write CPFTYPE.
        /// </summary>
        public virtual String CPFTYPE
        {
            get
            {
                try
                {
                    return ((String)(currentRow[ColumnNames.CPFTYPE]));
                }
                catch
                {
                    return ("");
                }
            }
            set
            {
                currentRow[ColumnNames.CPFTYPE] = value;
                param[GetParamSyntax() + ColumnNames.CPFTYPE] = value;
            }
        }
        
        /// <summary>
        /// Same text pattern as PERIOD.
        /// </summary>
        public virtual String FCURR_CODE
        {
            get
            {
                try
                {
                    return ((String)(currentRow[ColumnNames.FCURR_CODE]));
                }
                catch
                {
                    return ("");
                }
            }
            set
            {
                currentRow[ColumnNames.FCURR_CODE] = value;
                param[GetParamSyntax() + ColumnNames.FCURR_CODE] = value;
            }
        }
        /// <summary>
        /// Same Double pattern as AMT_EE. The value is bound as a parameter in every layout that
        /// writes it, never embedded.
        /// </summary>
        public virtual Double EXCHANGE_RATE
        {
            get
            {
                try
                {
                    return ((Double)(currentRow[ColumnNames.EXCHANGE_RATE]));
                }
                catch
                {
                    return (0.0);
                }
            }
            set
            {
                currentRow[ColumnNames.EXCHANGE_RATE] = value;
                param[GetParamSyntax() + ColumnNames.EXCHANGE_RATE] = value;
            }
        }
        /// <summary>
        /// Same Double pattern as AMT_EE. Only the default insert and update layouts write
        /// FAMOUNT_ER, embedding it through DoEncryptDecrypt.
        /// </summary>
        public virtual Double FAMOUNT_ER
        {
            get
            {
                try
                {
                    return ((Double)(currentRow[ColumnNames.FAMOUNT_ER]));
                }
                catch
                {
                    return (0.0);
                }
            }
            set
            {
                currentRow[ColumnNames.FAMOUNT_ER] = value;
                param[GetParamSyntax() + ColumnNames.FAMOUNT_ER] = value;
            }
        }
        /// <summary>
        /// Same Double pattern as AMT_EE. Insert selections 4, 7, 10 and the default embed it, as
        /// do the matching update selections.
        /// </summary>
        public virtual Double FAMOUNT_EE
        {
            get
            {
                try
                {
                    return ((Double)(currentRow[ColumnNames.FAMOUNT_EE]));
                }
                catch
                {
                    return (0.0);
                }
            }
            set
            {
                currentRow[ColumnNames.FAMOUNT_EE] = value;
                param[GetParamSyntax() + ColumnNames.FAMOUNT_EE] = value;
            }
        }
        /// <summary>
        /// Same Double pattern as AMT_EE. Bound as a parameter in every layout that writes it.
        /// </summary>
        public virtual Double FREQUENCY
        {
            get
            {
                try
                {
                    return ((Double)(currentRow[ColumnNames.FREQUENCY]));
                }
                catch
                {
                    return (0.0);
                }
            }
            set
            {
                currentRow[ColumnNames.FREQUENCY] = value;
                param[GetParamSyntax() + ColumnNames.FREQUENCY] = value;
            }
        }
        /// <summary>
        /// Same Double pattern as AMT_EE. RATE is embedded through DoEncryptDecrypt in every insert
        /// and update layout that writes it, so a value left null throws when the command is built.
        /// </summary>
        public virtual Double RATE
        {
            get
            {
                try
                {
                    return ((Double)(currentRow[ColumnNames.RATE]));
                }
                catch
                {
                    return (0.0);
                }
            }
            set
            {
                currentRow[ColumnNames.RATE] = value;
                param[GetParamSyntax() + ColumnNames.RATE] = value;
            }
        }
        /// <summary>
        /// Same Double pattern as AMT_EE. Only the default insert and update layouts write FACTOR.
        /// </summary>
        public virtual Double FACTOR
        {
            get
            {
                try
                {
                    return ((Double)(currentRow[ColumnNames.FACTOR]));
                }
                catch
                {
                    return (0.0);
                }
            }
            set
            {
                currentRow[ColumnNames.FACTOR] = value;
                param[GetParamSyntax() + ColumnNames.FACTOR] = value;
            }
        }
        /// <summary>
        /// Same text pattern as PERIOD. LoadByKeyBackPay and LoadByKeyBackPayExist compare this
        /// column against a NO value.
        /// </summary>
        public virtual String OT_TYPE
        {
            get
            {
                try
                {
                    return ((String)(currentRow[ColumnNames.OT_TYPE]));
                }
                catch
                {
                    return ("");
                }
            }
            set
            {
                currentRow[ColumnNames.OT_TYPE] = value;
                param[GetParamSyntax() + ColumnNames.OT_TYPE] = value;
            }
        }
        /// <summary>
        /// Same text pattern as PERIOD. On ALLOWNCE-enriched loads the DESCR column holds
        /// ALLOWNCE's [DESC], not the transaction's text.
        /// </summary>
        public virtual String DESCR
        {
            get
            {
                try
                {
                    return ((String)(currentRow[ColumnNames.DESCR]));
                }
                catch
                {
                    return ("");
                }
            }
            set
            {
                currentRow[ColumnNames.DESCR] = value;
                param[GetParamSyntax() + ColumnNames.DESCR] = value;
            }
        }
        /// <summary>
        /// Same Double pattern as AMT_EE. UpdateDirectSys changes this column in the database
        /// without touching the row.
        /// </summary>
        public virtual Double DAY
        {
            get
            {
                try
                {
                    return ((Double)(currentRow[ColumnNames.DAY]));
                }
                catch
                {
                    return (0.0);
                }
            }
            set
            {
                currentRow[ColumnNames.DAY] = value;
                param[GetParamSyntax() + ColumnNames.DAY] = value;
            }
        }
        /// <summary>
        /// Same Double pattern as AMT_EE.
        /// </summary>
        public virtual Double HOUR
        {
            get
            {
                try
                {
                    return ((Double)(currentRow[ColumnNames.HOUR]));
                }
                catch
                {
                    return (0.0);
                }
            }
            set
            {
                currentRow[ColumnNames.HOUR] = value;
                param[GetParamSyntax() + ColumnNames.HOUR] = value;
            }
        }
        /// <summary>
        /// Same Double pattern as AMT_EE. Update selection 6 and the default layouts embed it
        /// through DoEncryptDecrypt; insert selection 6 binds it.
        /// </summary>
        public virtual Double HOURLYRATE
        {
            get
            {
                try
                {
                    return ((Double)(currentRow[ColumnNames.HOURLYRATE]));
                }
                catch
                {
                    return (0.0);
                }
            }
            set
            {
                currentRow[ColumnNames.HOURLYRATE] = value;
                param[GetParamSyntax() + ColumnNames.HOURLYRATE] = value;
            }
        }
        /// <summary>
        /// Same Double pattern as AMT_EE, written in the same layouts as HOURLYRATE.
        /// </summary>
        public virtual Double DAILYRATE
        {
            get
            {
                try
                {
                    return ((Double)(currentRow[ColumnNames.DAILYRATE]));
                }
                catch
                {
                    return (0.0);
                }
            }
            set
            {
                currentRow[ColumnNames.DAILYRATE] = value;
                param[GetParamSyntax() + ColumnNames.DAILYRATE] = value;
            }
        }
        /// <summary>
        /// Same Double pattern as AMT_EE. Only the default layouts write DAILYAMT, embedding it.
        /// </summary>
        public virtual Double DAILYAMT
        {
            get
            {
                try
                {
                    return ((Double)(currentRow[ColumnNames.DAILYAMT]));
                }
                catch
                {
                    return (0.0);
                }
            }
            set
            {
                currentRow[ColumnNames.DAILYAMT] = value;
                param[GetParamSyntax() + ColumnNames.DAILYAMT] = value;
            }
        }
        /// <summary>
        /// Same Double pattern as AMT_EE. Only the default layouts write HOURLYAMT, embedding it.
        /// </summary>
        public virtual Double HOURLYAMT
        {
            get
            {
                try
                {
                    return ((Double)(currentRow[ColumnNames.HOURLYAMT]));
                }
                catch
                {
                    return (0.0);
                }
            }
            set
            {
                currentRow[ColumnNames.HOURLYAMT] = value;
                param[GetParamSyntax() + ColumnNames.HOURLYAMT] = value;
            }
        }
        /// <summary>
        /// Same Double pattern as AMT_EE. Insert selection 7 binds it; insert 10, the default
        /// insert and update selections 7, 10, 11 and the default embed it.
        /// </summary>
        public virtual Double CV_AMT_EE
        {
            get
            {
                try
                {
                    return ((Double)(currentRow[ColumnNames.CV_AMT_EE]));
                }
                catch
                {
                    return (0.0);
                }
            }
            set
            {
                currentRow[ColumnNames.CV_AMT_EE] = value;
                param[GetParamSyntax() + ColumnNames.CV_AMT_EE] = value;
            }
        }
        /// <summary>
        /// Same Double pattern as AMT_EE. Only the default layouts write CV_AMT_ER, embedding it.
        /// </summary>
        public virtual Double CV_AMT_ER
        {
            get
            {
                try
                {
                    return ((Double)(currentRow[ColumnNames.CV_AMT_ER]));
                }
                catch
                {
                    return (0.0);
                }
            }
            set
            {
                currentRow[ColumnNames.CV_AMT_ER] = value;
                param[GetParamSyntax() + ColumnNames.CV_AMT_ER] = value;
            }
        }
        public virtual String IS_FUND
        {            
            // Read-only. Returns the stored flag when it is a non-empty string, and "N" for an
            // empty string, DBNull, a missing column or no currentRow. Rows loaded through
            // GetPHTRXQuery have no IS_FUND column, so they always read "N".
            get
            {
                try
                {
                    String IS_FUND = (String)(currentRow[ColumnNames.IS_FUND]);
                    if (IS_FUND != String.Empty && IS_FUND != null)
                        return ((String)(currentRow[ColumnNames.IS_FUND]));
                    return "N";
                }
                catch
                {
                    return ("N");
                }
            }            
        }
        public virtual String BATCH_GROUP
        {
            // Returns the stored text when it is non-empty, otherwise "", including on DBNull or a
            // missing column. Update selections 3, 8 and 9 use the BATCH_GROUP entry of param as
            // part of their match.
            get
            {
                try
                {
                    String BATCH_GROUP = (String)(currentRow[ColumnNames.BATCH_GROUP]);
                    if (BATCH_GROUP != String.Empty && BATCH_GROUP != null)
                        return ((String)(currentRow[ColumnNames.BATCH_GROUP]));
                    return "";
                }
                catch
                {
                    return ("");
                }
            }
            set
            {
                currentRow[ColumnNames.BATCH_GROUP] = value;
                param[GetParamSyntax() + ColumnNames.BATCH_GROUP] = value;
            }
        }
        public virtual String TRIAL_RUN
        {
            // Same text pattern as PERIOD. This is the stored flag of the current row, separate
            // from the char argument the Load methods use to pick a side of the trial split.
            get
            {
                try
                {
                    return ((String)(currentRow[ColumnNames.TRIAL_RUN]));
                }
                catch
                {
                    return ("");
                }
            }
            set
            {
                currentRow[ColumnNames.TRIAL_RUN] = value;
                param[GetParamSyntax() + ColumnNames.TRIAL_RUN] = value;
            }
        }
        public virtual String IS_NPITEM
        {
            // Same text pattern as PERIOD. Only the ALLOWNCE-enriched loads select IS_NPITEM, so
            // other rows read "".
            get
            {
                try
                {
                    return ((String)(currentRow[ColumnNames.IS_NPITEM]));
                }
                catch
                {
                    return ("");
                }
            }
            set
            {
                currentRow[ColumnNames.IS_NPITEM] = value;
                param[GetParamSyntax() + ColumnNames.IS_NPITEM] = value;
            }
        }
        public virtual String CROSS_RATE
        {
            // Same text pattern as PERIOD. Filled only by the ALLOWNCE-enriched loads; the
            // setter's param entry is not read by any insert or update layout here.
            get
            {
                try
                {
                    return ((String)(currentRow[ColumnNames.CROSS_RATE]));
                }
                catch
                {
                    return ("");
                }
            }
            set
            {
                currentRow[ColumnNames.CROSS_RATE] = value;
                param[GetParamSyntax() + ColumnNames.CROSS_RATE] = value;
            }
        }


        #endregion
    }
}
