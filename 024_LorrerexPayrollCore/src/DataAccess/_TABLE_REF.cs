/*
 * Reads and writes payroll reference rows in the TABLE_REF database table through ADO.NET
 * interfaces, keeping results in one DataSet with a movable current row. The Load, GetEmpCout and
 * GetCheckSum methods fill Tables[0] of that DataSet and point currentRow at its first row; Rewind
 * and MoveNext then walk the rows, and the typed properties read whichever row is current. The
 * property setters write both the current row and the shared param dictionary, and Save sends
 * Added, Modified and Deleted rows back with commands built from that dictionary. The delete and
 * update helpers each run one statement directly and report success as a bool. Every command uses
 * the connection and transaction given to the constructor when there is one, otherwise the base
 * connection.
 */
#region Imports Directives

using System;
using System.Data;
using System.Collections.Generic;

using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.PayrollCore.Connection;

#endregion Imports Directives

namespace Lorrerex.PayrollCore.DataAccess
{
    /// <summary>
    /// Each instance holds its own DataSet, cursor and parameter dictionary, so one instance serves
    /// one result at a time; successive Fill calls add to the same Tables[0] until ClearDataSet
    /// empties it.
    /// </summary>
    public class _TABLE_REF : myDBConnect
    {

        #region  Variable Declarations

        /// <summary>
        /// Transaction passed to the second constructor. GetTransaction returns it as is, so with
        /// the parameterless constructor it stays null and commands run outside any transaction.
        /// </summary>
        public IDbTransaction transaction;
        /// <summary>
        /// Replaced with a fresh adapter from GetAdapter on every load, delete, update and Save
        /// call, so it only ever holds the adapter of the last operation.
        /// </summary>
        public IDbDataAdapter dataAdapter;
        /// <summary>
        /// When set, GetConnection returns this instead of the base ActiveConnection.
        /// </summary>
        public IDbConnection connection;

        /// <summary>
        /// The always-false WHERE returns no rows; AddNew fills with it only so Tables[0] gets the
        /// TABLE_REF column layout before a blank row is created.
        /// </summary>
        private string SelectSQL = "SELECT * FROM TABLE_REF WHERE 1=0";

        /// <summary>
        /// Row that the properties read and write. It is null until a load finds rows or AddNew
        /// runs; getters then fall back to defaults, while setters throw.
        /// </summary>
        private DataRow currentRow = null;

        /// <summary>
        /// Enumerator over Tables[0].DefaultView, created by Rewind; MoveNext returns false while
        /// it is null.
        /// </summary>
        private System.Collections.IEnumerator enumerator = null;

        /// <summary>
        /// Every Fill targets this DataSet, and without a table name the adapter writes into the
        /// same default table each time, so rows from successive loads pile up in Tables[0] unless
        /// ClearDataSet runs in between.
        /// </summary>
        protected DataSet dataSet = new DataSet();
        /// <summary>
        /// Parameter values keyed by GetParamSyntax() plus the column name. Save passes the whole
        /// dictionary to the insert, update and delete command builders, so it has to hold the
        /// values of the row being saved; the property setters keep it current.
        /// </summary>
        public Dictionary<string, object> param = new Dictionary<string, object>();


        /// <summary>
        /// Column name constants spelled the same way as the literal column names in the SQL text
        /// and in the property indexers.
        /// </summary>
        public class ColumnNames
        {
            public const string USERID = "USERID";
            public const string TABLE_NAME = "TABLE_NAME";
            public const string FIELD = "FIELD";
            public const string EMP_NO = "EMP_NO";
            public const string RATE = "RATE";
            public const string FREQUENCY = "FREQUENCY";
            public const string EXRATE = "EXRATE";
            public const string CURR_CODE = "CURR_CODE";
            public const string FAMOUNT = "FAMOUNT";
            public const string VALUE_EE = "VALUE_EE";
            public const string VALUE_ER = "VALUE_ER";
            public const string ID = "ID";
            public const string RATETYPE = "RATETYPE";
            public const string TRANS_DATE = "TRANS_DATE";
            public const string MESSAGE = "MESSAGE";


        }

        #endregion Variable Declarations

        #region Constructors

        /// <summary>
        /// Registers every param key once with a null value. Dictionary.Add throws on a duplicate
        /// key, so adding the same name twice here would fail construction. InitializeParam later
        /// replaces the nulls with typed defaults.
        /// </summary>
        public _TABLE_REF()
        {
            param.Add(this.GetParamSyntax() + "USERID", null);
            param.Add(this.GetParamSyntax() + "TABLE_NAME", null);
            param.Add(this.GetParamSyntax() + "FIELD", null);
            param.Add(this.GetParamSyntax() + "EMP_NO", null);
            param.Add(this.GetParamSyntax() + "RATE", null);
            param.Add(this.GetParamSyntax() + "FREQUENCY", null);
            param.Add(this.GetParamSyntax() + "EXRATE", null);
            param.Add(this.GetParamSyntax() + "CURR_CODE", null);
            param.Add(this.GetParamSyntax() + "FAMOUNT", null);
            param.Add(this.GetParamSyntax() + "VALUE_EE", null);
            param.Add(this.GetParamSyntax() + "VALUE_ER", null);

            param.Add(this.GetParamSyntax() + "ID", null);
            param.Add(this.GetParamSyntax() + "MESSAGE", null);

            param.Add(this.GetParamSyntax() + "RATETYPE", null);
            param.Add(this.GetParamSyntax() + "TRANS_DATE", null);

        }

        /// <summary>
        /// Uses a caller-supplied connection and transaction for all later commands; this() runs
        /// first, so the param keys exist before any field is set.
        /// </summary>
        public _TABLE_REF(IDbConnection connection, IDbTransaction transaction)
            : this()
        {
            this.transaction = transaction;
            this.connection = connection;
            // Also hands the connection to the base class field dbConn.
            dbConn = connection;
            dbTrans = dbTrans;
        }

        #endregion Constructors

        #region Public Members

        /// <summary>
        /// Resets param to typed defaults: empty strings for text, 0 for numbers, -1 for ID and a
        /// sentinel date for TRANS_DATE. Save calls it after a successful Update, so values from
        /// one save do not carry into the next.
        /// </summary>
        public virtual void InitializeParam()
        {
            param[this.GetParamSyntax() + "USERID"] = "";
            param[this.GetParamSyntax() + "TABLE_NAME"] = "";
            param[this.GetParamSyntax() + "FIELD"] = "";
            param[this.GetParamSyntax() + "EMP_NO"] = "";
            param[this.GetParamSyntax() + "RATE"] = 0;
            param[this.GetParamSyntax() + "FREQUENCY"] = 0;
            param[this.GetParamSyntax() + "EXRATE"] = 0;
            param[this.GetParamSyntax() + "CURR_CODE"] = "";
            param[this.GetParamSyntax() + "FAMOUNT"] = 0;
            param[this.GetParamSyntax() + "VALUE_EE"] = 0;
            param[this.GetParamSyntax() + "VALUE_ER"] = 0;

            // -1 is the same value the ID getter returns when no row value can be read.
            param[this.GetParamSyntax() + "ID"] = -1;
            param[this.GetParamSyntax() + "MESSAGE"] = "";
            param[this.GetParamSyntax() + "RATETYPE"] = "";
            // DateTime.Parse uses the current culture, but with day and month both written as 01
            // the string gives the same date under day-first or month-first formats; the
            // TRANS_DATE getter falls back to this same value.
            param[this.GetParamSyntax() + "TRANS_DATE"] = DateTime.Parse("01/01/1900");

        }

        /// <summary>
        /// Appends a blank row to Tables[0] and makes it current. On first use the DataSet has no
        /// table, so the schema-only SelectSQL is filled first to create one; later calls reuse the
        /// existing Tables[0], whose columns are those of the query that built it.
        /// </summary>
        public virtual void AddNew()
        {
            if (this.dataSet.Tables.Count == 0)
            {
                IDbCommand cmd = GetCommand();
                cmd.Connection = GetConnection();
                cmd.CommandType = CommandType.Text;
                cmd.Transaction = GetTransaction();
                cmd.CommandText = SelectSQL;

                dataAdapter = GetAdapter();
                dataAdapter.SelectCommand = cmd;
                dataAdapter.Fill(dataSet);
            }
            // NewRow only builds a detached row with the table's columns; adding it to Rows sets
            // its state to Added, which Save later turns into an INSERT.
            currentRow = dataSet.Tables[0].NewRow();
            dataSet.Tables[0].Rows.Add(currentRow);
        }

