/*
 * Holds one employee's payroll settings for leave processing and turns no-pay-leave and absence
 * records into pay transactions inside a connection and transaction supplied by the caller. A
 * caller builds the object with employee code, period, cycle, connection and transaction. It then
 * sets the public Com and lib helpers and the rate, company and cycle settings, and calls
 * GeneratePayTransaction or GeneratePayTransactionForMidMonth. Both entry points ask Com whether
 * the transaction type applies, create table helpers on the shared connection and transaction, and
 * run the NPL-day, NPL-hour and absence steps in that order before any backpay step.
 * GeneratePayTransaction also adds company-specific encashment and late-deduction allowance rows,
 * and fields such as FLAGON, the decimal format and the timing stamps are shared across these
 * steps.
 */
using System;
using System.Data;
using System.Data.OleDb;
using Advantage.Data.Provider;
using System.Configuration;
using System.Collections.Generic;
using Lorrerex.PayrollScript.Core;

namespace Lorrerex.PayrollCore.Core
{
    /// <summary>
    /// Payroll Leaves Object.
    /// </summary>
    public partial class LEAVES
    {
        #region Declaration
        /// <summary>
        /// Both day and month are 01, so the parsed date is the same whichever day/month order the
        /// current culture's DateTime.Parse uses.
        /// </summary>
        private DateTime DEFAULT_DATE = DateTime.Parse("01/01/1900");
        private string LC_CTYPE;
        /// <summary>
        /// Neither constructor assigns these three helpers, so they are null until set before use.
        /// </summary>
        private DataAccess._EMPLIEU EMPLIEU_Obj;
        private DataAccess._EMPENT EMPENT_Obj;
        private DataAccess._EMP_LVTX LVTX_Obj;
        /// <summary>
        /// Neither constructor assigns this script object, so it is null until set.
        /// </summary>
        protected Lorrerex.PayrollScript.Core.SCRIPT_MAIN SM;
        /// <summary>
        /// Neither constructor sets lib or Com. The caller must assign both before calling
        /// GeneratePayTransaction, GeneratePayTransactionForMidMonth, CheckOTFlag or
        /// NPLDayTransaction, because each of those dereferences one of them.
        /// </summary>
        public Lorrerex.PayrollCore.Lib.Library lib;
        public Lorrerex.PayrollCore.Core.COMPUTATIONS Com;
        /// <summary>
        /// This connection and transaction are handed to every DataAccess helper created in the
        /// generate methods and CheckOTFlag, so all rows those helpers touch belong to the caller's
        /// one transaction.
        /// </summary>
        private IDbConnection _CONNECTIONS;
        private IDbTransaction _TRANSACTIONS;
        private string _EMPCODE;
        private string _PERIOD;
        private string _CYCLE;
        private bool _ISMONTHLYSTAFF;
        private bool _ISDAILYSTAFF;
        private bool _ISSEMIMONTHLYSTAFF;
        /// <summary>
        /// new double() is simply 0.0, so these rate and day-count fields start at zero until the
        /// caller sets them through the matching properties.
        /// </summary>
        private double _EFFECTIVEBASESALARY = new double();
        private double _WKDAYVALUE = new double();
        private double _NWKMONTH = new double();
        private double _WORKDAYFHALF = new double();
        private double _WORKDAYSHALF = new double();
        private double _LASTMTHNDAYS = new double();
        private double _DAYWORKWEEK = new double();
        private double _NPLALLOWANCESUB = new double();
        private double _NPLCURRENTDAILYRATE = new double();
        private double _HRSWORKPERDAY = new double();
        private double _BASESALARY = new double();
        private double _BASEPREVIOUSSALARY = new double();
        private double _LASTMTHSALARY = new double();
        private double _NLNPLRATE = new double();
        private int _MONTHPERYEAR = 0;
        private double _HRSWORKPERYEAR = new double();
        private double _ALLOWANCESUBNPL = new double();
        private double _NLNPLHRRATE = new double();
        private double _NLABSRATE = new double();
        private string _DAYRATE_FMLR_CODE;
        private string _NPLRATE_FMLR_CODE;
        private string _COMPANYCODE;
        private string _PROFILECODE;
        private string _CODE6;
        private string _CODE7;
        private string _PREMIUM;
        private string _DEPARTMENT;
        private string _CATEGORY;
        private string _COSTCENTER;
        private string _FCURR_CODE;
        /// <summary>
        /// Leave Project - #146309
        /// </summary>
        private bool _IS_FORMULA_RATE_HOUR_NPL = false;
        private string FORMULATYPE;
        private double _DAILY_HOUR = 0;
        public string HOULRY_TYPE = string.Empty;
        private bool _IS_HOURLY_RATED_STAFF;
        private double PREVIOUSABSENTDAILYRATE = new double();
        /// <summary>
        /// Wall-clock stamps taken before the NPL-day step and after the CHEERS allowance steps in
        /// GeneratePayTransaction, readable through TESTSTART and TESTEND.
        /// GeneratePayTransactionForMidMonth sets only the start stamp. Both keep their earlier
        /// values when the pay-transaction check fails.
        /// </summary>
        private System.DateTime _TESTSTART;
        private System.DateTime _TESTEND;
        private decimal _MED_NAMT;
        private string _MED_CCODE;
        private string _MED_COLDCODE;
        private bool _MED_ISOTTYPE1;
        private bool _MED_ISOTLEAVECLAIM;
        private System.DateTime _MED_DINCDATE;
        private System.DateTime _MED_DAPPDATE;
        private System.DateTime _MED_DDATE;
        private int _MED_ID;
        #region " Absent & NPL STUFF "
        /// <summary>
        /// These start as null and are replaced with fresh instances on every generate call that
        /// passes Com's pay-transaction check; TablePayparaDR is not reassigned by either generate
        /// method.
        /// </summary>
        private DataAccess._P_DTRXAS TablePayTrxAbsent = default(DataAccess._P_DTRXAS);
        private DataAccess._P_DTRXND TablePayTrxNPLDay = default(DataAccess._P_DTRXND);
        private DataAccess._P_DTRXNH TablePayTrxNPLhour = default(DataAccess._P_DTRXNH);
        private DataAccess._PPARA_DR TablePayparaDR = default(DataAccess._PPARA_DR);

