/*
 * Loads, edits and saves rows of the CODE table whose CATEGORY is 'CAT', with the same cursor
 * model as _BRANCH: one DataSet table, a current row, and Rewind and MoveNext over its default
 * view. AddNew and the load methods fill dataSet. The Code, DESC and IS_XMONTH setters write both
 * to the current row and to the shared param dictionary. Save builds insert, update and delete
 * commands for the row states that are pending, and LoadByActiveKey adds an ISACTIVE filter to the
 * code lookup. The fields are public, so callers can also set the transaction, connection and
 * adapter directly.
 */
using Lorrerex.PayrollCore.Connection;
using System;
using System.Data;
using System.Collections.Generic;

namespace Lorrerex.PayrollCore.DataAccess
{
	public class _CATEGORY : myDBConnect
	{
		/// <summary>
		/// Public, so it can be assigned after construction; GetTransaction returns whatever is
		/// held here at the moment each command is built.
		/// </summary>
		public IDbTransaction    transaction;
		/// <summary>
		/// Overwritten by AddNew, the key-based load methods and Save.
		/// </summary>
		public IDbDataAdapter dataAdapter;
		public IDbConnection   connection;

		/// <summary>
		/// The 1=0 condition never matches, so the fill produces the table's columns with no rows.
		/// </summary>
		private string SelectSQL="SELECT * FROM CODE WHERE CATEGORY='CAT' AND 1=0";

		/// <summary>
		/// The target of the getters, setters and DeleteCurrentRow; it stays null until a load,
		/// AddNew or Rewind sets it.
		/// </summary>
		private DataRow currentRow=null;
		private System.Collections.IEnumerator enumerator=null;
		protected DataSet dataSet=new DataSet();

		/// <summary>
		/// Each key is GetParamSyntax() plus a column name, so it lines up with a placeholder in
		/// the SQL text.
		/// </summary>
		public Dictionary<string, object> param = new Dictionary<string, object>();

		#region Constructor
		public _CATEGORY()
		{
			// The keys here spell CODE in upper case, and the SQL placeholders below use the same
			// spelling.
			param.Add(GetParamSyntax() + "ID", null);
			param.Add(GetParamSyntax() + "CODE", null);
			param.Add(GetParamSyntax() + "CATEGORY", null);
			param.Add(GetParamSyntax() + "DESC", null);
			param.Add(GetParamSyntax() + "ISACTIVE", null);
			param.Add(GetParamSyntax() + "IS_XMONTH", null);
		}

		public _CATEGORY(IDbTransaction transaction)
			: this()
		{
			this.transaction = transaction;
		}

		/// <summary>
		/// The connection comes first here, the reverse of the two-argument constructor of _BRANCH.
		/// </summary>
		public _CATEGORY(IDbConnection connection, IDbTransaction transaction)
			: this()
		{
			this.transaction = transaction;
			this.connection = connection;
		}

		#endregion

		#region column_names

		/// <summary>
		/// CODE is upper case here while _BRANCH uses Code; these names are used with the indexer
		/// of currentRow.
		/// </summary>
		public class ColumnNames
		{
			public const string ID = "ID";
			public const string CODE = "CODE";
			public const string DESC = "DESC";
			public const string IS_XMONTH = "IS_XMONTH";
		}

		#endregion

		#region INITIALIZE PARAMETER METHOD

		/// <summary>
		/// Save runs this after Update succeeds: the numbers, including ISACTIVE and IS_XMONTH, go
		/// back to 0 and the strings to empty.
		/// </summary>
		public virtual void InitializeParam()
		{
			param[GetParamSyntax() + "ID"] = 0;
			param[GetParamSyntax() + "CODE"] = "";
			param[GetParamSyntax() + "CATEGORY"] = "";
			param[GetParamSyntax() + "DESC"] = "";
			param[GetParamSyntax() + "ISACTIVE"] = 0;
			param[GetParamSyntax() + "IS_XMONTH"] = 0;
		}
		#endregion

		#region Load Methods

