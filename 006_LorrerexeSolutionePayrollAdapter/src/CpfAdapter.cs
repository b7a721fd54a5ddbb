/*
 * Computes per-employee CPF contribution figures and returns them in one DataTable.
 * GenerateIRAS2026 stores its arguments in fields, opens a connection (optionally with a
 * transaction) and builds a parameterised employee filter. It then runs RunEngine1 and RunEngine2
 * in that order and commits or rolls back. RunEngine1 derives each employee's annual cap and
 * recomputes contributions period by period through DOCPF, CheckCPFgroup and CalculateCPF, which
 * hand values to each other through shared fields such as NCPFWAGE, the two percentages, CPFEE and
 * CPFER. RunEngine2 then adds allowance, refund, voluntary, overseas and bonus figures to the same
 * table rows.
 */
#region ○■□●《 Using 》●□■○ 
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using Lorrerex.DbUtil;

using Lorrerex.PayrollCore;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.eSolution.ePayroll.BO;
#endregion

namespace Lorrerex.eSolution.ePayroll.Adapters
{
	/// <summary>
	/// Every calculation step reads and writes instance fields rather than passing values, so one
	/// instance handles one run at a time. GenerateIRAS2026 reassigns the run inputs, the result
	/// tables and the filter parameters on each call.
	/// </summary>
	public class CpfAdapter
	{
		#region ○■□●《 Private Data Members 》●□■○  
		/// <summary>
		/// Handed to the _YTDEMPL, _EMPVOL and MESSAGELOG helpers so they work on the same
		/// connection as DB. _TRANSACTIONS stays null unless OpenDB was asked to begin a
		/// transaction.
		/// </summary>
		private IDbConnection _CONNECTIONS;
		private IDbTransaction _TRANSACTIONS;

		private Library lib;
		private MESSAGELOG MsgLog_Obj;

		/// <summary>
		/// Holds one summary row per employee, with TYPE 'C', from GetCalculateMain. RunEngine1 and
		/// RunEngine2 write their results into its columns, and UpdateBonusAndCPF may append rows
		/// of TYPE 'L'. GenerateIRAS2026 returns this table.
		/// </summary>
		private DataTable CALCULATEMAIN_TABLE;
		private DataTable CALCULATEMAIN_TABLE_DETAIL;

		/// <summary>
		/// Holds the IR8APARA rows stored under year 9998. Retrieve_BONUSP reads only its INCLUDE2
		/// column, from the first row.
		/// </summary>
		private DataTable ADSQRYTBLREFPARA;
		/// <summary>
		/// Holds the IR8APARA rows for NYEAR (and CO_REG when one is set). Its first row supplies
		/// the PAID_1997_1998, BONUS_PERIOD, INCLUDE1, INCLUDE2 and BONUS_PAID_1999 values used by
		/// RunEngine2 and Retrieve_BONUSP.
		/// </summary>
		private DataTable WWTABLEIR8APARA;
		private DataTable IR8APARA_TABLE;
		/// <summary>
		/// Holds the per-period YTDEMPL rows of the employee being processed. RunEngine1 reloads it
		/// for every employee.
		/// </summary>
		private DataTable YTDEMPL_TABLE;
		private DataTable YTDEMPL_CALCULATED_TABLE;

		/// <summary>
		/// When BonuSPToPeriod is not empty, it replaces the default end period (YEAR followed by
		/// 02) of the range that Retrieve_BONUSP reads.
		/// </summary>
		public String BonuSPFromPeriod = "";
		public String BonuSPToPeriod = "";
		#endregion


		#region ○■□●《 Managed Objects 》●□■○
		private myDBConnect _DB;
		private String sErrMsg;
		#endregion

		#region ○■□●《 Contructors    》●□■○

		#endregion

		#region ○■□●《 Public Properties 》●□■○
		public myDBConnect DB
		{
			get { return this._DB; }
			set { this._DB = value; }
		}
		/// <summary>
		/// Prefers the connection's own error text and falls back to the locally set message. The
		/// getter dereferences _DB, so DB must be assigned before ErrMsg is read.
		/// </summary>
		public String ErrMsg
		{
			get
			{
				if (!String.IsNullOrEmpty(this._DB.ErrMsg))
					return this._DB.ErrMsg;
				else
					return this.sErrMsg;
			}
			set
			{
				this.sErrMsg = value;
			}
		}
		#endregion


		#region ○■□●《 Private Properties 》●□■○
		/// <summary>
		/// Both rates are in percent, since CalculateCPF divides them by 100. CheckCPFPara or
		/// CheckCPFPara_NEW2007 sets them, and RunEngine1 resets them to 0 at the start of each
		/// employee.
		/// </summary>
		private Double _EMPER_PERCENTAGE;
		private Double _EMPEE_PERCENTAGE;
		/// <summary>
		/// Selects rows of the CPFNEW and CPFNEW2 rate tables by their YEAR column and controls
		/// which capping branch RunEngine1 takes. GenerateIRAS2026 derives it from the requested
		/// year.
		/// </summary>
		private Int32 _CPFYEAR;
		private String _CURRENTCYCLE;   // CYCLE : A / @ : NON-FINAL/FINAL
		private Double _PRYEAR;
		/// <summary>
		/// RunEngine1 resets this to 0 per employee. Its only use is inside the fixed-cap branch
		/// for CPFYEAR below 2004.
		/// </summary>
		private Double _NBONUS;
		private Int32 _CPFGROUP;
		private Double _NVOLER;
		private Double _NVOLEE;
		/// <summary>
		/// Holds the signed gap between the employee's capped additional wage and what was already
		/// paid. A positive value leads RunEngine1 into its "short" case, zero or negative into its
		/// "excess" case.
		/// </summary>
		private Double _NVARIANCE;
		/// <summary>
		/// Holds the annual total cap for the current employee, taken from GetCPFParameter(PERIOD2,
		/// "OWAW") and copied to the row's CPFCAPPING column.
		/// </summary>
		private Double _CPFCAPPING = 0;

		/// <summary>
		/// Holds the result of the most recent CalculateCPF call for one period's wage.
		/// CalculateCPF adds it into either the variance or the CPFEE/CPFER accumulators.
		/// </summary>
		private Double _EMPLOYEECPFPAY;
		private Double _EMPLOYERCPFPAY;
		/// <summary>
		/// Holds the wage base for the current period. RunEngine1 (or CheckCPFPara_NEW2007 for
		/// "cpf" calls) sets it, and CalculateCPF multiplies it by the percentages. DOCPF zeroes it
		/// for unrecognised fund levies.
		/// </summary>
		private Double _NCPFWAGE;
		private Double _AGEOFEMPLOYEE;
		/// <summary>
		/// Holds the running total of wage already counted against CPFMAX or the variance for the
		/// current employee. RunEngine1 resets it per employee and rounds it to 2 places before
		/// comparing it with CPFMAX.
		/// </summary>
		private Double _NACCUCPF;
		/// <summary>
		/// Holds the rate-table category chosen by DOCPF from FUND_LEVY and PR years. It is passed
		/// as CPF_CAT to GetCPFTable.
		/// </summary>
		private String _CFUND;
		private String _FUND_LEVY;
		private String _EMP_NO;
		/// <summary>
		/// These dates default to 01/01/1900 when the source column is empty. GetCPFParameter
		/// compares against that exact default to detect a missing termination or last payment
		/// date.
		/// </summary>
		private DateTime _TERMINATION_DATE;
		private DateTime _LAST_PAYMENT_DATE;
		private DateTime _PR_APPROVE_DATE;
		private DateTime _DOB;

		/// <summary>
		/// The "var" calls of CalculateCPF add into these two fields. RunEngine1 then combines them
		/// with the recorded and recomputed contributions to get the final variance written to
		/// VARIANCE_EE and VARIANCE_ER.
		/// </summary>
		private Double _EMPEEVARIANCE;
		private Double _EMPERVARIANCE;

		private Boolean _NOTROUND;
		private Boolean _ISZEROAMT;
		private String _IS_TAX;
		private Boolean _IS_IR21;
		private String _IS_ENCRYPT;
		private Int32 _NYEAR;
		private Int32 _NCALENDARDAY;
		private Boolean _ISTRUNC;
		private Boolean _EXCLUDEMEAL;
		private String _LAST_YEAR;

		/// <summary>
		/// GenerateIRAS2026 wraps the employee list in outer single quotes here.
		/// GetCompanyWithMostEmployees strips them again before splitting.
		/// </summary>
		private String _LIST_OF_EMPLOYEES;
		private String _PROFILECODE;
		private String _COUNTRY;
		private String _YEAR;
		private String _PERIOD1;
		private String _PERIOD2;
		/// <summary>
		/// When this is not blank, it is an explicit period list that replaces the PERIOD1..PERIOD2
		/// range in every period filter. BuildInList splits it on the quote-comma-quote separator,
		/// so "202401','202403" yields two periods.
		/// </summary>
		private String _PERIODIN = string.Empty;
		private String _EMPLOYEE_FILTER;
		private String _CO_REG = string.Empty;
		/// <summary>
		/// Holds the EMPLIST and EXCLEMP parameter values that go with _EMPLOYEE_FILTER. The
		/// GetCalculate* queries copy them into their own parameter dictionaries because the filter
		/// text refers to those names.
		/// </summary>
		private Dictionary<string, object> _FILTER_PARAMS = new Dictionary<string, object>();

		#endregion
		public Double NVARIANCE
		{
			get { return this._NVARIANCE; }
			set { this._NVARIANCE = value; }
		}

		public Double EMPLOYEECPFPAY
		{
			get { return this._EMPLOYEECPFPAY; }
			set { this._EMPLOYEECPFPAY = value; }
		}

		public Double EMPLOYERCPFPAY
		{
			get { return this._EMPLOYERCPFPAY; }
			set { this._EMPLOYERCPFPAY = value; }
		}

		public Double NCPFWAGE
		{
			get { return this._NCPFWAGE; }
			set { this._NCPFWAGE = value; }
		}

		public Double AGEOFEMPLOYEE
		{
			get { return this._AGEOFEMPLOYEE; }
			set { this._AGEOFEMPLOYEE = value; }
		}

		public Double NACCUCPF
		{
			get { return this._NACCUCPF; }
			set { this._NACCUCPF = value; }
		}

		public Double EMPER_PERCENTAGE
		{
			get { return this._EMPER_PERCENTAGE; }
			set { this._EMPER_PERCENTAGE = value; }
		}

		public Double EMPEE_PERCENTAGE
		{
			get { return this._EMPEE_PERCENTAGE; }
			set { this._EMPEE_PERCENTAGE = value; }
		}

		public Int32 CPFYEAR
		{
			get { return this._CPFYEAR; }
			set { this._CPFYEAR = value; }
		}

		public String CURRENTCYCLE
		{
			get { return this._CURRENTCYCLE; }
			set { this._CURRENTCYCLE = value; }
		}

		public Double PRYEAR
		{
			get { return this._PRYEAR; }
			set { this._PRYEAR = value; }
		}

		public Double NBONUS
		{
			get { return this._NBONUS; }
			set { this._NBONUS = value; }
		}

		public Int32 CPFGROUP
		{
			get { return this._CPFGROUP; }
			set { this._CPFGROUP = value; }
		}

		public Double NVOLER
		{
			get { return this._NVOLER; }
			set { this._NVOLER = value; }
		}

		public Double NVOLEE
		{
			get { return this._NVOLEE; }
			set { this._NVOLEE = value; }
		}

		public String CFUND
		{
			get { return this._CFUND; }
			set { this._CFUND = value; }
		}

		public String FUND_LEVY
		{
			get { return this._FUND_LEVY; }
			set { this._FUND_LEVY = value; }
		}

		public String EMP_NO
		{
			get { return this._EMP_NO; }
			set { this._EMP_NO = value; }
		}

		public DateTime TERMINATION_DATE
		{
			get { return this._TERMINATION_DATE; }
			set { this._TERMINATION_DATE = value; }
		}

		public DateTime LAST_PAYMENT_DATE
		{
			get { return this._LAST_PAYMENT_DATE; }
			set { this._LAST_PAYMENT_DATE = value; }
		}

		public DateTime PR_APPROVE_DATE
		{
			get { return this._PR_APPROVE_DATE; }
			set { this._PR_APPROVE_DATE = value; }
		}

		public DateTime DOB
		{
			get { return this._DOB; }
			set { this._DOB = value; }
		}

		public Double EMPEEVARIANCE
		{
			get { return this._EMPEEVARIANCE; }
			set { this._EMPEEVARIANCE = value; }
		}

		public Double EMPERVARIANCE
		{
			get { return this._EMPERVARIANCE; }
			set { this._EMPERVARIANCE = value; }
		}

		public Boolean NOTROUND
		{
			get { return this._NOTROUND; }
			set { this._NOTROUND = value; }
		}

		public Boolean ISZEROAMT
		{
			get { return this._ISZEROAMT; }
			set { this._ISZEROAMT = value; }
		}

		public String IS_TAX
		{
			get { return this._IS_TAX; }
			set { this._IS_TAX = value; }
		}

		public Boolean IS_IR21
		{
			get { return this._IS_IR21; }
			set { this._IS_IR21 = value; }
		}

		public String IS_ENCRYPT
		{
			get { return this._IS_ENCRYPT; }
			set { this._IS_ENCRYPT = value; }
		}

		public Int32 NYEAR
		{
			get { return this._NYEAR; }
			set { this._NYEAR = value; }
		}

		public Int32 NCALENDARDAY
		{
			get { return this._NCALENDARDAY; }
			set { this._NCALENDARDAY = value; }
		}

		public Boolean ISTRUNC
		{
			get { return this._ISTRUNC; }
			set { this._ISTRUNC = value; }
		}

		public Boolean EXCLUDEMEAL
		{
			get { return this._EXCLUDEMEAL; }
			set { this._EXCLUDEMEAL = value; }
		}

		public String LAST_YEAR
		{
			get { return this._LAST_YEAR; }
			set { this._LAST_YEAR = value; }
		}

		public String LIST_OF_EMPLOYEES
		{
			get { return this._LIST_OF_EMPLOYEES; }
			set { this._LIST_OF_EMPLOYEES = value; }
		}

		public String PROFILECODE
		{
			get { return this._PROFILECODE; }
			set { this._PROFILECODE = value; }
		}

		public String COUNTRY
		{
			get { return this._COUNTRY; }
			set { this._COUNTRY = value; }
		}

		public String YEAR
		{
			get { return this._YEAR; }
			set { this._YEAR = value; }
		}

		public String PERIOD1
		{
			get { return this._PERIOD1; }
			set { this._PERIOD1 = value; }
		}

		public String PERIOD2
		{
			get { return this._PERIOD2; }
			set { this._PERIOD2 = value; }
		}

		/// <summary>
		/// This property is read-only from outside. GenerateIRAS2026 builds the text it returns.
		/// </summary>
		public String EMPLOYEE_FILTER
		{
			get { return this._EMPLOYEE_FILTER; }
		}


		public Double CPFCAPPING
		{
			get { return this._CPFCAPPING; }
			set { this._CPFCAPPING = value; }
		}

		public String PERIODIN
		{
			get { return this._PERIODIN; }
			set { this._PERIODIN = value; }
		}

		public String CO_REG
		{
			get { return this._CO_REG; }
			set { this._CO_REG = value; }
		}

		/// <summary>
		/// Opens a new connection from the token's database, user, id and server, and optionally
		/// begins a transaction on it. The connection and transaction are copied into _CONNECTIONS
		/// and _TRANSACTIONS for the helper objects.
		/// </summary>
		public void OpenDB(Boolean bWithTrans, DbToken dbToken)
		{
			this.DB = new myDBConnect();
			this.DB.SDATABASE = dbToken.Database;
			this.DB.SUSER = dbToken.User;
			this.DB.SUSERID = dbToken.Id;
			this.DB.SSERVER = dbToken.Server;
			this.DB.SPARAMSYNTAX = "@";
			this.DB.OpenDB();
			_CONNECTIONS = this.DB.ActiveConnection;
			// The field is cleared first, so a transaction left from an earlier run is never
			// passed to the helpers when bWithTrans is false.
			_TRANSACTIONS = null;

			if (bWithTrans)
			{
				// The transaction is stored in both DB.dbTrans and DB.TRANSACTIONS. Commit and
				// Rollback end it once, through DB.TRANSACTIONS.
				this.DB.dbTrans = this._DB.dbConn.BeginTransaction();
				this.DB.TRANSACTIONS = this._DB.dbTrans;
				_TRANSACTIONS = this._DB.dbTrans;
			}
		}

		/// <summary>
		/// Reuses a connection the caller already opened. _TRANSACTIONS is set to null here, so the
		/// helper objects run without a transaction even if MyDB carries one.
		/// </summary>
		public void OpenDB(myDBConnect MyDB)
		{
			this.DB = MyDB;
			_CONNECTIONS = this.DB.ActiveConnection;
			_TRANSACTIONS = null;
		}

		public void CloseDB()
		{
			this.DB.CloseDB();
		}

		/// <summary>
		/// Returns true only if every commit call ran without an exception. DB.dbTrans is committed
		/// separately only when it is a different object from DB.TRANSACTIONS. Any exception is
		/// swallowed and reported as false.
		/// </summary>
		public Boolean Commit()
		{
			Boolean bRes = false;
			try
			{
				if (this.DB.TRANSACTIONS != null)
					this.DB.TRANSACTIONS.Commit();

				if (this.DB.dbTrans != null && !Object.ReferenceEquals(this.DB.dbTrans, this.DB.TRANSACTIONS))
					this.DB.dbTrans.Commit();
				bRes = true;
			}
			catch { }
			return bRes;
		}

