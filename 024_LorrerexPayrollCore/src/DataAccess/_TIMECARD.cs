using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;


using Lorrerex.PayrollCore.Connection;
namespace Lorrerex.PayrollCore.DataAccess
{
	/// <summary>
	/// Data-access record for daily timecard rows of an employee, keyed by RUNSEQ; rows load into
	/// an internal dataset and Save writes the pending changes back.
	/// </summary>
	public class _TIMECARD : myDBConnect
	{
		public IDbTransaction transaction;
		public IDbDataAdapter dataAdapter;
		public IDbConnection connection;
		/// <summary>
		/// The "1=0" condition returns no rows, so filling with it builds the table schema only,
		/// for AddNew.
		/// </summary>
		private string SelectSQL = "SELECT * FROM TIMECARD WHERE 1=0";
  
		/// <summary>
		///	internal dataset
		/// </summary>
		protected DataSet dataSet = new DataSet();
		
		/// <summary>
		/// sql command parameter object to be used in sql command statement each column of table
		/// </summary>
		public Dictionary<string, object> param = new Dictionary<string, object>();
		
		/// <summary>
		/// current DataRow object
		/// </summary>
		private DataRow currentRow = null;

		/// <summary>
		/// Enumerator object to iterate rows
		/// </summary>
		private IEnumerator enumerator = null;
  
		/// <summary>
		///	default constructor
		/// </summary>
		public _TIMECARD()
		{
			//initialize SQL parameters
			param.Add(GetParamSyntax() + "RUNSEQ", null);
			// Keys must match the placeholders in the SQL text; RUNSEQ is used only in the WHERE
			// clauses of update and delete.
			param.Add(GetParamSyntax() + "WORKING_STORE", null);
			param.Add(GetParamSyntax() + "EMP_NO", null);
			param.Add(GetParamSyntax() + "TRANS_DATE", null);
			param.Add(GetParamSyntax() + "TOT_HR", null);
			param.Add(GetParamSyntax() + "T10_HR", null);
			param.Add(GetParamSyntax() + "T15_HR", null);
			param.Add(GetParamSyntax() + "T20_HR", null);
			param.Add(GetParamSyntax() + "TPH_HR", null);
			param.Add(GetParamSyntax() + "TNO_GD_ATTD", null);
			param.Add(GetParamSyntax() + "DOC_NAME", null);

		}
		
		
		/// <summary>
		/// The connection comes first here, in the opposite order to the tenure class constructor.
		/// </summary>
		public _TIMECARD(IDbConnection connection, IDbTransaction transaction) : this()
		{
			this.transaction = transaction;
			this.connection = connection;
		}
		
		
		/// <summary>
		///	This function will assign default values to SQL command parameters ( empty and zero based );
		///	Usefull to reset default value when needed
		/// </summary>
		public virtual void InitializeParam()
		{
			// TRANS_DATE is not reset here, so after a save it keeps the last value assigned.
			param[GetParamSyntax() + "RUNSEQ"] = 0;
			param[GetParamSyntax() + "WORKING_STORE"] = "";
			param[GetParamSyntax() + "EMP_NO"] = "";
			param[GetParamSyntax() + "TOT_HR"] = 0;
			param[GetParamSyntax() + "T10_HR"] = 0;
			param[GetParamSyntax() + "T15_HR"] = 0;
			param[GetParamSyntax() + "T20_HR"] = 0;
			param[GetParamSyntax() + "TPH_HR"] = 0;
			param[GetParamSyntax() + "TNO_GD_ATTD"] = "";
			param[GetParamSyntax() + "DOC_NAME"] = "";
		}

