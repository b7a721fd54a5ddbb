/*
 * Computes per-employee payroll figures for one period and cycle, and writes wage lines. The
 * constructors store the keys and, when an employee code is given, load the employee's master
 * data. They then fill the period start, mid and end dates through CalculatePeriods, read the
 * PAYROLL_CUSTOM_TORMENEX setting and record any transfer pay-effective date. Most public methods
 * read that shared state rather than parameters: GetEmployeeStatus classifies the employee,
 * GetWorkingDay and its siblings count payable days, the rate overloads turn a salary into daily
 * or hourly rates through formula codes, and UpdateWages inserts or updates the P_HTRX row.
 * CalculateCrossPeriods must run before the X-suffixed dates and half-period day counts hold
 * values.
 */
#region USING DIRECTIVES
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.PayrollCore.Lib;
#endregion

namespace Lorrerex.PayrollCore.Core
{
  public class COMPUTATIONS
  {

    #region PRIVATE MEMBER VARIABLE
    /// <summary>
    /// Calendar loader for YearStartDate and YearEndDate; each call replaces it with a new
    /// instance, so nothing carries over between calls.
    /// </summary>
    private DataAccess._PGRP_TRX PGRP_Obj;
    /// <summary>
    /// Used only inside the constructors to look up the transfer record, then set back to null.
    /// </summary>
    private DataAccess._EMP_PROS Career_Obj;
    /// <summary>
    /// SALTYPE and PERCENT_AMT are written by GetBasicSalaryFromCareerBasedOnPeriod from the chosen
    /// career record and read by GetIncrementAmt. That method must therefore run first, and
    /// GetIncrementAmt trims SALTYPE, so it must be non-null.
    /// </summary>
    private string SALTYPE;
    private double PERCENT_AMT;
    /// <summary>
    /// Receives the career record's NVCACCUM when GetBasicSalaryFromCareerBasedOnPeriod is asked
    /// for TYPE NEW and MVC parses to 1 or more.
    /// </summary>
    private double NACCUMNVC;
    /// <summary>
    /// Prorate code compared in GetWorkingDay, where codes 06 and 14 make every calendar row count
    /// as a full day; it must be non-null whenever that method prorates.
    /// </summary>
    private string _HIRE_TERMINATE_PRORATE;
    private string _PRORATE_ALLW_FMLR;
    private string _EMPCODE;
    private string _PERIOD;
    private string _CYCLE;
    private string _PAY_GROUP;
    private DateTime _PERIODSTARTDATE;
    private DateTime _PERIODMIDDATE;
    private DateTime _PERIODENDDATE;
    private string _PAY_TYPE;
    private DateTime _TERMINATION_DATE;
    private DateTime _HIRED_DATE;
    private DateTime _ORI_HIRED_DATE;
    private string _DAYRATE_FMLR_CODE;
    private string _NPLRATE_FMLR_CODE;
    /// <summary>
    /// Set when the employee's IS_SEMI_MTH flag is T; it decides the half-period rules in
    /// GetEmployeeStatus, IsIncrementMid and the working-day counters.
    /// </summary>
    private bool _ISSEMIMONTHLYSTAFF;
    private double _HRSWORKPERYEAR;
    private string _DECIMALFORMAT;
    private int _DECIMALP;
    private DateTime _LAST_PAYMENT_DATE;
    private string _STOP_IND;
    private DateTime _STOP_STDATE;
    private DateTime _STOP_ENDDATE;
    private string _PROFILECODE;
    /// <summary>
    /// The connection and transaction handed to every data access object this class creates, so all
    /// reads and writes of one computation share them.
    /// </summary>
    private IDbConnection _CONNECTIONS;
    private IDbTransaction _TRANSACTIONS;
    private double _INCREMENT_OFFSET;
    private string _BENEFIT_SCHEME;
    private double _MTH;
    private DateTime _PAYMENTDATE;
    private DateTime _PROGRESSIONDATE;
    private string _COMPANY;
    private string _DEPT;
    private string _COSTCENTER;
    private DataTable _COMPANY_OT_TABLE;
    private string _CATEGORY;
    private double _NACTSALARY;
    private double _NINCREMENT;
    private double _NADJUST;
    /// <summary>
    /// MVP9397 and MVP2000 switch on the two MVP bands that ComputeNPVP adds to the base value.
    /// </summary>
    private bool _MVP9397;
    private bool _MVP2000;
    private int _NYEAR;
    /// <summary>
    /// Read by CheckTermStatus, which tests it for T; it is separate from ISSEMIMONTHLYSTAFF and
    /// must be set by the caller through IS_SEMI_MTH.
    /// </summary>
    private string _IS_SEMI_MTH;
    private DateTime _TRANSFER_DATE;
    private string _COMPANYCODE;
    private bool _LAST_PAYMENT_DATE_STATUS;
    private string _MVC;
    /// <summary>
    /// WKDAYVALUE, NWKMONTH, NLTMONTH and DAYWORKPERWEEK are inputs to the day-rate formulas;
    /// GetCustomAllowance passes these fields, not arguments of its own, into GetEmployeeDailyRate.
    /// </summary>
    private double _WKDAYVALUE;
    private double _NWKMONTH;
    private double _NLTMONTH;
    private double _DAYWORKPERWEEK;
    private double _NDAYS;
    private double _FIRSTHALFX;
    private double _SECONDHALFX;
    /// <summary>
    /// The X dates and FIRSTHALFX/SECONDHALFX hold the cross-month calendar filled by
    /// CalculateCrossPeriods, taken from the pay group with an X suffix when IS_XMONTH and
    /// XMONTH_EMPLOYEE are both set.
    /// </summary>
    private DateTime _PERIODSTARTDATEX;
    private DateTime _PERIODMIDDATEX;
    private DateTime _PERIODENDDATEX;
    /// <summary>
    /// Set by the constructors from the PAYROLL_CUSTOM_TORMENEX setting; it enables the
    /// transfer-date rule in GetEmployeeStatus and the sign flip in MultipliedPosNeg.
    /// </summary>
    private bool _TORMENEX_ENABLED;
    private bool _XMONTH_EMPLOYEE;
    private bool _IS_XMONTH;
    private string _CODE6;
    private DateTime _DOB;
    private string _NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL;
    /// <summary>
    /// Read only under CUSTOMIZE_COMPANY TPL in GetEmployeeStatus, where it turns on the
    /// confirmation-date checks.
    /// </summary>
    private bool _AUTO_RELEASE;
    #endregion


    #region ENCAPSULATED VARIABLES
    public double INCREMENT_OFFSET
    {
      get { return _INCREMENT_OFFSET; }
      set { _INCREMENT_OFFSET = value; }
    }

    public string BENEFIT_SCHEME
    {
      get { return _BENEFIT_SCHEME; }
      set { _BENEFIT_SCHEME = value; }
    }

    public double MTH
    {
      get { return _MTH; }
      set { _MTH = value; }
    }

    public DateTime PAYMENTDATE
    {
      get
      {
        if (_PAYMENTDATE == null)
          return DateTime.Parse("01/01/1900");
        else
          return _PAYMENTDATE;
      }
      set { _PAYMENTDATE = value; }
    }

    public DateTime PROGRESSIONDATE
    {
      get
      {
        if (_PROGRESSIONDATE == null)
          return DateTime.Parse("01/01/1900");
        else
          return _PROGRESSIONDATE;
      }
      set { _PROGRESSIONDATE = value; }
    }

    /// <summary>
    /// COMPANY, DEPT, COSTCENTER and CATEGORY return NONE for a null or empty value, matching the
    /// NONE that UpdateWages writes for blank dimensions. CATEGORY is also the NPVP lookup key in
    /// ComputeNPVP and CalcMVP, so an unset category is looked up as NONE.
    /// </summary>
    public String COMPANY
    {
      get
      {
        if (_COMPANY == "" || (_COMPANY == null))
          return "NONE";
        else
          return _COMPANY;
      }
      set { _COMPANY = value; }
    }

    public String DEPT
    {
      get
      {
        if (_DEPT == "" || (_DEPT == null))
          return "NONE";
        else
          return _DEPT;
      }
      set { _DEPT = value; }
    }

    public String COSTCENTER
    {
      get
      {
        if (_COSTCENTER == "" || (_COSTCENTER == null))
          return "NONE";
        else
          return _COSTCENTER;
      }
      set { _COSTCENTER = value; }
    }

    public DataTable COMPANY_OT_TABLE
    {
      get { return _COMPANY_OT_TABLE; }
      set { _COMPANY_OT_TABLE = value; }
    }

    public String CATEGORY
    {
      get
      {
        if (_CATEGORY == "" || (_CATEGORY == null))
          return "NONE";
        else
          return _CATEGORY;
      }
      set { _CATEGORY = value; }
    }

    public double NACTSALARY
    {
      get { return _NACTSALARY; }
      set { _NACTSALARY = value; }
    }
    public double NINCREMENT
    {
      get { return _NINCREMENT; }
      set { _NINCREMENT = value; }
    }

    public double NADJUST
    {
      get { return _NADJUST; }
      set { _NADJUST = value; }
    }

    public bool MVP9397
    {
      get { return _MVP9397; }
      set { _MVP9397 = value; }
    }

    public bool MVP2000
    {
      get { return _MVP2000; }
      set { _MVP2000 = value; }
    }

    public int NYEAR
    {
      get { return _NYEAR; }
      set { _NYEAR = value; }
    }

    public string IS_SEMI_MTH
    {
      get { return _IS_SEMI_MTH; }
      set { _IS_SEMI_MTH = value; }
    }

    public DateTime TRANSFER_DATE
    {
      get
      {
        if (_TRANSFER_DATE == null)
          return DateTime.Parse("01/01/1900");
        else
          return _TRANSFER_DATE;
      }
      set { _TRANSFER_DATE = value; }
    }

    public string COMPANYCODE
    {
      get { return _COMPANYCODE; }
      set { _COMPANYCODE = value; }
    }

    public bool LAST_PAYMENT_DATE_STATUS
    {
      get { return _LAST_PAYMENT_DATE_STATUS; }
      set { _LAST_PAYMENT_DATE_STATUS = value; }
    }

    public string MVC
    {
      get { return _MVC; }
      set { _MVC = value; }
    }

    public double WKDAYVALUE
    {
      get { return _WKDAYVALUE; }
      set { _WKDAYVALUE = value; }
    }

    public double NWKMONTH
    {
      get { return _NWKMONTH; }
      set { _NWKMONTH = value; }
    }

    public double NLTMONTH
    {
      get { return _NLTMONTH; }
      set { _NLTMONTH = value; }
    }

    public double DAYWORKPERWEEK
    {
      get { return _DAYWORKPERWEEK; }
      set { _DAYWORKPERWEEK = value; }
    }

    public double NDAYS
    {
      get { return _NDAYS; }
      set { _NDAYS = value; }
    }

    public double FIRSTHALFX
    {
      get { return _FIRSTHALFX; }
      set { _FIRSTHALFX = value; }
    }

    public double SECONDHALFX
    {
      get { return _SECONDHALFX; }
      set { _SECONDHALFX = value; }
    }

    public DateTime PERIODSTARTDATEX
    {
      get { return _PERIODSTARTDATEX; }
      set { _PERIODSTARTDATEX = value; }
    }

    public DateTime PERIODMIDDATEX
    {
      get { return _PERIODMIDDATEX; }
      set { _PERIODMIDDATEX = value; }
    }

    public DateTime PERIODENDDATEX
    {
      get { return _PERIODENDDATEX; }
      set { _PERIODENDDATEX = value; }
    }

    public bool TORMENEX_ENABLED
    {
      get { return _TORMENEX_ENABLED; }
      set { _TORMENEX_ENABLED = value; }
    }

    public bool XMONTH_EMPLOYEE
    {
      get { return _XMONTH_EMPLOYEE; }
      set { _XMONTH_EMPLOYEE = value; }
    }

    public bool IS_XMONTH
    {
      get { return _IS_XMONTH; }
      set { _IS_XMONTH = value; }
    }

    public string CODE6
    {
      get { return _CODE6; }
      set { _CODE6 = value; }
    }

    /// <summary>
    /// Number of decimal places for hourly rates: CODE6 parsed as an integer, or 2 when CODE6 is
    /// null or blank. A value of 4 gives four places. A non-numeric value is rethrown as an
    /// Exception with the conversion message appended.
    /// </summary>
    public Int32 iCODE6
    {
      get
      {
        if (((_CODE6 != null) && (_CODE6.Trim() != "")))
        {
          try
          {
            return (System.Convert.ToInt32(_CODE6));
          }
          catch (Exception ex)
          {
            throw new Exception("CODE6 variable data error. Computation.cs(ln:375). " + ex.Message);
          };
        }
        else
          return 2;
      }
    }

    /// <summary>
    /// Backed by _CODE5, which starts as an empty string, so GetDecimal can trim it even when it
    /// was never assigned.
    /// </summary>
    public string CODE5
    {
      get { return _CODE5; }
      set { _CODE5 = value; }
    }

    /// <summary>
    /// to use in GetWorkingDay.. if (HIRE_TERMINATE_PRORATE.Trim == "06")...
    /// </summary>
    public string HIRE_TERMINATE_PRORATE
    {
      get { return _HIRE_TERMINATE_PRORATE; }
      set { _HIRE_TERMINATE_PRORATE = value; }
    }

    public string PRORATE_ALLW_FMLR
    {
      get { return _PRORATE_ALLW_FMLR; }
      set { _PRORATE_ALLW_FMLR = value; }
    }

    public string EMPCODE
    {
      get { return _EMPCODE; }
      set { _EMPCODE = value; }
    }

    public string PERIOD
    {
      get { return _PERIOD; }
      set { _PERIOD = value; }
    }

    public string CYCLE
    {
      get { return _CYCLE; }
      set { _CYCLE = value; }
    }

    public string PAY_GROUP
    {
      get { return _PAY_GROUP; }
      set { _PAY_GROUP = value; }
    }

    public DateTime PERIODSTARTDATE
    {
      get { return _PERIODSTARTDATE; }
      set { _PERIODSTARTDATE = value; }
    }

    public DateTime PERIODMIDDATE
    {
      get { return _PERIODMIDDATE; }
      set { _PERIODMIDDATE = value; }
    }

    public DateTime PERIODENDDATE
    {
      get { return _PERIODENDDATE; }
      set { _PERIODENDDATE = value; }
    }

    public IDbConnection CONNECTIONS
    {
      get { return _CONNECTIONS; }
      set { _CONNECTIONS = value; }
    }

    public IDbTransaction TRANSACTIONS
    {
      get { return _TRANSACTIONS; }
      set { _TRANSACTIONS = value; }
    }

    public string PAY_TYPE
    {
      get { return _PAY_TYPE; }
      set { _PAY_TYPE = value; }
    }

    public DateTime TERMINATION_DATE
    {
      get { return _TERMINATION_DATE; }
      set { _TERMINATION_DATE = value; }
    }

    public DateTime HIRED_DATE
    {
      get { return _HIRED_DATE; }
      set { _HIRED_DATE = value; }
    }

    public DateTime ORI_HIRED_DATE
    {
      get { return _ORI_HIRED_DATE; }
      set { _ORI_HIRED_DATE = value; }
    }

    public string NPLRATE_FMLR_CODE
    {
      get { return _NPLRATE_FMLR_CODE; }
      set { _NPLRATE_FMLR_CODE = value; }
    }

    public string DAYRATE_FMLR_CODE
    {
      get { return _DAYRATE_FMLR_CODE; }
      set { _DAYRATE_FMLR_CODE = value; }
    }

    public bool ISSEMIMONTHLYSTAFF
    {
      get { return _ISSEMIMONTHLYSTAFF; }
      set { _ISSEMIMONTHLYSTAFF = value; }
    }

    public double HRSWORKPERYEAR
    {
      get { return _HRSWORKPERYEAR; }
      set { _HRSWORKPERYEAR = value; }
    }

    public string DECIMALFORMAT
    {
      get { return _DECIMALFORMAT; }
      set { _DECIMALFORMAT = value; }
    }

    public int DECIMALP
    {
      get { return _DECIMALP; }
      set { _DECIMALP = value; }
    }

    /// <summary>
    /// CALENDAR_DAY through WORKINGDAY_PER_WEEK expose fixed two-character formula codes from the
    /// constants region. GetEmployeeDailyRate compares the employee's formula code against them to
    /// pick a divisor.
    /// </summary>
    public string CALENDAR_DAY
    {
      get { return _CALENDAR_DAY; }
    }

    public string WORKING_YEAR
    {
      get { return _WORKING_YEAR; }
    }

    public string DAY14_PER_MTH
    {
      get { return _DAY14_PER_MTH; }
    }

    public string DAY16_PER_MTH
    {
      get { return _DAY16_PER_MTH; }
    }

    public string DAY22_PER_MTH
    {
      get { return _DAY22_PER_MTH; }
    }

    public string DAY24_PER_MTH
    {
      get { return _DAY24_PER_MTH; }
    }

    public string DAY26_PER_MTH
    {
      get { return _DAY26_PER_MTH; }
    }

    public string DAY30_PER_MTH
    {
      get { return _DAY30_PER_MTH; }
    }

    public string WORKING_HRS
    {
      get { return _WORKING_HRS; }
    }

    public string WORKINGDAY_PER_MTH
    {
      get { return _WORKINGDAY_PER_MTH; }
    }

    public string WORKINGDAY_PER_WEEK
    {
      get { return _WORKINGDAY_PER_WEEK; }
    }

    public DateTime LAST_PAYMENT_DATE
    {
      get { return _LAST_PAYMENT_DATE; }
      set { _LAST_PAYMENT_DATE = value; }
    }

    public string STOP_IND
    {
      get { return _STOP_IND; }
      set { _STOP_IND = value; }
    }

    public DateTime STOP_STDATE
    {
      get { return _STOP_STDATE; }
      set { _STOP_STDATE = value; }
    }

    public DateTime STOP_ENDDATE
    {
      get { return _STOP_ENDDATE; }
      set { _STOP_ENDDATE = value; }
    }

    public string PROFILECODE
    {
      get { return _PROFILECODE; }
      set { _PROFILECODE = value; }
    }

    /// <summary>
    /// Unlike the read-only formula codes, USER_DEFINED_DAYS, PAYGROUP and LAST_MONTH_CALENDAR_DAY
    /// have setters. Assigning them changes which incoming code reaches UserDefinedDaysFormula,
    /// CalPayGroupMonthFormula and CalLastMonthDayFormula.
    /// </summary>
    public string USER_DEFINED_DAYS
    {
      get { return _USER_DEFINED_DAYS; }
      set { _USER_DEFINED_DAYS = value; }
    }

    public string PAYGROUP
    {
      get { return _PAYGROUP; }
      set { _PAYGROUP = value; }
    }

    public string LAST_MONTH_CALENDAR_DAY
    {
      get { return _LAST_MONTH_CALENDAR_DAY; }
      set { _LAST_MONTH_CALENDAR_DAY = value; }
    }

    /// <summary>
    /// Divisor for UserDefinedDaysFormula in the code-driven GetEmployeeDailyRate overloads; left
    /// at 0, that formula returns 0.
    /// </summary>
    public double DAYS_PER_USER
    {
      get { return _DAYS_PER_USER; }
      set { _DAYS_PER_USER = value; }
    }

    public DateTime DOB
    {
      get { return _DOB; }
      set { _DOB = value; }
    }

    /// <summary>
    /// UpdateWages compares this with MALAYSIA to select a second group of pay codes for currency
    /// conversion; it defaults to SINGAPORE.
    /// </summary>
    public string COUNTRY
    {
      get { return _COUNTRY; }
      set { _COUNTRY = value; }
    }

    public string FORMULATYPE
    {
      get { return _FORMULATYPE; }
      set { _FORMULATYPE = value; }
    }

    /// <summary>
    /// When T, the six-argument GetEmployeeHourlyRate applies the formula-10 checks for salaried
    /// staff before computing the rate.
    /// </summary>
    public string NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL
    {
      get { return _NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL; }
      set { _NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = value; }
    }

    public bool AUTO_RELEASE
    {
      get { return _AUTO_RELEASE; }
      set { _AUTO_RELEASE = value; }
    }

    /// <summary>
    /// GetEmployeeStatus applies the confirmation-date rules only when this equals TPL.
    /// </summary>
    public string CUSTOMIZE_COMPANY
    {
      get { return _CUSTOMIZE_COMPANY; }
      set { _CUSTOMIZE_COMPANY = value; }
    }

    /// <summary>
    /// NEXRATE_LOCAL and NEXRATE both start at 1. UpdateWages multiplies and divides wage amounts
    /// by them when foreign and local currency codes are set.
    /// </summary>
    public double NEXRATE_LOCAL
    {
      get { return _NEXRATE_LOCAL; }
      set { _NEXRATE_LOCAL = value; }
    }

    public double NEXRATE
    {
      get { return _NEXRATE; }
      set { _NEXRATE = value; }
    }

    public string LOCAL_CURR_CODE
    {
      get { return _LOCAL_CURR_CODE; }
      set { _LOCAL_CURR_CODE = value; }
    }

    public string F_CURR_CODE
    {
      get { return _F_CURR_CODE; }
      set { _F_CURR_CODE = value; }
    }

