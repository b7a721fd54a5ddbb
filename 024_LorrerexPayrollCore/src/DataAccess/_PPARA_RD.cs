/*
 * Maps rows of the PPARA_RD table into an in-memory DataSet and exposes the current row's columns
 * as typed properties. Each Load method fills dataSet through an adapter from the myDBConnect base
 * and points currentRow at the first row. The commands use the connection and transaction given to
 * the constructor, or the base ActiveConnection when no connection was given. Rewind and MoveNext
 * walk the rows through the table's DefaultView, and AddNew appends a blank row built from the
 * table schema. Property setters write both to currentRow and to the param dictionary, so a load
 * or AddNew must give a current row before any setter is called.
 */
using System.Collections;
using System.Data;
using System.Collections.Generic;
using Lorrerex.PayrollCore.Connection;


namespace Lorrerex.PayrollCore.DataAccess
{
	public class _PPARA_RD : myDBConnect
	{
		/// <summary>
		/// Attached to every command this object builds through GetTransaction; when null, commands
		/// run without a transaction.
		/// </summary>
		public System.Data.IDbTransaction transaction;
		/// <summary>
		/// Holds the adapter from the last AddNew or Load call; each call replaces it.
		/// </summary>
		public System.Data.IDbDataAdapter dataAdapter;
		/// <summary>
		/// When set, GetConnection returns this instead of the base ActiveConnection.
		/// </summary>
		public System.Data.IDbConnection connection;
		/// <summary>
		/// Matches no rows, so filling with it yields only the table's columns, which AddNew needs
		/// to build a new row.
		/// </summary>
		private string                   SelectSQL = "SELECT * FROM PPARA_RD WHERE 1=0";

		/// <summary>
		/// The row the typed properties read and write. It is null until a load finds a row or
		/// AddNew runs; while it is null, getters fall back to 0 or an empty string and setters
		/// throw.
		/// </summary>
		private System.Data.DataRow currentRow = null;
		/// <summary>
		/// Set by Rewind and advanced by MoveNext over the table's DefaultView; while null,
		/// MoveNext returns false.
		/// </summary>
		private System.Collections.IEnumerator enumerator = null;

		/// <summary>
		/// Shared by every load. Fill adds rows to the table already here, so rows from earlier
		/// loads stay until ClearDataSet is called.
		/// </summary>
		protected DataSet dataSet = new DataSet();

		/// <summary>
		/// Keyed by GetParamSyntax() plus the column name and kept in step with the row by the
		/// property setters; the constructor adds every key with a null value.
		/// </summary>
		public  Dictionary<string, object> param = new Dictionary<string, object>();
		public _PPARA_RD()
		{
			
			param.Add(GetParamSyntax() + "PROFILECODE", null);
			param.Add(GetParamSyntax() + "RD_STATUS", null);
			param.Add(GetParamSyntax() + "RESTDAY_TYPE", null);
			param.Add(GetParamSyntax() + "RESTDAY_DESC", null);
			param.Add(GetParamSyntax() + "RD_DESC", null);
			param.Add(GetParamSyntax() + "RESTDAY_FUND", null);
			param.Add(GetParamSyntax() + "FORMULA", null);
			param.Add(GetParamSyntax() + "RESTDAY_RATE_TYPE", null);
			param.Add(GetParamSyntax() + "FACTOR", null);
			param.Add(GetParamSyntax() + "RESTDAY_VOLUNTARY", null);
			param.Add(GetParamSyntax() + "RESTDAY_MSO", null);
			param.Add(GetParamSyntax() + "RESTDAY_OT", null);
			param.Add(GetParamSyntax() + "RESTDAY_NPL", null);
			param.Add(GetParamSyntax() + "RESTDAY_TAX", null);
			param.Add(GetParamSyntax() + "RESTDAY_GRP", null);
			param.Add(GetParamSyntax() + "RESTDAY_SALARY_TYPE", null);
			param.Add(GetParamSyntax() + "ID", null);
		}

		/// <summary>
		/// Chains to the default constructor so param is filled first; commands then carry this
		/// transaction, with the connection taken from GetConnection.
		/// </summary>
		public _PPARA_RD(System.Data.IDbTransaction transaction)
			: this()
		{
			this.transaction = transaction;
		}

