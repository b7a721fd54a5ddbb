/*
 * Reads and writes rows of the YTDEMPL table and keeps the fetched rows in one DataSet, with a
 * cursor row that the typed properties read from. Each Load method fills the shared dataSet and
 * points currentRow at the first returned row. Rewind and MoveNext then walk the rows through the
 * first table's default view. Writes take a separate path: every setter except ID's stores its
 * value both in currentRow and in the param dictionary, and Save builds its INSERT, UPDATE and
 * DELETE SQL from param. Value columns pass through myDBConnect.DoEncryptDecrypt, while the key
 * columns and MSO_ADD_ON go in as parameters. Every command runs on GetConnection and
 * GetTransaction, so an instance given a transaction keeps all its reads and writes inside it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
    /// <summary>
    /// Derives from myDBConnect, which supplies the members used here: GetParamSyntax, GetCommand,
    /// GetAdapter, CreateParameters, ActiveConnection, GetConnectString, DoEncryptDecrypt and
    /// DoSumDecrypt.
    /// </summary>
    public class _YTDEMPL : Connection.myDBConnect
    {
        /// <summary>
        /// Attached to every command this class builds. It is null when the parameterless
        /// constructor is used, and commands then run without a transaction.
        /// </summary>
        public IDbTransaction transaction;
        /// <summary>
        /// Replaced by each Load, AddNew, Save and direct delete call, so it only ever holds the
        /// adapter from the last of those calls.
        /// </summary>
        public IDbDataAdapter dataAdapter;
        /// <summary>
        /// When this is null, GetConnection falls back to the base class ActiveConnection.
        /// </summary>
        public IDbConnection connection;
        /// <summary>
        /// The 1=0 condition matches no row, so AddNew uses this query only to give an empty table
        /// the YTDEMPL column schema.
        /// </summary>
        private string SelectSQL = "SELECT * FROM YTDEMPL WHERE 1=0";
        /// <summary>
        /// The row that the typed properties read and write. AddNew, every Load method that finds
        /// rows, Rewind and MoveNext set it, and it stays null until one of them does.
        /// </summary>
        private DataRow currentRow = null;
        /// <summary>
        /// Walks the first table's DefaultView. Only Rewind creates it, so MoveNext does nothing
        /// until Rewind has run.
        /// </summary>
        private IEnumerator enumerator = null;
        /// <summary>
        /// Every Load call fills this same DataSet, and the default table mapping puts the rows
        /// into the same first table. Rows from earlier loads therefore stay there until
        /// ClearDataSet empties it.
        /// </summary>
        protected DataSet dataSet = new DataSet();
        /// <summary>
        /// Holds the values for the next INSERT, UPDATE or DELETE, keyed by GetParamSyntax() plus
        /// the column name. For inserts and deletes Save reads from here, not from the DataRow.
        /// </summary>
        public Dictionary<string, object> param = new Dictionary<string, object>(); // PARAMETER COLLECTION
        /// <summary>
        /// Registers every key with a null value. InitializeParam or the setters must give each
        /// value column a non-null value before Save, because the command builders call ToString on
        /// those values.
        /// </summary>
        public _YTDEMPL()
        {
            param.Add(GetParamSyntax() + "ID", null);
            param.Add(GetParamSyntax() + "EMP_CODE", null);
            param.Add(GetParamSyntax() + "PERIOD", null);
            param.Add(GetParamSyntax() + "CYCLE", null);
            param.Add(GetParamSyntax() + "CPFOWWAGE", null);
            param.Add(GetParamSyntax() + "CPFAWWAGE", null);
            param.Add(GetParamSyntax() + "EMPLOYEECPF", null);
            param.Add(GetParamSyntax() + "EMPLOYERCPF", null);
            param.Add(GetParamSyntax() + "OTWAGE", null);
            param.Add(GetParamSyntax() + "NPLWAGE", null);
            param.Add(GetParamSyntax() + "NPLDAY", null);
            param.Add(GetParamSyntax() + "ABSENTDAY", null);
            param.Add(GetParamSyntax() + "WORKDAY", null);
            param.Add(GetParamSyntax() + "GROSSWAGE", null);
            param.Add(GetParamSyntax() + "GRP_BASIC", null);
            param.Add(GetParamSyntax() + "GRP_ALLOWANCE", null);
            param.Add(GetParamSyntax() + "GRP_TOTAL", null);
            param.Add(GetParamSyntax() + "GRP_C_SHIFT", null);
            param.Add(GetParamSyntax() + "GRP_1_SHIFT", null);
            param.Add(GetParamSyntax() + "GRP_2_SHIFT", null);
            param.Add(GetParamSyntax() + "GRP_3_SHIFT", null);
            param.Add(GetParamSyntax() + "GRP_4_SHIFT", null);
            param.Add(GetParamSyntax() + "GRP_5_SHIFT", null);
            param.Add(GetParamSyntax() + "GRP_6_SHIFT", null);
            param.Add(GetParamSyntax() + "GRP_AVG_SHIFT", null);
            param.Add(GetParamSyntax() + "GRP_D_RATE", null);
            param.Add(GetParamSyntax() + "GRP_H_RATE", null);
            param.Add(GetParamSyntax() + "ACTUAL_AW_PAID", null);
            param.Add(GetParamSyntax() + "OWCPFEMPEE", null);
            param.Add(GetParamSyntax() + "OWCPFEMPER", null);
            param.Add(GetParamSyntax() + "AWCPFEMPEE", null);
            param.Add(GetParamSyntax() + "AWCPFEMPER", null);
            param.Add(GetParamSyntax() + "NSPOT", null);
            param.Add(GetParamSyntax() + "NSPSHIFT", null);
            param.Add(GetParamSyntax() + "NSPALLW", null);
            param.Add(GetParamSyntax() + "NSPDAILY", null);
            param.Add(GetParamSyntax() + "NSPRATE", null);
            param.Add(GetParamSyntax() + "MSOWAGE", null);
            param.Add(GetParamSyntax() + "MSO", null);
            param.Add(GetParamSyntax() + "BONUSP", null);
            param.Add(GetParamSyntax() + "BONUSPEE", null);
            param.Add(GetParamSyntax() + "BONUSPER", null);
            param.Add(GetParamSyntax() + "ADJCPFWAGE", null);
            param.Add(GetParamSyntax() + "CPFMAXBAL", null);
            param.Add(GetParamSyntax() + "MSOADDWAGE", null);
            param.Add(GetParamSyntax() + "MSOADD", null);
            param.Add(GetParamSyntax() + "UNIONWAGE", null);
            param.Add(GetParamSyntax() + "ORI_OWWAGE", null);
            param.Add(GetParamSyntax() + "ORI_AWWAGE", null);
            param.Add(GetParamSyntax() + "MSO_ADD_ON", null);
        }

        /// <summary>
        /// Reuses the key setup of the default constructor and binds all later commands to the
        /// given transaction. The connection still comes from ActiveConnection.
        /// </summary>
        public _YTDEMPL(IDbTransaction transaction)
            : this()
        {
            this.transaction = transaction;
        }

        /// <summary>
        /// Supplies both a connection and a transaction, so GetConnection returns this connection
        /// instead of ActiveConnection.
        /// </summary>
        public _YTDEMPL(IDbConnection connection, IDbTransaction transaction)
            : this()
        {
            this.transaction = transaction;
            this.connection = connection;
        }

        #region FUNCTIONS

        /// <summary>
        /// Sets every param entry to a default: 0 for ID and the numeric columns, empty strings for
        /// EMP_CODE, PERIOD and CYCLE. Save calls this after a successful write, so values set
        /// before one Save do not carry into the next.
        /// </summary>
        public virtual void InitializeParam()
        {
            param[GetParamSyntax() + "ID"] = 0;
            param[GetParamSyntax() + "EMP_CODE"] = "";
            param[GetParamSyntax() + "PERIOD"] = "";
            param[GetParamSyntax() + "CYCLE"] = "";
            param[GetParamSyntax() + "CPFOWWAGE"] = 0;
            param[GetParamSyntax() + "CPFAWWAGE"] = 0;
            param[GetParamSyntax() + "EMPLOYEECPF"] = 0;
            param[GetParamSyntax() + "EMPLOYERCPF"] = 0;
            param[GetParamSyntax() + "OTWAGE"] = 0;
            param[GetParamSyntax() + "NPLWAGE"] = 0;
            param[GetParamSyntax() + "NPLDAY"] = 0;
            param[GetParamSyntax() + "ABSENTDAY"] = 0;
            param[GetParamSyntax() + "WORKDAY"] = 0;
            param[GetParamSyntax() + "GROSSWAGE"] = 0;
            param[GetParamSyntax() + "GRP_BASIC"] = 0;
            param[GetParamSyntax() + "GRP_ALLOWANCE"] = 0;
            param[GetParamSyntax() + "GRP_TOTAL"] = 0;
            param[GetParamSyntax() + "GRP_C_SHIFT"] = 0;
            param[GetParamSyntax() + "GRP_1_SHIFT"] = 0;
            param[GetParamSyntax() + "GRP_2_SHIFT"] = 0;
            param[GetParamSyntax() + "GRP_3_SHIFT"] = 0;
            param[GetParamSyntax() + "GRP_4_SHIFT"] = 0;
            param[GetParamSyntax() + "GRP_5_SHIFT"] = 0;
            param[GetParamSyntax() + "GRP_6_SHIFT"] = 0;
            param[GetParamSyntax() + "GRP_AVG_SHIFT"] = 0;
            param[GetParamSyntax() + "GRP_D_RATE"] = 0;
            param[GetParamSyntax() + "GRP_H_RATE"] = 0;
            param[GetParamSyntax() + "ACTUAL_AW_PAID"] = 0;
            param[GetParamSyntax() + "OWCPFEMPEE"] = 0;
            param[GetParamSyntax() + "OWCPFEMPER"] = 0;
            param[GetParamSyntax() + "AWCPFEMPEE"] = 0;
            param[GetParamSyntax() + "AWCPFEMPER"] = 0;
            param[GetParamSyntax() + "NSPOT"] = 0;
            param[GetParamSyntax() + "NSPSHIFT"] = 0;
            param[GetParamSyntax() + "NSPALLW"] = 0;
            param[GetParamSyntax() + "NSPDAILY"] = 0;
            param[GetParamSyntax() + "NSPRATE"] = 0;
            param[GetParamSyntax() + "MSOWAGE"] = 0;
            param[GetParamSyntax() + "MSO"] = 0;
            param[GetParamSyntax() + "BONUSP"] = 0;
            param[GetParamSyntax() + "BONUSPEE"] = 0;
            param[GetParamSyntax() + "BONUSPER"] = 0;
            param[GetParamSyntax() + "ADJCPFWAGE"] = 0;
            param[GetParamSyntax() + "CPFMAXBAL"] = 0;
            param[GetParamSyntax() + "MSOADDWAGE"] = 0;
            param[GetParamSyntax() + "MSOADD"] = 0;
            param[GetParamSyntax() + "UNIONWAGE"] = 0;
            param[GetParamSyntax() + "ORI_OWWAGE"] = 0;
            param[GetParamSyntax() + "ORI_AWWAGE"] = 0;
            param[GetParamSyntax() + "MSO_ADD_ON"] = 0;
        }

        /// <summary>
        /// Builds the column list for a full select. The four key columns come first in brackets,
        /// then every value column except MSO_ADD_ON passed through DoEncryptDecrypt with true, and
        /// MSO_ADD_ON last as a plain name. The result has no SELECT keyword and no trailing comma,
        /// so callers wrap it as SELECT ... FROM YTDEMPL.
        /// </summary>
        protected string GetYTEMPLQuery()
        {
            string sql = "[ID],[EMP_CODE],[PERIOD],[CYCLE],"
                       + myDBConnect.DoEncryptDecrypt("CPFOWWAGE", true) + ","
                          + myDBConnect.DoEncryptDecrypt("CPFAWWAGE", true) + ","
                          + myDBConnect.DoEncryptDecrypt("EMPLOYEECPF", true) + ","
                          + myDBConnect.DoEncryptDecrypt("EMPLOYERCPF", true) + ","
                          + myDBConnect.DoEncryptDecrypt("OTWAGE", true) + ","
                          + myDBConnect.DoEncryptDecrypt("NPLWAGE", true) + ","
                          + myDBConnect.DoEncryptDecrypt("NPLDAY", true) + ","
                          + myDBConnect.DoEncryptDecrypt("ABSENTDAY", true) + ","
                          + myDBConnect.DoEncryptDecrypt("WORKDAY", true) + ","
                          + myDBConnect.DoEncryptDecrypt("GROSSWAGE", true) + ","
                          + myDBConnect.DoEncryptDecrypt("GRP_BASIC", true) + ","
                          + myDBConnect.DoEncryptDecrypt("GRP_ALLOWANCE", true) + ","
                          + myDBConnect.DoEncryptDecrypt("GRP_TOTAL", true) + ","
                          + myDBConnect.DoEncryptDecrypt("GRP_C_SHIFT", true) + ","
                          + myDBConnect.DoEncryptDecrypt("GRP_1_SHIFT", true) + ","
                          + myDBConnect.DoEncryptDecrypt("GRP_2_SHIFT", true) + ","
                          + myDBConnect.DoEncryptDecrypt("GRP_3_SHIFT", true) + ","
                          + myDBConnect.DoEncryptDecrypt("GRP_4_SHIFT", true) + ","
                          + myDBConnect.DoEncryptDecrypt("GRP_5_SHIFT", true) + ","
                          + myDBConnect.DoEncryptDecrypt("GRP_6_SHIFT", true) + ","
                          + myDBConnect.DoEncryptDecrypt("GRP_AVG_SHIFT", true) + ","
                          + myDBConnect.DoEncryptDecrypt("GRP_D_RATE", true) + ","
                          + myDBConnect.DoEncryptDecrypt("GRP_H_RATE", true) + ","
                          + myDBConnect.DoEncryptDecrypt("ACTUAL_AW_PAID", true) + ","
                          + myDBConnect.DoEncryptDecrypt("OWCPFEMPEE", true) + ","
                          + myDBConnect.DoEncryptDecrypt("OWCPFEMPER", true) + ","
                          + myDBConnect.DoEncryptDecrypt("AWCPFEMPEE", true) + ","
                          + myDBConnect.DoEncryptDecrypt("AWCPFEMPER", true) + ","
                          + myDBConnect.DoEncryptDecrypt("NSPOT", true) + ","
                          + myDBConnect.DoEncryptDecrypt("NSPSHIFT", true) + ","
                          + myDBConnect.DoEncryptDecrypt("NSPALLW", true) + ","
                          + myDBConnect.DoEncryptDecrypt("NSPDAILY", true) + ","
                          + myDBConnect.DoEncryptDecrypt("NSPRATE", true) + ","
                          + myDBConnect.DoEncryptDecrypt("MSOWAGE", true) + ","
                          + myDBConnect.DoEncryptDecrypt("MSO", true) + ","
                          + myDBConnect.DoEncryptDecrypt("BONUSP", true) + ","
                          + myDBConnect.DoEncryptDecrypt("BONUSPEE", true) + ","
                          + myDBConnect.DoEncryptDecrypt("BONUSPER", true) + ","
                          + myDBConnect.DoEncryptDecrypt("ADJCPFWAGE", true) + ","
                          + myDBConnect.DoEncryptDecrypt("CPFMAXBAL", true) + ","
                          + myDBConnect.DoEncryptDecrypt("MSOADDWAGE", true) + ","
                          + myDBConnect.DoEncryptDecrypt("MSOADD", true) + ","
                          + myDBConnect.DoEncryptDecrypt("UNIONWAGE", true) + ","
                          + myDBConnect.DoEncryptDecrypt("ORI_OWWAGE", true) + ","
                          + myDBConnect.DoEncryptDecrypt("ORI_AWWAGE", true) + ","
                          + "MSO_ADD_ON"
                          + "";

            return sql;
        }

        /// <summary>
        /// Builds a partial column list that always starts with ID, EMP_CODE, PERIOD and CYCLE, so
        /// every loaded row carries its key whatever the caller asks for.
        /// </summary>
        protected string GetYTEMPLQuery(List<string> Columns)
        {
            // A null or empty list falls back to the full list rather than selecting only the
            // keys.
            if (Columns == null || Columns.Count == 0)
            {
                return GetYTEMPLQuery();
            }
            else
            {
                string sql = "[ID],[EMP_CODE],[PERIOD],[CYCLE],";
                for (int i = 0; i < Columns.Count; i++)
                {
                    // Names are upper-cased and trimmed before the comparison, so " id" is treated
                    // as ID and skipped rather than selected twice.
                    string column = Columns[i].ToString().ToUpper().Trim();
                    if (column == "ID" || column == "EMP_CODE" || column == "PERIOD" || column == "CYCLE")
                    {
                        continue;
                    }
                    else
                    {
                        // Every other requested name, MSO_ADD_ON included, goes through
                        // DoEncryptDecrypt with true, the same wrapping the full list gives to the
                        // value columns.
                        sql = sql + myDBConnect.DoEncryptDecrypt(column, true) + ",";
                    }
                }
                // The string always ends with a comma at this point, and this strips the trailing
                // commas. For example, the list "cpfowwage ", "ID" gives the four keys and the
                // wrapped CPFOWWAGE with the final comma removed. A list holding only key names
                // leaves [ID],[EMP_CODE],[PERIOD],[CYCLE].
                sql = sql.TrimEnd(sql[sql.Length - 1]);
                return sql;
            }
        }

        /// <summary>
        /// Appends a blank row in Added state and makes it currentRow. The property setters then
        /// fill both that row and param, and Save inserts it.
        /// </summary>
        public virtual void AddNew()
        {
            // Only the first call on an instance with no table queries the database, and it
            // fetches the column schema with zero rows. After a Load, the existing table is
            // reused.
            if (dataSet.Tables.Count == 0)
            {
                // The schema query runs on the instance's connection and transaction, like every
                // other command here.
                IDbCommand cmd = GetCommand();
                cmd.Connection = GetConnection();
                cmd.CommandType = CommandType.Text;
                cmd.Transaction = GetTransaction();
                cmd.CommandText = SelectSQL;
                dataAdapter = GetAdapter();
                dataAdapter.SelectCommand = cmd;
                dataAdapter.Fill(dataSet);
            }
            // The new row holds DBNull in every column until the setters run. The INSERT in Save
            // takes its values from param, not from this row.
            currentRow = dataSet.Tables[0].NewRow();
            dataSet.Tables[0].Rows.Add(currentRow);
        }

        /// <summary>
        /// Fetches every YTDEMPL row with the full column list and leaves the cursor on the first
        /// visible row.
        /// </summary>
        public virtual bool LoadAll()
        {
            bool found = false;
            // GetAdapter builds the adapter from the SQL text and the connect string. The next two
            // lines then attach the instance's transaction and connection to its select command.
            dataAdapter = GetAdapter("SELECT " + GetYTEMPLQuery() + " FROM YTDEMPL;", GetConnectString);
            dataAdapter.SelectCommand.Transaction = GetTransaction();
            dataAdapter.SelectCommand.Connection = GetConnection();
            dataAdapter.Fill(dataSet);
            // The table keeps rows from earlier loads, so found reports whether the table has any
            // rows at all, not only rows from this query. Call ClearDataSet first to test this
            // query alone.
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                found = true;
            }
            // Rewind resets currentRow to the first row of the default view and starts the
            // enumerator, so MoveNext can walk the loaded rows after this call. None of the other
            // Load methods call it.
            Rewind();
            return found;
        }

        /// <summary>
        /// Returns one row per period for the employee, with CPFAWWAGE and ACTUAL_AW_PAID summed
        /// through DoSumDecrypt across all cycles of that period. The rows are ordered so that the
        /// period closest to the given one comes first.
        /// </summary>
        public virtual bool LoadNearestByPeriodGrp(string EMP_CODE, string PERIOD, List<string> columns = null)
        {
            bool found = false;
            // This local dictionary shadows the param field, as it does in every Load method, so
            // loading never disturbs the values waiting for Save.
            Dictionary<string, object> param = new Dictionary<string, object>();
            // Null inputs become empty strings so that both parameters always carry a value.
            if (EMP_CODE == null) EMP_CODE = "";
            if (PERIOD == null) PERIOD = "";
            param.Add(GetParamSyntax() + "EMP_CODE", EMP_CODE);
            param.Add(GetParamSyntax() + "PERIOD", PERIOD);

            IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.Transaction = GetTransaction();
            cmd.CommandType = CommandType.Text;
            // DIFF is the absolute distance between each stored period, cast to an integer, and
            // the requested period. With PERIOD 5 and stored periods 3, 6 and 7, DIFF is 2, 1 and
            // 2, so the row for 6 comes first. The tie between 3 and 7 has no set order. Stored
            // periods must convert to INT for the cast to succeed.
            cmd.CommandText = "SELECT "
                            + "ABS(CAST(PERIOD AS INT) - @PERIOD) AS DIFF, "
                            + " EMP_CODE, "
                            + "[PERIOD], "
                            + "SUM(" + myDBConnect.DoSumDecrypt("CPFAWWAGE") + ") CPFAWWAGE, "
                            + "SUM(" + myDBConnect.DoSumDecrypt("ACTUAL_AW_PAID") + ") ACTUAL_AW_PAID "
                            + "FROM YTDEMPL " +
                            " WHERE EMP_CODE = @EMP_CODE " +
                             "GROUP BY " +
                                "ABS(CAST(PERIOD AS INT) - @PERIOD)," +
                                "EMP_CODE, " +
                                "[PERIOD] " +
                            "ORDER BY DIFF;";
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
        /// Works like LoadNearestByPeriodGrp but returns every row of the employee, one per period
        /// and cycle. Each row has the chosen columns plus a DIFF column, nearest period first, and
        /// currentRow becomes the first returned row.
        /// </summary>
        public virtual bool LoadNearest(string EMP_CODE, string PERIOD, List<string> columns = null)
        {
            bool found = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            if (EMP_CODE == null) EMP_CODE = "";
            if (PERIOD == null) PERIOD = "";
            param.Add(GetParamSyntax() + "EMP_CODE", EMP_CODE);
            param.Add(GetParamSyntax() + "PERIOD", PERIOD);

            IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.Transaction = GetTransaction();
            cmd.CommandType = CommandType.Text;
            // The extra DIFF column joins the table schema. ColumnNames and the param keys have no
            // DIFF entry, so Save skips this column when it copies row values.
            cmd.CommandText = "SELECT ABS(CAST(PERIOD AS INT)-" + GetParamSyntax() + "PERIOD) AS DIFF, "
                            + GetYTEMPLQuery(columns)
                            + " " +
                            "FROM YTDEMPL WHERE EMP_CODE = " + GetParamSyntax() + "EMP_CODE ORDER BY DIFF;";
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
        /// Loads a single employee, period and cycle combination. The arguments are neither trimmed
        /// nor null-checked here, so they are matched exactly as given.
        /// </summary>
        public virtual bool LoadByKey(string EMP_CODE, string PERIOD, string CYCLE, List<string> columns = null)
        {
            bool found = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "EMP_CODE", EMP_CODE);
            param.Add(GetParamSyntax() + "PERIOD", PERIOD);
            param.Add(GetParamSyntax() + "CYCLE", CYCLE);

            IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.Transaction = GetTransaction();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "SELECT "
                             + GetYTEMPLQuery(columns)
                            + " " +
                            "FROM YTDEMPL " +
                            "WHERE EMP_CODE = " + GetParamSyntax() + "EMP_CODE AND PERIOD = " + GetParamSyntax() + "PERIOD AND CYCLE = " + GetParamSyntax() + "CYCLE;";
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
        /// Loads every cycle of one period for the employee. Both arguments are trimmed first, so a
        /// null EMP_CODE or PERIOD throws NullReferenceException before any query runs.
        /// </summary>
        public virtual bool LoadByKey(string EMP_CODE, string PERIOD, List<string> columns = null)
        {
            bool found = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "EMP_CODE", EMP_CODE.Trim());
            param.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());

            IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.Transaction = GetTransaction();
            cmd.CommandType = CommandType.Text;
            // There is no ORDER BY, so which cycle becomes currentRow depends on the order in
            // which the database returns the rows.
            cmd.CommandText = "SELECT " + GetYTEMPLQuery(columns)
                            + " " +
                            "FROM YTDEMPL WHERE EMP_CODE = " + GetParamSyntax() + "EMP_CODE AND PERIOD = " + GetParamSyntax() + "PERIOD";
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
        /// Loads the employee's rows whose PERIOD is at or after the given one. The comparison
        /// follows the PERIOD column's type in the database, and without an ORDER BY the first row
        /// is not necessarily the earliest period.
        /// </summary>
        public virtual bool LoadByKeyOverPeriod(string EMP_CODE, string PERIOD, List<string> columns = null)
        {
            bool found = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "EMP_CODE", EMP_CODE.Trim());
            param.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());

            IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.Transaction = GetTransaction();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "SELECT " + GetYTEMPLQuery(columns)
                            + " " +
                            "FROM YTDEMPL WHERE EMP_CODE = " + GetParamSyntax() + "EMP_CODE AND PERIOD >= " + GetParamSyntax() + "PERIOD";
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
        /// Loads the rows at or before the given period in ascending PERIOD order, so currentRow is
        /// the earliest such period, not the latest.
        /// </summary>
        public virtual bool LoadByKeyLessPeriod(string EMP_CODE, string PERIOD, List<string> columns = null)
        {
            bool found = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "EMP_CODE", EMP_CODE.Trim());
            param.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());

            IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.Transaction = GetTransaction();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "SELECT " + GetYTEMPLQuery(columns)
                            + " " +
                            "FROM YTDEMPL WHERE EMP_CODE = " + GetParamSyntax() + "EMP_CODE AND PERIOD <= " + GetParamSyntax() + "PERIOD ORDER BY PERIOD ";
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
        /// BETWEEN includes both bounds, so rows for PERIOD1 and PERIOD2 themselves are loaded. If
        /// PERIOD1 sorts after PERIOD2, no rows match. Rows come back in ascending PERIOD order.
        /// </summary>
        public virtual bool LoadByKeyLessPeriod(string EMP_CODE, string PERIOD1, string PERIOD2, List<string> columns = null)
        {
            bool found = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "EMP_CODE", EMP_CODE.Trim());
            param.Add(GetParamSyntax() + "PERIOD1", PERIOD1.Trim());
            param.Add(GetParamSyntax() + "PERIOD2", PERIOD2.Trim());

            IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.Transaction = GetTransaction();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "SELECT " + GetYTEMPLQuery(columns)
                            + " " +
                            "FROM YTDEMPL WHERE EMP_CODE = " + GetParamSyntax() + "EMP_CODE AND PERIOD BETWEEN " + GetParamSyntax() + "PERIOD1 AND " + GetParamSyntax() + "PERIOD2 ORDER BY PERIOD ";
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
        /// Returns one row per period: the PERIOD column plus CPFOWWAGE, CPFAWWAGE, ACTUAL_AW_PAID,
        /// EMPLOYEECPF and EMPLOYERCPF, each summed across cycles. The periods are either the
        /// PERIOD1 to PERIOD2 range or, when PERIODIN holds text, exactly the listed periods.
        /// </summary>
        public virtual bool LoadForOWLimtOnly(string EMP_CODE, string PERIOD1, string PERIOD2, string PERIODIN = null)
        {
            bool found = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            // PERIOD1 and PERIOD2 are trimmed and bound even when PERIODIN replaces the range, so
            // they must not be null in either case.
            param.Add(GetParamSyntax() + "EMP_CODE", EMP_CODE.Trim());
            param.Add(GetParamSyntax() + "PERIOD1", PERIOD1.Trim());
            param.Add(GetParamSyntax() + "PERIOD2", PERIOD2.Trim());
            string periodInList = "";
            if (PERIODIN != null && PERIODIN.Trim() != string.Empty)
            {
                // PERIODIN is split on the quote-comma-quote sequence, so the text a','b','c gives
                // a, b and c, and each one is bound as its own numbered parameter. Outer quotes
                // are kept, so wrapping the whole list in quotes leaves a stray quote on the first
                // and last values.
                string[] periods = PERIODIN.Split(new string[] { "','" }, StringSplitOptions.None);
                for (int p = 0; p < periods.Length; p++)
                {
                    param.Add(GetParamSyntax() + "PERIODIN" + p, periods[p]);
                    // For three values this builds PERIODIN0, PERIODIN1 and PERIODIN2, each with
                    // the GetParamSyntax prefix, joined by commas with none before the first.
                    periodInList += (p > 0 ? "," : "") + GetParamSyntax() + "PERIODIN" + p;
                }
            }

            IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.Transaction = GetTransaction();
            cmd.CommandType = CommandType.Text;
            // A non-empty periodInList switches the filter from BETWEEN to IN. Grouping by PERIOD
            // folds all cycles of a period into one row, and ordering by PERIOD makes currentRow
            // the earliest period.
            string sql = "SELECT PERIOD, SUM(" + myDBConnect.DoSumDecrypt("CPFOWWAGE") + ") CPFOWWAGE,SUM(" + myDBConnect.DoSumDecrypt("CPFAWWAGE") + ")CPFAWWAGE,SUM(" + myDBConnect.DoSumDecrypt("ACTUAL_AW_PAID") + ")ACTUAL_AW_PAID,SUM(" + myDBConnect.DoSumDecrypt("EMPLOYEECPF") + ")EMPLOYEECPF,SUM(" + myDBConnect.DoSumDecrypt("EMPLOYERCPF") + ")EMPLOYERCPF FROM YTDEMPL WHERE EMP_CODE = " + GetParamSyntax() + "EMP_CODE AND " + (periodInList != string.Empty ? "PERIOD IN (" + periodInList + ")" : "PERIOD BETWEEN " + GetParamSyntax() + "PERIOD1 AND " + GetParamSyntax() + "PERIOD2") + " GROUP BY PERIOD ORDER BY PERIOD ";
            cmd.CommandText = sql;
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
        /// Writes the pending changes of the first table back to YTDEMPL. Added and Deleted rows go
        /// through the adapter's Update with commands built from param. Modified rows are sent one
        /// at a time with their own values before Update runs.
        /// </summary>
        public virtual void Save()
        {
            bool added = false;
            bool modified = false;
            bool deleted = false;
            try
            {
                // This pass only records which row states exist, so each command is built once,
                // and only when it is needed.
                if (dataSet.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow row in dataSet.Tables[0].Rows)
                    {
                        switch (row.RowState)
                        {
                            case DataRowState.Added:
                                added = true;
                                break;
                            case DataRowState.Modified:
                                modified = true;
                                break;
                            case DataRowState.Deleted:
                                deleted = true;
                                break;
                        }
                    }
                }
                dataAdapter = GetAdapter();
                if (added)
                {
                    // The INSERT is built once from the current param values, and the adapter runs
                    // it for each Added row during Update.
                    dataAdapter.InsertCommand = CreateInsertCommand(param);
                    dataAdapter.InsertCommand.Connection = GetConnection();
                    dataAdapter.InsertCommand.Transaction = GetTransaction();
                }
                if (modified)
                {
                    // Modified rows are handled here rather than by the adapter, which is never
                    // given an UpdateCommand.
                    foreach (DataRow row in dataSet.Tables[0].Rows)
                    {
                        if (row.RowState != DataRowState.Modified)
                            continue;
                        // Each row starts from a copy of param. Every non-null column of the row
                        // whose name is a param key then overwrites the copied value. A DBNull
                        // column keeps the param value, and columns such as DIFF that have no key
                        // are ignored. The row's own ID lands in the copy, so the WHERE ID clause
                        // targets this row.
                        Dictionary<string, object> rowParam = new Dictionary<string, object>(param);
                        foreach (DataColumn column in dataSet.Tables[0].Columns)
                        {
                            string key = GetParamSyntax() + column.ColumnName;
                            if (rowParam.ContainsKey(key) && row[column] != DBNull.Value)
                                rowParam[key] = row[column];
                        }
                        // CreateUpdateCommand calls ToString on each value column, so any entry
                        // still null from the constructor throws here. InitializeParam or the
                        // setters must have filled it first.
                        IDbCommand updateCommand = CreateUpdateCommand(rowParam);
                        updateCommand.Connection = GetConnection();
                        updateCommand.Transaction = GetTransaction();
                        updateCommand.ExecuteNonQuery();
                        // AcceptChanges marks the row Unchanged, so the Update call below skips
                        // it. Left Modified, the row would reach an adapter that has no
                        // UpdateCommand.
                        row.AcceptChanges();
                    }
                }
                if (deleted)
                {
                    // The DELETE is built from param, whose ID entry is the one written by the ID
                    // setter.
                    dataAdapter.DeleteCommand = CreateDeleteCommand(param);
                    dataAdapter.DeleteCommand.Connection = GetConnection();
                    dataAdapter.DeleteCommand.Transaction = GetTransaction();
                }
                // Update sends the Added and Deleted rows through the commands set above and
                // accepts their changes. When neither kind of row is present, it has nothing to
                // send.
                dataAdapter.Update(dataSet);
                // This runs only after every write has succeeded, so a failed Save leaves param
                // unchanged.
                InitializeParam();
            }
            catch (Exception e)
            {
                // Any failure is rethrown as a plain Exception that carries only the original
                // message, so callers see neither the original exception type nor its stack trace.
                throw new Exception("Error found with details: \n\t" + e.Message);
            }
        }

        /// <summary>
        /// An explicit connection from the two-argument constructor wins. Otherwise the base
        /// class's ActiveConnection is used.
        /// </summary>
        public IDbConnection GetConnection()
        {
            if (connection != null)
                return connection;
            else
                return ActiveConnection;
        }

        /// <summary>
        /// This may return null, and every command built in this class takes whatever it returns.
        /// </summary>
        public IDbTransaction GetTransaction()
        {
            return this.transaction;
        }

        /// <summary>
        /// Only marks currentRow Deleted in the DataSet, and the database row goes when Save runs
        /// the DELETE. A row from AddNew that was never saved is instead removed from the table
        /// outright.
        /// </summary>
        public virtual void DeleteCurrentRow()
        {
            if (currentRow != null)
            {
                currentRow.Delete();
            }
        }

        /// <summary>
        /// Deletes directly in the database by period, cycle and employee, bypassing the DataSet
        /// and param. Any exception is swallowed and reported as false. True means the command ran,
        /// even if it matched no rows.
        /// </summary>
        public virtual bool DeleteDirect1(string EMPCODE, string CYCLE, string PERIOD)
        {
            bool isSuccess = false;

            // The employee parameter is keyed EMPCODE here, not EMP_CODE, and the SQL text below
            // uses the same EMPCODE name.
            Dictionary<string, Object> param = new Dictionary<string, Object>();

            param.Add(GetParamSyntax() + "PERIOD", PERIOD);
            param.Add(GetParamSyntax() + "CYCLE", CYCLE);
            param.Add(GetParamSyntax() + "EMPCODE", EMPCODE);

            try
            {
                IDbCommand cmd = CreateParameters(param);
                cmd.Connection = GetConnection();
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = "DELETE FROM YTDEMPL WHERE PERIOD=" + GetParamSyntax() + "PERIOD AND CYCLE=" + GetParamSyntax() +
                "CYCLE AND EMP_CODE=" + GetParamSyntax() + "EMPCODE ";
                cmd.Transaction = GetTransaction();
                dataAdapter = GetAdapter();
                dataAdapter.DeleteCommand = cmd;
                dataAdapter.DeleteCommand.ExecuteNonQuery();
                param.Clear();
                isSuccess = true;
            }
            catch
            { }
            return isSuccess;
        }
        /// <summary>
        /// Works the same as DeleteDirect1, except that rows with a non-zero ISLOCK are kept.
        /// ISNULL treats a missing ISLOCK value as 0, so such rows are deleted.
        /// </summary>
        public virtual bool DeleteYTDEMPLByEmp(string EMPCODE, string CYCLE, string PERIOD)
        {
            bool isSuccess = false;

            Dictionary<string, Object> param = new Dictionary<string, Object>();

            param.Add(GetParamSyntax() + "PERIOD", PERIOD);
            param.Add(GetParamSyntax() + "CYCLE", CYCLE);
            param.Add(GetParamSyntax() + "EMPCODE", EMPCODE);

            try
            {
                IDbCommand cmd = CreateParameters(param);
                cmd.Connection = GetConnection();
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = "DELETE FROM YTDEMPL WHERE ISNULL(ISLOCK,0) = 0 AND PERIOD=" + GetParamSyntax() + "PERIOD AND CYCLE=" + GetParamSyntax() +
                "CYCLE AND EMP_CODE=" + GetParamSyntax() + "EMPCODE ";
                cmd.Transaction = GetTransaction();
                dataAdapter = GetAdapter();
                dataAdapter.DeleteCommand = cmd;
                dataAdapter.DeleteCommand.ExecuteNonQuery();
                param.Clear();
                isSuccess = true;
            }
            catch
            { }
            return isSuccess;
        }
        /// <summary>
        /// Reports Detached when there is no current row, which is the same state that a row
        /// removed from its table reports.
        /// </summary>
        public System.Data.DataRowState RowState()
        {
            if (dataSet.Tables[0] != null &&
                currentRow != null)
            {
                return currentRow.RowState;
            }
            else
            {
                return DataRowState.Detached;
            }
        }

        /// <summary>
        /// Counts through the default view, which omits rows marked Deleted. After
        /// DeleteCurrentRow, this is one less than the table's Rows.Count until Save accepts the
        /// delete.
        /// </summary>
        public int RowCount
        {
            get
            {
                int count = 0;
                if (dataSet.Tables[0] != null)
                {
                    count = dataSet.Tables[0].DefaultView.Count;
                }
                return count;
            }
        }

        /// <summary>
        /// Puts currentRow on the first row of the default view, skipping Deleted rows, and starts
        /// a fresh enumerator. With no visible rows, both stay null.
        /// </summary>
        public void Rewind()
        {
            currentRow = null;
            enumerator = null;
            if (dataSet.Tables[0] != null)
            {
                if (dataSet.Tables[0].DefaultView.Count > 0)
                {
                    enumerator = this.dataSet.Tables[0].DefaultView.GetEnumerator();
                    // An enumerator starts before the first element, so one MoveNext is needed to
                    // reach the first row.
                    enumerator.MoveNext();
                    System.Data.DataRowView rowView = enumerator.Current as System.Data.DataRowView;
                    currentRow = rowView.Row;
                }
            }
        }

        /// <summary>
        /// Advances to the next visible row. When the rows run out, it returns false and currentRow
        /// stays on the last row. Without a prior Rewind, it always returns false.
        /// </summary>
        public bool MoveNext()
        {
            bool flag = false;
            if (this.enumerator != null)
            {
                if (this.enumerator.MoveNext())
                {
                    System.Data.DataRowView rowView = enumerator.Current as System.Data.DataRowView;
                    currentRow = rowView.Row;
                    flag = true;
                }
            }
            return flag;
        }

        /// <summary>
        /// Removes all rows from every table but keeps the schema, so a later Load or AddNew reuses
        /// the table. The rows are discarded, not marked Deleted, so a following Save deletes
        /// nothing in the database. Returns true only when a table exists and is now empty.
        /// currentRow and the enumerator are left as they were.
        /// </summary>
        public bool ClearDataSet()
        {
            bool success = false;
            dataSet.Clear();
            if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
                success = true;
            return success;
        }

        /// <summary>
        /// Returns the instance's own DataSet, so the rows edited or deleted through it are what
        /// Save writes.
        /// </summary>
        public DataSet GetDataSet
        {
            get
            {
                return dataSet;
            }
        }
        #endregion

        #region MEMBERS

        /// <summary>
        /// Builds the INSERT from param. EMP_CODE, PERIOD, CYCLE and MSO_ADD_ON are bound as
        /// parameters. Each other value is turned into text with ToString, passed through
        /// DoEncryptDecrypt with false, and placed into the SQL text itself. ID is left out of the
        /// column list.
        /// </summary>
        protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
        {
            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            // The column order and the value order below must stay matched one to one. Adding a
            // column means adding it to both lists, to the param dictionary, to InitializeParam
            // and to the select lists.
            cmd.CommandText = "INSERT INTO YTDEMPL(EMP_CODE, PERIOD, CYCLE, " +
             "CPFOWWAGE, CPFAWWAGE, EMPLOYEECPF, EMPLOYERCPF, OTWAGE, NPLWAGE, NPLDAY, ABSENTDAY, WORKDAY, GROSSWAGE, GRP_BASIC, GRP_ALLOWANCE, GRP_TOTAL, GRP_C_SHIFT, GRP_1_SHIFT, GRP_2_SHIFT, GRP_3_SHIFT, GRP_4_SHIFT, GRP_5_SHIFT, GRP_6_SHIFT, GRP_AVG_SHIFT, GRP_D_RATE, GRP_H_RATE, ACTUAL_AW_PAID, OWCPFEMPEE, OWCPFEMPER, AWCPFEMPEE, AWCPFEMPER, NSPOT, NSPSHIFT, NSPALLW, NSPDAILY, NSPRATE, MSOWAGE, MSO, BONUSP, BONUSPEE, BONUSPER, ADJCPFWAGE, CPFMAXBAL, MSOADDWAGE, MSOADD, UNIONWAGE, ORI_OWWAGE, ORI_AWWAGE," +
             "MSO_ADD_ON) VALUES (" +
             "" + GetParamSyntax() + "EMP_CODE, " +
            "" + GetParamSyntax() + "PERIOD, " +
            "" + GetParamSyntax() + "CYCLE, " +
            "" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "CPFOWWAGE"].ToString(), false) + "," +
           "" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "CPFAWWAGE"].ToString(), false) + "," +
           "" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "EMPLOYEECPF"].ToString(), false) + "," +
           "" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "EMPLOYERCPF"].ToString(), false) + "," +
           "" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "OTWAGE"].ToString(), false) + "," +
           "" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "NPLWAGE"].ToString(), false) + "," +
           "" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "NPLDAY"].ToString(), false) + "," +
           "" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "ABSENTDAY"].ToString(), false) + "," +
           "" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "WORKDAY"].ToString(), false) + "," +
           "" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "GROSSWAGE"].ToString(), false) + "," +
           "" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "GRP_BASIC"].ToString(), false) + "," +
           "" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "GRP_ALLOWANCE"].ToString(), false) + "," +
           "" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "GRP_TOTAL"].ToString(), false) + "," +
           "" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "GRP_C_SHIFT"].ToString(), false) + "," +
           "" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "GRP_1_SHIFT"].ToString(), false) + "," +
           "" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "GRP_2_SHIFT"].ToString(), false) + "," +
           "" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "GRP_3_SHIFT"].ToString(), false) + "," +
           "" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "GRP_4_SHIFT"].ToString(), false) + "," +
           "" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "GRP_5_SHIFT"].ToString(), false) + "," +
           "" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "GRP_6_SHIFT"].ToString(), false) + "," +
           "" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "GRP_AVG_SHIFT"].ToString(), false) + "," +
           "" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "GRP_D_RATE"].ToString(), false) + "," +
           "" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "GRP_H_RATE"].ToString(), false) + "," +
           "" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "ACTUAL_AW_PAID"].ToString(), false) + "," +
           "" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "OWCPFEMPEE"].ToString(), false) + "," +
           "" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "OWCPFEMPER"].ToString(), false) + "," +
           "" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "AWCPFEMPEE"].ToString(), false) + "," +
           "" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "AWCPFEMPER"].ToString(), false) + "," +
           "" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "NSPOT"].ToString(), false) + "," +
           "" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "NSPSHIFT"].ToString(), false) + "," +
           "" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "NSPALLW"].ToString(), false) + "," +
           "" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "NSPDAILY"].ToString(), false) + "," +
           "" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "NSPRATE"].ToString(), false) + "," +
           "" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "MSOWAGE"].ToString(), false) + "," +
           "" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "MSO"].ToString(), false) + "," +
           "" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "BONUSP"].ToString(), false) + "," +
           "" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "BONUSPEE"].ToString(), false) + "," +
           "" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "BONUSPER"].ToString(), false) + "," +
           "" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "ADJCPFWAGE"].ToString(), false) + "," +
           "" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "CPFMAXBAL"].ToString(), false) + "," +
           "" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "MSOADDWAGE"].ToString(), false) + "," +
           "" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "MSOADD"].ToString(), false) + "," +
           "" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "UNIONWAGE"].ToString(), false) + "," +
           "" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "ORI_OWWAGE"].ToString(), false) + "," +
           "" + myDBConnect.DoEncryptDecrypt(param[GetParamSyntax() + "ORI_AWWAGE"].ToString(), false) + "," +
           "" + GetParamSyntax() + "MSO_ADD_ON);";
            return cmd;
        }

        /// <summary>
        /// Builds an UPDATE that rewrites every column of the row with the given ID, the key
        /// columns included. It splits the values the same way as the insert: keys, MSO_ADD_ON and
        /// ID as parameters, and the rest as DoEncryptDecrypt text.
        /// </summary>
        protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
        {
            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = ("UPDATE YTDEMPL SET EMP_CODE=" + GetParamSyntax() + "EMP_CODE, PERIOD=" + GetParamSyntax() + "PERIOD, CYCLE=" + GetParamSyntax() + "CYCLE,CPFOWWAGE = " + DoEncryptDecrypt(param[GetParamSyntax() + "CPFOWWAGE"].ToString(), false) + ",CPFAWWAGE = " + DoEncryptDecrypt(param[GetParamSyntax() + "CPFAWWAGE"].ToString(), false) + ",EMPLOYEECPF = " + DoEncryptDecrypt(param[GetParamSyntax() + "EMPLOYEECPF"].ToString(), false) + ",EMPLOYERCPF = " + DoEncryptDecrypt(param[GetParamSyntax() + "EMPLOYERCPF"].ToString(), false) + ",OTWAGE = " + DoEncryptDecrypt(param[GetParamSyntax() + "OTWAGE"].ToString(), false) + ",NPLWAGE = " + DoEncryptDecrypt(param[GetParamSyntax() + "NPLWAGE"].ToString(), false) + ",NPLDAY = " + DoEncryptDecrypt(param[GetParamSyntax() + "NPLDAY"].ToString(), false) + ",ABSENTDAY = " + DoEncryptDecrypt(param[GetParamSyntax() + "ABSENTDAY"].ToString(), false) + ",WORKDAY = " + DoEncryptDecrypt(param[GetParamSyntax() + "WORKDAY"].ToString(), false) + ",GROSSWAGE = " + DoEncryptDecrypt(param[GetParamSyntax() + "GROSSWAGE"].ToString(), false) + ",GRP_BASIC = " + DoEncryptDecrypt(param[GetParamSyntax() + "GRP_BASIC"].ToString(), false) + ",GRP_ALLOWANCE = " + DoEncryptDecrypt(param[GetParamSyntax() + "GRP_ALLOWANCE"].ToString(), false) + ",GRP_TOTAL = " + DoEncryptDecrypt(param[GetParamSyntax() + "GRP_TOTAL"].ToString(), false) + ",GRP_C_SHIFT = " + DoEncryptDecrypt(param[GetParamSyntax() + "GRP_C_SHIFT"].ToString(), false) + ",GRP_1_SHIFT = " + DoEncryptDecrypt(param[GetParamSyntax() + "GRP_1_SHIFT"].ToString(), false) + ",GRP_2_SHIFT = " + DoEncryptDecrypt(param[GetParamSyntax() + "GRP_2_SHIFT"].ToString(), false) + ",GRP_3_SHIFT = " + DoEncryptDecrypt(param[GetParamSyntax() + "GRP_3_SHIFT"].ToString(), false) + ",GRP_4_SHIFT = " + DoEncryptDecrypt(param[GetParamSyntax() + "GRP_4_SHIFT"].ToString(), false) + ",GRP_5_SHIFT = " + DoEncryptDecrypt(param[GetParamSyntax() + "GRP_5_SHIFT"].ToString(), false) + ",GRP_6_SHIFT = " + DoEncryptDecrypt(param[GetParamSyntax() + "GRP_6_SHIFT"].ToString(), false) + ", GRP_AVG_SHIFT = " + DoEncryptDecrypt(param[GetParamSyntax() + "GRP_AVG_SHIFT"].ToString(), false) + ", GRP_D_RATE = " + DoEncryptDecrypt(param[GetParamSyntax() + "GRP_D_RATE"].ToString(), false) + ", GRP_H_RATE = " + DoEncryptDecrypt(param[GetParamSyntax() + "GRP_H_RATE"].ToString(), false) + ", ACTUAL_AW_PAID = " + DoEncryptDecrypt(param[GetParamSyntax() + "ACTUAL_AW_PAID"].ToString(), false) + ", OWCPFEMPEE = " + DoEncryptDecrypt(param[GetParamSyntax() + "OWCPFEMPEE"].ToString(), false) + ", OWCPFEMPER = " + DoEncryptDecrypt(param[GetParamSyntax() + "OWCPFEMPER"].ToString(), false) + ", AWCPFEMPEE = " + DoEncryptDecrypt(param[GetParamSyntax() + "AWCPFEMPEE"].ToString(), false) + ", AWCPFEMPER = " + DoEncryptDecrypt(param[GetParamSyntax() + "AWCPFEMPER"].ToString(), false) + ", NSPOT = " + DoEncryptDecrypt(param[GetParamSyntax() + "NSPOT"].ToString(), false) + ", NSPSHIFT = " + DoEncryptDecrypt(param[GetParamSyntax() + "NSPSHIFT"].ToString(), false) + ",NSPALLW = " + DoEncryptDecrypt(param[GetParamSyntax() + "NSPALLW"].ToString(), false) + ", NSPDAILY = " + DoEncryptDecrypt(param[GetParamSyntax() + "NSPDAILY"].ToString(), false) + ", NSPRATE = " + DoEncryptDecrypt(param[GetParamSyntax() + "NSPRATE"].ToString(), false) + ", MSOWAGE = " + DoEncryptDecrypt(param[GetParamSyntax() + "MSOWAGE"].ToString(), false) + ", MSO = " + DoEncryptDecrypt(param[GetParamSyntax() + "MSO"].ToString(), false) + ", BONUSP = " + DoEncryptDecrypt(param[GetParamSyntax() + "BONUSP"].ToString(), false) + ", BONUSPEE = " + DoEncryptDecrypt(param[GetParamSyntax() + "BONUSPEE"].ToString(), false) + ",BONUSPER = " + DoEncryptDecrypt(param[GetParamSyntax() + "BONUSPER"].ToString(), false) + ", ADJCPFWAGE = " + DoEncryptDecrypt(param[GetParamSyntax() + "ADJCPFWAGE"].ToString(), false) + ", CPFMAXBAL = " + DoEncryptDecrypt(param[GetParamSyntax() + "CPFMAXBAL"].ToString(), false) + ", MSOADDWAGE = " + DoEncryptDecrypt(param[GetParamSyntax() + "MSOADDWAGE"].ToString(), false) + ",MSOADD = " + DoEncryptDecrypt(param[GetParamSyntax() + "MSOADD"].ToString(), false) + ",UNIONWAGE = " + DoEncryptDecrypt(param[GetParamSyntax() + "UNIONWAGE"].ToString(), false) + ",ORI_OWWAGE = " + DoEncryptDecrypt(param[GetParamSyntax() + "ORI_OWWAGE"].ToString(), false) + ",ORI_AWWAGE = " + DoEncryptDecrypt(param[GetParamSyntax() + "ORI_AWWAGE"].ToString(), false) + ",MSO_ADD_ON=" + GetParamSyntax() + "MSO_ADD_ON WHERE ID=" + GetParamSyntax() + "ID;");
            return cmd;
        }

        /// <summary>
        /// Deletes by ID alone, taking the ID parameter from the dictionary passed in, which Save
        /// supplies as param.
        /// </summary>
        protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
        {
            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "DELETE FROM YTDEMPL WHERE ID=" + GetParamSyntax() + "ID;";
            return cmd;
        }

        #endregion
        #region MEMBER ACCESS METHODS

        /// <summary>
        /// The getter unboxes straight to int, so an ID stored as any other type, a DBNull value or
        /// a missing current row all read as 0. The setter writes only param, not currentRow, and
        /// that is how the DELETE in Save gets its ID.
        /// </summary>
        public virtual int ID
        {
            get
            {
                try
                {
                    return ((int)currentRow["ID"]);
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
        /// Reads an empty string when there is no current row or the value is not a string. The
        /// setter writes currentRow first, so with no current row it throws NullReferenceException
        /// and param is left unchanged.
        /// </summary>
        public virtual string EMP_CODE
        {
            get
            {
                try
                {
                    return ((string)currentRow["EMP_CODE"]);
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["EMP_CODE"] = value;
                param[GetParamSyntax() + "EMP_CODE"] = value;
            }
        }

        public virtual string PERIOD
        {
            get
            {
                try
                {
                    return ((string)currentRow["PERIOD"]);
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

        public virtual string CYCLE
        {
            get
            {
                try
                {
                    return ((string)currentRow["CYCLE"]);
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

        /// <summary>
        /// The getter unboxes to double, so it returns the stored value only when the column holds
        /// a double. DBNull, another numeric type, a column absent from the table or a missing
        /// current row all read as 0. Every double property below follows this same pattern.
        /// </summary>
        public virtual double CPFOWWAGE
        {
            get
            {
                try
                {
                    return ((double)currentRow["CPFOWWAGE"]);
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                // Both writes are needed: the row keeps the value for reads through the getter,
                // and param supplies it to the SQL that Save builds.
                currentRow["CPFOWWAGE"] = value;
                param[GetParamSyntax() + "CPFOWWAGE"] = value;
            }
        }

        /// <summary>
        /// After LoadNearestByPeriodGrp or LoadForOWLimtOnly, this reads the per-period sum those
        /// queries return under the same column name, provided the sum arrives as a double.
        /// </summary>
        public virtual double CPFAWWAGE
        {
            get
            {
                try
                {
                    return ((double)currentRow["CPFAWWAGE"]);
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["CPFAWWAGE"] = value;
                param[GetParamSyntax() + "CPFAWWAGE"] = value;
            }
        }

        /// <summary>
        /// LoadForOWLimtOnly fills this as a per-period sum, and the getter reads that sum only
        /// when it arrives as a double.
        /// </summary>
        public virtual double EMPLOYEECPF
        {
            get
            {
                try
                {
                    return ((double)currentRow["EMPLOYEECPF"]);
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["EMPLOYEECPF"] = value;
                param[GetParamSyntax() + "EMPLOYEECPF"] = value;
            }
        }

        public virtual double EMPLOYERCPF
        {
            get
            {
                try
                {
                    return ((double)currentRow["EMPLOYERCPF"]);
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["EMPLOYERCPF"] = value;
                param[GetParamSyntax() + "EMPLOYERCPF"] = value;
            }
        }

        public virtual double OTWAGE
        {
            get
            {
                try
                {
                    return ((double)currentRow["OTWAGE"]);
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["OTWAGE"] = value;
                param[GetParamSyntax() + "OTWAGE"] = value;
            }
        }

        public virtual double NPLWAGE
        {
            get
            {
                try
                {
                    return ((double)currentRow["NPLWAGE"]);
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["NPLWAGE"] = value;
                param[GetParamSyntax() + "NPLWAGE"] = value;
            }
        }

        public virtual double NPLDAY
        {
            get
            {
                try
                {
                    return ((double)currentRow["NPLDAY"]);
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["NPLDAY"] = value;
                param[GetParamSyntax() + "NPLDAY"] = value;
            }
        }

        public virtual double ABSENTDAY
        {
            get
            {
                try
                {
                    return ((double)currentRow["ABSENTDAY"]);
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["ABSENTDAY"] = value;
                param[GetParamSyntax() + "ABSENTDAY"] = value;
            }
        }

        public virtual double WORKDAY
        {
            get
            {
                try
                {
                    return ((double)currentRow["WORKDAY"]);
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["WORKDAY"] = value;
                param[GetParamSyntax() + "WORKDAY"] = value;
            }
        }

        public virtual double GROSSWAGE
        {
            get
            {
                try
                {
                    return ((double)currentRow["GROSSWAGE"]);
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["GROSSWAGE"] = value;
                param[GetParamSyntax() + "GROSSWAGE"] = value;
            }
        }

        public virtual double GRP_BASIC
        {
            get
            {
                try
                {
                    return ((double)currentRow["GRP_BASIC"]);
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["GRP_BASIC"] = value;
                param[GetParamSyntax() + "GRP_BASIC"] = value;
            }
        }

        public virtual double GRP_ALLOWANCE
        {
            get
            {
                try
                {
                    return ((double)currentRow["GRP_ALLOWANCE"]);
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["GRP_ALLOWANCE"] = value;
                param[GetParamSyntax() + "GRP_ALLOWANCE"] = value;
            }
        }

        public virtual double GRP_TOTAL
        {
            get
            {
                try
                {
                    return ((double)currentRow["GRP_TOTAL"]);
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["GRP_TOTAL"] = value;
                param[GetParamSyntax() + "GRP_TOTAL"] = value;
            }
        }

        public virtual double GRP_C_SHIFT
        {
            get
            {
                try
                {
                    return ((double)currentRow["GRP_C_SHIFT"]);
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["GRP_C_SHIFT"] = value;
                param[GetParamSyntax() + "GRP_C_SHIFT"] = value;
            }
        }

        public virtual double GRP_1_SHIFT
        {
            get
            {
                try
                {
                    return ((double)currentRow["GRP_1_SHIFT"]);

                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["GRP_1_SHIFT"] = value;
                param[GetParamSyntax() + "GRP_1_SHIFT"] = value;
            }
        }

        public virtual double GRP_2_SHIFT
        {
            get
            {
                try
                {
                    return ((double)currentRow["GRP_2_SHIFT"]);

                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["GRP_2_SHIFT"] = value;
                param[GetParamSyntax() + "GRP_2_SHIFT"] = value;
            }
        }

        public virtual double GRP_3_SHIFT
        {
            get
            {
                try
                {
                    return ((double)currentRow["GRP_3_SHIFT"]);

                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["GRP_3_SHIFT"] = value;
                param[GetParamSyntax() + "GRP_3_SHIFT"] = value;
            }
        }

        public virtual double GRP_4_SHIFT
        {
            get
            {
                try
                {
                    return ((double)currentRow["GRP_4_SHIFT"]);

                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["GRP_4_SHIFT"] = value;
                param[GetParamSyntax() + "GRP_4_SHIFT"] = value;
            }
        }

        public virtual double GRP_5_SHIFT
        {
            get
            {
                try
                {
                    return ((double)currentRow["GRP_5_SHIFT"]);

                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["GRP_5_SHIFT"] = value;
                param[GetParamSyntax() + "GRP_5_SHIFT"] = value;
            }
        }

        public virtual double GRP_6_SHIFT
        {
            get
            {
                try
                {
                    return ((double)currentRow["GRP_6_SHIFT"]);

                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["GRP_6_SHIFT"] = value;
                param[GetParamSyntax() + "GRP_6_SHIFT"] = value;
            }
        }

        public virtual double GRP_AVG_SHIFT
        {
            get
            {
                try
                {
                    return ((double)currentRow["GRP_AVG_SHIFT"]);

                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["GRP_AVG_SHIFT"] = value;
                param[GetParamSyntax() + "GRP_AVG_SHIFT"] = value;
            }
        }

        public virtual double GRP_D_RATE
        {
            get
            {
                try
                {
                    return ((double)currentRow["GRP_D_RATE"]);

                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["GRP_D_RATE"] = value;
                param[GetParamSyntax() + "GRP_D_RATE"] = value;
            }
        }

        public virtual double GRP_H_RATE
        {
            get
            {
                try
                {
                    return ((double)currentRow["GRP_H_RATE"]);

                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["GRP_H_RATE"] = value;
                param[GetParamSyntax() + "GRP_H_RATE"] = value;
            }
        }

        /// <summary>
        /// LoadNearestByPeriodGrp and LoadForOWLimtOnly both return this as a per-period sum under
        /// the same name, so after either call it reads the total across cycles.
        /// </summary>
        public virtual double ACTUAL_AW_PAID
        {
            get
            {
                try
                {
                    return ((double)currentRow["ACTUAL_AW_PAID"]);

                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["ACTUAL_AW_PAID"] = value;
                param[GetParamSyntax() + "ACTUAL_AW_PAID"] = value;
            }
        }

        public virtual double OWCPFEMPEE
        {
            get
            {
                try
                {
                    return ((double)currentRow["OWCPFEMPEE"]);

                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["OWCPFEMPEE"] = value;
                param[GetParamSyntax() + "OWCPFEMPEE"] = value;
            }
        }

        public virtual double OWCPFEMPER
        {
            get
            {
                try
                {
                    return ((double)currentRow["OWCPFEMPER"]);

                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["OWCPFEMPER"] = value;
                param[GetParamSyntax() + "OWCPFEMPER"] = value;
            }
        }

        public virtual double AWCPFEMPEE
        {
            get
            {
                try
                {
                    return ((double)currentRow["AWCPFEMPEE"]);

                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["AWCPFEMPEE"] = value;
                param[GetParamSyntax() + "AWCPFEMPEE"] = value;
            }
        }

        public virtual double AWCPFEMPER
        {
            get
            {
                try
                {
                    return ((double)currentRow["AWCPFEMPER"]);

                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["AWCPFEMPER"] = value;
                param[GetParamSyntax() + "AWCPFEMPER"] = value;
            }
        }

        public virtual double NSPOT
        {
            get
            {
                try
                {
                    return ((double)currentRow["NSPOT"]);

                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["NSPOT"] = value;
                param[GetParamSyntax() + "NSPOT"] = value;
            }
        }

        public virtual double NSPSHIFT
        {
            get
            {
                try
                {
                    return ((double)currentRow["NSPSHIFT"]);

                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["NSPSHIFT"] = value;
                param[GetParamSyntax() + "NSPSHIFT"] = value;
            }
        }

        public virtual double NSPALLW
        {
            get
            {
                try
                {
                    return ((double)currentRow["NSPALLW"]);

                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["NSPALLW"] = value;
                param[GetParamSyntax() + "NSPALLW"] = value;
            }
        }

        public virtual double NSPDAILY
        {
            get
            {
                try
                {
                    return ((double)currentRow["NSPDAILY"]);

                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["NSPDAILY"] = value;
                param[GetParamSyntax() + "NSPDAILY"] = value;
            }
        }

        public virtual double NSPRATE
        {
            get
            {
                try
                {
                    return ((double)currentRow["NSPRATE"]);

                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["NSPRATE"] = value;
                param[GetParamSyntax() + "NSPRATE"] = value;
            }
        }

        public virtual double MSOWAGE
        {
            get
            {
                try
                {
                    return ((double)currentRow["MSOWAGE"]);

                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["MSOWAGE"] = value;
                param[GetParamSyntax() + "MSOWAGE"] = value;
            }
        }

        public virtual double MSO
        {
            get
            {
                try
                {
                    return ((double)currentRow["MSO"]);

                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["MSO"] = value;
                param[GetParamSyntax() + "MSO"] = value;
            }
        }

        public virtual double BONUSP
        {
            get
            {
                try
                {
                    return ((double)currentRow["BONUSP"]);

                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["BONUSP"] = value;
                param[GetParamSyntax() + "BONUSP"] = value;
            }
        }

        public virtual double BONUSPEE
        {
            get
            {
                try
                {
                    return ((double)currentRow["BONUSPEE"]);

                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["BONUSPEE"] = value;
                param[GetParamSyntax() + "BONUSPEE"] = value;
            }
        }

        public virtual double BONUSPER
        {
            get
            {
                try
                {
                    return ((double)currentRow["BONUSPER"]);

                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["BONUSPER"] = value;
                param[GetParamSyntax() + "BONUSPER"] = value;
            }
        }

        public virtual double ADJCPFWAGE
        {
            get
            {
                try
                {
                    return ((double)currentRow["ADJCPFWAGE"]);

                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["ADJCPFWAGE"] = value;
                param[GetParamSyntax() + "ADJCPFWAGE"] = value;
            }
        }

        public virtual double CPFMAXBAL
        {
            get
            {
                try
                {
                    return ((double)currentRow["CPFMAXBAL"]);

                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["CPFMAXBAL"] = value;
                param[GetParamSyntax() + "CPFMAXBAL"] = value;
            }
        }

        public virtual double MSOADDWAGE
        {
            get
            {
                try
                {
                    return ((double)currentRow["MSOADDWAGE"]);

                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["MSOADDWAGE"] = value;
                param[GetParamSyntax() + "MSOADDWAGE"] = value;
            }
        }

        public virtual double MSOADD
        {
            get
            {
                try
                {
                    return ((double)currentRow["MSOADD"]);

                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["MSOADD"] = value;
                param[GetParamSyntax() + "MSOADD"] = value;
            }
        }

        public virtual double UNIONWAGE
        {
            get
            {
                try
                {
                    return ((double)currentRow["UNIONWAGE"]);

                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["UNIONWAGE"] = value;
                param[GetParamSyntax() + "UNIONWAGE"] = value;
            }
        }

        public virtual double ORI_OWWAGE
        {
            get
            {
                try
                {
                    return ((double)currentRow["ORI_OWWAGE"]);

                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["ORI_OWWAGE"] = value;
                param[GetParamSyntax() + "ORI_OWWAGE"] = value;
            }
        }

        public virtual double ORI_AWWAGE
        {
            get
            {
                try
                {
                    return ((double)currentRow["ORI_AWWAGE"]);

                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["ORI_AWWAGE"] = value;
                param[GetParamSyntax() + "ORI_AWWAGE"] = value;
            }
        }

        /// <summary>
        /// MSO_ADD_ON is the one value column that the full select, the insert and the update
        /// handle as a plain name and a bound parameter rather than through DoEncryptDecrypt.
        /// </summary>
        public virtual double MSO_ADD_ON
        {
            get
            {
                try
                {
                    return ((double)currentRow["MSO_ADD_ON"]);

                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["MSO_ADD_ON"] = value;
                param[GetParamSyntax() + "MSO_ADD_ON"] = value;
            }
        }

        #endregion
        // TABLE COLUMN NAMES
        public class ColumnNames
        {
            /// <summary>
            /// These strings match the column names used in the SQL and in the DataRow indexers of
            /// the properties above, so callers can pass them in the column lists that the Load
            /// methods accept.
            /// </summary>
            public const string EMP_CODE = "EMP_CODE";
            public const string PERIOD = "PERIOD";
            public const string CYCLE = "CYCLE";
            public const string CPFOWWAGE = "CPFOWWAGE";
            public const string CPFAWWAGE = "CPFAWWAGE";
            public const string EMPLOYEECPF = "EMPLOYEECPF";
            public const string EMPLOYERCPF = "EMPLOYERCPF";
            public const string OTWAGE = "OTWAGE";
            public const string NPLWAGE = "NPLWAGE";
            public const string NPLDAY = "NPLDAY";
            public const string ABSENTDAY = "ABSENTDAY";
            public const string WORKDAY = "WORKDAY";
            public const string GROSSWAGE = "GROSSWAGE";
            public const string GRP_BASIC = "GRP_BASIC";
            public const string GRP_ALLOWANCE = "GRP_ALLOWANCE";
            public const string GRP_TOTAL = "GRP_TOTAL";
            public const string GRP_C_SHIFT = "GRP_C_SHIFT";
            public const string GRP_1_SHIFT = "GRP_1_SHIFT";
            public const string GRP_2_SHIFT = "GRP_2_SHIFT";
            public const string GRP_3_SHIFT = "GRP_3_SHIFT";
            public const string GRP_4_SHIFT = "GRP_4_SHIFT";
            public const string GRP_5_SHIFT = "GRP_5_SHIFT";
            public const string GRP_6_SHIFT = "GRP_6_SHIFT";
            public const string GRP_AVG_SHIFT = "GRP_AVG_SHIFT";
            public const string GRP_D_RATE = "GRP_D_RATE";
            public const string GRP_H_RATE = "GRP_H_RATE";
            public const string ACTUAL_AW_PAID = "ACTUAL_AW_PAID";
            public const string OWCPFEMPEE = "OWCPFEMPEE";
            public const string OWCPFEMPER = "OWCPFEMPER";
            public const string AWCPFEMPEE = "AWCPFEMPEE";
            public const string AWCPFEMPER = "AWCPFEMPER";
            public const string NSPOT = "NSPOT";
            public const string NSPSHIFT = "NSPSHIFT";
            public const string NSPALLW = "NSPALLW";
            public const string NSPDAILY = "NSPDAILY";
            public const string NSPRATE = "NSPRATE";
            public const string MSOWAGE = "MSOWAGE";
            public const string MSO = "MSO";
            public const string BONUSP = "BONUSP";
            public const string BONUSPEE = "BONUSPEE";
            public const string BONUSPER = "BONUSPER";
            public const string ADJCPFWAGE = "ADJCPFWAGE";
            public const string CPFMAXBAL = "CPFMAXBAL";
            public const string MSOADDWAGE = "MSOADDWAGE";
            public const string MSOADD = "MSOADD";
            public const string UNIONWAGE = "UNIONWAGE";
            public const string ORI_OWWAGE = "ORI_OWWAGE";
            public const string ORI_AWWAGE = "ORI_AWWAGE";
            public const string MSO_ADD_ON = "MSO_ADD_ON";
            /// <summary>
            /// ID comes last here but first in every select list. The order of these constants has
            /// no effect on the SQL.
            /// </summary>
            public const string ID = "ID";
        }
    }
}
