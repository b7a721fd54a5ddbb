using System;
using System.Data;
using System.Collections.Generic;

using Lorrerex.PayrollScript.Core;

namespace Lorrerex.PayrollCore.Core
{
	/// <summary>
	/// Summary description for Fixed allowance.
	/// </summary>
	public class FIXEDALLOWANCE
	{
        /// <summary>
        /// AppendPayTrxAllowance and the two service-point methods assign a new instance at their
        /// start and set the field to null at their end. AppendAllowanceCode and AppendAllowanceAll
        /// create one only when the field is null, so they reuse whatever instance an earlier call
        /// left behind.
        /// </summary>
        protected SCRIPT_MAIN SM;
        /// <summary>
        /// 1 January 1900 marks an unset date on allowance, hire and termination fields. Every
        /// comparison with this field treats equality as "no date" rather than as a real day. The
        /// string parses to the same date whether the current culture reads day or month first.
        /// </summary>
        private DateTime DEFAULT_DATE = DateTime.Parse("01/01/1900");

        /// <summary>
        /// Working amount handed from the caller to the posting methods. ProcessAllowance,
        /// PerformanceBonus, ProcessThrifAndLoan, ProcessFinalPayForCBM and the mid-advance loop
        /// set it just before they call AppendPayTrxAllowance or AppendAllowanceCode. Those methods
        /// read this field instead of taking a parameter, so it must be assigned immediately before
        /// each post.
        /// </summary>
        private double NALLOWANCE;
        /// <summary>
        /// Cursor over the employee's allowance rows. IsAllowanceEffective, EntitleAllw,
        /// ProcessSEMICycleAllowance, GetTermHireDay, ProrateHire, ProrateTerminated and the Append
        /// methods all read its current row without taking it as a parameter, so they must run
        /// while it sits on the intended row. ProcessThrifAndLoan and the two-argument
        /// AppendPayTrxAllowance replace it, and several methods set it to null, which ends any
        /// outer iteration that depended on it.
        /// </summary>
        private DataAccess._EMP_ALW TableEmpAllowance;
        /// <summary>
        /// Month and year parts of the current allowance's effective and end dates.
        /// IsAllowanceEffective copies them and EntitleAllw turns them into month counts
        /// (year*12+month).
        /// </summary>
        private int ALLOWSTARTMTH;
        private int ALLOWSTARTYEAR;
        private int ALLOWENDMTH;
        private int ALLOWENDYEAR;
        /// <summary>
        /// Pay-cycle flag copied from the current allowance row by IsAllowanceEffective.
        /// ProcessSEMICycleAllowance reads this copy, so IsAllowanceEffective must already have run
        /// for the same row.
        /// </summary>
        private string IS_PAY_MONTHLY;
        /// <summary>
        /// Month counts for the run period and the allowance window. For PERIOD 202403,
        /// ALLOWNPERIOD is 2024*12+3 = 24291; a March 2023 start gives 24279, and the run falls
        /// inside the window when 24279 &lt;= 24291 &lt;= ALLOWENDPERIOD.
        /// </summary>
        private int ALLOWNPERIOD;
        private int ALLOWSTARTPERIOD;
        private int ALLOWENDPERIOD;
        private int ALLOWSTARTDAY;
        /// <summary>
        /// Shared helper instance. Several methods replace it before rounding, and the prorate
        /// methods create it only when it is null. ProcessAllowance, InsertServicePoint and
        /// GetVariable_SvsPoint declare a local of the same name that hides this field.
        /// </summary>
        private Lib.Library lib;
        /// <summary>
        /// Amount being prorated. DoProrateAllowance and DoProrateBackpayAllowance start from it
        /// and return it. ProcessAllowance resets it to 0 after adding the proration to the total,
        /// and loads it with the INCREMENTAL amount before each back-pay month.
        /// </summary>
        private double NAMT1;
        /// <summary>
        /// Days deducted from the prorating base. Each prorate call sets it back to zero and
        /// rebuilds it from leave, NSP, NPL and absence sources.
        /// </summary>
        private double NDAYTAKEN;
        /// <summary>
        /// Proration day counts. NDAY is the divisor for the cycle, NDAYF and NDAYS are the
        /// first-half and second-half counts, and NFORMULADAY is the days taken plus the days
        /// outside the hire, termination or allowance span. The paid share is therefore (NDAY -
        /// NFORMULADAY) / NDAY.
        /// </summary>
        private double NDAYF, NDAYS, NFORMULADAY, NDAY;
        /// <summary>
        /// Half-month working-day counts captured by GetTermHireDay. ProrateHire and
        /// ProrateTerminated, which GetTermHireDay calls, use these copies so they see the counts
        /// chosen for the current formula rather than the WORKDAYFHALF and WORKDAYSHALF properties.
        /// </summary>
        private double GTHD_WORKDAYFHALF = 0.00;
        private double GTHD_WORKDAYSHALF = 0.00;
        /// <summary>
        /// Start, middle and end dates of the month being prorated. The back-pay loop sets them for
        /// each month. GetTermHireDay fills them from the current period only when BPERIODENDDATE
        /// still has a year of 1900 or earlier, so dates set for one back-pay month stay in place
        /// for later prorations on the same object.
        /// </summary>
        private DateTime BPERIODSTARTDATE, BPERIODMIDDATE, BPERIODENDDATE;


        /// <summary>
        /// Running total of DoProrateAllowance results for allowances whose IS_NPL flag is T.
        /// ProcessAllowance adds to it and rounds it at the end but never resets it, so repeated
        /// ProcessAllowance calls on one object keep adding to it.
        /// </summary>
        public double ProratedAmountSubjecToNPL = 0.00;

        /// <summary>
        /// Filled by DoSolrevelCustomize. When IS_SOLREVEL_CUSTOMIZE is 1, their product replaces
        /// the amount of the allowance named by SOLREVEL_CUSTOMIZE_CODE.
        /// </summary>
        private double _BRANCH_PROFIT = 0.00;
        private double _STAFF_PERCENTAGE = 0.00;
        private string _IS_SOLREVEL_CUSTOMIZE = "";
        private string _SOLREVEL_CUSTOMIZE_CODE = "";

        public string m_OCCUPATION_CODE = string.Empty;

        private bool _ISMONTHLYSTAFF;
        private string _CP38_CODE;
        private int _NMONTH;
        private int _NYEAR;
        private string _PRORATE_ALLW_FMLR;
        private bool _ISPAYFIRSTHALF;
        private bool _ISSEMIMONTHLYSTAFF;
        private DateTime _HIRED_DATE;
        private double _WORKDAYFHALF;
        private double _WORKDAYSHALF;
        private double _WKDAYVALUE;
        private double _NWKMONTH;
        private double _NLTMONTH;
        private double _DAYWORKPERWEEK;
        private double _HRSWORKPERDAY;
        private double _HRSWORKPERYEAR;
        private double _DAYSWORKPERMONTH;
        private double _BASESALARY;
        private bool _TORMENEX_ENABLED;
        /// <summary>
        /// Back-pay bookkeeping for the current allowance row. The start and end periods are yyyyMM
        /// integers, INCCYCLE is the number of months between them, and BK_ALLOW_AMT accumulates
        /// the prorated back pay that AppendBackPayAllowance posts.
        /// </summary>
        private int _BK_STARTPERIOD;
        private int _BK_ENDPERIOD;
        private int _BK_INCCYCLE;
        private double _BK_ALLOW_AMT;
        private string _PRORATE_ALLW_FMLRX;
        private bool _XMONTH_EMPLOYEE;
        private bool _IS_XMONTH;
        /// <summary>
        /// Read only when WEEKLY_PAYROLL_CUSTOM is 1. IsAllowanceEffective requires both flags to
        /// be true for the standard cycles, and IsTerminated falls back to CheckEndTerm when
        /// Is_Found_Basic is false.
        /// </summary>
        private bool _Is_Found_Basic = false;
        private bool _Is_Found_Basic_Now = false;

        /// <summary>
        /// A value of 1 switches on the weekly rules in IsAllowanceEffective, the zeroing of
        /// allowances for terminated staff in ProcessAllowance, and the weekly fallback in
        /// IsTerminated.
        /// </summary>
        private string _WEEKLY_PAYROLL_CUSTOM = string.Empty;
        private string _EMPSTATUS = string.Empty;

        /// <summary>
        /// ProcessAllowance stores the amounts of the SDF and MSO allowances here instead of
        /// posting them as transactions.
        /// </summary>
        public double SDF_ALW = 0.00;
        public double MSO_ALW = 0.00;
        /// <summary>
        /// When T, the four fund codes SINDA, CDAC, EUCF and MOSQ in the non-X branch of
        /// AppendPayTrxAllowance take the computed NALLOWANCE even without RELOADBASIC.
        /// </summary>
        public string ADD_FUND = string.Empty;
        /// <summary>
        /// Refreshed per allowance row only in MULTI currency mode, where blank becomes F and 1
        /// becomes T. It is written to SPLIT_AMT, so outside MULTI mode every row gets the last
        /// value set, starting at F.
        /// </summary>
        private string SPLIT_PAYMENT = "F";
        /// <summary>
        /// Total net wage that AppendBankTRX spreads across the fixed-amount bank accounts. The
        /// default account receives whatever is left.
        /// </summary>
        public double NETT_WAGE = 0.00;
        /// <summary>
        /// Passed as the second argument to GetValueFromFormulaCode in the branch for two
        /// customised company codes in AppendPayTrxAllowance.
        /// </summary>
        public double dRefSalary = 20;
        public DateTime _BASICSTARTDATE = new DateTime();
        /// <summary>
        /// Codes for which AppendPayTrxAllowance created a new transaction row. Nothing in this
        /// class clears it.
        /// </summary>
        public List<string> listFixedAllowance = new List<string>();
        /// <summary>
        /// When false, a MED run leaves the amount of an already-stored transaction untouched in
        /// AppendPayTrxAllowance.
        /// </summary>
        public bool TransferClaimProrateAllowance = false;
        /// <summary>
        /// ProcessAllowance skips the allowance row whose ALLOWANCEID equals this value. With the
        /// default 0, a row whose ID is 0 is skipped.
        /// </summary>
        public int RecurringNo = 0;
        /// <summary>
        /// CTYPE of the current GeneratePayTransaction call, kept so AppendPayTrxAllowance can
        /// recognise MED runs.
        /// </summary>
        private string _CTYPE = "";
        /// <summary>
        /// Allowance codes that ProcessAllowance skips. Row codes are compared after
        /// Trim().ToUpper(), so entries only match if they are stored in upper case without
        /// padding.
        /// </summary>
        public List<string> SkipRecurringPorcess = new List<string>();
        /// <summary>
        /// When 1, GeneratePayTransaction runs whatever CTYPE is. AppendPayTrxAllowance then
        /// creates missing non-X rows and writes NALLOWANCE over stored amounts even when
        /// RELOADBASIC is false.
        /// </summary>
        public string CasualTriggerRecurring = string.Empty;
        /// <summary>
        /// AppendBankTRX matches currency codes against the CODE column. A currency listed here has
        /// its bank amounts rounded by FltRound with 0 places.
        /// </summary>
        public DataTable dtDropCent = new DataTable();
        /// <summary>
        /// When this is non-empty, GeneratePayTransaction calls GetVariable_SvsPoint, which posts
        /// the payable total under this code. When it is empty, InsertServicePoint runs instead.
        /// </summary>
        public string VariableServiceCode = string.Empty;
        /// <summary>
        /// ProrateHireTerminate returns 0 unless this is T or 1.
        /// </summary>
        public string IsHiredTerminate = string.Empty;
        /// <summary>
        /// Codes that GetVariable_SvsPoint saved in this run. Nothing in this class clears it.
        /// </summary>
        public List<string> listServicePoint = new List<string>();
        /// <summary>
        /// Filled by ProcessAllowance for one customised company with every allowance code, but
        /// only when the employee has more than one row. It is never cleared, so each call appends
        /// the codes again and raises their counts for the duplicate test in AppendPayTrxAllowance.
        /// </summary>
        private List<string> SameAllowanceCode = new List<string>();
        /// <summary>
        /// When true, GeneratePayTransaction skips ProcessAllowance but still posts service points
        /// and the customised extras.
        /// </summary>
        public bool bClearSpecial = false;
        /// <summary>
        /// Allowance code handed to ProcessPhEncash in the E and M cycles for one customised
        /// company. Empty means no encashment is processed.
        /// </summary>
        public string PublicEncashCode = string.Empty;
        /// <summary>
        /// Text trace that GeneratePayTransaction, ProcessPhEncash and AppendAllowanceAll append
        /// to. GeneratePayTransaction restarts it on every call.
        /// </summary>
        private string LogMessage = string.Empty;
        /// <summary>
        /// Switches ProcessAllowance and EntitleAllw into last-payment-date mode.
        /// EffectiveByLastPaymentDateAtRecurring sets it before each ProcessAllowance call, and
        /// ProcessAllowance sets it itself on meeting an IS_NSP row. ProcessAllowance clears it
        /// once an allowance has been posted.
        /// </summary>
        private bool ProcessEffectiveByLastPaymentDate = false;

        /// <summary>
        /// Run context set by the caller: staff-type flags, period month and year, proration
        /// formula codes, half-month working-day counts, base salary, and the XMONTH and TORMENEX
        /// switches. The effectiveness, proration and posting methods read all of these.
        /// </summary>
        public bool ISMONTHLYSTAFF { get { return _ISMONTHLYSTAFF; } set { _ISMONTHLYSTAFF = value; } }
        public string CP38_CODE { get { return _CP38_CODE; } set { _CP38_CODE = value; } }
        public int NMONTH { get { return _NMONTH; } set { _NMONTH = value; } }
        public int NYEAR { get { return _NYEAR; } set { _NYEAR = value; } }
        /// <summary>
        /// Two-character code that selects the proration divisor in DoProrateAllowance and
        /// DoProrateBackpayAllowance. The code 05 also switches GetWorkingDay2 to counting calendar
        /// days.
        /// </summary>
        public string PRORATE_ALLW_FMLR { get { return _PRORATE_ALLW_FMLR; } set { _PRORATE_ALLW_FMLR = value; } }
        public bool ISPAYFIRSTHALF { get { return _ISPAYFIRSTHALF; } set { _ISPAYFIRSTHALF = value; } }
        public bool ISSEMIMONTHLYSTAFF { get { return _ISSEMIMONTHLYSTAFF; } set { _ISSEMIMONTHLYSTAFF = value; } }
        public DateTime HIRED_DATE { get { return _HIRED_DATE; } set { _HIRED_DATE = value; } }
        /// <summary>
        /// Working days in the first and second half of the month. Their sum is the full-month
        /// divisor for formula 01 and for the partial-period checks in IsHired and CheckEndTerm.
        /// </summary>
        public double WORKDAYFHALF { get { return _WORKDAYFHALF; } set { _WORKDAYFHALF = value; } }
        public double WORKDAYSHALF { get { return _WORKDAYSHALF; } set { _WORKDAYSHALF = value; } }
        public double WKDAYVALUE { get { return _WKDAYVALUE; } set { _WKDAYVALUE = value; } }
        public double NWKMONTH { get { return _NWKMONTH; } set { _NWKMONTH = value; } }
        public double NLTMONTH { get { return _NLTMONTH; } set { _NLTMONTH = value; } }
        public double DAYWORKPERWEEK { get { return _DAYWORKPERWEEK; } set { _DAYWORKPERWEEK = value; } }
        public double HRSWORKPERDAY { get { return _HRSWORKPERDAY; } set { _HRSWORKPERDAY = value; } }
        public double HRSWORKPERYEAR { get { return _HRSWORKPERYEAR; } set { _HRSWORKPERYEAR = value; } }
        public double DAYSWORKPERMONTH { get { return _DAYSWORKPERMONTH; } set { _DAYSWORKPERMONTH = value; } }
        public double BASESALARY { get { return _BASESALARY; } set { _BASESALARY = value; } }
        public bool TORMENEX_ENABLED { get { return _TORMENEX_ENABLED; } set { _TORMENEX_ENABLED = value; } }
        public int BK_STARTPERIOD { get { return _BK_STARTPERIOD; } set { _BK_STARTPERIOD = value; } }
        public int BK_ENDPERIOD { get { return _BK_ENDPERIOD; } set { _BK_ENDPERIOD = value; } }
        public int BK_INCCYCLE { get { return _BK_INCCYCLE; } set { _BK_INCCYCLE = value; } }
        public double BK_ALLOW_AMT { get { return _BK_ALLOW_AMT; } set { _BK_ALLOW_AMT = value; } }
        public string PRORATE_ALLW_FMLRX { get { return _PRORATE_ALLW_FMLRX; } set { _PRORATE_ALLW_FMLRX = value; } }
        public bool XMONTH_EMPLOYEE { get { return _XMONTH_EMPLOYEE; } set { _XMONTH_EMPLOYEE = value; } }
        public bool IS_XMONTH { get { return _IS_XMONTH; } set { _IS_XMONTH = value; } }
        public double BRANCH_PROFIT { get { return _BRANCH_PROFIT; } set { _BRANCH_PROFIT = value; } }
        public double STAFF_PERCENTAGE { get { return _STAFF_PERCENTAGE; } set { _STAFF_PERCENTAGE = value; } }
        public string IS_SOLREVEL_CUSTOMIZE { get { return _IS_SOLREVEL_CUSTOMIZE; } set { _IS_SOLREVEL_CUSTOMIZE = value; } }
        public string SOLREVEL_CUSTOMIZE_CODE { get { return _SOLREVEL_CUSTOMIZE_CODE; } set { _SOLREVEL_CUSTOMIZE_CODE = value; } }
        public bool Is_Found_Basic { get { return _Is_Found_Basic; } set { _Is_Found_Basic = value; } }
        public bool Is_Found_Basic_Now { get { return _Is_Found_Basic_Now; } set { _Is_Found_Basic_Now = value; } }
        public string WEEKLY_PAYROLL_CUSTOM { get { return _WEEKLY_PAYROLL_CUSTOM; } set { _WEEKLY_PAYROLL_CUSTOM = value; } }
        public string EMPSTATUS { get { return _EMPSTATUS; } set { _EMPSTATUS = value; } }

		/// <summary>
		/// Every data-access object created in this class receives this connection and transaction,
		/// so all reads and saves share one transaction.
		/// </summary>
		public System.Data.IDbConnection CONNECTIONS;
		public System.Data.IDbTransaction TRANSACTIONS;
		/// <summary>
		/// Supplies period dates, last-payment status and helper calculations. Neither constructor
		/// sets it, so it must be assigned before GeneratePayTransaction, whose first condition
		/// already calls it.
		/// </summary>
		public COMPUTATIONS Com;

		public FIXEDALLOWANCE()
		{
		}

		/// <summary>
		/// Stores only the key values and the database handles. Com, the period dates, the company
		/// fields and the employee fields must still be set through the properties before
		/// processing.
		/// </summary>
		public FIXEDALLOWANCE(string EMPCODE, string PERIOD,string CYCLE,System.Data.IDbConnection CONNECTIONS,System.Data.IDbTransaction TRANSACTIONS) :this()
		{
			this.CONNECTIONS = CONNECTIONS;
			this.TRANSACTIONS = TRANSACTIONS;						
			this.EMPCODE = EMPCODE;
			this.PERIOD = PERIOD;
			this.CYCLE = CYCLE;
		}

		private bool _TRIAL_RUN;
        private bool _SCRIPT_RUN;
        private bool _RELOADBASIC;

        /// <summary>
        /// Indicates whether is doing a TRIAL Payroll. Set the value to True/False.
        ///  
        /// When TRIAL_RUN= TRUE, Payroll program to perform a TRIAL Run. 
        /// In TRIAL RUN, system will calculate salary, EE, ER, total cost without updating the PayTrx Tables.
        /// 
        /// Whenever the Value is changed to TRUE, a RollBack  will happen.
        /// 
        /// **EE = Employee's Contribution 
        /// ** ER = Employer's Contribution
        /// Default Value is SET as FALSE
        /// </summary>		
        public char TRIAL_RAN
        {
            // Char form of TRIAL_RUN, 'T' or 'F', passed as the trial argument to the data-access
            // loads. The string form written to saved rows is set separately in each Append
            // method.
            get
            {
                if (TRIAL_RUN)
                    return 'T';
                else
                    return 'F';
            }
        }

        public bool TRIAL_RUN
        {
            get
            {
                return _TRIAL_RUN;
            }
            set
            {
                _TRIAL_RUN = value;
            }
        }

        /// <summary>
        /// Indicates whether is Running Script in Payroll or not. 
        /// Set the value to True/False.
        ///  
        /// When SCRIPT_RUN = True, script will be running in payroll program.
        /// 
        /// Default Value is SET as FALSE
        /// </summary>
        public bool SCRIPT_RUN
        {
            get
            {
                return _SCRIPT_RUN;
            }
            set
            {
                _SCRIPT_RUN = value;
            }
        }

        /// <summary>
        /// Indicates whether is doing a RELOAD BASIC. Set the value to True/False.
        ///  
        /// When RELOADBASIC= True, system will reset everything back to its basic
        /// before calculating the payroll. 
        /// 
        /// Default Value is SET as FALSE
        /// </summary>
        public bool RELOADBASIC
        {
            get
            {
                return _RELOADBASIC;
            }
            set
            {
                _RELOADBASIC = value;
            }
        }

		/// <summary>
		/// Employee code, period as a yyyyMM string, cycle code and organisational values copied
		/// into every transaction row written here. Code throughout takes the year from
		/// PERIOD.Substring(0, 4) and the month from Substring(4, 2), so PERIOD must have at least
		/// six characters.
		/// </summary>
		private string _EMPCODE;
		private string _CYCLE;
		private string _PERIOD;
		private string _PAY_GROUP;
		/// <summary>
		/// A value of 1 January 1900 means the employee is not terminated.
		/// </summary>
		private DateTime _TERMINATION_DATE;
		/// <summary>
		/// Service-point inputs used by InsertServicePoint, GetVariable_SvsPoint and the prorate
		/// methods: the number of points, the amount per point, the cycle code SVS_PERIOD, and
		/// SVS_PERCENT, the share paid in the mid cycle when SVS_PERIOD is B.
		/// </summary>
		private double _SERVICE_POINT;
		private DateTime _PERIODSTARTDATE;
		private DateTime _PERIODMIDDATE;
		private DateTime _PERIODENDDATE;
		private string _SERVICE_CODE;
		private string _SVS_PERIOD;
		private double _POINT_AMT;
		private double _SVS_PERCENT;
		/// <summary>
		/// When T, Clear_AllwCode zeroes UNION rows.
		/// </summary>
		private string _NK_NO;
		/// <summary>
		/// Fund codes. When Clear_AllwCode has found advance or formula rows, it also zeroes any
		/// row whose code equals one of these and is one of the four fund codes.
		/// </summary>
		private string _RFUND_CODE2;
		private string _RFUND_CODE1;
		/// <summary>
		/// When T, Clear_AllwCode zeroes ADJU rows and then rewrites ADJU from the employee's
		/// allowance record for the month.
		/// </summary>
		private string _AUDIT;
		private string _COMPANYCODE;
		private string _COMPANY;
		private string _PROFILECODE;
		private string _DEPARTMENT;
		private string _CATEGORY;
		private string _COSTCENTER;
		/// <summary>
		/// Company currency. FAMOUNT_EE holds a transaction's amount converted into it.
		/// </summary>
		private string _FCURR_CODE;
		private string _BATCH_GROUP;
		private string _EMPLOYER_CPF_REF;
		private string _COUNTRY;

        /// <summary>
        /// Customer code that is compared against literals throughout this class to switch on
        /// customised behaviour. Empty enables none of them.
        /// </summary>
        private string _CUSTOMIZE_COMPANY = string.Empty;
        /// <summary>
        /// LOCAL_CURR_CODE and NEXRATE_LOCAL convert company-currency amounts into local currency.
        /// TRANS_CURR_CODE and NEXRATE hold the current allowance's currency and rate. Both rates
        /// start at 1.
        /// </summary>
        private string _LOCAL_CURR_CODE = string.Empty;
        private double _NEXRATE = 1;
        private string _TRANS_CURR_CODE = string.Empty;
        private double _NEXRATE_LOCAL = 1;
        /// <summary>
        /// MULTI switches ProcessAllowance to per-allowance currencies, per-row split payments and
        /// loading of foreign allowance rows.
        /// </summary>
        private string _IS_MULTI_CURRENCY = "";

        public string BATCH_GROUP
        {
            get
            {
                return _BATCH_GROUP;
            }
            set
            {
                _BATCH_GROUP = value;
            }
        }

        public string DEPARTMENT
        {
            get
            {
                return _DEPARTMENT;
            }
            set
            {
                _DEPARTMENT = value;
            }
        }

        public string CATEGORY
        {
            get
            {
                return _CATEGORY;
            }
            set
            {
                _CATEGORY = value;
            }
        }

        public string COSTCENTER
        {
            get
            {
                return _COSTCENTER;
            }
            set
            {
                _COSTCENTER = value;
            }
        }

        public string FCURR_CODE
        {
            get
            {
                return _FCURR_CODE;
            }
            set
            {
                _FCURR_CODE = value;
            }
        }

        public double MID_MTH_PERCENT
        {

            get { return _MID_MTH_PERCENT; }
            set { _MID_MTH_PERCENT = value; }
        }
        public string IS_SEMI_MTH
        {

            get { return _IS_SEMI_MTH; }
            set { _IS_SEMI_MTH = value; }
        }
        public string CUSTOMIZE_COMPANY
        {
            get
            {
                return _CUSTOMIZE_COMPANY;
            }
            set
            {
                _CUSTOMIZE_COMPANY = value;
            }
        }
        public string LOCAL_CURR_CODE
        {
            get
            {
                return _LOCAL_CURR_CODE;
            }
            set
            {
                _LOCAL_CURR_CODE = value;
            }
        }
        public double NEXRATE
        {
            get
            {
                return _NEXRATE;
            }
            set
            {
                _NEXRATE = value;
            }
        }

        public string TRANS_CURR_CODE
        {


            get
            {
                return _TRANS_CURR_CODE;
            }
            set
            {
                _TRANS_CURR_CODE = value;
            }
        }
        public double NEXRATE_LOCAL
        {
            get
            {
                return _NEXRATE_LOCAL;
            }
            set
            {
                _NEXRATE_LOCAL = value;
            }
        }


        public string IS_MULTI_CURRENCY
        {
            get
            {
                return _IS_MULTI_CURRENCY;
            }
            set
            {
                _IS_MULTI_CURRENCY = value;
            }
        }

        /// <summary>
        /// True only when the trimmed CUSTOMIZE_COMPANY equals the literal compared here. It lets
        /// IsAllowanceEffective pay T allowances in M to staff who resigned in the first half,
        /// stops E from paying them again after a mid-month termination, and lets
        /// DoProrateAllowance prorate in M for such staff.
        /// </summary>
        public bool HASMIDPAYFORENDALLWCYCLE
        {
            get
            {
                return CUSTOMIZE_COMPANY.Trim() == "LORREVEX";
            }
        }

        /// <summary>
        /// Percentage of a W allowance paid in the mid cycle. ProcessSEMICycleAllowance pays this
        /// share in M and the rest in E.
        /// </summary>
        private double _MID_MTH_PERCENT = 0.00;
        /// <summary>
        /// T enables the mid-cycle share. F or blank makes EntitleAllw reject W allowances, and
        /// outside Malaysia F allowances as well.
        /// </summary>
        private string _IS_SEMI_MTH = string.Empty;
        /// <summary>
        /// A value of 1 converts rates into the local currency instead of the company currency. On
        /// reload it also multiplies AMT_EE itself by the exchange rate.
        /// </summary>
        private string _IsCurrencyPO = string.Empty;

        public string IsCurrencyPO
        {
            get
            {
                return _IsCurrencyPO;
            }
            set
            {
                _IsCurrencyPO = value;
            }
        }

        private bool _IsIncrementThisMonth = false;

        public bool IsIncrementThisMonth
        {
            get
            {
                return _IsIncrementThisMonth;
            }
            set
            {
                _IsIncrementThisMonth = value;
            }
        }

        private DateTime _PayEffDate = new DateTime ();
        public DateTime PayEffDate
        {
            get
            {
                return _PayEffDate;
            }
            set
            {
                _PayEffDate = value;
            }               
        }

        /// <summary>
        /// Bonus amounts that GeneratePayTransaction posts under two fixed codes for one customised
        /// company, each only when it is above zero.
        /// </summary>
        private decimal _PB_BONUS = new decimal ();
        public decimal PB_BONUS
        {
            get
            {
                return _PB_BONUS;
            }
            set
            {
                _PB_BONUS = value;
            }
        }
        private decimal _PB_BONUS_AI = new decimal();
        public decimal PB_BONUS_AI
        {
            get
            {
                return _PB_BONUS_AI;
            }
            set
            {
                _PB_BONUS_AI = value;
            }
        }

        private string _EMP_TYPE = string.Empty;
        public string EMP_TYPE
        {
            get
            {
                return _EMP_TYPE;
            }
            set
            {
                _EMP_TYPE = value;
            }
        }

        public string OCCUPATION_CODE
        {
            get
            {
                return m_OCCUPATION_CODE;
            }
            set
            {
                m_OCCUPATION_CODE = value;
            }
        }

        public string FACTOR_UNIT
        {
            get ;
            set;
        }

        /// <summary>
        /// Written to FREQUENCY on reload for five named allowance codes of one customised company.
        /// </summary>
        public double FREQUENCY
        {
            get ;
            set;
        }

        public string EMPCODE
		{
			get
			{
				return _EMPCODE;
			}
			set
			{
				_EMPCODE = value;
			}
		}

		public string CYCLE
		{
			get
			{
				return _CYCLE;
			}
			set
			{
				_CYCLE = value;
			}
		}

		public string PERIOD
		{
			get
			{
				return _PERIOD;
			}
			set
			{
				_PERIOD = value;
			}
		}

		public string PAY_GROUP
		{
			get
			{
				return _PAY_GROUP;
			}
			set
			{
				_PAY_GROUP = value;
			}
		}

		public DateTime TERMINATION_DATE
		{
			get
			{
				return _TERMINATION_DATE;
			}
			set
			{
				_TERMINATION_DATE = value;
			}
		}

		public double SERVICE_POINT
		{
			get
			{ 
				return _SERVICE_POINT;
			}
			set
			{
				_SERVICE_POINT = value;
			}
		}

		public DateTime PERIODSTARTDATE
		{
			get
			{
				return _PERIODSTARTDATE;
			}
			set
			{
				_PERIODSTARTDATE = value;
			}
		}

		public DateTime PERIODMIDDATE
		{
			get
			{
				return _PERIODMIDDATE;
			}
			set
			{
				_PERIODMIDDATE = value;
			}
		}

		public DateTime PERIODENDDATE
		{
			get
			{
				return _PERIODENDDATE;
			}
			set
			{
				_PERIODENDDATE = value;
			}
		}

		public string SERVICE_CODE
		{
			get
			{
				return _SERVICE_CODE;
			}
			set
			{
				_SERVICE_CODE = value;
			}
		}

		public string SVS_PERIOD
		{
			get
			{
				return _SVS_PERIOD;
			}
			set
			{
				_SVS_PERIOD = value;
			}
		}

		public double POINT_AMT
		{
			get
			{
				return _POINT_AMT;
			}
			set
			{
				_POINT_AMT = value;
			}
		}

		public double SVS_PERCENT
		{
			get
			{
				return _SVS_PERCENT;
			}
			set
			{
				_SVS_PERCENT = value;
			}
		}

		public string NK_NO
		{
			get
			{
				return _NK_NO;
			}
			set
			{
				_NK_NO = value;
			}
		}

		public string RFUND_CODE2
		{
			get
			{
				return _RFUND_CODE2;
			}
			set
			{
				_RFUND_CODE2 = value;
			}
		}

		public string RFUND_CODE1
		{
			get
			{
				return _RFUND_CODE1;
			}
			set
			{
				_RFUND_CODE1 = value;
			}
		}

		public string AUDIT
		{
			get
			{
				return _AUDIT;
			}
			set
			{
				_AUDIT = value;
			}
		}

		public string COMPANYCODE
		{
			get
			{
				return _COMPANYCODE;
			}
			set
			{
				_COMPANYCODE = value;
			}
		}

		public string COMPANY
		{
			get
			{
				return _COMPANY;
			}
			set
			{
				_COMPANY = value;
			}
		}

		public string PROFILECODE
		{
			get
			{
				return _PROFILECODE;
			}
			set
			{
				_PROFILECODE = value;
			}
		}

		public string EMPLOYER_CPF_REF
		{
			get
			{
				return _EMPLOYER_CPF_REF;
			}
			set
			{
				_EMPLOYER_CPF_REF = value;
			}
		}

		public string COUNTRY
		{
			get
			{
				return _COUNTRY;
			}
			set
			{
				_COUNTRY = value;
			}
		}

