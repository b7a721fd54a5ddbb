/*
 * Wraps the cost-centre rows of the shared CODE table (CATEGORY 'CST') in a single-table DataSet
 * with a cursor. A load (LoadAll, LoadByKey) or AddNew fills table 0. Rewind and MoveNext then
 * move currentRow through the table's default view. The typed properties read that row, and their
 * setters also copy each value into param. Save checks which row states are pending, builds only
 * the insert, update or delete commands it needs, and applies every change through one adapter
 * using the connection and transaction held in the fields.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;

using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
	public class _COSTCENTRE : myDBConnect
	{
	   /// <summary>
	   /// Caller-supplied transaction given to every command this class builds; when it is null,
	   /// commands run without one.
	   /// </summary>
	   public IDbTransaction transaction;
	   public IDbDataAdapter dataAdapter;
	   /// <summary>
	   /// When set, GetConnection returns this instead of the base class ActiveConnection.
	   /// </summary>
	   public IDbConnection connection;

		/// <summary>
		/// The 1=0 condition returns no rows, so the Fill in AddNew creates table 0 with the CODE
		/// columns but leaves it empty.
		/// </summary>
		private string SelectSQL = "SELECT * FROM CODE WHERE CATEGORY='CST' AND 1=0";
		/// <summary>
		/// Cursor row that the properties read and write; it stays null until a load, AddNew or
		/// Rewind sets it.
		/// </summary>
		private DataRow currentRow = null;
		/// <summary>
		/// Enumerator over table 0's default view; Rewind creates it and MoveNext advances it.
		/// </summary>
		private IEnumerator enumerator = null;
		protected DataSet dataSet = new DataSet();
		/// <summary>
		/// Values keyed by GetParamSyntax() plus the column name. The setters keep it in step with
		/// the cursor row, and Save passes it to every command it builds.
		/// </summary>
		public Dictionary<string, object> param = new Dictionary<string, object>();

		/// <summary>
		/// Registers all four keys with null values, so param already holds each key before any
		/// setter or InitializeParam runs.
		/// </summary>
		public  _COSTCENTRE()
		{
			param.Add(GetParamSyntax() + "ID", null);
			param.Add(GetParamSyntax() + "CODE", null);
			param.Add(GetParamSyntax() + "CATEGORY", null);
			param.Add(GetParamSyntax() + "DESC", null);
		}
		
		/// <summary>
		/// Both overloads chain to the parameterless constructor, so param is filled before the
		/// fields are assigned.
		/// </summary>
		public _COSTCENTRE(IDbTransaction transaction) : this() => this.transaction = transaction;
		
		public _COSTCENTRE(IDbTransaction transaction, IDbConnection connection) : this()
		{
		    this.transaction = transaction;
		    this.connection = connection;
		}
		

		/// <summary>
		/// Resets param to defaults: 0 for ID and empty strings for the rest. Save calls this only
		/// after a successful update, so values from one save do not carry into the next.
		/// </summary>
		public virtual void InitializeParam()
		{
			param[GetParamSyntax() + "ID"] = 0;
			param[GetParamSyntax() + "CODE"] = "";
			param[GetParamSyntax() + "CATEGORY"] = "";
			param[GetParamSyntax() + "DESC"] = "";
		}

		/// <summary>
		/// Appends a blank row in the Added state and makes it the cursor row. The empty schema is
		/// fetched only when the data set has no table yet; later calls reuse that table.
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
		/// Appends every CST row through a local adapter, so the dataAdapter field is not replaced.
		/// Rewind then puts the cursor on the first visible row. Returns true when table 0 holds
		/// any row after the fill, including rows from earlier loads.
		/// </summary>
		public virtual bool LoadAll()
		{
			bool success = false;
          IDbDataAdapter adapter = GetAdapter("SELECT * FROM CODE WHERE CATEGORY='CST';", GetConnectString);
          adapter.SelectCommand.Transaction = GetTransaction();
          adapter.SelectCommand.Connection = GetConnection();
          adapter.Fill(dataSet);
          
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow=dataSet.Tables[0].Rows[0];
				success = true;
			}
			Rewind();
			return success;
		}

		/// <summary>
		/// Looks up a row by CODE; the SQL fixes the category at 'CST'. Fill appends to rows
		/// already held, so the cursor goes to the first row this call added. For example, with 5
		/// rows held and 1 added, Rows.Count is 6 and index 6 - 1 = 5 is picked. When nothing
		/// matches, it returns false and the cursor stays put.
		/// </summary>
		public virtual bool LoadByKey(string CODE, string CATEGORY)
		{
			bool success = false;
			Dictionary<string, object>a_params = new Dictionary<string, object>();
			a_params.Add(GetParamSyntax() + "CODE", CODE);
			a_params.Add(GetParamSyntax() + "CATEGORY", CATEGORY);
			IDbCommand cmd = CreateParameters(a_params);
			cmd.Connection = GetConnection();
			cmd.Transaction = GetTransaction();
          cmd.CommandType = CommandType.Text;
          cmd.CommandText = "SELECT * FROM CODE WHERE CODE = " + GetParamSyntax() + "CODE AND CATEGORY='CST';";
          dataAdapter = GetAdapter();
          dataAdapter.SelectCommand = cmd;
          int added = dataAdapter.Fill(dataSet);

			if (added > 0)
			{
				currentRow=dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - added];
				success = true;
			}
			
			a_params.Clear();
			return success;
		}
		/// <summary>
		/// Works like the CODE overload but matches on ID alone, with no 'CST' filter in the SQL.
		/// </summary>
		public virtual bool LoadByKey(int ID)
		{
			bool success = false;
			Dictionary<string, object>a_params = new Dictionary<string, object>();
			a_params.Add(GetParamSyntax()+"ID", ID);
			IDbCommand cmd = CreateParameters(a_params);
			cmd.Connection = GetConnection();
			cmd.Transaction = GetTransaction();
          cmd.CommandType = CommandType.Text;
          cmd.CommandText = "SELECT * FROM CODE WHERE ID = "+GetParamSyntax()+"ID;";
          dataAdapter = GetAdapter();
          dataAdapter.SelectCommand = cmd;
          int added = dataAdapter.Fill(dataSet);

			if (added > 0)
			{
				currentRow=dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - added];
				success = true;
			}
			
			a_params.Clear();
			return success;
		}

		/// <summary>
		/// Callers must load or call AddNew first; with no table 0 the row scan throws, and the
		/// catch below rewraps the error.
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
					// Records which kinds of change are pending; rows in any other state set no
					// flag. Update needs a command for each changed row state it meets, so only
					// those commands are built.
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

				// A fresh adapter each time. Insert and update values are taken from each row; delete
				// values come from param, which holds the last values set through the properties.
				dataAdapter = GetAdapter();

				if (isAdded)
				{
					dataAdapter.InsertCommand = CreateInsertCommand(param);
					BindToColumns(dataAdapter.InsertCommand, dataSet.Tables[0], DataRowVersion.Current);
					dataAdapter.InsertCommand.Connection = GetConnection();
					dataAdapter.InsertCommand.Transaction = GetTransaction();
				}

				if (isModified)
				{
					dataAdapter.UpdateCommand = CreateUpdateCommand(param);
					BindToColumns(dataAdapter.UpdateCommand, dataSet.Tables[0], DataRowVersion.Current);
					dataAdapter.UpdateCommand.Connection = GetConnection();
					dataAdapter.UpdateCommand.Transaction = GetTransaction();
				}

				if (isDeleted)
				{
					dataAdapter.DeleteCommand = CreateDeleteCommand(param);
					dataAdapter.DeleteCommand.Connection = GetConnection();
					dataAdapter.DeleteCommand.Transaction = GetTransaction();
				}

				// Sends each pending row through the matching command; InitializeParam runs only
				// if this call does not throw.
				dataAdapter.Update(dataSet);
				InitializeParam();
			}
			catch (Exception e)
			{
				// Any failure comes back as a plain Exception carrying only the message; the
				// original exception is not attached as its inner exception.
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
		/// Marks the cursor row Deleted for the next Save; a row still in the Added state is
		/// removed from the table at once instead. Does nothing when there is no cursor row.
		/// </summary>
		public virtual void DeleteCurrentRow()
		{
			if (currentRow != null)
			{
				currentRow.Delete();
			}
		}

		/// <summary>
		/// Returns Detached when there is no table or no cursor row.
		/// </summary>
		public DataRowState RowState()
		{
			if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && currentRow != null)
			{
				return currentRow.RowState;
			}
			else
			{
				return DataRowState.Detached;
			}
		}

		/// <summary>
		/// Counts the rows visible in the default view, which leaves out rows marked Deleted even
		/// though Save still sends them.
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
		/// null when the view is empty. Table 0 must exist; indexing Tables[0] on an empty data set
		/// throws.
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
		/// Advances to the next visible row. Returns false at the end of the view or before Rewind
		/// has run, and the cursor stays where it was.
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
		/// DataSet.Clear removes all rows but keeps the tables and their columns. Returns true only
		/// when table 0 exists and is now empty, so it returns false on a data set never filled.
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
		/// CATEGORY is written as the literal 'CST', and ID is not in the column list. DESC is
		/// bracketed because it is an SQL keyword.
		/// </summary>
		protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
		{
			IDbCommand cmd = CreateParameters(param);
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "INSERT INTO CODE (CODE, CATEGORY, [DESC]) VALUES (" + GetParamSyntax() + "CODE, 'CST', " + GetParamSyntax() + "DESC);";
			return cmd;
		}

		protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
		{
			IDbCommand cmd = CreateParameters(ResetDictionaryNulls(param));
			cmd.CommandType = CommandType.Text;
			// The row is matched by its ID within 'CST', so CODE can be changed.
			cmd.CommandText = "UPDATE CODE SET CODE=" + GetParamSyntax() + "CODE, CATEGORY='CST', [DESC]=" + GetParamSyntax() + "DESC WHERE ID=" + GetParamSyntax() + "ID AND CATEGORY='CST';";
			return cmd;
		}

		/// <summary>
		/// Matches on CODE within 'CST', so any CST row carrying that code is removed.
		/// </summary>
		protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
		{
			IDbCommand cmd = CreateParameters(param);
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "DELETE FROM CODE WHERE CODE="+GetParamSyntax()+"CODE AND CATEGORY='CST'; ";
			return cmd;
		}

		/// <summary>
		/// Read-only. Returns 0 when there is no cursor row or the value cannot be cast to int,
		/// such as DBNull.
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
		/// The getter returns "" for a missing row or a DBNull value. The setter needs a cursor row
		/// and throws NullReferenceException without one.
		/// </summary>
		public virtual string CODE
		{
			get
			{
				try
				{
					return (string)currentRow["CODE"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["CODE"] = value;
				param[GetParamSyntax() + "CODE"] = value;
			}
		}

		public virtual string CATEGORY
		{
			get
			{
				try
				{
					return (string)currentRow["CATEGORY"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["CATEGORY"] = value;
				param[GetParamSyntax() + "CATEGORY"] = value;
			}
		}

		public virtual string DESC
		{
			get
			{
				try
				{
					return (string)currentRow["DESC"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["DESC"] = value;
				param[GetParamSyntax() + "DESC"] = value;
			}
		}

		/// <summary>
		/// Column-name constants for the CODE table columns used by the properties above.
		/// </summary>
		public class ColumnNames
		{
			public const string ID = "ID";
			public const string CODE = "CODE";
			public const string CATEGORY = "CATEGORY";
			public const string DESC = "DESC";
		}
	}
}
