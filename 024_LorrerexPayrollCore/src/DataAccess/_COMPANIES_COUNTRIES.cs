/*
 * Holds Companies_Countries rows in a DataSet and writes their changes back through a data
 * adapter. LoadAll and LoadByKey fill the first table, AddNew adds a row after fetching an empty
 * schema if needed, and Rewind and MoveNext choose the current row that the properties use. Save
 * builds only the commands for row states that are present. The update and delete commands are
 * bound to the table's columns and target rows by ID, while the insert takes its values from param
 * as the property setters fill it.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Advantage.Data.Provider;
using System.Data.SqlClient;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.DbUtil;
/// <summary>
///	Data access for Companies_Countries.
/// </summary>
namespace Lorrerex.PayrollCore.DataAccess
{
	/// <summary>
	/// Data access for Companies_Countries: load rows, browse them one at a time, and save changes
	/// using values held in param for new rows and in each row for changed or deleted ones.
	/// </summary>
	public  class _COMPANIES_COUNTRIES : myDBConnect
	{	

		#region "FIELDS"
		/// <summary>
		/// Null when the parameterless constructor is used, so commands run with no transaction.
		/// </summary>
		public IDbTransaction transaction;	
		public IDbDataAdapter dataAdapter;
		public IDbConnection connection = null;
		/// <summary>
		/// Matches no row, so filling with it gives only the column schema; AddNew uses it while no
		/// table exists.
		/// </summary>
		private string SelectSQL = "SELECT * FROM Companies_Countries WHERE 1=0";
		/// <summary>
		/// Null until a load, AddNew or Rewind sets it; setters throw when it is null.
		/// </summary>
		private DataRow currentRow = null;
		private System.Collections.IEnumerator enumerator = null;
		protected DataSet dataSet = new DataSet();
		public class ColumnNames
		{
			public const string ID = "ID";
			public const string CompanyCode = "CompanyCode";
			public const string Country = "Country";
			public const string PROFILECODE = "PROFILECODE";
		}
		/// <summary>
		/// Keyed by GetParamSyntax plus column name; the setters keep it in step with the current
		/// row, and it supplies every value the insert sends.
		/// </summary>
		public Dictionary<string, object> param = new Dictionary<string, object>();
		#endregion

		#region "CONSTRUCTORS"
		public _COMPANIES_COUNTRIES()
		{
			param.Add(GetParamSyntax() + "ID", null);
			param.Add(GetParamSyntax() + "CompanyCode", null);
			param.Add(GetParamSyntax() + "Country", null);
			param.Add(GetParamSyntax() + "PROFILECODE", null);
		}
		/// <summary>
		/// Takes the connection first and the transaction second.
		/// </summary>
		public _COMPANIES_COUNTRIES(IDbConnection connection, IDbTransaction transaction)
		: this()
		{
			this.transaction = transaction;
			this.connection = connection;
		}
		#endregion

		#region "BEHAVIOR"
		/// <summary>
		/// Resets the entries to 0 or empty strings instead of the constructor's nulls; Save calls
		/// it after a successful Update.
		/// </summary>
		public virtual void InitializeParam()
		{
			param[GetParamSyntax() + "ID"] = 0;
			param[GetParamSyntax() + "CompanyCode"] = "";
			param[GetParamSyntax() + "Country"] = "";
			param[GetParamSyntax() + "PROFILECODE"] = "";
		}
		public virtual void AddNew()
		{
			// Only the first call fetches the schema; later calls just add another Added row.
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
			currentRow = dataSet.Tables[0].NewRow();
			dataSet.Tables[0].Rows.Add(currentRow);
		}
		public virtual bool LoadAll()
		{
			bool isSuccess = false;
			// The select runs on GetConnection and takes the shared transaction.
			dataAdapter = GetAdapter("SELECT * FROM Companies_Countries;", GetConnectString);
			dataAdapter.SelectCommand.Connection = GetConnection();
			dataAdapter.SelectCommand.Transaction = GetTransaction();
			dataAdapter.Fill(dataSet);
			// Counts every row in the table, so rows left from an earlier load also make this
			// true.
			if (dataSet.Tables[0].Rows.Count>0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				isSuccess = true;
			}
			Rewind();
			return isSuccess;
		}
		/// <summary>
		/// Does not rewind; currentRow is the first row this call loaded.
		/// </summary>
		public virtual bool LoadByKey(int ID)
		{
			bool isSuccess = false;
			Dictionary<string, object> tmpparam = new Dictionary<string, object>();
			tmpparam.Add(GetParamSyntax() + "ID", ID);
			IDbCommand cmd = CreateParameters(tmpparam);
			cmd.Connection = GetConnection();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "SELECT * FROM Companies_Countries WHERE ID = " + GetParamSyntax() + "ID;";
			cmd.Transaction = GetTransaction();
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;
			int added = dataAdapter.Fill(dataSet);
			if (added > 0)
			{
				// Rows from Fill go at the end: 3 rows held plus 1 added gives Count 4, and index
				// 4 - 1 = 3 is the new one.
				currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - added];
				isSuccess = true;
			}
			tmpparam.Clear();
			return isSuccess;
		}
		public virtual bool LoadByKey(string COMPANYCODE, string COUNTRY)
		{
			bool isSuccess = false;
			Dictionary<string, object> tmpparam = new Dictionary<string, object>();
			// These keys are COMPANYCODE and COUNTRY in capitals to match this method's SQL text;
			// param uses the mixed-case names.
			tmpparam.Add(GetParamSyntax() + "COMPANYCODE", COMPANYCODE);
			tmpparam.Add(GetParamSyntax() + "COUNTRY", COUNTRY);
			IDbCommand cmd = CreateParameters(tmpparam);
			cmd.Connection = GetConnection();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "SELECT * FROM Companies_Countries WHERE COMPANYCODE = " + GetParamSyntax() + "COMPANYCODE AND COUNTRY = " + GetParamSyntax() + "COUNTRY;";
			cmd.Transaction = GetTransaction();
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
			bool hasNew = false, hasChanged = false, hasDeleted = false;
			try
			{
				// Reads Tables[0], so a load or AddNew must come first.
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
				dataAdapter = GetAdapter();
				if (hasNew)
				{
					// If two rows are added before one Save, both are sent with the values last
					// set through the properties, since param holds a single value per column.
					dataAdapter.InsertCommand = CreateInsertCommand(param);
					dataAdapter.InsertCommand.Connection = 	GetConnection();
					dataAdapter.InsertCommand.Transaction = 	GetTransaction();
				}
				if (hasChanged)
				{
					// CreateUpdateCommand already binds its parameters to the table, so no binding
					// is done here.
					dataAdapter.UpdateCommand = CreateUpdateCommand(param);
					dataAdapter.UpdateCommand.Connection = GetConnection();
					dataAdapter.UpdateCommand.Transaction = GetTransaction();
				}
				if (hasDeleted)
				{
					dataAdapter.DeleteCommand = CreateDeleteCommand(param);
					dataAdapter.DeleteCommand.Connection = GetConnection();
					dataAdapter.DeleteCommand.Transaction = GetTransaction();
				}
				// New rows are written with the same values from param, whatever each row holds;
				// changed and deleted rows with their own.
				dataAdapter.Update(dataSet);
                // Runs only after Update succeeds; on failure param keeps its values.
                InitializeParam();
            }
			catch(Exception ex)
			{
				// Only the message is kept; the original exception is not attached as
				// InnerException.
				throw new Exception("Error found with details: \n\t" + ex.Message) ;
			}			
		}
		public IDbConnection GetConnection()
		{
			// An explicit connection wins; otherwise ActiveConnection from the base class is used.
			if (connection != null)
				return connection;
			else
				return ActiveConnection;
		}
		public IDbTransaction GetTransaction()
		{
			return transaction;
		}
		public virtual void DeleteCurrentRow()
		{
			// A loaded row becomes Deleted for Save; a row still Added is removed from the table,
			// so nothing is sent for it.
			if (currentRow != null)
			{
				currentRow.Delete();
			}
		}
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
					// Deleted rows are outside the default view and are not counted.
					rc = dataSet.Tables[0].DefaultView.Count;
				}
				return rc;			
			}
		}
		public void Rewind()
		{
			currentRow = null;
			enumerator = null;
			// Expects the table to exist, as after a load or AddNew.
			if ( dataSet.Tables[0] != null)
			{
				if (dataSet.Tables[0].DefaultView.Count>0)
				{
					enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
					// Advances once, so the first MoveNext lands on the second view row.
					enumerator.MoveNext();
					DataRowView drView = (DataRowView)enumerator.Current;
					currentRow  = drView.Row;
				}
			}
		}
		public bool MoveNext()
		{
			bool moved = false;
			// False when Rewind has not set an enumerator or the view is exhausted; currentRow
			// then stays where it was.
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
			// Rows go but the schema stays; currentRow and the enumerator are not reset, so Rewind
			// or a load should follow.
			dataSet.Clear();
			if (dataSet.Tables.Count>0 && dataSet.Tables[0]!=null && dataSet.Tables[0].Rows.Count==0)
				isSuccess = true;
			return isSuccess;
		}
		public DataSet GetDataSet
		{
			get
			{
				// The live DataSet, not a copy.
				return dataSet;
			}
		}
		
		#endregion
		
		#region "CREATE MODIFICATION COMMANDS"
		protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
		{

			IDbCommand cmd = CreateParameters(param);	
			cmd.CommandType = CommandType.Text;
			// ID is left out, so the insert sends no ID value.
			cmd.CommandText = "INSERT INTO Companies_Countries(CompanyCode, Country, PROFILECODE) VALUES (" + GetParamSyntax()  + "CompanyCode, " + GetParamSyntax()  + "Country, " + GetParamSyntax()  + "PROFILECODE);";
			return cmd;
		}
		protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
		{

			IDbCommand cmd = CreateParameters(ResetDictionaryNulls(param));	
			cmd.CommandType = CommandType.Text;
			// The row to change is picked by its own ID; the values come from the row.
			cmd.CommandText = "UPDATE Companies_Countries SET CompanyCode=" + GetParamSyntax()  + "CompanyCode, Country=" + GetParamSyntax()  + "Country, PROFILECODE=" + GetParamSyntax()  + "PROFILECODE WHERE ID=" + GetParamSyntax()  + "ID;";
			// Bound to the Current version, the values each modified row holds now.
			BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Current);
			return cmd;
		}
		protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
		{

			IDbCommand cmd = CreateParameters(ResetDictionaryNulls(param));	
			cmd.CommandType = CommandType.Text;
			// Deletes by the ID of the deleted row.
			cmd.CommandText = "DELETE FROM Companies_Countries WHERE ID=" + GetParamSyntax()  + "ID;";
			// Bound to the Original version, since deleted rows have no Current one.
			BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Original);
			return cmd;
		}

		#endregion 

		#region "PROPERTIES"
		public virtual int ID
		{
			// A null row or DBNull ID makes the cast fail, giving 0.
			get	{ try {return (int)currentRow[ColumnNames.ID];} catch { return 0;}}
			// Changes only param; the row's ID column stays as loaded.
			set	{ param[GetParamSyntax()  + "ID"] = value;}
		}
		public virtual string CompanyCode
		{
			// A missing row or DBNull value gives an empty string instead of throwing.
			get	{ try {return (string)currentRow[ColumnNames.CompanyCode];} catch { return "";}}
			set	{ currentRow[ColumnNames.CompanyCode] = value; param[GetParamSyntax()  + "CompanyCode"] = value;}
		}
		public virtual string Country
		{
			get	{ try {return (string)currentRow[ColumnNames.Country];} catch { return "";}}
			set	{ currentRow[ColumnNames.Country] = value; param[GetParamSyntax()  + "Country"] = value;}
		}
		public virtual string PROFILECODE
		{
			get	{ try {return (string)currentRow[ColumnNames.PROFILECODE];} catch { return "";}}
			set	{ currentRow[ColumnNames.PROFILECODE] = value; param[GetParamSyntax()  + "PROFILECODE"] = value;}
		}
		#endregion

	}
}
