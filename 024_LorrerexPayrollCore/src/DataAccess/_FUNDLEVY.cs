/*
 * Exposes the rows of the CODE table whose CATEGORY is 'LEV', using a DataSet and a row cursor.
 * Loads append the filtered rows, Rewind and MoveNext move currentRow, and the CODE and DESC
 * setters write both the row and the param dictionary. Save inspects row states and runs insert,
 * update and delete commands that hard-code the 'LEV' category, so callers never set it. The
 * connection and transaction come from the constructor when given; otherwise the base class's
 * active connection is used.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.PayrollCore.Connection;
using System.Collections;

namespace Lorrerex.PayrollCore.DataAccess
{
    public class _FUNDLEVY : myDBConnect
    {
        /// <summary>
        /// These are public, so callers may also set the transaction and connection after
        /// construction; GetTransaction and GetConnection read them each time a command is built.
        /// </summary>
        public IDbTransaction transaction;
        public IDbDataAdapter dataAdapter;
        public IDbConnection connection;

        /// <summary>
        /// Never matches, so Fill returns only the column layout of CODE; AddNew uses it to get an
        /// empty table.
        /// </summary>
        private string SelectSQL = "SELECT * FROM CODE WHERE CATEGORY='LEV' AND 1=0";

        private DataRow currentRow = null;
        private IEnumerator enumerator = null;
        protected DataSet dataSet = new DataSet();
        public Dictionary<string, object> param = new Dictionary<string, object>();
        public _FUNDLEVY()
        {
            // Keys also exist for CATEGORY and ID, although no setter writes them; InitializeParam
            // gives them default values.
            param.Add(GetParamSyntax() + "CODE", null);
            param.Add(GetParamSyntax() + "CATEGORY", null);
            param.Add(GetParamSyntax() + "DESC", null);
            param.Add(GetParamSyntax() + "ID", null);
        }
        public _FUNDLEVY(IDbTransaction transaction)
            : this()
        {
            this.transaction = transaction;
        }
        /// <summary>
        /// The transaction comes before the connection in this overload's parameter order.
        /// </summary>
        public _FUNDLEVY(IDbTransaction transaction, IDbConnection connection) : this()
        {
            this.transaction = transaction;
            this.connection = connection;
        }
        public virtual void InitializeParam()
        {
            param[GetParamSyntax() + "ID"] = 0;
            param[GetParamSyntax() + "CODE"] = "";
            param[GetParamSyntax() + "CATEGORY"] = "";
            param[GetParamSyntax() + "DESC"] = "";
        }
        /// <summary>
        /// Appends a blank row and makes it current; the schema-only query runs only while no table
        /// exists. CATEGORY is left unset on the row because the insert command supplies 'LEV'
        /// itself.
        /// </summary>
        public virtual void AddNew()
        {
            if (dataSet.Tables.Count == 0)
            {
                IDbCommand cmdSelect = GetCommand();

                cmdSelect.Connection = GetConnection();
                cmdSelect.CommandType = CommandType.Text;
                cmdSelect.Transaction = GetTransaction();
                cmdSelect.CommandText = SelectSQL;
                dataAdapter = GetAdapter();
                dataAdapter.SelectCommand = cmdSelect;

                dataAdapter.Fill(dataSet);
            }

            currentRow = dataSet.Tables[0].NewRow();
            dataSet.Tables[0].Rows.Add(currentRow);
        }
        public virtual bool LoadAll()
        {
            bool result = false;


            // A local adapter, so the dataAdapter field keeps the one from an earlier call; the
            // CATEGORY filter keeps codes of other categories out of the table.
            IDbDataAdapter dataAdapter = GetAdapter("SELECT * FROM CODE WHERE CATEGORY='LEV';", GetConnectString);
            dataAdapter.SelectCommand.Transaction = GetTransaction();
            dataAdapter.SelectCommand.Connection = GetConnection();
            dataAdapter.Fill(dataSet);

            // True whenever the table holds any row, including rows from earlier loads.
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];

                result = true;
            }
            // Moves the cursor back to the first default-view row, replacing the row chosen above.
            Rewind();

            return result;
        }

        /// <summary>
        /// Looks up a code within the 'LEV' category only; on a match the first newly added row
        /// becomes current, otherwise currentRow is unchanged and false is returned.
        /// </summary>
        public virtual bool LoadByKey(string CODE)
        {
            bool result = false;



            // Hides the param field, so a lookup leaves Save's values alone; Clear only empties
            // this local copy.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "CODE", CODE);

            IDbCommand cmdSelect = CreateParameters(param);
            cmdSelect.Connection = GetConnection();
            cmdSelect.Transaction = GetTransaction();
            cmdSelect.CommandType = CommandType.Text;
            cmdSelect.CommandText = "SELECT * FROM CODE WHERE CODE = " + GetParamSyntax() + "CODE AND CATEGORY = 'LEV';";
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmdSelect;
            int filled = dataAdapter.Fill(dataSet);


            if (filled > 0)
            {
                // Index of the first appended row: with 4 rows before and 1 fetched, Count is 5
                // and the index is 4.
                currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - filled];

                result = true;
            }
            param.Clear();


            return result;
        }
        public virtual bool LoadByKey(int ID)
        {
            bool result = false;



            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "ID", ID);

            IDbCommand cmdSelect = CreateParameters(param);
            cmdSelect.Connection = GetConnection();
            cmdSelect.Transaction = GetTransaction();
            cmdSelect.CommandType = CommandType.Text;
            // Unlike the code lookup, this query has no CATEGORY filter, so an ID from any
            // category loads.
            cmdSelect.CommandText = "SELECT * FROM CODE WHERE ID = " + GetParamSyntax() + "ID;";
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmdSelect;
            int filled = dataAdapter.Fill(dataSet);


            if (filled > 0)
            {
                currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - filled];

                result = true;
            }
            param.Clear();


            return result;
        }
        /// <summary>
        /// Sets only the commands for the row states present, then lets the adapter run them; the
        /// param values written by the setters feed every command, and any failure is rethrown as a
        /// plain Exception carrying the inner message.
        /// </summary>
        public virtual void Save()
        {
            bool insert = false;
            bool update = false;
            bool delete = false;

            try
            {
                if (dataSet.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow row in dataSet.Tables[0].Rows)
                    {
                        switch (row.RowState)
                        {
                            case DataRowState.Added:
                                insert = true;
                                break;
                            case DataRowState.Modified:
                                update = true;
                                break;
                            case DataRowState.Deleted:
                                delete = true;
                                break;
                        }
                    }
                }

                dataAdapter = GetAdapter();

                if (insert)
                {
                    dataAdapter.InsertCommand = CreateInsertCommand(param);
                    dataAdapter.InsertCommand.Connection = GetConnection();
                    dataAdapter.InsertCommand.Transaction = GetTransaction();

                }
                if (update)
                {
                    dataAdapter.UpdateCommand = CreateUpdateCommand(param);
                    dataAdapter.UpdateCommand.Connection = GetConnection();
                    dataAdapter.UpdateCommand.Transaction = GetTransaction();

                }
                if (delete)
                {
                    dataAdapter.DeleteCommand = CreateDeleteCommand(param);
                    dataAdapter.DeleteCommand.Connection = GetConnection();
                    dataAdapter.DeleteCommand.Transaction = GetTransaction();

                }


                // On success the adapter accepts the changes, so saved rows return to Unchanged;
                // InitializeParam then resets the values.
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
            if (this.connection != null)
                return connection;
            else
                return ActiveConnection;
        }
        public IDbTransaction GetTransaction()
        {
            return transaction;
        }
        /// <summary>
        /// Marks a loaded row Deleted for Save; an unsaved Added row is removed outright.
        /// </summary>
        public virtual void DeleteCurrentRow()
        {
            if (currentRow != null)
            {
                currentRow.Delete();
            }
        }
        /// <summary>
        /// Detached means there is no current row; a table must exist before this is called.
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
        /// <summary>
        /// The default view leaves out Deleted rows: 3 loaded and 1 deleted gives 2.
        /// </summary>
        public int RowCount
        {
            get
            {
                int result = 0;
                if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
                {
                    result = dataSet.Tables[0].DefaultView.Count;
                }

                return result;
            }
        }

        /// <summary>
        /// Positions on the first default-view row, or leaves currentRow null when the view is
        /// empty.
        /// </summary>
        public void Rewind()
        {
            currentRow = null;
            enumerator = null;

            if (dataSet.Tables[0] != null)
            {
                if (dataSet.Tables[0].DefaultView.Count > 0)
                {
                    enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
                    // One MoveNext is needed before Current holds the first row.
                    enumerator.MoveNext();
                    DataRowView currentRowView = (DataRowView)enumerator.Current;
                    currentRow = currentRowView.Row;
                }
            }
        }
        /// <summary>
        /// Returns false at the end of the view or before any Rewind, leaving currentRow unchanged.
        /// </summary>
        public bool MoveNext()
        {
            bool result = false;
            if (enumerator != null && enumerator.MoveNext())
            {
                DataRowView currentRowView = (DataRowView)enumerator.Current;
                currentRow = currentRowView.Row;
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Keeps the table schema, so AddNew will not query again; returns false when no table
        /// exists.
        /// </summary>
        public bool ClearDataSet()
        {
            bool result = false;
            dataSet.Clear();

            //check if the dataset has been cleared
            if (this.dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
                result = true;

            return result;
        }
        public DataSet GetDataSet
        {
            get { return dataSet; }
        }
        protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
        {
            IDbCommand cmd = CreateParameters(param);


            cmd.CommandType = CommandType.Text;
            // CATEGORY is written as the literal 'LEV' rather than taken from param, and DESC is
            // bracketed because it is an SQL keyword.
            cmd.CommandText = "INSERT INTO CODE (CODE, CATEGORY, [DESC]" + ") VALUES (" + GetParamSyntax() + "CODE, 'LEV', " + GetParamSyntax() + "DESC);";
            return cmd;
        }
        protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
        {
            IDbCommand cmd = CreateParameters(param);

            cmd.CommandType = CommandType.Text;
            // The same CODE parameter both sets the column and locates the row, so the row updated
            // is the one whose code equals the value last written through the setter.
            cmd.CommandText = "UPDATE CODE SET CODE=" + GetParamSyntax() + "CODE, CATEGORY='LEV', [DESC]=" + GetParamSyntax() + "DESC WHERE CODE=" + GetParamSyntax() + "CODE AND CATEGORY='LEV';";
            return cmd;
        }
        protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
        {
            IDbCommand cmd = CreateParameters(param);

            cmd.CommandType = CommandType.Text;
            // Rows are matched by the CODE value held in param, not by ID.
            cmd.CommandText = "DELETE FROM CODE WHERE CODE=" + GetParamSyntax() + "CODE AND  CATEGORY='LEV';";
            return cmd;
        }
        /// <summary>
        /// There is no CATEGORY constant; the category is fixed in the SQL.
        /// </summary>
        public class ColumnNames
        {
            public const string CODE = "CODE";

            public const string DESC = "DESC";

            public const string ID = "ID";
        }
        /// <summary>
        /// Read-only: returns 0 with no current row or when the value is not a boxed int.
        /// </summary>
        public virtual int ID
        {
            get
            {
                try
                {
                    return (int)(currentRow["ID"]);
                }
                catch
                {
                    return 0;
                }
            }
        }
        public virtual string CODE
        {
            get
            {
                try
                {
                    // A DBNull value fails the cast and reads as an empty string.
                    return (string)(currentRow["CODE"]);
                }
                catch
                {
                    return "";
                }
            }
            // Writes the row and then param, so Save sends this code; with no current row the row
            // write throws before param changes.
            set
            {
                currentRow["CODE"] = value;
                param[GetParamSyntax() + "CODE"] = value;
            }
        }
        public virtual string DESC
        {
            get
            {
                try
                {
                    return (string)(currentRow["DESC"]);
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["DESC"] = value;
                param[GetParamSyntax() + "DESC"] = value;
            }
        }
    }
}
