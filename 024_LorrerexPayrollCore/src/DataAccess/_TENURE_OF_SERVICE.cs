using Lorrerex.PayrollCore.Connection;

using System;
using System.Collections.Generic;
using System.Data;
using System.Collections;


namespace Lorrerex.PayrollCore.DataAccess
{
	/// <summary>
	/// Data-access record for tenure-of-service codes, kept as CODE rows whose CATEGORY is 'TEN';
	/// rows load into an internal dataset and Save writes the pending changes back.
	/// </summary>
	public class _TENURE_OF_SERVICE : myDBConnect
	{
		public IDbTransaction transaction;
		public IDbDataAdapter dataAdapter;
		public IDbConnection connection;
		/// <summary>
		/// The "1=0" condition returns no rows, so filling with it builds the table schema only;
		/// AddNew relies on this to create an empty table with the right columns.
		/// </summary>
		private string SelectSQL = "SELECT * FROM CODE WHERE CATEGORY='TEN' AND 1=0";
  
		/// <summary>
		///	internal dataset
		/// </summary>
		protected DataSet dataSet = new DataSet();
		
		/// <summary>
		/// sql command parameter object to be used in sql command statement each column of table
		/// </summary>
		public Dictionary<string, object> param = new Dictionary<string, object>();
		
		/// <summary>
		/// current DataRow object
		/// </summary>
		private DataRow currentRow = null;

		/// <summary>
		/// Enumerator object to iterate rows
		/// </summary>
		private IEnumerator enumerator = null;
  
		/// <summary>
		///	default constructor
		/// </summary>
		public _TENURE_OF_SERVICE()
		{
			//initialize SQL parameters
			param.Add(GetParamSyntax() + "CODE", null);
			// Keys are built with GetParamSyntax so they match the placeholders inside the SQL
			// text; CATEGORY and ID are registered here but are never set by a property.
			param.Add(GetParamSyntax() + "CATEGORY", null);
			param.Add(GetParamSyntax() + "DESC", null);
			param.Add(GetParamSyntax() + "ID", null);

		}
		
		
		public _TENURE_OF_SERVICE(IDbTransaction transaction) : this()
		{
			this.transaction = transaction;
		}
		
		public _TENURE_OF_SERVICE(IDbTransaction transaction, IDbConnection connection) : this()
		{
			this.transaction = transaction;
			this.connection = connection;
		}
		
		
		/// <summary>
		///	This function will assign default values to SQL command parameters ( empty and zero based );
		///	Usefull to reset default value when needed
		/// </summary>
		public virtual void InitializeParam()
		{
			param[GetParamSyntax() + "CODE"] = "";
			param[GetParamSyntax() + "ID"] = 0;
			param[GetParamSyntax() + "CATEGORY"] = "";
			param[GetParamSyntax() + "DESC"] = "";
		}

		/// <summary>
		/// Add a new row in the datatable
		/// </summary>
		public virtual void AddNew()
		{
			// The schema is fetched only when no table exists yet; after any load, the new row
			// goes into the table that is already filled.
			if(dataSet.Tables.Count == 0){
				IDbCommand cmd = GetCommand();
				cmd.Connection = GetConnection();
				cmd.CommandType = CommandType.Text;
				cmd.Transaction = GetTransaction();
				cmd.CommandText = SelectSQL;
				dataAdapter = GetAdapter();
				dataAdapter.SelectCommand = cmd;
				dataAdapter.Fill(dataSet);
			}
			// The row is added in the Added state, so the next Save issues an INSERT for it.
			currentRow = dataSet.Tables[0].NewRow();
			dataSet.Tables[0].Rows.Add(currentRow);
		}
		
		/// <summary>
		/// Resync dataset with the datasource
		/// </summary>
		public virtual bool LoadAll()
		{
			bool result = false;
			// The category filter keeps other code categories out of the dataset.
			IDbDataAdapter adapter = GetAdapter("SELECT * FROM CODE WHERE CATEGORY='TEN';", GetConnectString);
			adapter.SelectCommand.Transaction = GetTransaction();
			adapter.SelectCommand.Connection = GetConnection();
			adapter.Fill(dataSet);
			// Fill appends to existing rows, so a count above zero can come from an earlier load
			// rather than from this query.
			if(dataSet.Tables[0].Rows.Count > 0){
				currentRow = dataSet.Tables[0].Rows[0];
				result = true;
			}
			// Rewind moves the cursor to the first row of the default view, which replaces the row
			// chosen just above.
			Rewind();
			return result;
		}
		
		
		/// <summary>
		/// Resync dataset with the datasource
		/// </summary>
		public virtual bool LoadByKey(string CODE)
		{
			bool result = false;
			int before = dataSet.Tables.Count > 0 ? dataSet.Tables[0].Rows.Count : 0;
			// This local dictionary hides the field of the same name, so the shared parameter set
			// used by Save is left untouched.
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "CODE", CODE);
			IDbCommand cmd = CreateParameters(param);
			
