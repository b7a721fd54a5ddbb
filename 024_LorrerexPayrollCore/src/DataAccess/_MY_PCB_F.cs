using System;
using System.Data;
using System.Collections.Generic;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
	//===============================================================================
	/// <summary>
	/// Provides functionality for setting and retrieving data from the database relating to the selected table.
	/// The table name associated with this class is PCB_F_MY.
	/// </summary>
	internal class _MY_PCB_F : myDBConnect
	{
		public IDbTransaction transaction ;
		public IDbDataAdapter dataAdapter;
		public IDbConnection connection ;		

		private string SelectSQL = "SELECT * FROM PCB_F_MY WHERE 1 = 0";	
		
		private DataRow currentRow = null;
		private System.Collections.IEnumerator enumerator = null;			
		
		protected DataSet dataSet = new System.Data.DataSet();
		public Dictionary<string,object> param = new Dictionary<string,object>();

		//-----------------------------------------------------------------------------
		/// <summary>
		/// Constructor
		/// </summary>
		public _MY_PCB_F() :base()
		{	
	 		param.Add(GetParamSyntax() + "ID",null) ;
	 		param.Add(GetParamSyntax() + "YEAR",null) ;
	 		param.Add(GetParamSyntax() + "TAX_CATEGORY",null) ;
	 		param.Add(GetParamSyntax() + "TAXWAGES_FROM",null) ;
	 		param.Add(GetParamSyntax() + "TAXWAGES_TO",null) ;
	 		param.Add(GetParamSyntax() + "F_M",null) ;
	 		param.Add(GetParamSyntax() + "F_R",null) ;
	 		param.Add(GetParamSyntax() + "F_B",null) ;
	 		param.Add(GetParamSyntax() + "F_D",null) ;
	 		param.Add(GetParamSyntax() + "F_S",null) ;
	 		param.Add(GetParamSyntax() + "F_C",null) ;
	 		param.Add(GetParamSyntax() + "F_SU",null) ;
	 		param.Add(GetParamSyntax() + "F_DU",null) ;
		}
		
		//-----------------------------------------------------------------------------
		/// <summary>
		/// Constructor
		/// </summary>
		public _MY_PCB_F(IDbConnection aConnection, IDbTransaction aTransaction) : this ()
		{
			transaction = aTransaction;	
			connection = aConnection;
		}		
		
		//-----------------------------------------------------------------------------
		/// <summary>
		/// Initialize the member variables of the object
		/// </summary>
		public virtual void InitializeParam()
		{
			param[GetParamSyntax() + "ID"] = 0 ;
			param[GetParamSyntax() + "YEAR"] = "" ;
			param[GetParamSyntax() + "TAX_CATEGORY"] = "" ;
			param[GetParamSyntax() + "TAXWAGES_FROM"] = 0 ;
			param[GetParamSyntax() + "TAXWAGES_TO"] = 0 ;
			param[GetParamSyntax() + "F_M"] = 0 ;
			param[GetParamSyntax() + "F_R"] = 0 ;
			param[GetParamSyntax() + "F_B"] = 0 ;
			param[GetParamSyntax() + "F_D"] = 0 ;
			param[GetParamSyntax() + "F_S"] = 0 ;
			param[GetParamSyntax() + "F_C"] = 0 ;
			param[GetParamSyntax() + "F_SU"] = 0 ;
			param[GetParamSyntax() + "F_DU"] = 0 ;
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
		
		/// <summary>
		/// Loads all rows from the associated table into the DataSet.
		/// This overloaded member function can only be used when the expected
		/// return value from the query is a single row or the first row of the 
		/// query is what is required.
		/// </summary>
		/// <returns>Returns true if the query returns a row, otherwise false is returned</returns>  
		public virtual bool LoadAll()
		{
			var returnValue = false ;
			
			dataAdapter = GetAdapter( "SELECT * FROM PCB_F_MY;", CONNECTSTRING );
			dataAdapter.SelectCommand.Connection = GetConnection();
			dataAdapter.SelectCommand.Transaction = GetTransaction();	
			dataAdapter.Fill( dataSet ); 
			
			if ( dataSet.Tables[0].Rows.Count > 0 )
			{
				currentRow = dataSet.Tables[0].Rows[0];
				returnValue = true ;
			}
			
			Rewind();     
			return returnValue ;
		}
		
		/// <summary>
		/// Loads a specific row from the associated table into the DataSet.
		/// This overloaded member function can only be used when the expected
		/// return value from the query is a single row or the first row of the 
		/// query is what is required.
		/// </summary>
		/// <returns>Returns true if the query returns a row, otherwise false is returned</returns>
		public virtual bool LoadNearest( string aYear, string aTaxCategory,double aTaxWages_To )
		{
			var isSuccess = false ;
			
			var param = new Dictionary<string,object>() ;
			param.Add( GetParamSyntax() + "YEAR", aYear );
			param.Add( GetParamSyntax() + "TAX_CATEGORY", aTaxCategory );
			param.Add( GetParamSyntax() + "TAXWAGES_TO", aTaxWages_To );
			
			var selectCommand = CreateParameters( param );
			selectCommand.Connection = GetConnection() ;
			selectCommand.CommandType = CommandType.Text ;
			selectCommand.CommandText = "SELECT * FROM PCB_F_MY WHERE YEAR = " + GetParamSyntax() + "YEAR"
                +"   AND TAX_CATEGORY = " + GetParamSyntax() + "TAX_CATEGORY"
                +"   AND TAXWAGES_TO <= " + GetParamSyntax() + "TAXWAGES_TO"
                +" ORDER BY TAXWAGES_TO DESC;";	
			selectCommand.Transaction = GetTransaction();
				
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = selectCommand ;		
			dataAdapter.Fill(dataSet); 
			
			if ( dataSet.Tables[0].Rows.Count > 0 )
			{				
				currentRow = dataSet.Tables[0].Rows[0];
				isSuccess = true ;
			}

            param.Clear();
			return isSuccess ;
		}
		
		/// <summary>
		/// Loads a specific row from the associated table into the DataSet.
		/// This overloaded member function can only be used when the expected
		/// return value from the query is a single row or the first row of the 
		/// query is what is required.
		/// </summary>
		/// <returns>Returns true if the query returns a row, otherwise false is returned</returns>
		public virtual bool LoadByKey( string aYear, string aTaxCategory )
		{
			var isSuccess = false ;
			
			var param = new Dictionary<string,object>() ;
			param.Add( GetParamSyntax() + "YEAR", aYear );
			param.Add( GetParamSyntax() + "TAX_CATEGORY", aTaxCategory );
			
			var selectCommand = CreateParameters( param );
			selectCommand.Connection = GetConnection() ;
			selectCommand.CommandType = CommandType.Text ;
			selectCommand.CommandText = "SELECT * FROM PCB_F_MY WHERE YEAR = " + GetParamSyntax() + "YEAR"
                +"   AND TAX_CATEGORY = " + GetParamSyntax() + "TAX_CATEGORY;";	
			selectCommand.Transaction = GetTransaction();
				
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = selectCommand ;		
			dataAdapter.Fill(dataSet); 
			
			if ( dataSet.Tables[0].Rows.Count > 0 )
			{				
				currentRow = dataSet.Tables[0].Rows[0];
				isSuccess = true ;
			}
           
			param.Clear();
			return isSuccess ;
		}

		/// <summary>
		/// Saves any changes or additions back to the database
		/// </summary>
		public virtual void Save()
		{			
			var containsAdded = false ;
			var containsModified = false ;
			var containsDeleted = false ;
			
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
		
		/// <summary>
		/// Gets the object's transaction object
		/// </summary>
		public IDbTransaction GetTransaction()
		{
			return transaction ;
		}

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
		
		/// <summary>
		/// Returns the number of rows within the dataset
		/// </summary>
		public int RowCount
		{
			get
			{
				var rowCount = 0;
				if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null) 
				{
					rowCount = dataSet.Tables[0].DefaultView.Count;
				}
				return rowCount ;
			}
		}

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
					var rowView = enumerator.Current as DataRowView ;
					currentRow = rowView.Row ;
				}
			}
		}
		
		/// <summary>
		/// Moves to next enumerable row in the collection.
		/// </summary>
		/// <returns>Returns true on success. Failure is returned if there are no more rows.</returns>
		public bool MoveNext()
		{
			var returnValue = false ;
			
			if ( enumerator != null && enumerator.MoveNext() )
			{			
				var rowView = enumerator.Current as DataRowView ;
				currentRow = rowView.Row ;
				returnValue = true ;
			}

			return returnValue ;
		}
		
		/// <summary>
		/// Method for clearing the contents of a data 
		/// </summary>
		public bool ClearDataSet()
		{
			var returnValue = false ;
			dataSet.Clear();
			if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0) 
				returnValue = true ;
			return returnValue ;
		}		
		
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
		
		/// <summary>
		/// Creates an insert commnad using the passed in parameters associated with 
		/// the current row.
		/// </summary>
		/// <param name="param">a dictionary containing the passed in parameters</param>
		/// <returns>an DbCommand object</returns>
		protected IDbCommand CreateInsertCommand( Dictionary<string,object> param )
		{
			var insertCommand = CreateParameters( param );
			
			insertCommand.CommandType = CommandType.Text;
			
			#region SQLString
			insertCommand.CommandText = "INSERT INTO PCB_F_MY ("
                + "   YEAR,"
                + "   TAX_CATEGORY,"
                + "   TAXWAGES_FROM,"
                + "   TAXWAGES_TO,"
                + "   F_M,"
                + "   F_R,"
                + "   F_B,"
                + "   F_D,"
                + "   F_S,"
                + "   F_C,"
                + "   F_SU,"
                + "   F_DU"
                + " ) VALUES ("
                + " " + GetParamSyntax() + "YEAR,"
                + " " + GetParamSyntax() + "TAX_CATEGORY,"
                + " " + GetParamSyntax() + "TAXWAGES_FROM,"
                + " " + GetParamSyntax() + "TAXWAGES_TO,"
                + " " + GetParamSyntax() + "F_M,"
                + " " + GetParamSyntax() + "F_R,"
                + " " + GetParamSyntax() + "F_B,"
                + " " + GetParamSyntax() + "F_D,"
                + " " + GetParamSyntax() + "F_S,"
                + " " + GetParamSyntax() + "F_C,"
                + " " + GetParamSyntax() + "F_SU,"
                + " " + GetParamSyntax() + "F_DU"
                + " );";
			#endregion
			
			return insertCommand ;
		}
		
		/// <summary>
		/// Creates an update commnad using the passed in parameters associated with 
		/// the current row.
		/// </summary>
		/// <param name="param">a dictionary containing the passed in parameters</param>
		/// <returns>an DbCommand object</returns>
		protected IDbCommand CreateUpdateCommand( Dictionary<string,object> param )
		{
			var updateCommand = CreateParameters( param );
			
			updateCommand.CommandType = CommandType.Text;
			
			#region SQLString
			updateCommand.CommandText = "UPDATE PCB_F_MY SET"
                + "   YEAR = " + GetParamSyntax() + "YEAR,"
                + "   TAX_CATEGORY = " + GetParamSyntax() + "TAX_CATEGORY,"
                + "   TAXWAGES_FROM = " + GetParamSyntax() + "TAXWAGES_FROM,"
                + "   TAXWAGES_TO = " + GetParamSyntax() + "TAXWAGES_TO,"
                + "   F_M = " + GetParamSyntax() + "F_M,"
                + "   F_R = " + GetParamSyntax() + "F_R,"
                + "   F_B = " + GetParamSyntax() + "F_B,"
                + "   F_D = " + GetParamSyntax() + "F_D,"
                + "   F_S = " + GetParamSyntax() + "F_S,"
                + "   F_C = " + GetParamSyntax() + "F_C,"
                + "   F_SU = " + GetParamSyntax() + "F_SU,"
                + "   F_DU = " + GetParamSyntax() + "F_DU"
                + " WHERE ID = " + GetParamSyntax() + "ID;";
			#endregion	
			
			return updateCommand;
		}
		
		/// <summary>
		/// Creates a delete commnad using the passed in parameters
		/// </summary>
		/// <param name="param">a dictionary containing the passed in parameters</param>
		/// <returns>an DbCommand object</returns>
		protected IDbCommand CreateDeleteCommand( Dictionary<string,object> param )
		{
			var deleteCommand = CreateParameters( param );
        
			deleteCommand.CommandType = CommandType.Text;
			
			#region SQLString
			deleteCommand.CommandText = "DELETE FROM PCB_F_MY WHERE ID = " + GetParamSyntax() + "ID;";
			#endregion			
			
			return deleteCommand ;
		}
		
		/// <summary>
		/// Gets the ID of the current row in the dataset
		/// </summary>
		public virtual int ID
		{
			get
			{
				try 
				{
					return (int) currentRow["ID"] ;
				}
				catch
				{
				}
				
				return 0 ;
			}
		}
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
		/// <summary>
		/// Gets the TAX CATEGORY of the current row within the dataset
		/// </summary>
		public virtual string TAX_CATEGORY
		{
			get
			{
				try 
				{
					return (string) currentRow["TAX_CATEGORY"] ;
				}
				catch
				{
				}
				
				return "" ;
			}
			set
			{
				currentRow["TAX_CATEGORY"]= value  ;
				param[GetParamSyntax() + "TAX_CATEGORY"] = value ;
			}
		}
		/// <summary>
		/// Gets the TAXWAGES FROM of the current row within the dataset
		/// </summary>
		public virtual double TAXWAGES_FROM
		{
			get
			{
				try 
				{
					return (double) Convert.ToDouble( currentRow["TAXWAGES_FROM"] ) ;
				}
				catch
				{
				}
				
				return 0 ;
			}
			set
			{
				currentRow["TAXWAGES_FROM"]= value  ;
				param[GetParamSyntax() + "TAXWAGES_FROM"] = value ;
			}
		}
		/// <summary>
		/// Gets the TAXWAGES TO of the current row within the dataset
		/// </summary>
		public virtual double TAXWAGES_TO
		{
			get
			{
				try 
				{
					return (double) Convert.ToDouble( currentRow["TAXWAGES_TO"] ) ;
				}
				catch
				{
				}
				
				return 0 ;
			}
			set
			{
				currentRow["TAXWAGES_TO"]= value  ;
				param[GetParamSyntax() + "TAXWAGES_TO"] = value ;
			}
		}
		/// <summary>
		/// Gets the F M of the current row within the dataset
		/// </summary>
		public virtual double F_M
		{
			get
			{
				try 
				{
					return (double) Convert.ToDouble( currentRow["F_M"] ) ;
				}
				catch
				{
				}
				
				return 0 ;
			}
			set
			{
				currentRow["F_M"]= value  ;
				param[GetParamSyntax() + "F_M"] = value ;
			}
		}
		/// <summary>
		/// Gets the F R of the current row within the dataset
		/// </summary>
		public virtual double F_R
		{
			get
			{
				try 
				{
					return (double) Convert.ToDouble( currentRow["F_R"] ) ;
				}
				catch
				{
				}
				
				return 0 ;
			}
			set
			{
				currentRow["F_R"]= value  ;
				param[GetParamSyntax() + "F_R"] = value ;
			}
		}
		/// <summary>
		/// Gets the F B of the current row within the dataset
		/// </summary>
		public virtual double F_B
		{
			get
			{
				try 
				{
					return (double) Convert.ToDouble( currentRow["F_B"] ) ;
				}
				catch
				{
				}
				
				return 0 ;
			}
			set
			{
				currentRow["F_B"]= value  ;
				param[GetParamSyntax() + "F_B"] = value ;
			}
		}
		/// <summary>
		/// Gets the F D of the current row within the dataset
		/// </summary>
		public virtual double F_D
		{
			get
			{
				try 
				{
					return (double) Convert.ToDouble( currentRow["F_D"] ) ;
				}
				catch
				{
				}
				
				return 0 ;
			}
			set
			{
				currentRow["F_D"]= value  ;
				param[GetParamSyntax() + "F_D"] = value ;
			}
		}
		/// <summary>
		/// Gets the F S of the current row within the dataset
		/// </summary>
		public virtual double F_S
		{
			get
			{
				try 
				{
					return (double) Convert.ToDouble( currentRow["F_S"] ) ;
				}
				catch
				{
				}
				
				return 0 ;
			}
			set
			{
				currentRow["F_S"]= value  ;
				param[GetParamSyntax() + "F_S"] = value ;
			}
		}
		/// <summary>
		/// Gets the F C of the current row within the dataset
		/// </summary>
		public virtual double F_C
		{
			get
			{
				try 
				{
					return (double) Convert.ToDouble( currentRow["F_C"] ) ;
				}
				catch
				{
				}
				
				return 0 ;
			}
			set
			{
				currentRow["F_C"]= value  ;
				param[GetParamSyntax() + "F_C"] = value ;
			}
		}
		/// <summary>
		/// Gets the F SU of the current row within the dataset
		/// </summary>
		public virtual double F_SU
		{
			get
			{
				try 
				{
					return (double) Convert.ToDouble( currentRow["F_SU"] ) ;
				}
				catch
				{
				}
				
				return 0 ;
			}
			set
			{
				currentRow["F_SU"]= value  ;
				param[GetParamSyntax() + "F_SU"] = value ;
			}
		}
		/// <summary>
		/// Gets the F DU of the current row within the dataset
		/// </summary>
		public virtual double F_DU
		{
			get
			{
				try 
				{
					return (double) Convert.ToDouble( currentRow["F_DU"] ) ;
				}
				catch
				{
				}
				
				return 0 ;
			}
			set
			{
				currentRow["F_DU"]= value  ;
				param[GetParamSyntax() + "F_DU"] = value ;
			}
		}

		#region Columns class
		/// <summary>
		/// Column names of the PCB_F_MY table
		/// </summary>
		public class ColumnNames
		{
			public const string ID = "ID";
			public const string YEAR = "YEAR";
			public const string TAX_CATEGORY = "TAX_CATEGORY";
			public const string TAXWAGES_FROM = "TAXWAGES_FROM";
			public const string TAXWAGES_TO = "TAXWAGES_TO";
			public const string F_M = "F_M";
			public const string F_R = "F_R";
			public const string F_B = "F_B";
			public const string F_D = "F_D";
			public const string F_S = "F_S";
			public const string F_C = "F_C";
			public const string F_SU = "F_SU";
			public const string F_DU = "F_DU";
		}
		#endregion
	}
}
