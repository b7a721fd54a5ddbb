/*
 * Reads and writes rows of the MESSAGELOG table through an ADO.NET DataSet, keeping one current
 * row that the typed properties read and write. A load method or AddNew fills Tables[0], Rewind
 * and MoveNext step through its rows, and each property setter changes both the current row and
 * the shared param dictionary. Save checks every row's state, builds only the INSERT, UPDATE and
 * DELETE commands that are needed, with a column set chosen by iSelection, and sends them through
 * one adapter on the connection and transaction from GetConnection and GetTransaction. After a
 * successful save, param is reset to its defaults.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
	public class _MESSAGELOG : myDBConnect
	{
		public IDbTransaction transaction;
		public IDbDataAdapter dataAdapter;
		/// <summary>
		/// Set only by the two-argument constructor; while null, GetConnection falls back to the
		/// base class's ActiveConnection.
		/// </summary>
		public IDbConnection connection;
		/// <summary>
		/// WHERE 1=0 matches no row, so filling with it gives Tables[0] the table's columns and no
		/// data; AddNew depends on this.
		/// </summary>
		private string SelectSQL = @"SELECT * FROM MESSAGELOG WHERE 1=0";
		/// <summary>
		/// The row that every property getter and setter works on; it stays null until a load,
		/// AddNew or Rewind sets it.
		/// </summary>
		private DataRow currentRow = null;
		private System.Collections.IEnumerator enumerator = null;
		/// <summary>
		/// Tables[0] holds the MESSAGELOG rows. Each Fill adds to it and keeps the rows already
		/// there.
		/// </summary>
		protected DataSet dataSet = new DataSet();
		/// <summary>
		/// Keys are GetParamSyntax() followed by the column name; values are the last ones written
		/// through a property or InitializeParam.
		/// </summary>
		public Dictionary<string, object> param = new Dictionary<string, object>();
		public _MESSAGELOG()
			: base()
		{
			// All eight keys exist from construction, holding null until InitializeParam or a
			// setter gives them a value.
			param.Add(GetParamSyntax() + "MSG", null);
			param.Add(GetParamSyntax() + "TRANSTAMP", null);
			param.Add(GetParamSyntax() + "MSG_ID", null);
			param.Add(GetParamSyntax() + "PAGE", null);
			param.Add(GetParamSyntax() + "PERIOD", null);
			param.Add(GetParamSyntax() + "CYCLE", null);
			param.Add(GetParamSyntax() + "TABLE_NAME", null);
			param.Add(GetParamSyntax() + "TRANSTYPE", null);
		}//constructor

		/// <summary>
		/// Passing a transaction lets every command built here run inside the caller's transaction;
		/// the parameterless constructor leaves it null.
		/// </summary>
		public _MESSAGELOG(IDbConnection connection, IDbTransaction transaction)
			: this()
		{
			this.transaction = transaction;
			this.connection = connection;
		}

		public class ColumnNames
		{
			public const string MSG = "MSG";
			public const string TRANSTAMP = "TRANSTAMP";
			public const string MSG_ID = "MSG_ID";
			public const string PAGE = "PAGE";
			public const string PERIOD = "PERIOD";
			public const string CYCLE = "CYCLE";
			public const string TABLE_NAME = "TABLE_NAME";
			public const string TRANSTYPE = "TRANSTYPE";
		}//class

		/// <summary>
		/// Gives each key a non-null default: "" for text, 0 for MSG_ID and 1900-01-01 for
		/// TRANSTAMP. The constructor does not call this; Save calls it after a successful update.
		/// </summary>
		public virtual void InitializeParam()
		{
			param[GetParamSyntax() + "MSG"] = "";
			param[GetParamSyntax() + "TRANSTAMP"] = DateTime.Parse("01/01/1900");
			param[GetParamSyntax() + "MSG_ID"] = 0;
			param[GetParamSyntax() + "PAGE"] = "";
			param[GetParamSyntax() + "PERIOD"] = "";
			param[GetParamSyntax() + "CYCLE"] = "";
			param[GetParamSyntax() + "TABLE_NAME"] = "";
			param[GetParamSyntax() + "TRANSTYPE"] = "";
		}//Use when you know new records will be created
		/// <summary>
		/// Each call appends one new Added row and makes it current. The row reaches the database
		/// only when Save runs.
		/// </summary>
		public virtual void AddNew()
		{

			// The schema query runs only when no table exists yet; after any load, the new row
			// takes its columns from the Tables[0] that is already there.
			if (dataSet.Tables.Count == 0)
			{
				IDbCommand insertCMD = GetCommand();
				insertCMD.Connection = GetConnection();
				insertCMD.CommandType = CommandType.Text;
				insertCMD.Transaction = GetTransaction();
				insertCMD.CommandText = SelectSQL;
				dataAdapter = GetAdapter();
				dataAdapter.SelectCommand = insertCMD;
				dataAdapter.Fill(dataSet);
			}

			// Fields of the new row hold DBNull until set, so the getters return their defaults
			// for them.
			currentRow = dataSet.Tables[0].NewRow();
			dataSet.Tables[0].Rows.Add(currentRow);
		}//AddNew

		public virtual bool LoadAll()
		{
			bool bSuccess = false;

			// The adapter is built from the connect string, but its connection is then replaced by
			// GetConnection so that it can share the transaction.
			dataAdapter = GetAdapter("SELECT * FROM MESSAGELOG;", GetConnectString);
			dataAdapter.SelectCommand.Connection = GetConnection();

			dataAdapter.SelectCommand.Transaction = GetTransaction();
			// Rows from earlier loads stay in the table and count toward the check below; call
			// ClearDataSet first to hold only this result.
			dataAdapter.Fill(dataSet);
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				bSuccess = true;
			}
			// Rewind resets the current row to the first row of the view and creates the
			// enumerator. MoveNext works after LoadAll but not straight after a LoadByKey, which
			// does not call Rewind.
			Rewind();
			return bSuccess;
		}

		/// <summary>
		/// The current row becomes Rows[0] of the table. After an earlier load without
		/// ClearDataSet, that may be an older row and not one matching this stamp.
		/// </summary>
		public virtual bool LoadByKey(DateTime TRANSTAMP)
		{
			bool bSuccess = false;
			Dictionary<string, object> pa = new Dictionary<string, object>();
			pa.Add("TRANSTAMP", TRANSTAMP);
			IDbCommand selectCMD = CreateParameters(pa);
			selectCMD.Connection = GetConnection();
			selectCMD.CommandType = CommandType.Text;
			selectCMD.CommandText = @"SELECT * FROM MESSAGELOG WHERE TRANSTAMP=" + GetParamSyntax() + "TRANSTAMP;";
			selectCMD.Transaction = GetTransaction();
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = selectCMD;
			dataAdapter.Fill(dataSet);
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				bSuccess = true;
			}
			pa.Clear();
			return bSuccess;
		}

		/// <summary>
		/// Matches on all three values; only the first row becomes current, and more rows can be
		/// reached only after Rewind.
		/// </summary>
		public virtual bool LoadByKey(string PERIOD, string CYCLE, string TRANSTYPE)
		{
			bool bSuccess = false;
			Dictionary<string, object> pa = new Dictionary<string, object>();
			pa.Add("PERIOD", PERIOD);
			pa.Add("CYCLE", CYCLE);
			pa.Add("TRANSTYPE", TRANSTYPE);
			IDbCommand selectCMD = CreateParameters(pa);
			selectCMD.Connection = GetConnection();
			selectCMD.CommandType = CommandType.Text;
			selectCMD.CommandText = @"SELECT * FROM MESSAGELOG WHERE PERIOD=" + GetParamSyntax() + "PERIOD AND CYCLE=" + GetParamSyntax() + "CYCLE AND TRANSTYPE=" + GetParamSyntax() + "TRANSTYPE;";
			selectCMD.Transaction = GetTransaction();
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = selectCMD;
			dataAdapter.Fill(dataSet);
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				bSuccess = true;
			}
			pa.Clear();
			return bSuccess;
		}

		/// <summary>
		/// Like the three-key overload, with TABLE_NAME added as a fourth condition.
		/// </summary>
		public virtual bool LoadByKey(string PERIOD, string CYCLE, string TRANSTYPE, string TABLE_NAME)
		{
			bool bSuccess = false;
			Dictionary<string, object> pa = new Dictionary<string, object>();
			pa.Add("PERIOD", PERIOD);
			pa.Add("CYCLE", CYCLE);
			pa.Add("TRANSTYPE", TRANSTYPE);
			pa.Add("TABLE_NAME", TABLE_NAME);
			IDbCommand selectCMD = CreateParameters(pa);
			selectCMD.Connection = GetConnection();
			selectCMD.CommandType = CommandType.Text;
			selectCMD.CommandText = @"SELECT * FROM MESSAGELOG WHERE PERIOD=" + GetParamSyntax() + "PERIOD AND CYCLE=" + GetParamSyntax() + "CYCLE AND TRANSTYPE=" + GetParamSyntax() + "TRANSTYPE AND TABLE_NAME=" + GetParamSyntax() + "TABLE_NAME;";
			selectCMD.Transaction = GetTransaction();
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = selectCMD;
			dataAdapter.Fill(dataSet);
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				bSuccess = true;
			}
			pa.Clear();
			return bSuccess;
		}

		public virtual void Save()
		{
			// A process message: MSG, TRANSTAMP, PERIOD, CYCLE, TABLE_NAME and TRANSTYPE.
			Save(2);
		}

		/// <summary>
		/// Commands are created only for the row states found in the table. Inserts take their
		/// values from the param dictionary, which holds the last value assigned through each
		/// property; the iSelection 1 and 2 updates and the delete read each row's own columns.
		/// iSelection 1 writes every column. 2 leaves out MSG_ID and PAGE. Any other value writes
		/// MSG and TRANSTAMP and sets TRANSTYPE to 'PROCESS'.
		/// </summary>
		public virtual void Save(int iSelection)
		{
			// A command is built only for a row state that actually occurs, so the adapter gets no
			// command it would not use.
			bool insert = false;
			bool update = false;
			bool delete = false;

			try
			{
				// Tables[0] must already exist; before any load or AddNew the index fails, and the
				// catch below rethrows that failure.
				if (dataSet.Tables[0].Rows.Count > 0)
				{
					foreach (DataRow row in dataSet.Tables[0].Rows)
					{
						switch (row.RowState)
						{
							// Unchanged and Detached rows set no flag and are not written.
							case DataRowState.Added:
								insert = true;
								break;
							case DataRowState.Modified:
								update = true;
								break;
							case DataRowState.Deleted:
								delete = true;
								break;
						}
					}
				}

				// A new adapter is made on each call, so commands from an earlier Save are not
				// carried over.
				dataAdapter = GetAdapter();
				if (insert)
				{
					dataAdapter.InsertCommand = CreateInsertCommand(param, iSelection);
					dataAdapter.InsertCommand.Connection = GetConnection();
					dataAdapter.InsertCommand.Transaction = GetTransaction();
				}

				if (update)
				{
					dataAdapter.UpdateCommand = CreateUpdateCommand(ResetDictionaryNulls(param), iSelection);
					dataAdapter.UpdateCommand.Connection = GetConnection();
					dataAdapter.UpdateCommand.Transaction = GetTransaction();
				}

				if (delete)
				{
					dataAdapter.DeleteCommand = CreateDeleteCommand(ResetDictionaryNulls(param));
					dataAdapter.DeleteCommand.Connection = GetConnection();
					dataAdapter.DeleteCommand.Transaction = GetTransaction();
				}
				// The adapter accepts the changes of each row it writes, so a second Save with no
				// new edits sends nothing.
				dataAdapter.Update(dataSet);
				// Reached only on success; if Update throws, param keeps its values for a retry.
				InitializeParam();
			}
			catch (Exception ex)
			{
				// Only the message text is kept, with a prefix; the original exception type and
				// stack trace are not passed on.
				throw new Exception("Error found with details: \n\t" + ex.Message);
			}
		}//Save

		public IDbConnection GetConnection()
		{
			if (connection != null)
				return connection;
			else
				return ActiveConnection;
		}//GetConnection

		/// <summary>
		/// Returns null with the parameterless constructor, so commands then run with no explicit
		/// transaction.
		/// </summary>
		public IDbTransaction GetTransaction()
		{
			return transaction;
		}//GetTransaction
		/// <summary>
		/// A loaded row is marked Deleted, and Save then sends a DELETE for it. A row from AddNew
		/// that was never saved is removed from the table at once, so nothing is sent. currentRow
		/// still refers to the row, and the getters then return their defaults.
		/// </summary>
		public virtual void DeleteCurrentRow()
		{
			if (currentRow != null)
			{
				currentRow.Delete();
			}
		}//DeleteCurrentRow

		/// <summary>
		/// Detached also means that there is no table or no current row.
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
		}//RowState

		/// <summary>
		/// The view leaves out deleted rows, while the load methods check Rows.Count: with 3 rows
		/// loaded and 1 deleted, RowCount is 2 and Rows.Count is 3.
		/// </summary>
		public int RowCount
		{
			get
			{
				int _count = 0;
				if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
				{
					_count = dataSet.Tables[0].DefaultView.Count;
				}
				return _count;
			}
		}//RowCount

		/// <summary>
		/// Needs Tables[0] to exist, because the null check does not guard against an empty Tables
		/// collection. When the view is empty, currentRow and the enumerator stay null.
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

					DataRowView rowView = (DataRowView)enumerator.Current;
					currentRow = rowView.Row;
				}
			}
		}//Rewind

		/// <summary>
		/// Rewind has already moved to the first row, so read it before calling this. With 3 rows:
		/// true for row 2, true for row 3, then false, and the current row stays on row 3.
		/// </summary>
		public bool MoveNext()
		{
			bool bSuccess = false;

			if (enumerator != null)
			{
				if (enumerator.MoveNext())
				{
					DataRowView rowView = (DataRowView)enumerator.Current;
					currentRow = rowView.Row;
					bSuccess = true;
				}
			}
			return bSuccess;
		}//MoveNext

		/// <summary>
		/// Clear empties every table but keeps the schema. It returns false when no table has been
		/// created yet.
		/// </summary>
		public bool ClearDataSet()
		{
			bool bSuccess = false;
			dataSet.Clear();
			if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
				bSuccess = true;
			return bSuccess;
		}//ClearDataSet

		/// <summary>
		/// Returns the live DataSet, so rows changed through it are written by the next Save.
		/// </summary>
		public DataSet GetDataSet
		{
			get
			{
				return dataSet;
			}
		}//GetDataSet

		protected IDbCommand CreateInsertCommand(Dictionary<string, object> param, int iSelection)
		{
			IDbCommand insertCMD = CreateParameters(param);
			insertCMD.CommandType = CommandType.Text;
			if (iSelection == 1)
			{
				insertCMD.CommandText = @"INSERT INTO MESSAGELOG(MSG, TRANSTAMP, MSG_ID, PAGE, PERIOD, CYCLE, TABLE_NAME, TRANSTYPE) VALUES (" + GetParamSyntax() + "MSG, " + GetParamSyntax() + "TRANSTAMP, " + GetParamSyntax() + "MSG_ID, " + GetParamSyntax() + "PAGE, " + GetParamSyntax() + "PERIOD, " + GetParamSyntax() + "CYCLE, " + GetParamSyntax() + "TABLE_NAME, " + GetParamSyntax() + "TRANSTYPE);";
			}
			else
				if (iSelection == 2)
					insertCMD.CommandText = @"INSERT INTO MESSAGELOG(MSG, TRANSTAMP, PERIOD, CYCLE, TABLE_NAME, TRANSTYPE) VALUES (" + GetParamSyntax() + "MSG, " + GetParamSyntax() + "TRANSTAMP, " + GetParamSyntax() + "PERIOD, " + GetParamSyntax() + "CYCLE, " + GetParamSyntax() + "TABLE_NAME, " + GetParamSyntax() + "TRANSTYPE);";
				else 
					insertCMD.CommandText = @"INSERT INTO MESSAGELOG(MSG, TRANSTAMP, TRANSTYPE) VALUES (" + GetParamSyntax() + "MSG, " + GetParamSyntax() + "TRANSTAMP, 'PROCESS');";

			return insertCMD;
		}//CreateInsertCommand

		/// <summary>
		/// In branches 1 and 2 the WHERE clause uses a separate OLDTRANSTAMP parameter, so the SET
		/// can change TRANSTAMP while the row is matched on another value.
		/// </summary>
		protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param, int iSelection)
		{
			IDbCommand updateCMD = CreateParameters(param);
			updateCMD.CommandType = CommandType.Text;
			if (iSelection == 1)
			{
				updateCMD.CommandText =
					@"UPDATE MESSAGELOG SET MSG=" + GetParamSyntax() + "MSG, " +
					"TRANSTAMP=" + GetParamSyntax() + "TRANSTAMP, " +
					"MSG_ID=" + GetParamSyntax() + "MSG_ID, " +
					"PAGE=" + GetParamSyntax() + "PAGE, " +
					"PERIOD=" + GetParamSyntax() + "PERIOD, " +
					"CYCLE=" + GetParamSyntax() + "CYCLE, " +
					"TABLE_NAME=" + GetParamSyntax() + "TABLE_NAME, " +
					"TRANSTYPE=" + GetParamSyntax() + "TRANSTYPE WHERE TRANSTAMP=" + GetParamSyntax() + "OLDTRANSTAMP;";
				// Binds to the Current version, so each modified row sends its own new values.
				BindToColumns(updateCMD, dataSet.Tables[0], DataRowVersion.Current);
				AddOriginalParameter(updateCMD, "OLDTRANSTAMP", "TRANSTAMP");
			}
			else if (iSelection == 2)
			{
				updateCMD.CommandText =
					@"UPDATE MESSAGELOG SET MSG=" + GetParamSyntax() + "MSG, " +
					"TRANSTAMP=" + GetParamSyntax() + "TRANSTAMP, " +
					"PERIOD=" + GetParamSyntax() + "PERIOD, " +
					"CYCLE=" + GetParamSyntax() + "CYCLE, " +
					"TABLE_NAME=" + GetParamSyntax() + "TABLE_NAME, " +
					"TRANSTYPE=" + GetParamSyntax() + "TRANSTYPE WHERE TRANSTAMP=" + GetParamSyntax() + "OLDTRANSTAMP;";
				BindToColumns(updateCMD, dataSet.Tables[0], DataRowVersion.Current);
				AddOriginalParameter(updateCMD, "OLDTRANSTAMP", "TRANSTAMP");
			}
			else
			{
				// This branch has no column binding; the TRANSTAMP in the WHERE clause comes only
				// from what CreateParameters built out of param.
				updateCMD.CommandText =
					@"UPDATE MESSAGELOG SET MSG=" + GetParamSyntax() +
					"MSG, TRANSTYPE='PROCESS'" +					
					" WHERE TRANSTAMP=" + GetParamSyntax() + "TRANSTAMP;";
			}
			return updateCMD;
		}//CreateUpdateCommand

		protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
		{
			IDbCommand deleteCMD = CreateParameters(param);
			deleteCMD.CommandType = CommandType.Text;
			// MESSAGELOG has no ID column; the row is found by the time stamp it was loaded with.
			deleteCMD.CommandText = @"DELETE FROM MESSAGELOG WHERE TRANSTAMP=" + GetParamSyntax() + "TRANSTAMP;";
			// The Original version is used because a deleted row has no Current version.
			BindToColumns(deleteCMD, dataSet.Tables[0], DataRowVersion.Original);
			return deleteCMD;
		}//CreateDeleteCommand

		public virtual string MSG
		{
			get
			{
				try
				{
					// A null current row, a DBNull value or a deleted row all throw here, and the
					// catch turns each of them into "".
					return (string)currentRow["MSG"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				// Needs a current row from a load, AddNew or Rewind; with none, this throws before
				// param is updated.
				currentRow["MSG"] = value;
				param[GetParamSyntax() + "MSG"] = value;
			}
		}

		public virtual DateTime TRANSTAMP
		{
			get
			{
				try
				{
					return (DateTime)currentRow["TRANSTAMP"];
				}
				catch
				{
					// This is the same value that InitializeParam stores, so a missing stamp
					// cannot be told apart from a stored 1900-01-01. The string reads the same in
					// month-first and day-first cultures.
					return DateTime.Parse("01/01/1900");
				}
			}
			set
			{
				currentRow["TRANSTAMP"] = value;
				param[GetParamSyntax() + "TRANSTAMP"] = value;
			}
		}

		public virtual int MSG_ID
		{
			get
			{
				try
				{
					// Unboxing succeeds only for an Int32; a column typed as long or decimal falls
					// into the catch and yields 0.
					return (int)currentRow["MSG_ID"];
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				// Written only by the iSelection 1 insert and update; the other selections leave
				// the column unchanged.
				currentRow["MSG_ID"] = value;
				param[GetParamSyntax() + "MSG_ID"] = value;
			}
		}

		public virtual string PAGE
		{
			get
			{
				try
				{
					return (string)currentRow["PAGE"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				// Like MSG_ID, written only when iSelection is 1.
				currentRow["PAGE"] = value;
				param[GetParamSyntax() + "PAGE"] = value;
			}
		}

		public virtual string PERIOD
		{
			get
			{
				try
				{
					return (string)currentRow["PERIOD"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				// One of the match values in both multi-key LoadByKey overloads.
				currentRow["PERIOD"] = value;
				param[GetParamSyntax() + "PERIOD"] = value;
			}
		}

		public virtual string CYCLE
		{
			get
			{
				try
				{
					return (string)currentRow["CYCLE"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				// Also a match value in both multi-key LoadByKey overloads.
				currentRow["CYCLE"] = value;
				param[GetParamSyntax() + "CYCLE"] = value;
			}
		}

		public virtual string TABLE_NAME
		{
			get
			{
				try
				{
					return (string)currentRow["TABLE_NAME"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				// Matched only by the four-key LoadByKey overload.
				currentRow["TABLE_NAME"] = value;
				param[GetParamSyntax() + "TABLE_NAME"] = value;
			}
		}

		public virtual string TRANSTYPE
		{
			get
			{
				try
				{
					return (string)currentRow["TRANSTYPE"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				// With an iSelection other than 1 or 2, the SQL writes the literal 'PROCESS'
				// whatever is set here.
				currentRow["TRANSTYPE"] = value;
				param[GetParamSyntax() + "TRANSTYPE"] = value;
			}
		}
	}
}//namespace
