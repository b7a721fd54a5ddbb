/*
 * Holds rows of the YTDEMPL table in a DataSet and writes changes back through the ADO.NET data
 * interfaces. A caller fills the DataSet with LoadAll, LoadNearest or a LoadByKey overload, or
 * starts a row with AddNew. The caller then steps through rows with Rewind and MoveNext and reads
 * or sets columns through the typed properties, which all act on one current row. Save checks
 * which row states are present, builds only the commands those states need, runs the adapter's
 * Update, and then resets the parameter values to defaults. DeleteDirect1 runs its delete at once
 * and never touches the DataSet. Every command gets its connection from GetConnection and its
 * transaction from GetTransaction.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
	/// <summary>
	/// Wraps the YTDEMPL table: one DataSet, a current-row cursor over its first table, and a
	/// parameter dictionary that the property setters keep in step with the row. Save builds its
	/// insert values from that dictionary, and binds its update and delete to each row's columns.
	/// </summary>
	public class _MY_YTDEMPL: myDBConnect
	{
		/// <summary>
		/// Every command built here takes this transaction through GetTransaction. It stays null
		/// unless a constructor or the caller sets it.
		/// </summary>
		public System.Data.IDbTransaction transaction;
		/// <summary>
		/// Replaced with a fresh adapter by each load, by the first AddNew, by Save and by
		/// DeleteDirect1, so it holds whichever adapter the most recent operation used.
		/// </summary>
		public System.Data.IDbDataAdapter dataAdapter;
		/// <summary>
		/// When non-null, GetConnection returns this in place of ActiveConnection, so a caller can
		/// pin every command to a connection of its own.
		/// </summary>
		public System.Data.IDbConnection connection;
		/// <summary>
		/// The condition 1 = 0 never holds, so Fill returns YTDEMPL's columns with zero rows.
		/// AddNew relies on this to get a table schema before it adds a row.
		/// </summary>
		private string SelectSQL = "SELECT * FROM YTDEMPL WHERE 1 = 0";
		/// <summary>
		/// The row that every property getter and setter works on. It is null until a load finds
		/// rows, AddNew adds one, or Rewind lands on a row.
		/// </summary>
		private DataRow currentRow = null;
		/// <summary>
		/// Walks Tables[0].DefaultView. Rewind creates it and MoveNext advances it; LoadNearest and
		/// both LoadByKey overloads leave it as it was.
		/// </summary>
		private IEnumerator enumerator = null;
		/// <summary>
		/// Each Fill appends rows to Tables[0] and does not replace them; only ClearDataSet empties
		/// it, and it keeps the tables and columns.
		/// </summary>
		protected DataSet dataSet = new DataSet();
		/// <summary>
		/// Each key is GetParamSyntax() followed by a column name. The SQL built below uses the
		/// same text as its placeholders, which is how each value is paired with its slot.
		/// </summary>
		public Dictionary<string, object> param = new Dictionary<string, object>();

		/// <summary>
		/// The members below index rows with string literals of the same text, not with these
		/// constants, so editing a constant here does not change which column they read.
		/// </summary>
		public class ColumnNames
		{
			public const string EMP_CODE = "EMP_CODE" ;
			public const string PERIOD = "PERIOD" ;
			public const string CYCLE = "CYCLE" ;
			public const string CPFOWWAGE = "CPFOWWAGE" ;
			public const string CPFAWWAGE = "CPFAWWAGE" ;
			public const string EMPLOYEECPF = "EMPLOYEECPF" ;
			public const string EMPLOYERCPF = "EMPLOYERCPF" ;
			public const string OTWAGE = "OTWAGE" ;
			public const string NPLWAGE = "NPLWAGE" ;
			public const string NPLDAY = "NPLDAY" ;
			public const string ABSENTDAY = "ABSENTDAY" ;
			public const string WORKDAY = "WORKDAY" ;
			public const string GROSSWAGE = "GROSSWAGE" ;
			public const string GRP_BASIC = "GRP_BASIC" ;
			public const string GRP_ALLOWANCE = "GRP_ALLOWANCE" ;
			public const string GRP_TOTAL = "GRP_TOTAL" ;
			public const string GRP_C_SHIFT = "GRP_C_SHIFT" ;
			public const string GRP_1_SHIFT = "GRP_1_SHIFT" ;
			public const string GRP_2_SHIFT = "GRP_2_SHIFT" ;
			public const string GRP_3_SHIFT = "GRP_3_SHIFT" ;
			public const string GRP_4_SHIFT = "GRP_4_SHIFT" ;
			public const string GRP_5_SHIFT = "GRP_5_SHIFT" ;
			public const string GRP_6_SHIFT = "GRP_6_SHIFT" ;
			public const string GRP_AVG_SHIFT = "GRP_AVG_SHIFT" ;
			public const string GRP_D_RATE = "GRP_D_RATE" ;
			public const string GRP_H_RATE = "GRP_H_RATE" ;
			public const string ACTUAL_AW_PAID = "ACTUAL_AW_PAID" ;
			public const string OWCPFEMPEE = "OWCPFEMPEE" ;
			public const string OWCPFEMPER = "OWCPFEMPER" ;
			public const string AWCPFEMPEE = "AWCPFEMPEE" ;
			public const string AWCPFEMPER = "AWCPFEMPER" ;
			public const string NSPOT = "NSPOT" ;
			public const string NSPSHIFT = "NSPSHIFT" ;
			public const string NSPALLW = "NSPALLW" ;
			public const string NSPDAILY = "NSPDAILY" ;
			public const string NSPRATE = "NSPRATE" ;
			public const string MSOWAGE = "MSOWAGE" ;
			public const string MSO = "MSO" ;
			public const string BONUSP = "BONUSP" ;
			public const string BONUSPEE = "BONUSPEE" ;
			public const string BONUSPER = "BONUSPER" ;
			public const string ADJCPFWAGE = "ADJCPFWAGE" ;
			public const string CPFMAXBAL = "CPFMAXBAL" ;
			public const string MSOADDWAGE = "MSOADDWAGE" ;
			public const string MSOADD = "MSOADD" ;
			public const string UNIONWAGE = "UNIONWAGE" ;
			public const string ORI_OWWAGE = "ORI_OWWAGE";
			public const string ORI_AWWAGE = "ORI_AWWAGE";
			public const string MY_COLUMN_START = "MY_COLUMN_START";
			public const string SOCSO_WAGE = "SOCSO_WAGE";
			public const string SOCSO_ER = "SOCSO_ER";
			public const string SOCSO_EE = "SOCSO_EE";
			public const string EPF_WAGE = "EPF_WAGE";
			public const string EMPLOYEE_EPF = "EMPLOYEE_EPF";
			public const string EMPLOYER_EPF = "EMPLOYER_EPF";
			public const string EPFVOL_WAGE = "EPFVOL_WAGE";
			public const string EMPLOYEE_EPFVOL = "EMPLOYEE_EPFVOL";
			public const string EMPLOYER_EPFVOL = "EMPLOYER_EPFVOL";
			public const string PCB_WAGE = "PCB_WAGE";
			public const string PCB_RELIEF = "PCB_RELIEF";
			public const string PCB_RELIEF_BONUS = "PCB_RELIEF_BONUS";
			public const string TAX_EXEMPT = "TAX_EXEMPT";
			public const string PCB_BONUS = "PCB_BONUS";
			public const string EPF_BONUS = "EPF_BONUS";
			public const string EPFVOL_BONUS = "EPFVOL_BONUS";
			public const string HRD_WAGE = "HRD_WAGE";
			public const string HRD = "HRD";
			public const string ID = "ID" ;
			public const string EIS_WAGE = "EIS_WAGE" ;
			public const string EIS_ER = "EIS_ER" ;
			public const string EIS_EE = "EIS_EE" ;
		}

		/// <summary>
		/// Registers every parameter key once, with the value null. Dictionary.Add throws
		/// ArgumentException on a repeated key, so a column listed twice fails at construction.
		/// Entries the caller never sets stay null until InitializeParam runs, and Save calls that
		/// only after a successful update.
		/// </summary>
		public _MY_YTDEMPL()
		{
			param.Add( GetParamSyntax() + "ID", null);
			param.Add( GetParamSyntax() + "EMP_CODE", null);
			param.Add( GetParamSyntax() + "PERIOD", null);
			param.Add( GetParamSyntax() + "CYCLE", null);
			param.Add( GetParamSyntax() + "CPFOWWAGE", null);
			param.Add( GetParamSyntax() + "CPFAWWAGE", null);
			param.Add( GetParamSyntax() + "EMPLOYEECPF", null);
			param.Add( GetParamSyntax() + "EMPLOYERCPF", null);
			param.Add( GetParamSyntax() + "OTWAGE", null);
			param.Add( GetParamSyntax() + "NPLWAGE", null);
			param.Add( GetParamSyntax() + "NPLDAY", null);
			param.Add( GetParamSyntax() + "ABSENTDAY", null);
			param.Add( GetParamSyntax() + "WORKDAY", null);
			param.Add( GetParamSyntax() + "GROSSWAGE", null);
			param.Add( GetParamSyntax() + "GRP_BASIC", null);
			param.Add( GetParamSyntax() + "GRP_ALLOWANCE", null);
			param.Add( GetParamSyntax() + "GRP_TOTAL", null);
			param.Add( GetParamSyntax() + "GRP_C_SHIFT", null);
			param.Add( GetParamSyntax() + "GRP_1_SHIFT", null);
			param.Add( GetParamSyntax() + "GRP_2_SHIFT", null);
			param.Add( GetParamSyntax() + "GRP_3_SHIFT", null);
			param.Add( GetParamSyntax() + "GRP_4_SHIFT", null);
			param.Add( GetParamSyntax() + "GRP_5_SHIFT", null);
			param.Add( GetParamSyntax() + "GRP_6_SHIFT", null);
			param.Add( GetParamSyntax() + "GRP_AVG_SHIFT", null);
			param.Add( GetParamSyntax() + "GRP_D_RATE", null);
			param.Add( GetParamSyntax() + "GRP_H_RATE", null);
			param.Add( GetParamSyntax() + "ACTUAL_AW_PAID", null);
			param.Add( GetParamSyntax() + "OWCPFEMPEE", null);
			param.Add( GetParamSyntax() + "OWCPFEMPER", null);
			param.Add( GetParamSyntax() + "AWCPFEMPEE", null);
			param.Add( GetParamSyntax() + "AWCPFEMPER", null);
			param.Add( GetParamSyntax() + "NSPOT", null);
			param.Add( GetParamSyntax() + "NSPSHIFT", null);
			param.Add( GetParamSyntax() + "NSPALLW", null);
			param.Add( GetParamSyntax() + "NSPDAILY", null);
			param.Add( GetParamSyntax() + "NSPRATE", null);
			param.Add( GetParamSyntax() + "MSOWAGE", null);
			param.Add( GetParamSyntax() + "MSO", null);
			param.Add( GetParamSyntax() + "BONUSP", null);
			param.Add( GetParamSyntax() + "BONUSPEE", null);
			param.Add( GetParamSyntax() + "BONUSPER", null);
			param.Add( GetParamSyntax() + "ADJCPFWAGE", null);
			param.Add( GetParamSyntax() + "CPFMAXBAL", null);
			param.Add( GetParamSyntax() + "MSOADDWAGE", null);
			param.Add( GetParamSyntax() + "MSOADD", null);
			param.Add( GetParamSyntax() + "UNIONWAGE", null);
			param.Add( GetParamSyntax() + "ORI_OWWAGE", null);
			param.Add( GetParamSyntax() + "ORI_AWWAGE", null);
			param.Add( GetParamSyntax() + "MY_COLUMN_START", null);
			param.Add( GetParamSyntax() + "SOCSO_WAGE", null);
			param.Add( GetParamSyntax() + "SOCSO_ER", null);
			param.Add( GetParamSyntax() + "SOCSO_EE", null);
			param.Add( GetParamSyntax() + "EPF_WAGE", null);
			param.Add( GetParamSyntax() + "EMPLOYEE_EPF", null);
			param.Add( GetParamSyntax() + "EMPLOYER_EPF", null);
			param.Add( GetParamSyntax() + "EPFVOL_WAGE", null);
			param.Add( GetParamSyntax() + "EMPLOYEE_EPFVOL", null);
			param.Add( GetParamSyntax() + "EMPLOYER_EPFVOL", null);
			param.Add( GetParamSyntax() + "PCB_WAGE", null);
			param.Add( GetParamSyntax() + "PCB_RELIEF", null);
			param.Add( GetParamSyntax() + "PCB_RELIEF_BONUS", null);
			param.Add( GetParamSyntax() + "TAX_EXEMPT", null);
			param.Add( GetParamSyntax() + "PCB_BONUS", null);
			param.Add( GetParamSyntax() + "EPF_BONUS", null);
			param.Add( GetParamSyntax() + "EPFVOL_BONUS", null);
			param.Add( GetParamSyntax() + "HRD_WAGE", null);
			param.Add( GetParamSyntax() + "HRD", null);
			param.Add( GetParamSyntax() + "EIS_WAGE", null);
			param.Add( GetParamSyntax() + "EIS_ER", null);
			param.Add( GetParamSyntax() + "EIS_EE", null);
		}

		/// <summary>
		/// The connection field stays null, so GetConnection falls back to ActiveConnection.
		/// </summary>
		public _MY_YTDEMPL(IDbTransaction transaction):this()
		{
			this.transaction = transaction;
		}

		/// <summary>
		/// Setting both lets commands run on a specific connection inside the given transaction.
		/// </summary>
		public _MY_YTDEMPL(IDbConnection connection, IDbTransaction transaction):this()
		{
			this.transaction = transaction;
			this.connection = connection;
		}

		/// <summary>
		/// Resets every entry: text columns EMP_CODE, PERIOD, CYCLE and MY_COLUMN_START become "",
		/// and all others become a boxed int 0. Example: after a Save of a row whose OTWAGE was set
		/// to 120.5, the next AddNew that leaves OTWAGE alone builds its insert from an OTWAGE
		/// entry of 0, not 120.5.
		/// </summary>
		public virtual void InitializeParam()
		{
			param[GetParamSyntax() + "ID"] = 0;
			param[GetParamSyntax() + "EMP_CODE"] = "";
			param[GetParamSyntax() + "PERIOD"] = "";
			param[GetParamSyntax() + "CYCLE"] = "";
			param[GetParamSyntax() + "CPFOWWAGE"] = 0;
			param[GetParamSyntax() + "CPFAWWAGE"] = 0;
			param[GetParamSyntax() + "EMPLOYEECPF"] = 0;
			param[GetParamSyntax() + "EMPLOYERCPF"] = 0;
			param[GetParamSyntax() + "OTWAGE"] = 0;
			param[GetParamSyntax() + "NPLWAGE"] = 0;
			param[GetParamSyntax() + "NPLDAY"] = 0;
			param[GetParamSyntax() + "ABSENTDAY"] = 0;
			param[GetParamSyntax() + "WORKDAY"] = 0;
			param[GetParamSyntax() + "GROSSWAGE"] = 0;
			param[GetParamSyntax() + "GRP_BASIC"] = 0;
			param[GetParamSyntax() + "GRP_ALLOWANCE"] = 0;
			param[GetParamSyntax() + "GRP_TOTAL"] = 0;
			param[GetParamSyntax() + "GRP_C_SHIFT"] = 0;
			param[GetParamSyntax() + "GRP_1_SHIFT"] = 0;
			param[GetParamSyntax() + "GRP_2_SHIFT"] = 0;
			param[GetParamSyntax() + "GRP_3_SHIFT"] = 0;
			param[GetParamSyntax() + "GRP_4_SHIFT"] = 0;
			param[GetParamSyntax() + "GRP_5_SHIFT"] = 0;
			param[GetParamSyntax() + "GRP_6_SHIFT"] = 0;
			param[GetParamSyntax() + "GRP_AVG_SHIFT"] = 0;
			param[GetParamSyntax() + "GRP_D_RATE"] = 0;
			param[GetParamSyntax() + "GRP_H_RATE"] = 0;
			param[GetParamSyntax() + "ACTUAL_AW_PAID"] = 0;
			param[GetParamSyntax() + "OWCPFEMPEE"] = 0;
			param[GetParamSyntax() + "OWCPFEMPER"] = 0;
			param[GetParamSyntax() + "AWCPFEMPEE"] = 0;
			param[GetParamSyntax() + "AWCPFEMPER"] = 0;
			param[GetParamSyntax() + "NSPOT"] = 0;
			param[GetParamSyntax() + "NSPSHIFT"] = 0;
			param[GetParamSyntax() + "NSPALLW"] = 0;
			param[GetParamSyntax() + "NSPDAILY"] = 0;
			param[GetParamSyntax() + "NSPRATE"] = 0;
			param[GetParamSyntax() + "MSOWAGE"] = 0;
			param[GetParamSyntax() + "MSO"] = 0;
			param[GetParamSyntax() + "BONUSP"] = 0;
			param[GetParamSyntax() + "BONUSPEE"] = 0;
			param[GetParamSyntax() + "BONUSPER"] = 0;
			param[GetParamSyntax() + "ADJCPFWAGE"] = 0;
			param[GetParamSyntax() + "CPFMAXBAL"] = 0;
			param[GetParamSyntax() + "MSOADDWAGE"] = 0;
			param[GetParamSyntax() + "MSOADD"] = 0;
			param[GetParamSyntax() + "UNIONWAGE"] = 0;
			param[GetParamSyntax() + "ORI_OWWAGE"] = 0;
			param[GetParamSyntax() + "ORI_AWWAGE"] = 0;
			param[GetParamSyntax() + "MY_COLUMN_START"] = "";
			param[GetParamSyntax() + "SOCSO_WAGE"] = 0;
			param[GetParamSyntax() + "SOCSO_ER"] = 0;
			param[GetParamSyntax() + "SOCSO_EE"] = 0;
			param[GetParamSyntax() + "EPF_WAGE"] = 0;
			param[GetParamSyntax() + "EMPLOYEE_EPF"] = 0;
			param[GetParamSyntax() + "EMPLOYER_EPF"] = 0;
			param[GetParamSyntax() + "EPFVOL_WAGE"] = 0;
			param[GetParamSyntax() + "EMPLOYEE_EPFVOL"] = 0;
			param[GetParamSyntax() + "EMPLOYER_EPFVOL"] = 0;
			param[GetParamSyntax() + "PCB_WAGE"] = 0;
			param[GetParamSyntax() + "PCB_RELIEF"] = 0;
			param[GetParamSyntax() + "PCB_RELIEF_BONUS"] = 0;
			param[GetParamSyntax() + "TAX_EXEMPT"] = 0;
			param[GetParamSyntax() + "PCB_BONUS"] = 0;
			param[GetParamSyntax() + "EPF_BONUS"] = 0;
			param[GetParamSyntax() + "EPFVOL_BONUS"] = 0;
			param[GetParamSyntax() + "HRD_WAGE"] = 0;
			param[GetParamSyntax() + "HRD"] = 0;
			param[GetParamSyntax() + "EIS_WAGE"] = 0;
			param[GetParamSyntax() + "EIS_ER"] = 0;
			param[GetParamSyntax() + "EIS_EE"] = 0;
		}
		
		public virtual void AddNew()
		{
			// The schema query runs only when no table exists yet. Later calls reuse Tables[0] as
			// it stands, including any extra DIFF column that LoadNearest added.
			if (dataSet.Tables.Count == 0)
			{
				IDbCommand cmd = GetCommand();
				cmd.Connection = GetConnection();
				cmd.CommandType = System.Data.CommandType.Text;
				cmd.Transaction = GetTransaction();
				cmd.CommandText = SelectSQL;
				dataAdapter = GetAdapter();
				dataAdapter.SelectCommand = cmd;
				// Fill creates the table with its columns even though no row matches, so Tables[0]
				// exists for the NewRow call below.
				dataAdapter.Fill(dataSet);
			}

			// The new row's unset columns hold the DataColumn defaults, which are DBNull unless
			// set otherwise; the getters turn DBNull into 0 or "". Adding the row gives it
			// RowState Added, which Save reads when it decides to build an insert.
			currentRow = dataSet.Tables[0].NewRow();
			dataSet.Tables[0].Rows.Add(currentRow);
		}

		public virtual bool LoadAll()
		{
			bool result = false;
			// This overload takes the SQL and GetConnectString. The next two lines overwrite the
			// select command's transaction and connection so the query runs on this object's pair.
			dataAdapter = GetAdapter("SELECT * FROM YTDEMPL;", GetConnectString);
			dataAdapter.SelectCommand.Transaction = GetTransaction();
			dataAdapter.SelectCommand.Connection = GetConnection();
			// Rows from earlier fills stay in Tables[0] unless ClearDataSet ran first, so the
			// count below includes them.
			dataAdapter.Fill(dataSet);
			// Returns true whenever Tables[0] holds any row, whether it came from this query or an
			// earlier one.
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				result = true;
			}

			// Rewind replaces the row chosen above with the first row of DefaultView and creates
			// the enumerator, so a caller can loop with MoveNext at once. With zero rows,
			// currentRow ends up null.
			Rewind();
			return result;
		}

		public virtual bool LoadNearest(string EMP_CODE, string PERIOD)
		{
			bool result = false;
			Dictionary<string, object> Params = new Dictionary<string, object>();
			
			// Null arguments become "", so both parameters always carry a string value.
			if (EMP_CODE == null) EMP_CODE = "";
			if (PERIOD == null) PERIOD = "";
			
			Params.Add( GetParamSyntax() + "EMP_CODE", EMP_CODE);
			Params.Add( GetParamSyntax() + "PERIOD", PERIOD);
			// A local dictionary is used so that the field param, which feeds inserts, is left
			// untouched.
			IDbCommand cmd = CreateParameters(Params);
			cmd.Connection = GetConnection();
			cmd.Transaction = GetTransaction();
			cmd.CommandType = System.Data.CommandType.Text;
			// DIFF is each row's distance from the requested period after casting PERIOD to INT,
			// and ORDER BY DIFF puts the nearest row first, whether earlier or later. Example:
			// stored periods "3" and "7", requested "6": DIFF is 3 and 1, so the "7" row comes
			// first. Rows with equal DIFF have no set order. The query relies on every PERIOD for
			// that EMP_CODE being accepted by CAST AS INT.
			cmd.CommandText = "SELECT " + 
				"  ABS( CAST(PERIOD AS INT ) - " + GetParamSyntax() + "PERIOD ) AS DIFF, " + 
				"  * " +
				"FROM YTDEMPL " + 
				"WHERE EMP_CODE = " + GetParamSyntax() + "EMP_CODE " + 
				"ORDER BY DIFF;";

			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;
			// The result includes a DIFF column that YTDEMPL does not have, and Fill adds it to
			// Tables[0]'s columns.
			dataAdapter.Fill(dataSet);
			
			// Unlike LoadAll, there is no Rewind call here. currentRow is Rows[0] of the whole
			// table, which includes rows from earlier fills, and the enumerator is stale, so call
			// Rewind before looping with MoveNext.
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				result = true;
			}

			// This clears only the local dictionary.
			Params.Clear();
			return result;
		}

		public virtual bool LoadByKey(string EMP_CODE, string PERIOD, string CYCLE)
		{
			bool result = false;
			Dictionary<string, object> Params = new Dictionary<string, object>();
			
			// Values go in as given, with no trimming and no null replacement, so padded text
			// matches only padded column values.
			Params.Add( GetParamSyntax() + "EMP_CODE", EMP_CODE);
			Params.Add( GetParamSyntax() + "PERIOD", PERIOD);
			Params.Add( GetParamSyntax() + "CYCLE", CYCLE);
			IDbCommand cmd = CreateParameters(Params);
			cmd.Connection = GetConnection();
			cmd.Transaction = GetTransaction();
			cmd.CommandType = System.Data.CommandType.Text;
			// A match needs all three key columns. If several rows match, or rows remain from an
			// earlier fill, currentRow is simply the first row in Tables[0].
			cmd.CommandText = "SELECT * FROM YTDEMPL WHERE " +
				"EMP_CODE = " + GetParamSyntax() + "EMP_CODE " +
				"AND PERIOD = " + GetParamSyntax() + "PERIOD " +
				"AND CYCLE = " + GetParamSyntax() + "CYCLE;";

			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;
			dataAdapter.Fill(dataSet);
			
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				result = true;
			}

			Params.Clear();
			return result;
		}
		
		public virtual bool LoadByKey(string EMP_CODE, string PERIOD)
		{
			bool result = false;
			Dictionary<string, object> Params = new Dictionary<string, object>();
			
			// Trim strips leading and trailing white space before the match. A null argument
			// throws NullReferenceException here, before any query runs.
			Params.Add( GetParamSyntax() + "EMP_CODE", EMP_CODE.Trim());
			Params.Add( GetParamSyntax() + "PERIOD", PERIOD.Trim());
			IDbCommand cmd = CreateParameters(Params);
			cmd.Connection = GetConnection();
			cmd.Transaction = GetTransaction();
			cmd.CommandType = System.Data.CommandType.Text;
			// There is no CYCLE condition, so rows for every cycle of that period are loaded and
			// currentRow is the first of them.
			cmd.CommandText = "SELECT * FROM YTDEMPL WHERE " + 
				"EMP_CODE = " + GetParamSyntax() + "EMP_CODE " + 
				"AND PERIOD = " + GetParamSyntax() + "PERIOD";

			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;
			dataAdapter.Fill(dataSet);
			
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				result = true;
			}

			Params.Clear();
			return result;
		}
		

		public virtual void Save()
		{
			bool OnAdded = false;
			bool OnModified = false;
			bool OnDeleted = false;
			
			try
			{
				// Tables[0] throws when the DataSet has no table, as happens with Save before any
				// load or AddNew. The catch below rewraps that error.
				if (dataSet.Tables[0].Rows.Count > 0)
				{
					foreach (DataRow r in dataSet.Tables[0].Rows)
					{
						// Rows that are Unchanged or Detached set no flag and need no command.
						switch (r.RowState)
						{
							case DataRowState.Added:
								OnAdded = true;
								break;
							case DataRowState.Modified:
								OnModified = true;
								break;
							case DataRowState.Deleted:
								OnDeleted = true;
								break;
						}
					}
				}

				// A fresh adapter means no command left from an earlier Save or DeleteDirect1 can
				// run again.
				dataAdapter = GetAdapter();
				// DataAdapter.Update throws if it meets a row state with no matching command, so
				// each command is built exactly when a row of that state exists.
				if (OnAdded)
				{
					// The insert values come from the field param, so they are whatever the
					// setters or the last InitializeParam left there.
					dataAdapter.InsertCommand = CreateInsertCommand(param);
					dataAdapter.InsertCommand.Connection = GetConnection();
					dataAdapter.InsertCommand.Transaction = GetTransaction();
				}
				
				if (OnModified)
				{
					// The update writes each Modified row's own column values and matches on that
					// row's ID.
					dataAdapter.UpdateCommand = CreateUpdateCommand(ResetDictionaryNulls(param));
					BindToColumns(dataAdapter.UpdateCommand, dataSet.Tables[0], DataRowVersion.Current);
					dataAdapter.UpdateCommand.Connection = GetConnection();
					dataAdapter.UpdateCommand.Transaction = GetTransaction();
				}
				
				if (OnDeleted)
				{
					// The delete matches on the deleted row's own original ID value.
					dataAdapter.DeleteCommand = CreateDeleteCommand(ResetDictionaryNulls(param));
					BindToColumns(dataAdapter.DeleteCommand, dataSet.Tables[0], DataRowVersion.Original);
					dataAdapter.DeleteCommand.Connection = GetConnection();
					dataAdapter.DeleteCommand.Transaction = GetTransaction();
				}
				
				// By default the adapter accepts changes after each row succeeds: Added and
				// Modified rows become Unchanged, and Deleted rows leave the table.
				dataAdapter.Update(dataSet);
				// This runs only if Update succeeded; after a failure, param keeps the values it
				// had.
				InitializeParam();
			}
			catch (Exception e)
			{
				// Callers get a plain Exception whose message carries the original message. The
				// original exception is not attached as InnerException.
				throw new Exception("Error found with details: \n\t" + e.Message);
			}
		}

		/// <summary>
		/// An explicitly set connection takes precedence over ActiveConnection.
		/// </summary>
		public IDbConnection GetConnection()
		{
			if (connection != null)
				return connection;
			return ActiveConnection;
		}

		public IDbTransaction GetTransaction()
		{
			return transaction;
		}

		/// <summary>
		/// Nothing reaches the database here. The row is only marked Deleted, so the next Save
		/// issues the delete. A row still in the Added state is removed from the table at once
		/// instead.
		/// </summary>
		public virtual void DeleteCurrentRow()
		{
			if (currentRow != null)
			{
				// currentRow still points at the row afterwards. Reading a deleted row's current
				// values throws, so every getter then returns its fallback of 0 or "".
				currentRow.Delete();
			}
		}
				
		/// <summary>
		/// Runs a delete against the database at once and leaves the rows in the DataSet as they
		/// are. The local param hides the field of that name, so insert values are not disturbed.
		/// The key "EMPCODE" differs from the column name EMP_CODE, but the placeholder uses the
		/// same key, so the two still pair up.
		/// </summary>
		public virtual bool DeleteDirect1(string EMPCODE, string CYCLE, string PERIOD)
		{
			bool result = false;
			var param = new Dictionary<string, object>();
			
			param.Add(GetParamSyntax() + "PERIOD", PERIOD);
			param.Add(GetParamSyntax() + "CYCLE", CYCLE);
			param.Add(GetParamSyntax() + "EMPCODE", EMPCODE);
			try
			{
			// Any failure in here, from the connection or from the SQL, lands in the empty catch
			// and the method returns false.
			IDbCommand cmd = CreateParameters(param);
			cmd.Connection = GetConnection();
			cmd.CommandType = System.Data.CommandType.Text;
			cmd.CommandText = "DELETE FROM YTDEMPL WHERE PERIOD=" + GetParamSyntax() + "PERIOD " +
				"AND CYCLE=" + GetParamSyntax() + "CYCLE " +
				"AND EMP_CODE=" + GetParamSyntax() + "EMPCODE " +
				"";
			cmd.Transaction = GetTransaction();
			dataAdapter = GetAdapter();
			dataAdapter.DeleteCommand = cmd;
			// The command runs directly through ExecuteNonQuery. Its affected-row count is
			// discarded, so true means only that no exception occurred, not that a row matched.
			dataAdapter.DeleteCommand.ExecuteNonQuery();
			param.Clear();
			result = true;
			}
			catch
			{
			}
			return result;
		}

		/// <summary>
		/// Returns Detached when no current row is set.
		/// </summary>
		public DataRowState RowState()
		{
			// Tables[0] throws when the DataSet has no table, so the null check does not cover a
			// DataSet that was never filled.
			if (dataSet.Tables[0] != null && currentRow != null)
			{
				return currentRow.RowState;
			}
			else
			{
				return DataRowState.Detached;
			}
		}

		/// <summary>
		/// Counts rows through DefaultView, whose default filter omits Deleted rows. Example: three
		/// rows with one marked Deleted give RowCount 2, while Rows.Count is 3.
		/// </summary>
		public int RowCount
		{
			get
			{
				int result = 0;
				if (dataSet.Tables[0] != null)
				{
					result = dataSet.Tables[0].DefaultView.Count;
				}
				return result;
			}
		}

		/// <summary>
		/// Starts iteration over DefaultView, the same view RowCount uses, so Deleted rows are
		/// skipped.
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
					// The first MoveNext places the enumerator on row one, so the next call to the
					// public MoveNext lands on row two. A typical loop is Rewind, then a do-while
					// loop that continues while MoveNext() returns true.
					enumerator.MoveNext();
					DataRowView curr = enumerator.Current as DataRowView;
					currentRow = curr.Row;
				}
			}
		}

		/// <summary>
		/// Returns false at the end of the view, and also when Rewind never found a row. In either
		/// case currentRow keeps its last value.
		/// </summary>
		public bool MoveNext()
		{
			bool result = false;
			if (enumerator != null && enumerator.MoveNext())
			{
				DataRowView drv = enumerator.Current as DataRowView;
				currentRow = drv.Row;
				result = true;
			}
			return result;
		}
		
		/// <summary>
		/// Removes the rows of every table but keeps the tables and their columns, so a later
		/// AddNew skips the schema query. currentRow and the enumerator still point at removed rows
		/// until Rewind or a load runs.
		/// </summary>
		public bool ClearDataSet()
		{
			bool result = false;
			dataSet.Clear();
			// Returns true only when a first table exists and is now empty; a DataSet with no
			// tables gives false.
			if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
				result = true;
			return result;
		}

		/// <summary>
		/// Returns the live DataSet field itself, so rows a caller adds, edits or deletes through
		/// it are picked up by the next Save.
		/// </summary>
		public DataSet GetDataSet
		{
			get { return dataSet;}
		}

		/// <summary>
		/// ID is left out of the column list, so the inserted row's ID is not set by this command.
		/// The column list and the VALUES list are matched by position, so both must stay in the
		/// same order. Their last five entries (HRD, EIS_WAGE, EIS_ER, EIS_EE, HRD_WAGE) follow a
		/// different order from ColumnNames, but the two lists agree with each other.
		/// </summary>
		protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
		{
			IDbCommand result = CreateParameters(param);
			result.CommandType = System.Data.CommandType.Text;
			result.CommandText = "INSERT INTO YTDEMPL (" +
				"EMP_CODE, " +
				"PERIOD, " +
				"CYCLE, " +
				"CPFOWWAGE, " +
				"CPFAWWAGE, " +
				"EMPLOYEECPF, " +
				"EMPLOYERCPF, " +
				"OTWAGE, " +
				"NPLWAGE, " +
				"NPLDAY, " +
				"ABSENTDAY, " +
				"WORKDAY, " +
				"GROSSWAGE, " +
				"GRP_BASIC, " +
				"GRP_ALLOWANCE, " +
				"GRP_TOTAL, " +
				"GRP_C_SHIFT, " +
				"GRP_1_SHIFT, " +
				"GRP_2_SHIFT, " +
				"GRP_3_SHIFT, " +
				"GRP_4_SHIFT, " +
				"GRP_5_SHIFT, " +
				"GRP_6_SHIFT, " +
				"GRP_AVG_SHIFT, " +
				"GRP_D_RATE, " +
				"GRP_H_RATE, " +
				"ACTUAL_AW_PAID, " +
				"OWCPFEMPEE, " +
				"OWCPFEMPER, " +
				"AWCPFEMPEE, " +
				"AWCPFEMPER, " +
				"NSPOT, " +
				"NSPSHIFT, " +
				"NSPALLW, " +
				"NSPDAILY, " +
				"NSPRATE, " +
				"MSOWAGE, " +
				"MSO, " +
				"BONUSP, " +
				"BONUSPEE, " +
				"BONUSPER, " +
				"ADJCPFWAGE, " +
				"CPFMAXBAL, " +
				"MSOADDWAGE, " +
				"MSOADD, " +
				"UNIONWAGE, " +
				"ORI_OWWAGE, " +
				"ORI_AWWAGE, " +
				"MY_COLUMN_START, " +
				"SOCSO_WAGE, " +
				"SOCSO_ER, " +
				"SOCSO_EE, " +
				"EPF_WAGE, " +
				"EMPLOYEE_EPF, " +
				"EMPLOYER_EPF, " +
				"EPFVOL_WAGE, " +
				"EMPLOYEE_EPFVOL, " +
				"EMPLOYER_EPFVOL, " +
				"PCB_WAGE, " +
				"PCB_RELIEF, " +
				"PCB_RELIEF_BONUS, " +
				"TAX_EXEMPT, " +
				"PCB_BONUS, " +
				"EPF_BONUS, " +
				"EPFVOL_BONUS, " +
				"HRD, "+
				"EIS_WAGE, "+
				"EIS_ER, "+
				"EIS_EE, "+
				"HRD_WAGE "+
			" ) VALUES (" +
				 GetParamSyntax() + "EMP_CODE, " +
				 GetParamSyntax() + "PERIOD, " +
				 GetParamSyntax() + "CYCLE, " +
				 GetParamSyntax() + "CPFOWWAGE, " +
				 GetParamSyntax() + "CPFAWWAGE, " +
				 GetParamSyntax() + "EMPLOYEECPF, " +
				 GetParamSyntax() + "EMPLOYERCPF, " +
				 GetParamSyntax() + "OTWAGE, " +
				 GetParamSyntax() + "NPLWAGE, " +
				 GetParamSyntax() + "NPLDAY, " +
				 GetParamSyntax() + "ABSENTDAY, " +
				 GetParamSyntax() + "WORKDAY, " +
				 GetParamSyntax() + "GROSSWAGE, " +
				 GetParamSyntax() + "GRP_BASIC, " +
				 GetParamSyntax() + "GRP_ALLOWANCE, " +
				 GetParamSyntax() + "GRP_TOTAL, " +
				 GetParamSyntax() + "GRP_C_SHIFT, " +
				 GetParamSyntax() + "GRP_1_SHIFT, " +
				 GetParamSyntax() + "GRP_2_SHIFT, " +
				 GetParamSyntax() + "GRP_3_SHIFT, " +
				 GetParamSyntax() + "GRP_4_SHIFT, " +
				 GetParamSyntax() + "GRP_5_SHIFT, " +
				 GetParamSyntax() + "GRP_6_SHIFT, " +
				 GetParamSyntax() + "GRP_AVG_SHIFT, " +
				 GetParamSyntax() + "GRP_D_RATE, " +
				 GetParamSyntax() + "GRP_H_RATE, " +
				 GetParamSyntax() + "ACTUAL_AW_PAID, " +
				 GetParamSyntax() + "OWCPFEMPEE, " +
				 GetParamSyntax() + "OWCPFEMPER, " +
				 GetParamSyntax() + "AWCPFEMPEE, " +
				 GetParamSyntax() + "AWCPFEMPER, " +
				 GetParamSyntax() + "NSPOT, " +
				 GetParamSyntax() + "NSPSHIFT, " +
				 GetParamSyntax() + "NSPALLW, " +
				 GetParamSyntax() + "NSPDAILY, " +
				 GetParamSyntax() + "NSPRATE, " +
				 GetParamSyntax() + "MSOWAGE, " +
				 GetParamSyntax() + "MSO, " +
				 GetParamSyntax() + "BONUSP, " +
				 GetParamSyntax() + "BONUSPEE, " +
				 GetParamSyntax() + "BONUSPER, " +
				 GetParamSyntax() + "ADJCPFWAGE, " +
				 GetParamSyntax() + "CPFMAXBAL, " +
				 GetParamSyntax() + "MSOADDWAGE, " +
				 GetParamSyntax() + "MSOADD, " +
				 GetParamSyntax() + "UNIONWAGE, " +
				 GetParamSyntax() + "ORI_OWWAGE, " +
				 GetParamSyntax() + "ORI_AWWAGE, " +
				 GetParamSyntax() + "MY_COLUMN_START, " +
				 GetParamSyntax() + "SOCSO_WAGE, " +
				 GetParamSyntax() + "SOCSO_ER, " +
				 GetParamSyntax() + "SOCSO_EE, " +
				 GetParamSyntax() + "EPF_WAGE, " +
				 GetParamSyntax() + "EMPLOYEE_EPF, " +
				 GetParamSyntax() + "EMPLOYER_EPF, " +
				 GetParamSyntax() + "EPFVOL_WAGE, " +
				 GetParamSyntax() + "EMPLOYEE_EPFVOL, " +
				 GetParamSyntax() + "EMPLOYER_EPFVOL, " +
				 GetParamSyntax() + "PCB_WAGE, " +
				 GetParamSyntax() + "PCB_RELIEF, " +
				 GetParamSyntax() + "PCB_RELIEF_BONUS, " +
				 GetParamSyntax() + "TAX_EXEMPT, " +
				 GetParamSyntax() + "PCB_BONUS, " +
				 GetParamSyntax() + "EPF_BONUS, " +
				 GetParamSyntax() + "EPFVOL_BONUS," +
				 GetParamSyntax() + "HRD," +
				 GetParamSyntax() + "EIS_WAGE," +
				 GetParamSyntax() + "EIS_ER," +
				 GetParamSyntax() + "EIS_EE," +
				 GetParamSyntax() + "HRD_WAGE " +
				 ");";
			return result;
		}
		
		/// <summary>
		/// Every column is overwritten, key columns included. Save fills the values from the row
		/// being written, so columns never set keep their loaded values.
		/// </summary>
		protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
		{
			// The whole dictionary is passed, ID included, because the WHERE clause below needs
			// the ID placeholder along with the SET values.
			IDbCommand result = CreateParameters(param);
			result.CommandType = System.Data.CommandType.Text;
			result.CommandText = "UPDATE YTDEMPL SET " +
				"EMP_CODE = " + GetParamSyntax() + "EMP_CODE, " +
				"PERIOD = " + GetParamSyntax() + "PERIOD, " +
				"CYCLE = " + GetParamSyntax() + "CYCLE, " +
				"CPFOWWAGE = " + GetParamSyntax() + "CPFOWWAGE, " +
				"CPFAWWAGE = " + GetParamSyntax() + "CPFAWWAGE, " +
				"EMPLOYEECPF = " + GetParamSyntax() + "EMPLOYEECPF, " +
				"EMPLOYERCPF = " + GetParamSyntax() + "EMPLOYERCPF, " +
				"OTWAGE = " + GetParamSyntax() + "OTWAGE, " +
				"NPLWAGE = " + GetParamSyntax() + "NPLWAGE, " +
				"NPLDAY = " + GetParamSyntax() + "NPLDAY, " +
				"ABSENTDAY = " + GetParamSyntax() + "ABSENTDAY, " +
				"WORKDAY = " + GetParamSyntax() + "WORKDAY, " +
				"GROSSWAGE = " + GetParamSyntax() + "GROSSWAGE, " +
				"GRP_BASIC = " + GetParamSyntax() + "GRP_BASIC, " +
				"GRP_ALLOWANCE = " + GetParamSyntax() + "GRP_ALLOWANCE, " +
				"GRP_TOTAL = " + GetParamSyntax() + "GRP_TOTAL, " +
				"GRP_C_SHIFT = " + GetParamSyntax() + "GRP_C_SHIFT, " +
				"GRP_1_SHIFT = " + GetParamSyntax() + "GRP_1_SHIFT, " +
				"GRP_2_SHIFT = " + GetParamSyntax() + "GRP_2_SHIFT, " +
				"GRP_3_SHIFT = " + GetParamSyntax() + "GRP_3_SHIFT, " +
				"GRP_4_SHIFT = " + GetParamSyntax() + "GRP_4_SHIFT, " +
				"GRP_5_SHIFT = " + GetParamSyntax() + "GRP_5_SHIFT, " +
				"GRP_6_SHIFT = " + GetParamSyntax() + "GRP_6_SHIFT, " +
				"GRP_AVG_SHIFT = " + GetParamSyntax() + "GRP_AVG_SHIFT, " +
				"GRP_D_RATE = " + GetParamSyntax() + "GRP_D_RATE, " +
				"GRP_H_RATE = " + GetParamSyntax() + "GRP_H_RATE, " +
				"ACTUAL_AW_PAID = " + GetParamSyntax() + "ACTUAL_AW_PAID, " +
				"OWCPFEMPEE = " + GetParamSyntax() + "OWCPFEMPEE, " +
				"OWCPFEMPER = " + GetParamSyntax() + "OWCPFEMPER, " +
				"AWCPFEMPEE = " + GetParamSyntax() + "AWCPFEMPEE, " +
				"AWCPFEMPER = " + GetParamSyntax() + "AWCPFEMPER, " +
				"NSPOT = " + GetParamSyntax() + "NSPOT, " +
				"NSPSHIFT = " + GetParamSyntax() + "NSPSHIFT, " +
				"NSPALLW = " + GetParamSyntax() + "NSPALLW, " +
				"NSPDAILY = " + GetParamSyntax() + "NSPDAILY, " +
				"NSPRATE = " + GetParamSyntax() + "NSPRATE, " +
				"MSOWAGE = " + GetParamSyntax() + "MSOWAGE, " +
				"MSO = " + GetParamSyntax() + "MSO, " +
				"BONUSP = " + GetParamSyntax() + "BONUSP, " +
				"BONUSPEE = " + GetParamSyntax() + "BONUSPEE, " +
				"BONUSPER = " + GetParamSyntax() + "BONUSPER, " +
				"ADJCPFWAGE = " + GetParamSyntax() + "ADJCPFWAGE, " +
				"CPFMAXBAL = " + GetParamSyntax() + "CPFMAXBAL, " +
				"MSOADDWAGE = " + GetParamSyntax() + "MSOADDWAGE, " +
				"MSOADD = " + GetParamSyntax() + "MSOADD, " +
				"UNIONWAGE = " + GetParamSyntax() + "UNIONWAGE, " +
				"ORI_OWWAGE = " + GetParamSyntax() + "ORI_OWWAGE, " +
				"ORI_AWWAGE = " + GetParamSyntax() + "ORI_AWWAGE, " +
				"MY_COLUMN_START = " + GetParamSyntax() + "MY_COLUMN_START, " +
				"SOCSO_WAGE = " + GetParamSyntax() + "SOCSO_WAGE, " +
				"SOCSO_ER = " + GetParamSyntax() + "SOCSO_ER, " +
				"SOCSO_EE = " + GetParamSyntax() + "SOCSO_EE, " +
				"EPF_WAGE = " + GetParamSyntax() + "EPF_WAGE, " +
				"EMPLOYEE_EPF = " + GetParamSyntax() + "EMPLOYEE_EPF, " +
				"EMPLOYER_EPF = " + GetParamSyntax() + "EMPLOYER_EPF, " +
				"EPFVOL_WAGE = " + GetParamSyntax() + "EPFVOL_WAGE, " +
				"EMPLOYEE_EPFVOL = " + GetParamSyntax() + "EMPLOYEE_EPFVOL, " +
				"EMPLOYER_EPFVOL = " + GetParamSyntax() + "EMPLOYER_EPFVOL, " +
				"PCB_WAGE = " + GetParamSyntax() + "PCB_WAGE, " +
				"PCB_RELIEF = " + GetParamSyntax() + "PCB_RELIEF, " +
				"PCB_RELIEF_BONUS = " + GetParamSyntax() + "PCB_RELIEF_BONUS, " +
				"TAX_EXEMPT = " + GetParamSyntax() + "TAX_EXEMPT, " +
				"PCB_BONUS = " + GetParamSyntax() + "PCB_BONUS, " +
				"EPF_BONUS = " + GetParamSyntax() + "EPF_BONUS, " +
				"EPFVOL_BONUS = " + GetParamSyntax() + "EPFVOL_BONUS, " +
				"HRD = " + GetParamSyntax() + "HRD, " +
				"EIS_WAGE = " + GetParamSyntax() + "EIS_WAGE, " +
				"EIS_ER = " + GetParamSyntax() + "EIS_ER, " +
				"EIS_EE = " + GetParamSyntax() + "EIS_EE, " +
				"HRD_WAGE = " + GetParamSyntax() + "HRD_WAGE " +
"WHERE ID = " + GetParamSyntax() + "ID;";
			return result;
		}

		/// <summary>
		/// Deletes by ID alone. Save binds the ID to the row being deleted.
		/// </summary>
		protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
		{
			IDbCommand result = CreateParameters(param);
			result.CommandType = System.Data.CommandType.Text;
			result.CommandText = "DELETE FROM YTDEMPL WHERE ID = " + GetParamSyntax() + "ID;"; ;
			return result;
		}

		/// <summary>
		/// The getter reads the current row. The setter writes only param and does not touch the
		/// row; Save takes the ID from each row it writes.
		/// </summary>
		public virtual int ID
		{
			get
			{
				try
				{
					// The direct cast works only when the boxed value is exactly Int32. An Int64
					// column, DBNull, or a null currentRow all end in the catch, so 0 is returned
					// both for "no row" and for a real 0.
					return (System.Int32)currentRow["ID"];
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				param[GetParamSyntax() + "ID"] = value;
			}
		}

		public virtual string EMP_CODE
		{
			get
			{
				try
				{
					// A DBNull value fails the cast, and a null row throws, so both come back as
					// "".
					return (System.String)currentRow["EMP_CODE"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				// The row is written before param. When currentRow is null, the
				// NullReferenceException leaves param unchanged. Writing to an Unchanged row makes
				// it Modified, which is what gets Save to build an update.
				currentRow["EMP_CODE"] = value;
				param[GetParamSyntax() + "EMP_CODE"] = value;
			}
		}

		public virtual string PERIOD
		{
			get
			{
				try
				{
					return (System.String)currentRow["PERIOD"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				// LoadNearest casts stored PERIOD values to INT, so the text written here is what
				// that query later converts.
				currentRow["PERIOD"] = value;
				param[GetParamSyntax() + "PERIOD"] = value;
			}
		}

		public virtual string CYCLE
		{
			get
			{
				try
				{
					return (System.String)currentRow["CYCLE"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["CYCLE"] = value;
				param[GetParamSyntax() + "CYCLE"] = value;
			}
		}

		public virtual double CPFOWWAGE
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["CPFOWWAGE"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				// The setter keeps the row and param in step. An insert uses the param copy, and
				// the getters, update and delete read the row copy.
				currentRow["CPFOWWAGE"] = value;
				param[GetParamSyntax() + "CPFOWWAGE"] = value;
			}
		}

		public virtual double CPFAWWAGE
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["CPFAWWAGE"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["CPFAWWAGE"] = value;
				param[GetParamSyntax() + "CPFAWWAGE"] = value;
			}
		}

		public virtual double EMPLOYEECPF
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["EMPLOYEECPF"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["EMPLOYEECPF"] = value;
				param[GetParamSyntax() + "EMPLOYEECPF"] = value;
			}
		}

		public virtual double EMPLOYERCPF
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["EMPLOYERCPF"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["EMPLOYERCPF"] = value;
				param[GetParamSyntax() + "EMPLOYERCPF"] = value;
			}
		}

		public virtual double OTWAGE
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["OTWAGE"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["OTWAGE"] = value;
				param[GetParamSyntax() + "OTWAGE"] = value;
			}
		}

		public virtual double NPLWAGE
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["NPLWAGE"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["NPLWAGE"] = value;
				param[GetParamSyntax() + "NPLWAGE"] = value;
			}
		}

		public virtual double NPLDAY
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["NPLDAY"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["NPLDAY"] = value;
				param[GetParamSyntax() + "NPLDAY"] = value;
			}
		}

		public virtual double ABSENTDAY
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["ABSENTDAY"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["ABSENTDAY"] = value;
				param[GetParamSyntax() + "ABSENTDAY"] = value;
			}
		}

		public virtual double WORKDAY
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["WORKDAY"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["WORKDAY"] = value;
				param[GetParamSyntax() + "WORKDAY"] = value;
			}
		}

		public virtual double GROSSWAGE
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["GROSSWAGE"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["GROSSWAGE"] = value;
				param[GetParamSyntax() + "GROSSWAGE"] = value;
			}
		}

		public virtual double GRP_BASIC
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["GRP_BASIC"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["GRP_BASIC"] = value;
				param[GetParamSyntax() + "GRP_BASIC"] = value;
			}
		}

		public virtual double GRP_ALLOWANCE
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["GRP_ALLOWANCE"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["GRP_ALLOWANCE"] = value;
				param[GetParamSyntax() + "GRP_ALLOWANCE"] = value;
			}
		}

		public virtual double GRP_TOTAL
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["GRP_TOTAL"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["GRP_TOTAL"] = value;
				param[GetParamSyntax() + "GRP_TOTAL"] = value;
			}
		}

		public virtual double GRP_C_SHIFT
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["GRP_C_SHIFT"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["GRP_C_SHIFT"] = value;
				param[GetParamSyntax() + "GRP_C_SHIFT"] = value;
			}
		}

		public virtual double GRP_1_SHIFT
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["GRP_1_SHIFT"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["GRP_1_SHIFT"] = value;
				param[GetParamSyntax() + "GRP_1_SHIFT"] = value;
			}
		}

		public virtual double GRP_2_SHIFT
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["GRP_2_SHIFT"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["GRP_2_SHIFT"] = value;
				param[GetParamSyntax() + "GRP_2_SHIFT"] = value;
			}
		}

		public virtual double GRP_3_SHIFT
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["GRP_3_SHIFT"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["GRP_3_SHIFT"] = value;
				param[GetParamSyntax() + "GRP_3_SHIFT"] = value;
			}
		}

		public virtual double GRP_4_SHIFT
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["GRP_4_SHIFT"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["GRP_4_SHIFT"] = value;
				param[GetParamSyntax() + "GRP_4_SHIFT"] = value;
			}
		}

		public virtual double GRP_5_SHIFT
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["GRP_5_SHIFT"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["GRP_5_SHIFT"] = value;
				param[GetParamSyntax() + "GRP_5_SHIFT"] = value;
			}
		}

		public virtual double GRP_6_SHIFT
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["GRP_6_SHIFT"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["GRP_6_SHIFT"] = value;
				param[GetParamSyntax() + "GRP_6_SHIFT"] = value;
			}
		}

		public virtual double GRP_AVG_SHIFT
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["GRP_AVG_SHIFT"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["GRP_AVG_SHIFT"] = value;
				param[GetParamSyntax() + "GRP_AVG_SHIFT"] = value;
			}
		}

		public virtual double GRP_D_RATE
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["GRP_D_RATE"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["GRP_D_RATE"] = value;
				param[GetParamSyntax() + "GRP_D_RATE"] = value;
			}
		}

		public virtual double GRP_H_RATE
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["GRP_H_RATE"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["GRP_H_RATE"] = value;
				param[GetParamSyntax() + "GRP_H_RATE"] = value;
			}
		}

		public virtual double ACTUAL_AW_PAID
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["ACTUAL_AW_PAID"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["ACTUAL_AW_PAID"] = value;
				param[GetParamSyntax() + "ACTUAL_AW_PAID"] = value;
			}
		}

		public virtual double OWCPFEMPEE
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["OWCPFEMPEE"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["OWCPFEMPEE"] = value;
				param[GetParamSyntax() + "OWCPFEMPEE"] = value;
			}
		}

		public virtual double OWCPFEMPER
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["OWCPFEMPER"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["OWCPFEMPER"] = value;
				param[GetParamSyntax() + "OWCPFEMPER"] = value;
			}
		}

		public virtual double AWCPFEMPEE
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["AWCPFEMPEE"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["AWCPFEMPEE"] = value;
				param[GetParamSyntax() + "AWCPFEMPEE"] = value;
			}
		}

		public virtual double AWCPFEMPER
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["AWCPFEMPER"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["AWCPFEMPER"] = value;
				param[GetParamSyntax() + "AWCPFEMPER"] = value;
			}
		}

		public virtual double NSPOT
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["NSPOT"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["NSPOT"] = value;
				param[GetParamSyntax() + "NSPOT"] = value;
			}
		}

		public virtual double NSPSHIFT
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["NSPSHIFT"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["NSPSHIFT"] = value;
				param[GetParamSyntax() + "NSPSHIFT"] = value;
			}
		}

		public virtual double NSPALLW
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["NSPALLW"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["NSPALLW"] = value;
				param[GetParamSyntax() + "NSPALLW"] = value;
			}
		}

		public virtual double NSPDAILY
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["NSPDAILY"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["NSPDAILY"] = value;
				param[GetParamSyntax() + "NSPDAILY"] = value;
			}
		}

		public virtual double NSPRATE
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["NSPRATE"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["NSPRATE"] = value;
				param[GetParamSyntax() + "NSPRATE"] = value;
			}
		}

		public virtual double MSOWAGE
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["MSOWAGE"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["MSOWAGE"] = value;
				param[GetParamSyntax() + "MSOWAGE"] = value;
			}
		}

		public virtual double MSO
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["MSO"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["MSO"] = value;
				param[GetParamSyntax() + "MSO"] = value;
			}
		}

		public virtual double BONUSP
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["BONUSP"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["BONUSP"] = value;
				param[GetParamSyntax() + "BONUSP"] = value;
			}
		}

		public virtual double BONUSPEE
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["BONUSPEE"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["BONUSPEE"] = value;
				param[GetParamSyntax() + "BONUSPEE"] = value;
			}
		}

		public virtual double BONUSPER
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["BONUSPER"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["BONUSPER"] = value;
				param[GetParamSyntax() + "BONUSPER"] = value;
			}
		}

		public virtual double ADJCPFWAGE
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["ADJCPFWAGE"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["ADJCPFWAGE"] = value;
				param[GetParamSyntax() + "ADJCPFWAGE"] = value;
			}
		}

		public virtual double CPFMAXBAL
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["CPFMAXBAL"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["CPFMAXBAL"] = value;
				param[GetParamSyntax() + "CPFMAXBAL"] = value;
			}
		}

		public virtual double MSOADDWAGE
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["MSOADDWAGE"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["MSOADDWAGE"] = value;
				param[GetParamSyntax() + "MSOADDWAGE"] = value;
			}
		}

		public virtual double MSOADD
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["MSOADD"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["MSOADD"] = value;
				param[GetParamSyntax() + "MSOADD"] = value;
			}
		}

		public virtual double UNIONWAGE
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["UNIONWAGE"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["UNIONWAGE"] = value;
				param[GetParamSyntax() + "UNIONWAGE"] = value;
			}
		}

		public virtual double ORI_OWWAGE
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["ORI_OWWAGE"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["ORI_OWWAGE"] = value;
				param[GetParamSyntax() + "ORI_OWWAGE"] = value;
			}
		}

		public virtual double ORI_AWWAGE
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["ORI_AWWAGE"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["ORI_AWWAGE"] = value;
				param[GetParamSyntax() + "ORI_AWWAGE"] = value;
			}
		}

		public virtual string MY_COLUMN_START
		{
			get
			{
				try
				{
					// This is one of the four text columns; its fallback and its InitializeParam
					// default are "" rather than 0.
					return (System.String)currentRow["MY_COLUMN_START"];
				}
				catch
				{
					return "";
				}
			}
			set
			{
				currentRow["MY_COLUMN_START"] = value;
				param[GetParamSyntax() + "MY_COLUMN_START"] = value;
			}
		}

		public virtual double SOCSO_WAGE
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["SOCSO_WAGE"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["SOCSO_WAGE"] = value;
				param[GetParamSyntax() + "SOCSO_WAGE"] = value;
			}
		}

		public virtual double SOCSO_ER
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["SOCSO_ER"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["SOCSO_ER"] = value;
				param[GetParamSyntax() + "SOCSO_ER"] = value;
			}
		}

		public virtual double SOCSO_EE
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["SOCSO_EE"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["SOCSO_EE"] = value;
				param[GetParamSyntax() + "SOCSO_EE"] = value;
			}
		}

		public virtual double EPF_WAGE
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["EPF_WAGE"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["EPF_WAGE"] = value;
				param[GetParamSyntax() + "EPF_WAGE"] = value;
			}
		}

		public virtual double EMPLOYEE_EPF
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["EMPLOYEE_EPF"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["EMPLOYEE_EPF"] = value;
				param[GetParamSyntax() + "EMPLOYEE_EPF"] = value;
			}
		}

		public virtual double EMPLOYER_EPF
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["EMPLOYER_EPF"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["EMPLOYER_EPF"] = value;
				param[GetParamSyntax() + "EMPLOYER_EPF"] = value;
			}
		}

		public virtual double EPFVOL_WAGE
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["EPFVOL_WAGE"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["EPFVOL_WAGE"] = value;
				param[GetParamSyntax() + "EPFVOL_WAGE"] = value;
			}
		}

		public virtual double EMPLOYEE_EPFVOL
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["EMPLOYEE_EPFVOL"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["EMPLOYEE_EPFVOL"] = value;
				param[GetParamSyntax() + "EMPLOYEE_EPFVOL"] = value;
			}
		}

		public virtual double EMPLOYER_EPFVOL
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["EMPLOYER_EPFVOL"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["EMPLOYER_EPFVOL"] = value;
				param[GetParamSyntax() + "EMPLOYER_EPFVOL"] = value;
			}
		}

		public virtual double PCB_WAGE
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["PCB_WAGE"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["PCB_WAGE"] = value;
				param[GetParamSyntax() + "PCB_WAGE"] = value;
			}
		}

		public virtual double PCB_RELIEF
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["PCB_RELIEF"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["PCB_RELIEF"] = value;
				param[GetParamSyntax() + "PCB_RELIEF"] = value;
			}
		}

		public virtual double PCB_RELIEF_BONUS
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["PCB_RELIEF_BONUS"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["PCB_RELIEF_BONUS"] = value;
				param[GetParamSyntax() + "PCB_RELIEF_BONUS"] = value;
			}
		}

		public virtual double TAX_EXEMPT
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["TAX_EXEMPT"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["TAX_EXEMPT"] = value;
				param[GetParamSyntax() + "TAX_EXEMPT"] = value;
			}
		}

		public virtual double PCB_BONUS
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["PCB_BONUS"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["PCB_BONUS"] = value;
				param[GetParamSyntax() + "PCB_BONUS"] = value;
			}
		}

		public virtual double EPF_BONUS
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["EPF_BONUS"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["EPF_BONUS"] = value;
				param[GetParamSyntax() + "EPF_BONUS"] = value;
			}
		}

		public virtual double EPFVOL_BONUS
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["EPFVOL_BONUS"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["EPFVOL_BONUS"] = value;
				param[GetParamSyntax() + "EPFVOL_BONUS"] = value;
			}
		}

		public virtual double HRD_WAGE
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["HRD_WAGE"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				// HRD_WAGE comes last in both the insert and update column lists, after EIS_EE,
				// even though its property comes before HRD here.
				currentRow["HRD_WAGE"] = value;
				param[GetParamSyntax() + "HRD_WAGE"] = value;
			}
		}

		public virtual double HRD
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["HRD"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["HRD"] = value;
				param[GetParamSyntax() + "HRD"] = value;
			}
		}

		public virtual double EIS_WAGE
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["EIS_WAGE"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["EIS_WAGE"] = value;
				param[GetParamSyntax() + "EIS_WAGE"] = value;
			}
		}

		public virtual double EIS_ER
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["EIS_ER"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["EIS_ER"] = value;
				param[GetParamSyntax() + "EIS_ER"] = value;
			}
		}

		public virtual double EIS_EE
		{
			get
			{
				try
				{
					return Convert.ToDouble(currentRow["EIS_EE"]);
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				// Each column is written out by hand, so adding one takes a property like this
				// plus matching entries in ColumnNames, the constructor, InitializeParam, both
				// insert lists and the update SET list.
				currentRow["EIS_EE"] = value;
				param[GetParamSyntax() + "EIS_EE"] = value;
			}
		}
	}
}
