/*
 * Keeps an in-memory copy of EMP_PAYITEM_MY rows and writes changes back to the database, on top
 * of the myDBConnect base. Rows are loaded into one DataSet, and a current-row cursor moves over
 * its default view. Typed properties read and write that current row. Every property setter writes
 * the value twice: into the current DataRow and into the shared param dictionary, keyed by the
 * GetParamSyntax() prefix plus the column name. Save builds its INSERT, UPDATE and DELETE commands
 * from that dictionary and then resets it with InitializeParam. A row must be current, through
 * AddNew, LoadAll, LoadByKey or Rewind, before any setter is used, and every command runs on
 * GetConnection() and GetTransaction().
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Connection;
using System.Collections.Generic;


namespace Lorrerex.PayrollCore.DataAccess
{
	/// <summary>
	/// All state lives in one instance: the DataSet, the cursor and the parameter dictionary.
	/// Nothing is cleared between loads, so repeated loads add to the rows already held, and an
	/// instance should not be shared across threads without outside locking.
	/// </summary>
	public class _MY_EMP_PAYITEM : myDBConnect
	{
		/// <summary>
		/// The condition 1 = 0 matches no row, so filling with this query creates the table's
		/// columns without any data; AddNew uses it to obtain the schema before adding a blank row.
		/// </summary>
		private string SelectSQL = "SELECT * FROM EMP_PAYITEM_MY WHERE 1 = 0"; 
		/// <summary>
		/// Set only by the constructors that take one, and null after the parameterless
		/// constructor; every command built here is given this value, so all reads and writes join
		/// the caller's transaction when one was passed.
		/// </summary>
		private IDbTransaction transaction;
		/// <summary>
		/// Replaced by AddNew, LoadAll and Save each time they run; LoadByKey uses a local adapter
		/// instead and leaves this field alone.
		/// </summary>
		private IDbDataAdapter dataAdapter;
		/// <summary>
		/// When set, it takes precedence over the base class's ActiveConnection in GetConnection.
		/// </summary>
		private IDbConnection connection;
		/// <summary>
		/// The row that every typed property reads and writes. It stays null until AddNew, a load
		/// that finds rows, or Rewind on a non-empty view gives it a value.
		/// </summary>
		private DataRow currentRow = null;
		/// <summary>
		/// Only Tables[0] is ever read. Each Fill adds rows to that table rather than replacing it,
		/// and it is the DataSet that Save passes to the adapter's Update.
		/// </summary>
		protected DataSet dataSet = new DataSet();
		/// <summary>
		/// Created by Rewind over Tables[0].DefaultView and advanced by MoveNext; it stays null
		/// when the view is empty or Rewind has not run.
		/// </summary>
		private IEnumerator enumerator = null;
		/// <summary>
		/// Holds one entry per column, keyed by the GetParamSyntax() prefix plus the column name.
		/// The values are the ones last written through the property setters or by InitializeParam,
		/// and all three write commands draw their parameters from this single dictionary.
		/// </summary>
		public Dictionary<String, Object> param = new Dictionary<String, Object>();
	
		/// <summary>
		/// Registers every key with a null value. Dictionary.Add throws ArgumentException on a
		/// repeated key, so each column may appear only once here. The values stay null until
		/// InitializeParam runs or a setter writes them, because this constructor does not call
		/// InitializeParam.
		/// </summary>
		public _MY_EMP_PAYITEM()
		{
			param.Add(GetParamSyntax() + "EMP_NO", null);
			param.Add(GetParamSyntax() + "OLD_IC", null);
			param.Add(GetParamSyntax() + "NEW_IC", null);
			param.Add(GetParamSyntax() + "SOCSO_CLASS", null);
			param.Add(GetParamSyntax() + "SOCSO_AC_NO", null);
			param.Add(GetParamSyntax() + "IS_MID_DEDUCT_SOCSO", null);
			param.Add(GetParamSyntax() + "IS_CHG_SOCSO", null);
			param.Add(GetParamSyntax() + "EPF_CLASS", null);
			param.Add(GetParamSyntax() + "EPF_AC_NO", null);
			param.Add(GetParamSyntax() + "IS_MID_DEDUCT_EPF", null);
			param.Add(GetParamSyntax() + "IS_CHG_EPF", null);
			param.Add(GetParamSyntax() + "EPF_INITIAL", null);
			param.Add(GetParamSyntax() + "EPF_NK_NO", null);
			param.Add(GetParamSyntax() + "EPF_VOLNTRY_DESC", null);
			param.Add(GetParamSyntax() + "EPF_VOLNTRY_EE_PREC", null);
			param.Add(GetParamSyntax() + "EPF_VOLNTRY_ER_PREC", null);
			param.Add(GetParamSyntax() + "INCOME_TAX_AC_NO", null);
			param.Add(GetParamSyntax() + "INCOME_TAX_BRCH", null);
			param.Add(GetParamSyntax() + "DEPENDENT_CHILD", null);
			param.Add(GetParamSyntax() + "EA_DEPENDENT_CHILD", null);
			param.Add(GetParamSyntax() + "IS_FOREIGN_TAX", null);
			param.Add(GetParamSyntax() + "WIFE_WORK_STATUS", null);
			param.Add(GetParamSyntax() + "SPOUSE_INCOME_TAX_AC_NO", null);
			param.Add(GetParamSyntax() + "SPOUSE_INCOME_TAX_BRCH", null);
			param.Add(GetParamSyntax() + "IS_EPF_OLD", null);
			param.Add(GetParamSyntax() + "IS_SOCSO_OLD", null);
			param.Add(GetParamSyntax() + "IS_EA_OLD", null);
			param.Add(GetParamSyntax() + "IS_CP22A_OLD", null);
			param.Add(GetParamSyntax() + "IS_ASB_OLD", null);
			param.Add(GetParamSyntax() + "IS_BNK_OLD", null);
			param.Add(GetParamSyntax() + "IS_HRD", null);
			param.Add(GetParamSyntax() + "ASB_AC_NO", null);
			param.Add(GetParamSyntax() + "TABUNG_HAJI_AC_NO", null);
			param.Add(GetParamSyntax() + "ZAKAT_AC_NO", null);
			param.Add(GetParamSyntax() + "PTPTN_AC_NO", null);
			param.Add(GetParamSyntax() + "FOMEMA_AC_NO", null);
			param.Add(GetParamSyntax() + "IMMIGRATION_FILE_NO", null);
			param.Add(GetParamSyntax() + "IMMIGRATION_NATIONAL_CODE", null);
			param.Add(GetParamSyntax() + "IMMIGRATION_ARRIVAL_DATE", null);
			param.Add(GetParamSyntax() + "TEL_NO", null);
			param.Add(GetParamSyntax() + "COMPANY_CODE", null);
			param.Add(GetParamSyntax() + "PROG_CODE1", null);
			param.Add(GetParamSyntax() + "PROG_CODE2", null);
			param.Add(GetParamSyntax() + "COSTCTR_CODE2", null);
			param.Add(GetParamSyntax() + "EPFCHECK", null);
			param.Add(GetParamSyntax() + "ER_EPF_ACC", null);
			param.Add(GetParamSyntax() + "UNION_WORKER", null);
			param.Add(GetParamSyntax() + "UNION_JOIN", null);
			param.Add(GetParamSyntax() + "UNION_LEFT", null);
			param.Add(GetParamSyntax() + "SOCSO_SSN", null);
			param.Add(GetParamSyntax() + "ER_SOCSO_AC_NO", null);
			param.Add(GetParamSyntax() + "SOCSO_RACE_CODE", null);
			param.Add(GetParamSyntax() + "IS_SOCSO_FIRST", null);
			param.Add(GetParamSyntax() + "PCB_TYPE", null);
			param.Add(GetParamSyntax() + "TAX_STATUS", null);
			param.Add(GetParamSyntax() + "NREP_ENDPERIOD", null);
			param.Add(GetParamSyntax() + "REF_ENDRERIOD", null);
			param.Add(GetParamSyntax() + "ER_INCO_NO", null);
			param.Add(GetParamSyntax() + "DISABLE_INDVIDUAL", null);
			param.Add(GetParamSyntax() + "DISABLE_SPOUSE", null);
			param.Add(GetParamSyntax() + "AGE_UNDER_1", null);
			param.Add(GetParamSyntax() + "AGE_UNDER_2", null);
			param.Add(GetParamSyntax() + "AGE_UNDER", null);
			param.Add(GetParamSyntax() + "AGE_OVER_1", null);
			param.Add(GetParamSyntax() + "AGE_OVER_2", null);
			param.Add(GetParamSyntax() + "AGE_OVER", null);
			param.Add(GetParamSyntax() + "AGE_STD_1", null);
			param.Add(GetParamSyntax() + "AGE_STD_2", null);
			param.Add(GetParamSyntax() + "AGE_STD", null);
			param.Add(GetParamSyntax() + "DISABLE_1", null);
			param.Add(GetParamSyntax() + "DISABLE_2", null);
			param.Add(GetParamSyntax() + "DISBLE_CHILD", null);
			param.Add(GetParamSyntax() + "DISABLE_STD_1", null);
			param.Add(GetParamSyntax() + "DISABLE_STD_2", null);
			param.Add(GetParamSyntax() + "DISABLE_STD", null);
			param.Add(GetParamSyntax() + "IS_PCB", null);
			param.Add(GetParamSyntax() + "EIS_CLASS", null);
			param.Add(GetParamSyntax() + "IS_MID_DEDUCT_EIS", null);
		}

		/// <summary>
		/// Joins an existing transaction while leaving the connection field null, so commands fall
		/// back to the base class's ActiveConnection.
		/// </summary>
		public _MY_EMP_PAYITEM(IDbTransaction transaction)
			:
			this()
		{
			this.transaction = transaction;
		}

		/// <summary>
		/// Supplies both the connection and the transaction, so the connection passed here replaces
		/// ActiveConnection for every command this instance builds.
		/// </summary>
		public _MY_EMP_PAYITEM(IDbConnection connection, IDbTransaction transaction)
			:
			this()
		{
			this.transaction = transaction;
			this.connection = connection;
		}

		/// <summary>
		/// Replaces every tracked value with a typed default: "" for text columns, 0 for numeric
		/// ones and 1 January 1900 for dates. Save calls it after a successful Update, so values
		/// written before one Save do not carry into the commands of the next. It assigns through
		/// the indexer, so a key never registered in the constructor would be added here rather
		/// than cause an error.
		/// </summary>
		public virtual void InitializeParam()
		{
			param[GetParamSyntax() + "EMP_NO"] = "";
			param[GetParamSyntax() + "OLD_IC"] = "";
			param[GetParamSyntax() + "NEW_IC"] = "";
			// SOCSO_CLASS and EIS_CLASS get the integer 0 here, matching the int type of their
			// properties.
			param[GetParamSyntax() + "SOCSO_CLASS"] = 0;
			param[GetParamSyntax() + "SOCSO_AC_NO"] = "";
			param[GetParamSyntax() + "IS_MID_DEDUCT_SOCSO"] = "";
			param[GetParamSyntax() + "IS_CHG_SOCSO"] = "";
			param[GetParamSyntax() + "EPF_CLASS"] = "";
			param[GetParamSyntax() + "EPF_AC_NO"] = "";
			param[GetParamSyntax() + "IS_MID_DEDUCT_EPF"] = "";
			param[GetParamSyntax() + "IS_CHG_EPF"] = "";
			param[GetParamSyntax() + "EPF_INITIAL"] = "";
			param[GetParamSyntax() + "EPF_NK_NO"] = "";
			param[GetParamSyntax() + "EPF_VOLNTRY_DESC"] = "";
			// The two voluntary rates default to the int 0 here, while their setters store a
			// Double, so the boxed type in param depends on whether a setter has run.
			param[GetParamSyntax() + "EPF_VOLNTRY_EE_PREC"] = 0;
			param[GetParamSyntax() + "EPF_VOLNTRY_ER_PREC"] = 0;
			param[GetParamSyntax() + "INCOME_TAX_AC_NO"] = "";
			param[GetParamSyntax() + "INCOME_TAX_BRCH"] = "";
			param[GetParamSyntax() + "DEPENDENT_CHILD"] = 0;
			param[GetParamSyntax() + "EA_DEPENDENT_CHILD"] = 0;
			param[GetParamSyntax() + "IS_FOREIGN_TAX"] = "";
			param[GetParamSyntax() + "WIFE_WORK_STATUS"] = "";
			param[GetParamSyntax() + "SPOUSE_INCOME_TAX_AC_NO"] = "";
			param[GetParamSyntax() + "SPOUSE_INCOME_TAX_BRCH"] = "";
			param[GetParamSyntax() + "IS_EPF_OLD"] = "";
			param[GetParamSyntax() + "IS_SOCSO_OLD"] = "";
			param[GetParamSyntax() + "IS_EA_OLD"] = "";
			param[GetParamSyntax() + "IS_CP22A_OLD"] = "";
			param[GetParamSyntax() + "IS_ASB_OLD"] = "";
			param[GetParamSyntax() + "IS_BNK_OLD"] = "";
			param[GetParamSyntax() + "IS_HRD"] = "";
			param[GetParamSyntax() + "ASB_AC_NO"] = "";
			param[GetParamSyntax() + "TABUNG_HAJI_AC_NO"] = "";
			param[GetParamSyntax() + "ZAKAT_AC_NO"] = "";
			param[GetParamSyntax() + "PTPTN_AC_NO"] = "";
			param[GetParamSyntax() + "FOMEMA_AC_NO"] = "";
			param[GetParamSyntax() + "IMMIGRATION_FILE_NO"] = "";
			param[GetParamSyntax() + "IMMIGRATION_NATIONAL_CODE"] = "";
			// Both the day and the month are 01, so "01/01/1900" parses to 1 January 1900 whether
			// the current culture puts the day or the month first.
			param[GetParamSyntax() + "IMMIGRATION_ARRIVAL_DATE"] = DateTime.Parse("01/01/1900");
			param[GetParamSyntax() + "TEL_NO"] = "";
			param[GetParamSyntax() + "COMPANY_CODE"] = "";
			param[GetParamSyntax() + "PROG_CODE1"] = "";
			param[GetParamSyntax() + "PROG_CODE2"] = "";
			param[GetParamSyntax() + "COSTCTR_CODE2"] = "";
			param[GetParamSyntax() + "EPFCHECK"] = "";
			param[GetParamSyntax() + "ER_EPF_ACC"] = "";
			param[GetParamSyntax() + "UNION_WORKER"] = "";
			param[GetParamSyntax() + "UNION_JOIN"] = DateTime.Parse("01/01/1900");
			param[GetParamSyntax() + "UNION_LEFT"] = DateTime.Parse("01/01/1900");

			param[GetParamSyntax() + "SOCSO_SSN"] = "";
			param[GetParamSyntax() + "ER_SOCSO_AC_NO"] = "";
			param[GetParamSyntax() + "SOCSO_RACE_CODE"] = "";
			param[GetParamSyntax() + "IS_SOCSO_FIRST"] = "";
			param[GetParamSyntax() + "PCB_TYPE"] = "";

			param[GetParamSyntax() + "TAX_STATUS"] = "";
			param[GetParamSyntax() + "NREP_ENDPERIOD"] = "";
			param[GetParamSyntax() + "REF_ENDRERIOD"] = "";
			param[GetParamSyntax() + "ER_INCO_NO"] = "";

			param[GetParamSyntax() + "DISABLE_INDVIDUAL"] = "";
			param[GetParamSyntax() + "DISABLE_SPOUSE"] = "";

			// These ten numeric keys default to 0 and, like all the others, are only overwritten
			// by their property setters.
			param[GetParamSyntax() + "AGE_UNDER_1"] = 0;
			param[GetParamSyntax() + "AGE_UNDER_2"] = 0;
			param[GetParamSyntax() + "AGE_OVER_1"] = 0;
			param[GetParamSyntax() + "AGE_OVER_2"] = 0;
			param[GetParamSyntax() + "AGE_STD_1"] = 0;
			param[GetParamSyntax() + "AGE_STD_2"] = 0;
			param[GetParamSyntax() + "DISABLE_1"] = 0;
			param[GetParamSyntax() + "DISABLE_2"] = 0;
			param[GetParamSyntax() + "DISABLE_STD_1"] = 0;
			param[GetParamSyntax() + "DISABLE_STD_2"] = 0;
			param[GetParamSyntax() + "IS_PCB"] = "";
			param[GetParamSyntax() + "EIS_CLASS"] = 0;
			param[GetParamSyntax() + "IS_MID_DEDUCT_EIS"] = "";
		}
		
		// Add new row
		public virtual void AddNew()
		{
			// The schema query runs only while the DataSet has no table. After LoadAll or
			// LoadByKey, the new row goes into the same table as the loaded rows.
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

			// NewRow only creates a row with the table's columns; Rows.Add attaches it and marks
			// it Added. The enumerator is not rebuilt, so MoveNext does not take this row into
			// account.
			currentRow = dataSet.Tables[0].NewRow();
			dataSet.Tables[0].Rows.Add(currentRow);
		}

		// Retrieve all rows
		public virtual bool LoadAll()
		{
			bool result = false;

			// The adapter comes from the base class with this query and its connect string. The
			// next two lines then point the command at the shared connection and transaction, so
			// the read sees uncommitted work of that transaction.
			dataAdapter = GetAdapter("SELECT * FROM EMP_PAYITEM_MY;", GetConnectString);
			dataAdapter.SelectCommand.Transaction = GetTransaction();			
			dataAdapter.SelectCommand.Connection = GetConnection();
			dataAdapter.Fill(dataSet);

			// Fill creates the table from the result's columns even when no row comes back, so
			// Tables[0] exists here and the check only decides the return value.
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				result = true;
			}

			// Rewind discards the row assigned above and starts a fresh enumerator on the default
			// view's first row. The usual walk is therefore: call LoadAll, read the current row,
			// then repeat while MoveNext() returns true.
			Rewind();

			return result;
		}

		// Retrieve row by PrimaryKey
		public virtual bool LoadByKey(String EMP_NO)
		{
			bool result = false;

			Dictionary<String, Object> _key = new Dictionary<String, Object>();
			_key.Add(GetParamSyntax() + "EMP_NO", EMP_NO);

			IDbCommand cmd = CreateParameters(_key);
			cmd.Connection = GetConnection();
			cmd.Transaction = GetTransaction();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "SELECT * FROM EMP_PAYITEM_MY WHERE EMP_NO = " + GetParamSyntax() + "EMP_NO;";

			IDbDataAdapter adapter = GetAdapter();
			adapter.SelectCommand = cmd;
			// Counts the rows already held, 0 when no table exists yet, so that the first newly
			// appended row can be found by index after the fill.
			int before = dataSet.Tables.Count > 0 ? dataSet.Tables[0].Rows.Count : 0;
			adapter.Fill(dataSet);

			// Example: 5 rows held and one match. The count becomes 6, currentRow becomes Rows[5]
			// and the method returns true. With no match the count stays 5, it returns false and
			// currentRow keeps its earlier value.
			if (dataSet.Tables[0].Rows.Count > before)
			{
				currentRow = dataSet.Tables[0].Rows[before];
				result = true;
			}
			// Empties only the local key dictionary; param and the command built from it are not
			// affected.
			_key.Clear();

			return result;
		}

		// Save all changes: record insertion, modification and deletion.
		public virtual void Save()
		{
			bool Added = false;
			bool Modified = false;
			bool Deleted = false;

			try
			{
				// Scans the row states first, so that a command is built only for a kind of change
				// that is actually pending. DbDataAdapter.Update needs a command for each state it
				// meets, and unused commands would only be built for nothing.
				if (dataSet.Tables[0].Rows.Count > 0)
				{
					// Rows in the Unchanged or Detached state match no case and leave all three
					// flags false.
					foreach (DataRow row in dataSet.Tables[0].Rows)
					{
						switch (row.RowState)
						{
							case DataRowState.Added:
								Added = true;
								break;
							case DataRowState.Modified:
								Modified = true;
								break;
							case DataRowState.Deleted:
								Deleted = true;
								break;
						}
					}
				}
			
				// A new adapter is taken on every Save, so commands built by an earlier Save are
				// never reused, and states with no pending rows leave their command null.
				dataAdapter = GetAdapter();

				if (Added)
				{
					// The INSERT, UPDATE and DELETE commands each get their own parameter set from
					// CreateParameters, each on the same connection and transaction, so the whole
					// save can be committed or rolled back together by the owner of the
					// transaction.
					dataAdapter.InsertCommand = CreateInsertCommand(param);
					dataAdapter.InsertCommand.Connection = GetConnection();
					dataAdapter.InsertCommand.Transaction = GetTransaction();
				}
				if (Modified)
				{
					dataAdapter.UpdateCommand = CreateUpdateCommand(param);
					dataAdapter.UpdateCommand.Connection = GetConnection();
					dataAdapter.UpdateCommand.Transaction = GetTransaction();
				}
				if (Deleted)
				{
					dataAdapter.DeleteCommand = CreateDeleteCommand(param);
					dataAdapter.DeleteCommand.Connection = GetConnection();
					dataAdapter.DeleteCommand.Transaction = GetTransaction();
				}
						
				// With the adapter's default settings, each row that is written successfully is
				// accepted. Added and Modified rows become Unchanged and Deleted rows leave the
				// table, so a second Save with no edits in between finds no pending rows.
				dataAdapter.Update(dataSet);
				// Runs only when Update completes without throwing; on failure param keeps its
				// values for inspection or a retry.
				InitializeParam();
			}
			catch (Exception e)
			{
				// Only the message text is carried into the new exception; the original exception
				// is not attached as its InnerException, so callers can only catch the general
				// Exception type.
				throw new Exception("Error found with details: \n\t" + e.Message);
			}
		}						

		/// <summary>
		/// Returns the connection passed to the two-argument constructor when there is one,
		/// otherwise the base class's ActiveConnection.
		/// </summary>
		public IDbConnection GetConnection()
		{
			if (connection != null)
				return connection;

			return ActiveConnection;
		}

		/// <summary>
		/// Returns null when the instance was built without a transaction, and commands then run
		/// without one.
		/// </summary>
		public IDbTransaction GetTransaction()
		{
			return transaction;
		}

		/// <summary>
		/// For a loaded row, DataRow.Delete marks it Deleted so the next Save sends the DELETE. For
		/// a row still in the Added state it removes the row from the table at once, so no command
		/// is ever sent for it. Either way currentRow keeps pointing at that row, and nothing
		/// happens when currentRow is null.
		/// </summary>
		public virtual void DeleteCurrentRow()
		{
			if (currentRow != null)
			{
				currentRow.Delete();
			}
		}

		/// <summary>
		/// Indexing Tables[0] requires that a table already exists, so this should be called after
		/// AddNew or a load. A null currentRow reports Detached, the same state as a row already
		/// removed from its table.
		/// </summary>
		public DataRowState RowState()
		{
			if ((dataSet.Tables[0] != null) && (currentRow != null))
			{
				return currentRow.RowState;
			}

			return DataRowState.Detached;
		}

		/// <summary>
		/// Counts the rows visible in the default view, whose default filter leaves out Deleted
		/// rows. Example: load 4 rows and delete one, and Rows.Count stays 4 while RowCount is 3.
		/// It returns 0 when no table exists.
		/// </summary>
		public int RowCount
		{
			get
			{
				int result = 0;

				if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
				{
					result = dataSet.Tables[0].DefaultView.Count;
				}

				return result;
			}
		}

		/// <summary>
		/// Resets the cursor and moves it to the first visible row of Tables[0], or leaves
		/// currentRow null when the view is empty. The table must already exist, because it is
		/// looked up by index before the null check.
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
					// The first MoveNext happens here, so after Rewind the current row is already
					// the first row, and the caller's first MoveNext moves on to the second.
					enumerator.MoveNext();
					DataRowView rowView = enumerator.Current as DataRowView;
					currentRow = rowView.Row;
				}
			}
		}

		/// <summary>
		/// Moves currentRow to the next visible row and returns true. At the end, or when Rewind
		/// has not produced an enumerator, it returns false and leaves currentRow where it was.
		/// Example with 3 rows: after Rewind, two calls return true and the third returns false,
		/// with the cursor still on row 3.
		/// </summary>
		public bool MoveNext()
		{
			bool result = false;

			if (enumerator != null)
			{
				if (enumerator.MoveNext())
				{
					DataRowView rowView = enumerator.Current as DataRowView;
					currentRow = rowView.Row;

					result = true;
				}
			}

			return result;
		}

		/// <summary>
		/// DataSet.Clear removes the rows of every table but keeps the columns, so a following
		/// AddNew reuses the schema instead of querying it again. It returns true only when
		/// Tables[0] exists and is now empty, and false when no table was ever loaded. currentRow
		/// and enumerator are not reset and still refer to rows that are gone.
		/// </summary>
		public bool ClearDataSet()
		{
			bool result = false;

			dataSet.Clear();
			if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
				if (dataSet.Tables[0].Rows.Count == 0)
					result = true;

			return result;
		}

		/// <summary>
		/// Hands out the instance's own DataSet, not a copy, so edits made through it change what
		/// the next Save writes.
		/// </summary>
		public DataSet GetDataSet
		{
			get { return this.dataSet; }
		}

		/// <summary>
		/// Builds the INSERT from the given dictionary. The column list and the VALUES list pair up
		/// by position, the nth column taking the nth parameter, so a new column must go into both
		/// lists at the same position. It must also be added in the constructor, InitializeParam, a
		/// property and ColumnNames.
		/// </summary>
		protected IDbCommand CreateInsertCommand(Dictionary<String, Object> param)
		{
			IDbCommand cmd = CreateParameters(param);

			cmd.CommandType = CommandType.Text;
			cmd.CommandText =
				"INSERT INTO EMP_PAYITEM_MY(" +
				"   EMP_NO, " +
				"   OLD_IC, " +
				"   NEW_IC, " +
				"   SOCSO_CLASS, " +
				"   SOCSO_AC_NO, " +
				"   IS_MID_DEDUCT_SOCSO, " +
				"   IS_CHG_SOCSO, " +
				"   EPF_CLASS, " +
				"   EPF_AC_NO, " +
				"   IS_MID_DEDUCT_EPF, " +
				"   IS_CHG_EPF, " +
				"   EPF_INITIAL, " +
				"   EPF_NK_NO, " +
				"   EPF_VOLNTRY_DESC, " +
				"   EPF_VOLNTRY_EE_PREC, " +
				"   EPF_VOLNTRY_ER_PREC, " +
				"   INCOME_TAX_AC_NO, " +
				"   INCOME_TAX_BRCH, " +
				"   DEPENDENT_CHILD, " +
				"   EA_DEPENDENT_CHILD, " +
				"   IS_FOREIGN_TAX, " +
				"   WIFE_WORK_STATUS, " +
				"   SPOUSE_INCOME_TAX_AC_NO, " +
				"   SPOUSE_INCOME_TAX_BRCH, " +
				"   IS_EPF_OLD, " +
				"   IS_SOCSO_OLD, " +
				"   IS_EA_OLD, " +
				"   IS_CP22A_OLD, " +
				"   IS_ASB_OLD, " +
				"   IS_BNK_OLD, " +
				"   IS_HRD, " +
				"   ASB_AC_NO, " +
				"   TABUNG_HAJI_AC_NO, " +
				"   ZAKAT_AC_NO, " +
				"   PTPTN_AC_NO, " +
				"   FOMEMA_AC_NO, " +
				"   IMMIGRATION_FILE_NO, " +
				"   IMMIGRATION_NATIONAL_CODE, " +
				"   IMMIGRATION_ARRIVAL_DATE, " +
				"   TEL_NO, " +
				"   COMPANY_CODE, " +
				"   PROG_CODE1, " +
				"   PROG_CODE2, " +
				"   EPFCHECK, " +
				"   ER_EPF_ACC, " +
				"   UNION_WORKER, " +
				"   UNION_JOIN, " +
				"   UNION_LEFT, " +
				"   SOCSO_SSN, " +
				"   ER_SOCSO_AC_NO, " +
				"   SOCSO_RACE_CODE, " +
				"   IS_SOCSO_FIRST, " +
				"   PCB_TYPE, " +
				"   TAX_STATUS, " +
				"   NREP_ENDPERIOD, " +
				"   REF_ENDRERIOD, " +
				"   ER_INCO_NO, " +
				"   DISABLE_INDVIDUAL, " +
				"   DISABLE_SPOUSE, " +
				"   AGE_UNDER_1, " +
				"   AGE_UNDER_2, " +
				"   AGE_OVER_1, " +
				"   AGE_OVER_2, " +
				"   AGE_STD_1, " +
				"   AGE_STD_2, " +
				"   DISABLE_1, " +
				"   DISABLE_2, " +
				"   DISABLE_STD_1, " +
				"   DISABLE_STD_2, " +
				"   IS_PCB, " +
				"   COSTCTR_CODE2," +
				"   EIS_CLASS," +
				"   IS_MID_DEDUCT_EIS ) " +
				"VALUES ( " +
				GetParamSyntax() + "EMP_NO, " +
				GetParamSyntax() + "OLD_IC, " +
				GetParamSyntax() + "NEW_IC, " +
				GetParamSyntax() + "SOCSO_CLASS, " +
				GetParamSyntax() + "SOCSO_AC_NO, " +
				GetParamSyntax() + "IS_MID_DEDUCT_SOCSO, " +
				GetParamSyntax() + "IS_CHG_SOCSO, " +
				GetParamSyntax() + "EPF_CLASS, " +
				GetParamSyntax() + "EPF_AC_NO, " +
				GetParamSyntax() + "IS_MID_DEDUCT_EPF, " +
				GetParamSyntax() + "IS_CHG_EPF, " +
				GetParamSyntax() + "EPF_INITIAL, " +
				GetParamSyntax() + "EPF_NK_NO, " +
				GetParamSyntax() + "EPF_VOLNTRY_DESC, " +
				GetParamSyntax() + "EPF_VOLNTRY_EE_PREC, " +
				GetParamSyntax() + "EPF_VOLNTRY_ER_PREC, " +
				GetParamSyntax() + "INCOME_TAX_AC_NO, " +
				GetParamSyntax() + "INCOME_TAX_BRCH, " +
				GetParamSyntax() + "DEPENDENT_CHILD, " +
				GetParamSyntax() + "EA_DEPENDENT_CHILD, " +
				GetParamSyntax() + "IS_FOREIGN_TAX, " +
				GetParamSyntax() + "WIFE_WORK_STATUS, " +
				GetParamSyntax() + "SPOUSE_INCOME_TAX_AC_NO, " +
				GetParamSyntax() + "SPOUSE_INCOME_TAX_BRCH, " +
				GetParamSyntax() + "IS_EPF_OLD, " +
				GetParamSyntax() + "IS_SOCSO_OLD, " +
				GetParamSyntax() + "IS_EA_OLD, " +
				GetParamSyntax() + "IS_CP22A_OLD, " +
				GetParamSyntax() + "IS_ASB_OLD, " +
				GetParamSyntax() + "IS_BNK_OLD, " +
				GetParamSyntax() + "IS_HRD, " +
				GetParamSyntax() + "ASB_AC_NO, " +
				GetParamSyntax() + "TABUNG_HAJI_AC_NO, " +
				GetParamSyntax() + "ZAKAT_AC_NO, " +
				GetParamSyntax() + "PTPTN_AC_NO, " +
				GetParamSyntax() + "FOMEMA_AC_NO, " +
				GetParamSyntax() + "IMMIGRATION_FILE_NO, " +
				GetParamSyntax() + "IMMIGRATION_NATIONAL_CODE, " +
				GetParamSyntax() + "IMMIGRATION_ARRIVAL_DATE, " +
				GetParamSyntax() + "TEL_NO, " +
				GetParamSyntax() + "COMPANY_CODE, " +
				GetParamSyntax() + "PROG_CODE1, " +
				GetParamSyntax() + "PROG_CODE2, " +
				GetParamSyntax() + "EPFCHECK, " +
				GetParamSyntax() + "ER_EPF_ACC, " +
				GetParamSyntax() + "UNION_WORKER, " +
				GetParamSyntax() + "UNION_JOIN, " +
				GetParamSyntax() + "UNION_LEFT, " +
				GetParamSyntax() + "SOCSO_SSN, " +
				GetParamSyntax() + "ER_SOCSO_AC_NO, " +
				GetParamSyntax() + "SOCSO_RACE_CODE, " +
				GetParamSyntax() + "IS_SOCSO_FIRST, " +
				GetParamSyntax() + "PCB_TYPE, " +
				GetParamSyntax() + "TAX_STATUS, " +
				GetParamSyntax() + "NREP_ENDPERIOD, " +
				GetParamSyntax() + "REF_ENDRERIOD, " +
				GetParamSyntax() + "ER_INCO_NO, " +
				GetParamSyntax() + "DISABLE_INDVIDUAL, " +
				GetParamSyntax() + "DISABLE_SPOUSE, " +
				GetParamSyntax() + "AGE_UNDER_1, " +
				GetParamSyntax() + "AGE_UNDER_2, " +
				GetParamSyntax() + "AGE_OVER_1, " +
				GetParamSyntax() + "AGE_OVER_2, " +
				GetParamSyntax() + "AGE_STD_1, " +
				GetParamSyntax() + "AGE_STD_2, " +
				GetParamSyntax() + "DISABLE_1, " +
				GetParamSyntax() + "DISABLE_2, " +
				GetParamSyntax() + "DISABLE_STD_1, " +
				GetParamSyntax() + "DISABLE_STD_2, " +
				GetParamSyntax() + "IS_PCB, " +
				GetParamSyntax() + "COSTCTR_CODE2," +
			GetParamSyntax() + "EIS_CLASS," +
			GetParamSyntax() + "IS_MID_DEDUCT_EIS );";
			return cmd;
		}

		/// <summary>
		/// Sets every column from param and finds the row to change by the same EMP_NO parameter.
		/// Because SET and WHERE share that one value, this statement can never move a row to a
		/// different EMP_NO; it only rewrites the other columns of the row whose EMP_NO was last
		/// written to param.
		/// </summary>
		protected IDbCommand CreateUpdateCommand(Dictionary<String, Object> param)
		{
			IDbCommand cmd = CreateParameters(param);

			cmd.CommandType = System.Data.CommandType.Text;
			cmd.CommandText =
				"UPDATE EMP_PAYITEM_MY SET " +
				"   EMP_NO = " + GetParamSyntax() + "EMP_NO, " +
				"   OLD_IC = " + GetParamSyntax() + "OLD_IC, " +
				"   NEW_IC = " + GetParamSyntax() + "NEW_IC, " +
				"   SOCSO_CLASS = " + GetParamSyntax() + "SOCSO_CLASS, " +
				"   SOCSO_AC_NO = " + GetParamSyntax() + "SOCSO_AC_NO, " +
				"   IS_MID_DEDUCT_SOCSO = " + GetParamSyntax() + "IS_MID_DEDUCT_SOCSO, " +
				"   IS_CHG_SOCSO = " + GetParamSyntax() + "IS_CHG_SOCSO, " +
				"   EPF_CLASS = " + GetParamSyntax() + "EPF_CLASS, " +
				"   EPF_AC_NO = " + GetParamSyntax() + "EPF_AC_NO, " +
				"   IS_MID_DEDUCT_EPF = " + GetParamSyntax() + "IS_MID_DEDUCT_EPF, " +
				"   IS_CHG_EPF = " + GetParamSyntax() + "IS_CHG_EPF, " +
				"   EPF_INITIAL = " + GetParamSyntax() + "EPF_INITIAL, " +
				"   EPF_NK_NO = " + GetParamSyntax() + "EPF_NK_NO, " +
				"   EPF_VOLNTRY_DESC = " + GetParamSyntax() + "EPF_VOLNTRY_DESC, " +
				"   EPF_VOLNTRY_EE_PREC = " + GetParamSyntax() + "EPF_VOLNTRY_EE_PREC, " +
				"   EPF_VOLNTRY_ER_PREC = " + GetParamSyntax() + "EPF_VOLNTRY_ER_PREC, " +
				"   INCOME_TAX_AC_NO = " + GetParamSyntax() + "INCOME_TAX_AC_NO, " +
				"   INCOME_TAX_BRCH = " + GetParamSyntax() + "INCOME_TAX_BRCH, " +
				"   DEPENDENT_CHILD = " + GetParamSyntax() + "DEPENDENT_CHILD, " +
				"   EA_DEPENDENT_CHILD = " + GetParamSyntax() + "EA_DEPENDENT_CHILD, " +
				"   IS_FOREIGN_TAX = " + GetParamSyntax() + "IS_FOREIGN_TAX, " +
				"   WIFE_WORK_STATUS = " + GetParamSyntax() + "WIFE_WORK_STATUS, " +
				"   SPOUSE_INCOME_TAX_AC_NO = " + GetParamSyntax() + "SPOUSE_INCOME_TAX_AC_NO, " +
				"   SPOUSE_INCOME_TAX_BRCH = " + GetParamSyntax() + "SPOUSE_INCOME_TAX_BRCH, " +
				"   IS_EPF_OLD = " + GetParamSyntax() + "IS_EPF_OLD, " +
				"   IS_SOCSO_OLD = " + GetParamSyntax() + "IS_SOCSO_OLD, " +
				"   IS_EA_OLD = " + GetParamSyntax() + "IS_EA_OLD, " +
				"   IS_CP22A_OLD = " + GetParamSyntax() + "IS_CP22A_OLD, " +
				"   IS_ASB_OLD = " + GetParamSyntax() + "IS_ASB_OLD, " +
				"   IS_BNK_OLD = " + GetParamSyntax() + "IS_BNK_OLD, " +
				"   IS_HRD = " + GetParamSyntax() + "IS_HRD, " +
				"   ASB_AC_NO = " + GetParamSyntax() + "ASB_AC_NO, " +
				"   TABUNG_HAJI_AC_NO = " + GetParamSyntax() + "TABUNG_HAJI_AC_NO, " +
				"   ZAKAT_AC_NO = " + GetParamSyntax() + "ZAKAT_AC_NO, " +
				"   PTPTN_AC_NO = " + GetParamSyntax() + "PTPTN_AC_NO, " +
				"   FOMEMA_AC_NO = " + GetParamSyntax() + "FOMEMA_AC_NO, " +
				"   IMMIGRATION_FILE_NO = " + GetParamSyntax() + "IMMIGRATION_FILE_NO, " +
				"   IMMIGRATION_NATIONAL_CODE = " + GetParamSyntax() + "IMMIGRATION_NATIONAL_CODE, " +
				"   IMMIGRATION_ARRIVAL_DATE = " + GetParamSyntax() + "IMMIGRATION_ARRIVAL_DATE, " +
				"   TEL_NO = " + GetParamSyntax() + "TEL_NO, " +
				"   COMPANY_CODE = " + GetParamSyntax() + "COMPANY_CODE, " +
				"   PROG_CODE1 = " + GetParamSyntax() + "PROG_CODE1, " +
				"   PROG_CODE2 = " + GetParamSyntax() + "PROG_CODE2, " +
				"   EPFCHECK=" + GetParamSyntax() + "EPFCHECK, " +
				"   ER_EPF_ACC=" + GetParamSyntax() + "ER_EPF_ACC, " +
				"   UNION_WORKER=" + GetParamSyntax() + "UNION_WORKER, " +
				"   UNION_JOIN=" + GetParamSyntax() + "UNION_JOIN, " +
				"   UNION_LEFT=" + GetParamSyntax() + "UNION_LEFT, " +
				"   SOCSO_SSN=" + GetParamSyntax() + "SOCSO_SSN, " +
				"   ER_SOCSO_AC_NO=" + GetParamSyntax() + "ER_SOCSO_AC_NO, " +
				"   SOCSO_RACE_CODE=" + GetParamSyntax() + "SOCSO_RACE_CODE, " +
				"   IS_SOCSO_FIRST=" + GetParamSyntax() + "IS_SOCSO_FIRST, " +
				"   PCB_TYPE=" + GetParamSyntax() + "PCB_TYPE, " +
				"   TAX_STATUS=" + GetParamSyntax() + "TAX_STATUS, " +
				"   NREP_ENDPERIOD=" + GetParamSyntax() + "NREP_ENDPERIOD, " +
				"   REF_ENDRERIOD=" + GetParamSyntax() + "REF_ENDRERIOD, " +
				"   ER_INCO_NO=" + GetParamSyntax() + "ER_INCO_NO, " +
				"   DISABLE_INDVIDUAL=" + GetParamSyntax() + "DISABLE_INDVIDUAL, " +
				"   DISABLE_SPOUSE=" + GetParamSyntax() + "DISABLE_SPOUSE, " +
				"   AGE_UNDER_1=" + GetParamSyntax() + "AGE_UNDER_1, " +
				"   AGE_UNDER_2=" + GetParamSyntax() + "AGE_UNDER_2, " +
				"   AGE_OVER_1=" + GetParamSyntax() + "AGE_OVER_1, " +
				"   AGE_OVER_2=" + GetParamSyntax() + "AGE_OVER_2, " +
				"   AGE_STD_1=" + GetParamSyntax() + "AGE_STD_1, " +
				"   AGE_STD_2=" + GetParamSyntax() + "AGE_STD_2, " +
				"   DISABLE_1=" + GetParamSyntax() + "DISABLE_1, " +
				"   DISABLE_2=" + GetParamSyntax() + "DISABLE_2, " +
				"   DISABLE_STD_1=" + GetParamSyntax() + "DISABLE_STD_1, " +
				"   DISABLE_STD_2=" + GetParamSyntax() + "DISABLE_STD_2, " +
				"   IS_PCB=" + GetParamSyntax() + "IS_PCB, " +
				"   COSTCTR_CODE2 = " + GetParamSyntax() + "COSTCTR_CODE2, " +
			"  EIS_CLASS = " + GetParamSyntax() + "EIS_CLASS, " +
			"  IS_MID_DEDUCT_EIS = " + GetParamSyntax() + "IS_MID_DEDUCT_EIS" +
			" WHERE EMP_NO = " + GetParamSyntax() + "EMP_NO;";
			return cmd;
		}

		/// <summary>
		/// Deletes by the EMP_NO value in param, the one last written through the setter or by
		/// InitializeParam, not by the key of each deleted row separately.
		/// </summary>
		protected IDbCommand CreateDeleteCommand(Dictionary<String, Object> param)
		{
			IDbCommand cmd = CreateParameters(param);

			cmd.CommandType = System.Data.CommandType.Text;
			cmd.CommandText = "DELETE FROM EMP_PAYITEM_MY WHERE EMP_NO = " + GetParamSyntax() + "EMP_NO;";
			return cmd;
		}

		/// <summary>
		/// Holds the column names used by the property getters and setters as constants, so callers
		/// reading rows through GetDataSet can index columns without typing the strings again.
		/// </summary>
		public class ColumnNames
		{
			public const String EMP_NO = "EMP_NO";
			public const String OLD_IC = "OLD_IC";
			public const String NEW_IC = "NEW_IC";
			public const String SOCSO_CLASS = "SOCSO_CLASS";
			public const String SOCSO_AC_NO = "SOCSO_AC_NO";
			public const String IS_MID_DEDUCT_SOCSO = "IS_MID_DEDUCT_SOCSO";
			public const String IS_CHG_SOCSO = "IS_CHG_SOCSO";
			public const String EPF_CLASS = "EPF_CLASS";
			public const String EPF_AC_NO = "EPF_AC_NO";
			public const String IS_MID_DEDUCT_EPF = "IS_MID_DEDUCT_EPF";
			public const String IS_CHG_EPF = "IS_CHG_EPF";
			public const String EPF_INITIAL = "EPF_INITIAL";
			public const String EPF_NK_NO = "EPF_NK_NO";
			public const String EPF_VOLNTRY_DESC = "EPF_VOLNTRY_DESC";
			public const String EPF_VOLNTRY_EE_PREC = "EPF_VOLNTRY_EE_PREC";
			public const String EPF_VOLNTRY_ER_PREC = "EPF_VOLNTRY_ER_PREC";
			public const String INCOME_TAX_AC_NO = "INCOME_TAX_AC_NO";
			public const String INCOME_TAX_BRCH = "INCOME_TAX_BRCH";
			public const String DEPENDENT_CHILD = "DEPENDENT_CHILD";
			public const String EA_DEPENDENT_CHILD = "EA_DEPENDENT_CHILD";
			public const String IS_FOREIGN_TAX = "IS_FOREIGN_TAX";
			public const String WIFE_WORK_STATUS = "WIFE_WORK_STATUS";
			public const String SPOUSE_INCOME_TAX_AC_NO = "SPOUSE_INCOME_TAX_AC_NO";
			public const String SPOUSE_INCOME_TAX_BRCH = "SPOUSE_INCOME_TAX_BRCH";
			public const String IS_EPF_OLD = "IS_EPF_OLD";
			public const String IS_SOCSO_OLD = "IS_SOCSO_OLD";
			public const String IS_EA_OLD = "IS_EA_OLD";
			public const String IS_CP22A_OLD = "IS_CP22A_OLD";
			public const String IS_ASB_OLD = "IS_ASB_OLD";
			public const String IS_BNK_OLD = "IS_BNK_OLD";
			public const String IS_HRD = "IS_HRD";
			public const String ASB_AC_NO = "ASB_AC_NO";
			public const String TABUNG_HAJI_AC_NO = "TABUNG_HAJI_AC_NO";
			public const String ZAKAT_AC_NO = "ZAKAT_AC_NO";
			public const String PTPTN_AC_NO = "PTPTN_AC_NO";
			public const String FOMEMA_AC_NO = "FOMEMA_AC_NO";
			public const String IMMIGRATION_FILE_NO = "IMMIGRATION_FILE_NO";
			public const String IMMIGRATION_NATIONAL_CODE = "IMMIGRATION_NATIONAL_CODE";
			public const String IMMIGRATION_ARRIVAL_DATE = "IMMIGRATION_ARRIVAL_DATE";
			public const String TEL_NO = "TEL_NO";
			public const String COMPANY_CODE = "COMPANY_CODE";
			public const String PROG_CODE1 = "PROG_CODE1";
			public const String PROG_CODE2 = "PROG_CODE2";
			public const String COSTCTR_CODE2 = "COSTCTR_CODE2";
			public const String EPFCHECK = "EPFCHECK";
			public const String ER_EPF_ACC = "ER_EPF_ACC";
			public const String UNION_WORKER = "UNION_WORKER";
			public const String UNION_JOIN = "UNION_JOIN";
			public const String UNION_LEFT = "UNION_LEFT";
			public const String SOCSO_SSN = "SOCSO_SSN";
			public const String ER_SOCSO_AC_NO = "ER_SOCSO_AC_NO";
			public const String SOCSO_RACE_CODE = "SOCSO_RACE_CODE";
			public const String IS_SOCSO_FIRST = "IS_SOCSO_FIRST";
			public const String PCB_TYPE = "PCB_TYPE";
			public const String TAX_STATUS = "TAX_STATUS";
			public const String NREP_ENDPERIOD = "NREP_ENDPERIOD";
			public const String REF_ENDRERIOD = "REF_ENDRERIOD";
			public const String ER_INCO_NO = "ER_INCO_NO";
			public const String DISABLE_INDVIDUAL = "DISABLE_INDVIDUAL";
			public const String DISABLE_SPOUSE = "DISABLE_SPOUSE";
			public const String AGE_UNDER_1 = "AGE_UNDER_1";
			public const String AGE_UNDER_2 = "AGE_UNDER_2";
			public const String AGE_OVER_1 = "AGE_OVER_1";
			public const String AGE_OVER_2 = "AGE_OVER_2";
			public const String AGE_STD_1 = "AGE_STD_1";
			public const String AGE_STD_2 = "AGE_STD_2";
			public const String DISABLE_1 = "DISABLE_1";
			public const String DISABLE_2 = "DISABLE_2";
			public const String DISABLE_STD_1 = "DISABLE_STD_1";
			public const String DISABLE_STD_2 = "DISABLE_STD_2";
			public const String IS_PCB = "IS_PCB";
			public const String IS_MID_DEDUCT_EIS = "IS_MID_DEDUCT_EIS";
			public const String EIS_CLASS = "EIS_CLASS";
		}

		/// <summary>
		/// Every string property follows this pattern. The getter casts the column value, and both
		/// DBNull, which fails the cast, and a null currentRow end in the catch and give "". The
		/// setter has no guard, so it needs a current row; it writes the row first, and if that
		/// write throws, param stays unchanged. EMP_NO is also the value that UPDATE and DELETE
		/// match on.
		/// </summary>
		public virtual String EMP_NO
		{
			get
			{
				try
				{
					return (String)currentRow["EMP_NO"];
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

		public virtual String OLD_IC
		{
			get
			{
				try
				{
					return (String)currentRow["OLD_IC"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["OLD_IC"] = value;
				param[GetParamSyntax() + "OLD_IC"] = value;
			}
		}

		public virtual String NEW_IC
		{
			get
			{
				try
				{
					return (String)currentRow["NEW_IC"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["NEW_IC"] = value;
				param[GetParamSyntax() + "NEW_IC"] = value;
			}
		}

		/// <summary>
		/// Convert.ToInt16 rounds half to even and throws when the value leaves the short range. So
		/// 2.5 becomes 2, 3.5 becomes 4, and 40000 or DBNull end in the catch and return 0 even
		/// though the property type is int.
		/// </summary>
		public virtual int SOCSO_CLASS
		{
			get
			{
				try
				{
					return Convert.ToInt16(currentRow["SOCSO_CLASS"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["SOCSO_CLASS"] = value;
				param[GetParamSyntax() + "SOCSO_CLASS"] = value;
			}
		}

		public virtual String SOCSO_AC_NO
		{
			get
			{
				try
				{
					return (String)currentRow["SOCSO_AC_NO"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["SOCSO_AC_NO"] = value;
				param[GetParamSyntax() + "SOCSO_AC_NO"] = value;
			}
		}

		public virtual String IS_MID_DEDUCT_SOCSO
		{
			get
			{
				try
				{
					return (String)currentRow["IS_MID_DEDUCT_SOCSO"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["IS_MID_DEDUCT_SOCSO"] = value;
				param[GetParamSyntax() + "IS_MID_DEDUCT_SOCSO"] = value;
			}
		}

		public virtual String IS_CHG_SOCSO
		{
			get
			{
				try
				{
					return (String)currentRow["IS_CHG_SOCSO"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["IS_CHG_SOCSO"] = value;
				param[GetParamSyntax() + "IS_CHG_SOCSO"] = value;
			}
		}

		public virtual String EPF_CLASS
		{
			get
			{
				try
				{
					return (String)currentRow["EPF_CLASS"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["EPF_CLASS"] = value;
				param[GetParamSyntax() + "EPF_CLASS"] = value;
			}
		}

		public virtual String EPF_AC_NO
		{
			get
			{
				try
				{
					return (String)currentRow["EPF_AC_NO"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["EPF_AC_NO"] = value;
				param[GetParamSyntax() + "EPF_AC_NO"] = value;
			}
		}

		public virtual String IS_MID_DEDUCT_EPF
		{
			get
			{
				try
				{
					return (String)currentRow["IS_MID_DEDUCT_EPF"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["IS_MID_DEDUCT_EPF"] = value;
				param[GetParamSyntax() + "IS_MID_DEDUCT_EPF"] = value;
			}
		}

		public virtual String IS_CHG_EPF
		{
			get
			{
				try
				{
					return (String)currentRow["IS_CHG_EPF"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["IS_CHG_EPF"] = value;
				param[GetParamSyntax() + "IS_CHG_EPF"] = value;
			}
		}

		public virtual String EPF_INITIAL
		{
			get
			{
				try
				{
					return (String)currentRow["EPF_INITIAL"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["EPF_INITIAL"] = value;
				param[GetParamSyntax() + "EPF_INITIAL"] = value;
			}
		}

		public virtual String EPF_NK_NO
		{
			get
			{
				try
				{
					return (String)currentRow["EPF_NK_NO"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["EPF_NK_NO"] = value;
				param[GetParamSyntax() + "EPF_NK_NO"] = value;
			}
		}

		public virtual String EPF_VOLNTRY_DESC
		{
			get
			{
				try
				{
					return (String)currentRow["EPF_VOLNTRY_DESC"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["EPF_VOLNTRY_DESC"] = value;
				param[GetParamSyntax() + "EPF_VOLNTRY_DESC"] = value;
			}
		}

		public virtual Double EPF_VOLNTRY_EE_PREC
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["EPF_VOLNTRY_EE_PREC"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["EPF_VOLNTRY_EE_PREC"] = value;
				param[GetParamSyntax() + "EPF_VOLNTRY_EE_PREC"] = value;
			}
		}

		public virtual Double EPF_VOLNTRY_ER_PREC
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["EPF_VOLNTRY_ER_PREC"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["EPF_VOLNTRY_ER_PREC"] = value;
				param[GetParamSyntax() + "EPF_VOLNTRY_ER_PREC"] = value;
			}
		}

		public virtual String INCOME_TAX_AC_NO
		{
			get
			{
				try
				{
					return (String)currentRow["INCOME_TAX_AC_NO"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["INCOME_TAX_AC_NO"] = value;
				param[GetParamSyntax() + "INCOME_TAX_AC_NO"] = value;
			}
		}

		public virtual String INCOME_TAX_BRCH
		{
			get
			{
				try
				{
					return (String)currentRow["INCOME_TAX_BRCH"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["INCOME_TAX_BRCH"] = value;
				param[GetParamSyntax() + "INCOME_TAX_BRCH"] = value;
			}
		}

		public virtual Double DEPENDENT_CHILD
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["DEPENDENT_CHILD"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["DEPENDENT_CHILD"] = value;
				param[GetParamSyntax() + "DEPENDENT_CHILD"] = value;
			}
		}

		/// <summary>
		/// The (int) cast only unboxes a stored Int32. A value held as another numeric type, for
		/// example short or decimal, throws here just as DBNull does, and the getter returns 0.
		/// </summary>
		public virtual int EA_DEPENDENT_CHILD
		{
			get
			{
				try
				{
					return (int)currentRow["EA_DEPENDENT_CHILD"];
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["EA_DEPENDENT_CHILD"] = value;
				param[GetParamSyntax() + "EA_DEPENDENT_CHILD"] = value;
			}
		}

		public virtual String IS_FOREIGN_TAX
		{
			get
			{
				try
				{
					return (String)currentRow["IS_FOREIGN_TAX"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["IS_FOREIGN_TAX"] = value;
				param[GetParamSyntax() + "IS_FOREIGN_TAX"] = value;
			}
		}

		public virtual String WIFE_WORK_STATUS
		{
			get
			{
				try
				{
					return (String)currentRow["WIFE_WORK_STATUS"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["WIFE_WORK_STATUS"] = value;
				param[GetParamSyntax() + "WIFE_WORK_STATUS"] = value;
			}
		}

		public virtual String SPOUSE_INCOME_TAX_AC_NO
		{
			get
			{
				try
				{
					return (String)currentRow["SPOUSE_INCOME_TAX_AC_NO"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["SPOUSE_INCOME_TAX_AC_NO"] = value;
				param[GetParamSyntax() + "SPOUSE_INCOME_TAX_AC_NO"] = value;
			}
		}

		public virtual String SPOUSE_INCOME_TAX_BRCH
		{
			get
			{
				try
				{
					return (String)currentRow["SPOUSE_INCOME_TAX_BRCH"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["SPOUSE_INCOME_TAX_BRCH"] = value;
				param[GetParamSyntax() + "SPOUSE_INCOME_TAX_BRCH"] = value;
			}
		}

		public virtual String IS_EPF_OLD
		{
			get
			{
				try
				{
					return (String)currentRow["IS_EPF_OLD"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["IS_EPF_OLD"] = value;
				param[GetParamSyntax() + "IS_EPF_OLD"] = value;
			}
		}

		public virtual String IS_SOCSO_OLD
		{
			get
			{
				try
				{
					return (String)currentRow["IS_SOCSO_OLD"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["IS_SOCSO_OLD"] = value;
				param[GetParamSyntax() + "IS_SOCSO_OLD"] = value;
			}
		}

		public virtual String IS_EA_OLD
		{
			get
			{
				try
				{
					return (String)currentRow["IS_EA_OLD"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["IS_EA_OLD"] = value;
				param[GetParamSyntax() + "IS_EA_OLD"] = value;
			}
		}

		public virtual String IS_CP22A_OLD
		{
			get
			{
				try
				{
					return (String)currentRow["IS_CP22A_OLD"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["IS_CP22A_OLD"] = value;
				param[GetParamSyntax() + "IS_CP22A_OLD"] = value;
			}
		}

		public virtual String IS_ASB_OLD
		{
			get
			{
				try
				{
					return (String)currentRow["IS_ASB_OLD"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["IS_ASB_OLD"] = value;
				param[GetParamSyntax() + "IS_ASB_OLD"] = value;
			}
		}

		public virtual String IS_BNK_OLD
		{
			get
			{
				try
				{
					return (String)currentRow["IS_BNK_OLD"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["IS_BNK_OLD"] = value;
				param[GetParamSyntax() + "IS_BNK_OLD"] = value;
			}
		}

		public virtual String IS_HRD
		{
			get
			{
				try
				{
					return (String)currentRow["IS_HRD"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["IS_HRD"] = value;
				param[GetParamSyntax() + "IS_HRD"] = value;
			}
		}

		public virtual String ASB_AC_NO
		{
			get
			{
				try
				{
					return (String)currentRow["ASB_AC_NO"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["ASB_AC_NO"] = value;
				param[GetParamSyntax() + "ASB_AC_NO"] = value;
			}
		}

		public virtual String TABUNG_HAJI_AC_NO
		{
			get
			{
				try
				{
					return (String)currentRow["TABUNG_HAJI_AC_NO"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["TABUNG_HAJI_AC_NO"] = value;
				param[GetParamSyntax() + "TABUNG_HAJI_AC_NO"] = value;
			}
		}

		public virtual String ZAKAT_AC_NO
		{
			get
			{
				try
				{
					return (String)currentRow["ZAKAT_AC_NO"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["ZAKAT_AC_NO"] = value;
				param[GetParamSyntax() + "ZAKAT_AC_NO"] = value;
			}
		}

		public virtual String PTPTN_AC_NO
		{
			get
			{
				try
				{
					return (String)currentRow["PTPTN_AC_NO"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["PTPTN_AC_NO"] = value;
				param[GetParamSyntax() + "PTPTN_AC_NO"] = value;
			}
		}

		public virtual String FOMEMA_AC_NO
		{
			get
			{
				try
				{
					return (String)currentRow["FOMEMA_AC_NO"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["FOMEMA_AC_NO"] = value;
				param[GetParamSyntax() + "FOMEMA_AC_NO"] = value;
			}
		}

		public virtual String IMMIGRATION_FILE_NO
		{
			get
			{
				try
				{
					return (String)currentRow["IMMIGRATION_FILE_NO"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["IMMIGRATION_FILE_NO"] = value;
				param[GetParamSyntax() + "IMMIGRATION_FILE_NO"] = value;
			}
		}

		public virtual String IMMIGRATION_NATIONAL_CODE
		{
			get
			{
				try
				{
					return (String)currentRow["IMMIGRATION_NATIONAL_CODE"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["IMMIGRATION_NATIONAL_CODE"] = value;
				param[GetParamSyntax() + "IMMIGRATION_NATIONAL_CODE"] = value;
			}
		}

		/// <summary>
		/// A missing or non-date value reads back as 1 January 1900, the same date InitializeParam
		/// places in param, so callers can treat that date as the empty value.
		/// </summary>
		public virtual DateTime IMMIGRATION_ARRIVAL_DATE
		{
			get
			{
				try
				{
					return (DateTime)currentRow["IMMIGRATION_ARRIVAL_DATE"];
				}
				catch
				{
					return DateTime.Parse("01/01/1900");
				}
			}
			set
			{
				currentRow["IMMIGRATION_ARRIVAL_DATE"] = value;
				param[GetParamSyntax() + "IMMIGRATION_ARRIVAL_DATE"] = value;
			}
		}

		public virtual String TEL_NO
		{
			get
			{
				try
				{
					return (String)currentRow["TEL_NO"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["TEL_NO"] = value;
				param[GetParamSyntax() + "TEL_NO"] = value;
			}
		}

		public virtual String COMPANY_CODE
		{
			get
			{
				try
				{
					return (String)currentRow["COMPANY_CODE"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["COMPANY_CODE"] = value;
				param[GetParamSyntax() + "COMPANY_CODE"] = value;
			}
		}

		public virtual String PROG_CODE1
		{
			get
			{
				try
				{
					return (String)currentRow["PROG_CODE1"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["PROG_CODE1"] = value;
				param[GetParamSyntax() + "PROG_CODE1"] = value;
			}
		}

		public virtual String PROG_CODE2
		{
			get
			{
				try
				{
					return (String)currentRow["PROG_CODE2"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["PROG_CODE2"] = value;
				param[GetParamSyntax() + "PROG_CODE2"] = value;
			}
		}
		/// <summary>
		/// Appears near the end of both the INSERT and the UPDATE column lists, not beside
		/// PROG_CODE2 as in the constructor, so its position must be matched in both the column and
		/// the value lists whenever the lists are edited.
		/// </summary>
		public virtual String COSTCTR_CODE2
		{
			get
			{
				try
				{
					return (String)currentRow["COSTCTR_CODE2"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["COSTCTR_CODE2"] = value;
				param[GetParamSyntax() + "COSTCTR_CODE2"] = value;
			}
		}

		public virtual String EPFCHECK
		{
			get
			{
				try
				{
					return (String)currentRow["EPFCHECK"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["EPFCHECK"] = value;
				param[GetParamSyntax() + "EPFCHECK"] = value;
			}
		}

		/// <summary>
		/// The same cast-or-empty read as the other text columns; the lowercase string keyword here
		/// is the same type as String.
		/// </summary>
		public virtual String ER_EPF_ACC
		{
			get
			{
				try
				{
					return (string)currentRow["ER_EPF_ACC"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["ER_EPF_ACC"] = value;
				param[GetParamSyntax() + "ER_EPF_ACC"] = value;
			}
		}

		public virtual String UNION_WORKER
		{
			get
			{
				try
				{
					return (String)currentRow["UNION_WORKER"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["UNION_WORKER"] = value;
				param[GetParamSyntax() + "UNION_WORKER"] = value;
			}
		}

		public virtual String UNION_JOIN
		{
			get
			{
				try
				{
					return (String)currentRow["UNION_JOIN"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["UNION_JOIN"] = value;
				param[GetParamSyntax() + "UNION_JOIN"] = value;
			}
		}

		public virtual String UNION_LEFT
		{
			get
			{
				try
				{
					return (String)currentRow["UNION_LEFT"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["UNION_LEFT"] = value;
				param[GetParamSyntax() + "UNION_LEFT"] = value;
			}
		}

		public virtual String SOCSO_SSN
		{
			get
			{
				try
				{
					return (String)currentRow["SOCSO_SSN"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["SOCSO_SSN"] = value;
				param[GetParamSyntax() + "SOCSO_SSN"] = value;
			}
		}

		public virtual String ER_SOCSO_AC_NO
		{
			get
			{
				try
				{
					return (String)currentRow["ER_SOCSO_AC_NO"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["ER_SOCSO_AC_NO"] = value;
				param[GetParamSyntax() + "ER_SOCSO_AC_NO"] = value;
			}
		}

		public virtual String SOCSO_RACE_CODE
		{
			get
			{
				try
				{
					return (String)currentRow["SOCSO_RACE_CODE"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["SOCSO_RACE_CODE"] = value;
				param[GetParamSyntax() + "SOCSO_RACE_CODE"] = value;
			}
		}

		public virtual String IS_SOCSO_FIRST
		{
			get
			{
				try
				{
					return (String)currentRow["IS_SOCSO_FIRST"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["IS_SOCSO_FIRST"] = value;
				param[GetParamSyntax() + "IS_SOCSO_FIRST"] = value;
			}
		}

		public virtual String PCB_TYPE
		{
			get
			{
				try
				{
					return (String)currentRow["PCB_TYPE"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["PCB_TYPE"] = value;
				param[GetParamSyntax() + "PCB_TYPE"] = value;
			}
		}

		public virtual String TAX_STATUS
		{
			get
			{
				try
				{
					return (String)currentRow["TAX_STATUS"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["TAX_STATUS"] = value;
				param[GetParamSyntax() + "TAX_STATUS"] = value;
			}
		}

		public virtual String NREP_ENDPERIOD
		{
			get
			{
				try
				{
					return (String)currentRow["NREP_ENDPERIOD"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["NREP_ENDPERIOD"] = value;
				param[GetParamSyntax() + "NREP_ENDPERIOD"] = value;
			}
		}

		/// <summary>
		/// The column name is used exactly as spelled, so the property, the param key, the SQL text
		/// and ColumnNames must all keep this spelling together.
		/// </summary>
		public virtual String REF_ENDRERIOD
		{
			get
			{
				try
				{
					return (String)currentRow["REF_ENDRERIOD"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["REF_ENDRERIOD"] = value;
				param[GetParamSyntax() + "REF_ENDRERIOD"] = value;
			}
		}

		public virtual String ER_INCO_NO
		{
			get
			{
				try
				{
					return (String)currentRow["ER_INCO_NO"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["ER_INCO_NO"] = value;
				param[GetParamSyntax() + "ER_INCO_NO"] = value;
			}
		}

		public virtual String DISABLE_INDVIDUAL
		{
			get
			{
				try
				{
					return (String)currentRow["DISABLE_INDVIDUAL"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["DISABLE_INDVIDUAL"] = value;
				param[GetParamSyntax() + "DISABLE_INDVIDUAL"] = value;
			}
		}

		public virtual String DISABLE_SPOUSE
		{
			get
			{
				try
				{
					return (String)currentRow["DISABLE_SPOUSE"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["DISABLE_SPOUSE"] = value;
				param[GetParamSyntax() + "DISABLE_SPOUSE"] = value;
			}
		}

		/// <summary>
		/// Written last in the property list before the EIS pair, but bound in the SQL just before
		/// COSTCTR_CODE2.
		/// </summary>
		public virtual String IS_PCB
		{
			get
			{
				try
				{
					return (String)currentRow["IS_PCB"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["IS_PCB"] = value;
				param[GetParamSyntax() + "IS_PCB"] = value;
			}
		}
        /// <summary>
        /// Stored as text like the other flag columns; an unset or null value reads back as "".
        /// </summary>
        public virtual String IS_MID_DEDUCT_EIS
        {
            get
            {
                try
                {
                    return (String)currentRow["IS_MID_DEDUCT_EIS"];
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                currentRow["IS_MID_DEDUCT_EIS"] = value;
                param[GetParamSyntax() + "IS_MID_DEDUCT_EIS"] = value;
            }
        }
        /// <summary>
        /// Read through Convert.ToInt16 like SOCSO_CLASS, so values outside the short range or
        /// DBNull read as 0. It is bound in the SQL after COSTCTR_CODE2 and before
        /// IS_MID_DEDUCT_EIS.
        /// </summary>
        public virtual int EIS_CLASS
        {
            get
            {
                try
                {
                    return Convert.ToInt16(currentRow["EIS_CLASS"]);
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                currentRow["EIS_CLASS"] = value;
                param[GetParamSyntax() + "EIS_CLASS"] = value;
            }
        }
    }
}
