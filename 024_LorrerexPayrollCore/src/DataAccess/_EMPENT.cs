using System;
using System.Data;
using System.Collections.Generic;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.PayrollCore.DataAccess;

namespace Lorrerex.PayrollCore.DataAccess
{
	/// <summary>
	/// This object represents what appoints to a table in the database, EMPENT
	/// </summary>
	public class _EMPENT : myDBConnect
	{
		/// <summary>
		/// Represents an instance of the transaction
		/// </summary>
		public IDbTransaction transaction;
		
		/// <summary>
		/// represents an instance of the dataAdapter 
		/// </summary>
		public IDbDataAdapter dataAdapter;

		/// <summary>
		/// variable instance of the connection that is where the database that can open the entity
		/// </summary>
		public IDbConnection connection;

		/// <summary>
		/// variable instance of the SQL Syntax for selecting specifically for this entity
		/// </summary>
		private string SelectSQL = "SELECT * FROM EMPENT WHERE 1=0";

		/// <summary>
		/// variable instance of the current data in the datarow of the datset
		/// </summary>
		DataRow currentRow = null;

		/// <summary>
		/// variable instance to loop thru functions for the entity
		/// </summary>
		private System.Collections.IEnumerator enumerator = null;

		/// <summary>
		/// variable instance of the dataset for this entity
		/// </summary>
		protected DataSet dataSet = new DataSet();

		/// <summary>
		/// Dictionary of the paremeter being used with the data for this entity 
		/// </summary>
		public Dictionary<string, object> param = new Dictionary<string, object>();

		/// <summary>
		/// Default Constructor for the DataAccess
		/// </summary>
		public _EMPENT()
		{
		 	// Every key is the provider's parameter prefix plus a column name, the same names used
		 	// as placeholders in the SQL text; a column without an entry here has no matching
		 	// parameter.
		 	param.Add(GetParamSyntax()+ColumnNames.EMPCODE, null);
 			param.Add(GetParamSyntax()+ColumnNames.FIN_PERIOD, null);
 			param.Add(GetParamSyntax()+ColumnNames.LEAVE_CODE, null);
 			param.Add(GetParamSyntax()+ColumnNames.ID, null);
 			param.Add(GetParamSyntax()+ColumnNames.FULL, null);
 			param.Add(GetParamSyntax()+ColumnNames.BF, null);
 			param.Add(GetParamSyntax()+ColumnNames.CURRENT, null);
 			param.Add(GetParamSyntax()+ColumnNames.AENTITLE, null);
 			param.Add(GetParamSyntax()+ColumnNames.TAKEN, null);
 			param.Add(GetParamSyntax()+ColumnNames.AVAIL, null);
 			param.Add(GetParamSyntax()+ColumnNames.FORFEITINIT, null);
		}

		/// <summary>
		/// Alternative Constructor for the DataAccess 
		/// </summary>
		/// <param name="connection">Parameter that receives the IDbconnection object </param>
		/// <param name="transaction">Parameter that receives the IDbTransaction object</param>
		public _EMPENT(IDbConnection connection, IDbTransaction transaction) : this()
		{
			this.transaction = transaction;
			this.connection = connection;
		}
	
		/// <summary>
		/// Method that initializes a list of parameters for this entity
		/// </summary>
		public virtual void InitializeParam()
		{
			// The three text keys reset to empty strings and the numbers to 0, so a later save
			// with no setter calls writes these defaults instead of nulls.
			param[GetParamSyntax() + ColumnNames.EMPCODE] = "";
			param[GetParamSyntax() + ColumnNames.FIN_PERIOD] = "";
			param[GetParamSyntax() + ColumnNames.LEAVE_CODE] = "";
			param[GetParamSyntax() + ColumnNames.ID] = 0;
			param[GetParamSyntax() + ColumnNames.FULL] = 0;
			param[GetParamSyntax() + ColumnNames.BF] = 0;
			param[GetParamSyntax() + ColumnNames.CURRENT] = 0;
			param[GetParamSyntax() + ColumnNames.AENTITLE] = 0;
			param[GetParamSyntax() + ColumnNames.TAKEN] = 0;
			param[GetParamSyntax() + ColumnNames.AVAIL] = 0;
			param[GetParamSyntax() + ColumnNames.FORFEITINIT] = 0;
		}

		/// <summary>
		/// Method to start a new DataRow for the Dataset
		/// </summary>
		public virtual void AddNew()
		{
			// The first call runs a select that matches no row, so the table gets the EMPENT
			// schema without loading data; later calls reuse that table.
			if (dataSet.Tables.Count == 0)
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
			// NewRow only makes the row; Rows.Add attaches it, which is what marks it Added so
			// that Save inserts it.
			currentRow = dataSet.Tables[0].NewRow();
			dataSet.Tables[0].Rows.Add(currentRow);
		}
		
