/*
 * Wraps the PPARA_OT table in an in-memory DataSet that callers read and write one row at a time.
 * Load methods fill the DataSet and point a current-row cursor at the first row, and Rewind and
 * MoveNext walk the cursor through the default view. Property setters write a value into both the
 * current row and the shared param dictionary, and the dictionary's keys are GetParamSyntax() plus
 * the column name. Save inspects row states, builds insert, update and delete commands from that
 * dictionary, pushes the changes through a data adapter and then resets the dictionary. An
 * optional connection and transaction given at construction are attached to every command.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using Lorrerex.PayrollCore.Connection;
namespace Lorrerex.PayrollCore.DataAccess
{
	/// <summary>
	/// Each instance holds its own DataSet, cursor and parameter values, so two instances do not
	/// see each other's pending changes.
	/// </summary>
	public class _PPARA_OT : Lorrerex.PayrollCore.Connection.myDBConnect
	{
		/// <summary>
		/// Null when the parameterless constructor is used; GetTransaction then hands null to every
		/// command.
		/// </summary>
		public IDbTransaction transaction;
		/// <summary>
		/// Replaced by AddNew, every load method and Save, so it only ever holds the adapter from
		/// the most recent of those calls.
		/// </summary>
		public IDbDataAdapter dataAdapter;
		/// <summary>
		/// When set, GetConnection returns it instead of the base class's ActiveConnection.
		/// </summary>
		public IDbConnection connection;

		/// <summary>
		/// The WHERE 1=0 condition matches no rows, so filling with this query yields an empty
		/// table that still has every column, which AddNew needs before it can create a row.
		/// </summary>
		private string SelectSQL = "SELECT * FROM PPARA_OT WHERE 1=0";
		/// <summary>
		/// Target of every property getter and setter; null until a load finds rows, AddNew runs or
		/// Rewind finds a visible row.
		/// </summary>
		private DataRow currentRow = null;
		/// <summary>
		/// Enumerator over the first table's DefaultView, created by Rewind and advanced by
		/// MoveNext.
		/// </summary>
		private IEnumerator enumerator = null;
		protected DataSet dataSet = new DataSet();
		/// <summary>
		/// Pending column values for the next Save, keyed by GetParamSyntax() plus the column name;
		/// the setters fill it and InitializeParam resets it.
		/// </summary>
		public Dictionary<string, object> param = new Dictionary<string, object>();
		/// <summary>
		/// Constants that spell each column name; the property accessors below use the same strings
		/// as literals.
		/// </summary>
		public class ColumnNames
		{
			public const string OTTYPE = "OTTYPE";
			public const string PROFILECODE = "PROFILECODE";
			public const string OT_DESC = "OT_DESC";
			public const string OT_RATE = "OT_RATE";
			public const string IS_OT_CURR = "IS_OT_CURR";
			public const string OT_STATUS = "OT_STATUS";
			public const string IS_FUND = "IS_FUND";
			public const string IS_VOLUNTARY = "IS_VOLUNTARY";
			public const string IS_SOCSO = "IS_SOCSO";
			public const string IS_NPL = "IS_NPL";
			public const string IS_TAX = "IS_TAX";
			public const string IS_SAL = "IS_SAL";
			public const string IS_GRP = "IS_GRP";
			public const string SHF_AVG_MTH = "SHF_AVG_MTH";
			public const string OT_ORD_ADD_WAGE = "OT_ORD_ADD_WAGE";
			public const string IS_PRORATE_HIRE_TERMINATE = "IS_PRORATE_HIRE_TERMINATE";
			public const string SDF_PERCENT = "SDF_PERCENT";
			public const string SDF_MAX = "SDF_MAX";
			public const string SDF_MIN = "SDF_MIN";
			public const string ID = "ID";
			public const string IS_EIS = "IS_EIS";
		}
		/// <summary>
		/// Adds all 21 keys with null values so later indexer writes in the setters and
		/// InitializeParam replace existing entries instead of adding new ones.
		/// </summary>
		public _PPARA_OT()
            : base()
		{
			param.Add(GetParamSyntax() + "ID", null);
			param.Add(GetParamSyntax() + "PROFILECODE", null);
			param.Add(GetParamSyntax() + "OTTYPE", null);
			param.Add(GetParamSyntax() + "OT_DESC", null);
			param.Add(GetParamSyntax() + "OT_RATE", null);
			param.Add(GetParamSyntax() + "IS_OT_CURR", null);
			param.Add(GetParamSyntax() + "OT_STATUS", null);
			param.Add(GetParamSyntax() + "IS_FUND", null);
			param.Add(GetParamSyntax() + "IS_VOLUNTARY", null);
			param.Add(GetParamSyntax() + "IS_SOCSO", null);
			param.Add(GetParamSyntax() + "IS_NPL", null);
			param.Add(GetParamSyntax() + "IS_TAX", null);
			param.Add(GetParamSyntax() + "IS_SAL", null);
			param.Add(GetParamSyntax() + "IS_GRP", null);
			param.Add(GetParamSyntax() + "SHF_AVG_MTH", null);
			param.Add(GetParamSyntax() + "OT_ORD_ADD_WAGE", null);
			param.Add(GetParamSyntax() + "IS_PRORATE_HIRE_TERMINATE", null);
			param.Add(GetParamSyntax() + "SDF_PERCENT", null);
			param.Add(GetParamSyntax() + "SDF_MAX", null);
			param.Add(GetParamSyntax() + "SDF_MIN", null);
			param.Add(GetParamSyntax() + "IS_EIS", null);
		}

		public _PPARA_OT(IDbTransaction transaction)
			: this()
		{
			this.transaction = transaction;
		}
		/// <summary>
		/// Both constructors run the parameterless one first, so the param keys exist before the
		/// transaction or connection is stored.
		/// </summary>
		public _PPARA_OT(IDbConnection connection, IDbTransaction transaction)
			: this()
		{
			this.transaction = transaction;
			this.connection = connection;
		}
		/// <summary>
		/// Resets every pending value to an empty string or zero; Save calls it after a successful
		/// update so the next row starts from these defaults rather than from the previous row's
		/// values.
		/// </summary>
		public virtual void InitializeParam()
		{
			param[GetParamSyntax() + "ID"] = 0;
			param[GetParamSyntax() + "PROFILECODE"] = "";
			param[GetParamSyntax() + "OTTYPE"] = 0;
			param[GetParamSyntax() + "OT_DESC"] = "";
			param[GetParamSyntax() + "OT_RATE"] = 0;
			param[GetParamSyntax() + "IS_OT_CURR"] = "";
			param[GetParamSyntax() + "OT_STATUS"] = "";
			param[GetParamSyntax() + "IS_FUND"] = "";
			param[GetParamSyntax() + "IS_VOLUNTARY"] = "";
			param[GetParamSyntax() + "IS_SOCSO"] = "";
			param[GetParamSyntax() + "IS_NPL"] = "";
			param[GetParamSyntax() + "IS_TAX"] = 0;
			param[GetParamSyntax() + "IS_SAL"] = "";
			param[GetParamSyntax() + "IS_GRP"] = "";
			param[GetParamSyntax() + "SHF_AVG_MTH"] = 0;
			param[GetParamSyntax() + "OT_ORD_ADD_WAGE"] = "";
			param[GetParamSyntax() + "IS_PRORATE_HIRE_TERMINATE"] = "";
			param[GetParamSyntax() + "SDF_PERCENT"] = 0;
			param[GetParamSyntax() + "SDF_MAX"] = 0;
			param[GetParamSyntax() + "SDF_MIN"] = 0;
			param[GetParamSyntax() + "IS_EIS"] = "";
		}
		/// <summary>
		/// Appends a blank row with state Added and makes it current; the property setters must
		/// then be used to fill it before Save.
		/// </summary>
		public virtual void AddNew()
		{
			// The schema-only fill runs only when the DataSet has no table yet; after any load the
			// existing table is reused and the new row joins the loaded rows.
			if (dataSet.Tables.Count == 0)
			{
				IDbCommand cmdselect = GetCommand();
				cmdselect.Connection = GetConnection();
				cmdselect.CommandType = CommandType.Text;
				cmdselect.Transaction = GetTransaction();
				cmdselect.CommandText = SelectSQL;
				dataAdapter = GetAdapter();
				dataAdapter.SelectCommand = cmdselect;
				dataAdapter.Fill(dataSet);
			}
			currentRow = dataSet.Tables[0].NewRow();
			dataSet.Tables[0].Rows.Add(currentRow);
		}

		/// <summary>
		/// Returns true when the table has at least one row after the fill; Fill adds rows to
		/// whatever the table already holds, so calling ClearDataSet first keeps earlier results
		/// from mixing in.
		/// </summary>
		public virtual bool LoadAll()
		{
			bool ret = false;
			dataAdapter = GetAdapter("SELECT * FROM PPARA_OT;", GetConnectString);
			// The adapter is built with the connect string, but the connection from GetConnection
			// and the current transaction replace it here so the query runs inside the caller's
			// transaction.
			dataAdapter.SelectCommand.Transaction = GetTransaction();
			dataAdapter.SelectCommand.Connection = GetConnection();
			dataAdapter.Fill(dataSet);
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				ret = true;
			}
			// Runs whether or not rows were found, resetting the cursor to the first visible row,
			// or to null when there is none.
			Rewind();

			return ret;
		}
		/// <summary>
		/// All load-by-value methods follow the same steps: bind the values as parameters, fill the
		/// DataSet, and on success rewind and make the first row current.
		/// </summary>
		public virtual bool LoadAll(string PROFILECODE)
		{
			bool ret = false;
			// Local dictionary that hides the field of the same name, so a lookup never disturbs
			// values waiting to be saved.
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "PROFILECODE", PROFILECODE);
			IDbCommand cmdselect = this.CreateParameters(param);
			cmdselect.Connection = this.GetConnection();
			cmdselect.Transaction = this.GetTransaction();
			cmdselect.CommandType = CommandType.Text;
			cmdselect.CommandText = "SELECT * FROM PPARA_OT WHERE PROFILECODE = " + GetParamSyntax() + "PROFILECODE;";
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmdselect;
			dataAdapter.Fill(dataSet);
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				// Rewind creates the enumerator that MoveNext needs; the following line then makes
				// Rows[0] current, which is the same row unless the default view is sorted or
				// filtered.
				Rewind();
				currentRow = dataSet.Tables[0].Rows[0];
				ret = true;
			}
			param.Clear();
			return ret;
		}
		public virtual bool LoadByDesc(string OT_DESC)
		{
			bool ret = false;
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "OT_DESC", OT_DESC);
			IDbCommand cmdselect = this.CreateParameters(param);
			cmdselect.Connection = this.GetConnection();
			cmdselect.Transaction = this.GetTransaction();
			cmdselect.CommandType = CommandType.Text;
			cmdselect.CommandText = "SELECT * FROM PPARA_OT WHERE OT_DESC = " + GetParamSyntax() + "OT_DESC;";
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmdselect;
			dataAdapter.Fill(dataSet);
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				Rewind();
				currentRow = dataSet.Tables[0].Rows[0];
				ret = true;
			}
			param.Clear();
			return ret;
		}
		/// <summary>
		/// Matches on both OTTYPE and OT_DESC; if several rows match, all are loaded and the first
		/// becomes current.
		/// </summary>
		public virtual bool LoadByKey(int OTTYPE, string OT_DESC)
		{
			bool ret = false;
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "OTTYPE", OTTYPE);
			param.Add(GetParamSyntax() + "OT_DESC", OT_DESC);
			IDbCommand cmdselect = this.CreateParameters(param);
			cmdselect.Connection = this.GetConnection();
			cmdselect.Transaction = this.GetTransaction();
			cmdselect.CommandType = CommandType.Text;
			cmdselect.CommandText = "SELECT * FROM PPARA_OT WHERE OTTYPE = " + GetParamSyntax() + "OTTYPE AND OT_DESC = " + GetParamSyntax() + "OT_DESC;";
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmdselect;
			dataAdapter.Fill(dataSet);
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				Rewind();
				currentRow = dataSet.Tables[0].Rows[0];
				ret = true;
			}
			param.Clear();
			return ret;
		}
		public virtual bool LoadByKey(string PROFILECODE, string OT_DESC)
		{
			bool ret = false;
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "PROFILECODE", PROFILECODE);
			param.Add(GetParamSyntax() + "OT_DESC", OT_DESC);
			IDbCommand cmdselect = this.CreateParameters(param);
			cmdselect.Connection = this.GetConnection();
			cmdselect.Transaction = this.GetTransaction();
			cmdselect.CommandType = CommandType.Text;
			cmdselect.CommandText = "SELECT * FROM PPARA_OT WHERE PROFILECODE = " + GetParamSyntax() + "PROFILECODE AND OT_DESC = " + GetParamSyntax() + "OT_DESC;";
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmdselect;
			dataAdapter.Fill(dataSet);
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				Rewind();
				currentRow = dataSet.Tables[0].Rows[0];
				ret = true;
			}
			param.Clear();
			return ret;
		}

		public virtual bool LoadByKey(int OTTYPE, string OT_DESC, string PROFILECODE)
		{
			bool ret = false;
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "OTTYPE", OTTYPE);
			param.Add(GetParamSyntax() + "OT_DESC", OT_DESC);
			param.Add(GetParamSyntax() + "PROFILECODE", PROFILECODE);
			IDbCommand cmdselect = this.CreateParameters(param);
			cmdselect.Connection = this.GetConnection();
			cmdselect.Transaction = this.GetTransaction();
			cmdselect.CommandType = CommandType.Text;
			cmdselect.CommandText = "SELECT * FROM PPARA_OT WHERE OTTYPE = " + GetParamSyntax() + "OTTYPE AND OT_DESC = " + GetParamSyntax() + "OT_DESC AND PROFILECODE=" + GetParamSyntax() + "PROFILECODE;";
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmdselect;
			dataAdapter.Fill(dataSet);
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				Rewind();
				currentRow = dataSet.Tables[0].Rows[0];
				ret = true;
			}
			param.Clear();
			return ret;
		}

		/// <summary>
		/// Finds rows by rate, status, fund flag and profile; the rate is compared as a double for
		/// exact equality.
		/// </summary>
		public virtual bool LoadByKey(double OTRate, string OTStaus, string IsFund,string ProfileCode)
		{
			bool ret = false;
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "PROFILECODE", ProfileCode);
			param.Add(GetParamSyntax() + "OT_RATE", OTRate);
			param.Add(GetParamSyntax() + "OT_STATUS", OTStaus);
			param.Add(GetParamSyntax() + "IS_FUND", IsFund);
			IDbCommand cmdselect = this.CreateParameters(param);
			cmdselect.Connection = this.GetConnection();
			cmdselect.Transaction = this.GetTransaction();
			cmdselect.CommandType = CommandType.Text;
			cmdselect.CommandText = "SELECT * FROM PPARA_OT WHERE PROFILECODE = " + GetParamSyntax() + "PROFILECODE AND OT_RATE= " + GetParamSyntax() + "OT_RATE  AND OT_STATUS= " + GetParamSyntax() + "OT_STATUS AND IS_FUND= " + GetParamSyntax() + "IS_FUND";
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmdselect;
			dataAdapter.Fill(dataSet);
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				Rewind();
				currentRow = dataSet.Tables[0].Rows[0];
				ret = true;
			}
			param.Clear();
			return ret;
		}

		
		/// <summary>
		/// Writes every pending change in the DataSet to the table in one adapter update, using the
		/// transaction from GetTransaction when one was supplied.
		/// </summary>
		public virtual void Save()
		{
			bool isInsert = false;
			bool isUpdate = false;
			bool isDelete = false;
			try
			{
				// Only the commands for row states actually present get attached; the adapter
				// needs a command for each state it meets and ignores rows in other states.
				if (dataSet.Tables[0].Rows.Count > 0)
				{
					foreach (DataRow row in dataSet.Tables[0].Rows)
					{
						switch (row.RowState)
						{
							case DataRowState.Added:
								isInsert = true;
								break;
							case DataRowState.Modified:
								isUpdate = true;
								break;
							case DataRowState.Deleted:
								isDelete = true;
								break;
						}
					}
				}
				// A fresh adapter without a select command is used here, so Save works the same
				// whether the rows came from a load or from AddNew.
				dataAdapter = GetAdapter();
				if (isInsert)
				{
					// The insert command takes its values from the param dictionary, that is, from
					// the values last assigned through the setters, so those must be set before
					// Save.
					dataAdapter.InsertCommand = (IDbCommand)this.CreateInsertCommand(param);
					dataAdapter.InsertCommand.Connection = GetConnection();
					dataAdapter.InsertCommand.Transaction = GetTransaction();
				}
				if (isUpdate)
				{
					// The update and delete commands find their row by the ID value in param,
					// which only the ID setter writes; it has to be assigned before saving a
					// changed or deleted row.
					dataAdapter.UpdateCommand = (IDbCommand)this.CreateUpdateCommand(param);
					dataAdapter.UpdateCommand.Connection = GetConnection();
					dataAdapter.UpdateCommand.Transaction = GetTransaction();
				}
				if (isDelete)
				{
					dataAdapter.DeleteCommand = (IDbCommand)this.CreateDeleteCommand(param);
					dataAdapter.DeleteCommand.Connection = GetConnection();
					dataAdapter.DeleteCommand.Transaction = GetTransaction();
				}
				// On success the adapter marks the saved rows Unchanged and drops deleted ones
				// from the table.
				dataAdapter.Update(dataSet);
				this.InitializeParam();
			}
			catch (System.Exception ex)
			{
				// Only the message text of the original exception is kept in the new one.
				throw new System.Exception("Error found with details: \n\t" + ex.Message);
			}
		}
		/// <summary>
		/// Used by every command this class builds, so a connection passed to the constructor
		/// overrides the base class connection for all queries and saves.
		/// </summary>
		public IDbConnection GetConnection()
		{
			if (this.connection != null)
				return this.connection;
			else
				return ActiveConnection;
		}
		public IDbTransaction GetTransaction()
		{
			return this.transaction;
		}
		/// <summary>
		/// Marks a loaded row as Deleted so Save issues a delete for it; a row added by AddNew and
		/// not yet saved is instead removed from the table outright by DataRow.Delete.
		/// </summary>
		public virtual void DeleteCurrentRow()
		{
			if (currentRow != null)
			{
				currentRow.Delete();
			}
		}
		/// <summary>
		/// Reports Detached when there is no current row, for example after a load that found
		/// nothing.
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
		/// Counts rows in the default view, which leaves out deleted rows: with three loaded rows
		/// and one DeleteCurrentRow call, RowCount is 2 while the table still holds 3 rows until
		/// Save.
		/// </summary>
		public int RowCount
		{
			get
			{
				int ret = 0;
				if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
				{
					ret = dataSet.Tables[0].DefaultView.Count;
				}
				return ret;
			}
		}
		/// <summary>
		/// Positions the cursor on the first visible row; the first value is read straight away,
		/// and each MoveNext call then moves to the next row.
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
					// This first MoveNext makes the enumerator point at row one, so with three
					// rows a caller reads row one, then gets true from MoveNext twice and false on
					// the third call.
					enumerator.MoveNext();
					DataRowView rowView = enumerator.Current as DataRowView;
					currentRow = rowView.Row;
				}
			}
		}
		/// <summary>
		/// Returns false and leaves the current row unchanged when Rewind has not created an
		/// enumerator or the view is exhausted.
		/// </summary>
		public bool MoveNext()
		{
			bool ret = false;
			if (enumerator != null && enumerator.MoveNext())
			{
				DataRowView rowView = enumerator.Current as DataRowView;
				currentRow = rowView.Row;
				ret = true;
			}
			return ret;
		}
		/// <summary>
		/// Returns true only when a table exists and is now empty; with no table yet it returns
		/// false.
		/// </summary>
		public bool ClearDataSet()
		{
			bool ret = false;
			// Removes rows from every table but keeps the tables and their columns, so AddNew
			// skips its schema fill afterwards. The cursor is not reset, so a load or Rewind
			// should follow before rows are read.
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
		/// ID and IS_EIS are not among the inserted columns, so their values in param do not reach
		/// the new row.
		/// </summary>
		protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
		{
			IDbCommand insertcmd = CreateParameters(param);
			insertcmd.CommandType = System.Data.CommandType.Text;
			insertcmd.CommandText = "INSERT INTO PPARA_OT(OTTYPE, PROFILECODE, OT_DESC, OT_RATE, IS_OT_CURR, OT_STATUS, IS_FUND, IS_VOLUNTARY, IS_SOCSO, IS_NPL, IS_TAX, IS_SAL, IS_GRP, SHF_AVG_MTH, OT_ORD_ADD_WAGE, IS_PRORATE_HIRE_TERMINATE, SDF_PERCENT, SDF_MAX, SDF_MIN) VALUES (" + GetParamSyntax() + "OTTYPE, " + GetParamSyntax() + "PROFILECODE, " + GetParamSyntax() + "OT_DESC, " + GetParamSyntax() + "OT_RATE, " + GetParamSyntax() + "IS_OT_CURR, " + GetParamSyntax() + "OT_STATUS, " + GetParamSyntax() + "IS_FUND, " + GetParamSyntax() + "IS_VOLUNTARY, " + GetParamSyntax() + "IS_SOCSO, " + GetParamSyntax() + "IS_NPL, " + GetParamSyntax() + "IS_TAX, " + GetParamSyntax() + "IS_SAL, " + GetParamSyntax() + "IS_GRP, " + GetParamSyntax() + "SHF_AVG_MTH, " + GetParamSyntax() + "OT_ORD_ADD_WAGE, " + GetParamSyntax() + "IS_PRORATE_HIRE_TERMINATE, " + GetParamSyntax() + "SDF_PERCENT, " + GetParamSyntax() + "SDF_MAX, " + GetParamSyntax() + "SDF_MIN);";
			return insertcmd;
		}
		/// <summary>
		/// Every listed column is overwritten from param, so a value the caller never set goes in
		/// as the default from InitializeParam or as null.
		/// </summary>
		protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
		{
			IDbCommand updatecmd = CreateParameters(param);
			updatecmd.CommandType = System.Data.CommandType.Text;
			updatecmd.CommandText = "UPDATE PPARA_OT SET OTTYPE=" + GetParamSyntax() + "OTTYPE, PROFILECODE=" + GetParamSyntax() + "PROFILECODE, OT_DESC=" + GetParamSyntax() + "OT_DESC, OT_RATE=" + GetParamSyntax() + "OT_RATE, IS_OT_CURR=" + GetParamSyntax() + "IS_OT_CURR, OT_STATUS=" + GetParamSyntax() + "OT_STATUS, IS_FUND=" + GetParamSyntax() + "IS_FUND, IS_VOLUNTARY=" + GetParamSyntax() + "IS_VOLUNTARY, IS_SOCSO=" + GetParamSyntax() + "IS_SOCSO, IS_NPL=" + GetParamSyntax() + "IS_NPL, IS_TAX=" + GetParamSyntax() + "IS_TAX, IS_SAL=" + GetParamSyntax() + "IS_SAL, IS_GRP=" + GetParamSyntax() + "IS_GRP, SHF_AVG_MTH=" + GetParamSyntax() + "SHF_AVG_MTH, OT_ORD_ADD_WAGE=" + GetParamSyntax() + "OT_ORD_ADD_WAGE, IS_PRORATE_HIRE_TERMINATE=" + GetParamSyntax() + "IS_PRORATE_HIRE_TERMINATE, SDF_PERCENT=" + GetParamSyntax() + "SDF_PERCENT, SDF_MAX=" + GetParamSyntax() + "SDF_MAX, SDF_MIN=" + GetParamSyntax() + "SDF_MIN WHERE ID=" + GetParamSyntax() + "ID;";
			return updatecmd;
		}
		/// <summary>
		/// Deletes exactly one database row, the one whose ID equals the ID value in param.
		/// </summary>
		protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
		{
			IDbCommand deletecmd = CreateParameters(param);
			deletecmd.CommandType = System.Data.CommandType.Text;
			deletecmd.CommandText = "DELETE FROM PPARA_OT WHERE ID=" + GetParamSyntax() + "ID;";
			return deletecmd;
		}
		
		/// <summary>
		/// The getter reads the current row and the setter writes only to param; a loaded ID
		/// therefore has to be copied back through the setter before an update or delete.
		/// </summary>
		public virtual int ID
		{
			get
			{
				// Any failure, such as no current row, a DBNull value or a column of another type,
				// gives 0 instead of an exception.
				try
				{
					return (int)currentRow["ID"];
				}
				catch
				{
					return 0;
				}
			}

			set
			{
				param[GetParamSyntax() + "ID"] = value;
			}
		}
		/// <summary>
		/// The setters from here on write the current row first, then param; with no current row
		/// the first write throws and param stays unchanged.
		/// </summary>
		public virtual int OTTYPE
		{
			get
			{
				try
				{
					return (int)currentRow["OTTYPE"];
				}
				catch
				{
					return 0;
				}
			}

			set
			{
				currentRow["OTTYPE"] = value;
				param[GetParamSyntax() + "OTTYPE"] = value;
			}
		}
		public virtual string PROFILECODE
		{
			get
			{
				try
				{
					return (string)currentRow["PROFILECODE"];
				}
				catch
				{
					return "";
				}
			}

			set
			{
				currentRow["PROFILECODE"] = value;
				param[GetParamSyntax() + "PROFILECODE"] = value;
			}
		}
		public virtual string OT_DESC
		{
			get
			{
				try
				{
					return (string)currentRow["OT_DESC"];
				}
				catch
				{
					return "";
				}
			}

			set
			{
				currentRow["OT_DESC"] = value;
				param[GetParamSyntax() + "OT_DESC"] = value;
			}
		}
		/// <summary>
		/// The getter unboxes the stored value as a double; if the column comes back as another
		/// numeric type such as decimal, the cast fails and 0.0 is returned.
		/// </summary>
		public virtual double OT_RATE
		{
			get
			{
				try
				{
					return (double)currentRow["OT_RATE"];
				}
				catch
				{
					return 0.0;
				}
			}

			set
			{
				currentRow["OT_RATE"] = value;
				param[GetParamSyntax() + "OT_RATE"] = value;
			}
		}
		public virtual string IS_OT_CURR
		{
			get
			{
				try
				{
					return (string)currentRow["IS_OT_CURR"];
				}
				catch
				{
					return "";
				}
			}

			set
			{
				currentRow["IS_OT_CURR"] = value;
				param[GetParamSyntax() + "IS_OT_CURR"] = value;
			}
		}
		public virtual string OT_STATUS
		{
			get
			{
				try
				{
					return (string)currentRow["OT_STATUS"];
				}
				catch
				{
					return "";
				}
			}

			set
			{
				currentRow["OT_STATUS"] = value;
				param[GetParamSyntax() + "OT_STATUS"] = value;
			}
		}
		public virtual string IS_FUND
		{
			get
			{
				try
				{
					return (string)currentRow["IS_FUND"];
				}
				catch
				{
					return "";
				}
			}

			set
			{
				currentRow["IS_FUND"] = value;
				param[GetParamSyntax() + "IS_FUND"] = value;
			}
		}
		public virtual string IS_VOLUNTARY
		{
			get
			{
				try
				{
					return (string)currentRow["IS_VOLUNTARY"];
				}
				catch
				{
					return "";
				}
			}

			set
			{
				currentRow["IS_VOLUNTARY"] = value;
				param[GetParamSyntax() + "IS_VOLUNTARY"] = value;
			}
		}
		public virtual string IS_SOCSO
		{
			get
			{
				try
				{
					return (string)currentRow["IS_SOCSO"];
				}
				catch
				{
					return "";
				}
			}

			set
			{
				currentRow["IS_SOCSO"] = value;
				param[GetParamSyntax() + "IS_SOCSO"] = value;
			}
		}
		public virtual string IS_NPL
		{
			get
			{
				try
				{
					return (string)currentRow["IS_NPL"];
				}
				catch
				{
					return "";
				}
			}

			set
			{
				currentRow["IS_NPL"] = value;
				param[GetParamSyntax() + "IS_NPL"] = value;
			}
		}
		/// <summary>
		/// Unlike most IS_ flags, which are strings, this one is an int, and InitializeParam resets
		/// it to 0.
		/// </summary>
		public virtual int IS_TAX
		{
			get
			{
				try
				{
					return (int)currentRow["IS_TAX"];
				}
				catch
				{
					return 0;
				}
			}

			set
			{
				currentRow["IS_TAX"] = value;
				param[GetParamSyntax() + "IS_TAX"] = value;
			}
		}
		public virtual string IS_SAL
		{
			get
			{
				try
				{
					return (string)currentRow["IS_SAL"];
				}
				catch
				{
					return "";
				}
			}

			set
			{
				currentRow["IS_SAL"] = value;
				param[GetParamSyntax() + "IS_SAL"] = value;
			}
		}
		public virtual string IS_GRP
		{
			get
			{
				try
				{
					return (string)currentRow["IS_GRP"];
				}
				catch
				{
					return "";
				}
			}

			set
			{
				currentRow["IS_GRP"] = value;
				param[GetParamSyntax() + "IS_GRP"] = value;
			}
		}
		public virtual int SHF_AVG_MTH
		{
			get
			{
				try
				{
					return (int)currentRow["SHF_AVG_MTH"];
				}
				catch
				{
					return 0;
				}
			}

			set
			{
				currentRow["SHF_AVG_MTH"] = value;
				param[GetParamSyntax() + "SHF_AVG_MTH"] = value;
			}
		}
		public virtual string OT_ORD_ADD_WAGE
		{
			get
			{
				try
				{
					return (string)currentRow["OT_ORD_ADD_WAGE"];
				}
				catch
				{
					return "";
				}
			}

			set
			{
				currentRow["OT_ORD_ADD_WAGE"] = value;
				param[GetParamSyntax() + "OT_ORD_ADD_WAGE"] = value;
			}
		}
		public virtual string IS_PRORATE_HIRE_TERMINATE
		{
			get
			{
				try
				{
					return (string)currentRow["IS_PRORATE_HIRE_TERMINATE"];
				}
				catch
				{
					return "";
				}
			}

			set
			{
				currentRow["IS_PRORATE_HIRE_TERMINATE"] = value;
				param[GetParamSyntax() + "IS_PRORATE_HIRE_TERMINATE"] = value;
			}
		}
		public virtual double SDF_PERCENT
		{
			get
			{
				try
				{
					return (double)currentRow["SDF_PERCENT"];
				}
				catch
				{
					return 0.0;
				}
			}

			set
			{
				currentRow["SDF_PERCENT"] = value;
				param[GetParamSyntax() + "SDF_PERCENT"] = value;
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
					return 0.0;
				}
			}

			set
			{
				currentRow["SDF_MAX"] = value;
				param[GetParamSyntax() + "SDF_MAX"] = value;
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
					return 0.0;
				}
			}

			set
			{
				currentRow["SDF_MIN"] = value;
				param[GetParamSyntax() + "SDF_MIN"] = value;
			}
		}
        /// <summary>
        /// Changes the row and param like the other setters, but the insert and update commands
        /// never reference it, so Save does not write it.
        /// </summary>
        public virtual string IS_EIS
        {
            get
            {
                try
                {
                    return (string)currentRow["IS_EIS"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["IS_EIS"] = value;
                param[GetParamSyntax() + "IS_EIS"] = value;
            }
        }
    }
}
