/*
 * Wraps the SDF table in a single-table DataSet with a cursor; each row holds a period range
 * (PeriodStart to PeriodEnd) and the SDF, SDF_MIN and SDF_MAX values. A load or AddNew fills table
 * 0, and Rewind and MoveNext walk its default view. The typed properties read the cursor row, and
 * their setters also copy each value into param. LoadByKey finds rows whose range contains a given
 * period. Save builds only the commands that the pending row states call for and applies them
 * through one adapter using the held connection and transaction.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;

using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
	public class _SDF : myDBConnect
	{
	   public IDbTransaction transaction;
	   public IDbDataAdapter dataAdapter;
	   public IDbConnection connection;

		/// <summary>
		/// The 1=0 condition returns no rows, so the Fill in AddNew only creates the empty SDF
		/// table schema.
		/// </summary>
		private string SelectSQL = "SELECT * FROM SDF WHERE 1=0";
		private DataRow currentRow = null;
		private IEnumerator enumerator = null;
		protected DataSet dataSet = new DataSet();
		/// <summary>
		/// Values keyed by GetParamSyntax() plus the column name; the setters update it and Save's
		/// insert reads from it.
		/// </summary>
		public Dictionary<string, object> param = new Dictionary<string, object>();

		/// <summary>
		/// Adds all six keys with null values; until InitializeParam runs, ID and any value not yet
		/// set stay null.
		/// </summary>
		public  _SDF()
		{
			param.Add(GetParamSyntax() + "ID", null);
			param.Add(GetParamSyntax() + "PeriodStart", null);
			param.Add(GetParamSyntax() + "PeriodEnd", null);
			param.Add(GetParamSyntax() + "SDF", null);
			param.Add(GetParamSyntax() + "SDF_MIN", null);
			param.Add(GetParamSyntax() + "SDF_MAX", null);
		}
		
		/// <summary>
		/// Takes the connection first, then the transaction.
		/// </summary>
		public _SDF(IDbConnection connection, IDbTransaction transaction) : this()
		{
		    this.transaction = transaction;
		    this.connection = connection;
		}
		

		/// <summary>
		/// Resets every key to 0. Save calls this only after a successful update.
		/// </summary>
		public virtual void InitializeParam()
		{
			param[GetParamSyntax() + "ID"] = 0;
			param[GetParamSyntax() + "PeriodStart"] = 0;
			param[GetParamSyntax() + "PeriodEnd"] = 0;
			param[GetParamSyntax() + "SDF"] = 0;
			param[GetParamSyntax() + "SDF_MIN"] = 0;
			param[GetParamSyntax() + "SDF_MAX"] = 0;
		}

		public class ColumnNames
		{
			public const string ID = "ID";
			public const string PeriodStart = "PeriodStart";
			public const string PeriodEnd = "PeriodEnd";
			public const string SDF = "SDF";
			public const string SDF_MIN = "SDF_MIN";
			public const string SDF_MAX = "SDF_MAX";
		}

		/// <summary>
		/// Adds a blank row in the Added state and makes it the cursor. The empty schema is fetched
		/// only while the data set has no table.
		/// </summary>
		public virtual void AddNew()
		{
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
			currentRow = dataSet.Tables[0].NewRow();
			dataSet.Tables[0].Rows.Add(currentRow);
		}

		/// <summary>
		/// Builds its adapter from CONNECTSTRING and sets only the transaction on the select
		/// command. Rewind then places the cursor on the first visible row. Returns true when table
		/// 0 holds any row after the fill, including rows from earlier loads.
		/// </summary>
		public virtual bool LoadAll()
		{
			bool success = false;
			dataAdapter = GetAdapter("SELECT * FROM SDF;", CONNECTSTRING);
			dataAdapter.SelectCommand.Transaction = GetTransaction();
			dataAdapter.Fill(dataSet);
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow=dataSet.Tables[0].Rows[0];
				success = true;
			}
			Rewind();
			return success;
		}

		/// <summary>
		/// Finds rows whose inclusive range holds PERIOD. With PERIOD 5, a row with PeriodStart 1
		/// and PeriodEnd 12 matches, but one from 6 to 12 does not. The cursor goes to the table's
		/// first row, which is a matched row only if the table was empty before the call.
		/// </summary>
		public virtual bool LoadByKey(string PERIOD)
		{
			bool success = false;
			Dictionary<string, object>a_params = new Dictionary<string, object>();
			a_params.Add("PERIOD", PERIOD);
			IDbCommand cmd = CreateParameters(a_params);
			cmd.Connection = GetConnection();
          cmd.CommandType = CommandType.Text;
			cmd.CommandText = "SELECT * FROM SDF WHERE " + GetParamSyntax() + "PERIOD BETWEEN PERIODSTART AND PERIODEND;";
			cmd.Transaction = GetTransaction();
          dataAdapter = GetAdapter();
          dataAdapter.SelectCommand = cmd;
          dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow=dataSet.Tables[0].Rows[0];
				success = true;
			}
			
			a_params.Clear();
			return success;
		}
		/// <summary>
		/// Runs the same query with an integer period; see the string overload.
		/// </summary>
		public virtual bool LoadByKey(int PERIOD)
		{
			bool success = false;
			Dictionary<string, object>a_params = new Dictionary<string, object>();
			a_params.Add("PERIOD", PERIOD);
			IDbCommand cmd = CreateParameters(a_params);
			cmd.Connection = GetConnection();
          cmd.CommandType = CommandType.Text;
			cmd.CommandText = "SELECT * FROM SDF WHERE " + GetParamSyntax() + "PERIOD BETWEEN PERIODSTART AND PERIODEND;";
			cmd.Transaction = GetTransaction();
          dataAdapter = GetAdapter();
          dataAdapter.SelectCommand = cmd;
          dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow=dataSet.Tables[0].Rows[0];
				success = true;
			}
			
			a_params.Clear();
			return success;
		}

		/// <summary>
		/// Without table 0 the row scan throws, and the catch below rewraps the error.
		/// </summary>
		public virtual void Save()
		{
			bool isAdded = false;
			bool isModified = false;
			bool isDeleted = false;

			try
			{
				if (dataSet.Tables[0].Rows.Count > 0)
				{
					// Sets one flag per kind of pending change. Update needs a command for every
					// changed state it finds, so only those commands are built.
					foreach (DataRow row in dataSet.Tables[0].Rows)
					{
						switch (row.RowState)
						{
							case DataRowState.Added: isAdded = true; break;
							case DataRowState.Modified: isModified = true; break;
							case DataRowState.Deleted: isDeleted = true; break;
						}
					}
				}

				// A fresh adapter is used for every Save. The update and delete commands take their
				// values from each changed row; the insert takes param, meaning the values last
				// assigned through the setters.
				dataAdapter = GetAdapter();

				if (isAdded)
				{
					dataAdapter.InsertCommand = CreateInsertCommand(param);
					dataAdapter.InsertCommand.Connection = GetConnection();
					dataAdapter.InsertCommand.Transaction = GetTransaction();
				}

				if (isModified)
				{
					dataAdapter.UpdateCommand = CreateUpdateCommand(ResetDictionaryNulls(param));
					dataAdapter.UpdateCommand.Connection = GetConnection();
					dataAdapter.UpdateCommand.Transaction = GetTransaction();
				}

				if (isDeleted)
				{
					dataAdapter.DeleteCommand = CreateDeleteCommand(ResetDictionaryNulls(param));
					dataAdapter.DeleteCommand.Connection = GetConnection();
					dataAdapter.DeleteCommand.Transaction = GetTransaction();
				}

				// Applies all pending rows; param is reset only when this call succeeds.
				dataAdapter.Update(dataSet);
				InitializeParam();
			}
			catch (Exception e)
			{
				// Only the message is kept; the original exception is not attached as its inner
				// exception.
				throw new Exception("Error found with details: \n\t"+e.Message);
			}
		}

		public IDbConnection GetConnection()
		{
			if (connection != null) return connection;
			else return ActiveConnection;
		}

		public IDbTransaction GetTransaction()
		{
			return transaction;
		}

		/// <summary>
		/// Marks the cursor row Deleted; a row in the Added state is dropped from the table at
		/// once. Does nothing without a cursor row.
		/// </summary>
		public virtual void DeleteCurrentRow()
		{
			if (currentRow != null)
			{
				currentRow.Delete();
			}
		}

		/// <summary>
		/// Indexes Tables[0] without a count check, so it throws when no table exists. Returns
		/// Detached when there is no cursor row.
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
		/// Uses the default-view count, which leaves out rows marked Deleted.
		/// </summary>
		public int RowCount
		{
			get
			{
				int count = 0;
				if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
				{
					count = dataSet.Tables[0].DefaultView.Count;
				}
				return count;
			}
		}

		/// <summary>
		/// Moves the cursor to the first visible row and restarts the enumeration, or leaves both
		/// null for an empty view. Table 0 must already exist.
		/// </summary>
		public void Rewind()
		{
			currentRow = null;
			enumerator = null;
			
			if (dataSet.Tables[0] != null)
			{
				if (dataSet.Tables[0].DefaultView.Count > 0)
				{
					enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
					enumerator.MoveNext();
					DataRowView dv = enumerator.Current as DataRowView;
					currentRow = dv.Row;
				}
			}
		}

		/// <summary>
		/// Returns false at the end of the view or before Rewind, and leaves the cursor unchanged.
		/// </summary>
		public bool MoveNext()
		{
			bool success = false;

			if (enumerator != null && enumerator.MoveNext())
			{
				DataRowView dv = enumerator.Current as DataRowView;
				currentRow = dv.Row;
				success = true;
			}
			return success;
		}

		/// <summary>
		/// Clears all rows but keeps the schemas. Returns true only when table 0 exists and is
		/// empty.
		/// </summary>
		public bool ClearDataSet()
		{
			bool success = false;

			dataSet.Clear();
			if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
				success = true;

			return success;
		}

		public DataSet GetDataSet
		{
			get { return dataSet; }
		}

		/// <summary>
		/// ID is inserted from param. Since ID has no setter, that value is null after construction
		/// or 0 after a save.
		/// </summary>
		protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
		{
			IDbCommand cmd = CreateParameters(param);
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "INSERT INTO SDF(ID, PeriodStart, PeriodEnd, SDF, SDF_MIN, SDF_MAX) VALUES (" + GetParamSyntax() + "ID, " + GetParamSyntax() + "PeriodStart, " + GetParamSyntax() + "PeriodEnd, " + GetParamSyntax() + "SDF, " + GetParamSyntax() + "SDF_MIN, " + GetParamSyntax() + "SDF_MAX);";
			return cmd;
		}

		protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
		{
			IDbCommand cmd = CreateParameters(param);
			cmd.CommandType = CommandType.Text;
			// ID is an identity column, so it is not set; it picks the saved row.
			cmd.CommandText = "UPDATE SDF SET PeriodStart=" + GetParamSyntax() + "PeriodStart, PeriodEnd=" + GetParamSyntax() + "PeriodEnd, SDF=" + GetParamSyntax() + "SDF, SDF_MIN=" + GetParamSyntax() + "SDF_MIN, SDF_MAX=" + GetParamSyntax() + "SDF_MAX WHERE ID=" + GetParamSyntax() + "ID;";
			BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Current);
			return cmd;
		}

		/// <summary>
		/// A deleted row keeps only its Original version, so the ID parameter binds to that
		/// version; reading Current on a deleted row would throw.
		/// </summary>
		protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
		{
			IDbCommand cmd = CreateParameters(param);
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "DELETE FROM SDF WHERE ID=" + GetParamSyntax() + "ID;";
			BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Original);
			return cmd;
		}

		/// <summary>
		/// Read-only. Returns 0 when there is no cursor row or the value is not an int, such as
		/// DBNull.
		/// </summary>
		public virtual int ID
		{
			get
			{
				try
				{
					return (int)currentRow["ID"];
				}
				catch
				{
					return 0;
				}
			}
		}

		/// <summary>
		/// The getter returns 0 for a missing row or a non-int value, and the setter throws without
		/// a cursor row.
		/// </summary>
		public virtual int PeriodStart
		{
			get
			{
				try
				{
					return (int)currentRow["PeriodStart"];
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["PeriodStart"] = value;
				param[GetParamSyntax() + "PeriodStart"] = value;
			}
		}

		public virtual int PeriodEnd
		{
			get
			{
				try
				{
					return (int)currentRow["PeriodEnd"];
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["PeriodEnd"] = value;
				param[GetParamSyntax() + "PeriodEnd"] = value;
			}
		}

		/// <summary>
		/// The getter's unboxing cast needs the column to hold a double; any other stored type, or
		/// DBNull, makes it return 0.
		/// </summary>
		public virtual double SDF
		{
			get
			{
				try
				{
					return (double)currentRow["SDF"];
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["SDF"] = value;
				param[GetParamSyntax() + "SDF"] = value;
			}
		}

		public virtual double SDF_MIN
		{
			get
			{
				try
				{
					return (double)currentRow["SDF_MIN"];
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["SDF_MIN"] = value;
				param[GetParamSyntax() + "SDF_MIN"] = value;
			}
		}

		public virtual double SDF_MAX
		{
			get
			{
				try
				{
					return (double)currentRow["SDF_MAX"];
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["SDF_MAX"] = value;
				param[GetParamSyntax() + "SDF_MAX"] = value;
			}
		}

	}
}
