using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
namespace Lorrerex.PayrollCore.DataAccess
{
	/// <summary>
	/// ObjectLayer DataAccess class for table EMP_CLD (one row per employee and calendar day,
	/// with the day's WORKCODE: F full, H half, Q quarter, O off). Written from its callers, in the
	/// layout of _EMPLOYEECALENDARTEMP, which holds the same days per pay group in EMP_CLD_TEMP.
	/// </summary>
	public class _EMPLOYEECALENDAR : PayrollCore.Connection.myDBConnect
	{
		public IDbTransaction transaction;
		public IDbDataAdapter dataAdapter;
		public IDbConnection connection;
		#region String ColumnNames Class
		public class ColumnNames
		{
			public const string ID = "ID";
			public const string EMP_NO = "EMP_NO";
			public const string DATE = "DATE";
			public const string WORKCODE = "WORKCODE";
		}
		#endregion	
		private string SelectSQL = "SELECT * FROM EMP_CLD WHERE 1=0";
		
		private DataRow currentRow = null;
		private IEnumerator enumerator	= null;

		protected DataSet dataSet = new DataSet();

		public Dictionary<String,Object> param = new Dictionary<String, Object>();

		#region Constructors
		public _EMPLOYEECALENDAR () : base(){
		param.Add(GetParamSyntax()+"ID", null);
		param.Add(GetParamSyntax()+"EMP_NO", null);
		param.Add(GetParamSyntax()+"DATE", null);
		param.Add(GetParamSyntax()+"WORKCODE", null);
		}

		public _EMPLOYEECALENDAR (IDbTransaction transaction) : this()
		{
			this.transaction = transaction;
		}

		public _EMPLOYEECALENDAR (IDbConnection connection, IDbTransaction transaction) : this()
		{
			this.transaction = transaction;
			this.connection  = connection;
		}
		#endregion

		#region Utility Methods
		public virtual void InitializeParam(){
			param[GetParamSyntax()+"ID"] = 0;
			param[GetParamSyntax()+"EMP_NO"] = "";
			param[GetParamSyntax()+"DATE"] = DateTime.Parse("01/01/1900");
			param[GetParamSyntax()+"WORKCODE"] = "";
		}
		
