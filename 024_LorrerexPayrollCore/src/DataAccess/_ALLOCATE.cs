/*
 * Wraps the ALLOCATE table as a cursor-style record object. Load methods fill one shared in-memory
 * DataSet through an adapter bound to GetConnection and GetTransaction, and Rewind and MoveNext
 * walk its first table through a DataView enumerator. Typed properties read and write the current
 * row, and each setter also copies its value into param under the parameter prefix plus the column
 * name. A load or AddNew must run before any setter, and since every load fills the same DataSet,
 * ClearDataSet is how to start again from an empty table.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Collections;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
	public class _ALLOCATE : myDBConnect
	{
		/// <summary>
		/// Stays null with the default constructor; otherwise it is attached to every command built
		/// here.
		/// </summary>
		private IDbTransaction transaction;
		private IDbDataAdapter dataAdapter;
		/// <summary>
		/// When null, GetConnection falls back to the base class's ActiveConnection.
		/// </summary>
		private IDbConnection connection;
		/// <summary>
		/// The always-false filter returns no rows but does return the column layout, which is all
		/// AddNew needs to build a typed empty table.
		/// </summary>
		private string SelectSQL = "SELECT * FROM ALLOCATE WHERE 1=0";

		///<summary>
		/// Helper classto minimize hardcode code line
		///</summary>
		public class ColumnNames
		{
			/// <summary>
			/// These strings match the column names used by the property indexers below.
			/// </summary>
			public const string CODE = "CODE";
			public const string ID = "ID";
			public const string FROM = "FROM";
			public const string TO = "TO";
			public const string ENTILEMENT = "ENTILEMENT";
			public const string BF = "BF";
			public const string LEAVE_CODE = "LEAVE_CODE";
			public const string CURYR_BF = "CURYR_BF";
			public const string COMPANY_CODE = "COMPANY_CODE";
		}

		/// <summary>
		/// The row every property reads and writes; it is null until a load, AddNew or Rewind finds
		/// one.
		/// </summary>
		private DataRow currentRow = null;
		/// <summary>
		/// Created by Rewind and advanced by MoveNext; it is null until Rewind sees at least one
		/// row.
		/// </summary>
		private IEnumerator enumerator = null;
		protected DataSet dataSet = new DataSet();

		///<summary>
		/// Dictionary to hold dynamic sql parameters
		///</summary>
		public Dictionary<string, object> param = new Dictionary<string, object>();

		public _ALLOCATE()
		{
			// Keys are preloaded so setters and InitializeParam only overwrite them;
			// Dictionary.Add would throw if a key were added twice.
			param.Add(GetParamSyntax() + "CODE", null);
			param.Add(GetParamSyntax() + "ID", null);
			param.Add(GetParamSyntax() + "FROM", null);
			param.Add(GetParamSyntax() + "TO", null);
			param.Add(GetParamSyntax() + "ENTILEMENT", null);
			param.Add(GetParamSyntax() + "BF", null);
			param.Add(GetParamSyntax() + "LEAVE_CODE", null);
			param.Add(GetParamSyntax() + "CURYR_BF", null);
			param.Add(GetParamSyntax() + "COMPANY_CODE", null);
		}

		public _ALLOCATE(IDbTransaction transaction) : this()
		{
			this.transaction = transaction;
		}

		///<summary>
		/// IDbTransaction is an interface,  you can pass SqlTransaction or OleDbTransaction (you can mix and match in trnsaction and sqlclientdataprovider or oledbdata provider)
		///</summary>
		public _ALLOCATE(IDbTransaction transaction, IDbConnection connection) : this()
		{
			this.transaction = transaction;
			this.connection = connection;
		}

		/// <summary>
		/// Same as the constructor above, with the arguments in the other order.
		/// </summary>
		public _ALLOCATE(IDbConnection connection, IDbTransaction transaction) : this()
		{
			this.transaction = transaction;
			this.connection = connection;
		}

		///<summary>
		/// Initialize dynamic query parameter to blank
		///</summary>
		public virtual void InitializeParam()
		{
			// Resets each value to an empty string rather than back to the null the constructor
			// used.
			param[GetParamSyntax() + "CODE"] = "";
			param[GetParamSyntax() + "ID"] = "";
			param[GetParamSyntax() + "FROM"] = "";
			param[GetParamSyntax() + "TO"] = "";
			param[GetParamSyntax() + "ENTILEMENT"] = "";
			param[GetParamSyntax() + "BF"] = "";
			param[GetParamSyntax() + "LEAVE_CODE"] = "";
			param[GetParamSyntax() + "CURYR_BF"] = "";
			param[GetParamSyntax() + "COMPANY_CODE"] = "";
		}

		///<summary>
		/// Create New Row in DataSet in Memory for insertion later
		///</summary>
		public virtual void AddNew() 
		{
        // Only the first call queries the database; later calls reuse the table. For example,
        // calling AddNew twice runs one query and leaves two rows in the Added state.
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
		// The new row is Detached until Rows.Add, and Added afterwards.
		currentRow = dataSet.Tables[0].NewRow();
		dataSet.Tables[0].Rows.Add(currentRow);
		}

		///<summary>
		/// Load All Rows in the database, you can call ClearDataSet to clear the data or call AddNew to insert new row (it will clear in auto)
		///</summary>
		public virtual bool LoadAll()
		{
			bool HasRecord = false;
			// The adapter is built from the SQL and connect string, then its connection is
			// replaced with GetConnection so an injected connection and transaction are used
			// together.
			dataAdapter = GetAdapter("SELECT * FROM ALLOCATE;", GetConnectString);
			dataAdapter.SelectCommand.Transaction = GetTransaction(); 
			dataAdapter.SelectCommand.Connection = GetConnection(); 
			dataAdapter.Fill(dataSet);
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				HasRecord = true;
			}
			// Leaves currentRow on the first view row and creates the enumerator, so the next
			// MoveNext moves to the second row.
			Rewind();
			return HasRecord;
		}

		///<summary>
		/// Load By Primary Key(s)
		///</summary>
		public virtual bool LoadByKey(string code)
		{
			bool HasRecord = false;
			// This local dictionary hides the param field, so the field's values are not touched.
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "CODE", code);
			IDbCommand cmd = CreateParameters(param);
			cmd.Connection = GetConnection();
			cmd.CommandType = CommandType.Text;
			// Rows come back ordered by ID, so currentRow starts at the lowest ID for the code.
			cmd.CommandText = "SELECT * FROM ALLOCATE WHERE CODE = " + GetParamSyntax() + "CODE ORDER BY ID;"; 
			cmd.Transaction = GetTransaction();
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;
			// No Rewind follows, so MoveNext returns false until Rewind is called, unless an
			// earlier Rewind left an enumerator.
			dataAdapter.Fill(dataSet);
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				HasRecord = true;
			}
			param.Clear();
			return HasRecord;
		}

		///<summary>
		/// Load allocation by allowance code
		///</summary>
		public virtual bool GetAllowanceAllocation(string ALLOWCODE)
		{
			bool HasRecord = false;
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "ALLOW_CODE", ALLOWCODE);
			IDbCommand cmd = CreateParameters(param);
			cmd.Connection = GetConnection();
			cmd.CommandType = CommandType.Text;
			// The result columns AMOUNT, SERVICE_FROM and SERVICE_TO match none of the typed
			// properties, so callers read them through GetDataSet.
			cmd.CommandText = "SELECT AMOUNT, SERVICE_FROM, SERVICE_TO FROM ALLO_ALLOW, ALLO_SERVICE WHERE ALLO_ALLOW.ALS_ID = ALLO_SERVICE.ID AND ALLO_ALLOW.ALLOW_CODE = " + GetParamSyntax() + "ALLOW_CODE"; 
			cmd.Transaction = GetTransaction();
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;
			dataAdapter.Fill(dataSet);
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				HasRecord = true;
			}
			param.Clear();
			return HasRecord;
		}

		///<summary>
		/// get and return row state value
		///</summary>
		public DataRowState RowState()
		{
			if(dataSet.Tables[0] != null && currentRow != null)
			{
				return currentRow.RowState;
			}
			else
			{
				// Detached here means there is no current row.
				return DataRowState.Detached;
			}
		}

		public int RowCount
		{ 
			get 
			{ 
				int count = 0;
				if(dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
				{
					// The default view's filter leaves out rows marked Deleted, so they are not
					// counted.
					count = dataSet.Tables[0].DefaultView.Count;
				}
				return count; 
			} 
		}

		///<summary>
		/// Set Pointer to before first row
		///</summary>
		public void Rewind()
		{
			// Despite the summary, this leaves the pointer on the first row. With three rows,
			// MoveNext then returns true twice and false on the third call.
			currentRow = null;
			enumerator = null;
			if(dataSet.Tables[0] != null)
			{
				if(dataSet.Tables[0].DefaultView.Count > 0)
				{
					enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
					enumerator.MoveNext();
					DataRowView v = (DataRowView) enumerator.Current;
					currentRow = v.Row;
				}
			}
		}

		///<summary>
		/// If it is called first time will set pointter to Row 0
		/// Other wise will go to next row
		///</summary>
		public bool MoveNext()
		{
			bool recordExists = false;
			if (enumerator != null && enumerator.MoveNext())
			{
				DataRowView v = (DataRowView) enumerator.Current;
				currentRow = v.Row;
				recordExists = true;
			}
			return recordExists;
		}

		///<summary>
		/// Clear all records in Dataset
		///</summary>
		public bool ClearDataSet()
		{
			bool dataCleared = false;
			// DataSet.Clear removes rows but keeps the tables, so the result is true whenever a
			// table has already been loaded.
			dataSet.Clear();
			if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
				dataCleared = true;
			return dataCleared;
		}

		///<summary>
		/// Expose Dataset 
		///</summary>
		public DataSet GetDataSet
		{
			get
			{
				return dataSet;
			}
		}

		public IDbConnection GetConnection()
		{
			// An explicitly supplied connection takes priority over the base one.
			if (connection != null)
				return connection;
			else
				return ActiveConnection;
		}

		public IDbTransaction GetTransaction()
		{
			return transaction;
		}
///<summary>
/// Table Properties of member fields
///</summary>
		public virtual string CODE
		{
			get
			{
				try
				{
					return (string)currentRow[ "CODE"];
				}
				catch
				{
					// Reached when currentRow is null or the column holds DBNull, so a missing
					// value reads as an empty string.
					return "";
				}
			}
			set
			{
				// Not guarded: with no current row this throws instead of falling back.
				currentRow[ "CODE"] = value;
				param[GetParamSyntax() + "CODE"] = value;
			}
		}

		public virtual int ID
		{
			get
			{
				try
				{
					// Unboxing needs an exact int, so a column that arrives as another numeric
					// type, such as long, also reads as 0.
					return (int)currentRow[ "ID"];
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow[ "ID"] = value;
				param[GetParamSyntax() + "ID"] = value;
			}
		}

		public virtual double FROM
		{
			get
			{
				try
				{
					// Requires a boxed double; a decimal or float column value falls through to 0.
					return (double)currentRow[ "FROM"];
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow[ "FROM"] = value;
				param[GetParamSyntax() + "FROM"] = value;
			}
		}

		public virtual double TO
		{
			get
			{
				try
				{
					return (double)currentRow[ "TO"];
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow[ "TO"] = value;
				param[GetParamSyntax() + "TO"] = value;
			}
		}

		public virtual double ENTILEMENT
		{
			get
			{
				try
				{
					// Like the other getters, DBNull and a missing row both come back as 0.
					return (double)currentRow[ "ENTILEMENT"];
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow[ "ENTILEMENT"] = value;
				param[GetParamSyntax() + "ENTILEMENT"] = value;
			}
		}

		public virtual double BF
		{
			get
			{
				try
				{
					return (double)currentRow[ "BF"];
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow[ "BF"] = value;
				param[GetParamSyntax() + "BF"] = value;
			}
		}

		public virtual string LEAVE_CODE
		{
			get
			{
				try
				{
					// Returns an empty string for DBNull or when no row is current.
					return (string)currentRow[ "LEAVE_CODE"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow[ "LEAVE_CODE"] = value;
				param[GetParamSyntax() + "LEAVE_CODE"] = value;
			}
		}

		public virtual double CURYR_BF
		{
			get
			{
				try
				{
					// Unboxing rules are the same as for FROM.
					return (double)currentRow[ "CURYR_BF"];
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow[ "CURYR_BF"] = value;
				param[GetParamSyntax() + "CURYR_BF"] = value;
			}
		}

		public virtual string COMPANY_CODE
		{
			get
			{
				try
				{
					return (string)currentRow[ "COMPANY_CODE"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				// Writes the row first, then param, so param always holds the last value assigned
				// through this property.
				currentRow[ "COMPANY_CODE"] = value;
				param[GetParamSyntax() + "COMPANY_CODE"] = value;
			}
		}

	}
}
