/*
 * Recalculates and persists one employee's payroll pieces inside a single database transaction,
 * and reads back the summed amounts. BeginTransaction opens a read-uncommitted transaction and
 * passes it to the calculator components, so their reads and saves share it until Commit or
 * Rollback. GetTotal and the Retrieve methods read summed transaction amounts into fields or
 * return values. CalGRPNPLOTMain drives the rest-day, shift and overtime recalculation: it
 * rewrites each row's AMT_EE, saves the row, and adds the amount into shared accumulators such as
 * CPFWAGE, NMSOWAGE and ALLOWANCESUBNPL. Convert_FWL_PR_Code can switch FUND_LEVY to "PR" and save
 * that change through UpdateOnlyEmployee, Store appends a summary row to _BASICTABLE, and CleanUp
 * drops the component references.
 */
using System;
using System.Data;
using System.Linq;

namespace Lorrerex.PayrollCore.Core
{
    public partial class INDO_MAIN
    {
    /// <summary>
    /// Returns false instead of throwing if opening the transaction or handing it out fails.
    /// Components assigned before the failure hold the new transaction, while later ones keep their
    /// old value. A field already nulled by CleanUp also lands in the catch.
    /// </summary>
    protected bool BeginTransaction()
		{
			bool result = true;
			try
			{
				// With ReadUncommitted, reads can see other transactions' uncommitted rows. Every
				// component given this transaction saves inside it, so one Commit or Rollback
				// settles all their writes together.
				this.TRANSACTIONS = this.CONNECTIONS.BeginTransaction(IsolationLevel.ReadUncommitted);
				this.Basic.TRANSACTIONS = this.TRANSACTIONS;
				this.Fixed.TRANSACTIONS = this.TRANSACTIONS;
				this.OT.TRANSACTIONS = this.TRANSACTIONS;
				this.AllLeaves.TRANSACTIONS = this.TRANSACTIONS;
				this.ProAllow.TRANSACTIONS = this.TRANSACTIONS;
				this.Cpf.TRANSACTIONS = this.TRANSACTIONS;
				this.GRP.TRANSACTIONS = this.TRANSACTIONS;
				this.Bonus_Special.TRANSACTIONS = this.TRANSACTIONS;
				this.Com.TRANSACTIONS = this.TRANSACTIONS;
				this.Restday.TRANSACTIONS = this.TRANSACTIONS;
				this.Shift.TRANSACTIONS = this.TRANSACTIONS;
				this.Init.TRANSACTIONS = this.TRANSACTIONS;
				this.Nsp.TRANSACTIONS = this.TRANSACTIONS;
			}
			catch
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Acts on whatever TRANSACTIONS holds from the last BeginTransaction call. If it was never
		/// set, this throws NullReferenceException, and the same applies to Rollback.
		/// </summary>
		protected void Commit()
		{
			this.TRANSACTIONS.Commit();
		}

		protected void Rollback()
		{
			this.TRANSACTIONS.Rollback();
		}

		/// <summary>
		/// Each column named below must exist in _BASICTABLE, or the DataRow indexer throws
		/// ArgumentException before the row is added. The FUND1 argument is stored in the FUNDCLASS
		/// column.
		/// </summary>
		protected void Store(string EMPCODE, string EMPNAME, double BASIC, double DAILYRATE, double HOURLYRATE, double ALLOWANCES, double SHIFT, double OVERTIME, double RESTDAY, double DEDUCTION, double GROSSWAGE, double CPFWAGE, double CPFEMPLOYEE, double CPFEMPLOYER, double FWL, double SDF, double CFUND, string FUND1, double AGE, DateTime HIREDDATE, double NETWAGE, double TOTALNPL)
		{
			DataRow dataRow = this._BASICTABLE.NewRow();
			dataRow["EMPCODE"] = EMPCODE;
			dataRow["EMPNAME"] = EMPNAME;

			dataRow["AGE"] = AGE;
			dataRow["HIREDDATE"] = HIREDDATE;

			dataRow["BASIC"] = BASIC;
			dataRow["DAILYRATE"] = DAILYRATE;
			dataRow["HOURLYRATE"] = HOURLYRATE;
			dataRow["ALLOWANCES"] = ALLOWANCES;
			dataRow["DEDUCTION"] = DEDUCTION;
			dataRow["SHIFT"] = SHIFT;
			dataRow["OVERTIME"] = OVERTIME;
			dataRow["RESTDAY"] = RESTDAY;
			dataRow["GROSSWAGE"] = GROSSWAGE;
			dataRow["CPFWAGE"] = CPFWAGE;
			dataRow["CPFEMPLOYEE"] = CPFEMPLOYEE;
			dataRow["CPFEMPLOYER"] = CPFEMPLOYER;
			dataRow["FWL"] = FWL;
			dataRow["SDF"] = SDF;
			dataRow["CFUND"] = CFUND;
			dataRow["FUNDCLASS"] = FUND1;
			dataRow["NETWAGE"] = NETWAGE;
			dataRow["TOTALNPL"] = TOTALNPL;

			this._BASICTABLE.Rows.Add(dataRow);
			dataRow = null;
		}

		/// <summary>
		/// After this runs, using any nulled component throws NullReferenceException. That includes
		/// BeginTransaction, which catches it and returns false. GC.Collect forces a full
		/// collection right away.
		/// </summary>
		protected void CleanUp()
		{
			this.Init = null;
			this.Validation = null;
			this.Basic = null;
			this.Fixed = null;
			this.OT = null;
			this.AllLeaves = null;
			this.ProAllow = null;
			this.Cpf = null;
			this.GRP = null;
			this.Restday = null;
			this.Shift = null;
			GC.Collect();
		}

		/// <summary>
		/// Copies per-TRANSTYPE sums of FREQUENCY and AMT_EE into fields. A type with no rows
		/// leaves its fields at their previous values, and nothing changes if the load fails or
		/// returns no rows.
		/// </summary>
		protected void GetTotal()
		{
			DataAccess._P_HTRX _P_HTRX = new DataAccess._P_HTRX(this.CONNECTIONS, this.TRANSACTIONS);
			_P_HTRX.ClearDataSet();
			if (_P_HTRX.LoadSum4TransType(this.PERIOD, this.CYCLE, this.EMPCODE, this.TRIAL_RAN))
			{
				DataTable dataTable = _P_HTRX.GetDataSet.Tables[0];
				DataRow[] array = null;
				if (dataTable != null && dataTable.Rows.Count > 0)
				{
					array = dataTable.Select("TRANSTYPE='ABSENT'");
					if (array != null && array.Length != 0)
					{
						this.NTOTAL_ABSENT_FREQ = array.Sum((DataRow x) => Convert.ToDouble(x["FREQUENCY"]));
						// ABSENT assigns CpfNTOTAL_NPL, and the NPL_DAY and NPL_HOUR blocks then
						// add to it, so this block must stay first. With ABSENT 50, NPL_DAY 100
						// and NPL_HOUR 20, the total is 170. Without ABSENT rows, the NPL amounts
						// are added onto the value left from before.
						this.CpfNTOTAL_NPL = array.Sum((DataRow x) => Convert.ToDouble(x["AMT_EE"]));
					}
					array = dataTable.Select("TRANSTYPE='NPL_DAY'");
					if (array != null && array.Length != 0)
					{
						// NTOTAL_NPL_FREQ is never reset here, so each call adds onto its current
						// value. ABSENT frequencies go to NTOTAL_ABSENT_FREQ instead, even though
						// ABSENT amounts join the NPL amount total.
						this.NTOTAL_NPL_FREQ += array.Sum((DataRow x) => Convert.ToDouble(x["FREQUENCY"]));
						this.CpfNTOTAL_NPL += array.Sum((DataRow x) => Convert.ToDouble(x["AMT_EE"]));
					}
					array = dataTable.Select("TRANSTYPE='NPL_HOUR'");
					if (array != null && array.Length != 0)
					{
						this.NTOTAL_NPL_FREQ += array.Sum((DataRow x) => Convert.ToDouble(x["FREQUENCY"]));
						this.CpfNTOTAL_NPL += array.Sum((DataRow x) => Convert.ToDouble(x["AMT_EE"]));
					}
					array = dataTable.Select("TRANSTYPE='OVERTIME'");
					if (array != null && array.Length != 0)
					{
						this.NTOTAL_OT_FREQ = array.Sum((DataRow x) => Convert.ToDouble(x["FREQUENCY"]));
						this.CpfNTOTAL_OT = array.Sum((DataRow x) => Convert.ToDouble(x["AMT_EE"]));
					}
					array = dataTable.Select("TRANSTYPE='SHIFT'");
					if (array != null && array.Length != 0)
					{
						this.NTOTAL_SHIFTALLOWANCE_FREQ = array.Sum((DataRow x) => Convert.ToDouble(x["FREQUENCY"]));
						this.CpfNTOTAL_SHIFTALLOWANCE = array.Sum((DataRow x) => Convert.ToDouble(x["AMT_EE"]));
					}
					array = dataTable.Select("TRANSTYPE='RESTDAY'");
					if (array != null && array.Length != 0)
					{
						this.NTOTAL_RD_REQ = array.Sum((DataRow x) => Convert.ToDouble(x["FREQUENCY"]));
						this.CpfNTOTAL_RD = array.Sum((DataRow x) => Convert.ToDouble(x["AMT_EE"]));
					}
				}
			}
		}

		/// <summary>
		/// Sums AMT_EE over every row of three detail tables loaded with the same period, cycle,
		/// employee and trial key. A table whose load returns false contributes 0.
		/// </summary>
		protected double RetrieveTotalNPL()
		{
			double num = 0.0;
			DataAccess._P_DTRXAS _P_DTRXAS = new DataAccess._P_DTRXAS(this.CONNECTIONS, this.TRANSACTIONS);
			if (_P_DTRXAS.LoadByKey(this.PERIOD, this.CYCLE, this.EMPCODE, this.TRIAL_RAN))
			{
				// Rewind puts the cursor on the first row, and AMT_EE reads the current row.
				// MoveNext advances the cursor, so the loop visits RowCount rows once each.
				_P_DTRXAS.Rewind();
				for (int i = 0; i < _P_DTRXAS.RowCount; i++)
				{
					num += _P_DTRXAS.AMT_EE;
					_P_DTRXAS.MoveNext();
				}
			}
			_P_DTRXAS = null;
			DataAccess._P_DTRXND _P_DTRXND = new DataAccess._P_DTRXND(this.CONNECTIONS, this.TRANSACTIONS);
			if (_P_DTRXND.LoadByKey(this.PERIOD, this.CYCLE, this.EMPCODE, this.TRIAL_RAN))
			{
				_P_DTRXND.Rewind();
				for (int j = 0; j < _P_DTRXND.RowCount; j++)
				{
					num += _P_DTRXND.AMT_EE;
					_P_DTRXND.MoveNext();
				}
			}
			_P_DTRXND = null;
			DataAccess._P_DTRXNH _P_DTRXNH = new DataAccess._P_DTRXNH(this.CONNECTIONS, this.TRANSACTIONS);
			if (_P_DTRXNH.LoadByKey(this.PERIOD, this.CYCLE, this.EMPCODE, this.TRIAL_RAN))
			{
				_P_DTRXNH.Rewind();
				for (int k = 0; k < _P_DTRXNH.RowCount; k++)
				{
					num += _P_DTRXNH.AMT_EE;
					_P_DTRXNH.MoveNext();
				}
			}
			_P_DTRXNH = null;
			return num;
		}

		/// <summary>
		/// Reads AMT_EE only from the first row that LoadSumOT returns, and returns 0 when the load
		/// fails.
		/// </summary>
		protected double RetrieveOvertime()
		{
			double result = 0.0;
			DataAccess._P_DTRXOT _P_DTRXOT = new DataAccess._P_DTRXOT(this.CONNECTIONS, this.TRANSACTIONS);
			if (_P_DTRXOT.LoadSumOT(this.PERIOD, this.CYCLE, this.EMPCODE, this.TRIAL_RAN))
			{
				_P_DTRXOT.Rewind();
				result = _P_DTRXOT.AMT_EE;
			}
			return result;
		}

		/// <summary>
		/// Uses the same rewind-and-sum pattern as RetrieveTotalNPL, over one table.
		/// </summary>
		protected double RetrieveShift()
		{
			double num = 0.0;
			DataAccess._P_DTRXSF _P_DTRXSF = new DataAccess._P_DTRXSF(this.CONNECTIONS, this.TRANSACTIONS);
			if (_P_DTRXSF.LoadByKey(this.PERIOD, this.CYCLE, this.EMPCODE, this.TRIAL_RAN))
			{
				_P_DTRXSF.Rewind();
				for (int i = 0; i < _P_DTRXSF.RowCount; i++)
				{
					num += _P_DTRXSF.AMT_EE;
					_P_DTRXSF.MoveNext();
				}
			}
			_P_DTRXSF = null;
			return num;
		}

		/// <summary>
		/// Uses the same rewind-and-sum pattern, over the rest-day table.
		/// </summary>
		protected double RetrieveRestDay()
		{
			double num = 0.0;
			DataAccess._P_DTRXRD _P_DTRXRD = new DataAccess._P_DTRXRD(this.CONNECTIONS, this.TRANSACTIONS);
			if (_P_DTRXRD.LoadByKey(this.PERIOD, this.CYCLE, this.EMPCODE, this.TRIAL_RAN))
			{
				_P_DTRXRD.Rewind();
				for (int i = 0; i < _P_DTRXRD.RowCount; i++)
				{
					num += _P_DTRXRD.AMT_EE;
					_P_DTRXRD.MoveNext();
				}
			}
			_P_DTRXRD = null;
			return num;
		}

		public string GetEmployeeStatus()
		{
			return this.Com.GetEmployeeStatus();
		}

		/// <summary>
		/// May change FUND_LEVY to "PR", both on this object and in the saved employee record. The
		/// deciding month comes from PR_APPROVE_DATE when the current levy is "NONE", and from
		/// FWL_TO_PR_DATE for other levies not in the excluded list.
		/// </summary>
		protected void Convert_FWL_PR_Code()
		{
			// An employee already on "PR" is left untouched, so repeated calls make no further
			// saves.
			if (this.FUND_LEVY == "PR")
			{
				return;
			}
			int year;
			int num;
			int day;
			string text;
			// The first branch needs both a levy of "NONE" and an approval date later than the
			// fixed date it is compared with.
			if (this.PR_APPROVE_DATE > DateTime.Parse("01/01/1950") && this.FUND_LEVY == "NONE")
			{
				year = this.PR_APPROVE_DATE.Year;
				num = this.PR_APPROVE_DATE.Month;
				day = this.PR_APPROVE_DATE.Day;
				// Builds the four-digit year followed by the two-digit month; month 3 is padded to
				// "03". That text compares as an integer with PERIOD.
				text = year.ToString() + num.ToString().PadLeft(2, '0');
				// The comparison is strict, so a PERIOD equal to the approval month does not
				// convert; only later periods do. int.Parse throws FormatException if PERIOD is
				// not an integer string.
				if (int.Parse(this.PERIOD) > int.Parse(text))
				{
					this.FUND_LEVY = "PR";
					// Updating the field as well as the database means later steps in this run
					// already see "PR".
					this.UpdateOnlyEmployee(this.EMPCODE, "PR");
				}
			}
			else
			{
				// In this branch a levy of "NONE" means the approval date failed the first test,
				// so no conversion happens.
				if (this.FWL_TO_PR_DATE == DateTime.Parse("01/01/2009") || this.FUND_LEVY == "NONE")
				{
					return;
				}
				// Levies in this list never convert. Any other levy still needs an approval date
				// past the fixed date, but its month is taken from FWL_TO_PR_DATE rather than the
				// approval date.
				if (this.FUND_LEVY != "PR_ER" && this.FUND_LEVY != "PR" && this.FUND_LEVY != "PENSION" && this.FUND_LEVY != "CSM" && this.FUND_LEVY != "MPF" && this.FUND_LEVY != "FIX" && this.FUND_LEVY != "VOL1" && this.FUND_LEVY != "VOL2" && this.FUND_LEVY != "VOL3" && this.FUND_LEVY != "VOL4" && this.FUND_LEVY != "VOL5" && this.FUND_LEVY != "PEN" && this.FUND_LEVY != "NPE" && this.FUND_LEVY != "CLASS1" && this.FUND_LEVY != "COW" && this.PR_APPROVE_DATE > DateTime.Parse("01/01/1950"))
				{
					year = this.FWL_TO_PR_DATE.Year;
					num = this.FWL_TO_PR_DATE.Month;
					day = this.FWL_TO_PR_DATE.Day;
					text = year.ToString() + num.ToString().PadLeft(2, '0');
					if (int.Parse(this.PERIOD) > int.Parse(text))
					{
						this.FUND_LEVY = "PR";
						this.UpdateOnlyEmployee(this.EMPCODE, "PR");
					}
				}
			}
		}

		/// <summary>
		/// Loads the employee, changes FUND_LEVY, reassigns every other property to its loaded
		/// value, and saves within the shared transaction. If LoadByKey finds nothing, nothing is
		/// saved and no error is raised.
		/// </summary>
		protected void UpdateOnlyEmployee(string EMP_NO, string FUND_LEVY)
		{
			BusinessLogic.EMPLOYEE employee = new BusinessLogic.EMPLOYEE(this.CONNECTIONS, this.TRANSACTIONS);
			if (employee.LoadByKey(EMP_NO))
			{
				employee.EMP_NO = EMP_NO;
				employee.FUND_LEVY = FUND_LEVY;
				employee.EMP_NAME = employee.EMP_NAME;
				employee.FIRSTNAME = employee.FIRSTNAME;
				employee.MIDDLENAME = employee.MIDDLENAME;
				employee.SURNAME = employee.SURNAME;
				employee.EMP_ALIAS = employee.EMP_ALIAS;
				employee.BLOOD_TYPE = employee.BLOOD_TYPE;
				employee.FWL_TO_PR_DATE = employee.FWL_TO_PR_DATE;
				employee.DOB = employee.DOB;
				employee.SEX = employee.SEX;
				employee.MARITAL_STATUS = employee.MARITAL_STATUS;
				employee.SEX_TITLE = employee.SEX_TITLE;
				employee.DEPENDENT_CHILD = employee.DEPENDENT_CHILD;
				employee.RACE_CODE = employee.RACE_CODE;
				employee.NATIONAL_CODE = employee.NATIONAL_CODE;
				employee.RELIGION_CODE = employee.RELIGION_CODE;
				employee.OLD_IC = employee.OLD_IC;
				employee.NEW_IC = employee.NEW_IC;
				employee.PASSPORT_NO = employee.PASSPORT_NO;
				employee.PASSPORT_ISSUE_DATE = employee.PASSPORT_ISSUE_DATE;
				employee.PASSPORT_EXPIRE_DATE = employee.PASSPORT_EXPIRE_DATE;
				employee.PASSPORT_VALIDITY = employee.PASSPORT_VALIDITY;
				employee.IC_COLOR = employee.IC_COLOR;
				employee.IC_CHECK_NO = employee.IC_CHECK_NO;
				employee.PR_APPROVE_DATE = employee.PR_APPROVE_DATE;
				employee.PAY_GROUP = employee.PAY_GROUP;
				employee.MESSAGE1 = employee.MESSAGE1;
				employee.MESSAGE2 = employee.MESSAGE2;
				employee.IC_EXPIRED_DATE = employee.IC_EXPIRED_DATE;
				employee.SPOUSE_MARRIED_DATE = employee.SPOUSE_MARRIED_DATE;
				employee.E_PASS = employee.E_PASS;
				employee.DOBCTRY = employee.DOBCTRY;
				employee.HIRED_DATE = employee.HIRED_DATE;
				employee.SUPERVISORCODE = employee.SUPERVISORCODE;
				employee.SUPERVISORCODE2 = employee.SUPERVISORCODE2;
				employee.SUPERVISORNAME2 = employee.SUPERVISORNAME2;
				employee.SUPERVISORCODE3 = employee.SUPERVISORCODE3;
				employee.SUPERVISORNAME3 = employee.SUPERVISORNAME3;
				employee.CITIZEN_CODE = employee.CITIZEN_CODE;
				employee.CLASSIFICATION_CODE = employee.CLASSIFICATION_CODE;
				employee.EDUCATION_CODE = employee.EDUCATION_CODE;
				employee.PHOTOGRAPH = employee.PHOTOGRAPH;
				employee.HIDE_WAGE = employee.HIDE_WAGE;
				employee.PAY_TYPE = employee.PAY_TYPE;
				employee.MID_MTH_AMT = employee.MID_MTH_AMT;
				employee.MID_MTH_PERCENT = employee.MID_MTH_PERCENT;
				employee.BONUS_FACTOR = employee.BONUS_FACTOR;
				employee.BASE_WAGE = employee.BASE_WAGE;
				employee.INCREMENT = employee.INCREMENT;
				employee.FUND_AC_NO = employee.FUND_AC_NO;
				employee.BATCH_NO = employee.BATCH_NO;
				employee.INCOME_TAX_AC_NO = employee.INCOME_TAX_AC_NO;
				employee.IS_CHG_FUND = employee.IS_CHG_FUND;
				employee.CATEGORY = employee.CATEGORY;
				employee.WP_TYPE = employee.WP_TYPE;
				employee.EMP_PASS_ISSUE_DATE = employee.EMP_PASS_ISSUE_DATE;
				employee.EMP_PASS_EFFECTIVE = employee.EMP_PASS_EFFECTIVE;
				employee.WORKPERMIT_DURATION = employee.WORKPERMIT_DURATION;
				employee.EMP_PASS_EXPIRY = employee.EMP_PASS_EXPIRY;
				employee.EMP_PASS_CANCEL = employee.EMP_PASS_CANCEL;
				employee.RENEWAL = employee.RENEWAL;
				employee.TERMINATION_DATE = employee.TERMINATION_DATE;
				employee.TERMINATION_STATUS = employee.TERMINATION_STATUS;
				employee.IS_SEMI_MTH = employee.IS_SEMI_MTH;
				employee.LAST_PAYMENT_DATE = employee.LAST_PAYMENT_DATE;
				employee.EMP_PASS_AC_NO = employee.EMP_PASS_AC_NO;
				employee.BRANCH_CODE = employee.BRANCH_CODE;
				employee.LOCATION_CODE = employee.LOCATION_CODE;
				employee.LEAVE_SCHEME = employee.LEAVE_SCHEME;
				employee.BENEFIT_SCHEME = employee.BENEFIT_SCHEME;
				employee.LOCAL_CURR_CODE = employee.LOCAL_CURR_CODE;
				employee.FCURR_CODE = employee.FCURR_CODE;
				employee.STOP_STDATE = employee.STOP_STDATE;
				employee.STOP_ENDDATE = employee.STOP_ENDDATE;
				employee.NK_NO = employee.NK_NO;
				employee.RFUND_CODE1 = employee.RFUND_CODE1;
				employee.RFUND_CODE2 = employee.RFUND_CODE2;
				employee.HRS_WORK_PERYEAR = employee.HRS_WORK_PERYEAR;
				employee.DAY_WORK_PERWEEK = employee.DAY_WORK_PERWEEK;
				employee.NPLRATE_FMLR_CODE = employee.NPLRATE_FMLR_CODE;
				employee.IS_CP22A_OLD = employee.IS_CP22A_OLD;
				employee.FUND_INITIAL = employee.FUND_INITIAL;
				employee.JOB_GRADE_CODE = employee.JOB_GRADE_CODE;
				employee.DAYRATE_FMLR_CODE = employee.DAYRATE_FMLR_CODE;
				employee.SERVICE_CODE = employee.SERVICE_CODE;
				employee.QUALIFICATION_CODE = employee.QUALIFICATION_CODE;
				employee.SVS_PERIOD = employee.SVS_PERIOD;
				employee.SERVICE_POINT = employee.SERVICE_POINT;
				employee.POINT_AMT = employee.POINT_AMT;
				employee.SVS_PERCENT = employee.SVS_PERCENT;
				employee.FUND_CLASS = employee.FUND_CLASS;
				employee.TOTAL_SERVAMT = employee.TOTAL_SERVAMT;
				employee.VOLNTRY_DESC = employee.VOLNTRY_DESC;
				employee.EE_VOLNTRY_FUND = employee.EE_VOLNTRY_FUND;
				employee.ER_VOLNTRY_FUND = employee.ER_VOLNTRY_FUND;
				employee.Save();
			}
			employee = null;
		}

		/// <summary>
		/// The guard checks the _CTYPE field, while the branch below reads the CTYPE argument. With
		/// "OTNPL", only the overtime rows are recalculated.
		/// </summary>
		public void CalGRPNPLOTMain(string CTYPE)
		{
			if (this.Com.CheckPayTransaction(this._CTYPE))
			{
				if (CTYPE == "OTNPL")
				{
					this.CalOTNPLGrp();
					return;
				}
				// Both totals are zeroed here because the shift and rest-day getters below add
				// into ALLOWANCESUBNPL. CalOTNPLGrp adds onto both totals without zeroing them.
				this.ALLOWANCESUBNPL = 0.0;
				this.ALLOWANCESUBGRP = 0.0;
				// Besides the values they return, the shift and rest-day getters rewrite and save
				// their rows and add to CPFWAGE, CPFORDWAGE, CPFAWWAGE, NONCPFWAGE and NMSOWAGE.
				this.TOTALALLOWSUBJ_TOOT = this.getTotalAllowSubj_toOT() + this.getSpecialAllwSubj_toOT();
				this.TOTALSHIFTSUBJ_TOOT = this.getTotalShiftSubj_toOT();
				this.TOTALRDSUBJ_TOOT = this.getTotalRDSubj_toOT();
			}
		}

		/// <summary>
		/// Recalculates and saves each overtime row for this employee and period. It adds IS_NPL
		/// and IS_GRP amounts into the allowance totals, then adds the sum of positive new amounts
		/// to CPFWAGE and CPFORDWAGE.
		/// </summary>
		public void CalOTNPLGrp()
		{
			this.SM = new PayrollScript.Core.SCRIPT_MAIN(this.CONNECTIONS, this.TRANSACTIONS);
			double num = 0.0;
			DataAccess._P_DTRXOT _P_DTRXOT = new DataAccess._P_DTRXOT(this.CONNECTIONS, this.TRANSACTIONS);
			// The load result is ignored; when RowCount is 0, the loop simply does not run.
			_P_DTRXOT.LoadByKey(this.PERIOD, this.CYCLE, this.EMPCODE, this.TRIAL_RAN);
			if (_P_DTRXOT.RowCount > 0)
			{
				_P_DTRXOT.Rewind();
			}
			for (int i = 0; i < _P_DTRXOT.RowCount; i++)
			{
				DataAccess._PPARA_OT _PPARA_OT = new DataAccess._PPARA_OT(this.CONNECTIONS, this.TRANSACTIONS);
				// These flags add AMT_EE as loaded, before the amount is recalculated further
				// down.
				if (_PPARA_OT.LoadByKey(_P_DTRXOT.NO, _P_DTRXOT.PAYCODE.Trim(), this.PROFILECODE.Trim()))
				{
					if (_PPARA_OT.IS_NPL == "T")
					{
						this.ALLOWANCESUBNPL += _P_DTRXOT.AMT_EE;
					}
					if (_PPARA_OT.IS_GRP == "T")
					{
						this.ALLOWANCESUBGRP += _P_DTRXOT.AMT_EE;
					}
				}
				// The first factor-1.0 row's RATE becomes the base for every later row with FACTOR
				// above 1.0 under the TORMENEX option, so row order matters; if no factor-1.0 row has
				// been read yet, OT_10_TORMENEX keeps whatever value it held before this call.
				if (this._TORMENEX_ENABLED && _P_DTRXOT.FACTOR == 1.0)
				{
					this.OT_10_TORMENEX = _P_DTRXOT.RATE;
				}
				// A nonzero script formula value takes precedence over both rate calculations, and
				// the formula is evaluated twice.
				if (this._SCRIPT_RUN && this.SM.GetValueFromFormulaCode(_P_DTRXOT.PAYCODE.Trim(), this.EMPCODE, this.PERIOD, this.CYCLE) != 0.0)
				{
					_P_DTRXOT.AMT_EE = this.SM.GetValueFromFormulaCode(_P_DTRXOT.PAYCODE.Trim(), this.EMPCODE, this.PERIOD, this.CYCLE);
				}
				else if (this._TORMENEX_ENABLED && _P_DTRXOT.FACTOR > 1.0)
				{
					// With the TORMENEX option, 3 hours at FACTOR 1.5 on a base rate of 10 give
					// 45, whatever this row's own RATE is.
					_P_DTRXOT.AMT_EE = _P_DTRXOT.FREQUENCY * _P_DTRXOT.FACTOR * this.OT_10_TORMENEX;
				}
				else
				{
					// Without the option, 3 hours at RATE 15 give 45.
					_P_DTRXOT.AMT_EE = _P_DTRXOT.FREQUENCY * _P_DTRXOT.RATE;
				}
				this.lib = new Lib.Library();
				if (this.COUNTRY == "INDONESIA")
				{
					// Indonesian amounts round to whole units, with halves away from zero: 44.5
					// becomes 45 and -44.5 becomes -45.
					_P_DTRXOT.AMT_EE = Math.Round(_P_DTRXOT.AMT_EE, 0, MidpointRounding.AwayFromZero);
				}
				else
				{
					_P_DTRXOT.AMT_EE = this.lib.FltRound(this.lib.FltRound(_P_DTRXOT.AMT_EE, 8), 2);
				}
				// Zero and negative amounts are still saved but are left out of the wage total.
				if (_P_DTRXOT.AMT_EE > 0.0)
				{
					num += _P_DTRXOT.AMT_EE;
				}
				_P_DTRXOT.ID = _P_DTRXOT.ID;
				_P_DTRXOT.PERIOD = _P_DTRXOT.PERIOD;
				_P_DTRXOT.CYCLE = _P_DTRXOT.CYCLE;
				_P_DTRXOT.EMPCODE = _P_DTRXOT.EMPCODE;
				_P_DTRXOT.NO = _P_DTRXOT.NO;
				_P_DTRXOT.PAYCODE = _P_DTRXOT.PAYCODE;
				_P_DTRXOT.FREQUENCY = _P_DTRXOT.FREQUENCY;
				_P_DTRXOT.RATE = _P_DTRXOT.RATE;
				if (this.TRIAL_RUN)
				{
					_P_DTRXOT.TRIAL_RUN = "T";
				}
				else
				{
					_P_DTRXOT.TRIAL_RUN = "F";
				}
				// FACTOR is overwritten from OT_RATE only after the amount was computed, so the
				// new factor is stored on the row but did not affect this amount. A non-numeric
				// OT_RATE is rethrown with the original message appended.
				if (_PPARA_OT.OTTYPE.ToString().Trim() != "")
				{
					try
					{
						_P_DTRXOT.FACTOR = Convert.ToDouble(_PPARA_OT.OT_RATE);
					}
					catch (Exception ex3)
					{
						throw new Exception("PPARA_OT.OT_RATE variable data error. Payrollmain.cs(ln:7174). " + ex3.Message);
					}
				}
				else
				{
					_P_DTRXOT.FACTOR = _P_DTRXOT.FACTOR;
				}
				// OT_TYPE takes the parameter's OT_STATUS when that is not blank; otherwise the
				// row keeps its own.
				if (_PPARA_OT.OT_STATUS.Trim() != "")
				{
					_P_DTRXOT.OT_TYPE = _PPARA_OT.OT_STATUS.Trim();
				}
				else
				{
					_P_DTRXOT.OT_TYPE = _P_DTRXOT.OT_TYPE;
				}
				_P_DTRXOT.DESCR = _P_DTRXOT.DESCR;
				_P_DTRXOT.BATCH_GROUP = this._BATCH_GROUP;
				_P_DTRXOT.CPFREFERENCE = this._EMPLOYER_CPF_REF;
				_P_DTRXOT.Save(1);
				_PPARA_OT = null;
				_P_DTRXOT.MoveNext();
			}
			// This addition has no ISCPF check, unlike the rest-day and shift getters.
			if (num > 0.0)
			{
				this.CPFWAGE += num;
				this.CPFORDWAGE += num;
			}
			this.SM = null;
		}

		/// <summary>
		/// Recalculates, saves and classifies each rest-day row. The flags used here are run-wide
		/// fields, so every row is treated alike, and the return value counts amounts only when
		/// _RESTDAY_OT is "T".
		/// </summary>
		protected double getTotalRDSubj_toOT()
		{
			this.SM = new PayrollScript.Core.SCRIPT_MAIN(this.CONNECTIONS, this.TRANSACTIONS);
			double num = 0.0;
			DataAccess._P_DTRXRD _P_DTRXRD = new DataAccess._P_DTRXRD(this.CONNECTIONS, this.TRANSACTIONS);
			if (_P_DTRXRD.LoadByKey(this.PERIOD, this.CYCLE, this.EMPCODE, this.TRIAL_RAN))
			{
				_P_DTRXRD.Rewind();
				for (int i = 0; i < _P_DTRXRD.RowCount; i++)
				{
					// The precedence is the same as for overtime: a nonzero script value,
					// otherwise FREQUENCY times RATE, then country rounding.
					if (this._SCRIPT_RUN && this.SM.GetValueFromFormulaCode(_P_DTRXRD.PAYCODE.Trim(), this.EMPCODE, this.PERIOD, this.CYCLE) != 0.0)
					{
						_P_DTRXRD.AMT_EE = this.SM.GetValueFromFormulaCode(_P_DTRXRD.PAYCODE.Trim(), this.EMPCODE, this.PERIOD, this.CYCLE);
					}
					else
					{
						_P_DTRXRD.AMT_EE = _P_DTRXRD.FREQUENCY * _P_DTRXRD.RATE;
					}
					this.lib = new Lib.Library();
				if (this.COUNTRY == "INDONESIA")
				{
					_P_DTRXRD.AMT_EE = Math.Round(_P_DTRXRD.AMT_EE, 0, MidpointRounding.AwayFromZero);
				}
				else
				{
					_P_DTRXRD.AMT_EE = this.lib.FltRound(this.lib.FltRound(_P_DTRXRD.AMT_EE, 8), 2);
				}
					_P_DTRXRD.ID = _P_DTRXRD.ID;
					_P_DTRXRD.PERIOD = _P_DTRXRD.PERIOD;
					_P_DTRXRD.CYCLE = _P_DTRXRD.CYCLE;
					_P_DTRXRD.EMPCODE = _P_DTRXRD.EMPCODE;
					_P_DTRXRD.PAYCODE = _P_DTRXRD.PAYCODE;
					_P_DTRXRD.DEPARTMENT = this._DEPARTMENT;
					_P_DTRXRD.COSTCENTER = this._COSTCENTER;
					_P_DTRXRD.CATEGORY = this._CATEGORY;
					_P_DTRXRD.COMPANY = this._COMPANYCODE;
					_P_DTRXRD.BATCH_GROUP = this._BATCH_GROUP;
					_P_DTRXRD.CPFREFERENCE = this._EMPLOYER_CPF_REF;
					if (this.TRIAL_RUN)
					{
						_P_DTRXRD.TRIAL_RUN = "T";
					}
					else
					{
						_P_DTRXRD.TRIAL_RUN = "F";
					}
					_P_DTRXRD.CPFREFERENCE = this._EMPLOYER_CPF_REF;
					// The row is saved before classification, so every recalculated amount is
					// stored whatever the flags say.
					_P_DTRXRD.Save(2);
					if (this._IS_PREMIUM_GRP == "T")
					{
						this.NMSOWAGE += _P_DTRXRD.AMT_EE;
					}
					if (this._RESTDAY_OT == "T")
					{
						num += _P_DTRXRD.AMT_EE;
					}
					if (this.ISCPF)
					{
						// Under ISCPF, "O" feeds the ordinary and total wage, "A" feeds the
						// additional and total wage, and any other value feeds NONCPFWAGE. For
						// example, with "A", an amount of 80 adds 80 to CPFAWWAGE and CPFWAGE and
						// leaves CPFORDWAGE unchanged.
						if (this._RESTDAY_FUND == "O")
						{
							this.CPFWAGE += _P_DTRXRD.AMT_EE;
							this.CPFORDWAGE += _P_DTRXRD.AMT_EE;
						}
						else if (this._RESTDAY_FUND == "A")
						{
							this.CPFAWWAGE += _P_DTRXRD.AMT_EE;
							this.CPFWAGE += _P_DTRXRD.AMT_EE;
						}
						else
						{
							this.NONCPFWAGE += _P_DTRXRD.AMT_EE;
						}
					}
					if (this.RESTDAY_NPL == "T")
					{
						this.ALLOWANCESUBNPL += _P_DTRXRD.AMT_EE;
					}
					_P_DTRXRD.MoveNext();
				}
			}
			this.SM = null;
			return num;
		}

		/// <summary>
		/// Works like the rest-day getter, except that classification is per row, from the shift
		/// parameter keyed by PROFILECODE, NO and PAYCODE.
		/// </summary>
		protected double getTotalShiftSubj_toOT()
		{
			this.SM = new PayrollScript.Core.SCRIPT_MAIN(this.CONNECTIONS, this.TRANSACTIONS);
			double num = 0.0;
			DataAccess._P_DTRXSF _P_DTRXSF = new DataAccess._P_DTRXSF(this.CONNECTIONS, this.TRANSACTIONS);
			// One parameter object is reused for every row, which is why ClearDataSet runs before
			// each reload.
			DataAccess._PPARA_SF _PPARA_SF = new DataAccess._PPARA_SF(this.CONNECTIONS, this.TRANSACTIONS);
			if (_P_DTRXSF.LoadByKey(this.PERIOD, this.CYCLE, this.EMPCODE, this.TRIAL_RAN))
			{
				_P_DTRXSF.Rewind();
				for (int i = 0; i < _P_DTRXSF.RowCount; i++)
				{
					if (this._SCRIPT_RUN && this.SM.GetValueFromFormulaCode(_P_DTRXSF.PAYCODE.Trim(), this.EMPCODE, this.PERIOD, this.CYCLE) != 0.0)
					{
						_P_DTRXSF.AMT_EE = this.SM.GetValueFromFormulaCode(_P_DTRXSF.PAYCODE.Trim(), this.EMPCODE, this.PERIOD, this.CYCLE);
					}
					else
					{
						_P_DTRXSF.AMT_EE = _P_DTRXSF.FREQUENCY * _P_DTRXSF.RATE;
					}
					this.lib = new Lib.Library();
				if (this.COUNTRY == "INDONESIA")
				{
					_P_DTRXSF.AMT_EE = Math.Round(_P_DTRXSF.AMT_EE, 0, MidpointRounding.AwayFromZero);
				}
				else
				{
					_P_DTRXSF.AMT_EE = this.lib.FltRound(this.lib.FltRound(_P_DTRXSF.AMT_EE, 8), 2);
				}
					_P_DTRXSF.ID = _P_DTRXSF.ID;
					_P_DTRXSF.PERIOD = _P_DTRXSF.PERIOD;
					_P_DTRXSF.CYCLE = _P_DTRXSF.CYCLE;
					_P_DTRXSF.EMPCODE = _P_DTRXSF.EMPCODE;
					_P_DTRXSF.NO = _P_DTRXSF.NO;
					_P_DTRXSF.PAYCODE = _P_DTRXSF.PAYCODE;
					_P_DTRXSF.SCURR_CODE = _P_DTRXSF.SCURR_CODE;
					_P_DTRXSF.AMT_ER = _P_DTRXSF.AMT_ER;
					_P_DTRXSF.DEPARTMENT = _P_DTRXSF.DEPARTMENT;
					_P_DTRXSF.COSTCENTER = _P_DTRXSF.COSTCENTER;
					_P_DTRXSF.CATEGORY = _P_DTRXSF.CATEGORY;
					_P_DTRXSF.COMPANY = _P_DTRXSF.COMPANY;
					_P_DTRXSF.TRANSTYPE = _P_DTRXSF.TRANSTYPE;
					_P_DTRXSF.CPFREFERENCE = this._EMPLOYER_CPF_REF;
					_P_DTRXSF.CPFTYPE = _P_DTRXSF.CPFTYPE;
					_P_DTRXSF.FCURR_CODE = _P_DTRXSF.FCURR_CODE;
					_P_DTRXSF.EXCHANGE_RATE = _P_DTRXSF.EXCHANGE_RATE;
					_P_DTRXSF.FAMOUNT_EE = _P_DTRXSF.FAMOUNT_EE;
					_P_DTRXSF.FAMOUNT_ER = _P_DTRXSF.FAMOUNT_ER;
					_P_DTRXSF.FREQUENCY = _P_DTRXSF.FREQUENCY;
					_P_DTRXSF.RATE = _P_DTRXSF.RATE;
					_P_DTRXSF.FACTOR = _P_DTRXSF.FACTOR;
					_P_DTRXSF.OT_TYPE = _P_DTRXSF.OT_TYPE;
					_P_DTRXSF.DESCR = _P_DTRXSF.DESCR;
					_P_DTRXSF.DAY = _P_DTRXSF.DAY;
					_P_DTRXSF.HOUR = _P_DTRXSF.HOUR;
					_P_DTRXSF.HOURLYRATE = _P_DTRXSF.HOURLYRATE;
					_P_DTRXSF.DAILYRATE = _P_DTRXSF.DAILYRATE;
					_P_DTRXSF.DAILYAMT = _P_DTRXSF.DAILYAMT;
					_P_DTRXSF.HOURLYAMT = _P_DTRXSF.HOURLYAMT;
					_P_DTRXSF.CV_AMT_EE = _P_DTRXSF.CV_AMT_EE;
					_P_DTRXSF.CV_AMT_ER = _P_DTRXSF.CV_AMT_ER;
					_P_DTRXSF.BATCH_GROUP = this._BATCH_GROUP;
					if (this.TRIAL_RUN)
					{
						_P_DTRXSF.TRIAL_RUN = "T";
					}
					else
					{
						_P_DTRXSF.TRIAL_RUN = "F";
					}
					// Saving happens before the parameter lookup, so a row without a matching
					// parameter is still stored but counted in no total and not returned.
					_P_DTRXSF.Save(0);
					_PPARA_SF.ClearDataSet();
					if (_PPARA_SF.LoadByKey(this.PROFILECODE, _P_DTRXSF.NO, _P_DTRXSF.PAYCODE))
					{
						// IS_OT decides whether the amount joins the returned sum that
						// CalGRPNPLOTMain stores in TOTALSHIFTSUBJ_TOOT.
						if (_PPARA_SF.IS_OT == "T")
						{
							num += _P_DTRXSF.AMT_EE;
						}
						if (_PPARA_SF.IS_SOCSO == "T")
						{
							this.NMSOWAGE += _P_DTRXSF.AMT_EE;
						}
						if (this.ISCPF)
						{
							if (_PPARA_SF.IS_FUND == "O")
							{
								this.CPFWAGE += _P_DTRXSF.AMT_EE;
								this.CPFORDWAGE += _P_DTRXSF.AMT_EE;
							}
							else if (_PPARA_SF.IS_FUND == "A")
							{
								this.CPFAWWAGE += _P_DTRXSF.AMT_EE;
								this.CPFWAGE += _P_DTRXSF.AMT_EE;
							}
							else
							{
								this.NONCPFWAGE += _P_DTRXSF.AMT_EE;
							}
						}
						if (_PPARA_SF.IS_NPL == "T")
						{
							this.ALLOWANCESUBNPL += _P_DTRXSF.AMT_EE;
						}
					}
					_P_DTRXSF.MoveNext();
				}
			}
			this.SM = null;
			return num;
		}
    }
}