		public virtual void AddNew()
		{
			if(dataSet.Tables.Count == 0)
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
		/// Every calendar day of one employee.
		/// </summary>
		public virtual bool LoadByKey(string EMP_NO) {
			Dictionary<String,Object> parameters = new Dictionary<String, Object>();
			parameters.Add(GetParamSyntax()+"EMP_NO",	EMP_NO);
			return Load("SELECT * FROM EMP_CLD WHERE EMP_NO = " + GetParamSyntax() + "EMP_NO ORDER BY [DATE];", parameters);
		}

		/// <summary>
		/// One calendar day of one employee; only the date part of DATE is compared.
		/// </summary>
		public virtual bool LoadByKey(string EMP_NO, DateTime DATE) {
			Dictionary<String,Object> parameters = new Dictionary<String, Object>();
			parameters.Add(GetParamSyntax()+"EMP_NO",	EMP_NO);
			parameters.Add(GetParamSyntax()+"DATE",		DATE.Date);
			return Load("SELECT * FROM EMP_CLD WHERE EMP_NO = " + GetParamSyntax() + "EMP_NO AND [DATE] = " + GetParamSyntax() + "DATE;", parameters);
		}

		/// <summary>
		/// The employee's days from STARTDATE to ENDDATE, both included, in date order.
		/// </summary>
		public virtual bool LoadByKey(string EMP_NO, DateTime STARTDATE, DateTime ENDDATE) {
			Dictionary<String,Object> parameters = new Dictionary<String, Object>();
			parameters.Add(GetParamSyntax()+"EMP_NO",		EMP_NO);
			parameters.Add(GetParamSyntax()+"STARTDATE",	STARTDATE.Date);
			parameters.Add(GetParamSyntax()+"ENDDATE",		ENDDATE.Date);
			return Load("SELECT * FROM EMP_CLD WHERE EMP_NO = " + GetParamSyntax() + "EMP_NO " +
				"AND ([DATE] >= " + GetParamSyntax() + "STARTDATE) " +
				"AND ([DATE] <= " + GetParamSyntax() + "ENDDATE) ORDER BY [DATE];", parameters);
		}

		/// <summary>
		/// The employee's latest calendar date within the year SYEAR. MAX over no rows still yields one row
		/// (a NULL DATE), as in _EMPLOYEECALENDARTEMP.LoadMaxInYear.
		/// </summary>
		public virtual bool LoadMaxInYear(string EMP_NO, string SYEAR) {
			Dictionary<String,Object> parameters = new Dictionary<String, Object>();
			parameters.Add(GetParamSyntax()+"EMP_NO",	EMP_NO);
			parameters.Add(GetParamSyntax()+"SYEAR",	SYEAR);
			return Load("SELECT MAX([DATE]) AS DATE FROM EMP_CLD WHERE EMP_NO = " + GetParamSyntax() + "EMP_NO " +
				"AND YEAR([DATE]) = " + GetParamSyntax() + "SYEAR;", parameters);
		}

		/// <summary>
		/// The employee's earliest calendar date within the year SYEAR (one row, a NULL DATE when none).
		/// </summary>
		public virtual bool LoadMinInYear(string EMP_NO, string SYEAR) {
			Dictionary<String,Object> parameters = new Dictionary<String, Object>();
			parameters.Add(GetParamSyntax()+"EMP_NO",	EMP_NO);
			parameters.Add(GetParamSyntax()+"SYEAR",	SYEAR);
			return Load("SELECT MIN([DATE]) AS DATE FROM EMP_CLD WHERE EMP_NO = " + GetParamSyntax() + "EMP_NO " +
				"AND YEAR([DATE]) = " + GetParamSyntax() + "SYEAR;", parameters);
		}

		private bool Load(string sql, Dictionary<String,Object> parameters) {
			bool isLoaded = false;
			IDbCommand cmd = CreateParameters(parameters);
			cmd.Connection = GetConnection();
			cmd.Transaction = GetTransaction();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = sql;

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
				dataAdapter = GetAdapter();
				if (saveAddNew)
				{
					dataAdapter.InsertCommand = CreateInsertCommand(param);
					dataAdapter.InsertCommand.Connection = GetConnection();
					dataAdapter.InsertCommand.Transaction = GetTransaction();
				}
				if (saveEdited)
				{
					dataAdapter.UpdateCommand = CreateUpdateCommand(param);
					dataAdapter.UpdateCommand.Connection = GetConnection();
					dataAdapter.UpdateCommand.Transaction = GetTransaction();
				}
				if (saveDeleted)
				{
					dataAdapter.DeleteCommand = CreateDeleteCommand(param);
					dataAdapter.DeleteCommand.Connection = GetConnection();
					dataAdapter.DeleteCommand.Transaction = GetTransaction();
				}
				dataAdapter.Update(dataSet);
				InitializeParam();
			}
			catch (Exception ex)
			{
				throw new Exception("Error found with details: \n\t" + ex.Message);
			}
		}
		
