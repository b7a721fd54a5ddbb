/*
 * Holds the per-run state of a payroll calculation object and the constructors that prepare it
 * before any processing. Field initializers give flags, rates, counters and lists their starting
 * values. Two initializers also read application settings, so the history table name and the merge
 * flag are fixed when each instance is created. Every parameterized constructor first chains to
 * the parameterless one, which builds the empty in-memory result tables and zeroes the timing
 * spans. It then resolves period and cycle and either opens a new SQL Server connection or adopts
 * a caller's connection and transaction. Three helpers wrap a column expression with the encrypt
 * or decrypt text from Query whenever ISENCRYPT is "T".
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Text;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollScript;
using System.Web.UI.WebControls;

namespace Lorrerex.PayrollCore.Core
{
    public partial class PAYROLL_MAIN
    {
        #region "custom field"
        /// <summary>
        /// Public counter that starts at zero for each new instance, so a fresh object always
        /// begins with no processed count.
        /// </summary>
        public int ActualProcessEmpNo = 0;
        /// <summary>
        /// DateTime.Parse uses the current culture, but with day and month both "01" the string
        /// reads as 1 January 1900 under day-first and month-first cultures alike, so this value
        /// does not shift with the server's regional settings.
        /// </summary>
        private DateTime DEFAULT_DATE = DateTime.Parse("01/01/1900");
        #region "Bonus Income Data"
       
     
        /// <summary>
        /// The empty string here and the null row below are the starting state, so code reading
        /// them must accept "" and null as the not-yet-loaded case.
        /// </summary>
        public string BonusByFormula = "";
        public DataRow drBonusByFormula = null;
        #endregion
        #region "Annual Leave Encash"
        /// <summary>
        /// The annual leave encash fields start as empty strings and zero rather than null, so
        /// string comparisons against them work without a null check before any value is loaded.
        /// </summary>
        private string _ENCASH_EMP_NO = String.Empty;
        private int _ENCASH_ID = 0;
        private string _ALEncashCode = String.Empty;
        private string _ALEncahsMethod = String.Empty;
        private string _ALServicePoint = String.Empty;
        private string _ALPaymentMethod = String.Empty;
        private string _ALEncashAmtOrPer = String.Empty;
        /// <summary>
        /// Held as a double, so fractional day counts such as 0.5 can be stored without rounding.
        /// </summary>
        private double _ALNoOfDay = 0;
        private string _ALPayPeriod = String.Empty;

        #endregion
        #region "Incoming transfer payroll"
        private string _TransferByPeriodAndCycle = string.Empty;//if not empty skip finding next cycle, 
        private string _LEAVE_SCHEME = string.Empty;
       
        public bool RunScript = false;//skip running script when wrtie file at manage payroll
        public string ProcessFrom = string.Empty;//write to disk VB-fixed, C#-excel

        #endregion
        #region "TransferClaim"
        public string TransferClaim = String.Empty;
        public bool TransferClaimProrateAllowance = false;
        #endregion
        #region "Recurring Nego Salary Adjust"
        /// <summary>
        /// Starts at zero per instance; a negative value would only appear once processing code
        /// assigns one.
        /// </summary>
        private double NegativeAWWage = 0;

        #endregion
        #endregion
        /// <summary>
        /// new DateTime() is DateTime.MinValue (year 1), not the 1900 value in DEFAULT_DATE; the
        /// same holds for _PayEffDate and CHANGE_DATE, so comparing these unset values against
        /// DEFAULT_DATE does not find them equal.
        /// </summary>
        DateTime logMain = new DateTime();



        /// <summary>
        /// Several switches in this class are strings starting at "F" rather than bools; the one
        /// string-flag test in this file, on ISENCRYPT, compares case-sensitively with "T", so
        /// under that convention values like "t" or "true" count as off.
        /// </summary>
        private string _MIDMONTH_SDF = "F";

        #region "Bug fix"
        private bool _RELOADBASIC = false;
        private string _BUNIONCODE = "";
        private int _PROCESSEDONETIME = 0;
        #endregion
        #region "Opening advance"
        private bool _TRANSFERBASIC = false;
        #endregion
        /// <summary>
        /// These bool switches all start false, so each option they guard is off until processing
        /// code turns it on.
        /// </summary>
        private bool _KEEP_USER_NPL = false;
        private bool _IS_CUSTOM_COMPANY_OT_CAPPING =false;
        private bool _FULL_CASUAL_PAYROLL = false;
        private double _FIX_ALLOWANCE_SUBNPLAMT = 0;
        private bool _IS_USE_EMPLOYEE_WORKINGHOURS = false;
        public string EmployerCpfRefExisting = string.Empty;
        public double TOTALSHIFTSUBJ_GRP = 0;

        private bool _CHECK_EXCLUDE_ZEROPAY = false;//Feature Request FR20151102-002_S
        private string _IS_SOLREVEL_CUSTOMIZE = "";
        private string _SOLREVEL_CUSTOMIZE_CODE = "";
        #region Feature Request FR20151102-002_S
        private string _IS_ADJ_BASIC = "F";
        #endregion Feature Request FR20151102-002_E

        /// <summary>
        /// Starts at 1 rather than 0, the value that leaves an amount unchanged when it is
        /// multiplied or divided by it; a 0 here would zero out a product or make a double division
        /// yield infinity or NaN.
        /// </summary>
        private double _NEXRATE_LOCAL = 1;
        private string _IS_MULTI_CURRENCY = "";//Feature Request FR20201202
        private string _CUSTOMIZE_COMPANY = String.Empty;
        private double _DAYS_PER_USER = 0; //Feature Request FR20160211-017_S
        private string _WEEKLY_PAYROLL_CUSTOM = String.Empty;
       
        private bool _Is_Found_Basic = false;
        private bool _Is_Found_Basic_Now = false;
        private bool _NEW_MODIFY_PAGE = false;

        /// <summary>
        /// Of all the bool fields declared in this file, this is the only one that starts true.
        /// </summary>
        private bool _IS_PROCESS = true;
        public string _CPF_BORNED_BY_ER = string.Empty;
        public string _CPF_BORNED_BY_EE = string.Empty;
     
        //new condition-CPF-DO SPEED UP.
        private bool _DO_SPEED_UP_CPF = false;
        private string _LoginCompany = String.Empty;
        private string _EmploymentType = String.Empty;
        private string _DeptMapField = String.Empty;
        private double _EmpLieuBalance = 0;
        #region "Worker Type"

        private string _WORKER_TYPE = string.Empty;

        #endregion
        #region Annual Increment_S
        private bool _IsIncrementThisMonth = false;
        /// <summary>
        /// Like logMain, this starts at DateTime.MinValue until assigned.
        /// </summary>
        private DateTime _PayEffDate = new DateTime();
        #endregion
        #region reserve basic
        public bool IsSkipTransactionInProcess = false;
        #endregion
        #region Terminate employee
        private bool _IsDisMissal = false;

        #endregion
        //2017 Aug 1 Requirement - Multi Currency payment for OT Customize 27 - start
        public string IsOtFormulaCustomize = "";
        //2017 Aug 1 Requirement - Multi Currency payment for OT Customize 27 - end

        #region ACTUAL_FUND_LEVY
        private string _ACTUAL_FUND_LEVY = string.Empty;
        private string _ComputeActualFundVol = "";
        #endregion

        private string _IsCurrencyPO = String.Empty;
        private string OCCUPATIONCODE = String.Empty;
        private bool ISNPL = false;

        #region Custom - IsMultiCurrencySplit
        private string IsMultiCurrencySplit = "";
        #endregion

        #region Custom - 20170925002
        /// <summary>
        /// Public doubles starting at zero, so they can be read from outside before any computation
        /// fills them.
        /// </summary>
        public double FCPFWAGE = 0;
        public double FCPFAWWAGE = 0;
        public double FCPFOWWAGE = 0;

        /// <summary>
        /// Also starts at 1, the neutral value for multiplying or dividing amounts, matching
        /// _NEXRATE_LOCAL.
        /// </summary>
        private double _EXCHANGE_RATE = 1;
        #endregion

        /// <summary>
        /// Amount and advance code start at zero and empty.
        /// </summary>
        private double _AMOUNT = 0;
        private string _ADVANCE_CODE = string.Empty;
        /// <summary>
        /// Five deduction code slots held as separate fields, each an empty string until assigned.
        /// </summary>
        private string _DEDUCT_CODE1 = String.Empty;
        private string _DEDUCT_CODE2 = String.Empty;
        private string _DEDUCT_CODE3 = String.Empty;
        private string _DEDUCT_CODE4 = String.Empty;
        private string _DEDUCT_CODE5 = String.Empty;

        private string TENURE_SERV = String.Empty;
        #region variable - Lorrerex Solution test
        /// <summary>
        /// Unlike most string fields here this one starts as "0", not empty, so a test against ""
        /// does not match its default.
        /// </summary>
        public string IsTimesSolution = "0";
        #endregion

        #region variable - Bank amount not tallying with the nett wage
        public string BankAmountNotTally = string.Empty;
        #endregion

        #region variable - Requirement on Grosswage for Allowances  2017 05 27
        public double dGrossRateAllowance = 0;
        #endregion

        #region Custom - Import Income in Breakdown 1,2,3,4,5 - start
        /// <summary>
        /// Declared as int, so only whole numbers can be stored here.
        /// </summary>
        public int PUBLIC_HOLIDAY = 0;
        #endregion
        #region Custom - Import Income in Breakdown 1,2,3,4,5
        bool importBreakDown = false;
        #endregion

        #region Custom - Employee Welfare Benefit
        /// <summary>
        /// These two are decimal while most amounts in this class are double; C# has no implicit
        /// conversion between the two, so mixing them in arithmetic needs an explicit cast.
        /// </summary>
        public decimal DIS_CAPP = 0;
        public decimal DIS_REIMBUST = 0;
        public bool IsStaffDiscount = false;

        #endregion
        #region Custom - Method ClearSpecial logic hard code
        bool bClearSpecial = false;
        #endregion
        #region For Customization - Bonus
        bool IsBonusIsZeroAmount = false;
        #endregion
        #region For Customize -- npl rate type
        private string NPL_RATE_TYPE = string.Empty;
        #endregion
        #region For Customize - Week off shift
        /// <summary>
        /// Week-off shift frequency totals, each a double starting at zero.
        /// </summary>
        private double NTOTAL_OT_FREQ = 0;
        private double NTOTAL_RD_REQ = 0;
        private double NTOTAL_SHIFTALLOWANCE_FREQ = 0;
        private double NTOTAL_NPL_FREQ = 0;
        private double NTOTAL_ABSENT_FREQ = 0;
        #endregion
        #region CPF variable for OT, RD
        /// <summary>
        /// CPF counterparts kept apart from the frequency totals above, so each set can hold
        /// different values; all start at zero.
        /// </summary>
        private double CpfNTOTAL_OT = 0;
        private double CpfNTOTAL_RD = 0;
        private double CpfNTOTAL_SHIFTALLOWANCE = 0;
        private double CpfNTOTAL_NPL = 0;
        #endregion Cpf variable for OT

        #region variable for - service days
        /// <summary>
        /// Both service day counters are ints, so fractional days are not representable here.
        /// </summary>
        public int SERVICE_DAY = 0;
        public int LESS_LEAVE_TAKEN = 0;
        #endregion

        #region variable for - income data
        public string ProcessIncomeData = string.Empty;
        #endregion

        #region variable - Requirement - add code to the casual trigger recurring
        private string CasualTriggerRecurring = "";
        #endregion

        #region variable - Internal - for Customize
        
        public string FormulaRateCode = string.Empty;
        private string ClaimProcessCycle = "";

        #endregion

        #region Condition Query/HF Transaction for speed up
        public string VariableServiceCode = string.Empty;
        #endregion
        #region New_OT_based_on_timesheet
        // New_OT_based_on_timesheet_S
        bool bProcessLeaveByPayPeriod = false;// not to use Daynamic Applicable Leave Period 2015
        // New_OT_based_on_timesheet_E

        #endregion
        #region P_HTRX Tbale
        #region Tirgger 2019 03 01 - Optimize speed and approval to go live to apply Daynamic
        private string tablename = (ConfigurationManager.AppSettings["TriggerTurboProcess"] != null && ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1") ? "P_HTRX_TRAX" : "P_HTRX"; 
        #endregion
        #endregion

        #region Custom bln_leaveallow - Skip recurring load for 850 - Management Associate Programme - *overwrite
        /// <summary>
        /// Both lists are created empty with the object, so code can call Add or iterate them
        /// without a null check; nothing in this file clears them again.
        /// </summary>
        private List<string> SkipRecurringPorcess = new List<string>();
        private List<_P_HTRX> overwriteRecurringAllowanceList = new List<_P_HTRX>();
        #endregion
        #region customization of Merger Lorrerex Solution
        /// <summary>
        /// MergeVersion is "1" only when MergeLorrerexSolution is exactly "1"; otherwise it is "0".
        /// It is read once, when the object is created.
        /// </summary>
        private string MergeVersion = (ConfigurationManager.AppSettings["MergeLorrerexSolution"] != null && ConfigurationManager.AppSettings["MergeLorrerexSolution"] == "1") ? "1": "0";
        #endregion
        #region Custom - Import Income in Breakdown 1,2,3,4,5
        private string RoundToNearestDollar = string.Empty;
        private string OTALLWCODE = string.Empty;
        private string Is_Fix_OT = "F";
        private DateTime CHANGE_DATE = new DateTime();
        private string OLD_LEAVE_SCHEME = string.Empty;
        #endregion
        #region bln_IsComputeBasic
        private string IsComputeBasic = string.Empty;
        #endregion
        #region S20200923002_New Feature "Import Basic In Frequency and Drop Cent"
        private double ImportBasicFrequency = 0;
        /// <summary>
        /// Created with no columns; code must add columns or replace the table before storing rows
        /// in it.
        /// </summary>
        DataTable dtDropCent = new DataTable();
        #endregion
        #region contract worker cpf
        private bool ProcessOtherCode = false;
        #endregion

        #region NPL Cycle

        private string NplCycle = "";

        #endregion
        #region variable for freerunning
        private string WeeklyAdHoc = "";

        #endregion

        #region bln_Pro_Lev_Com_Def
        /// <summary>
        /// Nine double accumulators, three SubjectTo values and six SalaryComponent values in plain
        /// and _L forms, each starting at zero.
        /// </summary>
        private double SubjectToOverTime_L = 0;
        private double SubjectToNoPayLeave_L = 0;
        private double SubJectToGrp_L = 0;
        private double SalaryComponentLeave = 0;
        private double SalaryComponentOverTime = 0;
        private double SalaryComponentGrp = 0;
        private double SalaryComponentLeave_L = 0;
        private double SalaryComponentOverTime_L = 0;
        private double SalaryComponentGrp_L = 0;
        #endregion
        #region Open Advance Prorate By Days
        private string MidAdvance = "";
        #endregion
        #region variable - Pish Existing Table
        private string PhEncash = string.Empty;
        #endregion
        #region CPF for Special Situations
        private string EncahsAdjustType = "";
        #endregion
        #region prorate Allw for transfer claim customize
        private string ProrateAllw = "";
        #endregion
        #region custom for epf company cycle
        public string LumpSumEeAndEr = "";
        #endregion
        #region Responder
        public string ResponderComment = "";
        /// <summary>
        /// Created empty with the object, so Add and enumeration work immediately without a null
        /// check.
        /// </summary>
        public List<ModifyRecord> listObj = new List<ModifyRecord>();
        #endregion
        private bool IsTransfer = false;
        private int RecuringNo = 0;
        /// <summary>
        /// Builds only the empty table schemas and zeroed timers; it opens no connection, and every
        /// other constructor runs it first through : this(), so the tables exist before any
        /// connection is made.
        /// </summary>
        public PAYROLL_MAIN()
        {
            #region BASIC
            // System.Type.GetType("System.String") resolves to the same Type as typeof(string).
            // Code, name and fund class are strings, HIREDDATE is DateTime, and every money and
            // count column is Double, so values stored in them must convert to double.
            _BASICTABLE = new DataTable();
            _BASICTABLE.Columns.Add("EMPCODE", System.Type.GetType("System.String"));
            _BASICTABLE.Columns.Add("EMPNAME", System.Type.GetType("System.String"));
            _BASICTABLE.Columns.Add("AGE", System.Type.GetType("System.Double"));
            _BASICTABLE.Columns.Add("HIREDDATE", System.Type.GetType("System.DateTime"));
            _BASICTABLE.Columns.Add("FUNDCLASS", System.Type.GetType("System.String"));
            _BASICTABLE.Columns.Add("BASIC", System.Type.GetType("System.Double"));
            _BASICTABLE.Columns.Add("DAILYRATE", System.Type.GetType("System.Double"));
            _BASICTABLE.Columns.Add("HOURLYRATE", System.Type.GetType("System.Double"));
            _BASICTABLE.Columns.Add("ALLOWANCES", System.Type.GetType("System.Double"));
            _BASICTABLE.Columns.Add("DEDUCTION", System.Type.GetType("System.Double"));
            _BASICTABLE.Columns.Add("SHIFT", System.Type.GetType("System.Double"));
            _BASICTABLE.Columns.Add("OVERTIME", System.Type.GetType("System.Double"));
            _BASICTABLE.Columns.Add("RESTDAY", System.Type.GetType("System.Double"));
            _BASICTABLE.Columns.Add("GROSSWAGE", System.Type.GetType("System.Double"));
            _BASICTABLE.Columns.Add("CPFWAGE", System.Type.GetType("System.Double"));
            _BASICTABLE.Columns.Add("CPFEMPLOYEE", System.Type.GetType("System.Double"));
            _BASICTABLE.Columns.Add("CPFEMPLOYER", System.Type.GetType("System.Double"));
            _BASICTABLE.Columns.Add("FWL", System.Type.GetType("System.Double"));
            _BASICTABLE.Columns.Add("SDF", System.Type.GetType("System.Double"));
            _BASICTABLE.Columns.Add("CFUND", System.Type.GetType("System.Double"));
            _BASICTABLE.Columns.Add("NETWAGE", System.Type.GetType("System.Double"));
            _BASICTABLE.Columns.Add("TOTALNPL", System.Type.GetType("System.Double"));
            #endregion
            #region PERFORMANCE
            // The only table here given a name, "PERFORMANCE1"; both columns are strings, so any
            // timing or count must be formatted as text before it is added as a row.
            _PERFORMANCE = new DataTable("PERFORMANCE1");
            _PERFORMANCE.Columns.Add("PERFTITLE", System.Type.GetType("System.String"));
            _PERFORMANCE.Columns.Add("PERFVALUE", System.Type.GetType("System.String"));
            #endregion
            #region time spend for sp
            // Each TimeSpan starts at zero, so adding elapsed durations to these accumulates a
            // total from a clean start.
            TOTALINITIALIZATION= new TimeSpan();
            TOTALBASIC= new TimeSpan();
            CALCNPLOTGRP= new TimeSpan();
            B4PAYTRX= new TimeSpan();
            TOTALCPF= new TimeSpan();
            TOTALGRP= new TimeSpan();
            TOTALALLOW= new TimeSpan();
            TOTALLEAVE= new TimeSpan();
            TOTALOT= new TimeSpan();
           #endregion
            #region TEMP_RESULTS
            // The totals table uses Double columns, unlike the detail tables below, which store
            // every value as a string.
            _TEMP_RESULTS = new DataTable();
            _TEMP_RESULTS.Columns.Add("TOTALALLOWANCE", System.Type.GetType("System.Double"));
            _TEMP_RESULTS.Columns.Add("TOTALDEDUCTION", System.Type.GetType("System.Double"));
            _TEMP_RESULTS.Columns.Add("CPFEMPLOYEE", System.Type.GetType("System.Double"));
            _TEMP_RESULTS.Columns.Add("CPFEMPLOYER", System.Type.GetType("System.Double"));
            _TEMP_RESULTS.Columns.Add("FWL", System.Type.GetType("System.Double"));
            _TEMP_RESULTS.Columns.Add("SDF", System.Type.GetType("System.Double"));
            _TEMP_RESULTS.Columns.Add("GROSSWAGE", System.Type.GetType("System.Double"));
            _TEMP_RESULTS.Columns.Add("CPFWAGE", System.Type.GetType("System.Double"));
            _TEMP_RESULTS.Columns.Add("NETTWAGE", System.Type.GetType("System.Double"));
            _TEMP_RESULTS.Columns.Add("TOTALBONUS", System.Type.GetType("System.Double"));
            #region Release 800.2.2 - Generic findings and observation matter - Job_TimeTableItem.cs_S
            // The five detail tables store every column, including RATE, FREQUENCY and AMT_EE, as
            // strings, so numbers must be formatted on the way in and parsed back out. All five
            // share ID, PAYCODE, RATE, FREQUENCY, AMT_EE, OLDVALUE, LASTOP and ROWSTATE; only this
            // one also has TABLETYPE.
            _TEMP_RESULTS_NPLABSENT = new DataTable();
            _TEMP_RESULTS_NPLABSENT.Columns.Add("ID", System.Type.GetType("System.String"));
            _TEMP_RESULTS_NPLABSENT.Columns.Add("PAYCODE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_NPLABSENT.Columns.Add("RATE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_NPLABSENT.Columns.Add("FREQUENCY", System.Type.GetType("System.String"));
            _TEMP_RESULTS_NPLABSENT.Columns.Add("AMT_EE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_NPLABSENT.Columns.Add("TABLETYPE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_NPLABSENT.Columns.Add("OLDVALUE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_NPLABSENT.Columns.Add("LASTOP", System.Type.GetType("System.String"));
            _TEMP_RESULTS_NPLABSENT.Columns.Add("ROWSTATE", System.Type.GetType("System.String"));

            // Overtime detail uses the eight shared columns with no extras.
            _TEMP_RESULTS_OT = new DataTable();
            _TEMP_RESULTS_OT.Columns.Add("ID", System.Type.GetType("System.String"));
            _TEMP_RESULTS_OT.Columns.Add("PAYCODE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_OT.Columns.Add("RATE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_OT.Columns.Add("FREQUENCY", System.Type.GetType("System.String"));
            _TEMP_RESULTS_OT.Columns.Add("AMT_EE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_OT.Columns.Add("OLDVALUE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_OT.Columns.Add("LASTOP", System.Type.GetType("System.String"));
            _TEMP_RESULTS_OT.Columns.Add("ROWSTATE", System.Type.GetType("System.String"));

            // The allowance table adds DESCRIPTION, DAILYRATE, HOURLYRATE, FCURR_CODE,
            // EXCHANGE_RATE, FAMOUNT_EE, HOURLY and NO to the shared columns, so it can hold an
            // amount in AMT_EE and a second amount in FAMOUNT_EE along with the currency code and
            // exchange rate on one row.
            _TEMP_RESULTS_ALLOWANCE = new DataTable();
            _TEMP_RESULTS_ALLOWANCE.Columns.Add("ID", System.Type.GetType("System.String"));
            _TEMP_RESULTS_ALLOWANCE.Columns.Add("PAYCODE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_ALLOWANCE.Columns.Add("DESCRIPTION", System.Type.GetType("System.String"));
            _TEMP_RESULTS_ALLOWANCE.Columns.Add("RATE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_ALLOWANCE.Columns.Add("DAILYRATE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_ALLOWANCE.Columns.Add("HOURLYRATE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_ALLOWANCE.Columns.Add("FREQUENCY", System.Type.GetType("System.String"));
            _TEMP_RESULTS_ALLOWANCE.Columns.Add("FCURR_CODE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_ALLOWANCE.Columns.Add("EXCHANGE_RATE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_ALLOWANCE.Columns.Add("AMT_EE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_ALLOWANCE.Columns.Add("FAMOUNT_EE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_ALLOWANCE.Columns.Add("HOURLY", System.Type.GetType("System.String"));
            _TEMP_RESULTS_ALLOWANCE.Columns.Add("NO", System.Type.GetType("System.String"));
            _TEMP_RESULTS_ALLOWANCE.Columns.Add("OLDVALUE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_ALLOWANCE.Columns.Add("LASTOP", System.Type.GetType("System.String"));
            _TEMP_RESULTS_ALLOWANCE.Columns.Add("ROWSTATE", System.Type.GetType("System.String"));

            // Rest day detail has the same eight columns as the overtime table.
            _TEMP_RESULTS_RESTDAY = new DataTable();
            _TEMP_RESULTS_RESTDAY.Columns.Add("ID", System.Type.GetType("System.String"));
            _TEMP_RESULTS_RESTDAY.Columns.Add("PAYCODE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_RESTDAY.Columns.Add("RATE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_RESTDAY.Columns.Add("FREQUENCY", System.Type.GetType("System.String"));
            _TEMP_RESULTS_RESTDAY.Columns.Add("AMT_EE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_RESTDAY.Columns.Add("OLDVALUE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_RESTDAY.Columns.Add("LASTOP", System.Type.GetType("System.String"));
            _TEMP_RESULTS_RESTDAY.Columns.Add("ROWSTATE", System.Type.GetType("System.String"));

            // Shift detail also has the same eight columns as the overtime table.
            _TEMP_RESULTS_SHIFT = new DataTable();
            _TEMP_RESULTS_SHIFT.Columns.Add("ID", System.Type.GetType("System.String"));
            _TEMP_RESULTS_SHIFT.Columns.Add("PAYCODE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_SHIFT.Columns.Add("RATE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_SHIFT.Columns.Add("FREQUENCY", System.Type.GetType("System.String"));
            _TEMP_RESULTS_SHIFT.Columns.Add("AMT_EE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_SHIFT.Columns.Add("OLDVALUE", System.Type.GetType("System.String"));
            _TEMP_RESULTS_SHIFT.Columns.Add("LASTOP", System.Type.GetType("System.String"));
            _TEMP_RESULTS_SHIFT.Columns.Add("ROWSTATE", System.Type.GetType("System.String"));
            #endregion  Release 800.2.2 - Generic findings and observation matter - Job_TimeTableItem.cs_E


            #endregion

        }
        
        /// <summary>
        /// Opens its own connection, taking database, server, user and password all from the
        /// SqlDatabase, SqlServer, SqlUser and SqlPassword application settings.
        /// </summary>
        public PAYROLL_MAIN(string PERIOD,string CYCLE)
            : this()
        {

            // The "" test runs first and cannot throw, because == on strings accepts null; a null
            // or empty PERIOD falls back to the fixed default period string, while whitespace such
            // as " " is kept as given.
            if (PERIOD == "" || PERIOD == null) this._PERIOD = "200905";
            else this._PERIOD = PERIOD;
            // A null or empty cycle becomes "E"; any other value, including whitespace, is kept
            // unchanged.
            if (CYCLE == "" || CYCLE == null) this._CYCLE = "E";
            else this._CYCLE = CYCLE;
            // The AppSettings indexer returns null for a missing key, and calling ToString on that
            // throws NullReferenceException, so a missing setting stops the constructor before any
            // connection is attempted.
            this._DBNAME = ConfigurationManager.AppSettings["SqlDatabase"].ToString();
            this._SVNAME = ConfigurationManager.AppSettings["SqlServer"].ToString();
            this._USERID = ConfigurationManager.AppSettings["SqlUser"].ToString();
            this._PASSWD = ConfigurationManager.AppSettings["SqlPassword"].ToString();
            // The source type is set to MSSQL before OpenDB is called; the final argument 1 is
            // passed through unchanged from this call.
            DBCONNECT = new myDBConnect();
            DBCONNECT.IDBSOURCE = myDBConnect.DBSOURCE.MSSQL;
            // OpenDB is given the values through the SVNAME, DBNAME, USERID and PASSWD members
            // rather than directly from the fields assigned just above.
            DBCONNECT.OpenDB(this.SVNAME, this.DBNAME, this.USERID, this.PASSWD, 1);
            // Read only after OpenDB returns, so CONNECTIONS takes whatever connection that call
            // left in ActiveConnection.
            this.CONNECTIONS = DBCONNECT.ActiveConnection;

        }
        /// <summary>
        /// Same sequence as the two-argument constructor, except the database name comes from the
        /// argument while server, user and password still come from application settings.
        /// </summary>
        public PAYROLL_MAIN(string PERIOD, string CYCLE, string DBNAME)
            : this()
        {

            if (PERIOD == "" || PERIOD == null) this._PERIOD = "200905";
            else this._PERIOD = PERIOD;
            if (CYCLE == "" || CYCLE == null) this._CYCLE = "E";
            else this._CYCLE = CYCLE;
            // The database name is used exactly as passed, with no empty or null fallback, unlike
            // period and cycle.
            this._DBNAME = DBNAME;
            this._SVNAME = ConfigurationManager.AppSettings["SqlServer"].ToString();
            this._USERID = ConfigurationManager.AppSettings["SqlUser"].ToString();
            this._PASSWD = ConfigurationManager.AppSettings["SqlPassword"].ToString();
            DBCONNECT = new myDBConnect();
            DBCONNECT.IDBSOURCE = myDBConnect.DBSOURCE.MSSQL;
            DBCONNECT.OpenDB(this.SVNAME, this.DBNAME, this.USERID, this.PASSWD, 1);
            this.CONNECTIONS = DBCONNECT.ActiveConnection;
        }
        /// <summary>
        /// Adopts an existing connection and transaction instead of building one from settings; it
        /// never assigns _DBNAME, _SVNAME, _USERID or _PASSWD, so those keep their prior values.
        /// </summary>
        public PAYROLL_MAIN(string PERIOD, string CYCLE, DbConnect Dbconn)
            : this()
        {

            if (PERIOD == "" || PERIOD == null) this._PERIOD = "200905";
            else this._PERIOD = PERIOD;
            if (CYCLE == "" || CYCLE == null) this._CYCLE = "E";
            else this._CYCLE = CYCLE;
            // A new myDBConnect is still created, but it is given the caller's connection object
            // rather than opening one from credentials.
            DBCONNECT = new myDBConnect();
            this.DBCONNECT.IDBSOURCE = myDBConnect.DBSOURCE.MSSQL;
            // CONNECTIONS and DBCONNECT.dbConn both point at the caller's connection before
            // OpenDB(Dbconn) runs.
            CONNECTIONS = Dbconn.dbConn;  //OVERLOAD OLD FASHION CONN
            DBCONNECT.dbConn = Dbconn.dbConn;
            // OpenDB here receives the whole DbConnect rather than the server, database, user and
            // password strings.
            DBCONNECT.OpenDB(Dbconn);
            // The transaction is assigned after OpenDB(Dbconn), so DBCONNECT ends up holding the
            // caller's transaction whatever that call set, and TRANSACTIONS refers to the same
            // object.
            DBCONNECT.dbTrans = Dbconn.dbTrans;
            TRANSACTIONS = Dbconn.dbTrans;
        }

        /// <summary>
        /// Takes every connection value from arguments, so no application settings are read; the ID
        /// argument is stored as the password.
        /// </summary>
        public PAYROLL_MAIN(string PERIOD, string CYCLE, string DBNAME, string USER, string ID, string SERVER)
            : this()
        {

            if (PERIOD == "" || PERIOD == null) this._PERIOD = "200905";
            else this._PERIOD = PERIOD;
            if (CYCLE == "" || CYCLE == null) this._CYCLE = "E";
            else this._CYCLE = CYCLE;
            this._DBNAME = DBNAME;
            // Server, user and password come straight from the arguments, with no fallback when
            // they are empty or null.
            this._SVNAME = SERVER;
            this._USERID = USER;
            this._PASSWD = ID;
            DBCONNECT = new myDBConnect();
            DBCONNECT.IDBSOURCE = myDBConnect.DBSOURCE.MSSQL;
            DBCONNECT.OpenDB(this.SVNAME, this.DBNAME, this.USERID, this.PASSWD, 1);
            this.CONNECTIONS = DBCONNECT.ActiveConnection;
        }

        /// <summary>
        /// Returns the column text to place in SQL: when ISENCRYPT is "T", IsSelect chooses a
        /// decrypt wrapper for reading and an encrypt wrapper for saving; otherwise the column
        /// comes back unchanged.
        /// </summary>
        public string DoEncryptDecrypt(string column, bool IsSelect)
        {
            #region Save/Select
            // The comparison is case-sensitive and exact, so "t", null or any other value leaves
            // the column untouched.
            if (ISENCRYPT == "T")
            {
                // On select, the decrypt expression is followed directly by the original column
                // text, with no separator added by this code; for example "AMT" with ISENCRYPT "T"
                // becomes Query.Decrypt("AMT", "T") followed by "AMT". On save, only the
                // Query.Encrypt expression is returned.
                string encrypt_column = ((IsSelect) ? (Query.Decrypt(column, ISENCRYPT) + column) : Query.Encrypt(column, ISENCRYPT));
                column = encrypt_column;
                return encrypt_column;
            }
            else
            {
                // Plain text path: the same string that came in is returned, whatever IsSelect is.
                return column;
            }
            #endregion
        }
        /// <summary>
        /// Applies the same decrypt as the select branch of DoEncryptDecrypt but appends nothing
        /// after it, so any alias or prefix in the column text the caller passes stays inside the
        /// wrapped expression.
        /// </summary>
        public string DoEncryptDecryptWithAlias(string column)
        {
            #region Select/Join with Alias
            // With ISENCRYPT "T", "A.AMT" becomes Query.Decrypt("A.AMT", "T"); with any other
            // value "A.AMT" is returned as is.
            string encrypt_column = ((ISENCRYPT == "T") ? Query.Decrypt(column, ISENCRYPT) : column);
            column = encrypt_column;
            return encrypt_column;
            #endregion
        }
        /// <summary>
        /// Same logic as DoEncryptDecryptWithAlias, line for line, so a change made to one is not
        /// picked up by the other.
        /// </summary>
        public string DoSumDecrypt(string column)
        {
            #region Sum Column
            // The result is the bare decrypt expression; any aggregate such as SUM must be placed
            // around it by the caller, since this method adds none.
            string encrypt_column = ((ISENCRYPT == "T") ? Query.Decrypt(column, ISENCRYPT) : column);
            column = encrypt_column;
            return encrypt_column;
            #endregion
        }
      

 
    }
}