		/// <summary>
		/// Runs the allowance steps for the employee set on this object. Nothing happens unless
		/// CTYPE is blank and Com.CheckPayTransaction accepts it, CTYPE is MED, or
		/// CasualTriggerRecurring is 1. Past that check the employee either takes the normal path,
		/// where every posting step runs, or falls to the Indonesia branch or the last-payment
		/// branch, both of which end in EffectiveByLastPaymentDateAtRecurring.
		/// </summary>
		public void GeneratePayTransaction(string CTYPE, string EMPSTATUS)
        {
            // Restarting the trace here makes it cover a single call.
            LogMessage = "Fix allownace start--\r\n";            
			// AppendPayTrxAllowance needs the run type to leave stored amounts alone on MED runs.
			_CTYPE = CTYPE;
            if ((Com.CheckPayTransaction(CTYPE) && CTYPE == "") || CTYPE == "MED" || CasualTriggerRecurring == "1")
			{
                // The normal path runs when the employee was not terminated before the period and
                // no last payment date applies. With a last payment date it runs only for an
                // XMONTH employee under TORMENEX who has a real hire date and a termination on or
                // after Com.PERIODSTARTDATEX. EffectiveByLastPaymentDateAtRecurring tests the same
                // expression and returns when it holds, so it only does work on the two branches
                // below.
                if (!((TERMINATION_DATE < PERIODSTARTDATE && TERMINATION_DATE != DateTime.Parse("01/01/1900")) || Com.LAST_PAYMENT_DATE_STATUS) ||
                    (Com.LAST_PAYMENT_DATE_STATUS == true && IS_XMONTH == true && TORMENEX_ENABLED == true
                    && XMONTH_EMPLOYEE == true && HIRED_DATE <= PERIODENDDATE && HIRED_DATE != DEFAULT_DATE && TERMINATION_DATE != DEFAULT_DATE && TERMINATION_DATE >= Com.PERIODSTARTDATEX)
                    )
				{
					// Fixed allowances are processed only in the E, S, B and M cycles, or in any
					// cycle for one customised company.
					if (CYCLE == "E" || CYCLE == "S" ||CYCLE=="B" || CYCLE=="M" || CUSTOMIZE_COMPANY == "RES")
					{
                        // bClearSpecial suppresses only this step; service points and the
                        // customised extras below still run.
                        if (bClearSpecial == false)
						    ProcessAllowance(false);
					}
                    // With a variable service code, GetVariable_SvsPoint posts three rows, and
                    // only in E. Otherwise InsertServicePoint posts a single service-point row
                    // when the cycle matches SVS_PERIOD.
                    if (VariableServiceCode != string.Empty) GetVariable_SvsPoint(); else InsertServicePoint(true);
                    // Thrift-and-loan deduction, only for one customised company in the E cycle.
                    if (CUSTOMIZE_COMPANY == "TPL" && CYCLE == "E")
                    {
                        ProcessThrifAndLoan();
                    }
                    LogMessage = LogMessage + "Line 881 - start: PH Encash Code: \r\n" + PublicEncashCode + "\r\n";
                    // Bonuses and encashment for one customised company in the E and M cycles.
                    // Each bonus posts only when its amount is positive, and encashment only when
                    // PublicEncashCode is set.
                    if ((CYCLE == "E") || (CYCLE == "M"))
                    {
                        if (CUSTOMIZE_COMPANY == "LORREVEX" && PB_BONUS > decimal.Zero)
                        {
                            PerformanceBonus("BONU09", PB_BONUS);
                        }
                        if (CUSTOMIZE_COMPANY == "LORREVEX" && PB_BONUS_AI > decimal.Zero)
                        {
                            PerformanceBonus("BONU02", PB_BONUS_AI);
                        }
                        if (CUSTOMIZE_COMPANY == "LORREVEX" && PublicEncashCode != string.Empty) ProcessPhEncash(PublicEncashCode);
                    }
                    // Final-pay offsets for one customised company in E, skipped when the pay type
                    // starts with D or HR.
                    if (CUSTOMIZE_COMPANY == "CBM" && CYCLE == "E" && (Com.PAY_TYPE.ToString().Substring(0, 1) != "D" && Com.PAY_TYPE.ToString().Substring(0, 2) != "HR"))
                        ProcessFinalPayForCBM();
				}
				// Indonesia customization: hari raya bonus
				else if (this.COUNTRY == "INDONESIA")
				{
					// Outside the normal path, Indonesia checks only the INCO allowance. The loop
					// stops at the first INCO row whatever the outcome, and posts it only when it
					// is effective and its definition exists for the run year.
					BusinessLogic.ALLOWANCE TableAllowance = new BusinessLogic.ALLOWANCE(CONNECTIONS,TRANSACTIONS);
					TableEmpAllowance = new DataAccess._EMP_ALW(this.CONNECTIONS,this.TRANSACTIONS);
					if (TableEmpAllowance.LoadByKeyStartDate(EMPCODE,Com.PERIODSTARTDATE,(this.IS_MULTI_CURRENCY=="MULTI"))==true)
					{
						TableEmpAllowance.Rewind();
						for (int i=0; i<TableEmpAllowance.RowCount; i++)
						{
							// ToUpper and Trim make the INCO match ignore case and padding.
							if (TableEmpAllowance.ALLOW_CODE.ToUpper().Trim()=="INCO")
							{
								TableAllowance.ClearDataSet();
								// The first four characters of PERIOD are the year the allowance
								// definitions are keyed on.
								if (TableAllowance.LoadByKey("INCO",PERIOD.Substring(0,4))==true)
								{
									// IsAllowanceEffective reads the current TableEmpAllowance
									// row, which here is the INCO row.
									if (IsAllowanceEffective() == true)
									{
										// AppendAllowanceCode writes NALLOWANCE, which this branch
										// does not set, so the amount is whatever the field last
										// held unless a non-zero formula value applies.
										AppendAllowanceCode(TableAllowance);
									}
								}
								break;
							}
                            TableEmpAllowance.MoveNext();
						}
					
					
					}
                    //Added to support Indonesian's monthly allowances which are to be paid with 2nd half
                    EffectiveByLastPaymentDateAtRecurring();

                    // After this, any method that reads TableEmpAllowance needs it reloaded first.
                    TableEmpAllowance = null;
					TableAllowance = null;					
				}

                else
                {
                    //Added to support Indonesian's monthly allowances which are to be paid with 2nd half
                    EffectiveByLastPaymentDateAtRecurring();
                }
            }
		}
		/// <summary>
		/// Process all the allowances of the person for the period.
		/// </summary>
		/// <param name="CHECKEFFECTIVE">Parameter to indicate whether to process the allowances (FALSE) or to return from the function how many allowances found (TRUE).</param>
		/// <returns></returns>
		public bool ProcessAllowance(bool CHECKEFFECTIVE)
		{
			// Walks the allowance rows loaded from Com.PERIODSTARTDATE. With CHECKEFFECTIVE true
			// the loop stops at the first row that passes IsAllowanceEffective and the method
			// returns true, without posting that row. Otherwise each effective row is posted and,
			// for IS_NPL allowances, prorated into ProratedAmountSubjecToNPL. The back-pay steps
			// run for every row that passes the MULTI_CURR test, whether or not it is effective,
			// and in E the mid-month advances are reversed after the loop.
			bool functionReturnValue = false;
			
			//Retrieve all the person's allowances

			TableEmpAllowance = new DataAccess._EMP_ALW(CONNECTIONS,TRANSACTIONS);
			// This one allowance-definition object is reused for every row; ClearDataSet runs
			// before each LoadByKey on it.
			BusinessLogic.ALLOWANCE TableAllowance = new BusinessLogic.ALLOWANCE (CONNECTIONS,TRANSACTIONS);
			DataAccess._EXRATE TableEXRate = new DataAccess._EXRATE (CONNECTIONS, TRANSACTIONS);

            // This local hides the lib field for the rest of the method, including the back-pay
            // date calculation and the final rounding.
            Lib.Library lib = new Lib.Library();

            DataSet dsAllw = new DataSet();
            DataTable dtAllw = new DataTable();
            // Collect allowance codes that occur more than once
            if (CUSTOMIZE_COMPANY == "FLEX")
            {
                // For one customised company the rows are loaded once only to collect their codes
                // into SameAllowanceCode. AppendPayTrxAllowance uses that list to mark codes that
                // occur more than once. With a single row nothing is collected, and the data set
                // is cleared so the load below starts afresh.
                if (TableEmpAllowance.LoadByKeyStartDate(EMPCODE, Com.PERIODSTARTDATE, (this.IS_MULTI_CURRENCY == "MULTI")) == true)
                {
                    dsAllw = TableEmpAllowance.GetDataSet;
                   
                    if (dsAllw != null && dsAllw.Tables != null && dsAllw.Tables.Count>0)
                    dtAllw = dsAllw.Tables[0];
                    if (dtAllw != null && dtAllw.Rows.Count > 1)
                    {
                        foreach (DataRow drAllw in dtAllw.Rows)
                        {
                            SameAllowanceCode.Add(drAllw["ALLOW_CODE"].ToString().Trim());
                        }
                    }
                    TableEmpAllowance.ClearDataSet();
                }
            }
            // The IS_MULTI_CURRENCY flag is passed so that MULTI mode also loads allowance rows
            // kept in other currencies.
            if (TableEmpAllowance.LoadByKeyStartDate(EMPCODE, Com.PERIODSTARTDATE,(this.IS_MULTI_CURRENCY=="MULTI"))==true)
            {
                // BK_ALLOW_AMT is reset once before the loop, not for each row, so back pay
                // already accumulated for one row is still in it when the next row reaches its
                // back-pay test.
                BK_ALLOW_AMT = 0.00;
                TableEmpAllowance.Rewind();
                for (int j1 = 0; j1 < TableEmpAllowance.RowCount; j1++)
                {
                    // Multi currency allowances are calculated based on each allowance currency code.
                    NEXRATE = 1;
                    // NEXRATE has just been reset to 1. TRANS_CURR_CODE takes this row's currency,
                    // which the Append methods use to split amounts by currency.
                    TRANS_CURR_CODE = TableEmpAllowance.CURR_CODE.Trim();

                    if (this.IS_MULTI_CURRENCY == "MULTI")
                    {
                        // In MULTI mode the split flag follows each row: blank becomes F and 1
                        // becomes T, and any other value is kept as stored.
                        this.SPLIT_PAYMENT = TableEmpAllowance.SPLIT_PAYMENT;
                        if (this.SPLIT_PAYMENT.Trim() == "")
                            this.SPLIT_PAYMENT = "F";
                        if (this.SPLIT_PAYMENT == "1")
                            this.SPLIT_PAYMENT = "T";
                    }
                    if (this.IS_MULTI_CURRENCY.Trim() == "MULTI")
                    {
                        if (this.LOCAL_CURR_CODE.Trim() != string.Empty && this.TRANS_CURR_CODE.Trim() != string.Empty)
                        {
                            TableEXRate.ClearDataSet();
                            // The rate is loaded from the allowance currency to the company
                            // currency FCURR_CODE for the run period. When the two codes are
                            // equal, NEXRATE stays 1.
                            if (this.FCURR_CODE.Trim().ToUpper() != this.TRANS_CURR_CODE.Trim().ToUpper())
                            {
                                TableEXRate.LoadByKey(this.TRANS_CURR_CODE, this.FCURR_CODE, this.PERIOD);
                                this.NEXRATE = TableEXRate.EX_RATE;
                            }
                        }
                    }
                    else if (this.IsCurrencyPO == "1")
                    {
                        if (this.LOCAL_CURR_CODE.Trim() != string.Empty && this.TRANS_CURR_CODE.Trim() != string.Empty)
                        {
                            TableEXRate.ClearDataSet();
                            if (this.TRANS_CURR_CODE.Trim().ToUpper() != this.LOCAL_CURR_CODE.Trim().ToUpper())
                            {
                                // With IsCurrencyPO the target is LOCAL_CURR_CODE instead, and
                                // again only when it differs from the row's currency.
                                TableEXRate.LoadByKey(this.TRANS_CURR_CODE, this.LOCAL_CURR_CODE, this.PERIOD);
                                this.NEXRATE = TableEXRate.EX_RATE;
                            }
                        }
                    }
                    // Rows that are skipped without any posting or back pay: the mid-month advance
                    // code during E, @$OTADJU, blank codes, codes listed in SkipRecurringPorcess,
                    // and the row whose ALLOWANCEID equals RecurringNo.
                    if (TableEmpAllowance.ALLOW_CODE.Trim().ToUpper() == this.MidAdvance.ToUpper() && this.CYCLE == "E")
                    {
                        TableEmpAllowance.MoveNext();// mid month advance is processed separately
                    }
                    else if (TableEmpAllowance.ALLOW_CODE.Trim() == "@$OTADJU")//003 skip OTADJU record
                    {
                        TableEmpAllowance.MoveNext();
                    }
                    else if (TableEmpAllowance.ALLOW_CODE.Trim() == "")//003 blank allowance code 
                    {
                        TableEmpAllowance.MoveNext();
                    }
                    else if (this.SkipRecurringPorcess != null && this.SkipRecurringPorcess.Count > 0 && this.SkipRecurringPorcess.Contains(TableEmpAllowance.ALLOW_CODE.Trim().ToUpper()))
                    {
                        TableEmpAllowance.MoveNext();
                    }
                    else if (this.RecurringNo == TableEmpAllowance.ALLOWANCEID)
                    {
                        TableEmpAllowance.MoveNext();
                    }
                    else
                    {
                        TableAllowance.ClearDataSet();
                        // An allowance with no definition for the run year is neither posted nor
                        // back-paid.
                        if (TableAllowance.LoadByKey(TableEmpAllowance.ALLOW_CODE.Trim(), PERIOD.Substring(0, 4)) == true)
                        {
                            TableAllowance.Rewind();
                            // Only allowances whose definition has an empty, null or NONE
                            // MULTI_CURR value are handled; any other value skips the row.
                            if ((TableAllowance.MULTI_CURR != null && TableAllowance.MULTI_CURR != "") == false || TableAllowance.MULTI_CURR == "NONE")
                            {
                                // In last-payment mode only IS_NSP rows are handled. Outside that
                                // mode, an IS_NSP row switches the mode on, so NSP rows always go
                                // through the last-payment rules in EntitleAllw.
                                if (this.ProcessEffectiveByLastPaymentDate && TableEmpAllowance.IS_NSP != "T")
                                {
                                    TableEmpAllowance.MoveNext();
                                    continue;
                                }
                                else if (!this.ProcessEffectiveByLastPaymentDate && TableEmpAllowance.IS_NSP == "T") this.ProcessEffectiveByLastPaymentDate = true;
                                if (IsAllowanceEffective() == true)
                                {
                                    // Count-only mode stops before any posting, proration or back
                                    // pay for the row found.
                                    if (CHECKEFFECTIVE)
                                    {
                                        functionReturnValue = true;
                                        break;
                                    }
                                    // Posting needs last-payment mode, no last payment date, or
                                    // the XMONTH and TORMENEX case. Otherwise an effective row
                                    // only reaches the back-pay steps below.
                                    if (this.ProcessEffectiveByLastPaymentDate == true || (Com.LAST_PAYMENT_DATE_STATUS == false || (Com.LAST_PAYMENT_DATE_STATUS == true && IS_XMONTH == true && TORMENEX_ENABLED == true && XMONTH_EMPLOYEE == true)))
                                    {
                                        // The mode is cleared after the first posting, so later
                                        // rows in this loop are judged outside last-payment mode
                                        // unless they are IS_NSP rows themselves.
                                        this.ProcessEffectiveByLastPaymentDate = false;
                                        // IS_PCB T allowances take their amount from the
                                        // service-length bands in GetAmountByAllocation instead of
                                        // the row's AMT.
                                        if (TableEmpAllowance.IS_PCB == "T")
                                            NALLOWANCE = GetAmountByAllocation(TableEmpAllowance.ALLOW_CODE.Trim());
                                        else if (TableEmpAllowance.ALLOW_CODE.Trim() == "SRPB" && this.CUSTOMIZE_COMPANY == "DORVOLOR")
                                        {
                                            double dSrpRate = GetAmountByAllocation(TableEmpAllowance.ALLOW_CODE.Trim());
                                            // For one customised company, SRPB pays the allocated
                                            // percentage of BASESALARY minus 14 percent of it, and
                                            // SRPA pays that 14 percent. With BASESALARY 5000 and
                                            // a rate of 20, SRPB gives 5000*0.20 - 700 = 300 and
                                            // SRPA gives 700.
                                            NALLOWANCE = (BASESALARY * Convert.ToDouble(dSrpRate / 100)) - (BASESALARY * 0.14); //SRP (14%) will be deducted from bonus portion
                                        }
                                        else if (TableEmpAllowance.ALLOW_CODE.Trim() == "SRPA" && this.CUSTOMIZE_COMPANY == "DORVOLOR")
                                        {
                                            NALLOWANCE = BASESALARY * 0.14;
                                        }
                                        else
                                            NALLOWANCE = TableEmpAllowance.AMT;

                                        // In weekly mode with a basic salary found, an allowance
                                        // in a non-standard cycle is zeroed for an employee
                                        // terminated before Com.PERIODSTARTDATE. Without a basic
                                        // salary, the branch-profit replacement applies as on the
                                        // non-weekly path.
                                        if (WEEKLY_PAYROLL_CUSTOM == "1")
                                        {
                                            if (Is_Found_Basic == true)
                                            {
                                                if (CYCLE != "E" && CYCLE != "M" && CYCLE != "S" && CYCLE != "B" && _TERMINATION_DATE < Com.PERIODSTARTDATE)
                                                {
                                                    NALLOWANCE = 0;
                                                }
                                            }
                                            else
                                            {
                                                if (this.IS_SOLREVEL_CUSTOMIZE == "1" && TableEmpAllowance.ALLOW_CODE.ToString().Trim() == this.SOLREVEL_CUSTOMIZE_CODE.ToString().Trim())
                                                {
                                                    // DoSolrevelCustomize always returns false after
                                                    // loading STAFF_PERCENTAGE and BRANCH_PROFIT, so the
                                                    // replacement always happens: a BRANCH_PROFIT of
                                                    // 100000 and a STAFF_PERCENTAGE of 0.02 give 2000.
                                                    if (this.DoSolrevelCustomize(EMPCODE, DEPARTMENT) == false)
                                                    {
                                                        NALLOWANCE = BRANCH_PROFIT * STAFF_PERCENTAGE;
                                                    }
                                                }

                                            }
                                        }
                                        else
                                        {
                                            if (this.IS_SOLREVEL_CUSTOMIZE == "1" && TableEmpAllowance.ALLOW_CODE.ToString().Trim() == this.SOLREVEL_CUSTOMIZE_CODE.ToString().Trim())
                                            {
                                                if (this.DoSolrevelCustomize(EMPCODE, DEPARTMENT) == false)
                                                {
                                                    NALLOWANCE = BRANCH_PROFIT * STAFF_PERCENTAGE;
                                                }
                                            }
                                        }

                                        // Semi-monthly split. It relies on IS_PAY_MONTHLY having
                                        // been copied by the IsAllowanceEffective call above for
                                        // this same row.
                                        NALLOWANCE = ProcessSEMICycleAllowance(NALLOWANCE);
                                        // SDF and MSO are only captured in fields; continue skips
                                        // their proration and back pay.
                                        if (TableEmpAllowance.ALLOW_CODE.Trim().ToUpper() == "SDF")
                                        {
                                            SDF_ALW = NALLOWANCE;
                                            TableEmpAllowance.MoveNext();
                                            continue;
                                        }
                                        else if (TableEmpAllowance.ALLOW_CODE.Trim().ToUpper() == "MSO")
                                        {
                                            MSO_ALW = NALLOWANCE;
                                            TableEmpAllowance.MoveNext();
                                            continue;
                                        }
                                        else
                                            AppendPayTrxAllowance();

                                        // Only IS_NPL allowances are prorated into the total; for
                                        // every other allowance the posted amount stays
                                        // unprorated.
                                        if (TableAllowance.IS_NPL == "T")
                                        {
                                            ProratedAmountSubjecToNPL += this.DoProrateAllowance(TableAllowance.ALLOW_CODE.Trim(), NALLOWANCE, TableAllowance.IS_PCB);
                                            NAMT1 = 0;
                                        }
                                    }
                                }

                                // The back-pay window starts at the allowance's effective month as
                                // yyyyMM, so an EFFDATE of 15 November 2023 gives 202311.
                                try
                                {
                                    BK_STARTPERIOD = Convert.ToInt32(TableEmpAllowance.EFFDATE.Year.ToString() + TableEmpAllowance.EFFDATE.Month.ToString().PadLeft(2, '0'));
                                }
                                catch (Exception ex)
                                {
                                    throw new Exception("TableEmpAllowance.EFFDATE.Year variable data error. Fixedallowance.cs(ln:685). " + ex.Message);
                                }

                                // An open end date ends the window at the run period.
                                if (TableEmpAllowance.ENDDATE == DEFAULT_DATE)
                                {
                                    try
                                    {
                                        BK_ENDPERIOD = Convert.ToInt32(PERIOD);
                                    }
                                    catch (Exception ex)
                                    {
                                        throw new Exception("PERIOD variable data error. Fixedallowance.cs(ln:696). " + ex.Message);
                                    }
                                }
                                else
                                {
                                    try
                                    {
                                        BK_ENDPERIOD = Convert.ToInt32(TableEmpAllowance.ENDDATE.Year.ToString() + TableEmpAllowance.ENDDATE.Month.ToString().PadLeft(2, '0'));
                                    }
                                    catch (Exception ex)
                                    {
                                        throw new Exception("TableEmpAllowance.ENDDATE.Year variable data error. Fixedallowance.cs(ln:707). " + ex.Message);
                                    }
                                }

                                int iTemp = 0;
                                try
                                {
                                    iTemp = Convert.ToInt32(PERIOD);
                                }
                                catch (Exception ex)
                                {
                                    throw new Exception("PERIOD variable data error. Fixedallowance.cs(ln:718). " + ex.Message);
                                }
                                // The end is capped at the run period: an allowance ending in June
                                // 2024 gives 202406, which becomes 202403 when processed in
                                // 202403.
                                if (iTemp < BK_ENDPERIOD)
                                    this._BK_ENDPERIOD = iTemp;

                                //For Incremental Process
                                if (BK_STARTPERIOD < iTemp && TableEmpAllowance.INCREMENTAL != 0)
                                {
                                    // Month difference between end and start. For 202311 to 202402
                                    // it is (2024*12+2) - (2023*12+11) = 24290 - 24287 = 3.
                                    try
                                    {
                                        this._BK_INCCYCLE = (Convert.ToInt32((BK_ENDPERIOD.ToString().Substring(0, 4))) * 12) + Convert.ToInt32((BK_ENDPERIOD.ToString().Substring(4, 2))) - (Convert.ToInt32((BK_STARTPERIOD.ToString().Substring(0, 4))) * 12 + Convert.ToInt32(BK_STARTPERIOD.ToString().Substring(4, 2)));
                                    }
                                    catch (Exception ex)
                                    {
                                        throw new Exception("BK_ENDPERIOD/BK_STARTPERIOD variable data error. Fixedallowance.cs(ln:737). " + ex.Message);
                                    }
                                    int iYear2, iMonth2;

                                    try
                                    {
                                        iMonth2 = Convert.ToInt32(BK_STARTPERIOD.ToString().Substring(4, 2));
                                        iYear2 = Convert.ToInt32(BK_STARTPERIOD.ToString().Substring(0, 4));
                                    }
                                    catch (Exception ex)
                                    {
                                        throw new Exception("BK_ENDPERIOD/BK_STARTPERIOD variable data error. Fixedallowance.cs(ln:737). " + ex.Message);
                                    }

                                    if (this._BK_INCCYCLE > 0)
                                    {
                                        int iTempPeriodForProcess = 0;
                                        // Steps month by month from the start period and rolls
                                        // month 13 to January of the next year. In the example the
                                        // periods visited are 202311, 202312 and 202401, so the
                                        // end month itself is left out.
                                        for (int i = 0; i < this._BK_INCCYCLE; i++)
                                        {
                                            if (iMonth2 > 12)
                                            {
                                                iYear2 = iYear2 + 1;
                                                iMonth2 = 1;
                                            }

                                            try
                                            {
                                                iTempPeriodForProcess = Convert.ToInt32(iYear2.ToString() + (iMonth2.ToString().PadLeft(2, '0')));
                                            }
                                            catch (Exception ex)
                                            {
                                                throw new Exception("iYear/iMonth variable data error. Fixedallowance.cs(ln:764). " + ex.Message);
                                            }

                                            // Period dates for the back-pay month come from the
                                            // pay group. The PERIODSTARTX, PERIODMIDX and
                                            // PERIODENDX entries must be present and convertible,
                                            // or the wrapping exception below is thrown.
                                            Dictionary<string, object> dBackPay = Com.GetCrossDatePeriods(Com.PAY_GROUP, iTempPeriodForProcess.ToString());

                                            DateTime curPERIODENDDATE, dBKPERIODSTARTDATE, dBKPERIODMIDDATE, dBKPERIODENDDATE;

                                            try
                                            {
                                                // Calendar month end built from the yyyyMM value,
                                                // used to compare against the pay group's period
                                                // end.
                                                curPERIODENDDATE = lib.ResetDateTime(iTempPeriodForProcess.ToString().Substring(4, 2).ToString(), lib.DaysInMonth(Convert.ToInt32(iTempPeriodForProcess.ToString().Substring(4, 2)), Convert.ToInt32(iTempPeriodForProcess.ToString().Substring(0, 4))).ToString(), iTempPeriodForProcess.ToString().Substring(0, 4).ToString());
                                                dBKPERIODSTARTDATE = Convert.ToDateTime(dBackPay["PERIODSTARTX"]);
                                                dBKPERIODMIDDATE = Convert.ToDateTime(dBackPay["PERIODMIDX"]);
                                                dBKPERIODENDDATE = Convert.ToDateTime(dBackPay["PERIODENDX"]);
                                            }
                                            catch (Exception ex)
                                            {
                                                throw new Exception("PERIODSTARTX/PERIODMIDX/PERIODENDX variable data error. Fixedallowance.cs(ln:776). " + ex.Message);
                                            }

                                            // Stored in the BPERIOD fields because
                                            // DoProrateBackpayAllowance and GetTermHireDay take no
                                            // dates and prorate against these.
                                            this.BPERIODSTARTDATE = dBKPERIODSTARTDATE;
                                            this.BPERIODMIDDATE = dBKPERIODMIDDATE;
                                            this.BPERIODENDDATE = dBKPERIODENDDATE;

                                            // A month counts only when its calendar end does not
                                            // pass the pay group's period end. Each month that
                                            // counts adds the INCREMENTAL amount prorated for that
                                            // month.
                                            if (curPERIODENDDATE <= dBKPERIODENDDATE)
                                            {
                                                NAMT1 = TableEmpAllowance.INCREMENTAL;
                                                // DoProrateBackpayAllowance reads the NAMT1 just set
                                                // and the BPERIOD dates, and returns the prorated
                                                // incremental amount.
                                                BK_ALLOW_AMT += DoProrateBackpayAllowance(TableEmpAllowance.ALLOW_CODE);

                                            }

                                            iMonth2 = iMonth2 + 1;
                                        }
                                    }
                                }

                                // Any accumulated back pay is posted under the allowance's
                                // BACKALLOW code, or under its own code when it has none.
                                // Otherwise, in Indonesia's S cycle, the INCO row is posted again
                                // through AppendPayTrxAllowance with whatever NALLOWANCE holds.
                                if (BK_ALLOW_AMT != 0.00)
                                {
                                    AppendBackPayAllowance(BK_ALLOW_AMT, GetBackupAllowanceCode(TableEmpAllowance.ALLOW_CODE));
                                }
                                // Indonesia customization: hari raya bonus
                                else if (this.COUNTRY == "INDONESIA" && this.CYCLE == "S")
                                {
                                    if (TableEmpAllowance.ALLOW_CODE.Trim() == "INCO")
                                    {
                                        this.AppendPayTrxAllowance();
                                    }
                                }
                            }
                        }
                    }
                    TableEmpAllowance.MoveNext();
                }
            }

            // Get back mid advance which is taken in mid month.
            if (MidAdvance.ToUpper() == "@$ADVMTH" && this.CYCLE == "E")//003
            {
                // In E, each @$ADVMTH amount stored for the M cycle is posted back negated under
                // the same code. With RELOADBASIC, earlier end-cycle copies of the advance are
                // deleted first so a rerun does not count them twice.
                Lorrerex.PayrollCore.DataAccess._P_DTRXAW objP_DTRXAW = new Lorrerex.PayrollCore.DataAccess._P_DTRXAW(this.CONNECTIONS, this.TRANSACTIONS);
                bool blnVal = objP_DTRXAW.LoadByKey(this.PERIOD, "M", this.EMPCODE, "@$ADVMTH", this.TRIAL_RAN);
                if (blnVal == true)
                {
                    if (RELOADBASIC==true)
                    objP_DTRXAW.DeleteEndCycleTransForMidAdvance(this.PERIOD, this.CYCLE, this.EMPCODE, "@$ADVMTH");
                    
                    objP_DTRXAW.Rewind();
                    for (int i = 0; i < objP_DTRXAW.RowCount; i++)
                    {
                        // A mid-month advance of 500 becomes -500 in the end cycle.
                        NALLOWANCE = objP_DTRXAW.AMT_EE * -1;
                        TableAllowance.ClearDataSet();
                        if (TableAllowance.LoadByKey("@$ADVMTH", this.PERIOD.Substring(0, 4)) == true)
                        {
                            // The mid row's NO is passed on so each advance gets its own row
                            // number, even though AppendAllowanceCode looks rows up with NO -1.
                            this.AppendAllowanceCode(TableAllowance, objP_DTRXAW.NO);
                        }
                        objP_DTRXAW.MoveNext();
                    }
                }
            }

            TableEmpAllowance = null;
            TableAllowance = null;
            TableEXRate = null;

            // Rounded once at the end. The total still carries anything added by earlier calls on
            // this object.
            ProratedAmountSubjecToNPL = lib.FltRound(ProratedAmountSubjecToNPL, 2);
            return functionReturnValue;
			
		}

        /// <summary>
        /// Splits a W allowance between the cycles. In M it pays MID_MTH_PERCENT of the amount when
        /// IS_SEMI_MTH is T, and otherwise the full amount. In E it pays the remainder when an M
        /// transaction exists for the code, and the full amount when none was stored. With 1000 at
        /// 40 percent, M pays 400 and E pays 600. Any other cycle or flag returns the amount
        /// unchanged.
        /// </summary>
        private double ProcessSEMICycleAllowance(double nALLOWANCE)
        {
            double ReturnValue = nALLOWANCE;

            if (CYCLE == "M" && IS_PAY_MONTHLY.Trim() == "W")    //Malaysia will Fall in this cond
            {
                //independent calculation
                if (this.IS_SEMI_MTH == "T")
                {
                    ReturnValue = (nALLOWANCE * (this.MID_MTH_PERCENT / 100));
                }
            }

            else if (CYCLE == "E" && IS_PAY_MONTHLY.Trim() == "W")   // Falls in all Country except Malaysia 
            {
                //To get back nearest allow amount. if found 
                Lorrerex.PayrollCore.DataAccess._P_DTRXAW ObjP_DTRXAW = new DataAccess._P_DTRXAW(CONNECTIONS, TRANSACTIONS);
                // The lookup uses the code of the current TableEmpAllowance row, so this must be
                // called while the cursor is on the row whose amount is passed in.
                bool blnVal = ObjP_DTRXAW.LoadByKey(PERIOD, "M", EMPCODE, TableEmpAllowance.ALLOW_CODE.Trim(), TRIAL_RAN);
                if (blnVal == true)
                {
                    ObjP_DTRXAW.Rewind();
                    ReturnValue = (nALLOWANCE - (nALLOWANCE * (this.MID_MTH_PERCENT / 100)));
                }
            }

            return ReturnValue;
        }