		/// <summary>
		/// Method to get the entire database entity but only to loop into the entity list
		/// </summary>
		/// <returns>Boolean</returns>
		public virtual bool LoadAll()
		{
			bool ReadOk = false;
			// Fill adds to whatever dataSet already holds, so calling LoadAll or LoadByKey more
			// than once without ClearDataSet keeps the older rows in the table.
			dataAdapter = GetAdapter("SELECT * FROM EMPENT;", GetConnectString);
			if (connection != null) dataAdapter.SelectCommand.Connection = connection;
			dataAdapter.SelectCommand.Transaction = GetTransaction();
			dataAdapter.Fill(dataSet);
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				// Rewind already points at the first row of the default view; the next line then
				// sets it to the first row of the table, which is the same row unless the view is
				// sorted or filtered.
				Rewind();
				currentRow = dataSet.Tables[0].Rows[0];
				ReadOk = true;
			}
			return ReadOk;
		}

		/// <summary>
		/// Method to get the entity if exist by searching for its Unique Key
		/// </summary>
		/// <param name="EMPCODE">EMPCODE of the EMPENT Object</param>
		/// <param name="LEAVE_CODE">LEAVE_CODE of the EMPENT Object</param>
		/// <param name="FIN_PERIOD">FIN_PERIOD of the EMPENT Object</param>
		/// <returns>Boolean</returns>
		public virtual bool LoadByKey(string EMPCODE, string LEAVE_CODE, string FIN_PERIOD)
		{
			bool ReadOk = false;
			Dictionary<string, object> Pparam = new Dictionary<string, object>();
			Pparam.Add(GetParamSyntax() + ColumnNames.LEAVE_CODE, LEAVE_CODE);
			Pparam.Add(GetParamSyntax() + ColumnNames.FIN_PERIOD, FIN_PERIOD);
			Pparam.Add(GetParamSyntax() + ColumnNames.EMPCODE, EMPCODE);
			IDbCommand cmd = CreateParameters(Pparam);
			cmd.Connection = GetConnection();
			cmd.CommandType = CommandType.Text;
			// The values are sent as parameters, not pasted into the SQL text, so quotes in a code
			// cannot change the query.
			cmd.CommandText = "SELECT * FROM EMPENT WHERE LEAVE_CODE= " + GetParamSyntax() + "LEAVE_CODE" + " AND FIN_PERIOD=" + GetParamSyntax() + "FIN_PERIOD" + " AND EMPCODE=" + GetParamSyntax() + "EMPCODE" + ";";
			cmd.Transaction = GetTransaction();
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;
			int filled = dataAdapter.Fill(dataSet);
			if (filled > 0)
			{
				Rewind();
				currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - filled];
				ReadOk = true;
			}
			// Pparam is local and only feeds the command built above; clearing it does not touch
			// the class-wide param.
			Pparam.Clear();
			return ReadOk;
		}
 
		/// <summary>
		/// Method to save the data to the database
		/// </summary>
		public virtual void Save()
		{
			bool AddFlag = false;
			bool EditFlag = false;
			bool DeleteFlag = false;
			try
			{
				// Save gathers which kinds of change exist so that only the commands needed are
				// built; a row state with no matching command would make the adapter's Update
				// throw.
				if (dataSet.Tables[0].Rows.Count > 0)
				{
					foreach (DataRow drow in dataSet.Tables[0].Rows)
					{
						switch (drow.RowState)
						{
							case DataRowState.Added:
								AddFlag = true;
							break;
							case DataRowState.Modified:
								EditFlag = true;
							break;
							case DataRowState.Deleted:
								DeleteFlag = true;
							break;
						}
					}
				}

				dataAdapter = GetAdapter();
				if (AddFlag)
				{
					// Each command is built once from param, then its data parameters are bound to
					// the row's columns, so every added or changed row is written with its own values.
					dataAdapter.InsertCommand = CreateInsertCommand(param);
					BindToColumns(dataAdapter.InsertCommand, dataSet.Tables[0], DataRowVersion.Current);
					dataAdapter.InsertCommand.Connection = GetConnection();
					dataAdapter.InsertCommand.Transaction = GetTransaction();
				}

				if (EditFlag)
				{
					dataAdapter.UpdateCommand = CreateUpdateCommand(ResetDictionaryNulls(param));
					BindToColumns(dataAdapter.UpdateCommand, dataSet.Tables[0], DataRowVersion.Current);
					dataAdapter.UpdateCommand.Connection = GetConnection();
					dataAdapter.UpdateCommand.Transaction = GetTransaction();
				}

				if (DeleteFlag)
				{
					dataAdapter.DeleteCommand = CreateDeleteCommand(param);
					dataAdapter.DeleteCommand.Connection = GetConnection();
					dataAdapter.DeleteCommand.Transaction = GetTransaction();
				}
				// This one call writes every pending change in the table through the commands
				// built above, inside the shared transaction when one was supplied.
				dataAdapter.Update(dataSet);
				// After a successful write the parameters are reset to empty strings and zeros, so
				// values set for this save never carry into the next one.
				InitializeParam();
			}
			catch (Exception ex)
			{
				// Only the message of the inner error is kept; its type and stack trace are not
				// carried into the new exception.
				throw new Exception("Error found with details: \n\t" + ex.Message);
			}
		}

		/// <summary>
		/// Method to get connection
		/// </summary>
		/// <returns>
		/// GetConnection - returns connection 
		/// </returns>
		public IDbConnection GetConnection()
		{
			// A connection passed to the constructor wins; without one, the connection from the
			// base class is used.
			if (connection != null)
				return connection;
			else
				return ActiveConnection;
		}

		/// <summary>
		/// Method to get transaction
		/// </summary>
		/// <returns>
		/// GetTransaction - returns transaction
		/// </returns>
		public IDbTransaction GetTransaction()
		{
			return transaction;
		}

		/// <summary>
		/// Method to delete the current row that the Cursor points at
		/// </summary>
		public virtual void DeleteCurrentRow()
		{
			if (currentRow != null)
			{
				currentRow.Delete();
			}
		}

		/// <summary>
		/// Method to get the RowState of the current datarow in the dataset 
		/// </summary>
		/// <returns>RowState</returns>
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
		/// Property that gets the number of records in the DataSet
		/// </summary>
		/// <returns>int</returns>
		public int RowCount
		{
			get
			{
				int Rows = 0;
				if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
				{
					// This counts the rows the default view shows, which leaves out rows marked
					// deleted, so it can be less than Rows.Count before Save.
					Rows = dataSet.Tables[0].DefaultView.Count;
				}
				return Rows;
			}
		}

		/// <summary>
		/// Method to move the cursor to the first record
		/// </summary>
		public void Rewind()
		{
			currentRow = null;
			enumerator = null;
			// Tables[0] throws when the dataset has no table yet, so Rewind must come after a load
			// or AddNew.
			if (dataSet.Tables[0] != null)
			{
				if (dataSet.Tables[0].DefaultView.Count > 0)
				{
					enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
					// The enumerator is left on the first row, so the first MoveNext after Rewind
					// gives the second row.
					enumerator.MoveNext();
					DataRowView drv = enumerator.Current as DataRowView;
					currentRow = drv.Row;
				}
			}
		}

		/// <summary>
		/// Method to see if there are next records to access
		/// </summary>
		/// <returns>Boolean</returns>
		public bool MoveNext()
		{
			bool moveOk = false;
			// After Rewind on an empty view the enumerator is null, so MoveNext returns false
			// straight away.
			if (enumerator != null && enumerator.MoveNext())
			{
				DataRowView drv = enumerator.Current as DataRowView;
				currentRow = drv.Row;
				moveOk = true;
			}
			return moveOk;
		}

		/// <summary>
		/// Method to clear the dataSet
		/// </summary>
		/// <returns>boolean</returns>
		public bool ClearDataSet()
		{
			bool result = false;
			// Clear drops the rows but keeps the table and its columns, so AddNew will not run its
			// schema select again.
			dataSet.Clear();
			if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
				result = true;

			return result;
		}

		/// <summary>
		/// Property to get the DataSet
		/// </summary>
		/// <returns>DataSet</returns>
		public DataSet GetDataSet
		{
			get
			{
				return dataSet;
			}
		}

		/// <summary>
		/// Method to create Insert Statement
		/// </summary>
		/// <param name="param">Parameter for the Insert record</param>
		/// <returns>IDbCommand</returns>
		protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
		{
			IDbCommand cmd = CreateParameters(param);
			cmd.CommandType = CommandType.Text;
			// The insert lists only the ten data columns, not ID, so the database is expected to
			// assign ID; the parameters start from param, and Save binds them to the columns of
			// each added row.
			cmd.CommandText = @"INSERT INTO EMPENT(EMPCODE, FIN_PERIOD, LEAVE_CODE, [FULL], BF, [CURRENT], AENTITLE, TAKEN, AVAIL, FORFEITINIT) VALUES (" + GetParamSyntax() + "EMPCODE, " + GetParamSyntax() + "FIN_PERIOD, " + GetParamSyntax() + "LEAVE_CODE, " + GetParamSyntax() + "FULL, " + GetParamSyntax() + "BF, " + GetParamSyntax() + "CURRENT, " + GetParamSyntax() + "AENTITLE, " + GetParamSyntax() + "TAKEN, " + GetParamSyntax() + "AVAIL, " + GetParamSyntax() + "FORFEITINIT);";
			return cmd;
		}

		/// <summary>
		/// Method to create Update Statement
		/// </summary>
		/// <param name="param">Parameter for the Update record</param>
		/// <returns>IDbCommand</returns>
		protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
		{
			IDbCommand cmd = CreateParameters(param);
			cmd.CommandType = CommandType.Text;
			// Only the seven amount columns are written; EMPCODE, FIN_PERIOD and LEAVE_CODE are
			// never changed by an update, and the row is matched by its own ID.
			cmd.CommandText = @"UPDATE EMPENT SET [FULL]=" + GetParamSyntax() + "FULL, BF=" + GetParamSyntax() + "BF, [CURRENT]=" + GetParamSyntax() + "CURRENT, AENTITLE=" + GetParamSyntax() + "AENTITLE, TAKEN=" + GetParamSyntax() + "TAKEN, AVAIL=" + GetParamSyntax() + "AVAIL, FORFEITINIT=" + GetParamSyntax() + "FORFEITINIT WHERE ID=" + GetParamSyntax() + "ID ";
			return cmd;
		}

		/// <summary>
		/// Method to create Delete Statement
		/// </summary>
		/// <param name="param">Parameter for the Delete record</param>
		/// <returns>IDbCommand</returns>
		protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
		{
			IDbCommand cmd = CreateParameters(param);
			cmd.CommandType = CommandType.Text;
			// The row is matched only by the ID placeholder in param, so param's ID must hold the
			// ID of the row being deleted before Save is called.
			cmd.CommandText = @"DELETE FROM EMPENT WHERE ID=" + GetParamSyntax() + "ID ";
			return cmd;
		}
		
		#region Individual Column Property EMPCODE
		/// <summary>
		/// Get/Set the value of currentRow[EMPCODE] in DataRow, exposed as a string.
		/// </summary>
		public virtual string EMPCODE
		{
			get
			{
				try
				{
					// When the cursor is null or the column holds DBNull the cast throws, and the
					// getter returns an empty string; the number getters return 0 in the same way.
					return (string) currentRow[ColumnNames.EMPCODE];
				}
				catch (Exception)
				{
					return "";
				}
			}
			set
			{
				// With no current row this throws; AddNew or a successful load must come first.
				currentRow[ColumnNames.EMPCODE] = value;
				param[GetParamSyntax() + ColumnNames.EMPCODE] = value;
			}
		}
		#endregion

		#region Individual Column Property FIN_PERIOD
		/// <summary>
		/// Get/Set the value of currentRow[FIN_PERIOD] in DataRow, exposed as a string.
		/// </summary>
		public virtual string FIN_PERIOD
		{
			get
			{
				try
				{
					return (string) currentRow[ColumnNames.FIN_PERIOD];
				}
				catch (Exception)
				{
					return "";
				}
			}
			set
			{
				currentRow[ColumnNames.FIN_PERIOD] = value;
				param[GetParamSyntax() + ColumnNames.FIN_PERIOD] = value;
			}
		}
		#endregion

		#region Individual Column Property LEAVE_CODE
		/// <summary>
		/// Get/Set the value of currentRow[LEAVE_CODE] in DataRow, exposed as a string.
		/// </summary>
		public virtual string LEAVE_CODE
		{
			get
			{
				try
				{
					return (string) currentRow[ColumnNames.LEAVE_CODE];
				}
				catch (Exception)
				{
					return "";
				}
			}
			set
			{
				currentRow[ColumnNames.LEAVE_CODE] = value;
				param[GetParamSyntax() + ColumnNames.LEAVE_CODE] = value;
			}
		}
		#endregion
		
		#region Individual Column Property ID
		/// <summary>
		/// Get/Set the value of currentRow[ID] in DataRow, exposed as a int.
		/// </summary>
		public virtual int ID
		{
			get
			{
				try
				{
					return (int) currentRow[ColumnNames.ID];
				}
				catch (Exception )
				{
					return 0;
				}
			}
			set
			{
				// Setting ID only fills the parameter used by the delete statement;
				// the row's ID column is left as loaded from the database.
				param[GetParamSyntax() + ColumnNames.ID] = value;
			}
		}
		#endregion
		
		#region Individual Column Property FULL
		/// <summary>
		/// Get/Set the value of currentRow[FULL] in DataRow, exposed as a double.
		/// </summary>
		public virtual double FULL
		{
			get
			{
				try
				{
					return (double) currentRow[ColumnNames.FULL];
				}
				catch (Exception)
				{
					return 0;
				}
			}
			set
			{
				currentRow[ColumnNames.FULL] = value;
				param[GetParamSyntax() + ColumnNames.FULL] = value;
			}
		}
		#endregion

		#region Individual Column Property BF
		/// <summary>
		/// Get/Set the value of currentRow[BF] in DataRow, exposed as a double.
		/// </summary>
		public virtual double BF
		{
			get
			{
				try
				{
					return (double) currentRow[ColumnNames.BF];
				}
				catch (Exception)
				{
					return 0;
				}
			}
			set
			{
				currentRow[ColumnNames.BF] = value;
				param[GetParamSyntax() + ColumnNames.BF] = value;
			}
		}
		#endregion

		#region Individual Column Property CURRENT
		/// <summary>
		/// Get/Set the value of currentRow[CURRENT] in DataRow, exposed as a double.
		/// </summary>
		public virtual double CURRENT
		{
			get
			{
				try
				{
					return (double) currentRow[ColumnNames.CURRENT];
				}
				catch (Exception)
				{
					return 0;
				}
			}
			set
			{
				currentRow[ColumnNames.CURRENT] = value;
				param[GetParamSyntax() + ColumnNames.CURRENT] = value;
			}
		}
		#endregion
		
		#region Individual Column Property AENTITLE
		/// <summary>
		/// Get/Set the value of currentRow[AENTITLE] in DataRow, exposed as a double.
		/// </summary>
		public virtual double AENTITLE
		{
			get
			{
				try
				{
					return (double) currentRow[ColumnNames.AENTITLE];
				}
				catch (Exception)
				{
					return 0;
				}
			}
			set
			{
				currentRow[ColumnNames.AENTITLE] = value;
				param[GetParamSyntax() + ColumnNames.AENTITLE] = value;
			}
		}
		#endregion
		
		#region Individual Column Property TAKEN
		/// <summary>
		/// Get/Set the value of currentRow[TAKEN] in DataRow, exposed as a double.
		/// </summary>
		public virtual double TAKEN
		{
			get
			{
				try
				{
					return (double) currentRow[ColumnNames.TAKEN];
				}
				catch (Exception)
				{
					return 0;
				}
			}
			set
			{
				currentRow[ColumnNames.TAKEN] = value;
				param[GetParamSyntax() + ColumnNames.TAKEN] = value;
			}
		}
		#endregion

		#region Individual Column Property AVAIL
		/// <summary>
		/// Get/Set the value of currentRow[AVAIL] in DataRow, exposed as a double.
		/// </summary>
		public virtual double AVAIL
		{
			get
			{
				try
				{
					return (double) currentRow[ColumnNames.AVAIL];
				}
				catch (Exception)
				{
					return 0;
				}
			}
			set
			{
				currentRow[ColumnNames.AVAIL] = value;
				param[GetParamSyntax() + ColumnNames.AVAIL] = value;
			}
		}
		#endregion

		#region Individual Column Property FORFEITINIT
		/// <summary>
		/// Get/Set the value of currentRow[FORFEITINIT] in DataRow, exposed as a double.
		/// </summary>
		public virtual double FORFEITINIT
		{
			get
			{
				try
				{
					return (double) currentRow[ColumnNames.FORFEITINIT];
				}
				catch (Exception)
				{
					return 0;
				}
			}
			set
			{
				currentRow[ColumnNames.FORFEITINIT] = value;
				param[GetParamSyntax() + ColumnNames.FORFEITINIT] = value;
			}
		}
		#endregion
		
		/// <summary>
		/// Identifiers for the Column Parameters used in this entity
		/// </summary>
		public class ColumnNames
		{
            public const string EMPCODE = "EMPCODE";
            public const string FIN_PERIOD = "FIN_PERIOD";
            public const string LEAVE_CODE = "LEAVE_CODE";
            public const string ID = "ID";
            public const string FULL = "FULL";
            public const string BF = "BF";
            public const string CURRENT = "CURRENT";
            public const string AENTITLE = "AENTITLE";
            public const string TAKEN = "TAKEN";
            public const string AVAIL = "AVAIL";
            public const string FORFEITINIT = "FORFEITINIT";
        }
	}
}