			cmd.Connection = GetConnection();
			cmd.Transaction = GetTransaction();
			cmd.CommandType = CommandType.Text;
			// CODE alone is not enough as a key; CATEGORY must match too, since CODE holds codes
			// of several categories.
			cmd.CommandText = "SELECT * FROM CODE WHERE CODE = " + GetParamSyntax() + "CODE AND CATEGORY = 'TEN';";
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;
			dataAdapter.Fill(dataSet);
			
			// Rows from earlier loads stay in the dataset, so the first row added by this fill is
			// taken as the match.
			if(dataSet.Tables[0].Rows.Count > before){
				currentRow = dataSet.Tables[0].Rows[before];
				result = true;
			}
			
			param.Clear();
			return result;
		}
		
		/// <summary>
		/// Update database with current changes made on the dataset
		/// </summary>
		public virtual void Save()
		{
			bool added = false;
			bool modified = false;
			bool deleted = false;
						
			try
			{
				// Only the row states are scanned here; the commands bind their parameters to the
				// row columns, so every pending row is written with its own values.
				if (dataSet.Tables[0].Rows.Count > 0)
				{
					foreach (DataRow DR in dataSet.Tables[0].Rows)
					{
						switch (DR.RowState)
						{
							case DataRowState.Added:
								added = true;
								break;
							case DataRowState.Modified:
								modified = true;
								break;
							case DataRowState.Deleted:
								deleted = true;
								break;
						}
					}
				}
				
				// A new adapter is used on each save, so only commands for the row states present
				// are attached; Update throws if a row needs a command that was not set.
				dataAdapter = GetAdapter();
				if (added)
				{
					dataAdapter.InsertCommand = CreateInsertCommand(param);
					dataAdapter.InsertCommand.Connection = GetConnection();
					dataAdapter.InsertCommand.Transaction = GetTransaction();
				}
				if (modified)
				{   
					dataAdapter.UpdateCommand = CreateUpdateCommand(ResetDictionaryNulls(param));
					dataAdapter.UpdateCommand.Connection = GetConnection();
					dataAdapter.UpdateCommand.Transaction = GetTransaction();
				}
				if (deleted)
				{
					dataAdapter.DeleteCommand = CreateDeleteCommand(ResetDictionaryNulls(param));
					dataAdapter.DeleteCommand.Connection = GetConnection();
					dataAdapter.DeleteCommand.Transaction = GetTransaction();
				}

				dataAdapter.Update(dataSet);
				// Parameters are reset only after a successful Update, so a failed save keeps the
				// values for a retry.
				InitializeParam();
			}
			catch (Exception E)
			{
				// Only the message is kept; the original exception type and stack trace are lost.
				throw new Exception("Error found with details: \n\t" + E.Message);
			}
		}
		
        public IDbConnection GetConnection()
        {
            // A connection passed to the constructor takes priority over the shared active
            // connection.
            if(connection != null) return connection;
            return ActiveConnection;
        }

        public IDbTransaction GetTransaction()
        {
            return transaction;
        }

		/// <summary>
		/// Public command to delete current row in datatable
		/// </summary>
		public virtual void DeleteCurrentRow()
		{
			if (currentRow != null)
			{
				// A row in the Added state is removed outright; a loaded row is marked Deleted and
				// removed from the database on the next Save.
				currentRow.Delete();
			}
		}
		
		/// <summary>
		/// Check wether a row is present in the datatable or not
		/// </summary>
		public DataRowState RowState()
		{
			// Indexing Tables[0] throws when nothing has been loaded, so the null test never
			// returns the Detached result in that case.
			if(dataSet.Tables[0] != null && currentRow != null)
			{
				return currentRow.RowState;
			}
			else
			{
				return DataRowState.Detached;
			}
		}
		
		/// <summary>
		/// check rowcount in the datatable
		/// </summary>
		public int RowCount
		{
			get 
			{
				int found = 0;
				if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
				{
					// DefaultView leaves out rows marked Deleted, so this count can be lower than
					// Rows.Count.
					found = dataSet.Tables[0].DefaultView.Count;
				}
				return found;
			}
		}
		
