//------------------------------------------------------------------------------
// This is auto-generated code.
// This code is generated on: 4/8/2021 6:34:06 PM
//
// Important Note: 
// 	  Please do not modify this file because it might be regenerated 
//    and overwrite your changes.
//------------------------------------------------------------------------------
namespace Lorrerex.PayrollCore.DataAccess
{
    using System;
    using System.Data;
    using System.Data.Common;
    using System.Collections;
    using System.Collections.Generic;
    using Lorrerex.PayrollCore.Connection;

    /// <summary>
    /// Keeps rows of AuditMain in one DataSet and exposes them through a cursor (currentRow, plus
    /// an enumerator over Tables[0].DefaultView). Callers load rows with LoadAll or a LoadByKey
    /// overload, or create one with AddNew, then read and write columns through the properties.
    /// Each property setter writes both the current row and the matching entry in param. Save then
    /// sends pending inserts, updates and deletes through the data adapter, building every command
    /// from the param values.
    /// </summary>
    public class _AUDIT : myDBConnect
    {
        /// <summary>
        /// Set only by the two-argument constructor; GetTransaction returns it as is, so with the
        /// parameterless constructor it stays null and commands run without a transaction.
        /// </summary>
        public IDbTransaction transaction;
        /// <summary>
        /// Replaced by every load and by Save, so it only ever refers to the adapter of the latest
        /// operation.
        /// </summary>
        public IDbDataAdapter dataAdapter;
        /// <summary>
        /// When null, GetConnection falls back to the base class ActiveConnection.
        /// </summary>
        public IDbConnection connection;

        /// <summary>
        /// The WHERE 1=0 filter returns no rows, so AddNew can use this query to get the column
        /// schema into an empty Tables[0]. OLD_VALUE and NEW_VALUE are wrapped with
        /// DoEncryptDecryptVarchar(..., true), and NEW_VALUE comes after rowid in the column order.
        /// </summary>
        private string SelectSQL = @"SELECT ID,TABLENAME,FIELDNAME," + DoEncryptDecryptVarchar("OLD_VALUE", true) + @",
USERID,TRANSTAMP,EMP_NO,OP,OP_DESC,OTHER_DESC,PERIOD,CYCLE,rowid," + DoEncryptDecryptVarchar("NEW_VALUE", true) + @" FROM AuditMain WHERE 1=0";

        /// <summary>
        /// The row that the properties read and write; set by AddNew, the load methods, Rewind and
        /// MoveNext, and null until one of them finds a row.
        /// </summary>
        private DataRow currentRow = null;
        /// <summary>
        /// Created only by Rewind, so MoveNext walks rows only after Rewind has run on the current
        /// contents of the DataSet.
        /// </summary>
        private IEnumerator enumerator = null;
        /// <summary>
        /// Every method works on Tables[0] of this one DataSet, so loading, adding and saving all
        /// share the same rows.
        /// </summary>
        protected DataSet dataSet = new DataSet();
        /// <summary>
        /// Keys are GetParamSyntax() plus a column name, one for each of the 13 writable columns
        /// (rowid has none); Save passes the whole dictionary to the insert, update and delete
        /// builders.
        /// </summary>
        public Dictionary<string, object> param = new Dictionary<string, object>();
        public string IsEncrypt = string.Empty;


        /// <summary>
        /// Registers every key with a null value so later indexer writes replace entries;
        /// Dictionary.Add would throw if a key were added twice.
        /// </summary>
        public _AUDIT() : base() 
        {
            this.param.Add(GetParamSyntax() + "ID", null);
            this.param.Add(GetParamSyntax() + "TABLENAME", null);
            this.param.Add(GetParamSyntax() + "FIELDNAME", null);
            this.param.Add(GetParamSyntax() + "OLD_VALUE", null);
            this.param.Add(GetParamSyntax() + "NEW_VALUE", null);
            this.param.Add(GetParamSyntax() + "USERID", null);
            this.param.Add(GetParamSyntax() + "TRANSTAMP", null);
            this.param.Add(GetParamSyntax() + "EMP_NO", null);
            this.param.Add(GetParamSyntax() + "OP", null);
            this.param.Add(GetParamSyntax() + "OP_DESC", null);
            this.param.Add(GetParamSyntax() + "OTHER_DESC", null);
            this.param.Add(GetParamSyntax() + "PERIOD", null);
            this.param.Add(GetParamSyntax() + "CYCLE", null);
        }