        /// <summary>
        /// Picks the history table name from the TriggerTurboProcess app setting: only the exact
        /// value "1" selects "P_HTRX_TRAX", while a missing key or any other value, such as "0" or
        /// "true", gives "P_HTRX". The setting is read once per instance, when this field
        /// initializer runs.
        /// </summary>
        string tablename = !(System.Configuration.ConfigurationManager.AppSettings["TriggerTurboProcess"] == null || System.Configuration.ConfigurationManager.AppSettings["TriggerTurboProcess"] != "1") ? "P_HTRX_TRAX" : "P_HTRX";
        /// <summary>
        /// Must be true, together with Link_Leave "T", for any backpay step in either generate
        /// method to run. It also gates the CHEERS late-deduction rows.
        /// </summary>
        private bool _RELOADBASIC;

        public bool RELOADBASIC
        {
            get { return _RELOADBASIC; }
            set { _RELOADBASIC = value; }
        }

        private string _EMP_NAME;
        public string EMP_NAME
        {
            get { return _EMP_NAME; }
            set { _EMP_NAME = value; }
        }

        private string _USERID;
        public string USERID
        {
            get { return _USERID; }
            set { _USERID = value; }
        }

        private string _EMPLOYER_CPF_REF;
        public string EMPLOYER_CPF_REF
        {
            get { return _EMPLOYER_CPF_REF; }
            set { _EMPLOYER_CPF_REF = value; }
        }

        private int _ALLOWSTARTDAY;
        public int ALLOWSTARTDAY
        {
            get { return _ALLOWSTARTDAY; }
            set { _ALLOWSTARTDAY = value; }
        }

        private int _ALLOWSTARTMTH;
        public int ALLOWSTARTMTH
        {
            get { return _ALLOWSTARTMTH; }
            set { _ALLOWSTARTMTH = value; }
        }

        private int _ALLOWSTARTYEAR;
        public int ALLOWSTARTYEAR
        {
            get { return _ALLOWSTARTYEAR; }
            set { _ALLOWSTARTYEAR = value; }
        }

        private int _ALLOWENDMTH;
        public int ALLOWENDMTH
        {
            get { return _ALLOWENDMTH; }
            set { _ALLOWENDMTH = value; }
        }

        private int _ALLOWENDYEAR;
        public int ALLOWENDYEAR
        {
            get { return _ALLOWENDYEAR; }
            set { _ALLOWENDYEAR = value; }
        }

        private string _IS_PAY_MONTHLY;
        public string IS_PAY_MONTHLY
        {
            get { return _IS_PAY_MONTHLY; }
            set { _IS_PAY_MONTHLY = value; }
        }

        private bool _XMONTH_EMPLOYEE;
        public bool XMONTH_EMPLOYEE
        {
            get { return _XMONTH_EMPLOYEE; }
            set { _XMONTH_EMPLOYEE = value; }
        }

        private bool _IS_XMONTH;
        public bool IS_XMONTH
        {
            get { return _IS_XMONTH; }
            set { _IS_XMONTH = value; }
        }

        private string _ERRMSG;
        public string ERRMSG
        {
            get { return _ERRMSG; }
            set { _ERRMSG = value; }
        }

        private int _DECIMALP;
        public int DECIMALP
        {
            get { return _DECIMALP; }
            set { _DECIMALP = value; }
        }

        private string _DECIMALFORMAT;
        public string DECIMALFORMAT
        {
            get { return _DECIMALFORMAT; }
            set { _DECIMALFORMAT = value; }
        }

        /// <summary>
        /// Maps TRIAL_RUN to the single character 'T' or 'F'; it has no setter and always reflects
        /// the current TRIAL_RUN value.
        /// </summary>
        public char TRIAL_RAN
        {
            get { if (TRIAL_RUN)return 'T'; else return 'F'; }
        }

        private bool _TRIAL_RUN;
        public bool TRIAL_RUN
        {
            get { return _TRIAL_RUN; }
            set { _TRIAL_RUN = value; }
        }

        private bool _SCRIPT_RUN;
        public bool SCRIPT_RUN
        {
            get { return _SCRIPT_RUN; }
            set { _SCRIPT_RUN = value; }
        }

        private string _BATCH_GROUP;
        public string BATCH_GROUP
        {
            get { return _BATCH_GROUP; }
            set { _BATCH_GROUP = value; }
        }
        #endregion

        /// <summary>
        /// Data Connections.
        /// </summary>
        public IDbConnection CONNECTIONS
        {
            get { return _CONNECTIONS; }
            set { _CONNECTIONS = value; }
        }

