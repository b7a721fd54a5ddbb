/*
 * Reads and writes rows of EMP_TAXREF_MY through one DataSet table and a cursor over that table.
 * Loading or AddNew fills the table, and Rewind and MoveNext step currentRow through its
 * DefaultView. The column properties read currentRow, and their setters write both the row and the
 * matching param entry. Save checks the row states, builds only the insert, update and delete
 * commands it needs, and applies them with one adapter Update before resetting param. A connection
 * and transaction passed to the constructor are used for every command; otherwise each command
 * takes the inherited ActiveConnection. A load or AddNew has to come before column access or Save,
 * because those use Tables[0].
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Lorrerex.PayrollCore.Connection;


namespace Lorrerex.PayrollCore.DataAccess
{
    /// <summary>
    /// The base constructor runs first and stores the connection string, so GetParamSyntax already
    /// works here.
    /// </summary>
    public class _EMP_TAXREF_MY : myDBConnect
    {
        #region Protected/Public Declaration
        /// <summary>
        /// Attached to every command this class builds; null means the commands run without a
        /// transaction.
        /// </summary>
        public System.Data.IDbTransaction transaction;
        /// <summary>
        /// Replaced by each load, AddNew and Save, so it holds the adapter of the most recent
        /// operation.
        /// </summary>
        public System.Data.IDbDataAdapter dataAdapter;
        /// <summary>
        /// When set, it is used for every command in place of ActiveConnection.
        /// </summary>
        public System.Data.IDbConnection connection;
        #endregion
        #region Private Declaration
        /// <summary>
        /// Matches no rows but returns the table's columns, so AddNew gets an empty table with the
        /// right schema.
        /// </summary>
        private string SelectSQL = "SELECT * FROM EMP_TAXREF_MY WHERE 1 = 0";
        /// <summary>
        /// The row that the column properties read and write. It is null before any load or AddNew
        /// and after an empty Rewind.
        /// </summary>
        private System.Data.DataRow currentRow = null;
        /// <summary>
        /// Walks Tables[0].DefaultView. Rewind creates it and MoveNext advances it.
        /// </summary>
        private System.Collections.IEnumerator enumerator = null;
        #endregion
        #region Protected Property
        /// <summary>
        /// Only Tables[0] is ever used, and fills add rows to it rather than replacing it.
        /// </summary>
        protected System.Data.DataSet dataSet = new System.Data.DataSet();
        #endregion
        #region Public Field
        /// <Summary>
        /// key name in param compare with actual column name
        /// </Summary>
        public Dictionary<string, object> param = new Dictionary<string, object>();

        /// <summary>
        /// Hold the column names as they appear in the SQL text this class builds.
        /// </summary>
        public class ColumnNames
        {
            public const string ID = "ID";
            public const string EMPCODE = "EMPCODE";
            public const string YEAR = "YEAR";
            public const string PERIOD = "PERIOD";
            public const string REFUND_CODE = "REFUND_CODE";
            public const string REFUND_DATE = "REFUND_DATE";
            public const string AMOUNT = "AMOUNT";
            public const string REMARKS = "REMARKS";
            public const string REFERENCE = "REFERENCE";
            public const string STATUS = "STATUS";
            public const string APPROVAL = "APPROVAL";
            public const string APPROVED_BY = "APPROVED_BY";
            public const string APPROVED_DATE = "APPROVED_DATE";
            public const string MODIFIED_BY = "MODIFIED_BY";
            public const string MODIFIED_DATE = "MODIFIED_DATE";
        }
        #endregion
        #region Constructor
        
        /// <summary>
        /// Creates one param key, prefix plus column name, for each of the 15 columns, all null
        /// until InitializeParam or a setter fills them.
        /// </summary>
        public _EMP_TAXREF_MY() : base()
        {
            // Dictionary.Add throws if a key already exists, so each column may appear only once
            // here.
            param.Add(GetParamSyntax() + "ID", null);
            param.Add(GetParamSyntax() + "EMPCODE", null);
            param.Add(GetParamSyntax() + "YEAR", null);
            param.Add(GetParamSyntax() + "PERIOD", null);
            param.Add(GetParamSyntax() + "REFUND_CODE", null);
            param.Add(GetParamSyntax() + "REFUND_DATE", null);
            param.Add(GetParamSyntax() + "AMOUNT", null);
            param.Add(GetParamSyntax() + "REMARKS", null);
            param.Add(GetParamSyntax() + "REFERENCE", null);
            param.Add(GetParamSyntax() + "STATUS", null);
            param.Add(GetParamSyntax() + "APPROVAL", null);
            param.Add(GetParamSyntax() + "APPROVED_BY", null);
            param.Add(GetParamSyntax() + "APPROVED_DATE", null);
            param.Add(GetParamSyntax() + "MODIFIED_BY", null);
            param.Add(GetParamSyntax() + "MODIFIED_DATE", null);
        }
        /// <summary>
        /// Chains to the parameterless constructor so the param keys exist before the connection
        /// and transaction are stored.
        /// </summary>
        public _EMP_TAXREF_MY(IDbConnection aConnection,IDbTransaction aTransaction) : this()
        {
            this.transaction = aTransaction;
            this.connection = aConnection;
        }
        #endregion
        #region InitializeParam
        /// <summary>
        /// Resets every param entry to a typed default: 0 for numbers, "" for text, 1 January 1900
        /// for dates. Save calls it after a successful update.
        /// </summary>
        public virtual void InitializeParam()
        {
            param[GetParamSyntax() + "ID"] = 0;
            param[GetParamSyntax() + "EMPCODE"] = "";
            param[GetParamSyntax() + "YEAR"] = "";
            param[GetParamSyntax() + "PERIOD"] = "";
            param[GetParamSyntax() + "REFUND_CODE"] = "";
            // "01/01/1900" gives the same date whether the culture reads day or month first.
            param[GetParamSyntax() + "REFUND_DATE"] = DateTime.Parse("01/01/1900");
            param[GetParamSyntax() + "AMOUNT"] = 0;
            param[GetParamSyntax() + "REMARKS"] = "";
            param[GetParamSyntax() + "REFERENCE"] = "";
            param[GetParamSyntax() + "STATUS"] = "";
            param[GetParamSyntax() + "APPROVAL"] = "";
            param[GetParamSyntax() + "APPROVED_BY"] = "";
            param[GetParamSyntax() + "APPROVED_DATE"] = DateTime.Parse("01/01/1900");
            param[GetParamSyntax() + "MODIFIED_BY"] = "";
            param[GetParamSyntax() + "MODIFIED_DATE"] = DateTime.Parse("01/01/1900");
        }
        #endregion
        #region AddNew
        /// <summary>
        /// Appends a blank row and makes it current, so the setters that follow fill it and Save
        /// inserts it.
        /// </summary>
        public virtual void AddNew()
        {
            // Only the first call queries the database, and only for the schema. Later calls reuse
            // the table and its rows.
            if (dataSet.Tables.Count == 0)
            {
                IDbCommand cmd = GetCommand();
                cmd.Connection = this.GetConnection();
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.Transaction = this.GetTransaction();
                cmd.CommandText = this.SelectSQL;
                dataAdapter = this.GetAdapter();
                dataAdapter.SelectCommand = cmd;
                dataAdapter.Fill(dataSet);
            }
            // The new row is in the Added state, which is what makes Save build an insert command.
            currentRow = dataSet.Tables[0].NewRow();
            dataSet.Tables[0].Rows.Add(currentRow);
        }
        #endregion
    #region LoadAll
        //Load all rows from table
        public virtual bool LoadAll()
        {           
           
	        // The query goes through the stored connection string, and then its connection and
	        // transaction are swapped for this object's own.
	        bool ret = false;
            dataAdapter = GetAdapter("SELECT * FROM EMP_TAXREF_MY;", CONNECTSTRING);
            dataAdapter.SelectCommand.Connection = this.GetConnection();
            dataAdapter.SelectCommand.Transaction =this.GetTransaction();
            // Appends to any rows already loaded, so calling it twice duplicates them in memory.
            dataAdapter.Fill(dataSet);
            // The test counts every row in the table, including rows that were there before this
            // fill.
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                ret = true;
            }
            // Moves currentRow to the first row of the DefaultView and sets up the enumerator for
            // MoveNext.
            Rewind();
            return ret;
        }
        #endregion

        #region LoadByKey	
        //Get a data row from Primary Key
        public virtual bool LoadByKey(string aEmpCode,string aYear,string aPeriod,string aRefundCode)
        {
            bool ret = false;
            // The key values travel as parameters whose names match the placeholders in the query
            // text below.
            Dictionary<string, object> keyParam = new Dictionary<string, object>();
            keyParam.Add(GetParamSyntax() + "EMPCODE", aEmpCode);
            keyParam.Add(GetParamSyntax() + "YEAR", aYear);
            keyParam.Add(GetParamSyntax() + "PERIOD", aPeriod);
            keyParam.Add(GetParamSyntax() + "REFUND_CODE", aRefundCode);
	
	        IDbCommand cmd = CreateParameters(keyParam);
	        cmd.Connection = GetConnection();
            cmd.CommandType = System.Data.CommandType.Text;
            // The placeholders use the same prefix as the keyParam keys, so names match for
            // whichever provider the stored string selects.
            cmd.CommandText = "SELECT * FROM EMP_TAXREF_MY WHERE EMPCODE = " + GetParamSyntax() + "EMPCODE " +
  "  AND YEAR = " + GetParamSyntax() + "YEAR " +
  "  AND PERIOD = " + GetParamSyntax() + "PERIOD " +
  "  AND REFUND_CODE = " + GetParamSyntax() + "REFUND_CODE;";
        	
            cmd.Transaction = this.GetTransaction();
            dataAdapter = this.GetAdapter();
            dataAdapter.SelectCommand = cmd;
            // Rows are appended to whatever the DataSet already holds, so the first matched row
            // follows the rows that were there before the fill.
            int loaded = dataSet.Tables.Count > 0 ? dataSet.Tables[0].Rows.Count : 0;
            dataAdapter.Fill(dataSet);
            // With 3 rows already loaded and one match, Rows.Count becomes 4 and Rows[3] becomes
            // current. With no match the count stays 3, false is returned, and currentRow is left
            // unchanged.
            if (dataSet.Tables[0].Rows.Count > loaded)
            {
                currentRow = dataSet.Tables[0].Rows[loaded];
                ret = true;
            }
            // Only the local dictionary is emptied; the instance-wide param entries are untouched.
            keyParam.Clear();
            return ret;
        }
        #endregion	
        #region Save
        /// <summary>
        /// Every changed row in the table is written, not only currentRow. Commands are built only
        /// for the kinds of change actually present.
        /// </summary>
        public virtual void Save()
        {
            bool adding = false;
            bool modify = false;
            bool deleting = false;
            try
            { 
                // Tables[0] throws when nothing has been loaded or added, and the catch below
                // wraps that error too.
                if (dataSet.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow row in dataSet.Tables[0].Rows)
                    {
                        switch (row.RowState)
                        {
                            case DataRowState.Added:
                                adding = true;
                                break;
                            case DataRowState.Modified:
                                modify = true;
                                break;
                            case DataRowState.Deleted:
                                deleting = true;
                                break;
                        }
                    }
                }
                // A fresh adapter is used, so any command left on the previous one does not reach
                // Update.
                dataAdapter = this.GetAdapter();
                if (adding == true)
                {
                    // Insert, update and delete commands take their values from each row through
                    // the source columns of their parameters.
                    dataAdapter.InsertCommand = CreateInsertCommand(ResetDictionaryNulls(this.param));
                    BindToColumns(dataAdapter.InsertCommand, dataSet.Tables[0], DataRowVersion.Current);
                    dataAdapter.InsertCommand.Connection = this.GetConnection();
                    dataAdapter.InsertCommand.Transaction = this.GetTransaction();
                }
                if (modify == true)
                {
                    dataAdapter.UpdateCommand = CreateUpdateCommand(ResetDictionaryNulls(this.param));
                    BindToColumns(dataAdapter.UpdateCommand, dataSet.Tables[0], DataRowVersion.Current);
                    dataAdapter.UpdateCommand.Connection = this.GetConnection();
                    dataAdapter.UpdateCommand.Transaction = this.GetTransaction();
                }
                if (deleting == true)
                {
                    dataAdapter.DeleteCommand = CreateDeleteCommand(ResetDictionaryNulls(this.param));
                    // Deleted rows have no Current version, so the delete command is bound to the
                    // Original values.
                    BindToColumns(dataAdapter.DeleteCommand, dataSet.Tables[0], DataRowVersion.Original);
                    dataAdapter.DeleteCommand.Connection = this.GetConnection();
                    dataAdapter.DeleteCommand.Transaction = this.GetTransaction();
                }
                // Runs the matching command for each Added, Modified and Deleted row in the
                // DataSet. Rows with no changes cause no database call.
                dataAdapter.Update(dataSet);
                // Runs only when Update succeeds; after an error param keeps its values.
                InitializeParam();
            }
            catch (Exception ex)
            {
                // Callers get a plain Exception with the message text only, not the original
                // exception type.
                throw new Exception("Error found with details: \n\t" + ex.Message);
            }
        }
        #endregion
        #region GetConnection
        /// <summary>
        /// Without an injected connection, each call reads ActiveConnection again and so goes back
        /// through the factory.
        /// </summary>
        public IDbConnection GetConnection()
        {
            if (connection != null)
            {
                return connection;
            }
            else
            {
                return this.ActiveConnection;
            }
        }
        #endregion
        #region GetTransaction
        /// <summary>
        /// Returns null unless a transaction was given to the constructor or set on the field.
        /// </summary>
        public IDbTransaction GetTransaction()
        {
            return transaction;
        }
        #endregion
        #region Delete
        //Delete the current row
        public virtual void DeleteCurrentRow()
        {
            // Delete marks a loaded row as Deleted so the next Save issues a DELETE. A row still
            // in the Added state is dropped from the table instead.
            if (currentRow != null)
            {
                currentRow.Delete();
            }
        }
        #endregion
        #region RowState
        //Give a DataRowState value for Current Row
        public DataRowState RowState()
        {
            // Returns Detached when there is no current row. Accessing Tables[0] still throws if
            // no table exists yet.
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
        //Get Row Count
        public int RowCount
        {
            get
            {
                int rows = 0;
                if (dataSet.Tables.Count > 0)
                {
                    if (dataSet.Tables[0] != null)
                    {
                        // The default view leaves out rows marked Deleted, unlike Rows.Count in
                        // LoadAll and Save.
                        rows = dataSet.Tables[0].DefaultView.Count;
                    }
                }
                return rows;
            }
        }
        #endregion
        #region Rewind
        //Rewind internal enumerator
        public void Rewind()
        {
            // Clears the cursor first, so an empty view leaves currentRow null and MoveNext
            // returns false.
            currentRow = null;
            enumerator = null;
            if (dataSet.Tables[0] != null)
            {
                if (dataSet.Tables[0].DefaultView.Count > 0)
                {
                    // The default view shows only rows that are not deleted, so iteration skips
                    // them.
                    enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
                    // The enumerator is already on the first row after Rewind. With three rows,
                    // MoveNext then returns true twice (rows 1 and 2) and false the third time,
                    // leaving currentRow on row 2.
                    enumerator.MoveNext();
                    DataRowView view = enumerator.Current as DataRowView;
                    currentRow= view.Row;
                }
            }
        }
        #endregion
        #region MoveNext
        /// <summary>
        /// Returns false when Rewind has not run or found no rows, and leaves currentRow unchanged
        /// once the end is reached.
        /// </summary>
        public bool MoveNext()
        {
            bool ret = false;
            if (enumerator != null)
            {
                if (enumerator.MoveNext())
                {
                    DataRowView view = enumerator.Current as DataRowView;
                    currentRow = view.Row;
                    ret = true;
                }
            }
            return ret;
        }
        #endregion
        #region ClearDataSet
        /// <summary>
        /// Empties the rows but keeps the table and its schema. Returns false when no table has
        /// been created yet. currentRow and the enumerator are not reset.
        /// </summary>
        public bool ClearDataSet()
        {
            bool ret = false;
            // Cleared rows are removed rather than marked Deleted, so a later Save sends no DELETE
            // for them.
            this.dataSet.Clear();
            if (dataSet.Tables.Count > 0)
                if (dataSet.Tables[0] != null)
                    if (dataSet.Tables[0].Rows.Count == 0)
                        ret = true;
            return ret;
        }
        #endregion
        #region GetDataSet
        /// <summary>
        /// Exposes the live DataSet, so edits made through it are included in the next Save.
        /// </summary>
        public DataSet GetDataSet
        {
            get
            {
                return dataSet;
            }
        }
        #endregion
        #region CreateInsertCommand
        /// <summary>
        /// ID is not in the column list, so an insert does not supply the row's ID.
        /// </summary>
        protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
        {
            IDbCommand cmd = this.CreateParameters(param);
            cmd.CommandType = System.Data.CommandType.Text;
            // The column list and the VALUES placeholders are in the same order, 14 columns each.
            cmd.CommandText = "INSERT INTO EMP_TAXREF_MY (   EMPCODE,   YEAR,   PERIOD,   REFUND_CODE,   REFUND_DATE,   AMOUNT,   REMARKS,   REFERENCE,   STATUS,   APPROVAL,   APPROVED_BY,   APPROVED_DATE,   MODIFIED_BY,   MODIFIED_DATE  ) " +
"VALUES ( " + GetParamSyntax() + "EMPCODE, " + GetParamSyntax() + "YEAR, " + GetParamSyntax() + "PERIOD, " + GetParamSyntax() + "REFUND_CODE, " + GetParamSyntax() + "REFUND_DATE, " + GetParamSyntax() + "AMOUNT, " + GetParamSyntax() + "REMARKS, " + GetParamSyntax() + "REFERENCE, " + GetParamSyntax() + "STATUS, " + GetParamSyntax() + "APPROVAL, " + GetParamSyntax() + "APPROVED_BY, " + GetParamSyntax() + "APPROVED_DATE, " + GetParamSyntax() + "MODIFIED_BY, " + GetParamSyntax() + "MODIFIED_DATE );";
            return cmd;
        }
        #endregion
        #region CreateUpdateCommand
        /// <summary>
        /// Every column except ID is written back, whether it changed or not.
        /// </summary>
        protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
        {
            IDbCommand cmd = this.CreateParameters(param);
            cmd.CommandType = System.Data.CommandType.Text;
            // Rows are matched by the ID parameter, not the natural key. It takes the ID of each
            // changed row.
            cmd.CommandText = "UPDATE EMP_TAXREF_MY SET   EMPCODE = " + GetParamSyntax() + "EMPCODE,   YEAR = " + GetParamSyntax() + "YEAR,   PERIOD = " + GetParamSyntax() + "PERIOD,   REFUND_CODE = " + GetParamSyntax() + "REFUND_CODE,   REFUND_DATE = " + GetParamSyntax() + "REFUND_DATE,   AMOUNT = " + GetParamSyntax() + "AMOUNT,   REMARKS = " + GetParamSyntax() + "REMARKS,   REFERENCE = " + GetParamSyntax() + "REFERENCE,   STATUS = " + GetParamSyntax() + "STATUS,   APPROVAL = " + GetParamSyntax() + "APPROVAL,   APPROVED_BY = " + GetParamSyntax() + "APPROVED_BY,   APPROVED_DATE = " + GetParamSyntax() + "APPROVED_DATE,   MODIFIED_BY = " + GetParamSyntax() + "MODIFIED_BY,   MODIFIED_DATE = " + GetParamSyntax() + "MODIFIED_DATE WHERE ID = " + GetParamSyntax() + "ID;";
            return cmd;
        }
        #endregion
        #region CreateDeleteCommand
        /// <summary>
        /// Only the ID is used to find the row to delete.
        /// </summary>
        protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
        {
            IDbCommand cmd = this.CreateParameters(param);
            cmd.CommandType = System.Data.CommandType.Text;
            // The ID parameter takes the original ID of each deleted row.
            cmd.CommandText = "DELETE FROM EMP_TAXREF_MY WHERE ID = " + GetParamSyntax() + "ID;";
            return cmd;
        }
        #endregion
        #region COLUMN PROPERTIES
        //Get/Set values for each column in the table
        public virtual int ID
        {
            // Read-only, and the only column without a setter, so the ID is taken only from loaded
            // data.
            get
            {
                int ret = 0;
                try
                {
                    // The unboxing cast needs a boxed Int32; a DBNull, a missing row or another
                    // numeric type gives 0.
                    ret = (Int32)currentRow["ID"];
                }
                catch
                {
                }
                return ret;
            }
        }
        /// <summary>
        /// The text getters return "" when currentRow is null or the value is DBNull. The setters
        /// write the row and param together and throw when there is no current row.
        /// </summary>
        public virtual string EMPCODE
        {
            get
            {
                string ret = "";
                try
                {
                    ret = (string)currentRow["EMPCODE"];
                }
                catch
                {
                }
                return ret;
            }
            set
            {
                currentRow["EMPCODE"] = value;
                param[GetParamSyntax() + "EMPCODE"] = value;
            }
        }
        public virtual string YEAR
        {
            get
            {
                string ret = "";
                try
                {
                    ret = (string)currentRow["YEAR"];
                }
                catch
                {
                }
                return ret;
            }
            set
            {
                currentRow["YEAR"] = value;
                param[GetParamSyntax() + "YEAR"] = value;
            }
        }
        public virtual string PERIOD
        {
            get
            {
                string ret = "";
                try
                {
                    ret = (string)currentRow["PERIOD"];
                }
                catch
                {
                }
                return ret;
            }
            set
            {
                currentRow["PERIOD"] = value;
                param[GetParamSyntax() + "PERIOD"] = value;
            }
        }
        public virtual string REFUND_CODE
        {
            get
            {
                string ret = "";
                try
                {
                    ret = (string)currentRow["REFUND_CODE"];
                }
                catch
                {
                }
                return ret;
            }
            set
            {
                currentRow["REFUND_CODE"] = value;
                param[GetParamSyntax() + "REFUND_CODE"] = value;
            }
        }
        /// <summary>
        /// Returns 1 January 1900 when there is no row or the value is not a DateTime.
        /// </summary>
        public virtual DateTime REFUND_DATE
        {
            get
            {
                DateTime ret = DateTime.Parse("01/01/1900");
                try
                {
                    ret = (DateTime)currentRow["REFUND_DATE"];
                }
                catch
                {
                }
                return ret;
            }
            set
            {
                currentRow["REFUND_DATE"] = value;
                param[GetParamSyntax() + "REFUND_DATE"] = value;
            }
        }
        /// <summary>
        /// The setter boxes a double, so the column must accept that type.
        /// </summary>
        public virtual double AMOUNT
        {
            get
            {
                double ret = 0f;
                try
                {
                    // Unboxing needs an exact double: a decimal or float column value falls into
                    // the catch and reads as 0.
                    ret = (double)currentRow["AMOUNT"];
                }
                catch
                {
                }
                return ret;
            }
            set
            {
                currentRow["AMOUNT"] = value;
                param[GetParamSyntax() + "AMOUNT"] = value;
            }
        }
        public virtual string REMARKS
        {
            get
            {
                string ret = "";
                try
                {
                    ret = (string)currentRow["REMARKS"];
                }
                catch
                {
                }
                return ret;
            }
            set
            {
                currentRow["REMARKS"] = value;
                param[GetParamSyntax() + "REMARKS"] = value;
            }
        }
        public virtual string REFERENCE
        {
            get
            {
                string ret = "";
                try
                {
                    ret = (string)currentRow["REFERENCE"];
                }
                catch
                {
                }
                return ret;
            }
            set
            {
                currentRow["REFERENCE"] = value;
                param[GetParamSyntax() + "REFERENCE"] = value;
            }
        }
        public virtual string STATUS
        {
            get
            {
                string ret = "";
                try
                {
                    ret = (string)currentRow["STATUS"];
                }
                catch
                {
                }
                return ret;
            }
            set
            {
                currentRow["STATUS"] = value;
                param[GetParamSyntax() + "STATUS"] = value;
            }
        }
        public virtual string APPROVAL
        {
            get
            {
                string ret = "";
                try
                {
                    ret = (string)currentRow["APPROVAL"];
                }
                catch
                {
                }
                return ret;
            }
            set
            {
                currentRow["APPROVAL"] = value;
                param[GetParamSyntax() + "APPROVAL"] = value;
            }
        }
        public virtual string APPROVED_BY
        {
            get
            {
                string ret = "";
                try
                {
                    ret = (string)currentRow["APPROVED_BY"];
                }
                catch
                {
                }
                return ret;
            }
            set
            {
                currentRow["APPROVED_BY"] = value;
                param[GetParamSyntax() + "APPROVED_BY"] = value;
            }
        }
        public virtual DateTime APPROVED_DATE
        {
            get
            {
                DateTime ret = DateTime.Parse("01/01/1900");
                try
                {
                    ret = (DateTime)currentRow["APPROVED_DATE"];
                }
                catch
                {
                }
                return ret;
            }
            set
            {
                currentRow["APPROVED_DATE"] = value;
                param[GetParamSyntax() + "APPROVED_DATE"] = value;
            }
        }
        public virtual string MODIFIED_BY
        {
            get
            {
                string ret = "";
                try
                {
                    ret = (string)currentRow["MODIFIED_BY"];
                }
                catch
                {
                }
                return ret;
            }
            set
            {
                currentRow["MODIFIED_BY"] = value;
                param[GetParamSyntax() + "MODIFIED_BY"] = value;
            }
        }
        /// <summary>
        /// Like the other setters, writing here changes the row's state to Modified for a loaded
        /// row. That is what makes Save build the update command.
        /// </summary>
        public virtual DateTime MODIFIED_DATE
        {
            get
            {
                DateTime ret = DateTime.Parse("01/01/1900");
                try
                {
                    ret = (DateTime)currentRow["MODIFIED_DATE"];
                }
                catch
                {
                }
                return ret;
            }
            set
            {
                currentRow["MODIFIED_DATE"] = value;
                param[GetParamSyntax() + "MODIFIED_DATE"] = value;
            }
        }
        #endregion
    }
}
