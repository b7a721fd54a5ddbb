/*
 * Loads, edits and saves the CODE table rows whose CATEGORY is 'EDU', holding them in table 0 of a
 * private DataSet. Rows arrive through LoadAll, either LoadByKey overload, or AddNew, which first
 * fetches an empty result just to learn the columns. Rewind and MoveNext walk the DefaultView and
 * move currentRow, the single row that the ID, CODE and DESC properties reach. Save turns the
 * Added, Modified and Deleted row states it finds into matching commands and pushes them in one
 * adapter Update, on the given connection and transaction or else the base class's
 * ActiveConnection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
	public class _EDUCATION:myDBConnect
    {
		#region Attributes
		/// <summary>
		/// Held privately; only the constructors set it, and every command picks it up through
		/// GetTransaction.
		/// </summary>
		private IDbTransaction transaction = null;
		private IDbDataAdapter dataAdapter = null;
		/// <summary>
		/// When null, GetConnection uses the base class's ActiveConnection instead.
		/// </summary>
		private IDbConnection connection = null;

		/// <summary>
		/// Because 1=0 is never true, this query only supplies column definitions, which AddNew
		/// needs before it can call NewRow.
		/// </summary>
		private string SelectSQL = "SELECT * FROM CODE WHERE CATEGORY='EDU' AND 1=0";

		/// <summary>
		/// The single row the properties work on; stays null until a load, AddNew or Rewind assigns
		/// it.
		/// </summary>
		private DataRow currentRow = null;

		/// <summary>
		/// Walks table 0's DefaultView; Rewind creates it and MoveNext advances it.
		/// </summary>
		private IEnumerator enumerator = null;

		//-----------attributes above only relate to dataset
		protected DataSet dataSet = new DataSet();

		/// <summary>
		/// Shared parameter values for Save; the CODE and DESC setters keep them in step with the
		/// current row, while Save binds each row's own values from its columns.
		/// </summary>
		public Dictionary<String, Object> param = new Dictionary<string,object>();

		public _EDUCATION()
		{
			// Every key is prefixed by GetParamSyntax to match the placeholders in the SQL text,
			// and all start as null.
			param.Add(GetParamSyntax() + "CODE", null);
			param.Add(GetParamSyntax() + "CATEGORY", null);
			param.Add(GetParamSyntax() + "DESC", null);
			param.Add(GetParamSyntax() + "ID", null);
		}

		/// <summary>
		/// Leaves the connection null, so commands use the base class's ActiveConnection.
		/// </summary>
		public _EDUCATION(IDbTransaction transaction) : this()
		{
			this.transaction = transaction;
		}

		public _EDUCATION(IDbTransaction transaction, IDbConnection connection)
			: this()
		{
			this.transaction = transaction;
			this.connection = connection;
		}

		public virtual void InitializeParam()
		{

            // Save calls this after a successful Update, putting 0 in ID and empty strings in the
            // other keys.
            param[GetParamSyntax() + "ID"] = 0;
            
			param[GetParamSyntax() + "CODE"]="";
			param[GetParamSyntax() + "CATEGORY"]="";
			param[GetParamSyntax() + "DESC"]="";
			
		}

		public virtual void AddNew()
		{
			// Skipped once any load has created table 0, so the blank row joins the rows already
			// there.
			if (dataSet.Tables.Count == 0)
			{

				IDbCommand cmd = GetCommand();
				cmd.Connection = GetConnection();
				cmd.CommandType = System.Data.CommandType.Text;
				cmd.Transaction = GetTransaction();
				cmd.CommandText = SelectSQL;
				this.dataAdapter = GetAdapter();
				this.dataAdapter.SelectCommand = cmd;
				this.dataAdapter.Fill(dataSet);

			}
			currentRow = dataSet.Tables[0].NewRow();

			// The row enters the table in Added state, which Save later turns into an insert.
			dataSet.Tables[0].Rows.Add(currentRow);
		}

		public virtual bool LoadAll()
		{
			bool nRec = false;
			// A local adapter that hides the dataAdapter field, leaving that field as it was.
			IDbDataAdapter dataAdapter = GetAdapter("SELECT * FROM CODE WHERE CATEGORY='EDU';", base.GetConnectString);
			dataAdapter.SelectCommand.Transaction = GetTransaction();
			dataAdapter.SelectCommand.Connection = GetConnection();
			dataAdapter.Fill(dataSet);
			// Any row in table 0 counts, including rows left from earlier loads, not just those
			// this call read.
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				nRec = true;
			}
			// Rewind overwrites currentRow with the first row of the DefaultView and sets up the
			// enumerator for MoveNext.
			Rewind();
			return nRec;
		}


		/// <summary>
		/// Each Fill adds rows to table 0, so repeated loads pile up, and currentRow is the first
		/// row this load read.
		/// </summary>
		public virtual bool LoadByKey(string CODE)
		{
			bool nRec = false;
			Dictionary<String, Object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "CODE", CODE);
			IDbCommand cmd = CreateParameters(param);
			cmd.Connection = GetConnection();
			cmd.Transaction = GetTransaction();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "SELECT * FROM CODE WHERE CODE = " + GetParamSyntax() + "CODE AND CATEGORY = 'EDU';";
			this.dataAdapter = GetAdapter();
			this.dataAdapter.SelectCommand = cmd;
			// Example: 2 rows already held plus one match gives a count of 3, so Rows[2] becomes
			// current; if nothing matches, the count stays 2, currentRow keeps its old row and
			// false is returned.
			int nStart = dataSet.Tables.Count > 0 ? dataSet.Tables[0].Rows.Count : 0;
			this.dataAdapter.Fill(dataSet);
			if (this.dataSet.Tables[0].Rows.Count > nStart)
			{
				this.currentRow = dataSet.Tables[0].Rows[nStart];
				nRec = true;
			}
			// Clears only this method's own dictionary, not the param field.
			param.Clear();
			return nRec;
		}

		public virtual bool LoadByKey(int ID)
		{

			bool nRec = false;
			Dictionary<String, Object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "ID", ID);
			IDbCommand cmd = CreateParameters(param);
			cmd.Connection = GetConnection();
			cmd.Transaction = GetTransaction();
			cmd.CommandType = CommandType.Text;
			// This ID query has no CATEGORY condition, unlike the CODE overload, so a row of any
			// category with that ID can be read.
			cmd.CommandText = "SELECT * FROM CODE WHERE ID = " + GetParamSyntax() + "ID;";
			 this.dataAdapter = GetAdapter();
			this.dataAdapter.SelectCommand = cmd;
			int nStart = dataSet.Tables.Count > 0 ? dataSet.Tables[0].Rows.Count : 0;
			this.dataAdapter.Fill(dataSet);
			if (dataSet.Tables[0].Rows.Count > nStart)
			{
				this.currentRow = dataSet.Tables[0].Rows[nStart];
				nRec = true;
			}
			param.Clear();
			return nRec;
		}


		/// <summary>
		/// Every parameter is bound to the row's columns, so each row sent in one Update call
		/// gets its own CODE and DESC values.
		/// </summary>
		public virtual void Save()
		{

			bool bNewRecord = false;
			bool bDirtyRecord = false;
			bool bDelRecord = false;

			try
			{
				// Unchanged rows set no flag, so only pending inserts, edits and deletes decide
				// which commands are built.
				if (dataSet.Tables[0].Rows.Count > 0)
				{
					foreach (DataRow r in dataSet.Tables[0].Rows)
					{
						switch (r.RowState)
						{
							case DataRowState.Added: bNewRecord = true;
								break;
							case DataRowState.Modified: bDirtyRecord = true;
								break;
							case DataRowState.Deleted: bDelRecord = true;
								break;
						}
					}
				}

				// Each Save starts a new adapter holding just the commands the flags call for;
				// Update requires a command for every kind of pending row it meets.
				this.dataAdapter = GetAdapter();

				if (bNewRecord == true)
				{
					this.dataAdapter.InsertCommand = CreateInsertCommand(param);
					this.dataAdapter.InsertCommand.Connection = GetConnection();
					this.dataAdapter.InsertCommand.Transaction = GetTransaction();
				}

				if (bDirtyRecord == true)
				{
					this.dataAdapter.UpdateCommand = CreateUpdateCommand(param);
					this.dataAdapter.UpdateCommand.Connection = GetConnection();
					this.dataAdapter.UpdateCommand.Transaction = GetTransaction();
				}

				if (bDelRecord == true)
				{
					this.dataAdapter.DeleteCommand = CreateDeleteCommand(param);
					this.dataAdapter.DeleteCommand.Connection = GetConnection();
					this.dataAdapter.DeleteCommand.Transaction = GetTransaction();
				}

				this.dataAdapter.Update(dataSet);

				InitializeParam();

			}
			catch (Exception ex)
			{
				// The original failure, such as Save with no table loaded, comes back as a new
				// Exception holding only its message.
				throw new Exception("Error found with details: \n\t" + ex.Message);
			}
		}

		public IDbConnection GetConnection()
		{
			// Returns the constructor-supplied connection when there is one, otherwise
			// ActiveConnection.
			if (connection != null) return connection;
			else return this.ActiveConnection;
		}

		public IDbTransaction GetTransaction()
		{
			return transaction;
		}


		public virtual void DeleteCurrentRow()
		{
			if (currentRow != null)
			{
				// A loaded row becomes Deleted and waits for Save, while an unsaved AddNew row is
				// removed from the table straight away.
				currentRow.Delete();
			}
		}



		public DataRowState RowState()
		{
			if (dataSet.Tables[0] != null && currentRow != null)
			{
				return this.currentRow.RowState;
			}
			else
			{
				// Detached stands in for the state when there is no current row.
				return DataRowState.Detached;
			}
		}

		public int RowCount
		{
			get
			{
				int RecCount = 0;
				if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
				{
					// Counts visible rows only: the default view drops deleted rows, so 4 rows
					// with 1 deleted gives 3.
					RecCount = this.dataSet.Tables[0].DefaultView.Count;
				}
				return RecCount;
			}
		}


		public void Rewind()
		{
			// Reset first, so with an empty view there is no current row and MoveNext returns
			// false.
			this.currentRow = null;
			this.enumerator = null;

			if (dataSet.Tables[0] != null)
			{
				if (dataSet.Tables[0].DefaultView.Count > 0)
				{
					enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
					// Moves onto the first visible row here, so the caller's first MoveNext lands
					// on the second.
					this.enumerator.MoveNext();
					DataRowView tmpVar = enumerator.Current as DataRowView;
					this.currentRow = tmpVar.Row;
				}
			}
		}

		public bool MoveNext()
		{
			bool flag = false;
			// Once the view is used up, or no enumerator exists, this returns false and currentRow
			// stays put.
			if ((this.enumerator != null) && this.enumerator.MoveNext())
			{
				DataRowView tmpVar = (this.enumerator.Current as DataRowView);
				this.currentRow = tmpVar.Row;
				flag = true;
			}
			return flag;
		}


		public bool ClearDataSet()
		{
			bool nRec = false;
			// Rows go but tables and columns stay, so AddNew can add to the existing schema
			// without fetching it again.
			this.dataSet.Clear();
			if (this.dataSet.Tables.Count > 0 && this.dataSet.Tables[0] != null && this.dataSet.Tables[0].Rows.Count == 0)
				nRec = true;
			return nRec;
		}

		public DataSet GetDataSet { get { return this.dataSet; } }

		protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
		{
			IDbCommand cmd = CreateParameters(param);
			cmd.CommandType = CommandType.Text;
			// CATEGORY is written as the literal 'EDU' and ID is not in the column list; DESC is
			// bracketed because it is an SQL keyword.
			cmd.CommandText = "INSERT INTO CODE (CODE, CATEGORY, [DESC]) VALUES (" + 
			GetParamSyntax() + "CODE, " +
			"'EDU', " +
			GetParamSyntax() + "DESC);";
			BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Current);
			
			return cmd;
		}

		protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
		{
			IDbCommand cmd = CreateParameters(ResetDictionaryNulls(param));
			cmd.CommandType = CommandType.Text;
			// The row is found by OLDCODE, the CODE value as loaded, which AddOriginalParameter
			// supplies, so changing CODE still updates the right row.
			cmd.CommandText = "UPDATE CODE SET " + 
			"CODE=" + GetParamSyntax() + "CODE, " +
			"CATEGORY='EDU', " +
			"[DESC]=" + GetParamSyntax() + "DESC " +
			"WHERE CODE=" + GetParamSyntax() + "OLDCODE AND CATEGORY='EDU';";
			BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Current);
			AddOriginalParameter(cmd, "OLDCODE", "CODE");
			
			return cmd;
		}

		protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
		{
			IDbCommand cmd = CreateParameters(ResetDictionaryNulls(param));
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "DELETE FROM CODE WHERE CODE=" + GetParamSyntax() + "CODE AND  CATEGORY='EDU';";
			// A deleted row has no Current version, so binding to Original gives the CODE the
			// database still holds.
			BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Original);
			
			return cmd;
		}

		/// <summary>
		/// Column name constants for callers; CATEGORY has no entry.
		/// </summary>
		public class ColumnNames
		{
			public const string CODE = "CODE";
			public const string DESC = "DESC";
			public const string ID = "ID";
		}

		#endregion

        public virtual Int32 ID
		{
			get
			{
				// Returns 0 when currentRow is null or the value is DBNull or not an int.
				try{return (int)currentRow["ID"];}
				catch{return 0;}

			}
		}

        public virtual String CODE
		{
			get
			{
				// Returns an empty string when currentRow is null or the value is DBNull.
				try{return (string)currentRow["CODE"];}
				catch{return "";}

			}
			set
			{
				// Throws when currentRow is null; the value also goes into param under its
				// prefixed key.
				currentRow["CODE"] = value;
				param[GetParamSyntax() + "CODE"] = value;
			}
		}

        public virtual String DESC
		{
			get
			{
				try{return (string)currentRow["DESC"];}
				catch{return "";}

			}
			set
			{
				// Updates both the row and the param entry, which Save clears again through
				// InitializeParam.
				currentRow["DESC"] = value;
				param[GetParamSyntax() + "DESC"] = value;
			}
		}

	}
}
