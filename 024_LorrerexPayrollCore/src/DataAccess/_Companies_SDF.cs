/*
 * Wraps the Companies_SDF table as a cursor-style record object built like the CONTR_FUND class.
 * Loads and AddNew fill Tables[0] of one DataSet. currentRow, together with an enumerator over the
 * default view, picks the row that the typed properties read and write, and setters also copy
 * their values into the shared param map. Lookups go by company code and can be narrowed to rows
 * whose PeriodStart to PeriodEnd range holds a given period. Save checks row states, builds the
 * commands it needs, runs them on GetConnection and GetTransaction, and then resets param.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Collections.Generic;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
    public class _Companies_SDF:myDBConnect
    {
        #region private fields, properties

        /// <summary>
        /// Attached to every command through GetTransaction. When null, commands run without a
        /// transaction.
        /// </summary>
        public IDbTransaction transaction = null;

        public IDbDataAdapter dataAdapter;
        /// <summary>
        /// When set, GetConnection returns this instead of the inherited ActiveConnection.
        /// </summary>
        public IDbConnection connection;

        /// <summary>
        /// Matches no row, so filling with it gives AddNew the columns without loading data.
        /// </summary>
        private string SelectSQL = "SELECT * FROM Companies_SDF WHERE 1=0";

        /// <summary>
        /// The row the typed properties use. It is null until AddNew, a successful load, or Rewind
        /// on a non-empty view sets it.
        /// </summary>
        private DataRow currentRow = null;

        /// <summary>
        /// Created by Rewind and advanced by MoveNext. It is null until Rewind finds a row.
        /// </summary>
        private IEnumerator enumerator = null;

        /// <summary>
        /// Loads append into Tables[0], so rows accumulate until ClearDataSet runs.
        /// </summary>
        protected DataSet dataSet = new DataSet();

        /// <summary>
        /// Keys are the GetParamSyntax prefix plus a column name. The insert command reads its
        /// values from here.
        /// </summary>
        public Dictionary<string, object> param = new Dictionary<string, object>();

        #endregion

        #region constructors

        public _Companies_SDF()
        {
            // Seeds ID and the six data columns with null. ID has no property setter, so its entry
            // changes only through InitializeParam or direct writes to param.
            param.Add(GetParamSyntax() + "ID", null );
            param.Add(GetParamSyntax() + "CompanyCode", null );
            param.Add(GetParamSyntax() + "PeriodStart", null );
            param.Add(GetParamSyntax() + "PeriodEnd", null );
            param.Add(GetParamSyntax() + "SDF", null );
            param.Add(GetParamSyntax() + "SDF_MIN", null );
            param.Add(GetParamSyntax() + "SDF_MAX", null );
        }

        /// <summary>
        /// Chains to the default constructor so the param keys exist before the connection and
        /// transaction are stored.
        /// </summary>
        public _Companies_SDF( IDbConnection connection, IDbTransaction transaction) :this()
        {
            this.transaction = transaction;
            this.connection = connection;
        }

        #endregion

        #region public methods and attributes

        /// <summary>
        /// Column names of Companies_SDF, matching the strings the properties use to index
        /// currentRow.
        /// </summary>
        public class ColumnNames {
            public const String ID = "ID";
            public const String CompanyCode = "CompanyCode";
            public const String PeriodStart = "PeriodStart";
            public const String PeriodEnd = "PeriodEnd";
            public const String SDF = "SDF";
            public const String SDF_MIN = "SDF_MIN";
            public const String SDF_MAX = "SDF_MAX";
        }

        /// <summary>
        /// ID, both period bounds and the three SDF values reset to int 0, and CompanyCode to an
        /// empty string. Save calls this after a successful update.
        /// </summary>
        public virtual void InitializeParam()
        {
            param[GetParamSyntax() + "ID"] = 0 ;
            param[GetParamSyntax() + "CompanyCode"] = "" ;
            param[GetParamSyntax() + "PeriodStart"] = 0 ;
            param[GetParamSyntax() + "PeriodEnd"] = 0 ;
            param[GetParamSyntax() + "SDF"] = 0 ;
            param[GetParamSyntax() + "SDF_MIN"] = 0 ;
            param[GetParamSyntax() + "SDF_MAX"] = 0 ;
        }

        /// <summary>
        /// The first call loads the schema with SelectSQL. Later calls reuse Tables[0]. The new
        /// Added row becomes currentRow, so the setters that follow fill it and Save inserts it.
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

                dataAdapter.Fill(dataSet);

            }

            currentRow = dataSet.Tables[0].NewRow();
            dataSet.Tables[0].Rows.Add(currentRow);
        }

        public virtual bool LoadAll()
        {
            bool resultb = false;

            // Unlike the other loads, this one builds its adapter from a connect string, so its
            // command is then pointed at GetConnection before the transaction is attached.
            dataAdapter = GetAdapter("SELECT * FROM Companies_SDF;" , CONNECTSTRING);
            dataAdapter.SelectCommand.Connection = GetConnection();
            dataAdapter.SelectCommand.Transaction = GetTransaction();

            // Fill appends after any rows already in Tables[0], and the check below counts them
            // all.
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0 )
            {
                currentRow = dataSet.Tables[0].Rows[0];
                resultb = true;
            }
            // Rewind moves currentRow to the first row of the default view and starts the
            // enumerator for MoveNext.
            this.Rewind();

            return resultb;
        }

        /// <summary>
        /// The key here is the plain column name, while the two-argument overloads prefix their
        /// keys with GetParamSyntax. This method never calls Rewind, so MoveNext only works after a
        /// separate Rewind.
        /// </summary>
        public virtual bool LoadByKey(string COMPANYCODE)
        {
            bool resultb = false;

            Dictionary<string, object> param = new Dictionary<string,object>() ;
            param.Add("CompanyCode",COMPANYCODE);

            IDbCommand selectCommand =CreateParameters(param);
            selectCommand.Connection = GetConnection();
            selectCommand.CommandType = CommandType.Text;
            selectCommand.CommandText = "SELECT * FROM Companies_SDF WHERE CompanyCode = " + GetParamSyntax() + "CompanyCode;";
            selectCommand.Transaction = GetTransaction();

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCommand;

            // Matches are appended after earlier rows, so Rows[0] below is this query's first
            // match only if the table was empty before.
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0 )
            {
                currentRow = dataSet.Tables[0].Rows[0];
                resultb = true;
            }

            param.Clear();

            return resultb;
        }

		/// <summary>
		/// Finds the company's rows with PeriodStart &lt;= PERIOD &lt;= PeriodEnd, ordered by
		/// PeriodEnd. Example: with ranges 1–12 and 6–24 and PERIOD 8, both rows match and the 1–12
		/// row comes first. The single Period key is referenced twice in the SQL.
		/// </summary>
		public virtual bool LoadByKey(string COMPANYCODE, int PERIOD)
		{
			bool resultb = false;

			Dictionary<string, object> param = new Dictionary<string,object>() ;
			param.Add(GetParamSyntax() + "CompanyCode",COMPANYCODE);
			param.Add(GetParamSyntax() + "Period", PERIOD);

			IDbCommand selectCommand =CreateParameters(param);
			selectCommand.Connection = GetConnection();
			selectCommand.CommandType = CommandType.Text;
			selectCommand.CommandText = "SELECT * FROM Companies_SDF WHERE CompanyCode = " + GetParamSyntax() + "CompanyCode AND PeriodStart <= "
				+ GetParamSyntax() + "Period AND PeriodEnd >= " + GetParamSyntax() + "Period ORDER BY PeriodEnd;";
			selectCommand.Transaction = GetTransaction();

			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = selectCommand;

			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0 )
			{
				// Rows[0] is the earliest-ending match only when Tables[0] was empty before this
				// call.
				currentRow = dataSet.Tables[0].Rows[0];
				resultb = true;
			}

			param.Clear();

			return resultb;
		}

		/// <summary>
		/// Same query and steps as the int overload. Only the type of the value stored under the
		/// Period key differs.
		/// </summary>
		public virtual bool LoadByKey(string COMPANYCODE, string PERIOD)
		{
			bool resultb = false;

			Dictionary<string, object> param = new Dictionary<string,object>() ;
			param.Add(GetParamSyntax() + "CompanyCode",COMPANYCODE);
			param.Add(GetParamSyntax() + "Period", PERIOD);

			IDbCommand selectCommand =CreateParameters(param);
			selectCommand.Connection = GetConnection();
			selectCommand.CommandType = CommandType.Text;
			selectCommand.CommandText = "SELECT * FROM Companies_SDF WHERE CompanyCode = " + GetParamSyntax() + "CompanyCode AND PeriodStart <= "
				+ GetParamSyntax() + "Period AND PeriodEnd >= " + GetParamSyntax() + "Period ORDER BY PeriodEnd;";
			selectCommand.Transaction = GetTransaction();

			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = selectCommand;

			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0 )
			{
				currentRow = dataSet.Tables[0].Rows[0];
				resultb = true;
			}

			param.Clear();

			return resultb;
		}


		/// <summary>
		/// Works like CONTR_FUND's Save. Row states decide which of the insert, update and delete
		/// commands are built, and the insert values come from the shared param map.
		/// </summary>
		public virtual void Save()
        {
            bool newRecord = false;
            bool modified = false;
            bool deleted = false;

            try
            {
                if (dataSet.Tables[0].Rows.Count > 0 )
                {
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

                // A fresh adapter each call, so no command survives from an earlier Save.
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

                // Sends each changed row through the command for its state and, on success,
                // accepts the changes.
                dataAdapter.Update(dataSet);

                // Reached only when Update succeeds, so param keeps its values after a failure.
                this.InitializeParam();

            } 
            catch (Exception e)
            {
                // Rethrows as a plain Exception that carries only the message text, without the
                // original type or stack trace.
                throw (new Exception("Error found with details: \n\t"+e.Message));

            }

        }

        /// <summary>
        /// Prefers the constructor's connection and otherwise uses the inherited ActiveConnection.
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
        /// Marks the current row Deleted for Save. A row still in the Added state is removed from
        /// the table at once instead.
        /// </summary>
        public virtual void DeleteCurrentRow()
        {
            if ( currentRow != null )
            {
                currentRow.Delete();
            }
        }

        /// <summary>
        /// Returns Detached when there is no current row.
        /// </summary>
        public DataRowState RowState()
        {
            
            if ((dataSet.Tables[0] != null )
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
        /// Counts default-view rows, which excludes rows marked Deleted.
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
        /// Positions on the first row of the default view. With an empty view, currentRow and
        /// enumerator stay null.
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
        /// Returns false, leaving currentRow where it was, once the view is exhausted or when
        /// Rewind never found a row.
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
        /// Removes rows but keeps tables and columns. Returns true only if Tables[0] exists and is
        /// now empty.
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
        /// Returns the object's own DataSet, so edits through it are what Save writes.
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
        ///   Create insert command for Companies_SDF;
        /// </summary>
        /// <returns></returns>
        protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
        {
            // ID is inserted from param like every other column. With no ID setter, that value is
            // null from the constructor or 0 after InitializeParam.
            IDbCommand insertCommand = CreateParameters(param);
            insertCommand.CommandType = CommandType.Text;
            insertCommand.CommandText = "INSERT INTO Companies_SDF(ID, CompanyCode, PeriodStart, PeriodEnd, SDF, SDF_MIN, SDF_MAX)" 
                                        + " VALUES (" + GetParamSyntax() + "ID, " + GetParamSyntax() + "CompanyCode, " + GetParamSyntax() + "PeriodStart, " 
                                        + GetParamSyntax() + "PeriodEnd, " + GetParamSyntax() + "SDF, " + GetParamSyntax() + "SDF_MIN, " + GetParamSyntax() + "SDF_MAX);";

            return insertCommand;
        }

        /// <summary>
        ///   Create update command for Companies_SDF ;
        /// </summary>
        /// <returns></returns>
        protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
        {
            IDbCommand updateCommand = CreateParameters(param);
            updateCommand.CommandType = CommandType.Text;
            updateCommand.CommandText = "UPDATE Companies_SDF SET ID=" + GetParamSyntax() + "ID"
                                        + ", CompanyCode=" + GetParamSyntax() + "CompanyCode"
                                        + ", PeriodStart=" + GetParamSyntax() + "PeriodStart"
                                        + ", PeriodEnd=" + GetParamSyntax() + "PeriodEnd"
                                        + ", SDF=" + GetParamSyntax() + "SDF"
                                        + ", SDF_MIN=" + GetParamSyntax() + "SDF_MIN"
                                        + ", SDF_MAX=" + GetParamSyntax() + "SDF_MAX"
                                         + " WHERE ;";

            return updateCommand;
        }

        /// <summary>
        ///   Create delete command for Companies_SDF ;
        /// </summary>
        /// <returns></returns>
        protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
        {
            IDbCommand deleteCommand = CreateParameters(param);
            deleteCommand.CommandType = CommandType.Text;
            deleteCommand.CommandText = "DELETE FROM Companies_SDF" 
                                        + " WHERE ;";

            return deleteCommand;
        }
        #endregion

        /// <summary>
        /// Read-only: there is no setter, so this object never writes the ID column of a row.
        /// </summary>
        public virtual int ID
		{
			get
			{
			    try
			    {
			        return (int )currentRow["ID"];
			    }
			    catch
			    {
			        return 0;
			    }

			}

		}
        /// <summary>
        /// A failed read gives an empty string. The setter writes the row before param, so it
        /// throws without touching param when there is no current row.
        /// </summary>
        public virtual string CompanyCode
		{
			get
			{
			    try
			    {
			        return (string )currentRow["CompanyCode"];
			    }
			    catch
			    {
			        return "";
			    }

			}
			set
			{
			    currentRow["CompanyCode"] = value;
			    param[GetParamSyntax() + "CompanyCode"] = value;

			}

		}
        /// <summary>
        /// Unboxes straight to int, so DBNull or any other stored type reads as 0.
        /// </summary>
        public virtual int PeriodStart
		{
			get
			{
			    try
			    {
			        return (int )currentRow["PeriodStart"];
			    }
			    catch
			    {
			        return 0;
			    }

			}
			set
			{
			    currentRow["PeriodStart"] = value;
			    param[GetParamSyntax() + "PeriodStart"] = value;

			}

		}
        /// <summary>
        /// Same unboxing rule as PeriodStart.
        /// </summary>
        public virtual int PeriodEnd
		{
			get
			{
			    try
			    {
			        return (int )currentRow["PeriodEnd"];
			    }
			    catch
			    {
			        return 0;
			    }

			}
			set
			{
			    currentRow["PeriodEnd"] = value;
			    param[GetParamSyntax() + "PeriodEnd"] = value;

			}

		}
        /// <summary>
        /// Unboxes straight to double, so DBNull or a value of another numeric type reads as 0.
        /// </summary>
        public virtual double SDF
		{
			get
			{
			    try
			    {
			        return (double )currentRow["SDF"];
			    }
			    catch
			    {
			        return 0;
			    }

			}
			set
			{
			    currentRow["SDF"] = value;
			    param[GetParamSyntax() + "SDF"] = value;

			}

		}
        /// <summary>
        /// Same unboxing rule as SDF.
        /// </summary>
        public virtual double SDF_MIN
		{
			get
			{
			    try
			    {
			        return (double )currentRow["SDF_MIN"];
			    }
			    catch
			    {
			        return 0;
			    }

			}
			set
			{
			    currentRow["SDF_MIN"] = value;
			    param[GetParamSyntax() + "SDF_MIN"] = value;

			}

		}
        /// <summary>
        /// Same unboxing rule as SDF. Nothing here checks the value against SDF_MIN or SDF.
        /// </summary>
        public virtual double SDF_MAX
		{
			get
			{
			    try
			    {
			        return (double )currentRow["SDF_MAX"];
			    }
			    catch
			    {
			        return 0;
			    }

			}
			set
			{
			    currentRow["SDF_MAX"] = value;
			    param[GetParamSyntax() + "SDF_MAX"] = value;

			}

		}
    }
}