    /// <summary>
    /// Checked on the insert path of UpdateWages: with the weekly customization on and this false,
    /// a new BASIC row is numbered 116.
    /// </summary>
    public bool Is_Found_Basic
    {
      get { return _Is_Found_Basic; }
      set { _Is_Found_Basic = value; }
    }

    #endregion
    #region DECLARED VARIABLES
    /// <summary>
    /// No-date sentinel used throughout; GetBasicSalaryFromCareerBasedOnPeriod keeps it as the
    /// effective date when no TYPE branch picks one.
    /// </summary>
    public DateTime DEFAULT_DATE = DateTime.Parse("01/01/1900");
    /// <summary>
    /// Read by GetDailyRateFormulaType when CYCLE is ABSENT: 90 selects the NPL formula code, 99
    /// forces code 10, and any other value is used as the code itself.
    /// </summary>
    public string PREMIUM = string.Empty;
    /// <summary>
    /// NPL or ABSENT here makes the nine-argument GetEmployeeDailyRate ask for a formula type other
    /// than DAILY, which resolves to the NPL formula code unless CYCLE is ABSENT.
    /// </summary>
    public string CLEAVECODE = string.Empty;
    /// <summary>
    /// Any nonzero value makes GetWorkingDay prorate; GetWorkingDayByProrateFormula prorates only
    /// when it is above 0.
    /// </summary>
    public double INCREMENT_AMT = 0;
    /// <summary>
    /// Public default of 6000, the same value GetOWWAGELIMIT returns for periods before its first
    /// band.
    /// </summary>
    public int OWWAGEMAX = 6000;

    private string _CODE5 = string.Empty;
    #endregion
    #region CONSTANTS AND CHECK SUM
    /// <summary>
    /// GRP and RD rounding codes, filled from PAYPARA1 by the country-aware constructor and read by
    /// GetDecimal(GRP) and GetDecimal(RD). There, 4 or 6 selects that many decimal places and
    /// anything else leaves 2.
    /// </summary>
    private string _GRP_ROUNDING = string.Empty;
    private string _RD_ROUNDING = string.Empty;

    /// <summary>
    /// Formula code table: each string is the code that selects one divisor in
    /// GetEmployeeDailyRate. The IFORMULA overload pads its integer to two digits to match, so 3
    /// becomes 03 and 0 becomes 00.
    /// </summary>
    private string _WORKINGDAY_PER_MTH = "01";
    private string _WORKINGDAY_PER_WEEK = "02";
    private string _DAY26_PER_MTH = "03";
    private string _DAY22_PER_MTH = "04";
    private string _DAY24_PER_MTH = "00";
    private string _CALENDAR_DAY = "06";
    private string _DAY14_PER_MTH = "07";
    private string _DAY30_PER_MTH = "08";
    private string _DAY16_PER_MTH = "09";
    private string _WORKING_HRS = "11";
    private string _WORKING_YEAR = "10";
    private string _USER_DEFINED_DAYS = "12";

    private string _PAYGROUP = "14";
    private string _LAST_MONTH_CALENDAR_DAY = "15";
    private double _DAYS_PER_USER = 0;
    private string _COUNTRY = "SINGAPORE";
    private string _FORMULATYPE = "";
    private string _CUSTOMIZE_COMPANY = string.Empty;

    private double _NEXRATE_LOCAL = 1;
    private double _NEXRATE = 1;
    private string _LOCAL_CURR_CODE = "";
    private string _F_CURR_CODE = "";
    private bool _Is_Found_Basic = false;

    /// <summary>
    /// With value 1, UpdateWages treats BASIC specially. An existing BASIC row numbered 116 is
    /// updated only for a positive amount, and a new BASIC row is numbered 116 when Is_Found_Basic
    /// is false.
    /// </summary>
    public string WEEKLY_PAYROLL_CUSTOM
    {
      get { return _WEEKLY_PAYROLL_CUSTOM; }
      set { _WEEKLY_PAYROLL_CUSTOM = value; }
    }

    private string _WEEKLY_PAYROLL_CUSTOM = string.Empty;

    public bool DO_SPEED_UP_CPF
    {
      get { return _DO_SPEED_UP_CPF; }
      set { _DO_SPEED_UP_CPF = value; }
    }

    private bool _DO_SPEED_UP_CPF = false;

    /// <summary>
    /// RD &amp; GRP ROUNDING
    /// </summary>
    public string GRP_ROUNDING
    {
      get { return _GRP_ROUNDING; }
      set { _GRP_ROUNDING = value; }
    }

    public string RD_ROUNDING
    {
      get { return _RD_ROUNDING; }
      set { _RD_ROUNDING = value; }
    }
    #endregion
    #region CONSTRUCTOR
    /// <summary>
    /// Leaves every key unset and computes no periods. Callers using it must set PAY_GROUP, PERIOD
    /// and the connection before calling CalculatePeriods, which calls PAY_GROUP.ToUpper.
    /// </summary>
    public COMPUTATIONS() : base()
    {
    }

    /// <summary>
    /// Stores the four keys and computes the period dates without loading the employee record, so
    /// PAY_GROUP comes from the argument and hire, termination and pay type stay unset.
    /// </summary>
    public COMPUTATIONS(string EMPCODE, string CYCLE, string PERIOD, string PAY_GROUP) : this()
    {
      this.EMPCODE = EMPCODE;
      this.CYCLE = CYCLE;
      this.PERIOD = PERIOD;
      this.PAY_GROUP = PAY_GROUP;
      // Must follow the key assignments because CalculatePeriods reads PAY_GROUP and PERIOD to
      // load the calendar row.
      CalculatePeriods();

      DataAccess._E_SETUP0 E_SETUP0Obj = new DataAccess._E_SETUP0(CONNECTIONS, TRANSACTIONS);
      // A missing setting row or a null VALUE leaves the flag at its default of false; only a
      // trimmed 1 sets it true.
      if (E_SETUP0Obj.LoadByKey("System", "PAYROLL_CUSTOM_TORMENEX"))
      {
        if (E_SETUP0Obj.VALUE != null)
        {
          if (E_SETUP0Obj.VALUE.Trim() == "1")
            _TORMENEX_ENABLED = true;
          else
            _TORMENEX_ENABLED = false;
        }
      }
      Career_Obj = new DataAccess._EMP_PROS(CONNECTIONS, TRANSACTIONS);
      // Transfer pay-effective date when a transfer record exists, otherwise the sentinel. The
      // sentinel falls before any real period date, so the transfer rule in GetEmployeeStatus does
      // not fire.
      if (Career_Obj.LoadByTransferEmployee(EMPCODE))
        _TRANSFER_DATE = Career_Obj.PAY_EFFECTIVE_DATE;
      else
        _TRANSFER_DATE = DateTime.Parse("01/01/1900");
      Career_Obj = null;
    }

    /// <summary>
    /// Loads the employee master record when EMPCODE is non-empty and copies the payroll-relevant
    /// fields. PAY_GROUP is taken from that record rather than passed in, so for an empty EMPCODE
    /// it stays unset before CalculatePeriods reads it.
    /// </summary>
    public COMPUTATIONS(string EMPCODE, string CYCLE, string PERIOD, IDbConnection CONNECTIONS, IDbTransaction TRANSACTIONS) : this()
    {
      this.CONNECTIONS = CONNECTIONS;
      this.TRANSACTIONS = TRANSACTIONS;
      this.EMPCODE = EMPCODE;
      this.CYCLE = CYCLE;
      this.PERIOD = PERIOD;
      if (((EMPCODE != null)) && EMPCODE != "")
      {
        BusinessLogic.EMPLOYEE EMPLOYEEObj = new BusinessLogic.EMPLOYEE(CONNECTIONS, TRANSACTIONS);
        DataAccess._PAYPARA1 PAYPARA1Obj = new DataAccess._PAYPARA1(CONNECTIONS, TRANSACTIONS);
        EMPLOYEEObj.LoadByKey(EMPCODE);
        _PAY_GROUP = EMPLOYEEObj.PAY_GROUP.Trim();
        _TERMINATION_DATE = EMPLOYEEObj.TERMINATION_DATE;
        _HIRED_DATE = EMPLOYEEObj.HIRED_DATE;
        _ORI_HIRED_DATE = EMPLOYEEObj.ORI_HIRED_DATE;
        _DAYRATE_FMLR_CODE = EMPLOYEEObj.DAYRATE_FMLR_CODE.Trim();
        _NPLRATE_FMLR_CODE = EMPLOYEEObj.NPLRATE_FMLR_CODE.Trim();
        _PAY_TYPE = EMPLOYEEObj.PAY_TYPE.Trim();
        // Only an exact T after trimming counts as semi-monthly; any other value, including an
        // empty one, is treated as not semi-monthly.
        _ISSEMIMONTHLYSTAFF = (EMPLOYEEObj.IS_SEMI_MTH.Trim() == "T");
        _HRSWORKPERYEAR = EMPLOYEEObj.HRS_WORK_PERYEAR;
        _LAST_PAYMENT_DATE = EMPLOYEEObj.LAST_PAYMENT_DATE;
        _STOP_IND = EMPLOYEEObj.STOP_IND.Trim();
        _STOP_STDATE = EMPLOYEEObj.STOP_STDATE;
        _STOP_ENDDATE = EMPLOYEEObj.STOP_ENDDATE;
        _COMPANYCODE = EMPLOYEEObj.COMPANYCODE.Trim();
        _DOB = EMPLOYEEObj.DOB;
        _PAY_GROUP = EMPLOYEEObj.PAY_GROUP.Trim();
        EMPLOYEEObj = null;
      }
      // Runs after the employee load because the pay group it needs comes from that record.
      CalculatePeriods();
 

      DataAccess._E_SETUP0 E_SETUP0Obj = new DataAccess._E_SETUP0(CONNECTIONS, TRANSACTIONS);
      if (E_SETUP0Obj.LoadByKey("System", "PAYROLL_CUSTOM_TORMENEX"))
      {
        if (E_SETUP0Obj.VALUE != null)
        {
          if (E_SETUP0Obj.VALUE.Trim() == "1")
            _TORMENEX_ENABLED = true;
          else
            _TORMENEX_ENABLED = false;
        }
      }
      Career_Obj = new DataAccess._EMP_PROS(CONNECTIONS, TRANSACTIONS);
      if (Career_Obj.LoadByTransferEmployee(EMPCODE))
        _TRANSFER_DATE = Career_Obj.PAY_EFFECTIVE_DATE;
      else
        _TRANSFER_DATE = DateTime.Parse("01/01/1900");
      Career_Obj = null;
    }

    /// <summary>
    /// Like the five-argument constructor, but it also resolves the payroll profile and the GRP/RD
    /// rounding codes for COUNTRY and the employee's company.
    /// </summary>
    public COMPUTATIONS(string EMPCODE, string CYCLE, string PERIOD, string COUNTRY, IDbConnection CONNECTIONS, IDbTransaction TRANSACTIONS) : this()
    {
      this.CONNECTIONS = CONNECTIONS;
      this.TRANSACTIONS = TRANSACTIONS;
      this.EMPCODE = EMPCODE;
      this.CYCLE = CYCLE;
      this.PERIOD = PERIOD;
      if (((EMPCODE != null)) && EMPCODE != "")
      {
        BusinessLogic.EMPLOYEE EMPLOYEEObj = new BusinessLogic.EMPLOYEE(CONNECTIONS, TRANSACTIONS);
        DataAccess._PAYPARA1 PAYPARA1Obj = new DataAccess._PAYPARA1(CONNECTIONS, TRANSACTIONS);
        EMPLOYEEObj.LoadByKey(EMPCODE);
        _PAY_GROUP = EMPLOYEEObj.PAY_GROUP.Trim();
        _TERMINATION_DATE = EMPLOYEEObj.TERMINATION_DATE;
        _HIRED_DATE = EMPLOYEEObj.HIRED_DATE;
        _ORI_HIRED_DATE = EMPLOYEEObj.ORI_HIRED_DATE;
        _DAYRATE_FMLR_CODE = EMPLOYEEObj.DAYRATE_FMLR_CODE.Trim();
        _NPLRATE_FMLR_CODE = EMPLOYEEObj.NPLRATE_FMLR_CODE.Trim();
        _PAY_TYPE = EMPLOYEEObj.PAY_TYPE.Trim();
        _ISSEMIMONTHLYSTAFF = (EMPLOYEEObj.IS_SEMI_MTH.Trim() == "T");
        _HRSWORKPERYEAR = EMPLOYEEObj.HRS_WORK_PERYEAR;
        _LAST_PAYMENT_DATE = EMPLOYEEObj.LAST_PAYMENT_DATE;
        _STOP_IND = EMPLOYEEObj.STOP_IND.Trim();
        _STOP_STDATE = EMPLOYEEObj.STOP_STDATE;
        _STOP_ENDDATE = EMPLOYEEObj.STOP_ENDDATE;
        _COMPANYCODE = EMPLOYEEObj.COMPANYCODE;
        EMPLOYEEObj = null;
        // A blank company code or a failed profile lookup stores a single space, not an empty
        // string. GetDecimal(RD) therefore will not replace it with DEFAULT, because IsNullOrEmpty
        // is false for a space.
        if (((String.IsNullOrEmpty(_COMPANYCODE))) || PAYPARA1Obj.LoadByKeyProfile(COUNTRY, _COMPANYCODE) == false)
          _PROFILECODE = " ";
        else
          _PROFILECODE = PAYPARA1Obj.PROFILECODE;
        // Trimmed here so the later comparisons with 4 or 6 in GetDecimal match exactly.
        _GRP_ROUNDING = PAYPARA1Obj.GRP_ROUND.Trim();
        _RD_ROUNDING = PAYPARA1Obj.RD_ROUND.Trim();
      }
      CalculatePeriods();
      DataAccess._E_SETUP0 E_SETUP0Obj = new DataAccess._E_SETUP0(CONNECTIONS, TRANSACTIONS);
      if (E_SETUP0Obj.LoadByKey("System", "PAYROLL_CUSTOM_TORMENEX"))
      {
        if (E_SETUP0Obj.VALUE != null)
        {
          if (E_SETUP0Obj.VALUE.Trim() == "1")
            _TORMENEX_ENABLED = true;
          else
            _TORMENEX_ENABLED = false;
        }
      }
      Career_Obj = new DataAccess._EMP_PROS(CONNECTIONS, TRANSACTIONS);
      if (Career_Obj.LoadByTransferEmployee(EMPCODE))
        _TRANSFER_DATE = Career_Obj.PAY_EFFECTIVE_DATE;
      else
        _TRANSFER_DATE = DateTime.Parse("01/01/1900");
      Career_Obj = null;
    }
    #endregion

    #region PUBLIC METHODS
    /// <summary>
    /// Looks up the calendar row for PAYGROUP and PERIOD and returns its start, end and mid dates
    /// under PERIODSTART, PERIODEND and PERIODMID. When no row exists, all three are the sentinel,
    /// so callers can index every key without checking.
    /// </summary>
    public Dictionary<string, DateTime> GetDatePeriods(string EMPCODE, string PERIOD, string PAYGROUP)
    {
      Dictionary<string, DateTime> periods = new Dictionary<string, DateTime>();
      DataAccess._PGRP_TRX CUTOFFCalendarObj = new DataAccess._PGRP_TRX(CONNECTIONS, TRANSACTIONS);
      if (CUTOFFCalendarObj.LoadByKey(PAYGROUP, PERIOD))
      {
        periods.Add("PERIODSTART", CUTOFFCalendarObj.START_DATE);
        periods.Add("PERIODEND", CUTOFFCalendarObj.END_DATE);
        periods.Add("PERIODMID", CUTOFFCalendarObj.MID_DATE);
      }
      else
      {
        periods.Add("PERIODSTART", DateTime.Parse("01/01/1900"));
        periods.Add("PERIODEND", DateTime.Parse("01/01/1900"));
        periods.Add("PERIODMID", DateTime.Parse("01/01/1900"));
      }

      CUTOFFCalendarObj = null;
      return periods;
    }

    /// <summary>
    /// Variant that reads the pay group from the employee's master record, untrimmed, before the
    /// same calendar lookup; each call costs an extra employee load.
    /// </summary>
    public Dictionary<string, DateTime> GetDatePeriods(string EMPCODE, string PERIOD)
    {
      Dictionary<string, DateTime> periods = new Dictionary<string, DateTime>();
      DataAccess._PGRP_TRX CUTOFFCalendarObj = new DataAccess._PGRP_TRX(CONNECTIONS, TRANSACTIONS);
      BusinessLogic.EMPLOYEE EMPLOYEEObj = new BusinessLogic.EMPLOYEE(CONNECTIONS, TRANSACTIONS);
      EMPLOYEEObj.LoadByKey(EMPCODE);
      string P = EMPLOYEEObj.PAY_GROUP;
      if (CUTOFFCalendarObj.LoadByKey(P, PERIOD))
      {
        periods.Add("PERIODSTART", CUTOFFCalendarObj.START_DATE);
        periods.Add("PERIODEND", CUTOFFCalendarObj.END_DATE);
        periods.Add("PERIODMID", CUTOFFCalendarObj.MID_DATE);
      }
      else
      {
        periods.Add("PERIODSTART", DateTime.Parse("01/01/1900"));
        periods.Add("PERIODEND", DateTime.Parse("01/01/1900"));
        periods.Add("PERIODMID", DateTime.Parse("01/01/1900"));
      }


      EMPLOYEEObj = null;
      CUTOFFCalendarObj = null;
      return periods;
    }

    /// <summary>
    /// Maps a date to the calendar period that contains it for PAYGROUP, returning CURRENTPERIOD
    /// unchanged when no period matches. The date is sent as year-MM-dd text, so day 5 of month 3
    /// becomes the year followed by -03-05.
    /// </summary>
    public string GetOnlyPeriodFromDate(DateTime CDATE, string PAYGROUP, string CURRENTPERIOD)
    {
      string GetOnlyPeriodFromDate = CURRENTPERIOD;
      string P = PAYGROUP;
      string DATE_STR = CDATE.Year.ToString() + "-" + CDATE.Month.ToString().PadLeft(2, '0') + "-" + CDATE.Day.ToString().PadLeft(2, '0');
      DataAccess._PGRP_TRX CUTOFFCalendarObj = new DataAccess._PGRP_TRX(CONNECTIONS, TRANSACTIONS);
      // Cross-month employees are looked up in the X-suffixed pay group; this needs IS_XMONTH,
      // XMONTH_EMPLOYEE and a non-blank pay group.
      if (IS_XMONTH && XMONTH_EMPLOYEE && ((PAYGROUP != null)) && PAYGROUP.Trim() != "")
        P = P + "X";

      if (CUTOFFCalendarObj.LoadPeriodByDate(P, DATE_STR))
      {
        GetOnlyPeriodFromDate = CUTOFFCalendarObj.PERIOD;
      }
      return GetOnlyPeriodFromDate;
    }

    /// <summary>
    /// Loads the base calendar row, then the cross-month row, and returns both sets of dates with
    /// the first- and second-half working-day counts. Base keys appear only when the base row
    /// exists. X keys are always present: from the suffixed or trimmed pay group, else from the
    /// untrimmed argument, else sentinel dates with zero halves. As a side effect it stores in
    /// NDAYS the inclusive day count of the X range used.
    /// </summary>
    public Dictionary<string, object> GetCrossDatePeriods(string PAYGROUP, string PERIOD)
    {
      TimeSpan T;
      Dictionary<string, object> periods = new Dictionary<string, object>();
      DataAccess._PGRP_TRX CUTOFFCalendarObj = new DataAccess._PGRP_TRX(CONNECTIONS, TRANSACTIONS);
      string P = PAYGROUP.Trim();
      if (CUTOFFCalendarObj.LoadByKey(P, PERIOD))
      {
        periods.Add("PERIODSTART", CUTOFFCalendarObj.START_DATE);
        periods.Add("PERIODEND", CUTOFFCalendarObj.END_DATE);
        periods.Add("PERIODMID", CUTOFFCalendarObj.MID_DATE);
        periods.Add("FIRSTHALF", CUTOFFCalendarObj.WORK_DAY1);
        periods.Add("SECONDHALF", CUTOFFCalendarObj.WORK_DAY2);
        periods.Add("PERIOD", CUTOFFCalendarObj.PERIOD);
      }
      // Clears the first result so the second LoadByKey starts from an empty data set.
      if (CUTOFFCalendarObj.RowCount > 0)
        CUTOFFCalendarObj.ClearDataSet();
      if (IS_XMONTH && XMONTH_EMPLOYEE && ((PAYGROUP != null)) && PAYGROUP.Trim() != "")
        P = P + "X";

      if (CUTOFFCalendarObj.LoadByKey(P, PERIOD))
      {
        periods.Add("PERIODSTARTX", CUTOFFCalendarObj.START_DATE);
        periods.Add("PERIODENDX", CUTOFFCalendarObj.END_DATE);
        periods.Add("PERIODMIDX", CUTOFFCalendarObj.MID_DATE);
        periods.Add("FIRSTHALFX", CUTOFFCalendarObj.WORK_DAY1);
        periods.Add("SECONDHALFX", CUTOFFCalendarObj.WORK_DAY2);
        T = CUTOFFCalendarObj.END_DATE - CUTOFFCalendarObj.START_DATE;
      }
      else 
      {
        // Fallback to the untrimmed PAYGROUP argument; when no X suffix was added, this repeats
        // the first lookup.
        if (CUTOFFCalendarObj.LoadByKey(PAYGROUP, PERIOD))
        {
          periods.Add("PERIODSTARTX", CUTOFFCalendarObj.START_DATE);
          periods.Add("PERIODENDX", CUTOFFCalendarObj.END_DATE);
          periods.Add("PERIODMIDX", CUTOFFCalendarObj.MID_DATE);
          periods.Add("FIRSTHALFX", CUTOFFCalendarObj.WORK_DAY1);
          periods.Add("SECONDHALFX", CUTOFFCalendarObj.WORK_DAY2);
          T = CUTOFFCalendarObj.END_DATE - CUTOFFCalendarObj.START_DATE;
        }
        else
        {
          periods.Add("PERIODSTARTX", DateTime.Parse("01/01/1900"));
          periods.Add("PERIODENDX", DateTime.Parse("01/01/1900"));
          periods.Add("PERIODMIDX", DateTime.Parse("01/01/1900"));
          // Boxed int zeros rather than doubles; CalculateCrossPeriods converts through ToString,
          // so either type works there.
          periods.Add("FIRSTHALFX", 0);
          periods.Add("SECONDHALFX", 0);
          T = DateTime.Parse("01/01/1900") - DateTime.Parse("01/01/1900");
        }
      }

      // Inclusive count: a range from the 1st to the 30th gives T.Days 29 and NDAYS 30, and the
      // sentinel fallback gives 1.
      _NDAYS = T.Days + 1;
      CUTOFFCalendarObj = null;
      return periods;
    }

