/*
 * Holds USER_PROFILE rows in an in-memory DataSet and edits them one current row at a time.
 * LoadAll, LoadByKey and AddNew fill dataSet.Tables[0], and Rewind and MoveNext walk its
 * DefaultView to set the row that the column properties read and write. Each setter writes both
 * that row and the matching entry of the shared param dictionary. Save passes that dictionary to
 * the insert, update and delete builders, then InitializeParam puts default values back.
 * LoadByKey, UPDATE and DELETE find rows by USERID, while ID is only read and is not part of the
 * INSERT column list. Tables[0] must exist before Save, Rewind or RowState are called.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
	public class _USER_PROFILE : myDBConnect
	{
		/*connection*/
		public IDbTransaction transaction;
		/// <summary>
		/// AddNew, LoadAll, LoadByKey and Save each replace this with the adapter they build.
		/// </summary>
		public IDbDataAdapter dataAdapter;
		/// <summary>
		/// Only the two-argument constructor sets this; LoadAll and GetConnection both prefer it
		/// when it is non-null.
		/// </summary>
		public IDbConnection connection;
		/// <summary>
		/// No rows match 1=0, so the Fill in AddNew only builds the table's columns.
		/// </summary>
		private string SelectSQL = "SELECT * FROM USER_PROFILE WHERE 1=0";
		private DataRow currentRow = null;
		private System.Collections.IEnumerator enumerator = null;
		protected DataSet dataSet = new DataSet();
		/// <summary>
		/// Holds one entry per column, keyed by the column name prefixed by GetParamSyntax; the
		/// setters keep it in step with the current row.
		/// </summary>
		public Dictionary<string, object> param = new Dictionary<string, object>();

		public class ColumnNames
		{
			public const string USERID = "USERID";
			public const string USER_NAME = "USER_NAME";
			public const string USER_PW = "USER_PW";
			public const string PW_EXPIRY_DATE = "PW_EXPIRY_DATE";
			public const string PW_RENEW_COUNT = "PW_RENEW_COUNT";
			public const string PW_LAST_CHANGE = "PW_LAST_CHANGE";
			public const string PW_EFF_DATE = "PW_EFF_DATE";
			public const string ID = "ID";
		}

		/*constructor*/
		public _USER_PROFILE() : base()
		{
			// The keys are added once here so later code can assign through the indexer without
			// Add throwing on duplicates.
			param.Add(this.GetParamSyntax() + "USERID", null);
			param.Add(this.GetParamSyntax() + "USER_NAME", null);
			param.Add(this.GetParamSyntax() + "USER_PW", null);
			param.Add(this.GetParamSyntax() + "PW_EXPIRY_DATE", null);
			param.Add(this.GetParamSyntax() + "PW_RENEW_COUNT", null);
			param.Add(this.GetParamSyntax() + "PW_LAST_CHANGE", null);
			param.Add(this.GetParamSyntax() + "PW_EFF_DATE", null);
			param.Add(this.GetParamSyntax() + "ID", null);
		}

		/// <summary>
		/// Takes the connection first and the transaction second.
		/// </summary>
		public _USER_PROFILE(IDbConnection connection, IDbTransaction transaction) : this()
		{
			this.transaction = transaction;
			this.connection = connection;
		}

		/*member*/
		public virtual void InitializeParam()
		{
			param[this.GetParamSyntax() + "USERID"] = "";
			param[this.GetParamSyntax() + "USER_NAME"] = "";
			param[this.GetParamSyntax() + "USER_PW"] = "";
			// DateTime.Parse reads this with the current culture; day and month are both 01, so
			// either order gives the same value.
			param[this.GetParamSyntax() + "PW_EXPIRY_DATE"] = DateTime.Parse("01/01/1900");
			param[this.GetParamSyntax() + "PW_RENEW_COUNT"] = 0;
			param[this.GetParamSyntax() + "PW_LAST_CHANGE"] = DateTime.Parse("01/01/1900");
			param[this.GetParamSyntax() + "PW_EFF_DATE"] = DateTime.Parse("01/01/1900");
			// ID is reset like the rest, though none of the SQL texts below has an ID placeholder.
			param[this.GetParamSyntax() + "ID"] = 0;
		}

		public virtual void AddNew()
		{
			// Only the first call creates Tables[0] through SelectSQL; later calls append to it.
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
			// Adding the row marks it Added, so Save will build the insert command.
			dataSet.Tables[0].Rows.Add(currentRow);
		}

		public virtual bool LoadAll()
		{
			bool rc = false;

			// The adapter's own connection is used unless a connection was passed to the
			// constructor, in which case that connection is used with its transaction.
			dataAdapter = this.GetAdapter("SELECT * FROM USER_PROFILE;", this.GetConnectString);
			// GetConnection is not called here, so without a constructor connection the command
			// keeps whatever connection GetAdapter gave it.
			if (this.connection != null) dataAdapter.SelectCommand.Connection = this.connection;
			dataAdapter.SelectCommand.Transaction = this.GetTransaction();
			// Fill adds to any rows already in Tables[0] and creates the table on the first call.
			dataAdapter.Fill(dataSet);
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				rc = true;
			}

			// Rewind puts currentRow back on the first visible row and starts the cursor for
			// MoveNext.
			this.Rewind();

			return rc;
		}

		public virtual bool LoadByKey(string USERID)
		{
			bool rc = false;

			// The key lives in its own dictionary, so a lookup does not touch the shared param
			// values.
			Dictionary<string, object> Param = new Dictionary<string, object>();
			Param.Add(this.GetParamSyntax() + "USERID", USERID);

			IDbCommand cmd = this.CreateParameters(Param);
			cmd.Connection = this.GetConnection();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "SELECT * FROM USER_PROFILE WHERE USERID = " + this.GetParamSyntax() + "USERID;";
			cmd.Transaction = this.GetTransaction();
			dataAdapter = this.GetAdapter();
			dataAdapter.SelectCommand = cmd;
			// Fill appends, so the row found by this call starts at the old row count.
			int before = dataSet.Tables.Count > 0 ? dataSet.Tables[0].Rows.Count : 0;
			dataAdapter.Fill(dataSet);
			// With 2 rows before and one match, Rows.Count becomes 3 and index 2 is the match; no
			// match leaves currentRow unchanged and returns false.
			if (dataSet.Tables[0].Rows.Count > before)
			{
				currentRow = dataSet.Tables[0].Rows[before];
				rc = true;
			}
			Param.Clear();
			return rc;
		}

		/// <summary>
		/// Every pending row is written with the parameters bound to its own column values.
		/// </summary>
		public virtual void Save()
		{
			bool bNew = false;
			bool bEdited = false;
			bool bDeleted = false;

			try
			{
				// Scanning every row decides which commands are needed; Unchanged rows set no
				// flag, and without a table the index throws into the catch.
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
				// The update and delete builders receive param through ResetDictionaryNulls; the
				// insert builder receives it directly.
				if (bEdited) { dataAdapter.UpdateCommand = CreateUpdateCommand(ResetDictionaryNulls(param)); dataAdapter.UpdateCommand.Connection = this.GetConnection(); dataAdapter.UpdateCommand.Transaction = this.GetTransaction(); }
				if (bDeleted) { dataAdapter.DeleteCommand = CreateDeleteCommand(ResetDictionaryNulls(param)); dataAdapter.DeleteCommand.Connection = this.GetConnection(); dataAdapter.DeleteCommand.Transaction = this.GetTransaction(); }
				dataAdapter.Update(dataSet);

				// Runs only after Update succeeds, and puts the default strings, zeros and dates
				// back into param.
				InitializeParam();
			}
			catch (Exception ex)
			{
				// Callers get a plain Exception carrying the inner message text; the inner
				// exception itself is not attached.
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
				// A loaded row stays in the table as Deleted until Save's delete command removes
				// it; a row still in the Added state is dropped at once.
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
					// The DefaultView hides Deleted rows, so this can be smaller than Rows.Count.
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
					// The enumerator starts before the first row, so one MoveNext is needed to
					// reach it.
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

			// Clear keeps the tables and columns, so true is returned whenever a table exists.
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

			cmd.CommandType = CommandType.Text;
			// The seven placeholders follow the column order; ID is not in the list.
			cmd.CommandText = "INSERT INTO USER_PROFILE(USERID, USER_NAME, USER_PW, PW_EXPIRY_DATE, PW_RENEW_COUNT, PW_LAST_CHANGE, PW_EFF_DATE) VALUES (" + this.GetParamSyntax() + "USERID, " + this.GetParamSyntax() + "USER_NAME, " + this.GetParamSyntax() + "USER_PW, " + this.GetParamSyntax() + "PW_EXPIRY_DATE, " + this.GetParamSyntax() + "PW_RENEW_COUNT, " + this.GetParamSyntax() + "PW_LAST_CHANGE, " + this.GetParamSyntax() + "PW_EFF_DATE);";
			BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Current);

			return cmd;
		}

		protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
		{
			IDbCommand cmd = this.CreateParameters(param);

			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "UPDATE USER_PROFILE SET USERID=" + this.GetParamSyntax() + "USERID, USER_NAME=" + this.GetParamSyntax() + "USER_NAME, USER_PW=" + this.GetParamSyntax() + "USER_PW, PW_EXPIRY_DATE=" + this.GetParamSyntax() + "PW_EXPIRY_DATE, PW_RENEW_COUNT=" + this.GetParamSyntax() + "PW_RENEW_COUNT, PW_LAST_CHANGE=" + this.GetParamSyntax() + "PW_LAST_CHANGE, PW_EFF_DATE=" + this.GetParamSyntax() + "PW_EFF_DATE WHERE USERID=" + this.GetParamSyntax() + "USERID;";
			BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Current);

			return cmd;
		}

		protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
		{
			IDbCommand cmd = this.CreateParameters(param);
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "DELETE FROM USER_PROFILE WHERE USERID=" + this.GetParamSyntax() + "USERID;";
			// Original values are bound because a Deleted row has no Current version to read.
			BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Original);
			return cmd;
		}

		public virtual string USERID
		{
			get
			{
				// A DBNull value or no current row makes the cast throw, so an empty string comes
				// back.
				try { return (string)currentRow["USERID"]; }
				catch { return "";}
			}
			set 
			{
				currentRow["USERID"] = value;
				param[this.GetParamSyntax() + "USERID"] = value;
			}
		}
		public virtual string USER_NAME
		{
			get
			{
				try { return (string)currentRow["USER_NAME"]; }
				catch { return "";}
			}
			set 
			{
				currentRow["USER_NAME"] = value;
				param[this.GetParamSyntax() + "USER_NAME"] = value;
			}
		}
		public virtual string USER_PW
		{
			get
			{
				try { return (string)currentRow["USER_PW"]; }
				catch { return "";}
			}
			set 
			{
				currentRow["USER_PW"] = value;
				param[this.GetParamSyntax() + "USER_PW"] = value;
			}
		}
		public virtual DateTime PW_EXPIRY_DATE
		{
			get
			{
				// When the value cannot be read, this falls back to the same parsed default date
				// as InitializeParam.
				try { return (DateTime)currentRow["PW_EXPIRY_DATE"]; }
				catch { return DateTime.Parse("01/01/1900");}
			}
			set 
			{
				currentRow["PW_EXPIRY_DATE"] = value;
				param[this.GetParamSyntax() + "PW_EXPIRY_DATE"] = value;
			}
		}
		public virtual int PW_RENEW_COUNT
		{
			get
			{
				// Returns 0 for DBNull or when no row is current.
				try { return (int)currentRow["PW_RENEW_COUNT"]; }
				catch { return 0;}
			}
			set 
			{
				// Throws when no row is current; the value is also stored in param for Save.
				currentRow["PW_RENEW_COUNT"] = value;
				param[this.GetParamSyntax() + "PW_RENEW_COUNT"] = value;
			}
		}
		public virtual DateTime PW_LAST_CHANGE
		{
			get
			{
				try { return (DateTime)currentRow["PW_LAST_CHANGE"]; }
				catch { return DateTime.Parse("01/01/1900");}
			}
			set 
			{
				currentRow["PW_LAST_CHANGE"] = value;
				param[this.GetParamSyntax() + "PW_LAST_CHANGE"] = value;
			}
		}
		public virtual DateTime PW_EFF_DATE
		{
			get
			{
				try { return (DateTime)currentRow["PW_EFF_DATE"]; }
				catch { return DateTime.Parse("01/01/1900");}
			}
			set 
			{
				currentRow["PW_EFF_DATE"] = value;
				param[this.GetParamSyntax() + "PW_EFF_DATE"] = value;
			}
		}
		public virtual int ID
		{
			get
			{
				try { return (int)currentRow["ID"]; }
				catch { return 0; }
			}
		}
	}
}