		/// <summary>
		/// Add a new row in the datatable
		/// </summary>
		public virtual void AddNew()
		{
			// The schema is fetched only when no table exists yet, so AddNew after a load adds to
			// the loaded table.
			if(dataSet.Tables.Count == 0){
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
		
		/// <summary>
		/// Resync dataset with the datasource
		/// </summary>
		public virtual bool LoadAll()
		{
			bool result = false;
			// As in the other loads, the select command runs on GetConnection with its transaction.
			dataAdapter = GetAdapter("SELECT * FROM TIMECARD;", GetConnectString);
			dataAdapter.SelectCommand.Connection = GetConnection();
			dataAdapter.SelectCommand.Transaction = GetTransaction();
			dataAdapter.Fill(dataSet);
			
			// Fill appends to rows already held, so earlier loads remain in the dataset.
			if(dataSet.Tables[0].Rows.Count > 0){
				currentRow = dataSet.Tables[0].Rows[0];
				result = true;
			}
			// Rewind resets the cursor to the first row of the default view.
			Rewind();
			return result;
		}
		
		/// <summary>
		/// Resync dataset with the datasource
		/// </summary>
		public virtual bool LoadByKey(int RUNSEQ)
		{
			bool result = false;
			// This local dictionary hides the field, so the parameters used by Save are left
			// untouched.
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "RUNSEQ", RUNSEQ);
			IDbCommand cmd = CreateParameters(param);
			
			cmd.Connection = GetConnection();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "SELECT * FROM TIMECARD WHERE RUNSEQ = " + GetParamSyntax() + "RUNSEQ;";
			cmd.Transaction = GetTransaction();
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;
			// Fill appends, so the row found by this call starts at the old row count.
			int before = dataSet.Tables.Count > 0 ? dataSet.Tables[0].Rows.Count : 0;
			dataAdapter.Fill(dataSet);
			
			if(dataSet.Tables[0].Rows.Count > before){
				currentRow = dataSet.Tables[0].Rows[before];
				result = true;
			}
			
			param.Clear();
			return result;
		}
	
		/// <summary>
		/// Resync dataset with the datasource
		/// </summary>
		public virtual bool LoadByKey(string EMP_NO, DateTime STARTDATE, DateTime ENDDATE)
		{
			bool result = false;
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "EMP_NO", EMP_NO);
			// Both bounds are sent as formatted strings, not DateTime values, so the comparison
			// depends on how the database converts text to TRANS_DATE. A three-digit year such as
			// 2024 still prints in full.
			param.Add(GetParamSyntax() + "STARTDATE", STARTDATE.ToString("yyy/MM/dd"));
			param.Add(GetParamSyntax() + "ENDDATE", ENDDATE.ToString("yyy/MM/dd"));
			IDbCommand cmd = CreateParameters(param);
			
			cmd.Connection = GetConnection();
			cmd.CommandType = CommandType.Text;
			// Both ends are inclusive; a TRANS_DATE with a time later than midnight on ENDDATE may
			// fall outside the range once the bound is read as a midnight date.
			cmd.CommandText = "SELECT * FROM TIMECARD WHERE EMP_NO = " + GetParamSyntax() + "EMP_NO AND TRANS_DATE >= " + GetParamSyntax() + "STARTDATE AND TRANS_DATE <= " + GetParamSyntax() + "ENDDATE ";
			cmd.Transaction = GetTransaction();

			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;
			int before = dataSet.Tables.Count > 0 ? dataSet.Tables[0].Rows.Count : 0;
			dataAdapter.Fill(dataSet);
			
			if(dataSet.Tables[0].Rows.Count > before){
				currentRow = dataSet.Tables[0].Rows[before];
				result = true;
			}
			
			param.Clear();
			return result;
		}
		/// <summary>
		/// Update database with current changes made on the dataset
		/// </summary>
		public virtual void Save()
		{
			bool added = false;
			bool modified = false;
			bool deleted = false;
						
			try
			{
				// Only the row states are checked; the commands bind their parameters to the row
				// columns, so every pending row is written with its own values.
				if (dataSet.Tables[0].Rows.Count > 0)
				{
					foreach (DataRow DR in dataSet.Tables[0].Rows)
					{
						switch (DR.RowState)
						{
							case DataRowState.Added:
								added = true;
								break;
							case DataRowState.Modified:
								modified = true;
								break;
							case DataRowState.Deleted:
								deleted = true;
								break;
						}
					}
				}
				
				// A fresh adapter carries only the commands for states found; Update throws for
				// any row state whose command was not set.
				dataAdapter = GetAdapter();
				if (added)
				{

					dataAdapter.InsertCommand = CreateInsertCommand(param);
					dataAdapter.InsertCommand.Connection = GetConnection();
					
					dataAdapter.InsertCommand.Transaction = GetTransaction();
				}
				if (modified)
				{   
					dataAdapter.UpdateCommand = CreateUpdateCommand(ResetDictionaryNulls(param));
					dataAdapter.UpdateCommand.Connection = GetConnection();
					
					dataAdapter.UpdateCommand.Transaction = GetTransaction();
				}
				if (deleted)
				{
					dataAdapter.DeleteCommand = CreateDeleteCommand(ResetDictionaryNulls(param));
					dataAdapter.DeleteCommand.Connection = GetConnection();
					
					dataAdapter.DeleteCommand.Transaction = GetTransaction();
				}

				dataAdapter.Update(dataSet);
				// Reset runs only after a successful Update.
				InitializeParam();
			}
			catch (Exception E)
			{
				// The inner exception is dropped, and only its message is kept.
				throw new Exception("Error found with details: \n\t" + E.Message);
			}
		}
		
        public IDbConnection GetConnection()
        {
            // An explicit connection takes priority over the shared active connection.
            if(connection != null) return connection;
            return ActiveConnection;
        }

        public IDbTransaction GetTransaction()
        {
            return transaction;
        }

