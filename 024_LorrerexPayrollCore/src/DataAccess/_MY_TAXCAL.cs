/*
 * Maps rows of the TAXCAL table onto a cursor-style object. A DataSet table holds the loaded or
 * new rows, and a private currentRow marks the row that the typed properties read and write;
 * Rewind and MoveNext step currentRow through the table's default view. Rows come in through
 * LoadAll or LoadByKey, or AddNew appends a blank row after fetching the table schema. Each
 * property setter writes both the row and the matching entry of the shared param dictionary. Save
 * checks the row states, builds only the insert, update or delete commands it needs, and runs one
 * adapter Update on the connection and transaction from GetConnection and GetTransaction.
 */
using System;
using System.Collections.Generic ;
using System.Data ;

using Lorrerex.PayrollCore.Connection ;
using Lorrerex.PayrollCore ;

namespace Lorrerex.PayrollCore.DataAccess 
{
	/// <summary>
	/// GetCommand, GetAdapter, CreateParameters, GetParamSyntax, ActiveConnection and CONNECTSTRING
	/// come from the base class. Every SQL parameter name here is GetParamSyntax() followed by the
	/// column name.
	/// </summary>
	public class _MY_TAXCAL:myDBConnect
	{
		/// <summary>
		/// String constants for the TAXCAL column names, equal to the keys the typed properties use
		/// on currentRow.
		/// </summary>
		public class ColumnNames
		{
				public const string ID = "ID" ;
				public const string EMPCODE = "EMPCODE" ;
				public const string PERIOD = "PERIOD" ;
				public const string OPTION = "OPTION" ;
				public const string DESC = "DESC" ;
				public const string N_PCB_WAGE = "N_PCB_WAGE" ;
				public const string N_RELIEF = "N_RELIEF" ;
				public const string N_TAX = "N_TAX" ;
				public const string TAX_CATEGORY = "TAX_CATEGORY" ;
				public const string B_PCB_WAGE = "B_PCB_WAGE" ;
				public const string B_RELIEF = "B_RELIEF" ;
				public const string B_TAX = "B_TAX" ;
				public const string B_FINAL_TAX = "B_FINAL_TAX" ;
				public const string B_PLUS_N_WAGE = "B_PLUS_N_WAGE" ;
				public const string TOTAL_TAX = "TOTAL_TAX" ;
				public const string T_PCB_WAGE = "T_PCB_WAGE" ;
				public const string T_RELIEF = "T_RELIEF" ;
				public const string T_TAX = "T_TAX" ;
		}

		/// <summary>
		/// These hold the connection and transaction passed to the two-argument constructor. When
		/// connection is null, GetConnection falls back to the base ActiveConnection, and a null
		/// transaction leaves every command without one.
		/// </summary>
		public IDbTransaction transaction ;
		public IDbDataAdapter dataAdapter ;
		public IDbConnection connection ;
				
		/// <summary>
		/// Holds a single table, Tables[0], filled by AddNew, LoadAll or LoadByKey. Most row
		/// methods index Tables[0] directly.
		/// </summary>
		protected DataSet dataSet = new DataSet();
		
		/// <summary>
		/// The constructor registers every key with null so that later code assigns through the
		/// indexer, since a second Add of the same key would throw.
		/// </summary>
		public Dictionary<string, object> param = new Dictionary<string, object>();
		
		public _MY_TAXCAL() : base()
		{
		    param.Add(GetParamSyntax()+"ID", null);
		    param.Add(GetParamSyntax()+"EMPCODE", null);
		    param.Add(GetParamSyntax()+"PERIOD", null);
		    param.Add(GetParamSyntax()+"OPTION", null);
		    param.Add(GetParamSyntax()+"CATEGORY", null);
		    param.Add(GetParamSyntax()+"DESC", null);
		    param.Add(GetParamSyntax()+"N_PCB_WAGE", null);
		    param.Add(GetParamSyntax()+"N_RELIEF", null);
		    param.Add(GetParamSyntax()+"N_TAX", null);
		    param.Add(GetParamSyntax()+"TAX_CATEGORY", null);
		    param.Add(GetParamSyntax()+"B_PCB_WAGE", null);
		    param.Add(GetParamSyntax()+"B_RELIEF", null);
		    param.Add(GetParamSyntax()+"B_TAX", null);
		    param.Add(GetParamSyntax()+"B_FINAL_TAX", null);
		    param.Add(GetParamSyntax()+"B_PLUS_N_WAGE", null);
		    param.Add(GetParamSyntax()+"TOTAL_TAX", null);
		    param.Add(GetParamSyntax()+"T_PCB_WAGE", null);
		    param.Add(GetParamSyntax()+"T_RELIEF", null);
		    param.Add(GetParamSyntax()+"T_TAX", null);
		}

