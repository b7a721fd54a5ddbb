using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
namespace Lorrerex.PayrollCore.DataAccess
{
	/// <summary>
	/// ObjectLayer DataAccess class for table EMP_CLD_TEMP.
	/// </summary>
	/// <remarks>
	/// <para>
	/// ObjectLayer DataAccess class for table EMP_CLD_TEMP. Encapsulates all data logic necessary
	/// to add/edit/delete/update to the EMP_CLD_TEMP table in the ObjectLayer Library.
	/// </para>
	/// <para>
	/// Gets and Sets all the database properties for the EMP_CLD_TEMP table.
	/// </para>
	/// <para>Some extended methods are included namely:</para>
	/// <list type="table">
	/// <listheader><term>Method</term><description>Description</description></listheader>
	/// <item><term>AddNew</term><description>Creates a new row to be inserted in the database.</description></item>
	/// <item><term>LoadAll</term><description>Fetches all rows from the EMP_CLD_TEMP table in the database.</description></item>
	/// <item><term>LoadByKey</term><description>Fetches row(s) from the EMP_CLD_TEMP table using Primary Key and other Unique fields.</description></item>
	/// <item><term>Rewind</term><description>Moves pointer to the top most row in the collection.</description></item>
	/// <item><term>MoveNext</term><description>Moves pointer to the next row in the collection.</description></item>
	/// <item><term>ClearDataSet</term><description>Clears all rows retrieved in the internal dataset container, usually done before LoadAll / LoadByKey methods are called.</description></item>
	/// </list>
	/// </remarks>
	public class _EMPLOYEECALENDARTEMP : PayrollCore.Connection.myDBConnect
	{
		/// <summary>
		/// The transaction object used by the commands.
		/// </summary>
		public IDbTransaction transaction;
		/// <summary>
		/// The DataAdapter object used to fill and update the dataset.
		/// </summary>
		public IDbDataAdapter dataAdapter;
		/// <summary>
		/// The database connection object used by the commands.
		/// </summary>
		public IDbConnection connection;
		#region String ColumnNames Class
		/// <summary>
		/// A string class containing the constantized list of all database fields.
		/// </summary>
		public class ColumnNames
		{
			public const string ID = "ID";
			public const string PAY_GROUP = "PAY_GROUP";
			public const string DATE = "DATE";
			public const string WORKCODE = "WORKCODE";
			public const string YEAR = "YEAR";
		}
		#endregion	
		/// <summary>
		/// The SelectSQL string is equal to the select statement of the table.
		/// </summary>
		/// <remarks>
		/// The select statement is set to an impossible condition so that only the structure of the table is loaded.
		/// </remarks>
		private string SelectSQL = "SELECT * FROM EMP_CLD_TEMP WHERE 1=0";
		
		private DataRow currentRow = null;
		private IEnumerator enumerator	= null;

		protected DataSet dataSet = new DataSet();

		public Dictionary<String,Object> param = new Dictionary<String, Object>();

		#region Constructors
		/// <summary>
		/// Every column key is registered up front so CreateParameters always builds all five
		/// parameters, even the ones a given statement does not use.
		/// </summary>
		public _EMPLOYEECALENDARTEMP () : base(){
		param.Add(GetParamSyntax()+"ID", null);
		param.Add(GetParamSyntax()+"PAY_GROUP", null);
		param.Add(GetParamSyntax()+"DATE", null);
		param.Add(GetParamSyntax()+"WORKCODE", null);
		param.Add(GetParamSyntax()+"YEAR", null);
		}

		public _EMPLOYEECALENDARTEMP (IDbTransaction transaction) : this()
		{
			this.transaction = transaction;
		}

		public _EMPLOYEECALENDARTEMP (IDbConnection connection, IDbTransaction transaction) : this()
		{
			this.transaction = transaction;
			this.connection  = connection;
		}

		#endregion

