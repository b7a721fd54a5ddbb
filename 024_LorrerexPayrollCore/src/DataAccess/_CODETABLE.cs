/*
 * Maps rows of the CODE table onto a DataSet-backed cursor with one typed property per column. The
 * load methods fill the shared dataSet through a new adapter and point currentRow at a row. Rewind
 * and MoveNext then walk Tables[0].DefaultView, and each property reads from currentRow while its
 * setter also copies the value into the param dictionary. Save checks the row states, builds
 * INSERT, UPDATE and DELETE commands from param, runs them through IDbDataAdapter.Update and
 * resets param with InitializeParam, so callers go in a fixed order: load or AddNew, set
 * properties, then Save. PrepareUpdateStatement, PrepareDeleteStatement and
 * ExecutePreparedStatement are a separate path that builds and runs one statement from
 * dictionaries the caller supplies.
 */
using System;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.DbUtil;
using Lorrerex;
using System.Data;
using System.Collections.Generic;
using System.Text;

namespace Lorrerex.PayrollCore.DataAccess
{
    /// <summary>
    /// Every command built here takes its connection from GetConnection and its transaction from
    /// GetTransaction. Its placeholders are written as the GetParamSyntax() prefix plus a column
    /// name, built the same way as the keys of param, so a new column needs the same spelling in
    /// the param key, the ColumnNames constant and each SQL string.
    /// </summary>
    public class _CODETABLE : myDBConnect
    {
        /// <summary>
        /// Null unless the two-argument constructor or a caller assigns it. GetTransaction hands it
        /// to every command, so when it is set it has to belong to the connection GetConnection
        /// returns, because ADO.NET providers reject a command whose transaction is on a different
        /// connection.
        /// </summary>
        public IDbTransaction transaction;
        /// <summary>
        /// Reassigned on every load and on every Save, each time to a new adapter from GetAdapter,
        /// so after a call it holds the adapter that call used rather than one kept for the
        /// object's whole life.
        /// </summary>
        public IDbDataAdapter dataAdapter;
        /// <summary>
        /// The default constructor leaves this null, and GetConnection then falls back to
        /// ActiveConnection on each call.
        /// </summary>
        public IDbConnection connection;


        /// <summary>
        /// The condition 1=0 is never true, so the query returns no rows but still returns the CODE
        /// table's column layout. AddNew fills with it only to get a Tables[0] whose columns NewRow
        /// can copy.
        /// </summary>
        private string SelectSQL = "SELECT * FROM CODE WHERE 1=0";
        /// <summary>
        /// Holds the single table that every load fills into and that Save writes back from. Loads
        /// add to it instead of replacing it, so its rows keep piling up until ClearDataSet is
        /// called.
        /// </summary>
        protected DataSet dataSet = new DataSet();
        /// <summary>
        /// The row that every property getter and setter works on. It stays null until a load finds
        /// a row, AddNew creates one, or Rewind finds a non-empty view.
        /// </summary>
        private DataRow currentRow = null;
        /// <summary>
        /// Walks Tables[0].DefaultView. Only Rewind assigns it, so MoveNext can only continue a
        /// cursor that some earlier Rewind started; the LoadByKey methods never call Rewind.
        /// </summary>
        private System.Collections.IEnumerator enumerator = null;

        /// <summary>
        /// Each key is the GetParamSyntax() prefix plus a column name. The property setters copy
        /// each assigned value here, and Save builds its INSERT, UPDATE and DELETE commands from
        /// this dictionary, so the commands are made with whatever values it holds at Save time.
        /// </summary>
        public Dictionary<string, object> param = new Dictionary<string, object>();

        /// <summary>
        /// Registers one null-valued key per column before anything else can touch param.
        /// Dictionary.Add throws ArgumentException on a duplicate key, so listing a column twice
        /// here fails at construction rather than later.
        /// </summary>
        public _CODETABLE()
        {
           

            // Only the set of keys is fixed here. The values start as null and stay null until
            // InitializeParam or the matching setter writes them.
            param.Add(GetParamSyntax() + "CODE", null);
            param.Add(GetParamSyntax() + "CATEGORY", null);
            param.Add(GetParamSyntax() + "DESC", null);
            param.Add(GetParamSyntax() + "METHOD", null);
            param.Add(GetParamSyntax() + "DAY", null);
            param.Add(GetParamSyntax() + "SELECTED", null);
            param.Add(GetParamSyntax() + "ELVFLAG", null);
            param.Add(GetParamSyntax() + "REFFLAG", null);
            param.Add(GetParamSyntax() + "CONFIRM_APPLY", null);
            param.Add(GetParamSyntax() + "LEVEL_1ST", null);
            param.Add(GetParamSyntax() + "N1CLAIM", null);
            param.Add(GetParamSyntax() + "N2CLAIM", null);
            param.Add(GetParamSyntax() + "HR_ALERT", null);
            param.Add(GetParamSyntax() + "HR_FIRST", null);
            param.Add(GetParamSyntax() + "HR_APPR", null);
            param.Add(GetParamSyntax() + "N3CLAIM", null);
            param.Add(GetParamSyntax() + "PERIOD_APPLY", null);
            param.Add(GetParamSyntax() + "PREVENT_APPLY", null);
            param.Add(GetParamSyntax() + "NEXT_YR_ENTTL", null);
            param.Add(GetParamSyntax() + "LEAVE_IND", null);
            param.Add(GetParamSyntax() + "ADV_ON", null);
            param.Add(GetParamSyntax() + "APY_MSG", null);
            param.Add(GetParamSyntax() + "URGENTDY", null);
            param.Add(GetParamSyntax() + "SATNUM", null);
            param.Add(GetParamSyntax() + "MAXBF", null);
            param.Add(GetParamSyntax() + "MAPFIELD", null);
            param.Add(GetParamSyntax() + "VAR_BUDGET", null);
            param.Add(GetParamSyntax() + "LONG_DESC", null);
            param.Add(GetParamSyntax() + "MAPCLAIM", null);
            param.Add(GetParamSyntax() + "AUTOAPPR", null);
            param.Add(GetParamSyntax() + "PH", null);
            param.Add(GetParamSyntax() + "CH", null);
            param.Add(GetParamSyntax() + "SARS", null);
            param.Add(GetParamSyntax() + "CC_GROUP", null);
            param.Add(GetParamSyntax() + "MAX_MONTH", null);
            param.Add(GetParamSyntax() + "FIL", null);
            param.Add(GetParamSyntax() + "MAP_REL", null);
            param.Add(GetParamSyntax() + "APPRFILE", null);
            param.Add(GetParamSyntax() + "CDOON", null);
            param.Add(GetParamSyntax() + "CCEMP", null);
            param.Add(GetParamSyntax() + "APPRBYHR", null);
            param.Add(GetParamSyntax() + "SUPPDOC_SENDDAY", null);
            param.Add(GetParamSyntax() + "SUPPDOC_SENDHR", null);
            param.Add(GetParamSyntax() + "SUPPDOC", null);
            param.Add(GetParamSyntax() + "HALFNUM", null);
            param.Add(GetParamSyntax() + "BLOCKLVL", null);
            param.Add(GetParamSyntax() + "MAPCODE", null);
            param.Add(GetParamSyntax() + "ALLOW_CODE", null);
            param.Add(GetParamSyntax() + "SUP1", null);
            param.Add(GetParamSyntax() + "SUP2", null);
            param.Add(GetParamSyntax() + "S_SUP1", null);
            param.Add(GetParamSyntax() + "S_SUP2", null);
            param.Add(GetParamSyntax() + "BK_SUP1", null);
            param.Add(GetParamSyntax() + "BK_SUP2", null);
            param.Add(GetParamSyntax() + "SP_SUP", null);
            param.Add(GetParamSyntax() + "SP_SUP2", null);
            // ID gets a key like every other column even though the ID property has no setter.
            // Within this class only InitializeParam writes a value for it.
            param.Add(GetParamSyntax() + "ID", null);
            param.Add(GetParamSyntax() + "MCODE", null);
            param.Add(GetParamSyntax() + "EAPP_SUP1", null);
            param.Add(GetParamSyntax() + "EAPP_SUP2", null);
            param.Add(GetParamSyntax() + "EAPP_SUP3", null);
            param.Add(GetParamSyntax() + "EAPP_SUP4", null);
            param.Add(GetParamSyntax() + "FULL_HALF", null);
            param.Add(GetParamSyntax() + "BLOCKLVL_FIXED", null);
            param.Add(GetParamSyntax() + "CC_REQUIRED", null);
            param.Add(GetParamSyntax() + "HIDE_AMPM", null);
            param.Add(GetParamSyntax() + "NATIONALITY", null);
            param.Add(GetParamSyntax() + "ISENTITLED", null);
            param.Add(GetParamSyntax() + "S_SUP3", null);
            param.Add(GetParamSyntax() + "BK_SUP3", null);
            param.Add(GetParamSyntax() + "SUP3", null);
            param.Add(GetParamSyntax() + "SP_SUP3", null);
            param.Add(GetParamSyntax() + "CATEGORY_CODE", null);
            param.Add(GetParamSyntax() + "TEMPLATE_FILE", null);
            param.Add(GetParamSyntax() + "FLOW_GROUP", null);
            param.Add(GetParamSyntax() + "ALLOWANCE_CODE", null);
            param.Add(GetParamSyntax() + "PAGE", null);
            param.Add(GetParamSyntax() + "NO_ALERT", null);
            param.Add(GetParamSyntax() + "REASON_FLAG", null);
            param.Add(GetParamSyntax() + "CHILD_LEAVE", null);
            param.Add(GetParamSyntax() + "CHILD_SELECT", null);
            param.Add(GetParamSyntax() + "CHILD_YEAR", null);
            param.Add(GetParamSyntax() + "CHILD_MAX_NO", null);
            param.Add(GetParamSyntax() + "CHILD_NATIONALITY", null);
            param.Add(GetParamSyntax() + "CHILD_AGE_METH", null);
            param.Add(GetParamSyntax() + "CONSUME_ENT", null);
            param.Add(GetParamSyntax() + "ENABLELEAVEINFO", null);
            param.Add(GetParamSyntax() + "ENABLENOTIFYOTHER", null);
            param.Add(GetParamSyntax() + "CONFIRM_DATE_APPLY", null);
            param.Add(GetParamSyntax() + "SUPPDOC2", null);
            param.Add(GetParamSyntax() + "PCARD", null);
            param.Add(GetParamSyntax() + "RATETABLE", null);
            param.Add(GetParamSyntax() + "JOB_SYNC", null);
            param.Add(GetParamSyntax() + "JOBNO", null);
            param.Add(GetParamSyntax() + "JOBSITE", null);
            param.Add(GetParamSyntax() + "CLOCKS", null);
            param.Add(GetParamSyntax() + "SUP4", null);
            param.Add(GetParamSyntax() + "S_SUP4", null);
            param.Add(GetParamSyntax() + "HR_EMP_NO", null);
            param.Add(GetParamSyntax() + "SUP6", null);
            param.Add(GetParamSyntax() + "MONTH_APPLICABLE", null);
            param.Add(GetParamSyntax() + "SUP5", null);
            param.Add(GetParamSyntax() + "AUTO_APPROVED", null);
            param.Add(GetParamSyntax() + "CCEMP2", null);
            param.Add(GetParamSyntax() + "AUDIT_INFO", null);
            param.Add(GetParamSyntax() + "CUSTOM_FLOW_TYPE", null);
            param.Add(GetParamSyntax() + "CUSTOM_FLOW_TABLE", null);
            param.Add(GetParamSyntax() + "CUSTOM_FLOW_FIELD", null);
            param.Add(GetParamSyntax() + "SUPERVISOR_CODE", null);
            param.Add(GetParamSyntax() + "SUPERVISOR_CODE2", null);
            param.Add(GetParamSyntax() + "SUPERVISOR_CODE3", null);
            param.Add(GetParamSyntax() + "DEPARTMENT", null);
            param.Add(GetParamSyntax() + "LOCK", null);
            param.Add(GetParamSyntax() + "LEAVE_SCHEME", null);
            param.Add(GetParamSyntax() + "COMPANY_CODE", null);
            param.Add(GetParamSyntax() + "CALCMETH", null);
            param.Add(GetParamSyntax() + "LINK1", null);
            param.Add(GetParamSyntax() + "GROUPCODE", null);
            // ISACTIVE and IS_XMONTH start null here, and InitializeParam does not write them, so
            // only their setters or direct writes to param change these two values.
            param.Add(GetParamSyntax() + "ISACTIVE", null);
            param.Add(GetParamSyntax() + "IS_XMONTH", null);
            param.Add(GetParamSyntax() + "PAYGROUP", null);
            param.Add(GetParamSyntax() + "MINSAL", null);
            param.Add(GetParamSyntax() + "MAXSAL", null);
            param.Add(GetParamSyntax() + "CODE_COMPLETE1", null);
            param.Add(GetParamSyntax() + "CODE_COMPLETE2", null);
            param.Add(GetParamSyntax() + "CERTAPPR", null);
            param.Add(GetParamSyntax() + "S_SUP5", null);
            param.Add(GetParamSyntax() + "BLOCK_DATE_LEAVE", null);
            param.Add(GetParamSyntax() + "DECYTD", null);
            param.Add(GetParamSyntax() + "SUPERVISOR_CODE5", null);
            param.Add(GetParamSyntax() + "STIN5", null);
            param.Add(GetParamSyntax() + "STIN5_2", null);
            param.Add(GetParamSyntax() + "STIN5_3", null);
            param.Add(GetParamSyntax() + "SUPERVISOR_LIST5", null);
            param.Add(GetParamSyntax() + "SUPPDOC_REMINDER", null);
            param.Add(GetParamSyntax() + "PERCENTS", null);
        }
        /// <summary>
        /// Runs this() first, so param is fully built before the connection and transaction are
        /// stored. A null connection argument still works, because GetConnection then returns
        /// ActiveConnection.
        /// </summary>
        public _CODETABLE(IDbConnection connection, IDbTransaction transaction) : this()
        {
            this.transaction = transaction;
            this.connection = connection;
        }