		/// <summary>
		/// Chains to the default constructor first, so param is populated before the connection and
		/// transaction are stored.
		/// </summary>
		public _MY_TAXCAL(IDbConnection aConnection, IDbTransaction aTransaction) :this()
		{
			transaction = aTransaction;
			connection = aConnection;
		}

		/// <summary>
		/// Sets numeric and ID entries to 0 and text entries to an empty string. Save calls this
		/// only after a successful Update, so one save's values are not carried into the next.
		/// </summary>
		public virtual void InitializeParam()
		{
			param[GetParamSyntax()+"ID"] = 0;
			param[GetParamSyntax()+"EMPCODE"] = "";
			param[GetParamSyntax()+"PERIOD"] = "";
			param[GetParamSyntax()+"OPTION"] = "";
			param[GetParamSyntax()+"CATEGORY"] = "";
			param[GetParamSyntax()+"DESC"] = "";
			param[GetParamSyntax()+"N_PCB_WAGE"] = 0;
			param[GetParamSyntax()+"N_RELIEF"] = 0;
			param[GetParamSyntax()+"N_TAX"] = 0;
			param[GetParamSyntax()+"TAX_CATEGORY"] = "";
			param[GetParamSyntax()+"B_PCB_WAGE"] = 0;
			param[GetParamSyntax()+"B_RELIEF"] = 0;
			param[GetParamSyntax()+"B_TAX"] = 0;
			param[GetParamSyntax()+"B_FINAL_TAX"] = 0;
			param[GetParamSyntax()+"B_PLUS_N_WAGE"] = 0;
			param[GetParamSyntax()+"TOTAL_TAX"] = 0;
			param[GetParamSyntax()+"T_PCB_WAGE"] = 0;
			param[GetParamSyntax()+"T_RELIEF"] = 0;
			param[GetParamSyntax()+"T_TAX"] = 0;
		}

    	/// <summary>
    	/// The WHERE 1 = 0 query returns no rows, so filling with it yields only the TAXCAL column
    	/// schema. currentRow is the row the properties work on, and enumerator is set only by
    	/// Rewind.
    	/// </summary>
    	private string SelectSQL = "SELECT * FROM TAXCAL WHERE 1 = 0";
    	private DataRow currentRow = null ;
    	private System.Collections.IEnumerator enumerator = null ;

		public virtual void AddNew()
		{
			// The schema query runs only when no table exists yet. After a load or ClearDataSet,
			// the existing table's columns are reused.
			if (dataSet.Tables.Count == 0)
			{
				IDbCommand cmd = GetCommand();
				cmd.Connection = this.GetConnection();
				cmd.CommandType = CommandType.Text ;
				cmd.Transaction = GetTransaction();
				cmd.CommandText = SelectSQL;
				dataAdapter = GetAdapter();
				dataAdapter.SelectCommand = cmd;
				dataAdapter.Fill(this.dataSet);
			}
			// The new row becomes currentRow in Added state, so setters called next fill it in and
			// Save will insert it.
			currentRow = dataSet.Tables[0].NewRow();
			this.dataSet.Tables[0].Rows.Add(currentRow);
		}


		/// <summary>
		/// Fill adds every TAXCAL row to Tables[0], and the result is true when the table then
		/// holds at least one row.
		/// </summary>
		public virtual bool LoadAll()
		{
			bool result = false ;
			dataAdapter =GetAdapter("SELECT * FROM TAXCAL;",CONNECTSTRING);
			dataAdapter.SelectCommand.Connection = this.GetConnection();
			dataAdapter.SelectCommand.Transaction = this.GetTransaction();
			dataAdapter.Fill(this.dataSet);
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = this.dataSet.Tables[0].Rows[0] ;
				result = true ;
			}
			// Re-points currentRow at the first row of DefaultView and starts the enumerator, so
			// callers can walk all rows with MoveNext.
			Rewind();
			return result ;
		}