    /// <summary>
    /// Returns the employee's salary from the career record in force at an effective date chosen by
    /// TYPE, scaled by that record's percentage. The date comes from the calendar for the given
    /// PERIOD or the one before it. LoadNearestFilterPayEffectivePlus fetches the record for that
    /// date, and OLD_SALARY or NEW_SALARY is then taken according to TYPE.
    /// </summary>
    public double GetBasicSalaryFromCareerBasedOnPeriod(string TYPE, string PERIOD)
    {
      double result = 0;
      double percent = 100;
      int iNYEAR = 0;
      Library Library = new Library();
      DateTime CEFF_DATE = DEFAULT_DATE;
      DateTime CDATE = DEFAULT_DATE;
      DateTime cPERIODSTARTDATE = DEFAULT_DATE;
      DateTime cPERIODMIDDATE = DEFAULT_DATE;
      DateTime cPERIODENDDATE = DEFAULT_DATE;
      DataAccess._EMP_PROS EMP_PROSObj = new DataAccess._EMP_PROS(CONNECTIONS, TRANSACTIONS);
      Dictionary<string, DateTime> periods = new Dictionary<string, DateTime>();
      // The PERIOD here is the argument, so these dates can belong to a different period than the
      // shared PERIODSTARTDATE; the pay group is the stored one.
      periods = GetDatePeriods(EMPCODE, PERIOD, _PAY_GROUP);
      cPERIODSTARTDATE = periods["PERIODSTART"];
      cPERIODMIDDATE = periods["PERIODMID"];
      cPERIODENDDATE = periods["PERIODEND"];

      // L2MTH uses the day before the previous period's start, which is the last day of the period
      // two back. Without a previous calendar row it falls back to one day before the current
      // period end.
      if (TYPE == "L2MTH")
      {
        DataAccess._PGRP_TRX CALENDARObj = new DataAccess._PGRP_TRX(CONNECTIONS, TRANSACTIONS);
        CALENDARObj.ClearDataSet();
        if (_PAY_GROUP != null && CALENDARObj.LoadByKey(_PAY_GROUP, Library.GetLastPeriod(PERIOD)))
          CEFF_DATE = CALENDARObj.START_DATE;
        else
          CEFF_DATE = cPERIODENDDATE;
        CEFF_DATE = CEFF_DATE.AddDays(-1);
        CALENDARObj = null;
      }
      else if (TYPE == "LMTH" | TYPE == "OLD_MVC")
      {
        // LMTH and OLD_MVC use the previous period's end date, falling back to the current period
        // end.
        DataAccess._PGRP_TRX CALENDARObj = new DataAccess._PGRP_TRX(CONNECTIONS, TRANSACTIONS);
        CALENDARObj.ClearDataSet();
        if (_PAY_GROUP != null && CALENDARObj.LoadByKey(_PAY_GROUP.Trim(), Library.GetLastPeriod(PERIOD)))
          CEFF_DATE = CALENDARObj.END_DATE;
        else
          CEFF_DATE = cPERIODENDDATE;
        CALENDARObj = null;
      }
      else if (TYPE == "LAST")
      {
        DataAccess._PGRP_TRX CALENDARObj = new DataAccess._PGRP_TRX(CONNECTIONS, TRANSACTIONS);
        // LAST uses the end of period 12 of the year before NYEAR, or failing that period 01 of
        // NYEAR, so NYEAR must be set by the caller. If both lookups fail, the effective date
        // stays at the sentinel.
        iNYEAR = NYEAR - 1;
        CALENDARObj.ClearDataSet();
        if (_PAY_GROUP != null && CALENDARObj.LoadByKey(_PAY_GROUP, iNYEAR.ToString() + "12"))
          CEFF_DATE = CALENDARObj.END_DATE;
        else if (CALENDARObj.LoadByKey(_PAY_GROUP, NYEAR.ToString() + "01"))
          CEFF_DATE = CALENDARObj.END_DATE;
        CALENDARObj = null;
      }
      else if (TYPE == "OLD" | TYPE == "OLDN")
      {
        // In E or S cycles, OLD and OLDN use the mid date and relabel TYPE as OLDN when
        // IsIncrementMid finds a first-half change for semi-monthly staff. Otherwise they use the
        // period end, whether or not IsIncrementEnd matches.
        if (CYCLE == "E" | CYCLE == "S")
        {
          if (IsIncrementMid())
          {
            CEFF_DATE = cPERIODMIDDATE;
            TYPE = "OLDN";
          }
          else if (IsIncrementEnd())
            CEFF_DATE = cPERIODENDDATE;
          else
            CEFF_DATE = cPERIODENDDATE;
        }
        else
        {
          CEFF_DATE = cPERIODENDDATE;
        }
      }
      else if (TYPE == "NEW" && CYCLE == "M")
      {
        // NEW in the M cycle reads the salary at the mid date, while NEW and NEW_MVC in E, S or B
        // cycles use the period end. Any other TYPE, such as OLDEXIT, or NEW in another cycle,
        // keeps the sentinel effective date.
        CEFF_DATE = cPERIODMIDDATE;
      }
      else if ((TYPE == "NEW" || TYPE == "NEW_MVC") && (CYCLE == "E" | CYCLE == "S" | CYCLE == "B"))
      {
        CEFF_DATE = cPERIODENDDATE;
      }
      CDATE = cPERIODSTARTDATE;

      // Percent and result are set only when a career record is found; otherwise result stays 0
      // and percent 100.
      if (EMP_PROSObj.LoadNearestFilterPayEffectivePlus(EMPCODE, CEFF_DATE))
      {
        EMP_PROSObj.Rewind();
        if (EMP_PROSObj.PERCENTAMT.ToString().Trim() == "")
        {
          percent = 100;
        }
        else
        {
          percent = EMP_PROSObj.PERCENTAMT;
        }
        // NEW_MVC and OLD_MVC add NVC to the new salary, and LAST takes NEW_SALARY. OLDEXIT
        // returns OLD_SALARY at once, skipping the percentage scaling below. OLD and OLDN take
        // OLD_SALARY, and every other TYPE takes NEW_SALARY.
        if (TYPE == "NEW_MVC" || TYPE == "OLD_MVC")
        {
          result = EMP_PROSObj.NEW_SALARY + EMP_PROSObj.NVC;
        }
        else if (TYPE == "LAST")
        {
          result = EMP_PROSObj.NEW_SALARY;
        }
        else if (TYPE == "OLDEXIT")
        {
          result = EMP_PROSObj.OLD_SALARY;
          return result;
        }
        else if (TYPE == "OLD" || TYPE == "OLDN")
        {
          result = EMP_PROSObj.OLD_SALARY;
        }
        else
        {
          result = EMP_PROSObj.NEW_SALARY;
          if (EMP_PROSObj != null)
          {
            // These must be stored before the GetIncrementAmt call below, which reads SALTYPE and
            // PERCENT_AMT.
            SALTYPE = EMP_PROSObj.SALTYPE;
            PERCENT_AMT = EMP_PROSObj.PERCENTAMT;
          }
          else
          {
            SALTYPE = "";
            PERCENT_AMT = 0;
          }
          if (GetIncrementAmt(EMP_PROSObj.INCREMENT_AMT) < 0 & TYPE == "OLDN")
            result = EMP_PROSObj.OLD_SALARY;
          else
          {
            result = EMP_PROSObj.NEW_SALARY;
          }
          try
          {
            // MVC must parse as an integer when TYPE is NEW and MVC is non-empty; a parse failure
            // is rethrown as an Exception with the parser message attached.
            if ((TYPE == "NEW") && MVC != null && MVC != "" && int.Parse(MVC) >= 1)
              NACCUMNVC = EMP_PROSObj.NVCACCUM;
          }
          catch (Exception ex)
          {
            throw new Exception("MVC variable data error. Computations.cs(ln:1152). " + ex.Message);
          }
        }
      }
      // SALTYPE Y marks an annual figure, divided by 12 before the percentage: 60000 at 100
      // percent gives 5000.00, while a monthly 3000 at 50 percent gives 1500.00. ToEven rounding
      // sends exact midpoints to the even digit.
      if (((EMP_PROSObj.SALTYPE != null)) && EMP_PROSObj.SALTYPE.ToString().Trim().ToUpper() == "Y")
        result = Math.Round(result / 12 * percent / 100, 2, MidpointRounding.ToEven);
      else
        result = Math.Round(result * percent / 100, 2, MidpointRounding.ToEven);

      return result;
    }

    /// <summary>
    /// Returns 0 when CATEGORY has no NPVP row. Otherwise it returns dNVALUE plus the accumulated
    /// MVP amount for each enabled band: years 1990 to 1999 under MVP9397 and 2000 to 2200 under
    /// MVP2000. dPERCENT stays 0, so each CalcMVP call starts with no carried accumulation.
    /// </summary>
    protected double ComputeNPVP(double dNVALUE, bool bCHECKMIN)
    {
      double dPERCENT = 0;
      double dTOTALAMT = 0;
      DataAccess._NPVP NPVPObj = new DataAccess._NPVP(CONNECTIONS, TRANSACTIONS);
      if (!NPVPObj.LoadByKey(CATEGORY))
        return dTOTALAMT;
      NPVPObj = null;

      dTOTALAMT = dNVALUE;
      if (MVP9397)
        dTOTALAMT = dTOTALAMT + CalcMVP("1990", "1999", dPERCENT, bCHECKMIN, dNVALUE);

      if (MVP2000)
        dTOTALAMT = dTOTALAMT + CalcMVP("2000", "2200", dPERCENT, bCHECKMIN, dNVALUE);

      return dTOTALAMT;
    }

    /// <summary>
    /// Walks NPVP rows for CATEGORY from the start year, stopping at a row of another class or past
    /// sENDYR, and returns only the accumulated adjustment rounded to 2 places, never the base. A
    /// negative percent sets the accumulation to the reduction: base 1000 at minus 10 gives 900
    /// minus 1000, so -100. A positive percent adds an increment on base plus accumulation, so 5
    /// percent compounds: 50 on 1000, then 52.50 on 1050, giving 102.50.
    /// </summary>
    protected double CalcMVP(string sSTYR, string sENDYR, double dNACCUM, bool bCHECKMIN, double dNVALUE)
    {
      double CalcMVP = 0;
      Library Library = new Library();
      DataAccess._NPVP NPVPObj = new DataAccess._NPVP(CONNECTIONS, TRANSACTIONS);
      // Any carried accumulation is folded into the base once, then reset, so the loop's
      // accumulation starts at 0.
      dNVALUE = dNVALUE + Math.Round(dNACCUM, 2, MidpointRounding.ToEven);
      CalcMVP = dNVALUE;
      dNACCUM = 0;
      if (NPVPObj.LoadByKey(CATEGORY, sSTYR))
      {
        for (int I = 0; I < NPVPObj.RowCount; I++)
        {
          if (CATEGORY != NPVPObj.CLASS_CODE)
            break;
          try
          {
            // Rows are expected in ascending year order, and the first row past sENDYR ends the
            // walk; a non-numeric YEAR is rethrown as an Exception.
            if (int.Parse(NPVPObj.YEAR) > int.Parse(sENDYR))
              break;
          }
          catch (Exception ex)
          {
            throw new Exception("NPVPObj.YEAR variable data error. Computations.cs(ln:1328). " + ex.Message);
          }

          if (NPVPObj.PERCENT_ < 0)
          {
            // decrease
            CalcMVP = Math.Round((dNACCUM + dNVALUE) * (100 + NPVPObj.PERCENT_) / 100, 2, MidpointRounding.ToEven);
            CalcMVP = CalcMVP - dNVALUE;
            dNACCUM = CalcMVP;
          }

          // increase
          else
          {
            if (!bCHECKMIN)
            {
              // With MTH set, the rate is PERCENT_ divided by MTH and by 10 rather than by 100: 5
              // with MTH 12 gives about 0.0417, so a base of 1000 yields 41.67.
              if(MTH != 0)
                CalcMVP = Math.Round((NPVPObj.PERCENT_ / MTH) / 10 * CalcMVP, 2, MidpointRounding.ToEven);
              else
                CalcMVP = Math.Round((NPVPObj.PERCENT_ / 100) * CalcMVP, 2, MidpointRounding.ToEven);
            }
            else
            {
              // bCHECKMIN adds the row's FIXAMOUNT to the percentage increment, and just below
              // raises the increment to MIN_AMT when it falls short.
              if(MTH != 0)
                CalcMVP = NPVPObj.FIXAMOUNT + Math.Round((NPVPObj.PERCENT_ / MTH / 10) * CalcMVP, 2, MidpointRounding.ToEven);
              else
                CalcMVP = NPVPObj.FIXAMOUNT + Math.Round((NPVPObj.PERCENT_ / 100) * CalcMVP, 2, MidpointRounding.ToEven);
            }

            if (CalcMVP < NPVPObj.MIN_AMT & bCHECKMIN)
              CalcMVP = NPVPObj.MIN_AMT;
            // The increment joins the accumulation, and the next row's base becomes base plus
            // accumulation, which makes successive years compound.
            dNACCUM = dNACCUM + CalcMVP;
            CalcMVP = dNACCUM + dNVALUE;
          }

          NPVPObj.MoveNext();
        }
      }

      CalcMVP = Math.Round(dNACCUM, 2, MidpointRounding.ToEven);
      NPVPObj = null;
      return CalcMVP;
    }

    /// <summary>
    /// Scales an increment by the SALTYPE and PERCENT_AMT stored by
    /// GetBasicSalaryFromCareerBasedOnPeriod. With Y it divides an annual figure by 12, then
    /// applies the percent: 1200 at 100 gives 100.00. Otherwise a percent below 100 is applied, so
    /// 1200 at 50 gives 600.00. At 100 or above, the value comes back unchanged and unrounded.
    /// </summary>
    public double GetIncrementAmt(double VALUE)
    {
      double GetIncrementAmt = VALUE;
      Library Library = new Library();
      if (Library == null)
        Library = new Library();

      if (SALTYPE.Trim() == "Y")
        GetIncrementAmt = Math.Round(VALUE / 12 * PERCENT_AMT / 100, 2, MidpointRounding.ToEven);
      else if (PERCENT_AMT < 100)
        GetIncrementAmt = Math.Round(VALUE * PERCENT_AMT / 100, 2, MidpointRounding.ToEven);
      return GetIncrementAmt;
    }

    /// <summary>
    /// True when the record that LoadNearest returns for the period start belongs to this employee
    /// and its pay-effective date lies within the period, both ends included. EMP_NO is trimmed but
    /// EMPCODE is not, so EMPCODE must already be trimmed to match.
    /// </summary>
    public bool IsIncrementEnd()
    {
      bool IsIncrementEnd = false;
      Library Library = new Library();

      if (Library == null)
        Library = new Library();
      DataAccess._EMP_PROS EMP_PROSObj = new DataAccess._EMP_PROS(CONNECTIONS, TRANSACTIONS);
      EMP_PROSObj.LoadNearest(EMPCODE, PERIODSTARTDATE);
      if (EMP_PROSObj.EMP_NO.Trim() == EMPCODE && EMP_PROSObj.PAY_EFFECTIVE_DATE >= PERIODSTARTDATE && EMP_PROSObj.PAY_EFFECTIVE_DATE <= PERIODENDDATE)
        IsIncrementEnd = true;

      EMP_PROSObj = null;
      return IsIncrementEnd;
    }

    /// <summary>
    /// Same test as IsIncrementEnd, after a Rewind, but the date must fall between period start and
    /// mid, and the employee must be semi-monthly staff. GetBasicSalaryFromCareerBasedOnPeriod uses
    /// it to read the old salary at the mid date.
    /// </summary>
    public bool IsIncrementMid()
    {
      bool IsIncrementMid = false;
      Library Library = new Library();

      if (Library == null)
        Library = new Library();
      DataAccess._EMP_PROS EMP_PROSObj = new DataAccess._EMP_PROS(CONNECTIONS, TRANSACTIONS);
      EMP_PROSObj.LoadNearest(EMPCODE, PERIODSTARTDATE);
      EMP_PROSObj.Rewind();
      if (EMP_PROSObj.EMP_NO.Trim() == EMPCODE && EMP_PROSObj.PAY_EFFECTIVE_DATE >= PERIODSTARTDATE && EMP_PROSObj.PAY_EFFECTIVE_DATE <= PERIODMIDDATE && ISSEMIMONTHLYSTAFF)
        IsIncrementMid = true;

      return IsIncrementMid;
    }

    /// <summary>
    /// Fills the shared period start, mid and end dates that most other methods read. A WEEKLY pay
    /// group, in any case and with surrounding spaces, reads the STD calendar; a missing calendar
    /// row leaves all three at the sentinel.
    /// </summary>
    public void CalculatePeriods()
    {
      Dictionary<string, DateTime> periods = new Dictionary<string, DateTime>();
      if (PAY_GROUP.ToUpper().Trim() == "WEEKLY")
        periods = GetDatePeriods(EMPCODE, PERIOD, "STD");
      else
        periods = GetDatePeriods(EMPCODE, PERIOD, PAY_GROUP);
      _PERIODSTARTDATE = periods["PERIODSTART"];
      _PERIODMIDDATE = periods["PERIODMID"];
      _PERIODENDDATE = periods["PERIODEND"];
      periods = null;
    }

    /// <summary>
    /// Copies the cross-month dates and half-period working-day counts into their fields, and
    /// GetCrossDatePeriods also sets NDAYS. The X keys are always present, so only a non-numeric
    /// half count can fail, and it is rethrown with the conversion message.
    /// </summary>
    public void CalculateCrossPeriods()
    {
      Dictionary<string, object> periods = GetCrossDatePeriods(PAY_GROUP, PERIOD);
      _PERIODSTARTDATEX = (DateTime)periods["PERIODSTARTX"];
      _PERIODMIDDATEX = (DateTime)periods["PERIODMIDX"];
      _PERIODENDDATEX = (DateTime)periods["PERIODENDX"];
      try
      {
        _FIRSTHALFX = System.Convert.ToDouble(periods["FIRSTHALFX"].ToString());
      }
      catch (Exception ex)
      {
        throw new Exception("FIRSTHALFX variable data error. Computation.cs(ln:1446). " + ex.Message);
      }
      try
      {
        _SECONDHALFX = System.Convert.ToDouble(periods["SECONDHALFX"].ToString());
      }
      catch (Exception ex)
      {
        throw new Exception("SECONDHALFX variable data error. Computation.cs(ln:1455). " + ex.Message);
      }

      periods = null;
    }

    /// <summary>
    /// Returns the cross-period data for another period without storing the dates, though NDAYS is
    /// still overwritten.
    /// </summary>
    public Dictionary<string, object> CalculateCrossPeriods(string sPeriod)
    {
      return GetCrossDatePeriods(PAY_GROUP, sPeriod);
    }

    /// <summary>
    /// As above for an explicit pay group; the X suffix still depends on IS_XMONTH and
    /// XMONTH_EMPLOYEE.
    /// </summary>
    public Dictionary<string, object> CalculateCrossPeriods(string sPaygroup, string sPeriod)
    {
      return GetCrossDatePeriods(sPaygroup, sPeriod);
    }

    /// <summary>
    /// Start date that LoadMinDate finds for the pay group and year, or the sentinel when nothing
    /// is found; YearEndDate mirrors this with LoadMaxDate and the end date.
    /// </summary>
    public DateTime YearStartDate(string sPaygroup, int iYear)
    {
      DateTime YearStartDate = DateTime.Parse("01/01/1900");
      PGRP_Obj = new DataAccess._PGRP_TRX(CONNECTIONS, TRANSACTIONS);
      if (PGRP_Obj.LoadMinDate(sPaygroup, iYear))
        YearStartDate = PGRP_Obj.START_DATE;
      return YearStartDate;
    }

