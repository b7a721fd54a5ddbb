namespace Lorrerex.PayrollCore.DataAccess
{
	/*************************************************************************
	 Database connection. Table CODE, category WRK
	 ************************************************************************/
	public class _WORKCODE : Lorrerex.PayrollCore.Connection.myDBConnect
	{
		public System.Data.IDbTransaction transaction;
		public System.Data.IDbDataAdapter dataAdapter;
		public System.Data.IDbConnection connection;
	#region Column Name

		public class ColumnNames
		{
			public const string CODE = "CODE";
			public const string DESC = "DESC";
			public const string ID = "ID";
		}
	#endregion
		private System.Data.DataRow currentRow = null;
		private System.Collections.IEnumerator enumerator = null;
		/// <summary>
		/// The 1=0 condition returns no rows; AddNew fills with it only to get the table's column
		/// layout, so rows can be added to an empty dataset.
		/// </summary>
		private string SelectSQL = "SELECT * FROM CODE WHERE CATEGORY='WRK' AND 1=0";
	#region Instance Variable
			protected System.Data.DataSet dataSet = new System.Data.DataSet();
	#endregion
		
		public  System.Collections.Generic.Dictionary<string, object> param = new System.Collections.Generic.Dictionary<string, object>();
		/// <summary>
		/// This method is used to initialize the
		/// command parameters.
		/// </summary>
		public _WORKCODE()
		{
			param.Add(GetParamSyntax() + "CODE", null);
			param.Add(GetParamSyntax() + "CATEGORY", null);
			param.Add(GetParamSyntax() + "DESC", null);
			param.Add(GetParamSyntax() + "ID", null);
		}
		/// <summary>
		/// This method is used to initialize the
		/// command parameters and the transaction.
		/// </summary>
		public _WORKCODE(System.Data.IDbTransaction transaction):this()
		{
			this.transaction = transaction;
		}
		public _WORKCODE(System.Data.IDbTransaction transaction, System.Data.IDbConnection connection):this()
		{
			this.transaction = transaction;
			this.connection = connection;
		}
		/// <summary>
		/// This method is used to initialize the
		/// local variable.
		/// </summary>
		public virtual void InitializeParam()
		{
			param[GetParamSyntax() + "CODE"] = "";
			// Save resets the parameters to these defaults after every successful update.
			param[GetParamSyntax() + "ID"] = 0;
			param[GetParamSyntax() + "CATEGORY"] = "";
			param[GetParamSyntax() + "DESC"] = "";
		}
		/// <summary>
		/// This method is used to add data.
		/// </summary>
		public virtual void AddNew()
		{
			// The layout query runs only while the dataset has no table; after LoadAll or
			// LoadByKey the new row is added to the rows already loaded.
			if(dataSet.Tables.Count == 0)
			{
				System.Data.IDbCommand selectCommand = this.GetCommand();
				selectCommand.Connection = GetConnection();
				selectCommand.CommandType = System.Data.CommandType.Text;
				selectCommand.Transaction = GetTransaction();
				selectCommand.CommandText = SelectSQL;
				this.dataAdapter = this.GetAdapter();
				dataAdapter.SelectCommand = selectCommand as System.Data.IDbCommand;
				dataAdapter.Fill(dataSet);
			}
			// The new row becomes current, so the CODE and DESC setters that follow write into it.
			currentRow = dataSet.Tables[0].NewRow();
			dataSet.Tables[0].Rows.Add(currentRow);
		}
		/// <summary>
		/// This method is used to load all rows
		/// from CODE table with category WRK.
		/// </summary>
		public virtual System.Boolean LoadAll()
		{
			System.Boolean isExecuted = false;
			System.Data.IDbDataAdapter LocaldataAdapter = this.GetAdapter("SELECT * FROM CODE WHERE CATEGORY='WRK';", GetConnectString);
			LocaldataAdapter.SelectCommand.Transaction = GetTransaction();
			LocaldataAdapter.SelectCommand.Connection = GetConnection();
			// Fill appends to dataSet, so calling LoadAll after another load without ClearDataSet
			// can hold the same rows twice.
			LocaldataAdapter.Fill(dataSet);
			if(dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				isExecuted = true;
			}
			// Rewind resets currentRow to the first row of the DefaultView and starts the
			// enumerator that MoveNext walks.
			Rewind();
			return isExecuted;
		}
		
		/// <summary>
		/// This method is used to load data which
		/// its key is known.
		/// </summary>
		public virtual System.Boolean LoadByKey(System.String CODE)
		{
			System.Boolean isExecuted = false;
		    System.Collections.Generic.Dictionary<string, object> LocalParam = new System.Collections.Generic.Dictionary<string, object>();
			LocalParam.Add(GetParamSyntax() + "CODE", CODE);
			System.Data.IDbCommand selectCommand = CreateParameters(LocalParam);
			selectCommand.Connection = GetConnection();
			selectCommand.CommandType = System.Data.CommandType.Text;
			// Only parameters go into the SQL text; the CODE value is passed through LocalParam.
			selectCommand.CommandText = "SELECT * FROM CODE WHERE CODE = " + GetParamSyntax() + "CODE AND CATEGORY = 'WRK';";
			selectCommand.Transaction = GetTransaction();
			this.dataAdapter = this.GetAdapter();
			dataAdapter.SelectCommand = selectCommand as System.Data.IDbCommand;
			// Fill appends, so the first row added by this load is the one matching CODE.
			int loadedRows = dataSet.Tables.Count > 0 ? dataSet.Tables[0].Rows.Count : 0;
			dataAdapter.Fill(dataSet);
			if(dataSet.Tables[0].Rows.Count > loadedRows)
			{
				currentRow = dataSet.Tables[0].Rows[loadedRows];
				isExecuted = true;
			}
			LocalParam.Clear();
			return isExecuted;
		}
		
		/// <summary>
		/// This method is used to save the added,
		/// modified and deleted rows.
		/// </summary>
		public virtual void Save()
		{
			System.Boolean isInsert = false;
			System.Boolean isUpdate = false;
			System.Boolean isDelete = false;
			try
			{
				if(dataSet.Tables[0].Rows.Count > 0)
				{
					foreach(System.Data.DataRow row in dataSet.Tables[0].Rows)
					{
						switch(row.RowState)
						{
							case System.Data.DataRowState.Added:
								isInsert = true;
								break;
							case System.Data.DataRowState.Modified:
								isUpdate = true;
								break;
							case System.Data.DataRowState.Deleted:
								isDelete = true;
								break;
						}
					}
				}
				this.dataAdapter = this.GetAdapter();
				if(isInsert)
				{
					// Insert sends only CODE and DESC; CATEGORY is fixed to 'WRK' in the SQL, and
					// ID is not sent, so the insert leaves it to the database.
					dataAdapter.InsertCommand = this.CreateInsertCommand(param);
					BindToColumns(dataAdapter.InsertCommand, dataSet.Tables[0], System.Data.DataRowVersion.Current);
					dataAdapter.InsertCommand.Connection = GetConnection();
					dataAdapter.InsertCommand.Transaction = GetTransaction();
				}
				if(isUpdate)
				{
					dataAdapter.UpdateCommand = this.CreateUpdateCommand(ResetDictionaryNulls(param));
					BindToColumns(dataAdapter.UpdateCommand, dataSet.Tables[0], System.Data.DataRowVersion.Current);
					dataAdapter.UpdateCommand.Connection = GetConnection();
					dataAdapter.UpdateCommand.Transaction = GetTransaction();
				}
				if(isDelete)
				{
					dataAdapter.DeleteCommand = this.CreateDeleteCommand(ResetDictionaryNulls(param));
					BindToColumns(dataAdapter.DeleteCommand, dataSet.Tables[0], System.Data.DataRowVersion.Original);
					dataAdapter.DeleteCommand.Connection = GetConnection();
					dataAdapter.DeleteCommand.Transaction = GetTransaction();
				}
				// Update sends every changed row; each command parameter is bound to its row
				// column, so every row is written with the values held in that row.
				dataAdapter.Update(dataSet);
				// After a successful update the shared parameters go back to their empty defaults,
				// so the next save does not reuse these values.
				this.InitializeParam();
			}
			catch (System.Exception ex)
			{
				// The message of the original exception is kept, but its type and stack trace are
				// lost.
				throw new System.Exception("Error found with details: \n\t" + ex.Message);
			}
		}
		public System.Data.IDbConnection GetConnection()
		{
			// A connection passed to the constructor takes priority over the base class's
			// ActiveConnection.
			if(connection != null)
				return connection;
			else 
				return this.ActiveConnection;
		}
		public System.Data.IDbTransaction GetTransaction()
		{
			return transaction;  
		}

		public virtual void DeleteCurrentRow()
		{
			if(currentRow != null)
			{
				// Delete only marks the row; the database row is removed when Save runs, and a row
				// added but never saved is simply dropped.
				currentRow.Delete();
			}
		}
		/// <summary>
		/// This method is used to check the data state.
		/// </summary>
		public System.Data.DataRowState RowState()
		{
			// Any row that is not current reports Detached; Tables[0] throws when nothing has been
			// loaded or added yet.
			if(dataSet.Tables[0] != null && currentRow != null)
			{
				return currentRow.RowState;
			}
			else
			{
				return System.Data.DataRowState.Detached;
			}
		}
		/// <summary>
		/// This method is used to check the number of rows.
		/// </summary>
		public int RowCount
		{
			get
			{
				int rowCount = 0;
				if(dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
				{
					// The count comes from the DefaultView, so rows marked deleted are not
					// counted.
					rowCount = dataSet.Tables[0].DefaultView.Count;
				}
				return rowCount;
			}
		}
		/// <summary>
		/// This method is used to point to the first row
		/// of the dataview.
		/// </summary>
		public void Rewind()
		{
			currentRow = null;
			enumerator = null;
			if(dataSet.Tables[0] != null)
			{
				if(dataSet.Tables[0].DefaultView.Count > 0)
				{
					this.enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
					// The enumerator is moved onto the first row here, so the first MoveNext call
					// goes to the second row.
					enumerator.MoveNext();
					System.Data.DataRowView rowView = enumerator.Current as System.Data.DataRowView;
					currentRow = rowView.Row as System.Data.DataRow;
				}
			}
		}
	
		/// <summary>
		/// This method is used to point to the next row
		/// of the dataview.
		/// </summary>
		public System.Boolean MoveNext()
		{
			System.Boolean isExecuted = false;
			// MoveNext returns false before Rewind has been called or after the last row, and
			// currentRow is then left unchanged.
			if(enumerator != null && enumerator.MoveNext())
			{
				System.Data.DataRowView rowView = enumerator.Current as System.Data.DataRowView;
				currentRow = rowView.Row as System.Data.DataRow;
				isExecuted = true;
			}
			return isExecuted;
		}
		public System.Boolean ClearDataSet()
		{
			System.Boolean isExecuted = false;
			// Clear removes the rows but keeps the table and its columns, so the result is true
			// whenever a table exists.
			dataSet.Clear();
			if(this.dataSet.Tables.Count > 0 && this.dataSet.Tables[0] != null && this.dataSet.Tables[0].Rows.Count == 0)
				isExecuted = true;
			return isExecuted;
		}
		/// <summary>
		/// This property returns the loaded dataset.
		/// </summary>
		public System.Data.DataSet GetDataSet
		{ 
			set
			{
			}
			get
			{
				return dataSet;
			}
		}
		/// <summary>
		/// This method is used to create the insert command.
		/// </summary>
		protected System.Data.IDbCommand CreateInsertCommand(System.Collections.Generic.Dictionary<string, object> param)
		{
			System.Data.IDbCommand insertcommand = this.CreateParameters(param);
			insertcommand.CommandType = System.Data.CommandType.Text;
			insertcommand.CommandText = "INSERT INTO CODE(CODE, CATEGORY, [DESC]) " +
			" VALUES (" + GetParamSyntax() + "CODE, 'WRK', " + GetParamSyntax() + "DESC);";
			return insertcommand;
		}
		/// <summary>
		/// This method is used to create the update command.
		/// </summary>
		protected System.Data.IDbCommand CreateUpdateCommand(System.Collections.Generic.Dictionary<string, object> param)
		{
			System.Data.IDbCommand updatecommand = this.CreateParameters(param);
			updatecommand.CommandType = System.Data.CommandType.Text;
			// CODE appears in both SET and WHERE with the same parameter, so an update can change
			// DESC but cannot move a row to a new CODE value.
			updatecommand.CommandText = "UPDATE CODE SET CODE=" + GetParamSyntax() + "CODE, CATEGORY='WRK', [DESC]=" + GetParamSyntax() + "DESC WHERE CODE=" + GetParamSyntax() + "CODE AND CATEGORY='WRK';";
			return updatecommand;
		}
		/// <summary>
		/// This method is used to create the delete command.
		/// </summary>
		protected System.Data.IDbCommand CreateDeleteCommand(System.Collections.Generic.Dictionary<string, object> param)
		{
			System.Data.IDbCommand deletecommand = this.CreateParameters(param);
			deletecommand.CommandType = System.Data.CommandType.Text;
			deletecommand.CommandText = "DELETE FROM CODE WHERE CODE=" + GetParamSyntax() + "CODE AND  CATEGORY='WRK';";
			return deletecommand;
		}
		/// <summary>
		/// Column values of the current row.
		/// </summary>
		#region Special Member
		public virtual System.Int32 ID
		{
			get
			{
				try
				{
					// A missing row, a DBNull value or a non-Int32 value falls into the catch and
					// reads as 0.
					return (System.Int32) currentRow["ID"];
				}
				catch
				{
					return 0;
				}
			}
		}
		public virtual System.String CODE
		{
			get
			{
				try
				{
					// A missing row or DBNull value reads as an empty string.
					return (System.String) currentRow["CODE"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				// The setter writes both to the row and to the shared param used by Save; it
				// throws when there is no current row.
				currentRow["CODE"] = value;
				param[GetParamSyntax() + "CODE"] = value;
			}
		}

		public virtual System.String DESC
		{
			get
			{
				try
				{
					return (System.String) currentRow["DESC"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				// The setter writes both to the row and to the shared param used by Save.
				currentRow["DESC"] = value;
				param[GetParamSyntax() + "DESC"] = value;
			}
		}
		#endregion
	}
}
namespace Lorrerex.PayrollCore.DataAccess
{
	/*************************************************************************
	 Database connection. Table YRCODE
	 ************************************************************************/
	public class _YRCODE : Lorrerex.PayrollCore.Connection.myDBConnect
	{
		private System.Data.IDbTransaction transaction;
		private System.Data.IDbDataAdapter dataAdapter;
		private System.Data.IDbConnection connection;
	#region Column Name

		public class ColumnNames
		{
			public const string YRCODE = "YRCODE";
			public const string CODE = "CODE";
			public const string DESCR = "DESCR";
			public const string VALUE = "VALUE";
		}
	#endregion
		/// <summary>
		/// The 1=0 condition returns no rows; AddNew fills with it only to get the YRCODE column
		/// layout before the first row is added.
		/// </summary>
		private string SelectSQL = "SELECT * FROM YRCODE WHERE 1=0";
		private System.Data.DataRow currentRow = null;
		private System.Collections.IEnumerator enumerator = null;
	#region Instance Variable
			protected System.Data.DataSet dataSet = new System.Data.DataSet();
	#endregion
		
		public  System.Collections.Generic.Dictionary<string, object> param = new System.Collections.Generic.Dictionary<string, object>();
		/// <summary>
		/// This method is used to initialize the
		/// command parameters.
		/// </summary>
		public _YRCODE()
		{
			param.Add(GetParamSyntax() + "YRCODE", null);
			param.Add(GetParamSyntax() + "CODE", null);
			param.Add(GetParamSyntax() + "DESCR", null);
			param.Add(GetParamSyntax() + "VALUE", null);
		}
		/// <summary>
		/// This method is used to initialize the
		/// command parameters and the transaction.
		/// </summary>
		public _YRCODE(System.Data.IDbTransaction transaction):this()
		{
			this.transaction = transaction;
		}
		public _YRCODE(System.Data.IDbTransaction transaction, System.Data.IDbConnection connection):this()
		{
			this.transaction = transaction;
			this.connection = connection;
		}
		/// <summary>
		/// This method is used to initialize the
		/// local variable.
		/// </summary>
		public virtual void InitializeParam()
		{
			param[GetParamSyntax() + "YRCODE"] = "";
			param[GetParamSyntax() + "CODE"] = "";
			param[GetParamSyntax() + "DESCR"] = "";
			// Save resets the parameters to these defaults after every successful update.
			param[GetParamSyntax() + "VALUE"] = 0;
		}
		/// <summary>
		/// This method is used to add data.
		/// </summary>
		public virtual void AddNew()
		{
			// The layout query runs only while the dataset has no table; after a load the new row
			// joins the rows already loaded.
			if(dataSet.Tables.Count == 0)
			{
				System.Data.IDbCommand selectCommand = this.GetCommand();
				selectCommand.Connection = GetConnection();
				selectCommand.CommandType = System.Data.CommandType.Text;
				selectCommand.Transaction = GetTransaction();
				selectCommand.CommandText = SelectSQL;
				this.dataAdapter = this.GetAdapter();
				dataAdapter.SelectCommand = selectCommand;
				dataAdapter.Fill(dataSet);
			}
			// The new row becomes current, so the property setters that follow write into it.
			currentRow = dataSet.Tables[0].NewRow();
			dataSet.Tables[0].Rows.Add(currentRow);
		}
		/// <summary>
		/// This method is used to load all rows
		/// from YRCODE table.
		/// </summary>
		public virtual System.Boolean LoadAll()
		{
			System.Boolean isExecuted = false;
			dataAdapter = this.GetAdapter("SELECT * FROM YRCODE;", GetConnectString);
			dataAdapter.SelectCommand.Transaction = GetTransaction();
			dataAdapter.SelectCommand.Connection = GetConnection();
			// Fill appends to dataSet, so a second load without ClearDataSet can hold the same
			// rows twice.
			dataAdapter.Fill(dataSet);
			if(dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				isExecuted = true;
			}
			Rewind();
			return isExecuted;
		}
		
		/// <summary>
		/// This method is used to load data which
		/// its key is known.
		/// </summary>
		public virtual System.Boolean LoadByKey(System.String YRCODE, System.String CODE)
		{
			System.Boolean isExecuted = false;
		    System.Collections.Generic.Dictionary<string, object> LocalParam = new System.Collections.Generic.Dictionary<string, object>();
			LocalParam.Add(GetParamSyntax() + "YRCODE", YRCODE);
			LocalParam.Add(GetParamSyntax() + "CODE", CODE);
		System.Data.IDbCommand selectCommand = this.CreateParameters(LocalParam);
			selectCommand.Connection = GetConnection();
			selectCommand.CommandType = System.Data.CommandType.Text;
			selectCommand.CommandText = "SELECT * FROM YRCODE WHERE YRCODE = " + GetParamSyntax() + "YRCODE AND CODE = " + GetParamSyntax() + "CODE;";
			selectCommand.Transaction = GetTransaction();
			dataAdapter = this.GetAdapter();
			dataAdapter.SelectCommand = selectCommand;
			// Fill appends, so the first row added by this load is the one matching YRCODE and CODE.
			int loadedRows = dataSet.Tables.Count > 0 ? dataSet.Tables[0].Rows.Count : 0;
			dataAdapter.Fill(dataSet);
			if(dataSet.Tables[0].Rows.Count > loadedRows)
			{
				currentRow = dataSet.Tables[0].Rows[loadedRows];
				isExecuted = true;
			}
			LocalParam.Clear();
			return isExecuted;
		}
		
		/// <summary>
		/// This method is used to save the added,
		/// modified and deleted rows.
		/// </summary>
		public virtual void Save()
		{
			System.Boolean isInsert = false;
			System.Boolean isUpdate = false;
			System.Boolean isDelete = false;
			try
			{
				if(dataSet.Tables[0].Rows.Count > 0)
				{
					foreach(System.Data.DataRow row in dataSet.Tables[0].Rows)
					{
						switch(row.RowState)
						{
							case System.Data.DataRowState.Added:
								isInsert = true;
								break;
							case System.Data.DataRowState.Modified:
								isUpdate = true;
								break;
							case System.Data.DataRowState.Deleted:
								isDelete = true;
								break;
						}
					}
				}
				dataAdapter = this.GetAdapter();
				if(isInsert)
				{
					// Commands are built only for the row states found in the table, so Update
					// never needs a command for a state with no rows.
					dataAdapter.InsertCommand = this.CreateInsertCommand(param);
					BindToColumns(dataAdapter.InsertCommand, dataSet.Tables[0], System.Data.DataRowVersion.Current);
					dataAdapter.InsertCommand.Connection = GetConnection();
					dataAdapter.InsertCommand.Transaction = GetTransaction();
				}
				if(isUpdate)
				{
					dataAdapter.UpdateCommand = this.CreateUpdateCommand(ResetDictionaryNulls(param));
					BindToColumns(dataAdapter.UpdateCommand, dataSet.Tables[0], System.Data.DataRowVersion.Current);
					dataAdapter.UpdateCommand.Connection = GetConnection();
					dataAdapter.UpdateCommand.Transaction = GetTransaction();
				}
				if(isDelete)
				{
					dataAdapter.DeleteCommand = this.CreateDeleteCommand(ResetDictionaryNulls(param));
					BindToColumns(dataAdapter.DeleteCommand, dataSet.Tables[0], System.Data.DataRowVersion.Original);
					dataAdapter.DeleteCommand.Connection = GetConnection();
					dataAdapter.DeleteCommand.Transaction = GetTransaction();
				}
				// Each command parameter is bound to its row column, so every row is sent with
				// the values held in that row.
				dataAdapter.Update(dataSet);
				// After a successful update the shared parameters go back to their empty defaults,
				// so the next save does not reuse these values.
				this.InitializeParam();
			}
			catch (System.Exception ex)
			{
				// The message of the original exception is kept, but its type and stack trace are
				// lost.
				throw new System.Exception("Error found with details: \n\t" + ex.Message);
			}
		}
		public System.Data.IDbConnection GetConnection()
		{
			if(connection != null)
				return connection;
			else 
				return this.ActiveConnection;
		}
		public System.Data.IDbTransaction GetTransaction()
		{
			return transaction;  
		}

		public virtual void DeleteCurrentRow()
		{
			if(currentRow != null)
			{
				currentRow.Delete();
			}
		}
		/// <summary>
		/// This method is used to check the data state.
		/// </summary>
		public System.Data.DataRowState RowState()
		{
			if(dataSet.Tables[0] != null && currentRow != null)
			{
				return currentRow.RowState;
			}
			else
			{
				return System.Data.DataRowState.Detached;
			}
		}
		/// <summary>
		/// This method is used to check the number of rows.
		/// </summary>
		public int RowCount
		{
			get
			{
				int rowCount = 0;
				if(dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
				{
					rowCount = dataSet.Tables[0].DefaultView.Count;
				}
				return rowCount;
			}
		}
		/// <summary>
		/// This method is used to point to the first row
		/// of the dataview.
		/// </summary>
		public void Rewind()
		{
			currentRow = null;
			enumerator = null;
			if(dataSet.Tables[0] != null)
			{
				if(dataSet.Tables[0].DefaultView.Count > 0)
				{
					this.enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
					enumerator.MoveNext();
					System.Data.DataRowView rowView = enumerator.Current as System.Data.DataRowView;
					currentRow = rowView.Row as System.Data.DataRow;
				}
			}
		}
	
		/// <summary>
		/// This method is used to point to the next row
		/// of the dataview.
		/// </summary>
		public System.Boolean MoveNext()
		{
			System.Boolean isExecuted = false;
			if(enumerator != null && enumerator.MoveNext())
			{
				System.Data.DataRowView rowView = enumerator.Current as System.Data.DataRowView;
				currentRow = rowView.Row as System.Data.DataRow;
				isExecuted = true;
			}
			return isExecuted;
		}
		public System.Boolean ClearDataSet()
		{
			System.Boolean isExecuted = false;
			dataSet.Clear();
			if(this.dataSet.Tables.Count > 0 && this.dataSet.Tables[0] != null && this.dataSet.Tables[0].Rows.Count == 0)
				isExecuted = true;
			return isExecuted;
		}
		/// <summary>
		/// This property returns the loaded dataset.
		/// </summary>
		public System.Data.DataSet GetDataSet
		{ 
			get
			{
				return dataSet;
			}
		}
		/// <summary>
		/// This method is used to create the insert command.
		/// </summary>
		protected System.Data.IDbCommand CreateInsertCommand(System.Collections.Generic.Dictionary<string, object> param)
		{
			System.Data.IDbCommand insertcommand = this.CreateParameters(param);
			insertcommand.CommandType = System.Data.CommandType.Text;
			insertcommand.CommandText = "INSERT INTO YRCODE(YRCODE, CODE, DESCR, VALUE) " +
			" VALUES (" + GetParamSyntax() + "YRCODE, " + GetParamSyntax() + "CODE, " + GetParamSyntax() + "DESCR, " + GetParamSyntax() + "VALUE);";
			return insertcommand;
		}
		/// <summary>
		/// This method is used to create the update command.
		/// </summary>
		protected System.Data.IDbCommand CreateUpdateCommand(System.Collections.Generic.Dictionary<string, object> param)
		{
			System.Data.IDbCommand updatecommand = this.CreateParameters(param);
			updatecommand.CommandType = System.Data.CommandType.Text;
			// YRCODE and CODE appear in both SET and WHERE with the same parameters, so an update
			// can change DESCR and VALUE but not the key of the row.
			updatecommand.CommandText = "UPDATE YRCODE SET YRCODE=" + GetParamSyntax() + "YRCODE, CODE=" + GetParamSyntax() + "CODE, DESCR=" + GetParamSyntax() + "DESCR, VALUE=" + GetParamSyntax() + "VALUE" +
			" WHERE YRCODE=" + GetParamSyntax() + "YRCODE AND CODE=" + GetParamSyntax() + "CODE;" ;
			return updatecommand;
		}
		/// <summary>
		/// This method is used to create the delete command.
		/// </summary>
		protected System.Data.IDbCommand CreateDeleteCommand(System.Collections.Generic.Dictionary<string, object> param)
		{
			System.Data.IDbCommand deletecommand = this.CreateParameters(param);
			deletecommand.CommandType = System.Data.CommandType.Text;
			deletecommand.CommandText = "DELETE FROM YRCODE WHERE YRCODE=" + GetParamSyntax() + "YRCODE AND  CODE=" + GetParamSyntax() + "CODE;";
			return deletecommand;
		}
		/// <summary>
		/// Column values of the current row.
		/// </summary>
		#region Special Member
		public virtual System.String YRCODE
		{
			get
			{
				try
				{
					return (System.String) currentRow["YRCODE"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["YRCODE"] = value;
				param[GetParamSyntax() + "YRCODE"] = value;
			}
		}
		public virtual System.String CODE
		{
			get
			{
				try
				{
					return (System.String) currentRow["CODE"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["CODE"] = value;
				param[GetParamSyntax() + "CODE"] = value;
			}
		}
		public virtual System.String DESCR
		{
			get
			{
				try
				{
					return (System.String) currentRow["DESCR"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["DESCR"] = value;
				param[GetParamSyntax() + "DESCR"] = value;
			}
		}
		public virtual System.Double VALUE
		{
			get
			{
				try
				{
					// A DBNull value or a column type other than Double reads as 0.
					return (System.Double) currentRow["VALUE"];
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				// The setter writes both to the row and to the shared param used by Save; it
				// throws when there is no current row.
				currentRow["VALUE"] = value;
				param[GetParamSyntax() + "VALUE"] = value;
			}
		}
		#endregion
	}
}