        /// <summary>
        /// Chains to the parameterless constructor first so the param keys exist before the
        /// connection and transaction are stored.
        /// </summary>
        public _AUDIT(IDbConnection connection, IDbTransaction transaction) : this()
        {
            this.transaction = transaction;
            this.connection = connection;
        }

        /// <summary>
        /// This method will reinitialize all parameters in based of its default reset values.
        /// </summary>
        public virtual void InitializeParam()
        {
            // Sets each entry to the value the matching getter returns when a column can't be
            // read: 0, empty strings, and 1 January 1900 for TRANSTAMP. Save calls this after a
            // successful Update.
            this.param[GetParamSyntax() + "ID"] = 0;
            this.param[GetParamSyntax() + "TABLENAME"] = "";
            this.param[GetParamSyntax() + "FIELDNAME"] = "";
            this.param[GetParamSyntax() + "OLD_VALUE"] = "";
            this.param[GetParamSyntax() + "NEW_VALUE"] = "";
            this.param[GetParamSyntax() + "USERID"] = "";
            // Both day and month are 01, so the parsed date is the same whichever day/month order
            // the current culture uses.
            this.param[GetParamSyntax() + "TRANSTAMP"] = DateTime.Parse("01/01/1900");
            this.param[GetParamSyntax() + "EMP_NO"] = "";
            this.param[GetParamSyntax() + "OP"] = "";
            this.param[GetParamSyntax() + "OP_DESC"] = "";
            this.param[GetParamSyntax() + "OTHER_DESC"] = "";
            this.param[GetParamSyntax() + "PERIOD"] = "";
            this.param[GetParamSyntax() + "CYCLE"] = "";
        }

        /// <summary>
        /// Returns only the column list, with no SELECT or FROM, so each loader can wrap it with
        /// its own filter; it matches the columns of SelectSQL.
        /// </summary>
        protected string GetAuditQuery()
        {
            var sSQLQuery = @"ID,TABLENAME,FIELDNAME," + DoEncryptDecryptVarchar("OLD_VALUE", true) + @",
USERID,TRANSTAMP,EMP_NO,OP,OP_DESC,OTHER_DESC,PERIOD,CYCLE,rowid," + DoEncryptDecryptVarchar("NEW_VALUE", true) + @"";
            return sSQLQuery;
        }
        /// <summary>
        /// Adds a new row to table's dataset.
        /// </summary>
        public virtual void AddNew()
        {
            // The schema query runs only when no table exists yet; after any load, the new row is
            // appended to the table that load filled.
            if (this.dataSet.Tables.Count == 0)
            {
                IDbCommand selectCommand = GetCommand();
                selectCommand.Connection = GetConnection();
                selectCommand.CommandType = CommandType.Text;
                selectCommand.Transaction = GetTransaction();
                selectCommand.CommandText = this.SelectSQL;

                this.dataAdapter = GetAdapter();
                this.dataAdapter.SelectCommand = selectCommand;

                this.dataAdapter.Fill(this.dataSet);
            }

            // NewRow plus Rows.Add leaves the row in the Added state, which Save detects to build
            // an insert; currentRow then points at it so the property setters fill it in.
            this.currentRow = this.dataSet.Tables[0].NewRow();
            this.dataSet.Tables[0].Rows.Add(this.currentRow);
        }

