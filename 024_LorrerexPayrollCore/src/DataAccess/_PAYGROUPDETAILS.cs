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
/// Table:PayGroupDetails
/// PrimaryKey:ID
/// 
/// PrimaryFields:PayGroup,Year,WeekNumber
/// </remarks>
	public class _PAYGROUPDETAILS: myDBConnect
	{
        public System.Data.IDbTransaction transaction;
        public System.Data.IDbDataAdapter dataAdapter;
        public System.Data.IDbConnection connection;
        DataRow currentRow = null;
        System.Collections.IEnumerator enumerator = null;
        /// <summary>
        /// Selects no rows (1=0), so filling with it yields only the column layout of
        /// PayGroupDetails, which AddNew needs before it can create a row.
        /// </summary>
        string SelectSQL = "SELECT * FROM PayGroupDetails WHERE 1=0";
        protected System.Data.DataSet dataSet = new System.Data.DataSet();
        #region Declare Input Parameter

	/// <summary>
	/// Values for the insert command are taken from this dictionary; update and delete take each
	/// row's own columns. The property setters keep it in step with the current row, so a value
	/// written straight into the DataRow is not sent by an insert.
	/// </summary>
	public System.Collections.Generic.Dictionary< string, object > param = new System.Collections.Generic.Dictionary<string, object>();

	public _PAYGROUPDETAILS()
	{
		// Keys carry the provider's parameter prefix so they match the placeholders in the SQL
		// text. There is one key for each of the ten day columns.
		param.Add(GetParamSyntax()+"ID",null);
		param.Add(GetParamSyntax()+"PayGroup",null);
		param.Add(GetParamSyntax()+"Year",null);
		param.Add(GetParamSyntax()+"WeekNumber",null);
		param.Add(GetParamSyntax()+"Day1",null);
		param.Add(GetParamSyntax()+"Day2",null);
		param.Add(GetParamSyntax()+"Day3",null);
		param.Add(GetParamSyntax()+"Day4",null);
		param.Add(GetParamSyntax()+"Day5",null);
		param.Add(GetParamSyntax()+"Day6",null);
		param.Add(GetParamSyntax()+"Day7",null);
		param.Add(GetParamSyntax()+"Day8",null);
		param.Add(GetParamSyntax()+"Day9",null);
		param.Add(GetParamSyntax()+"Day10",null);
	}
   #endregion
    /// <summary>
    /// 26 October 2014: Create new instance of table with transaction
    /// </summary>
    /// <param name="transaction"> Transaction object</param>
    public _PAYGROUPDETAILS(System.Data.IDbTransaction transaction) : this()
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
    public _PAYGROUPDETAILS(System.Data.IDbTransaction transaction, System.Data.IDbConnection connection) : this()
    {
        this.transaction = transaction;
        this.connection = connection;
    }
	/// <summary>
	/// To initialize all Parameters
	/// </summary>
	public virtual void InitializeParam()
	{
		// Called after each successful Save. Year and WeekNumber reset to 0, and PayGroup and the
		// days reset to empty strings.
		param[GetParamSyntax()+"ID"] = 0;
		param[GetParamSyntax()+"PayGroup"] = "";
		param[GetParamSyntax()+"Year"] = 0;
		param[GetParamSyntax()+"WeekNumber"] = 0;
		param[GetParamSyntax()+"Day1"] = "";
		param[GetParamSyntax()+"Day2"] = "";
		param[GetParamSyntax()+"Day3"] = "";
		param[GetParamSyntax()+"Day4"] = "";
		param[GetParamSyntax()+"Day5"] = "";
		param[GetParamSyntax()+"Day6"] = "";
		param[GetParamSyntax()+"Day7"] = "";
		param[GetParamSyntax()+"Day8"] = "";
		param[GetParamSyntax()+"Day9"] = "";
		param[GetParamSyntax()+"Day10"] = "";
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
	/// Fill adds to what the dataset already holds, so reloading without ClearDataSet duplicates
	/// rows. Returns false when the table is empty.
	/// </summary>
	public virtual bool LoadAll()
	{
		bool ret = false;
		/// Create a data adapter
        IDbDataAdapter dataAdapter = base.GetAdapter("SELECT * FROM PayGroupDetails;", base.GetConnectString);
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
	/// A week is identified by pay group, year and week number together. For example, a pay group
	/// with Year 2024 and WeekNumber 5 matches at most the rows holding all three values.
	/// </summary>
	public virtual bool LoadByKey(string PayGroup,int Year,int WeekNumber)
	{
		bool ret = false;
		/// Create input parameter dictionary
        Dictionary<string, object> param = new Dictionary<string, object>();
		/// Add input parameters
		param.Add(GetParamSyntax()+"PayGroup",PayGroup);
		param.Add(GetParamSyntax()+"Year",Year);
		param.Add(GetParamSyntax()+"WeekNumber",WeekNumber);
		/// Create input parameters
		IDbCommand selectCommand = CreateParameters(param);
		/// Assign a connection
		selectCommand.Connection = GetConnection();
		// Without a transaction the query runs outside any transaction on the chosen connection.
		if (transaction != null)
			selectCommand.Transaction = transaction;
		/// Tell the select command that we want to execute a select statement
		selectCommand.CommandType = CommandType.Text;
		/// write the sql statement for this instance
		selectCommand.CommandText = "SELECT * FROM PayGroupDetails WHERE PayGroup = "+GetParamSyntax()+"PayGroup AND Year = "+GetParamSyntax()+"Year AND WeekNumber = "+GetParamSyntax()+"WeekNumber";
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
		// Only the local dictionary is cleared. The enumerator is not reset, so call Rewind before
		// using MoveNext.
		param.Clear();
		return ret;
	}

	/// <summary>
	/// Looks up a single row by the table's ID.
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
		selectCommand.CommandText = "SELECT * FROM PayGroupDetails WHERE ID = "+GetParamSyntax()+"ID;";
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
	/// for the row states actually present.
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

			// A fresh adapter is used, so commands left on the loading adapter do not carry over.
			dataAdapter = GetAdapter();

			if(insertNew)
			{
			// Inserts are sent with the values last set through the properties; update and delete
			// take each row's own values and the key it was loaded with.
			dataAdapter.InsertCommand = CreateInsertCommand(param);
			dataAdapter.InsertCommand.Connection = GetConnection();
			if (transaction != null)
				dataAdapter.InsertCommand.Transaction = transaction;
			}

			if(isUpdatedRow)
			{
			dataAdapter.UpdateCommand = CreateUpdateCommand(ResetDictionaryNulls(param));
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
		// Rows written successfully are accepted, so a repeated Save sends nothing for them.
		dataAdapter.Update(dataSet);
		// Reached only when Update succeeds. After a failure param keeps its values.
		InitializeParam();
		}
		catch(System.Exception err)
		{
		    // The caller receives a plain Exception carrying only the original message text.
		    throw new System.Exception("Error found with details: \n\t"+err.Message);
		}
		}


    /// <summary>
    /// A connection passed to the constructor takes precedence over ActiveConnection.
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
    /// Marks the row Deleted locally. The delete reaches the table on the next Save.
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
                // DefaultView excludes rows marked Deleted, so this can be lower than Rows.Count.
                rowCount = dataSet.Tables[0].DefaultView.Count;
            }
            return rowCount;
        }
    }
    /// <summary>
    /// Leaves currentRow null when the view is empty, and the getters then return 0 or "".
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
        // Clears rows but keeps the schema, so AddNew does not query again.
        dataSet.Clear();
        // True only when a table exists and is now empty. Before any load this is false.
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
		cmd.CommandText = "INSERT INTO PayGroupDetails(PayGroup, Year, WeekNumber, Day1, Day2, Day3, Day4, Day5, Day6, Day7, Day8, Day9, Day10) VALUES (" + GetParamSyntax() + "PayGroup, " + GetParamSyntax() + "Year, " + GetParamSyntax() + "WeekNumber, " + GetParamSyntax() + "Day1, " + GetParamSyntax() + "Day2, " + GetParamSyntax() + "Day3, " + GetParamSyntax() + "Day4, " + GetParamSyntax() + "Day5, " + GetParamSyntax() + "Day6, " + GetParamSyntax() + "Day7, " + GetParamSyntax() + "Day8, " + GetParamSyntax() + "Day9, " + GetParamSyntax() + "Day10);";
		return cmd;
	   }

	   protected System.Data.IDbCommand CreateUpdateCommand(System.Collections.Generic.Dictionary< string, object > param)
	   {
		IDbCommand cmd = CreateParameters(param);
		/// Tell the command that we want to execute a text statement
		cmd.CommandType = CommandType.Text;
		/// write the sql statement for this instance
		cmd.CommandText = "UPDATE PayGroupDetails SET PayGroup=" + GetParamSyntax() + "PayGroup, Year=" + GetParamSyntax()+ "Year, WeekNumber=" + GetParamSyntax() + "WeekNumber, Day1=" + GetParamSyntax() + "Day1, Day2=" + GetParamSyntax() + "Day2, Day3=" + GetParamSyntax() + "Day3, Day4=" + GetParamSyntax() + "Day4, Day5=" + GetParamSyntax() + "Day5, Day6=" + GetParamSyntax() + "Day6, Day7=" + GetParamSyntax() + "Day7, Day8=" + GetParamSyntax() + "Day8, Day9=" + GetParamSyntax() + "Day9, Day10=" + GetParamSyntax() + "Day10 WHERE PayGroup=" + GetParamSyntax() + "OLD_PayGroup AND Year=" + GetParamSyntax() + "OLD_Year AND WeekNumber=" + GetParamSyntax() + "OLD_WeekNumber;";
		// The new values come from each row; the WHERE keys are the ones the row was loaded with.
		BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Current);
		AddOriginalParameter(cmd, "OLD_PayGroup", "PayGroup");
		AddOriginalParameter(cmd, "OLD_Year", "Year");
		AddOriginalParameter(cmd, "OLD_WeekNumber", "WeekNumber");
		return cmd;
	   }
	   protected System.Data.IDbCommand CreateDeleteCommand(System.Collections.Generic.Dictionary< string, object > param)
	   {
		IDbCommand cmd = CreateParameters(param);
		/// Tell the command that we want to execute a text statement
		cmd.CommandType = CommandType.Text;
		/// write the sql statement for this instance
		cmd.CommandText =  "DELETE FROM PayGroupDetails WHERE PayGroup=" + GetParamSyntax()+ "PayGroup AND  Year=" + GetParamSyntax()+ "Year AND  WeekNumber=" + GetParamSyntax()+ "WeekNumber;";
		// Each deleted row is matched on the key it was loaded with.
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

	public virtual string PayGroup
	{
		get
		{
		try
		{
		return (string)currentRow[ColumnNames.PayGroup];
		}
		catch
		{
		return "";
		}
		}
		set
		{
		currentRow[ColumnNames.PayGroup] = value;
		param[GetParamSyntax()+"PayGroup"] = value;
		}
	}

	public virtual int Year
	{
		get
		{
		try
		{
		// DBNull or a missing row gives 0, which cannot be told apart from a stored 0.
		return (int)currentRow[ColumnNames.Year];
		}
		catch
		{
		return 0;
		}
		}
		set
		{
		// Throws if no row is current, so call AddNew or a Load first.
		currentRow[ColumnNames.Year] = value;
		param[GetParamSyntax()+"Year"] = value;
		}
	}

	public virtual int WeekNumber
	{
		get
		{
		try
		{
		return (int)currentRow[ColumnNames.WeekNumber];
		}
		catch
		{
		return 0;
		}
		}
		set
		{
		currentRow[ColumnNames.WeekNumber] = value;
		param[GetParamSyntax()+"WeekNumber"] = value;
		}
	}

	public virtual string Day1
	{
		get
		{
		try
		{
		// DBNull or a missing row gives an empty string. The same holds for Day2 to Day10.
		return (string)currentRow[ColumnNames.Day1];
		}
		catch
		{
		return "";
		}
		}
		set
		{
		// Sets both the row and param. An insert only sends the param value.
		currentRow[ColumnNames.Day1] = value;
		param[GetParamSyntax()+"Day1"] = value;
		}
	}

	public virtual string Day2
	{
		get
		{
		try
		{
		return (string)currentRow[ColumnNames.Day2];
		}
		catch
		{
		return "";
		}
		}
		set
		{
		currentRow[ColumnNames.Day2] = value;
		param[GetParamSyntax()+"Day2"] = value;
		}
	}

	public virtual string Day3
	{
		get
		{
		try
		{
		return (string)currentRow[ColumnNames.Day3];
		}
		catch
		{
		return "";
		}
		}
		set
		{
		currentRow[ColumnNames.Day3] = value;
		param[GetParamSyntax()+"Day3"] = value;
		}
	}

	public virtual string Day4
	{
		get
		{
		try
		{
		return (string)currentRow[ColumnNames.Day4];
		}
		catch
		{
		return "";
		}
		}
		set
		{
		currentRow[ColumnNames.Day4] = value;
		param[GetParamSyntax()+"Day4"] = value;
		}
	}

	public virtual string Day5
	{
		get
		{
		try
		{
		return (string)currentRow[ColumnNames.Day5];
		}
		catch
		{
		return "";
		}
		}
		set
		{
		currentRow[ColumnNames.Day5] = value;
		param[GetParamSyntax()+"Day5"] = value;
		}
	}

	public virtual string Day6
	{
		get
		{
		try
		{
		return (string)currentRow[ColumnNames.Day6];
		}
		catch
		{
		return "";
		}
		}
		set
		{
		currentRow[ColumnNames.Day6] = value;
		param[GetParamSyntax()+"Day6"] = value;
		}
	}

	public virtual string Day7
	{
		get
		{
		try
		{
		return (string)currentRow[ColumnNames.Day7];
		}
		catch
		{
		return "";
		}
		}
		set
		{
		currentRow[ColumnNames.Day7] = value;
		param[GetParamSyntax()+"Day7"] = value;
		}
	}

	public virtual string Day8
	{
		get
		{
		try
		{
		return (string)currentRow[ColumnNames.Day8];
		}
		catch
		{
		return "";
		}
		}
		set
		{
		currentRow[ColumnNames.Day8] = value;
		param[GetParamSyntax()+"Day8"] = value;
		}
	}

	public virtual string Day9
	{
		get
		{
		try
		{
		return (string)currentRow[ColumnNames.Day9];
		}
		catch
		{
		return "";
		}
		}
		set
		{
		currentRow[ColumnNames.Day9] = value;
		param[GetParamSyntax()+"Day9"] = value;
		}
	}

	public virtual string Day10
	{
		get
		{
		try
		{
		return (string)currentRow[ColumnNames.Day10];
		}
		catch
		{
		return "";
		}
		}
		set
		{
		currentRow[ColumnNames.Day10] = value;
		param[GetParamSyntax()+"Day10"] = value;
		}
	}


	/// <summary>
	/// These must equal the table's column names exactly, because rows are indexed by them.
	/// </summary>
	public class ColumnNames
	{
	    public const string ID= "ID";
	    public const string PayGroup= "PayGroup";
	    public const string Year= "Year";
	    public const string WeekNumber= "WeekNumber";
	    public const string Day1= "Day1";
	    public const string Day2= "Day2";
	    public const string Day3= "Day3";
	    public const string Day4= "Day4";
	    public const string Day5= "Day5";
	    public const string Day6= "Day6";
	    public const string Day7= "Day7";
	    public const string Day8= "Day8";
	    public const string Day9= "Day9";
	    public const string Day10= "Day10";
	}
	}
}
