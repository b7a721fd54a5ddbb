/*
 * Loads, edits and saves rows of the CODE table whose CATEGORY is 'BRH', keeping them in one
 * DataSet table with a cursor on a current row. The load methods and AddNew fill dataSet and set
 * currentRow. The Code and DESC setters write to that row and to the shared param dictionary. Save
 * then turns the pending row changes into insert, update and delete commands. Rewind and MoveNext
 * walk the rows of the table's default view, and every command runs on the connection from
 * GetConnection and the transaction given to the constructor, so one instance can share a caller's
 * transaction.
 */
using Lorrerex.PayrollCore.Connection;
using System;
using System.Data;
using System.Collections.Generic;

namespace Lorrerex.PayrollCore.DataAccess
{
	public class _BRANCH : myDBConnect
	{
		/// <summary>
		/// Set only by the constructors that take it, and returned by GetTransaction; with the
		/// parameterless constructor, commands get a null transaction.
		/// </summary>
		private IDbTransaction    transaction;
		/// <summary>
		/// Replaced each time AddNew, LoadByKey or Save runs, so only the most recent adapter is
		/// kept.
		/// </summary>
		private IDbDataAdapter dataAdapter;
		private IDbConnection   connection;

		/// <summary>
		/// The 1=0 condition never matches, so filling with this query creates the table's columns
		/// without reading any rows; AddNew relies on it for the schema.
		/// </summary>
		private string SelectSQL="SELECT * FROM CODE WHERE CATEGORY='BRH' AND 1=0";

		/// <summary>
		/// The row that the property getters and setters and DeleteCurrentRow act on; it stays null
		/// until a load, AddNew or Rewind sets it.
		/// </summary>
		private DataRow currentRow=null;
		private System.Collections.IEnumerator enumerator=null;
		protected DataSet dataSet=new DataSet();

		/// <summary>
		/// Each key is GetParamSyntax() plus a column name, so it lines up with a placeholder in
		/// the SQL text; the dictionary is passed to CreateParameters when commands are built.
		/// </summary>
		public Dictionary<string, object> param = new Dictionary<string, object>();

		#region Constructor

		public _BRANCH()
		{
			// Keys start with null values until InitializeParam or a setter fills them.
			param.Add(GetParamSyntax() + "ID", null);
			param.Add(GetParamSyntax() + "Code", null);
			param.Add(GetParamSyntax() + "CATEGORY", null);
			param.Add(GetParamSyntax() + "DESC", null);
		}

		public _BRANCH(IDbTransaction transaction)
			: this()
		{
			this.transaction = transaction;
		}

		/// <summary>
		/// The transaction comes first here, the reverse of the two-argument constructor of
		/// _CATEGORY.
		/// </summary>
		public _BRANCH(IDbTransaction transaction, IDbConnection connection)
			: this()
		{
			this.transaction = transaction;
			this.connection = connection;
		}

		#endregion

		#region column_names

		public class ColumnNames
		{
			public const string ID = "ID";
			public const string Code = "Code";
			public const string DESC = "DESC";
		}

		#endregion
	
		#region INITIALIZE PARAMETER METHOD

		/// <summary>
		/// Save calls this after a successful update, so later inserts do not reuse the previous
		/// values: ID becomes 0 and the strings become empty.
		/// </summary>
		public virtual void InitializeParam()
		{
			param[GetParamSyntax() + "ID"] = 0;
			param[GetParamSyntax() + "Code"] = "";
			param[GetParamSyntax() + "CATEGORY"] = "";
			param[GetParamSyntax() + "DESC"] = "";
		}
		#endregion
		
        #region Load Methods

		public virtual void AddNew()
		{
			// The schema is fetched only when no table exists yet; later calls append another row
			// to the same table.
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
			// NewRow followed by Rows.Add leaves the row in the Added state, so Save will build an
			// insert command for it.
			currentRow = dataSet.Tables[0].NewRow();
			dataSet.Tables[0].Rows.Add(currentRow);
		}