		/// <summary>
		/// Public command to delete current row in datatable
		/// </summary>
		public virtual void DeleteCurrentRow()
		{
			if (currentRow != null)
			{
				// A new row is dropped at once; a loaded row is marked Deleted and removed on the
				// next Save.
				currentRow.Delete();
			}
		}
		
		/// <summary>
		/// Check wether a row is present in the datatable or not
		/// </summary>
		public DataRowState RowState()
		{
			// Tables[0] throws when no table exists, so this needs a prior load or AddNew.
			if(dataSet.Tables[0] != null && currentRow != null)
			{
				return currentRow.RowState;
			}
			else
			{
				return DataRowState.Detached;
			}
		}
		
		/// <summary>
		/// check rowcount in the datatable
		/// </summary>
		public int RowCount
		{
			get 
			{
				int found = 0;
				if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
				{
					// DefaultView leaves out rows marked Deleted.
					found = dataSet.Tables[0].DefaultView.Count;
				}
				return found;
			}
		}
		
		/// <summary>
		/// Set current row to default ( top of current list )
		/// </summary>
		public void Rewind()
		{
			currentRow = null;
			enumerator = null;
			// Tables[0] throws instead of returning null when the dataset is empty of tables.
			if (dataSet.Tables[0] != null)
			{
				if (dataSet.Tables[0].DefaultView.Count > 0)
				{
					enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
					enumerator.MoveNext();
					DataRowView R = enumerator.Current as DataRowView;
					currentRow = R.Row;
				}
			}
		}
		
		/// <summary>
		/// Move current row cursor to the next record ( all records in datatable )
		/// </summary>
		public bool MoveNext()
		{
			bool result = false;
			if(enumerator != null && enumerator.MoveNext()){
				DataRowView R = enumerator.Current as DataRowView;
				currentRow = R.Row;
				result = true;
			}
			return result;
		}
		
		/// <summary>
		/// Reset dataset to empty all data
		/// </summary>
		public bool ClearDataSet()
		{
			bool result = false;
			// Rows are removed but the schema stays, so AddNew does not query again.
			dataSet.Clear();
			if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
				result = true;
			return result;
		}
		
		/// <summary>
		/// Property to get dataset
		/// </summary>
		public DataSet GetDataSet
		{
			get{ return dataSet; }
		}
		
		protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
		{
			IDbCommand insert_command = CreateParameters(param);
			insert_command.CommandType = CommandType.Text;
  			// RUNSEQ is not inserted and is expected to come from the database.
  			insert_command.CommandText = "INSERT INTO TIMECARD(WORKING_STORE, EMP_NO, TRANS_DATE, TOT_HR, T10_HR, T15_HR, T20_HR, TPH_HR, TNO_GD_ATTD, DOC_NAME) VALUES (" + GetParamSyntax() + "WORKING_STORE, " + GetParamSyntax() + "EMP_NO, " + GetParamSyntax() + "TRANS_DATE, " + GetParamSyntax() + "TOT_HR, " + GetParamSyntax() + "T10_HR, " + GetParamSyntax() + "T15_HR, " + GetParamSyntax() + "T20_HR, " + GetParamSyntax() + "TPH_HR, " + GetParamSyntax() + "TNO_GD_ATTD, " + GetParamSyntax() + "DOC_NAME);";
			BindToColumns(insert_command, dataSet.Tables[0], DataRowVersion.Current);
			return insert_command;
		}
		
		protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
		{
			IDbCommand update_command = CreateParameters(param);
			update_command.CommandType = CommandType.Text;
  			// Rows are matched by the saved row's own RUNSEQ, which no property changes.
  			update_command.CommandText = "UPDATE TIMECARD SET WORKING_STORE=" + GetParamSyntax() + "WORKING_STORE, EMP_NO=" + GetParamSyntax() + "EMP_NO, TRANS_DATE=" + GetParamSyntax() + "TRANS_DATE, TOT_HR=" + GetParamSyntax() + "TOT_HR, T10_HR=" + GetParamSyntax() + "T10_HR, T15_HR=" + GetParamSyntax() + "T15_HR, T20_HR=" + GetParamSyntax() + "T20_HR, TPH_HR=" + GetParamSyntax() + "TPH_HR, TNO_GD_ATTD=" + GetParamSyntax() + "TNO_GD_ATTD, DOC_NAME=" + GetParamSyntax() + "DOC_NAME WHERE RUNSEQ=" + GetParamSyntax() + "RUNSEQ;";
			BindToColumns(update_command, dataSet.Tables[0], DataRowVersion.Current);
			return update_command;
		}
		
		protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
		{
			IDbCommand delete_command = CreateParameters(param);
			delete_command.CommandType = CommandType.Text;
  			delete_command.CommandText = "DELETE FROM TIMECARD WHERE RUNSEQ=" + GetParamSyntax() + "RUNSEQ;";
			BindToColumns(delete_command, dataSet.Tables[0], DataRowVersion.Original);
			return delete_command;
		}