        /// <summary>
        /// Posts the first thrift-and-loan row for the employee as a negative allowance: CODE
        /// becomes the allowance code and TOTAL the amount. A fresh TableEmpAllowance row is
        /// created only to carry these values into AppendPayTrxAllowance, which replaces the shared
        /// cursor and then sets it to null. The method returns false whatever happens.
        /// </summary>
        public bool ProcessThrifAndLoan()
        {
            bool functionReturnValue = false;

            System.Data.DataTable dt = new DataTable();

            Lorrerex.DbUtil.DbConnect ds = new Lorrerex.DbUtil.DbConnect();
            ds.dbConn = this.CONNECTIONS;
            ds.dbTrans = this.TRANSACTIONS;

            Lorrerex.eSolution.ePayroll.DAL.ThrifAndLoanDAL objThrifAndLoanDAL = new Lorrerex.eSolution.ePayroll.DAL.ThrifAndLoanDAL();
            Lorrerex.eSolution.ePayroll.BO.ThrifAndLoanSetup objThrifAndLoanBO = new Lorrerex.eSolution.ePayroll.BO.ThrifAndLoanSetup();

            objThrifAndLoanBO.EMP_NO = this.EMPCODE;
            dt = objThrifAndLoanDAL.LoadDataForTriefAndLoan(objThrifAndLoanBO, ds);

            if (dt == null || dt.Rows.Count == 0)
            {
                return false;
            }
            else
            {
                this.TableEmpAllowance = new DataAccess._EMP_ALW(this.CONNECTIONS, this.TRANSACTIONS);
                BusinessLogic.ALLOWANCE TableAllowance = new BusinessLogic.ALLOWANCE(CONNECTIONS, TRANSACTIONS);
                Lib.Library lib = new Lib.Library();
                this.TableEmpAllowance.AddNew();
                this.TableEmpAllowance.ALLOW_CODE = dt.Rows[0]["CODE"].ToString().Trim();
                this.TableEmpAllowance.AMT = dt.Rows[0]["TOTAL"].ToString().Trim() == string.Empty ? 0.0 : Convert.ToDouble(dt.Rows[0]["TOTAL"]);

                TableAllowance.ClearDataSet();
                if (TableAllowance.LoadByKey(this.TableEmpAllowance.ALLOW_CODE.Trim(), PERIOD.Substring(0, 4)) == true)
                {
                    if (this.Com.LAST_PAYMENT_DATE_STATUS == false || (this.Com.LAST_PAYMENT_DATE_STATUS == true))
                    {
                        // Negated, so the loan total is written as a negative amount.
                        // AppendPayTrxAllowance still applies its own rules, including the
                        // RELOADBASIC test for missing rows.
                        NALLOWANCE = this.TableEmpAllowance.AMT * -1;
                        AppendPayTrxAllowance();
                    }
                }
                TableEmpAllowance = null;
                TableAllowance = null;
                return functionReturnValue;
            }
        }

        /// <summary>
        /// Posts Amount under AllowCode through AppendAllowanceCode when the allowance exists for
        /// the run year, and returns true in that case. AppendAllowanceCode creates a row only
        /// under RELOADBASIC, so without it only an existing row is updated.
        /// </summary>
        public bool PerformanceBonus(string AllowCode, decimal Amount)
        {
            bool functionReturnValue = false;

            BusinessLogic.ALLOWANCE TableAllowance = new BusinessLogic.ALLOWANCE(CONNECTIONS, TRANSACTIONS);

            TableAllowance.ClearDataSet();
            if (TableAllowance.LoadByKey(AllowCode.Trim(), PERIOD.Substring(0, 4)) == true)
            {
                if (this.Com.LAST_PAYMENT_DATE_STATUS == false || (this.Com.LAST_PAYMENT_DATE_STATUS == true))
                {
                    NALLOWANCE = Convert.ToDouble(Amount);
                    AppendAllowanceCode(TableAllowance);
                    functionReturnValue = true;
                }
            }
            TableAllowance = null;
            // Reset so a later post does not pick up the bonus amount.
            NALLOWANCE = 0;
            return functionReturnValue;
        }

        /// <summary>
        /// Looks up AllowCode for the run year and, if found, hands it to AppendAllowanceAll, which
        /// recomputes an existing PH_ENCAS_NFT row. It returns true whenever the code exists, even
        /// when no encashment row is updated.
        /// </summary>
        public bool ProcessPhEncash(string AllowCode)
        {
            LogMessage += "Process Encash Method\r\n";
            bool functionReturnValue = false;

            BusinessLogic.ALLOWANCE TableAllowance = new BusinessLogic.ALLOWANCE(CONNECTIONS, TRANSACTIONS);

            TableAllowance.ClearDataSet();
            if (TableAllowance.LoadByKey(AllowCode.Trim(), PERIOD.Substring(0, 4)) == true)
            {
                LogMessage += "Allownace Found\r\n";
                this.AppendAllowanceAll(TableAllowance);
                functionReturnValue = true;
            }
            TableAllowance = null;
            return functionReturnValue;
        }

        /// <summary>
        /// Final-pay offsets for one customised company. Each transaction of this employee and
        /// period in the numbered cycles 1 to 5 with a positive AMT_EE is offset by a negative
        /// allowance under the EXTRA_CODE set for that cycle on the profile's PAYPARA1 row. A
        /// cycle-2 amount of 800 posts -800 under EXTRA_CODE2, provided that code exists as an
        /// allowance for the run year.
        /// </summary>
        public void ProcessFinalPayForCBM()
        {
            string Extracode1= string.Empty;
            string Extracode2= string.Empty;
            string Extracode3= string.Empty;
            string Extracode4= string.Empty;
            string Extracode5= string.Empty;            
            Lorrerex.PayrollCore.DataAccess._PAYPARA1 objPayPara1 = new DataAccess._PAYPARA1(this.CONNECTIONS, this.TRANSACTIONS);
            objPayPara1.ClearDataSet();
            // The five extra codes come from the first PAYPARA1 row for the profile; without such
            // a row they stay empty.
            if (objPayPara1.LoadByKey(this.PROFILECODE))
            {
                System.Data.DataSet dsPayPara1 = objPayPara1.GetDataSet;
                if (dsPayPara1 != null && dsPayPara1.Tables.Count > 0)
                {
                    System.Data.DataTable dtPayPara1 = dsPayPara1.Tables[0];
                    if (dtPayPara1 != null && dtPayPara1.Rows.Count > 0)
                    {
                        Extracode1 = dtPayPara1.Rows[0]["EXTRA_CODE1"].ToString();
                        Extracode2 = dtPayPara1.Rows[0]["EXTRA_CODE2"].ToString();
                        Extracode3 = dtPayPara1.Rows[0]["EXTRA_CODE3"].ToString();
                        Extracode4 = dtPayPara1.Rows[0]["EXTRA_CODE4"].ToString();
                        Extracode5 = dtPayPara1.Rows[0]["EXTRA_CODE5"].ToString();
                    }
                }
            }

            BusinessLogic.ALLOWANCE _Allowance = new BusinessLogic.ALLOWANCE(CONNECTIONS, TRANSACTIONS);
            Lorrerex.PayrollCore.DataAccess._P_HTRX objP_HTRX = new DataAccess._P_HTRX(this.CONNECTIONS, this.TRANSACTIONS);
            objP_HTRX.ClearDataSet();
            if (objP_HTRX.LoadByKey(this.PERIOD, this.EMPCODE, this.TRIAL_RAN))
            {
                NALLOWANCE = 0.0;
                objP_HTRX.Rewind();
                for (int i = 0; i < objP_HTRX.RowCount; i++)
                {
                    // Only the numbered cycles matter; the three regular cycles are passed over.
                    if (objP_HTRX.CYCLE == "E" || objP_HTRX.CYCLE == "S" || objP_HTRX.CYCLE == "M")
                    {
                        objP_HTRX.MoveNext();
                        continue;
                    }

                    if (objP_HTRX.CYCLE == "1" && objP_HTRX.AMT_EE > 0.00)
                    {
                        if (_Allowance.LoadByKey(Extracode1, this.PERIOD.Substring(0, 4)))
                        {
                            NALLOWANCE = objP_HTRX.AMT_EE * -1;
                            // The code is written back onto the loaded object because
                            // AppendAllowanceCode uses TableAllowance.ALLOW_CODE as the
                            // transaction's PAYCODE and lookup key.
                            _Allowance.ALLOW_CODE = Extracode1;
                            this.AppendAllowanceCode(_Allowance);
                        }
                    }

                    if (objP_HTRX.CYCLE == "2" && objP_HTRX.AMT_EE > 0.00)
                    {
                        if (_Allowance.LoadByKey(Extracode2, this.PERIOD.Substring(0, 4)))
                        {
                            NALLOWANCE = objP_HTRX.AMT_EE * -1;
                            _Allowance.ALLOW_CODE = Extracode2;
                            this.AppendAllowanceCode(_Allowance);
                        }
                    }

                    if (objP_HTRX.CYCLE == "3" && objP_HTRX.AMT_EE > 0.00)
                    {
                        if (_Allowance.LoadByKey(Extracode3, this.PERIOD.Substring(0, 4)))
                        {
                            NALLOWANCE = objP_HTRX.AMT_EE * -1;
                            _Allowance.ALLOW_CODE = Extracode3;
                            this.AppendAllowanceCode(_Allowance);
                        }
                    }

                    if (objP_HTRX.CYCLE == "4" && objP_HTRX.AMT_EE > 0.00)
                    {
                        if (_Allowance.LoadByKey(Extracode4, this.PERIOD.Substring(0, 4)))
                        {
                            NALLOWANCE = objP_HTRX.AMT_EE * -1;
                            _Allowance.ALLOW_CODE = Extracode4;
                            this.AppendAllowanceCode(_Allowance);
                        }
                    }

                    if (objP_HTRX.CYCLE == "5" && objP_HTRX.AMT_EE > 0.00)
                    {
                        if (_Allowance.LoadByKey(Extracode5, this.PERIOD.Substring(0, 4)))
                        {
                            NALLOWANCE = objP_HTRX.AMT_EE * -1;
                            _Allowance.ALLOW_CODE = Extracode5;
                            this.AppendAllowanceCode(_Allowance);
                        }
                    }                    

                    objP_HTRX.MoveNext();
                }
            }
            _Allowance = null;
            objP_HTRX = null;

        }
        /// <summary>
        /// Writes NALLOWANCE as one transaction for TableAllowance's code in this period and cycle.
        /// An existing row is updated; a missing row is added only when RELOADBASIC is true, and
        /// otherwise the method returns without saving. A midAllowanceNo of 0 or more becomes the
        /// row's NO, and otherwise NO is -1. Unlike AppendPayTrxAllowance, it never reads the
        /// shared allowance cursor.
        /// </summary>
        protected void AppendAllowanceCode(BusinessLogic.ALLOWANCE TableAllowance, int midAllowanceNo = -1)
        {
            Lorrerex.PayrollCore.DataAccess._P_DTRXAW TablePTRXAW = new DataAccess._P_DTRXAW(this.CONNECTIONS, this.TRANSACTIONS);
            if (SM == null)
                SM = new SCRIPT_MAIN(this.CONNECTIONS, this.TRANSACTIONS);
            if (TablePTRXAW != null)
                TablePTRXAW.ClearDataSet();
            int OTType = -1;

            // The lookup always uses NO -1, because midAllowanceNo is applied only after the row
            // has been found.
            if (TablePTRXAW.LoadByKey(this.PERIOD, this.CYCLE, this.EMPCODE, TableAllowance.ALLOW_CODE.Trim(), OTType, this.TRIAL_RAN) == false)
            {
                if (RELOADBASIC == false)
                    return;
                else
                    TablePTRXAW.AddNew();
            }
            else
                TablePTRXAW.ID = TablePTRXAW.ID;

            if (midAllowanceNo >= 0)
            {
                OTType = midAllowanceNo;
            }

            if (IsCurrencyPO == "1")
            {
                TablePTRXAW.EXCHANGE_RATE = NEXRATE;
            }

            TablePTRXAW.OT_TYPE = TablePTRXAW.OT_TYPE;
            TablePTRXAW.PERIOD = this.PERIOD;
            TablePTRXAW.CYCLE = this.CYCLE;
            TablePTRXAW.EMPCODE = this.EMPCODE;
            TablePTRXAW.NO = OTType;
            TablePTRXAW.PAYCODE = TableAllowance.ALLOW_CODE;
            TablePTRXAW.AMT_EE = NALLOWANCE;
            TablePTRXAW.FREQUENCY = TablePTRXAW.FREQUENCY;
            TablePTRXAW.RATE = TablePTRXAW.RATE;
            TablePTRXAW.DESCR = TableAllowance.DESC;
            TablePTRXAW.COMPANY = this._COMPANYCODE;
            TablePTRXAW.DEPARTMENT = this._DEPARTMENT;
            TablePTRXAW.CATEGORY = this._CATEGORY;
            TablePTRXAW.COSTCENTER = this._COSTCENTER;
            TablePTRXAW.BATCH_GROUP = BATCH_GROUP;

            if (TRIAL_RUN == true)
                TablePTRXAW.TRIAL_RUN = "T";
            else
                TablePTRXAW.TRIAL_RUN = "F";

            // Rate-type (R) allowances also store NALLOWANCE as RATE. AMT_EE keeps the NALLOWANCE
            // already assigned above.
            if (TableAllowance.IS_PCB == "R")
            {
                TablePTRXAW.RATE = NALLOWANCE;
            }

            else if (this._RELOADBASIC == true)
            {
                // On reload a non-zero value from GetValueFromFormulaCode overrides NALLOWANCE. A
                // result of exactly 0 cannot be told apart from having no formula, so it falls
                // back to NALLOWANCE.
                if (this._SCRIPT_RUN == true && (SM.GetValueFromFormulaCode(TableAllowance.ALLOW_CODE.Trim(), EMPCODE, PERIOD, CYCLE) != 0))
                    TablePTRXAW.AMT_EE = SM.GetValueFromFormulaCode(TableAllowance.ALLOW_CODE.Trim(), EMPCODE, PERIOD, CYCLE);
                else
                    TablePTRXAW.AMT_EE = NALLOWANCE;
            }
            else
            {
                if (this._SCRIPT_RUN == true && (SM.GetValueFromFormulaCode(TableAllowance.ALLOW_CODE.Trim(), EMPCODE, PERIOD, this.CYCLE) != 0))
                    TablePTRXAW.AMT_EE = SM.GetValueFromFormulaCode(TableAllowance.ALLOW_CODE.Trim(), EMPCODE, PERIOD, this.CYCLE);
                else
                    TablePTRXAW.AMT_EE = TablePTRXAW.AMT_EE;
            }

            // An exchange rate is derived only when the transaction, company and local currency
            // codes are all set; otherwise it is 1. Without RELOADBASIC, NEXRATE is first replaced
            // by the rate already stored on the row, so a rerun converts with the rate saved
            // earlier.
            if (this.TRANS_CURR_CODE.Trim() != string.Empty && this.FCURR_CODE.Trim() != string.Empty && this.LOCAL_CURR_CODE.Trim() != string.Empty)
            {
                // To get backup multi currency exchange rate.
                if (this.RELOADBASIC == false)
                {
                    NEXRATE = TablePTRXAW.EXCHANGE_RATE;
                }

                // To track company's currency
                if (string.IsNullOrEmpty(FCURR_CODE))
                    TablePTRXAW.EXCHANGE_RATE = 1.0;
                else if (IsCurrencyPO == "1")
                    TablePTRXAW.EXCHANGE_RATE = NEXRATE;
                else if (this.TRANS_CURR_CODE.Trim() == this.FCURR_CODE.Trim())
                {
                    TablePTRXAW.EXCHANGE_RATE = 1.0;
                }
                else
                {
                    TablePTRXAW.EXCHANGE_RATE = this.NEXRATE;
                }

            }
            else
            {
                TablePTRXAW.EXCHANGE_RATE = 1.0;
            }

            TablePTRXAW.CPFREFERENCE = this.EMPLOYER_CPF_REF;

            // To get backup company currency.
            if (this.RELOADBASIC == false)
            {
                TablePTRXAW.FCURR_CODE = TablePTRXAW.FCURR_CODE;
            }
            else
            {
                TablePTRXAW.FCURR_CODE = this.FCURR_CODE;
            }
            TablePTRXAW.SCURR_CODE = this.TRANS_CURR_CODE;

            // FAMOUNT_EE is the amount in company currency and CV_AMT_EE the amount in local
            // currency. AMT_EE 100 at EXCHANGE_RATE 3.5 gives FAMOUNT_EE 350, and with
            // NEXRATE_LOCAL 0.25 gives CV_AMT_EE 87.5. Equal codes skip the multiplication.
            if (TRANS_CURR_CODE.Trim() == FCURR_CODE.Trim())
                TablePTRXAW.FAMOUNT_EE = TablePTRXAW.AMT_EE;
            else
                TablePTRXAW.FAMOUNT_EE = TablePTRXAW.AMT_EE * (TablePTRXAW.EXCHANGE_RATE);
            if (LOCAL_CURR_CODE != TRANS_CURR_CODE)
                TablePTRXAW.CV_AMT_EE = TablePTRXAW.FAMOUNT_EE * NEXRATE_LOCAL;
            else
                TablePTRXAW.CV_AMT_EE = TablePTRXAW.AMT_EE;

            // With IsCurrencyPO on reload, AMT_EE itself is converted as well. FAMOUNT_EE and
            // CV_AMT_EE were already derived from the unconverted amount.
            if(this.IsCurrencyPO == "1" 
				&& this.RELOADBASIC == true)
                TablePTRXAW.AMT_EE = TablePTRXAW.AMT_EE * (TablePTRXAW.EXCHANGE_RATE);
				
            TablePTRXAW.SPLIT_AMT = TablePTRXAW.SPLIT_AMT;

            lib = new Lib.Library();
            // Rounded half away from zero before FltRound, so 2.125 becomes 2.13 rather than the
            // 2.12 of banker's rounding.
            TablePTRXAW.AMT_EE = lib.FltRound(Math.Round(TablePTRXAW.AMT_EE, 2, MidpointRounding.AwayFromZero), 2);
            TablePTRXAW.CV_AMT_EE = lib.FltRound(Math.Round(TablePTRXAW.CV_AMT_EE, 2, MidpointRounding.AwayFromZero), 2);
            TablePTRXAW.FAMOUNT_EE = lib.FltRound(Math.Round(TablePTRXAW.FAMOUNT_EE, 2, MidpointRounding.AwayFromZero), 2);

			TablePTRXAW.Save(10);

            TablePTRXAW = null;
        }
		/// <summary>
		/// Returns the BACKALLOW code set for sCode in the run year, or sCode itself when the
		/// allowance is not found or has no back-pay code.
		/// </summary>
		protected string GetBackupAllowanceCode(string sCode)
		{
			string GetBackupAllowance = sCode;
			DataAccess._ALLOWNCE TableAllowance = new DataAccess._ALLOWNCE(CONNECTIONS,TRANSACTIONS);

			if(TableAllowance.LoadByKey(sCode,PERIOD.Substring(0,4)) == true)
			{
				if(TableAllowance != null && TableAllowance.BACKALLOW != "" && TableAllowance.BACKALLOW != null)
					GetBackupAllowance = TableAllowance.BACKALLOW.Trim();
			}
			return GetBackupAllowance;
		}
		/// <summary>
		/// Posts dBackPay as a back-pay transaction. Its NO is one below the smallest NO already
		/// stored for the employee in this period and cycle when that is -1 or lower, so a minimum
		/// of -3 gives -4; otherwise it is -1. As in the other Append methods, a missing row is
		/// created only under RELOADBASIC.
		/// </summary>
		protected void AppendBackPayAllowance(double dBackPay,string sBackPayCode)
		{
			DataAccess._P_DTRXAW TablePTRXAW = new DataAccess._P_DTRXAW(this.CONNECTIONS,this.TRANSACTIONS);
			int OTType = -1;
			sBackPayCode = sBackPayCode.Trim();

			if(TablePTRXAW != null)
			{
				if (TablePTRXAW.RowCount > 0) TablePTRXAW.ClearDataSet();
				if(TablePTRXAW.LoadByMinKey1(this.PERIOD,this.CYCLE,this.EMPCODE,TRIAL_RAN) == true)
				{
					if (TablePTRXAW.NO <= -1)
						OTType = TablePTRXAW.NO - 1;
				}
				if (TablePTRXAW.RowCount > 0) TablePTRXAW.ClearDataSet();
				if(TablePTRXAW.LoadByKeyBackPay(this.PERIOD,this.CYCLE,this.EMPCODE,sBackPayCode,OTType,TRIAL_RAN) == false)
				{
					if (RELOADBASIC == false)
						return;
					else
						TablePTRXAW.AddNew();
				}
				else
					TablePTRXAW.ID = TablePTRXAW.ID;

				TablePTRXAW.PERIOD = PERIOD;
				TablePTRXAW.CYCLE = CYCLE;
				TablePTRXAW.EMPCODE = EMPCODE;
				TablePTRXAW.NO = OTType;
				// PAYCODE and DESCR come from the current TableEmpAllowance row, not from
				// sBackPayCode, which only keyed the lookup.
				TablePTRXAW.PAYCODE = TableEmpAllowance.ALLOW_CODE;
				TablePTRXAW.AMT_EE = dBackPay;
                TablePTRXAW.SPLIT_AMT = TablePTRXAW.SPLIT_AMT;

                // Under TORMENEX the stored amount is first made non-negative, so the sign comes
                // only from Com.MultipliedPosNeg.
                if (this._TORMENEX_ENABLED == true)
                    TablePTRXAW.AMT_EE = Math.Abs(TablePTRXAW.AMT_EE) * Com.MultipliedPosNeg(TableEmpAllowance.ALLOW_CODE,PERIOD);

				TablePTRXAW.FREQUENCY = TablePTRXAW.FREQUENCY;
				TablePTRXAW.RATE = TablePTRXAW.RATE;
				TablePTRXAW.DESCR = TableEmpAllowance.DESCRIPTION;
				TablePTRXAW.COMPANY = _COMPANYCODE;
				TablePTRXAW.DEPARTMENT = _DEPARTMENT;
				TablePTRXAW.CATEGORY = _CATEGORY;
				TablePTRXAW.COSTCENTER = _COSTCENTER;
				TablePTRXAW.BATCH_GROUP = BATCH_GROUP;

                // To get backup multi currency exchange rate.
                if (this.RELOADBASIC == false)
                {
                    // Without RELOADBASIC, the rate stored on the row replaces NEXRATE, so a rerun
                    // keeps the rate saved earlier.
                    NEXRATE = TablePTRXAW.EXCHANGE_RATE;
                }

				if (TRIAL_RUN == true)
					TablePTRXAW.TRIAL_RUN = "T";
				else
					TablePTRXAW.TRIAL_RUN = "F";

				if (TRANS_CURR_CODE.Trim() != string.Empty && FCURR_CODE.Trim() != string.Empty && LOCAL_CURR_CODE.Trim() != string.Empty)
				{
					// To get backup multi currency exchange rate.
					if (this.RELOADBASIC == false)
					{
						NEXRATE = TablePTRXAW.EXCHANGE_RATE;
					}

					// To track company's currency
					if (string.IsNullOrEmpty(FCURR_CODE))
						TablePTRXAW.EXCHANGE_RATE = 1.0;
					else if (IsCurrencyPO == "1")
						TablePTRXAW.EXCHANGE_RATE = NEXRATE;
					else if (this.TRANS_CURR_CODE.Trim() == this.FCURR_CODE.Trim())
					{
						TablePTRXAW.EXCHANGE_RATE = 1.0;
					}
					else
					{
						TablePTRXAW.EXCHANGE_RATE = this.NEXRATE;
					}

				}
				else
				{
					TablePTRXAW.EXCHANGE_RATE = 1.0;
				}

				TablePTRXAW.CPFREFERENCE = this.EMPLOYER_CPF_REF;

				// To get backup company currency.
				if (this.RELOADBASIC == false)
				{
					TablePTRXAW.FCURR_CODE = TablePTRXAW.FCURR_CODE;
				}
				else
				{
					TablePTRXAW.FCURR_CODE = this.FCURR_CODE;
				}
				TablePTRXAW.SCURR_CODE = this.TRANS_CURR_CODE;

				if (TRANS_CURR_CODE.Trim() == FCURR_CODE.Trim())
					TablePTRXAW.FAMOUNT_EE = TablePTRXAW.AMT_EE;
				else
					TablePTRXAW.FAMOUNT_EE = TablePTRXAW.AMT_EE * (TablePTRXAW.EXCHANGE_RATE);
				if (LOCAL_CURR_CODE != TRANS_CURR_CODE)
					TablePTRXAW.CV_AMT_EE = TablePTRXAW.FAMOUNT_EE * NEXRATE_LOCAL;
				else
					TablePTRXAW.CV_AMT_EE = TablePTRXAW.AMT_EE;

          		if(this.IsCurrencyPO == "1" 
					&& this.RELOADBASIC == true)
	                TablePTRXAW.AMT_EE = TablePTRXAW.AMT_EE * (TablePTRXAW.EXCHANGE_RATE);

				TablePTRXAW.CPFREFERENCE = this.EMPLOYER_CPF_REF;

				lib = new Lib.Library();
				// Rounded with FltRound alone, without the away-from-zero step that
				// AppendAllowanceCode applies.
				TablePTRXAW.AMT_EE = lib.FltRound(TablePTRXAW.AMT_EE, 2);
				TablePTRXAW.CV_AMT_EE = lib.FltRound(TablePTRXAW.CV_AMT_EE, 2);
				TablePTRXAW.FAMOUNT_EE = lib.FltRound(TablePTRXAW.FAMOUNT_EE, 2);
				// OT_TYPE stores the same NO as text.
				TablePTRXAW.OT_TYPE = OTType.ToString();// Rebuild the primary sequence
				TablePTRXAW.Save(10);
			}
			
			TablePTRXAW = null;
		}
        /// <summary>
        /// Writes the current TableEmpAllowance row as a transaction and picks the amount from
        /// NALLOWANCE, a formula value or the stored row. IS_RECURRING X rows are keyed by code
        /// only; other rows are keyed by code and ALLOWANCEID, so one code can have several rows. A
        /// missing row is created under RELOADBASIC or, for non-X rows, when CasualTriggerRecurring
        /// is 1; otherwise the method returns without saving.
        /// </summary>
        public void AppendPayTrxAllowance()  
        {
            Dictionary<string, double> dRate = new Dictionary<string, double>();

            Lorrerex.PayrollCore.DataAccess._P_DTRXAW TablePTRXAW = new DataAccess._P_DTRXAW(this.CONNECTIONS, this.TRANSACTIONS);
            SM = new SCRIPT_MAIN(this.CONNECTIONS, this.TRANSACTIONS);
            string strAllowCode = TableEmpAllowance.ALLOW_CODE.Trim();//s002
            string allowanceCode = string.Empty;
            if (TableEmpAllowance.IS_RECURRING == "X")
            {
                // X rows are looked up without ALLOWANCEID, so there is one row per code, period
                // and cycle.
                if (TablePTRXAW.LoadByKey(this.PERIOD, this.CYCLE, this.EMPCODE, TableEmpAllowance.ALLOW_CODE.Trim(), this.TRIAL_RAN) == false)
                {
                    if (RELOADBASIC == false)
                        return;
                    else
                    {
                        TablePTRXAW.AddNew();
                        // Only newly created rows are recorded in the list.
                        listFixedAllowance.Add(TableEmpAllowance.ALLOW_CODE.Trim());
                    }
                }
                else
                    TablePTRXAW.ID = TablePTRXAW.ID;




                // On reload, one customised company sets FREQUENCY for five named allowance codes
                // from the FREQUENCY property.
                if (this.CUSTOMIZE_COMPANY == "CHEERS" && RELOADBASIC == true)
                {
                    if (strAllowCode == "LOCATION AL" || strAllowCode == "LOTTERY AL" || strAllowCode == "SKILLED AL" || strAllowCode == "CUST SVC AL" || strAllowCode == "OUTMED (PT)")
                    {
                        TablePTRXAW.FREQUENCY = this.FREQUENCY;
                    }
                }

                if (IsCurrencyPO == "1")
                {
                    TablePTRXAW.EXCHANGE_RATE = NEXRATE;
                }

                TablePTRXAW.OT_TYPE = TablePTRXAW.OT_TYPE;
                TablePTRXAW.PERIOD = this.PERIOD;
                TablePTRXAW.CYCLE = this.CYCLE;
                TablePTRXAW.EMPCODE = this.EMPCODE;
                // NO takes ALLOWANCEID, so an X row found by code alone has its NO rewritten to
                // this row's ID.
                TablePTRXAW.NO = TableEmpAllowance.ALLOWANCEID;
                TablePTRXAW.PAYCODE = TableEmpAllowance.ALLOW_CODE;
                TablePTRXAW.AMT_EE = TablePTRXAW.AMT_EE;
                TablePTRXAW.DESCR = TableEmpAllowance.DESCRIPTION.Trim();
                TablePTRXAW.RATE = TablePTRXAW.RATE;
                TablePTRXAW.FREQUENCY = TablePTRXAW.FREQUENCY;
                TablePTRXAW.COMPANY = this._COMPANYCODE;
                TablePTRXAW.DEPARTMENT = this._DEPARTMENT;
                TablePTRXAW.CATEGORY = this._CATEGORY;
                TablePTRXAW.COSTCENTER = this._COSTCENTER;
                TablePTRXAW.BATCH_GROUP = this._BATCH_GROUP;
                // SPLIT_AMT takes SPLIT_PAYMENT, which is refreshed per row only in MULTI mode.
                TablePTRXAW.SPLIT_AMT = SPLIT_PAYMENT;

                if (TRIAL_RUN == true)
                    TablePTRXAW.TRIAL_RUN = "T";
                else
                    TablePTRXAW.TRIAL_RUN = "F";

                // A MED run without TransferClaimProrateAllowance leaves an existing row's amount
                // untouched; the test protects only rows whose ID is above 0.
                if (TransferClaimProrateAllowance == false && this._CTYPE == "MED" && TablePTRXAW.ID > 0)
                {
                    TablePTRXAW.AMT_EE = TablePTRXAW.AMT_EE;
                }
                else
                {
                    // Rate-type (R) allowances on reload store NALLOWANCE as RATE and multiply it
                    // by the row's FREQUENCY: a rate of 50 at frequency 4 gives 200.
                    if (TableEmpAllowance.IS_PCB == "R" && this._RELOADBASIC == true)
                    {
                        TablePTRXAW.RATE = NALLOWANCE;
                        TablePTRXAW.AMT_EE = NALLOWANCE * TablePTRXAW.FREQUENCY;
                    }
                    else if ((CUSTOMIZE_COMPANY == "AAPC" || CUSTOMIZE_COMPANY == "DRAVOVEX") && this._SCRIPT_RUN == true && SM.IsVa000(strAllowCode, PERIOD, ref allowanceCode))
                    {
                        // For two customised company codes, when IsVa000 maps the allowance code
                        // to another code, that code's formula value, taken with dRefSalary,
                        // becomes the amount.
                        TablePTRXAW.AMT_EE = SM.GetValueFromFormulaCode(allowanceCode, this.dRefSalary);
                    }
                    else if (this._RELOADBASIC == true)
                    {
                        // On reload a non-zero formula value wins; otherwise NALLOWANCE is used.
                        if (_SCRIPT_RUN == true && (SM.GetValueFromFormulaCode(TableEmpAllowance.ALLOW_CODE.Trim(), EMPCODE, PERIOD, CYCLE) != 0))
                            TablePTRXAW.AMT_EE = SM.GetValueFromFormulaCode(TableEmpAllowance.ALLOW_CODE.Trim(), EMPCODE, PERIOD, CYCLE);
                        else
                            TablePTRXAW.AMT_EE = NALLOWANCE;
                    }
                    else
                    {
                        // Without reload the stored amount stays unless a formula value is
                        // non-zero.
                        if (_SCRIPT_RUN == true && (SM.GetValueFromFormulaCode(TableEmpAllowance.ALLOW_CODE.Trim(), EMPCODE, PERIOD, CYCLE) != 0))
                            TablePTRXAW.AMT_EE = SM.GetValueFromFormulaCode(TableEmpAllowance.ALLOW_CODE.Trim(), EMPCODE, PERIOD, CYCLE);
                        else
                            TablePTRXAW.AMT_EE = TablePTRXAW.AMT_EE;
                    }

                    // Under TORMENEX, when the row has a FREQUENCY and Com.GetCustomAllowance
                    // reports a positive RATETYPE, RATE and AMT_EE come from that result;
                    // otherwise the stored amount is kept. Either way the sign comes from
                    // Com.MultipliedPosNeg.
                    if (this._TORMENEX_ENABLED == true)
                    {
                        dRate = Com.GetCustomAllowance(TableEmpAllowance.ALLOW_CODE.Trim(), TablePTRXAW.FREQUENCY, this.EMPCODE, this.PERIOD, this.CYCLE, BASESALARY, HRSWORKPERDAY, WORKDAYFHALF, WORKDAYSHALF);
                        if (TablePTRXAW.FREQUENCY > 0 && dRate["RATETYPE"] > 0)
                        {
                            TablePTRXAW.RATE = dRate["RATE"];
                            TablePTRXAW.AMT_EE = Math.Abs(dRate["AMT_EE"]) * Com.MultipliedPosNeg(TableEmpAllowance.ALLOW_CODE.Trim(), PERIOD);
                        }
                        else
                            TablePTRXAW.AMT_EE = Math.Abs(TablePTRXAW.AMT_EE) * Com.MultipliedPosNeg(TableEmpAllowance.ALLOW_CODE, PERIOD);
                    }


                    // Applied after the TORMENEX block and regardless of it, so every X row ends
                    // with the magnitude of AMT_EE and the sign from Com.MultipliedPosNeg.
                    TablePTRXAW.AMT_EE = Math.Abs(TablePTRXAW.AMT_EE) * Com.MultipliedPosNeg(TableEmpAllowance.ALLOW_CODE, PERIOD);
                }
                // Same currency derivation as in AppendAllowanceCode: the rate first, then the
                // company-currency FAMOUNT_EE, then the local-currency CV_AMT_EE.
                if (TRANS_CURR_CODE.Trim() != string.Empty && FCURR_CODE.Trim() != string.Empty && LOCAL_CURR_CODE.Trim() != string.Empty)
                {
                    // To get backup multi currency exchange rate.
                    if (this.RELOADBASIC == false)
                    {
                        NEXRATE = TablePTRXAW.EXCHANGE_RATE;
                    }

                    // To track company's currency
                    if (string.IsNullOrEmpty(FCURR_CODE))
                        TablePTRXAW.EXCHANGE_RATE = 1.0;
                    else if (IsCurrencyPO == "1")
                        TablePTRXAW.EXCHANGE_RATE = NEXRATE;
                    else if (this.TRANS_CURR_CODE.Trim() == this.FCURR_CODE.Trim())
                    {
                        TablePTRXAW.EXCHANGE_RATE = 1.0;
                    }
                    else
                    {
                        TablePTRXAW.EXCHANGE_RATE = this.NEXRATE;
                    }

                }
                else
                {
                    TablePTRXAW.EXCHANGE_RATE = 1.0;
                }

                TablePTRXAW.CPFREFERENCE = this.EMPLOYER_CPF_REF;

                // To get backup company currency.
                if (this.RELOADBASIC == false)
                {
                    TablePTRXAW.FCURR_CODE = TablePTRXAW.FCURR_CODE;
                }
                else
                {
                    TablePTRXAW.FCURR_CODE = this.FCURR_CODE;
                }
                TablePTRXAW.SCURR_CODE = this.TRANS_CURR_CODE;

                if (TRANS_CURR_CODE.Trim() == FCURR_CODE.Trim())
                    TablePTRXAW.FAMOUNT_EE = TablePTRXAW.AMT_EE;
                else
                    TablePTRXAW.FAMOUNT_EE = TablePTRXAW.AMT_EE * (TablePTRXAW.EXCHANGE_RATE);
                if (LOCAL_CURR_CODE != TRANS_CURR_CODE)
                    TablePTRXAW.CV_AMT_EE = TablePTRXAW.FAMOUNT_EE * NEXRATE_LOCAL;
                else
                    TablePTRXAW.CV_AMT_EE = TablePTRXAW.AMT_EE;

                if (this.IsCurrencyPO == "1"
                    && this.RELOADBASIC == true)
                    TablePTRXAW.AMT_EE = TablePTRXAW.AMT_EE * (TablePTRXAW.EXCHANGE_RATE);

                lib = new Lib.Library();
                TablePTRXAW.AMT_EE = lib.FltRound(TablePTRXAW.AMT_EE, 2);
                TablePTRXAW.CV_AMT_EE = lib.FltRound(TablePTRXAW.CV_AMT_EE, 2);
                TablePTRXAW.FAMOUNT_EE = lib.FltRound(TablePTRXAW.FAMOUNT_EE, 2);

                TablePTRXAW.Save(10);
            }
            else
            {
                if (TablePTRXAW != null)
                    TablePTRXAW.ClearDataSet();
                // Non-X rows are keyed by code and ALLOWANCEID, so two allowance rows with the
                // same code stay separate transactions.
                if (TablePTRXAW.LoadByKey(this.PERIOD, this.CYCLE, this.EMPCODE, TableEmpAllowance.ALLOW_CODE.Trim(), TableEmpAllowance.ALLOWANCEID, this.TRIAL_RAN) == false)
                {
                    // CasualTriggerRecurring creates the missing row even without RELOADBASIC.
                    if (this.CasualTriggerRecurring == "1")
                    {
                        TablePTRXAW.AddNew();
                        listFixedAllowance.Add(TableEmpAllowance.ALLOW_CODE.Trim());
                    }
                    else
                    {
                        if (RELOADBASIC == false)
                            return;
                        else
                        {
                            TablePTRXAW.AddNew();
                            listFixedAllowance.Add(TableEmpAllowance.ALLOW_CODE.Trim());
                        }
                    }

                }

                else
                    TablePTRXAW.ID = TablePTRXAW.ID;

                if (this.CUSTOMIZE_COMPANY == "CHEERS" && RELOADBASIC == true)
                {
                    if (strAllowCode == "LOCATION AL" || strAllowCode == "LOTTERY AL" || strAllowCode == "SKILLED AL" || strAllowCode == "CUST SVC AL" || strAllowCode == "OUTMED (PT)")
                    {
                        TablePTRXAW.FREQUENCY = this.FREQUENCY;
                    }
                }


                if (IsCurrencyPO == "1")
                {
                    TablePTRXAW.EXCHANGE_RATE = NEXRATE;
                }

                // When the code occurs more than once in SameAllowanceCode, the row is marked L if
                // its end date falls before the period end, or C if its start date falls after the
                // period start; otherwise OT_TYPE is kept. The test uses Contains, so a longer
                // code that contains this one also counts towards the total.
                if (SameAllowanceCode != null && SameAllowanceCode.Count > 1 && SameAllowanceCode.FindAll(match => match.Contains(TableEmpAllowance.ALLOW_CODE.Trim())).Count > 1)
                {
                    // Mark allowances that start or end within the period
                    if (TableEmpAllowance.ENDDATE.Year > 1900 && TableEmpAllowance.ENDDATE < Com.PERIODENDDATE)
                    {
                        TablePTRXAW.OT_TYPE = "L";
                    }
                    else if (TableEmpAllowance.STARTDATE.Year > 1900 && TableEmpAllowance.STARTDATE > Com.PERIODSTARTDATE)
                    {
                        TablePTRXAW.OT_TYPE = "C";
                    }
                    else
                    {

                        TablePTRXAW.OT_TYPE = TablePTRXAW.OT_TYPE;
                    }
                }
                else
                    TablePTRXAW.OT_TYPE = TablePTRXAW.OT_TYPE;

                TablePTRXAW.PERIOD = this.PERIOD;
                TablePTRXAW.CYCLE = this.CYCLE;
                TablePTRXAW.EMPCODE = this.EMPCODE;
                TablePTRXAW.NO = TableEmpAllowance.ALLOWANCEID;
                TablePTRXAW.PAYCODE = TableEmpAllowance.ALLOW_CODE;
                TablePTRXAW.AMT_EE = TablePTRXAW.AMT_EE;
                TablePTRXAW.FREQUENCY = TablePTRXAW.FREQUENCY;

                TablePTRXAW.RATE = TablePTRXAW.RATE;
                TablePTRXAW.DESCR = TableEmpAllowance.DESCRIPTION;
                TablePTRXAW.COMPANY = this._COMPANYCODE;
                TablePTRXAW.DEPARTMENT = this._DEPARTMENT;
                TablePTRXAW.CATEGORY = this._CATEGORY;
                TablePTRXAW.COSTCENTER = this._COSTCENTER;
                TablePTRXAW.BATCH_GROUP = BATCH_GROUP;
                TablePTRXAW.SPLIT_AMT = SPLIT_PAYMENT;

                if (TRIAL_RUN == true)
                    TablePTRXAW.TRIAL_RUN = "T";
                else
                    TablePTRXAW.TRIAL_RUN = "F";
                TablePTRXAW.SPLIT_AMT = SPLIT_PAYMENT;

                // Same MED protection as in the X branch.
                if (TransferClaimProrateAllowance == false && this._CTYPE == "MED" && TablePTRXAW.ID > 0)
                {
                    TablePTRXAW.AMT_EE = TablePTRXAW.AMT_EE;
                }
                else
                {

                    if (TableEmpAllowance.IS_PCB == "R" & this._RELOADBASIC == true)
                    {
                        TablePTRXAW.RATE = NALLOWANCE;
                        TablePTRXAW.AMT_EE = NALLOWANCE * TablePTRXAW.FREQUENCY;
                    }
                    else if ((CUSTOMIZE_COMPANY == "AAPC" || CUSTOMIZE_COMPANY == "DRAVOVEX") && this._SCRIPT_RUN == true && SM.IsVa000(strAllowCode, PERIOD, ref allowanceCode))
                    {
                        TablePTRXAW.AMT_EE = SM.GetValueFromFormulaCode(allowanceCode, this.dRefSalary);
                    }
                    else if ((TableEmpAllowance.ALLOW_CODE.Trim() == "SINDA" || TableEmpAllowance.ALLOW_CODE.Trim() == "CDAC" || TableEmpAllowance.ALLOW_CODE.Trim() == "EUCF" || TableEmpAllowance.ALLOW_CODE.Trim() == "MOSQ") && this.ADD_FUND == "T")
                    {
                        // The fund codes recompute the amount even without RELOADBASIC, taking a
                        // non-zero formula value first and NALLOWANCE otherwise.
                        if (_SCRIPT_RUN == true && (SM.GetValueFromFormulaCode(TableEmpAllowance.ALLOW_CODE.Trim(), EMPCODE, PERIOD, CYCLE) != 0))
                            TablePTRXAW.AMT_EE = SM.GetValueFromFormulaCode(TableEmpAllowance.ALLOW_CODE.Trim(), EMPCODE, PERIOD, CYCLE);
                        else
                            TablePTRXAW.AMT_EE = NALLOWANCE;
                    }
                    else if (this._RELOADBASIC == true)
                    {
                        if (_SCRIPT_RUN == true && (SM.GetValueFromFormulaCode(TableEmpAllowance.ALLOW_CODE.Trim(), EMPCODE, PERIOD, CYCLE) != 0))
                            TablePTRXAW.AMT_EE = SM.GetValueFromFormulaCode(TableEmpAllowance.ALLOW_CODE.Trim(), EMPCODE, PERIOD, CYCLE);
                        else
                        {
                            // Allow recurring value in Malaysia to be calculated with allowance value.
                            if (COUNTRY == "MALAYSIA" && TablePTRXAW.AMT_EE != 0)
                            {
                                // In Malaysia a reload keeps a non-zero stored amount; a stored 0
                                // takes NALLOWANCE.
                                TablePTRXAW.AMT_EE = TablePTRXAW.AMT_EE;
                            }
                            else
                            {
                                TablePTRXAW.AMT_EE = NALLOWANCE;
                            }
                        }
                    }
                    else
                    {
                        // Without reload, CasualTriggerRecurring lets NALLOWANCE replace the
                        // stored amount. Otherwise the amount changes only for a non-zero formula
                        // value.
                        if (_SCRIPT_RUN == true && (SM.GetValueFromFormulaCode(TableEmpAllowance.ALLOW_CODE.Trim(), EMPCODE, PERIOD, CYCLE) != 0))
                            TablePTRXAW.AMT_EE = SM.GetValueFromFormulaCode(TableEmpAllowance.ALLOW_CODE.Trim(), EMPCODE, PERIOD, CYCLE);
                        else if (this.CasualTriggerRecurring == "1")
                            TablePTRXAW.AMT_EE = NALLOWANCE;
                        else
                            TablePTRXAW.AMT_EE = TablePTRXAW.AMT_EE;

                    }

                    // Unlike the X branch, this branch applies the sign factor only under
                    // TORMENEX.
                    if (this._TORMENEX_ENABLED == true)
                    {
                        dRate = Com.GetCustomAllowance(TableEmpAllowance.ALLOW_CODE.Trim(), TablePTRXAW.FREQUENCY, this.EMPCODE, this.PERIOD, this.CYCLE, BASESALARY, HRSWORKPERDAY, WORKDAYFHALF, WORKDAYSHALF);
                        if (TablePTRXAW.FREQUENCY > 0 && dRate["RATETYPE"] > 0)
                        {
                            TablePTRXAW.RATE = dRate["RATE"];
                            // The custom amount is rounded to 2 places with banker's rounding
                            // before the sign is applied, so 2.125 becomes 2.12.
                            TablePTRXAW.AMT_EE = Math.Round((Math.Abs(dRate["AMT_EE"])), 2, MidpointRounding.ToEven) * Com.MultipliedPosNeg(TableEmpAllowance.ALLOW_CODE.Trim(), PERIOD);
                        }
                        else
                            TablePTRXAW.AMT_EE = Math.Abs(TablePTRXAW.AMT_EE) * Com.MultipliedPosNeg(TableEmpAllowance.ALLOW_CODE, PERIOD);
                    }

                }
                if (TRANS_CURR_CODE.Trim() != string.Empty && FCURR_CODE.Trim() != string.Empty && LOCAL_CURR_CODE.Trim() != string.Empty)
                {
                    // To get backup multi currency exchange rate.
                    if (this.RELOADBASIC == false)
                    {
                        NEXRATE = TablePTRXAW.EXCHANGE_RATE;
                    }

                    // To track company's currency
                    if (string.IsNullOrEmpty(FCURR_CODE))
                        TablePTRXAW.EXCHANGE_RATE = 1.0;
                    else if (IsCurrencyPO == "1")
                        TablePTRXAW.EXCHANGE_RATE = NEXRATE;
                    else if (this.TRANS_CURR_CODE.Trim() == this.FCURR_CODE.Trim())
                    {
                        TablePTRXAW.EXCHANGE_RATE = 1.0;
                    }
                    else
                    {
                        TablePTRXAW.EXCHANGE_RATE = this.NEXRATE;
                    }

                }
                else
                {
                    TablePTRXAW.EXCHANGE_RATE = 1.0;
                }

                TablePTRXAW.CPFREFERENCE = this.EMPLOYER_CPF_REF;
                // To get backup company currency.
                if (this.RELOADBASIC == false)
                {
                    TablePTRXAW.FCURR_CODE = TablePTRXAW.FCURR_CODE;
                }
                else
                {
                    TablePTRXAW.FCURR_CODE = this.FCURR_CODE;
                }
                TablePTRXAW.SCURR_CODE = this.TRANS_CURR_CODE;

                if (TRANS_CURR_CODE.Trim() == FCURR_CODE.Trim())
                    TablePTRXAW.FAMOUNT_EE = TablePTRXAW.AMT_EE;
                else
                    TablePTRXAW.FAMOUNT_EE = TablePTRXAW.AMT_EE * (TablePTRXAW.EXCHANGE_RATE);
                if (LOCAL_CURR_CODE != TRANS_CURR_CODE)
                    TablePTRXAW.CV_AMT_EE = TablePTRXAW.FAMOUNT_EE * NEXRATE_LOCAL;
                else
                    TablePTRXAW.CV_AMT_EE = TablePTRXAW.AMT_EE;

                if (this.IsCurrencyPO == "1"
                  && this.RELOADBASIC == true)
                    TablePTRXAW.AMT_EE = TablePTRXAW.AMT_EE * (TablePTRXAW.EXCHANGE_RATE);

                lib = new Lib.Library();
                TablePTRXAW.AMT_EE = lib.FltRound(TablePTRXAW.AMT_EE, 2);
                TablePTRXAW.CV_AMT_EE = lib.FltRound(TablePTRXAW.CV_AMT_EE, 2);
                TablePTRXAW.FAMOUNT_EE = lib.FltRound(TablePTRXAW.FAMOUNT_EE, 2);

                TablePTRXAW.Save(10);
            }
            TablePTRXAW = null;
            SM = null;
        }

