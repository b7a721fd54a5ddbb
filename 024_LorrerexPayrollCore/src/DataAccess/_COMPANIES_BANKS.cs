/*
 * Keeps rows of the Companies_Banks table in an in-memory DataSet and writes their changes back
 * through a data adapter. Rows arrive by LoadAll, the LoadByKey overloads or AddNew, all filling
 * the same first table, and one row at a time is current for the typed properties, picked by a
 * load or by Rewind and MoveNext over the table's default view. Property setters write both the
 * current row and the param dictionary. Save looks at which row states are present, builds only
 * the insert, update and delete commands that are needed, and passes the whole DataSet to the
 * adapter's Update. Connection and transaction come from the constructor when given; otherwise the
 * connection falls back to the base class.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Advantage.Data.Provider;
using System.Data.SqlClient;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.DbUtil;

/// <summary>
///	Data access for Companies_Banks.
/// </summary>
namespace Lorrerex.PayrollCore.DataAccess
{
	/// <summary>
	/// Data access for one Companies_Banks table: rows are loaded into dataSet, one row at a time
	/// is "current", and Save writes the changes back with commands bound to each row's values.
	/// </summary>
	public  class _COMPANIES_BANKS : myDBConnect
	{	

		#region "FIELDS"
		/// <summary>
		/// Null unless a constructor receives one; GetTransaction returns it unchanged, so commands
		/// then run with no transaction.
		/// </summary>
		public IDbTransaction transaction;	
		public IDbDataAdapter dataAdapter;
		/// <summary>
		/// When set, GetConnection uses it instead of ActiveConnection from myDBConnect.
		/// </summary>
		public IDbConnection connection;
		/// <summary>
		/// The 1=0 condition matches no row, so filling with it yields the table's columns and no
		/// data; AddNew uses it only while no table exists.
		/// </summary>
		private string SelectSQL = "SELECT * FROM Companies_Banks WHERE 1=0";
		/// <summary>
		/// The row the typed properties read and write; null until a load, AddNew or Rewind finds
		/// one. Setters do no null check, so setting a property with no current row throws.
		/// </summary>
		private DataRow currentRow = null;
		/// <summary>
		/// Walks the first table's DefaultView; Rewind creates it and MoveNext advances it.
		/// </summary>
		private System.Collections.IEnumerator enumerator = null;
		protected DataSet dataSet = new DataSet();
		public class ColumnNames
		{
			public const string ID = "ID";
			public const string BANK_ID = "BANK_ID";
			public const string BANK_BRANCH = "BANK_BRANCH";
			public const string CompanyCode = "CompanyCode";
			public const string AccountNumber = "AccountNumber";
			public const string DefaultTransactCode = "DefaultTransactCode";
			/// <summary>
			/// The OLD names hold the same strings as BANK_ID, BANK_BRANCH and CompanyCode, so the
			/// OLD properties read and write those same columns; only their param keys carry the
			/// OLD prefix.
			/// </summary>
			public const string OLDBANK_ID = "BANK_ID";
			public const string OLDBANK_BRANCH = "BANK_BRANCH";
			public const string OLDCompanyCode = "CompanyCode";
		}
		/// <summary>
		/// Values for the insert, update and delete commands, keyed by parameter prefix plus column
		/// name. The property setters write both the current row and this dictionary; Save binds
		/// each command parameter to the matching row column, so each row is written with its own
		/// values.
		/// </summary>
		public Dictionary<string, object> param = new Dictionary<string, object>();
		#endregion

		#region "CONSTRUCTORS"
		/// <summary>
		/// Each entry starts as null under GetParamSyntax plus the column name; OLD keys are added
		/// later, only when an OLD setter runs.
		/// </summary>
		public _COMPANIES_BANKS()
		{
			param.Add(GetParamSyntax() + "ID", null);
			param.Add(GetParamSyntax() + "BANK_ID", null);
			param.Add(GetParamSyntax() + "BANK_BRANCH", null);
			param.Add(GetParamSyntax() + "CompanyCode", null);
			param.Add(GetParamSyntax() + "AccountNumber", null);
			param.Add(GetParamSyntax() + "DefaultTransactCode", null);
		}
		public _COMPANIES_BANKS(IDbTransaction transaction)
		: this()
		{
			this.transaction = transaction;
		}
		public _COMPANIES_BANKS(IDbTransaction transaction, IDbConnection connection)
		: this()
		{
			this.transaction = transaction;
			this.connection = connection;
		}
		#endregion

		#region "BEHAVIOR"
		/// <summary>
		/// Resets the six column entries to 0 or empty strings rather than the constructor's nulls;
		/// OLD entries written by OLD setters are left as they are.
		/// </summary>
		public virtual void InitializeParam()
		{
			param[GetParamSyntax() + "ID"] = 0;
			param[GetParamSyntax() + "BANK_ID"] = "";
			param[GetParamSyntax() + "BANK_BRANCH"] = "";
			param[GetParamSyntax() + "CompanyCode"] = "";
			param[GetParamSyntax() + "AccountNumber"] = "";
			param[GetParamSyntax() + "DefaultTransactCode"] = "";
		}
		public virtual void AddNew()
		{
			// Only the first call builds the schema; later calls reuse the table and just add
			// another row.
			if (dataSet.Tables.Count==0)
			{
				//create DataTable schema
				IDbCommand cmd = GetCommand();
				cmd.Connection = GetConnection();
				cmd.CommandType = CommandType.Text;
				cmd.Transaction = GetTransaction();
				cmd.CommandText = SelectSQL;
				dataAdapter = GetAdapter();
				dataAdapter.SelectCommand = cmd;
				dataAdapter.Fill(dataSet);
			}
			// The row is added at once, so its state is Added and Save will insert it; its columns
			// hold DBNull until properties are set.
			currentRow = dataSet.Tables[0].NewRow();
			dataSet.Tables[0].Rows.Add(currentRow);
		}
		public virtual bool LoadAll()
		{
			bool isSuccess = false;
			dataAdapter = GetAdapter("SELECT * FROM Companies_Banks;", GetConnectString);
			dataAdapter.SelectCommand.Transaction = GetTransaction();
			dataAdapter.SelectCommand.Connection = GetConnection();
			dataAdapter.Fill(dataSet);
			// Checks the table's total row count, not how many rows this call added, so rows left
			// from an earlier load also give true.
			if (dataSet.Tables[0].Rows.Count>0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				isSuccess = true;
			}
			// Rewind picks the current row again from the default view, which leaves out deleted
			// rows, and sets up MoveNext.
			Rewind();
			return isSuccess;
		}
		/// <summary>
		/// Fills by the three-part key. The enumerator is left as it was; call Rewind before using
		/// MoveNext. currentRow is the first row this call loaded.
		/// </summary>
		public virtual bool LoadByKey(string BANK_ID, string BANK_BRANCH, string CompanyCode)
		{
			bool isSuccess = false;
			Dictionary<string, object> tmpparam = new Dictionary<string, object>();
			tmpparam.Add(GetParamSyntax() + "BANK_ID", BANK_ID);
			tmpparam.Add(GetParamSyntax() + "BANK_BRANCH", BANK_BRANCH);
			tmpparam.Add(GetParamSyntax() + "CompanyCode", CompanyCode);
			IDbCommand cmd = CreateParameters(tmpparam);
			cmd.Connection = GetConnection();
			cmd.Transaction = GetTransaction();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "SELECT * FROM Companies_Banks WHERE BANK_ID = " + GetParamSyntax() + "BANK_ID AND BANK_BRANCH = " + GetParamSyntax() + "BANK_BRANCH AND CompanyCode = " + GetParamSyntax() + "CompanyCode;";
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;
			int added = dataAdapter.Fill(dataSet);
			if (added > 0)
			{
				// Fill adds rows at the end of the table: with 4 rows already held and 2 added,
				// Count is 6 and index 6 - 2 = 4 is the first new row.
				currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - added];
				isSuccess = true;
			}
			tmpparam.Clear();
			return isSuccess;
		}
		/// <summary>
		/// Same flow as the three-part overload with a partial key, so several rows can match;
		/// currentRow is the first of them.
		/// </summary>
		public virtual bool LoadByKey(string BANK_BRANCH, string CompanyCode)
		{
			bool isSuccess = false;
			Dictionary<string, object> tmpparam = new Dictionary<string, object>();
			tmpparam.Add(GetParamSyntax() + "BANK_BRANCH", BANK_BRANCH);
			tmpparam.Add(GetParamSyntax() + "CompanyCode", CompanyCode);
			IDbCommand cmd = CreateParameters(tmpparam);
			cmd.Connection = GetConnection();
			cmd.Transaction = GetTransaction();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "SELECT * FROM Companies_Banks WHERE BANK_BRANCH = " + GetParamSyntax() + "BANK_BRANCH AND CompanyCode = " + GetParamSyntax() + "CompanyCode;";
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;
			int added = dataAdapter.Fill(dataSet);
			if (added > 0)
			{
				currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - added];
				isSuccess = true;
			}
			tmpparam.Clear();
			return isSuccess;
		}
		/// <summary>
		/// Matches on CompanyCode alone, so every bank row of that company is added to the table.
		/// </summary>
		public virtual bool LoadByKey(string CompanyCode)
		{
			bool isSuccess = false;
			Dictionary<string, object> tmpparam = new Dictionary<string, object>();
			tmpparam.Add(GetParamSyntax() + "CompanyCode", CompanyCode);
			IDbCommand cmd = CreateParameters(tmpparam);
			cmd.Connection = GetConnection();
			cmd.Transaction = GetTransaction();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "SELECT * FROM Companies_Banks WHERE CompanyCode = " + GetParamSyntax() + "CompanyCode;";
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;
			int added = dataAdapter.Fill(dataSet);
			if (added > 0)
			{
				currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - added];
				isSuccess = true;
			}
			tmpparam.Clear();
			return isSuccess;
		}
		/// <summary>
		/// Selects by the ID column, which has only a getter here.
		/// </summary>
		public virtual bool LoadByKey(int ID)
		{
			bool isSuccess = false;
			Dictionary<string, object> tmpparam = new Dictionary<string, object>();
			tmpparam.Add(GetParamSyntax() + "ID", ID);
			IDbCommand cmd = CreateParameters(tmpparam);
			cmd.Connection = GetConnection();
			cmd.Transaction = GetTransaction();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "SELECT * FROM Companies_Banks WHERE ID = " + GetParamSyntax() + "ID;";
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;
			int added = dataAdapter.Fill(dataSet);
			if (added > 0)
			{
				currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - added];
				isSuccess = true;
			}
			tmpparam.Clear();
			return isSuccess;
		}
		public virtual void Save()
		{
			// The flags record which row states exist so that only the commands the adapter will
			// use get built; Unchanged rows set none.
			bool hasNew = false, hasChanged = false, hasDeleted = false;
			try
			{
				// Reads Tables[0], so a load or AddNew must have created the table first.
				if (dataSet.Tables[0].Rows.Count>0)
				{
					foreach(DataRow dtr in dataSet.Tables[0].Rows)
					{
						switch(dtr.RowState)
						{
							case (DataRowState.Added):
								hasNew = true;
								break;
							case (DataRowState.Modified):
								hasChanged = true;
								break;
							case (DataRowState.Deleted):
								hasDeleted = true;
								break;
						}
					}
				}
				// A new adapter on each call; every command below is built from the param values
				// as they stand now.
				dataAdapter = GetAdapter();
				if (hasNew)
				{
					dataAdapter.InsertCommand = CreateInsertCommand(param);
					BindToColumns(dataAdapter.InsertCommand, dataSet.Tables[0], DataRowVersion.Current);
					dataAdapter.InsertCommand.Connection = 	GetConnection();
					dataAdapter.InsertCommand.Transaction = 	GetTransaction();
				}
				if (hasChanged)
				{
					dataAdapter.UpdateCommand = CreateUpdateCommand(param);
					BindToColumns(dataAdapter.UpdateCommand, dataSet.Tables[0], DataRowVersion.Current);
					dataAdapter.UpdateCommand.Connection = GetConnection();
					dataAdapter.UpdateCommand.Transaction = GetTransaction();
				}
				if (hasDeleted)
				{
					dataAdapter.DeleteCommand = CreateDeleteCommand(param);
					// Deleted rows have no Current version, so the delete command is bound to the
					// Original one, the key values as loaded.
					BindToColumns(dataAdapter.DeleteCommand, dataSet.Tables[0], DataRowVersion.Original);
					dataAdapter.DeleteCommand.Connection = GetConnection();
					dataAdapter.DeleteCommand.Transaction = GetTransaction();
				}
				// Every command parameter is bound to its row column, so each changed row is
				// written with its own values.
				dataAdapter.Update(dataSet);
                // Reached only when Update succeeds, so a failed save leaves param as it was.
                InitializeParam();
			}
			catch(Exception ex)
			{
				// The new exception carries only the original message, not the original exception
				// as InnerException, so callers see a plain Exception type.
				throw new Exception("Error found with details: \n\t" + ex.Message) ;
			}			
		}
		/// <summary>
		/// An explicit connection from the constructor wins; otherwise the base class's
		/// ActiveConnection is used.
		/// </summary>
		public IDbConnection GetConnection()
		{
			if (connection != null)
				return connection;
			else
				return ActiveConnection;
		}
		public IDbTransaction GetTransaction()
		{
			return transaction;
		}
		/// <summary>
		/// Marks a loaded row Deleted for Save; a row still Added from AddNew is removed from the
		/// table instead, so no delete is sent for it. After a row is marked Deleted, the getters
		/// return 0 or an empty string.
		/// </summary>
		public virtual void DeleteCurrentRow()
		{
			if (currentRow != null)
			{
				currentRow.Delete();
			}
		}
		/// <summary>
		/// Returns Detached when there is no table or no current row, the same state a row removed
		/// from its table reports.
		/// </summary>
		public DataRowState RowState()
		{
			if ((dataSet.Tables.Count > 0) && (dataSet.Tables[0] != null) && (currentRow != null))
			{
				return  currentRow.RowState;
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
				int rc = 0;
				if ( ( dataSet.Tables.Count > 0 ) && ( dataSet.Tables[ 0 ] != null ) )
				{
					// The default view leaves out deleted rows: after DeleteCurrentRow on one of 3
					// loaded rows this reports 2.
					rc = dataSet.Tables[0].DefaultView.Count;
				}
				return rc;			
			}
		}
		public void Rewind()
		{
			currentRow = null;
			enumerator = null;
			// Expects the table to exist already, as it does after a load or AddNew.
			if ( dataSet.Tables[0] != null)
			{
				if (dataSet.Tables[0].DefaultView.Count>0)
				{
					enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
					// The enumerator is advanced once here, so currentRow is the first view row
					// and the first MoveNext goes to the second.
					enumerator.MoveNext();
					DataRowView drView = (DataRowView)enumerator.Current;
					currentRow  = drView.Row;
				}
			}
		}
		/// <summary>
		/// Returns false without moving when Rewind has not run or the view was empty, and at the
		/// end, where currentRow stays on the last row.
		/// </summary>
		public bool MoveNext()
		{
			bool moved = false;
			if (enumerator != null)
			{
				if (enumerator.MoveNext())
				{
					DataRowView drView = (DataRowView)enumerator.Current;
					currentRow  = drView.Row;
					moved = true;
				}
			}
			return moved;
		}
		public bool ClearDataSet()
		{
			bool isSuccess = false;
			// DataSet.Clear removes the rows but keeps the table and its schema; currentRow and
			// the enumerator are not reset, so Rewind or a load should follow. Returns false when
			// no table has been created yet.
			dataSet.Clear();
			if (dataSet.Tables.Count>0 && dataSet.Tables[0]!=null && dataSet.Tables[0].Rows.Count==0)
				isSuccess = true;
			return isSuccess;
		}
		public DataSet GetDataSet
		{
			get
			{
				// Returns the live DataSet, not a copy, so edits made through it are what Save
				// writes.
				return dataSet;
			}
			set
			{
			}
		}
		
		#endregion
		
		#region "CREATE MODIFICATION COMMANDS"

		/// <summary>
		/// CreateInsertCommand()
		/// 
		/// Create insert command.
		/// </summary>
		///
		/// <returns>
		/// IDbCommand
		/// </returns>
        protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
		{

			// ID is not in the column list, so no ID value is sent with an insert.
			IDbCommand cmd = CreateParameters(param);	
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "INSERT INTO Companies_Banks(BANK_ID, BANK_BRANCH, CompanyCode, AccountNumber, DefaultTransactCode) VALUES (" + GetParamSyntax()  + "BANK_ID, " + GetParamSyntax()  + "BANK_BRANCH, " + GetParamSyntax()  + "CompanyCode, " + GetParamSyntax()  + "AccountNumber, " + GetParamSyntax()  + "DefaultTransactCode);";
			return cmd;
		}

		/// <summary>
		/// CreateUpdateCommand()
		/// 
		/// Create update command.
		/// </summary>
		///
		/// <returns>
		/// IDbCommand
		/// </returns>
        protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
		{

			IDbCommand cmd = CreateParameters(ResetDictionaryNulls(param));	
			foreach (string key in new string[] { "BANK_ID", "BANK_BRANCH", "CompanyCode" })
			{
				// The OLD entries are in param only after an OLD setter has run; removing them
				// before AddOriginalParameter leaves one parameter per OLD name.
				if (cmd.Parameters.Contains(GetParamSyntax() + "OLD" + key))
					cmd.Parameters.RemoveAt(GetParamSyntax() + "OLD" + key);
				AddOriginalParameter(cmd, "OLD" + key, key);
			}
			cmd.CommandType = CommandType.Text;
			// The row is found by its key values as loaded, whatever the OLD properties hold; the new
			// values come from the row's current values.
			cmd.CommandText = "UPDATE Companies_Banks SET BANK_ID=" + GetParamSyntax()  + "BANK_ID, BANK_BRANCH=" + GetParamSyntax()  + "BANK_BRANCH, CompanyCode=" + GetParamSyntax()  + "CompanyCode, AccountNumber=" + GetParamSyntax()  + "AccountNumber, DefaultTransactCode=" + GetParamSyntax()  + "DefaultTransactCode WHERE BANK_ID=" + GetParamSyntax()  + "OLDBANK_ID AND BANK_BRANCH=" + GetParamSyntax()  + "OLDBANK_BRANCH AND CompanyCode=" + GetParamSyntax()  + "OLDCompanyCode;";
			return cmd;
		}

		/// <summary>
		/// CreateDeleteCommand()
		/// 
		/// Create delete command.
		/// </summary>
		///
		/// <returns>
		/// IDbCommand
		/// </returns>
        protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
		{

			IDbCommand cmd = CreateParameters(ResetDictionaryNulls(param));	
			cmd.CommandType = CommandType.Text;
			// The key values come from the deleted row's original values.
			cmd.CommandText = "DELETE FROM Companies_Banks WHERE BANK_ID = " + GetParamSyntax()  + "BANK_ID AND  BANK_BRANCH=" + GetParamSyntax()  + "BANK_BRANCH AND  CompanyCode=" + GetParamSyntax()  + "CompanyCode;";
			return cmd;
		}

		#endregion 

		#region "PROPERTIES"
		public virtual int ID
		{
			// A missing current row or a DBNull value makes the cast fail, and the getter returns
			// 0.
			get	{ try {return (int)currentRow[ColumnNames.ID];} catch { return 0;}}
		}
		public virtual string BANK_ID
		{
			// A null current row or a DBNull column makes the cast throw, so the getter returns an
			// empty string; empty and missing look the same to callers.
			get	{ try {return (string)currentRow[ColumnNames.BANK_ID];} catch { return "";}}
			// Writes the row first, then param; with no current row the first assignment throws
			// and param stays unchanged.
			set	{ currentRow[ColumnNames.BANK_ID] = value; param[GetParamSyntax()  + "BANK_ID"] = value;}
		}
		public virtual string BANK_BRANCH
		{
			get	{ try {return (string)currentRow[ColumnNames.BANK_BRANCH];} catch { return "";}}
			set	{ currentRow[ColumnNames.BANK_BRANCH] = value; param[GetParamSyntax()  + "BANK_BRANCH"] = value;}
		}
		public virtual string CompanyCode
		{
			get	{ try {return (string)currentRow[ColumnNames.CompanyCode];} catch { return "";}}
			set	{ currentRow[ColumnNames.CompanyCode] = value; param[GetParamSyntax()  + "CompanyCode"] = value;}
		}
		public virtual string AccountNumber
		{
			get	{ try {return (string)currentRow[ColumnNames.AccountNumber];} catch { return "";}}
			set	{ currentRow[ColumnNames.AccountNumber] = value; param[GetParamSyntax()  + "AccountNumber"] = value;}
		}
		public virtual string DefaultTransactCode
		{
			get	{ try {return (string)currentRow[ColumnNames.DefaultTransactCode];} catch { return "";}}
			set	{ currentRow[ColumnNames.DefaultTransactCode] = value; param[GetParamSyntax()  + "DefaultTransactCode"] = value;}
		}

		// For updating original keys
		public virtual string OLDBANK_ID
		{
			get	{ try {return (string)currentRow[ColumnNames.BANK_ID];} catch { return "";}}
			// Also overwrites the current BANK_ID column, which the update's SET clause then
			// sends; the OLD value itself goes only to param.
			set	{ currentRow[ColumnNames.BANK_ID] = value; param[GetParamSyntax()  + "OLDBANK_ID"] = value;}
		}
		public virtual string OLDBANK_BRANCH
		{
			get	{ try {return (string)currentRow[ColumnNames.BANK_BRANCH];} catch { return "";}}
			set	{ currentRow[ColumnNames.BANK_BRANCH] = value; param[GetParamSyntax()  + "OLDBANK_BRANCH"] = value;}
		}
		public virtual string OLDCompanyCode
		{
			get	{ try {return (string)currentRow[ColumnNames.CompanyCode];} catch { return "";}}
			set	{ currentRow[ColumnNames.CompanyCode] = value; param[GetParamSyntax()  + "OLDCompanyCode"] = value;}
		}
		#endregion

	}
}