        /// <summary>
        /// Data Transaction.
        /// </summary>
        public IDbTransaction TRANSACTIONS
        {
            get { return _TRANSACTIONS; }
            set { _TRANSACTIONS = value; }
        }
        #endregion
        /// Constructor of Leaves.
        public LEAVES()
        { }
        /// <summary>
        /// Leave Contructor
        /// </summary>
        /// <param name="EMPCODE"></param>
        /// <param name="PERIOD"></param>
        /// <param name="CYCLE"></param>
        /// <param name="CONNECTIONS"></param>
        /// <param name="TRANSACTIONS"></param>
        public LEAVES(string EMPCODE, string PERIOD, string CYCLE, IDbConnection CONNECTIONS, IDbTransaction TRANSACTIONS)
            : this()
        {
            // Assigns through the properties, so an empty or null employee code or period passed
            // here reads back as "NONE".
            this.EMPCODE = EMPCODE;
            this.PERIOD = PERIOD;
            this.CYCLE = CYCLE;
            this.CONNECTIONS = CONNECTIONS;
            this.TRANSACTIONS = TRANSACTIONS;
            // ToEven means a midpoint rounds to the even neighbour, so at 2 places 2.125 becomes
            // 2.12 and 2.375 becomes 2.38. Callers may change both settings through ROUNDING and
            // ROUNDINGPT.
            this._ROUNDING = System.MidpointRounding.ToEven;
            this._ROUNDINGPT = 2;
        }
        /// <summary>
        /// When Com accepts CTYPE, this writes NPL-day, NPL-hour and absence transactions. It then
        /// runs at most one backpay routine, chosen by cycle, Link_Leave, RELOADBASIC, company and
        /// NplCycle, and finally adds the CHEERS-only encashment and late-deduction allowances.
        /// Link_Leave is compared only with "T", so any other value skips every backpay branch.
        /// </summary>
        public void GeneratePayTransaction(string CTYPE, string Link_Leave)
        {
            bool RESULT = Com.CheckPayTransaction(CTYPE);
            // The OT flag is recomputed before the pay-transaction check. For SYTEREN with
            // OTRateSetting "F" it is therefore refreshed even when no pay transactions are
            // generated.
            if (CustomizeCompany == "SYTEREN" && OTRateSetting == "F")

                CheckOTFlag();

            // A false check leaves the table helpers, allowances and timing stamps untouched. The
            // SYTEREN OT refresh above has already run by this point.
            if (RESULT)
            {
                // These helpers are bound to the current connection and transaction and are
                // created before the three steps that use them.
                TablePayTrxAbsent = new DataAccess._P_DTRXAS(this.CONNECTIONS, this.TRANSACTIONS);
                TablePayTrxNPLDay = new DataAccess._P_DTRXND(this.CONNECTIONS, this.TRANSACTIONS);
                TablePayTrxNPLhour = new DataAccess._P_DTRXNH(this.CONNECTIONS, this.TRANSACTIONS);

                _TESTSTART = System.DateTime.Now;
                // NPLDayTransaction loads Com's decimal precision into DECIMALP and DECIMALFORMAT,
                // so those values are in place when the hour and absence steps run.
                NPLDayTransaction();
                NPLHourTransaction();
                AbsentTransaction();
                //if monthly -- Backpay Purppose
                if (CYCLE != "S" && Link_Leave == "T" && RELOADBASIC)
                {
                    // For LORREVEX only the company-specific backpay can run, and NplCycle and
                    // EMPSTATUS are not consulted. Example: EmploymentType "HRGE" in cycle "M" or
                    // "E" runs it, while a type outside the five listed codes runs no backpay at
                    // all.
                    if (CustomizeCompany == "LORREVEX")
                    {
                        if ((EmploymentType == "HRRT" ||
                            EmploymentType == "HRNC" ||
                            EmploymentType == "HRGE" ||
                            EmploymentType == "HRCO" ||
                            EmploymentType == "HRFM") &&
                           (CYCLE == "E" || CYCLE == "M"))
                        {
                            ProcessBackPayForLORREVEX();
                        }
                    }
                    else
                        if (NplCycle.Trim() != string.Empty)
                        {
                            // With NplCycle configured, backpay runs only in the matching cycle.
                            // NplCycle " M " trims to "M", so it runs in cycle "M" and is skipped
                            // in "E"; CYCLE itself is not trimmed.
                            if (NplCycle.Trim() == CYCLE)
                                Process_NPLBackPay();
                        }
                        else
                            if (CYCLE == "E" ||
                                CYCLE == "S" ||
                                EMPSTATUS != "AC")
                            {
                                // With no NplCycle configured, backpay runs in cycle "E", or in
                                // any cycle that reaches here when EMPSTATUS is not "AC". An empty
                                // EMPSTATUS counts as not "AC".
                                Process_NPLBackPay();
                            }
                }
                else if (CYCLE == NplCycle && Link_Leave == "T" && RELOADBASIC)
                {
                    // This is reached only when the first test failed on the cycle alone, meaning
                    // CYCLE is "S" with Link_Leave "T" and RELOADBASIC true. Backpay then runs
                    // only if NplCycle is exactly "S", compared without trimming.
                    Process_NPLBackPay();
                }

                DateTime PDT = System.DateTime.Now;

                // The conditions are evaluated left to right, so Com.PAY_TYPE is read only for
                // CHEERS part-time staff in cycle "E". There it must hold at least one character
                // or Substring throws, and only pay types starting with "H" or "D" qualify.
                if (CustomizeCompany == "CHEERS" &&
                    this.TENURE_SERV == "PT" &&
                    CYCLE == "E" &&
                    (Com.PAY_TYPE.Substring(0, 1) == "H" ||
                     Com.PAY_TYPE.Substring(0, 1) == "D"))
                {
                    if (this.Entitlement != 0)
                    {
                        // Worked example: BASESALARY 2000, dGrossRateAllowance 288 and Entitlement
                        // 7 give (2288 × 7 × 8) / 2288 = 56. The insert is skipped when
                        // Entitlement is zero.
                        double doubleALResTimeEncash = ((BASESALARY + dGrossRateAllowance) * Entitlement * 8) / 2288;
                        InsertNPLAllowance("ALENCASH", "", doubleALResTimeEncash, this.FREQUENCY, "1", -777777, null);
                    }
                    // This row is inserted whenever the branch runs, even with PUBLIC_HOLIDAY 0,
                    // which gives an amount of 0. With 2288 as the salary sum and 11 holidays the
                    // amount is 88; the integer count is widened to double by the multiplication.
                    double double_PHResTimeEncash = ((BASESALARY + dGrossRateAllowance) * PUBLIC_HOLIDAY * 8) / 2288;
                    InsertNPLAllowance("PHENCASH", "", double_PHResTimeEncash, this.FREQUENCY, "1", -777778, null);
                }

                // Adds late-deduction rows from dNPL_C and dNPL_L: "CL" inserts both, "C" or "L"
                // inserts one, and any other non-empty type inserts nothing. Both amounts start at
                // 0 and are passed as stored.
                if (CustomizeCompany == "CHEERS" &&
                    NPL_RATE_TYPE != string.Empty &&
                    RELOADBASIC)
                {
                    if (NPL_RATE_TYPE == "CL")
                    {
                        InsertNPLAllowance("UNAUTHLATE/R", "", dNPL_C, this.FREQUENCY, null, 0, "C");
                        InsertNPLAllowance("UNAUTHLATE/R", "", dNPL_L, this.FREQUENCY, null, 0, "L");
                    }
                    else if (NPL_RATE_TYPE == "C")
                    {
                        InsertNPLAllowance("UNAUTHLATE/R", "", dNPL_C, this.FREQUENCY, null, 0, "C");
                    }
                    else if (NPL_RATE_TYPE == "L")
                    {
                        InsertNPLAllowance("UNAUTHLATE/R", "", dNPL_L, this.FREQUENCY, null, 0, "L");
                    }
                }

                _TESTEND = System.DateTime.Now;
            }
        }