        /// <summary>
        /// Posts the employee's allowance CODE into cycle sCYCLE of the current period. It reloads
        /// TableEmpAllowance for that code and leaves the cursor on the loaded row. Missing rows
        /// are always created, whatever RELOADBASIC says, and take the company currency. It
        /// performs no currency conversion and rounds FAMOUNT_EE and CV_AMT_EE as they are stored.
        /// If the employee has no such allowance, nothing happens.
        /// </summary>
        public void AppendPayTrxAllowance(string sCYCLE, string CODE) //ref 0004
		{
			TableEmpAllowance = new DataAccess._EMP_ALW(this.CONNECTIONS,this.TRANSACTIONS);
			Dictionary<string,double> dRate = new Dictionary<string,double>();

			DataAccess._P_DTRXAW TablePTRXAW = new DataAccess._P_DTRXAW (this.CONNECTIONS, this.TRANSACTIONS);
			SM = new SCRIPT_MAIN(this.CONNECTIONS, this.TRANSACTIONS);

            if (TableEmpAllowance.LoadByKey(this.EMPCODE, CODE) == true)
			{
				if(TablePTRXAW!=null)
					TablePTRXAW.ClearDataSet();
				if (TablePTRXAW.LoadByKey(this.PERIOD, sCYCLE, this.EMPCODE, CODE.Trim(), TableEmpAllowance.ALLOWANCEID, this.TRIAL_RAN) == false)
				{
					TablePTRXAW.AddNew();
					TablePTRXAW.FCURR_CODE = this.FCURR_CODE;
				}

				else
				{

					TablePTRXAW.ID = TablePTRXAW.ID;
					TablePTRXAW.FCURR_CODE = TablePTRXAW.FCURR_CODE;
				}

				TablePTRXAW.PERIOD = this.PERIOD;
				TablePTRXAW.CYCLE = sCYCLE;
				TablePTRXAW.EMPCODE = this.EMPCODE;
				TablePTRXAW.NO = TableEmpAllowance.ALLOWANCEID;
				TablePTRXAW.PAYCODE = TableEmpAllowance.ALLOW_CODE;
				TablePTRXAW.AMT_EE = TablePTRXAW.AMT_EE;
				TablePTRXAW.FREQUENCY = TablePTRXAW.FREQUENCY;

				TablePTRXAW.RATE = TablePTRXAW.RATE;
				TablePTRXAW.DESCR = TableEmpAllowance.DESCRIPTION;
				TablePTRXAW.COMPANY = _COMPANYCODE;
				TablePTRXAW.DEPARTMENT = _DEPARTMENT;
				TablePTRXAW.CATEGORY = _CATEGORY;
				TablePTRXAW.COSTCENTER = _COSTCENTER;
				TablePTRXAW.FCURR_CODE = TablePTRXAW.FCURR_CODE;
				TablePTRXAW.BATCH_GROUP = BATCH_GROUP;

				if (TRIAL_RUN == true)
					TablePTRXAW.TRIAL_RUN = "T";
				else
					TablePTRXAW.TRIAL_RUN = "F";

				// Rate-type (R) rows set only RATE; AMT_EE keeps the stored value.
				if (TableEmpAllowance.IS_PCB == "R") 	
					TablePTRXAW.RATE = NALLOWANCE;
				else if (this._RELOADBASIC == true)
				{
					if (this._SCRIPT_RUN == true && (SM.GetValueFromFormulaCode(TableEmpAllowance.ALLOW_CODE.Trim(), EMPCODE, PERIOD, sCYCLE) != 0))
						TablePTRXAW.AMT_EE = SM.GetValueFromFormulaCode(TableEmpAllowance.ALLOW_CODE.Trim(), EMPCODE, PERIOD, sCYCLE);
					else
						TablePTRXAW.AMT_EE = NALLOWANCE;
				}
				else
				{
					if (this._SCRIPT_RUN == true && (SM.GetValueFromFormulaCode(TableEmpAllowance.ALLOW_CODE.Trim(), EMPCODE, PERIOD, sCYCLE) != 0))
						TablePTRXAW.AMT_EE = SM.GetValueFromFormulaCode(TableEmpAllowance.ALLOW_CODE.Trim(), EMPCODE, PERIOD, sCYCLE);
					else
						TablePTRXAW.AMT_EE = TablePTRXAW.AMT_EE;   
				}

				// A row in the company's own currency gets rate 1; a row in another currency keeps
				// its stored rate.
				if (string.IsNullOrEmpty(TablePTRXAW.FCURR_CODE))
					TablePTRXAW.EXCHANGE_RATE = 1.0;
				else if (this.FCURR_CODE.Trim() == TablePTRXAW.FCURR_CODE.Trim())
				{
					TablePTRXAW.EXCHANGE_RATE = 1.0;
				}
				else
					TablePTRXAW.EXCHANGE_RATE = TablePTRXAW.EXCHANGE_RATE;

				TablePTRXAW.CPFREFERENCE = this.EMPLOYER_CPF_REF;

				lib = new Lib.Library();
				TablePTRXAW.AMT_EE = lib.FltRound(TablePTRXAW.AMT_EE, 2);
				TablePTRXAW.CV_AMT_EE = lib.FltRound(TablePTRXAW.CV_AMT_EE, 2);
				TablePTRXAW.FAMOUNT_EE = lib.FltRound(TablePTRXAW.FAMOUNT_EE, 2);

							TablePTRXAW.Save(2);
							
			}
		}
		/// <summary>
		/// Prorates NAMT1, the incremental amount for one back-pay month, by the days not worked,
		/// and returns it. The days come from other leave, NSP, NPL, absence, annual and sick
		/// leave, as enabled on the PPARA_PR row for CODE and the profile. The divisor NDAY comes
		/// from PRORATE_ALLW_FMLR. In the M cycle without first-half pay it returns 0.
		/// </summary>
		public double DoProrateBackpayAllowance(string CODE)
		{
			if(lib == null)
				lib = new Lib.Library();

            // For the service-point code the amount is recomputed from SERVICE_POINT * POINT_AMT.
            // With SVS_PERIOD B, M pays SVS_PERCENT of it and E pays the rest: 10 points at 50
            // with 40 percent give 200 in M and 300 in E.
            if (SERVICE_CODE == CODE)
            {
                NAMT1 = Math.Round((SERVICE_POINT * POINT_AMT), 2, MidpointRounding.ToEven);
                if ((SVS_PERIOD == "B") && (CYCLE == "M"))
                    NAMT1 = Math.Round((SVS_PERCENT / 100 * NAMT1), 2, MidpointRounding.ToEven);
                else if ((SVS_PERIOD == "B") && (CYCLE == "E"))
                    NAMT1 -= Math.Round((SVS_PERCENT / 100 * NAMT1), 2, MidpointRounding.ToEven);
            }

            NDAYTAKEN = 0;
			
			DataAccess._PPARA_PR _Ppara_pr = new DataAccess._PPARA_PR(CONNECTIONS,TRANSACTIONS);
			_Ppara_pr.LoadByKey(CODE,PROFILECODE);
			DataAccess._YTDEMPL _YTD = new DataAccess._YTDEMPL(this.CONNECTIONS,this.TRANSACTIONS);
			System.Collections.Generic.List<string> _Filter = new System.Collections.Generic.List<string>();
			_Filter.Add("NPLDAY");
			_Filter.Add("ABSENTDAY");

			// Unless the first half is paid on its own, the E cycle also counts the mid-cycle
			// days: other leave and NSP in M, the M cycle's NPL and absence days from the
			// year-to-date record, and annual and sick leave frequencies from the M transactions.
			if(ISPAYFIRSTHALF == false && CYCLE == "E")
			{
				NDAYTAKEN +=  GetOtherLeave(this.PERIOD, "M", CODE);			
				if(_Ppara_pr.IS_NSP == "T")
					NDAYTAKEN +=  GetNSPDay(this.PERIOD, "NSP", "M","M");
				if(_YTD.LoadByKey(EMPCODE,this.PERIOD,"M",_Filter) == true)
				{
					if(_Ppara_pr.IS_NPL == "T")
						NDAYTAKEN += _YTD.NPLDAY;
					if(_Ppara_pr.IS_ABSENT == "T")
						NDAYTAKEN += _YTD.ABSENTDAY;
				}
				DataAccess._P_HTRX _Htrx = new DataAccess._P_HTRX(CONNECTIONS,TRANSACTIONS);
				_Htrx.LoadByKey(this.PERIOD,"M",this.EMPCODE,TRIAL_RAN);
				for(int i = 0; i < _Htrx.RowCount; i++)
				{
					if(_Ppara_pr.IS_ANL == "T" && _Htrx.PAYCODE == "ANLV_CUR")
						NDAYTAKEN += _Htrx.FREQUENCY;
					if(_Ppara_pr.IS_SIC == "T" && _Htrx.PAYCODE == "SICKLV_CUR")
						NDAYTAKEN += _Htrx.FREQUENCY;
					_Htrx.MoveNext();
				}
			}
			_Filter.Clear();
			
			// Mid-cycle back pay is prorated only for staff paid per half.
			if (CYCLE == "M" && ISPAYFIRSTHALF == false)
                return 0;
            else
            {
                NDAYF = WORKDAYFHALF;
                NDAYS = WORKDAYSHALF;
                NDAYTAKEN += LeaveTaken(CODE);
                NDAYTAKEN += GetOtherLeave(PERIOD, "E", CODE);
                if (_Ppara_pr.IS_NSP == "T")
                    NDAYTAKEN += GetNSPDay(PERIOD, "NSP", "E", "E");

                // Divisors by formula: 00 uses 24 days, 03 uses 26, 04 uses 22, 07 uses 14 and 08
                // uses 30, each split evenly between the halves. 01 uses the working days of the
                // relevant half or of both halves, and 05 uses the calendar days of the month, or
                // Com.NDAYS for XMONTH staff. Any other formula leaves NDAY at whatever an earlier
                // call set.
                if (PRORATE_ALLW_FMLR == "01" && ISPAYFIRSTHALF == true && CYCLE == "M")
                    NDAY = WORKDAYFHALF;
                else if (PRORATE_ALLW_FMLR == "01" && ISPAYFIRSTHALF == true && CYCLE == "E")
                    NDAY = WORKDAYSHALF;
                else if (PRORATE_ALLW_FMLR == "01")
                {
                    NDAY = WORKDAYSHALF + WORKDAYFHALF;
                }
                else if (PRORATE_ALLW_FMLR == "00") // Earn Basic
                {
                    NDAY = 24;
                    NDAYF = 12;
                    NDAYS = 12;
                }

                else if (PRORATE_ALLW_FMLR == "03") // Earn Basic
                {
                    NDAY = 26;
                    NDAYF = 13;
                    NDAYS = 13;
                }

                else if (PRORATE_ALLW_FMLR == "04") // Earn Basic
                {
                    NDAY = 22;
                    NDAYF = 11;
                    NDAYS = 11;
                }

                else if (PRORATE_ALLW_FMLR == "07") // Earn Basic
                {
                    NDAY = 14;
                    NDAYF = 7;
                    NDAYS = 7;
                }
                else if (PRORATE_ALLW_FMLR == "08") // Earn Basic
                {
                    NDAY = 30;
                    NDAYF = 15;
                    NDAYS = 15;
                }

                else if (PRORATE_ALLW_FMLR == "05")
                {
                    if (XMONTH_EMPLOYEE == true && IS_XMONTH == true)
                        NDAY = Com.NDAYS;
                    else
                        NDAY = lib.DaysInMonth(NMONTH, NYEAR);
                    NDAYF = NDAY / 2;
                    NDAYS = NDAY / 2;
                }

                // For semi-monthly staff paid per half, non-01 formulas prorate against half the
                // divisor, so 26 becomes 13.
                if (PRORATE_ALLW_FMLR != "01" && ISPAYFIRSTHALF == true && ISSEMIMONTHLYSTAFF == true)
                    NDAY /= 2;

                // Formula 05 passes its calendar half counts to GetTermHireDay; every other
                // formula passes the working-day counts.
                if (PRORATE_ALLW_FMLR == "05")
                    NFORMULADAY = NDAYTAKEN + this.GetTermHireDay(this.ISPAYFIRSTHALF, NDAYF, NDAYS, CODE);
                else
                    NFORMULADAY = NDAYTAKEN + this.GetTermHireDay(this.ISPAYFIRSTHALF, WORKDAYFHALF, WORKDAYSHALF, CODE);

                // NAMT1 keeps (1 - NFORMULADAY/NDAY) of itself and drops to 0 once the days exceed
                // NDAY: 200 with 6.5 of 26 days gives 150. An NDAY of 0 leaves NAMT1 unprorated.
                if (NDAY > 0)
                {

                    if (NFORMULADAY > NDAY)
                        NAMT1 = 0;
                    else if (NFORMULADAY / NDAY != 0)
                        NAMT1 -= (NFORMULADAY / NDAY) * NAMT1;
                }
                return NAMT1;
            }
		}

		/// <summary>
		/// Sums the FREQUENCY of this cycle's NPL, absence, ANLV_CUR and SICKLV_CUR transactions.
		/// Each source is counted only when the matching IS_ flag on the PPARA_PR row for CODE and
		/// PROFILECODE is T.
		/// </summary>
		public double LeaveTaken(string CODE)
		{
			double NDAYTAKEN = 0;
			DataAccess._PPARA_PR _Ppara_pr = new DataAccess._PPARA_PR(CONNECTIONS,TRANSACTIONS);

			_Ppara_pr.LoadByKey(CODE,PROFILECODE);

			if (_Ppara_pr.IS_NPL == "T")
			{
				DataAccess._P_DTRXND _PY_DTRXND = new DataAccess._P_DTRXND (CONNECTIONS, TRANSACTIONS);

				if(_PY_DTRXND.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN) == true)
				{
					_PY_DTRXND.Rewind();
					for (int i=0; i<_PY_DTRXND.RowCount; i++)
					{
						NDAYTAKEN = NDAYTAKEN + _PY_DTRXND.FREQUENCY;
						_PY_DTRXND.MoveNext();
					}
				}
				_PY_DTRXND = null;
			}

            if (_Ppara_pr.IS_ABSENT == "T")
            {
                DataAccess._P_DTRXAS _PY_DTRXAS = new DataAccess._P_DTRXAS(CONNECTIONS, TRANSACTIONS);
                if (_PY_DTRXAS.LoadByKey(PERIOD, CYCLE, EMPCODE) == true)
                {
                    _PY_DTRXAS.Rewind();
                    for (int i = 0; i < _PY_DTRXAS.RowCount; i++)
                    {
                        NDAYTAKEN = NDAYTAKEN + _PY_DTRXAS.FREQUENCY;
                        _PY_DTRXAS.MoveNext();
                    }
                }
            }
			
			if (_Ppara_pr.IS_ANL == "T")
			{
				DataAccess._P_HTRX _PY_HTRX = new DataAccess._P_HTRX (CONNECTIONS, TRANSACTIONS);

				if(_PY_HTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "ANLV_CUR", TRIAL_RAN) == true)
				{
					_PY_HTRX.Rewind();
					for (int i=0; i<_PY_HTRX.RowCount; i++)
					{
						NDAYTAKEN = NDAYTAKEN + _PY_HTRX.FREQUENCY;
						_PY_HTRX.MoveNext();
					}
				}
				_PY_HTRX = null;
			}