    public DateTime YearEndDate(string sPaygroup, int iYear)
    {
      DateTime YearEndDate = DateTime.Parse("01/01/1900");
      PGRP_Obj = new DataAccess._PGRP_TRX(CONNECTIONS, TRANSACTIONS);
      if (PGRP_Obj.LoadMaxDate(sPaygroup, iYear))
        YearEndDate = PGRP_Obj.END_DATE;
      return YearEndDate;
    }

    /// <summary>
    /// Classifies the employee for the current period and cycle and sets LAST_PAYMENT_DATE_STATUS.
    /// Results are NO when no rule matches, or AC, RE, TD, NA or NH. ST and CL then override from
    /// the stop-payment flags, NA again for a Tormenex transfer after the run's cut-off, and NC or
    /// NB under the TPL customization. Termination rules are tested before hire rules, so a
    /// termination in or before the period wins over a hire in it.
    /// </summary>
    public string GetEmployeeStatus()
    {
      LAST_PAYMENT_DATE_STATUS = false;
      Dictionary<string, DateTime> periods;
      string result = "NO";
      string V_PERIOD = HIRED_DATE.Year.ToString() + HIRED_DATE.Month.ToString().PadLeft(2, '0');
      if (PAY_GROUP.ToUpper().Trim() == "WEEKLY")
        periods = GetDatePeriods(EMPCODE, V_PERIOD, "STD");
      else
        periods = GetDatePeriods(EMPCODE, V_PERIOD, PAY_GROUP);
      // For a termination in the second half, semi-monthly staff in the M cycle are still AC,
      // because the mid run precedes the termination; everyone else is RE.
      if (TERMINATION_DATE > PERIODMIDDATE && TERMINATION_DATE <= PERIODENDDATE && TERMINATION_DATE != DEFAULT_DATE)
      {
        if (ISSEMIMONTHLYSTAFF && CYCLE == "M" && TERMINATION_DATE > PERIODSTARTDATE && PERIODMIDDATE <= TERMINATION_DATE)
          result = "AC";
        else
          result = "RE";
      }
      else if (TERMINATION_DATE >= PERIODSTARTDATE && TERMINATION_DATE <= PERIODMIDDATE && TERMINATION_DATE != DEFAULT_DATE && !(CYCLE == "E" && ISSEMIMONTHLYSTAFF && LAST_PAYMENT_DATE > PERIODMIDDATE && LAST_PAYMENT_DATE <= PERIODENDDATE))
      {
        // A first-half termination gives RE, except for semi-monthly E-cycle staff whose last
        // payment falls in the second half. Semi-monthly E-cycle staff whose last payment is on or
        // before mid are flagged.
        result = "RE";
        if (LAST_PAYMENT_DATE <= PERIODMIDDATE && ISSEMIMONTHLYSTAFF && CYCLE == "E")
          LAST_PAYMENT_DATE_STATUS = true;
      }
      else if (CYCLE == "E" && ISSEMIMONTHLYSTAFF && TERMINATION_DATE >= PERIODSTARTDATE && TERMINATION_DATE <= PERIODMIDDATE && LAST_PAYMENT_DATE > PERIODMIDDATE && LAST_PAYMENT_DATE <= PERIODENDDATE)
      {
        // The excluded case: with a period from the 1st to the 30th, mid on the 15th, termination
        // on the 10th and last payment on the 20th, the result is TD with the flag set.
        LAST_PAYMENT_DATE_STATUS = true;
        result = "TD";
      }
      // Terminated before this period: last payment date may still fall in the period.
      else if (TERMINATION_DATE < PERIODSTARTDATE && TERMINATION_DATE > DateTime.Parse("01/01/1901"))
      {
        // The flag marks a last payment on or after the period start.
        if (LAST_PAYMENT_DATE < PERIODSTARTDATE)
          result = "TD";
        else
        {
          LAST_PAYMENT_DATE_STATUS = true;
          result = "TD";
        }
      }
      else if (HIRED_DATE > PERIODMIDDATE && CYCLE == "M")
        result = "NA";
      else if (HIRED_DATE > PERIODENDDATE)
        result = "NA";
      else if (HIRED_DATE >= PERIODSTARTDATE && HIRED_DATE <= PERIODENDDATE)
      {
        // Hire rules: a hire after mid in the M cycle, or after the period end, gives NA, and a
        // hire within the period gives NH. An earlier hire gives AC when it is before termination,
        // or when the employee was never terminated and the hire date is real.
        result = "NH";
      }
      else if ((PERIODSTARTDATE >= HIRED_DATE && HIRED_DATE < TERMINATION_DATE) || (TERMINATION_DATE.Year == 1900 && PERIODSTARTDATE >= HIRED_DATE && HIRED_DATE.Year != 1900))
        result = "AC";

      // Stop-payment checks override every earlier result: STOP_IND E gives ST and C gives CL when
      // the stop range covers the whole period.
      if (DoStopPaymentProcess())
        result = "ST";
      else if (DoStopPaymentButClaimProcess())
        result = "CL";

      // With Tormenex enabled, a transfer effective after this run's cut-off (period end for E,
      // mid for M) makes the employee NA, even over ST or CL.
      if (TORMENEX_ENABLED && ((TRANSFER_DATE > PERIODENDDATE && CYCLE == "E") || (TRANSFER_DATE > PERIODMIDDATE && CYCLE == "M")))
        result = "NA";

      // With the TPL customization and AUTO_RELEASE, a confirmation date still in the future gives
      // NC, and one not after the 1901 threshold gives NB. A past confirmation leaves the result
      // unchanged.
      if (CUSTOMIZE_COMPANY == "TPL")
      {
        DataAccess._EMPLOYMT objEMPLOYMT = new DataAccess._EMPLOYMT(TRANSACTIONS, CONNECTIONS);
        if (objEMPLOYMT.LoadByEmpCode(EMPCODE))
        {
          if (AUTO_RELEASE)
          {
            if (objEMPLOYMT.CONFIRM_ON_DATE > DateTime.Parse("01/01/1901"))
            {
              // Compare returns -1 when the current time is earlier than the confirmation date.
              if (DateTime.Compare(DateTime.Now, objEMPLOYMT.CONFIRM_ON_DATE) == -1)
              {
                result = "NC";
              }
            }
            else
            {
              result = "NB";
            }
          }
        }
        objEMPLOYMT = null;
      }

      return result;
    }

    /// <summary>
    /// True for STOP_IND E only when the stop range covers the whole period, both ends included; a
    /// stop that starts after the period start leaves the status alone.
    /// </summary>
    private bool DoStopPaymentProcess()
    {
      bool DoStopPaymentProcess = false;
      if (STOP_IND == "E")
      {
        if (STOP_STDATE <= PERIODSTARTDATE & STOP_ENDDATE >= PERIODENDDATE)
          DoStopPaymentProcess = true;
      }

      return DoStopPaymentProcess;
    }

    /// <summary>
    /// Same coverage rule for STOP_IND C, which GetEmployeeStatus turns into CL.
    /// </summary>
    private bool DoStopPaymentButClaimProcess()
    {
      bool DoStopPaymentButClaimProcess = false;
      if (STOP_IND == "C")
      {
        if (STOP_STDATE <= PERIODSTARTDATE & STOP_ENDDATE >= PERIODENDDATE)
          DoStopPaymentButClaimProcess = true;
      }

      return DoStopPaymentButClaimProcess;
    }

    /// <summary>
    /// Steps a yyyyMM period back one month. Month 01 becomes month 12 of the previous year, months
    /// 02 to 10 become zero-padded 01 to 09, and 11 or 12 become 10 or 11. A string shorter than
    /// six characters or with non-digits is rethrown as an Exception.
    /// </summary>
    public string GetLastPeriod(string CPERIOD)
    {
      string GetLastPeriod;
      try
      {
        if (int.Parse(CPERIOD.Substring(4, 2)) - 1 == 0)
          GetLastPeriod = (int.Parse(CPERIOD.Substring(0, 4)) - 1).ToString() + "12";
        else if (int.Parse(CPERIOD.Substring(4, 2)) - 1 < 10)
        {
          GetLastPeriod = CPERIOD.Substring(0, 4) + "0" + (int.Parse(CPERIOD.Substring(4, 2)) - 1).ToString();
        }
        else
        {
          GetLastPeriod = CPERIOD.Substring(0, 4) + (int.Parse(CPERIOD.Substring(4, 2)) - 1).ToString();
        }
      }
      catch (Exception ex)
      {
        throw new Exception("CPERIOD variable data error. Computations.cs(ln:1615). " + ex.Message);
      }

      return GetLastPeriod;
    }

    /// <summary>
    /// True when the termination date falls in the part of the period this run pays. That is
    /// anywhere in the period unless IS_SEMI_MTH is T; if it is, the first half counts for cycle M
    /// and the second half for cycle E.
    /// </summary>
    public bool CheckTermStatus()
    {
      bool CheckTermStatus = false;
      if (_IS_SEMI_MTH != "T")
      {
        if (_TERMINATION_DATE >= PERIODSTARTDATE && _TERMINATION_DATE <= PERIODENDDATE)
          CheckTermStatus = true;
      }
      else
      {
        if ((_TERMINATION_DATE >= PERIODSTARTDATE && _TERMINATION_DATE <= PERIODMIDDATE) && CYCLE == "M")
          CheckTermStatus = true;
        else if ((_TERMINATION_DATE > PERIODMIDDATE && _TERMINATION_DATE <= PERIODENDDATE) && CYCLE == "E")
          CheckTermStatus = true;
      }

      return CheckTermStatus;
    }

    /// <summary>
    /// Sums payable days over the employee calendar rows between the two dates: F counts 1, H 0.5,
    /// Q 0.25 and any other code 0, so F, F, H and an off day give 2.5. Daily-paid semi-monthly
    /// staff may get 0 or a widened range first. For others, a hire, a termination or a nonzero
    /// INCREMENT_AMT turns on prorating, where HIRE_TERMINATE_PRORATE 06 or 14 counts every row as
    /// 1.
    /// </summary>
    public double GetWorkingDay(DateTime Startdate, DateTime EndDate)
    {
      double GetWorkingDay = 0;
      bool SPRO = false;
      if (PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1) == "D" && ISSEMIMONTHLYSTAFF)
      {
        // When the calendar has no separate first half (mid equals start), the M run pays no days.
        // In the E run the start moves back to the mid date for a termination in the period, or
        // for a range that starts the day after mid and ends at period end. A hire in the period
        // keeps the given start.
        if (PERIODMIDDATE == PERIODSTARTDATE && CYCLE == "M")
        {
          return 0;
        }
        else if (PERIODMIDDATE == PERIODSTARTDATE && CYCLE == "E")
        {
          if (TERMINATION_DATE >= PERIODSTARTDATE && TERMINATION_DATE <= PERIODENDDATE && HIRED_DATE >= PERIODSTARTDATE && HIRED_DATE <= PERIODENDDATE)
          {
          }
          else if (TERMINATION_DATE >= PERIODSTARTDATE && TERMINATION_DATE <= PERIODENDDATE)
          {
            Startdate = PERIODMIDDATE;
          }
          else if (HIRED_DATE >= PERIODSTARTDATE && HIRED_DATE <= PERIODENDDATE)
          {
          }
          else
          {
            if (PERIODMIDDATE.AddDays(1) == Startdate && CYCLE == "E" && PERIODENDDATE == EndDate)
              Startdate = PERIODMIDDATE;
          }
        }
        // to determine who will have prorate hire and termination date.
      }
      else
      {
        // A termination counts only before the period end and a hire only after the period start,
        // so a termination on the last day or a hire on the first day does not prorate here.
        if ((TERMINATION_DATE >= PERIODSTARTDATE && TERMINATION_DATE < PERIODENDDATE) | (HIRED_DATE > PERIODSTARTDATE && HIRED_DATE <= PERIODENDDATE))
          SPRO = true;
        else if (INCREMENT_AMT != 0)
          SPRO = true;
      }

      DataAccess._EMPLOYEECALENDAR EMPLOYEECALENDARObj = new DataAccess._EMPLOYEECALENDAR(CONNECTIONS, TRANSACTIONS);
      EMPLOYEECALENDARObj.LoadByKey(EMPCODE, Startdate, EndDate);
      EMPLOYEECALENDARObj.Rewind();
      for (int I = 0; I < EMPLOYEECALENDARObj.RowCount; I++)
      {
        if (SPRO)
        {
          // In prorate mode, codes 06 and 14 ignore the work code, so 10 rows with 8 F, 1 H and 1
          // off day count 10 instead of 8.5.
          if (_HIRE_TERMINATE_PRORATE.Trim() == "06")
            GetWorkingDay = GetWorkingDay + 1;
          else if (_HIRE_TERMINATE_PRORATE.Trim() == "14")
            GetWorkingDay = GetWorkingDay + 1;
          else if (EMPLOYEECALENDARObj.WORKCODE.Trim() == "F")
          {
            GetWorkingDay = GetWorkingDay + 1;
          }
          else if (EMPLOYEECALENDARObj.WORKCODE.Trim() == "H")
          {
            GetWorkingDay = GetWorkingDay + 0.5;
          }
          else if (EMPLOYEECALENDARObj.WORKCODE.Trim() == "Q")
          {
            GetWorkingDay = GetWorkingDay + 0.25;
          }
        }
        else
        {
          if (EMPLOYEECALENDARObj.WORKCODE.Trim() == "F")
          {
            GetWorkingDay = GetWorkingDay + 1;
          }
          else if (EMPLOYEECALENDARObj.WORKCODE.Trim() == "H")
          {
            GetWorkingDay = GetWorkingDay + 0.5;
          }
          else if (EMPLOYEECALENDARObj.WORKCODE.Trim() == "Q")
          {
            GetWorkingDay = GetWorkingDay + 0.25;
          }
        }

        EMPLOYEECALENDARObj.MoveNext();
      }

      EMPLOYEECALENDARObj = null;
      return GetWorkingDay;
    }

    /// <summary>
    /// Same day count as GetWorkingDay, with the prorate code passed in; when prorating,
    /// ProrateFormula 05 counts every row as 1. Here hire and termination bounds are both
    /// inclusive, so a hire on the period start does prorate, and only a positive INCREMENT_AMT
    /// triggers it.
    /// </summary>
    public double GetWorkingDayByProrateFormula(DateTime Startdate, DateTime EndDate, string ProrateFormula)
    {
      double GetWorkingDayByProrateFormula = 0;
      bool SPRO = false;
      if (PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1) == "D" && ISSEMIMONTHLYSTAFF)
      {
        if (PERIODMIDDATE == PERIODSTARTDATE && CYCLE == "M")
        {
          return 0;
        }
        else if (PERIODMIDDATE == PERIODSTARTDATE && CYCLE == "E")
        {
          if (TERMINATION_DATE >= PERIODSTARTDATE && TERMINATION_DATE <= PERIODENDDATE && HIRED_DATE >= PERIODSTARTDATE && HIRED_DATE <= PERIODENDDATE)
          {
          }
          else if (TERMINATION_DATE >= PERIODSTARTDATE && TERMINATION_DATE <= PERIODENDDATE)
          {
            Startdate = PERIODMIDDATE;
          }
          else if (HIRED_DATE >= PERIODSTARTDATE && HIRED_DATE <= PERIODENDDATE)
          {
          }
          else
          {
            if (PERIODMIDDATE.AddDays(1) == Startdate && CYCLE == "E" && PERIODENDDATE == EndDate)
              Startdate = PERIODMIDDATE;
          }
        }
        // to determine who will have prorate hire and terminating date"
      }
      else
      {
        if ((TERMINATION_DATE >= PERIODSTARTDATE && TERMINATION_DATE <= PERIODENDDATE) | (HIRED_DATE >= PERIODSTARTDATE && HIRED_DATE <= PERIODENDDATE))
          SPRO = true;
        else if (INCREMENT_AMT > 0)
          SPRO = true;
      }

      // Rows come back between Startdate and EndDate, possibly widened above; Rewind puts the
      // cursor on the first row before the loop walks RowCount rows with MoveNext.
      DataAccess._EMPLOYEECALENDAR EMPLOYEECALENDARObj = new DataAccess._EMPLOYEECALENDAR(CONNECTIONS, TRANSACTIONS);
      EMPLOYEECALENDARObj.LoadByKey(EMPCODE, Startdate, EndDate);
      EMPLOYEECALENDARObj.Rewind();
      for (int I = 0; I < EMPLOYEECALENDARObj.RowCount; I++)
      {
        if (SPRO)
        {
          if (ProrateFormula.Trim() == "05")
            GetWorkingDayByProrateFormula = GetWorkingDayByProrateFormula + 1;
          else if (EMPLOYEECALENDARObj.WORKCODE.Trim() == "F")
          {
            GetWorkingDayByProrateFormula = GetWorkingDayByProrateFormula + 1;
          }
          else if (EMPLOYEECALENDARObj.WORKCODE.Trim() == "H")
          {
            GetWorkingDayByProrateFormula = GetWorkingDayByProrateFormula + 0.5;
          }
          else if (EMPLOYEECALENDARObj.WORKCODE.Trim() == "Q")
          {
            GetWorkingDayByProrateFormula = GetWorkingDayByProrateFormula + 0.25;
          }
        }
        else
        {
          if (EMPLOYEECALENDARObj.WORKCODE.Trim() == "F")
          {
            GetWorkingDayByProrateFormula = GetWorkingDayByProrateFormula + 1;
          }
          else if (EMPLOYEECALENDARObj.WORKCODE.Trim() == "H")
          {
            GetWorkingDayByProrateFormula = GetWorkingDayByProrateFormula + 0.5;
          }
          else if (EMPLOYEECALENDARObj.WORKCODE.Trim() == "Q")
          {
            GetWorkingDayByProrateFormula = GetWorkingDayByProrateFormula + 0.25;
          }
        }

        EMPLOYEECALENDARObj.MoveNext();
      }