		public virtual bool LoadAll()
		{
			bool retVal = false;

			// Rows are filled into the existing dataSet, so calling this after other loads adds to
			// the rows already held rather than replacing them.
			string sql = "SELECT * FROM CODE WHERE CATEGORY='BRH';";
			IDbDataAdapter adapter = GetAdapter(sql, this.GetConnectString);
			// GetAdapter is given the connect string, but the command's connection and transaction
			// are then set explicitly, so the query runs on the same ones as the other commands.
			adapter.SelectCommand.Transaction = GetTransaction();
			adapter.SelectCommand.Connection = this.GetConnection();
			adapter.Fill(dataSet);
			// The check uses the table's total row count, so rows from earlier loads also make
			// this true.
			if(dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				retVal = true;
			}
			// Rewind puts currentRow on the first row of the default view and sets up MoveNext, so
			// the assignment above is overwritten.
			this.Rewind();
			return retVal;
		}

		public virtual bool LoadByKey(string CODE)
		{
			bool retVal = false;
			Dictionary<string, object> param1 = new  Dictionary<string, object>();
			param1.Add(GetParamSyntax() + "Code", CODE);
			// The code value goes in as a command parameter rather than being pasted into the SQL
			// text.
			IDbCommand command = CreateParameters(param1);
			command.Connection = GetConnection();
			command.Transaction = GetTransaction();
			command.CommandType=CommandType.Text;
			command.CommandText = "SELECT * FROM CODE WHERE Code = " + GetParamSyntax() + "Code AND CATEGORY = 'BRH';";
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = command;
			int added = dataAdapter.Fill(dataSet);

			if(added > 0)
			{
				// Rows that Fill appends sit at the end of the table: with 3 rows held and 2
				// added, Count - added = 5 - 2 = 3, which is the first new row.
				currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - added];
				retVal = true;
			}
			param1.Clear();
			return retVal;
		}

		public virtual bool LoadByKey(Int32 ID)
		{
			bool retVal = false;
			Dictionary<string, object> param1 = new  Dictionary<string, object>();
			param1.Add(GetParamSyntax() + "ID", ID);
			IDbCommand command = CreateParameters(param1);
			command.Connection = GetConnection();
			command.Transaction = GetTransaction();
			command.CommandType=CommandType.Text;
			// This overload filters on ID alone, without the CATEGORY condition that the string
			// overload has.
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
		/// One adapter command is built for each row state found. The insert command reads the single
		/// shared param dictionary, so each added row in a batch gets the values last written through
		/// the Code and DESC setters; update and delete read each row's own values.
		/// </summary>
		public virtual void Save()
		{
			bool isInsert = false;
			bool isUpdate = false;
			bool isDelete = false;

			try
			{
				// If nothing has been loaded, Tables[0] throws here and the catch below rewraps
				// the error.
				if(dataSet.Tables[0].Rows.Count > 0)
				{
					// Rows marked deleted stay in Rows with the state Deleted until Update, so
					// they still set a flag; Unchanged rows set none.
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

				// A fresh adapter has only the commands set below, and Update fails on a row state
				// that has no command, so the flags decide which commands get built.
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
				// Update runs the matching command for each changed row and accepts the change on
				// success: deleted rows leave the table and the others become Unchanged.
				dataAdapter.Update(dataSet);
				this.InitializeParam();
			}
			catch(Exception err)
			{
				// Callers receive a plain Exception whose text embeds the original message; the
				// original exception is not attached as the inner exception.
				throw new Exception("Error found with details: \n\t" + err.Message);
			}
		}
		#endregion
		#region InsertCommand, UpdateCommand and DeleteCommand METHOD

		/// <summary>
		/// An explicitly passed connection takes priority; otherwise the inherited ActiveConnection
		/// is used.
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
				// Delete marks a loaded row Deleted so that Save issues a DELETE, but it removes
				// an Added row that was never saved outright, leaving it Detached.
				currentRow.Delete();
			}
		}