		#region Utility Methods
		/// <summary>
		/// Restores the defaults used after a save: 0 for numbers, an empty string for text, and 1
		/// Jan 1900 for the date.
		/// </summary>
		public virtual void InitializeParam(){
			param[GetParamSyntax()+"ID"] = 0;
			param[GetParamSyntax()+"PAY_GROUP"] = "";
			param[GetParamSyntax()+"DATE"] = DateTime.Parse("01/01/1900");
			param[GetParamSyntax()+"WORKCODE"] = "";
			param[GetParamSyntax()+"YEAR"] = 0;
		}
		
		/// <summary>
		/// Adds a row to the current table and makes it the current row. Later setters write to it.
		/// </summary>
		public virtual void AddNew()
		{
			// Make sure that the dataset initially contains only the structure of the table.
			// This is to ensure that no existing record is to be loaded with the AddNew Row.
			// dataSet is filled with existing rows when LoadAll or LoadByKey has been called.
			if(dataSet.Tables.Count == 0) // Fill dataSet if empty
			{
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
		#endregion
		
		#region Load and Fetch casses -----------------------------------
		/// <summary>
		/// Retrieves all rows from the EMP_CLD_TEMP table in the database.
		/// </summary>
		/// <remarks>
		/// All rows of data converted into fields and properties are added to an internal dataset.
		/// The user accesses each rows of data using rowenumeration.
		/// </remarks>
		/// <example>
		/// The user instantiates the _EMPLOYEECALENDARTEMP class and call the LoadAll methods as shown:
		/// <code>
		/// _EMPLOYEECALENDARTEMP _EMPLOYEECALENDARTEMP = new _EMPLOYEECALENDARTEMP();
		/// _EMPLOYEECALENDARTEMP.LoadAll();
		/// </code>
		/// See class definition for <see cref="_EMPLOYEECALENDARTEMP"/> to see extended methods to load a specific row.
		/// </example>
		public virtual bool LoadAll() {
			bool isLoaded = false;

			dataAdapter = GetAdapter("SELECT * FROM EMP_CLD_TEMP;", GetConnectString);
			dataAdapter.SelectCommand.Transaction = GetTransaction();
			dataAdapter.SelectCommand.Connection = GetConnection();
			dataAdapter.Fill(dataSet);

			if(dataSet.Tables[0].Rows.Count > 0) {
				currentRow = dataSet.Tables[0].Rows[0];
				isLoaded = true;
			}
			// LoadAll is the only loader that calls Rewind. After the other loaders the enumerator
			// is still null, so MoveNext returns false until Rewind is called.
			Rewind();
			return isLoaded;
		}

		/// <summary>
		/// Retrieves row from the EMP_CLD_TEMP table in the database with the matching pay group, year and date.
		/// </summary>
		/// <remarks>
		/// All rows of data converted into fields and properties are added to an internal dataset.
		/// </remarks>
		public virtual bool LoadByKey(string PAY_GROUP, int Year, DateTime DATE) {
			bool isLoaded = false;
			Dictionary<String,Object> parameters = new Dictionary<String, Object>();
			
			// Only the date part is kept, so a value of 14:30 on a given day matches the row
			// stored for that day at midnight.
			DateTime DATEDateTime = DATE.Date;
			
			parameters.Add(GetParamSyntax()+"PAY_GROUP",	PAY_GROUP);
			// Unlike the range overloads, the date is sent as a "yyyy-MM-dd" string (for example
			// "2024-03-05") rather than as a DateTime, so the database converts it when comparing.
			parameters.Add(GetParamSyntax()+"DATE",			DATEDateTime.ToString("yyyy-MM-dd"));
			parameters.Add(GetParamSyntax()+"YEAR",			Year);
			IDbCommand cmd = CreateParameters(parameters);
			cmd.Connection = GetConnection();
			cmd.Transaction = GetTransaction();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "SELECT * FROM EMP_CLD_TEMP WHERE "+
				"PAY_GROUP = " + GetParamSyntax() + "PAY_GROUP " +
				"AND DATE = " + GetParamSyntax() + "DATE " +
				"AND [YEAR]=" + GetParamSyntax() + "YEAR" +
				";";
				
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;

			// Fill appends to the same internal table, so rows from earlier loads stay unless
			// ClearDataSet is called first. currentRow then points at the first row this call read.
			int filled = dataAdapter.Fill(dataSet);

			if(filled > 0) {
				currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - filled];
				isLoaded = true;
			}
			parameters.Clear();
			return isLoaded;
		}
		
		
		
		
		/// <summary>
		/// Retrieves rows from the EMP_CLD_TEMP table in the database for the pay group within the date range.
		/// </summary>
		/// <remarks>
		/// All rows of data converted into fields and properties are added to an internal dataset.
		/// </remarks>
		public virtual bool LoadByKey(string PAYGROUP, DateTime STARTDATE, DateTime ENDDATE) {
			bool isLoaded = false;
			Dictionary<String,Object> parameters = new Dictionary<String, Object>();
			DateTime STARTDATEDateTime = STARTDATE.Date;
			DateTime ENDDATEDateTime = ENDDATE.Date;
			
			parameters.Add(GetParamSyntax()+ "PAY_GROUP",	PAYGROUP);
			parameters.Add(GetParamSyntax()+"STARTDATE",	STARTDATEDateTime);
			parameters.Add(GetParamSyntax()+"ENDDATE",		ENDDATEDateTime);
			IDbCommand cmd = CreateParameters(parameters);
			cmd.Connection = GetConnection();
			cmd.Transaction = GetTransaction();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "SELECT * FROM EMP_CLD_TEMP WHERE "+
				"PAY_GROUP = " + GetParamSyntax() + "PAY_GROUP "+
				 "AND ([DATE] >= " + GetParamSyntax() + "STARTDATE) " +
				"AND ([DATE] <= " + GetParamSyntax() + "ENDDATE) ORDER BY [DATE];";
				
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;

			int filled = dataAdapter.Fill(dataSet);

			if(filled > 0) {
				currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - filled];
				isLoaded = true;
			}
			parameters.Clear();
			return isLoaded;
		}
		
		
		public virtual bool LoadByKey(string PAY_GROUP) {
			bool isLoaded = false;
			Dictionary<String,Object> parameters = new Dictionary<String, Object>();
			parameters.Add(GetParamSyntax()+"PAY_GROUP",	PAY_GROUP);
			IDbCommand cmd = CreateParameters(parameters);
			cmd.Connection = GetConnection();
			cmd.Transaction = GetTransaction();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "SELECT * FROM EMP_CLD_TEMP WHERE "+
				"PAY_GROUP = " + GetParamSyntax() + "PAY_GROUP;";
				
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;

			int filled = dataAdapter.Fill(dataSet);

			if(filled > 0) {
				currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - filled];
				isLoaded = true;
			}
			parameters.Clear();
			return isLoaded;
		}
		
