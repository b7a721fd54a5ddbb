/*
 * Maps the BANKTRX table to an in-memory DataSet and back, with one movable current row. Load
 * methods build parameterized SELECTs, fill the shared dataSet and point currentRow at the table's
 * first row; Rewind and MoveNext then walk the rows through the table's DefaultView. Property
 * setters write both currentRow and the param dictionary, and Save sends Added, Modified and
 * Deleted rows back through commands built from those values. The Direct methods skip the DataSet
 * and run one statement at once. The two amount columns go into SQL text through DoEncryptDecrypt
 * rather than being bound as parameters.
 */
using System;
using System.Data;
using Advantage.Data.Provider;
using System.Data.SqlClient;
using System.Collections;
using System.Collections.Generic;
using Lorrerex.PayrollCore.Connection;
namespace Lorrerex.PayrollCore.DataAccess
{
    /// <summary>
    /// Data access for BANKTRX payout lines. Each instance keeps one DataSet, a current row, and a
    /// param dictionary that the property setters fill. Save builds its insert command from that
    /// dictionary, and its update and delete commands from the changed row's values.
    /// </summary>
    public class _BANKTRX : myDBConnect
    {
        #region ColumnNames
        /// <summary>
        /// Constants whose values equal the BANKTRX column names used in the SQL text and as row
        /// indexers below.
        /// </summary>
        public class ColumnNames
        {
            public const string EMP_NO = "EMP_NO";//emp_no
            public const string PERIOD = "PERIOD";//period
            public const string CYCLE = "CYCLE";//cycle
            public const string BANK_AC_NO = "BANK_AC_NO";//bank_account_no
            public const string CURR_CODE = "CURR_CODE";//curr_code
            public const string TRAN_AMT = "TRAN_AMT";//tran_amt
            public const string BANK_AMT = "BANK_AMT";//bank_amt
            public const string EX_RATE = "EX_RATE";//ex_rate
            public const string MODIFIED_BY = "MODIFIED_BY";//modified_by
            public const string MODIFIED_DATE = "MODIFIED_DATE";//edit_date
            public const string BANK_ID = "BANK_ID";//bank_id
            public const string FIXED_AMT_INDICATOR = "FIXED_AMT_INDICATOR";//fixed_amt_indicator
            public const string BANK_NAME = "BANK_NAME";//bank_name
            public const string TRXID = "TRXID";//trxid
            public const string IS_DEFAULT = "IS_DEFAULT";//is_default
            public const string ID = "ID";//id
            public const string MULTI_CURR_FLAG = "MULTI_CURR_FLAG";//multi_curr_flag
            public const string ADJ_INDICATOR = "ADJ_INDICATOR";//adj_indicator
            public const string REMARKS = "REMARKS";//remarks
        }
        #endregion

        /// <summary>
        /// Optional; when set, every command built here runs in it, and LoadAll also takes its
        /// connection from it.
        /// </summary>
        public IDbTransaction transaction;
        /// <summary>
        /// Replaced by every load, the first AddNew on an empty DataSet, Save and the Direct
        /// methods, so it holds only the last adapter built.
        /// </summary>
        public IDbDataAdapter dataAdapter;
        /// <summary>
        /// Used by GetConnection in place of ActiveConnection when not null.
        /// </summary>
        public IDbConnection connection;
        /// <summary>
        /// WHERE 1=0 matches no row, so Fill with this text only creates the table and its columns;
        /// AddNew uses it to get a schema for new rows.
        /// </summary>
        private String SelectSQL = "SELECT * FROM BANKTRX WHERE 1=0";
        /// <summary>
        /// Target of every property get and set; it stays null until a load finds a row or AddNew
        /// or Rewind sets it, so a setter called before then throws NullReferenceException.
        /// </summary>
        private DataRow currentRow = null;
        /// <summary>
        /// Set by Rewind over the DefaultView and advanced by MoveNext.
        /// </summary>
        private IEnumerator enumerator = null;
        /// <summary>
        /// Every load fills into this one set, and Save, RowCount and the row walk all read its
        /// Tables[0].
        /// </summary>
        protected DataSet dataSet = new DataSet();
        /// <summary>
        /// Keys are GetParamSyntax() plus a column name. The constructor registers all nineteen, so
        /// the setters and InitializeParam can assign by indexer without adding keys. Save builds
        /// its insert from these values.
        /// </summary>
        public Dictionary<string, object> param = new Dictionary<string, object>();

        /// <summary>
        /// Only registers the keys, each with null; values stay null until a setter or
        /// InitializeParam runs. Dictionary.Add throws on a repeated key, so each column must
        /// appear once.
        /// </summary>
        public _BANKTRX()
        {
            param.Add(GetParamSyntax() + "EMP_NO", null);//emp_no
            param.Add(GetParamSyntax() + "PERIOD", null);//period
            param.Add(GetParamSyntax() + "CYCLE", null);//cycle
            param.Add(GetParamSyntax() + "BANK_AC_NO", null);//bank_account_no
            param.Add(GetParamSyntax() + "CURR_CODE", null);//curr_code
            param.Add(GetParamSyntax() + "TRAN_AMT", null);//tran_amt
            param.Add(GetParamSyntax() + "BANK_AMT", null);//bank_amt
            param.Add(GetParamSyntax() + "EX_RATE", null);//ex_rate
            param.Add(GetParamSyntax() + "MODIFIED_BY", null);//modified_by
            param.Add(GetParamSyntax() + "MODIFIED_DATE", null);//edit_date
            param.Add(GetParamSyntax() + "BANK_ID", null);//bank_id
            param.Add(GetParamSyntax() + "FIXED_AMT_INDICATOR", null);//fixed_amt_indicator
            param.Add(GetParamSyntax() + "BANK_NAME", null);//bank_name
            param.Add(GetParamSyntax() + "TRXID", null);//trxid
            param.Add(GetParamSyntax() + "IS_DEFAULT", null);//is_default
            param.Add(GetParamSyntax() + "ID", null);//id
            param.Add(GetParamSyntax() + "MULTI_CURR_FLAG", null);//multi_curr_flag
            param.Add(GetParamSyntax() + "ADJ_INDICATOR", null);//adj_indicator
            param.Add(GetParamSyntax() + "REMARKS", null);//remarks
        }