		/// <summary>
		/// Matches on both employee code and period through named parameters rather than splicing
		/// the values into the text. The enumerator is not reset here, so walking with MoveNext
		/// needs a later Rewind.
		/// </summary>
		public virtual bool LoadByKey(string aEmpCode,string aPeriod)
		{
			bool result = false ;
   			Dictionary<string, object> paramKey = new Dictionary<string, object>();
            paramKey.Add(GetParamSyntax()+"EMPCODE",aEmpCode);
            paramKey.Add(GetParamSyntax()+"PERIOD",aPeriod);
			IDbCommand cmd = CreateParameters(paramKey) ;
			cmd.Connection = this.GetConnection();
		    cmd.CommandType = CommandType.Text ;
			cmd.CommandText = "SELECT * FROM TAXCAL "
			    +" WHERE EMPCODE = "+GetParamSyntax()+"EMPCODE" +
					"   AND PERIOD  = "+GetParamSyntax()+"PERIOD"+
				 ";";
			cmd.Transaction = GetTransaction();
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;
			dataAdapter.Fill(dataSet);
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0] ;
				result = true ;
			}
			paramKey.Clear();
			return result ;
		}

		/// <summary>
		/// Writes every pending insert, change and delete in one adapter Update. The statement
		/// parameters are bound to the matching columns, so each pending row is written with its
		/// own column values. After a successful Update, param is reset to its defaults.
		/// </summary>
		public virtual void Save()
		{
			// Only row states decide which commands are built. For example, one new row and one
			// edited row set addNew and update and leave DeleteCommand unset, while Unchanged rows
			// set no flag.
			bool addNew = false ;
			bool update = false ;
			bool delete = false ;
			try
			{
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				foreach(DataRow row in this.dataSet.Tables[0].Rows)
				{
					switch (row.RowState)
					{
						case DataRowState.Added: addNew = true ;
							break;
						case DataRowState.Modified: update = true ; 
							break ;
						case DataRowState.Deleted: delete = true ;
							break ;
					}
				}
			}

			dataAdapter = GetAdapter();
			if (addNew)
			{
				dataAdapter.InsertCommand = CreateInsertCommand(param);
				dataAdapter.InsertCommand.Connection = this.GetConnection();
				dataAdapter.InsertCommand.Transaction = GetTransaction();
				BindToColumns(dataAdapter.InsertCommand, dataSet.Tables[0], DataRowVersion.Current);
			}

			if (update)
			{
				dataAdapter.UpdateCommand = CreateUpdateCommand(ResetDictionaryNulls(param));
				dataAdapter.UpdateCommand.Connection = this.GetConnection();
				dataAdapter.UpdateCommand.Transaction = GetTransaction();
				BindToColumns(dataAdapter.UpdateCommand, dataSet.Tables[0], DataRowVersion.Current);
				// ID has a setter, so the WHERE reads the ID the row was loaded with.
				((IDataParameter)dataAdapter.UpdateCommand.Parameters[GetParamSyntax() + "ID"]).SourceVersion = DataRowVersion.Original;
			}
			// Deleted rows are bound to Original values because a Deleted row has no Current
			// version to read.
			if (delete)
			{
				dataAdapter.DeleteCommand = CreateDeleteCommand(ResetDictionaryNulls(param));
				dataAdapter.DeleteCommand.Connection = this.GetConnection();
				dataAdapter.DeleteCommand.Transaction = GetTransaction();
				BindToColumns(dataAdapter.DeleteCommand, dataSet.Tables[0], DataRowVersion.Original);
			}

			// Runs the matching command for each changed row and, on success, accepts the changes
			// so the rows return to Unchanged.
			dataAdapter.Update(dataSet); 
			InitializeParam();

			}
			catch (Exception ex)
			{
				// Any failure, including a missing Tables[0], surfaces as a plain Exception
				// carrying only the original message. InitializeParam is skipped, so param keeps
				// the values that were just set.
				throw new Exception("Error found with details: \n\t"+ex.Message);
			}
		}

		public IDbConnection GetConnection() 
		{
			if (this.connection != null) return this.connection ;
			else return this.ActiveConnection;
		}
		public IDbTransaction GetTransaction() 
		{
			return this.transaction ;
		}

		/// <summary>
		/// Delete on an Added row removes it from the table at once. On a loaded row it only marks
		/// it Deleted, and the database delete happens at the next Save.
		/// </summary>
		public virtual void DeleteCurrentRow()
		{
			if (currentRow != null)
			{
				currentRow.Delete();
			}
		}

		/// <summary>
		/// Returns Detached when there is no current row, for example before any load or AddNew.
		/// </summary>
		public DataRowState RowState()
		{
			if (this.dataSet.Tables[0] != null && currentRow != null)
			{
				return currentRow.RowState;
			}
			else return DataRowState.Detached;
		}

		/// <summary>
		/// DefaultView counts current rows only, so rows marked Deleted but not yet saved are
		/// excluded, unlike Rows.Count.
		/// </summary>
		public int RowCount
		{
			get 
			{
				int result = 0 ;
				if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
				{
					result = dataSet.Tables[0].DefaultView.Count ;
				}
				return result ;
			}
		}

		/// <summary>
		/// The enumerator's first MoveNext is spent here, so the first row is current without a
		/// MoveNext call. With three rows, Rewind lands on the first, MoveNext returns true twice
		/// to reach the second and third, and a further call returns false.
		/// </summary>
		public void Rewind()
		{
			currentRow = null ;
			enumerator = null ;
			if (dataSet.Tables[0] != null)
			{
				if (dataSet.Tables[0].DefaultView.Count > 0)
				{
					enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
					enumerator.MoveNext();
					DataRowView rowView = enumerator.Current as DataRowView;
					currentRow = rowView.Row;
				}
			}
		}

		/// <summary>
		/// Returns false when Rewind found no rows (enumerator is null) or the view is exhausted.
		/// currentRow then keeps its last value.
		/// </summary>
		public bool MoveNext()
		{
			bool result = false ;
			if ((enumerator != null) && (enumerator.MoveNext()))
			{
				DataRowView rowView = enumerator.Current as DataRowView;
				currentRow = rowView.Row;
				result = true ;
			}
			return result ;
		}

		/// <summary>
		/// Clear removes the rows but keeps the tables and columns, so the result is true whenever
		/// Tables[0] exists. AddNew afterwards skips the schema query.
		/// </summary>
		public bool ClearDataSet()
		{
			bool result = false ;
			dataSet.Clear();
			if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
				result = true ;
			return result ;
		}

		/// <summary>
		/// Returns the live DataSet field itself, so edits made through it are what Save writes.
		/// </summary>
		public DataSet GetDataSet
		{
			get {return dataSet;}
		}

		/// <summary>
		/// ID is left out of both the column list and the values, so the insert never supplies it.
		/// OPTION and DESC are bracketed because both are SQL keywords.
		/// </summary>
		protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
		{
			IDbCommand insertCommand = CreateParameters(param);
			insertCommand.CommandType = CommandType.Text ;
			insertCommand.CommandText = "INSERT INTO TAXCAL ( " +
			    "        EMPCODE" +
			    "      , PERIOD" +
			    "      , [OPTION]" +
			    "      , [DESC]" +
			    "      , N_PCB_WAGE" +
			    "      , N_RELIEF" +
			    "      , N_TAX" +
			    "      , TAX_CATEGORY" +
			    "      , B_PCB_WAGE" +
			    "      , B_RELIEF" +
			    "      , B_TAX" +
			    "      , B_FINAL_TAX" +
			    "      , B_PLUS_N_WAGE" +
			    "      , TOTAL_TAX" +
			    "      , T_PCB_WAGE" +
			    "      , T_RELIEF" +
			    "      , T_TAX" +
			    " ) VALUES ( " +GetParamSyntax()+"EMPCODE" +
				"			, "+GetParamSyntax()+"PERIOD" +
			    "			, "+GetParamSyntax()+"OPTION" +
			    "			, "+GetParamSyntax()+"DESC" +
			    "			, "+GetParamSyntax()+"N_PCB_WAGE" +
			    "			, "+GetParamSyntax()+"N_RELIEF" +
			    "			, "+GetParamSyntax()+"N_TAX" +
			    "			, "+GetParamSyntax()+"TAX_CATEGORY" +
			    "			, "+GetParamSyntax()+"B_PCB_WAGE" +
			    "			, "+GetParamSyntax()+"B_RELIEF" +
			    "			, "+GetParamSyntax()+"B_TAX" +
			    "			, "+GetParamSyntax()+"B_FINAL_TAX" +
			    "			, "+GetParamSyntax()+"B_PLUS_N_WAGE" +
			    "			, "+GetParamSyntax()+"TOTAL_TAX" +
			    "			, "+GetParamSyntax()+"T_PCB_WAGE" +
			    "			, "+GetParamSyntax()+"T_RELIEF" +
			    "			, "+GetParamSyntax()+"T_TAX);" ;
			return insertCommand ;
		}

		/// <summary>
		/// Every column except ID is set, so an update rewrites all stored values of the row, not
		/// only the ones that changed.
		/// </summary>
		protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
		{
			IDbCommand updateCommand = CreateParameters(param);
			updateCommand.CommandType = CommandType.Text ;			
			// Matches the row to update by its ID.
			updateCommand.CommandText = "UPDATE TAXCAL SET" +
			    "        EMPCODE" +"=" +GetParamSyntax()+"EMPCODE" +
			    "      ,PERIOD" +"=" +GetParamSyntax()+"PERIOD" +
			    "      ,[OPTION]" +"=" +GetParamSyntax()+"OPTION" +
			    "      ,[DESC]" +"=" +GetParamSyntax()+"DESC" +
			    "      ,N_PCB_WAGE" +"=" +GetParamSyntax()+"N_PCB_WAGE" +
			    "      ,N_RELIEF" +"=" +GetParamSyntax()+"N_RELIEF" +
			    "      ,N_TAX" +"=" +GetParamSyntax()+"N_TAX" +
			    "      ,TAX_CATEGORY" +"=" +GetParamSyntax()+"TAX_CATEGORY" +
			    "      ,B_PCB_WAGE" +"=" +GetParamSyntax()+"B_PCB_WAGE" +
			    "      ,B_RELIEF" +"=" +GetParamSyntax()+"B_RELIEF" +
			    "      ,B_TAX" +"=" +GetParamSyntax()+"B_TAX" +
			    "      ,B_FINAL_TAX" +"=" +GetParamSyntax()+"B_FINAL_TAX" +
			    "      ,B_PLUS_N_WAGE" +"=" +GetParamSyntax()+"B_PLUS_N_WAGE" +
			    "      ,TOTAL_TAX" +"=" +GetParamSyntax()+"TOTAL_TAX" +
			    "      ,T_PCB_WAGE" +"=" +GetParamSyntax()+"T_PCB_WAGE" +
			    "      ,T_RELIEF" +"=" +GetParamSyntax()+"T_RELIEF" +
			    "      ,T_TAX" +"=" +GetParamSyntax()+"T_TAX" +
			    " WHERE ID = "+GetParamSyntax()+"ID" +
			    ";" ;
			return updateCommand ;
		}

		/// <summary>
		/// Only the ID parameter appears in the statement text.
		/// </summary>
		protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
		{
			IDbCommand deleteCommand = CreateParameters(param);
			deleteCommand.CommandType = CommandType.Text ;			
			// Deletes by the deleted row's own ID.
			deleteCommand.CommandText = "DELETE FROM TAXCAL WHERE ID = "+GetParamSyntax()+"ID" +
			    ";" ;
			return deleteCommand ;
		}

		public virtual int ID 
		{
			get { 
			// The unbox cast succeeds only for a boxed int. DBNull, a null currentRow or another
			// numeric type falls into the catch and reads as 0.
			try {return (int)currentRow["ID"];}
			catch {return 0;}
			}
			// The setter needs a current row; with none, the assignment throws before param is
			// touched. Writing to a loaded row moves it from Unchanged to Modified.
			set	
			{
				currentRow["ID"] = value;
				param[GetParamSyntax()+("ID")] = value ;
			}
		}

		public virtual string EMPCODE 
		{
			get { 
			// A DBNull value fails the string cast, so a null column reads as an empty string, as
			// does a missing current row.
			try {return (string)currentRow["EMPCODE"];}
			catch {return "";}
			}
			set	
			{
				currentRow["EMPCODE"] = value;
				param[GetParamSyntax()+("EMPCODE")] = value ;
			}
		}

		public virtual string PERIOD 
		{
			get { 
			try {return (string)currentRow["PERIOD"];}
			catch {return "";}
			}
			set	
			{
				currentRow["PERIOD"] = value;
				param[GetParamSyntax()+("PERIOD")] = value ;
			}
		}

		public virtual string OPTION 
		{
			get { 
			try {return (string)currentRow["OPTION"];}
			catch {return "";}
			}
			set	
			{
				currentRow["OPTION"] = value;
				param[GetParamSyntax()+("OPTION")] = value ;
			}
		}

		public virtual string DESC 
		{
			get { 
			try {return (string)currentRow["DESC"];}
			catch {return "";}
			}
			set	
			{
				currentRow["DESC"] = value;
				param[GetParamSyntax()+("DESC")] = value ;
			}
		}

		/// <summary>
		/// Unboxing to double works only for a boxed double. A column typed decimal or float reads
		/// as 0 here, just like DBNull.
		/// </summary>
		public virtual double N_PCB_WAGE 
		{
			get { 
			try {return (double)currentRow["N_PCB_WAGE"];}
			catch {return 0;}
			}
			// The value goes to currentRow, which the adapter writes, and to the param entry under
			// the same key.
			set	
			{
				currentRow["N_PCB_WAGE"] = value;
				param[GetParamSyntax()+("N_PCB_WAGE")] = value ;
			}
		}

		public virtual double N_RELIEF 
		{
			get { 
			try {return (double)currentRow["N_RELIEF"];}
			catch {return 0;}
			}
			set	
			{
				currentRow["N_RELIEF"] = value;
				param[GetParamSyntax()+("N_RELIEF")] = value ;
			}
		}

		public virtual double N_TAX 
		{
			get { 
			try {return (double)currentRow["N_TAX"];}
			catch {return 0;}
			}
			set	
			{
				currentRow["N_TAX"] = value;
				param[GetParamSyntax()+("N_TAX")] = value ;
			}
		}

		/// <summary>
		/// Text property following the string pattern: a null column or a missing row reads as an
		/// empty string.
		/// </summary>
		public virtual string TAX_CATEGORY 
		{
			get { 
			try {return (string)currentRow["TAX_CATEGORY"];}
			catch {return "";}
			}
			set	
			{
				currentRow["TAX_CATEGORY"] = value;
				param[GetParamSyntax()+("TAX_CATEGORY")] = value ;
			}
		}

		public virtual double B_PCB_WAGE 
		{
			get { 
			try {return (double)currentRow["B_PCB_WAGE"];}
			catch {return 0;}
			}
			set	
			{
				currentRow["B_PCB_WAGE"] = value;
				param[GetParamSyntax()+("B_PCB_WAGE")] = value ;
			}
		}

		public virtual double B_RELIEF 
		{
			get { 
			try {return (double)currentRow["B_RELIEF"];}
			catch {return 0;}
			}
			set	
			{
				currentRow["B_RELIEF"] = value;
				param[GetParamSyntax()+("B_RELIEF")] = value ;
			}
		}

		public virtual double B_TAX 
		{
			get { 
			try {return (double)currentRow["B_TAX"];}
			catch {return 0;}
			}
			set	
			{
				currentRow["B_TAX"] = value;
				param[GetParamSyntax()+("B_TAX")] = value ;
			}
		}

		/// <summary>
		/// Stored as given, with no computation from the other B_ values in this class.
		/// </summary>
		public virtual double B_FINAL_TAX 
		{
			get { 
			try {return (double)currentRow["B_FINAL_TAX"];}
			catch {return 0;}
			}
			set	
			{
				currentRow["B_FINAL_TAX"] = value;
				param[GetParamSyntax()+("B_FINAL_TAX")] = value ;
			}
		}

		public virtual double B_PLUS_N_WAGE 
		{
			get { 
			try {return (double)currentRow["B_PLUS_N_WAGE"];}
			catch {return 0;}
			}
			set	
			{
				currentRow["B_PLUS_N_WAGE"] = value;
				param[GetParamSyntax()+("B_PLUS_N_WAGE")] = value ;
			}
		}

		/// <summary>
		/// Stored as given; nothing in this class derives it from the N_, B_ or T_ values.
		/// </summary>
		public virtual double TOTAL_TAX 
		{
			get { 
			try {return (double)currentRow["TOTAL_TAX"];}
			catch {return 0;}
			}
			set	
			{
				currentRow["TOTAL_TAX"] = value;
				param[GetParamSyntax()+("TOTAL_TAX")] = value ;
			}
		}

		public virtual double T_PCB_WAGE 
		{
			get { 
			try {return (double)currentRow["T_PCB_WAGE"];}
			catch {return 0;}
			}
			set	
			{
				currentRow["T_PCB_WAGE"] = value;
				param[GetParamSyntax()+("T_PCB_WAGE")] = value ;
			}
		}

		public virtual double T_RELIEF 
		{
			get { 
			try {return (double)currentRow["T_RELIEF"];}
			catch {return 0;}
			}
			set	
			{
				currentRow["T_RELIEF"] = value;
				param[GetParamSyntax()+("T_RELIEF")] = value ;
			}
		}

		/// <summary>
		/// Follows the same pattern as the other numeric properties: reads fall back to 0 on any
		/// cast failure, and writes need a current row.
		/// </summary>
		public virtual double T_TAX 
		{
			get { 
			try {return (double)currentRow["T_TAX"];}
			catch {return 0;}
			}
			set	
			{
				currentRow["T_TAX"] = value;
				param[GetParamSyntax()+("T_TAX")] = value ;
			}
		}

	}
}