		public virtual bool LoadByKey(int ID) {
			bool isLoaded = false;
			Dictionary<String,Object> parameters = new Dictionary<String, Object>();
			
			parameters.Add(GetParamSyntax()+"ID",	ID);
			IDbCommand cmd = CreateParameters(parameters);
			cmd.Connection = GetConnection();
			cmd.Transaction = GetTransaction();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "SELECT * FROM EMP_CLD_TEMP WHERE "+
				"ID = " + GetParamSyntax() + "ID;";
				
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;

			int filled = dataAdapter.Fill(dataSet);

			if(filled > 0) {
				currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - filled];
				isLoaded = true;
			}
			parameters.Clear();
			return isLoaded;
		}
		
		
		
		
		
		
		/// <summary>
		/// Retrieves rows from the EMP_CLD_TEMP table in the database for the pay group within the date range.
		/// </summary>
		/// <remarks>
		/// All rows of data converted into fields and properties are added to an internal dataset.
		/// </remarks>
		public virtual bool LoadClassDays(string PAY_GROUP, DateTime STARTDATE, DateTime ENDDATE) {
			bool isLoaded = false;
			Dictionary<String,Object> parameters = new Dictionary<String, Object>();
			DateTime STARTDATEDateTime = STARTDATE.Date;
			DateTime ENDDATEDateTime = ENDDATE.Date;
			
			parameters.Add(GetParamSyntax()+"PAY_GROUP",	PAY_GROUP);
			parameters.Add(GetParamSyntax()+"STARTDATE",	STARTDATEDateTime);
			parameters.Add(GetParamSyntax()+"ENDDATE",		ENDDATEDateTime);
			IDbCommand cmd = CreateParameters(parameters);
			cmd.Connection = GetConnection();
			cmd.Transaction = GetTransaction();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "SELECT * FROM EMP_CLD_TEMP WHERE "+
				"PAY_GROUP = " + GetParamSyntax() + "PAY_GROUP "+
				 "AND ([DATE] >= " + GetParamSyntax() + "STARTDATE) " +
				"AND ([DATE] <= " + GetParamSyntax() + "ENDDATE) ORDER BY [DATE];";
				
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;

			dataAdapter.Fill(dataSet);

			if(dataSet.Tables[0].Rows.Count > 0) {
				currentRow = dataSet.Tables[0].Rows[0];
				isLoaded = true;
			}
			parameters.Clear();
			return isLoaded;
		}
		
		
		
		
		
		/// <summary>
		/// Retrieves the latest date of the pay group within the given year from the EMP_CLD_TEMP table.
		/// </summary>
		public virtual bool LoadMaxInYear(string PAY_GROUP, string SYEAR) {
			bool isLoaded = false;

			Dictionary<String,Object> parameters = new Dictionary<String, Object>();

			parameters.Add(GetParamSyntax()+"PAY_GROUP",	PAY_GROUP);
			parameters.Add(GetParamSyntax()+"SYEAR",		SYEAR);
			
			IDbCommand cmd = CreateParameters(parameters);
			cmd.Connection = GetConnection();
			cmd.Transaction = GetTransaction();
			cmd.CommandType = CommandType.Text;
			// MAX over no matching rows still returns one row holding NULL, so this reports true
			// even when the pay group has no dates that year. DATE then reads as 1 Jan 1900
			// through its catch.
			cmd.CommandText = "SELECT MAX(DATE) AS DATE FROM EMP_CLD_TEMP WHERE "+
				"PAY_GROUP = " + GetParamSyntax() + "PAY_GROUP " +
				"AND YEAR(DATE) = " + GetParamSyntax() + "SYEAR" +
				";";
				
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;

			dataAdapter.Fill(dataSet);

			if(dataSet.Tables[0].Rows.Count > 0) {
				currentRow = dataSet.Tables[0].Rows[0];
				isLoaded = true;
			}
			parameters.Clear();
			return isLoaded;
		}
		
		public virtual bool LoadMax(string PAY_GROUP) {
			bool isLoaded = false;

			Dictionary<String,Object> parameters = new Dictionary<String, Object>();
			
			parameters.Add(GetParamSyntax()+"PAY_GROUP",	PAY_GROUP);
			IDbCommand cmd = CreateParameters(parameters);
			cmd.Connection = GetConnection();
			cmd.Transaction = GetTransaction();
			cmd.CommandType = CommandType.Text;
			// As in LoadMaxInYear, an aggregate always yields one row. Check DATE for the 1900
			// fallback rather than relying on the return value.
			cmd.CommandText = "SELECT MAX(DATE) AS DATE FROM EMP_CLD_TEMP WHERE "+
				"PAY_GROUP = " + GetParamSyntax() + "PAY_GROUP;";
				
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;

			dataAdapter.Fill(dataSet);

			if(dataSet.Tables[0].Rows.Count > 0) {
				currentRow = dataSet.Tables[0].Rows[0];
				isLoaded = true;
			}
			parameters.Clear();
			return isLoaded;
		}
		
		public virtual bool LoadMinInYear(string PAY_GROUP, string SYEAR) {
			bool isLoaded = false;

			Dictionary<String,Object> parameters = new Dictionary<String, Object>();

			parameters.Add(GetParamSyntax()+"PAY_GROUP",	PAY_GROUP);
			parameters.Add(GetParamSyntax()+"SYEAR",		SYEAR);
			
			IDbCommand cmd = CreateParameters(parameters);
			cmd.Connection = GetConnection();
			cmd.Transaction = GetTransaction();
			cmd.CommandType = CommandType.Text;
			// MIN returns a single NULL row when nothing matches, so a true result does not mean a
			// date was found.
			cmd.CommandText = "SELECT MIN(DATE) AS DATE FROM EMP_CLD_TEMP WHERE "+
				"PAY_GROUP = " + GetParamSyntax() + "PAY_GROUP " +
				"AND YEAR(DATE) = " + GetParamSyntax() + "SYEAR" +
				";";
				
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;

			dataAdapter.Fill(dataSet);

			if(dataSet.Tables[0].Rows.Count > 0) {
				currentRow = dataSet.Tables[0].Rows[0];
				isLoaded = true;
			}
			parameters.Clear();
			return isLoaded;
		}
		
		public virtual bool LoadMin(string PAY_GROUP) {
			bool isLoaded = false;

			Dictionary<String,Object> parameters = new Dictionary<String, Object>();
			
			parameters.Add(GetParamSyntax()+"PAY_GROUP",	PAY_GROUP);
			IDbCommand cmd = CreateParameters(parameters);
			cmd.Connection = GetConnection();
			cmd.Transaction = GetTransaction();
			cmd.CommandType = CommandType.Text;
			// Always returns one row. A pay group with no entries gives a NULL date.
			cmd.CommandText = "SELECT MIN(DATE) AS DATE FROM EMP_CLD_TEMP WHERE "+
				"PAY_GROUP = " + GetParamSyntax() + "PAY_GROUP;";
				
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;

			dataAdapter.Fill(dataSet);

			if(dataSet.Tables[0].Rows.Count > 0) {
				currentRow = dataSet.Tables[0].Rows[0];
				isLoaded = true;
			}
			parameters.Clear();
			return isLoaded;
		}
		#endregion
		
		
		#region Save and Update Methods ---------------------------------
		/// <summary>
		/// Executes INSERT, UPDATE or DELETE statements to save all rows into the database.
		/// </summary>
		/// <remarks>
		/// Enumerates the internaldatset rows that were added, updated or deleted and persisting them into the database.
		/// </remarks>
		/// <example>
		/// Saves all the changes made to the internal dataset.
		/// <code>
		/// EMPLOYEECALENDARTEMP.Save();
		/// </code>
		/// </example>
		public virtual void Save()
		{
			bool saveAddNew = false;
			bool saveEdited = false;
			bool saveDeleted = false;
			try
			{
				if(dataSet.Tables[0].Rows.Count > 0)
				{
					foreach(DataRow row in dataSet.Tables[0].Rows)
					{
						switch(row.RowState)
						{
							case DataRowState.Added:
								saveAddNew = true;
								break;
							case DataRowState.Modified:
								saveEdited = true;
								break;
							case DataRowState.Deleted:
								saveDeleted = true;
								break;
						}
					}
				}
				// A new adapter is created, so only the commands whose row states occur are set.
				// Calling Update with, for example, only Added rows needs just InsertCommand.
				dataAdapter = GetAdapter();
				if (saveAddNew)
				{
					// Every command is bound to each row's own columns, so each row is saved with
					// its own values.
					dataAdapter.InsertCommand = CreateInsertCommand(param);
					dataAdapter.InsertCommand.Connection = GetConnection();
					dataAdapter.InsertCommand.Transaction = GetTransaction();
				}
				if (saveEdited)
				{
					// The WHERE clause reuses the PAY_GROUP and DATE parameters that are also
					// being set, so it matches rows by the values being set.
					dataAdapter.UpdateCommand = CreateUpdateCommand(param);
					dataAdapter.UpdateCommand.Connection = GetConnection();
					dataAdapter.UpdateCommand.Transaction = GetTransaction();
				}
				if (saveDeleted)
				{
					// Removes only the deleted row, matched by its original ID.
					dataAdapter.DeleteCommand = CreateDeleteCommand(param);
					dataAdapter.DeleteCommand.Connection = GetConnection();
					dataAdapter.DeleteCommand.Transaction = GetTransaction();
				}
				dataAdapter.Update(dataSet);
				// Resets param to defaults after a successful update so the next save does not
				// reuse these values. This is skipped when the update throws.
				InitializeParam();
			}
			catch (Exception ex)
			{
				// Only the message of the inner exception is carried into the new exception.
				throw new Exception("Error found with details: \n\t" + ex.Message);
			}
		}
		
		public virtual void UpdaetByID()
		{
			try
			{
				dataAdapter = GetAdapter();
				// Changes only WORKCODE, for the row whose ID is in param. Set ID through the
				// property before calling.
				dataAdapter.UpdateCommand = CreateUpdateCommandByID(param);
				dataAdapter.UpdateCommand.Connection = GetConnection();
				dataAdapter.UpdateCommand.Transaction = GetTransaction();
				dataAdapter.Update(dataSet);
				InitializeParam();
			}
			catch (Exception ex)
			{
				throw new Exception("Error found with details: \n\t" + ex.Message);
			}
		}
		
		
		#endregion
		
		/// <summary>
		/// A connection given to the constructor takes precedence over the inherited
		/// ActiveConnection.
		/// </summary>
		public IDbConnection GetConnection(){
			if (connection != null) {
				return connection;
			}
			return this.ActiveConnection;
		}
		
		/// <summary>
		/// May be null when no transaction was supplied, in which case the commands run without
		/// one.
		/// </summary>
		public IDbTransaction GetTransaction(){
		return transaction;
		}

		#region Row Level Methods ---------------------------------------
		/// <summary>
		/// Only marks the row. The database changes on Save, where the delete covers this row.
		/// </summary>
		public virtual void DeleteCurrentRow() {
			if(currentRow != null) {
				currentRow.Delete();
			}
		}

		/// <summary>
		/// Reports Detached when there is no current row.
		/// </summary>
		public DataRowState RowState()  {
			if(dataSet.Tables[0] != null && currentRow != null) {
				return currentRow.RowState;
			} else {
				return DataRowState.Detached;
			}
		}
		#endregion

		#region Dataset Properties and Methods --------------------------
		/// <summary>
		/// Counts through DefaultView, so rows marked deleted are not included.
		/// </summary>
		public int RowCount {
			get {
				int rowCount = 0;
				if(dataSet.Tables.Count > 0 && dataSet.Tables[0] != null) {
					rowCount = dataSet.Tables[0].DefaultView.Count;
				}
				return rowCount;
			}
		}

		/// <summary>
		/// Requires a table to exist, so call it after a load or AddNew. It leaves currentRow null
		/// when the view is empty.
		/// </summary>
		public void Rewind() {
			currentRow = null;
			enumerator = null;

			if(dataSet.Tables[0] != null) {
				if(dataSet.Tables[0].DefaultView.Count > 0) {
					enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
					enumerator.MoveNext();
					DataRowView rowView = enumerator.Current as DataRowView;
					currentRow = rowView.Row;
				}
			}
		}

		/// <summary>
		/// Returns false when Rewind has not set up an enumerator, or when the last row has been
		/// passed.
		/// </summary>
		public bool MoveNext() {
			bool isSuccesful = false;
			if(enumerator != null && enumerator.MoveNext()) {
				DataRowView rowView = enumerator.Current as DataRowView;
				currentRow = rowView.Row;
				isSuccesful = true;
			}
			return isSuccesful;
		}

		/// <summary>
		/// Removes the rows but keeps the table structure. It returns false when no table has been
		/// loaded yet.
		/// </summary>
		public bool ClearDataSet() {
			bool isSuccesful = false;
			dataSet.Clear();
			if(dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
				isSuccesful = true;
			return isSuccesful;
		}

		public DataSet GetDataSet {
			get {
				return dataSet;
			}
		}
		#endregion

		#region Insert, Update and Delete Commands --------------------------
		/// <summary>
		/// Inserts records to the EMP_CLD_TEMP table.
		/// </summary>
		/// <remarks>
		///This operation can only be used inside the class.
		/// </remarks>
		/// <example>
		/// The <code>INSERT</code> command is executed only when you call the Save() of this class.
		/// <code>
		/// _EMPLOYEECALENDARTEMP emPLOYEECALENDARTEMP = _EMPLOYEECALENDARTEMP();
		/// emPLOYEECALENDARTEMP.AddNew();
		/// emPLOYEECALENDARTEMP.FieldName = fieldvalue;
		/// emPLOYEECALENDARTEMP.Save();
		/// </code>
		/// </example>
		protected IDbCommand CreateInsertCommand(Dictionary<String,Object> param){
			IDbCommand cmd = CreateParameters(param);
			cmd.CommandType = CommandType.Text;
			cmd.CommandText =
				"INSERT INTO EMP_CLD_TEMP(PAY_GROUP, DATE, WORKCODE,[YEAR]) "+
				"VALUES (" + GetParamSyntax()+"PAY_GROUP, " + GetParamSyntax()+"DATE, " + GetParamSyntax()+"WORKCODE,"+GetParamSyntax()+"YEAR);";
			BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Current);
			return cmd;
		}

		/// <summary>
		/// Updates records to the EMP_CLD_TEMP table.
		/// </summary>
		/// <remarks>
		///This operation can only be used inside the class.
		/// </remarks>
		/// <example>
		/// The <code>UPDATE</code> command is executed only when you call the Save() method of this class.
		/// <code>
		/// this.LoadByKey(_ID);
		/// this.FieldName = fieldvalue;
		/// this.Save();
		/// </code>
		/// </example>
		protected IDbCommand CreateUpdateCommand(Dictionary<String,Object> param){
			IDbCommand cmd = CreateParameters(ResetDictionaryNulls(param));
			cmd.CommandType = CommandType.Text;
			cmd.CommandText =
				"UPDATE EMP_CLD_TEMP SET PAY_GROUP=" + GetParamSyntax()+"PAY_GROUP, DATE=" + GetParamSyntax()+"DATE, WORKCODE=" + GetParamSyntax()+"WORKCODE"+",[YEAR]="+GetParamSyntax()+"YEAR"+
				" WHERE PAY_GROUP=" + GetParamSyntax()+"PAY_GROUP" +" AND DATE=" + GetParamSyntax()+"DATE"+";";
			BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Current);
			return cmd;
		}
		

		/// <summary>
		/// Deletes records to the EMP_CLD_TEMP table.
		/// </summary>
		/// <remarks>
		///This operation can only be used inside the class.
		/// </remarks>
		/// <example>
		/// The <code>DELETE</code> command is executed only when you call the DeleteCurrentRow() and Save() methods of this class.
		/// <code>
		/// this.LoadByKey(_ID);
		/// this.DeleteCurrentRow();
		/// this.Save();
		/// </code>
		/// </example>
		protected IDbCommand CreateDeleteCommand(Dictionary<String,Object> param){
			IDbCommand cmd = CreateParameters(ResetDictionaryNulls(param));
			cmd.CommandType = CommandType.Text;
			cmd.CommandText =
				"DELETE FROM EMP_CLD_TEMP WHERE ID=" + GetParamSyntax()+"ID;";
			BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Original);
			return cmd;
		}
		
		
		/// <summary>
		/// Updates the work code of records in the EMP_CLD_TEMP table by ID.
		/// </summary>
		/// <remarks>
		///This operation can only be used inside the class.
		/// </remarks>
		/// <example>
		/// The <code>UPDATE</code> command is executed only when you call the UpdaetByID() method of this class.
		/// <code>
		/// this.LoadByKey(_ID);
		/// this.FieldName = fieldvalue;
		/// this.UpdaetByID();
		/// </code>
		/// </example>
		protected IDbCommand CreateUpdateCommandByID(Dictionary<String,Object> param){
			IDbCommand cmd = CreateParameters(param);
			cmd.CommandType = CommandType.Text;
			cmd.CommandText =
				"UPDATE EMP_CLD_TEMP SET WORKCODE=" + GetParamSyntax()+"WORKCODE"+
				" WHERE ID=" + GetParamSyntax()+"ID"+";";
			return cmd;
		}
		
		
		/// <summary>
		/// Runs the delete at once against the database, outside the dataset. Any exception is
		/// swallowed and reported as false.
		/// </summary>
		public virtual bool DeleteDirect1(string PAYGROUP, string YEAR) {
			bool isLoaded = false;
			Dictionary<String,Object> parameters = new Dictionary<String, Object>();
			parameters.Add(GetParamSyntax()+"PAY_GROUP",	PAYGROUP);
			parameters.Add(GetParamSyntax()+"YEAR",	YEAR);
			try{
			IDbCommand cmd = CreateParameters(parameters);
			cmd.Connection = GetConnection();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText ="DELETE FROM EMP_CLD_TEMP WHERE PAY_GROUP="
				+ GetParamSyntax()+"PAY_GROUP" +" AND  [YEAR]=" + GetParamSyntax()+"YEAR;";
			cmd.Transaction = GetTransaction();
			dataAdapter = GetAdapter();
			dataAdapter.DeleteCommand = cmd;
			// Needs an open connection, because ExecuteNonQuery is called directly instead of
			// through the adapter.
			dataAdapter.DeleteCommand.ExecuteNonQuery();
			parameters.Clear();
			isLoaded = true;
			}
			catch{}
			return isLoaded;
		}

		
		#endregion
		
		#region Public Properties	--------------------------
		/// <summary>
		/// On any failure, including no current row or a NULL value, the getter returns 0.
		/// </summary>
		public virtual int ID {
			get {
				try {
					return (int) currentRow[ColumnNames.ID];
				} catch {
					return 0;
				}
			}
			set {
				// Writes only to param and not to the row, so the ID is used by UpdaetByID but not
				// stored in the dataset.
				param[GetParamSyntax()+"ID"] = value;
			}
		}

		public virtual string PAY_GROUP {
			get {
				try {
					return (string) currentRow[ColumnNames.PAY_GROUP];
				}
				catch {
					return "";
				}
			}
			set {
				// Needs a current row from AddNew or a load. With none, this throws before param
				// is updated.
				currentRow[ColumnNames.PAY_GROUP] = value;
				param[GetParamSyntax()+"PAY_GROUP"] = value;
			}
		}
		
		public virtual DateTime DATE {
			get {
				try {
					return (DateTime) currentRow[ColumnNames.DATE];
				}
				catch {
					// The 1 Jan 1900 fallback matches the default set in InitializeParam. Callers
					// use it to detect a missing or NULL date.
					return DateTime.Parse("01/01/1900");
				}
			}
			set {
				// Both the row and param are updated. Save binds its statements to the row, while
				// the row state decides which statements run.
				currentRow[ColumnNames.DATE] = value;
				param[GetParamSyntax()+"DATE"] = value;
			}
		}		

		public virtual string WORKCODE {
			get {
				try {
					return (string) currentRow[ColumnNames.WORKCODE];
				}
				catch {
					return "";
				}
			}
			set {
				// Both copies are kept so that UpdaetByID and Save see the new code.
				currentRow[ColumnNames.WORKCODE] = value;
				param[GetParamSyntax()+"WORKCODE"] = value;
			}
		}		

		public virtual int YEAR
		{
			get
			{
				try
				{
					// A YEAR column holding a non-int type or a NULL makes the cast fail, which
					// returns 0.
					return (int) currentRow[ColumnNames.YEAR];
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow[ColumnNames.YEAR] = value;
				param[GetParamSyntax()+"YEAR"] = value;
			}
		}
		#endregion	
	}
}
