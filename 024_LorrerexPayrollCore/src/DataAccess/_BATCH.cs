using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Collections;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
	/// <summary>
	/// Responsible for adding, deleting, updating  and retrieving records from the BATCH Table.
	/// </summary>
	public	 class _BATCH :myDBConnect
	{
		#region class ColumnNames
		/// <summary>
		/// Names of the BATCH columns as they appear in the result table, used to index currentRow
		/// in the column properties below.
		/// </summary>
		public class ColumnNames
		{
			public const string ID="ID";
			public const string BATCH_GROUP="BATCH_GROUP";
			public const string DESCRIPTION="DESCRIPTION";
			public const string PERIOD="PERIOD";
			public const string CYCLE="CYCLE";
			public const string TRANSACTIONDATE="TRANSACTIONDATE";
			public const string QUERY_DATA="QUERY_DATA";
		}
		#endregion
		public IDbTransaction transaction;
		public IDbDataAdapter dataAdapter;
		public IDbConnection connection;
		#region Private instance members
		/// <summary>
		/// The 1=0 predicate returns no rows, so Fill only brings the table schema into the
		/// dataset, giving AddNew a table with the right columns to add rows to.
		/// </summary>
		private String SelectSQL="SELECT * FROM BATCH WHERE 1=0";

		private DataRow currentRow=null;
        private IEnumerator	enumerator = null;
		protected DataSet dataSet = new DataSet();

		#endregion
		
		/// <summary>
		/// Values for the insert and delete commands in Save, keyed by provider parameter
		/// prefix plus column name. Each column setter writes here as well as to currentRow, so
		/// these hold the last values set, whichever row they were set on.
		/// </summary>
		public Dictionary<string,object> param=new Dictionary<string,object>();

		/// <summary>
		/// Constructor. 
		/// </summary>
		public _BATCH()
		{

		 // Every key is added with a null value so that the setters and InitializeParam can use
		 // the indexer on it later. Calling Add again with the same key would throw.
		 param.Add(GetParamSyntax()+ "ID",null);
		 param.Add(GetParamSyntax()+ "BATCH_GROUP",null);
		 param.Add(GetParamSyntax()+ "DESCRIPTION",null);
		 param.Add(GetParamSyntax()+ "PERIOD",null);
		 param.Add(GetParamSyntax()+ "CYCLE",null);
		 param.Add(GetParamSyntax()+ "TRANSACTIONDATE",null);
		 param.Add(GetParamSyntax()+ "QUERY_DATA",null);
		}

		/// <summary>
		/// A connection passed here takes precedence over ActiveConnection in GetConnection, and
		/// every command built by this object is enlisted in the transaction.
		/// </summary>
		public _BATCH(IDbConnection connection,IDbTransaction transaction):this()
		{
			this.transaction = transaction;
			this.connection = connection;
		}

		#region InitializeParam
		/// <summary>
		/// Initialize Instance Param collection with default values to accommodate Insert of new record
		/// </summary>
		public virtual void InitializeParam()
        {
		 // Default values for a fresh insert. Save calls this after a successful update so that
		 // values from one save do not carry into the next.
		 param[GetParamSyntax()+ "ID"]= (int)0;
		 param[GetParamSyntax()+ "BATCH_GROUP"]= "";
		 param[GetParamSyntax()+ "DESCRIPTION"]= "";
		 param[GetParamSyntax()+ "PERIOD"]= "";
		 param[GetParamSyntax()+ "CYCLE"]= "";
		 param[GetParamSyntax()+ "TRANSACTIONDATE"]= Convert.ToDateTime("01/01/1900");
		 param[GetParamSyntax()+ "QUERY_DATA"]= "";
		}
		#endregion
		
		#region AddNew
		/// <summary>
		/// Prepare the object to Add new record 
		/// </summary>
		public virtual void AddNew()
		{
			// The schema is loaded only when the dataset is still empty. After any Load call the
			// first table already exists, and new rows go into that table.
			if (dataSet.Tables.Count == 0)
			{
				IDbCommand cmdSelect = GetCommand();
				cmdSelect.Connection=GetConnection();
				cmdSelect.CommandType = CommandType.Text;
				cmdSelect.Transaction = GetTransaction();
				cmdSelect.CommandText = SelectSQL;
				dataAdapter = GetAdapter();
				dataAdapter.SelectCommand = cmdSelect;

				dataAdapter.Fill(dataSet);
			}
			// The new row becomes the current row and is marked Added, which is the state Save
			// looks for when deciding whether to build the insert command.
			currentRow = dataSet.Tables[0].NewRow();
			dataSet.Tables[0].Rows.Add(currentRow);
		}

		#endregion

		#region LoadAll
		/// <summary>
		/// Load all records from the BATCH table.
		/// </summary>
		public virtual bool LoadAll() 
		{
			bool result = false; 
			string sql;
			
			sql = "SELECT * FROM BATCH;";

			// This adapter is built from the connection string, and its connection and transaction
			// are then set from GetConnection and GetTransaction, as in the keyed loads.
			dataAdapter = GetAdapter(sql,GetConnectString);
			dataAdapter.SelectCommand.Connection=GetConnection();
			dataAdapter.SelectCommand.Transaction=GetTransaction();
			// Fill adds to whatever the dataset already holds, so repeated loads accumulate rows
			// unless ClearDataSet is called first.
			dataAdapter.Fill(dataSet); 

			if (dataSet.Tables[0].Rows.Count > 0) 
			{
				currentRow = dataSet.Tables[0].Rows[0];
				result = true;
			} 

			// Rewind resets the cursor to the first row of the default view, which replaces the
			// row chosen just above.
			Rewind();

			return result;
		}

		#endregion

		#region LoadByKey Methods
		#region LoadBy ID
		/// <summary>
		/// Loads all records from the table  BATCH  using ID  as key..  
		/// </summary>
		/// <param name="ID">Matches ID </param>
       public virtual bool LoadByKey(int ID)
		{
			bool result = false;
			var parameters=new Dictionary<string,object>();
	 		parameters.Add(GetParamSyntax()+ "ID", ID );
			IDbCommand dbCmd = CreateParameters(parameters);
			dbCmd.Connection=GetConnection();
			dbCmd.CommandType = CommandType.Text;
			// The key is passed as a parameter named with the provider's prefix from
			// GetParamSyntax, so the same text works with either data provider.
			dbCmd.CommandText = "SELECT * FROM BATCH WHERE ID = " + GetParamSyntax()+ "ID;";
			dbCmd.Transaction=GetTransaction();
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = dbCmd;
			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)
			{ 
				currentRow = dataSet.Tables[0].Rows[0];
				result = true;
			}
            parameters.Clear();
			return result;

		}

		#endregion
		#region LoadBy BATCH_GROUP
		/// <summary>
		/// Loads all records from the table  BATCH  using BATCH_GROUP  as key..  
		/// </summary>
		/// <param name="BATCH_GROUP">Matches BATCH_GROUP </param>
       public virtual bool LoadByKey(string BATCH_GROUP)
		{
			bool result = false;
			var parameters=new Dictionary<string,object>();
	 		parameters.Add(GetParamSyntax()+ "BATCH_GROUP", BATCH_GROUP );
			IDbCommand dbCmd = CreateParameters(parameters);
			dbCmd.Connection=GetConnection();
			dbCmd.CommandType = CommandType.Text;
			dbCmd.CommandText = "SELECT * FROM BATCH WHERE BATCH_GROUP = " + GetParamSyntax()+ "BATCH_GROUP;";
			dbCmd.Transaction=GetTransaction();
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = dbCmd;
			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)
			{ 
				currentRow = dataSet.Tables[0].Rows[0];
				result = true;
			}
            parameters.Clear();
			return result;

		}

		#endregion
		#region LoadByKey BATCH_GROUP,PERIOD,CYCLE
		/// <summary>
		/// Loads all records from the table  BATCH  using BATCH_GROUP,PERIOD,CYCLE  as key.  
		/// </summary>
		/// <param name="BATCH_GROUP">Matches BATCH_GROUP </param>
		/// <param name="PERIOD">Matches PERIOD </param>
		/// <param name="CYCLE">Matches CYCLE </param>
       public virtual bool LoadByKey(string BATCH_GROUP,string PERIOD,string CYCLE)
		{
			bool result = false;
			var parameters=new Dictionary<string,object>();
	 		parameters.Add(GetParamSyntax()+ "BATCH_GROUP", BATCH_GROUP );
	 		parameters.Add(GetParamSyntax()+ "PERIOD", PERIOD );
	 		parameters.Add(GetParamSyntax()+ "CYCLE", CYCLE );
			IDbCommand dbCmd = CreateParameters(parameters);
			dbCmd.Connection=GetConnection();
			dbCmd.CommandType = CommandType.Text;
			// All three values must match. Unlike the other keyed loads, this method rewinds
			// afterwards, which sets up the enumerator so MoveNext can step through the matches.
			dbCmd.CommandText = "SELECT * FROM BATCH WHERE PERIOD = " + GetParamSyntax()+ "PERIOD AND CYCLE = " + GetParamSyntax()+ "CYCLE AND BATCH_GROUP = " + GetParamSyntax()+ "BATCH_GROUP;";
			dbCmd.Transaction=GetTransaction();
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = dbCmd;
			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)
			{ 
				currentRow = dataSet.Tables[0].Rows[0];
				result = true;
			}
			Rewind();
            parameters.Clear();
			return result;

		}

		#endregion
		#region LoadByKey  PERIOD,CYCLE
		/// <summary>
		/// Loads all records from the table  BATCH  using PERIOD,CYCLE  as key.  
		/// </summary>
		/// <param name="PERIOD">Matches PERIOD </param>
		/// <param name="CYCLE">Matches CYCLE </param>
       public virtual bool LoadByKey(string PERIOD,string CYCLE)
		{
			bool result = false;
			var parameters=new Dictionary<string,object>();
	 		parameters.Add(GetParamSyntax()+ "PERIOD", PERIOD );
	 		parameters.Add(GetParamSyntax()+ "CYCLE", CYCLE );
			IDbCommand dbCmd = CreateParameters(parameters);
			dbCmd.Connection=GetConnection();
			dbCmd.CommandType = CommandType.Text;
			dbCmd.CommandText = "SELECT * FROM BATCH WHERE PERIOD = " + GetParamSyntax()+ "PERIOD AND CYCLE = " + GetParamSyntax()+ "CYCLE;";
			dbCmd.Transaction=GetTransaction();
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = dbCmd;
			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)
			{ 
				currentRow = dataSet.Tables[0].Rows[0];
				result = true;
			}
            parameters.Clear();
			return result;

		}

		#endregion
		#region LoadByKeyGroup  PERIOD,CYCLE
		/// <summary>
		/// Loads PERIOD, CYCLE, BATCH_GROUP from the table  BATCH  using PERIOD,CYCLE  as key.  
		/// </summary>
		/// <param name="PERIOD">Matches PERIOD </param>
		/// <param name="CYCLE">Matches CYCLE </param>
       public virtual bool LoadByKeyGroup(string PERIOD,string CYCLE)
		{
			bool result = false;
			var parameters=new Dictionary<string,object>();
	 		parameters.Add(GetParamSyntax()+ "PERIOD", PERIOD );
	 		parameters.Add(GetParamSyntax()+ "CYCLE", CYCLE );
			IDbCommand dbCmd = CreateParameters(parameters);
			dbCmd.Connection=GetConnection();
			dbCmd.CommandType = CommandType.Text;
			// GROUP BY returns one row per distinct batch group within the period and cycle, and
			// only these three columns. The ID and other column properties then fall back to their
			// defaults.
			dbCmd.CommandText = "SELECT PERIOD, CYCLE, BATCH_GROUP FROM BATCH WHERE PERIOD = " + GetParamSyntax()+ "PERIOD AND CYCLE = " + GetParamSyntax()+ "CYCLE GROUP BY PERIOD, CYCLE, BATCH_GROUP;";
			dbCmd.Transaction=GetTransaction();
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = dbCmd;
			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)
			{ 
				currentRow = dataSet.Tables[0].Rows[0];
				result = true;
			}
            parameters.Clear();
			return result;

		}

		#endregion
		#endregion

		#region Save
		/// <summary>
		/// Save Row States:  Added, Deleted or Modified Rows
		/// </summary>
		public virtual void Save() 
	{
        // Each of the three commands is built only if at least one row is in the matching state.
        // For example, a dataset with only Modified rows gets only an UpdateCommand.
        bool insert=false;
        bool update = false;
        bool delete = false;

        try
        {
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow dr in dataSet.Tables[0].Rows)
                {
                    switch (dr.RowState)
                    {
                        case DataRowState.Added:
                            insert = true;
                            break;
                        case DataRowState.Modified:
                            update = true;
                            break;
                        case DataRowState.Deleted:
                            delete = true;
                            break;
                        default:
                            break;
                    }
                }
            }

            dataAdapter = GetAdapter();

            //if Added rows in dataset then process Inserts
            if (insert)
            {
                // The insert and delete commands take their values from the shared param
                // dictionary, not from individual rows. Each Added or Deleted row is therefore
                // written with the last values set through the properties.
                dataAdapter.InsertCommand = CreateInsertCommand(param);
                dataAdapter.InsertCommand.Connection = GetConnection();
                dataAdapter.InsertCommand.Transaction = GetTransaction();
            }

            //if Updated rows in dataset then process Updates
            if (update)
            {
                dataAdapter.UpdateCommand = CreateUpdateCommand(param);
                dataAdapter.UpdateCommand.Connection = GetConnection();
                dataAdapter.UpdateCommand.Transaction = GetTransaction();
            }

            //if deleted rows in dataset then process Deletes
            if (delete)
            {
                dataAdapter.DeleteCommand = CreateDeleteCommand(param);
                dataAdapter.DeleteCommand.Connection = GetConnection();
                dataAdapter.DeleteCommand.Transaction = GetTransaction();
            }

            // The adapter processes every changed row. If rows change state in a way that needs a
            // command left unset here, the adapter throws.
            dataAdapter.Update(dataSet);
            // This runs only when Update succeeds. On failure the values in param are kept.
            InitializeParam();
            
        }
        catch (Exception e)
        {
            // The original exception is wrapped, but only its message is kept. Its type and stack
            // trace are lost.
            throw new Exception(($"{"Error found with details: \n\t"}{e.Message}"));
        }
            
       


    }

    #endregion

    /// <summary>
    /// A connection given to the constructor wins; otherwise the inherited ActiveConnection is
    /// used.
    /// </summary>
    public System.Data.IDbConnection GetConnection()
    {
        if (connection != null)
            return connection;
        else
            return ActiveConnection;
    }

    /// <summary>
    /// This may be null, and a null transaction leaves the commands outside any transaction.
    /// </summary>
    public System.Data.IDbTransaction GetTransaction()
    {
        return transaction;
    }



    #region DeleteCurrentRow
    /// <summary>
    /// Delete the current record from the table BATCH
    /// </summary>
    public virtual void DeleteCurrentRow() 
	{
		if (currentRow != null)
		{
			// Delete removes a row that was only added, but it marks a loaded row as Deleted so
			// that Save sends a delete for it.
			currentRow.Delete();
		}
	}

	#endregion

	#region RowState
	/// <summary>
	/// returns the RowState of the current record in dataset
	/// </summary>
	public DataRowState RowState() 
	{
		// Returns Detached when there is no current row, for example after a load that found
		// nothing.
		if(dataSet.Tables[0] != null && currentRow!=null)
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
	/// <summary>
	/// Returns number of records contained in the dataset
	/// </summary>
	public int RowCount 
	{
		get 
		{
			int iresult = 0;
			if (dataSet.Tables.Count>0 &&  (dataSet.Tables[0] != null))
			{
				// The count comes from the default view, which leaves out Deleted rows, so it can
				// be lower than Rows.Count.
				iresult = dataSet.Tables[0].DefaultView.Count;
			}
			return iresult;
		}
	}

	#endregion

	#region Rewind
	/// <summary>
	/// Brings the data pointer (pointing to the current record in the dataset), back to the first record.
	/// </summary>
	public void Rewind() 
	{
		currentRow = null;
		enumerator = null;

		// Indexing Tables[0] throws when the dataset has no tables, so this method needs a prior
		// load or AddNew.
		if (dataSet.Tables[0] != null)
		{
			if (dataSet.Tables[0].DefaultView.Count > 0)
			{
				enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
				// The enumerator is moved onto the first row here, so the first MoveNext after a
				// Rewind returns the second row.
				enumerator.MoveNext();

				DataRowView rowView = (DataRowView)enumerator.Current;
				currentRow = rowView.Row;
			}
		}

	}

	#endregion

	#region MoveNext
	/// <summary>
	/// Moves the current record pointer to the next record in the dataset
	/// </summary>
	public bool MoveNext() 
	{
		bool bresult = false;

		// Without a prior Rewind the enumerator is null and this returns false. None of the shown
		// keyed loads except the three-key one calls Rewind.
		if ((enumerator!=null) && (enumerator.MoveNext()))
		{
			DataRowView rowView = (DataRowView)enumerator.Current;
			currentRow = rowView.Row;
			bresult = true;
		}
		
		return bresult;
	}

	#endregion

	#region ClearDataSet
	/// <summary>
	/// Safely clears the dataset of all records (if it has any)
	/// </summary>
	public bool ClearDataSet()
	{
		bool bresult=false;

		// Clear removes the rows but keeps the table schema, so AddNew skips the schema query
		// afterwards.
		dataSet.Clear();

		if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
			if (dataSet.Tables[0].Rows.Count == 0)
				bresult = true;

		return bresult;
	
	}

	#endregion

	#region GetDataSet
	/// <summary>
	/// Returns reference to dataset that contains the table's records.
	/// </summary>
    public DataSet GetDataSet
	{
		get	
		{
			return dataSet;
		}
	}

	#endregion

	#region 	Create	 			SqlCommand 		methods
		/// <summary>
		/// Creates an SQLCommand for inserting a new record in the BATCH table.
		/// </summary>
		protected IDbCommand CreateInsertCommand(Dictionary<string,object> param)
		{
			var result = CreateParameters(param);

 			result.CommandType = CommandType.Text;
 			result.CommandText = "INSERT INTO BATCH(ID, BATCH_GROUP, DESCRIPTION, PERIOD, CYCLE, TRANSACTIONDATE, QUERY_DATA) VALUES (" + GetParamSyntax()+ "ID, " + GetParamSyntax()+ "BATCH_GROUP, " + GetParamSyntax()+ "DESCRIPTION, " + GetParamSyntax()+ "PERIOD, " + GetParamSyntax()+ "CYCLE, " + GetParamSyntax()+ "TRANSACTIONDATE, " + GetParamSyntax()+ "QUERY_DATA);";

		return (result);
	}

	/// <summary>
	/// Creates an SQLCommand for updating the current  row. 
	/// </summary>
	protected IDbCommand CreateUpdateCommand(Dictionary<string,object> param)
	{
		var result = CreateParameters(ResetDictionaryNulls(param));

		result.CommandType = System.Data.CommandType.Text;
		// The ID is both set and used as the match key. Its value is read from each row being
		// updated.
		result.CommandText = "UPDATE BATCH SET ID=" + GetParamSyntax()+ "ID, BATCH_GROUP=" + GetParamSyntax()+ "BATCH_GROUP, DESCRIPTION=" + GetParamSyntax()+ "DESCRIPTION, PERIOD=" + GetParamSyntax()+ "PERIOD, CYCLE=" + GetParamSyntax()+ "CYCLE, TRANSACTIONDATE=" + GetParamSyntax()+ "TRANSACTIONDATE, QUERY_DATA=" + GetParamSyntax()+ "QUERY_DATA WHERE ID=" + GetParamSyntax()+ "ID;";
		BindToColumns(result, dataSet.Tables[0], DataRowVersion.Current);
	
		return (result);
	}

	/// <summary>
	/// Create a SqlDataAdapter.DeleteCommand to delete  row in the dataset from the database. 
	/// </summary>
	protected IDbCommand CreateDeleteCommand(Dictionary<string,object> param)
	{
		var result = CreateParameters(param);

 		result.CommandType = System.Data.CommandType.Text;
		// Deletes by the ID held in param, not by the ID of the row that was marked deleted.
		result.CommandText = "DELETE FROM BATCH WHERE ID=" + GetParamSyntax()+ "ID;";
	
		return (result);
	}
	#endregion

	#region ColumnName Properties

	#region ID Property 
	/// <summary>
	/// Properties that gets and sets the column value within the currentRow
	/// </summary>
	public virtual int ID 
		{
			get 
				{ 
					try{
						// A missing row, a DBNull value or a type mismatch all make this return 0
						// instead of throwing.
						return (int)currentRow[ColumnNames.ID];
					}
					catch {return 0;}
				}
			
		}
	
	#endregion
	#region BATCH_GROUP Property 
	/// <summary>
	/// Properties that gets and sets the column value within the currentRow
	/// </summary>
	public virtual string  BATCH_GROUP 
		{
			get 
				{ 
					try{
						return (string)currentRow[ColumnNames.BATCH_GROUP];
					}
					catch {return "";}
				}
			
			set 
				{ 
					// Throws when there is no current row. The row is changed before param, so a
					// failure leaves both unchanged.
					currentRow[ColumnNames.BATCH_GROUP] = value;
					param[GetParamSyntax()+ "BATCH_GROUP"]= value;
				}
		}
	
	#endregion
	#region DESCRIPTION Property 
	/// <summary>
	/// Properties that gets and sets the column value within the currentRow
	/// </summary>
	public virtual string  DESCRIPTION 
		{
			get 
				{ 
					try{
						return (string)currentRow[ColumnNames.DESCRIPTION];
					}
					catch {return "";}
				}
			
			set 
				{ 
					currentRow[ColumnNames.DESCRIPTION] = value;
					param[GetParamSyntax()+ "DESCRIPTION"]= value;
				}
		}
	
	#endregion
	#region PERIOD Property 
	/// <summary>
	/// Properties that gets and sets the column value within the currentRow
	/// </summary>
	public virtual string  PERIOD 
		{
			get 
				{ 
					try{
						return (string)currentRow[ColumnNames.PERIOD];
					}
					catch {return "";}
				}
			
			set 
				{ 
					currentRow[ColumnNames.PERIOD] = value;
					param[GetParamSyntax()+ "PERIOD"]= value;
				}
		}
	
	#endregion
	#region CYCLE Property 
	/// <summary>
	/// Properties that gets and sets the column value within the currentRow
	/// </summary>
	public virtual string  CYCLE 
		{
			get 
				{ 
					try{
						return (string)currentRow[ColumnNames.CYCLE];
					}
					catch {return "";}
				}
			
			set 
				{ 
					currentRow[ColumnNames.CYCLE] = value;
					param[GetParamSyntax()+ "CYCLE"]= value;
				}
		}
	
	#endregion
	#region TRANSACTIONDATE Property 
	/// <summary>
	/// Properties that gets and sets the column value within the currentRow
	/// </summary>
	public virtual DateTime  TRANSACTIONDATE 
		{
			get 
				{ 
					try{
						return (DateTime)currentRow[ColumnNames.TRANSACTIONDATE];
					}
					catch {return Convert.ToDateTime("01/01/1900");}
				}
			
			set 
				{ 
					currentRow[ColumnNames.TRANSACTIONDATE] = value;
					param[GetParamSyntax()+ "TRANSACTIONDATE"]= value;
				}
		}
	
	#endregion
	#region QUERY_DATA Property 
	/// <summary>
	/// Properties that gets and sets the column value within the currentRow
	/// </summary>
	public virtual string  QUERY_DATA 
		{
			get 
				{ 
					try{
						return (string)currentRow[ColumnNames.QUERY_DATA];
					}
					catch {return "";}
				}
			
			set 
				{ 
					currentRow[ColumnNames.QUERY_DATA] = value;
					param[GetParamSyntax()+ "QUERY_DATA"]= value;
				}
		}
	
	#endregion
	

	#endregion

}
}
