/*
 * Reads and writes public-holiday rows of the PUBLIC table through one DataSet, with a cursor and
 * typed properties over a single current row. AddNew, the loads, Save and the cursor methods work
 * as in _PCBREF_TBL_MY: loads append into the first table, setters mirror values into param, and
 * Save sends pending row changes through a fresh adapter. Unlike that class, each LoadByKey
 * overload records the row count before filling and points the cursor at the first row that fill
 * added. Table and column names that are also SQL keywords are bracketed in every statement.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace Lorrerex.PayrollCore.DataAccess
{	
	/// <summary>
	/// Data access for table PUBLIC, which holds public holidays. It uses the same DataSet, cursor
	/// and param pattern as the other record class, so the same rules on accumulating loads
	/// apply.
	/// </summary>
	public class _PUBLIC:Lorrerex.PayrollCore.Connection.myDBConnect
	{
		/// <summary>
		/// Constants for the five column names. DATE, DESC and STATE also need brackets inside SQL
		/// text.
		/// </summary>
		public class ColumnNames {
			public const string FINPERIOD = "FINPERIOD";
			public const string DATE = "DATE";
			public const string DESC = "DESC";
			public const string STATE = "STATE";
			public const string ID = "ID";
		}
		public IDbTransaction transaction;
		public IDbDataAdapter dataAdapter;
		public IDbConnection connection;

		/// <summary>
		/// Bracketed because PUBLIC is a reserved word in SQL Server, and the impossible condition
		/// fetches only the column layout for AddNew.
		/// </summary>
		string SelectSQL	    = "SELECT * FROM [PUBLIC] WHERE 1=0";
		DataRow currentRow	    = null;
		IEnumerator enumerator	= null;
		protected DataSet dataSet	= new DataSet();
		/// <summary>
		/// One entry per column under the provider-prefixed key. Setters copy values in, and Save
		/// passes the dictionary to the command builders.
		/// </summary>
		public Dictionary<string, object> param	= new Dictionary<string, object>();

		/// <summary>
		/// Seeds every key with null, including ID, which has no setter and so changes only through
		/// InitializeParam.
		/// </summary>
		public _PUBLIC() : base()
		{
			param.Add(GetParamSyntax() + "FINPERIOD", null);
			param.Add(GetParamSyntax() + "DATE", null);
			param.Add(GetParamSyntax() + "DESC", null);
			param.Add(GetParamSyntax() + "STATE", null);
			param.Add(GetParamSyntax() + "ID", null);
		}
		public _PUBLIC(IDbConnection connection, IDbTransaction transaction) : this()
		{
			this.transaction	= transaction;
			this.connection		= connection;
		}
		/// <summary>
		/// DATE is not reset here, so the last assigned date stays in param.
		/// </summary>
		public virtual void InitializeParam() {
			param[GetParamSyntax() +"FINPERIOD"]	= "";
			param[GetParamSyntax() +"DESC"]	= "";
			param[GetParamSyntax() +"STATE"]	= "";
			param[GetParamSyntax() +"ID"]	= 0;
		}
		/// <summary>
		/// The schema fill runs only while no table exists. Later calls append new Added rows to
		/// the same table.
		/// </summary>
		public virtual void AddNew() {
			if(dataSet.Tables.Count == 0) {
				IDbCommand cmd			= GetCommand();
				cmd.Connection			= GetConnection();
				cmd.CommandType			= CommandType.Text;
				cmd.Transaction			= GetTransaction();
				cmd.CommandText			= SelectSQL;
				dataAdapter				= GetAdapter();
				dataAdapter.SelectCommand	= cmd;
				dataAdapter.Fill(dataSet);
			}

			currentRow	= dataSet.Tables[0].NewRow();
			dataSet.Tables[0].Rows.Add(currentRow);
		}
		public virtual bool LoadAll() {
			bool result	= false;
			// Builds its adapter from the SQL and GetConnectString, then attaches only the
			// transaction to the generated select command.
			dataAdapter		= GetAdapter("SELECT * FROM [PUBLIC];", GetConnectString);
			dataAdapter.SelectCommand.Transaction = GetTransaction();
			dataAdapter.Fill(dataSet);
			if(dataSet.Tables[0].Rows.Count > 0) {
				currentRow	= dataSet.Tables[0].Rows[0];
				result		= true;
			}
			// Moves the cursor to the first row of the default view and primes MoveNext,
			// overriding the row picked just above.
			Rewind();
			return result;
		}
		/// <summary>
		/// Matches on all four values. The date is passed as a DateTime parameter, so no date text
		/// formatting is involved.
		/// </summary>
		public virtual bool LoadByKey(string sFinPeriod, DateTime dDate, string sDesc, string sState) {
			bool result	= false;
			Dictionary<string, object> loadKey	= new Dictionary<string, object>();
			loadKey.Add(GetParamSyntax() + "FINPERIOD", sFinPeriod);
			loadKey.Add(GetParamSyntax() + "DATE", dDate);
			loadKey.Add(GetParamSyntax() + "DESC", sDesc);
			loadKey.Add(GetParamSyntax() + "STATE", sState);

			IDbCommand cmd	= CreateParameters(loadKey);
			
			cmd.Connection	= GetConnection();
			cmd.CommandType	= CommandType.Text;
			cmd.CommandText	= @"SELECT * FROM [PUBLIC] WHERE FINPERIOD=" + GetParamSyntax() +"FINPERIOD AND [DATE]=" + GetParamSyntax() +"DATE AND [DESC]=" + GetParamSyntax() +"DESC AND [STATE]=" + GetParamSyntax() +"STATE;";
			cmd.Transaction	= GetTransaction();
			dataAdapter		= GetAdapter();
			dataAdapter.SelectCommand	= cmd;

			// Counting first lets the cursor land on the first new row. For example, with 3 rows
			// already held and 2 matches, Rows.Count becomes 5 and the cursor goes to Rows[3].
			int before	= dataSet.Tables.Count > 0 ? dataSet.Tables[0].Rows.Count : 0;
			dataAdapter.Fill(dataSet);
			if(dataSet.Tables[0].Rows.Count > before) {
				currentRow	= dataSet.Tables[0].Rows[before];
				result		= true;
			}
			loadKey.Clear();
			return result;
		}
		/// <summary>
		/// Same as the four-part key but without DESC, so several holidays on one date and state
		/// can all load. Only the first row this load adds becomes current.
		/// </summary>
		public virtual bool LoadByKey(string sFinPeriod, DateTime dDate, string sState) {
			bool result	= false;
			Dictionary<string, object> loadKey	= new Dictionary<string, object>();
			loadKey.Add(GetParamSyntax() + "FINPERIOD", sFinPeriod);
			loadKey.Add(GetParamSyntax() + "DATE", dDate);
			loadKey.Add(GetParamSyntax() + "STATE", sState);

			IDbCommand cmd	= CreateParameters(loadKey);
			
			cmd.Connection	= GetConnection();
			cmd.CommandType	= CommandType.Text;
			cmd.CommandText	= @"SELECT * FROM [PUBLIC] WHERE FINPERIOD=" + GetParamSyntax() +"FINPERIOD AND [DATE]=" + GetParamSyntax() +"DATE AND [STATE]=" + GetParamSyntax() +"STATE;";
			cmd.Transaction	= GetTransaction();
			dataAdapter		= GetAdapter();
			dataAdapter.SelectCommand	= cmd;

			int before	= dataSet.Tables.Count > 0 ? dataSet.Tables[0].Rows.Count : 0;
			dataAdapter.Fill(dataSet);
			if(dataSet.Tables[0].Rows.Count > before) {
				currentRow	= dataSet.Tables[0].Rows[before];
				result		= true;
			}
			loadKey.Clear();
			return result;
		}
		/// <summary>
		/// Here FINPERIOD is taken as an int, while the other overloads and the FINPERIOD property
		/// use a string.
		/// </summary>
		public virtual bool LoadByKey(int sFinPeriod, string sState) {
			bool result	= false;
			Dictionary<string, object> loadKey	= new Dictionary<string, object>();
			loadKey.Add(GetParamSyntax() + "STATE", sState);
			loadKey.Add(GetParamSyntax() + "FINPERIOD", sFinPeriod);

			IDbCommand cmd	= CreateParameters(loadKey);
			
			cmd.Connection	= GetConnection();
			cmd.CommandType	= CommandType.Text;
			// ISNULL turns a NULL STATE into '', so passing "" as sState also matches rows whose
			// state is NULL.
			cmd.CommandText	= @"SELECT * FROM [PUBLIC] WHERE FINPERIOD=" + GetParamSyntax() +"FINPERIOD AND ISNULL([STATE],'')=" + GetParamSyntax() +"STATE;";
			cmd.Transaction	= GetTransaction();
			dataAdapter		= GetAdapter();
			dataAdapter.SelectCommand	= cmd;

			int before	= dataSet.Tables.Count > 0 ? dataSet.Tables[0].Rows.Count : 0;
			dataAdapter.Fill(dataSet);
			if(dataSet.Tables[0].Rows.Count > before) {
				currentRow	= dataSet.Tables[0].Rows[before];
				result		= true;
			}
			loadKey.Clear();
			return result;
		}
		/// <summary>
		/// Returns false when this load finds no row, whatever rows earlier loads left in the
		/// table.
		/// </summary>
		public virtual bool LoadByKey(int iID) {
			bool result	= false;
			Dictionary<string, object> loadKey	= new Dictionary<string, object>();
			loadKey.Add(GetParamSyntax() + "ID", iID);

			IDbCommand cmd	= CreateParameters(loadKey);
			
			cmd.Connection	= GetConnection();
			cmd.CommandType	= CommandType.Text;
			cmd.CommandText	= @"SELECT * FROM [PUBLIC] WHERE ID=" + GetParamSyntax() +"ID;";
			cmd.Transaction	= GetTransaction();
			dataAdapter		= GetAdapter();
			dataAdapter.SelectCommand	= cmd;

			int before	= dataSet.Tables.Count > 0 ? dataSet.Tables[0].Rows.Count : 0;
			dataAdapter.Fill(dataSet);
			if(dataSet.Tables[0].Rows.Count > before) {
				currentRow	= dataSet.Tables[0].Rows[before];
				result		= true;
			}
			loadKey.Clear();
			return result;
		}
		/// <summary>
		/// As in the other record class, the commands are attached only for the row states present,
		/// and every statement takes its values from the columns of each row being saved.
		/// </summary>
		public virtual void Save() {
			bool added		= false;
			bool modified	= false;
			bool deleted	= false;
			try{
			if(dataSet.Tables[0].Rows.Count > 0) {
				foreach (DataRow row in dataSet.Tables[0].Rows) {
					switch (row.RowState) {
						case DataRowState.Added:
							added	= true;
							break;
						case DataRowState.Modified:
							modified	= true;
							break;
						case DataRowState.Deleted:
							deleted	= true;
							break;
					}
				}
			}
			
			dataAdapter			= GetAdapter();
			if(added) {
				// Insert receives param as it stands, while update and delete get it after
				// ResetDictionaryNulls.
				dataAdapter.InsertCommand				= CreateInsertCommand(param);
				dataAdapter.InsertCommand.Connection	= GetConnection();
				dataAdapter.InsertCommand.Transaction	= GetTransaction();
			}
			if(modified) {
				dataAdapter.UpdateCommand				= CreateUpdateCommand(ResetDictionaryNulls(param));
				dataAdapter.UpdateCommand.Connection	= GetConnection();
				dataAdapter.UpdateCommand.Transaction	= GetTransaction();
			}
			if(deleted) {
				dataAdapter.DeleteCommand				= CreateDeleteCommand(ResetDictionaryNulls(param));
				dataAdapter.DeleteCommand.Connection	= GetConnection();
				dataAdapter.DeleteCommand.Transaction	= GetTransaction();
			}
			// On success, saved rows accept their changes: Added and Modified rows become
			// Unchanged and Deleted rows are removed.
			dataAdapter.Update(dataSet);
			// Runs only after a successful update. On failure, param keeps the values that were
			// set.
			InitializeParam();
			}catch(Exception ex)
			{
				throw new Exception("Error found with details: \n\t" + ex.Message);
			}
		}
		public IDbConnection GetConnection () {
			if (connection!=null) return connection;
			return ActiveConnection;
		}
		public IDbTransaction GetTransaction() {
			return transaction;
		}
		/// <summary>
		/// Removes an unsaved Added row outright. Otherwise the row is marked Deleted, and Save
		/// issues the DELETE by its original ID.
		/// </summary>
		public virtual void DeleteCurrentRow() {
			if(currentRow != null) {
				currentRow.Delete();
			}
		}
		public DataRowState RowState() {
			if(dataSet.Tables[0] != null && currentRow != null) {
				return currentRow.RowState;
			}
			else {
				return DataRowState.Detached;
			}
		}
		/// <summary>
		/// Counts only rows visible in the default view, so rows marked Deleted are excluded.
		/// </summary>
		public int RowCount {
			get {
				int result	= 0;
				if(dataSet.Tables.Count > 0 && dataSet.Tables[0] != null) {
					result	= dataSet.Tables[0].DefaultView.Count;
				}
				return result;
			}
		}

		/// <summary>
		/// The cursor and MoveNext both walk DefaultView, so deleted rows are skipped during
		/// iteration.
		/// </summary>
		public void Rewind(){
			currentRow	= null;
			enumerator	= null;
			if(dataSet.Tables[0] != null) {
				if (dataSet.Tables[0].DefaultView.Count >0) {
					enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
					enumerator.MoveNext();
					DataRowView drv	= enumerator.Current as DataRowView;
					currentRow		= drv.Row;
				}
			}
		}
		
		public bool MoveNext(){
			bool result = false;
			if(enumerator != null && enumerator.MoveNext()) {
				DataRowView drv	= enumerator.Current as DataRowView;
				currentRow		= drv.Row;
				result			= true;
			}
			return result;
		}

		/// <summary>
		/// Rows go but the table schema stays, so a later AddNew skips the schema query. Call
		/// Rewind or AddNew afterwards to reset the cursor.
		/// </summary>
		public bool ClearDataSet() {
			bool result	= false;
			dataSet.Clear();
			if(dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
				result	= true;
			return result;
		}

		public DataSet GetDataSet {
			get {
				return dataSet;
			}
		}

		/// <summary>
		/// ID is left out of the column list, so inserts do not supply it. Parameters are bound to
		/// each row's Current values.
		/// </summary>
		protected IDbCommand CreateInsertCommand(Dictionary<string, object> param) {
			IDbCommand result	= CreateParameters(param);
			result.CommandType	= CommandType.Text;

			result.CommandText	= @"INSERT INTO [PUBLIC] (FINPERIOD, [DATE], [DESC], [STATE]) VALUES (" + GetParamSyntax() +"FINPERIOD, " + GetParamSyntax() +"DATE, " + GetParamSyntax() +"DESC, " + GetParamSyntax() +"STATE);";
			BindToColumns(result, dataSet.Tables[0], DataRowVersion.Current);
			return result;
		}

		protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param) {
			IDbCommand result	= CreateParameters(param);
			result.CommandType	= CommandType.Text;
			
			// Matches on the ID of the row being saved.
			result.CommandText	= "UPDATE [PUBLIC] SET FINPERIOD=" + GetParamSyntax() +"FINPERIOD, [DATE]=" + GetParamSyntax() +"DATE, [DESC]=" + GetParamSyntax() +"DESC, [STATE]=" + GetParamSyntax() +"STATE WHERE ID=" + GetParamSyntax()+"ID;";
			BindToColumns(result, dataSet.Tables[0], DataRowVersion.Current);
			return result;
		}

		protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param) {
			IDbCommand result	= CreateParameters(param);
			result.CommandType	= CommandType.Text;
			
			result.CommandText	= "DELETE FROM [PUBLIC] WHERE ID = " + GetParamSyntax()+"ID;";
			// The Original version is used because a row marked Deleted has no Current values to
			// bind.
			BindToColumns(result, dataSet.Tables[0], DataRowVersion.Original);
			return result;
		}
		
		
		
		// -----------------------------------------------------------
		// Field: FINPERIOD
		// Type: String
		// -----------------------------------------------------------
		public virtual string FINPERIOD {
			get {
				try {
					return (string)currentRow["FINPERIOD"];
				}
				catch {
					return "";
				}
			}
			set {
				currentRow["FINPERIOD"] = value;
				param[GetParamSyntax() +"FINPERIOD"] = value;
			}
		}
		// -----------------------------------------------------------
		// Field: DATE
		// Type: DateTime
		// -----------------------------------------------------------
		public virtual DateTime DATE {
			// Falls back to 1 January 1900 when there is no row or the value is DBNull. The text
			// reads the same whether the culture puts the day or the month first.
			get {
				try {
					return (DateTime)currentRow["DATE"];
				}
				catch {
					return DateTime.Parse("01/01/1900");
				}
			}
			// Setting DATE updates both the row and param. InitializeParam does not clear the
			// param entry afterwards.
			set {
				currentRow["DATE"] = value;
				param[GetParamSyntax() +"DATE"] = value;
			}
		}
		// -----------------------------------------------------------
		// Field: DESC
		// Type: String
		// -----------------------------------------------------------
		public virtual string DESC {
			get {
				try {
					return (string)currentRow["DESC"];
				}
				catch {
					return "";
				}
			}
			set {
				currentRow["DESC"] = value;
				param[GetParamSyntax() +"DESC"] = value;
			}
		}
		// -----------------------------------------------------------
		// Field: STATE
		// Type: String
		// -----------------------------------------------------------
		public virtual string STATE {
			get {
				try {
					// A NULL STATE reads as "", which matches how the ISNULL load treats it.
					return (string)currentRow["STATE"];
				}
				catch {
					return "";
				}
			}
			set {
				currentRow["STATE"] = value;
				param[GetParamSyntax() +"STATE"] = value;
			}
		}
		// -----------------------------------------------------------
		// Field: ID
		// Type: Int32
		// -----------------------------------------------------------
		public virtual int ID {
			// Read-only here. Any failure, such as no current row, returns 0, which LoadByKey(int)
			// can then be given.
			get {
				try {
					return (int)currentRow["ID"];
				}
				catch {
					return 0;
				}
			}
		}
	}
}