        /// <summary>
        /// Runs the same Com check and the same three steps as GeneratePayTransaction, but with no
        /// SYTEREN OT refresh, no CHEERS allowances and no end stamp. Backpay runs only when
        /// Com.IS_SEMI_MTH is "T", the cycle is "M", Link_Leave is "T" and RELOADBASIC is true.
        /// </summary>
        public void GeneratePayTransactionForMidMonth(string CTYPE, string Link_Leave)
        {
            bool RESULT = Com.CheckPayTransaction(CTYPE);
            if (RESULT)
            {
                TablePayTrxAbsent = new DataAccess._P_DTRXAS(this.CONNECTIONS, this.TRANSACTIONS);
                TablePayTrxNPLDay = new DataAccess._P_DTRXND(this.CONNECTIONS, this.TRANSACTIONS);
                TablePayTrxNPLhour = new DataAccess._P_DTRXNH(this.CONNECTIONS, this.TRANSACTIONS);

                _TESTSTART = System.DateTime.Now;
                NPLDayTransaction();
                NPLHourTransaction();
                AbsentTransaction();
                //if monthly -- Backpay Purppose
                if (CYCLE != "S" && Link_Leave == "T" && RELOADBASIC)
                {
                    // IS_SEMI_MTH is compared with "T" exactly, so any other value, including
                    // lower-case "t", skips backpay.
                    if (Com.IS_SEMI_MTH == "T" && CYCLE == "M")
                        Process_NPLBackPay();
                }
            }
        }

        /// <summary>
        /// Sets FLAGON from the employee's OT-flag record around the current period. FLAGON is
        /// cleared first, so a value from an earlier call never carries over.
        /// </summary>
        protected void CheckOTFlag()
        {
            FLAGON = false;

            // A new helper is created on each call, bound to the caller's connection and
            // transaction.
            DataAccess._EMP_PROS EMP_PROS_obj = new DataAccess._EMP_PROS(CONNECTIONS, TRANSACTIONS);

            if (EMP_PROS_obj.FindNearestOTFlag(EMPCODE, Com.PERIODSTARTDATE, Com.PERIODENDDATE) == true)
            {
                // A record that was found counts only if its EMP_NO, trimmed, equals EMPCODE; a
                // record for another employee leaves FLAGON false.
                if (EMPCODE == EMP_PROS_obj.EMP_NO.ToString().Trim())
                {
                    int NMTH;

                    NMTH = lib.MonthDateDiff(EMP_PROS_obj.PAY_EFFECTIVE_DATE, Com.PERIODSTARTDATE);

                    // More than two months sets the flag: a MonthDateDiff result of 3 turns it on,
                    // and 2 leaves it off.
                    if (NMTH > 2)
                        FLAGON = true;
                }

            }
            else
            {
                // With no record found, an effective date after the period end turns the flag on
                // directly. Otherwise the same more-than-two-months test is applied to the
                // effective date held by the helper.
                if (EMP_PROS_obj.PAY_EFFECTIVE_DATE > Com.PERIODENDDATE)
                    FLAGON = true;
                else
                {
                    int NMTH;

                    NMTH = lib.MonthDateDiff(EMP_PROS_obj.PAY_EFFECTIVE_DATE, Com.PERIODSTARTDATE);

                    if (NMTH > 2)
                        FLAGON = true;
                }
            }
        }

        /// <summary>
        /// Get Day.
        /// </summary>
        public void NPLDayTransaction()
        {
            // Com.GetDecimal("L") loads the precision into Com.DECIMALP. Only 2, 4 and 6 map to a
            // format string; any other precision leaves DECIMALFORMAT as it was (null on a fresh
            // object), while DECIMALP still copies the value.
            Com.GetDecimal("L");
            // set decimal format
            if (Com.DECIMALP == 2)
            {
                this.DECIMALFORMAT = "0.00";
            }
            else if (Com.DECIMALP == 4)
            {
                this.DECIMALFORMAT = "0.0000";
            }
            else if (Com.DECIMALP == 6)
            {
                this.DECIMALFORMAT = "0.000000";
            }

            // After every call, DECIMALP on this object mirrors Com.DECIMALP.
            this.DECIMALP = Com.DECIMALP;

            // Processes the four NPL day types in the fixed order C, L, N, O, each through
            // NPLFirstRecord with its label.
            NPLFirstRecord("NPL Day-C");
            NPLFirstRecord("NPL Day-L");
            NPLFirstRecord("NPL Day-N");
            NPLFirstRecord("NPL Day-O");
        }

        /// <summary>
        /// Defaults to "SINGAPORE" until the caller sets another country.
        /// </summary>
        private string _COUNTRY = "SINGAPORE";
        /// <summary>
        /// Company Countries.
        /// </summary>
        public string COUNTRY
        {
            get { return _COUNTRY; }
            set { _COUNTRY = value; }
        }

        /// <summary>
        /// Department.
        /// </summary>
        public string DEPARTMENT
        {
            get { return _DEPARTMENT; }
            set { _DEPARTMENT = value; }
        }

        private string _LoginCompany = string.Empty;
        /// <summary>
        /// Login Company Code.
        /// </summary>
        public string LoginCompany
        {
            get { return _LoginCompany; }
            set { _LoginCompany = value; }
        }

        /// <summary>
        /// Code 7.
        /// </summary>
        public string CODE7
        {
            get { return _CODE7; }
            set { _CODE7 = value; }
        }

