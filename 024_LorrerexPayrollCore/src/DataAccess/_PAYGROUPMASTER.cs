/*
 * Wraps the PayGroupMaster table in one DataSet with a row cursor, so callers read and write one
 * record at a time through typed properties. A load method or AddNew must run first, because the
 * property setters write straight into currentRow. Each setter also copies its value into the
 * shared param dictionary, which Save uses to build the INSERT. Rewind and MoveNext walk the
 * table's DefaultView. Save looks at each row's state, builds only the commands it needs, sends
 * every change through the adapter in one Update call and then resets param.
 */
using System;
using System.Data;
using System.Collections.Generic;

namespace Lorrerex.PayrollCore.DataAccess
{
	#region _PAYGROUPMASTER
	using Lorrerex.PayrollCore.Connection;
	using System;
	using System.Data;
	using System.Collections.Generic;
	
	/// <summary>
	/// Uma classe que representa a tabela do banco de dados PayGroupMaster
	/// </summary>
	public class _PAYGROUPMASTER : myDBConnect
	{
		#region Class Instances
		/// <summary>
		/// Null unless passed to a constructor; every command built here gets this value as its
		/// Transaction.
		/// </summary>
		public System.Data.IDbTransaction transaction;
		public System.Data.IDbDataAdapter dataAdapter;
		/// <summary>
		/// When set, GetConnection returns this in place of the inherited ActiveConnection.
		/// </summary>
		public System.Data.IDbConnection connection;
		/// <summary>
		/// The cursor row that every property reads and writes; null before any load, and after
		/// Rewind on an empty view.
		/// </summary>
		private System.Data.DataRow currentRow = null;
		private System.Collections.IEnumerator enumerator = null;
		
		/// <summary>
		/// The always-false condition returns no rows but still gives the table's columns, so
		/// AddNew gets an empty table of the right shape to add rows to.
		/// </summary>
		private string SelectSQL = "SELECT * FROM PayGroupMaster WHERE 1=0";
		
		/// <summary>
		/// Every load fills this same DataSet, so rows from earlier loads stay in it unless
		/// ClearDataSet is called first.
		/// </summary>
		protected System.Data.DataSet dataSet = new System.Data.DataSet();
		/// <summary>
		/// Keys are GetParamSyntax() plus a column name, and the values are the ones last given to
		/// the property setters.
		/// </summary>
		public System.Collections.Generic.Dictionary<String,Object> param = new System.Collections.Generic.Dictionary<String,Object>();
		
		#endregion Class Instances
		
		#region Construtors
		
		/// <summary>
		/// Adds every column key with a null value, so param holds the full key set before any
		/// setter runs; Add would throw if a key were added twice.
		/// </summary>
		public _PAYGROUPMASTER()
		{
			param.Add(GetParamSyntax()+"ID", null);
			param.Add(GetParamSyntax()+"PayGroup", null);
			param.Add(GetParamSyntax()+"Year", null);
			param.Add(GetParamSyntax()+"StartDate", null);
			param.Add(GetParamSyntax()+"EndDate", null);
			param.Add(GetParamSyntax()+"NPLFormula", null);
			param.Add(GetParamSyntax()+"DailyRateFormula", null);
			param.Add(GetParamSyntax()+"OTFormula", null);
			param.Add(GetParamSyntax()+"DayWorkPerWeek", null);
			param.Add(GetParamSyntax()+"HourWorkPerYear", null);
			param.Add(GetParamSyntax()+"AlternateWeekSame", null);
			param.Add(GetParamSyntax()+"AdvancedSetting", null);
			param.Add(GetParamSyntax()+"WeekSetting", null);
			param.Add(GetParamSyntax()+"CustomDays", null);
			param.Add(GetParamSyntax()+"WorkingHours", null);
			param.Add(GetParamSyntax()+"TotalWeek", null);
			param.Add(GetParamSyntax()+"TotalDay", null);
		}
		/// <summary>
		/// With no connection given, GetConnection falls back to ActiveConnection.
		/// </summary>
		public _PAYGROUPMASTER(System.Data.IDbTransaction transaction) : this()
		{
			this.transaction = transaction;
		}
		
