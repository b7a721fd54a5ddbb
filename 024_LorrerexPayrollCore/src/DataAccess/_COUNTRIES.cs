/*
 * Holds rows of the Countries table in a single-table DataSet with a cursor. A load or AddNew
 * fills table 0, and Rewind and MoveNext move currentRow through its default view. The string
 * properties read that row, and their setters also record each value in param. Save checks which
 * row states are pending, builds only the commands needed, and applies all changes through one
 * adapter using the held transaction and connection.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;

using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
	public class _COUNTRIES : myDBConnect
	{
	   public IDbTransaction transaction;
	   public IDbDataAdapter dataAdapter;
	   public IDbConnection connection;

		/// <summary>
		/// The 1=0 condition returns no rows, so the Fill in AddNew creates an empty table with the
		/// Countries columns.
		/// </summary>
		private string SelectSQL = "SELECT * FROM Countries WHERE 1=0";
		private DataRow currentRow = null;
		private IEnumerator enumerator = null;
		protected DataSet dataSet = new DataSet();
		/// <summary>
		/// Values keyed by GetParamSyntax() plus the column name; every setter refreshes it and
		/// Save's insert reads from it.
		/// </summary>
		public Dictionary<string, object> param = new Dictionary<string, object>();

		/// <summary>
		/// Registers the three keys with null values before any setter or InitializeParam runs.
		/// </summary>
		public  _COUNTRIES()
		{
			param.Add(GetParamSyntax()+"Country", null);
			param.Add(GetParamSyntax()+"CountryCode", null);
			param.Add(GetParamSyntax()+"Flag", null);
		}
		
		public _COUNTRIES(IDbTransaction transaction) : this() { 
      this.transaction = transaction;
		}
		
		public _COUNTRIES(IDbTransaction transaction, IDbConnection connection) : this()
		{
		    this.transaction = transaction;
		    this.connection = connection;
		}
		

		/// <summary>
		/// Resets every key to an empty string; Save calls this only after a successful update.
		/// </summary>
		public virtual void InitializeParam()
		{
			param[GetParamSyntax()+"Country"] = "";
			param[GetParamSyntax()+"CountryCode"] = "";
			param[GetParamSyntax()+"Flag"] = "";
		}

		/// <summary>
		/// Adds a blank row in the Added state and makes it the cursor. The empty schema is fetched
		/// only when the data set has no table yet.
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
		/// Replaces the dataAdapter field, appends all rows, and lets Rewind put the cursor on the
		/// first visible row. Returns true when table 0 holds any row afterwards, including rows
		/// from earlier loads.
		/// </summary>
		public virtual bool LoadAll()
		{
			bool success = false;
			dataAdapter = GetAdapter("SELECT * FROM Countries;", GetConnectString);
			dataAdapter.SelectCommand.Transaction = GetTransaction();
			dataAdapter.SelectCommand.Connection = GetConnection();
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
		/// Fill appends, and the cursor goes to the table's first row; that is the matched country
		/// only when the table was empty before the call. Returns true whenever table 0 holds any
		/// row, even if this query matched none.
		/// </summary>
		public virtual bool LoadByKey(string Country)
		{
			bool success = false;
			Dictionary<string, object>a_params = new Dictionary<string, object>();
			a_params.Add(GetParamSyntax()+"Country", Country);
			IDbCommand cmd = CreateParameters(a_params);
			cmd.Connection = GetConnection();
          cmd.CommandType = CommandType.Text;
          cmd.CommandText = "SELECT * FROM Countries WHERE Country = "+GetParamSyntax()+"Country;";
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
		/// With no table 0 the row scan throws, and the catch below rewraps the error.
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
					// Sets one flag per kind of pending change, so only the commands Update will
					// need are built.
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

				// A fresh adapter each Save. Insert values come from param, which holds the last
				// assigned values rather than those read from each row.
				dataAdapter = GetAdapter();

				if (isAdded)
				{
					dataAdapter.InsertCommand = CreateInsertCommand(param);
					dataAdapter.InsertCommand.Connection = GetConnection();
					dataAdapter.InsertCommand.Transaction = GetTransaction();
				}

				if (isModified)
				{
					dataAdapter.UpdateCommand = CreateUpdateCommand(param);
					dataAdapter.UpdateCommand.Connection = GetConnection();
					dataAdapter.UpdateCommand.Transaction = GetTransaction();
				}

				if (isDeleted)
				{
					dataAdapter.DeleteCommand = CreateDeleteCommand(param);
					dataAdapter.DeleteCommand.Connection = GetConnection();
					dataAdapter.DeleteCommand.Transaction = GetTransaction();
				}

				// Sends each Added, Modified or Deleted row through its command; param is reset
				// only when this call succeeds.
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
		/// Marks the cursor row Deleted for Save; a row in the Added state is removed from the
		/// table outright. Does nothing without a cursor row.
		/// </summary>
		public virtual void DeleteCurrentRow()
		{
			if (currentRow != null)
			{
				currentRow.Delete();
			}
		}

		/// <summary>
		/// Unlike RowCount, this indexes Tables[0] without a count check, so it throws when no
		/// table exists. Returns Detached when there is no cursor row.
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
		/// Counts default-view rows, which leaves out rows marked Deleted.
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
		/// Puts the cursor on the first visible row and restarts the enumeration, or leaves both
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
		/// Returns false at the end of the view or before any Rewind, and keeps the current row.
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
		/// Clears all rows but keeps the table schemas. Returns true only when table 0 exists and
		/// is empty.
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
		/// The column list and parameter names must match the param keys registered in the
		/// constructor.
		/// </summary>
		protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
		{
			IDbCommand cmd = CreateParameters(param);
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "INSERT INTO Countries(Country, CountryCode, Flag) VALUES (" + GetParamSyntax() + "Country, " + GetParamSyntax() + "CountryCode, " + GetParamSyntax() + "Flag);";
			return cmd;
		}

		protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
		{
			IDbCommand cmd = CreateParameters(ResetDictionaryNulls(param));
			cmd.CommandType = CommandType.Text;
			// Each row's current values are written, while the row is located by its original
			// Country as read from the data set.
			cmd.CommandText = "UPDATE Countries SET Country=" + GetParamSyntax() + "Country, CountryCode=" + GetParamSyntax() + "CountryCode, Flag=" + GetParamSyntax() + "Flag WHERE Country=" + GetParamSyntax() + "OriginalCountry;";
			BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Current);
			AddOriginalParameter(cmd, "OriginalCountry", "Country");
			return cmd;
		}

		/// <summary>
		/// A deleted row keeps only its Original version, so the parameters bind to that version;
		/// reading Current on a deleted row would throw.
		/// </summary>
		protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
		{
			IDbCommand cmd = CreateParameters(ResetDictionaryNulls(param));
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "DELETE FROM Countries WHERE Country=" + GetParamSyntax() + "Country;";
			BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Original);
			return cmd;
		}

		/// <summary>
		/// The getter returns "" when there is no cursor row or the value is DBNull, and the setter
		/// throws without a cursor row. When Country changes on a loaded row, the update still
		/// finds it through the OriginalCountry match.
		/// </summary>
		public virtual string Country
		{
			get
			{
				try
				{
					return (string)currentRow["Country"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["Country"] = value;
				param[GetParamSyntax() + "Country"] = value;
			}
		}

		public virtual string CountryCode
		{
			get
			{
				try
				{
					return (string)currentRow["CountryCode"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["CountryCode"] = value;
				param[GetParamSyntax() + "CountryCode"] = value;
			}
		}

		public virtual string Flag
		{
			get
			{
				try
				{
					return (string)currentRow["Flag"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["Flag"] = value;
				param[GetParamSyntax() + "Flag"] = value;
			}
		}

		/// <summary>
		/// Column-name constants for the Countries table.
		/// </summary>
		public class ColumnNames
		{
			public const string Country = "Country";
			public const string CountryCode = "CountryCode";
			public const string Flag = "Flag";
		}
	}
}