		/// <summary>
		/// The table schema is fetched only on the first call. Each later call appends another
		/// Added row, and Save inserts each of them from its own row values.
		/// </summary>
		public virtual void AddNew()
		{
			if(dataSet.Tables.Count == 0)
			{
				IDbCommand command = GetCommand();
				command.Connection = GetConnection();
				command.CommandType=CommandType.Text;
				command.Transaction = GetTransaction();
				command.CommandText = SelectSQL;
				dataAdapter = GetAdapter();
				dataAdapter.SelectCommand = command;
				dataAdapter.Fill(dataSet);
			}
			// The new row is in the Added state, so Save will build an insert command that reads
			// from it.
			currentRow = dataSet.Tables[0].NewRow();
			dataSet.Tables[0].Rows.Add(currentRow);
		}


		public virtual bool LoadAll()
		{
			bool retVal = false;

			// Fills into the existing dataSet, so earlier rows stay and the new ones are appended.
			string sql = "SELECT * FROM CODE WHERE CATEGORY='CAT';";
			IDbDataAdapter adapter = GetAdapter(sql, this.GetConnectString);
			// The connection and transaction set here replace whatever the adapter took from the
			// connect string.
			adapter.SelectCommand.Transaction = GetTransaction();
			adapter.SelectCommand.Connection = this.GetConnection();
			adapter.Fill(dataSet);
			// Counts every row held, not only those this call read.
			if(dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				retVal = true;
			}
			// Rewind moves currentRow to the first row of the default view and resets the
			// enumerator that MoveNext uses.
			this.Rewind();
			return retVal;
		}