		public _PAYGROUPMASTER(System.Data.IDbTransaction transaction,System.Data.IDbConnection connection) : this()
		{
			this.transaction = transaction;
			this.connection = connection;
		}
		/// <summary>
		/// Sets typed defaults after each successful Save, so the next insert does not carry over
		/// the previous record's values; "01/01/1900" reads as 1 January 1900 whether the culture
		/// puts the month or the day first.
		/// </summary>
		public virtual void InitializeParam () 
		{
			param[GetParamSyntax()+"ID"]=0;
			param[GetParamSyntax()+"PayGroup"]="";
			param[GetParamSyntax()+"Year"]=0;
			param[GetParamSyntax()+"StartDate"]=DateTime.Parse("01/01/1900");
			param[GetParamSyntax()+"EndDate"]=DateTime.Parse("01/01/1900");
			param[GetParamSyntax()+"NPLFormula"]="";
			param[GetParamSyntax()+"DailyRateFormula"]="";
			param[GetParamSyntax()+"OTFormula"]="";
			param[GetParamSyntax()+"DayWorkPerWeek"]=0;
			param[GetParamSyntax()+"HourWorkPerYear"]=0;
			param[GetParamSyntax()+"AlternateWeekSame"]="";
			param[GetParamSyntax()+"AdvancedSetting"]="";
			param[GetParamSyntax()+"WeekSetting"]="";
			param[GetParamSyntax()+"CustomDays"]=0;
			param[GetParamSyntax()+"WorkingHours"]="";
			param[GetParamSyntax()+"TotalWeek"]=0;
			param[GetParamSyntax()+"TotalDay"]=0;
		}
		
		#endregion Constructors

		#region Public Methods
		
		/// <summary>
		/// Prepara a classe para fechar a tabela da base de dados a partir do Insert
		/// </summary>
		public virtual void AddNew()
		{
			// Only the first call on an empty DataSet runs the schema query; later calls, or calls
			// after a load, add to the table that is already there.
			if(dataSet.Tables.Count == 0){
				
				System.Data.IDbCommand selectCommand = GetCommand();
				selectCommand.Connection = GetConnection();
				selectCommand.CommandType = System.Data.CommandType.Text;
				selectCommand.Transaction = GetTransaction();
				selectCommand.CommandText = SelectSQL;
				dataAdapter = GetAdapter();
				dataAdapter.SelectCommand = selectCommand;
				dataAdapter.Fill(dataSet);
			}
			// NewRow followed by Rows.Add leaves the row in the Added state, which is how Save
			// finds it and builds an INSERT; columns left unset stay DBNull.
			currentRow = dataSet.Tables[0].NewRow();
			dataSet.Tables[0].Rows.Add(currentRow);
		}
		/// <summary>
		/// Preenche o DataSet da classe com todos os registros da tabela do banco de dados
		/// </summary>
		/// <returns>returna true caso algum registro tenha sido encontrado, caso contrario false.</returns>
		public virtual bool LoadAll()
		{
			bool results = false;

			// The adapter is built from the SQL and the connect string, then its connection and
			// transaction are replaced with this instance's, so the query joins any open
			// transaction.
			dataAdapter = GetAdapter("SELECT * FROM PayGroupMaster;", GetConnectString);
			dataAdapter.SelectCommand.Transaction = GetTransaction();
			dataAdapter.SelectCommand.Connection = GetConnection();
			dataAdapter.Fill(dataSet);
			if (dataSet.Tables[0].Rows.Count > 0) 
			{
				currentRow = dataSet.Tables[0].Rows[0];
				results = true;
			}
			// Rewind puts the cursor back on the first row of the DefaultView, which replaces the
			// row set just above; only the true or false result is kept.
			Rewind();
			return results;
		}
		/// <summary>
		/// Preenche o DataSet da classe com todos os registros da tabela do banco de dados
		/// </summary>
		/// <param name="FIELDNAME">Nome do campo a ser retornado na pesquisa</param>
		/// <returns>returna true caso algum registro tenha sido encontrado, caso contrario false.</returns>
		public virtual bool LoadAll(string FIELDNAME)
		{
			bool results = false;
			// Only a comma-separated list of plain identifiers, each maybe in brackets, passes,
			// e.g. "PayGroup, [Year]"; null becomes "" and fails, and any failing input returns
			// false without a query.
			if (!System.Text.RegularExpressions.Regex.IsMatch(FIELDNAME ?? "", @"^\s*\[?\w+\]?(\s*,\s*\[?\w+\]?)*\s*$"))
				return results;
			// The same list is used for SELECT, GROUP BY and ORDER BY, so the result is each
			// distinct value combination once, in sorted order.
			System.Data.IDbDataAdapter da = GetAdapter("SELECT " + FIELDNAME + " FROM PayGroupMaster GROUP BY " + FIELDNAME + " ORDER BY " + FIELDNAME + ";", GetConnectString);
			da.Fill(dataSet);
			if (dataSet.Tables[0].Rows.Count > 0) 
			{
				currentRow = dataSet.Tables[0].Rows[0];
				results = true;
			}
			Rewind();
			return results;
		}
		