        /// <summary>
        /// Writes through the indexer instead of Add, so it can run any number of times and also
        /// restores keys that were removed, for example after LoadAllowanceCodeFromLeaveCategory
        /// clears param. String columns get "" and numeric columns get a boxed int 0. Save calls it
        /// after a successful Update, so the next record starts from these defaults rather than
        /// from the previous record's values.
        /// </summary>
        public virtual void InitializeParam()
        {
            param[GetParamSyntax() + "CODE"] = "";
            param[GetParamSyntax() + "CATEGORY"] = "";
            param[GetParamSyntax() + "DESC"] = "";
            param[GetParamSyntax() + "METHOD"] = "";
            // DAY's property is a double, yet the seed is the int literal 0. Until the DAY setter
            // runs, the value held here is a boxed Int32, not a Double. The same holds for MAXBF,
            // PH, CH, MAX_MONTH, MINSAL and MAXSAL.
            param[GetParamSyntax() + "DAY"] = 0;
            param[GetParamSyntax() + "SELECTED"] = "";
            param[GetParamSyntax() + "ELVFLAG"] = 0;
            param[GetParamSyntax() + "REFFLAG"] = 0;
            param[GetParamSyntax() + "CONFIRM_APPLY"] = 0;
            param[GetParamSyntax() + "LEVEL_1ST"] = 0;
            param[GetParamSyntax() + "N1CLAIM"] = "";
            param[GetParamSyntax() + "N2CLAIM"] = "";
            param[GetParamSyntax() + "HR_ALERT"] = 0;
            param[GetParamSyntax() + "HR_FIRST"] = 0;
            param[GetParamSyntax() + "HR_APPR"] = 0;
            param[GetParamSyntax() + "N3CLAIM"] = "";
            param[GetParamSyntax() + "PERIOD_APPLY"] = 0;
            param[GetParamSyntax() + "PREVENT_APPLY"] = 0;
            param[GetParamSyntax() + "NEXT_YR_ENTTL"] = 0;
            param[GetParamSyntax() + "LEAVE_IND"] = "";
            param[GetParamSyntax() + "ADV_ON"] = 0;
            param[GetParamSyntax() + "APY_MSG"] = "";
            param[GetParamSyntax() + "URGENTDY"] = 0;
            param[GetParamSyntax() + "SATNUM"] = 0;
            param[GetParamSyntax() + "MAXBF"] = 0;
            param[GetParamSyntax() + "MAPFIELD"] = "";
            param[GetParamSyntax() + "VAR_BUDGET"] = "";
            param[GetParamSyntax() + "LONG_DESC"] = "";
            param[GetParamSyntax() + "MAPCLAIM"] = "";
            param[GetParamSyntax() + "AUTOAPPR"] = 0;
            param[GetParamSyntax() + "PH"] = 0;
            param[GetParamSyntax() + "CH"] = 0;
            param[GetParamSyntax() + "SARS"] = "";
            param[GetParamSyntax() + "CC_GROUP"] = "";
            param[GetParamSyntax() + "MAX_MONTH"] = 0;
            param[GetParamSyntax() + "FIL"] = "";
            param[GetParamSyntax() + "MAP_REL"] = "";
            param[GetParamSyntax() + "APPRFILE"] = "";
            param[GetParamSyntax() + "CDOON"] = 0;
            param[GetParamSyntax() + "CCEMP"] = "";
            param[GetParamSyntax() + "APPRBYHR"] = 0;
            param[GetParamSyntax() + "SUPPDOC_SENDDAY"] = 0;
            param[GetParamSyntax() + "SUPPDOC_SENDHR"] = 0;
            param[GetParamSyntax() + "SUPPDOC"] = 0;
            param[GetParamSyntax() + "HALFNUM"] = 0;
            param[GetParamSyntax() + "BLOCKLVL"] = 0;
            param[GetParamSyntax() + "MAPCODE"] = "";
            param[GetParamSyntax() + "ALLOW_CODE"] = "";
            param[GetParamSyntax() + "SUP1"] = "";
            param[GetParamSyntax() + "SUP2"] = "";
            param[GetParamSyntax() + "S_SUP1"] = "";
            param[GetParamSyntax() + "S_SUP2"] = "";
            param[GetParamSyntax() + "BK_SUP1"] = "";
            param[GetParamSyntax() + "BK_SUP2"] = "";
            param[GetParamSyntax() + "SP_SUP"] = "";
            param[GetParamSyntax() + "SP_SUP2"] = "";
            // This is the only write to the ID value inside this class, since the ID property is
            // read-only. After the first InitializeParam it stays 0 unless a caller writes param
            // directly.
            param[GetParamSyntax() + "ID"] = 0;
            param[GetParamSyntax() + "MCODE"] = "";
            param[GetParamSyntax() + "EAPP_SUP1"] = "";
            param[GetParamSyntax() + "EAPP_SUP2"] = "";
            param[GetParamSyntax() + "EAPP_SUP3"] = "";
            param[GetParamSyntax() + "EAPP_SUP4"] = "";
            param[GetParamSyntax() + "FULL_HALF"] = "";
            param[GetParamSyntax() + "BLOCKLVL_FIXED"] = "";
            param[GetParamSyntax() + "CC_REQUIRED"] = "";
            param[GetParamSyntax() + "HIDE_AMPM"] = "";
            param[GetParamSyntax() + "NATIONALITY"] = "";
            param[GetParamSyntax() + "ISENTITLED"] = "";
            param[GetParamSyntax() + "S_SUP3"] = "";
            param[GetParamSyntax() + "BK_SUP3"] = "";
            param[GetParamSyntax() + "SUP3"] = "";
            param[GetParamSyntax() + "SP_SUP3"] = "";
            param[GetParamSyntax() + "CATEGORY_CODE"] = "";
            param[GetParamSyntax() + "TEMPLATE_FILE"] = "";
            param[GetParamSyntax() + "FLOW_GROUP"] = "";
            param[GetParamSyntax() + "ALLOWANCE_CODE"] = "";
            param[GetParamSyntax() + "PAGE"] = "";
            param[GetParamSyntax() + "NO_ALERT"] = "";
            param[GetParamSyntax() + "REASON_FLAG"] = 0;
            param[GetParamSyntax() + "CHILD_LEAVE"] = "";
            param[GetParamSyntax() + "CHILD_SELECT"] = "";
            param[GetParamSyntax() + "CHILD_YEAR"] = 0;
            param[GetParamSyntax() + "CHILD_MAX_NO"] = 0;
            param[GetParamSyntax() + "CHILD_NATIONALITY"] = "";
            param[GetParamSyntax() + "CHILD_AGE_METH"] = "";
            param[GetParamSyntax() + "CONSUME_ENT"] = "";
            param[GetParamSyntax() + "ENABLELEAVEINFO"] = 0;
            param[GetParamSyntax() + "ENABLENOTIFYOTHER"] = 0;
            param[GetParamSyntax() + "CONFIRM_DATE_APPLY"] = "";
            param[GetParamSyntax() + "SUPPDOC2"] = "";
            param[GetParamSyntax() + "PCARD"] = "";
            param[GetParamSyntax() + "RATETABLE"] = "";
            param[GetParamSyntax() + "JOB_SYNC"] = "";
            param[GetParamSyntax() + "JOBNO"] = "";
            param[GetParamSyntax() + "JOBSITE"] = "";
            param[GetParamSyntax() + "CLOCKS"] = 0;
            param[GetParamSyntax() + "SUP4"] = "";
            param[GetParamSyntax() + "S_SUP4"] = "";
            param[GetParamSyntax() + "HR_EMP_NO"] = "";
            param[GetParamSyntax() + "SUP6"] = "";
            param[GetParamSyntax() + "MONTH_APPLICABLE"] = "";
            param[GetParamSyntax() + "SUP5"] = "";
            param[GetParamSyntax() + "AUTO_APPROVED"] = "";
            param[GetParamSyntax() + "CCEMP2"] = "";
            param[GetParamSyntax() + "AUDIT_INFO"] = "";
            param[GetParamSyntax() + "CUSTOM_FLOW_TYPE"] = "";
            param[GetParamSyntax() + "CUSTOM_FLOW_TABLE"] = "";
            param[GetParamSyntax() + "CUSTOM_FLOW_FIELD"] = "";
            param[GetParamSyntax() + "SUPERVISOR_CODE"] = "";
            param[GetParamSyntax() + "SUPERVISOR_CODE2"] = "";
            param[GetParamSyntax() + "SUPERVISOR_CODE3"] = "";
            param[GetParamSyntax() + "DEPARTMENT"] = "";
            param[GetParamSyntax() + "LOCK"] = "";
            param[GetParamSyntax() + "LEAVE_SCHEME"] = "";
            param[GetParamSyntax() + "COMPANY_CODE"] = "";
            param[GetParamSyntax() + "CALCMETH"] = "";
            param[GetParamSyntax() + "LINK1"] = "";
            param[GetParamSyntax() + "GROUPCODE"] = "";
            // The list goes from GROUPCODE straight to PAYGROUP. ISACTIVE and IS_XMONTH are not
            // written by this method, so after a Save they keep their last values for the next
            // record.
            param[GetParamSyntax() + "PAYGROUP"] = "";
            param[GetParamSyntax() + "MINSAL"] = 0;
            param[GetParamSyntax() + "MAXSAL"] = 0;
            param[GetParamSyntax() + "CODE_COMPLETE1"] = "";
            param[GetParamSyntax() + "CODE_COMPLETE2"] = "";
            param[GetParamSyntax() + "CERTAPPR"] = "";
            param[GetParamSyntax() + "S_SUP5"] = "";
            param[GetParamSyntax() + "BLOCK_DATE_LEAVE"] = "";
            param[GetParamSyntax() + "DECYTD"] = "";
            param[GetParamSyntax() + "SUPERVISOR_CODE5"] = "";
            param[GetParamSyntax() + "STIN5"] = "";
            param[GetParamSyntax() + "STIN5_2"] = "";
            param[GetParamSyntax() + "STIN5_3"] = "";
            param[GetParamSyntax() + "SUPERVISOR_LIST5"] = "";
            param[GetParamSyntax() + "SUPPDOC_REMINDER"] = "";
            // PERCENTS is seeded with an empty string even though its property is a double, while
            // every other numeric column here gets 0.
            param[GetParamSyntax() + "PERCENTS"] = "";
        }
       
        // Method to initial add a new row 
        public virtual void AddNew()
        {
            // Tables.Count is zero only before anything has filled dataSet, and in that case the
            // schema-only SelectSQL query runs so NewRow has columns. If a load already ran, the
            // new row joins whatever Tables[0] that load built. After
            // LoadAllowanceCodeFromLeaveCategory alone, that table has only ALLOW_CODE and CODE,
            // and setters for any other column throw ArgumentException because the column does not
            // exist.
            if (dataSet.Tables.Count == 0)
            {
                IDbCommand cmd = GetCommand();
                cmd.Connection = GetConnection();
                cmd.CommandType = CommandType.Text;
                // GetTransaction may return null, in which case the schema fill runs outside any
                // explicit transaction.
                cmd.Transaction = GetTransaction();
                cmd.CommandText = SelectSQL;
                
                // A new adapter replaces the field here. Save does not reuse it and fetches its
                // own.
                dataAdapter = GetAdapter();
                dataAdapter.SelectCommand = cmd;

                
                // Even when no rows come back, Fill still creates the table and its columns, which
                // is all AddNew needs here.
                dataAdapter.Fill(dataSet);
            }
            
            // The new row starts in the Added state and becomes currentRow, so setters write into
            // it and the next Save finds an Added row and builds the insert command.
            currentRow = dataSet.Tables[0].NewRow();   
            dataSet.Tables[0].Rows.Add(currentRow);
        }

        /// <summary>
        /// Reads every row of CODE into dataSet and returns true when Tables[0] holds at least one
        /// row afterwards. It ends with Rewind, so currentRow is the first visible row and MoveNext
        /// continues from there. A caller usually reads the current row first and then loops while
        /// MoveNext returns true, in the do { ... } while (MoveNext()) shape.
        /// </summary>
        public virtual bool LoadAll()
        {
            bool bLoad = false;
            
            // This local dictionary hides the param field, so the query runs with no parameters
            // and the values pending for Save stay untouched.
            Dictionary<string, object> param = new Dictionary<string, object>();
            IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();                
            cmd.Transaction = GetTransaction();
            cmd.CommandType = CommandType.Text;

            cmd.CommandText = "SELECT * FROM CODE;";
            dataAdapter = GetAdapter();

            dataAdapter.SelectCommand = cmd;
            // Fill adds rows to the table already in dataSet, so loading twice without
            // ClearDataSet can leave the earlier rows in place next to the new ones.
            dataAdapter.Fill(dataSet);            

            // This counts every row in the table, including rows left from earlier loads and rows
            // marked Deleted, not just the rows this query returned.
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                 bLoad = true;
             }
            // Rewind replaces the currentRow chosen above with the first row of the default view,
            // or with null when the view is empty, for example when every row is marked Deleted.
            Rewind();  
            
            return bLoad;
        }

        /// <summary>
        /// Loads the CODE rows whose CODE and CATEGORY equal the arguments, using bound parameters
        /// rather than text splicing, and returns true when Tables[0] has any row. It does not call
        /// Rewind, so currentRow is Rows[0] of the whole table, which is an earlier load's row if
        /// dataSet was not cleared. Call Rewind before looping with MoveNext.
        /// </summary>
        public virtual bool LoadByKey(string CODE, string CATEGORY)
        {
            bool bLoad = false;
            
            // A local dictionary holding only the two lookup values. The param field with the
            // column values pending for Save is left alone.
            Dictionary<string, object> param = new Dictionary<string, object>();
            
            param.Add(GetParamSyntax() + "CODE", CODE);
            param.Add(GetParamSyntax() + "CATEGORY", CATEGORY);
            IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.CommandType = CommandType.Text;
            // The placeholder names are built exactly like the dictionary keys above, prefix plus
            // CODE or CATEGORY, and that match is how each argument reaches its placeholder.
            cmd.CommandText = "SELECT * FROM CODE WHERE CODE = " + GetParamSyntax() + "CODE AND CATEGORY = " + GetParamSyntax() + "CATEGORY;";
            cmd.Transaction = GetTransaction();
            dataAdapter = GetAdapter();

            dataAdapter.SelectCommand = cmd;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                 bLoad = true;
             }
            // Empties only the local dictionary. The command built from it has already run by this
            // point.
            param.Clear();
            
