using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using Lorrerex.PayrollCore.Connection;


namespace Lorrerex.PayrollCore.DataAccess
{
/// <summary>
/// Lorrerex.PayrollCore.DataAccess
/// </summary>
/// <remarks>
/// Table:CODE
/// PrimaryKey:ID
/// 
/// PrimaryFields:CODE,CATEGORY
/// </remarks>
	public class _PARA_METHOD: myDBConnect
    {
        public System.Data.IDbTransaction transaction;
        public System.Data.IDbDataAdapter dataAdapter;
        public System.Data.IDbConnection connection;
        DataRow currentRow = null;
        System.Collections.IEnumerator enumerator = null;
        /// <summary>
        /// Selects no rows (1=0), so filling with it yields only the column layout of CODE, which
        /// AddNew needs before it can create a row.
        /// </summary>
        string SelectSQL = "SELECT * FROM CODE WHERE CATEGORY='WRK' AND 1=0";
        protected System.Data.DataSet dataSet = new System.Data.DataSet();
        #region Declare Input Parameter

	/// <summary>
	/// Values for the insert and update commands are taken from this dictionary, while rows to
	/// delete are matched on their loaded code. The
	/// property setters keep it in step with the current row, so a value written straight into the
	/// DataRow is not sent by an insert or update.
	/// </summary>
	public System.Collections.Generic.Dictionary< string, object > param = new System.Collections.Generic.Dictionary<string, object>();

	public _PARA_METHOD()
	{
		// Keys are built with the provider's parameter prefix, so they match the placeholders
		// written into the SQL text below.
		param.Add(GetParamSyntax()+"ID",null);
		param.Add(GetParamSyntax()+"CODE",null);
		param.Add(GetParamSyntax()+"CATEGORY",null);
		param.Add(GetParamSyntax()+"DESC",null);
	}
   #endregion
    /// <summary>
    /// 26 October 2014: Create new instance of table with transaction
    /// </summary>
    /// <param name="transaction"> Transaction object</param>
    public _PARA_METHOD(System.Data.IDbTransaction transaction) : this()
    {
        // With no connection given, GetConnection falls back to ActiveConnection while still using
        // this transaction.
        this.transaction = transaction;
    }
    /// <summary>
    /// 26 October 2014: Create new instance of table with transaction and connection.
    /// </summary>
    /// <param name="transaction"> Transaction object</param>
    /// <param name="connection"> Database connection</param>
    public _PARA_METHOD(System.Data.IDbTransaction transaction, System.Data.IDbConnection connection) : this()
    {
        this.transaction = transaction;
        this.connection = connection;
    }
	/// <summary>
	/// To initialize all Parameters
	/// </summary>
	public virtual void InitializeParam()
	{
		// Called after each successful Save, so later commands start from 0 and empty strings
		// rather than null.
		param[GetParamSyntax()+"ID"] = 0;
		param[GetParamSyntax()+"CODE"] = "";
		param[GetParamSyntax()+"CATEGORY"] = "";
		param[GetParamSyntax()+"DESC"] = "";
	}

	/// <summary>
	/// This method adds a new instance of the record to the data set
	/// The new record can then be saved by calling the <see cref="Save"/>
	/// </summary>
	public virtual void AddNew()
	{
		/// The first time a call to AddNew is made
		/// we need to retreive the empty structure of the result
		/// set. 
		if(dataSet.Tables.Count == 0)
		{
		    /// Create a data adapter
		    IDbCommand selectCommand = base.GetCommand();
		    selectCommand.Connection = GetConnection();
		    selectCommand.CommandType = CommandType.Text;
		    selectCommand.Transaction = GetTransaction();
		    selectCommand.CommandText = SelectSQL;
		    /// Initialize the SQL command needed to
		    /// retreive the empty result set
		    dataAdapter = GetAdapter();
		    dataAdapter.SelectCommand = selectCommand;
            /// Fill the dataSet with the table definition
		    dataAdapter.Fill(dataSet);
		}

		/// Here we add a new instance of the record
		currentRow = dataSet.Tables[0].NewRow();
		/// Here we add the row to the result set
		dataSet.Tables[0].Rows.Add(currentRow);
	}



