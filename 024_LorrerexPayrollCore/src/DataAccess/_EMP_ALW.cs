/*
 * Reads and writes rows of the EMP_ALW table through one DataSet, whose first table holds every
 * row loaded or added, and a currentRow cursor that all typed properties read and write. Each
 * property setter writes both the cursor row and the shared param dictionary, and Save later
 * builds its INSERT, UPDATE and DELETE commands from that dictionary. The Load methods fill the
 * table and point the cursor at its first row, and Rewind with MoveNext walk the rows in view
 * order. AMT, TAMT and INCREMENTAL pass through DoEncryptDecrypt on read, and AMT and TAMT also
 * pass through it on write, rather than being used as plain columns or parameters.
 */
using System;

namespace Lorrerex.PayrollCore.DataAccess
{
	/// <summary>
	/// Helpers used here but not declared here come from the myDBConnect base chain:
	/// GetParamSyntax, GetCommand, GetAdapter, CreateParameters, DoEncryptDecrypt, ActiveConnection
	/// and GetConnectString.
	/// </summary>
	public class _EMP_ALW : Connection.myDBConnect
	{
	
	
	/// <summary>
	/// Column name constants that match the EMP_ALW columns the properties below read and write.
	/// </summary>
	public class ColumnNames
	{
		public const string ALLOWANCEID = "ALLOWANCEID";
		public const string ALLOW_CODE = "ALLOW_CODE";
		public const string AMT = "AMT";
		public const string EA_IRA = "EA_IRA";
		public const string IS_FUND = "IS_FUND";
		public const string IS_VOL = "IS_VOL";
		public const string IS_SOCSO = "IS_SOCSO";
		public const string IS_OT = "IS_OT";
		public const string IS_TAX = "IS_TAX";
		public const string IS_RECURRING = "IS_RECURRING";
		public const string IS_PCB = "IS_PCB";
		public const string IS_PCB_FREQUENCY = "IS_PCB_FREQUENCY";
		public const string IS_NSP = "IS_NSP";
		public const string IS_GRP = "IS_GRP";
		public const string REPAYMENT_TIMES = "REPAYMENT_TIMES";
		public const string IS_NPL = "IS_NPL";
		public const string IS_ANL = "IS_ANL";
		public const string IS_SICK = "IS_SICK";
		public const string IS_ABSENT = "IS_ABSENT";
		public const string IS_PAY_MONTHLY = "IS_PAY_MONTHLY";
		public const string TAMT = "TAMT";
		public const string START_MTH = "START_MTH";
		public const string END_MTH = "END_MTH";
		public const string START_YEAR = "START_YEAR";
		public const string END_YEAR = "END_YEAR";
		public const string STARTDATE = "STARTDATE";
		public const string ENDDATE = "ENDDATE";
		public const string EFFDATE = "EFFDATE";
		public const string CURR_CODE = "CURR_CODE";
		public const string DESCRIPTION = "DESCRIPTION";
		public const string EMP_NO = "EMP_NO";
		public const string INCREMENTAL = "INCREMENTAL";
		public const string SPLIT_PAYMENT = "SPLIT_PAYMENT";

		public ColumnNames()
		{
		}
	}	

		/// <summary>
		/// Every command built here is given this transaction. It is null unless a constructor
		/// received one or a caller sets it.
		/// </summary>
		public System.Data.IDbTransaction transaction;
		/// <summary>
		/// Each load and each Save replaces this adapter, so it holds whichever adapter ran last.
		/// </summary>
		public System.Data.IDbDataAdapter dataAdapter;
		/// <summary>
		/// When set, GetConnection returns this connection in place of the base class's
		/// ActiveConnection.
		/// </summary>
		public System.Data.IDbConnection connection;
		/// <summary>
		/// The WHERE 1=0 filter returns no rows, so AddNew's Fill gets only the table's column
		/// layout.
		/// </summary>
		private string SelectSQL = "SELECT * FROM EMP_ALW WHERE 1=0";
		/// <summary>
		/// This is the row every property reads and writes. It stays null until a load finds a row,
		/// AddNew creates one, or Rewind finds rows in the view.
		/// </summary>
		private System.Data.DataRow currentRow = null;
		/// <summary>
		/// This walks Tables[0].DefaultView. Only Rewind creates it and only MoveNext advances it.
		/// </summary>
		private System.Collections.IEnumerator enumerator = null;
		/// <summary>
		/// Every Fill in this class writes into this same DataSet, and Tables[0] serves as the
		/// working table.
		/// </summary>
		protected System.Data.DataSet dataSet = new System.Data.DataSet();
		/// <summary>
		/// Keys are GetParamSyntax() plus a column name. Setters keep these values in step with
		/// currentRow, and Save hands the whole dictionary to CreateParameters for its commands.
		/// </summary>
		public System.Collections.Generic.Dictionary<string, object> param = new System.Collections.Generic.Dictionary<string, object>();

		/// <summary>
		/// Registers every key with a null value, so later indexer assignments replace entries
		/// instead of adding them. Values stay null until InitializeParam or a setter fills them.
		/// </summary>
		public _EMP_ALW()
		{
			param.Add(GetParamSyntax() + "ALLOWANCEID", null);
			param.Add(GetParamSyntax() + "ALLOW_CODE", null);
			param.Add(GetParamSyntax() + "AMT", null);
			param.Add(GetParamSyntax() + "EA_IRA", null);
			param.Add(GetParamSyntax() + "IS_FUND", null);
			param.Add(GetParamSyntax() + "IS_VOL", null);
			param.Add(GetParamSyntax() + "IS_SOCSO", null);
			param.Add(GetParamSyntax() + "IS_OT", null);
			param.Add(GetParamSyntax() + "IS_TAX", null);
			param.Add(GetParamSyntax() + "IS_RECURRING", null);
			param.Add(GetParamSyntax() + "IS_PCB", null);
			param.Add(GetParamSyntax() + "IS_PCB_FREQUENCY", null);
			param.Add(GetParamSyntax() + "IS_NSP", null);
			param.Add(GetParamSyntax() + "IS_GRP", null);
			param.Add(GetParamSyntax() + "REPAYMENT_TIMES", null);
			param.Add(GetParamSyntax() + "IS_NPL", null);
			param.Add(GetParamSyntax() + "IS_ANL", null);
			param.Add(GetParamSyntax() + "IS_SICK", null);
			param.Add(GetParamSyntax() + "IS_ABSENT", null);
			param.Add(GetParamSyntax() + "IS_PAY_MONTHLY", null);
			param.Add(GetParamSyntax() + "TAMT", null);
			param.Add(GetParamSyntax() + "START_MTH", null);
			param.Add(GetParamSyntax() + "END_MTH", null);
			param.Add(GetParamSyntax() + "START_YEAR", null);
			param.Add(GetParamSyntax() + "END_YEAR", null);
			param.Add(GetParamSyntax() + "STARTDATE", null);
			param.Add(GetParamSyntax() + "ENDDATE", null);
			param.Add(GetParamSyntax() + "EFFDATE", null);
			param.Add(GetParamSyntax() + "CURR_CODE", null);
			param.Add(GetParamSyntax() + "DESCRIPTION", null);
			param.Add(GetParamSyntax() + "EMP_NO", null);
			param.Add(GetParamSyntax() + "INCREMENTAL", null);
			param.Add(GetParamSyntax() + "SPLIT_PAYMENT", null);
		}