		/// <summary>
		/// Set current row to default ( top of current list )
		/// </summary>
		public void Rewind()
		{
			currentRow = null;
			enumerator = null;
			// Tables[0] throws rather than returning null when the dataset has no table, so Rewind
			// needs a prior load or AddNew.
			if (dataSet.Tables[0] != null)
			{
				if (dataSet.Tables[0].DefaultView.Count > 0)
				{
					enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
					enumerator.MoveNext();
					DataRowView R = enumerator.Current as DataRowView;
					currentRow = R.Row;
				}
			}
		}
		
		/// <summary>
		/// Move current row cursor to the next record ( all records in datatable )
		/// </summary>
		public bool MoveNext()
		{
			bool result = false;
			// Returns false once the view is used up or when Rewind found no rows; the current row
			// then stays on the last one.
			if(enumerator != null && enumerator.MoveNext()){
				DataRowView R = enumerator.Current as DataRowView;
				currentRow = R.Row;
				result = true;
			}
			return result;
		}
		
		/// <summary>
		/// Reset dataset to empty all data
		/// </summary>
		public bool ClearDataSet()
		{
			bool result = false;
			// Clear removes rows but keeps the table and its schema, so AddNew does not query
			// again afterwards.
			dataSet.Clear();
			if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
				result = true;
			return result;
		}
		
		/// <summary>
		/// Property to get dataset
		/// </summary>
		public DataSet GetDataSet
		{
			get{ return dataSet; }
			// Assignments are ignored; the dataset instance cannot be replaced.
			set{ }
		}
		
		protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
		{
			IDbCommand insert_command = CreateParameters(param);
			insert_command.CommandType = CommandType.Text;
  			// CATEGORY is fixed to 'TEN' and ID is left to the database default.
  			insert_command.CommandText = "INSERT INTO CODE(CODE, CATEGORY, [DESC]) VALUES (" + GetParamSyntax() + "CODE, 'TEN', " + GetParamSyntax() + "DESC);";
			BindToColumns(insert_command, dataSet.Tables[0], DataRowVersion.Current);
			return insert_command;
		}
		
		protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
		{
			IDbCommand update_command = CreateParameters(param);
			update_command.CommandType = CommandType.Text;
  			// SET uses the current CODE and WHERE uses the original CODE of the row, so the key
  			// itself can be changed through this statement.
  			update_command.CommandText = "UPDATE CODE SET CODE=" + GetParamSyntax() + "CODE, CATEGORY='TEN', [DESC]=" + GetParamSyntax() + "DESC WHERE CODE=" + GetParamSyntax() + "ORIGINAL_CODE AND CATEGORY='TEN';";
			BindToColumns(update_command, dataSet.Tables[0], DataRowVersion.Current);
			AddOriginalParameter(update_command, "ORIGINAL_CODE", "CODE");
			return update_command;
		}
		
		protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
		{
			IDbCommand delete_command = CreateParameters(param);
			delete_command.CommandType = CommandType.Text;
  			delete_command.CommandText = "DELETE FROM CODE WHERE CODE=" + GetParamSyntax() + "CODE AND  CATEGORY='TEN';";
			BindToColumns(delete_command, dataSet.Tables[0], DataRowVersion.Original);
			return delete_command;
		}

                /// <summary>
		/// ID INT NOT NULL DEFAULT nextval( 'CODE_SEQ' )
		/// </summary>
		public virtual int ID
		{
			get {
				try
				{
					// Any failure, including no current row or a DBNull value, yields 0.
					return (int) currentRow["ID"];
				}
				catch
				{
					return 0;
				}
			}
		}

		/// <summary>
		/// CODE VARCHAR(6) NOT NULL
		/// </summary>
		public virtual string CODE
		{
			get {
				try
				{
					return (string) currentRow["CODE"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				// Throws when there is no current row; call AddNew or a load first.
				currentRow["CODE"] = value;
				// The value is also copied into the shared parameters.
				param[GetParamSyntax() + "CODE"] = value;
			}
		}

		/// <summary>
		/// DESC VARCHAR(150) NOT NULL
		/// </summary>
		public virtual string DESC
		{
			get {
				try
				{
					return (string) currentRow["DESC"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["DESC"] = value;
				param[GetParamSyntax() + "DESC"] = value;
			}
		}


		public class ColumnNames
		{
			public const string CODE = "CODE";
			
			public const string DESC = "DESC";
			
			public const string ID = "ID";
			
		}
		
	}
}
