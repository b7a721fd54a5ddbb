/*
 * Keeps rows of the Language table, keyed by LanguageName and EMP_NO, in a disconnected DataSet
 * with a cursor over them. The load methods fill the shared dataSet and point currentRow at a row,
 * and Rewind and MoveNext walk the table's default view. The property setters write to both
 * currentRow and the shared param dictionary. Save checks which row states are present, builds
 * only the matching insert, update and delete commands, and sends every pending change in one
 * adapter Update. Commands use the connection and transaction fields when they are set, and
 * otherwise use ActiveConnection.
 */
namespace Lorrerex.PayrollCore.DataAccess
{
	using Lorrerex.PayrollScript;
	using System;
	using System.Data;
	using System.Web.UI.WebControls;
	using System.Web.UI;
	using System.Collections;
	using System.Collections.Generic;
	using System.Data.Common;
	using Lorrerex.PayrollCore.Connection;

	public class _EMP_LANGUAGE : myDBConnect
	{
		public IDbTransaction transaction;
		public IDbDataAdapter dataAdapter;
		public IDbConnection connection;
		/// <summary>
		/// The WHERE 1=0 query returns no rows, so AddNew can fetch the table schema without
		/// loading data.
		/// </summary>
		string SelectSQL = "SELECT * FROM Language WHERE 1=0";
		/// <summary>
		/// This is the row the properties read and write. It stays null until a load, AddNew or
		/// Rewind sets it, and while it is null the getters return 0 or the empty string.
		/// </summary>
		DataRow currentRow = null;
		/// <summary>
		/// Rewind creates this enumerator over the default view and MoveNext advances it, so it is
		/// null until Rewind finds at least one row.
		/// </summary>
		IEnumerator enumerator = null;
		protected DataSet dataSet = new DataSet();
		/// <summary>
		/// Each key is GetParamSyntax() plus a column name, and Save passes the whole dictionary to
		/// the command builders.
		/// </summary>
		public System.Collections.Generic.Dictionary<string, Object> param = new Dictionary<string, Object>();
		public class ColumnNames
		{
			public const string ID = "ID";
			public const string LanguageName = "LanguageName";
			public const string ReadRating = "ReadRating";
			public const string WriteRating = "WriteRating";
			public const string EMP_NO = "EMP_NO";
		}

		public _EMP_LANGUAGE() : base()
		{
			// Registers one entry per column, all null, so the dictionary has its full key set
			// before any setter or InitializeParam runs.
			param.Add(GetParamSyntax() + "ID", null);
			param.Add(GetParamSyntax() + "LanguageName", null);
			param.Add(GetParamSyntax() + "ReadRating", null);
			param.Add(GetParamSyntax() + "WriteRating", null);
			param.Add(GetParamSyntax() + "EMP_NO", null);
		}

		public _EMP_LANGUAGE(IDbTransaction transaction) : this()
		{
			this.transaction = transaction;
		}

		public _EMP_LANGUAGE(IDbTransaction transaction, IDbConnection connection) : this()
		{
			this.transaction = transaction;
			this.connection = connection;
		}

		public virtual void InitializeParam()
		{
			// Save calls this after a successful Update, resetting values to ID 0 and empty
			// strings rather than null.
			param[GetParamSyntax() + "ID"] = 0;
			param[GetParamSyntax() + "LanguageName"] = "";
			param[GetParamSyntax() + "ReadRating"] = "";
			param[GetParamSyntax() + "WriteRating"] = "";
			param[GetParamSyntax() + "EMP_NO"] = "";
		}

		// Create a new row in dataSet
		public virtual void AddNew()
		{
			// The schema is fetched only once. After any load the existing table is reused, and
			// the new row is appended after the rows already there.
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
			// Adding the row gives it the Added state, which Save uses to decide to build the
			// insert command.
			dataSet.Tables[0].Rows.Add(currentRow);
		}

		// Load All dataset with datarow
		public virtual bool LoadAll()
		{
			bool retVal = false;

			dataAdapter = GetAdapter("SELECT * FROM Language;", GetConnectString);
			dataAdapter.SelectCommand.Transaction = GetTransaction();
			dataAdapter.SelectCommand.Connection = GetConnection();
			// Fill adds to any rows already in dataSet rather than replacing them, and
			// ClearDataSet empties it first.
			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				retVal = true;
			}
			// Rewind moves currentRow back to the first row of the default view, so the assignment
			// above only decides the return value.
			this.Rewind();
			return retVal;
		}