		/// <summary>
		/// Preenche o DataSet da classe de acordo com os PARAMETROS de chave passados no metodo
		/// </summary>
		/// <param name="PayGroup">Chave do tipo string</param>
		/// <param name="Year">Chave do tipo int</param>
		/// <returns>returna true caso algum registro tenha sido encontrado, caso contrario false.</returns>
		public virtual bool LoadByKey(string PayGroup,int Year)
		{
			bool results = false;
			// This local dictionary hides the param field, so a key lookup leaves the values kept
			// for Save untouched.
			Dictionary<String, Object> param = new Dictionary<String, Object>();
			param.Add(GetParamSyntax()+"PayGroup", PayGroup);
			param.Add(GetParamSyntax()+"Year", Year);
			
			System.Data.IDbCommand selectCommand = CreateParameters(param);
			selectCommand.Connection = GetConnection();
			selectCommand.Transaction = GetTransaction();
			selectCommand.CommandType = System.Data.CommandType.Text;
			// The placeholder names match the dictionary keys added above, so CreateParameters'
			// parameters line up with them.
			selectCommand.CommandText = "SELECT * FROM PayGroupMaster WHERE PayGroup = " + GetParamSyntax() + "PayGroup AND Year = " + GetParamSyntax() + "Year";
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = selectCommand;
			dataAdapter.Fill(dataSet);
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				// Rows[0] is the first row in the table, which is a row from an earlier load if
				// the DataSet was not cleared first; Rewind is not called, so the enumerator is
				// left as it was.
				currentRow = dataSet.Tables[0].Rows[0];
				results = true;
			}
			param.Clear();
			return results;

		}
		
		
		/// <summary>
		/// Grava o DataSet atual
		/// </summary>
		public virtual void Save()
		{
			bool isInsert = false;
			bool isUpdate = false;
			bool isDelete = false;
			
			try
			{
				// This scan only sets flags that decide which of the three commands to build; the
				// adapter picks the command for each row itself during Update.
				if (dataSet.Tables[0].Rows.Count > 0)
				{
					foreach (System.Data.DataRow row in dataSet.Tables[0].Rows)
					{
						switch (row.RowState)
						{
							case System.Data.DataRowState.Added: isInsert = true;
								break;
							case System.Data.DataRowState.Modified: isUpdate = true;
								break;
							case System.Data.DataRowState.Deleted: isDelete = true;
								break;
							// Unchanged and Detached rows need no command.
							default:
								break;
						}
					}
				}
				// A new adapter is made on each Save, so commands from an earlier Save are not
				// reused.
				dataAdapter = GetAdapter();
				if (isInsert)
				{
					// The insert is built from the class field param, which holds the values from
					// the most recent property sets. The update and delete read each row's own
					// values.
					dataAdapter.InsertCommand = CreateInsertCommand(param);
					dataAdapter.InsertCommand.Connection = GetConnection();
					dataAdapter.InsertCommand.Transaction = GetTransaction();
				}
				if (isUpdate)
				{
					dataAdapter.UpdateCommand = CreateUpdateCommand(ResetDictionaryNulls(param));
					dataAdapter.UpdateCommand.Connection = GetConnection();
					dataAdapter.UpdateCommand.Transaction = GetTransaction();
				}
				if (isDelete)
				{
					dataAdapter.DeleteCommand = CreateDeleteCommand(ResetDictionaryNulls(param));
					dataAdapter.DeleteCommand.Connection = GetConnection();
					dataAdapter.DeleteCommand.Transaction = GetTransaction();
				}
				// Update runs the matching command for each changed row; if no table exists yet,
				// the index error is caught below like any other failure.
				dataAdapter.Update(dataSet);
				// Only runs when Update succeeds, so after a failure param still holds the values
				// that were tried.
				InitializeParam();
			}
			catch (Exception ex)
			{
				// Only the message text is kept; the inner exception's type and stack trace are
				// not passed on.
				throw new Exception("Error found with details: \n\t" + ex.Message);
			}
		}
		
