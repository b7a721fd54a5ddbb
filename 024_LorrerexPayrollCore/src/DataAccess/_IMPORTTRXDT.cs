/*
 * Wraps the IMPORTTRXDT table in a single-table DataSet that callers load, walk through and edit
 * row by row, then write back in one call. A load or AddNew fills table 0 and sets the current
 * row. The typed properties read from that row, and their setters write both to the row and to the
 * shared param dictionary. Rewind and MoveNext step the current row through the table's default
 * view. Save then builds insert, update and delete commands only for the row states present and
 * hands the DataSet to the data adapter. Connection and transaction come from the constructor when
 * given, otherwise from the base class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Lorrerex.PayrollCore.Connection;
namespace Lorrerex.PayrollCore.DataAccess
{
		
	public class _IMPORTTRXDT : myDBConnect
	{

		/// <summary>
		/// Each constant equals its IMPORTTRXDT column name, so callers can index DataRows without
		/// spelling the names by hand.
		/// </summary>
		public class ColumnNames
		{ 
		
			public const string TEMPID = "TEMPID";
			public const string COLUMNSEQ = "COLUMNSEQ";
			public const string COLUMNDESC = "COLUMNDESC";
			public const string COLUMNXLSEQ = "COLUMNXLSEQ";
			public const string COLUMNDTYPE = "COLUMNDTYPE";
			public const string DESTFIELD = "DESTFIELD";
			public const string FIELDCODE = "FIELDCODE";
			public const string PAYCODE = "PAYCODE";
			public const string ISCODE = "ISCODE";
			public const string CDESCCOL = "CDESCCOL";
			public const string CODECAT = "CODECAT";
			public const string DEFAULTVALUE = "DEFAULTVALUE";
			public const string TABLETYPE = "TABLETYPE";
			public const string RATETYPE = "RATETYPE";
			public const string TIMECARDMAP = "TIMECARDMAP";

		}	

		public IDbTransaction transaction;	// for active transaction
		public IDbDataAdapter dataAdapter;
		public IDbConnection connection;
		/// <summary>
		/// The WHERE clause is never true, so filling with this query returns no rows but still
		/// gives table 0 the table's columns, which AddNew needs before it can create a row.
		/// </summary>
		private string SelectSQL = "SELECT * FROM IMPORTTRXDT WHERE 1=0";	
		/// <summary>
		/// The row that the typed properties read and write; it stays null until a load, AddNew or
		/// Rewind finds a row.
		/// </summary>
		private DataRow currentRow = null;
		private IEnumerator enumerator = null;
		protected DataSet dataSet = new DataSet();
		/// <summary>
		/// Keys are the provider's parameter prefix plus the column name, and CreateInsertCommand
		/// turns these values into insert parameters, so the property setters must keep them in
		/// step with the current row.
		/// </summary>
		public Dictionary<string, object> param = new Dictionary<string, object>();
		
		public _IMPORTTRXDT() : base()
		{
			
			// Dictionary.Add throws on a duplicate key, so every key is added once here with a
			// null value, and later code only assigns through the indexer.
			param.Add(GetParamSyntax() + "TEMPID", null);
			param.Add(GetParamSyntax() + "COLUMNSEQ", null);
			param.Add(GetParamSyntax() + "COLUMNDESC", null);
			param.Add(GetParamSyntax() + "COLUMNXLSEQ", null);
			param.Add(GetParamSyntax() + "COLUMNDTYPE", null);
			param.Add(GetParamSyntax() + "DESTFIELD", null);
			param.Add(GetParamSyntax() + "FIELDCODE", null);
			param.Add(GetParamSyntax() + "PAYCODE", null);
			param.Add(GetParamSyntax() + "ISCODE", null);
			param.Add(GetParamSyntax() + "CDESCCOL", null);
			param.Add(GetParamSyntax() + "CODECAT", null);
			param.Add(GetParamSyntax() + "DEFAULTVALUE", null);
			param.Add(GetParamSyntax() + "TABLETYPE", null);
			param.Add(GetParamSyntax() + "RATETYPE", null);
			param.Add(GetParamSyntax() + "TIMECARDMAP", null);

		}
		
		public _IMPORTTRXDT(IDbConnection connection, IDbTransaction transaction) :
		 this()
		{
			this.transaction = transaction;
			this.connection = connection;
		}
		
		/// <summary>
		/// Resets every parameter value to an empty string, except COLUMNSEQ, which gets 0 to match
		/// its int column; Save calls it after a successful write.
		/// </summary>
		public virtual void InitializeParam()
		{

			param[GetParamSyntax() + "TEMPID"] = "";
			param[GetParamSyntax() + "COLUMNSEQ"] = 0;
			param[GetParamSyntax() + "COLUMNDESC"] = "";
			param[GetParamSyntax() + "COLUMNXLSEQ"] = "";
			param[GetParamSyntax() + "COLUMNDTYPE"] = "";
			param[GetParamSyntax() + "DESTFIELD"] = "";
			param[GetParamSyntax() + "FIELDCODE"] = "";
			param[GetParamSyntax() + "PAYCODE"] = "";
			param[GetParamSyntax() + "ISCODE"] = "";
			param[GetParamSyntax() + "CDESCCOL"] = "";
			param[GetParamSyntax() + "CODECAT"] = "";
			param[GetParamSyntax() + "DEFAULTVALUE"] = "";
			param[GetParamSyntax() + "TABLETYPE"] = "";
			param[GetParamSyntax() + "RATETYPE"] = "";
			param[GetParamSyntax() + "TIMECARDMAP"] = "";

		}
		
		public virtual void AddNew()
		{
			// The schema query runs only when the DataSet has no table yet; after any load, table
			// 0 already exists and the new row joins the rows that are already there.
			if (dataSet.Tables.Count == 0)
			{	
				IDbCommand command = GetCommand();
				command.Connection = GetConnection();
				command.CommandType = CommandType.Text;
				command.Transaction = GetTransaction();
				command.CommandText = SelectSQL;					
				dataAdapter = GetAdapter();
				dataAdapter.SelectCommand = command;
				dataAdapter.Fill(dataSet);
			}
			
			// The new row is added in the Added state and becomes current, so the property setters
			// after this call fill it.
			currentRow = dataSet.Tables[0].NewRow();
			dataSet.Tables[0].Rows.Add(currentRow);
		}
		

		public virtual bool LoadAll()
		{
			bool retVal = false;
			// Unlike the keyed loads, this adapter is built from the connect string rather than
			// from GetConnection, and only the transaction is attached afterwards.
			string sqlStatement = "SELECT * FROM IMPORTTRXDT;";	
			dataAdapter = GetAdapter(sqlStatement, GetConnectString);
			dataAdapter.SelectCommand.Transaction = GetTransaction();
			// Fill appends to table 0, so rows from earlier loads stay until ClearDataSet is
			// called.
			dataAdapter.Fill(dataSet);
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				retVal = true;
			}

			// Rewind replaces the current row set just above with the first row of the default
			// view and readies MoveNext for the second row.
			Rewind();

			return retVal;
		}
		
		/// <summary>
		/// Looks up one row by TEMPID and COLUMNSEQ; overload resolution separates this from the
		/// two-string version by the int second argument.
		/// </summary>
		public virtual bool LoadByKey(string TEMPID, int COLUMNSEQ)
		{
			bool retVal = false;
			// This local dictionary hides the param field, so a lookup leaves the values held for
			// inserts unchanged.
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "TEMPID", TEMPID);
			param.Add(GetParamSyntax() + "COLUMNSEQ", COLUMNSEQ);
			IDbCommand command = CreateParameters(param);
			command.Connection = GetConnection();
			command.CommandType = CommandType.Text;
			command.CommandText = "SELECT * FROM IMPORTTRXDT WHERE " +
					"TEMPID = " + GetParamSyntax() + "TEMPID AND " +
					"COLUMNSEQ = " + GetParamSyntax() + "COLUMNSEQ;";

			command.Transaction = GetTransaction();
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = command;
			dataAdapter.Fill(dataSet);
			// The current row is table 0's first row, which comes from an earlier fill if the
			// table was not cleared first.
			if (dataSet.Tables[0].Rows.Count > 0)
			{			   
				currentRow = dataSet.Tables[0].Rows[0];
				retVal = true;
			}

			param.Clear();
				
			return retVal;				
		}
		
		/// <summary>
		/// DESC applies only to COLUMNSEQ, so TOP 1 picks the lowest TEMPID and, within it, the
		/// highest COLUMNSEQ: with matches (A,1), (A,3) and (B,5) it returns (A,3).
		/// </summary>
		public virtual bool LoadByKey(string PAYCODE, string TABLETYPE)
		{
			bool retVal = false;
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "PAYCODE", PAYCODE);
			param.Add(GetParamSyntax() + "TABLETYPE", TABLETYPE);
			IDbCommand command = CreateParameters(param);
			command.Connection = GetConnection();
			command.CommandType = CommandType.Text;
			command.CommandText = "SELECT TOP 1 * FROM IMPORTTRXDT WHERE " +
					"PAYCODE = " + GetParamSyntax() + "PAYCODE AND " +
					"TABLETYPE = " + GetParamSyntax() + "TABLETYPE ORDER BY TEMPID, COLUMNSEQ DESC";

			command.Transaction = GetTransaction();
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = command;
			dataAdapter.Fill(dataSet);
			if (dataSet.Tables[0].Rows.Count > 0)
			{			   
				currentRow = dataSet.Tables[0].Rows[0];
				retVal = true;
			}

			param.Clear();
				
			return retVal;				
		}
		
		/// <summary>
		/// Same TOP 1 choice and ordering as the two-key overload, with FIELDCODE added to the
		/// filter.
		/// </summary>
		public virtual bool LoadByKey(string FIELDCODE, string PAYCODE, string TABLETYPE)
		{
			bool retVal = false;
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "FIELDCODE", FIELDCODE);
			param.Add(GetParamSyntax() + "PAYCODE", PAYCODE);
			param.Add(GetParamSyntax() + "TABLETYPE", TABLETYPE);
			IDbCommand command = CreateParameters(param);
			command.Connection = GetConnection();
			command.CommandType = CommandType.Text;
			command.CommandText = "SELECT TOP 1 * FROM IMPORTTRXDT WHERE " +
					"FIELDCODE = " + GetParamSyntax() + "FIELDCODE AND " +
					"PAYCODE = " + GetParamSyntax() + "PAYCODE AND " +
					"TABLETYPE = " + GetParamSyntax() + "TABLETYPE ORDER BY TEMPID, COLUMNSEQ DESC";

			command.Transaction = GetTransaction();
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = command;
			dataAdapter.Fill(dataSet);
			if (dataSet.Tables[0].Rows.Count > 0)
			{			   
				currentRow = dataSet.Tables[0].Rows[0];
				retVal = true;
			}

			param.Clear();
				
			return retVal;				
		}
		
		/// <summary>
		/// Save picks an insert, update or delete command only for the row states found in the
		/// table, then passes the whole DataSet to the adapter. Inserts take their values from the
		/// param dictionary; updates and deletes take them from each row's own columns.
		/// </summary>
		public virtual void Save()
		{
			bool isAdded = false;
			bool isModified = false;
			bool isDeleted = false;

			try
			{
				// A deleted row is still in Rows with state Deleted, so this scan sees it; if no
				// table has been loaded or added, indexing table 0 throws and the catch below
				// wraps it.
				if (dataSet.Tables[0].Rows.Count > 0)
				{
					foreach (DataRow dr in dataSet.Tables[0].Rows)
					{
						switch (dr.RowState)
						{
							case DataRowState.Added:
								isAdded = true;
								break;

							case DataRowState.Modified:
								isModified = true;
								break;

							case DataRowState.Deleted:
								isDeleted = true;
								break;

						}
					}
				}

				// A new adapter is taken for each save, so commands left from earlier saves or
				// loads are not reused.
				dataAdapter = GetAdapter();

				if (isAdded)
				{
					dataAdapter.InsertCommand = CreateInsertCommand(param);
					dataAdapter.InsertCommand.Connection = GetConnection();	
					dataAdapter.InsertCommand.Transaction = GetTransaction();			
				}

				if (isModified)
				{
					// Update and delete parameters come from the param keys but are then bound to
					// table columns, so each row supplies its own values as the adapter walks the
					// rows.
					dataAdapter.UpdateCommand = CreateUpdateCommand(ResetDictionaryNulls(param));
					BindToColumns(dataAdapter.UpdateCommand, dataSet.Tables[0], DataRowVersion.Current);
					dataAdapter.UpdateCommand.Connection = GetConnection();
					dataAdapter.UpdateCommand.Transaction = GetTransaction();
				}

				if (isDeleted)
				{
					dataAdapter.DeleteCommand = CreateDeleteCommand(ResetDictionaryNulls(param));
					// The Original version is bound because a deleted row has no Current values to
					// read.
					BindToColumns(dataAdapter.DeleteCommand, dataSet.Tables[0], DataRowVersion.Original);
					dataAdapter.DeleteCommand.Connection = GetConnection();
					dataAdapter.DeleteCommand.Transaction = GetTransaction();
				}	

				// The adapter runs the matching command for each Added, Modified or Deleted row
				// and accepts the changes afterwards.
				dataAdapter.Update(dataSet); 	
				
				// Runs only if Update did not throw, so after a failed save the param values are
				// kept.
				InitializeParam();

			}
			catch (Exception en)
			{
				// The new exception carries only the inner message text; the inner exception is
				// not attached.
				throw new Exception("Error found with details: \n\t" + en.Message);
			}
		}
		
		/// <summary>
		/// An explicitly supplied connection takes precedence; otherwise the base class's
		/// ActiveConnection is used.
		/// </summary>
		public IDbConnection GetConnection()
		{
			if (connection != null)
				return connection;
			else
				return ActiveConnection;
		}
		
		/// <summary>
		/// Returns null when no transaction was passed in, which leaves the commands running
		/// outside a transaction.
		/// </summary>
		public IDbTransaction GetTransaction()
		{
			return transaction;
		}
				
		/// <summary>
		/// Deleting only marks the row. The database row is removed on the next Save, using the
		/// row's original TEMPID and COLUMNSEQ.
		/// </summary>
		public virtual void DeleteCurrentRow()
		{	
			if (currentRow != null)
			{			
				currentRow.Delete();
			}
		}
		
		/// <summary>
		/// Reports Detached when no row is current.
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
		
		public int RowCount
		{
			get
			{
				int retVal = 0;
				if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
				{
					// The default view hides deleted rows, so with three rows loaded and one
					// deleted this returns 2 while Rows.Count is still 3.
					retVal = dataSet.Tables[0].DefaultView.Count;
				}
				return retVal;
			}
		}
		
		/// <summary>
		/// After loading three rows, Rewind makes row 0 current, MoveNext then returns true for row
		/// 1, true for row 2, and false after that.
		/// </summary>
		public void Rewind()
		{
			currentRow = null;
			enumerator = null;
			if (dataSet.Tables[0] != null)
			{
				// With an empty view both the row and the enumerator stay null, so MoveNext
				// returns false and the getters return their defaults.
				if (dataSet.Tables[0].DefaultView.Count > 0)
				{
					enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
					// The enumerator is moved once here, so the first row is already current
					// before any MoveNext call.
					enumerator.MoveNext();
					DataRowView drv = enumerator.Current as DataRowView;
					currentRow = drv.Row;
				}
			}
		}
		
		public bool MoveNext()
		{
			bool retVal = false;
			// When the view is exhausted the current row keeps pointing at the last row reached.
			if (enumerator != null && enumerator.MoveNext())
			{
				DataRowView drv = enumerator.Current as DataRowView;
				currentRow = drv.Row;
				retVal = true;
			}
			return retVal;
		}
		
		/// <summary>
		/// DataSet.Clear removes rows but keeps the table and its columns, so this returns true
		/// once table 0 exists and is empty, and false if no table has been created yet.
		/// </summary>
		public bool ClearDataSet()
		{
			bool retVal = false;
			dataSet.Clear();
			if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0) retVal = true;
			return retVal;
		}
		
		public DataSet GetDataSet
		{
			get
			{
				return dataSet;
			}
		}
		
		
		/// <summary>
		/// Values come from the param dictionary, so an added row is inserted with whatever the
		/// setters last stored there, not read from the row itself.
		/// </summary>
		protected IDbCommand CreateInsertCommand
		(Dictionary<string, object> param)
		{
			IDbCommand command = CreateParameters(param);
			command.CommandType = CommandType.Text;
			command.CommandText = "INSERT INTO IMPORTTRXDT(" +
					"TEMPID, " +
					"COLUMNSEQ, " +
					"COLUMNDESC, " +
					"COLUMNXLSEQ, " +
					"COLUMNDTYPE, " +
					"DESTFIELD, " +
					"FIELDCODE, " +
					"PAYCODE, " +
					"ISCODE, " +
					"CDESCCOL, " +
					"CODECAT, " +
					"DEFAULTVALUE, " +
					"TABLETYPE, " +
					"RATETYPE, " +
					"TIMECARDMAP) VALUES (" +
					GetParamSyntax() + "TEMPID, " +
					GetParamSyntax() + "COLUMNSEQ, " +
					GetParamSyntax() + "COLUMNDESC, " +
					GetParamSyntax() + "COLUMNXLSEQ, " +
					GetParamSyntax() + "COLUMNDTYPE, " +
					GetParamSyntax() + "DESTFIELD, " +
					GetParamSyntax() + "FIELDCODE, " +
					GetParamSyntax() + "PAYCODE, " +
					GetParamSyntax() + "ISCODE, " +
					GetParamSyntax() + "CDESCCOL, " +
					GetParamSyntax() + "CODECAT, " +
					GetParamSyntax() + "DEFAULTVALUE, " +
					GetParamSyntax() + "TABLETYPE, " +
					GetParamSyntax() + "RATETYPE, " +
					GetParamSyntax() + "TIMECARDMAP);";

			return command;
		}

		protected IDbCommand CreateUpdateCommand
		(Dictionary<string, object> param)
		{
			IDbCommand command = CreateParameters(param);
			command.CommandType = CommandType.Text;
			// SET and WHERE share the TEMPID and COLUMNSEQ parameters, so a row is found by the
			// key values bound for it.
			command.CommandText = "UPDATE IMPORTTRXDT SET " +
				"TEMPID=" + GetParamSyntax() + "TEMPID, " +
				"COLUMNSEQ=" + GetParamSyntax() + "COLUMNSEQ, " +
				"COLUMNDESC=" + GetParamSyntax() + "COLUMNDESC, " +
				"COLUMNXLSEQ=" + GetParamSyntax() + "COLUMNXLSEQ, " +
				"COLUMNDTYPE=" + GetParamSyntax() + "COLUMNDTYPE, " +
				"DESTFIELD=" + GetParamSyntax() + "DESTFIELD, " +
				"FIELDCODE=" + GetParamSyntax() + "FIELDCODE, " +
				"PAYCODE=" + GetParamSyntax() + "PAYCODE, " +
				"ISCODE=" + GetParamSyntax() + "ISCODE, " +
				"CDESCCOL=" + GetParamSyntax() + "CDESCCOL, " +
				"CODECAT=" + GetParamSyntax() + "CODECAT, " +
				"DEFAULTVALUE=" + GetParamSyntax() + "DEFAULTVALUE, " +
				"TABLETYPE=" + GetParamSyntax() + "TABLETYPE, " +
				"RATETYPE=" + GetParamSyntax() + "RATETYPE, " +
				"TIMECARDMAP=" + GetParamSyntax() + "TIMECARDMAP WHERE " +
				"TEMPID=" + GetParamSyntax() + "TEMPID AND " +
				"COLUMNSEQ=" + GetParamSyntax() + "COLUMNSEQ;";

			return command;
		}

		protected IDbCommand CreateDeleteCommand
		(Dictionary<string, object> param)
		{
			IDbCommand command = CreateParameters(param);
			command.CommandType = CommandType.Text;
			// The row is matched by its two key columns only.
			command.CommandText = "DELETE FROM IMPORTTRXDT WHERE " +
				"TEMPID=" + GetParamSyntax() + "TEMPID AND " +
				" COLUMNSEQ=" + GetParamSyntax() + "COLUMNSEQ;";

			return command;
		}
	
		public virtual string TEMPID
		{
			get
			{
                try
                {
                    // The cast fails on DBNull and the indexer fails when no row is current; both
                    // cases are caught and give an empty string.
                    return (string)currentRow["TEMPID"];
                }
                catch
                {
                    return "";
                }
			}
			set
			{
				// Throws when no row is current, so call a load or AddNew before assigning.
				currentRow["TEMPID"] = value;
				param[GetParamSyntax() + "TEMPID"] = value;
			}
		}

		public virtual int COLUMNSEQ
		{
			get
			{
                try
                {
                    // A null or missing value gives 0 rather than an exception.
                    return (int)currentRow["COLUMNSEQ"];
                }
                catch
                {
                    return 0;
                }
			}
			set
			{
				// The int value goes to both the row and the parameter used by a later insert.
				currentRow["COLUMNSEQ"] = value;
				param[GetParamSyntax() + "COLUMNSEQ"] = value;
			}
		}

		public virtual string COLUMNDESC
		{
			get
			{
                try
                {
                    return (string)currentRow["COLUMNDESC"];
                }
                catch
                {
                    return "";
                }
			}
			set
			{
				currentRow["COLUMNDESC"] = value;
				param[GetParamSyntax() + "COLUMNDESC"] = value;
			}
		}

		public virtual string COLUMNXLSEQ
		{
			get
			{
                try
                {
                    return (string)currentRow["COLUMNXLSEQ"];
                }
                catch
                {
                    return "";
                }
			}
			set
			{
				currentRow["COLUMNXLSEQ"] = value;
				param[GetParamSyntax() + "COLUMNXLSEQ"] = value;
			}
		}

		public virtual string COLUMNDTYPE
		{
			get
			{
                try
                {
                    return (string)currentRow["COLUMNDTYPE"];
                }
                catch
                {
                    return "";
                }
			}
			set
			{
				currentRow["COLUMNDTYPE"] = value;
				param[GetParamSyntax() + "COLUMNDTYPE"] = value;
			}
		}

		public virtual string DESTFIELD
		{
			get
			{
                try
                {
                    return (string)currentRow["DESTFIELD"];
                }
                catch
                {
                    return "";
                }
			}
			set
			{
				currentRow["DESTFIELD"] = value;
				param[GetParamSyntax() + "DESTFIELD"] = value;
			}
		}

		public virtual string FIELDCODE
		{
			get
			{
                try
                {
                    return (string)currentRow["FIELDCODE"];
                }
                catch
                {
                    return "";
                }
			}
			set
			{
				currentRow["FIELDCODE"] = value;
				param[GetParamSyntax() + "FIELDCODE"] = value;
			}
		}

		public virtual string PAYCODE
		{
			get
			{
                try
                {
                    return (string)currentRow["PAYCODE"];
                }
                catch
                {
                    return "";
                }
			}
			set
			{
				currentRow["PAYCODE"] = value;
				param[GetParamSyntax() + "PAYCODE"] = value;
			}
		}

		public virtual string ISCODE
		{
			get
			{
                try
                {
                    return (string)currentRow["ISCODE"];
                }
                catch
                {
                    return "";
                }
			}
			set
			{
				currentRow["ISCODE"] = value;
				param[GetParamSyntax() + "ISCODE"] = value;
			}
		}

		public virtual string CDESCCOL
		{
			get
			{
                try
                {
                    return (string)currentRow["CDESCCOL"];
                }
                catch
                {
                    return "";
                }
			}
			set
			{
				currentRow["CDESCCOL"] = value;
				param[GetParamSyntax() + "CDESCCOL"] = value;
			}
		}

		public virtual string CODECAT
		{
			get
			{
                try
                {
                    return (string)currentRow["CODECAT"];
                }
                catch
                {
                    return "";
                }
			}
			set
			{
				currentRow["CODECAT"] = value;
				param[GetParamSyntax() + "CODECAT"] = value;
			}
		}

		public virtual string DEFAULTVALUE
		{
			get
			{
                try
                {
                    return (string)currentRow["DEFAULTVALUE"];
                }
                catch
                {
                    return "";
                }
			}
			set
			{
				currentRow["DEFAULTVALUE"] = value;
				param[GetParamSyntax() + "DEFAULTVALUE"] = value;
			}
		}

		public virtual string TABLETYPE
		{
			get
			{
                try
                {
                    return (string)currentRow["TABLETYPE"];
                }
                catch
                {
                    return "";
                }
			}
			set
			{
				currentRow["TABLETYPE"] = value;
				param[GetParamSyntax() + "TABLETYPE"] = value;
			}
		}

		public virtual string RATETYPE
		{
			get
			{
                try
                {
                    return (string)currentRow["RATETYPE"];
                }
                catch
                {
                    return "";
                }
			}
			set
			{
				currentRow["RATETYPE"] = value;
				param[GetParamSyntax() + "RATETYPE"] = value;
			}
		}

		public virtual string TIMECARDMAP
		{
			get
			{
                try
                {
                    return (string)currentRow["TIMECARDMAP"];
                }
                catch
                {
                    return "";
                }
			}
			set
			{
				currentRow["TIMECARDMAP"] = value;
				param[GetParamSyntax() + "TIMECARDMAP"] = value;
			}
		}

	}

}