        /// <summary>
        /// Empties TABLE_REF with a single TRUNCATE statement. Any exception is caught and reported
        /// only as false, so the caller learns nothing about the cause.
        /// </summary>
        public virtual bool DeleteAll()
        {
            try
            {
                string SQLCommand = "TRUNCATE TABLE TABLE_REF;";
                // CreateParameters attaches every param entry to the command even though the
                // statement references none of them.
                IDbCommand cmd = CreateParameters(param);
                cmd.Connection = GetConnection();
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = SQLCommand;
                cmd.Transaction = GetTransaction();

                dataAdapter = GetAdapter();
                // The adapter only holds the command here; ExecuteNonQuery runs it directly, so no
                // DataSet rows are involved.
                dataAdapter.DeleteCommand = cmd;
                dataAdapter.DeleteCommand.ExecuteNonQuery();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }


        /// <summary>
        /// Removes every TABLE_REF row in a T-SQL loop of DELETE TOP(1000) until none is left, so
        /// each statement touches at most 1000 rows. Example: 2,500 rows take three passes of 1000,
        /// 1000 and 500, after which EXISTS is false and the loop ends. Returns false on any
        /// exception.
        /// </summary>
        public virtual bool DeleteAll2()
        {
            try
            {
                string SQLCommand = "DECLARE @batch INT \r\n SET @batch = 1000 /* SIZE OF BATCH */ \r\n WHILE EXISTS (SELECT 1 FROM TABLE_REF) \r\n BEGIN \r\n   DELETE TOP(@batch) FROM TABLE_REF /* ACTUAL DELETE QUERY - ADJUST */ \r\n END ";
                IDbCommand cmd = CreateParameters(param);
                cmd.Connection = GetConnection();
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = SQLCommand;
                cmd.Transaction = GetTransaction();

                dataAdapter = GetAdapter();
                dataAdapter.DeleteCommand = cmd;
                dataAdapter.DeleteCommand.ExecuteNonQuery();
                return true;
            }
            catch (Exception) { return false; }
        }


        /// <summary>
        /// Removes only the rows whose USERID matches, in batches of 1000: it counts the matches,
        /// deletes up to 1000, recounts, and stops when the count reaches zero. Example: 2,300
        /// matching rows go as 1000, 1000 and 300. The user ID travels as one parameter that the
        /// batch references three times. Returns false on failure.
        /// </summary>
        public virtual bool DeleteAll(string UserID)
        {
            try
            {
                string SQLCommand = "DECLARE @RECORD_COUNT INT; SELECT @RECORD_COUNT=COUNT(*) FROM TABLE_REF WHERE USERID=" + this.GetParamSyntax() + "USERID;WHILE @RECORD_COUNT > 0 BEGIN " +
                                    " DELETE TOP(1000) FROM TABLE_REF WHERE USERID=" + this.GetParamSyntax() + "USERID;" +
                                    "SELECT @RECORD_COUNT=COUNT(*) FROM TABLE_REF WHERE USERID=" + this.GetParamSyntax() + "USERID;" + "END ";

                Dictionary<string, object> i_paramCollection = new Dictionary<string, object>();
                i_paramCollection.Add(this.GetParamSyntax() + "USERID", UserID);
                IDbCommand cmd = CreateParameters(i_paramCollection);

                cmd.Connection = GetConnection();
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = SQLCommand;
                cmd.Transaction = GetTransaction();

                dataAdapter = GetAdapter();
                dataAdapter.DeleteCommand = cmd;
                dataAdapter.DeleteCommand.ExecuteNonQuery();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes the row with the given ID. An ID that matches nothing still returns true,
        /// because the affected-row count from ExecuteNonQuery is not checked; the other delete and
        /// update helpers behave the same way.
        /// </summary>
        public virtual bool DeletePerID(object ID)
        {
            try
            {
                string SQLCommand = @"DELETE FROM TABLE_REF WHERE ID=" + GetParamSyntax() + "ID;";
                Dictionary<string, object> i_paramCollection = new Dictionary<string, object>();
                i_paramCollection.Add(this.GetParamSyntax() + "ID", ID);
                IDbCommand cmd = CreateParameters(i_paramCollection);
                cmd.Connection = GetConnection();
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = "DELETE FROM TABLE_REF WHERE ID=" + GetParamSyntax() + "ID;";
                cmd.Transaction = GetTransaction();

                dataAdapter = GetAdapter();
                dataAdapter.DeleteCommand = cmd;
                dataAdapter.DeleteCommand.ExecuteNonQuery();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// This function is added as the fields like PLUS3, PLUS3A have some const string embedded, like PLUS3'
        /// </summary>
        /// <param name="sTable"></param>
        /// <param name="sField"></param>
        /// <returns></returns>
        public virtual bool DeletePerTabField(string sTable, string sField)
        {
            try
            {
                // Table name and field are sent as parameters, so a field name that carries a
                // quote mark is matched as written without breaking the SQL text. Unlike the
                // sibling per-table deletes, these values are not trimmed.
                string SQLCommand = "DELETE FROM TABLE_REF WHERE TABLE_NAME=" + GetParamSyntax() +
                                   "TABLE_NAME AND FIELD=" + GetParamSyntax() +
                                   "FIELD ";
                Dictionary<string, object> i_paramCollection = new Dictionary<string, object>();
                i_paramCollection.Add(this.GetParamSyntax() + "TABLE_NAME", sTable);
                i_paramCollection.Add(this.GetParamSyntax() + "FIELD", sField);

                IDbCommand cmd = CreateParameters(i_paramCollection);
                cmd.Connection = GetConnection();
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = SQLCommand;
                cmd.Transaction = GetTransaction();

                dataAdapter = GetAdapter();
                dataAdapter.DeleteCommand = cmd;
                dataAdapter.DeleteCommand.ExecuteNonQuery();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Deletes the rows matching table, field and employee after trimming all three arguments,
        /// so padded input still matches. The employee number is bound to a parameter named EMPCODE
        /// rather than EMP_NO. A null argument makes Trim throw inside the try, so the method
        /// returns false instead of throwing.
        /// </summary>
        public virtual bool DeletePerTabFieldEmpNo(string sTable, string sField, string sEmpNo)
        {
            try
            {
                string SQLCommand = "DELETE FROM TABLE_REF WHERE TABLE_NAME=" + GetParamSyntax() +
                                   "TABLE_NAME AND FIELD=" + GetParamSyntax() +
                                   "FIELD AND EMP_NO=" + GetParamSyntax() +
                                   "EMPCODE;";
                Dictionary<string, object> i_paramCollection = new Dictionary<string, object>();
                i_paramCollection.Add(this.GetParamSyntax() + "TABLE_NAME", sTable.Trim());
                i_paramCollection.Add(this.GetParamSyntax() + "FIELD", sField.Trim());
                i_paramCollection.Add(this.GetParamSyntax() + "EMPCODE", sEmpNo.Trim());

                IDbCommand cmd = CreateParameters(i_paramCollection);
                cmd.Connection = GetConnection();
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = SQLCommand;
                cmd.Transaction = GetTransaction();

                dataAdapter = GetAdapter();
                dataAdapter.DeleteCommand = cmd;
                dataAdapter.DeleteCommand.ExecuteNonQuery();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Same as DeletePerTabFieldEmpNo without the field condition: every field of the given
        /// table is removed for that employee.
        /// </summary>
        public virtual bool DeletePerTableByEmpNo(string sTable, string sEmpNo)
        {
            try
            {
                string SQLCommand = "DELETE FROM TABLE_REF WHERE TABLE_NAME=" + GetParamSyntax() +
                                   "TABLE_NAME AND EMP_NO=" + GetParamSyntax() +
                                   "EMPCODE;";
                Dictionary<string, object> i_paramCollection = new Dictionary<string, object>();
                i_paramCollection.Add(this.GetParamSyntax() + "TABLE_NAME", sTable.Trim());
                i_paramCollection.Add(this.GetParamSyntax() + "EMPCODE", sEmpNo.Trim());

                IDbCommand cmd = CreateParameters(i_paramCollection);
                cmd.Connection = GetConnection();
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = SQLCommand;
                cmd.Transaction = GetTransaction();

                dataAdapter = GetAdapter();
                dataAdapter.DeleteCommand = cmd;
                dataAdapter.DeleteCommand.ExecuteNonQuery();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Adds a USERID condition to the DeletePerTabFieldEmpNo filter. Table, field and employee
        /// are trimmed, but the user ID is passed unchanged.
        /// </summary>
        public virtual bool DeletePerTabFieldEmpNoAndUserID(string sTable, string sField, string sEmpNo, string UserID)
        {
            try
            {
                string SQLCommand = "DELETE FROM TABLE_REF WHERE TABLE_NAME=" + GetParamSyntax() +
                                   "TABLE_NAME AND FIELD=" + GetParamSyntax() +
                                   "FIELD AND EMP_NO=" + GetParamSyntax() +
                                   "EMPCODE AND USERID=" + GetParamSyntax() + "USERID";
                Dictionary<string, object> i_paramCollection = new Dictionary<string, object>();
                i_paramCollection.Add(this.GetParamSyntax() + "TABLE_NAME", sTable.Trim());
                i_paramCollection.Add(this.GetParamSyntax() + "FIELD", sField.Trim());
                i_paramCollection.Add(this.GetParamSyntax() + "EMPCODE", sEmpNo.Trim());
                i_paramCollection.Add(this.GetParamSyntax() + "USERID", UserID);

                IDbCommand cmd = CreateParameters(i_paramCollection);
                cmd.Connection = GetConnection();
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = SQLCommand;
                cmd.Transaction = GetTransaction();

                dataAdapter = GetAdapter();
                dataAdapter.DeleteCommand = cmd;
                dataAdapter.DeleteCommand.ExecuteNonQuery();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Changes only the MESSAGE column of the row with the given ID; both values go through
        /// parameters. Returns false on any failure.
        /// </summary>
        public virtual bool UpdateMessagePerID(object ID, object MESSAGE)
        {
            try
            {
                Dictionary<string, object> i_paramCollection = new Dictionary<string, object>();
                i_paramCollection.Add(this.GetParamSyntax() + "ID", ID);
                i_paramCollection.Add(this.GetParamSyntax() + "MESSAGE", MESSAGE);
                IDbCommand cmd = CreateParameters(i_paramCollection);
                cmd.Connection = GetConnection();
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = "UPDATE TABLE_REF SET MESSAGE = " + GetParamSyntax() + "MESSAGE WHERE ID=" + GetParamSyntax() + "ID;";
                cmd.Transaction = GetTransaction();

                dataAdapter = GetAdapter();
                dataAdapter.UpdateCommand = cmd;
                dataAdapter.UpdateCommand.ExecuteNonQuery();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }



        /// <summary>
        /// Loads each distinct EMP_NO once (GROUP BY with no aggregates) into Tables[0]. The result
        /// is true when Tables[0] holds any row, which includes rows left by earlier loads; Rewind
        /// then resets the cursor so MoveNext can walk the list.
        /// </summary>
        public virtual bool LoadAll()
        {
            bool status = false;
            string SQLCommand = "SELECT EMP_NO FROM TABLE_REF GROUP BY EMP_NO " ;
            IDbCommand cmd = GetCommand();
            cmd.Connection = GetConnection();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = SQLCommand;
            cmd.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                status = true;
            }
            this.Rewind();
            return status;
        }
        
        /// <summary>
        /// Lists each employee found in both TABLE_REF and EMPLOYEE with name, department and type,
        /// skipping blank employee numbers. XQUERY is inserted as raw SQL after the fixed WHERE
        /// conditions and before GROUP BY, so it must be empty or a complete fragment that starts
        /// with a connector such as AND.
        /// </summary>
        public virtual bool LoadAllByEmployees(string XQUERY)
        {
            bool status = false;

            string SQLCommand = "SELECT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,EMPLOYEE.DEPARTMENT_CODE,EMPLOYEE.EMP_TYPE FROM TABLE_REF,EMPLOYEE WHERE\r\n EMPLOYEE.EMP_NO = TABLE_REF.EMP_NO AND  EMPLOYEE.EMP_NO <> '' " + XQUERY + " GROUP BY EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,EMPLOYEE.DEPARTMENT_CODE,EMPLOYEE.EMP_TYPE ";
            IDbCommand cmd = GetCommand();
            cmd.Connection = GetConnection();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = SQLCommand;
            cmd.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                status = true;
            }
            this.Rewind();
            return status;
        }

        /// <summary>
        /// Works like the one-argument overload, but limits rows to the given PERIOD and CYCLE,
        /// bound as parameters, and also returns OCCUPATION_CODE. When customize_company equals one
        /// specific code, WORKGROUP and HIRED_DATE are added to both the select list and GROUP BY;
        /// the two lists must change together because every non-aggregated selected column has to
        /// appear in GROUP BY.
        /// </summary>
        public virtual bool LoadAllByEmployees(string XQUERY, string PERIOD, string CYCLE, string customize_company = "")
        {
            bool status = false;

            //adding extra fields here when custom company matches 
            string SQLCommand = "SELECT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,EMPLOYEE.DEPARTMENT_CODE,EMPLOYEE.EMP_TYPE,EMPLOYEE.OCCUPATION_CODE" + (customize_company == "LORREVEX" ? ",WORKGROUP,HIRED_DATE " : @"") +
 " FROM TABLE_REF,EMPLOYEE WHERE\r\n EMPLOYEE.EMP_NO = TABLE_REF.EMP_NO AND TABLE_REF.PERIOD=" + this.GetParamSyntax() + "PERIOD AND TABLE_REF.CYCLE=" + this.GetParamSyntax() + "CYCLE AND  EMPLOYEE.EMP_NO <> '' " + XQUERY +
 "\r\n GROUP BY EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,EMPLOYEE.DEPARTMENT_CODE,EMPLOYEE.EMP_TYPE,EMPLOYEE.OCCUPATION_CODE" + (customize_company == "LORREVEX" ? ",WORKGROUP,HIRED_DATE " : @"");
            Dictionary<string, object> i_paramCollection = new Dictionary<string, object>();
            i_paramCollection.Add(this.GetParamSyntax() + "PERIOD", PERIOD);
            i_paramCollection.Add(this.GetParamSyntax() + "CYCLE", CYCLE);
            IDbCommand cmd = CreateParameters(i_paramCollection);
            cmd.Connection = GetConnection();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = SQLCommand;
            cmd.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                status = true;
            }
            this.Rewind();
            return status;
        }

        /// <summary>
        /// Returns the distinct FIELD and TEMPTYPE pairs in TABLE_REF. By default only rows with
        /// TEMPTYPE 'ALLOWANCE' count; DontFilterAllowance rebuilds the query without that filter,
        /// which is why its period clause starts with WHERE instead of AND. An empty PERIOD drops
        /// both the period and cycle conditions even if CYCLE is set, and the parameters are
        /// attached either way.
        /// </summary>
        public virtual bool LoadFieldForAllowanceValidation(string PERIOD, string CYCLE, bool DontFilterAllowance = false)
        {
            bool status = false;

            string SQLCommand = "SELECT FIELD,TEMPTYPE " + " FROM TABLE_REF WHERE TEMPTYPE='ALLOWANCE'" + (PERIOD != string.Empty ? (" AND PERIOD=" + this.GetParamSyntax() + "PERIOD AND CYCLE=" + this.GetParamSyntax() + "CYCLE") : "") +
 "\r\n GROUP BY TABLE_REF.FIELD,TABLE_REF.TEMPTYPE";

            if (DontFilterAllowance)
            {
                SQLCommand = SQLCommand = "SELECT FIELD,TEMPTYPE " + " FROM TABLE_REF " + (PERIOD != string.Empty ? (" WHERE PERIOD=" + this.GetParamSyntax() + "PERIOD AND CYCLE=" + this.GetParamSyntax() + "CYCLE") : "") +
 "\r\n GROUP BY TABLE_REF.FIELD,TABLE_REF.TEMPTYPE";
            }

            Dictionary<string, object> i_paramCollection = new Dictionary<string, object>();
            i_paramCollection.Add(this.GetParamSyntax() + "PERIOD", PERIOD);
            i_paramCollection.Add(this.GetParamSyntax() + "CYCLE", CYCLE);
            IDbCommand cmd = CreateParameters(i_paramCollection);
            cmd.Connection = GetConnection();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = SQLCommand;
            cmd.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                status = true;
            }
            this.Rewind();
            return status;
        }




        /// <summary>
        /// Loads the rows with this ID. Unlike LoadAll it does not call Rewind, so currentRow is
        /// set to the first row but the enumerator keeps its old value; call Rewind before
        /// iterating with MoveNext. The other LoadByKey variants and the summation loads work the
        /// same way.
        /// </summary>
        public virtual bool LoadByKey(int ID)
        {
            bool status = false;
            Dictionary<string, object> i_paramCollection = new Dictionary<string, object>();
            i_paramCollection.Add(this.GetParamSyntax() + "ID", ID);
            IDbCommand cmd = CreateParameters(i_paramCollection);
            cmd.Connection = GetConnection();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "SELECT * FROM TABLE_REF WHERE ID=" + GetParamSyntax() + "ID ORDER BY EMP_NO;";
            cmd.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                status = true;
            }
            i_paramCollection.Clear();
            return status;
        }



        /// <summary>
        /// Builds per-employee totals for one EMP_NO from one of five query shapes. Three branches
        /// are chosen by Customize codes; they ignore PERIOD and CYCLE and exclude FIELD
        /// 'UNAUTHLATE/R'. Otherwise, when PERIOD and CYCLE are both non-empty, rows are limited to
        /// that period and cycle, else all of the employee's rows are used. A null Customize
        /// matches no code and falls through to the period test.
        /// </summary>
        public virtual bool LoadByKeySummation(string EMP_NO, string PERIOD, string CYCLE, bool BREAK_ALLOWANCE, string Customize = null)
        {
            bool status = false;

            string SQLCommand = string.Empty;

            if (Customize == "CHEERS")
            {
                // BREAK_ALLOWANCE adds ID to GROUP BY, which keeps rows with different IDs apart;
                // otherwise they merge and MAX(ID) labels the group. Example: two rows with the
                // same table, field, rate type and TEMPTYPE, IDs 7 and 9 and VALUE_EE 100 and 50
                // come back as one row with ID 9 and VALUE_EE 150, or as two rows when
                // BREAK_ALLOWANCE is true. RATE and CURR_CODE take the maximum, FREQUENCY the sum,
                // and COALESCE turns an all-null EXRATE into 0.
                if (BREAK_ALLOWANCE)
                    SQLCommand = "SELECT ID, TABLE_NAME, FIELD, SUM(VALUE_EE) AS VALUE_EE, SUM(VALUE_ER) AS VALUE_ER, EMP_NO, RATETYPE, TEMPTYPE, MAX(RATE) AS RATE, SUM(FREQUENCY) AS FREQUENCY, MAX(CURR_CODE) AS CURR_CODE, COALESCE(MAX(EXRATE),0) AS EXRATE" +
                                 " FROM TABLE_REF WHERE EMP_NO=" + this.GetParamSyntax() + "EMP_NO AND FIELD != 'UNAUTHLATE/R'" +
                                 "GROUP BY TABLE_NAME, FIELD, EMP_NO, RATETYPE, TempType, ID ";
                else
                    SQLCommand = "SELECT MAX(ID) AS ID, TABLE_NAME, FIELD, SUM(VALUE_EE) AS VALUE_EE, SUM(VALUE_ER) AS VALUE_ER, EMP_NO, RATETYPE, TEMPTYPE, MAX(RATE) AS RATE, SUM(FREQUENCY) AS FREQUENCY, MAX(CURR_CODE) AS CURR_CODE, COALESCE(MAX(EXRATE),0) AS EXRATE" +
                                 " FROM TABLE_REF WHERE EMP_NO=" + this.GetParamSyntax() + "EMP_NO AND FIELD != 'UNAUTHLATE/R'" +
                                 "GROUP BY TABLE_NAME, FIELD, EMP_NO, RATETYPE, TempType ";
            }
            else if (Customize == "DARWINBOX")
            {
                // This branch has no BREAK_ALLOWANCE split and returns no ID column; it groups by
                // DOCNAME as well, so rows with different document names stay separate.
                SQLCommand = "SELECT TABLE_NAME,RTRIM(DOCNAME)DOCNAME, FIELD, SUM(VALUE_EE) AS VALUE_EE, SUM(VALUE_ER) AS VALUE_ER, EMP_NO, RATETYPE, TEMPTYPE, MAX(RATE) AS RATE, SUM(FREQUENCY) AS FREQUENCY, MAX(CURR_CODE) AS CURR_CODE, COALESCE(MAX(EXRATE),0) AS EXRATE" +
                             " FROM TABLE_REF WHERE EMP_NO=" + this.GetParamSyntax() + "EMP_NO AND FIELD != 'UNAUTHLATE/R'" +
                             "GROUP BY TABLE_NAME, FIELD, EMP_NO, RATETYPE, TempType,DOCNAME ";
            }
            else if (Customize == "NIPPON" || Customize == "OTALLW")
            {
                // Adds TCMAP, ActFrom, LC and AO to both the select list and GROUP BY, so rows
                // that differ in any of them are not summed together.
                if (BREAK_ALLOWANCE)
                    SQLCommand = "SELECT ID, TABLE_NAME, FIELD, SUM(VALUE_EE) AS VALUE_EE, SUM(VALUE_ER) AS VALUE_ER, EMP_NO, RATETYPE, TEMPTYPE, MAX(RATE) AS RATE, SUM(FREQUENCY) AS FREQUENCY, MAX(CURR_CODE) AS CURR_CODE, COALESCE(MAX(EXRATE),0) AS EXRATE,TCMAP,ActFrom,LC,AO" +
                                 " FROM TABLE_REF WHERE EMP_NO=" + this.GetParamSyntax() + "EMP_NO AND FIELD != 'UNAUTHLATE/R'" +
                                 "GROUP BY TABLE_NAME, FIELD, EMP_NO, RATETYPE, TempType, ID,TCMAP,ActFrom,LC,AO ";
                else
                    SQLCommand = "SELECT MAX(ID) AS ID, TABLE_NAME, FIELD, SUM(VALUE_EE) AS VALUE_EE, SUM(VALUE_ER) AS VALUE_ER, EMP_NO, RATETYPE, TEMPTYPE, MAX(RATE) AS RATE, SUM(FREQUENCY) AS FREQUENCY, MAX(CURR_CODE) AS CURR_CODE, COALESCE(MAX(EXRATE),0) AS EXRATE,TCMAP,ActFrom,LC,AO" +
                                 " FROM TABLE_REF WHERE EMP_NO=" + this.GetParamSyntax() + "EMP_NO AND FIELD != 'UNAUTHLATE/R'" +
                                 "GROUP BY TABLE_NAME, FIELD, EMP_NO, RATETYPE, TempType,TCMAP,ActFrom,LC,AO ";
            }
            else if (PERIOD != string.Empty && CYCLE != string.Empty)
            {
                // Used only when both PERIOD and CYCLE are non-empty; if either one is empty, the
                // call goes to the unfiltered branch below. DOCNAME and MESSAGE are grouped, so
                // rows with different messages are totalled separately.
                if (BREAK_ALLOWANCE)
                    SQLCommand = "SELECT ID, RTRIM(DOCNAME)DOCNAME, TABLE_NAME, FIELD, SUM(VALUE_EE) AS VALUE_EE, SUM(VALUE_ER) AS VALUE_ER, EMP_NO, RATETYPE, TEMPTYPE, MAX(RATE) AS RATE, SUM(FREQUENCY) AS FREQUENCY, MAX(CURR_CODE) AS CURR_CODE, COALESCE(MAX(EXRATE),0) AS EXRATE, MESSAGE" +
                                 " FROM TABLE_REF WHERE EMP_NO=" + this.GetParamSyntax() + "EMP_NO"
                                 + " AND PERIOD=" + this.GetParamSyntax() + "PERIOD"
                                 + " AND CYCLE=" + this.GetParamSyntax() + "CYCLE"
                                 + " GROUP BY TABLE_NAME, FIELD, EMP_NO, RATETYPE, TempType, ID,DOCNAME,MESSAGE ";
                else
                    SQLCommand = "SELECT MAX(ID) AS ID, RTRIM(DOCNAME)DOCNAME, TABLE_NAME, FIELD, SUM(VALUE_EE) AS VALUE_EE, SUM(VALUE_ER) AS VALUE_ER, EMP_NO, RATETYPE, TEMPTYPE, MAX(RATE) AS RATE, SUM(FREQUENCY) AS FREQUENCY, MAX(CURR_CODE) AS CURR_CODE, COALESCE(MAX(EXRATE),0) AS EXRATE, MESSAGE" +
                                 " FROM TABLE_REF WHERE EMP_NO=" + this.GetParamSyntax() + "EMP_NO"
                                 + " AND PERIOD=" + this.GetParamSyntax() + "PERIOD"
                                 + " AND CYCLE=" + this.GetParamSyntax() + "CYCLE"
                                 + " GROUP BY TABLE_NAME, FIELD, EMP_NO, RATETYPE, TempType,DOCNAME,MESSAGE ";
            }
            else
            {
                // Covers every row of the employee, including the 'UNAUTHLATE/R' rows that the
                // customization branches leave out.
                if (BREAK_ALLOWANCE)
                    SQLCommand = "SELECT ID, RTRIM(DOCNAME)DOCNAME, TABLE_NAME, FIELD, SUM(VALUE_EE) AS VALUE_EE, SUM(VALUE_ER) AS VALUE_ER, EMP_NO, RATETYPE, TEMPTYPE, MAX(RATE) AS RATE, SUM(FREQUENCY) AS FREQUENCY, MAX(CURR_CODE) AS CURR_CODE, COALESCE(MAX(EXRATE),0) AS EXRATE, MESSAGE" +
                                 " FROM TABLE_REF WHERE EMP_NO=" + this.GetParamSyntax() + "EMP_NO"
                                 + " GROUP BY TABLE_NAME, FIELD, EMP_NO, RATETYPE, TempType, ID,DOCNAME,MESSAGE ";
                else
                    SQLCommand = "SELECT MAX(ID) AS ID, RTRIM(DOCNAME)DOCNAME, TABLE_NAME, FIELD, SUM(VALUE_EE) AS VALUE_EE, SUM(VALUE_ER) AS VALUE_ER, EMP_NO, RATETYPE, TEMPTYPE, MAX(RATE) AS RATE, SUM(FREQUENCY) AS FREQUENCY, MAX(CURR_CODE) AS CURR_CODE, COALESCE(MAX(EXRATE),0) AS EXRATE, MESSAGE" +
                                 " FROM TABLE_REF WHERE EMP_NO=" + this.GetParamSyntax() + "EMP_NO"
                                 + " GROUP BY TABLE_NAME, FIELD, EMP_NO, RATETYPE, TempType,DOCNAME,MESSAGE ";
            }


            // PERIOD and CYCLE are added even when the chosen SQL does not reference them.
            Dictionary<string, object> i_paramCollection = new Dictionary<string, object>();
            i_paramCollection.Add(this.GetParamSyntax() + "EMP_NO", EMP_NO);
            i_paramCollection.Add(this.GetParamSyntax() + "PERIOD", PERIOD);
            i_paramCollection.Add(this.GetParamSyntax() + "CYCLE", CYCLE);

            IDbCommand cmd = CreateParameters(i_paramCollection);
            cmd.Connection = GetConnection();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = SQLCommand;
            cmd.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;

            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                status = true;
            }

            i_paramCollection.Clear();
            return status;
        }

        /// <summary>
        /// Counterpart of LoadByKeySummation for FIELD 'UNAUTHLATE/R' only. TRANS_DATE is in GROUP
        /// BY, so totals are kept per transaction date: three rows of VALUE_EE 10, two on one date
        /// and one on another, return 20 and 10. BREAK_ALLOWANCE again adds ID to the grouping.
        /// </summary>
        public virtual bool LoadByKeySummationByTransDate(string EMP_NO,  bool BREAK_ALLOWANCE)
        {
            bool status = false;

            string SQLCommand = string.Empty;

            if (BREAK_ALLOWANCE)
                SQLCommand = "SELECT ID, TABLE_NAME, FIELD, SUM(VALUE_EE) AS VALUE_EE, SUM(VALUE_ER) AS VALUE_ER, EMP_NO, RATETYPE, TEMPTYPE, MAX(RATE) AS RATE, SUM(FREQUENCY) AS FREQUENCY, MAX(CURR_CODE) AS CURR_CODE, COALESCE(MAX(EXRATE),0) AS EXRATE, TRANS_DATE" +
                             " FROM TABLE_REF WHERE EMP_NO=" + this.GetParamSyntax() + "EMP_NO " + " AND FIELD = 'UNAUTHLATE/R'"
                             + " GROUP BY TABLE_NAME, FIELD, EMP_NO, RATETYPE, TempType, ID,TRANS_DATE ";
            else
                SQLCommand = "SELECT MAX(ID) AS ID, TABLE_NAME, FIELD, SUM(VALUE_EE) AS VALUE_EE, SUM(VALUE_ER) AS VALUE_ER, EMP_NO, RATETYPE, TEMPTYPE, MAX(RATE) AS RATE, SUM(FREQUENCY) AS FREQUENCY, MAX(CURR_CODE) AS CURR_CODE, COALESCE(MAX(EXRATE),0) AS EXRATE, TRANS_DATE" +
                             " FROM TABLE_REF WHERE EMP_NO=" + this.GetParamSyntax() + "EMP_NO " + " AND FIELD = 'UNAUTHLATE/R'"
                             + " GROUP BY TABLE_NAME, FIELD, EMP_NO, RATETYPE, TempType,TRANS_DATE ";


            Dictionary<string, object> i_paramCollection = new Dictionary<string, object>();
            i_paramCollection.Add(this.GetParamSyntax() + "EMP_NO", EMP_NO);
           

            IDbCommand cmd = CreateParameters(i_paramCollection);
            cmd.Connection = GetConnection();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = SQLCommand;
            cmd.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;

            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                status = true;
            }

            i_paramCollection.Clear();
            return status;
        }


        /// <summary>
        /// Returns one employee's rows for the two OTALLW field codes. They are grouped by ID plus
        /// TCMAP, ActFrom, LC and AO, so rows with different IDs are never merged into one sum.
        /// </summary>
        public virtual bool LoadOTAllowance(string EMP_NO)
        {
            bool status = false;

            string SQLCommand = string.Empty;

            SQLCommand = "SELECT ID, TABLE_NAME, FIELD, SUM(VALUE_EE) AS VALUE_EE, SUM(VALUE_ER) AS VALUE_ER, EMP_NO, RATETYPE, TEMPTYPE, MAX(RATE) AS RATE, SUM(FREQUENCY) AS FREQUENCY, MAX(CURR_CODE) AS CURR_CODE, COALESCE(MAX(EXRATE), 0) AS EXRATE, TCMAP, ActFrom, LC, AO " +
                         " FROM TABLE_REF WHERE EMP_NO=" + this.GetParamSyntax() + "EMP_NO AND FIELD IN ('OTALLW','OTALLW_L') " +
                         " GROUP BY TABLE_NAME, FIELD, EMP_NO, RATETYPE, TempType, ID,TCMAP,ActFrom,LC,AO ";

            Dictionary<string, object> i_paramCollection = new Dictionary<string, object>();
            i_paramCollection.Add(this.GetParamSyntax() + "EMP_NO", EMP_NO);


            IDbCommand cmd = CreateParameters(i_paramCollection);
            cmd.Connection = GetConnection();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = SQLCommand;
            cmd.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;

            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                status = true;
            }

            i_paramCollection.Clear();
            return status;
        }


        /// <summary>
        /// Loads every column of every row for one employee. Because all of these rows share
        /// EMP_NO, the ORDER BY leaves their relative order unspecified.
        /// </summary>
        public virtual bool LoadByKey(string EMP_NO)
        {
            bool status = false;
            Dictionary<string, object> i_paramCollection = new Dictionary<string, object>();
            i_paramCollection.Add(this.GetParamSyntax() + "EMP_NO", EMP_NO);
            IDbCommand cmd = CreateParameters(i_paramCollection);
            cmd.Connection = GetConnection();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "SELECT * FROM TABLE_REF WHERE EMP_NO=" + GetParamSyntax() + "EMP_NO ORDER BY EMP_NO;";
            cmd.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                status = true;
            }
            i_paramCollection.Clear();
            return status;
        }

        /// <summary>
        /// Loads the rows that match employee, table and field exactly; unlike the delete helpers,
        /// these values are not trimmed.
        /// </summary>
        public virtual bool LoadByKey(string EMP_NO, string TABLE_NAME, string FIELD)
        {
            bool status = false;
            Dictionary<string, object> i_paramCollection = new Dictionary<string, object>();
            i_paramCollection.Add(this.GetParamSyntax() + "EMP_NO", EMP_NO);
            i_paramCollection.Add(this.GetParamSyntax() + "TABLE_NAME", TABLE_NAME);
            i_paramCollection.Add(this.GetParamSyntax() + "FIELD", FIELD);

            IDbCommand cmd = CreateParameters(i_paramCollection);
            cmd.Connection = GetConnection();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "SELECT * FROM TABLE_REF WHERE EMP_NO=" + GetParamSyntax() + "EMP_NO AND TABLE_NAME=" + GetParamSyntax() + "TABLE_NAME AND FIELD = " + GetParamSyntax() + "FIELD ORDER BY EMP_NO;";
            cmd.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                status = true;
            }
            i_paramCollection.Clear();
            return status;
        }

        /// <summary>
        /// Lists each distinct employee number in ascending order. The empty dictionary is used
        /// only to obtain a command from CreateParameters.
        /// </summary>
        public virtual bool LoadEmployees()
        {
            bool status = false;
            Dictionary<string, object> i_paramCollection = new Dictionary<string, object>();
            IDbCommand cmd = CreateParameters(i_paramCollection);
            cmd.Connection = GetConnection();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "SELECT EMP_NO FROM TABLE_REF GROUP BY EMP_NO ORDER BY EMP_NO;";
            cmd.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                status = true;
            }
            i_paramCollection.Clear();
            return status;
        }

        /// <summary>
        /// Finds employee numbers in TABLE_REF that have no EMPLOYEE row: the LEFT JOIN yields NULL
        /// employee columns for those rows, and the IS NULL test keeps only them.
        /// </summary>
        public virtual bool LoadNonExistentEmployees()
        {
            bool status = false;
            IDbCommand cmd = GetCommand();
            cmd.Connection = GetConnection();
            cmd.CommandType = CommandType.Text;

            //getting TABLE_REF records whose EMP_NO is not there in EMPLOYEE table
            cmd.CommandText = @"SELECT DISTINCT R.EMP_NO FROM TABLE_REF R LEFT JOIN EMPLOYEE E ON R.EMP_NO = E.EMP_NO WHERE E.EMP_NO IS NULL";
            cmd.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                status = true;
            }
            // Clears the instance-wide param dictionary, not a local one, so the keys registered
            // by the constructor are gone afterwards. The setters and InitializeParam put them
            // back, because assigning through a Dictionary indexer creates a missing key.
            this.param.Clear();
            return status;
        }

        /// <summary>
        /// Finds TABLE_REF employees whose termination date and last payment date are both set,
        /// meaning they differ from the placeholder value in the query, and are both earlier than
        /// START_DATE. START_DATE is sent as a yyyy-MM-dd string, which leaves the conversion to
        /// the database. An empty UserID skips the USERID filter; a null one makes Trim throw
        /// before the query runs, and that exception is not caught.
        /// </summary>
        public virtual bool LoadNonActiveEmployees(DateTime START_DATE, string UserID)
        {
            bool status = false;
            Dictionary<string, object> i_paramCollection = new Dictionary<string, object>();
            i_paramCollection.Add(this.GetParamSyntax() + "START_DATE", START_DATE.ToString("yyyy-MM-dd"));
            i_paramCollection.Add(this.GetParamSyntax() + "USERID", UserID.Trim());

            IDbCommand cmd = CreateParameters(i_paramCollection);
            cmd.Connection = GetConnection();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = @"SELECT DISTINCT EMP_NO FROM TABLE_REF WHERE EMP_NO IN (SELECT EMP_NO FROM EMPLOYEE WHERE TERMINATION_DATE < " + this.GetParamSyntax() + "START_DATE AND TERMINATION_DATE <> '1900-01-01' AND (LAST_PAYMENT_DATE < " + this.GetParamSyntax() + @"START_DATE AND LAST_PAYMENT_DATE <> '1900-01-01')) " + (UserID != "" ? " AND USERID =" + this.GetParamSyntax() + "USERID" : "");
            cmd.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                status = true;
            }
            i_paramCollection.Clear();
            return status;
        }

        /// <summary>
        /// Counts distinct employee numbers into one EMPCOUNT column. An aggregate without GROUP BY
        /// always yields one row, so the result is true even for an empty table, with EMPCOUNT 0.
        /// No property exposes EMPCOUNT, so read it through GetDataSet.
        /// </summary>
        public virtual bool GetEmpCoutInTableRef()
        {
            bool status = false;
            string SQLCommand = "SELECT COUNT(DISTINCT(EMP_NO))EMPCOUNT FROM TABLE_REF";
            IDbCommand cmd = GetCommand();
            cmd.Connection = GetConnection();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = SQLCommand;
            cmd.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                status = true;
            }
            this.Rewind();
            return status;
        }

