using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Collections;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
	/// <summary>
	/// Responsible for adding, deleting, updating  and retrieving records from the Code Table.
	/// </summary>
	public	 class _BENEFIT :myDBConnect	{
		#region class ColumnNames
		/// <summary>
		/// Names of the CODE table columns used to index currentRow. CATEGORY has a parameter but
		/// no column name here.
		/// </summary>
		public class ColumnNames
		{
			public const string ID="ID";
			public const string Code="Code";
			public const string DESC="DESC";
		}
		#endregion
		public IDbTransaction transaction;
		public IDbDataAdapter dataAdapter;
		public IDbConnection connection;
		#region Private instance members

		/// <summary>
		/// Returns no rows, so this only loads the CODE table schema. Every query in this class is
		/// limited to the BEF category.
		/// </summary>
		private String SelectSQL="SELECT * FROM [CODE] WHERE CATEGORY='BEF' AND 1=0";

        private DataRow currentRow=null;
        private IEnumerator enumerator = null;

        protected DataSet dataSet = new DataSet();
		#endregion
		
		public Dictionary<string,object> param=new Dictionary<string,object>();

		/// <summary>
		/// Constructor. 
		/// </summary>
		public _BENEFIT()
		{
		 // CATEGORY is added so that every command built from param carries the same set of
		 // parameters, even though the SQL text writes 'BEF' directly.
		 param.Add(GetParamSyntax()+ "ID",null);
		 param.Add(GetParamSyntax()+ "Code",null);
		 param.Add(GetParamSyntax()+ "CATEGORY",null);
		 param.Add(GetParamSyntax()+ "DESC",null);
		}

		/// <summary>
		/// This constructor takes no connection, so commands use ActiveConnection.
		/// </summary>
		public _BENEFIT(IDbTransaction transaction)
		:this()
		{
			this.transaction = transaction;
		}

		public _BENEFIT(IDbTransaction transaction,IDbConnection connection)
		:this()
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
		 param[GetParamSyntax()+ "ID"]=0;
		 param[GetParamSyntax()+ "Code"]= "";
		 param[GetParamSyntax()+ "CATEGORY"]= "";
		 param[GetParamSyntax()+ "DESC"]= "";
		}
		#endregion
		
		#region AddNew
		/// <summary>
		/// Prepare the object to Add new record 
		/// </summary>
		public virtual void AddNew()
		{
			if (dataSet.Tables.Count == 0)
			{
				IDbCommand cmdSelect = GetCommand();
				cmdSelect.Connection=GetConnection();
				cmdSelect.CommandType = CommandType.Text;
				cmdSelect.CommandText = SelectSQL;
				cmdSelect.Transaction = GetTransaction();

				dataAdapter = GetAdapter();
				dataAdapter.SelectCommand = cmdSelect;


				dataAdapter.Fill(dataSet);
			}

			currentRow = dataSet.Tables[0].NewRow();
			dataSet.Tables[0].Rows.Add(currentRow);
		}

		#endregion

		#region LoadAll
		/// <summary>
		/// Load all records from the Code table.
		/// </summary>
		public virtual bool LoadAll() 
		{
			bool result = false; 
			string sql;

            sql = "SELECT * FROM [CODE] WHERE CATEGORY='BEF';";

			// A local adapter is used here, so the dataAdapter field keeps whatever it held
			// before.
			IDbDataAdapter adapter = GetAdapter(sql,GetConnectString); 
            adapter.SelectCommand.Transaction = GetTransaction();
            // Like _BATCH.LoadAll, this sets the shared connection explicitly.
            adapter.SelectCommand.Connection = GetConnection();
            adapter.Fill(dataSet); 

			if (dataSet.Tables[0].Rows.Count > 0) 
			{
				currentRow = dataSet.Tables[0].Rows[0];
				result = true;
			} 

			Rewind();

			return result;
		}

		#endregion

		#region LoadByKey Methods

			#region LoadBy ID
			/// <summary>
			/// Loads all records from the table  Code  using ID  as key..  
			/// </summary>
			/// <param name="ID">Matches ID </param>
            public virtual bool LoadByKey(int ID)
			{
				bool result = false;
				var parameters=new Dictionary<string,object>();
	 			parameters.Add(GetParamSyntax()+ "ID", ID );
				IDbCommand dbCmd = CreateParameters(parameters);
				dbCmd.Connection=GetConnection();
				dbCmd.Transaction=GetTransaction();
				dbCmd.CommandType = CommandType.Text;
				// There is no category filter here, so any code with this ID is loaded, not only
				// benefit codes.
				dbCmd.CommandText = "SELECT * FROM CODE WHERE ID = " + GetParamSyntax()+ "ID;";
				dataAdapter = GetAdapter();
				dataAdapter.SelectCommand = dbCmd;
				int before = dataSet.Tables.Count > 0 ? dataSet.Tables[0].Rows.Count : 0;
				dataAdapter.Fill(dataSet);

				if (dataSet.Tables[0].Rows.Count > before)
				{ 
					currentRow = dataSet.Tables[0].Rows[before];
					result = true;
				}
                parameters.Clear();
				return result;

			}

			#endregion

			#region LoadBy Code
			/// <summary>
			/// Loads all records from the table  Code  using Code  as key..  
			/// </summary>
			/// <param name="CODE">Matches Code </param>
            public virtual bool LoadByKey(string CODE)
			{
				bool result = false;
				var parameters=new Dictionary<string,object>();
				parameters.Add(GetParamSyntax()+ "Code", CODE );
				IDbCommand dbCmd = CreateParameters(parameters);
				dbCmd.Connection=GetConnection();
				dbCmd.Transaction=GetTransaction();
				dbCmd.CommandType = CommandType.Text;
				// The same code value can exist under other categories, so the category filter is
				// what limits this to benefit codes.
				dbCmd.CommandText = "SELECT * FROM CODE WHERE Code = " + GetParamSyntax()+ "Code AND CATEGORY = 'BEF';";
				dataAdapter = GetAdapter();
				dataAdapter.SelectCommand = dbCmd;
				int before = dataSet.Tables.Count > 0 ? dataSet.Tables[0].Rows.Count : 0;
				dataAdapter.Fill(dataSet);

				if (dataSet.Tables[0].Rows.Count > before)
				{ 
					currentRow = dataSet.Tables[0].Rows[before];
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
            bool insert = false;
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

                dataAdapter.Update(dataSet);
                InitializeParam();

            }
            catch (Exception e)
            {
                throw new Exception(($"{"Error found with details: \n\t"}{e.Message}"));
            }




        }

		#endregion


		#region DeleteCurrentRow
		/// <summary>
		/// Delete the current record from the table Code
		/// </summary>
		public virtual void DeleteCurrentRow() 
		{
			if (currentRow != null)
			{
				currentRow.Delete();
			}
		}

		#endregion

		#region RowState
		/// <summary>
		/// returns the RowState of the current record in dataset
		/// </summary>
        public System.Data.DataRowState RowState()
        {
            if (dataSet.Tables[0] != null && currentRow != null)
            {
                return currentRow.RowState;
            }
            else
            {
                return System.Data.DataRowState.Detached;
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

			if (dataSet.Tables[0] != null)
			{
				if (dataSet.Tables[0].DefaultView.Count > 0)
				{
					enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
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

            if ((enumerator != null) && (enumerator.MoveNext()))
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

        public System.Data.IDbConnection GetConnection()
        {
            if (connection != null)
                return connection;
            else
                return ActiveConnection;
        }

        public System.Data.IDbTransaction GetTransaction()
        {
            return transaction;
        }

        #region 	Create	 			SqlCommand 		methods
        /// <summary>
        /// Creates an SQLCommand for inserting a new record in the Code table.
        /// </summary>
        protected IDbCommand CreateInsertCommand(Dictionary<string,object> param)
		{
			var result = CreateParameters(param);

 			result.CommandType = CommandType.Text;
 			// ID is left out of the insert, so its value comes from the database. Because CATEGORY
 			// is fixed, any row inserted through this class is a benefit code.
 			result.CommandText = "INSERT INTO Code (Code, CATEGORY, [DESC]) VALUES (" + GetParamSyntax()+ "Code, 'BEF', " + GetParamSyntax()+ "DESC);";
			BindToColumns(result, dataSet.Tables[0], DataRowVersion.Current);

			return (result);
		}

		/// <summary>
		/// Creates an SQLCommand for updating the current  row. 
		/// </summary>
		protected IDbCommand CreateUpdateCommand(Dictionary<string,object> param)
		{
			var result = CreateParameters(ResetDictionaryNulls(param));

			result.CommandType = System.Data.CommandType.Text;
			// Matches on the original code of each modified row, so a code value can be renamed.
			result.CommandText = "UPDATE Code SET Code=" + GetParamSyntax()+ "Code, CATEGORY='BEF', [DESC]=" + GetParamSyntax()+ "DESC WHERE Code=" + GetParamSyntax()+ "OriginalCode AND CATEGORY = 'BEF';";
			BindToColumns(result, dataSet.Tables[0], DataRowVersion.Current);
			AddOriginalParameter(result, "OriginalCode", ColumnNames.Code);
	
			return (result);
		}

		/// <summary>
		/// Create a SqlDataAdapter.DeleteCommand to delete  row in the dataset from the database. 
		/// </summary>
		protected IDbCommand CreateDeleteCommand(Dictionary<string,object> param)
		{
			var result = CreateParameters(ResetDictionaryNulls(param));

 			result.CommandType = System.Data.CommandType.Text;
			// Deletes by the original Code value of the row that was marked deleted.
			result.CommandText = "DELETE FROM Code WHERE Code=" + GetParamSyntax()+ "Code AND CATEGORY='BEF';";
			BindToColumns(result, dataSet.Tables[0], DataRowVersion.Original);
	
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
						// A missing row, a DBNull value or a type mismatch all make this return 0.
						// ID is read-only here because the database assigns it.
						return (int)currentRow[ColumnNames.ID];
					}
					catch {return 0;}
				}
			
			}

			#endregion

			#region Code Property 
			/// <summary>
			/// Properties that gets and sets the column value within the currentRow
			/// </summary>
			public virtual string  Code 
			{
				get 
				{ 
					try{
						return (string)currentRow[ColumnNames.Code];
					}
					catch {return "";}
				}
			
				set 
				{ 
					currentRow[ColumnNames.Code] = value;
					param[GetParamSyntax()+ "Code"]= value;
				}
			}
	
			#endregion

			#region DESC Property 
			/// <summary>
			/// Properties that gets and sets the column value within the currentRow
			/// </summary>
			public virtual string  DESC 
			{
				get 
				{ 
					try{
						// The DESC column is bracketed in the SQL text because DESC is a reserved
						// word, but as a DataRow column name it needs no escaping.
						return (string)currentRow[ColumnNames.DESC];
					}
					catch {return "";}
				}
			
				set 
				{ 
					currentRow[ColumnNames.DESC] = value;
					param[GetParamSyntax()+ "DESC"]= value;
				}
			}
	
			#endregion
	

		#endregion

	}
}