		public _PPARA_RD(System.Data.IDbConnection connection, System.Data.IDbTransaction transaction)
			: this()
		{
			this.transaction = transaction;
			this.connection = connection;
		}

		#region ColumnNames 

		/// <summary>
		/// Column names as string constants, the same names used in the row indexers and in the
		/// param keys.
		/// </summary>
		public class ColumnNames
		{
            public const string PROFILECODE = "PROFILECODE";
			public const string RD_STATUS = "RD_STATUS";
			public const string RESTDAY_TYPE = "RESTDAY_TYPE";
			public const string RESTDAY_DESC = "RESTDAY_DESC";
			public const string RD_DESC = "RD_DESC";
			public const string RESTDAY_FUND = "RESTDAY_FUND";
			public const string FORMULA = "FORMULA";
			public const string RESTDAY_RATE_TYPE = "RESTDAY_RATE_TYPE";
			public const string FACTOR = "FACTOR";
			public const string RESTDAY_VOLUNTARY = "RESTDAY_VOLUNTARY";
			public const string RESTDAY_MSO = "RESTDAY_MSO";
			public const string RESTDAY_OT = "RESTDAY_OT";
			public const string RESTDAY_NPL = "RESTDAY_NPL";
			public const string RESTDAY_TAX = "RESTDAY_TAX";
			public const string RESTDAY_GRP = "RESTDAY_GRP";
			public const string RESTDAY_SALARY_TYPE = "RESTDAY_SALARY_TYPE";
			public const string ID = "ID";
		}

		#endregion

		/// <summary>
		/// Resets every param entry to a default: 0 for ID, RD_STATUS and FACTOR, and an empty
		/// string for the rest. The current row is left unchanged.
		/// </summary>
		public virtual void InitializeParam()
		{
			param[GetParamSyntax() + "ID"] = 0;
			param[GetParamSyntax() + "PROFILECODE"] = string.Empty;
			param[GetParamSyntax() + "RD_STATUS"] = 0;
			param[GetParamSyntax() + "RESTDAY_TYPE"] = string.Empty;
			param[GetParamSyntax() + "RESTDAY_DESC"] = string.Empty;
			param[GetParamSyntax() + "RD_DESC"] = string.Empty;
			param[GetParamSyntax() + "RESTDAY_FUND"] = string.Empty;
			param[GetParamSyntax() + "FORMULA"] = string.Empty;
			param[GetParamSyntax() + "RESTDAY_RATE_TYPE"] = string.Empty;
			param[GetParamSyntax() + "FACTOR"] = 0;
			param[GetParamSyntax() + "RESTDAY_VOLUNTARY"] = string.Empty;
			param[GetParamSyntax() + "RESTDAY_MSO"] = string.Empty;
			param[GetParamSyntax() + "RESTDAY_OT"] = string.Empty;
			param[GetParamSyntax() + "RESTDAY_NPL"] = string.Empty;
			param[GetParamSyntax() + "RESTDAY_TAX"] = string.Empty;
			param[GetParamSyntax() + "RESTDAY_GRP"] = string.Empty;
			param[GetParamSyntax() + "RESTDAY_SALARY_TYPE"] = string.Empty;
		}

		/// <summary>
		/// Appends a new row in Added state and makes it current, creating the table from the
		/// schema-only query first if needed.
		/// </summary>
		public virtual void AddNew()
		{
			// Only the first call queries the database; later calls reuse the table already in
			// dataSet.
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
		/// Loads every PPARA_RD row and returns true when the table holds at least one row.
		/// </summary>
		public virtual bool LoadAll()
		{
			bool          r = false;
			// The adapter is built from the connect string, but its connection and transaction are
			// then replaced by this object's own.
			dataAdapter = GetAdapter("SELECT * FROM PPARA_RD;",
			                        GetConnectString);
			dataAdapter.SelectCommand.Transaction = GetTransaction();
			dataAdapter.SelectCommand.Connection = GetConnection();
			dataAdapter.Fill(dataSet);
			// The row chosen here is replaced by Rewind below, which makes the first DefaultView
			// row current, or leaves currentRow null when the view is empty, and readies MoveNext
			// for the second row.
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				r = true;
			}
			Rewind();
			return r;
		}