		/// <summary>
		/// Chains to the parameterless constructor so the param keys exist. The connection is left
		/// null, so GetConnection falls back to ActiveConnection.
		/// </summary>
		public _EMP_ALW(System.Data.IDbTransaction transaction) : this()
		{
			this.transaction = transaction;
		}

		/// <summary>
		/// Chains to the parameterless constructor first, then binds commands to the given
		/// connection and transaction.
		/// </summary>
		public _EMP_ALW(System.Data.IDbConnection connection, System.Data.IDbTransaction transaction) : this()
		{
			this.transaction = transaction;
			this.connection = connection;
		}

		/// <summary>
		/// Resets every param entry to a type default: 0 for numeric columns, "" for text and the
		/// parsed 01/01/1900 value for dates. Save calls this only after a successful update.
		/// </summary>
		public virtual void InitializeParam()
		{
			param[GetParamSyntax() + "ALLOWANCEID"] = 0;
			param[GetParamSyntax() + "ALLOW_CODE"] = "";
			param[GetParamSyntax() + "AMT"] = 0;
			param[GetParamSyntax() + "EA_IRA"] = 0;
			param[GetParamSyntax() + "IS_FUND"] = "";
			param[GetParamSyntax() + "IS_VOL"] = "";
			param[GetParamSyntax() + "IS_SOCSO"] = "";
			param[GetParamSyntax() + "IS_OT"] = "";
			param[GetParamSyntax() + "IS_TAX"] = "";
			param[GetParamSyntax() + "IS_RECURRING"] = "";
			param[GetParamSyntax() + "IS_PCB"] = "";
			param[GetParamSyntax() + "IS_PCB_FREQUENCY"] = 0;
			param[GetParamSyntax() + "IS_NSP"] = "";
			param[GetParamSyntax() + "IS_GRP"] = "";
			param[GetParamSyntax() + "REPAYMENT_TIMES"] = 0;
			param[GetParamSyntax() + "IS_NPL"] = "";
			param[GetParamSyntax() + "IS_ANL"] = "";
			param[GetParamSyntax() + "IS_SICK"] = "";
			param[GetParamSyntax() + "IS_ABSENT"] = "";
			param[GetParamSyntax() + "IS_PAY_MONTHLY"] = "";
			param[GetParamSyntax() + "TAMT"] = 0;
			param[GetParamSyntax() + "START_MTH"] = 0;
			param[GetParamSyntax() + "END_MTH"] = 0;
			param[GetParamSyntax() + "START_YEAR"] = 0;
			param[GetParamSyntax() + "END_YEAR"] = 0;
			param[GetParamSyntax() + "STARTDATE"] = System.DateTime.Parse("01/01/1900");
			param[GetParamSyntax() + "ENDDATE"] = System.DateTime.Parse("01/01/1900");
			param[GetParamSyntax() + "EFFDATE"] = System.DateTime.Parse("01/01/1900");
			param[GetParamSyntax() + "CURR_CODE"] = "";
			param[GetParamSyntax() + "DESCRIPTION"] = "";
			param[GetParamSyntax() + "EMP_NO"] = "";
			param[GetParamSyntax() + "INCREMENTAL"] = 0;
			param[GetParamSyntax() + "SPLIT_PAYMENT"] = "";
		}

		/// <summary>
		/// Appends a blank row with RowState Added, which Save later turns into an INSERT. The row
		/// becomes currentRow so the setters fill it.
		/// </summary>
		public virtual void AddNew()
		{
			// Only the first call on a DataSet with no tables queries the database. Later calls
			// reuse the existing Tables[0], whichever load created it, so the new row takes that
			// table's columns.
			if (this.dataSet.Tables.Count == 0)
			{
				System.Data.IDbCommand command = GetCommand();
				command.Connection = GetConnection();
				command.CommandType = System.Data.CommandType.Text;
				command.Transaction = GetTransaction();
				command.CommandText = SelectSQL;
				dataAdapter = GetAdapter();
				dataAdapter.SelectCommand = command;
				dataAdapter.Fill(this.dataSet);
			}
			this.currentRow = this.dataSet.Tables[0].NewRow();
			this.dataSet.Tables[0].Rows.Add(this.currentRow);
		}

		/// <summary>
		/// Builds the column list shared by the SELECTs in this class. Callers put it between
		/// SELECT and FROM.
		/// </summary>
		protected string GetEMP_ALWQuery()
		{
			 // The last three entries are whatever DoEncryptDecrypt returns for INCREMENTAL, TAMT
			 // and AMT with true, used in place of plain column names. SPLIT_PAYMENT is not in
			 // this list, so loads that need it append it themselves.
			 string strSQL = "[ALLOWANCEID],\r\n " +
" [ALLOW_CODE],\r\n " +
" [EA_IRA],\r\n " +
" [IS_FUND],\r\n " +
" [IS_VOL],\r\n " +
" [IS_SOCSO],\r\n " +
" [IS_OT],\r\n " +
" [IS_TAX],\r\n " +
" [IS_RECURRING],\r\n " +
" [IS_PCB],\r\n " +
" [IS_PCB_FREQUENCY],\r\n " +
" [IS_NSP],\r\n " +
" [IS_GRP],\r\n " +
" [REPAYMENT_TIMES],\r\n " +
" [IS_NPL],\r\n " +
" [IS_ANL],\r\n " +
" [IS_SICK],\r\n " +
" [IS_ABSENT],\r\n " +
" [IS_PAY_MONTHLY],\r\n " +
" [START_MTH],\r\n " +
" [END_MTH],\r\n " +
" [START_YEAR],\r\n " +
" [END_YEAR],\r\n " +
" [STARTDATE],\r\n " +
" [ENDDATE],\r\n " +
" [EFFDATE],\r\n " +
" [CURR_CODE],\r\n " +
" [DESCRIPTION],\r\n " +
" [EMP_NO],\r\n " +
" [IS_NPITEM]," + DoEncryptDecrypt("INCREMENTAL", true) + "," + DoEncryptDecrypt("TAMT", true) + "," + DoEncryptDecrypt("AMT", true) + "";
			 return strSQL;
		}
	
		/// <summary>
		/// Fills the table with every EMP_ALW row and leaves the cursor on the first row in view
		/// order. Returns whether the table holds any rows.
		/// </summary>
		public virtual bool LoadAll()
		{
			bool loaded = false;
			
			// This GetAdapter overload takes the SQL and a connect string. The next two lines then
			// point its command at GetConnection() and the current transaction.
			dataAdapter = GetAdapter("SELECT " + GetEMP_ALWQuery() + " FROM EMP_ALW;", GetConnectString);
			dataAdapter.SelectCommand.Transaction = GetTransaction();
			dataAdapter.SelectCommand.Connection = GetConnection();
			dataAdapter.Fill(dataSet);
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				loaded = true;
			}
			// Rewind replaces the currentRow picked just above with the first row of DefaultView
			// and primes the enumerator, so the first MoveNext goes to the second row.
			Rewind();
			return loaded;
		}