		// Load a dataset with datarow for a specific record
		public virtual bool LoadByKey(string LanguageName,string EMP_NO)
		{
			bool retVal = false;
			Dictionary<string, object> paramKey = new Dictionary<string, object>();
			paramKey.Add(GetParamSyntax() + "LanguageName", LanguageName);
			paramKey.Add(GetParamSyntax() + "EMP_NO", EMP_NO);

			// Create barebone select command
			IDbCommand cmd = CreateParameters(paramKey);
			cmd.Connection = GetConnection();
			cmd.Transaction = GetTransaction();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "SELECT * FROM Language WHERE LanguageName = " + GetParamSyntax() + "LanguageName AND EMP_NO = " + GetParamSyntax() + "EMP_NO;";

			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;

			// Fill returns the number of rows it added, and because they go to the end of the
			// table, Rows.Count - added is the first of them. For example, with 3 rows already
			// loaded and 1 match, the index is 4 - 1 = 3.
			int added = dataAdapter.Fill(dataSet);
			if (added > 0)
			{
				currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - added];
				retVal = true;
			}
			paramKey.Clear();
			return retVal;
		}

		/// <summary>
		/// Follows the same flow as the lookup by LanguageName and EMP_NO, but filters on the ID
		/// column alone.
		/// </summary>
		public virtual bool LoadByKey(int ID)
		{
			bool retVal = false;
			Dictionary<string, object> paramKey = new Dictionary<string, object>();
			paramKey.Add(GetParamSyntax() + "ID", ID);

			// Create barebone select command
			IDbCommand cmd = CreateParameters(paramKey);
			cmd.Connection = GetConnection();
			cmd.Transaction = GetTransaction();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "SELECT * FROM Language WHERE ID = " + GetParamSyntax() + "ID;";

			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;

			int added = dataAdapter.Fill(dataSet);
			if (added > 0)
			{
				currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - added];
				retVal = true;
			}
			paramKey.Clear();
			return retVal;
		}

		public virtual void Save()
		{
			// These flags record which kinds of change exist, so Save builds only the commands the
			// adapter will need.
			bool hasAdded = false, hasModified = false, hasDeleted = false;

			try
			{
				if (dataSet.Tables[0].Rows.Count > 0)
				{
					foreach (DataRow row in dataSet.Tables[0].Rows)
					{
						switch (row.RowState)
						{
							case DataRowState.Added:
								hasAdded = true;
								break;
							case DataRowState.Modified:
								hasModified = true;
								break;
							case DataRowState.Deleted:
								hasDeleted = true;
								break;
						}
					}
				}

				dataAdapter = GetAdapter();

				if (hasAdded)
				{
					dataAdapter.InsertCommand = CreateInsertCommand(param);
					dataAdapter.InsertCommand.Connection = GetConnection();
					dataAdapter.InsertCommand.Transaction = GetTransaction();
				}
				if (hasModified)
				{
					dataAdapter.UpdateCommand = CreateUpdateCommand(ResetDictionaryNulls(param));
					dataAdapter.UpdateCommand.Connection = GetConnection();
					dataAdapter.UpdateCommand.Transaction = GetTransaction();
					BindToColumns(dataAdapter.UpdateCommand, dataSet.Tables[0], DataRowVersion.Current);
				}
				if (hasDeleted)
				{
					dataAdapter.DeleteCommand = CreateDeleteCommand(ResetDictionaryNulls(param));
					dataAdapter.DeleteCommand.Connection = GetConnection();
					dataAdapter.DeleteCommand.Transaction = GetTransaction();
					// A deleted row has no current values to read, so the delete command binds the
					// Original version.
					BindToColumns(dataAdapter.DeleteCommand, dataSet.Tables[0], DataRowVersion.Original);
				}

				// The insert command binds the shared param dictionary, which holds only the values
				// last assigned through the property setters; the update and delete commands are
				// bound to the row columns, so each changed or deleted row uses its own values.
				dataAdapter.Update(dataSet);
				// param is reset only after Update succeeds, so if Update throws, its values are
				// left as they were.
				InitializeParam();
			}
			catch (Exception Ex)
			{
				// Wraps the failure in a general Exception that carries the original message text.
				throw new Exception("Error found with details: \n\t" + Ex.Message);
			}
		}

		public IDbConnection GetConnection()
		{

			// A connection given to the two-argument constructor takes precedence over
			// ActiveConnection.
			if (connection != null)
			{
				return connection;
			}
			else
			{
				return ActiveConnection;
			}

		}

		public IDbTransaction GetTransaction()
		{
			// This is null unless a transaction constructor was used, and in that case commands
			// run without a transaction.
			return transaction;
		}

		public virtual void DeleteCurrentRow()
		{
			if (currentRow != null)
			{
				// On an Added row, Delete removes the row from the table outright. On a loaded row
				// it marks the row Deleted, so Save issues the DELETE.
				currentRow.Delete();
			}
		}


		public DataRowState RowState()
		{
			if ((dataSet.Tables[0] != null) && (currentRow != null))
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
				int index = 0;
				if (dataSet.Tables.Count > 0)
				{
					if (dataSet.Tables[0] != null)
					{
						// The default view leaves out rows marked Deleted, so this count can be
						// lower than Rows.Count.
						index = dataSet.Tables[0].DefaultView.Count;
					}
				}
				return index;
			}
		}

		public void Rewind()
		{
			currentRow = null;
			enumerator = null;
			// Needs a table in dataSet, as created by a load or AddNew, before it is called.
			if (dataSet.Tables[0] != null)
			{
				if (dataSet.Tables[0].DefaultView.Count > 0)
				{
					enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
					// This first MoveNext puts the enumerator on row one, so MoveNext calls made
					// after Rewind continue from the second row.
					enumerator.MoveNext();
					DataRowView temp = (enumerator.Current as DataRowView);
					currentRow = temp.Row;
				}
			}
		}

		public bool MoveNext()
		{
			bool isEnumerated = false;
			// Returns false at the end of the view or before any Rewind, leaving currentRow where
			// it was.
			if ((enumerator != null) && enumerator.MoveNext())
			{
				DataRowView temp = (enumerator.Current as DataRowView);
				currentRow = temp.Row;
				isEnumerated = true;
			}
			return isEnumerated;
		}

		public bool ClearDataSet()
		{
			bool ret = false;
			// Clear removes the rows but keeps the table and its schema, so the check succeeds
			// whenever a table exists.
			dataSet.Clear();
			if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
				ret = true;

			return ret;
		}

		public DataSet GetDataSet
		{
			get
			{
				return dataSet;
			}
		}

		/// <summary>
		/// This methods will only create an insert sql command, parameterized.
		/// </summary>
		/// <returns></returns>
		protected IDbCommand CreateInsertCommand(System.Collections.Generic.Dictionary<string, object> param)
		{
			IDbCommand cmd = CreateParameters(param);
			cmd.CommandType = System.Data.CommandType.Text;
			// ID is not in the column list, so the row's ID value is not sent.
			cmd.CommandText = "INSERT INTO Language(LanguageName, ReadRating, WriteRating, EMP_NO) VALUES (" + GetParamSyntax() + "LanguageName, " + GetParamSyntax() + "ReadRating, " + GetParamSyntax() + "WriteRating, " + GetParamSyntax() + "EMP_NO);";
			return cmd;
		}

		/// <summary>
		/// This methods will only create an update sql command, parameterized.
		/// </summary>
		/// <returns></returns>
		protected IDbCommand CreateUpdateCommand(System.Collections.Generic.Dictionary<string, object> param)
		{
			IDbCommand cmd = CreateParameters(param);
			cmd.CommandType = System.Data.CommandType.Text;
			// The WHERE clause uses the original LanguageName and EMP_NO values of the row, so a
			// row whose key columns were changed is matched by its old key.
			cmd.CommandText = "UPDATE Language SET LanguageName=" + GetParamSyntax() + "LanguageName, ReadRating=" + GetParamSyntax() + "ReadRating, WriteRating=" + GetParamSyntax() + "WriteRating, EMP_NO=" + GetParamSyntax() + "EMP_NO WHERE LanguageName=" + GetParamSyntax() + "Original_LanguageName AND EMP_NO=" + GetParamSyntax() + "Original_EMP_NO;";
			AddOriginalParameter(cmd, "Original_LanguageName", "LanguageName");
			AddOriginalParameter(cmd, "Original_EMP_NO", "EMP_NO");
			return cmd;
		}

		/// <summary>
		/// This methods will only create an delete sql command, parameterized.
		/// </summary>
		/// <returns></returns>
		protected IDbCommand CreateDeleteCommand(System.Collections.Generic.Dictionary<string, object> param)
		{
			IDbCommand cmd = CreateParameters(param);
			cmd.CommandType = System.Data.CommandType.Text;
			// Matches rows on the LanguageName and EMP_NO pair, the same key that LoadByKey uses.
			cmd.CommandText = "DELETE FROM Language WHERE LanguageName=" + GetParamSyntax() + "LanguageName AND  EMP_NO=" + GetParamSyntax() + "EMP_NO;";
			return cmd;
		}

		/// <summary>
		/// Read-only: ID has no setter, and the insert command does not send it.
		/// </summary>
		public virtual int ID
		{
			get
			{
				try
				{
					// Any failure, such as no current row or a DBNull value, returns 0 instead of
					// an exception.
					return (Int32)currentRow["ID"];
				}
				catch
				{
					return 0;
				}
			}
		}

		public virtual string LanguageName
		{
			get
			{
				try
				{
					// A null currentRow or a DBNull value makes the cast fail, so the getter
					// returns the empty string.
					return (string)currentRow["LanguageName"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				// Writes both to the row and to param, since Save builds its insert command from
				// param rather than from the row.
				currentRow["LanguageName"] = value;
				param[GetParamSyntax() + "LanguageName"] = value;
			}
		}

		public virtual string ReadRating
		{
			get
			{
				try
				{
					return (string)currentRow["ReadRating"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["ReadRating"] = value;
				param[GetParamSyntax() + "ReadRating"] = value;
			}
		}

		public virtual string WriteRating
		{
			get
			{
				try
				{
					return (string)currentRow["WriteRating"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["WriteRating"] = value;
				param[GetParamSyntax() + "WriteRating"] = value;
			}
		}

		public virtual string EMP_NO
		{
			get
			{
				try
				{
					return (string)currentRow["EMP_NO"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				// Each setter needs a current row. When currentRow is null, the indexer access
				// throws before param is updated.
				currentRow["EMP_NO"] = value;
				param[GetParamSyntax() + "EMP_NO"] = value;
			}
		}

	}
}