	/// <summary>
	/// Fill adds to whatever the dataset already holds, so calling this twice without ClearDataSet
	/// gives duplicate rows. Returns false when the table has no rows.
	/// </summary>
	public virtual bool LoadAll()
	{
		bool ret = false;
		/// Create a data adapter
        IDbDataAdapter dataAdapter = base.GetAdapter("SELECT * FROM CODE WHERE CATEGORY='WRK';", base.GetConnectString);
		dataAdapter.SelectCommand.Transaction = GetTransaction();
		dataAdapter.SelectCommand.Connection = GetConnection();

		/// Fill the dataSet with results
		dataAdapter.Fill(dataSet);
		/// Return "Success" if the row count is > 0
		if(dataSet.Tables[0].Rows.Count > 0)
		{
			currentRow = dataSet.Tables[0].Rows[0];
			ret = true;
		}
		/// Position the first row as the first result row
		Rewind();
		/// Return result
		return ret;
	}



	/// <summary>
	/// Returns true if the dataset holds any row after the fill, including rows left from earlier
	/// loads.
	/// </summary>
	public virtual bool LoadByKey(string CODE,string CATEGORY)
	{
		bool ret = false;
		/// Create input parameter dictionary
        Dictionary<string, object> param = new Dictionary<string, object>();
		/// Add input parameters
		param.Add(GetParamSyntax()+"CODE",CODE);
		param.Add(GetParamSyntax()+"CATEGORY",CATEGORY);
		/// Create input parameters
		IDbCommand selectCommand = CreateParameters(param);
		/// Assign a connection
		selectCommand.Connection = GetConnection();
		// Without a transaction the command runs outside any transaction on the chosen connection.
		if (transaction != null)
			selectCommand.Transaction = transaction;
		/// Tell the select command that we want to execute a select statement
		selectCommand.CommandType = CommandType.Text;
		/// write the sql statement for this instance
		selectCommand.CommandText = "SELECT * FROM CODE WHERE CODE = "+GetParamSyntax()+"CODE AND CATEGORY='WRK';";
		/// Create an adapter
		dataAdapter = GetAdapter();
		/// Assign the select command
		dataAdapter.SelectCommand = selectCommand;
		/// Fill the dataSet with results
		dataAdapter.Fill(dataSet);
		/// Return success if the row count is > 0
		if(dataSet.Tables[0].Rows.Count > 0)
		{
			currentRow = dataSet.Tables[0].Rows[0];
			ret = true;
		}
		// Only the local dictionary is cleared. The enumerator is not reset here, so call Rewind
		// before stepping with MoveNext.
		param.Clear();
		return ret;
	}

	/// <summary>
	/// Looks up by the table's ID, with no category filter in the SQL.
	/// </summary>
	public virtual bool LoadByKey(int ID)
	{
		bool ret = false;
		/// Create input parameter dictionary
        Dictionary<string, object> param = new Dictionary<string, object>();
		/// Add input parameters
		param.Add(GetParamSyntax()+"ID",ID);
		/// Create input parameters
		IDbCommand selectCommand = CreateParameters(param);
		/// Assign a connection
		selectCommand.Connection = GetConnection();
		if (transaction != null)
			selectCommand.Transaction = transaction;
		/// Tell the select command that we want to execute a select statement
		selectCommand.CommandType = CommandType.Text;
		/// write the sql statement for this instance
		selectCommand.CommandText = "SELECT * FROM CODE WHERE ID = "+GetParamSyntax()+"ID;";
		/// Create an adapter
		dataAdapter = GetAdapter();
		/// Assign the select command
		dataAdapter.SelectCommand = selectCommand;
		/// Fill the dataSet with results
		dataAdapter.Fill(dataSet);
		/// Return success if the row count is > 0
		if(dataSet.Tables[0].Rows.Count > 0)
		{
			currentRow = dataSet.Tables[0].Rows[0];
			ret = true;
		}
		param.Clear();
		return ret;
	}




