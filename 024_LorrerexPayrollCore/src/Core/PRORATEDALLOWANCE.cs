/*
 * Recomputes the allowance rows of one employee's pay transaction for a period and cycle,
 * prorating each amount by leave, hire and termination dates, allowance dates and a day-count
 * formula, and saves it with its currency amounts. GeneratePayTransaction decides from the
 * transaction type and Com's last-payment status whether RecalculateAllowance runs; that walks the
 * _P_DTRXAW rows and sends each code to BackPayCalcuate, ProrateAllowance or the ID-based
 * DoProrateAllowance. ProrateAllowance loads the allowance record into shared date fields, gates
 * on CheckEntitle, prorates, writes through UpdateAllowance and may add back pay. Results pass
 * through fields such as NAMT1, NDAY and NDAYTAKEN, so call order matters, and Com must be set
 * first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.PayrollScript.Core;

namespace Lorrerex.PayrollCore.Core
{
    /// <summary>
    /// Holds one employee's payroll context (period, cycle, staff type, dates, currency and company
    /// flags), set through properties, plus working fields that one allowance calculation fills and
    /// the next overwrites. An instance therefore processes its codes one at a time, and a value
    /// left by one code is still present when the next code starts.
    /// </summary>
    public class PRORATEDALLOWANCE
    {
        /// <summary>
        /// Rounding and date helper. It is created on demand, replaced by GeneratePayTransaction
        /// and before each rounding block, and set to null at the end of UpdateBackAllowance, so
        /// code that runs after that must create it again before use.
        /// </summary>
        public Lorrerex.PayrollCore.Lib.Library lib;
        /// <summary>
        /// Period calculator shared with the caller. Its cross-period dates, half-cycle counts,
        /// NDAYS, LAST_PAYMENT_DATE and customization values feed most branches here. Loops that
        /// call CalculateCrossPeriods for other periods end with a call for PERIOD, so the last
        /// computation left in it is for the current period.
        /// </summary>
        public COMPUTATIONS Com;

        /// <summary>
        /// Created at the start of UpdateAllowance and UpdateBackAllowance and cleared at the end
        /// of those methods and of RecalculateAllowance and UpdateEmployerCpfRef; no value is
        /// carried between calls.
        /// </summary>
        protected SCRIPT_MAIN SM;
        /// <summary>
        /// Full allowance amount found by CheckEntitle; CheckEntitle reports entitlement only when
        /// this is nonzero. BackPayFixAllowance prorates each backdated month against it, and the
        /// new semi-monthly formula scales it for the end cycle and for resigned employees in the
        /// mid cycle.
        /// </summary>
        private double NFULLAMT;
        /// <summary>
        /// Leave days counted against the allowance for the period being prorated.
        /// DoProrateAllowance resets it and adds other leave, NSP and the flagged NPL, absent,
        /// annual and sick days; BackPayFixAllowance resets it to the pre-effective-date days for
        /// each backdated month before adding that month's leave.
        /// </summary>
        private double NDAYTAKEN;        
        /// <summary>
        /// Denominator of the proration: base days for the cycle chosen by PRORATE_ALLW_FMLR,
        /// halved for some first-half semi-monthly cases. ProcessProrateByAdditionHandling and
        /// ProcessProrateAmountByLeavePeriodWorkingDays read whatever value the last
        /// DoProrateAllowance call left here.
        /// </summary>
        private double NDAY;
        /// <summary>
        /// Working allowance amount: CheckEntitle sets it to the record amount, DoProrateAllowance
        /// reduces it and returns it, and ProcessProrateAmountByLeavePeriodWorkingDays resets it to
        /// the current amount between leave periods.
        /// </summary>
        private double NAMT1;        
        /// <summary>
        /// Days that reduce the amount: NDAYTAKEN plus the days outside the employment or allowance
        /// window returned by GetTermHireDay. NFORMULADAY − NDAYTAKEN therefore isolates the hire
        /// and termination part, which the deduction-code path uses on its own.
        /// </summary>
        private double NFORMULADAY;
        /// <summary>
        /// First-half and second-half base days. They start from WORKDAYFHALF and WORKDAYSHALF and
        /// fixed formulas replace them, e.g. formula 03 gives 13 and 13; GetTermHireDay receives
        /// them for formulas 01, 05 and 12.
        /// </summary>
        private double NDAYF;
        private double NDAYS;
        /// <summary>
        /// Paycode of the row RecalculateAllowance is on. Several methods take a parameter also
        /// named CODE, which hides this field inside them; GetDailyRatedEmployeeAmount and
        /// ProcessProrateByAdditionHandling read this field directly, so it must hold the code
        /// being processed.
        /// </summary>
        private string CODE;
        /// <summary>
        /// Set by CheckEntitle: true for records whose IS_PAY_MONTHLY is F or W and in some
        /// resignation cases. It picks the half-cycle denominators and decides whether a mid-cycle
        /// run pays anything at all.
        /// </summary>
        private bool ISPAYFIRSTHALF;

        /// <summary>
        /// Month indexes computed as year*12+month by EntitleAllowance for the pay period and the
        /// allowance start and end, so consecutive months differ by one across a year end: month 12
        /// of year Y is 12Y+12 and month 1 of Y+1 is 12Y+13.
        /// </summary>
        private int NPERIOD;
        private int NSTPERIOD;
        private int NEDPERIOD;

        /// <summary>
        /// Start and end year and month of the allowance record, copied by ProrateAllowance and
        /// ProcessBakKutTah before CheckEntitle so EntitleAllowance can compare them with the
        /// period.
        /// </summary>
        private int START_MTH;
        private int START_YEAR;
        private int START_DAY;
        private int END_MTH;
        private int END_YEAR;

        /// <summary>
        /// Sentinel for an empty date; EFFDATE, ENDDATE, HIRED_DATE and TERMINATION_DATE hold it
        /// when not set, and the code compares against it instead of testing for null.
        /// </summary>
        private DateTime DEFAULT_DATE = DateTime.Parse("01/01/1900");
        /// <summary>
        /// Allowance record dates copied from _EMP_ALW. ENDDATE holds the sentinel when the
        /// allowance is open-ended, and BackPayFixAllowance treats the months from EFFDATE up to
        /// STARTDATE as owed back pay.
        /// </summary>
        private DateTime EFFDATE;
        private DateTime ENDDATE;
        private DateTime STARTDATE;
        /// <summary>
        /// Half-cycle base days captured by GetTermHireDay so ProrateHire, ProrateTerminated and
        /// CheckEndTerm use the same values the caller passed in, which may be fixed formula halves
        /// rather than WORKDAYFHALF and WORKDAYSHALF.
        /// </summary>
        private double GTHD_WORKDAYFHALF;
        private double GTHD_WORKDAYSHALF;
        /// <summary>
        /// Earliest effective date of a chain of back-to-back allowance records found by
        /// ContinuityAllowanceProcess; when IS_CONTINUITY_ALLOWANCE is set, the leave filters
        /// ignore leave before this date instead of leave before EFFDATE.
        /// </summary>
        private DateTime CONTINUITY_ALLOWANCE_EFFECTIVE_DATE;

        /// <summary>
        /// NO of the current transaction row; RecalculateAllowance checks it for the back-pay
        /// marker value -722 before choosing a handler.
        /// </summary>
        int iNO = 0;
        /// <summary>
        /// IS_CONTINUITY_ALLOWANCE_CHECKING comes from the is_continuity_allowance setup value and
        /// stays true once set; IS_CONTINUITY_ALLOWANCE is recomputed by every DoProrateAllowance
        /// call.
        /// </summary>
        bool IS_CONTINUITY_ALLOWANCE = false;
        bool IS_CONTINUITY_ALLOWANCE_CHECKING = false;

        /// <summary>
        /// Back-pay parameters exposed as bpplist; RecalculateAllowance searches them by employee
        /// and allowance code.
        /// </summary>
        private List<BackPayParameter> backPayList;

        private _P_DTRXAW _TablePayTrxAllowance;
        public _P_DTRXAW TablePayTrxAllowance
        {
            get { return _TablePayTrxAllowance; }
            set { _TablePayTrxAllowance = value; }
        }

        /// <summary>
        /// Processed NPL leave rows of the employee stored as strings, one per leave date, with the
        /// pay period the date falls in, that period's cross dates and, filled later by
        /// PopulateNPLAllowDates, the allowance window. ProrateAllowance builds it when it is null
        /// or empty, and DoProrateAllowance reads it for cross-month employees.
        /// </summary>
        private DataTable _NPL_TABLE;
        public DataTable NPL_TABLE
        {
            get { return _NPL_TABLE; }
            set { _NPL_TABLE = value; }
        }

        private string _WEEKLY_PAYROLL_CUSTOM = string.Empty;
        public string WEEKLY_PAYROLL_CUSTOM
        {
            get { return _WEEKLY_PAYROLL_CUSTOM; }
            set { _WEEKLY_PAYROLL_CUSTOM = value; }
        }

        private bool _Is_Found_Basic = false;
        public bool Is_Found_Basic
        {
            get { return _Is_Found_Basic; }
            set { _Is_Found_Basic = value; }
        }

        private bool _Is_Found_Basic_Now = false;
        public bool Is_Found_Basic_Now
        {
            get { return _Is_Found_Basic_Now; }
            set { _Is_Found_Basic_Now = value; }
        }

        public string FACTOR_UNIT { get; set; }
        /// <summary>
        /// Trial flag as the character the data-access keys expect: 'T' for a trial run, 'F'
        /// otherwise.
        /// </summary>
        public char TRIAL_RAN
        {
            get
            {
                if (_TRIAL_RUN)
                    return 'T';
                else
                    return 'F';
            }
        }

        //Trial run flag
        private bool _TRIAL_RUN;
        public bool TRIAL_RUN
        {
            get { return _TRIAL_RUN; }
            set { _TRIAL_RUN = value; }
        }
        public string LOCAL_CURR_CODE = string.Empty;
        public string TRANS_CURR_CODE = string.Empty;
        /// <summary>
        /// Exchange rate carried between calls. UpdateAllowance resets it to 1 and may look one up,
        /// and the write methods replace it with the stored row rate when RELOADBASIC is off, so
        /// its value depends on the last row written.
        /// </summary>
        public double NEXRATE = 0;
        /// <summary>
        /// Multiplier applied to FAMOUNT_EE to get CV_AMT_EE when the local and transaction
        /// currencies differ.
        /// </summary>
        public double NEXRATE_LOCAL = 1;
        /// <summary>
        /// A value of "1" makes the row exchange rate come from NEXRATE and, with RELOADBASIC,
        /// converts AMT_EE by that rate after FAMOUNT_EE and CV_AMT_EE have been computed.
        /// </summary>
        public string IsCurrencyPO = string.Empty;
        /// <summary>
        /// "MULTI" makes UpdateAllowance and UpdateBackAllowance look up the rate from the row
        /// currency to FCURR_CODE for PERIOD.
        /// </summary>
        public string IS_MULTI_CURRENCY = string.Empty;
        /// <summary>
        /// Copied onto each SCRIPT_MAIN created in this class.
        /// </summary>
        public string ISENCRYPT = "F";
        public double NALLOWANCE = 0;
        
        //Boolean Value to detect whether to include  script compilation or not.
        private bool _SCRIPT_RUN;
        /// <summary>
        /// When true, formula-coded allowances are written with a zero base by ProrateAllowance,
        /// codes listed in FormulaRateCode are left untouched by UpdateAllowance, and a nonzero
        /// SM.GetValueFromFormulaCode result replaces the computed amount in the write methods.
        /// </summary>
        public bool SCRIPT_RUN
        {
            get { return _SCRIPT_RUN; }
            set { _SCRIPT_RUN = value; }
        }

        //Boolean Value to detect whether to update or insert by codeid
        private bool _RELOADBASIC;
        /// <summary>
        /// When true the write methods overwrite AMT_EE with the computed amount and the currency
        /// with FCURR_CODE, UpdateBackAllowance may insert new rows, and RecalculateAllowance sends
        /// service-point codes to the ID-based overload. When false, stored amounts, currencies and
        /// exchange rates are mostly kept.
        /// </summary>
        public bool RELOADBASIC
        {
            get { return _RELOADBASIC; }
            set { _RELOADBASIC = value; }
        }

        private _ALLOWNCE _ALLOWANCECODES;
        public _ALLOWNCE ALLOWANCECODES
        {
            get { return _ALLOWANCECODES; }
            set { _ALLOWANCECODES = value; }
        }

        //BATCH_GROUP
        private string _BATCH_GROUP;
        public string BATCH_GROUP
        {
            get { return _BATCH_GROUP; }
            set { _BATCH_GROUP = value; }
        }


        private string _DEPARTMENT;
        public string DEPARTMENT
        {
            get { return _DEPARTMENT; }
            set { _DEPARTMENT = value; }
        }

        private string _CATEGORY;
        public string CATEGORY
        {
            get { return _CATEGORY; }
            set { _CATEGORY = value; }
        }

        private string _COSTCENTER;
        public string COSTCENTER
        {
            get { return _COSTCENTER; }
            set { _COSTCENTER = value; }
        }

        private string _FCURR_CODE;
        public string FCURR_CODE
        {
            get { return _FCURR_CODE; }
            set { _FCURR_CODE = value; }
        }

        private string _CP38_CODE;
        public string CP38_CODE
        {
            get { return _CP38_CODE; }
            set { _CP38_CODE = value; }
        }

        private string _HIRE_TERMINATE_PRORATE;
        /// <summary>
        /// A value of "05" makes GetWorkDay count every calendar row in the range instead of only
        /// full and half working days.
        /// </summary>
        public string HIRE_TERMINATE_PRORATE
        {
            get { return _HIRE_TERMINATE_PRORATE; }
            set { _HIRE_TERMINATE_PRORATE = value; }
        }

        private string _PRORATE_ALLW_FMLR;
        /// <summary>
        /// Day-count formula code. In DoProrateAllowance 00, 03, 04, 07 and 08 give fixed bases of
        /// 24, 26, 22, 14 and 30 days, 01 uses working days, 05 calendar days of the month, 12
        /// DAYS_PER_USER and 14 Com.NDAYS. A non-empty CROSS_RATE on the allowance code overrides
        /// it for one call and the original is restored before return.
        /// </summary>
        public string PRORATE_ALLW_FMLR
        {
            get { return _PRORATE_ALLW_FMLR; }
            set { _PRORATE_ALLW_FMLR = value; }
        }
        /// <summary>
        /// For MED transactions a code is kept only when some entry contains the code text; when
        /// the list is empty, TransferClaimProrateAllowance alone decides whether MED rows are
        /// recalculated.
        /// </summary>
        public List<string> listFixedAllowance = new List<string>();
        public bool TransferClaimProrateAllowance = false;

        private string _PRORATE_ALLW_FMLRX;
        public string PRORATE_ALLW_FMLRX
        {
            get { return _PRORATE_ALLW_FMLRX; }
            set { _PRORATE_ALLW_FMLRX = value; }
        }

        private bool _XMONTH_EMPLOYEE;
        /// <summary>
        /// Cross-month handling applies only when both XMONTH_EMPLOYEE and IS_XMONTH are true; then
        /// period dates and half counts come from Com's cross-period values instead of the calendar
        /// cycle.
        /// </summary>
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

        private bool _TORMENEX_ENABLED;
        public bool TORMENEX_ENABLED
        {
            get { return _TORMENEX_ENABLED; }
            set { _TORMENEX_ENABLED = value; }
        }

        public string _CTYPE = "";

        private string _EMPLOYER_CPF_REF;
        public string EMPLOYER_CPF_REF
        {
            get { return _EMPLOYER_CPF_REF; }
            set { _EMPLOYER_CPF_REF = value; }
        }

        private bool _DO_SPEED_UP_CPF;
        public bool DO_SPEED_UP_CPF
        {
            get { return _DO_SPEED_UP_CPF; }
            set { _DO_SPEED_UP_CPF = value; }
        }
        
        private string _EMPCODE;
        public string EMPCODE
        {
            get { return _EMPCODE; }
            set { _EMPCODE = value; }
        }

        private string _PERIOD;
        public string PERIOD
        {
            get { return _PERIOD; }
            set { _PERIOD = value; }
        }

        private string _CYCLE;
        public string CYCLE
        {
            get { return _CYCLE; }
            set { _CYCLE = value; }
        }

        private string _PAY_GROUP;
        public string PAY_GROUP
        {
            get { return _PAY_GROUP; }
            set { _PAY_GROUP = value; }
        }
        public string EMPSTATUS = "";

        private string _PAY_TYPE;
        public string PAY_TYPE
        {
            get { return _PAY_TYPE; }
            set { _PAY_TYPE = value; }
        }
        
        private string _DAYRATE_FMLR_CODE;
        public string DAYRATE_FMLR_CODE
        {
            get { return _DAYRATE_FMLR_CODE; }
            set { _DAYRATE_FMLR_CODE = value; }
        }

        private string _NPLRATE_FMLR_CODE;
        public string NPLRATE_FMLR_CODE
        {
            get { return _NPLRATE_FMLR_CODE; }
            set { _NPLRATE_FMLR_CODE = value; }
        }

        private string _SERVICE_CODE;
        public string SERVICE_CODE
        {
            get { return _SERVICE_CODE; }
            set { _SERVICE_CODE = value; }
        }
        /// <summary>
        /// Codes that, with RELOADBASIC, are prorated by the ID-based DoProrateAllowance overload
        /// from the row's own AMT_EE.
        /// </summary>
        public List<string> listServicePoint = new List<string>();

        /// <summary>
        /// A value of "B" splits the service allowance between cycles: the mid cycle gets
        /// SVS_PERCENT of points × POINT_AMT and the end cycle the remainder.
        /// </summary>
        private string _SVS_PERIOD;
        public string SVS_PERIOD
        {
            get { return _SVS_PERIOD; }
            set { _SVS_PERIOD = value; }
        }

        private double _SERVICE_POINT;
        public double SERVICE_POINT
        {
            get { return _SERVICE_POINT; }
            set { _SERVICE_POINT = value; }
        }

        private double _POINT_AMT;
        public double POINT_AMT
        {
            get { return _POINT_AMT; }
            set { _POINT_AMT = value; }
        }

        private double _MID_MTH_AMT;
        public double MID_MTH_AMT
        {
            get { return _MID_MTH_AMT; }
            set { _MID_MTH_AMT = value; }
        }

        private double _MID_MTH_PERCENT;
        /// <summary>
        /// Share of a record with IS_PAY_MONTHLY W paid in the mid cycle of a semi-monthly setup,
        /// e.g. 40 on 500 gives 200; the end cycle later nets out the amount actually paid.
        /// </summary>
        public double MID_MTH_PERCENT
        {
            get { return _MID_MTH_PERCENT; }
            set { _MID_MTH_PERCENT = value; }
        }

        private string _IS_SEMI_MTH = string.Empty;
        /// <summary>
        /// "T" marks a semi-monthly setup; "F" or blank makes CheckEntitle skip records whose
        /// IS_PAY_MONTHLY is F or W.
        /// </summary>
        public string IS_SEMI_MTH
        {
            get { return _IS_SEMI_MTH; }
            set { _IS_SEMI_MTH = value; }
        }

        private double _SVS_PERCENT;
        public double SVS_PERCENT
        {
            get { return _SVS_PERCENT; }
            set { _SVS_PERCENT = value; }
        }

        private double _ALLOWANCESUBGRP;
        public double ALLOWANCESUBGRP
        {
            get { return _ALLOWANCESUBGRP; }
            set { _ALLOWANCESUBGRP = value; }
        }

        private DateTime _TERMINATION_DATE;
        /// <summary>
        /// DEFAULT_DATE when the employee has not resigned; IsResigned and the termination checks
        /// compare it with the period dates.
        /// </summary>
        public DateTime TERMINATION_DATE
        {
            get { return _TERMINATION_DATE; }
            set { _TERMINATION_DATE = value; }
        }

        private DateTime _PERIODSTARTDATE;
        /// <summary>
        /// Current cycle bounds. Cross-month employees get Com's cross values in ProrateAllowance,
        /// and ProcessProrateAmountByLeavePeriodWorkingDays overwrites all three per leave period
        /// without restoring them.
        /// </summary>
        public DateTime PERIODSTARTDATE
        {
            get { return _PERIODSTARTDATE; }
            set { _PERIODSTARTDATE = value; }
        }
        private DateTime _PERIODMIDDATE;
        public DateTime PERIODMIDDATE
        {
            get { return _PERIODMIDDATE; }
            set { _PERIODMIDDATE = value; }
        }
        private DateTime _PERIODENDDATE;
        public DateTime PERIODENDDATE
        {
            get { return _PERIODENDDATE; }
            set { _PERIODENDDATE = value; }
        }

        private DateTime _HIRED_DATE;
        /// <summary>
        /// DEFAULT_DATE when unknown. ProrateTerminated may move it up to PERIODSTARTDATE, and
        /// later IsHired, CheckMidTerm and EntitleAllowance calls on this instance then see the
        /// moved value.
        /// </summary>
        public DateTime HIRED_DATE
        {
            get { return _HIRED_DATE; }
            set { _HIRED_DATE = value; }
        }

        private DateTime _DOB;
        public DateTime DOB
        {
            get { return _DOB; }
            set { _DOB = value; }
        }

        private bool _ISSEMIMONTHLYSTAFF;
        public bool ISSEMIMONTHLYSTAFF
        {
            get { return _ISSEMIMONTHLYSTAFF; }
            set { _ISSEMIMONTHLYSTAFF = value; }
        }

        private bool _ISMONTHLYSTAFF;
        public bool ISMONTHLYSTAFF
        {
            get { return _ISMONTHLYSTAFF; }
            set { _ISMONTHLYSTAFF = value; }
        }

        private bool _ISDAILYSTAFF;
        public bool ISDAILYSTAFF
        {
            get { return _ISDAILYSTAFF; }
            set { _ISDAILYSTAFF = value; }
        }
        
        private System.Data.IDbConnection _CONNECTIONS;
        public System.Data.IDbConnection CONNECTIONS
        {
            get { return _CONNECTIONS; }
            set { _CONNECTIONS = value; }
        }
        private System.Data.IDbTransaction _TRANSACTIONS;
        public System.Data.IDbTransaction TRANSACTIONS
        {
            get { return _TRANSACTIONS; }
            set { _TRANSACTIONS = value; }
        }

        private int _MONTHPERYEAR;
        public int MONTHPERYEAR
        {
            get { return _MONTHPERYEAR; }
            set { _MONTHPERYEAR = value; }
        }

        private double _BASEPREVIOUSSALARY;
        public double BASEPREVIOUSSALARY
        {
            get { return _BASEPREVIOUSSALARY; }
            set { _BASEPREVIOUSSALARY = value; }
        }

        private double _BASESALARY;
        public double BASESALARY
        {
            get { return _BASESALARY; }
            set { _BASESALARY = value; }
        }

        private double _HRSWORKPERYEAR;
        public double HRSWORKPERYEAR
        {
            get { return _HRSWORKPERYEAR; }
            set { _HRSWORKPERYEAR = value; }
        }

        private double _HRSWORKPERDAY;
        public double HRSWORKPERDAY
        {
            get { return _HRSWORKPERDAY; }
            set { _HRSWORKPERDAY = value; }
        }

        private bool _ISPRORATEALLOWANCE;
        public bool ISPRORATEALLOWANCE
        {
            get { return _ISPRORATEALLOWANCE; }
            set { _ISPRORATEALLOWANCE = value; }
        }

        private double _WORKDAYFHALF;
        /// <summary>
        /// Working days in the first and second halves of the cycle; ProrateAllowance replaces them
        /// with Com's cross-month halves, and ProcessProrateAmountByLeavePeriodWorkingDays
        /// recomputes them for each leave period.
        /// </summary>
        public double WORKDAYFHALF
        {
            get { return _WORKDAYFHALF; }
            set { _WORKDAYFHALF = value; }
        }

        private double _WORKDAYSHALF;
        public double WORKDAYSHALF
        {
            get { return _WORKDAYSHALF; }
            set { _WORKDAYSHALF = value; }
        }

        private int _NMONTH;
        public int NMONTH
        {
            get { return _NMONTH; }
            set { _NMONTH = value; }
        }

        private int _NYEAR;
        public int NYEAR
        {
            get { return _NYEAR; }
            set { _NYEAR = value; }
        }

        private string _COMPANYCODE;
        public string COMPANYCODE
        {
            get { return _COMPANYCODE; }
            set { _COMPANYCODE = value; }
        }

        private string _PROFILECODE;
        public string PROFILECODE
        {
            get { return _PROFILECODE; }
            set { _PROFILECODE = value; }
        }

        private DateTime _LAST_PAYMENT_DATE;
        public DateTime LAST_PAYMENT_DATE
        {
            get { return _LAST_PAYMENT_DATE; }
            set { _LAST_PAYMENT_DATE = value; }
        }


        private string _CUSTOMIZE_COMPANY = string.Empty;
        public string CUSTOMIZE_COMPANY
        {
            get { return _CUSTOMIZE_COMPANY; }
            set { _CUSTOMIZE_COMPANY = value; }
        }

        private double _DAYS_PER_USER = 0;
        /// <summary>
        /// Base days for formula 12, split evenly into halves.
        /// </summary>
        public double DAYS_PER_USER
        {
            get { return _DAYS_PER_USER; }
            set { _DAYS_PER_USER = value; }
        }

        /// <summary>
        /// This and HasSemiAllwCycle are true for the same CUSTOMIZE_COMPANY value. This one lets a
        /// resigned employee's month-end record be paid and prorated in the mid cycle.
        /// </summary>
        public bool HASMIDPAYFORENDALLWCYCLE
        {
            get { return CUSTOMIZE_COMPANY.Trim() == "LORREVEX"; }
        }

        public bool HasSemiAllwCycle
        {
            get { return CUSTOMIZE_COMPANY.Trim() == "LORREVEX"; }            
        }

        /// <summary>
        /// Set by CheckEntitle for W records and for the mid-pay customization; selects the
        /// formulas that prorate against NFULLAMT and net out what the mid cycle paid.
        /// </summary>
        public bool IsUsingNewProratedFormula { get; private set; }

        private string _EMP_TYPE = string.Empty;
        public string EMP_TYPE
        {
            get { return _EMP_TYPE; }
            set { _EMP_TYPE = value; }
        }

        public string m_OCCUPATION_CODE = string.Empty;

        public string OCCUPATION_CODE
        {
            get { return m_OCCUPATION_CODE; }
            set { m_OCCUPATION_CODE = value; }
        }

        private string _COUNTRY = "SINGAPORE";
        public string COUNTRY
        {
            get { return _COUNTRY; }
            set { _COUNTRY = value; }
        }

        private double nDeduct = 0;
        public string PROCESSTYPE = "";

        private bool FIXED_ALLOWANCE = false;
        /// <summary>
        /// Set from the FIXED_ALLOWANCE setup value; changes semi-monthly denominators so fixed
        /// allowances use the full period and net out the other cycle's claim.
        /// </summary>
        private bool IsFixedAllowance
        {
            get { return FIXED_ALLOWANCE; }
            set { FIXED_ALLOWANCE = value; }
        }

        private double END_MONTH_TRX_AMT = 0;
        /// <summary>
        /// End-cycle amount the user entered for the code, read while prorating a fixed allowance
        /// in the mid cycle and subtracted from the mid-cycle result.
        /// </summary>
        private double EndMonthTrxAmt
        {
            get { return END_MONTH_TRX_AMT; }
            set { END_MONTH_TRX_AMT = value; }
        }

        /// <summary>
        /// Set from the skip_nplhour setup value; when true LeaveTaken ignores NPL hour
        /// transactions.
        /// </summary>
        private bool SKIP_NPLHOUR = false;

        private double _WORKINGHOURS = 0;
        /// <summary>
        /// Employee hours per day used when IS_USE_EMPLOYEE_WORKINGHOURS is set; the getter turns a
        /// negative stored value into 0 and keeps it.
        /// </summary>
        public double WORKINGHOURS
        {
            get
            {
                if (_WORKINGHOURS < 0)
                    _WORKINGHOURS = 0;
                return _WORKINGHOURS;
            }
            set { _WORKINGHOURS = value; }
        }

        private bool _IS_USE_EMPLOYEE_WORKINGHOURS = false;
        public bool IS_USE_EMPLOYEE_WORKINGHOURS
        {
            get { return _IS_USE_EMPLOYEE_WORKINGHOURS; }
            set { _IS_USE_EMPLOYEE_WORKINGHOURS = value; }
        }

        /// <summary>
        /// Codes of IS_PAY_MONTHLY T records met at the end cycle in a semi-monthly setup;
        /// DoProrateAllowance then also counts mid-cycle leave against them.
        /// </summary>
        private List<string> IsCodeMonthly { get; set; }

        private string _link_leave = "T";
        /// <summary>
        /// "T" makes cycle S count leave through ProcessNpl rather than LeaveTaken and
        /// GetOtherLeave.
        /// </summary>
        public string LINK_LEAVE
        {
            get { return _link_leave; }
            set { _link_leave = value; }
        }

        public PRORATEDALLOWANCE()
        {
        }

        /// <summary>
        /// Stores the key of the transaction to process. Com, the period dates, profile, currency
        /// codes and flags must still be assigned through properties before GeneratePayTransaction,
        /// which calls Com without checking it.
        /// </summary>
        public PRORATEDALLOWANCE(string EMPCODE, string PERIOD, string CYCLE, System.Data.IDbConnection CONNECTIONS,System.Data.IDbTransaction TRANSACTIONS)
        {
            this.EMPCODE = EMPCODE;
            this.PERIOD = PERIOD;
            this.CYCLE = CYCLE;
            this.CONNECTIONS = CONNECTIONS;
            this.TRANSACTIONS= TRANSACTIONS;
        }

        /// <summary>
        /// Entry point for one transaction type: validates it through Com and recalculates
        /// allowances only when the type allows proration and the run is not past the last payment
        /// date.
        /// </summary>
        public void GeneratePayTransaction(string CTYPE)
        {
            lib = new Lib.Library();
            // The result gates only the first branch below; a MED type recalculates even when this
            // is false, under the same last-payment rule, and RecalculateAllowance then filters
            // its codes.
            bool IS_VALID_TRANSACTION = Com.CheckPayTransaction(CTYPE);

            // Empty or SPECIAL types switch proration on; ENC, LV and MED keep whatever
            // ISPRORATEALLOWANCE the caller set; every other type switches it off. Example: any
            // other type code sets false, so nothing is recalculated for it.
            if (CTYPE == "" || CTYPE == "SPECIAL")
                ISPRORATEALLOWANCE = true;
            else if (CTYPE != "ENC" && CTYPE != "LV" && CTYPE != "MED")
                ISPRORATEALLOWANCE = false;

            // Runs past the last payment date are only recalculated for TORMENEX cross-month employees.
            if ((IS_VALID_TRANSACTION && ISPRORATEALLOWANCE) && (Com.LAST_PAYMENT_DATE_STATUS == false || (Com.LAST_PAYMENT_DATE_STATUS == true && IS_XMONTH == true && TORMENEX_ENABLED == true && XMONTH_EMPLOYEE == true)))
                RecalculateAllowance(CTYPE);
            else if (CTYPE == "MED" && (Com.LAST_PAYMENT_DATE_STATUS == false || (Com.LAST_PAYMENT_DATE_STATUS == true && IS_XMONTH == true && TORMENEX_ENABLED == true && XMONTH_EMPLOYEE == true)))
                RecalculateAllowance(CTYPE);
        }

        /// <summary>
        /// Walks every allowance row of the transaction and hands each eligible code to the
        /// back-pay, service-point or standard proration path.
        /// </summary>
        public void RecalculateAllowance(string CTYPE)
        {

            TablePayTrxAllowance = new DataAccess._P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            // The rows go into the shared TablePayTrxAllowance. While a row is handled,
            // CheckEntitle, GetTermHireDay, ProrateHire, ProrateTerminated and ProcessBakKutTah
            // read its NO through this property, so the handlers must leave the cursor on the row.
            TablePayTrxAllowance.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN);
            
            // The counter only limits the loop; the data-access cursor does the stepping, and each
            // branch advances it exactly once, so counter and cursor stay in step.
            for (int allowanceCounter = 0; allowanceCounter < TablePayTrxAllowance.RowCount; allowanceCounter++)
            {
                CODE = TablePayTrxAllowance.PAYCODE.Trim();
                iNO = TablePayTrxAllowance.NO;
                if (CODE == string.Empty)
                {
                    TablePayTrxAllowance.MoveNext();
                }
                else
                {
                    if (CTYPE == "MED")
                    {
                        if (listFixedAllowance != null && listFixedAllowance.Count > 0)
                        {
                            // Entries are matched with Contains, so an entry TRANSPORT keeps both
                            // code TRANS and code PORT; a code found in no entry is skipped.
                            var stringC = listFixedAllowance.FirstOrDefault(stringToCheck => stringToCheck.Contains(CODE));
                            if (stringC == null)
                            {
                                TablePayTrxAllowance.MoveNext();
                                continue;
                            }
                        }
                        else
                        {
                            // With no list, MED rows are recalculated only when
                            // TransferClaimProrateAllowance is set.
                            if (TransferClaimProrateAllowance == false)
                            {
                                TablePayTrxAllowance.MoveNext();
                                continue;
                            }
                        }

                    }
                    // These five codes and codes starting with & or % are never recalculated here;
                    // the row is only stepped over. CODE is non-empty in this branch, so
                    // Substring(0, 1) is safe.
                    if (CODE != "CDAC" && CODE != "MOSQ" && CODE != "SINDA" && CODE != "EUCF" && CODE != "COMC")
                    {
                        if (CODE.Substring(0, 1) != "&" && CODE.Substring(0, 1) != "%")
                        {
                            BackPayParameter BPP = new BackPayParameter();
                            // BPP starts as a new parameter object and becomes the entry for this
                            // employee and code, or null when bpplist holds entries but none
                            // match.
                            if (bpplist != null && bpplist.Count > 0)
                            {
                                BPP = bpplist.Find(x => x.EmpCode == EMPCODE && x.AllowCode == CODE);
                            }
                            // Back-pay recalculation applies only to rows whose NO is -722, under
                            // one CUSTOMIZE_COMPANY value and with a matching parameter; every
                            // other row is prorated.
                            if (iNO == -722 && CUSTOMIZE_COMPANY == "NIPPON" && BPP != null && BPP.EmpCode == EMPCODE)
                                BackPayCalcuate(CODE, BPP.TransType, BPP.PayCode, BPP.CL_Type, BPP.IsDeduct, iNO);
                            else
                            {
                                // With RELOADBASIC, service-point codes are prorated from the
                                // row's own AMT_EE and updated by row ID; other codes go through
                                // ProrateAllowance with the row NO as the allowance record ID.
                                if (RELOADBASIC && listServicePoint != null && listServicePoint.Count > 0 && listServicePoint.Contains(CODE.Trim()))
                                    DoProrateAllowance(CODE, TablePayTrxAllowance.AMT_EE, TablePayTrxAllowance.ID);
                                else
                                    ProrateAllowance(CODE, TablePayTrxAllowance.NO, TablePayTrxAllowance.FREQUENCY);
                            }
                        }
                    }
                    // Rows with an empty PAYCODE, and rows skipped by the MED filter, advance the
                    // cursor where they are handled.
                    TablePayTrxAllowance.MoveNext();
                }
            }
            SM = null;

        }       
        #region Back pay

        public List<BackPayParameter> bpplist
        {
            get { return backPayList; }
            set { backPayList = value; }
        }

        /// <summary>
        /// Finds a rate for a back-pay row, either from the matching overtime, rest-day, shift, NPL
        /// or absent transaction of a source period or as a daily rate from BASESALARY, and
        /// rewrites the allowance row for the current CODE and bppFixNo with AMT_EE = FREQUENCY ×
        /// RATE plus its currency amounts. Nothing is written when the rate stays zero or the row
        /// does not exist.
        /// </summary>
        public void BackPayCalcuate(string sCODE, string TransType, string BackPayPayCode, string CLType, string IsAllowDeduct, int bppFixNo)
        {
            double BackPayTaxRate = 0;
            if (lib == null)
                lib = new Lib.Library();
            // The source period defaults to the one before PERIOD.
            string sBACKPY_CYCLE = Com.GetLastPeriod(PERIOD);
            // Overtime claims, NPL hour claims and the listed day codes read the current period
            // instead. These tests read bpplist[0], so bpplist must hold at least one entry;
            // RecalculateAllowance only calls this after finding one.
            if ((TransType == "OVERTIME" && CLType == "C" && IsAllowDeduct == "P") || (IsAllowDeduct == "N" && BackPayPayCode == "NPL Hr-C" && bpplist[0].IsBackPay) || (IsAllowDeduct == "P" && (BackPayPayCode == "1.0D Day" || BackPayPayCode == "1.0DPH") && bpplist[0].IsBackPay))
                sBACKPY_CYCLE = PERIOD;

            else if (IsAllowDeduct == "N" && BackPayPayCode == "Absent-C" && bpplist[0].IsBackPay)
            {
                // Absent-C and NPL Day-C are renamed to their -O codes so the block below computes
                // a daily rate from the period before PERIOD instead of loading a stored rate.
                sBACKPY_CYCLE = PERIOD;
                BackPayPayCode = "Absent-O";
            }
            else if (IsAllowDeduct == "N" && BackPayPayCode == "NPL Day-C" && bpplist[0].IsBackPay)
            {
                sBACKPY_CYCLE = PERIOD;
                BackPayPayCode = "NPL Day-O";
            }
            // Daily rate for absence or NPL: formula 01 divides BASESALARY by the working days of
            // the pay group's previous period, formula 02 annualises it over 52 weeks of
            // Com.DAYWORKPERWEEK days. Example with BASESALARY 2600 and a 5-day week: 2600 × 12 /
            // 260 = 120. Com.CODE6 equal to 6 keeps six decimals instead of two.
            if (IsAllowDeduct == "N" && (BackPayPayCode == "Absent-O" || BackPayPayCode == "NPL Day-O") && bpplist[0].IsBackPay)
            {
                sBACKPY_CYCLE = Com.GetLastPeriod(sBACKPY_CYCLE);
                double PaydayofPeriod = 0;
                _PGRP_TRX PygPeriod = new _PGRP_TRX(CONNECTIONS, TRANSACTIONS);
                PygPeriod.ClearDataSet();

                // PaydayofPeriod stays 0 when the pay-group period is not found.
                if (PygPeriod.LoadByKey(PAY_GROUP.Trim(), sBACKPY_CYCLE))
                {
                    PygPeriod.Rewind();                    
                    PaydayofPeriod = Com.GetWorkingDay(PygPeriod.START_DATE, PygPeriod.END_DATE);

                }
                // NPL takes its formula from NPLRATE_FMLR_CODE and absence from Com.PREMIUM
                // left-padded to two digits, so a PREMIUM of 1 also selects formula 01.
                if ((BackPayPayCode == "NPL Day-O" && NPLRATE_FMLR_CODE == "01") || (BackPayPayCode == "Absent-O" && Com.PREMIUM.PadLeft(2, '0').Trim() == "01"))
                {
                    if (Com.CODE6 == "6")
                        BackPayTaxRate = lib.FltRound(BASESALARY / PaydayofPeriod, 6);
                    else
                        BackPayTaxRate = lib.FltRound(BASESALARY / PaydayofPeriod, 2);
                                      
                }
                if ((BackPayPayCode == "NPL Day-O" && NPLRATE_FMLR_CODE == "02") || (BackPayPayCode == "Absent-O" && Com.PREMIUM.PadLeft(2, '0').Trim() == "02"))
                {
                    if (Com.CODE6 == "6")
                        BackPayTaxRate = lib.FltRound((BASESALARY * 12) / (52 * Com.DAYWORKPERWEEK), 6);
                    else
                        BackPayTaxRate = lib.FltRound((BASESALARY * 12) / (52 * Com.DAYWORKPERWEEK), 2);
                }
            }
            else
            {
                // Otherwise the rate is copied from the matching transaction of the source period
                // for this trans type and code; an unknown type or a missing transaction leaves
                // the rate at zero, which skips the write.
                switch (TransType)
                {
                    case "NPL_DAY":
                        {
                            _P_DTRXND trxND = new _P_DTRXND(CONNECTIONS, TRANSACTIONS);
                            if (trxND.LoadByKey(sBACKPY_CYCLE, CYCLE, EMPCODE, BackPayPayCode, TRIAL_RAN))
                                BackPayTaxRate = trxND.RATE;
                            break;
                        }
                    case "NPL_HOUR":
                        {
                            _P_DTRXNH trxND = new _P_DTRXNH(CONNECTIONS, TRANSACTIONS);
                            if (trxND.LoadByKey(sBACKPY_CYCLE, CYCLE, EMPCODE, BackPayPayCode, TRIAL_RAN))
                                BackPayTaxRate = trxND.RATE;
                            break;
                        }

                    case "ABSENT":
                        {
                            _P_DTRXAS trxND = new _P_DTRXAS(CONNECTIONS, TRANSACTIONS);
                            if (trxND.LoadByKey(sBACKPY_CYCLE, CYCLE, EMPCODE, BackPayPayCode, TRIAL_RAN))
                                BackPayTaxRate = trxND.RATE;
                            break;
                        }
                    case "OVERTIME":
                        {
                            _P_DTRXOT trxND = new _P_DTRXOT(CONNECTIONS, TRANSACTIONS);
                            if (trxND.LoadByKey(sBACKPY_CYCLE, CYCLE, EMPCODE, BackPayPayCode, TRIAL_RAN))
                                BackPayTaxRate = trxND.RATE;
                            break;
                        }
                    case "RESTDAY":
                        {
                            _P_DTRXRD trxND = new _P_DTRXRD(CONNECTIONS, TRANSACTIONS);
                            if (trxND.LoadByKey(sBACKPY_CYCLE, CYCLE, EMPCODE, BackPayPayCode, TRIAL_RAN))
                                BackPayTaxRate = trxND.RATE;
                            break;
                        }
                    case "SHIFT":
                        {
                            _P_DTRXSF trxND = new _P_DTRXSF(CONNECTIONS, TRANSACTIONS);
                            if (trxND.LoadByKey(sBACKPY_CYCLE, CYCLE, EMPCODE, BackPayPayCode, TRIAL_RAN))
                                BackPayTaxRate = trxND.RATE;
                            break;
                        }
                }
            }
            // Only an existing row keyed by the current CODE and bppFixNo is changed; this method
            // never inserts.
            if (BackPayTaxRate != 0)
            {
                _P_DTRXAW TrxAw = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
                if (TrxAw.RowCount > 0)
                    TrxAw.ClearDataSet();
                if (TrxAw.LoadByKey(PERIOD, CYCLE, EMPCODE, CODE, bppFixNo, TRIAL_RAN))
                {
                    TrxAw.ID = TrxAw.ID;
                    TrxAw.NO = TrxAw.NO;
                    TrxAw.PAYCODE = CODE;
                    TrxAw.EMPCODE = EMPCODE;
                    TrxAw.PERIOD = PERIOD;
                    TrxAw.CYCLE = CYCLE;
                    TrxAw.RATE = BackPayTaxRate;
                    // Deductions are forced negative whatever sign is stored: frequency 3 or -3
                    // both become -3.
                    TrxAw.FREQUENCY = (IsAllowDeduct == "N") ? Math.Abs(TrxAw.FREQUENCY) * -1 : TrxAw.FREQUENCY;
                    TrxAw.DESCR = TrxAw.DESCR;
                    TrxAw.COMPANY = _COMPANYCODE;
                    TrxAw.DEPARTMENT = _DEPARTMENT;
                    TrxAw.CATEGORY = _CATEGORY;
                    TrxAw.COSTCENTER = _COSTCENTER;
                    TrxAw.FCURR_CODE = _FCURR_CODE;
                    TrxAw.BATCH_GROUP = _BATCH_GROUP;
                    if (TRIAL_RUN)
                        TrxAw.TRIAL_RUN = "T";
                    else
                        TrxAw.TRIAL_RUN = "F";
                    // Example: frequency -2 at rate 120 gives AMT_EE -240 before currency
                    // conversion and rounding.
                    TrxAw.AMT_EE = (TrxAw.FREQUENCY * TrxAw.RATE);

                    // The exchange rate is set only when transaction, foreign and local currency
                    // codes are all present, otherwise it is 1. Without RELOADBASIC, NEXRATE first
                    // takes the row's stored rate, so the row keeps its rate unless the currencies
                    // match, and NEXRATE keeps that value for later rows.
                    if ((TRANS_CURR_CODE.Trim() != string.Empty) && (FCURR_CODE.Trim() != string.Empty) && (LOCAL_CURR_CODE.Trim() != string.Empty))
                    {

                        if (!RELOADBASIC)
                        {
                            NEXRATE = TrxAw.EXCHANGE_RATE;
                        }


                        if (string.IsNullOrEmpty(FCURR_CODE))
                            TrxAw.EXCHANGE_RATE = 1;
                        else if (IsCurrencyPO == "1")
                            TrxAw.EXCHANGE_RATE = NEXRATE;
                        else if (TRANS_CURR_CODE.Trim() == FCURR_CODE.Trim())
                            TrxAw.EXCHANGE_RATE = 1;
                        else
                            TrxAw.EXCHANGE_RATE = NEXRATE;
                    }
                    else
                    {
                        TrxAw.EXCHANGE_RATE = 1;
                    }

                    TrxAw.CPFREFERENCE = _EMPLOYER_CPF_REF;
                    if (!RELOADBASIC)
                    {
                        TrxAw.FCURR_CODE = TrxAw.FCURR_CODE;
                    }
                    else
                    {
                        TrxAw.FCURR_CODE = FCURR_CODE;
                    }

                    TrxAw.SCURR_CODE = TRANS_CURR_CODE;

                    // FAMOUNT_EE is AMT_EE in the foreign currency; CV_AMT_EE converts it again
                    // with NEXRATE_LOCAL only when local and transaction currencies differ.
                    if (TRANS_CURR_CODE.Trim() == FCURR_CODE.Trim())
                        TrxAw.FAMOUNT_EE = TrxAw.AMT_EE;
                    else
                        TrxAw.FAMOUNT_EE = TrxAw.AMT_EE * TrxAw.EXCHANGE_RATE;

                    if (LOCAL_CURR_CODE != TRANS_CURR_CODE)
                        TrxAw.CV_AMT_EE = TrxAw.FAMOUNT_EE * NEXRATE_LOCAL;
                    else
                        TrxAw.CV_AMT_EE = TrxAw.AMT_EE;

                    // This conversion happens after FAMOUNT_EE and CV_AMT_EE were derived from the
                    // unconverted amount.
                    if (IsCurrencyPO == "1" && RELOADBASIC)
                        TrxAw.AMT_EE = TrxAw.AMT_EE * TrxAw.EXCHANGE_RATE;

                    lib = new Lib.Library();
                    // Rounding to 8 places before 2 first removes floating-point residue, e.g.
                    // 2.00499999999997 becomes 2.005 before the cent rounding.
                    TrxAw.AMT_EE = lib.FltRound(lib.FltRound(TrxAw.AMT_EE, 8), 2);
                    TrxAw.CV_AMT_EE = lib.FltRound(lib.FltRound(TrxAw.CV_AMT_EE, 8), 2);
                    TrxAw.FAMOUNT_EE = lib.FltRound(lib.FltRound(TrxAw.FAMOUNT_EE, 8), 2);
                    TrxAw.CPFREFERENCE = _EMPLOYER_CPF_REF;
                    TrxAw.OT_TYPE = CLType;
                    TrxAw.SPLIT_AMT = TrxAw.SPLIT_AMT;
                    TrxAw.Save(10);
                    TrxAw = null;
                }

            }
        }
        #endregion
        /// <summary>
        /// Prorates one allowance code for the current row. In the leave-range mode chosen by
        /// ProrateAllw it writes ProcessBakKutTah's result; otherwise it makes sure the NPL table
        /// exists, finds the employee allowance record by ID or by code, and computes, writes and
        /// back-pays it, with fallbacks for codes that have no record.
        /// </summary>
        public void ProrateAllowance(string CODE, int ID, double FREQ)
        {
            // The mode test ignores case.
            if (ProrateAllw.ToLower() == "prorateallw")
            {
                if (CODE == null)
                    return;

                ProrateRecord rec = ProcessBakKutTah(ID, CODE);

                // When no record matched, AllownaceID is 0 and a zero amount is written for NO 0.
                if (rec.AllownaceID > 0)
                    UpdateAllowance((double)rec.ProratedAmount, "0", CODE, rec.AllownaceID, rec.IsPcb);
                else
                    UpdateAllowance(0, "0", CODE, rec.AllownaceID, rec.IsPcb);
            }
            else
            {
                // CROSS_RATE, when set on the allowance code for the period's year, replaces
                // PRORATE_ALLW_FMLR inside DoProrateAllowance and BackPayFixAllowance for this
                // code only.
                _ALLOWNCE TableAllowanceCodes = new DataAccess._ALLOWNCE(CONNECTIONS, TRANSACTIONS);
                string CROSS_RATE = "";
                if (TableAllowanceCodes.RowCount > 0)
                    TableAllowanceCodes.ClearDataSet();
                if (TableAllowanceCodes.LoadByKey(CODE, PERIOD.Substring(0, 4)))
                {
                    CROSS_RATE = TableAllowanceCodes.CROSS_RATE.Trim();
                }

                // The NPL table is built once and reused for later codes; it is rebuilt only while
                // it is null or still empty, so an employee with no processed NPL reloads it for
                // every code.
                if (_NPL_TABLE == null || _NPL_TABLE.Rows.Count == 0)
                {
                    _NPL_TABLE = new DataTable();
                    _NPL_TABLE.Columns.Add("LEAVE_CODE", Type.GetType("System.String"));
                    _NPL_TABLE.Columns.Add("LEAVE_DAYS", Type.GetType("System.String"));
                    _NPL_TABLE.Columns.Add("LEAVE_HOUR", Type.GetType("System.String"));
                    _NPL_TABLE.Columns.Add("PERIOD", Type.GetType("System.String"));
                    _NPL_TABLE.Columns.Add("STARTDATE", Type.GetType("System.String"));
                    _NPL_TABLE.Columns.Add("ENDDATE", Type.GetType("System.String"));
                    _NPL_TABLE.Columns.Add("MIDDATE", Type.GetType("System.String"));
                    _NPL_TABLE.Columns.Add("FIRSTHALFX", Type.GetType("System.String"));
                    _NPL_TABLE.Columns.Add("SECONDHALFX", Type.GetType("System.String"));
                    _NPL_TABLE.Columns.Add("NPLDATE", Type.GetType("System.String"));
                    _NPL_TABLE.Columns.Add("ALLOW_START", Type.GetType("System.String"));
                    _NPL_TABLE.Columns.Add("ALLOW_END", Type.GetType("System.String"));

                    DataRow area;
                    _LEAV_TRX LA = new DataAccess._LEAV_TRX(CONNECTIONS, TRANSACTIONS);
                    // Each processed NPL leave becomes one row. All columns are strings, so dates
                    // are stored with ToString and parsed back in DoProrateAllowance.
                    if (LA.LoadByKeyNPLProcessed(EMPCODE, PERIOD, CYCLE))
                    {
                        for (int Q = 0; Q < LA.RowCount; Q++)
                        {
                            area = _NPL_TABLE.NewRow();
                            area["LEAVE_CODE"] = !string.IsNullOrEmpty(LA.LEAVE_CODE) ? LA.LEAVE_CODE : "NONE";
                            area["LEAVE_DAYS"] = LA.DAY.ToString();
                            area["LEAVE_HOUR"] = LA.HOUR.ToString();
                            // The period key starts as the leave's year and two-digit month;
                            // GetAllowancePeriod may move it to a neighbouring period whose cross
                            // dates contain the leave date.
                            area["PERIOD"] = GetAllowancePeriod(LA.YEAR.ToString() + LA.MONTH.ToString().PadLeft(2, '0'), LA.DATE);

                            Dictionary<string, object> CROSS_DATE_VALUES = new Dictionary<string, object>();
                            // The cross-period bounds and half counts of that period are kept per
                            // row for the later base-day lookup.
                            CROSS_DATE_VALUES = Com.CalculateCrossPeriods(area["PERIOD"].ToString());
                            area["STARTDATE"] = CROSS_DATE_VALUES["PERIODSTARTX"].ToString();
                            area["MIDDATE"] = CROSS_DATE_VALUES["PERIODMIDX"].ToString();
                            area["ENDDATE"] = CROSS_DATE_VALUES["PERIODENDX"].ToString();
                            area["FIRSTHALFX"] = CROSS_DATE_VALUES["FIRSTHALFX"].ToString();
                            area["SECONDHALFX"] = CROSS_DATE_VALUES["SECONDHALFX"].ToString();
                            area["NPLDATE"] = LA.DATE.ToString();
                            // The allowance window is left empty here and filled by
                            // PopulateNPLAllowDates when GetTermHireDay runs.
                            area["ALLOW_START"] = "";
                            area["ALLOW_END"] = "";
                            _NPL_TABLE.Rows.Add(area);

                            LA.MoveNext();
                        }
                        // Recomputes Com for PERIOD after the per-leave calls left it on other
                        // periods.
                        Com.CalculateCrossPeriods(PERIOD);
                    }
                }

                // Com is created here only when the caller supplied none.
                if (Com == null)
                    Com = new COMPUTATIONS(EMPCODE, CYCLE, PERIOD, CONNECTIONS, TRANSACTIONS);

                _ALLOWNCE _ALLOWNCE = new DataAccess._ALLOWNCE(CONNECTIONS, TRANSACTIONS);
                // True when the code carries a formula and scripts run; such codes skip proration
                // and fall to the zero write below.
                bool is_formula_allow = _ALLOWNCE.LoadByKey(CODE, PERIOD.Substring(0, 4)) && _ALLOWNCE.FORMULA_CODE != "" && _SCRIPT_RUN;
                _EMP_ALW TableEmpAllowance = new _EMP_ALW(CONNECTIONS, TRANSACTIONS);
                // The first look-up uses the row NO as the allowance record ID; the branch after
                // it looks up by employee and code instead.
                if (ID != 0 && TableEmpAllowance.LoadByKey(ID) && !is_formula_allow)
                {
                    // When several records are returned, the cursor moves to the one whose
                    // ALLOWANCEID equals the current row's NO.
                    if (TableEmpAllowance.RowCount > 1)
                    {
                        TableEmpAllowance.Rewind();
                        for (int i = 0; i < TableEmpAllowance.RowCount; i++)
                        {
                            if (TablePayTrxAllowance.NO == TableEmpAllowance.ALLOWANCEID)
                                break;
                            TableEmpAllowance.MoveNext();
                        }
                    }

                    // The record's dates go into shared fields that EntitleAllowance, the leave
                    // filters, GetTermHireDay and BackPayFixAllowance read, so this must happen
                    // before CheckEntitle.
                    START_MTH = TableEmpAllowance.EFFDATE.Month;
                    START_YEAR = TableEmpAllowance.EFFDATE.Year;
                    START_DAY = TableEmpAllowance.EFFDATE.Day;
                    END_MTH = TableEmpAllowance.ENDDATE.Month;
                    END_YEAR = TableEmpAllowance.ENDDATE.Year;

                    EFFDATE = TableEmpAllowance.EFFDATE;
                    STARTDATE = TableEmpAllowance.STARTDATE;
                    ENDDATE = TableEmpAllowance.ENDDATE;

                    // When CheckEntitle finds no payable amount, nothing is written and the row
                    // keeps its stored amount; the method also ends before back pay.
                    if (!CheckEntitle(CODE)) return;

                    // Cross-month employees prorate against Com's cross-period halves and dates
                    // rather than the calendar cycle.
                    if (IS_XMONTH && XMONTH_EMPLOYEE)
                    {
                        WORKDAYFHALF = Com.FIRSTHALFX;
                        WORKDAYSHALF = Com.SECONDHALFX;
                        PERIODSTARTDATE = Com.PERIODSTARTDATEX;
                        PERIODMIDDATE = Com.PERIODMIDDATEX;
                        PERIODENDDATE = Com.PERIODENDDATEX;
                    }


                    string sDeductCode = string.Empty;
                    // NAMT1 here is the full amount CheckEntitle just set.
                    double dFullAmout = NAMT1;
                    double dProrateDeduct = 0;
                    double dFinalValue = 0;
                    // One CUSTOMIZE_COMPANY value prorates leave per leave period; every other
                    // setup uses DoProrateAllowance on PERIOD.
                    if (Com.CUSTOMIZE_COMPANY == "UEMS")
                        dFinalValue = ProcessProrateAmountByLeavePeriodWorkingDays(CODE, dFullAmout, TableEmpAllowance.IS_PCB, CROSS_RATE, ref sDeductCode, ref dProrateDeduct);
                    else
                        dFinalValue = DoProrateAllowance(CODE, TableEmpAllowance.IS_PCB, CROSS_RATE, ref sDeductCode, ref dProrateDeduct, PERIOD);

                    if (CUSTOMIZE_COMPANY == "UEMS")
                    {
                        // Existing is |full − ProratedDeduction|, the accumulated leave share; it
                        // is written negated on the deduction code under NO -772022 while the code
                        // itself gets the prorated amount. A zero share clears the deduction code
                        // before that write.
                        double Existing = lib.FltRound(lib.FltRound(Math.Abs(dFullAmout - dProrateDeduct), 8), 2);
                        dFinalValue = lib.FltRound(lib.FltRound(dFinalValue, 8), 2);
                        UpdateAllowance(dFinalValue, "0", CODE, TableEmpAllowance.ALLOWANCEID, TableEmpAllowance.IS_PCB);
                        if (Existing == 0) sDeductCode = "";
                        UpdateAllowance(Existing * -1, "0", sDeductCode, -772022, TableEmpAllowance.IS_PCB);

                    }
                    else
                    {
                        UpdateAllowance(dFinalValue, "0", CODE, TableEmpAllowance.ALLOWANCEID, TableEmpAllowance.IS_PCB);
                    }
                    // Back pay is added only once per code and row NO; a back-pay row already
                    // present for the BACKALLOW code or the code itself skips it.
                    if (!BackPayFixExists(PERIOD, CYCLE, EMPCODE, CODE, TablePayTrxAllowance.NO, TRIAL_RAN))
                        BackPayFixAllowance(CODE, TableEmpAllowance.ALLOWANCEID, TableEmpAllowance.CURR_CODE, CROSS_RATE);
                }
                else if (TableEmpAllowance.LoadByKey(EMPCODE, CODE) && !is_formula_allow)
                {
                    if (TableEmpAllowance.RowCount > 1)
                    {
                        TableEmpAllowance.Rewind();
                        for (int i = 0; i < TableEmpAllowance.RowCount; i++)
                        {

                            if (TablePayTrxAllowance.NO == TableEmpAllowance.ALLOWANCEID)
                                break;
                            TableEmpAllowance.MoveNext();
                        }
                    }

                    START_MTH = TableEmpAllowance.EFFDATE.Month;
                    START_YEAR = TableEmpAllowance.EFFDATE.Year;
                    START_DAY = TableEmpAllowance.EFFDATE.Day;
                    END_MTH = TableEmpAllowance.ENDDATE.Month;
                    END_YEAR = TableEmpAllowance.ENDDATE.Year;

                    EFFDATE = TableEmpAllowance.EFFDATE;
                    STARTDATE = TableEmpAllowance.STARTDATE;
                    ENDDATE = TableEmpAllowance.ENDDATE;

                    if (!CheckEntitle(CODE)) return;

                    if (IS_XMONTH && XMONTH_EMPLOYEE)
                    {
                        WORKDAYFHALF = Com.FIRSTHALFX;
                        WORKDAYSHALF = Com.SECONDHALFX;
                        PERIODSTARTDATE = Com.PERIODSTARTDATEX;
                        PERIODMIDDATE = Com.PERIODMIDDATEX;
                        PERIODENDDATE = Com.PERIODENDDATEX;
                    }

                    string sDeductCode = string.Empty;
                    double dFullAmout = NAMT1;
                    double dProrateDeduct = 0;
                    double dFinalValue = 0;
                    if (Com.CUSTOMIZE_COMPANY == "UEMS")
                        dFinalValue = ProcessProrateAmountByLeavePeriodWorkingDays(CODE, dFullAmout, TableEmpAllowance.IS_PCB, CROSS_RATE, ref sDeductCode, ref dProrateDeduct);
                    else
                        dFinalValue = DoProrateAllowance(CODE, TableEmpAllowance.IS_PCB, CROSS_RATE, ref sDeductCode, ref dProrateDeduct, PERIOD);

                    // A separate deduction row is written only when a deduction code is configured
                    // and proration changed the amount. Example: full 300, NDAY 20, 4 leave and 2
                    // hire days: DoProrateAllowance returns 300 − 2/20 × 300 = 270 and reports 240
                    // after leave, so 270 is written for the code and -60 for the deduction code.
                    if (sDeductCode.Trim() != string.Empty && dFinalValue != dFullAmout)
                    {
                        double Existing = lib.FltRound(Math.Abs(dFullAmout - dProrateDeduct), 2);
                        dFinalValue = lib.FltRound(dFinalValue, 2);
                        UpdateAllowance(dFinalValue, "0", CODE, TableEmpAllowance.ALLOWANCEID, TableEmpAllowance.IS_PCB);
                        UpdateAllowance(Existing * -1, "0", sDeductCode, -772022, TableEmpAllowance.IS_PCB);

                    }
                    else
                    {
                        UpdateAllowance(dFinalValue, "0", CODE, TableEmpAllowance.ALLOWANCEID, TableEmpAllowance.IS_PCB);
                    }
                    if (!BackPayFixExists(PERIOD, CYCLE, EMPCODE, CODE, TablePayTrxAllowance.NO, TRIAL_RAN))
                        BackPayFixAllowance(CODE, TableEmpAllowance.ALLOWANCEID, TableEmpAllowance.CURR_CODE, CROSS_RATE);
                }

                else if (((!RELOADBASIC && _TORMENEX_ENABLED) || CODE == "UNAUTHLATE/R"))
                {
                    // No record found: with TORMENEX_ENABLED and no reload, or for UNAUTHLATE/R, a
                    // zero amount is written for the row NO after the cross-month dates are taken.
                    if (IS_XMONTH && XMONTH_EMPLOYEE)
                    {
                        WORKDAYFHALF = Com.FIRSTHALFX;
                        WORKDAYSHALF = Com.SECONDHALFX;
                        PERIODSTARTDATE = Com.PERIODSTARTDATEX;
                        PERIODMIDDATE = Com.PERIODMIDDATEX;
                        PERIODENDDATE = Com.PERIODENDDATEX;
                    }

                    double dFinalValue = 0;
                    // UNAUTHLATE/R passes CTYPE -1, so under RELOADBASIC UpdateAllowance adds zero
                    // to the stored amount instead of replacing it, and the code keeps its value.
                    if (CODE == "UNAUTHLATE/R")
                        UpdateAllowance(dFinalValue, "-1", CODE, ID, TableEmpAllowance.IS_PCB);
                    else
                        UpdateAllowance(dFinalValue, "0", CODE, ID, TableEmpAllowance.IS_PCB);
                }
                else if (is_formula_allow)
                {
                    // Formula allowances get a zero base; UpdateAllowance then keeps the stored
                    // amount unless RELOADBASIC or a nonzero script result applies, and returns
                    // early for codes in FormulaRateCode.
                    UpdateAllowance(0, "0", CODE, ID, TableEmpAllowance.IS_PCB);
                }
                else if (PROCESSTYPE == "0")
                {
                    // When PROCESSTYPE is 0 and no other branch applied, only the employer CPF
                    // reference on the row is refreshed.
                    UpdateEmployerCpfRef(CODE);
                }

                TableEmpAllowance = null;
            }       
        }
        #region allowance frequency
        /// <summary>
        /// Gets rate and amount from Com.GetCustomAllowance for the code and frequency. A positive
        /// frequency with a positive RATETYPE takes the formula values; otherwise RATE is left as
        /// passed and AMT_EE comes from the current transaction row. The sign comes from
        /// Com.MultipliedPosNeg for the shared CODE field, so CODE must hold the same code as
        /// ALLOW_CODE.
        /// </summary>
        public void GetDailyRatedEmployeeAmount(string ALLOW_CODE, double FREQ, ref double RATE, ref double AMT_EE)
        {
            Dictionary<string, double> _FORMULA_VALUES = new Dictionary<string, double>();
            _FORMULA_VALUES = Com.GetCustomAllowance(ALLOW_CODE.Trim(),
                FREQ, EMPCODE, PERIOD, CYCLE, BASESALARY, HRSWORKPERDAY, WORKDAYFHALF, WORKDAYSHALF);
            if (FREQ > 0 && _FORMULA_VALUES["RATETYPE"] > 0)
            {
                RATE = _FORMULA_VALUES["RATE"];
                AMT_EE = Math.Abs(_FORMULA_VALUES["AMT_EE"]) * Com.MultipliedPosNeg(CODE, PERIOD);
            }
            else
                AMT_EE = Math.Abs(TablePayTrxAllowance.AMT_EE) * Com.MultipliedPosNeg(CODE, PERIOD);
        }

        #endregion
        /// <summary>
        /// Returns which of five periods around the date's month contains the date by Com's
        /// cross-period bounds, trying the next month, the same month and then one, two and three
        /// months back, and stopping at the first hit. If none contains it, sPeriod comes back
        /// unchanged. Com is reset to PERIOD before returning.
        /// </summary>
        protected string GetAllowancePeriod(string sPeriod, DateTime dAllowanceDate)
        {
            string str = sPeriod;
            Dictionary<string, object> dictValues = new Dictionary<string, object>();
            List<string> P2P1C = new List<string>();
            int NY = dAllowanceDate.Year;
            // Month arithmetic with wrap-around: month 12 plus one becomes month 1 of the next
            // year, and month 1 minus one becomes month 12 of the previous year.
            int NM = dAllowanceDate.Month + 1;
            if (NM > 12) { NM = 1; NY++; }
            int _NY = dAllowanceDate.Year;
            int _NM = dAllowanceDate.Month - 1;
            if (_NM < 1) { _NM = 12; _NY--; }
            int _NY1 = _NY;
            int _NM1 = _NM - 1;
            if (_NM1 < 1) { _NM1 = 12; _NY1--; }
            int _NYY = _NY1;
            int _NMM = _NM1 - 1;
            if (_NMM < 1) { _NMM = 12; _NYY--; }
            P2P1C.Add(NY.ToString() + NM.ToString().PadLeft(2, '0'));  //1st priority sorting next period
            P2P1C.Add(dAllowanceDate.Year.ToString() + dAllowanceDate.Month.ToString().PadLeft(2, '0'));  //2nd priority sorting current period
            P2P1C.Add(_NY.ToString() + _NM.ToString().PadLeft(2, '0'));  //3rd priority sorting previous period
            P2P1C.Add(_NY1.ToString() + _NM1.ToString().PadLeft(2, '0'));  //4thd priority sorting previous previous period
            P2P1C.Add(_NYY.ToString() + _NMM.ToString().PadLeft(2, '0'));  //5thd priority sorting previous previous previous period
            // Because the next period is tried first, a date inside two overlapping cross periods
            // goes to the later one. Example: a date in month 1 of year Y tries month 2 and month
            // 1 of Y, then months 12, 11 and 10 of Y-1.
            for (int counter = 0; counter < P2P1C.Count; counter++)
            {
                dictValues = Com.CalculateCrossPeriods(P2P1C[counter]);
                if (dAllowanceDate >= DateTime.Parse(dictValues["PERIODSTARTX"].ToString()) && dAllowanceDate <= DateTime.Parse(dictValues["PERIODENDX"].ToString()))
                {
                    str = P2P1C[counter].ToString();
                    break;
                }
            }

            Com.CalculateCrossPeriods(PERIOD);            
            return str;
        }
        /// <summary>
        /// Writes NAMT to the allowance transaction. Rows with NO -772022 are deduction rows that
        /// are created when missing; any other code is written only if its row with NO iNO already
        /// exists. Under RELOADBASIC, CTYPE 0 replaces the stored amount and other values add to
        /// it. Currency amounts, rounding and the employer reference are refreshed on every write.
        /// </summary>
        protected void UpdateAllowance(double NAMT, string CTYPE, string CODE, int iNO, string AllowanceType)
        {
            SM = new SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);
            SM.ISENCRYPT_MyDB=ISENCRYPT;
            Dictionary<string, double> _FORMULA_VALUES = new Dictionary<string, double>();
            string s_EMOLL_RATE_ALLW_FMLR = string.Empty;

            // For two CUSTOMIZE_COMPANY values, a true SM.IsVa000 result leaves the row untouched.
            if (CUSTOMIZE_COMPANY == "AAPC" || CUSTOMIZE_COMPANY =="QANTAS")
            {
                if (SM.IsVa000(CODE, PERIOD, ref s_EMOLL_RATE_ALLW_FMLR))
                    return;
            }

            // FormulaRateCode is a comma-separated list compared after trimming and upper-casing,
            // so "ALW1, alw2" matches code ALW2; with SCRIPT_RUN such codes are left as they are.
            if (FormulaRateCode.Trim() != string.Empty)
            {
                
                string[] strRateCode = FormulaRateCode.Split(',');
                for (int j = 0; j < strRateCode.Length; j++)
                {
                    if (strRateCode[j].ToString().Trim().ToUpper() == CODE.Trim().ToUpper())
                    {
                        if (_SCRIPT_RUN)
                        {
                            return;
                        }
                    }
                }

            }

            if (lib == null)
                lib = new Library();
            _P_DTRXAW TablePayTrxAW = new DataAccess._P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            _EXRATE TableExch = new _EXRATE(CONNECTIONS, TRANSACTIONS);
            _ALLOWNCE TableAllowance = new _ALLOWNCE(CONNECTIONS, TRANSACTIONS);

            // Deduction-row branch: the code must exist in the allowance table for the period's
            // year, its row is found by code and NO -772022, and a missing row is created only for
            // a nonzero amount.
            if (iNO == -772022)
            {
                ALLOWANCE TableAllowanceCodes = new Lorrerex.PayrollCore.BusinessLogic.ALLOWANCE(CONNECTIONS, TRANSACTIONS);
                _P_DTRXAW Table = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
                TableAllowanceCodes.ClearDataSet();
                if (!TableAllowanceCodes.LoadByKey(CODE, PERIOD.Substring(0, 4)))
                {
                    return;
                }

                if (SM == null)
                    SM = new SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);

                if (Table != null)
                    Table.ClearDataSet();
                if (!Table.LoadByKey(PERIOD, CYCLE, EMPCODE, TableAllowanceCodes.ALLOW_CODE.Trim(), iNO, TRIAL_RAN))
                {
                    if (NAMT == 0)
                        return;
                    Table.AddNew();
                }
                else
                {
                    Table.ID = Table.ID;
                }

                // With IsCurrencyPO the rate is set here and may be set again by the currency
                // block below.
                if (IsCurrencyPO == "1")
                {
                    Table.EXCHANGE_RATE = NEXRATE;
                }


                Table.OT_TYPE = Table.OT_TYPE;
                Table.PERIOD = PERIOD;
                Table.CYCLE = CYCLE;
                Table.EMPCODE = EMPCODE;
                Table.NO = -772022;
                Table.PAYCODE = TableAllowanceCodes.ALLOW_CODE;
                // A row whose OT_TYPE holds the text -772022 keeps its stored AMT_EE instead of
                // taking NAMT.
                if (Table.OT_TYPE.Trim() == "-772022")
                {

                    NAMT = Table.AMT_EE;
                }
                Table.AMT_EE = NAMT;

                Table.FREQUENCY = Table.FREQUENCY;
                Table.RATE = Table.RATE;
                Table.DESCR = TableAllowanceCodes.DESC;
                Table.COMPANY = _COMPANYCODE;
                Table.DEPARTMENT = _DEPARTMENT;
                Table.CATEGORY = _CATEGORY;
                Table.COSTCENTER = _COSTCENTER;
                Table.BATCH_GROUP = BATCH_GROUP;
                if (TRIAL_RUN)
                    Table.TRIAL_RUN = "T";
                else
                    Table.TRIAL_RUN = "F";

                if (TableAllowanceCodes.IS_PCB == "R")
                    NAMT *= TablePayTrxAW.FREQUENCY;
                else if (RELOADBASIC)
                {
                    // AMT_EE already holds NAMT at this point; in both reload cases a nonzero
                    // script result under SCRIPT_RUN replaces it.
                    if (_SCRIPT_RUN == true && SM.GetValueFromFormulaCode(TableAllowanceCodes.ALLOW_CODE.Trim(), EMPCODE, PERIOD, CYCLE) != 0)
                        Table.AMT_EE = SM.GetValueFromFormulaCode(TableAllowanceCodes.ALLOW_CODE.Trim(), EMPCODE, PERIOD, CYCLE);
                    else
                        Table.AMT_EE = NAMT;
                }
                else
                {
                    if (_SCRIPT_RUN == true && SM.GetValueFromFormulaCode(TableAllowanceCodes.ALLOW_CODE.Trim(), EMPCODE, PERIOD, CYCLE) != 0)
                        Table.AMT_EE = SM.GetValueFromFormulaCode(TableAllowanceCodes.ALLOW_CODE.Trim(), EMPCODE, PERIOD, CYCLE);
                    else
                        Table.AMT_EE = Table.AMT_EE;

                }

                // Same exchange-rate rule as the other write methods: all three currency codes
                // must be present, and without RELOADBASIC the stored rate is reused.
                if ((TRANS_CURR_CODE.Trim() != string.Empty) && (FCURR_CODE.Trim() != string.Empty) && (LOCAL_CURR_CODE.Trim() != string.Empty))
                {

                    if (!RELOADBASIC)
                    {
                        NEXRATE = Table.EXCHANGE_RATE;
                    }


                    if (string.IsNullOrEmpty(FCURR_CODE))
                        Table.EXCHANGE_RATE = 1;
                    else if (IsCurrencyPO == "1")
                        Table.EXCHANGE_RATE = NEXRATE;
                    else if (TRANS_CURR_CODE.Trim() == FCURR_CODE.Trim())
                        Table.EXCHANGE_RATE = 1;
                    else
                        Table.EXCHANGE_RATE = NEXRATE;
                }
                else
                {
                    Table.EXCHANGE_RATE = 1;
                }

                Table.CPFREFERENCE = _EMPLOYER_CPF_REF;
                if (!RELOADBASIC)
                {
                    Table.FCURR_CODE = Table.FCURR_CODE;
                }
                else
                {
                    Table.FCURR_CODE = FCURR_CODE;
                }

                Table.SCURR_CODE = TRANS_CURR_CODE;

                if (TRANS_CURR_CODE.Trim() == FCURR_CODE.Trim())
                    Table.FAMOUNT_EE = Table.AMT_EE;
                else
                    Table.FAMOUNT_EE = Table.AMT_EE * Table.EXCHANGE_RATE;

                if (LOCAL_CURR_CODE != TRANS_CURR_CODE)
                    Table.CV_AMT_EE = Table.FAMOUNT_EE * NEXRATE_LOCAL;
                else
                    Table.CV_AMT_EE = Table.AMT_EE;

                if (IsCurrencyPO == "1" && RELOADBASIC)
                    Table.AMT_EE = Table.AMT_EE * Table.EXCHANGE_RATE;
                Table.SPLIT_AMT = Table.SPLIT_AMT;
                lib = new Library();
                Table.AMT_EE = lib.FltRound(lib.FltRound(Table.AMT_EE, 8), 2);
                Table.CV_AMT_EE = lib.FltRound(lib.FltRound(Table.CV_AMT_EE, 8), 2);
                Table.FAMOUNT_EE = lib.FltRound(lib.FltRound(Table.FAMOUNT_EE, 8), 2);
                Table.Save(10);
                Table = null;
                TableAllowanceCodes = null;
            }
            else
                if (TablePayTrxAW.LoadByKey(PERIOD, CYCLE, EMPCODE, CODE, iNO, TRIAL_RAN))
                {
                    // Regular branch: only an existing row with this code and NO is updated, and a
                    // missing row means nothing is written. Key and organisation fields are
                    // refreshed from this instance while rate, frequency and description keep
                    // their stored values.
                    TablePayTrxAW.PERIOD = PERIOD;
                    TablePayTrxAW.CYCLE = CYCLE;
                    TablePayTrxAW.EMPCODE = EMPCODE;
                    TablePayTrxAW.NO = TablePayTrxAW.NO;
                    TablePayTrxAW.PAYCODE = CODE;
                    TablePayTrxAW.RATE = TablePayTrxAW.RATE;
                    TablePayTrxAW.FREQUENCY = TablePayTrxAW.FREQUENCY;
                    TablePayTrxAW.ID = TablePayTrxAW.ID;
                    TablePayTrxAW.DESCR = TablePayTrxAW.DESCR;
                    TablePayTrxAW.COMPANY = _COMPANYCODE;
                    TablePayTrxAW.DEPARTMENT = _DEPARTMENT;
                    TablePayTrxAW.CATEGORY = _CATEGORY;
                    TablePayTrxAW.COSTCENTER = _COSTCENTER;
                    TablePayTrxAW.FCURR_CODE = TablePayTrxAW.FCURR_CODE;
                    TablePayTrxAW.BATCH_GROUP = _BATCH_GROUP;
                    if (TRIAL_RUN)
                        TablePayTrxAW.TRIAL_RUN = "T";
                    else
                        TablePayTrxAW.TRIAL_RUN = "F";

                    // Rate-type R amounts are per unit: NAMT 15 with frequency 4 becomes 60.
                    if (AllowanceType == "R")
                        NAMT *= TablePayTrxAW.FREQUENCY;

                    // NEXRATE is reset and TRANS_CURR_CODE is taken from the row, so both public
                    // fields change with every row written. In a multi-currency setup the rate
                    // from the row currency to FCURR_CODE is loaded; with IsCurrencyPO, the rate
                    // to the local currency.
                    NEXRATE = 1;
                    TRANS_CURR_CODE = TablePayTrxAW.SCURR_CODE.Trim();

                    if (IS_MULTI_CURRENCY.Trim() == "MULTI")
                    {
                        if ((LOCAL_CURR_CODE.Trim() != string.Empty) && (TRANS_CURR_CODE.Trim() != string.Empty))
                        {
                            TableExch.ClearDataSet();
                            if (FCURR_CODE.Trim().ToUpper() != TRANS_CURR_CODE.Trim().ToUpper())
                            {
                                TableExch.LoadByKey(TRANS_CURR_CODE, FCURR_CODE, PERIOD);
                                NEXRATE = TableExch.EX_RATE; // Get no localCurrCode exchange rate
                            }
                        }
                    }
                    else if (IsCurrencyPO == "1")
                    {
                        if (LOCAL_CURR_CODE.Trim() != string.Empty && TRANS_CURR_CODE.Trim() != string.Empty)
                        {
                            TableExch.ClearDataSet();
                            if (TRANS_CURR_CODE.Trim().ToUpper() != LOCAL_CURR_CODE.Trim().ToUpper())
                            {
                                TableExch.LoadByKey(TRANS_CURR_CODE, LOCAL_CURR_CODE, PERIOD);
                                NEXRATE = TableExch.EX_RATE; // Get no localCurrCode exchange rate
                            }
                        }
                    }

                    // Without RELOADBASIC, NEXRATE is replaced by the row's stored rate, so a rate
                    // looked up above reaches the row only under RELOADBASIC.
                    if ((TRANS_CURR_CODE.Trim() != string.Empty) && (FCURR_CODE.Trim() != string.Empty) && (LOCAL_CURR_CODE.Trim() != string.Empty))
                    {

                        if (!RELOADBASIC)
                        {
                            NEXRATE = TablePayTrxAW.EXCHANGE_RATE;
                        }


                        if (string.IsNullOrEmpty(FCURR_CODE))
                            TablePayTrxAW.EXCHANGE_RATE = 1;
                        else if (IsCurrencyPO == "1")
                            TablePayTrxAW.EXCHANGE_RATE = NEXRATE;
                        else if (TRANS_CURR_CODE.Trim() == FCURR_CODE.Trim())
                            TablePayTrxAW.EXCHANGE_RATE = 1;
                        else
                            TablePayTrxAW.EXCHANGE_RATE = NEXRATE;
                    }
                    else
                    {
                        TablePayTrxAW.EXCHANGE_RATE = 1;
                    }

                    // Under RELOADBASIC a nonzero script result wins, else CTYPE 0 replaces the
                    // amount and other CTYPE values add the rounded NAMT: stored 100 with NAMT 0
                    // and CTYPE -1 stays 100. Without RELOADBASIC the stored amount stays unless a
                    // nonzero script result applies.
                    if (_RELOADBASIC)
                    {
                        if (_SCRIPT_RUN == true && SM.GetValueFromFormulaCode(CODE.Trim(), EMPCODE, PERIOD, CYCLE) != 0)
                            TablePayTrxAW.AMT_EE = SM.GetValueFromFormulaCode(CODE.Trim(), EMPCODE, PERIOD, CYCLE);
                        else
                        {
                            if (CTYPE == "0")
                                TablePayTrxAW.AMT_EE = NAMT;
                            else
                                TablePayTrxAW.AMT_EE = TablePayTrxAW.AMT_EE + lib.FltRound(lib.FltRound(NAMT, 8), 2);
                        }
                    }
                    else if (_SCRIPT_RUN == true && SM.GetValueFromFormulaCode(CODE.Trim(), EMPCODE, PERIOD, CYCLE) != 0)
                        TablePayTrxAW.AMT_EE = SM.GetValueFromFormulaCode(CODE.Trim(), EMPCODE, PERIOD, CYCLE);
                    else
                        TablePayTrxAW.AMT_EE = TablePayTrxAW.AMT_EE;

                    // TORMENEX overrides with the custom formula result when frequency and rate type
                    // are positive. The sign comes from MultipliedPosNeg.
                    if (_TORMENEX_ENABLED)
                    {
                        _FORMULA_VALUES = Com.GetCustomAllowance(CODE.Trim(),
                            TablePayTrxAW.FREQUENCY, EMPCODE, PERIOD, CYCLE, BASESALARY, HRSWORKPERDAY, WORKDAYFHALF, WORKDAYSHALF);
                        if (TablePayTrxAW.FREQUENCY > 0 && _FORMULA_VALUES["RATETYPE"] > 0)
                        {
                            TablePayTrxAW.RATE = _FORMULA_VALUES["RATE"];
                            TablePayTrxAW.AMT_EE = Math.Abs(_FORMULA_VALUES["AMT_EE"]) * Com.MultipliedPosNeg(CODE, PERIOD);
                        }
                        else
                            TablePayTrxAW.AMT_EE = Math.Abs(TablePayTrxAW.AMT_EE) * Com.MultipliedPosNeg(CODE, PERIOD);
                    }

                    // FAMOUNT_EE converts with the row rate only when the row and foreign
                    // currencies differ; CV_AMT_EE applies NEXRATE_LOCAL only when the local
                    // currency differs from the trimmed row currency.
                    if (TRANS_CURR_CODE.Trim() == FCURR_CODE.Trim())
                        TablePayTrxAW.FAMOUNT_EE = TablePayTrxAW.AMT_EE;
                    else
                        TablePayTrxAW.FAMOUNT_EE = TablePayTrxAW.AMT_EE * TablePayTrxAW.EXCHANGE_RATE;

                    if (LOCAL_CURR_CODE != TRANS_CURR_CODE.Trim())
                        TablePayTrxAW.CV_AMT_EE = TablePayTrxAW.FAMOUNT_EE * NEXRATE_LOCAL;
                    else
                        TablePayTrxAW.CV_AMT_EE = TablePayTrxAW.AMT_EE;

                    if (!RELOADBASIC)
                    {
                        TablePayTrxAW.FCURR_CODE = TablePayTrxAW.FCURR_CODE;
                    }
                    else
                    {
                        TablePayTrxAW.FCURR_CODE = FCURR_CODE;
                    }

                    
                    TablePayTrxAW.SCURR_CODE = TRANS_CURR_CODE.Trim();
                    TablePayTrxAW.OT_TYPE = TablePayTrxAW.OT_TYPE;
                    
                    // With IsCurrencyPO and RELOADBASIC, AMT_EE is converted last, after the two
                    // derived amounts used its unconverted value.
                    if (IsCurrencyPO == "1" && RELOADBASIC)
                        TablePayTrxAW.AMT_EE = TablePayTrxAW.AMT_EE * TablePayTrxAW.EXCHANGE_RATE;

                    TablePayTrxAW.CPFREFERENCE = _EMPLOYER_CPF_REF;
                    TablePayTrxAW.SPLIT_AMT = TablePayTrxAW.SPLIT_AMT;
                    lib = new Library();
                    TablePayTrxAW.AMT_EE = lib.FltRound(lib.FltRound(TablePayTrxAW.AMT_EE, 8), 2);
                    TablePayTrxAW.CV_AMT_EE = lib.FltRound(lib.FltRound(TablePayTrxAW.CV_AMT_EE, 8), 2);
                    TablePayTrxAW.FAMOUNT_EE = lib.FltRound(lib.FltRound(TablePayTrxAW.FAMOUNT_EE, 8), 2);

                    TablePayTrxAW.Save(10);
                }

            TablePayTrxAW = null;
            TableAllowance = null;
            SM = null;
        }

        /// <summary>
        /// Refreshes only the employer CPF reference of the row found for the code, updating it
        /// directly by row ID without touching amounts.
        /// </summary>
        protected void UpdateEmployerCpfRef(string CODE)
        {
            _P_DTRXAW TablePayTrxAW = new DataAccess._P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            if (TablePayTrxAW.LoadByKey(PERIOD, CYCLE, EMPCODE, CODE, TRIAL_RAN))
            {
                TablePayTrxAW.UpdateDirectEmployerRef(TablePayTrxAW.ID, EMPLOYER_CPF_REF);
            }

            TablePayTrxAW = null;
            SM = null;
        }
        /// <summary>
        /// Decides whether the allowance record's date range overlaps the pay period. Cross-month
        /// employees compare exact dates with Com's cross-period bounds; others compare
        /// year*12+month indexes of PERIOD and the record dates. When a range is set, an employee
        /// hired after the period end or without a hire date is not entitled.
        /// </summary>
        public bool EntitleAllowance()
        {
            bool s = false;
            int NDAY = 0;
            int NMTH = START_MTH;
            int NYR = START_YEAR;
            int NEND_MTH = END_MTH;
            int NEND_YR = END_YEAR;

            // PERIOD must be YYYYMM; int.Parse throws otherwise.
            NPERIOD = int.Parse(PERIOD.Substring(0, 4)) * 12 + int.Parse(PERIOD.Substring(4, 2));
            NSTPERIOD = (NYR * 12) + NMTH;
            NEDPERIOD = (NEND_YR * 12) + NEND_MTH;

            if (XMONTH_EMPLOYEE && IS_XMONTH)
            {
                // An open ENDDATE counts as far in the future, so an allowance with no end covers
                // every later period.
                long startticks = EFFDATE.Ticks;
                long endticks;
                try
                {
                    endticks = (ENDDATE != Convert.ToDateTime("01/01/1900")) ? ENDDATE.Ticks : Convert.ToDateTime("2999-12-31").Ticks;
                }
                catch (Exception ex)
                {
                    throw new Exception("ENDDATE variable data error. ProratedAllowance.cs(ln:1209). " + ex.Message);
                }
                // Overlap is tested three ways after the hire test: the record spans the whole
                // cross period, its end falls inside it, or its start falls inside it. Example: an
                // allowance effective in the middle of the cross period with no end matches the
                // third test.
                long StartTicks = Com.PERIODSTARTDATEX.Ticks;
                long EndTicks = Com.PERIODENDDATEX.Ticks;

                // The hire test runs first, so a missing hire date denies the allowance even when
                // the record covers the period.
                if (HIRED_DATE > Com.PERIODENDDATEX || HIRED_DATE == Convert.ToDateTime("01/01/1900") || HIRED_DATE == null)
                    s = false;
                else if (startticks <= StartTicks && endticks >= EndTicks)
                    s = true;
                else if (endticks >= StartTicks && endticks <= EndTicks)
                    s = true;
                else if (startticks >= StartTicks && startticks <= EndTicks)
                    s = true;
                else if ((EFFDATE == Convert.ToDateTime("01/01/1900") || EFFDATE == null) && (ENDDATE == Convert.ToDateTime("01/01/1900") || ENDDATE == null))
                    s = true;
                else if ((EFFDATE == Convert.ToDateTime("01/01/1900") || EFFDATE == null) && endticks >= StartTicks)
                    s = true;
                else if ((ENDDATE == Convert.ToDateTime("01/01/1900") || ENDDATE == null) && startticks <= EndTicks)
                    s = true;
            }
            else
            {
                // No dates on the record means always entitled, without the hire-date test.
                if ((EFFDATE == DEFAULT_DATE || EFFDATE == null) && (ENDDATE == DEFAULT_DATE || ENDDATE == null))
                {
                    s = true;
                }
                else if (EFFDATE > DEFAULT_DATE)
                {
                    // Month indexes are rebuilt from EFFDATE and ENDDATE, replacing those from
                    // START_* and END_*. Example: effective month 3 and end month 5 of the same
                    // year entitle periods in months 3 to 5; month 6 needs one of the later tests.
                    NYR = EFFDATE.Year;
                    NMTH = EFFDATE.Month;
                    NDAY = EFFDATE.Day;
                    NEND_YR = ENDDATE.Year;
                    NEND_MTH = ENDDATE.Month;
                    NDAY = ENDDATE.Day;

                    NSTPERIOD = (NYR * 12) + NMTH;
                    NEDPERIOD = (NEND_YR * 12) + NEND_MTH;

                    // An open ENDDATE yields an end index near 1900 × 12, so the range test fails
                    // and the next test, which accepts any period from the start month on, handles
                    // it.
                    if (HIRED_DATE > Com.PERIODENDDATE || HIRED_DATE == DEFAULT_DATE || HIRED_DATE == null)
                        s = false;
                    else if (NPERIOD >= NSTPERIOD && NPERIOD <= NEDPERIOD) 
                        s = true;
                    else if ((NPERIOD >= NSTPERIOD && ENDDATE == DEFAULT_DATE) || ENDDATE == null) 
                        s = true; 
                    else if ((EFFDATE == DEFAULT_DATE || EFFDATE == null) && NPERIOD <= NEDPERIOD) 
                        s = true; 
                    else if (ENDDATE >= Com.PERIODSTARTDATEX && ENDDATE <= Com.PERIODENDDATEX && STARTDATE <= Com.PERIODENDDATEX)
                        s = true;  //location allowance are not prorated, becasue ENDDATE and EFFDATE are all updated with NEW Location Effective Date.
                }
                else if ((START_MTH) == 0 && (END_MTH) == 0) //  If employee allowance do not have dates.
                    s = true;
                else if (NPERIOD >= NSTPERIOD && NPERIOD <= NEDPERIOD) // Check allowance starttime against cycle.
                    s = true;
            }
            return s;
        }

        /// <summary>
        /// While processing, check for existing other leave
        /// Existing other leave are those leave which is approved
        /// and is not cancelled during the middle of payroll process
        /// Take note that this function will take in the allowance's paycode (s_Allowance_Paycode) 
        /// and relate it with _LEAV_TRX.LEAVE_CODE
        /// </summary>
        /// <returns></returns>
        #region Allowance Factors
        public double GetOtherLeave(string PERIOD, string CYCLE, string CODE, string LeavePeriod = null)
        {
            // Sums approved leave for up to 15 other-leave codes set on the payroll parameter row
            // of the allowance and profile, giving 0 without a row. The cycle argument is passed
            // as both cycles, so only leave of that one cycle counts, and LeavePeriod narrows rows
            // only in the customized branch of GetNSPDayOtherByPayPeriod.
            if (LeavePeriod == null)
                LeavePeriod = PERIOD;

            double NOTHERLEAVE = 0;
            _PPARA_PR PPayroll = new DataAccess._PPARA_PR(CONNECTIONS, TRANSACTIONS);
            if (PPayroll.LoadByKey(CODE, PROFILECODE))
            {
                if (PPayroll.OTH1.Trim() != "")
                    NOTHERLEAVE += GetNSPDayOtherByPayPeriod(PERIOD, PPayroll.OTH1.Trim(), CYCLE, CYCLE, LeavePeriod); // for period, search for leave where cycle=c1 or cycle=c2 or cycle=c3
                if (PPayroll.OTH2.Trim() != "")
                    NOTHERLEAVE += GetNSPDayOtherByPayPeriod(PERIOD, PPayroll.OTH2.Trim(), CYCLE, CYCLE, LeavePeriod);
                if (PPayroll.OTH3.Trim() != "")
                    NOTHERLEAVE += GetNSPDayOtherByPayPeriod(PERIOD, PPayroll.OTH3.Trim(), CYCLE, CYCLE, LeavePeriod);
                if (PPayroll.OTH4.Trim() != "")
                    NOTHERLEAVE += GetNSPDayOtherByPayPeriod(PERIOD, PPayroll.OTH4.Trim(), CYCLE, CYCLE, LeavePeriod);
                if (PPayroll.OTH5.Trim() != "")
                    NOTHERLEAVE += GetNSPDayOtherByPayPeriod(PERIOD, PPayroll.OTH5.Trim(), CYCLE, CYCLE, LeavePeriod);
                if (PPayroll.OTH6.Trim() != "")
                    NOTHERLEAVE += GetNSPDayOtherByPayPeriod(PERIOD, PPayroll.OTH6.Trim(), CYCLE, CYCLE, LeavePeriod);
                if (PPayroll.OTH7.Trim() != "")
                    NOTHERLEAVE += GetNSPDayOtherByPayPeriod(PERIOD, PPayroll.OTH7.Trim(), CYCLE, CYCLE, LeavePeriod);
                if (PPayroll.OTH8.Trim() != "")
                    NOTHERLEAVE += GetNSPDayOtherByPayPeriod(PERIOD, PPayroll.OTH8.Trim(), CYCLE, CYCLE, LeavePeriod);
                if (PPayroll.OTH9.Trim() != "")
                    NOTHERLEAVE += GetNSPDayOtherByPayPeriod(PERIOD, PPayroll.OTH9.Trim(), CYCLE, CYCLE, LeavePeriod);
                if (PPayroll.OTH10.Trim() != "")
                    NOTHERLEAVE += GetNSPDayOtherByPayPeriod(PERIOD, PPayroll.OTH10.Trim(), CYCLE, CYCLE, LeavePeriod);
                if (PPayroll.OTH11.Trim() != "")
                    NOTHERLEAVE += GetNSPDayOtherByPayPeriod(PERIOD, PPayroll.OTH11.Trim(), CYCLE, CYCLE, LeavePeriod);
                if (PPayroll.OTH12.Trim() != "")
                    NOTHERLEAVE += GetNSPDayOtherByPayPeriod(PERIOD, PPayroll.OTH12.Trim(), CYCLE, CYCLE, LeavePeriod);
                if (PPayroll.OTH13.Trim() != "")
                    NOTHERLEAVE += GetNSPDayOtherByPayPeriod(PERIOD, PPayroll.OTH13.Trim(), CYCLE, CYCLE, LeavePeriod);
                if (PPayroll.OTH14.Trim() != "")
                    NOTHERLEAVE += GetNSPDayOtherByPayPeriod(PERIOD, PPayroll.OTH14.Trim(), CYCLE, CYCLE, LeavePeriod);
                if (PPayroll.OTH15.Trim() != "")
                    NOTHERLEAVE += GetNSPDayOtherByPayPeriod(PERIOD, PPayroll.OTH15.Trim(), CYCLE, CYCLE, LeavePeriod);
            }
            PPayroll = null;
            return NOTHERLEAVE;
        }

        /// <summary>
        /// While processing, check for existing NSP
        /// </summary>
        /// <returns></returns>
        public double GetNSPDay(string PERIOD, string NSPCODE, string CYCLE1, string CYCLE2)
        {
            // Adds DAY and HOUR of approved leave rows for the code in either cycle, as stored
            // with no hours-per-day conversion. The generic NSP code is replaced by CP38_CODE when
            // that is set.
            double NNSPDAY = 0;
            if (NSPCODE == "NSP")
            {
                NSPCODE = CP38_CODE;
                if (NSPCODE == "")
                    NSPCODE = "NSP";
            }

            _LEAV_TRX PLeavTrx = new DataAccess._LEAV_TRX(CONNECTIONS, TRANSACTIONS);
            PLeavTrx.LoadByKeyByPayPeriod(EMPCODE, NSPCODE, PERIOD);

            for (int i = 0; i < PLeavTrx.RowCount; i++)
            {
                if (PLeavTrx.CYCLE != CYCLE1 && PLeavTrx.CYCLE != CYCLE2)
                {
                    PLeavTrx.MoveNext(); continue;
                }
                if (PLeavTrx.APPROVED == "Y")
                {
                    NNSPDAY = NNSPDAY + PLeavTrx.DAY + PLeavTrx.HOUR;
                }
                PLeavTrx.MoveNext();
            }
            PLeavTrx = null;
            return NNSPDAY;
        }

        /// <summary>
        /// Same sum as GetNSPDay without the CP38_CODE substitution, loading rows with LoadByKey
        /// instead of LoadByKeyByPayPeriod.
        /// </summary>
        public double GetNSPDayOther(string PERIOD, string NSPCODE, string CYCLE1, string CYCLE2)
        {
            double NNSPDAY = 0;

            _LEAV_TRX PLeavTrx = new DataAccess._LEAV_TRX(CONNECTIONS, TRANSACTIONS);
            PLeavTrx.LoadByKey(EMPCODE, NSPCODE, PERIOD);

            for (int i = 0; i < PLeavTrx.RowCount; i++)
            {
                if (PLeavTrx.CYCLE != CYCLE1 && PLeavTrx.CYCLE != CYCLE2)
                {
                    PLeavTrx.MoveNext(); continue;
                }
                if (PLeavTrx.APPROVED == "Y")
                {
                    NNSPDAY = NNSPDAY + PLeavTrx.DAY + PLeavTrx.HOUR;
                }
                PLeavTrx.MoveNext();
            }

            PLeavTrx = null;
            return NNSPDAY;
        }

        /// <summary>
        /// Counts approved leave days of one code for a pay period. One CUSTOMIZE_COMPANY value
        /// sums raw DAY and HOUR for rows whose leave period equals LeavePeriod. All others keep
        /// only rows dated within the allowance window, convert hours by hours per day and, for
        /// calendar-method leave codes, weigh each day by the employee calendar.
        /// </summary>
        public double GetNSPDayOtherByPayPeriod(string PERIOD, string NSPCODE, string CYCLE1, string CYCLE2, string LeavePeriod)
        {
            if (CUSTOMIZE_COMPANY == "UEMS")
            {
                double NNSPDAY = 0;

                _LEAV_TRX PLeavTrx = new DataAccess._LEAV_TRX(CONNECTIONS, TRANSACTIONS);
                PLeavTrx.LoadByKeyByPayPeriod(EMPCODE, NSPCODE, PERIOD);

                for (int i = 0; i < PLeavTrx.RowCount; i++)
                {
                    if (PLeavTrx.CYCLE != CYCLE1 && PLeavTrx.CYCLE != CYCLE2)
                    {
                        PLeavTrx.MoveNext(); continue;
                    }

                    if (PLeavTrx.PERIOD != LeavePeriod)
                    {
                        PLeavTrx.MoveNext(); continue;
                    }

                    if (PLeavTrx.APPROVED == "Y")
                    {
                        NNSPDAY = NNSPDAY + PLeavTrx.DAY + PLeavTrx.HOUR;
                    }
                    PLeavTrx.MoveNext();
                }

                PLeavTrx = null;
                return NNSPDAY;
            }
            else
            {
                
                _EMPLOYEECALENDAR employeecalendar = new DataAccess._EMPLOYEECALENDAR(CONNECTIONS, TRANSACTIONS);
                bool IsCalendar = false;
                _CODETABLE PCodeTable = new _CODETABLE(CONNECTIONS, TRANSACTIONS);
                if (PCodeTable.LoadByKey(NSPCODE, "LEA"))
                {
                    // Calendar weighting applies when the leave code's METHOD is C, except under
                    // formula 05.
                    if (PRORATE_ALLW_FMLR != "05" && PCodeTable.METHOD.Trim() == "C")
                    {
                        IsCalendar = true;
                    }
                }
                if (PCodeTable.RowCount > 0) PCodeTable.ClearDataSet();


                double NNSPDAY = 0;

                _LEAV_TRX PLeavTrx = new DataAccess._LEAV_TRX(CONNECTIONS, TRANSACTIONS);
                PLeavTrx.LoadByKeyByPayPeriod(EMPCODE, NSPCODE, PERIOD);
                for (int i = 0; i < PLeavTrx.RowCount; i++)
                {
                    if (PLeavTrx.CYCLE != CYCLE1 && PLeavTrx.CYCLE != CYCLE2)
                    {
                        PLeavTrx.MoveNext(); continue;
                    }
                    //Effective date is added as for allowance change during the month and the code's Prorate is 05 (calender base) 2016.04.14
                    if (IS_CONTINUITY_ALLOWANCE)
                    {
                        // Leave dated before the chain's earliest effective date, or before
                        // EFFDATE when there is no chain, does not reduce this allowance.
                        if (PLeavTrx.DATE < CONTINUITY_ALLOWANCE_EFFECTIVE_DATE)
                        {
                            PLeavTrx.MoveNext(); continue;
                        }
                    }
                    else
                    {
                        if (PLeavTrx.DATE < EFFDATE)
                        {
                            PLeavTrx.MoveNext(); continue;
                        }
                    }

                    //ENDDATE is added 2016.08.10 as some of the allowance was terminated in the middlle of month
                    if (PLeavTrx.DATE > ENDDATE && ENDDATE != DateTime.Parse("01/01/1900"))
                    {
                        PLeavTrx.MoveNext(); continue;
                    }

                    if (PLeavTrx.APPROVED == "Y")
                    {
                        double hrsperday = 0;
                        // Hours per day come from the employee's WORKINGHOURS when
                        // IS_USE_EMPLOYEE_WORKINGHOURS is set, else from HRSWORKPERDAY.
                        if (IS_USE_EMPLOYEE_WORKINGHOURS)
                            hrsperday = WORKINGHOURS;
                        else
                            hrsperday = HRSWORKPERDAY;

                        if (IsCalendar)
                        {
                            employeecalendar.ClearDataSet();
                            employeecalendar.LoadByKey(EMPCODE, PLeavTrx.DATE, PLeavTrx.DATE);
                            // Calendar codes: F counts the full leave, O counts nothing, H at most
                            // 0.5 and Q at most 0.25; other codes count nothing. Example at 8
                            // hours a day: 3 hours on an H day gives 0.375, on a Q day 0.25.
                            if (employeecalendar.WORKCODE == "F")
                            {
                                NNSPDAY = NNSPDAY + PLeavTrx.DAY + (PLeavTrx.HOUR / hrsperday);
                            }
                            else if (employeecalendar.WORKCODE == "O")
                            {
                            }
                            else if (employeecalendar.WORKCODE == "H")
                            {
                                if (PLeavTrx.DAY + (PLeavTrx.HOUR / hrsperday) > (0.5)) NNSPDAY += 0.5;
                                else NNSPDAY = NNSPDAY + PLeavTrx.DAY + (PLeavTrx.HOUR / hrsperday);

                            }
                            else if (employeecalendar.WORKCODE == "Q")
                            {
                                if (PLeavTrx.DAY + (PLeavTrx.HOUR / hrsperday) > (0.25)) NNSPDAY += 0.25;
                                else NNSPDAY = NNSPDAY + PLeavTrx.DAY + (PLeavTrx.HOUR / hrsperday);
                            }
                        }
                        else
                        {
                            NNSPDAY = NNSPDAY + PLeavTrx.DAY + (PLeavTrx.HOUR / hrsperday);
                        }
                    }
                    PLeavTrx.MoveNext();
                }

                PLeavTrx = null;
                employeecalendar = null;
                return NNSPDAY;
            }
        }

        /// <summary>
        /// Same day counting as the non-customized branch of GetNSPDayOtherByPayPeriod, but rows
        /// are filtered by PAY_CYCLE instead of CYCLE. LeaveTaken, BackPayFixAllowance and
        /// DoProrateAllowance use it for NPL, absent, annual, sick, NPL hour and infant leave
        /// codes.
        /// </summary>
        public double GetLeaveDayByPayPeriod(string PERIOD, string LEAVE_CODE, string PAYCYCLE)
        {
            _EMPLOYEECALENDAR employeecalendar = new DataAccess._EMPLOYEECALENDAR(CONNECTIONS, TRANSACTIONS);
            bool IsCalendar = false;
            _CODETABLE PCodeTable = new _CODETABLE(CONNECTIONS, TRANSACTIONS);
            if (PCodeTable.LoadByKey(LEAVE_CODE, "LEA"))
            {
                if (PRORATE_ALLW_FMLR != "05" && PCodeTable.METHOD.Trim() == "C")
                {
                    IsCalendar = true;
                }
            }
            if (PCodeTable.RowCount > 0) PCodeTable.ClearDataSet();


            double Leave = 0;

            _LEAV_TRX PLeavTrx = new DataAccess._LEAV_TRX(CONNECTIONS, TRANSACTIONS);
            PLeavTrx.LoadByKeyByPayPeriod(EMPCODE, LEAVE_CODE, PERIOD);
            for (int i = 0; i < PLeavTrx.RowCount; i++)
            {
                if (PLeavTrx.PAY_CYCLE != PAYCYCLE)
                {
                    PLeavTrx.MoveNext(); continue;
                }

                if (IS_CONTINUITY_ALLOWANCE)
                {
                    if (PLeavTrx.DATE < CONTINUITY_ALLOWANCE_EFFECTIVE_DATE)
                    {
                        PLeavTrx.MoveNext(); continue;
                    }
                }
                else
                {
                    if (PLeavTrx.DATE < EFFDATE)
                    {
                        PLeavTrx.MoveNext(); continue;
                    }
                }

                if (PLeavTrx.DATE > ENDDATE && ENDDATE != DateTime.Parse("01/01/1900"))
                {
                    PLeavTrx.MoveNext(); continue;
                }

                if (PLeavTrx.APPROVED == "Y")
                {
                    double hrsperday = 0;

                    if (IS_USE_EMPLOYEE_WORKINGHOURS)
                        hrsperday =WORKINGHOURS;
                    else
                        hrsperday = HRSWORKPERDAY;

                    if (IsCalendar)
                    {
                        employeecalendar.ClearDataSet();
                        employeecalendar.LoadByKey(EMPCODE, PLeavTrx.DATE, PLeavTrx.DATE);
                        if (employeecalendar.WORKCODE == "F")
                        {
                            Leave = Leave + PLeavTrx.DAY + (PLeavTrx.HOUR / hrsperday);
                        }
                        else if (employeecalendar.WORKCODE == "O")
                        {
                        }
                        else if (employeecalendar.WORKCODE == "H")
                        {
                            if (PLeavTrx.DAY + (PLeavTrx.HOUR / hrsperday) > (0.5)) Leave += 0.5;
                            else Leave = Leave + PLeavTrx.DAY + (PLeavTrx.HOUR / hrsperday);

                        }
                        else if (employeecalendar.WORKCODE == "Q")
                        {
                            if (PLeavTrx.DAY + (PLeavTrx.HOUR / HRSWORKPERDAY) > (0.25)) Leave += 0.25;
                            else Leave = Leave + PLeavTrx.DAY + (PLeavTrx.HOUR / hrsperday);
                        }
                    }
                    else
                    {
                        Leave = Leave + PLeavTrx.DAY + (PLeavTrx.HOUR / hrsperday);
                    }
                }
                PLeavTrx.MoveNext();
            }
            PLeavTrx = null;
            employeecalendar = null;
            return Leave;
        }

        /// <summary>
        /// Subtracts the days of processed infant leave records inside the allowance window from a
        /// total taken from transactions, leaving the part keyed in by hand. Example: transaction
        /// total 3 and 2 recorded days leave 1.
        /// </summary>
        public double GetManualKeyInInfantLeaveFrequency(double phtrxTotalLeaveFrequency, string LeaveCode)
        {
            _LEAV_TRX PLeavTrx = new DataAccess._LEAV_TRX(CONNECTIONS, TRANSACTIONS);
            if (PLeavTrx.LoadByKeyInfantProcessed(EMPCODE, PERIOD, CYCLE, LeaveCode))
            {
                PLeavTrx.Rewind();
                for (int i = 0; i < PLeavTrx.RowCount; i++)
                {
                    if (PLeavTrx.DATE < EFFDATE)
                    {
                        PLeavTrx.MoveNext(); continue;
                    }

                    if (PLeavTrx.DATE > ENDDATE && ENDDATE != DateTime.Parse("01/01/1900"))
                    {
                        PLeavTrx.MoveNext(); continue;
                    }
                    phtrxTotalLeaveFrequency -= PLeavTrx.DAY;
                    PLeavTrx.MoveNext();
                }
            }
            return phtrxTotalLeaveFrequency;
        }

        /// <summary>
        /// Subtracts approved processed leave of one code, days plus hours over hours per day, from
        /// a transaction total. Example: total 2.5 and one row of 2 days 4 hours at 8 hours a day
        /// leave 0. LeaveTaken adds this remainder to the window-filtered leave from
        /// GetLeaveDayByPayPeriod.
        /// </summary>
        public double GetManualKeyInLeaveFrequency(double phtrxTotalLeaveFrequency, string LeaveCode)
        {
            _LEAV_TRX PLeavTrx = new DataAccess._LEAV_TRX(CONNECTIONS, TRANSACTIONS);
            if (PLeavTrx.LoadByKeyNPLProcessed(EMPCODE, PERIOD, CYCLE))
            {
                PLeavTrx.Rewind();
                for (int i = 0; i < PLeavTrx.RowCount; i++)
                {
                    if (PLeavTrx.LEAVE_CODE.Trim() != LeaveCode.Trim() ||
                        PLeavTrx.APPROVED != "Y")
                    {
                        PLeavTrx.MoveNext(); continue;
                    }

                    if (IS_USE_EMPLOYEE_WORKINGHOURS)
                        phtrxTotalLeaveFrequency = phtrxTotalLeaveFrequency - (PLeavTrx.DAY) - (PLeavTrx.HOUR / WORKINGHOURS);
                    else
                        phtrxTotalLeaveFrequency = phtrxTotalLeaveFrequency - (PLeavTrx.DAY) - (PLeavTrx.HOUR / HRSWORKPERDAY);
                    PLeavTrx.MoveNext();
                }
            }
            return phtrxTotalLeaveFrequency;
        }

        /// <summary>
        /// Counts days in the employee calendar between the dates: every row under
        /// HIRE_TERMINATE_PRORATE 05, otherwise 1 per F day and 0.5 per H day. Example: 10 rows
        /// with 8 F, 1 H and 1 O give 8.5, or 10 under 05. The parameters hide the STARTDATE and
        /// ENDDATE fields.
        /// </summary>
        public double GetWorkDay(DateTime STARTDATE, DateTime ENDDATE)
        {
            double NDAY = 0;
            _EMPLOYEECALENDAR TableCalendar = new _EMPLOYEECALENDAR(CONNECTIONS, TRANSACTIONS);
            if (TableCalendar.LoadByKey(EMPCODE, STARTDATE, ENDDATE))
            {
                TableCalendar.Rewind();
                for (int i = 0; i < TableCalendar.RowCount; i++)
                {
                    if (TableCalendar.DATE > ENDDATE)
                        break;

                    if (HIRE_TERMINATE_PRORATE == "05")
                        NDAY++;
                    else
                        if (TableCalendar.WORKCODE == "F")
                            NDAY++;
                        else if (TableCalendar.WORKCODE == "H")
                            NDAY +=0.5;
                    TableCalendar.MoveNext();
                }
            }
            TableCalendar = null;
            return NDAY;
        }
        /// <summary>
        /// Writes a back-pay amount for an allowance, to its BACKALLOW code when one is set or to
        /// the code itself. Codes with a multi-currency setting other than NONE are not written. A
        /// missing row is created only under RELOADBASIC, with a new negative NO below the lowest
        /// existing one, and OT_TYPE stores iONO.
        /// </summary>
        protected void UpdateBackAllowance(double AMT, string CODE, int iONO, string CurrCode)
        {
            SM = new SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);
            SM.ISENCRYPT_MyDB=ISENCRYPT;
            string sPayCode, sDescr;
            bool bBack = false;
            _EXRATE TableExch = new _EXRATE(CONNECTIONS, TRANSACTIONS);
            ALLOWANCE TableAllowanceCodes = new Lorrerex.PayrollCore.BusinessLogic
                .ALLOWANCE(CONNECTIONS, 
                TRANSACTIONS
                );

            //find the child guarantee code
            if (TableAllowanceCodes.LoadByKey(CODE, PERIOD.Substring(0, 4)))
            {
                // An empty BACKALLOW means the amount goes to the allowance's own code and no
                // back-code rate lookup is made.
                if (TableAllowanceCodes.BACKALLOW == "")
                {
                    sPayCode = TableAllowanceCodes.ALLOW_CODE;
                    bBack = false;
                }
                else
                {
                    sPayCode = TableAllowanceCodes.BACKALLOW;
                    bBack = true;
                }



                if (TableAllowanceCodes.MULTI_CURR !="" && TableAllowanceCodes.MULTI_CURR != null && TableAllowanceCodes.MULTI_CURR != "NONE")
                    return;
            }
            else
            {
                // A code not found in the allowance table is written under its own code.
                sPayCode = CODE;
            }

            // Only back codes look up a multi-currency rate, from the row currency to FCURR_CODE
            // for PERIOD.
            if (bBack)
            {
                if (IS_MULTI_CURRENCY.Trim() == "MULTI")
                {
                    if ((LOCAL_CURR_CODE.Trim() != string.Empty) && (TRANS_CURR_CODE.Trim() != string.Empty))
                    {
                        TableExch.ClearDataSet();
                        if (FCURR_CODE.Trim().ToUpper() != TRANS_CURR_CODE.Trim().ToUpper())
                        {
                            TableExch.LoadByKey(TRANS_CURR_CODE, FCURR_CODE, PERIOD);
                            NEXRATE = TableExch.EX_RATE; // Get no localCurrCode exchange rate
                        }
                    }
                }
            }   

            //Get description of main code
            if (TableAllowanceCodes.RowCount > 0) TableAllowanceCodes.ClearDataSet();
            if (TableAllowanceCodes.LoadByKey(sPayCode, PERIOD.Substring(0, 4)))
                sDescr = TableAllowanceCodes.DESC;

            int pos = -1;
            _P_DTRXAW TableTrxAw = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            if (TableTrxAw.RowCount > 0) TableTrxAw.ClearDataSet();
            // pos is one below the lowest NO among this employee's rows when that NO is negative,
            // so a lowest NO of -5 gives a new row -6; otherwise pos stays -1.
            if (TableTrxAw.LoadByMinKey1(PERIOD, CYCLE, EMPCODE, TRIAL_RAN))
            {
                if (TableTrxAw.NO <= -1)
                    pos = TableTrxAw.NO - 1;
            }

            if (TableTrxAw.RowCount > 0) TableTrxAw.ClearDataSet();
            //No paycode exists
            if (!TableTrxAw.LoadByKeyBackPay(PERIOD, CYCLE, EMPCODE, sPayCode, iONO, TRIAL_RAN))
            {
                // Without RELOADBASIC no row is created, so back pay only lands in rows that
                // already exist.
                if (!RELOADBASIC)
                    return;
                else
                {
                    TableTrxAw.AddNew();
                    TableTrxAw.NO = pos;
                }
            }
            else
            {
                TableTrxAw.ID = TableTrxAw.ID;
                TableTrxAw.NO = TableTrxAw.NO;
            }

            TableTrxAw.PAYCODE = sPayCode;
            TableTrxAw.EMPCODE = EMPCODE;
            TableTrxAw.PERIOD = PERIOD;
            TableTrxAw.CYCLE = CYCLE;
            TableTrxAw.RATE = TableTrxAw.RATE;
            TableTrxAw.FREQUENCY = TableTrxAw.FREQUENCY;
            TableTrxAw.DESCR = TableTrxAw.DESCR;
            TableTrxAw.COMPANY = _COMPANYCODE;
            TableTrxAw.DEPARTMENT = _DEPARTMENT;
            TableTrxAw.CATEGORY = _CATEGORY;
            TableTrxAw.COSTCENTER = _COSTCENTER;
            TableTrxAw.FCURR_CODE = _FCURR_CODE;
            TableTrxAw.BATCH_GROUP = _BATCH_GROUP;
            if (TRIAL_RUN)
                TableTrxAw.TRIAL_RUN = "T";
            else
                TableTrxAw.TRIAL_RUN = "F";

            // Under RELOADBASIC the back-pay amount replaces AMT_EE unless a nonzero script result
            // applies; otherwise the stored amount is kept.
            if (_RELOADBASIC)
            {

                if (_SCRIPT_RUN == true && SM.GetValueFromFormulaCode(sPayCode.Trim(), EMPCODE, PERIOD, CYCLE) != 0)
                    TableTrxAw.AMT_EE = SM.GetValueFromFormulaCode(sPayCode.Trim(), EMPCODE, PERIOD, CYCLE);
                else
                    TableTrxAw.AMT_EE = AMT;
            }
            else if (_SCRIPT_RUN == true && SM.GetValueFromFormulaCode(sPayCode.Trim(), EMPCODE, PERIOD, CYCLE) != 0)
                TableTrxAw.AMT_EE = SM.GetValueFromFormulaCode(sPayCode.Trim(), EMPCODE, PERIOD, CYCLE);
            else
                TableTrxAw.AMT_EE = TableTrxAw.AMT_EE;

            // TORMENEX_ENABLED forces the sign from Com.MultipliedPosNeg onto the back-pay code's
            // amount.
            if (_TORMENEX_ENABLED)
                TableTrxAw.AMT_EE = Math.Abs(TableTrxAw.AMT_EE) * Com.MultipliedPosNeg(sPayCode, PERIOD);

            if ((TRANS_CURR_CODE.Trim() != string.Empty) && (FCURR_CODE.Trim() != string.Empty) && (LOCAL_CURR_CODE.Trim() != string.Empty))
            {

                if (!RELOADBASIC)
                {
                    NEXRATE = TableTrxAw.EXCHANGE_RATE;
                }


                if (string.IsNullOrEmpty(FCURR_CODE))
                    TableTrxAw.EXCHANGE_RATE = 1;
                else if (IsCurrencyPO == "1")
                    TableTrxAw.EXCHANGE_RATE = NEXRATE;
                else if (TRANS_CURR_CODE.Trim() == FCURR_CODE.Trim())
                    TableTrxAw.EXCHANGE_RATE = 1;
                else
                    TableTrxAw.EXCHANGE_RATE = NEXRATE;
            }
            else
            {
                TableTrxAw.EXCHANGE_RATE = 1;
            }

            TableTrxAw.CPFREFERENCE = _EMPLOYER_CPF_REF;
            if (!RELOADBASIC)
            {
                TableTrxAw.FCURR_CODE = TableTrxAw.FCURR_CODE;
            }
            else
            {
                TableTrxAw.FCURR_CODE = FCURR_CODE;
            }

            TableTrxAw.SCURR_CODE = TRANS_CURR_CODE;

            if (TRANS_CURR_CODE.Trim() == FCURR_CODE.Trim())
                TableTrxAw.FAMOUNT_EE = TableTrxAw.AMT_EE;
            else
                TableTrxAw.FAMOUNT_EE = TableTrxAw.AMT_EE * TableTrxAw.EXCHANGE_RATE;

            if (LOCAL_CURR_CODE != TRANS_CURR_CODE)
                TableTrxAw.CV_AMT_EE = TableTrxAw.FAMOUNT_EE * NEXRATE_LOCAL;
            else
                TableTrxAw.CV_AMT_EE = TableTrxAw.AMT_EE;

            if (IsCurrencyPO == "1" && RELOADBASIC)
                TableTrxAw.AMT_EE = TableTrxAw.AMT_EE * TableTrxAw.EXCHANGE_RATE;

            lib = new Library();
            TableTrxAw.AMT_EE = lib.FltRound(lib.FltRound(TableTrxAw.AMT_EE, 8), 2);
            TableTrxAw.CV_AMT_EE = lib.FltRound(lib.FltRound(TableTrxAw.CV_AMT_EE, 8), 2);
            TableTrxAw.FAMOUNT_EE = lib.FltRound(lib.FltRound(TableTrxAw.FAMOUNT_EE, 8), 2);
            TableTrxAw.CPFREFERENCE = _EMPLOYER_CPF_REF;
            TableTrxAw.OT_TYPE = iONO.ToString();
            TableTrxAw.SPLIT_AMT = TableTrxAw.SPLIT_AMT;
            TableTrxAw.Save(10);
            TableTrxAw = null;
            TableAllowanceCodes = null;
            SM = null;
            lib = null;

        }

        /// <summary>
        /// Computes back pay for an allowance whose EFFDATE is earlier than the cycle holding its
        /// STARTDATE: for every month from EFFDATE up to STARTDATE it pays the full amount less the
        /// share for days before EFFDATE and leave, and writes the sum through UpdateBackAllowance.
        /// Example: full 200 over two owed months, the first with 10 of 22 days before EFFDATE: 200
        /// − 90.91 = 109.09 plus 200 gives 309.09.
        /// </summary>
        public double BackPayFixAllowance(string CODE, int iNO, string CURRCODE, string CrossRateFormula)
        {
            #region prorate backpay
            int nNewMonthLY;
            int NEND_YR;
            int NEND_MTH;
            DateTime dNewDate;
            string sPeriod;
            double dVal;

            _PGRP_TRX PPygPeriodx = new _PGRP_TRX(CONNECTIONS, TRANSACTIONS);
            _YTDEMPL TableEmpYTD = new _YTDEMPL(CONNECTIONS, TRANSACTIONS);

            List<string> VAL = new List<string>();
            VAL.Add("NPLDAY");
            VAL.Add("ABSENTDAY");

            double dBACKPAY = 0;
            if (lib == null)
                lib = new Library();

            // NPVP, the service code, and records without effective or start dates never get back
            // pay.
            if (CODE == "NPVP")
                return dBACKPAY;
            if (SERVICE_CODE == CODE) return dBACKPAY;
            if (EFFDATE <= DateTime.Parse("01/01/1900") || STARTDATE <= DateTime.Parse("01/01/1900"))
                return dBACKPAY;

            DateTime datenow;
            try
            {
                // datenow is the last day of PERIOD's month; a malformed PERIOD is rethrown with a
                // descriptive message.
                datenow = lib.ResetDateTime(PERIOD.Substring(4, 2), lib.DaysInMonth(Convert.ToInt32(PERIOD.Substring(4, 2)), Convert.ToInt32(PERIOD.Substring(0, 4))).ToString(), PERIOD.Substring(0, 4));
            }
            catch (Exception ex)
            {
                throw new Exception("PERIOD variable data error. ProratedAllowance.cs(ln:1560). " + ex.Message);
            }

            //Store the original rate if is not null
            string originalPRORATE_ALLW_FMLR = PRORATE_ALLW_FMLR;
            if (CrossRateFormula.Trim() != string.Empty)
            {
                PRORATE_ALLW_FMLR = CrossRateFormula;
            }


            // Back pay applies when the allowance became effective before this cycle and its
            // STARTDATE lies in this cycle, or, for non-cross-month employees, no later than the
            // month end, or, for cross-month employees, no later than the cycle end.
            if ((((STARTDATE >= PERIODSTARTDATE && STARTDATE <= PERIODENDDATE ) && EFFDATE < PERIODSTARTDATE) || (EFFDATE < PERIODSTARTDATE && STARTDATE <= datenow && !IS_XMONTH && !XMONTH_EMPLOYEE ) || (EFFDATE < PERIODSTARTDATE && STARTDATE <= PERIODENDDATE && IS_XMONTH && XMONTH_EMPLOYEE )))           
            {
                _P_DTRXAW TableTrxAw = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
                _PPARA_PR PPara = new _PPARA_PR(CONNECTIONS, TRANSACTIONS);
                PPara.LoadByKey(CODE, PROFILECODE);
                DateTime sDate = EFFDATE;

                int OldYear = sDate.Year;
                int OldMonth = sDate.Month;
                int OldDay = sDate.Day;
                int NewYear = STARTDATE.Year;
                int NewMonth = STARTDATE.Month;
                int NewDay = STARTDATE.Day;

                // Months owed are counted by calendar month: EFFDATE in month 3 and STARTDATE in
                // month 5 of the same year owe months 3 and 4.
                nNewMonthLY = ((NewYear * 12) + NewMonth) - ((OldYear * 12) + OldMonth);

                // Cross-month employees and Malaysian formula 14 count pay-group periods instead;
                // if the period strings cannot be parsed the count becomes 0 and no back pay
                // results.
                if (IS_XMONTH == true && XMONTH_EMPLOYEE == true || (COUNTRY == "MALAYSIA" && PRORATE_ALLW_FMLR == "14"))
                {
                    string currentPeriod = Com.GetOnlyPeriodFromDate(EFFDATE, PAY_GROUP, PERIOD);
                    string finaPeriod = Com.GetOnlyPeriodFromDate(STARTDATE, PAY_GROUP, PERIOD);

                    if (!string.IsNullOrEmpty(currentPeriod) && !string.IsNullOrEmpty(finaPeriod))
                    {
                        try
                        {
                            nNewMonthLY =Math.Abs((Convert.ToInt32(finaPeriod.Substring(0, 4)) * 12 + Convert.ToInt32(finaPeriod.Substring(4, 2))) - (Convert.ToInt32(currentPeriod.Substring(0, 4)) * 12 + Convert.ToInt32(currentPeriod.Substring(4, 2))));
                        }
                        catch
                        {
                            nNewMonthLY = 0;
                        }
                    }
                }

                for (int i = 0; i < nNewMonthLY; i++)
                {
                    dNewDate = sDate.AddMonths(i);
                    NEND_YR = dNewDate.Year;
                    NEND_MTH = dNewDate.Month;
                    NewDay = dNewDate.Day;

                    // Builds YYYYMM for the month being paid, padding single-digit months with a
                    // zero.
                    if ((NEND_MTH) > 9)
                        sPeriod = NEND_YR.ToString() + NEND_MTH.ToString();
                    else
                        sPeriod = NEND_YR.ToString() + "0" + NEND_MTH.ToString();

                    if (IS_XMONTH == true && XMONTH_EMPLOYEE == true || (COUNTRY == "MALAYSIA" && PRORATE_ALLW_FMLR == "14"))
                    {
                        // Maps the month to the pay-group period that contains that date.
                        sPeriod = Com.GetOnlyPeriodFromDate(dNewDate, PAY_GROUP, sPeriod);
                    }

                    NDAY = 0;
                    NFORMULADAY = 0;
                    Dictionary<string, object> CROSS_DATE_VALUES = Com.GetCrossDatePeriods(PAY_GROUP, sPeriod);
                    // The default base is the working days of that period's cross range; the
                    // formula block below may replace it.
                    NDAY = GetWorkDay((DateTime)CROSS_DATE_VALUES["PERIODSTARTX"], (DateTime)CROSS_DATE_VALUES["PERIODENDX"]);
                    // Only the first month can be partial: days from the period start to the day
                    // before EFFDATE are not payable. Formulas 05 and 14 count calendar days, e.g.
                    // a start on day 1 and EFFDATE on day 11 give 10; other formulas count
                    // calendar working days.
                    if (i == 0 && sDate > (DateTime)CROSS_DATE_VALUES["PERIODSTARTX"])
                    {
                        if (PRORATE_ALLW_FMLR == "05" || PRORATE_ALLW_FMLR == "14")
                        {
                            if (IS_XMONTH == true && XMONTH_EMPLOYEE == true && TORMENEX_ENABLED == true) 
                            {
                                TimeSpan DiffTime = sDate.Subtract((DateTime)CROSS_DATE_VALUES["PERIODSTARTX"]);
                                NFORMULADAY = DiffTime.Days;
                            }
                            else
                            {
                                TimeSpan DiffTime = sDate.Subtract((DateTime)CROSS_DATE_VALUES["PERIODSTARTX"]);
                                NFORMULADAY = DiffTime.Days;                            
                            }
                        }
                        else
                        {
                            if (IS_XMONTH == true && XMONTH_EMPLOYEE == true && TORMENEX_ENABLED == true)
                            {
                                NFORMULADAY = GetWorkDay((DateTime)CROSS_DATE_VALUES["PERIODSTARTX"], sDate.AddDays(-1));

                            }
                            else
                            {
                                // When EFFDATE is the day after the period start, both calls cover
                                // only that start day.
                                if (sDate.AddDays(-1) <= (DateTime)CROSS_DATE_VALUES["PERIODSTARTX"])
                                    NFORMULADAY = GetWorkDay(sDate.AddDays(-1), (DateTime)CROSS_DATE_VALUES["PERIODSTARTX"]);
                                else
                                    NFORMULADAY = GetWorkDay((DateTime)CROSS_DATE_VALUES["PERIODSTARTX"], sDate.AddDays(-1));
                            }
                        }
                    }


                    // Non-payable days start from the pre-effective days and add other leave, NSP
                    // and the flagged leave types for that month.
                    NDAYTAKEN = NFORMULADAY;
                    NDAYTAKEN += GetOtherLeave(sPeriod, "E", CODE,null);

                    if (PPara.IS_NSP == "T")
                        NDAYTAKEN += GetNSPDay(sPeriod, "NSP", "E", "M");



                    // One CUSTOMIZE_COMPANY value reads NPL and absent days from the employee YTD
                    // table and annual and sick days from that period's transaction frequencies;
                    // VAL is refilled because every month clears it, and the YTD loop stops when
                    // rows move to another employee or period.
                    if (CUSTOMIZE_COMPANY == "UEMS")
                    {
                        _P_HTRX TableTrxH = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
                        if (VAL.Count == 0)
                        {
                            VAL.Add("NPLDAY");
                            VAL.Add("ABSENTDAY");
                        }
                        TableEmpYTD.LoadByKey(EMPCODE, sPeriod, VAL);
                        for (int i1 = 0; i1 < TableEmpYTD.RowCount; i1++)
                        {
                            if (TableEmpYTD.EMP_CODE != EMPCODE)
                                break;
                            if (TableEmpYTD.PERIOD != sPeriod)
                                break;

                            if (PPara.IS_NPL == "T")
                                NDAYTAKEN += TableEmpYTD.NPLDAY;
                            if (PPara.IS_ABSENT == "T")
                                NDAYTAKEN += TableEmpYTD.ABSENTDAY;

                            TableEmpYTD.MoveNext();

                        }

                        VAL.Clear();
                        TableTrxH.LoadByKey(sPeriod, CYCLE, EMPCODE, TRIAL_RAN);
                        for (int i1 = 0; i1 < TableTrxH.RowCount; i1++)
                        {
                            if (PPara.IS_ANL == "T" && TableTrxH.PAYCODE == "ANLV_CUR")
                                NDAYTAKEN += TableTrxH.FREQUENCY;
                            if (PPara.IS_SIC == "T" && TableTrxH.PAYCODE == "SICKLV_CUR")
                                NDAYTAKEN += TableTrxH.FREQUENCY;
                            TableTrxH.MoveNext();
                        }
                        TableTrxH = null;
                    }
                    else
                    {
                        // Other setups count the flagged leave types through
                        // GetLeaveDayByPayPeriod for the current cycle.
                        if (PPara.IS_NPL == "T")
                            NDAYTAKEN += GetLeaveDayByPayPeriod(sPeriod, "NPL", CYCLE);
                        if (PPara.IS_ABSENT == "T")
                            NDAYTAKEN += GetLeaveDayByPayPeriod(sPeriod, "ABSENT", CYCLE);
                        if (PPara.IS_ANL == "T")
                            NDAYTAKEN += GetLeaveDayByPayPeriod(sPeriod, "ANNU", CYCLE);
                        if (PPara.IS_SIC == "T")
                            NDAYTAKEN += GetLeaveDayByPayPeriod(sPeriod, "SICK", CYCLE);                        
                        VAL.Clear();
                    }
                    // Fixed formulas replace the base with 24, 26, 22, 14 or 30 days; 05 uses
                    // calendar days of the month, or working days for cross-month employees; 14
                    // uses the inclusive length of the cross range; other codes keep the working
                    // days computed above.
                    if (PRORATE_ALLW_FMLR == "00")
                        NDAY = 24;
                    else if (PRORATE_ALLW_FMLR == "03")
                        NDAY = 26;
                    else if (PRORATE_ALLW_FMLR == "04")
                        NDAY = 22;
                    else if (PRORATE_ALLW_FMLR == "07")
                        NDAY = 14;
                    else if (PRORATE_ALLW_FMLR == "08")
                        NDAY = 30;
                    else if (PRORATE_ALLW_FMLR == "05")
                    {
                        if (XMONTH_EMPLOYEE == true && IS_XMONTH == true)
                            NDAY = GetWorkDay((DateTime)CROSS_DATE_VALUES["PERIODSTARTX"], (DateTime)CROSS_DATE_VALUES["PERIODENDX"]);
                        else
                            NDAY = lib.DaysInMonth(NEND_MTH, NEND_YR);
                    }
                    else if(PRORATE_ALLW_FMLR == "14")
                    {
                        NDAY = ((DateTime)CROSS_DATE_VALUES["PERIODENDX"] -  (DateTime)CROSS_DATE_VALUES["PERIODSTARTX"]).TotalDays + 1;                        
                    }

                    if (NDAY > 0)
                    {
                        // Each month pays the full amount less its rounded non-payable share, and
                        // MidpointRounding.ToEven rounds 2.125 to 2.12. Example: 200 with 4 of 20
                        // days gives 200 − 40 = 160.
                        dVal = NFULLAMT - Math.Round(((NDAYTAKEN / NDAY) * NFULLAMT),2, MidpointRounding.ToEven);
                        dBACKPAY += dVal;
                    }
                }
            }            

            if (dBACKPAY != 0)
            {
                // When a transaction table is loaded, back pay is kept only if STARTDATE maps to
                // the current PERIOD in the pay group; otherwise it is dropped before writing.
                if (TablePayTrxAllowance != null)
                {
                    string _periodstartingBasic = Com.GetOnlyPeriodFromDate(STARTDATE, PAY_GROUP, PERIOD);
                    if (_periodstartingBasic != PERIOD)
                        dBACKPAY = 0;
                }
                
                if (dBACKPAY != 0)
                    UpdateBackAllowance(dBACKPAY, CODE, iNO, CURRCODE);
            }
            // The formula override from CrossRateFormula is undone on every path that reaches
            // here.
            PRORATE_ALLW_FMLR = originalPRORATE_ALLW_FMLR;
            return dBACKPAY;
            #endregion
        }

        /// <summary>
        /// Finds the payable amount of the allowance for this cycle, stores it in NAMT1 and
        /// NFULLAMT and returns true only when it is nonzero. It also sets ISPAYFIRSTHALF,
        /// IsUsingNewProratedFormula and IsCodeMonthly from the matching record. Codes without a
        /// payroll parameter row, outside the leave-range mode, and formula-coded allowances are
        /// not entitled.
        /// </summary>
        public bool CheckEntitle(string CODE)
        {
            bool isValid = false;
            // Reset first, so a false result leaves NAMT1 and NFULLAMT at zero.
            NFULLAMT = 0;
            NAMT1 = 0;
            ISPAYFIRSTHALF = false;
            IsUsingNewProratedFormula = false;
            _PPARA_PR PPara = new _PPARA_PR(CONNECTIONS, TRANSACTIONS);
            if (ProrateAllw != "prorateallw")
            {
                if (!PPara.LoadByKey(CODE, PROFILECODE)) return isValid;
            }

            ALLOWANCE TableAllowanceCodes = new Lorrerex.PayrollCore.BusinessLogic.ALLOWANCE(CONNECTIONS, TRANSACTIONS);

            if (TableAllowanceCodes.LoadByKey(CODE, PERIOD.Substring(0, 4)) && TableAllowanceCodes.FORMULA_CODE != "")
            { 
                return isValid;
            }

            _EMP_ALW TableEmpAllowance = new _EMP_ALW(CONNECTIONS, TRANSACTIONS);

            // Records are looked up by the current row's NO when there is one, else by employee
            // and code.
            if (TablePayTrxAllowance != null && TablePayTrxAllowance.RowCount > 0 && TablePayTrxAllowance.NO != 0)
            {
                TableEmpAllowance.LoadByKey(TablePayTrxAllowance.NO);
                if (TableEmpAllowance.RowCount > 0) TableEmpAllowance.Rewind();
            }   
            else
            {
                TableEmpAllowance.LoadByKey(EMPCODE, CODE);
                if (TableEmpAllowance.RowCount > 0) TableEmpAllowance.Rewind();
            }

            IsCodeMonthly = new List<string>();  
            for (int i = 0; i < TableEmpAllowance.RowCount; i++)
            {
                bool IsCalculated = false;
                // Stops at the first record of another code.
                if (TableEmpAllowance.ALLOW_CODE.Trim() != CODE.Trim())
                    break;

                // Without a semi-monthly setup, records with IS_PAY_MONTHLY F or W are skipped.
                if ((IS_SEMI_MTH == "F" || IS_SEMI_MTH.Trim() == "") && (TableEmpAllowance.IS_PAY_MONTHLY == "F" || TableEmpAllowance.IS_PAY_MONTHLY == "W"))
                {
                    TableEmpAllowance.MoveNext();
                    continue;
                }
                else
                {
                    double AMT = 0;
                    // For IS_PCB T, a service-based allocation amount replaces the record amount
                    // when allocation rows exist.
                    if (TableEmpAllowance.IS_PCB == "T")
                    {
                        AMT = GetAmountByAllocation(CODE, ref IsCalculated);
                        if (IsCalculated)
                            TableEmpAllowance.AMT = AMT;
                    }
                    _P_DTRXAW TablePayTrxAW = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
                    TablePayTrxAW.LoadByKey(PERIOD, CYCLE, EMPCODE, CODE, TableEmpAllowance.ALLOWANCEID, TRIAL_RAN);

                    // ISPAYFIRSTHALF is true for F and W records; for T records in a semi-monthly
                    // setup it is false when the employee resigned in the first half and true when
                    // the employee resigned but was not hired in this period. Otherwise it keeps
                    // the value from earlier records or the reset.
                    if (TableEmpAllowance.IS_PAY_MONTHLY == "F" || TableEmpAllowance.IS_PAY_MONTHLY == "W")
                        ISPAYFIRSTHALF = true;
                    else if (TableEmpAllowance.IS_PAY_MONTHLY == "T" && IS_SEMI_MTH.Trim() == "T" && IsResignedInFirstHalf())
                        ISPAYFIRSTHALF = false;
                    else if (TableEmpAllowance.IS_PAY_MONTHLY == "T" && IS_SEMI_MTH.Trim() == "T" && IsResigned() && !IsHired(PERIODSTARTDATE, PERIODENDDATE))
                        ISPAYFIRSTHALF = true;

                    // A record whose ALLOWANCEID does not match the NO of this period's
                    // transaction row for the code is skipped.
                    if (TableEmpAllowance.ALLOWANCEID != TablePayTrxAW.NO)
                    {
                        TableEmpAllowance.MoveNext();
                        continue;
                    }

                    //prorate take effect only if affected cycle period is between the starting month and ending month of the effective allowance

                    if (!EntitleAllowance())
                    {
                        TableEmpAllowance.MoveNext(); 
                        continue;
                    }

                    // A custom weekly payroll pays the full record amount only when basic pay was
                    // found both before and now; otherwise the code is not entitled.
                    if (WEEKLY_PAYROLL_CUSTOM == "1")
                    {
                        if (Is_Found_Basic && Is_Found_Basic_Now == true)
                        {
                            NAMT1 = TableEmpAllowance.AMT;
                            NFULLAMT = NAMT1;
                            break;
                        }
                        else
                            return false;
                    }

                    // Which records pay in which cycle: T in the end cycle E, F in the mid cycle
                    // M, any record in cycle S, and W in both M and E through
                    // GetSEMICycleAllowance. Example: a T record processed in cycle M matches
                    // nothing here, so NFULLAMT stays 0 and the code is not prorated in that
                    // cycle.
                    if (TableEmpAllowance.IS_PAY_MONTHLY == "T" && CYCLE == "E")
                    {
                        NAMT1 = TableEmpAllowance.AMT;
                       
                        NFULLAMT = NAMT1;
                        // In a semi-monthly setup, T codes are remembered so DoProrateAllowance
                        // also counts mid-cycle leave against them.
                        if (IS_SEMI_MTH.Trim() == "T")
                            IsCodeMonthly.Add(TableEmpAllowance.ALLOW_CODE.Trim());
                        break;
                    }
                    else if (TableEmpAllowance.IS_PAY_MONTHLY == "F" && CYCLE == "M")
                    {
                        NAMT1 = TableEmpAllowance.AMT;
                        
                        NFULLAMT = NAMT1;
                        break;
                    }
                    else if (CYCLE == "S")
                    {
                        NAMT1 = TableEmpAllowance.AMT;
                        
                        NFULLAMT = NAMT1;
                        break;
                    }
                    else if (TableEmpAllowance.IS_PAY_MONTHLY == "W" && CYCLE == "M" || (TableEmpAllowance.IS_PAY_MONTHLY == "W" && CYCLE == "E"))
                    {
                        // For W records NAMT1 is the cycle share while NFULLAMT keeps the whole
                        // amount that the new proration formula uses.
                        NAMT1 = GetSEMICycleAllowance(TableEmpAllowance);
                        NFULLAMT = TableEmpAllowance.AMT; // full amount to keep track of just in case
                        IsUsingNewProratedFormula = true;

                        break;
                    }
                    else if (HASMIDPAYFORENDALLWCYCLE == true && TableEmpAllowance.IS_PAY_MONTHLY == "T" && CYCLE == "M"  && IsResigned())
                    {
                        // With the mid-pay customization, a resigned employee's T record is also
                        // paid in the mid cycle and prorated by the new formula.
                        NAMT1 = TableEmpAllowance.AMT;
                        NFULLAMT = NAMT1;
                        IsUsingNewProratedFormula = true;
                        break;
                    }
                    TablePayTrxAW = null;
                    TableEmpAllowance.MoveNext();

                }
            }
            TableEmpAllowance = null;
            TableAllowanceCodes = null;
            PPara = null;

            isValid = (NFULLAMT != 0);

            return isValid;
        }

        /// <summary>
        /// Prorates NAMT1 for LeavePeriod and returns it. It gathers leave days into NDAYTAKEN,
        /// picks base days NDAY by PRORATE_ALLW_FMLR and cycle, adds hire and termination days from
        /// GetTermHireDay to get NFORMULADAY, then reduces the amount, with special handling for
        /// deduction codes, fixed and semi-monthly allowances, attendance allowances, cross-month
        /// termination and NPL rows. DeductionCode and ProratedAmountDueToLeave report the leave
        /// share.
        /// </summary>
        public double DoProrateAllowance(string CODE, string AllowanceType, string CrossRateFormula, ref string DeductionCode, ref double ProratedAmountDueToLeave, string LeavePeriod)
        {
            string sDeduct = string.Empty;
            double nTermDays = 0;
            double dDeduct = 0;
            //Store the original rate if is not null
            string originalPRORATE_ALLW_FMLR = PRORATE_ALLW_FMLR;
            if (CrossRateFormula.Trim() != string.Empty)
            {
                PRORATE_ALLW_FMLR = CrossRateFormula;
            }
            // Com receives the effective formula and keeps it after this method returns.
            Com.PRORATE_ALLW_FMLR = PRORATE_ALLW_FMLR;
            if (lib == null)
                lib = new Library();

            // The service allowance is computed from points instead of the record: 10 points at 25
            // give 250; with SVS_PERIOD B and 40 percent the mid cycle pays 100 and the end cycle
            // 150.
            if (SERVICE_CODE == CODE)
            {
                NFULLAMT = 0;
                NAMT1 = lib.FltRound(SERVICE_POINT * POINT_AMT, 2);

                if (SVS_PERIOD == "B" && CYCLE == "M")
                    NAMT1 = lib.FltRound(SVS_PERCENT / 100 * NAMT1, 2);
                else if (SVS_PERIOD == "B" && CYCLE == "E")
                    NAMT1 -= lib.FltRound(SVS_PERCENT / 100 * NAMT1, 2);
            }


            NDAYTAKEN = 0;
            _PPARA_PR PPara = new _PPARA_PR(CONNECTIONS, TRANSACTIONS);
            PPara.LoadByKey(CODE, PROFILECODE);
            _YTDEMPL TableEmpYTD = new _YTDEMPL(CONNECTIONS, TRANSACTIONS);

            _E_SETUP0 E_SETUP0 = new _E_SETUP0(CONNECTIONS, TRANSACTIONS);
            // These setup flags are only ever turned on here, so once set they stay set for later
            // codes on this instance.
            if (E_SETUP0.LoadByKey("ePayroll", "FIXED_ALLOWANCE"))
            {
                if (E_SETUP0.VALUE.Trim() == "1")
                {
                    // Semi-monthly company, fixed allowance set pay monthly flag to T, should not based on guaranteed table where 2 rows is entered for it.
                    FIXED_ALLOWANCE = true;
                }
            }
            E_SETUP0.ClearDataSet();

            if (E_SETUP0.LoadByKey("ePayroll", "skip_nplhour"))
            {
                if (E_SETUP0.VALUE.Trim() == "1")
                {
                    // skip NPLHOURS if companhr.fld_attapply is = 1
                    SKIP_NPLHOUR = true;
                }
            }
            E_SETUP0.ClearDataSet();

            if (E_SETUP0.LoadByKey("ePayroll", "is_continuity_allowance"))
            {
                if (E_SETUP0.VALUE.Trim() == "1")
                {
                    IS_CONTINUITY_ALLOWANCE_CHECKING = true;
                }
            }
            E_SETUP0.ClearDataSet();
            // Continuity is checked only when EFFDATE equals STARTDATE.
            if (EFFDATE == STARTDATE && IS_CONTINUITY_ALLOWANCE_CHECKING)
            {
                IS_CONTINUITY_ALLOWANCE = ContinuityAllowanceProcess(CODE, EFFDATE);
            }
            else
                IS_CONTINUITY_ALLOWANCE = false;

            List<string> VAL = new List<string>();
            VAL.Add("NPLDAY");
            VAL.Add("ABSENTDAY");

            bool IsMonthlyCheck = false;
            if (IsCodeMonthly != null && IsCodeMonthly.Count > 0)
            {
                for (int i = 0; i < IsCodeMonthly.Count; i++)
                {
                    if (CODE.Trim().ToUpper() == IsCodeMonthly[i].ToString().ToUpper())
                    {
                        IsMonthlyCheck = true;
                        break;
                    }                     
                }
            }

            // In the end cycle, mid-cycle leave also counts when the record was not paid in the
            // first half, uses the new formula, or is a monthly code of a semi-monthly setup. The
            // flagged leave types are added only when the employee has a YTD row for that mid
            // cycle.
            if (((!ISPAYFIRSTHALF || IsUsingNewProratedFormula) || IsMonthlyCheck == true) && CYCLE == "E")
            {
                NDAYTAKEN += GetOtherLeave(LeavePeriod, "M", CODE);
                if (PPara.IS_NSP == "T")
                    NDAYTAKEN += GetNSPDay(LeavePeriod, "NSP", "M", "M");

                if (TableEmpYTD.LoadByKey(EMPCODE, LeavePeriod, "M", VAL))
                {
                    if (PPara.IS_NPL == "T")
                        NDAYTAKEN += GetLeaveDayByPayPeriod(LeavePeriod, "NPL", "M");
                    if (PPara.IS_ABSENT == "T")
                        NDAYTAKEN += GetLeaveDayByPayPeriod(LeavePeriod, "ABSENT", "M");
                    if (PPara.IS_ANL == "T")
                        NDAYTAKEN += GetLeaveDayByPayPeriod(LeavePeriod, "ANNU", "M");
                    if (PPara.IS_SIC == "T")
                        NDAYTAKEN += GetLeaveDayByPayPeriod(LeavePeriod, "SICK", "M");
                } 
            }


            // The deduction code is reported even when no leave is found; only the local copy is
            // cleared below.
            DeductionCode = PPara.DeductCode;
            sDeduct = PPara.DeductCode;

            // ORIGINAL_AMT keeps the unprorated amount for the cross-month termination share added
            // near the end.
            double ORIGINAL_AMT = NAMT1;

            // A mid-cycle run pays nothing for records not paid in the first half, unless the
            // mid-pay customization applies to a resigned employee. Example: a T record in cycle M
            // returns 0.
            if ((CYCLE == "M" && !ISPAYFIRSTHALF) && (!HASMIDPAYFORENDALLWCYCLE || !IsResigned()))
            {
                PRORATE_ALLW_FMLR = originalPRORATE_ALLW_FMLR;
                return 0;
            }



            int nNMONTH;
            try
            {
                // The next period, used to read cross half counts: month 12 of year Y becomes
                // month 1 of Y+1.
                nNMONTH = Convert.ToInt32(PERIOD.Substring(4, 2)) + 1;
            }
            catch (Exception ex)
            {
                throw new Exception("PERIOD variable data error. ProratedAllowance.cs(ln:1888). " + ex.Message);
            }
            int nNYEAR;
            try
            {
                nNYEAR = Convert.ToInt32(PERIOD.Substring(0, 4));
            }
            catch (Exception ex)
            {
                throw new Exception("PERIOD variable data error. ProratedAllowance.cs(ln:1897). " + ex.Message);
            }
            if (nNMONTH > 12)
            {
                nNMONTH = 1;
                nNYEAR++;
            }
            string sNewPeriod = nNYEAR.ToString() + nNMONTH.ToString().PadLeft(2, '0');

            Dictionary<string, object> CROSS_DATE_VALUES = new Dictionary<string, object>();
            CROSS_DATE_VALUES = Com.GetCrossDatePeriods(PAY_GROUP, sNewPeriod);
            double FIRSTHALFX, SECONDHALFX;
            try
            {
                // These next-period half counts become dDeduct, the termination-share denominator,
                // for formula 01.
                FIRSTHALFX = Convert.ToDouble(CROSS_DATE_VALUES["FIRSTHALFX"]);
                SECONDHALFX = Convert.ToDouble(CROSS_DATE_VALUES["SECONDHALFX"]);
            }
            catch (Exception ex)
            {
                throw new Exception("FIRSTHALFX/SECONDHALFX variable data error. ProratedAllowance.cs(ln:1917). " + ex.Message);
            }
            Dictionary<string, object> CROSSDATEVALUES = Com.GetCrossDatePeriods(PAY_GROUP, LeavePeriod);

            // Half denominators start from the cycle's working-day halves; fixed formulas replace
            // them below.
            NDAYF = WORKDAYFHALF;
            NDAYS = WORKDAYSHALF;
            // Cycle S with LINK_LEAVE T counts leave through ProcessNpl up to the pay-group period
            // end. Otherwise LeaveTaken counts the cycle's leave, except for cross-month employees
            // whose allowance is NPL-linked, whose NPL comes from the NPL table at the end; other
            // leave of cycle E is always added.
            if (CYCLE == "S" && LINK_LEAVE == "T")
                NDAYTAKEN += ProcessNpl(CODE);
            else
            {
                if (XMONTH_EMPLOYEE == true && IS_XMONTH == true && DoesAllowanceAffectNPL(CODE, PROFILECODE))
                {
                }
                else
                    NDAYTAKEN += LeaveTaken(CODE, LeavePeriod);

                NDAYTAKEN += GetOtherLeave(PERIOD, "E", CODE, LeavePeriod);
            }

            // With no leave, the local deduction code is cleared so the whole reduction stays on
            // the allowance, and deductionCount records one more period without leave. NSP is
            // added after this test, so NSP alone does not create a deduction row.
            if (NDAYTAKEN == 0)
            {
                sDeduct = string.Empty;
                deductionCount++;
            }


            if (PPara.IS_NSP == "T")
                NDAYTAKEN += GetNSPDay(LeavePeriod, "NSP", "E", "E");

            // Formula 01 bases: the new formula and the end cycle use both halves, the mid cycle
            // the first half and cycle S the second half; dDeduct takes the matching next-period
            // cross counts.
            if ((PRORATE_ALLW_FMLR == "01" && IsUsingNewProratedFormula))
            {
                NDAY = WORKDAYSHALF + WORKDAYFHALF; // full cycle for end
                dDeduct = FIRSTHALFX + SECONDHALFX; // but cross deduction for full
            }
            else if (PRORATE_ALLW_FMLR == "01" && ISPAYFIRSTHALF && CYCLE == "M")
            {
                NDAY = WORKDAYFHALF; // first half for first
                dDeduct = FIRSTHALFX;
            }
            else if (PRORATE_ALLW_FMLR == "01" && ISPAYFIRSTHALF && CYCLE == "E")
            {
                NDAY = WORKDAYSHALF + WORKDAYFHALF; // full cycle for end
                dDeduct = FIRSTHALFX + SECONDHALFX; // but cross deduction for full
            }
            else if (PRORATE_ALLW_FMLR == "01" && ISPAYFIRSTHALF && CYCLE == "S")
            {
                NDAY = WORKDAYSHALF;
                dDeduct = SECONDHALFX;
            }
            else if (PRORATE_ALLW_FMLR == "01")
            {

                NDAY = WORKDAYSHALF + WORKDAYFHALF; // full cycle for end
                dDeduct = FIRSTHALFX + SECONDHALFX; // but cross deduction for full
            }
            else if (PRORATE_ALLW_FMLR == "00")
            {
                // Fixed formulas split evenly into halves, e.g. formula 03 gives 26 with 13 and
                // 13.
                NDAY = 24;
                NDAYF = 12;
                NDAYS = 12;
                dDeduct = 24;
            }
            else if (PRORATE_ALLW_FMLR == "03")
            {
                NDAY = 26;
                NDAYF = 13;
                NDAYS = 13;
                dDeduct = 26;
            }
            else if (PRORATE_ALLW_FMLR == "04")
            {
                NDAY = 22;
                NDAYF = 11;
                NDAYS = 11;
                dDeduct = 22;
            }
            else if (PRORATE_ALLW_FMLR == "07")
            {
                NDAY = 14;
                NDAYF = 7;
                NDAYS = 7;
                dDeduct = 14;
            }
            else if (PRORATE_ALLW_FMLR == "08")
            {
                NDAY = 30;
                NDAYF = 15;
                NDAYS = 15;
                dDeduct = 30;
            }
            else if (PRORATE_ALLW_FMLR == "05")
            {
                // Formula 05 uses calendar days with a first half of 15 and the rest in the
                // second, e.g. 31 days give 15 and 16; the month comes from NMONTH and NYEAR.
                if (XMONTH_EMPLOYEE == true && IS_XMONTH == true)
                    NDAY = Com.NDAYS;
                else
                    NDAY = lib.DaysInMonth(NMONTH, NYEAR);
                NDAYF = 15;
                NDAYS = NDAY - 15;
            }
            else if (PRORATE_ALLW_FMLR == "12")
            {
                // Formula 12 takes its base from DAYS_PER_USER and splits it evenly.
                NDAY = DAYS_PER_USER;
                NDAYF = DAYS_PER_USER / 2;
                NDAYS = DAYS_PER_USER / 2;
                dDeduct = DAYS_PER_USER;

            }
            else if (PRORATE_ALLW_FMLR == "14")
            {
                // Formula 14 uses Com.NDAYS split in half; dDeduct stays 0, so any cross-month
                // termination share is then zero.
                NDAY = Com.NDAYS;
                NDAYF = NDAY / 2;
                NDAYS = NDAY / 2;


            }

            // Old-style formula 01 recomputes bases from calendar working days through Com: the
            // mid cycle counts to PERIODMIDDATE unless the allowance is fixed, and the halves
            // split at PERIODMIDDATE; a cycle whose start equals its mid date has an empty first
            // half.
            if (PRORATE_ALLW_FMLR == "01" && !IsUsingNewProratedFormula)
            {
                if (CYCLE == "M")
                {
                    if (IsFixedAllowance)
                    {
                        NDAY = Com.GetWorkingDayByProrateFormula(PERIODSTARTDATE, PERIODENDDATE, PRORATE_ALLW_FMLR);
                    }
                    else
                    {
                        NDAY = Com.GetWorkingDayByProrateFormula(PERIODSTARTDATE, PERIODMIDDATE, PRORATE_ALLW_FMLR);
                    }
                }
                else
                {
                    NDAY = Com.GetWorkingDayByProrateFormula(PERIODSTARTDATE, PERIODENDDATE, PRORATE_ALLW_FMLR);
                }

                if (PERIODSTARTDATE == PERIODMIDDATE)
                {
                    NDAYF = 0;
                    NDAYS = Com.GetWorkingDayByProrateFormula(PERIODSTARTDATE, PERIODENDDATE, PRORATE_ALLW_FMLR);
                }
                else
                {
                    NDAYF = Com.GetWorkingDayByProrateFormula(PERIODSTARTDATE, PERIODMIDDATE, PRORATE_ALLW_FMLR);
                    NDAYS = Com.GetWorkingDayByProrateFormula(PERIODMIDDATE.AddDays(1), PERIODENDDATE, PRORATE_ALLW_FMLR);
                }
            }

            // First-half semi-monthly staff halve fixed bases unless the allowance is fixed, e.g.
            // formula 03 gives 13. Formulas 01 and 05 are not halved here.
            if (PRORATE_ALLW_FMLR != "01" && ISPAYFIRSTHALF && ISSEMIMONTHLYSTAFF && PRORATE_ALLW_FMLR != "05")
            {
                if (!IsFixedAllowance)
                {
                    NDAY = NDAY / 2;
                    dDeduct = dDeduct / 2;
                }
            }

            // Formulas 05, 01 and 12 give GetTermHireDay the formula halves; the others give it
            // the working-day halves.
            if (PRORATE_ALLW_FMLR == "05" || PRORATE_ALLW_FMLR == "01" || PRORATE_ALLW_FMLR == "12")
                NFORMULADAY = NDAYTAKEN + GetTermHireDay(ISPAYFIRSTHALF, NDAYF, NDAYS, CODE);
            else
                NFORMULADAY = NDAYTAKEN + GetTermHireDay(ISPAYFIRSTHALF, WORKDAYFHALF, WORKDAYSHALF, CODE);

            // For a fixed allowance in the mid cycle, a user-entered end-cycle amount is netted
            // out later; without one, the whole second half counts as non-payable. Example: NDAY
            // 22 and NDAYS 11 with no leave give NFORMULADAY 11 and half the amount.
            if (IsFixedAllowance)
            {
                EndMonthTrxAmt = 0;
                if (CYCLE == "M" && ISSEMIMONTHLYSTAFF)
                {
                    // Check whether is any trx amount entered by user
                    _P_HTRX PHtrx = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
                    PHtrx.LoadByKey(PERIOD, "E", EMPCODE, CODE, "ALLOW", TRIAL_RAN);
                    DataTable trxTable = PHtrx.GetDataSet.Tables[0];

                    if (trxTable != null && trxTable.Rows.Count > 0)
                    {
                        EndMonthTrxAmt = Convert.ToDouble(trxTable.Rows[0]["AMT_EE"]);
                    }
                    else
                    {
                        if (PRORATE_ALLW_FMLR == "05" || PRORATE_ALLW_FMLR == "01" || PRORATE_ALLW_FMLR == "12")
                            NFORMULADAY = NDAYTAKEN + GetTermHireDay(ISPAYFIRSTHALF, NDAYF, 0, CODE) + NDAYS;

                        NFORMULADAY = NDAYTAKEN + GetTermHireDay(ISPAYFIRSTHALF, NDAYF, 0, CODE) + NDAYS;
                    }
                    
                }
            }



            // A cross-month employee terminated after the cross end but by the normal period end,
            // with the last payment in the same gap, is paid the days from the cross end to
            // termination from the unprorated amount, if the allowance runs that long. Example:
            // 300 with 5 of 30 days gives 50, added to NAMT1 near the end.
            if (IS_XMONTH && XMONTH_EMPLOYEE && _TERMINATION_DATE > Com.PERIODENDDATEX && _TERMINATION_DATE <= Com.PERIODENDDATE && Com.LAST_PAYMENT_DATE > Com.PERIODENDDATEX && Com.LAST_PAYMENT_DATE <= Com.PERIODENDDATE)
            {
                _EMP_ALW CTmpEmpAllowance = new _EMP_ALW(CONNECTIONS, TRANSACTIONS);

                if (TablePayTrxAllowance != null && TablePayTrxAllowance.RowCount > 0 && TablePayTrxAllowance.NO != 0)
                    CTmpEmpAllowance.LoadByKey(TablePayTrxAllowance.NO);
                else
                    CTmpEmpAllowance.LoadByKey(EMPCODE, CODE);

                if ( CTmpEmpAllowance.RowCount > 0 && (_TERMINATION_DATE <= CTmpEmpAllowance.ENDDATE || CTmpEmpAllowance.ENDDATE == DEFAULT_DATE))
                {
                    // Formula 05 counts calendar days and divides by the next period's inclusive
                    // cross length; other formulas count working days and use dDeduct from the
                    // formula block.
                    if (PRORATE_ALLW_FMLR == "05"  )
                    {
                        TimeSpan xa = _TERMINATION_DATE.Subtract(Com.PERIODENDDATEX);
                        nTermDays = xa.Days;

                        TimeSpan xb = ((DateTime)CROSS_DATE_VALUES["PERIODENDX"]).Subtract(DateTime.Parse(CROSS_DATE_VALUES["PERIODSTARTX"].ToString()));
                        dDeduct = Math.Abs(xb.Days) + 1;

                    }
                    else
                        nTermDays = Com.GetWorkingDay(Com.PERIODENDDATEX.AddDays(1), TERMINATION_DATE);

                    if (dDeduct > 0)
                        ORIGINAL_AMT *= nTermDays / dDeduct;
                    else
                        ORIGINAL_AMT = 0;
                }
                
            }


            // newValue keeps the amount before proration for the NPL-table deduction.
            double newValue = NAMT1;


            // Per-unit allowances of type R are not prorated here.
            if (NDAY > 0 && AllowanceType.Trim().ToUpper() != "R")
            {
                //Dont use default proration
                bool ISFOLLOW_BASICCALC = false;
                // The allw_follow_basic_pr_handling setup value switches to
                // ProcessProrateByAdditionHandling.
                if (E_SETUP0.LoadByKey("ePayroll", "allw_follow_basic_pr_handling"))
                {
                    if (E_SETUP0.VALUE.Trim() == "1")
                    {
                        ISFOLLOW_BASICCALC = true;
                    }
                }
                
                // If hire and termination days alone exceed the base, the allowance is 0.
                // Otherwise, when no special branch applies, the amount is reduced by
                // NFORMULADAY/NDAY: 400 with 2 of 22 days gives 363.64.
                if (NFORMULADAY - NDAYTAKEN > NDAY)
                    NAMT1 = 0;
                else if(ISFOLLOW_BASICCALC)
                {
                    NAMT1 = ProcessProrateByAdditionHandling(newValue);
                }
                else if (sDeduct != string.Empty)
                {

                    // With a deduction code, the allowance keeps only the hire and termination
                    // reduction and the leave share is reported separately. Example: 300, NDAY 20,
                    // 4 leave and 2 hire days: ProratedAmountDueToLeave is 240 and NAMT1 becomes
                    // 300 − 2/20 × 300 = 270.
                    if (NDAYTAKEN != 0)
                    {
                        ProratedAmountDueToLeave = NAMT1 - (NDAYTAKEN / NDAY * NAMT1);
                        NAMT1 -= (NFORMULADAY  - NDAYTAKEN) / NDAY * NAMT1;
                       
                    }
                    else
                    {

                        NAMT1 -= (NFORMULADAY ) / NDAY * NAMT1;
                    }

                }
                else if (IsFixedAllowance && ISSEMIMONTHLYSTAFF && !IsUsingNewProratedFormula && AllowanceType == "A")
                {
                    // Fixed semi-monthly type A: the end cycle also subtracts what the mid cycle
                    // paid, and the mid cycle subtracts the user-entered end-cycle amount found
                    // earlier.
                    if (CYCLE == "E")
                    {
                        // If monthly allowance is claimed for whole month, for semi monthly up to first half, minus monthly claim amount
                        double monthlyTranxAmt = 0;
                        _P_HTRX PHtrx = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
                        PHtrx.LoadByKey(PERIOD, "M", EMPCODE, CODE, "ALLOW", TRIAL_RAN);
                        DataTable trxTable = PHtrx.GetDataSet.Tables[0];

                        if (trxTable != null && trxTable.Rows.Count > 0)
                        {
                            monthlyTranxAmt = Convert.ToDouble(trxTable.Rows[0]["AMT_EE"]);
                        }
                        NAMT1 = NAMT1 - (NFORMULADAY / NDAY * NAMT1) - monthlyTranxAmt;

                    }
                    else if (CYCLE == "M") // Its claimed on first half, minus monthly claim amount
                    {
                        NAMT1 = NAMT1 - (NFORMULADAY / NDAY * NAMT1) - EndMonthTrxAmt;

                    }
                    else // weekly alllowance, only minus
                    {
                        NAMT1 -= (NFORMULADAY / NDAY * NAMT1);

                    }
                }
                else if (NFORMULADAY / NDAY != 0 && !IsUsingNewProratedFormula)
                    NAMT1 -= (NFORMULADAY / NDAY * NAMT1);
                else if (IsUsingNewProratedFormula)
                {
                    // New formula, mid cycle: a resigned employee is prorated on the whole month
                    // against NFULLAMT; otherwise the half amount is scaled by first-half days
                    // left, e.g. 200/(22/2) × (11 − 2) = 163.64. End cycle: the month prorated on
                    // NFULLAMT less what the mid cycle paid, e.g. 400 × 20/22 − 200 = 163.64.
                    if (CYCLE == "M")
                    {
                        //Full to Full pro rated
                        if (IsResigned())
                            NAMT1 = ((NDAY - NFORMULADAY) / NDAY) * NFULLAMT;
                        //Prorated if it was with rule Half - Half
                        else
                        {
                            if (NFORMULADAY == 0)
                            {
                                NAMT1 -= (NFORMULADAY / NDAY * NFULLAMT);
                            }
                            else
                            {
                                NAMT1 = ((NAMT1 / (NDAY / 2)) * (WORKDAYFHALF - NFORMULADAY));
                                    
                            }

                        }
                    }

                    else if (CYCLE == "E")
                        NAMT1 = ((NDAY - NFORMULADAY) / NDAY) * NFULLAMT - NAMT1;
                }
            }

            
            _E_SETUP0 ESetup = new _E_SETUP0(CONNECTIONS, TRANSACTIONS);
            // Codes listed in the attendance_allowance setup value replace the result with
            // DoProrateAmore, which works from NAMT1 as prorated so far.
            if (ESetup.LoadByKey("ePayroll", "attendance_allowance"))
            {
                System.Data.DataTable tblProratedAllw = ESetup.GetDataSet.Tables[0];
                if (tblProratedAllw != null && tblProratedAllw.Rows.Count > 0)
                {
                    string[] ProratedCode = tblProratedAllw.Rows[0]["VALUE"].ToString().Split(',');
                    if (ProratedCode != null && ProratedCode.Length > 0)
                    {
                        for (int l = 0; l < ProratedCode.Length; l++)
                        {
                            if (ProratedCode[l].ToUpper().Trim() == CODE.ToUpper().ToUpper())
                            {
                                NAMT1 = DoProrateAmore();
                                break;
                            }
                        }
                    }
                }
            }

            // The cross-month termination share computed above is added back.
            if (nTermDays > 0)
            {
                NAMT1 = NAMT1 + ORIGINAL_AMT;
            }

            // Cross-month employees with NPL-linked allowances deduct each NPL, ABSENT or NPLHOUR
            // row inside the allowance window: leave days over the base days of the leave's own
            // period times the unprorated amount, rounded to 4 places. Example: 300 with 2 NPL
            // days over a base of 20 deducts 30.
            if (IS_XMONTH == true && XMONTH_EMPLOYEE == true && DoesAllowanceAffectNPL(CODE, PROFILECODE) == true)
            {
                double NLD = 0;
                double NLHR = 0, NLHD = 0, dVal1 = 0, pDVal1 = 0, ppDVal1 = 0, dWrkF = 0, dWrkS = 0, dWrkSPer = 0;
                double wHrsperday = (HRSWORKPERDAY > 0) ? HRSWORKPERDAY : 0;
                double wHrsperdayMonthly = WORKINGHOURS;

                for(int i = 0; i < _NPL_TABLE.Rows.Count; i++)
                {
                    // The window columns were stamped by GetTermHireDay above; an open end is read
                    // as the period end.
                    DateTime dATDS = _NPL_TABLE.Rows[i]["ALLOW_START"] != null ? DateTime.Parse(_NPL_TABLE.Rows[i]["ALLOW_START"].ToString()): DEFAULT_DATE;
                    DateTime dATDE = _NPL_TABLE.Rows[i]["ALLOW_END"] != null ? DateTime.Parse(_NPL_TABLE.Rows[i]["ALLOW_END"].ToString()) : DEFAULT_DATE;
                    DateTime dNPL = _NPL_TABLE.Rows[i]["NPLDATE"] != null ? DateTime.Parse(_NPL_TABLE.Rows[i]["NPLDATE"].ToString()) : DEFAULT_DATE;
                    dATDE = dATDE == DEFAULT_DATE ? Com.PERIODENDDATE : dATDE;

                    if (dNPL <= dATDE && dATDS <= dNPL && dNPL <= Com.PERIODENDDATE)
                    {
                        if(_NPL_TABLE.Rows[i]["LEAVE_CODE"] != null &&
                            (_NPL_TABLE.Rows[i]["LEAVE_CODE"].ToString().ToUpper().Trim() == "NPL" || _NPL_TABLE.Rows[i]["LEAVE_CODE"].ToString().Trim().ToUpper() == "ABSENT"))
                        {
                            
                            GetBaseFormulaDays(PRORATE_ALLW_FMLR, _NPL_TABLE.Rows[i]["PERIOD"].ToString(), ISPAYFIRSTHALF, PAY_GROUP, ISSEMIMONTHLYSTAFF, CYCLE,
                                XMONTH_EMPLOYEE, IS_XMONTH, NMONTH, NYEAR, Com, ref dVal1, ref pDVal1, ref ppDVal1);

                            try
                            {
                                NLD = (_NPL_TABLE.Rows[i]["LEAVE_DAYS"] != null && !string.IsNullOrEmpty(_NPL_TABLE.Rows[i]["LEAVE_DAYS"].ToString())) ? Convert.ToDouble(_NPL_TABLE.Rows[i]["LEAVE_DAYS"].ToString()) : 0;
                            }
                            catch (Exception ex)
                            {
                                throw new Exception("LEAVE_DAYS variable data error. ProratedAllowance.cs(ln:2088). " + ex.Message);
                            }

                            dWrkF = (dVal1 != 0) ? (NLD / dVal1) : 0;
                            dWrkSPer += Math.Round((newValue * dWrkF), 4, MidpointRounding.ToEven);

                        }
                        else if (_NPL_TABLE.Rows[i]["LEAVE_CODE"] != null && _NPL_TABLE.Rows[i]["LEAVE_CODE"].ToString().Trim().ToUpper() == "NPLHOUR")
                        {
                            GetBaseFormulaDays(PRORATE_ALLW_FMLR, _NPL_TABLE.Rows[i]["PERIOD"].ToString(), ISPAYFIRSTHALF, PAY_GROUP, ISSEMIMONTHLYSTAFF, CYCLE,
                                    XMONTH_EMPLOYEE, IS_XMONTH, NMONTH, NYEAR, Com, ref dVal1, ref pDVal1, ref ppDVal1);
                            try
                            {
                                NLHD = (_NPL_TABLE.Rows[i]["LEAVE_HOUR"] != null && !string.IsNullOrEmpty(_NPL_TABLE.Rows[i]["LEAVE_HOUR"].ToString())) ? Convert.ToDouble(_NPL_TABLE.Rows[i]["LEAVE_HOUR"].ToString()) : 0;
                            }
                            catch (Exception ex)
                            {
                                throw new Exception("LEAVE_HOUR variable data error. ProratedAllowance.cs(ln:2104). " + ex.Message);
                            }

                            // Hours are turned into days with HRSWORKPERDAY before dividing by the
                            // base; a zero in either gives no deduction for the row.
                            dWrkF = ((wHrsperday != 0) && (dVal1 != 0)) ? (NLHD / wHrsperday) / dVal1 : 0;
                            dWrkSPer += Math.Round((newValue * dWrkF),4, MidpointRounding.ToEven);
                        }
                    }

                }

                // The deduction applies to the prorated amount when other days were already
                // deducted, to the unprorated amount plus the termination share when there is one,
                // and to the unprorated amount otherwise.
                if (dWrkSPer > 0 && NFORMULADAY != 0 && (NFORMULADAY / NDAY) < 1)
                    NAMT1 -= lib.FltRound(dWrkSPer, 2);
                else if (dWrkSPer > 0 && nTermDays > 0)
                    NAMT1 = (newValue + ORIGINAL_AMT) - lib.FltRound(dWrkSPer, 2);
                else if (dWrkSPer > 0)
                    NAMT1 = newValue - lib.FltRound(dWrkSPer, 2);

                // A deduction that drives a positive allowance below zero during a reload is
                // logged for manual checking; the negative amount is still returned.
                if (newValue > 0 && NAMT1 < 0 && _RELOADBASIC)
                {
                    MESSAGELOG PLog = new MESSAGELOG(CONNECTIONS, TRANSACTIONS);
                    PLog.LogThis("Allowance:" + CODE + " over deducted (EMP:" + EMPCODE + ")! Please compute manually."
                , 1
                , "PRORATEDALLOWANCE.CS"
                , PERIOD
                , CYCLE
                , "SYSTEM-P_HTRX"
                , "PROCESS"
                );
                    PLog = null;
                }

                
            }

            PRORATE_ALLW_FMLR = originalPRORATE_ALLW_FMLR;

            return NAMT1;
        }

        /// <summary>
        /// Attendance allowance rule: every leave day in the calendar month NMONTH/NYEAR costs 50
        /// when the amount is at least 100, else half the amount, and the result never goes below
        /// 0. Annual leave counts only when flagged urgent. Example: 120 with 1 day gives 70, 80
        /// with 1 day gives 40, 80 with 3 days gives 0.
        /// </summary>
        public double DoProrateAmore()
        {

            double monthlyAmount = 0;
            double totalLeaveDays = 0;
            DateTime payStartdate = lib.ResetDateTime(NMONTH.ToString(), "01", NYEAR.ToString());
            DateTime payEnddate = lib.ResetDateTime(NMONTH.ToString(), lib.DaysInMonth(NMONTH, NYEAR).ToString(), NYEAR.ToString());

            _LEAV_TRX PLeav = new _LEAV_TRX(CONNECTIONS, TRANSACTIONS);

            if (PLeav.LoadLeaveCode(EMPCODE, payStartdate, payEnddate))
            {

                DataTable tblvAnnual = PLeav.GetDataSet.Tables[0];
                if (tblvAnnual != null && tblvAnnual.Rows.Count > 0)
                {
                    foreach (DataRow r in tblvAnnual.Rows)
                    {
                        if (r["LEAVE_CODE"].ToString().Trim() == "ANNU")
                        {
                            // Empty annual DAY values are read as 0.
                            if (r["DAY"].ToString() == string.Empty) r["DAY"] = 0;
                            if (r["ISURGENT"].ToString() != string.Empty && Convert.ToBoolean(r["ISURGENT"]))
                                    totalLeaveDays += Convert.ToDouble(r["DAY"]);
                        }
                        else
                            totalLeaveDays += Convert.ToDouble(r["DAY"]);
                    }
                }
            }
            

            if (NAMT1 >= 100)
                nDeduct = 50;
            else if (NAMT1 < 100)
                nDeduct = lib.FltRound(NAMT1 / 2, 2);
                       
            monthlyAmount = (totalLeaveDays * nDeduct) * -1;
            monthlyAmount = lib.FltRound(NAMT1 + monthlyAmount, 2);
            if (monthlyAmount < 0)
                monthlyAmount = 0;

            return monthlyAmount;

        }
        /// <summary>
        /// Cycle share of a W record: the mid cycle pays MID_MTH_PERCENT of the amount in a
        /// semi-monthly setup (40 on 500 gives 200), and the end cycle returns what the mid-cycle
        /// transaction paid, or 0 if there is none. Other cases return the full amount.
        /// </summary>
        private double GetSEMICycleAllowance(_EMP_ALW TableEmpAllowance)
        {
            double dAmt = TableEmpAllowance.AMT;
            if (CYCLE == "M" && TableEmpAllowance.IS_PAY_MONTHLY.Trim() == "W")
            {
                if (IS_SEMI_MTH == "T")
                {
                    dAmt = (TableEmpAllowance.AMT * (MID_MTH_PERCENT / 100));
                }

            }
            else if (CYCLE == "E" && TableEmpAllowance.IS_PAY_MONTHLY.Trim() == "W")
            {
                _P_DTRXAW PayTrxAllowance = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
                var newTransaction = PayTrxAllowance.LoadByKey(PERIOD, "M", EMPCODE, TableEmpAllowance.ALLOW_CODE.Trim(), TableEmpAllowance.ALLOWANCEID, TRIAL_RAN);
                if (newTransaction)
                {
                    PayTrxAllowance.Rewind();
                    dAmt = PayTrxAllowance.AMT_EE;
                }
                else
                    dAmt = 0;
            }
            return dAmt;
        }

        /// <summary>
        /// Base days of a leave's own period for the NPL-table deduction: DAY1 is the base and
        /// DAYF1 and DAYS1 the halves, with the same fixed numbers as DoProrateAllowance. Formula
        /// 01 counts working days of that period's halves, formula 05 splits calendar days evenly,
        /// and non-01 bases are halved for first-half semi-monthly staff.
        /// </summary>
        public void GetBaseFormulaDays(string PRORATE_A_FMLR, string sNewPeriod, bool ISPAYFIRSTHALF, string sPaygroup, 
            bool ISSEMIMONTHLYSTAFF, string sCycle, bool bXMonthEmp, bool bIsXMonth, int NMONTH, int NYEAR, COMPUTATIONS Com, ref double DAY1, ref double DAYF1, ref double DAYS1)
        {
            Dictionary<string, object> CROSS_DATE_VALUES = new Dictionary<string, object>();
            CROSS_DATE_VALUES = Com.GetCrossDatePeriods(sPaygroup, sNewPeriod);
            double FIRSTHALFX, SECONDHALFX;
            try
            {
                FIRSTHALFX = Convert.ToDouble(CROSS_DATE_VALUES["FIRSTHALFX"]);
                SECONDHALFX = Convert.ToDouble(CROSS_DATE_VALUES["SECONDHALFX"]);
            }
            catch (Exception ex)
            {
                throw new Exception("FIRSTHALFX/SECONDHALFX variable data error. ProratedAllowance.cs(ln:2149). " + ex.Message);
            }

            if (PRORATE_A_FMLR == "01")
            {
                FIRSTHALFX = Com.GetWorkingDay(Convert.ToDateTime(CROSS_DATE_VALUES["PERIODSTART"]), Convert.ToDateTime(CROSS_DATE_VALUES["PERIODMID"]));
                SECONDHALFX = Com.GetWorkingDay(Convert.ToDateTime(CROSS_DATE_VALUES["PERIODMID"]).AddDays(1), Convert.ToDateTime(CROSS_DATE_VALUES["PERIODEND"]));
            }

            if (PRORATE_A_FMLR == "01" & ISPAYFIRSTHALF && sCycle == "M")
            {
                DAY1 = FIRSTHALFX;
            }
            else if (PRORATE_A_FMLR == "01" & ISPAYFIRSTHALF && sCycle == "E")
            {
                DAY1 = SECONDHALFX;
            }
            else if (PRORATE_A_FMLR == "01")
            {
                DAY1 = SECONDHALFX + FIRSTHALFX;
            }
            else if (PRORATE_A_FMLR == "00")
            {
                DAY1 = 24;
                DAYF1 = 12;
                DAYS1 = 12;
            }
            else if (PRORATE_A_FMLR == "03")
            {
                DAY1 = 26;
                DAYF1 = 13;
                DAYS1 = 13;
            }
            else if (PRORATE_A_FMLR == "04")
            {
                DAY1 = 22;
                DAYF1 = 11;
                DAYS1 = 11;
            }
            else if (PRORATE_A_FMLR == "07")
            {
                DAY1 = 14;
                DAYF1 = 7;
                DAYS1 = 7;
            }
            else if (PRORATE_A_FMLR == "08")
            {
                DAY1 = 30;
                DAYF1 = 15;
                DAYS1 = 15;
            }
            else if (PRORATE_A_FMLR == "05")
            {
                if (bXMonthEmp == true && bIsXMonth == true)
                    DAY1 = Com.NDAYS;
                else
                    DAY1 = lib.DaysInMonth(NMONTH, NYEAR);

                DAYF1 = DAY1 / 2;
                DAYS1 = DAY1 / 2;
            }
            if ((PRORATE_A_FMLR != "01") & ISPAYFIRSTHALF & ISSEMIMONTHLYSTAFF)
            {
                DAY1 = DAY1 / 2;
            }
        }

        /// <summary>
        /// Get all Doesallowance affect NPL from Paradj profile
        /// </summary>
        /// <param name="sCode"></param>
        /// <param name="sProfileCode"></param>
        /// <returns></returns>
        protected bool DoesAllowanceAffectNPL(string sCode, string sProfileCode)
        {
            // Returns false for an empty code or when the profile has no parameter row for it.
            bool AffectNPL = false;
            _PPARA_PR PPayroll = new _PPARA_PR(CONNECTIONS, TRANSACTIONS);
            if (!string.IsNullOrEmpty(sCode))
            {
                if (PPayroll.LoadByKey(sCode, sProfileCode))
                {
                    if (PPayroll.IS_NPL == "T")
                        AffectNPL = true;
                }
            }
            return AffectNPL;
        }

        /// <summary>
        /// Counts leave days against the allowance for PERIOD and CYCLE, per leave type flagged on
        /// its payroll parameter row. One CUSTOMIZE_COMPANY value sums transaction frequencies:
        /// codes ending in C for the current period and codes ending in L for the previous month
        /// when allowed. Other setups combine the hand-keyed transaction remainder with leave
        /// records inside the allowance window.
        /// </summary>
        public double LeaveTaken(string CODE, string LeavePeriod)
        {
            bool PeriodFlag = true;
            double leaveTaken = 0;
            _PPARA_PR PPara = new _PPARA_PR(CONNECTIONS, TRANSACTIONS);
            PPara.LoadByKey(CODE, PROFILECODE);

            if (CUSTOMIZE_COMPANY == "UEMS")
            {
                // For an earlier leave period with no allowance row in it, previous-month L
                // transactions are not counted.
                if (Convert.ToInt32(PERIOD) > Convert.ToInt32(LeavePeriod))
                {
                    _P_DTRXAW PPayTrxAllw = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
                    if (!PPayTrxAllw.LoadByKey(LeavePeriod, CYCLE, EMPCODE, CODE, TRIAL_RAN))
                    {
                        PeriodFlag = false;
                    }
                }
            }

            if (PPara.IS_NPL == "T")
            {
                if (Com.CUSTOMIZE_COMPANY == "UEMS")
                {
                    _P_DTRXND PHtrxNPL = new _P_DTRXND(CONNECTIONS, TRANSACTIONS);
                    if (PHtrxNPL.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN))
                    {
                        PHtrxNPL.Rewind();
                        for (int iHtrxCount = 0; iHtrxCount < PHtrxNPL.RowCount; iHtrxCount++)
                        {
                            DateTime oNDaysPeriod = DateTime.ParseExact(PERIOD + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                            DateTime oLeavePeriod = DateTime.ParseExact(LeavePeriod + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                            if (PHtrxNPL.PAYCODE[PHtrxNPL.PAYCODE.Trim().Length - 1] == 'C' && LeavePeriod == PERIOD)
                                leaveTaken = leaveTaken + PHtrxNPL.FREQUENCY;
                            if ((PHtrxNPL.PAYCODE[PHtrxNPL.PAYCODE.Trim().Length - 1] == 'L' && lib.MonthDateDiff(oNDaysPeriod, oLeavePeriod) == 1) && PeriodFlag)
                                leaveTaken = leaveTaken + PHtrxNPL.FREQUENCY;
                            PHtrxNPL.MoveNext();
                        }
                    }

                    // The NPL deduction rows are read only outside the extra pass that
                    // ProcessProrateAmountByLeavePeriodWorkingDays makes for the current period;
                    // rows described as NPL INCREMENT DEDUCTION or with a NO above -993 are
                    // ignored.
                    if (bSecondLoop == false)
                    {
                        _P_DTRXAW PHtrxNPLAW = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
                        if (PHtrxNPLAW.LoadByKey(PERIOD, CYCLE, EMPCODE, "$DEDNPL", TRIAL_RAN))
                        {
                            PHtrxNPLAW.Rewind();
                            for (int iHAwCount = 0; iHAwCount < PHtrxNPLAW.RowCount; iHAwCount++)
                            {
                                if (PHtrxNPLAW.DESCR.Trim() != "NPL INCREMENT DEDUCTION")
                                {
                                    if (!(PHtrxNPLAW.NO > -993))
                                    {
                                        leaveTaken = leaveTaken + PHtrxNPLAW.FREQUENCY;
                                    }
                                }
                                PHtrxNPLAW.MoveNext();
                            }
                        }
                        PHtrxNPLAW = null;
                        PHtrxNPL = null;
                    }
                }
                else
                {
                    double phtrxTotalLeaveFrequency = 0;
                    _P_DTRXND PHtrxNPL = new _P_DTRXND(CONNECTIONS, TRANSACTIONS);
                    if (PHtrxNPL.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN))
                    {
                        PHtrxNPL.Rewind();

                        for (int iHtrxCount = 0; iHtrxCount < PHtrxNPL.RowCount; iHtrxCount++)
                        {
                            phtrxTotalLeaveFrequency = phtrxTotalLeaveFrequency + PHtrxNPL.FREQUENCY;
                            PHtrxNPL.MoveNext();
                        }
                    }

                    // Example: NPL transactions total 3 days and processed NPL records 2 days, so
                    // 1 day was keyed by hand; if 1 recorded day lies in the allowance window the
                    // total is 2.
                    if (phtrxTotalLeaveFrequency > 0)
                    {
                        leaveTaken += GetManualKeyInLeaveFrequency(phtrxTotalLeaveFrequency, "NPL");
                        leaveTaken += GetLeaveDayByPayPeriod(PERIOD, "NPL", CYCLE);
                    }  

                    if (!SKIP_NPLHOUR)
                    {
                        double phtrxNLHTotalLeaveFrequency = 0;
                        _P_DTRXNH PHtrxNLH = new _P_DTRXNH(CONNECTIONS, TRANSACTIONS);
                        if (PHtrxNLH.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN))
                        {
                            PHtrxNLH.Rewind();

                            for (int iHtrxCount = 0; iHtrxCount < PHtrxNLH.RowCount; iHtrxCount++)
                            {
                                // NPL hour frequencies are converted to days with HRSWORKPERDAY.
                                phtrxNLHTotalLeaveFrequency = phtrxNLHTotalLeaveFrequency + (PHtrxNLH.FREQUENCY / HRSWORKPERDAY);
                                PHtrxNLH.MoveNext();
                            }
                        }

                        if (phtrxNLHTotalLeaveFrequency > 0)
                        {
                            leaveTaken += GetManualKeyInLeaveFrequency(phtrxNLHTotalLeaveFrequency, "NPLHOUR");
                            leaveTaken += GetLeaveDayByPayPeriod(PERIOD, "NPLHOUR", CYCLE);
                        }
                    }    
                }

                //Additional calculation for infant leave
                bool isInfantLeaveAutoDeducted = false;
                _E_SETUP0 E_SETUP0 = new _E_SETUP0(CONNECTIONS, TRANSACTIONS);
                // Infant leave counts only when the auto_deduct_infantleave setup value is 1; its
                // leave code is the one whose category maps to allowance code &INFANT.
                if (E_SETUP0.LoadByKey("ePayroll", "auto_deduct_infantleave"))
                    isInfantLeaveAutoDeducted = E_SETUP0.VALUE.Trim() == "1" ? true : false;
                if (isInfantLeaveAutoDeducted)
                {
                    double phtrxInfantTotalLeaveFrequency = 0;
                    _P_DTRXND PHtrxInfant = new _P_DTRXND(CONNECTIONS, TRANSACTIONS);
                    if (PHtrxInfant.LoadInfantLeaveByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN))
                    {
                        PHtrxInfant.Rewind();

                        for (int iHtrxCount = 0; iHtrxCount < PHtrxInfant.RowCount; iHtrxCount++)
                        {
                            phtrxInfantTotalLeaveFrequency = phtrxInfantTotalLeaveFrequency + PHtrxInfant.FREQUENCY;
                            PHtrxInfant.MoveNext();
                        }
                    }

                    if (phtrxInfantTotalLeaveFrequency > 0)
                    {
                        //Get Deduction code from Leave category
                        string strInfantLeaveCode = string.Empty;
                        _CODETABLE PCodeTable = new _CODETABLE(CONNECTIONS, TRANSACTIONS);
                        if (PCodeTable.LoadAllowanceCodeFromLeaveCategory())
                        {
                            PCodeTable.Rewind();
                            for (int iPcodeTblCount = 0; iPcodeTblCount < PCodeTable.RowCount; iPcodeTblCount++)
                            {
                                if (PCodeTable.ALLOW_CODE.ToUpper().Trim() == "&INFANT")
                                {
                                    strInfantLeaveCode = PCodeTable.CODE.ToUpper().Trim();
                                    break;
                                }
                                PCodeTable.MoveNext();
                            }
                        }

                        leaveTaken += GetManualKeyInInfantLeaveFrequency(phtrxInfantTotalLeaveFrequency, strInfantLeaveCode);
                        leaveTaken += GetLeaveDayByPayPeriod(PERIOD, strInfantLeaveCode, CYCLE);
                    }
                }
            }

            if (PPara.IS_ABSENT == "T")
            {
                if (Com.CUSTOMIZE_COMPANY == "UEMS")
                {
                    _P_DTRXAS PHtrxABS = new _P_DTRXAS(CONNECTIONS, TRANSACTIONS);
                    if (PHtrxABS.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN))
                    {
                        PHtrxABS.Rewind();
                        for (int i = 0; i < PHtrxABS.RowCount; i++)
                        {
                            DateTime oNDaysPeriod = DateTime.ParseExact(PERIOD + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                            DateTime oLeavePeriod = DateTime.ParseExact(LeavePeriod + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                            if (PHtrxABS.PAYCODE[PHtrxABS.PAYCODE.Trim().Length - 1] == 'C' && LeavePeriod == PERIOD)
                                leaveTaken = leaveTaken + PHtrxABS.FREQUENCY;
                            if ((PHtrxABS.PAYCODE[PHtrxABS.PAYCODE.Trim().Length - 1] == 'L' && lib.MonthDateDiff(oNDaysPeriod, oLeavePeriod) == 1) && PeriodFlag)
                                leaveTaken = leaveTaken + PHtrxABS.FREQUENCY;
                            PHtrxABS.MoveNext();
                        }
                    }                    
                    PHtrxABS = null;
                }
                else
                {
                    double phtrxTotalAbsFrequency = 0;
                    _P_DTRXAS PHtrxABS = new _P_DTRXAS(CONNECTIONS, TRANSACTIONS);
                    if (PHtrxABS.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN))
                    {
                        PHtrxABS.Rewind();

                        for (int iHtrxCount = 0; iHtrxCount < PHtrxABS.RowCount; iHtrxCount++)
                        {
                            phtrxTotalAbsFrequency = phtrxTotalAbsFrequency + PHtrxABS.FREQUENCY;
                            PHtrxABS.MoveNext();
                        }
                    }
                    if (phtrxTotalAbsFrequency > 0)
                    {
                        leaveTaken += GetManualKeyInLeaveFrequency(phtrxTotalAbsFrequency, "ABSENT");
                        leaveTaken += GetLeaveDayByPayPeriod(PERIOD, "ABSENT", CYCLE);
                    }
                }
            }
            if (PPara.IS_ANL == "T")
            {
                if (Com.CUSTOMIZE_COMPANY == "UEMS")
                {
                    _P_HTRX PHtrxANL = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
                    if (PHtrxANL.LoadByKey(PERIOD, CYCLE, EMPCODE, "ANLV_CUR", TRIAL_RAN))
                    {
                        PHtrxANL.Rewind();
                        for (int i = 0; i < PHtrxANL.RowCount; i++)
                        {
                            DateTime oNDaysPeriod = DateTime.ParseExact(PERIOD + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                            DateTime oLeavePeriod = DateTime.ParseExact(LeavePeriod + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                            if (PHtrxANL.PAYCODE[PHtrxANL.PAYCODE.Trim().Length - 1] == 'C' && LeavePeriod == PERIOD)
                                leaveTaken = leaveTaken + PHtrxANL.FREQUENCY;
                            if ((PHtrxANL.PAYCODE[PHtrxANL.PAYCODE.Trim().Length - 1] == 'L' && lib.MonthDateDiff(oNDaysPeriod, oLeavePeriod) == 1) && PeriodFlag)
                                leaveTaken = leaveTaken + PHtrxANL.FREQUENCY;
                            PHtrxANL.MoveNext();
                        }
                    }
                }
                else
                {
                    // Outside that customization, annual and sick leave come only from leave
                    // records in the allowance window.
                    leaveTaken += GetLeaveDayByPayPeriod(PERIOD, "ANNU", CYCLE);
                }
            }
            if (PPara.IS_SIC == "T")
            {
                if (Com.CUSTOMIZE_COMPANY == "UEMS")
                {
             

                    _P_HTRX PHtrxSIC = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
                    if (PHtrxSIC.LoadByKey(PERIOD, CYCLE, EMPCODE, "SICKLV_CUR", TRIAL_RAN))
                    {
                        PHtrxSIC.Rewind();
                        for (int i = 0; i < PHtrxSIC.RowCount; i++)
                        {
                            DateTime oNDaysPeriod = DateTime.ParseExact(PERIOD + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                            DateTime oLeavePeriod = DateTime.ParseExact(LeavePeriod + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                            if (PHtrxSIC.PAYCODE[PHtrxSIC.PAYCODE.Trim().Length - 1] == 'C' && LeavePeriod == PERIOD)
                                leaveTaken = leaveTaken + PHtrxSIC.FREQUENCY;
                            if ((PHtrxSIC.PAYCODE[PHtrxSIC.PAYCODE.Trim().Length - 1] == 'L' && lib.MonthDateDiff(oNDaysPeriod, oLeavePeriod) == 1) && PeriodFlag)
                                leaveTaken = leaveTaken + PHtrxSIC.FREQUENCY;
                            PHtrxSIC.MoveNext();
                        }
                    }                    
                }
                else
                {
                    leaveTaken += GetLeaveDayByPayPeriod(PERIOD, "SICK", CYCLE);
                }
            }
            return leaveTaken;
        }

        /// <summary>
        /// Returns the base days DAY minus the days from the second date to the third, i.e. the
        /// days outside that range. Formula 05 counts calendar days inclusively, 14 uses Com.NDAYS
        /// as the base, 01 counts working days by formula and others plain working days. Example
        /// with formula 05: base 15 and a range from day 3 to day 15 give 15 − 13 = 2.
        /// </summary>
        public double GetWorkingDay2(double DAY, DateTime HIREDDATE, DateTime PERIODMIDDATE)
        {
            double NDAY = 0;
            Com.PROFILECODE = _PROFILECODE;
            if (PRORATE_ALLW_FMLR == "05")
            {
                TimeSpan diffTime = PERIODMIDDATE.Subtract(HIREDDATE);
                NDAY = DAY - (diffTime.Days + 1);
            }
            else if (PRORATE_ALLW_FMLR == "14")
            {
                TimeSpan diffTime = PERIODMIDDATE.Subtract(HIREDDATE);
                NDAY = Com.NDAYS - (diffTime.Days + 1);
            }
            else if (PRORATE_ALLW_FMLR == "01")
                NDAY = DAY - Com.GetWorkingDayByProrateFormula(HIREDDATE, PERIODMIDDATE, PRORATE_ALLW_FMLR);
            else
                NDAY = DAY - Com.GetWorkingDay(HIREDDATE, PERIODMIDDATE);

            return NDAY;
        }
     
        /// <summary>
        /// Returns the BACKALLOW code of the allowance when one is set, else the code itself.
        /// </summary>
        protected string GetBackupAllowanceCode(string sCode)
        {
            string sPayCode = sCode;
            _ALLOWNCE TableAllowanceCodes = new DataAccess._ALLOWNCE(CONNECTIONS, TRANSACTIONS);
            if (TableAllowanceCodes.LoadByKey(sCode, PERIOD.Substring(0, 4)))
            {
                if (TableAllowanceCodes != null && !string.IsNullOrEmpty(TableAllowanceCodes.BACKALLOW))
                    sPayCode = TableAllowanceCodes.BACKALLOW.Trim();
            }
            return sPayCode;
        }

        /// <summary>
        /// Days not payable because employment or the allowance started inside the cycle, using the
        /// halves stored by GetTermHireDay. The mid cycle counts from the hire date to the mid date
        /// for semi-monthly staff; W records on the new formula and end or S cycles count to the
        /// end or termination date; cross-month employees who leave in the period use the
        /// termination date. The result is rounded to 2 places.
        /// </summary>
        public double ProrateHire(DateTime HiredDate, DateTime TerminationDate,string CODE)
       {
            double NDAY = 0;
            if (lib == null)
                lib = new Library();
            _EMP_ALW TableEmpAllowance = new _EMP_ALW(CONNECTIONS, TRANSACTIONS);
            if (TablePayTrxAllowance != null && TablePayTrxAllowance.RowCount > 0 && TablePayTrxAllowance.NO != 0)
                TableEmpAllowance.LoadByKey(TablePayTrxAllowance.NO);
            else
                TableEmpAllowance.LoadByKey(EMPCODE, CODE);

            if (ISSEMIMONTHLYSTAFF && CYCLE == "M")
            {
                if (HiredDate >= PERIODSTARTDATE && HiredDate <= PERIODMIDDATE)
                    NDAY = GetWorkingDay2(GTHD_WORKDAYFHALF, HiredDate, PERIODMIDDATE);
            }
            else if (CYCLE == "E" && IsUsingNewProratedFormula && TableEmpAllowance.IS_PAY_MONTHLY == "W")
                NDAY = GetWorkingDay2(GTHD_WORKDAYFHALF + GTHD_WORKDAYSHALF, HiredDate, PERIODENDDATE);
            else if ((CYCLE == "E" || WEEKLY_PAYROLL_CUSTOM == "1") && ISSEMIMONTHLYSTAFF)
            {
                if (XMONTH_EMPLOYEE && IS_XMONTH && TerminationDate <= PERIODENDDATE && TerminationDate > PERIODMIDDATE && HiredDate < PERIODMIDDATE)
                {
                    NDAY = GetWorkingDay2(GTHD_WORKDAYSHALF, PERIODMIDDATE, PERIODENDDATE);
                }
                else if (XMONTH_EMPLOYEE && IS_XMONTH && TerminationDate <= PERIODENDDATE && TerminationDate > PERIODMIDDATE && HiredDate >= PERIODMIDDATE && HiredDate <= PERIODENDDATE)
                {
                    NDAY = GetWorkingDay2(GTHD_WORKDAYSHALF, HiredDate, PERIODENDDATE);
                }
                else if (HiredDate >= PERIODSTARTDATE && HiredDate <= PERIODENDDATE)
                {
                    NDAY = GetWorkingDay2(GTHD_WORKDAYFHALF + GTHD_WORKDAYSHALF, HiredDate, TerminationDate);
                }
            }
            else if (CYCLE == "E" || CYCLE == "S" || WEEKLY_PAYROLL_CUSTOM == "1")
            {
                if (XMONTH_EMPLOYEE && IS_XMONTH && TerminationDate <= PERIODENDDATE && TerminationDate > PERIODSTARTDATE && HiredDate < PERIODSTARTDATE)
                {
                    NDAY = GetWorkingDay2(GTHD_WORKDAYFHALF + GTHD_WORKDAYSHALF, PERIODSTARTDATE, TerminationDate);
                }
                else if (XMONTH_EMPLOYEE && IS_XMONTH && TerminationDate <= PERIODENDDATE && TerminationDate > PERIODSTARTDATE && HiredDate >= PERIODSTARTDATE && HiredDate <= PERIODENDDATE)
                {
                    NDAY = GetWorkingDay2(GTHD_WORKDAYFHALF + GTHD_WORKDAYSHALF, HiredDate, TerminationDate);
                }
                else if (HiredDate >= PERIODSTARTDATE && HiredDate <= PERIODENDDATE)
                {
                    NDAY = GetWorkingDay2(GTHD_WORKDAYFHALF + GTHD_WORKDAYSHALF, HiredDate, TerminationDate);
                }
            }

            NDAY = lib.FltRound(NDAY, 2);
            TableEmpAllowance = null;

            return NDAY;
        }
        /// <summary>
        /// Days not payable because employment or the allowance ended or started inside the cycle.
        /// The termination date is pulled back to the allowance end when that is earlier and inside
        /// the period, and the hire date moves to a mid-period allowance effective date. The
        /// branches mirror ProrateHire by cycle and staff type.
        /// </summary>
        public double ProrateTerminated(DateTime HIREDDATE, DateTime TERMINATIONDATE, string CODE)
        {
            double NDAY = 0;

            if (lib == null)
                lib = new Library();

            _EMP_ALW TableEmpAllowance = new _EMP_ALW(CONNECTIONS, TRANSACTIONS); 

            if (TablePayTrxAllowance != null && TablePayTrxAllowance.RowCount > 0 && TablePayTrxAllowance.NO != 0)
                TableEmpAllowance.LoadByKey(TablePayTrxAllowance.NO);
            else
                TableEmpAllowance.LoadByKey(EMPCODE, CODE);

            if (TableEmpAllowance.ENDDATE >= PERIODSTARTDATE && TableEmpAllowance.ENDDATE <= PERIODENDDATE)
            {
                if (TERMINATIONDATE == DateTime.Parse("01/01/1900") || TableEmpAllowance.ENDDATE < TERMINATIONDATE)
                    TERMINATIONDATE = TableEmpAllowance.ENDDATE;
            }

            if (TableEmpAllowance.STARTDATE >= PERIODSTARTDATE && TableEmpAllowance.STARTDATE <= PERIODENDDATE && TableEmpAllowance.EFFDATE >= HIREDDATE && TableEmpAllowance.EFFDATE >= PERIODSTARTDATE && TableEmpAllowance.EFFDATE <= PERIODENDDATE)// NEW HIRE in middle of month in middle of period
            {
                // This branch and the next two may also move the shared HIRED_DATE to
                // PERIODSTARTDATE, which later IsHired and CheckMidTerm calls then see.
                HIREDDATE = TableEmpAllowance.EFFDATE;
            }
            else if (TableEmpAllowance.STARTDATE == DateTime.Parse("01/01/1900") && TableEmpAllowance.EFFDATE == DateTime.Parse("01/01/1900") && PERIODSTARTDATE > HIREDDATE) // Previous Hire new to this company.
            {
                HIRED_DATE  = PERIODSTARTDATE;
                HIREDDATE = PERIODSTARTDATE;
            }
            else if (HIRED_DATE < PERIODSTARTDATE)  // Hire last year
            {
                HIRED_DATE = PERIODSTARTDATE;
            }

            if (CYCLE == "M")
            {
                if (TERMINATIONDATE >= PERIODSTARTDATE && TERMINATIONDATE <= PERIODMIDDATE)
                {
                    // In the mid cycle a resigned employee on a T or W record is prorated against
                    // the whole month rather than the first half.
                    if ((TableEmpAllowance.IS_PAY_MONTHLY == "T" && IsResigned()) || TableEmpAllowance.IS_PAY_MONTHLY == "W"  && IsResigned())
                        NDAY = GetWorkingDay2(GTHD_WORKDAYFHALF + GTHD_WORKDAYSHALF, HIREDDATE, TERMINATIONDATE);
                    else if (HIREDDATE >= PERIODSTARTDATE && HIREDDATE <= PERIODMIDDATE)
                        NDAY = GetWorkingDay2(GTHD_WORKDAYFHALF, HIREDDATE, TERMINATIONDATE);
                    else
                        NDAY = GetWorkingDay2(GTHD_WORKDAYFHALF, PERIODSTARTDATE, TERMINATIONDATE);

                }
                else if (HIREDDATE >= PERIODSTARTDATE && HIREDDATE <= PERIODMIDDATE)
                    NDAY = GetWorkingDay2(GTHD_WORKDAYFHALF, HIREDDATE, PERIODMIDDATE);
            }
            else if (CYCLE == "E" && IsUsingNewProratedFormula)
            {
                NDAY = GetWorkingDay2(GTHD_WORKDAYFHALF + GTHD_WORKDAYSHALF, HIREDDATE, TERMINATIONDATE);
            }
            else if ((CYCLE == "E" || WEEKLY_PAYROLL_CUSTOM == "1") && (ISMONTHLYSTAFF && ISPAYFIRSTHALF))
            {
                if (XMONTH_EMPLOYEE && IS_XMONTH && TERMINATION_DATE <= Com.PERIODENDDATE && TERMINATION_DATE > PERIODMIDDATE && TERMINATIONDATE < TERMINATION_DATE)
                {
                    NDAY = GetWorkingDay2(GTHD_WORKDAYSHALF, PERIODMIDDATE.AddDays(1), TERMINATION_DATE);
                }
                else if (TERMINATIONDATE >= PERIODMIDDATE && TERMINATIONDATE <= PERIODMIDDATE)
                {
                    NDAY = GetWorkingDay2(GTHD_WORKDAYSHALF, PERIODMIDDATE.AddDays(1), TERMINATIONDATE);
                }
                else if (TERMINATIONDATE >= PERIODSTARTDATE && TERMINATIONDATE <= PERIODENDDATE)
                {
                    NDAY = GetWorkingDay2(GTHD_WORKDAYFHALF + GTHD_WORKDAYSHALF, HIREDDATE, TERMINATIONDATE);
                }
            }
            else if (CYCLE == "E" || CYCLE == "S" || WEEKLY_PAYROLL_CUSTOM == "1")
            {
                if (XMONTH_EMPLOYEE && IS_XMONTH && TERMINATIONDATE <= PERIODENDDATE && TERMINATIONDATE > PERIODSTARTDATE && HIREDDATE < PERIODSTARTDATE)
                {
                    NDAY = GetWorkingDay2(GTHD_WORKDAYFHALF + GTHD_WORKDAYSHALF, PERIODSTARTDATE, TERMINATIONDATE);
                }
                else if (XMONTH_EMPLOYEE && IS_XMONTH && TERMINATIONDATE <= PERIODENDDATE && TERMINATIONDATE > PERIODSTARTDATE && HIREDDATE >= PERIODSTARTDATE && HIREDDATE <= PERIODENDDATE)
                {
                    NDAY = GetWorkingDay2(GTHD_WORKDAYFHALF + GTHD_WORKDAYSHALF, HIREDDATE, TERMINATIONDATE);
                }
                else if (HIREDDATE >= PERIODSTARTDATE && HIREDDATE <= PERIODENDDATE)
                    NDAY = GetWorkingDay2(GTHD_WORKDAYFHALF + GTHD_WORKDAYSHALF, HIREDDATE, TERMINATIONDATE);
                else
                    NDAY = GetWorkingDay2(GTHD_WORKDAYFHALF + GTHD_WORKDAYSHALF, PERIODSTARTDATE, TERMINATIONDATE);

            }

            NDAY = lib.FltRound(NDAY, 2);
            TableEmpAllowance = null;

            return NDAY;
        }
        /// <summary>
        /// Returns the days outside the payable window for the cycle and stamps that window into
        /// the NPL table. Hire defaults to the period start and termination to the cycle end, and
        /// the allowance's own effective and end dates narrow them. It then picks ProrateTerminated
        /// or ProrateHire for termination, hire, an allowance ending or starting inside the period,
        /// or open dates; otherwise the result is 0.
        /// </summary>
        public double GetTermHireDay(bool ISPAYFIRSTHALF, double WORKDAYFHALF, double WORKDAYSHALF, string CODE)
        {
            double NDAY = 0;

            // Stored for ProrateHire, ProrateTerminated and CheckEndTerm, which run inside this
            // call.
            GTHD_WORKDAYFHALF = WORKDAYFHALF;
            GTHD_WORKDAYSHALF = WORKDAYSHALF;

            DateTime HIREDDATE = (HIRED_DATE != DEFAULT_DATE) ? HIRED_DATE : PERIODSTARTDATE;
            // An empty termination date ends the window at the period end for cycles E and S and
            // at the mid date otherwise.
            DateTime TERMINATIONDATE = (TERMINATION_DATE != DEFAULT_DATE) ? TERMINATION_DATE : (CYCLE == "E" || CYCLE == "S") ? PERIODENDDATE : PERIODMIDDATE;

            _EMP_ALW TableEmpAllowance = new _EMP_ALW(CONNECTIONS, TRANSACTIONS);

            if (TablePayTrxAllowance != null && TablePayTrxAllowance.RowCount > 0 && TablePayTrxAllowance.NO != 0)
                TableEmpAllowance.LoadByKey(TablePayTrxAllowance.NO);
            else
                TableEmpAllowance.LoadByKey(EMPCODE, CODE);


            // An allowance effective inside the period on or after the hire date starts the
            // window; an earlier hire is clamped to the period start.
            if (TableEmpAllowance.EFFDATE != DEFAULT_DATE && TableEmpAllowance.EFFDATE >= HIREDDATE && TableEmpAllowance.EFFDATE >= PERIODSTARTDATE && TableEmpAllowance.EFFDATE <= PERIODENDDATE) // NEW HIRE in middle of month in middle of period
                HIREDDATE = TableEmpAllowance.EFFDATE;
            else if (HIREDDATE < PERIODSTARTDATE)
                HIREDDATE = PERIODSTARTDATE;


            // The window end is the allowance end when it falls inside the period, the mid date
            // for cycle M, the actual termination for a custom weekly payroll, the period end when
            // termination is later, or the period end for NSP records paid beyond it.
            if (TableEmpAllowance.ENDDATE != DEFAULT_DATE && TableEmpAllowance.ENDDATE <= TERMINATIONDATE && TableEmpAllowance.ENDDATE <= PERIODENDDATE && TableEmpAllowance.ENDDATE >= PERIODSTARTDATE && TableEmpAllowance.ENDDATE >= HIREDDATE)
                TERMINATIONDATE = TableEmpAllowance.ENDDATE;
            else if (TERMINATIONDATE > PERIODMIDDATE && CYCLE == "M")
                TERMINATIONDATE = PERIODMIDDATE;
            else if (TERMINATIONDATE > PERIODENDDATE || WEEKLY_PAYROLL_CUSTOM == "1")
            {
                if (WEEKLY_PAYROLL_CUSTOM == "1")
                {
                    TERMINATIONDATE = TERMINATION_DATE;
                }
                else
                {
                    TERMINATIONDATE = PERIODENDDATE;
                }
            }
            else if (TableEmpAllowance.IS_NSP == "T" && Com.LAST_PAYMENT_DATE > PERIODENDDATE)
            {
                TERMINATIONDATE = PERIODENDDATE;
            }

            // LORREVEX-style companies, where HasSemiAllwCycle is true, treat any resignation in the
            // cycle as termination. Others require a partial termination period or a mid-month
            // termination processed at end-month.
            if (HasSemiAllwCycle == false && (IsTerminated(PERIODSTARTDATE, PERIODENDDATE) || IsMidMonthTerEndMonthProcess()) || ( HasSemiAllwCycle && IsResigned() ))
            {
                PopulateNPLAllowDates(TableEmpAllowance.EFFDATE, TERMINATIONDATE);
                NDAY = ProrateTerminated(HIREDDATE, TERMINATIONDATE, CODE);
            }
            else if (IsHired(PERIODSTARTDATE, PERIODENDDATE))
            {
                PopulateNPLAllowDates(TableEmpAllowance.EFFDATE, TERMINATIONDATE);
                NDAY = ProrateHire(HIREDDATE, TERMINATIONDATE, CODE);
            }
            else if (TableEmpAllowance.ENDDATE >= PERIODSTARTDATE && TableEmpAllowance.ENDDATE <= PERIODENDDATE)
            {
                PopulateNPLAllowDates(TableEmpAllowance.EFFDATE, TableEmpAllowance.ENDDATE);
                NDAY = ProrateTerminated(HIREDDATE, TableEmpAllowance.ENDDATE, CODE);
            }
            else if (TableEmpAllowance.EFFDATE >= PERIODSTARTDATE && TableEmpAllowance.EFFDATE <= PERIODENDDATE && TableEmpAllowance.STARTDATE >= PERIODSTARTDATE && TableEmpAllowance.STARTDATE <= PERIODENDDATE)
            {
                PopulateNPLAllowDates(TableEmpAllowance.EFFDATE, TERMINATIONDATE);
                NDAY = ProrateHire(HIREDDATE, TERMINATIONDATE, CODE);
            }
            else if (TableEmpAllowance.EFFDATE == DateTime.Parse("01/01/1900") && TableEmpAllowance.ENDDATE != DateTime.Parse("01/01/1900"))
            {
                PopulateNPLAllowDates(TableEmpAllowance.EFFDATE, TERMINATIONDATE);
                NDAY = ProrateHire(PERIODSTARTDATE, TERMINATIONDATE, CODE);
            }
            else if (TableEmpAllowance.ENDDATE == DateTime.Parse("01/01/1900") && TableEmpAllowance.EFFDATE != DateTime.Parse("01/01/1900"))
            {
                PopulateNPLAllowDates(TableEmpAllowance.EFFDATE, Com.PERIODENDDATE);
                NDAY = ProrateHire(HIREDDATE, PERIODENDDATE, CODE);
            }
            else if (TableEmpAllowance.ENDDATE == DateTime.Parse("01/01/1900") && TableEmpAllowance.EFFDATE == DateTime.Parse("01/01/1900"))
            {
                PopulateNPLAllowDates(TableEmpAllowance.EFFDATE, Com.PERIODENDDATE);
                NDAY = ProrateHire(PERIODSTARTDATE, PERIODENDDATE, CODE);
            }
            else
            {
                PopulateNPLAllowDates(DEFAULT_DATE, DEFAULT_DATE);
                NDAY = 0;
            }
            TableEmpAllowance = null;

            return NDAY;

        }
        /// <summary>
        /// Writes the same allowance window into every NPL row, so DoProrateAllowance deducts only
        /// NPL dated inside it.
        /// </summary>
        protected void PopulateNPLAllowDates(DateTime STARTDATE, DateTime ENDDATE)
        {
            for (int A = 0; _NPL_TABLE != null && _NPL_TABLE.Rows.Count > 0 && A < _NPL_TABLE.Rows.Count; A++)
            {
                _NPL_TABLE.Rows[A]["ALLOW_START"] = STARTDATE.ToString();
                _NPL_TABLE.Rows[A]["ALLOW_END"] = ENDDATE.ToString();
            }
        }
        /// <summary>
        /// Termination test by cycle: M uses CheckMidTerm, E uses CheckSemiTerm or CheckEndTerm by
        /// staff type, and a custom weekly payroll with basic found now uses CheckEndTerm.
        /// </summary>
        public bool IsTerminated(DateTime PeriodStartDate, DateTime PeriodEndDate)
        {
            bool TERMINATIONFLAG = false;
            if (CYCLE == "M")
                TERMINATIONFLAG = CheckMidTerm();
            else if (CYCLE == "E" && ISSEMIMONTHLYSTAFF)
                TERMINATIONFLAG = CheckSemiTerm();
            else if (CYCLE == "E" && !ISSEMIMONTHLYSTAFF)
                TERMINATIONFLAG = CheckEndTerm();
            else if (WEEKLY_PAYROLL_CUSTOM == "1" && Is_Found_Basic_Now == true)
                TERMINATIONFLAG = CheckEndTerm();
            return TERMINATIONFLAG;
        }
        /// <summary>
        /// Semi-monthly end cycle: true when termination in the second half, or hire and
        /// termination inside it, leaves fewer days than WORKDAYSHALF.
        /// </summary>
        public bool CheckSemiTerm()
        {
            bool FULLMONTH = false;
            if ((TERMINATION_DATE >= PERIODMIDDATE && TERMINATION_DATE < PERIODENDDATE) && TERMINATION_DATE.Year > 1900)
                FULLMONTH = CheckFull(PERIODMIDDATE.AddDays(1), TERMINATION_DATE, WORKDAYSHALF);
            else if ((HIRED_DATE >= PERIODMIDDATE && TERMINATION_DATE <= PERIODENDDATE) && TERMINATION_DATE.Year > 1900)
                FULLMONTH = CheckFull(HIRED_DATE, TERMINATION_DATE, WORKDAYSHALF);
            return FULLMONTH;
        }

        /// <summary>
        /// True in the end cycle for semi-monthly staff who terminated by the mid date but whose
        /// last payment is on or after it, so the end cycle still prorates them.
        /// </summary>
        public bool IsMidMonthTerEndMonthProcess()
        {
            bool FULLMONTH = false;
            DateTime TERMINATIONDATE = TERMINATION_DATE;
            DateTime LastPayrollDate = Com.LAST_PAYMENT_DATE;

            if (TERMINATION_DATE <= PERIODMIDDATE && ISSEMIMONTHLYSTAFF && Com.LAST_PAYMENT_DATE >= PERIODMIDDATE && CYCLE == "E")
            {
                FULLMONTH = true;
            }
            return FULLMONTH;
        }
        /// <summary>
        /// Mid cycle: termination in the first half always counts; a hire after the period start
        /// counts when it leaves the first half short.
        /// </summary>
        public bool CheckMidTerm()
        {
            bool FULLMONTH = false;
            if (TERMINATION_DATE >= PERIODSTARTDATE && TERMINATION_DATE <= PERIODMIDDATE)
                FULLMONTH = true;
            else if (HIRED_DATE > PERIODSTARTDATE && HIRED_DATE <= PERIODMIDDATE)
                FULLMONTH = CheckFull(HIRED_DATE, TERMINATION_DATE, WORKDAYFHALF);
            return FULLMONTH;
        }
        /// <summary>
        /// Full cycle: true when termination before the period end, or a late hire, leaves fewer
        /// days than the stored halves.
        /// </summary>
        public bool CheckEndTerm()
        {
            bool FULLMONTH = false;
            if (TERMINATION_DATE >= PERIODSTARTDATE && TERMINATION_DATE < PERIODENDDATE)
                FULLMONTH = CheckFull(PERIODSTARTDATE, TERMINATION_DATE, GTHD_WORKDAYFHALF + GTHD_WORKDAYSHALF);
            else if (HIRED_DATE > PERIODSTARTDATE && TERMINATION_DATE == PERIODENDDATE)
                FULLMONTH = CheckFull(HIRED_DATE, PERIODENDDATE, GTHD_WORKDAYFHALF + GTHD_WORKDAYSHALF);
            return FULLMONTH;
        }
        /// <summary>
        /// Returns true when the days counted between the dates differ from FullDay, i.e. the range
        /// is partial. Formula 05 counts every calendar row, otherwise Com's working days. Example:
        /// FullDay 11 and 7 counted gives true; 11 counted gives false.
        /// </summary>
        public bool CheckFull(DateTime StartDate, DateTime EndDate, double FullDay)
        {
            double NDAY = 0;
            Com.PROFILECODE = _PROFILECODE;
            if (PRORATE_ALLW_FMLR == "05")
            {
                // Daily-paid semi-monthly staff under formula 05 with a one-day first half: the
                // mid cycle is never partial, and in the end cycle the start can move back to the
                // mid date.
                if ((PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1) == "D") && ISSEMIMONTHLYSTAFF == true)
                {
                    if (PERIODMIDDATE == PERIODSTARTDATE && CYCLE == "M")
                        return false;
                    else if (PERIODMIDDATE == PERIODSTARTDATE && CYCLE == "E")
                    {
                        if (TERMINATION_DATE >= PERIODSTARTDATE && TERMINATION_DATE <= PERIODENDDATE && HIRED_DATE >= PERIODSTARTDATE && HIRED_DATE <= PERIODENDDATE)
                        {
                        }
                        else if (TERMINATION_DATE >= PERIODSTARTDATE && TERMINATION_DATE <= PERIODENDDATE)
                            StartDate = PERIODMIDDATE;
                        else if (HIRED_DATE >= PERIODSTARTDATE && HIRED_DATE <= PERIODENDDATE)
                        {
                        }
                        else if ((PERIODMIDDATE.AddDays(1) == StartDate && CYCLE == "E" && PERIODENDDATE == EndDate))
                            StartDate = PERIODMIDDATE;
                    }
                }
                _EMPLOYEECALENDAR TableCalendar = new _EMPLOYEECALENDAR(CONNECTIONS, TRANSACTIONS);
                TableCalendar.LoadByKey(EMPCODE, StartDate, EndDate);
                TableCalendar.Rewind();

                for (int i = 0; i < TableCalendar.RowCount; i++)
                {
                    NDAY++;
                    TableCalendar.MoveNext();
                }
                TableCalendar = null;
            }
            else
                NDAY = Com.GetWorkingDay(StartDate, EndDate);
            if (NDAY == FullDay)
                return false;

            return true;
        }
        /// <summary>
        /// True when the hire falls after the period start and leaves the period short of its full
        /// working days.
        /// </summary>
        public bool IsHired(DateTime PERIODSTARTDATE, DateTime PERIODENDDATE)
        {
            if (HIRED_DATE > PERIODSTARTDATE && HIRED_DATE <= PERIODENDDATE)
                return CheckFull(HIRED_DATE, PERIODENDDATE, WORKDAYFHALF + WORKDAYSHALF);
            return false;
        }
        /// <summary>
        /// Resignation inside the cycle: by the mid date for cycle M, by the period end for cycle
        /// E; other cycles never count.
        /// </summary>
        public bool IsResigned()
        {
            if (CYCLE == "M" && TERMINATION_DATE >= PERIODSTARTDATE && TERMINATION_DATE <= PERIODMIDDATE)
                return true;
            else if (CYCLE == "E" && TERMINATION_DATE >= PERIODSTARTDATE && TERMINATION_DATE <= PERIODENDDATE)
                return true;

            return false;
        }
        /// <summary>
        /// Only the end cycle can report a first-half resignation; CheckEntitle uses it to stop
        /// first-half payment for T records.
        /// </summary>
        public bool IsResignedInFirstHalf()
        {
            if (CYCLE == "E" && TERMINATION_DATE >= PERIODSTARTDATE && TERMINATION_DATE <= PERIODMIDDATE)
                return true;

            return false;
        }
        /// <summary>
        /// Check for fix allowance back pay
        /// </summary>
        /// <param name="PERIOD"></param>
        /// <param name="CYCLE"></param>
        /// <param name="EMPCODE"></param>
        /// <param name="CODE"></param>
        /// <param name="NO"></param>
        /// <returns></returns>
        public bool BackPayFixExists(string PERIOD, string CYCLE, string EMPCODE, string CODE, int NO, char TRIAL_RUN)
        {
            // Checks whether a back-pay row already exists with this NO for the allowance's
            // BACKALLOW code, or its own code when none is set.
            bool bExists = false;
            _P_DTRXAW TableTrxAW = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            _ALLOWNCE TableAllowanceCodes = new _ALLOWNCE(CONNECTIONS, TRANSACTIONS);

            string backPayCode = CODE;

            // take the main allowance code index
            if (TableAllowanceCodes.LoadByKey(CODE, PERIOD.Substring(0, 4)) && !string.IsNullOrEmpty(TableAllowanceCodes.BACKALLOW))
                backPayCode = TableAllowanceCodes.BACKALLOW;

            if (TableTrxAW.LoadByKeyBackPayExist(PERIOD, CYCLE, EMPCODE, backPayCode, NO, TRIAL_RAN))
                bExists = true;
            TableTrxAW = null;

            return bExists;
        }

        /// <summary>
        /// Leave days for cycle S: for each payroll leave type flagged on the parameter row,
        /// approved leave up to the pay-group period end that is unassigned or assigned to PERIOD.
        /// Employees in status AC or NH read the period end from the LEAVE pay group, others from
        /// Com.PAY_GROUP; without that period the end is Com.PERIODENDDATE.
        /// </summary>
        private double ProcessNpl(string Code)
        {
            _PPARA_PR PPPara = new DataAccess._PPARA_PR(CONNECTIONS, TRANSACTIONS);
            _LEAV_TRX PLeavTrx1 = new DataAccess._LEAV_TRX(CONNECTIONS, TRANSACTIONS);
            _PGRP_TRX PygPeriod = new _PGRP_TRX(CONNECTIONS, TRANSACTIONS);
            DateTime sFirstHalfEndDate = Com.PERIODENDDATE;
            string payGroup = "LEAVE";

            if (EMPSTATUS != "AC" && EMPSTATUS != "NH")
                payGroup = Com.PAY_GROUP;

            if (PygPeriod.LoadByKey(payGroup, PERIOD))
            {
                sFirstHalfEndDate = PygPeriod.END_DATE;
            }

            

            PPPara.LoadByKey(Code, PROFILECODE);

            double nplday = 0;

            _LEAVE PLeave = new Lorrerex.PayrollCore.DataAccess._LEAVE(CONNECTIONS, TRANSACTIONS);

            string _CLEAVE_CODE = string.Empty;

            if (PPPara != null && PPPara.RowCount > 0 && PLeave.LoadAllPayrollLV())
            {
                for (int YY = 0; YY < PLeave.RowCount; YY++)
                {
                    if (!string.IsNullOrEmpty(PLeave.CODE))
                        _CLEAVE_CODE = PLeave.CODE.Trim().ToUpper();
                    else
                        _CLEAVE_CODE = "";

                    if (_CLEAVE_CODE == "NPL" && PPPara.IS_NPL == "T")
                        nplday = nplday + Get_Leave_Day(_CLEAVE_CODE, PLeavTrx1, sFirstHalfEndDate);
                    else if (_CLEAVE_CODE == "ABSENT" && PPPara.IS_ABSENT == "T")
                        nplday = nplday + Get_Leave_Day(_CLEAVE_CODE, PLeavTrx1, sFirstHalfEndDate);
                    else if (_CLEAVE_CODE == "ANNU" && PPPara.IS_ANL == "T")
                        nplday = nplday + Get_Leave_Day(_CLEAVE_CODE, PLeavTrx1, sFirstHalfEndDate);
                    else if (_CLEAVE_CODE == "SICK" && PPPara.IS_SIC == "T")
                        nplday = nplday + Get_Leave_Day(_CLEAVE_CODE, PLeavTrx1, sFirstHalfEndDate);
                    else if (_CLEAVE_CODE == "NPLHOUR" && PPPara.IS_NPL == "T")
                        nplday = nplday + Get_Leave_Day(_CLEAVE_CODE, PLeavTrx1, sFirstHalfEndDate);
                    else
                    {
                        PLeave.MoveNext(); continue;
                    }
                    PLeave.MoveNext();
                }
            }

            return nplday;
        }

        /// <summary>
        /// Adds DAY and HOUR as stored for approved rows whose C_L_TYPE is set and not X and whose
        /// pay period is PERIOD or empty. The passed object is cleared and reloaded on every call.
        /// </summary>
        private double Get_Leave_Day(string _CLEAVE_CODE, _LEAV_TRX LeavTrx_Obj, DateTime EndDate)
        {
            double NDAY = 0, NHOUR = 0;
            if (LeavTrx_Obj != null && LeavTrx_Obj.RowCount > 0)
                LeavTrx_Obj.ClearDataSet();

            LeavTrx_Obj.LoadByKeyLessEqual(_EMPCODE, _CLEAVE_CODE, EndDate);
            for (int i = 0; i < LeavTrx_Obj.RowCount; i++)
            {
                if (!string.IsNullOrEmpty(LeavTrx_Obj.APPROVED) && LeavTrx_Obj.APPROVED == "Y" && (!string.IsNullOrEmpty(LeavTrx_Obj.C_L_TYPE) && LeavTrx_Obj.C_L_TYPE != "X"))
                {
                    if (LeavTrx_Obj.PAY_PERIOD.Trim() == PERIOD || LeavTrx_Obj.PAY_PERIOD.Trim() == string.Empty)
                    {
                        NDAY += LeavTrx_Obj.DAY;
                        NHOUR += LeavTrx_Obj.HOUR;
                    }
                }
                LeavTrx_Obj.MoveNext();
            }
            return NDAY + NHOUR;
        }

        /// <summary>
        /// Looks up the allocation amount for the employee's length of service; the first matching
        /// row wins and no match gives 0. With a hire date, IsAllocate turns true as soon as any
        /// allocation row exists, even without a matching range; without a hire date nothing is
        /// matched.
        /// </summary>
        private double GetAmountByAllocation(string AllownaceCode, ref bool IsAllocate)
        { 
            double amt = 0;
            _ALLOCATE TableAllocate = new _ALLOCATE(CONNECTIONS, TRANSACTIONS);
            TableAllocate.GetAllowanceAllocation(AllownaceCode);
            IsAllocate = false;
            DataTable SortedDT_Allocate = new DataTable();
            
            if( TableAllocate.GetDataSet.Tables.Count > 0)
                SortedDT_Allocate = TableAllocate.GetDataSet.Tables[0];

            // Service is counted in months, including the hire month. Example: hired 2022-03,
            // period 2024-05 gives 26 + 1 = 27. DORVOLOR ranges are in months, and other ranges are in
            // years times 12. The lower bound is exclusive and the upper inclusive.
            if (HIRED_DATE.Year > 1900)
            {
                int HiredAge_Year = HIRED_DATE.Year;
                int HiredAge_Month = HIRED_DATE.Month;
                int HirAgeInMonth = HiredAge_Year * 12 + HiredAge_Month;

                int PerAgeInMonth = System.Convert.ToInt32(PERIOD.Substring(0, 4)) * 12 + System.Convert.ToInt32(PERIOD.Substring(4, 2));

                // Get Hire Age
                int MonthlyAgeYear = (PerAgeInMonth - HirAgeInMonth) / 12;
                int MonthlyAgeMonth = (PerAgeInMonth - HirAgeInMonth) % 12;

                // Get Age Allocation Range
                int CohortHireAgeYear = (PerAgeInMonth - HirAgeInMonth) / 12;
                int CohortHireAgeMonth = (PerAgeInMonth - HirAgeInMonth) % 12;

                MonthlyAgeMonth = MonthlyAgeMonth + 1 + MonthlyAgeYear * 12;

                double ServiceFrom = 0; double ServiceTo = 0;

                foreach (DataRow rowAllocate in SortedDT_Allocate.Rows)
                {
                    IsAllocate = true;

                    if (CUSTOMIZE_COMPANY == "DORVOLOR")
                    {
                        ServiceFrom = ConvertDecimal(rowAllocate["SERVICE_FROM"].ToString());
                        ServiceTo = ConvertDecimal(rowAllocate["SERVICE_TO"].ToString());
                        if (MonthlyAgeMonth > ServiceFrom && MonthlyAgeMonth <= ServiceTo)
                        {
                            amt = ConvertDecimal(rowAllocate["AMOUNT"].ToString());
                            break;
                        }
                    }
                    else
                    {//Convert from year to month.

                        ServiceFrom = ConvertDecimal(rowAllocate["SERVICE_FROM"].ToString())*12;
                        ServiceTo = ConvertDecimal(rowAllocate["SERVICE_TO"].ToString())*12;
                        if (MonthlyAgeMonth > ServiceFrom && MonthlyAgeMonth <= ServiceTo)
                        {
                            amt = ConvertDecimal(rowAllocate["AMOUNT"].ToString());
                            break;
                        }
                    }
                }
            }

            return amt;
        }

         
        /// <summary>
        /// Prorates a service-point row from its stored AMT_EE and updates that row's AMT_EE
        /// directly by ID when the amount changes. Leave comes from the mid cycle's YTD and
        /// transactions plus LeaveTaken and NSP, the base uses the same formula table, and there is
        /// no hire or termination adjustment.
        /// </summary>
        public void DoProrateAllowance(string CODE, double ORIGINAL_AMT, int ID)
        {
            // ENDDATE is reset to the sentinel, so the leave filters apply no end date, and the
            // field stays reset for later codes.
            ENDDATE = new System.DateTime(1900, 1, 1) ;
            double newValue;

            if (ORIGINAL_AMT == 0)
                return;

            if (lib == null)
                lib = new Library();

            NDAYTAKEN = 0;
            _PPARA_PR PPara = new _PPARA_PR(CONNECTIONS, TRANSACTIONS);
            PPara.LoadByKey(CODE, PROFILECODE);

            _YTDEMPL TableEmpYTD = new _YTDEMPL(CONNECTIONS, TRANSACTIONS);

            List<string> VAL = new List<string>();
            VAL.Add("NPLDAY");
            VAL.Add("ABSENTDAY");

            // In the end cycle, mid-cycle NPL and absent days come from the YTD table and annual
            // and sick days from the mid cycle's ANLV_CUR and SICKLV_CUR frequencies.
            if ((!ISPAYFIRSTHALF|| IsUsingNewProratedFormula) && CYCLE== "E")
            {
                NDAYTAKEN += GetOtherLeave(PERIOD, "M", CODE);
                if (PPara.IS_NSP == "T")
                    NDAYTAKEN += GetNSPDay(PERIOD, "NSP", "M", "M");
                if (TableEmpYTD.LoadByKey(EMPCODE, PERIOD, "M", VAL))
                {
                    if (PPara.IS_NPL == "T")
                        NDAYTAKEN += TableEmpYTD.NPLDAY;
                    if (PPara.IS_ABSENT == "T")
                        NDAYTAKEN += TableEmpYTD.ABSENTDAY;
                }

                _P_HTRX PHtrx = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
                PHtrx.LoadByKey(PERIOD, "M", EMPCODE, TRIAL_RAN);
                PHtrx.Rewind();
                for (int i = 0; i < PHtrx.RowCount; i++)
                {
                    if (PPara.IS_ANL == "T" && PHtrx.PAYCODE.Trim() == "ANLV_CUR")
                        NDAYTAKEN += PHtrx.FREQUENCY;
                    if (PPara.IS_SIC == "T" && PHtrx.PAYCODE.Trim() == "SICKLV_CUR")
                        NDAYTAKEN += PHtrx.FREQUENCY;

                    PHtrx.MoveNext();
                }

            }

            
            newValue = ORIGINAL_AMT;

            // Mid-cycle runs change nothing for records not paid in the first half, as in the
            // other overload.
            if ((CYCLE == "M" && !ISPAYFIRSTHALF) && (!HASMIDPAYFORENDALLWCYCLE || !IsResigned()))
            {
                return;
            }



            double dNDAY = 0;
            int nNMONTH;
            try
            {
                nNMONTH = Convert.ToInt32(PERIOD.Substring(4, 2)) + 1;
            }
            catch (Exception ex)
            {
                throw new Exception("PERIOD variable data error. ProratedAllowance.cs(ln:1888). " + ex.Message);
            }
            int nNYEAR;
            try
            {
                nNYEAR = Convert.ToInt32(PERIOD.Substring(0, 4));
            }
            catch (Exception ex)
            {
                throw new Exception("PERIOD variable data error. ProratedAllowance.cs(ln:1897). " + ex.Message);
            }
            if (nNMONTH > 12)
            {
                nNMONTH = 1;
                nNYEAR++;
            }
            string sNewPeriod = nNYEAR.ToString() + nNMONTH.ToString().PadLeft(2, '0');

            Dictionary<string, object> CROSS_DATE_VALUES = new Dictionary<string, object>();
            CROSS_DATE_VALUES = Com.GetCrossDatePeriods(PAY_GROUP, sNewPeriod);
            double FIRSTHALFX, SECONDHALFX;
            try
            {
                FIRSTHALFX = Convert.ToDouble(CROSS_DATE_VALUES["FIRSTHALFX"]);
                SECONDHALFX = Convert.ToDouble(CROSS_DATE_VALUES["SECONDHALFX"]);
            }
            catch (Exception ex)
            {
                throw new Exception("FIRSTHALFX/SECONDHALFX variable data error. ProratedAllowance.cs(ln:1917). " + ex.Message);
            }
            Dictionary<string, object> CROSSDATEVALUES = Com.GetCrossDatePeriods(PAY_GROUP, PERIOD);

            NDAYF = WORKDAYFHALF;
            NDAYS = WORKDAYSHALF;
            NDAYTAKEN += LeaveTaken(CODE, PERIOD);
            string originalPRORATE_ALLW_FMLR = PRORATE_ALLW_FMLR;
            Com.PRORATE_ALLW_FMLR = PRORATE_ALLW_FMLR;

            if (PPara.IS_NSP == "T")
                NDAYTAKEN += GetNSPDay(PERIOD, "NSP", "E", "E");


            if ((PRORATE_ALLW_FMLR == "01" && IsUsingNewProratedFormula))
            {
                NDAY = WORKDAYSHALF + WORKDAYFHALF; // full cycle for end

                dNDAY = (FIRSTHALFX + SECONDHALFX); // but cross deduction for full
            }
            else if (PRORATE_ALLW_FMLR == "01" && ISPAYFIRSTHALF && CYCLE == "M")
            {
                NDAY = WORKDAYFHALF; // first half for first
                dNDAY = FIRSTHALFX;
            }
            else if (PRORATE_ALLW_FMLR == "01" && ISPAYFIRSTHALF && CYCLE == "E")
            {
                NDAY = WORKDAYSHALF + WORKDAYFHALF; // full cycle for end
                dNDAY = FIRSTHALFX + SECONDHALFX; // but cross deduction for full
            }
            else if (PRORATE_ALLW_FMLR == "01" && ISPAYFIRSTHALF && CYCLE == "S")
            {
                NDAY = WORKDAYSHALF;
                dNDAY = SECONDHALFX;
            }
            else if (PRORATE_ALLW_FMLR == "01")
            {
                NDAY = WORKDAYSHALF + WORKDAYFHALF; // full cycle for end
                dNDAY = FIRSTHALFX + SECONDHALFX; // but cross deduction for full
            }
            else if (PRORATE_ALLW_FMLR == "00")
            {
                NDAY = 24;
                NDAYF = 12;
                NDAYS = 12;
                dNDAY = 24;
            }
            else if (PRORATE_ALLW_FMLR == "03")
            {
                NDAY = 26;
                NDAYF = 13;
                NDAYS = 13;
                dNDAY = 26;
            }
            else if (PRORATE_ALLW_FMLR == "04")
            {
                NDAY = 22;
                NDAYF = 11;
                NDAYS = 11;
                dNDAY = 22;
            }
            else if (PRORATE_ALLW_FMLR == "07")
            {
                NDAY = 14;
                NDAYF = 7;
                NDAYS = 7;
                dNDAY = 14;
            }
            else if (PRORATE_ALLW_FMLR == "08")
            {
                NDAY = 30;
                NDAYF = 15;
                NDAYS = 15;
                dNDAY = 30;
            }
            else if (PRORATE_ALLW_FMLR == "05")
            {
                if (XMONTH_EMPLOYEE == true && IS_XMONTH == true)
                    NDAY = Com.NDAYS;
                else
                    NDAY = lib.DaysInMonth(NMONTH, NYEAR);
                // Unlike the other overload, formula 05 halves evenly here and is halved again for
                // first-half semi-monthly staff.
                NDAYF = NDAY / 2;
                NDAYS = NDAY / 2;
            }
            else if (PRORATE_ALLW_FMLR == "12")
            {
                NDAY = DAYS_PER_USER;
                NDAYF = DAYS_PER_USER / 2;
                NDAYS = DAYS_PER_USER / 2;
                dNDAY = DAYS_PER_USER;

            }         
            else if (PRORATE_ALLW_FMLR == "14")
            {
                NDAY = Com.NDAYS;
                NDAYF = NDAY / 2;
                NDAYS = NDAY / 2;


            }
            


            if (PRORATE_ALLW_FMLR != "01" && ISPAYFIRSTHALF && ISSEMIMONTHLYSTAFF)
            {
                NDAY = NDAY / 2;
                dNDAY = dNDAY / 2;
            }

             NFORMULADAY = NDAYTAKEN;

            // Leave beyond the base zeroes the amount; otherwise the default reduces by
            // NFORMULADAY/NDAY, e.g. 440 with 2 of 22 days gives 400. The new formula mirrors the
            // other overload, with the row's own amount as the full amount.
            if (NDAY > 0)
            {
                //Check if this new value results to a greater day taken than the no. of days to proprate thus resulting a negative value
                if (NFORMULADAY > NDAY)
                    ORIGINAL_AMT = 0;
                else if (NFORMULADAY / NDAY != 0 && !IsUsingNewProratedFormula)
                    ORIGINAL_AMT -= (NFORMULADAY / NDAY * ORIGINAL_AMT);
                else if (IsUsingNewProratedFormula)
                {
                    if (CYCLE == "M")
                    {
                        //Full to Full pro rated
                        if (IsResigned())
                            ORIGINAL_AMT = ((NDAY - NFORMULADAY) / NDAY) * ORIGINAL_AMT;
                        //Prorated if it was with rule Half - Half
                        else
                        {
                            if (NFORMULADAY == 0)
                                ORIGINAL_AMT -= (NFORMULADAY / NDAY * ORIGINAL_AMT);
                            else
                                ORIGINAL_AMT = ((ORIGINAL_AMT / (NDAY/2)) * (WORKDAYFHALF - NFORMULADAY));
                        }
                    }

                    else if (CYCLE == "E")
                        ORIGINAL_AMT = ((NDAY - NFORMULADAY) / NDAY) * ORIGINAL_AMT;
                }
                
            }

            PRORATE_ALLW_FMLR = originalPRORATE_ALLW_FMLR;

            // Writes only when the amount changed. The TriggerTurboProcess app setting selects
            // table P_HTRX_TRAX when it is 1 and P_HTRX otherwise, and the ID is added to the
            // value map after the statement is prepared and before it runs.
            if (ORIGINAL_AMT != newValue)
            {
                ORIGINAL_AMT = lib.FltRound(lib.FltRound(ORIGINAL_AMT, 8), 2);
                _P_DTRXAW TablePayTrxAllowance = new DataAccess._P_DTRXAW(CONNECTIONS, TRANSACTIONS);
                Dictionary<string, object> columnValuesUpdate = new Dictionary<string, object>();
                columnValuesUpdate.Add("AMT_EE", ORIGINAL_AMT);

                Dictionary<string, object> whereClauseFields = new Dictionary<string, object>();
                whereClauseFields.Add("ID", ID);
                string strTableName = (System.Configuration.ConfigurationManager.AppSettings["TriggerTurboProcess"] != null
                    && System.Configuration.ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1")
                    ? "P_HTRX_TRAX" : "P_HTRX";
                string prepareStatement = TablePayTrxAllowance.PrepareUpdateStatement(strTableName, columnValuesUpdate, whereClauseFields);
                columnValuesUpdate.Add("ID", ID);
                TablePayTrxAllowance.ExecutePreparedStatement(prepareStatement, columnValuesUpdate);
            }
        }

        /// <summary>
        /// Prorates for each distinct leave period touching this payroll, oldest first, using that
        /// period's dates, working-day halves and, for earlier periods, the allowance amount valid
        /// then. Each leave share is summed into the deduction reported to the caller, and the last
        /// DoProrateAllowance result is returned. PERIODSTARTDATE, PERIODMIDDATE, PERIODENDDATE and
        /// the halves are overwritten and not restored.
        /// </summary>
        protected double ProcessProrateAmountByLeavePeriodWorkingDays(string CODE, double FullAmount, string IsPcb, string CrossFormula, ref string DeductionCode, ref double ProratedDeduction)
        {
            bool cycleFound = false;
            double Proratedvalue = 0;
            double firstValue = 0;
            double value = 0;
            double ExistingValue = 0;
            DataSet dsPeriodsList = new DataSet();
            List<string> VAL = new List<string>();
            _PPARA_PR PPara = new _PPARA_PR(CONNECTIONS, TRANSACTIONS);
            _EMP_ALW TableEmpAllowance = new _EMP_ALW(CONNECTIONS, TRANSACTIONS);
            // Leave codes flagged on the parameter row plus its other-leave codes form the quoted
            // list for the leave-period query.
            if (PPara.LoadByKey(CODE, PROFILECODE))
            {
                if (PPara.IS_NPL.Trim() == "T")
                    VAL.Add("NPL");
                if (PPara.IS_ABSENT.Trim() == "T")
                    VAL.Add("ABSENT");
                if (PPara.IS_ANL.Trim() == "T")
                    VAL.Add("ANNU");
                if (PPara.IS_SIC.Trim() == "T")
                    VAL.Add("SICK");
                if (PPara.IS_NSP.Trim() == "T")
                    VAL.Add("NSP");
                if (PPara.OTH1.Trim() != string.Empty)
                    VAL.Add(PPara.OTH1.Trim());
                if (PPara.OTH2.Trim() != string.Empty)
                    VAL.Add(PPara.OTH2.Trim());
                if (PPara.OTH3.Trim() != string.Empty)
                    VAL.Add(PPara.OTH3.Trim());
                if (PPara.OTH4.Trim() != string.Empty)
                    VAL.Add(PPara.OTH4.Trim());
                if (PPara.OTH5.Trim() != string.Empty)
                    VAL.Add(PPara.OTH5.Trim());
                if (PPara.OTH6.Trim() != string.Empty)
                    VAL.Add(PPara.OTH6.Trim());
                if (PPara.OTH7.Trim() != string.Empty)
                    VAL.Add(PPara.OTH7.Trim());
                if (PPara.OTH8.Trim() != string.Empty)
                    VAL.Add(PPara.OTH8.Trim());
                if (PPara.OTH9.Trim() != string.Empty)
                    VAL.Add(PPara.OTH9.Trim());
                if (PPara.OTH10.Trim() != string.Empty)
                    VAL.Add(PPara.OTH10.Trim());
                if (PPara.OTH11.Trim() != string.Empty)
                    VAL.Add(PPara.OTH11.Trim());
                if (PPara.OTH12.Trim() != string.Empty)
                    VAL.Add(PPara.OTH12.Trim());
                if (PPara.OTH13.Trim() != string.Empty)
                    VAL.Add(PPara.OTH13.Trim());
                if (PPara.OTH14.Trim() != string.Empty)
                    VAL.Add(PPara.OTH14.Trim());
                if (PPara.OTH15.Trim() != string.Empty)
                    VAL.Add(PPara.OTH15.Trim());
            }

            _LEAV_TRX PLeavTrx = new DataAccess._LEAV_TRX(CONNECTIONS, TRANSACTIONS);
            if (PLeavTrx.GetLeavePeriod(EMPCODE, PERIOD, CYCLE, string.Join("','", VAL)))
                dsPeriodsList = PLeavTrx.GetDataSet;
            // Leave periods from last month's transactions are merged into the same set.
            if (PLeavTrx.GetLastMonthLeaveFromPHtrx(EMPCODE, PERIOD, CYCLE))
                dsPeriodsList.Merge(PLeavTrx.GetDataSet);
            double ORIGINAL_AMT = FullAmount;

            if (dsPeriodsList != null && dsPeriodsList.Tables.Count > 0)
            {
                DataTable LeavePeriod = dsPeriodsList.Tables[0];
                // Distinct LEAVEPERIOD values sorted ascending; for YYYYMM text, string order
                // equals time order.
                LeavePeriod = LeavePeriod.DefaultView.ToTable(true, new string[] { "LEAVEPERIOD" });
                if (LeavePeriod.Rows.Count > 0)
                {
                    LeavePeriod.DefaultView.Sort = "LEAVEPERIOD ASC";
                    LeavePeriod = LeavePeriod.DefaultView.ToTable();
                    deductionCount = 0;
                    for (int i = 0; i < LeavePeriod.Rows.Count; i++)
                    {
                        Dictionary<string, DateTime> CRPERIOD_END = Com.GetDatePeriods(EMPCODE, LeavePeriod.Rows[i]["LEAVEPERIOD"].ToString());
                        PERIODSTARTDATE = DateTime.Parse(CRPERIOD_END["PERIODSTART"].ToString());
                        PERIODMIDDATE = DateTime.Parse(CRPERIOD_END["PERIODMID"].ToString());
                        PERIODENDDATE = DateTime.Parse(CRPERIOD_END["PERIODEND"].ToString());

                        WORKDAYFHALF = Com.GetWorkingDay(PERIODSTARTDATE, PERIODMIDDATE);
                        WORKDAYSHALF = Com.GetWorkingDay(PERIODMIDDATE.AddDays(1), PERIODENDDATE);

                        // For a leave period earlier than PERIOD, the amount of the allowance
                        // record valid for that whole period is used.
                        if (Convert.ToInt32(PERIOD) > Convert.ToInt32(LeavePeriod.Rows[i]["LEAVEPERIOD"]))
                        {
                            TableEmpAllowance.ClearDataSet();
                            if (TableEmpAllowance.LoadByKeyStartDate(EMPCODE, PERIODSTARTDATE, (IS_MULTI_CURRENCY == "MULTI" ? true : false)))
                            {
                                TableEmpAllowance.Rewind();
                                for (int i1 = 0; i1 < TableEmpAllowance.RowCount; i1++)
                                {
                                    if (TableEmpAllowance.ALLOW_CODE.ToUpper().Trim() == CODE)
                                    {
                                        if (TableEmpAllowance.ENDDATE.Year > 1900 && PERIODSTARTDATE >= TableEmpAllowance.EFFDATE && PERIODENDDATE <= TableEmpAllowance.ENDDATE)
                                        {
                                            NAMT1 = TableEmpAllowance.AMT;
                                            FullAmount = NAMT1;
                                            break;

                                        }
                                    }

                                    TableEmpAllowance.MoveNext();

                                }
                            }
                        }

                        firstValue = DoProrateAllowance(CODE, IsPcb, CrossFormula, ref DeductionCode, ref ExistingValue, LeavePeriod.Rows[i]["LEAVEPERIOD"].ToString());
                        // value is refreshed only while some leave period had leave, i.e.
                        // deductionCount is below the row count; otherwise it keeps its previous
                        // value.
                        if (deductionCount != LeavePeriod.Rows.Count)
                            value = lib.FltRound(lib.FltRound(Math.Abs(FullAmount - ExistingValue), 8), 2);

                        ExistingValue = 0;
                        // A period with all base days taken adds its leave share, an amount equal
                        // to the full amount adds the difference to the prorated value, and
                        // otherwise the leave share is added.
                        if (NDAYTAKEN == NDAY)
                            Proratedvalue += value;
                        else if (FullAmount == value)
                            Proratedvalue += FullAmount - firstValue;
                        else
                            Proratedvalue += value;

                        // Amounts are reset to the current amount before the next period.
                        FullAmount = ORIGINAL_AMT;
                        NAMT1 = FullAmount;

                        if (LeavePeriod.Rows[i]["LEAVEPERIOD"].ToString() == PERIOD)
                            cycleFound = true;
                    }
                }
            }

            // If PERIOD itself had no leave, one more pass runs for it with bSecondLoop set, which
            // makes LeaveTaken skip the NPL deduction rows, and an emptied deduction code is
            // restored afterwards.
            if (!cycleFound)
            {
                bSecondLoop = true;
                Dictionary<string, DateTime> CRPERIOD_END1 = Com.GetDatePeriods(EMPCODE, PERIOD);
                PERIODSTARTDATE = DateTime.Parse(CRPERIOD_END1["PERIODSTART"].ToString());
                PERIODMIDDATE = DateTime.Parse(CRPERIOD_END1["PERIODMID"].ToString());
                PERIODENDDATE = DateTime.Parse(CRPERIOD_END1["PERIODEND"].ToString());
                string sDeductCode = DeductionCode;
                firstValue = DoProrateAllowance(CODE, IsPcb, CrossFormula, ref DeductionCode, ref ExistingValue, PERIOD);
                bSecondLoop = false;
                value = lib.FltRound(lib.FltRound(Math.Abs(FullAmount - ExistingValue), 8), 2);
                ExistingValue = 0;
                if (FullAmount != value)
                    Proratedvalue += value;

                if (DeductionCode == string.Empty)
                    DeductionCode = sDeductCode;
            }

            // Example: full 300 with leave shares 30 and 15 reports a ProratedDeduction of 255, so
            // the caller writes 45 as the deduction.
            ProratedDeduction = FullAmount - Proratedvalue;
            TableEmpAllowance = null;
            return firstValue;
        }

        private double ConvertDecimal(string Amount)
        {
            if (Amount == string.Empty)
                return 0;
            else
                return Convert.ToDouble(Amount);
        }

        /// <summary>
        /// Follows a chain of back-to-back allowance records backwards: each step queries with the
        /// day before the current effective date and, when exactly one record is found, moves to
        /// its effective date. It stops at zero or several matches and returns whether any step
        /// succeeded, leaving the earliest date in CONTINUITY_ALLOWANCE_EFFECTIVE_DATE. Exceptions
        /// end the walk quietly with the result so far.
        /// </summary>
        private bool ContinuityAllowanceProcess(string AllowCode, DateTime checkEffectiveDate)
        {
            bool effectiveDatefound = false;
            try
            {
                bool keepTrack = true;
                _EMP_ALW TableEmpAllw = new _EMP_ALW(CONNECTIONS, TRANSACTIONS);
                while (keepTrack)
                {
                    if (TableEmpAllw.LoadByKeyWithContinuity(EMPCODE, AllowCode, checkEffectiveDate.AddDays(-1)))
                    {
                        if (TableEmpAllw.RowCount > 1)
                        {
                            keepTrack = false;
                            TableEmpAllw.ClearDataSet();
                            break;

                        }
                        else if (TableEmpAllw.RowCount == 1)
                        {
                            CONTINUITY_ALLOWANCE_EFFECTIVE_DATE = TableEmpAllw.EFFDATE;
                            checkEffectiveDate = TableEmpAllw.EFFDATE;
                            TableEmpAllw.ClearDataSet();
                            effectiveDatefound = true;
                            continue;
                        }
                        else if (TableEmpAllw.RowCount == 0)
                        {
                            keepTrack = false;
                            TableEmpAllw.ClearDataSet();
                            break;
                        }
                    }
                    else
                    {
                        keepTrack = false;
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }

            return effectiveDatefound;
        }

        /// <summary>
        /// Comma-separated codes that UpdateAllowance leaves alone when SCRIPT_RUN is set.
        /// </summary>
        public string FormulaRateCode = string.Empty;

        /// <summary>
        /// Leave periods without leave in the current ProcessProrateAmountByLeavePeriodWorkingDays
        /// run; DoProrateAllowance increments it.
        /// </summary>
        int deductionCount = 0;

        /// <summary>
        /// "prorateallw" selects the leave-range mode in ProrateAllowance and lets CheckEntitle
        /// skip the parameter-row requirement.
        /// </summary>
        public string ProrateAllw = string.Empty;

        /// <summary>
        /// Set during the extra pass for the current period; LeaveTaken skips the NPL deduction
        /// rows while it is true.
        /// </summary>
        bool bSecondLoop = false;

        /// <summary>
        /// Result record of the leave-range mode; GetDate and GetDays read its period bounds and
        /// work formula.
        /// </summary>
        private ProrateRecord _ProrateRecord;
        /// <summary>
        /// Leave-range mode: loads the allowance record, checks entitlement, and pays a percentage
        /// of the record amount picked from the custom allocation rows by the number of leave days
        /// in the period. A hire or resignation inside the period pays 0. Example: 500 with 3 leave
        /// days in a range from 0 to 5 at 80 gives 400.
        /// </summary>
        private ProrateRecord ProcessBakKutTah(int ID, string Code)
        {
            if (Com == null)
                Com = new COMPUTATIONS(EMPCODE, CYCLE, PERIOD, CONNECTIONS, TRANSACTIONS);

            _ALLOWNCE _ALLOWNCE = new DataAccess._ALLOWNCE(CONNECTIONS, TRANSACTIONS);
            bool is_formula_allow = _ALLOWNCE.LoadByKey(Code, PERIOD.Substring(0, 4)) && _ALLOWNCE.FORMULA_CODE != "" && _SCRIPT_RUN;

            _EMP_ALW TableEmpAllowance = new _EMP_ALW(CONNECTIONS, TRANSACTIONS);
            _ProrateRecord = new ProrateRecord();
            if (ID != 0 && TableEmpAllowance.LoadByKey(ID) && !is_formula_allow)
            {

                if (TableEmpAllowance.RowCount > 1)
                {
                    TableEmpAllowance.Rewind();
                    for (int i = 0; i < TableEmpAllowance.RowCount; i++)
                    {
                        if (TablePayTrxAllowance.NO == TableEmpAllowance.ALLOWANCEID)
                            break;
                        TableEmpAllowance.MoveNext();
                    }
                }


                START_MTH = TableEmpAllowance.EFFDATE.Month;
                START_YEAR = TableEmpAllowance.EFFDATE.Year;
                START_DAY = TableEmpAllowance.EFFDATE.Day;
                END_MTH = TableEmpAllowance.ENDDATE.Month;
                END_YEAR = TableEmpAllowance.ENDDATE.Year;

                EFFDATE = TableEmpAllowance.EFFDATE;
                STARTDATE = TableEmpAllowance.STARTDATE;
                ENDDATE = TableEmpAllowance.ENDDATE;

                _ProrateRecord.AllownaceID = TableEmpAllowance.ALLOWANCEID;
                _ProrateRecord.IsPcb = TableEmpAllowance.IS_PCB;
                
                // When not entitled, the record keeps the ID and IS_PCB, so ProrateAllowance
                // writes a zero amount for it.
                if (!CheckEntitle(Code))
                    return _ProrateRecord;

                _ProrateRecord.cEmpcode = EMPCODE;
                _ProrateRecord.HiredDate = HIRED_DATE;
                _ProrateRecord.ResignationDate = TERMINATION_DATE;
                _ProrateRecord.Code = Code;
                _ProrateRecord.WorkFormula = "W";
                _ProrateRecord.PeriodStartDate = PERIODSTARTDATE;
                _ProrateRecord.PeriodEndDate = PERIODENDDATE;
                _ProrateRecord.STARTDATE = STARTDATE;
                _ProrateRecord.EFFDATE = EFFDATE;
                _ProrateRecord.ENDDATE = ENDDATE;
                _ProrateRecord.nWages = (decimal)TableEmpAllowance.AMT;


                _CUSTOM_ALLOCATE TableAllocate = new DataAccess._CUSTOM_ALLOCATE(CONNECTIONS, TRANSACTIONS);

                decimal PromVal = 0;
                _ProrateRecord.EffectiveDate = GetDate(_ProrateRecord.PeriodStartDate, _ProrateRecord.EFFDATE);
                _ProrateRecord.EffectiveEndDate = GetDate(_ProrateRecord.PeriodEndDate, _ProrateRecord.ENDDATE);
                if (_ProrateRecord.HiredDate >= _ProrateRecord.PeriodStartDate && _ProrateRecord.HiredDate <= _ProrateRecord.PeriodEndDate)
                    _ProrateRecord.nWages = 0;

                if (_ProrateRecord.ResignationDate >= _ProrateRecord.PeriodStartDate && _ProrateRecord.ResignationDate <= _ProrateRecord.PeriodEndDate)
                    _ProrateRecord.nWages = 0;

                _LEAV_TRX ieh = new _LEAV_TRX(CONNECTIONS, TRANSACTIONS);

                decimal cLeaveDaysTaken = (decimal)ieh.GetLeaveDays(_ProrateRecord.cEmpcode, _ProrateRecord.PeriodStartDate, _ProrateRecord.PeriodEndDate);


                if (TableAllocate.LoadByKey(Code))
                {
                    TableAllocate.Rewind();

                    for (int i = 0; i < TableAllocate.RowCount; i++)
                    {

                        decimal FromRange = Convert.ToDecimal(TableAllocate.FROM_RANGES);
                        decimal ToRange = Convert.ToDecimal(TableAllocate.TO_RANGES);

                        // Ranges are inclusive at both ends and the first match wins; no match
                        // leaves the percentage at 0.
                        if (cLeaveDaysTaken >= FromRange && cLeaveDaysTaken <= ToRange)
                        {
                            PromVal = Convert.ToDecimal(TableAllocate.VALUE);
                            break;
                        }
                        TableAllocate.MoveNext();
                    }
                }
                // decimal Math.Round uses banker's rounding, so 12.345 becomes 12.34.
                _ProrateRecord.ProratedAmount = Math.Round((_ProrateRecord.nWages * PromVal) / 100, 2);
            }

            return _ProrateRecord;
        }
        /// <summary>
        /// Returns the date when it lies inside the record's period, else the fallback.
        /// </summary>
        private DateTime GetDate(DateTime defaultDate, DateTime date)
        {
            if (date >= _ProrateRecord.PeriodStartDate && date <= _ProrateRecord.PeriodEndDate)
                return date;
            else
                return defaultDate;
        }

        /// <summary>
        /// W counts calendar working days through GetWorkDay, C counts calendar days inclusively
        /// (day 1 to day 10 is 10), and any other formula gives 0.
        /// </summary>
        private double GetDays(DateTime date1, DateTime date2)
        {
            if (_ProrateRecord.WorkFormula == "W")         //work day
                return GetWorkDay(date1, date2);
            else if (_ProrateRecord.WorkFormula == "C")  // cycle day
                return (date2 - date1).TotalDays + 1;
            else
                return 0;
        }

        private double ProcessProrateByAdditionHandling(double originalAmt)
        {
            DateTime effPayStart = PERIODSTARTDATE;
            DateTime effPayEnd = _PERIODENDDATE;
            double finalAmt = originalAmt;
            double trxAmt = 0;
            
            //Monthly Process
            if (!ISSEMIMONTHLYSTAFF)
            {
                finalAmt = (originalAmt / NDAY) * (Com.GetWorkingDay(HIRED_DATE > effPayStart ? HIRED_DATE : effPayStart, effPayEnd) - NDAYTAKEN);
            }
            //Semi-Monthly Process
            if (ISSEMIMONTHLYSTAFF)
            {
                // Check semi month full allowance deduct from End month
                if (IsFixedAllowance)
                {
                    _P_HTRX PHtrx = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
                    PHtrx.LoadByKey(PERIOD, "M", EMPCODE, CODE, "ALLOW", TRIAL_RAN);
                    DataTable trxTable = PHtrx.GetDataSet.Tables[0];

                    if (trxTable != null && trxTable.Rows.Count > 0)
                    {
                        trxAmt = Convert.ToDouble(trxTable.Rows[0]["AMT_EE"]);
                    }
                }

                // For MID Month
                if (CYCLE == "M")
                {
                    finalAmt = (originalAmt / NDAY) * (Com.GetWorkingDay(PERIODSTARTDATE, PERIODMIDDATE) + NDAYF - NDAYTAKEN);
                }
                else //End Month
                {
                    finalAmt = (originalAmt / NDAY) * (Com.GetWorkingDay(PERIODSTARTDATE, effPayEnd) + NDAYS - NDAYTAKEN);
                    finalAmt -= trxAmt;
                }
            }
            
            return finalAmt;
        }
        #endregion
    }
}
