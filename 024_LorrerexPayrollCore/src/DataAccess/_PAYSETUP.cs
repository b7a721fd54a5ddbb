/*
 * Reads and writes rows of the PAYSETUP table through an ADO.NET DataSet, keeping one current row
 * that the typed properties read from and write to. Each property setter also copies its value
 * into the param dictionary, and Save builds insert, update and delete commands from that
 * dictionary before handing the dataset's changes to a data adapter. A typical sequence is:
 * construct, optionally with a transaction and connection; load rows or call AddNew; move with
 * Rewind and MoveNext; assign properties; then Save, which resets param to defaults once the
 * update succeeds. All queries run on the connection and transaction returned by GetConnection and
 * GetTransaction.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
	public class _PAYSETUP : myDBConnect
	{
	/// <summary>
	/// Null unless passed to a constructor or assigned; every command built in this class is given
	/// this value as its transaction.
	/// </summary>
	public IDbTransaction transaction;
	/// <summary>
	/// Replaced on each load, on Save and on the first AddNew, so it holds the adapter from the
	/// latest of those calls.
	/// </summary>
	public IDbDataAdapter dataAdapter;
	public IDbConnection connection;
	/// <summary>
	/// Row that every property reads and writes; it stays null until AddNew, a load that finds
	/// rows, or Rewind on a non-empty view sets it.
	/// </summary>
	private DataRow currentRow = null;
	/// <summary>
	/// Walks the table's DefaultView; only Rewind sets it, and MoveNext advances it.
	/// </summary>
	private IEnumerator enumerator = null;
	/// <summary>
	/// The always-false condition returns no rows but still gives Fill the table's columns, so
	/// AddNew can create rows with the right schema without reading any data.
	/// </summary>
	private string SelectSQL = "SELECT * FROM PAYSETUP WHERE 1=0";
	protected DataSet dataSet = new DataSet();

	/// <summary>
	/// Keys are GetParamSyntax() followed by a column name; the values become command parameters
	/// for inserts and updates, so each key must match a placeholder in the SQL text.
	/// </summary>
	public Dictionary<string, object> param = new Dictionary<string, object>();

	/// <summary>
	/// Constants matching the column names that the SQL strings, param keys and properties spell
	/// out literally; renaming a column means changing all of those places.
	/// </summary>
	public class ColumnNames
	{
		public const string PAYCODE = "PAYCODE";
		public const string TRAN_TYPE = "TRAN_TYPE";
		public const string CPF = "CPF";
		public const string TAX = "TAX";
		public const string GRP = "GRP";
		public const string GRP_FORMULA = "GRP_FORMULA";
		public const string NPL = "NPL";
		public const string SDF = "SDF";
		public const string PAY_UNION = "PAY_UNION";
		public const string NSP = "NSP";
		public const string NSP_ALLOW = "NSP_ALLOW";
		public const string GROSS_WAGE = "GROSS_WAGE";
		public const string MSO = "MSO";
		public const string BACK_ALLOW = "BACK_ALLOW";
		public const string NON_PAYROLL = "NON_PAYROLL";
		public const string RATE = "RATE";
		public const string OT_TYPE = "OT_TYPE";
		public const string FACTOR = "FACTOR";
		public const string MIN_OT = "MIN_OT";
		public const string DESCR = "DESCR";
		public const string PRO_RATE_FLG = "PRO_RATE_FLG";
		public const string BENEFIT_IN_KIND = "BENEFIT_IN_KIND";
	}

	/// <summary>
	/// Registers all 22 keys with null so that param already holds every placeholder the insert and
	/// update SQL name before any value is assigned.
	/// </summary>
	public _PAYSETUP()
	{
		param.Add(GetParamSyntax()+"PAYCODE", null);
		param.Add(GetParamSyntax()+"TRAN_TYPE", null);
		param.Add(GetParamSyntax()+"CPF", null);
		param.Add(GetParamSyntax()+"TAX", null);
		param.Add(GetParamSyntax()+"GRP", null);
		param.Add(GetParamSyntax()+"GRP_FORMULA", null);
		param.Add(GetParamSyntax()+"NPL", null);
		param.Add(GetParamSyntax()+"SDF", null);
		param.Add(GetParamSyntax()+"PAY_UNION", null);
		param.Add(GetParamSyntax()+"NSP", null);
		param.Add(GetParamSyntax()+"NSP_ALLOW", null);
		param.Add(GetParamSyntax()+"GROSS_WAGE", null);
		param.Add(GetParamSyntax()+"MSO", null);
		param.Add(GetParamSyntax()+"BACK_ALLOW", null);
		param.Add(GetParamSyntax()+"NON_PAYROLL", null);
		param.Add(GetParamSyntax()+"RATE", null);
		param.Add(GetParamSyntax()+"OT_TYPE", null);
		param.Add(GetParamSyntax()+"FACTOR", null);
		param.Add(GetParamSyntax()+"MIN_OT", null);
		param.Add(GetParamSyntax()+"DESCR", null);
		param.Add(GetParamSyntax()+"PRO_RATE_FLG", null);
		param.Add(GetParamSyntax()+"BENEFIT_IN_KIND", null);
	}

	/// <summary>
	/// Chains to the parameterless constructor so param is populated before the transaction is
	/// stored.
	/// </summary>
	public _PAYSETUP(IDbTransaction transaction) : this()
	{
		this.transaction = transaction;
	}

	/// <summary>
	/// An explicit connection given here takes precedence over the base class's ActiveConnection in
	/// GetConnection.
	/// </summary>
	public _PAYSETUP(IDbTransaction transaction, IDbConnection connection) : this()
	{
		this.transaction = transaction;
		this.connection = connection;
	}

	/// <summary>
	/// Resets every parameter to a default: an empty string for text columns and 0 for TAX and
	/// RATE, matching the fallbacks the getters return.
	/// </summary>
	public virtual void InitializeParam()
	{
		param[GetParamSyntax()+"PAYCODE"] = "";
		param[GetParamSyntax()+"TRAN_TYPE"] = "";
		param[GetParamSyntax()+"CPF"] = "";
		param[GetParamSyntax()+"TAX"] = 0;
		param[GetParamSyntax()+"GRP"] = "";
		param[GetParamSyntax()+"GRP_FORMULA"] = "";
		param[GetParamSyntax()+"NPL"] = "";
		param[GetParamSyntax()+"SDF"] = "";
		param[GetParamSyntax()+"PAY_UNION"] = "";
		param[GetParamSyntax()+"NSP"] = "";
		param[GetParamSyntax()+"NSP_ALLOW"] = "";
		param[GetParamSyntax()+"GROSS_WAGE"] = "";
		param[GetParamSyntax()+"MSO"] = "";
		param[GetParamSyntax()+"BACK_ALLOW"] = "";
		param[GetParamSyntax()+"NON_PAYROLL"] = "";
		param[GetParamSyntax()+"RATE"] = 0;
		param[GetParamSyntax()+"OT_TYPE"] = "";
		param[GetParamSyntax()+"FACTOR"] = "";
		param[GetParamSyntax()+"MIN_OT"] = "";
		param[GetParamSyntax()+"DESCR"] = "";
		param[GetParamSyntax()+"PRO_RATE_FLG"] = "";
		param[GetParamSyntax()+"BENEFIT_IN_KIND"] = "";
	}

	/// <summary>
	/// Appends a blank row to table 0 and makes it current; its columns stay DBNull until
	/// properties are set.
	/// </summary>
	public virtual void AddNew()
	{
		// Only a call on a dataset without any table runs the schema-only query; later calls, or
		// calls after a load, reuse the existing table.
		if (dataSet.Tables.Count == 0)
		{
	 IDbCommand cm = GetCommand();
			cm.Connection = GetConnection();
			cm.CommandType = CommandType.Text;
			cm.Transaction = GetTransaction();
			cm.CommandText = SelectSQL;

			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cm;
			dataAdapter.Fill(dataSet);
		}

		currentRow = dataSet.Tables[0].NewRow();
		dataSet.Tables[0].Rows.Add(currentRow);
	}



	/// <summary>
	/// Fills the dataset with every PAYSETUP row and positions on the first one, returning false
	/// when the table is empty.
	/// </summary>
	public virtual bool LoadAll()
	{
		bool ret = false;
		dataAdapter = GetAdapter("SELECT * FROM PAYSETUP;", GetConnectString);
		// Replacing the command's transaction and connection makes the query run on the same ones
		// as the other methods.
		dataAdapter.SelectCommand.Transaction = GetTransaction();
		dataAdapter.SelectCommand.Connection = GetConnection();

		// Fill adds to the existing table rather than replacing it, so rows from an earlier load
		// stay unless ClearDataSet is called first.
		dataAdapter.Fill(dataSet);

		if (dataSet.Tables[0].Rows.Count > 0)
		{
			currentRow = dataSet.Tables[0].Rows[0];
			ret = true;
		}
		// Rewind sets up the enumerator so MoveNext can step through the rest; it picks the first
		// row of the DefaultView, which leaves out deleted rows.
		Rewind();
		return ret;
	}


	/// <summary>
	/// Loads rows whose PAYCODE equals the argument exactly and makes the first row of table 0
	/// current; the result is true whenever table 0 has any rows, which can include rows from
	/// earlier loads.
	/// </summary>
	public virtual bool LoadByKey(string PAYCODE)
	{
		bool ret = false;
		Dictionary<string, object> paramFilter = new Dictionary<string, object>();
		paramFilter.Add(GetParamSyntax()+"PAYCODE", PAYCODE);

	 IDbCommand cm = CreateParameters(paramFilter);
		cm.Connection = GetConnection();
		cm.Transaction = GetTransaction();

		cm.CommandType = CommandType.Text;
		cm.CommandText = "SELECT * FROM PAYSETUP WHERE PAYCODE = "+GetParamSyntax()+"PAYCODE;";

		dataAdapter = GetAdapter();
		dataAdapter.SelectCommand = cm;
		dataAdapter.Fill(dataSet);

		// This does not reset the enumerator, so call Rewind before iterating with MoveNext.
		if (dataSet.Tables[0].Rows.Count > 0)
		{
			currentRow = dataSet.Tables[0].Rows[0];
			ret = true;
		}

		paramFilter.Clear();
		return ret;
	}
	/// <summary>
	/// Matches by substring: the code is wrapped in percent signs, so "OT" becomes "%OT%" and
	/// matches any code containing OT.
	/// </summary>
	public virtual bool LoadByKey(string PAYCODE,int VALUE)
	{
		bool ret = false;
		Dictionary<string, object> paramFilter = new Dictionary<string, object>();
		paramFilter.Add(GetParamSyntax()+"PAYCODE", "%"+PAYCODE+"%");

	 IDbCommand cm = CreateParameters(paramFilter);
		cm.Connection = GetConnection();
		cm.Transaction = GetTransaction();

		cm.CommandType = CommandType.Text;
		cm.CommandText = "SELECT * FROM PAYSETUP WHERE PAYCODE LIKE "+GetParamSyntax()+"PAYCODE;";

		dataAdapter = GetAdapter();
		dataAdapter.SelectCommand = cm;
		dataAdapter.Fill(dataSet);

		if (dataSet.Tables[0].Rows.Count > 0)
		{
			currentRow = dataSet.Tables[0].Rows[0];
			ret = true;
		}

		paramFilter.Clear();
		return ret;
	}

	/// <summary>
	/// Writes the added, modified and deleted rows of table 0 back to the database, creating only
	/// the commands those row states call for.
	/// </summary>
	public virtual void Save()
	{
		bool added = false;
		bool modified = false;
		bool deleted = false;

		try
		{
			// Indexing table 0 throws when the dataset has no table yet, for example before any
			// load or AddNew; the catch below rewraps that like any other failure.
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				foreach (DataRow row in dataSet.Tables[0].Rows)
				{
					switch (row.RowState)
					{
						case DataRowState.Added:
							added = true;
							break;
						case DataRowState.Modified:
							modified = true;
							break;
						case DataRowState.Deleted:
							deleted = true;
							break;
					}
				}
			}
           
			dataAdapter = GetAdapter();
			if (added)
			{
				// The insert and update bind their values from param, which holds the values most
				// recently assigned through the property setters. They do not read the values of
				// each individual row; the delete reads each deleted row's PAYCODE.
				dataAdapter.InsertCommand = CreateInsertCommand(param);
				dataAdapter.InsertCommand.Connection = GetConnection();
				dataAdapter.InsertCommand.Transaction = GetTransaction();
			}

			if (modified)
			{
				dataAdapter.UpdateCommand = CreateUpdateCommand(param);
				dataAdapter.UpdateCommand.Connection = GetConnection();
				dataAdapter.UpdateCommand.Transaction = GetTransaction();
			}
			if (deleted)
			{
				dataAdapter.DeleteCommand = CreateDeleteCommand(ResetDictionaryNulls(param));
				dataAdapter.DeleteCommand.Connection = GetConnection();
				dataAdapter.DeleteCommand.Transaction = GetTransaction();
			}

			// The adapter runs the matching command for each changed row and by default accepts
			// the changes, so the rows become Unchanged afterwards.
			dataAdapter.Update(dataSet);


			// Runs only after Update succeeds, so after a failure param still holds the assigned
			// values.
			InitializeParam();
		}
		catch (Exception ex)
		{
			// Only the message of the original exception is carried over; its type and stack trace
			// are not attached.
			throw new Exception("Error found with details: \n\t" + ex.Message);
		}
	}

	/// <summary>
	/// Prefers the connection given to the constructor and otherwise falls back to the base class's
	/// ActiveConnection.
	/// </summary>
	public IDbConnection GetConnection()
	{
		if (connection != null)
			return connection;
		else
			return this.ActiveConnection;
	}

	public IDbTransaction GetTransaction()
	{
		return transaction;
	}

	/// <summary>
	/// Only marks the row; the database delete happens in Save. A row still in the Added state is
	/// removed from the table outright instead, and nothing happens when no row is current.
	/// </summary>
	public virtual void DeleteCurrentRow()
	{
		if (currentRow != null)
		{
			currentRow.Delete();
		}
	}

	/// <summary>
	/// Returns Detached when no row is current; the dataset must already hold a table, since
	/// indexing table 0 otherwise throws.
	/// </summary>
	public DataRowState RowState()
	{
		if (dataSet.Tables[0] != null && currentRow != null)
		{
			return currentRow.RowState;
		}
		else
			return DataRowState.Detached;
	}

	/// <summary>
	/// Counts the rows visible in the DefaultView, which leaves out rows marked deleted, so
	/// deleting a loaded row lowers this by one while Rows.Count stays the same.
	/// </summary>
	public int RowCount
	{
		get 
		{
			int count = 0;
			if (dataSet.Tables[0] != null)
			{
				count = dataSet.Tables[0].DefaultView.Count;
			}
			return count;
		}
	}

	/// <summary>
	/// Resets navigation to the first visible row. Example with three rows: Rewind makes row 1
	/// current, MoveNext returns true twice for rows 2 and 3, then false.
	/// </summary>
	public void Rewind()
	{
		currentRow = null;
		enumerator = null;

		if (dataSet.Tables[0] != null)
		{
			// With an empty view, currentRow and the enumerator stay null, so the getters fall
			// back to their defaults and MoveNext returns false.
			if (dataSet.Tables[0].DefaultView.Count > 0)
			{
				enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
				enumerator.MoveNext();

				DataRowView rowView = (DataRowView)enumerator.Current;
				currentRow = rowView.Row;
			}
		}
	}

	/// <summary>
	/// When no further row exists, currentRow is left on the last row rather than cleared.
	/// </summary>
	public bool MoveNext()
	{
		bool ret = false;
		if (enumerator != null && enumerator.MoveNext())
		{
			DataRowView rowView = (DataRowView)enumerator.Current;
			currentRow = rowView.Row;
			ret = true;
		}
		return ret;
	}

	/// <summary>
	/// Removes all rows from every table but keeps the tables and their columns; currentRow and the
	/// enumerator are left as they are, so call Rewind, AddNew or a load before using the
	/// properties.
	/// </summary>
	public bool ClearDataSet()
	{
		bool Clear = false;
		dataSet.Clear();
		// Returns false when the dataset has no table at all, which is the case before any load or
		// AddNew.
		if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
			Clear = true;

		return Clear;
	}

	/// <summary>
	/// Returns the same DataSet instance this class works on, so changes made through it take part
	/// in the next Save.
	/// </summary>
	public DataSet GetDataSet
	{
		get { return dataSet; }
	}


	/// <summary>
	/// The column list and the placeholder list follow the same order, and each placeholder name
	/// must match a key in param.
	/// </summary>
	protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
	{
		IDbCommand cm = CreateParameters(param);
		cm.CommandType = CommandType.Text;
		cm.CommandText = "INSERT INTO PAYSETUP(PAYCODE, TRAN_TYPE, CPF, TAX, GRP, GRP_FORMULA, NPL, SDF, PAY_UNION, NSP, NSP_ALLOW, GROSS_WAGE, MSO, BACK_ALLOW, NON_PAYROLL, RATE, OT_TYPE, FACTOR, MIN_OT, DESCR, PRO_RATE_FLG, BENEFIT_IN_KIND) VALUES (" + GetParamSyntax()+"PAYCODE, " + GetParamSyntax()+"TRAN_TYPE, " + GetParamSyntax()+"CPF, " + GetParamSyntax()+"TAX, " + GetParamSyntax()+"GRP, " + GetParamSyntax()+"GRP_FORMULA, " + GetParamSyntax()+"NPL, " + GetParamSyntax()+"SDF, " + GetParamSyntax()+"PAY_UNION, " + GetParamSyntax()+"NSP, " + GetParamSyntax()+"NSP_ALLOW, " + GetParamSyntax()+"GROSS_WAGE, " + GetParamSyntax()+"MSO, " + GetParamSyntax()+"BACK_ALLOW, " + GetParamSyntax()+"NON_PAYROLL, " + GetParamSyntax()+"RATE, " + GetParamSyntax()+"OT_TYPE, " + GetParamSyntax()+"FACTOR, " + GetParamSyntax()+"MIN_OT, " + GetParamSyntax()+"DESCR, " + GetParamSyntax()+"PRO_RATE_FLG, " + GetParamSyntax()+"BENEFIT_IN_KIND);";


		return cm;
	}

	protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
	{
		IDbCommand cm = CreateParameters(param);
		cm.CommandType = CommandType.Text;
		// The WHERE clause reads the same PAYCODE parameter as the SET clause, so the row updated
		// is the one whose code equals the current param value.
		cm.CommandText = "UPDATE PAYSETUP SET PAYCODE="+GetParamSyntax()+"PAYCODE, TRAN_TYPE="+GetParamSyntax()+"TRAN_TYPE, CPF="+GetParamSyntax()+"CPF, TAX="+GetParamSyntax()+"TAX, GRP="+GetParamSyntax()+"GRP, GRP_FORMULA="+GetParamSyntax()+"GRP_FORMULA, NPL="+GetParamSyntax()+"NPL, SDF="+GetParamSyntax()+"SDF, PAY_UNION="+GetParamSyntax()+"PAY_UNION, NSP="+GetParamSyntax()+"NSP, NSP_ALLOW="+GetParamSyntax()+"NSP_ALLOW, GROSS_WAGE="+GetParamSyntax()+"GROSS_WAGE, MSO="+GetParamSyntax()+"MSO, BACK_ALLOW="+GetParamSyntax()+"BACK_ALLOW, NON_PAYROLL="+GetParamSyntax()+"NON_PAYROLL, RATE="+GetParamSyntax()+"RATE, OT_TYPE="+GetParamSyntax()+"OT_TYPE, FACTOR="+GetParamSyntax()+"FACTOR, MIN_OT="+GetParamSyntax()+"MIN_OT, DESCR="+GetParamSyntax()+"DESCR, PRO_RATE_FLG="+GetParamSyntax()+"PRO_RATE_FLG, BENEFIT_IN_KIND="+GetParamSyntax()+"BENEFIT_IN_KIND WHERE PAYCODE="+GetParamSyntax()+"PAYCODE;";


		return cm;
	}

	/// <summary>
	/// Deletion is keyed on the original PAYCODE of each deleted row.
	/// </summary>
	protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
	{
		IDbCommand cm = CreateParameters(param);
		cm.CommandType = CommandType.Text;
		cm.CommandText = "DELETE FROM PAYSETUP WHERE PAYCODE="+GetParamSyntax()+"PAYCODE;";
		BindToColumns(cm, dataSet.Tables[0], DataRowVersion.Original);

		return cm;
	}

	/// <summary>
	/// Each getter casts the current row's value and returns an empty string when there is no
	/// current row, the value is DBNull or the cast fails; each setter writes the row first and
	/// then param, so a failed row assignment leaves param unchanged.
	/// </summary>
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
		// Throws when no row is current, because the row is written before param; call AddNew or a
		// load first.
		set
		{
			currentRow["PAYCODE"] = value;
			param[GetParamSyntax()+"PAYCODE"] = value;
		}
	}

	public virtual string TRAN_TYPE
	{
		get 	
		{
			try
			{
				return (string)currentRow["TRAN_TYPE"];
			}
			catch
			{
				return "";
			}
		}
		set
		{
			currentRow["TRAN_TYPE"] = value;
			param[GetParamSyntax()+"TRAN_TYPE"] = value;
		}
	}

	public virtual string CPF
	{
		get 	
		{
			try
			{
				return (string)currentRow["CPF"];
			}
			catch
			{
				return "";
			}
		}
		set
		{
			currentRow["CPF"] = value;
			param[GetParamSyntax()+"CPF"] = value;
		}
	}

	/// <summary>
	/// The unboxing cast only succeeds when the column holds an int; DBNull or any other numeric
	/// type, such as a decimal or a short, reads as 0.
	/// </summary>
	public virtual int TAX
	{
		get 	
		{
			try
			{
				return (int)currentRow["TAX"];
			}
			catch
			{
				return 0;
			}
		}
		set
		{
			currentRow["TAX"] = value;
			param[GetParamSyntax()+"TAX"] = value;
		}
	}

	public virtual string GRP
	{
		get 	
		{
			try
			{
				return (string)currentRow["GRP"];
			}
			catch
			{
				return "";
			}
		}
		set
		{
			currentRow["GRP"] = value;
			param[GetParamSyntax()+"GRP"] = value;
		}
	}

	public virtual string GRP_FORMULA
	{
		get 	
		{
			try
			{
				return (string)currentRow["GRP_FORMULA"];
			}
			catch
			{
				return "";
			}
		}
		set
		{
			currentRow["GRP_FORMULA"] = value;
			param[GetParamSyntax()+"GRP_FORMULA"] = value;
		}
	}

	public virtual string NPL
	{
		get 	
		{
			try
			{
				return (string)currentRow["NPL"];
			}
			catch
			{
				return "";
			}
		}
		set
		{
			currentRow["NPL"] = value;
			param[GetParamSyntax()+"NPL"] = value;
		}
	}

	public virtual string SDF
	{
		get 	
		{
			try
			{
				return (string)currentRow["SDF"];
			}
			catch
			{
				return "";
			}
		}
		set
		{
			currentRow["SDF"] = value;
			param[GetParamSyntax()+"SDF"] = value;
		}
	}

	public virtual string PAY_UNION
	{
		get 	
		{
			try
			{
				return (string)currentRow["PAY_UNION"];
			}
			catch
			{
				return "";
			}
		}
		set
		{
			currentRow["PAY_UNION"] = value;
			param[GetParamSyntax()+"PAY_UNION"] = value;
		}
	}

	public virtual string NSP
	{
		get 	
		{
			try
			{
				return (string)currentRow["NSP"];
			}
			catch
			{
				return "";
			}
		}
		set
		{
			currentRow["NSP"] = value;
			param[GetParamSyntax()+"NSP"] = value;
		}
	}

	public virtual string NSP_ALLOW
	{
		get 	
		{
			try
			{
				return (string)currentRow["NSP_ALLOW"];
			}
			catch
			{
				return "";
			}
		}
		set
		{
			currentRow["NSP_ALLOW"] = value;
			param[GetParamSyntax()+"NSP_ALLOW"] = value;
		}
	}

	public virtual string GROSS_WAGE
	{
		get 	
		{
			try
			{
				return (string)currentRow["GROSS_WAGE"];
			}
			catch
			{
				return "";
			}
		}
		set
		{
			currentRow["GROSS_WAGE"] = value;
			param[GetParamSyntax()+"GROSS_WAGE"] = value;
		}
	}

	public virtual string MSO
	{
		get 	
		{
			try
			{
				return (string)currentRow["MSO"];
			}
			catch
			{
				return "";
			}
		}
		set
		{
			currentRow["MSO"] = value;
			param[GetParamSyntax()+"MSO"] = value;
		}
	}

	public virtual string BACK_ALLOW
	{
		get 	
		{
			try
			{
				return (string)currentRow["BACK_ALLOW"];
			}
			catch
			{
				return "";
			}
		}
		set
		{
			currentRow["BACK_ALLOW"] = value;
			param[GetParamSyntax()+"BACK_ALLOW"] = value;
		}
	}

	public virtual string NON_PAYROLL
	{
		get 	
		{
			try
			{
				return (string)currentRow["NON_PAYROLL"];
			}
			catch
			{
				return "";
			}
		}
		set
		{
			currentRow["NON_PAYROLL"] = value;
			param[GetParamSyntax()+"NON_PAYROLL"] = value;
		}
	}

	/// <summary>
	/// As with TAX, the cast requires the stored value to be exactly a double; a decimal or single
	/// column reads as 0, and so does DBNull.
	/// </summary>
	public virtual double RATE
	{
		get 	
		{
			try
			{
				return (double)currentRow["RATE"];
			}
			catch
			{
				return 0;
			}
		}
		set
		{
			currentRow["RATE"] = value;
			param[GetParamSyntax()+"RATE"] = value;
		}
	}

	public virtual string OT_TYPE
	{
		get 	
		{
			try
			{
				return (string)currentRow["OT_TYPE"];
			}
			catch
			{
				return "";
			}
		}
		set
		{
			currentRow["OT_TYPE"] = value;
			param[GetParamSyntax()+"OT_TYPE"] = value;
		}
	}

	/// <summary>
	/// Stored and bound as a string; a value of any other type in the row reads as an empty string.
	/// </summary>
	public virtual string FACTOR
	{
		get 	
		{
			try
			{
				return (string)currentRow["FACTOR"];
			}
			catch
			{
				return "";
			}
		}
		set
		{
			currentRow["FACTOR"] = value;
			param[GetParamSyntax()+"FACTOR"] = value;
		}
	}

	public virtual string MIN_OT
	{
		get 	
		{
			try
			{
				return (string)currentRow["MIN_OT"];
			}
			catch
			{
				return "";
			}
		}
		set
		{
			currentRow["MIN_OT"] = value;
			param[GetParamSyntax()+"MIN_OT"] = value;
		}
	}

	public virtual string DESCR
	{
		get 	
		{
			try
			{
				return (string)currentRow["DESCR"];
			}
			catch
			{
				return "";
			}
		}
		set
		{
			currentRow["DESCR"] = value;
			param[GetParamSyntax()+"DESCR"] = value;
		}
	}

	public virtual string PRO_RATE_FLG
	{
		get 	
		{
			try
			{
				return (string)currentRow["PRO_RATE_FLG"];
			}
			catch
			{
				return "";
			}
		}
		set
		{
			currentRow["PRO_RATE_FLG"] = value;
			param[GetParamSyntax()+"PRO_RATE_FLG"] = value;
		}
	}

	/// <summary>
	/// Last of the columns in the SQL lists; any new column needs a property like this one, a param
	/// key in the constructor, a default in InitializeParam and an entry in the insert and update
	/// text.
	/// </summary>
	public virtual string BENEFIT_IN_KIND
	{
		get 	
		{
			try
			{
				return (string)currentRow["BENEFIT_IN_KIND"];
			}
			catch
			{
				return "";
			}
		}
		set
		{
			currentRow["BENEFIT_IN_KIND"] = value;
			param[GetParamSyntax()+"BENEFIT_IN_KIND"] = value;
		}
	}
 
	}
}