            return bLoad;
        }
        /// <summary>
        /// Same pattern as the two-key overload but filtered on CATEGORY alone, so a category with
        /// several codes loads all of them. currentRow is Rows[0], and Rewind is still needed
        /// before walking the rows with MoveNext.
        /// </summary>
        public virtual bool LoadByKey(string CATEGORY)
        {
            bool bLoad = false;

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "CATEGORY", CATEGORY);
            IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "SELECT * FROM CODE WHERE CATEGORY = " + GetParamSyntax() + "CATEGORY;";
            cmd.Transaction = GetTransaction();
            dataAdapter = GetAdapter();

            dataAdapter.SelectCommand = cmd;
            // There is no ORDER BY, so which row ends up as Rows[0] depends on the order the
            // database returns, unless earlier rows are already in the table.
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                bLoad = true;
            }
            param.Clear();

            return bLoad;
        }
        /// <summary>
        /// Filters on CATEGORY and MAPCODE together, binding the MapCode argument under the MAPCODE
        /// key. Like the other LoadByKey methods it leaves the cursor unrewound and returns true
        /// whenever the table holds any row.
        /// </summary>
        public virtual bool LoadByKey2(string CATEGORY,string MapCode)
        {
            bool bLoad = false;

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "CATEGORY", CATEGORY);
            param.Add(GetParamSyntax() + "MAPCODE", MapCode);
            IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "SELECT * FROM CODE WHERE CATEGORY = " + GetParamSyntax() + "CATEGORY AND MAPCODE = " + GetParamSyntax() + "MAPCODE ;";
            cmd.Transaction = GetTransaction();
            dataAdapter = GetAdapter();

            dataAdapter.SelectCommand = cmd;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                bLoad = true;
            }
            param.Clear();

            return bLoad;
        }

        /// <summary>
        /// Returns the distinct ALLOW_CODE and CODE pairs in category 'LEA' whose ALLOW_CODE is
        /// neither null nor empty, ordered by ALLOW_CODE, and rewinds onto the first pair when any
        /// exist. The rows carry values only for those two columns, so every other getter on them
        /// returns its default, either because the column is absent or because its value is DBNull.
        /// </summary>
        public virtual bool LoadAllowanceCodeFromLeaveCategory()
        {
            bool bLoad = false;
            // Unlike the other loads, this command is built from the param field itself rather
            // than from a local dictionary, even though the SQL text below has no placeholders.
            IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.Transaction = GetTransaction();
            cmd.CommandType = CommandType.Text;
            // RTRIM strips trailing spaces, and the aliases keep the result columns named
            // ALLOW_CODE and CODE so the properties can find them. ISNULL(ALLOW_CODE,'') <> ''
            // drops both null and empty codes, and GROUP BY on the two columns collapses repeated
            // pairs into one row.
            cmd.CommandText = "SELECT RTRIM(ALLOW_CODE)ALLOW_CODE,RTRIM(CODE)CODE FROM CODE WHERE CATEGORY = 'LEA' AND ISNULL(ALLOW_CODE,'') <> '' GROUP BY ALLOW_CODE,CODE ORDER BY ALLOW_CODE";
            dataAdapter = GetAdapter();

            dataAdapter.SelectCommand = cmd;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                bLoad = true;
                // Reached only when rows exist. With an empty result, currentRow and the
                // enumerator keep whatever they held before this call.
                Rewind();
            }
            // Clears the param field shared with Save, not a local copy. Every key the constructor
            // added is removed, and keys come back only as setters or InitializeParam write them
            // again.
            param.Clear();

            return bLoad;
        }
                
        // Method that save the changes made to row, add new row, delete row
        public virtual void Save()
        {     
            // The three flags record which kinds of pending change exist, so only the matching
            // commands are built. IDbDataAdapter.Update needs an insert, update or delete command
            // for each row state it meets and throws without one.
            bool AddNew = false;
            bool Updated = false;
            bool Deleted = false;

            try
            {
                // Indexing Tables[0] throws when nothing has been loaded or added yet. That
                // exception lands in the catch below and reaches the caller as the wrapped
                // Exception.
                if (dataSet.Tables[0].Rows.Count > 0)
                {
                    // Rows still contains rows marked Deleted until their changes are accepted,
                    // which is how deletions are detected here, and Unchanged rows set no flag.
                    // For example, one Added row and one Modified row set AddNew and Updated, so
                    // Save builds an insert and an update command but no delete command.
                    foreach (DataRow row in dataSet.Tables[0].Rows)
                    {
                        switch (row.RowState)
                        {
                            case DataRowState.Added:
                                AddNew = true;
                                break;
                            case DataRowState.Modified:
                                Updated = true;                       
                                break;
                            case DataRowState.Deleted:
                                Deleted = true;
                            break;
                        }
                    }
                }           

                // A new adapter carries none of the commands from the earlier fill. Only the
                // commands assigned below are present.
                dataAdapter = GetAdapter();
                if (AddNew)
                {
                    // Built from the param field, so the values it is made with are those that the
                    // setters and InitializeParam left there. The connection and transaction are
                    // set separately because the Create methods do not set them.
                    dataAdapter.InsertCommand = CreateInsertCommand(param);                    
                    dataAdapter.InsertCommand.Connection = GetConnection();
                    dataAdapter.InsertCommand.Transaction = GetTransaction();
                }
                if (Updated)
                {
                    // This command's WHERE clause matches on the CODE and CATEGORY values in
                    // param, the same values its SET list writes.
                    dataAdapter.UpdateCommand = CreateUpdateCommand(param);                    
                    dataAdapter.UpdateCommand.Connection = GetConnection();
                    dataAdapter.UpdateCommand.Transaction = GetTransaction();
                }
                if (Deleted)
                {
                    // Also keyed on param's CODE and CATEGORY. DeleteCurrentRow only marks the
                    // row, and this command is what removes it from the database.
                    dataAdapter.DeleteCommand = CreateDeleteCommand(param);                    
                    dataAdapter.DeleteCommand.Connection = GetConnection();
                    dataAdapter.DeleteCommand.Transaction = GetTransaction();
                }

                // Update(DataSet) works on the table mapped under the default name "Table", which
                // is the name Fill gave Tables[0]. By default it accepts changes on each row it
                // writes, so Added and Modified rows become Unchanged and Deleted rows leave the
                // table.
                dataAdapter.Update(dataSet);
                // Reached only if Update returns normally. When Update throws, param keeps its
                // values, so another Save would build its commands from them again.
                InitializeParam();
            }
            catch (Exception e)
            {
                // Callers get a plain Exception whose message is the fixed prefix text followed by
                // the original message. The original exception is not attached as InnerException,
                // so its type and stack trace do not travel with it.
                throw new Exception("Error found with details: \n\t" + e.Message);                
            }

        }

        // Method that returns the connection object
        public IDbConnection GetConnection()
        {
            // Prefers the connection passed to the two-argument constructor or assigned to the
            // field, and otherwise returns ActiveConnection. The choice is made again on every
            // call, so assigning the field later redirects the commands built after that.
            if (connection != null)
                 return connection;
            else
                return ActiveConnection;
        }

        //Method that returns the transaction object, used to determine if contain any active transcation

        public IDbTransaction GetTransaction()
        {            
            // Returns the field as it is. When no transaction was given it is null, and every
            // command built here then runs outside an explicit transaction.
            return transaction;
        
        }
    
          

        // Method to delete the current row  
        public virtual void DeleteCurrentRow()
        {

            // With a null currentRow this does nothing. DataRow.Delete on a row added since the
            // last accept removes it from the table outright, so Save never sees it. On a loaded
            // row it only marks the row Deleted, and the database delete happens at Save. Getters
            // on the row afterwards return their defaults, because its current values can no
            // longer be read.
            if (currentRow != null)
            {
                currentRow.Delete();
            }
          
        }

        // Method to check the status of the current row
        public DataRowState RowState()
        {
            // Returns currentRow's state, or Detached when there is no current row. A table must
            // exist first: with no tables, indexing Tables[0] throws rather than yielding null, so
            // call this after a load or AddNew.
            if (dataSet.Tables[0] != null && currentRow != null)
            {
                return currentRow.RowState;
            }
            else
            {
                return DataRowState.Detached;
            }
        }
        //Property that returns the number of rows of data
        public int RowCount
        {
            // Counts the rows visible in the default view, whose default filter hides rows marked
            // Deleted, while Rows.Count still includes them. For example, load 3 rows and delete
            // one with DeleteCurrentRow, and RowCount gives 2 while Rows.Count is still 3. With no
            // table yet it returns 0 instead of throwing.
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

        //Move the cursor of the dataset to the first row of the dataset
        public void Rewind()
        {
            // The cursor is cleared first, so when the view is empty both currentRow and the
            // enumerator end up null and MoveNext returns false.
            currentRow = null;
            enumerator = null;
            // Like RowState, this needs Tables[0] to exist. With no table, the indexer throws
            // before the null test can apply.
            if (dataSet.Tables[0] != null)
            {                
                if (dataSet.Tables[0].DefaultView.Count > 0)
                {
                    // The enumerator yields DataRowView items in view order and skips rows marked
                    // Deleted. One MoveNext places it on the first item, so currentRow becomes
                    // that row and the caller's next MoveNext goes to the second.
                    enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
                    enumerator.MoveNext();
                    DataRowView rowView = (DataRowView)enumerator.Current;
                    currentRow = rowView.Row;
                }
            }
        }
        // Move the next row of the cursor
        public bool MoveNext()
        {
            // Advances the enumerator that Rewind set up and moves currentRow with it. At the end
            // it returns false and leaves currentRow on the last row visited. For example, with
            // rows A, B and C, Rewind makes A current, the next two calls return true with B and
            // then C, and the third returns false with C still current.
            bool bMove = false;

            // A null enumerator, meaning Rewind never ran or found an empty view, stops the test
            // before MoveNext is called on it.
            if (enumerator != null && enumerator.MoveNext())
            {
                DataRowView rowView = (DataRowView)enumerator.Current;
                currentRow = rowView.Row;
                bMove = true;
            }

            return bMove;
        }
        /// <summary>
        /// DataSet.Clear removes every row from every table but keeps the tables and their columns,
        /// so a later AddNew reuses the existing schema instead of running SelectSQL. It returns
        /// true only when a table exists and is now empty, so it returns false for a dataSet that
        /// was never filled. currentRow and the enumerator are not reset, so call a load, AddNew or
        /// Rewind before using the properties again.
        /// </summary>
        public bool ClearDataSet()
        {
            bool bClear = false;

            dataSet.Clear();

            if(dataSet.Tables.Count>0 && dataSet.Tables[0]!=null && dataSet.Tables[0].Rows.Count==0)
               bClear = true ;

            return bClear;
        }

        /// <summary>
        /// Returns the live DataSet held in the field. Row states changed through it affect which
        /// commands the next Save builds, exactly as changes made through the properties do.
        /// </summary>
        public DataSet GetDataSet
        {
            get 
            {
                return dataSet;
            }
        }
        // Method that create the sql string insert statement used with ado.net
        protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
        {

            // Builds only the INSERT text, and Save assigns the connection and transaction
            // afterwards. The column list and the VALUES list must stay in the same order, because
            // each column is paired with the placeholder at the same position.
            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            // DESC is bracketed because it is a reserved word in T-SQL, while its placeholder
            // needs no brackets because the prefix makes it a different token. ID is listed
            // explicitly, so the value under param's ID key is what the insert stores.
            cmd.CommandText = "INSERT INTO CODE(" +
                "CODE," +
                "CATEGORY," +
                "[DESC]," +
                "METHOD," +
                "DAY," +
                "SELECTED," +
                "ELVFLAG," +
                "REFFLAG," +
                "CONFIRM_APPLY," +
                "LEVEL_1ST," +
                "N1CLAIM," +
                "N2CLAIM," +
                "HR_ALERT," +
                "HR_FIRST," +
                "HR_APPR," +
                "N3CLAIM," +
                "PERIOD_APPLY," +
                "PREVENT_APPLY," +
                "NEXT_YR_ENTTL," +
                "LEAVE_IND," +
                "ADV_ON," +
                "APY_MSG," +
                "URGENTDY," +
                "SATNUM," +
                "MAXBF," +
                "MAPFIELD," +
                "VAR_BUDGET," +
                "LONG_DESC," +
                "MAPCLAIM," +
                "AUTOAPPR," +
                "PH," +
                "CH," +
                "SARS," +
                "CC_GROUP," +
                "MAX_MONTH," +
                "FIL," +
                "MAP_REL," +
                "APPRFILE," +
                "CDOON," +
                "CCEMP," +
                "APPRBYHR," +
                "SUPPDOC_SENDDAY," +
                "SUPPDOC_SENDHR," +
                "SUPPDOC," +
                "HALFNUM," +
                "BLOCKLVL," +
                "MAPCODE," +
                "ALLOW_CODE," +
                "SUP1," +
                "SUP2," +
                "S_SUP1," +
                "S_SUP2," +
                "BK_SUP1," +
                "BK_SUP2," +
                "SP_SUP," +
                "SP_SUP2," +
                "ID," +
                "MCODE," +
                "EAPP_SUP1," +
                "EAPP_SUP2," +
                "EAPP_SUP3," +
                "EAPP_SUP4," +
                "FULL_HALF," +
                "BLOCKLVL_FIXED," +
                "CC_REQUIRED," +
                "HIDE_AMPM," +
                "NATIONALITY," +
                "ISENTITLED," +
                "S_SUP3," +
                "BK_SUP3," +
                "SUP3," +
                "SP_SUP3," +
                "CATEGORY_CODE," +
                "TEMPLATE_FILE," +
                "FLOW_GROUP," +
                "ALLOWANCE_CODE," +
                "PAGE," +
                "NO_ALERT," +
                "REASON_FLAG," +
                "CHILD_LEAVE," +
                "CHILD_SELECT," +
                "CHILD_YEAR," +
                "CHILD_MAX_NO," +
                "CHILD_NATIONALITY," +
                "CHILD_AGE_METH," +
                "CONSUME_ENT," +
                "ENABLELEAVEINFO," +
                "ENABLENOTIFYOTHER," +
                "CONFIRM_DATE_APPLY," +
                "SUPPDOC2," +
                "PCARD," +
                "RATETABLE," +
                "JOB_SYNC," +
                "JOBNO," +
                "JOBSITE," +
                "CLOCKS," +
                "SUP4," +
                "S_SUP4," +
                "HR_EMP_NO," +
                "SUP6," +
                "MONTH_APPLICABLE," +
                "SUP5," +
                "AUTO_APPROVED," +
                "CCEMP2," +
                "AUDIT_INFO," +
                 "CUSTOM_FLOW_TYPE," +
                "CUSTOM_FLOW_TABLE," +
                "CUSTOM_FLOW_FIELD," +
                "SUPERVISOR_CODE," +
                "SUPERVISOR_CODE2," +
                "SUPERVISOR_CODE3," +
                "DEPARTMENT," +
                "LOCK," +
                "LEAVE_SCHEME," +
                "COMPANY_CODE," +
                "CALCMETH," +
                "LINK1," +
                "GROUPCODE," +
                "ISACTIVE," +
                "IS_XMONTH," +
                "PAYGROUP," +
                "MINSAL," +
                "MAXSAL," +
                "CODE_COMPLETE1," +
                "CODE_COMPLETE2," +
                "CERTAPPR," +
                "S_SUP5," +
                "BLOCK_DATE_LEAVE," +
                "DECYTD," +
                "SUPERVISOR_CODE5," +
                "STIN5," +
                "STIN5_2," +
                "STIN5_3," +
                "SUPERVISOR_LIST5," +
                "SUPPDOC_REMINDER) VALUES (" +
                GetParamSyntax() + "CODE, " +
                GetParamSyntax() + "CATEGORY, " +
                GetParamSyntax() + "DESC, " +
                GetParamSyntax() + "METHOD, " +
                GetParamSyntax() + "DAY, " +
                GetParamSyntax() + "SELECTED, " +
                GetParamSyntax() + "ELVFLAG, " +
                GetParamSyntax() + "REFFLAG, " +
                GetParamSyntax() + "CONFIRM_APPLY, " +
                GetParamSyntax() + "LEVEL_1ST, " +
                GetParamSyntax() + "N1CLAIM, " +
                GetParamSyntax() + "N2CLAIM, " +
                GetParamSyntax() + "HR_ALERT, " +
                GetParamSyntax() + "HR_FIRST, " +
                GetParamSyntax() + "HR_APPR, " +
                GetParamSyntax() + "N3CLAIM, " +
                GetParamSyntax() + "PERIOD_APPLY, " +
                GetParamSyntax() + "PREVENT_APPLY, " +
                GetParamSyntax() + "NEXT_YR_ENTTL, " +
                GetParamSyntax() + "LEAVE_IND, " +
                GetParamSyntax() + "ADV_ON, " +
                GetParamSyntax() + "APY_MSG, " +
                GetParamSyntax() + "URGENTDY, " +
                GetParamSyntax() + "SATNUM, " +
                GetParamSyntax() + "MAXBF, " +
                GetParamSyntax() + "MAPFIELD, " +
                GetParamSyntax() + "VAR_BUDGET, " +
                GetParamSyntax() + "LONG_DESC, " +
                GetParamSyntax() + "MAPCLAIM, " +
                GetParamSyntax() + "AUTOAPPR, " +
                GetParamSyntax() + "PH, " +
                GetParamSyntax() + "CH, " +
                GetParamSyntax() + "SARS, " +
                GetParamSyntax() + "CC_GROUP, " +
                GetParamSyntax() + "MAX_MONTH, " +
                GetParamSyntax() + "FIL, " +
                GetParamSyntax() + "MAP_REL, " +
                GetParamSyntax() + "APPRFILE, " +
                GetParamSyntax() + "CDOON, " +
                GetParamSyntax() + "CCEMP, " +
                GetParamSyntax() + "APPRBYHR, " +
                GetParamSyntax() + "SUPPDOC_SENDDAY, " +
                GetParamSyntax() + "SUPPDOC_SENDHR, " +
                GetParamSyntax() + "SUPPDOC, " +
                GetParamSyntax() + "HALFNUM, " +
                GetParamSyntax() + "BLOCKLVL, " +
                GetParamSyntax() + "MAPCODE, " +
                GetParamSyntax() + "ALLOW_CODE, " +
                GetParamSyntax() + "SUP1, " +
                GetParamSyntax() + "SUP2, " +
                GetParamSyntax() + "S_SUP1, " +
                GetParamSyntax() + "S_SUP2, " +
                GetParamSyntax() + "BK_SUP1, " +
                GetParamSyntax() + "BK_SUP2, " +
                GetParamSyntax() + "SP_SUP, " +
                GetParamSyntax() + "SP_SUP2, " +
                GetParamSyntax() + "ID, " +
                GetParamSyntax() + "MCODE, " +
                GetParamSyntax() + "EAPP_SUP1, " +
                GetParamSyntax() + "EAPP_SUP2, " +
                GetParamSyntax() + "EAPP_SUP3, " +
                GetParamSyntax() + "EAPP_SUP4, " +
                GetParamSyntax() + "FULL_HALF, " +
                GetParamSyntax() + "BLOCKLVL_FIXED, " +
                GetParamSyntax() + "CC_REQUIRED, " +
                GetParamSyntax() + "HIDE_AMPM, " +
                GetParamSyntax() + "NATIONALITY, " +
                GetParamSyntax() + "ISENTITLED, " +
                GetParamSyntax() + "S_SUP3, " +
                GetParamSyntax() + "BK_SUP3, " +
                GetParamSyntax() + "SUP3, " +
                GetParamSyntax() + "SP_SUP3, " +
                GetParamSyntax() + "CATEGORY_CODE, " +
                GetParamSyntax() + "TEMPLATE_FILE, " +
                GetParamSyntax() + "FLOW_GROUP, " +
                GetParamSyntax() + "ALLOWANCE_CODE, " +
                GetParamSyntax() + "PAGE, " +
                GetParamSyntax() + "NO_ALERT, " +
                GetParamSyntax() + "REASON_FLAG, " +
                GetParamSyntax() + "CHILD_LEAVE, " +
                GetParamSyntax() + "CHILD_SELECT, " +
                GetParamSyntax() + "CHILD_YEAR, " +
                GetParamSyntax() + "CHILD_MAX_NO, " +
                GetParamSyntax() + "CHILD_NATIONALITY, " +
                GetParamSyntax() + "CHILD_AGE_METH, " +
                GetParamSyntax() + "CONSUME_ENT, " +
                GetParamSyntax() + "ENABLELEAVEINFO, " +
                GetParamSyntax() + "ENABLENOTIFYOTHER, " +
                GetParamSyntax() + "CONFIRM_DATE_APPLY, " +
                GetParamSyntax() + "SUPPDOC2, " +
                GetParamSyntax() + "PCARD, " +
                GetParamSyntax() + "RATETABLE, " +
                GetParamSyntax() + "JOB_SYNC, " +
                GetParamSyntax() + "JOBNO, " +
                GetParamSyntax() + "JOBSITE, " +
                GetParamSyntax() + "CLOCKS, " +
                GetParamSyntax() + "SUP4, " +
                GetParamSyntax() + "S_SUP4, " +
                GetParamSyntax() + "HR_EMP_NO, " +
                GetParamSyntax() + "SUP6, " +
                GetParamSyntax() + "MONTH_APPLICABLE, " +
                GetParamSyntax() + "SUP5, " +
                GetParamSyntax() + "AUTO_APPROVED, " +
                GetParamSyntax() + "CCEMP2, " +
                GetParamSyntax() + "AUDIT_INFO, " +
                 GetParamSyntax() + "CUSTOM_FLOW_TYPE, " +
                GetParamSyntax() + "CUSTOM_FLOW_TABLE, " +
                GetParamSyntax() + "CUSTOM_FLOW_FIELD, " +
                GetParamSyntax() + "SUPERVISOR_CODE, " +
                GetParamSyntax() + "SUPERVISOR_CODE2, " +
                GetParamSyntax() + "SUPERVISOR_CODE3, " +
                GetParamSyntax() + "DEPARTMENT, " +
                GetParamSyntax() + "LOCK, " +
                GetParamSyntax() + "LEAVE_SCHEME, " +
                GetParamSyntax() + "COMPANY_CODE, " +
                GetParamSyntax() + "CALCMETH, " +
                GetParamSyntax() + "LINK1, " +
                GetParamSyntax() + "GROUPCODE, " +
                GetParamSyntax() + "ISACTIVE, " +
                GetParamSyntax() + "IS_XMONTH, " +
                GetParamSyntax() + "PAYGROUP, " +
                GetParamSyntax() + "MINSAL, " +
                GetParamSyntax() + "MAXSAL, " +
                GetParamSyntax() + "CODE_COMPLETE1, " +
                  GetParamSyntax() + "CODE_COMPLETE2, " +
                  GetParamSyntax() + "CERTAPPR, " +
                  GetParamSyntax() + "S_SUP5, " +
                  GetParamSyntax() + "BLOCK_DATE_LEAVE, " +
                    GetParamSyntax() + "DECYTD, " +
                    GetParamSyntax() + "SUPERVISOR_CODE5, " +
                    GetParamSyntax() + "STIN5, " +
                    GetParamSyntax() + "STIN5_2, " +
                    GetParamSyntax() + "STIN5_3, " +
                GetParamSyntax() + "SUPERVISOR_LIST5, " +
                GetParamSyntax() + "SUPPDOC_REMINDER);";
            // The statement ends at SUPPDOC_REMINDER. A column added to the table and to param
            // also needs its name in the column list and its placeholder in the VALUES list here
            // before it is inserted.
            return cmd;

        }

        /// <summary>
        /// Builds an UPDATE that writes every listed column from param, including CODE, CATEGORY
        /// and ID, and finds the target row by CODE and CATEGORY, reusing the two placeholders from
        /// the SET list. Because both sides read the same values, assigning a new CODE through the
        /// setter makes the WHERE clause look for the new code rather than the one the row was
        /// loaded with.
        /// </summary>
        protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
        {
            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            // As in the INSERT, DESC is bracketed as a reserved word. Because of the WHERE clause,
            // each execution updates every row whose CODE and CATEGORY equal param's values, which
            // can be more than one row if the table allows duplicates of that pair.
            cmd.CommandText = "UPDATE CODE SET CODE=" + GetParamSyntax() + "CODE, CATEGORY=" + GetParamSyntax() + "CATEGORY, [DESC]=" + GetParamSyntax() + "DESC, METHOD=" + GetParamSyntax() + "METHOD, DAY=" + GetParamSyntax() + "DAY, SELECTED=" + GetParamSyntax() + "SELECTED, ELVFLAG=" + GetParamSyntax() + "ELVFLAG, REFFLAG=" + GetParamSyntax() + "REFFLAG, CONFIRM_APPLY=" + GetParamSyntax() + "CONFIRM_APPLY, LEVEL_1ST=" + GetParamSyntax() + "LEVEL_1ST, N1CLAIM=" + GetParamSyntax() + "N1CLAIM, N2CLAIM=" + GetParamSyntax() + "N2CLAIM, HR_ALERT=" + GetParamSyntax() + "HR_ALERT, HR_FIRST=" + GetParamSyntax() + "HR_FIRST, HR_APPR=" + GetParamSyntax() + "HR_APPR, N3CLAIM=" + GetParamSyntax() + "N3CLAIM, PERIOD_APPLY=" + GetParamSyntax() + "PERIOD_APPLY, PREVENT_APPLY=" + GetParamSyntax() + "PREVENT_APPLY, NEXT_YR_ENTTL=" + GetParamSyntax() + "NEXT_YR_ENTTL, LEAVE_IND=" + GetParamSyntax() + "LEAVE_IND, ADV_ON=" + GetParamSyntax() + "ADV_ON, APY_MSG=" + GetParamSyntax() + "APY_MSG, URGENTDY=" + GetParamSyntax() + "URGENTDY, SATNUM=" + GetParamSyntax() + "SATNUM, MAXBF=" + GetParamSyntax() + "MAXBF, MAPFIELD=" + GetParamSyntax() + "MAPFIELD, VAR_BUDGET=" + GetParamSyntax() + "VAR_BUDGET, LONG_DESC=" + GetParamSyntax() + "LONG_DESC, MAPCLAIM=" + GetParamSyntax() + "MAPCLAIM, AUTOAPPR=" + GetParamSyntax() + "AUTOAPPR, PH=" + GetParamSyntax() + "PH, CH=" + GetParamSyntax() + "CH, SARS=" + GetParamSyntax() + "SARS, CC_GROUP=" + GetParamSyntax() + "CC_GROUP, MAX_MONTH=" + GetParamSyntax() + "MAX_MONTH, FIL=" + GetParamSyntax() + "FIL, MAP_REL=" + GetParamSyntax() + "MAP_REL, APPRFILE=" + GetParamSyntax() + "APPRFILE, CDOON=" + GetParamSyntax() + "CDOON, CCEMP=" + GetParamSyntax() + "CCEMP, APPRBYHR=" + GetParamSyntax() + "APPRBYHR, SUPPDOC_SENDDAY=" + GetParamSyntax() + "SUPPDOC_SENDDAY, SUPPDOC_SENDHR=" + GetParamSyntax() + "SUPPDOC_SENDHR, SUPPDOC=" + GetParamSyntax() + "SUPPDOC, HALFNUM=" + GetParamSyntax() + "HALFNUM, BLOCKLVL=" + GetParamSyntax() + "BLOCKLVL, MAPCODE=" + GetParamSyntax() + "MAPCODE, ALLOW_CODE=" + GetParamSyntax() + "ALLOW_CODE, SUP1=" + GetParamSyntax() + "SUP1, SUP2=" + GetParamSyntax() + "SUP2, S_SUP1=" + GetParamSyntax() + "S_SUP1, S_SUP2=" + GetParamSyntax() + "S_SUP2, BK_SUP1=" + GetParamSyntax() + "BK_SUP1, BK_SUP2=" + GetParamSyntax() + "BK_SUP2, SP_SUP=" + GetParamSyntax() + "SP_SUP, SP_SUP2=" + GetParamSyntax() + "SP_SUP2, ID=" + GetParamSyntax() + "ID, MCODE=" + GetParamSyntax() + "MCODE, EAPP_SUP1=" + GetParamSyntax() + "EAPP_SUP1, EAPP_SUP2=" + GetParamSyntax() + "EAPP_SUP2, EAPP_SUP3=" + GetParamSyntax() + "EAPP_SUP3, EAPP_SUP4=" + GetParamSyntax() + "EAPP_SUP4, FULL_HALF=" + GetParamSyntax() + "FULL_HALF, BLOCKLVL_FIXED=" + GetParamSyntax() + "BLOCKLVL_FIXED, CC_REQUIRED=" + GetParamSyntax() + "CC_REQUIRED, HIDE_AMPM=" + GetParamSyntax() + "HIDE_AMPM, NATIONALITY=" + GetParamSyntax() + "NATIONALITY, ISENTITLED=" + GetParamSyntax() + "ISENTITLED, S_SUP3=" + GetParamSyntax() + "S_SUP3, BK_SUP3=" + GetParamSyntax() + "BK_SUP3, SUP3=" + GetParamSyntax() + "SUP3, SP_SUP3=" + GetParamSyntax() + "SP_SUP3, CATEGORY_CODE=" + GetParamSyntax() + "CATEGORY_CODE, TEMPLATE_FILE=" + GetParamSyntax() + "TEMPLATE_FILE, FLOW_GROUP=" + GetParamSyntax() + "FLOW_GROUP, ALLOWANCE_CODE=" + GetParamSyntax() + "ALLOWANCE_CODE, PAGE=" + GetParamSyntax() + "PAGE, NO_ALERT=" + GetParamSyntax() + "NO_ALERT, REASON_FLAG=" + GetParamSyntax() + "REASON_FLAG, CHILD_LEAVE=" + GetParamSyntax() + "CHILD_LEAVE, CHILD_SELECT=" + GetParamSyntax() + "CHILD_SELECT, CHILD_YEAR=" + GetParamSyntax() + "CHILD_YEAR, CHILD_MAX_NO=" + GetParamSyntax() + "CHILD_MAX_NO, CHILD_NATIONALITY=" + GetParamSyntax() + "CHILD_NATIONALITY, CHILD_AGE_METH=" + GetParamSyntax() + "CHILD_AGE_METH, CONSUME_ENT=" + GetParamSyntax() + "CONSUME_ENT, ENABLELEAVEINFO=" + GetParamSyntax() + "ENABLELEAVEINFO, ENABLENOTIFYOTHER=" + GetParamSyntax() + "ENABLENOTIFYOTHER, CONFIRM_DATE_APPLY=" + GetParamSyntax() + "CONFIRM_DATE_APPLY, SUPPDOC2=" + GetParamSyntax() + "SUPPDOC2, PCARD=" + GetParamSyntax() + "PCARD, RATETABLE=" + GetParamSyntax() + "RATETABLE, JOB_SYNC=" + GetParamSyntax() + "JOB_SYNC, JOBNO=" + GetParamSyntax() + "JOBNO, JOBSITE=" + GetParamSyntax() + "JOBSITE, CLOCKS=" + GetParamSyntax() + "CLOCKS, SUP4=" + GetParamSyntax() + "SUP4, S_SUP4=" + GetParamSyntax() + "S_SUP4, HR_EMP_NO=" + GetParamSyntax() + "HR_EMP_NO, SUP6=" + GetParamSyntax() + "SUP6, MONTH_APPLICABLE=" + GetParamSyntax() + "MONTH_APPLICABLE, SUP5=" + GetParamSyntax() + "SUP5, AUTO_APPROVED=" + GetParamSyntax() + "AUTO_APPROVED, CCEMP2=" + GetParamSyntax() + "CCEMP2, AUDIT_INFO=" + GetParamSyntax() + "AUDIT_INFO, CUSTOM_FLOW_TYPE=" + GetParamSyntax() + "CUSTOM_FLOW_TYPE, CUSTOM_FLOW_TABLE=" + GetParamSyntax() + "CUSTOM_FLOW_TABLE, CUSTOM_FLOW_FIELD=" + GetParamSyntax() + "CUSTOM_FLOW_FIELD, SUPERVISOR_CODE=" + GetParamSyntax() + "SUPERVISOR_CODE, SUPERVISOR_CODE2=" + GetParamSyntax() + "SUPERVISOR_CODE2, SUPERVISOR_CODE3=" + GetParamSyntax() + "SUPERVISOR_CODE3, DEPARTMENT=" + GetParamSyntax() + "DEPARTMENT, LOCK=" + GetParamSyntax() + "LOCK, LEAVE_SCHEME=" + GetParamSyntax() + "LEAVE_SCHEME, COMPANY_CODE=" + GetParamSyntax() + "COMPANY_CODE, CALCMETH=" + GetParamSyntax() + "CALCMETH, LINK1=" + GetParamSyntax() + "LINK1, GROUPCODE=" + GetParamSyntax() + "GROUPCODE, ISACTIVE=" + GetParamSyntax() + "ISACTIVE, IS_XMONTH=" + GetParamSyntax() + "IS_XMONTH, PAYGROUP=" + GetParamSyntax() + "PAYGROUP, MINSAL=" + GetParamSyntax() + "MINSAL, MAXSAL=" + GetParamSyntax() + "MAXSAL, CODE_COMPLETE1=" + GetParamSyntax() + "CODE_COMPLETE1, CODE_COMPLETE2=" + GetParamSyntax() + "CODE_COMPLETE2, CERTAPPR=" + GetParamSyntax() + "CERTAPPR, S_SUP5=" + GetParamSyntax() + "S_SUP5, BLOCK_DATE_LEAVE=" + GetParamSyntax() + "BLOCK_DATE_LEAVE, DECYTD=" + GetParamSyntax() + "DECYTD, SUPERVISOR_CODE5=" + GetParamSyntax() + "SUPERVISOR_CODE5, STIN5=" + GetParamSyntax() + "STIN5, STIN5_2=" + GetParamSyntax() + "STIN5_2, STIN5_3=" + GetParamSyntax() + "STIN5_3, SUPERVISOR_LIST5=" + GetParamSyntax() + "SUPERVISOR_LIST5, SUPPDOC_REMINDER=" + GetParamSyntax() + "SUPPDOC_REMINDER WHERE CODE=" + GetParamSyntax() + "CODE AND CATEGORY="+GetParamSyntax()+"CATEGORY;";
            return cmd;

        }

        /// <summary>
        /// Deletes by the CODE and CATEGORY values in param. The command is built from the whole
        /// param dictionary, although the statement refers only to those two placeholders.
        /// </summary>
        protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
        {

            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "DELETE FROM CODE WHERE CODE=" + GetParamSyntax() + "CODE AND CATEGORY="+GetParamSyntax()+"CATEGORY;";
            return cmd;

        }


        /// <summary>
        /// Builds, without running it, an UPDATE of the form UPDATE t SET [k1] = pk1, [k2] = pk2
        /// WHERE [c1] = pc1 AND [c2] = pc2, where p is the GetParamSyntax() prefix. Only the
        /// dictionary keys are used here; the values must be passed to ExecutePreparedStatement.
        /// For example, updateItems {DESC, DAY} with conditionItems {CODE} give UPDATE CODE SET
        /// [DESC] = pDESC, [DAY] = pDAY WHERE [CODE] = pCODE. tableName goes in as raw text without
        /// brackets.
        /// </summary>
        public string PrepareUpdateStatement(string tableName, Dictionary<string, object> updateItems, Dictionary<string, object> conditionItems)
        {
            StringBuilder sSQL = new StringBuilder("UPDATE");

            sSQL.Append(" ");
            sSQL.Append(tableName);
            sSQL.Append(" ");
            sSQL.Append("SET");
            sSQL.Append(" ");

            // nCount counts down so separators go only between items. With two items, the first
            // pass leaves 1 and appends ", ", and the second leaves 0 and appends nothing.
            int nCount = updateItems.Count;

            foreach (KeyValuePair<string, object> item in updateItems)
            {
                sSQL.Append("[");
                sSQL.Append(item.Key);
                sSQL.Append("]");
                sSQL.Append(" = ");
                sSQL.Append(GetParamSyntax());
                sSQL.Append(item.Key);
                nCount--;
                if (nCount > 0)
                    sSQL.Append(", ");
            }

            // A null conditionItems leaves out the WHERE clause, so the statement updates every
            // row of the table. An empty but non-null dictionary still appends WHERE with nothing
            // after it.
            if (conditionItems != null)
            {
                nCount = conditionItems.Count;
                sSQL.Append(" ");
                sSQL.Append("WHERE");
                sSQL.Append(" ");

                // Uses the same countdown as the SET list, joining conditions with AND so that all
                // must hold for a row to change. A key present in both dictionaries produces the
                // same placeholder in SET and WHERE, so one supplied value serves both.
                foreach (KeyValuePair<string, object> item in conditionItems)
                {
                    sSQL.Append("[");
                    sSQL.Append(item.Key);
                    sSQL.Append("]");
                    sSQL.Append(" = ");
                    sSQL.Append(GetParamSyntax());
                    sSQL.Append(item.Key);
                    nCount--;
                    if (nCount > 0)
                        sSQL.Append(" AND ");
                }
            }

            return sSQL.ToString();
        }

        /// <summary>
        /// Builds DELETE FROM t WHERE [c1] = pc1 AND ... from the keys of conditionItems, with p
        /// the GetParamSyntax() prefix. With a null conditionItems the result is DELETE FROM t with
        /// no WHERE clause, which removes every row when run. For example, conditions {CODE,
        /// CATEGORY} on table CODE give DELETE FROM CODE WHERE [CODE] = pCODE AND [CATEGORY] =
        /// pCATEGORY.
        /// </summary>
        public string PrepareDeleteStatement(string tableName, Dictionary<string, object> conditionItems)
        {
            StringBuilder sSQL = new StringBuilder("DELETE FROM");

            sSQL.Append(" ");
            sSQL.Append(tableName);

            // An empty but non-null dictionary still writes WHERE with nothing after it, as in
            // PrepareUpdateStatement.
            if (conditionItems != null)
            {
                int nCount = conditionItems.Count;
                sSQL.Append(" ");
                sSQL.Append("WHERE");
                sSQL.Append(" ");

                foreach (KeyValuePair<string, object> item in conditionItems)
                {
                    sSQL.Append("[");
                    sSQL.Append(item.Key);
                    sSQL.Append("]");
                    sSQL.Append(" = ");
                    sSQL.Append(GetParamSyntax());
                    sSQL.Append(item.Key);
                    nCount--;
                    if (nCount > 0)
                        sSQL.Append(" AND ");
                }
            }

            return sSQL.ToString();
        }

        /// <summary>
        /// Runs sSQL with parameters built from dParams on this object's connection and
        /// transaction, and returns only success or failure. The affected-row count from
        /// ExecuteNonQuery is discarded, so true also covers a statement that matched no rows.
        /// Throughout this class, dictionaries passed to CreateParameters are keyed with the
        /// GetParamSyntax() prefix already attached, matching the placeholders the Prepare methods
        /// write.
        /// </summary>
        public bool ExecutePreparedStatement(string sSQL, Dictionary<string, object> dParams)
        {
            // Starts as true and is set to false only in the catch.
            bool blnSucceed = true;

            // Parameter creation and command setup sit outside the try, so failures there reach
            // the caller as exceptions instead of turning into false.
            IDbCommand cmd = CreateParameters(dParams);
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = sSQL;
            cmd.Connection = this.GetConnection();
            cmd.Transaction = this.GetTransaction();

            // Any exception from executing the statement is caught here, so the caller sees false
            // and never the exception itself.
            try
            {
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                string errMsg = ex.Message;

                blnSucceed = false;
            }

            return blnSucceed;
        }

        /// <summary>
        /// Forms part of the key that Save's UPDATE and DELETE match on, together with CATEGORY.
        /// The getter returns "" whenever the read fails for any reason: no current row, a missing
        /// column, DBNull, or a deleted row.
        /// </summary>
        public virtual string CODE
        {
            get
            {
                try
                {
                    // The cast requires the stored value to be a string. DBNull or any other type
                    // throws, and the catch turns that into "".
                    return (string)currentRow[ColumnNames.CODE];
                }
                catch
                {
                    return "";
                }
            }
            // currentRow is written first. If it is null, the NullReferenceException stops the
            // setter before param changes, so the row and param stay in step. Writing to an
            // Unchanged row turns it Modified, which is what makes Save build an UPDATE.
            set
            {
                currentRow[ColumnNames.CODE] = value;
                param[GetParamSyntax() + "CODE"] = value;
            }
        }

       
        /// <summary>
        /// Column names that the properties use as DataRow indexers. Each equals the matching param
        /// key with the GetParamSyntax() prefix removed.
        /// </summary>
        public class ColumnNames
        {
            public const string CODE = "CODE";
            public const string CATEGORY = "CATEGORY";
            /// <summary>
            /// The DataTable column is named DESC without brackets. Only the SQL strings need it
            /// bracketed.
            /// </summary>
            public const string DESC = "DESC";
            public const string METHOD = "METHOD";
            public const string DAY = "DAY";
            public const string SELECTED = "SELECTED";
            public const string ELVFLAG = "ELVFLAG";
            public const string REFFLAG = "REFFLAG";
            public const string CONFIRM_APPLY = "CONFIRM_APPLY";
            public const string LEVEL_1ST = "LEVEL_1ST";
            public const string N1CLAIM = "N1CLAIM";
            public const string N2CLAIM = "N2CLAIM";
            public const string HR_ALERT = "HR_ALERT";
            public const string HR_FIRST = "HR_FIRST";
            public const string HR_APPR = "HR_APPR";
            public const string N3CLAIM = "N3CLAIM";
            public const string PERIOD_APPLY = "PERIOD_APPLY";
            public const string PREVENT_APPLY = "PREVENT_APPLY";
            public const string NEXT_YR_ENTTL = "NEXT_YR_ENTTL";
            public const string LEAVE_IND = "LEAVE_IND";
            public const string ADV_ON = "ADV_ON";
            public const string APY_MSG = "APY_MSG";
            public const string URGENTDY = "URGENTDY";
            public const string SATNUM = "SATNUM";
            public const string MAXBF = "MAXBF";
            public const string MAPFIELD = "MAPFIELD";
            public const string VAR_BUDGET = "VAR_BUDGET";
            public const string LONG_DESC = "LONG_DESC";
            public const string MAPCLAIM = "MAPCLAIM";
            public const string AUTOAPPR = "AUTOAPPR";
            public const string PH = "PH";
            public const string CH = "CH";
            public const string SARS = "SARS";
            public const string CC_GROUP = "CC_GROUP";
            public const string MAX_MONTH = "MAX_MONTH";
            public const string FIL = "FIL";
            public const string MAP_REL = "MAP_REL";
            public const string APPRFILE = "APPRFILE";
            public const string CDOON = "CDOON";
            public const string CCEMP = "CCEMP";
            public const string APPRBYHR = "APPRBYHR";
            public const string SUPPDOC_SENDDAY = "SUPPDOC_SENDDAY";
            public const string SUPPDOC_SENDHR = "SUPPDOC_SENDHR";
            public const string SUPPDOC = "SUPPDOC";
            public const string HALFNUM = "HALFNUM";
            public const string BLOCKLVL = "BLOCKLVL";
            public const string MAPCODE = "MAPCODE";
            public const string ALLOW_CODE = "ALLOW_CODE";
            public const string SUP1 = "SUP1";
            public const string SUP2 = "SUP2";
            public const string S_SUP1 = "S_SUP1";
            public const string S_SUP2 = "S_SUP2";
            public const string BK_SUP1 = "BK_SUP1";
            public const string BK_SUP2 = "BK_SUP2";
            public const string SP_SUP = "SP_SUP";
            public const string SP_SUP2 = "SP_SUP2";
            public const string ID = "ID";
            public const string MCODE = "MCODE";
            public const string EAPP_SUP1 = "EAPP_SUP1";
            public const string EAPP_SUP2 = "EAPP_SUP2";
            public const string EAPP_SUP3 = "EAPP_SUP3";
            public const string EAPP_SUP4 = "EAPP_SUP4";
            public const string FULL_HALF = "FULL_HALF";
            public const string BLOCKLVL_FIXED = "BLOCKLVL_FIXED";
            public const string CC_REQUIRED = "CC_REQUIRED";
            public const string HIDE_AMPM = "HIDE_AMPM";
            public const string NATIONALITY = "NATIONALITY";
            public const string ISENTITLED = "ISENTITLED";
            public const string S_SUP3 = "S_SUP3";
            public const string BK_SUP3 = "BK_SUP3";
            public const string SUP3 = "SUP3";
            public const string SP_SUP3 = "SP_SUP3";
            public const string CATEGORY_CODE = "CATEGORY_CODE";
            public const string TEMPLATE_FILE = "TEMPLATE_FILE";
            public const string FLOW_GROUP = "FLOW_GROUP";
            public const string ALLOWANCE_CODE = "ALLOWANCE_CODE";
            public const string PAGE = "PAGE";
            public const string NO_ALERT = "NO_ALERT";
            public const string REASON_FLAG = "REASON_FLAG";
            public const string CHILD_LEAVE = "CHILD_LEAVE";
            public const string CHILD_SELECT = "CHILD_SELECT";
            public const string CHILD_YEAR = "CHILD_YEAR";
            public const string CHILD_MAX_NO = "CHILD_MAX_NO";
            public const string CHILD_NATIONALITY = "CHILD_NATIONALITY";
            public const string CHILD_AGE_METH = "CHILD_AGE_METH";
            public const string CONSUME_ENT = "CONSUME_ENT";
            public const string ENABLELEAVEINFO = "ENABLELEAVEINFO";
            public const string ENABLENOTIFYOTHER = "ENABLENOTIFYOTHER";
            public const string CONFIRM_DATE_APPLY = "CONFIRM_DATE_APPLY";
            public const string SUPPDOC2 = "SUPPDOC2";
            public const string PCARD = "PCARD";
            public const string RATETABLE = "RATETABLE";
            public const string JOB_SYNC = "JOB_SYNC";
            public const string JOBNO = "JOBNO";
            public const string JOBSITE = "JOBSITE";
            public const string CLOCKS = "CLOCKS";
            public const string SUP4 = "SUP4";
            public const string S_SUP4 = "S_SUP4";
            public const string HR_EMP_NO = "HR_EMP_NO";
            public const string SUP6 = "SUP6";
            public const string MONTH_APPLICABLE = "MONTH_APPLICABLE";
            public const string SUP5 = "SUP5";
            public const string AUTO_APPROVED = "AUTO_APPROVED";
            public const string CCEMP2 = "CCEMP2";
            public const string AUDIT_INFO = "AUDIT_INFO";
            public const string CUSTOM_FLOW_TYPE = "CUSTOM_FLOW_TYPE";
            public const string CUSTOM_FLOW_TABLE = "CUSTOM_FLOW_TABLE";
            public const string CUSTOM_FLOW_FIELD = "CUSTOM_FLOW_FIELD";
            public const string SUPERVISOR_CODE = "SUPERVISOR_CODE";
            public const string SUPERVISOR_CODE2 = "SUPERVISOR_CODE2";
            public const string SUPERVISOR_CODE3 = "SUPERVISOR_CODE3";
            public const string DEPARTMENT = "DEPARTMENT";
            public const string LOCK = "LOCK";
            public const string LEAVE_SCHEME = "LEAVE_SCHEME";
            public const string COMPANY_CODE = "COMPANY_CODE";
            public const string CALCMETH = "CALCMETH";
            public const string LINK1 = "LINK1";
            public const string GROUPCODE = "GROUPCODE";
            public const string ISACTIVE = "ISACTIVE";
            public const string IS_XMONTH = "IS_XMONTH";
            public const string PAYGROUP = "PAYGROUP";
            public const string MINSAL = "MINSAL";
            public const string MAXSAL = "MAXSAL";
            public const string CODE_COMPLETE1 = "CODE_COMPLETE1";
            public const string CODE_COMPLETE2 = "CODE_COMPLETE2";
            public const string CERTAPPR = "CERTAPPR";
            public const string S_SUP5 = "S_SUP5";
            public const string BLOCK_DATE_LEAVE = "BLOCK_DATE_LEAVE";
            public const string DECYTD = "DECYTD";
            public const string SUPERVISOR_CODE5 = "SUPERVISOR_CODE5";
            public const string STIN5 = "STIN5";
            public const string STIN5_2 = "STIN5_2";
            public const string STIN5_3 = "STIN5_3";
            public const string SUPERVISOR_LIST5 = "SUPERVISOR_LIST5";
            public const string SUPPDOC_REMINDER = "SUPPDOC_REMINDER";
            public const string PERCENTS = "PERCENTS";
        }

        /// <summary>
        /// The second half of the CODE/CATEGORY key used by Save's UPDATE and DELETE. The
        /// one-argument LoadByKey filters on this column alone, and a failed read returns "".
        /// </summary>
        public virtual string CATEGORY
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.CATEGORY];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.CATEGORY] = value;
                param[GetParamSyntax() + "CATEGORY"] = value;
            }
        }        
      
        /// <summary>
        /// Looked up through the unbracketed ColumnNames.DESC, because DataRow column lookup needs
        /// no quoting. It returns "" for DBNull or when no current row exists.
        /// </summary>
        public virtual string DESC
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.DESC];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.DESC] = value;
                param[GetParamSyntax() + "DESC"] = value;
            }
        }        
      
        /// <summary>
        /// A plain string column. The setter updates both currentRow and the METHOD entry that
        /// Save's INSERT and UPDATE are built from.
        /// </summary>
        public virtual string METHOD
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.METHOD];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.METHOD] = value;
                param[GetParamSyntax() + "METHOD"] = value;
            }
        }        
      
        /// <summary>
        /// The getter unboxes to double, which only works when the column comes back as a Double. A
        /// Decimal or Single value fails the cast and reads as 0, the same as DBNull. For example,
        /// a stored 1.5 held as Double reads 1.5, but the same 1.5 held as Decimal reads 0.
        /// </summary>
        public virtual double DAY
        {
            get
            {
                try
                {
                    return (double)currentRow[ColumnNames.DAY];
                }
                catch
                {
                    return 0;
                }
            }
            // Puts a boxed Double into param, replacing the boxed int 0 that InitializeParam left
            // there.
            set
            {
                currentRow[ColumnNames.DAY] = value;
                param[GetParamSyntax() + "DAY"] = value;
            }
        }        
      
        /// <summary>
        /// String column. InitializeParam seeds it with "", so after a Save the next record's value
        /// starts as "" rather than null.
        /// </summary>
        public virtual string SELECTED
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.SELECTED];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.SELECTED] = value;
                param[GetParamSyntax() + "SELECTED"] = value;
            }
        }        
      
        /// <summary>
        /// Unboxes to int, so the column has to come back as Int32. An Int16 or Byte value fails
        /// the cast and reads as 0, which looks the same as a stored 0 or DBNull.
        /// </summary>
        public virtual int ELVFLAG
        {
            get
            {
                try
                {
                    return (int)currentRow[ColumnNames.ELVFLAG];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.ELVFLAG] = value;
                param[GetParamSyntax() + "ELVFLAG"] = value;
            }
        }        
      
        /// <summary>
        /// Int column read with the same exact-type unboxing as ELVFLAG. A 0 result can mean a
        /// stored zero, DBNull, or no current row.
        /// </summary>
        public virtual int REFFLAG
        {
            get
            {
                try
                {
                    return (int)currentRow[ColumnNames.REFFLAG];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.REFFLAG] = value;
                param[GetParamSyntax() + "REFFLAG"] = value;
            }
        }        
      
        /// <summary>
        /// Int column. CONFIRM_DATE_APPLY further down is a separate string column with its own
        /// key, so setting one never changes the other.
        /// </summary>
        public virtual int CONFIRM_APPLY
        {
            get
            {
                try
                {
                    return (int)currentRow[ColumnNames.CONFIRM_APPLY];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.CONFIRM_APPLY] = value;
                param[GetParamSyntax() + "CONFIRM_APPLY"] = value;
            }
        }        
      
        /// <summary>
        /// Int column. The setter throws NullReferenceException when there is no current row,
        /// before param is touched, so call AddNew or a load first.
        /// </summary>
        public virtual int LEVEL_1ST
        {
            get
            {
                try
                {
                    return (int)currentRow[ColumnNames.LEVEL_1ST];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.LEVEL_1ST] = value;
                param[GetParamSyntax() + "LEVEL_1ST"] = value;
            }
        }        
      
        /// <summary>
        /// One of three similarly named string columns, N1CLAIM, N2CLAIM and N3CLAIM, each with its
        /// own param key, so setting one never changes the others.
        /// </summary>
        public virtual string N1CLAIM
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.N1CLAIM];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.N1CLAIM] = value;
                param[GetParamSyntax() + "N1CLAIM"] = value;
            }
        }        
      
        /// <summary>
        /// String column. A value set here reaches the database only when Save runs while some row
        /// is Added or Modified.
        /// </summary>
        public virtual string N2CLAIM
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.N2CLAIM];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.N2CLAIM] = value;
                param[GetParamSyntax() + "N2CLAIM"] = value;
            }
        }        
      
        /// <summary>
        /// Int column. InitializeParam sets it back to 0 after every successful Save.
        /// </summary>
        public virtual int HR_ALERT
        {
            get
            {
                try
                {
                    return (int)currentRow[ColumnNames.HR_ALERT];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.HR_ALERT] = value;
                param[GetParamSyntax() + "HR_ALERT"] = value;
            }
        }        
      
        /// <summary>
        /// Int column read by exact Int32 unboxing. On rows loaded by
        /// LoadAllowanceCodeFromLeaveCategory it reads 0, because that query returns no value for
        /// it.
        /// </summary>
        public virtual int HR_FIRST
        {
            get
            {
                try
                {
                    return (int)currentRow[ColumnNames.HR_FIRST];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.HR_FIRST] = value;
                param[GetParamSyntax() + "HR_FIRST"] = value;
            }
        }        
      
        /// <summary>
        /// Int column. Writing it on a loaded Unchanged row marks the row Modified, so the next
        /// Save builds the update command.
        /// </summary>
        public virtual int HR_APPR
        {
            get
            {
                try
                {
                    return (int)currentRow[ColumnNames.HR_APPR];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.HR_APPR] = value;
                param[GetParamSyntax() + "HR_APPR"] = value;
            }
        }        
      
        /// <summary>
        /// String column. After DeleteCurrentRow the getter returns "", because a deleted row's
        /// current values can no longer be read.
        /// </summary>
        public virtual string N3CLAIM
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.N3CLAIM];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.N3CLAIM] = value;
                param[GetParamSyntax() + "N3CLAIM"] = value;
            }
        }        
      
        /// <summary>
        /// Int column that returns 0 on any failed read. The setter writes the row first and param
        /// second.
        /// </summary>
        public virtual int PERIOD_APPLY
        {
            get
            {
                try
                {
                    return (int)currentRow[ColumnNames.PERIOD_APPLY];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.PERIOD_APPLY] = value;
                param[GetParamSyntax() + "PERIOD_APPLY"] = value;
            }
        }        
      
        /// <summary>
        /// Int column. Save's commands are built from param, so a value set here stays in param
        /// after MoveNext has moved currentRow to another row.
        /// </summary>
        public virtual int PREVENT_APPLY
        {
            get
            {
                try
                {
                    return (int)currentRow[ColumnNames.PREVENT_APPLY];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.PREVENT_APPLY] = value;
                param[GetParamSyntax() + "PREVENT_APPLY"] = value;
            }
        }        
      
        /// <summary>
        /// Int column read by unboxing. DBNull reads as 0 and cannot be told apart from a stored
        /// zero through this property.
        /// </summary>
        public virtual int NEXT_YR_ENTTL
        {
            get
            {
                try
                {
                    return (int)currentRow[ColumnNames.NEXT_YR_ENTTL];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.NEXT_YR_ENTTL] = value;
                param[GetParamSyntax() + "NEXT_YR_ENTTL"] = value;
            }
        }        
      
        /// <summary>
        /// String column. The cast fails on any value that is not a string and then returns "".
        /// </summary>
        public virtual string LEAVE_IND
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.LEAVE_IND];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.LEAVE_IND] = value;
                param[GetParamSyntax() + "LEAVE_IND"] = value;
            }
        }        
      
        /// <summary>
        /// Int column. InitializeParam puts 0 back after each successful Save.
        /// </summary>
        public virtual int ADV_ON
        {
            get
            {
                try
                {
                    return (int)currentRow[ColumnNames.ADV_ON];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.ADV_ON] = value;
                param[GetParamSyntax() + "ADV_ON"] = value;
            }
        }        
      
        /// <summary>
        /// String column with no length check in this class, so any size limit is applied only by
        /// the database when Save runs.
        /// </summary>
        public virtual string APY_MSG
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.APY_MSG];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.APY_MSG] = value;
                param[GetParamSyntax() + "APY_MSG"] = value;
            }
        }        
      
        /// <summary>
        /// Int column. Reading it before any load or AddNew returns 0, because currentRow is null
        /// and the catch absorbs the NullReferenceException.
        /// </summary>
        public virtual int URGENTDY
        {
            get
            {
                try
                {
                    return (int)currentRow[ColumnNames.URGENTDY];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.URGENTDY] = value;
                param[GetParamSyntax() + "URGENTDY"] = value;
            }
        }        
      
        /// <summary>
        /// Int column with exact-type unboxing. A stored 2 returned as Int32 reads 2, but the same
        /// 2 returned as Int16 reads 0.
        /// </summary>
        public virtual int SATNUM
        {
            get
            {
                try
                {
                    return (int)currentRow[ColumnNames.SATNUM];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.SATNUM] = value;
                param[GetParamSyntax() + "SATNUM"] = value;
            }
        }        
      
        /// <summary>
        /// Double column. The getter needs a boxed Double and reads 0 otherwise, and
        /// InitializeParam seeds it with int 0.
        /// </summary>
        public virtual double MAXBF
        {
            get
            {
                try
                {
                    return (double)currentRow[ColumnNames.MAXBF];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.MAXBF] = value;
                param[GetParamSyntax() + "MAXBF"] = value;
            }
        }        
      
        /// <summary>
        /// String column returned exactly as stored, with any trailing spaces. Only the allowance
        /// query trims its two columns.
        /// </summary>
        public virtual string MAPFIELD
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.MAPFIELD];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.MAPFIELD] = value;
                param[GetParamSyntax() + "MAPFIELD"] = value;
            }
        }        
      
        /// <summary>
        /// Typed as string here, so the column has to come back as text to read as anything other
        /// than "".
        /// </summary>
        public virtual string VAR_BUDGET
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.VAR_BUDGET];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.VAR_BUDGET] = value;
                param[GetParamSyntax() + "VAR_BUDGET"] = value;
            }
        }        
      
        /// <summary>
        /// String column stored under its own key, separate from DESC. Setting one does not touch
        /// the other.
        /// </summary>
        public virtual string LONG_DESC
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.LONG_DESC];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.LONG_DESC] = value;
                param[GetParamSyntax() + "LONG_DESC"] = value;
            }
        }        
      
        /// <summary>
        /// String column. The getter reads the value the setter just wrote straight from
        /// currentRow, before any Save.
        /// </summary>
        public virtual string MAPCLAIM
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.MAPCLAIM];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.MAPCLAIM] = value;
                param[GetParamSyntax() + "MAPCLAIM"] = value;
            }
        }        
      
        /// <summary>
        /// Int column. AUTO_APPROVED further down is a separate string column with its own key.
        /// </summary>
        public virtual int AUTOAPPR
        {
            get
            {
                try
                {
                    return (int)currentRow[ColumnNames.AUTOAPPR];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.AUTOAPPR] = value;
                param[GetParamSyntax() + "AUTOAPPR"] = value;
            }
        }        
      
        /// <summary>
        /// Double column read by exact Double unboxing. It reads 0 for DBNull, for any other
        /// numeric type, or when there is no current row.
        /// </summary>
        public virtual double PH
        {
            get
            {
                try
                {
                    return (double)currentRow[ColumnNames.PH];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.PH] = value;
                param[GetParamSyntax() + "PH"] = value;
            }
        }        
      
        /// <summary>
        /// Double column handled exactly like PH, with its own param key and ColumnNames entry.
        /// </summary>
        public virtual double CH
        {
            get
            {
                try
                {
                    return (double)currentRow[ColumnNames.CH];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.CH] = value;
                param[GetParamSyntax() + "CH"] = value;
            }
        }        
      
        /// <summary>
        /// String column. Its getter, setter and param key follow the same pattern as the other
        /// text columns.
        /// </summary>
        public virtual string SARS
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.SARS];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.SARS] = value;
                param[GetParamSyntax() + "SARS"] = value;
            }
        }        
      
        /// <summary>
        /// String column. CC_REQUIRED further down is a separate string column with its own key.
        /// </summary>
        public virtual string CC_GROUP
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.CC_GROUP];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.CC_GROUP] = value;
                param[GetParamSyntax() + "CC_GROUP"] = value;
            }
        }        
      
        /// <summary>
        /// Double column. InitializeParam seeds it with int 0, so until the setter runs the value
        /// held in param is not a Double.
        /// </summary>
        public virtual double MAX_MONTH
        {
            get
            {
                try
                {
                    return (double)currentRow[ColumnNames.MAX_MONTH];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.MAX_MONTH] = value;
                param[GetParamSyntax() + "MAX_MONTH"] = value;
            }
        }        
      
        /// <summary>
        /// String column. Reading it on a Deleted row returns "" rather than the value it had
        /// before deletion.
        /// </summary>
        public virtual string FIL
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.FIL];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.FIL] = value;
                param[GetParamSyntax() + "FIL"] = value;
            }
        }        
      
        /// <summary>
        /// String column. The setter writes the row and then param, and neither write checks the
        /// value.
        /// </summary>
        public virtual string MAP_REL
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.MAP_REL];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.MAP_REL] = value;
                param[GetParamSyntax() + "MAP_REL"] = value;
            }
        }        
      
        /// <summary>
        /// String column returned as stored, or as "" when the read fails for any reason.
        /// </summary>
        public virtual string APPRFILE
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.APPRFILE];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.APPRFILE] = value;
                param[GetParamSyntax() + "APPRFILE"] = value;
            }
        }        
      
        /// <summary>
        /// Int column that requires exactly Int32 on read. Writing it marks an Unchanged row
        /// Modified.
        /// </summary>
        public virtual int CDOON
        {
            get
            {
                try
                {
                    return (int)currentRow[ColumnNames.CDOON];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.CDOON] = value;
                param[GetParamSyntax() + "CDOON"] = value;
            }
        }        
      
        /// <summary>
        /// String column. CCEMP2 further down is a separate string column with its own key.
        /// </summary>
        public virtual string CCEMP
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.CCEMP];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.CCEMP] = value;
                param[GetParamSyntax() + "CCEMP"] = value;
            }
        }        
      
        /// <summary>
        /// Int column. After a Save, InitializeParam resets it to 0 for the next record.
        /// </summary>
        public virtual int APPRBYHR
        {
            get
            {
                try
                {
                    return (int)currentRow[ColumnNames.APPRBYHR];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.APPRBYHR] = value;
                param[GetParamSyntax() + "APPRBYHR"] = value;
            }
        }        
      
        /// <summary>
        /// Int column. It and SUPPDOC_SENDHR are read and written independently, each under its own
        /// key.
        /// </summary>
        public virtual int SUPPDOC_SENDDAY
        {
            get
            {
                try
                {
                    return (int)currentRow[ColumnNames.SUPPDOC_SENDDAY];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.SUPPDOC_SENDDAY] = value;
                param[GetParamSyntax() + "SUPPDOC_SENDDAY"] = value;
            }
        }        
      
        /// <summary>
        /// Int column read by exact Int32 unboxing, so it reads 0 for DBNull.
        /// </summary>
        public virtual int SUPPDOC_SENDHR
        {
            get
            {
                try
                {
                    return (int)currentRow[ColumnNames.SUPPDOC_SENDHR];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.SUPPDOC_SENDHR] = value;
                param[GetParamSyntax() + "SUPPDOC_SENDHR"] = value;
            }
        }        
      
        /// <summary>
        /// Int column, while SUPPDOC2 and SUPPDOC_REMINDER further down are separate string
        /// columns.
        /// </summary>
        public virtual int SUPPDOC
        {
            get
            {
                try
                {
                    return (int)currentRow[ColumnNames.SUPPDOC];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.SUPPDOC] = value;
                param[GetParamSyntax() + "SUPPDOC"] = value;
            }
        }        
      
        /// <summary>
        /// Int column. The getter returns 0 when there is no current row, so check RowState or
        /// RowCount to tell an empty cursor from a stored zero.
        /// </summary>
        public virtual int HALFNUM
        {
            get
            {
                try
                {
                    return (int)currentRow[ColumnNames.HALFNUM];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.HALFNUM] = value;
                param[GetParamSyntax() + "HALFNUM"] = value;
            }
        }        
      
        /// <summary>
        /// Int column, while BLOCKLVL_FIXED further down is a separate string column.
        /// </summary>
        public virtual int BLOCKLVL
        {
            get
            {
                try
                {
                    return (int)currentRow[ColumnNames.BLOCKLVL];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.BLOCKLVL] = value;
                param[GetParamSyntax() + "BLOCKLVL"] = value;
            }
        }        
      
        /// <summary>
        /// String column that LoadByKey2 filters on together with CATEGORY. The setter only changes
        /// the row and param; it does not reload anything.
        /// </summary>
        public virtual string MAPCODE
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.MAPCODE];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.MAPCODE] = value;
                param[GetParamSyntax() + "MAPCODE"] = value;
            }
        }        
      
        /// <summary>
        /// String column. On rows from LoadAllowanceCodeFromLeaveCategory it holds the RTRIM
        /// result, so trailing spaces are gone there but kept after other loads.
        /// </summary>
        public virtual string ALLOW_CODE
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.ALLOW_CODE];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.ALLOW_CODE] = value;
                param[GetParamSyntax() + "ALLOW_CODE"] = value;
            }
        }        
      
        /// <summary>
        /// String column, the first of the SUP1 to SUP6 family, each with its own key and read the
        /// same way.
        /// </summary>
        public virtual string SUP1
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.SUP1];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.SUP1] = value;
                param[GetParamSyntax() + "SUP1"] = value;
            }
        }        
      
        /// <summary>
        /// String column. Setting it on a row reached by MoveNext marks that row Modified.
        /// </summary>
        public virtual string SUP2
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.SUP2];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.SUP2] = value;
                param[GetParamSyntax() + "SUP2"] = value;
            }
        }        
      
        /// <summary>
        /// String column. It has no shared state with SUP1 apart from currentRow and param.
        /// </summary>
        public virtual string S_SUP1
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.S_SUP1];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.S_SUP1] = value;
                param[GetParamSyntax() + "S_SUP1"] = value;
            }
        }        
      
        /// <summary>
        /// String column. It returns "" for DBNull, so a null value and an empty string look the
        /// same.
        /// </summary>
        public virtual string S_SUP2
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.S_SUP2];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.S_SUP2] = value;
                param[GetParamSyntax() + "S_SUP2"] = value;
            }
        }        
      
        /// <summary>
        /// String column. The setter throws NullReferenceException when there is no current row.
        /// </summary>
        public virtual string BK_SUP1
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.BK_SUP1];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.BK_SUP1] = value;
                param[GetParamSyntax() + "BK_SUP1"] = value;
            }
        }        
      
        /// <summary>
        /// String column. InitializeParam resets it to "" after each successful Save.
        /// </summary>
        public virtual string BK_SUP2
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.BK_SUP2];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.BK_SUP2] = value;
                param[GetParamSyntax() + "BK_SUP2"] = value;
            }
        }        
      
        /// <summary>
        /// String column, while SP_SUP2 and SP_SUP3 are separate columns with their own keys.
        /// </summary>
        public virtual string SP_SUP
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.SP_SUP];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.SP_SUP] = value;
                param[GetParamSyntax() + "SP_SUP"] = value;
            }
        }        
      
        /// <summary>
        /// String column returned as stored, or "" when the read fails.
        /// </summary>
        public virtual string SP_SUP2
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.SP_SUP2];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.SP_SUP2] = value;
                param[GetParamSyntax() + "SP_SUP2"] = value;
            }
        }        
      
        /// <summary>
        /// Read-only in this class. There is no setter, so the ID value comes only from
        /// InitializeParam or from a caller writing param, and that value is what INSERT and UPDATE
        /// write to the ID column.
        /// </summary>
        public virtual int ID
        {
            get
            {
                try
                {
                    return (int)currentRow[ColumnNames.ID];
                }
                catch
                {
                    return 0;
                }
            }            
        }
        /// <summary>
        /// String column. Writing it leaves CODE unchanged, since each property touches only its
        /// own column and key.
        /// </summary>
        public virtual string MCODE
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.MCODE];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.MCODE] = value;
                param[GetParamSyntax() + "MCODE"] = value;
            }
        }        
      
        /// <summary>
        /// String column, the first of EAPP_SUP1 to EAPP_SUP4, each read and written independently.
        /// </summary>
        public virtual string EAPP_SUP1
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.EAPP_SUP1];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.EAPP_SUP1] = value;
                param[GetParamSyntax() + "EAPP_SUP1"] = value;
            }
        }        
      
        /// <summary>
        /// String column. It reads "" on rows from LoadAllowanceCodeFromLeaveCategory.
        /// </summary>
        public virtual string EAPP_SUP2
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.EAPP_SUP2];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.EAPP_SUP2] = value;
                param[GetParamSyntax() + "EAPP_SUP2"] = value;
            }
        }        
      
        /// <summary>
        /// String column. The setter's value stays in param until InitializeParam runs after a
        /// successful Save.
        /// </summary>
        public virtual string EAPP_SUP3
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.EAPP_SUP3];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.EAPP_SUP3] = value;
                param[GetParamSyntax() + "EAPP_SUP3"] = value;
            }
        }        
      
        /// <summary>
        /// String column. The getter catches every exception, so even a missing column reads as ""
        /// instead of failing.
        /// </summary>
        public virtual string EAPP_SUP4
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.EAPP_SUP4];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.EAPP_SUP4] = value;
                param[GetParamSyntax() + "EAPP_SUP4"] = value;
            }
        }        
      
        /// <summary>
        /// String column returned as stored, with no trimming or validation in this class.
        /// </summary>
        public virtual string FULL_HALF
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.FULL_HALF];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.FULL_HALF] = value;
                param[GetParamSyntax() + "FULL_HALF"] = value;
            }
        }        
      
        /// <summary>
        /// Typed as string here, unlike the int BLOCKLVL column.
        /// </summary>
        public virtual string BLOCKLVL_FIXED
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.BLOCKLVL_FIXED];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.BLOCKLVL_FIXED] = value;
                param[GetParamSyntax() + "BLOCKLVL_FIXED"] = value;
            }
        }        
      
        /// <summary>
        /// String column. The setter marks an Unchanged row Modified so that Save builds the update
        /// command.
        /// </summary>
        public virtual string CC_REQUIRED
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.CC_REQUIRED];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.CC_REQUIRED] = value;
                param[GetParamSyntax() + "CC_REQUIRED"] = value;
            }
        }        
      
        /// <summary>
        /// String column. It reads "" when currentRow is null, so check RowState first to tell an
        /// empty cursor from an empty value.
        /// </summary>
        public virtual string HIDE_AMPM
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.HIDE_AMPM];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.HIDE_AMPM] = value;
                param[GetParamSyntax() + "HIDE_AMPM"] = value;
            }
        }        
      
        /// <summary>
        /// String column, while CHILD_NATIONALITY further down is a separate column with its own
        /// key.
        /// </summary>
        public virtual string NATIONALITY
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.NATIONALITY];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.NATIONALITY] = value;
                param[GetParamSyntax() + "NATIONALITY"] = value;
            }
        }        
      
        /// <summary>
        /// Typed as string here, so a value stored as Boolean fails the cast and reads "".
        /// </summary>
        public virtual string ISENTITLED
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.ISENTITLED];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.ISENTITLED] = value;
                param[GetParamSyntax() + "ISENTITLED"] = value;
            }
        }        
      
        /// <summary>
        /// String column, one of S_SUP1 to S_SUP5, each read and written independently.
        /// </summary>
        public virtual string S_SUP3
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.S_SUP3];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.S_SUP3] = value;
                param[GetParamSyntax() + "S_SUP3"] = value;
            }
        }        
      
        /// <summary>
        /// String column, one of BK_SUP1 to BK_SUP3. InitializeParam resets it to "" after Save.
        /// </summary>
        public virtual string BK_SUP3
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.BK_SUP3];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.BK_SUP3] = value;
                param[GetParamSyntax() + "BK_SUP3"] = value;
            }
        }        
      
        /// <summary>
        /// String column. The getter reads straight from currentRow, so it reflects unsaved setter
        /// writes.
        /// </summary>
        public virtual string SUP3
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.SUP3];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.SUP3] = value;
                param[GetParamSyntax() + "SUP3"] = value;
            }
        }        
      
        /// <summary>
        /// String column returned as stored, or "" when the read fails for any reason.
        /// </summary>
        public virtual string SP_SUP3
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.SP_SUP3];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.SP_SUP3] = value;
                param[GetParamSyntax() + "SP_SUP3"] = value;
            }
        }        
      
        /// <summary>
        /// String column, separate from CATEGORY. LoadByKey filters on CATEGORY, never on this
        /// column.
        /// </summary>
        public virtual string CATEGORY_CODE
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.CATEGORY_CODE];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.CATEGORY_CODE] = value;
                param[GetParamSyntax() + "CATEGORY_CODE"] = value;
            }
        }        
      
        /// <summary>
        /// String column. The setter stores the text as given, and no file or path check happens in
        /// this class.
        /// </summary>
        public virtual string TEMPLATE_FILE
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.TEMPLATE_FILE];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.TEMPLATE_FILE] = value;
                param[GetParamSyntax() + "TEMPLATE_FILE"] = value;
            }
        }        
      
        /// <summary>
        /// String column. Setting it changes only the row and param; nothing else in this class
        /// reads it.
        /// </summary>
        public virtual string FLOW_GROUP
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.FLOW_GROUP];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.FLOW_GROUP] = value;
                param[GetParamSyntax() + "FLOW_GROUP"] = value;
            }
        }        
      
        /// <summary>
        /// String column, separate from ALLOW_CODE. The allowance query reads ALLOW_CODE, not this
        /// column.
        /// </summary>
        public virtual string ALLOWANCE_CODE
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.ALLOWANCE_CODE];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.ALLOWANCE_CODE] = value;
                param[GetParamSyntax() + "ALLOWANCE_CODE"] = value;
            }
        }        
      
        /// <summary>
        /// String column. Reading it with no current row returns "".
        /// </summary>
        public virtual string PAGE
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.PAGE];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.PAGE] = value;
                param[GetParamSyntax() + "PAGE"] = value;
            }
        }        
      
        /// <summary>
        /// Typed as string here, so a stored numeric flag fails the cast and reads "".
        /// </summary>
        public virtual string NO_ALERT
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.NO_ALERT];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.NO_ALERT] = value;
                param[GetParamSyntax() + "NO_ALERT"] = value;
            }
        }        
      
        /// <summary>
        /// Int column. InitializeParam seeds it with 0 after each successful Save.
        /// </summary>
        public virtual int REASON_FLAG
        {
            get
            {
                try
                {
                    return (int)currentRow[ColumnNames.REASON_FLAG];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.REASON_FLAG] = value;
                param[GetParamSyntax() + "REASON_FLAG"] = value;
            }
        }        
      
        /// <summary>
        /// String column, one of the CHILD_ group, with its own key and ColumnNames entry.
        /// </summary>
        public virtual string CHILD_LEAVE
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.CHILD_LEAVE];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.CHILD_LEAVE] = value;
                param[GetParamSyntax() + "CHILD_LEAVE"] = value;
            }
        }        
      
        /// <summary>
        /// String column. It reads "" on a Deleted row.
        /// </summary>
        public virtual string CHILD_SELECT
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.CHILD_SELECT];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.CHILD_SELECT] = value;
                param[GetParamSyntax() + "CHILD_SELECT"] = value;
            }
        }        
      
        /// <summary>
        /// Int column read by exact Int32 unboxing, so a value returned as Int16 or Decimal reads
        /// 0.
        /// </summary>
        public virtual int CHILD_YEAR
        {
            get
            {
                try
                {
                    return (int)currentRow[ColumnNames.CHILD_YEAR];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.CHILD_YEAR] = value;
                param[GetParamSyntax() + "CHILD_YEAR"] = value;
            }
        }        
      
        /// <summary>
        /// Int column. A 0 result can also mean DBNull or no current row.
        /// </summary>
        public virtual int CHILD_MAX_NO
        {
            get
            {
                try
                {
                    return (int)currentRow[ColumnNames.CHILD_MAX_NO];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.CHILD_MAX_NO] = value;
                param[GetParamSyntax() + "CHILD_MAX_NO"] = value;
            }
        }        
      
        /// <summary>
        /// String column with its own key, separate from NATIONALITY.
        /// </summary>
        public virtual string CHILD_NATIONALITY
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.CHILD_NATIONALITY];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.CHILD_NATIONALITY] = value;
                param[GetParamSyntax() + "CHILD_NATIONALITY"] = value;
            }
        }        
      
        /// <summary>
        /// String column returned as stored, or "" when the read fails.
        /// </summary>
        public virtual string CHILD_AGE_METH
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.CHILD_AGE_METH];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.CHILD_AGE_METH] = value;
                param[GetParamSyntax() + "CHILD_AGE_METH"] = value;
            }
        }        
      
        /// <summary>
        /// String column. Setter writes to an Unchanged row make it Modified.
        /// </summary>
        public virtual string CONSUME_ENT
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.CONSUME_ENT];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.CONSUME_ENT] = value;
                param[GetParamSyntax() + "CONSUME_ENT"] = value;
            }
        }        
      
        /// <summary>
        /// Int column that InitializeParam resets to 0. The getter requires Int32.
        /// </summary>
        public virtual int ENABLELEAVEINFO
        {
            get
            {
                try
                {
                    return (int)currentRow[ColumnNames.ENABLELEAVEINFO];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.ENABLELEAVEINFO] = value;
                param[GetParamSyntax() + "ENABLELEAVEINFO"] = value;
            }
        }        
      
        /// <summary>
        /// Int column read and written exactly like ENABLELEAVEINFO, under its own key.
        /// </summary>
        public virtual int ENABLENOTIFYOTHER
        {
            get
            {
                try
                {
                    return (int)currentRow[ColumnNames.ENABLENOTIFYOTHER];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.ENABLENOTIFYOTHER] = value;
                param[GetParamSyntax() + "ENABLENOTIFYOTHER"] = value;
            }
        }        
      
        /// <summary>
        /// String column, separate from the int CONFIRM_APPLY column.
        /// </summary>
        public virtual string CONFIRM_DATE_APPLY
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.CONFIRM_DATE_APPLY];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.CONFIRM_DATE_APPLY] = value;
                param[GetParamSyntax() + "CONFIRM_DATE_APPLY"] = value;
            }
        }        
      
        /// <summary>
        /// String column, separate from the int SUPPDOC column.
        /// </summary>
        public virtual string SUPPDOC2
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.SUPPDOC2];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.SUPPDOC2] = value;
                param[GetParamSyntax() + "SUPPDOC2"] = value;
            }
        }        
      
        /// <summary>
        /// String column. Its value stays in param after the cursor moves until InitializeParam
        /// runs.
        /// </summary>
        public virtual string PCARD
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.PCARD];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.PCARD] = value;
                param[GetParamSyntax() + "PCARD"] = value;
            }
        }        
      
        /// <summary>
        /// String column. The getter catches every exception and returns "".
        /// </summary>
        public virtual string RATETABLE
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.RATETABLE];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.RATETABLE] = value;
                param[GetParamSyntax() + "RATETABLE"] = value;
            }
        }        
      
        /// <summary>
        /// Typed as string here, so a Boolean or numeric value fails the cast and reads "".
        /// </summary>
        public virtual string JOB_SYNC
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.JOB_SYNC];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.JOB_SYNC] = value;
                param[GetParamSyntax() + "JOB_SYNC"] = value;
            }
        }        
      
        /// <summary>
        /// String column returned exactly as stored.
        /// </summary>
        public virtual string JOBNO
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.JOBNO];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.JOBNO] = value;
                param[GetParamSyntax() + "JOBNO"] = value;
            }
        }        
      
        /// <summary>
        /// String column. The setter throws NullReferenceException with no current row, leaving
        /// param unchanged.
        /// </summary>
        public virtual string JOBSITE
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.JOBSITE];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.JOBSITE] = value;
                param[GetParamSyntax() + "JOBSITE"] = value;
            }
        }        
      
        /// <summary>
        /// Int column read by exact Int32 unboxing. InitializeParam seeds it with 0.
        /// </summary>
        public virtual int CLOCKS
        {
            get
            {
                try
                {
                    return (int)currentRow[ColumnNames.CLOCKS];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.CLOCKS] = value;
                param[GetParamSyntax() + "CLOCKS"] = value;
            }
        }        
      
        /// <summary>
        /// String column in the SUP1 to SUP6 family, with its own key.
        /// </summary>
        public virtual string SUP4
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.SUP4];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.SUP4] = value;
                param[GetParamSyntax() + "SUP4"] = value;
            }
        }        
      
        /// <summary>
        /// String column in the S_SUP family. It reads "" when the value is DBNull.
        /// </summary>
        public virtual string S_SUP4
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.S_SUP4];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.S_SUP4] = value;
                param[GetParamSyntax() + "S_SUP4"] = value;
            }
        }        
      
        /// <summary>
        /// String column. The value is stored as text, so any leading zeros are kept as written.
        /// </summary>
        public virtual string HR_EMP_NO
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.HR_EMP_NO];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.HR_EMP_NO] = value;
                param[GetParamSyntax() + "HR_EMP_NO"] = value;
            }
        }        
      
        /// <summary>
        /// String column. It reads "" on rows from LoadAllowanceCodeFromLeaveCategory.
        /// </summary>
        public virtual string SUP6
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.SUP6];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.SUP6] = value;
                param[GetParamSyntax() + "SUP6"] = value;
            }
        }        
      
        /// <summary>
        /// Typed as string here, so a numeric month value fails the cast and reads "".
        /// </summary>
        public virtual string MONTH_APPLICABLE
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.MONTH_APPLICABLE];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.MONTH_APPLICABLE] = value;
                param[GetParamSyntax() + "MONTH_APPLICABLE"] = value;
            }
        }        
      
        /// <summary>
        /// String column. InitializeParam resets it to "" after each successful Save.
        /// </summary>
        public virtual string SUP5
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.SUP5];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.SUP5] = value;
                param[GetParamSyntax() + "SUP5"] = value;
            }
        }        
      
        /// <summary>
        /// String column, separate from the int AUTOAPPR column.
        /// </summary>
        public virtual string AUTO_APPROVED
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.AUTO_APPROVED];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.AUTO_APPROVED] = value;
                param[GetParamSyntax() + "AUTO_APPROVED"] = value;
            }
        }        
      
        /// <summary>
        /// String column with its own key, separate from CCEMP.
        /// </summary>
        public virtual string CCEMP2
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.CCEMP2];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.CCEMP2] = value;
                param[GetParamSyntax() + "CCEMP2"] = value;
            }
        }        
      
        /// <summary>
        /// String column. The setter stores whatever text it is given, and this class adds nothing
        /// to it.
        /// </summary>
        public virtual string AUDIT_INFO
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.AUDIT_INFO];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.AUDIT_INFO] = value;
                param[GetParamSyntax() + "AUDIT_INFO"] = value;
            }
        }        
      
        /// <summary>
        /// String column, one of three CUSTOM_FLOW_ columns, each with its own key.
        /// </summary>
        public virtual string CUSTOM_FLOW_TYPE
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.CUSTOM_FLOW_TYPE];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.CUSTOM_FLOW_TYPE] = value;
                param[GetParamSyntax() + "CUSTOM_FLOW_TYPE"] = value;
            }
        }        
      
        /// <summary>
        /// String column. The getter returns "" when the read fails.
        /// </summary>
        public virtual string CUSTOM_FLOW_TABLE
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.CUSTOM_FLOW_TABLE];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.CUSTOM_FLOW_TABLE] = value;
                param[GetParamSyntax() + "CUSTOM_FLOW_TABLE"] = value;
            }
        }        
      
        /// <summary>
        /// String column. The setter marks an Unchanged row Modified.
        /// </summary>
        public virtual string CUSTOM_FLOW_FIELD
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.CUSTOM_FLOW_FIELD];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.CUSTOM_FLOW_FIELD] = value;
                param[GetParamSyntax() + "CUSTOM_FLOW_FIELD"] = value;
            }
        }        
      
        /// <summary>
        /// String column, with SUPERVISOR_CODE2, SUPERVISOR_CODE3 and SUPERVISOR_CODE5 as separate
        /// columns.
        /// </summary>
        public virtual string SUPERVISOR_CODE
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.SUPERVISOR_CODE];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.SUPERVISOR_CODE] = value;
                param[GetParamSyntax() + "SUPERVISOR_CODE"] = value;
            }
        }        
      
        /// <summary>
        /// String column read from currentRow, so it reflects unsaved setter writes.
        /// </summary>
        public virtual string SUPERVISOR_CODE2
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.SUPERVISOR_CODE2];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.SUPERVISOR_CODE2] = value;
                param[GetParamSyntax() + "SUPERVISOR_CODE2"] = value;
            }
        }        
      
        /// <summary>
        /// String column that reads "" when there is no current row.
        /// </summary>
        public virtual string SUPERVISOR_CODE3
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.SUPERVISOR_CODE3];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.SUPERVISOR_CODE3] = value;
                param[GetParamSyntax() + "SUPERVISOR_CODE3"] = value;
            }
        }        
      
        /// <summary>
        /// String column returned as stored, or "" on any failure.
        /// </summary>
        public virtual string DEPARTMENT
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.DEPARTMENT];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.DEPARTMENT] = value;
                param[GetParamSyntax() + "DEPARTMENT"] = value;
            }
        }        
      
        /// <summary>
        /// Typed as string here, so a Boolean value fails the cast and reads "".
        /// </summary>
        public virtual string LOCK
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.LOCK];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.LOCK] = value;
                param[GetParamSyntax() + "LOCK"] = value;
            }
        }        
      
        /// <summary>
        /// String column. The value stays in param after the cursor moves until InitializeParam
        /// runs.
        /// </summary>
        public virtual string LEAVE_SCHEME
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.LEAVE_SCHEME];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.LEAVE_SCHEME] = value;
                param[GetParamSyntax() + "LEAVE_SCHEME"] = value;
            }
        }        
      
        /// <summary>
        /// String column. The getter catches every exception and returns "".
        /// </summary>
        public virtual string COMPANY_CODE
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.COMPANY_CODE];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.COMPANY_CODE] = value;
                param[GetParamSyntax() + "COMPANY_CODE"] = value;
            }
        }        
      
        /// <summary>
        /// String column. InitializeParam resets it to "" after each successful Save.
        /// </summary>
        public virtual string CALCMETH
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.CALCMETH];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.CALCMETH] = value;
                param[GetParamSyntax() + "CALCMETH"] = value;
            }
        }        
      
        /// <summary>
        /// String column. It reads "" on a Deleted row.
        /// </summary>
        public virtual string LINK1
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.LINK1];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.LINK1] = value;
                param[GetParamSyntax() + "LINK1"] = value;
            }
        }        
      
        /// <summary>
        /// String column, with its own key, separate from PAYGROUP and FLOW_GROUP.
        /// </summary>
        public virtual string GROUPCODE
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.GROUPCODE];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.GROUPCODE] = value;
                param[GetParamSyntax() + "GROUPCODE"] = value;
            }
        }        
      
        /// <summary>
        /// Bool column. The getter unboxes to Boolean, so a value returned as an integer reads
        /// false, just like DBNull. InitializeParam never resets it, so its param value carries
        /// over from one Save to the next.
        /// </summary>
        public virtual bool ISACTIVE
        {
            get
            {
                try
                {
                    return (bool)currentRow[ColumnNames.ISACTIVE];
                }
                catch
                {
                    return false;
                }
            }
            set
            {
                currentRow[ColumnNames.ISACTIVE] = value;
                param[GetParamSyntax() + "ISACTIVE"] = value;
            }
        }        
      
        /// <summary>
        /// Bool column read like ISACTIVE. It is also left out of InitializeParam, so param keeps
        /// the last assigned value, or null if none was ever set.
        /// </summary>
        public virtual bool IS_XMONTH
        {
            get
            {
                try
                {
                    return (bool)currentRow[ColumnNames.IS_XMONTH];
                }
                catch
                {
                    return false;
                }
            }
            set
            {
                currentRow[ColumnNames.IS_XMONTH] = value;
                param[GetParamSyntax() + "IS_XMONTH"] = value;
            }
        }        
      
        /// <summary>
        /// String column that returns "" on any failed read.
        /// </summary>
        public virtual string PAYGROUP
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.PAYGROUP];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.PAYGROUP] = value;
                param[GetParamSyntax() + "PAYGROUP"] = value;
            }
        }        
      
        /// <summary>
        /// Double column. The getter requires a boxed Double, so a Decimal money column would read
        /// 0.
        /// </summary>
        public virtual double MINSAL
        {
            get
            {
                try
                {
                    return (double)currentRow[ColumnNames.MINSAL];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.MINSAL] = value;
                param[GetParamSyntax() + "MINSAL"] = value;
            }
        }        
      
        /// <summary>
        /// Double column read like MINSAL. No check in this class keeps MINSAL at or below MAXSAL.
        /// </summary>
        public virtual double MAXSAL
        {
            get
            {
                try
                {
                    return (double)currentRow[ColumnNames.MAXSAL];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow[ColumnNames.MAXSAL] = value;
                param[GetParamSyntax() + "MAXSAL"] = value;
            }
        }        
      
        /// <summary>
        /// String column. It and CODE_COMPLETE2 are independent, each with its own key.
        /// </summary>
        public virtual string CODE_COMPLETE1
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.CODE_COMPLETE1];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.CODE_COMPLETE1] = value;
                param[GetParamSyntax() + "CODE_COMPLETE1"] = value;
            }
        }        
      
        /// <summary>
        /// String column returned as stored, or "" on failure.
        /// </summary>
        public virtual string CODE_COMPLETE2
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.CODE_COMPLETE2];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.CODE_COMPLETE2] = value;
                param[GetParamSyntax() + "CODE_COMPLETE2"] = value;
            }
        }        
      
        /// <summary>
        /// String column. The setter marks an Unchanged row Modified.
        /// </summary>
        public virtual string CERTAPPR
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.CERTAPPR];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.CERTAPPR] = value;
                param[GetParamSyntax() + "CERTAPPR"] = value;
            }
        }        
      
        /// <summary>
        /// String column, the last of the S_SUP family. InitializeParam resets it to "".
        /// </summary>
        public virtual string S_SUP5
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.S_SUP5];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.S_SUP5] = value;
                param[GetParamSyntax() + "S_SUP5"] = value;
            }
        }        
      
        /// <summary>
        /// Typed as string here, so a DateTime value fails the cast and reads "".
        /// </summary>
        public virtual string BLOCK_DATE_LEAVE
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.BLOCK_DATE_LEAVE];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.BLOCK_DATE_LEAVE] = value;
                param[GetParamSyntax() + "BLOCK_DATE_LEAVE"] = value;
            }
        }        
      
        /// <summary>
        /// String column. It reads "" with no current row.
        /// </summary>
        public virtual string DECYTD
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.DECYTD];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.DECYTD] = value;
                param[GetParamSyntax() + "DECYTD"] = value;
            }
        }        
      
        /// <summary>
        /// String column, separate from SUPERVISOR_LIST5.
        /// </summary>
        public virtual string SUPERVISOR_CODE5
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.SUPERVISOR_CODE5];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.SUPERVISOR_CODE5] = value;
                param[GetParamSyntax() + "SUPERVISOR_CODE5"] = value;
            }
        }        
      
        /// <summary>
        /// String column. It and STIN5_2 and STIN5_3 each have their own key.
        /// </summary>
        public virtual string STIN5
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.STIN5];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.STIN5] = value;
                param[GetParamSyntax() + "STIN5"] = value;
            }
        }        
      
        /// <summary>
        /// String column returned as stored.
        /// </summary>
        public virtual string STIN5_2
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.STIN5_2];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.STIN5_2] = value;
                param[GetParamSyntax() + "STIN5_2"] = value;
            }
        }        
      
        /// <summary>
        /// String column. The getter catches every exception and returns "".
        /// </summary>
        public virtual string STIN5_3
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.STIN5_3];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.STIN5_3] = value;
                param[GetParamSyntax() + "STIN5_3"] = value;
            }
        }        
      
        /// <summary>
        /// String column. The setter stores the text as given, and no list parsing happens in this
        /// class.
        /// </summary>
        public virtual string SUPERVISOR_LIST5
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.SUPERVISOR_LIST5];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.SUPERVISOR_LIST5] = value;
                param[GetParamSyntax() + "SUPERVISOR_LIST5"] = value;
            }
        }        
      
        /// <summary>
        /// String column and the last column written by the INSERT. InitializeParam resets it to
        /// "".
        /// </summary>
        public virtual string SUPPDOC_REMINDER
        {
            get
            {
                try
                {
                    return (string)currentRow[ColumnNames.SUPPDOC_REMINDER];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow[ColumnNames.SUPPDOC_REMINDER] = value;
                param[GetParamSyntax() + "SUPPDOC_REMINDER"] = value;
            }
        }        
      
        /// <summary>
        /// Unlike the other numeric properties, this one converts instead of unboxing, so any
        /// numeric column type, or a numeric string, reads correctly. For example, a stored Decimal
        /// 12.5 reads 12.5, DBNull reads 0.0, and a non-numeric string throws inside the try and
        /// reads 0.
        /// </summary>
        public virtual double PERCENTS
        {
            get
            {
                try
                {
                    if (currentRow[ColumnNames.PERCENTS].ToString() == String.Empty)
                        return 0.0;
                    else
                        return Convert.ToDouble(currentRow[ColumnNames.PERCENTS]);
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                // Puts a boxed Double into param, replacing the empty string that InitializeParam
                // seeds for this key.
                currentRow[ColumnNames.PERCENTS] = value;
                param[GetParamSyntax() + "PERCENTS"] = value;
            }
        }


    }
}
