using System;
using System.Data;
using System.Collections.Generic;

using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
	//===============================================================================
	/// <summary>
	/// Provides functionality for setting and retrieving data from the database relating to the selected table.
	/// The table name associated with this class is NPVP.
	/// </summary>
	public class _NPVP : myDBConnect
	{
		public IDbTransaction transaction ;
		public IDbDataAdapter dataAdapter;
		public IDbConnection connection ;		

		private string SelectSQL = "SELECT * FROM NPVP WHERE 1=0";	
		
		private DataRow currentRow = null;
		private System.Collections.IEnumerator enumerator = null;			
		
		protected DataSet dataSet = new System.Data.DataSet();
		public Dictionary<string,object> param = new Dictionary<string,object>();
		
		//-----------------------------------------------------------------------------
		/// <summary>
		/// Constructor
		/// </summary>
		public _NPVP()
		{	
	 		param.Add(GetParamSyntax() + "ID",null) ;
	 		param.Add(GetParamSyntax() + "CLASS_CODE",null) ;
	 		param.Add(GetParamSyntax() + "YEAR",null) ;
	 		param.Add(GetParamSyntax() + "ALLOW_CODE",null) ;
	 		param.Add(GetParamSyntax() + "FIXAMOUNT",null) ;
	 		param.Add(GetParamSyntax() + "PERCENT_",null) ;
	 		param.Add(GetParamSyntax() + "EFF_DATE",null) ;
	 		param.Add(GetParamSyntax() + "MIN_AMT",null) ;
		}
		
		//-----------------------------------------------------------------------------
		/// <summary>
		/// Constructor
		/// </summary>
		public _NPVP(IDbConnection connection, IDbTransaction transaction) : this()
		{
			this.transaction = transaction;	
			this.connection = connection;
		}		
		
		//-----------------------------------------------------------------------------
		/// <summary>
		/// Initialize the member variables of the object
		/// </summary>
		public virtual void InitializeParam()
		{
			param[GetParamSyntax() + "ID"] = 0 ;
			param[GetParamSyntax() + "CLASS_CODE"] = "" ;
			param[GetParamSyntax() + "YEAR"] = "" ;
			param[GetParamSyntax() + "ALLOW_CODE"] = "" ;
			param[GetParamSyntax() + "FIXAMOUNT"] = 0 ;
			param[GetParamSyntax() + "PERCENT_"] = 0 ;
			param[GetParamSyntax() + "EFF_DATE"] = DateTime.Parse("01/01/1900") ;
			param[GetParamSyntax() + "MIN_AMT"] = 0 ;
		}		
		
		//-----------------------------------------------------------------------------
		/// <summary>
		/// Adds a new row to the DataSet that is to be populated
		/// </summary>
		public virtual void AddNew ()
		{	
			if (dataSet.Tables.Count == 0)
			{
				IDbCommand selectCommand = GetCommand() ;
				selectCommand.Connection = GetConnection() ;
				selectCommand.CommandType = CommandType.Text ;
				selectCommand.Transaction = GetTransaction();
				selectCommand.CommandText = SelectSQL ;
			
				dataAdapter = GetAdapter();
				dataAdapter.SelectCommand = selectCommand ;		
				dataAdapter.Fill(dataSet);
			}
			currentRow = dataSet.Tables[0].NewRow();
			dataSet.Tables[0].Rows.Add(currentRow);
		}	
		
		//-----------------------------------------------------------------------------
		/// <summary>
		/// Loads all rows from the associated table into the DataSet.
		/// This overloaded member function can only be used when the expected
		/// return value from the query is a single row or the first row of the 
		/// query is what is required.
		/// </summary>
		/// <returns>Returns true if the query returns a row, otherwise false is returned</returns>
		public virtual bool LoadAll()
		{
			bool isSuccess = false ;
			
			dataAdapter = GetAdapter( "SELECT * FROM NPVP;",GetConnectString);
			dataAdapter.SelectCommand.Transaction = GetTransaction();
				
			dataAdapter.Fill(dataSet); 
			
			if (dataSet.Tables[0].Rows.Count > 0 )
			{
				currentRow = dataSet.Tables[0].Rows[0];
				isSuccess = true ;
			}
			
			Rewind();     
			return isSuccess ;
		}
		
		//-----------------------------------------------------------------------------
		/// <summary>
		/// Loads the rows matching the class code and year into the DataSet.
		/// This overloaded member function can only be used when the expected
		/// return value from the query is a single row or the first row of the 
		/// query is what is required.
		/// </summary>
		/// <returns>Returns true if the query returns a row, otherwise false is returned</returns>
		public virtual bool LoadByKey( string CLASS_CODE,string YEAR )
		{
			bool isSuccess = false ;
			
			Dictionary<string,object> parameters = new Dictionary<string,object>() ;
			parameters.Add(GetParamSyntax() + "CLASS_CODE",CLASS_CODE);
			parameters.Add(GetParamSyntax() + "YEAR",YEAR);
			
			IDbCommand selectCommand = CreateParameters( parameters );
			selectCommand.Connection = GetConnection() ;
			selectCommand.CommandType = CommandType.Text ;
			selectCommand.CommandText = "SELECT * FROM NPVP WHERE CLASS_CODE = " + GetParamSyntax() + "CLASS_CODE AND YEAR = " + GetParamSyntax() + "YEAR;";	
			selectCommand.Transaction = GetTransaction();
				
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = selectCommand ;		
			dataAdapter.Fill(dataSet); 
			
			if (dataSet.Tables[0].Rows.Count > 0 )
			{				
				currentRow = dataSet.Tables[0].Rows[0];
				isSuccess = true ;
			}

            parameters.Clear();
			return isSuccess ;
		}
		//-----------------------------------------------------------------------------
		/// <summary>
		/// Loads the rows matching the class code into the DataSet.
		/// This overloaded member function can only be used when the expected
		/// return value from the query is a single row or the first row of the 
		/// query is what is required.
		/// </summary>
		/// <returns>Returns true if the query returns a row, otherwise false is returned</returns>
		public virtual bool LoadByKey( string CLASS_CODE )
		{
			bool isSuccess = false ;
			
			Dictionary<string,object> parameters = new Dictionary<string,object>() ;
			parameters.Add(GetParamSyntax() + "CLASS_CODE",CLASS_CODE);
			
			IDbCommand selectCommand = CreateParameters( parameters );
			selectCommand.Connection = GetConnection() ;
			selectCommand.CommandType = CommandType.Text ;
			selectCommand.CommandText = "SELECT * FROM NPVP WHERE CLASS_CODE = " + GetParamSyntax() + "CLASS_CODE;";	
			selectCommand.Transaction = GetTransaction();
				
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = selectCommand ;		
			dataAdapter.Fill(dataSet); 
			
			if (dataSet.Tables[0].Rows.Count > 0 )
			{				
				currentRow = dataSet.Tables[0].Rows[0];
				isSuccess = true ;
			}

            parameters.Clear();
			return isSuccess ;
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// Saves any changes or additions back to the database
		/// </summary>
		public virtual void Save()
		{			
			bool containsAdded = false ;
			bool containsModified = false ;
			bool containsDeleted = false ;
			
			try
			{
				if ( dataSet.Tables[0].Rows.Count > 0 )
				{
					foreach ( DataRow row in dataSet.Tables[0].Rows )
					{
						switch ( row.RowState )
						{
							case DataRowState.Added :
								containsAdded = true ;
								break ;
							case DataRowState.Modified :
								containsModified = true ;	
								break ;
							case DataRowState.Deleted :
								containsDeleted = true ;	
								break ;
						}
					}
				}
				
				dataAdapter = GetAdapter();
				
				if ( containsAdded == true )
				{						
					dataAdapter.InsertCommand = CreateInsertCommand(param);	
                    dataAdapter.InsertCommand.Connection = GetConnection() ;
                    dataAdapter.InsertCommand.Transaction = GetTransaction();
				}
				
				if ( containsModified == true)
				{	
					dataAdapter.UpdateCommand = CreateUpdateCommand(param);	
                    dataAdapter.UpdateCommand.Connection = GetConnection() ;
                    dataAdapter.UpdateCommand.Transaction = GetTransaction();
				}
				
				if ( containsDeleted == true)
				{	
					dataAdapter.DeleteCommand = CreateDeleteCommand(param);	
					dataAdapter.DeleteCommand.Connection = GetConnection() ;
                    dataAdapter.DeleteCommand.Transaction = GetTransaction();
				}
				
				dataAdapter.Update( dataSet );
				InitializeParam();
			}
			catch ( Exception ex )
			{
				throw new Exception( "Error found with details: \n\t" + ex.Message );
			}
		}		
		
		///-----------------------------------------------------------------------------
		/// <summary>
		/// Gets the dbconnection
		/// </summary>
		public IDbConnection GetConnection()
		{
			if ( connection != null )
				return connection ;
			else
				return ActiveConnection ;
		}
		
		//-----------------------------------------------------------------------------
		/// <summary>
		/// Gets the object's transaction object
		/// </summary>
		public IDbTransaction GetTransaction()
		{
			return transaction ;
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// Marks the current row as deleted within the DataSet.
		/// </summary>
		public virtual void DeleteCurrentRow()
		{
			if ( currentRow != null )
			{					
				currentRow.Delete();
			}
		}
		
		//-----------------------------------------------------------------------------
		/// <summary>
		/// Gets the DataRowState for the current row
		/// </summary>
		/// <returns>DataRowState for the current row</returns>
		public DataRowState RowState()
		{
			if ( dataSet.Tables[0] != null && currentRow != null )
			{
				return currentRow.RowState ;
			}
			else
			{				
				return DataRowState.Detached ;
			}
		}
		
		//-----------------------------------------------------------------------------
		/// <summary>
		/// Returns the number of rows within the dataset
		/// </summary>
		public int RowCount
		{
			get
			{
				int rowCount = 0;
				if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null) 
				{
					rowCount = dataSet.Tables[0].DefaultView.Count;
				}
				return rowCount ;
			}
		}
		
		//-----------------------------------------------------------------------------
		/// <summary>
		/// Resets the current row marker to the first row in the data set.
		/// </summary>
		public void Rewind()
		{
			currentRow = null ;
			enumerator = null ;
			
			if ( dataSet.Tables[0] != null )
			{
				if ( dataSet.Tables[0].DefaultView.Count > 0 )
				{
					enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
					enumerator.MoveNext();
					DataRowView rowView = enumerator.Current as DataRowView ;
					currentRow = rowView.Row ;
				}
			}
		}
		
		//-----------------------------------------------------------------------------
		/// <summary>
		/// Moves to next enumerable row in the collection.
		/// </summary>
		/// <returns>Returns true on success. Failure is returned if there are no more rows.</returns>
		public bool MoveNext()
		{
			bool isSuccess = false ;
			
			if ( enumerator != null && enumerator.MoveNext() )
			{			
				DataRowView rowView = enumerator.Current as DataRowView ;
				currentRow = rowView.Row ;
				isSuccess = true ;
			}

			return isSuccess ;
		}
		
		//-----------------------------------------------------------------------------
		/// <summary>
		/// Method for clearing the contents of a data 
		/// </summary>
		public bool ClearDataSet()
		{
			bool isSuccess = false ;
			dataSet.Clear();
			if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0) 
				isSuccess = true ;
			return isSuccess ;
		}		
		
		//-----------------------------------------------------------------------------
		/// <summary>
		/// gets the DataSet
		/// </summary>
		public DataSet GetDataSet
		{
			get
			{
				return dataSet ;
			}
		}
		
		//-----------------------------------------------------------------------------
		/// <summary>
		/// Creates an insert commnad using the passed in parameters associated with 
		/// the current row.
		/// </summary>
		/// <param name="param">a dictionary containing the passed in parameters</param>
		/// <returns>an DbCommand object</returns>
		protected IDbCommand CreateInsertCommand( Dictionary<string,object> param )
		{
			IDbCommand insertCommand = CreateParameters( param );
			
			insertCommand.CommandType = CommandType.Text;
			
			#region SQLString
			insertCommand.CommandText = "INSERT INTO NPVP(CLASS_CODE, YEAR, ALLOW_CODE, FIXAMOUNT, PERCENT_, EFF_DATE, MIN_AMT)" 
									  + " VALUES (" + GetParamSyntax() + "CLASS_CODE, " 
													+ GetParamSyntax() + "YEAR, " 
													+ GetParamSyntax() + "ALLOW_CODE, " 
													+ GetParamSyntax() + "FIXAMOUNT, " 
													+ GetParamSyntax() + "PERCENT_, " 
													+ GetParamSyntax() + "EFF_DATE, " 
													+ GetParamSyntax() + "MIN_AMT);";
			#endregion
			
			return insertCommand ;
		}
		
		//-----------------------------------------------------------------------------
		/// <summary>
		/// Creates an update commnad using the passed in parameters associated with 
		/// the current row.
		/// </summary>
		/// <param name="param">a dictionary containing the passed in parameters</param>
		/// <returns>an DbCommand object</returns>
		protected IDbCommand CreateUpdateCommand( Dictionary<string,object> param )
		{
			IDbCommand updateCommand = CreateParameters( param );
			
			updateCommand.CommandType = CommandType.Text;
			
			#region SQLString
			updateCommand.CommandText = "UPDATE NPVP SET " 
									  + "CLASS_CODE=" + GetParamSyntax() + "CLASS_CODE, " 
									  + "YEAR=" + GetParamSyntax() + "YEAR, " 
									  + "ALLOW_CODE=" + GetParamSyntax() + "ALLOW_CODE, " 
									  + "FIXAMOUNT=" + GetParamSyntax() + "FIXAMOUNT, " 
									  + "PERCENT_=" + GetParamSyntax() + "PERCENT_, " 
									  + "EFF_DATE=" + GetParamSyntax() + "EFF_DATE, " 
									  + "MIN_AMT=" + GetParamSyntax() + "MIN_AMT"
									  + " WHERE ID = " + GetParamSyntax() + "ID;";
			#endregion	
			
			return updateCommand;
		}
		
		//-----------------------------------------------------------------------------
		/// <summary>
		/// Creates a delete commnad using the passed in parameters
		/// </summary>
		/// <param name="param">a dictionary containing the passed in parameters</param>
		/// <returns>an DbCommand object</returns>
		protected IDbCommand CreateDeleteCommand( Dictionary<string,object> param )
		{
			IDbCommand deleteCommand = CreateParameters( param );
        
			deleteCommand.CommandType = CommandType.Text;
			
			#region SQLString
			deleteCommand.CommandText = "DELETE FROM NPVP WHERE ID = " + GetParamSyntax() + "ID;";
			#endregion			
			
			return deleteCommand ;
		}
		
		//-----------------------------------------------------------------------------
		/// <summary>
		/// Gets the ID of the current row in the dataset
		/// </summary>
		public virtual int ID {
			get{
				try {
					return (int) currentRow["ID"];
				}
				catch
				{
				}
				return 0;
			}
		}


		//-----------------------------------------------------------------------------
		/// <summary>
		/// Gets the CLASS CODE of the current row within the dataset
		/// </summary>
		public virtual string CLASS_CODE
		{
			get
			{
				try 
				{
					return (string) currentRow["CLASS_CODE"] ;
				}
				catch
				{
				}
				
				return "" ;
			}
			set
			{
				currentRow["CLASS_CODE"]= value  ;
				param[GetParamSyntax() + "CLASS_CODE"] = value ;
			}
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// Gets the YEAR of the current row within the dataset
		/// </summary>
		public virtual string YEAR
		{
			get
			{
				try 
				{
					return (string) currentRow["YEAR"] ;
				}
				catch
				{
				}
				
				return "" ;
			}
			set
			{
				currentRow["YEAR"]= value  ;
				param[GetParamSyntax() + "YEAR"] = value ;
			}
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// Gets the ALLOW CODE of the current row within the dataset
		/// </summary>
		public virtual string ALLOW_CODE
		{
			get
			{
				try 
				{
					return (string) currentRow["ALLOW_CODE"] ;
				}
				catch
				{
				}
				
				return "" ;
			}
			set
			{
				currentRow["ALLOW_CODE"]= value  ;
				param[GetParamSyntax() + "ALLOW_CODE"] = value ;
			}
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// Gets the FIXAMOUNT of the current row within the dataset
		/// </summary>
		public virtual double FIXAMOUNT
		{
			get
			{
				try 
				{
					return (double) currentRow["FIXAMOUNT"] ;
				}
				catch
				{
				}
				
				return 0 ;
			}
			set
			{
				currentRow["FIXAMOUNT"]= value  ;
				param[GetParamSyntax() + "FIXAMOUNT"] = value ;
			}
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// Gets the PERCENT of the current row within the dataset
		/// </summary>
		public virtual double PERCENT_
		{
			get
			{
				try 
				{
					return (double) currentRow["PERCENT_"] ;
				}
				catch
				{
				}
				
				return 0 ;
			}
			set
			{
				currentRow["PERCENT_"]= value  ;
				param[GetParamSyntax() + "PERCENT_"] = value ;
			}
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// Gets the EFF DATE of the current row within the dataset
		/// </summary>
		public virtual DateTime EFF_DATE
		{
			get
			{
				try 
				{
					return (DateTime) currentRow["EFF_DATE"] ;
				}
				catch
				{
				}
				
				return DateTime.Parse("01/01/1900") ;
			}
			set
			{
				currentRow["EFF_DATE"]= value  ;
				param[GetParamSyntax() + "EFF_DATE"] = value ;
			}
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// Gets the MIN AMT of the current row within the dataset
		/// </summary>
		public virtual double MIN_AMT
		{
			get
			{
				try 
				{
					return (double) currentRow["MIN_AMT"] ;
				}
				catch
				{
				}
				
				return 0 ;
			}
			set
			{
				currentRow["MIN_AMT"]= value  ;
				param[GetParamSyntax() + "MIN_AMT"] = value ;
			}
		}

		#region Columns class
		//-----------------------------------------------------------------------------
		/// <summary>
		/// Column names of the NPVP table
		/// </summary>
		public class ColumnNames
		{
			public const string ID = "ID";
			public const string CLASS_CODE = "CLASS_CODE";
			public const string YEAR = "YEAR";
			public const string ALLOW_CODE = "ALLOW_CODE";
			public const string FIXAMOUNT = "FIXAMOUNT";
			public const string PERCENT_ = "PERCENT_";
			public const string EFF_DATE = "EFF_DATE";
			public const string MIN_AMT = "MIN_AMT";
		}
		#endregion
	}
}
