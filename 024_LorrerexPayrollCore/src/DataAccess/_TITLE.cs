/*
 * Keeps the CODE table's rows whose CATEGORY is 'SEX' in an in-memory DataSet and edits them
 * through one current row. AddNew, LoadAll and LoadByKey fill dataSet.Tables[0]. Rewind and
 * MoveNext walk that table's DefaultView and set currentRow, which the CODE, DESC and ID
 * properties read and write. The CODE and DESC setters also copy values into the shared param
 * dictionary, which Save hands to the command builders before InitializeParam resets it. A load or
 * AddNew has to run before Save, Rewind or RowState, because each of them indexes Tables[0].
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
	public class _TITLE : myDBConnect
	{
		/*connection*/
		public IDbTransaction transaction;
		/// <summary>
		/// AddNew, LoadByKey and Save each replace this with a fresh adapter from GetAdapter;
		/// LoadAll works with a local adapter and leaves this one as it was.
		/// </summary>
		public IDbDataAdapter dataAdapter;
		public IDbConnection connection;
		/// <summary>
		/// The properties, DeleteCurrentRow and RowState act on this row; while it is null the
		/// getters return defaults and the setters throw.
		/// </summary>
		private DataRow currentRow = null;
		private System.Collections.IEnumerator enumerator = null;
		/// <summary>
		/// The 1=0 condition returns no rows, so the Fill in AddNew only builds the table's columns
		/// from the result schema.
		/// </summary>
		private string SelectSQL = "SELECT * FROM CODE WHERE CATEGORY='SEX' AND 1=0";
		protected DataSet dataSet = new DataSet();
		/// <summary>
		/// Keys are column names prefixed by GetParamSyntax; the setters keep the latest values
		/// here for Save.
		/// </summary>
		public Dictionary<string, object> param = new Dictionary<string, object>();

		public class ColumnNames
		{
			public const string CODE = "CODE";
			public const string DESC = "DESC";
			public const string ID = "ID";
		}

		/*constructor*/
		public _TITLE() : base()
		{
			// All four keys are created once here, and later code assigns through the indexer,
			// since a second Add of the same key would throw.
			param.Add(this.GetParamSyntax() + "CODE", null);
			param.Add(this.GetParamSyntax() + "CATEGORY", null);
			param.Add(this.GetParamSyntax() + "DESC", null);
			param.Add(this.GetParamSyntax() + "ID", null);
		}

		public _TITLE(IDbTransaction transaction) : this()
		{
			this.transaction = transaction;
		}

		public _TITLE(IDbTransaction transaction, IDbConnection connection) : this()
		{
			this.transaction = transaction;
			this.connection = connection;
		}

		/*member*/
		public virtual void InitializeParam()
		{
			// Save calls this after a successful Update, so values set for one batch do not carry
			// into the next.
			param[this.GetParamSyntax() + "ID"] = 0;
			param[this.GetParamSyntax() + "CODE"] = "";
			param[this.GetParamSyntax() + "CATEGORY"] = "";
			param[this.GetParamSyntax() + "DESC"] = "";
		}

		public virtual void AddNew()
		{
			// Only the first call runs SelectSQL to create Tables[0] with its columns; later calls
			// reuse that table.
			if (dataSet.Tables.Count == 0)
			{
				IDbCommand cmd = GetCommand();

				cmd.Connection = this.GetConnection();
				cmd.Transaction = this.GetTransaction();
				cmd.CommandType = CommandType.Text;
				cmd.CommandText = SelectSQL;

				dataAdapter = this.GetAdapter();
				dataAdapter.SelectCommand = cmd;
				dataAdapter.Fill(dataSet);
			}

			// Adding the row marks it Added, which makes Save build the insert command.
			currentRow = dataSet.Tables[0].NewRow();
			dataSet.Tables[0].Rows.Add(currentRow);
		}

		public virtual bool LoadAll()
		{
			bool rc = false;

			IDbDataAdapter da = this.GetAdapter("SELECT * FROM CODE WHERE CATEGORY='SEX';", this.GetConnectString);
			da.SelectCommand.Transaction = this.GetTransaction();
			da.SelectCommand.Connection = this.GetConnection();

			da.Fill(dataSet);
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				rc = true;
			}

			// Rewind moves currentRow back to the first row of the DefaultView and starts the
			// cursor there, so a following MoveNext goes to the second row.
			this.Rewind();

			return rc;
		}

		public virtual bool LoadByKey(string CODE)
		{
			bool rc = false;

			Dictionary<string, object> Param = new Dictionary<string, object>();
			Param.Add(this.GetParamSyntax() + "CODE", CODE);

			IDbCommand cmd = this.CreateParameters(Param);
			cmd.Connection = this.GetConnection();
			cmd.Transaction = this.GetTransaction();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "SELECT * FROM CODE WHERE CODE = " + this.GetParamSyntax() + "CODE AND CATEGORY = 'SEX';";
			dataAdapter = this.GetAdapter();
			dataAdapter.SelectCommand = cmd;
			// Fill returns how many rows it added. For example, with 3 rows loaded and one match,
			// the table then has 4 rows and the match sits at 4 - 1 = 3. With no match, currentRow
			// keeps its old row.
			int fetched = dataAdapter.Fill(dataSet);
			if (fetched > 0)
			{
				currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - fetched];
				rc = true;
			}
			Param.Clear();
			return rc;
		}

		/// <summary>
		/// All Added, Modified and Deleted rows are sent by one Update call. Every command binds
		/// its CODE and DESC parameters to the row's columns, so each row is written with its own
		/// values.
		/// </summary>
		public virtual void Save()
		{
			bool bNew = false;
			bool bEdited = false;
			bool bDeleted = false;

			try
			{
				if (dataSet.Tables[0].Rows.Count > 0)
				{
					foreach (DataRow dr in dataSet.Tables[0].Rows)
					{
						switch (dr.RowState)
						{
							case DataRowState.Added:
								bNew = true;
								break;
							case DataRowState.Modified:
								bEdited = true;
								break;
							case DataRowState.Deleted:
								bDeleted = true;
								break;
						}
					}
				}

				dataAdapter = this.GetAdapter();
				if (bNew) { dataAdapter.InsertCommand = CreateInsertCommand(param); dataAdapter.InsertCommand.Connection = this.GetConnection(); dataAdapter.InsertCommand.Transaction = this.GetTransaction(); }
				if (bEdited) { dataAdapter.UpdateCommand = CreateUpdateCommand(ResetDictionaryNulls(param)); dataAdapter.UpdateCommand.Connection = this.GetConnection(); dataAdapter.UpdateCommand.Transaction = this.GetTransaction(); }
				if (bDeleted) { dataAdapter.DeleteCommand = CreateDeleteCommand(ResetDictionaryNulls(param)); dataAdapter.DeleteCommand.Connection = this.GetConnection(); dataAdapter.DeleteCommand.Transaction = this.GetTransaction(); }
				dataAdapter.Update(dataSet);

				InitializeParam();
			}
			catch (Exception ex)
			{
				// The caller receives a plain Exception that carries only the inner message text,
				// not the inner exception object.
				throw new Exception("Error found with details: \n\t" + ex.Message);
			}
		}

		public IDbConnection GetConnection()
		{
			if (connection != null) return connection;
			return  this.ActiveConnection;
		}

		public IDbTransaction GetTransaction()
		{
			return this.transaction;
		}

		public virtual void DeleteCurrentRow()
		{
			if (currentRow != null)
			{
				// A loaded row becomes Deleted and Save's delete command removes it; a row still
				// in the Added state is dropped from the table at once.
				currentRow.Delete();
			}
		}

		public DataRowState RowState()
		{
			if ((dataSet.Tables[0] != null) && (currentRow != null))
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
				int count = 0;

				if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
				{
					// The DefaultView leaves out rows marked Deleted, so after DeleteCurrentRow
					// this can be lower than Rows.Count.
					count = dataSet.Tables[0].DefaultView.Count;
				}
				return count;
			}
		}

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
					DataRowView rowview = enumerator.Current as DataRowView;
					currentRow = rowview.Row;
				}
			}
		}

		public bool MoveNext()
		{
			bool bRC = false;

			if (enumerator != null)
			{ 
				if (enumerator.MoveNext())
				{
					DataRowView rowview = enumerator.Current as DataRowView;
					currentRow = rowview.Row;
					bRC = true;
				}
			}
			return bRC;
		}

		public bool ClearDataSet()
		{
			bool bRC = false;

			// Clear removes the rows but keeps the table and its columns, so true comes back
			// whenever a table exists.
			dataSet.Clear();

			if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0) bRC = true;

			return bRC;
		}

		public DataSet GetDataSet
		{
			get
			{
				return dataSet;
			}
		}

		protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
		{
			IDbCommand cmd = this.CreateParameters(param);
			// Insert and update read Current values; the delete builder reads Original, because a
			// Deleted row has no Current version.
			BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Current);

			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "INSERT INTO CODE(CODE, CATEGORY, [DESC]) VALUES (" + this.GetParamSyntax() + "CODE, 'SEX', " + this.GetParamSyntax() + "DESC);";

			return cmd;
		}

		protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
		{
			IDbCommand cmd = this.CreateParameters(param);
			BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Current);

			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "UPDATE CODE SET CODE=" + this.GetParamSyntax() + "CODE, CATEGORY='SEX', [DESC]=" + this.GetParamSyntax() + "DESC WHERE CODE=" + this.GetParamSyntax() + "CODE AND CATEGORY='SEX';";

			return cmd;
		}

		protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
		{
			IDbCommand cmd = this.CreateParameters(param);
			BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Original);
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "DELETE FROM CODE WHERE CODE=" + this.GetParamSyntax() + "CODE AND  CATEGORY='SEX';";
			return cmd;
		}

		public virtual int ID
		{
			get
			{
				// With no current row or a DBNull value the cast fails, and the getter returns 0.
				try { return (int)currentRow["ID"]; }
				catch { return 0; }
			}
		}
		public virtual string CODE
		{
			get
			{
				try { return (string)currentRow["CODE"]; }
				catch { return "";}
			}
			set 
			{
				// Throws when no row is current.
				currentRow["CODE"] = value;
				param[this.GetParamSyntax() + "CODE"] = value;
			}
		}
		public virtual string DESC
		{
			get
			{
				try { return (string)currentRow["DESC"]; }
				catch { return "";}
			}
			set 
			{
				currentRow["DESC"] = value;
				param[this.GetParamSyntax() + "DESC"] = value;
			}
		}
	}
}
