/*
 * Keeps an in-memory table of EMPVOL rows and writes changes back; each row holds an employee
 * number, a period and two amounts. Rows come in through LoadAll, LoadByKey or AddNew, and callers
 * edit them through the column properties on the current row. Save scans the row states, builds
 * only the insert, update and delete commands that are needed, and sends everything in a single
 * adapter Update. Setters also copy each value into the param dictionary that the command builders
 * read, and InitializeParam resets that dictionary after a successful Save. An explicitly supplied
 * connection takes precedence over the inherited active one.
 */
using System;
using System.Data;
using System.Collections.Generic;



namespace Lorrerex.PayrollCore.DataAccess
{
    public class _EMPVOL : Lorrerex.PayrollCore.Connection.myDBConnect
    {
        #region Column Names
        /// <summary>
        /// Lists every column that this class reads or writes.
        /// </summary>
        public class ColumnNames
        {
            public const string EMP_NO = "EMP_NO";
            public const string PERIOD = "PERIOD";
            public const string EE_VOL = "EE_VOL";
            public const string ER_VOL = "ER_VOL";
        }
        #endregion


        public IDbTransaction transaction;
        public IDbDataAdapter dataAdapter;
        public IDbConnection connection;

        /// <summary>
        /// WHERE 1=0 returns no rows, so AddNew can use it to get the table's columns without
        /// loading data.
        /// </summary>
        private string SelectSQL = "SELECT * FROM EMPVOL WHERE 1=0";
        /// <summary>
        /// The row the column properties use. It is null until a load or AddNew runs.
        /// </summary>
        private System.Data.DataRow currentRow = null;
        private System.Collections.IEnumerator enumerator = null;
        protected System.Data.DataSet dataSet = new DataSet();

        /// <summary>
        /// Insert, update and delete commands are all built from this one dictionary. Save then
        /// maps each parameter to its column, so every row is written with its own values.
        /// </summary>
        public Dictionary<string, object> param = new Dictionary<string, object>();

        public _EMPVOL()
        {

            // Seeds the four keys that the insert, update and delete commands refer to, all with
            // null values at first.
            param.Add(GetParamSyntax() + "EMP_NO", null);
            param.Add(GetParamSyntax() + "PERIOD", null);
            param.Add(GetParamSyntax() + "EE_VOL", null);
            param.Add(GetParamSyntax() + "ER_VOL", null);
        }

        /// <summary>
        /// Chains to the parameterless constructor so that param is seeded before the connection
        /// and transaction are stored.
        /// </summary>
        public _EMPVOL(IDbConnection connection, IDbTransaction transaction)
        : this()
        {
            this.transaction = transaction;
            this.connection = connection;
        }

        /// <summary>
        /// Initialize all the Parameters with their default values during Insert, Update and Delete operations
        /// </summary>
        public virtual void InitializeParam()
        {
            // Save also calls this, so after each successful Save the keys hold "" and 0 until the
            // setters run again.
            param[GetParamSyntax() + "EMP_NO"] = "";
            param[GetParamSyntax() + "PERIOD"] = "";
            param[GetParamSyntax() + "EE_VOL"] = 0;
            param[GetParamSyntax() + "ER_VOL"] = 0;
        }

        /// <summary>
        /// Create a new row in the dataTable
        /// </summary>
        public virtual void AddNew()
        {
            // The schema fill happens only while no table exists. Otherwise the new row is added
            // to the table that is already there.
            if (dataSet.Tables.Count == 0)
            {
                IDbCommand cmd = GetCommand();
                cmd.Connection = GetConnection();
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.Transaction = GetTransaction();
                cmd.CommandText = this.SelectSQL;
                dataAdapter = GetAdapter();
                dataAdapter.SelectCommand = cmd;
                dataAdapter.Fill(dataSet);
            }
            currentRow = dataSet.Tables[0].NewRow();
            dataSet.Tables[0].Rows.Add(currentRow);
        }

        /// <summary>
        /// Returns true whenever Tables[0] holds any row after the fill, rows from earlier loads
        /// included. A true result therefore does not prove this query returned rows.
        /// </summary>
        public virtual bool LoadAll()
        {
            bool result = false;
            // This adapter is built from GetConnectString, not from GetConnection. An explicitly
            // supplied connection replaces it, so the transaction assigned next matches it.
            dataAdapter = GetAdapter("SELECT * FROM EMPVOL;", GetConnectString);
            if (connection != null) dataAdapter.SelectCommand.Connection = connection;
            dataAdapter.SelectCommand.Transaction = GetTransaction();
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                // Rewind below replaces this row right away and leaves the cursor on the first row
                // of the default view.
                this.currentRow = dataSet.Tables[0].Rows[0];
                result = true;
            }
            // Rewind runs whether or not rows were found. On an empty view it leaves currentRow
            // null.
            Rewind();
            return result;
        }