        /// <summary>
        /// Counts distinct employees that also exist in EMPLOYEE with a non-blank number. Query is
        /// appended as raw SQL at the end of the WHERE clause, so it must begin with a connector
        /// such as AND.
        /// </summary>
        public virtual bool GetEmpCoutInTableRefWithQuery(string Query)
        {
            bool status = false;
            string SQLCommand = "SELECT COUNT(DISTINCT(EMPLOYEE.EMP_NO))EMPCOUNT FROM TABLE_REF,EMPLOYEE WHERE EMPLOYEE.EMP_NO = TABLE_REF.EMP_NO AND EMPLOYEE.EMP_NO <> '' " + Query;
            IDbCommand cmd = GetCommand();
            cmd.Connection = GetConnection();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = SQLCommand;
            cmd.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                status = true;
            }
            this.Rewind();
            return status;
        }

        /// <summary>
        /// Same count limited to one USERID, which is bound as a parameter.
        /// </summary>
        public virtual bool GetEmpCoutInTableRefByUserID(string UserID)
        {
            bool status = false;
            string SQLCommand = "SELECT COUNT(DISTINCT(EMP_NO))EMPCOUNT FROM TABLE_REF WHERE USERID=" + this.GetParamSyntax() + "USERID";
            Dictionary<string, object> i_paramCollection = new Dictionary<string, object>();
            i_paramCollection.Add(this.GetParamSyntax() + "USERID", UserID);
            IDbCommand cmd = CreateParameters(i_paramCollection);
            cmd.Connection = GetConnection();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = SQLCommand;
            cmd.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                status = true;
            }
            this.Rewind();
            return status;
        }

        /// <summary>
        /// For each FIELD, returns PAYCODE, TOTALAMOUNT as the sum of VALUE_EE only (VALUE_ER is
        /// not included) and TOTALFREQUENCY. Example: two rows of one field with VALUE_EE 100 and
        /// 250 and FREQUENCY 1 and 2 give TOTALAMOUNT 350 and TOTALFREQUENCY 3.
        /// </summary>
        public virtual bool GetCheckSum()
        {
            bool status = false;
            string SQLCommand = "SELECT FIELD AS PAYCODE, SUM(VALUE_EE) AS TOTALAMOUNT,SUM(FREQUENCY)AS TOTALFREQUENCY \r\n FROM TABLE_REF \r\n GROUP BY FIELD ";
            IDbCommand cmd = GetCommand();
            cmd.Connection = GetConnection();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = SQLCommand;
            cmd.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                status = true;
            }
            this.Rewind();
            return status;
        }

        /// <summary>
        /// Same totals, but the join with EMPLOYEE drops rows whose EMP_NO is blank or has no
        /// employee record. Query is placed at the end of WHERE, before GROUP BY.
        /// </summary>
        public virtual bool GetCheckSumByQuery(string Query)
        {
            bool status = false;
            string SQLCommand = "SELECT FIELD AS PAYCODE, SUM(VALUE_EE) AS TOTALAMOUNT,SUM(FREQUENCY)AS TOTALFREQUENCY \r\n FROM TABLE_REF,EMPLOYEE  WHERE EMPLOYEE.EMP_NO = TABLE_REF.EMP_NO AND EMPLOYEE.EMP_NO <> '' " + Query + "\r\n GROUP BY FIELD ";
            IDbCommand cmd = GetCommand();
            cmd.Connection = GetConnection();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = SQLCommand;
            cmd.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                status = true;
            }
            this.Rewind();
            return status;
        }

        /// <summary>
        /// Per-field totals limited to one USERID.
        /// </summary>
        public virtual bool GetCheckSumByUserID(string UserID)
        {
            bool status = false;
            string SQLCommand = "SELECT FIELD AS PAYCODE, SUM(VALUE_EE) AS TOTALAMOUNT,SUM(FREQUENCY)AS TOTALFREQUENCY \r\n FROM TABLE_REF WHERE USERID=" + this.GetParamSyntax() + "USERID\r\n GROUP BY FIELD ";
            Dictionary<string, object> i_paramCollection = new Dictionary<string, object>();
            i_paramCollection.Add(this.GetParamSyntax() + "USERID", UserID);
            IDbCommand cmd = CreateParameters(i_paramCollection);
            cmd.Connection = GetConnection();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = SQLCommand;
            cmd.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                status = true;
            }
            this.Rewind();
            return status;
        }

        /// <summary>
        /// PERIOD and CYCLE are in GROUP BY so that they can be selected; because WHERE pins each
        /// of them to one value, there is still one row per field.
        /// </summary>
        public virtual bool GetCheckSumByUserIDAndPeriodCycle(string UserID, string Period, string Cycle)
        {
            bool status = false;
            string SQLCommand = "SELECT FIELD AS PAYCODE, SUM(VALUE_EE) AS TOTALAMOUNT,SUM(FREQUENCY)AS TOTALFREQUENCY,PERIOD,CYCLE \r\n FROM TABLE_REF WHERE USERID=" + this.GetParamSyntax() + "USERID AND PERIOD = " + this.GetParamSyntax() + "PERIOD and Cycle = " + this.GetParamSyntax() + "CYCLE\r\n GROUP BY FIELD,PERIOD,CYCLE ";
            Dictionary<string, object> i_paramCollection = new Dictionary<string, object>();
            i_paramCollection.Add(this.GetParamSyntax() + "USERID", UserID);
            i_paramCollection.Add(this.GetParamSyntax() + "PERIOD", Period);
            i_paramCollection.Add(this.GetParamSyntax() + "CYCLE", Cycle);
            IDbCommand cmd = CreateParameters(i_paramCollection);
            cmd.Connection = GetConnection();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = SQLCommand;
            cmd.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                status = true;
            }
            this.Rewind();
            return status;
        }

        /// <summary>
        /// Distinct employee count limited to one user, period and cycle.
        /// </summary>
        public virtual bool GetEmpCoutInTableRefByUserIDAndPeriodCycle(string UserID, string Period, string Cycle)
        {
            bool status = false;
            string SQLCommand = "SELECT COUNT(DISTINCT(EMP_NO))EMPCOUNT FROM TABLE_REF WHERE USERID=" + this.GetParamSyntax() + "USERID AND PERIOD = " + this.GetParamSyntax() + "PERIOD AND CYCLE = " + this.GetParamSyntax() + "CYCLE";
            Dictionary<string, object> i_paramCollection = new Dictionary<string, object>();
            i_paramCollection.Add(this.GetParamSyntax() + "USERID", UserID);
            i_paramCollection.Add(this.GetParamSyntax() + "PERIOD", Period);
            i_paramCollection.Add(this.GetParamSyntax() + "CYCLE", Cycle);
            IDbCommand cmd = CreateParameters(i_paramCollection);
            cmd.Connection = GetConnection();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = SQLCommand;
            cmd.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                status = true;
            }
            this.Rewind();
            return status;
        }
        
        /// <summary>
        /// Row-level listing behind the checksum totals: one output row per TABLE_REF row, with
        /// VALUE_EE renamed AMOUNT and trailing spaces removed from DOCNAME by RTRIM.
        /// </summary>
        public virtual bool GetCheckSumDetails()
        {
            bool status = false;
            string SQLCommand = "SELECT EMP_NO, FIELD AS PAYCODE, VALUE_EE AS AMOUNT, FREQUENCY,RTRIM(DOCNAME)DOCNAME, PERIOD,CYCLE FROM TABLE_REF ";
            IDbCommand cmd = GetCommand();
            cmd.Connection = GetConnection();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = SQLCommand;
            cmd.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                status = true;
            }
            this.Rewind();
            return status;
        }

        /// <summary>
        /// Row-level listing limited to one USERID.
        /// </summary>
        public virtual bool GetCheckSumDetailsByUserID(string UserID)
        {
            bool status = false;
            string SQLCommand = "SELECT EMP_NO, FIELD AS PAYCODE, VALUE_EE AS AMOUNT, FREQUENCY,RTRIM(DOCNAME)DOCNAME, PERIOD,CYCLE FROM TABLE_REF WHERE USERID=" + this.GetParamSyntax() + "USERID";
            Dictionary<string, object> i_paramCollection = new Dictionary<string, object>();
            i_paramCollection.Add(this.GetParamSyntax() + "USERID", UserID);
            IDbCommand cmd = CreateParameters(i_paramCollection);
            cmd.Connection = GetConnection();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = SQLCommand;
            cmd.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                status = true;
            }
            this.Rewind();
            return status;
        }
        /// <summary>
        /// Row-level listing limited to one user, period and cycle.
        /// </summary>
        public virtual bool GetCheckSumDetailsByUserIDAndPeriodAndCycle(string UserID, string Period, string Cycle)
        {
            bool status = false;
            string SQLCommand = "SELECT EMP_NO, FIELD AS PAYCODE, VALUE_EE AS AMOUNT, FREQUENCY,RTRIM(DOCNAME)DOCNAME, PERIOD,CYCLE FROM TABLE_REF \r\n WHERE USERID=" + this.GetParamSyntax() + "USERID AND PERIOD=" + this.GetParamSyntax() + "PERIOD AND CYCLE=" + this.GetParamSyntax() + "CYCLE";
            Dictionary<string, object> i_paramCollection = new Dictionary<string, object>();
            i_paramCollection.Add(this.GetParamSyntax() + "USERID", UserID);
            i_paramCollection.Add(this.GetParamSyntax() + "PERIOD", Period);
            i_paramCollection.Add(this.GetParamSyntax() + "CYCLE", Cycle);
            IDbCommand cmd = CreateParameters(i_paramCollection);
            cmd.Connection = GetConnection();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = SQLCommand;
            cmd.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                status = true;
            }
            this.Rewind();
            return status;
        }

        /// <summary>
        /// Used to save property values as a data record in DataBase
        /// </summary> 
        public virtual void Save(int iSelection)
        {
            // Scans all rows, including ones marked Deleted, to learn which of insert, update and
            // delete are needed, and builds only those commands; DataAdapter.Update throws when a
            // changed row has no matching command. iSelection is passed to CreateDeleteCommand: 1
            // deletes every TABLE_REF row, and any other value deletes by the ID held in param.
            bool isInsert = false, isUpdate = false, isDelete = false;
            try
            {
                // Tables[0] throws when nothing has been loaded or added yet; the catch below
                // rewraps that error too.
                if (dataSet.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow row in dataSet.Tables[0].Rows)
                    {
                        switch (row.RowState)
                        {
                            case DataRowState.Added: isInsert = true; break;
                            case DataRowState.Modified: isUpdate = true; break;
                            case DataRowState.Deleted: isDelete = true; break;
                        }
                    }
                }
                // A fresh adapter has no commands, so Update can use only the ones set below.
                dataAdapter = GetAdapter();
                if (isInsert)
                {
                    // Parameter values are taken from param, which the property setters fill;
                    // connection and transaction are attached here because the builder does not
                    // set them.
                    dataAdapter.InsertCommand = this.CreateInsertCommand(param);
                    dataAdapter.InsertCommand.Connection = GetConnection();
                    dataAdapter.InsertCommand.Transaction = GetTransaction();
                }
                if (isUpdate)
                {
                    dataAdapter.UpdateCommand = this.CreateUpdateCommand(param);

                    dataAdapter.UpdateCommand.Connection = GetConnection();
                    dataAdapter.UpdateCommand.Transaction = GetTransaction();
                }
                if (isDelete)
                {
                    // iSelection matters only when at least one row is Deleted.
                    dataAdapter.DeleteCommand = this.CreateDeleteCommand(param, iSelection);
                    dataAdapter.DeleteCommand.Connection = GetConnection();
                    dataAdapter.DeleteCommand.Transaction = GetTransaction();
                }
                // Update(DataSet) works on the same default table that Fill created, runs the
                // command that matches each changed row's state and then accepts the changes, so
                // the saved rows become Unchanged.
                dataAdapter.Update(dataSet);
                // Runs only after Update succeeds; if Update throws, param keeps the values that
                // were being saved.
                InitializeParam();
            }
            catch (Exception ex)
            {
                // Rethrows as a plain Exception whose text carries only the original message; the
                // original exception and its stack trace are not attached.
                throw new Exception("Error found with details: \n\t" + ex.Message);
            }
        }

        /// <summary>
        /// Prefers the connection given to the constructor and otherwise falls back to
        /// ActiveConnection from the base class.
        /// </summary>
        public IDbConnection GetConnection()
        {
            if (connection != null) return connection;
            else
                return ActiveConnection;
        }

        /// <summary>
        /// Returns the transaction supplied to the constructor, or null when the parameterless
        /// constructor was used.
        /// </summary>
        public IDbTransaction GetTransaction()
        {
            return transaction;
        }

        /// <summary>
        /// This function will remove the current row from DataSet
        /// </summary>
        public virtual void DeleteCurrentRow()
        {
            // DataRow.Delete removes an Added row from the table at once, but only marks a loaded
            // row as Deleted, which Save then sends as a DELETE; either way currentRow still
            // refers to the same row object.
            if (currentRow != null)
            {
                currentRow.Delete();
            }
        }

        /// <summary>
        /// Returns current data record Datarow state
        /// </summary> 
        public DataRowState RowState()
        {
            // Needs a table in the DataSet, since Tables[0] throws when none exists; with no
            // current row it reports Detached.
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
        /// Counts Tables[0].DefaultView, whose default filter shows current rows, so rows marked
        /// Deleted are left out while Added rows count. Returns 0 when nothing has been loaded.
        /// </summary>
        public int RowCount
        {
            get
            {
                int rowCount = 0;
                if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
                {
                    rowCount = dataSet.Tables[0].DefaultView.Count;
                }
                return rowCount;
            }
        }

        /// <summary>
        /// This function is used to get the sequential position of the data 
        /// record in an iteration, since  LoadAll() to the first data record in the DataSet.
        /// The current data record will point to the firstdata record in the DataSet,
        /// and accessing data record properties will return the first data retrieved values.
        /// </summary>
        public void Rewind()
        {
            // Resets the cursor to the first row of DefaultView. With no rows, currentRow and
            // enumerator both stay null, so getters return defaults and MoveNext returns false.
            // Tables[0] throws if no table exists yet.
            currentRow = null;
            enumerator = null;
            if (dataSet.Tables[0] != null)
            {
                if (dataSet.Tables[0].DefaultView.Count > 0)
                {
                    enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
                    // A new enumerator sits before the first item; this MoveNext puts it on row
                    // one, so the next call to the public MoveNext advances to the second row.
                    enumerator.MoveNext();
                    // DefaultView yields DataRowView wrappers; Row is the underlying DataRow that
                    // the properties index.
                    DataRowView curView = enumerator.Current as DataRowView;
                    currentRow = curView.Row;
                }
            }
        }

        /// <summary>
        /// This function is used to move to next data record in an iteration, since  LoadAll() 
        /// It returns false if it was last data record in the data set
        /// as well as the current data record points to.
        /// </summary>
        public bool MoveNext()
        {
            // Advances to the next DefaultView row. At the end it returns false and leaves
            // currentRow on the last row.
            bool result = false;
            if (enumerator != null && enumerator.MoveNext())
            {
                DataRowView curView = enumerator.Current as DataRowView;
                currentRow = curView.Row;
                result = true;
            }
            return result;
        }

        /// <summary>
        /// This function is clear the data from dataset and return bool value
        /// as ispection for data is cleared dataset whether data is cleared or not
        /// </summary>
        public bool ClearDataSet()
        {
            // DataSet.Clear removes the rows of every table but keeps the tables and their
            // columns, so later Fill calls still write into the same Tables[0]. Returns false when
            // no table exists yet. currentRow and enumerator are not reset; call Rewind or a load
            // before reading properties again.
            bool result = false;
            dataSet.Clear();
            if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
                result = true;
            return result;
        }

        /// <summary>
        /// Get dataset as a property of class
        /// </summary>
        public DataSet GetDataSet
        {
            // Returns the DataSet this object fills, not a copy, so changes the caller makes to it
            // affect Save, RowCount and the cursor.
            get
            {
                return dataSet;
            }
        }
        #endregion Public Members

        #region Protected Members

        /// <summary>
        /// Builds the INSERT for Save. Only the twelve listed columns are written, so ID, RATETYPE
        /// and TRANS_DATE are not stored by this statement even though param holds values for them.
        /// </summary>
        protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
        {
            IDbCommand cmd = this.CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "INSERT INTO TABLE_REF(USERID, TABLE_NAME, FIELD, EMP_NO, RATE, FREQUENCY, EXRATE, CURR_CODE, FAMOUNT, VALUE_EE, VALUE_ER, MESSAGE)" +
                            " VALUES (" + GetParamSyntax() + "USERID, " + GetParamSyntax() + "TABLE_NAME, " + GetParamSyntax() + "FIELD, " + GetParamSyntax() + "EMP_NO, " + GetParamSyntax() + "RATE, " + GetParamSyntax() + "FREQUENCY, " + GetParamSyntax() + "EXRATE, " + GetParamSyntax() + "CURR_CODE, " + GetParamSyntax() + "FAMOUNT, " + GetParamSyntax() + "VALUE_EE, " + GetParamSyntax() + "VALUE_ER, " + GetParamSyntax() + "MESSAGE);";

            return cmd;
        }

        /// <summary>
        /// Overwrites the same twelve columns of the row whose ID equals the ID in param. The ID
        /// setter changes only param, so it must name the target row before Save; if the UPDATE
        /// affects no row, DataAdapter.Update raises a concurrency exception, which Save rewraps.
        /// </summary>
        protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
        {
            IDbCommand cmd = this.CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "UPDATE TABLE_REF" +
                          " SET USERID=" + GetParamSyntax() + "USERID," +
                          " TABLE_NAME=" + GetParamSyntax() + "TABLE_NAME," +
                          " FIELD=" + GetParamSyntax() + "FIELD," +
                          " EMP_NO=" + GetParamSyntax() + "EMP_NO," +
                          " RATE=" + GetParamSyntax() + "RATE," +
                          " FREQUENCY=" + GetParamSyntax() + "FREQUENCY," +
                          " EXRATE=" + GetParamSyntax() + "EXRATE," +
                          " CURR_CODE=" + GetParamSyntax() + "CURR_CODE," +
                          " FAMOUNT=" + GetParamSyntax() + "FAMOUNT," +
                          " VALUE_EE=" + GetParamSyntax() + "VALUE_EE," +
                          " VALUE_ER=" + GetParamSyntax() + "VALUE_ER," +
                          " MESSAGE=" + GetParamSyntax() + "MESSAGE" +
                          " WHERE ID=" + GetParamSyntax() + "ID;";
            return cmd;
        }

        /// <summary>
        /// iSelection 1 produces a DELETE with no WHERE clause, which removes every TABLE_REF row;
        /// DataAdapter.Update runs the delete command once for each Deleted row.
        /// </summary>
        protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param, int iSelection)
        {
            IDbCommand cmd = this.CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            if (iSelection == 1)
                cmd.CommandText = @"DELETE FROM TABLE_REF;";
            else
                cmd.CommandText = "DELETE FROM TABLE_REF WHERE ID=" + GetParamSyntax() + "ID;";
            return cmd;
        }

        /// <summary>
        /// Writes to the ReimbursementList table rather than TABLE_REF. For one employee, every
        /// list entry still in status 'Pending for processing' that has an item with the given
        /// allowance code gets the new status, pay period, pay cycle and responder comment; entries
        /// in any other status are left alone. Returns false on any failure.
        /// </summary>
        public virtual bool UpdateReimbursementStatus(string PayPeriod, string PayCycle, string Status, string Comment, string EmpNo, string AllowCode)
        {
            try
            {
                Dictionary<string, object> i_paramCollection = new Dictionary<string, object>();
                i_paramCollection.Add(this.GetParamSyntax() + "EmpNo", EmpNo);
                i_paramCollection.Add(this.GetParamSyntax() + "AllowanceCode", AllowCode);
                i_paramCollection.Add(this.GetParamSyntax() + "PayPeriod", PayPeriod);
                i_paramCollection.Add(this.GetParamSyntax() + "PayCycle", PayCycle);
                i_paramCollection.Add(this.GetParamSyntax() + "Status", Status);
                i_paramCollection.Add(this.GetParamSyntax() + "Comment", Comment);
                IDbCommand cmd = CreateParameters(i_paramCollection);
                cmd.Connection = GetConnection();
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = "UPDATE RL \r\n SET RL.Status = " + GetParamSyntax() + "Status, \r\n RL.PayPeriod=" + GetParamSyntax() + "PayPeriod, \r\n RL.PayCycle=" + GetParamSyntax() + "PayCycle, \r\n RL.ResponderComment=" + GetParamSyntax() + "Comment \r\n FROM ReimbursementList RL \r\n JOIN ReimbursementList_Item RLI \r\n ON RL.AppliedExpenseId = RLI.ParentId \r\n WHERE RLI.AllowanceCode = " + GetParamSyntax() + "AllowanceCode\r\n AND RL.EmpNo = " + GetParamSyntax() + "EmpNo AND RL.Status='Pending for processing'";
                cmd.Transaction = GetTransaction();
                dataAdapter = GetAdapter();
                dataAdapter.UpdateCommand = cmd;
                dataAdapter.UpdateCommand.ExecuteNonQuery();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion Protected Members

        #region Public Properties

        /// <summary>
        /// Represents Server wise created User.
        ///</summary>
        public virtual string USERID
        {
            get
            {
                // Any failure while reading, such as no current row, a DBNull value or a column
                // the loaded query did not return, is caught and reported as an empty string.
                // Every getter below follows this pattern and returns a fixed fallback for its
                // type.
                try
                {
                    return (string)currentRow["USERID"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                // Writes the row first and param second; with no current row the row write throws
                // and param stays unchanged. Every setter below uses this order except ID.
                currentRow["USERID"] = value;
                param[GetParamSyntax() + "USERID"] = value;
            }
        }
        
        /// <summary>
        /// Represents the record ID
        ///</summary>
        public virtual Int32 ID
        {
            get
            {
                try
                {
                    // (Int32) is an unbox, so a value stored as any other numeric type, such as
                    // long or decimal, also ends up in the catch and reads as -1.
                    return (Int32)currentRow["ID"];
                }
                catch
                {
                    return -1;
                }
            }
            set
            {
                // Only param changes, and the row's ID column keeps its loaded value. The WHERE
                // clauses of Save's UPDATE and per-ID DELETE take their value from here.
                param[GetParamSyntax() + "ID"] = value;
            }
        }

        /// <summary>
        /// Represents Table Name From Where Data Getting changes
        ///</summary>
        public virtual string TABLE_NAME
        {
            get
            {
                try
                {
                    return (string)currentRow["TABLE_NAME"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                // After a load that returned only some columns, such as the single EMP_NO column
                // from LoadAll, this write throws because Tables[0] has no TABLE_NAME column; the
                // same holds for each setter and its column.
                currentRow["TABLE_NAME"] = value;
                param[GetParamSyntax() + "TABLE_NAME"] = value;
            }
        }

        /// <summary>
        /// Represents Field Name From Where Data Getting changes
        ///</summary>
        public virtual string FIELD
        {
            get
            {
                try
                {
                    return (string)currentRow["FIELD"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["FIELD"] = value;
                param[GetParamSyntax() + "FIELD"] = value;
            }
        }

        /// <summary>
        /// Represents Employee No
        ///</summary>
        public virtual string EMP_NO
        {
            get
            {
                try
                {
                    return (string)currentRow["EMP_NO"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["EMP_NO"] = value;
                param[GetParamSyntax() + "EMP_NO"] = value;
            }
        }

        /// <summary>
        /// Represents Employees Rate
        ///</summary>
        public virtual double RATE
        {
            get
            {
                try
                {
                    // As with ID, the cast is an unbox: the column must come back as double, and a
                    // decimal or float value is caught and reads as 0. FREQUENCY, EXRATE, FAMOUNT,
                    // VALUE_EE and VALUE_ER behave the same way.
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
                param[GetParamSyntax() + "RATE"] = value;
            }
        }

        /// <summary>
        /// Represents Frequency
        ///</summary>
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
                param[GetParamSyntax() + "FREQUENCY"] = value;
            }
        }

        /// <summary>
        /// Represents Exchange rate
        ///</summary>
        public virtual double EXRATE
        {
            get
            {
                try
                {
                    return (double)currentRow["EXRATE"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["EXRATE"] = value;
                param[GetParamSyntax() + "EXRATE"] = value;
            }
        }

        /// <summary>
        /// Represents Employee currency code
        ///</summary>
        public virtual string CURR_CODE
        {
            get
            {
                try
                {
                    return (string)currentRow["CURR_CODE"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["CURR_CODE"] = value;
                param[GetParamSyntax() + "CURR_CODE"] = value;
            }
        }

        /// <summary>
        /// Represents F Amount
        ///</summary>
        public virtual double FAMOUNT
        {
            get
            {
                try
                {
                    return (double)currentRow["FAMOUNT"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["FAMOUNT"] = value;
                param[GetParamSyntax() + "FAMOUNT"] = value;
            }
        }

        /// <summary>
        /// Represents Employee Deduction
        ///</summary>
        public virtual double VALUE_EE
        {
            get
            {
                try
                {
                    return (double)currentRow["VALUE_EE"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["VALUE_EE"] = value;
                param[GetParamSyntax() + "VALUE_EE"] = value;
            }
        }

        /// <summary>
        /// Represents Employer Deduction
        ///</summary>
        public virtual double VALUE_ER
        {
            get
            {
                try
                {
                    return (double)currentRow["VALUE_ER"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["VALUE_ER"] = value;
                param[GetParamSyntax() + "VALUE_ER"] = value;
            }
        }

        /// <summary>
        /// Represents Rate Type
        ///</summary>
        public virtual string RATETYPE
        {
            get
            {
                try
                {
                    return (string)currentRow["RATETYPE"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["RATETYPE"] = value;
                param[GetParamSyntax() + "RATETYPE"] = value;
            }
        }

        /// <summary>
        /// Represents Transaction Date
        ///</summary>
        public virtual DateTime TRANS_DATE
        {
            get
            {
                try
                {
                    return (DateTime)currentRow["TRANS_DATE"];
                }
                catch
                {
                    // Falls back to the same sentinel that InitializeParam stores in param, so an
                    // unset date looks the same in both places.
                    return DateTime.Parse("01/01/1900");
                }
            }
            set
            {
                currentRow["TRANS_DATE"] = value;
                param[GetParamSyntax() + "TRANS_DATE"] = value;
            }
        }

        /// <summary>
        /// Represents Message
        ///</summary>
        public virtual string MESSAGE
        {
            get
            {
                try
                {
                    return (string)currentRow["MESSAGE"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["MESSAGE"] = value;
                param[GetParamSyntax() + "MESSAGE"] = value;
            }
        }

        #endregion Public Properties

        public string LoadTableRefFromApiTable(string allUserQuery, Dictionary<string, object> dParams)
        {
            try
            {
                IDbCommand cmd = CreateParameters(dParams);
                cmd.CommandType = CommandType.Text;
                // Both statements run as one batch on the shared connection and transaction, so
                // when a transaction is supplied, the truncate and the copy are committed or
                // rolled back together by its owner.
                cmd.CommandText = "            \r\n                    TRUNCATE TABLE TABLE_REF \r\n\r\n" +
                                  "                    INSERT INTO TABLE_REF ([USERID] ,[TABLE_NAME] ,[FIELD] ,[VALUE_EE] ,[VALUE_ER] ,[EMP_NO] ,[RATE] ,[FREQUENCY] ,[CURR_CODE] ,[EXRATE] ,[DOCNAME] ,[MESSAGE] ,[Working_Store] ,[RATETYPE] ,[TempType] ,[TCMAP] ,[ActFrom] ,[Trans_Date] ,[Period] ,[Cycle] ,[VALUE] ,[HRS] ,[LC] ,[AO])\r\n" +
                                  "                    SELECT TABLE_REF_API.[USERID] ,[TABLE_NAME] ,[FIELD] ,[VALUE_EE] ,[VALUE_ER] ,TABLE_REF_API.[EMP_NO] ,[RATE] ,[FREQUENCY] ,[CURR_CODE] ,[EXRATE] ,[DOCNAME] ,[MESSAGE] ,[Working_Store] ,[RATETYPE] ,[TempType] ,[TCMAP] ,[ActFrom] ,[Trans_Date] ,[Period] ,[Cycle] ,[VALUE] ,[HRS] ,[LC] ,[AO] \r\n" +
                                  "                    FROM TABLE_REF_API\r\n" +
                                  "                    INNER JOIN EMPLOYEE \r\n" +
                                  "                    ON TABLE_REF_API.EMP_NO = EMPLOYEE.EMP_NO\r\n" +
                                  "                    WHERE TABLE_REF_API.PERIOD = @period\r\n" +
                                  "                    AND TABLE_REF_API.CYCLE = @cycle\r\n" +
                                  "                    AND EMPLOYEE.EMP_NO <> '' " + allUserQuery;
                cmd.Connection = GetConnection();
                cmd.Transaction = GetTransaction();
                cmd.ExecuteNonQuery();
                return "";
            }
            catch (Exception ex)
            {
                return ex.StackTrace == null ? ex.Message : ex.Message + " " + ex.StackTrace;
            }
        }
    }
}