	/// <summary>
	/// Writes every Added, Modified and Deleted row in one adapter Update. A command is built only
	/// for the row states present, so the adapter is never handed a command it will not use.
	/// </summary>
	public virtual void Save()
	{
		bool insertNew = false;
	    bool isUpdatedRow = false;
		bool isDeletedRow = false;
		try
		{
		/// Check to see if we have any records
			if(dataSet.Tables[0].Rows.Count > 0)
			{
			    foreach(DataRow row in dataSet.Tables[0].Rows)
		    	{
		    		if(row.RowState == System.Data.DataRowState.Added)/// Added new row
					{
						insertNew = true;
					}
		    		if(row.RowState == System.Data.DataRowState.Modified)/// Check to see if the row has updated row
					{
						isUpdatedRow = true;
					}
		    		if(row.RowState == System.Data.DataRowState.Deleted) /// check to see if the row is deleted
					{
						isDeletedRow = true;
					}
		    }
		    }

			// A fresh adapter is used, so commands left on the one used for loading do not carry
			// over.
			dataAdapter = GetAdapter();

			if(insertNew)
			{
			// All commands share the one param dictionary, so every row of a kind is sent with the
			// values last set through the properties.
			dataAdapter.InsertCommand = CreateInsertCommand(param);
			dataAdapter.InsertCommand.Connection = GetConnection();
			if (transaction != null)
				dataAdapter.InsertCommand.Transaction = transaction;
			}

			if(isUpdatedRow)
			{
			dataAdapter.UpdateCommand = CreateUpdateCommand(param);
			dataAdapter.UpdateCommand.Connection = GetConnection();
			if (transaction != null)
				dataAdapter.UpdateCommand.Transaction = transaction;
			}

			if(isDeletedRow)
			{
			dataAdapter.DeleteCommand = CreateDeleteCommand(ResetDictionaryNulls(param));
			dataAdapter.DeleteCommand.Connection = GetConnection();
			if (transaction != null)
				dataAdapter.DeleteCommand.Transaction = transaction;
			}
		// Rows that were written are accepted by the adapter, so a second Save sends nothing for
		// them.
		dataAdapter.Update(dataSet);
		// Reached only when Update succeeds. On failure param keeps its values.
		InitializeParam();
		}
		catch(System.Exception err)
		{
		    // The caller receives a plain Exception carrying only the original message text.
		    throw new System.Exception("Error found with details: \n\t"+err.Message);
		}
		}