        /// <summary>
        /// Trims both keys before binding, so " E001 " matches E001. A null argument throws from
        /// Trim before any query runs.
        /// </summary>
        public virtual bool LoadByKey(String EMP_NO, String PERIOD)
        {
            bool result = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "EMP_NO", EMP_NO.Trim());
            param.Add(GetParamSyntax() + "PERIOD", PERIOD.Trim());


            IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.CommandType = System.Data.CommandType.Text;
            cmd.CommandText = "SELECT * FROM EMPVOL " +
                                "WHERE EMP_NO = " + GetParamSyntax() + "EMP_NO " +
                                "AND PERIOD = " + GetParamSyntax() + "PERIOD; ";
            cmd.Transaction = GetTransaction();

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            int filled = dataAdapter.Fill(dataSet);

            if (filled > 0)
            {
                Rewind();
                // Overrides the cursor that Rewind set with the row just fetched, which Fill
                // appends after any rows from earlier loads.
                this.currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - filled];
                result = true;
            }

            // Clears the local dictionary only; the param field is untouched.
            param.Clear();
            return result;
        }

        /// <summary>
        /// Insert or Update data from the current DataSet to the Database
        /// </summary>
        public virtual void Save()
        {
            // Any exception, from a missing table to a database error, is rethrown as a plain
            // Exception whose message starts with "Error found with details:" and ends with the
            // original message.
            try
            {
                bool isNewRecord = false;
                bool isExistRecord = false;
                bool isDeleteRecord = false;
                
                // This scan only sets flags. If no row has changed, no command is assigned and
                // Update has nothing to write.
                if (dataSet.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow row in dataSet.Tables[0].Rows)
                    {
                        switch (row.RowState)
                        {
                            case DataRowState.Added:
                                {
                                    isNewRecord = true;
                                }
                                break;

                            case DataRowState.Modified:
                                {
                                    isExistRecord = true;
                                }
                                break;

                            // Deleted rows stay in Rows until the adapter processes them, which is
                            // why this scan can still see them.
                            case DataRowState.Deleted:
                                {
                                    isDeleteRecord = true;
                                }
                                break;

                            default:
                                break;
                        }
                    }
                }

                // A new adapter is created on each call, so commands from an earlier Save are
                // never reused.
                dataAdapter = GetAdapter();
                if (isNewRecord)
                {
                    // The commands are built from the param field, and their parameters are then
                    // mapped to the row's columns, so each row is written with its own values.
                    dataAdapter.InsertCommand = CreateInsertCommand(param);
                    BindToColumns(dataAdapter.InsertCommand, dataSet.Tables[0], DataRowVersion.Current);
                    dataAdapter.InsertCommand.Connection = GetConnection();
                    dataAdapter.InsertCommand.Transaction = GetTransaction();
                }
                if (isExistRecord)
                {
                    // The update and delete commands pass param through ResetDictionaryNulls,
                    // while the insert command uses param directly.
                    dataAdapter.UpdateCommand = CreateUpdateCommand(ResetDictionaryNulls(param));
                    BindToColumns(dataAdapter.UpdateCommand, dataSet.Tables[0], DataRowVersion.Current);
                    dataAdapter.UpdateCommand.Connection = GetConnection();
                    dataAdapter.UpdateCommand.Transaction = GetTransaction();

                }
                if (isDeleteRecord)
                {
                    // The delete command's key is taken from each deleted row's original EMP_NO
                    // and PERIOD.
                    dataAdapter.DeleteCommand = CreateDeleteCommand(ResetDictionaryNulls(param));
                    BindToColumns(dataAdapter.DeleteCommand, dataSet.Tables[0], DataRowVersion.Original);
                    dataAdapter.DeleteCommand.Connection = GetConnection();
                    dataAdapter.DeleteCommand.Transaction = GetTransaction();
                }

                // InitializeParam runs only if Update returns without throwing. A failed Save
                // keeps the queued values.
                dataAdapter.Update(dataSet);
                InitializeParam();

            }
            catch (Exception ex)
            {
                throw new Exception("Error found with details: \n\t" + ex.Message);
            }

        }

        public IDbConnection GetConnection()
        {
            // An explicit connection takes precedence; otherwise the inherited ActiveConnection is
            // used.
            if (connection != null) return connection;
            return ActiveConnection;
        }

        public IDbTransaction GetTransaction()
        {
            return transaction;
        }

        /// <summary>
        /// Delete currentRow from the dataTable
        /// </summary>
        public virtual void DeleteCurrentRow()
        {
            // Marks a loaded row Deleted, so the next Save sends it to the delete command. An
            // Added row is removed right away and never reaches the database.
            if (currentRow != null)
            {
                currentRow.Delete();
            }
        }

        /// <summary>
        /// Open dataTable and retrieve the state of the current row
        /// </summary>
        public System.Data.DataRowState RowState()
        {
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
        /// Open dataTabale and retrieve the row count
        /// </summary>
        public int RowCount
        {
            get
            {
                int cnt = 0;
                if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
                {
                    // Uses the default view, which by default leaves out Deleted rows, so the
                    // count can be lower than Rows.Count.
                    cnt = dataSet.Tables[0].DefaultView.Count;
                }
                return cnt;
            }
        }
        /// <summary>
        /// Rewind dataTable to its starting position
        /// </summary>
        public void Rewind()
        {
            // Clears both cursor fields first, so an empty view leaves currentRow null and
            // MoveNext returning false.
            currentRow = null;
            enumerator = null;

            if (dataSet.Tables[0] != null)
            {
                if (dataSet.Tables[0].DefaultView.Count > 0)
                {
                    enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
                    enumerator.MoveNext();
                    System.Data.DataRowView view = enumerator.Current as System.Data.DataRowView;
                    this.currentRow = view.Row;
                }
            }
        }
        /// <summary>
        /// Get next datarow
        /// </summary>
        public bool MoveNext()
        {
            bool result = false;
            // Returns false at the end and leaves currentRow on the last row visited.
            if (enumerator != null && enumerator.MoveNext())
            {
                System.Data.DataRowView view = enumerator.Current as System.Data.DataRowView;
                this.currentRow = view.Row;
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Clear all the rows in the dataTable
        /// </summary>
        public bool ClearDataSet()
        {
            bool result = false;

            // Clear removes rows without marking them Deleted, so a Save afterwards sends no
            // deletes to the database.
            dataSet.Clear();

            if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
                result = true;

            return result;

        }

        /// <summary>
        /// Retrieve all the dataTable from dataSet
        /// </summary>
        public System.Data.DataSet GetDataSet
        {
            get
            {
                // Returns the live dataSet, so changes made through it are included in the next
                // Save.
                return dataSet;
            }
        }



        /// <summary>
        /// Create a parameterize insert command
        /// </summary>
        protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
        {
            // The four placeholders match the four keys the constructor registered in param.
            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = System.Data.CommandType.Text;
            cmd.CommandText = "INSERT INTO EMPVOL(EMP_NO, PERIOD, EE_VOL, ER_VOL) VALUES ("
                              + GetParamSyntax() + "EMP_NO, "
                              + GetParamSyntax() + "PERIOD, "
                              + GetParamSyntax() + "EE_VOL, "
                              + GetParamSyntax() + "ER_VOL);";


            return cmd;
        }
        /// <summary>
        /// Create a parameterize Update command
        /// </summary>
        protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
        {
            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = System.Data.CommandType.Text;
            // Sets only EE_VOL and ER_VOL; EMP_NO and PERIOD serve only to find the row.
            cmd.CommandText = "UPDATE EMPVOL " +
                        "SET EE_VOL=" + GetParamSyntax() + "EE_VOL, ER_VOL=" + GetParamSyntax() + "ER_VOL " +
                        "WHERE EMP_NO=" + GetParamSyntax() + "EMP_NO " +
                        "AND PERIOD=" + GetParamSyntax() + "PERIOD;";

            return cmd;
        }

        /// <summary>
        /// Create a parameterize Delete command
        /// </summary>
        protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
        {
            IDbCommand cmd = CreateParameters(param);
            cmd.CommandType = System.Data.CommandType.Text;
            // Removes every EMPVOL row with that EMP_NO and PERIOD pair.
            cmd.CommandText = "DELETE FROM EMPVOL WHERE EMP_NO=" + GetParamSyntax() + "EMP_NO AND PERIOD=" + GetParamSyntax() + "PERIOD;";
            return cmd;
        }

        /// <summary>
        /// Retrieve the Value and update the param for parsing
        /// </summary>
        public virtual string EMP_NO
        {
            get
            {
                try
                {
                    // Falls back to "" when there is no current row or the value is DBNull.
                    return (string)currentRow["EMP_NO"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                // Needs a current row, because the write is outside any try.
                currentRow["EMP_NO"] = value;
                param[GetParamSyntax() + "EMP_NO"] = value;
            }
        }
        /// <summary>
        /// Retrieve the Value and update the param for parsing
        /// </summary>
        public virtual string PERIOD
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
        /// Retrieve the Value and update the param for parsing
        /// </summary>
        public virtual double EE_VOL
        {
            get
            {
                try
                {
                    // The value must unbox exactly as double. For example, a boxed decimal 12.50
                    // is caught and returns 0.
                    return (double)currentRow["EE_VOL"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["EE_VOL"] = value;
                param[GetParamSyntax() + "EE_VOL"] = value;
            }
        }
        /// <summary>
        /// Retrieve the Value and update the param for parsing
        /// </summary>
        public virtual double ER_VOL
        {
            get
            {
                try
                {
                    return (double)currentRow["ER_VOL"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                // Writing to an Unchanged row makes it Modified, which is what leads Save to build
                // its update command.
                currentRow["ER_VOL"] = value;
                param[GetParamSyntax() + "ER_VOL"] = value;
            }
        }
    }
}