        public virtual bool LoadAll()
        {
            bool result = false;
            // Uses the GetAdapter overload that takes query text and a connect string, instead of
            // attaching GetConnection() as the other loaders do.
            dataAdapter = GetAdapter("SELECT " + GetAuditQuery() + " FROM AuditMain;", GetConnectString);

            dataAdapter.SelectCommand.Transaction = GetTransaction();
            // Existing rows in the DataSet are not cleared before this Fill, unlike in the
            // LoadByKey overloads.
            dataAdapter.Fill(this.dataSet);

            if (this.dataSet.Tables[0].Rows.Count > 0)
            {
                this.currentRow = this.dataSet.Tables[0].Rows[0];
                result = true;
            }

            // Rewind moves currentRow back to the first row of the default view and creates the
            // enumerator, so MoveNext can walk the loaded rows from here.
            this.Rewind();
            return result;
        }
        /// <summary>
        /// Loads a row from database by seaching the specified row by using the supplied arguments.
        /// </summary>
        /// <returns>True when a row found in the database.</returns>
        /// <returns>False when a row not found in the database.</returns>
        public virtual bool LoadByKey(int ID)
        {
            bool result = false;
            
            // This local dictionary hides the param field, so loading never changes the values
            // Save will use.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "ID", ID);
            IDbCommand selectCommand = CreateParameters(param);
            selectCommand.Connection = GetConnection();
            selectCommand.CommandType = CommandType.Text;
            selectCommand.CommandText = @"SELECT  " + GetAuditQuery() + @" FROM AuditMain WHERE ID = " + GetParamSyntax() + "ID" + @";";
            // Clear drops rows but keeps the table and its schema, so Tables[0] still exists for
            // the Fill and the row count check below.
            this.dataSet.Clear();
            selectCommand.Transaction = GetTransaction();

            this.dataAdapter = GetAdapter();
            this.dataAdapter.SelectCommand = selectCommand;

            
            this.dataAdapter.Fill(this.dataSet);
            // When several rows match, currentRow is the first; Rewind is not called, so the
            // enumerator is not reset to these rows.
            if (this.dataSet.Tables[0].Rows.Count > 0)
            {
                this.currentRow = this.dataSet.Tables[0].Rows[0];
                result = true;
            }
            
            // free memory
            param.Clear();

            return result;
        }

        /// <summary>
        /// Selects by EMP_NO, which can match many rows; the result is true if at least one row
        /// matched, and currentRow is set to the first.
        /// </summary>
        public virtual bool LoadByKey(string sEmpID)
        {
            bool result = false;
            
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "EMP_NO", sEmpID);
            IDbCommand selectCommand = CreateParameters(param);
            selectCommand.Connection = GetConnection();
            selectCommand.CommandType = CommandType.Text;
            selectCommand.CommandText = @"SELECT  " + GetAuditQuery() + @" FROM AuditMain WHERE EMP_NO = " + GetParamSyntax() + "EMP_NO" + @";";
            this.dataSet.Clear();
            selectCommand.Transaction = GetTransaction();

            this.dataAdapter = GetAdapter();
            this.dataAdapter.SelectCommand = selectCommand;

            this.dataAdapter.Fill(this.dataSet);
            if (this.dataSet.Tables[0].Rows.Count > 0)
            {
                this.currentRow = this.dataSet.Tables[0].Rows[0];
                result = true;
            }
            
            // free memory
            param.Clear();

            return result;
        }

        /// <summary>
        /// Both TABLENAME and FIELDNAME must match; each is passed as a parameter rather than
        /// placed in the SQL text.
        /// </summary>
        public virtual bool LoadByKey(string sTableName, string sFieldName)
        {
            bool result = false;
            
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "TABLENAME", sTableName);
            param.Add(GetParamSyntax() + "FIELDNAME", sFieldName);
            IDbCommand selectCommand = CreateParameters(param);
            selectCommand.Connection = GetConnection();
            selectCommand.CommandType = CommandType.Text;
            selectCommand.CommandText = @"SELECT  " + GetAuditQuery() + @" FROM AuditMain WHERE TABLENAME = " + GetParamSyntax() + "TABLENAME" + @" AND FIELDNAME = " + GetParamSyntax() + "FIELDNAME" + @";";
            this.dataSet.Clear();
            selectCommand.Transaction = GetTransaction();