        /// <summary>
        /// Binds the instance to a caller's connection and transaction, so GetConnection and
        /// GetTransaction return them instead of ActiveConnection and null.
        /// </summary>
        public _BANKTRX(IDbConnection connection, IDbTransaction transaction) : this()
        {
            this.transaction = transaction;
            this.connection = connection;
        }

        #region InitializeParam
        /// <summary>
        /// Resets param to blank defaults after each successful Save, so the next insert does not
        /// carry the last row's values. Strings become "", the numbers including TRXID and ID
        /// become 0, and MODIFIED_DATE becomes 1 January 1900.
        /// </summary>
        public virtual void InitializeParam()
        {
            param[GetParamSyntax() + "EMP_NO"] = "";//emp_no
            param[GetParamSyntax() + "PERIOD"] = "";//period
            param[GetParamSyntax() + "CYCLE"] = "";//cycle
            param[GetParamSyntax() + "BANK_AC_NO"] = "";//bank_account_no
            param[GetParamSyntax() + "CURR_CODE"] = "";//curr_code
            param[GetParamSyntax() + "TRAN_AMT"] = 0;//tran_amt
            param[GetParamSyntax() + "BANK_AMT"] = 0;//bank_amt
            param[GetParamSyntax() + "EX_RATE"] = 0;//ex_rate
            param[GetParamSyntax() + "MODIFIED_BY"] = "";//modified_by
            // Day and month are both 01, so the result is 1 January 1900 whatever date order the
            // culture uses.
            param[GetParamSyntax() + "MODIFIED_DATE"] = DateTime.Parse("01/01/1900");//edit_date
            param[GetParamSyntax() + "BANK_ID"] = "";//bank_id
            param[GetParamSyntax() + "FIXED_AMT_INDICATOR"] = "";//fixed_amt_indicator
            param[GetParamSyntax() + "BANK_NAME"] = "";//bank_name
            param[GetParamSyntax() + "IS_DEFAULT"] = "";//is_default
            param[GetParamSyntax() + "TRXID"] = 0;//trxid
            param[GetParamSyntax() + "ID"] = 0;//id
            param[GetParamSyntax() + "MULTI_CURR_FLAG"] = "";//multi_curr_flag
            param[GetParamSyntax() + "ADJ_INDICATOR"] = "";//adj_indicator
            param[GetParamSyntax() + "REMARKS"] = "";//remarks
        }
        #endregion
        #region AddNew
        /// <summary>
        /// Appends a blank row in Added state and makes it current; the caller fills it through the
        /// setters and Save inserts it.
        /// </summary>
        public virtual void AddNew()
        {
            // Only the first call on an empty DataSet queries the database, and then only for the
            // schema. Later calls reuse Tables[0], including a table filled by an earlier load,
            // whose columns then come from GetBANKTRXQuery rather than SELECT *.
            if (dataSet.Tables.Count == 0)
            {
                IDbCommand SelectSQLCommand = GetCommand();
                // The schema read uses the same connection and transaction that Save will use
                // later.
                SelectSQLCommand.Connection = GetConnection();
                SelectSQLCommand.CommandType = CommandType.Text;
                SelectSQLCommand.Transaction = GetTransaction();
                SelectSQLCommand.CommandText = SelectSQL;
                dataAdapter = GetAdapter();
                dataAdapter.SelectCommand = SelectSQLCommand;
                dataAdapter.Fill(dataSet);
            }
            // NewRow takes the table's columns, so the setters can only name columns the schema
            // query returned.
            currentRow = dataSet.Tables[0].NewRow();
            dataSet.Tables[0].Rows.Add(currentRow);
        }
        #endregion
        #region GetQueryColumns
        /// <summary>
        /// Builds the SELECT column list from seventeen columns by name and the two amounts through
        /// DoEncryptDecrypt with true. The amount getters read columns named TRAN_AMT and BANK_AMT,
        /// so the text DoEncryptDecrypt returns has to yield columns with those names.
        /// </summary>
        protected string GetBANKTRXQuery()
        {
            string cols = " [ID] \r\n ,[EMP_NO]\r\n ,[PERIOD]\r\n ,[CYCLE]\r\n ,[BANK_AC_NO]\r\n ,[CURR_CODE]," + myDBConnect.DoEncryptDecrypt("BANK_AMT", true) + "\r\n ,[EX_RATE]\r\n ,[MODIFIED_BY]\r\n ,[MODIFIED_DATE]\r\n ,[BANK_ID]\r\n ,[FIXED_AMT_INDICATOR]\r\n ,[BANK_NAME]\r\n ,[TRXID]\r\n ,[IS_DEFAULT]\r\n ,[ADJ_INDICATOR]\r\n ,[MULTI_CURR_FLAG],REMARKS," + myDBConnect.DoEncryptDecrypt("TRAN_AMT", true) + "";
            return cols;
        }
        #endregion
        #region LoadAll
        /// <summary>
        /// Loads every BANKTRX row into the table, adding to the rows already there. It returns
        /// true when the table then holds any row.
        /// </summary>
        public virtual bool LoadAll()
        {
            bool found = false;
            string strsql = "SELECT " + GetBANKTRXQuery() + " FROM BANKTRX;";
            // This adapter is built from CONNECTSTRING, not from GetConnection. With a transaction,
            // its connection and transaction are taken from that transaction.
            dataAdapter = GetAdapter(strsql, this.CONNECTSTRING);
            if (transaction != null) dataAdapter.SelectCommand.Connection = transaction.Connection;
            dataAdapter.SelectCommand.Transaction = GetTransaction();
            dataAdapter.Fill(dataSet);
            // The test counts all rows in the table, so rows kept from an earlier load make it
            // true even when this query returned none.
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                found = true;
            }
            // Rewind moves currentRow to the first row of the DefaultView and starts the
            // enumerator, so MoveNext can walk the rows after this call.
            Rewind();
            return found;
        }
        #endregion
        #region LoadByKey
        /// <summary>
        /// Looks up one employee's lines for a period and cycle. Like every load here, it fills a
        /// local param dictionary rather than the field, so the values set for Save are left alone.
        /// </summary>
        public virtual bool LoadByKey(String PERIOD, String CYCLE, String EMPCODE)
        {
            bool found = false;
            // This local shadows the field; clearing it at the end has no effect on the field.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "PERIOD", PERIOD);
            param.Add(GetParamSyntax() + "CYCLE", CYCLE);
            param.Add(GetParamSyntax() + "EMPCODE", EMPCODE);

            IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.CommandType = CommandType.Text;
            // The employee code goes through a parameter named EMPCODE and is compared against the
            // EMP_NO column.
            cmd.CommandText = "SELECT  " + GetBANKTRXQuery() + "  FROM BANKTRX WHERE PERIOD=" + GetParamSyntax() + "PERIOD AND CYCLE=" + GetParamSyntax() + "CYCLE AND EMP_NO=" + GetParamSyntax() + "EMPCODE;";
            cmd.Transaction = GetTransaction();

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            // Fill appends to Tables[0] and nothing clears it first. After an earlier load,
            // Rows[0] is still the older first row, so currentRow need not be a row this query
            // returned.
            dataAdapter.Fill(dataSet);
            // found reflects the whole table's row count. These loads leave the enumerator as it
            // was, so Rewind is needed before MoveNext walks the new rows.
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                found = true;
            }
            param.Clear();
            return found;
        }

        /// <summary>
        /// Same lookup as the three-key LoadByKey, but it keeps only lines whose TRAN_AMT is not 0.
        /// </summary>
        public virtual bool LoadByKeyHaveAmount(String PERIOD, String CYCLE, String EMPCODE)
        {
            bool found = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "PERIOD", PERIOD);
            param.Add(GetParamSyntax() + "CYCLE", CYCLE);
            param.Add(GetParamSyntax() + "EMPCODE", EMPCODE);

            IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.CommandType = CommandType.Text;
            // The amount test runs on the stored column, not on the DoEncryptDecrypt form in the
            // select list.
            cmd.CommandText = "SELECT  " + GetBANKTRXQuery() + "  FROM BANKTRX WHERE PERIOD=" + GetParamSyntax() + "PERIOD AND CYCLE=" + GetParamSyntax() + "CYCLE AND EMP_NO=" + GetParamSyntax() + "EMPCODE AND TRAN_AMT <> 0;";
            cmd.Transaction = GetTransaction();

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                found = true;
            }
            param.Clear();
            return found;
        }

        /// <summary>
        /// Narrows the three-key lookup to one BANK_ID; the TRANSTYPE argument is bound to the
        /// BANK_ID parameter.
        /// </summary>
        public virtual bool LoadByKey(String PERIOD, String CYCLE, String EMPCODE, String TRANSTYPE)
        {
            bool found = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "PERIOD", PERIOD);
            param.Add(GetParamSyntax() + "CYCLE", CYCLE);
            param.Add(GetParamSyntax() + "EMPCODE", EMPCODE);
            param.Add(GetParamSyntax() + "BANK_ID", TRANSTYPE);


            IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "SELECT  " + GetBANKTRXQuery() + "  FROM BANKTRX WHERE PERIOD=" + GetParamSyntax() + "PERIOD AND CYCLE=" + GetParamSyntax() + "CYCLE AND EMP_NO=" + GetParamSyntax() + "EMPCODE AND BANK_ID=" + GetParamSyntax() + "BANK_ID;";
            cmd.Transaction = GetTransaction();

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                found = true;
            }
            param.Clear();
            return found;
        }

        /// <summary>
        /// Narrows the three-key lookup to one TRXID, bound as an int.
        /// </summary>
        public virtual bool LoadByKey(String PERIOD, String CYCLE, String EMPCODE, int TRXID)
        {
            bool found = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "PERIOD", PERIOD);
            param.Add(GetParamSyntax() + "CYCLE", CYCLE);
            param.Add(GetParamSyntax() + "EMPCODE", EMPCODE);
            param.Add(GetParamSyntax() + "TRXID", TRXID);

            IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "SELECT  " + GetBANKTRXQuery() + "  FROM BANKTRX WHERE PERIOD=" + GetParamSyntax() + "PERIOD AND CYCLE=" + GetParamSyntax() + "CYCLE AND EMP_NO=" + GetParamSyntax() + "EMPCODE AND TRXID=" + GetParamSyntax() + "TRXID;";
            cmd.Transaction = GetTransaction();

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                found = true;
            }
            param.Clear();
            return found;
        }

        /// <summary>
        /// Narrows the three-key lookup to one bank and one account number.
        /// </summary>
        public virtual bool LoadByKey(String PERIOD, String CYCLE, String EMPCODE, string BANKID, string BANKACCOUNT)
        {
            // CASH and CHEQ are turned into "". For example, BANKACCOUNT "CASH" searches for
            // BANK_AC_NO equal to an empty string.
            if (BANKACCOUNT == "CASH" || BANKACCOUNT == "CHEQ")
                BANKACCOUNT = "";
            bool found = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "PERIOD", PERIOD);
            param.Add(GetParamSyntax() + "CYCLE", CYCLE);
            param.Add(GetParamSyntax() + "EMPCODE", EMPCODE);
            param.Add(GetParamSyntax() + "BANK_ID", BANKID);
            param.Add(GetParamSyntax() + "BANK_AC_NO", BANKACCOUNT);

            IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "SELECT  " + GetBANKTRXQuery() + "  FROM BANKTRX WHERE PERIOD=" + GetParamSyntax() + "PERIOD AND CYCLE=" + GetParamSyntax() +
                "CYCLE AND EMP_NO=" + GetParamSyntax() + "EMPCODE AND BANK_ID=" + GetParamSyntax() + "BANK_ID AND BANK_AC_NO=" + GetParamSyntax() + "BANK_AC_NO";
            cmd.Transaction = GetTransaction();

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;

            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                found = true;
            }
            param.Clear();
            return found;
        }

        /// <summary>
        /// Narrows the three-key lookup to rows holding the given MULTI_CURR_FLAG.
        /// </summary>
        public virtual bool LoadByKeyMultiCurrency(String PERIOD, String CYCLE, String EMPCODE, String MULTI_CURR_FLAG)
        {
            bool found = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "PERIOD", PERIOD);
            param.Add(GetParamSyntax() + "CYCLE", CYCLE);
            param.Add(GetParamSyntax() + "EMPCODE", EMPCODE);
            param.Add(GetParamSyntax() + "MULTI_CURR_FLAG", MULTI_CURR_FLAG);

            IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "SELECT  " + GetBANKTRXQuery() + "  FROM BANKTRX WHERE PERIOD=" + GetParamSyntax() + "PERIOD AND CYCLE=" + GetParamSyntax() + "CYCLE AND EMP_NO=" + GetParamSyntax() + "EMPCODE AND MULTI_CURR_FLAG=" + GetParamSyntax() + "MULTI_CURR_FLAG;";
            cmd.Transaction = GetTransaction();

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                found = true;
            }
            param.Clear();
            return found;
        }

        /// <summary>
        /// IS_DEFAULT is always bound to "T", so only rows holding exactly "T" match.
        /// </summary>
        public virtual bool LoadByIsDefault(String PERIOD, String CYCLE, String EMPCODE)
        {
            bool found = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "PERIOD", PERIOD);
            param.Add(GetParamSyntax() + "CYCLE", CYCLE);
            param.Add(GetParamSyntax() + "EMPCODE", EMPCODE);
            param.Add(GetParamSyntax() + "IS_DEFAULT", "T");

            IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "SELECT  " + GetBANKTRXQuery() + "  FROM BANKTRX WHERE PERIOD=" + GetParamSyntax() + "PERIOD AND CYCLE=" + GetParamSyntax() + "CYCLE AND EMP_NO=" + GetParamSyntax() + "EMPCODE AND IS_DEFAULT=" + GetParamSyntax() + "IS_DEFAULT;";
            cmd.Transaction = GetTransaction();

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                found = true;
            }
            param.Clear();
            return found;
        }

        /// <summary>
        /// Loads the row or rows whose ID equals the argument.
        /// </summary>
        public virtual bool LoadByKey(int ID)
        {
            bool found = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "ID", ID);

            IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "SELECT  " + GetBANKTRXQuery() + "  FROM BANKTRX WHERE ID = " + GetParamSyntax() + "ID;";
            cmd.Transaction = GetTransaction();

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                found = true;
            }
            param.Clear();
            return found;
        }
        #endregion
        #region Save
        /// <summary>
        /// Writes the pending changes in Tables[0] back to BANKTRX. Rows in Unchanged state are
        /// ignored, and the adapter runs no command for them.
        /// </summary>
        public virtual void Save()
        {
            bool b_insert = false;
            bool b_update = false;
            bool b_delete = false;
            DataRow updRow = null;
            try
            {
                // Tables[0] must exist, so AddNew or a load has to come first; otherwise the index
                // throws and the catch below rewraps the error.
                if (dataSet.Tables[0].Rows.Count > 0)
                {
                    // The scan only sets flags; updRow ends as the last Modified row met in table
                    // order.
                    foreach (DataRow row in dataSet.Tables[0].Rows)
                    {
                        switch (row.RowState)
                        {
                            case DataRowState.Added:
                                b_insert = true;
                                break;
                            case DataRowState.Modified:
                                b_update = true;
                                updRow = row;
                                break;
                            case DataRowState.Deleted:
                                b_delete = true;
                                break;
                        }
                    }
                }

                // A fresh adapter is used, so the SelectCommand from the last load is not reused
                // here.
                dataAdapter = GetAdapter();
                if (b_insert)
                {
                    // One insert, update or delete command is built per Save. The insert uses the
                    // param values as they stand now, the update the values of the last Modified
                    // row: every Added or Modified row in the table is sent through that same
                    // command with those same values. The delete reads each Deleted row's own ID.
                    dataAdapter.InsertCommand = CreateInsertCommand(param);
                    dataAdapter.InsertCommand.Connection = GetConnection();
                    dataAdapter.InsertCommand.Transaction = GetTransaction();
                }
                if (b_update)
                {
                    // RowParam gives the update the Modified row's own values, including its ID
                    // for the WHERE clause, instead of param's values.
                    dataAdapter.UpdateCommand = CreateUpdateCommand(RowParam(updRow));
                    dataAdapter.UpdateCommand.Connection = GetConnection();
                    dataAdapter.UpdateCommand.Transaction = GetTransaction();
                }
                if (b_delete)
                {
                    // A Deleted row keeps only its Original values, and reading its Current
                    // version throws. For that reason BindToColumns is given the Original version.
                    dataAdapter.DeleteCommand = CreateDeleteCommand(ResetDictionaryNulls(param));
                    BindToColumns(dataAdapter.DeleteCommand, dataSet.Tables[0], DataRowVersion.Original);
                    dataAdapter.DeleteCommand.Connection = GetConnection();
                    dataAdapter.DeleteCommand.Transaction = GetTransaction();
                }
                // Update runs the commands set above for each changed row. By the adapter's
                // default it then accepts the changes, so rows become Unchanged and deleted rows
                // leave the table.
                dataAdapter.Update(dataSet);
                // Runs only after Update succeeds; if Update throws, param keeps the values the
                // setters gave it.
                InitializeParam();
            }
            catch (Exception ex)
            {
                // Only the message is carried into the new exception; the original exception is
                // not attached as its inner exception.
                throw new Exception("Error found with details: \n\t" + ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// A copy of param holding row's values: the update writes the two amounts as inline text,
        /// which binding the parameters to the row's columns cannot reach.
        /// </summary>
        private Dictionary<string, object> RowParam(DataRow row)
        {
            // Starting from a copy keeps every key the row has no column for, and leaves the field
            // param untouched.
            Dictionary<string, object> values = new Dictionary<string, object>(param);
            // Only columns that have a matching key are copied in; a null row value arrives as
            // DBNull.
            foreach (DataColumn col in row.Table.Columns)
                if (values.ContainsKey(GetParamSyntax() + col.ColumnName))
                    values[GetParamSyntax() + col.ColumnName] = row[col];
            return values;
        }

        /// <summary>
        /// Returns the constructor's connection when one was given, else ActiveConnection.
        /// </summary>
        public IDbConnection GetConnection()
        {
            if (connection != null)
                return connection;
            else
                return ActiveConnection;
        }

        /// <summary>
        /// Null unless the two-argument constructor or the public field set it; commands then carry
        /// no transaction.
        /// </summary>
        public IDbTransaction GetTransaction()
        {
            return transaction;
        }

        #region DeleteCurrentRow
        /// <summary>
        /// Only marks the row as Deleted. The row is removed from the database at the next Save, by
        /// the ID value held in the row.
        /// </summary>
        public virtual void DeleteCurrentRow()
        {
            // With no current row this does nothing. After Delete, an Added row leaves the table
            // at once, while a loaded row stays in Deleted state until Save.
            if (currentRow != null)
            {
                currentRow.Delete();
            }
        }
        #endregion

        #region DeleteDirect1
        /// <summary>
        /// Deletes every line of one employee for a period and cycle directly in the database,
        /// without touching the DataSet.
        /// </summary>
        public virtual bool DeleteDirect1(String PERIOD, String CYCLE, String EMPCODE)
        {
            bool found = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "PERIOD", PERIOD);
            param.Add(GetParamSyntax() + "CYCLE", CYCLE);
            param.Add(GetParamSyntax() + "EMPCODE", EMPCODE);

            try
            {
                IDbCommand cmd = CreateParameters(param);
                cmd.Connection = GetConnection();
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = "DELETE FROM BANKTRX WHERE PERIOD=" + GetParamSyntax() + "PERIOD AND CYCLE=" + GetParamSyntax() + "CYCLE AND EMP_NO=" + GetParamSyntax() + "EMPCODE " + "";
                cmd.Transaction = GetTransaction();

                dataAdapter = GetAdapter();
                dataAdapter.DeleteCommand = cmd;
                // Runs at once and drops the affected-row count, so true means the statement ran,
                // not that any row matched. Any exception is swallowed and gives false.
                dataAdapter.DeleteCommand.ExecuteNonQuery();
                param.Clear();
                found = true;
            }
            catch
            {
                // DO NOTHING
            }
            return found;
        }

        /// <summary>
        /// Same delete, narrowed to one bank and account. Unlike the account lookup, CASH or CHEQ
        /// are passed as given rather than turned into "".
        /// </summary>
        public virtual bool DeleteDirect1(String PERIOD, String CYCLE, String EMPCODE, String BankCode, String BankAccountNo)
        {
            bool found = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "PERIOD", PERIOD);
            param.Add(GetParamSyntax() + "CYCLE", CYCLE);
            param.Add(GetParamSyntax() + "EMPCODE", EMPCODE);
            param.Add(GetParamSyntax() + "BANK_ID", BankCode);
            param.Add(GetParamSyntax() + "BANK_AC_NO", BankAccountNo);

            try
            {
                IDbCommand cmd = CreateParameters(param);
                cmd.Connection = GetConnection();
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = "DELETE FROM BANKTRX WHERE PERIOD=" + GetParamSyntax() + "PERIOD AND CYCLE=" + GetParamSyntax() + "CYCLE AND EMP_NO=" + GetParamSyntax() + "EMPCODE AND BANK_ID=" + GetParamSyntax() + "BANK_ID AND BANK_AC_NO=" + GetParamSyntax() + "BANK_AC_NO";
                cmd.Transaction = GetTransaction();

                dataAdapter = GetAdapter();
                dataAdapter.DeleteCommand = cmd;
                dataAdapter.DeleteCommand.ExecuteNonQuery();
                param.Clear();
                found = true;
            }
            catch
            {
                // DO NOTHING
            }
            return found;
        }
        #endregion

        #region UpdateDirect1
        /// <summary>
        /// Sets the two amounts of one row by ID directly in the database. Here both amounts are
        /// bound as parameters, whereas Save writes them through DoEncryptDecrypt text.
        /// </summary>
        public virtual bool UpdateDirect1(double Amount, double BankAmount, int ID)
        {
            bool found = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "TRAN_AMT", Amount);
            param.Add(GetParamSyntax() + "BANK_AMT", BankAmount);
            param.Add(GetParamSyntax() + "ID", ID);

            string p_sql;
            p_sql = "UPDATE BANKTRX SET TRAN_AMT= " + GetParamSyntax() + "TRAN_AMT," +
                "BANK_AMT= " + GetParamSyntax() + "BANK_AMT  WHERE ID=" + GetParamSyntax() + "ID";

            try
            {
                IDbCommand cmd = CreateParameters(param);
                cmd.Connection = GetConnection();
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = p_sql;
                cmd.Transaction = GetTransaction();

                dataAdapter = GetAdapter();
                dataAdapter.UpdateCommand = cmd;
                // Rows already in the DataSet keep their old amounts. On failure the exception's
                // message is read into a local and discarded, so a failure shows only as false.
                dataAdapter.UpdateCommand.ExecuteNonQuery();

                param.Clear();
                found = true;
            }
            catch (Exception ex)
            {
                string Message = ex.Message;
            }
            return found;
        }
        #endregion

        #region RowState
        /// <summary>
        /// Gives the current row's state, or Detached when there is no current row, such as after
        /// Rewind on an empty table.
        /// </summary>
        public DataRowState RowState()
        {
            if (dataSet.Tables[0] != null && currentRow != null)
            {
                return currentRow.RowState;
            }
            else
            {
                return DataRowState.Detached;
            }
        }
        #endregion
        #region RowCount
        //GET ROW COUNT
        public int RowCount
        {
            get
            {
                int rCount = 0;
                if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
                {
                    // DefaultView shows current rows only, so a row marked Deleted is not counted.
                    // Two loaded rows with one deleted give 1 before Save.
                    rCount = dataSet.Tables[0].DefaultView.Count;
                }
                return rCount;
            }
        }
        #endregion
        #region Rewind, MoveNext
        //REWIND
        public void Rewind()
        {
            // Walks the DefaultView rather than Rows, so Deleted rows are skipped. On an empty
            // view, currentRow and the enumerator stay null and MoveNext returns false.
            currentRow = null;
            enumerator = null;
            if (dataSet.Tables[0] != null)
            {
                if (dataSet.Tables[0].DefaultView.Count > 0)
                {
                    enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
                    // This first MoveNext positions on the first row, so the caller's next
                    // MoveNext moves to the second.
                    enumerator.MoveNext();
                    DataRowView rowView = enumerator.Current as DataRowView;
                    currentRow = rowView.Row;
                }
            }
        }

        //MOVE NEXT
        public bool MoveNext()
        {
            bool hasNext = false;
            // Returns false once past the last row, leaving currentRow on the last row reached.
            if (enumerator != null && enumerator.MoveNext())
            {
                DataRowView rowView = enumerator.Current as DataRowView;
                currentRow = rowView.Row;
                hasNext = true;
            }
            return hasNext;
        }
        #endregion
        #region ClearDataSet
        public bool ClearDataSet()
        {
            bool found = false;
            // Clear removes the rows but keeps the tables and columns, so a later AddNew skips its
            // schema query. currentRow and the enumerator are left as they were.
            dataSet.Clear();
            // True whenever a table exists, since Clear has just emptied it; false only when
            // nothing has been loaded yet.
            if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
                found = true;
            return found;
        }
        #endregion
        #region GetDataSet
        public DataSet GetDataSet
        {
            get
            {
                // Returns the set itself, so rows changed through it are the ones Save sends.
                return dataSet;
            }
        }
        #endregion

        #region CreateInsertCommand
        /// <summary>
        /// Builds the insert from the given values over sixteen columns, leaving out ID,
        /// ADJ_INDICATOR and REMARKS. The amounts go into the text through DoEncryptDecrypt with
        /// false; a null amount becomes "0" first.
        /// </summary>
        protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
        {
            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "INSERT INTO BANKTRX(EMP_NO, PERIOD, CYCLE, BANK_AC_NO, CURR_CODE, TRAN_AMT, BANK_AMT, EX_RATE, MODIFIED_BY, MODIFIED_DATE, BANK_ID, FIXED_AMT_INDICATOR, BANK_NAME, IS_DEFAULT, TRXID,MULTI_CURR_FLAG) " +
                "VALUES (" + GetParamSyntax() + "EMP_NO, " + GetParamSyntax() + "PERIOD, " + GetParamSyntax() + "CYCLE, " + GetParamSyntax() + "BANK_AC_NO, " + GetParamSyntax() + "CURR_CODE, "
                + DoEncryptDecrypt((param[GetParamSyntax() + "TRAN_AMT"] ?? 0).ToString(), false) + "," + DoEncryptDecrypt((param[GetParamSyntax() + "BANK_AMT"] ?? 0).ToString(), false) + "," + GetParamSyntax() + "EX_RATE, " +
                "" + GetParamSyntax() + "MODIFIED_BY, " + GetParamSyntax() + "MODIFIED_DATE, " + GetParamSyntax() + "BANK_ID, " +
                "" + GetParamSyntax() + "FIXED_AMT_INDICATOR, " + GetParamSyntax() + "BANK_NAME, " + GetParamSyntax() + "IS_DEFAULT, " +
                "" + GetParamSyntax() + "TRXID," + GetParamSyntax() + "MULTI_CURR_FLAG);";

            return cmd;
        }
        #endregion
        #region CreateUpdateCommand
        /// <summary>
        /// Rewrites every listed column of the row with the given ID; ADJ_INDICATOR and REMARKS are
        /// not set. The amounts go into the text as in the insert but without its 0 fallback, so a
        /// null amount in the dictionary throws NullReferenceException.
        /// </summary>
        protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
        {
            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "UPDATE BANKTRX SET EMP_NO=" + GetParamSyntax() + "EMP_NO, PERIOD=" + GetParamSyntax() + "PERIOD, CYCLE=" + GetParamSyntax() +
                "CYCLE, BANK_AC_NO=" + GetParamSyntax() + "BANK_AC_NO, CURR_CODE=" + GetParamSyntax() + "CURR_CODE, TRAN_AMT =" + DoEncryptDecrypt(param[GetParamSyntax() + "TRAN_AMT"].ToString(), false) + ",BANK_AMT =" + DoEncryptDecrypt(param[GetParamSyntax() + "BANK_AMT"].ToString(), false) + ",EX_RATE=" + GetParamSyntax() + "EX_RATE, MODIFIED_BY=" + GetParamSyntax() + "MODIFIED_BY, MODIFIED_DATE=" + GetParamSyntax() +
                "MODIFIED_DATE, BANK_ID=" + GetParamSyntax() + "BANK_ID, FIXED_AMT_INDICATOR=" + GetParamSyntax() + "FIXED_AMT_INDICATOR, BANK_NAME=" + GetParamSyntax() +
                "BANK_NAME, TRXID=" + GetParamSyntax() + "TRXID, IS_DEFAULT=" + GetParamSyntax() + "IS_DEFAULT,MULTI_CURR_FLAG=" + GetParamSyntax() + "MULTI_CURR_FLAG " +
                "WHERE ID=" + GetParamSyntax() + "ID;";
            return cmd;
        }
        #endregion
        #region CreateDeleteCommand
        /// <summary>
        /// Deletes by ID alone; Save binds that ID to each Deleted row's original value.
        /// </summary>
        protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
        {
            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "DELETE FROM BANKTRX WHERE ID=" + GetParamSyntax() + "ID;";
            return cmd;
        }
        #endregion

        #region Column [EMP_NO] displayName [emp_no]
        public virtual string EMP_NO
        {
            set
            {
                // Each setter writes the value to both currentRow and param. The row drives Save's
                // update and delete, and param drives its insert.
                currentRow["EMP_NO"] = value;
                param[GetParamSyntax() + "EMP_NO"] = value;
            }
            get
            {
                // Each getter unboxes with a direct cast, so DBNull or a column of another type
                // makes the cast throw and the getter returns "" instead.
                try { return (string)currentRow["EMP_NO"]; }
                catch { return ""; }
            }
        }
        #endregion
        #region Column [PERIOD] displayName [period]
        public virtual string PERIOD
        {
            set
            {
                currentRow["PERIOD"] = value;
                param[GetParamSyntax() + "PERIOD"] = value;
            }
            get
            {
                try { return (string)currentRow["PERIOD"]; }
                catch { return ""; }
            }
        }
        #endregion
        #region Column [CYCLE] displayName [cycle]
        public virtual string CYCLE
        {
            set
            {
                currentRow["CYCLE"] = value;
                param[GetParamSyntax() + "CYCLE"] = value;
            }
            get
            {
                try { return (string)currentRow["CYCLE"]; }
                catch { return ""; }
            }
        }
        #endregion
        #region Column [BANK_AC_NO] displayName [bank_account_no]
        public virtual string BANK_AC_NO
        {
            set
            {
                currentRow["BANK_AC_NO"] = value;
                param[GetParamSyntax() + "BANK_AC_NO"] = value;
            }
            get
            {
                try { return (string)currentRow["BANK_AC_NO"]; }
                catch { return ""; }
            }
        }
        #endregion
        #region Column [CURR_CODE] displayName [curr_code]
        public virtual string CURR_CODE
        {
            set
            {
                currentRow["CURR_CODE"] = value;
                param[GetParamSyntax() + "CURR_CODE"] = value;
            }
            get
            {
                try { return (string)currentRow["CURR_CODE"]; }
                catch { return ""; }
            }
        }
        #endregion
        #region Column [TRAN_AMT] displayName [tran_amt]
        public virtual double TRAN_AMT
        {
            set
            {
                // The getter's double cast succeeds only when the column holds a boxed double;
                // DBNull, decimal or any other type falls back to 0.
                currentRow["TRAN_AMT"] = value;
                param[GetParamSyntax() + "TRAN_AMT"] = value;
            }
            get
            {
                try { return (double)currentRow["TRAN_AMT"]; }
                catch { return 0; }
            }
        }
        #endregion
        #region Column [BANK_AMT] displayName [bank_amt]
        public virtual double BANK_AMT
        {
            set
            {
                currentRow["BANK_AMT"] = value;
                param[GetParamSyntax() + "BANK_AMT"] = value;
            }
            get
            {
                try { return (double)currentRow["BANK_AMT"]; }
                catch { return 0; }
            }
        }
        #endregion
        #region Column [EX_RATE] displayName [ex_rate]
        public virtual double EX_RATE
        {
            set
            {
                currentRow["EX_RATE"] = value;
                param[GetParamSyntax() + "EX_RATE"] = value;
            }
            get
            {
                try { return (double)currentRow["EX_RATE"]; }
                catch { return 0; }
            }
        }
        #endregion
        #region Column [MODIFIED_BY] displayName [modified_by]
        public virtual string MODIFIED_BY
        {
            set
            {
                currentRow["MODIFIED_BY"] = value;
                param[GetParamSyntax() + "MODIFIED_BY"] = value;
            }
            get
            {
                try { return (string)currentRow["MODIFIED_BY"]; }
                catch { return ""; }
            }
        }
        #endregion
        #region Column [MODIFIED_DATE] displayName [edit_date]
        public virtual DateTime MODIFIED_DATE
        {
            set
            {
                currentRow["MODIFIED_DATE"] = value;
                param[GetParamSyntax() + "MODIFIED_DATE"] = value;
            }
            get
            {
                // Falls back to 1 January 1900, the same default InitializeParam uses.
                try { return (DateTime)currentRow["MODIFIED_DATE"]; }
                catch { return DateTime.Parse("01/01/1900"); }
            }
        }
        #endregion
        #region Column [BANK_ID] displayName [bank_id]
        public virtual string BANK_ID
        {
            set
            {
                currentRow["BANK_ID"] = value;
                param[GetParamSyntax() + "BANK_ID"] = value;
            }
            get
            {
                try { return (string)currentRow["BANK_ID"]; }
                catch { return ""; }
            }
        }
        #endregion
        #region Column [FIXED_AMT_INDICATOR] displayName [fixed_amt_indicator]
        public virtual string FIXED_AMT_INDICATOR
        {
            set
            {
                currentRow["FIXED_AMT_INDICATOR"] = value;
                param[GetParamSyntax() + "FIXED_AMT_INDICATOR"] = value;
            }
            get
            {
                try { return (string)currentRow["FIXED_AMT_INDICATOR"]; }
                catch { return ""; }
            }
        }
        #endregion
        #region Column [BANK_NAME] displayName [bank_name]
        public virtual string BANK_NAME
        {
            set
            {
                currentRow["BANK_NAME"] = value;
                param[GetParamSyntax() + "BANK_NAME"] = value;
            }
            get
            {
                try { return (string)currentRow["BANK_NAME"]; }
                catch { return ""; }
            }
        }
        #endregion
        #region Column [TRXID] displayName [trxid]
        public virtual int TRXID
        {
            set
            {
                currentRow["TRXID"] = value;
                param[GetParamSyntax() + "TRXID"] = value;
            }
            get
            {
                // Unboxing needs a boxed int, so DBNull or a long here gives 0.
                try { return (int)currentRow["TRXID"]; }
                catch { return 0; }
            }
        }
        #endregion
        #region Column [IS_DEFAULT] displayName [is_default]
        public virtual string IS_DEFAULT
        {
            set
            {
                currentRow["IS_DEFAULT"] = value;
                param[GetParamSyntax() + "IS_DEFAULT"] = value;
            }
            get
            {
                try { return (string)currentRow["IS_DEFAULT"]; }
                catch { return ""; }
            }
        }
        #endregion
        #region Column [ID] displayName [id]
        public virtual int ID
        {
            set
            {
                // Writes only param and leaves the row's ID as loaded. Save's update takes its ID
                // from the row through RowParam, and the insert does not send ID at all.
                param[GetParamSyntax() + "ID"] = value;
            }
            get
            {
                try { return (int)currentRow["ID"]; }
                catch { return 0; }
            }
        }
        #endregion
        #region Column [MULTI_CURR_FLAG] displayName [multi_curr_flag]
        public virtual string MULTI_CURR_FLAG
        {
            set
            {
                currentRow["MULTI_CURR_FLAG"] = value;
                param[GetParamSyntax() + "MULTI_CURR_FLAG"] = value;
            }
            get
            {
                try { return (string)currentRow["MULTI_CURR_FLAG"]; }
                catch { return ""; }
            }
        }
        #endregion
        #region Column [ADJ_INDICATOR] displayName [adj_indicator]
        public virtual string ADJ_INDICATOR
        {
            set
            {
                currentRow["ADJ_INDICATOR"] = value;
                param[GetParamSyntax() + "ADJ_INDICATOR"] = value;
            }
            get
            {
                try { return (string)currentRow["ADJ_INDICATOR"]; }
                catch { return ""; }
            }
        }
        #endregion
        #region Column [REMARKS] displayName [remarks]
        /// <summary>
        /// Read only: there is no setter, and neither the insert nor the update writes REMARKS.
        /// </summary>
        public virtual string REMARKS
        {
            get
            {
                try { return (string)currentRow["REMARKS"]; }
                catch { return ""; }
            }
        }
        #endregion
    }
}