        private string _EmploymentType = string.Empty;
        public string EmploymentType
        {
            get { return _EmploymentType; }
            set { _EmploymentType = value; }
        }

        private string _DeptMapField = string.Empty;
        public string DeptMapField
        {
            get { return _DeptMapField; }
            set { _DeptMapField = value; }
        }

        /// <summary>
        /// Category.
        /// </summary>
        public string CATEGORY
        {
            get { return _CATEGORY; }
            set { _CATEGORY = value; }
        }

        /// <summary>
        /// Cost Center.
        /// </summary>
        public string COSTCENTER
        {
            get { return _COSTCENTER; }
            set { _COSTCENTER = value; }
        }

        /// <summary>
        /// Currency.
        /// </summary>
        public string FCURR_CODE
        {
            get { return _FCURR_CODE; }
            set { _FCURR_CODE = value; }
        }

        /// <summary>
        /// Is Formula Rate Hour NPL.
        /// </summary>
        public bool IS_FORMULA_RATE_HOUR_NPL
        {
            get { return this._IS_FORMULA_RATE_HOUR_NPL; }
            set { this._IS_FORMULA_RATE_HOUR_NPL = value; }
        }

        /// <summary>
        /// The generate methods compare this value exactly and case-sensitively with "SYTEREN",
        /// "LORREVEX" and "CHEERS". The empty default matches none of them, so no company-specific
        /// branch runs.
        /// </summary>
        private string _CustomizeCompany = string.Empty;
		/// <summary>
		/// Customize Company Flag.
		/// </summary>
		public string CustomizeCompany
		{
			get { return _CustomizeCompany; }
			set { _CustomizeCompany = value; }
		}

        /// <summary>
        /// Code 6.
        /// </summary>
        public string CODE6
        {
            get { return _CODE6; }
            set { _CODE6 = value; }
        }

        /// <summary>
        /// Premium/Percentage.
        /// </summary>
        public string PREMIUM
        {
            get { return _PREMIUM; }
            set { _PREMIUM = value; }
        }

        /// <summary>
        /// Employee Code.
        /// </summary>
        public string EMPCODE
        {
            // Empty or null codes read back as "NONE", so the comparison with EMP_NO in
            // CheckOTFlag sees "NONE" rather than null.
            get { if (this._EMPCODE == "" || this._EMPCODE == null)return "NONE"; else return _EMPCODE; }
            set { this._EMPCODE = value; }
        }

        /// <summary>
        /// Employee Payroll Period.
        /// </summary>
        public string PERIOD
        {
            // Empty or null periods read back as "NONE", in the same way as EMPCODE.
            get { if (this._PERIOD == "" || this._PERIOD == null)return "NONE"; else return _PERIOD; }
            set { this._PERIOD = value; }
        }

        /// <summary>
        /// Employee Payroll Cycle.
        /// </summary>
        public string CYCLE
        {
            // The guard tests the period, not the cycle. With PERIOD unset this returns "NONE"
            // even when a cycle is stored; with PERIOD set it returns the stored cycle, which can
            // be null or empty.
            get { if (this._PERIOD == "" || this._PERIOD == null)return "NONE"; else return _CYCLE; }
            set { this._CYCLE = value; }
        }

        /// <summary>
        /// Is Employee Monthly Rated ?
        /// </summary>
        public bool ISMONTHLYSTAFF
        {
            get { return this._ISMONTHLYSTAFF; }
            set { this._ISMONTHLYSTAFF = value; }
        }

        /// <summary>
        /// Is Employee Daily Rated ?
        /// </summary>
        public bool ISDAILYSTAFF
        {
            get { return this._ISDAILYSTAFF; }
            set { this._ISDAILYSTAFF = value; }
        }

        /// <summary>
        /// Is Employee Semi Monthly Rated ?
        /// </summary>
        public bool ISSEMIMONTHLYSTAFF
        {
            get { return this._ISSEMIMONTHLYSTAFF; }
            set { this._ISSEMIMONTHLYSTAFF = value; }
        }

        /// <summary>
        /// Effective Base Salary.
        /// </summary>
        public double EFFECTIVEBASESALARY
        {
            get { return this._EFFECTIVEBASESALARY; }
            set { this._EFFECTIVEBASESALARY = value; }
        }

        /// <summary>
        /// Working Day for Monthly Rated.
        /// </summary>
        public double WKDAYVALUE
        {
            get { return this._WKDAYVALUE; }
            set { this._WKDAYVALUE = value; }
        }

        /// <summary>
        /// N Total Working Day in A Month.
        /// </summary>
        public double NWKMONTH
        {
            get { return this._NWKMONTH; }
            set { this._NWKMONTH = value; }
        }

        /// <summary>
        /// First Half Month Working Day, if Semi-Monthly Paid.
        /// </summary>
        public double WORKDAYFHALF
        {
            get { return this._WORKDAYFHALF; }
            set { this._WORKDAYFHALF = value; }
        }

        /// <summary>
        /// Second Half Month Working Day, if Semi-Monthly Paid.
        /// </summary>
        public double WORKDAYSHALF
        {
            get { return this._WORKDAYSHALF; }
            set { this._WORKDAYSHALF = value; }
        }

        /// <summary>
        /// Last Month Of Working Day, if Monthly Paid.
        /// </summary>
        public double LASTMTHNDAYS
        {
            get { return this._LASTMTHNDAYS; }
            set { this._LASTMTHNDAYS = value; }
        }

        /// <summary>
        /// Working Day In A Week.
        /// </summary>
        public double DAYWORKWEEK
        {
            get { return this._DAYWORKWEEK; }
            set { this._DAYWORKWEEK = value; }
        }

        /// <summary>
        /// NPL Allowance Subject.
        /// </summary>
        public double NPLALLOWANCESUB
        {
            get { return this._NPLALLOWANCESUB; }
            set { this._NPLALLOWANCESUB = value; }
        }

