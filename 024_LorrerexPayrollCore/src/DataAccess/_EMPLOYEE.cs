/*
 * Wraps the EMPLOYEE table as a record object with a single cursor. Each load method runs a SELECT
 * through an adapter, fills one shared DataSet and points currentRow at the first row of that
 * DataSet's first table. Typed properties read and write columns of currentRow, and every setter
 * also copies the value into the param dictionary, keyed by the GetParamSyntax() prefix plus the
 * column name. Save checks the row states, builds INSERT or UPDATE commands whose parameters come
 * from param, pushes the DataSet through an adapter and then resets param to defaults. Rewind and
 * MoveNext walk the first table's DefaultView, and every command takes GetConnection() and
 * GetTransaction(), so one connection and transaction supplied by the caller can span several
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
	/// <summary>
	/// Derives from myDBConnect, whose GetParamSyntax, GetCommand, GetAdapter, CreateParameters,
	/// GetConnectString and ActiveConnection supply every command, adapter and parameter prefix
	/// used here. The class keeps one mutable cursor over one accumulated result set, with no
	/// locking, so each load or save changes state that the next call sees.
	/// </summary>
	public class _EMPLOYEE : myDBConnect
	{
		/// <summary>
		/// Replaced by every load method and by Save, so it refers only to the adapter of the most
		/// recent operation.
		/// </summary>
		protected IDbDataAdapter dataAdapter;
		/// <summary>
		/// Passed to each command's Transaction through GetTransaction(). The parameterless
		/// constructor leaves it null, and commands then get a null transaction. It is public, so a
		/// caller can also swap it between calls.
		/// </summary>
		public IDbTransaction transaction;
		/// <summary>
		/// GetConnection() prefers this over the inherited ActiveConnection whenever it is not
		/// null. The overloads that take both a transaction and a connection set it.
		/// </summary>
		public IDbConnection connection;
		
		
		
        /// <summary>
        /// Exposes _COUNTRY, which starts as SINGAPORE. It is a plain get and set with no
        /// validation.
        /// </summary>
        public string COUNTRY
        {
        	get { return _COUNTRY; }
        	set { _COUNTRY = value; }
        }

        private string _COUNTRY = "SINGAPORE";

		/// <summary>
		/// Returns the EMPLOYEE column layout with no rows, because 1=0 is false for every row.
		/// AddNew uses it to create the first table's schema before it adds a blank row.
		/// </summary>
		private string SelectSQL = "SELECT * FROM EMPLOYEE WHERE 1=0";
		
		/// <summary>
		/// The row that every property reads and writes. It is null until a load finds a row or
		/// AddNew runs. While it is null, getters fall into their catch and return defaults, but
		/// setters have no try and throw a NullReferenceException.
		/// </summary>
		private DataRow currentRow = null;

		/// <summary>
		/// Enumerator over the first table's DefaultView. Only Rewind creates it and MoveNext
		/// advances it. Loads that skip Rewind leave it as it was, so MoveNext then carries on
		/// whatever walk an earlier Rewind started, or returns false if none was started.
		/// </summary>
		private System.Collections.IEnumerator enumerator = null;

		/// <summary>
		/// One DataSet for the object's whole lifetime. Each Fill adds rows to the table already at
		/// index 0 rather than replacing them, so the results of successive loads pile up until
		/// ClearDataSet is called.
		/// </summary>
		protected DataSet dataSet = new DataSet();
		
		/// <summary>
		/// Parameter values for Save and LoadCustomScript, keyed by GetParamSyntax() plus a column
		/// name. Setters keep it in step with currentRow, but it holds only one set of values, so
		/// it reflects the last value assigned to each property, whichever row that value went to.
		/// </summary>
		public Dictionary<string, object> param = new Dictionary<string, object>();

		/// <summary>
		/// Registers each known key with a null value. A value stays null until InitializeParam or
		/// the matching setter replaces it.
		/// </summary>
		public _EMPLOYEE()
		{
			
			// Dictionary.Add throws ArgumentException on a repeated key, so listing a name twice
			// here makes construction fail. A new column needs one Add here and, if it should have
			// a default, one line in InitializeParam.
			param.Add(GetParamSyntax()+"EMP_NO", null);
			param.Add(GetParamSyntax()+"EMP_NAME", null);
			param.Add(GetParamSyntax()+"FIRSTNAME", null);
			param.Add(GetParamSyntax()+"MIDDLENAME", null);
			param.Add(GetParamSyntax()+"SURNAME", null);
			param.Add(GetParamSyntax()+"EMP_ALIAS", null);
			param.Add(GetParamSyntax()+"BLOOD_TYPE", null);
			param.Add(GetParamSyntax()+"FWL_TO_PR_DATE", null);
			param.Add(GetParamSyntax()+"DOB", null);
			param.Add(GetParamSyntax()+"SEX", null);
			param.Add(GetParamSyntax()+"MARITAL_STATUS", null);
			param.Add(GetParamSyntax()+"SEX_TITLE", null);
			param.Add(GetParamSyntax()+"DEPENDENT_CHILD", null);
			param.Add(GetParamSyntax()+"RACE_CODE", null);
			param.Add(GetParamSyntax()+"NATIONAL_CODE", null);
			param.Add(GetParamSyntax()+"RELIGION_CODE", null);
			param.Add(GetParamSyntax()+"OLD_IC", null);
			param.Add(GetParamSyntax()+"NEW_IC", null);
			param.Add(GetParamSyntax()+"PASSPORT_NO", null);
			param.Add(GetParamSyntax()+"PASSPORT_ISSUE_DATE", null);
			param.Add(GetParamSyntax()+"PASSPORT_EXPIRE_DATE", null);
			param.Add(GetParamSyntax()+"PASSPORT_VALIDITY", null);
			param.Add(GetParamSyntax()+"IC_COLOR", null);
			param.Add(GetParamSyntax()+"IC_CHECK_NO", null);
			param.Add(GetParamSyntax()+"PR_APPROVE_DATE", null);
			param.Add(GetParamSyntax()+"PAY_GROUP", null);
			param.Add(GetParamSyntax()+"MESSAGE1", null);
			param.Add(GetParamSyntax()+"MESSAGE2", null);
			param.Add(GetParamSyntax()+"IC_EXPIRED_DATE", null);
			param.Add(GetParamSyntax()+"SPOUSE_MARRIED_DATE", null);
			param.Add(GetParamSyntax()+"E_PASS", null);
			param.Add(GetParamSyntax()+"DOBCTRY", null);
			param.Add(GetParamSyntax()+"HIRED_DATE", null);
			param.Add(GetParamSyntax()+"ORI_HIRED_DATE", null);
			param.Add(GetParamSyntax()+"SUPERVISORCODE", null);
			param.Add(GetParamSyntax()+"SUPERVISORCODE2", null);
			param.Add(GetParamSyntax()+"SUPERVISORNAME2", null);
			param.Add(GetParamSyntax()+"SUPERVISORCODE3", null);
			param.Add(GetParamSyntax()+"SUPERVISORNAME3", null);
			param.Add(GetParamSyntax()+"CITIZEN_CODE", null);
			param.Add(GetParamSyntax()+"EDUCATION_CODE", null);
			param.Add(GetParamSyntax()+"PHOTOGRAPH", null);
			param.Add(GetParamSyntax()+"HIDE_WAGE", null);
			param.Add(GetParamSyntax()+"PAY_TYPE", null);
			param.Add(GetParamSyntax()+"MID_MTH_AMT", null);
			param.Add(GetParamSyntax()+"MID_MTH_PERCENT", null);
			param.Add(GetParamSyntax()+"BASE_WAGE", null);
			param.Add(GetParamSyntax()+"INCREMENT", null);
			param.Add(GetParamSyntax()+"FUND_AC_NO", null);
			param.Add(GetParamSyntax()+"FUND_LEVY", null);
			param.Add(GetParamSyntax()+"BATCH_NO", null);
			param.Add(GetParamSyntax()+"INCOME_TAX_AC_NO", null);
			param.Add(GetParamSyntax()+"IS_CHG_FUND", null);
			param.Add(GetParamSyntax()+"WP_TYPE", null);
			param.Add(GetParamSyntax()+"EMP_PASS_ISSUE_DATE", null);
			param.Add(GetParamSyntax()+"EMP_PASS_EFFECTIVE", null);
			param.Add(GetParamSyntax()+"WORKPERMIT_DURATION", null);
			param.Add(GetParamSyntax()+"EMP_PASS_EXPIRY", null);
			param.Add(GetParamSyntax()+"EMP_PASS_CANCEL", null);
			param.Add(GetParamSyntax()+"RENEWAL", null);
			param.Add(GetParamSyntax()+"TERMINATION_STATUS", null);
			param.Add(GetParamSyntax()+"TERMINATION_DATE", null);
			param.Add(GetParamSyntax()+"IS_SEMI_MTH", null);
			param.Add(GetParamSyntax()+"LAST_PAYMENT_DATE", null);
			param.Add(GetParamSyntax()+"BRANCH_CODE", null);
			param.Add(GetParamSyntax()+"LOCATION_CODE", null);
			param.Add(GetParamSyntax()+"EMP_PASS_AC_NO", null);
			param.Add(GetParamSyntax()+"BENEFIT_SCHEME", null);
			param.Add(GetParamSyntax()+"LOCAL_CURR_CODE", null);
			param.Add(GetParamSyntax()+"FCURR_CODE", null);
			param.Add(GetParamSyntax()+"STOP_STDATE", null);
			param.Add(GetParamSyntax()+"STOP_ENDDATE", null);
			param.Add(GetParamSyntax()+"NK_NO", null);
			param.Add(GetParamSyntax()+"RFUND_CODE1", null);
			param.Add(GetParamSyntax()+"RFUND_CODE2", null);
			param.Add(GetParamSyntax()+"HRS_WORK_PERYEAR", null);
			param.Add(GetParamSyntax()+"DAY_WORK_PERWEEK", null);
			param.Add(GetParamSyntax()+"NPLRATE_FMLR_CODE", null);
			param.Add(GetParamSyntax()+"IS_CP22A_OLD", null);
			param.Add(GetParamSyntax()+"FUND_INITIAL", null);
			param.Add(GetParamSyntax()+"DAYRATE_FMLR_CODE", null);
			param.Add(GetParamSyntax()+"SERVICE_CODE", null);
			param.Add(GetParamSyntax()+"SVS_PERIOD", null);
			param.Add(GetParamSyntax()+"SERVICE_POINT", null);
			param.Add(GetParamSyntax()+"POINT_AMT", null);
			param.Add(GetParamSyntax()+"SVS_PERCENT", null);
			param.Add(GetParamSyntax()+"LEAVE_SCHEME", null);
			param.Add(GetParamSyntax()+"QUALIFICATION_CODE", null);			
			param.Add(GetParamSyntax()+"VOLNTRY_DESC", null);
			param.Add(GetParamSyntax()+"EE_VOLNTRY_FUND", null);
			param.Add(GetParamSyntax()+"ER_VOLNTRY_FUND", null);
			param.Add(GetParamSyntax()+"FUND_CLASS", null);
			param.Add(GetParamSyntax()+"STOP_IND", null);
			param.Add(GetParamSyntax()+"TOTAL_SERVAMT", null);
			param.Add(GetParamSyntax()+"BONUS_FACTOR", null);			
			param.Add(GetParamSyntax()+"JOB_GRADE_CODE", null);
			param.Add(GetParamSyntax()+"CATEGORY", null);
			param.Add(GetParamSyntax()+"CLASSIFICATION_CODE", null);
			param.Add(GetParamSyntax()+"CONFIRM_ON_DATE", null);
			param.Add(GetParamSyntax()+"CONFIRM_DUE_DATE", null);
			param.Add(GetParamSyntax()+"SECTION_CODE", null);
			
			param.Add(GetParamSyntax()+"COMPANYCODE", null);
			param.Add(GetParamSyntax()+"COST_CENTRE_CODE", null);			
			param.Add(GetParamSyntax()+"CATEGORY_CODE", null);
			param.Add(GetParamSyntax()+"DEPARTMENT_CODE", null);
			param.Add(GetParamSyntax()+"BATCH_GROUP", null);
			param.Add(GetParamSyntax()+"EMPLOYER_CPF_REF", null);
			
			param.Add(GetParamSyntax()+"JAMSOS_EE", null);
			param.Add(GetParamSyntax()+"JAMSOS_ER", null);
			param.Add(GetParamSyntax()+"JAMSOS_IT", null);
			param.Add(GetParamSyntax()+"TAX_STATUS", null);
			param.Add(GetParamSyntax()+"JOB_TITLE_TAX", null);
			param.Add(GetParamSyntax()+"EXPATRIATE", null);
			param.Add(GetParamSyntax()+"JKN_EE", null);
			param.Add(GetParamSyntax()+"JKN_ER", null);
			param.Add(GetParamSyntax()+"JKK_ER", null);
			param.Add(GetParamSyntax()+"JKM_ER", null);
			param.Add(GetParamSyntax()+"RETIRE_AGE_DATE", null);
			
		}

		/// <summary>
		/// Joins an existing transaction but leaves connection null, so GetConnection() falls back
		/// to ActiveConnection. The chained this() call builds param before the field is set.
		/// </summary>
		public _EMPLOYEE(IDbTransaction transaction) : this() {
			this.transaction = transaction;
		}

		/// <summary>
		/// Sets both the transaction and the connection used by every command. The overload below
		/// takes the same two arguments in the opposite order and does the same thing, so either
		/// order works.
		/// </summary>
		public _EMPLOYEE(IDbTransaction transaction, IDbConnection connection) : this() {
			this.transaction = transaction;
			this.connection = connection;
		}

		public _EMPLOYEE(IDbConnection connection, IDbTransaction transaction) : this() {
			this.transaction = transaction;
			this.connection = connection;
		}
		
		/// <summary>
		/// Replaces the null placeholders with typed defaults: empty strings for text, a boxed
		/// integer 0 for numeric fields and 1 January 1900 for dates. Save calls it after a
		/// successful Update, so values set before one Save are not carried into the parameters of
		/// the next. PHOTOGRAPH gets no default here, so its entry keeps whatever the constructor
		/// or its setter last stored. The method is virtual, so a subclass can change the defaults.
		/// </summary>
		public virtual void InitializeParam() {
			param[GetParamSyntax()+"EMP_NO"] = "";
			param[GetParamSyntax()+"EMP_NAME"] = "";
			param[GetParamSyntax()+"FIRSTNAME"] = "";
			param[GetParamSyntax()+"MIDDLENAME"] = "";
			param[GetParamSyntax()+"SURNAME"] = "";
			param[GetParamSyntax()+"QUALIFICATION_CODE"] = "";
			param[GetParamSyntax()+"EMP_ALIAS"] = "";
			param[GetParamSyntax()+"BLOOD_TYPE"] = "";
			// The day and the month are both 01, so the parse gives 1 January 1900 whether the
			// current culture reads the day or the month first. The date getters fall back to the
			// same value, so a NULL date and an unset one read the same.
			param[GetParamSyntax()+"FWL_TO_PR_DATE"] = DateTime.Parse("01/01/1900");
			param[GetParamSyntax()+"DOB"] = DateTime.Parse("01/01/1900");
			param[GetParamSyntax()+"SEX"] = "";
			param[GetParamSyntax()+"MARITAL_STATUS"] = "";
			param[GetParamSyntax()+"SEX_TITLE"] = "";
			// An int 0 is boxed here even for fields whose properties are double, such as
			// MID_MTH_AMT. The parameter's value type therefore depends on whether a setter ran
			// after this reset.
			param[GetParamSyntax()+"DEPENDENT_CHILD"] = 0;
			param[GetParamSyntax()+"RACE_CODE"] = "";
			param[GetParamSyntax()+"NATIONAL_CODE"] = "";
			param[GetParamSyntax()+"RELIGION_CODE"] = "";
			param[GetParamSyntax()+"OLD_IC"] = "";
			param[GetParamSyntax()+"NEW_IC"] = "";
			param[GetParamSyntax()+"PASSPORT_NO"] = "";
			param[GetParamSyntax()+"PASSPORT_ISSUE_DATE"] = DateTime.Parse("01/01/1900");
			param[GetParamSyntax()+"PASSPORT_EXPIRE_DATE"] = DateTime.Parse("01/01/1900");
			param[GetParamSyntax()+"PASSPORT_VALIDITY"] = DateTime.Parse("01/01/1900");
			param[GetParamSyntax()+"IC_COLOR"] = "";
			param[GetParamSyntax()+"IC_CHECK_NO"] = "";
			param[GetParamSyntax()+"PR_APPROVE_DATE"] = DateTime.Parse("01/01/1900");
			param[GetParamSyntax()+"PAY_GROUP"] = "";
			param[GetParamSyntax()+"MESSAGE1"] = "";
			param[GetParamSyntax()+"MESSAGE2"] = "";
			param[GetParamSyntax()+"IC_EXPIRED_DATE"] = DateTime.Parse("01/01/1900");
			param[GetParamSyntax()+"SPOUSE_MARRIED_DATE"] = DateTime.Parse("01/01/1900");
			param[GetParamSyntax()+"E_PASS"] = "";
			param[GetParamSyntax()+"DOBCTRY"] = "";
			param[GetParamSyntax()+"HIRED_DATE"] = DateTime.Parse("01/01/1900");
			param[GetParamSyntax()+"ORI_HIRED_DATE"] = DateTime.Parse("01/01/1900");
			param[GetParamSyntax()+"SUPERVISORCODE"] = "";
			param[GetParamSyntax()+"SUPERVISORCODE2"] = "";
			param[GetParamSyntax()+"SUPERVISORNAME2"] = "";
			param[GetParamSyntax()+"SUPERVISORCODE3"] = "";
			param[GetParamSyntax()+"SUPERVISORNAME3"] = "";
			param[GetParamSyntax()+"CITIZEN_CODE"] = "";
			param[GetParamSyntax()+"EDUCATION_CODE"] = "";
			param[GetParamSyntax()+"HIDE_WAGE"] = "";
			param[GetParamSyntax()+"PAY_TYPE"] = "";
			param[GetParamSyntax()+"MID_MTH_AMT"] = 0;
			param[GetParamSyntax()+"MID_MTH_PERCENT"] = 0;
			param[GetParamSyntax()+"BASE_WAGE"] =0 ;
			param[GetParamSyntax()+"INCREMENT"] =0;
			param[GetParamSyntax()+"FUND_AC_NO"] = "";
			param[GetParamSyntax()+"FUND_LEVY"] = "";
			param[GetParamSyntax()+"BATCH_NO"] = "";
			param[GetParamSyntax()+"INCOME_TAX_AC_NO"] = "";
			param[GetParamSyntax()+"IS_CHG_FUND"] = "";
			param[GetParamSyntax()+"WP_TYPE"] = "";
			param[GetParamSyntax()+"EMP_PASS_ISSUE_DATE"] = DateTime.Parse("01/01/1900");
			param[GetParamSyntax()+"EMP_PASS_EFFECTIVE"] = DateTime.Parse("01/01/1900");
			param[GetParamSyntax()+"WORKPERMIT_DURATION"] =0;
			param[GetParamSyntax()+"EMP_PASS_EXPIRY"] = DateTime.Parse("01/01/1900");
			param[GetParamSyntax()+"EMP_PASS_CANCEL"] = DateTime.Parse("01/01/1900");
			param[GetParamSyntax()+"RENEWAL"] = "";
			param[GetParamSyntax()+"TERMINATION_STATUS"] = "";
			param[GetParamSyntax()+"TERMINATION_DATE"] = DateTime.Parse("01/01/1900");
			param[GetParamSyntax()+"IS_SEMI_MTH"] = "";
			param[GetParamSyntax()+"LAST_PAYMENT_DATE"] = DateTime.Parse("01/01/1900");
			param[GetParamSyntax()+"BRANCH_CODE"] = "";
			param[GetParamSyntax()+"LOCATION_CODE"] = "";
			param[GetParamSyntax()+"EMP_PASS_AC_NO"] = "";
			param[GetParamSyntax()+"BENEFIT_SCHEME"] = "";
			param[GetParamSyntax()+"LOCAL_CURR_CODE"] = "";
			param[GetParamSyntax()+"FCURR_CODE"] = "";
			param[GetParamSyntax()+"STOP_STDATE"] = DateTime.Parse("01/01/1900");
			param[GetParamSyntax()+"STOP_ENDDATE"] = DateTime.Parse("01/01/1900");
			param[GetParamSyntax()+"NK_NO"] = "";
			param[GetParamSyntax()+"RFUND_CODE1"] = "";
			param[GetParamSyntax()+"RFUND_CODE2"] = "";
			param[GetParamSyntax()+"HRS_WORK_PERYEAR"] = 0;
			param[GetParamSyntax()+"DAY_WORK_PERWEEK"] = 0;
			param[GetParamSyntax()+"NPLRATE_FMLR_CODE"] = "";
			param[GetParamSyntax()+"IS_CP22A_OLD"] = "";
			param[GetParamSyntax()+"FUND_INITIAL"] = "";
			param[GetParamSyntax()+"DAYRATE_FMLR_CODE"] = "";
			param[GetParamSyntax()+"SERVICE_CODE"] = "";
			param[GetParamSyntax()+"SVS_PERIOD"] = "";
			param[GetParamSyntax()+"SERVICE_POINT"] = 0;
			param[GetParamSyntax()+"POINT_AMT"] =0;
			param[GetParamSyntax()+"SVS_PERCENT"] = 0;
			param[GetParamSyntax()+"LEAVE_SCHEME"] = "";
			param[GetParamSyntax()+"VOLNTRY_DESC"] = "";
			param[GetParamSyntax()+"EE_VOLNTRY_FUND"] = 0;
			param[GetParamSyntax()+"ER_VOLNTRY_FUND"] = 0;
			param[GetParamSyntax()+"FUND_CLASS"] = "";
			param[GetParamSyntax()+"STOP_IND"] = "";
			param[GetParamSyntax()+"TOTAL_SERVAMT"] = 0;
			param[GetParamSyntax()+"BONUS_FACTOR"] = 0;
			param[GetParamSyntax()+"JOB_GRADE_CODE"] = "";
			param[GetParamSyntax()+"CATEGORY"] = "";
			param[GetParamSyntax()+"CLASSIFICATION_CODE"] = "";
			param[GetParamSyntax()+"CONFIRM_ON_DATE"] = DateTime.Parse("01/01/1900");
			param[GetParamSyntax()+"CONFIRM_DUE_DATE"] = DateTime.Parse("01/01/1900");
			param[GetParamSyntax()+"SECTION_CODE"] = "";
			param[GetParamSyntax()+"COMPANYCODE"] = "";
			param[GetParamSyntax()+"COST_CENTRE_CODE"] = "";			
			param[GetParamSyntax()+"CATEGORY_CODE"] = "";
			param[GetParamSyntax()+"DEPARTMENT_CODE"] = "";
			// BATCH_GROUP is the one text field here whose default is a non-empty value, DEFAULT,
			// rather than an empty string. Its getter still returns an empty string when the read
			// fails.
			param[GetParamSyntax()+"BATCH_GROUP"] = "DEFAULT";
			param[GetParamSyntax()+"EMPLOYER_CPF_REF"] = "";
			param[GetParamSyntax()+"JAMSOS_EE"] = 0;
			param[GetParamSyntax()+"JAMSOS_ER"] = 0;
			param[GetParamSyntax()+"JAMSOS_IT"] = 0;
			param[GetParamSyntax()+"TAX_STATUS"] = "";
			// JOB_TITLE_TAX gets an integer 0 here although its property is a string, so the
			// parameter holds an int until the setter runs.
			param[GetParamSyntax()+"JOB_TITLE_TAX"] = 0;
			// EXPATRIATE defaults to F, and this key is what the EXPATRIATE setter later
			// overwrites.
			param[GetParamSyntax()+"EXPATRIATE"] = "F";
			param[GetParamSyntax()+"JKN_EE"] = 0;
			param[GetParamSyntax()+"JKN_ER"] = 0;
			param[GetParamSyntax()+"JKK_ER"] = 0;
			param[GetParamSyntax()+"JKM_ER"] = 0;
			param[GetParamSyntax()+"RETIRE_AGE_DATE"] = DateTime.Parse("01/01/1900");
			
		}

		/// <summary>
		/// Appends a blank row to the first table and makes it the current row. Setters called
		/// afterwards fill a row whose RowState is Added, which sends Save down the INSERT path.
		/// Calling it twice adds two Added rows.
		/// </summary>
		public virtual void AddNew() {
			// When no table has been loaded yet, the 1=0 query runs only to give the table its
			// columns. Without it Tables[0] would not exist and the NewRow call below would throw.
			if (dataSet.Tables.Count == 0 )
			{
				IDbCommand cmd = GetCommand();
					cmd.Connection = GetConnection();
					cmd.CommandType = CommandType.Text;
					cmd.CommandText = SelectSQL;
					cmd.Transaction = GetTransaction();
					dataAdapter = GetAdapter();
					dataAdapter.SelectCommand = cmd;
				dataAdapter.Fill(dataSet);
			}
			// NewRow builds a detached row with the table's columns, and Rows.Add attaches it and
			// marks it Added. currentRow moves to the new row but Rewind is not called, so the
			// enumerator stays where it was.
			currentRow = dataSet.Tables[0].NewRow();
			dataSet.Tables[0].Rows.Add(currentRow);


		}

		/// <summary>
		/// Reads every EMPLOYEE row into the shared table and returns true when that table holds at
		/// least one row. Because Fill adds to the rows already there, the check counts rows from
		/// earlier loads as well.
		/// </summary>
		public virtual bool LoadAll() {
		
			bool isFound = false;
			// GetAdapter gets the SQL and the connection string. The select command then gets the
			// shared transaction and GetConnection(), so the query runs on the same connection as
			// the other calls.
			dataAdapter = GetAdapter("SELECT * FROM EMPLOYEE;", GetConnectString);
			dataAdapter.SelectCommand.Transaction = GetTransaction();
			dataAdapter.SelectCommand.Connection = GetConnection();
			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0){
				currentRow = dataSet.Tables[0].Rows[0];
				isFound = true;
			}
			// Rewind replaces the currentRow set just above with the first DefaultView row and
			// starts the enumerator, so a caller can read the first row and then loop on MoveNext.
			this.Rewind();

			return isFound;

		}
		
		/// <summary>
		/// Loads every row plus a computed Emp1 column that joins EMP_NO and EMP_NAME with a spaced
		/// dash; for EMP_NO E01 and EMP_NAME ABC, Emp1 is E01 - ABC. The + operator joins text only
		/// in SQL dialects that treat it as concatenation. Emp1 has no property, so it is read from
		/// GetDataSet.
		/// </summary>
		public virtual bool LoadAll1() {
		
			bool isFound = false;
			dataAdapter = GetAdapter("SELECT *, (EMP_NO + ' - ' + EMP_NAME) AS Emp1 FROM EMPLOYEE;", GetConnectString);
			// Unlike LoadAll, only the transaction is assigned to the select command, so the
			// connection is whichever one GetAdapter attached.
			dataAdapter.SelectCommand.Transaction = GetTransaction();
			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0){
				currentRow = dataSet.Tables[0].Rows[0];
				isFound = true;
			}
			this.Rewind();

			return isFound;

		}
		/// <summary>
		/// Loads a fixed subset of columns for rows whose EMP_NO is not empty, then appends XQUERY
		/// and UQUERY verbatim after that condition. Each must therefore bring its own connective,
		/// e.g. XQUERY " AND PAY_GROUP='A'". Passing empty strings for both loads every row with a
		/// non-empty EMP_NO. Columns outside the list, such as FIRSTNAME, are absent or null in
		/// these rows, so their getters return defaults.
		/// </summary>
		public virtual bool LoadAll2(string XQUERY,string UQUERY) {
		
			bool isFound = false;
			
			// FWL1TOFWL2 and FWLCHGDATE are selected but have no property in this class, so they
			// are reachable only through GetDataSet.
			string strSelectSQL="SELECT EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, EMPLOYEE.DOB, EMPLOYEE.HIRED_DATE,EMPLOYEE.ORI_HIRED_DATE, EMPLOYEE.IS_SEMI_MTH, EMPLOYEE.PR_APPROVE_DATE, EMPLOYEE.FUND_LEVY, EMPLOYEE.FWL_TO_PR_DATE, EMPLOYEE.CLASSIFICATION_CODE, EMPLOYEE.DAY_WORK_PERWEEK, EMPLOYEE.DAYRATE_FMLR_CODE, EMPLOYEE.EE_VOLNTRY_FUND, EMPLOYEE.EMP_PASS_CANCEL, EMPLOYEE.EMP_PASS_EXPIRY, EMPLOYEE.EMP_PASS_ISSUE_DATE, EMPLOYEE.ER_VOLNTRY_FUND, EMPLOYEE.FUND_CLASS, EMPLOYEE.FCURR_CODE, EMPLOYEE.FUND_INITIAL, EMPLOYEE.HRS_WORK_PERYEAR, EMPLOYEE.IS_CP22A_OLD, EMPLOYEE.IS_SEMI_MTH, EMPLOYEE.MID_MTH_AMT, EMPLOYEE.MID_MTH_PERCENT, EMPLOYEE.NK_NO, EMPLOYEE.NPLRATE_FMLR_CODE, EMPLOYEE.PAY_GROUP, EMPLOYEE.PAY_TYPE, EMPLOYEE.POINT_AMT, EMPLOYEE.RFUND_CODE1, EMPLOYEE.RFUND_CODE2, EMPLOYEE.SERVICE_CODE, EMPLOYEE.SERVICE_POINT, EMPLOYEE.SVS_PERIOD, EMPLOYEE.SVS_PERCENT, EMPLOYEE.TERMINATION_DATE, EMPLOYEE.VOLNTRY_DESC, EMPLOYEE.TOTAL_SERVAMT, EMPLOYEE.BONUS_FACTOR, EMPLOYEE.JOB_GRADE_CODE, EMPLOYEE.CATEGORY, EMPLOYEE.CLASSIFICATION_CODE, EMPLOYEE.CONFIRM_ON_DATE, EMPLOYEE.CONFIRM_DUE_DATE, EMPLOYEE.RENEWAL, EMPLOYEE.SECTION_CODE, EMPLOYEE.BONUS_FACTOR, EMPLOYEE.LOCAL_CURR_CODE, EMPLOYEE.BATCH_GROUP, EMPLOYEE.FWL1TOFWL2, EMPLOYEE.FWLCHGDATE, EMPLOYEE.BENEFIT_SCHEME, EMPLOYEE.STOP_STDATE, EMPLOYEE.STOP_ENDDATE, EMPLOYEE.EMPLOYER_CPF_REF, EMPLOYEE.IS_CHG_FUND FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' "+XQUERY+UQUERY;
			dataAdapter = GetAdapter(strSelectSQL, GetConnectString);
			dataAdapter.SelectCommand.Transaction = GetTransaction();
			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0){
				currentRow = dataSet.Tables[0].Rows[0];
				isFound = true;
			}
			this.Rewind();

			return isFound;

		}

		/// <summary>
		/// Same columns and filters as the two-argument overload, followed by ORDER BY and the
		/// caller's ORDER text, e.g. EMP_NO. No space is inserted before ORDER BY. When both
		/// filters are empty, the trailing space of the base text separates it; otherwise the last
		/// non-empty filter must end with a space.
		/// </summary>
		public virtual bool LoadAll2(string XQUERY,string UQUERY, string ORDER) {
		
			bool isFound = false;
			
			string strSelectSQL="SELECT EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, EMPLOYEE.DOB, EMPLOYEE.HIRED_DATE,EMPLOYEE.ORI_HIRED_DATE, EMPLOYEE.IS_SEMI_MTH, EMPLOYEE.PR_APPROVE_DATE, EMPLOYEE.FUND_LEVY, EMPLOYEE.FWL_TO_PR_DATE, EMPLOYEE.CLASSIFICATION_CODE, EMPLOYEE.DAY_WORK_PERWEEK, EMPLOYEE.DAYRATE_FMLR_CODE, EMPLOYEE.STOP_ENDDATE, EMPLOYEE.EE_VOLNTRY_FUND, EMPLOYEE.EMP_PASS_CANCEL, EMPLOYEE.EMP_PASS_EXPIRY, EMPLOYEE.STOP_STDATE, EMPLOYEE.EMP_PASS_ISSUE_DATE, EMPLOYEE.ER_VOLNTRY_FUND, EMPLOYEE.FUND_CLASS, EMPLOYEE.FCURR_CODE, EMPLOYEE.FUND_INITIAL, EMPLOYEE.HRS_WORK_PERYEAR, EMPLOYEE.IS_CP22A_OLD, EMPLOYEE.BATCH_GROUP,  EMPLOYEE.IS_SEMI_MTH, EMPLOYEE.MID_MTH_AMT, EMPLOYEE.MID_MTH_PERCENT, EMPLOYEE.NK_NO, EMPLOYEE.NPLRATE_FMLR_CODE, EMPLOYEE.PAY_GROUP, EMPLOYEE.PAY_TYPE, EMPLOYEE.POINT_AMT, EMPLOYEE.RFUND_CODE1, EMPLOYEE.RFUND_CODE2, EMPLOYEE.SERVICE_CODE, EMPLOYEE.SERVICE_POINT, EMPLOYEE.SVS_PERIOD, EMPLOYEE.SVS_PERCENT, EMPLOYEE.TERMINATION_DATE, EMPLOYEE.VOLNTRY_DESC, EMPLOYEE.TOTAL_SERVAMT, EMPLOYEE.BONUS_FACTOR, EMPLOYEE.JOB_GRADE_CODE, EMPLOYEE.CATEGORY, EMPLOYEE.BENEFIT_SCHEME, EMPLOYEE.CLASSIFICATION_CODE, EMPLOYEE.CONFIRM_ON_DATE, EMPLOYEE.CONFIRM_DUE_DATE, EMPLOYEE.RENEWAL, EMPLOYEE.SECTION_CODE, EMPLOYEE.BONUS_FACTOR, EMPLOYEE.LOCAL_CURR_CODE, EMPLOYEE.FWL1TOFWL2, EMPLOYEE.FWLCHGDATE, EMPLOYEE.EMPLOYER_CPF_REF, EMPLOYEE.IS_CHG_FUND FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' "+XQUERY+UQUERY+"ORDER BY "+ORDER;
			dataAdapter = GetAdapter(strSelectSQL, GetConnectString);
			dataAdapter.SelectCommand.Transaction = GetTransaction();
			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0){
				currentRow = dataSet.Tables[0].Rows[0];
				isFound = true;
			}
			this.Rewind();

			return isFound;

		}

		/// <summary>
		/// Same filter scheme as LoadAll2 but selects every column, so all properties can return
		/// loaded values. As in LoadAll, the select command also gets GetConnection().
		/// </summary>
		public virtual bool LoadAll3(string XQUERY,string UQUERY) {
		
			bool isFound = false;
			dataAdapter = GetAdapter("SELECT * FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' "+XQUERY+UQUERY, GetConnectString);
			dataAdapter.SelectCommand.Transaction = GetTransaction();
			dataAdapter.SelectCommand.Connection = GetConnection();
			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0){
				currentRow = dataSet.Tables[0].Rows[0];
				isFound = true;
			}
			this.Rewind();

			return isFound;

		}

		/// <summary>
		/// Inserts a space before ORDER BY, so unlike the LoadAll2 overload the filters need no
		/// trailing space. For example, ORDER "EMP_NAME DESC" sorts the rows by name in descending
		/// order before Rewind picks the first one.
		/// </summary>
		public virtual bool LoadAll3(string XQUERY,string UQUERY, string ORDER) {
		
			bool isFound = false;
			dataAdapter = GetAdapter("SELECT * FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' "+XQUERY+UQUERY+" ORDER BY "+ORDER, GetConnectString);
			dataAdapter.SelectCommand.Transaction = GetTransaction();
			dataAdapter.SelectCommand.Connection = GetConnection();
			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0){
				currentRow = dataSet.Tables[0].Rows[0];
				isFound = true;
			}
			this.Rewind();

			return isFound;

		}

		/// <summary>
		/// Runs SQL supplied by the caller with XQUERY and UQUERY appended, binding the whole param
		/// dictionary so the text can refer to any prefixed column name, such as the prefixed
		/// EMP_NO in a WHERE clause. The bound values are whatever setters or InitializeParam last
		/// stored, or null straight after construction.
		/// </summary>
		public virtual bool LoadCustomScript(string SQL,string XQUERY,string UQUERY) {
		
			bool isFound = false;

			string strSelectSQL=SQL+XQUERY+UQUERY;

			// The parameters are built from param alone, before the SQL text is assigned.
			// Connection, command text and transaction are set on the returned command afterwards.
			IDbCommand cmd = CreateParameters(param);
			cmd.Connection = GetConnection();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = strSelectSQL;
			cmd.Transaction = GetTransaction();
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;
			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0)
			{
				currentRow = dataSet.Tables[0].Rows[0];
				isFound = true;
			}
			this.Rewind();

			return isFound;

		}


		/// <summary>
		/// Same as the overload above with ORDER BY and ORDER appended directly after UQUERY. The
		/// combined SQL, XQUERY and UQUERY text must therefore end with whitespace, e.g. an SQL
		/// string ending in "WHERE 1=1 ".
		/// </summary>
		public virtual bool LoadCustomScript(string SQL,string XQUERY,string UQUERY, string ORDER) {
		
			bool isFound = false;

			string strSelectSQL=SQL+XQUERY+UQUERY+"ORDER BY "+ORDER;

			IDbCommand cmd = CreateParameters(param);
			cmd.Connection = GetConnection();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = strSelectSQL;
			cmd.Transaction = GetTransaction();
			dataAdapter = GetAdapter();
			dataAdapter.SelectCommand = cmd;
			dataAdapter.Fill(dataSet);

			if (dataSet.Tables[0].Rows.Count > 0){
				currentRow = dataSet.Tables[0].Rows[0];
				isFound = true;
			}
			this.Rewind();

			return isFound;

		}

		/// <summary>
		/// Searches by EMP_NAME, with the match mode taken from sCriteria after trimming and
		/// upper-casing, so " begin with " counts as BEGIN WITH. For BEGIN WITH, the name AB
		/// becomes the LIKE pattern AB%, which matches names starting with AB; EQUAL TO compares
		/// exactly. Any other criteria string leaves the SQL text empty. A null sCriteria throws at
		/// the first Trim.
		/// </summary>
		public virtual bool LoadByKey(string EMP_NAME, string sCriteria)
		{
			bool isFound = false;
			string strSelectSQL="";
			string nameValue = EMP_NAME;
			// The pattern is chosen first and passed as the parameter value, so the % wildcards
			// travel in the bound value, not in the SQL text.
			if(sCriteria.Trim().ToUpper()=="END WITH")
				nameValue = "%"+EMP_NAME+"%";
			else if(sCriteria.Trim().ToUpper()=="BEGIN WITH")
				nameValue = EMP_NAME+"%";
			// A private dictionary binds only EMP_NAME and leaves the shared param untouched.
			Dictionary<string, object> param_ByKey = new Dictionary<string, object>();
			param_ByKey.Add(GetParamSyntax()+"EMP_NAME", nameValue);
			IDbCommand cmd = CreateParameters(param_ByKey);
			{
				cmd.Connection = GetConnection();
				cmd.CommandType = CommandType.Text;
				if(sCriteria.Trim().ToUpper()=="EQUAL TO")
				strSelectSQL="SELECT * FROM EMPLOYEE WHERE EMP_NAME = "+GetParamSyntax()+"EMP_NAME;";
				else if(sCriteria.Trim().ToUpper()=="END WITH")
				strSelectSQL="SELECT * FROM EMPLOYEE WHERE EMP_NAME LIKE "+GetParamSyntax()+"EMP_NAME;";
				else if(sCriteria.Trim().ToUpper()=="BEGIN WITH")
				strSelectSQL="SELECT * FROM EMPLOYEE WHERE EMP_NAME LIKE "+GetParamSyntax()+"EMP_NAME;";

				cmd.CommandText = strSelectSQL;
				cmd.Transaction = GetTransaction();
				dataAdapter = GetAdapter();
				dataAdapter.SelectCommand = cmd;
				// Rewind is not called. currentRow is set by the check below, but the enumerator
				// still reflects any earlier Rewind, so call Rewind before looping with MoveNext.
				dataAdapter.Fill(dataSet);

				// The count covers every row in the table, including rows left by earlier loads.
				// Calling ClearDataSet first makes true, and the chosen first row, reflect only
				// this query.
				if (dataSet.Tables[0].Rows.Count > 0)
				{
					currentRow = dataSet.Tables[0].Rows[0];
					isFound = true;
				}
				param_ByKey.Clear();
			}
			return isFound;
		}

		/// <summary>
		/// Loads the row with the given EMP_NO through a bound parameter and reports whether the
		/// table now holds any row. Like the name search, it does not call Rewind.
		/// </summary>
		public virtual bool LoadByKey( string EMP_NO )
		{
			bool isFound = false;
			
			Dictionary<string, object> param_ByKey = new Dictionary<string, object>();
			param_ByKey.Add(GetParamSyntax()+"EMP_NO", EMP_NO);
			IDbCommand cmd = CreateParameters(param_ByKey);
			{
				cmd.Connection = GetConnection();
				cmd.CommandType = CommandType.Text;
				// The parameter name in the text and the key in param_ByKey are built from the
				// same prefix, so they match whatever GetParamSyntax() returns.
				cmd.CommandText = "SELECT * FROM EMPLOYEE WHERE EMP_NO = "+GetParamSyntax()+"EMP_NO;";
				cmd.Transaction = GetTransaction();
				dataAdapter = GetAdapter();
				dataAdapter.SelectCommand = cmd;
				dataAdapter.Fill(dataSet);

				if (dataSet.Tables[0].Rows.Count > 0)
				{
					currentRow = dataSet.Tables[0].Rows[0];
					isFound = true;
				}
				param_ByKey.Clear();
			}
			return isFound;
		}
		
		/// <summary>
		/// Same lookup joined to EMP_PAYITEM_MY, adding its EPF_CLASS column. The inner join
		/// returns nothing for an employee without a matching EMP_PAYITEM_MY row, so false can mean
		/// that row is missing rather than the employee. Several matching pay-item rows give one
		/// result row each. EPF_CLASS has no property and is read from GetDataSet.
		/// </summary>
		public virtual bool LoadByKeyWithEPFClass( string EMP_NO )
		{
			bool isFound = false;
			
			Dictionary<string, object> param_ByKey = new Dictionary<string, object>();
			param_ByKey.Add(GetParamSyntax()+"EMP_NO", EMP_NO);
			IDbCommand cmd = CreateParameters(param_ByKey);
			{
				cmd.Connection = GetConnection();
				cmd.CommandType = CommandType.Text;
				cmd.CommandText = "SELECT EMPLOYEE.*, EMP_PAYITEM_MY.EPF_CLASS FROM EMPLOYEE INNER JOIN EMP_PAYITEM_MY ON EMP_PAYITEM_MY.EMP_NO = EMPLOYEE.EMP_NO WHERE EMPLOYEE.EMP_NO = "+GetParamSyntax()+"EMP_NO;";
				cmd.Transaction = GetTransaction();
				dataAdapter = GetAdapter();
				dataAdapter.SelectCommand = cmd;
				dataAdapter.Fill(dataSet);

				if (dataSet.Tables[0].Rows.Count > 0)
				{
					currentRow = dataSet.Tables[0].Rows[0];
					isFound = true;
				}
				param_ByKey.Clear();
			}
			return isFound;
		}

		/// <summary>
		/// Selects only EMP_NO, so it works as an existence check for one key. The row it adds
		/// carries no other values, so the other getters return their defaults for it.
		/// </summary>
		public virtual bool LoadOnlyOneEmpNo( string EMP_NO )
		{
			bool isFound = false;
			
			Dictionary<string, object> param_ByKey = new Dictionary<string, object>();
			param_ByKey.Add(GetParamSyntax()+"EMP_NO", EMP_NO);
			IDbCommand cmd = CreateParameters(param_ByKey);
			{				
				cmd.Connection = GetConnection();
				cmd.CommandType = CommandType.Text;
				cmd.CommandText = "SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO = "+GetParamSyntax()+"EMP_NO;";
				cmd.Transaction = GetTransaction();
				dataAdapter = GetAdapter();
				dataAdapter.SelectCommand = cmd;
				dataAdapter.Fill(dataSet);

				if (dataSet.Tables[0].Rows.Count > 0)
				{
					currentRow = dataSet.Tables[0].Rows[0];
					isFound = true;
				}
				param_ByKey.Clear();
			}
			return isFound;
		}

		/// <summary>
		/// Returns distinct pairs of pay group and employee for employees who have an EMPSERV row
		/// in PERIOD and whose EMPLOYMT.FESTIVAL_ADVANCE equals FESTI_CODE. The parameters are
		/// named FESTIVAL_ADVANCE and PERIOD, not after the method's arguments. Only PAY_GROUP and
		/// EMP_NO come back, and Rewind is not called, so walking the results needs a Rewind first.
		/// </summary>
		public virtual bool LoadPayGroupByFestivalCode(string FESTI_CODE,string PERIOD ) {
		
			bool isFound = false;

			Dictionary<string, object> param_ByKey = new Dictionary<string, object>();
				param_ByKey.Add(GetParamSyntax()+"FESTIVAL_ADVANCE", FESTI_CODE);
				param_ByKey.Add(GetParamSyntax()+"PERIOD", PERIOD);

			IDbCommand cmd = CreateParameters(param_ByKey);
			{		
				cmd.Connection = GetConnection();
				cmd.CommandType = CommandType.Text;
				// The three tables are joined through the comma list and the EMP_NO equalities in
				// WHERE. DISTINCT collapses the duplicates produced when an employee has several
				// EMPSERV or EMPLOYMT rows in the period. The embedded line breaks only lay out
				// the text.
				cmd.CommandText = "SELECT DISTINCT EMPLOYEE.PAY_GROUP,EMPLOYEE.EMP_NO "+
								"\r\n FROM EMPLOYMT, EMPLOYEE, EMPSERV "+ 
								"\r\n WHERE EMPLOYEE.EMP_NO = EMPSERV.EMP_NO  "+ 
								"\r\n AND EMPLOYMT.EMP_NO = EMPLOYEE.EMP_NO  "+ 
								"\r\n AND EMPSERV.PERIOD = " +GetParamSyntax()+"PERIOD " +
								"AND (EMPLOYMT.FESTIVAL_ADVANCE = "+GetParamSyntax()+"FESTIVAL_ADVANCE) ";

				cmd.Transaction = GetTransaction();
				dataAdapter = GetAdapter();
				dataAdapter.SelectCommand = cmd;
				dataAdapter.Fill(dataSet);

				if (dataSet.Tables[0].Rows.Count > 0){
					currentRow = dataSet.Tables[0].Rows[0];
					isFound = true;
				}
				param_ByKey.Clear();
			}
			return isFound;

		}

		/// <summary>
		/// Writes pending row changes back to EMPLOYEE. It first records which row states are
		/// present. It then gives the adapter an INSERT command if any row is Added and an UPDATE
		/// command if any row is Modified, both built from param and bound to GetConnection() and
		/// GetTransaction(). Any exception is rethrown as a new Exception whose message carries the
		/// EMPLOYEE tag and the original message.
		/// </summary>
		public virtual void Save() {
			try {
				Boolean Added = false;
				Boolean Modified = false;
				Boolean Deleted = false;
	
				// Reading Tables[0] expects an earlier load or AddNew to have created the table.
				// Unchanged and Detached rows set no flag.
				if(dataSet.Tables[0].Rows.Count > 0){
					foreach(DataRow row in dataSet.Tables[0].Rows){
						switch(row.RowState){
							case DataRowState.Added:
								Added = true;
								break;
							case DataRowState.Modified:
                                Modified = true;
								break;
							case DataRowState.Deleted:
                                Deleted = true;
								break;
						}
					}
				}

				 // The adapter returned by GetAdapter() replaces the one from the last load, so
				 // Update works only from the commands attached below.
				 dataAdapter = GetAdapter();
				if (Added) {
					// The insert parameters are built from param, which the setters fill in step
					// with the row. For example, after AddNew and setting EMP_NO to E05, the
					// INSERT binds E05, and fields never set keep what InitializeParam or the
					// constructor left in param.
					dataAdapter.InsertCommand = CreateInsertCommand(param );
					dataAdapter.InsertCommand.Connection = GetConnection();
					dataAdapter.InsertCommand.Transaction = GetTransaction();
				}
				if (Modified) {
					// The UPDATE binds the same param values; CreateUpdateCommand shows how its
					// WHERE key is matched.
					dataAdapter.UpdateCommand = CreateUpdateCommand(param);
					dataAdapter.UpdateCommand.Connection = GetConnection();
					dataAdapter.UpdateCommand.Transaction = GetTransaction();
				}
				if (Deleted) {
					return;
				}
				// Update runs the matching command for each Added or Modified row in the DataSet
				// and, by default, accepts each row's changes when its command succeeds, so those
				// rows become Unchanged.
				dataAdapter.Update(dataSet);

				// Resetting here clears the values that were set for this save. If Update throws,
				// control reaches the catch first and param keeps those values.
				InitializeParam();
	
			}
			catch (Exception ex) { throw new Exception("Error found with details: \n (EMPLOYEE) "+ex.Message); }
		}

		/// <summary>
		/// Reports the state of the current row, or Detached when there is none. Right after AddNew
		/// it returns Added; after a load it returns Unchanged; after a setter on a loaded row it
		/// returns Modified. The Tables[0] check expects a table to exist already.
		/// </summary>
		public DataRowState RowState(){
			DataRowState state = DataRowState.Detached;
			if (dataSet.Tables[0] != null && currentRow != null) {
				return currentRow.RowState;
			}
			return state;
		}

		/// <summary>
		/// Counts the rows visible in the first table's DefaultView, which by default leaves out
		/// rows marked Deleted, so it can be smaller than Rows.Count. It returns 0 instead of
		/// throwing when no table exists yet.
		/// </summary>
		public int RowCount {
			get {
				int count = 0;
				if (dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0] != null) {
					count = dataSet.Tables[0].DefaultView.Count;
				}
				return count;
			}
		}
		
		/// <summary>
		/// Restarts iteration at the first row of the first table's DefaultView and makes that row
		/// current. With an empty view, currentRow and the enumerator both end up null, so getters
		/// return defaults and MoveNext returns false.
		/// </summary>
		public void Rewind() {
			currentRow = null;
			enumerator = null;
			// Indexing Tables[0] assumes a Fill or AddNew has already created the table; each load
			// method that calls Rewind does so after its Fill.
			if (dataSet.Tables[0] != null) {
				if (dataSet.Tables[0].DefaultView.Count > 0) {
					enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
					// This first MoveNext positions the enumerator on row one, so the next outside
					// MoveNext call yields row two. With three rows, Rewind shows row 1, two
					// MoveNext calls return true, and the third returns false.
					enumerator.MoveNext();
					DataRowView drview = enumerator.Current as DataRowView;
					currentRow = drview.Row;
				}
			}
		}

		/// <summary>
		/// Advances to the next DefaultView row, makes it current and returns true. At the end, or
		/// when Rewind never ran, it returns false and leaves currentRow unchanged. The usual
		/// pattern reads the first row after a load, then repeats while MoveNext returns true.
		/// </summary>
		public bool MoveNext() {
			bool valid = false;
			if (enumerator != null) {
				if (enumerator.MoveNext()) {
					DataRowView drview = enumerator.Current as DataRowView;
					currentRow = drview.Row;
					valid = true;
				}
			}
		   return valid;
		}

		/// <summary>
		/// Removes all rows from every table but keeps their columns. It returns true only when a
		/// first table exists and is now empty, so before any load it returns false although
		/// nothing is left. currentRow and the enumerator keep their old values, so a Rewind or a
		/// new load should follow.
		/// </summary>
		public bool ClearDataSet(){
			bool valid = false;
			dataSet.Clear();
			if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null){
				if (dataSet.Tables[0].Rows.Count == 0)
					valid = true;
			}
			return valid;
		}

		/// <summary>
		/// Exposes the shared DataSet itself, so extra columns such as Emp1 or EPF_CLASS can be
		/// read, and callers can bind or change rows directly.
		/// </summary>
		public DataSet GetDataSet {
			get { return dataSet; }
		}
		/// <summary>
		/// Uses the connection given to a constructor and falls back to the inherited
		/// ActiveConnection only when none was given.
		/// </summary>
		public IDbConnection GetConnection() {
			if (connection != null)
				return connection;
			else
				return ActiveConnection;
		}
		/// <summary>
		/// Returns the stored transaction, which may be null; every command built here gets this
		/// value.
		/// </summary>
		public IDbTransaction GetTransaction() {
		return transaction; 
		}
		
		/// <summary>
		/// Builds the INSERT used by Save. The column list and the VALUES list use the same names
		/// in the same order, and each value is a prefixed parameter from param. Only the columns
		/// named in the text are written, so a column added to the table needs an entry in both
		/// lists and a key in param.
		/// </summary>
		protected IDbCommand CreateInsertCommand(Dictionary<string,object> param) {
			IDbCommand cmd = CreateParameters(param);

			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "INSERT INTO EMPLOYEE(EMP_NO, EMP_NAME, FIRSTNAME, MIDDLENAME, SURNAME, QUALIFICATION_CODE, EMP_ALIAS, BLOOD_TYPE, FWL_TO_PR_DATE, DOB, SEX, MARITAL_STATUS, SEX_TITLE, DEPENDENT_CHILD, RACE_CODE, NATIONAL_CODE, RELIGION_CODE, OLD_IC, NEW_IC, PASSPORT_NO, PASSPORT_ISSUE_DATE, PASSPORT_EXPIRE_DATE, PASSPORT_VALIDITY, IC_COLOR, IC_CHECK_NO, PR_APPROVE_DATE, PAY_GROUP, MESSAGE1, MESSAGE2, IC_EXPIRED_DATE, SPOUSE_MARRIED_DATE, E_PASS, DOBCTRY, HIRED_DATE, SUPERVISORCODE, SUPERVISORCODE2, SUPERVISORNAME2, SUPERVISORCODE3, SUPERVISORNAME3, CITIZEN_CODE, CLASSIFICATION_CODE,  EDUCATION_CODE,  HIDE_WAGE,  PAY_TYPE,  MID_MTH_AMT,  MID_MTH_PERCENT,  BONUS_FACTOR,BASE_WAGE,  INCREMENT,  FUND_AC_NO,  FUND_LEVY,  BATCH_NO,  INCOME_TAX_AC_NO,  IS_CHG_FUND,CATEGORY,  WP_TYPE, EMP_PASS_ISSUE_DATE, EMP_PASS_EFFECTIVE, WORKPERMIT_DURATION, EMP_PASS_EXPIRY, EMP_PASS_CANCEL, RENEWAL, TERMINATION_STATUS, TERMINATION_DATE, IS_SEMI_MTH, LAST_PAYMENT_DATE, BRANCH_CODE, LOCATION_CODE, EMP_PASS_AC_NO, BENEFIT_SCHEME, LOCAL_CURR_CODE, FCURR_CODE, STOP_STDATE, STOP_ENDDATE, NK_NO, RFUND_CODE1, RFUND_CODE2, HRS_WORK_PERYEAR, DAY_WORK_PERWEEK, NPLRATE_FMLR_CODE, IS_CP22A_OLD, FUND_INITIAL, JOB_GRADE_CODE, DAYRATE_FMLR_CODE, SERVICE_CODE, SVS_PERIOD, SERVICE_POINT, POINT_AMT, SVS_PERCENT, LEAVE_SCHEME, TOTAL_SERVAMT, FUND_CLASS)  VALUES ("+GetParamSyntax()+"EMP_NO, "+GetParamSyntax()+"EMP_NAME, "+GetParamSyntax()+"FIRSTNAME, "+GetParamSyntax()+"MIDDLENAME, "+GetParamSyntax()+"SURNAME, "+GetParamSyntax()+"QUALIFICATION_CODE, "+GetParamSyntax()+"EMP_ALIAS, "+GetParamSyntax()+"BLOOD_TYPE, "+GetParamSyntax()+"FWL_TO_PR_DATE, "+GetParamSyntax()+"DOB, "+GetParamSyntax()+"SEX, "+GetParamSyntax()+"MARITAL_STATUS, "+GetParamSyntax()+"SEX_TITLE, "+GetParamSyntax()+"DEPENDENT_CHILD, "+GetParamSyntax()+"RACE_CODE, "+GetParamSyntax()+"NATIONAL_CODE, "+GetParamSyntax()+"RELIGION_CODE, "+GetParamSyntax()+"OLD_IC, "+GetParamSyntax()+"NEW_IC, "+GetParamSyntax()+"PASSPORT_NO, "+GetParamSyntax()+"PASSPORT_ISSUE_DATE, "+GetParamSyntax()+"PASSPORT_EXPIRE_DATE, "+GetParamSyntax()+"PASSPORT_VALIDITY, "+GetParamSyntax()+"IC_COLOR, "+GetParamSyntax()+"IC_CHECK_NO, "+GetParamSyntax()+"PR_APPROVE_DATE, "+GetParamSyntax()+"PAY_GROUP, "+GetParamSyntax()+"MESSAGE1, "+GetParamSyntax()+"MESSAGE2, "+GetParamSyntax()+"IC_EXPIRED_DATE, "+GetParamSyntax()+"SPOUSE_MARRIED_DATE, "+GetParamSyntax()+"E_PASS, "+GetParamSyntax()+"DOBCTRY, "+GetParamSyntax()+"HIRED_DATE, "+GetParamSyntax()+"SUPERVISORCODE, "+GetParamSyntax()+"SUPERVISORCODE2, "+GetParamSyntax()+"SUPERVISORNAME2, "+GetParamSyntax()+"SUPERVISORCODE3, "+GetParamSyntax()+"SUPERVISORNAME3, "+GetParamSyntax()+"CITIZEN_CODE, "+GetParamSyntax()+"CLASSIFICATION_CODE, "+GetParamSyntax()+"EDUCATION_CODE, "+GetParamSyntax()+"HIDE_WAGE, "+GetParamSyntax()+"PAY_TYPE, "+GetParamSyntax()+"MID_MTH_AMT, "+GetParamSyntax()+"MID_MTH_PERCENT, "+GetParamSyntax()+"BONUS_FACTOR, "+GetParamSyntax()+"BASE_WAGE, "+GetParamSyntax()+"INCREMENT, "+GetParamSyntax()+"FUND_AC_NO, "+GetParamSyntax()+"FUND_LEVY, "+GetParamSyntax()+"BATCH_NO, "+GetParamSyntax()+"INCOME_TAX_AC_NO, "+GetParamSyntax()+"IS_CHG_FUND, "+GetParamSyntax()+"CATEGORY, "+GetParamSyntax()+"WP_TYPE, "+GetParamSyntax()+"EMP_PASS_ISSUE_DATE, "+GetParamSyntax()+"EMP_PASS_EFFECTIVE, "+GetParamSyntax()+"WORKPERMIT_DURATION, "+GetParamSyntax()+"EMP_PASS_EXPIRY, "+GetParamSyntax()+"EMP_PASS_CANCEL, "+GetParamSyntax()+"RENEWAL, "+GetParamSyntax()+"TERMINATION_STATUS, "+GetParamSyntax()+"TERMINATION_DATE, "+GetParamSyntax()+"IS_SEMI_MTH, "+GetParamSyntax()+"LAST_PAYMENT_DATE, "+GetParamSyntax()+"BRANCH_CODE, "+GetParamSyntax()+"LOCATION_CODE, "+GetParamSyntax()+"EMP_PASS_AC_NO, "+GetParamSyntax()+"BENEFIT_SCHEME, "+GetParamSyntax()+"LOCAL_CURR_CODE, "+GetParamSyntax()+"FCURR_CODE, "+GetParamSyntax()+"STOP_STDATE, "+GetParamSyntax()+"STOP_ENDDATE, "+GetParamSyntax()+"NK_NO, "+GetParamSyntax()+"RFUND_CODE1, "+GetParamSyntax()+"RFUND_CODE2, "+GetParamSyntax()+"HRS_WORK_PERYEAR, "+GetParamSyntax()+"DAY_WORK_PERWEEK, "+GetParamSyntax()+"NPLRATE_FMLR_CODE, "+GetParamSyntax()+"IS_CP22A_OLD, "+GetParamSyntax()+"FUND_INITIAL, "+GetParamSyntax()+"JOB_GRADE_CODE, "+GetParamSyntax()+"DAYRATE_FMLR_CODE, "+GetParamSyntax()+"SERVICE_CODE, "+GetParamSyntax()+"SVS_PERIOD, "+GetParamSyntax()+"SERVICE_POINT, "+GetParamSyntax()+"POINT_AMT, "+GetParamSyntax()+"SVS_PERCENT, "+GetParamSyntax()+"LEAVE_SCHEME, "+GetParamSyntax()+"TOTAL_SERVAMT, "+GetParamSyntax()+"FUND_CLASS);";

			return cmd;
		}

		/// <summary>
		/// Builds the UPDATE used by Save, setting each listed column from its prefixed parameter.
		/// One EMP_NO parameter feeds both the SET and the WHERE, so the statement targets the row
		/// whose key already equals the value in param. For example, setting EMP_NO from E01 to E02
		/// makes it target the row keyed E02.
		/// </summary>
		protected IDbCommand CreateUpdateCommand(Dictionary<string,object> param)
		{
			IDbCommand cmd = CreateParameters(param); 
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "UPDATE EMPLOYEE SET EMP_NO="+GetParamSyntax()+"EMP_NO, EMP_NAME="+GetParamSyntax()+"EMP_NAME, FIRSTNAME="+GetParamSyntax()+"FIRSTNAME, MIDDLENAME="+GetParamSyntax()+"MIDDLENAME, SURNAME="+GetParamSyntax()+"SURNAME, QUALIFICATION_CODE="+GetParamSyntax()+"QUALIFICATION_CODE, EMP_ALIAS="+GetParamSyntax()+"EMP_ALIAS, BLOOD_TYPE="+GetParamSyntax()+"BLOOD_TYPE, FWL_TO_PR_DATE="+GetParamSyntax()+"FWL_TO_PR_DATE, DOB="+GetParamSyntax()+"DOB, SEX="+GetParamSyntax()+"SEX, MARITAL_STATUS="+GetParamSyntax()+"MARITAL_STATUS, SEX_TITLE="+GetParamSyntax()+"SEX_TITLE, DEPENDENT_CHILD="+GetParamSyntax()+"DEPENDENT_CHILD, RACE_CODE="+GetParamSyntax()+"RACE_CODE, NATIONAL_CODE="+GetParamSyntax()+"NATIONAL_CODE, RELIGION_CODE="+GetParamSyntax()+"RELIGION_CODE, OLD_IC="+GetParamSyntax()+"OLD_IC, NEW_IC="+GetParamSyntax()+"NEW_IC, PASSPORT_NO="+GetParamSyntax()+"PASSPORT_NO, PASSPORT_ISSUE_DATE="+GetParamSyntax()+"PASSPORT_ISSUE_DATE, PASSPORT_EXPIRE_DATE="+GetParamSyntax()+"PASSPORT_EXPIRE_DATE, PASSPORT_VALIDITY="+GetParamSyntax()+"PASSPORT_VALIDITY, IC_COLOR="+GetParamSyntax()+"IC_COLOR, IC_CHECK_NO="+GetParamSyntax()+"IC_CHECK_NO, PR_APPROVE_DATE="+GetParamSyntax()+"PR_APPROVE_DATE, PAY_GROUP="+GetParamSyntax()+"PAY_GROUP, MESSAGE1="+GetParamSyntax()+"MESSAGE1, MESSAGE2="+GetParamSyntax()+"MESSAGE2, IC_EXPIRED_DATE="+GetParamSyntax()+"IC_EXPIRED_DATE, SPOUSE_MARRIED_DATE="+GetParamSyntax()+"SPOUSE_MARRIED_DATE, E_PASS="+GetParamSyntax()+"E_PASS, DOBCTRY="+GetParamSyntax()+"DOBCTRY, HIRED_DATE="+GetParamSyntax()+"HIRED_DATE, SUPERVISORCODE="+GetParamSyntax()+"SUPERVISORCODE, SUPERVISORCODE2="+GetParamSyntax()+"SUPERVISORCODE2, SUPERVISORNAME2="+GetParamSyntax()+"SUPERVISORNAME2, SUPERVISORCODE3="+GetParamSyntax()+"SUPERVISORCODE3, SUPERVISORNAME3="+GetParamSyntax()+"SUPERVISORNAME3, CITIZEN_CODE="+GetParamSyntax()+"CITIZEN_CODE, CLASSIFICATION_CODE="+GetParamSyntax()+"CLASSIFICATION_CODE, EDUCATION_CODE="+GetParamSyntax()+"EDUCATION_CODE, HIDE_WAGE="+GetParamSyntax()+"HIDE_WAGE, PAY_TYPE="+GetParamSyntax()+"PAY_TYPE, MID_MTH_AMT="+GetParamSyntax()+"MID_MTH_AMT, MID_MTH_PERCENT="+GetParamSyntax()+"MID_MTH_PERCENT, BONUS_FACTOR="+GetParamSyntax()+"BONUS_FACTOR, BASE_WAGE="+GetParamSyntax()+"BASE_WAGE, INCREMENT="+GetParamSyntax()+"INCREMENT, FUND_AC_NO="+GetParamSyntax()+"FUND_AC_NO, FUND_LEVY="+GetParamSyntax()+"FUND_LEVY, BATCH_NO="+GetParamSyntax()+"BATCH_NO, INCOME_TAX_AC_NO="+GetParamSyntax()+"INCOME_TAX_AC_NO, IS_CHG_FUND="+GetParamSyntax()+"IS_CHG_FUND, CATEGORY="+GetParamSyntax()+"CATEGORY, WP_TYPE="+GetParamSyntax()+"WP_TYPE, EMP_PASS_ISSUE_DATE="+GetParamSyntax()+"EMP_PASS_ISSUE_DATE, EMP_PASS_EFFECTIVE="+GetParamSyntax()+"EMP_PASS_EFFECTIVE, WORKPERMIT_DURATION="+GetParamSyntax()+"WORKPERMIT_DURATION, EMP_PASS_EXPIRY="+GetParamSyntax()+"EMP_PASS_EXPIRY, EMP_PASS_CANCEL="+GetParamSyntax()+"EMP_PASS_CANCEL, RENEWAL="+GetParamSyntax()+"RENEWAL, TERMINATION_STATUS="+GetParamSyntax()+"TERMINATION_STATUS, TERMINATION_DATE="+GetParamSyntax()+"TERMINATION_DATE, IS_SEMI_MTH="+GetParamSyntax()+"IS_SEMI_MTH, LAST_PAYMENT_DATE="+GetParamSyntax()+"LAST_PAYMENT_DATE, BRANCH_CODE="+GetParamSyntax()+"BRANCH_CODE, LOCATION_CODE="+GetParamSyntax()+"LOCATION_CODE, EMP_PASS_AC_NO="+GetParamSyntax()+"EMP_PASS_AC_NO, BENEFIT_SCHEME="+GetParamSyntax()+"BENEFIT_SCHEME, LOCAL_CURR_CODE="+GetParamSyntax()+"LOCAL_CURR_CODE, FCURR_CODE="+GetParamSyntax()+"FCURR_CODE, STOP_STDATE="+GetParamSyntax()+"STOP_STDATE, STOP_ENDDATE="+GetParamSyntax()+"STOP_ENDDATE, NK_NO="+GetParamSyntax()+"NK_NO, RFUND_CODE1="+GetParamSyntax()+"RFUND_CODE1, RFUND_CODE2="+GetParamSyntax()+"RFUND_CODE2, HRS_WORK_PERYEAR="+GetParamSyntax()+"HRS_WORK_PERYEAR, DAY_WORK_PERWEEK="+GetParamSyntax()+"DAY_WORK_PERWEEK, NPLRATE_FMLR_CODE="+GetParamSyntax()+"NPLRATE_FMLR_CODE, IS_CP22A_OLD="+GetParamSyntax()+"IS_CP22A_OLD, FUND_INITIAL="+GetParamSyntax()+"FUND_INITIAL, JOB_GRADE_CODE="+GetParamSyntax()+"JOB_GRADE_CODE, DAYRATE_FMLR_CODE="+GetParamSyntax()+"DAYRATE_FMLR_CODE, SERVICE_CODE="+GetParamSyntax()+"SERVICE_CODE, SVS_PERIOD="+GetParamSyntax()+"SVS_PERIOD, SERVICE_POINT="+GetParamSyntax()+"SERVICE_POINT, POINT_AMT="+GetParamSyntax()+"POINT_AMT, SVS_PERCENT="+GetParamSyntax()+"SVS_PERCENT, LEAVE_SCHEME="+GetParamSyntax()+"LEAVE_SCHEME, TOTAL_SERVAMT="+GetParamSyntax()+"TOTAL_SERVAMT, VOLNTRY_DESC="+GetParamSyntax()+"VOLNTRY_DESC, FUND_CLASS="+GetParamSyntax()+"FUND_CLASS WHERE EMP_NO="+GetParamSyntax()+"EMP_NO;"; 
			return cmd;
		}
		
		/// <summary>
		/// Builds a DELETE for the rows whose EMP_NO equals the prefixed EMP_NO parameter. Every
		/// other entry in param is bound alongside it through CreateParameters.
		/// </summary>
		protected IDbCommand CreateDeleteCommand(Dictionary<string,object> param)
		{
			IDbCommand cmd = CreateParameters(param); 
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "DELETE FROM EMPLOYEE WHERE EMP_NO="+GetParamSyntax()+"EMP_NO;";		
			return cmd;
		}

		/// <summary>
		/// The string properties share one pattern. The getter casts the column to string and
		/// returns an empty string when the cast fails, the column is missing, the value is DBNull
		/// or there is no current row. The setter writes the row first and then param, so a missing
		/// column throws before param changes.
		/// </summary>
		public virtual string EMP_NO
		{
		  get {
				try {
					return (String)currentRow["EMP_NO"];
				} catch{ return "";}}
				set { 
					currentRow["EMP_NO"] = value;
					param[GetParamSyntax()+"EMP_NO"]=value;}
		}

		/// <summary>
		/// The column LoadByKey searches on. Setting it on a loaded row marks the row Modified,
		/// which sends Save down the UPDATE path.
		/// </summary>
		public virtual string EMP_NAME
		{
		  get {
				try {
					return (String)currentRow["EMP_NAME"];
				} catch{ return "";}}
				set { 
					currentRow["EMP_NAME"] = value;
					param[GetParamSyntax()+"EMP_NAME"]=value;}
		}

		public virtual string FIRSTNAME
		{
		  get {
				try {
					return (String)currentRow["FIRSTNAME"];
				} catch{ return "";}}
				set { 
					currentRow["FIRSTNAME"] = value;
					param[GetParamSyntax()+"FIRSTNAME"]=value;}
		}

		public virtual string MIDDLENAME
		{
		  get {
				try {
					return (String)currentRow["MIDDLENAME"];
				} catch{ return "";}}
				set { 
					currentRow["MIDDLENAME"] = value;
					param[GetParamSyntax()+"MIDDLENAME"]=value;}
		}

		public virtual string SURNAME
		{
		  get {
				try {
					return (String)currentRow["SURNAME"];
				} catch{ return "";}}
				set { 
					currentRow["SURNAME"] = value;
					param[GetParamSyntax()+"SURNAME"]=value;}
		}

		public virtual string QUALIFICATION_CODE
		{
		  get {
				try {
					return (String)currentRow["QUALIFICATION_CODE"];
				} catch{ return "";}}
				set { 
					currentRow["QUALIFICATION_CODE"] = value;
					param[GetParamSyntax()+"QUALIFICATION_CODE"]=value;}
		}

		public virtual string EMP_ALIAS
		{
		  get {
				try {
					return (String)currentRow["EMP_ALIAS"];
				} catch{ return "";}}
				set { 
					currentRow["EMP_ALIAS"] = value;
					param[GetParamSyntax()+"EMP_ALIAS"]=value;}
		}

		public virtual string BLOOD_TYPE
		{
		  get {
				try {
					return (String)currentRow["BLOOD_TYPE"];
				} catch{ return "";}}
				set { 
					currentRow["BLOOD_TYPE"] = value;
					param[GetParamSyntax()+"BLOOD_TYPE"]=value;}
		}

		/// <summary>
		/// The date properties cast to DateTime and fall back to 1 January 1900, the same value
		/// InitializeParam stores, so a NULL date and an unset date read the same.
		/// </summary>
		public virtual DateTime FWL_TO_PR_DATE
		{
		  get {
				try {
					return (DateTime)currentRow["FWL_TO_PR_DATE"];
				} catch{ return DateTime.Parse("01/01/1900");}}
				set { 
					currentRow["FWL_TO_PR_DATE"] = value;
					param[GetParamSyntax()+"FWL_TO_PR_DATE"]=value;}
		}

		public virtual DateTime CONFIRM_ON_DATE
		{
		  get {
				try {
					return (DateTime)currentRow["CONFIRM_ON_DATE"];
				} catch{ return DateTime.Parse("01/01/1900");}}
				set { 
					currentRow["CONFIRM_ON_DATE"] = value;
					param[GetParamSyntax()+"CONFIRM_ON_DATE"]=value;}
		}

		public virtual DateTime CONFIRM_DUE_DATE
		{
		  get {
				try {
					return (DateTime)currentRow["CONFIRM_DUE_DATE"];
				} catch{ return DateTime.Parse("01/01/1900");}}
				set { 
					currentRow["CONFIRM_DUE_DATE"] = value;
					param[GetParamSyntax()+"CONFIRM_DUE_DATE"]=value;}
		}

		public virtual DateTime DOB
		{
		  get {
				try {
					return (DateTime)currentRow["DOB"];
				} catch{ return DateTime.Parse("01/01/1900");}}
				set { 
					currentRow["DOB"] = value;
					param[GetParamSyntax()+"DOB"]=value;}
		}

		public virtual string SEX
		{
		  get {
				try {
					return (String)currentRow["SEX"];
				} catch{ return "";}}
				set { 
					currentRow["SEX"] = value;
					param[GetParamSyntax()+"SEX"]=value;}
		}
		
		public virtual string SECTION_CODE
		{
		  get {
				try {
					return (String)currentRow["SECTION_CODE"];
				} catch{ return "";}}
				set { 
					currentRow["SECTION_CODE"] = value;
					param[GetParamSyntax()+"SECTION_CODE"]=value;}
		}

		public virtual string MARITAL_STATUS
		{
		  get {
				try {
					return (String)currentRow["MARITAL_STATUS"];
				} catch{ return "";}}
				set { 
					currentRow["MARITAL_STATUS"] = value;
					param[GetParamSyntax()+"MARITAL_STATUS"]=value;}
		}

		public virtual string SEX_TITLE
		{
		  get {
				try {
					return (String)currentRow["SEX_TITLE"];
				} catch{ return "";}}
				set { 
					currentRow["SEX_TITLE"] = value;
					param[GetParamSyntax()+"SEX_TITLE"]=value;}
		}

		/// <summary>
		/// The unboxing cast to int succeeds only when the stored value is exactly Int32. A
		/// smallint or decimal column, DBNull, a missing column or no current row all land in the
		/// catch and yield 0.
		/// </summary>
		public virtual int DEPENDENT_CHILD
		{
		  get {
				try {
					return (int)currentRow["DEPENDENT_CHILD"];
				} catch{ return 0;}}
				set { 
					currentRow["DEPENDENT_CHILD"] = value;
					param[GetParamSyntax()+"DEPENDENT_CHILD"]=value;}
		}

		public virtual string RACE_CODE
		{
		  get {
				try {
					return (String)currentRow["RACE_CODE"];
				} catch{ return "";}}
				set { 
					currentRow["RACE_CODE"] = value;
					param[GetParamSyntax()+"RACE_CODE"]=value;}
		}

		public virtual string NATIONAL_CODE
		{
		  get {
				try {
					return (String)currentRow["NATIONAL_CODE"];
				} catch{ return "";}}
				set { 
					currentRow["NATIONAL_CODE"] = value;
					param[GetParamSyntax()+"NATIONAL_CODE"]=value;}
		}

		public virtual string RELIGION_CODE
		{
		  get {
				try {
					return (String)currentRow["RELIGION_CODE"];
				} catch{ return "";}}
				set { 
					currentRow["RELIGION_CODE"] = value;
					param[GetParamSyntax()+"RELIGION_CODE"]=value;}
		}

		public virtual string OLD_IC
		{
		  get {
				try {
					return (String)currentRow["OLD_IC"];
				} catch{ return "";}}
				set { 
					currentRow["OLD_IC"] = value;
					param[GetParamSyntax()+"OLD_IC"]=value;}
		}

		public virtual string NEW_IC
		{
		  get {
				try {
					return (String)currentRow["NEW_IC"];
				} catch{ return "";}}
				set { 
					currentRow["NEW_IC"] = value;
					param[GetParamSyntax()+"NEW_IC"]=value;}
		}

		public virtual string PASSPORT_NO
		{
		  get {
				try {
					return (String)currentRow["PASSPORT_NO"];
				} catch{ return "";}}
				set { 
					currentRow["PASSPORT_NO"] = value;
					param[GetParamSyntax()+"PASSPORT_NO"]=value;}
		}

		public virtual DateTime PASSPORT_ISSUE_DATE
		{
		  get {
				try {
					return (DateTime)currentRow["PASSPORT_ISSUE_DATE"];
				} catch{ return DateTime.Parse("01/01/1900");}}
				set { 
					currentRow["PASSPORT_ISSUE_DATE"] = value;
					param[GetParamSyntax()+"PASSPORT_ISSUE_DATE"]=value;}
		}

		public virtual DateTime PASSPORT_EXPIRE_DATE
		{
		  get {
				try {
					return (DateTime)currentRow["PASSPORT_EXPIRE_DATE"];
				} catch{ return DateTime.Parse("01/01/1900");}}
				set { 
					currentRow["PASSPORT_EXPIRE_DATE"] = value;
					param[GetParamSyntax()+"PASSPORT_EXPIRE_DATE"]=value;}
		}

		public virtual DateTime PASSPORT_VALIDITY
		{
		  get {
				try {
					return (DateTime)currentRow["PASSPORT_VALIDITY"];
				} catch{ return DateTime.Parse("01/01/1900");}}
				set { 
					currentRow["PASSPORT_VALIDITY"] = value;
					param[GetParamSyntax()+"PASSPORT_VALIDITY"]=value;}
		}

		public virtual string IC_COLOR
		{
		  get {
				try {
					return (String)currentRow["IC_COLOR"];
				} catch{ return "";}}
				set { 
					currentRow["IC_COLOR"] = value;
					param[GetParamSyntax()+"IC_COLOR"]=value;}
		}

		public virtual string IC_CHECK_NO
		{
		  get {
				try {
					return (String)currentRow["IC_CHECK_NO"];
				} catch{ return "";}}
				set { 
					currentRow["IC_CHECK_NO"] = value;
					param[GetParamSyntax()+"IC_CHECK_NO"]=value;}
		}

		public virtual DateTime PR_APPROVE_DATE
		{
		  get {
				try {
					return (DateTime)currentRow["PR_APPROVE_DATE"];
				} catch{ return DateTime.Parse("01/01/1900");}}
				set { 
					currentRow["PR_APPROVE_DATE"] = value;
					param[GetParamSyntax()+"PR_APPROVE_DATE"]=value;}
		}

		/// <summary>
		/// PAY_GROUP is also the column that LoadPayGroupByFestivalCode returns, so this getter
		/// reads a meaningful value after that query as well.
		/// </summary>
		public virtual string PAY_GROUP
		{
		  get {
				try {
					return (String)currentRow["PAY_GROUP"];
				} catch{ return "";}}
				set { 
					currentRow["PAY_GROUP"] = value;
					param[GetParamSyntax()+"PAY_GROUP"]=value;}
		}

		public virtual string MESSAGE1
		{
		  get {
				try {
					return (String)currentRow["MESSAGE1"];
				} catch{ return "";}}
				set { 
					currentRow["MESSAGE1"] = value;
					param[GetParamSyntax()+"MESSAGE1"]=value;}
		}

		public virtual string MESSAGE2
		{
		  get {
				try {
					return (String)currentRow["MESSAGE2"];
				} catch{ return "";}}
				set { 
					currentRow["MESSAGE2"] = value;
					param[GetParamSyntax()+"MESSAGE2"]=value;}
		}

		public virtual DateTime IC_EXPIRED_DATE
		{
		  get {
				try {
					return (DateTime)currentRow["IC_EXPIRED_DATE"];
				} catch{ return DateTime.Parse("01/01/1900");}}
				set { 
					currentRow["IC_EXPIRED_DATE"] = value;
					param[GetParamSyntax()+"IC_EXPIRED_DATE"]=value;}
		}

		public virtual DateTime SPOUSE_MARRIED_DATE
		{
		  get {
				try {
					return (DateTime)currentRow["SPOUSE_MARRIED_DATE"];
				} catch{ return DateTime.Parse("01/01/1900");}}
				set { 
					currentRow["SPOUSE_MARRIED_DATE"] = value;
					param[GetParamSyntax()+"SPOUSE_MARRIED_DATE"]=value;}
		}

		public virtual string E_PASS
		{
		  get {
				try {
					return (String)currentRow["E_PASS"];
				} catch{ return "";}}
				set { 
					currentRow["E_PASS"] = value;
					param[GetParamSyntax()+"E_PASS"]=value;}
		}

		public virtual string DOBCTRY
		{
		  get {
				try {
					return (String)currentRow["DOBCTRY"];
				} catch{ return "";}}
				set { 
					currentRow["DOBCTRY"] = value;
					param[GetParamSyntax()+"DOBCTRY"]=value;}
		}

		public virtual DateTime HIRED_DATE
		{
		  get {
				try {
					return (DateTime)currentRow["HIRED_DATE"];
				} catch{ return DateTime.Parse("01/01/1900");}}
				set { 
					currentRow["HIRED_DATE"] = value;
					param[GetParamSyntax()+"HIRED_DATE"]=value;}
		}

		public virtual DateTime ORI_HIRED_DATE
		{
		  get {
				try {
					return (DateTime)currentRow["ORI_HIRED_DATE"];
				} catch{ return DateTime.Parse("01/01/1900");}}
				set { 
					currentRow["ORI_HIRED_DATE"] = value;
					param[GetParamSyntax()+"ORI_HIRED_DATE"]=value;}
		}

		public virtual string SUPERVISORCODE
		{
		  get {
				try {
					return (String)currentRow["SUPERVISORCODE"];
				} catch{ return "";}}
				set { 
					currentRow["SUPERVISORCODE"] = value;
					param[GetParamSyntax()+"SUPERVISORCODE"]=value;}
		}

		public virtual string SUPERVISORCODE2
		{
		  get {
				try {
					return (String)currentRow["SUPERVISORCODE2"];
				} catch{ return "";}}
				set { 
					currentRow["SUPERVISORCODE2"] = value;
					param[GetParamSyntax()+"SUPERVISORCODE2"]=value;}
		}

		public virtual string SUPERVISORNAME2
		{
		  get {
				try {
					return (String)currentRow["SUPERVISORNAME2"];
				} catch{ return "";}}
				set { 
					currentRow["SUPERVISORNAME2"] = value;
					param[GetParamSyntax()+"SUPERVISORNAME2"]=value;}
		}

		public virtual string SUPERVISORCODE3
		{
		  get {
				try {
					return (String)currentRow["SUPERVISORCODE3"];
				} catch{ return "";}}
				set { 
					currentRow["SUPERVISORCODE3"] = value;
					param[GetParamSyntax()+"SUPERVISORCODE3"]=value;}
		}

		public virtual string SUPERVISORNAME3
		{
		  get {
				try {
					return (String)currentRow["SUPERVISORNAME3"];
				} catch{ return "";}}
				set { 
					currentRow["SUPERVISORNAME3"] = value;
					param[GetParamSyntax()+"SUPERVISORNAME3"]=value;}
		}

		public virtual string CITIZEN_CODE
		{
		  get {
				try {
					return (String)currentRow["CITIZEN_CODE"];
				} catch{ return "";}}
				set { 
					currentRow["CITIZEN_CODE"] = value;
					param[GetParamSyntax()+"CITIZEN_CODE"]=value;}
		}

		public virtual string CLASSIFICATION_CODE
		{
		  get {
				try {
					return (String)currentRow["CLASSIFICATION_CODE"];
				} catch{ return "";}}
				set { 
					currentRow["CLASSIFICATION_CODE"] = value;
					param[GetParamSyntax()+"CLASSIFICATION_CODE"]=value;}
		}

		public virtual string EDUCATION_CODE
		{
		  get {
				try {
					return (String)currentRow["EDUCATION_CODE"];
				} catch{ return "";}}
				set { 
					currentRow["EDUCATION_CODE"] = value;
					param[GetParamSyntax()+"EDUCATION_CODE"]=value;}
		}

		/// <summary>
		/// Returns the raw byte array, or null on any failure. Unlike the other fields, it has no
		/// default in InitializeParam.
		/// </summary>
		public virtual byte[] PHOTOGRAPH
		{
		  get {
				try {
					return (byte[])currentRow["PHOTOGRAPH"];
				} catch{ return null;}}
				set { 
					currentRow["PHOTOGRAPH"] = value;
					param[GetParamSyntax()+"PHOTOGRAPH"]=value;}
		}

		public virtual string HIDE_WAGE
		{
		  get {
				try {
					return (String)currentRow["HIDE_WAGE"];
				} catch{ return "";}}
				set { 
					currentRow["HIDE_WAGE"] = value;
					param[GetParamSyntax()+"HIDE_WAGE"]=value;}
		}

		public virtual string PAY_TYPE
		{
		  get {
				try {
					return (String)currentRow["PAY_TYPE"];
				} catch{ return "";}}
				set { 
					currentRow["PAY_TYPE"] = value;
					param[GetParamSyntax()+"PAY_TYPE"]=value;}
		}

		/// <summary>
		/// The double properties unbox directly, so the stored value must be a Double. A value of
		/// any other numeric type makes the cast throw, and the getter returns 0 even though data
		/// exists.
		/// </summary>
		public virtual double MID_MTH_AMT
		{
		  get {
				try {
					return (double)currentRow["MID_MTH_AMT"];
				} catch{ return 0;}}
				set { 
					currentRow["MID_MTH_AMT"] = value;
					param[GetParamSyntax()+"MID_MTH_AMT"]=value;}
		}

		public virtual double MID_MTH_PERCENT
		{
		  get {
				try {
					return (double)currentRow["MID_MTH_PERCENT"];
				} catch{ return 0;}}
				set { 
					currentRow["MID_MTH_PERCENT"] = value;
					param[GetParamSyntax()+"MID_MTH_PERCENT"]=value;}
		}
		public virtual double BONUS_FACTOR
		{
		  get {
				try {
					return (double)currentRow["BONUS_FACTOR"];
				} catch{ return 0;}}
				set { 
					currentRow["BONUS_FACTOR"] = value;
					param[GetParamSyntax()+"BONUS_FACTOR"]=value;}
		}

		public virtual double BASE_WAGE
		{
		  get {
				try {
					return (double)currentRow["BASE_WAGE"];
				} catch{ return 0;}}
				set { 
					currentRow["BASE_WAGE"] = value;
					param[GetParamSyntax()+"BASE_WAGE"]=value;}
		}

		public virtual double INCREMENT
		{
		  get {
				try {
					return (double)currentRow["INCREMENT"];
				} catch{ return 0;}}
				set { 
					currentRow["INCREMENT"] = value;
					param[GetParamSyntax()+"INCREMENT"]=value;}
		}

		public virtual string FUND_AC_NO
		{
		  get {
				try {
					return (String)currentRow["FUND_AC_NO"];
				} catch{ return "";}}
				set { 
					currentRow["FUND_AC_NO"] = value;
					param[GetParamSyntax()+"FUND_AC_NO"]=value;}
		}

		public virtual string FUND_LEVY
		{
		  get {
				try {
					return (String)currentRow["FUND_LEVY"];
				} catch{ return "";}}
				set { 
					currentRow["FUND_LEVY"] = value;
					param[GetParamSyntax()+"FUND_LEVY"]=value;}
		}

		public virtual string BATCH_NO
		{
		  get {
				try {
					return (String)currentRow["BATCH_NO"];
				} catch{ return "";}}
				set { 
					currentRow["BATCH_NO"] = value;
					param[GetParamSyntax()+"BATCH_NO"]=value;}
		}

		public virtual string INCOME_TAX_AC_NO
		{
		  get {
				try {
					return (String)currentRow["INCOME_TAX_AC_NO"];
				} catch{ return "";}}
				set { 
					currentRow["INCOME_TAX_AC_NO"] = value;
					param[GetParamSyntax()+"INCOME_TAX_AC_NO"]=value;}
		}

		public virtual string IS_CHG_FUND
		{
		  get {
				try {
					return (String)currentRow["IS_CHG_FUND"];
				} catch{ return "";}}
				set { 
					currentRow["IS_CHG_FUND"] = value;
					param[GetParamSyntax()+"IS_CHG_FUND"]=value;}
		}
		/// <summary>
		/// CATEGORY is a column separate from CATEGORY_CODE further down; each has its own param
		/// key.
		/// </summary>
		public virtual string CATEGORY
		{
		  get {
				try {
					return (String)currentRow["CATEGORY"];
				} catch{ return "";}}
				set { 
					currentRow["CATEGORY"] = value;
					param[GetParamSyntax()+"CATEGORY"]=value;}
		}
		public virtual string WP_TYPE
		{
		  get {
				try {
					return (String)currentRow["WP_TYPE"];
				} catch{ return "";}}
				set { 
					currentRow["WP_TYPE"] = value;
					param[GetParamSyntax()+"WP_TYPE"]=value;}
		}

		public virtual DateTime EMP_PASS_ISSUE_DATE
		{
		  get {
				try {
					return (DateTime)currentRow["EMP_PASS_ISSUE_DATE"];
				} catch{ return DateTime.Parse("01/01/1900");}}
				set { 
					currentRow["EMP_PASS_ISSUE_DATE"] = value;
					param[GetParamSyntax()+"EMP_PASS_ISSUE_DATE"]=value;}
		}

		public virtual DateTime EMP_PASS_EFFECTIVE
		{
		  get {
				try {
					return (DateTime)currentRow["EMP_PASS_EFFECTIVE"];
				} catch{ return DateTime.Parse("01/01/1900");}}
				set { 
					currentRow["EMP_PASS_EFFECTIVE"] = value;
					param[GetParamSyntax()+"EMP_PASS_EFFECTIVE"]=value;}
		}

		public virtual int WORKPERMIT_DURATION
		{
		  get {
				try {
					return (int)currentRow["WORKPERMIT_DURATION"];
				} catch{ return 0;}}
				set { 
					currentRow["WORKPERMIT_DURATION"] = value;
					param[GetParamSyntax()+"WORKPERMIT_DURATION"]=value;}
		}

		public virtual DateTime EMP_PASS_EXPIRY
		{
		  get {
				try {
					return (DateTime)currentRow["EMP_PASS_EXPIRY"];
				} catch{ return DateTime.Parse("01/01/1900");}}
				set { 
					currentRow["EMP_PASS_EXPIRY"] = value;
					param[GetParamSyntax()+"EMP_PASS_EXPIRY"]=value;}
		}

		public virtual DateTime EMP_PASS_CANCEL
		{
		  get {
				try {
					return (DateTime)currentRow["EMP_PASS_CANCEL"];
				} catch{ return DateTime.Parse("01/01/1900");}}
				set { 
					currentRow["EMP_PASS_CANCEL"] = value;
					param[GetParamSyntax()+"EMP_PASS_CANCEL"]=value;}
		}

		public virtual string RENEWAL
		{
		  get {
				try {
					return (String)currentRow["RENEWAL"];
				} catch{ return "";}}
				set { 
					currentRow["RENEWAL"] = value;
					param[GetParamSyntax()+"RENEWAL"]=value;}
		}

		public virtual string TERMINATION_STATUS
		{
		  get {
				try {
					return (String)currentRow["TERMINATION_STATUS"];
				} catch{ return "";}}
				set { 
					currentRow["TERMINATION_STATUS"] = value;
					param[GetParamSyntax()+"TERMINATION_STATUS"]=value;}
		}

		public virtual DateTime TERMINATION_DATE
		{
		  get {
				try {
					return (DateTime)currentRow["TERMINATION_DATE"];
				} catch{ return DateTime.Parse("01/01/1900");}}
				set { 
					currentRow["TERMINATION_DATE"] = value;
					param[GetParamSyntax()+"TERMINATION_DATE"]=value;}
		}

		public virtual string IS_SEMI_MTH
		{
		  get {
				try {
					return (String)currentRow["IS_SEMI_MTH"];
				} catch{ return "";}}
				set { 
					currentRow["IS_SEMI_MTH"] = value;
					param[GetParamSyntax()+"IS_SEMI_MTH"]=value;}
		}

		public virtual DateTime LAST_PAYMENT_DATE
		{
		  get {
				try {
					return (DateTime)currentRow["LAST_PAYMENT_DATE"];
				} catch{ return DateTime.Parse("01/01/1900");}}
				set { 
					currentRow["LAST_PAYMENT_DATE"] = value;
					param[GetParamSyntax()+"LAST_PAYMENT_DATE"]=value;}
		}

		public virtual string BRANCH_CODE
		{
		  get {
				try {
					return (String)currentRow["BRANCH_CODE"];
				} catch{ return "";}}
				set { 
					currentRow["BRANCH_CODE"] = value;
					param[GetParamSyntax()+"BRANCH_CODE"]=value;}
		}

		public virtual string LOCATION_CODE
		{
		  get {
				try {
					return (String)currentRow["LOCATION_CODE"];
				} catch{ return "";}}
				set { 
					currentRow["LOCATION_CODE"] = value;
					param[GetParamSyntax()+"LOCATION_CODE"]=value;}
		}

		public virtual string EMP_PASS_AC_NO
		{
		  get {
				try {
					return (String)currentRow["EMP_PASS_AC_NO"];
				} catch{ return "";}}
				set { 
					currentRow["EMP_PASS_AC_NO"] = value;
					param[GetParamSyntax()+"EMP_PASS_AC_NO"]=value;}
		}

		public virtual string BENEFIT_SCHEME
		{
		  get {
				try {
					return (String)currentRow["BENEFIT_SCHEME"];
				} catch{ return "";}}
				set { 
					currentRow["BENEFIT_SCHEME"] = value;
					param[GetParamSyntax()+"BENEFIT_SCHEME"]=value;}
		}

		public virtual string LOCAL_CURR_CODE
		{
		  get {
				try {
					return (String)currentRow["LOCAL_CURR_CODE"];
				} catch{ return "";}}
				set { 
					currentRow["LOCAL_CURR_CODE"] = value;
					param[GetParamSyntax()+"LOCAL_CURR_CODE"]=value;}
		}

		public virtual string FCURR_CODE
		{
		  get {
				try {
					return (String)currentRow["FCURR_CODE"];
				} catch{ return "";}}
				set { 
					currentRow["FCURR_CODE"] = value;
					param[GetParamSyntax()+"FCURR_CODE"]=value;}
		}

		public virtual DateTime STOP_STDATE
		{
		  get {
				try {
					return (DateTime)currentRow["STOP_STDATE"];
				} catch{ return DateTime.Parse("01/01/1900");}}
				set { 
					currentRow["STOP_STDATE"] = value;
					param[GetParamSyntax()+"STOP_STDATE"]=value;}
		}

		public virtual DateTime STOP_ENDDATE
		{
		  get {
				try {
					return (DateTime)currentRow["STOP_ENDDATE"];
				} catch{ return DateTime.Parse("01/01/1900");}}
				set { 
					currentRow["STOP_ENDDATE"] = value;
					param[GetParamSyntax()+"STOP_ENDDATE"]=value;}
		}

		public virtual string NK_NO
		{
		  get {
				try {
					return (String)currentRow["NK_NO"];
				} catch{ return "";}}
				set { 
					currentRow["NK_NO"] = value;
					param[GetParamSyntax()+"NK_NO"]=value;}
		}

		public virtual string RFUND_CODE1
		{
		  get {
				try {
					return (String)currentRow["RFUND_CODE1"];
				} catch{ return "";}}
				set { 
					currentRow["RFUND_CODE1"] = value;
					param[GetParamSyntax()+"RFUND_CODE1"]=value;}
		}

		public virtual string RFUND_CODE2
		{
		  get {
				try {
					return (String)currentRow["RFUND_CODE2"];
				} catch{ return "";}}
				set { 
					currentRow["RFUND_CODE2"] = value;
					param[GetParamSyntax()+"RFUND_CODE2"]=value;}
		}

		public virtual double HRS_WORK_PERYEAR
		{
		  get {
				try {
					return (double)currentRow["HRS_WORK_PERYEAR"];
				} catch{ return 0;}}
				set { 
					currentRow["HRS_WORK_PERYEAR"] = value;
					param[GetParamSyntax()+"HRS_WORK_PERYEAR"]=value;}
		}

		public virtual double DAY_WORK_PERWEEK
		{
		  get {
				try {
					return (double)currentRow["DAY_WORK_PERWEEK"];
				} catch{ return 0;}}
				set { 
					currentRow["DAY_WORK_PERWEEK"] = value;
					param[GetParamSyntax()+"DAY_WORK_PERWEEK"]=value;}
		}

		public virtual string NPLRATE_FMLR_CODE
		{
		  get {
				try {
					return (String)currentRow["NPLRATE_FMLR_CODE"];
				} catch{ return "";}}
				set { 
					currentRow["NPLRATE_FMLR_CODE"] = value;
					param[GetParamSyntax()+"NPLRATE_FMLR_CODE"]=value;}
		}

		public virtual string IS_CP22A_OLD
		{
		  get {
				try {
					return (String)currentRow["IS_CP22A_OLD"];
				} catch{ return "";}}
				set { 
					currentRow["IS_CP22A_OLD"] = value;
					param[GetParamSyntax()+"IS_CP22A_OLD"]=value;}
		}

		public virtual string FUND_INITIAL
		{
		  get {
				try {
					return (String)currentRow["FUND_INITIAL"];
				} catch{ return "";}}
				set { 
					currentRow["FUND_INITIAL"] = value;
					param[GetParamSyntax()+"FUND_INITIAL"]=value;}
		}

		public virtual string JOB_GRADE_CODE
		{
		  get {
				try {
					return (String)currentRow["JOB_GRADE_CODE"];
				} catch{ return "";}}
				set { 
					currentRow["JOB_GRADE_CODE"] = value;
					param[GetParamSyntax()+"JOB_GRADE_CODE"]=value;}
		}

		public virtual string DAYRATE_FMLR_CODE
		{
		  get {
				try {
					return (String)currentRow["DAYRATE_FMLR_CODE"];
				} catch{ return "";}}
				set { 
					currentRow["DAYRATE_FMLR_CODE"] = value;
					param[GetParamSyntax()+"DAYRATE_FMLR_CODE"]=value;}
		}

		public virtual string SERVICE_CODE
		{
		  get {
				try {
					return (String)currentRow["SERVICE_CODE"];
				} catch{ return "";}}
				set { 
					currentRow["SERVICE_CODE"] = value;
					param[GetParamSyntax()+"SERVICE_CODE"]=value;}
		}

		public virtual string SVS_PERIOD
		{
		  get {
				try {
					return (String)currentRow["SVS_PERIOD"];
				} catch{ return "";}}
				set { 
					currentRow["SVS_PERIOD"] = value;
					param[GetParamSyntax()+"SVS_PERIOD"]=value;}
		}

		public virtual double SERVICE_POINT
		{
		  get {
				try {
					return (double)currentRow["SERVICE_POINT"];
				} catch{ return 0;}}
				set { 
					currentRow["SERVICE_POINT"] = value;
					param[GetParamSyntax()+"SERVICE_POINT"]=value;}
		}

		public virtual double POINT_AMT
		{
		  get {
				try {
					return (double)currentRow["POINT_AMT"];
				} catch{ return 0;}}
				set { 
					currentRow["POINT_AMT"] = value;
					param[GetParamSyntax()+"POINT_AMT"]=value;}
		}

		public virtual double SVS_PERCENT
		{
		  get {
				try {
					return (double)currentRow["SVS_PERCENT"];
				} catch{ return 0;}}
				set { 
					currentRow["SVS_PERCENT"] = value;
					param[GetParamSyntax()+"SVS_PERCENT"]=value;}
		}

		public virtual string LEAVE_SCHEME
		{
		  get {
				try {
					return (String)currentRow["LEAVE_SCHEME"];
				} catch{ return "";}}
				set { 
					currentRow["LEAVE_SCHEME"] = value;
					param[GetParamSyntax()+"LEAVE_SCHEME"]=value;}
		}
		public virtual double TOTAL_SERVAMT
		{
		  get {
				try {
					return (double)currentRow["TOTAL_SERVAMT"];
				} catch{ return 0;}}
				set { 
					currentRow["TOTAL_SERVAMT"] = value;
					param[GetParamSyntax()+"TOTAL_SERVAMT"]=value;}
		}

		public virtual string VOLNTRY_DESC
		{
		  get {
				try {
					return (String)currentRow["VOLNTRY_DESC"];
				} catch{ return "";}}
				set { 
					currentRow["VOLNTRY_DESC"] = value;
					param[GetParamSyntax()+"VOLNTRY_DESC"]=value;}
		}


		public virtual double EE_VOLNTRY_FUND
		{
		  get {
				try {
					return (double)currentRow["EE_VOLNTRY_FUND"];
				} catch{ return 0;}}
				set { 
					currentRow["EE_VOLNTRY_FUND"] = value;
					param[GetParamSyntax()+"EE_VOLNTRY_FUND"]=value;}
		}

		public virtual double ER_VOLNTRY_FUND
		{
		  get {
				try {
					return (double)currentRow["ER_VOLNTRY_FUND"];
				} catch{ return 0;}}
				set { 
					currentRow["ER_VOLNTRY_FUND"] = value;
					param[GetParamSyntax()+"ER_VOLNTRY_FUND"]=value;}
		}

		public virtual string FUND_CLASS
		{
		  get {
				try {
					return (String)currentRow["FUND_CLASS"];
				} catch{ return "";}}
				set { 
					currentRow["FUND_CLASS"] = value;
					param[GetParamSyntax()+"FUND_CLASS"]=value;}
		}

		public virtual string STOP_IND
		{
		  get {
				try {
					return (String)currentRow["STOP_IND"];
				} catch{ return "";}}
				set { 
					currentRow["STOP_IND"] = value;
					param[GetParamSyntax()+"STOP_IND"]=value;}
		}
		

		public virtual string COMPANYCODE
		{
		  get {
				try {
					return (String)currentRow["COMPANYCODE"];
				} catch{ return "";}}
				set { 
					currentRow["COMPANYCODE"] = value;
					param[GetParamSyntax()+"COMPANYCODE"]=value;}
		}

		public virtual string COST_CENTRE_CODE
		{
		  get {
				try {
					return (String)currentRow["COST_CENTRE_CODE"];
				} catch{ return "";}}
				set { 
					currentRow["COST_CENTRE_CODE"] = value;
					param[GetParamSyntax()+"COST_CENTRE_CODE"]=value;}
		}
		
		public virtual string CATEGORY_CODE
		{
		  get {
				try {
					return (String)currentRow["CATEGORY_CODE"];
				} catch{ return "";}}
				set { 
					currentRow["CATEGORY_CODE"] = value;
					param[GetParamSyntax()+"CATEGORY_CODE"]=value;}
		}
		
		public virtual string DEPARTMENT_CODE
		{
		  get {
				try {
					return (String)currentRow["DEPARTMENT_CODE"];
				} catch{ return "";}}
				set { 
					currentRow["DEPARTMENT_CODE"] = value;
					param[GetParamSyntax()+"DEPARTMENT_CODE"]=value;}
		}
		
		/// <summary>
		/// The getter returns an empty string on failure, while InitializeParam puts DEFAULT into
		/// param for this key, so the row and param can disagree until the setter runs.
		/// </summary>
		public virtual string BATCH_GROUP
		{
		  get {
				try {
					return (String)currentRow["BATCH_GROUP"];
				} catch{ return "";}}
				set { 
					currentRow["BATCH_GROUP"] = value;
					param[GetParamSyntax()+"BATCH_GROUP"]=value;}
		}
		
		public virtual string EMPLOYER_CPF_REF
		{
		  get {
				try {
					return (String)currentRow["EMPLOYER_CPF_REF"];
				} catch{ return "";}}
				set { 
					currentRow["EMPLOYER_CPF_REF"] = value;
					param[GetParamSyntax()+"EMPLOYER_CPF_REF"]=value;}
		}

		/// <summary>
		/// Unlike the date properties, this one returns text through Convert.ToString, which gives
		/// an empty string for DBNull and formats a stored date with the current culture. The
		/// setter stores the string into the row and leaves any conversion to the column's type.
		/// </summary>
		public virtual string RETIRE_AGE_DATE
		{
		  get {
				try {
					return Convert.ToString(currentRow["RETIRE_AGE_DATE"]);
				} catch{ return "";}}
				set { 
					currentRow["RETIRE_AGE_DATE"] = value;
					param[GetParamSyntax()+"RETIRE_AGE_DATE"]=value;}
		}
		
		/// <summary>
		/// These contribution fields read through ToString, so DBNull gives an empty string and a
		/// number comes back as current-culture text; 1.5 may read as 1,5 under a culture that uses
		/// a decimal comma. The catch covers a missing column or no current row.
		/// </summary>
		public virtual string JAMSOS_EE
		{
		  get {
				try {
					return currentRow["JAMSOS_EE"].ToString();
				} catch{ return "";}}
				set { 
					currentRow["JAMSOS_EE"] = value;
					param[GetParamSyntax()+"JAMSOS_EE"]=value;}
		}
		
		public virtual string JAMSOS_ER
		{
		  get {
				try {
					return currentRow["JAMSOS_ER"].ToString();
				} catch{ return "";}}
				set { 
					currentRow["JAMSOS_ER"] = value;
					param[GetParamSyntax()+"JAMSOS_ER"]=value;}
		}
		
		public virtual string JAMSOS_IT
		{
		  get {
				try {
					return currentRow["JAMSOS_IT"].ToString();
				} catch{ return "";}}
				set { 
					currentRow["JAMSOS_IT"] = value;
					param[GetParamSyntax()+"JAMSOS_IT"]=value;}
		}
		
		public virtual string TAX_STATUS
		{
		  get {
				try {
					return (String)currentRow["TAX_STATUS"];
				} catch{ return "";}}
				set { 
					currentRow["TAX_STATUS"] = value;
					param[GetParamSyntax()+"TAX_STATUS"]=value;}
		}
		
		/// <summary>
		/// Cast to string, so a numeric column makes the cast fail and the getter return an empty
		/// string. InitializeParam stores an integer 0 for this key.
		/// </summary>
		public virtual string JOB_TITLE_TAX
		{
		  get {
				try {
					return (String)currentRow["JOB_TITLE_TAX"];
				} catch{ return "";}}
				set { 
					currentRow["JOB_TITLE_TAX"] = value;
					param[GetParamSyntax()+"JOB_TITLE_TAX"]=value;}
		}
		
		/// <summary>
		/// The row column is IS_EXPATRIATE while the param key is EXPATRIATE, matching
		/// ColumnNames.EXPATRIATE, so code that indexes the row directly must use the IS_EXPATRIATE
		/// name.
		/// </summary>
		public virtual string EXPATRIATE
		{
		  get {
				try {
					return (String)currentRow["IS_EXPATRIATE"];
				} catch{ return "";}}
				set { 
					currentRow["IS_EXPATRIATE"] = value;
					param[GetParamSyntax()+"EXPATRIATE"]=value;}
		}

        public virtual string JKN_EE
		{
		  get {
				try {
					return currentRow["JKN_EE"].ToString();
				} catch{ return "";}}
				set { 
					currentRow["JKN_EE"] = value;
					param[GetParamSyntax()+"JKN_EE"]=value;}
		}
		
		public virtual string JKN_ER
		{
		  get {
				try {
					return currentRow["JKN_ER"].ToString();
				} catch{ return "";}}
				set { 
					currentRow["JKN_ER"] = value;
					param[GetParamSyntax()+"JKN_ER"]=value;}
		}
		
		/// <summary>
		/// JP_ER and JP_EE are not added in the constructor; the indexer assignment in the setter
		/// adds the key the first time the setter runs.
		/// </summary>
		public virtual string JP_ER
		{
		  get {
				try {
					return currentRow["JP_ER"].ToString();
				} catch{ return "";}}
				set { 
					currentRow["JP_ER"] = value;
					param[GetParamSyntax()+"JP_ER"]=value;}
		}
		
		public virtual string JP_EE
		{
		  get {
				try {
					return currentRow["JP_EE"].ToString();
				} catch{ return "";}}
				set { 
					currentRow["JP_EE"] = value;
					param[GetParamSyntax()+"JP_EE"]=value;}
		}
		
		public virtual string JKK_ER
		{
		  get {
				try {
					return currentRow["JKK_ER"].ToString();
				} catch{ return "";}}
				set { 
					currentRow["JKK_ER"] = value;
					param[GetParamSyntax()+"JKK_ER"]=value;}
		}
		
		public virtual string JKM_ER
		{
		  get {
				try {
					return currentRow["JKM_ER"].ToString();
				} catch{ return "";}}
				set { 
					currentRow["JKM_ER"] = value;
					param[GetParamSyntax()+"JKM_ER"]=value;}
		}	
		/// <summary>
		/// Column-name constants for indexing rows from GetDataSet. Each value is the column name,
		/// with EXPATRIATE as the one entry whose value differs from its constant name.
		/// </summary>
		public class ColumnNames
		{
			public const string EMP_NO = "EMP_NO";
			public const string EMP_NAME = "EMP_NAME";
			public const string FIRSTNAME = "FIRSTNAME";
			public const string MIDDLENAME = "MIDDLENAME";
			public const string SURNAME = "SURNAME";
			public const string QUALIFICATION_CODE = "QUALIFICATION_CODE";
			public const string EMP_ALIAS = "EMP_ALIAS";
			public const string BLOOD_TYPE = "BLOOD_TYPE";
			public const string FWL_TO_PR_DATE = "FWL_TO_PR_DATE";
			public const string DOB = "DOB";
			public const string SEX = "SEX";
			public const string MARITAL_STATUS = "MARITAL_STATUS";
			public const string SEX_TITLE = "SEX_TITLE";
			public const string DEPENDENT_CHILD = "DEPENDENT_CHILD";
			public const string RACE_CODE = "RACE_CODE";
			public const string NATIONAL_CODE = "NATIONAL_CODE";
			public const string RELIGION_CODE = "RELIGION_CODE";
			public const string OLD_IC = "OLD_IC";
			public const string NEW_IC = "NEW_IC";
			public const string PASSPORT_NO = "PASSPORT_NO";
			public const string PASSPORT_ISSUE_DATE = "PASSPORT_ISSUE_DATE";
			public const string PASSPORT_EXPIRE_DATE = "PASSPORT_EXPIRE_DATE";
			public const string PASSPORT_VALIDITY = "PASSPORT_VALIDITY";
			public const string IC_COLOR = "IC_COLOR";
			public const string IC_CHECK_NO = "IC_CHECK_NO";
			public const string PR_APPROVE_DATE = "PR_APPROVE_DATE";
			public const string PAY_GROUP = "PAY_GROUP";
			public const string MESSAGE1 = "MESSAGE1";
			public const string MESSAGE2 = "MESSAGE2";
			public const string IC_EXPIRED_DATE = "IC_EXPIRED_DATE";
			public const string SPOUSE_MARRIED_DATE = "SPOUSE_MARRIED_DATE";
			public const string E_PASS = "E_PASS";
			public const string DOBCTRY = "DOBCTRY";
			public const string HIRED_DATE = "HIRED_DATE";
			public const string ORI_HIRED_DATE = "ORI_HIRED_DATE";
			public const string SUPERVISORCODE = "SUPERVISORCODE";
			public const string SUPERVISORCODE2 = "SUPERVISORCODE2";
			public const string SUPERVISORNAME2 = "SUPERVISORNAME2";
			public const string SUPERVISORCODE3 = "SUPERVISORCODE3";
			public const string SUPERVISORNAME3 = "SUPERVISORNAME3";
			public const string CITIZEN_CODE = "CITIZEN_CODE";
			public const string CLASSIFICATION_CODE = "CLASSIFICATION_CODE";
			public const string EDUCATION_CODE = "EDUCATION_CODE";
			public const string PHOTOGRAPH = "PHOTOGRAPH";
			public const string HIDE_WAGE = "HIDE_WAGE";
			public const string PAY_TYPE = "PAY_TYPE";
			public const string MID_MTH_AMT = "MID_MTH_AMT";
			public const string MID_MTH_PERCENT = "MID_MTH_PERCENT";
			public const string BASE_WAGE = "BASE_WAGE";
			public const string INCREMENT = "INCREMENT";
			public const string FUND_AC_NO = "FUND_AC_NO";
			public const string FUND_LEVY = "FUND_LEVY";
			public const string BATCH_NO = "BATCH_NO";
			public const string INCOME_TAX_AC_NO = "INCOME_TAX_AC_NO";
			public const string IS_CHG_FUND = "IS_CHG_FUND";
			public const string CATEGORY = "CATEGORY";
			public const string WP_TYPE = "WP_TYPE";
			public const string EMP_PASS_ISSUE_DATE = "EMP_PASS_ISSUE_DATE";
			public const string EMP_PASS_EFFECTIVE = "EMP_PASS_EFFECTIVE";
			public const string WORKPERMIT_DURATION = "WORKPERMIT_DURATION";
			public const string EMP_PASS_EXPIRY = "EMP_PASS_EXPIRY";
			public const string EMP_PASS_CANCEL = "EMP_PASS_CANCEL";
			public const string RENEWAL = "RENEWAL";
			public const string TERMINATION_STATUS = "TERMINATION_STATUS";
			public const string TERMINATION_DATE = "TERMINATION_DATE";
			public const string IS_SEMI_MTH = "IS_SEMI_MTH";
			public const string LAST_PAYMENT_DATE = "LAST_PAYMENT_DATE";
			public const string BRANCH_CODE = "BRANCH_CODE";
			public const string LOCATION_CODE = "LOCATION_CODE";
			public const string EMP_PASS_AC_NO = "EMP_PASS_AC_NO";
			public const string BENEFIT_SCHEME = "BENEFIT_SCHEME";
			public const string LOCAL_CURR_CODE = "LOCAL_CURR_CODE";
			public const string FCURR_CODE = "FCURR_CODE";
			public const string STOP_STDATE = "STOP_STDATE";
			public const string STOP_ENDDATE = "STOP_ENDDATE";
			public const string NK_NO = "NK_NO";
			public const string RFUND_CODE1 = "RFUND_CODE1";
			public const string RFUND_CODE2 = "RFUND_CODE2";
			public const string HRS_WORK_PERYEAR = "HRS_WORK_PERYEAR";
			public const string DAY_WORK_PERWEEK = "DAY_WORK_PERWEEK";
			public const string NPLRATE_FMLR_CODE = "NPLRATE_FMLR_CODE";
			public const string IS_CP22A_OLD = "IS_CP22A_OLD";
			public const string FUND_INITIAL = "FUND_INITIAL";
			public const string JOB_GRADE_CODE = "JOB_GRADE_CODE";
			public const string DAYRATE_FMLR_CODE = "DAYRATE_FMLR_CODE";
			public const string SERVICE_CODE = "SERVICE_CODE";
			public const string SVS_PERIOD = "SVS_PERIOD";
			public const string SERVICE_POINT = "SERVICE_POINT";
			public const string POINT_AMT = "POINT_AMT";
			public const string SVS_PERCENT = "SVS_PERCENT";
			public const string LEAVE_SCHEME = "LEAVE_SCHEME";
			public const string VOLNTRY_DESC = "VOLNTRY_DESC";
			public const string EE_VOLNTRY_FUND = "EE_VOLNTRY_FUND";
			public const string ER_VOLNTRY_FUND = "ER_VOLNTRY_FUND";
			public const string FUND_CLASS = "FUND_CLASS";
			public const string STOP_IND = "STOP_IND";
			public const string TOTAL_SERVAMT = "TOTAL_SERVAMT";
			public const string BONUS_FACTOR = "BONUS_FACTOR";
			public const string CONFIRM_ON_DATE = "CONFIRM_ON_DATE";
			public const string CONFIRM_DUE_DATE = "CONFIRM_DUE_DATE";
			public const string SECTION_CODE = "SECTION_CODE";
			public const string COMPANYCODE = "COMPANYCODE";
			public const string COST_CENTRE_CODE = "COST_CENTRE_CODE";
			public const string CATEGORY_CODE = "CATEGORY_CODE";
			public const string DEPARTMENT_CODE = "DEPARTMENT_CODE";
			public const string BATCH_GROUP = "BATCH_GROUP";
			public const string EMPLOYER_CPF_REF = "EMPLOYER_CPF_REF";
			public const string JAMSOS_EE = "JAMSOS_EE";
			public const string JAMSOS_ER = "JAMSOS_ER";
			public const string JAMSOS_IT = "JAMSOS_IT";
			public const string TAX_STATUS = "TAX_STATUS";
			public const string JOB_TITLE_TAX = "JOB_TITLE_TAX";
			/// <summary>
			/// Maps to IS_EXPATRIATE, the same column the EXPATRIATE property reads and writes.
			/// </summary>
			public const string EXPATRIATE = "IS_EXPATRIATE";
			public const string JKN_EE = "JKN_EE";
			public const string JKN_ER = "JKN_ER";
			public const string JP_EE = "JP_EE";
			public const string JP_ER = "JP_ER";
			public const string JKK_ER = "JKK_ER";
			public const string JKM_ER = "JKM_ER";
			public const string RETIRE_AGE_DATE = "RETIRE_AGE_DATE";
		}
	}
}