		/// <summary>
		/// Loads the rows whose ALLOWANCEID matches and makes the first row held current. Returns
		/// false if the table is still empty.
		/// </summary>
		public virtual bool LoadByKey(int ALLOWANCEID)
		{
			bool loaded = false;
			 // This local param hides the field of the same name, so the field's values are
			 // untouched. The Clear at the end empties only this local dictionary.
			 System.Collections.Generic.Dictionary<string, object> param = new System.Collections.Generic.Dictionary<string, object>();
			 param.Add(this.GetParamSyntax() + "ALLOWANCEID",ALLOWANCEID);
			System.Data.IDbCommand command = CreateParameters(param);
			command.Connection = this.GetConnection();
			command.Transaction = this.GetTransaction();
			command.CommandType = System.Data.CommandType.Text;
			 command.CommandText = "SELECT " + GetEMP_ALWQuery() + " FROM EMP_ALW WHERE ALLOWANCEID = " + this.GetParamSyntax() + "ALLOWANCEID;";
			 
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = command;
			// Fill adds to the rows already in Tables[0], so Rows[0] is the first row held, which
			// comes from an earlier load unless ClearDataSet ran first. The enumerator is not
			// reset here, so call Rewind before looping with MoveNext.
			dataAdapter.Fill(this.dataSet);
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				loaded = true;
			}
			param.Clear();
			return loaded;
		}

		/// <summary>
		/// Loads every allowance row for one employee. With bMulti true, SPLIT_PAYMENT is also
		/// selected so that its property can read it.
		/// </summary>
		public virtual bool LoadByKey(string empCode, bool bMulti = false)
		{
			bool loaded = false;
			 System.Collections.Generic.Dictionary<string, object> param = new System.Collections.Generic.Dictionary<string, object>();
			 param.Add(this.GetParamSyntax() + "EMP_NO",empCode);
			System.Data.IDbCommand command = CreateParameters(param);
			command.Connection = this.GetConnection();
			command.Transaction = this.GetTransaction();
			command.CommandType = System.Data.CommandType.Text;
			 if(bMulti)
				 command.CommandText = "SELECT " + GetEMP_ALWQuery() + ",SPLIT_PAYMENT FROM EMP_ALW WHERE EMP_NO = " + this.GetParamSyntax() + "EMP_NO;";
			 else
				command.CommandText = "SELECT " + GetEMP_ALWQuery() + " FROM EMP_ALW WHERE EMP_NO = " + this.GetParamSyntax() + "EMP_NO;";
			
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = command;
			dataAdapter.Fill(this.dataSet);
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				loaded = true;
			}
			param.Clear();
			return loaded;
		}

		/// <summary>
		/// Loads an employee's rows whose ENDDATE is on or after StartDate, plus rows that pass the
		/// ISNULL(ENDDATE,'') = '' test. bMulti adds SPLIT_PAYMENT as in LoadByKey(string, bool).
		/// </summary>
		public virtual bool LoadByKeyStartDate(string empCode, DateTime StartDate, bool bMulti)
		{
			bool loaded = false;
			System.Collections.Generic.Dictionary<string, object> param = new System.Collections.Generic.Dictionary<string, object>();
			param.Add(this.GetParamSyntax() + "EMP_NO", empCode);
			// StartDate goes in as "yyyy-MM-dd" text rather than as a DateTime, so the server
			// converts it when comparing it with ENDDATE.
			param.Add(this.GetParamSyntax() + "STARTDATE", StartDate.ToString("yyyy-MM-dd"));
			System.Data.IDbCommand command = CreateParameters(param);
			command.Connection = this.GetConnection();
			command.Transaction = this.GetTransaction();
			command.CommandType = System.Data.CommandType.Text;
			if (bMulti)
				command.CommandText = "SELECT " + GetEMP_ALWQuery() + ",SPLIT_PAYMENT FROM EMP_ALW WHERE EMP_NO = " + this.GetParamSyntax() + "EMP_NO AND (ENDDATE >= " + this.GetParamSyntax() + "STARTDATE OR ISNULL(ENDDATE,'') = '');";
			else
				command.CommandText = "SELECT " + GetEMP_ALWQuery() + " FROM EMP_ALW WHERE EMP_NO = " + this.GetParamSyntax() + "EMP_NO AND (ENDDATE >= " + this.GetParamSyntax() + "STARTDATE OR ISNULL(ENDDATE,'') = '');";

			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = command;
			dataAdapter.Fill(this.dataSet);
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				loaded = true;
			}
			param.Clear();
			return loaded;
		}

		/// <summary>
		/// Produces the same query as LoadByKey(empCode, true).
		/// </summary>
		public virtual bool LoadByKeyWithSplitPayment(string empCode)
		{
			bool loaded = false;
			 System.Collections.Generic.Dictionary<string, object> param = new System.Collections.Generic.Dictionary<string, object>();
			 param.Add(this.GetParamSyntax() + "EMP_NO",empCode);
			System.Data.IDbCommand command = CreateParameters(param);
			command.Connection = this.GetConnection();
			command.Transaction = this.GetTransaction();
			command.CommandType = System.Data.CommandType.Text;
			 command.CommandText = "SELECT " + GetEMP_ALWQuery() + ",SPLIT_PAYMENT FROM EMP_ALW WHERE EMP_NO = " + this.GetParamSyntax() + "EMP_NO;";
			
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = command;
			dataAdapter.Fill(this.dataSet);
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				loaded = true;
			}
			param.Clear();
			return loaded;
		}

		/// <summary>
		/// Loads the rows for one employee and allowance code. Several rows can match, and the
		/// first one held becomes current.
		/// </summary>
		public virtual bool LoadByKey(string empCode, string allow_code)
		{
			bool loaded = false;
			 System.Collections.Generic.Dictionary<string, object> param = new System.Collections.Generic.Dictionary<string, object>();
			 param.Add(this.GetParamSyntax() + "EMP_NO",empCode);
			 param.Add(this.GetParamSyntax() + "ALLOW_CODE",allow_code);
			System.Data.IDbCommand command = CreateParameters(param);
			command.Connection = this.GetConnection();
			command.Transaction = this.GetTransaction();
			command.CommandType = System.Data.CommandType.Text;
			 command.CommandText = "SELECT " + GetEMP_ALWQuery() + " FROM EMP_ALW WHERE EMP_NO = " + this.GetParamSyntax() + "EMP_NO AND ALLOW_CODE = " + this.GetParamSyntax() + "ALLOW_CODE;";
			
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = command;
			dataAdapter.Fill(this.dataSet);
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				loaded = true;
			}
			param.Clear();
			return loaded;
		}

		/// <summary>
		/// Finds the employee's rows for the allowance code and IS_PCB flag that cover ADate.
		/// Because of the ORDER BY, the first row returned is the one made current.
		/// </summary>
		public virtual bool LoadByKey(string sEMPCODE, string sALLOW_CODE, DateTime dADate, string IS_PCB)
		{
			bool loaded = false;
			 System.Collections.Generic.Dictionary<string, object> param = new System.Collections.Generic.Dictionary<string, object>();
			 param.Add(this.GetParamSyntax() + "EMP_NO",sEMPCODE);
			 param.Add(this.GetParamSyntax() + "ALLOW_CODE",sALLOW_CODE);
			 // ADate is sent as "MM/dd/yyyy" text and is compared against CAST(... AS DATE) values
			 // on the server.
			 param.Add(this.GetParamSyntax() + "ADATE",dADate.ToString("MM/dd/yyyy"));
			 param.Add(this.GetParamSyntax() + "IS_PCB",IS_PCB);
			System.Data.IDbCommand command = CreateParameters(param);
			command.Connection = this.GetConnection();
			command.Transaction = this.GetTransaction();
			command.CommandType = System.Data.CommandType.Text;
			 // AND binds tighter than OR, so a row qualifies when EFFDATE <= ADATE <= ENDDATE, or
			 // when ENDDATE is null whatever its EFFDATE. DIFF is days from ENDDATE to ADATE plus
			 // one. For example, an ENDDATE 10 days after ADATE gives -9 and one 3 days after
			 // gives -2, so the later-ending row sorts first. Null-ENDDATE rows have a null DIFF,
			 // which SQL Server sorts ahead of the others.
			 command.CommandText = "SELECT DATEDIFF(D,ENDDATE," + this.GetParamSyntax() + "ADATE)+1 AS DIFF, " + GetEMP_ALWQuery() + " FROM EMP_ALW WHERE EMP_NO = " + this.GetParamSyntax() + "EMP_NO AND ALLOW_CODE = " + this.GetParamSyntax() + "ALLOW_CODE AND (CAST(ENDDATE AS DATE) >= " + this.GetParamSyntax() + "ADATE AND CAST(EFFDATE AS DATE) <= " + this.GetParamSyntax() + "ADATE OR ENDDATE IS NULL)AND IS_PCB = " + this.GetParamSyntax() + "IS_PCB ORDER BY DIFF ";
			 
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = command;
			dataAdapter.Fill(this.dataSet);
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				loaded = true;
			}
			param.Clear();
			return loaded;
		}

		/// <summary>
		/// Same lookup as the four-argument overload, also filtered on IS_PAY_MONTHLY derived from
		/// Cycle.
		/// </summary>
		public virtual bool LoadByKey(string sEMPCODE, string sALLOW_CODE, DateTime dADate, string IS_PCB, string Cycle)
		{
			bool loaded = false;
			// Cycle "E" becomes "T" and "M" becomes "F". Any other value, for example "X", is
			// compared with IS_PAY_MONTHLY unchanged.
			if (Cycle == "E") Cycle = "T"; else if (Cycle == "M") Cycle = "F";
			System.Collections.Generic.Dictionary<string, object> param = new System.Collections.Generic.Dictionary<string, object>();
			param.Add(this.GetParamSyntax() + "EMP_NO", sEMPCODE);
			param.Add(this.GetParamSyntax() + "ALLOW_CODE", sALLOW_CODE);
			param.Add(this.GetParamSyntax() + "ADATE", dADate.ToString("MM/dd/yyyy"));
			param.Add(this.GetParamSyntax() + "IS_PCB", IS_PCB);
			param.Add(this.GetParamSyntax() + "IS_PAY_MONTHLY", Cycle);
			System.Data.IDbCommand command = CreateParameters(param);
			command.Connection = this.GetConnection();
			command.Transaction = this.GetTransaction();
			command.CommandType = System.Data.CommandType.Text;
			command.CommandText = "SELECT DATEDIFF(D,ENDDATE," + this.GetParamSyntax() + "ADATE)+1 AS DIFF, " + GetEMP_ALWQuery() + " FROM EMP_ALW WHERE EMP_NO = " + this.GetParamSyntax() + "EMP_NO AND ALLOW_CODE = " + this.GetParamSyntax() + "ALLOW_CODE AND (CAST(ENDDATE AS DATE) >= " + this.GetParamSyntax() + "ADATE AND CAST(EFFDATE AS DATE) <= " + this.GetParamSyntax() + "ADATE OR ENDDATE IS NULL) AND IS_PCB = " + this.GetParamSyntax() + "IS_PCB AND IS_PAY_MONTHLY =" + this.GetParamSyntax() + "IS_PAY_MONTHLY ORDER BY DIFF ";

			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = command;
			dataAdapter.Fill(this.dataSet);
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				loaded = true;
			}
			param.Clear();
			return loaded;
		}

		/// <summary>
		/// Matches EFFDATE and ENDDATE exactly, passed as DateTime parameters rather than as
		/// formatted text.
		/// </summary>
		public virtual bool LoadByKey(string sEMPCODE, string sALLOW_CODE, DateTime dSTARTDATE, DateTime dENDDATE)
		{
			bool loaded = false;
			 System.Collections.Generic.Dictionary<string, object> param = new System.Collections.Generic.Dictionary<string, object>();
			 param.Add(this.GetParamSyntax() + "EMP_NO",sEMPCODE);
			 param.Add(this.GetParamSyntax() + "ALLOW_CODE",sALLOW_CODE);
			 // dSTARTDATE is bound to the EFFDATE parameter, so it is compared with EFFDATE, not
			 // with STARTDATE.
			 param.Add(this.GetParamSyntax() + "EFFDATE",dSTARTDATE);
			 param.Add(this.GetParamSyntax() + "ENDDATE",dENDDATE);
			System.Data.IDbCommand command = CreateParameters(param);
			command.Connection = this.GetConnection();
			command.Transaction = this.GetTransaction();
			command.CommandType = System.Data.CommandType.Text;
			 command.CommandText = "SELECT " + GetEMP_ALWQuery() + " FROM EMP_ALW WHERE EMP_NO = " + this.GetParamSyntax() + "EMP_NO AND ALLOW_CODE = " + this.GetParamSyntax() + "ALLOW_CODE AND ENDDATE = " + this.GetParamSyntax() + "ENDDATE AND EFFDATE = " + this.GetParamSyntax() + "EFFDATE;";
			 
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = command;
			dataAdapter.Fill(this.dataSet);
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				loaded = true;
			}
			param.Clear();
			return loaded;
		}

		/// <summary>
		/// Matches rows whose START_MTH and START_YEAR equal the given numbers exactly.
		/// </summary>
		public virtual bool LoadByKey(string empCode, string allow_code, int start_mth, int start_yr)
		{
			bool loaded = false;
			 System.Collections.Generic.Dictionary<string, object> param = new System.Collections.Generic.Dictionary<string, object>();
			 param.Add(this.GetParamSyntax() + "EMP_NO",empCode);
			 param.Add(this.GetParamSyntax() + "ALLOW_CODE",allow_code);
			 param.Add(this.GetParamSyntax() + "START_MTH",start_mth);
			 param.Add(this.GetParamSyntax() + "START_YEAR",start_yr);
			System.Data.IDbCommand command = CreateParameters(param);
			command.Connection = this.GetConnection();
			command.Transaction = this.GetTransaction();
			command.CommandType = System.Data.CommandType.Text;
			 command.CommandText = "SELECT " + GetEMP_ALWQuery() + " FROM EMP_ALW WHERE EMP_NO = " + this.GetParamSyntax() + "EMP_NO AND ALLOW_CODE = " + this.GetParamSyntax() + "ALLOW_CODE AND START_MTH = " + this.GetParamSyntax() + "START_MTH AND START_YEAR=" + this.GetParamSyntax() + "START_YEAR;";
			 
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = command;
			dataAdapter.Fill(dataSet);
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				loaded = true;
			}
			param.Clear();
			return loaded;
		}

		/// <summary>
		/// Finds the employee's rows for the allowance code whose ENDDATE equals dENDDATE exactly.
		/// </summary>
		public virtual bool LoadByKeyWithContinuity(string empCode, string allow_code, DateTime dENDDATE)
		{
			bool loaded = false;
			 System.Collections.Generic.Dictionary<string, object> param = new System.Collections.Generic.Dictionary<string, object>();
			 param.Add(this.GetParamSyntax() + "EMP_NO",empCode);
			 param.Add(this.GetParamSyntax() + "ALLOW_CODE",allow_code);
			 param.Add(this.GetParamSyntax() + "ENDDATE",dENDDATE);
			System.Data.IDbCommand command = CreateParameters(param);
			command.Connection = this.GetConnection();
			command.Transaction = this.GetTransaction();
			command.CommandType = System.Data.CommandType.Text;
			 command.CommandText = "SELECT " + GetEMP_ALWQuery() + " FROM EMP_ALW WHERE EMP_NO = " + this.GetParamSyntax() + "EMP_NO AND ALLOW_CODE = " + this.GetParamSyntax() + "ALLOW_CODE AND ENDDATE = " + this.GetParamSyntax() + "ENDDATE;";
			 
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = command;
			dataAdapter.Fill(this.dataSet);
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				loaded = true;
			}
			param.Clear();
			return loaded;
		}

	
		/// <summary>
		/// Sums the employee's allowance amounts for one pay period into a single AMT column. The
		/// result goes into dataSet and currentRow is not moved, so callers read it from
		/// GetDataSet.
		/// </summary>
		public virtual bool LoadTotalAllowAmtByEmpNoNPeriod(string empCode, string period)
		{
			System.Collections.Generic.Dictionary<string, object> param = new System.Collections.Generic.Dictionary<string, object>();
			param.Add(this.GetParamSyntax() + "EMP_NO", empCode);
			param.Add(this.GetParamSyntax() + "PERIOD", period);

			System.Data.IDbCommand command = CreateParameters(param);
			command.Connection = GetConnection();
			command.Transaction = GetTransaction();
			command.CommandType = System.Data.CommandType.Text;
			// An allowance counts when its STARTDATE/ENDDATE range overlaps the pay group's
			// START_DATE..END_DATE for PERIOD, with a null bound left open. The ALLOWNCE row must
			// have IS_OT 'T' and a YEAR equal to the first four characters of PERIOD. SUM with no
			// GROUP BY returns one row even when nothing matches, with a null AMT.
			command.CommandText = @"
                            SELECT SUM(" + DoEncryptDecrypt("AMT", true) + @") AS AMT
                            FROM EMPLOYEE EE
                            INNER JOIN PGRP_TRX PG
                            ON PG.PAY_GROUP = EE.PAY_GROUP
                            INNER JOIN EMP_ALW EA
                            ON EE.EMP_NO = EA.EMP_NO
                            INNER JOIN ALLOWNCE A
                            ON EA.ALLOW_CODE = A.ALLOW_CODE
                            WHERE EE.EMP_NO = @EMP_NO 
                            AND (EA.STARTDATE IS NULL OR EA.STARTDATE <= PG.[END_DATE]) 
                            AND (EA.ENDDATE IS NULL OR EA.ENDDATE >= PG.[START_DATE])
                            AND A.[YEAR] = LEFT(@PERIOD,4)
                            AND A.IS_OT = 'T'
                            AND PG.PERIOD = @PERIOD
                            ";

			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = command;
			dataAdapter.Fill(dataSet);
			param.Clear();
			// Returns true whether or not any allowance matched.
			return true;
		}

		/// <summary>
		/// Writes every added, modified or deleted row of Tables[0] back through one adapter. All
		/// three commands take their values from the param dictionary.
		/// </summary>
		public virtual void Save()
		{
			bool needInsert = false;
			bool needUpdate = false;
			bool needDelete = false;

			try
			{
				// Scans row states only to decide which commands to build. If the DataSet has no
				// table, the Tables[0] access throws and the catch below reports it.
				if (dataSet.Tables[0].Rows.Count > 0)
			{
				foreach(System.Data.DataRow row in this.dataSet.Tables[0].Rows)
				{
					switch(row.RowState)
					{
						case System.Data.DataRowState.Added:
							needInsert = true;
							break;
						case System.Data.DataRowState.Modified:
							needUpdate = true;
							break;
						case System.Data.DataRowState.Deleted:
							needDelete = true;
							break;
					}
				}
			}

			// A fresh adapter gets only the commands whose flags were set. Because the flags
			// mirror the row states present, each state that Update meets has its command.
			dataAdapter = GetAdapter();
			if(needInsert)
			{
				// CreateInsertCommand and CreateUpdateCommand call ToString on param's AMT and
				// TAMT entries. Those entries must therefore be filled, by InitializeParam or the
				// setters, before saving added or modified rows, or the call throws.
				dataAdapter.InsertCommand = CreateInsertCommand(param);
				dataAdapter.InsertCommand.Connection = this.GetConnection();
				dataAdapter.InsertCommand.Transaction = this.GetTransaction();
			}
			if(needUpdate)
			{
				dataAdapter.UpdateCommand = CreateUpdateCommand(param);
				dataAdapter.UpdateCommand.Connection = this.GetConnection();
				dataAdapter.UpdateCommand.Transaction = this.GetTransaction();
			}
			if(needDelete)
			{
				dataAdapter.DeleteCommand = CreateDeleteCommand(param);
				dataAdapter.DeleteCommand.Connection = this.GetConnection();
				dataAdapter.DeleteCommand.Transaction = this.GetTransaction();
			}

			// Update runs, for each changed row, the command that matches its RowState.
			dataAdapter.Update(this.dataSet);

			// Runs only after Update succeeds, so param keeps its values when saving fails.
			InitializeParam();
			}
			catch(Exception e)
			{
				// The new Exception carries only the original message text, so callers can catch
				// only Exception, not the original type.
				throw new Exception("Error found with details: \n"
					+"\t"+e.Message);
			}
		}

		/// <summary>
		/// Prefers the connection given to the constructor and otherwise uses the base class's
		/// ActiveConnection.
		/// </summary>
		public System.Data.IDbConnection GetConnection()
		{
			if(connection!=null)
				return connection;
			else {
				return this.ActiveConnection;
			}
		}

		public System.Data.IDbTransaction GetTransaction()
		{
			return this.transaction;
		}

		/// <summary>
		/// Deleting a row still in state Added removes it from the table outright. A loaded row is
		/// marked Deleted, and Save then issues a DELETE keyed on the ALLOWANCEID parameter.
		/// Nothing happens when there is no current row.
		/// </summary>
		public virtual void DeleteCurrentRow()
		{
			if(currentRow!=null)
				{
					currentRow.Delete();
				}
		}

		/// <summary>
		/// Returns Detached when there is no current row, the same state a row has before it is
		/// added to a table.
		/// </summary>
		public System.Data.DataRowState RowState()
		{
			if (dataSet.Tables[0] != null && currentRow != null)
			{
				return currentRow.RowState;
			}
			else {
				return System.Data.DataRowState.Detached;
			}
		}

		/// <summary>
		/// Counts rows through DefaultView, which by default leaves out Deleted rows. After
		/// DeleteCurrentRow this can therefore be lower than Rows.Count.
		/// </summary>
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

		/// <summary>
		/// Clears the cursor and enumerator first, so an empty view leaves no current row and
		/// MoveNext returns false.
		/// </summary>
		public void Rewind()
		{
			this.currentRow = null;
			this.enumerator = null;
			if (dataSet.Tables[0] != null)
			{
				if(dataSet.Tables[0].DefaultView.Count > 0)
				{
					this.enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
					// The first MoveNext positions the enumerator on row one, so Rewind already
					// makes that row current.
					this.enumerator.MoveNext();
					var rec = (System.Data.DataRowView) this.enumerator.Current;
					this.currentRow = (System.Data.DataRow) rec.Row;
				}
			}
		}

		/// <summary>
		/// Moves the cursor to the next row in view order and returns false once the rows run out
		/// or Rewind has not been called.
		/// </summary>
		public bool MoveNext()
		{
			bool retVal = false;
			if(this.enumerator != null && this.enumerator.MoveNext())
			{
				var rec = (System.Data.DataRowView) this.enumerator.Current;
				this.currentRow = (System.Data.DataRow) rec.Row;
				retVal = true;
			}
			return retVal;
		}

		/// <summary>
		/// DataSet.Clear drops every row but keeps the tables. Rows removed this way are not marked
		/// Deleted, so Save will not delete them. currentRow and the enumerator are left untouched,
		/// so call a Load or Rewind before reading again.
		/// </summary>
		public bool ClearDataSet()
		{
			bool retVal = false;
			dataSet.Clear();
			// Returns true only when a first table exists and is now empty, and false when the
			// DataSet has no tables.
			if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0) retVal = true;
			return retVal;
		}

		/// <summary>
		/// Returns the same DataSet instance, not a copy, so row changes made through it are seen
		/// by Save.
		/// </summary>
		public System.Data.DataSet GetDataSet
		{
			get {
					return this.dataSet;
				}
		}

		/// <summary>
		/// AMT and TAMT are not bound as parameters. Their param values go through ToString and
		/// DoEncryptDecrypt(..., false), and the result is written into the SQL text; an AMT of
		/// 150.5, for example, is passed in as "150.5". ALLOWANCEID, INCREMENTAL and SPLIT_PAYMENT
		/// are not among the inserted columns.
		/// </summary>
		protected System.Data.IDbCommand CreateInsertCommand(System.Collections.Generic.Dictionary<string, object> param)
		{
			System.Data.IDbCommand command = CreateParameters(param);
			command.CommandType = System.Data.CommandType.Text;
			command.CommandText = "INSERT INTO EMP_ALW(ALLOW_CODE, AMT, EA_IRA, IS_FUND, IS_VOL, IS_SOCSO, IS_OT, IS_TAX, IS_RECURRING, IS_PCB, IS_PCB_FREQUENCY, IS_NSP, IS_GRP, REPAYMENT_TIMES, IS_NPL, IS_ANL, IS_SICK, IS_ABSENT, IS_PAY_MONTHLY, TAMT, START_MTH, END_MTH, START_YEAR, END_YEAR, STARTDATE, ENDDATE, EFFDATE, CURR_CODE, DESCRIPTION, EMP_NO) VALUES ("+ GetParamSyntax() +"ALLOW_CODE, "+ DoEncryptDecrypt(param[GetParamSyntax() + "AMT"].ToString(), false) + "," + GetParamSyntax() +"EA_IRA, "+ GetParamSyntax() +"IS_FUND, "+ GetParamSyntax() +"IS_VOL, "+ GetParamSyntax() +"IS_SOCSO, "+ GetParamSyntax() +"IS_OT, "+ GetParamSyntax() +"IS_TAX, "+ GetParamSyntax() +"IS_RECURRING, "+ GetParamSyntax() +"IS_PCB, "+ GetParamSyntax() +"IS_PCB_FREQUENCY, "+ GetParamSyntax() +"IS_NSP, "+ GetParamSyntax() +"IS_GRP, "+ GetParamSyntax() +"REPAYMENT_TIMES, "+ GetParamSyntax() +"IS_NPL, "+ GetParamSyntax() +"IS_ANL, "+ GetParamSyntax() +"IS_SICK, "+ GetParamSyntax() +"IS_ABSENT, "+ GetParamSyntax() +"IS_PAY_MONTHLY, "+ DoEncryptDecrypt(param[GetParamSyntax() + "TAMT"].ToString(), false) + "," + GetParamSyntax() +"START_MTH, "+ GetParamSyntax() +"END_MTH, "+ GetParamSyntax() +"START_YEAR, "+ GetParamSyntax() +"END_YEAR, "+ GetParamSyntax() +"STARTDATE, "+ GetParamSyntax() +"ENDDATE, "+ GetParamSyntax() +"EFFDATE, "+ GetParamSyntax() +"CURR_CODE, "+ GetParamSyntax() +"DESCRIPTION, "+ GetParamSyntax() +"EMP_NO);";
			return command;
		}

		/// <summary>
		/// Writes every column except ALLOWANCEID, INCREMENTAL and SPLIT_PAYMENT from param to the
		/// row whose ALLOWANCEID matches. AMT and TAMT are written into the text as in
		/// CreateInsertCommand.
		/// </summary>
		protected System.Data.IDbCommand CreateUpdateCommand(System.Collections.Generic.Dictionary<string, object> param)
		{
			System.Data.IDbCommand command = CreateParameters(param);
			command.CommandType = System.Data.CommandType.Text;
			command.CommandText = "UPDATE EMP_ALW SET ALLOW_CODE="+ GetParamSyntax() +"ALLOW_CODE,AMT =" + DoEncryptDecrypt(param[GetParamSyntax() + "AMT"].ToString(), false) + ",EA_IRA="+ GetParamSyntax() +"EA_IRA, IS_FUND="+ GetParamSyntax() +"IS_FUND, IS_VOL="+ GetParamSyntax() +"IS_VOL, IS_SOCSO="+ GetParamSyntax() +"IS_SOCSO, IS_OT="+ GetParamSyntax() +"IS_OT, IS_TAX="+ GetParamSyntax() +"IS_TAX, IS_RECURRING="+ GetParamSyntax() +"IS_RECURRING, IS_PCB="+ GetParamSyntax() +"IS_PCB, IS_PCB_FREQUENCY="+ GetParamSyntax() +"IS_PCB_FREQUENCY, IS_NSP="+ GetParamSyntax() +"IS_NSP, IS_GRP="+ GetParamSyntax() +"IS_GRP, REPAYMENT_TIMES="+ GetParamSyntax() +"REPAYMENT_TIMES, IS_NPL="+ GetParamSyntax() +"IS_NPL, IS_ANL="+ GetParamSyntax() +"IS_ANL, IS_SICK="+ GetParamSyntax() +"IS_SICK, IS_ABSENT="+ GetParamSyntax() +"IS_ABSENT, IS_PAY_MONTHLY="+ GetParamSyntax() +"IS_PAY_MONTHLY,TAMT =" + DoEncryptDecrypt(param[GetParamSyntax() + "TAMT"].ToString(), false) + ",START_MTH="+ GetParamSyntax() +"START_MTH, END_MTH="+ GetParamSyntax() +"END_MTH, START_YEAR="+ GetParamSyntax() +"START_YEAR, END_YEAR="+ GetParamSyntax() +"END_YEAR, STARTDATE="+ GetParamSyntax() +"STARTDATE, ENDDATE="+ GetParamSyntax() +"ENDDATE, EFFDATE="+ GetParamSyntax() +"EFFDATE, CURR_CODE="+ GetParamSyntax() +"CURR_CODE, DESCRIPTION="+ GetParamSyntax() +"DESCRIPTION, EMP_NO="+ GetParamSyntax() +"EMP_NO WHERE ALLOWANCEID="+ GetParamSyntax() +"ALLOWANCEID;";
			return command;
		}

		/// <summary>
		/// Removes the row whose ALLOWANCEID equals the ALLOWANCEID entry in param.
		/// </summary>
		protected System.Data.IDbCommand CreateDeleteCommand(System.Collections.Generic.Dictionary<string, object> param)
		{
			System.Data.IDbCommand command = CreateParameters(param);
			command.CommandType = System.Data.CommandType.Text;
			command.CommandText = "DELETE FROM EMP_ALW WHERE ALLOWANCEID="+ GetParamSyntax() +"ALLOWANCEID;";
			return command;
		}
	
		#region properties

		/// <summary>
		/// Each getter below catches any exception and returns a default. This covers a null
		/// currentRow, a missing column, DBNull, or a stored value whose type is not exactly the
		/// one being unboxed. Setters do not catch, so they throw when currentRow is null.
		/// </summary>
		public virtual  int ALLOWANCEID
		{
			get
			{
				 try
				 {
				 return (int)currentRow["ALLOWANCEID"];
				 }
				 catch
				 {
					 return 0;
				 }
			}
			set
			{
				currentRow["ALLOWANCEID"] = value;
				// Each setter also stores the value in param, which is where Save reads it from.
				param[GetParamSyntax() + "ALLOWANCEID"] = value;
			}
		}

		public virtual  string ALLOW_CODE
		{
			get
			{
				 try
				 {
					return (string)currentRow["ALLOW_CODE"];
				 }
				 catch
				 {
					 return "";
				 }
			}
			set
			{
				currentRow["ALLOW_CODE"] = value;
				param[GetParamSyntax() + "ALLOW_CODE"] = value;
			}
		}

		/// <summary>
		/// Unboxing to double succeeds only when the column holds a double. The column comes from
		/// DoEncryptDecrypt's select expression, so any other type makes this getter return 0.
		/// </summary>
		public virtual  double AMT
		{
			get
			{
				 try
				 {
					return (double)currentRow["AMT"];
				 }
				 catch
				 {
					 return 0;
				 }
			}
			set
			{
				currentRow["AMT"] = value;
				param[GetParamSyntax() + "AMT"] = value;
			}
		}

		public virtual  int EA_IRA
		{
			get
			{
				 try
				 {
				 return (int)currentRow["EA_IRA"];
				 }
				 catch
				 {
					 return 0;
				 }
			}
			set
			{
				currentRow["EA_IRA"] = value;
				param[GetParamSyntax() + "EA_IRA"] = value;
			}
		}

		public virtual  string IS_FUND
		{
			get
			{
				 try
				 {
					return (string)currentRow["IS_FUND"];
				 }
				 catch
				 {
					 return "";
				 }
			}
			set
			{
				currentRow["IS_FUND"] = value;
				param[GetParamSyntax() + "IS_FUND"] = value;
			}
		}

		public virtual  string IS_VOL
		{
			get
			{
				 try
				 {
					return (string)currentRow["IS_VOL"];
				 }
				 catch
				 {
					 return "";
				 }
			}
			set
			{
				currentRow["IS_VOL"] = value;
				param[GetParamSyntax() + "IS_VOL"] = value;
			}
		}

		public virtual  string IS_SOCSO
		{
			get
			{
				 try
				 {
					return (string)currentRow["IS_SOCSO"];
				 }
				 catch
				 {
					 return "";
				 }
			}
			set
			{
				currentRow["IS_SOCSO"] = value;
				param[GetParamSyntax() + "IS_SOCSO"] = value;
			}
		}

		public virtual  string IS_OT
		{
			get
			{
				 try
				 {
					return (string)currentRow["IS_OT"];
				 }
				 catch
				 {
					 return "";
				 }
			}
			set
			{
				currentRow["IS_OT"] = value;
				param[GetParamSyntax() + "IS_OT"] = value;
			}
		}

		public virtual  string IS_TAX
		{
			get
			{
				 try
				 {
					return (string)currentRow["IS_TAX"];
				 }
				 catch
				 {
					 return "";
				 }
			}
			set
			{
				currentRow["IS_TAX"] = value;
				param[GetParamSyntax() + "IS_TAX"] = value;
			}
		}

		public virtual  string IS_RECURRING
		{
			get
			{
				 try
				 {
					return (string)currentRow["IS_RECURRING"];
				 }
				 catch
				 {
					 return "";
				 }
			}
			set
			{
				currentRow["IS_RECURRING"] = value;
				param[GetParamSyntax() + "IS_RECURRING"] = value;
			}
		}

		public virtual  string IS_PCB
		{
			get
			{
				 try
				 {
					return (string)currentRow["IS_PCB"];
				 }
				 catch
				 {
					 return "";
				 }
			}
			set
			{
				currentRow["IS_PCB"] = value;
				param[GetParamSyntax() + "IS_PCB"] = value;
			}
		}

		/// <summary>
		/// Exposed as double, but InitializeParam stores an int 0 for this entry, so param holds
		/// whatever type was last assigned.
		/// </summary>
		public virtual  double IS_PCB_FREQUENCY
		{
			get
			{
				 try
				 {
					return (double)currentRow["IS_PCB_FREQUENCY"];
				 }
				 catch
				 {
					 return 0;
				 }
			}
			set
			{
				currentRow["IS_PCB_FREQUENCY"] = value;
				param[GetParamSyntax() + "IS_PCB_FREQUENCY"] = value;
			}
		}

		public virtual  string IS_NSP
		{
			get
			{
				 try
				 {
					return (string)currentRow["IS_NSP"];
				 }
				 catch
				 {
					 return "";
				 }
			}
			set
			{
				currentRow["IS_NSP"] = value;
				param[GetParamSyntax() + "IS_NSP"] = value;
			}
		}

		public virtual  string IS_GRP
		{
			get
			{
				 try
				 {
					return (string)currentRow["IS_GRP"];
				 }
				 catch
				 {
					 return "";
				 }
			}
			set
			{
				currentRow["IS_GRP"] = value;
				param[GetParamSyntax() + "IS_GRP"] = value;
			}
		}

		public virtual  int REPAYMENT_TIMES
		{
			get
			{
				 try
				 {
				 return (int)currentRow["REPAYMENT_TIMES"];
				 }
				 catch
				 {
					 return 0;
				 }
			}
			set
			{
				currentRow["REPAYMENT_TIMES"] = value;
				param[GetParamSyntax() + "REPAYMENT_TIMES"] = value;
			}
		}

		public virtual  string IS_NPL
		{
			get
			{
				 try
				 {
					return (string)currentRow["IS_NPL"];
				 }
				 catch
				 {
					 return "";
				 }
			}
			set
			{
				currentRow["IS_NPL"] = value;
				param[GetParamSyntax() + "IS_NPL"] = value;
			}
		}

		public virtual  string IS_ANL
		{
			get
			{
				 try
				 {
					return (string)currentRow["IS_ANL"];
				 }
				 catch
				 {
					 return "";
				 }
			}
			set
			{
				currentRow["IS_ANL"] = value;
				param[GetParamSyntax() + "IS_ANL"] = value;
			}
		}

		public virtual  string IS_SICK
		{
			get
			{
				 try
				 {
					return (string)currentRow["IS_SICK"];
				 }
				 catch
				 {
					 return "";
				 }
			}
			set
			{
				currentRow["IS_SICK"] = value;
				param[GetParamSyntax() + "IS_SICK"] = value;
			}
		}

		public virtual  string IS_ABSENT
		{
			get
			{
				 try
				 {
					return (string)currentRow["IS_ABSENT"];
				 }
				 catch
				 {
					 return "";
				 }
			}
			set
			{
				currentRow["IS_ABSENT"] = value;
				param[GetParamSyntax() + "IS_ABSENT"] = value;
			}
		}

		/// <summary>
		/// LoadByKey with Cycle compares this column with "T", "F" or the raw Cycle value.
		/// </summary>
		public virtual  string IS_PAY_MONTHLY
		{
			get
			{
				 try
				 {
					return (string)currentRow["IS_PAY_MONTHLY"];
				 }
				 catch
				 {
					 return "";
				 }
			}
			set
			{
				currentRow["IS_PAY_MONTHLY"] = value;
				param[GetParamSyntax() + "IS_PAY_MONTHLY"] = value;
			}
		}

		public virtual  double TAMT
		{
			get
			{
				 try
				 {
					return (double)currentRow["TAMT"];
				 }
				 catch
				 {
					 return 0;
				 }
			}
			set
			{
				currentRow["TAMT"] = value;
				param[GetParamSyntax() + "TAMT"] = value;
			}
		}

		public virtual  int START_MTH
		{
			get
			{
				 try
				 {
					return (int)currentRow["START_MTH"];
				 }
				 catch
				 {
					 return 0;
				 }
			}
			set
			{
				currentRow["START_MTH"] = value;
				param[GetParamSyntax() + "START_MTH"] = value;
			}
		}

		public virtual  int END_MTH
		{
			get
			{
				 try
				 {
					return (int)currentRow["END_MTH"];
				 }
				 catch
				 {
					 return 0;
				 }
			}
			set
			{
				currentRow["END_MTH"] = value;
				param[GetParamSyntax() + "END_MTH"] = value;
			}
		}

		public virtual  int START_YEAR
		{
			get
			{
				 try
				 {
					return (int)currentRow["START_YEAR"];
				 }
				 catch
				 {
					 return 0;
				 }
			}
			set
			{
				currentRow["START_YEAR"] = value;
				param[GetParamSyntax() + "START_YEAR"] = value;
			}
		}

		public virtual  int END_YEAR
		{
			get
			{
				 try
				 {
					return (int)currentRow["END_YEAR"];
				 }
				 catch
				 {
					 return 0;
				 }
			}
			set
			{
				currentRow["END_YEAR"] = value;
				param[GetParamSyntax() + "END_YEAR"] = value;
			}
		}

		/// <summary>
		/// On failure this returns the same 01/01/1900 value that InitializeParam stores as the
		/// date default.
		/// </summary>
		public virtual  DateTime STARTDATE
		{
			get
			{
				 try
				 {
				 return (System.DateTime)currentRow["STARTDATE"];
				 }
				 catch
				 {
					 return System.DateTime.Parse("01/01/1900");
				 }
			}
			set
			{
				currentRow["STARTDATE"] = value;
				param[GetParamSyntax() + "STARTDATE"] = value;
			}
		}

		public virtual  DateTime ENDDATE
		{
			get
			{
				 try
				 {
				 return (System.DateTime)currentRow["ENDDATE"];
				 }
				 catch
				 {
					 return System.DateTime.Parse("01/01/1900");
				 }
			}
			set
			{
				currentRow["ENDDATE"] = value;
				param[GetParamSyntax() + "ENDDATE"] = value;
			}
		}

		public virtual  DateTime EFFDATE
		{
			get
			{
				 try
				 {
				 return (System.DateTime)currentRow["EFFDATE"];
				 }
				 catch
				 {
					 return System.DateTime.Parse("01/01/1900");
				 }
			}
			set
			{
				currentRow["EFFDATE"] = value;
				param[GetParamSyntax() + "EFFDATE"] = value;
			}
		}

		public virtual  string CURR_CODE
		{
			get
			{
				 try
				 {
					return (string)currentRow["CURR_CODE"];
				 }
				 catch
				 {
					 return "";
				 }
			}
			set
			{
				currentRow["CURR_CODE"] = value;
				param[GetParamSyntax() + "CURR_CODE"] = value;
			}
		}

		public virtual  string DESCRIPTION
		{
			get
			{
				 try
				 {
					return (string)currentRow["DESCRIPTION"];
				 }
				 catch
				 {
					 return "";
				 }
			}
			set
			{
				currentRow["DESCRIPTION"] = value;
				param[GetParamSyntax() + "DESCRIPTION"] = value;
			}
		}

		/// <summary>
		/// Loaded through DoEncryptDecrypt, but CreateInsertCommand and CreateUpdateCommand do not
		/// write INCREMENTAL, so a value set here stays in the row and in param.
		/// </summary>
		public virtual double INCREMENTAL
		{
			get
			{
				try
				{
					return (double)currentRow["INCREMENTAL"];
				}
				catch
				{
					return 0;
				}
			}
			set
			{
				currentRow["INCREMENTAL"] = value;
				param[GetParamSyntax() + "INCREMENTAL"] = value;
			}
		}

		public virtual  string EMP_NO
		{
			get
			{
				 try
				 {
					return (string)currentRow["EMP_NO"];
				 }
				 catch
				 {
					 return "";
				 }
			}
			set
			{
				currentRow["EMP_NO"] = value;
				param[GetParamSyntax() + "EMP_NO"] = value;
			}
		}


		/// <summary>
		/// This column exists in the table only when it was loaded with bMulti, through
		/// LoadByKeyWithSplitPayment, or through AddNew's SELECT * layout. Without it the getter
		/// returns "" and the setter's DataRow indexer throws. Save does not write this column.
		/// </summary>
		public virtual  string SPLIT_PAYMENT
		{
			get
			{
				 try
				 {
					return (string)currentRow["SPLIT_PAYMENT"];
				 }
				 catch
				 {
					 return "";
				 }
			}
			set
			{
				currentRow["SPLIT_PAYMENT"] = value;
				param[GetParamSyntax() + "SPLIT_PAYMENT"] = value;
			}
		}
		#endregion properties

		
	}	
}