                /// <summary>
		/// RUNSEQ INT NOT NULL
		/// </summary>
		public virtual int RUNSEQ
		{
			get {
				try
				{
					// Yields 0 when there is no current row or the value is DBNull.
					return (int) currentRow["RUNSEQ"];
				}
				catch
				{
					return 0;
				}
			}
		}

		/// <summary>
		/// WORKING_STORE VARCHAR(6) NOT NULL
		/// </summary>
		public virtual string WORKING_STORE
		{
			get {
				try
				{
					return (string) currentRow["WORKING_STORE"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["WORKING_STORE"] = value;
				param[GetParamSyntax() + "WORKING_STORE"] = value;
			}
		}

		/// <summary>
		/// EMP_NO VARCHAR(7) NULL
		/// </summary>
		public virtual string EMP_NO
		{
			get {
				try
				{
					return (string) currentRow["EMP_NO"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["EMP_NO"] = value;
				param[GetParamSyntax() + "EMP_NO"] = value;
			}
		}

		/// <summary>
		/// TRANS_DATE TIMESTAMP NOT NULL
		/// </summary>
		public virtual DateTime TRANS_DATE
		{
			get {
				try
				{
					// Any failure yields the date parsed from "01/01/1900" under the current
					// culture.
					return (DateTime) currentRow["TRANS_DATE"];
				}
				catch
				{
					return Convert.ToDateTime("01/01/1900");
				}
			}
			set
			{
				currentRow["TRANS_DATE"] = value;
				param[GetParamSyntax() + "TRANS_DATE"] = value;
			}
		}

		/// <summary>
		/// TOT_HR DECIMAL(20,6) NOT NULL
		/// </summary>
		public virtual double TOT_HR
		{
			get {
				try
				{
					// The unboxing cast needs a stored double; if the column holds decimal, the
					// cast fails and 0 is returned.
					return (double) currentRow["TOT_HR"];
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["TOT_HR"] = value;
				param[GetParamSyntax() + "TOT_HR"] = value;
			}
		}

		/// <summary>
		/// T10_HR DECIMAL(20,6) NOT NULL
		/// </summary>
		public virtual double T10_HR
		{
			get {
				try
				{
					return (double) currentRow["T10_HR"];
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["T10_HR"] = value;
				param[GetParamSyntax() + "T10_HR"] = value;
			}
		}

		/// <summary>
		/// T15_HR DECIMAL(20,6) NOT NULL
		/// </summary>
		public virtual double T15_HR
		{
			get {
				try
				{
					return (double) currentRow["T15_HR"];
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["T15_HR"] = value;
				param[GetParamSyntax() + "T15_HR"] = value;
			}
		}

		/// <summary>
		/// T20_HR DECIMAL(20,6) NOT NULL
		/// </summary>
		public virtual double T20_HR
		{
			get {
				try
				{
					return (double) currentRow["T20_HR"];
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["T20_HR"] = value;
				param[GetParamSyntax() + "T20_HR"] = value;
			}
		}

		/// <summary>
		/// TPH_HR DECIMAL(20,6) NOT NULL
		/// </summary>
		public virtual double TPH_HR
		{
			get {
				try
				{
					return (double) currentRow["TPH_HR"];
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["TPH_HR"] = value;
				param[GetParamSyntax() + "TPH_HR"] = value;
			}
		}

		/// <summary>
		/// TNO_GD_ATTD VARCHAR(1) NULL
		/// </summary>
		public virtual string TNO_GD_ATTD
		{
			get {
				try
				{
					return (string) currentRow["TNO_GD_ATTD"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["TNO_GD_ATTD"] = value;
				param[GetParamSyntax() + "TNO_GD_ATTD"] = value;
			}
		}

		/// <summary>
		/// DOC_NAME VARCHAR(100) NULL
		/// </summary>
		public virtual string DOC_NAME
		{
			get {
				try
				{
					return (string) currentRow["DOC_NAME"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["DOC_NAME"] = value;
				param[GetParamSyntax() + "DOC_NAME"] = value;
			}
		}

		public class ColumnNames
		{
			public const string RUNSEQ = "RUNSEQ";
			
			public const string WORKING_STORE = "WORKING_STORE";
			
			public const string EMP_NO = "EMP_NO";
			
			public const string TRANS_DATE = "TRANS_DATE";
			
			public const string TOT_HR = "TOT_HR";
			
			public const string T10_HR = "T10_HR";
			
			public const string T15_HR = "T15_HR";
			
			public const string T20_HR = "T20_HR";
			
			public const string TPH_HR = "TPH_HR";
			
			public const string TNO_GD_ATTD = "TNO_GD_ATTD";
			
			public const string DOC_NAME = "DOC_NAME";
			
		}
		
	}
}