    /// <summary>
    /// A connection passed to the constructor takes precedence over the base class's
    /// ActiveConnection.
    /// </summary>
    public IDbConnection GetConnection()
    {
        if (connection != null) return connection; else return ActiveConnection;
    }
    public IDbTransaction GetTransaction()
    {
        return transaction;
    }
    /// <summary>
    /// Marks the row Deleted in the dataset only. The database row is removed on the next Save.
    /// </summary>
    public virtual void DeleteCurrentRow()
    {
        if (currentRow != null)
        {
            currentRow.Delete();
        }
    }
    public System.Data.DataRowState RowState()
    {
        // Reports Detached when no row is current.
        if (dataSet.Tables[0] != null && currentRow != null)
        {
            return currentRow.RowState;
        }
        else return DataRowState.Detached;
    }
    public int RowCount
    {
        get
        {
            int rowCount = 0;
            if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
            {
                // DefaultView shows current rows only, so rows marked Deleted are not counted.
                rowCount = dataSet.Tables[0].DefaultView.Count;
            }
            return rowCount;
        }
    }
    /// <summary>
    /// Leaves currentRow null when the view is empty, so the property getters fall back to 0 or "".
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
				enumerator.MoveNext();
				System.Data.DataRowView lrow = enumerator.Current as System.Data.DataRowView;
				currentRow = lrow.Row;
			}
		}
    }
    public bool MoveNext()
    {
        bool retRet = false;
        // At the end this returns false and currentRow stays on the last row.
        if (enumerator != null && enumerator.MoveNext())
		{
			System.Data.DataRowView lrow = enumerator.Current as System.Data.DataRowView;
			currentRow = lrow.Row;
			retRet = true;
		}
		return retRet;
    }
    public bool ClearDataSet()
    {
        bool retRet = false;
        // Clears rows but keeps the table schema, so a later AddNew does not fetch the schema
        // again.
        dataSet.Clear();
        // True only when a table exists and is now empty. Before any load or AddNew this returns
        // false.
        if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
			retRet = true;
        return retRet;
    }
    public System.Data.DataSet GetDataSet
    {
        get
        {
            return dataSet;
        }
    }
	   protected System.Data.IDbCommand CreateInsertCommand(System.Collections.Generic.Dictionary< string, object > param)
	   {
		IDbCommand cmd = CreateParameters(param);
		/// Tell the command that we want to execute a text statement
		cmd.CommandType = CommandType.Text;
		/// write the sql statement for this instance
		cmd.CommandText = "INSERT INTO CODE(CODE, CATEGORY, [DESC]) VALUES (" + GetParamSyntax() + "CODE, 'WRK', " + GetParamSyntax() + "DESC);";
		return cmd;
	   }

	   protected System.Data.IDbCommand CreateUpdateCommand(System.Collections.Generic.Dictionary< string, object > param)
	   {
		IDbCommand cmd = CreateParameters(param);
		/// Tell the command that we want to execute a text statement
		cmd.CommandType = CommandType.Text;
		/// write the sql statement for this instance
		cmd.CommandText = "UPDATE CODE SET CODE=" + GetParamSyntax() + "CODE, CATEGORY='WRK', [DESC]=" + GetParamSyntax()+ "DESC WHERE CODE=" + GetParamSyntax() + "CODE AND CATEGORY=" + GetParamSyntax() + "CATEGORY;";
		return cmd;
	   }
	   protected System.Data.IDbCommand CreateDeleteCommand(System.Collections.Generic.Dictionary< string, object > param)
	   {
		IDbCommand cmd = CreateParameters(param);
		/// Tell the command that we want to execute a text statement
		cmd.CommandType = CommandType.Text;
		/// write the sql statement for this instance
		cmd.CommandText =  "DELETE FROM CODE WHERE CODE=" + GetParamSyntax()+ "CODE AND  CATEGORY='WRK';";
		// Each deleted row is matched on the code it was loaded with.
		BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Original);
		return cmd;
	   }



	/// <summary>
	/// Read-only and not written by any command. It is 0 when there is no current row, the value is
	/// DBNull, or the row was just added.
	/// </summary>
	public virtual int ID
	{
		get
		{
		try
		{
		// Any failure, including a null currentRow or DBNull, is caught and reported as 0.
		return (int)currentRow[ColumnNames.ID];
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
		// DBNull or a missing current row gives an empty string rather than an exception.
		return (string)currentRow[ColumnNames.CODE];
		}
		catch
		{
		return "";
		}
		}
		set
		{
		// Throws if no row is current, so call AddNew or a Load first.
		currentRow[ColumnNames.CODE] = value;
		param[GetParamSyntax()+"CODE"] = value;
		}
	}

	public virtual string CATEGORY
	{
		get
		{
		try
		{
		return (string)currentRow[ColumnNames.CATEGORY];
		}
		catch
		{
		return "";
		}
		}
		set
		{
		currentRow[ColumnNames.CATEGORY] = value;
		param[GetParamSyntax()+"CATEGORY"] = value;
		}
	}

	public virtual string DESC
	{
		get
		{
		try
		{
		return (string)currentRow[ColumnNames.DESC];
		}
		catch
		{
		return "";
		}
		}
		set
		{
		currentRow[ColumnNames.DESC] = value;
		param[GetParamSyntax()+"DESC"] = value;
		}
	}


	/// <summary>
	/// These must equal the table's column names exactly, because rows are indexed by them.
	/// </summary>
	public class ColumnNames
	{
	    public const string ID= "ID";
	    public const string CODE= "CODE";
	    public const string CATEGORY= "CATEGORY";
	    public const string DESC= "DESC";
	}
	}
}