		public DataRowState RowState()
		{
			// Detached also serves as the answer when there is no table or no current row.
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
					// By default DefaultView hides rows marked Deleted, so the count drops as soon
					// as DeleteCurrentRow runs, before Save.
					recordCount = dataSet.Tables[0].DefaultView.Count;
				}
				return recordCount;
			}
		}

		public void Rewind()
		{
			currentRow = null;
			enumerator = null;
			// Tables[0] throws when the DataSet has no table, so Rewind needs a prior load or
			// AddNew.
			if(dataSet.Tables[0] != null)
			{
				if(dataSet.Tables[0].DefaultView.Count > 0)
				{
					// The enumerator is advanced once here so that currentRow is the first row;
					// MoveNext then continues from the second.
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
			// Returns false once the view is exhausted, leaving currentRow on the last row; it is
			// also false when Rewind found no rows.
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
			// Clear removes the rows of every table but keeps the columns, so AddNew can reuse the
			// schema without another query.
			dataSet.Clear();
			// True only when a table exists and is now empty; with no table loaded yet it returns
			// false.
			if(dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
				retVal=true;
			return retVal;
		}

		#endregion
		#region GET AND SET METHODS
        #region COUTING_DATA_SET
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
			// CATEGORY is written as the literal 'BRH', and ID is not in the column list.
			insertCommand.CommandText = "INSERT INTO CODE (Code, CATEGORY, [DESC]) VALUES (" + GetParamSyntax() + "Code, 'BRH', " + GetParamSyntax() + "DESC);";
			return insertCommand;
		}
        #endregion
        #region UPDATE METHODS
		protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
		{
			// ResetDictionaryNulls is applied to param before the parameters are made, which the
			// insert command does not do.
			IDbCommand updateCommand = CreateParameters(ResetDictionaryNulls(param));
			updateCommand.CommandType = CommandType.Text;
            updateCommand.CommandText = "UPDATE CODE " +
                "SET " +
                "Code=" + GetParamSyntax() + "Code, CATEGORY='BRH', [DESC]=" + GetParamSyntax() + "DESC " +
                "WHERE ID=" + GetParamSyntax() + "ID AND CATEGORY='BRH';";
			// The Current version supplies each modified row's edited Code and DESC; the WHERE
			// clause matches by ID and category.
			BindToColumns(updateCommand, dataSet.Tables[0], DataRowVersion.Current);
			return updateCommand;
		}
        #endregion
		#region DELETE METHODS
		protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
		{
			IDbCommand deleteCommand = CreateParameters(ResetDictionaryNulls(param));
			deleteCommand.CommandType = CommandType.Text;
            deleteCommand.CommandText = "DELETE FROM CODE " +
                "WHERE Code=" + GetParamSyntax() + "Code AND CATEGORY='BRH';";
			// The Original version is used because the current values of a Deleted row cannot be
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
                    // The cast throws for DBNull or when there is no current row, and the catch
                    // turns that into 0.
                    return ((Int32)(currentRow[ColumnNames.ID]));
                }
                catch
                {
                    return 0;
                }
            }
        }
        #endregion
        #region Code
        public virtual string Code
        {
            get
            {
                try
                {
                    return ((String)(currentRow[ColumnNames.Code]));
                }
                catch
                {
                    return "";
                }
            }
            // Writes both to the DataRow, which tracks row state and supplies the update and delete
            // values, and to param, which supplies the insert values at Save.
            set
            {
				// A current row from AddNew or a load is required; when currentRow is null this
				// assignment throws.
				currentRow[ColumnNames.Code] = value;
                param[GetParamSyntax() + "Code"] = value;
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
				// Writing a new value to an Unchanged row makes it Modified, so Save adds an
				// update command for it.
				currentRow[ColumnNames.DESC] = value;
                param[GetParamSyntax() + "DESC"] = value;
            }
        }
        #endregion
		#endregion
	}
}