        /// <summary>
        /// Current Daily NPL Rate.
        /// </summary>
        public double NPLCURRENTDAILYRATE
        {
            get { return this._NPLCURRENTDAILYRATE; }
            set { this._NPLCURRENTDAILYRATE = value; }
        }

        /// <summary>
        /// Working Hour Per Day.
        /// </summary>
        public double HRSWORKPERDAY
        {
            get { return this._HRSWORKPERDAY; }
            set { this._HRSWORKPERDAY = value; }
        }

        /// <summary>
        /// Last Month Salary.
        /// </summary>
        public double LASTMTHSALARY
        {
            get { return this._LASTMTHSALARY; }
            set { this._LASTMTHSALARY = value; }
        }

        /// <summary>
        /// Previous Base Salary.
        /// </summary>
        public double BASEPREVIOUSSALARY
        {
            get { return this._BASEPREVIOUSSALARY; }
            set { this._BASEPREVIOUSSALARY = value; }
        }

        /// <summary>
        /// Base Salary.
        /// </summary>
        public double BASESALARY
        {
            get { return this._BASESALARY; }
            set { this._BASESALARY = value; }
        }

        /// <summary>
        /// NPL Rate.
        /// </summary>
        public double NLNPLRATE
        {
            get { return this._NLNPLRATE; }
            set { this._NLNPLRATE = value; }
        }

        /// <summary>
        /// No. of Month Per Year.
        /// </summary>
        public int MONTHPERYEAR
        {
            get { return this._MONTHPERYEAR; }
            set { this._MONTHPERYEAR = value; }
        }

        /// <summary>
        /// Working Hour Per Year.
        /// </summary>
        public double HRSWORKPERYEAR
        {
            get { return this._HRSWORKPERYEAR; }
            set { this._HRSWORKPERYEAR = value; }
        }

        /// <summary>
        /// Base Salary Excluding Other Allowance That Payable for the Employee.
        /// </summary>
        public double ALLOWANCESUBNPL
        {
            get { return this._ALLOWANCESUBNPL; }
            set { this._ALLOWANCESUBNPL = value; }
        }

        /// <summary>
        /// NPL Hourly Rate.
        /// </summary>
        public double NLNPLHRRATE
        {
            get { return this._NLNPLHRRATE; }
            set { this._NLNPLHRRATE = value; }
        }

        /// <summary>
        /// Absenteeism Rate.
        /// </summary>
        public double NLABSRATE
        {
            get { return this._NLABSRATE; }
            set { this._NLABSRATE = value; }
        }

        /// <summary>
        /// NPL Rate Formula.
        /// </summary>
        public string NPLRATE_FMLR_CODE
        {
            get { return this._NPLRATE_FMLR_CODE; }
            set { this._NPLRATE_FMLR_CODE = value; }
        }

        /// <summary>
        /// Day Rate Formula.
        /// </summary>
        public string DAYRATE_FMLR_CODE
        {
            get { return this._DAYRATE_FMLR_CODE; }
            set { this._DAYRATE_FMLR_CODE = value; }
        }

        public string FormulaRateCode = string.Empty;

        /// <summary>
        /// Calendar Day.
        /// </summary>
        public string CALENDAR_DAY
        {
            // These code properties are read-only and return the fixed two-character strings set
            // in the field initializers further down. USER_DEFINED_DAYS, PAYGROUP and
            // LAST_MONTH_CALENDAR_DAY are the ones that also accept new values.
            get { return this._CALENDAR_DAY; }
        }

        /// <summary>
        /// Working Year.
        /// </summary>
        public string WORKING_YEAR
        {
            get { return this._WORKING_YEAR; }
        }

        /// <summary>
        /// 14 Day.
        /// </summary>
        public string DAY14_PER_MTH
        {
            get { return this._DAY14_PER_MTH; }
        }

        /// <summary>
        /// 16 Day.
        /// </summary>
        public string DAY16_PER_MTH
        {
            get { return this._DAY16_PER_MTH; }
        }

        /// <summary>
        /// 22 Day.
        /// </summary>
        public string DAY22_PER_MTH
        {
            get { return this._DAY22_PER_MTH; }
        }

        /// <summary>
        /// 24 Day.
        /// </summary>
        public string DAY24_PER_MTH
        {
            get { return this._DAY24_PER_MTH; }
        }

        /// <summary>
        /// 26 Day.
        /// </summary>
        public string DAY26_PER_MTH
        {
            get { return this._DAY26_PER_MTH; }
        }

        /// <summary>
        /// 30 Day.
        /// </summary>
        public string DAY30_PER_MTH
        {
            get { return this._DAY30_PER_MTH; }
        }

        /// <summary>
        /// Working Hrs.
        /// </summary>
        public string WORKING_HRS
        {
            get { return this._WORKING_HRS; }
        }

        /// <summary>
        /// Working Day Per Month.
        /// </summary>
        public string WORKINGDAY_PER_MTH
        {
            get { return this._WORKINGDAY_PER_MTH; }
        }

        /// <summary>
        /// Working Day Per Week.
        /// </summary>
        public string WORKINGDAY_PER_WEEK
        {
            get { return this._WORKINGDAY_PER_WEEK; }
        }

        /// <summary>
        /// User Defined.
        /// </summary>
        public string USER_DEFINED_DAYS
        {
            get { return this._USER_DEFINED_DAYS; }
            set { this._USER_DEFINED_DAYS = value; }
        }

        /// <summary>
        /// No.of Day Per Month for User Defined.
        /// </summary>
        public double DAYS_PER_USER
        {
            get { return this._DAYS_PER_USER; }
            set { this._DAYS_PER_USER = value; }
        }

        /// <summary>
        /// Pay Group.
        /// </summary>
        public string PAYGROUP
        {
            get { return this._PAYGROUP; }
            set { this._PAYGROUP = value; }
        }

        /// <summary>
        /// Added to BASESALARY in both CHEERS encashment amounts.
        /// </summary>
        public double dGrossRateAllowance = 0;

        /// <summary>
        /// Passed as the frequency argument of every InsertNPLAllowance call in
        /// GeneratePayTransaction.
        /// </summary>
        public double FREQUENCY = 0;

