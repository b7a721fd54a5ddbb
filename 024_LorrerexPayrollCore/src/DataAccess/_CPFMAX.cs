/*
 * Reads and writes rows of the CPFMAX table through one DataSet whose first table holds the loaded
 * rows. LoadAll, LoadByKey or AddNew fill that table, Rewind and MoveNext move currentRow over it,
 * and the property getters read from currentRow. Each setter except ID writes both into currentRow
 * and into the shared param dictionary, and Save builds its insert, update and delete commands
 * from param rather than from the rows. So a row must be loaded or added before a setter is used,
 * and the fields, including ID for an update or delete, must be set before Save, which resets
 * param afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Collections;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
	/// <summary>
	/// CLASS NAME:	_CPFMAX
	/// </summary>
	public class _CPFMAX : myDBConnect
	{

		/// <summary>
		/// GetConnection and GetTransaction read these; when the second constructor supplies them,
		/// the commands built here run on that connection and inside that transaction.
		/// </summary>
		public IDbTransaction transaction = null;
		public IDbDataAdapter dataAdapter;
		public IDbConnection connection = null;
		/// <summary>
		/// The WHERE 1=0 condition matches no row, so AddNew's Fill brings back only the column
		/// schema.
		/// </summary>
		string SelectSQL = "SELECT * FROM CPFMAX WHERE 1=0";
		DataRow currentRow = null;
		/// <summary>
		/// Set by Rewind over the table's DefaultView; MoveNext returns false while it is null.
		/// </summary>
		IEnumerator enumerator = null;
		protected DataSet dataSet = new DataSet();

		/// <summary>
		/// Keyed by GetParamSyntax() plus the column name; these values, not the row's, feed the
		/// parameters and the money values written into the SQL of Save's commands.
		/// </summary>
		public Dictionary<string, object> param = new Dictionary<string, object>();
		public _CPFMAX()
		{
			// All eight keys start as null; InitializeParam later replaces them with 0 or an empty
			// string.
			param.Add( GetParamSyntax() + "ID", null );
			param.Add( GetParamSyntax() + "EMPCODE", null );
			param.Add( GetParamSyntax() + "YEAR", null );
			param.Add( GetParamSyntax() + "EMP_NAME", null );
			param.Add( GetParamSyntax() + "OWWAGE", null );
			param.Add( GetParamSyntax() + "AWWAGE", null );
			param.Add( GetParamSyntax() + "CPFMAX", null );
			param.Add( GetParamSyntax() + "BASIC", null );
		}

		/// <summary>
		/// Chains to the first constructor so the param keys exist before the connection and
		/// transaction are stored.
		/// </summary>
		public _CPFMAX( IDbConnection connection , IDbTransaction transaction )
			:this()
		{
			this.transaction = transaction;
			this.connection = connection;
		}

		/// <summary>
		/// Save calls this after a successful update, so values set for one save do not carry into
		/// the next; ID becomes 0.
		/// </summary>
		public virtual void InitializeParam()
		{
			param[GetParamSyntax() + "ID"] = 0;
			param[GetParamSyntax() + "EMPCODE"] = "";
			param[GetParamSyntax() + "YEAR"] = "";
			param[GetParamSyntax() + "EMP_NAME"] = "";
			param[GetParamSyntax() + "OWWAGE"] = 0;
			param[GetParamSyntax() + "AWWAGE"] = 0;
			param[GetParamSyntax() + "CPFMAX"] = 0;
			param[GetParamSyntax() + "BASIC"] = 0;
		}

		public virtual void AddNew()
		{
			// Only a call made while no table exists runs the schema query; later calls, or calls
			// after a load, add to the existing table.
			if (dataSet.Tables.Count == 0)
			{
				IDbCommand selectCommand = GetCommand();

				selectCommand.Connection = GetConnection();
				selectCommand.CommandType = CommandType.Text;
				selectCommand.Transaction = GetTransaction();
				selectCommand.CommandText = SelectSQL;

				dataAdapter = GetAdapter();
				dataAdapter.SelectCommand = selectCommand;
				dataAdapter.Fill(dataSet);
			}
	
			// The new row is in the Added state, which Save detects to build the insert command,
			// and currentRow points at it so the setters fill it.
			currentRow = dataSet.Tables[0].NewRow();
			dataSet.Tables[0].Rows.Add(currentRow);
			
		}

		protected string GetCPFMAXQuery()
		{
			// ID, EMPCODE, YEAR and EMP_NAME are selected by name, while each money column is
			// passed through DoEncryptDecrypt with true; LoadAll and LoadByKey share this list.
			string stringQuery = " [ID],\r\n [EMPCODE],\r\n [YEAR],\r\n [EMP_NAME]," + DoEncryptDecrypt( "OWWAGE" , true) + "," + DoEncryptDecrypt( "AWWAGE" , true) + "," + DoEncryptDecrypt( "CPFMAX" , true) + "," + DoEncryptDecrypt( "BASIC" , true) + "";
			return stringQuery;
		}

		/// <summary>
		/// Loads all rows.
		/// </summary>
		public virtual bool LoadAll()
		{
			bool retValue = false;
			dataAdapter = GetAdapter("SELECT " + GetCPFMAXQuery() + " FROM CPFMAX;", CONNECTSTRING);
			// The connection is replaced only when one was passed to the second constructor; the
			// transaction is always assigned and may be null.
			if (connection != null)
				dataAdapter.SelectCommand.Connection = GetConnection();
			dataAdapter.SelectCommand.Transaction = GetTransaction();
			// Fill adds to the rows already held rather than replacing them; call ClearDataSet
			// first when a fresh load is wanted.
			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)
			{
			currentRow = dataSet.Tables[0].Rows[0];
				retValue = true;
			}

			// Rewind re-points currentRow at the first row of the view and readies the enumerator,
			// so the next MoveNext goes to the second row.
			Rewind();

			return retValue;
		}
		
		/// <summary>
		/// Loads the row for the given employee code and year.
		/// </summary>
		public virtual bool LoadByKey(string  EMPCODE, string  YEAR)
		{
			bool retValue = false;
			
			Dictionary<string,object> paramkey = new Dictionary<string,object>();
			paramkey.Add( GetParamSyntax() + "EMPCODE", EMPCODE );
			paramkey.Add( GetParamSyntax() + "YEAR", YEAR );
			// The key values go through CreateParameters and appear in the SQL text only as
			// parameter names.
			IDbCommand selectCommand = CreateParameters(paramkey);

			selectCommand.Connection = GetConnection();
			selectCommand.CommandType = CommandType.Text;
			selectCommand.CommandText = "SELECT " + GetCPFMAXQuery() + " FROM CPFMAX WHERE EMPCODE = " + GetParamSyntax() + "EMPCODE AND YEAR = " + GetParamSyntax() + "YEAR" + ";";

			selectCommand.Transaction = GetTransaction();

			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = selectCommand;
			dataAdapter.Fill(dataSet);

			// Since Fill appends, Rows[0] is the fetched row only when the table was empty
			// beforehand. No Rewind follows, unlike LoadAll, so MoveNext uses whatever enumerator
			// an earlier Rewind left.
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				retValue = true;
			}
		
			paramkey.Clear();						
		
			return retValue;
		}
		

		public virtual void Save()
		{
			bool isCreateInsertCommand = false;
			bool isCreateUpdateCommand = false;
			bool isCreateDeleteCommand = false;

			try
			{
			// With no table yet, meaning no load or AddNew, Tables[0] throws and the catch below
			// rewraps the error.
			if (dataSet.Tables[0].Rows.Count > 0)
			{
			// The row states found decide which commands are built; DataAdapter.Update throws if
			// it meets an added, modified or deleted row with no matching command.
			foreach (DataRow row in dataSet.Tables[0].Rows)
			{
				switch (row.RowState)
				{
					case DataRowState.Added:
						isCreateInsertCommand = true;
					break;
			
					case DataRowState.Modified:
						isCreateUpdateCommand = true;
					break;
			
					case DataRowState.Deleted:
						isCreateDeleteCommand = true;
					break;
				}
			}
			}
				// A fresh adapter is taken for each save; Update uses only the commands assigned
				// below.
				dataAdapter = GetAdapter();

				if(isCreateInsertCommand)
				{
					dataAdapter.InsertCommand = CreateInsertCommand(param);
					dataAdapter.InsertCommand.Connection = GetConnection();
					dataAdapter.InsertCommand.Transaction = GetTransaction();
				}

				if(isCreateUpdateCommand)
				{
					dataAdapter.UpdateCommand = CreateUpdateCommand(param);
					dataAdapter.UpdateCommand.Connection = GetConnection();
					dataAdapter.UpdateCommand.Transaction = GetTransaction();	
				}

				if(isCreateDeleteCommand)
				{
					dataAdapter.DeleteCommand = CreateDeleteCommand(param);
					dataAdapter.DeleteCommand.Connection = GetConnection();
					dataAdapter.DeleteCommand.Transaction = GetTransaction();	
				}
				// On success the saved rows are accepted and become Unchanged, so a second Save
				// without edits builds no command.
				dataAdapter.Update(dataSet);

				InitializeParam();
			}
			catch (Exception ex)
			{
				// Only the message of the original exception is kept; its type and stack trace do
				// not reach callers.
				throw new Exception("Error found with details: \n\t" + ex.Message);
			}
		}

		/// <summary>
		/// A connection passed to the second constructor comes first; otherwise the base class's
		/// ActiveConnection is used.
		/// </summary>
		public IDbConnection GetConnection()
		{
			if (connection != null)
				return connection;
			return this.ActiveConnection;
		}

		public IDbTransaction GetTransaction()
		{
			return this.transaction;
		}

	
		/// <summary>
		/// A loaded row is only marked Deleted, to be removed by Save's delete command, while a row
		/// added since the last save is dropped at once. The delete matches the ID in param, so set
		/// the ID property first.
		/// </summary>
		public virtual void DeleteCurrentRow()
		{
			if (currentRow != null)
			{
				currentRow.Delete();
			}
		}

		/// <summary>
		/// Returns Detached when no row is current, as after Rewind on an empty view.
		/// </summary>
		public DataRowState RowState()
		{
			if (dataSet.Tables[0] != null && currentRow != null)
			{
				return currentRow.RowState;
			}
			else
			{
				return DataRowState.Detached;
			}
		}

		/// <summary>
		/// Counts the DefaultView, which by default hides Deleted rows, so after DeleteCurrentRow
		/// it can be lower than Rows.Count.
		/// </summary>
		public int RowCount
		{
			get
			{
				int rowCount = 0;

				if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
				{
					rowCount = dataSet.Tables[0].DefaultView.Count;
				}
										
				return rowCount;
			}
		}

		

		/// <summary>
		/// An empty view leaves currentRow and enumerator null, so the getters return defaults and
		/// MoveNext returns false; otherwise the enumerator is left on the first row, which becomes
		/// current.
		/// </summary>
		public void Rewind()
		{
			currentRow = null;
			enumerator = null;

			if (dataSet.Tables[0] != null)
			{
				if (dataSet.Tables[0].DefaultView.Count > 0)
				{
					this.enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();	
					this.enumerator.MoveNext();
					DataRowView row = enumerator.Current as DataRowView;
					currentRow = row.Row;
				}
			}
		}

		/// <summary>
		/// When this returns false, currentRow stays on the last row reached.
		/// </summary>
		public bool MoveNext()
		{
			bool isExist = false; 
			if (this.enumerator != null && this.enumerator.MoveNext())
			{
				DataRowView row = enumerator.Current as DataRowView;
				currentRow = row.Row;
				isExist = true;
			}

			return isExist;
		}
		
		/// <summary>
		/// Clear removes rows but keeps the table and its schema, so AddNew skips its schema query
		/// afterwards. Returns false when no table was ever filled.
		/// </summary>
		public bool ClearDataSet()
		{
			bool result = false;
		
			this.dataSet.Clear();
		
			if (this.dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && this.dataSet.Tables[0].Rows.Count == 0)
				result = true;
		
			return result;
		
		}
		
		public DataSet GetDataSet 
		{
			get
			{
				return dataSet;
			}
		}



		protected IDbCommand CreateInsertCommand(Dictionary<string,object> param)
		{
			// ID is left out of the insert, and param passes through ResetDictionaryNulls before
			// its parameters are made.
			IDbCommand sqlCommand = this.CreateParameters(ResetDictionaryNulls(param));

			sqlCommand.CommandType = CommandType.Text;
			// The money values are written into the SQL text through DoEncryptDecrypt with false
			// rather than bound as parameters, so they come from param, not from the row. One
			// never set (still null) is written as 0.
			sqlCommand.CommandText = "INSERT INTO CPFMAX(EMPCODE, YEAR, EMP_NAME, OWWAGE, AWWAGE, CPFMAX, BASIC) VALUES (" + GetParamSyntax() + "EMPCODE, " + GetParamSyntax() + "YEAR, " + GetParamSyntax() + "EMP_NAME, " + DoEncryptDecrypt(Convert.ToDouble(param[GetParamSyntax() + "OWWAGE"]).ToString(), false) + "," + DoEncryptDecrypt(Convert.ToDouble(param[GetParamSyntax() + "AWWAGE"]).ToString(), false) + "," + DoEncryptDecrypt(Convert.ToDouble(param[GetParamSyntax() + "CPFMAX"]).ToString(), false) + "," + DoEncryptDecrypt(Convert.ToDouble(param[GetParamSyntax() + "BASIC"]).ToString(), false) + ");";
			return sqlCommand;
		}

		protected IDbCommand CreateUpdateCommand(Dictionary<string,object> param)
		{
			
			// Unlike the insert, param is used as it is: a money entry still null, as right after
			// construction, makes ToString throw NullReferenceException, which Save rewraps. The
			// row is found by the ID in param, set only through the ID property.
			IDbCommand sqlCommand = this.CreateParameters(param);

			sqlCommand.CommandType = CommandType.Text;
			sqlCommand.CommandText = "UPDATE CPFMAX SET EMPCODE=" + GetParamSyntax() + "EMPCODE, YEAR=" + GetParamSyntax() + "YEAR, EMP_NAME=" + GetParamSyntax() + "EMP_NAME," + "OWWAGE =" + DoEncryptDecrypt( param[GetParamSyntax() + "OWWAGE"].ToString() , false ) + "," + "AWWAGE =" + DoEncryptDecrypt( param[GetParamSyntax() + "AWWAGE"].ToString() , false ) + "," + "CPFMAX =" + DoEncryptDecrypt( param[GetParamSyntax() + "CPFMAX"].ToString() , false ) + "," + "BASIC =" + DoEncryptDecrypt( param[GetParamSyntax() + "BASIC"].ToString() , false ) + " WHERE ID=" + GetParamSyntax() + "ID;";
			return sqlCommand;
		}

		protected IDbCommand CreateDeleteCommand(Dictionary<string,object> param)
		{
			IDbCommand sqlCommand = this.CreateParameters(param);

			sqlCommand.CommandType = CommandType.Text;
			// After InitializeParam the ID in param is 0, so the ID property must be set again
			// before a later delete.
			sqlCommand.CommandText = "DELETE FROM CPFMAX WHERE ID=" + GetParamSyntax() + "ID;";

			return sqlCommand;
		}

		/// <summary>
		/// The same names the properties use to index currentRow.
		/// </summary>
		public class ColumnNames
		{
			public const string ID = "ID";
			public const string EMPCODE = "EMPCODE";
			public const string YEAR = "YEAR";
			public const string EMP_NAME = "EMP_NAME";
			public const string OWWAGE = "OWWAGE";
			public const string AWWAGE = "AWWAGE";
			public const string CPFMAX = "CPFMAX";
			public const string BASIC = "BASIC";
		}

		#region Properties

		/// <summary>
		/// The setter writes only param, not the row, so it chooses the row for Save's update and
		/// delete without changing the loaded ID.
		/// </summary>
		public virtual int ID
		{
			get
			{
				// Any failure, such as no current row or a DBNull value that cannot be cast, gives
				// 0.
				try { return (int)currentRow["ID"]; }
				catch { return 0; }
			}
			
			set
			{
				
				param[GetParamSyntax() + "ID"] = value;
				

			}
		}
		
		public virtual string EMPCODE
		{
			get
			{
				try { return (string)currentRow["EMPCODE"]; }
				catch { return ""; }
			}
			
			set
			{
				// A null currentRow throws here before param is touched; assigning to an Unchanged
				// row marks it Modified, which Save uses to build the update.
				currentRow["EMPCODE"] = value;
				
				param[GetParamSyntax() + "EMPCODE"] = value;
				

			}
		}
		
		public virtual string YEAR
		{
			get
			{
				try { return (string)currentRow["YEAR"]; }
				catch { return ""; }
			}
			
			set
			{
				currentRow["YEAR"] = value;
				
				param[GetParamSyntax() + "YEAR"] = value;
				

			}
		}
		
		public virtual string EMP_NAME
		{
			get
			{
				try { return (string)currentRow["EMP_NAME"]; }
				catch { return ""; }
			}
			
			set
			{
				currentRow["EMP_NAME"] = value;
				
				param[GetParamSyntax() + "EMP_NAME"] = value;
				

			}
		}
		
		public virtual double OWWAGE
		{
			get
			{
				// Unboxing needs the stored value to be exactly a double; DBNull or a value of any
				// other type makes the getter return 0.0.
				try { return (double)currentRow["OWWAGE"]; }
				catch { return 0.0; }
			}
			
			set
			{
				currentRow["OWWAGE"] = value;
				
				// Save's SQL takes the money value from param, so the row's copy is not what gets
				// written.
				param[GetParamSyntax() + "OWWAGE"] = value;
				

			}
		}
		
		public virtual double AWWAGE
		{
			get
			{
				try { return (double)currentRow["AWWAGE"]; }
				catch { return 0.0; }
			}
			
			set
			{
				currentRow["AWWAGE"] = value;
				
				param[GetParamSyntax() + "AWWAGE"] = value;
				

			}
		}
		
		public virtual double CPFMAX
		{
			get
			{
				try { return (double)currentRow["CPFMAX"]; }
				catch { return 0.0; }
			}
			
			set
			{
				currentRow["CPFMAX"] = value;
				
				param[GetParamSyntax() + "CPFMAX"] = value;
				

			}
		}
		
		public virtual double BASIC
		{
			get
			{
				try { return (double)currentRow["BASIC"]; }
				catch { return 0.0; }
			}
			
			set
			{
				currentRow["BASIC"] = value;
				
				param[GetParamSyntax() + "BASIC"] = value;
				

			}
		}
		#endregion

	}
}