		public virtual bool LoadByKey(string Code)
		{
			bool retVal = false;
            Dictionary<string, object> param1 = new Dictionary<string, object>();
			param1.Add(GetParamSyntax() + "CODE", Code);
			IDbCommand command = CreateParameters(param1);
			command.Connection = GetConnection();
			command.Transaction = GetTransaction();
			command.CommandType=CommandType.Text;
			command.CommandText = "SELECT * FROM CODE WHERE CODE = " + GetParamSyntax() + "CODE AND CATEGORY = 'CAT';";
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = command;
			// Fill returns how many rows it added to the table.
			int added = dataAdapter.Fill(dataSet);

			if(added > 0)
			{
				// Added rows sit at the end of the table: with 4 rows held before and 1 added,
				// Count - added = 5 - 1 = 4, which is the new row.
				currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - added];
				retVal = true;
			}
			param1.Clear();
			return retVal;
		}
		/// <summary>
		/// Like LoadByKey(string), but a row matches only when ISACTIVE=1, so an inactive code
		/// returns false.
		/// </summary>
		public virtual bool LoadByActiveKey(string Code)
		{
			bool retVal = false;
            Dictionary<string, object> param1 = new Dictionary<string, object>();
			param1.Add(GetParamSyntax() + "CODE", Code);
			IDbCommand command = CreateParameters(param1);
			command.Connection = GetConnection();
			command.Transaction = GetTransaction();
			command.CommandType=CommandType.Text;
			// ISACTIVE is compared with the literal 1 in the SQL, so only the code is passed as a
			// parameter.
			command.CommandText = "SELECT * FROM CODE WHERE CODE = " + GetParamSyntax() + "CODE AND CATEGORY = 'CAT' AND ISACTIVE=1; ";
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = command;
			int added = dataAdapter.Fill(dataSet);

			if(added > 0)
			{
				// An inactive or missing code adds no row, so currentRow keeps its previous value.
				currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - added];
				retVal = true;
			}
			param1.Clear();
			return retVal;
		}

		public virtual bool LoadByKey(Int32 ID)
		{
			bool retVal = false;
            Dictionary<string, object> param1 = new Dictionary<string, object>();
			param1.Add(GetParamSyntax() + "ID", ID);
			IDbCommand command = CreateParameters(param1);
			command.Connection = GetConnection();
			command.Transaction = GetTransaction();
			command.CommandType=CommandType.Text;
			// Matches by ID only, with no CATEGORY condition.
			command.CommandText = "SELECT * FROM CODE WHERE ID = " + GetParamSyntax() + "ID;";
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = command;
			int added = dataAdapter.Fill(dataSet);

			if(added > 0)
			{
				currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - added];
				retVal = true;
			}
			param1.Clear();
			return retVal;
		}


		#endregion
		#region INSERT, UPDATE  and DELETE METHODS

		/// <summary>
		/// The flags only decide which adapter commands exist. Insert and delete take their values
		/// from the row being saved; update takes them from the shared param dictionary.
		/// </summary>
		public virtual void Save()
		{
			bool isInsert = false;
			bool isUpdate = false;
			bool isDelete = false;

			try
			{
				// With no table loaded, Tables[0] throws and the catch below rewraps the error.
				if(dataSet.Tables[0].Rows.Count > 0)
				{
					// Deleted rows remain in Rows until Update, so they still set isDelete.
					foreach(DataRow row in dataSet.Tables[0].Rows)
					{
						switch(row.RowState)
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

				// A new adapter is created on each call, so only the commands for row states
				// actually present are set; Update would stop on a state that has no command.
				dataAdapter = GetAdapter();
				if(isInsert)
				{
					dataAdapter.InsertCommand = CreateInsertCommand(param);
					dataAdapter.InsertCommand.Connection = this.GetConnection();
					dataAdapter.InsertCommand.Transaction = GetTransaction();
				}
				if(isUpdate)
				{
					dataAdapter.UpdateCommand = CreateUpdateCommand(param);
					dataAdapter.UpdateCommand.Connection = this.GetConnection();
					dataAdapter.UpdateCommand.Transaction = GetTransaction();
				}
				if(isDelete)
				{
					dataAdapter.DeleteCommand = CreateDeleteCommand(param);
					dataAdapter.DeleteCommand.Connection = this.GetConnection();
					dataAdapter.DeleteCommand.Transaction = GetTransaction();
				}
				// Update runs each changed row's command and accepts the change on success,
				// removing Deleted rows and making the others Unchanged.
				dataAdapter.Update(dataSet);
				this.InitializeParam();
			}
			catch(Exception err)
			{
				// Only the message text survives; the original exception is not passed on as the
				// inner exception.
				throw new Exception("Error found with details: \n\t" + err.Message);
			}
		}
		#endregion
		#region InsertCommand, UpdateCommand and DeleteCommand METHOD

		/// <summary>
		/// An explicitly set connection wins; otherwise the inherited ActiveConnection is used.
		/// </summary>
		public IDbConnection GetConnection()
		{
			if(connection!= null)
				return connection;
			else
				return ActiveConnection;
		}

		public IDbTransaction GetTransaction()
		{
			return transaction;
		}

		#endregion
		#region DeleteCurrentRow, GetColumnState and MoveRow() METHOD

		public virtual void DeleteCurrentRow()
		{
			if(currentRow != null)
			{
				// An Added row that was never saved is dropped from the table outright; a loaded
				// row becomes Deleted and gets a DELETE at Save.
				currentRow.Delete();
			}
		}

		public DataRowState RowState()
		{
			// Detached is also returned when there is no table or no current row.
			if(dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && currentRow != null)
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
				int recordCount = 0;
				if(dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
				{
					// The default view hides Deleted rows, so this counts only the rows still
					// live.
					recordCount = dataSet.Tables[0].DefaultView.Count;
				}
				return recordCount;
			}
		}

		public void Rewind()
		{
			currentRow = null;
			enumerator = null;
			// A table must exist, because Tables[0] throws on an empty DataSet.
			if(dataSet.Tables[0] != null)
			{
				if(dataSet.Tables[0].DefaultView.Count > 0)
				{
					// One MoveNext here puts currentRow on the first row, so the public MoveNext
					// starts from the second.
					enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
					enumerator.MoveNext();

					DataRowView rowView = enumerator.Current as DataRowView;
					currentRow = rowView.Row;
				}
			}
		}

		public bool MoveNext()
		{
			bool retVal = false;
			// False when the view is exhausted or when Rewind found no rows; currentRow then stays
			// where it was.
			if(enumerator != null && enumerator.MoveNext())
			{
				DataRowView rowView = enumerator.Current as DataRowView;
				currentRow = rowView.Row;
				retVal = true;
			}
			return retVal;
		}

		public bool ClearDataSet()
		{
			bool retVal=false;
			// The rows are removed but the columns stay, so AddNew will not query the schema
			// again.
			dataSet.Clear();
			// False if no table has been loaded yet.
			if(dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
				retVal=true;
			return retVal;
		}

		#endregion
		#region COUTING_DATA_SET
		#region GET AND SET METHODS
		public DataSet GetDataSet
		{
			get
			{
				return dataSet;
			}
			set
			{
			}
		}
		#endregion
		#region INSERT METHODS
		protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
		{
			IDbCommand insertCommand = CreateParameters(param);
			insertCommand.CommandType = CommandType.Text;
          
			// CATEGORY is the literal 'CAT', and ID is not in the column list.
			insertCommand.CommandText = "INSERT INTO CODE (CODE, CATEGORY, [DESC]) VALUES (" + GetParamSyntax() + "CODE, 'CAT', " + GetParamSyntax() + "DESC);";
			// Binding to the Current version ties the CODE and DESC placeholders to each Added
			// row's own values.
			BindToColumns(insertCommand, dataSet.Tables[0], DataRowVersion.Current);
			return insertCommand;
		}

		#endregion
		#region UPDATE METHODS
		protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
		{
			// The SET and WHERE clauses use the same CODE placeholder, so the row is matched by
			// the code value being written.
			IDbCommand updateCommand = CreateParameters(param);
			updateCommand.CommandType = CommandType.Text;
            updateCommand.CommandText = "UPDATE CODE " +
                "SET " +
                "CODE =" + GetParamSyntax() + "CODE, CATEGORY='CAT', [DESC]=" + GetParamSyntax() + "DESC " +
                "WHERE CODE=" + GetParamSyntax() + "CODE AND CATEGORY='CAT';";
			return updateCommand;
		}
		#endregion
		#region DELETE METHODS
		protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
		{
			IDbCommand deleteCommand = CreateParameters(ResetDictionaryNulls(param));
			deleteCommand.CommandType = CommandType.Text;
			// Deletes by code within 'CAT' using the original code of the row marked deleted.
			deleteCommand.CommandText = "DELETE FROM CODE " +
                "WHERE CODE=" + GetParamSyntax() + "CODE AND CATEGORY='CAT'; ";
			// The Original version is needed because the current values of a Deleted row cannot be
			// read.
			BindToColumns(deleteCommand, dataSet.Tables[0], DataRowVersion.Original);
			return deleteCommand;
		}
		#endregion
		#region ID
        public virtual int ID
        {
            get
            {
                try
                {
                    // DBNull, or no current row, throws in the cast, and the catch returns 0.
                    return ((Int32)(currentRow[ColumnNames.ID]));
                }
                catch
                {
                    return 0;
                }
            }
        }
        #endregion
        #region CODE
        public virtual string Code
        {
            get
            {
                try
                {
                    return ((String)(currentRow[ColumnNames.CODE]));
                }
                catch
                {
                    return "";
                }
            }
            set
            {
				// A current row from AddNew or a load is required; the row value feeds insert and
				// delete, and the param value feeds update.
				currentRow[ColumnNames.CODE] = value;
                param[GetParamSyntax() + "CODE"] = value;
            }
        }
        #endregion
        #region DESC
        public virtual string DESC
        {
            get
            {
                try
                {
                    return ((String)(currentRow[ColumnNames.DESC]));
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                // Writing a new value to an Unchanged row makes it Modified, so Save builds an
                // update command.
                currentRow[ColumnNames.DESC] = value;
				param[GetParamSyntax() + "DESC"] = value;
            }
        }
        #endregion
        #region IS_XMONTH
        public virtual Boolean IS_XMONTH
        {
            get
            {
                try
                {
                    // A DBNull or non-Boolean stored value throws in the unboxing cast and reads
                    // as false.
                    return ((Boolean)(currentRow[ColumnNames.IS_XMONTH]));
                }
                catch
                {
                    return false;
                }
            }
            set
            {
                // Writing a new value marks an Unchanged row Modified, so Save builds the update
                // command even when only this column changed.
                currentRow[ColumnNames.IS_XMONTH] = value;
				param[GetParamSyntax() + "IS_XMONTH"] = value;
            }
        }
        #endregion

		#endregion
	}
}
