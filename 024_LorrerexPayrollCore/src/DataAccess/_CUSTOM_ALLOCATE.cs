using System.Data;
using System.Collections.Generic;
using System.Collections;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
	/// <summary>
	/// This class follows the same cursor pattern as the allocation class but has no AddNew or
	/// Save, so rows are only read.
	/// </summary>
	public class _CUSTOM_ALLOCATE : myDBConnect
	{
		public IDbTransaction transaction;
		public IDbConnection connection;
		private string SelectSQL = "SELECT * FROM CUSTOM_ALLOCATE WHERE 1=0";

		///<summary>
		/// Helper classto minimize hardcode code line
		///</summary>
		public class ColumnNames
		{
			public const string ID = "ID";
			public const string FEATURE_ID = "FEATURE_ID";
			public const string CODE = "CODE";
			public const string FROM_RANGES = "FROM_RANGES";
			public const string TO_RANGES = "TO_RANGES";
			public const string VALUE = "VALUE";
		}

		private DataRow currentRow = null;
		private IEnumerator enumerator = null;
		protected DataSet dataSet = new DataSet();

		///<summary>
		/// Dictionary to hold dynamic sql parameters
		///</summary>
		public Dictionary<string, object> param = new Dictionary<string, object>();

		public _CUSTOM_ALLOCATE()
		{
			// Keys must exist before the property setters run, because the setters assign through
			// the indexer.
			param.Add(GetParamSyntax() + "ID", null);
			param.Add(GetParamSyntax() + "FEATURE_ID", null);
			param.Add(GetParamSyntax() + "CODE", null);
			param.Add(GetParamSyntax() + "FROM_RANGES", null);
			param.Add(GetParamSyntax() + "TO_RANGES", null);
			param.Add(GetParamSyntax() + "VALUE", null);
		}

		public _CUSTOM_ALLOCATE(IDbTransaction transaction) : this()
		{
			this.transaction = transaction;
		}

		///<summary>
		/// IDbTransaction is an interface,  you can pass SqlTransaction or OleDbTransaction (you can mix and match in trnsaction and sqlclientdataprovider or oledbdata provider)
		///</summary>
		public _CUSTOM_ALLOCATE(IDbConnection connection, IDbTransaction transaction) : this()
		{
			this.transaction = transaction;
			this.connection = connection;
		}

		///<summary>
		/// Initialize dynamic query parameter to blank
		///</summary>
		public virtual void InitializeParam()
		{
			// Numeric columns are reset to "" as well, not to zero.
			param[GetParamSyntax() + "ID"] = "";
			param[GetParamSyntax() + "FEATURE_ID"] = "";
			param[GetParamSyntax() + "CODE"] = "";
			param[GetParamSyntax() + "FROM_RANGES"] = "";
			param[GetParamSyntax() + "TO_RANGES"] = "";
			param[GetParamSyntax() + "VALUE"] = "";
		}

		///<summary>
		/// Load By Primary Key(s)
		///</summary>
		public virtual bool LoadByKey(string ALLOW_CODE)
		{
			bool HasRecord = false;
			Dictionary<string, object> param = new Dictionary<string, object>();
			// The argument is matched against the CODE column under the CODE parameter name.
			param.Add(GetParamSyntax() + "CODE", ALLOW_CODE);
			IDbCommand cmd = CreateParameters(param);
			cmd.Connection = GetConnection();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "SELECT * FROM CUSTOM_ALLOCATE WHERE CODE = " + GetParamSyntax() + "CODE;"; 
			cmd.Transaction = GetTransaction();
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;
			// Results are appended to table 0, so repeated loads accumulate rows until
			// ClearDataSet is called.
			dataAdapter.Fill(dataSet);
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				// Only the cursor row is set, so call Rewind before looping with MoveNext.
				currentRow = dataSet.Tables[0].Rows[0];
				HasRecord = true;
			}
			param.Clear();
			return HasRecord;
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

		///<summary>
		/// Set Pointer to before first row
		///</summary>
		public void Rewind()
		{
			currentRow = null;
			enumerator = null;
			if(dataSet.Tables[0] != null)
			{
				if(dataSet.Tables[0].DefaultView.Count > 0)
				{
					enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
					// After Rewind the cursor already sits on the first row, and MoveNext then
					// goes to the second.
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

		public int RowCount
		{ 
			get 
			{ 
				int count = 0;
				if(dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
				{
					// The view excludes rows marked deleted.
					count = dataSet.Tables[0].DefaultView.Count;
				}
				return count; 
			} 
		}

		///<summary>
		/// Clear all records in Dataset
		///</summary>
		public bool ClearDataSet()
		{
			bool dataCleared = false;
			// The schema survives Clear, and only the rows are dropped.
			dataSet.Clear();
			if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
				dataCleared = true;
			return dataCleared;
		}

		public IDbConnection GetConnection()
		{
			// A connection given to the constructor wins, and ActiveConnection is used otherwise.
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
		public virtual int ID
		{
			get
			{
				try
				{
					// This is an exact unboxing cast, so DBNull or a non-int column returns 0.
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

		public virtual int FEATURE_ID
		{
			get
			{
				try
				{
					return (int)currentRow[ "FEATURE_ID"];
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow[ "FEATURE_ID"] = value;
				param[GetParamSyntax() + "FEATURE_ID"] = value;
			}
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
					return "";
				}
			}
			set
			{
				currentRow[ "CODE"] = value;
				param[GetParamSyntax() + "CODE"] = value;
			}
		}

		public virtual decimal FROM_RANGES
		{
			get
			{
				try
				{
					// Only a stored decimal unboxes here. A double or int column returns 0.
					return (decimal)currentRow[ "FROM_RANGES"];
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow[ "FROM_RANGES"] = value;
				param[GetParamSyntax() + "FROM_RANGES"] = value;
			}
		}

		///<summary>
		/// Table Properties of member fields
		///</summary>
		public virtual decimal TO_RANGES
		{
			get
			{
				try
				{
					return (decimal)currentRow[ "TO_RANGES"];
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow[ "TO_RANGES"] = value;
				param[GetParamSyntax() + "TO_RANGES"] = value;
			}
		}

		///<summary>
		/// Table Properties of member fields
		///</summary>
		public virtual decimal VALUE
		{
			get
			{
				try
				{
					return (decimal)currentRow[ "VALUE"];
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow[ "VALUE"] = value;
				param[GetParamSyntax() + "VALUE"] = value;
			}
		}

	}
}
