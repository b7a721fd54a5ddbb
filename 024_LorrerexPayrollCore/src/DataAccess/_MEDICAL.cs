/*
 * Reads and writes rows of the MEDICAL table through one DataSet, with a cursor (currentRow plus
 * an enumerator over the table's default view) and a param dictionary that mirrors column values
 * under parameter-style keys. Each Load method runs its own filtered SELECT, fills the shared
 * DataSet and points the cursor at the first row. AddNew appends a blank row built from the table
 * schema, and the typed properties read from the current row while their setters write to both the
 * row and param. Save looks at row states, attaches INSERT, UPDATE or DELETE commands built from
 * param, pushes the DataSet through a fresh adapter and then resets param to defaults. Commands
 * use the connection and transaction given to the constructor, falling back to the inherited
 * ActiveConnection.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Text;
using Lorrerex.PayrollCore.Connection;
using System.Collections;
using Lorrerex.DbUtil;
using System.Data.SqlClient;
namespace Lorrerex.PayrollCore.DataAccess
{
	/// <summary>
	/// GetCommand, GetAdapter, CreateParameters, GetParamSyntax and ActiveConnection all come from
	/// myDBConnect; every query here prefixes its parameter names with GetParamSyntax(), so SQL
	/// text and dictionary keys must be built the same way.
	/// </summary>
	public class _MEDICAL : myDBConnect
	{
		/// <summary>
		/// Null when the parameterless constructor is used; GetTransaction hands it to every
		/// command, so commands then run without an explicit transaction.
		/// </summary>
		public IDbTransaction transaction;
		/// <summary>
		/// Replaced by a new adapter on each load and on Save, so it only ever holds the adapter
		/// from the most recent call.
		/// </summary>
		public IDbDataAdapter dataAdapter;
		public IDbConnection connection;
		/// <summary>
		/// WHERE 1=0 matches no rows but still returns the full MEDICAL column list, which AddNew
		/// uses to create an empty table with the right schema.
		/// </summary>
		private string SelectSQL = "SELECT * FROM MEDICAL WHERE 1=0";
		/// <summary>
		/// The row the typed properties read and write; null until a load finds rows or AddNew
		/// runs, and in that state every getter returns its default while every setter throws.
		/// </summary>
		private DataRow currentRow = null;
		/// <summary>
		/// Walks the table's DefaultView; Rewind creates it and MoveNext advances it, so MoveNext
		/// returns false until Rewind has run at least once.
		/// </summary>
		private IEnumerator enumerator = null;		
		/// <summary>
		/// Shared by all loads: Fill adds rows to the existing table each time, so results from
		/// several loads pile up in Tables[0] unless ClearDataSet is called between them.
		/// </summary>
		protected DataSet dataSet = new DataSet();
		/// <summary>
		/// Keys are GetParamSyntax() plus a column name; the values are what CreateInsertCommand,
		/// CreateUpdateCommand and CreateDeleteCommand send, not the values held in the DataRows.
		/// </summary>
		public Dictionary<string, object> param = new Dictionary<string, object>();

		/// <summary>
		/// Registers every column key with a null value so later indexer writes in InitializeParam
		/// and the setters replace entries instead of adding them; the values stay null until one
		/// of those runs.
		/// </summary>
		public _MEDICAL()
		{
			param.Add( GetParamSyntax() + ColumnNames.EMPCODE, null );
			param.Add( GetParamSyntax() + ColumnNames.MEDICAL_CODE, null );
			param.Add( GetParamSyntax() + ColumnNames.MEDICAL_DATE, null );
			param.Add( GetParamSyntax() + ColumnNames.DATE_SERIALNUM, null );
			param.Add( GetParamSyntax() + ColumnNames.CLAIM_AMOUNT, null );
			param.Add( GetParamSyntax() + ColumnNames.CLAIM_APPROVED, null );
			param.Add( GetParamSyntax() + ColumnNames.HOSP_CLINIC, null );
			param.Add( GetParamSyntax() + ColumnNames.DOCTOR_NAME, null );
			param.Add( GetParamSyntax() + ColumnNames.DIAGNOSIS, null );
			param.Add( GetParamSyntax() + ColumnNames.SECTOR_CODE, null );
			param.Add( GetParamSyntax() + ColumnNames.INSURANCE_NO, null );
			param.Add( GetParamSyntax() + ColumnNames.CO_PAYMENT, null );
			param.Add( GetParamSyntax() + ColumnNames.EMPLOYER_PERCENT, null );
			param.Add( GetParamSyntax() + ColumnNames.EMPLOYER_AMOUNT, null );
			param.Add( GetParamSyntax() + ColumnNames.EMPLOYEE_PERCENT, null );
			param.Add( GetParamSyntax() + ColumnNames.EMPLOYEE_AMOUNT, null );
			param.Add( GetParamSyntax() + ColumnNames.TRANSFER_TO_PAYROLL, null );
			param.Add( GetParamSyntax() + ColumnNames.PERIOD_TO_TRANSFER, null );
			param.Add( GetParamSyntax() + ColumnNames.CYCLE, null );
			param.Add( GetParamSyntax() + ColumnNames.ALLW_DED_CODE, null );
			param.Add( GetParamSyntax() + ColumnNames.REMARK, null );
			param.Add( GetParamSyntax() + ColumnNames.IS_ALLOWANCE, null );
			param.Add( GetParamSyntax() + ColumnNames.IS_DEDUCT, null );
			param.Add( GetParamSyntax() + ColumnNames.SUBCODE, null );
			param.Add( GetParamSyntax() + ColumnNames.CYEAR, null );
			param.Add( GetParamSyntax() + ColumnNames.STATUS, null );
			param.Add( GetParamSyntax() + ColumnNames.DEAL_CODE, null );
			param.Add( GetParamSyntax() + ColumnNames.DEAL_AMT, null );
			param.Add( GetParamSyntax() + ColumnNames.COUNTRY_CODE, null );
			param.Add( GetParamSyntax() + ColumnNames.MEDICAL_NO, null );
			param.Add( GetParamSyntax() + ColumnNames.EXG_RATE, null );
			param.Add( GetParamSyntax() + ColumnNames.REF_NO, null );
			param.Add( GetParamSyntax() + ColumnNames.PATIENT_TYPE, null );
			param.Add( GetParamSyntax() + ColumnNames.PREILLNESS, null );
			param.Add( GetParamSyntax() + ColumnNames.EE_DEP, null );
			param.Add( GetParamSyntax() + ColumnNames.VISIT_DATE, null );
			param.Add( GetParamSyntax() + ColumnNames.FROM_DATE, null );
			param.Add( GetParamSyntax() + ColumnNames.TO_DATE, null );
			param.Add( GetParamSyntax() + ColumnNames.BILL_NO, null );
			param.Add( GetParamSyntax() + ColumnNames.REASON, null );
			param.Add( GetParamSyntax() + ColumnNames.COST_CENTRE, null );
			param.Add( GetParamSyntax() + ColumnNames.GST_AMOUNT, null );
			param.Add( GetParamSyntax() + ColumnNames.NOTE, null );
			param.Add( GetParamSyntax() + ColumnNames.APPROVED_DATE, null );
			param.Add( GetParamSyntax() + ColumnNames.APPROVED_PERSON, null );
			param.Add( GetParamSyntax() + ColumnNames.APPLY_DATE, null );
			param.Add( GetParamSyntax() + ColumnNames.APPLY_PERSON, null );
			param.Add( GetParamSyntax() + ColumnNames.C1, null );
			param.Add( GetParamSyntax() + ColumnNames.C2, null );
			param.Add( GetParamSyntax() + ColumnNames.C3, null );
			param.Add( GetParamSyntax() + ColumnNames.C4, null );
			param.Add( GetParamSyntax() + ColumnNames.DAYALLOW, null );
			param.Add( GetParamSyntax() + ColumnNames.DAYFREQ, null );
			param.Add( GetParamSyntax() + ColumnNames.OTTYPE, null );
			param.Add( GetParamSyntax() + ColumnNames.OTHOUR, null );
			param.Add( GetParamSyntax() + ColumnNames.HRFREQ, null );
			param.Add( GetParamSyntax() + ColumnNames.BNO, null );
			param.Add( GetParamSyntax() + ColumnNames.BATCH, null );
			param.Add( GetParamSyntax() + ColumnNames.C5, null );
			param.Add( GetParamSyntax() + ColumnNames.C6, null );
			param.Add( GetParamSyntax() + ColumnNames.PRJ_CODE, null );
			param.Add( GetParamSyntax() + ColumnNames.JOB_CODE, null );
			param.Add( GetParamSyntax() + ColumnNames.AC_CODE, null );
			param.Add( GetParamSyntax() + ColumnNames.GSTCODE, null );
			param.Add( GetParamSyntax() + ColumnNames.GSTRATE, null );
			param.Add( GetParamSyntax() + ColumnNames.OTTYPE1, null );
			param.Add( GetParamSyntax() + ColumnNames.HRFREQ1, null );
			param.Add( GetParamSyntax() + ColumnNames.ID, null );
			param.Add( GetParamSyntax() + ColumnNames.CURRENCY_CODE, null );
		}

		/// <summary>
		/// Chains to the parameterless constructor so the param keys exist, then stores a
		/// connection that GetConnection prefers over ActiveConnection, together with the
		/// transaction all commands join.
		/// </summary>
		public _MEDICAL(IDbConnection connection, IDbTransaction transaction)
			: this()
		{
			this.transaction = transaction;
			this.connection = connection;
		}

		#region Initial Datarow Parameter Value
		/// <summary>
		/// Resets every param value to a typed default: empty text, zero, false, or 1900-01-01 for
		/// dates. Save calls it after a successful update so the next record does not inherit the
		/// previous one's values.
		/// </summary>
		public virtual void InitializeParam()
		{
			param[GetParamSyntax() + ColumnNames.EMPCODE] = "";
			param[GetParamSyntax() + ColumnNames.MEDICAL_CODE] = "";
			// Day and month are both 01, so this parses to the same date whichever of the two the
			// current culture reads first; the DateTime getters fall back to the same value.
			param[GetParamSyntax() + ColumnNames.MEDICAL_DATE] = DateTime.Parse( "01/01/1900" );
			// Numeric defaults are boxed int zeros even for columns whose properties are decimal;
			// a setter replaces them with the property's own type.
			param[GetParamSyntax() + ColumnNames.DATE_SERIALNUM] = 0;
			param[GetParamSyntax() + ColumnNames.CLAIM_AMOUNT] = 0;
			param[GetParamSyntax() + ColumnNames.CLAIM_APPROVED] = false;
			param[GetParamSyntax() + ColumnNames.CO_PAYMENT] = false;
			param[GetParamSyntax() + ColumnNames.TRANSFER_TO_PAYROLL] = false;
			param[GetParamSyntax() + ColumnNames.IS_ALLOWANCE] = false;
			param[GetParamSyntax() + ColumnNames.IS_DEDUCT] = false;
			param[GetParamSyntax() + ColumnNames.HOSP_CLINIC] = "";
			param[GetParamSyntax() + ColumnNames.DOCTOR_NAME] = "";
			param[GetParamSyntax() + ColumnNames.DIAGNOSIS] = "";
			param[GetParamSyntax() + ColumnNames.SECTOR_CODE] = "";
			param[GetParamSyntax() + ColumnNames.INSURANCE_NO] = "";
			param[GetParamSyntax() + ColumnNames.EMPLOYER_PERCENT] = 0;
			param[GetParamSyntax() + ColumnNames.EMPLOYER_AMOUNT] = 0;
			param[GetParamSyntax() + ColumnNames.EMPLOYEE_PERCENT] = 0;
			param[GetParamSyntax() + ColumnNames.EMPLOYEE_AMOUNT] = 0;
			param[GetParamSyntax() + ColumnNames.PERIOD_TO_TRANSFER] = "";
			param[GetParamSyntax() + ColumnNames.CYCLE] = "";
			param[GetParamSyntax() + ColumnNames.ALLW_DED_CODE] = "";
			param[GetParamSyntax() + ColumnNames.REMARK] = "";
			param[GetParamSyntax() + ColumnNames.SUBCODE] = "";
			param[GetParamSyntax() + ColumnNames.CYEAR] = "";
			param[GetParamSyntax() + ColumnNames.STATUS] = "";
			param[GetParamSyntax() + ColumnNames.DEAL_CODE] = "";
			param[GetParamSyntax() + ColumnNames.DEAL_AMT] = 0;
			param[GetParamSyntax() + ColumnNames.COUNTRY_CODE] = "";
			param[GetParamSyntax() + ColumnNames.MEDICAL_NO] = "";
			param[GetParamSyntax() + ColumnNames.EXG_RATE] = 0;
			param[GetParamSyntax() + ColumnNames.REF_NO] = "";
			param[GetParamSyntax() + ColumnNames.PATIENT_TYPE] = "";
			param[GetParamSyntax() + ColumnNames.PREILLNESS] = "";
			param[GetParamSyntax() + ColumnNames.EE_DEP] = "";
			param[GetParamSyntax() + ColumnNames.VISIT_DATE] = DateTime.Parse( "01/01/1900" );
			param[GetParamSyntax() + ColumnNames.FROM_DATE] = DateTime.Parse( "01/01/1900" );
			param[GetParamSyntax() + ColumnNames.TO_DATE] = DateTime.Parse( "01/01/1900" );
			param[GetParamSyntax() + ColumnNames.BILL_NO] = "";
			param[GetParamSyntax() + ColumnNames.REASON] = "";
			param[GetParamSyntax() + ColumnNames.COST_CENTRE] = "";
			param[GetParamSyntax() + ColumnNames.GST_AMOUNT] = 0;
			param[GetParamSyntax() + ColumnNames.NOTE] = "";
			param[GetParamSyntax() + ColumnNames.APPROVED_DATE] = DateTime.Parse( "01/01/1900" );
			param[GetParamSyntax() + ColumnNames.APPROVED_PERSON] = "";
			param[GetParamSyntax() + ColumnNames.APPLY_DATE] = DateTime.Parse( "01/01/1900" );
			param[GetParamSyntax() + ColumnNames.APPLY_PERSON] = "";
			param[GetParamSyntax() + ColumnNames.C1] = 0;
			param[GetParamSyntax() + ColumnNames.C2] = 0;
			param[GetParamSyntax() + ColumnNames.C3] = 0;
			param[GetParamSyntax() + ColumnNames.C4] = 0;
			param[GetParamSyntax() + ColumnNames.DAYALLOW] = "";
			param[GetParamSyntax() + ColumnNames.DAYFREQ] = 0;
			param[GetParamSyntax() + ColumnNames.OTTYPE] = 0;
			param[GetParamSyntax() + ColumnNames.OTHOUR] = 0;
			param[GetParamSyntax() + ColumnNames.HRFREQ] = 0;
			param[GetParamSyntax() + ColumnNames.BNO] = 0;
			param[GetParamSyntax() + ColumnNames.BATCH] = "";
			param[GetParamSyntax() + ColumnNames.C5] = 0;
			param[GetParamSyntax() + ColumnNames.C6] = 0;
			param[GetParamSyntax() + ColumnNames.PRJ_CODE] = "";
			param[GetParamSyntax() + ColumnNames.JOB_CODE] = "";
			param[GetParamSyntax() + ColumnNames.AC_CODE] = "";
			param[GetParamSyntax() + ColumnNames.GSTCODE] = "";
			param[GetParamSyntax() + ColumnNames.GSTRATE] = "";
			param[GetParamSyntax() + ColumnNames.OTTYPE1] = 0;
			param[GetParamSyntax() + ColumnNames.HRFREQ1] = 0;
			param[GetParamSyntax() + ColumnNames.ID] = 0;
			// The only default that is not empty, zero, false or 1900-01-01.
			param[GetParamSyntax() + ColumnNames.CURRENCY_CODE] = "SGD";
		}
		#endregion

		/// <summary>
		/// Appends a new row in the Added state and makes it current, so Save will issue an INSERT
		/// for it; the enumerator is not reset, so Rewind or MoveNext still walk the view as it
		/// was.
		/// </summary>
		public virtual void AddNew()
		{
			// With no table yet, SelectSQL runs only to create an empty table carrying MEDICAL's
			// schema; once a table exists, from any load, its columns are reused as they are.
			if ( dataSet.Tables.Count == 0 )
			{
				IDbCommand cmd = this.GetCommand();
				cmd.Connection = GetConnection();
				cmd.CommandType = CommandType.Text;
				cmd.Transaction = GetTransaction();
				cmd.CommandText = SelectSQL;

				dataAdapter = this.GetAdapter();
				dataAdapter.SelectCommand = cmd;
				dataAdapter.Fill( dataSet );
			}

			// NewRow gives a detached row with the table's columns; adding it to Rows is what
			// makes its state Added.
			currentRow = dataSet.Tables[0].NewRow();
			dataSet.Tables[0].Rows.Add( currentRow );
		}

		#region Load Rows
		/// <summary>
		/// Fills the DataSet with every MEDICAL row and returns true when the table holds any rows
		/// at all, including rows left by earlier loads.
		/// </summary>
		public virtual bool LoadAll()
		{
			bool isSuccess = false;
			// This local dictionary hides the param field; it is empty here, so the command gets
			// no parameters and the field is untouched.
			Dictionary<string, object> param = new Dictionary<string, object>();

			IDbCommand cmd = this.CreateParameters( param );
			cmd.Connection = GetConnection();
			cmd.Transaction = GetTransaction();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "SELECT * FROM MEDICAL;";
			dataAdapter = this.GetAdapter();
			dataAdapter.SelectCommand = cmd;
			dataAdapter.Fill( dataSet );

			// Fill creates Tables[0] even when the query returns nothing, so this check sees zero
			// rows rather than failing on a missing table.
			if ( dataSet.Tables[0].Rows.Count > 0 )
			{
				currentRow = dataSet.Tables[0].Rows[0];
				isSuccess = true;
			}

			// Rewind replaces the currentRow just set with the first row of the DefaultView and
			// prepares MoveNext, so the row set above has no lasting effect.
			Rewind();

			return isSuccess;
		}
		#endregion

		#region Load By Primary Key(s)		
		/// <summary>
		/// Loads rows for one employee whose PERIOD_TO_TRANSFER and CYCLE equal the given values
		/// exactly; rows where either column is null or empty are not matched by '='.
		/// </summary>
		public virtual bool LoadByKey(
			string EMPCODE
			, string PERIOD
			, string CYCLE
		) 
		{
			bool isSuccess = false;
			// Local dictionary only: the three key values go to CreateParameters, and the param
			// field used by Save is left alone.
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax()+"EMPCODE", EMPCODE	);
			param.Add(GetParamSyntax()+"PERIOD", PERIOD	);
			param.Add(GetParamSyntax()+"CYCLE", CYCLE	);
			IDbCommand cmd = this.CreateParameters( param );
			cmd.Connection = GetConnection();
			cmd.CommandType = CommandType.Text;
			// The dictionary key PERIOD is bound to the PERIOD_TO_TRANSFER column, so parameter
			// names and column names differ here.
			cmd.CommandText = "SELECT * FROM MEDICAL WHERE EMPCODE=" + GetParamSyntax()+"EMPCODE AND PERIOD_TO_TRANSFER=" + GetParamSyntax()+"PERIOD AND CYCLE=" + GetParamSyntax()+"CYCLE;";
			cmd.Transaction = GetTransaction();
			dataAdapter = this.GetAdapter();
			dataAdapter.SelectCommand = cmd;
			dataAdapter.Fill( dataSet );

			// Rows.Count covers everything in the table, so a load that matches nothing still
			// returns true if earlier loads left rows behind.
			if ( dataSet.Tables[0].Rows.Count > 0 )
			{
				// Rewind runs first so the enumerator is ready for MoveNext, then currentRow is
				// pinned to Rows[0], the first row in the table, which may come from an earlier
				// load.
				Rewind();
				currentRow = dataSet.Tables[0].Rows[0];				
				isSuccess = true;				
			}

			// Clears only the local dictionary; by this point the command already holds its
			// parameters.
			param.Clear();

			return isSuccess;
		}
		/// <summary>
		/// Loads approved claims for one employee that either have no period and no cycle and were
		/// approved on or before END_DATE, or are tagged to PERIOD with a matching or blank cycle.
		/// In both cases ALLW_DED_CODE must be set and must not be '$CLMGIRO', and rows come back
		/// ordered by ALLW_DED_CODE.
		/// </summary>
		public virtual bool LoadByKey(string EMPCODE, string PERIOD, DateTime END_DATE, string CYCLE = "")
		{
			bool isSuccess = false;
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "EMPCODE", EMPCODE);
			param.Add(GetParamSyntax() + "PERIOD", PERIOD);
			// The date is sent as yyyy-MM-dd text, so the comparison with APPROVED_DATE relies on
			// the database converting that text to a date.
			param.Add(GetParamSyntax() + "END_DATE", END_DATE.ToString("yyyy-MM-dd"));

			// The second branch ends with an open parenthesis; the cycle test appended below is
			// completed inside it, and the three closing parentheses added afterwards close the
			// cycle group, the PERIOD branch and the outer AND in that order.
			string selQry = $@"SELECT *  FROM MEDICAL  WHERE EMPCODE={GetParamSyntax()}EMPCODE  AND (( (PERIOD_TO_TRANSFER = '' OR  PERIOD_TO_TRANSFER IS NULL) AND (CYCLE = '' OR CYCLE IS NULL) AND APPROVED_DATE <= {GetParamSyntax()}END_DATE  ) OR  ( PERIOD_TO_TRANSFER={GetParamSyntax()}PERIOD AND (";
			// With CYCLE "A", the second branch becomes PERIOD_TO_TRANSFER = period AND (CYCLE =
			// 'A' OR CYCLE is NULL OR CYCLE = ''); with CYCLE empty it becomes (CYCLE is NULL OR
			// CYCLE = ''). The CYCLE parameter is only added when it is used.
			if (!string.IsNullOrEmpty(CYCLE))
			{
				param.Add(GetParamSyntax() + "CYCLE", CYCLE);
				selQry =selQry+ $" CYCLE={GetParamSyntax()}CYCLE OR";
			}
			// Runs in both cases and closes all three open parentheses.
			selQry += $" CYCLE is NULL OR CYCLE ='')))";
			// These filters apply to both OR branches because they sit after the closing
			// parentheses.
			selQry += $" AND ALLW_DED_CODE IS NOT NULL " +
				$" AND ALLW_DED_CODE <> '' " +
				$" AND ALLW_DED_CODE <> '$CLMGIRO' " +
				$" AND CLAIM_APPROVED = 1 " +
				$" ORDER BY ALLW_DED_CODE ";


			IDbCommand cmd = this.CreateParameters(param);
			cmd.Connection = GetConnection();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = selQry;
			cmd.Transaction = GetTransaction();
			dataAdapter = this.GetAdapter();
			dataAdapter.SelectCommand = cmd;
			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)
			{
				Rewind();
				currentRow = dataSet.Tables[0].Rows[0];
				isSuccess = true;
			}

			param.Clear();

			return isSuccess;
		}
		/// <summary>
		/// Loads approved claims that are either tagged to exactly this PERIOD and CYCLE or have
		/// neither value. Unlike the overload above, the APPROVED_DATE &lt;= END_DATE test applies
		/// to both groups, and no ORDER BY is given.
		/// </summary>
		public virtual bool LoadByKey(string EMPCODE, DateTime START_DATE, DateTime END_DATE, 
			string PERIOD, string CYCLE
		)
		{
			bool isSuccess = false;
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "EMPCODE", EMPCODE);
			param.Add(GetParamSyntax() + "PERIOD", PERIOD);
			param.Add(GetParamSyntax() + "CYCLE", CYCLE);
			param.Add(GetParamSyntax() + "END_DATE", END_DATE.ToString("yyyy-MM-dd"));
			IDbCommand cmd = this.CreateParameters(param);
			cmd.Connection = GetConnection();
			cmd.CommandType = CommandType.Text;
			// The OR groups sit inside one AND( ... ), so the ALLW_DED_CODE, approval and date
			// filters restrict both groups.
			cmd.CommandText ="SELECT * FROM MEDICAL "+
					"WHERE EMPCODE=" + GetParamSyntax() + "EMPCODE " +
						"AND(" +
						"(PERIOD_TO_TRANSFER=" + GetParamSyntax() + "PERIOD AND CYCLE=" + GetParamSyntax() + "CYCLE) " +
						"OR ((PERIOD_TO_TRANSFER = '' OR PERIOD_TO_TRANSFER IS NULL) AND (CYCLE = '' OR CYCLE IS NULL))" +
							") " +
						"AND CLAIM_APPROVED = 1 " +
						"AND ALLW_DED_CODE IS NOT NULL " +
						"AND ALLW_DED_CODE <> '' " +
						"AND ALLW_DED_CODE <> '$CLMGIRO' " +
						"AND APPROVED_DATE <= " + GetParamSyntax() + "END_DATE ";
			cmd.Transaction = GetTransaction();
			dataAdapter = this.GetAdapter();
			dataAdapter.SelectCommand = cmd;
			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)
			{
				Rewind();
				currentRow = dataSet.Tables[0].Rows[0];
				isSuccess = true;
			}

			param.Clear();

			return isSuccess;
		}
        /// <summary>
        /// Loads every approved claim for the employee tagged to PERIOD or with a null period,
        /// whatever the cycle; a row whose period is an empty string is not matched, because only
        /// IS NULL is tested.
        /// </summary>
        public virtual bool LoadByKeyClaimApproved(string EMPCODE, string PERIOD)
        {
			bool isSuccess = false;
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "EMPCODE", EMPCODE);
			param.Add(GetParamSyntax() + "PERIOD", PERIOD);
			IDbCommand cmd = this.CreateParameters(param);
			cmd.Connection = GetConnection();
			cmd.CommandType = CommandType.Text;
			// No ALLW_DED_CODE or date filter here, so rows with any code, including '$CLMGIRO',
			// are returned.
			cmd.CommandText ="SELECT * FROM MEDICAL "+
					"WHERE EMPCODE=" + GetParamSyntax() + "EMPCODE " +
						"AND (PERIOD_TO_TRANSFER=" + GetParamSyntax() + "PERIOD OR PERIOD_TO_TRANSFER IS NULL) "+
						"AND CLAIM_APPROVED=1;";
			cmd.Transaction = GetTransaction();
			dataAdapter = this.GetAdapter();
			dataAdapter.SelectCommand = cmd;
			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)
			{
				Rewind();
				currentRow = dataSet.Tables[0].Rows[0];
				isSuccess = true;
			}

			param.Clear();

			return isSuccess;
		}
        /// <summary>
        /// Loads approved claims tagged to exactly this PERIOD that have no cycle and whose
        /// TRANSFER_TO_PAYROLL is null or compares equal to ''.
        /// </summary>
        public virtual bool LoadByKeyClaimApprovedAndPeriodToTransferStampIn(string EMPCODE, string PERIOD)
        {
            bool isSuccess = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(GetParamSyntax() + "EMPCODE", EMPCODE);
            param.Add(GetParamSyntax() + "PERIOD", PERIOD);
            IDbCommand cmd = this.CreateParameters(param);
            cmd.Connection = GetConnection();
            cmd.CommandType = CommandType.Text;
            // ISNULL(x,'') = '' treats a null and an empty value the same way, so both count as
            // having no cycle.
            cmd.CommandText = "SELECT * FROM MEDICAL " +
                    "WHERE EMPCODE=" + GetParamSyntax() + "EMPCODE " +
                        "AND PERIOD_TO_TRANSFER=" + GetParamSyntax() + "PERIOD "+                        
                        "AND ISNULL(CYCLE,'') = '' "+
                        "AND ISNULL(TRANSFER_TO_PAYROLL,'') = '' "+
                        "AND CLAIM_APPROVED=1;";
            cmd.Transaction = GetTransaction();
            dataAdapter = this.GetAdapter();
            dataAdapter.SelectCommand = cmd;
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Rewind();
                currentRow = dataSet.Tables[0].Rows[0];
                isSuccess = true;
            }

            param.Clear();

            return isSuccess;
        }
        /// <summary>
        /// Loads approved claims for the period, or with a blank or null period, that have an
        /// approval date no later than APPROVEDDATE and a MEDICAL_DATE no later than MEDICALDATE,
        /// for any cycle and code.
        /// </summary>
        public virtual bool LoadByKeyClaimWithMedicalApproved(string EMPCODE, string PERIOD, DateTime APPROVEDDATE, DateTime MEDICALDATE)
        {
			bool isSuccess = false;
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "EMPCODE", EMPCODE);
			param.Add(GetParamSyntax() + "PERIOD", PERIOD);
			// Both cut-off dates go in as yyyy-MM-dd text, like the other date parameters in this
			// class.
			param.Add(GetParamSyntax() + "APPROVEDDATE", APPROVEDDATE.ToString("yyyy-MM-dd"));
			param.Add(GetParamSyntax() + "MEDICALDATE", MEDICALDATE.ToString("yyyy-MM-dd"));
			IDbCommand cmd = this.CreateParameters(param);
			cmd.Connection = GetConnection();
			cmd.CommandType = CommandType.Text;
			// APPROVED_DATE IS NOT NULL is written out explicitly; a null date would already fail
			// the <= test, so the extra check changes no results.
			cmd.CommandText ="SELECT * FROM MEDICAL "+
					"WHERE EMPCODE=" + GetParamSyntax() + "EMPCODE " +
						"AND (PERIOD_TO_TRANSFER=" + GetParamSyntax()+"PERIOD OR PERIOD_TO_TRANSFER IS NULL OR PERIOD_TO_TRANSFER = '' ) "+
						"AND CLAIM_APPROVED=1 " +
						"AND (APPROVED_DATE IS NOT NULL AND APPROVED_DATE <=" + GetParamSyntax() + "APPROVEDDATE) " +
						"AND  (MEDICAL_DATE <=" + GetParamSyntax() + "MEDICALDATE) " ;
			cmd.Transaction = GetTransaction();
			dataAdapter = this.GetAdapter();
			dataAdapter.SelectCommand = cmd;
			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)
			{
				Rewind();
				currentRow = dataSet.Tables[0].Rows[0];
				isSuccess = true;
			}

			param.Clear();

			return isSuccess;
		}
		/// <summary>
		/// Returns only TRANSFER_TO_PAYROLL, PERIOD_TO_TRANSFER, ALLW_DED_CODE, CYCLE and ID for
		/// approved claims within both cut-off dates and the period and cycle (or blank). A claim
		/// qualifies when its MEDICAL_CODE is a 'MED' code, or its SUBCODE a 'SUB' code, that the
		/// CODE table maps to '$CLMGIRO'.
		/// </summary>
		public virtual bool LoadByKeyClaimWithMedicalApproved(string EMPCODE, string PERIOD,string CYCLE, DateTime APPROVEDDATE, DateTime MEDICALDATE)
		{
			bool isSucess = false;
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "EMPCODE", EMPCODE);
			param.Add(GetParamSyntax() + "PERIOD", PERIOD);
			param.Add(GetParamSyntax() + "CYCLE", CYCLE);
			param.Add(GetParamSyntax() + "APPROVEDDATE", APPROVEDDATE.ToString("yyyy-MM-dd"));
			param.Add(GetParamSyntax() + "MEDICALDATE", MEDICALDATE.ToString("yyyy-MM-dd"));

			IDbCommand cmd = this.CreateParameters(param);
			cmd.Connection = GetConnection();
			cmd.CommandType = CommandType.Text;
			// UNION drops duplicate rows, and since ID is selected, a claim that matches on both
			// MEDICAL_CODE and SUBCODE shows up once. Both halves repeat the same filters and
			// differ only in their last line.
			cmd.CommandText = "SELECT TRANSFER_TO_PAYROLL,PERIOD_TO_TRANSFER,ALLW_DED_CODE,CYCLE,ID FROM MEDICAL " +
					"WHERE EMPCODE=" + GetParamSyntax() + "EMPCODE  AND " +
						"(PERIOD_TO_TRANSFER=" + GetParamSyntax() + "PERIOD OR PERIOD_TO_TRANSFER IS NULL OR PERIOD_TO_TRANSFER = '') " +
						"AND CLAIM_APPROVED = 1 " +
						"AND(APPROVED_DATE IS NOT NULL AND APPROVED_DATE <=" + GetParamSyntax() + "APPROVEDDATE) " +
						"AND(MEDICAL_DATE <=" + GetParamSyntax() + "MEDICALDATE) AND (CYCLE = " + GetParamSyntax() + "CYCLE OR CYCLE IS NULL OR CYCLE = '') " +
						"AND MEDICAL_CODE IN(SELECT CODE FROM CODE WHERE CATEGORY = 'MED' AND MAPFIELD = '$CLMGIRO') " +
						"UNION " +
						"SELECT TRANSFER_TO_PAYROLL,PERIOD_TO_TRANSFER,ALLW_DED_CODE,CYCLE,ID FROM MEDICAL " +
						"WHERE EMPCODE=" + GetParamSyntax() + "EMPCODE  AND " +
						"(PERIOD_TO_TRANSFER=" + GetParamSyntax() + "PERIOD OR PERIOD_TO_TRANSFER IS NULL OR PERIOD_TO_TRANSFER = '') " +
						"AND CLAIM_APPROVED = 1 " +
						"AND(APPROVED_DATE IS NOT NULL AND APPROVED_DATE <=" + GetParamSyntax() + "APPROVEDDATE) " +
						"AND(MEDICAL_DATE <=" + GetParamSyntax() + "MEDICALDATE) AND (CYCLE = " + GetParamSyntax() + "CYCLE OR CYCLE IS NULL OR CYCLE = '') " +
						"AND SUBCODE IN(SELECT CODE FROM CODE WHERE CATEGORY = 'SUB' AND MAPFIELD = '$CLMGIRO')";
			cmd.Transaction = GetTransaction();
			dataAdapter = this.GetAdapter();
			dataAdapter.SelectCommand = cmd;
			dataAdapter.Fill(dataSet);

			// When Fill creates the table from this narrow result, it has only these five columns,
			// so getters for any other column fall back to their defaults and setters for them
			// throw. If the table already existed, the new rows leave the other columns empty.
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				Rewind();
				currentRow = dataSet.Tables[0].Rows[0];
				isSucess = true;
			}

			param.Clear();

			return isSucess;
		}
		/// <summary>
		/// Same filters and five-column result as the UNION overload, but it picks claims whose
		/// ALLW_DED_CODE is '$CLMGIRO' directly instead of looking codes up in the CODE table.
		/// </summary>
		public virtual bool LoadByKeyClaimWithMedicalApprovedWithOutSubCode(string EMPCODE, string PERIOD, string CYCLE, DateTime APPROVEDDATE, DateTime MEDICALDATE)
		{
			bool isSucess = false;
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "EMPCODE", EMPCODE);
			param.Add(GetParamSyntax() + "PERIOD", PERIOD);
			param.Add(GetParamSyntax() + "CYCLE", CYCLE);
			param.Add(GetParamSyntax() + "APPROVEDDATE", APPROVEDDATE.ToString("yyyy-MM-dd"));
			param.Add(GetParamSyntax() + "MEDICALDATE", MEDICALDATE.ToString("yyyy-MM-dd"));

			IDbCommand cmd = this.CreateParameters(param);
			cmd.Connection = GetConnection();
			cmd.CommandType = CommandType.Text;
			// No UNION is needed because the code test is a single condition on the MEDICAL row
			// itself.
			cmd.CommandText = "SELECT TRANSFER_TO_PAYROLL,PERIOD_TO_TRANSFER,ALLW_DED_CODE,CYCLE,ID FROM MEDICAL " +
					"WHERE EMPCODE=" + GetParamSyntax() + "EMPCODE  AND " +
						"(PERIOD_TO_TRANSFER=" + GetParamSyntax() + "PERIOD OR PERIOD_TO_TRANSFER IS NULL OR PERIOD_TO_TRANSFER = '') " +
						"AND CLAIM_APPROVED = 1 AND ALLW_DED_CODE='$CLMGIRO' " +
						"AND(APPROVED_DATE IS NOT NULL AND APPROVED_DATE <=" + GetParamSyntax() + "APPROVEDDATE) " +
						"AND(MEDICAL_DATE <=" + GetParamSyntax() + "MEDICALDATE) AND (CYCLE = " + GetParamSyntax() + "CYCLE OR CYCLE IS NULL OR CYCLE = '') ";
			cmd.Transaction = GetTransaction();
			dataAdapter = this.GetAdapter();
			dataAdapter.SelectCommand = cmd;
			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)
			{
				Rewind();
				currentRow = dataSet.Tables[0].Rows[0];
				isSucess = true;
			}

			param.Clear();

			return isSucess;
		}
		/// <summary>
		/// Weekly form of the UNION query: a claim qualifies through its mapped MEDICAL_CODE or
		/// SUBCODE, it must be approved on or before WeekEnd, and nothing filters on MEDICAL_DATE
		/// or WeekStart.
		/// </summary>
		public virtual bool LoadByKeyClaimWithMedicalApprovedWeekly(string EMPCODE, string PERIOD, string CYCLE, DateTime WeekStart, DateTime WeekEnd)
		{
			bool isSucess = false;
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "EMPCODE", EMPCODE);
			param.Add(GetParamSyntax() + "PERIOD", PERIOD);
			param.Add(GetParamSyntax() + "CYCLE", CYCLE);
			param.Add(GetParamSyntax() + "WeekEnd", WeekEnd.ToString("yyyy-MM-dd"));

			IDbCommand cmd = this.CreateParameters(param);
			cmd.Connection = GetConnection();
			cmd.CommandType = CommandType.Text;
			// Both UNION halves bind the same WeekEnd, PERIOD, CYCLE and EMPCODE parameters; only
			// the CODE-table lookup differs between them.
			cmd.CommandText = "SELECT TRANSFER_TO_PAYROLL,PERIOD_TO_TRANSFER,ALLW_DED_CODE,CYCLE,ID FROM MEDICAL " +
					"WHERE EMPCODE=" + GetParamSyntax() + "EMPCODE  AND " +
						"(PERIOD_TO_TRANSFER=" + GetParamSyntax() + "PERIOD OR PERIOD_TO_TRANSFER IS NULL OR PERIOD_TO_TRANSFER = '') " +
						"AND CLAIM_APPROVED = 1 " +
						"AND(APPROVED_DATE IS NOT NULL AND APPROVED_DATE <=" + GetParamSyntax()+"WeekEnd) " +
						"AND (CYCLE = " + GetParamSyntax()+"CYCLE OR CYCLE IS NULL OR CYCLE = '') " +
						"AND MEDICAL_CODE IN(SELECT CODE FROM CODE WHERE CATEGORY = 'MED' AND MAPFIELD = '$CLMGIRO') " +
						"UNION " +
						"SELECT TRANSFER_TO_PAYROLL,PERIOD_TO_TRANSFER,ALLW_DED_CODE,CYCLE,ID FROM MEDICAL " +
						"WHERE EMPCODE=" + GetParamSyntax() + "EMPCODE  AND " +
						"(PERIOD_TO_TRANSFER=" + GetParamSyntax() + "PERIOD OR PERIOD_TO_TRANSFER IS NULL OR PERIOD_TO_TRANSFER = '') " +
						"AND CLAIM_APPROVED = 1 " +
						"AND(APPROVED_DATE IS NOT NULL AND APPROVED_DATE <=" + GetParamSyntax() + "WeekEnd) " +
						"AND (CYCLE = " + GetParamSyntax() + "CYCLE OR CYCLE IS NULL OR CYCLE = '') " +
						"AND SUBCODE IN(SELECT CODE FROM CODE WHERE CATEGORY = 'SUB' AND MAPFIELD = '$CLMGIRO')";
			cmd.Transaction = GetTransaction();
			dataAdapter = this.GetAdapter();
			dataAdapter.SelectCommand = cmd;
			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)
			{
				Rewind();
				currentRow = dataSet.Tables[0].Rows[0];
				isSucess = true;
			}

			param.Clear();

			return isSucess;
		}
		/// <summary>
		/// Weekly form of the direct '$CLMGIRO' lookup: approved on or before WeekEnd, period and
		/// cycle matching or blank, and the same five-column result.
		/// </summary>
		public virtual bool LoadByKeyClaimWithMedicalApprovedWeeklyWithOutSubCode(string EMPCODE, string PERIOD, string CYCLE, DateTime WeekStart, DateTime WeekEnd)
		{
			bool isSucess = false;
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "EMPCODE", EMPCODE);
			param.Add(GetParamSyntax() + "PERIOD", PERIOD);
			param.Add(GetParamSyntax() + "CYCLE", CYCLE);
			param.Add(GetParamSyntax() + "WeekEnd", WeekEnd.ToString("yyyy-MM-dd"));

			IDbCommand cmd = this.CreateParameters(param);
			cmd.Connection = GetConnection();
			cmd.CommandType = CommandType.Text;
			// ALLW_DED_CODE is compared with '$CLMGIRO' directly, so no CODE table lookup takes
			// place.
			cmd.CommandText = "SELECT TRANSFER_TO_PAYROLL,PERIOD_TO_TRANSFER,ALLW_DED_CODE,CYCLE,ID FROM MEDICAL " +
					"WHERE EMPCODE=" + GetParamSyntax() + "EMPCODE  AND " +
						"(PERIOD_TO_TRANSFER=" + GetParamSyntax() + "PERIOD OR PERIOD_TO_TRANSFER IS NULL OR PERIOD_TO_TRANSFER = '') " +
						"AND CLAIM_APPROVED = 1 AND ALLW_DED_CODE  = '$CLMGIRO' " +
						"AND(APPROVED_DATE IS NOT NULL AND APPROVED_DATE <=" + GetParamSyntax()+"WeekEnd) " +
						"AND (CYCLE = " + GetParamSyntax()+"CYCLE OR CYCLE IS NULL OR CYCLE = '') ";
			cmd.Transaction = GetTransaction();
			dataAdapter = this.GetAdapter();
			dataAdapter.SelectCommand = cmd;
			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)
			{
				Rewind();
				currentRow = dataSet.Tables[0].Rows[0];
				isSucess = true;
			}

			param.Clear();

			return isSucess;
		}

		/// <summary>
		/// Finds rows matching employee, period, cycle, medical code and medical date exactly. Text
		/// keys are trimmed and upper-cased before binding, and a null or empty key becomes "",
		/// which matches only empty column values.
		/// </summary>
		public virtual bool LoadByKey(
			string EMPCODE
			, string PERIOD
			, string CYCLE
			, string MEDICAL_CODE
			, DateTime MEDICAL_DATE
		) 
		{
			bool isSuccess = false;
			Dictionary<string, object> param = new Dictionary<string, object>();
			// For example " e01 " is bound as "E01", so the stored value must already be
			// upper-case and unpadded to match.
			param.Add(GetParamSyntax()+"EMPCODE", (!string.IsNullOrEmpty(EMPCODE) ? EMPCODE.Trim().ToUpper() : "")	);
			param.Add(GetParamSyntax() + "PERIOD", (!string.IsNullOrEmpty(PERIOD) ? PERIOD.Trim().ToUpper() : ""));
			param.Add(GetParamSyntax() + "CYCLE", (!string.IsNullOrEmpty(CYCLE) ? CYCLE.Trim().ToUpper() : ""));
			param.Add(GetParamSyntax()+"MEDICAL_CODE", (!string.IsNullOrEmpty(MEDICAL_CODE) ? MEDICAL_CODE.Trim().ToUpper() : "")	);
			// The date is bound as yyyy-MM-dd text and compared with '=', so a match requires the
			// stored MEDICAL_DATE to equal that date as the database converts it.
			param.Add(GetParamSyntax()+"MEDICAL_DATE", (!string.IsNullOrEmpty(MEDICAL_DATE.ToString()) ? MEDICAL_DATE.ToString("yyyy-MM-dd") : "1900-01-01")	);
			IDbCommand cmd = this.CreateParameters( param );
			cmd.Connection = GetConnection();
			cmd.CommandType = CommandType.Text;
			// The PERIOD key is compared with PERIOD_TO_TRANSFER, as in the three-key overload.
			cmd.CommandText = "SELECT * FROM MEDICAL WHERE EMPCODE=" + GetParamSyntax()+"EMPCODE AND PERIOD_TO_TRANSFER=" + GetParamSyntax()+"PERIOD AND CYCLE=" + GetParamSyntax()+"CYCLE AND MEDICAL_CODE=" + GetParamSyntax()+"MEDICAL_CODE AND MEDICAL_DATE=" + GetParamSyntax()+"MEDICAL_DATE;";
			cmd.Transaction = GetTransaction();
			dataAdapter = this.GetAdapter();
			dataAdapter.SelectCommand = cmd;
			dataAdapter.Fill( dataSet );

			if ( dataSet.Tables[0].Rows.Count > 0 )
			{
				Rewind();
				currentRow = dataSet.Tables[0].Rows[0];				
				isSuccess = true;				
			}

			param.Clear();

			return isSuccess;
		}
        /// <summary>
        /// Returns one row per employee, MEDICAL_DATE and OTTYPE, with HRFREQ summed into a column
        /// named OTHOUR, for claims in this period and cycle. Rows whose OTTYPE equals the OTTYPE
        /// argument, or whose HRFREQ equals the HRFREQ argument, are left out. Results are ordered
        /// by employee and date.
        /// </summary>
        public virtual bool LoadByKeyNotEqualZeroApproveClaim(string EMPCODE, string PERIOD, string CYCLE, Decimal OTTYPE, decimal HRFREQ, char CLAIM_APPROVED)
        {
			bool isSuccess = false;
			// Two rows for the same employee, date and OTTYPE with HRFREQ 2 and 1.5 come back as
			// one row with OTHOUR 3.5. Because '<>' is false for NULL, rows with a null OTTYPE or
			// HRFREQ are excluded too.
			string sSQL = "SELECT EMPCODE, OTTYPE, MEDICAL_DATE, SUM(HRFREQ) AS OTHOUR " +
						"FROM  MEDICAL " +
						"WHERE PERIOD_TO_TRANSFER = " + GetParamSyntax() + "PERIOD " +
						"AND CYCLE= " + GetParamSyntax()+"CYCLE "+
						"AND CLAIM_APPROVED = 	" + GetParamSyntax() + "CLAIM_APPROVED " +
						"AND OTTYPE <> " + GetParamSyntax()+"OTTYPE " +
						"AND HRFREQ <> " + GetParamSyntax() + "HRFREQ " +						
						"AND EMPCODE = " + GetParamSyntax() + "EMPCODE " +
						"GROUP BY EMPCODE, MEDICAL_DATE, OTTYPE " +
						"ORDER BY EMPCODE, MEDICAL_DATE ";
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "EMPCODE", (!string.IsNullOrEmpty(EMPCODE) ? EMPCODE.Trim().ToUpper() : ""));
			param.Add(GetParamSyntax() + "PERIOD", (!string.IsNullOrEmpty(PERIOD) ? PERIOD.Trim().ToUpper() : ""));
			param.Add(GetParamSyntax() + "CYCLE", (!string.IsNullOrEmpty(CYCLE) ? CYCLE.Trim().ToUpper() : ""));
			param.Add(GetParamSyntax()+"OTTYPE", OTTYPE);
			param.Add(GetParamSyntax() + "HRFREQ", HRFREQ);
			// The char flag becomes a number: 'T' gives 1, and any other character, including 't',
			// gives 0.
			param.Add(GetParamSyntax() + "CLAIM_APPROVED", (CLAIM_APPROVED == 'T' ? 1 : 0));

			IDbCommand cmd = this.CreateParameters(param);
			cmd.Connection = GetConnection();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = sSQL;
			cmd.Transaction = GetTransaction();
			dataAdapter = this.GetAdapter();
			dataAdapter.SelectCommand = cmd;
			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)
			{
				Rewind();
				currentRow = dataSet.Tables[0].Rows[0];
				isSuccess = true;
			}

			param.Clear();

			return isSuccess;
		}
		/// <summary>
		/// Same aggregation as LoadByKeyNotEqualZeroApproveClaim, but rows are grouped by OTTYPE1,
		/// and that value is returned under the column name OTTYPE.
		/// </summary>
		public virtual bool LoadByKeyNotEqualZeroApproveClaim1(string EMPCODE, string PERIOD, string CYCLE, Decimal OTTYPE, decimal HRFREQ, char CLAIM_APPROVED)
        {
			bool isSuccess = false;
			// The exclusion filter still tests the OTTYPE column while grouping uses OTTYPE1, so
			// the two columns play different roles in this query.
			string sSQL = "SELECT EMPCODE, OTTYPE1 AS OTTYPE, MEDICAL_DATE, SUM(HRFREQ) AS OTHOUR " +
						"FROM  MEDICAL " +
						"WHERE PERIOD_TO_TRANSFER = " + GetParamSyntax() + "PERIOD " +
						"AND CYCLE= " + GetParamSyntax()+"CYCLE "+
						"AND CLAIM_APPROVED = " + GetParamSyntax() + "CLAIM_APPROVED " +
						"AND OTTYPE <> " + GetParamSyntax()+"OTTYPE " +
						"AND HRFREQ <> " + GetParamSyntax() + "HRFREQ " +						
						"AND EMPCODE = " + GetParamSyntax() + "EMPCODE " +
						"GROUP BY EMPCODE, MEDICAL_DATE, OTTYPE1 " +
						"ORDER BY EMPCODE, MEDICAL_DATE ";
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "EMPCODE", (!string.IsNullOrEmpty(EMPCODE) ? EMPCODE.Trim().ToUpper() : ""));
			param.Add(GetParamSyntax() + "PERIOD", (!string.IsNullOrEmpty(PERIOD) ? PERIOD.Trim().ToUpper() : ""));
			param.Add(GetParamSyntax() + "CYCLE", (!string.IsNullOrEmpty(CYCLE) ? CYCLE.Trim().ToUpper() : ""));
			param.Add(GetParamSyntax()+"OTTYPE", OTTYPE);
			param.Add(GetParamSyntax() + "HRFREQ", HRFREQ);
			param.Add(GetParamSyntax() + "CLAIM_APPROVED", (CLAIM_APPROVED == 'T' ? 1 : 0));

			IDbCommand cmd = this.CreateParameters(param);
			cmd.Connection = GetConnection();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = sSQL;
			cmd.Transaction = GetTransaction();
			dataAdapter = this.GetAdapter();
			dataAdapter.SelectCommand = cmd;
			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)
			{
				Rewind();
				currentRow = dataSet.Tables[0].Rows[0];
				isSuccess = true;
			}

			param.Clear();

			return isSuccess;
		}
        /// <summary>
        /// Returns one row per employee, DAYALLOW and MEDICAL_DATE, with DAYFREQ summed under its
        /// own name. Only approved-flag-matching claims with a DAYALLOW and a DAYFREQ different
        /// from the argument are counted.
        /// </summary>
        public virtual bool LoadByKeyNotEqualZeroApproveClaim2(string EMPCODE, string PERIOD, string CYCLE, Decimal DAYFREQ, char CLAIM_APPROVED)
        {
			bool isSuccess = false;
			// For example, two rows on the same date for the same DAYALLOW with DAYFREQ 1 and 0.5
			// give one row with DAYFREQ 1.5, which the DAYFREQ property then reads.
			string sSQL = "SELECT EMPCODE, MEDICAL_DATE, DAYALLOW, SUM(DAYFREQ) DAYFREQ "+
						"FROM  MEDICAL " +
						"WHERE PERIOD_TO_TRANSFER = " + GetParamSyntax() + "PERIOD " +
						"AND CYCLE= " + GetParamSyntax() + "CYCLE " +
						"AND CLAIM_APPROVED = " + GetParamSyntax() + "CLAIM_APPROVED " +
						"AND DAYALLOW IS NOT NULL " +
						"AND DAYFREQ <> " + GetParamSyntax()+"DAYFREQ "+
						"AND EMPCODE = " + GetParamSyntax() + "EMPCODE " +
						"GROUP BY EMPCODE, DAYALLOW, MEDICAL_DATE " +
						"ORDER BY EMPCODE, MEDICAL_DATE ";
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(GetParamSyntax() + "EMPCODE", (!string.IsNullOrEmpty(EMPCODE) ? EMPCODE.Trim().ToUpper() : ""));
			param.Add(GetParamSyntax() + "PERIOD", (!string.IsNullOrEmpty(PERIOD) ? PERIOD.Trim().ToUpper() : ""));
			param.Add(GetParamSyntax() + "CYCLE", (!string.IsNullOrEmpty(CYCLE) ? CYCLE.Trim().ToUpper() : ""));
			param.Add(GetParamSyntax() + "DAYFREQ", DAYFREQ);
			param.Add(GetParamSyntax() + "CLAIM_APPROVED", (CLAIM_APPROVED == 'T' ? 1 : 0));

			IDbCommand cmd = this.CreateParameters(param);
			cmd.Connection = GetConnection();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = sSQL;
			cmd.Transaction = GetTransaction();
			dataAdapter = this.GetAdapter();
			dataAdapter.SelectCommand = cmd;
			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)
			{
				Rewind();
				currentRow = dataSet.Tables[0].Rows[0];
				isSuccess = true;
			}

			param.Clear();

			return isSuccess;
		}
		#endregion

		#region InsertUpdateDeleteCommand
		/// <summary>
		/// InsertUpdateDeleteCommand
		/// </summary>
		public virtual void Save()
		{
			// The flags record which kinds of change exist, so the adapter is only given the
			// commands it will actually need.
			bool isAdd = false;		// Add New
			bool isEdit = false;		// Update
			bool isRemove = false;	// Delete

			try
			{
				// Tables[0] throws when nothing has been loaded or added; that error is caught
				// below and rethrown as a plain Exception.
				if ( dataSet.Tables[0].Rows.Count > 0 )
				{
					// Rows still contains rows marked Deleted until changes are accepted, which is
					// how a deletion is seen here; an Added row that is deleted is removed
					// outright and needs no DELETE.
					foreach ( DataRow row in dataSet.Tables[0].Rows )
					{
						switch ( row.RowState )
						{
							case DataRowState.Added:
								isAdd = true;
								break;
							case DataRowState.Modified:
								isEdit = true;
								break;
							case DataRowState.Deleted:
								isRemove = true;
								break;
							default:
								break;
						}
					}
				}


				// A new adapter is used with no SelectCommand; Update needs only the commands for
				// the row states present.
				dataAdapter = this.GetAdapter();
				if ( isAdd )
				{
					// All three commands take their values from the param field, which the
					// property setters fill, not from each row's own columns.
					dataAdapter.InsertCommand = CreateInsertCommand( param );
					dataAdapter.InsertCommand.Connection = GetConnection();
					dataAdapter.InsertCommand.Transaction = GetTransaction();
				}

				if ( isEdit )
				{
					// The UPDATE matches rows by the ID value in param, which only the ID setter
					// writes; InitializeParam sets it to 0.
					dataAdapter.UpdateCommand = CreateUpdateCommand( param );
					dataAdapter.UpdateCommand.Connection = GetConnection();
					dataAdapter.UpdateCommand.Transaction = GetTransaction();
				}

				if ( isRemove )
				{
					// The DELETE uses the same param ID as the UPDATE, so the ID setter must be
					// set to the target row's ID before Save.
					dataAdapter.DeleteCommand = CreateDeleteCommand( param );
					dataAdapter.DeleteCommand.Connection = GetConnection();
					dataAdapter.DeleteCommand.Transaction = GetTransaction();
				}

				// The adapter runs the matching command once for each changed row and, on success,
				// accepts the changes so the rows become Unchanged.
				dataAdapter.Update( dataSet );
				// Runs only when Update succeeds; a failure skips it, and param keeps the values
				// that were being saved.
				InitializeParam();

			}
			catch ( Exception err )
			{
				// Only the message is carried over: callers get a plain Exception without the
				// original as its InnerException.
				throw new Exception( "Error found with details: \n\t" + err.Message );
			}
		}
		#endregion

		#region GetConnection, GetTransaction, GetDataTable
		/// <summary>
		/// GetConnection
		/// </summary>
		/// <returns></returns>
		public IDbConnection GetConnection()
		{
			// A connection passed to the constructor takes priority; without one, the inherited
			// ActiveConnection is used.
			if ( connection != null )
				return connection;
			else
				return ActiveConnection;
		}

		public IDbTransaction GetTransaction()
		{
			// Returns whatever the constructor stored, which may be null.
			return transaction;
		}
		#endregion

		#region DeleteCurrentRow()
		/// <summary>
		/// DeleteCurrentRow()
		/// </summary>
		public virtual void DeleteCurrentRow()
		{
			// Does nothing when there is no current row. Otherwise an existing row is marked
			// Deleted for Save to remove, while a row added since the last save disappears at
			// once.
			if ( currentRow != null )
			{
				currentRow.Delete();
			}
		}
		#endregion

		#region RowState()
		/// <summary>
		/// RowState()
		/// </summary>
		/// <returns></returns>
		public DataRowState RowState()
		{
			// Returns Detached when no row is current, which is also the state a row has before
			// AddNew places it in the table.
			if ( ( dataSet.Tables[0] != null ) && ( currentRow != null ) )
			{
				return currentRow.RowState;
			}
			else
			{
				return DataRowState.Detached;
			}
		}
		#endregion

		#region RowCount
		/// <summary>
		/// RowCount
		/// </summary>
		public int RowCount
		{
			get
			{
				// Returns 0 when nothing has been loaded, instead of throwing as Tables[0] would.
				int count = 0;
				if ( dataSet.Tables.Count > 0 )
				{
					if ( dataSet.Tables[0] != null )
					{
						// DefaultView hides rows marked Deleted, so this count drops after
						// DeleteCurrentRow even though Rows.Count does not.
						count = dataSet.Tables[0].DefaultView.Count;
					}
				}
				return count;
			}
		}
		#endregion

		#region Rewind()
		/// <summary>
		/// Rewind()
		/// </summary>
		public void Rewind()
		{
			// Clearing both fields first means an empty view leaves no current row, so getters
			// return defaults and MoveNext returns false.
			currentRow = null;
			enumerator = null;
			if ( dataSet.Tables[0] != null )
			{	// has records int he "dataSet"
				// Only visible rows count here, so an enumerator is never started on a view
				// holding nothing but deleted rows.
				if ( dataSet.Tables[0].DefaultView.Count > 0 )
				{
					enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
					// The first MoveNext lands on the first row, so callers process the current
					// row before calling MoveNext, in the pattern do { ... } while (MoveNext()).
					enumerator.MoveNext();
					DataRowView drw = enumerator.Current as DataRowView;
					// The view yields DataRowView wrappers; the underlying DataRow is what the
					// properties index into.
					currentRow = drw.Row;
				}
			}
		}
		#endregion

		#region MoveNext()
		/// <summary>
		/// MoveNext()
		/// </summary>
		/// <returns></returns>
		public bool MoveNext()
		{
			bool bResult = false;

			// Without a prior Rewind (or a load, which calls it), there is no enumerator and this
			// returns false.
			if ( enumerator != null )
			{
				// At the end of the view this returns false and currentRow stays on the last row
				// visited.
				if ( enumerator.MoveNext() != false )
				{
					DataRowView drw = enumerator.Current as DataRowView;
					currentRow = drw.Row;
					bResult = true;
				}
			}

			return bResult;
		}
		#endregion

		#region ClearDataSet()
		/// <summary>
		/// ClearDataSet()
		/// </summary>
		/// <returns></returns>
		public bool ClearDataSet()
		{
			bool isSuccess = false;
			// Removes the rows from every table but keeps the tables and their columns, so AddNew
			// afterwards reuses the existing schema.
			dataSet.Clear();
			// Returns false only when no table was ever created; after a load it returns true.
			if ( dataSet.Tables.Count > 0 )
			{
				if ( dataSet.Tables[0] != null )
				{
					if ( dataSet.Tables[0].Rows.Count == 0 )
						isSuccess = true;
				}
			}
			return isSuccess;
		}
		#endregion

		#region GetDataSet
		/// <summary>
		/// GetDataSet
		/// </summary>
		public DataSet GetDataSet
		{
			get
			{
				// Returns the live DataSet, not a copy, so edits made through it are picked up by
				// Save.
				return dataSet;
			}
		}
		#endregion

		#region Insert Command
		/// <summary>
		/// Builds an INSERT covering every MEDICAL column listed here except ID and CURRENCY_CODE,
		/// with values bound from param by CreateParameters.
		/// </summary>
		protected IDbCommand CreateInsertCommand( Dictionary<string, object> param )
		{
			IDbCommand cmd = CreateParameters( param );
			cmd.CommandType = CommandType.Text;
			// Each value placeholder is GetParamSyntax() plus the column name, matching the keys
			// the constructor put into param.
			cmd.CommandText = "INSERT INTO MEDICAL(EMPCODE, MEDICAL_CODE, MEDICAL_DATE, DATE_SERIALNUM, CLAIM_AMOUNT, CLAIM_APPROVED, HOSP_CLINIC, DOCTOR_NAME, DIAGNOSIS, SECTOR_CODE, INSURANCE_NO, CO_PAYMENT, EMPLOYER_PERCENT, EMPLOYER_AMOUNT, EMPLOYEE_PERCENT, EMPLOYEE_AMOUNT, TRANSFER_TO_PAYROLL, PERIOD_TO_TRANSFER, CYCLE, ALLW_DED_CODE, REMARK, IS_ALLOWANCE, IS_DEDUCT, SUBCODE, CYEAR, STATUS, DEAL_CODE, DEAL_AMT, COUNTRY_CODE, MEDICAL_NO, EXG_RATE, REF_NO, PATIENT_TYPE, PREILLNESS, EE_DEP, VISIT_DATE, FROM_DATE, TO_DATE, BILL_NO, REASON, COST_CENTRE, GST_AMOUNT, NOTE, APPROVED_DATE, APPROVED_PERSON, APPLY_DATE, APPLY_PERSON, C1, C2, C3, C4, DAYALLOW, DAYFREQ, OTTYPE, OTHOUR, HRFREQ, BNO, BATCH, C5, C6, PRJ_CODE, JOB_CODE, AC_CODE, GSTCODE, GSTRATE, OTTYPE1, HRFREQ1) VALUES (" + GetParamSyntax()+"EMPCODE, " + GetParamSyntax()+"MEDICAL_CODE, " + GetParamSyntax()+"MEDICAL_DATE, " + GetParamSyntax()+"DATE_SERIALNUM, " + GetParamSyntax()+"CLAIM_AMOUNT, " + GetParamSyntax()+"CLAIM_APPROVED, " + GetParamSyntax()+"HOSP_CLINIC, " + GetParamSyntax()+"DOCTOR_NAME, " + GetParamSyntax()+"DIAGNOSIS, " + GetParamSyntax()+"SECTOR_CODE, " + GetParamSyntax()+"INSURANCE_NO, " + GetParamSyntax()+"CO_PAYMENT, " + GetParamSyntax()+"EMPLOYER_PERCENT, " + GetParamSyntax()+"EMPLOYER_AMOUNT, " + GetParamSyntax()+"EMPLOYEE_PERCENT, " + GetParamSyntax()+"EMPLOYEE_AMOUNT, " + GetParamSyntax()+"TRANSFER_TO_PAYROLL, " + GetParamSyntax()+"PERIOD_TO_TRANSFER, " + GetParamSyntax()+"CYCLE, " + GetParamSyntax()+"ALLW_DED_CODE, " + GetParamSyntax()+"REMARK, " + GetParamSyntax()+"IS_ALLOWANCE, " + GetParamSyntax()+"IS_DEDUCT, " + GetParamSyntax()+"SUBCODE, " + GetParamSyntax()+"CYEAR, " + GetParamSyntax()+"STATUS, " + GetParamSyntax()+"DEAL_CODE, " + GetParamSyntax()+"DEAL_AMT, " + GetParamSyntax()+"COUNTRY_CODE, " + GetParamSyntax()+"MEDICAL_NO, " + GetParamSyntax()+"EXG_RATE, " + GetParamSyntax()+"REF_NO, " + GetParamSyntax()+"PATIENT_TYPE, " + GetParamSyntax()+"PREILLNESS, " + GetParamSyntax()+"EE_DEP, " + GetParamSyntax()+"VISIT_DATE, " + GetParamSyntax()+"FROM_DATE, " + GetParamSyntax()+"TO_DATE, " + GetParamSyntax()+"BILL_NO, " + GetParamSyntax()+"REASON, " + GetParamSyntax()+"COST_CENTRE, " + GetParamSyntax()+"GST_AMOUNT, " + GetParamSyntax()+"NOTE, " + GetParamSyntax()+"APPROVED_DATE, " + GetParamSyntax()+"APPROVED_PERSON, " + GetParamSyntax()+"APPLY_DATE, " + GetParamSyntax()+"APPLY_PERSON, " + GetParamSyntax()+"C1, " + GetParamSyntax()+"C2, " + GetParamSyntax()+"C3, " + GetParamSyntax()+"C4, " + GetParamSyntax()+"DAYALLOW, " + GetParamSyntax()+"DAYFREQ, " + GetParamSyntax()+"OTTYPE, " + GetParamSyntax()+"OTHOUR, " + GetParamSyntax()+"HRFREQ, " + GetParamSyntax()+"BNO, " + GetParamSyntax()+"BATCH, " + GetParamSyntax()+"C5, " + GetParamSyntax()+"C6, " + GetParamSyntax()+"PRJ_CODE, " + GetParamSyntax()+"JOB_CODE, " + GetParamSyntax()+"AC_CODE, " + GetParamSyntax()+"GSTCODE, " + GetParamSyntax()+"GSTRATE, " + GetParamSyntax()+"OTTYPE1, " + GetParamSyntax()+"HRFREQ1);";
			return cmd;
		}
		#endregion

		#region Update Command
		/// <summary>
		/// Builds an UPDATE that leaves EMPCODE, MEDICAL_CODE, MEDICAL_DATE, PERIOD_TO_TRANSFER,
		/// CYCLE and CURRENCY_CODE untouched and rewrites the other columns of the row whose ID
		/// equals the param ID.
		/// </summary>
		protected IDbCommand CreateUpdateCommand( Dictionary<string, object> param )
		{
			IDbCommand cmd = CreateParameters( param );
			cmd.CommandType = CommandType.Text;
			// Since the key columns are not in the SET list, changing EMPCODE or
			// PERIOD_TO_TRANSFER through their setters changes the DataRow but not the database
			// row.
			cmd.CommandText = "UPDATE MEDICAL SET DATE_SERIALNUM=" + GetParamSyntax()+"DATE_SERIALNUM, CLAIM_AMOUNT=" + GetParamSyntax()+"CLAIM_AMOUNT, CLAIM_APPROVED=" + GetParamSyntax()+"CLAIM_APPROVED, HOSP_CLINIC=" + GetParamSyntax()+"HOSP_CLINIC, DOCTOR_NAME=" + GetParamSyntax()+"DOCTOR_NAME, DIAGNOSIS=" + GetParamSyntax()+"DIAGNOSIS, SECTOR_CODE=" + GetParamSyntax()+"SECTOR_CODE, INSURANCE_NO=" + GetParamSyntax()+"INSURANCE_NO, CO_PAYMENT=" + GetParamSyntax()+"CO_PAYMENT, EMPLOYER_PERCENT=" + GetParamSyntax()+"EMPLOYER_PERCENT, EMPLOYER_AMOUNT=" + GetParamSyntax()+"EMPLOYER_AMOUNT, EMPLOYEE_PERCENT=" + GetParamSyntax()+"EMPLOYEE_PERCENT, EMPLOYEE_AMOUNT=" + GetParamSyntax()+"EMPLOYEE_AMOUNT, TRANSFER_TO_PAYROLL=" + GetParamSyntax()+"TRANSFER_TO_PAYROLL, ALLW_DED_CODE=" + GetParamSyntax()+"ALLW_DED_CODE, REMARK=" + GetParamSyntax()+"REMARK, IS_ALLOWANCE=" + GetParamSyntax()+"IS_ALLOWANCE, IS_DEDUCT=" + GetParamSyntax()+"IS_DEDUCT, SUBCODE=" + GetParamSyntax()+"SUBCODE, CYEAR=" + GetParamSyntax()+"CYEAR, STATUS=" + GetParamSyntax()+"STATUS, DEAL_CODE=" + GetParamSyntax()+"DEAL_CODE, DEAL_AMT=" + GetParamSyntax()+"DEAL_AMT, COUNTRY_CODE=" + GetParamSyntax()+"COUNTRY_CODE, MEDICAL_NO=" + GetParamSyntax()+"MEDICAL_NO, EXG_RATE=" + GetParamSyntax()+"EXG_RATE, REF_NO=" + GetParamSyntax()+"REF_NO, PATIENT_TYPE=" + GetParamSyntax()+"PATIENT_TYPE, PREILLNESS=" + GetParamSyntax()+"PREILLNESS, EE_DEP=" + GetParamSyntax()+"EE_DEP, VISIT_DATE=" + GetParamSyntax()+"VISIT_DATE, FROM_DATE=" + GetParamSyntax()+"FROM_DATE, TO_DATE=" + GetParamSyntax()+"TO_DATE, BILL_NO=" + GetParamSyntax()+"BILL_NO, REASON=" + GetParamSyntax()+"REASON, COST_CENTRE=" + GetParamSyntax()+"COST_CENTRE, GST_AMOUNT=" + GetParamSyntax()+"GST_AMOUNT, NOTE=" + GetParamSyntax()+"NOTE, APPROVED_DATE=" + GetParamSyntax()+"APPROVED_DATE, APPROVED_PERSON=" + GetParamSyntax()+"APPROVED_PERSON, APPLY_DATE=" + GetParamSyntax()+"APPLY_DATE, APPLY_PERSON=" + GetParamSyntax()+"APPLY_PERSON, C1=" + GetParamSyntax()+"C1, C2=" + GetParamSyntax()+"C2, C3=" + GetParamSyntax()+"C3, C4=" + GetParamSyntax()+"C4, DAYALLOW=" + GetParamSyntax()+"DAYALLOW, DAYFREQ=" + GetParamSyntax()+"DAYFREQ, OTTYPE=" + GetParamSyntax()+"OTTYPE, OTHOUR=" + GetParamSyntax()+"OTHOUR, HRFREQ=" + GetParamSyntax()+"HRFREQ, BNO=" + GetParamSyntax()+"BNO, BATCH=" + GetParamSyntax()+"BATCH, C5=" + GetParamSyntax()+"C5, C6=" + GetParamSyntax()+"C6, PRJ_CODE=" + GetParamSyntax()+"PRJ_CODE, JOB_CODE=" + GetParamSyntax()+"JOB_CODE, AC_CODE=" + GetParamSyntax()+"AC_CODE, GSTCODE=" + GetParamSyntax()+"GSTCODE, GSTRATE=" + GetParamSyntax()+"GSTRATE, OTTYPE1=" + GetParamSyntax()+"OTTYPE1, HRFREQ1=" + GetParamSyntax()+"HRFREQ1 WHERE ID=" + GetParamSyntax()+"ID; ";
			return cmd;
		}
		#endregion

		#region Delete Command
		/// <summary>
		/// Deletes by ID alone, using the ID held in param.
		/// </summary>
		protected IDbCommand CreateDeleteCommand( Dictionary<string, object> param )
		{
			IDbCommand cmd = CreateParameters( param );
			cmd.CommandType = CommandType.Text;
			// If the ID in param is 0, as it is after InitializeParam, the DELETE only removes a
			// row whose ID is 0.
			cmd.CommandText = "DELETE FROM MEDICAL WHERE ID = " + GetParamSyntax()+"ID; ";
			return cmd;
		}
		#endregion

		#region Dynamic Prepare Query Statements

		/// <summary>
		/// Builds UPDATE text from dictionary keys only; the values are ignored here and must be
		/// supplied again to ExecutePreparedStatement.
		/// </summary>
		public string PrepareUpdateStatement( string tableName, Dictionary<string, object> updateItems, Dictionary<string, object> conditionItems )
		{
			StringBuilder strBuilder = new StringBuilder( "UPDATE" );
			strBuilder.Append( " " );
			strBuilder.Append( tableName );
			strBuilder.Append( " " );
			strBuilder.Append( "SET" );
			strBuilder.Append( " " );
			/// for update keys remarks
			int count = updateItems.Count;
			// With updateItems {STATUS, NOTE} and conditionItems {ID} and table MEDICAL, the
			// result is UPDATE MEDICAL SET [STATUS] = pSTATUS, [NOTE] = pNOTE WHERE [ID] = pID,
			// where p is GetParamSyntax().
			foreach ( KeyValuePair<string, object> items in updateItems )
			{
				strBuilder.Append( "[" );
				strBuilder.Append( items.Key );
				strBuilder.Append( "]" );
				strBuilder.Append( " = " );
				strBuilder.Append( GetParamSyntax() );
				strBuilder.Append( items.Key );
				count--;
				// Counting down from the item count puts a comma between items but not after the
				// last one.
				if ( count > 0 ) strBuilder.Append( ", " );
			}

			// A null conditionItems leaves out the WHERE clause, so the statement updates every
			// row of the table.
			if ( conditionItems != null )
			{
				count = conditionItems.Count;
				strBuilder.Append( " " );
				strBuilder.Append( "WHERE" );
				strBuilder.Append( " " );
				foreach ( KeyValuePair<string, object> items in conditionItems )
				{
					strBuilder.Append( "[" );
					strBuilder.Append( items.Key );
					strBuilder.Append( "]" );
					strBuilder.Append( " = " );
					strBuilder.Append( GetParamSyntax() );
					strBuilder.Append( items.Key );
					count--;
					// A column used in both dictionaries produces one parameter name in two
					// places, so it can only take one value.
					if ( count > 0 ) strBuilder.Append( " AND " );
				}
			}

			return strBuilder.ToString();
		}

		/// <summary>
		/// Builds DELETE text the same way as PrepareUpdateStatement, joining the conditions with
		/// AND; only the keys matter.
		/// </summary>
		public string PrepareDeleteStatement( string tableName, Dictionary<string, object> conditionItems )
		{
			StringBuilder strBuilder = new StringBuilder( "DELETE FROM" );
			strBuilder.Append( " " );
			strBuilder.Append( tableName );
			// With null conditions there is no WHERE clause, so the statement deletes every row of
			// the table.
			if ( conditionItems != null )
			{
				int count = conditionItems.Count;
				strBuilder.Append( " " );
				strBuilder.Append( "WHERE" );
				strBuilder.Append( " " );
				foreach ( KeyValuePair<string, object> items in conditionItems )
				{
					strBuilder.Append( "[" );
					strBuilder.Append( items.Key );
					strBuilder.Append( "]" );
					strBuilder.Append( " = " );
					strBuilder.Append( GetParamSyntax() );
					strBuilder.Append( items.Key );
					count--;
					if ( count > 0 ) strBuilder.Append( " AND " );
				}
			}

			return strBuilder.ToString();
		}

		/// <summary>
		/// Runs a statement on the class's connection and transaction, returning true when it runs
		/// without an exception.
		/// </summary>
		public Boolean ExecutePreparedStatement( string sSQL, Dictionary<string, object> dParams )
		{
			Boolean bResult = true;

			// Like the load methods, which pass keys that already carry the GetParamSyntax()
			// prefix, dParams keys are used to bind the placeholders built by the Prepare methods.
			IDbCommand cmd = this.CreateParameters( dParams );
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = sSQL;
			cmd.Connection = this.GetConnection();
			cmd.Transaction = this.GetTransaction();

			try
			{
				// The count of affected rows is discarded, so true does not mean any row changed.
				cmd.ExecuteNonQuery();
			}
			catch ( Exception e )
			{
				string t = e.Message;
				// The error is swallowed and its message is dropped; false is the only signal, and
				// any transaction is left for the caller to handle.
				bResult = false;
			}

			return bResult;
		}
		#endregion

		/// <summary>
		/// All column properties follow this pattern: the getter unboxes the current row's value,
		/// and the setter writes to the row and to the matching param key.
		/// </summary>
		public virtual string EMPCODE
		{
			get
			{
				// Any failure, whether no current row, DBNull, a column missing from a narrow
				// query or a stored type that does not unbox to the property type, returns the
				// default instead of throwing.
				try{ return (string)currentRow["EMPCODE"]; }
				catch{ return ""; }
			}
			set
			{
				// Throws when there is no current row. Writing to an Unchanged row marks it
				// Modified, which makes Save issue an UPDATE.
				currentRow["EMPCODE"] = value;
				// The param copy is what Save actually sends, so only the value set most recently
				// for each column is written.
				param[GetParamSyntax() + ColumnNames.EMPCODE] = value;
			}
		}
	
		public virtual string MEDICAL_CODE
		{
			get
			{
				try{ return (string)currentRow["MEDICAL_CODE"]; }
				catch{ return ""; }
			}
			set
			{
				currentRow["MEDICAL_CODE"] = value;
				param[GetParamSyntax() + ColumnNames.MEDICAL_CODE] = value;
			}
		}
	
		public virtual DateTime MEDICAL_DATE
		{
			get
			{
				// A null MEDICAL_DATE reads as 1900-01-01, the same value InitializeParam sends,
				// so these cases cannot be told apart through the property.
				try{ return (DateTime)currentRow["MEDICAL_DATE"]; }
				catch{ return DateTime.Parse( "01/01/1900" ); }
			}
			set
			{
				currentRow["MEDICAL_DATE"] = value;
				param[GetParamSyntax() + ColumnNames.MEDICAL_DATE] = value;
			}
		}
	
		public virtual int DATE_SERIALNUM
		{
			get
			{
				// Unboxing needs the stored type to be exactly int; a stored value of any other
				// type, such as a long, falls into the catch and reads as 0.
				try{ return (int)currentRow["DATE_SERIALNUM"]; }
				catch{ return 0; }
			}
			set
			{
				currentRow["DATE_SERIALNUM"] = value;
				param[GetParamSyntax() + ColumnNames.DATE_SERIALNUM] = value;
			}
		}
	
		public virtual decimal CLAIM_AMOUNT
		{
			get
			{
				// A null amount reads as zero, so a missing value and a real zero look the same to
				// callers.
				try{ return (decimal)currentRow["CLAIM_AMOUNT"]; }
				catch{ return decimal.Zero; }
			}
			set
			{
				currentRow["CLAIM_AMOUNT"] = value;
				param[GetParamSyntax() + ColumnNames.CLAIM_AMOUNT] = value;
			}
		}
	
		public virtual Boolean CLAIM_APPROVED
		{
			get
			{
				// A null flag reads as false, the same as an explicit false.
				try{ return (Boolean)currentRow["CLAIM_APPROVED"]; }
				catch{ return false; }
			}
			set
			{
				currentRow["CLAIM_APPROVED"] = value;
				param[GetParamSyntax() + ColumnNames.CLAIM_APPROVED] = value;
			}
		}
	
		public virtual string HOSP_CLINIC
		{
			get
			{
				try{ return (string)currentRow["HOSP_CLINIC"]; }
				catch{ return ""; }
			}
			set
			{
				currentRow["HOSP_CLINIC"] = value;
				param[GetParamSyntax() + ColumnNames.HOSP_CLINIC] = value;
			}
		}
	
		public virtual string DOCTOR_NAME
		{
			get
			{
				try{ return (string)currentRow["DOCTOR_NAME"]; }
				catch{ return ""; }
			}
			set
			{
				currentRow["DOCTOR_NAME"] = value;
				param[GetParamSyntax() + ColumnNames.DOCTOR_NAME] = value;
			}
		}
	
		public virtual string DIAGNOSIS
		{
			get
			{
				try{ return (string)currentRow["DIAGNOSIS"]; }
				catch{ return ""; }
			}
			set
			{
				currentRow["DIAGNOSIS"] = value;
				param[GetParamSyntax() + ColumnNames.DIAGNOSIS] = value;
			}
		}
	
		public virtual string SECTOR_CODE
		{
			get
			{
				try{ return (string)currentRow["SECTOR_CODE"]; }
				catch{ return ""; }
			}
			set
			{
				currentRow["SECTOR_CODE"] = value;
				param[GetParamSyntax() + ColumnNames.SECTOR_CODE] = value;
			}
		}
	
		public virtual string INSURANCE_NO
		{
			get
			{
				try{ return (string)currentRow["INSURANCE_NO"]; }
				catch{ return ""; }
			}
			set
			{
				currentRow["INSURANCE_NO"] = value;
				param[GetParamSyntax() + ColumnNames.INSURANCE_NO] = value;
			}
		}
	
		public virtual Boolean CO_PAYMENT
		{
			get
			{
				try{ return (Boolean)currentRow["CO_PAYMENT"]; }
				catch{ return false; }
			}
			set
			{
				currentRow["CO_PAYMENT"] = value;
				param[GetParamSyntax() + ColumnNames.CO_PAYMENT] = value;
			}
		}
	
		public virtual decimal EMPLOYER_PERCENT
		{
			get
			{
				try{ return (decimal)currentRow["EMPLOYER_PERCENT"]; }
				catch{ return decimal.Zero; }
			}
			set
			{
				currentRow["EMPLOYER_PERCENT"] = value;
				param[GetParamSyntax() + ColumnNames.EMPLOYER_PERCENT] = value;
			}
		}
	
		public virtual decimal EMPLOYER_AMOUNT
		{
			get
			{
				try{ return (decimal)currentRow["EMPLOYER_AMOUNT"]; }
				catch{ return decimal.Zero; }
			}
			set
			{
				currentRow["EMPLOYER_AMOUNT"] = value;
				param[GetParamSyntax() + ColumnNames.EMPLOYER_AMOUNT] = value;
			}
		}
	
		public virtual decimal EMPLOYEE_PERCENT
		{
			get
			{
				try{ return (decimal)currentRow["EMPLOYEE_PERCENT"]; }
				catch{ return decimal.Zero; }
			}
			set
			{
				currentRow["EMPLOYEE_PERCENT"] = value;
				param[GetParamSyntax() + ColumnNames.EMPLOYEE_PERCENT] = value;
			}
		}
	
		public virtual decimal EMPLOYEE_AMOUNT
		{
			get
			{
				try{ return (decimal)currentRow["EMPLOYEE_AMOUNT"]; }
				catch{ return decimal.Zero; }
			}
			set
			{
				currentRow["EMPLOYEE_AMOUNT"] = value;
				param[GetParamSyntax() + ColumnNames.EMPLOYEE_AMOUNT] = value;
			}
		}
	
		public virtual Boolean TRANSFER_TO_PAYROLL
		{
			get
			{
				try{ return (Boolean)currentRow["TRANSFER_TO_PAYROLL"]; }
				catch{ return false; }
			}
			set
			{
				currentRow["TRANSFER_TO_PAYROLL"] = value;
				param[GetParamSyntax() + ColumnNames.TRANSFER_TO_PAYROLL] = value;
			}
		}
	
		public virtual string PERIOD_TO_TRANSFER
		{
			get
			{
				try{ return (string)currentRow["PERIOD_TO_TRANSFER"]; }
				catch{ return ""; }
			}
			set
			{
				currentRow["PERIOD_TO_TRANSFER"] = value;
				param[GetParamSyntax() + ColumnNames.PERIOD_TO_TRANSFER] = value;
			}
		}
	
		public virtual string CYCLE
		{
			get
			{
				try{ return (string)currentRow["CYCLE"]; }
				catch{ return ""; }
			}
			set
			{
				currentRow["CYCLE"] = value;
				param[GetParamSyntax() + ColumnNames.CYCLE] = value;
			}
		}
	
		public virtual string ALLW_DED_CODE
		{
			get
			{
				try{ return (string)currentRow["ALLW_DED_CODE"]; }
				catch{ return ""; }
			}
			set
			{
				currentRow["ALLW_DED_CODE"] = value;
				param[GetParamSyntax() + ColumnNames.ALLW_DED_CODE] = value;
			}
		}
	
		public virtual string REMARK
		{
			get
			{
				try{ return (string)currentRow["REMARK"]; }
				catch{ return ""; }
			}
			set
			{
				currentRow["REMARK"] = value;
				param[GetParamSyntax() + ColumnNames.REMARK] = value;
			}
		}
	
		public virtual Boolean IS_ALLOWANCE
		{
			get
			{
				try{ return (Boolean)currentRow["IS_ALLOWANCE"]; }
				catch{ return false; }
			}
			set
			{
				currentRow["IS_ALLOWANCE"] = value;
				param[GetParamSyntax() + ColumnNames.IS_ALLOWANCE] = value;
			}
		}
	
		public virtual Boolean IS_DEDUCT
		{
			get
			{
				try{ return (Boolean)currentRow["IS_DEDUCT"]; }
				catch{ return false; }
			}
			set
			{
				currentRow["IS_DEDUCT"] = value;
				param[GetParamSyntax() + ColumnNames.IS_DEDUCT] = value;
			}
		}
	
		public virtual string SUBCODE
		{
			get
			{
				try{ return (string)currentRow["SUBCODE"]; }
				catch{ return ""; }
			}
			set
			{
				currentRow["SUBCODE"] = value;
				param[GetParamSyntax() + ColumnNames.SUBCODE] = value;
			}
		}
	
		public virtual string CYEAR
		{
			get
			{
				try{ return (string)currentRow["CYEAR"]; }
				catch{ return ""; }
			}
			set
			{
				currentRow["CYEAR"] = value;
				param[GetParamSyntax() + ColumnNames.CYEAR] = value;
			}
		}
	
		public virtual string STATUS
		{
			get
			{
				try{ return (string)currentRow["STATUS"]; }
				catch{ return ""; }
			}
			set
			{
				currentRow["STATUS"] = value;
				param[GetParamSyntax() + ColumnNames.STATUS] = value;
			}
		}
	
		public virtual string DEAL_CODE
		{
			get
			{
				try{ return (string)currentRow["DEAL_CODE"]; }
				catch{ return ""; }
			}
			set
			{
				currentRow["DEAL_CODE"] = value;
				param[GetParamSyntax() + ColumnNames.DEAL_CODE] = value;
			}
		}
	
		public virtual decimal DEAL_AMT
		{
			get
			{
				try{ return (decimal)currentRow["DEAL_AMT"]; }
				catch{ return decimal.Zero; }
			}
			set
			{
				currentRow["DEAL_AMT"] = value;
				param[GetParamSyntax() + ColumnNames.DEAL_AMT] = value;
			}
		}
	
		public virtual string COUNTRY_CODE
		{
			get
			{
				try{ return (string)currentRow["COUNTRY_CODE"]; }
				catch{ return ""; }
			}
			set
			{
				currentRow["COUNTRY_CODE"] = value;
				param[GetParamSyntax() + ColumnNames.COUNTRY_CODE] = value;
			}
		}
	
		public virtual string MEDICAL_NO
		{
			get
			{
				try{ return (string)currentRow["MEDICAL_NO"]; }
				catch{ return ""; }
			}
			set
			{
				currentRow["MEDICAL_NO"] = value;
				param[GetParamSyntax() + ColumnNames.MEDICAL_NO] = value;
			}
		}
	
		public virtual decimal EXG_RATE
		{
			get
			{
				try{ return (decimal)currentRow["EXG_RATE"]; }
				catch{ return decimal.Zero; }
			}
			set
			{
				currentRow["EXG_RATE"] = value;
				param[GetParamSyntax() + ColumnNames.EXG_RATE] = value;
			}
		}
	
		public virtual string REF_NO
		{
			get
			{
				try{ return (string)currentRow["REF_NO"]; }
				catch{ return ""; }
			}
			set
			{
				currentRow["REF_NO"] = value;
				param[GetParamSyntax() + ColumnNames.REF_NO] = value;
			}
		}
	
		public virtual string PATIENT_TYPE
		{
			get
			{
				try{ return (string)currentRow["PATIENT_TYPE"]; }
				catch{ return ""; }
			}
			set
			{
				currentRow["PATIENT_TYPE"] = value;
				param[GetParamSyntax() + ColumnNames.PATIENT_TYPE] = value;
			}
		}
	
		public virtual string PREILLNESS
		{
			get
			{
				try{ return (string)currentRow["PREILLNESS"]; }
				catch{ return ""; }
			}
			set
			{
				currentRow["PREILLNESS"] = value;
				param[GetParamSyntax() + ColumnNames.PREILLNESS] = value;
			}
		}
	
		public virtual string EE_DEP
		{
			get
			{
				try{ return (string)currentRow["EE_DEP"]; }
				catch{ return ""; }
			}
			set
			{
				currentRow["EE_DEP"] = value;
				param[GetParamSyntax() + ColumnNames.EE_DEP] = value;
			}
		}
	
		public virtual DateTime VISIT_DATE
		{
			get
			{
				try{ return (DateTime)currentRow["VISIT_DATE"]; }
				catch{ return DateTime.Parse( "01/01/1900" ); }
			}
			set
			{
				currentRow["VISIT_DATE"] = value;
				param[GetParamSyntax() + ColumnNames.VISIT_DATE] = value;
			}
		}
	
		public virtual DateTime FROM_DATE
		{
			get
			{
				try{ return (DateTime)currentRow["FROM_DATE"]; }
				catch{ return DateTime.Parse( "01/01/1900" ); }
			}
			set
			{
				currentRow["FROM_DATE"] = value;
				param[GetParamSyntax() + ColumnNames.FROM_DATE] = value;
			}
		}
	
		public virtual DateTime TO_DATE
		{
			get
			{
				try{ return (DateTime)currentRow["TO_DATE"]; }
				catch{ return DateTime.Parse( "01/01/1900" ); }
			}
			set
			{
				currentRow["TO_DATE"] = value;
				param[GetParamSyntax() + ColumnNames.TO_DATE] = value;
			}
		}
	
		public virtual string BILL_NO
		{
			get
			{
				try{ return (string)currentRow["BILL_NO"]; }
				catch{ return ""; }
			}
			set
			{
				currentRow["BILL_NO"] = value;
				param[GetParamSyntax() + ColumnNames.BILL_NO] = value;
			}
		}
	
		public virtual string REASON
		{
			get
			{
				try{ return (string)currentRow["REASON"]; }
				catch{ return ""; }
			}
			set
			{
				currentRow["REASON"] = value;
				param[GetParamSyntax() + ColumnNames.REASON] = value;
			}
		}
	
		public virtual string COST_CENTRE
		{
			get
			{
				try{ return (string)currentRow["COST_CENTRE"]; }
				catch{ return ""; }
			}
			set
			{
				currentRow["COST_CENTRE"] = value;
				param[GetParamSyntax() + ColumnNames.COST_CENTRE] = value;
			}
		}
	
		public virtual decimal GST_AMOUNT
		{
			get
			{
				try{ return (decimal)currentRow["GST_AMOUNT"]; }
				catch{ return decimal.Zero; }
			}
			set
			{
				currentRow["GST_AMOUNT"] = value;
				param[GetParamSyntax() + ColumnNames.GST_AMOUNT] = value;
			}
		}
	
		public virtual string NOTE
		{
			get
			{
				try{ return (string)currentRow["NOTE"]; }
				catch{ return ""; }
			}
			set
			{
				currentRow["NOTE"] = value;
				param[GetParamSyntax() + ColumnNames.NOTE] = value;
			}
		}
	
		public virtual DateTime APPROVED_DATE
		{
			get
			{
				try{ return (DateTime)currentRow["APPROVED_DATE"]; }
				catch{ return DateTime.Parse( "01/01/1900" ); }
			}
			set
			{
				currentRow["APPROVED_DATE"] = value;
				param[GetParamSyntax() + ColumnNames.APPROVED_DATE] = value;
			}
		}
	
		public virtual string APPROVED_PERSON
		{
			get
			{
				try{ return (string)currentRow["APPROVED_PERSON"]; }
				catch{ return ""; }
			}
			set
			{
				currentRow["APPROVED_PERSON"] = value;
				param[GetParamSyntax() + ColumnNames.APPROVED_PERSON] = value;
			}
		}
	
		public virtual DateTime APPLY_DATE
		{
			get
			{
				try{ return (DateTime)currentRow["APPLY_DATE"]; }
				catch{ return DateTime.Parse( "01/01/1900" ); }
			}
			set
			{
				currentRow["APPLY_DATE"] = value;
				param[GetParamSyntax() + ColumnNames.APPLY_DATE] = value;
			}
		}
	
		public virtual string APPLY_PERSON
		{
			get
			{
				try{ return (string)currentRow["APPLY_PERSON"]; }
				catch{ return ""; }
			}
			set
			{
				currentRow["APPLY_PERSON"] = value;
				param[GetParamSyntax() + ColumnNames.APPLY_PERSON] = value;
			}
		}
	
		public virtual decimal C1
		{
			get
			{
				try{ return (decimal)currentRow["C1"]; }
				catch{ return decimal.Zero; }
			}
			set
			{
				currentRow["C1"] = value;
				param[GetParamSyntax() + ColumnNames.C1] = value;
			}
		}
	
		public virtual decimal C2
		{
			get
			{
				try{ return (decimal)currentRow["C2"]; }
				catch{ return decimal.Zero; }
			}
			set
			{
				currentRow["C2"] = value;
				param[GetParamSyntax() + ColumnNames.C2] = value;
			}
		}
	
		public virtual decimal C3
		{
			get
			{
				try{ return (decimal)currentRow["C3"]; }
				catch{ return decimal.Zero; }
			}
			set
			{
				currentRow["C3"] = value;
				param[GetParamSyntax() + ColumnNames.C3] = value;
			}
		}
	
		public virtual decimal C4
		{
			get
			{
				try{ return (decimal)currentRow["C4"]; }
				catch{ return decimal.Zero; }
			}
			set
			{
				currentRow["C4"] = value;
				param[GetParamSyntax() + ColumnNames.C4] = value;
			}
		}
	
		public virtual string DAYALLOW
		{
			get
			{
				try{ return (string)currentRow["DAYALLOW"]; }
				catch{ return ""; }
			}
			set
			{
				currentRow["DAYALLOW"] = value;
				param[GetParamSyntax() + ColumnNames.DAYALLOW] = value;
			}
		}
	
		public virtual decimal DAYFREQ
		{
			get
			{
				// In rows from LoadByKeyNotEqualZeroApproveClaim2, this reads the summed DAYFREQ
				// for the group rather than a single claim's value.
				try{ return (decimal)currentRow["DAYFREQ"]; }
				catch{ return decimal.Zero; }
			}
			set
			{
				currentRow["DAYFREQ"] = value;
				param[GetParamSyntax() + ColumnNames.DAYFREQ] = value;
			}
		}
	
		public virtual decimal OTTYPE
		{
			get
			{
				// In rows from LoadByKeyNotEqualZeroApproveClaim1, the column named OTTYPE holds
				// OTTYPE1 values.
				try{ return (decimal)currentRow["OTTYPE"]; }
				catch{ return decimal.Zero; }
			}
			set
			{
				currentRow["OTTYPE"] = value;
				param[GetParamSyntax() + ColumnNames.OTTYPE] = value;
			}
		}
	
		public virtual decimal OTHOUR
		{
			get
			{
				// In rows from the two OT aggregate loads, this reads the SUM(HRFREQ) alias rather
				// than a stored OTHOUR value.
				try{ return (decimal)currentRow["OTHOUR"]; }
				catch{ return decimal.Zero; }
			}
			set
			{
				currentRow["OTHOUR"] = value;
				param[GetParamSyntax() + ColumnNames.OTHOUR] = value;
			}
		}
	
		public virtual decimal HRFREQ
		{
			get
			{
				try{ return (decimal)currentRow["HRFREQ"]; }
				catch{ return decimal.Zero; }
			}
			set
			{
				currentRow["HRFREQ"] = value;
				param[GetParamSyntax() + ColumnNames.HRFREQ] = value;
			}
		}
	
		public virtual int BNO
		{
			get
			{
				try{ return (int)currentRow["BNO"]; }
				catch{ return 0; }
			}
			set
			{
				currentRow["BNO"] = value;
				param[GetParamSyntax() + ColumnNames.BNO] = value;
			}
		}
	
		public virtual string BATCH
		{
			get
			{
				try{ return (string)currentRow["BATCH"]; }
				catch{ return ""; }
			}
			set
			{
				currentRow["BATCH"] = value;
				param[GetParamSyntax() + ColumnNames.BATCH] = value;
			}
		}
	
		public virtual decimal C5
		{
			get
			{
				try{ return (decimal)currentRow["C5"]; }
				catch{ return decimal.Zero; }
			}
			set
			{
				currentRow["C5"] = value;
				param[GetParamSyntax() + ColumnNames.C5] = value;
			}
		}
	
		public virtual decimal C6
		{
			get
			{
				try{ return (decimal)currentRow["C6"]; }
				catch{ return decimal.Zero; }
			}
			set
			{
				currentRow["C6"] = value;
				param[GetParamSyntax() + ColumnNames.C6] = value;
			}
		}
	
		public virtual string PRJ_CODE
		{
			get
			{
				try{ return (string)currentRow["PRJ_CODE"]; }
				catch{ return ""; }
			}
			set
			{
				currentRow["PRJ_CODE"] = value;
				param[GetParamSyntax() + ColumnNames.PRJ_CODE] = value;
			}
		}
	
		public virtual string JOB_CODE
		{
			get
			{
				try{ return (string)currentRow["JOB_CODE"]; }
				catch{ return ""; }
			}
			set
			{
				currentRow["JOB_CODE"] = value;
				param[GetParamSyntax() + ColumnNames.JOB_CODE] = value;
			}
		}
	
		public virtual string AC_CODE
		{
			get
			{
				try{ return (string)currentRow["AC_CODE"]; }
				catch{ return ""; }
			}
			set
			{
				currentRow["AC_CODE"] = value;
				param[GetParamSyntax() + ColumnNames.AC_CODE] = value;
			}
		}
	
		public virtual string GSTCODE
		{
			get
			{
				try{ return (string)currentRow["GSTCODE"]; }
				catch{ return ""; }
			}
			set
			{
				currentRow["GSTCODE"] = value;
				param[GetParamSyntax() + ColumnNames.GSTCODE] = value;
			}
		}
	
		public virtual string GSTRATE
		{
			get
			{
				try{ return (string)currentRow["GSTRATE"]; }
				catch{ return ""; }
			}
			set
			{
				currentRow["GSTRATE"] = value;
				param[GetParamSyntax() + ColumnNames.GSTRATE] = value;
			}
		}
	
		public virtual int OTTYPE1
		{
			get
			{
				// Read as int, unlike OTTYPE, which is read as decimal, so each property unboxes
				// only the type its own column stores.
				try{ return (int)currentRow["OTTYPE1"]; }
				catch{ return 0; }
			}
			set
			{
				currentRow["OTTYPE1"] = value;
				param[GetParamSyntax() + ColumnNames.OTTYPE1] = value;
			}
		}
	
		public virtual decimal HRFREQ1
		{
			get
			{
				try{ return (decimal)currentRow["HRFREQ1"]; }
				catch{ return decimal.Zero; }
			}
			set
			{
				currentRow["HRFREQ1"] = value;
				param[GetParamSyntax() + ColumnNames.HRFREQ1] = value;
			}
		}
	
		/// <summary>
		/// The getter reads the row's ID, but the setter only updates param, because ID is what
		/// Save's UPDATE and DELETE match on.
		/// </summary>
		public virtual int ID
		{
			get
			{
				try{ return (int)currentRow["ID"]; }
				catch{ return 0; }
			}
			set
			{
				// Writing here does not touch the DataRow, so setting ID alone does not change its
				// state or cause Save to run anything.
				param[GetParamSyntax() + ColumnNames.ID] = value;
			}
		}
	
		/// <summary>
		/// The setter updates row and param, but CURRENCY_CODE is not among the columns the INSERT
		/// and UPDATE commands write.
		/// </summary>
		public virtual string CURRENCY_CODE
		{
			get
			{
				try{ return (string)currentRow["CURRENCY_CODE"]; }
				catch{ return ""; }
			}
			set
			{
				currentRow["CURRENCY_CODE"] = value;
				param[GetParamSyntax() + ColumnNames.CURRENCY_CODE] = value;
			}
		}
	
		#region Column Names

		// name the indexers to access each Column in a Data Row
		public class ColumnNames
		{
			/// <summary>
			/// Each constant equals the name of its database column; the constructor and setters
			/// prefix it with GetParamSyntax() to form the param keys that match the placeholders
			/// in the SQL text.
			/// </summary>
			public const string EMPCODE = "EMPCODE";
			public const string MEDICAL_CODE = "MEDICAL_CODE";
			public const string MEDICAL_DATE = "MEDICAL_DATE";
			public const string DATE_SERIALNUM = "DATE_SERIALNUM";
			public const string CLAIM_AMOUNT = "CLAIM_AMOUNT";
			public const string CLAIM_APPROVED = "CLAIM_APPROVED";
			public const string HOSP_CLINIC = "HOSP_CLINIC";
			public const string DOCTOR_NAME = "DOCTOR_NAME";
			public const string DIAGNOSIS = "DIAGNOSIS";
			public const string SECTOR_CODE = "SECTOR_CODE";
			public const string INSURANCE_NO = "INSURANCE_NO";
			public const string CO_PAYMENT = "CO_PAYMENT";
			public const string EMPLOYER_PERCENT = "EMPLOYER_PERCENT";
			public const string EMPLOYER_AMOUNT = "EMPLOYER_AMOUNT";
			public const string EMPLOYEE_PERCENT = "EMPLOYEE_PERCENT";
			public const string EMPLOYEE_AMOUNT = "EMPLOYEE_AMOUNT";
			public const string TRANSFER_TO_PAYROLL = "TRANSFER_TO_PAYROLL";
			public const string PERIOD_TO_TRANSFER = "PERIOD_TO_TRANSFER";
			public const string CYCLE = "CYCLE";
			public const string ALLW_DED_CODE = "ALLW_DED_CODE";
			public const string REMARK = "REMARK";
			public const string IS_ALLOWANCE = "IS_ALLOWANCE";
			public const string IS_DEDUCT = "IS_DEDUCT";
			public const string SUBCODE = "SUBCODE";
			public const string CYEAR = "CYEAR";
			public const string STATUS = "STATUS";
			public const string DEAL_CODE = "DEAL_CODE";
			public const string DEAL_AMT = "DEAL_AMT";
			public const string COUNTRY_CODE = "COUNTRY_CODE";
			public const string MEDICAL_NO = "MEDICAL_NO";
			public const string EXG_RATE = "EXG_RATE";
			public const string REF_NO = "REF_NO";
			public const string PATIENT_TYPE = "PATIENT_TYPE";
			public const string PREILLNESS = "PREILLNESS";
			public const string EE_DEP = "EE_DEP";
			public const string VISIT_DATE = "VISIT_DATE";
			public const string FROM_DATE = "FROM_DATE";
			public const string TO_DATE = "TO_DATE";
			public const string BILL_NO = "BILL_NO";
			public const string REASON = "REASON";
			public const string COST_CENTRE = "COST_CENTRE";
			public const string GST_AMOUNT = "GST_AMOUNT";
			public const string NOTE = "NOTE";
			public const string APPROVED_DATE = "APPROVED_DATE";
			public const string APPROVED_PERSON = "APPROVED_PERSON";
			public const string APPLY_DATE = "APPLY_DATE";
			public const string APPLY_PERSON = "APPLY_PERSON";
			public const string C1 = "C1";
			public const string C2 = "C2";
			public const string C3 = "C3";
			public const string C4 = "C4";
			public const string DAYALLOW = "DAYALLOW";
			public const string DAYFREQ = "DAYFREQ";
			public const string OTTYPE = "OTTYPE";
			public const string OTHOUR = "OTHOUR";
			public const string HRFREQ = "HRFREQ";
			public const string BNO = "BNO";
			public const string BATCH = "BATCH";
			public const string C5 = "C5";
			public const string C6 = "C6";
			public const string PRJ_CODE = "PRJ_CODE";
			public const string JOB_CODE = "JOB_CODE";
			public const string AC_CODE = "AC_CODE";
			public const string GSTCODE = "GSTCODE";
			public const string GSTRATE = "GSTRATE";
			public const string OTTYPE1 = "OTTYPE1";
			public const string HRFREQ1 = "HRFREQ1";
			/// <summary>
			/// ID is registered in param like the others but only appears in the WHERE clauses of
			/// the UPDATE and DELETE commands.
			/// </summary>
			public const string ID = "ID";
			public const string CURRENCY_CODE = "CURRENCY_CODE";
		}
		#endregion

	} // End of class
} // End of Namespace
