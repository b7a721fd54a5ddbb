/*
 * Keeps rows of the BONUS table in a DataSet with one current row. AddNew, LoadAll or LoadByKey
 * fill the DataSet through an adapter and set that row. The typed properties read and write the
 * current row, and each write is copied into the param dictionary. Save sends added, changed and
 * deleted rows back using commands built from param. Rewind and MoveNext walk the table's
 * DefaultView and move the current row along it. A row must be current before any setter runs.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Collections;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.PayrollCore.DataAccess;
namespace Lorrerex.PayrollCore.DataAccess
{
    /// <summary>
    /// Inherits myDBConnect, which supplies GetParamSyntax, GetCommand, GetAdapter,
    /// CreateParameters, DoEncryptDecrypt, ActiveConnection and GetConnectString. Each instance
    /// holds its own DataSet, current row and param values, so two instances do not share loaded
    /// rows.
    /// </summary>
    public class _BONUS : myDBConnect
    {
        #region Class Member Declarations
        /// <summary>
        /// Transaction that GetTransaction hands to every command built here. It stays null when
        /// the parameterless constructor is used, and commands then get a null transaction.
        /// </summary>
        public System.Data.IDbTransaction transaction;
        /// <summary>
        /// Reassigned by LoadAll, LoadByKey, Save and the first AddNew, so it holds the adapter of
        /// the latest of those calls.
        /// </summary>
        public System.Data.IDbDataAdapter dataAdapter;
        /// <summary>
        /// When set, GetConnection returns it instead of the inherited ActiveConnection.
        /// </summary>
        public System.Data.IDbConnection connection;
        /// <summary>
        /// The predicate is never true, so filling with this query returns no rows but still gives
        /// the BONUS column schema. AddNew relies on that to get a table it can create rows from.
        /// </summary>
        private string SelectSQL = "SELECT * FROM BONUS WHERE 1=0";

        /// <summary>
        /// Row that every typed property reads and writes. It stays null until AddNew, a load that
        /// finds rows, or Rewind over a non-empty view sets it. Until then getters return their
        /// defaults and setters throw.
        /// </summary>
        private DataRow currentRow = null;
        /// <summary>
        /// Enumerator over the table's DefaultView, built by Rewind. MoveNext advances it and
        /// returns false while it is null.
        /// </summary>
        private System.Collections.IEnumerator enumerator = null;
        /// <summary>
        /// Tables[0] exists only after the first Fill. Save, Rewind and RowState index it directly,
        /// so AddNew, LoadAll or LoadByKey must run before them.
        /// </summary>
        protected DataSet dataSet = new DataSet();

        /// <summary>
        /// Command values keyed by GetParamSyntax() plus the column name; for example, the EMPCODE
        /// key is that prefix followed by "EMPCODE". The setters update it alongside the row, and
        /// Save builds its insert, update and delete commands from it.
        /// </summary>
        public Dictionary<string, object> param = new Dictionary<string, object>();

        #endregion
        /// <summary>
        /// Registers a null entry for each of the 24 columns so the command builders find every key
        /// when they read it. The entries stay null until a setter or InitializeParam assigns them,
        /// and the other constructors chain here for the same keys.
        /// </summary>
        public _BONUS()
        {
            param.Add(GetParamSyntax() + "EMPCODE", null);
            param.Add(GetParamSyntax() + "NAME", null);
            param.Add(GetParamSyntax() + "PAY_TYPE", null);
            param.Add(GetParamSyntax() + "WAGE", null);
            param.Add(GetParamSyntax() + "FACTOR", null);
            param.Add(GetParamSyntax() + "HIRE_DATE", null);
            param.Add(GetParamSyntax() + "MTH_DAY", null);
            param.Add(GetParamSyntax() + "BONUS", null);
            param.Add(GetParamSyntax() + "TERM_DATE", null);
            param.Add(GetParamSyntax() + "VAR_BONUS1", null);
            param.Add(GetParamSyntax() + "VAR_BONUS2", null);
            param.Add(GetParamSyntax() + "HOURLY_FACTOR", null);
            param.Add(GetParamSyntax() + "PAYDAY", null);
            param.Add(GetParamSyntax() + "USERID", null);
            param.Add(GetParamSyntax() + "REPTYPEN", null);
            param.Add(GetParamSyntax() + "CPFER", null);
            param.Add(GetParamSyntax() + "CPFEE", null);
            param.Add(GetParamSyntax() + "REPTYPE", null);
            param.Add(GetParamSyntax() + "DEPARTMENT", null);
            param.Add(GetParamSyntax() + "COMPANY", null);
            param.Add(GetParamSyntax() + "PAYTYPE", null);
            param.Add(GetParamSyntax() + "TOTAL", null);
            param.Add(GetParamSyntax() + "COSTCENTRE", null);
            param.Add(GetParamSyntax() + "DEDUCT", null);
        }
        #region Class Property Declarations
        /// <summary>
        /// Column-name constants that match the strings used by the properties and in the param
        /// keys.
        /// </summary>
        public class ColumnNames
        {
            public const string EMPCODE = "EMPCODE";
            public const string NAME = "NAME";
            public const string PAY_TYPE = "PAY_TYPE";
            public const string WAGE = "WAGE";
            public const string FACTOR = "FACTOR";
            public const string HIRE_DATE = "HIRE_DATE";
            public const string MTH_DAY = "MTH_DAY";
            public const string BONUS = "BONUS";
            public const string TERM_DATE = "TERM_DATE";
            public const string VAR_BONUS1 = "VAR_BONUS1";
            public const string VAR_BONUS2 = "VAR_BONUS2";
            public const string HOURLY_FACTOR = "HOURLY_FACTOR";
            public const string PAYDAY = "PAYDAY";
            public const string USERID = "USERID";
            public const string REPTYPEN = "REPTYPEN";
            public const string CPFER = "CPFER";
            public const string CPFEE = "CPFEE";
            public const string REPTYPE = "REPTYPE";
            public const string DEPARTMENT = "DEPARTMENT";
            public const string COMPANY = "COMPANY";
            public const string PAYTYPE = "PAYTYPE";
            public const string TOTAL = "TOTAL";
            public const string COSTCENTRE = "COSTCENTRE";
            public const string DEDUCT = "DEDUCT";
        }
      

        /// <summary>
        /// Every typed property below follows this pattern. The getter casts the current row's
        /// column and falls back to a default when the cast fails, the value is DBNull or no row is
        /// current. The setter writes the row first and then the param entry.
        /// </summary>
        public virtual string EMPCODE
        {
            get
            {
                try
                {
                    return (string)currentRow["EMPCODE"];
                }
                catch
                {
                    // All exceptions are caught, so an empty string here does not tell a stored
                    // empty value apart from DBNull or a missing current row.
                    return "";
                }
            }
            set
            {
                // Throws NullReferenceException when no row is current, and because this line runs
                // first, the param entry is then left unchanged.
                this.currentRow["EMPCODE"] = value;
                this.param[GetParamSyntax() + "EMPCODE"] = value;
            }
        }
        
        
        public virtual string NAME
        {
            get
            {
                try
                {
                    return (string)currentRow["NAME"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                this.currentRow["NAME"] = value;
                this.param[GetParamSyntax() + "NAME"] = value;
            }
        }
        
        
        public virtual string PAY_TYPE
        {
            get
            {
                try
                {
                    return (string)currentRow["PAY_TYPE"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                this.currentRow["PAY_TYPE"] = value;
                this.param[GetParamSyntax() + "PAY_TYPE"] = value;
            }
        }
        
        
        /// <summary>
        /// The cast is an unboxing, so it succeeds only when the column holds a double. A value of
        /// any other type, such as decimal, falls into the catch and reads as 0.
        /// </summary>
        public virtual double WAGE
        {
            get
            {
                try
                {
                    return (double)currentRow["WAGE"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["WAGE"] = value;
                this.param[GetParamSyntax() + "WAGE"] = value;
            }
        }
        
        
        public virtual double FACTOR
        {
            get
            {
                try
                {
                    return (double)currentRow["FACTOR"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["FACTOR"] = value;
                this.param[GetParamSyntax() + "FACTOR"] = value;
            }
        }
        
        
        public virtual DateTime HIRE_DATE
        {
            get
            {
                try
                {
                    return (DateTime)currentRow["HIRE_DATE"];
                }
                catch
                {
                    // The fallback string reads as 1 January 1900 whether the culture puts the day
                    // or the month first.
                    return DateTime.Parse("01/01/1900");
                }
            }
            set
            {
                this.currentRow["HIRE_DATE"] = value;
                this.param[GetParamSyntax() + "HIRE_DATE"] = value;
            }
        }
        
        
        public virtual double MTH_DAY
        {
            get
            {
                try
                {
                    return (double)currentRow["MTH_DAY"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["MTH_DAY"] = value;
                this.param[GetParamSyntax() + "MTH_DAY"] = value;
            }
        }
        
        
        public virtual double BONUS
        {
            get
            {
                try
                {
                    return (double)currentRow["BONUS"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["BONUS"] = value;
                this.param[GetParamSyntax() + "BONUS"] = value;
            }
        }
        
        
        /// <summary>
        /// Same 1900 fallback as HIRE_DATE, so a DBNull value and a missing current row both read
        /// as that date.
        /// </summary>
        public virtual DateTime TERM_DATE
        {
            get
            {
                try
                {
                    return (DateTime)currentRow["TERM_DATE"];
                }
                catch
                {
                    return DateTime.Parse("01/01/1900");
                }
            }
            set
            {
                this.currentRow["TERM_DATE"] = value;
                this.param[GetParamSyntax() + "TERM_DATE"] = value;
            }
        }
        
        
        public virtual double VAR_BONUS1
        {
            get
            {
                try
                {
                    return (double)currentRow["VAR_BONUS1"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["VAR_BONUS1"] = value;
                this.param[GetParamSyntax() + "VAR_BONUS1"] = value;
            }
        }
        
        
        public virtual double VAR_BONUS2
        {
            get
            {
                try
                {
                    return (double)currentRow["VAR_BONUS2"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["VAR_BONUS2"] = value;
                this.param[GetParamSyntax() + "VAR_BONUS2"] = value;
            }
        }
        
        
        public virtual double HOURLY_FACTOR
        {
            get
            {
                try
                {
                    return (double)currentRow["HOURLY_FACTOR"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["HOURLY_FACTOR"] = value;
                this.param[GetParamSyntax() + "HOURLY_FACTOR"] = value;
            }
        }
        
        
        public virtual double PAYDAY
        {
            get
            {
                try
                {
                    return (double)currentRow["PAYDAY"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["PAYDAY"] = value;
                this.param[GetParamSyntax() + "PAYDAY"] = value;
            }
        }
        
        
        public virtual string USERID
        {
            get
            {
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
                this.currentRow["USERID"] = value;
                this.param[GetParamSyntax() + "USERID"] = value;
            }
        }
        
        
        public virtual string REPTYPEN
        {
            get
            {
                try
                {
                    return (string)currentRow["REPTYPEN"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                this.currentRow["REPTYPEN"] = value;
                this.param[GetParamSyntax() + "REPTYPEN"] = value;
            }
        }
        
        
        public virtual double CPFER
        {
            get
            {
                try
                {
                    return (double)currentRow["CPFER"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["CPFER"] = value;
                this.param[GetParamSyntax() + "CPFER"] = value;
            }
        }
        
        
        public virtual double CPFEE
        {
            get
            {
                try
                {
                    return (double)currentRow["CPFEE"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["CPFEE"] = value;
                this.param[GetParamSyntax() + "CPFEE"] = value;
            }
        }
        
        
        public virtual string REPTYPE
        {
            get
            {
                try
                {
                    return (string)currentRow["REPTYPE"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                this.currentRow["REPTYPE"] = value;
                this.param[GetParamSyntax() + "REPTYPE"] = value;
            }
        }
        
        
        public virtual string DEPARTMENT
        {
            get
            {
                try
                {
                    return (string)currentRow["DEPARTMENT"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                this.currentRow["DEPARTMENT"] = value;
                this.param[GetParamSyntax() + "DEPARTMENT"] = value;
            }
        }
        
        
        public virtual string COMPANY
        {
            get
            {
                try
                {
                    return (string)currentRow["COMPANY"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                this.currentRow["COMPANY"] = value;
                this.param[GetParamSyntax() + "COMPANY"] = value;
            }
        }
        
        
        public virtual string PAYTYPE
        {
            get
            {
                try
                {
                    return (string)currentRow["PAYTYPE"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                this.currentRow["PAYTYPE"] = value;
                this.param[GetParamSyntax() + "PAYTYPE"] = value;
            }
        }
        
        
        public virtual double TOTAL
        {
            get
            {
                try
                {
                    return (double)currentRow["TOTAL"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["TOTAL"] = value;
                this.param[GetParamSyntax() + "TOTAL"] = value;
            }
        }
        
        
        public virtual string COSTCENTRE
        {
            get
            {
                try
                {
                    return (string)currentRow["COSTCENTRE"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                this.currentRow["COSTCENTRE"] = value;
                this.param[GetParamSyntax() + "COSTCENTRE"] = value;
            }
        }
        
        
        public virtual double DEDUCT
        {
            get
            {
                try
                {
                    return (double)currentRow["DEDUCT"];
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                this.currentRow["DEDUCT"] = value;
                this.param[GetParamSyntax() + "DEDUCT"] = value;
            }
        }
        

        #endregion
        //End of Class Property Declarations
        #region Class Method Declarations
        public _BONUS(System.Data.IDbTransaction transaction): this()        
        {
            // Chaining to this() fills param first. The connection is left null, so GetConnection
            // falls back to ActiveConnection.
            this.transaction = transaction;
        }

        /// <summary>
        /// Stores both, so GetConnection returns this connection instead of ActiveConnection.
        /// </summary>
        public _BONUS(System.Data.IDbTransaction transaction, System.Data.IDbConnection connection): this()        
        {
            this.transaction = transaction;
            this.connection = connection;
        }

        /// <summary>
        /// Same effect as the overload above, with the arguments in the other order.
        /// </summary>
        public _BONUS(System.Data.IDbConnection connection, System.Data.IDbTransaction transaction): this()        
        {
            this.transaction = transaction;
            this.connection = connection;
        }

        /// <summary>
        /// Initializes all fields with default values for quick create new.
        /// </summary>
        public virtual void InitializeParam()
        {
            // Gives every key a non-null value, so the ToString calls in CreateInsertCommand and
            // CreateUpdateCommand do not fail on the columns they put directly into the SQL text.
            this.param[GetParamSyntax() + "EMPCODE"] = "";
            this.param[GetParamSyntax() + "NAME"] = "";
            this.param[GetParamSyntax() + "PAY_TYPE"] = "";
            // Numeric defaults are boxed int 0 rather than double, so ToString gives "0" and the
            // entry stays an int until a setter stores a double.
            this.param[GetParamSyntax() + "WAGE"] = 0;
            this.param[GetParamSyntax() + "FACTOR"] = 0;
            // Same 1900 value that the date getters fall back to.
            this.param[GetParamSyntax() + "HIRE_DATE"] = DateTime.Parse("01/01/1900");
            this.param[GetParamSyntax() + "MTH_DAY"] = 0;
            this.param[GetParamSyntax() + "BONUS"] = 0;
            this.param[GetParamSyntax() + "TERM_DATE"] = DateTime.Parse("01/01/1900");
            this.param[GetParamSyntax() + "VAR_BONUS1"] = 0;
            this.param[GetParamSyntax() + "VAR_BONUS2"] = 0;
            this.param[GetParamSyntax() + "HOURLY_FACTOR"] = 0;
            this.param[GetParamSyntax() + "PAYDAY"] = 0;
            this.param[GetParamSyntax() + "USERID"] = "";
            this.param[GetParamSyntax() + "REPTYPEN"] = "";
            this.param[GetParamSyntax() + "CPFER"] = 0;
            this.param[GetParamSyntax() + "CPFEE"] = 0;
            this.param[GetParamSyntax() + "REPTYPE"] = "";
            this.param[GetParamSyntax() + "DEPARTMENT"] = "";
            this.param[GetParamSyntax() + "COMPANY"] = "";
            this.param[GetParamSyntax() + "PAYTYPE"] = "";
            this.param[GetParamSyntax() + "TOTAL"] = 0;
            this.param[GetParamSyntax() + "COSTCENTRE"] = "";
            this.param[GetParamSyntax() + "DEDUCT"] = 0;
        }
        
        /// <summary>
        /// Add new row.
        /// </summary>
        public virtual void AddNew()
        {
            // Only a call on a DataSet with no table queries the database. Later calls reuse the
            // table that is already there, whether it was loaded or created here.
            if (dataSet.Tables.Count == 0) 
            {
                System.Data.IDbCommand cmd = GetCommand();
                cmd.Connection = GetConnection();
                cmd.CommandType = CommandType.Text;
                cmd.Transaction = GetTransaction();
                cmd.CommandText = SelectSQL;
                dataAdapter = GetAdapter();
                dataAdapter.SelectCommand = cmd;
                // SelectSQL returns no rows, so Fill only adds the table and its columns, which
                // gives NewRow a schema to build from.
                dataAdapter.Fill(dataSet);
            }
            // The new row becomes current, so the setters called next fill it and param together.
            this.currentRow = dataSet.Tables[0].NewRow();
            // Adding the row puts it in the Added state, which Save detects in order to build an
            // insert command.
            dataSet.Tables[0].Rows.Add(this.currentRow);
        }

        /// <summary>
        /// Get the query strings for selection of all fields from table.
        /// </summary>
        protected string GetBONUSQuery()
        {
            // Eight columns (WAGE, FACTOR, BONUS, VAR_BONUS1, VAR_BONUS2, CPFER, CPFEE, TOTAL) are
            // passed through DoEncryptDecrypt with true. The other 16 are listed as bracketed
            // names. The result is the column list only, without SELECT or FROM.
            string query = "[EMPCODE],[NAME],[PAY_TYPE]," + DoEncryptDecrypt("WAGE", true) + "," + DoEncryptDecrypt("FACTOR", true) + ",[HIRE_DATE],[MTH_DAY]," + DoEncryptDecrypt("BONUS", true) + ",[TERM_DATE]," + DoEncryptDecrypt("VAR_BONUS1", true) + "," + DoEncryptDecrypt("VAR_BONUS2", true) + ",[HOURLY_FACTOR],[PAYDAY],[USERID],[REPTYPEN]," + DoEncryptDecrypt("CPFER", true) + "," + DoEncryptDecrypt("CPFEE", true) + ",[REPTYPE],[DEPARTMENT],[COMPANY],[PAYTYPE]," + DoEncryptDecrypt("TOTAL", true) + ",[COSTCENTRE],[DEDUCT]";
            return query;
        }

        /// <summary>
        /// Selects all records from table, and returns true if there is at least 1 record.
        /// </summary>
        public virtual bool LoadAll()
        {
            bool HasValue = false;
            // This GetAdapter overload receives the full SELECT text and GetConnectString. The two
            // lines after it then replace the command's transaction and connection with this
            // instance's own.
            this.dataAdapter = GetAdapter("SELECT " + GetBONUSQuery() + " FROM BONUS;", GetConnectString);
            dataAdapter.SelectCommand.Transaction = GetTransaction();
            dataAdapter.SelectCommand.Connection = GetConnection();
            // When the table has no primary key, Fill appends to rows already in dataSet, so two
            // LoadAll calls without ClearDataSet keep both result sets.
            dataAdapter.Fill(dataSet);
            // Fill adds the table even when no rows come back, so indexing Tables[0] here does not
            // throw on an empty result.
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                HasValue = true;
            }
            // Rewind replaces the row picked above with the first row of DefaultView and builds
            // the enumerator for MoveNext. With no rows it leaves currentRow null.
            Rewind();
            return HasValue;
        }

        /// <summary>
        /// Selects a specific record from table with respect to a given primary key, and returns true if there is a record found.
        /// </summary>
        public virtual bool LoadByKey(string EMPCODE )
        {
            bool HasValue = false;
            // This local dictionary shadows the param field, so loading by key does not change the
            // values Save will use.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "EMPCODE", EMPCODE);
            System.Data.IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.Transaction = GetTransaction();
            cmd.CommandType = CommandType.Text;
            // The key is sent as a command parameter; only the column list from GetBONUSQuery is
            // built as text.
            cmd.CommandText = "SELECT " +
                              GetBONUSQuery() + " " +
                              "FROM BONUS "+
                              "WHERE EMPCODE = " + GetParamSyntax() + "EMPCODE" + ";";
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            dataAdapter.Fill(dataSet);
            // Rows[0] is the first row of the whole table, so it is the loaded record only when
            // the table was empty before this call. No Rewind follows, unlike LoadAll, so MoveNext
            // keeps using whatever enumerator was built last.
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                HasValue = true;
            }
            // Clears only the local dictionary, not the param field.
            param.Clear();
            return HasValue;
        }

        /// <summary>
        /// Persists current transaction data from memory to the database without closing it.
        /// It uses update and/or delete command from added/updated/deleted transaction data.
        /// </summary>
        public virtual void Save()
        {
            // One flag per row state found. Only the commands for the states present are built,
            // because the adapter needs a command for each kind of change it meets.
            bool hasAdd = false;
            bool hasUpd = false;
            bool hasDel = false;
            try
            {
                // Rows marked Deleted stay in Rows until the update accepts them, so this loop
                // still sees them.
                if (dataSet.Tables[0].Rows.Count>0)
                {
                    foreach (DataRow dr in this.dataSet.Tables[0].Rows)
                    {
                        switch (dr.RowState)
                        {
                            case DataRowState.Added:
                                hasAdd = true;
                                break;
                            case DataRowState.Modified:
                                hasUpd = true;
                                break;
                            case DataRowState.Deleted:
                                hasDel = true;
                                break;
                        }
                    }
                }
                // A new adapter is taken here, so commands from an earlier load are not reused.
                dataAdapter = GetAdapter();
                if (hasAdd)
                {
                    // The command is built from the param field, not from each row, so it carries
                    // the values last assigned through the setters or InitializeParam.
                    dataAdapter.InsertCommand = CreateInsertCommand(param);
                    dataAdapter.InsertCommand.Connection = GetConnection();
                    dataAdapter.InsertCommand.Transaction = GetTransaction();
                }
                if (hasUpd)
                {
                    dataAdapter.UpdateCommand = CreateUpdateCommand(param);
                    dataAdapter.UpdateCommand.Connection = GetConnection();
                    dataAdapter.UpdateCommand.Transaction = GetTransaction();
                }
                if (hasDel)
                {
                    dataAdapter.DeleteCommand = CreateDeleteCommand(param);
                    dataAdapter.DeleteCommand.Connection = GetConnection();
                    dataAdapter.DeleteCommand.Transaction = GetTransaction();
                }
                // Runs the matching command for each Added, Modified or Deleted row. With default
                // adapter settings the rows are marked Unchanged afterwards, so a second Save with
                // no edits sends nothing.
                dataAdapter.Update(dataSet);
                // Runs only after a successful update. On failure the catch below skips it and
                // param keeps its values.
                this.InitializeParam();
            }
            catch (Exception ex)
            {
                // Only the message of the caught exception is carried into the new one.
                throw new Exception("Error found with details: \n\t" + ex.Message);
            }
        }

        /// <summary>
        /// Every command built in this class takes its connection from here: the constructor's
        /// connection if one was given, otherwise ActiveConnection.
        /// </summary>
        public IDbConnection GetConnection()
        {
            if (connection != null)
                return connection;
            else
            {
                return ActiveConnection;
            }
        }

        /// <summary>
        /// Returns the stored transaction, which may be null.
        /// </summary>
        public IDbTransaction GetTransaction()
        {
            return transaction;
        }

        /// <summary>
        /// Deletes the current row physically whereby the row will be removed from the database after
        /// save operation.
        /// </summary>
        public virtual void DeleteCurrentRow()
        {
            if (currentRow != null)
            {
                // Deleting a row still in the Added state removes it from the table at once. A
                // loaded row is only marked Deleted and stays in Rows until Save. In both cases
                // currentRow still points at it.
                currentRow.Delete();
            }
        }

        /// <summary>
        /// Returns RowState for the current row.
        /// </summary>
        public DataRowState RowState()
        {
            // Tables[0] must exist before this is called. A null currentRow reports Detached,
            // which is also the state of an Added row after it is deleted.
            if (this.dataSet.Tables[0] != null && this.currentRow != null)
            {
                return this.currentRow.RowState;
            }
            else
            {
                return DataRowState.Detached;
            }
        }

        /// <summary>
        /// Gets number of record(s) exist in the dataset object.
        /// </summary>
        public int RowCount
        {
            get
            {
                int hasValue = 0;
                if (this.dataSet.Tables.Count>0 && this.dataSet.Tables[0] != null)
                {
                    // DefaultView shows only current rows, so rows marked Deleted are not counted.
                    // For example, after loading 3 rows and deleting one, this returns 2 while
                    // Rows.Count is still 3.
                    hasValue = this.dataSet.Tables[0].DefaultView.Count;
                }
                return hasValue;
            }
        }

        /// <summary>
        /// Rewind the dataset back to initial condition.
        /// </summary>
        public void Rewind()
        {
            // Rewind the position
            this.currentRow = null;
            // Both are cleared first so that an empty view leaves no old row or enumerator behind.
            this.enumerator = null;
            if (this.dataSet.Tables[0] != null)
            {
                if (dataSet.Tables[0].DefaultView.Count > 0)
                {
                    // The enumerator starts before the first row, so one MoveNext puts it on row
                    // 0, which becomes current. MoveNext then continues from row 1.
                    this.enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
                    enumerator.MoveNext();
                    DataRowView rowView = this.enumerator.Current as DataRowView;
                    this.currentRow = rowView.Row;
                }
            }
        }

        /// <summary>
        /// Fetch the next record while moving row cursor forwards.
        /// </summary> 
        public bool MoveNext()
        {
            bool hasValue = false;
            if (enumerator!=null)
            {
                // Returns false without moving when the view is finished, and currentRow then
                // stays on the last row reached.
                if (enumerator.MoveNext())
                {
                    DataRowView rowView = this.enumerator.Current as DataRowView;
                    this.currentRow = rowView.Row;
                    hasValue = true;
                }
            }

            return hasValue;
        }

        /// <summary>
        /// Clear all records from the dataset object. It will return true if method successfully
        /// remove all record(s) from the dataset object. E.g. Run method RowCount to check!
        /// </summary>
        public bool ClearDataSet()
        {
            bool hasValue = false;
            // DataSet.Clear removes rows but keeps tables and columns, so a later AddNew reuses
            // the schema without a query. currentRow and enumerator are not reset here, so call
            // Rewind before reading rows again.
            dataSet.Clear();
            // True whenever a table exists, since Clear leaves it empty. False only when nothing
            // had been filled yet.
            if (this.dataSet.Tables.Count > 0 && this.dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0) hasValue = true;
            return hasValue;
        }

        public DataSet GetDataSet
        {
            get
            {
                // Returns the live DataSet, so rows changed through it are picked up by Save.
                return this.dataSet;
            }
        }

        /// <summary>
        /// Creates a new IDbCommand object with _commandtext as Insert command..
        /// </summary>
        /// <param name="param">parameter names with their values.</param> 

        protected System.Data.IDbCommand CreateInsertCommand(Dictionary<string, object> param)
        {
            System.Data.IDbCommand cmd;

                // The command comes from CreateParameters with the param entries, and the SQL text
                // below refers to them by the same prefixed names.
                cmd = CreateParameters(param);
                cmd.CommandType = CommandType.Text;
                // Six columns (WAGE, FACTOR, BONUS, CPFER, CPFEE, TOTAL) are not placeholders.
                // Their values are turned into text with ToString, passed through DoEncryptDecrypt
                // with false, and the result is written into the SQL, so those entries must not be
                // null. For example, after InitializeParam, WAGE is int 0 and DoEncryptDecrypt
                // receives "0". The other 18 columns use placeholders.
                cmd.CommandText = "INSERT INTO BONUS(EMPCODE, [NAME], PAY_TYPE, WAGE, FACTOR, HIRE_DATE, MTH_DAY, BONUS, TERM_DATE, VAR_BONUS1, VAR_BONUS2, HOURLY_FACTOR, PAYDAY, USERID, REPTYPEN, CPFER, CPFEE, REPTYPE, DEPARTMENT, COMPANY, PAYTYPE, TOTAL, COSTCENTRE, DEDUCT) VALUES (" + GetParamSyntax() + "EMPCODE, " + GetParamSyntax() + "NAME, " + GetParamSyntax() + "PAY_TYPE, " + DoEncryptDecrypt(param[GetParamSyntax() + "WAGE"].ToString(), false) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "FACTOR"].ToString(), false) + "," + GetParamSyntax() + "HIRE_DATE, " + GetParamSyntax() + "MTH_DAY, " + DoEncryptDecrypt(param[GetParamSyntax() + "BONUS"].ToString(), false) + "," + GetParamSyntax() + "TERM_DATE, " + GetParamSyntax() + "VAR_BONUS1, " + GetParamSyntax() + "VAR_BONUS2, " + GetParamSyntax() + "HOURLY_FACTOR, " + GetParamSyntax() + "PAYDAY, " + GetParamSyntax() + "USERID, " + GetParamSyntax() + "REPTYPEN, " + DoEncryptDecrypt(param[GetParamSyntax() + "CPFER"].ToString(), false) + "," + DoEncryptDecrypt(param[GetParamSyntax() + "CPFEE"].ToString(), false) + "," + GetParamSyntax() + "REPTYPE, " + GetParamSyntax() + "DEPARTMENT, " + GetParamSyntax() + "COMPANY, " + GetParamSyntax() + "PAYTYPE, " + DoEncryptDecrypt(param[GetParamSyntax() + "TOTAL"].ToString(), false) + "," + GetParamSyntax() + "COSTCENTRE, " + GetParamSyntax() + "DEDUCT);";

                return cmd;
        }
        /// <summary>
        /// Creates a new IDbCommand object with _commandtext as Update command..
        /// </summary>
        /// <param name="param">parameter names with their values.</param>

        protected System.Data.IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
        {
            System.Data.IDbCommand cmd;

                cmd = CreateParameters(param);
                cmd.CommandType = CommandType.Text;
                // Eight columns are written into the text the same way here: the six from the
                // insert plus VAR_BONUS1 and VAR_BONUS2, which leaves 16 placeholders. The WHERE
                // clause uses the same EMPCODE parameter that SET writes, so the statement targets
                // the record whose code equals the current param value.
                cmd.CommandText = "UPDATE BONUS SET EMPCODE=" + GetParamSyntax() + "EMPCODE, [NAME]=" + GetParamSyntax() + "NAME, PAY_TYPE=" + GetParamSyntax() + "PAY_TYPE,WAGE = " + DoEncryptDecrypt(param[GetParamSyntax() + "WAGE"].ToString(), false) + ",FACTOR = " + DoEncryptDecrypt(param[GetParamSyntax() + "FACTOR"].ToString(), false) + ",HIRE_DATE=" + GetParamSyntax() + "HIRE_DATE, MTH_DAY=" + GetParamSyntax() + "MTH_DAY,BONUS = " + DoEncryptDecrypt(param[GetParamSyntax() + "BONUS"].ToString(), false) + ",TERM_DATE=" + GetParamSyntax() + "TERM_DATE,VAR_BONUS1 = " + DoEncryptDecrypt(param[GetParamSyntax() + "VAR_BONUS1"].ToString(), false) + ",VAR_BONUS2 = " + DoEncryptDecrypt(param[GetParamSyntax() + "VAR_BONUS2"].ToString(), false) + ",HOURLY_FACTOR=" + GetParamSyntax() + "HOURLY_FACTOR, PAYDAY=" + GetParamSyntax() + "PAYDAY, USERID=" + GetParamSyntax() + "USERID, REPTYPEN=" + GetParamSyntax() + "REPTYPEN,CPFER = " + DoEncryptDecrypt(param[GetParamSyntax() + "CPFER"].ToString(), false) + ",CPFEE = " + DoEncryptDecrypt(param[GetParamSyntax() + "CPFEE"].ToString(), false) + ",REPTYPE=" + GetParamSyntax() + "REPTYPE, DEPARTMENT=" + GetParamSyntax() + "DEPARTMENT, COMPANY=" + GetParamSyntax() + "COMPANY, PAYTYPE=" + GetParamSyntax() + "PAYTYPE,TOTAL = " + DoEncryptDecrypt(param[GetParamSyntax() + "TOTAL"].ToString(), false) + ",COSTCENTRE=" + GetParamSyntax() + "COSTCENTRE, DEDUCT=" + GetParamSyntax() + "DEDUCT WHERE EMPCODE=" + GetParamSyntax() + "EMPCODE;";

                return cmd;
        }
        /// <summary>
        /// Creates a new IDbCommand object with _commandtext as Delete command..
        /// </summary>
        /// <param name="param">parameter names with their values.</param>

        protected System.Data.IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
        {
            System.Data.IDbCommand cmd;

                cmd = CreateParameters(param);
                cmd.CommandType = CommandType.Text;
                // Only the EMPCODE parameter is used, and it is read from param. The record
                // removed is therefore the one matching that entry's value when Save runs.
                cmd.CommandText = "DELETE FROM BONUS WHERE EMPCODE=" + GetParamSyntax() + "EMPCODE;";

                return cmd;
        }
        #endregion
        //End of Class Method Declarations
    }//End of Class
}//End of Namespace
