/*
 * Wraps the CONTR_FUND table as a cursor-style record object. A load method or AddNew fills
 * Tables[0] of one internal DataSet. currentRow, together with an enumerator over that table's
 * default view, picks the row that the typed properties read and write. Each setter also copies
 * its value into the shared param map, which Save hands to the insert command. Save checks row
 * states, builds only the commands those states need, runs them through one adapter on
 * GetConnection and GetTransaction, and then resets param.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using Lorrerex.PayrollCore.Connection;
using System.Collections.Generic;


namespace Lorrerex.PayrollCore.DataAccess
{
    public class _CONTR_FUND:myDBConnect
    {
        #region private fields, properties

        /// <summary>
        /// Attached to every select, insert, update and delete command through GetTransaction;
        /// while it is null the commands carry no transaction.
        /// </summary>
        public IDbTransaction transaction = null;

        public IDbDataAdapter dataAdapter;
        /// <summary>
        /// When set, GetConnection returns this instead of the inherited ActiveConnection.
        /// </summary>
        public IDbConnection connection;

        /// <summary>
        /// The 1=0 condition matches no row, so filling with this query gives AddNew the table's
        /// columns without loading any data.
        /// </summary>
        private string SelectSQL = "SELECT * FROM CONTR_FUND WHERE 1=0";

        /// <summary>
        /// The row the typed properties read and write. It stays null until AddNew, a load that
        /// finds rows, or Rewind on a non-empty view sets it.
        /// </summary>
        private DataRow currentRow = null;

        /// <summary>
        /// Walks the rows of Tables[0].DefaultView. Rewind creates it and MoveNext advances it, so
        /// it is null until Rewind finds at least one row.
        /// </summary>
        private IEnumerator enumerator = null;

        /// <summary>
        /// Every load and AddNew fills Tables[0] of this one DataSet, and only ClearDataSet empties
        /// it, so rows from successive calls accumulate.
        /// </summary>
        protected DataSet dataSet = new DataSet();

        /// <summary>
        /// Each key is the GetParamSyntax prefix plus a column name.
        /// </summary>
        public Dictionary<string, object> param = new Dictionary<string, object>();

        #endregion

        #region constructors

        public _CONTR_FUND()
        {
            // Seeds all ten keys with null, so the map holds an entry for each inserted column
            // even if some setters are never called.
            param.Add(GetParamSyntax() + "YEAR", null );
            param.Add(GetParamSyntax() + "EMP_NO", null );
            param.Add(GetParamSyntax() + "CATEGORY", null );
            param.Add(GetParamSyntax() + "CODE1_AMT", null );
            param.Add(GetParamSyntax() + "CODE2_AMT", null );
            param.Add(GetParamSyntax() + "TOTAL_AMT", null );
            param.Add(GetParamSyntax() + "MODIFIED_BY", null );
            param.Add(GetParamSyntax() + "MODIFIED_DATE", null );
            param.Add(GetParamSyntax() + "MODIFIED_TIME", null );
            param.Add(GetParamSyntax() + "ADJUST", null );
        }

        /// <summary>
        /// Chains to the default constructor so the param keys exist before the connection and
        /// transaction are stored.
        /// </summary>
        public _CONTR_FUND( IDbConnection connection, IDbTransaction transaction):this()
        {
            this.transaction = transaction;
            this.connection = connection;
        }

        #endregion

        #region public methods and attributes

        /// <summary>
        /// Column names of CONTR_FUND, matching the strings the properties use to index currentRow.
        /// </summary>
        public class ColumnNames {
            public const String YEAR = "YEAR";
            public const String EMP_NO = "EMP_NO";
            public const String CATEGORY = "CATEGORY";
            public const String CODE1_AMT = "CODE1_AMT";
            public const String CODE2_AMT = "CODE2_AMT";
            public const String TOTAL_AMT = "TOTAL_AMT";
            public const String MODIFIED_BY = "MODIFIED_BY";
            public const String MODIFIED_DATE = "MODIFIED_DATE";
            public const String MODIFIED_TIME = "MODIFIED_TIME";
            public const String ADJUST = "ADJUST";
        }

        /// <summary>
        /// Resets every parameter to a typed default: empty strings, zero amounts, and a fixed date
        /// parsed from a string in the current culture. Save calls this after a successful update,
        /// so values set before one Save do not carry into the next insert.
        /// </summary>
        public virtual void InitializeParam()
        {
            param[GetParamSyntax() + "YEAR"] = "" ;
            param[GetParamSyntax() + "EMP_NO"] = "" ;
            param[GetParamSyntax() + "CATEGORY"] = "" ;
            param[GetParamSyntax() + "CODE1_AMT"] = 0 ;
            param[GetParamSyntax() + "CODE2_AMT"] = 0 ;
            param[GetParamSyntax() + "TOTAL_AMT"] = 0 ;
            param[GetParamSyntax() + "MODIFIED_BY"] = "" ;
            param[GetParamSyntax() + "MODIFIED_DATE"] = System.DateTime.Parse("01/01/1900") ;
            param[GetParamSyntax() + "MODIFIED_TIME"] = System.DateTime.Parse("01/01/1900") ;
            param[GetParamSyntax() + "ADJUST"] = "" ;
        }

        /// <summary>
        /// The first call loads the schema with SelectSQL. Later calls, or calls after a load,
        /// reuse the existing Tables[0]. The new row enters the Added state and becomes currentRow,
        /// so setters that follow write into it and Save will insert it.
        /// </summary>
        public virtual void AddNew()
        {
            if (dataSet.Tables.Count == 0)
            {
                IDbCommand selectCommand = GetCommand();
                selectCommand.Connection = GetConnection();
                selectCommand.CommandType = CommandType.Text;
                selectCommand.Transaction = GetTransaction();
                selectCommand.CommandText = SelectSQL;

                dataAdapter = GetAdapter();
                dataAdapter.SelectCommand = selectCommand;

                // Filling with a query that returns no rows still creates Tables[0] with the
                // result's columns, which NewRow needs.
                dataAdapter.Fill(dataSet);

            }

            currentRow = dataSet.Tables[0].NewRow();
            dataSet.Tables[0].Rows.Add(currentRow);
        }

        /// <summary>
        /// Appends every table row to Tables[0]. Returns true when the table holds at least one row
        /// afterward, and that count includes rows left from earlier calls.
        /// </summary>
        public virtual bool LoadAll()
        {
            bool resultb = false;

            // Runs on GetConnection, so a connection given to the constructor takes part in this
            // query.
            dataAdapter = GetAdapter("SELECT * FROM CONTR_FUND;" , GetConnectString);
            dataAdapter.SelectCommand.Connection = GetConnection();
            dataAdapter.SelectCommand.Transaction = GetTransaction();

            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0 )
            {
                currentRow = dataSet.Tables[0].Rows[0];
                resultb = true;
            }
            // Rewind replaces the currentRow just set with the first row of the default view and
            // starts the enumerator, so MoveNext can walk the remaining rows.
            this.Rewind();

            return resultb;
        }

        /// <summary>
        /// Looks up rows by year and employee number. The local param hides the field of the same
        /// name, so the shared insert values are untouched. Its keys carry no GetParamSyntax
        /// prefix.
        /// </summary>
        public virtual bool LoadByKey( string EMP_NO ,  string YEAR )
        {
            bool resultb = false;

            Dictionary<string, object> param = new Dictionary<string,object>() ;
            param.Add("YEAR",YEAR);
            param.Add("EMP_NO",EMP_NO);

            IDbCommand selectCommand =CreateParameters(param);
            selectCommand.Connection = GetConnection();
            selectCommand.CommandType = CommandType.Text;
            selectCommand.CommandText = "SELECT * FROM CONTR_FUND WHERE [YEAR] = " + GetParamSyntax() + "YEAR AND EMP_NO = " + GetParamSyntax() + "EMP_NO;";
            selectCommand.Transaction = GetTransaction();

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;

            // Fill adds the matches after any rows already in Tables[0]. Because the result checks
            // the total count, it can be true even when this query found nothing, as long as
            // earlier rows remain.
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0 )
            {
                // Rewind starts the enumerator for MoveNext. The next line then points currentRow
                // at the table's first row, which is the earliest row loaded and not necessarily
                // one of this query's matches.
                this.Rewind();
                currentRow = dataSet.Tables[0].Rows[0];
                resultb = true;
            }

            param.Clear();

            return resultb;
        }
        /// <summary>
        /// Same steps as the two-key overload, with CATEGORY added to the filter.
        /// </summary>
        public virtual bool LoadByKey( string EMP_NO ,  string YEAR, string CATEGORY )
        {
            bool resultb = false;

            Dictionary<string, object> param = new Dictionary<string,object>() ;
            param.Add("YEAR",YEAR);
            param.Add("EMP_NO",EMP_NO);
            param.Add("CATEGORY",CATEGORY);

            IDbCommand selectCommand =CreateParameters(param);
            selectCommand.Connection = GetConnection();
            selectCommand.CommandType = CommandType.Text;
            selectCommand.CommandText = "SELECT * FROM CONTR_FUND WHERE [YEAR] = " + GetParamSyntax() + "YEAR AND EMP_NO = " + GetParamSyntax() + "EMP_NO AND [CATEGORY] = " + GetParamSyntax() + "CATEGORY;";
            selectCommand.Transaction = GetTransaction();

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;

            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0 )
            {
                this.Rewind();
                currentRow = dataSet.Tables[0].Rows[0];
                resultb = true;
            }

            param.Clear();

            return resultb;
        }

        public virtual void Save()
        {
            // These flags record which row states are present, so only the matching commands get
            // built. A single Update call then applies every pending change.
            bool newRecord = false;
            bool modified = false;
            bool deleted = false;

            try
            {
                // The insert takes its values from the shared param map, so saving several new
                // rows at once writes the same values for each of them; update and delete read
                // each row's own values.
                if (dataSet.Tables[0].Rows.Count > 0 )
                {
                    // Rows marked Deleted stay in Rows until Update accepts them, so this loop
                    // still sees them and sets deleted.
                    foreach (DataRow objectRow in dataSet.Tables[0].Rows)
                    {
                        switch (objectRow.RowState)
                        {
                            case  DataRowState.Added:
                                newRecord = true;
                                break;
                            case  DataRowState.Modified:
                                modified = true;
                                break;
                            case  DataRowState.Deleted:
                                deleted = true;
                                break;
                        }
                    }
                }

                // A fresh adapter starts with no insert, update or delete command, so commands
                // from an earlier Save are never reused.
                dataAdapter = GetAdapter();
                if (newRecord == true)
                {
                    dataAdapter.InsertCommand = CreateInsertCommand( param);
                    dataAdapter.InsertCommand.Connection = GetConnection();
                    dataAdapter.InsertCommand.Transaction = GetTransaction();
                }
                if (modified == true)
                {
                    dataAdapter.UpdateCommand = CreateUpdateCommand(param);
                    dataAdapter.UpdateCommand.Connection = GetConnection();
                    dataAdapter.UpdateCommand.Transaction = GetTransaction();
                }
                if (deleted == true)
                {
                    dataAdapter.DeleteCommand = CreateDeleteCommand(param);
                    dataAdapter.DeleteCommand.Connection = GetConnection();
                    dataAdapter.DeleteCommand.Transaction = GetTransaction();
                }

                // Sends each Added, Modified and Deleted row through its matching command. On
                // success the changes are accepted, so rows become Unchanged and deleted rows
                // leave the table.
                dataAdapter.Update(dataSet);

                // Reached only when Update succeeds. After an exception, param keeps its values.
                this.InitializeParam();

            } 
            catch (Exception e)
            {
                // Rethrows as a plain Exception that carries only the message text, so callers
                // lose the original exception type and stack trace.
                throw (new Exception("Error found with details: \n\t"+e.Message));

            }

        }

        /// <summary>
        /// Prefers the connection passed to the constructor and otherwise falls back to the
        /// inherited ActiveConnection.
        /// </summary>
        public IDbConnection GetConnection() 
        {
            if (connection!= null )
                return   connection ;
            else
                return  ActiveConnection;
        }

        public IDbTransaction GetTransaction() 
        {
            return transaction;
        }

        /// <summary>
        /// Marks the row Deleted so Save issues a DELETE for it. A row that is still Added is
        /// removed from the table outright and never reaches the database. currentRow keeps
        /// referring to the deleted row.
        /// </summary>
        public virtual void DeleteCurrentRow()
        {
            if ( currentRow != null )
            {
                currentRow.Delete();
            }
        }

        /// <summary>
        /// Reports Detached when there is no current row, the same state a row has before it is
        /// added to a table.
        /// </summary>
        public DataRowState RowState()
        {
            
            if ((dataSet.Tables.Count > 0 ) && (dataSet.Tables[0] != null )
                &&(currentRow != null ))
            {
                return currentRow.RowState;
            }
            else
            {
                return DataRowState.Detached;
            }
        }


        /// <summary>
        /// Counts rows in the default view, which leaves out rows marked Deleted. Before Save, this
        /// can be lower than Rows.Count.
        /// </summary>
        public int RowCount
        {
            get
            {
                int resultInt = 0;

                if (dataSet.Tables.Count >0 )
                {
                    if (dataSet.Tables[0] != null )
                    {
                        resultInt = dataSet.Tables[0].DefaultView.Count;
                    }
                }

                return resultInt;
            }
        }

        /// <summary>
        /// Positions the cursor on the first row of the default view and keeps the enumerator for
        /// MoveNext. With an empty view, both currentRow and enumerator end up null.
        /// </summary>
        public void Rewind()
        {
            currentRow = null;
            enumerator = null;

            if (dataSet.Tables[0] != null )
            {
                if (dataSet.Tables[0].DefaultView.Count > 0)
                {
                    enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
                    enumerator.MoveNext();

                    DataRowView drv = enumerator.Current as DataRowView;

                    currentRow = drv.Row;

                }
            }
        }

        /// <summary>
        /// Example with three rows: after Rewind, currentRow is row 1. MoveNext then returns true
        /// for row 2 and row 3, then false, leaving currentRow on row 3. Without a successful
        /// Rewind it returns false and does not move.
        /// </summary>
        public bool MoveNext()
        {

            bool resultb = false;

            if (enumerator != null )
            {
                if (enumerator.MoveNext() == true )
                {
                    DataRowView drv = enumerator.Current as DataRowView;

                    currentRow = drv.Row;

                    resultb =  true;
                }
            }

            return resultb;
        }

        /// <summary>
        /// Removes all rows but keeps the tables and their columns, so AddNew can reuse the schema.
        /// Returns true only when Tables[0] exists and is now empty; if no table was ever loaded,
        /// it returns false.
        /// </summary>
        public bool ClearDataSet()
        {
            bool resultb = false;

            dataSet.Clear();

            if (dataSet.Tables.Count >0 )
            {
                if (dataSet.Tables[0] != null )
                {
                    if (dataSet.Tables[0].Rows.Count == 0 )
                        resultb =  true;
                }
            }

            return resultb;
        }


        /// <summary>
        /// Returns the object's own DataSet, so row edits made through it are what Save writes.
        /// </summary>
        public DataSet GetDataSet
        {
            get
            {
                return this.dataSet;
            }
        }


        #endregion


        #region private functions

        /// <summary>
        ///   Create insert command for CONTR_FUND;
        /// </summary>
        /// <returns></returns>
        protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
        {
            // The VALUES list uses the same prefixed keys that param holds, in the order of the
            // column list.
            IDbCommand insertCommand = CreateParameters(param);
            insertCommand.CommandType = CommandType.Text;
            insertCommand.CommandText = "INSERT INTO CONTR_FUND(YEAR, EMP_NO, CATEGORY, CODE1_AMT, CODE2_AMT, TOTAL_AMT, MODIFIED_BY, MODIFIED_DATE, MODIFIED_TIME, ADJUST)" 
                                        + " VALUES (" + GetParamSyntax() + "YEAR, " + GetParamSyntax() + "EMP_NO, " + GetParamSyntax() + "CATEGORY, " 
                                        + GetParamSyntax() + "CODE1_AMT, " + GetParamSyntax() + "CODE2_AMT, " + GetParamSyntax() + "TOTAL_AMT, " 
                                        + GetParamSyntax() + "MODIFIED_BY, " + GetParamSyntax() + "MODIFIED_DATE, " + GetParamSyntax() + "MODIFIED_TIME, " 
                                        + GetParamSyntax() + "ADJUST);";

            return insertCommand;
        }

        /// <summary>
        ///   Create update command for CONTR_FUND ;
        /// </summary>
        /// <returns></returns>
        protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
        {
            // SET leaves out YEAR and EMP_NO. The row is found by its ID as loaded, so one update
            // touches only that row.
            IDbCommand updateCommand = CreateParameters(ResetDictionaryNulls(param));
            BindToColumns(updateCommand, dataSet.Tables[0], DataRowVersion.Current);
            AddOriginalParameter(updateCommand, "ID", "ID");
            updateCommand.CommandType = CommandType.Text;
            updateCommand.CommandText = "UPDATE CONTR_FUND SET CATEGORY=" + GetParamSyntax() + "CATEGORY"
                                        + ", CODE1_AMT=" + GetParamSyntax() + "CODE1_AMT"
                                        + ", CODE2_AMT=" + GetParamSyntax() + "CODE2_AMT"
                                        + ", TOTAL_AMT=" + GetParamSyntax() + "TOTAL_AMT"
                                        + ", MODIFIED_BY=" + GetParamSyntax() + "MODIFIED_BY"
                                        + ", MODIFIED_DATE=" + GetParamSyntax() + "MODIFIED_DATE"
                                        + ", MODIFIED_TIME=" + GetParamSyntax() + "MODIFIED_TIME"
                                        + ", ADJUST=" + GetParamSyntax() + "ADJUST"
                                         + " WHERE ID=" + GetParamSyntax() + "ID;";

            return updateCommand;
        }

        /// <summary>
        ///   Create delete command for CONTR_FUND ;
        /// </summary>
        /// <returns></returns>
        protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
        {
            IDbCommand deleteCommand = CreateParameters(param);
            AddOriginalParameter(deleteCommand, "ID", "ID");
            deleteCommand.CommandType = CommandType.Text;
            // Filters on the deleted row's ID, so deleting one row's record removes only that row.
            deleteCommand.CommandText = "DELETE FROM CONTR_FUND" 
                                        + " WHERE ID=" + GetParamSyntax() + "ID;";

            return deleteCommand;
        }
        #endregion

        /// <summary>
        /// When the cast fails, for example on a DBNull value or with no current row, the getter
        /// returns an empty string.
        /// </summary>
        public virtual string YEAR
		{
			get
			{
			    try
			    {
			        return (string )currentRow["YEAR"];
			    }
			    catch
			    {
			        return "";
			    }

			}
			// Writes both the row and the parameter map. Save takes the update and delete keys from
			// the row itself.
			set
			{
			    // With no current row this line throws. param then stays unchanged, because the
			    // row is written before the map.
			    currentRow["YEAR"] = value;
			    param[GetParamSyntax() + "YEAR"] = value;

			}

		}
        /// <summary>
        /// Same pattern as YEAR: a failed read gives an empty string, and the setter writes the row
        /// before the param entry.
        /// </summary>
        public virtual string EMP_NO
		{
			get
			{
			    try
			    {
			        return (string )currentRow["EMP_NO"];
			    }
			    catch
			    {
			        return "";
			    }

			}
			set
			{
			    currentRow["EMP_NO"] = value;
			    param[GetParamSyntax() + "EMP_NO"] = value;

			}

		}
        /// <summary>
        /// A failed read gives an empty string. The setter needs a current row.
        /// </summary>
        public virtual string CATEGORY
		{
			get
			{
			    try
			    {
			        return (string )currentRow["CATEGORY"];
			    }
			    catch
			    {
			        return "";
			    }

			}
			set
			{
			    currentRow["CATEGORY"] = value;
			    param[GetParamSyntax() + "CATEGORY"] = value;

			}

		}
        /// <summary>
        /// The getter unboxes straight to double, so any stored value that is not a boxed double,
        /// such as DBNull or a decimal, reads as 0.
        /// </summary>
        public virtual double CODE1_AMT
		{
			get
			{
			    try
			    {
			        return (double )currentRow["CODE1_AMT"];
			    }
			    catch
			    {
			        return 0;
			    }

			}
			set
			{
			    currentRow["CODE1_AMT"] = value;
			    param[GetParamSyntax() + "CODE1_AMT"] = value;

			}

		}
        /// <summary>
        /// Same unboxing rule as CODE1_AMT: any value that is not a boxed double reads as 0.
        /// </summary>
        public virtual double CODE2_AMT
		{
			get
			{
			    try
			    {
			        return (double )currentRow["CODE2_AMT"];
			    }
			    catch
			    {
			        return 0;
			    }

			}
			set
			{
			    currentRow["CODE2_AMT"] = value;
			    param[GetParamSyntax() + "CODE2_AMT"] = value;

			}

		}
        /// <summary>
        /// Same unboxing rule as CODE1_AMT. The setter stores the given total without checking it
        /// against the two code amounts.
        /// </summary>
        public virtual double TOTAL_AMT
		{
			get
			{
			    try
			    {
			        return (double )currentRow["TOTAL_AMT"];
			    }
			    catch
			    {
			        return 0;
			    }

			}
			set
			{
			    currentRow["TOTAL_AMT"] = value;
			    param[GetParamSyntax() + "TOTAL_AMT"] = value;

			}

		}
        /// <summary>
        /// A failed read gives an empty string.
        /// </summary>
        public virtual string MODIFIED_BY
		{
			get
			{
			    try
			    {
			        return (string )currentRow["MODIFIED_BY"];
			    }
			    catch
			    {
			        return "";
			    }

			}
			set
			{
			    currentRow["MODIFIED_BY"] = value;
			    param[GetParamSyntax() + "MODIFIED_BY"] = value;

			}

		}
        /// <summary>
        /// A failed read returns the same fixed date InitializeParam uses, parsed from a string in
        /// the current culture on each call.
        /// </summary>
        public virtual System.DateTime MODIFIED_DATE
		{
			get
			{
			    try
			    {
			        return (System.DateTime )currentRow["MODIFIED_DATE"];
			    }
			    catch
			    {
			        return System.DateTime.Parse("01/01/1900");
			    }

			}
			set
			{
			    currentRow["MODIFIED_DATE"] = value;
			    param[GetParamSyntax() + "MODIFIED_DATE"] = value;

			}

		}
        /// <summary>
        /// Same fallback as MODIFIED_DATE: the fixed date is parsed again on every failed read.
        /// </summary>
        public virtual System.DateTime MODIFIED_TIME
		{
			get
			{
			    try
			    {
			        return (System.DateTime )currentRow["MODIFIED_TIME"];
			    }
			    catch
			    {
			        return System.DateTime.Parse("01/01/1900");
			    }

			}
			set
			{
			    currentRow["MODIFIED_TIME"] = value;
			    param[GetParamSyntax() + "MODIFIED_TIME"] = value;

			}

		}
        /// <summary>
        /// A failed read gives an empty string. The setter writes the row first, then param.
        /// </summary>
        public virtual string ADJUST
		{
			get
			{
			    try
			    {
			        return (string )currentRow["ADJUST"];
			    }
			    catch
			    {
			        return "";
			    }

			}
			set
			{
			    currentRow["ADJUST"] = value;
			    param[GetParamSyntax() + "ADJUST"] = value;

			}

		}
    }
}
