/*
 * Reads and writes rows of the PPARA_SF table through one in-memory DataSet, with a single current
 * row that the typed properties read and write. A Load method or AddNew fills the DataSet's first
 * table and sets the current row. Rewind and MoveNext then walk that table's DefaultView, and Save
 * sends added, modified and deleted rows back through a data adapter. Each property setter writes
 * both the current row and the shared param dictionary, except ID, which writes only param. Save
 * builds its INSERT, UPDATE and DELETE commands from param and then resets it with
 * InitializeParam. Connection and transaction come from this instance's fields when set, otherwise
 * the connection comes from the base class.
 */
namespace Lorrerex.PayrollCore.DataAccess
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    /// <summary>
    /// The base class supplies GetParamSyntax, GetCommand, GetAdapter, CreateParameters,
    /// GetConnectString and ActiveConnection, which every query here relies on; every parameter
    /// name is GetParamSyntax() followed by a column name.
    /// </summary>
    public class _PPARA_SF : Connection.myDBConnect
    {   
		/// <summary>
		/// Attached to every command this class builds; when it is null, commands are sent without
		/// a transaction.
		/// </summary>
		public IDbTransaction transaction;
		/// <summary>
		/// Replaced by each load, AddNew and Save, so it only holds the adapter of the latest
		/// operation.
		/// </summary>
		public IDbDataAdapter dataAdapter;
		/// <summary>
		/// When set, GetConnection returns it instead of the base class's ActiveConnection.
		/// </summary>
		public IDbConnection connection;
		/// <summary>
		/// The WHERE 1=0 condition matches no row, so a Fill with this query brings back only the
		/// table's column layout; AddNew uses it to create an empty table it can add rows to.
		/// </summary>
		private string SelectSQL = "SELECT * FROM PPARA_SF WHERE 1=0" ;
		/// <summary>
		/// The row the properties read and write; it is null until a load finds rows or AddNew
		/// runs, and again after Rewind on an empty view.
		/// </summary>
		private DataRow currentRow = null;
		/// <summary>
		/// Set by Rewind and advanced by MoveNext over Tables[0].DefaultView; it is separate from
		/// currentRow, so assigning currentRow directly does not move it.
		/// </summary>
		private System.Collections.IEnumerator enumerator = null;
		/// <summary>
		/// Every Fill targets this same DataSet, so rows from successive loads sit together in
		/// Tables[0] until ClearDataSet empties it.
		/// </summary>
		protected DataSet dataSet = new DataSet();

        /// <summary>
        /// IS_HRD maps to the database column IS_SDF, which is also the column the IS_HRD property
        /// reads and writes, while the param key for it stays IS_HRD.
        /// </summary>
        public class ColumnNames
        {
			public const string PROFILECODE = "PROFILECODE";
			public const string SHIFT_STATUS = "SHIFT_STATUS";
			public const string SHIFT_DESC = "SHIFT_DESC";
			public const string RATE = "RATE";
			public const string IS_FUND = "IS_FUND";
			public const string IS_VOLUNTARY = "IS_VOLUNTARY";
			public const string IS_SOCSO = "IS_SOCSO";
			public const string IS_OT = "IS_OT";
			public const string IS_NPL = "IS_NPL";
			public const string IS_TAX = "IS_TAX";
			public const string IS_GRP = "IS_GRP";
			public const string OTH1 = "OTH1";
			public const string OTH2 = "OTH2";
			public const string OTH3 = "OTH3";
			public const string OTH4 = "OTH4";
			public const string OTH5 = "OTH5";
			public const string YEAR = "YEAR";
			public const string ID = "ID";
			public const string MY_COLUMN_START = "MY_COLUMN_START";
			public const string IS_EPF = "IS_EPF";
			public const string IS_PCB = "IS_PCB";
			public const string IS_HRD = "IS_SDF";
			public const string PAYCODE = "PAYCODE";
			public const string IS_PCB_FREQ = "IS_PCB_FREQ";
			public const string IS_EIS = "IS_EIS";
			public const string IS_RD = "IS_RD";
        }

        
        /// <summary>
        /// Shared by every INSERT, UPDATE and DELETE that Save builds. Property setters keep it in
        /// step with the current row, and the ID entry changes only through the ID setter or
        /// InitializeParam. It has no YEAR entry.
        /// </summary>
        public Dictionary<string, object> param = new Dictionary<string, object>();

		public _PPARA_SF()
		{
            // Registers every key with a null value, so later setters and InitializeParam only
            // overwrite existing entries; Dictionary.Add would throw on a repeated key.
            param.Add(GetParamSyntax() + "ID", null);
            param.Add(GetParamSyntax() + "PROFILECODE", null);
            param.Add(GetParamSyntax() + "SHIFT_STATUS", null);
            param.Add(GetParamSyntax() + "SHIFT_DESC", null);
            param.Add(GetParamSyntax() + "RATE", null);
            param.Add(GetParamSyntax() + "IS_FUND", null);
            param.Add(GetParamSyntax() + "IS_VOLUNTARY", null);
            param.Add(GetParamSyntax() + "IS_SOCSO", null);
            param.Add(GetParamSyntax() + "IS_OT", null);
            param.Add(GetParamSyntax() + "IS_NPL", null);
            param.Add(GetParamSyntax() + "IS_TAX", null);
            param.Add(GetParamSyntax() + "IS_GRP", null);
            param.Add(GetParamSyntax() + "OTH1", null);
            param.Add(GetParamSyntax() + "OTH2", null);
            param.Add(GetParamSyntax() + "OTH3", null);
            param.Add(GetParamSyntax() + "OTH4", null);
            param.Add(GetParamSyntax() + "OTH5", null);
            param.Add(GetParamSyntax() + "MY_COLUMN_START", null);
            param.Add(GetParamSyntax() + "IS_EPF", null);
            param.Add(GetParamSyntax() + "IS_PCB", null);
            param.Add(GetParamSyntax() + "IS_HRD", null);
            param.Add(GetParamSyntax() + "PAYCODE", null);
            param.Add(GetParamSyntax() + "IS_PCB_FREQ", null);
            param.Add(GetParamSyntax() + "IS_EIS", null);
            param.Add(GetParamSyntax() + "IS_RD", null);

		}

    	/// <summary>
    	/// Chains to the parameterless constructor, so param is populated before the transaction is
    	/// stored.
    	/// </summary>
    	public _PPARA_SF(IDbTransaction transaction) :this()
        {
        	this.transaction = transaction;
        }

    	/// <summary>
    	/// Passing a connection here makes GetConnection skip the base class's ActiveConnection for
    	/// every command of this instance.
    	/// </summary>
    	public _PPARA_SF(IDbConnection connection, IDbTransaction transaction) :this()
        {
        	this.transaction = transaction;
        	this.connection = connection;
        }

		/// <summary>
		/// Resets ID, SHIFT_STATUS, RATE and IS_TAX to 0 and every other entry to an empty string.
		/// Save calls it after a successful update, so values set for one Save do not carry into
		/// the next. Until it first runs, each entry is still null from the constructor.
		/// </summary>
		public virtual void InitializeParam()
		{
            param[GetParamSyntax() + "ID"] = 0;
            param[GetParamSyntax() + "PROFILECODE"] = "";
            param[GetParamSyntax() + "SHIFT_STATUS"] = 0;
            param[GetParamSyntax() + "SHIFT_DESC"] = "";
            param[GetParamSyntax() + "RATE"] = 0;
            param[GetParamSyntax() + "IS_FUND"] = "";
            param[GetParamSyntax() + "IS_VOLUNTARY"] = "";
            param[GetParamSyntax() + "IS_SOCSO"] = "";
            param[GetParamSyntax() + "IS_OT"] = "";
            param[GetParamSyntax() + "IS_NPL"] = "";
            param[GetParamSyntax() + "IS_TAX"] = 0;
            param[GetParamSyntax() + "IS_GRP"] = "";
            param[GetParamSyntax() + "OTH1"] = "";
            param[GetParamSyntax() + "OTH2"] = "";
            param[GetParamSyntax() + "OTH3"] = "";
            param[GetParamSyntax() + "OTH4"] = "";
            param[GetParamSyntax() + "OTH5"] = "";
            param[GetParamSyntax() + "MY_COLUMN_START"] = "";
            param[GetParamSyntax() + "IS_EPF"] = "";
            param[GetParamSyntax() + "IS_PCB"] = "";
            param[GetParamSyntax() + "IS_HRD"] = "";
            param[GetParamSyntax() + "PAYCODE"] = "";
            param[GetParamSyntax() + "IS_PCB_FREQ"] = "";
            param[GetParamSyntax() + "IS_EIS"] = "";
            param[GetParamSyntax() + "IS_RD"] = "";
		}

        /// <summary>
        /// Appends a blank row to Tables[0] and makes it the current row. Its columns start empty,
        /// so the getters return their defaults until values are set, and its Added state makes
        /// Save issue an INSERT.
        /// </summary>
        public virtual void AddNew()
        {


			// The layout is fetched only when no table exists yet; after a load, the new row joins
			// the table that already holds the loaded rows.
			if (dataSet.Tables.Count == 0)
			{
				// Load structure, however not data into dataSet
				IDbCommand tmpCommand = GetCommand();
				tmpCommand.Connection = GetConnection();
				tmpCommand.CommandType = CommandType.Text;
				tmpCommand.Transaction = GetTransaction();
				tmpCommand.CommandText = this.SelectSQL;
				dataAdapter = GetAdapter();
				dataAdapter.SelectCommand = tmpCommand;
				dataAdapter.Fill(this.dataSet);
			}
			// Tables[0] must exist here; the Fill above creates it from the column layout even
			// though the query returns no rows.
			currentRow = this.dataSet.Tables[0].NewRow();
			// Rewind is not called, so the new row stays current until the next Rewind, MoveNext
			// or successful load replaces it.
			this.dataSet.Tables[0].Rows.Add(currentRow);

        }

        /// <summary>
        /// Loads every PPARA_SF row into Tables[0] and positions on the first row of the
        /// DefaultView.
        /// </summary>
        public virtual bool LoadAll()
        {
			bool success = false;
			// This GetAdapter overload takes the SQL and a connect string; the lines after it then
			// replace the connection and transaction with this instance's own.
			dataAdapter = GetAdapter("SELECT * FROM PPARA_SF;", GetConnectString);
			dataAdapter.SelectCommand.Transaction = GetTransaction();
			dataAdapter.SelectCommand.Connection = GetConnection();
			dataAdapter.Fill(this.dataSet);	
			// The count covers every row in the table, including rows from earlier loads, so this
			// returns true when the table was already non-empty even if the query returned
			// nothing.
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				success = true;
			}
			// Rewind overrides the assignment above: currentRow becomes the first row of the
			// DefaultView, which differs from Rows[0] only when the view is sorted or filtered.
			this.Rewind();
			return success;
        }

		/// <summary>
		/// Matches SHIFT_STATUS and SHIFT_DESC, both bound as strings here. On success, the current
		/// row is the first row this call added.
		/// </summary>
		public virtual bool LoadByKey(string SHIFT_STATUS, string SHIFT_DESC)
		{
			bool success = false;
			Dictionary<string, object> tmp = new Dictionary<string, object>();
            tmp.Add(GetParamSyntax() + "SHIFT_STATUS", SHIFT_STATUS);
            tmp.Add(GetParamSyntax() + "SHIFT_DESC", SHIFT_DESC);
			IDbCommand tmpCommand = CreateParameters(tmp);
			tmpCommand.Connection = GetConnection();
			tmpCommand.Transaction = GetTransaction();
			tmpCommand.CommandType = CommandType.Text;
			tmpCommand.CommandText = "SELECT * FROM PPARA_SF WHERE SHIFT_STATUS = " + GetParamSyntax() + "SHIFT_STATUS AND SHIFT_DESC = " + GetParamSyntax() + "SHIFT_DESC;";
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = tmpCommand;	
			// Rows already in the table are counted first, so only rows added by this query decide
			// success; with no table yet the count is 0. Example: with 4 rows held and 2 returned,
			// before is 4, the count becomes 6, and currentRow is Rows[4].
			int before = dataSet.Tables.Count > 0 ? dataSet.Tables[0].Rows.Count : 0;
			dataAdapter.Fill(this.dataSet);

			// When no rows match, currentRow keeps its earlier value or stays null. The getters
			// then return defaults, and the setters throw.
			if (dataSet.Tables[0].Rows.Count > before)
			{
				// Rewind runs before the explicit assignment, so the current row is the first row
				// this load added, even if a DefaultView sort is in place.
				this.Rewind();
				// The enumerator stays at the view's first row, so a following MoveNext goes to
				// the view's second row, not to the row after this one.
				currentRow = dataSet.Tables[0].Rows[before];
				success = true;
			}
            tmp.Clear();
			return success;
		}

		/// <summary>
		/// Follows the same flow as the two-string overload, but filters on SHIFT_STATUS alone,
		/// bound as an int.
		/// </summary>
		public virtual bool LoadByKey(int SHIFT_STATUS)
		{
			bool success = false;
			Dictionary<string, object> tmp = new Dictionary<string, object>();
            tmp.Add(GetParamSyntax() + "SHIFT_STATUS", SHIFT_STATUS);
			IDbCommand tmpCommand = CreateParameters(tmp);
			tmpCommand.Connection = GetConnection();
			tmpCommand.Transaction = GetTransaction();
			tmpCommand.CommandType = CommandType.Text;
			tmpCommand.CommandText = "SELECT * FROM PPARA_SF WHERE SHIFT_STATUS = " + GetParamSyntax() + "SHIFT_STATUS;";
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = tmpCommand;	
			int before = dataSet.Tables.Count > 0 ? dataSet.Tables[0].Rows.Count : 0;
			dataAdapter.Fill(this.dataSet);

			// Any number of matching rows counts as success. Only the first new row becomes
			// current; the others are reached with Rewind and MoveNext over the whole view, which
			// also includes older rows.
			if (dataSet.Tables[0].Rows.Count > before)
			{
				this.Rewind();
				currentRow = dataSet.Tables[0].Rows[before];
				success = true;
			}
            tmp.Clear();
			return success;
		}

        /// <summary>
        /// Loads rows by SHIFT_DESC, using the same success rule and positioning as the LoadByKey
        /// overloads.
        /// </summary>
        public virtual bool LoadByStatusCode(string SHIFT_STATUS)
        {
            bool success = false;
            Dictionary<string, object> tmp = new Dictionary<string, object>();
            tmp.Add(GetParamSyntax() + "SHIFT_STATUS", SHIFT_STATUS);
            IDbCommand tmpCommand = CreateParameters(tmp);
            tmpCommand.Connection = GetConnection();
            tmpCommand.Transaction = GetTransaction();
            tmpCommand.CommandType = CommandType.Text;
            // The argument is compared with the SHIFT_DESC column, through the parameter named
            // SHIFT_STATUS.
            tmpCommand.CommandText = "SELECT * FROM PPARA_SF WHERE SHIFT_DESC = " + GetParamSyntax() + "SHIFT_STATUS;";
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = tmpCommand;
            int before = dataSet.Tables.Count > 0 ? dataSet.Tables[0].Rows.Count : 0;
            dataAdapter.Fill(this.dataSet);

            if (dataSet.Tables[0].Rows.Count > before)
            {
                this.Rewind();
                currentRow = dataSet.Tables[0].Rows[before];
                success = true;
            }
            tmp.Clear();
            return success;
        }

		/// <summary>
		/// Narrows the int SHIFT_STATUS lookup to one PROFILECODE; success and positioning follow
		/// the other LoadByKey overloads.
		/// </summary>
		public virtual bool LoadByKey(string PROFILECODE, int SHIFT_STATUS)
		{
			bool success = false;
			Dictionary<string, object> tmp = new Dictionary<string, object>();
			tmp.Add(GetParamSyntax() + "PROFILECODE", PROFILECODE);
            tmp.Add(GetParamSyntax() + "SHIFT_STATUS", SHIFT_STATUS);
			IDbCommand tmpCommand = CreateParameters(tmp);
			tmpCommand.Connection = GetConnection();
			tmpCommand.Transaction = GetTransaction();
			tmpCommand.CommandType = CommandType.Text;
			tmpCommand.CommandText = "SELECT * FROM PPARA_SF WHERE SHIFT_STATUS = " + GetParamSyntax() + "SHIFT_STATUS AND PROFILECODE = " + GetParamSyntax() + "PROFILECODE;";
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = tmpCommand;	
			int before = dataSet.Tables.Count > 0 ? dataSet.Tables[0].Rows.Count : 0;
			dataAdapter.Fill(this.dataSet);

			if (dataSet.Tables[0].Rows.Count > before)
			{
				this.Rewind();
				currentRow = dataSet.Tables[0].Rows[before];
				success = true;
			}
            tmp.Clear();
			return success;
		}

        /// <summary>
        /// Looks up by SHIFT_DESC within one PROFILECODE.
        /// </summary>
        public virtual bool LoadByKeyByProfileCode( string PROFILECODE, string SHIFT_DESC)
        {
            bool success = false;
            Dictionary<string, object> tmp = new Dictionary<string, object>();
            tmp.Add(GetParamSyntax() + "PROFILECODE", PROFILECODE);
            tmp.Add(GetParamSyntax() + "SHIFT_DESC", SHIFT_DESC);
            IDbCommand tmpCommand = CreateParameters(tmp);
            tmpCommand.Connection = GetConnection();
            tmpCommand.Transaction = GetTransaction();
            tmpCommand.CommandType = CommandType.Text;
            tmpCommand.CommandText = "SELECT * FROM PPARA_SF WHERE SHIFT_DESC = " + GetParamSyntax() + "SHIFT_DESC AND PROFILECODE = " + GetParamSyntax() + "PROFILECODE;";
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = tmpCommand;
            int before = dataSet.Tables.Count > 0 ? dataSet.Tables[0].Rows.Count : 0;
            dataAdapter.Fill(this.dataSet);

            if (dataSet.Tables[0].Rows.Count > before)
            {
                this.Rewind();
                currentRow = dataSet.Tables[0].Rows[before];
                success = true;
            }
            tmp.Clear();
            return success;
        }

		/// <summary>
		/// A row must match all three of PROFILECODE, SHIFT_STATUS and SHIFT_DESC.
		/// </summary>
		public virtual bool LoadByKey(string PROFILECODE, int SHIFT_STATUS, string SHIFT_DESC)
		{
			bool success = false;
			Dictionary<string, object> tmp = new Dictionary<string, object>();
			tmp.Add(GetParamSyntax() + "PROFILECODE", PROFILECODE);
            tmp.Add(GetParamSyntax() + "SHIFT_STATUS", SHIFT_STATUS);
            tmp.Add(GetParamSyntax() + "SHIFT_DESC", SHIFT_DESC);
			IDbCommand tmpCommand = CreateParameters(tmp);
			tmpCommand.Connection = GetConnection();
			tmpCommand.Transaction = GetTransaction();
			tmpCommand.CommandType = CommandType.Text;
			tmpCommand.CommandText = "SELECT * FROM PPARA_SF WHERE SHIFT_STATUS = " + GetParamSyntax() + "SHIFT_STATUS AND PROFILECODE = " + GetParamSyntax() + "PROFILECODE AND SHIFT_DESC = " + GetParamSyntax() + "SHIFT_DESC;";
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = tmpCommand;	
			int before = dataSet.Tables.Count > 0 ? dataSet.Tables[0].Rows.Count : 0;
			dataAdapter.Fill(this.dataSet);

			if (dataSet.Tables[0].Rows.Count > before)
			{
				this.Rewind();
				currentRow = dataSet.Tables[0].Rows[before];
				success = true;
			}
            tmp.Clear();
			return success;
		}

		/// <summary>
		/// Loads every row of one profile. Iterating them means Rewind and MoveNext, which also
		/// visit rows from earlier loads still in the table.
		/// </summary>
		public virtual bool LoadByKey(string PROFILECODE)
		{
			bool success = false;
			Dictionary<string, object> tmp = new Dictionary<string, object>();
			tmp.Add(GetParamSyntax() + "PROFILECODE", PROFILECODE);
			IDbCommand tmpCommand = CreateParameters(tmp);
			tmpCommand.Connection = GetConnection();
			tmpCommand.Transaction = GetTransaction();
			tmpCommand.CommandType = CommandType.Text;
			tmpCommand.CommandText = "SELECT * FROM PPARA_SF WHERE PROFILECODE = " + GetParamSyntax() + "PROFILECODE;";
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = tmpCommand;	
			int before = dataSet.Tables.Count > 0 ? dataSet.Tables[0].Rows.Count : 0;
			dataAdapter.Fill(this.dataSet);

			if (dataSet.Tables[0].Rows.Count > before)
			{
				this.Rewind();
				currentRow = dataSet.Tables[0].Rows[before];
				success = true;
			}
            tmp.Clear();
			return success;
		}

		/// <summary>
		/// Sends the pending changes of all rows in Tables[0] to PPARA_SF in one adapter Update,
		/// then resets param.
		/// </summary>
		public virtual void Save()
		{
            bool IsAdd = false;
            bool IsMod = false;
            bool IsDel = false;
			try 
			{
				// The scan only records which kinds of change are present, so each command is
				// built once however many rows share that state. With no table, this line throws,
				// and the catch below wraps the error.
				if (dataSet.Tables[0].Rows.Count > 0 )
				{
					foreach (DataRow tmp in dataSet.Tables[0].Rows)
					{
					   switch (tmp.RowState)
					   {
					       case DataRowState.Added :
					       	   IsAdd = true;
					           break;
						   case DataRowState.Modified :
						   	   IsMod = true;
					           break;
					       case DataRowState.Deleted :
					       	   IsDel = true;
					           break;
					   }
					}
				} 
				// A fresh adapter is used, and only the commands for the states found above are
				// set; unchanged rows need no command.
				dataAdapter = GetAdapter();
				 
				if (IsAdd == true)
				{
					// Each command is built from param, which holds the values last written
					// through the setters. An UPDATE or DELETE also needs the ID entry, which only
					// the ID setter or InitializeParam writes.
					dataAdapter.InsertCommand = CreateInsertCommand(param);
					dataAdapter.InsertCommand.Connection = GetConnection();
					dataAdapter.InsertCommand.Transaction = GetTransaction();
				}
				if (IsMod == true)
				{
					dataAdapter.UpdateCommand = CreateUpdateCommand(param);
					dataAdapter.UpdateCommand.Connection = GetConnection();
					dataAdapter.UpdateCommand.Transaction = GetTransaction();
				}
				if (IsDel == true)
				{
					dataAdapter.DeleteCommand = CreateDeleteCommand(param);
					dataAdapter.DeleteCommand.Connection = GetConnection();
					dataAdapter.DeleteCommand.Transaction = GetTransaction();
				}
				// By default the adapter accepts each row's changes after sending it, so updated
				// rows return to Unchanged and deleted rows leave the table; a second Save with no
				// new edits sends nothing.
				dataAdapter.Update(this.dataSet);
				// Runs only after Update succeeds; on failure, param keeps its values.
				this.InitializeParam();
				
			} catch (Exception e) {
				// Only the original exception's message is kept; its type and stack trace are not
				// passed on.
				throw new Exception("Error found with details: \n\t" + e.Message);
			} 
		}
     
	    /// <summary>
	    /// Every command built here gets its connection from this method, so an instance never
	    /// mixes the explicit connection with ActiveConnection.
	    /// </summary>
	    public IDbConnection GetConnection()
		{
			if(connection !=null) return connection;
			return this.ActiveConnection;
		}

		/// <summary>
		/// Returns null when no transaction was given to a constructor or assigned to the field.
		/// </summary>
		public IDbTransaction GetTransaction()
		{
			return transaction;
		}

        /// <summary>
        /// Marks the current row Deleted so the next Save issues a DELETE; DataRow.Delete removes a
        /// row still in the Added state from the table outright. With no current row, it does
        /// nothing.
        /// </summary>
        public virtual void DeleteCurrentRow()
        {
            if (currentRow != null)
            {
                currentRow.Delete();
            }
        }

        /// <summary>
        /// Returns Detached when there is no current row. Tables[0] must exist when this is called,
        /// because indexing an empty Tables collection throws.
        /// </summary>
        public DataRowState RowState()
		{
			if (dataSet.Tables[0] != null  && currentRow != null)
			{
				return currentRow.RowState;
			}
			else
			{
				return DataRowState.Detached;
			}
		}

		/// <summary>
		/// Counts the DefaultView, which by default leaves out rows marked Deleted: three rows with
		/// one deleted gives 2. It is 0 before any table exists.
		/// </summary>
		public int RowCount
		{
			get 
			{
				int rCount = 0;
				if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
				{
					rCount = dataSet.Tables[0].DefaultView.Count;
				}
				return rCount;
			}
		}

		/// <summary>
		/// Restarts enumeration and makes the view's first row current. With an empty view, both
		/// currentRow and the enumerator end up null, so MoveNext returns false and the getters
		/// return defaults.
		/// </summary>
		public void Rewind()
		{
			currentRow = null;
			enumerator = null;
			if (dataSet.Tables[0] != null)
			{
				if (dataSet.Tables[0].DefaultView.Count > 0)
				{
					// The enumerator yields DataRowView items in view order, so a sort or filter
					// on DefaultView decides which rows are visited and in what order.
					enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
					enumerator.MoveNext();
					DataRowView tmp = enumerator.Current as DataRowView;
					currentRow = tmp.Row;
				}
			}
		}

		/// <summary>
		/// Returns false when Rewind has not run, the view was empty, or the end was reached; in
		/// the last case currentRow stays on the last row. Rewind already sits on the first row, so
		/// read it before the first call.
		/// </summary>
		public bool MoveNext()
		{
			bool result = false;
			if (enumerator != null && enumerator.MoveNext())
			{
				DataRowView tmp = enumerator.Current as DataRowView;
				currentRow = tmp.Row;
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Removes the rows of every table but keeps their columns, so a later AddNew skips the
		/// layout query. It returns true when Tables[0] exists and is now empty. currentRow and the
		/// enumerator keep their old values, so call Rewind or a load before using the properties
		/// again.
		/// </summary>
		public bool ClearDataSet()
		{
			bool success = false;
			dataSet.Clear();
			if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count ==0 )
			success = true;
			return success;
		}

		/// <summary>
		/// Returns the DataSet field itself, so edits made through it are what Save writes.
		/// </summary>
		public DataSet GetDataSet
		{
			get
			{
				return this.dataSet;
			}
		}

		/// <summary>
		/// Writes sixteen columns. ID, MY_COLUMN_START, IS_EPF, IS_PCB, IS_SDF, PAYCODE,
		/// IS_PCB_FREQ, IS_EIS and IS_RD are not among them, so values set through those properties
		/// reach the row in memory but not the INSERT.
		/// </summary>
		protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
		{
			IDbCommand tmpCommand = CreateParameters(param);
            tmpCommand.CommandType = CommandType.Text;
            tmpCommand.CommandText = 
    @"INSERT INTO PPARA_SF(PROFILECODE, SHIFT_STATUS, SHIFT_DESC, RATE, IS_FUND, IS_VOLUNTARY, IS_SOCSO, IS_OT, IS_NPL, IS_TAX, IS_GRP, OTH1, OTH2, OTH3, OTH4, OTH5) VALUES (" 
      + GetParamSyntax() + "PROFILECODE, " 
      + GetParamSyntax() + "SHIFT_STATUS, " 
      + GetParamSyntax() + "SHIFT_DESC, " 
      + GetParamSyntax() + "RATE, " 
      + GetParamSyntax() + "IS_FUND, " 
      + GetParamSyntax() + "IS_VOLUNTARY, " 
      + GetParamSyntax() + "IS_SOCSO, " 
      + GetParamSyntax() + "IS_OT, " 
      + GetParamSyntax() + "IS_NPL, " 
      + GetParamSyntax() + "IS_TAX, " 
      + GetParamSyntax() + "IS_GRP, " 
      + GetParamSyntax() + "OTH1, " 
      + GetParamSyntax() + "OTH2, " 
      + GetParamSyntax() + "OTH3, " 
      + GetParamSyntax() + "OTH4, " 
      + GetParamSyntax() + "OTH5" 
+ ");";
			return tmpCommand;
		}

		/// <summary>
		/// Writes the same sixteen columns as the INSERT, for the row whose ID equals the ID entry
		/// in param; other columns stay as stored.
		/// </summary>
		protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
		{
			IDbCommand tmpCommand = CreateParameters(param);
            tmpCommand.CommandType = CommandType.Text;
            tmpCommand.CommandText = 
    @"UPDATE PPARA_SF SET PROFILECODE="+ GetParamSyntax() + "PROFILECODE" 
+ @", SHIFT_STATUS="+ GetParamSyntax() + "SHIFT_STATUS" 
+ @", SHIFT_DESC="+ GetParamSyntax() + "SHIFT_DESC" 
+ @", RATE="+ GetParamSyntax() + "RATE" 
+ @", IS_FUND="+ GetParamSyntax() + "IS_FUND" 
+ @", IS_VOLUNTARY="+ GetParamSyntax() + "IS_VOLUNTARY" 
+ @", IS_SOCSO="+ GetParamSyntax() + "IS_SOCSO" 
+ @", IS_OT="+ GetParamSyntax() + "IS_OT" 
+ @", IS_NPL="+ GetParamSyntax() + "IS_NPL" 
+ @", IS_TAX="+ GetParamSyntax() + "IS_TAX" 
+ @", IS_GRP="+ GetParamSyntax() + "IS_GRP" 
+ @", OTH1="+ GetParamSyntax() + "OTH1" 
+ @", OTH2="+ GetParamSyntax() + "OTH2" 
+ @", OTH3="+ GetParamSyntax() + "OTH3" 
+ @", OTH4="+ GetParamSyntax() + "OTH4" 
+ @", OTH5="+ GetParamSyntax() + "OTH5"
+ @" WHERE ID = "+ GetParamSyntax() + "ID;";
			return tmpCommand;
		}

		/// <summary>
		/// Deletes by the ID entry in param, so the ID property must hold the row's key before
		/// Save; after InitializeParam, the entry is 0.
		/// </summary>
		protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
		{
			IDbCommand tmpCommand = CreateParameters(param);
            tmpCommand.CommandType = CommandType.Text;
            tmpCommand.CommandText = @"DELETE FROM PPARA_SF WHERE ID = "+ GetParamSyntax() + "ID;";
			return tmpCommand;
		}

		#region Property

		/// <summary>
		/// The getter reads the current row, but the setter writes only param, so assigning ID
		/// chooses the row that Save updates or deletes without changing the row in memory.
		/// </summary>
		public virtual int ID
        {
             get{
                try 
                {
                    // Unboxing needs the exact stored type: if the column arrives as a long or a
                    // decimal, the cast throws and the getter returns 0.
                    return (int)this.currentRow["ID"];
                }
                catch (Exception) 
                {
                    // If Error (for what ever reasons), always return the Minimum value
                     return 0;
                }
            }
            set
            {
            	this.param[GetParamSyntax() + "ID"] = value;
            }        
        }

		public virtual string PROFILECODE
        {
             get{
                try 
                {
                    return (string)this.currentRow["PROFILECODE"];
                }
                catch (Exception) 
                {
                    // If Error (for what ever reasons), always return the Minimum value
                     return "";
                }
            }
            // The row is written before param, so with no current row the NullReferenceException
            // escapes and param is left unchanged. Writing a value into an Unchanged row marks it
            // Modified, which makes Save send an UPDATE.
            set
            {
                this.currentRow["PROFILECODE"] = value;
            	this.param[GetParamSyntax() + "PROFILECODE"] = value;
            }        
        }

		/// <summary>
		/// Held as an int here, while LoadByKey(string, string) binds SHIFT_STATUS as a string.
		/// </summary>
		public virtual int SHIFT_STATUS
        {
             get{
                try 
                {
                    return (int)this.currentRow["SHIFT_STATUS"];
                }
                catch (Exception) 
                {
                    // If Error (for what ever reasons), always return the Minimum value
                     return 0;
                }
            }
            set
            {
                this.currentRow["SHIFT_STATUS"] = value;
            	this.param[GetParamSyntax() + "SHIFT_STATUS"] = value;
            }        
        }

		/// <summary>
		/// A DBNull value fails the string cast and comes back as an empty string, so null and
		/// empty look the same through this getter.
		/// </summary>
		public virtual string SHIFT_DESC
        {
             get{
                try 
                {
                    return (string)this.currentRow["SHIFT_DESC"];
                }
                catch (Exception) 
                {
                    // If Error (for what ever reasons), always return the Minimum value
                     return "";
                }
            }
            set
            {
                this.currentRow["SHIFT_DESC"] = value;
            	this.param[GetParamSyntax() + "SHIFT_DESC"] = value;
            }        
        }

		/// <summary>
		/// Reads as 0 unless the column holds a boxed double; a decimal or float value throws on
		/// unboxing and falls to the catch.
		/// </summary>
		public virtual double RATE
        {
             get{
                try 
                {
                    return (double)this.currentRow["RATE"];
                }
                catch (Exception) 
                {
                    // If Error (for what ever reasons), always return the Minimum value
                     return 0;
                }
            }
            set
            {
                this.currentRow["RATE"] = value;
            	// param receives a double here, while InitializeParam stores the int 0 under the
            	// same key.
            	this.param[GetParamSyntax() + "RATE"] = value;
            }        
        }

		public virtual string IS_FUND
        {
             get{
                try 
                {
                    return (string)this.currentRow["IS_FUND"];
                }
                catch (Exception) 
                {
                    // If Error (for what ever reasons), always return the Minimum value
                     return "";
                }
            }
            set
            {
                this.currentRow["IS_FUND"] = value;
            	this.param[GetParamSyntax() + "IS_FUND"] = value;
            }        
        }

		public virtual string IS_VOLUNTARY
        {
             get{
                try 
                {
                    return (string)this.currentRow["IS_VOLUNTARY"];
                }
                catch (Exception) 
                {
                    // If Error (for what ever reasons), always return the Minimum value
                     return "";
                }
            }
            set
            {
                this.currentRow["IS_VOLUNTARY"] = value;
            	this.param[GetParamSyntax() + "IS_VOLUNTARY"] = value;
            }        
        }

        public virtual string IS_SOCSO
        {
             get{
                try 
                {
                    return (string)this.currentRow["IS_SOCSO"];
                }
                catch (Exception) 
                {
                    // If Error (for what ever reasons), always return the Minimum value
                     return "";
                }
            }
            set
            {
                this.currentRow["IS_SOCSO"] = value;
            	this.param[GetParamSyntax() + "IS_SOCSO"] = value;
            }        
        }

        public virtual string IS_OT
        {             get{
                try 
                {
                    return (string)this.currentRow["IS_OT"];
                }
                catch (Exception) 
                {
                    // If Error (for what ever reasons), always return the Minimum value
                     return "";
                }
            }
            set
            {
                this.currentRow["IS_OT"] = value;
            	this.param[GetParamSyntax() + "IS_OT"] = value;
            }        
        }

		public virtual string IS_NPL
        {
             get{
                try 
                {
                    return (string)this.currentRow["IS_NPL"];
                }
                catch (Exception) 
                {
                    // If Error (for what ever reasons), always return the Minimum value
                     return "";
                }
            }
            set
            {
                this.currentRow["IS_NPL"] = value;
            	this.param[GetParamSyntax() + "IS_NPL"] = value;
            }        
        }

		/// <summary>
		/// Unlike the string flags beside it, this one is an int, and InitializeParam resets it to
		/// 0 rather than to an empty string.
		/// </summary>
		public virtual int IS_TAX
        {
             get{
                try 
                {
                    return (int)this.currentRow["IS_TAX"];
                }
                catch (Exception) 
                {
                    // If Error (for what ever reasons), always return the Minimum value
                     return 0;
                }
            }
            set
            {
                this.currentRow["IS_TAX"] = value;
            	this.param[GetParamSyntax() + "IS_TAX"] = value;
            }        
        }

		public virtual string IS_GRP
        {
             get{
                try 
                {
                    return (string)this.currentRow["IS_GRP"];
                }
                catch (Exception) 
                {
                    // If Error (for what ever reasons), always return the Minimum value
                     return "";
                }
            }
            set
            {
                this.currentRow["IS_GRP"] = value;
            	this.param[GetParamSyntax() + "IS_GRP"] = value;
            }        
        }

		/// <summary>
		/// OTH1 through OTH5 share this pattern, and all five are written by both the INSERT and
		/// the UPDATE.
		/// </summary>
		public virtual string OTH1
        {
             get{
                try 
                {
                    return (string)this.currentRow["OTH1"];
                }
                catch (Exception) 
                {
                    // If Error (for what ever reasons), always return the Minimum value
                     return "";
                }
            }
            set
            {
                this.currentRow["OTH1"] = value;
            	this.param[GetParamSyntax() + "OTH1"] = value;
            }        
        }

		public virtual string OTH2
        {
             get{
                try 
                {
                    return (string)this.currentRow["OTH2"];
                }
                catch (Exception) 
                {
                    // If Error (for what ever reasons), always return the Minimum value
                     return "";
                }
            }
            set
            {
                this.currentRow["OTH2"] = value;
            	this.param[GetParamSyntax() + "OTH2"] = value;
            }        
        }

		public virtual string OTH3
        {
             get{
                try 
                {
                    return (string)this.currentRow["OTH3"];
                }
                catch (Exception) 
                {
                    // If Error (for what ever reasons), always return the Minimum value
                     return "";
                }
            }
            set
            {
                this.currentRow["OTH3"] = value;
            	this.param[GetParamSyntax() + "OTH3"] = value;
            }        
        }

		public virtual string OTH4
        {
             get{
                try 
                {
                    return (string)this.currentRow["OTH4"];
                }
                catch (Exception) 
                {
                    // If Error (for what ever reasons), always return the Minimum value
                     return "";
                }
            }
            set
            {
                this.currentRow["OTH4"] = value;
            	this.param[GetParamSyntax() + "OTH4"] = value;
            }        
        }

		public virtual string OTH5
        {
             get{
                try 
                {
                    return (string)this.currentRow["OTH5"];
                }
                catch (Exception) 
                {
                    // If Error (for what ever reasons), always return the Minimum value
                     return "";
                }
            }
            set
            {
                this.currentRow["OTH5"] = value;
            	this.param[GetParamSyntax() + "OTH5"] = value;
            }        
        }

		/// <summary>
		/// Changing this still marks the row Modified, so Save sends an UPDATE that writes the
		/// sixteen columns but leaves this one as stored.
		/// </summary>
		public virtual string MY_COLUMN_START
        {
             get{
                try 
                {
                    return (string)this.currentRow["MY_COLUMN_START"];
                }
                catch (Exception) 
                {
                    // If Error (for what ever reasons), always return the Minimum value
                     return "";
                }
            }
            set
            {
                this.currentRow["MY_COLUMN_START"] = value;
            	this.param[GetParamSyntax() + "MY_COLUMN_START"] = value;
            }        
        }

		public virtual string IS_EPF
        {
             get{
                try 
                {
                    return (string)this.currentRow["IS_EPF"];
                }
                catch (Exception) 
                {
                    // If Error (for what ever reasons), always return the Minimum value
                     return "";
                }
            }
            set
            {
                this.currentRow["IS_EPF"] = value;
            	this.param[GetParamSyntax() + "IS_EPF"] = value;
            }        
        }

		public virtual string IS_PCB
        {
             get{
                try 
                {
                    return (string)this.currentRow["IS_PCB"];
                }
                catch (Exception) 
                {
                    // If Error (for what ever reasons), always return the Minimum value
                     return "";
                }
            }
            set
            {
                this.currentRow["IS_PCB"] = value;
            	this.param[GetParamSyntax() + "IS_PCB"] = value;
            }        
        }

		/// <summary>
		/// Reads and writes the row's IS_SDF column but the param key IS_HRD; neither name appears
		/// in the INSERT or UPDATE text.
		/// </summary>
		public virtual string IS_HRD
        {
             get{
                try 
                {
                    return (string)this.currentRow["IS_SDF"];
                }
                catch (Exception) 
                {
                    // If Error (for what ever reasons), always return the Minimum value
                     return "";
                }
            }
            set
            {
                this.currentRow["IS_SDF"] = value;
            	this.param[GetParamSyntax() + "IS_HRD"] = value;
            }        
        }

		public virtual string PAYCODE
        {
             get{
                try 
                {
                    return (string)this.currentRow["PAYCODE"];
                }
                catch (Exception) 
                {
                    // If Error (for what ever reasons), always return the Minimum value
                     return "";
                }
            }
            set
            {
                this.currentRow["PAYCODE"] = value;
            	this.param[GetParamSyntax() + "PAYCODE"] = value;
            }        
        }

		public virtual string IS_PCB_FREQ
        {
             get{
                try 
                {
                    return (string)this.currentRow["IS_PCB_FREQ"];
                }
                catch (Exception) 
                {
                    // If Error (for what ever reasons), always return the Minimum value
                     return "";
                }
            }
            set
            {
                this.currentRow["IS_PCB_FREQ"] = value;
            	this.param[GetParamSyntax() + "IS_PCB_FREQ"] = value;
            }        
        }

		public virtual string IS_EIS
        {
             get{
                try 
                {
                    return (string)this.currentRow["IS_EIS"];
                }
                catch (Exception) 
                {
                    // If Error (for what ever reasons), always return the Minimum value
                     return "";
                }
            }
            set
            {
                this.currentRow["IS_EIS"] = value;
            	this.param[GetParamSyntax() + "IS_EIS"] = value;
            }        
        }

		/// <summary>
		/// Like IS_EPF through IS_EIS, this column changes only in memory, because no statement
		/// built by this class writes it.
		/// </summary>
		public virtual string IS_RD
        {
             get{
                try 
                {
                    return (string)this.currentRow["IS_RD"];
                }
                catch (Exception) 
                {
                    // If Error (for what ever reasons), always return the Minimum value
                     return "";
                }
            }
            set
            {
                this.currentRow["IS_RD"] = value;
            	this.param[GetParamSyntax() + "IS_RD"] = value;
            }        
        }

		#endregion
	}
}
