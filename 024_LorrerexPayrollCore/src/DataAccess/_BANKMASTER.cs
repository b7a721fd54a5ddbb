/*
 * Keeps BankMaster rows in an in-memory DataSet and exposes one current row through typed
 * properties. A load or AddNew fills table 0 and sets currentRow. Rewind and MoveNext walk table
 * 0's DefaultView. Property setters write both to currentRow and to the param dictionary. Save
 * reads each row's state, builds only the insert, update and delete commands those states need,
 * and sends every change through a fresh adapter. dataSet, currentRow, enumerator, param and
 * dataAdapter are shared by all members, so a load or AddNew must come before any setter, and Save
 * resets param afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
	public class _BANKMASTER : myDBConnect
	{
		/// <summary>
		/// Attached to every command this class builds; it stays null unless a transaction
		/// constructor sets it.
		/// </summary>
		public IDbTransaction transaction;
		/// <summary>
		/// Replaced by a new adapter on each first AddNew, each load and each Save, so it holds
		/// only the commands of the last operation.
		/// </summary>
		public IDbDataAdapter dataAdapter;
		public IDbConnection connection;
		/// <summary>
		/// Returns no rows; AddNew fills with it only so that table 0 gets the BankMaster columns
		/// before a blank row is added.
		/// </summary>
		private string SelectSQL = "SELECT * FROM BankMaster WHERE 1=0";
		/// <summary>
		/// The row every property reads and writes. It is null until a load, AddNew or Rewind sets
		/// it, and until then the setters throw.
		/// </summary>
		private DataRow currentRow = null;
		/// <summary>
		/// Walks table 0's DefaultView; Rewind creates it and MoveNext advances it.
		/// </summary>
		private System.Collections.IEnumerator enumerator = null;
		protected DataSet dataSet = new DataSet();
		/// <summary>
		/// Holds the values that Save sends for new rows. Each property setter writes here as
		/// well as to the current row.
		/// </summary>
		public Dictionary<string, object> param = new Dictionary<string, object>();

		/// <summary>
		/// Column names the property accessors use to index currentRow; each matches the parameter
		/// name the constructor registers after the base prefix.
		/// </summary>
		public class ColumnNames
		{
			public const string ID = "ID";
			public const string BANK_ID = "BANK_ID";
			public const string BANK_BRANCH = "BANK_BRANCH";
			public const string BankName = "BankName";
			public const string BankGroup = "BankGroup";
			public const string PhoneNumber = "PhoneNumber";
			public const string FaxNumber = "FaxNumber";
			public const string Address1 = "Address1";
			public const string Address2 = "Address2";
			public const string Address3 = "Address3";
			public const string City = "City";
			public const string PostalCode = "PostalCode";
			public const string Country = "Country";
		}

		//constructor
		public _BANKMASTER()
		{
			// Registers a null value for each column under the base's parameter prefix, so
			// BankName is keyed as GetParamSyntax() + "BankName". Dictionary.Add throws on a
			// duplicate key, so this can run only once per instance.
			param.Add(base.GetParamSyntax() + "ID", null);
			param.Add(base.GetParamSyntax() + "BANK_ID", null);
			param.Add(base.GetParamSyntax() + "BANK_BRANCH", null);
			param.Add(base.GetParamSyntax() + "BankName", null);
			param.Add(base.GetParamSyntax() + "BankGroup", null);
			param.Add(base.GetParamSyntax() + "PhoneNumber", null);
			param.Add(base.GetParamSyntax() + "FaxNumber", null);
			param.Add(base.GetParamSyntax() + "Address1", null);
			param.Add(base.GetParamSyntax() + "Address2", null);
			param.Add(base.GetParamSyntax() + "Address3", null);
			param.Add(base.GetParamSyntax() + "City", null);
			param.Add(base.GetParamSyntax() + "PostalCode", null);
			param.Add(base.GetParamSyntax() + "Country", null);
		}

		/// <summary>
		/// The connection is left null, so GetConnection falls back to the base's active
		/// connection.
		/// </summary>
		public _BANKMASTER(IDbTransaction transaction)
			: this()
		{
			this.transaction = transaction;
		}

		public _BANKMASTER(IDbConnection connection, IDbTransaction transaction)
			: this()
		{
			this.transaction = transaction;
			this.connection = connection;
		}

		/// <summary>
		/// Sets ID to 0 and every text column to an empty string. Save calls this after a
		/// successful update, so the next new row starts from these defaults and not from the last
		/// values written.
		/// </summary>
		public virtual void InitializeParam()
		{
			param[base.GetParamSyntax() + "ID"] = 0;
			param[base.GetParamSyntax() + "BANK_ID"] = "";
			param[base.GetParamSyntax() + "BANK_BRANCH"] = "";
			param[base.GetParamSyntax() + "BankName"] = "";
			param[base.GetParamSyntax() + "BankGroup"] = "";
			param[base.GetParamSyntax() + "PhoneNumber"] = "";
			param[base.GetParamSyntax() + "FaxNumber"] = "";
			param[base.GetParamSyntax() + "Address1"] = "";
			param[base.GetParamSyntax() + "Address2"] = "";
			param[base.GetParamSyntax() + "Address3"] = "";
			param[base.GetParamSyntax() + "City"] = "";
			param[base.GetParamSyntax() + "PostalCode"] = "";
			param[base.GetParamSyntax() + "Country"] = "";
		}

		/// <summary>
		/// Appends a blank row to table 0 and makes it current. Its state is Added, so the next
		/// Save issues an insert for it.
		/// </summary>
		public virtual void AddNew()
		{
			// Only the first call needs to build the schema; later calls reuse table 0.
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

			currentRow = dataSet.Tables[0].NewRow();
			dataSet.Tables[0].Rows.Add(currentRow);
		}

		/// <summary>
		/// Appends every BankMaster row to table 0. The result reflects all rows in table 0, so
		/// rows kept from an earlier load also make it true.
		/// </summary>
		public virtual bool LoadAll()
		{
			var rv = false;
			dataAdapter = GetAdapter("SELECT * FROM BankMaster;", GetConnectString);
			dataAdapter.SelectCommand.Transaction = GetTransaction();
			dataAdapter.SelectCommand.Connection = GetConnection();

			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				rv = true;
			}

			// Replaces currentRow with the first DefaultView row and readies MoveNext to move to
			// the second.
			Rewind();
			return rv;
		}

		/// <summary>
		/// Appends the row with the matching ID to table 0 and makes it current; rows from earlier
		/// loads stay in the table.
		/// </summary>
		public virtual bool LoadByKey(int ID)
		{
			bool rv = false;
			// This local dictionary hides the param field, so the lookup value never reaches the
			// values Save uses, and the Clear below empties only this copy.
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(base.GetParamSyntax() + "ID", ID);
			IDbCommand cmd = CreateParameters(param);
			cmd.Connection = GetConnection();
			cmd.Transaction = GetTransaction();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = $"SELECT *, (BANKNAME + BANK_BRANCH) AS BANKANDBRANCH FROM BankMaster WHERE ID = {GetParamSyntax()}ID;";
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;
			int filled = dataAdapter.Fill(dataSet);

			if (filled > 0)
			{
				// Fill appends rows, so the first fetched row sits at Count minus filled. With 3
				// rows already held and 1 filled, Count is 4 and index 3 is the fetched row.
				currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - filled];
				rv = true;
			}
			param.Clear();
			return rv;
		}


		/// <summary>
		/// Works like the ID lookup but matches on the BANK_ID and BANK_BRANCH pair, which is the
		/// same pair the update and delete commands match on.
		/// </summary>
		public virtual bool LoadByKey(string BANK_ID, string BANK_BRANCH)
		{
			bool rv = false;
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(base.GetParamSyntax() + "BANK_ID", BANK_ID);
			param.Add(base.GetParamSyntax() + "BANK_BRANCH", BANK_BRANCH);
			IDbCommand cmd = CreateParameters(param);
			cmd.Connection = GetConnection();
			cmd.Transaction = GetTransaction();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = $"SELECT *, (BANKNAME + BANK_BRANCH) AS BANKANDBRANCH FROM BankMaster WHERE BANK_ID = {GetParamSyntax()}BANK_ID AND BANK_BRANCH = {GetParamSyntax()}BANK_BRANCH;";
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;
			int filled = dataAdapter.Fill(dataSet);

			if (filled > 0)
			{
				currentRow = dataSet.Tables[0].Rows[dataSet.Tables[0].Rows.Count - filled];
				rv = true;
			}
			param.Clear();
			return rv;
		}

		/// <summary>
		/// Builds the insert command from the param values and the update and delete commands from
		/// each row's own values. Each command is built only when table 0 holds at least one row in
		/// that state.
		/// </summary>
		public virtual void Save()
		{
			bool hasInsert = false;
			bool hasUpdate = false;
			bool hasDelete = false;

			try
			{
				if (dataSet.Tables[0].Rows.Count > 0)
				{
					// check what commands to generate
					// the insert command will be generated if you add a new row
					// the updated commman will be generated when you modify a value
					// the delete command will be generated when you delete the current row
					foreach (DataRow row in dataSet.Tables[0].Rows)
					{
						switch (row.RowState)
						{
							case DataRowState.Added:
								hasInsert = true;
								break;
							case DataRowState.Modified:
								hasUpdate = true;
								break;
							case DataRowState.Deleted:
								hasDelete = true;
								break;
						}
					}
				}

				dataAdapter = GetAdapter();

				if (hasInsert)
				{
					dataAdapter.InsertCommand = CreateInsertCommand(param);
					dataAdapter.InsertCommand.Connection = GetConnection();
					dataAdapter.InsertCommand.Transaction = GetTransaction();
				}

				if (hasUpdate)
				{
					dataAdapter.UpdateCommand = CreateUpdateCommand(param);
					dataAdapter.UpdateCommand.Connection = GetConnection();
					dataAdapter.UpdateCommand.Transaction = GetTransaction();
				}

				if (hasDelete)
				{
					dataAdapter.DeleteCommand = CreateDeleteCommand(param);
					dataAdapter.DeleteCommand.Connection = GetConnection();
					dataAdapter.DeleteCommand.Transaction = GetTransaction();
				}

				// The update and delete commands match rows on each row's original BANK_ID and
				// BANK_BRANCH values.
				dataAdapter.Update(dataSet);
				// Skipped when Update throws, so param keeps the values of the failed save.
				InitializeParam();

			}
			catch (Exception er)
			{
				// Rethrows as a plain Exception with only the message text; the original exception
				// is not attached as the inner exception.
				throw new Exception("Error found with details: \n\t" + er.Message);

			}
		}

		/// <summary>
		/// Marks currentRow as Deleted, or drops it at once if it was Added and never saved. The
		/// database row is removed only at the next Save.
		/// </summary>
		public virtual void DeleteCurrentRow()
		{
			if (currentRow != null)
			{
				currentRow.Delete();
			}
		}

		/// <summary>
		/// Reports the state Save will act on for the current row, or Detached when no row is
		/// current.
		/// </summary>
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

		/// <summary>
		/// DefaultView leaves out rows marked Deleted, so this count can be smaller than
		/// Rows.Count.
		/// </summary>
		public int RowCount
		{
			get
			{
				int rowCount = 0;
				if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
				{
					rowCount = dataSet.Tables[0].DefaultView.Count;
				}
				return rowCount;
			}
		}

		/// <summary>
		/// Puts the cursor on the first visible row, or leaves currentRow null when the view is
		/// empty. Iterate with Rewind and then a do/while on MoveNext, because MoveNext steps past
		/// the row that Rewind selected.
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
					DataRowView drv = enumerator.Current as DataRowView;
					currentRow = drv.Row;
				}
			}
		}

		public bool MoveNext()
		{
			bool returnValue = false;

			// Returns false when Rewind has not run; once the view is used up, currentRow stays on
			// the last row.
			if (enumerator != null)
			{
				if (enumerator.MoveNext())
				{
					DataRowView drv = enumerator.Current as DataRowView;
					currentRow = drv.Row;
					returnValue = true;
				}
			}

			return returnValue;
		}

		/// <summary>
		/// DataSet.Clear removes rows but keeps tables, so the result is true once a load or AddNew
		/// has created table 0 and false before that.
		/// </summary>
		public bool ClearDataSet()
		{
			bool returnValue = false;

			dataSet.Clear();

			if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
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


		public IDbConnection GetConnection()
		{
			IDbConnection cn;

			// get the connection from this instance (if it has been set)
			// otherwise the active connection is used
			if (this.connection != null)
				cn = this.connection;
			else
				cn = base.ActiveConnection;

			return cn;
		}
		public IDbTransaction GetTransaction()
		{
			return transaction;
		}

		/// <summary>
		/// Every value comes from param, so the insert carries what the setters last wrote. ID has
		/// no setter: it goes as null on a new instance, or as 0 after InitializeParam.
		/// </summary>
		protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
		{
			IDbCommand cmd = CreateParameters(param); ;
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = $"INSERT INTO BankMaster(ID, BANK_ID, BANK_BRANCH, BankName, BankGroup, PhoneNumber, FaxNumber, Address1, Address2, Address3, City, PostalCode, Country) VALUES ({GetParamSyntax()}ID, {GetParamSyntax()}BANK_ID, {GetParamSyntax()}BANK_BRANCH, {GetParamSyntax()}BankName, {GetParamSyntax()}BankGroup, {GetParamSyntax()}PhoneNumber, {GetParamSyntax()}FaxNumber, {GetParamSyntax()}Address1, {GetParamSyntax()}Address2, {GetParamSyntax()}Address3, {GetParamSyntax()}City, {GetParamSyntax()}PostalCode, {GetParamSyntax()}Country);";
			return cmd;
		}

		/// <summary>
		/// BindToColumns receives DataRowVersion.Current for the SET values. The WHERE clause uses
		/// OLD_BANK_ID and OLD_BANK_BRANCH, which AddOriginalParameter ties to the BANK_ID and
		/// BANK_BRANCH columns.
		/// </summary>
		protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
		{
			IDbCommand cmd = CreateParameters(ResetDictionaryNulls(param));
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = $"UPDATE BankMaster SET ID={GetParamSyntax()}ID, BANK_ID={GetParamSyntax()}BANK_ID, BANK_BRANCH={GetParamSyntax()}BANK_BRANCH, BankName={GetParamSyntax()}BankName, BankGroup={GetParamSyntax()}BankGroup, PhoneNumber={GetParamSyntax()}PhoneNumber, FaxNumber={GetParamSyntax()}FaxNumber, Address1={GetParamSyntax()}Address1, Address2={GetParamSyntax()}Address2, Address3={GetParamSyntax()}Address3, City={GetParamSyntax()}City, PostalCode={GetParamSyntax()}PostalCode, Country={GetParamSyntax()}Country WHERE BANK_ID={GetParamSyntax()}OLD_BANK_ID AND BANK_BRANCH={GetParamSyntax()}OLD_BANK_BRANCH;";
			BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Current);
			AddOriginalParameter(cmd, "OLD_BANK_ID", "BANK_ID");
			AddOriginalParameter(cmd, "OLD_BANK_BRANCH", "BANK_BRANCH");
			return cmd;
		}

		/// <summary>
		/// Binds with DataRowVersion.Original because a Deleted row has no Current version to read.
		/// </summary>
		protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
		{
			IDbCommand cmd = CreateParameters(ResetDictionaryNulls(param));
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = $"DELETE FROM BankMaster WHERE BANK_ID={GetParamSyntax()}BANK_ID AND  BANK_BRANCH={GetParamSyntax()}BANK_BRANCH;";
			BindToColumns(cmd, dataSet.Tables[0], DataRowVersion.Original);
			return cmd;
		}

		/// <summary>
		/// Read-only. It returns 0 when no row is current or the value is not an int, because the
		/// failed cast's exception is caught.
		/// </summary>
		public virtual int ID
		{
			get
			{
				try { return (int)currentRow[ColumnNames.ID]; }
				catch { return 0; }
			}
		}

		/// <summary>
		/// The getter returns an empty string when no row is current or the column holds DBNull,
		/// because the cast throws and is caught. The setter writes the row first, so with no
		/// current row it throws before param changes. The string properties below follow the same
		/// pattern.
		/// </summary>
		public virtual string BANK_ID
		{
			get
			{
				try { return (string)currentRow[ColumnNames.BANK_ID]; }
				catch { return ""; }
			}
			set
			{
				currentRow[ColumnNames.BANK_ID] = value;
				param[base.GetParamSyntax() + ColumnNames.BANK_ID] = value;
			}
		}

		public virtual string BANK_BRANCH
		{
			get
			{
				try { return (string)currentRow[ColumnNames.BANK_BRANCH]; }
				catch { return ""; }
			}
			set
			{
				currentRow[ColumnNames.BANK_BRANCH] = value;
				param[base.GetParamSyntax() + ColumnNames.BANK_BRANCH] = value;
			}
		}

		public virtual string BankName
		{
			get
			{
				try { return (string)currentRow[ColumnNames.BankName]; }
				catch { return ""; }
			}
			set
			{
				currentRow[ColumnNames.BankName] = value;
				param[base.GetParamSyntax() + ColumnNames.BankName] = value;
			}
		}

		public virtual string BankGroup
		{
			get
			{
				try { return (string)currentRow[ColumnNames.BankGroup]; }
				catch { return ""; }
			}
			set
			{
				currentRow[ColumnNames.BankGroup] = value;
				param[base.GetParamSyntax() + ColumnNames.BankGroup] = value;
			}
		}

		public virtual string PhoneNumber
		{
			get
			{
				try { return (string)currentRow[ColumnNames.PhoneNumber]; }
				catch { return ""; }
			}
			set
			{
				currentRow[ColumnNames.PhoneNumber] = value;
				param[base.GetParamSyntax() + ColumnNames.PhoneNumber] = value;
			}
		}

		public virtual string FaxNumber
		{
			get
			{
				try { return (string)currentRow[ColumnNames.FaxNumber]; }
				catch { return ""; }
			}
			set
			{
				currentRow[ColumnNames.FaxNumber] = value;
				param[base.GetParamSyntax() + ColumnNames.FaxNumber] = value;
			}
		}

		public virtual string Address1
		{
			get
			{
				try { return (string)currentRow[ColumnNames.Address1]; }
				catch { return ""; }
			}
			set
			{
				currentRow[ColumnNames.Address1] = value;
				param[base.GetParamSyntax() + ColumnNames.Address1] = value;
			}
		}

		public virtual string Address2
		{
			get
			{
				try { return (string)currentRow[ColumnNames.Address2]; }
				catch { return ""; }
			}
			set
			{
				currentRow[ColumnNames.Address2] = value;
				param[base.GetParamSyntax() + ColumnNames.Address2] = value;
			}
		}

		public virtual string Address3
		{
			get
			{
				try { return (string)currentRow[ColumnNames.Address3]; }
				catch { return ""; }
			}
			set
			{
				currentRow[ColumnNames.Address3] = value;
				param[base.GetParamSyntax() + ColumnNames.Address3] = value;
			}
		}

		public virtual string City
		{
			get
			{
				try { return (string)currentRow[ColumnNames.City]; }
				catch { return ""; }
			}
			set
			{
				currentRow[ColumnNames.City] = value;
				param[base.GetParamSyntax() + ColumnNames.City] = value;
			}
		}

		public virtual string PostalCode
		{
			get
			{
				try { return (string)currentRow[ColumnNames.PostalCode]; }
				catch { return ""; }
			}
			set
			{
				currentRow[ColumnNames.PostalCode] = value;
				param[base.GetParamSyntax() + ColumnNames.PostalCode] = value;
			}
		}

		/// <summary>
		/// The last column, handled like the other string properties: an insert gets its value from
		/// param, while update and delete read it from the row.
		/// </summary>
		public virtual string Country
		{
			get
			{
				try { return (string)currentRow[ColumnNames.Country]; }
				catch { return ""; }
			}
			set
			{
				currentRow[ColumnNames.Country] = value;
				param[base.GetParamSyntax() + ColumnNames.Country] = value;
			}
		}

	}
}
