using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
    /// <summary>
    /// Abstract data access for the 'SVS' rows of the CODE table. Every query and command fixes
    /// CATEGORY to 'SVS'.
    /// </summary>
    public abstract class _SERVICE_GRADE : myDBConnect
    {
        /// <summary>
        /// Unlike _SECTION, the transaction and connection can only be set through the
        /// constructors.
        /// </summary>
        private System.Data.IDbTransaction transaction;
        protected System.Data.IDbDataAdapter dataAdapter;
        private System.Data.IDbConnection connection;

        /// <summary>
        /// Registers the parameter names that the setters, InitializeParam and the command builders
        /// rely on.
        /// </summary>
        public _SERVICE_GRADE()
        {
            param.Add(GetParamSyntax() + "CODE", null);
            param.Add(GetParamSyntax() + "CATEGORY", null);
            param.Add(GetParamSyntax() + "DESC", null);
            param.Add(GetParamSyntax() + "ID", null);
        }

        public _SERVICE_GRADE(System.Data.IDbTransaction transaction) : this()
        {
            this.transaction = transaction;
        }

        /// <summary>
        /// Passing both lets every command share the caller's connection and transaction.
        /// </summary>
        public _SERVICE_GRADE(System.Data.IDbTransaction transaction, System.Data.IDbConnection connection) : this()
        {
            this.transaction = transaction;
            this.connection = connection;
        }

        private System.Data.DataRow currentRow = null;
        private System.Collections.IEnumerator enumerator = null;

        /// <summary>
        /// The "1=0" condition returns only the column layout, which AddNew needs to create an
        /// empty row.
        /// </summary>
        private string SelectSQL = "SELECT * FROM CODE WHERE CATEGORY='SVS' AND 1=0";

        /*
		 * DataSet for the table that is being represented in this class.
		 */
        protected System.Data.DataSet dataSet = new System.Data.DataSet();

        /*
		 * Parameters to be supplied to the CommandText of the dataAdapter.InsertCommand().
		 */
        public System.Collections.Generic.Dictionary<string, object> param = new System.Collections.Generic.Dictionary<string, object>();

        /// <summary>
        /// Clears param after a successful Save, so later saves do not reuse stale values.
        /// </summary>
        public virtual void InitializeParam()
        {
            param[GetParamSyntax() + "CODE"] = "";
            param[GetParamSyntax() + "ID"] = 0;
            param[GetParamSyntax() + "CATEGORY"] = "";
            param[GetParamSyntax() + "DESC"] = "";
        }
        /*
		 * Adds a new row at the end of the row collection of the dataset.
		 * Except for column names, all column values initialized to null. 
		 * After using this method, the calling class must make sure that the 
		 * column values are set to acceptable values, else an errormsg will
		 * be generated during Save().
		 */
        public virtual void AddNew()
        {
            // The schema is fetched only when no table exists yet. A loaded table is reused as it
            // is.
            if (dataSet.Tables.Count == 0)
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

            currentRow = dataSet.Tables[0].NewRow();
            dataSet.Tables[0].Rows.Add(currentRow);
        }
        /*
		 * Loads all the rows from the database table
		 * and adds them to the dataSet.
		 * The currentRow is pointed to the first row
		 * in the newly created dataSet. If no rows are
		 * found an empty dataSet will be created.
		 * Method returns true if one or more rows are found
		 * else it returns false.
		 */
        public virtual bool LoadAll()
        {

            bool flag = false;

            // The connection and transaction are replaced right after, so the load joins the
            // caller's transaction when one is set.
            IDbDataAdapter dataAdp = GetAdapter("SELECT * FROM CODE WHERE CATEGORY='SVS';", GetConnectString);

            dataAdp.SelectCommand.Transaction = GetTransaction();
            dataAdp.SelectCommand.Connection = GetConnection();

            // Fill adds to the existing rows, so a repeated load gives duplicates unless
            // ClearDataSet is called first.
            dataAdp.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                flag = true;
            }

            Rewind();

            return flag;
        }

        /// <summary>
        /// Finds the row with this CODE among the 'SVS' rows. The current row is set to the first
        /// row added by this load.
        /// </summary>
        public virtual bool LoadByKey(string CODE)
        {
            bool flag = false;

            Dictionary<string, object> parameter = new Dictionary<string, object>();

            parameter.Add(GetParamSyntax() + "CODE", CODE);

            System.Data.IDbCommand cmd = CreateParameters(parameter) as System.Data.IDbCommand;

            cmd.Connection = GetConnection();
            cmd.Transaction = GetTransaction();
            cmd.CommandType = CommandType.Text;

            cmd.CommandText = "SELECT * FROM CODE WHERE CODE = " + GetParamSyntax() + "CODE AND CATEGORY = 'SVS';";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;

            int filled = dataAdapter.Fill(dataSet);

            if (filled > 0)
            {
                currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - filled];
                flag = true;
            }

            parameter.Clear();

            return flag;
        }
        /*
		 * If the row is new, it executes the InsertCommand to save the row
		 * If the row is modified, it executes the UpdateCommand to save the row
		 * If the row is deleted, it executes the DeleteCommand to save the row
		 * Note: New rows are created by calling the method AddNew().
		 *       Modified or Deleted rows come from existing rows which is the result 
		 *       of any "Load" method.
		 */
        public virtual void Save()
        {
            bool bNew = false;
            bool bModified = false;
            bool bDeleted = false;

            try
            {
                if (dataSet.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow row in dataSet.Tables[0].Rows)
                    {
                        switch (row.RowState)
                        {
                            case DataRowState.Added:
                                bNew = true;
                                break;
                            case DataRowState.Modified:
                                bModified = true;
                                break;
                            case DataRowState.Deleted:
                                bDeleted = true;
                                break;
                        }
                    }
                }

                // A fresh adapter is used so that commands from an earlier Save do not carry over.
                dataAdapter = GetAdapter();

                if (bNew)
                {
                    dataAdapter.InsertCommand = CreateInsertCommand(param);
                    dataAdapter.InsertCommand.Connection = GetConnection();
                    dataAdapter.InsertCommand.Transaction = GetTransaction();
                }
                if (bModified)
                {
                    dataAdapter.UpdateCommand = CreateUpdateCommand(ResetDictionaryNulls(param));
                    dataAdapter.UpdateCommand.Connection = GetConnection();
                    dataAdapter.UpdateCommand.Transaction = GetTransaction();
                }
                if (bDeleted)
                {
                    dataAdapter.DeleteCommand = CreateDeleteCommand(ResetDictionaryNulls(param));
                    dataAdapter.DeleteCommand.Connection = GetConnection();
                    dataAdapter.DeleteCommand.Transaction = GetTransaction();
                }

                // On success, saved rows are accepted and deleted rows leave the table.
                dataAdapter.Update(dataSet);
                InitializeParam();
            }
            catch (System.Exception exc)
            {
                // Always raise an error and let business classes handle it.
                throw new System.Exception("Error found with details: \n\t" + exc.Message);
            }
        }
        public System.Data.IDbConnection GetConnection()
        {
            if (connection != null)
                return connection;
            else
                return this.ActiveConnection;
        }
        public System.Data.IDbTransaction GetTransaction()
        {
            return this.transaction;
        }
        /*
		 * Deletes the currently active row.
		 * Calling the Save() method will commit this change in the database.
		 */
        public virtual void DeleteCurrentRow()
        {
            if (currentRow != null)
            {
                currentRow.Delete();
            }
        }
        /*
		 * Returns the rowstate of the currently active row.		
		 */
        public DataRowState RowState()
        {
            // Tables[0] throws when no table exists yet, before the null check is reached.
            if (dataSet.Tables[0] != null && currentRow != null)
            {
                return currentRow.RowState;
            }
            else
            {
                return DataRowState.Detached;
            }
        }
        /*
		 * Returns the total rows in the dataset
		 * that are not yet marked for deletion.
		 */
        public int RowCount
        {
            get
            {
                int rows = 0;
                if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
                {
                    rows = dataSet.Tables[0].DefaultView.Count;
                }
                return rows;
            }
        }
        /*
		 * Positions the pointer to the top of the table
		 */
        public void Rewind()
        {
            currentRow = null;
            enumerator = null;

            if (dataSet.Tables[0] != null)
            {
                if (dataSet.Tables[0].DefaultView.Count > 0)
                {
                    enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
                    // The enumerator is moved onto the first row here, so MoveNext continues from
                    // the second row.
                    enumerator.MoveNext();

                    DataRowView oRowView = enumerator.Current as DataRowView;

                    currentRow = oRowView.Row;
                }
            }
        }
        /*
		 * Moves to the next row and returns true. If no more rows
		 * exist, then returns false.
		 */
        public bool MoveNext()
        {
            bool flag = false;

            if (enumerator != null && enumerator.MoveNext())
            {
                DataRowView oRowView = enumerator.Current as DataRowView;

                currentRow = oRowView.Row;
                flag = true;
            }
            return flag;
        }
        /*
		 * Clears the dataSet
		 */
        public bool ClearDataSet()
        {
            bool flag = false;

            dataSet.Clear();

            if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null
                && dataSet.Tables[0].Rows.Count == 0)
                flag = true;

            return flag;
        }

        /*
		 * Gets the dataSet
		 */
        public System.Data.DataSet GetDataSet
        {
            get { return dataSet; }
            // The setter does nothing, so the dataSet can never be replaced through this property.
            set { }
        }
        /*
		 * Creates the InsertCommand.
		 */
        protected System.Data.IDbCommand CreateInsertCommand(Dictionary<string, object> param)
        {
            System.Data.IDbCommand cmd = CreateParameters(param) as System.Data.IDbCommand;

            cmd.CommandType = CommandType.Text;

            // CATEGORY is fixed to 'SVS'. ID is left for the database to fill.
            cmd.CommandText = "INSERT INTO CODE(CODE, CATEGORY, [DESC]) VALUES "
                + "(" + GetParamSyntax() + "CODE, 'SVS', "
                + GetParamSyntax() + "DESC);";

            BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Current);

            return cmd;
        }
        /*
		 * Creates the UpdateCommand.
		 */
        protected System.Data.IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
        {
            System.Data.IDbCommand cmd = CreateParameters(param) as System.Data.IDbCommand;

            cmd.CommandType = CommandType.Text;

            // The target row is the one whose CODE equals the row's original CODE value.
            cmd.CommandText = "UPDATE CODE SET CODE=" + GetParamSyntax() + "CODE, CATEGORY='SVS', "
                + "[DESC]=" + GetParamSyntax() + "DESC WHERE CODE=" + GetParamSyntax() + "ORIGCODE AND CATEGORY='SVS';";

            BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Current);
            AddOriginalParameter(cmd, "ORIGCODE", "CODE");

            return cmd;
        }
        /*
		 * Creates the DeleteCommand.
		 */
        protected System.Data.IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
        {
            System.Data.IDbCommand cmd = CreateParameters(param) as System.Data.IDbCommand;

            cmd.CommandType = CommandType.Text;

            cmd.CommandText = "DELETE FROM CODE WHERE CODE=" + GetParamSyntax() + "CODE AND  CATEGORY='SVS';";

            BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Original);

            return cmd;
        }

        /*
		 * CLASS FIELDS: These declarations mirror those in the database table: 
		 * ----------------------------------------------------------------- */

        public class ColumnNames
        {
            public const String CODE = "CODE";
            public const String DESC = "DESC";
            public const String ID = "ID";
        }

        /// <summary>
        /// Returns 0 when there is no current row or the ID is not a usable int.
        /// </summary>
        public virtual int ID
        {
            get
            {
                try
                {
                    return (int)currentRow["ID"];
                }
                catch
                {
                    return 0;
                }
            }
        }

        public virtual System.String CODE
        {
            get
            {
                try
                {
                    return (System.String)currentRow["CODE"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                // The row and param are updated together. Save sends the value held in the row.
                currentRow["CODE"] = value;
                param[GetParamSyntax() + "CODE"] = value;
            }
        }


        public virtual System.String DESC
        {
            get
            {
                try
                {
                    return (System.String)currentRow["DESC"];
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