        /// <summary>
        /// Loads the rows whose PROFILECODE equals the argument, passing the value as a bound
        /// parameter rather than as part of the SQL text.
        /// </summary>
        public virtual bool LoadAll(string PROFILECODE)
        {
            bool r = false;

            // This local dictionary hides the param field, so query values never overwrite the
            // values kept for the row; the Clear below empties only this local copy.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "PROFILECODE", PROFILECODE);

            System.Data.IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.Transaction = GetTransaction();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "SELECT * FROM PPARA_RD WHERE PROFILECODE = " + GetParamSyntax() + "PROFILECODE;";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            dataAdapter.Fill(dataSet);

            // Rewind first positions the enumerator, then Rows[0] becomes current. With rows left
            // from an earlier load, Rows[0] may not come from this query, so call ClearDataSet
            // first. When nothing matches, currentRow and the enumerator keep their previous
            // values.
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = dataSet.Tables[0].Rows[0];
                r = true;
            }

            param.Clear();
            return r;
        }
        /// <summary>
        /// Works the same way as LoadAll(string) but filters on RESTDAY_DESC, and a false result
        /// likewise leaves the current position untouched.
        /// </summary>
        public virtual bool LoadByDesc(string RESTDAY_DESC)
        {
            bool r = false;

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "RESTDAY_DESC", RESTDAY_DESC);

