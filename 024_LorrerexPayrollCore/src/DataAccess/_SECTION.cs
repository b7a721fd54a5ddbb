using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
    /// <summary>
    /// Data access for the 'SEC' rows of the shared CODE table. Every query and command fixes
    /// CATEGORY to 'SEC', so rows of other categories are never read or written through this class.
    /// </summary>
    public class _SECTION : myDBConnect
    {
        /// <summary>
        /// Public so a caller can share its transaction; every command built here picks it up
        /// through GetTransaction().
        /// </summary>
        public System.Data.IDbTransaction transaction;
        public System.Data.IDbDataAdapter dataAdapter;
        /// <summary>
        /// When set, this connection replaces ActiveConnection for every command, which keeps the
        /// commands inside the same transaction.
        /// </summary>
        public System.Data.IDbConnection connection;

        /// <summary>
        /// Puts every parameter key in place up front, so the property setters and InitializeParam
        /// can assign by indexer, and the command builders find every name even before any value is
        /// set.
        /// </summary>
        public _SECTION()
        {
            param.Add(GetParamSyntax() + "CODE", null);
            param.Add(GetParamSyntax() + "CATEGORY", null);
            param.Add(GetParamSyntax() + "DESC", null);
            param.Add(GetParamSyntax() + "ID", null);
        }

        private System.Data.DataRow currentRow = null;
        private System.Collections.IEnumerator enumerator = null;

        /// <summary>
        /// The "1=0" condition returns no rows, so Fill only brings in the column schema that
        /// AddNew needs before it can create a row.
        /// </summary>
        private string SelectSQL = "SELECT * FROM CODE WHERE CATEGORY='SEC' AND 1=0";
        /*
		 * DataSet for the table that is being represented in this class.
		 */
        protected System.Data.DataSet dataSet = new System.Data.DataSet();
        /*
		 * Parameters to be supplied to the CommandText of the dataAdapter.InsertCommand().
		 */
        public System.Collections.Generic.Dictionary<string, object> param = new System.Collections.Generic.Dictionary<string, object>();

        /// <summary>
        /// Resets the shared parameter values after a save, so a later Save does not reuse the
        /// previous row's CODE or DESC.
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
            // The schema is fetched only when no table exists yet. After LoadAll or LoadByKey the
            // loaded table is reused, so new rows sit next to the loaded ones.
            if (dataSet.Tables.Count == 0)
            {
                IDbCommand cmd = GetCommand();

                cmd.Connection = GetConnection();
                cmd.Transaction = GetTransaction();
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = SelectSQL;
                dataAdapter = GetAdapter();
                dataAdapter.SelectCommand = cmd;
                dataAdapter.Fill(dataSet);
            }

            // The new row is added with every column empty. CATEGORY is not filled in here; the
            // insert command supplies 'SEC' itself.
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

            // This adapter is created from the connect string, but its Connection and Transaction
            // are then replaced, so the load runs inside the caller's transaction when one is set.
            IDbDataAdapter dataAdp = GetAdapter("SELECT * FROM CODE WHERE CATEGORY='SEC';", GetConnectString);

            dataAdp.SelectCommand.Transaction = GetTransaction();
            dataAdp.SelectCommand.Connection = GetConnection();

            // Fill adds to whatever is already in dataSet. Calling this twice without ClearDataSet
            // can load the rows twice.
            dataAdp.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                flag = true;
            }

            // Rewind points currentRow back to the first row of the default view and starts the
            // enumerator, so MoveNext walks on from row one.
            Rewind();

            return flag;
        }
        /*
		 * Loads a specific row(defined by the values of the parameters passed to
		 * the method) from the database table and adds it to the dataSet.
		 * The currentRow is pointed to this new row in the newly created dataSet.
		 * If the specific row is not found in the database, an empty dataSet will
		 * be created.
		 * Method returns true if the row is found else it returns false.
		 */
        public virtual bool LoadByKey(string CODE, string CATEGORY)
        {
            bool flag = false;

            Dictionary<string, object> parameter = new Dictionary<string, object>();

            parameter.Add(GetParamSyntax() + "CODE", CODE);
            parameter.Add(GetParamSyntax() + "CATEGORY", CATEGORY);

            System.Data.IDbCommand cmd = CreateParameters(parameter) as System.Data.IDbCommand;

            cmd.Connection = GetConnection();
            cmd.Transaction = GetTransaction();
            cmd.CommandType = CommandType.Text;

            // CODE is passed as a parameter and never pasted into the SQL text. Only the parameter
            // prefix from GetParamSyntax() is joined into it.
            cmd.CommandText = "SELECT * FROM CODE WHERE CODE = " + GetParamSyntax() + "CODE AND CATEGORY='SEC';";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;

            // Fill adds to the existing table, so the rows matched by this call are the last ones
            // in it. currentRow points to the first of them, and true is returned only if any came.
            int filled = dataAdapter.Fill(dataSet);

            if (filled > 0)
            {
                currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - filled];
                flag = true;
            }

            // Clearing the local dictionary does not change the command already built from it.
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
                // Each state is scanned only to decide which adapter commands are needed. The
                // adapter throws if it finds a changed row whose command is missing.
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

                // A fresh adapter is taken so that commands from an earlier Save are not carried
                // over.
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

                // Update runs the commands row by row, then accepts the changes, so saved rows go
                // back to Unchanged and deleted rows are removed from the table.
                dataAdapter.Update(dataSet);
                // Reached only when Update succeeds. After an exception, param keeps its values.
                InitializeParam();
            }
            catch (System.Exception exc)
            {
                // Always raise an error and let business classes handle it.
                throw new System.Exception("Error found with details: \n\t" + exc.Message);
            }
        }
        /// <summary>
        /// The connection set on the field wins. Otherwise the inherited ActiveConnection is used.
        /// </summary>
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
                // Marks the row as Deleted, or removes it at once if it was only added and never
                // saved. The database changes only on Save.
                currentRow.Delete();
            }
        }
        /*
		 * Returns the rowstate of the currently active row.		
		 */
        public DataRowState RowState()
        {
            // Tables[0] throws when no load or AddNew has run, before the null check is reached.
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
                    // The default view leaves out rows marked as Deleted, so this counts live rows
                    // only.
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

            // Like RowState, this throws if the dataSet has no table yet.
            if (dataSet.Tables[0] != null)
            {
                if (dataSet.Tables[0].DefaultView.Count > 0)
                {
                    enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
                    // The enumerator is moved onto the first row here, so the first MoveNext call
                    // returns the second row.
                    enumerator.MoveNext();

                    DataRowView oRowView = enumerator.Current as DataRowView;

                    currentRow = oRowView.Row;
                }
            }
        }
        /*
		 * Clears the dataSet
		 */
        public bool ClearDataSet()
        {
            bool flag = false;

            // Clear removes the rows but keeps the table and schema, so AddNew skips the schema
            // query afterwards.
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
        }

        /*
		 * Moves to the next row and returns true. If no more rows
		 * exist, then returns false.
		 */
        public bool MoveNext()
        {
            bool flag = false;

            // The enumerator comes from the default view. After rows are added or deleted, Rewind
            // must be called before walking again.
            if (enumerator != null && enumerator.MoveNext())
            {
                DataRowView oRowView = enumerator.Current as DataRowView;

                currentRow = oRowView.Row;
                flag = true;
            }
            return flag;
        }
        /*
		 * Creates the InsertCommand.
		 */
        protected System.Data.IDbCommand CreateInsertCommand(Dictionary<string, object> param)
        {
            System.Data.IDbCommand cmd = CreateParameters(param) as System.Data.IDbCommand;

            cmd.CommandType = CommandType.Text;

            // CATEGORY is fixed to 'SEC' in the SQL. ID is not inserted, so the database is
            // expected to fill it.
            cmd.CommandText = "INSERT INTO CODE (CODE, CATEGORY, [DESC]) VALUES "
                + "(" + GetParamSyntax() + "CODE, 'SEC', "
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

            // SET takes each row's current values, and WHERE matches the row's original CODE.
            cmd.CommandText = "UPDATE CODE SET CODE=" + GetParamSyntax() + "CODE, CATEGORY='SEC', "
                + "[DESC]=" + GetParamSyntax() + "DESC WHERE CODE=" + GetParamSyntax() + "ORIGCODE AND CATEGORY='SEC';";

            BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Current);
            AddOriginalParameter(cmd, "ORIGCODE", ColumnNames.CODE);

            return cmd;
        }
        /*
		 * Creates the DeleteCommand.
		 */
        protected System.Data.IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
        {
            System.Data.IDbCommand cmd = CreateParameters(param) as System.Data.IDbCommand;

            cmd.CommandType = CommandType.Text;

            cmd.CommandText = "DELETE FROM CODE WHERE CODE=" + GetParamSyntax() + "CODE AND CATEGORY='SEC';";

            BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Original);

            return cmd;
        }

        /*
		 * CLASS FIELDS: These declarations mirror those in the database table: 
		 * ----------------------------------------------------------------- */

        public class ColumnNames
        {
            public const String CODE = "CODE";
            public const String CATEGORY = "CATEGORY";
            public const String DESC = "DESC";
            public const String ID = "ID";
        }

        /// <summary>
        /// Read-only. If there is no current row, or the value is DBNull or not an int, it returns
        /// 0.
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

        /// <summary>
        /// Getters return an empty string when there is no row or the column is DBNull.
        /// </summary>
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
                // The setter writes both the row and param. Save sends the values held in the row.
                currentRow["CODE"] = value;
                param[GetParamSyntax() + "CODE"] = value;
            }
        }
        public virtual System.String CATEGORY
        {
            get
            {
                try
                {
                    return (System.String)currentRow["CATEGORY"];
                }
                catch
                {
                    return "";
                }
            }
            // Setting CATEGORY changes only the row and param. The write commands always use the
            // literal 'SEC'.
            set
            {
                currentRow["CATEGORY"] = value;
                param[GetParamSyntax() + "CATEGORY"] = value;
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
