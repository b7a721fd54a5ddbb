/*
 * Reads and writes rows of PCBREF_TBL_MY through one DataSet whose first table acts as a working
 * copy, with the typed properties reading and writing a single current row. Loads fill that table,
 * and AddNew appends a blank row, first fetching an empty result to get the column layout if no
 * table exists yet. Setters write both the current row and the matching param entry. Save sends
 * the table's pending added, changed and deleted rows through a fresh adapter, using the optional
 * connection and transaction, and then resets param. Rewind and MoveNext walk the table's default
 * view to move the cursor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Lorrerex.PayrollScript;

namespace Lorrerex.PayrollCore.DataAccess
{	
	/// <summary>
	/// Data access for table PCBREF_TBL_MY. It keeps one DataSet, a cursor (currentRow) and a param
	/// dictionary from which insert, update and delete statements are created.
	/// Instances hold mutable state and are meant to be used one at a time.
	/// </summary>
	public class _PCBREF_TBL_MY:Lorrerex.PayrollCore.Connection.myDBConnect
	{
		/// <summary>
		/// Column name constants that match the string indexers used by the properties, so callers
		/// can read the DataTable directly without spelling the names by hand.
		/// </summary>
		public class ColumnNames {
			public const string ID = "ID";
			public const string YEAR = "YEAR";
			public const string REFUND_CODE = "REFUND_CODE";
			public const string DESCRIPTION = "DESCRIPTION";
			public const string CATEGORY = "CATEGORY";
			public const string TYPE = "TYPE";
			public const string LINE_NO = "LINE_NO";
			public const string MAX_REFUND = "MAX_REFUND";
			public const string STATUS = "STATUS";
			public const string IS_GROUP = "IS_GROUP";
			public const string GROUP_CODE = "GROUP_CODE";
		}
		/// <summary>
		/// Set by the two-argument constructor. A null transaction leaves every command outside any
		/// transaction, and a null connection makes GetConnection fall back to ActiveConnection.
		/// </summary>
		public IDbTransaction transaction;
		/// <summary>
		/// Replaced by each load and by Save, so it only ever holds the adapter from the most
		/// recent operation.
		/// </summary>
		public IDbDataAdapter dataAdapter;
		public IDbConnection connection;

		/// <summary>
		/// The condition never matches, so filling with this query returns no rows but still
		/// creates the table with the real column layout, which AddNew needs before it can call
		/// NewRow.
		/// </summary>
		string SelectSQL	= "SELECT * FROM PCBREF_TBL_MY WHERE 1 = 0";
		DataRow currentRow	= null;
		/// <summary>
		/// Stays null until Rewind finds at least one row, so MoveNext returns false before any
		/// Rewind.
		/// </summary>
		IEnumerator enumerator	= null;
		/// <summary>
		/// Loads append into Tables[0] rather than replacing it, so rows pile up across calls until
		/// ClearDataSet empties them.
		/// </summary>
		protected DataSet dataSet	= new DataSet();
		/// <summary>
		/// Keys are the provider parameter prefix plus the column name. Setters copy each assigned
		/// value here; Save binds each row's own column values to its commands.
		/// </summary>
		public Dictionary<string, object> param	= new Dictionary<string, object>();

		/// <summary>
		/// Seeds one null entry per column under the provider-prefixed key, so param carries the
		/// full key set before any setter or Save runs.
		/// </summary>
		public _PCBREF_TBL_MY() : base()
		{
			param.Add(GetParamSyntax() + "ID", null);
			param.Add(GetParamSyntax() + "YEAR", null);
			param.Add(GetParamSyntax() + "REFUND_CODE", null);
			param.Add(GetParamSyntax() + "DESCRIPTION", null);
			param.Add(GetParamSyntax() + "CATEGORY", null);
			param.Add(GetParamSyntax() + "TYPE", null);
			param.Add(GetParamSyntax() + "LINE_NO", null);
			param.Add(GetParamSyntax() + "MAX_REFUND", null);
			param.Add(GetParamSyntax() + "STATUS", null);
			param.Add(GetParamSyntax() + "IS_GROUP", null);
			param.Add(GetParamSyntax() + "GROUP_CODE", null);
		}
		/// <summary>
		/// Chains to the parameterless constructor first, so param is already seeded when the
		/// connection and transaction are stored.
		/// </summary>
		public _PCBREF_TBL_MY (IDbConnection aConnection, IDbTransaction aTransaction) : this()
		{
			this.transaction	= aTransaction;
			this.connection		= aConnection;
		}
		/// <summary>
		/// Resets numeric keys to 0 and text keys to "" instead of null. Save calls this only after
		/// the adapter update succeeds, so the values assigned before a failed Save remain in
		/// param.
		/// </summary>
		public virtual void InitializeParam() {
			param[GetParamSyntax() +"ID"]	= 0;
			param[GetParamSyntax() +"YEAR"]	= "";
			param[GetParamSyntax() +"REFUND_CODE"]	= "";
			param[GetParamSyntax() +"DESCRIPTION"]	= "";
			param[GetParamSyntax() +"CATEGORY"]	= "";
			param[GetParamSyntax() +"TYPE"]	= "";
			param[GetParamSyntax() +"LINE_NO"]	= "";
			param[GetParamSyntax() +"MAX_REFUND"]	= 0;
			param[GetParamSyntax() +"STATUS"]	= "";
			param[GetParamSyntax() +"IS_GROUP"]	= "";
			param[GetParamSyntax() +"GROUP_CODE"]	= "";
		}
		public virtual void AddNew() {
			// The schema query runs only on the first AddNew of an empty instance. After a load
			// the table already exists, and the new row is appended beside the loaded rows.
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

			// NewRow takes the table's columns, and Rows.Add gives the row the Added state that
			// Save later detects. The new row also becomes current, so the setters write into it.
			currentRow	= dataSet.Tables[0].NewRow();
			dataSet.Tables[0].Rows.Add(currentRow);
		}
		/// <summary>
		/// Returns true if the table holds any row after the fill. Rows from earlier loads are
		/// kept, so repeating LoadAll adds a second copy of every row.
		/// </summary>
		public virtual bool LoadAll() {
			bool result	= false;
			// This overload of GetAdapter builds its own select command from the SQL and
			// connection string, so only the transaction is attached afterwards.
			dataAdapter		= GetAdapter("SELECT * FROM PCBREF_TBL_MY;", CONNECTSTRING);
			dataAdapter.SelectCommand.Transaction = GetTransaction();
			dataAdapter.Fill(dataSet);
			if(dataSet.Tables[0].Rows.Count > 0) {
				currentRow	= dataSet.Tables[0].Rows[0];
				result		= true;
			}
			// Replaces the row chosen above with the first row of the default view and primes the
			// enumerator, so a following MoveNext goes to the second row.
			Rewind();
			return result;
		}
		/// <summary>
		/// Both key parts are bound as parameters rather than spliced into the SQL. The enumerator
		/// is left untouched, so MoveNext keeps following the previous Rewind, not this load.
		/// </summary>
		public virtual bool LoadByKey(string aYear, string aRefundCode) {
			bool result	= false;
			Dictionary<string, object> loadKey	= new Dictionary<string, object>();
			loadKey.Add(GetParamSyntax() + "YEAR", aYear);
			loadKey.Add(GetParamSyntax() + "REFUND_CODE", aRefundCode);

			IDbCommand cmd	= CreateParameters(loadKey);
			
			cmd.Connection	= GetConnection();
			cmd.CommandType	= CommandType.Text;
			cmd.CommandText	= @"SELECT * FROM PCBREF_TBL_MY WHERE YEAR = " + GetParamSyntax() +"YEAR " +
				"  AND REFUND_CODE = " + GetParamSyntax() +"REFUND_CODE;";
			cmd.Transaction		= GetTransaction();
			dataAdapter			= GetAdapter();
			dataAdapter.SelectCommand	= cmd;

			dataAdapter.Fill(dataSet);
			// The check and the cursor both look at the whole table, including rows kept from
			// earlier loads, not only the rows this fill added.
			if(dataSet.Tables[0].Rows.Count > 0) {
				currentRow	= dataSet.Tables[0].Rows[0];
				result		= true;
			}
			loadKey.Clear();
			return result;
		}
		
		/// <summary>
		/// The loop only records which kinds of change exist. Insert, update and delete commands
		/// are then attached just for those kinds, because the adapter needs a command for each row
		/// state it meets. Every command is built from param, with each parameter bound to its
		/// column, so every row is written with its own values.
		/// </summary>
		public virtual void Save() {
			bool added		= false;
			bool modified	= false;
			bool deleted	= false;
			try{
			// The loop only sets flags. Unchanged and detached rows set none, so a table with
			// nothing pending builds no commands at all.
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
				dataAdapter.InsertCommand				= CreateInsertCommand(param);
				dataAdapter.InsertCommand.Connection	= GetConnection();
				dataAdapter.InsertCommand.Transaction	= GetTransaction();
			}
			if(modified) {
				// Update and delete receive param after ResetDictionaryNulls, while insert
				// receives param unchanged.
				dataAdapter.UpdateCommand				= CreateUpdateCommand(ResetDictionaryNulls(param));
				dataAdapter.UpdateCommand.Connection	= GetConnection();
				dataAdapter.UpdateCommand.Transaction	= GetTransaction();
			}
			if(deleted) {
				dataAdapter.DeleteCommand				= CreateDeleteCommand(ResetDictionaryNulls(param));
				dataAdapter.DeleteCommand.Connection	= GetConnection();
				dataAdapter.DeleteCommand.Transaction	= GetTransaction();
			}
			// The adapter runs the matching command for each changed row. By the standard
			// DbDataAdapter behaviour, successful rows then accept their changes: added and
			// modified rows become Unchanged and deleted rows leave the table.
			dataAdapter.Update(dataSet);
			InitializeParam();
			}catch(Exception ex)
			{
				// The rethrown exception keeps only the original message text, so callers catch a
				// plain Exception whatever the provider raised.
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
		/// An Added row that was never saved is removed from the table at once. Any other row is
		/// only marked Deleted until Save, and while it stays current the getters fall back to
		/// their defaults because its values can no longer be read.
		/// </summary>
		public virtual void DeleteCurrentRow() {
			if(currentRow != null) {
				currentRow.Delete();
			}
		}
		/// <summary>
		/// Reports Detached when no row is current, for example before any load or after Rewind on
		/// an empty table.
		/// </summary>
		public DataRowState RowState() {
			if(dataSet.Tables[0] != null && currentRow != null) {
				return currentRow.RowState;
			}
			else {
				return DataRowState.Detached;
			}
		}
		/// <summary>
		/// Counts the default view, which leaves out rows marked Deleted. For example, 5 loaded
		/// rows with one deleted give 4 here, while Rows.Count is still 5.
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
		/// Iterates the default view rather than Rows, so rows marked for deletion are skipped,
		/// matching RowCount.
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
		
		/// <summary>
		/// Typical use is Rewind, read, then loop while MoveNext is true. With 3 rows, MoveNext
		/// returns true twice and then false, leaving the cursor on the last row.
		/// </summary>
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
		/// Clear removes the rows but keeps the table and its columns, so the result is true only
		/// once some load or AddNew has created the table. The cursor and enumerator are not reset
		/// here.
		/// </summary>
		public bool ClearDataSet() {
			bool result	= false;
			dataSet.Clear();
			if(dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
				result	= true;
			return result;
		}

		/// <summary>
		/// Returns the live DataSet, not a copy, so edits made through it are picked up by the next
		/// Save.
		/// </summary>
		public DataSet GetDataSet {
			get {
				return dataSet;
			}
		}

		/// <summary>
		/// ID is not in the column list, so the insert never supplies it. The parameters are bound
		/// against the Current version of each row.
		/// </summary>
		protected IDbCommand CreateInsertCommand(Dictionary<string, object> param) {
			IDbCommand result	= CreateParameters(param);
			result.CommandType	= CommandType.Text;

			result.CommandText	= @"INSERT INTO PCBREF_TBL_MY ("
				+ "   YEAR,"
				+ "   REFUND_CODE,"
				+ "   DESCRIPTION,"
				+ "   CATEGORY,"
				+ "   TYPE,"
				+ "   LINE_NO,"
				+ "   MAX_REFUND,"
				+ "   STATUS,"
				+ "   IS_GROUP,"
				+ "   GROUP_CODE"
				+ "  ) VALUES ( "
				+  GetParamSyntax() +"YEAR, "
				+  GetParamSyntax() +"REFUND_CODE, "
				+  GetParamSyntax() +"DESCRIPTION, "
				+  GetParamSyntax() +"CATEGORY, "
				+  GetParamSyntax() +"TYPE, "
				+  GetParamSyntax() +"LINE_NO, "
				+  GetParamSyntax() +"MAX_REFUND, "
				+  GetParamSyntax() +"STATUS, "
				+  GetParamSyntax() +"IS_GROUP, "
				+  GetParamSyntax() +"GROUP_CODE);";
			BindToColumns(result, dataSet.Tables[0], DataRowVersion.Current);
			return result;
		}

		protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param) {
			IDbCommand result	= CreateParameters(param);
			result.CommandType	= CommandType.Text;
			
			// Matches on the ID of the row being saved.
			result.CommandText	= "UPDATE PCBREF_TBL_MY SET"
				+ "   YEAR = " + GetParamSyntax() +"YEAR,"
				+ "   REFUND_CODE = " + GetParamSyntax() +"REFUND_CODE,"
				+ "   DESCRIPTION = " + GetParamSyntax() +"DESCRIPTION,"
				+ "   CATEGORY = " + GetParamSyntax() +"CATEGORY,"
				+ "   TYPE = " + GetParamSyntax() +"TYPE,"
				+ "   LINE_NO = " + GetParamSyntax() +"LINE_NO,"
				+ "   MAX_REFUND = " + GetParamSyntax() +"MAX_REFUND,"
				+ "   STATUS = " + GetParamSyntax() +"STATUS,"
				+ "   IS_GROUP = " + GetParamSyntax() +"IS_GROUP,"
				+ "   GROUP_CODE = " + GetParamSyntax() +"GROUP_CODE"
				+ " WHERE ID = " + GetParamSyntax()+"ID;";
			BindToColumns(result, dataSet.Tables[0], DataRowVersion.Current);
			return result;
		}

		protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param) {
			IDbCommand result	= CreateParameters(param);
			result.CommandType	= CommandType.Text;
			
			result.CommandText	= "DELETE FROM PCBREF_TBL_MY WHERE ID = " + GetParamSyntax()+"ID;" ;
			// Deleted rows no longer have a Current version, so the delete command binds against
			// the Original one to reach the stored ID.
			BindToColumns(result, dataSet.Tables[0], DataRowVersion.Original);
			return result;
		}
		
		
		
		// -----------------------------------------------------------
		// Field: ID
		// Type: Int32
		// -----------------------------------------------------------
		public virtual int ID {
			// Any failure, including no current row, a DBNull value or a deleted current row,
			// returns 0. ID has no setter on this class.
			get {
				try {
					return (int)currentRow["ID"];
				}
				catch {
					return 0;
				}
			}
		}
		// -----------------------------------------------------------
		// Field: YEAR
		// Type: String
		// -----------------------------------------------------------
		public virtual string YEAR {
			get {
				try {
					// A failed cast, such as DBNull in the column, returns "" instead of throwing,
					// so an empty string cannot be told apart from a missing value.
					return (string)currentRow["YEAR"];
				}
				catch {
					return "";
				}
			}
			// The setter has no null guard, so it throws unless a row is current from AddNew, a
			// load or Rewind. The value also goes into param under the prefixed key.
			set {
				currentRow["YEAR"] = value;
				param[GetParamSyntax() +"YEAR"] = value;
			}
		}
		// -----------------------------------------------------------
		// Field: REFUND_CODE
		// Type: String
		// -----------------------------------------------------------
		public virtual string REFUND_CODE {
			get {
				try {
					return (string)currentRow["REFUND_CODE"];
				}
				catch {
					return "";
				}
			}
			set {
				currentRow["REFUND_CODE"] = value;
				param[GetParamSyntax() +"REFUND_CODE"] = value;
			}
		}
		// -----------------------------------------------------------
		// Field: DESCRIPTION
		// Type: String
		// -----------------------------------------------------------
		public virtual string DESCRIPTION {
			get {
				try {
					return (string)currentRow["DESCRIPTION"];
				}
				catch {
					return "";
				}
			}
			set {
				currentRow["DESCRIPTION"] = value;
				param[GetParamSyntax() +"DESCRIPTION"] = value;
			}
		}
		// -----------------------------------------------------------
		// Field: CATEGORY
		// Type: String
		// -----------------------------------------------------------
		public virtual string CATEGORY {
			get {
				try {
					return (string)currentRow["CATEGORY"];
				}
				catch {
					return "";
				}
			}
			set {
				currentRow["CATEGORY"] = value;
				param[GetParamSyntax() +"CATEGORY"] = value;
			}
		}
		// -----------------------------------------------------------
		// Field: TYPE
		// Type: String
		// -----------------------------------------------------------
		public virtual string TYPE {
			get {
				try {
					return (string)currentRow["TYPE"];
				}
				catch {
					return "";
				}
			}
			set {
				currentRow["TYPE"] = value;
				param[GetParamSyntax() +"TYPE"] = value;
			}
		}
		// -----------------------------------------------------------
		// Field: LINE_NO
		// Type: String
		// -----------------------------------------------------------
		public virtual string LINE_NO {
			get {
				try {
					// LINE_NO is read and written as a string, not a number.
					return (string)currentRow["LINE_NO"];
				}
				catch {
					return "";
				}
			}
			set {
				currentRow["LINE_NO"] = value;
				param[GetParamSyntax() +"LINE_NO"] = value;
			}
		}
		// -----------------------------------------------------------
		// Field: MAX_REFUND
		// Type: Double
		// -----------------------------------------------------------
		public virtual double MAX_REFUND {
			get {
				try {
					// Unboxes straight to double, so any stored value that is not a boxed double
					// fails the cast and reads as 0.
					return (double)currentRow["MAX_REFUND"];
				}
				catch {
					return 0;
				}
			}
			set {
				currentRow["MAX_REFUND"] = value;
				param[GetParamSyntax() +"MAX_REFUND"] = value;
			}
		}
		// -----------------------------------------------------------
		// Field: STATUS
		// Type: String
		// -----------------------------------------------------------
		public virtual string STATUS {
			get {
				try {
					return (string)currentRow["STATUS"];
				}
				catch {
					return "";
				}
			}
			set {
				currentRow["STATUS"] = value;
				param[GetParamSyntax() +"STATUS"] = value;
			}
		}
		// -----------------------------------------------------------
		// Field: IS_GROUP
		// Type: String
		// -----------------------------------------------------------
		public virtual string IS_GROUP {
			get {
				try {
					return (string)currentRow["IS_GROUP"];
				}
				catch {
					return "";
				}
			}
			set {
				currentRow["IS_GROUP"] = value;
				param[GetParamSyntax() +"IS_GROUP"] = value;
			}
		}
		// -----------------------------------------------------------
		// Field: GROUP_CODE
		// Type: String
		// -----------------------------------------------------------
		public virtual string GROUP_CODE {
			get {
				try {
					return (string)currentRow["GROUP_CODE"];
				}
				catch {
					return "";
				}
			}
			set {
				currentRow["GROUP_CODE"] = value;
				param[GetParamSyntax() +"GROUP_CODE"] = value;
			}
		}
	}
}
