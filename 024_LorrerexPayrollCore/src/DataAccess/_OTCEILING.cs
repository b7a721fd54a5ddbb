/*
 * Wraps the OTCEILING table as a set of rows held in one DataSet, with a current-row cursor. A
 * load method or AddNew fills dataSet.Tables[0] and points currentRow at a row. The typed
 * properties then read that row, and their setters write both the row and the shared param
 * dictionary. Rewind and MoveNext step currentRow through the table's default view. Save builds
 * insert, update and delete commands only for the row states it finds, passes the whole DataSet to
 * the adapter, then resets param. The connection and transaction come from the constructor when
 * given, otherwise from the base class.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
	public class _OTCEILING : myDBConnect
	{
		/// <summary>
		/// OLD_CODE and OLD_OT_CEILING_BASIC hold the same strings as CODE and OT_CEILING_BASIC, so
		/// they name the key columns rather than separate columns.
		/// </summary>
		public class ColumnNames
		{
			public const string ID = "ID";
			public const string CODE = "CODE";
			public const string OT_CEILING_BASIC = "OT_CEILING_BASIC";
			public const string OLD_CODE = "CODE";
			public const string OLD_OT_CEILING_BASIC = "OT_CEILING_BASIC";
			public const string OT_CEILING_MAX = "OT_CEILING_MAX";
			public const string OT_CEILING_MIN = "OT_CEILING_MIN";
			public const string FIXRATE = "FIXRATE";
			public const string _FROM = "_FROM";
			public const string _TO = "_TO";
			public const string SALARY = "SALARY";
			public const string OT_FORMULA = "OT_FORMULA";
		}

		/// <summary>
		/// Null unless a constructor that takes a transaction sets it; every command built here is
		/// given this value as it stands.
		/// </summary>
		public IDbTransaction transaction;
		public IDbDataAdapter dataAdapter;
		public IDbConnection connection;

		/// <summary>
		/// The WHERE 1=0 filter matches no row, so filling with it brings only the table's columns,
		/// which AddNew needs to build new rows.
		/// </summary>
		private string SelectSQL = "SELECT * FROM OTCEILING WHERE 1=0";
		/// <summary>
		/// The row that every property reads and writes. It is null until a load finds a row or
		/// AddNew runs, and while it is null any property setter throws.
		/// </summary>
		private DataRow currentRow = null;
		private System.Collections.IEnumerator enumerator = null;
		
		protected DataSet dataSet = new DataSet();
		/// <summary>
		/// Keys are GetParamSyntax() plus a column name. The setters keep these values in step with
		/// currentRow, and Save builds its commands from this dictionary.
		/// </summary>
		public Dictionary<string, object> param = new Dictionary<string, object>();
		
		public _OTCEILING()
		{
			// Adds one key for each data column except ID, and all start as null until
			// InitializeParam or a setter gives them values. The OLD_ keys are added only by their
			// own setters.
			param.Add(GetParamSyntax() + "CODE", null);
			param.Add(GetParamSyntax() + "OT_CEILING_BASIC", null);
			param.Add(GetParamSyntax() + "OT_CEILING_MAX", null);
			param.Add(GetParamSyntax() + "OT_CEILING_MIN", null);
			param.Add(GetParamSyntax() + "FIXRATE", null);
			param.Add(GetParamSyntax() + "_FROM", null);
			param.Add(GetParamSyntax() + "_TO", null);
			param.Add(GetParamSyntax() + "SALARY", null);
			param.Add(GetParamSyntax() + "OT_FORMULA", null);

		}

		public _OTCEILING(IDbTransaction transaction): this()
		{
			this.transaction = transaction;
		}
		
		/// <summary>
		/// Takes the connection first and the transaction second.
		/// </summary>
		public _OTCEILING( IDbConnection connection, IDbTransaction transaction): this()
		{
			this.transaction = transaction;
			this.connection = connection;
		}

		/// <summary>
		/// Runs after each successful Save: text keys go back to empty strings and numeric keys to
		/// 0. Any OLD_ keys keep their values.
		/// </summary>
		public virtual void InitializeParam()
		{
			param[GetParamSyntax() + "CODE"] = "";
			param[GetParamSyntax() + "OT_CEILING_BASIC"] = "";
			param[GetParamSyntax() + "OT_CEILING_MAX"] = 0;
			param[GetParamSyntax() + "OT_CEILING_MIN"] = 0;
			param[GetParamSyntax() + "FIXRATE"] = 0;
			param[GetParamSyntax() + "_FROM"] = 0;
			param[GetParamSyntax() + "_TO"] = 0;
			param[GetParamSyntax() + "SALARY"] = 0;
			param[GetParamSyntax() + "OT_FORMULA"] = "";
		}

		public virtual void AddNew()
		{
			// Only the first call fetches the schema. Later calls add to the table already
			// present, whichever load filled it.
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
			
			// The row is added to the table at once, so it is in Added state and Save will insert
			// it.
			currentRow = dataSet.Tables[0].NewRow();
			dataSet.Tables[0].Rows.Add(currentRow);
		}
		
		/// <summary>
		/// Returns true when the table holds any row. Rows are appended to those already in
		/// dataSet, so the count includes earlier loads. Rewind then moves currentRow to the first
		/// row of the default view.
		/// </summary>
		public virtual bool LoadAll()
		{
			bool returnValue = false;

			dataAdapter = GetAdapter("SELECT * FROM OTCEILING;", GetConnectString);
			dataAdapter.SelectCommand.Transaction = GetTransaction();
			dataAdapter.SelectCommand.Connection = GetConnection();
			dataAdapter.Fill(dataSet);
			
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				returnValue = true;
			}
			
			Rewind();

			return returnValue;
		}
			
		/// <summary>
		/// Looks up rows by the two-part key through parameters rather than pasting the values into
		/// the SQL. Fill appends, so currentRow is the table's first row, which belongs to an
		/// earlier load if the set was not cleared. Unlike LoadAll, this does not Rewind, so the
		/// enumerator is left as it was.
		/// </summary>
		public virtual bool LoadByKey( string CODE, string OT_CEILING_BASIC)
		{
			bool returnValue = false;
			
			Dictionary<string, object> paramTemp = new Dictionary<string, object>();
			paramTemp.Add(GetParamSyntax() + "CODE", CODE);
			paramTemp.Add(GetParamSyntax() + "OT_CEILING_BASIC", OT_CEILING_BASIC);

			IDbCommand cmd = CreateParameters(paramTemp);
			cmd.Connection = GetConnection();
			cmd.Transaction = GetTransaction();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "SELECT * FROM OTCEILING WHERE CODE = " + GetParamSyntax() + "CODE AND OT_CEILING_BASIC = " + GetParamSyntax() + "OT_CEILING_BASIC;";
			
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;
			dataAdapter.Fill(dataSet);
			
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				returnValue = true;
			}
			
			paramTemp.Clear();

			return returnValue;
		}
		
		/// <summary>
		/// Matches on CODE alone, so every row with that code is added. currentRow becomes the
		/// table's first row.
		/// </summary>
		public virtual bool LoadByKey( string CODE)
		{
			bool returnValue = false;
			
			Dictionary<string, object> paramTemp = new Dictionary<string, object>();
			paramTemp.Add(GetParamSyntax() + "CODE", CODE);

			IDbCommand cmd = CreateParameters(paramTemp);
			cmd.Connection = GetConnection();
			cmd.Transaction = GetTransaction();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "SELECT * FROM OTCEILING WHERE CODE = " + GetParamSyntax() + "CODE;";
			
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;
			dataAdapter.Fill(dataSet);
			
			if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				returnValue = true;
			}

			paramTemp.Clear();
			
			return returnValue;
		}
		
		/// <summary>
		/// Finds a row by its ID column. The ID parameter exists only here and never in param,
		/// because no insert or update in this class writes ID.
		/// </summary>
		public virtual bool LoadByKey( int ID)
		{
			bool returnValue = false;
			
			Dictionary<string, object> paramTemp = new Dictionary<string, object>();
			paramTemp.Add(GetParamSyntax() + "ID", ID);

			IDbCommand cmd = CreateParameters(paramTemp);
			cmd.Connection = GetConnection();
			cmd.Transaction = GetTransaction();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "SELECT * FROM OTCEILING WHERE ID = " + GetParamSyntax() + "ID;";
			
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;
			dataAdapter.Fill(dataSet);
			
			if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				returnValue = true;
			}

			paramTemp.Clear();
			
			return returnValue;
		}

		/// <summary>
		/// Resolves a category code in one query. The subquery takes the MAPCODE of the first
		/// CODE-table row in category 'CAT' with that code, and the outer query loads the OTCEILING
		/// rows whose CODE equals it. When there is no mapping the subquery yields NULL, the
		/// equality matches nothing, and the method returns false.
		/// </summary>
		public virtual bool LoadByCategory(string CategoryCode)
		{
			bool returnValue = false;

			Dictionary<string, object> paramTemp = new Dictionary<string, object>();
			paramTemp.Add(GetParamSyntax() + "CODE", CategoryCode);

			IDbCommand cmd = CreateParameters(paramTemp);
			cmd.Connection = GetConnection();
			cmd.Transaction = GetTransaction();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "SELECT * FROM OTCEILING WHERE " +
				" CODE = (SELECT TOP 1 MAPCODE FROM CODE WHERE CATEGORY = 'CAT' AND CODE = " + GetParamSyntax() + "CODE)";

			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;
			dataAdapter.Fill(dataSet);

			if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				returnValue = true;
			}

			paramTemp.Clear();
			return returnValue;
		}

		/// <summary>
		/// Does not read OTCEILING. It loads the category's MAPCODE from the CODE table,
		/// right-trimmed, or 0 when it is NULL, under the column name OT_CEILING_MAX. The value is
		/// meant to be read back through the OT_CEILING_MAX getter.
		/// </summary>
		public virtual bool LoadByCode(string CategoryCode)
		{
			bool returnValue = false;

			Dictionary<string, object> paramTemp = new Dictionary<string, object>();
			paramTemp.Add(GetParamSyntax() + "CODE", CategoryCode);
			IDbCommand cmd = CreateParameters(paramTemp);
			cmd.Connection = GetConnection();
			cmd.Transaction = GetTransaction();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "SELECT ISNULL(RTRIM(MAPCODE),0)OT_CEILING_MAX FROM CODE WHERE CATEGORY = 'CAT' AND CODE = " + GetParamSyntax() + "CODE";

			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;
			dataAdapter.Fill(dataSet);

			if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				returnValue = true;
			}
			paramTemp.Clear();

			return returnValue;
		}

		/// <summary>
		/// Sends all pending changes in Tables[0] through a single adapter Update. Rows in
		/// Unchanged or Detached state raise no flag and need no command.
		/// </summary>
		public virtual void Save()
		{
			bool haveAddRow = false, haveModifiedRow = false, haveDeletedRow = false;
			try
			{	
				if (dataSet.Tables[0].Rows.Count > 0)
				{
					foreach(DataRow dr in dataSet.Tables[0].Rows)
					{
						switch(dr.RowState)
						{
							case DataRowState.Added:
								haveAddRow = true;
								break;
							case DataRowState.Modified:
								haveModifiedRow = true;
								break;
							case DataRowState.Deleted:
								haveDeletedRow = true;
								break;
						}
					}
				}

				// A new adapter is used, so commands from an earlier load or save are not carried
				// over.
				dataAdapter = GetAdapter();
				
				if (haveAddRow)
				{
					// Each command's parameters are bound to the columns of the individual DataRow
					// being saved.
					dataAdapter.InsertCommand = CreateInsertCommand(ResetDictionaryNulls(param));
					BindToColumns(dataAdapter.InsertCommand, dataSet.Tables[0], DataRowVersion.Current);
					dataAdapter.InsertCommand.Connection = GetConnection();
					dataAdapter.InsertCommand.Transaction = GetTransaction();
				}
					
				if (haveModifiedRow)
				{
					// The WHERE clause's OLD_* keys are the code and basic each row was loaded with.
					dataAdapter.UpdateCommand = CreateUpdateCommand(ResetDictionaryNulls(param));
					BindToColumns(dataAdapter.UpdateCommand, dataSet.Tables[0], DataRowVersion.Current);
					dataAdapter.UpdateCommand.Connection = GetConnection();
					dataAdapter.UpdateCommand.Transaction = GetTransaction();
				}
				
				if (haveDeletedRow)
				{
					dataAdapter.DeleteCommand = CreateDeleteCommand(ResetDictionaryNulls(param));
					// Deleted rows have no current version, so the delete reads its key columns
					// from the values the row was loaded with.
					BindToColumns(dataAdapter.DeleteCommand, dataSet.Tables[0], DataRowVersion.Original);
					dataAdapter.DeleteCommand.Connection = GetConnection();
					dataAdapter.DeleteCommand.Transaction = GetTransaction();
				}
	
				// The adapter runs the matching command for each changed row and, on success,
				// accepts the changes so the rows return to Unchanged.
				dataAdapter.Update(dataSet);
				InitializeParam();
				
			}
			catch(Exception ex)
			{
				// Only the message text is kept; the caught exception is not attached as an inner
				// exception.
				throw new Exception("Error found with details: \n\t" + ex.Message);
			}
		}

		/// <summary>
		/// A connection passed to the constructor takes precedence over ActiveConnection from the
		/// base class.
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
			return transaction;
		}
		
		/// <summary>
		/// A row added by AddNew and not yet saved is removed from the table outright. A loaded row
		/// is only marked Deleted, and Save removes it from the database. currentRow still refers
		/// to that row afterwards.
		/// </summary>
		public virtual void DeleteCurrentRow()
		{
			if (currentRow != null)
			{
				currentRow.Delete();
			}
		}
		
		/// <summary>
		/// Returns Detached when there is no current row. Tables[0] must exist, because it is
		/// indexed before the null test.
		/// </summary>
		public DataRowState RowState()
		{
			DataRowState returnValue;
			
			if ((dataSet.Tables[0] != null) && (currentRow != null))
			{
				returnValue = currentRow.RowState;
			}
			else
			{
				returnValue = DataRowState.Detached;
			}

			return returnValue;
		}
		
		/// <summary>
		/// Counts the default view, which leaves out rows marked Deleted. For example, three loaded
		/// rows give 3, and after DeleteCurrentRow the count is 2 even before Save.
		/// </summary>
		public int RowCount
		{
			get
			{
				int returnValue = 0;
				
				if ((dataSet.Tables.Count > 0) && (dataSet.Tables[0] != null ))
				{
					returnValue = dataSet.Tables[0].DefaultView.Count;
				}
				
				return returnValue;
			}
		}
		
		/// <summary>
		/// Moves the cursor to the first row of the default view, or sets it to null when the view
		/// is empty. The enumerator walks the view as it stands now, so rows added later are
		/// reached only after another Rewind. Tables[0] must already exist.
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
					DataRowView drv = (DataRowView) enumerator.Current;
					currentRow = drv.Row;
				}
			}
		}
		
		/// <summary>
		/// Returns false, leaving currentRow unchanged, at the end of the view or when no Rewind
		/// has run. Deleted rows are skipped because they are not in the view.
		/// </summary>
		public bool MoveNext()
		{
			bool returnValue = false;
			
			if (enumerator != null && enumerator.MoveNext())
			{
				DataRowView drv = (DataRowView) enumerator.Current;
				currentRow = drv.Row;
				returnValue = true;
			}
			
			return returnValue;
		}
		
		/// <summary>
		/// Removes every row but keeps the table and its columns, so AddNew will not fetch the
		/// schema again. Returns false when no table was ever loaded. currentRow and the enumerator
		/// are left unchanged.
		/// </summary>
		public bool ClearDataSet()
		{
			bool returnValue = false;

			dataSet.Clear();
			
			if((dataSet.Tables.Count > 0) && (dataSet.Tables[0] != null) && (dataSet.Tables[0].Rows.Count == 0))
				returnValue = true;
			
			return returnValue;
		}

		public DataSet GetDataSet
		{
			get
			{
				return dataSet;
			}
		}

		/// <summary>
		/// ID is not among the inserted columns. The parameters come from param, and Save then
		/// binds them to each added row's current values.
		/// </summary>
		protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
		{
			IDbCommand cmd = CreateParameters(param);
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "INSERT INTO OTCEILING(CODE, OT_CEILING_BASIC, OT_CEILING_MAX, OT_CEILING_MIN, FIXRATE, _FROM, _TO, SALARY, OT_FORMULA) VALUES (" + GetParamSyntax() + "CODE, " + GetParamSyntax() + "OT_CEILING_BASIC, " + GetParamSyntax() + "OT_CEILING_MAX, " + GetParamSyntax() + "OT_CEILING_MIN, " + GetParamSyntax() + "FIXRATE, " + GetParamSyntax() + "_FROM, " + GetParamSyntax() + "_TO, " + GetParamSyntax() + "SALARY, " + GetParamSyntax() + "OT_FORMULA);";
			return cmd;
		}

		/// <summary>
		/// Copying param first keeps the removals out of the shared dictionary, so the OLD_ values
		/// set there remain. For example, a row loaded with CODE 'A' and then set to 'B' is written
		/// as SET CODE='B' … WHERE CODE='A'.
		/// </summary>
		protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
		{
			// The OLD_ values set through the properties give way to the row's original key.
			param = new Dictionary<string, object>(param);
			param.Remove(GetParamSyntax() + "OLD_CODE");
			param.Remove(GetParamSyntax() + "OLD_OT_CEILING_BASIC");
			IDbCommand cmd = CreateParameters(param);
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "UPDATE OTCEILING SET CODE=" + GetParamSyntax() + "CODE, OT_CEILING_BASIC=" + GetParamSyntax() + "OT_CEILING_BASIC, OT_CEILING_MAX=" + GetParamSyntax() + "OT_CEILING_MAX, OT_CEILING_MIN=" + GetParamSyntax() + "OT_CEILING_MIN, FIXRATE=" + GetParamSyntax() + "FIXRATE, _FROM=" + GetParamSyntax() + "_FROM, _TO=" + GetParamSyntax() + "_TO, SALARY=" + GetParamSyntax() + "SALARY, OT_FORMULA=" + GetParamSyntax() + "OT_FORMULA WHERE CODE = " + GetParamSyntax() + "OLD_CODE AND OT_CEILING_BASIC = " + GetParamSyntax() + "OLD_OT_CEILING_BASIC;";
			AddOriginalParameter(cmd, "OLD_CODE", "CODE");
			AddOriginalParameter(cmd, "OLD_OT_CEILING_BASIC", "OT_CEILING_BASIC");
			return cmd;
		}

		/// <summary>
		/// Save binds these key parameters to each deleted row's original version.
		/// </summary>
		protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
		{
			IDbCommand cmd = CreateParameters(param);
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "DELETE FROM OTCEILING WHERE CODE =" + GetParamSyntax() + "CODE AND OT_CEILING_BASIC = " + GetParamSyntax() + "OT_CEILING_BASIC;";
			return cmd;
		}

		/// <summary>
		/// Returns 0 when there is no current row, when the value is DBNull, or when the column is
		/// not an int.
		/// </summary>
		public virtual int ID
		{
			get
			{
				try
				{
					return (int) currentRow["ID"];
				}
				catch
				{
					return 0;
				}
			}
		}
		
		/// <summary>
		/// The setter writes the row and param together and throws when no row is current. The
		/// getter returns an empty string when there is no row or the value is DBNull.
		/// </summary>
		public virtual string CODE
		{
			set
			{
				currentRow["CODE"] = value;
				param[GetParamSyntax() + "CODE"] = value;
			}
			
			get
			{
				try
				{
					return (string) currentRow["CODE"];
				}
				catch
				{
					return "";
				} 
			}
		}
		
		public virtual string OT_CEILING_BASIC
		{
			set
			{
				currentRow["OT_CEILING_BASIC"] = value;
				param[GetParamSyntax() + "OT_CEILING_BASIC"] = value;
			}
			
			get
			{
				try
				{
					return (string) currentRow["OT_CEILING_BASIC"];
				}
				catch
				{
					return "";
				} 
			}
		}
		
		/// <summary>
		/// The getter reads the current CODE column. Only the setter touches the OLD_ key in param;
		/// the update's WHERE clause takes the CODE the row was loaded with instead.
		/// </summary>
		public virtual string OLD_CODE
		{
			set
			{
				param[GetParamSyntax() + "OLD_CODE"] = value;
			}
			
			get
			{
				try
				{
					return (string) currentRow["CODE"];
				}
				catch
				{
					return "";
				} 
			}
		}
		
		/// <summary>
		/// The getter reads the current OT_CEILING_BASIC column. The setter writes only the OLD_
		/// key in param, which CreateUpdateCommand drops from its copy.
		/// </summary>
		public virtual string OLD_OT_CEILING_BASIC
		{
			set
			{
				param[GetParamSyntax() + "OLD_OT_CEILING_BASIC"] = value;
			}
			
			get
			{
				try
				{
					return (string) currentRow["OT_CEILING_BASIC"];
				}
				catch
				{
					return "";
				} 
			}
		}
		
		public virtual double OT_CEILING_MAX
		{
			set
			{
				currentRow["OT_CEILING_MAX"] = value;
				param[GetParamSyntax() + "OT_CEILING_MAX"] = value;
			}
			
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["OT_CEILING_MAX"]);
				}
				catch
				{
					return 0;
				} 
			}
		}
		
		/// <summary>
		/// The direct cast succeeds only when the column holds a double; DBNull or any other type
		/// returns 0. The getters for FIXRATE, _FROM, _TO and SALARY behave the same way.
		/// </summary>
		public virtual double OT_CEILING_MIN
		{
			set
			{
				currentRow["OT_CEILING_MIN"] = value;
				param[GetParamSyntax() + "OT_CEILING_MIN"] = value;
			}
			
			get
			{
				try
				{
					return (double) currentRow["OT_CEILING_MIN"];
				}
				catch
				{
					return 0;
				} 
			}
		}
		
		public virtual double FIXRATE
		{
			set
			{
				currentRow["FIXRATE"] = value;
				param[GetParamSyntax() + "FIXRATE"] = value;
			}
			
			get
			{
				try
				{
					return (double) currentRow["FIXRATE"];
				}
				catch
				{
					return 0;
				} 
			}
		}
		
		public virtual double _FROM
		{
			set
			{
				currentRow["_FROM"] = value;
				param[GetParamSyntax() + "_FROM"] = value;
			}
			
			get
			{
				try
				{
					return (double) currentRow["_FROM"];
				}
				catch
				{
					return 0;
				} 
			}
		}
		
		public virtual double _TO
		{
			set
			{
				currentRow["_TO"] = value;
				param[GetParamSyntax() + "_TO"] = value;
			}
			
			get
			{
				try
				{
					return (double) currentRow["_TO"];
				}
				catch
				{
					return 0;
				} 
			}
		}
		
		public virtual double SALARY
		{
			set
			{
				currentRow["SALARY"] = value;
				param[GetParamSyntax() + "SALARY"] = value;
			}
			
			get
			{
				try
				{
					return (double) currentRow["SALARY"];
				}
				catch
				{
					return 0;
				} 
			}
		}
		/// <summary>
		/// Convert.ToString turns DBNull into an empty string, so the catch is reached only when
		/// there is no current row.
		/// </summary>
		public virtual string OT_FORMULA
		{
			set
			{
				currentRow["OT_FORMULA"] = value;
				param[GetParamSyntax() + "OT_FORMULA"] = value;
			}

			get
			{
				try
				{
					return Convert.ToString(currentRow["OT_FORMULA"]);
				}
				catch
				{
					return "";
				}
			}
		}
	}
	
}
