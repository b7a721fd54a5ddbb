/*
 * Maps rows of the RDCEILING table into a DataSet and exposes the current row's columns as typed
 * properties. Loads fill the shared dataSet through a base-class adapter and set currentRow to the
 * first row. They use this object's connection or, when none was given, the base ActiveConnection,
 * and AddNew builds a blank row from a schema-only query. Setters write both the row and the param
 * dictionary, keyed by GetParamSyntax() plus the column name. Only LoadAll calls Rewind, so after
 * a keyed load, MoveNext iterates only once Rewind has been called.
 */
using System.Collections;
using System.Data;
using System.Collections.Generic;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
	public class _RDCEILING : myDBConnect
	{
		public System.Data.IDbTransaction transaction;
		public System.Data.IDbDataAdapter dataAdapter;
		public System.Data.IDbConnection connection;
		/// <summary>
		/// Matches no rows; filling with it gives only the columns, which AddNew needs to create a
		/// row.
		/// </summary>
		private string                   SelectSQL = "SELECT * FROM RDCEILING WHERE 1=0";

		private System.Data.DataRow currentRow = null;
		private System.Collections.IEnumerator enumerator = null;

		protected DataSet dataSet = new DataSet();

		/// <summary>
		/// The constructor adds keys for every column except ID. The OLD_CODE and
		/// OLD_RD_CEILING_BASIC keys appear only when their setters first run, since the dictionary
		/// indexer inserts missing keys.
		/// </summary>
		public  Dictionary<string, object> param = new Dictionary<string, object>();
		public _RDCEILING()
		{
			
			param.Add(GetParamSyntax() + "CODE", null);
			param.Add(GetParamSyntax() + "RD_CEILING_BASIC", null);
			param.Add(GetParamSyntax() + "RD_CEILING_MAX", null);
			param.Add(GetParamSyntax() + "RD_CEILING_MIN", null);
			param.Add(GetParamSyntax() + "FIXRATE", null);
			param.Add(GetParamSyntax() + "_FROM", null);
			param.Add(GetParamSyntax() + "_TO", null);
			param.Add(GetParamSyntax() + "SALARY", null);
		}

		public _RDCEILING(System.Data.IDbTransaction transaction)
			: this()
		{
			this.transaction = transaction;
		}

		public _RDCEILING(System.Data.IDbConnection connection, System.Data.IDbTransaction transaction)
			: this()
		{
			this.transaction = transaction;
			this.connection = connection;
		}


		/// <summary>
		/// OLD_CODE and OLD_RD_CEILING_BASIC hold the same column names as CODE and
		/// RD_CEILING_BASIC, so both pairs index the same row columns.
		/// </summary>
		public class ColumnNames
		{
			public const string ID = "ID";
			public const string CODE = "CODE";
			public const string RD_CEILING_BASIC = "RD_CEILING_BASIC";
			
			public const string OLD_CODE = "CODE";
			public const string OLD_RD_CEILING_BASIC = "RD_CEILING_BASIC";

			public const string RD_CEILING_MAX = "RD_CEILING_MAX";
			public const string RD_CEILING_MIN = "RD_CEILING_MIN";
			public const string FIXRATE = "FIXRATE";
			public const string _FROM = "_FROM";
			public const string _TO = "_TO";
			public const string SALARY = "SALARY";
		}


		/// <summary>
		/// Sets empty strings for the two text entries and 0 for the numeric ones; the row itself
		/// is left unchanged.
		/// </summary>
		public virtual void InitializeParam()
		{
			param[GetParamSyntax() + "CODE"] = "";
			param[GetParamSyntax() + "RD_CEILING_BASIC"] = "";
			param[GetParamSyntax() + "RD_CEILING_MAX"] = 0;
			param[GetParamSyntax() + "RD_CEILING_MIN"] = 0;
			param[GetParamSyntax() + "FIXRATE"] = 0;
			param[GetParamSyntax() + "_FROM"] = 0;
			param[GetParamSyntax() + "_TO"] = 0;
			param[GetParamSyntax() + "SALARY"] = 0;
		
		}

		/// <summary>
		/// Queries the database only when no table exists yet, then appends a new row in Added
		/// state and makes it current.
		/// </summary>
		public virtual  void AddNew()
		{
			if (dataSet.Tables.Count == 0)
			{
				System.Data.IDbCommand cmd = GetCommand();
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
		/// Returns true when at least one row was read; the closing Rewind makes the first
		/// DefaultView row current and leaves the enumerator on it.
		/// </summary>
		public virtual  bool LoadAll()
		{
			bool          r = false;
			dataAdapter = GetAdapter("SELECT * FROM RDCEILING;",
			                        GetConnectString);
			dataAdapter.SelectCommand.Transaction = GetTransaction();
			dataAdapter.SelectCommand.Connection = GetConnection();
			dataAdapter.Fill(dataSet);
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				r = true;
			}
			Rewind();
			return r;
		
		}

		/// <summary>
		/// Looks up by CODE and RD_CEILING_BASIC, both passed as bound parameters. The enumerator
		/// is not reset here, so call Rewind before iterating with MoveNext.
		/// </summary>
		public virtual bool LoadByKey(string CODE,string RD_CEILING_BASIC)
		{
			bool r = false;
			
			// This local dictionary hides the param field, keeping query values apart from the
			// values held for the row.
			Dictionary<string,object> param = new Dictionary<string,object>();
			param.Add(GetParamSyntax() + "CODE", CODE);
			param.Add(GetParamSyntax() + "RD_CEILING_BASIC",RD_CEILING_BASIC);

			System.Data.IDbCommand cmd = CreateParameters(param);
			cmd.Connection = GetConnection();
			cmd.Transaction = GetTransaction();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "SELECT * FROM RDCEILING WHERE CODE = " + GetParamSyntax() + "CODE AND RD_CEILING_BASIC = " + GetParamSyntax() + "RD_CEILING_BASIC;";

			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;
			dataAdapter.Fill(dataSet);
			
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				r = true;
			}

			param.Clear();
			return r;
		}

		/// <summary>
		/// Because it also checks Tables.Count, it returns false instead of indexing a table that
		/// Fill did not create.
		/// </summary>
		public virtual  bool LoadByKey(string CODE)
		{
			bool r = false;
			
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "CODE", CODE);

			System.Data.IDbCommand cmd = CreateParameters(param);
			cmd.Connection = GetConnection();
			cmd.Transaction = GetTransaction();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "SELECT * FROM RDCEILING WHERE CODE = " + GetParamSyntax() + "CODE;";

			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;
			dataAdapter.Fill(dataSet);
			
			if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				r = true;
			}

			param.Clear();
			return r;
		}

		/// <summary>
		/// The ID value is passed only in this local dictionary; the class keeps no ID entry in
		/// param and has no ID setter.
		/// </summary>
		public virtual bool LoadByKey(int ID)
		{
			bool r = false;

			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "ID", ID);

			System.Data.IDbCommand cmd = CreateParameters(param);
			cmd.Connection = GetConnection();
			cmd.Transaction = GetTransaction();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "SELECT * FROM RDCEILING WHERE ID = " + GetParamSyntax() + "ID;";

			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;
			dataAdapter.Fill(dataSet);

			if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				r = true;
			}

			param.Clear();
			return r;
		}

		/// <summary>
		/// Prefers the connection from the constructor and otherwise uses the base
		/// ActiveConnection.
		/// </summary>
		public System.Data.IDbConnection GetConnection()
		{
			if (connection != null)
				return connection;
			else
				return ActiveConnection;
		}

		public System.Data.IDbTransaction GetTransaction()
		{
			return transaction;
		}
		/// <summary>
		/// Deletes in memory only. Later reads of that row throw inside the getters, which then
		/// return 0 or an empty string.
		/// </summary>
		public virtual  void DeleteCurrentRow()
		{
			if (currentRow != null)
			{
				currentRow.Delete();
			}
		}

		public System.Data.DataRowState RowState()
		{
			if ((dataSet.Tables[0] != null) && (currentRow != null))
			{
				return currentRow.RowState;
			}
			else
			{
				return System.Data.DataRowState.Detached;
			}
		}

		/// <summary>
		/// Counts the rows in DefaultView, which excludes deleted rows, and returns 0 before any
		/// table exists.
		/// </summary>
		public int RowCount
		{
			get
			{
				int r = 0;
				if ((dataSet.Tables.Count > 0) && (dataSet.Tables[0] != null))
				{
					r = dataSet.Tables[0].DefaultView.Count;
				}
				return r;
			}
		}

		/// <summary>
		/// Makes the first view row current and leaves the enumerator on it, or nulls both when the
		/// view is empty; Tables[0] must already exist.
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
					DataRowView rowView = enumerator.Current as DataRowView;
					currentRow = rowView.Row;

				}

			}
		}

		/// <summary>
		/// Returns false at the end of the view or when no Rewind has set an enumerator, keeping
		/// currentRow unchanged in both cases.
		/// </summary>
		public bool MoveNext()
		{
			bool r = false;
			if ((enumerator != null) && (enumerator.MoveNext()))
			{
				DataRowView rowView = enumerator.Current as DataRowView;
				currentRow = rowView.Row;
				r = true;
			}
			return r;
		}

		/// <summary>
		/// Empties the rows but keeps the schema. Returns true only when a table exists and now has
		/// no rows.
		/// </summary>
		public bool ClearDataSet()
		{
			bool r = false;
			dataSet.Clear();

			if ((dataSet.Tables.Count > 0) && (dataSet.Tables[0] != null) && (dataSet.Tables[0].Rows.Count == 0))
				r = true;

			return r;
		}

		public System.Data.DataSet GetDataSet
		{
			get
			{
				return dataSet;
			}
		}

		#region "COLUMNS"

		/// <summary>
		/// Read-only; it returns 0 when there is no row, the value is DBNull, or the column is not
		/// stored as int.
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
		/// Writes the row before param, so with no current row the setter throws and param stays
		/// unchanged.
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
		
		public virtual string RD_CEILING_BASIC
		{
			get
			{
				try
				{
					return (string)currentRow["RD_CEILING_BASIC"];
				}
				catch
				{
					return "";
				}

			}
			set 
			{
				currentRow["RD_CEILING_BASIC"] = value;
				param[GetParamSyntax() + "RD_CEILING_BASIC"] = value;
			}

		}

		/// <summary>
		/// Reads the current CODE column, so it always equals CODE. The setter only stores a param
		/// entry under OLD_CODE and leaves the row unchanged.
		/// </summary>
		public virtual string OLD_CODE {
			get {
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
				param[GetParamSyntax() + "OLD_CODE"] = value;
			}
		}

		/// <summary>
		/// Reads the current RD_CEILING_BASIC column; the setter writes only the
		/// OLD_RD_CEILING_BASIC param entry.
		/// </summary>
		public virtual string OLD_RD_CEILING_BASIC {
			get {
				try
				{
					return (string)currentRow["RD_CEILING_BASIC"];
				}
				catch
				{
					return "";
				}

			}
			set 
			{
				param[GetParamSyntax() + "OLD_RD_CEILING_BASIC"] = value;
			}
		}
		
		/// <summary>
		/// Unboxing needs a stored double, so DBNull or another numeric type makes this getter
		/// return 0, as with the other double columns below.
		/// </summary>
		public virtual double RD_CEILING_MAX
		{
			get
			{
				try
				{
					return (double)currentRow["RD_CEILING_MAX"];
				}
				catch
				{
					return 0;
				}

			}
			set 
			{
				currentRow["RD_CEILING_MAX"] = value;
				param[GetParamSyntax() + "RD_CEILING_MAX"] = value;
			}
		}
		
		public virtual double RD_CEILING_MIN
		{
			get
			{
				try
				{
					return (double)currentRow["RD_CEILING_MIN"];
				}
				catch
				{
					return 0;
				}

			}
			set 
			{
				currentRow["RD_CEILING_MIN"] = value;
				param[GetParamSyntax() + "RD_CEILING_MIN"] = value;
			}
		}

		public virtual double FIXRATE
		{
			get
			{
				try
				{
					return (double)currentRow["FIXRATE"];
				}
				catch
				{
					return 0;
				}

			}
			set 
			{
				currentRow["FIXRATE"] = value;
				param[GetParamSyntax() + "FIXRATE"] = value;
			}
		}

		public virtual double _FROM
		{
			get
			{
				try
				{
					return (double)currentRow["_FROM"];
				}
				catch
				{
					return 0;
				}

			}
			set 
			{
				currentRow["_FROM"] = value;
				param[GetParamSyntax() + "_FROM"] = value;
			}
		}

		public virtual double _TO
		{
			get
			{
				try
				{
					return (double)currentRow["_TO"];
				}
				catch
				{
					return 0;
				}

			}
			set 
			{
				currentRow["_TO"] = value;
				param[GetParamSyntax() + "_TO"] = value;
			}
		}

		public virtual double SALARY
		{
			get
			{
				try
				{
					return (double)currentRow["SALARY"];
				}
				catch
				{
					return 0;
				}

			}
			set 
			{
				currentRow["SALARY"] = value;
				param[GetParamSyntax() + "SALARY"] = value;
			}
		}

		#endregion
	}
}