		/// <summary>
		/// Prepara a conexão para gravação e exclusão dos dados
		/// </summary>
		public System.Data.IDbConnection GetConnection()
		{
			if(this.connection != null) 
				return this.connection;
			else
				return ActiveConnection;
		}
		
		/// <summary>
		/// Prepara a transação para gravação e exclusão dos dados
		/// </summary>
		public System.Data.IDbTransaction GetTransaction()
		{
			// Null when the parameterless constructor was used, so commands then run with no
			// transaction.
			return this.transaction;
		}
		
		/// <summary>
		/// Apaga o registro atual do dataset
		/// </summary>
		public virtual void DeleteCurrentRow()
		{
			// On a row added by AddNew, Delete removes it from the table at once; on a loaded row
			// it marks the row Deleted, and the DELETE is sent at Save.
			if (currentRow != null)
			{
				currentRow.Delete();
			}
		}
		
		/// <summary>
		/// Retorna o estado atual da linha do dataset
		/// </summary>
		public System.Data.DataRowState RowState()
		{
			if (dataSet.Tables[0] != null && currentRow != null)
			{
				return currentRow.RowState;
			}
			else
			{
				// Detached here means there is no current row, not that a row was taken out of the
				// table.
				return System.Data.DataRowState.Detached;
			}
		}
		
		/// <summary>
		/// Retorna a quantidade de linhas do dataset
		/// </summary>
		public int RowCount
		{
			get
			{
				int count = 0;
				
				if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
				{
					// DefaultView leaves out Deleted rows by default, e.g. three loaded rows with
					// one deleted gives 2.
					count = dataSet.Tables[0].DefaultView.Count;
				}
				return count;
			}
		}
		
		/// <summary>
		/// Move o cursor do dataset para o inicio
		/// </summary>
		public void Rewind()
		{
			currentRow = null;
			enumerator = null;
			if (dataSet.Tables[0] != null)
			{
				if (dataSet.Tables[0].DefaultView.Count > 0)
				{
					// The enumerator is moved once here, so the first MoveNext call goes to the
					// second row, and a loop can read the first row before calling it.
					enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
					enumerator.MoveNext();
					System.Data.DataRowView dr = enumerator.Current as System.Data.DataRowView;
					currentRow = dr.Row;
				}
			}
		}
		
		/// <summary>
		/// Move o cursor do dataset para a proxima posição
		/// </summary>
		public bool MoveNext()
		{
			bool results = false;
			
			// Returns false if Rewind has not found a row; at the end of the view currentRow stays
			// on the last row.
			if(enumerator != null && enumerator.MoveNext())
			{
				System.Data.DataRowView dr = enumerator.Current as System.Data.DataRowView;
				currentRow = dr.Row;
				results = true;
			}
			return results;
		}
		
		
		/// <summary>
		/// limpa os dados do dataset
		/// </summary>
		public bool ClearDataSet()
		{
			bool results = false;
			
			// Clear removes rows but keeps the table and its columns, so the result is true once
			// any table exists and false if nothing was ever loaded; currentRow and the enumerator
			// are not reset here, and Rewind afterwards sets both to null.
			dataSet.Clear();
			if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
				results = true;
				
			return results;
		}
		
