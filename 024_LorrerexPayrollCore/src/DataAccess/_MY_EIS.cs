/*
 * Keeps rows of the EIS table in a DataSet and moves them between that table and the database
 * through ADO.NET interfaces. A load method or AddNew fills table 0 and sets currentRow. The typed
 * properties then read and write currentRow's columns, and each setter also copies its value into
 * the param dictionary. Save checks which row states are present, builds only the matching INSERT,
 * UPDATE or DELETE command, and lets the adapter write all pending changes. Rewind and MoveNext
 * walk the rows through the table's DefaultView, moving currentRow so the same properties serve
 * each row.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
	public class _MY_EIS: myDBConnect
	{
		public IDbTransaction transaction;
		public IDbDataAdapter dataAdapter;
		public IDbConnection connection;

		/// <summary>
		/// The condition is never true, so the query returns no rows but still gives Fill the
		/// table's column layout; AddNew uses this to get an empty table it can add rows to.
		/// </summary>
		private string SelectSQL = "SELECT * FROM EIS WHERE 1 = 0";

		protected DataSet dataSet = new DataSet();
		/// <summary>
		/// The row that all typed properties read and write. It is null until a load finds a row or
		/// AddNew runs.
		/// </summary>
		private DataRow currentRow = null;
		/// <summary>
		/// Set by Rewind over table 0's DefaultView and advanced by MoveNext; while it is null,
		/// MoveNext returns false.
		/// </summary>
		private IEnumerator enumerator = null;

		/// <summary>
		/// Keys are the prefix from GetParamSyntax plus a column name. The constructor registers
		/// all nine keys with null values, and the Create*Command methods build their command
		/// parameters from this dictionary.
		/// </summary>
		public Dictionary<string, object> param = new Dictionary<string, object>();

		public _MY_EIS()
		{
			param.Add(GetParamSyntax() + "ID", null);
			param.Add(GetParamSyntax() + "YEAR", null);
			param.Add(GetParamSyntax() + "WAGES_FROM", null);
			param.Add(GetParamSyntax() + "WAGES_TO", null);
			param.Add(GetParamSyntax() + "TYPE1_ER", null);
			param.Add(GetParamSyntax() + "TYPE1_EE", null);
			param.Add(GetParamSyntax() + "TYPE2_ER", null);
			param.Add(GetParamSyntax() + "TYPE2_EE", null);
			param.Add(GetParamSyntax() + "TYPE3_ER", null);
		}

		/// <summary>
		/// Supplying a connection and transaction makes every command run on them; a null
		/// connection makes GetConnection fall back to ActiveConnection.
		/// </summary>
		public _MY_EIS(IDbConnection aConnection, IDbTransaction aTransaction) : this()
		{
			transaction = aTransaction;
			connection  = aConnection;
		}

		/// <summary>
		/// Resets every key to a default: YEAR to an empty string, and the numeric keys, ID
		/// included, to 0. LoadAll calls it after loading and Save calls it after a successful
		/// update.
		/// </summary>
		public virtual void InitializeParam()
		{
			param[GetParamSyntax() + "ID"] = 0;
			param[GetParamSyntax() + "YEAR"] = "";
			param[GetParamSyntax() + "WAGES_FROM"] = 0;
			param[GetParamSyntax() + "WAGES_TO"] = 0;
			param[GetParamSyntax() + "TYPE1_ER"] = 0;
			param[GetParamSyntax() + "TYPE1_EE"] = 0;
			param[GetParamSyntax() + "TYPE2_ER"] = 0;
			param[GetParamSyntax() + "TYPE2_EE"] = 0;
			param[GetParamSyntax() + "TYPE3_ER"] = 0;
		}

		public virtual void AddNew()
		{
			// Only the first AddNew queries the database. Later calls reuse table 0 and its
			// columns, so several new rows can be queued before one Save.
			if (dataSet.Tables.Count == 0)
			{
				IDbCommand cmdtmp = GetCommand();

				cmdtmp.Connection  = GetConnection();
				cmdtmp.CommandType = CommandType.Text;
				cmdtmp.Transaction = GetTransaction();
				cmdtmp.CommandText = SelectSQL;
				
				dataAdapter = GetAdapter();
	
				dataAdapter.SelectCommand = cmdtmp;
				
				dataAdapter.Fill(dataSet);
			}

			// NewRow alone leaves the row detached; adding it to the table marks it Added, which
			// is what makes Save build an INSERT for it.
			currentRow = dataSet.Tables[0].NewRow();
			dataSet.Tables[0].Rows.Add(currentRow);
		}
		public virtual bool LoadAll()
		{
			bool blnHasRows = false;

			IDbCommand cmdTmp = GetCommand();
			cmdTmp.Connection = GetConnection();
			cmdTmp.CommandType = CommandType.Text;
			cmdTmp.Transaction = GetTransaction();
			cmdTmp.CommandText = 
				"SELECT * FROM EIS;";

			cmdTmp.Transaction = GetTransaction();

			dataAdapter = GetAdapter();

			dataAdapter.SelectCommand = cmdTmp;
			
			dataAdapter.Fill(dataSet);

			// currentRow moves only when rows exist; on an empty result it keeps the row it held
			// before, so check the return value before reading the properties.
			if (dataSet.Tables[0].Rows.Count > 0)
			{			
				currentRow = dataSet.Tables[0].Rows[0];
				
				blnHasRows = true;
			}

			// This resets the instance's own param dictionary, not a local one. Every key is kept,
			// so a later Save still has all its parameters.
			InitializeParam();
			return blnHasRows;
		}
		
		/// <summary>
		/// <para>The user must explicitly specify the parameter (WAGES_TO) for all the data to appear.</para>
		/// </summary>
		public virtual bool LoadNearest(string aYear, double aWages_To)
		{
			bool blnHasRows = false;

			// This local dictionary hides the param field, so the field's keys and values are
			// untouched; the Clear at the end empties only this local copy.
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "YEAR", aYear);
			param.Add(GetParamSyntax() + "WAGES_TO", aWages_To);

			IDbCommand cmdTmp = CreateParameters(param);

			cmdTmp.Connection = GetConnection();
			cmdTmp.CommandType = CommandType.Text;
			// Picks the bracket whose upper bound is the highest one not above the wage. Example
			// with YEAR rows whose WAGES_TO are 30, 50 and 70, and aWages_To 60: the 50 and 30
			// rows match and sort 50 first, so on an empty table currentRow becomes the 50 row. A
			// wage below every bound returns no rows and false.
			cmdTmp.CommandText = 
				"SELECT * FROM EIS WHERE " +  
				"  YEAR = " + GetParamSyntax() + "YEAR AND " + 
				"  WAGES_TO <= " + GetParamSyntax() + "WAGES_TO " + 
				"ORDER BY WAGES_TO DESC;";

			cmdTmp.Transaction = GetTransaction();

			dataAdapter = GetAdapter();

			dataAdapter.SelectCommand = cmdTmp;

			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)
			{			
				currentRow = dataSet.Tables[0].Rows[0];
				
				blnHasRows = true;
			}

			param.Clear();
			return blnHasRows;
		}
		public virtual bool LoadByKey(string aYear) 
		{
			bool blnHasRows = false;

			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "YEAR", aYear);

			IDbCommand cmdTmp = CreateParameters(param);

			cmdTmp.Connection = GetConnection();
			cmdTmp.CommandType = CommandType.Text;
			// Matches YEAR only, so every bracket of that year is loaded; currentRow is set to the
			// first row returned, and Rewind and MoveNext reach the rest.
			cmdTmp.CommandText = 
				"SELECT * FROM EIS WHERE " +  
				"YEAR = " + GetParamSyntax() + "YEAR;";
			
			cmdTmp.Transaction = GetTransaction();

			dataAdapter = GetAdapter();

			dataAdapter.SelectCommand = cmdTmp;

			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)
			{			
				currentRow = dataSet.Tables[0].Rows[0];
				
				blnHasRows = true;
			}

			param.Clear();
			return blnHasRows;
		}
		public virtual bool LoadByWagesFrom(decimal Wages_From) 
		{
			bool blnHasRows = false;

			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "WAGES_FROM", Wages_From);

			IDbCommand cmdTmp = CreateParameters(param);

			cmdTmp.Connection = GetConnection();
			cmdTmp.CommandType = CommandType.Text;
			// Exact equality on WAGES_FROM across all years; the first row returned becomes
			// currentRow.
			cmdTmp.CommandText = 
				"SELECT * FROM EIS WHERE " +  
				"WAGES_FROM = " + GetParamSyntax() + "WAGES_FROM;";
			
			cmdTmp.Transaction = GetTransaction();

			dataAdapter = GetAdapter();

			dataAdapter.SelectCommand = cmdTmp;

			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)
			{			
				currentRow = dataSet.Tables[0].Rows[0];
				
				blnHasRows = true;
			}

			param.Clear();
			return blnHasRows;

		}
		public virtual void Save()
		{
			bool blnHasAddedRows = false;
			bool blnHasModifiedRows = false;
			bool blnHasDeletedRows = false;

			try
			{
				// Rows that are Unchanged set no flag, so a DataSet without pending changes builds
				// no command. If no table was ever filled, Tables[0] throws and the catch below
				// wraps the error.
				if(dataSet.Tables[0].Rows.Count > 0)	
				{
					foreach (DataRow row in dataSet.Tables[0].Rows)
					{			
						switch(row.RowState)
						{				
							case DataRowState.Added:						
								blnHasAddedRows = true;
								break;				
							case DataRowState.Modified:						
								blnHasModifiedRows = true;
								break;				
							case DataRowState.Deleted:				
								blnHasDeletedRows = true;
								break;
						}
					}			
				}

				dataAdapter = GetAdapter();

				/// Build the necessary commands for each type of data operation.
				if(blnHasAddedRows)
				{
					// Parameter values come from each row's own columns, bound by parameter name.
					this.dataAdapter.InsertCommand = CreateInsertCommand(param);
					BindToColumns(this.dataAdapter.InsertCommand, dataSet.Tables[0], DataRowVersion.Current);
					this.dataAdapter.InsertCommand.Connection = GetConnection();
					this.dataAdapter.InsertCommand.Transaction = GetTransaction();
				}
				if(blnHasModifiedRows)
				{
					this.dataAdapter.UpdateCommand = CreateUpdateCommand(ResetDictionaryNulls(param));
					BindToColumns(this.dataAdapter.UpdateCommand, dataSet.Tables[0], DataRowVersion.Current);
					this.dataAdapter.UpdateCommand.Connection = GetConnection();
					this.dataAdapter.UpdateCommand.Transaction = GetTransaction();
				}
				if(blnHasDeletedRows)
				{
					this.dataAdapter.DeleteCommand = CreateDeleteCommand(ResetDictionaryNulls(param));	
					// Deleted rows have no Current version, so the DELETE parameters read the
					// Original values, including the ID the row was loaded with.
					BindToColumns(this.dataAdapter.DeleteCommand, dataSet.Tables[0], DataRowVersion.Original);
					this.dataAdapter.DeleteCommand.Connection = GetConnection();
					this.dataAdapter.DeleteCommand.Transaction = GetTransaction();
				}

				// Update sends each Added, Modified and Deleted row through the matching command
				// built above, then accepts the changes on the rows it wrote.
				dataAdapter.Update(dataSet);

				InitializeParam();
			}
			catch(Exception ex)
			{
				// Rethrows as a plain Exception whose message is the original message after a
				// prefix; the original exception is not attached as the inner exception.
				throw new Exception("Error found with details: \n\t" + ex.Message);
			}
		}
		public IDbConnection GetConnection()
		{
			// A connection given to the constructor takes precedence; otherwise the inherited
			// ActiveConnection is used.
			if (connection != null)
				return connection;

			return ActiveConnection;
		}
		public IDbTransaction GetTransaction()
		{
			return transaction;
		}
		public virtual void DeleteCurrentRow()
		{
			// Delete on an Added row removes it from the table at once; on a loaded row it marks
			// the row Deleted, so the next Save issues a DELETE. currentRow is not advanced.
			if(currentRow != null)
			{
				currentRow.Delete();
			}
		}
		public DataRowState RowState()
		{
			// Returns Detached when no row is current, the same state a row has before AddNew adds
			// it to the table.
			if(dataSet.Tables[0] != null && currentRow != null)
			{
				return currentRow.RowState;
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
				int intRowsCount = 0;

				if(dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
				{
					// DefaultView hides Deleted rows by default, so rows marked by
					// DeleteCurrentRow are no longer counted, even before Save.
					intRowsCount = dataSet.Tables[0].DefaultView.Count;
				}
			
				return intRowsCount;
			}
		}
		/// <summary>
		/// Points currentRow at the first visible row and leaves the enumerator there. A loop
		/// should therefore read the first row before calling MoveNext: Rewind, read, then repeat
		/// while MoveNext returns true. Calling MoveNext first would skip the first row. On an
		/// empty view, both fields stay null.
		/// </summary>
		public void Rewind()
		{
			currentRow = null;
			enumerator = null;

			if(dataSet.Tables[0] != null)
			{	
				if(dataSet.Tables[0].DefaultView.Count > 0)
				{
					enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();

					enumerator.MoveNext();
		
					DataRowView rowTmp = enumerator.Current as DataRowView;
		
					currentRow = rowTmp.Row;
				}
			}
		}
		/// <summary>
		/// Returns false at the end of the view and leaves currentRow on the last row. It also
		/// returns false when Rewind has not run or found no rows.
		/// </summary>
		public bool MoveNext()
		{
			bool blnHasRows = false;

			if(enumerator != null && enumerator.MoveNext())
			{		
				DataRowView rowTmp = enumerator.Current as DataRowView;
		
				currentRow = rowTmp.Row;
		
				blnHasRows = true;
			}
		
			return blnHasRows;
		}
		public bool ClearDataSet()
		{
			bool blnCompleted = false;

			// Clear removes all rows but keeps the tables and their columns, so a following AddNew
			// skips the schema query.
			dataSet.Clear();

			// True only when table 0 exists and is now empty; false when nothing was ever loaded.
			if(dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0) 
				blnCompleted = true;

			return blnCompleted;
		}
		/// <summary>
		/// Returns the same DataSet instance, so changes made through it are the ones Save writes.
		/// </summary>
		public DataSet GetDataSet
		{
			get
			{ 
				return dataSet;
			}
		}
		
		protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
		{
			IDbCommand cmdTmp = CreateParameters(param);
			cmdTmp.CommandType = CommandType.Text;

			// ID is left out of the column list, so the value for a new row comes from the
			// database, not from the ID key in param.
			cmdTmp.CommandText =			
				"INSERT INTO EIS (" + 
				"  YEAR, " + 
				"  WAGES_FROM, " + 
				"  WAGES_TO, " + 
				"  TYPE1_ER, " + 
				"  TYPE1_EE, " + 
				"  TYPE2_ER, " + 
				"  TYPE2_EE, " + 
				"  TYPE3_ER) " + 
				"VALUES (" + 
				GetParamSyntax() + "YEAR, " + 
				GetParamSyntax() + "WAGES_FROM, " + 
				GetParamSyntax() + "WAGES_TO, " + 
				GetParamSyntax() + "TYPE1_ER, " + 
				GetParamSyntax() + "TYPE1_EE, " + 
				GetParamSyntax() + "TYPE2_ER, " + 
				GetParamSyntax() + "TYPE2_EE, " + 
				GetParamSyntax() + "TYPE3_ER);";

			return cmdTmp;
		}
		protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
		{
			IDbCommand cmdTmp = CreateParameters(param);
			cmdTmp.CommandType = CommandType.Text;

			// ID appears only in the WHERE clause, so it selects the row to change and is never
			// itself updated.
			cmdTmp.CommandText =
				"UPDATE EIS SET " +
				"  YEAR = " + GetParamSyntax() + "YEAR, " + 
				"  WAGES_FROM = " + GetParamSyntax() + "WAGES_FROM, " + 
				"  WAGES_TO = " + GetParamSyntax() + "WAGES_TO, " + 
				"  TYPE1_ER = " + GetParamSyntax() + "TYPE1_ER, " + 
				"  TYPE1_EE = " + GetParamSyntax() + "TYPE1_EE, " + 
				"  TYPE2_ER = " + GetParamSyntax() + "TYPE2_ER, " + 
				"  TYPE2_EE = " + GetParamSyntax() + "TYPE2_EE, " + 
				"  TYPE3_ER = " + GetParamSyntax() + "TYPE3_ER " + 
				"WHERE ID = " + GetParamSyntax() + "ID;";

			return cmdTmp;
		}
		protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
		{
			IDbCommand cmdTmp = CreateParameters(param);
			cmdTmp.CommandType = CommandType.Text;
			cmdTmp.CommandText =
				"DELETE FROM EIS WHERE ID = " + GetParamSyntax() + "ID;";

			return cmdTmp;
		}

		/// <summary>
		/// Constants spelled exactly like the column names used in the SQL above and in the
		/// property indexers.
		/// </summary>
		public class ColumnNames 
		{
			public const string ID = "ID";
			public const string YEAR = "YEAR";
			public const string WAGES_FROM = "WAGES_FROM";
			public const string WAGES_TO = "WAGES_TO";
			public const string TYPE1_ER = "TYPE1_ER";
			public const string TYPE1_EE = "TYPE1_EE";
			public const string TYPE2_ER = "TYPE2_ER";
			public const string TYPE2_EE = "TYPE2_EE";
			public const string TYPE3_ER = "TYPE3_ER";
		}

		/// <summary>
		/// Read-only, because ID has no setter. The cast throws on DBNull, as on a row from AddNew
		/// before Save, and the catch turns that into 0.
		/// </summary>
		public virtual int ID
		{
			get
			{
				try
				{
					return (int) currentRow["ID"];
				}
				catch
				{
					return 0;
				}
			}
		}

		public virtual string YEAR 
		{ 
			get 
			{ 
				try 
				{ 
					// A DBNull value, or no current row, fails the cast and returns an empty
					// string.
					return (string)currentRow["YEAR"]; 
				} 
				catch 
				{ 
					return ""; 
				} 
			} 
			set 
			{  
				// Writing the row marks it Modified, or leaves it Added, which is how Save chooses
				// the command. The param copy fills the dictionary that Save builds commands from.
				currentRow["YEAR"] = value;
				param[GetParamSyntax() + "YEAR"] = value; 
			} 
		} 

		public virtual double WAGES_FROM 
		{ 
			get 
			{ 
				try 
				{ 
					return Convert.ToDouble(currentRow["WAGES_FROM"]); 
				} 
				catch 
				{ 
					return 0; 
				} 
			} 
			set 
			{  
				currentRow["WAGES_FROM"] = value;
				param[GetParamSyntax() + "WAGES_FROM"] = value; 
			} 
		} 

		public virtual double WAGES_TO 
		{ 
			get 
			{ 
				try 
				{ 
					return Convert.ToDouble(currentRow["WAGES_TO"]); 
				} 
				catch 
				{ 
					return 0; 
				} 
			} 
			set 
			{  
				currentRow["WAGES_TO"] = value;
				param[GetParamSyntax() + "WAGES_TO"] = value; 
			} 
		} 

		public virtual double TYPE1_ER 
		{ 
			get 
			{ 
				try 
				{ 
					return Convert.ToDouble(currentRow["TYPE1_ER"]); 
				} 
				catch 
				{ 
					return 0; 
				} 
			} 
			set 
			{  
				currentRow["TYPE1_ER"] = value;
				param[GetParamSyntax() + "TYPE1_ER"] = value; 
			} 
		} 

		public virtual double TYPE1_EE 
		{ 
			get 
			{ 
				try 
				{ 
					return Convert.ToDouble(currentRow["TYPE1_EE"]); 
				} 
				catch 
				{ 
					return 0; 
				} 
			} 
			set 
			{  
				currentRow["TYPE1_EE"] = value;
				param[GetParamSyntax() + "TYPE1_EE"] = value; 
			} 
		} 

		public virtual double TYPE2_ER 
		{ 
			get 
			{ 
				try 
				{ 
					return Convert.ToDouble(currentRow["TYPE2_ER"]); 
				} 
				catch 
				{ 
					return 0; 
				} 
			} 
			set 
			{  
				currentRow["TYPE2_ER"] = value;
				param[GetParamSyntax() + "TYPE2_ER"] = value; 
			} 
		} 

		public virtual double TYPE2_EE 
		{ 
			get 
			{ 
				try 
				{ 
					return Convert.ToDouble(currentRow["TYPE2_EE"]); 
				} 
				catch 
				{ 
					return 0; 
				} 
			} 
			set 
			{  
				currentRow["TYPE2_EE"] = value;
				param[GetParamSyntax() + "TYPE2_EE"] = value; 
			} 
		} 

		public virtual double TYPE3_ER 
		{ 
			get 
			{ 
				try 
				{ 
					return Convert.ToDouble(currentRow["TYPE3_ER"]); 
				} 
				catch 
				{ 
					return 0; 
				} 
			} 
			set 
			{  
				// Like the other setters, this throws when no row is current, so call AddNew or a
				// load method first.
				currentRow["TYPE3_ER"] = value;
				param[GetParamSyntax() + "TYPE3_ER"] = value; 
			} 
		} 

	}

	
}
