/*
 * Wraps the LEAVESET table in a row-cursor object built on one DataSet. The Load methods run
 * parameterized SELECTs that fill the DataSet's first table. Rewind and MoveNext walk that table's
 * default view and move currentRow, which the typed properties read and write. Each setter also
 * copies its value into the shared param dictionary, and Save builds insert and update commands
 * from that dictionary before pushing every pending row change through one data adapter. A typical
 * order is AddNew or a Load call, then the setters, then Save, which resets param to its defaults
 * afterward.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.DbUtil;

namespace Lorrerex.PayrollCore.DataAccess
{
    /// <summary>
    /// Row-cursor access class for LEAVESET. The base class supplies GetParamSyntax,
    /// CreateParameters, GetAdapter, ActiveConnection and the other helpers used below.
    /// </summary>
    public class _LEAVESET: myDBConnect
    {
        /// <summary>
        /// Optional transaction given to every command through GetTransaction; it stays null when a
        /// constructor without a transaction is used.
        /// </summary>
        public IDbTransaction transaction;
        /// <summary>
        /// Holds the adapter of the most recent Load, AddNew or Save call; each of those methods
        /// replaces it.
        /// </summary>
        public IDbDataAdapter dataAdapter;
        /// <summary>
        /// Optional connection; when it is null, GetConnection falls back to the base class
        /// ActiveConnection.
        /// </summary>
        public IDbConnection connection;

        /// <summary>
        /// Column name constants used both to index DataRow values and, with the parameter prefix,
        /// to build the param keys and SQL placeholders, so the two always match.
        /// </summary>
        public class ColumnNames
        {
            public const string ID = "ID";
            public const string PERIOD = "PERIOD";
            public const string SCHEME = "SCHEME";
            public const string START_DATE = "START_DATE";
            public const string END_DATE = "END_DATE";
            public const string METHOD_C_A = "METHOD_C_A";
            public const string CUT_OFF_DATE = "CUT_OFF_DATE";
            public const string LEAVE_ENTITLEMENT = "LEAVE_ENTITLEMENT";
            public const string PRORATE_METHOD = "PRORATE_METHOD";
            public const string CURRENT_METHOD = "CURRENT_METHOD";
            public const string CATEGORY = "CATEGORY";
            public const string ALTERNATE = "ALTERNATE";
            public const string INIT_CF = "INIT_CF";
            public const string INIT_ADJU = "INIT_ADJU";
            public const string INIT_DAY = "INIT_DAY";
            public const string INIT_ROUND = "INIT_ROUND";
            public const string LEAVE_CODE = "LEAVE_CODE";
            public const string LEAVE_SCHEME = "LEAVE_SCHEME";
            public const string COMPANY_CODE = "COMPANY_CODE";
            public const string CUT_OFF_QUERY = "CUT_OFF_QUERY";

        }




        #region Data Members

        /// <summary>
        /// The 1=0 condition returns no rows but still gives the adapter the table's columns, so
        /// AddNew can create a correctly shaped empty row.
        /// </summary>
        private string SelectSQL = "SELECT * FROM LEAVESET WHERE 1=0";
        /// <summary>
        /// The row that the column properties read and write; it is null until AddNew, a Load call
        /// that finds rows, or Rewind over a non-empty view sets it.
        /// </summary>
        private DataRow currentRow = null;
        /// <summary>
        /// Enumerator over the first table's DefaultView, created by Rewind and advanced by
        /// MoveNext.
        /// </summary>
        private IEnumerator enumerator = null;
        /// <summary>
        /// Every Load call fills this same DataSet without clearing it first, so rows from earlier
        /// loads stay in the table until ClearDataSet is called.
        /// </summary>
        protected DataSet dataSet = new DataSet();

        /// <summary>
        /// Optional parameters
        /// </summary>
        public Dictionary<string, object> param = new Dictionary <string, object>() ;


        #endregion

        #region Default _LEAVESET Constructor

        /// <summary>
        /// Registers every column key in param with a null value so that later code can assign
        /// through the indexer; a second Add of the same key would throw.
        /// </summary>
        public _LEAVESET()
        {
            // Primary Key
            param.Add(GetParamSyntax() + ColumnNames.ID, null);  
        
            // Other properties
            param.Add(GetParamSyntax() + ColumnNames.PERIOD, null);  
            // Each key is the provider prefix plus the column name, the same text the SQL
            // placeholders use, so CreateParameters can match keys to placeholders.
            param.Add(GetParamSyntax() + ColumnNames.SCHEME, null);  
            param.Add(GetParamSyntax() + ColumnNames.START_DATE, null);  
            param.Add(GetParamSyntax() + ColumnNames.END_DATE, null);  
            param.Add(GetParamSyntax() + ColumnNames.METHOD_C_A, null);  
            param.Add(GetParamSyntax() + ColumnNames.CUT_OFF_DATE, null);  
            param.Add(GetParamSyntax() + ColumnNames.LEAVE_ENTITLEMENT, null);  
            param.Add(GetParamSyntax() + ColumnNames.PRORATE_METHOD, null);  
            param.Add(GetParamSyntax() + ColumnNames.CURRENT_METHOD, null);  
            param.Add(GetParamSyntax() + ColumnNames.CATEGORY, null);  
            param.Add(GetParamSyntax() + ColumnNames.ALTERNATE, null);  
            param.Add(GetParamSyntax() + ColumnNames.INIT_CF, null);  
            param.Add(GetParamSyntax() + ColumnNames.INIT_ADJU, null);  
            param.Add(GetParamSyntax() + ColumnNames.INIT_DAY, null);  
            param.Add(GetParamSyntax() + ColumnNames.INIT_ROUND, null);  
            param.Add(GetParamSyntax() + ColumnNames.LEAVE_CODE, null);  
            param.Add(GetParamSyntax() + ColumnNames.LEAVE_SCHEME, null);  
            param.Add(GetParamSyntax() + ColumnNames.COMPANY_CODE, null);  
            // CUT_OFF_QUERY is the last of the twenty keys, matching the twenty constants in
            // ColumnNames.
            param.Add(GetParamSyntax() + ColumnNames.CUT_OFF_QUERY, null);

        }

        /// <summary>
        /// Runs the default constructor first so param is populated, then keeps the transaction;
        /// the connection then comes from ActiveConnection.
        /// </summary>
        public _LEAVESET(IDbTransaction transaction) : this()
        {
            this.transaction = transaction;
        }

        /// <summary>
        /// Both two-argument constructors have the same effect and differ only in argument order.
        /// </summary>
        public _LEAVESET(IDbTransaction transaction, IDbConnection connection) : this()
        {
            this.transaction = transaction;
            this.connection = connection;
        }
        
        /// <summary>
        /// Same as the overload above, with the connection given first.
        /// </summary>
        public _LEAVESET(IDbConnection connection, IDbTransaction transaction) : this()
        {
            this.transaction = transaction;
            this.connection = connection;
        }

        #endregion

        #region Initializing Parameters

        /// <summary>
        /// Resets every param entry to a typed default: 0 for the int columns, an empty string for
        /// text columns, and a fixed early date for the two date columns. Save calls it after a
        /// successful update.
        /// </summary>
        public virtual void InitializeParam()
        {
            // Primary Key
            param[GetParamSyntax() + ColumnNames.ID] = 0;      
        
            // Other Parameters
            param[GetParamSyntax() + ColumnNames.PERIOD] = "";      
            // Text columns default to an empty string rather than null, so a command built right
            // after a reset sends empty strings.
            param[GetParamSyntax() + ColumnNames.SCHEME] = "";      
            // The literal reads the same month-first or day-first, so DateTime.Parse gives the
            // same date under either culture ordering; the START_DATE and END_DATE getters return
            // the same value on failure.
            param[GetParamSyntax() + ColumnNames.START_DATE] = DateTime.Parse("01/01/1900");      
            param[GetParamSyntax() + ColumnNames.END_DATE] = DateTime.Parse("01/01/1900");      
            param[GetParamSyntax() + ColumnNames.METHOD_C_A] = "";      
            // CUT_OFF_DATE is an int here, matching the int cast in its getter, not a DateTime.
            param[GetParamSyntax() + ColumnNames.CUT_OFF_DATE] = 0;      
            param[GetParamSyntax() + ColumnNames.LEAVE_ENTITLEMENT] = "";      
            param[GetParamSyntax() + ColumnNames.PRORATE_METHOD] = "";      
            param[GetParamSyntax() + ColumnNames.CURRENT_METHOD] = "";      
            param[GetParamSyntax() + ColumnNames.CATEGORY] = "";      
            param[GetParamSyntax() + ColumnNames.ALTERNATE] = "";      
            param[GetParamSyntax() + ColumnNames.INIT_CF] = 0;      
            param[GetParamSyntax() + ColumnNames.INIT_ADJU] = 0;      
            param[GetParamSyntax() + ColumnNames.INIT_DAY] = 0;      
            param[GetParamSyntax() + ColumnNames.INIT_ROUND] = 0;      
            param[GetParamSyntax() + ColumnNames.LEAVE_CODE] = "";      
            param[GetParamSyntax() + ColumnNames.LEAVE_SCHEME] = "";      
            param[GetParamSyntax() + ColumnNames.COMPANY_CODE] = "";      
            // After this call, values from the last edited row are gone from param, so set the
            // properties again before the next Save.
            param[GetParamSyntax() + ColumnNames.CUT_OFF_QUERY] = "";
        }

        #endregion

        #region DataAccess Functions

        /// <summary>
        /// Adds a new blank LEAVESET in the database
        /// </summary>
        public virtual void AddNew()
        {
            // Create a new DataSet if it is empty
            if (dataSet.Tables.Count == 0)
            {
                // Only reached when nothing has been loaded yet; the command fetches the schema
                // through SelectSQL so that Tables[0] exists before NewRow is called.
                IDbCommand command = GetCommand();
                command.Connection = GetConnection();
                command.CommandType = CommandType.Text;
                command.Transaction = GetTransaction();

                // Uses the 1=0 query, so Fill adds the LEAVESET columns but no rows.
                command.CommandText = this.SelectSQL;
                dataAdapter = GetAdapter();
                dataAdapter.SelectCommand = command;
                // After this Fill, Tables[0] exists, so the NewRow call below gets the LEAVESET
                // columns. The new row is added in Added state and becomes currentRow; Save later
                // inserts it.
                dataAdapter.Fill(this.dataSet);
            }

            // Add a new row
            currentRow = dataSet.Tables[0].NewRow();

            // Add the new row to the collection of rows
            dataSet.Tables[0].Rows.Add (this.currentRow);           

        }

        /// <summary>
        /// LOADS all our records from LEAVESET.
        /// </summary>
        public virtual bool LoadAll()
        {   
            // Loads every LEAVESET row into the shared table and returns whether the table holds
            // any row afterward.
            bool hasRows = false;

            // This overload takes SQL text and a connect string; the next two lines then set the
            // command's transaction and connection so it runs on the same connection as the other
            // calls.
            dataAdapter = GetAdapter("SELECT * FROM LEAVESET;", GetConnectString);
            dataAdapter.SelectCommand.Transaction = GetTransaction();  
            dataAdapter.SelectCommand.Connection = GetConnection();      

            // Rows append to whatever the table already holds.
            dataAdapter.Fill(dataSet);

            // The count covers every row in the table, including rows from earlier loads, not only
            // those just fetched.
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];           
                hasRows = true;
            }
            // Rewind the reader
            Rewind();        
            
            // Before returning, the Rewind call has moved currentRow to the first row of the
            // default view, replacing the assignment above.
            return hasRows;     
        }        

        /// <summary>
        /// LOADS one record based on YEAR and LEAVE_SCHEME LEAVESET, a unique compound
        /// </summary>
        public virtual bool LoadByKeyLeaveScheme(string YEAR, string LEAVE_SCHEME)
        {        
            // Looks up rows by PERIOD and LEAVE_SCHEME; the YEAR argument is bound to the PERIOD
            // column.
            bool hasRows = false;

            // This local dictionary hides the param field, so the lookup values never touch the
            // values Save will write.
            Dictionary <string, object> param = new Dictionary <string, object> ();
            param.Add (GetParamSyntax() + ColumnNames.PERIOD, YEAR);
            param.Add (GetParamSyntax() + ColumnNames.LEAVE_SCHEME, LEAVE_SCHEME);

            // CreateParameters builds the command with one parameter per dictionary entry, so the
            // values are bound rather than pasted into the SQL text.
            IDbCommand command = CreateParameters(param);
            command.Connection = GetConnection();      
            command.Transaction = GetTransaction(); 

            command.CommandType = CommandType.Text;
            // Each placeholder is built with the same prefix plus name as the dictionary keys
            // above; for example the PERIOD key and the text after "PERIOD = " are the same
            // string.
            command.CommandText = "SELECT * FROM LEAVESET WHERE PERIOD = " + GetParamSyntax() + ColumnNames.PERIOD + " AND LEAVE_SCHEME = " + GetParamSyntax() + ColumnNames.LEAVE_SCHEME + ";";
            
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = command;
            // Fill appends matches to the shared table; when none match, the table keeps any rows
            // it had before.
            dataAdapter.Fill(dataSet);

            // Because the table is not cleared first, this can be true from earlier loads even
            // when this query matched nothing; call ClearDataSet before the load to test only this
            // query.
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                // Rewind the reader
                Rewind();

                // currentRow ends on the first row of the table, which is the first match only
                // when the table was empty before the load.
                currentRow = dataSet.Tables[0].Rows[0];           
                hasRows = true;
            }            
            // Clears only the local dictionary; the param field is untouched.
            param.Clear();        
            return hasRows;
        }




        /// <summary>
        /// LOADS one record based on YEAR and LEAVE_CODE LEAVESET, a unique compound
        /// </summary>
        public virtual bool LoadByKeyLeaveCode(string YEAR, string LEAVE_CODE)
        {        
            // Same steps as LoadByKeyLeaveScheme, with LEAVE_CODE in place of LEAVE_SCHEME and
            // YEAR bound to PERIOD.
            bool hasRows = false;

            Dictionary <string, object> param = new Dictionary <string, object> ();
            param.Add (GetParamSyntax() + ColumnNames.PERIOD, YEAR);
            param.Add (GetParamSyntax() + ColumnNames.LEAVE_CODE, LEAVE_CODE);

            IDbCommand command = CreateParameters(param);
            command.Connection = GetConnection();      
            command.Transaction = GetTransaction(); 

            command.CommandType = CommandType.Text;
            // Two bound conditions joined by AND, so a row must match both PERIOD and LEAVE_CODE.
            command.CommandText = "SELECT * FROM LEAVESET WHERE PERIOD = " + GetParamSyntax() + ColumnNames.PERIOD + " AND LEAVE_CODE = " + GetParamSyntax() + ColumnNames.LEAVE_CODE + ";";
            
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = command;
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                // Rewind the reader
                Rewind();

                currentRow = dataSet.Tables[0].Rows[0];           
                hasRows = true;
            }            
            param.Clear();        
            return hasRows;
        }





        /// <summary>
        /// LOADS one record based on PK_LEAVESET, a primary key
        /// </summary>
        public virtual bool LoadByKey(string PERIOD, string LEAVE_SCHEME, string LEAVE_CODE, string COMPANY_CODE)
        {        
            // Looks up by all four columns that Save's update and delete commands use in their
            // WHERE clauses.
            bool hasRows = false;

            Dictionary <string, object> param = new Dictionary <string, object> ();
            param.Add (GetParamSyntax() + ColumnNames.PERIOD, PERIOD);
            param.Add (GetParamSyntax() + ColumnNames.LEAVE_SCHEME, LEAVE_SCHEME);
            param.Add (GetParamSyntax() + ColumnNames.LEAVE_CODE, LEAVE_CODE);
            param.Add (GetParamSyntax() + ColumnNames.COMPANY_CODE, COMPANY_CODE);

            IDbCommand command = CreateParameters(param);
            command.Connection = GetConnection();      
            command.Transaction = GetTransaction(); 

            command.CommandType = CommandType.Text;
            // This text ends with a space instead of a semicolon; the four conditions are the same
            // ones CreateUpdateCommand and CreateDeleteCommand match on.
            command.CommandText = "SELECT * FROM LEAVESET WHERE PERIOD = " + GetParamSyntax() + ColumnNames.PERIOD + " AND LEAVE_SCHEME = " + GetParamSyntax() + ColumnNames.LEAVE_SCHEME + " AND LEAVE_CODE = " + GetParamSyntax() + ColumnNames.LEAVE_CODE + " AND COMPANY_CODE = " + GetParamSyntax() + ColumnNames.COMPANY_CODE + " ";
            
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = command;
            // As with the other loads, matches append to the rows already in the shared table.
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                // Rewind the reader
                Rewind();

                currentRow = dataSet.Tables[0].Rows[0];           
                hasRows = true;
            }            
            param.Clear();        
            return hasRows;
        }


        /// <summary>
        /// LOADS one record based on COMPANY_CODE and LEAVE_CODE, a unique compound
        /// </summary>
        public virtual bool LoadByCompanyLeaveCode(string PERIOD, string LEAVE_CODE, string COMPANY_CODE)
        {        
            // Matches on PERIOD, LEAVE_CODE and COMPANY_CODE, leaving LEAVE_SCHEME free, so
            // several rows can match.
            bool hasRows = false;

            Dictionary <string, object> param = new Dictionary <string, object> ();
            param.Add (GetParamSyntax() + ColumnNames.PERIOD, PERIOD);
            param.Add (GetParamSyntax() + ColumnNames.LEAVE_CODE, LEAVE_CODE);
            param.Add (GetParamSyntax() + ColumnNames.COMPANY_CODE, COMPANY_CODE);

            IDbCommand command = CreateParameters(param);
            command.Connection = GetConnection();      
            command.Transaction = GetTransaction(); 

            command.CommandType = CommandType.Text;
            // Three bound conditions; every matching row lands in the table, and currentRow starts
            // at the table's first row.
            command.CommandText = "SELECT * FROM LEAVESET WHERE PERIOD = " + GetParamSyntax() + ColumnNames.PERIOD + " AND LEAVE_CODE = " + GetParamSyntax() + ColumnNames.LEAVE_CODE + " AND COMPANY_CODE = " + GetParamSyntax() + ColumnNames.COMPANY_CODE + " ";
            
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = command;
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                // Rewind the reader
                Rewind();

                currentRow = dataSet.Tables[0].Rows[0];           
                hasRows = true;
            }            
            param.Clear();        
            return hasRows;
        }



        /// <summary>
        /// LOADS one record based on PERIOD, LEAVE_SCHEME and LEAVE_CODE
        /// </summary>
        public virtual bool LoadByLeaveSchemeLeaveCode(string PERIOD, string LEAVE_SCHEME, string LEAVE_CODE)
        {        
            // Matches on PERIOD, LEAVE_SCHEME and LEAVE_CODE, leaving COMPANY_CODE free.
            bool hasRows = false;

            Dictionary <string, object> param = new Dictionary <string, object> ();
            param.Add (GetParamSyntax() + ColumnNames.PERIOD, PERIOD);
            param.Add (GetParamSyntax() + ColumnNames.LEAVE_SCHEME, LEAVE_SCHEME);
            param.Add (GetParamSyntax() + ColumnNames.LEAVE_CODE, LEAVE_CODE);

            IDbCommand command = CreateParameters(param);
            command.Connection = GetConnection();      
            command.Transaction = GetTransaction(); 

            command.CommandType = CommandType.Text;
            // Three bound conditions joined by AND; any number of rows may come back.
            command.CommandText = "SELECT * FROM LEAVESET WHERE PERIOD = " + GetParamSyntax() + ColumnNames.PERIOD + " AND LEAVE_SCHEME = " + GetParamSyntax() + ColumnNames.LEAVE_SCHEME + " AND LEAVE_CODE = " + GetParamSyntax() + ColumnNames.LEAVE_CODE + " ";
            
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = command;
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                // Rewind the reader
                Rewind();

                currentRow = dataSet.Tables[0].Rows[0];           
                hasRows = true;
            }            
            param.Clear();        
            return hasRows;
        }

        /// <summary>
        /// LOADS one record based on ID LEAVESET, a unique key
        /// </summary>
        public virtual bool LoadByKey(Int32 ID)
        {        
            // Looks up by the ID column, the one column that the insert and update commands do not
            // list.
            bool hasRows = false;

            Dictionary <string, object> param = new Dictionary <string, object> ();
            param.Add (GetParamSyntax() + ColumnNames.ID, ID);

            IDbCommand command = CreateParameters(param);
            command.Connection = GetConnection();      
            command.Transaction = GetTransaction();

            command.CommandType = CommandType.Text; 
            // ID is bound as an Int32 value.
            command.CommandText = "SELECT * FROM LEAVESET WHERE ID = " +  GetParamSyntax() + ColumnNames.ID + ";";
            
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = command;
            // Appends matches to the shared table like the other loads.
            dataAdapter.Fill(dataSet);

            // Unlike the other loads, this branch does not call Rewind, so the enumerator keeps
            // its earlier position and MoveNext continues from wherever it was.
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];           
                hasRows = true;
            }            
            param.Clear();        
            return hasRows;
        }

        /// <summary>
        /// LOADS one record based on YEAR LEAVESET, a unique key
        /// </summary>
        public virtual bool LoadByKey(String YEAR)
        {        
            // Loads every row whose PERIOD equals YEAR; with no other condition, this can return
            // many rows.
            bool hasRows = false;

            Dictionary <string, object> param = new Dictionary <string, object> ();
            param.Add (GetParamSyntax() + ColumnNames.PERIOD, YEAR);

            IDbCommand command = CreateParameters(param);
            command.Connection = GetConnection();      
            command.Transaction = GetTransaction();

            command.CommandType = CommandType.Text; 
            // Single bound condition on PERIOD.
            command.CommandText = "SELECT * FROM LEAVESET WHERE PERIOD = " +  GetParamSyntax() + ColumnNames.PERIOD + ";";
            
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = command;
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                // Rewind the reader
                Rewind();
                currentRow = dataSet.Tables[0].Rows[0];           
                hasRows = true;
            }            
            param.Clear();        
            return hasRows;
        }


        /// <summary>
        /// LOADS the records whose START_DATE to END_DATE range holds the given date
        /// </summary>
        public virtual bool LoadByKey(DateTime myDate)
        {        
            // Loads the rows whose START_DATE to END_DATE range contains myDate.
            bool hasRows = false;

            Dictionary <string, object> param = new Dictionary <string, object> ();
            // MYDATE is a parameter name only, not a LEAVESET column; the placeholder below uses
            // the same prefix plus name.
            param.Add (GetParamSyntax() + "MYDATE", myDate);

            IDbCommand command = CreateParameters(param);
            command.Connection = GetConnection();      
            command.Transaction = GetTransaction();

            command.CommandType = CommandType.Text;
            // BETWEEN includes both ends, so a date equal to START_DATE or to END_DATE matches. If
            // the stored dates carry a time of day, a date compared at midnight falls outside a
            // range whose END_DATE has a later time on that day.
            command.CommandText = "SELECT * FROM LEAVESET WHERE " +  GetParamSyntax() + "MYDATE" + " BETWEEN START_DATE AND END_DATE;";
            
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = command;
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                // Rewind the reader
                Rewind();

                currentRow = dataSet.Tables[0].Rows[0];           
                hasRows = true;
            }            
            param.Clear();        
            return hasRows;
        }

        /// <summary>
        /// Saves or persists the current row to the database
        /// </summary>
        public virtual void Save()
        {
            // These three flags record which kinds of pending change exist, so Save only builds
            // the commands the adapter will need.
            bool addNewRow = false;
            bool updateOldRows = false;
            bool deleteRows = false;

            try
            {
                // With an empty table, all three flags stay false and Update runs with no
                // commands. If no table exists at all, this indexer throws, and the catch below
                // wraps the error.
                if (dataSet.Tables[0].Rows.Count > 0)
                {
                    // Rows whose state is Unchanged or Detached set no flag.
                    foreach (DataRow row in dataSet.Tables[0].Rows)
                    {
                        switch (row.RowState)
                        {
                            case DataRowState.Added:
                                addNewRow = true;
                                break;
                            case DataRowState.Modified:
                                updateOldRows = true;
                                break;
                            case DataRowState.Deleted:
                                deleteRows = true;
                                break;
                        }
                    }
                }

                // A fresh adapter is taken, so no command from an earlier Load or Save carries
                // over.
                dataAdapter = GetAdapter();

                if (addNewRow)
                {
                    // The insert values come from the param field, which the property setters
                    // fill, not from the row's columns. Every Added row is therefore inserted with
                    // the same values: those set last through the properties.
                    dataAdapter.InsertCommand = CreateInsertCommand(this.param);
                    dataAdapter.InsertCommand.Connection = GetConnection();
                    dataAdapter.InsertCommand.Transaction = GetTransaction();
                }

                if (updateOldRows)
                {
                    // The update command also binds its values from param, so modified rows are
                    // written with the values last set through the properties and matched on the
                    // key values in param.
                    dataAdapter.UpdateCommand = CreateUpdateCommand(this.param);
                    dataAdapter.UpdateCommand.Connection = GetConnection();
                    dataAdapter.UpdateCommand.Transaction = GetTransaction();                
                }

                if (deleteRows)
                {
                    // The delete matches rows through the key values of each deleted row.
                    dataAdapter.DeleteCommand = CreateDeleteCommand(ResetDictionaryNulls(this.param));
                    // Deleted rows keep only their Original version, since reading the Current
                    // version of a deleted DataRow throws, so the delete parameters read the
                    // values each row had before deletion.
                    BindToColumns(dataAdapter.DeleteCommand, dataSet.Tables[0], DataRowVersion.Original);
                    dataAdapter.DeleteCommand.Connection = GetConnection();
                    dataAdapter.DeleteCommand.Transaction = GetTransaction(); 
                }
                // The adapter runs the insert, update or delete command for each row by its
                // RowState and, on success, accepts the changes, so a second Save with no new
                // edits sends nothing.
                dataAdapter.Update(this.dataSet);
                // Reset comes after Update, so it only runs when every command succeeded; a
                // failure skips it and leaves param as it was.
                this.InitializeParam();

            }
            catch (Exception er)
            {
                // The new exception keeps only the inner message, not the inner exception or its
                // stack trace.
                throw new Exception("Error found with details: \n\t" + er.Message);
            }        
        }

        /// <summary>
        /// The injected connection wins; without one, the base class ActiveConnection is used for
        /// every command this class builds.
        /// </summary>
        public IDbConnection GetConnection()
        {
            // Only a null check is made; the connection's state is not checked here.
            if (this.connection != null)
                return this.connection;
            else
                return this.ActiveConnection;
        }

        /// <summary>
        /// Returns whatever transaction the constructor received, null when none was given.
        /// </summary>
        public IDbTransaction GetTransaction() 
        {
            return this.transaction;
        }

        /// <summary>
        /// Deletes the current row in the database
        /// </summary>
        public virtual void DeleteCurrentRow()
        {   
            // With no current row, the call does nothing.
            if (currentRow != null)
            {
                // A row in Added state is removed from the table at once; any other row is marked
                // Deleted and stays until Save sends the delete.
                currentRow.Delete();                
            }        
        }

        /// <summary>
        /// Returns the a the RowState of the current row
        /// </summary>
        public DataRowState RowState()
        {        

            // No current row yields Detached, the same state a row has when it belongs to no
            // table.
            if (dataSet.Tables[0] != null && currentRow != null)
            {
                return currentRow.RowState;
            }
            else
            {
                // Callers cannot tell from this value alone whether no row is selected or the row
                // is really detached.
                return DataRowState.Detached;
            }
        }

        #endregion

        #region Non-primitive Functions

        /// <summary>
        /// Returns the number of rows
        /// </summary>
        public int RowCount
        {
            // Counts rows through DefaultView, whose default filter leaves out rows marked
            // Deleted, so the count drops after DeleteCurrentRow even before Save.
            get
            {
                int rows = 0;

                if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
                {
                    // Any RowFilter set on the DefaultView also narrows this count.
                    rows = dataSet.Tables[0].DefaultView.Count;
                }

                return rows;
            }
        }

        /// <summary>
        /// Resets the reader of this class
        /// </summary>
        public void Rewind()
        {        
            // Both are cleared first, so after Rewind on an empty view the properties return their
            // defaults and MoveNext returns false.
            currentRow = null;
            enumerator = null;

            if (dataSet.Tables[0] != null)
            {
                // Uses the view, not Rows, so Deleted rows and rows outside any RowFilter are
                // skipped, and any Sort sets the order.
                if (dataSet.Tables[0].DefaultView.Count > 0)
                {                
                    enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
                    // The first MoveNext puts the enumerator on the first row, so currentRow is
                    // ready without a separate MoveNext; the caller reads the first row and then
                    // loops while MoveNext returns true.
                    enumerator.MoveNext();

                    DataRowView drv = enumerator.Current as DataRowView;
                    // The view yields DataRowView items; the underlying DataRow is what the
                    // properties index into.
                    currentRow = drv.Row;
                } 
            }
        }

        /// <summary>
        /// A support function for the Rewind function
        /// </summary>    
        public bool MoveNext()
        {        
            // Moves to the next row of the view; for a view of three rows, Rewind selects row one
            // and two MoveNext calls return true before the third returns false.
            bool moved = false;

            // Returns false when Rewind has not been called or found no rows, since the enumerator
            // is then null.
            if (enumerator != null && enumerator.MoveNext())
            {
                DataRowView drv = enumerator.Current as DataRowView;
                currentRow = drv.Row;            
                moved = true;
            }        
            return moved;
        }

        /// <summary>
        /// Empties the shared table so the next Load starts from no rows. currentRow and the
        /// enumerator are left alone, so call Rewind or a Load before reading properties again.
        /// </summary>
        public bool ClearDataSet()
        {
            bool cleared = false;

            // DataSet.Clear removes rows from every table but keeps the tables and their columns,
            // so AddNew skips the schema query afterward.
            dataSet.Clear();                

            // Returns false when no table was ever filled, even though there was nothing to clear.
            if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
                cleared = true;

            return cleared;
        }

        /// <summary>
        /// Returns a DataSet filled according to a criteria
        /// </summary>
        public DataSet GetDataSet
        {
            // Returns the live DataSet, not a copy; changes made through it show up in the cursor
            // and in Save.
            get 
            {
                // All rows loaded so far are included, not only those from the last query.
                return dataSet;
            }
        }


        #endregion

        #region Private Functions

        /// <summary>
        /// Builds the insert from the given dictionary; Save passes the param field.
        /// </summary>
        protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
        {
            IDbCommand command = CreateParameters(param);						
            command.CommandType = CommandType.Text;
            // ID is not in the column list, so no ID value is sent on insert; the other nineteen
            // columns take their values from the matching placeholders.
            command.CommandText = "INSERT INTO LEAVESET(PERIOD, SCHEME, START_DATE, END_DATE, METHOD_C_A, CUT_OFF_DATE, LEAVE_ENTITLEMENT, PRORATE_METHOD, CURRENT_METHOD, CATEGORY, ALTERNATE, INIT_CF, INIT_ADJU, INIT_DAY, INIT_ROUND, LEAVE_CODE,LEAVE_SCHEME, COMPANY_CODE, CUT_OFF_QUERY) VALUES (" + GetParamSyntax() + ColumnNames.PERIOD + ", " + GetParamSyntax() + ColumnNames.SCHEME + ", " + GetParamSyntax() + ColumnNames.START_DATE + ", " + GetParamSyntax() + ColumnNames.END_DATE + ", " + GetParamSyntax() + ColumnNames.METHOD_C_A + ", " + GetParamSyntax() + ColumnNames.CUT_OFF_DATE + ", " + GetParamSyntax() + ColumnNames.LEAVE_ENTITLEMENT + ", " + GetParamSyntax() + ColumnNames.PRORATE_METHOD + ", " + GetParamSyntax() + ColumnNames.CURRENT_METHOD + ", " + GetParamSyntax() + ColumnNames.CATEGORY + ", " + GetParamSyntax() + ColumnNames.ALTERNATE + ", " + GetParamSyntax() + ColumnNames.INIT_CF + ", " + GetParamSyntax() + ColumnNames.INIT_ADJU + ", " + GetParamSyntax() + ColumnNames.INIT_DAY + ", " + GetParamSyntax() + ColumnNames.INIT_ROUND + ", " + GetParamSyntax() + ColumnNames.LEAVE_CODE + ", " + GetParamSyntax() + ColumnNames.LEAVE_SCHEME + ", " + GetParamSyntax() + ColumnNames.COMPANY_CODE + ", " + GetParamSyntax() + ColumnNames.CUT_OFF_QUERY + "); ";  
            return command;
        }

        /// <summary>
        /// Builds the update from the given dictionary; the same parameter set feeds both SET and
        /// WHERE.
        /// </summary>
        protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
        {
            IDbCommand command = CreateParameters(param);
            command.CommandType = CommandType.Text;
            // Because WHERE reads the same PERIOD, LEAVE_SCHEME, LEAVE_CODE and COMPANY_CODE
            // parameters as SET, a row is found by the key values now in param. Setting a key
            // column to a new value makes the update look for a row with that new key, so the key
            // columns are rewritten with the values they already have.
            command.CommandText = "UPDATE LEAVESET " +
                                    "SET PERIOD = " + GetParamSyntax() + ColumnNames.PERIOD + ", " +
                                    "LEAVE_SCHEME=" + GetParamSyntax() + ColumnNames.LEAVE_SCHEME + ", " +
                                    "START_DATE=" + GetParamSyntax() + ColumnNames.START_DATE + ", " +
                                    "END_DATE=" + GetParamSyntax() + ColumnNames.END_DATE + ", " +
                                    "METHOD_C_A=" + GetParamSyntax() + ColumnNames.METHOD_C_A + ", " +
                                    "CUT_OFF_DATE=" + GetParamSyntax() + ColumnNames.CUT_OFF_DATE + ", " +
                                    "LEAVE_ENTITLEMENT=" + GetParamSyntax() + ColumnNames.LEAVE_ENTITLEMENT + ", " +
                                    "PRORATE_METHOD=" + GetParamSyntax() + ColumnNames.PRORATE_METHOD + ", " +
                                    "CURRENT_METHOD=" + GetParamSyntax() + ColumnNames.CURRENT_METHOD + ", " +
                                    "CATEGORY=" + GetParamSyntax() + ColumnNames.CATEGORY + ", " +
                                    "ALTERNATE=" + GetParamSyntax() + ColumnNames.ALTERNATE + ", " +
                                    "INIT_CF=" + GetParamSyntax() + ColumnNames.INIT_CF + ", " +
                                    "INIT_ADJU=" + GetParamSyntax() + ColumnNames.INIT_ADJU + ", " +
                                    "INIT_DAY=" + GetParamSyntax() + ColumnNames.INIT_DAY + ", " +
                                    "INIT_ROUND=" + GetParamSyntax() + ColumnNames.INIT_ROUND + ", " +
                                    "LEAVE_CODE=" + GetParamSyntax() + ColumnNames.LEAVE_CODE + ", " +
                                    "COMPANY_CODE=" + GetParamSyntax() + ColumnNames.COMPANY_CODE + ", " +
                                    "CUT_OFF_QUERY=" + GetParamSyntax() + ColumnNames.CUT_OFF_QUERY + ", " +
                                    "SCHEME=" + GetParamSyntax() + ColumnNames.SCHEME +
                                " WHERE PERIOD=" + GetParamSyntax() + ColumnNames.PERIOD +
                                    " AND LEAVE_SCHEME=" + GetParamSyntax() + ColumnNames.LEAVE_SCHEME + 
                                    " AND LEAVE_CODE= " + GetParamSyntax() + ColumnNames.LEAVE_CODE + 
                                    " AND COMPANY_CODE=" + GetParamSyntax() + ColumnNames.COMPANY_CODE + "; ";             
            return command;
        }    
        
        /// <summary>
        /// Save first passes param through ResetDictionaryNulls and binds the parameters to the
        /// deleted rows' original column values.
        /// </summary>
        protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
        {
            IDbCommand command = CreateParameters(param);
            command.CommandType = CommandType.Text;
            // Matches on the same four columns as the update command; the doubled space after the
            // first AND does not change the SQL.
            command.CommandText = "DELETE FROM LEAVESET WHERE PERIOD=" + GetParamSyntax() + ColumnNames.PERIOD + 
                                    " AND  LEAVE_SCHEME=" + GetParamSyntax() + ColumnNames.LEAVE_SCHEME + 
                                    " AND LEAVE_CODE=" + GetParamSyntax() + ColumnNames.LEAVE_CODE + 
                                    " AND COMPANY_CODE=" + GetParamSyntax() + ColumnNames.COMPANY_CODE + "; ";             
            return command;
        }

        #endregion

        #region Column Properties

        /// <summary>
        /// Read-only: ID has no setter and is not sent by the insert or update commands.
        /// </summary>
        public virtual int ID
        {
            get
            {
                try
                { 
                    // Any failure while reading, such as no current row, a DBNull value or a
                    // column of another type, lands in the catch.
                    return (int) currentRow[ColumnNames.ID];
                }
                catch
                { 
                    // A missing row and a real ID of 0 both read as 0.
                    return 0;
                }
            }
        }
      
        /// <summary>
        /// PERIOD is part of the four-column key that Save's update and delete commands match on.
        /// </summary>
        public virtual string PERIOD
        {
            get
            {
                try
                { 
                    // DBNull cannot be cast to string, so a NULL column reads as an empty string.
                    return (string) currentRow[ColumnNames.PERIOD];
                }
                catch
                { 
                    // Callers cannot tell NULL, an empty value and a missing row apart here.
                    return "";
                }
            }
            // Unlike the getter, the setter does not catch, so it throws when there is no current
            // row.
            set
            {  
                // Writing the row marks it Modified when it was Unchanged, which is what makes
                // Save build its update command.
                currentRow[ColumnNames.PERIOD] = value;
                // Save writes the param copy, not the row, so this line is what gets the new value
                // into the database.
                param[GetParamSyntax() + ColumnNames.PERIOD] = value;
            }
        }
        
        public virtual string SCHEME
        {
            get
            {
                try
                { 
                    return (string) currentRow[ColumnNames.SCHEME];
                }
                catch
                { 
                    return "";
                }
            }
            set
            {  
                currentRow[ColumnNames.SCHEME] = value;
                param[GetParamSyntax() + ColumnNames.SCHEME] = value;
            }
        }
        
        /// <summary>
        /// Same pattern as PERIOD: the getter falls back on failure, and the setter writes both the
        /// row and param.
        /// </summary>
        public virtual DateTime START_DATE
        {
            get
            {
                try
                { 
                    return (DateTime) currentRow[ColumnNames.START_DATE];
                }
                catch
                { 
                    // The fallback date is the same value InitializeParam puts in param, so an
                    // unset date reads the same from either place.
                    return DateTime.Parse("01/01/1900");
                }
            }
            set
            {  
                currentRow[ColumnNames.START_DATE] = value;
                param[GetParamSyntax() + ColumnNames.START_DATE] = value;
            }
        }
        
        public virtual DateTime END_DATE
        {
            get
            {
                try
                { 
                    return (DateTime) currentRow[ColumnNames.END_DATE];
                }
                catch
                { 
                    return DateTime.Parse("01/01/1900");
                }
            }
            set
            {  
                currentRow[ColumnNames.END_DATE] = value;
                param[GetParamSyntax() + ColumnNames.END_DATE] = value;
            }
        }
        
        public virtual string METHOD_C_A
        {
            get
            {
                try
                { 
                    return (string) currentRow[ColumnNames.METHOD_C_A];
                }
                catch
                { 
                    return "";
                }
            }
            set
            {  
                currentRow[ColumnNames.METHOD_C_A] = value;
                param[GetParamSyntax() + ColumnNames.METHOD_C_A] = value;
            }
        }
        
        /// <summary>
        /// Int column read with a direct cast; a database value of another numeric type fails the
        /// cast and reads as 0.
        /// </summary>
        public virtual int CUT_OFF_DATE
        {
            get
            {
                try
                { 
                    return (int) currentRow[ColumnNames.CUT_OFF_DATE];
                }
                catch
                { 
                    return 0;
                }
            }
            set
            {  
                currentRow[ColumnNames.CUT_OFF_DATE] = value;
                param[GetParamSyntax() + ColumnNames.CUT_OFF_DATE] = value;
            }
        }
        
        public virtual string LEAVE_ENTITLEMENT
        {
            get
            {
                try
                { 
                    return (string) currentRow[ColumnNames.LEAVE_ENTITLEMENT];
                }
                catch
                { 
                    return "";
                }
            }
            set
            {  
                currentRow[ColumnNames.LEAVE_ENTITLEMENT] = value;
                param[GetParamSyntax() + ColumnNames.LEAVE_ENTITLEMENT] = value;
            }
        }
        
        public virtual string PRORATE_METHOD
        {
            get
            {
                try
                { 
                    return (string) currentRow[ColumnNames.PRORATE_METHOD];
                }
                catch
                { 
                    return "";
                }
            }
            set
            {  
                currentRow[ColumnNames.PRORATE_METHOD] = value;
                param[GetParamSyntax() + ColumnNames.PRORATE_METHOD] = value;
            }
        }
        
        public virtual string CURRENT_METHOD
        {
            get
            {
                try
                { 
                    return (string) currentRow[ColumnNames.CURRENT_METHOD];
                }
                catch
                { 
                    return "";
                }
            }
            set
            {  
                currentRow[ColumnNames.CURRENT_METHOD] = value;
                param[GetParamSyntax() + ColumnNames.CURRENT_METHOD] = value;
            }
        }
        
        public virtual string CATEGORY
        {
            get
            {
                try
                { 
                    return (string) currentRow[ColumnNames.CATEGORY];
                }
                catch
                { 
                    return "";
                }
            }
            set
            {  
                currentRow[ColumnNames.CATEGORY] = value;
                param[GetParamSyntax() + ColumnNames.CATEGORY] = value;
            }
        }
        
        public virtual string ALTERNATE
        {
            get
            {
                try
                { 
                    return (string) currentRow[ColumnNames.ALTERNATE];
                }
                catch
                { 
                    return "";
                }
            }
            set
            {  
                currentRow[ColumnNames.ALTERNATE] = value;
                param[GetParamSyntax() + ColumnNames.ALTERNATE] = value;
            }
        }
        
        /// <summary>
        /// One of four int columns whose default in InitializeParam is 0, the same value the getter
        /// returns on failure.
        /// </summary>
        public virtual int INIT_CF
        {
            get
            {
                try
                { 
                    return (int) currentRow[ColumnNames.INIT_CF];
                }
                catch
                { 
                    return 0;
                }
            }
            set
            {  
                currentRow[ColumnNames.INIT_CF] = value;
                param[GetParamSyntax() + ColumnNames.INIT_CF] = value;
            }
        }
        
        public virtual int INIT_ADJU
        {
            get
            {
                try
                { 
                    return (int) currentRow[ColumnNames.INIT_ADJU];
                }
                catch
                { 
                    return 0;
                }
            }
            set
            {  
                currentRow[ColumnNames.INIT_ADJU] = value;
                param[GetParamSyntax() + ColumnNames.INIT_ADJU] = value;
            }
        }
        
        public virtual int INIT_DAY
        {
            get
            {
                try
                { 
                    return (int) currentRow[ColumnNames.INIT_DAY];
                }
                catch
                { 
                    return 0;
                }
            }
            set
            {  
                currentRow[ColumnNames.INIT_DAY] = value;
                param[GetParamSyntax() + ColumnNames.INIT_DAY] = value;
            }
        }
        
        public virtual int INIT_ROUND
        {
            get
            {
                try
                { 
                    return (int) currentRow[ColumnNames.INIT_ROUND];
                }
                catch
                { 
                    return 0;
                }
            }
            set
            {  
                currentRow[ColumnNames.INIT_ROUND] = value;
                param[GetParamSyntax() + ColumnNames.INIT_ROUND] = value;
            }
        }
        
        /// <summary>
        /// LEAVE_CODE is part of the four-column key, so a new value here changes which row the
        /// update and delete commands match.
        /// </summary>
        public virtual string LEAVE_CODE
        {
            get
            {
                try
                { 
                    return (string) currentRow[ColumnNames.LEAVE_CODE];
                }
                catch
                { 
                    return "";
                }
            }
            set
            {  
                currentRow[ColumnNames.LEAVE_CODE] = value;
                param[GetParamSyntax() + ColumnNames.LEAVE_CODE] = value;
            }
        }
        
        /// <summary>
        /// LEAVE_SCHEME is also part of that key; the update's SET and WHERE both read the value
        /// set here.
        /// </summary>
        public virtual string LEAVE_SCHEME
        {
            get
            {
                try
                { 
                    return (string) currentRow[ColumnNames.LEAVE_SCHEME];
                }
                catch
                { 
                    return "";
                }
            }
            set
            {  
                currentRow[ColumnNames.LEAVE_SCHEME] = value;
                param[GetParamSyntax() + ColumnNames.LEAVE_SCHEME] = value;
            }
        }
        
        /// <summary>
        /// COMPANY_CODE is the fourth key column matched by the update and delete commands.
        /// </summary>
        public virtual string COMPANY_CODE
        {
            get
            {
                try
                { 
                    return (string) currentRow[ColumnNames.COMPANY_CODE];
                }
                catch
                { 
                    return "";
                }
            }
            set
            {  
                currentRow[ColumnNames.COMPANY_CODE] = value;
                param[GetParamSyntax() + ColumnNames.COMPANY_CODE] = value;
            }
        }
        
        /// <summary>
        /// The last column property; like the other text columns, a NULL value reads as an empty
        /// string.
        /// </summary>
        public virtual string CUT_OFF_QUERY
        {
            get
            {
                try
                { 
                    return (string) currentRow[ColumnNames.CUT_OFF_QUERY];
                }
                catch
                { 
                    return "";
                }
            }
            // As with every setter, assign this only while a current row exists, or the row
            // indexer throws.
            set
            {  
                currentRow[ColumnNames.CUT_OFF_QUERY] = value;
                param[GetParamSyntax() + ColumnNames.CUT_OFF_QUERY] = value;
            }
        }
        #endregion
    }

}
