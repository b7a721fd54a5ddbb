/*
 * Maps the EMP_BNK table onto an in-memory DataSet and writes changes back through a DataAdapter,
 * one row at a time. A LoadByKey overload, LoadAll or AddNew fills table 0 and picks a current
 * row, and Rewind and MoveNext walk the table's DefaultView to change that row. Each typed
 * property reads from the current row, and each setter writes both to that row and to the param
 * dictionary. Save looks at the row states, builds insert, update or delete commands bound from
 * param, runs the adapter's Update and then resets param. A row must be current before any setter
 * runs, and every command uses the connection and transaction from GetConnection and
 * GetTransaction.
 */
using Lorrerex.PayrollCore.Connection;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace Lorrerex.PayrollCore.DataAccess
{

	/// <summary>
	/// Uses members that this class does not declare: GetParamSyntax for the parameter-name prefix,
	/// GetCommand, GetAdapter and CreateParameters as command and adapter factories,
	/// ActiveConnection, CONNECTSTRING and the dataAdapter field that each load and save replaces.
	/// </summary>
	public class _EMP_BNK : myDBConnect
	{
		#region Variables

		/// <summary>
		/// Returned as-is by GetTransaction and attached to every command, so it stays null with
		/// the parameterless constructor.
		/// </summary>
		public IDbTransaction transaction;
		/// <summary>
		/// When set, GetConnection prefers it to the inherited ActiveConnection.
		/// </summary>
		public IDbConnection connection;
		/// <summary>
		/// The always-false filter returns no rows, so AddNew uses this query only to get the
		/// table's columns before adding a blank row.
		/// </summary>
		readonly string SelectSQL = "SELECT * FROM EMP_BNK WHERE 1=0";
		/// <summary>
		/// The row that every column property reads and writes, and that DeleteCurrentRow and
		/// RowState act on; AddNew, the Load methods, Rewind and MoveNext move it.
		/// </summary>
		DataRow currentRow = null;
		/// <summary>
		/// Walks table 0's DefaultView; it stays null until Rewind finds at least one visible row,
		/// and MoveNext returns false while it is null.
		/// </summary>
		IEnumerator enumerator = null;
		/// <summary>
		/// Every load and AddNew works on table 0 of this single DataSet, so rows from earlier
		/// calls stay there until ClearDataSet.
		/// </summary>
		protected DataSet dataSet = new DataSet();
		/// <summary>
		/// Keys are the parameter prefix plus the column name, and the same dictionary is bound to
		/// the insert, update and delete commands, so its values, not the DataRow's, are what Save
		/// sends.
		/// </summary>
		public Dictionary<string, object> param = new Dictionary<string, object>();

		#endregion
		
		/// <summary>
		/// Registers every key with a null value, so the names match the placeholders that the SQL
		/// builders write; Dictionary.Add throws if a key appears twice.
		/// </summary>
		public _EMP_BNK() 
		{
			// The prefix comes from GetParamSyntax, and every SQL string in this class joins the
			// same prefix to the column name, so the key and the placeholder stay identical.
			this.param.Add(GetParamSyntax() + "TRANSACTIONID", null);
			this.param.Add(GetParamSyntax() + "EMP_NO", null);
			this.param.Add(GetParamSyntax() + "BANK_ID", null);
			this.param.Add(GetParamSyntax() + "BANK_BRANCH", null);
			this.param.Add(GetParamSyntax() + "BANK_AC_NO", null);
			this.param.Add(GetParamSyntax() + "PAYERCODE", null);
			this.param.Add(GetParamSyntax() + "BANK_CODE", null);
			this.param.Add(GetParamSyntax() + "AMOUNT", null);
			this.param.Add(GetParamSyntax() + "PERCENT_", null);
			this.param.Add(GetParamSyntax() + "CURR_CODE", null);
			this.param.Add(GetParamSyntax() + "HOMEHOST", null);
			this.param.Add(GetParamSyntax() + "BEN_BANK_AC_NAME", null);
			this.param.Add(GetParamSyntax() + "B_BANK_SWIFTCODE", null);
			this.param.Add(GetParamSyntax() + "RECEIVER_BANK_NAME", null);
			this.param.Add(GetParamSyntax() + "B_BANK_ADDR1", null);
			this.param.Add(GetParamSyntax() + "B_BANK_ADDR2", null);
			this.param.Add(GetParamSyntax() + "B_BANK_ADDR3", null);
			this.param.Add(GetParamSyntax() + "B_COUNTRY", null);
			this.param.Add(GetParamSyntax() + "B_CURR_CODE", null);
			this.param.Add(GetParamSyntax() + "B_PARTY_IDENTIFIER", null);
			this.param.Add(GetParamSyntax() + "ROUTE_MTD", null);
			this.param.Add(GetParamSyntax() + "INTER_BANK_SWIFTCODE", null);
			this.param.Add(GetParamSyntax() + "INTER_BANK_NAME", null);
			this.param.Add(GetParamSyntax() + "INTER_BANK_ADDR1", null);
			this.param.Add(GetParamSyntax() + "INTER_BANK_ADDR2", null);
			this.param.Add(GetParamSyntax() + "INTER_BANK_ADDR3", null);
			this.param.Add(GetParamSyntax() + "INTER_BANK_CTRY", null);
			this.param.Add(GetParamSyntax() + "INTER_BANK_PARTY_ID", null);
			this.param.Add(GetParamSyntax() + "DESCR4", null);
			this.param.Add(GetParamSyntax() + "IBAN_BIC", null);
			this.param.Add(GetParamSyntax() + "INTER_BANK_ROUTE_MTD", null);
			this.param.Add(GetParamSyntax() + "ROUTE_NO", null);
			this.param.Add(GetParamSyntax() + "REFERENCE_NO", null);
			this.param.Add(GetParamSyntax() + "PARTICULAR", null);
			this.param.Add(GetParamSyntax() + "IS_DELETE", null);
			this.param.Add(GetParamSyntax() + "IS_DEFAULT", null);
			this.param.Add(GetParamSyntax() + "MULTI_CURR_FLAG", null);
		}

		/// <summary>
		/// Chains to the parameterless constructor first, so param is filled before the shared
		/// connection and transaction are stored.
		/// </summary>
		public _EMP_BNK(IDbConnection connection, IDbTransaction transaction) : this()
		{
			this.transaction = transaction;
			this.connection = connection;
		}

		/// <summary>
		/// Resets the parameter values to their defaults for each column.
		/// </summary>
		public virtual void InitializeParam()
		{
			// Numeric columns go back to 0 and text columns to an empty string; after a Save, for
			// example, the AMOUNT entry reads 0 until a setter writes it again.
			this.param[GetParamSyntax() + "TRANSACTIONID"] = 0;
			this.param[GetParamSyntax() + "EMP_NO"] = "";
			this.param[GetParamSyntax() + "BANK_ID"] = "";
			this.param[GetParamSyntax() + "BANK_BRANCH"] = "";
			this.param[GetParamSyntax() + "BANK_AC_NO"] = "";
			this.param[GetParamSyntax() + "PAYERCODE"] = "";
			this.param[GetParamSyntax() + "BANK_CODE"] = "";
			this.param[GetParamSyntax() + "AMOUNT"] = 0;
			this.param[GetParamSyntax() + "PERCENT_"] = 0;
			this.param[GetParamSyntax() + "CURR_CODE"] = "";
			this.param[GetParamSyntax() + "HOMEHOST"] = "";
			this.param[GetParamSyntax() + "BEN_BANK_AC_NAME"] = "";
			this.param[GetParamSyntax() + "B_BANK_SWIFTCODE"] = "";
			this.param[GetParamSyntax() + "RECEIVER_BANK_NAME"] = "";
			this.param[GetParamSyntax() + "B_BANK_ADDR1"] = "";
			this.param[GetParamSyntax() + "B_BANK_ADDR2"] = "";
			this.param[GetParamSyntax() + "B_BANK_ADDR3"] = "";
			this.param[GetParamSyntax() + "B_COUNTRY"] = "";
			this.param[GetParamSyntax() + "B_CURR_CODE"] = "";
			this.param[GetParamSyntax() + "B_PARTY_IDENTIFIER"] = "";
			this.param[GetParamSyntax() + "ROUTE_MTD"] = "";
			this.param[GetParamSyntax() + "INTER_BANK_SWIFTCODE"] = "";
			this.param[GetParamSyntax() + "INTER_BANK_NAME"] = "";
			this.param[GetParamSyntax() + "INTER_BANK_ADDR1"] = "";
			this.param[GetParamSyntax() + "INTER_BANK_ADDR2"] = "";
			this.param[GetParamSyntax() + "INTER_BANK_ADDR3"] = "";
			this.param[GetParamSyntax() + "INTER_BANK_CTRY"] = "";
			this.param[GetParamSyntax() + "INTER_BANK_PARTY_ID"] = "";
			this.param[GetParamSyntax() + "DESCR4"] = "";
			this.param[GetParamSyntax() + "IBAN_BIC"] = "";
			this.param[GetParamSyntax() + "INTER_BANK_ROUTE_MTD"] = "";
			this.param[GetParamSyntax() + "ROUTE_NO"] = "";
			this.param[GetParamSyntax() + "REFERENCE_NO"] = "";
			this.param[GetParamSyntax() + "PARTICULAR"] = "";
			this.param[GetParamSyntax() + "IS_DEFAULT"] = "";
			this.param[GetParamSyntax() + "MULTI_CURR_FLAG"] = "";
		}

		/// <summary>
		///     Creates a new row in the DataSet
		/// </summary>
		public virtual void AddNew()
		{
			// The schema query runs only while the DataSet has no table; later calls add to the
			// table that exists.
			if (this.dataSet.Tables.Count == 0)
			{
				// The command comes from the inherited GetCommand and joins the caller's
				// connection and transaction, so it sees rows that the open transaction has not
				// yet committed.
				IDbCommand cmd = GetCommand();
				cmd.Connection = GetConnection();
				cmd.CommandType = CommandType.Text;
				cmd.Transaction = GetTransaction();
				cmd.CommandText = this.SelectSQL;
				this.dataAdapter = GetAdapter();
				this.dataAdapter.SelectCommand = cmd;
				// Because SelectSQL returns no rows, this Fill only creates table 0 with its
				// columns.
				this.dataAdapter.Fill(this.dataSet);
			}
			// NewRow takes its columns from the table, and adding the row gives it the Added
			// state, which tells Save to build an insert command.
			this.currentRow = this.dataSet.Tables[0].NewRow();
			// Setting currentRow before the add means the setters that follow write to this new
			// row.
			this.dataSet.Tables[0].Rows.Add(this.currentRow);
		}
		
		/// <summary>
		///     This method will load ALL the records in the table.
		/// </summary>
		public virtual bool LoadAll()
		{
			bool result = false;
			// Unlike the LoadByKey overloads, this adapter is built from CONNECTSTRING, and only
			// the transaction is attached afterward.
			this.dataAdapter = GetAdapter(@"SELECT * FROM EMP_BNK;", this.CONNECTSTRING);
			this.dataAdapter.SelectCommand.Transaction = GetTransaction();
			// Fill adds the fetched rows to table 0 next to any rows already held.
			this.dataAdapter.Fill(this.dataSet);
			// The result is true whenever the table holds at least one row.
			if (this.dataSet.Tables[0].Rows.Count > 0)
			{
				this.currentRow = this.dataSet.Tables[0].Rows[0];
				result = true;
			}
			// Rewind then moves the current row to the first visible row of DefaultView and sets
			// up the enumerator, so MoveNext can go on from there.
			Rewind();
			return result;
		}

		/// <summary>
		///     This method will load a record(s) from the table using the key
		///         column(s) provided in the Primary Key.
		/// </summary>
		public virtual bool LoadByKey( int TRANSACTIONID)
		{
			bool result = false;
			// A local dictionary holds only the key parameter, so the shared param entries that
			// Save uses stay as they are.
			Dictionary<string, object> _params = new Dictionary<string, object>();
			_params.Add(GetParamSyntax() + "TRANSACTIONID", TRANSACTIONID);
			// CreateParameters turns the dictionary into a command whose parameters match the
			// placeholder in the text below.
			IDbCommand cmd = CreateParameters(_params);
			cmd.Connection = GetConnection();
			cmd.Transaction = GetTransaction();
			cmd.CommandType = CommandType.Text;
			// The key is passed as a bound parameter and is never pasted into the SQL text.
			cmd.CommandText = "SELECT * FROM EMP_BNK WHERE TRANSACTIONID = " + GetParamSyntax() + "TRANSACTIONID;";
			this.dataAdapter = GetAdapter();
			this.dataAdapter.SelectCommand = cmd;
			// The fetched rows join any rows already in table 0.
			this.dataAdapter.Fill(this.dataSet);
			// Rows[0] is the first row of the whole table, so it is the fetched record only when
			// the table was empty before this Fill; no enumerator is set, so MoveNext returns
			// false until Rewind runs.
			if (this.dataSet.Tables[0].Rows.Count > 0)
			{
				this.currentRow = this.dataSet.Tables[0].Rows[0];
				result = true;
			}
			_params.Clear();
			return result;
		}

		/// <summary>
		/// Loads every bank row whose EMP_NO equals the given code; the parameter is named EMP_CODE
		/// but is compared with the EMP_NO column.
		/// </summary>
		public virtual bool LoadByKey(string EMP_CODE)
		{
			bool result = false;
			Dictionary<string, object> _params = new Dictionary<string, object>();
			_params.Add(GetParamSyntax() + "EMP_CODE", EMP_CODE);
			IDbCommand cmd = CreateParameters(_params);
			cmd.Connection = GetConnection();
			cmd.Transaction = GetTransaction();
			cmd.CommandType = CommandType.Text;
			// The sort puts the largest AMOUNT first and breaks ties by PERCENT_; for example,
			// rows with amounts 500 and 0 come back as 500 first, and two rows with amount 0 and
			// percents 40 and 60 put the 60 row ahead.
			cmd.CommandText = "SELECT * FROM EMP_BNK WHERE EMP_NO = " + GetParamSyntax() + "EMP_CODE " + " ORDER BY AMOUNT DESC,PERCENT_ DESC;";
			this.dataAdapter = GetAdapter();
			this.dataAdapter.SelectCommand = cmd;
			// As with the other loads, the rows are added to table 0 without clearing it.
			this.dataAdapter.Fill(this.dataSet);
			if (this.dataSet.Tables[0].Rows.Count > 0)
			{
				// When the table was empty before the fill, the current row is the sorted first
				// row, the one with the highest amount.
				this.currentRow = this.dataSet.Tables[0].Rows[0];
				result = true;
			}
			_params.Clear();
			return result;
		}

		/// <summary>
		///     This method will load a record(s) from the table using the key
		///         column(s) provided in the Primary Key.
		/// </summary>
		public virtual bool LoadByKey(string EMPCODE, string BANK_ID, string BANK_BRANCH)
		{
			// All three values must match, so the result narrows to one employee's rows at a
			// single bank and branch.
			bool result = false;
			Dictionary<string, object> _params = new Dictionary<string, object>();
			_params.Add(GetParamSyntax() + "EMP_CODE", EMPCODE);
			_params.Add(GetParamSyntax() + "BANK_ID", BANK_ID);
			_params.Add(GetParamSyntax() + "BANK_BRANCH", BANK_BRANCH);
			IDbCommand cmd = CreateParameters(_params);
			cmd.Connection = GetConnection();
			cmd.Transaction = GetTransaction();
			cmd.CommandType = CommandType.Text;
			// Each condition has its own named placeholder, and these names must match the keys
			// added to _params above.
			cmd.CommandText = "SELECT * FROM EMP_BNK WHERE EMP_NO = " + GetParamSyntax() + "EMP_CODE" + " AND BANK_ID = " + GetParamSyntax() + "BANK_ID" + " AND BANK_BRANCH = " + GetParamSyntax() + "BANK_BRANCH;";
			this.dataAdapter = GetAdapter();
			this.dataAdapter.SelectCommand = cmd;
			// The current row is taken from table 0 after the Fill, the same way as in the other
			// overloads.
			this.dataAdapter.Fill(this.dataSet);
			if (this.dataSet.Tables[0].Rows.Count > 0)
			{
				this.currentRow = this.dataSet.Tables[0].Rows[0];
				result = true;
			}
			_params.Clear();
			return result;
		}

		/// <summary>
		///     This method saves any changes to the current connection.  Added rows
		///         are inserted, modified rows updated and deleted rows removed.
		/// 
		///     <para>NOTE: This method does NOT implement any concurrency checks.</para>
		/// </summary>
		public virtual void Save()
		{
			// The three flags record which row states exist, so the adapter gets only the commands
			// that the pending changes need.
			bool added = false;
			bool modified = false;
			bool deleted = false;

			try
			{
				// If no table has been created yet, Tables[0] throws here, and the catch below
				// wraps the error; call a load or AddNew first.
				if (this.dataSet.Tables[0].Rows.Count > 0)
				{
					// Rows still holds rows that were marked deleted until the changes are
					// accepted, which is why the Deleted case can be reached.
					foreach (DataRow row in this.dataSet.Tables[0].Rows)
					{
						switch (row.RowState)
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

				// A new adapter is taken for each save, so commands from an earlier save do not
				// carry over.
				this.dataAdapter = GetAdapter();
				if (added == true)
				{
					// The insert is bound from this.param; the setters keep those entries in step
					// with the row they last wrote.
					this.dataAdapter.InsertCommand = CreateInsertCommand(this.param);
					this.dataAdapter.InsertCommand.Connection = GetConnection();
					this.dataAdapter.InsertCommand.Transaction = GetTransaction();
				}
				if (modified == true)
				{
					// The SET values and the WHERE key are both read from this.param.
					this.dataAdapter.UpdateCommand = CreateUpdateCommand(this.param);
					this.dataAdapter.UpdateCommand.Connection = GetConnection();
					this.dataAdapter.UpdateCommand.Transaction = GetTransaction();
				}
				if (deleted == true)
				{
					// The delete uses only TRANSACTIONID, but it still receives the whole param
					// dictionary.
					this.dataAdapter.DeleteCommand = CreateDeleteCommand(this.param);
					this.dataAdapter.DeleteCommand.Connection = GetConnection();
					this.dataAdapter.DeleteCommand.Transaction = GetTransaction();
				}
				// The adapter passes each Added, Modified or Deleted row to the matching command;
				// a row whose command was not set makes Update throw.
				this.dataAdapter.Update(this.dataSet);
                // Runs only after Update succeeds, so a failed save leaves param holding the
                // values it tried to write.
                InitializeParam();
            }
			catch (Exception Ex)
			{
				// Callers get a plain Exception whose message is the fixed prefix, a line break
				// and a tab, then the original message.
				throw new Exception("Error found with details: \n\t" + Ex.Message);
			}
		}

		/// <summary>
		/// Every load and save calls this, so an explicit connection given to the constructor wins
		/// over the inherited ActiveConnection.
		/// </summary>
		public IDbConnection GetConnection()
		{
			if (connection != null)
				return connection;
			else
				return ActiveConnection;
		}

		public IDbTransaction GetTransaction()
		{
			// Null unless the two-argument constructor supplied one, in which case the commands
			// run outside any transaction.
			return transaction;
		}

		/// <summary>
		///     This method marks the current connection record for deletion
		/// </summary>
		public virtual void DeleteCurrentRow()
		{
			// With no current row this does nothing; otherwise Delete marks an added row as
			// removed at once and marks a loaded row Deleted, so Save sends it to the delete
			// command.
			if (this.currentRow != null)
			{
				this.currentRow.Delete();
			}
		}
		
		/// <summary>
		///     Returns the current connection record's state (deleted, modified, new, etc...)
		/// </summary>
		public DataRowState RowState()
		{
			// Reports the state of the current row, such as Added after AddNew or Modified after a
			// setter changes a loaded row.
			if (this.dataSet.Tables[0] != null && this.currentRow != null)
			{
				return this.currentRow.RowState;
			}
			else
			{
				
				// Detached stands in for "no current row".
				return DataRowState.Detached;
			}
		}

		/// <summary>
		///     Returns how many rows are currently in the DataSet
		/// </summary>
		public Int32 RowCount
		{
			get
			{
				Int32 result = 0;
				// Counts through DefaultView, so with the default filter rows marked deleted are
				// left out; Rows.Count, used by the loads, still includes them.
				if (this.dataSet.Tables.Count > 0 && this.dataSet.Tables[0] != null)
				{
					result = this.dataSet.Tables[0].DefaultView.Count;
				}
				return result;
			}
		}

		/// <summary>
		///     Moves to the first record in the table.
		/// </summary>
		public void Rewind()
		{
			// Both are cleared first, so an empty view leaves no current row and makes MoveNext
			// return false.
			this.currentRow = null;
			this.enumerator = null;
			if (this.dataSet.Tables[0] != null)
			{
				// The view's RowStateFilter and sort set which rows are walked and in what order,
				// so deleted rows are skipped by default.
				if (this.dataSet.Tables[0].DefaultView.Count > 0)
				{
					this.enumerator = this.dataSet.Tables[0].DefaultView.GetEnumerator();
					// The first MoveNext puts the enumerator on the first row, which becomes the
					// current row.
					this.enumerator.MoveNext();
					this.currentRow = ((DataRowView)(this.enumerator.Current)).Row;
				}
			}
		}

		/// <summary>
		///     Moves to the next record on the table
		/// </summary>
		public Boolean MoveNext()
		{
			Boolean result = false;
			// The && stops before calling MoveNext when no enumerator exists; when false is
			// returned, currentRow stays on the last row reached.
			if (this.enumerator != null && this.enumerator.MoveNext())
			{
				// Each DefaultView item is a DataRowView, and its Row is the DataRow that the
				// properties read and write.
				this.currentRow = ((DataRowView)(this.enumerator.Current)).Row;
				result = true;
			}
			return result;
		}

		/// <summary>
		///     Clears the DataSet 
		/// </summary>
		public Boolean ClearDataSet()
		{
			Boolean result = false;
			// Clear empties the rows of every table but keeps the tables and their columns, so a
			// later AddNew skips the schema query.
			this.dataSet.Clear();
			// Gives true only when table 0 exists and is empty, and false if no table was ever
			// created.
			if (this.dataSet.Tables.Count > 0 && this.dataSet.Tables[0] != null 
				&& this.dataSet.Tables[0].Rows.Count == 0) result = true;
			return result;
		}

		/// <summary>
		///     Returns the connection's internal Dataset which can then be used
		///     as a DataSource for any controls
		/// </summary>
		public DataSet GetDataSet
		{
			// Returns the live DataSet rather than a copy, so a bound control's edits change the
			// rows that Save writes.
			get
			{
				return dataSet;
			}
		}

		/// <summary>
		///     Creates the insert command.
		/// </summary>
		/// <param name="param">The param.</param>
		/// <returns></returns>
		protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
		{
			// The parameters come from the dictionary passed in, which Save sets to this.param.
			IDbCommand cmd = CreateParameters(param);
			cmd.CommandType = CommandType.Text;
			// The column list and the VALUES placeholders are matched by position, so a column
			// added to one must be added to the other at the same place.
			cmd.CommandText = "INSERT INTO EMP_BNK" + 
			"(TRANSACTIONID, EMP_NO, BANK_ID, BANK_BRANCH, BANK_AC_NO, PAYERCODE, BANK_CODE, AMOUNT, PERCENT_, CURR_CODE, HOMEHOST, BEN_BANK_AC_NAME, B_BANK_SWIFTCODE, RECEIVER_BANK_NAME, B_BANK_ADDR1, B_BANK_ADDR2, B_BANK_ADDR3, B_COUNTRY, B_CURR_CODE, B_PARTY_IDENTIFIER, ROUTE_MTD, INTER_BANK_SWIFTCODE, INTER_BANK_NAME, INTER_BANK_ADDR1, INTER_BANK_ADDR2, INTER_BANK_ADDR3, INTER_BANK_CTRY, INTER_BANK_PARTY_ID, DESCR4, IBAN_BIC, INTER_BANK_ROUTE_MTD, ROUTE_NO, REFERENCE_NO, PARTICULAR, IS_DELETE, IS_DEFAULT) VALUES (" + 
			GetParamSyntax() + "TRANSACTIONID, " + 
			GetParamSyntax() + "EMP_NO, " + 
			GetParamSyntax() + "BANK_ID, " + 
			GetParamSyntax() + "BANK_BRANCH, " + 
			GetParamSyntax() + "BANK_AC_NO, " + 
			GetParamSyntax() + "PAYERCODE, " + 
			GetParamSyntax() + "BANK_CODE, " + 
			GetParamSyntax() + "AMOUNT, " + 
			GetParamSyntax() + "PERCENT_, " + 
			GetParamSyntax() + "CURR_CODE, " + 
			GetParamSyntax() + "HOMEHOST, " + 
			GetParamSyntax() + "BEN_BANK_AC_NAME, " + 
			GetParamSyntax() + "B_BANK_SWIFTCODE, " + 
			GetParamSyntax() + "RECEIVER_BANK_NAME, " + 
			GetParamSyntax() + "B_BANK_ADDR1, " + 
			GetParamSyntax() + "B_BANK_ADDR2, " + 
			GetParamSyntax() + "B_BANK_ADDR3, " + 
			GetParamSyntax() + "B_COUNTRY, " + 
			GetParamSyntax() + "B_CURR_CODE, " + 
			GetParamSyntax() + "B_PARTY_IDENTIFIER, " + 
			GetParamSyntax() + "ROUTE_MTD, " + 
			GetParamSyntax() + "INTER_BANK_SWIFTCODE, " + 
			GetParamSyntax() + "INTER_BANK_NAME, " + 
			GetParamSyntax() + "INTER_BANK_ADDR1, " + 
			GetParamSyntax() + "INTER_BANK_ADDR2, " + 
			GetParamSyntax() + "INTER_BANK_ADDR3, " + 
			GetParamSyntax() + "INTER_BANK_CTRY, " + 
			GetParamSyntax() + "INTER_BANK_PARTY_ID, " + 
			GetParamSyntax() + "DESCR4, " + 
			GetParamSyntax() + "IBAN_BIC, " + 
			GetParamSyntax() + "INTER_BANK_ROUTE_MTD, " + 
			GetParamSyntax() + "ROUTE_NO, " + 
			GetParamSyntax() + "REFERENCE_NO, " + 
			GetParamSyntax() + "PARTICULAR, " + 
			GetParamSyntax() + "IS_DELETE, " + 
			GetParamSyntax() + "IS_DEFAULT);";
			return cmd;
		}

		/// <summary>
		///     Creates the update command.
		/// </summary>
		/// <param name="param">The param.</param>
		/// <returns></returns>
		protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
		{
			// The parameters are built from the same dictionary as the insert, so the SET and
			// WHERE placeholders need no extra entries.
			IDbCommand cmd = CreateParameters(param);
			cmd.CommandType = CommandType.Text;
			// TRANSACTIONID appears in both SET and WHERE through one placeholder, so the key
			// column is written back with the same value it is matched by.
			cmd.CommandText = "UPDATE EMP_BNK SET TRANSACTIONID=" + GetParamSyntax() + "TRANSACTIONID" + ", EMP_NO=" + GetParamSyntax() + "EMP_NO" + ", BANK_ID=" + GetParamSyntax() + "BANK_ID" + ", BANK_BRANCH=" + GetParamSyntax() + "BANK_BRANCH" + ", BANK_AC_NO=" + GetParamSyntax() + "BANK_AC_NO" + ", PAYERCODE=" + GetParamSyntax() + "PAYERCODE" + ", BANK_CODE=" + GetParamSyntax() + "BANK_CODE" + ", AMOUNT=" + GetParamSyntax() + "AMOUNT" + ", PERCENT_=" + GetParamSyntax() + "PERCENT_" + ", CURR_CODE=" + GetParamSyntax() + "CURR_CODE" + ", HOMEHOST=" + GetParamSyntax() + "HOMEHOST" + ", BEN_BANK_AC_NAME=" + GetParamSyntax() + "BEN_BANK_AC_NAME" + ", B_BANK_SWIFTCODE=" + GetParamSyntax() + "B_BANK_SWIFTCODE" + ", RECEIVER_BANK_NAME=" + GetParamSyntax() + "RECEIVER_BANK_NAME" + ", B_BANK_ADDR1=" + GetParamSyntax() + "B_BANK_ADDR1" + ", B_BANK_ADDR2=" + GetParamSyntax() + "B_BANK_ADDR2" + ", B_BANK_ADDR3=" + GetParamSyntax() + "B_BANK_ADDR3" + ", B_COUNTRY=" + GetParamSyntax() + "B_COUNTRY" + ", B_CURR_CODE=" + GetParamSyntax() + "B_CURR_CODE" + ", B_PARTY_IDENTIFIER=" + GetParamSyntax() + "B_PARTY_IDENTIFIER" + ", ROUTE_MTD=" + GetParamSyntax() + "ROUTE_MTD" + ", INTER_BANK_SWIFTCODE=" + GetParamSyntax() + "INTER_BANK_SWIFTCODE" + ", INTER_BANK_NAME=" + GetParamSyntax() + "INTER_BANK_NAME" + ", INTER_BANK_ADDR1=" + GetParamSyntax() + "INTER_BANK_ADDR1" + ", INTER_BANK_ADDR2=" + GetParamSyntax() + "INTER_BANK_ADDR2" + ", INTER_BANK_ADDR3=" + GetParamSyntax() + "INTER_BANK_ADDR3" + ", INTER_BANK_CTRY=" + GetParamSyntax() + "INTER_BANK_CTRY" + ", INTER_BANK_PARTY_ID=" + GetParamSyntax() + "INTER_BANK_PARTY_ID" + ", DESCR4=" + GetParamSyntax() + "DESCR4" + ", IBAN_BIC=" + GetParamSyntax() + "IBAN_BIC" + ", INTER_BANK_ROUTE_MTD=" + GetParamSyntax() + "INTER_BANK_ROUTE_MTD" + ", ROUTE_NO=" + GetParamSyntax() + "ROUTE_NO" + ", REFERENCE_NO=" + GetParamSyntax() + "REFERENCE_NO" + ", PARTICULAR=" + GetParamSyntax() + "PARTICULAR" + ", IS_DELETE=" + GetParamSyntax() + "IS_DELETE" + ", IS_DEFAULT=" + GetParamSyntax() + "IS_DEFAULT" +
			" WHERE TRANSACTIONID=" + GetParamSyntax() + "TRANSACTIONID;";
			return cmd;
		}

		/// <summary>
		///     Creates the delete command.
		/// </summary>
		/// <param name="param">The param.</param>
		/// <returns></returns>
		protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
		{
			// CreateParameters receives the full dictionary even though the text names only one
			// placeholder.
			IDbCommand cmd = CreateParameters(param);
			cmd.CommandType = CommandType.Text;
			// Matches on TRANSACTIONID alone, so the value in param at save time decides which
			// database row is removed.
			cmd.CommandText = "DELETE FROM EMP_BNK WHERE TRANSACTIONID=" + GetParamSyntax() + "TRANSACTIONID;";
			return cmd;
		}

		#region Column values
		
		/// <summary>
		/// Read-only: no setter writes this column to the row or to param.
		/// </summary>
		public virtual Int32 TRANSACTIONID 
		{
			get
			{
				try
				{
					// The unboxing cast needs the stored value to be an Int32 exactly; a DBNull or
					// another numeric type throws and falls through to the catch.
					return (Int32) this.currentRow["TRANSACTIONID"];
				}
				catch 
				{
					// Returned with no current row, with a null or mismatched value, or on any
					// other failure, so 0 can't be told apart from a real 0.
					return (int)0;
				}
			}
		}

		/// <summary>
		/// The pattern here is shared by every text column below: the getter turns any failure into
		/// an empty string, and the setter writes both the row and param.
		/// </summary>
		public virtual String EMP_NO 
		{
			get
			{
				try
				{
					// A DBNull in the column fails this cast, so a null database value reads as an
					// empty string.
					return (String) this.currentRow["EMP_NO"];
				}
				catch 
				{
					return (string)"";
				}
			}
			// With no current row, the first statement throws, and param is not updated either.
			set
			{
				// Writing a loaded row changes its state to Modified, which makes Save build the
				// update command.
				this.currentRow["EMP_NO"] = value;
				// Without this second write, Save would bind the old param value, because the
				// commands read param and not the row.
				this.param[GetParamSyntax() + "EMP_NO"] = value;
			}
		}

		public virtual String BANK_ID 
		{
			get
			{
				try
				{
					return (String) this.currentRow["BANK_ID"];
				}
				catch 
				{
					return (string)"";
				}
			}
			set
			{
				this.currentRow["BANK_ID"] = value;
				this.param[GetParamSyntax() + "BANK_ID"] = value;
			}
		}

		public virtual String BANK_BRANCH 
		{
			get
			{
				try
				{
					return (String) this.currentRow["BANK_BRANCH"];
				}
				catch 
				{
					return (string)"";
				}
			}
			set
			{
				this.currentRow["BANK_BRANCH"] = value;
				this.param[GetParamSyntax() + "BANK_BRANCH"] = value;
			}
		}

		public virtual String BANK_AC_NO 
		{
			get
			{
				try
				{
					return (String) this.currentRow["BANK_AC_NO"];
				}
				catch 
				{
					return (string)"";
				}
			}
			set
			{
				this.currentRow["BANK_AC_NO"] = value;
				this.param[GetParamSyntax() + "BANK_AC_NO"] = value;
			}
		}

		public virtual String PAYERCODE 
		{
			get
			{
				try
				{
					return (String) this.currentRow["PAYERCODE"];
				}
				catch 
				{
					return (string)"";
				}
			}
			set
			{
				this.currentRow["PAYERCODE"] = value;
				this.param[GetParamSyntax() + "PAYERCODE"] = value;
			}
		}

		public virtual String BANK_CODE 
		{
			get
			{
				try
				{
					return (String) this.currentRow["BANK_CODE"];
				}
				catch 
				{
					return (string)"";
				}
			}
			set
			{
				this.currentRow["BANK_CODE"] = value;
				this.param[GetParamSyntax() + "BANK_CODE"] = value;
			}
		}

		/// <summary>
		/// Getter and setter are Double, so the column's stored type must be double for reads to
		/// succeed.
		/// </summary>
		public virtual Double AMOUNT 
		{
			get
			{
				try
				{
					// Unboxing needs an exact type match; for example, if the provider fills this
					// column as decimal, the value 1500.00 fails the cast and reads as 0.
					return (Double) this.currentRow["AMOUNT"];
				}
				catch 
				{
					// Any failed read gives 0, the same default InitializeParam puts in param for
					// this column.
					return (double)0;
				}
			}
			set
			{
				this.currentRow["AMOUNT"] = value;
				this.param[GetParamSyntax() + "AMOUNT"] = value;
			}
		}

		/// <summary>
		/// Used with AMOUNT in the EMP_NO load's sort order; it reads and writes in the same way as
		/// AMOUNT.
		/// </summary>
		public virtual Double PERCENT_ 
		{
			get
			{
				try
				{
					return (Double) this.currentRow["PERCENT_"];
				}
				catch 
				{
					return (double)0;
				}
			}
			set
			{
				this.currentRow["PERCENT_"] = value;
				this.param[GetParamSyntax() + "PERCENT_"] = value;
			}
		}

		public virtual String CURR_CODE 
		{
			get
			{
				try
				{
					return (String) this.currentRow["CURR_CODE"];
				}
				catch 
				{
					return (string)"";
				}
			}
			set
			{
				this.currentRow["CURR_CODE"] = value;
				this.param[GetParamSyntax() + "CURR_CODE"] = value;
			}
		}

		public virtual String HOMEHOST 
		{
			get
			{
				try
				{
					return (String) this.currentRow["HOMEHOST"];
				}
				catch 
				{
					return (string)"";
				}
			}
			set
			{
				this.currentRow["HOMEHOST"] = value;
				this.param[GetParamSyntax() + "HOMEHOST"] = value;
			}
		}

		public virtual String BEN_BANK_AC_NAME
		{
			get
			{
				try
				{
					return (String)this.currentRow["BEN_BANK_AC_NAME"];
				}
				catch
				{
					return (string)"";
				}
			}
			set
			{
				this.currentRow["BEN_BANK_AC_NAME"] = value;
				this.param[GetParamSyntax() + "BEN_BANK_AC_NAME"] = value;
			}
		}

		public virtual String B_BANK_SWIFTCODE 
		{
			get
			{
				try
				{
					return (String) this.currentRow["B_BANK_SWIFTCODE"];
				}
				catch 
				{
					return (string)"";
				}
			}
			set
			{
				this.currentRow["B_BANK_SWIFTCODE"] = value;
				this.param[GetParamSyntax() + "B_BANK_SWIFTCODE"] = value;
			}
		}

		public virtual String RECEIVER_BANK_NAME 
		{
			get
			{
				try
				{
					return (String) this.currentRow["RECEIVER_BANK_NAME"];
				}
				catch 
				{
					return (string)"";
				}
			}
			set
			{
				this.currentRow["RECEIVER_BANK_NAME"] = value;
				this.param[GetParamSyntax() + "RECEIVER_BANK_NAME"] = value;
			}
		}

		public virtual String B_BANK_ADDR1 
		{
			get
			{
				try
				{
					return (String) this.currentRow["B_BANK_ADDR1"];
				}
				catch 
				{
					return (string)"";
				}
			}
			set
			{
				this.currentRow["B_BANK_ADDR1"] = value;
				this.param[GetParamSyntax() + "B_BANK_ADDR1"] = value;
			}
		}

		public virtual String B_BANK_ADDR2 
		{
			get
			{
				try
				{
					return (String) this.currentRow["B_BANK_ADDR2"];
				}
				catch 
				{
					return (string)"";
				}
			}
			set
			{
				this.currentRow["B_BANK_ADDR2"] = value;
				this.param[GetParamSyntax() + "B_BANK_ADDR2"] = value;
			}
		}

		public virtual String B_BANK_ADDR3 
		{
			get
			{
				try
				{
					return (String) this.currentRow["B_BANK_ADDR3"];
				}
				catch 
				{
					return (string)"";
				}
			}
			set
			{
				this.currentRow["B_BANK_ADDR3"] = value;
				this.param[GetParamSyntax() + "B_BANK_ADDR3"] = value;
			}
		}

		public virtual String B_COUNTRY 
		{
			get
			{
				try
				{
					return (String) this.currentRow["B_COUNTRY"];
				}
				catch 
				{
					return (string)"";
				}
			}
			set
			{
				this.currentRow["B_COUNTRY"] = value;
				this.param[GetParamSyntax() + "B_COUNTRY"] = value;
			}
		}

		public virtual String B_CURR_CODE 
		{
			get
			{
				try
				{
					return (String) this.currentRow["B_CURR_CODE"];
				}
				catch 
				{
					return (string)"";
				}
			}
			set
			{
				this.currentRow["B_CURR_CODE"] = value;
				this.param[GetParamSyntax() + "B_CURR_CODE"] = value;
			}
		}

		public virtual String B_PARTY_IDENTIFIER 
		{
			get
			{
				try
				{
					return (String) this.currentRow["B_PARTY_IDENTIFIER"];
				}
				catch 
				{
					return (string)"";
				}
			}
			set
			{
				this.currentRow["B_PARTY_IDENTIFIER"] = value;
				this.param[GetParamSyntax() + "B_PARTY_IDENTIFIER"] = value;
			}
		}

		public virtual String ROUTE_MTD 
		{
			get
			{
				try
				{
					return (String) this.currentRow["ROUTE_MTD"];
				}
				catch 
				{
					return (string)"";
				}
			}
			set
			{
				this.currentRow["ROUTE_MTD"] = value;
				this.param[GetParamSyntax() + "ROUTE_MTD"] = value;
			}
		}

		public virtual String INTER_BANK_SWIFTCODE 
		{
			get
			{
				try
				{
					return (String) this.currentRow["INTER_BANK_SWIFTCODE"];
				}
				catch 
				{
					return (string)"";
				}
			}
			set
			{
				this.currentRow["INTER_BANK_SWIFTCODE"] = value;
				this.param[GetParamSyntax() + "INTER_BANK_SWIFTCODE"] = value;
			}
		}

		public virtual String INTER_BANK_NAME 
		{
			get
			{
				try
				{
					return (String) this.currentRow["INTER_BANK_NAME"];
				}
				catch 
				{
					return (string)"";
				}
			}
			set
			{
				this.currentRow["INTER_BANK_NAME"] = value;
				this.param[GetParamSyntax() + "INTER_BANK_NAME"] = value;
			}
		}

		public virtual String INTER_BANK_ADDR1 
		{
			get
			{
				try
				{
					return (String) this.currentRow["INTER_BANK_ADDR1"];
				}
				catch 
				{
					return (string)"";
				}
			}
			set
			{
				this.currentRow["INTER_BANK_ADDR1"] = value;
				this.param[GetParamSyntax() + "INTER_BANK_ADDR1"] = value;
			}
		}

		public virtual String INTER_BANK_ADDR2 
		{
			get
			{
				try
				{
					return (String) this.currentRow["INTER_BANK_ADDR2"];
				}
				catch 
				{
					return (string)"";
				}
			}
			set
			{
				this.currentRow["INTER_BANK_ADDR2"] = value;
				this.param[GetParamSyntax() + "INTER_BANK_ADDR2"] = value;
			}
		}

		public virtual String INTER_BANK_ADDR3 
		{
			get
			{
				try
				{
					return (String) this.currentRow["INTER_BANK_ADDR3"];
				}
				catch 
				{
					return (string)"";
				}
			}
			set
			{
				this.currentRow["INTER_BANK_ADDR3"] = value;
				this.param[GetParamSyntax() + "INTER_BANK_ADDR3"] = value;
			}
		}

		public virtual String INTER_BANK_CTRY 
		{
			get
			{
				try
				{
					return (String) this.currentRow["INTER_BANK_CTRY"];
				}
				catch 
				{
					return (string)"";
				}
			}
			set
			{
				this.currentRow["INTER_BANK_CTRY"] = value;
				this.param[GetParamSyntax() + "INTER_BANK_CTRY"] = value;
			}
		}

		public virtual String INTER_BANK_PARTY_ID 
		{
			get
			{
				try
				{
					return (String) this.currentRow["INTER_BANK_PARTY_ID"];
				}
				catch 
				{
					return (string)"";
				}
			}
			set
			{
				this.currentRow["INTER_BANK_PARTY_ID"] = value;
				this.param[GetParamSyntax() + "INTER_BANK_PARTY_ID"] = value;
			}
		}

		public virtual String DESCR4 
		{
			get
			{
				try
				{
					return (String) this.currentRow["DESCR4"];
				}
				catch 
				{
					return (string)"";
				}
			}
			set
			{
				this.currentRow["DESCR4"] = value;
				this.param[GetParamSyntax() + "DESCR4"] = value;
			}
		}

		public virtual String IBAN_BIC 
		{
			get
			{
				try
				{
					return (String) this.currentRow["IBAN_BIC"];
				}
				catch 
				{
					return (string)"";
				}
			}
			set
			{
				this.currentRow["IBAN_BIC"] = value;
				this.param[GetParamSyntax() + "IBAN_BIC"] = value;
			}
		}

		public virtual String INTER_BANK_ROUTE_MTD 
		{
			get
			{
				try
				{
					return (String) this.currentRow["INTER_BANK_ROUTE_MTD"];
				}
				catch 
				{
					return (string)"";
				}
			}
			set
			{
				this.currentRow["INTER_BANK_ROUTE_MTD"] = value;
				this.param[GetParamSyntax() + "INTER_BANK_ROUTE_MTD"] = value;
			}
		}

		public virtual String ROUTE_NO 
		{
			get
			{
				try
				{
					return (String) this.currentRow["ROUTE_NO"];
				}
				catch 
				{
					return (string)"";
				}
			}
			set
			{
				this.currentRow["ROUTE_NO"] = value;
				this.param[GetParamSyntax() + "ROUTE_NO"] = value;
			}
		}

		public virtual String REFERENCE_NO 
		{
			get
			{
				try
				{
					return (String) this.currentRow["REFERENCE_NO"];
				}
				catch 
				{
					return (string)"";
				}
			}
			set
			{
				this.currentRow["REFERENCE_NO"] = value;
				this.param[GetParamSyntax() + "REFERENCE_NO"] = value;
			}
		}

		public virtual String PARTICULAR 
		{
			get
			{
				try
				{
					return (String) this.currentRow["PARTICULAR"];
				}
				catch 
				{
					return (string)"";
				}
			}
			set
			{
				this.currentRow["PARTICULAR"] = value;
				this.param[GetParamSyntax() + "PARTICULAR"] = value;
			}
		}

		/// <summary>
		/// Boolean in both directions, unlike the string flags that follow.
		/// </summary>
		public virtual Boolean IS_DELETE 
		{
			get
			{
				try
				{
					// A DBNull or a non-Boolean stored value fails this cast and reads as false.
					return (Boolean) this.currentRow["IS_DELETE"];
				}
				catch 
				{
					return false;
				}
			}
			set
			{
				this.currentRow["IS_DELETE"] = value;
				this.param[GetParamSyntax() + "IS_DELETE"] = value;
			}
		}
        /// <summary>
        /// Stored and returned as text, so callers compare its string value rather than a Boolean.
        /// </summary>
        public virtual String IS_DEFAULT
        {
            get
            {
                try
                {
                    // A DBNull here reads as an empty string, the same value InitializeParam gives
                    // this column's param entry.
                    return (String)this.currentRow["IS_DEFAULT"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                this.currentRow["IS_DEFAULT"] = value;
                this.param[GetParamSyntax() + "IS_DEFAULT"] = value;
            }
        }

        /// <summary>
        /// Follows the same row-and-param pattern as IS_DEFAULT.
        /// </summary>
        public virtual String MULTI_CURR_FLAG
        {
            get
            {
                try
                {
                    return (String)this.currentRow["MULTI_CURR_FLAG"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                // The row is written first, so with no current row the setter throws before param
                // changes.
                this.currentRow["MULTI_CURR_FLAG"] = value;
                this.param[GetParamSyntax() + "MULTI_CURR_FLAG"] = value;
            }
        }
		#endregion

		#region Column Names

		/// <summary>
		/// String constants equal to the column names, for indexing DataRows and DataColumns
		/// without repeating literal names.
		/// </summary>
		public class ColumnNames
		{
			public const string TRANSACTIONID = "TRANSACTIONID";
			public const string EMP_NO = "EMP_NO";
			public const string BANK_ID = "BANK_ID";
			public const string BANK_BRANCH = "BANK_BRANCH";
			public const string BANK_AC_NO = "BANK_AC_NO";
			public const string PAYERCODE = "PAYERCODE";
			public const string BANK_CODE = "BANK_CODE";
			public const string AMOUNT = "AMOUNT";
			public const string PERCENT_ = "PERCENT_";
			public const string CURR_CODE = "CURR_CODE";
			public const string HOMEHOST = "HOMEHOST";
			public const string BEN_BANK_AC_NAME = "BEN_BANK_AC_NAME";
			public const string B_BANK_SWIFTCODE = "B_BANK_SWIFTCODE";
			public const string RECEIVER_BANK_NAME = "RECEIVER_BANK_NAME";
			public const string B_BANK_ADDR1 = "B_BANK_ADDR1";
			public const string B_BANK_ADDR2 = "B_BANK_ADDR2";
			public const string B_BANK_ADDR3 = "B_BANK_ADDR3";
			public const string B_COUNTRY = "B_COUNTRY";
			public const string B_CURR_CODE = "B_CURR_CODE";
			public const string B_PARTY_IDENTIFIER = "B_PARTY_IDENTIFIER";
			public const string ROUTE_MTD = "ROUTE_MTD";
			public const string INTER_BANK_SWIFTCODE = "INTER_BANK_SWIFTCODE";
			public const string INTER_BANK_NAME = "INTER_BANK_NAME";
			public const string INTER_BANK_ADDR1 = "INTER_BANK_ADDR1";
			public const string INTER_BANK_ADDR2 = "INTER_BANK_ADDR2";
			public const string INTER_BANK_ADDR3 = "INTER_BANK_ADDR3";
			public const string INTER_BANK_CTRY = "INTER_BANK_CTRY";
			public const string INTER_BANK_PARTY_ID = "INTER_BANK_PARTY_ID";
			public const string DESCR4 = "DESCR4";
			public const string IBAN_BIC = "IBAN_BIC";
			public const string INTER_BANK_ROUTE_MTD = "INTER_BANK_ROUTE_MTD";
			public const string ROUTE_NO = "ROUTE_NO";
			public const string REFERENCE_NO = "REFERENCE_NO";
			public const string PARTICULAR = "PARTICULAR";
			public const string IS_DELETE = "IS_DELETE";
			public const string IS_DEFAULT = "IS_DEFAULT";
			public const string MULTI_CURR_FLAG = "MULTI_CURR_FLAG";
		}
		#endregion
	}
}