			if (_Ppara_pr.IS_SIC == "T")
			{
				DataAccess._P_HTRX _PY_HTRX = new DataAccess._P_HTRX (CONNECTIONS, TRANSACTIONS);

				if(_PY_HTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "SICKLV_CUR", TRIAL_RAN) == true)
				{
					_PY_HTRX.Rewind();
					for (int i=0; i<_PY_HTRX.RowCount; i++)
					{
						NDAYTAKEN = NDAYTAKEN + _PY_HTRX.FREQUENCY;
						_PY_HTRX.MoveNext();
					}
				}
				_PY_HTRX = null;
			}
			return NDAYTAKEN;
		}
		/// <summary>
		/// Returns the days outside the employee's or the allowance's active span in the BPERIOD
		/// cycle; callers add these to the leave days. PSTHD and PETHD start as the hire and
		/// termination dates and narrow to the allowance's EFFDATE and ENDDATE when those fall
		/// inside the period. The first matching case picks ProrateTerminated or ProrateHire, and
		/// the result is 0 when none applies. The two working-day parameters hide the properties
		/// and are copied into the GTHD fields.
		/// </summary>
		public double GetTermHireDay(bool ISPAYFIRSTHALF, double WORKDAYFHALF,double WORKDAYSHALF,string CODE)
		{
			double GetTermHireDay;
			GetTermHireDay = 0;

			GTHD_WORKDAYFHALF = WORKDAYFHALF;
			GTHD_WORKDAYSHALF = WORKDAYSHALF;

            // An unset hire date falls back to the period start; an unset termination falls back
            // to the period end in E and to the mid date otherwise.
            DateTime PSTHD = (HIRED_DATE == DEFAULT_DATE) ? BPERIODSTARTDATE : HIRED_DATE;
            DateTime PETHD = (TERMINATION_DATE == DEFAULT_DATE) ? ((CYCLE == "E") ? BPERIODENDDATE : BPERIODMIDDATE) : TERMINATION_DATE;

            {
                #region allowance effective
                // A BPERIODENDDATE in year 1900 or earlier means no back-pay month has set the B
                // dates, so they are filled from the current period. PSTHD and PETHD were computed
                // before this and are not recalculated.
                if ((BPERIODENDDATE.Year > 1900) == true)
                {
                    // EFFDATE replaces the start only when it is set and lies inside both the
                    // hire-to-termination span and the period; otherwise a start before the period
                    // is clamped to the period start.
                    if (DateTime.Compare(TableEmpAllowance.EFFDATE, DEFAULT_DATE) != 0
                        && DateTime.Compare(TableEmpAllowance.EFFDATE, PSTHD) >= 0
                        && DateTime.Compare(TableEmpAllowance.EFFDATE, BPERIODSTARTDATE) >= 0
                        && DateTime.Compare(TableEmpAllowance.EFFDATE, BPERIODENDDATE) <= 0
                        && DateTime.Compare(TableEmpAllowance.EFFDATE, PETHD) <= 0
                        )
                        PSTHD = TableEmpAllowance.EFFDATE; //effdate within this cycle
                    else if (DateTime.Compare(PSTHD, BPERIODSTARTDATE) < 0)
                        PSTHD = BPERIODSTARTDATE;

                    // ENDDATE replaces the end in the same way. Failing that, the end is clamped
                    // to the mid date in M or to the period end in E.
                    if (DateTime.Compare(TableEmpAllowance.ENDDATE, DEFAULT_DATE) != 0
                        && DateTime.Compare(TableEmpAllowance.ENDDATE, PETHD) <= 0
                        && DateTime.Compare(TableEmpAllowance.ENDDATE, BPERIODENDDATE) <= 0
                        && DateTime.Compare(TableEmpAllowance.ENDDATE, BPERIODSTARTDATE) >= 0
                        && DateTime.Compare(TableEmpAllowance.ENDDATE, PSTHD) >= 0
                        )
                        PETHD = TableEmpAllowance.ENDDATE; //enddate within this cycle
                    else if (DateTime.Compare(PETHD, BPERIODMIDDATE) > 0 && CYCLE == "M")
                        PETHD = BPERIODMIDDATE;
                    else if (DateTime.Compare(PETHD, BPERIODENDDATE) > 0 && CYCLE == "E")
                        PETHD = BPERIODENDDATE;
                }
                else
                {
                    BPERIODSTARTDATE = PERIODSTARTDATE;
                    BPERIODMIDDATE = PERIODMIDDATE;
                    BPERIODENDDATE = PERIODENDDATE;
                }

                // Cases in order: the allowance ends in the period; the employee is terminated;
                // the employee is hired; the allowance both takes effect and starts in the period;
                // it has only an end date; it has only an effective date; it has neither. For the
                // last three cases ProrateHire counts from the period start or up to the period
                // end.
                if ((TableEmpAllowance.ENDDATE >= BPERIODSTARTDATE) && (TableEmpAllowance.ENDDATE <= BPERIODENDDATE))
                    GetTermHireDay = ProrateTerminated(PSTHD, TableEmpAllowance.ENDDATE, CODE);
                else if (IsTerminated(BPERIODSTARTDATE, BPERIODENDDATE))
                    GetTermHireDay = ProrateTerminated(PSTHD, PETHD, CODE);
                else if (IsHired(BPERIODSTARTDATE, BPERIODENDDATE))
                    GetTermHireDay = ProrateHire(PSTHD, PETHD, CODE);
                else if (TableEmpAllowance.EFFDATE >= BPERIODSTARTDATE && TableEmpAllowance.EFFDATE <= BPERIODENDDATE && TableEmpAllowance.STARTDATE >= BPERIODSTARTDATE && TableEmpAllowance.STARTDATE <= BPERIODENDDATE)
                    GetTermHireDay = ProrateHire(PSTHD, PETHD, CODE);
                else if (TableEmpAllowance.EFFDATE == DateTime.Parse("01/01/1900") && TableEmpAllowance.ENDDATE != DateTime.Parse("01/01/1900"))
                    GetTermHireDay = ProrateHire(BPERIODSTARTDATE, PETHD, CODE);
                else if (TableEmpAllowance.ENDDATE == DateTime.Parse("01/01/1900") && TableEmpAllowance.EFFDATE != DateTime.Parse("01/01/1900"))
                    GetTermHireDay = ProrateHire(PSTHD, BPERIODENDDATE, CODE);
                else if (TableEmpAllowance.ENDDATE == DateTime.Parse("01/01/1900") && TableEmpAllowance.EFFDATE == DateTime.Parse("01/01/1900"))
                    GetTermHireDay = ProrateHire(BPERIODSTARTDATE, BPERIODENDDATE, CODE);
                else
                    GetTermHireDay = 0;
                #endregion
            }

			return GetTermHireDay;
		}

		/// <summary>
		/// Returns the days not worked before a hire or a late allowance start. GetWorkingDay2
		/// subtracts the working days from that date to the half end or period end from the half or
		/// full-month count. M uses the first half, E for semi-monthly staff paid per half uses the
		/// second half, and plain E uses both halves, ending at TerminationDate for XMONTH staff.
		/// Outside these ranges it returns 0.
		/// </summary>
		public double ProrateHire(DateTime HiredDate, DateTime TerminationDate, string CODE)
		{
			double ProrateHire = 0;
			if(lib == null)
				lib = new Lib.Library();
			// A later STARTDATE inside the period overrides HiredDate. When both allowance dates
			// are unset and the period starts after the hire date, counting starts at the period
			// start.
			if(TableEmpAllowance.EFFDATE >= BPERIODSTARTDATE && TableEmpAllowance.EFFDATE <= BPERIODENDDATE && TableEmpAllowance.STARTDATE > HiredDate && TableEmpAllowance.STARTDATE >= BPERIODSTARTDATE && TableEmpAllowance.STARTDATE <= BPERIODENDDATE)
				HiredDate = TableEmpAllowance.STARTDATE;
			else if (TableEmpAllowance.STARTDATE == DateTime.Parse("01/01/1900") && TableEmpAllowance.EFFDATE == DateTime.Parse("01/01/1900") && BPERIODSTARTDATE > HIRED_DATE)//005
				HiredDate = BPERIODSTARTDATE;

			if (ISSEMIMONTHLYSTAFF == true && CYCLE == "M")
			{
				if (HiredDate >= BPERIODSTARTDATE && HiredDate <= BPERIODMIDDATE)
					ProrateHire = GetWorkingDay2(GTHD_WORKDAYFHALF, HiredDate, BPERIODMIDDATE);
			}
			else if (ISSEMIMONTHLYSTAFF == true && CYCLE == "E" && ISPAYFIRSTHALF == true)
			{
				if ((XMONTH_EMPLOYEE==true && IS_XMONTH == true) && (TerminationDate <= BPERIODENDDATE) && (TerminationDate > BPERIODMIDDATE) && (HiredDate < BPERIODMIDDATE))
				{
					ProrateHire = GetWorkingDay2(GTHD_WORKDAYSHALF, BPERIODMIDDATE, BPERIODENDDATE);
				}
                else if ((XMONTH_EMPLOYEE == true && IS_XMONTH == true) && (TerminationDate <= BPERIODENDDATE) && (TerminationDate > BPERIODMIDDATE) && (HiredDate >= BPERIODMIDDATE && HiredDate <= BPERIODENDDATE))
                {
                    ProrateHire = GetWorkingDay2(GTHD_WORKDAYSHALF, HiredDate, BPERIODENDDATE);
                }
                else if (HiredDate >= BPERIODMIDDATE && HiredDate <= BPERIODENDDATE)
					ProrateHire = GetWorkingDay2(GTHD_WORKDAYSHALF, HiredDate, BPERIODENDDATE);
			}
			else if (CYCLE == "E")
			{
				if ((XMONTH_EMPLOYEE == true && IS_XMONTH == true) && (TerminationDate <= BPERIODENDDATE) && (TerminationDate > BPERIODSTARTDATE) && (HiredDate < BPERIODSTARTDATE))
				{
					ProrateHire = GetWorkingDay2((GTHD_WORKDAYFHALF + GTHD_WORKDAYSHALF), BPERIODSTARTDATE, TerminationDate);
				}
                else if ((XMONTH_EMPLOYEE == true && IS_XMONTH == true) && (TerminationDate <= BPERIODENDDATE) && (TerminationDate > BPERIODSTARTDATE) && (HiredDate >= BPERIODSTARTDATE && HiredDate <= BPERIODENDDATE))
                {
                    ProrateHire = GetWorkingDay2((GTHD_WORKDAYFHALF + GTHD_WORKDAYSHALF), HiredDate, TerminationDate);
                }
                else if (HiredDate >= BPERIODSTARTDATE && HiredDate <= BPERIODENDDATE)
					ProrateHire = GetWorkingDay2((GTHD_WORKDAYFHALF + GTHD_WORKDAYSHALF), HiredDate, BPERIODENDDATE);
			}

            // Rounded to 2 places with banker's rounding, as ProrateTerminated is.
            ProrateHire = Math.Round(ProrateHire, 2, MidpointRounding.ToEven);
			return ProrateHire;
		}
		/// <summary>
		/// Returns the days not worked after a termination or an allowance end in the BPERIOD
		/// cycle, counted with GetWorkingDay2 against the half or full-month working days. M counts
		/// only the first half, E for monthly staff paid per half counts from the day after mid,
		/// and plain E counts from the later of the hire date or the period start.
		/// </summary>
		public double ProrateTerminated(DateTime HIREDDATE, DateTime TERMINATIONDATE, string CODE)
		{
			double ProrateTerminated = 0;
			if(lib == null)
				lib = new Lib.Library();
			// An allowance ending inside the period moves the termination to its ENDDATE when no
			// termination date is set or the allowance ends after it.
			if(TableEmpAllowance.ENDDATE >= BPERIODSTARTDATE && TableEmpAllowance.ENDDATE <= BPERIODENDDATE)
			{
				if(TERMINATIONDATE == DateTime.Parse("01/01/1900") || TableEmpAllowance.ENDDATE > TERMINATIONDATE)
					TERMINATIONDATE = TableEmpAllowance.ENDDATE;
			}
			// The two fallbacks below assign the HIRED_DATE property, not the HIREDDATE parameter,
			// so the employee's hire date changes for every later call while the local start stays
			// as passed.
			if(TableEmpAllowance.EFFDATE >= BPERIODSTARTDATE && TableEmpAllowance.EFFDATE <= BPERIODENDDATE && TableEmpAllowance.STARTDATE > HIREDDATE && TableEmpAllowance.STARTDATE >= BPERIODSTARTDATE && TableEmpAllowance.STARTDATE <= BPERIODENDDATE)
				HIREDDATE = TableEmpAllowance.STARTDATE;
			else if (TableEmpAllowance.STARTDATE == DateTime.Parse("01/01/1900") && TableEmpAllowance.EFFDATE == DateTime.Parse("01/01/1900") && BPERIODSTARTDATE > HIRED_DATE)//005
				HIRED_DATE = BPERIODSTARTDATE;
			else if (HIRED_DATE < BPERIODSTARTDATE)
				HIRED_DATE = BPERIODSTARTDATE;

			// In M only the first half counts: from the hire date or the period start up to
			// termination, or from the hire date to the mid date when termination lies outside the
			// first half.
			if (CYCLE == "M")
			{
				if (TERMINATIONDATE >= BPERIODSTARTDATE && TERMINATIONDATE <= BPERIODMIDDATE)
				{
					// Workday for mid month termination and start prorate from second half.
					if (HIREDDATE >= BPERIODSTARTDATE && HIREDDATE <= BPERIODMIDDATE) //36
						ProrateTerminated = GetWorkingDay2(GTHD_WORKDAYFHALF, HIREDDATE, TERMINATIONDATE);
					else
						ProrateTerminated = GetWorkingDay2(GTHD_WORKDAYFHALF, BPERIODSTARTDATE, TERMINATIONDATE);
				}
				else if (HIREDDATE >= BPERIODSTARTDATE && HIREDDATE <= BPERIODMIDDATE)
                    ProrateTerminated = GetWorkingDay2(GTHD_WORKDAYFHALF, HIREDDATE, BPERIODMIDDATE);
			}
			else if (CYCLE == "E" && ISMONTHLYSTAFF == true && ISPAYFIRSTHALF == true)
			{
				// For XMONTH staff terminated after mid-month whose termination property lies
				// beyond TERMINATIONDATE, such as an earlier allowance end, the second half is
				// counted from the day after mid to the property's date.
				if ((XMONTH_EMPLOYEE==true && IS_XMONTH == true) && TERMINATION_DATE <= Com.PERIODENDDATEX && TERMINATION_DATE > BPERIODMIDDATE && TERMINATIONDATE < TERMINATION_DATE)
				{
					ProrateTerminated = GetWorkingDay2(GTHD_WORKDAYSHALF, BPERIODMIDDATE.AddDays(1), TERMINATION_DATE);
				}
				else if (TERMINATIONDATE > BPERIODMIDDATE && TERMINATIONDATE <= BPERIODENDDATE)
					ProrateTerminated = GetWorkingDay2(GTHD_WORKDAYSHALF, BPERIODMIDDATE.AddDays(1), TERMINATIONDATE );
            }
            else if (CYCLE == "E")
            {
                // Plain E counts against both halves. XMONTH staff start at the period start or at
                // a hire inside the period, and other staff start at the hire date when it is in
                // the period and at the period start otherwise.
                if ((XMONTH_EMPLOYEE == true && IS_XMONTH == true) && (TERMINATIONDATE <= BPERIODENDDATE) && (TERMINATIONDATE > BPERIODSTARTDATE) && (HIREDDATE < BPERIODSTARTDATE))
                {
                    ProrateTerminated = GetWorkingDay2(GTHD_WORKDAYFHALF+GTHD_WORKDAYSHALF, BPERIODSTARTDATE, TERMINATIONDATE);
                }
                else if ((XMONTH_EMPLOYEE == true && IS_XMONTH == true) && (TERMINATIONDATE <= BPERIODENDDATE) && (TERMINATIONDATE > BPERIODSTARTDATE) && (HIREDDATE >= BPERIODSTARTDATE && HIREDDATE <= BPERIODENDDATE))
                {
                    ProrateTerminated = GetWorkingDay2(GTHD_WORKDAYFHALF+GTHD_WORKDAYSHALF, HIREDDATE, TERMINATIONDATE);
                }
                else if (HIREDDATE >= BPERIODSTARTDATE && HIREDDATE <= BPERIODENDDATE)
                    ProrateTerminated = GetWorkingDay2(GTHD_WORKDAYFHALF+GTHD_WORKDAYSHALF, HIREDDATE, TERMINATIONDATE);
				else
					ProrateTerminated = GetWorkingDay2(GTHD_WORKDAYFHALF+GTHD_WORKDAYSHALF, BPERIODSTARTDATE, TERMINATIONDATE);
			}

            ProrateTerminated = Math.Round(ProrateTerminated, 2, MidpointRounding.ToEven);
			return ProrateTerminated;
		}

		/// <summary>
		/// Adds the approved days for up to fifteen other leave codes, OTH1 to OTH15, set on the
		/// PPARA_PR row for CODE. Blank codes are skipped, and a missing parameter row gives 0.
		/// OTH6 onwards are trimmed before use; OTH1 to OTH5 are compared as stored.
		/// </summary>
		public double GetOtherLeave(string PERIOD, string CYCLE, string CODE)
		{
			double NDAYTAKEN = 0;

			DataAccess._PPARA_PR _Ppara_pr = new DataAccess._PPARA_PR(CONNECTIONS,TRANSACTIONS);
			
            if (_Ppara_pr.LoadByKey(CODE, PROFILECODE) == true)
            {
                if (_Ppara_pr.OTH1 != "")
                    NDAYTAKEN = NDAYTAKEN + GetNSPDay(PERIOD, _Ppara_pr.OTH1, CYCLE, CYCLE);
                if (_Ppara_pr.OTH2 != "")
                    NDAYTAKEN = NDAYTAKEN + GetNSPDay(PERIOD, _Ppara_pr.OTH2, CYCLE, CYCLE);
                if (_Ppara_pr.OTH3 != "")
                    NDAYTAKEN = NDAYTAKEN + GetNSPDay(PERIOD, _Ppara_pr.OTH3, CYCLE, CYCLE);
                if (_Ppara_pr.OTH4 != "")
                    NDAYTAKEN = NDAYTAKEN + GetNSPDay(PERIOD, _Ppara_pr.OTH4, CYCLE, CYCLE);
                if (_Ppara_pr.OTH5 != "")
                    NDAYTAKEN = NDAYTAKEN + GetNSPDay(PERIOD, _Ppara_pr.OTH5, CYCLE, CYCLE);
                if (_Ppara_pr.OTH6.Trim() != "")
                    NDAYTAKEN = NDAYTAKEN + GetNSPDay(PERIOD, _Ppara_pr.OTH6.Trim(), CYCLE, CYCLE);
                if (_Ppara_pr.OTH7.Trim() != "")
                    NDAYTAKEN = NDAYTAKEN + GetNSPDay(PERIOD, _Ppara_pr.OTH7.Trim(), CYCLE, CYCLE);
                if (_Ppara_pr.OTH8.Trim() != "")
                    NDAYTAKEN = NDAYTAKEN + GetNSPDay(PERIOD, _Ppara_pr.OTH8.Trim(), CYCLE, CYCLE);
                if (_Ppara_pr.OTH9.Trim() != "")
                    NDAYTAKEN = NDAYTAKEN + GetNSPDay(PERIOD, _Ppara_pr.OTH9.Trim(), CYCLE, CYCLE);
                if (_Ppara_pr.OTH10.Trim() != "")
                    NDAYTAKEN = NDAYTAKEN + GetNSPDay(PERIOD, _Ppara_pr.OTH10.Trim(), CYCLE, CYCLE);
                if (_Ppara_pr.OTH11.Trim() != "")
                    NDAYTAKEN = NDAYTAKEN + GetNSPDay(PERIOD, _Ppara_pr.OTH11.Trim(), CYCLE, CYCLE);
                if (_Ppara_pr.OTH12.Trim() != "")
                    NDAYTAKEN = NDAYTAKEN + GetNSPDay(PERIOD, _Ppara_pr.OTH12.Trim(), CYCLE, CYCLE);
                if (_Ppara_pr.OTH13.Trim() != "")
                    NDAYTAKEN = NDAYTAKEN + GetNSPDay(PERIOD, _Ppara_pr.OTH13.Trim(), CYCLE, CYCLE);
                if (_Ppara_pr.OTH14.Trim() != "")
                    NDAYTAKEN = NDAYTAKEN + GetNSPDay(PERIOD, _Ppara_pr.OTH14.Trim(), CYCLE, CYCLE);
                if (_Ppara_pr.OTH15.Trim() != "")
                    NDAYTAKEN = NDAYTAKEN + GetNSPDay(PERIOD, _Ppara_pr.OTH15.Trim(), CYCLE, CYCLE);
            }

            _Ppara_pr = null;
			return NDAYTAKEN;
		}

		// From HiredDate to BPERIODENDDATE
		public double GetWorkingDay2(double DAY, DateTime HIREDDATE, DateTime PERIODMIDDATE)
		{
			// Returns DAY minus the days from HIREDDATE to the given end date, that is, the part
			// of DAY the span does not cover. For formula 05 the span is counted in calendar days
			// inclusive, so DAY 15 with the 10th to the 15th gives 15 - 6 = 9. Other formulas use
			// Com.GetWorkingDay.
			double GetWorkingDay2 = 0; 
			Com.PROFILECODE = _PROFILECODE; // For holiday working days calculation

			if(PRORATE_ALLW_FMLR == "05") // Earn Basic
			{
				TimeSpan Day = PERIODMIDDATE.Subtract(HIREDDATE);
                GetWorkingDay2 = DAY - (Day.Days + 1);
			}
			else
                GetWorkingDay2 = DAY - Com.GetWorkingDay(HIREDDATE, PERIODMIDDATE); 
			return GetWorkingDay2;
		}
		/// <summary>
		/// Totals the approved leave of one code for the employee and period in the given cycles.
		/// The code NSP is replaced by CP38_CODE unless that is empty.
		/// </summary>
		public double GetNSPDay(string PERIOD, string NSPCODE, string CYCLE1, string CYCLE2)
		{
			double GetNSPDay = 0;

			if(NSPCODE == "NSP")
			{
				NSPCODE = this.CP38_CODE;
				if(NSPCODE == "")
					NSPCODE = "NSP";
			}

			DataAccess._LEAV_TRX _Leav_Trx = new DataAccess._LEAV_TRX(CONNECTIONS,TRANSACTIONS);			

			_Leav_Trx.LoadByKey(this.EMPCODE, NSPCODE, PERIOD);

			for(int i = 0; i < _Leav_Trx.RowCount; i++)
			{
				// Rows of other cycles are skipped; passing the same cycle twice matches just that
				// one cycle.
				if(_Leav_Trx.CYCLE != CYCLE1 && _Leav_Trx.CYCLE != CYCLE2)
				{
					_Leav_Trx.MoveNext();
				}
				else
				{
                    // Only approved rows count. DAY and HOUR are added together as recorded, so 1
                    // and 0.5 give 1.5.
                    if (_Leav_Trx.APPROVED == "Y")
					{
						GetNSPDay = GetNSPDay + _Leav_Trx.DAY + _Leav_Trx.HOUR;
					}
					_Leav_Trx.MoveNext();
				}
			}
			_Leav_Trx = null;
			return GetNSPDay;
		}
		public bool IsAllowanceEffective()
		{
			// Decides whether the current TableEmpAllowance row is payable in this cycle.
			// Last-payment mode goes straight to EntitleAllw, and weekly mode needs a basic salary
			// or a non-standard cycle. For one customised company the numbered cycles need
			// IS_PAY_MONTHLY 0 or the same number; other numbered cycles exclude branch-profit
			// customisation and the WEEKLY pay group. B, S, E and M each accept their own
			// pay-cycle flags before EntitleAllw makes the final date checks.
			bool IsAllowanceEffective = false;

			// These copies feed EntitleAllw and ProcessSEMICycleAllowance, so this call must run
			// for each row before them.
			ALLOWSTARTMTH = TableEmpAllowance.EFFDATE.Month;
			ALLOWSTARTYEAR = TableEmpAllowance.EFFDATE.Year;
		    ALLOWENDMTH = TableEmpAllowance.ENDDATE.Month;
			ALLOWENDYEAR = TableEmpAllowance.ENDDATE.Year;
			IS_PAY_MONTHLY = TableEmpAllowance.IS_PAY_MONTHLY;

            // Last-payment mode bypasses all the cycle filters below.
            if (ProcessEffectiveByLastPaymentDate == true)
            {
                IsAllowanceEffective = EntitleAllw();
            }

            else if (WEEKLY_PAYROLL_CUSTOM == "1")
            {
                // In weekly mode a standard-cycle run needs a basic salary both found and found
                // now. A non-standard cycle without a basic salary needs the employee not to be
                // terminated before Com.PERIODSTARTDATE.
                if (Is_Found_Basic == true && Is_Found_Basic_Now == true)
                {
                    IsAllowanceEffective = EntitleAllw();
                }
                else if (CYCLE != "E" && CYCLE != "M" && CYCLE != "S" && CYCLE != "B" && _TERMINATION_DATE >= Com.PERIODSTARTDATE && Is_Found_Basic == false)
                {
                    IsAllowanceEffective = EntitleAllw();
                }
                else
                {
                    return false;
                }
            }
            else if (CUSTOMIZE_COMPANY == "RES" && (CYCLE=="1" || CYCLE=="2" || CYCLE=="3" || CYCLE=="4" || CYCLE =="5"))
            {
                // 0 refers to semi-monthly only; otherwise the pay cycle must match

                if ((IS_PAY_MONTHLY == "0") || (IS_PAY_MONTHLY == CYCLE))
                    IsAllowanceEffective = EntitleAllw();
                else if ((IS_PAY_MONTHLY != CYCLE)) IsAllowanceEffective = false;
            }
			else if(CYCLE == "1" || CYCLE == "2" || CYCLE == "3" || CYCLE == "4" || CYCLE == "5") // for project wages
			{
				// Numbered cycles pay no fixed allowances when branch-profit customisation is on
				// or the pay group is WEEKLY.
				if(IS_SOLREVEL_CUSTOMIZE == "1")
					IsAllowanceEffective = false;
				else if(PAY_GROUP == "WEEKLY")								//Project wages, Filter out when PAY_GROUP is WEEKLY -CK01
					IsAllowanceEffective = false;
				else
					IsAllowanceEffective = EntitleAllw();
			}
            else if (CYCLE == "B")
            {
                // B and S cycles pay only allowances flagged with the same letter.
                if (IS_PAY_MONTHLY.Trim() == "B")
                {
                    IsAllowanceEffective = EntitleAllw();
                }
            }

            else if (CYCLE == "S")
            {
                if (IS_PAY_MONTHLY.Trim() == "S")   //for aggregate change 'W' to 'S'
                    IsAllowanceEffective = EntitleAllw();
            }

            else if ((CYCLE == "E"))
            {
                // if endcycle only monthly = F and if endcycle and mid middle both monthly = T


                if (IS_PAY_MONTHLY.Trim() == "T" && (HASMIDPAYFORENDALLWCYCLE == false || (HASMIDPAYFORENDALLWCYCLE == true && this.IsMidMonthTerEndMonthProcess() == false)))
                    IsAllowanceEffective = EntitleAllw();

                // W allowances are paid in E unless the employee was terminated by mid-month and
                // already paid in the mid cycle.
                if (IS_PAY_MONTHLY.Trim() == "W" && this.IsMidMonthTerEndMonthProcess() == false)
                    IsAllowanceEffective = EntitleAllw();

            }

            else if (CYCLE == "M")
            {
                // M pays F allowances, W allowances, and, under HASMIDPAYFORENDALLWCYCLE, T
                // allowances of staff who resigned in the first half.
                if (TableEmpAllowance.IS_PAY_MONTHLY.Trim() == "F")  //for aggregate change 'W' to 'F'
                    IsAllowanceEffective = EntitleAllw();
                else if (IS_PAY_MONTHLY.Trim() == "W" || (this.HASMIDPAYFORENDALLWCYCLE == true && TableEmpAllowance.IS_PAY_MONTHLY.Trim() == "T" && this.IsResigned() == true))
                    IsAllowanceEffective = EntitleAllw();


            }

            return IsAllowanceEffective;
		}
		/// <summary>
		/// In E only, sums the CODE1 amounts from every non-E cycle of the period and, when the
		/// total is non-zero, writes it negated under CODE2 in the E cycle. It returns the positive
		/// total, or 0 outside E. The trial argument is always 'F', whatever TRIAL_RUN is.
		/// </summary>
		protected double GetMidAdvance(string CODE1,string CODE2)
		{
			double TIME = 0;
			if(this.CYCLE != "E")
				return 0;

			DataAccess._P_DTRXAW _PY_DTRXAW = new DataAccess._P_DTRXAW(CONNECTIONS, TRANSACTIONS);
			if(_PY_DTRXAW.LoadByKey(EMPCODE,PERIOD,'F') == true)
			{
				for (int i=0; i<_PY_DTRXAW.RowCount; i++)
				{
					if(_PY_DTRXAW.PAYCODE == CODE1 && _PY_DTRXAW.CYCLE != "E")
						TIME = TIME + _PY_DTRXAW.AMT_EE;								
					_PY_DTRXAW.MoveNext();
				}
			}
			
			if(TIME != 0)
			{
				if(_PY_DTRXAW != null && _PY_DTRXAW.RowCount > 0)
					_PY_DTRXAW.ClearDataSet();
				if(_PY_DTRXAW.LoadByKey(this.PERIOD,this.CYCLE,this.EMPCODE,CODE2,'F') == false)
					_PY_DTRXAW.AddNew();
				else
					_PY_DTRXAW.ID=_PY_DTRXAW.ID;

				_PY_DTRXAW.PERIOD = this.PERIOD;
				_PY_DTRXAW.CYCLE = this.CYCLE;
				_PY_DTRXAW.EMPCODE = this.EMPCODE;
				_PY_DTRXAW.NO = _PY_DTRXAW.NO;
				_PY_DTRXAW.PAYCODE = CODE2;
				_PY_DTRXAW.FREQUENCY = _PY_DTRXAW.FREQUENCY;
				_PY_DTRXAW.RATE = _PY_DTRXAW.RATE;
				_PY_DTRXAW.DESCR = _PY_DTRXAW.DESCR;
				_PY_DTRXAW.COMPANY = _COMPANYCODE;
				_PY_DTRXAW.DEPARTMENT = _DEPARTMENT;
				_PY_DTRXAW.CATEGORY = _CATEGORY;
				_PY_DTRXAW.COSTCENTER = _COSTCENTER;
				_PY_DTRXAW.FCURR_CODE = _FCURR_CODE;
				if(TRIAL_RUN == true)
					_PY_DTRXAW.TRIAL_RUN = "T";
				else
					_PY_DTRXAW.TRIAL_RUN = "F";

				if(_RELOADBASIC == true)
			{
				// On reload without a non-zero formula value the negated total is written: mid
				// payments of 300 and 200 give -500.
				if(this._SCRIPT_RUN == true && (SM.GetValueFromFormulaCode(CODE2.Trim(),EMPCODE,PERIOD,CYCLE) != 0))
					_PY_DTRXAW.AMT_EE = SM.GetValueFromFormulaCode(SERVICE_CODE.Trim(),EMPCODE,PERIOD,CYCLE);
				else
					_PY_DTRXAW.AMT_EE = lib.FormatFloat( (TIME * -1),"0.00");
			}
			else
			{
				if(this._SCRIPT_RUN == true && (SM.GetValueFromFormulaCode(SERVICE_CODE.Trim(),EMPCODE,PERIOD,CYCLE) != 0))
					_PY_DTRXAW.AMT_EE = SM.GetValueFromFormulaCode(SERVICE_CODE.Trim(),EMPCODE,PERIOD,CYCLE);
				else
					_PY_DTRXAW.AMT_EE = _PY_DTRXAW.AMT_EE;   
			}
			
			// Under TORMENEX the sign comes from Com.MultipliedPosNeg for the current
			// TableEmpAllowance code, so that cursor must be set.
			if(this._TORMENEX_ENABLED == true)
				_PY_DTRXAW.AMT_EE = Math.Abs(_PY_DTRXAW.AMT_EE) * Com.MultipliedPosNeg(TableEmpAllowance.ALLOW_CODE,PERIOD);

			if(string.IsNullOrEmpty(_PY_DTRXAW.FCURR_CODE))
				_PY_DTRXAW.EXCHANGE_RATE = 1.0;
			else if(this.FCURR_CODE.Trim() == _PY_DTRXAW.FCURR_CODE.Trim())
			{
				_PY_DTRXAW.EXCHANGE_RATE = 1.0;
			}
			else
				_PY_DTRXAW.EXCHANGE_RATE = _PY_DTRXAW.EXCHANGE_RATE;

			_PY_DTRXAW.BATCH_GROUP = BATCH_GROUP;	
			_PY_DTRXAW.CPFREFERENCE = this.EMPLOYER_CPF_REF;
			
			lib = new Lib.Library();
			_PY_DTRXAW.AMT_EE = lib.FltRound(_PY_DTRXAW.AMT_EE,2);
				_PY_DTRXAW.Save(2);
			}
			
			return TIME;
		}

		public bool EntitleAllw()
		{
			// Final date test for the current allowance row, run after IsAllowanceEffective's
			// cycle filter. It rejects allowances not yet started, semi-monthly flags the run does
			// not support, dates outside the hire-to-termination span, mid-month cut-offs and
			// last-payment cycle mismatches. It then checks that the effective and end dates
			// overlap the period: by exact dates for XMONTH staff and by whole months for everyone
			// else.
			bool IsAllowanceEffective = false;
			DataAccess._PPARA_PR _PPARA_PR = new DataAccess._PPARA_PR(CONNECTIONS,TRANSACTIONS);
			DateTime DEFAULT=System.Convert.ToDateTime("01/01/1900");

			try
			{
				// PERIOD must start with six digits; anything else raises the wrapped exception.
				ALLOWNPERIOD = int.Parse(PERIOD.Substring(0,4))*12 + int.Parse(PERIOD.Substring(4,2));
			}
			catch(Exception ex)
			{
				throw new Exception("PERIOD data error. Cpf.cs(ln:1720). " + ex.Message);
			}
			ALLOWSTARTPERIOD = ALLOWSTARTYEAR * 12 + ALLOWSTARTMTH ;
			ALLOWENDPERIOD = ALLOWENDYEAR * 12 + ALLOWENDMTH;

            // Period dates for the pay group; PERIODMID and PERIODEND drive the cut-offs below.
            Dictionary<string, object> dEffCycle = Com.GetCrossDatePeriods(PAY_GROUP, PERIOD);

            // An allowance whose STARTDATE lies after the period end has not started yet.
            if (Convert.ToDateTime(dEffCycle["PERIODEND"]) < TableEmpAllowance.STARTDATE)
			{
				return IsAllowanceEffective;
			}

			//Prevent the allowance being effective in middle and end month
            if (COUNTRY == "MALAYSIA")
            {
                // Without semi-monthly mode, Malaysia rejects W allowances, and other countries
                // reject both F and W allowances.
                if ((IS_SEMI_MTH == "F" || IS_SEMI_MTH.Trim() == string.Empty) && TableEmpAllowance.IS_PAY_MONTHLY == "W")    //Will fall in Malaysia cond
                    return IsAllowanceEffective;
            }
            else
            {
                if ((IS_SEMI_MTH == "F" || IS_SEMI_MTH.Trim() == string.Empty) && (TableEmpAllowance.IS_PAY_MONTHLY == "F" || TableEmpAllowance.IS_PAY_MONTHLY == "W"))    //will Fall in all Country except Malaysia
                    return IsAllowanceEffective;
            }

			// Outside last-payment mode, and only when the allowance has PPARA_PR parameters for
			// the profile, an allowance taking effect after termination or ending before hire is
			// rejected.
			if(ProcessEffectiveByLastPaymentDate == false && _PPARA_PR.LoadByKey(TableEmpAllowance.ALLOW_CODE.Trim(),PROFILECODE) == true)
			{
                if ((TableEmpAllowance.EFFDATE != DEFAULT_DATE) && (this.TERMINATION_DATE != DEFAULT_DATE) && (TableEmpAllowance.EFFDATE > TERMINATION_DATE))
                    return IsAllowanceEffective;
				if((TableEmpAllowance.ENDDATE != DEFAULT_DATE) && (HIRED_DATE != DEFAULT_DATE) && (TableEmpAllowance.ENDDATE < HIRED_DATE))
                    return IsAllowanceEffective; 
			}
			else if( TableEmpAllowance.IS_PAY_MONTHLY == "T" && CYCLE == "M" && this.IsResigned())
			{
				// In last-payment mode, or when there are no parameters, one customised company
				// rejects T allowances in M for staff who resigned in the first half.
				if(CUSTOMIZE_COMPANY.Trim() == "LORREVEX")
					return IsAllowanceEffective;
			}

			// Semi monthly staff allowance effective when pay monthly = "W"
			if((IS_PAY_MONTHLY.Trim() == "W") && (CYCLE == "E") && (TableEmpAllowance.ENDDATE <= (DateTime)dEffCycle["PERIODMID"]))
				return IsAllowanceEffective;
			else if((IS_PAY_MONTHLY.Trim() == "W" || IS_PAY_MONTHLY.Trim() == "F") && (CYCLE == "M") && (TableEmpAllowance.EFFDATE > (DateTime)dEffCycle["PERIODMID"]))
				return IsAllowanceEffective;

            // Together with the two tests above: W allowances ending by the mid date are not paid
            // in E, W and F allowances starting after the mid date are not paid in M, and W
            // allowances starting after the period end are not paid in E.
            if ((IS_PAY_MONTHLY.Trim() == "W") && (CYCLE == "E") && (TableEmpAllowance.EFFDATE > (DateTime)dEffCycle["PERIODEND"]))
                return IsAllowanceEffective;

			// In last-payment mode T allowances count only in E, F only in M and S only in S.
			if(ProcessEffectiveByLastPaymentDate == true && IS_PAY_MONTHLY.Trim() == "T" && CYCLE != "E" )
				return IsAllowanceEffective;
			else if (ProcessEffectiveByLastPaymentDate == true && IS_PAY_MONTHLY.Trim() == "F" && CYCLE != "M")
				return IsAllowanceEffective;
			else if (ProcessEffectiveByLastPaymentDate == true && IS_PAY_MONTHLY.Trim() == "S" && CYCLE != "S")
				return IsAllowanceEffective;
            else
                if (XMONTH_EMPLOYEE == true && IS_XMONTH == true)
                {
                    //effdate of allowance
                    long lng_EffDate = System.Convert.ToDateTime(TableEmpAllowance.EFFDATE.Year.ToString() + "-" + TableEmpAllowance.EFFDATE.Month.ToString().PadLeft(2, '0') + "-" + TableEmpAllowance.EFFDATE.Day.ToString().PadLeft(2, '0')).Ticks;
                    // Dates are compared as ticks of their date part. An unset end date is treated
                    // as 31 December 2999 so that it never ends before the period.
                    long lng_StartDate = System.Convert.ToDateTime(TableEmpAllowance.STARTDATE.Year.ToString() + "-" + TableEmpAllowance.STARTDATE.Month.ToString().PadLeft(2, '0') + "-" + TableEmpAllowance.STARTDATE.Day.ToString().PadLeft(2, '0')).Ticks;
                    long lng_EndDate;
                    if (TableEmpAllowance.ENDDATE != DateTime.Parse("01/01/1900"))
                    {
                        lng_EndDate = TableEmpAllowance.ENDDATE.Ticks;
                    }
                    else
                    {
                        lng_EndDate = System.Convert.ToDateTime("2999-12-31").Ticks;
                    }

                    //periodstartdate
                    long lng_PeriodStartDate = System.Convert.ToDateTime(Com.PERIODSTARTDATEX).Ticks; ;
                    long lng_PeriodEndDate = System.Convert.ToDateTime(Com.PERIODENDDATEX).Ticks;

                    // A hire date after the extended period end, or an unset hire date, makes the
                    // allowance not effective.
                    if (HIRED_DATE > Com.PERIODENDDATEX || HIRED_DATE == System.Convert.ToDateTime("01/01/1900") || HIRED_DATE == null)
                    {
                         IsAllowanceEffective = false;
                    }
                    else
                    {
                        // Effective when the allowance spans the whole period, ends inside it, or
                        // takes effect inside it, each provided STARTDATE is not after the period
                        // end. Unset effective and end dates also count, as does an unset
                        // effective date with an end on or after the period start.
                        if ((lng_EffDate <= lng_PeriodStartDate) && (lng_EndDate >= lng_PeriodEndDate) && (lng_StartDate <= lng_PeriodEndDate))
                             IsAllowanceEffective = true;
                        else if ((lng_EndDate >= lng_PeriodStartDate) && (lng_EndDate <= lng_PeriodEndDate) && (lng_StartDate <= lng_PeriodEndDate))
                             IsAllowanceEffective = true;
                        else if ((lng_EffDate >= lng_PeriodStartDate) && (lng_EffDate <= lng_PeriodEndDate) && (lng_StartDate <= lng_PeriodEndDate))
                             IsAllowanceEffective = true;
                        else if ((TableEmpAllowance.EFFDATE == System.DateTime.Parse("01/01/1900") && TableEmpAllowance.ENDDATE == System.DateTime.Parse("01/01/1900")))
                             IsAllowanceEffective = true;
                        else if (TableEmpAllowance.EFFDATE == System.DateTime.Parse("01/01/1900") && lng_EndDate >= lng_PeriodStartDate)
                            IsAllowanceEffective = true;
                        else if (TableEmpAllowance.ENDDATE == System.DateTime.Parse("01/01/1900") && lng_EffDate <= lng_PeriodEndDate)
                        {
                            if (lng_StartDate <= lng_PeriodEndDate)
                                IsAllowanceEffective = true;
                            else
                                IsAllowanceEffective = false;
                        }
                    }
                    return IsAllowanceEffective;
                }
                else
                {
                    // With an effective date, the allowance's whole-month window must contain the
                    // run month.
                    if (TableEmpAllowance.EFFDATE != DateTime.Parse("01/01/1900"))
                    {
                        ALLOWSTARTYEAR = TableEmpAllowance.EFFDATE.Year;
                        ALLOWSTARTMTH = TableEmpAllowance.EFFDATE.Month;
                        ALLOWSTARTDAY = TableEmpAllowance.EFFDATE.Day;

                        if (TableEmpAllowance.ENDDATE != DateTime.Parse("01/01/1900"))
                        {
                            ALLOWENDYEAR = TableEmpAllowance.ENDDATE.Year;
                            ALLOWENDMTH = TableEmpAllowance.ENDDATE.Month;
                            ALLOWSTARTDAY = TableEmpAllowance.ENDDATE.Day;
                        }
                        else
                        {
                            // An open end becomes December 2999, whose month count is 2999*12+12 =
                            // 36000.
                            ALLOWENDYEAR = 2999;
                            ALLOWENDMTH = 12;
                        }

                        // With EFFDATE 10 March 2023 and no end date the window runs from 24279 to
                        // 36000, so PERIOD 202403, at 24291, lies inside it.
                        ALLOWSTARTPERIOD = ALLOWSTARTYEAR * 12 + ALLOWSTARTMTH;
                        ALLOWENDPERIOD = ALLOWENDYEAR * 12 + ALLOWENDMTH;
                        // Staff hired after the period end, or with no hire date, get nothing.
                        if (HIRED_DATE > Com.PERIODENDDATE || HIRED_DATE == System.Convert.ToDateTime("01/01/1900") || HIRED_DATE == null)
                        {
                            return false;
                        }

                        // Effective 
                        if (ALLOWNPERIOD >= ALLOWSTARTPERIOD && ALLOWNPERIOD <= ALLOWENDPERIOD)
                            IsAllowanceEffective = true;
                        else if ((DEFAULT == TableEmpAllowance.ENDDATE) && (DEFAULT == TableEmpAllowance.STARTDATE))
                            IsAllowanceEffective = true;
                        else if (TableEmpAllowance.ENDDATE >= Com.PERIODSTARTDATEX && TableEmpAllowance.ENDDATE <= Com.PERIODENDDATEX && TableEmpAllowance.STARTDATE <= Com.PERIODENDDATEX)
                            IsAllowanceEffective = true;
                    }
                    else
                    {
                        // Without an effective date, the month window, both dates being unset, or
                        // an end month not yet passed decides: an end in March 2024 keeps the
                        // allowance effective in 202403, since 24291 <= 24291.
                        if (ALLOWNPERIOD >= ALLOWSTARTPERIOD && ALLOWNPERIOD <= ALLOWENDPERIOD)
                            IsAllowanceEffective = true;
                        else if (TableEmpAllowance.EFFDATE == System.DateTime.Parse("01/01/1900") && TableEmpAllowance.ENDDATE == System.DateTime.Parse("01/01/1900"))
                            IsAllowanceEffective = true;
                        else if (TableEmpAllowance.EFFDATE == System.DateTime.Parse("01/01/1900") && ALLOWNPERIOD <= (TableEmpAllowance.ENDDATE.Year * 12 + TableEmpAllowance.ENDDATE.Month))
                            IsAllowanceEffective = true;
                    }

                    return IsAllowanceEffective;
                }
		}
		/// <summary>
		/// Adds the service-point allowance for this cycle when none has been stored yet; an
		/// existing row is left as it is. It needs a non-blank SERVICE_CODE, an SVS_PERIOD equal to
		/// the cycle or B in E or M, and a non-zero amount. The description comes from the
		/// employee's allowance record, or is "-" when there is none.
		/// </summary>
		public void InsertServicePoint(bool MVP)
		{
			double SERVICEPOINT = 0;
			Lib.Library lib = new Lib.Library();
			SM = new SCRIPT_MAIN(CONNECTIONS,TRANSACTIONS);

			if(SERVICE_CODE.Trim() == "")
				return;

			if(SVS_PERIOD == CYCLE || (SVS_PERIOD == "B" && (CYCLE == "E" || CYCLE == "M")))
			{}
			else
				return;

			// Amount is points times the value per point, rounded with banker's rounding: 12.5
			// points at 8.40 gives 105.
			SERVICEPOINT = Math.Round((SERVICE_POINT * POINT_AMT), 2, MidpointRounding.ToEven);
			if(SERVICEPOINT == 0)
				return;

			DataAccess._P_DTRXAW _PY_DTRXAW = new DataAccess._P_DTRXAW(CONNECTIONS,TRANSACTIONS);
			DataAccess._EMP_ALW TableEmpAllowance = new DataAccess._EMP_ALW(CONNECTIONS, TRANSACTIONS);

			if (_PY_DTRXAW.LoadByKey(this.PERIOD, this.CYCLE, this.EMPCODE, SERVICE_CODE,this.TRIAL_RAN) == false)
			{
                // The employee's allowance record for the code is optional and only supplies the
                // description.
                if (TableEmpAllowance.LoadByKey(EMPCODE, SERVICE_CODE))
                    TableEmpAllowance.Rewind();
                string sDescription = TableEmpAllowance.DESCRIPTION;
                if(sDescription == "" || sDescription == null)
                    sDescription = "-";//005 so that a service point without EMP_ALW can still be processed

				_PY_DTRXAW.AddNew();
				_PY_DTRXAW.PERIOD = this.PERIOD;
				_PY_DTRXAW.CYCLE = this.CYCLE;
				_PY_DTRXAW.EMPCODE = this.EMPCODE;
				_PY_DTRXAW.NO = _PY_DTRXAW.NO;
				_PY_DTRXAW.PAYCODE = SERVICE_CODE;
                _PY_DTRXAW.FREQUENCY = _PY_DTRXAW.FREQUENCY;
				_PY_DTRXAW.RATE = _PY_DTRXAW.RATE;
				_PY_DTRXAW.DESCR = sDescription;
				_PY_DTRXAW.COMPANY = _COMPANYCODE;
				_PY_DTRXAW.DEPARTMENT = _DEPARTMENT;
				_PY_DTRXAW.CATEGORY = _CATEGORY;
				_PY_DTRXAW.COSTCENTER = _COSTCENTER;
				_PY_DTRXAW.FCURR_CODE = _FCURR_CODE;
			
				if(TRIAL_RUN == true)
					_PY_DTRXAW.TRIAL_RUN = "T";
				else
					_PY_DTRXAW.TRIAL_RUN = "F";

				// Value for middle of month & full month
				if(SVS_PERIOD == "B" && CYCLE == "M")
					SERVICEPOINT = Math.Round((SVS_PERCENT / 100 * SERVICEPOINT), 2, MidpointRounding.ToEven);
				else if(SVS_PERIOD == "B" && CYCLE == "E")
					SERVICEPOINT -= Math.Round((SVS_PERCENT / 100 * SERVICEPOINT), 2, MidpointRounding.ToEven);


				// By here SERVICEPOINT has been split by SVS_PERCENT: 500 at 40 percent gives 200
				// in M and 300 in E.
				if(_RELOADBASIC == true)
				{
					if(this._SCRIPT_RUN == true && (SM.GetValueFromFormulaCode(SERVICE_CODE.Trim(),EMPCODE,PERIOD,CYCLE) != 0))
						_PY_DTRXAW.AMT_EE = SM.GetValueFromFormulaCode(SERVICE_CODE.Trim(),EMPCODE,PERIOD,CYCLE);
					else
						_PY_DTRXAW.AMT_EE = lib.FormatFloat(SERVICEPOINT,"0.00");
				}
				else
				{
					if(this._SCRIPT_RUN == true && (SM.GetValueFromFormulaCode(SERVICE_CODE.Trim(),EMPCODE,PERIOD,CYCLE) != 0))
						_PY_DTRXAW.AMT_EE = SM.GetValueFromFormulaCode(SERVICE_CODE.Trim(),EMPCODE,PERIOD,CYCLE);
					else
						_PY_DTRXAW.AMT_EE = _PY_DTRXAW.AMT_EE;
				}
			
				// The sign factor uses the local allowance record's code, which is empty when the
				// employee has no record for the service code.
				if(this._TORMENEX_ENABLED == true)
					_PY_DTRXAW.AMT_EE = Math.Abs(_PY_DTRXAW.AMT_EE) * Com.MultipliedPosNeg(TableEmpAllowance.ALLOW_CODE,PERIOD);

				if(string.IsNullOrEmpty(_PY_DTRXAW.FCURR_CODE))
					_PY_DTRXAW.EXCHANGE_RATE = 1.0;
				else if(this.FCURR_CODE.Trim() == _PY_DTRXAW.FCURR_CODE.Trim())
				{
					_PY_DTRXAW.EXCHANGE_RATE = 1.0;
				}
				else
					_PY_DTRXAW.EXCHANGE_RATE = _PY_DTRXAW.EXCHANGE_RATE;

				_PY_DTRXAW.BATCH_GROUP = BATCH_GROUP;	
				_PY_DTRXAW.CPFREFERENCE = this.EMPLOYER_CPF_REF;
				
				lib = new Lib.Library();
				_PY_DTRXAW.AMT_EE = lib.FltRound(_PY_DTRXAW.AMT_EE,2);
            
				_PY_DTRXAW.Save(2);
            }
			TableEmpAllowance = null;
			_PY_DTRXAW = null;
			SM = null;
		}

		/// <summary>
		/// E-only variable service points. The points amount is reduced by the category's
		/// percentage, prorated for a hire or termination in the period, and an extra percentage
		/// for the period is added. Three rows are written: the reduced amount under SERVICE_CODE,
		/// the extra under VARAMT and the total under VariableServiceCode. Each save returns early
		/// when its row is missing and RELOADBASIC is false, which also skips the saves after it.
		/// </summary>
		public void GetVariable_SvsPoint()
		{
			// Only for month end.

			if(CYCLE != "E")
				return;

			double SERVICEPOINT = 0;
			Lib.Library lib = new Lib.Library();
			SM = new SCRIPT_MAIN(CONNECTIONS,TRANSACTIONS);

			if(SERVICE_CODE.Trim() == "")
				return;

			if(SVS_PERIOD == CYCLE || (SVS_PERIOD == "B" && (CYCLE == "E" || CYCLE == "M")))
			{}
			else
				return;

			SERVICEPOINT = Math.Round((SERVICE_POINT * POINT_AMT), 2, MidpointRounding.ToEven);
			if(SERVICEPOINT == 0)
				return;


			double NPAYABLERATE = 0;
			double AMOUNT2 = 0;
			double AMOUNT1 = 0;
			double CategoryCode = 0;
			double SVSPeriod = 0;

			if(VariableServiceCode.Trim() == "")
                return;

			// The category percentage comes from the CAT code table for this employee's CATEGORY,
			// and stays 0 when no entry exists.
			DataAccess._CODETABLE cdtable1 = new DataAccess._CODETABLE(CONNECTIONS, TRANSACTIONS);
			if(cdtable1.LoadByKey(CATEGORY,"CAT") == true)
				CategoryCode = cdtable1.PERCENTS;

			DataAccess._SVSPERIOD _SVSP = new DataAccess._SVSPERIOD(CONNECTIONS,TRANSACTIONS);
			if(_SVSP.LoadByKey(PERIOD,COMPANY) == true)
				SVSPeriod = _SVSP.PERCENTS;
                      
			// A category percentage of 20 reduces 500 to 500 * (100 - 20) / 100 = 400.
			if(CategoryCode != 100)
			{
				AMOUNT1 = SERVICEPOINT;
                AMOUNT1 = (AMOUNT1 * (100 - CategoryCode) / 100);
			}

			// incase category code = 100; need to insert service point allowance
			else
			{
				// At 100 percent nothing is left to vary, so the plain service-point row is posted
				// instead.
				InsertServicePoint(true);
				return;
			}

			DataAccess._P_DTRXAW _Py_Dtrxaw = new DataAccess._P_DTRXAW(CONNECTIONS,TRANSACTIONS);
			
			//check process by terminated or hired
            if (IsTerminated(Com.PERIODSTARTDATE, Com.PERIODENDDATE))
			{
				if(TERMINATION_DATE >= PERIODMIDDATE || TERMINATION_DATE <= PERIODENDDATE)
				{
					// A terminated employee is prorated from the hire date when hired in the
					// second half, otherwise from the day after mid, up to termination.
					// ProrateHireTerminate returns 0 unless IsHiredTerminate is T or 1.
					if(HIRED_DATE >=PERIODMIDDATE && HIRED_DATE <= PERIODENDDATE)//36
					AMOUNT1 = ProrateHireTerminate(HIRED_DATE, TERMINATION_DATE, AMOUNT1,"ME");
				else
                    AMOUNT1 = ProrateHireTerminate(PERIODMIDDATE.AddDays(1), TERMINATION_DATE, AMOUNT1, "ME");
				}

			}
            else if (IsHired(Com.PERIODSTARTDATE, Com.PERIODENDDATE))
			{
				// A hired employee is prorated from the hire date to the period end.
				if(HIRED_DATE >= PERIODSTARTDATE && HIRED_DATE <= PERIODENDDATE)
					AMOUNT1 = ProrateHireTerminate(HIRED_DATE, PERIODENDDATE, AMOUNT1,"SE");
			}					

			// The extra is the period percentage of the reduced amount: 400 at 10 percent gives
			// 40, for a payable total of 440.
			AMOUNT1 = lib.FltRound(AMOUNT1,2);
			AMOUNT2 = (AMOUNT1 * SVSPeriod / 100);
			AMOUNT2 = lib.FltRound(AMOUNT2,2);
			NPAYABLERATE = AMOUNT1 + AMOUNT2;
			NPAYABLERATE = lib.FltRound(NPAYABLERATE,2);

            // Only a row saved here adds its code to listServicePoint; the early return skips the
            // list and the two later rows.
            if (_Py_Dtrxaw.LoadByKey(this.PERIOD, this.CYCLE, this.EMPCODE, SERVICE_CODE, this.TRIAL_RAN) == false)
            {
                if (RELOADBASIC == false)
                    return;
                else
                    _Py_Dtrxaw.AddNew();
            }
            else
                _Py_Dtrxaw.ID = _Py_Dtrxaw.ID;

			listServicePoint.Add(SERVICE_CODE);

			_Py_Dtrxaw.PERIOD = this.PERIOD;
			_Py_Dtrxaw.CYCLE = this.CYCLE;
			_Py_Dtrxaw.EMPCODE = this.EMPCODE;
			_Py_Dtrxaw.NO = _Py_Dtrxaw.NO;
			_Py_Dtrxaw.PAYCODE = SERVICE_CODE;
			_Py_Dtrxaw.FREQUENCY = _Py_Dtrxaw.FREQUENCY;
			_Py_Dtrxaw.RATE = _Py_Dtrxaw.RATE;
			_Py_Dtrxaw.DESCR = SERVICE_CODE;
			_Py_Dtrxaw.COMPANY = _COMPANYCODE;
			_Py_Dtrxaw.DEPARTMENT = _DEPARTMENT;
			_Py_Dtrxaw.CATEGORY = _CATEGORY;
			_Py_Dtrxaw.COSTCENTER = _COSTCENTER;
			_Py_Dtrxaw.FCURR_CODE = _FCURR_CODE;
			
			if(TRIAL_RUN == true)
				_Py_Dtrxaw.TRIAL_RUN = "T";
			else
				_Py_Dtrxaw.TRIAL_RUN = "F";


			if(_RELOADBASIC == true)
			{
				if(this._SCRIPT_RUN == true && (SM.GetValueFromFormulaCode(SERVICE_CODE.Trim(),EMPCODE,PERIOD,CYCLE) != 0))
					_Py_Dtrxaw.AMT_EE = SM.GetValueFromFormulaCode(SERVICE_CODE.Trim(),EMPCODE,PERIOD,CYCLE);
				else
					_Py_Dtrxaw.AMT_EE = lib.FormatFloat(AMOUNT1,"0.00");
			}
			else
			{
				if(this._SCRIPT_RUN == true && (SM.GetValueFromFormulaCode(SERVICE_CODE.Trim(),EMPCODE,PERIOD,CYCLE) != 0))
					_Py_Dtrxaw.AMT_EE = SM.GetValueFromFormulaCode(SERVICE_CODE.Trim(),EMPCODE,PERIOD,CYCLE);
				else
					_Py_Dtrxaw.AMT_EE = _Py_Dtrxaw.AMT_EE;
			}
			
			if(string.IsNullOrEmpty(_Py_Dtrxaw.FCURR_CODE))
				_Py_Dtrxaw.EXCHANGE_RATE = 1.0;
			else if(this.FCURR_CODE.Trim() == _Py_Dtrxaw.FCURR_CODE.Trim())
			{
				_Py_Dtrxaw.EXCHANGE_RATE = 1.0;
			}
			else
				_Py_Dtrxaw.EXCHANGE_RATE = _Py_Dtrxaw.EXCHANGE_RATE;

			_Py_Dtrxaw.BATCH_GROUP = BATCH_GROUP;	
			_Py_Dtrxaw.CPFREFERENCE = this.EMPLOYER_CPF_REF;
			
			lib = new Lib.Library();
			_Py_Dtrxaw.AMT_EE = lib.FltRound(_Py_Dtrxaw.AMT_EE,2);
			
			_Py_Dtrxaw.Save(2);
			
			//second save
			string _m_AMT1 = "VARAMT";
			// The second row carries only the extra amount, under the fixed VARAMT code.
			SERVICEPOINT = AMOUNT2;
			if(_Py_Dtrxaw != null && _Py_Dtrxaw.RowCount > 0)
				_Py_Dtrxaw.ClearDataSet();
			if(_Py_Dtrxaw.LoadByKey(this.PERIOD,this.CYCLE,this.EMPCODE,_m_AMT1,this.TRIAL_RAN) == false)
			{
				if (RELOADBASIC == false)
					return;
				else
					_Py_Dtrxaw.AddNew();
			}
			else
				_Py_Dtrxaw.ID = _Py_Dtrxaw.ID;	

			listServicePoint.Add(_m_AMT1);

			_Py_Dtrxaw.PERIOD = this.PERIOD;
			_Py_Dtrxaw.CYCLE = this.CYCLE;
			_Py_Dtrxaw.EMPCODE = this.EMPCODE;
			_Py_Dtrxaw.NO = _Py_Dtrxaw.NO;
			_Py_Dtrxaw.PAYCODE = _m_AMT1;
            _Py_Dtrxaw.FREQUENCY = _Py_Dtrxaw.FREQUENCY;
			_Py_Dtrxaw.RATE = _Py_Dtrxaw.RATE;
			_Py_Dtrxaw.DESCR = _m_AMT1;
			_Py_Dtrxaw.COMPANY = _COMPANYCODE;
			_Py_Dtrxaw.DEPARTMENT = _DEPARTMENT;
			_Py_Dtrxaw.CATEGORY = _CATEGORY;
			_Py_Dtrxaw.COSTCENTER = _COSTCENTER;
			_Py_Dtrxaw.FCURR_CODE = _FCURR_CODE;
			if(TRIAL_RUN == true)
				_Py_Dtrxaw.TRIAL_RUN = "T";
			else
				_Py_Dtrxaw.TRIAL_RUN = "F";

			if(_RELOADBASIC == true)
			{
				if(this._SCRIPT_RUN == true && (SM.GetValueFromFormulaCode(_m_AMT1.Trim(),EMPCODE,PERIOD,CYCLE) != 0))
					_Py_Dtrxaw.AMT_EE = SM.GetValueFromFormulaCode(_m_AMT1.Trim(),EMPCODE,PERIOD,CYCLE);
				else
					_Py_Dtrxaw.AMT_EE = lib.FormatFloat(SERVICEPOINT,"0.00");
			}
			else
			{
				if(this._SCRIPT_RUN == true && (SM.GetValueFromFormulaCode(_m_AMT1.Trim(),EMPCODE,PERIOD,CYCLE) != 0))
					_Py_Dtrxaw.AMT_EE = SM.GetValueFromFormulaCode(_m_AMT1.Trim(),EMPCODE,PERIOD,CYCLE);
				else
					_Py_Dtrxaw.AMT_EE = _Py_Dtrxaw.AMT_EE;
			}

			if(string.IsNullOrEmpty(_Py_Dtrxaw.FCURR_CODE))
				_Py_Dtrxaw.EXCHANGE_RATE = 1.0;
			else if(this.FCURR_CODE.Trim() == _Py_Dtrxaw.FCURR_CODE.Trim())
			{
				_Py_Dtrxaw.EXCHANGE_RATE = 1.0;
			}
			else
				_Py_Dtrxaw.EXCHANGE_RATE = _Py_Dtrxaw.EXCHANGE_RATE;
			
			_Py_Dtrxaw.BATCH_GROUP = BATCH_GROUP;	
			_Py_Dtrxaw.CPFREFERENCE = this.EMPLOYER_CPF_REF;
			
			lib = new Lib.Library();
			_Py_Dtrxaw.AMT_EE = lib.FltRound(_Py_Dtrxaw.AMT_EE,2);
			_Py_Dtrxaw.Save(2);
			
			//third save
			_m_AMT1 = VariableServiceCode;
			// The third row carries the total under the configured variable code.
			SERVICEPOINT = NPAYABLERATE;
			if(_Py_Dtrxaw != null && _Py_Dtrxaw.RowCount > 0)
				_Py_Dtrxaw.ClearDataSet();
			if(_Py_Dtrxaw.LoadByKey(this.PERIOD,this.CYCLE,this.EMPCODE,_m_AMT1,this.TRIAL_RAN) == false)
			{
				if (RELOADBASIC == false)
					return;
				else
					_Py_Dtrxaw.AddNew();
			}
			else
				_Py_Dtrxaw.ID = _Py_Dtrxaw.ID;	

			listServicePoint.Add(_m_AMT1);

			_Py_Dtrxaw.PERIOD = this.PERIOD;
			_Py_Dtrxaw.CYCLE = this.CYCLE;
			_Py_Dtrxaw.EMPCODE = this.EMPCODE;
			_Py_Dtrxaw.NO = _Py_Dtrxaw.NO;
			_Py_Dtrxaw.PAYCODE = _m_AMT1;
            _Py_Dtrxaw.FREQUENCY = _Py_Dtrxaw.FREQUENCY;
			_Py_Dtrxaw.RATE = _Py_Dtrxaw.RATE;
			_Py_Dtrxaw.DESCR = _m_AMT1;
			_Py_Dtrxaw.COMPANY = _COMPANYCODE;
			_Py_Dtrxaw.DEPARTMENT = _DEPARTMENT;
			_Py_Dtrxaw.CATEGORY = _CATEGORY;
			_Py_Dtrxaw.COSTCENTER = _COSTCENTER;
			_Py_Dtrxaw.FCURR_CODE = _FCURR_CODE;
			
			if(TRIAL_RUN == true)
				_Py_Dtrxaw.TRIAL_RUN = "T";
			else
				_Py_Dtrxaw.TRIAL_RUN = "F";

			if(_RELOADBASIC == true)
			{
				if(this._SCRIPT_RUN == true && (SM.GetValueFromFormulaCode(_m_AMT1.Trim(),EMPCODE,PERIOD,CYCLE) != 0))
					_Py_Dtrxaw.AMT_EE = SM.GetValueFromFormulaCode(_m_AMT1.Trim(),EMPCODE,PERIOD,CYCLE);
				else
					_Py_Dtrxaw.AMT_EE = lib.FormatFloat(SERVICEPOINT,"0.00");
			}
			else
			{
				if(this._SCRIPT_RUN == true && (SM.GetValueFromFormulaCode(_m_AMT1.Trim(),EMPCODE,PERIOD,CYCLE) != 0))
					_Py_Dtrxaw.AMT_EE = SM.GetValueFromFormulaCode(_m_AMT1.Trim(),EMPCODE,PERIOD,CYCLE);
				else
					_Py_Dtrxaw.AMT_EE = _Py_Dtrxaw.AMT_EE;
			}

			if(string.IsNullOrEmpty(_Py_Dtrxaw.FCURR_CODE))
				_Py_Dtrxaw.EXCHANGE_RATE = 1.0;
			else if(this.FCURR_CODE.Trim() == _Py_Dtrxaw.FCURR_CODE.Trim())
			{
				_Py_Dtrxaw.EXCHANGE_RATE = 1.0;
			}
			else
				_Py_Dtrxaw.EXCHANGE_RATE = _Py_Dtrxaw.EXCHANGE_RATE;
			
			_Py_Dtrxaw.BATCH_GROUP = BATCH_GROUP;	
			_Py_Dtrxaw.CPFREFERENCE = this.EMPLOYER_CPF_REF;
			
			lib = new Lib.Library();
			_Py_Dtrxaw.AMT_EE = lib.FltRound(_Py_Dtrxaw.AMT_EE,2);
			_Py_Dtrxaw.Save(2);
			_Py_Dtrxaw = null;
			SM = null;
		}
		/// <summary>
		/// Prepares the cycle's transactions for a rerun by setting amounts to 0. It zeroes UNION
		/// rows when NK_NO is T, ADJU rows when AUDIT is T, codes known to the advance table, and
		/// allowances with a formula code, then rewrites ADJU from the allowance record. It returns
		/// true when any advance or formula row was zeroed, and only then are the fund rows
		/// matching RFUND_CODE1 or RFUND_CODE2 zeroed as well.
		/// </summary>
		public bool Clear_AllwCode()
		{
			bool _functionReturnValue = false;

			DataAccess._P_DTRXAW TablePTRXAW = new DataAccess._P_DTRXAW(CONNECTIONS,TRANSACTIONS);
			DataAccess._ALLOWNCE TableAllowance = new DataAccess._ALLOWNCE(this.CONNECTIONS,this.TRANSACTIONS);		
            Lorrerex.eSolution.ePayroll.DAL.AdvanceDAL objAdvanceDAL = new Lorrerex.eSolution.ePayroll.DAL.AdvanceDAL();
			DbUtil.DbConnect objDb = new DbUtil.DbConnect();
			objDb.dbConn = this.CONNECTIONS;
			objDb.dbTrans = this.TRANSACTIONS;
            int iMonth, iYear;
            try
            {
                iMonth = Convert.ToInt32(PERIOD.Substring(4, 2));
                iYear = Convert.ToInt32(PERIOD.Substring(0, 4));
            }
            catch (Exception ex)
            {
                throw new Exception("PERIOD variable data error. Fixedallowance.cs(ln:1957). " + ex.Message);
            }

            TablePTRXAW.ClearDataSet();
            if (TablePTRXAW.LoadByKey(PERIOD, CYCLE, this.EMPCODE, TRIAL_RAN) == true)
            {
                for (int i = 0; i < TablePTRXAW.RowCount; i++)
                {
                    if (TableAllowance != null && TableAllowance.RowCount > 0)
                        TableAllowance.ClearDataSet();

                    // SetZero loads and saves its own copy of the row, so the cursor of this loop
                    // is not moved.
                    if (NK_NO == "T" && TablePTRXAW.PAYCODE.Trim() == "UNION")
                        this.SetZero(TablePTRXAW.ID);
                    else if (TablePTRXAW.PAYCODE.Trim() == "ADJU" && _AUDIT.Trim() == "T")
                        this.SetZero(TablePTRXAW.ID);
                    Lorrerex.eSolution.ePayroll.BO.Allowance objAllowance = new Lorrerex.eSolution.ePayroll.BO.Allowance();
                    objAllowance.Code = TablePTRXAW.PAYCODE.Trim();

                    // Any code counted in the advance table is zeroed and makes the method return
                    // true.
                    if (objAdvanceDAL.AllowanceCodeCount(objAllowance, objDb) > 0)
                    {
                        _functionReturnValue = true;
                        this.SetZero(TablePTRXAW.ID);
                    }
                    else if (TableAllowance.LoadByKey(TablePTRXAW.PAYCODE.Trim(), PERIOD.Substring(0, 4)) == true && TableAllowance.FORMULA_CODE.Trim() != "")
                    {
                        // Allowances whose definition for the run year has a formula code are
                        // zeroed so that the formula recomputes them.
                        this.SetZero(TablePTRXAW.ID);
						_functionReturnValue = true;
					}
					
					TablePTRXAW.MoveNext();
				}
			}

			// With AUDIT on, ADJU is written back from the employee's allowance record for the
			// period's month and year, replacing the 0 set above.
			if(_AUDIT == "T")
			{
				if(TableEmpAllowance == null)
					TableEmpAllowance = new DataAccess._EMP_ALW(CONNECTIONS,TRANSACTIONS);
				
				TableEmpAllowance.ClearDataSet();
				if(TableEmpAllowance.LoadByKey(EMPCODE,"ADJU",iMonth,iYear) == true)
				{
					TablePTRXAW.ClearDataSet();
					if(TablePTRXAW.LoadByKey(this.PERIOD,this.CYCLE,this.EMPCODE,"ADJU",TRIAL_RAN) == false)
						TablePTRXAW.AddNew();

					TablePTRXAW.PERIOD = this.PERIOD;
					TablePTRXAW.CYCLE = this.CYCLE;
					TablePTRXAW.EMPCODE = this.EMPCODE;
					TablePTRXAW.NO = TablePTRXAW.NO;
					TablePTRXAW.PAYCODE = "ADJU";
					TablePTRXAW.AMT_EE = TableEmpAllowance.AMT;
					TablePTRXAW.FREQUENCY = TablePTRXAW.FREQUENCY;
					TablePTRXAW.RATE = TablePTRXAW.RATE;
					TablePTRXAW.DESCR = TableEmpAllowance.DESCRIPTION;
					TablePTRXAW.COMPANY = _COMPANYCODE;
					TablePTRXAW.DEPARTMENT = _DEPARTMENT;
					TablePTRXAW.CATEGORY = _CATEGORY;
					TablePTRXAW.COSTCENTER = _COSTCENTER;
					TablePTRXAW.FCURR_CODE = _FCURR_CODE;

					if(TRIAL_RUN == true)
						TablePTRXAW.TRIAL_RUN = "T";
					else
						TablePTRXAW.TRIAL_RUN = "F";

					if(string.IsNullOrEmpty(TablePTRXAW.FCURR_CODE))
						TablePTRXAW.EXCHANGE_RATE = 1.0;
					else if(this.FCURR_CODE.Trim() == TablePTRXAW.FCURR_CODE.Trim())
					{
						TablePTRXAW.EXCHANGE_RATE = 1.0;
					}
					else
						TablePTRXAW.EXCHANGE_RATE = TablePTRXAW.EXCHANGE_RATE;

					TablePTRXAW.BATCH_GROUP = BATCH_GROUP;	
					TablePTRXAW.CPFREFERENCE = this.EMPLOYER_CPF_REF;
				
					lib = new Lib.Library();
					TablePTRXAW.AMT_EE = lib.FltRound(TablePTRXAW.AMT_EE,2);
					TablePTRXAW.Save(2);

				}
			}
			
			// The refund-fund rows are cleared only when something above returned true and at
			// least one refund code is set.
			if(_functionReturnValue == true && (RFUND_CODE1 != "" || RFUND_CODE2 != ""))
			{

                TablePTRXAW.ClearDataSet();
                if (TablePTRXAW.LoadByKey(PERIOD, CYCLE, this.EMPCODE, TRIAL_RAN) == true)
                {
                    for (int i = 0; i < TablePTRXAW.RowCount; i++)
                    {
                        // A row is zeroed only when its code both equals a refund code and is one
                        // of the four fund codes.
                        if (TablePTRXAW.PAYCODE.Trim() == RFUND_CODE1 && (TablePTRXAW.PAYCODE.Trim() == "MOSQ" || TablePTRXAW.PAYCODE.Trim() == "SINDA" || TablePTRXAW.PAYCODE.Trim() == "CDAC" || TablePTRXAW.PAYCODE == "EUCF"))
                            this.SetZero(TablePTRXAW.ID);
                        if (TablePTRXAW.PAYCODE.Trim() == RFUND_CODE2 && (TablePTRXAW.PAYCODE.Trim() == "MOSQ" || TablePTRXAW.PAYCODE.Trim() == "SINDA" || TablePTRXAW.PAYCODE.Trim() == "CDAC" || TablePTRXAW.PAYCODE.Trim() == "EUCF"))
                            this.SetZero(TablePTRXAW.ID);


                        TablePTRXAW.MoveNext();
                    }
                }
            }
			
			return _functionReturnValue;
		}
		/// <summary>
		/// Sets the amount of transaction ID to 0 while keeping its key fields and refreshing its
		/// organisational fields. An ID that is not found leaves nothing changed.
		/// </summary>
		public void SetZero(int ID)
		{
			DataAccess._P_DTRXAW TablePTRXAW = new DataAccess._P_DTRXAW(CONNECTIONS,TRANSACTIONS);

            TablePTRXAW.LoadByKey(ID, TRIAL_RAN);
            if (TablePTRXAW.RowCount > 0)
			{
				TablePTRXAW.ID = TablePTRXAW.ID;
				TablePTRXAW.PERIOD = TablePTRXAW.PERIOD;
				TablePTRXAW.CYCLE = TablePTRXAW.CYCLE;
				TablePTRXAW.EMPCODE = TablePTRXAW.EMPCODE;
				TablePTRXAW.NO = TablePTRXAW.NO;
				TablePTRXAW.PAYCODE = TablePTRXAW.PAYCODE;
				TablePTRXAW.AMT_EE = double.Parse("0.00");
				TablePTRXAW.DESCR = TablePTRXAW.DESCR;
				TablePTRXAW.FREQUENCY = TablePTRXAW.FREQUENCY;
				TablePTRXAW.RATE = TablePTRXAW.RATE;
				TablePTRXAW.COMPANY = _COMPANYCODE;
				TablePTRXAW.DEPARTMENT = _DEPARTMENT;
				TablePTRXAW.CATEGORY = _CATEGORY;
				TablePTRXAW.COSTCENTER = _COSTCENTER;
				TablePTRXAW.FCURR_CODE = _FCURR_CODE;
				TablePTRXAW.BATCH_GROUP = BATCH_GROUP;
				if(TRIAL_RUN == true)
					TablePTRXAW.TRIAL_RUN = "T";
				else
					TablePTRXAW.TRIAL_RUN = "F";

				if(string.IsNullOrEmpty(TablePTRXAW.FCURR_CODE))
					TablePTRXAW.EXCHANGE_RATE = 1.0;
				else if(this.FCURR_CODE.Trim() == TablePTRXAW.FCURR_CODE.Trim())
				{
					TablePTRXAW.EXCHANGE_RATE = 1.0;
				}
				else
					TablePTRXAW.EXCHANGE_RATE = TablePTRXAW.EXCHANGE_RATE;

				TablePTRXAW.CPFREFERENCE = this.EMPLOYER_CPF_REF;
			
				lib = new Lib.Library();
				TablePTRXAW.AMT_EE = lib.FltRound(TablePTRXAW.AMT_EE,2);
				
				TablePTRXAW.Save(2);
			}
		}

        /// <summary>
        /// Returns true when the working days from StartDate to EndDate differ from FullDay,
        /// meaning the span covers only part of the period. A hire that still covers all 26 of 26
        /// working days therefore counts as a full period.
        /// </summary>
        public bool CheckFull(DateTime StartDate, DateTime EndDate, double FullDay)
        {
            double Day = 0;
            bool status = false;
            Com.PROFILECODE = _PROFILECODE;
            Day = Com.GetWorkingDay(StartDate, EndDate);
            if (Day == FullDay)
                status = false;
            else
                status = true;

            return status;
        }

        /// <summary>
        /// Hired within the period, after its first day, and working only part of both halves'
        /// working days.
        /// </summary>
        public bool IsHired(DateTime PERIODSTARTDATE, DateTime PERIODENDDATE)
        {
            bool status;
            if (HIRED_DATE > PERIODSTARTDATE && HIRED_DATE <= PERIODENDDATE)
                status = CheckFull(HIRED_DATE, PERIODENDDATE, WORKDAYFHALF + WORKDAYSHALF);
            else
                status = false;

            return status;
        }

        /// <summary>
        /// Semi-monthly end-cycle check: a termination from the mid date to before the period end,
        /// or a hire and termination both in the second half, leaving fewer second-half working
        /// days than WORKDAYSHALF.
        /// </summary>
        public bool CheckSemiTerm()
        {
            bool status = false;

            if (TERMINATION_DATE >= PERIODMIDDATE && TERMINATION_DATE < PERIODENDDATE)
            {
                status = CheckFull(PERIODMIDDATE.AddDays(1), TERMINATION_DATE, WORKDAYSHALF);
            }

            else if (HIRED_DATE >= PERIODMIDDATE && TERMINATION_DATE <= PERIODENDDATE)
                status = CheckFull(HIRED_DATE, TERMINATION_DATE, WORKDAYSHALF);
            return status;
        }

        /// <summary>
        /// Mid-cycle check: a termination in the first half always counts; a hire after the period
        /// start and up to mid counts when the days from hire to termination fall short of the
        /// first half.
        /// </summary>
        public bool CheckMidTerm()
        {
            bool status = false;
            if (TERMINATION_DATE >= PERIODSTARTDATE && TERMINATION_DATE <= PERIODMIDDATE)
                status = true;
            else if (HIRED_DATE > PERIODSTARTDATE && HIRED_DATE <= PERIODMIDDATE)
                status = CheckFull(HIRED_DATE, TERMINATION_DATE, WORKDAYFHALF);

            return status;
        }

        /// <summary>
        /// End-cycle check for staff not paid semi-monthly: a termination before the period end, or
        /// a hire after the start with termination exactly at the end, counts when it leaves fewer
        /// working days than the full month. An unset termination date matches neither test.
        /// </summary>
        public bool CheckEndTerm()
        {
            bool status = false;
            if (TERMINATION_DATE >= PERIODSTARTDATE && TERMINATION_DATE < PERIODENDDATE)
                status = CheckFull(PERIODSTARTDATE, TERMINATION_DATE, WORKDAYFHALF + WORKDAYSHALF);
            else if (HIRED_DATE > PERIODSTARTDATE && TERMINATION_DATE == PERIODENDDATE)
                status = CheckFull(HIRED_DATE, PERIODENDDATE, WORKDAYFHALF + WORKDAYSHALF);

            return status;
        }
        /// <summary>
        /// Resigned within the current cycle's half: in M the termination lies in the first half,
        /// including both ends; in E it lies after the mid date, up to the period end.
        /// </summary>
        public bool IsResigned()
        {
            if (this.CYCLE == "M" && this.TERMINATION_DATE >= this.PERIODSTARTDATE && this.TERMINATION_DATE <= this.PERIODMIDDATE)
                return true;
            else if (this.CYCLE == "E" && this.TERMINATION_DATE > this.PERIODMIDDATE && this.TERMINATION_DATE <= this.PERIODENDDATE)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Chooses the termination check by cycle: CheckMidTerm for M, CheckSemiTerm or
        /// CheckEndTerm for E according to semi-monthly staff, and CheckEndTerm for weekly runs
        /// without a basic salary. The helpers use the PERIOD date properties.
        /// </summary>
        public bool IsTerminated(DateTime PeriodStartDate, DateTime PeriodEndDate)
        {
            bool status = false;
            if (CYCLE == "M")
                status = CheckMidTerm();
            else if (CYCLE == "E" && ISSEMIMONTHLYSTAFF == true)
                status = CheckSemiTerm();
            else if (CYCLE == "E" && ISSEMIMONTHLYSTAFF == false)
                status = CheckEndTerm();
            else if (WEEKLY_PAYROLL_CUSTOM == "1" && Is_Found_Basic == false)
                status = CheckEndTerm();

            return status;
        }
        /// <summary>
        /// IsAllowanceEffective uses this to stop W allowances, and T allowances under
        /// HASMIDPAYFORENDALLWCYCLE, from being paid again in E. An unset termination date of 1900
        /// also passes the first test, so the last-payment date decides.
        /// </summary>
        public bool IsMidMonthTerEndMonthProcess()
        {
            bool status = false;

            //Mid-Month Terminated Staff means resigned before or on Mid month termination date after Middle Payment is processed.
            if (this.TERMINATION_DATE <= PERIODMIDDATE && ISSEMIMONTHLYSTAFF == true && Com.LAST_PAYMENT_DATE >= PERIODMIDDATE && CYCLE == "E")
            {
                status = true;
            }
            return status;
        }

        #region multi-currency calculation

        /// <summary>
        /// Runs AppendBankTRX and returns true when it completes. An exception returns false, and
        /// its message is not passed on.
        /// </summary>
        public bool MulticurrencyCalc() 
        {
            bool blnResult = false;

            try
            {
                this.AppendBankTRX(this.EMPCODE);
                blnResult = true;
            }
            catch (Exception e)
            {
                string error = e.Message.ToString();
            }

            return blnResult;
        }

        #region Bank Transfer
        /// <summary>
        /// Spreads the employee's pay across bank accounts for this period and cycle. Split-payment
        /// allowances are routed to the multi-currency account in their currency and taken off the
        /// default account. When no account has a percentage, each fixed-amount account receives
        /// its amount and the account with no amount takes the rest of NETT_WAGE. Only existing
        /// bank transactions are updated in the second part.
        /// </summary>
        protected void AppendBankTRX(string EmpCode)
        {
            	DataAccess._EMP_BNK _EMPBNK = new DataAccess._EMP_BNK(CONNECTIONS,TRANSACTIONS);
				DataAccess._BANKTRX _PY_BANKTRX = new DataAccess._BANKTRX(CONNECTIONS,TRANSACTIONS);
				DataAccess._BANKMASTER _BNKMASTER=new DataAccess._BANKMASTER(CONNECTIONS,TRANSACTIONS);
                DataAccess._P_HTRX TableP_HTRX = new DataAccess._P_HTRX(CONNECTIONS, TRANSACTIONS);
                DataTable dtEmp;
				double TmpNetWage_Def;
				double TmpExRate_Def;
				double TmpNetWage;
				double TmpExRate;
				string AdjIndicator;
            if (this.lib == null)
                this.lib = new Lib.Library();
				
				// If any bank transaction for the period and cycle has ADJ_INDICATOR 1, the method
				// returns without changing anything.
				if(_PY_BANKTRX.LoadByKey(this.PERIOD,this.CYCLE,this.EMPCODE) == true)
				{
					_PY_BANKTRX.Rewind();
					for(int iCnt = 0; iCnt < _PY_BANKTRX.RowCount; iCnt++)
					{
						if(_PY_BANKTRX.ADJ_INDICATOR == "1")
							return;
						_PY_BANKTRX.MoveNext();
					}
				}
				if(_PY_BANKTRX.RowCount > 0)
						_PY_BANKTRX.ClearDataSet();

				dtEmp = new DataTable();
				if(_EMPBNK.LoadByKey(EMPCODE.Trim()))
				{
					dtEmp = _EMPBNK.GetDataSet.Tables[0];
				}
                TmpNetWage_Def = 0;
                TmpExRate_Def = 0;
                TmpNetWage = 0;
                TmpExRate = 0;
                AdjIndicator = string.Empty;

                // Split-payment allowance rows for the period and cycle, in their own currency.
                if (TableP_HTRX.LoadByKeySplitAmount(PERIOD, CYCLE, EmpCode, "ALLOW", "T",TRIAL_RAN) == true)
                {
                     TableP_HTRX.Rewind();
                     for (int j = 0; j < TableP_HTRX.RowCount; j++)
                     {
                         // The running sums feed the default account's deduction below. If the
                         // company-currency sum is still 0 after a row, the method returns at
                         // once.
                         TmpNetWage_Def += TableP_HTRX.FAMOUNT_EE;
                         TmpExRate_Def += TableP_HTRX.AMT_EE;
                         AdjIndicator = TableP_HTRX.SCURR_CODE;

                         TmpNetWage_Def = lib.FltRound(TmpNetWage_Def, 2);
                         TmpExRate_Def = lib.FltRound(TmpExRate_Def, 2);
                         if (TmpNetWage_Def == 0)
                         {
                             return;
                         }


                         TmpNetWage += TableP_HTRX.FAMOUNT_EE;
                         TmpExRate += TableP_HTRX.AMT_EE;
                         AdjIndicator = TableP_HTRX.SCURR_CODE;

                         TmpNetWage = lib.FltRound(TmpNetWage, 2);
                         TmpExRate = lib.FltRound(TmpExRate, 2);

                         for (int m = 0; m < dtEmp.Rows.Count; m++)
                         {
                             string BankID = dtEmp.Rows[m]["BANK_ID"].ToString().Trim();
                             string BankAcNo = dtEmp.Rows[m]["BANK_AC_NO"].ToString().Trim();
                             string CurCode = dtEmp.Rows[m]["CURR_CODE"].ToString().Trim();
                             string Branch = dtEmp.Rows[m]["BANK_BRANCH"].ToString().Trim();
                             int TRXID = Convert.ToInt32(dtEmp.Rows[m]["TRANSACTIONID"]);
                             bool DropCent = false;
                             if (dtDropCent != null && dtDropCent.Rows.Count > 0)
                             {
                                 DataRow[] dr = dtDropCent.Select("CODE ='" + CurCode + "'");
                                 if (dr != null && dr.Length > 0)
                                     DropCent = true;
                             }

                             // The split goes only to a multi-currency account whose currency
                             // equals the row's currency.
                             if (dtEmp.Rows[m]["MULTI_CURR_FLAG"].ToString().Trim().ToUpper() == "T" && CurCode.ToUpper() == AdjIndicator.Trim().ToUpper())
                             {
                                 if (_PY_BANKTRX.RowCount > 0)
                                     _PY_BANKTRX.ClearDataSet();
                                 if (_PY_BANKTRX.LoadByKey(this.PERIOD, this.CYCLE, this.EMPCODE, TRXID) == true)
                                     _PY_BANKTRX.ID = _PY_BANKTRX.ID;
                                 else
                                     _PY_BANKTRX.AddNew();
                                 
                                     _PY_BANKTRX.TRXID = _PY_BANKTRX.TRXID;
                                     _PY_BANKTRX.MULTI_CURR_FLAG = "-1";

                                     _PY_BANKTRX.EMP_NO = EMPCODE;
                                     _PY_BANKTRX.PERIOD = this.PERIOD;
                                     _PY_BANKTRX.CYCLE = this.CYCLE;
                                     _PY_BANKTRX.BANK_AC_NO = BankAcNo;
                                     _PY_BANKTRX.CURR_CODE = CurCode;
                                     // The rate is allowance-currency amount over company-currency
                                     // amount: AMT_EE 100 against FAMOUNT_EE 250 gives 0.4, so
                                     // BANK_AMT is 0.4 * 250 = 100 and TRAN_AMT is 250.
                                     _PY_BANKTRX.EX_RATE = (TmpExRate == 0 || TmpNetWage == 0) ? 1.0 : TmpExRate / TmpNetWage;
                                     if (_PY_BANKTRX.EX_RATE != 0)
                                         _PY_BANKTRX.EX_RATE = Math.Round(_PY_BANKTRX.EX_RATE, 8);
                                     _PY_BANKTRX.TRAN_AMT = TmpNetWage;
                                     _PY_BANKTRX.BANK_AMT = _PY_BANKTRX.EX_RATE * TmpNetWage;
                                     _PY_BANKTRX.TRAN_AMT = lib.FltRound(_PY_BANKTRX.TRAN_AMT, 2);
                                     _PY_BANKTRX.BANK_AMT = lib.FltRound(_PY_BANKTRX.BANK_AMT, 2);
                                     if (DropCent == true)
                                     {
                                         _PY_BANKTRX.BANK_AMT = lib.FltRound(_PY_BANKTRX.BANK_AMT, 0);
                                     }
                                     _PY_BANKTRX.MODIFIED_BY = _PY_BANKTRX.MODIFIED_BY;
                                     _PY_BANKTRX.MODIFIED_DATE = System.DateTime.Now;

                                     _PY_BANKTRX.BANK_ID = BankID;
                                     _PY_BANKTRX.FIXED_AMT_INDICATOR = _PY_BANKTRX.FIXED_AMT_INDICATOR;
                                     _PY_BANKTRX.IS_DEFAULT = _PY_BANKTRX.IS_DEFAULT;

                                     if (_BNKMASTER.LoadByKey(BankID.Trim(), Branch.Trim()) == true)
                                         _PY_BANKTRX.BANK_NAME = _BNKMASTER.BankName.Trim().ToUpper();
                                     else
                                         _PY_BANKTRX.BANK_NAME = "";

                                     _PY_BANKTRX.Save();
                                     // The sums restart after each saved account, so the next
                                     // split starts from zero.
                                     TmpNetWage = 0;
                                     TmpExRate = 0;
                             }
                         }

                         TableP_HTRX.MoveNext();
                     }
                if (_PY_BANKTRX != null && _PY_BANKTRX.RowCount > 0)
                    _PY_BANKTRX.ClearDataSet();

                if (_PY_BANKTRX.LoadByIsDefault(this.PERIOD, this.CYCLE, this.EMPCODE) == true)
                {

                    _PY_BANKTRX.TRXID = _PY_BANKTRX.TRXID;
                    _PY_BANKTRX.BANK_NAME = _PY_BANKTRX.BANK_NAME;
                    _PY_BANKTRX.BANK_AC_NO = _PY_BANKTRX.BANK_AC_NO;
                    _PY_BANKTRX.MULTI_CURR_FLAG = _PY_BANKTRX.MULTI_CURR_FLAG;
                    _PY_BANKTRX.EMP_NO = EMPCODE;
                    _PY_BANKTRX.PERIOD = this.PERIOD;
                    _PY_BANKTRX.CYCLE = this.CYCLE;
                    _PY_BANKTRX.CURR_CODE = _PY_BANKTRX.CURR_CODE;
                    _PY_BANKTRX.BANK_ID = _PY_BANKTRX.BANK_ID;
                    _PY_BANKTRX.FIXED_AMT_INDICATOR = _PY_BANKTRX.FIXED_AMT_INDICATOR;
                    _PY_BANKTRX.IS_DEFAULT = _PY_BANKTRX.IS_DEFAULT;
                    _PY_BANKTRX.MODIFIED_BY = _PY_BANKTRX.MODIFIED_BY;
                    _PY_BANKTRX.MODIFIED_DATE = System.DateTime.Now;
                    _PY_BANKTRX.EX_RATE = _PY_BANKTRX.EX_RATE;
                    // The default account gives up the total split: a TRAN_AMT of 3000 with 250
                    // split off becomes 2750, and BANK_AMT drops by EX_RATE * 250.
                    _PY_BANKTRX.TRAN_AMT = _PY_BANKTRX.TRAN_AMT - TmpNetWage_Def;
                    _PY_BANKTRX.BANK_AMT = _PY_BANKTRX.BANK_AMT - (_PY_BANKTRX.EX_RATE * TmpNetWage_Def);

                    _PY_BANKTRX.TRAN_AMT = lib.FltRound(_PY_BANKTRX.TRAN_AMT, 2);
                    _PY_BANKTRX.BANK_AMT = lib.FltRound(_PY_BANKTRX.BANK_AMT, 2);

                    bool DropCent = false;
                    if (dtDropCent != null && dtDropCent.Rows.Count > 0)
                    {
                        DataRow[] dr = dtDropCent.Select("CODE ='" + _PY_BANKTRX.CURR_CODE + "'");
                        if (dr != null && dr.Length > 0)
                            DropCent = true;
                    }
                    if (DropCent == true)
                    {
                        _PY_BANKTRX.BANK_AMT = lib.FltRound(_PY_BANKTRX.BANK_AMT, 0);
                    }
                    _PY_BANKTRX.ID = _PY_BANKTRX.ID;
                    _PY_BANKTRX.Save();
                }
                }

                AdjIndicator = string.Empty;
                int DefaultIndicator = 0;
                int i = 0;
                if (dtEmp != null && dtEmp.Rows.Count > 0)
                {
                    // A percentage sum of 0 means the accounts use fixed amounts, and the first
                    // account with no AMOUNT becomes the one that receives the remainder.
                    double NoNullFound = Convert.ToDouble(dtEmp.Compute("Sum(PERCENT_)", ""));
                    if (NoNullFound == 0)
                    {
                        for (i = 0; i < dtEmp.Rows.Count; i++)
                        {
                            if (NoNullFound == 0)
                            {
                                object NullFound = dtEmp.Rows[i]["AMOUNT"];
                                if (NullFound == System.DBNull.Value)
                                {
                                    AdjIndicator = dtEmp.Rows[i]["BANK_ID"].ToString().Trim();
                                    DefaultIndicator = Convert.ToInt32(dtEmp.Rows[i]["TRANSACTIONID"]);
                                    break;
                                }
                            }
                        }
                    }
                }

                if (AdjIndicator != string.Empty)
                {

                    string BankIDP = string.Empty;
                    string CurCodeP = string.Empty;
                    string Multi_Curr_FlagP = string.Empty;
                    double AmountP = 0.0;
                    int TRXIDP = 0;
                    double Amount_Cum = 0.0;
                    for (int p = 0; p < dtEmp.Rows.Count; p++)
                    {
                        if (_PY_BANKTRX != null && _PY_BANKTRX.RowCount > 0)
                            _PY_BANKTRX.ClearDataSet();
                        bool DropCentInner = false;
                        BankIDP = dtEmp.Rows[p]["BANK_ID"].ToString().Trim();
                        CurCodeP = dtEmp.Rows[p]["CURR_CODE"].ToString().Trim();
                        Multi_Curr_FlagP = dtEmp.Rows[p]["MULTI_CURR_FLAG"].ToString().Trim();
                        TRXIDP = Convert.ToInt32(dtEmp.Rows[p]["TRANSACTIONID"]);

                        // The remainder account is skipped here and settled after the loop.
                        if (TRXIDP == (DefaultIndicator)) continue;
                        // NEXRATE is reset for each account and loaded from the account's currency
                        // to the company currency when they differ.
                        NEXRATE = 1;
                        if (CurCodeP.Trim() != string.Empty && this.FCURR_CODE.Trim() != string.Empty)
                        {
                            DataAccess._EXRATE TableEXRate_Def = new DataAccess._EXRATE(CONNECTIONS, TRANSACTIONS);
                            TableEXRate_Def.ClearDataSet();
                            if (this.FCURR_CODE.Trim().ToUpper() != CurCodeP.Trim().ToUpper())
                            {
                                TableEXRate_Def.LoadByKey(CurCodeP, this.FCURR_CODE, this.PERIOD);
                                NEXRATE = TableEXRate_Def.EX_RATE;
                            }
                        }

                        AmountP = Convert.ToDouble(dtEmp.Rows[p]["AMOUNT"].ToString());
                        // Amounts are capped so the running total never passes NETT_WAGE: with
                        // NETT_WAGE 1000, 700 already used and AmountP 500, the account gets 300.
                        if (((Amount_Cum + AmountP) >= NETT_WAGE))
                        {
                            AmountP = NETT_WAGE - Amount_Cum;
                        }
                        else if (AmountP > NETT_WAGE)
                        {
                            AmountP = NETT_WAGE;
                        }

                        if (dtDropCent != null && dtDropCent.Rows.Count > 0)
                        {
                            DataRow[] dr = dtDropCent.Select("CODE ='" + CurCodeP.ToUpper() + "'");
                            if (dr != null && dr.Length > 0)
                                DropCentInner = true;
                        }
                        if (DropCentInner == true)
                        {
                            AmountP = lib.FltRound(AmountP, 0);
                        }

                        // Only accounts that already have a bank transaction for this period are
                        // updated; others are left out and do not add to the running total.
                        if (_PY_BANKTRX.LoadByKey(this.PERIOD, this.CYCLE, this.EMPCODE, TRXIDP) == true)
                        {
                            _PY_BANKTRX.TRXID = _PY_BANKTRX.TRXID;
                            _PY_BANKTRX.MULTI_CURR_FLAG = (Multi_Curr_FlagP == "T") ? "-1" : _PY_BANKTRX.MULTI_CURR_FLAG;
                            _PY_BANKTRX.BANK_NAME = _PY_BANKTRX.BANK_NAME;
                            _PY_BANKTRX.BANK_AC_NO = _PY_BANKTRX.BANK_AC_NO;
                            _PY_BANKTRX.EMP_NO = EMPCODE;
                            _PY_BANKTRX.PERIOD = this.PERIOD;
                            _PY_BANKTRX.CYCLE = this.CYCLE;
                            _PY_BANKTRX.CURR_CODE = CurCodeP;
                            _PY_BANKTRX.BANK_ID = _PY_BANKTRX.BANK_ID;
                            _PY_BANKTRX.FIXED_AMT_INDICATOR = _PY_BANKTRX.FIXED_AMT_INDICATOR;
                            _PY_BANKTRX.IS_DEFAULT = _PY_BANKTRX.IS_DEFAULT;
                            _PY_BANKTRX.MODIFIED_BY = _PY_BANKTRX.MODIFIED_BY;
                            _PY_BANKTRX.MODIFIED_DATE = System.DateTime.Now;
                            // EX_RATE stores the inverse rate and TRAN_AMT the company-currency
                            // amount: 500 at NEXRATE 2 gives TRAN_AMT 1000 and BANK_AMT 500.
                            if (AmountP!=0 && NEXRATE!=0)
                                _PY_BANKTRX.EX_RATE = 1 / NEXRATE;
                            else
                                _PY_BANKTRX.EX_RATE = 0;
                            
                                _PY_BANKTRX.TRAN_AMT = AmountP*NEXRATE;
                                _PY_BANKTRX.BANK_AMT = AmountP;
                            _PY_BANKTRX.TRAN_AMT = lib.FltRound(_PY_BANKTRX.TRAN_AMT, 2);
                            _PY_BANKTRX.BANK_AMT = lib.FltRound(_PY_BANKTRX.BANK_AMT, 2);
                            _PY_BANKTRX.ID = _PY_BANKTRX.ID;
                            _PY_BANKTRX.Save();

                            Amount_Cum += AmountP*NEXRATE;
                        }
                    }

                    if (_PY_BANKTRX != null && _PY_BANKTRX.RowCount > 0)
                        _PY_BANKTRX.ClearDataSet();

                    // The remainder account gets NETT_WAGE less what the others took: 3000 less
                    // 1000 leaves 2000, with its bank amount taken at its stored EX_RATE.
                    if (_PY_BANKTRX.LoadByKey(this.PERIOD, this.CYCLE, this.EMPCODE, DefaultIndicator) == true)
                    {
                        Amount_Cum = NETT_WAGE - Amount_Cum;
                        _PY_BANKTRX.UpdateDirect1(Amount_Cum, Amount_Cum * _PY_BANKTRX.EX_RATE, _PY_BANKTRX.ID);
                    }
                }
                

                _EMPBNK = null;
                _PY_BANKTRX = null;
                TableP_HTRX = null;
        }
        #endregion

        #region Allowance
        
        /// <summary>
        /// Variant of ProcessSEMICycleAllowance that takes the allowance row as a parameter. In M
        /// it pays MID_MTH_PERCENT of AMT when IS_SEMI_MTH is T. In E it returns the amount already
        /// stored for the same code and ALLOWANCEID in M, or 0 when there is none.
        /// </summary>
        private double GetSEMICycleAllowance(DataAccess._EMP_ALW TableEmpAllowance)
        {
            double ReturnValue = TableEmpAllowance.AMT;
            if (CYCLE == "M" && TableEmpAllowance.IS_PAY_MONTHLY.Trim() == "W")
            {
                //independent calculation
                if (this.IS_SEMI_MTH == "T")
                {
                    ReturnValue = (TableEmpAllowance.AMT * (this.MID_MTH_PERCENT / 100));
                }
            }

            else if (CYCLE == "E" && TableEmpAllowance.IS_PAY_MONTHLY.Trim() == "W")
            {
                //To get back nearest allow amount. if found 
                Lorrerex.PayrollCore.DataAccess._P_DTRXAW ObjP_DTRXAW = new DataAccess._P_DTRXAW(CONNECTIONS, TRANSACTIONS);
                bool blnVal = ObjP_DTRXAW.LoadByKey(PERIOD, "M", EMPCODE, TableEmpAllowance.ALLOW_CODE.Trim(), TableEmpAllowance.ALLOWANCEID, TRIAL_RAN);
                if (blnVal == true)
                {
                    ObjP_DTRXAW.Rewind();
                    ReturnValue = ObjP_DTRXAW.AMT_EE;
                }
                else
                    ReturnValue = 0;
            }

            return ReturnValue;
        }

        /// <summary>
        /// Recomputes the PH_ENCAS_NFT transaction of this period and cycle. The rate is one
        /// twenty-sixth of BASESALARY plus the per-unit insurance and transport subsidies, rounded
        /// to Com.CODE6 places with a floor of 0.4, and the amount is that rate times the
        /// encashment row's FREQUENCY. Without an encashment row nothing is saved, and the existing
        /// row is always updated in place.
        /// </summary>
        protected void AppendAllowanceAll(BusinessLogic.ALLOWANCE TableAllowance)
        {
            DataAccess._P_DTRXAW TablePTRXAW = new DataAccess._P_DTRXAW(this.CONNECTIONS, this.TRANSACTIONS);
            if (SM == null)
                SM = new SCRIPT_MAIN(this.CONNECTIONS, this.TRANSACTIONS);
            if (TablePTRXAW != null)
                TablePTRXAW.ClearDataSet();
            int encashId = -1;
            double encashAmount = 0;
            double encashRate = 0;
            lib = new Lib.Library();

            if (TablePTRXAW.LoadByKey(this.PERIOD, this.CYCLE, this.EMPCODE, this.TRIAL_RAN) == true)
            {
                double subsidy = 0;
                DataSet dsTrans = TablePTRXAW.GetDataSet;
                LogMessage = LogMessage + "Get allowance from P_HTRX: Total Allowance Found:" + dsTrans.Tables[0].Rows.Count.ToString();
                if (dsTrans == null || dsTrans.Tables.Count == 0 || dsTrans.Tables[0].Rows.Count == 0)
                    return;

                DataTable dtTrans = dsTrans.Tables[0];
                foreach (DataRow drTrans in dtTrans.Rows)
                {
                    string payCode = drTrans["PAYCODE"].ToString().ToUpper().Trim();
                    LogMessage = LogMessage + "Allownace: " + payCode;
                    // Each subsidy row contributes its amount per unit: 200 at frequency 2 adds
                    // 100.
                    if (payCode.ToUpper().Trim() == "INS_SUB_NFT" || payCode.ToUpper().Trim() == "TPT_SUB_NFT")
                    {
                        subsidy += lib.FltRound(Convert.ToDouble(drTrans["AMT_EE"]) / Convert.ToDouble(drTrans["FREQUENCY"]), 2);
                        LogMessage = LogMessage + "Subsidy:" + subsidy.ToString();
                    }
                }

                TablePTRXAW.Rewind();
                for (int i = 0; i < TablePTRXAW.RowCount; i++)
                {
                    string payCode = TablePTRXAW.PAYCODE.ToUpper().Trim();
                    LogMessage = LogMessage + "Start looking for PH Encash:... " + payCode;
                    // The loop breaks on the encashment row and leaves the cursor there, so the
                    // FREQUENCY read below is that row's.
                    if (payCode.ToUpper().Trim() == "PH_ENCAS_NFT")
                    {
                        encashId = TablePTRXAW.ID;
                        LogMessage = LogMessage + "Found Ph Encash: PHTRX ID is :" + encashId.ToString();
                        break;
                    }
                    TablePTRXAW.MoveNext();
                }

                // BASESALARY 2500 plus a subsidy of 100 gives 2600 / 26 = 100 per unit.
                encashRate = (1.0 / 26) * (BASESALARY + subsidy);
                encashRate = lib.FltRound(encashRate, Convert.ToInt16(Com.CODE6));
                LogMessage = LogMessage + "Basic: " + BASESALARY.ToString();
                LogMessage = LogMessage + "Subsidy:" + subsidy.ToString();
                LogMessage = LogMessage + "Encash Rate: " + encashRate.ToString();
                if (encashRate < 0.4)
                    encashRate = 0.4;
                // At 100 per unit and frequency 3 the encashment is 300.
                encashAmount = encashRate * TablePTRXAW.FREQUENCY;
                LogMessage = LogMessage + "Encash Frequency: " + TablePTRXAW.FREQUENCY.ToString();
                LogMessage = LogMessage + "Encash Amount:" + encashAmount.ToString();
            }

            if (encashId <= 0)
                return;

            if (IsCurrencyPO == "1")
            {
                TablePTRXAW.EXCHANGE_RATE = NEXRATE;
            }

            // The ID found above is reused so that Save updates the existing encashment row.
            TablePTRXAW.ID = encashId;
            TablePTRXAW.OT_TYPE = TablePTRXAW.OT_TYPE;
            TablePTRXAW.PERIOD = this.PERIOD;
            TablePTRXAW.CYCLE = this.CYCLE;
            TablePTRXAW.EMPCODE = this.EMPCODE;
            TablePTRXAW.NO = TablePTRXAW.NO;
            // PAYCODE takes the code passed in, which replaces PH_ENCAS_NFT when the two differ.
            TablePTRXAW.PAYCODE = TableAllowance.ALLOW_CODE;
            TablePTRXAW.AMT_EE = NALLOWANCE;
            TablePTRXAW.FREQUENCY = TablePTRXAW.FREQUENCY;
            TablePTRXAW.DESCR = TableAllowance.DESC;
            TablePTRXAW.COMPANY = this._COMPANYCODE;
            TablePTRXAW.DEPARTMENT = this._DEPARTMENT;
            TablePTRXAW.CATEGORY = this._CATEGORY;
            TablePTRXAW.COSTCENTER = this._COSTCENTER;
            TablePTRXAW.BATCH_GROUP = BATCH_GROUP;
            TablePTRXAW.RATE = encashRate;

            if (TRIAL_RUN == true)
                TablePTRXAW.TRIAL_RUN = "T";
            else
                TablePTRXAW.TRIAL_RUN = "F";

            // The computed amount replaces the NALLOWANCE written a few lines above.
            TablePTRXAW.AMT_EE = encashAmount;

            if (this.TRANS_CURR_CODE.Trim() != string.Empty && this.FCURR_CODE.Trim() != string.Empty && this.LOCAL_CURR_CODE.Trim() != string.Empty)
            {
                // To get backup multi currency exchange rate.
                if (this.RELOADBASIC == false)
                {
                    NEXRATE = TablePTRXAW.EXCHANGE_RATE;
                }

                // To track company's currency
                if (string.IsNullOrEmpty(FCURR_CODE))
                    TablePTRXAW.EXCHANGE_RATE = 1.0;
                else if (IsCurrencyPO == "1")
                    TablePTRXAW.EXCHANGE_RATE = NEXRATE;
                else if (this.TRANS_CURR_CODE.Trim() == this.FCURR_CODE.Trim())
                {
                    TablePTRXAW.EXCHANGE_RATE = 1.0;
                }
                else
                {
                    TablePTRXAW.EXCHANGE_RATE = this.NEXRATE;
                }
            }
            else
            {
                TablePTRXAW.EXCHANGE_RATE = 1.0;
            }

            TablePTRXAW.CPFREFERENCE = this.EMPLOYER_CPF_REF;

            // To get backup company currency.
            if (this.RELOADBASIC == false)
            {
                TablePTRXAW.FCURR_CODE = TablePTRXAW.FCURR_CODE;
            }
            else
            {
                TablePTRXAW.FCURR_CODE = this.FCURR_CODE;
            }
            TablePTRXAW.SCURR_CODE = this.TRANS_CURR_CODE;

            if (TRANS_CURR_CODE.Trim() == FCURR_CODE.Trim())
                TablePTRXAW.FAMOUNT_EE = TablePTRXAW.AMT_EE;
            else
                TablePTRXAW.FAMOUNT_EE = TablePTRXAW.AMT_EE * (TablePTRXAW.EXCHANGE_RATE);
            if (LOCAL_CURR_CODE != TRANS_CURR_CODE)
                TablePTRXAW.CV_AMT_EE = TablePTRXAW.FAMOUNT_EE * NEXRATE_LOCAL;
            else
                TablePTRXAW.CV_AMT_EE = TablePTRXAW.AMT_EE;

            if (this.IsCurrencyPO == "1" && this.RELOADBASIC == true)
                TablePTRXAW.AMT_EE = TablePTRXAW.AMT_EE * (TablePTRXAW.EXCHANGE_RATE);

            TablePTRXAW.SPLIT_AMT = TablePTRXAW.SPLIT_AMT;

            TablePTRXAW.AMT_EE = lib.FltRound(Math.Round(TablePTRXAW.AMT_EE, 2, MidpointRounding.AwayFromZero), 2);
            TablePTRXAW.CV_AMT_EE = lib.FltRound(Math.Round(TablePTRXAW.CV_AMT_EE, 2, MidpointRounding.AwayFromZero), 2);
            TablePTRXAW.FAMOUNT_EE = lib.FltRound(Math.Round(TablePTRXAW.FAMOUNT_EE, 2, MidpointRounding.AwayFromZero), 2);

            TablePTRXAW.Save(10);
        }

        #endregion
        #endregion

        #region Calculate the prorated allowance payment
        /// <summary>
        /// Returns the amount of the service band the employee falls in for the run period, or 0
        /// when no band matches or no hire date above 1900 is found. The hire month counts as the
        /// first month of service. One customised company first takes Com.ORI_HIRED_DATE, and
        /// Com.HIRED_DATE is the fallback for an unset date.
        /// </summary>
        private double GetAmountByAllocation(string AllownaceCode)
        {
            double Amount = 0.0;

            DataAccess._ALLOCATE TableAllocate = new DataAccess._ALLOCATE(CONNECTIONS, TRANSACTIONS);

            TableAllocate.GetAllowanceAllocation(AllownaceCode);

            DataTable dtAllocate = new DataTable();
            if (TableAllocate.GetDataSet.Tables.Count > 0)
                dtAllocate = TableAllocate.GetDataSet.Tables[0];

            DateTime hiredDate = HIRED_DATE;

            if (this.CUSTOMIZE_COMPANY == "DORVOLOR")
                hiredDate = Com.ORI_HIRED_DATE;

            if (!(hiredDate.Year > 1900))
                hiredDate = Com.HIRED_DATE;
            
            if (hiredDate.Year > 1900)
            {
                int tempHiredYear = hiredDate.Year;
                int tempHiredMonth = hiredDate.Month;
                int tempHiredDate = (12 * tempHiredYear) + tempHiredMonth;
                int tempPeriodDate = (Convert.ToInt32(PERIOD.Substring(0, 4)) * 12) + Convert.ToInt32(PERIOD.Substring(4, 2));

                // Hired in January 2020 and run in 202403: 24291 - 24241 = 50 months, that is 4
                // years and 2 months, counted as 2 + 1 + 48 = 51. A band of 4 to 5 years covers 48
                // to 60 months, and 51 falls inside it.
                int years = (tempPeriodDate - tempHiredDate) / 12;
                int months = (tempPeriodDate - tempHiredDate) % 12;

                months = months + 1 + (years * 12);

                double serviceFrom = 0;
                double serviceTo = 0;

                // Bands are tried in table order and the first match wins.
                foreach (DataRow dr in dtAllocate.Rows)
                {
                    if (this.CUSTOMIZE_COMPANY == "DORVOLOR")
                    {
                        serviceFrom = ConvertDecimal(dr["SERVICE_FROM"].ToString());
                        serviceTo = ConvertDecimal(dr["SERVICE_TO"].ToString());
                        if (months > serviceFrom && months <= serviceTo)
                        {
                            Amount = ConvertDecimal(dr["AMOUNT"].ToString());
                            break;
                        }
                    }
                    else
                    {
                        // Bands are stored in years and converted to months, except for DORVOLOR,
                        // whose bands are already in months. The lower bound is exclusive.
                        serviceFrom = ConvertDecimal(dr["SERVICE_FROM"].ToString()) * 12;
                        serviceTo = ConvertDecimal(dr["SERVICE_TO"].ToString()) * 12;
                        if (months > serviceFrom && months <= serviceTo)
                        {
                            Amount = ConvertDecimal(dr["AMOUNT"].ToString());
                            break;
                        }
                    }
                }
            }
            // No matching band, or no usable hire date, returns 0.
            return Amount;
        }

        /// <summary>
        /// Scales Amount by DAYSWORKPERMONTH over a divisor chosen by Com.HIRE_TERMINATE_PRORATE,
        /// capped at Amount. It does nothing unless IsHiredTerminate is T or 1. The variables'
        /// number suffixes do not match the codes they hold; for example TmpPayType04 holds 05, so
        /// read the literals above.
        /// </summary>
        private double ProrateHireTerminate(DateTime STARTDATE, DateTime ENDDATE, double Amount,string CTYPE)
        {
            string TmpPayType = "01"; string TmpPayType01 = "02"; string TmpPayType02 = "03"; 
            string TmpPayType03 = "04"; string TmpPayType04 = "05"; string TmpPayType05 =  "06";
            string TmpPayType06 = "07"; string TmpPayType07 = "08"; string TmpPayType08 =  "09";
            string TmpPayType09 = "11"; string TmpPayType10 = "10"; string TmpPayType11 = "12";
            double ReturnValue =0;
            Com.PROFILECODE = _PROFILECODE;

            // An unknown code matches no branch and returns 0.
            string tmpProRate = Com.HIRE_TERMINATE_PRORATE;

            if (IsHiredTerminate == "T" || IsHiredTerminate == "1")
            {
                if (tmpProRate == TmpPayType10)
                {
                    // Code 10 uses Amount * NWKMONTH * DAYSWORKPERMONTH / WKDAYVALUE, and gives 0
                    // when WKDAYVALUE is 0.
                    if (this.WKDAYVALUE != 0)
                        ReturnValue = Amount * this.NWKMONTH * this.DAYSWORKPERMONTH / this.WKDAYVALUE;
                    else
                        ReturnValue = 0;
                }

                else if (tmpProRate == TmpPayType)
                    ReturnValue = Amount * (this.DAYSWORKPERMONTH / (this.WORKDAYSHALF + this.WORKDAYFHALF));
                else if (tmpProRate == TmpPayType01)
                    ReturnValue = Amount * 12 / (52 * this.DAYWORKPERWEEK) * this.DAYSWORKPERMONTH;
                else if (tmpProRate == TmpPayType06)
                    ReturnValue = Amount * (this.DAYSWORKPERMONTH / 14);
                else if (tmpProRate == TmpPayType04)
                    ReturnValue = Amount * (this.DAYSWORKPERMONTH / 24);
                else if (tmpProRate == TmpPayType08)
                    ReturnValue = Amount * (this.DAYSWORKPERMONTH / 16);
                else if (tmpProRate == TmpPayType07)
                    ReturnValue = Amount * (this.DAYSWORKPERMONTH / 30);
                else if (tmpProRate == TmpPayType02)
                    ReturnValue = Amount * (this.DAYSWORKPERMONTH / 26);
                else if (tmpProRate == TmpPayType03)
                    ReturnValue = Amount * (this.DAYSWORKPERMONTH / 22);
                else if (tmpProRate == TmpPayType09)
                    ReturnValue = Amount * (this.DAYSWORKPERMONTH * this.HRSWORKPERDAY * 12 / this.HRSWORKPERYEAR);
                else if (tmpProRate == TmpPayType11)
                    ReturnValue = Amount * (this.DAYSWORKPERMONTH / this.DAYS_PER_USER);
                else if (tmpProRate == TmpPayType05)
                    ReturnValue = Amount * (this.DAYSWORKPERMONTH / Convert.ToDouble((this.PERIODENDDATE - this.PERIODSTARTDATE).Days + 1));
                // Code 02 with 520, 5 days a week and 10 days worked gives 520 * 12 / 260 * 10 =
                // 240. A result above Amount is cut back to Amount.
                if (ReturnValue > Amount)
                    ReturnValue = Amount;
            }
            return ReturnValue;
        }
        #endregion

        /// <summary>
        /// Loads STAFF_PERCENTAGE from the employee's NUMERIC1 and BRANCH_PROFIT from the
        /// department's MAXSAL. Any exception is swallowed, which keeps the earlier values. It
        /// always returns false, so callers always apply the product.
        /// </summary>
        public bool DoSolrevelCustomize(string EMPCODE, string DEPARTMENT)
        {
            bool functionReturnValue = false;
            try
            {
                DataAccess._EMPMISC TableEmpMisc = new DataAccess._EMPMISC(CONNECTIONS, TRANSACTIONS);
                TableEmpMisc.LoadByKey(EMPCODE);
                STAFF_PERCENTAGE = TableEmpMisc.NUMERIC1;

                DataAccess._CODETABLE TableCode = new DataAccess._CODETABLE(CONNECTIONS, TRANSACTIONS);
                TableCode.LoadByKey(DEPARTMENT, "DEP");
                BRANCH_PROFIT = TableCode.MAXSAL;

                TableCode = null;
                TableEmpMisc = null;
            }
            catch (Exception)
            {
            }
            return functionReturnValue;
        }

        /// <summary>
        /// Prorates NFULLAMT, or the service-point amount for the service code, by the days not
        /// worked, and returns the result; ProcessAllowance adds it to ProratedAmountSubjecToNPL.
        /// It returns NFULLAMT unchanged when the allowance has no PPARA_PR row, which is 0 for the
        /// service code. The old formula returns the prorated amount; the new formula in E returns
        /// the prorated amount minus the full one.
        /// </summary>
        public double DoProrateAllowance(string CODE, double NFULLAMT, string AllowanceType)
        {
            if (lib == null)
                lib = new Lib.Library();

            // NAMT1 starts as the full amount, and the new-formula branches below rely on that.
            NAMT1 = NFULLAMT;
            if (SERVICE_CODE == CODE)
            {
                NFULLAMT = 0;
                NAMT1 = lib.FltRound(SERVICE_POINT * POINT_AMT, 2);
                if ((SVS_PERIOD == "B") && (CYCLE == "M"))
                    NAMT1 = lib.FltRound(SVS_PERCENT / 100 * NAMT1, 2);
                else if ((SVS_PERIOD == "B") && (CYCLE == "E"))
                    NAMT1 -= lib.FltRound(SVS_PERCENT / 100 * NAMT1, 2);
            }

            NDAYTAKEN = 0;

            DataAccess._PPARA_PR _Ppara_pr = new DataAccess._PPARA_PR(CONNECTIONS, TRANSACTIONS);
            if (_Ppara_pr.LoadByKey(CODE, PROFILECODE) == false)
                return NFULLAMT;

            DataAccess._YTDEMPL _YTD = new DataAccess._YTDEMPL(this.CONNECTIONS, this.TRANSACTIONS);
            List<string> _Filter = new List<string>();
            _Filter.Add("NPLDAY");
            _Filter.Add("ABSENTDAY");

            // Mid-cycle days are added in E when the first half is not paid on its own, or
            // whenever the new formula is used.
            if ((ISPAYFIRSTHALF == false || IsUsingNewProratedFormula == true) && CYCLE == "E")
            {
                NDAYTAKEN += GetOtherLeave(this.PERIOD, "M", CODE);
                if (_Ppara_pr.IS_NSP == "T")
                    NDAYTAKEN += GetNSPDay(this.PERIOD, "NSP", "M", "M");
                if (_YTD.LoadByKey(EMPCODE, this.PERIOD, "M", _Filter) == true)
                {
                    if (_Ppara_pr.IS_NPL == "T")
                        NDAYTAKEN += _YTD.NPLDAY;
                    if (_Ppara_pr.IS_ABSENT == "T")
                        NDAYTAKEN += _YTD.ABSENTDAY;
                }
                DataAccess._P_HTRX _Htrx = new DataAccess._P_HTRX(CONNECTIONS, TRANSACTIONS);
                _Htrx.LoadByKey(this.PERIOD, "M", this.EMPCODE, TRIAL_RAN);
                _Htrx.Rewind();
                for (int i = 0; i < _Htrx.RowCount; i++)
                {
                    if (_Ppara_pr.IS_ANL == "T" && _Htrx.PAYCODE.Trim() == "ANLV_CUR")
                        NDAYTAKEN += _Htrx.FREQUENCY;
                    if (_Ppara_pr.IS_SIC == "T" && _Htrx.PAYCODE.Trim() == "SICKLV_CUR")
                        NDAYTAKEN += _Htrx.FREQUENCY;
                    _Htrx.MoveNext();
                }
            }

            // In M without first-half pay it returns 0, unless HASMIDPAYFORENDALLWCYCLE is set and
            // the employee resigned in the first half.
            if (CYCLE == "M" && ISPAYFIRSTHALF == false && (HASMIDPAYFORENDALLWCYCLE == false || this.IsResigned() == false))
                return 0;

            double nCalendarDay = 0;
            int nextMonth, nextYear;
            try
            {
                // Next period, rolling December over to January: 202412 gives 202501.
                nextMonth = Convert.ToInt32(PERIOD.Substring(4, 2)) + 1;
            }
            catch (Exception ex)
            {
                throw new Exception("PERIOD variable data error. ProratedAllowance.cs(ln:1888). " + ex.Message);
            }
            try
            {
                nextYear = Convert.ToInt32(PERIOD.Substring(0, 4));
            }
            catch (Exception ex)
            {
                throw new Exception("PERIOD variable data error. ProratedAllowance.cs(ln:1897). " + ex.Message);
            }
            if (nextMonth > 12)
            {
                nextMonth = 1;
                nextYear = nextYear + 1;
            }
            string nextPeriod = nextYear.ToString() + nextMonth.ToString().PadLeft(2, '0');
            Dictionary<string, object> dNextPeriod = new Dictionary<string, object>();
            dNextPeriod = Com.GetCrossDatePeriods(PAY_GROUP, nextPeriod);

            double nFirstHalfDay, nSecondHalfDay;
            try
            {
                // The next period's half-day counts give nCalendarDay for formula 01 and for the
                // new formula.
                nFirstHalfDay = Convert.ToDouble(dNextPeriod["FIRSTHALFX"]);
                nSecondHalfDay = Convert.ToDouble(dNextPeriod["SECONDHALFX"]);
            }
            catch (Exception ex)
            {
                throw new Exception("FIRSTHALFX/SECONDHALFX variable data error. ProratedAllowance.cs(ln:1917). " + ex.Message);
            }
            // Called again for the current period, and its return value is not kept.
            Com.GetCrossDatePeriods(PAY_GROUP, PERIOD);

            NDAYF = WORKDAYFHALF;
            NDAYS = WORKDAYSHALF;
            Com.PRORATE_ALLW_FMLR = PRORATE_ALLW_FMLR;
            if (_Ppara_pr.IS_NSP == "T")
                NDAYTAKEN += GetNSPDay(PERIOD, "NSP", "E", "E");

            // With the new formula, formula 01 always divides by both halves, whatever the cycle.
            if (PRORATE_ALLW_FMLR == "01" && IsUsingNewProratedFormula == true)
            {
                NDAY = WORKDAYSHALF + WORKDAYFHALF;
                nCalendarDay = nFirstHalfDay + nSecondHalfDay;
            }
            else if (PRORATE_ALLW_FMLR == "01" && ISPAYFIRSTHALF == true && CYCLE == "M")
            {
                NDAY = WORKDAYFHALF;
                nCalendarDay = nFirstHalfDay;
            }
            else if (PRORATE_ALLW_FMLR == "01" && ISPAYFIRSTHALF == true && CYCLE == "E")
            {
                NDAY = WORKDAYSHALF;
                nCalendarDay = nSecondHalfDay;
            }
            else if (PRORATE_ALLW_FMLR == "01" && ISPAYFIRSTHALF == true && CYCLE == "S")
            {
                NDAY = WORKDAYSHALF;
                nCalendarDay = nSecondHalfDay;
            }
            else if (PRORATE_ALLW_FMLR == "01")
            {
                NDAY = WORKDAYSHALF + WORKDAYFHALF;
                nCalendarDay = nFirstHalfDay + nSecondHalfDay;
            }
            else if (PRORATE_ALLW_FMLR == "00") // Earn Basic
            {
                NDAY = 24;
                NDAYF = 12;
                NDAYS = 12;
                nCalendarDay = 24;
            }
            else if (PRORATE_ALLW_FMLR == "03") // Earn Basic
            {
                NDAY = 26;
                NDAYF = 13;
                NDAYS = 13;
                nCalendarDay = 26;
            }
            else if (PRORATE_ALLW_FMLR == "04") // Earn Basic
            {
                NDAY = 22;
                NDAYF = 11;
                NDAYS = 11;
                nCalendarDay = 22;
            }
            else if (PRORATE_ALLW_FMLR == "07") // Earn Basic
            {
                NDAY = 14;
                NDAYF = 7;
                NDAYS = 7;
                nCalendarDay = 14;
            }
            else if (PRORATE_ALLW_FMLR == "08") // Earn Basic
            {
                NDAY = 30;
                NDAYF = 15;
                NDAYS = 15;
                nCalendarDay = 30;
            }
            else if (PRORATE_ALLW_FMLR == "05")
            {
                if (XMONTH_EMPLOYEE == true && IS_XMONTH == true)
                    NDAY = Com.NDAYS;
                else
                    NDAY = lib.DaysInMonth(NMONTH, NYEAR);
                NDAYF = NDAY / 2;
                NDAYS = NDAY / 2;
            }
            else if (PRORATE_ALLW_FMLR == "12")
            {
                // Formula 12 divides by DAYS_PER_USER and formula 14 by Com.NDAYS, each split
                // evenly between the halves.
                NDAY = DAYS_PER_USER;
                NDAYF = DAYS_PER_USER / 2;
                NDAYS = DAYS_PER_USER / 2;
                nCalendarDay = DAYS_PER_USER;
            }
            else if (PRORATE_ALLW_FMLR == "14")
            {
                NDAY = Com.NDAYS;
                NDAYF = NDAY / 2;
                NDAYS = NDAY / 2;
            }

            // For semi-monthly staff paid per half, non-01 divisors are halved as in
            // DoProrateBackpayAllowance.
            if (PRORATE_ALLW_FMLR != "01" && ISPAYFIRSTHALF == true && ISSEMIMONTHLYSTAFF == true)
            {
                NDAY /= 2;
                nCalendarDay /= 2;
            }

            // Formulas 05 and 12 pass their own half counts to GetTermHireDay; the others pass the
            // working-day counts.
            if (PRORATE_ALLW_FMLR == "05" || PRORATE_ALLW_FMLR == "12")
                NFORMULADAY = NDAYTAKEN + this.GetTermHireDay(this.ISPAYFIRSTHALF, NDAYF, NDAYS, CODE);
            else
                NFORMULADAY = NDAYTAKEN + this.GetTermHireDay(this.ISPAYFIRSTHALF, WORKDAYFHALF, WORKDAYSHALF, CODE);

            // Rate-type (R) allowances are not prorated. An NDAY of 0 leaves NAMT1 as the full
            // amount.
            if (NDAY > 0 && AllowanceType.Trim().ToUpper() != "R")
            {
                // More days than the divisor gives 0 under either formula. The old formula keeps
                // the unprorated share: 1000 with 6.5 of 26 days gives 750, and no days taken
                // leaves 1000.
                if (NFORMULADAY > NDAY)
                    NAMT1 = 0;
                else if (NFORMULADAY / NDAY != 0 && IsUsingNewProratedFormula == false)
                    NAMT1 -= (NFORMULADAY / NDAY) * NAMT1;
                else if (IsUsingNewProratedFormula == true)
                {
                    if (CYCLE == "M")
                    {
                        // New formula in M: resigned staff get (26 - 6.5) / 26 * 1000 = 750. With
                        // no days taken the amount is unchanged. Otherwise the first-half share
                        // 1000 / 13 * (13 - 3) gives 769.23.
                        if (this.IsResigned())
                            NAMT1 = (NDAY - NFORMULADAY) / NDAY * NFULLAMT;
                        else if (NFORMULADAY == 0)
                            NAMT1 -= (NFORMULADAY / NDAY) * NFULLAMT;
                        else
                            NAMT1 = NAMT1 / (NDAY / 2) * (WORKDAYFHALF - NFORMULADAY);
                    }
                    else if (CYCLE == "E")
                        NAMT1 = (NDAY - NFORMULADAY) / NDAY * NFULLAMT - NAMT1;
                }
            }
            // New formula in E: (NDAY - NFORMULADAY) / NDAY * NFULLAMT - NAMT1, so 750 - 1000 =
            // -250, and 0 when no days were taken.
            return NAMT1;
        }

        private double ConvertDecimal(string Amount)
        {
            if (Amount == string.Empty)
                return 0;
            else
                return Convert.ToDouble(Amount);
        }

        /// <summary>
        /// Process all allowances whose effective date runs from the last payment date to the current date.
        /// </summary>
        public void EffectiveByLastPaymentDateAtRecurring()
        {
            // Returns at once when GeneratePayTransaction's normal-path condition holds, so it
            // only acts for employees outside that path.
            if (!((TERMINATION_DATE < PERIODSTARTDATE && TERMINATION_DATE != DateTime.Parse("01/01/1900")) || Com.LAST_PAYMENT_DATE_STATUS) ||
                (Com.LAST_PAYMENT_DATE_STATUS == true && IS_XMONTH == true && TORMENEX_ENABLED == true
                && XMONTH_EMPLOYEE == true && HIRED_DATE <= PERIODENDDATE && HIRED_DATE != DEFAULT_DATE && TERMINATION_DATE != DEFAULT_DATE && TERMINATION_DATE >= Com.PERIODSTARTDATEX))
                return;

            // The mode starts off and is switched on only for rows that pass the filters below.
            ProcessEffectiveByLastPaymentDate = false;
            BusinessLogic.ALLOWANCE TableAllowance = new BusinessLogic.ALLOWANCE(CONNECTIONS, TRANSACTIONS);
            DataAccess._EMP_ALW TableLastPayAllowance = new DataAccess._EMP_ALW(CONNECTIONS, TRANSACTIONS);
            if (TableLastPayAllowance.LoadByKeyStartDate(EMPCODE, Com.PERIODSTARTDATE, (this.IS_MULTI_CURRENCY == "MULTI")) == true)
            {
                TableLastPayAllowance.Rewind();
                for (int i = 0; i < TableLastPayAllowance.RowCount; i++)
                {
                    // Terminated employees keep only IS_NSP rows. The pay-cycle flags F, T and S
                    // restrict rows to the M, E and S cycles respectively.
                    if (TableLastPayAllowance.IS_NSP != "T" && TERMINATION_DATE < PERIODSTARTDATE && TERMINATION_DATE.Year > 1900)
                        TableLastPayAllowance.MoveNext();
                    else if (TableLastPayAllowance.IS_PAY_MONTHLY.Trim() == "F" && CYCLE != "M")
                        TableLastPayAllowance.MoveNext();
                    else if (TableLastPayAllowance.IS_PAY_MONTHLY.Trim() == "T" && CYCLE != "E")
                        TableLastPayAllowance.MoveNext();
                    else if (TableLastPayAllowance.IS_PAY_MONTHLY.Trim() == "S" && CYCLE != "S")
                        TableLastPayAllowance.MoveNext();
                    else
                    {
                        TableAllowance.ClearDataSet();
                        if (TableAllowance.LoadByKey(TableLastPayAllowance.ALLOW_CODE.Trim(), PERIOD.Substring(0, 4)) == true)
                        {
                            // Each qualifying row runs a full ProcessAllowance pass over every
                            // allowance row, so three qualifying rows mean three passes, each in
                            // last-payment mode until its first posting.
                            ProcessEffectiveByLastPaymentDate = true;
                            ProcessAllowance(false);
                        }
                        TableLastPayAllowance.MoveNext();
                    }
                }
            }
            TableLastPayAllowance = null;
        }

        /// <summary>
        /// Allowance code of the mid-month advance. ProcessAllowance skips it in E and, when it
        /// equals @$ADVMTH, reverses the M-cycle advances after the loop.
        /// </summary>
        public string MidAdvance = "";

        /// <summary>
        /// Switches DoProrateAllowance to the new proration: in E it returns the prorated amount
        /// minus the full one, and in M it uses the first-half working days.
        /// </summary>
        public bool IsUsingNewProratedFormula = false;

        /// <summary>
        /// Divisor for formula 12 in DoProrateAllowance and for code 12 in ProrateHireTerminate.
        /// The default 0 leaves formula 12 unprorated.
        /// </summary>
        public double DAYS_PER_USER = 0.00;
    }
}