		/// <summary>
		/// Retorna o dataset da classe
		/// </summary>
		public System.Data.DataSet GetDataSet
		{
			get
			{
				// The live DataSet is returned, so edits made through it are seen by Save.
				return dataSet;
			}
		}
		#endregion Public Methods
		
		#region Private Methods
		protected System.Data.IDbCommand CreateInsertCommand(Dictionary<String, Object> param)
		{
			System.Data.IDbCommand insertCommand = CreateParameters(param);
			insertCommand.CommandType = System.Data.CommandType.Text;
			// ID, TotalWeek and TotalDay are not in the column list, in line with their properties
			// having no setters.
			insertCommand.CommandText = "INSERT INTO PayGroupMaster(PayGroup, Year, StartDate, EndDate, NPLFormula, DailyRateFormula, OTFormula, DayWorkPerWeek, HourWorkPerYear, AlternateWeekSame, AdvancedSetting, WeekSetting, CustomDays, WorkingHours) VALUES (" + GetParamSyntax() + "PayGroup, " + GetParamSyntax() + "Year, " + GetParamSyntax() + "StartDate, " + GetParamSyntax() + "EndDate, " + GetParamSyntax() + "NPLFormula, " + GetParamSyntax() + "DailyRateFormula, " + GetParamSyntax() + "OTFormula, " + GetParamSyntax() + "DayWorkPerWeek, " + GetParamSyntax() + "HourWorkPerYear, " + GetParamSyntax() + "AlternateWeekSame, " + GetParamSyntax() + "AdvancedSetting, " + GetParamSyntax() + "WeekSetting, " + GetParamSyntax() + "CustomDays, " + GetParamSyntax() + "WorkingHours);";
			return insertCommand;
		}
		
		/// <summary>
		/// The SET list covers the same fourteen columns as the INSERT.
		/// </summary>
		protected System.Data.IDbCommand CreateUpdateCommand(Dictionary<String, Object> param)
		{
			System.Data.IDbCommand updateCommand = CreateParameters(param);
			updateCommand.CommandType = System.Data.CommandType.Text;
			// The WHERE clause uses the row's original PayGroup and Year, so the key columns in
			// the SET list can be changed too.
			updateCommand.CommandText = "UPDATE PayGroupMaster SET PayGroup=" + GetParamSyntax() + "PayGroup, Year=" + GetParamSyntax() + "Year, StartDate=" + GetParamSyntax() + "StartDate, EndDate=" + GetParamSyntax() + "EndDate, NPLFormula=" + GetParamSyntax() + "NPLFormula, DailyRateFormula=" + GetParamSyntax() + "DailyRateFormula, OTFormula=" + GetParamSyntax() + "OTFormula, DayWorkPerWeek=" + GetParamSyntax() + "DayWorkPerWeek, HourWorkPerYear=" + GetParamSyntax() + "HourWorkPerYear, AlternateWeekSame=" + GetParamSyntax() + "AlternateWeekSame, AdvancedSetting=" + GetParamSyntax() + "AdvancedSetting, WeekSetting=" + GetParamSyntax() + "WeekSetting, CustomDays=" + GetParamSyntax() + "CustomDays, WorkingHours=" + GetParamSyntax() + "WorkingHours WHERE PayGroup=" + GetParamSyntax() + "OLDPayGroup AND Year=" + GetParamSyntax() + "OLDYear;";
			BindToColumns(updateCommand, dataSet.Tables[0], System.Data.DataRowVersion.Current);
			AddOriginalParameter(updateCommand, "OLDPayGroup", "PayGroup");
			AddOriginalParameter(updateCommand, "OLDYear", "Year");
			return updateCommand;
		}
		
