/*
 * Manages the CODE table's rows with CATEGORY 'UNT' as an in-memory DataSet, edited through one
 * current row. Loads and AddNew put rows into dataSet.Tables[0], and Rewind and MoveNext step over
 * its DefaultView to set the row that the CODE, DESC and ID properties use. The setters copy CODE
 * and DESC into the shared param dictionary as well as into the row. Save builds only the commands
 * the pending rows need, sends them with one adapter Update and then resets param. A load or
 * AddNew has to create Tables[0] before Save, Rewind or RowState run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
	public class _UNIT : myDBConnect
	{
		/*connection*/
		public IDbTransaction transaction;
		/// <summary>
		/// AddNew, LoadByKey and Save each put a new adapter from GetAdapter here; LoadAll keeps
		/// its adapter local.
		/// </summary>
		public IDbDataAdapter dataAdapter;
		public IDbConnection connection;
		private DataRow currentRow = null;
		private System.Collections.IEnumerator enumerator = null;
		/// <summary>
		/// With 1=0 no rows come back, so the Fill in AddNew only creates the table's columns.
		/// </summary>
		private string SelectSQL = "SELECT * FROM CODE WHERE CATEGORY='UNT' AND 1=0";
		protected DataSet dataSet = new DataSet();
		/// <summary>
		/// The setters store CODE and DESC here under keys prefixed by GetParamSyntax, and Save
		/// builds its commands from this dictionary.
		/// </summary>
		public Dictionary<string, object> param = new Dictionary<string, object>();

		public class ColumnNames
		{
			public const string CODE = "CODE";
			public const string DESC = "DESC";
			public const string ID = "ID";
		}

		/*constructor*/
		public _UNIT() : base()
		{
			param.Add(this.GetParamSyntax() + "CODE", null);
			param.Add(this.GetParamSyntax() + "CATEGORY", null);
			param.Add(this.GetParamSyntax() + "DESC", null);
			param.Add(this.GetParamSyntax() + "ID", null);
		}

		public _UNIT(IDbTransaction transaction) : this()
		{
			this.transaction = transaction;
		}

		public _UNIT(IDbTransaction transaction, IDbConnection connection) : this()
		{
			this.transaction = transaction;
			this.connection = connection;
		}


		public virtual void InitializeParam()
		{
			// Runs after Save so that a later batch starts from empty strings and zero.
			param[this.GetParamSyntax() + "CODE"] = "";
			param[this.GetParamSyntax() + "ID"] = 0;
			param[this.GetParamSyntax() + "CATEGORY"] = "";
			param[this.GetParamSyntax() + "DESC"] = "";
		}

		public virtual void AddNew()
		{
			// The table and its columns are created once; later calls append to the existing
			// Tables[0].
			if (dataSet.Tables.Count == 0)
			{
				IDbCommand cmd = GetCommand();

				cmd.Connection = this.GetConnection();
				cmd.CommandType = CommandType.Text;
				cmd.Transaction = this.GetTransaction();
				cmd.CommandText = SelectSQL;

				dataAdapter = this.GetAdapter();
				dataAdapter.SelectCommand = cmd;
				dataAdapter.Fill(dataSet);
			}

			currentRow = dataSet.Tables[0].NewRow();
			// The added row is in the Added state, which is what sets the insert flag in Save.
			dataSet.Tables[0].Rows.Add(currentRow);
		}

		public virtual bool LoadAll()
		{
			bool rc = false;

			IDbDataAdapter da = this.GetAdapter("SELECT * FROM CODE WHERE CATEGORY='UNT';", this.GetConnectString);
			da.SelectCommand.Transaction = this.GetTransaction();
			da.SelectCommand.Connection = this.GetConnection();

			// Rows already loaded are cleared first, so repeated loads do not add duplicate rows;
			// while changes are pending they are kept and the rows are appended.
			if (!dataSet.HasChanges()) dataSet.Clear();
			// For example, with 5 unchanged rows loaded, Clear empties the table and Fill brings
			// back the fetched rows; with one pending edit, the 5 stay and the fetched rows follow
			// them.
			da.Fill(dataSet);
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				rc = true;
			}

			// The cursor restarts at the first visible row and replaces the currentRow chosen
			// above.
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
			cmd.CommandText = "SELECT * FROM CODE WHERE CODE = " + this.GetParamSyntax() + "CODE AND CATEGORY = 'UNT';";
			dataAdapter = this.GetAdapter();
			dataAdapter.SelectCommand = cmd;
			// Fill appends, so the row found by this call starts at the old row count.
			int before = dataSet.Tables.Count > 0 ? dataSet.Tables[0].Rows.Count : 0;
			dataAdapter.Fill(dataSet);
			// With 4 rows before and one match, Rows.Count becomes 5 and index 4 is the match;
			// with no match, currentRow stays where it was and false is returned.
			if (dataSet.Tables[0].Rows.Count > before)
			{
				currentRow = dataSet.Tables[0].Rows[before];
				rc = true;
			}
			Param.Clear();
			return rc;
		}

		/// <summary>
		/// One Update call sends every pending row. Every command binds its CODE and DESC
		/// parameters to the row's columns, so each row is written with its own values.
		/// </summary>
		public virtual void Save()
		{
			bool bNew = false;
			bool bEdited = false;
			bool bDeleted = false;

			try
			{
				// Each row's state sets at most one flag and Unchanged rows set none; if no table
				// exists, the index throws into the catch below.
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
				// The insert builder gets param directly, while the update and delete builders get
				// it through ResetDictionaryNulls.
				if (bEdited) { dataAdapter.UpdateCommand = CreateUpdateCommand(ResetDictionaryNulls(param)); dataAdapter.UpdateCommand.Connection = this.GetConnection(); dataAdapter.UpdateCommand.Transaction = this.GetTransaction(); }
				if (bDeleted) { dataAdapter.DeleteCommand = CreateDeleteCommand(ResetDictionaryNulls(param)); dataAdapter.DeleteCommand.Connection = this.GetConnection(); dataAdapter.DeleteCommand.Transaction = this.GetTransaction(); }
				dataAdapter.Update(dataSet);

				InitializeParam();
			}
			catch (Exception ex)
			{
				// Only the inner message survives: the caller sees a plain Exception without the
				// inner one attached.
				throw new Exception("Error found with details: \n\t" + ex.Message);
			}
		}

		public IDbConnection GetConnection()
		{
			if (connection != null) return connection;
			return this.ActiveConnection;
		}

		public IDbTransaction GetTransaction()
		{
			return this.transaction;
		}

		public virtual void DeleteCurrentRow()
		{
			if (currentRow != null)
			{
				// Deleting an Added row removes it outright, while a loaded row is kept as Deleted
				// for Save's delete command.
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

			// Tables survive Clear, so the result is true whenever a table existed.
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
			set
			{
			}
		}

		protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
		{
			IDbCommand cmd = this.CreateParameters(param);
			// Current values feed insert and update; the delete builder uses Original, since a
			// Deleted row has no Current version.
			BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Current);

			cmd.CommandType = CommandType.Text;
			// 'UNT' is a literal in the SQL, so the CATEGORY entry in param has no placeholder
			// here.
			cmd.CommandText = "INSERT INTO CODE (CODE, CATEGORY, [DESC]) VALUES (" + this.GetParamSyntax() + "CODE, 'UNT', " + this.GetParamSyntax() + "DESC);";

			return cmd;
		}

		protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
		{
			IDbCommand cmd = this.CreateParameters(param);
			BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Current);

			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "UPDATE CODE SET CODE=" + this.GetParamSyntax() + "CODE, CATEGORY='UNT', [DESC]=" + this.GetParamSyntax() + "DESC WHERE CODE=" + this.GetParamSyntax() + "CODE AND CATEGORY='UNT';";

			return cmd;
		}

		protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
		{
			IDbCommand cmd = this.CreateParameters(param);
			BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Original);
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "DELETE FROM CODE WHERE CODE=" + this.GetParamSyntax() + "CODE AND  CATEGORY='UNT';";
			return cmd;
		}

		public virtual int ID
		{
			get
			{
				try { return (int)currentRow["ID"]; }
				catch { return 0; }
			}
		}
		public virtual string CODE
		{
			get
			{
				// A DBNull value or a missing row makes the cast throw, and the getter then
				// returns an empty string.
				try { return (string)currentRow["CODE"]; }
				catch { return "";}
			}
			set 
			{
				// Throws when no row is current; the value also goes into param.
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
