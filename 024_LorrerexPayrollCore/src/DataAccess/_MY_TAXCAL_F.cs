/*
 * Maps the TAXCAL_F table onto one object that holds a DataSet, a cursor over its first table and
 * a dictionary of named SQL parameters. Rows come in through AddNew (a blank row on a schema-only
 * table), LoadAll or LoadByKey, and all of them append to that same table. Rewind and MoveNext
 * walk the table's default view, and the typed properties read and write the row under the cursor.
 * Every property setter also copies its value into the param dictionary, and CreateInsertCommand
 * turns that dictionary into the INSERT parameters. Save checks row states, builds only the
 * insert, update or delete commands that are needed, writes all pending changes in one adapter
 * Update call and then resets the parameters.
 */
using System;
using System.Data;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
	/// <summary>
	/// The base class supplies the parameter prefix, the command, adapter and parameter helpers,
	/// and the fallback connection used below. All methods share one table and one cursor, so two
	/// callers on one instance move each other's current row.
	/// </summary>
	public class _MY_TAXCAL_F : Lorrerex.PayrollCore.Connection.myDBConnect
	{
		#region Private Variables
		/// <summary>
		/// Null unless the two-argument constructor set it. When it is null, every command built
		/// here gets a null Transaction.
		/// </summary>
		public IDbTransaction transaction;
		/// <summary>
		/// Replaced by the first AddNew and by every LoadAll, LoadByKey and Save, so it only holds
		/// the adapter of the most recent of those operations.
		/// </summary>
		public IDbDataAdapter dataAdapter;
		/// <summary>
		/// When set, GetConnection returns it in place of the base class's ActiveConnection.
		/// </summary>
		public IDbConnection connection;
		#endregion

		#region SQL
		/// <summary>
		/// The WHERE 1 = 0 filter returns no rows, so filling with this query only creates the
		/// TAXCAL_F columns in the table. AddNew relies on this to get an empty table with the
		/// right shape.
		/// </summary>
		private string SelectSQL = "SELECT * FROM TAXCAL_F WHERE 1 = 0";
		#endregion

		#region Private Variables
		/// <summary>
		/// The row the properties read and write. It is null before any load, after Rewind on an
		/// empty view, and after a LoadAll that finds nothing.
		/// </summary>
		private DataRow currentRow = null;
		/// <summary>
		/// Walks DefaultView, not Rows, so deleted rows are skipped and any view sort or filter
		/// applies. Rewind sets it and MoveNext uses it.
		/// </summary>
		private System.Collections.IEnumerator enumerator = null;
		/// <summary>
		/// Every load fills this one DataSet, and the code reads and writes only Tables[0].
		/// </summary>
		protected DataSet dataSet = new DataSet();
		/// <summary>
		/// Keys are the prefixed column names. Save hands this dictionary to the command builders,
		/// so its keys must cover every placeholder the SQL uses.
		/// </summary>
		public System.Collections.Generic.Dictionary<string, object> param = new System.Collections.Generic.Dictionary<string, object>();
		#endregion

		#region Class Constructors

		public _MY_TAXCAL_F() : base()
		{
			// Each key is the base class's parameter prefix plus the column name, which is the
			// same form the SQL placeholders use. Add throws on a duplicate key, so a column
			// listed twice fails at construction.
			param.Add(GetParamSyntax() + "ID", null);
			param.Add(GetParamSyntax() + "PERIOD", null);
			param.Add(GetParamSyntax() + "CYCLE", null);
			param.Add(GetParamSyntax() + "EMPCODE", null);
			param.Add(GetParamSyntax() + "TAX_TYPE", null);
			param.Add(GetParamSyntax() + "DESCRIPTION", null);
			param.Add(GetParamSyntax() + "TAX_CATEGORY", null);
			param.Add(GetParamSyntax() + "TAX_WAGE", null);
			param.Add(GetParamSyntax() + "MAX_RELIEF", null);
			param.Add(GetParamSyntax() + "EPF_RELIEF", null);
			param.Add(GetParamSyntax() + "TP1_RELIEF", null);
			param.Add(GetParamSyntax() + "CUR_RELIEF", null);
			param.Add(GetParamSyntax() + "F_K", null);
			param.Add(GetParamSyntax() + "F_K1", null);
			param.Add(GetParamSyntax() + "F_K2", null);
			param.Add(GetParamSyntax() + "F_KT", null);
			param.Add(GetParamSyntax() + "F_N", null);
			param.Add(GetParamSyntax() + "F_Y", null);
			param.Add(GetParamSyntax() + "F_Y1", null);
			param.Add(GetParamSyntax() + "F_Y2", null);
			param.Add(GetParamSyntax() + "F_YT", null);
			param.Add(GetParamSyntax() + "F_D", null);
			param.Add(GetParamSyntax() + "F_S", null);
			param.Add(GetParamSyntax() + "F_C", null);
			param.Add(GetParamSyntax() + "F_ELP", null);
			param.Add(GetParamSyntax() + "F_LP1", null);
			param.Add(GetParamSyntax() + "F_P", null);
			param.Add(GetParamSyntax() + "F_M", null);
			param.Add(GetParamSyntax() + "F_R", null);
			param.Add(GetParamSyntax() + "F_B", null);
			param.Add(GetParamSyntax() + "F_Z", null);
			param.Add(GetParamSyntax() + "F_X", null);
			param.Add(GetParamSyntax() + "GROSS_TAX_AMT", null);
			param.Add(GetParamSyntax() + "CUR_ZAKAT_AMT", null);
			param.Add(GetParamSyntax() + "NETT_TAX_AMT", null);
			param.Add(GetParamSyntax() + "TAX_YEAR_AMT", null);
			param.Add(GetParamSyntax() + "STATUS", null);
			param.Add(GetParamSyntax() + "MODIFIED_BY", null);
			param.Add(GetParamSyntax() + "MODIFIED_DATE", null);
			param.Add(GetParamSyntax() + "REMARKS", null);
			param.Add(GetParamSyntax() + "TAX_EXEMPT", null);
			param.Add(GetParamSyntax() + "ADDPAY_EXEMPT", null);
			param.Add(GetParamSyntax() + "F_DU", null);
			param.Add(GetParamSyntax() + "F_SU", null);
			param.Add(GetParamSyntax() + "ADDEPF", null);
			param.Add(GetParamSyntax() + "NEGATIVE_YT", null);
			param.Add(GetParamSyntax() + "NEGATIVE_KT", null);
			param.Add(GetParamSyntax() + "P01", null);
			param.Add(GetParamSyntax() + "P02", null);
			param.Add(GetParamSyntax() + "P03", null);
			param.Add(GetParamSyntax() + "P04", null);
			param.Add(GetParamSyntax() + "P05", null);
			param.Add(GetParamSyntax() + "P06", null);
			param.Add(GetParamSyntax() + "P07", null);
		}

		/// <summary>
		/// Chains to the parameterless constructor first so the parameter keys exist, then stores
		/// the caller's connection and transaction. The code here never commits, rolls back or
		/// disposes them.
		/// </summary>
		public _MY_TAXCAL_F(IDbConnection aConnection, IDbTransaction aTransaction) : this()
		{
			transaction = aTransaction;
			connection = aConnection;
		}
		#endregion
		
		#region PublicMethods

		/// <summary>
		/// Puts each parameter back to a typed default: 0, an empty string, or 1900-01-01 for
		/// MODIFIED_DATE. This stops the next insert from reusing the values of the row just saved.
		/// Save calls it only after a successful Update.
		/// </summary>
		public virtual void InitializeParam()
		{
			param[GetParamSyntax() + "ID"] = 0;
			param[GetParamSyntax() + "PERIOD"] = "";
			param[GetParamSyntax() + "CYCLE"] = "";
			param[GetParamSyntax() + "EMPCODE"] = "";
			param[GetParamSyntax() + "TAX_TYPE"] = "";
			param[GetParamSyntax() + "DESCRIPTION"] = "";
			param[GetParamSyntax() + "TAX_CATEGORY"] = "";
			param[GetParamSyntax() + "TAX_WAGE"] = 0;
			param[GetParamSyntax() + "MAX_RELIEF"] = 0;
			param[GetParamSyntax() + "EPF_RELIEF"] = 0;
			param[GetParamSyntax() + "TP1_RELIEF"] = 0;
			param[GetParamSyntax() + "CUR_RELIEF"] = 0;
			param[GetParamSyntax() + "F_K"] = 0;
			param[GetParamSyntax() + "F_K1"] = 0;
			param[GetParamSyntax() + "F_K2"] = 0;
			param[GetParamSyntax() + "F_KT"] = 0;
			param[GetParamSyntax() + "F_N"] = 0;
			param[GetParamSyntax() + "F_Y"] = 0;
			param[GetParamSyntax() + "F_Y1"] = 0;
			param[GetParamSyntax() + "F_Y2"] = 0;
			param[GetParamSyntax() + "F_YT"] = 0;
			param[GetParamSyntax() + "F_D"] = 0;
			param[GetParamSyntax() + "F_S"] = 0;
			param[GetParamSyntax() + "F_C"] = 0;
			param[GetParamSyntax() + "F_ELP"] = 0;
			param[GetParamSyntax() + "F_LP1"] = 0;
			param[GetParamSyntax() + "F_P"] = 0;
			param[GetParamSyntax() + "F_M"] = 0;
			param[GetParamSyntax() + "F_R"] = 0;
			param[GetParamSyntax() + "F_B"] = 0;
			param[GetParamSyntax() + "F_Z"] = 0;
			param[GetParamSyntax() + "F_X"] = 0;
			param[GetParamSyntax() + "GROSS_TAX_AMT"] = 0;
			param[GetParamSyntax() + "CUR_ZAKAT_AMT"] = 0;
			param[GetParamSyntax() + "NETT_TAX_AMT"] = 0;
			param[GetParamSyntax() + "TAX_YEAR_AMT"] = 0;
			param[GetParamSyntax() + "STATUS"] = "";
			param[GetParamSyntax() + "MODIFIED_BY"] = "";
			// Day and month are both 01, so month-first and day-first cultures parse the same
			// date.
			param[GetParamSyntax() + "MODIFIED_DATE"] = DateTime.Parse("01/01/1900");
			param[GetParamSyntax() + "REMARKS"] = "";
			param[GetParamSyntax() + "TAX_EXEMPT"] = 0;
			param[GetParamSyntax() + "TAX_EXEMPT"] = 0;
			param[GetParamSyntax() + "ADDPAY_EXEMPT"] = 0;
			param[GetParamSyntax() + "F_DU"] = 0;
			param[GetParamSyntax() + "F_SU"] = 0;
			param[GetParamSyntax() + "ADDEPF"] = 0;
			param[GetParamSyntax() + "NEGATIVE_YT"] = "";
			param[GetParamSyntax() + "NEGATIVE_KT"] = 0;
			param[GetParamSyntax() + "P01"] = 0;
			param[GetParamSyntax() + "P02"] = 0;
			param[GetParamSyntax() + "P03"] = 0;
			param[GetParamSyntax() + "P04"] = 0;
			param[GetParamSyntax() + "P05"] = 0;
			param[GetParamSyntax() + "P06"] = 0;
			param[GetParamSyntax() + "P07"] = 0;
		}

		/// <summary>
		/// Appends a blank row and makes it current. Set its properties afterwards, because Save
		/// inserts the values the setters copied into param, not what the row holds.
		/// </summary>
		public virtual void AddNew()
		{
			// Only a call made before any table exists queries the database. Later calls reuse the
			// columns already in the table.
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

			// NewRow alone leaves the row detached. Adding it to Rows gives it Added state, which
			// Save detects when it decides to build the insert command.
			currentRow = dataSet.Tables[0].NewRow();
			dataSet.Tables[0].Rows.Add(currentRow);
		}

		/// <summary>
		/// Returns true when the table holds any row after the fill, and that includes rows left
		/// from earlier loads or AddNew calls. With no rows it returns false, and Rewind leaves the
		/// cursor null.
		/// </summary>
		public virtual bool LoadAll()
		{
			bool result = false;

			// Uses a fresh adapter built from the connection string, then points its command at
			// the connection held by this object so that the transaction belongs to it.
			dataAdapter = GetAdapter("SELECT * FROM TAXCAL_F;", CONNECTSTRING);
			dataAdapter.SelectCommand.Connection = GetConnection();
			dataAdapter.SelectCommand.Transaction = GetTransaction();           
			// Fetched rows arrive Unchanged, so Save ignores them until a setter or
			// DeleteCurrentRow changes their state.
			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)
			{
				// Rewind, just below, replaces this with the first row of the default view. That
				// row can differ from Rows[0] when earlier rows are marked Deleted or the view is
				// sorted.
				currentRow = dataSet.Tables[0].Rows[0];
				result = true;
			}

			Rewind();
			return result;
		}

		/// <summary>
		/// Looks up rows by the four key columns and makes the first fetched one current. Rows
		/// already in the table stay where they are. With no match it returns false and leaves the
		/// current row unchanged.
		/// </summary>
		public virtual bool LoadByKey(string aPeriod,string aCycle,string aEmpCode,string aTaxType)
		{
			bool result = false;

			System.Collections.Generic.Dictionary<string, object> keyParams = new System.Collections.Generic.Dictionary<string, object>();
			keyParams.Add(GetParamSyntax() + "PERIOD", aPeriod);
			keyParams.Add(GetParamSyntax() + "CYCLE", aCycle);
			keyParams.Add(GetParamSyntax() + "EMPCODE", aEmpCode);
			keyParams.Add(GetParamSyntax() + "TAX_TYPE", aTaxType);

			IDbCommand selectCommand = CreateParameters(keyParams);

			selectCommand.Connection = GetConnection();
			selectCommand.CommandType = CommandType.Text;
			// The key values reach the database through the parameters built from keyParams, so
			// they are never joined into the SQL text.
			selectCommand.CommandText = "SELECT * FROM TAXCAL_F WHERE PERIOD = " + GetParamSyntax() + "PERIOD" +
				"   AND CYCLE = " + GetParamSyntax() + "CYCLE" +
				"   AND EMPCODE = " + GetParamSyntax() + "EMPCODE" +
				"   AND TAX_TYPE = " + GetParamSyntax() + "TAX_TYPE;";
			selectCommand.Transaction = GetTransaction();                     

			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = selectCommand;
			// Fill appends, so the row found by this call starts at the old row count.
			int before = dataSet.Tables.Count > 0 ? dataSet.Tables[0].Rows.Count : 0;
			dataAdapter.Fill(dataSet);

			// For example, with three rows already loaded, before is 3. A match is appended at
			// index 3 and becomes current; if two rows match, they land at 3 and 4 and index 3 is
			// chosen.
			if (dataSet.Tables[0].Rows.Count > before)
			{
				currentRow = dataSet.Tables[0].Rows[before];
				result = true;
			}

			keyParams.Clear();

			return result;
		}

		/// <summary>
		/// Writes every pending added, modified and deleted row of the table in one adapter call,
		/// inside the held transaction if there is one. Calling Save before any load or AddNew
		/// fails at Tables[0], and that failure comes out as the wrapped exception below.
		/// </summary>
		public virtual void Save()
		{
			bool hasAdded = false;
			bool hasModified = false;
			bool hasDeleted = false;

			try
			{
				// With an empty table no flag is set, no command is built and Update has nothing
				// to write.
				if (dataSet.Tables[0].Rows.Count > 0)
				{
					// Only these three states matter, and Unchanged rows fall through. The loop
					// variable hides the currentRow field, so this scan does not move the cursor.
					foreach (DataRow currentRow in dataSet.Tables[0].Rows)
					{
						switch (currentRow.RowState)
						{
							case DataRowState.Added: hasAdded = true; break;
							case DataRowState.Modified: hasModified = true; break;
							case DataRowState.Deleted: hasDeleted = true; break;
						}
					}
				}

				// A fresh adapter gets only the commands this scan found rows for. An adapter
				// asked to write a row state it has no command for fails, so each command is built
				// only when such a row exists.
				dataAdapter = GetAdapter();

				if (hasAdded)
				{
					dataAdapter.InsertCommand = CreateInsertCommand(this.param);
					dataAdapter.InsertCommand.Connection = GetConnection();
					dataAdapter.InsertCommand.Transaction = GetTransaction();                                     
				}

				if (hasModified)
				{
					dataAdapter.UpdateCommand = CreateUpdateCommand(ResetDictionaryNulls(this.param));
					// Current values are bound because an update writes each row's new contents,
					// and the row's own ID fills the WHERE clause.
					BindToColumns(dataAdapter.UpdateCommand, dataSet.Tables[0], DataRowVersion.Current);
					dataAdapter.UpdateCommand.Connection = GetConnection();
					dataAdapter.UpdateCommand.Transaction = GetTransaction();                                   
				}

				if (hasDeleted)
				{
					dataAdapter.DeleteCommand = CreateDeleteCommand(ResetDictionaryNulls(this.param));
					// Original is needed because a row in Deleted state has no Current version,
					// and reading Current would throw.
					BindToColumns(dataAdapter.DeleteCommand, dataSet.Tables[0], DataRowVersion.Original);
					dataAdapter.DeleteCommand.Connection = GetConnection();
					dataAdapter.DeleteCommand.Transaction = GetTransaction();                                     
				}

				// The update and delete parameters are bound to the columns of each row, so every
				// modified or deleted row is written with its own values and ID. The insert takes
				// its values from the param dictionary, which holds the last values written through
				// the property setters, so callers should add and save one row at a time.
				dataAdapter.Update(dataSet);

				// Runs only when Update returns normally. After a failure param keeps its values,
				// so a second Save sends the same insert data.
				InitializeParam();
			}
			catch (Exception e)
			{
				// The new Exception carries only the prefixed message text. The original
				// exception's type and stack trace are not attached.
				throw new Exception("Error found with details: \n\t" + e.Message);
			}
		}

		/// <summary>
		/// Every command in this class takes its connection from here. A connection given to the
		/// constructor wins, otherwise the base class's ActiveConnection is used.
		/// </summary>
		public IDbConnection GetConnection()
		{
			if (this.connection != null)
				return this.connection;
			else
				return ActiveConnection;
		}

		/// <summary>
		/// May return null, and commands then carry no transaction.
		/// </summary>
		public IDbTransaction GetTransaction()
		{
			return this.transaction;
		}

		/// <summary>
		/// A row loaded from the database becomes Deleted and is removed by the next Save. A row
		/// still in Added state leaves the table at once and never reaches the database. The field
		/// keeps pointing at the row, so the property getters then fall back to their defaults.
		/// </summary>
		public virtual void DeleteCurrentRow()
		{
			if (currentRow != null)
			{
				currentRow.Delete();
			}
		}

		/// <summary>
		/// Reports the state of the cursor row, or Detached when there is no cursor row. Table 0
		/// must exist, because Tables[0] is read before the row is checked.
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
		/// Counts rows in the default view, so rows marked Deleted are not counted. With five rows
		/// of which one is deleted, RowCount is 4; with no table at all it is 0.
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
		/// Moves the cursor to the first row of the default view and keeps the enumerator for
		/// MoveNext. With an empty view both stay null and MoveNext returns false. Call it after a
		/// load or AddNew so that table 0 exists.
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
					// The enumerator starts before the first item, so one MoveNext is needed to
					// reach the first row of the view.
					enumerator.MoveNext();
					DataRowView currentRowView = enumerator.Current as DataRowView;
					currentRow = currentRowView.Row;
				}
			}
		}

		/// <summary>
		/// Advances to the next view row. It returns false past the end or when Rewind found
		/// nothing, so a walk reads the row Rewind chose and then loops while this returns true.
		/// </summary>
		public bool MoveNext()
		{
			bool result = false;

			if (enumerator != null && enumerator.MoveNext())
			{
				DataRowView currentRowView = enumerator.Current as DataRowView;
				currentRow = currentRowView.Row;
				result = true;
			}

			return result;
		}
      
		/// <summary>
		/// Empties every table but keeps its columns, so a later AddNew skips the schema query. The
		/// cursor and enumerator are not reset, so call Rewind or a load before reading properties.
		/// Returns true when table 0 exists and is now empty, and false when no table was ever
		/// created.
		/// </summary>
		public bool ClearDataSet()
		{
			bool result = false;

			dataSet.Clear();

			if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
				result = true;

			return result;
		}

		/// <summary>
		/// Returns this instance's own DataSet, so rows changed through it are the ones Save
		/// writes.
		/// </summary>
		public DataSet GetDataSet
		{
			get
			{
				return dataSet;
			}
		}

		/// <summary>
		/// Builds the INSERT from the param dictionary, not from the row, which is why every setter
		/// mirrors its value into param. ID is not in the column list, so no ID value appears in
		/// the statement. Columns and placeholders pair up by position. A new column needs an entry
		/// in both lists, and also in the constructor, InitializeParam, a property and ColumnNames.
		/// </summary>
		protected IDbCommand CreateInsertCommand(System.Collections.Generic.Dictionary<string, object> param)
		{
			IDbCommand insertCommand = CreateParameters(param);
			insertCommand.CommandType = CommandType.Text;
			insertCommand.CommandText = "INSERT INTO TAXCAL_F (" +
				"   PERIOD," +
				"   CYCLE," +
				"   EMPCODE," +
				"   TAX_TYPE," +
				"   DESCRIPTION," +
				"   TAX_CATEGORY," +
				"   TAX_WAGE," +
				"   MAX_RELIEF," +
				"   EPF_RELIEF," +
				"   TP1_RELIEF," +
				"   CUR_RELIEF," +
				"   F_K," +
				"   F_K1," +
				"   F_K2," +
				"   F_KT," +
				"   F_N," +
				"   F_Y," +
				"   F_Y1," +
				"   F_Y2," +
				"   F_YT," +
				"   F_D," +
				"   F_S," +
				"   F_C," +
				"   F_ELP," +
				"   F_LP1," +
				"   F_P," +
				"   F_M," +
				"   F_R," +
				"   F_B," +
				"   F_Z," +
				"   F_X," +
				"   GROSS_TAX_AMT," +
				"   CUR_ZAKAT_AMT," +
				"   NETT_TAX_AMT," +
				"   TAX_YEAR_AMT," +
				"   STATUS," +
				"   MODIFIED_BY," +
				"   MODIFIED_DATE," +
				"   REMARKS," +
				"   TAX_EXEMPT," +
				"   ADDPAY_EXEMPT," +
				"   F_DU," +
				"   F_SU," +
				"   ADDEPF," +
				"   NEGATIVE_YT," +
				"   NEGATIVE_KT," +
				"   P01," +
				"   P02," +
				"   P03," +
				"   P04," +
				"   P05," +
				"   P06," +
				"   P07" +
				"   ) VALUES ( " +
				GetParamSyntax() + "PERIOD, " +
				GetParamSyntax() + "CYCLE, " +
				GetParamSyntax() + "EMPCODE, " +
				GetParamSyntax() + "TAX_TYPE, " +
				GetParamSyntax() + "DESCRIPTION, " +
				GetParamSyntax() + "TAX_CATEGORY, " +
				GetParamSyntax() + "TAX_WAGE, " +
				GetParamSyntax() + "MAX_RELIEF, " +
				GetParamSyntax() + "EPF_RELIEF, " +
				GetParamSyntax() + "TP1_RELIEF, " +
				GetParamSyntax() + "CUR_RELIEF, " +
				GetParamSyntax() + "F_K, " +
				GetParamSyntax() + "F_K1, " +
				GetParamSyntax() + "F_K2, " +
				GetParamSyntax() + "F_KT, " +
				GetParamSyntax() + "F_N, " +
				GetParamSyntax() + "F_Y, " +
				GetParamSyntax() + "F_Y1, " +
				GetParamSyntax() + "F_Y2, " +
				GetParamSyntax() + "F_YT, " +
				GetParamSyntax() + "F_D, " +
				GetParamSyntax() + "F_S, " +
				GetParamSyntax() + "F_C, " +
				GetParamSyntax() + "F_ELP, " +
				GetParamSyntax() + "F_LP1, " +
				GetParamSyntax() + "F_P, " +
				GetParamSyntax() + "F_M, " +
				GetParamSyntax() + "F_R, " +
				GetParamSyntax() + "F_B, " +
				GetParamSyntax() + "F_Z, " +
				GetParamSyntax() + "F_X, " +
				GetParamSyntax() + "GROSS_TAX_AMT, " +
				GetParamSyntax() + "CUR_ZAKAT_AMT, " +
				GetParamSyntax() + "NETT_TAX_AMT, " +
				GetParamSyntax() + "TAX_YEAR_AMT, " +
				GetParamSyntax() + "STATUS, " +
				GetParamSyntax() + "MODIFIED_BY, " +
				GetParamSyntax() + "MODIFIED_DATE, " +
				GetParamSyntax() + "REMARKS, " +
				GetParamSyntax() + "TAX_EXEMPT, " +
				GetParamSyntax() + "ADDPAY_EXEMPT, " +
				GetParamSyntax() + "F_DU, " +
				GetParamSyntax() + "F_SU, " +
				GetParamSyntax() + "ADDEPF, " +
				GetParamSyntax() + "NEGATIVE_YT, " +
				GetParamSyntax() + "NEGATIVE_KT, " +
				GetParamSyntax() + "P01, " +
				GetParamSyntax() + "P02, " +
				GetParamSyntax() + "P03, " +
				GetParamSyntax() + "P04, " +
				GetParamSyntax() + "P05, " +
				GetParamSyntax() + "P06, " +
				GetParamSyntax() + "P07" +
				" );";
			return insertCommand;
		}

		/// <summary>
		/// Every column is overwritten, and the row is found by the ID parameter; Save binds each
		/// parameter to the column of the row being written.
		/// </summary>
		protected IDbCommand CreateUpdateCommand(System.Collections.Generic.Dictionary<string, object> param)
		{
			IDbCommand updateCommand = CreateParameters(param);
			updateCommand.CommandType = CommandType.Text;
			// The key columns PERIOD, CYCLE, EMPCODE and TAX_TYPE are rewritten as well. Changing
			// them on a loaded row saves the record under new key values with the same ID.
			updateCommand.CommandText = "UPDATE TAXCAL_F SET" +
				"   PERIOD = " + GetParamSyntax() + "PERIOD," +
				"   CYCLE = " + GetParamSyntax() + "CYCLE," +
				"   EMPCODE = " + GetParamSyntax() + "EMPCODE," +
				"   TAX_TYPE= " + GetParamSyntax() + "TAX_TYPE," +
				"   DESCRIPTION = " + GetParamSyntax() + "DESCRIPTION," +
				"   TAX_CATEGORY = " + GetParamSyntax() + "TAX_CATEGORY," +
				"   TAX_WAGE = " + GetParamSyntax() + "TAX_WAGE," +
				"   MAX_RELIEF = " + GetParamSyntax() + "MAX_RELIEF," +
				"   EPF_RELIEF = " + GetParamSyntax() + "EPF_RELIEF," +
				"   TP1_RELIEF = " + GetParamSyntax() + "TP1_RELIEF," +
				"   CUR_RELIEF = " + GetParamSyntax() + "CUR_RELIEF," +
				"   F_K = " + GetParamSyntax() + "F_K," +
				"   F_K1 = " + GetParamSyntax() + "F_K1," +
				"   F_K2 = " + GetParamSyntax() + "F_K2," +
				"   F_KT = " + GetParamSyntax() + "F_KT," +
				"   F_N = " + GetParamSyntax() + "F_N," +
				"   F_Y = " + GetParamSyntax() + "F_Y," +
				"   F_Y1 = " + GetParamSyntax() + "F_Y1," +
				"   F_Y2 = " + GetParamSyntax() + "F_Y2," +
				"   F_YT = " + GetParamSyntax() + "F_YT," +
				"   F_D = " + GetParamSyntax() + "F_D," +
				"   F_S = " + GetParamSyntax() + "F_S," +
				"   F_C = " + GetParamSyntax() + "F_C," +
				"   F_ELP = " + GetParamSyntax() + "F_ELP," +
				"   F_LP1 = " + GetParamSyntax() + "F_LP1," +
				"   F_P = " + GetParamSyntax() + "F_P," +
				"   F_M = " + GetParamSyntax() + "F_M," +
				"   F_R = " + GetParamSyntax() + "F_R," +
				"   F_B = " + GetParamSyntax() + "F_B," +
				"   F_Z = " + GetParamSyntax() + "F_Z," +
				"   F_X = " + GetParamSyntax() + "F_X," +
				"   GROSS_TAX_AMT = " + GetParamSyntax() + "GROSS_TAX_AMT," +
				"   CUR_ZAKAT_AMT = " + GetParamSyntax() + "CUR_ZAKAT_AMT," +
				"   NETT_TAX_AMT = " + GetParamSyntax() + "NETT_TAX_AMT," +
				"   TAX_YEAR_AMT = " + GetParamSyntax() + "TAX_YEAR_AMT," +
				"   STATUS = " + GetParamSyntax() + "STATUS," +
				"   MODIFIED_BY = " + GetParamSyntax() + "MODIFIED_BY," +
				"   MODIFIED_DATE = " + GetParamSyntax() + "MODIFIED_DATE," +
				"   REMARKS = " + GetParamSyntax() + "REMARKS," +
				"   TAX_EXEMPT = " + GetParamSyntax() + "TAX_EXEMPT," +
				"   ADDPAY_EXEMPT = " + GetParamSyntax() + "ADDPAY_EXEMPT," +
				"   F_DU = " + GetParamSyntax() + "F_DU," +
				"   F_SU = " + GetParamSyntax() + "F_SU," +
				"   ADDEPF = " + GetParamSyntax() + "ADDEPF," +
				"   NEGATIVE_YT = " + GetParamSyntax() + "NEGATIVE_YT," +
				"   NEGATIVE_KT = " + GetParamSyntax() + "NEGATIVE_KT," +
				"   P01 = " + GetParamSyntax() + "P01," +
				"   P02 = " + GetParamSyntax() + "P02," +
				"   P03 = " + GetParamSyntax() + "P03," +
				"   P04 = " + GetParamSyntax() + "P04," +
				"   P05 = " + GetParamSyntax() + "P05," +
				"   P06 = " + GetParamSyntax() + "P06," +
				"   P07 = " + GetParamSyntax() + "P07 WHERE ID = " + GetParamSyntax() + "ID;";
			return updateCommand;
		}

		/// <summary>
		/// Only the ID placeholder appears in the SQL, so a row's other columns play no part in
		/// which record is removed.
		/// </summary>
		protected IDbCommand CreateDeleteCommand(System.Collections.Generic.Dictionary<string, object> param)
		{
			IDbCommand deleteCommand = CreateParameters(param);
			deleteCommand.CommandType = CommandType.Text;
			// Save binds the ID to the original ID of each row marked Deleted.
			deleteCommand.CommandText = "DELETE FROM TAXCAL_F WHERE ID = " + GetParamSyntax() + "ID;";
			return deleteCommand;
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Read through an unboxing cast, which succeeds only when the column holds an Int32. A
		/// DBNull column, another stored type, a deleted row or no current row all read as 0.
		/// </summary>
		public virtual int ID
		{
			get
			{
				try { return (int)currentRow["ID"]; } catch { return 0; }
			}
			set
			{
				// Each setter writes both the row and the param dictionary; the dictionary
				// supplies the values that Save sends for a new row. Setting a property with no
				// current row throws.
				currentRow["ID"] = value;
				param[GetParamSyntax() + "ID"] = value;
			}
		}
		/// <summary>
		/// The string getters return an empty string for DBNull, a deleted row or no current row.
		/// An empty result therefore cannot be told apart from a stored empty string.
		/// </summary>
		public virtual string PERIOD
		{
			get
			{
				try { return (string)currentRow["PERIOD"]; } catch { return ""; }
			}
			set
			{
				currentRow["PERIOD"] = value;
				param[GetParamSyntax() + "PERIOD"] = value;
			}
		}
		public virtual string CYCLE
		{
			get
			{
				try { return (string)currentRow["CYCLE"]; } catch { return ""; }
			}
			set
			{
				currentRow["CYCLE"] = value;
				param[GetParamSyntax() + "CYCLE"] = value;
			}
		}
		public virtual string EMPCODE
		{
			get
			{
				try { return (string)currentRow["EMPCODE"]; } catch { return ""; }
			}
			set
			{
				currentRow["EMPCODE"] = value;
				param[GetParamSyntax() + "EMPCODE"] = value;
			}
		}
		public virtual string TAX_TYPE
		{
			get
			{
				try { return (string)currentRow["TAX_TYPE"]; } catch { return ""; }
			}
			set
			{
				currentRow["TAX_TYPE"] = value;
				param[GetParamSyntax() + "TAX_TYPE"] = value;
			}
		}
		public virtual string DESCRIPTION
		{
			get
			{
				try { return (string)currentRow["DESCRIPTION"]; } catch { return ""; }
			}
			set
			{
				currentRow["DESCRIPTION"] = value;
				param[GetParamSyntax() + "DESCRIPTION"] = value;
			}
		}
		public virtual string TAX_CATEGORY
		{
			get
			{
				try { return (string)currentRow["TAX_CATEGORY"]; } catch { return ""; }
			}
			set
			{
				currentRow["TAX_CATEGORY"] = value;
				param[GetParamSyntax() + "TAX_CATEGORY"] = value;
			}
		}
		public virtual double TAX_WAGE
		{
			get
			{
				try { return Convert.ToDouble(currentRow["TAX_WAGE"]); } catch { return 0; }
			}
			set
			{
				currentRow["TAX_WAGE"] = value;
				param[GetParamSyntax() + "TAX_WAGE"] = value;
			}
		}
		public virtual double MAX_RELIEF
		{
			get
			{
				try { return Convert.ToDouble(currentRow["MAX_RELIEF"]); } catch { return 0; }
			}
			set
			{
				currentRow["MAX_RELIEF"] = value;
				param[GetParamSyntax() + "MAX_RELIEF"] = value;
			}
		}
		public virtual double EPF_RELIEF
		{
			get
			{
				try { return Convert.ToDouble(currentRow["EPF_RELIEF"]); } catch { return 0; }
			}
			set
			{
				currentRow["EPF_RELIEF"] = value;
				param[GetParamSyntax() + "EPF_RELIEF"] = value;
			}
		}
		public virtual double TP1_RELIEF
		{
			get
			{
				try { return Convert.ToDouble(currentRow["TP1_RELIEF"]); } catch { return 0; }
			}
			set
			{
				currentRow["TP1_RELIEF"] = value;
				param[GetParamSyntax() + "TP1_RELIEF"] = value;
			}
		}
		public virtual double CUR_RELIEF
		{
			get
			{
				try { return Convert.ToDouble(currentRow["CUR_RELIEF"]); } catch { return 0; }
			}
			set
			{
				currentRow["CUR_RELIEF"] = value;
				param[GetParamSyntax() + "CUR_RELIEF"] = value;
			}
		}
		public virtual double F_K
		{
			get
			{
				try { return Convert.ToDouble(currentRow["F_K"]); } catch { return 0; }
			}
			set
			{
				currentRow["F_K"] = value;
				param[GetParamSyntax() + "F_K"] = value;
			}
		}
		public virtual double F_K1
		{
			get
			{
				try { return Convert.ToDouble(currentRow["F_K1"]); } catch { return 0; }
			}
			set
			{
				currentRow["F_K1"] = value;
				param[GetParamSyntax() + "F_K1"] = value;
			}
		}
		public virtual double F_K2
		{
			get
			{
				try { return Convert.ToDouble(currentRow["F_K2"]); } catch { return 0; }
			}
			set
			{
				currentRow["F_K2"] = value;
				param[GetParamSyntax() + "F_K2"] = value;
			}
		}
		public virtual double F_KT
		{
			get
			{
				try { return Convert.ToDouble(currentRow["F_KT"]); } catch { return 0; }
			}
			set
			{
				currentRow["F_KT"] = value;
				param[GetParamSyntax() + "F_KT"] = value;
			}
		}
		public virtual double F_N
		{
			get
			{
				try { return Convert.ToDouble(currentRow["F_N"]); } catch { return 0; }
			}
			set
			{
				currentRow["F_N"] = value;
				param[GetParamSyntax() + "F_N"] = value;
			}
		}
		public virtual double F_Y
		{
			get
			{
				try { return Convert.ToDouble(currentRow["F_Y"]); } catch { return 0; }
			}
			set
			{
				currentRow["F_Y"] = value;
				param[GetParamSyntax() + "F_Y"] = value;
			}
		}
		public virtual double F_Y1
		{
			get
			{
				try { return Convert.ToDouble(currentRow["F_Y1"]); } catch { return 0; }
			}
			set
			{
				currentRow["F_Y1"] = value;
				param[GetParamSyntax() + "F_Y1"] = value;
			}
		}
		public virtual double F_Y2
		{
			get
			{
				try { return Convert.ToDouble(currentRow["F_Y2"]); } catch { return 0; }
			}
			set
			{
				currentRow["F_Y2"] = value;
				param[GetParamSyntax() + "F_Y2"] = value;
			}
		}
		public virtual double F_YT
		{
			get
			{
				try { return Convert.ToDouble(currentRow["F_YT"]); } catch { return 0; }
			}
			set
			{
				currentRow["F_YT"] = value;
				param[GetParamSyntax() + "F_YT"] = value;
			}
		}
		public virtual double F_D
		{
			get
			{
				try { return Convert.ToDouble(currentRow["F_D"]); } catch { return 0; }
			}
			set
			{
				currentRow["F_D"] = value;
				param[GetParamSyntax() + "F_D"] = value;
			}
		}
		public virtual double F_S
		{
			get
			{
				try { return Convert.ToDouble(currentRow["F_S"]); } catch { return 0; }
			}
			set
			{
				currentRow["F_S"] = value;
				param[GetParamSyntax() + "F_S"] = value;
			}
		}
		public virtual double F_C
		{
			get
			{
				try { return Convert.ToDouble(currentRow["F_C"]); } catch { return 0; }
			}
			set
			{
				currentRow["F_C"] = value;
				param[GetParamSyntax() + "F_C"] = value;
			}
		}
		public virtual double F_ELP
		{
			get
			{
				try { return Convert.ToDouble(currentRow["F_ELP"]); } catch { return 0; }
			}
			set
			{
				currentRow["F_ELP"] = value;
				param[GetParamSyntax() + "F_ELP"] = value;
			}
		}
		public virtual double F_LP1
		{
			get
			{
				try { return Convert.ToDouble(currentRow["F_LP1"]); } catch { return 0; }
			}
			set
			{
				currentRow["F_LP1"] = value;
				param[GetParamSyntax() + "F_LP1"] = value;
			}
		}
		public virtual double F_P
		{
			get
			{
				try { return Convert.ToDouble(currentRow["F_P"]); } catch { return 0; }
			}
			set
			{
				currentRow["F_P"] = value;
				param[GetParamSyntax() + "F_P"] = value;
			}
		}
		public virtual double F_M
		{
			get
			{
				try { return Convert.ToDouble(currentRow["F_M"]); } catch { return 0; }
			}
			set
			{
				currentRow["F_M"] = value;
				param[GetParamSyntax() + "F_M"] = value;
			}
		}
		public virtual double F_R
		{
			get
			{
				try { return Convert.ToDouble(currentRow["F_R"]); } catch { return 0; }
			}
			set
			{
				currentRow["F_R"] = value;
				param[GetParamSyntax() + "F_R"] = value;
			}
		}
		public virtual double F_B
		{
			get
			{
				try { return Convert.ToDouble(currentRow["F_B"]); } catch { return 0; }
			}
			set
			{
				currentRow["F_B"] = value;
				param[GetParamSyntax() + "F_B"] = value;
			}
		}
		public virtual double F_Z
		{
			get
			{
				try { return Convert.ToDouble(currentRow["F_Z"]); } catch { return 0; }
			}
			set
			{
				currentRow["F_Z"] = value;
				param[GetParamSyntax() + "F_Z"] = value;
			}
		}
		public virtual double F_X
		{
			get
			{
				try { return Convert.ToDouble(currentRow["F_X"]); } catch { return 0; }
			}
			set
			{
				currentRow["F_X"] = value;
				param[GetParamSyntax() + "F_X"] = value;
			}
		}
		public virtual double GROSS_TAX_AMT
		{
			get
			{
				try { return Convert.ToDouble(currentRow["GROSS_TAX_AMT"]); } catch { return 0; }
			}
			set
			{
				currentRow["GROSS_TAX_AMT"] = value;
				param[GetParamSyntax() + "GROSS_TAX_AMT"] = value;
			}
		}
		public virtual double CUR_ZAKAT_AMT
		{
			get
			{
				try { return Convert.ToDouble(currentRow["CUR_ZAKAT_AMT"]); } catch { return 0; }
			}
			set
			{
				currentRow["CUR_ZAKAT_AMT"] = value;
				param[GetParamSyntax() + "CUR_ZAKAT_AMT"] = value;
			}
		}
		public virtual double NETT_TAX_AMT
		{
			get
			{
				try { return Convert.ToDouble(currentRow["NETT_TAX_AMT"]); } catch { return 0; }
			}
			set
			{
				currentRow["NETT_TAX_AMT"] = value;
				param[GetParamSyntax() + "NETT_TAX_AMT"] = value;
			}
		}
		public virtual double TAX_YEAR_AMT
		{
			get
			{
				try { return Convert.ToDouble(currentRow["TAX_YEAR_AMT"]); } catch { return 0; }
			}
			set
			{
				currentRow["TAX_YEAR_AMT"] = value;
				param[GetParamSyntax() + "TAX_YEAR_AMT"] = value;
			}
		}
		public virtual string STATUS
		{
			get
			{
				try { return (string)currentRow["STATUS"]; } catch { return ""; }
			}
			set
			{
				currentRow["STATUS"] = value;
				param[GetParamSyntax() + "STATUS"] = value;
			}
		}
		public virtual string MODIFIED_BY
		{
			get
			{
				try { return (string)currentRow["MODIFIED_BY"]; } catch { return ""; }
			}
			set
			{
				currentRow["MODIFIED_BY"] = value;
				param[GetParamSyntax() + "MODIFIED_BY"] = value;
			}
		}
		/// <summary>
		/// Falls back to the same 1900-01-01 that InitializeParam stores, so a missing date and the
		/// reset default read alike.
		/// </summary>
		public virtual DateTime MODIFIED_DATE
		{
			get
			{
				try { return (DateTime)currentRow["MODIFIED_DATE"]; } catch { return DateTime.Parse("01/01/1900"); }
			}
			set
			{
				currentRow["MODIFIED_DATE"] = value;
				param[GetParamSyntax() + "MODIFIED_DATE"] = value;
			}
		}
		public virtual string REMARKS
		{
			get
			{
				try { return (string)currentRow["REMARKS"]; } catch { return ""; }
			}
			set
			{
				currentRow["REMARKS"] = value;
				param[GetParamSyntax() + "REMARKS"] = value;
			}
		}
		public virtual double TAX_EXEMPT
		{
			get
			{
				try { return Convert.ToDouble(currentRow["TAX_EXEMPT"]); } catch { return 0; }
			}
			set
			{
				currentRow["TAX_EXEMPT"] = value;
				param[GetParamSyntax() + "TAX_EXEMPT"] = value;
			}
		}
		public virtual double ADDPAY_EXEMPT
		{
			get
			{
				try { return Convert.ToDouble(currentRow["ADDPAY_EXEMPT"]); } catch { return 0; }
			}
			set
			{
				currentRow["ADDPAY_EXEMPT"] = value;
				param[GetParamSyntax() + "ADDPAY_EXEMPT"] = value;
			}
		}
		public virtual double F_DU
		{
			get
			{
				try { return Convert.ToDouble(currentRow["F_DU"]); } catch { return 0; }
			}
			set
			{
				currentRow["F_DU"] = value;
				param[GetParamSyntax() + "F_DU"] = value;
			}
		}
		public virtual double F_SU
		{
			get
			{
				try { return Convert.ToDouble(currentRow["F_SU"]); } catch { return 0; }
			}
			set
			{
				currentRow["F_SU"] = value;
				param[GetParamSyntax() + "F_SU"] = value;
			}
		}
		public virtual double ADDEPF
		{
			get
			{
				try { return Convert.ToDouble(currentRow["ADDEPF"]); } catch { return 0; }
			}
			set
			{
				currentRow["ADDEPF"] = value;
				param[GetParamSyntax() + "ADDEPF"] = value;
			}
		}
		/// <summary>
		/// Read through a string cast, so the column must hold text. Any non-text value reads back
		/// as an empty string.
		/// </summary>
		public virtual string NEGATIVE_YT
		{
			get
			{
				try { return (string)currentRow["NEGATIVE_YT"]; } catch { return ""; }
			}
			set
			{
				currentRow["NEGATIVE_YT"] = value;
				param[GetParamSyntax() + "NEGATIVE_YT"] = value;
			}
		}
		public virtual string NEGATIVE_KT
		{
			get
			{
				try { return (string)currentRow["NEGATIVE_KT"]; } catch { return ""; }
			}
			set
			{
				currentRow["NEGATIVE_KT"] = value;
				param[GetParamSyntax() + "NEGATIVE_KT"] = value;
			}
		}
		/// <summary>
		/// P01 to P07 follow the same double pattern, and each is mirrored into the parameter of
		/// the same name.
		/// </summary>
		public virtual double P01
		{
			get
			{
				try { return Convert.ToDouble(currentRow["P01"]); } catch { return 0; }
			}
			set
			{
				currentRow["P01"] = value;
				param[GetParamSyntax() + "P01"] = value;
			}
		}
		public virtual double P02
		{
			get
			{
				try { return Convert.ToDouble(currentRow["P02"]); } catch { return 0; }
			}
			set
			{
				currentRow["P02"] = value;
				param[GetParamSyntax() + "P02"] = value;
			}
		}
		public virtual double P03
		{
			get
			{
				try { return Convert.ToDouble(currentRow["P03"]); } catch { return 0; }
			}
			set
			{
				currentRow["P03"] = value;
				param[GetParamSyntax() + "P03"] = value;
			}
		}
		public virtual double P04
		{
			get
			{
				try { return Convert.ToDouble(currentRow["P04"]); } catch { return 0; }
			}
			set
			{
				currentRow["P04"] = value;
				param[GetParamSyntax() + "P04"] = value;
			}
		}
		public virtual double P05
		{
			get
			{
				try { return Convert.ToDouble(currentRow["P05"]); } catch { return 0; }
			}
			set
			{
				currentRow["P05"] = value;
				param[GetParamSyntax() + "P05"] = value;
			}
		}
		public virtual double P06
		{
			get
			{
				try { return Convert.ToDouble(currentRow["P06"]); } catch { return 0; }
			}
			set
			{
				currentRow["P06"] = value;
				param[GetParamSyntax() + "P06"] = value;
			}
		}
		public virtual double P07
		{
			get
			{
				try { return Convert.ToDouble(currentRow["P07"]); } catch { return 0; }
			}
			set
			{
				currentRow["P07"] = value;
				param[GetParamSyntax() + "P07"] = value;
			}
		}

		#endregion

		/// <summary>
		/// Holds the column name strings that the properties and SQL use. Callers can use them to
		/// index rows from GetDataSet or to set the default view's sort and filter. Changing that
		/// sort or filter changes what Rewind, MoveNext and RowCount see.
		/// </summary>
		public class ColumnNames
		{
			public const string ID = "ID";
			public const string PERIOD = "PERIOD";
			public const string CYCLE = "CYCLE";
			public const string EMPCODE = "EMPCODE";
			public const string TAX_TYPE = "TAX_TYPE";
			public const string DESCRIPTION = "DESCRIPTION";
			public const string TAX_CATEGORY = "TAX_CATEGORY";
			public const string TAX_WAGE = "TAX_WAGE";
			public const string MAX_RELIEF = "MAX_RELIEF";
			public const string EPF_RELIEF = "EPF_RELIEF";
			public const string TP1_RELIEF = "TP1_RELIEF";
			public const string CUR_RELIEF = "CUR_RELIEF";
			public const string F_K = "F_K";
			public const string F_K1 = "F_K1";
			public const string F_K2 = "F_K2";
			public const string F_KT = "F_KT";
			public const string F_N = "F_N";
			public const string F_Y = "F_Y";
			public const string F_Y1 = "F_Y1";
			public const string F_Y2 = "F_Y2";
			public const string F_YT = "F_YT";
			public const string F_D = "F_D";
			public const string F_S = "F_S";
			public const string F_C = "F_C";
			public const string F_ELP = "F_ELP";
			public const string F_LP1 = "F_LP1";
			public const string F_P = "F_P";
			public const string F_M = "F_M";
			public const string F_R = "F_R";
			public const string F_B = "F_B";
			public const string F_Z = "F_Z";
			public const string F_X = "F_X";
			public const string GROSS_TAX_AMT = "GROSS_TAX_AMT";
			public const string CUR_ZAKAT_AMT = "CUR_ZAKAT_AMT";
			public const string NETT_TAX_AMT = "NETT_TAX_AMT";
			public const string TAX_YEAR_AMT = "TAX_YEAR_AMT";
			public const string STATUS = "STATUS";
			public const string MODIFIED_BY = "MODIFIED_BY";
			public const string MODIFIED_DATE = "MODIFIED_DATE";
			public const string REMARKS = "REMARKS";
			public const string TAX_EXEMPT = "TAX_EXEMPT";
			public const string ADDPAY_EXEMPT = "ADDPAY_EXEMPT";
			public const string F_DU = "F_DU";
			public const string F_SU = "F_SU";
			public const string ADDEPF = "ADDEPF";
			public const string NEGATIVE_YT = "NEGATIVE_YT";
			public const string NEGATIVE_KT = "NEGATIVE_KT";
			public const string P01 = "P01";
			public const string P02 = "P02";
			public const string P03 = "P03";
			public const string P04 = "P04";
			public const string P05 = "P05";
			public const string P06 = "P06";
			public const string P07 = "P07";
		}
	}
}