        /// <summary>
        /// Compared with "PT" to gate the CHEERS encashment rows.
        /// </summary>
        public string TENURE_SERV = string.Empty;

        /// <summary>
        /// Multiplied into the public-holiday encashment amount.
        /// </summary>
        public int PUBLIC_HOLIDAY = 0;

        /// <summary>
        /// Zero suppresses the ALENCASH row but not the PHENCASH row.
        /// </summary>
        public double Entitlement = 0;

        public string TransferClaim = string.Empty;

        public bool ISIMPORT = false;

        /// <summary>
        /// Last Month Calendar Day.
        /// </summary>
        public string LAST_MONTH_CALENDAR_DAY
        {
            get { return this._LAST_MONTH_CALENDAR_DAY; }
            set { this._LAST_MONTH_CALENDAR_DAY = value; }
        }

        /// <summary>
        /// Selects which late-deduction rows GeneratePayTransaction inserts for CHEERS; the empty
        /// default inserts none.
        /// </summary>
        public string NPL_RATE_TYPE = string.Empty;
        private double dNPL_C = 0;
        private double dNPL_L = 0;


        /// <summary>
        /// DataBase Name.
        /// </summary>
        public string  DBNAME = String.Empty;

        /// <summary>
        /// Company Id.
        /// </summary>
        public string COMPANYCODE
        {
            get { return this._COMPANYCODE; }
            set { this._COMPANYCODE = value; }
        }

        /// <summary>
        /// Profile Code.
        /// </summary>
        public string PROFILECODE
        {
            get { return this._PROFILECODE; }
            set { this._PROFILECODE = value; }
        }

        /// <summary>
        /// Default Time Test Start.
        /// </summary>
        public System.DateTime TESTSTART
        {
            get { return this._TESTSTART; }
        }

        /// <summary>
        /// Default Time Test End.
        /// </summary>
        public System.DateTime TESTEND
        {
            get { return this._TESTEND; }
        }

        /// <summary>
        /// Rounding.
        /// </summary>
        private System.MidpointRounding _ROUNDING;
        public System.MidpointRounding ROUNDING
        {
            get { return this._ROUNDING; }
            set { this._ROUNDING = value; }
        }

        /// <summary>
        /// Rounding Point.
        /// </summary>
        private int _ROUNDINGPT;
        public int ROUNDINGPT
        {
            get { return this._ROUNDINGPT; }
            set { this._ROUNDINGPT = value; }
        }

        /// <summary>
        /// Total AMount for Services.
        /// </summary>
        private double _TOTAL_SERVAMT;
        public double TOTAL_SERVAMT
        {
            get { return this._TOTAL_SERVAMT; }
            set { this._TOTAL_SERVAMT = value; }
        }

        /// <summary>
        /// Leave Code.
        /// </summary>
        private string _LEAVECODE;
        public string LEAVECODE
        {
            get { return this._LEAVECODE; }
            set { this._LEAVECODE = value; }
        }

        /// <summary>
        /// Custom ID.
        /// </summary>
        private string _CUSTOMID;
        public string CUSTOMID
        {
            get { return this._CUSTOMID; }
            set { this._CUSTOMID = value; }
        }

        /// <summary>
        /// Current Leave Employee Status.
        /// </summary>
        private string _CSTATUS;
        public string CSTATUS
        {
            get { return this._CSTATUS; }
            set { this._CSTATUS = value; }
        }

        /// <summary>
        /// Leave Balance.
        /// </summary>
        private double _NBALANCE;
        public double NBALANCE
        {
            get { return this._NBALANCE; }
            set { this._NBALANCE = value; }
        }

        /// <summary>
        /// Leave Maximum Balance.
        /// </summary>
        private double _NMAXBAL;
        public double NMAXBAL
        {
            get { return this._NMAXBAL; }
            set { this._NMAXBAL = value; }
        }

        /// <summary>
        /// Leave Encashment Method.
        /// </summary>
        private string _ENCASHMETHOD;
        public string ENCASHMETHOD
        {
            get { return this._ENCASHMETHOD; }
            set { this._ENCASHMETHOD = value; }
        }

        /// <summary>
        /// Financial Start Year.
        /// </summary>
        private int _FINSTYEAR;
        public int FINSTYEAR
        {
            get { return this._FINSTYEAR; }
            set { this._FINSTYEAR = value; }
        }

        /// <summary>
        /// Financial Start Month.
        /// </summary>
        private int _FINSTMONTH;
        public int FINSTMONTH
        {
            get { return this._FINSTMONTH; }
            set { this._FINSTMONTH = value; }
        }

        /// <summary>
        /// Leave Calendar Day.
        /// </summary>
        private int _LC_DAY;
        public int LC_DAY
        {
            get { return this._LC_DAY; }
            set { this._LC_DAY = value; }
        }

        /// <summary>
        /// Financial Period.
        /// </summary>
        private string _CFINPERIOD;
        public string CFINPERIOD
        {
            get { return this._CFINPERIOD; }
            set { this._CFINPERIOD = value; }
        }


        /// <summary>
        /// Leave Month.
        /// </summary>
        private string _CLVMONTH;
        public string CLVMONTH
        {
            get { return this._CLVMONTH; }
            set { this._CLVMONTH = value; }
        }

        /// <summary>
        /// Leave Employee NBF.
        /// </summary>
        private double _NBF;
        public double NBF
        {
            get { return this._NBF; }
            set { this._NBF = value; }
        }

        /// <summary>
        /// Leave Employee Original Balance.
        /// </summary>
        private double _NORIGINAL;
        public double NORIGINAL
        {
            get { return this._NORIGINAL; }
            set { this._NORIGINAL = value; }
        }

        /// <summary>
        /// Leave Encash By.
        /// </summary>
        private double _ENCASHBY;
        public double ENCASHBY
        {
            get { return this._ENCASHBY; }
            set { this._ENCASHBY = value; }
        }

        private double _EmpLieuBalance = 0;
        public double EmpLieuBalance
        {
            get { return this._EmpLieuBalance; }
            set { this._EmpLieuBalance = value; }
        }