		/// <summary>
		/// Mirrors Commit: it rolls back DB.TRANSACTIONS, then DB.dbTrans only if it is a distinct
		/// object. Exceptions are swallowed and reported as false.
		/// </summary>
		public Boolean Rollback()
		{
			Boolean bRes = false;
			try
			{
				if (this.DB.TRANSACTIONS != null)
					this.DB.TRANSACTIONS.Rollback();

				if (this.DB.dbTrans != null && !Object.ReferenceEquals(this.DB.dbTrans, this.DB.TRANSACTIONS))
					this.DB.dbTrans.Rollback();
				bRes = true;
			}
			catch { }
			return bRes;
		}

		/// <summary>
		/// This is the entry point. It derives CPFYEAR and NYEAR from year, stores the employee
		/// list, periods and flags in fields, builds the employee filter, and runs RunEngine1 then
		/// RunEngine2. On success it commits (when bWithTrans is set) and returns
		/// CALCULATEMAIN_TABLE; on failure it rolls back, closes the connection and rethrows.
		/// </summary>
		public DataTable GenerateIRAS2026(Boolean bWithTrans, DbToken dbToken, String countryName, String empNo, String ir8aAdjEmpList, String year, String cycle, String fromPeriod, String toPeriod, String batchIndicator, Boolean bIsIR21, String companyCode, String isEncrypt = "F", String PeriodIn = null)
		{
			String COUNTRY = countryName;
			String EMP_NO = empNo;
			String EXCLUDEDEMP = ir8aAdjEmpList;
			String YEAR = year;
			String ADDSEL = "";
			String CURRENTCYCLE = cycle;
			// YEAR must be numeric, since the branches below parse it with int.Parse. Worked
			// values: "2014" gives 2015, "2012" and "2013" give 2014, "2011" gives 2013, and 2015
			// or later gives the year plus one, so "2020" gives 2021.
			this.CPFYEAR = !String.IsNullOrEmpty(YEAR) ? Convert.ToInt32(YEAR) : DateTime.Now.Year;
			if (int.Parse(YEAR) >= (int.Parse("2014")) && int.Parse(YEAR) <= (int.Parse("2014")))
				this.CPFYEAR = 2015;
			if (int.Parse(YEAR) >= (int.Parse("2012")) && int.Parse(YEAR) <= (int.Parse("2013")))
				this.CPFYEAR = 2014;
			else if (int.Parse(YEAR) >= (int.Parse("2011")) && int.Parse(YEAR) <= (int.Parse("2011")))
				this.CPFYEAR = 2013;
			else if (int.Parse(YEAR) >= (int.Parse("2012")) && int.Parse(YEAR) <= (int.Parse("2012")))
				this.CPFYEAR = 2013;
			else if (int.Parse(YEAR) >= (int.Parse("2015")))
				this.CPFYEAR = Convert.ToInt16(this.CPFYEAR) + 1;
			else if (int.Parse(YEAR) >= (int.Parse("2011")) && int.Parse(YEAR) <= (int.Parse("2011")))
				this.CPFYEAR += 1;

			this.IS_ENCRYPT = isEncrypt;

			// An empty cycle defaults to "E". The cycle is passed only to the message log.
			this.CURRENTCYCLE = !String.IsNullOrEmpty(CURRENTCYCLE) ? CURRENTCYCLE : "E";
			this.NYEAR = !String.IsNullOrEmpty(YEAR) ? Convert.ToInt32(YEAR) : DateTime.Now.Year;

			// The employee list arrives with inner separators already in place. For example,
			// "E1','E2" becomes "'E1','E2'".
			LIST_OF_EMPLOYEES = "'" + EMP_NO + "'";
			this.IS_IR21 = bIsIR21;
			this.COUNTRY = COUNTRY;
			this.CALCULATEMAIN_TABLE = new DataTable();
			this.CALCULATEMAIN_TABLE_DETAIL = new DataTable();
			this.YEAR = YEAR;
			this.PERIOD1 = fromPeriod;
			this.PERIOD2 = toPeriod;
			// A null PeriodIn is stored as an empty string, so the later Trim() checks on PERIODIN
			// never see null.
			if (PeriodIn == null)
				this._PERIODIN = "";
			else
				this._PERIODIN = PeriodIn;

			this.lib = new Library();
			// A fresh dictionary per run keeps EMPLIST or EXCLEMP values from an earlier call out
			// of this run's queries.
			this._FILTER_PARAMS = new Dictionary<string, object>();

			try
			{
				// The connection must be opened before the filter is built, because BuildInList
				// calls DB.GetParamSyntax() on the DB this creates.
				OpenDB(bWithTrans, dbToken);

				if (String.IsNullOrEmpty(ADDSEL))
				{
					// Example with the "@" prefix: empNo "E1','E2" and an empty exclusion list
					// give "IN (@EMPLIST0, @EMPLIST1)" and "NOT IN(@EXCLEMP0)", with EXCLEMP0 set
					// to an empty string. The values themselves go into _FILTER_PARAMS.
					_EMPLOYEE_FILTER =
						" AND EMPLOYEE.EMP_NO IN (" + BuildInList(EMP_NO, "EMPLIST", this._FILTER_PARAMS) + ")"
						+ " AND EMPLOYEE.EMP_NO NOT IN(" + BuildInList(EXCLUDEDEMP, "EXCLEMP", this._FILTER_PARAMS) + ")";
				}
				else
				{
					_EMPLOYEE_FILTER = ADDSEL;
				}

				// RUN ENGINE 1
				RunEngine1(bWithTrans);

				// RUN ENGINE 2
				RunEngine2(bWithTrans, companyCode, false, batchIndicator);

				// The connection is committed before it is closed. The Boolean result of Commit is
				// not checked.
				if (bWithTrans) this.Commit();
				CloseDB();
			}
			catch (Exception ex)
			{
				// Rolls back and closes before rethrowing. The cause is kept as the inner
				// exception of a new exception with an empty message.
				if (bWithTrans) this.Rollback();
				CloseDB();
				throw new Exception("", ex);
			}

			// The table holds the 'C' summary rows plus any 'L' or 'C' rows that UpdateBonusAndCPF
			// appended.
			return (CALCULATEMAIN_TABLE);
		}