            this.dataAdapter = GetAdapter();
            this.dataAdapter.SelectCommand = selectCommand;

            this.dataAdapter.Fill(this.dataSet);
            if (this.dataSet.Tables[0].Rows.Count > 0)
            {
                this.currentRow = this.dataSet.Tables[0].Rows[0];
                result = true;
            }
            
            // free memory
            param.Clear();

            return result;
        }

        /// <summary>
        /// Save changes to Database Table. If a new row will be inserted to table or modification of row occurs it will occur in this method.
        /// </summary>
        public virtual void Save()
        {
            bool isInsert = false;
            bool isUpdate = false;
            bool isDelete = false;

            try
            {
                // found out what kind of Operation was perform
                if (this.dataSet.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow row in this.dataSet.Tables[0].Rows)
                    {
                        switch (row.RowState)
                        {
                            case System.Data.DataRowState.Added:
                                isInsert = true;
                                break;
                            case System.Data.DataRowState.Modified:
                                isUpdate = true;
                                break;
                            case System.Data.DataRowState.Deleted:
                                isDelete = true;
                                break;
                        }
                    }
                }

                // A fresh adapter is built so that only the commands for row states actually
                // present are attached below.
                this.dataAdapter = GetAdapter();
                if (isInsert )
                {
                    // Every command gets its values from the param field, which holds whatever the
                    // setters or InitializeParam last stored, and not from the row being saved.
                    dataAdapter.InsertCommand = CreateInsertCommand(this.param);
                    this.dataAdapter.InsertCommand.Connection = GetConnection();
                    this.dataAdapter.InsertCommand.Transaction = this.GetTransaction();
                }
                if (isUpdate )
                {
                    dataAdapter.UpdateCommand = CreateUpdateCommand(this.param);
                    this.dataAdapter.UpdateCommand.Connection = GetConnection();
                    this.dataAdapter.UpdateCommand.Transaction = this.GetTransaction();
                }
                if (isDelete )
                {
                    dataAdapter.DeleteCommand = this.CreateDeleteCommand(this.param);
                    this.dataAdapter.DeleteCommand.Connection = GetConnection();
                    this.dataAdapter.DeleteCommand.Transaction = this.GetTransaction();
                }

                // Update sends each Added, Modified or Deleted row through the matching command.
                // Because the flags cover every such row state, a command exists for each row that
                // needs one.
                this.dataAdapter.Update(this.dataSet);
                this.InitializeParam();
            }
            catch (Exception Exp)
            {
                // The new exception carries only the original message text, prefixed with a label;
                // any failure in the try block, such as a missing Tables[0], arrives here too.
                throw new Exception("Error found with details: \n\t" + Exp.Message);
            }
        }

        /// <summary>
        /// Prefers the connection passed to the constructor; otherwise uses the base class
        /// ActiveConnection.
        /// </summary>
        public IDbConnection GetConnection()
        {
            if (this.connection != null)
                return this.connection;

            return this.ActiveConnection;
        }

        public IDbTransaction GetTransaction()
        {
            return this.transaction;
        }

        /// <summary>
        /// Marks the current row to be deleted. The delete operation will occur when the save method was executed.
        /// </summary>
        public virtual void DeleteCurrentRow()
        {
            // On a row loaded from the database, Delete marks it Deleted for Save to remove. On a
            // row still in the Added state, DataRow.Delete removes it from the table at once, so
            // nothing is sent.
            if (this.currentRow != null)
            {
                this.currentRow.Delete();
            }
        }

        /// <summary>
        /// Returns the state of the current row.
        /// </summary>
        public DataRowState RowState()
        {
            // Returns Detached when no row is current, for example before any load or after Rewind
            // on an empty view.
            if (this.dataSet.Tables[0] != null && this.currentRow != null)
            {
                return this.currentRow.RowState;
            }

            return DataRowState.Detached;
        }

        /// <summary>
        /// This property gets the number of rows in the table's dataset.
        /// </summary>
        /// <returns>Number of rows.</returns>
        public int RowCount
        {
            get
            {
                int result = 0;

                if (this.dataSet.Tables.Count > 0 && this.dataSet.Tables[0] != null)
                {
                    // DefaultView hides Deleted rows by default, so with 3 loaded rows and one
                    // deleted this returns 2 while Rows.Count is still 3.
                    result = this.dataSet.Tables[0].DefaultView.Count;
                }

                return result;
            }
        }

        /// <summary>
        /// Rewinds the cursor to the first row of the table's dataset.
        /// </summary>
        public void Rewind()
        {
            // Both cursor fields are reset first, so on an empty view currentRow stays null and
            // MoveNext returns false.
            this.currentRow = null;
            this.enumerator = null;

            if (this.dataSet.Tables[0] != null)
            {
                if (this.dataSet.Tables[0].DefaultView.Count > 0)
                {
                    this.enumerator = this.dataSet.Tables[0].DefaultView.GetEnumerator();
                    // The first MoveNext places the enumerator on row one, which becomes current;
                    // later MoveNext calls start from row two.
                    this.enumerator.MoveNext();

                    DataRowView row = this.enumerator.Current as DataRowView;
                    this.currentRow = row.Row;
                }
            }
        }

        /// <summary>
        /// Move the cursor to the next row of the table's dataset.
        /// </summary>
        public bool MoveNext()
        {
            bool result = false;

            if (this.enumerator != null)
            {
                // When the enumerator is past the last row, currentRow keeps pointing at the last
                // row reached and the result is false.
                if (this.enumerator.MoveNext())
                {
                    DataRowView row = this.enumerator.Current as DataRowView;
                    this.currentRow = row.Row;
                    result = true;
                }
            }

            return result;
        }

        public bool ClearDataSet()
        {
            bool result = false;
            // Clear removes all rows, including any unsaved changes, but keeps the tables.
            this.dataSet.Clear();
            if (this.dataSet.Tables.Count > 0 && this.dataSet.Tables[0] != null)
            {
                // True only when a table exists and is now empty; false when nothing has been
                // filled or added yet, because then no table exists.
                if (this.dataSet.Tables[0].Rows.Count == 0) result = true;
            }
            
            return result;
        }

        public DataSet GetDataSet
        {
            get
            {
                // Returns the internal DataSet itself, so changes made by callers are the ones
                // Save later sends.
                return this.dataSet;
            }
        }

        #region Create Command Methods

        /// <summary>
        /// Creates the insert command.
        /// </summary>
        /// <returns></returns>
        protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
        {
            // CreateParameters builds a parameter for every dictionary entry, including ID,
            // although ID is not in the insert column list.
            IDbCommand insertCommand = CreateParameters(param);
            insertCommand.CommandType = CommandType.Text;

            // The OLD_VALUE and NEW_VALUE parameters are wrapped with DoEncryptDecryptVarchar(...,
            // false), the counterpart of the true flag used when these columns are selected.
            insertCommand.CommandText = @"INSERT INTO AuditMain(TABLENAME, FIELDNAME, OLD_VALUE, NEW_VALUE, USERID, TRANSTAMP, EMP_NO, OP, OP_DESC, OTHER_DESC, PERIOD, CYCLE) 
VALUES (" + GetParamSyntax() + "TABLENAME, " + GetParamSyntax() + "FIELDNAME, " + DoEncryptDecryptVarchar(GetParamSyntax() + "OLD_VALUE", false)  + @", 
" + DoEncryptDecryptVarchar(GetParamSyntax() + "NEW_VALUE", false) + ", " + GetParamSyntax() + "USERID, " + GetParamSyntax() + "TRANSTAMP, " + GetParamSyntax() + @"EMP_NO, 
" + GetParamSyntax() + "OP, " + GetParamSyntax() + "OP_DESC, " + GetParamSyntax() + "OTHER_DESC, " + GetParamSyntax() + "PERIOD, " + GetParamSyntax() + "CYCLE);";

            return insertCommand;
        }

        /// <summary>
        /// Creates the update command.
        /// </summary>
        /// <returns></returns>
        protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
        {
            IDbCommand updateCommand = CreateParameters(param);
            updateCommand.CommandType = CommandType.Text;

            // Every writable column is set from param, and the row is chosen by the ID entry in
            // param; the ID property has no setter, so that entry is not changed through the
            // properties.
            updateCommand.CommandText = @"UPDATE AuditMain SET TABLENAME=" + GetParamSyntax() + "TABLENAME, FIELDNAME=" + GetParamSyntax() + @"FIELDNAME,
OLD_VALUE=" + DoEncryptDecryptVarchar(GetParamSyntax() + "OLD_VALUE", false) + @", 
NEW_VALUE=" + DoEncryptDecryptVarchar(GetParamSyntax() + "NEW_VALUE", false) + @", 
USERID=" + GetParamSyntax() + "USERID" + ", TRANSTAMP=" + GetParamSyntax() + "TRANSTAMP" + ", EMP_NO=" + GetParamSyntax() + "EMP_NO" + @", OP=" + GetParamSyntax() + "OP" + ", OP_DESC=" + GetParamSyntax() + "OP_DESC" + ", OTHER_DESC=" + GetParamSyntax() + "OTHER_DESC" + ", PERIOD=" + GetParamSyntax() + "PERIOD" + ", CYCLE=" + GetParamSyntax() + @"CYCLE WHERE ID=" + GetParamSyntax() + "ID" + @";";

            return updateCommand;
        }

        /// <summary>
        /// Creates the delete command.
        /// </summary>
        /// <returns></returns>
        protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
        {
            IDbCommand deleteCommand = CreateParameters(param);
            deleteCommand.CommandType = CommandType.Text;

            // Removes the row whose ID equals the ID entry in param; the other entries are still
            // turned into parameters by CreateParameters.
            deleteCommand.CommandText = @"DELETE FROM AuditMain WHERE ID=" + GetParamSyntax() + "ID" + @";";

            return deleteCommand;
        }

        #endregion

        /// <summary>
        /// Column name constants matching the keys the properties use on currentRow; rowid has no
        /// constant.
        /// </summary>
        public class ColumnNames
        {
            public const String ID = "ID";
            public const String TABLENAME = "TABLENAME";
            public const String FIELDNAME = "FIELDNAME";
            public const String OLD_VALUE = "OLD_VALUE";
            public const String NEW_VALUE = "NEW_VALUE";
            public const String USERID = "USERID";
            public const String TRANSTAMP = "TRANSTAMP";
            public const String EMP_NO = "EMP_NO";
            public const String OP = "OP";
            public const String OP_DESC = "OP_DESC";
            public const String OTHER_DESC = "OTHER_DESC";
            public const String PERIOD = "PERIOD";
            public const String CYCLE = "CYCLE";
            public ColumnNames() { }
        }

        #region Virtual Properties

        /// <summary>
        /// No setter: the ID is read from the current row, and 0 is returned when no row is current
        /// or the value is not an int.
        /// </summary>
        public virtual int ID
        {
            get
            {
                try { return (int)currentRow["ID"]; }
                catch { return 0; }
            }
        }

        public virtual string TABLENAME
        {
            get
            {
                // The catch covers a null currentRow, a DBNull value and a missing column, so
                // every string getter returns an empty string in those cases.
                try { return (string)currentRow["TABLENAME"]; }
                catch { return ""; }
            }
            set
            {
                // Throws when no row is current, so AddNew or a successful load must come first;
                // the row is written before param, so param is not updated if the row write fails.
                this.currentRow["TABLENAME"] = value;
                this.param[GetParamSyntax() + "TABLENAME"] = value;
            }
        }

        public virtual string FIELDNAME
        {
            get
            {
                try { return (string)currentRow["FIELDNAME"]; }
                catch { return ""; }
            }
            set
            {
                this.currentRow["FIELDNAME"] = value;
                this.param[GetParamSyntax() + "FIELDNAME"] = value;
            }
        }

        public virtual string OLD_VALUE
        {
            get
            {
                try { return (string)currentRow["OLD_VALUE"]; }
                catch { return ""; }
            }
            set
            {
                this.currentRow["OLD_VALUE"] = value;
                this.param[GetParamSyntax() + "OLD_VALUE"] = value;
            }
        }

        public virtual string NEW_VALUE
        {
            get
            {
                try { return (string)currentRow["NEW_VALUE"]; }
                catch { return ""; }
            }
            set
            {
                this.currentRow["NEW_VALUE"] = value;
                this.param[GetParamSyntax() + "NEW_VALUE"] = value;
            }
        }

        public virtual string USERID
        {
            get
            {
                try { return (string)currentRow["USERID"]; }
                catch { return ""; }
            }
            set
            {
                this.currentRow["USERID"] = value;
                this.param[GetParamSyntax() + "USERID"] = value;
            }
        }

        public virtual DateTime TRANSTAMP
        {
            get
            {
                // Falls back to 1 January 1900, the same value InitializeParam stores in param.
                try { return (DateTime)currentRow["TRANSTAMP"]; }
                catch { return DateTime.Parse("01/01/1900"); }
            }
            set
            {
                // A DateTime written here reaches Save through the TRANSTAMP entry in param.
                this.currentRow["TRANSTAMP"] = value;
                this.param[GetParamSyntax() + "TRANSTAMP"] = value;
            }
        }

        public virtual string EMP_NO
        {
            get
            {
                try { return (string)currentRow["EMP_NO"]; }
                catch { return ""; }
            }
            set
            {
                this.currentRow["EMP_NO"] = value;
                this.param[GetParamSyntax() + "EMP_NO"] = value;
            }
        }

        public virtual string OP
        {
            get
            {
                try { return (string)currentRow["OP"]; }
                catch { return ""; }
            }
            set
            {
                this.currentRow["OP"] = value;
                this.param[GetParamSyntax() + "OP"] = value;
            }
        }

        public virtual string OP_DESC
        {
            get
            {
                try { return (string)currentRow["OP_DESC"]; }
                catch { return ""; }
            }
            set
            {
                this.currentRow["OP_DESC"] = value;
                this.param[GetParamSyntax() + "OP_DESC"] = value;
            }
        }

        public virtual string OTHER_DESC
        {
            get
            {
                try { return (string)currentRow["OTHER_DESC"]; }
                catch { return ""; }
            }
            set
            {
                this.currentRow["OTHER_DESC"] = value;
                this.param[GetParamSyntax() + "OTHER_DESC"] = value;
            }
        }

        public virtual string PERIOD
        {
            get
            {
                try { return (string)currentRow["PERIOD"]; }
                catch { return ""; }
            }
            set
            {
                this.currentRow["PERIOD"] = value;
                this.param[GetParamSyntax() + "PERIOD"] = value;
            }
        }

        public virtual string CYCLE
        {
            get
            {
                try { return (string)currentRow["CYCLE"]; }
                catch { return ""; }
            }
            set
            {
                this.currentRow["CYCLE"] = value;
                this.param[GetParamSyntax() + "CYCLE"] = value;
            }
        }

        #endregion
    }
}