        private bool _IsDisMissal = false;
        public bool IsDisMissal
        {
            get { return this._IsDisMissal; }
            set { this._IsDisMissal = value; }
        }

        //for max carry forward
        private string _LeaveCodeMapped = string.Empty;
        public string LeaveCodeMapped
        {
            get { return this._LeaveCodeMapped; }
            set { this._LeaveCodeMapped = value; }
        }

        /// <summary>
        /// NPL Exchange Rate Local
        /// </summary>
        private double _NEXRATE_LOCAL = 1;
        /// <summary>
        /// Both exchange rates start at 1 rather than 0.
        /// </summary>
        public double NEXRATE_LOCAL
        {
            get { return this._NEXRATE_LOCAL; }
            set { this._NEXRATE_LOCAL = value; }
        }


        private double _NEXRATE = 1;
        public double NEXRATE
        {
            get { return this._NEXRATE; }
            set { this._NEXRATE = value; }
        }

        private string _LOCAL_CURR_CODE = "";
        public string LOCAL_CURR_CODE
        {
            get { return this._LOCAL_CURR_CODE; }
            set { this._LOCAL_CURR_CODE = value; }
        }

        /// <summary>
        /// A private currency code fixed at "SGD" by its initializer.
        /// </summary>
        string CLAIM_CURR_CODE = "SGD";

        public bool IsHasClaim = false;

        public double WORKINGHOURS { get; set; }

        #region " Absent ( Leave Reduction Rate & Full Day Absent Rate ) "
        /// <summary>
        /// Absent.
        /// </summary>
        string[,] _AOT = new string[9, 3];

        /// <summary>
        /// Starts as an empty table with no columns; _AOT above is a 9 by 3 grid of null strings.
        /// </summary>
        private DataTable dtDednpl = new DataTable();
        #endregion

        /// <summary>
        /// Any value other than "AC", including the empty default, lets backpay run in
        /// GeneratePayTransaction's fallback branch when no NplCycle is set.
        /// </summary>
        public string EMPSTATUS = string.Empty;

        public string EncahsAdjustType = string.Empty;

        int dYear = 0;
        int dMonth = 0;
        int dDay = 0;
        string _LEAVE_SCHEME = string.Empty;
        string _ALEncashCode = string.Empty;
        public string LEAVE_SCHEME
        {
            get
            {
                return this._LEAVE_SCHEME;
            }
            set
            {
                this._LEAVE_SCHEME = value;
            }
        }
        public string ALEncashCode
        {
            get
            {
                return this._ALEncashCode;
            }
            set
            {
                this._ALEncashCode = value;
            }
        }
        string _ALEncahsMethod = string.Empty;
        public string ALEncahsMethod
        {
            get
            {
                return this._ALEncahsMethod;
            }
            set
            {
                this._ALEncahsMethod = value;
            }
        }
        string _ALServicePoint = string.Empty;
        public string ALServicePoint
        {
            get
            {
                return this._ALServicePoint;
            }
            set
            {
                this._ALServicePoint = value;
            }
        }
        string _ALPaymentMethod = string.Empty;
        public string ALPaymentMethod
        {
            get
            {
                return this._ALPaymentMethod;
            }
            set
            {
                this._ALPaymentMethod = value;
            }
        }
        string _ALEncashAmtOrPer = string.Empty;
        public string ALEncashAmtOrPer
        {
            get
            {
                return this._ALEncashAmtOrPer;
            }
            set
            {
                this._ALEncashAmtOrPer = value;
            }
        }

        /// <summary>
        /// Starts empty; string keys use the Dictionary's default comparer, which is ordinal and
        /// case-sensitive.
        /// </summary>
        public Dictionary<string, object> AllowanceLeaveMapped = new Dictionary<string, object>();

        public string IS_MULTI_CURRENCY = string.Empty;

        string _ALPayPeriod = string.Empty;
        public string ALPayPeriod
        {
            get
            {
                return this._ALPayPeriod;
            }
            set
            {
                this._ALPayPeriod = value;
            }
        }

        public string IsTimesSolution = "0";
        public string IsMergeVersion = "0";

        string _ENCASH_EMP_NO = String.Empty;
        int _ENCASH_ID = 0;

        public string ENCASH_EMP_NO
        {
            get { return _ENCASH_EMP_NO; }
            set { _ENCASH_EMP_NO = value; }
        }

        public int ENCASH_ID
        {
            get { return _ENCASH_ID; }
            set { _ENCASH_ID = value; }
        }

        string _CALENDAR_DAY = "06";

        string _WORKINGDAY_PER_MTH = "01";
        string _WORKINGDAY_PER_WEEK = "02";
        string _DAY26_PER_MTH = "03";
        string _DAY22_PER_MTH = "04";
        string _DAY24_PER_MTH = "05";
        string _DAY14_PER_MTH = "07";
        string _DAY30_PER_MTH = "08";
        string _DAY16_PER_MTH = "09";
        string _WORKING_HRS = "11";
        string _WORKING_YEAR = "10";
        string _USER_DEFINED_DAYS = "12";
        string _PAYGROUP = "14";
        string _LAST_MONTH_CALENDAR_DAY = "15";
        double _DAYS_PER_USER = 0;

        public double SubjectToNoPayLeave_L = 0;

        /// <summary>
        /// Set by CheckOTFlag, which GeneratePayTransaction calls for SYTEREN when OTRateSetting is
        /// "F"; it starts false.
        /// </summary>
        bool FLAGON = false;

        /// <summary>
        /// Compared with "F" in GeneratePayTransaction; the empty default turns off the SYTEREN OT
        /// refresh.
        /// </summary>
        public string OTRateSetting = "";

        public double SalaryComponent = 0;
        public double SalaryComponent_L = 0;

        /// <summary>
        /// Blank after trimming means no NPL cycle is configured, which sends
        /// GeneratePayTransaction to the E-cycle/EMPSTATUS fallback. This value is compared trimmed
        /// in that branch but untrimmed in the cycle-"S" branch.
        /// </summary>
        public string NplCycle = "";
    }
}