            System.Data.IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.Transaction = GetTransaction();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "SELECT * FROM PPARA_RD WHERE RESTDAY_DESC = " + GetParamSyntax() + "RESTDAY_DESC;";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = dataSet.Tables[0].Rows[0];
                r = true;
            }

            param.Clear();
            return r;
        }
        /// <summary>
        /// The int argument is bound to RD_STATUS and the string to RESTDAY_DESC. The provider
        /// converts them when it compares against the columns.
        /// </summary>
        public virtual bool LoadByKey(int RESTDAY_DESC, string RD_STATUS)
		{
			bool r = false;

			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "RD_STATUS", RESTDAY_DESC);
			param.Add(GetParamSyntax() + "RESTDAY_DESC", RD_STATUS);

			System.Data.IDbCommand cmd = CreateParameters(param);
			cmd.Connection = GetConnection();
			cmd.Transaction = GetTransaction();
			cmd.CommandType = CommandType.Text;
			// Both conditions must hold; for example, arguments (1, "X") select rows where
			// RD_STATUS is 1 and RESTDAY_DESC is "X".
			cmd.CommandText = "SELECT * FROM PPARA_RD WHERE RD_STATUS = " + GetParamSyntax() + "RD_STATUS AND RESTDAY_DESC = " + GetParamSyntax() + "RESTDAY_DESC;";

			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;
			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)
			{
				Rewind();
				currentRow = dataSet.Tables[0].Rows[0];
				r = true;
			}

			param.Clear();
			return r;
		}

        /// <summary>
        /// Returns true only when a row matches both PROFILECODE and RESTDAY_DESC.
        /// </summary>
        public virtual bool LoadByKey(string PROFILECODE, string RESTDAY_DESC)
        {
            bool r = false;

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "PROFILECODE", PROFILECODE);
            param.Add(GetParamSyntax() + "RESTDAY_DESC", RESTDAY_DESC);

            System.Data.IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.Transaction = GetTransaction();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "SELECT * FROM PPARA_RD WHERE PROFILECODE = " + GetParamSyntax() 
                + "PROFILECODE AND RESTDAY_DESC = " + GetParamSyntax() + "RESTDAY_DESC;";

            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = dataSet.Tables[0].Rows[0];
                r = true;
            }

            param.Clear();
            return r;
        }

        /// <summary>
        /// A row must match all three values, RD_STATUS, RESTDAY_DESC and PROFILECODE, to be
        /// loaded.
        /// </summary>
        public virtual bool LoadByKey(int RD_STATUS,string RESTDAY_DESC, string PROFILECODE)
        {
            bool r = false;

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "RD_STATUS", RD_STATUS);
            param.Add(GetParamSyntax() + "RESTDAY_DESC", RESTDAY_DESC);
            param.Add(GetParamSyntax() + "PROFILECODE", PROFILECODE);

            System.Data.IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.Transaction = GetTransaction();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "SELECT * FROM PPARA_RD WHERE RD_STATUS = " + GetParamSyntax() 
                + "RD_STATUS AND RESTDAY_DESC = " + GetParamSyntax() + "RESTDAY_DESC AND PROFILECODE=" 
                + GetParamSyntax() + "PROFILECODE;";


            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = dataSet.Tables[0].Rows[0];
                r = true;
            }

            param.Clear();
            return r;
        }

        /// <summary>
        /// Finds a profile's rows by RESTDAY_TYPE, with the Code argument bound to the RESTDAY_TYPE
        /// parameter.
        /// </summary>
        public virtual bool LoadByKeyRestDaySystemCode(string PROFILECODE, string Code)
        {
            bool r = false;

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "PROFILECODE", PROFILECODE);
            param.Add(GetParamSyntax() + "RESTDAY_TYPE", Code);

            System.Data.IDbCommand cmd = CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.Transaction = GetTransaction();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "SELECT * FROM PPARA_RD WHERE PROFILECODE = " + GetParamSyntax()
                + "PROFILECODE AND RESTDAY_TYPE = " + GetParamSyntax() + "RESTDAY_TYPE;";


            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = cmd;
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = dataSet.Tables[0].Rows[0];
                r = true;
            }

            param.Clear();
            return r;
        }

        /// <summary>
        /// Prefers the connection passed to the constructor and otherwise falls back to the base
        /// class's ActiveConnection.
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
        /// Deletes only in the DataSet: a loaded row is marked Deleted, while a row still in Added
        /// state is removed. Afterwards, reading the row throws inside the getters, which then
        /// return 0 or an empty string, and RowCount drops by one.
        /// </summary>
        public virtual  void DeleteCurrentRow()
		{
			if (currentRow != null)
			{
				currentRow.Delete();
			}
		}

		/// <summary>
		/// Gives the current row's state, or Detached when there is no current row; indexing
		/// Tables[0] still needs a table to exist.
		/// </summary>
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
		/// Counts the rows visible in DefaultView, which leaves out deleted rows; for example,
		/// three loaded rows with one deleted give 2. Returns 0 before any table exists.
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
		/// Moves to the first row in DefaultView order and leaves the enumerator on it, so the next
		/// MoveNext yields the second row. With an empty view, both currentRow and the enumerator
		/// stay null. A table must already exist, since Tables[0] is indexed directly.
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
		/// Makes the next view row current. Returns false at the end of the view, or when no
		/// enumerator is set, and in both cases currentRow stays where it was.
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
		/// Removes all rows but keeps the table and its schema, so a later AddNew does not query
		/// again. Returns true only if a table exists and is now empty, and false when nothing was
		/// ever loaded.
		/// </summary>
		public bool ClearDataSet()
		{
			bool r = false;
			dataSet.Clear();

			if ((dataSet.Tables.Count > 0) && (dataSet.Tables[0] != null) && (dataSet.Tables[0].Rows.Count == 0))
				r = true;

			return r;
		}

		/// <summary>
		/// Returns the DataSet field itself, so changes made through it show up in currentRow and
		/// in later enumeration.
		/// </summary>
		public System.Data.DataSet GetDataSet
		{
			get
			{
				return dataSet;
			}
		}

		#region "Public Properties"
		/// <summary>
		/// The getter casts the column value directly and catches any failure, returning 0 for a
		/// missing row, DBNull, or a value not stored as int. The setter updates only param, never
		/// the row's ID column.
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
			set
			{
				param[GetParamSyntax() + "ID"] = value;
			}
		}

		/// <summary>
		/// This setter, like the ones after it, writes the row before param, so with no current row
		/// it throws before param changes.
		/// </summary>
		public virtual int RD_STATUS
		{
			get
			{
				try
				{
					return (int)currentRow["RD_STATUS"];
				}
				catch
				{
					return 0;
				}

			}
			set
			{
				currentRow["RD_STATUS"] = value;
				param[GetParamSyntax() + "RD_STATUS"] = value;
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

		public virtual string RESTDAY_TYPE
		{
			get
			{
				try
				{
					return (string)currentRow["RESTDAY_TYPE"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["RESTDAY_TYPE"] = value;
				param[GetParamSyntax() + "RESTDAY_TYPE"] = value;
			}
		}

		/// <summary>
		/// Unboxing with (double) needs the column to hold a double; a value stored as, say,
		/// decimal fails the cast and the getter returns 0.
		/// </summary>
		public virtual double FACTOR
		{
			get
			{
				try
				{
					return (double)currentRow["FACTOR"];
				}
				catch
				{
					return 0;
				}

			}
			set
			{
				currentRow["FACTOR"] = value;
				param[GetParamSyntax() + "FACTOR"] = value;
			}
		}

		public virtual string RESTDAY_DESC
		{
			get
			{
				try
				{
					return (string)currentRow["RESTDAY_DESC"];
				}
				catch
				{
					return "";
				}

			}
			set
			{
				currentRow["RESTDAY_DESC"] = value;
				param[GetParamSyntax() + "RESTDAY_DESC"] = value;
			}
		}

		public virtual string RD_DESC
		{
			get
			{
				try
				{
					return (string)currentRow["RD_DESC"];
				}
				catch
				{
					return "";
				}

			}
			set
			{
				currentRow["RD_DESC"] = value;
				param[GetParamSyntax() + "RD_DESC"] = value;
			}
		}

		public virtual string RESTDAY_FUND
		{
			get
			{
				try
				{
					return (string)currentRow["RESTDAY_FUND"];
				}
				catch
				{
					return "";
				}

			}
			set
			{
				currentRow["RESTDAY_FUND"] = value;
				param[GetParamSyntax() + "RESTDAY_FUND"] = value;
			}
		}

		public virtual string RESTDAY_RATE_TYPE
		{
			get
			{
				try
				{
					return (string)currentRow["RESTDAY_RATE_TYPE"];
				}
				catch
				{
					return "";
				}

			}
			set
			{
				currentRow["RESTDAY_RATE_TYPE"] = value;
				param[GetParamSyntax() + "RESTDAY_RATE_TYPE"] = value;
			}
		}

		public virtual string RESTDAY_VOLUNTARY
		{
			get
			{
				try
				{
					return (string)currentRow["RESTDAY_VOLUNTARY"];
				}
				catch
				{
					return "";
				}

			}
			set
			{
				currentRow["RESTDAY_VOLUNTARY"] = value;
				param[GetParamSyntax() + "RESTDAY_VOLUNTARY"] = value;
			}
		}

		public virtual string RESTDAY_MSO
		{
			get
			{
				try
				{
					return (string)currentRow["RESTDAY_MSO"];
				}
				catch
				{
					return "";
				}

			}
			set
			{
				currentRow["RESTDAY_MSO"] = value;
				param[GetParamSyntax() + "RESTDAY_MSO"] = value;
			}
		}

		public virtual int RESTDAY_OT
		{
			get
			{
				try
				{
					return (int)currentRow["RESTDAY_OT"];
				}
				catch
				{
					return 0;
				}

			}
			set
			{
				currentRow["RESTDAY_OT"] = value;
				param[GetParamSyntax() + "RESTDAY_OT"] = value;
			}
		}

		public virtual string RESTDAY_NPL
		{
			get
			{
				try
				{
					return (string)currentRow["RESTDAY_NPL"];
				}
				catch
				{
					return "";
				}

			}
			set
			{
				currentRow["RESTDAY_NPL"] = value;
				param[GetParamSyntax() + "RESTDAY_NPL"] = value;
			}
		}

		public virtual string RESTDAY_TAX
		{
			get
			{
				try
				{
					return (string)currentRow["RESTDAY_TAX"];
				}
				catch
				{
					return "";
				}

			}
			set
			{
				currentRow["RESTDAY_TAX"] = value;
				param[GetParamSyntax() + "RESTDAY_TAX"] = value;
			}
		}

		public virtual string RESTDAY_GRP
		{
			get
			{
				try
				{
					return (string)currentRow["RESTDAY_GRP"];
				}
				catch
				{
					return "";
				}

			}
			set
			{
				currentRow["RESTDAY_GRP"] = value;
				param[GetParamSyntax() + "RESTDAY_GRP"] = value;
			}
		}

		/// <summary>
		/// Uses Convert.ToString instead of a cast, so DBNull comes back as an empty string and a
		/// numeric value as its text instead of falling into the catch.
		/// </summary>
		public virtual string RESTDAY_SALARY_TYPE
		{
			get
			{
				try
				{
					return System.Convert.ToString(currentRow["RESTDAY_SALARY_TYPE"]);
				}
				catch
				{
					return "";
				}

			}
			set
			{
				currentRow["RESTDAY_SALARY_TYPE"] = value;
				param[GetParamSyntax() + "RESTDAY_SALARY_TYPE"] = value;
			}
		}


		#endregion
	}

}
