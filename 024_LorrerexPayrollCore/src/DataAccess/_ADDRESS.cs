/*
 * Wraps the ADDRESS table in a row cursor over one shared DataSet, which AddNew, LoadAll and
 * LoadByKey fill and Save writes back through a data adapter as inserts, updates and deletes. Each
 * string property reads the current DataRow, and its setter writes both to that row and to the
 * param dictionary, whose keys are column names prefixed by GetParamSyntax(). The insert command
 * draws its values from that dictionary, while the update and delete commands are bound to the
 * columns of the saved rows. Rewind and MoveNext step currentRow through the table's default view
 * with a shared enumerator. A table must exist, through a load or AddNew, before the setters,
 * RowState or Save have a row to act on.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;
using Advantage.Data.Provider;

namespace Lorrerex.PayrollCore.DataAccess
{
	/// <summary>
	/// Holds one DataSet whose first table keeps ADDRESS rows, plus one current row and one
	/// enumerator, so an instance is both a result set and a cursor over it.
	/// </summary>
	public class _ADDRESS : Lorrerex.PayrollCore.Connection.myDBConnect
	{
		/// <summary>
		/// Replaced by a fresh adapter on each schema fill in AddNew, each load and each Save, so
		/// it only reflects the last of these operations.
		/// </summary>
		public IDbDataAdapter dataAdapter;
    /// <summary>
    /// Null with the parameterless constructor; GetTransaction then returns null and commands run
    /// without a transaction.
    /// </summary>
    public IDbTransaction transaction;
    /// <summary>
    /// When null, GetConnection falls back to the inherited ActiveConnection.
    /// </summary>
    public IDbConnection connection;

    /// <summary>
    /// The WHERE clause is never true, so Fill builds the table's columns without loading any row.
    /// </summary>
    string SelectSQL = @"SELECT * FROM ADDRESS WHERE 1=0";//Select query to create an empty dataset.
    /// <summary>
    /// The row the properties read and write; null until a load, AddNew or Rewind finds a row.
    /// </summary>
    DataRow currentRow = null;
    /// <summary>
    /// Walks Tables[0].DefaultView and is set only by Rewind, so MoveNext returns false until
    /// Rewind has run.
    /// </summary>
    System.Collections.IEnumerator enumerator = null;

    protected DataSet dataSet = new DataSet();
    /// <summary>
    /// Keys are column names prefixed by GetParamSyntax(); the constructor adds all 21 of them and
    /// the later assignments in this class only overwrite values.
    /// </summary>
    public Dictionary<string, object> param = new Dictionary<string, object>();
		/// <summary>
		/// Each key starts with a null value; values turn into empty strings only when
		/// InitializeParam runs, which Save does after a successful update.
		/// </summary>
		public _ADDRESS()
    {
      //Parameter initialization
      param.Add(GetParamSyntax() + "ADDR_CODE", null);
      param.Add(GetParamSyntax() + "SPOUSENAME", null);
      param.Add(GetParamSyntax() + "EMP_NO", null);
      param.Add(GetParamSyntax() + "COUNTRY", null);
      param.Add(GetParamSyntax() + "BLOCK_NO", null);
      param.Add(GetParamSyntax() + "HOUSE_NO", null);
      param.Add(GetParamSyntax() + "LEVEL", null);
      param.Add(GetParamSyntax() + "UNIT", null);
      param.Add(GetParamSyntax() + "STREETNAME", null);
      param.Add(GetParamSyntax() + "ADDRESS1", null);
      param.Add(GetParamSyntax() + "ADDRESS2", null);
      param.Add(GetParamSyntax() + "ADDRESS3", null);
      param.Add(GetParamSyntax() + "CITY", null);
      param.Add(GetParamSyntax() + "POSTAL", null);
      param.Add(GetParamSyntax() + "EMERGENCYCONTACT", null);
      param.Add(GetParamSyntax() + "CONTACTRELATIONSHIP", null);
      param.Add(GetParamSyntax() + "ADDRESSTYPE", null);
      param.Add(GetParamSyntax() + "PHONENUMBER", null);
      param.Add(GetParamSyntax() + "MOBILENUMBER", null);
      param.Add(GetParamSyntax() + "PAGERNUMBER", null);
      param.Add(GetParamSyntax() + "EMAIL", null);
		}
    /// <summary>
    /// Chains to the parameterless constructor for the param setup; the connection stays null, so
    /// GetConnection uses ActiveConnection.
    /// </summary>
    public _ADDRESS(IDbTransaction transaction) : this()
    {
      //For transaction
      this.transaction = transaction;
    }
    /// <summary>
    /// Commands built later use exactly this connection and transaction instead of
    /// ActiveConnection.
    /// </summary>
    public _ADDRESS(IDbTransaction transaction, IDbConnection connection) : this()
    {
    	//For transaction
      this.transaction = transaction;
    	this.connection = connection;
    }
    
    ///Initialize parameter.
    public virtual void InitializeParam()
    {
			// Empty strings replace the constructor's nulls, so after a Save the insert values
			// hold empty text for any column whose setter is not called again.
			param[GetParamSyntax() + "ADDR_CODE"] = "";
			param[GetParamSyntax() + "SPOUSENAME"] = "";
			param[GetParamSyntax() + "EMP_NO"] = "";
			param[GetParamSyntax() + "COUNTRY"] = "";
			param[GetParamSyntax() + "BLOCK_NO"] = "";
			param[GetParamSyntax() + "HOUSE_NO"] = "";
			param[GetParamSyntax() + "LEVEL"] = "";
			param[GetParamSyntax() + "UNIT"] = "";
			param[GetParamSyntax() + "STREETNAME"] = "";
			param[GetParamSyntax() + "ADDRESS1"] = "";
			param[GetParamSyntax() + "ADDRESS2"] = "";
			param[GetParamSyntax() + "ADDRESS3"] = "";
			param[GetParamSyntax() + "CITY"] = "";
			param[GetParamSyntax() + "POSTAL"] = "";
			param[GetParamSyntax() + "EMERGENCYCONTACT"] = "";
			param[GetParamSyntax() + "CONTACTRELATIONSHIP"] = "";
			param[GetParamSyntax() + "ADDRESSTYPE"] = "";
			param[GetParamSyntax() + "PHONENUMBER"] = "";
			param[GetParamSyntax() + "MOBILENUMBER"] = "";
			param[GetParamSyntax() + "PAGERNUMBER"] = "";
			param[GetParamSyntax() + "EMAIL"] = "";
		}
    
    //Create new row.
    public virtual void AddNew()
    {
      // Only the first call reaches the database: the schema-only select creates Tables[0] with
      // the ADDRESS columns, and later calls reuse that table.
      if (dataSet.Tables.Count == 0)
      {
        IDbCommand cmd = GetCommand();
        cmd.Connection = GetConnection();
        cmd.CommandType = CommandType.Text;
        cmd.CommandText = SelectSQL;
        cmd.Transaction = GetTransaction();
        dataAdapter = GetAdapter();
        dataAdapter.SelectCommand = cmd;
        dataAdapter.Fill(dataSet);
      }
      
      // NewRow takes its columns from that table, and adding it marks the row Added, which is how
      // Save decides to build the insert command; currentRow now points at it, so the setters
      // called next fill this row.
      currentRow = dataSet.Tables[0].NewRow();
    	dataSet.Tables[0].Rows.Add(currentRow);
    }
    
    //Load All records
    public virtual bool LoadAll()
    {
      bool retval = false;

      // The adapter is built from the select text and connect string, then its connection and
      // transaction are replaced by the ones this object uses.
      dataAdapter = GetAdapter(
        @"SELECT * FROM ADDRESS;", GetConnectString);
      dataAdapter.SelectCommand.Transaction = GetTransaction();
      dataAdapter.SelectCommand.Connection = GetConnection();                   
      // Fill adds to the existing DataSet, so rows from earlier loads or AddNew calls stay unless
      // ClearDataSet runs first.
      dataAdapter.Fill(dataSet);
      
      // True means the table holds at least one row, whether loaded now or earlier.
      if (dataSet.Tables[0].Rows.Count > 0)
      	{
      		currentRow = dataSet.Tables[0].Rows[0];
      		retval = true;
      	}
      	
      	// Moves currentRow to the first row of the default view, which leaves out rows marked
      	// Deleted, and primes the enumerator so MoveNext can walk the rest.
      	Rewind();
      	
      return retval;
    }
    
    //Load by PK
    public virtual bool LoadByKey(
       string ADDR_CODE)
    {
      bool retval = false;
			
      // A separate dictionary holds only the key, so the shared param values set through the
      // properties are left untouched.
      Dictionary<string, object> tempParam = new Dictionary<string, object>();
      tempParam.Add(GetParamSyntax() + "ADDR_CODE", ADDR_CODE);
      
			IDbCommand cmd = CreateParameters(tempParam);
      	
      cmd.Connection = GetConnection();
      cmd.CommandType = CommandType.Text;
      // The key is passed as a parameter named like the param keys rather than spliced into the
      // text.
      cmd.CommandText = @"SELECT * FROM ADDRESS WHERE " +
       "ADDR_CODE = " + GetParamSyntax() + "ADDR_CODE;";
      		      
      cmd.Transaction = GetTransaction();
 			dataAdapter = GetAdapter();
      dataAdapter.SelectCommand = cmd;
      // As in LoadAll, rows are added to those already in the DataSet; Rewind is not called, so a
      // MoveNext loop needs a Rewind first.
      dataAdapter.Fill(dataSet);
      
      // True whenever the table holds any row, so on a DataSet with no earlier rows it tells
      // whether ADDR_CODE matched, and currentRow is then that match.
      if (dataSet.Tables[0].Rows.Count > 0)
      	{
      		currentRow = dataSet.Tables[0].Rows[0];
      		retval = true;
      	}
      	
      tempParam.Clear();
      return retval;
    }   
    
    //Updates database based on all changes made (inserts, updates, deletes).
    public virtual void Save()
    {
      // The flags record which row states occur so only the needed commands get built; one Added
      // and one Deleted row, for example, build insert and delete commands but no update command.
      bool hasInsert = false;
    	bool hasUpdate = false;
    	bool hasDelete = false;
    	
    	try
    	{
    		// Before any load or AddNew there is no Tables[0], so this lookup throws and the catch
    		// below rethrows it wrapped.
    		if (dataSet.Tables[0].Rows.Count > 0)
      	{
      		foreach (DataRow row in dataSet.Tables[0].Rows)
      		{      				
		    		// Unchanged rows set no flag, and the adapter sends no command for them.
		    		switch(row.RowState)
		    		{
		    			case DataRowState.Added:
		    				hasInsert = true;
		    				break;
		    			case DataRowState.Modified:
		    				hasUpdate = true;
		    				break;
		    			case DataRowState.Deleted:
		    				hasDelete = true;
		    				break;		    				
		    		}
		    	}
      	}
      	
 			// A fresh adapter, so commands left from an earlier Save or load are not reused.
 			dataAdapter = GetAdapter();
      if (hasInsert)
      {
      	// The insert command gets its parameters from the shared param dictionary, which holds the
      	// values last written through the property setters. The update and delete commands take
      	// each value from the row being saved.
      	dataAdapter.InsertCommand = CreateInsertCommand(param);
        dataAdapter.InsertCommand.Connection = GetConnection();
        dataAdapter.InsertCommand.Transaction = GetTransaction();
      }
      if (hasUpdate)
      {
      	// Update parameters are bound with DataRowVersion.Current, the values the row holds now;
      	// the WHERE clause uses the same ADDR_CODE parameter, so a row is matched by its present
      	// key value.
      	dataAdapter.UpdateCommand = CreateUpdateCommand(ResetDictionaryNulls(param));
      	BindToColumns(dataAdapter.UpdateCommand, dataSet.Tables[0], DataRowVersion.Current);
        dataAdapter.UpdateCommand.Connection = GetConnection();
        dataAdapter.UpdateCommand.Transaction = GetTransaction();
      }
      if (hasDelete)
      {
      	dataAdapter.DeleteCommand = CreateDeleteCommand(ResetDictionaryNulls(param));
      	// A deleted row has no Current values in ADO.NET, only Original ones, so the delete is
      	// bound to DataRowVersion.Original to reach the key the row was loaded with.
      	BindToColumns(dataAdapter.DeleteCommand, dataSet.Tables[0], DataRowVersion.Original);
        dataAdapter.DeleteCommand.Connection = GetConnection();
        dataAdapter.DeleteCommand.Transaction = GetTransaction();
      }
	    // Runs the matching command for each changed row; on success the adapter accepts the
	    // changes, so Added and Modified rows become Unchanged and deleted rows leave the table.
	    dataAdapter.Update(dataSet);
      
      // Reached only when Update returns; if it throws, this line is skipped and param keeps its
      // values.
      InitializeParam();
      
      }
	    catch (Exception ex)
	    {
	    	// Only the message of the caught exception is carried over, after the table name; the
	    	// caught exception is not attached as the inner exception.
	    	throw new Exception(
	    	string.Format("Error found with details: \n (ADDRESS) {0}"
	    		, ex.Message));
	    }
    }    
		
    //Delete a row. Need to Save() your changes afterwards
    public virtual void DeleteCurrentRow()
    {
    // On an Added row Delete removes it from the table at once; on a loaded row it only marks it
    // Deleted until Save runs the delete command.
    if (currentRow != null)
    {
    	currentRow.Delete();
    }
  }
  
  //Retrieve the row state
  public DataRowState RowState()
  {
  	// Needs Tables[0] to exist after a load or AddNew; when there is no current row, Detached is
  	// returned.
  	if (dataSet.Tables[0] != null && currentRow != null)
  	{
  		return currentRow.RowState;
  	}
  	else
    {
    	return DataRowState.Detached;
    }
  }  
    
	//Retrieve count of the dataSet
	public int RowCount
	{
		get
		{
			int count = 0;
			if(dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
			{
				// The default view hides rows marked Deleted, so three loaded rows with one
				// deleted give 2 here while Rows.Count is still 3.
				count = dataSet.Tables[0].DefaultView.Count;
			}	
			return count;
		}
	}
                       		
    //Move to first row.
    public void Rewind()
    {
	    // Both are cleared first, so an empty view leaves currentRow null and MoveNext returning
	    // false, and the property getters then return empty strings.
	    currentRow = null;
	    enumerator = null;
	    
    	if (dataSet.Tables[0] != null)
    	{
	      if (dataSet.Tables[0].DefaultView.Count > 0)
	      {
	        enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
	        // The first MoveNext lands on the first row, which becomes currentRow; the next
	        // MoveNext call moves on to the second.
	        enumerator.MoveNext();
	        
	        DataRowView rView = enumerator.Current as DataRowView;
	        currentRow = rView.Row;
      	}
    	}
    }
    
    //Move to next row (if there are any)
    public bool MoveNext()
    {
      bool retVal = false;
      // At the end of the view currentRow stays on the last row and false is returned, which ends
      // a loop that runs Rewind and then repeats while MoveNext is true.
      if (enumerator != null &&
      	  enumerator.MoveNext())
      {
        DataRowView rView = enumerator.Current as DataRowView;
        currentRow = rView.Row;
        
        retVal = true;
      }
      return retVal;
    }
    
    public bool ClearDataSet()
    {
    	bool retVal = false;
    	// Removes every row, including changes not yet saved, but keeps the table and its columns,
    	// so AddNew does not query the schema again.
    	dataSet.Clear();
    	
    	// False when no table exists yet; true when the table exists and is now empty.
    	if (dataSet.Tables.Count > 0 &&
    	    dataSet.Tables[0] != null &&
    	    dataSet.Tables[0].Rows.Count == 0)
    		retVal = true;
    		
    	return retVal;
    }
    
    //Retrieve the dataset.
    public DataSet GetDataSet
    {
    	get
    	{
    		return dataSet;
    	}
    }
    
    //Retrieve connection
    public IDbConnection GetConnection()
    {
    	// A connection passed to the constructor takes precedence; otherwise the inherited
    	// ActiveConnection is used.
    	if (connection != null)
    		return connection;
    	else
    		return ActiveConnection;
    }
    
    //Retrieve transaction
    public IDbTransaction GetTransaction()
    {
    	return transaction;
    }
    
    protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
    {
      // The placeholder names below are built with the same GetParamSyntax() prefix as the
      // dictionary keys, so each one has a matching key.
      IDbCommand insertCommand = CreateParameters(param);
    	
    	insertCommand.CommandType = CommandType.Text;
    	// The 21 columns and 21 placeholders must stay in the same order; adding a column means
    	// changing the constructor, InitializeParam, this list, the update list and a property.
    	insertCommand.CommandText = @"INSERT INTO ADDRESS(" +
     		"ADDR_CODE, " +
 			"SPOUSENAME, " +
 			"EMP_NO, " +
 			"COUNTRY, " +
 			"BLOCK_NO, " +
 			"HOUSE_NO, " +
 			"LEVEL, " +
 			"UNIT, " +
 			"STREETNAME, " +
 			"ADDRESS1, " +
 			"ADDRESS2, " +
 			"ADDRESS3, " +
 			"CITY, " +
 			"POSTAL, " +
 			"EMERGENCYCONTACT, " +
 			"CONTACTRELATIONSHIP, " +
 			"ADDRESSTYPE, " +
 			"PHONENUMBER, " +
 			"MOBILENUMBER, " +
 			"PAGERNUMBER, " +
 			"EMAIL) " +
			"VALUES (" +
			GetParamSyntax() + "ADDR_CODE, " +
			GetParamSyntax() + "SPOUSENAME, " +
			GetParamSyntax() + "EMP_NO, " +
			GetParamSyntax() + "COUNTRY, " +
			GetParamSyntax() + "BLOCK_NO, " +
			GetParamSyntax() + "HOUSE_NO, " +
			GetParamSyntax() + "LEVEL, " +
			GetParamSyntax() + "UNIT, " +
			GetParamSyntax() + "STREETNAME, " +
			GetParamSyntax() + "ADDRESS1, " +
			GetParamSyntax() + "ADDRESS2, " +
			GetParamSyntax() + "ADDRESS3, " +
			GetParamSyntax() + "CITY, " +
			GetParamSyntax() + "POSTAL, " +
			GetParamSyntax() + "EMERGENCYCONTACT, " +
			GetParamSyntax() + "CONTACTRELATIONSHIP, " +
			GetParamSyntax() + "ADDRESSTYPE, " +
			GetParamSyntax() + "PHONENUMBER, " +
			GetParamSyntax() + "MOBILENUMBER, " +
			GetParamSyntax() + "PAGERNUMBER, " +
			GetParamSyntax() + "EMAIL);";

    	return insertCommand;
    }
    
    protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
    {
      IDbCommand updateCommand = CreateParameters(param);
    	
    	updateCommand.CommandType = CommandType.Text;
    	// ADDR_CODE appears in both SET and WHERE through one parameter, so the key is written
    	// with the same value it is matched by.
    	updateCommand.CommandText = "UPDATE ADDRESS SET " +
      	"ADDR_CODE=" + GetParamSyntax() + "ADDR_CODE, " +
			"SPOUSENAME=" + GetParamSyntax() + "SPOUSENAME, " +
			"EMP_NO=" + GetParamSyntax() + "EMP_NO, " +
			"COUNTRY=" + GetParamSyntax() + "COUNTRY, " +
			"BLOCK_NO=" + GetParamSyntax() + "BLOCK_NO, " +
			"HOUSE_NO=" + GetParamSyntax() + "HOUSE_NO, " +
			"LEVEL=" + GetParamSyntax() + "LEVEL, " +
			"UNIT=" + GetParamSyntax() + "UNIT, " +
			"STREETNAME=" + GetParamSyntax() + "STREETNAME, " +
			"ADDRESS1=" + GetParamSyntax() + "ADDRESS1, " +
			"ADDRESS2=" + GetParamSyntax() + "ADDRESS2, " +
			"ADDRESS3=" + GetParamSyntax() + "ADDRESS3, " +
			"CITY=" + GetParamSyntax() + "CITY, " +
			"POSTAL=" + GetParamSyntax() + "POSTAL, " +
			"EMERGENCYCONTACT=" + GetParamSyntax() + "EMERGENCYCONTACT, " +
			"CONTACTRELATIONSHIP=" + GetParamSyntax() + "CONTACTRELATIONSHIP, " +
			"ADDRESSTYPE=" + GetParamSyntax() + "ADDRESSTYPE, " +
			"PHONENUMBER=" + GetParamSyntax() + "PHONENUMBER, " +
			"MOBILENUMBER=" + GetParamSyntax() + "MOBILENUMBER, " +
			"PAGERNUMBER=" + GetParamSyntax() + "PAGERNUMBER, " +
			"EMAIL=" + GetParamSyntax() + "EMAIL " +
			"WHERE " +
			"ADDR_CODE=" + GetParamSyntax() + "ADDR_CODE;";

    	return updateCommand;
    }  
    
    protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
    {
      IDbCommand deleteCommand = CreateParameters(param);
    	
    	deleteCommand.CommandType = CommandType.Text;
    	// Only ADDR_CODE appears in the text, and Save binds it from each row's Original version.
    	deleteCommand.CommandText = @"DELETE FROM ADDRESS WHERE " +
    		"ADDR_CODE=" + GetParamSyntax() + "ADDR_CODE;";

    	return deleteCommand;
    }

        	
		public virtual string ADDR_CODE
        {
        	get
        	{
        		try
        		{
	           		// A DBNull column fails the string cast, and a null currentRow throws as well;
	           		// both cases return an empty string, so a NULL in the database reads as empty.
	           		return (string)currentRow["ADDR_CODE"];	
        		}
        		catch
        		{
        			return "";
        		}
         	}
        	set 
        	{
        	    // Needs a current row: with currentRow null this throws before param is touched.
        	    // The row value drives the update and delete, the param value feeds the insert.
        	    currentRow["ADDR_CODE"] = value;
        		param[GetParamSyntax() + "ADDR_CODE"] = value;
        	}
        }
		public virtual string SPOUSENAME
        {
        	get
        	{
        		try
        		{
	           		return (string)currentRow["SPOUSENAME"];	
        		}
        		catch
        		{
        			return "";
        		}
         	}
        	set 
        	{
        	    currentRow["SPOUSENAME"] = value;
        		param[GetParamSyntax() + "SPOUSENAME"] = value;
        	}
        }
		public virtual string EMP_NO
        {
        	get
        	{
        		try
        		{
	           		return (string)currentRow["EMP_NO"];	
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
		public virtual string COUNTRY
        {
        	get
        	{
        		try
        		{
	           		return (string)currentRow["COUNTRY"];	
        		}
        		catch
        		{
        			return "";
        		}
         	}
        	set 
        	{
        	    currentRow["COUNTRY"] = value;
        		param[GetParamSyntax() + "COUNTRY"] = value;
        	}
        }
		public virtual string BLOCK_NO
        {
        	get
        	{
        		try
        		{
	           		return (string)currentRow["BLOCK_NO"];	
        		}
        		catch
        		{
        			return "";
        		}
         	}
        	set 
        	{
        	    currentRow["BLOCK_NO"] = value;
        		param[GetParamSyntax() + "BLOCK_NO"] = value;
        	}
        }
		public virtual string HOUSE_NO
        {
        	get
        	{
        		try
        		{
	           		return (string)currentRow["HOUSE_NO"];	
        		}
        		catch
        		{
        			return "";
        		}
         	}
        	set 
        	{
        	    // Like every setter, it writes the row first, so a failure on the row leaves the
        	    // param value as it was.
        	    currentRow["HOUSE_NO"] = value;
        		param[GetParamSyntax() + "HOUSE_NO"] = value;
        	}
        }
		public virtual string LEVEL
        {
        	get
        	{
        		try
        		{
	           		return (string)currentRow["LEVEL"];	
        		}
        		catch
        		{
        			return "";
        		}
         	}
        	set 
        	{
        	    currentRow["LEVEL"] = value;
        		param[GetParamSyntax() + "LEVEL"] = value;
        	}
        }
		public virtual string UNIT
        {
        	get
        	{
        		try
        		{
	           		return (string)currentRow["UNIT"];	
        		}
        		catch
        		{
        			return "";
        		}
         	}
        	set 
        	{
        	    currentRow["UNIT"] = value;
        		param[GetParamSyntax() + "UNIT"] = value;
        	}
        }
		public virtual string STREETNAME
        {
        	get
        	{
        		try
        		{
	           		return (string)currentRow["STREETNAME"];	
        		}
        		catch
        		{
        			return "";
        		}
         	}
        	set 
        	{
        	    currentRow["STREETNAME"] = value;
        		param[GetParamSyntax() + "STREETNAME"] = value;
        	}
        }
		public virtual string ADDRESS1
        {
        	get
        	{
        		try
        		{
	           		return (string)currentRow["ADDRESS1"];	
        		}
        		catch
        		{
        			return "";
        		}
         	}
        	set 
        	{
        	    currentRow["ADDRESS1"] = value;
        		param[GetParamSyntax() + "ADDRESS1"] = value;
        	}
        }
		public virtual string ADDRESS2
        {
        	get
        	{
        		try
        		{
	           		return (string)currentRow["ADDRESS2"];	
        		}
        		catch
        		{
        			return "";
        		}
         	}
        	set 
        	{
        	    currentRow["ADDRESS2"] = value;
        		param[GetParamSyntax() + "ADDRESS2"] = value;
        	}
        }
		public virtual string ADDRESS3
        {
        	get
        	{
        		try
        		{
	           		return (string)currentRow["ADDRESS3"];	
        		}
        		catch
        		{
        			return "";
        		}
         	}
        	set 
        	{
        	    currentRow["ADDRESS3"] = value;
        		param[GetParamSyntax() + "ADDRESS3"] = value;
        	}
        }
		public virtual string CITY
        {
        	get
        	{
        		try
        		{
	           		return (string)currentRow["CITY"];	
        		}
        		catch
        		{
        			return "";
        		}
         	}
        	set 
        	{
        	    currentRow["CITY"] = value;
        		param[GetParamSyntax() + "CITY"] = value;
        	}
        }
		public virtual string POSTAL
        {
        	get
        	{
        		try
        		{
	           		return (string)currentRow["POSTAL"];	
        		}
        		catch
        		{
        			return "";
        		}
         	}
        	set 
        	{
        	    currentRow["POSTAL"] = value;
        		param[GetParamSyntax() + "POSTAL"] = value;
        	}
        }
		public virtual string EMERGENCYCONTACT
        {
        	get
        	{
        		try
        		{
	           		return (string)currentRow["EMERGENCYCONTACT"];	
        		}
        		catch
        		{
        			return "";
        		}
         	}
        	set 
        	{
        	    currentRow["EMERGENCYCONTACT"] = value;
        		// Reading this back after a load gives the row value, not the param value, which
        		// may still hold what was set on another row.
        		param[GetParamSyntax() + "EMERGENCYCONTACT"] = value;
        	}
        }
		public virtual string CONTACTRELATIONSHIP
        {
        	get
        	{
        		try
        		{
	           		return (string)currentRow["CONTACTRELATIONSHIP"];	
        		}
        		catch
        		{
        			return "";
        		}
         	}
        	set 
        	{
        	    currentRow["CONTACTRELATIONSHIP"] = value;
        		param[GetParamSyntax() + "CONTACTRELATIONSHIP"] = value;
        	}
        }
		public virtual string ADDRESSTYPE
        {
        	get
        	{
        		try
        		{
	           		return (string)currentRow["ADDRESSTYPE"];	
        		}
        		catch
        		{
        			return "";
        		}
         	}
        	set 
        	{
        	    currentRow["ADDRESSTYPE"] = value;
        		param[GetParamSyntax() + "ADDRESSTYPE"] = value;
        	}
        }
		public virtual string PHONENUMBER
        {
        	get
        	{
        		try
        		{
	           		return (string)currentRow["PHONENUMBER"];	
        		}
        		catch
        		{
        			return "";
        		}
         	}
        	set 
        	{
        	    currentRow["PHONENUMBER"] = value;
        		param[GetParamSyntax() + "PHONENUMBER"] = value;
        	}
        }
		public virtual string MOBILENUMBER
        {
        	get
        	{
        		try
        		{
	           		return (string)currentRow["MOBILENUMBER"];	
        		}
        		catch
        		{
        			return "";
        		}
         	}
        	set 
        	{
        	    currentRow["MOBILENUMBER"] = value;
        		param[GetParamSyntax() + "MOBILENUMBER"] = value;
        	}
        }
		public virtual string PAGERNUMBER
        {
        	get
        	{
        		try
        		{
	           		return (string)currentRow["PAGERNUMBER"];	
        		}
        		catch
        		{
        			return "";
        		}
         	}
        	set 
        	{
        	    currentRow["PAGERNUMBER"] = value;
        		param[GetParamSyntax() + "PAGERNUMBER"] = value;
        	}
        }
		public virtual string EMAIL
        {
        	get
        	{
        		try
        		{
	           		return (string)currentRow["EMAIL"];	
        		}
        		catch
        		{
        			return "";
        		}
         	}
        	set 
        	{
        	    currentRow["EMAIL"] = value;
        		// param keeps this value after currentRow moves on, until Save resets it, so it
        		// can belong to a row other than the current one.
        		param[GetParamSyntax() + "EMAIL"] = value;
        	}
        }        
        /// <summary>
        /// Property for managing columns.
        /// </summary>
        public class ColumnNames
        {         
          /// <summary>
          /// The values match the column names used in the property indexers and the SQL text, so
          /// they can index currentRow or the columns of Tables[0].
          /// </summary>
          public const string ADDR_CODE = "ADDR_CODE";
          public const string SPOUSENAME = "SPOUSENAME";
          public const string EMP_NO = "EMP_NO";
          public const string COUNTRY = "COUNTRY";
          public const string BLOCK_NO = "BLOCK_NO";
          public const string HOUSE_NO = "HOUSE_NO";
          public const string LEVEL = "LEVEL";
          public const string UNIT = "UNIT";
          public const string STREETNAME = "STREETNAME";
          public const string ADDRESS1 = "ADDRESS1";
          public const string ADDRESS2 = "ADDRESS2";
          public const string ADDRESS3 = "ADDRESS3";
          public const string CITY = "CITY";
          public const string POSTAL = "POSTAL";
          public const string EMERGENCYCONTACT = "EMERGENCYCONTACT";
          public const string CONTACTRELATIONSHIP = "CONTACTRELATIONSHIP";
          public const string ADDRESSTYPE = "ADDRESSTYPE";
          public const string PHONENUMBER = "PHONENUMBER";
          public const string MOBILENUMBER = "MOBILENUMBER";
          public const string PAGERNUMBER = "PAGERNUMBER";
          public const string EMAIL = "EMAIL";

        }
	}
}
