using System;
using System.Data;
using System.Collections.Generic;
using System.Collections;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
	/// <summary>
	/// This class holds per-company overtime caps. Besides loading and cursor movement it supports
	/// adding, deleting and saving rows through the shared param dictionary.
	/// </summary>
	public class _CUSTOM_COMPANY_OT_CAPPING : myDBConnect
	{
		public IDbDataAdapter dataAdapter;
		public IDbTransaction transaction;
		public IDbConnection connection;
		private string SelectSQL = "SELECT * FROM CUSTOM_COMPANY_OT_CAPPING WHERE 1=0";

		///<summary>
		/// Helper classto minimize hardcode code line
		///</summary>
		public class ColumnNames
		{
			public const string COMPANY_CODE = "COMPANY_CODE";
			public const string VALUE = "VALUE";
			public const string CREATED_BY = "CREATED_BY";
			public const string CREATED_DATE = "CREATED_DATE";
			public const string CHANGED_BY = "CHANGED_BY";
			public const string CHANGED_DATE = "CHANGED_DATE";
		}

		private DataRow currentRow = null;
		private IEnumerator enumerator = null;
		protected DataSet dataSet = new DataSet();

		///<summary>
		/// Dictionary to hold dynamic sql parameters
		///</summary>
		public Dictionary<string, object> param = new Dictionary<string, object>();

		public _CUSTOM_COMPANY_OT_CAPPING()
		{
			param.Add(GetParamSyntax() + "COMPANY_CODE", null);
			param.Add(GetParamSyntax() + "VALUE", null);
			param.Add(GetParamSyntax() + "CREATED_BY", null);
			param.Add(GetParamSyntax() + "CREATED_DATE", null);
			param.Add(GetParamSyntax() + "CHANGED_BY", null);
			param.Add(GetParamSyntax() + "CHANGED_DATE", null);
		}

		public _CUSTOM_COMPANY_OT_CAPPING(IDbTransaction transaction) : this()
		{
			this.transaction = transaction;
		}

		///<summary>
		/// IDbTransaction is an interface,  you can pass SqlTransaction or OleDbTransaction (you can mix and match in trnsaction and sqlclientdataprovider or oledbdata provider)
		///</summary>
		public _CUSTOM_COMPANY_OT_CAPPING(IDbConnection connection, IDbTransaction transaction) : this()
		{
			this.transaction = transaction;
			this.connection = connection;
		}

		///<summary>
		/// Initialize dynamic query parameter to blank
		///</summary>
		public virtual void InitializeParam()
		{
			param[GetParamSyntax() + "COMPANY_CODE"] = "";
			param[GetParamSyntax() + "VALUE"] = "";
			param[GetParamSyntax() + "CREATED_BY"] = "";
			param[GetParamSyntax() + "CREATED_DATE"] = "";
			param[GetParamSyntax() + "CHANGED_BY"] = "";
			param[GetParamSyntax() + "CHANGED_DATE"] = "";
		}

		///<summary>
		/// Create New Row in DataSet in Memory for insertion later
		///</summary>
		public virtual void AddNew() 
		{
        // The empty-result query runs only once, giving table 0 its schema. Rows already present
        // are kept.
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
		// The new row becomes current and is in Added state, so the next Save treats it as an
		// insert.
		currentRow = dataSet.Tables[0].NewRow();
		dataSet.Tables[0].Rows.Add(currentRow);
		}

		///<summary>
		/// Load All Rows in the database, you can call ClearDataSet to clear the data or call AddNew to insert new row (it will clear in auto)
		///</summary>
		public virtual bool LoadAll()
		{
			bool HasRecord = false;
			// Fill appends, so calling LoadAll after another load holds rows from both.
			dataAdapter = GetAdapter("SELECT * FROM CUSTOM_COMPANY_OT_CAPPING;", GetConnectString);
			dataAdapter.SelectCommand.Transaction = GetTransaction(); 
			dataAdapter.SelectCommand.Connection = GetConnection(); 
			dataAdapter.Fill(dataSet);
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				HasRecord = true;
			}
			// Rewind replaces the row chosen above and restarts the enumerator at the first
			// visible row.
			Rewind();
			return HasRecord;
		}

		///<summary>
		/// Load By Primary Key(s)
		///</summary>
		public virtual bool LoadByKey(string companyCode)
		{
			bool HasRecord = false;
			// The local dictionary hides the param field, so Save's parameters are not affected by
			// this lookup.
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "COMPANY_CODE", companyCode);
			IDbCommand cmd = CreateParameters(param);
			cmd.Connection = GetConnection();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "SELECT * FROM CUSTOM_COMPANY_OT_CAPPING WHERE COMPANY_CODE = " + GetParamSyntax() + "COMPANY_CODE;"; 
			cmd.Transaction = GetTransaction();
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;
			dataAdapter.Fill(dataSet);
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				HasRecord = true;
			}
			param.Clear();
			return HasRecord;
		}

		///<summary>
		/// Save all changes and Commit
		///</summary>
		public virtual void Save()
		{
			// These flags decide which adapter commands are built, so only the commands for row
			// states that actually occur are set.
			bool insertStatementExists = false;
			bool updateStatementExists = false;
			bool deleteStatementExists = false;
			try 
			{
				/** check if need to add insert,update or delete statement **/
				if(dataSet.Tables[0].Rows.Count > 0)
				{
					// Rows marked deleted stay in the Rows collection until the update is
					// accepted, so they are counted here.
					foreach(DataRow r in dataSet.Tables[0].Rows)
					{
						switch (r.RowState)
						{
							case DataRowState.Added:
								insertStatementExists = true;
								break;
							case DataRowState.Modified:
								updateStatementExists = true;
								break;
							case DataRowState.Deleted:
								deleteStatementExists = true;
								break;
						}
					}
				}

				/** prepare data adapter **/
				dataAdapter = GetAdapter();

				/** define insert command when needed **/
				if(insertStatementExists)
				{
					// All three commands take their parameters from the param field, which holds
					// the values last written through the property setters.
					dataAdapter.InsertCommand = CreateInsertCommand(param);
					dataAdapter.InsertCommand.Connection = GetConnection();
					dataAdapter.InsertCommand.Transaction = GetTransaction();
				}

				/** define update command when needed **/
				if (updateStatementExists)
				{
					dataAdapter.UpdateCommand = CreateUpdateCommand(param);
					dataAdapter.UpdateCommand.Connection = GetConnection();
					dataAdapter.UpdateCommand.Transaction = GetTransaction();
				}

				/** define delete command when needed **/
				if (deleteStatementExists) 
				{
					dataAdapter.DeleteCommand = CreateDeleteCommand(param);
					dataAdapter.DeleteCommand.Connection = GetConnection();
					dataAdapter.DeleteCommand.Transaction = GetTransaction();
				}

				// Update sends each changed row and then accepts its changes. Saved rows return to
				// Unchanged, and deleted ones leave the table.
				dataAdapter.Update(dataSet);
				// Parameters are blanked only after a successful update. If Update throws, they
				// keep their values.
				InitializeParam();

			}
			catch(Exception ex)
			{
				// Callers receive a plain Exception whose message is the table name prefixed to
				// the inner message.
				throw new Exception("Error found with details: \n (CUSTOM_COMPANY_OT_CAPPING) " + ex.Message);
			}
		}

		///<summary>
		/// Mark current row a deleted
		///</summary>
		public virtual void DeleteCurrentRow()
		{
			if (currentRow != null)
			{
				// Delete on a row in Added state removes it at once. A loaded row is only marked
				// Deleted until Save runs.
				currentRow.Delete();
			}
		}

		///<summary>
		/// get and return row state value
		///</summary>
		public DataRowState RowState()
		{
			// Table 0 is indexed before the null check, so this throws when no table exists yet.
			if(dataSet.Tables[0] != null && currentRow != null)
			{
				return currentRow.RowState;
			}
			else
			{
				return DataRowState.Detached;
			}
		}

		public int RowCount
		{ 
			get 
			{ 
				int count = 0;
				if(dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
				{
					// Rows marked deleted are hidden from the view and are not counted.
					count = dataSet.Tables[0].DefaultView.Count;
				}
				return count; 
			} 
		}

		///<summary>
		/// Set Pointer to before first row
		///</summary>
		public void Rewind()
		{
			currentRow = null;
			enumerator = null;
			if(dataSet.Tables[0] != null)
			{
				if(dataSet.Tables[0].DefaultView.Count > 0)
				{
					enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
					// The cursor is placed on the first row here, so the first MoveNext advances
					// to the second.
					enumerator.MoveNext();
					DataRowView v = (DataRowView) enumerator.Current;
					currentRow = v.Row;
				}
			}
		}

		///<summary>
		/// If it is called first time will set pointter to Row 0
		/// Other wise will go to next row
		///</summary>
		public bool MoveNext()
		{
			bool recordExists = false;
			if (enumerator != null && enumerator.MoveNext())
			{
				DataRowView v = (DataRowView) enumerator.Current;
				currentRow = v.Row;
				recordExists = true;
			}
			return recordExists;
		}

		///<summary>
		/// Clear all records in Dataset
		///</summary>
		public bool ClearDataSet()
		{
			bool dataCleared = false;
			// Only the rows go. The schema stays, so AddNew skips its schema query afterwards.
			dataSet.Clear();
			if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
				dataCleared = true;
			return dataCleared;
		}

		///<summary>
		/// Expose Dataset 
		///</summary>
		public DataSet GetDataSet
		{
			get
			{
				return dataSet;
			}
		}

		public IDbConnection GetConnection()
		{
			// An explicit connection overrides the base ActiveConnection.
			if (connection != null)
				return connection;
			else
				return ActiveConnection;
		}

		public IDbTransaction GetTransaction()
		{
			return transaction;
		}

		///<summary>
		/// Create insert command, developer has full control to edit command text, before return to DataAcess Layer
		///</summary>
		protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
		{
			IDbCommand cmd = CreateParameters(param);
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "";
			return cmd;
		}

		///<summary>
		/// Create update command, developer has full control to edit command text, before return to DataAcess Layer
		///</summary>
		protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
		{
			IDbCommand cmd = CreateParameters(param);
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "";
			return cmd;
		}

		///<summary>
		/// Create delete command
		///</summary>
		protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
		{
			IDbCommand cmd = CreateParameters(param);
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "";
			return cmd;
		}
///<summary>
/// Table Properties of member fields
///</summary>
		public virtual string COMPANY_CODE
		{
			get
			{
				try
				{
					// Any failure, including no current row or DBNull, returns "".
					return (string)currentRow[ "COMPANY_CODE"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				// Setting a value changes both the row and the param entry used by Save. This
				// throws when there is no current row.
				currentRow[ "COMPANY_CODE"] = value;
				param[GetParamSyntax() + "COMPANY_CODE"] = value;
			}
		}

		///<summary>
		/// Table Properties of member fields
		///</summary>
		public virtual double VALUE
		{
			get
			{
				try
				{
					// Only a stored double unboxes here. A decimal column returns 0.
					return (double)currentRow[ "VALUE"];
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow[ "VALUE"] = value;
				param[GetParamSyntax() + "VALUE"] = value;
			}
		}

		///<summary>
		/// Table Properties of member fields
		///</summary>
		public virtual string CREATED_BY
		{
			get
			{
				try
				{
					return (string)currentRow[ "CREATED_BY"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow[ "CREATED_BY"] = value;
				param[GetParamSyntax() + "CREATED_BY"] = value;
			}
		}

		///<summary>
		/// Table Properties of member fields
		///</summary>
		public virtual string CREATED_DATE
		{
			get
			{
				try
				{
					// The value is read as a string, so a column stored as a date fails the cast
					// and gives "".
					return (string)currentRow[ "CREATED_DATE"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				// The row takes the string as given, and the column's type decides whether it is
				// converted or rejected.
				currentRow[ "CREATED_DATE"] = value;
				param[GetParamSyntax() + "CREATED_DATE"] = value;
			}
		}

		///<summary>
		/// Table Properties of member fields
		///</summary>
		public virtual string CHANGED_BY
		{
			get
			{
				try
				{
					return (string)currentRow[ "CHANGED_BY"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow[ "CHANGED_BY"] = value;
				param[GetParamSyntax() + "CHANGED_BY"] = value;
			}
		}

		///<summary>
		/// Table Properties of member fields
		///</summary>
		public virtual string CHANGED_DATE
		{
			get
			{
				try
				{
					return (string)currentRow[ "CHANGED_DATE"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow[ "CHANGED_DATE"] = value;
				param[GetParamSyntax() + "CHANGED_DATE"] = value;
			}
		}

	}
}