		/// <summary>
		/// For each summary row it works out the annual cap, CPFMAX and the variance against what
		/// was paid. It then walks the employee's YTDEMPL periods, recomputing contributions
		/// through DOCPF, and writes CPFMAX, BONUS, CEMPLOYEECPF/CEMPLOYERCPF, EXCESS_PERIOD and
		/// VARIANCE_EE/VARIANCE_ER back into the row.
		/// </summary>
		protected void RunEngine1(bool bWithTrans)
		{
			// All four tables use the same period range (or PERIODIN list) and the same
			// _EMPLOYEE_FILTER. The per-employee loop below iterates CALCULATEMAIN_TABLE.
			this.IR8APARA_TABLE = GetIR8APARA(bWithTrans, this.CO_REG);
			this.CALCULATEMAIN_TABLE = GetCalculateMain(bWithTrans, this.PERIOD1, this.PERIOD2, this._EMPLOYEE_FILTER, 'C');
			this.CALCULATEMAIN_TABLE_DETAIL = GetCalculateMainDetail(bWithTrans, this.PERIOD1, this.PERIOD2, this._EMPLOYEE_FILTER, 'C');
			this.YTDEMPL_CALCULATED_TABLE = GetCalculateYTDEMPL(bWithTrans, this.PERIOD1, this.PERIOD2, this._EMPLOYEE_FILTER);

			Boolean skipOWAWCalc;

			int i = 0;
			// A while loop is used so the early "continue" paths can advance i themselves. Each
			// path must increment i, or the loop repeats the same row.
			while (this.CALCULATEMAIN_TABLE != null && i < this.CALCULATEMAIN_TABLE.Rows.Count)
			{
				DataRow curRow = this.CALCULATEMAIN_TABLE.Rows[i];

				// This.EMP_NO must be set here, before GetOWAWWage and DOCPF run, because both
				// read the field instead of taking the employee as an argument.
				this.EMP_NO = (curRow["EMP_NO"] != null && !String.IsNullOrEmpty(curRow["EMP_NO"].ToString()) ? curRow["EMP_NO"].ToString().Trim() : "");
				this.TERMINATION_DATE = ((curRow["TERMINATION_DATE"] != null && !String.IsNullOrEmpty(curRow["TERMINATION_DATE"].ToString())) ? Convert.ToDateTime(curRow["TERMINATION_DATE"].ToString()) : Convert.ToDateTime("01/01/1900"));
				this.LAST_PAYMENT_DATE = ((curRow["LAST_PAYMENT_DATE"] != null && !String.IsNullOrEmpty(curRow["LAST_PAYMENT_DATE"].ToString())) ? Convert.ToDateTime(curRow["LAST_PAYMENT_DATE"].ToString()) : Convert.ToDateTime("01/01/1900"));
				this.PR_APPROVE_DATE = ((curRow["PR_APPROVE_DATE"] != null && !String.IsNullOrEmpty(curRow["PR_APPROVE_DATE"].ToString())) ? Convert.ToDateTime(curRow["PR_APPROVE_DATE"].ToString()) : Convert.ToDateTime("01/01/1900"));
				this.DOB = ((curRow["DOB"] != null && !String.IsNullOrEmpty(curRow["DOB"].ToString())) ? Convert.ToDateTime(curRow["DOB"].ToString()) : Convert.ToDateTime("01/01/1900"));

				// Each numeric column falls back to 0 when it is empty or not numeric under
				// NumberStyles.Float. The summary query returns many of these columns as '0' text
				// literals, so the values are read through ToString and Convert.
				this.EMPEEVARIANCE = ((curRow["EMPEEVARIANCE"] != null && !String.IsNullOrEmpty(curRow["EMPEEVARIANCE"].ToString()) && lib.isNumeric(curRow["EMPEEVARIANCE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(curRow["EMPEEVARIANCE"].ToString()) : 0);
				this.EMPERVARIANCE = ((curRow["EMPERVARIANCE"] != null && !String.IsNullOrEmpty(curRow["EMPERVARIANCE"].ToString()) && lib.isNumeric(curRow["EMPERVARIANCE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(curRow["EMPERVARIANCE"].ToString()) : 0);
				Double CPFAWWAGE = ((curRow["CPFAWWAGE"] != null && !String.IsNullOrEmpty(curRow["CPFAWWAGE"].ToString()) && lib.isNumeric(curRow["CPFAWWAGE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(curRow["CPFAWWAGE"].ToString()) : 0);
				Double CPFOWWAGE = ((curRow["CPFOWWAGE"] != null && !String.IsNullOrEmpty(curRow["CPFOWWAGE"].ToString()) && lib.isNumeric(curRow["CPFOWWAGE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(curRow["CPFOWWAGE"].ToString()) : 0);
				Double CPFMAX = ((curRow["CPFMAX"] != null && !String.IsNullOrEmpty(curRow["CPFMAX"].ToString()) && lib.isNumeric(curRow["CPFMAX"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(curRow["CPFMAX"].ToString()) : 0);
				Double PAID = ((curRow["PAID"] != null && !String.IsNullOrEmpty(curRow["PAID"].ToString()) && lib.isNumeric(curRow["PAID"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(curRow["PAID"].ToString()) : 0);
				String FUND_LEVY = (curRow["FUND_LEVY"] != null && !String.IsNullOrEmpty(curRow["FUND_LEVY"].ToString()) ? curRow["FUND_LEVY"].ToString().Trim() : "");
				Double VARIANCE = ((curRow["VARIANCE"] != null && !String.IsNullOrEmpty(curRow["VARIANCE"].ToString()) && lib.isNumeric(curRow["VARIANCE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(curRow["VARIANCE"].ToString()) : 0);
				Double BONUS = ((curRow["BONUS"] != null && !String.IsNullOrEmpty(curRow["BONUS"].ToString()) && lib.isNumeric(curRow["BONUS"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(curRow["BONUS"].ToString()) : 0);
				Double CEMPLOYEECPF = ((curRow["CEMPLOYEECPF"] != null && !String.IsNullOrEmpty(curRow["CEMPLOYEECPF"].ToString()) && lib.isNumeric(curRow["CEMPLOYEECPF"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(curRow["CEMPLOYEECPF"].ToString()) : 0);
				Double CEMPLOYERCPF = ((curRow["CEMPLOYERCPF"] != null && !String.IsNullOrEmpty(curRow["CEMPLOYERCPF"].ToString()) && lib.isNumeric(curRow["CEMPLOYERCPF"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(curRow["CEMPLOYERCPF"].ToString()) : 0);
				Double CPFOWLIMIT = ((curRow["CPFOWLIMIT"] != null && !String.IsNullOrEmpty(curRow["CPFOWLIMIT"].ToString()) && lib.isNumeric(curRow["CPFOWLIMIT"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(curRow["CPFOWLIMIT"].ToString()) : 0);

				// INIT globals
				this.NBONUS = 0;
				// These are reset per employee so the previous employee's cap and variance do not
				// carry into this row.
				this.NVARIANCE = 0;
				this.CPFCAPPING = 0;

				// CPF CAPPING OW
				if (this.CPFYEAR >= 2004)
				{
					// The cap comes from the last period of the range, and TERMINATION_DATE and
					// LAST_PAYMENT_DATE (set just above) matter for periods 201109 to 201112. For
					// example, PERIOD2 202412 gives a cap of 102000. With 202401..202412 at 6800
					// each, CPFOWLIMIT is 81600.
					this.CPFCAPPING = GetCPFParameter(this.PERIOD2, "OWAW");
					curRow["CPFCAPPING"] = this.CPFCAPPING;
					CPFOWLIMIT = GetOWAWWage(this.PERIOD1, this.PERIOD2);
					curRow["CPFOWLIMIT"] = CPFOWLIMIT;

					// An employee whose total AW and OW wage is below the cap is skipped. The row
					// keeps the CPFCAPPING and CPFOWLIMIT just written, and its other result
					// columns stay as loaded.
					if ((CPFAWWAGE + CPFOWWAGE) < this.CPFCAPPING)
					{
						i++;
						continue;
					}

					// CPFMAX is the room left for additional wage, and the variance is the smaller
					// of CPFMAX and CPFAWWAGE minus PAID. Example: cap 102000 and OW limit 81600
					// give CPFMAX 20400. With AW 25000 and PAID 25000, NVARIANCE = 20400 - 25000 =
					// -4600.
					CPFMAX = Convert.ToDouble(Convert.ToDecimal(this.CPFCAPPING - CPFOWLIMIT));
					if (CPFMAX < CPFAWWAGE)
						this.NVARIANCE = CPFMAX - PAID;
					else
						this.NVARIANCE = CPFAWWAGE - PAID;
				}
				// CPF CAPPING AW
				else
				{
					// For CPFYEAR below 2004 the cap is a fixed 100000 and CPFMAX is 100000 less
					// the OW wage. When the OW wage exceeds 72000, CPFMAX becomes 0.
					curRow["CPFCAPPING"] = 100000;

					if ((this.NBONUS + CPFAWWAGE + CPFOWWAGE) < 100000)
					{
						i++;
						continue;
					}

					if (CPFOWWAGE > 72000) CPFMAX = 0.0 * CPFOWWAGE; else CPFMAX = 100000 - CPFOWWAGE;

					if (CPFMAX < CPFAWWAGE)
						this.NVARIANCE = CPFMAX - PAID + this.NBONUS;
					else
						this.NVARIANCE = CPFAWWAGE - PAID;
				}

				// The local VARIANCE decides the case for the whole employee: greater than 0 is
				// "short", anything else is "excess". The accumulators below are zeroed so each
				// employee starts clean.
				VARIANCE = this.NVARIANCE;
				this.EMPLOYEECPFPAY = 0;
				this.EMPLOYERCPFPAY = 0;
				this.EMPERVARIANCE = 0;
				this.EMPER_PERCENTAGE = 0;
				this.EMPEE_PERCENTAGE = 0;
				// This flag ensures that only the first period that pushes NACCUCPF past CPFMAX
				// uses the overshoot amount as its wage base.
				skipOWAWCalc = true;
				String caseScenario = "";	//for cpf 
				this.NACCUCPF = 0;



				// READ EMPLOYEE_OW
				YTDEMPL_TABLE = GetYTDEMPLEmployee(EMP_NO, PERIOD1, PERIOD2);

				String YTD_PERIOD = string.Empty;
				double NSUMOFAW = 0, NSUMOFOW = 0;
				double TOTAL_BONUS = 0;
				double TOTAL_AW = 0;
				double TOTAL_OW = 0;

				double GT_YTD_PAID = 0;

				this.CPFEE = 0;
				this.CPFER = 0;
				Double SUMOFEMPLOYEECPF = 0;
				Double SUMOFEMPLOYERCPF = 0;
				String EXCESSPERIOD = String.Empty;

				// The loop walks the employee's YTDEMPL rows loaded just above. The rows come from
				// _YTDEMPL.LoadForOWLimtOnly with the same EMP_NO, PERIOD1, PERIOD2 and PERIODIN.
				for (int j = 0; j < YTDEMPL_TABLE.Rows.Count; j++)
				{
					DataRow ytdRow = YTDEMPL_TABLE.Rows[j];

					// A missing PERIOD falls back to the current year and month, for example
					// 202406. Later code takes Substring(4, 2) and CalcAge needs at least six
					// characters.
					YTD_PERIOD = (ytdRow["PERIOD"] != null && !String.IsNullOrEmpty(ytdRow["PERIOD"].ToString()) ? ytdRow["PERIOD"].ToString() : System.DateTime.Now.Year.ToString() + System.DateTime.Now.Month.ToString().PadLeft(2, '0'));
					TOTAL_BONUS = ((curRow["BONUS"] != null && !String.IsNullOrEmpty(curRow["BONUS"].ToString()) && lib.isNumeric(curRow["BONUS"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(curRow["BONUS"].ToString()) : 0);
					// NSUMOFAW holds the row's EMPLOYEECPF and NSUMOFOW its EMPLOYERCPF. Both are
					// added into the running CEMPLOYEECPF and CEMPLOYERCPF totals that are written
					// back to the summary row.
					NSUMOFAW = ((ytdRow["EMPLOYEECPF"] != null && !String.IsNullOrEmpty(ytdRow["EMPLOYEECPF"].ToString()) && lib.isNumeric(ytdRow["EMPLOYEECPF"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(ytdRow["EMPLOYEECPF"].ToString()) : 0);
					NSUMOFOW = ((ytdRow["EMPLOYERCPF"] != null && !String.IsNullOrEmpty(ytdRow["EMPLOYERCPF"].ToString()) && lib.isNumeric(ytdRow["EMPLOYERCPF"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(ytdRow["EMPLOYERCPF"].ToString()) : 0);
					TOTAL_AW = ((ytdRow["CPFAWWAGE"] != null && !String.IsNullOrEmpty(ytdRow["CPFAWWAGE"].ToString()) && lib.isNumeric(ytdRow["CPFAWWAGE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(ytdRow["CPFAWWAGE"].ToString()) : 0);
					TOTAL_OW = ((ytdRow["ACTUAL_AW_PAID"] != null && !String.IsNullOrEmpty(ytdRow["ACTUAL_AW_PAID"].ToString()) && lib.isNumeric(ytdRow["ACTUAL_AW_PAID"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(ytdRow["ACTUAL_AW_PAID"].ToString()) : 0);
					// Holds the cumulative ACTUAL_AW_PAID across periods so far, used to find the
					// first period where payments exceeded CPFMAX.
					GT_YTD_PAID += TOTAL_OW;
					this.CPFGROUP = 0;


					BONUS += TOTAL_BONUS;
					CEMPLOYEECPF += NSUMOFAW;
					CEMPLOYERCPF += NSUMOFOW;

					// These are the employee's recorded totals from the summary row. They are the
					// same on every iteration and are used only after the loop.
					SUMOFEMPLOYEECPF = Convert.ToDouble(curRow["SUMOFEMPLOYEECPF"]);
					SUMOFEMPLOYERCPF = Convert.ToDouble(curRow["SUMOFEMPLOYERCPF"]);

					// In the "short" case the wage base is TOTAL_AW minus PAID, capped so the
					// running total does not pass the variance. Example: VARIANCE 3000, NACCUCPF
					// 2000 and NCPFWAGE 1500 give 3000 - 3500 < 0, so NCPFWAGE becomes 1000.
					if (VARIANCE > 0)
					{
						this.NCPFWAGE = TOTAL_AW + BONUS - (PAID + BONUS);
						if ((VARIANCE - (NACCUCPF + NCPFWAGE)) < 0)
							this.NCPFWAGE = VARIANCE - NACCUCPF;   // BALANCE
						this.NACCUCPF += NCPFWAGE;

						caseScenario = "short";
					}
					else
					{
						// In the "excess" case each period's base is PAID + BONUS. PAID is zeroed
						// after the first period, so later periods count only BONUS.
						caseScenario = "excess";

						if (YTD_PERIOD.Substring(4, 2) == "12")
							this.NCPFWAGE = PAID + BONUS;
						else
							this.NCPFWAGE = PAID + BONUS;

						//if exceeded cpf max
						if ((CPFMAX - GT_YTD_PAID) < 0 && EXCESSPERIOD == string.Empty)
						{
							// Records the first period in which cumulative ACTUAL_AW_PAID exceeds
							// CPFMAX. Example: CPFMAX 20400 with 12000 paid in 202403 and 10000 in
							// 202406 sets EXCESSPERIOD to 202406.
							EXCESSPERIOD = YTD_PERIOD;
						}

						// Trace with CPFMAX 20400, PAID 25000 and BONUS 0: the first row has
						// NCPFWAGE 25000, which passes CPFMAX, so the base becomes 25000 - 20400 =
						// 4600, the amount paid above the cap. NACCUCPF then becomes 25000.
						if ((CPFMAX - (NACCUCPF + NCPFWAGE)) < 0)
						{
							if (skipOWAWCalc == true)
							{
								skipOWAWCalc = false;
								this.NCPFWAGE = (NACCUCPF + NCPFWAGE) - CPFMAX;
							}
							else
							{
								if (YTD_PERIOD.Substring(4, 2) == "12")
									this.NCPFWAGE = PAID + BONUS;
								else
									this.NCPFWAGE = PAID + BONUS;
							}

							NACCUCPF = NACCUCPF + PAID + BONUS;
						}
						else
						{
							NACCUCPF += NCPFWAGE;
						}

						// The overshoot is run through CalculateCPF as "var", adding its employee
						// and employer share into EMPEEVARIANCE and EMPERVARIANCE. Nothing is
						// added when the base is 0 or the variance is exactly 0.
						if (this.NCPFWAGE > 0 && VARIANCE != 0.0)
							DOCPF(YTD_PERIOD, FUND_LEVY, bWithTrans, ytdRow, "var");

						PAID = 0;
					}
					// Every period is also run as "cpf" to rebuild CPFEE and CPFER. For periods
					// from 200707, CheckCPFPara_NEW2007 replaces NCPFWAGE with that period's
					// capped OW plus actual AW before CalculateCPF.
					DOCPF(YTD_PERIOD, FUND_LEVY, bWithTrans, ytdRow, "cpf");

					NCPFWAGE = 0;
					// NCPFWAGE is zeroed first, so in the "short" case this stops the walk once
					// NACCUCPF alone exceeds the variance.
					if ((VARIANCE - (NACCUCPF + NCPFWAGE)) < 0 && VARIANCE > 0)
					{
						break;
					}
				}

				// Example: recorded employee CPF 5000, accumulated variance 300 and recomputed
				// CPFEE 4800 give EMPEEVARIANCE = 5000 + 300 - 4800 = 500. An employee with no YTD
				// rows keeps both recorded totals at 0.
				SUMOFEMPLOYEECPF += this.EMPEEVARIANCE;
				SUMOFEMPLOYERCPF += this.EMPERVARIANCE;

				this.EMPEEVARIANCE = SUMOFEMPLOYEECPF - CPFEE;
				this.EMPERVARIANCE = SUMOFEMPLOYERCPF - CPFER;


				// A zero starting variance means nothing was over or under, so both shares are
				// cleared regardless of the recomputation.
				if (VARIANCE == 0)
				{
					EMPEEVARIANCE = 0;
					EMPERVARIANCE = 0;
				}

				// Holds the combined employee and employer variance, used for the tolerance test
				// below.
				VARIANCE = EMPEEVARIANCE + EMPERVARIANCE;

				// NACCUCPF is rounded to 2 places before the equality test so that small
				// floating-point residue does not stop an exact match with CPFMAX.
				NACCUCPF = Math.Round(NACCUCPF, 2);
				if (CPFMAX == NACCUCPF)
				{
					EMPEEVARIANCE = 0;
					EMPERVARIANCE = 0;
				}

				// A combined difference of 1 to 3 in either direction is treated as rounding and
				// cleared. Otherwise, in the "short" case, both shares change sign so an
				// under-contribution is stored as negative.
				if (Math.Abs(VARIANCE) >= 1 && Math.Abs(VARIANCE) <= 3)
				{
					EMPEEVARIANCE = 0;
					EMPERVARIANCE = 0;
				}
				else if (caseScenario == "short")
				{
					// The sign flip applies only in the "short" case and only when the tolerance
					// band above did not clear the shares.
					EMPEEVARIANCE *= (-1);
					EMPERVARIANCE *= (-1);
				}

				if (caseScenario == "excess")
				{
					if (VARIANCE > 0) VARIANCE *= (-1);
				}

				// VARIANCE stores the signed NVARIANCE, while the NVARIANCE column holds only the
				// excess magnitude. For example, -4600 becomes 4600, and any positive value
				// becomes 0.
				curRow["VARIANCE"] = NVARIANCE;
				curRow["NVARIANCE"] = (NVARIANCE < 0 ? (NVARIANCE * -1) : 0);
				curRow["EXCESS_PERIOD"] = EXCESSPERIOD;
				curRow["CPFMAX"] = CPFMAX;
				curRow["BONUS"] = BONUS;
				curRow["CEMPLOYEECPF"] = CEMPLOYEECPF;
				curRow["CEMPLOYERCPF"] = CEMPLOYERCPF;

				curRow["VARIANCE_EE"] = this.EMPEEVARIANCE;
				curRow["VARIANCE_ER"] = this.EMPERVARIANCE;
				// AcceptChanges marks the edits as unchanged, so the row states do not show these
				// computed values as pending changes.
				this.CALCULATEMAIN_TABLE.AcceptChanges();

				i++;
			}
		}




		/// <summary>
		/// Picks the rate-table category for one period and runs CheckCPFgroup with it.
		/// CheckCPFgroup then calls CalculateCPF, which adds into the variance accumulators for
		/// "var" or into CPFEE/CPFER for "cpf".
		/// </summary>
		private void DOCPF(String YTD_PERIOD, String FUND_LEVY, bool bWithTrans, DataRow drYTD, String bCalVar)
		{
			// Age is computed at the period being processed, so one employee can fall into
			// different age bands across the year.
			AGEOFEMPLOYEE = CalcAge(DOB, YTD_PERIOD);

			// CLASS1 maps to category "S", and COW, CSM, NPE and PEN are used as they are. Any
			// levy not handled below sets NCPFWAGE to 0 and computes nothing, so that period adds
			// no contribution.
			if ((FUND_LEVY == "CLASS1") || (FUND_LEVY == "COW") ||
				(FUND_LEVY == "CSM") || (FUND_LEVY == "NPE") || FUND_LEVY == "PEN")
			{
				if (FUND_LEVY == "CLASS1")
					CFUND = "S";
				else
					CFUND = FUND_LEVY;
				CheckCPFgroup(bWithTrans, CFUND, YTD_PERIOD, drYTD, bCalVar);
			}
			else if (FUND_LEVY == "PR_ER")
			{
				// PR years are counted from PR_APPROVE_DATE to the period. Up to 1 year gives
				// PR1_ER, over 1 and up to 2 gives PR2_ER, and later gives PR3. A missing approval
				// date defaults to 1900, which lands in PR3.
				this.PRYEAR = GetPRYear(this.PR_APPROVE_DATE, YTD_PERIOD);
				if (PRYEAR <= 1) CFUND = "PR1_ER";
				else if ((PRYEAR > 1) && (PRYEAR <= 2)) CFUND = "PR2_ER";
				else CFUND = "PR3";
				CheckCPFgroup(bWithTrans, CFUND, YTD_PERIOD, drYTD, bCalVar);
			}
			else if (FUND_LEVY == "PR")
			{
				// CPFGROUP is set to 4 before the lookup. CheckCPFPara and CheckCPFPara_NEW2007
				// also set it to 4 when the wage passes their threshold.
				CPFGROUP = 4;

				this.PRYEAR = GetPRYear(this.PR_APPROVE_DATE, YTD_PERIOD);

				// The PR branch uses the same 1- and 2-year boundaries as PR_ER but with the PR1
				// and PR2 categories. Beyond 2 years both branches share PR3.
				if (PRYEAR <= 1) CFUND = "PR1";
				else if ((PRYEAR > 1) && (PRYEAR <= 2)) CFUND = "PR2";
				else CFUND = "PR3";
				CheckCPFgroup(bWithTrans, CFUND, YTD_PERIOD, drYTD, bCalVar);
			}
			else
				NCPFWAGE = 0;

		}

		/// <summary>
		/// Works on a copy of the summary rows. For each employee it totals allowances flagged
		/// IS_TAX "2" into BONUS, then writes CPFEE, VARIANCE, VOLEMPEE, VOLEMPER and
		/// OVERSEA_CONT_EE into CALCULATEMAIN_TABLE, and runs Retrieve_BONUSP when IR8APARA rows
		/// exist.
		/// </summary>
		protected void RunEngine2(bool bWithTrans, String CompanyCode, Boolean IsCpfMax, String BatchInd)
		{
			double XAMT = 0;
			double EE_CPF = 0, EE_EXTRA = 0, EE_SUPP = 0, EE_VOL = 0;
			double OVERSEA_CONT_EE = 0;
			// The loop iterates the copy because UpdateBonusAndCPF can append rows to
			// CALCULATEMAIN_TABLE. Appended rows go to the end, so index i still addresses the
			// same employee in both tables.
			DataTable tempTable = CALCULATEMAIN_TABLE.Copy();
			DataTable TABLE_HTRX = new DataTable();
			DataTable TABLE_AL = new DataTable();

			// One parameter dictionary is reused across employees. EMP_NO and ALLOW_CODE are
			// overwritten each time, and BuildInList rewrites the PERIODIN entries.
			Dictionary<string, Object> _htPara = new Dictionary<string, Object>();
			_htPara.Add("EMP_NO", "");
			_htPara.Add("PERIOD1", PERIOD1);
			_htPara.Add("PERIOD2", PERIOD2);
			_htPara.Add("YEAR", YEAR);
			_htPara.Add("ALLOW_CODE", "");
			this.NOTROUND = false;
			this.ISZEROAMT = false;
			// IR21 runs use "EA_IRA" and others "IS_TAX". The value is kept in the IS_TAX field
			// for the run.
			this.IS_TAX = (this.IS_IR21 ? "EA_IRA" : "IS_TAX");
			// Example: NYEAR 2024 is a leap year, so NCALENDARDAY is 366; for 2025 it is 365.
			this.NCALENDARDAY = (DateTime.IsLeapYear(this.NYEAR) ? 366 : 365);
			this.ISTRUNC = false;
			this.EXCLUDEMEAL = false;
			this.LAST_YEAR = Convert.ToString(this.NYEAR - 1);
			// An existing log object is kept, so repeated runs on one instance reuse it. A new one
			// is bound to the current connection and transaction.
			this.MsgLog_Obj = (this.MsgLog_Obj == null ? new MESSAGELOG(_CONNECTIONS, _TRANSACTIONS) : this.MsgLog_Obj);

			// OPEN TABLE ADSOFTQUERYTABLEREF
			ADSQRYTBLREFPARA = GetIR8APARA9999(bWithTrans, 9998);

			// The IR8APARA rows for the year are filtered by CO_REG when it is not empty. CO_REG
			// defaults to an empty string, which gives the unfiltered form.
			WWTABLEIR8APARA = GetIR8APARA(bWithTrans, this.NYEAR, CO_REG);

			// The company-code lookup is used only when IsCpfMax is set and the year lookup
			// returned nothing.
			if (IsCpfMax == true && (WWTABLEIR8APARA == null || WWTABLEIR8APARA.Rows.Count == 0))
			{
				WWTABLEIR8APARA = GetIR8APARAByComp(bWithTrans, CompanyCode);
			}

			// The profile code comes from the company holding the most listed employees and the
			// run's country. An empty result skips the PAYPARA1 check.
			DataTable CO_DATA = GetCompanyWithMostEmployees(bWithTrans, LIST_OF_EMPLOYEES);
			PROFILECODE = (CO_DATA != null && CO_DATA.Rows.Count > 0 && CO_DATA.Rows[0]["COMPANYCODE"] != null ? GetProfileCode(bWithTrans, CO_DATA.Rows[0]["COMPANYCODE"].ToString(), COUNTRY) : "");

			string BonuSPData = "";
			String LAST_PERIOD = "190001";

			// A missing PAYPARA1 row for the profile is logged only. Processing continues either
			// way.
			if (!String.IsNullOrEmpty(PROFILECODE))
			{
				DataTable PAYPARA1_TABLES = GetPAYPARA1(bWithTrans, PROFILECODE);
				if (PAYPARA1_TABLES.Rows.Count <= 0)
				{
					MsgLog_Obj.LogThis("UNABLE TO LOCATE COMPANY YEAR DATABASE!", 0, "IRAS ADAPTER", NYEAR + "01-12", CURRENTCYCLE, "PAYPARA1", "IRAS");
				}
			}

			if ((WWTABLEIR8APARA == null || WWTABLEIR8APARA.Rows.Count <= 0) && IsCpfMax == false)
			{
				MsgLog_Obj.LogThis("UNABLE TO LOCATE IR8APARA DATABASE!", 0, "IRAS ADAPTER", NYEAR + "01-12", CURRENTCYCLE, "PAYPARA1", "IRAS");
			}
			if (WWTABLEIR8APARA != null & WWTABLEIR8APARA.Rows.Count > 0)
			{
				// PAID_1997_1998 becomes BonuSPData. LAST_PERIOD takes BONUS_PERIOD only when
				// PAID_1997_1998 is non-empty and otherwise stays "190001".
				BonuSPData = ((WWTABLEIR8APARA != null) && (WWTABLEIR8APARA.Rows.Count >= 0) && (WWTABLEIR8APARA.Rows[0]["PAID_1997_1998"] != null) && (!String.IsNullOrEmpty(WWTABLEIR8APARA.Rows[0]["PAID_1997_1998"].ToString())) ? WWTABLEIR8APARA.Rows[0]["PAID_1997_1998"].ToString() : "");
				LAST_PERIOD = ((WWTABLEIR8APARA != null) && (WWTABLEIR8APARA.Rows.Count >= 0) && (WWTABLEIR8APARA.Rows[0]["BONUS_PERIOD"] != null) && (!String.IsNullOrEmpty(WWTABLEIR8APARA.Rows[0]["PAID_1997_1998"].ToString())) ? WWTABLEIR8APARA.Rows[0]["BONUS_PERIOD"].ToString() : "190001");
			}

			// Each employee's allowance total XAMT starts at 0 and goes into the 'C' row's BONUS
			// through UpdateBonusAndCPF.
			for (int i = 0; i < tempTable.Rows.Count; i++)
			{
				DataRow drm = tempTable.Rows[i];

				_htPara["EMP_NO"] = (drm["EMP_NO"].ToString().Trim());
				XAMT = 0;
				// Sums AMT_EE per employee, period and paycode for ALLOW transactions, using the
				// PERIODIN list when set or else PERIOD1..PERIOD2.
				String STRSQL = "SELECT P_HTRX.EMPCODE, P_HTRX.PAYCODE, P_HTRX.PERIOD, COALESCE(SUM(" + Query.Decrypt("P_HTRX.AMT_EE", IS_ENCRYPT) + "), 0)  AS AMOUNT  FROM  P_HTRX " +
								"WHERE " + (this.PERIODIN.ToString().Trim() != "" ? "P_HTRX.PERIOD IN (" + BuildInList(this._PERIODIN, "PERIODIN", _htPara) + ")" : "P_HTRX.PERIOD BETWEEN " + DB.GetParamSyntax() + "PERIOD1 AND " + DB.GetParamSyntax() + "PERIOD2") +
								" AND P_HTRX.EMPCODE = " + DB.GetParamSyntax() + "EMP_NO AND P_HTRX.TRANSTYPE='ALLOW' " +
								" GROUP BY P_HTRX.EMPCODE, P_HTRX.PERIOD , P_HTRX.PAYCODE ORDER BY P_HTRX.EMPCODE, P_HTRX.PERIOD , P_HTRX.PAYCODE ";

				DB.FillTable(STRSQL, bWithTrans, ref TABLE_HTRX, _htPara);
				for (int j = 0; ((TABLE_HTRX != null) && (j < TABLE_HTRX.Rows.Count)); j++)
				{
					DataRow dtr = TABLE_HTRX.Rows[j];
					_htPara["ALLOW_CODE"] = (dtr["PAYCODE"] != null && !String.IsNullOrEmpty(dtr["PAYCODE"].ToString()) ? dtr["PAYCODE"].ToString().Trim() : "");
					// Looks up the allowance definition for the paycode in the run YEAR. Only the
					// first matching row is read.
					STRSQL = "SELECT TOP 1 * FROM ALLOWNCE WHERE ALLOW_CODE = " + DB.GetParamSyntax() + "ALLOW_CODE AND [YEAR] = " + DB.GetParamSyntax() + "YEAR ";
					DB.FillTable(STRSQL, bWithTrans, ref TABLE_AL, _htPara);
					// Only allowances whose IS_TAX column is "2" are counted. Paycodes without an
					// ALLOWNCE row for the year are skipped.
					if (TABLE_AL != null && TABLE_AL.Rows.Count > 0 && !String.IsNullOrEmpty(TABLE_AL.Rows[0]["IS_TAX"].ToString()) && TABLE_AL.Rows[0]["IS_TAX"].ToString() == "2")
					{
						if (BonuSPData == "T")
						{
							// When BonuSPData is "T", only periods after LAST_PERIOD count. For
							// example, with LAST_PERIOD 202403, a 202405 amount is added and a
							// 202402 amount is skipped. Otherwise every period counts.
							if ((Convert.ToInt32(dtr["PERIOD"].ToString()) > Convert.ToInt32(LAST_PERIOD)))
							{
								XAMT += Convert.ToDouble(TABLE_HTRX.Rows[j]["AMOUNT"].ToString());
							}
						}
						else
						{
							XAMT += Convert.ToDouble(TABLE_HTRX.Rows[j]["AMOUNT"].ToString());
						}
					}
				}

				UpdateBonusAndCPF("C", drm["EMP_NO"].ToString(), XAMT, 0);

				// These lookups read the YTDEMPL, P_HTRX, IRREFUND and IRDX8A tables and the
				// VARIANCE and EMPEEVARIANCE/EMPERVARIANCE columns that RunEngine1 left in
				// CALCULATEMAIN_TABLE.
				EE_CPF = RetrieveCPFEE(bWithTrans, drm["EMP_NO"].ToString(), this.NYEAR, CALCULATEMAIN_TABLE, BatchInd);
				EE_EXTRA = RetrieveNVolEmpee(bWithTrans, drm["EMP_NO"].ToString(), this.NYEAR, CALCULATEMAIN_TABLE);
				EE_SUPP = RetrieveNVolEmper(bWithTrans, drm["EMP_NO"].ToString(), this.NYEAR, CALCULATEMAIN_TABLE);
				EE_VOL = RetrieveVariance(bWithTrans, drm["EMP_NO"].ToString(), this.NYEAR, CALCULATEMAIN_TABLE, BatchInd);
				OVERSEA_CONT_EE = Retrieve_Oversea(bWithTrans, drm["EMP_NO"].ToString(), this.NYEAR);

				// CPFEE here overwrites whatever UpdateBonusAndCPF added to CPFEE earlier. Only
				// BONUS keeps the XAMT added above. CPFER is always reset to 0.
				CALCULATEMAIN_TABLE.Rows[i]["VARIANCE"] = EE_VOL;
				CALCULATEMAIN_TABLE.Rows[i]["CPFEE"] = EE_CPF;
				CALCULATEMAIN_TABLE.Rows[i]["CPFER"] = 0;
				CALCULATEMAIN_TABLE.Rows[i]["VOLEMPEE"] = EE_EXTRA;
				CALCULATEMAIN_TABLE.Rows[i]["VOLEMPER"] = EE_SUPP;
				CALCULATEMAIN_TABLE.Rows[i]["OVERSEA_CONT_EE"] = OVERSEA_CONT_EE;

				// Retrieve_BONUSP reads the first IR8APARA row without a guard of its own, so it
				// is called only when rows exist. Its changes reach the table through
				// UpdateBonusAndCPF.
				if (WWTABLEIR8APARA != null & WWTABLEIR8APARA.Rows.Count > 0)
					Retrieve_BONUSP(bWithTrans, drm["EMP_NO"].ToString(), this.NYEAR);
			}

		}

		/// <summary>
		/// Loads IR8APARA for this.YEAR and CoReg. A null year or CoReg is sent as an empty string.
		/// Failures are rethrown with the table name.
		/// </summary>
		private DataTable GetIR8APARA(bool bWithTrans, String CoReg)
		{
			DataTable TABLE_MAIN = new DataTable();
			Dictionary<string, object> qryParam = new Dictionary<string, object>();
			qryParam.Add("YEAR", this.YEAR ?? string.Empty);
			qryParam.Add("CO_REG", CoReg ?? string.Empty);
			String STRSQL = "SELECT * FROM IR8APARA WHERE [YEAR]=" + DB.GetParamSyntax() + "YEAR  AND CO_REG = " + DB.GetParamSyntax() + "CO_REG";
			try
			{
				DB.FillTable(STRSQL, bWithTrans, ref TABLE_MAIN, qryParam);
			}
			catch (Exception ex)
			{
				throw new Exception("Table open error: IR8APARA.", ex);
			}
			return (TABLE_MAIN);
		}

		/// <summary>
		/// This variant matches on COMPANY_CODE instead of CO_REG. RunEngine2 uses it as the
		/// fallback when the CO_REG lookup returns no rows.
		/// </summary>
		private DataTable GetIR8APARAByComp(bool bWithTrans, String CompCode)
		{
			DataTable TABLE_MAIN = new DataTable();
			String STRSQL;

			Dictionary<string, object> qryParam = new Dictionary<string, object>();
			qryParam.Add("YEAR", this.YEAR);
			qryParam.Add("COMPANY_CODE", CompCode ?? string.Empty);
			STRSQL = "";
			STRSQL = "SELECT * FROM IR8APARA WHERE [YEAR] = " + DB.GetParamSyntax() + "YEAR AND COMPANY_CODE=" + DB.GetParamSyntax() + "COMPANY_CODE";

			try
			{
				DB.FillTable(STRSQL, bWithTrans, ref TABLE_MAIN, qryParam);
			}
			catch (Exception ex)
			{
				throw new Exception("Table open error: IR8APARA.", ex);
			}
			return (TABLE_MAIN);
		}

		/// <summary>
		/// An empty CoReg omits the CO_REG condition. A null CoReg is not equal to string.Empty, so
		/// it still adds the condition, with an empty-string value.
		/// </summary>
		public DataTable GetIR8APARA(bool bWithTrans, int YEAR, String CoReg)
		{
			DataTable TABLE_MAIN = new DataTable();
			Dictionary<string, object> qryParam = new Dictionary<string, object>();
			qryParam.Add("YEAR", YEAR);
			String STRSQL = string.Empty;
			if (CoReg != string.Empty)
			{
				qryParam.Add("CO_REG", CoReg ?? string.Empty);
				STRSQL = "SELECT * FROM IR8APARA WHERE [YEAR] = " + DB.GetParamSyntax() + "YEAR AND CO_REG = " + DB.GetParamSyntax() + "CO_REG";
			}
			else
				STRSQL = "SELECT * FROM IR8APARA WHERE [YEAR] = " + DB.GetParamSyntax() + "YEAR ";

			try
			{
				DB.FillTable(STRSQL, bWithTrans, ref TABLE_MAIN, qryParam);
			}
			catch (Exception ex)
			{
				throw new Exception("Table open error: IR8APARA.", ex);
			}
			return (TABLE_MAIN);
		}

		/// <summary>
		/// Reads every IR8APARA row for the given year with no company filter.
		/// </summary>
		public DataTable GetIR8APARA9999(bool bWithTrans, int YEAR)
		{
			DataTable TABLE_MAIN = new DataTable();
			Dictionary<string, object> qryParam = new Dictionary<string, object>();
			qryParam.Add("YEAR", YEAR);
			String STRSQL = "SELECT * FROM IR8APARA WHERE [YEAR] = " + DB.GetParamSyntax() + "YEAR";

			try
			{
				DB.FillTable(STRSQL, bWithTrans, ref TABLE_MAIN, qryParam);
			}
			catch (Exception ex)
			{
				throw new Exception("Table open error: IR8APARA.", ex);
			}
			return (TABLE_MAIN);
		}

		/// <summary>
		/// Returns the single COMPANYCODE with the most of the listed employees. For example,
		/// "'E1','E2','E3'" becomes "E1','E2','E3", which becomes three EMPLIST parameters grouped
		/// by COMPANYCODE.
		/// </summary>
		private DataTable GetCompanyWithMostEmployees(bool bWithTrans, String sEmployeeList)
		{
			DataTable TABLE_MAIN = new DataTable();
			Dictionary<string, object> qryParam = new Dictionary<string, object>();
			String sList = sEmployeeList ?? string.Empty;
			// The outer quotes added in GenerateIRAS2026 are removed so BuildInList's split yields
			// bare employee numbers.
			if (sList.Length >= 2 && sList.StartsWith("'") && sList.EndsWith("'"))
				sList = sList.Substring(1, sList.Length - 2);
			String STRSQL = "SELECT TOP 1 COMPANYCODE, COUNT(*) COUNTING FROM EMPLOYEE WHERE EMP_NO IN (" + BuildInList(sList, "EMPLIST", qryParam) + ") GROUP BY COMPANYCODE ORDER BY COUNTING DESC ";

			try
			{
				DB.FillTable(STRSQL, bWithTrans, ref TABLE_MAIN, qryParam);
			}
			catch (Exception ex)
			{
				throw new Exception("Table open error: EMPLOYEE.", ex);
			}
			return (TABLE_MAIN);
		}

		private String BuildInList(String sValues, String sPrefix, Dictionary<string, object> dicParam)
		{
			String[] values = (sValues ?? string.Empty).Split(new String[] { "','" }, StringSplitOptions.None);
			List<String> names = new List<String>();
			for (int i = 0; i < values.Length; i++)
			{
				// Existing keys with the same prefix are overwritten. Keys left from a longer
				// earlier list stay in the dictionary but are not referenced by the returned text.
				dicParam[sPrefix + i] = values[i];
				names.Add(DB.GetParamSyntax() + sPrefix + i);
			}
			return String.Join(", ", names);
		}

		/// <summary>
		/// Reads one PROFILECODE for the company and country. result starts empty and is what
		/// RunEngine2 tests before the PAYPARA1 check.
		/// </summary>
		private String GetProfileCode(bool bWithTrans, String COMPANYCODE, String COUNTRY)
		{
			// TABLES
			String result = string.Empty;
			Dictionary<string, Object> dicParam = new Dictionary<string, Object>();
			dicParam.Add("COMPANYCODE", COMPANYCODE);
			dicParam.Add("COUNTRY", COUNTRY);
			String STRSQL = "SELECT TOP 1 [PROFILECODE] FROM COMPANIES_COUNTRIES WHERE [COMPANYCODE] = " + DB.GetParamSyntax() + "COMPANYCODE AND [COUNTRY] = " + DB.GetParamSyntax() + "COUNTRY ";

			try
			{
				DB.ExecuteScalar(STRSQL, bWithTrans, ref result, dicParam);
			}
			catch (Exception ex)
			{
				throw new Exception("Table open error: COMPANIES_COUNTRIES.", ex);
			}
			return (result);
		}

		/// <summary>
		/// Reads every YTDEMPL row with no filter.
		/// </summary>
		private DataTable GetYTDEMPL(bool bWithTrans)
		{
			DataTable TABLE_MAIN = new DataTable();
			String STRSQL = "SELECT * FROM YTDEMPL;";
			try
			{
				DB.FillTable(STRSQL, bWithTrans, ref TABLE_MAIN);
			}
			catch (Exception ex)
			{
				throw new Exception("Table open error: YTDEMPL.", ex);
			}
			return (TABLE_MAIN);
		}

		/// <summary>
		/// Loads the PAYPARA1 rows of one profile. RunEngine2 only checks whether any came back.
		/// </summary>
		private DataTable GetPAYPARA1(bool bWithTrans, String PROFILECODE)
		{
			DataTable TABLE_MAIN = new DataTable();
			Dictionary<string, Object> qryParam = new Dictionary<string, Object>();
			qryParam.Add("PROFILECODE", PROFILECODE);
			String STRSQL = "SELECT * FROM PAYPARA1 WHERE PROFILECODE = " + DB.GetParamSyntax() + "PROFILECODE;";
			try
			{
				DB.FillTable(STRSQL, bWithTrans, ref TABLE_MAIN, qryParam);
			}
			catch (Exception ex)
			{
				throw new Exception("Table open error: PAYPARA1.", ex);
			}
			return (TABLE_MAIN);
		}

		/// <summary>
		/// sTableName is placed into the SQL text directly, while YEAR and CPF_CAT are parameters.
		/// CheckCPFgroup passes the fixed names CPFNEW and CPFNEW2.
		/// </summary>
		private DataTable GetCPFTable(bool bWithTrans, String sTableName, String YEAR, String CPF_CAT)
		{
			DataTable TABLE_MAIN = new DataTable();

			Dictionary<string, object> qryParam = new Dictionary<string, object>();
			qryParam.Add("YEAR", YEAR);
			qryParam.Add("CPF_CAT", CPF_CAT);

			String STRSQL = "SELECT * FROM " + sTableName + " WHERE [YEAR] = " + DB.GetParamSyntax() + "YEAR AND CPF_CAT = " + DB.GetParamSyntax() + "CPF_CAT; ";
			try
			{
				DB.FillTable(STRSQL, bWithTrans, ref TABLE_MAIN, qryParam);
			}
			catch (Exception ex)
			{
				throw new Exception("Table open error: " + sTableName + ".", ex);
			}
			return (TABLE_MAIN);
		}

		/// <summary>
		/// Returns an empty table when LoadForOWLimtOnly reports false, so RunEngine1's period loop
		/// simply does not run for that employee.
		/// </summary>
		private DataTable GetYTDEMPLEmployee(String EMP_NO, String PERIOD1, String PERIOD2)
		{
			DataTable ytdTable = new DataTable();
			_YTDEMPL YTDS = new _YTDEMPL(_CONNECTIONS, _TRANSACTIONS);
			YTDS.ClearDataSet();
			if (YTDS.LoadForOWLimtOnly(EMP_NO, PERIOD1, PERIOD2, PERIODIN))
			{
				ytdTable = YTDS.GetDataSet.Tables[0];
			}
			return ytdTable;
		}

		/// <summary>
		/// Produces one row per employee with summed CPFAWWAGE, CPFOWWAGE, employee CPF (as an
		/// absolute value), employer CPF and actual AW paid. It also adds placeholder result
		/// columns that the engines fill.
		/// </summary>
		private DataTable GetCalculateMain(bool bWithTrans, String sPeriod1, String sPeriod2, String sAllQuery, char cType)
		{
			DataTable dataTable = new DataTable();
			Dictionary<string, object> qryParam = new Dictionary<string, object>();
			qryParam.Add("PERIOD1", sPeriod1 ?? string.Empty);
			qryParam.Add("PERIOD2", sPeriod2 ?? string.Empty);
			// Placeholders such as '0' VARIANCE come back as text columns, so later numeric writes
			// are stored as text and read back via ToString. TYPE carries cType, 'C' for
			// RunEngine1.
			String STRSQL = "SELECT RTRIM(EMPLOYEE.EMP_NO) AS EMP_NO, RTRIM(EMPLOYEE.EMP_NAME) AS EMP_NAME, EMPLOYEE.FUND_AC_NO, EMPLOYEE.PR_APPROVE_DATE, EMPLOYEE.TERMINATION_DATE, " +
							"EMPLOYEE.LAST_PAYMENT_DATE, EMPLOYEE.DOB, EMPLOYEE.FUND_LEVY, '0' VARIANCE, '0' VARIANCE_EE, '0' VARIANCE_ER, '0' EMPEEVARIANCE, '0' EMPERVARIANCE, '0' CPFMAX, '0' BONUS, '0' CEMPLOYEECPF, '0' CEMPLOYERCPF, '" + cType.ToString() + "' [TYPE], " +
							"'0' FUNDAMT, '0' CPFEE, '0' CPFER, '0' VOLEMPEE, '0' VOLEMPER, '0' OVERSEA_CONT_EE, " +
							"COALESCE(SUM(" + Query.Decrypt("CPFAWWAGE", IS_ENCRYPT) + "), 0) CPFAWWAGE, COALESCE(SUM(" + Query.Decrypt("CPFOWWAGE", IS_ENCRYPT) + "), 0) CPFOWWAGE, " +
							"ABS(COALESCE(SUM(" + Query.Decrypt("EMPLOYEECPF", IS_ENCRYPT) + "), 0)) SUMOFEMPLOYEECPF, COALESCE(SUM(" + Query.Decrypt("EMPLOYERCPF", IS_ENCRYPT) + "), 0) SUMOFEMPLOYERCPF, COALESCE(SUM(" + Query.Decrypt("ACTUAL_AW_PAID", IS_ENCRYPT) + "), 0) PAID, '0' CPFCAPPING,'0' NVARIANCE,'' EXCESS_PERIOD,0 CPFOWLIMIT  FROM EMPLOYEE, YTDEMPL WHERE YTDEMPL.EMP_CODE = EMPLOYEE.EMP_NO " + sAllQuery + " AND " +
							(this._PERIODIN.ToString().Trim() != "" ? "YTDEMPL.PERIOD IN (" + BuildInList(this._PERIODIN, "PERIODIN", qryParam) + ") " :
								" YTDEMPL.PERIOD >= " + DB.GetParamSyntax() + "PERIOD1 AND YTDEMPL.PERIOD <= " + DB.GetParamSyntax() + "PERIOD2 ") +
							"GROUP BY EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, EMPLOYEE.PR_APPROVE_DATE, EMPLOYEE.FUND_AC_NO, EMPLOYEE.TERMINATION_DATE, EMPLOYEE.LAST_PAYMENT_DATE, EMPLOYEE.DOB, EMPLOYEE.FUND_LEVY, EMPLOYEE.PR_APPROVE_DATE ORDER BY EMP_NO ";
			// The filter parameters are merged after the SQL text is built, because the text
			// refers to EMPLIST and EXCLEMP names held in _FILTER_PARAMS.
			foreach (KeyValuePair<string, object> kv in this._FILTER_PARAMS)
				qryParam[kv.Key] = kv.Value;

			try
			{
				DB.FillTable(STRSQL, bWithTrans, ref dataTable, qryParam);
			}
			catch (Exception ex)
			{
				throw new Exception("Table open error: CALCULATE(TEMP TABLE).", ex);
			}
			return (dataTable);
		}

		private DataTable GetCalculateMainDetail(bool bWithTrans, String sPeriod1, String sPeriod2, String sAllQuery, char cType)
		{
			DataTable dataTable = new DataTable();
			Dictionary<string, object> qryParam = new Dictionary<string, object>();
			qryParam.Add("PERIOD1", sPeriod1 ?? string.Empty);
			qryParam.Add("PERIOD2", sPeriod2 ?? string.Empty);
			// Each row is one employee and one YTDEMPL period. Correlated subqueries sum that
			// period's wage and CPF columns, so duplicate YTDEMPL rows in a period do not multiply
			// the totals.
			String STRSQL = "SELECT " +
							" EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, EMPLOYEE.FUND_AC_NO, EMPLOYEE.PR_APPROVE_DATE, YTDEMPL.PERIOD, EMPLOYEE.TERMINATION_DATE, " +
							" EMPLOYEE.LAST_PAYMENT_DATE, EMPLOYEE.DOB, EMPLOYEE.FUND_LEVY, EMPLOYEE.PR_APPROVE_DATE, '0' VARIANCE, '0' VARIANCE_EE, '0' VARIANCE_ER, '0' EMPEEVARIANCE, '0' EMPERVARIANCE, '0' CPFMAX, '0' BONUS, '0' CEMPLOYEECPF, '0' CEMPLOYERCPF, '" + cType.ToString() + "' [TYPE], " +
							" '0' FUNDAMT, '0' CPFEE, '0' VOLEMPEE, '0' OVERSEA_CONT_EE, " +
							" (SELECT COALESCE(SUM(" + Query.Decrypt("Y1.CPFAWWAGE", IS_ENCRYPT) + "),			0) FROM YTDEMPL Y1 WHERE Y1.EMP_CODE=EMPLOYEE.EMP_NO AND Y1.PERIOD=YTDEMPL.PERIOD) CPFAWWAGE, " +
							" (SELECT COALESCE(SUM(" + Query.Decrypt("Y1.CPFOWWAGE", IS_ENCRYPT) + "),			0) FROM YTDEMPL Y1 WHERE Y1.EMP_CODE=EMPLOYEE.EMP_NO AND Y1.PERIOD=YTDEMPL.PERIOD) CPFOWWAGE, " +
							" (SELECT ABS(COALESCE(SUM(" + Query.Decrypt("Y1.EMPLOYEECPF", IS_ENCRYPT) + "),		0)) FROM YTDEMPL Y1 WHERE Y1.EMP_CODE=EMPLOYEE.EMP_NO AND Y1.PERIOD=YTDEMPL.PERIOD) SUMOFEMPLOYEECPF, " +
							" (SELECT COALESCE(SUM(" + Query.Decrypt("Y1.EMPLOYERCPF", IS_ENCRYPT) + "),		0) FROM YTDEMPL Y1 WHERE Y1.EMP_CODE=EMPLOYEE.EMP_NO AND Y1.PERIOD=YTDEMPL.PERIOD) SUMOFEMPLOYERCPF, " +
							" (SELECT COALESCE(SUM(" + Query.Decrypt("Y1.ACTUAL_AW_PAID", IS_ENCRYPT) + "),	0) FROM YTDEMPL Y1 WHERE Y1.EMP_CODE=EMPLOYEE.EMP_NO AND Y1.PERIOD=YTDEMPL.PERIOD) PAID " +
							" FROM EMPLOYEE, YTDEMPL WHERE YTDEMPL.EMP_CODE = EMPLOYEE.EMP_NO " + sAllQuery + " AND " +
							(this._PERIODIN.ToString().Trim() != "" ? "YTDEMPL.PERIOD IN (" + BuildInList(this._PERIODIN, "PERIODIN", qryParam) + ") " :
								" YTDEMPL.PERIOD >= " + DB.GetParamSyntax() + "PERIOD1 AND YTDEMPL.PERIOD <= " + DB.GetParamSyntax() + "PERIOD2 ") +
							"GROUP BY EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, EMPLOYEE.PR_APPROVE_DATE, EMPLOYEE.FUND_AC_NO, YTDEMPL.PERIOD, EMPLOYEE.TERMINATION_DATE, EMPLOYEE.LAST_PAYMENT_DATE, EMPLOYEE.DOB, EMPLOYEE.FUND_LEVY, EMPLOYEE.PR_APPROVE_DATE ORDER BY EMP_NO ";
			foreach (KeyValuePair<string, object> kv in this._FILTER_PARAMS)
				qryParam[kv.Key] = kv.Value;

			try
			{
				DB.FillTable(STRSQL, bWithTrans, ref dataTable, qryParam);
			}
			catch (Exception ex)
			{
				throw new Exception("Table open error: CALCULATE(TEMP TABLE).", ex);
			}
			return (dataTable);
		}

		private DataTable GetCalculateYTDEMPL(bool bWithTrans, String sPeriod1, String sPeriod2, String sAllQuery)
		{
			DataTable dataTable = new DataTable();
			Dictionary<string, object> qryParam = new Dictionary<string, object>();
			qryParam.Add("PERIOD1", sPeriod1 ?? string.Empty);
			qryParam.Add("PERIOD2", sPeriod2 ?? string.Empty);
			// Groups by employee and period, ordered by employee then period, with summed AW, OW
			// and actual AW paid.
			String STRSQL = "SELECT EMPLOYEE.EMP_NO, EMPLOYEE.DOB, YTDEMPL.PERIOD, EMPLOYEE.FUND_LEVY, " +
							"SUM(" + Query.Decrypt("YTDEMPL.CPFAWWAGE", IS_ENCRYPT) + ") AS CPFAWWAGE, SUM(" + Query.Decrypt("YTDEMPL.CPFOWWAGE", IS_ENCRYPT) + ") AS CPFOWWAGE, SUM(" + Query.Decrypt("YTDEMPL.ACTUAL_AW_PAID", IS_ENCRYPT) + ") AS PAID FROM EMPLOYEE, YTDEMPL " +
							"WHERE YTDEMPL.EMP_CODE = EMPLOYEE.EMP_NO " + sAllQuery + " AND " +
							(this._PERIODIN.ToString().Trim() != "" ? "YTDEMPL.PERIOD IN (" + BuildInList(this._PERIODIN, "PERIODIN", qryParam) + ") " :
								" YTDEMPL.PERIOD >= " + DB.GetParamSyntax() + "PERIOD1 AND YTDEMPL.PERIOD <= " + DB.GetParamSyntax() + "PERIOD2 ") +
							"GROUP BY YTDEMPL.PERIOD, EMPLOYEE.DOB, EMPLOYEE.FUND_LEVY, EMPLOYEE.EMP_NO ORDER BY EMPLOYEE.EMP_NO, YTDEMPL.PERIOD ";
			foreach (KeyValuePair<string, object> kv in this._FILTER_PARAMS)
				qryParam[kv.Key] = kv.Value;
			try
			{
				DB.FillTable(STRSQL, bWithTrans, ref dataTable, qryParam);
			}
			catch (Exception ex)
			{
				throw new Exception("Table open error: CALCULATE(YTDEMPL TABLE).", ex);
			}
			return (dataTable);
		}

		/// <summary>
		/// Returns the employee's total ordinary wage after capping each period at that period's
		/// OWLIMIT. Example for 202401 rows of 4000 and 3500 and a 202402 row of 5000: min(7500,
		/// 6800) + min(5000, 6800) = 11800.
		/// </summary>
		private double GetOWAWWage(String sPeriod1, String sPeriod2)
		{
			double retAmount = 0;
			double NCPFOWWage = 0;
			String OWPeriod = string.Empty;

			_YTDEMPL YTDS = new _YTDEMPL(_CONNECTIONS, _TRANSACTIONS);
			// Reads the EMP_NO, PERIOD1, PERIOD2 and PERIODIN fields, so RunEngine1 must set
			// this.EMP_NO before calling it.
			if (YTDS.LoadForOWLimtOnly(EMP_NO, PERIOD1, PERIOD2, PERIODIN))
			{
				YTDS.Rewind();
				// The first row seeds the current period, so rows of the first period add into it
				// instead of flushing an empty group.
				OWPeriod = YTDS.PERIOD;
				for (int i = 0; i < YTDS.RowCount; i++)
				{
					if (YTDS.CPFOWWAGE != 0 || YTDS.EMPLOYEECPF != 0 || YTDS.EMPLOYERCPF != 0)
					{
						// Ordinary wages from rows in the same period are added together. Each
						// time a different period appears, the wages collected so far are capped
						// by that period's monthly OW limit and added to the result. The last
						// group is capped after the loop. Rows where the OW wage and both
						// contributions are zero are skipped.
						if (YTDS.PERIOD == OWPeriod)
							NCPFOWWage += YTDS.CPFOWWAGE;
						else
						{
							retAmount += GetOWLIMIT(OWPeriod, NCPFOWWage);
							NCPFOWWage = YTDS.CPFOWWAGE;
							OWPeriod = YTDS.PERIOD;
						}
					}
					YTDS.MoveNext();
				}
				// The last collected group is flushed here. If no row passed the filter, this adds
				// min(0, limit), which is 0.
				retAmount += GetOWLIMIT(OWPeriod, NCPFOWWage);
			}

			return retAmount;
		}
		/// <summary>
		/// Returns the smaller of NVALUE and the period's OWLIMIT. For 202410 the limit is 6800, so
		/// 7500 gives 6800 and 5000 gives 5000.
		/// </summary>
		private double GetOWLIMIT(String PERIOD, double NVALUE)
		{
			double iretAmount = 0;

			if (NVALUE > GetCPFParameter(PERIOD, "OWLIMIT"))
				iretAmount = GetCPFParameter(PERIOD, "OWLIMIT");
			else
				iretAmount = NVALUE;

			return (iretAmount);
		}

		/// <summary>
		/// Computes age in years from whole months, ignoring the day of the month. YTD_PERIOD must
		/// start with YYYYMM.
		/// </summary>
		private double CalcAge(DateTime DDATE, String YTD_PERIOD)
		{
			int DYEAR, DMONTH, DDAY;
			Double retAmount = 0;
			Library lib = new Library();

			DYEAR = DDATE.Year;
			DMONTH = DDATE.Month;
			DDAY = DDATE.Day;

			// Example: DOB 15 July 1980 and period 202403 give 3 + 2024*12 - (1980*12 + 7) = 524
			// months, and 524 / 12 ≈ 43.67 before lib.FltRound is applied with 2.
			retAmount = ((Convert.ToInt32(YTD_PERIOD.Substring(4, 2))) + ((Convert.ToInt32(YTD_PERIOD.Substring(0, 4)) * 12) - (DYEAR * 12 + (DMONTH))));
			retAmount = lib.FltRound((retAmount / 12), 2);

			return (retAmount);
		}

		/// <summary>
		/// PR years reuse the age formula with the approval date in place of the birth date.
		/// </summary>
		private double GetPRYear(DateTime PR_APPROVE_DATE, String PERIOD)
		{
			return CalcAge(PR_APPROVE_DATE, PERIOD);
		}

		/// <summary>
		/// Loads the rate rows for CPFYEAR and the category, picks the first row whose age band
		/// contains AGEOFEMPLOYEE, sets the percentages from it and runs CalculateCPF. When no band
		/// matches, nothing is calculated for that period.
		/// </summary>
		private void CheckCPFgroup(bool bWithTrans, String CCPF_CAT, String PERIOD, DataRow dr, String bCalVar)
		{
			DataTable CPF_TABLE = new DataTable();

			// Periods from 200707 read CPFNEW2 and earlier periods read CPFNEW. The same
			// 200706/200707 boundary below chooses the matching parameter reader.
			if ((Convert.ToInt32(PERIOD)) >= (Convert.ToInt32("200707")))
			{
				CPF_TABLE = GetCPFTable(bWithTrans, "CPFNEW2", this.CPFYEAR.ToString(), CCPF_CAT);
			}
			else
			{
				CPF_TABLE = GetCPFTable(bWithTrans, "CPFNEW", this.CPFYEAR.ToString(), CCPF_CAT);
			}

			for (int i = 0; i < CPF_TABLE.Rows.Count; i++)
			{
				double dAgeFrom = ((CPF_TABLE.Rows[i] != null) && (CPF_TABLE.Rows[i]["AGE_FROM"] != null) && (!String.IsNullOrEmpty(CPF_TABLE.Rows[i]["AGE_FROM"].ToString())) ? Convert.ToDouble(CPF_TABLE.Rows[i]["AGE_FROM"].ToString()) : 0);
				double dAgeTo = ((CPF_TABLE.Rows[i] != null) && (CPF_TABLE.Rows[i]["AGE_TO"] != null) && (!String.IsNullOrEmpty(CPF_TABLE.Rows[i]["AGE_TO"].ToString())) ? Convert.ToDouble(CPF_TABLE.Rows[i]["AGE_TO"].ToString()) : 0);

				// An AGE_TO of 0 (or empty) leaves the band open-ended. Example: AGE_FROM 55 with
				// AGE_TO 0 matches any age from 55 up.
				if (this.AGEOFEMPLOYEE >= dAgeFrom && (this.AGEOFEMPLOYEE <= dAgeTo || dAgeTo == 0))
				{
					if ((Convert.ToInt32(PERIOD)) <= 200706)
					{
						CheckCPFPara(CPF_TABLE.Rows[i], dr);
						CalculateCPF(bCalVar);
					}
					else
					{
						CheckCPFPara_NEW2007(CPF_TABLE.Rows[i], dr, bCalVar);
						CalculateCPF(bCalVar);
					}
					// Only the first matching row is used, so the row order from GetCPFTable
					// decides overlapping bands.
					return;
				}
			}
		}

		// -----------------------------------------------------------------------------------------------------
		// CHECKING THE TABLE FOR THE CPF POSITION
		// ARGUMENT = PASS3 AND PASS
		// -----------------------------------------------------------------------------------------------------
		protected void CheckCPFPara(DataRow drCPF, DataRow drYTD)
		{
			// Reads the period's AW and OW from the YTD row and threshold and rates from the rate
			// row's band-4 columns. The percentages change only when AW + OW reaches SALARY_FROM4;
			// otherwise they keep their previous values.
			double dMonthlyCPFAW = ((drYTD != null) && (drYTD["CPFAWWAGE"] != null) && (!String.IsNullOrEmpty(drYTD["CPFAWWAGE"].ToString())) && (lib.isNumeric(drYTD["CPFAWWAGE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(drYTD["CPFAWWAGE"].ToString()) : 0);
			double dMonthlyCPFOW = ((drYTD != null) && (drYTD["CPFOWWAGE"] != null) && (!String.IsNullOrEmpty(drYTD["CPFOWWAGE"].ToString())) && (lib.isNumeric(drYTD["CPFOWWAGE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(drYTD["CPFOWWAGE"].ToString()) : 0);
			double dMonthlyCPFAWCap = ((drCPF != null) && (drCPF["SALARY_FROM4"] != null) && (!String.IsNullOrEmpty(drCPF["SALARY_FROM4"].ToString())) && (lib.isNumeric(drCPF["SALARY_FROM4"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(drCPF["SALARY_FROM4"].ToString()) : 0);
			double dER_R = ((drCPF != null) && (drCPF["EMP_R4"] != null) && (!String.IsNullOrEmpty(drCPF["EMP_R4"].ToString())) && (lib.isNumeric(drCPF["EMP_R4"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(drCPF["EMP_R4"].ToString()) : 0);
			double dEE_E = ((drCPF != null) && (drCPF["EMP_E4"] != null) && (!String.IsNullOrEmpty(drCPF["EMP_E4"].ToString())) && (lib.isNumeric(drCPF["EMP_E4"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(drCPF["EMP_E4"].ToString()) : 0);
			String dTPERIOD = ((drYTD != null) && (drYTD["PERIOD"] != null) && (!String.IsNullOrEmpty(drYTD["PERIOD"].ToString())) ? drYTD["PERIOD"].ToString() : "190001");

			// Below the threshold the percentages keep whatever the previous period or the
			// per-employee reset left, so the CalculateCPF call that follows reuses them.
			if (((dMonthlyCPFAW + dMonthlyCPFOW) >= dMonthlyCPFAWCap))
			{
				this.CPFGROUP = 4;
				this.NVOLER = 0;
				this.NVOLEE = 0;
				// Adds the employee's voluntary rates for the period from EMPVOL. They stay 0 when
				// LoadByKey finds no row.
				_EMPVOL EMPV = new _EMPVOL(_CONNECTIONS, _TRANSACTIONS);
				if (EMPV.LoadByKey(this.EMP_NO, dTPERIOD))
				{
					EMPV.Rewind();
					this.NVOLEE = EMPV.EE_VOL;
					this.NVOLER = EMPV.ER_VOL;
				}
				// Example: EMP_R4 17 with ER_VOL 1 gives EMPER_PERCENTAGE 18, and EMP_E4 20 with
				// no voluntary rate gives 20.
				this.EMPER_PERCENTAGE = dER_R + this.NVOLER;
				this.EMPEE_PERCENTAGE = dEE_E + this.NVOLEE;

			}
		}

		// -----------------------------------------------------------------------------------------------------
		// CHECKING THE TABLE FOR THE CPF POSITION
		// ARGUMENT = PASS3 AND PASS
		// -----------------------------------------------------------------------------------------------------
		protected void CheckCPFPara_NEW2007(DataRow drCPF, DataRow drYTD, String CalVar)
		{
			// Serves periods from 200707. For "cpf" calls it replaces NCPFWAGE with the period's
			// capped OW plus actual AW paid, then updates the percentages when the wage or the
			// absolute NVARIANCE exceeds SALARY_TO5.
			double dMonthlyCPFAW = ((drYTD != null) && (drYTD["CPFAWWAGE"] != null) && (!String.IsNullOrEmpty(drYTD["CPFAWWAGE"].ToString())) && (lib.isNumeric(drYTD["CPFAWWAGE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(drYTD["CPFAWWAGE"].ToString()) : 0);
			double dMonthlyCPFOW = ((drYTD != null) && (drYTD["CPFOWWAGE"] != null) && (!String.IsNullOrEmpty(drYTD["CPFOWWAGE"].ToString())) && (lib.isNumeric(drYTD["CPFOWWAGE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(drYTD["CPFOWWAGE"].ToString()) : 0);
			double dMonthlyCPFAWCap = ((drCPF != null) && (drCPF["SALARY_TO5"] != null) && (!String.IsNullOrEmpty(drCPF["SALARY_TO5"].ToString())) && (lib.isNumeric(drCPF["SALARY_TO5"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(drCPF["SALARY_TO5"].ToString()) : 0);
			double dER_R = ((drCPF != null) && (drCPF["S5_OW_ER"] != null) && (!String.IsNullOrEmpty(drCPF["S5_OW_ER"].ToString())) && (lib.isNumeric(drCPF["S5_OW_ER"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(drCPF["S5_OW_ER"].ToString()) : 0);
			double dEE_E = ((drCPF != null) && (drCPF["S5_AW_EE"] != null) && (!String.IsNullOrEmpty(drCPF["S5_AW_EE"].ToString())) && (lib.isNumeric(drCPF["S5_AW_EE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(drCPF["S5_AW_EE"].ToString()) : 0);
			String dTPERIOD = ((drYTD != null) && (drYTD["PERIOD"] != null) && (!String.IsNullOrEmpty(drYTD["PERIOD"].ToString())) ? drYTD["PERIOD"].ToString() : "190001");
			double dActualAW = ((drYTD != null) && (drYTD["ACTUAL_AW_PAID"] != null) && (!String.IsNullOrEmpty(drYTD["ACTUAL_AW_PAID"].ToString())) && (lib.isNumeric(drYTD["ACTUAL_AW_PAID"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(drYTD["ACTUAL_AW_PAID"].ToString()) : 0);

			// Example: OW 7500 in 202410 (limit 6800) plus ACTUAL_AW_PAID 2000 gives NCPFWAGE
			// 8800. For "var" calls the overshoot set by RunEngine1 is kept.
			if (CalVar == "cpf")
			{
				this.NCPFWAGE = GetOWLIMIT(drYTD["PERIOD"].ToString(), dMonthlyCPFOW);
				this.NCPFWAGE += dActualAW;
			}
			// This uses a strict greater-than, unlike the pre-2007 reader. A large absolute
			// NVARIANCE also triggers the rate update even when the period's own wage is small.
			if ((dMonthlyCPFAW + dMonthlyCPFOW) > dMonthlyCPFAWCap || Math.Abs(NVARIANCE) > dMonthlyCPFAWCap)
			{
				this.CPFGROUP = 4;
				this.NVOLER = 0;
				this.NVOLEE = 0;
				_EMPVOL EMPV = new _EMPVOL(_CONNECTIONS, _TRANSACTIONS);
				if (EMPV.LoadByKey(this.EMP_NO, dTPERIOD))
				{
					EMPV.Rewind();
					this.NVOLEE = EMPV.EE_VOL;
					this.NVOLER = EMPV.ER_VOL;
				}
				this.EMPER_PERCENTAGE = dER_R + this.NVOLER;
				this.EMPEE_PERCENTAGE = dEE_E + this.NVOLEE;
			}
		}

		// -----------------------------------------------------------------------------------------------------
		// GET OW WAGE LIMIT
		// -----------------------------------------------------------------------------------------------------
		private int GetOWWAGELIMIT(String Period)
		{
			// Returns a monthly limit by period range. Examples: 202310 gives 6300, 202410 gives
			// 6800, 202503 gives 7400, 202601 or later gives 8000, and anything before 202309
			// (such as 201701) gives 6000.
			int iWageLimit = 0;

			if (Convert.ToInt32(Period) >= Convert.ToInt32("202309") && Convert.ToInt32(Period) <= Convert.ToInt32("202312"))
				iWageLimit = 6300;
			else if (Convert.ToInt32(Period) >= Convert.ToInt32("202401") && Convert.ToInt32(Period) <= Convert.ToInt32("202412"))
				iWageLimit = 6800;
			else if (Convert.ToInt32(Period) >= Convert.ToInt32("202501") && Convert.ToInt32(Period) <= Convert.ToInt32("202512"))
				iWageLimit = 7400;
			else if (Convert.ToInt32(Period) >= Convert.ToInt32("202601"))
				iWageLimit = 8000;
			else
				iWageLimit = 6000;

			return iWageLimit;
		}

		// -----------------------------------------------------------------------------------------------------
		// CHECKING THE TABLE FOR THE CPF POSITION ENDS HERE
		// -----------------------------------------------------------------------------------------------------
		protected double GetCPFParameter(String CPFPERIOD, String CPARAM)
		{
			// Returns a numeric setting chosen by CPARAM and the YYYYMM period. The branches are
			// tested in order, so earlier ranges win. An unknown CPARAM is logged and returns 0.
			double dretVal = 0;

			// Traces: 201601 or later uses GetOWWAGELIMIT, 201109..201512 gives 5500, up to 200312
			// gives 7000, 2004 gives 6000, 2005 gives 5500, and 200601..201108 gives 5000.
			if (CPARAM == "OWLIMITGOV")       // PARAMTER FOR OW TOTAL FOR EMPLOYEE IN A MONTH
			{
				if (int.Parse(CPFPERIOD) >= int.Parse("201601"))
					dretVal = GetOWWAGELIMIT(CPFPERIOD);
				else if (int.Parse(CPFPERIOD) >= int.Parse("201109"))
					dretVal = 5500;
				else if (int.Parse(CPFPERIOD) <= int.Parse("200312"))
					dretVal = 7000;
				else if (CPFPERIOD.Substring(0, 4) == "2004")
					dretVal = 6000;
				else if (CPFPERIOD.Substring(0, 4) == "2005")
					dretVal = 5500;
				else if (int.Parse(CPFPERIOD.Substring(0, 4)) >= int.Parse("2006"))
					dretVal = 5000;
			}
			else if (CPARAM == "OWLIMIT")     // PARAMTER FOR OW BY THE LIST
			{
				// This is the limit GetOWLIMIT applies. Traces: 201601 or later uses
				// GetOWWAGELIMIT, 201109..201512 gives 5000, up to 200312 gives 6000, 2004 gives
				// 5500, 2005 gives 5000, and 200601..201108 gives 4500.
				if (int.Parse(CPFPERIOD) >= int.Parse("201601"))
					dretVal = GetOWWAGELIMIT(CPFPERIOD);
				else if (int.Parse(CPFPERIOD) >= int.Parse("201109"))
					dretVal = 5000;
				else if (int.Parse(CPFPERIOD) <= int.Parse("200312"))
					dretVal = 6000;
				else if (CPFPERIOD.Substring(0, 4) == "2004")
					dretVal = 5500;
				else if (CPFPERIOD.Substring(0, 4) == "2005")
					dretVal = 5000;
				else if (int.Parse(CPFPERIOD.Substring(0, 4)) >= int.Parse("2006"))
					dretVal = 4500;
			}
			else if (CPARAM == "OWAW")       // PARAMTER FOR CPF-TOTAL IN A MONTH
			{
				// For 201109 to 201112 the result depends on the employee date fields set by
				// RunEngine1. No termination date, or a last payment not before 201109, gives
				// 79333. A last payment before 201109 gives 76500.
				if (int.Parse(CPFPERIOD) >= int.Parse("201109") && int.Parse(CPFPERIOD) <= int.Parse("201112"))
				{
					String TDATE = this.TERMINATION_DATE.Year.ToString() + this.TERMINATION_DATE.Month.ToString().PadLeft(2, '0');
					String LDATE = this.LAST_PAYMENT_DATE.Year.ToString() + this.LAST_PAYMENT_DATE.Month.ToString().PadLeft(2, '0');
					if (this.TERMINATION_DATE == DateTime.Parse("01/01/1900"))
						dretVal = 79333;
					else if (this.LAST_PAYMENT_DATE != DateTime.Parse("01/01/1900") && Convert.ToInt32(LDATE) < Convert.ToInt32("201109"))
						dretVal = 76500;
					else
						dretVal = 79333;
				}
				else
				{
					// Traces: 201601 or later gives 102000, 201201..201512 gives 85000, up to
					// 200312 gives 100000, 2004 gives 93500, 2005 gives 85000, and 200601..201108
					// gives 76500.
					if (int.Parse(CPFPERIOD) >= int.Parse("201601"))
						dretVal = 102000;
					else if (int.Parse(CPFPERIOD) >= int.Parse("201201"))
						dretVal = 85000;
					else if (int.Parse(CPFPERIOD) <= int.Parse("200312"))
						dretVal = 100000;
					else if (CPFPERIOD.Substring(0, 4) == "2004")
						dretVal = 93500;
					else if (CPFPERIOD.Substring(0, 4) == "2005")
						dretVal = 85000;
					else if (int.Parse(CPFPERIOD.Substring(0, 4)) >= int.Parse("2006"))
						dretVal = 76500;
				}
			}
			else if (CPARAM == "OW")           // PARAMTER FOR CPF-TOTAL IN A MONTH
			{
				// The yearly ranges from 202301 are tested first. For example, 202410 gives 81600,
				// while 201110 reaches the 201109..201112 branch and gives 23333.
				if (int.Parse(CPFPERIOD) >= int.Parse("202301") && int.Parse(CPFPERIOD) <= int.Parse("202312"))
					dretVal = 73200;
				else if (int.Parse(CPFPERIOD) >= int.Parse("202401") && int.Parse(CPFPERIOD) <= int.Parse("202412"))
					dretVal = 81600;
				else if (int.Parse(CPFPERIOD) >= int.Parse("202501") && int.Parse(CPFPERIOD) <= int.Parse("202512"))
					dretVal = 88800;
				else if (int.Parse(CPFPERIOD) >= int.Parse("202601"))
					dretVal = 96000;
				else if (int.Parse(CPFPERIOD) >= int.Parse("201109") && int.Parse(CPFPERIOD) <= int.Parse("201112"))
					dretVal = 23333;
				else if (int.Parse(CPFPERIOD) >= int.Parse("201201"))
					dretVal = 60000;
				else if (int.Parse(CPFPERIOD) <= int.Parse("200312"))
					dretVal = 72000;
				else if (CPFPERIOD.Substring(0, 4) == "2004")
					dretVal = 66000;
				else if (CPFPERIOD.Substring(0, 4) == "2005")
					dretVal = 60000;
				else if (int.Parse(CPFPERIOD.Substring(0, 4)) >= int.Parse("2006"))
					dretVal = 54000;
			}
			else if (CPARAM == "PERCENT")    // EMPLOYEE AND EMPLOYER PERCENTAGE : EE% + ER%
			{
				// Traces: up to 200312 gives 40, 2004 gives 33, and 2005 or later gives 30.
				if (int.Parse(CPFPERIOD) <= int.Parse("200312"))
					dretVal = 40;
				else if (CPFPERIOD.Substring(0, 4) == "2004")
					dretVal = 33;
				else if (int.Parse(CPFPERIOD.Substring(0, 4)) >= int.Parse("2005"))
					dretVal = 30;
			}
			else
			{
				// Unknown parameter names are written to the message log with the period and cycle
				// and do not throw.
				MESSAGELOG MyMsg = new MESSAGELOG(_CONNECTIONS, _TRANSACTIONS);
				MyMsg.LogThis("INVALID CPF PARAMETER: " + CPARAM + " @ GETCPFPARAMETER() - CPF.CS", 0, "CPF.CS", CPFPERIOD, this.CURRENTCYCLE, "SYSTEM", "PROCESS");
				MyMsg = null;
			}


			return (dretVal);
		}

		/// <summary>
		/// Splits one period's contribution on NCPFWAGE. The employee share is floored, the
		/// combined share is rounded half away from zero, and the employer share is the difference.
		/// The result goes to the accumulator chosen by CalVar.
		/// </summary>
		protected void CalculateCPF(String CalVar)
		{

			// Example: wage 1234 at 20% employee and 17% employer gives employee floor(246.8) =
			// 246, total round(456.58) = 457, and employer 457 - 246 = 211.
			EMPLOYEECPFPAY = NCPFWAGE * (EMPEE_PERCENTAGE / 100.0);
			EMPLOYEECPFPAY = Math.Floor(EMPLOYEECPFPAY);
			EMPLOYERCPFPAY = NCPFWAGE * ((EMPER_PERCENTAGE + EMPEE_PERCENTAGE) / 100.0);
			EMPLOYERCPFPAY = Math.Round(EMPLOYERCPFPAY, 0, MidpointRounding.AwayFromZero);
			EMPLOYERCPFPAY -= EMPLOYEECPFPAY;

			// "var" adds into the variance fields and then forces the employee part positive.
			// "cpf" adds into CPFEE and CPFER. "cap" only stores the combined amount in
			// ACUTAL_CPF.
			if (CalVar == "var")
			{
				this.EMPEEVARIANCE = this.EMPEEVARIANCE + EMPLOYEECPFPAY;
				this.EMPERVARIANCE = this.EMPERVARIANCE + EMPLOYERCPFPAY;
				this.EMPEEVARIANCE = Math.Abs(this.EMPEEVARIANCE);
			}
			else if (CalVar == "cpf")
			{
				CPFEE = CPFEE + EMPLOYEECPFPAY;
				CPFER = CPFER + EMPLOYERCPFPAY;
			}
			else if (CalVar == "cap")
			{
				ACUTAL_CPF = Math.Abs(EMPLOYEECPFPAY) + EMPLOYERCPFPAY;
			}
		}

		/// <summary>
		/// CPFEE and CPFER hold the recomputed contributions of the current employee. RunEngine1
		/// zeroes them per employee and compares them with the recorded totals after the period
		/// loop.
		/// </summary>
		private double nTotalCPF = 0;
		private Double CPFEE = 0;
		private Double CPFER = 0;
		private Double ACUTAL_CPF = 0;

		public Double RetrieveVariance(bool bWithTrans, String EMP_NO, int YEAR, DataTable dt, String BatchInd)
		{
			// Returns the voluntary employer amount less the absolute employer refund for the
			// batch, floored at 0. For example, 300 - 500 gives 0.
			double retVal = RetrieveNVolEmper(bWithTrans, EMP_NO, YEAR, dt) - Math.Abs(RetrieveAdjustmentER(bWithTrans, EMP_NO, YEAR, BatchInd));
			return (retVal < 0 ? 0 : retVal);
		}

		public Double RetrieveCPFEE(bool bWithTrans, String EMP_NO, int YEAR, DataTable dt, String BatchInd)
		{
			// Example: extra CPF 0 + employee CPF 5000 - voluntary employee amount 300 - refund
			// 200 gives 4500. A negative result is returned as 0.
			double retVal = RetrieveNExtraCPF(bWithTrans, EMP_NO, this.NYEAR) + Math.Abs(Retrieve_SumOfCPFEE(bWithTrans, EMP_NO, this.NYEAR)) - RetrieveNVolEmpee(bWithTrans, EMP_NO, this.NYEAR, CALCULATEMAIN_TABLE) - Math.Abs(RetrieveAdjustmentEE(bWithTrans, EMP_NO, this.NYEAR, BatchInd));
			return (retVal < 0 ? 0 : retVal);
		}

		public Double RetrieveAdjustmentEE(bool bWithTrans, String EMP_NO, int YEAR, String BatchInd)
		{
			Double retVal = 0;
			// Sums EE_REFUND for the employee, year and REC_ID batch. Any exception returns 0.
			String STRSQL = "SELECT COALESCE(SUM(EE_REFUND), 0) FROM IRREFUND WHERE EMPCODE = " + DB.GetParamSyntax() + "EMP_NO AND YEAR1 = " + DB.GetParamSyntax() + "YEAR AND REC_ID=" + DB.GetParamSyntax() + "REC_ID";
			Dictionary<string, Object> qryParam = new Dictionary<string, Object>();
			qryParam.Add("EMP_NO", EMP_NO);
			qryParam.Add("YEAR", YEAR);
			qryParam.Add("REC_ID", BatchInd);
			try
			{
				DB.ExecuteScalar(STRSQL, bWithTrans, ref retVal, qryParam);
			}
			catch
			{
				retVal = 0;
			}
			return (retVal);
		}

		/// <summary>
		/// This mirrors RetrieveAdjustmentEE for the ER_REFUND column, also returning 0 on any
		/// exception.
		/// </summary>
		public Double RetrieveAdjustmentER(bool bWithTrans, String EMP_NO, int YEAR, String BatchInd)
		{
			Double retVal = 0;
			String STRSQL = "SELECT COALESCE(SUM(ER_REFUND), 0) FROM IRREFUND WHERE EMPCODE = " + DB.GetParamSyntax() + "EMP_NO AND YEAR1 = " + DB.GetParamSyntax() + "YEAR  AND REC_ID=" + DB.GetParamSyntax() + "REC_ID";
			Dictionary<string, Object> qryParam = new Dictionary<string, Object>();
			qryParam.Add("EMP_NO", EMP_NO);
			qryParam.Add("YEAR", YEAR);
			qryParam.Add("REC_ID", BatchInd);
			try
			{
				DB.ExecuteScalar(STRSQL, bWithTrans, ref retVal, qryParam);
			}
			catch
			{
				retVal = 0;
			}
			return (retVal);
		}

		/// <summary>
		/// Starts from the absolute NSPDAILY total over the period range. An IRDX8A row with
		/// ID_TYPE "T" replaces it with a numeric OTHER_CPFEE. Otherwise a positive EMPEEVARIANCE
		/// in the employee's row of dt replaces it.
		/// </summary>
		public Double RetrieveNVolEmpee(bool bWithTrans, String EMP_NO, int YEAR, DataTable dt)
		{
			Double retVal = 0, eeVariance = 0, erVariance = 0;
			String YTD_INDICATOR = String.Empty;
			Dictionary<string, Object> qryParam = new Dictionary<string, Object>();
			qryParam.Add("EMP_NO", EMP_NO);
			qryParam.Add("PERIOD1", PERIOD1);
			qryParam.Add("PERIOD2", PERIOD2);
			qryParam.Add("YEAR", YEAR);
			String STRSQL = "SELECT ABS(COALESCE(SUM(" + Query.Decrypt("YTDEMPL.NSPDAILY", IS_ENCRYPT) + "), 0)) AS VOLEMPEE FROM " +
							" YTDEMPL WHERE " + (this._PERIODIN.ToString().Trim() != "" ? "YTDEMPL.PERIOD IN (" + BuildInList(this._PERIODIN, "PERIODIN", qryParam) + ") " :
								"YTDEMPL.PERIOD >= " + DB.GetParamSyntax() + "PERIOD1 AND YTDEMPL.PERIOD <= " + DB.GetParamSyntax() + "PERIOD2") +
							" AND EMP_CODE = " + DB.GetParamSyntax() + "EMP_NO GROUP BY YTDEMPL.EMP_CODE ORDER BY YTDEMPL.EMP_CODE ";
			DB.ExecuteScalar(STRSQL, bWithTrans, ref retVal, qryParam);

			STRSQL = "SELECT TOP 1 * FROM IRDX8A WHERE EMPCODE=" + DB.GetParamSyntax() + "EMP_NO AND [YEAR] = " + DB.GetParamSyntax() + "YEAR ";

			DataTable TABLE_IRDX8A = new DataTable();
			DB.FillTable(STRSQL, bWithTrans, ref TABLE_IRDX8A, qryParam);

			// Only the first IRDX8A row for the employee and year is read. A non-numeric
			// OTHER_CPFEE keeps the YTDEMPL total.
			if ((TABLE_IRDX8A != null) && 0 < TABLE_IRDX8A.Rows.Count)
			{
				YTD_INDICATOR = ((TABLE_IRDX8A.Rows[0]["ID_TYPE"] != null) && (!String.IsNullOrEmpty(TABLE_IRDX8A.Rows[0]["ID_TYPE"].ToString())) ? TABLE_IRDX8A.Rows[0]["ID_TYPE"].ToString().Trim() : "");
				if (YTD_INDICATOR == "T")
					retVal = ((TABLE_IRDX8A.Rows[0]["OTHER_CPFEE"] != null) && (!String.IsNullOrEmpty(TABLE_IRDX8A.Rows[0]["OTHER_CPFEE"].ToString())) && (lib.isNumeric(TABLE_IRDX8A.Rows[0]["OTHER_CPFEE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(TABLE_IRDX8A.Rows[0]["OTHER_CPFEE"].ToString()) : retVal);
			}

			if (YTD_INDICATOR != "T")
			{
				if ((dt != null) && (0 < dt.Rows.Count))
				{
					// The EMP_NO is embedded in the Select filter text, and only the first
					// matching row is read.
					DataRow[] result = dt.Select("EMP_NO='" + EMP_NO.Trim() + "'");
					if ((result != null) && (0 <= result.GetUpperBound(0)))
					{
						eeVariance = ((result[0]["EMPEEVARIANCE"] != null) && (!String.IsNullOrEmpty(result[0]["EMPEEVARIANCE"].ToString())) && (lib.isNumeric(result[0]["EMPEEVARIANCE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(result[0]["EMPEEVARIANCE"].ToString()) : 0);
						erVariance = ((result[0]["EMPERVARIANCE"] != null) && (!String.IsNullOrEmpty(result[0]["EMPERVARIANCE"].ToString())) && (lib.isNumeric(result[0]["EMPERVARIANCE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(result[0]["EMPERVARIANCE"].ToString()) : 0);
						if (eeVariance != 0)
						{
							if ((eeVariance > 0))
								retVal = (Math.Abs(eeVariance));
						}
					}
				}
			}
			return (retVal);
		}

		/// <summary>
		/// This mirrors RetrieveNVolEmpee with NSPRATE, OTHER_CPFER and EMPERVARIANCE. Here the
		/// IRDX8A indicator is read from RECORD_INDICATOR instead of ID_TYPE.
		/// </summary>
		public Double RetrieveNVolEmper(bool bWithTrans, String EMP_NO, int YEAR, DataTable dt)
		{
			Double retVal = 0, eeVariance = 0, erVariance = 0;
			String YTD_INDICATOR = String.Empty;
			Dictionary<string, Object> qryParam = new Dictionary<string, Object>();
			qryParam.Add("EMP_NO", EMP_NO);
			qryParam.Add("PERIOD1", PERIOD1);
			qryParam.Add("PERIOD2", PERIOD2);
			qryParam.Add("YEAR", YEAR);
			String STRSQL = "SELECT ABS(COALESCE(SUM(" + Query.Decrypt("YTDEMPL.NSPRATE", IS_ENCRYPT) + " ), 0)) AS VOLEMPER FROM " +
							" YTDEMPL WHERE " + (this._PERIODIN.ToString().Trim() != "" ? "YTDEMPL.PERIOD IN (" + BuildInList(this._PERIODIN, "PERIODIN", qryParam) + ") " :
								"YTDEMPL.PERIOD >= " + DB.GetParamSyntax() + "PERIOD1 AND YTDEMPL.PERIOD <= " + DB.GetParamSyntax() + "PERIOD2") +
							" AND EMP_CODE = " + DB.GetParamSyntax() + "EMP_NO GROUP BY YTDEMPL.EMP_CODE ORDER BY YTDEMPL.EMP_CODE ";
			DB.ExecuteScalar(STRSQL, bWithTrans, ref retVal, qryParam);

			STRSQL = "SELECT TOP 1 * FROM IRDX8A WHERE EMPCODE=" + DB.GetParamSyntax() + "EMP_NO AND [YEAR] = " + DB.GetParamSyntax() + "YEAR ";

			DataTable TABLE_IRDX8A = new DataTable();
			DB.FillTable(STRSQL, bWithTrans, ref TABLE_IRDX8A, qryParam);

			if ((TABLE_IRDX8A != null) && 0 < TABLE_IRDX8A.Rows.Count)
			{
				YTD_INDICATOR = ((TABLE_IRDX8A.Rows[0]["RECORD_INDICATOR"] != null) && (!String.IsNullOrEmpty(TABLE_IRDX8A.Rows[0]["RECORD_INDICATOR"].ToString())) ? TABLE_IRDX8A.Rows[0]["RECORD_INDICATOR"].ToString().Trim() : "");
				if (YTD_INDICATOR == "T")
					retVal = ((TABLE_IRDX8A.Rows[0]["OTHER_CPFER"] != null) && (!String.IsNullOrEmpty(TABLE_IRDX8A.Rows[0]["OTHER_CPFER"].ToString())) && (lib.isNumeric(TABLE_IRDX8A.Rows[0]["OTHER_CPFER"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(TABLE_IRDX8A.Rows[0]["OTHER_CPFER"].ToString()) : retVal);
			}

			if (YTD_INDICATOR != "T")
			{
				if ((dt != null) && (0 < dt.Rows.Count))
				{
					DataRow[] result = dt.Select("EMP_NO='" + EMP_NO.Trim() + "'");
					if ((result != null) && (0 <= result.GetUpperBound(0)))
					{
						eeVariance = ((result[0]["EMPEEVARIANCE"] != null) && (!String.IsNullOrEmpty(result[0]["EMPEEVARIANCE"].ToString())) && (lib.isNumeric(result[0]["EMPEEVARIANCE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(result[0]["EMPEEVARIANCE"].ToString()) : 0);
						erVariance = ((result[0]["EMPERVARIANCE"] != null) && (!String.IsNullOrEmpty(result[0]["EMPERVARIANCE"].ToString())) && (lib.isNumeric(result[0]["EMPERVARIANCE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(result[0]["EMPERVARIANCE"].ToString()) : 0);
						if (erVariance != 0)
						{
							if ((erVariance > 0))
								retVal = Math.Abs(erVariance);
						}
					}
				}
			}
			return (retVal);
		}

		/// <summary>
		/// Writes the two voluntary values into only the lowest-ID YTDEMPL row for the employee and
		/// period. Query.Encrypt builds the SET expressions from the values and IS_ENCRYPT.
		/// </summary>
		public void UpdateYtdEmp(bool bWithTrans, String EMP_NO, String PERIOD, Double VOLEE, Double VOLER)
		{

			Dictionary<string, Object> qryParam = new Dictionary<string, Object>();
			qryParam.Add("EMP_CODE", EMP_NO);
			qryParam.Add("PERIOD", PERIOD);
			String STRSQL = "UPDATE YTDEMPL SET " +
							" NSPDAILY=" + Query.Encrypt(VOLEE.ToString(), IS_ENCRYPT) + "," +
							" NSPRATE=" + Query.Encrypt(VOLER.ToString(), IS_ENCRYPT) +
							" WHERE ID = (SELECT TOP 1 ID FROM YTDEMPL WHERE EMP_CODE=" + DB.GetParamSyntax() + "EMP_CODE" +
							" AND PERIOD=" + DB.GetParamSyntax() + "PERIOD ORDER BY ID)";

			DB.ExecuteNonQuery(STRSQL, bWithTrans, qryParam);
		}

		/// <summary>
		/// Zeroes NSPDAILY and NSPRATE on every YTDEMPL row of the employee and period, unlike the
		/// other overload, which touches one row.
		/// </summary>
		public void UpdateYtdEmp(bool bWithTrans, String EMP_NO, String PERIOD)
		{
			Dictionary<string, Object> qryParam = new Dictionary<string, Object>();
			qryParam.Add("EMP_CODE", EMP_NO);
			qryParam.Add("PERIOD", PERIOD);
			String STRSQL = "UPDATE YTDEMPL SET " +
							" NSPDAILY=" + Query.Encrypt("0", IS_ENCRYPT) + "," +
							" NSPRATE=" + Query.Encrypt("0", IS_ENCRYPT) +
							" WHERE EMP_CODE=" + DB.GetParamSyntax() + "EMP_CODE" +
							" AND PERIOD =" + DB.GetParamSyntax() + "PERIOD";

			DB.ExecuteNonQuery(STRSQL, bWithTrans, qryParam);
		}

		public Double Retrieve_SumOfCPFEE(bool bWithTrans, String EMP_NO, int YEAR)
		{
			Double retVal = 0;
			Dictionary<string, Object> qryParam = new Dictionary<string, Object>();
			// Sums AMT_EE for paycode CPFEMP in the period range or PERIODIN list, excluding rows
			// whose TRIAL_RUN is 'T'. Any exception returns 0.
			String STRSQL = "SELECT COALESCE(SUM(COALESCE(" + Query.Decrypt("AMT_EE", IS_ENCRYPT) + ",0)) , 0) SUMOFCPFEMPEE FROM " +
							"P_HTRX WHERE " + (this._PERIODIN.ToString().Trim() != "" ? "P_HTRX.PERIOD IN (" + BuildInList(this._PERIODIN, "PERIODIN", qryParam) + ") " :
								"P_HTRX.PERIOD >= " + DB.GetParamSyntax() + "PERIOD1 AND P_HTRX.PERIOD <= " + DB.GetParamSyntax() + "PERIOD2") +
							" AND P_HTRX.PAYCODE='CPFEMP' " +
								"AND P_HTRX.EMPCODE=" + DB.GetParamSyntax() + "EMP_NO AND TRIAL_RUN <> 'T' " +
								"GROUP BY P_HTRX.EMPCODE ORDER BY P_HTRX.EMPCODE ";
			qryParam.Add("EMP_NO", EMP_NO);
			qryParam.Add("YEAR", YEAR);
			qryParam.Add("PERIOD1", PERIOD1);
			qryParam.Add("PERIOD2", PERIOD2);
			try
			{
				DB.ExecuteScalar(STRSQL, bWithTrans, ref retVal, qryParam);
			}
			catch
			{
				retVal = 0;
			}
			return (retVal);
		}

		public Double RetrieveNExtraCPF(bool bWithTrans, String EMP_NO, int YEAR)
		{
			Double retVal = 0;
			Double xRate = 0;
			Dictionary<string, Object> qryParam = new Dictionary<string, Object>();
			// Sums allowance amounts whose ALLOWNCE row for the year has IS_ANL 'T' and IS_FUND
			// 'O' or 'A', leaving out the listed paycodes. The join to ALLOWNCE limits results to
			// paycodes defined for that year.
			String STRSQL = "SELECT COALESCE(SUM(COALESCE(" + Query.Decrypt("P_HTRX.AMT_EE", IS_ENCRYPT) + ", 0)), 0) NCPFWAGE FROM P_HTRX " +
							"LEFT OUTER JOIN ALLOWNCE ON P_HTRX.PAYCODE=ALLOWNCE.ALLOW_CODE " +
							"WHERE P_HTRX.TRANSTYPE='ALLOW' AND " + (this._PERIODIN.ToString().Trim() != "" ? "P_HTRX.PERIOD IN (" + BuildInList(this._PERIODIN, "PERIODIN", qryParam) + ") " :
								"P_HTRX.PERIOD BETWEEN " + DB.GetParamSyntax() + "PERIOD1 AND " + DB.GetParamSyntax() + "PERIOD2") +
							" AND ALLOWNCE.[YEAR] = " + DB.GetParamSyntax() + "YEAR " +
							"AND ALLOWNCE.IS_ANL='T' AND P_HTRX.EMPCODE = " + DB.GetParamSyntax() + "EMP_NO " +
							"AND ALLOWNCE.IS_FUND IN ('O', 'A') AND P_HTRX.PAYCODE NOT IN ('MOSQ', 'CDAC', 'EUCF', 'SINDA') " +
							"GROUP BY P_HTRX.EMPCODE ORDER BY P_HTRX.EMPCODE ";
			qryParam.Add("EMP_NO", EMP_NO);
			qryParam.Add("YEAR", YEAR);
			qryParam.Add("PERIOD1", PERIOD1);
			qryParam.Add("PERIOD2", PERIOD2);
			DB.ExecuteScalar(STRSQL, bWithTrans, ref retVal, qryParam);
			// The allowance total is capped at 22500 before the rate is applied. For example,
			// 30000 becomes 22500.
			retVal = (retVal > 22500 ? 22500 : retVal);
			retVal = retVal * xRate / 100.0;

			return (retVal);
		}

		public Double Retrieve_Oversea(bool bWithTrans, String EMP_NO, int YEAR)
		{
			Double retVal = 0;

			// Sums OVERSEA_CONT_EE from IRDX8A for the employee and year. Only EMP_NO and YEAR
			// appear in the SQL text.
			String STRSQL = "SELECT COALESCE(SUM(COALESCE(IRDX8A.OVERSEA_CONT_EE, 0)), 0) OVERSEA_CONT_EE FROM " +
							"IRDX8A WHERE IRDX8A.[YEAR] = " + DB.GetParamSyntax() + "YEAR AND IRDX8A.EMPCODE = " + DB.GetParamSyntax() + "EMP_NO " +
							"GROUP BY IRDX8A.EMPCODE ORDER BY IRDX8A.EMPCODE ";

			Dictionary<string, Object> qryParam = new Dictionary<string, Object>();
			qryParam.Add("EMP_NO", EMP_NO);
			qryParam.Add("YEAR", YEAR);
			qryParam.Add("PERIOD1", PERIOD1);
			qryParam.Add("PERIOD2", PERIOD2);
			DB.ExecuteScalar(STRSQL, bWithTrans, ref retVal, qryParam);

			return (retVal);
		}

		/// <summary>
		/// Reads the employee's YTDEMPL bonus columns per period and, guided by the IR8APARA flags,
		/// adds bonus and CPF adjustments to the employee's 'C' or 'L' row through
		/// UpdateBonusAndCPF.
		/// </summary>
		public DataTable Retrieve_BONUSP(bool bWithTrans, String EMP_NO, int YEAR)
		{
			DataTable TABLE_MAIN = new DataTable();
			DataTable TABLE_IR = new DataTable();
			Double NTOTALBONUSP = 0;
			Double NTOTALBONUSPEE = 0;
			Double NTOTALBONUSPER = 0;
			Double NTOTALSUPPEE = 0;
			Double NTOTALCPFMAX = 0;
			String NYEARBONUS = Convert.ToString(YEAR + 1);
			String NPERIOD1 = "";
			// Example: YEAR 2025 gives the range 202501..202502 and NYEARBONUS "2026".
			// BonuSPToPeriod, when set, replaces 202502.
			NPERIOD1 = NPERIOD1 = YEAR.ToString() + "01";
			String NPERIOD2 = YEAR.ToString() + "02";

			if (BonuSPToPeriod != string.Empty)
				NPERIOD2 = this.BonuSPToPeriod;

			String STRSQL = "SELECT YTDEMPL.EMP_CODE, YTDEMPL.PERIOD, SUM(" + Query.Decrypt("YTDEMPL.BONUSP", IS_ENCRYPT) + " ) BONUSP, SUM(" + Query.Decrypt("YTDEMPL.BONUSPEE", IS_ENCRYPT) + ") BONUSPEE, SUM(" + Query.Decrypt("YTDEMPL.BONUSPER", IS_ENCRYPT) + ") BONUSPER " +
							"FROM YTDEMPL WHERE YTDEMPL.PERIOD BETWEEN " + DB.GetParamSyntax() + "PERIOD1 AND " + DB.GetParamSyntax() + "PERIOD2 " +
							"AND YTDEMPL.EMP_CODE = " + DB.GetParamSyntax() + "EMP_NO GROUP BY YTDEMPL.EMP_CODE, YTDEMPL.PERIOD ORDER BY YTDEMPL.EMP_CODE, YTDEMPL.PERIOD ";

			Dictionary<string, Object> qryParam = new Dictionary<string, Object>();
			qryParam.Add("EMP_NO", EMP_NO);
			qryParam.Add("YEAR", NYEARBONUS.ToString());
			qryParam.Add("PERIOD1", NPERIOD1);
			qryParam.Add("PERIOD2", NPERIOD2); DB.FillTable(STRSQL, bWithTrans, ref TABLE_MAIN, qryParam);

			Double BONUSPER = 0;
			Double BONUSPEE = 0;

			String PAID_1997_1998 = (WWTABLEIR8APARA != null && WWTABLEIR8APARA.Rows.Count > 0 && WWTABLEIR8APARA.Rows[0]["PAID_1997_1998"] != null && !String.IsNullOrEmpty(WWTABLEIR8APARA.Rows[0]["PAID_1997_1998"].ToString()) ? WWTABLEIR8APARA.Rows[0]["PAID_1997_1998"].ToString() : "");
			String NINCLUDE1 = (WWTABLEIR8APARA != null && WWTABLEIR8APARA.Rows.Count > 0 && WWTABLEIR8APARA.Rows[0]["INCLUDE1"] != null && !String.IsNullOrEmpty(WWTABLEIR8APARA.Rows[0]["INCLUDE1"].ToString()) ? WWTABLEIR8APARA.Rows[0]["INCLUDE1"].ToString() : "");
			// This reads the first IR8APARA row without a guard, so callers must ensure
			// WWTABLEIR8APARA has rows. RunEngine2 checks this before calling.
			String LAST_PERIOD = WWTABLEIR8APARA.Rows[0]["BONUS_PERIOD"].ToString();
			String BONUS_PAID_1999 = (WWTABLEIR8APARA != null && WWTABLEIR8APARA.Rows.Count > 0 && WWTABLEIR8APARA.Rows[0]["BONUS_PAID_1999"] != null && !String.IsNullOrEmpty(WWTABLEIR8APARA.Rows[0]["BONUS_PAID_1999"].ToString()) ? WWTABLEIR8APARA.Rows[0]["BONUS_PAID_1999"].ToString() : "");
			String NINCLUDE2 = (WWTABLEIR8APARA != null && WWTABLEIR8APARA.Rows.Count > 0 && WWTABLEIR8APARA.Rows[0]["INCLUDE2"] != null && !String.IsNullOrEmpty(WWTABLEIR8APARA.Rows[0]["INCLUDE2"].ToString()) ? WWTABLEIR8APARA.Rows[0]["INCLUDE2"].ToString() : "");

			// This INCLUDE2 comes from the year-9998 rows, not the run year. When it is "T",
			// NTOTALSUPPEE is not subtracted.
			String NAMEOFFIELD = (ADSQRYTBLREFPARA != null && ADSQRYTBLREFPARA.Rows.Count > 0 && ADSQRYTBLREFPARA.Rows[0]["INCLUDE2"] != null && !String.IsNullOrEmpty(ADSQRYTBLREFPARA.Rows[0]["INCLUDE2"].ToString()) ? ADSQRYTBLREFPARA.Rows[0]["INCLUDE2"].ToString() : "");

			for (int i = 0; ((TABLE_MAIN != null) && (i < TABLE_MAIN.Rows.Count)); i++)
			{
				// Empty BONUSPER or BONUSPEE counts as 0, and rows with a zero BONUSPEE add
				// nothing to any total.
				BONUSPER = ((TABLE_MAIN.Rows[i]["BONUSPER"] != null) && (!String.IsNullOrEmpty(TABLE_MAIN.Rows[i]["BONUSPER"].ToString())) ? Convert.ToDouble(TABLE_MAIN.Rows[i]["BONUSPER"].ToString()) : 0);
				BONUSPEE = ((TABLE_MAIN.Rows[i]["BONUSPEE"] != null) && (!String.IsNullOrEmpty(TABLE_MAIN.Rows[i]["BONUSPEE"].ToString())) ? Convert.ToDouble(TABLE_MAIN.Rows[i]["BONUSPEE"].ToString()) : 0);
				if (BONUSPEE == 0)
				{

				}
				else
				{
					// Sums the absolute BONUSPEE of periods in YEAR itself. The total is later
					// subtracted from the 'C' row's CPFEE.
					if ((Math.Abs(BONUSPEE) != 0) && (Convert.ToInt32(TABLE_MAIN.Rows[i]["PERIOD"].ToString().Substring(0, 4)) == YEAR))
					{
						NTOTALSUPPEE += Math.Abs(BONUSPEE);
					}

					// When PAID_1997_1998 is "T", periods up to BONUS_PERIOD add BONUSP to
					// NTOTALBONUSP and their absolute BONUSPEE to NTOTALCPFMAX. For example, with
					// BONUS_PERIOD 202501, period 202501 counts and 202502 does not.
					if (PAID_1997_1998 == "T" && LAST_PERIOD != string.Empty && Convert.ToInt32(TABLE_MAIN.Rows[i]["PERIOD"].ToString()) <= Convert.ToInt32(LAST_PERIOD))
					{
						double ADDITIONAL = 0;
						if (TABLE_MAIN.Rows[i]["BONUSP"].ToString() != String.Empty)
						{
							ADDITIONAL = Convert.ToDouble(TABLE_MAIN.Rows[i]["BONUSP"].ToString());
						}
						NTOTALBONUSP += ADDITIONAL;
						NTOTALCPFMAX += Math.Abs(BONUSPEE);
					}
					else if (NINCLUDE2 == "T" && Convert.ToDouble(TABLE_MAIN.Rows[i]["PERIOD"].ToString()) >= Convert.ToDouble(NYEARBONUS + "01") && Convert.ToDouble(TABLE_MAIN.Rows[i]["PERIOD"].ToString()) <= Convert.ToDouble(NYEARBONUS + "12"))
					{
						// This branch needs periods inside NYEARBONUS, the year after YEAR, so it
						// is reached only when BonuSPToPeriod extends the range into that year.
						NTOTALBONUSPEE += Convert.ToDouble(TABLE_MAIN.Rows[i]["BONUSP"].ToString());
						NTOTALBONUSPER += Math.Abs(BONUSPEE);
					}
				}
			}

			// Removes the bonus-related employee CPF of the year from the 'C' row's CPFEE by
			// passing a negative CV3.
			if (NTOTALSUPPEE != 0)
			{
				if (NAMEOFFIELD != "T")
					UpdateBonusAndCPF("C", EMP_NO, 0, NTOTALSUPPEE * (-1));
			}

			if (PAID_1997_1998 == "T")
			{
				STRSQL = "SELECT * FROM IRDX8A WHERE EMPCODE = " + DB.GetParamSyntax() + "EMP_NO AND [YEAR] = " + DB.GetParamSyntax() + "YEAR ";
				DB.FillTable(STRSQL, bWithTrans, ref TABLE_IR, qryParam);

				// When INCLUDE1 is "F", no CPF amount is moved. Otherwise the amount is replaced
				// by the absolute SUPP_EE of the first IRDX8A row, and stays as summed when IRDX8A
				// has no row.
				if (NINCLUDE1 == "F")
				{
					NTOTALCPFMAX = 0;
				}
				else
				{
					if ((TABLE_IR != null) && (0 < TABLE_IR.Rows.Count))
					{
						Double SUPP_EE1 = ((TABLE_IR.Rows[0]["SUPP_EE"] != null) && (!String.IsNullOrEmpty(TABLE_IR.Rows[0]["SUPP_EE"].ToString())) && (lib.isNumeric(TABLE_IR.Rows[0]["SUPP_EE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(TABLE_IR.Rows[0]["SUPP_EE"].ToString()) : 0);
						NTOTALCPFMAX = Math.Abs(SUPP_EE1);
					}
				}

				if (NTOTALBONUSP != 0)
				{
					// Adds the earlier-period bonus and its CPF to the 'L' row, creating it when
					// missing. The same CPF amount is then subtracted from the 'C' row below.
					UpdateBonusAndCPF("L", EMP_NO, NTOTALBONUSP, NTOTALCPFMAX);
				}

				if (NTOTALCPFMAX != 0)
				{
					UpdateBonusAndCPF("C", EMP_NO, 0, NTOTALCPFMAX * (-1));
				}
			}
			// When INCLUDE2 is empty, the CPF part is zeroed but the bonus is still added to the
			// 'C' row.
			if (BONUS_PAID_1999 == "T")
			{
				if (NINCLUDE2 == "") NTOTALBONUSPER = 0;
				if (NTOTALBONUSPEE != 0)
					UpdateBonusAndCPF("C", EMP_NO, NTOTALBONUSPEE, NTOTALBONUSPER);
			}
			return (TABLE_MAIN);
		}

		/// <summary>
		/// Adds CV2 to BONUS and CV3 to CPFEE of the row matching EMP_NO and TYPE S, comparing both
		/// trimmed and upper-cased. When no row matches, it appends a new row with only those four
		/// columns set.
		/// </summary>
		private void UpdateBonusAndCPF(String S, String EMP_NO, Double CV2, Double CV3)
		{
			DataTable CALCULATEMAIN_TMP = this.CALCULATEMAIN_TABLE;
			Boolean bFoundEmployee = false;
			Int32 ptrRow = -1;
			Double Bonus_Amt = 0;
			Double CPF_Amt = 0;
			EMP_NO = (!String.IsNullOrEmpty(EMP_NO) ? EMP_NO.ToUpper().Trim() : "");
			S = (!String.IsNullOrEmpty(S) ? S.ToUpper().Trim() : "");

			// The loop does not stop at the first hit, so if duplicate rows match, the last one is
			// updated.
			for (int i = 0; ((CALCULATEMAIN_TMP != null) && (i < CALCULATEMAIN_TMP.Rows.Count)); i++)
			{
				String DATA_EMP_NO = (CALCULATEMAIN_TMP.Rows[i]["EMP_NO"] != null && !String.IsNullOrEmpty(CALCULATEMAIN_TMP.Rows[i]["EMP_NO"].ToString()) ? CALCULATEMAIN_TMP.Rows[i]["EMP_NO"].ToString().Trim() : "");
				String S1 = (CALCULATEMAIN_TMP.Rows[i]["TYPE"] != null && !String.IsNullOrEmpty(CALCULATEMAIN_TMP.Rows[i]["TYPE"].ToString()) ? CALCULATEMAIN_TMP.Rows[i]["TYPE"].ToString().Trim() : "");
				if ((DATA_EMP_NO.ToUpper() == EMP_NO) && (S == S1))
				{
					bFoundEmployee = true;
					ptrRow = i;

				}
			}

			if (bFoundEmployee)
			{
				Bonus_Amt = ((CALCULATEMAIN_TMP.Rows[ptrRow]["BONUS"] != null) && (!String.IsNullOrEmpty(CALCULATEMAIN_TMP.Rows[ptrRow]["BONUS"].ToString())) && (lib.isNumeric(CALCULATEMAIN_TMP.Rows[ptrRow]["BONUS"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(CALCULATEMAIN_TMP.Rows[ptrRow]["BONUS"].ToString()) : 0);
				CPF_Amt = ((CALCULATEMAIN_TMP.Rows[ptrRow]["CPFEE"] != null) && (!String.IsNullOrEmpty(CALCULATEMAIN_TMP.Rows[ptrRow]["CPFEE"].ToString())) && (lib.isNumeric(CALCULATEMAIN_TMP.Rows[ptrRow]["CPFEE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(CALCULATEMAIN_TMP.Rows[ptrRow]["CPFEE"].ToString()) : 0);
				CALCULATEMAIN_TMP.Rows[ptrRow]["BONUS"] = Bonus_Amt + CV2;
				CALCULATEMAIN_TMP.Rows[ptrRow]["CPFEE"] = CPF_Amt + CV3;
			}
			else
			{
				Bonus_Amt = 0;
				CPF_Amt = 0;
				// The appended row has only EMP_NO, TYPE, BONUS and CPFEE set. The other columns
				// take their column defaults.
				DataRow drNext = CALCULATEMAIN_TMP.NewRow();
				drNext["EMP_NO"] = EMP_NO;
				drNext["TYPE"] = S;
				drNext["BONUS"] = Bonus_Amt + CV2;
				drNext["CPFEE"] = CPF_Amt + CV3;
				CALCULATEMAIN_TMP.Rows.Add(drNext);
			}
			// Accepting changes here leaves appended and edited rows in the Unchanged state.
			CALCULATEMAIN_TMP.AcceptChanges();
		}

	}
}