		protected System.Data.IDbCommand CreateDeleteCommand(Dictionary<String, Object> param)
		{
			System.Data.IDbCommand deleteCommand = CreateParameters(param);
			deleteCommand.CommandType = System.Data.CommandType.Text;
			// The rows removed are the ones matching the original PayGroup and Year of each
			// deleted row.
			deleteCommand.CommandText = "DELETE FROM PayGroupMaster WHERE PayGroup=" + GetParamSyntax() + "PayGroup AND  Year=" + GetParamSyntax() + "Year;";
			BindToColumns(deleteCommand, dataSet.Tables[0], System.Data.DataRowVersion.Original);
			return deleteCommand;
		}
		
		#endregion
		
		#region Public Properties
		
		/// <summary>
		/// Each getter catches any failure, such as a null current row, a DBNull value or a missing
		/// column, and returns a default, so 0 can mean "no value"; a row just made by AddNew reads
		/// ID as 0.
		/// </summary>
		public virtual int ID
		{
			get{
					try
					{
						return (int)currentRow["ID"];
					}
					catch {
						return 0;
					}
					}
			}
			
		/// <summary>
		/// Read-only: TotalWeek and TotalDay are read from loaded rows but are never part of an
		/// insert or update.
		/// </summary>
		public virtual int TotalWeek
		{
			get{
					try
					{
						return (int)currentRow["TotalWeek"];
					}
					catch {
						return 0;
					}
					}
			}
			
