using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;

using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
	/// <summary>
	///  
	/// class _ADVANCE allows you to manipulate SQL using built-in functions. InitializeParam(), AddNew(), 
	/// DeleteCurrentRow(), RowState() ,Save(), and the properties (generated per Column in the table) 
	/// </summary>
	public class _ADVANCE: myDBConnect
	{
		private IDbTransaction transaction = null;
		private IDbDataAdapter dataAdapter = null;
		private IDbConnection connection = null;

		/// <summary>
		/// WHERE 1=0 returns no rows but gives the adapter the table schema, so AddNew can create a
		/// row with the right columns on an empty data set.
		/// </summary>
		private string SelectSQL  = "SELECT * FROM ADVANCE WHERE 1=0";

		private  DataRow currentRow = null;
		IEnumerator enumerator = null;
		
		/// <summary>
		/// this is class constructor that will initialize the data source object.
		/// </summary>
		public _ADVANCE() : base()
		{
			param.Add(GetParamSyntax() + "ALLW_DED_CODE" , null);
			param.Add(GetParamSyntax() + "STRING" , null);
			param.Add(GetParamSyntax() + "MEMO" , null);
		}
		
		/// <summary>
		/// this is class constructor that will initialize the data source object.
		/// </summary>
		public _ADVANCE(IDbTransaction transaction) : this()
		{
		    this.transaction = transaction;
		}
		
		/// <summary>
		/// this is class constructor that will initialize the data source object.
		/// </summary>
		public _ADVANCE(IDbTransaction transaction,IDbConnection connection)  : this()
		{
			this.transaction = transaction;
			this.connection = connection;
		}
		
		/// <summary>
		/// this is class constructor that will initialize the data source object.
		/// </summary>
		public _ADVANCE(IDbConnection connection,IDbTransaction transaction) : this()
		{
			this.transaction = transaction;
			this.connection = connection;
		}
		
		
		#region *** methods ***

		/// <summary>
		/// This will initialize the parameter to avoid error INVALID REFERENCE
		/// </summary>
		public virtual void InitializeParam()
		{
			param[GetParamSyntax() + "ALLW_DED_CODE"] = "";
			param[GetParamSyntax() + "STRING"] = "";
			param[GetParamSyntax() + "MEMO"] = "";
		}
		
		/// <summary>
		/// this will add a new row and make it the current row.
		/// </summary>
		public virtual void AddNew()
		{
			// The schema is loaded only when the data set has no table yet. After LoadAll or
			// LoadByKey, new rows go into the table already loaded.
			if(dataSet.Tables.Count == 0)
			{
				IDbCommand cmd = GetCommand();
				cmd.Connection = GetConnection();
				cmd.CommandType = CommandType.Text;
				cmd.Transaction = GetTransaction();;
				cmd.CommandText = SelectSQL;
			
				dataAdapter = GetAdapter();
				dataAdapter.SelectCommand = cmd;
				dataAdapter.Fill(dataSet);
			}
			
			currentRow = dataSet.Tables[0].NewRow();
			dataSet.Tables[0].Rows.Add(currentRow);
		}

		
		/// <summary>
		/// this will load all rows of the table. Returns true when at least one row was found.
		/// </summary>
		public virtual bool LoadAll()
		{
			bool isTrue = false;
			dataAdapter = GetAdapter(@"SELECT * FROM ADVANCE;", GetConnectString);
			dataAdapter.SelectCommand.Transaction = GetTransaction();
			dataAdapter.SelectCommand.Connection = GetConnection();
			dataAdapter.Fill(dataSet);

			if(dataSet.Tables[0].Rows.Count > 0){
				currentRow = dataSet.Tables[0].Rows[0];
				isTrue = true;
			}
			// Rewind sets the current row again from the default view and starts the enumerator,
			// so MoveNext after LoadAll goes to the second row.
			Rewind();
			return isTrue;
		}
		
		/// <summary>
		/// this will load the row with the given key. Returns true when a row was found.
		/// </summary>
		public virtual bool LoadByKey(string ALLW_DED_CODE)
		{
			bool isTrue = false;
			
			// This local dictionary hides the param field, so lookups by key never change the
			// values that Save will bind. Clearing it at the end touches only the local copy.
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "ALLW_DED_CODE" , ALLW_DED_CODE);
			IDbCommand cmd = CreateParameters(param);
			cmd.Connection = GetConnection();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "SELECT * FROM ADVANCE WHERE ALLW_DED_CODE = " + GetParamSyntax() + "ALLW_DED_CODE;";
			cmd.Transaction = GetTransaction();;
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;
			// Fill adds to the rows already in the data set. Calling this twice in a row leaves
			// both results in Tables[0], and the current row is the first of the rows just found.
			int found = dataAdapter.Fill(dataSet);
			if(found > 0){
				currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - found];
				isTrue = true;
			}
			param.Clear();
			return isTrue;
		}

		/// <summary>
		/// this will save the rows, either modified, delete, or new. But, it's your responsibility to call a SAVE after modifying a row(s)
		/// </summary>
		public virtual void Save()
		{
			bool added = false;
			bool modified = false;
			bool deleted = false;

			try{
				// Only the kinds of change present are noted, so the adapter gets just the
				// commands it needs. Update with a changed row of a kind that has no command would
				// throw.
				if(dataSet.Tables[0].Rows.Count > 0){
					foreach(DataRow row in dataSet.Tables[0].Rows){
						switch(row.RowState) {
							case DataRowState.Added : 
								added = true; 
								break;
							case DataRowState.Modified : 
								modified = true; 
								break;
							case DataRowState.Deleted : 
								deleted = true; 
								break;
						}
					}
				}
				
				dataAdapter = GetAdapter();

				if (added) {
					dataAdapter.InsertCommand = CreateInsertCommand(param);
					BindToColumns(dataAdapter.InsertCommand, dataSet.Tables[0], DataRowVersion.Current);
					dataAdapter.InsertCommand.Connection = GetConnection();
					dataAdapter.InsertCommand.Transaction = GetTransaction();;
				}
			
				if (modified) {
					dataAdapter.UpdateCommand = CreateUpdateCommand(ResetDictionaryNulls(param));
					BindToColumns(dataAdapter.UpdateCommand, dataSet.Tables[0], DataRowVersion.Current);
					dataAdapter.UpdateCommand.Connection = GetConnection();
					dataAdapter.UpdateCommand.Transaction = GetTransaction();;
				}
			
				if (deleted) {
					dataAdapter.DeleteCommand = CreateDeleteCommand(ResetDictionaryNulls(param));
					BindToColumns(dataAdapter.DeleteCommand, dataSet.Tables[0], DataRowVersion.Original);
					dataAdapter.DeleteCommand.Connection = GetConnection();
					dataAdapter.DeleteCommand.Transaction = GetTransaction();;
				}
			
				dataAdapter.Update(dataSet);

				// After a successful update the shared parameter values are reset to empty
				// strings, ready for the next row.
				InitializeParam();

			}catch(Exception e){
				// Only the message of the inner exception is kept in the new exception.
				throw new Exception("Error found with details: \n\t" + e.Message);
			}
		}
		
		/// <summary>
		/// this will delete the current row
		/// </summary>
		public virtual void DeleteCurrentRow()
		{
		    if(currentRow != null) {
			    currentRow.Delete();
			}
		}

		/// <summary>
		/// this will return the row state of the current row
		/// </summary>
		public DataRowState RowState()
		{
			// Tables[0] throws when no table has been loaded, so this check alone does not cover
			// an empty data set.
			if(dataSet.Tables[0] != null && currentRow != null)
				return currentRow.RowState;
			else
				return DataRowState.Detached;
		}

		/// <summary>
		/// this will count the rows of the table
		/// </summary>
		public int RowCount
		{
			get {
				int totalRows = 0;
				if(dataSet.Tables.Count > 0 && dataSet.Tables[0] != null) {
					// Counts through the default view, so rows marked deleted are not counted even
					// before Save.
					totalRows = dataSet.Tables[0].DefaultView.Count;
				}
				return totalRows;
			}
		}

		/// <summary>
		/// this will set the MOVENEXT property to go back to first entity in the table
		/// </summary>
		public void Rewind()
		{
			currentRow = null;
			enumerator = null;
			// Tables[0] throws when the data set has no table. Call this only after a load or
			// AddNew.
			if(dataSet.Tables[0] != null){
				if (dataSet.Tables[0].DefaultView.Count > 0){
					enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
					enumerator.MoveNext();
					DataRowView drv = (DataRowView) enumerator.Current;
					currentRow = drv.Row;
				}
			}
		}

		/// <summary>
		/// this will set the MOVENEXT property to go to the next element in the list.
		/// </summary>
		public bool MoveNext()
		{
			bool hasNext = false;
			if(enumerator != null && enumerator.MoveNext()){
				DataRowView drv = (DataRowView) enumerator.Current;
				currentRow = drv.Row;
				hasNext = true;
			}
			return hasNext;
		}

		/// <summary>
		/// this will clear the records of the data set. Returns TRUE on success.
		/// </summary>
		public bool ClearDataSet()
		{
			bool isClear =false;
			dataSet.Clear();
			if(dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
				isClear = true;

			return isClear;
		}

		/// <summary>
		/// return the dataset
		/// </summary>
		public DataSet GetDataSet
		{
			get {
				return dataSet;
			}
		}

		/// <summary>
		/// return the active connection
		/// </summary>
		public IDbConnection GetConnection()
		{
			// A connection given to the constructor wins over the base ActiveConnection, so
			// commands can share the caller's transaction.
			if(connection != null)
				return connection;
			else
				return this.ActiveConnection;
		}

		/// <summary>
		/// return the transaction
		/// </summary>
		public IDbTransaction GetTransaction()
		{
			return this.transaction;
		}

		/// <summary>
		/// Builds a parameterised insert from the shared param values. The column list and the
		/// placeholder names must stay in step with the keys added in the constructor.
		/// </summary>
		protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
		{
			IDbCommand updateCommand = CreateParameters(param);
			updateCommand.CommandType = CommandType.Text;
			updateCommand.CommandText = "INSERT INTO ADVANCE(ALLW_DED_CODE, STRING, MEMO) VALUES (" + GetParamSyntax() + "ALLW_DED_CODE, " + GetParamSyntax() + "STRING, " + GetParamSyntax() + "MEMO);";

			return updateCommand;
		}

		protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
		{
			IDbCommand updateCommand = CreateParameters(param);
			updateCommand.CommandType = CommandType.Text;
			// The WHERE clause uses the same parameter as the SET clause. Changing ALLW_DED_CODE
			// through the setter therefore makes the update look for the new code, not the old
			// one.
			updateCommand.CommandText = "UPDATE ADVANCE SET ALLW_DED_CODE=" + GetParamSyntax() + "ALLW_DED_CODE, STRING=" + GetParamSyntax() + "STRING, MEMO=" + GetParamSyntax() + "MEMO WHERE ALLW_DED_CODE=" + GetParamSyntax() + "ALLW_DED_CODE;";

			return updateCommand;
		}

		protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
		{
			IDbCommand updateCommand = CreateParameters(param);
			updateCommand.CommandType = CommandType.Text;
			updateCommand.CommandText = "DELETE FROM ADVANCE WHERE ALLW_DED_CODE=" + GetParamSyntax() + "ALLW_DED_CODE;";

			return updateCommand;
		}
		#endregion
		
		#region *** properties ***

		
		/// <summary>
		/// ColumnName: ALLW_DED_CODE		    
		/// </summary>
		public virtual string ALLW_DED_CODE
		{
			get{
				try
				{
		            // The cast fails on DBNull or when there is no current row, and the catch then
		            // returns an empty string. The setter, by contrast, throws when no row is
		            // current.
		            return (string) currentRow["ALLW_DED_CODE"];
				}
				catch
				{
		            return "";
				}
			}
			set{
				currentRow["ALLW_DED_CODE"] = value;
				param[GetParamSyntax() + "ALLW_DED_CODE"] = value;
			}
		}
		
		/// <summary>
		/// ColumnName: STRING		    
		/// </summary>
		public virtual string STRING
		{
			get{
				try
				{
		            return (string) currentRow["STRING"];
				}
				catch
				{
		            return "";
				}
			}
			set{
				currentRow["STRING"] = value;
				param[GetParamSyntax() + "STRING"] = value;
			}
		}
		
		/// <summary>
		/// ColumnName: MEMO		    
		/// </summary>
		public virtual string MEMO
		{
			get{
				try
				{
		            return (string) currentRow["MEMO"];
				}
				catch
				{
		            return "";
				}
			}
			set{
				currentRow["MEMO"] = value;
				param[GetParamSyntax() + "MEMO"] = value;
			}
		}
		#endregion		
		
		#region *** properties ColumnNames ***
		/// <summary>
		/// Summary description for ColumnNames.
		/// </summary>
		public class ColumnNames
		{
			public  const string ALLW_DED_CODE		= "ALLW_DED_CODE";
			public  const string STRING		  		= "STRING";
			public  const string MEMO		  		= "MEMO";
		}
		#endregion	
		
		/// <summary>
		/// Holds one value per column, keyed by the parameter prefix plus the column name. The
		/// property setters write here and Save builds its insert, update and delete commands from
		/// it; each command then takes its values from the columns of each changed row.
		/// </summary>
		public Dictionary<string, object> param = new Dictionary<string, object>();
		protected System.Data.DataSet	dataSet = new System.Data.DataSet();
	}
}