		public virtual void UpdaetByID()
		{
			try
			{
				dataAdapter = GetAdapter();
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
		
		public IDbConnection GetConnection(){
			if (connection != null) {
				return connection;
			}
			return this.ActiveConnection;
		}
		
		public IDbTransaction GetTransaction(){
		return transaction;
		}

		#region Row Level Methods ---------------------------------------
		public virtual void DeleteCurrentRow() {
			if(currentRow != null) {
				currentRow.Delete();
			}
		}

		public DataRowState RowState()  {
			if(dataSet.Tables[0] != null && currentRow != null) {
				return currentRow.RowState;
			} else {
				return DataRowState.Detached;
			}
		}
		#endregion

		#region Dataset Properties and Methods --------------------------
		public int RowCount {
			get {
				int rowCount = 0;
				if(dataSet.Tables.Count > 0 && dataSet.Tables[0] != null) {
					rowCount = dataSet.Tables[0].DefaultView.Count;
				}
				return rowCount;
			}
		}

		public void Rewind() {
			currentRow = null;
			enumerator = null;

			if(dataSet.Tables.Count > 0 && dataSet.Tables[0] != null) {
				if(dataSet.Tables[0].DefaultView.Count > 0) {
					enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
					enumerator.MoveNext();
					DataRowView rowView = enumerator.Current as DataRowView;
					currentRow = rowView.Row;
				}
			}
		}

		public bool MoveNext() {
			bool isSuccesful = false;
			if(enumerator != null && enumerator.MoveNext()) {
				DataRowView rowView = enumerator.Current as DataRowView;
				currentRow = rowView.Row;
				isSuccesful = true;
			}
			return isSuccesful;
		}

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
		protected IDbCommand CreateInsertCommand(Dictionary<String,Object> param){
			IDbCommand cmd = CreateParameters(param);
			cmd.CommandType = CommandType.Text;
			cmd.CommandText =
				"INSERT INTO EMP_CLD(EMP_NO, [DATE], WORKCODE) "+
				"VALUES (" + GetParamSyntax()+"EMP_NO, " + GetParamSyntax()+"DATE, " + GetParamSyntax()+"WORKCODE);";
			return cmd;
		}

		protected IDbCommand CreateUpdateCommand(Dictionary<String,Object> param){
			IDbCommand cmd = CreateParameters(param);
			cmd.CommandType = CommandType.Text;
			cmd.CommandText =
				"UPDATE EMP_CLD SET WORKCODE=" + GetParamSyntax()+"WORKCODE"+
				" WHERE EMP_NO=" + GetParamSyntax()+"EMP_NO" +" AND [DATE]=" + GetParamSyntax()+"DATE"+";";
			return cmd;
		}

		protected IDbCommand CreateDeleteCommand(Dictionary<String,Object> param){
			IDbCommand cmd = CreateParameters(param);
			cmd.CommandType = CommandType.Text;
			cmd.CommandText =
				"DELETE FROM EMP_CLD WHERE EMP_NO=" + GetParamSyntax()+"EMP_NO" +" AND [DATE]=" + GetParamSyntax()+"DATE;";
			return cmd;
		}

		protected IDbCommand CreateUpdateCommandByID(Dictionary<String,Object> param){
			IDbCommand cmd = CreateParameters(param);
			cmd.CommandType = CommandType.Text;
			cmd.CommandText =
				"UPDATE EMP_CLD SET WORKCODE=" + GetParamSyntax()+"WORKCODE"+
				" WHERE ID=" + GetParamSyntax()+"ID"+";";
			return cmd;
		}
		#endregion
		
		#region Public Properties	--------------------------
		public virtual int ID {
			get {
				try {
					return Convert.ToInt32(currentRow[ColumnNames.ID]);
				} catch {
					return 0;
				}
			}
			set {
				param[GetParamSyntax()+"ID"] = value;
			}
		}

		public virtual string EMP_NO {
			get {
				try {
					return (string) currentRow[ColumnNames.EMP_NO];
				}
				catch {
					return "";
				}
			}
			set {
				if (currentRow.RowState != DataRowState.Deleted)
					currentRow[ColumnNames.EMP_NO] = value;
				param[GetParamSyntax()+"EMP_NO"] = value;
			}
		}
		
		public virtual DateTime DATE {
			get {
				try {
					return (DateTime) currentRow[ColumnNames.DATE];
				}
				catch {
					return DateTime.Parse("01/01/1900");
				}
			}
			set {
				if (currentRow.RowState != DataRowState.Deleted)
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
				if (currentRow.RowState != DataRowState.Deleted)
					currentRow[ColumnNames.WORKCODE] = value;
				param[GetParamSyntax()+"WORKCODE"] = value;
			}
		}		
		#endregion	
	}
}