		public virtual int TotalDay
		{
			get{
					try
					{
						return (int)currentRow["TotalDay"];
					}
					catch {
						return 0;
					}
					}
			}
			
			
		/// <summary>
		/// The setter writes both the row and param, and throws a NullReferenceException if no row
		/// is current, so call AddNew or a load first.
		/// </summary>
		public virtual string PayGroup
		{
			get{
					try
					{
						return (string)currentRow["PayGroup"];
					}
					catch {
						return "";
					}
					}
			set{
					this.currentRow["PayGroup"] = value;
					this.param[GetParamSyntax()+"PayGroup"] = value;
					}
			}
		public virtual int Year
		{
			get{
					try
					{
						return (int)currentRow["Year"];
					}
					catch {
						return 0;
					}
					}
			set{
					this.currentRow["Year"] = value;
					this.param[GetParamSyntax()+"Year"] = value;
					}
			}
		/// <summary>
		/// The fallback date matches the default set in InitializeParam, so an unset date and an
		/// unreadable date look the same.
		/// </summary>
		public virtual DateTime StartDate
		{
			get{
					try
					{
						return (DateTime)currentRow["StartDate"];
					}
					catch {
						return DateTime.Parse("01/01/1900");
					}
					}
			set{
					this.currentRow["StartDate"] = value;
					this.param[GetParamSyntax()+"StartDate"] = value;
					}
			}
		public virtual DateTime EndDate
		{
			get{
					try
					{
						return (DateTime)currentRow["EndDate"];
					}
					catch {
						return DateTime.Parse("01/01/1900");
					}
					}
			set{
					this.currentRow["EndDate"] = value;
					this.param[GetParamSyntax()+"EndDate"] = value;
					}
			}
		public virtual string NPLFormula
		{
			get{
					try
					{
						return (string)currentRow["NPLFormula"];
					}
					catch {
						return "";
					}
					}
			set{
					this.currentRow["NPLFormula"] = value;
					this.param[GetParamSyntax()+"NPLFormula"] = value;
					}
			}
		public virtual string DailyRateFormula
		{
			get{
					try
					{
						return (string)currentRow["DailyRateFormula"];
					}
					catch {
						return "";
					}
					}
			set{
					this.currentRow["DailyRateFormula"] = value;
					this.param[GetParamSyntax()+"DailyRateFormula"] = value;
					}
			}
		public virtual string OTFormula
		{
			get{
					try
					{
						return (string)currentRow["OTFormula"];
					}
					catch {
						return "";
					}
					}
			set{
					this.currentRow["OTFormula"] = value;
					this.param[GetParamSyntax()+"OTFormula"] = value;
					}
			}
		/// <summary>
		/// Unboxing to double only works when the column really holds a double; an int or decimal
		/// value fails the cast, and the getter then returns 0.
		/// </summary>
		public virtual double DayWorkPerWeek
		{
			get{
					try
					{
						return (double)currentRow["DayWorkPerWeek"];
					}
					catch {
						return 0;
					}
					}
			set{
					this.currentRow["DayWorkPerWeek"] = value;
					this.param[GetParamSyntax()+"DayWorkPerWeek"] = value;
					}
			}
		/// <summary>
		/// Like the other int getters, this returns 0 when the column's value is not a boxed int.
		/// </summary>
		public virtual int HourWorkPerYear
		{
			get{
					try
					{
						return (int)currentRow["HourWorkPerYear"];
					}
					catch {
						return 0;
					}
					}
			set{
					this.currentRow["HourWorkPerYear"] = value;
					this.param[GetParamSyntax()+"HourWorkPerYear"] = value;
					}
			}
		public virtual string AlternateWeekSame
		{
			get{
					try
					{
						return (string)currentRow["AlternateWeekSame"];
					}
					catch {
						return "";
					}
					}
			set{
					this.currentRow["AlternateWeekSame"] = value;
					this.param[GetParamSyntax()+"AlternateWeekSame"] = value;
					}
			}
		public virtual string AdvancedSetting
		{
			get{
					try
					{
						return (string)currentRow["AdvancedSetting"];
					}
					catch {
						return "";
					}
					}
			set{
					this.currentRow["AdvancedSetting"] = value;
					this.param[GetParamSyntax()+"AdvancedSetting"] = value;
					}
			}
		public virtual string WeekSetting
		{
			get{
					try
					{
						return (string)currentRow["WeekSetting"];
					}
					catch {
						return "";
					}
					}
			set{
					this.currentRow["WeekSetting"] = value;
					this.param[GetParamSyntax()+"WeekSetting"] = value;
					}
			}
		/// <summary>
		/// Only read back correctly when the column holds a boxed int; other numeric types fall
		/// back to 0.
		/// </summary>
		public virtual int CustomDays
		{
			get{
					try
					{
						return (int)currentRow["CustomDays"];
					}
					catch {
						return 0;
					}
					}
			set{
					this.currentRow["CustomDays"] = value;
					this.param[GetParamSyntax()+"CustomDays"] = value;
					}
			}
		public virtual string WorkingHours
		{
			get{
					try
					{
						return (string)currentRow["WorkingHours"];
					}
					catch {
						return "";
					}
					}
			set{
					this.currentRow["WorkingHours"] = value;
					this.param[GetParamSyntax()+"WorkingHours"] = value;
					}
			}
		#endregion
		
		#region ColumnNames
		/// <summary>
		/// The constants match the column keys used by the properties, so callers can pass them
		/// where a column name is expected, e.g. LoadAll(ColumnNames.PayGroup), which passes the
		/// identifier check.
		/// </summary>
		public class ColumnNames
		{
		    public const string PayGroup = "PayGroup";
		    public const string Year = "Year";
		    public const string StartDate = "StartDate";
		    public const string EndDate = "EndDate";
		    public const string NPLFormula = "NPLFormula";
		    public const string DailyRateFormula = "DailyRateFormula";
		    public const string OTFormula = "OTFormula";
		    public const string DayWorkPerWeek = "DayWorkPerWeek";
		    public const string HourWorkPerYear = "HourWorkPerYear";
		    public const string AlternateWeekSame = "AlternateWeekSame";
		    public const string AdvancedSetting = "AdvancedSetting";
		    public const string WeekSetting = "WeekSetting";
		    public const string CustomDays = "CustomDays";
		    public const string WorkingHours = "WorkingHours";
		    public const string ID = "ID";
		    public const string TotalWeek = "TotalWeek";
		    public const string TotalDay = "TotalDay";
		}
		#endregion
	}
	#endregion
}