      EMPLOYEECALENDARObj = null;
      return GetWorkingDayByProrateFormula;
    }

    /// <summary>
    /// Counts calendar days rather than work codes, inclusive at both ends, starting at the hire
    /// date when the hire falls in the period: a period ending on the 30th with a hire on the 10th
    /// gives 21. When CheckTermStatus finds a termination in the paid part, the count is capped at
    /// the days up to termination.
    /// </summary>
    public double GetWorkingDayByCalendarDay(DateTime STARTDATE, DateTime ENDDATE)
    {
      double GetWorkingDayByCalendarDay = 0;
      if (PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1) == "D" && ISSEMIMONTHLYSTAFF)
      {
        if (PERIODMIDDATE == PERIODSTARTDATE && CYCLE == "M")
        {
          return 0;
        }
        else if (PERIODMIDDATE == PERIODSTARTDATE && CYCLE == "E")
        {
          if (TERMINATION_DATE >= PERIODSTARTDATE && TERMINATION_DATE <= PERIODENDDATE && HIRED_DATE >= PERIODSTARTDATE && HIRED_DATE <= PERIODENDDATE)
          {
          }
          else if (TERMINATION_DATE >= PERIODSTARTDATE && TERMINATION_DATE <= PERIODENDDATE)
          {
            STARTDATE = PERIODMIDDATE;
          }
          else if (HIRED_DATE >= PERIODSTARTDATE && HIRED_DATE <= PERIODENDDATE)
          {
          }
          else
          {
            if (PERIODMIDDATE.AddDays(1) == STARTDATE && CYCLE == "E" && PERIODENDDATE == ENDDATE)
              STARTDATE = PERIODMIDDATE;
          }
        }
      }

      // Example cap: a range from the 1st to the 30th with an earlier hire and termination on the
      // 20th gives 30, capped to 20; a hire on the 10th with termination on the 20th gives 21,
      // capped to 11.
      if (CheckTermStatus())
      {
        if (HIRED_DATE >= PERIODSTARTDATE && HIRED_DATE <= PERIODENDDATE)
        {
          GetWorkingDayByCalendarDay = (ENDDATE - HIRED_DATE).TotalDays + 1;
        }
        else
        {
          GetWorkingDayByCalendarDay = (ENDDATE - STARTDATE).TotalDays + 1;
        }

        // The termination cap is measured from the hire date when the employee was hired in the
        // period after STARTDATE, and from STARTDATE otherwise.
        TimeSpan T = TERMINATION_DATE - ((HIRED_DATE > STARTDATE && HIRED_DATE <= PERIODENDDATE) ? HIRED_DATE : STARTDATE);
        double D = T.TotalDays + 1;
        if (D < GetWorkingDayByCalendarDay)
          GetWorkingDayByCalendarDay = D;
      }
      else
      {
        if (HIRED_DATE >= PERIODSTARTDATE && HIRED_DATE <= PERIODENDDATE)
        {
          GetWorkingDayByCalendarDay = (ENDDATE - HIRED_DATE).TotalDays + 1;
        }
        else
        {
          GetWorkingDayByCalendarDay = (ENDDATE - STARTDATE).TotalDays + 1;
        }
      }

      return GetWorkingDayByCalendarDay;
    }

    /// <summary>
    /// Returns the leave period that LEAVESET holds for the first day of the SPERIOD month. It
    /// falls back to the current year as text when SPERIOD is shorter than six characters or no
    /// leave period matches. The DateFormat app setting must exist: MM/dd/yyyy builds month-first
    /// text, any other value day-first, and DateTime.Parse reads it with the current culture.
    /// </summary>
    public string GetFinPeriod(string SPERIOD)
    {
      string GetFinPeriod = "";
      DateTime PERIOD;
      string D_FMT = System.Configuration.ConfigurationManager.AppSettings["DateFormat"].ToString();
      if (SPERIOD.Length >= 6)
      {
        if (D_FMT == "MM/dd/yyyy")
          PERIOD = DateTime.Parse(SPERIOD.Substring(4, 2) + "/01/" + SPERIOD.Substring(0, 4));
        else
          PERIOD = DateTime.Parse("01/" + SPERIOD.Substring(4, 2) + "/" + SPERIOD.Substring(0, 4));
      }
      else
      {
        return DateTime.Now.Year.ToString();
      }

      DataAccess._LEAVESET LEAVEPERIODObj = new DataAccess._LEAVESET(CONNECTIONS, TRANSACTIONS);
      if (LEAVEPERIODObj.LoadByKey(PERIOD))
      {
        GetFinPeriod = LEAVEPERIODObj.PERIOD;
      }
      else
      {
        GetFinPeriod = DateTime.Now.Year.ToString();
      }

      return GetFinPeriod;
    }

    /// <summary>
    /// Latest anniversary of HiredDate on or before EndDate, minus one day. A hire two years and a
    /// few months before EndDate steps twice and returns the day before the second anniversary; an
    /// EndDate before the first anniversary returns the day before hire.
    /// </summary>
    public DateTime FindAnneryClder(DateTime HiredDate, DateTime EndDate)
    {
      DateTime FindAnneryClder = HiredDate;
      while (FindAnneryClder.AddYears(1) <= EndDate)
      {
        FindAnneryClder = FindAnneryClder.AddYears(1);
      }
      FindAnneryClder = FindAnneryClder.AddDays(-1);
      return FindAnneryClder;
    }

    /// <summary>
    /// True when a start-type career record (FSTART, FJOIN, REJOIN or REHIRE) has a progression
    /// date equal to a hire date within the period and a pay-effective date after the period end,
    /// so pay starts in a later period. Records with other codes are passed over with MoveNext.
    /// </summary>
    public bool HiredNextMonth(DateTime HIRED_DATE)
    {
      bool HiredNextMonth = false;
      DataAccess._EMP_PROS EMP_PROSObj = new DataAccess._EMP_PROS(CONNECTIONS, TRANSACTIONS);
      if (EMP_PROSObj.LoadNearest(EMPCODE, PERIODSTARTDATE))
      {
        EMP_PROSObj.Rewind();
        for (int I = 0; I < EMP_PROSObj.RowCount; I++)
        {
          if (EMP_PROSObj.CODE.Trim().ToUpper() != "FSTART" && EMP_PROSObj.CODE.Trim().ToUpper() != "FJOIN" && EMP_PROSObj.CODE.Trim().ToUpper() != "REJOIN" && EMP_PROSObj.CODE.Trim().ToUpper() != "REHIRE")
          {
            EMP_PROSObj.MoveNext();
          }
          else if (HIRED_DATE >= PERIODSTARTDATE && HIRED_DATE <= PERIODENDDATE && EMP_PROSObj.PROGRESSION_DATE == HIRED_DATE &&
              EMP_PROSObj.PAY_EFFECTIVE_DATE > PERIODENDDATE)
          {
            HiredNextMonth = true;
          }
        }
      }

      return HiredNextMonth;
    }

    /// <summary>
    /// Year from the first four characters of a yyyyMM period; a short or non-numeric value yields
    /// 1900 instead of an exception.
    /// </summary>
    public int GetCurrentYear(string PERIOD)
    {
      int GetCurrentYear = 0;
      try
      {
        GetCurrentYear = int.Parse(PERIOD.Substring(0, 4));
      }
      catch
      {
        GetCurrentYear = 1900;
      }

      return GetCurrentYear;
    }

    /// <summary>
    /// True for cycles 1 to 5, E, M or S whatever CTYPE is, for CTYPE ADV or GRP in any cycle, and
    /// for cycle B only with TIMECLK.
    /// </summary>
    public bool CheckPayTransaction(string CTYPE)
    {
      bool result = false;
      if (CYCLE == "1" || CYCLE == "2" || CYCLE == "3" || CYCLE == "4" || CYCLE == "5" || CTYPE == "ADV" || CYCLE == "E" || CYCLE == "M" || CYCLE == "S" || (CYCLE == "S" && CTYPE == "TIMECLK") || (CYCLE == "B" && CTYPE == "TIMECLK") || CTYPE == "GRP")
        result = true;

      return result;
    }

    /// <summary>
    /// True when an exchange rate row exists for the currency pair in the current PERIOD; the rate
    /// itself is not read here.
    /// </summary>
    public bool GetExrateCurrency(string CURR_CODE, string FCURR_CODE)
    {
      bool GetExrateCurrency = false;
      DataAccess._EXRATE EXRATEOBj = new DataAccess._EXRATE(CONNECTIONS, TRANSACTIONS);
      if (EXRATEOBj.LoadByKey(CURR_CODE, FCURR_CODE, PERIOD))
        GetExrateCurrency = true;
      EXRATEOBj = null;
      return GetExrateCurrency;
    }

    /// <summary>
    /// Chooses the day-rate formula code. When CYCLE is ABSENT, PREMIUM decides: 90 gives the NPL
    /// code, 99 gives 10, and any other value is itself the code. Otherwise DAILY gives the
    /// day-rate code and anything else the NPL code. An exception, such as trimming a null code,
    /// leaves the empty string, which matches no formula in GetEmployeeDailyRate.
    /// </summary>
    public string GetDailyRateFormulaType(string CTYPE)
    {
      string type = "";
      try
      {
        if (CYCLE == "ABSENT")
        {
          if (PREMIUM == "90")
            type = NPLRATE_FMLR_CODE;
          else
            type = PREMIUM;
          if (PREMIUM == "99")
            type = "10";
        }
        else if (CTYPE == "DAILY")
          type = DAYRATE_FMLR_CODE.Trim();
        else
          type = NPLRATE_FMLR_CODE.Trim();
      }
      catch
      {
      }

      return type;
    }

    /// <summary>
    /// Salary times hours per day times 12, divided by hours per year: 3000 at 8 hours and 2080
    /// hours a year gives 138.46. Hours per day come from GetHoursWorkPerDay, a database read on
    /// each call, and are 0 without a PPARA_DR row, which makes the rate 0.
    /// </summary>
    public double WorkingHrsYearFormula(double EFFECTIVEBASESALARY)
    {
      double d = 0;
      if ((EFFECTIVEBASESALARY > 0) && HRSWORKPERYEAR != 0)
        d = EFFECTIVEBASESALARY * GetHoursWorkPerDay() * 12 / HRSWORKPERYEAR;
      else
        d = 0;
      return d;
    }

    /// <summary>
    /// Salary times months over working days: 3000 with NWKMONTH 12 and WKDAYVALUE 261 gives about
    /// 137.93; a zero day value or a non-positive salary gives 0.
    /// </summary>
    public double CalWorkDayMonthFormulaYear(double EFFECTIVEBASESALARY, double WKDAYVALUE, double NWKMONTH)
    {
      double d = 0;
      if (WKDAYVALUE != 0 && EFFECTIVEBASESALARY > 0)
        d = EFFECTIVEBASESALARY * NWKMONTH / WKDAYVALUE;
      return d;
    }

    /// <summary>
    /// Salary times 12 over 52 weeks of DAYWORKPERWEEK days: 3000 with 5 days gives 36000 / 260,
    /// about 138.46.
    /// </summary>
    public double CalWorkDayWeekFormula(double EFFECTIVEBASESALARY, double DAYWORKPERWEEK)
    {
      double d = 0;
      if (EFFECTIVEBASESALARY > 0 && DAYWORKPERWEEK > 0)
        d = EFFECTIVEBASESALARY * 12 / (52 * DAYWORKPERWEEK);
      else
        d = 0;
      return d;
    }

    /// <summary>
    /// The fixed-divisor formulas below divide a positive salary by 14, 24, 16, 30, 26 or 22 and
    /// return 0 otherwise; for example, 2600 under the 26-day code gives 100.
    /// </summary>
    public double CalDay14MonthFormula(double EFFECTIVEBASESALARY)
    {
      double d = 0;
      if (EFFECTIVEBASESALARY > 0)
        d = EFFECTIVEBASESALARY / 14;
      else
        d = 0;
      return d;
    }

    public double CalDay24MonthFormula(double EFFECTIVEBASESALARY)
    {
      double d = 0;
      if (EFFECTIVEBASESALARY > 0)
        d = EFFECTIVEBASESALARY / 24;
      else
        d = 0;
      return d;
    }

    public double CalDay16MonthFormula(double EFFECTIVEBASESALARY)
    {
      double d = 0;
      if (EFFECTIVEBASESALARY > 0)
        d = EFFECTIVEBASESALARY / 16;
      else
        d = 0;
      return d;
    }

    public double CalDay30MonthFormula(double EFFECTIVEBASESALARY)
    {
      double d = 0;
      if (EFFECTIVEBASESALARY > 0)
        d = EFFECTIVEBASESALARY / 30;
      else
        d = 0;
      return d;
    }

    public double CalDay26MonthFormula(double EFFECTIVEBASESALARY)
    {
      double d = 0;
      if (EFFECTIVEBASESALARY > 0)
        d = EFFECTIVEBASESALARY / 26;
      else
        d = 0;
      return d;
    }

    public double CalDay22MonthFormula(double EFFECTIVEBASESALARY)
    {
      double d = 0;
      if (EFFECTIVEBASESALARY > 0)
        d = EFFECTIVEBASESALARY / 22;
      else
        d = 0;
      return d;
    }

    /// <summary>
    /// Divides by the inclusive length of the current period from CalculatePeriods: a period from
    /// the 1st to the 31st divides by 31, so 3100 gives 100.
    /// </summary>
    public double CalPayGroupMonthFormula(double EFFECTIVEBASESALARY)
    {
      double d = 0;
      if (EFFECTIVEBASESALARY > 0)
        d = EFFECTIVEBASESALARY / Convert.ToDouble((PERIODENDDATE - PERIODSTARTDATE).Days + 1);
      else
        d = 0;
      return d;
    }

    /// <summary>
    /// Divides by the number of days in the month before PERIOD. AddMonths handles the year change,
    /// so a PERIOD in month 01 uses the previous December's 31 days, and month 03 uses February's
    /// 28 or 29.
    /// </summary>
    public double CalLastMonthDayFormula(double EFFECTIVEBASESALARY)
    {
      int LASTDAYSMTH = 0;
      double d = 0;
      try
      {
        DateTime LASTDAY = new DateTime(int.Parse(PERIOD.Substring(0, 4)), int.Parse(PERIOD.Substring(4, 2)), 1);
        LASTDAY = LASTDAY.AddMonths(-1);
        LASTDAYSMTH = DateTime.DaysInMonth(LASTDAY.Year, LASTDAY.Month);
      }
      catch (Exception ex)
      {
        throw new Exception("PERIOD variable data error. Computations.cs(ln:2207). " + ex.Message);
      }

      if (EFFECTIVEBASESALARY > 0 && LASTDAYSMTH > 0)
        d = EFFECTIVEBASESALARY / LASTDAYSMTH;
      else
        d = 0;
      return d;
    }

    /// <summary>
    /// A zero day count returns 0 before any division.
    /// </summary>
    public double UserDefinedDaysFormula(double EFFECTIVEBASESALARY, double DEFINED_DAYS)
    {
      double d = 0;
      if (DEFINED_DAYS == 0)
        return 0;
      if (EFFECTIVEBASESALARY > 0)
        d = EFFECTIVEBASESALARY / DEFINED_DAYS;
      else
        d = 0;
      return d;
    }

    /// <summary>
    /// With CMTH, the divisor is the sum of both halves' working days, so 2200 over 11 plus 11
    /// gives 100, and a zero sum gives 0. Without CMTH it divides by the last month's day count.
    /// Every call in this file passes true.
    /// </summary>
    public double CalWorkDayMonthFormula(bool CMTH, double EFFECTIVEBASESALARY, double WORKDAYFHALF, double WORKDAYSHALF, double LASTMTHNDAYS)
    {
      double d = 0;
      if (EFFECTIVEBASESALARY > 0)
      {
        if (CMTH)
        {
          if ((WORKDAYFHALF + WORKDAYSHALF) != 0)
            d = EFFECTIVEBASESALARY / (WORKDAYFHALF + WORKDAYSHALF);
        }
        else if (LASTMTHNDAYS > 0)
          d = EFFECTIVEBASESALARY / LASTMTHNDAYS;
      }
      else
        d = 0;
      return d;
    }

    /// <summary>
    /// Divides by the days in the month of sPeriod, passing month then year to Library.DaysInMonth;
    /// a malformed period is rethrown. CalendarDayFormula below does the same with the PERIOD
    /// property.
    /// </summary>
    public double CalendarDayFormulaByPeriod(double EFFECTIVEBASESALARY, string sPeriod)
    {
      int DAYSINMTH = 0;
      double d = 0;
      Library Library = new Library();
      try
      {
        DAYSINMTH = Library.DaysInMonth(int.Parse(sPeriod.Substring(4, 2)), int.Parse(sPeriod.Substring(0, 4)));
      }
      catch (Exception ex)
      {
        throw new Exception("PERIOD variable data error. Computations.cs(ln:1913). " + ex.Message);
      }

      if (EFFECTIVEBASESALARY > 0 && DAYSINMTH > 0)
        d = EFFECTIVEBASESALARY / DAYSINMTH;
      else
        d = 0;
      Library = null;
      return d;
    }
    public double CalendarDayFormula(double EFFECTIVEBASESALARY)
    {
      int DAYSINMTH = 0;
      double d = 0;
      Library Library = new Library();
      try
      {
        DAYSINMTH = Library.DaysInMonth(int.Parse(PERIOD.Substring(4, 2)), int.Parse(PERIOD.Substring(0, 4)));
      }
      catch (Exception ex)
      {
        throw new Exception("PERIOD variable data error. Computations.cs(ln:1913). " + ex.Message);
      }

      if (EFFECTIVEBASESALARY > 0 && DAYSINMTH > 0)
        d = EFFECTIVEBASESALARY / DAYSINMTH;
      else
        d = 0;
      Library = null;
      return d;
    }

    /// <summary>
    /// Divides by the inclusive day count of the given range; an end before the start gives a count
    /// of 0 or less, and so a rate of 0.
    /// </summary>
    public double CalendarDayFormula(double EFFECTIVEBASESALARY, DateTime StartDate, DateTime EndDate)
    {
      double DAYSINDATERANGE = 0;
      double d = 0;
      Library Library = new Library();
      try
      {
        DAYSINDATERANGE = Convert.ToDouble((EndDate - StartDate).Days + 1);
      }
      catch (Exception ex)
      {
        throw new Exception("PERIOD variable data error. Computations.cs(ln:1913). " + ex.Message);
      }

      if (EFFECTIVEBASESALARY > 0 && DAYSINDATERANGE > 0)
        d = EFFECTIVEBASESALARY / DAYSINDATERANGE;
      else
        d = 0;
      Library = null;
      return d;
    }

    /// <summary>
    /// Rates an allowance whose import setup carries a rate type, returning RATE, AMT_EE and a
    /// RATETYPE flag of 1 when a type is set. DR takes a daily rate from the allowance's own
    /// formula, fed by this object's day-rate fields. AT reads a fixed rate for the code and
    /// period. AMT_EE is dFREQUENCY times the rate rounded to 2 places, so 123.46 at frequency 3
    /// gives 370.38. Other types leave RATE and AMT_EE at 0, and no setup row leaves all three at
    /// 0.
    /// </summary>
    public Dictionary<string, double> GetCustomAllowance (string sPAYCODE, double dFREQUENCY, string sEMPCODE, string sPERIOD, string sCYCLE, 
                                                  double BASESALARY, double HRSWORKPERDAY, double WORKDAYFHALF, double WORKDAYSHALF)
    {
      Dictionary<string, double> result = new Dictionary<string, double>();
      result.Add("RATE", 0);
      result.Add("AMT_EE", 0);
      result.Add("RATETYPE", 0);
      DataAccess._IMPORTTRXDT IMPORTTRXDTObj = new DataAccess._IMPORTTRXDT(CONNECTIONS, TRANSACTIONS);
      DataAccess._EMP_ALW EMP_ALWObj = new DataAccess._EMP_ALW(CONNECTIONS, TRANSACTIONS);
      DataAccess._P_HTRX CALENDARObj = new DataAccess._P_HTRX(CONNECTIONS, TRANSACTIONS);
      Lorrerex.eSolution.ePayroll.DAL.AllowanceDAL aDAL = new Lorrerex.eSolution.ePayroll.DAL.AllowanceDAL();
      Lorrerex.DbUtil.DbConnect dbConnect = new Lorrerex.DbUtil.DbConnect();
      dbConnect.dbConn = CONNECTIONS;
      dbConnect.dbTrans = TRANSACTIONS;
      Library Library = new Library();
      string RATETYPE = string.Empty;

      if (IMPORTTRXDTObj.LoadByKey("FREQUENCY", sPAYCODE, "ALLOWANCE"))
      {
        if (!string.IsNullOrEmpty(IMPORTTRXDTObj.RATETYPE))
        {
          result["RATETYPE"] = 1;
          RATETYPE = IMPORTTRXDTObj.RATETYPE.ToString().Trim();
        }
        else
          RATETYPE = "";

        if (!string.IsNullOrEmpty(RATETYPE))
        {
          if (RATETYPE.Trim().ToUpper() == "DR")
          {
            // DAILY RATE AT DYNAMIC - NO OTHER DAY RATE CALCULATION
            double nValue = GetEmployeeDailyRate(BASESALARY, HRSWORKPERDAY, WKDAYVALUE, NWKMONTH, WORKDAYFHALF, WORKDAYSHALF, NLTMONTH,
                                                 DAYWORKPERWEEK, HRSWORKPERYEAR, sPAYCODE);

            result["RATE"] = Library.FltRound(nValue, 2);
            result["AMT_EE"] = Library.FltRound((dFREQUENCY * Library.FltRound(nValue, 2)), 2);

          }
          else if (RATETYPE.Trim().ToUpper() == "AT")
          {
            Lorrerex.eSolution.ePayroll.BO.Allowance eAllowance = new Lorrerex.eSolution.ePayroll.BO.Allowance();
            eAllowance.Code = sPAYCODE;
            eAllowance.Period.Value = sPERIOD;
            if (aDAL.LoadRateByCodeAndYear(ref eAllowance, dbConnect))
            {
              result["RATE"] = Convert.ToDouble(eAllowance.Rate);
              result["AMT_EE"] = Library.FltRound((dFREQUENCY * Library.FltRound(Convert.ToDouble(eAllowance.Rate), 2)), 2);
            }
            else
            {
              // An AT allowance with no rate row for the period pays nothing.
              result["AMT_EE"] = 0;
            }
          }
        }
      }

      IMPORTTRXDTObj = null;
      EMP_ALWObj = null;
      CALENDARObj = null;
      aDAL = null;
      return result;
    }

    /// <summary>
    /// Reads DAILY_HOUR from the PPARA_DR row for PROFILECODE and PAY_TYPE, or returns 0 when no
    /// row exists.
    /// </summary>
    public double GetHoursWorkPerDay()
    {
      double GetHoursWorkPerDay = 0;
      DataAccess._PPARA_DR PPARA_DRObj = new DataAccess._PPARA_DR(CONNECTIONS, TRANSACTIONS);
      if (PPARA_DRObj.LoadByKey(PROFILECODE, PAY_TYPE))
        GetHoursWorkPerDay = PPARA_DRObj.DAILY_HOUR;
      PPARA_DRObj = null;
      return GetHoursWorkPerDay;
    }

    /// <summary>
    /// Sets DECIMALP and DECIMALFORMAT: 6 places when CODE5 or CODE6 is 6, else 4 when either is 4,
    /// else 2. The 6 test comes first, so CODE5 4 with CODE6 6 gives 6. CODE6 has no initial value
    /// and is trimmed here, so it must be set before this call.
    /// </summary>
    public void GetDecimal()
    {
      DECIMALP = 2;
      DECIMALFORMAT = "0.00";
      if ((_CODE5.Trim() == "6") || (_CODE6.Trim() == "6"))
      {
        DECIMALP = 6;
        DECIMALFORMAT = "0.000000";
      }
      else if ((_CODE5.Trim() == "4") || (_CODE6.Trim() == "4"))
      {
        DECIMALP = 4;
        DECIMALFORMAT = "0.0000";
      }
    }

    /// <summary>
    /// Picks the decimal source by type: O uses CODE5, GRP the GRP rounding code, RD the profile's
    /// RD rounding code, and any other type CODE6. A value of 6 or 4 sets that many places;
    /// anything else keeps 2.
    /// </summary>
    public void GetDecimal(string type)
    {
      DECIMALP = 2;
      DECIMALFORMAT = "0.00";
      if (type == "O")
      {
        if (_CODE5.Trim() == "6")
        {
          DECIMALP = 6;
          DECIMALFORMAT = "0.000000";
        }
        else if (_CODE5.Trim() == "4")
        {
          DECIMALP = 4;
          DECIMALFORMAT = "0.0000";
        }
      }
      else if (type == "GRP")
      {
        if (_GRP_ROUNDING.Trim() == "6")
        {
          DECIMALP = 6;
          DECIMALFORMAT = "0.000000";
        }
        else if (_GRP_ROUNDING.Trim() == "4")
        {
          DECIMALP = 4;
          DECIMALFORMAT = "0.0000";
        }
      }
      else if (type == "RD")
      {
        DataAccess._PAYPARA1 PAYPARA1Obj = new DataAccess._PAYPARA1(CONNECTIONS, TRANSACTIONS);
        // RD reloads the profile's RD_ROUND, using DEFAULT for a null or empty profile code; if
        // the load fails, the previously stored RD code is used.
        if (String.IsNullOrEmpty(_PROFILECODE))
          _PROFILECODE = "DEFAULT";
        if (PAYPARA1Obj.LoadByKey(_PROFILECODE))
          _RD_ROUNDING = PAYPARA1Obj.RD_ROUND;

        if (_RD_ROUNDING.Trim() == "6")
        {
          DECIMALP = 6;
          DECIMALFORMAT = "0.000000";
        }
        else if (_RD_ROUNDING.Trim() == "4")
        {
          DECIMALP = 4;
          DECIMALFORMAT = "0.0000";
        }
      }
      else
      {
        if (_CODE6.Trim() == "6")
        {
          DECIMALP = 6;
          DECIMALFORMAT = "0.000000";
        }
        else if (_CODE6.Trim() == "4")
        {
          DECIMALP = 4;
          DECIMALFORMAT = "0.0000";
        }
      }
    }

    /// <summary>
    /// Returns the month number of PERIOD, 01 to 12, counted from the start month iYear/iMonth.
    /// Both are turned into months since year zero: month 05 against a start in month 02 of the
    /// same year gives 5 - 2 + 1 = 4, so 04. Differences above 12 clamp to 12, and zero or below to
    /// 01.
    /// </summary>
    public string GetAnnMth(string PERIOD, int iYear, int iMonth, string sType)
    {
      string GetAnnMth = "00";
      int I = 0;
      try
      {
        I = (Convert.ToInt32(PERIOD.Substring(0, 4)) * 12) + Convert.ToInt32(PERIOD.Substring(4, 2));
      }
      catch (Exception ex)
      {
        throw new Exception("PERIOD variable data error. Computation.cs(ln:2019). " + ex.Message);
      }

      I = I - ((iYear * 12) + iMonth) + 1;
      if (I >= 1 && I <= 12)
      {
        GetAnnMth = I > 9 ? I.ToString() : "0" + Math.Abs(I).ToString();
      }
      if (I > 12)
        GetAnnMth = "12";
      else if (I <= 0)
        GetAnnMth = "01";
      return GetAnnMth;
    }

    /// <summary>
    /// Returns, as text, the year of the birth anniversary that counts for the target month. Year
    /// and month come from DDATE when Apply is true, otherwise from the yyyyMM PERIOD. When the
    /// target year differs from the birth year, a later birth month gives the previous year: born
    /// in month 8, a target in month 3 of year Y returns Y - 1, and month 9 returns Y.
    /// </summary>
    public string Anniversary(DateTime DOB, string PERIOD, DateTime DDATE, bool Apply)
    {
      string Anniversary = string.Empty;
      DateTime CDATE = !string.IsNullOrEmpty(DOB.ToString()) ? DOB : DateTime.Now;
      int Y1 = CDATE.Year;
      int M1 = CDATE.Month;
      int D1 = CDATE.Day;
      int M = 0;
      int Y2 = 0;
      int D2 = 0;
      if (Apply == true)
      {
        if (!string.IsNullOrEmpty(DDATE.ToString()))
        {
          Y2 = DDATE.Year;
          M = DDATE.Month;
          D2 = DDATE.Day;
          if (D2 > D1)
          {
              if (M == M1)
              {
                  DDATE = DDATE.AddMonths(1);
              }
          }
        }
      }
      else
      {
        try
        {
          M = Convert.ToInt32(PERIOD.Substring(4, 2));
          Y2 = Convert.ToInt32(PERIOD.Substring(0, 4));
        }
        catch (Exception ex)
        {
          throw new Exception("PERIOD variable data error. Computation.cs(ln:2061). " + ex.Message);
        }
      }

      if (Y1 != Y2)
      {
        if (M1 == 1)
          Anniversary = Y2.ToString();
        else if (M1 > M)
          Anniversary = (Y2 - 1).ToString();
        else
          Anniversary = Y2.ToString();
      }
      else
        Anniversary = Y2.ToString();

      return Anniversary;
    }

    /// <summary>
    /// Returns -1 only when Tormenex is enabled and the allowance for the code and period is marked
    /// as a deduction with T. Otherwise it returns 1, including when the allowance is not found.
    /// Callers multiply amounts by it to flip the sign.
    /// </summary>
    public double MultipliedPosNeg(string sAllowCode, string sPeriod)
    {
      double MultipliedPosNeg = 1;
      Lorrerex.eSolution.ePayroll.DAL.AllowanceDAL ALLOWDAL = new Lorrerex.eSolution.ePayroll.DAL.AllowanceDAL();
      Lorrerex.eSolution.ePayroll.BO.Allowance ALLOWOBJ = new Lorrerex.eSolution.ePayroll.BO.Allowance();
      ALLOWOBJ.Code = sAllowCode; ALLOWOBJ.Period.Value = sPeriod;
      Lorrerex.DbUtil.DbConnect DbCon = new Lorrerex.DbUtil.DbConnect();
      DbCon.dbConn = CONNECTIONS; DbCon.dbTrans = TRANSACTIONS;
      if (ALLOWDAL.LoadIsFundByCodeAndYear(ref ALLOWOBJ, DbCon))
      {
        if (TORMENEX_ENABLED && !String.IsNullOrEmpty(ALLOWOBJ.IsDeduction))
          if (ALLOWOBJ.IsDeduction.Trim().ToUpper() == "T")
            MultipliedPosNeg = -1;
      }
      ALLOWDAL = null;
      return MultipliedPosNeg;
    }

    /// <summary>
    /// Same as the two-argument version on a given connection. A null transaction, or one whose
    /// Connection is null as after commit or rollback, is not passed on, so the read runs outside
    /// any transaction.
    /// </summary>
    public double MultipliedPosNeg(string sAllowCode, string sPeriod, IDbConnection CONN, IDbTransaction TRAN)
    {
      double MultipliedPosNeg = 1;
      Lorrerex.eSolution.ePayroll.DAL.AllowanceDAL ALLOWDAL = new Lorrerex.eSolution.ePayroll.DAL.AllowanceDAL();
      Lorrerex.eSolution.ePayroll.BO.Allowance ALLOWOBJ = new Lorrerex.eSolution.ePayroll.BO.Allowance();
      ALLOWOBJ.Code = sAllowCode; ALLOWOBJ.Period.Value = sPeriod;
      Lorrerex.DbUtil.DbConnect DbCon = new Lorrerex.DbUtil.DbConnect();
      DbCon.dbConn = CONN;
      if (TRAN == null || (TRAN.Connection == null))
      {
        DbCon.dbTrans = null;
      }
      else
      {
        DbCon.dbTrans = TRAN;
      }
      if (ALLOWDAL.LoadIsFundByCodeAndYear(ref ALLOWOBJ, DbCon))
      {
        if (TORMENEX_ENABLED && !String.IsNullOrEmpty(ALLOWOBJ.IsDeduction))
          if (ALLOWOBJ.IsDeduction.Trim().ToUpper() == "T")
            MultipliedPosNeg = -1;
      }
      ALLOWDAL = null;
      return MultipliedPosNeg;
    }



    /// <summary>
    /// Hourly rate by pay type. D: AMOUNT over hours per day, plus ALLOWANCESUBNPL times
    /// MONTHPERYEAR over NVALUE for non-BASIC codes. S: AMOUNT (plus the allowance for non-BASIC)
    /// times MONTHPERYEAR, over NVALUE, or over HRSWORKPERYEAR for BASIC; BASIC 3000 with 12 months
    /// and 2080 hours gives 17.3077, or 17.31 at 2 places. H: AMOUNT itself. Other pay types give
    /// 0. Rounding uses iCODE6 places, midpoints to even.
    /// </summary>
    public double GetEmployeeHourlyRate(double NVALUE, double AMOUNT, string CTYPE, double MONTHPERYEAR, double HRSWORKPERYEAR, double HRSWORKPERDAY, double ALLOWANCESUBNPL)
    {

      double GetEmployeeHourlyRate = 0;
      Library Library = new Library();
      if (PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1) == "D")
      {
        try
        {
          if (CTYPE != "BASIC" && HRSWORKPERDAY != 0 && HRSWORKPERYEAR != 0)
            GetEmployeeHourlyRate = AMOUNT / HRSWORKPERDAY + ALLOWANCESUBNPL * MONTHPERYEAR / NVALUE;
          else if (HRSWORKPERDAY != 0)
            GetEmployeeHourlyRate = AMOUNT / HRSWORKPERDAY;
        }
        catch
        {
          GetEmployeeHourlyRate = 0;
        }
      }
      else if (PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1) == "S")
      {
        try
        {
          if (CTYPE != "BASIC")
            GetEmployeeHourlyRate = NVALUE != 0 ? (AMOUNT + ALLOWANCESUBNPL) * MONTHPERYEAR / NVALUE : 0;
          else
            GetEmployeeHourlyRate = HRSWORKPERYEAR != 0 ? AMOUNT * MONTHPERYEAR / HRSWORKPERYEAR : 0;
        }
        catch
        {
          GetEmployeeHourlyRate = 0;
        }
      }
      else if (PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1) == "H")
      {
        GetEmployeeHourlyRate = AMOUNT;
      }

      GetEmployeeHourlyRate = Math.Round(GetEmployeeHourlyRate, iCODE6, MidpointRounding.ToEven);
      Library = null;
      return GetEmployeeHourlyRate;
    }

    /// <summary>
    /// Like the overload above, except that daily staff divide the allowance part by HRSWORKPERYEAR
    /// and salaried staff refresh FORMULATYPE from the DAILY code. With
    /// NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL T and code 10, a zero WKDAYVALUE logs a message and
    /// returns 0. For BASNPL, hours per year become WKDAYVALUE times hours per day: 261 days at 8
    /// hours gives 2088, so 3000 a month with no allowance gives about 17.24.
    /// </summary>
    public double GetEmployeeHourlyRate(double AMOUNT, string CTYPE, double MONTHPERYEAR, double HRSWORKPERYEAR, double HRSWORKPERDAY, double ALLOWANCESUBNPL)
    {
      FORMULATYPE = GetDailyRateFormulaType("DAILY");
      double GetEmployeeHourlyRate = 0;
      Library Library = new Library();
      if (PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1) == "D")
      {
        try
        {
          if (CTYPE != "BASIC" && HRSWORKPERDAY != 0 && HRSWORKPERYEAR != 0)
            GetEmployeeHourlyRate = AMOUNT / HRSWORKPERDAY + ALLOWANCESUBNPL * MONTHPERYEAR / HRSWORKPERYEAR;
          else if (HRSWORKPERDAY != 0)
            GetEmployeeHourlyRate = AMOUNT / HRSWORKPERDAY;
        }
        catch
        {
          GetEmployeeHourlyRate = 0;
        }
      }
      else if (PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1) == "S")
      {
        try
        {
          if (NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL == "T")
          {
            if (FORMULATYPE == "10")
            {
              // Logged to MESSAGELOG under table YRCODE and type PROCESS with the current period
              // and cycle; the early return skips the final rounding.
              if (WKDAYVALUE == 0)
              {
                // Log all messages to MESSAGELOG table
                DataAccess._MESSAGELOG MESSAGELOGObj = new DataAccess._MESSAGELOG(CONNECTIONS, TRANSACTIONS);
                MESSAGELOGObj.AddNew();
                MESSAGELOGObj.MSG = "HOURLY RATE CALCULATION BASE ON WORK CODE FORMULA. " + "INVALID WORK CODE VALUE: EMPCODE [" + EMPCODE + "] @ GetEmployeeHourlyRate() - COMPUTATIONS.CS";
                MESSAGELOGObj.TRANSTAMP = DateTime.Now;
                MESSAGELOGObj.PERIOD = PERIOD;
                MESSAGELOGObj.CYCLE = CYCLE;
                MESSAGELOGObj.TABLE_NAME = "YRCODE";
                MESSAGELOGObj.TRANSTYPE = "PROCESS";
                MESSAGELOGObj.Save((int)(Lorrerex.DbUtil.InsertOption.FastestAdd));
                MESSAGELOGObj = null;
                return 0;
              }
            }

            // Code 10 is the value WORKING_YEAR returns, the daily-rate formula that divides by
            // WKDAYVALUE.
            if (FORMULATYPE == "10" && CTYPE == "BASNPL")
            {
              HRSWORKPERYEAR = WKDAYVALUE * HRSWORKPERDAY;
            }

            if (CTYPE != "BASIC")
            {
              GetEmployeeHourlyRate = HRSWORKPERYEAR != 0 ? (AMOUNT + ALLOWANCESUBNPL) * MONTHPERYEAR / HRSWORKPERYEAR : 0;
            }
            else
            {
              GetEmployeeHourlyRate = HRSWORKPERYEAR != 0 ? AMOUNT * MONTHPERYEAR / HRSWORKPERYEAR : 0;
            }
          }
          else
          {
            if (CTYPE != "BASIC")
            {
              GetEmployeeHourlyRate = HRSWORKPERYEAR != 0 ? (AMOUNT + ALLOWANCESUBNPL) * MONTHPERYEAR / HRSWORKPERYEAR : 0;
            }
            else
            {
              GetEmployeeHourlyRate = HRSWORKPERYEAR != 0 ? AMOUNT * MONTHPERYEAR / HRSWORKPERYEAR : 0;
            }
          }
        }
        catch
        {
          GetEmployeeHourlyRate = 0;
        }
      }
      else if (PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1) == "H")
      {
        GetEmployeeHourlyRate = AMOUNT;
      }

      GetEmployeeHourlyRate = Library.FltRound(GetEmployeeHourlyRate, iCODE6);
      Library = null;
      return GetEmployeeHourlyRate;
    }

    /// <summary>
    /// Converts a base salary into a daily rate. Daily staff return BASESALARY unchanged, and
    /// hourly staff HRSWORKPERDAY times it. Salaried staff use the code from
    /// GetDailyRateFormulaType: CLEAVECODE NPL or ABSENT asks for a non-DAILY type, which resolves
    /// to the NPL code, while any other leave code gets the day-rate code. The code selects a
    /// divisor, so 03 gives salary / 26; an unknown or empty code leaves 0.
    /// </summary>
    public double GetEmployeeDailyRate(double BASESALARY, double HRSWORKPERDAY, double WKDAYVALUE, double NWKMONTH, double WORKDAYFHALF, double WORKDAYSHALF,
                                       double NLMTHDAY, double DAYWORKPERWEEK, double HRSWORKPERYEAR)
    {
      double result = 0;
      string DAY_PER_TYPE;
      double BASIC_SAL = 0;
      Library Library = new Library();

      string CASTYPE = "DAILY";
      if (CLEAVECODE == "NPL")
        CASTYPE = "";
      else if (CLEAVECODE == "ABSENT")
        CASTYPE = CLEAVECODE;

      if (PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1) == "D")
      {
        result = BASESALARY;
        // Daily Staff
      }
      else if (PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1) == "S")
      {
        BASIC_SAL = BASESALARY;
        DAY_PER_TYPE = GetDailyRateFormulaType(CASTYPE);
        if (DAY_PER_TYPE == WORKING_YEAR)
          result = CalWorkDayMonthFormulaYear(BASIC_SAL, WKDAYVALUE, NWKMONTH);
        else if (DAY_PER_TYPE == WORKINGDAY_PER_MTH)
          result = CalWorkDayMonthFormula(true, BASIC_SAL, WORKDAYFHALF, WORKDAYSHALF, NLMTHDAY);
        else if (DAY_PER_TYPE == WORKINGDAY_PER_WEEK)
          result = CalWorkDayWeekFormula(BASIC_SAL, DAYWORKPERWEEK);
        else if (DAY_PER_TYPE == DAY14_PER_MTH)
          result = CalDay14MonthFormula(BASIC_SAL);
        else if (DAY_PER_TYPE == DAY24_PER_MTH)
          result = CalDay24MonthFormula(BASIC_SAL);
        else if (DAY_PER_TYPE == DAY16_PER_MTH)
          result = CalDay16MonthFormula(BASIC_SAL);
        else if (DAY_PER_TYPE == DAY30_PER_MTH)
          result = CalDay30MonthFormula(BASIC_SAL);
        else if (DAY_PER_TYPE == DAY26_PER_MTH)
          result = CalDay26MonthFormula(BASIC_SAL);
        else if (DAY_PER_TYPE == DAY22_PER_MTH)
          result = CalDay22MonthFormula(BASIC_SAL);
        else if (DAY_PER_TYPE == CALENDAR_DAY)
          result = CalendarDayFormula(BASIC_SAL);
        else if (DAY_PER_TYPE == WORKING_HRS)
          result = WorkingHrsYearFormula(BASIC_SAL);
        else if (DAY_PER_TYPE == USER_DEFINED_DAYS)
          result = UserDefinedDaysFormula(BASIC_SAL, DAYS_PER_USER);
        else if (DAY_PER_TYPE == PAYGROUP)
          result = CalPayGroupMonthFormula(BASIC_SAL);
        else if (DAY_PER_TYPE == LAST_MONTH_CALENDAR_DAY)
          result = CalLastMonthDayFormula(BASIC_SAL);
      }
      else if (PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1) == "H")
        result = HRSWORKPERDAY * BASESALARY;

      Library = null;
      return result;
    }

    /// <summary>
    /// Daily rate using the day rate formula of a specific allowance (daily at dynamic allowance).
    /// </summary>
    /// <param name="BASESALARY"></param>
    /// <param name="HRSWORKPERDAY"></param>
    /// <param name="WKDAYVALUE"></param>
    /// <param name="NWKMONTH"></param>
    /// <param name="WORKDAYFHALF"></param>
    /// <param name="WORKDAYSHALF"></param>
    /// <param name="NLMTHDAY"></param>
    /// <param name="DAYWORKPERWEEK"></param>
    /// <param name="HRSWORKPERYEAR"></param>
    /// <param name="ALLOW_CODE"></param>
    /// <returns></returns>
    public double GetEmployeeDailyRate(double BASESALARY, double HRSWORKPERDAY, double WKDAYVALUE, double NWKMONTH, double WORKDAYFHALF, double WORKDAYSHALF,
                                       double NLMTHDAY, double DAYWORKPERWEEK, double HRSWORKPERYEAR, string ALLOW_CODE)
    {
      // Variant for one allowance: the formula code comes from the allowance's day-rate setting
      // for PERIOD. An empty code is treated as 01, working days per month, and a missing setting
      // falls back to the employee's day-rate code. Only the codes listed below are dispatched;
      // any other code gives 0.
      double result = 0;
      string DAY_PER_TYPE;
      double BASIC_SAL = 0;
      Library Library = new Library();

      //this is to calculate the daily rate. Because get daily rate is a general function and use a lot of places
      //I have to specific this allowance is calling daily other wise all other rate will be called wrong from the general function 
      Lorrerex.eSolution.ePayroll.DAL.AllowanceDAL ALLOWANCEDAL = new Lorrerex.eSolution.ePayroll.DAL.AllowanceDAL();
      Lorrerex.DbUtil.DbConnect dbConnect = new Lorrerex.DbUtil.DbConnect();
      Lorrerex.eSolution.ePayroll.BO.Allowance ALLOWANCEBO = new Lorrerex.eSolution.ePayroll.BO.Allowance();
      ALLOWANCEBO.Code = ALLOW_CODE; ALLOWANCEBO.Period.Value = PERIOD;
      dbConnect.dbConn = CONNECTIONS;
      dbConnect.dbTrans = TRANSACTIONS;

      if (PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1) == "D")
      {
        result = BASESALARY;
        // Daily Staff
      }
      else if (PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1) == "S")
      {
        BASIC_SAL = BASESALARY;
        if (ALLOWANCEDAL.LoadDayRateFmlrCodeByCodeAndYear(ref ALLOWANCEBO, dbConnect))
        {
          DAY_PER_TYPE = !String.IsNullOrEmpty(ALLOWANCEBO.DayrateFmlyCode.CODE) ? ALLOWANCEBO.DayrateFmlyCode.CODE : "01";
        }
        else
        {
          DAY_PER_TYPE = GetDailyRateFormulaType("DAILY");
        }

        if (DAY_PER_TYPE == WORKING_YEAR)
          result = CalWorkDayMonthFormulaYear(BASIC_SAL, WKDAYVALUE, NWKMONTH);
        else if (DAY_PER_TYPE == WORKINGDAY_PER_MTH)
          result = CalWorkDayMonthFormula(true, BASIC_SAL, WORKDAYFHALF, WORKDAYSHALF, NLMTHDAY);
        else if (DAY_PER_TYPE == WORKINGDAY_PER_WEEK)
          result = CalWorkDayWeekFormula(BASIC_SAL, DAYWORKPERWEEK);
        else if (DAY_PER_TYPE == DAY14_PER_MTH)
          result = CalDay14MonthFormula(BASIC_SAL);
        else if (DAY_PER_TYPE == DAY24_PER_MTH)
          result = CalDay24MonthFormula(BASIC_SAL);
        else if (DAY_PER_TYPE == DAY16_PER_MTH)
          result = CalDay16MonthFormula(BASIC_SAL);
        else if (DAY_PER_TYPE == DAY30_PER_MTH)
          result = CalDay30MonthFormula(BASIC_SAL);
        else if (DAY_PER_TYPE == DAY26_PER_MTH)
          result = CalDay26MonthFormula(BASIC_SAL);
        else if (DAY_PER_TYPE == DAY22_PER_MTH)
          result = CalDay22MonthFormula(BASIC_SAL);
        else if (DAY_PER_TYPE == CALENDAR_DAY)
          result = CalendarDayFormula(BASIC_SAL);
        else if (DAY_PER_TYPE == WORKING_HRS)
          result = WorkingHrsYearFormula(BASIC_SAL);
        else if (DAY_PER_TYPE == USER_DEFINED_DAYS)
          result = UserDefinedDaysFormula(BASIC_SAL, DAYS_PER_USER);
      }
      else if (PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1) == "H")
        result = HRSWORKPERDAY * BASESALARY;

      Library = null;
      return result;
    }

    /// <summary>
    /// Variant taking the formula as a number, padded to two digits so 3 becomes 03 and 0 becomes
    /// 00, the 24-day code. USER_DEFINE replaces DAYS_PER_USER as the user-defined divisor, and
    /// codes outside the list give 0.
    /// </summary>
    public double GetEmployeeDailyRate(double BASESALARY, double HRSWORKPERDAY, double WKDAYVALUE, double NWKMONTH, double WORKDAYFHALF, double WORKDAYSHALF,
                                       double NLMTHDAY, double DAYWORKPERWEEK, double HRSWORKPERYEAR, int IFORMULA, double USER_DEFINE)
    {
      double result = 0;
      string DAY_PER_TYPE;
      double BASIC_SAL = 0;
      Library Library = new Library();

      if (PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1) == "D")
      {
        result = BASESALARY;
        // Daily Staff
      }
      else if (PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1) == "S")
      {
        BASIC_SAL = BASESALARY;
        DAY_PER_TYPE = IFORMULA.ToString().PadLeft(2, '0');
        if (DAY_PER_TYPE == WORKING_YEAR)
          result = CalWorkDayMonthFormulaYear(BASIC_SAL, WKDAYVALUE, NWKMONTH);
        else if (DAY_PER_TYPE == WORKINGDAY_PER_MTH)
          result = CalWorkDayMonthFormula(true, BASIC_SAL, WORKDAYFHALF, WORKDAYSHALF, NLMTHDAY);
        else if (DAY_PER_TYPE == WORKINGDAY_PER_WEEK)
          result = CalWorkDayWeekFormula(BASIC_SAL, DAYWORKPERWEEK);
        else if (DAY_PER_TYPE == DAY14_PER_MTH)
          result = CalDay14MonthFormula(BASIC_SAL);
        else if (DAY_PER_TYPE == DAY24_PER_MTH)
          result = CalDay24MonthFormula(BASIC_SAL);
        else if (DAY_PER_TYPE == DAY16_PER_MTH)
          result = CalDay16MonthFormula(BASIC_SAL);
        else if (DAY_PER_TYPE == DAY30_PER_MTH)
          result = CalDay30MonthFormula(BASIC_SAL);
        else if (DAY_PER_TYPE == DAY26_PER_MTH)
          result = CalDay26MonthFormula(BASIC_SAL);
        else if (DAY_PER_TYPE == DAY22_PER_MTH)
          result = CalDay22MonthFormula(BASIC_SAL);
        else if (DAY_PER_TYPE == CALENDAR_DAY)
          result = CalendarDayFormula(BASIC_SAL);
        else if (DAY_PER_TYPE == WORKING_HRS)
          result = WorkingHrsYearFormula(BASIC_SAL);
        else if (DAY_PER_TYPE == USER_DEFINED_DAYS)
          result = UserDefinedDaysFormula(BASIC_SAL, USER_DEFINE);
      }
      else if (PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1) == "H")
        result = HRSWORKPERDAY * BASESALARY;

      Library = null;
      return result;
    }

    /// <summary>
    /// Inserts or updates the P_HTRX wage line keyed by period, cycle, employee, pay code and trial
    /// flag. On update, a negative number or an empty string keeps the stored value, so callers
    /// pass -1 or empty for fields they leave alone; on insert, negatives become 0. Amounts keep
    /// their sign while the absolute value is rounded, so -10.005 and 10.005 get the same
    /// magnitude. Currency fields are then derived from the object's currency codes and rates.
    /// </summary>
    public void UpdateWages(string PERIOD, string CYCLE, string EMPCODE, string PAYCODE, int NO, double AMT_EE, double AMT_ER,
                            string DEPARTMENT, string COSTCENTER, string CATEGORY, string COMPANY, string CPFREFERENCE, string CPFTYPE,
                            string SCURR_CODE, string FCURR_CODE, double EXCHANGE_RATE, double FAMOUNT_EE, double FAMOUNT_ER, double RATE, double FACTOR, string OT_TYPE, string DESCR,
                            double DAY, double HOUR, double HOURLYRATE, double DAILYRATE, double DAILYAMT, double HOURLYAMT, double CV_AMT_EE, double CV_AMT_ER, double FREQUENCY, bool TRIAL_RUN, string BATCH_GROUP)
    {
      char CTRIAL_RUN = 'F';
      if (TRIAL_RUN)
        CTRIAL_RUN = 'T';

      Library Library = new Library();
      // When the object's foreign and local currency codes are both set, they replace the
      // arguments, so the FCURR_CODE tests below see the object's values.
      if (F_CURR_CODE.Trim() != string.Empty && LOCAL_CURR_CODE.Trim() != string.Empty)
      {
        SCURR_CODE = LOCAL_CURR_CODE;
        FCURR_CODE = F_CURR_CODE;
        EXCHANGE_RATE = NEXRATE_LOCAL;
      }

      // A CPF_WAGE line with no employee or employer amount also gets no foreign amount on that
      // side.
      if ((PAYCODE.Trim() == "CPF_WAGE") && (AMT_EE == 0))
        FAMOUNT_EE = 0;
      if ((PAYCODE.Trim() == "CPF_WAGE") && (AMT_ER == 0))
        FAMOUNT_ER = 0;

      DataAccess._P_HTRX P_HTRXObj = new DataAccess._P_HTRX(CONNECTIONS, TRANSACTIONS);
      if (P_HTRXObj.LoadByKey(PERIOD, CYCLE, EMPCODE, PAYCODE, CTRIAL_RUN))
      {
        P_HTRXObj.PERIOD = PERIOD;
        P_HTRXObj.CYCLE = CYCLE;
        P_HTRXObj.EMPCODE = EMPCODE;
        P_HTRXObj.PAYCODE = PAYCODE;
        //to make basic allowance set no as 116
        // Weekly Basic Allowance NO is 116, while in Import Transaction Basic Allowance NO is 117
        if (WEEKLY_PAYROLL_CUSTOM == "1" && P_HTRXObj.PAYCODE.Trim() == "BASIC" && P_HTRXObj.NO == 116)
        {
          // A stored weekly BASIC row numbered 116 is overwritten only for a positive amount;
          // otherwise the method returns without saving, and the row stays as it was.
          if (AMT_EE > 0)
          {
            P_HTRXObj.AMT_EE = AMT_EE;
            P_HTRXObj.NO = P_HTRXObj.NO;
          }
          else
          {
            P_HTRXObj = null;
            return;
          }
        }
        else
        {
          // A weekly BASIC row whose stored amount is 0 gets frequency 0, and the local FREQUENCY
          // is zeroed so the later assignment keeps it.
          if (WEEKLY_PAYROLL_CUSTOM == "1" && P_HTRXObj.PAYCODE.Trim() == "BASIC" && P_HTRXObj.AMT_EE == 0)
          {
            P_HTRXObj.FREQUENCY = 0;
            FREQUENCY = 0;
          }

          // A negative NO keeps the stored line number.
          P_HTRXObj.NO = NO >= 0 ? NO : P_HTRXObj.NO;
        }

        // Rounds to 8 places and then to 2, applied to the absolute value with the sign restored.
        P_HTRXObj.AMT_EE = AMT_EE < 0 ? Library.FltRound(Library.FltRound(Math.Abs(AMT_EE), 8), 2) * -1 : Library.FltRound(Library.FltRound(AMT_EE, 8), 2);
        P_HTRXObj.AMT_ER = AMT_ER < 0 ? Library.FltRound(Library.FltRound(Math.Abs(AMT_ER), 8), 2) * -1 : Library.FltRound(Library.FltRound(AMT_ER, 8), 2);
        P_HTRXObj.DEPARTMENT = ((DEPARTMENT != "" && (DEPARTMENT != null)) ? DEPARTMENT : "NONE");
        P_HTRXObj.COSTCENTER = ((COSTCENTER != "" && (COSTCENTER != null)) ? COSTCENTER : "NONE");
        P_HTRXObj.CATEGORY = ((CATEGORY != "" && (CATEGORY != null)) ? CATEGORY : "NONE");
        P_HTRXObj.COMPANY = ((COMPANY != "" && (COMPANY != null)) ? COMPANY : "NONE");
        P_HTRXObj.CPFREFERENCE = CPFREFERENCE != "" ? CPFREFERENCE : P_HTRXObj.CPFREFERENCE;
        P_HTRXObj.CPFTYPE = CPFTYPE != "" ? CPFTYPE : P_HTRXObj.CPFTYPE;
        P_HTRXObj.SCURR_CODE = SCURR_CODE != "" ? SCURR_CODE : P_HTRXObj.SCURR_CODE;
        P_HTRXObj.FCURR_CODE = FCURR_CODE != "" ? FCURR_CODE : P_HTRXObj.FCURR_CODE;
        P_HTRXObj.EXCHANGE_RATE = EXCHANGE_RATE >= 0 ? EXCHANGE_RATE : P_HTRXObj.EXCHANGE_RATE;
        P_HTRXObj.FAMOUNT_EE = FAMOUNT_EE >= 0 ? FAMOUNT_EE : P_HTRXObj.FAMOUNT_EE;
        P_HTRXObj.FAMOUNT_ER = FAMOUNT_ER >= 0 ? FAMOUNT_ER : P_HTRXObj.FAMOUNT_ER;
        P_HTRXObj.RATE = RATE >= 0 ? RATE : P_HTRXObj.RATE;
        P_HTRXObj.FREQUENCY = FREQUENCY >= 0 ? FREQUENCY : P_HTRXObj.FREQUENCY;
        P_HTRXObj.FACTOR = FACTOR >= 0 ? FACTOR : P_HTRXObj.FACTOR;
        P_HTRXObj.OT_TYPE = OT_TYPE != "" ? OT_TYPE : P_HTRXObj.OT_TYPE;
        P_HTRXObj.DESCR = DESCR != "" ? DESCR : P_HTRXObj.DESCR;
        P_HTRXObj.DAY = DAY >= 0 ? DAY : P_HTRXObj.DAY;
        P_HTRXObj.HOUR = HOUR >= 0 ? HOUR : P_HTRXObj.HOUR;
        P_HTRXObj.HOURLYRATE = HOURLYRATE >= 0 ? HOURLYRATE : P_HTRXObj.HOURLYRATE;
        P_HTRXObj.DAILYRATE = DAILYRATE >= 0 ? DAILYRATE : P_HTRXObj.DAILYRATE;
        P_HTRXObj.DAILYAMT = DAILYAMT >= 0 ? DAILYAMT : P_HTRXObj.DAILYAMT;
        P_HTRXObj.HOURLYAMT = HOURLYAMT >= 0 ? HOURLYAMT : P_HTRXObj.HOURLYAMT;

        // The exchange rate is 1 unless FCURR_CODE and the local code are both set and differ, in
        // which case NEXRATE_LOCAL applies; the pay-code rules below may replace it.
        if (FCURR_CODE.Trim() != string.Empty && LOCAL_CURR_CODE.Trim() != string.Empty)
        {
          if (String.IsNullOrEmpty(FCURR_CODE))
            P_HTRXObj.EXCHANGE_RATE = 1;
          else if (LOCAL_CURR_CODE.Trim() == FCURR_CODE.Trim())
            P_HTRXObj.EXCHANGE_RATE = 1;
          else
            P_HTRXObj.EXCHANGE_RATE = NEXRATE_LOCAL;
        }
        else
        {
          P_HTRXObj.EXCHANGE_RATE = 1;
        }

        // The source currency starts as F_CURR_CODE; the statutory and Malaysian code groups below
        // switch it to LOCAL_CURR_CODE.
        P_HTRXObj.SCURR_CODE = F_CURR_CODE;
        if (FCURR_CODE.Trim() != string.Empty && LOCAL_CURR_CODE.Trim() != string.Empty)
        {
          // For TOTAL_CPF, CPFEMP, SDF, FWL, VOLCPF and ANLV_BAL the amount is already local: the
          // foreign amount is amount times NEXRATE, and the converted amount is the amount itself.
          if ((PAYCODE.Trim() == "TOTAL_CPF") ||
              (PAYCODE.Trim() == "CPFEMP") ||
              (PAYCODE.Trim() == "SDF") ||
              (PAYCODE.Trim() == "FWL") ||
              (PAYCODE == "VOLCPF") || (PAYCODE == "ANLV_BAL"))
          {
            P_HTRXObj.FAMOUNT_EE = P_HTRXObj.AMT_EE * NEXRATE;
            P_HTRXObj.FAMOUNT_ER = P_HTRXObj.AMT_ER * NEXRATE;
            P_HTRXObj.CV_AMT_EE = P_HTRXObj.AMT_EE;
            P_HTRXObj.CV_AMT_ER = P_HTRXObj.AMT_ER;
            P_HTRXObj.EXCHANGE_RATE = NEXRATE;
            P_HTRXObj.SCURR_CODE = LOCAL_CURR_CODE;
          }
          else if (COUNTRY == "MALAYSIA" && ((PAYCODE.Trim() == "EIS_EMP") ||
                                      (PAYCODE.Trim() == "SOCSO_EMP") ||
                                      (PAYCODE.Trim() == "EPF_EMP") || (PAYCODE.Trim() == "HRD") ||
                                      (PAYCODE.Trim() == "TOTAL_TAX_WAGE") ||
                                      (PAYCODE.Trim() == "PCB_YT_WAGE") ||
                                      (PAYCODE.Trim() == "PCB_Y1_WAGE")))
          {
            // Malaysian statutory codes divide by NEXRATE_LOCAL instead: an amount of 100 at rate
            // 3 becomes 100 / 3 before the two-place rounding below, while the converted amount
            // stays 100.
            P_HTRXObj.FAMOUNT_EE = P_HTRXObj.AMT_EE / NEXRATE_LOCAL;
            P_HTRXObj.FAMOUNT_ER = P_HTRXObj.AMT_ER / NEXRATE_LOCAL;
            P_HTRXObj.CV_AMT_EE = P_HTRXObj.AMT_EE;
            P_HTRXObj.CV_AMT_ER = P_HTRXObj.AMT_ER;
            P_HTRXObj.EXCHANGE_RATE = NEXRATE_LOCAL;
            P_HTRXObj.SCURR_CODE = LOCAL_CURR_CODE;
          }
          else
          {
            // All other codes set the foreign amount to the amount, except CPF_WAGE and the
            // Malaysian wage codes, which keep the FAMOUNT_EE passed in. They convert at
            // NEXRATE_LOCAL, so 100 at rate 3 gives a converted 300.
            if (PAYCODE.Trim() == "CPF_WAGE" || (COUNTRY == "MALAYSIA" && ((PAYCODE.Trim() == "EIS_WAGE") || (PAYCODE.Trim() == "SOCSO_WAGE") || (PAYCODE.Trim() == "EPF_WAGE"))))
              P_HTRXObj.FAMOUNT_EE = FAMOUNT_EE;
            else
              P_HTRXObj.FAMOUNT_EE = P_HTRXObj.AMT_EE;

            P_HTRXObj.FAMOUNT_ER = P_HTRXObj.AMT_ER;
            P_HTRXObj.CV_AMT_EE = P_HTRXObj.AMT_EE * NEXRATE_LOCAL;
            P_HTRXObj.CV_AMT_ER = P_HTRXObj.AMT_ER * NEXRATE_LOCAL;
          }
        }
        else
        {
          // Without both currency codes, the foreign amounts equal the amounts, and the converted
          // amounts come from the arguments, with negatives keeping the stored value.
          P_HTRXObj.FAMOUNT_EE = P_HTRXObj.AMT_EE;
          P_HTRXObj.FAMOUNT_ER = P_HTRXObj.AMT_ER;
          P_HTRXObj.CV_AMT_EE = CV_AMT_EE >= 0 ? CV_AMT_EE : P_HTRXObj.CV_AMT_EE;
          P_HTRXObj.CV_AMT_ER = CV_AMT_ER >= 0 ? CV_AMT_ER : P_HTRXObj.CV_AMT_ER;
        }

        P_HTRXObj.CV_AMT_EE = P_HTRXObj.CV_AMT_EE < 0 ? Library.FltRound(Library.FltRound(Math.Abs(P_HTRXObj.CV_AMT_EE), 8), 2) * -1 : Library.FltRound(Library.FltRound(P_HTRXObj.CV_AMT_EE, 8), 2);
        P_HTRXObj.CV_AMT_ER = P_HTRXObj.CV_AMT_ER < 0 ? Library.FltRound(Library.FltRound(Math.Abs(P_HTRXObj.CV_AMT_ER), 8), 2) * -1 : Library.FltRound(Library.FltRound(P_HTRXObj.CV_AMT_ER, 8), 2);

        P_HTRXObj.FAMOUNT_EE = P_HTRXObj.FAMOUNT_EE < 0 ? Library.FltRound(Library.FltRound(Math.Abs(P_HTRXObj.FAMOUNT_EE), 8), 2) * -1 : Library.FltRound(Library.FltRound(P_HTRXObj.FAMOUNT_EE, 8), 2);
        P_HTRXObj.FAMOUNT_ER = P_HTRXObj.FAMOUNT_ER < 0 ? Library.FltRound(Library.FltRound(Math.Abs(P_HTRXObj.FAMOUNT_ER), 8), 2) * -1 : Library.FltRound(Library.FltRound(P_HTRXObj.FAMOUNT_ER, 8), 2);

        // BASIC lines end with exchange rate 1, overriding every currency rule above.
        if (PAYCODE == "BASIC")
          P_HTRXObj.EXCHANGE_RATE = 1;

        P_HTRXObj.ID = P_HTRXObj.ID;

        if (TRIAL_RUN)
          P_HTRXObj.TRIAL_RUN = "T";
        else
          P_HTRXObj.TRIAL_RUN = "F";

        P_HTRXObj.BATCH_GROUP = BATCH_GROUP;
        // Each line written here is tagged WAGES and carries the trial flag as T or F text.
        P_HTRXObj.TRANSTYPE = "WAGES";
        P_HTRXObj.Save();
      }
      else
      {
        //insert basic allowance no as 116
        if (WEEKLY_PAYROLL_CUSTOM == "1" && !Is_Found_Basic && (PAYCODE.Trim() == "BASIC"))
        {
          // On the insert path under the weekly customization, a first BASIC line is numbered 116
          // whatever NO was passed.
          NO = 116;
        }
        P_HTRXObj.AddNew();
        P_HTRXObj.PERIOD = PERIOD;
        P_HTRXObj.CYCLE = CYCLE;
        P_HTRXObj.EMPCODE = EMPCODE;
        P_HTRXObj.PAYCODE = PAYCODE;
        P_HTRXObj.NO = NO;
        // The insert path rounds straight to 2 places, without the 8-place step used on update.
        P_HTRXObj.AMT_EE = AMT_EE < 0 ? Library.FltRound(Math.Abs(AMT_EE), 2) * -1 : Library.FltRound(AMT_EE, 2);
        P_HTRXObj.AMT_ER = AMT_ER < 0 ? Library.FltRound(Math.Abs(AMT_ER), 2) * -1 : Library.FltRound(AMT_ER, 2);
        P_HTRXObj.DEPARTMENT = ((DEPARTMENT != null && DEPARTMENT != "") ? DEPARTMENT : "NONE");
        P_HTRXObj.COSTCENTER = ((COSTCENTER != null && COSTCENTER != "") ? COSTCENTER : "NONE");
        P_HTRXObj.CATEGORY = ((CATEGORY != null && CATEGORY != "") ? CATEGORY : "NONE");
        P_HTRXObj.COMPANY = ((COMPANY != null && COMPANY != "") ? COMPANY : "NONE");
        P_HTRXObj.CPFREFERENCE = CPFREFERENCE;
        P_HTRXObj.CPFTYPE = CPFTYPE;
        P_HTRXObj.SCURR_CODE = SCURR_CODE;
        P_HTRXObj.FCURR_CODE = FCURR_CODE;
        P_HTRXObj.EXCHANGE_RATE = EXCHANGE_RATE >= 0 ? EXCHANGE_RATE : 0;
        P_HTRXObj.FAMOUNT_EE = FAMOUNT_EE >= 0 ? FAMOUNT_EE : 0;
        P_HTRXObj.FAMOUNT_ER = FAMOUNT_ER >= 0 ? FAMOUNT_ER : 0;
        P_HTRXObj.RATE = RATE >= 0 ? RATE : 0;
        P_HTRXObj.FREQUENCY = FREQUENCY >= 0 ? FREQUENCY : 0;
        P_HTRXObj.FACTOR = FACTOR >= 0 ? FACTOR : 0;
        P_HTRXObj.OT_TYPE = OT_TYPE;
        P_HTRXObj.DESCR = DESCR;
        P_HTRXObj.DAY = DAY >= 0 ? DAY : 0;
        P_HTRXObj.HOUR = HOUR >= 0 ? HOUR : 0;
        P_HTRXObj.HOURLYRATE = HOURLYRATE >= 0 ? HOURLYRATE : 0;
        P_HTRXObj.DAILYRATE = DAILYRATE >= 0 ? DAILYRATE : 0;
        P_HTRXObj.DAILYAMT = DAILYAMT >= 0 ? DAILYAMT : 0;
        P_HTRXObj.HOURLYAMT = HOURLYAMT >= 0 ? HOURLYAMT : 0;

        if (FCURR_CODE.Trim() != string.Empty && LOCAL_CURR_CODE.Trim() != string.Empty)
        {
          if (String.IsNullOrEmpty(FCURR_CODE))
            P_HTRXObj.EXCHANGE_RATE = 1;
          else if (LOCAL_CURR_CODE.Trim() == FCURR_CODE.Trim())
            P_HTRXObj.EXCHANGE_RATE = 1;
          else
            P_HTRXObj.EXCHANGE_RATE = NEXRATE_LOCAL;
        }
        else
        {
          P_HTRXObj.EXCHANGE_RATE = 1;
        }

        P_HTRXObj.SCURR_CODE = F_CURR_CODE;
        if (FCURR_CODE.Trim() != string.Empty && LOCAL_CURR_CODE.Trim() != string.Empty)
        {
          if ((PAYCODE.Trim() == "TOTAL_CPF") ||
              (PAYCODE.Trim() == "CPFEMP") ||
              (PAYCODE.Trim() == "SDF") ||
              (PAYCODE.Trim() == "FWL") ||
              (PAYCODE == "VOLCPF") || (PAYCODE == "ANLV_BAL"))
          {
            P_HTRXObj.FAMOUNT_EE = P_HTRXObj.AMT_EE * NEXRATE;
            P_HTRXObj.FAMOUNT_ER = P_HTRXObj.AMT_ER * NEXRATE;
            P_HTRXObj.CV_AMT_EE = P_HTRXObj.AMT_EE;
            P_HTRXObj.CV_AMT_ER = P_HTRXObj.AMT_ER;
            P_HTRXObj.EXCHANGE_RATE = NEXRATE;
            P_HTRXObj.SCURR_CODE = LOCAL_CURR_CODE;
          }
          else if (COUNTRY == "MALAYSIA" && ((PAYCODE.Trim() == "EIS_EMP") ||
                                      (PAYCODE.Trim() == "SOCSO_EMP") ||
                                      (PAYCODE.Trim() == "EPF_EMP") || (PAYCODE.Trim() == "HRD") ||
                                      (PAYCODE.Trim() == "TOTAL_TAX_WAGE") ||
                                      (PAYCODE.Trim() == "PCB_YT_WAGE") ||
                                      (PAYCODE.Trim() == "PCB_Y1_WAGE")))
          {
            P_HTRXObj.FAMOUNT_EE = P_HTRXObj.AMT_EE / NEXRATE_LOCAL;
            P_HTRXObj.FAMOUNT_ER = P_HTRXObj.AMT_ER / NEXRATE_LOCAL;
            P_HTRXObj.CV_AMT_EE = P_HTRXObj.AMT_EE;
            P_HTRXObj.CV_AMT_ER = P_HTRXObj.AMT_ER;
            P_HTRXObj.EXCHANGE_RATE = NEXRATE_LOCAL;
            P_HTRXObj.SCURR_CODE = LOCAL_CURR_CODE;
          }
          else
          {
            if (PAYCODE.Trim() == "CPF_WAGE" || (COUNTRY == "MALAYSIA" && ((PAYCODE.Trim() == "EIS_WAGE") || (PAYCODE.Trim() == "SOCSO_WAGE") || (PAYCODE.Trim() == "EPF_WAGE"))))
              P_HTRXObj.FAMOUNT_EE = FAMOUNT_EE;
            else
              P_HTRXObj.FAMOUNT_EE = P_HTRXObj.AMT_EE;
            P_HTRXObj.FAMOUNT_ER = P_HTRXObj.AMT_ER;
            P_HTRXObj.CV_AMT_EE = P_HTRXObj.AMT_EE * NEXRATE_LOCAL;
            P_HTRXObj.CV_AMT_ER = P_HTRXObj.AMT_ER * NEXRATE_LOCAL;
          }
        }
        else
        {
          P_HTRXObj.FAMOUNT_EE = P_HTRXObj.AMT_EE;
          P_HTRXObj.FAMOUNT_ER = P_HTRXObj.AMT_ER;
          // On insert there is no stored converted amount to keep, so a negative CV argument
          // leaves the new row's value untouched.
          P_HTRXObj.CV_AMT_EE = CV_AMT_EE >= 0 ? CV_AMT_EE : P_HTRXObj.CV_AMT_EE;
          P_HTRXObj.CV_AMT_ER = CV_AMT_ER >= 0 ? CV_AMT_ER : P_HTRXObj.CV_AMT_ER;
        }

        P_HTRXObj.CV_AMT_EE = P_HTRXObj.CV_AMT_EE < 0 ? Library.FltRound(Math.Abs(P_HTRXObj.CV_AMT_EE), 2) * -1 : Library.FltRound(P_HTRXObj.CV_AMT_EE, 2);
        P_HTRXObj.CV_AMT_ER = P_HTRXObj.CV_AMT_ER < 0 ? Library.FltRound(Math.Abs(P_HTRXObj.CV_AMT_ER), 2) * -1 : Library.FltRound(P_HTRXObj.CV_AMT_ER, 2);

        P_HTRXObj.FAMOUNT_EE = P_HTRXObj.FAMOUNT_EE < 0 ? Library.FltRound(Math.Abs(P_HTRXObj.FAMOUNT_EE), 2) * -1 : Library.FltRound(P_HTRXObj.FAMOUNT_EE, 2);
        P_HTRXObj.FAMOUNT_ER = P_HTRXObj.FAMOUNT_ER < 0 ? Library.FltRound(Math.Abs(P_HTRXObj.FAMOUNT_ER), 2) * -1 : Library.FltRound(P_HTRXObj.FAMOUNT_ER, 2);

        if (PAYCODE == "BASIC")
          P_HTRXObj.EXCHANGE_RATE = 1;

        if (TRIAL_RUN)
          P_HTRXObj.TRIAL_RUN = "T";
        else
          P_HTRXObj.TRIAL_RUN = "F";

        P_HTRXObj.BATCH_GROUP = BATCH_GROUP;
        P_HTRXObj.TRANSTYPE = "WAGES";
        P_HTRXObj.Save();
      }

      P_HTRXObj = null;

    }

    /// <summary>
    /// Changes only the converted employee amount of an existing line through SavePhtrxCVAmt; when
    /// no line matches, nothing is inserted.
    /// </summary>
    public void UpdateCVWages(string PERIOD, string CYCLE, string EMPCODE, string PAYCODE, double CV_AMT_EE, bool TRIAL_RUN)
    {
      char CTRIAL_RUN = 'F';
      if (TRIAL_RUN)
        CTRIAL_RUN = 'T';

      Library Library = new Library();
      DataAccess._P_HTRX P_HTRXObj = new DataAccess._P_HTRX(CONNECTIONS, TRANSACTIONS);
      //CV only use when credit debit / calculation created in central solution
      if (P_HTRXObj.LoadByKey(PERIOD, CYCLE, EMPCODE, PAYCODE, CTRIAL_RUN))
      {
        P_HTRXObj.SavePhtrxCVAmt(PERIOD, CYCLE, EMPCODE, PAYCODE, CV_AMT_EE);
      }
      P_HTRXObj = null;

    }

    /// <summary>
    /// Returns the OW limit that GetCPFParameter uses from the 201601 band on. Periods are compared
    /// as yyyyMM integers, each later band raising the limit, and anything before the first band
    /// listed here gets 6000. A non-numeric period throws FormatException.
    /// </summary>
    private int GetOWWAGELIMIT(string Period)
    {
      int OWWAGELIMIT = 0;
      if (Convert.ToInt32(Period) >= Convert.ToInt32("202309") && Convert.ToInt32(Period) <= Convert.ToInt32("202312"))
      {
        OWWAGELIMIT = 6300;
      }
      else if (Convert.ToInt32(Period) >= Convert.ToInt32("202401") && Convert.ToInt32(Period) <= Convert.ToInt32("202412"))
      {
        OWWAGELIMIT = 6800;
      }
      else if (Convert.ToInt32(Period) >= Convert.ToInt32("202501") && Convert.ToInt32(Period) <= Convert.ToInt32("202512"))
      {
        OWWAGELIMIT = 7400;
      }
      else if (Convert.ToInt32(Period) >= Convert.ToInt32("202601"))
      {
        OWWAGELIMIT = 8000;
      }
      else
      {
        OWWAGELIMIT = 6000;
      }

      return OWWAGELIMIT;
    }

    // CPF LIMIT changes
    public double GetCPFParameter(string CPFPERIOD, string CPARAM)
    {
      // Returns the CPF figure named by CPARAM for a yyyyMM period. Each parameter tests its bands
      // newest first with greater-or-equal checks, so each check catches every period up to the
      // band tested before it, and year-only tests read the first four characters. An unknown
      // CPARAM logs a MESSAGELOG entry and returns 0, as does a period no band covers.
      double GetCPFParameter = 0;

      if (CPARAM == "OWLIMITGOV")
      {
        if (int.Parse(CPFPERIOD) >= int.Parse("201601"))
        {
          GetCPFParameter = GetOWWAGELIMIT(CPFPERIOD);
        }
        else if (int.Parse(CPFPERIOD) >= int.Parse("201109"))
        {
          GetCPFParameter = 5500;
        }
        else if (int.Parse(CPFPERIOD) <= int.Parse("200312"))
        {
          GetCPFParameter = 7000;
        }
        else if (CPFPERIOD.Substring(0, 4) == "2004")
        {
          GetCPFParameter = 6000;
        }
        else if (CPFPERIOD.Substring(0, 4) == "2005")
        {
          GetCPFParameter = 5500;
        }
        else if (int.Parse(CPFPERIOD.Substring(0, 4)) >= int.Parse("2006"))
        {
          GetCPFParameter = 5000;
        }
      }
      else if (CPARAM == "OWLIMIT")
      {
        if (int.Parse(CPFPERIOD) >= int.Parse("201601"))
        {
          GetCPFParameter = GetOWWAGELIMIT(CPFPERIOD);
        }
        else if (int.Parse(CPFPERIOD) >= int.Parse("201109"))
        {
          GetCPFParameter = 5000;
        }
        else if (int.Parse(CPFPERIOD) <= int.Parse("200312"))
        {
          GetCPFParameter = 6000;
        }
        else if (CPFPERIOD.Substring(0, 4) == "2004")
        {
          GetCPFParameter = 5500;
        }
        else if (CPFPERIOD.Substring(0, 4) == "2005")
        {
          GetCPFParameter = 5000;
        }
        else if (int.Parse(CPFPERIOD.Substring(0, 4)) >= int.Parse("2006"))
        {
          GetCPFParameter = 4500;
        }
      }
      else if (CPARAM == "OWAW")
      {
        // In the OWAW window from 201109 to 201112 the figure depends on the employee: 79333 if
        // not terminated, 76500 if terminated with a recorded last payment month before 201109,
        // and 79333 in any other case.
        if (int.Parse(CPFPERIOD) >= int.Parse("201109") && int.Parse(CPFPERIOD) <= int.Parse("201112"))
        {
          string LASTPDMTH = LAST_PAYMENT_DATE.Year.ToString() + LAST_PAYMENT_DATE.Month.ToString().PadLeft(2, '0');
          if (TERMINATION_DATE == DateTime.Parse("01/01/1900"))
          {
            GetCPFParameter = 79333;
          }
          else if (LAST_PAYMENT_DATE != DateTime.Parse("01/01/1900") && Convert.ToInt32(LASTPDMTH) < Convert.ToInt32("201109"))
          {
            GetCPFParameter = 76500;
          }
          else
          {
            GetCPFParameter = 79333;
          }
        }
        else if (int.Parse(CPFPERIOD) >= int.Parse("201601"))
        {
          GetCPFParameter = 102000;
        }
        else if (int.Parse(CPFPERIOD) >= int.Parse("201201"))
        {
          GetCPFParameter = 85000;
        }
        else if (int.Parse(CPFPERIOD) <= int.Parse("200312"))
        {
          GetCPFParameter = 100000;
        }
        else if (CPFPERIOD.Substring(0, 4) == "2004")
        {
          GetCPFParameter = 93500;
        }
        else if (CPFPERIOD.Substring(0, 4) == "2005")
        {
          GetCPFParameter = 85000;
        }
        else if (int.Parse(CPFPERIOD.Substring(0, 4)) >= int.Parse("2006"))
        {
          GetCPFParameter = 76500;
        }
      }
      else if (CPARAM == "OW")
      {
        // The OW bands from 202301 are tested first, and the short window from 201109 to 201112
        // comes before the open-ended 201201 test, which then catches every remaining period up to
        // 202212.
        if (int.Parse(CPFPERIOD) >= int.Parse("202301") && int.Parse(CPFPERIOD) <= int.Parse("202312"))
        {
          GetCPFParameter = 73200;
        }
        else if (int.Parse(CPFPERIOD) >= int.Parse("202401") && int.Parse(CPFPERIOD) <= int.Parse("202412"))
        {
          GetCPFParameter = 81600;
        }
        else if (int.Parse(CPFPERIOD) >= int.Parse("202501") && int.Parse(CPFPERIOD) <= int.Parse("202512"))
        {
          GetCPFParameter = 88800;
        }
        else if (int.Parse(CPFPERIOD) >= int.Parse("202601"))
        {
          GetCPFParameter = 96000;
        }

        else if (int.Parse(CPFPERIOD) >= int.Parse("201109") && int.Parse(CPFPERIOD) <= int.Parse("201112"))
        {
          GetCPFParameter = 23333;
        }
        else if (int.Parse(CPFPERIOD) >= int.Parse("201201"))
        {
          GetCPFParameter = 60000;
        }
        else if (int.Parse(CPFPERIOD) <= int.Parse("200312"))
        {
          GetCPFParameter = 72000;
        }
        else if (CPFPERIOD.Substring(0, 4) == "2004")
        {
          GetCPFParameter = 66000;
        }
        else if (CPFPERIOD.Substring(0, 4) == "2005")
        {
          GetCPFParameter = 60000;
        }
        else if (int.Parse(CPFPERIOD.Substring(0, 4)) >= int.Parse("2006"))
        {
          GetCPFParameter = 54000;
        }
      }
      else if (CPARAM == "PERCENT")
      {
        // PERCENT gives 40 up to 200312, 33 for year 2004, and 30 from 2005 on.
        if (int.Parse(CPFPERIOD) <= int.Parse("200312"))
        {
          GetCPFParameter = 40;
        }
        else if (CPFPERIOD.Substring(0, 4) == "2004")
        {
          GetCPFParameter = 33;
        }
        else if (int.Parse(CPFPERIOD.Substring(0, 4)) >= int.Parse("2005"))
        {
          GetCPFParameter = 30;
        }
      }
      else
      {
        // Log all messages to MESSAGELOG table
        BusinessLogic.MESSAGELOG MESSAGELOGObj = new BusinessLogic.MESSAGELOG(CONNECTIONS, TRANSACTIONS);
        MESSAGELOGObj.LogThis("INVALID CPF PARAMETER: " + CPARAM + " @ GETCPFPARAMETER() - CPF.CS",
                                  (int)(Lorrerex.PayrollCore.eMessageCode.InvalidCPFParam), "CPF.CS", PERIOD, CYCLE, "SYSTEM", "PROCESS");
        MESSAGELOGObj = null;
      }

      return GetCPFParameter;
    }
    #endregion
    #region PRIVATE METHODS
    /// <summary>
    /// Used for the DISTINCT function which doesn't exist in ADO.Net
    /// </summary>
    /// <param name="dt"></param>
    /// <param name="columnNames"></param>
    /// <param name="sumColumnNames">Use "sumColumnNames" parameter to indicate which fields to calculate to Sum.</param>
    /// <returns></returns>
    public DataTable DistinctColumns(DataTable dt, List<string> columnNames = null, List<string> sumColumnNames = null)
    {
      // Returns the distinct rows of dt over columnNames (by default every column not in
      // sumColumnNames), adding each listed sum column that exists in dt, filled with its sum over
      // the matching source rows. Rows (A, 10), (A, 5) and (B, 2) summed on the second column give
      // (A, 15) and (B, 2). String cells in dt itself are first trimmed at the end, so the
      // caller's table changes and "A " groups with A.
      bool blnSumCols = (sumColumnNames != null && sumColumnNames.Count > 0);

      if (columnNames == null)
      {
        columnNames = new List<string>();

        foreach (DataColumn column in dt.Columns)
        {
          if (blnSumCols)
          {
            if (!sumColumnNames.Contains(column.ColumnName.Trim()))
              columnNames.Add(column.ColumnName.Trim());
          }
          else
          {
            columnNames.Add(column.ColumnName.Trim());
          }
        }
      }

      if (dt != null)
      {
        //Remove empty character ' ' from varchar fields.
        for (int i = 0; i < dt.Rows.Count; i++)
        {
          for (int j = 0; j < dt.Columns.Count; j++)
          {
            if (dt.Columns[j].DataType == typeof(System.String))
              dt.Rows[i][j] = dt.Rows[i][j].ToString().TrimEnd();
          }
        }
      }

      // The copy is taken after trimming, so the distinct and sum steps work on trimmed values.
      DataTable dtCopy = dt.Copy();

      if (blnSumCols)
      {
        List<string> validSumColumnNames = new List<string>();
        foreach (string sumColName in sumColumnNames)
        {
          // Sum columns missing from dt are dropped without an error.
          if (dt.Columns.Contains(sumColName))
            validSumColumnNames.Add(sumColName);
        }

        DataTable dtNew = new DataView(dtCopy).ToTable(true, columnNames.ToArray());
        //Add Sum Columns
        foreach (string sumColName in validSumColumnNames)
        {
          DataColumn column = new DataColumn(dtCopy.Columns[sumColName].ColumnName)
          {
            DataType = dtCopy.Columns[sumColName].DataType
          };
          dtNew.Columns.Add(column);
        }

        //Add Sum Data to column
        foreach (DataRow dtRow in dtNew.Rows)
        {
          string selectRow = "";
          foreach (string colName in columnNames)
          {
            string rowItem = "";

            // Builds a DataTable filter for the row: strings are quoted with apostrophes doubled,
            // dates written as yyyy-MM-dd, empty non-string values tested with is null, and
            // numbers written as they print.
            if (dtNew.Columns[colName].DataType == typeof(string)) //String
              rowItem = colName + " = '" + dtRow[colName].ToString().Trim().Replace("'", "''") + "' ";
            else if (dtNew.Columns[colName].DataType == typeof(DateTime))
            {
              rowItem = colName + " = '" + Convert.ToDateTime(dtRow[colName]).ToString("yyyy-MM-dd") + "' ";
            }
            else
            {
              if (dtRow[colName].ToString().Trim() == "")
                rowItem = colName + " is null ";
              else
                rowItem = colName + " = " + dtRow[colName].ToString().Trim() + " ";
            }

            if (string.IsNullOrEmpty(selectRow))
              selectRow = rowItem;
            else
              selectRow = selectRow + " AND " + rowItem;
          }

          foreach (string sumColName in validSumColumnNames)
          {
            // Compute sums the column over the copy's rows that match the filter; when no row
            // matches, the result is DBNull.
            object writeValue = dtCopy.Compute("Sum(" + sumColName + ")", selectRow);
            dtRow[sumColName] = writeValue;
          }
        }
        dtCopy.Dispose();
        return dtNew;
      }
      else
      {
        DataTable dtNew = new DataView(dtCopy).ToTable(true, columnNames.ToArray());
        dtCopy.Dispose();
        return dtNew;
      }
    }
    #endregion
  }
}
