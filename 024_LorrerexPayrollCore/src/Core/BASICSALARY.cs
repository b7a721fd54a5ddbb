/*
 * Works out and records one employee's BASIC pay line for one payroll period and cycle. Callers
 * first fill the public properties (period dates, staff-type flags, salaries, half-month day
 * counts, formula codes) and set Com and Lib, then call GeneratePayTransaction or
 * ReconcileTransaction. These either reuse a stored BASIC row, take a script value, or compute
 * through GetEmployeeBasic. GetEmployeeBasic picks one proration path (mid-month increment, hire,
 * termination, full-month increment, or ordinary cycle pay). Each path reads career rows through
 * _EMP_PROS and the other half's stored row through _P_HTRX, then passes the amount to
 * Com.UpdateWages. Helpers share and overwrite fields such as MODIFYBASESALARY, DAYSWORKPERMONTH
 * and FREQUENCY, so the order of calls decides the result.
 */
using System;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;
using System.Data.SqlClient;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using Lorrerex.PayrollScript.Core;

namespace Lorrerex.PayrollCore.Core
{
    #region BasicSalObj
    /// <summary>
    /// One instance holds the inputs and intermediate results for a single employee run. Almost
    /// every method reads and rewrites the same fields, so a value left by one call (for example
    /// DAYSWORKPERMONTH, SALTYPE, PERCENT_AMT or the CAREERINCDATE slots) feeds the next call.
    /// </summary>
    public class BASICSALARY
    {
        /// <summary>
        /// Connection handed to every _P_HTRX, _EMP_PROS, _PGRP_TRX, _EMPSERV, _NPVP and
        /// SCRIPT_MAIN object this class creates, so every lookup runs on the caller's connection.
        /// </summary>
        public IDbConnection CONNECTIONS;

        /// <summary>
        /// Transaction passed alongside CONNECTIONS to every data object, so reads and the writes
        /// made through Com.UpdateWages share the caller's transaction.
        /// </summary>
        public IDbTransaction TRANSACTIONS;
        #region Variable Declaration

        /// <summary>
        /// Statutory wage bases kept as plain doubles that start at zero; the methods below do not
        /// compute them.
        /// </summary>
        public double EPF_WAGE
        {
            get { return _EPF_WAGE; }
            set { _EPF_WAGE = value; }
        }
        private double _EPF_WAGE = 0.00;
        public double EPFORD_WAGE
        {
            get { return _EPFORD_WAGE; }
            set { _EPFORD_WAGE = value; }
        }
        private double _EPFORD_WAGE = 0.00;
        public double EPFVOL_WAGE
        {
            get { return _EPFVOL_WAGE; }
            set { _EPFVOL_WAGE = value; }
        }
        private double _EPFVOL_WAGE = 0.00;
        public double EPFVOLORD_WAGE
        {
            get { return _EPFVOLORD_WAGE; }
            set { _EPFVOLORD_WAGE = value; }
        }
        private double _EPFVOLORD_WAGE = 0.00;
        public double SOCSO_WAGE
        {
            get { return _SOCSO_WAGE; }
            set { _SOCSO_WAGE = value; }
        }
        private double _SOCSO_WAGE = 0.00;
        public double HRD_WAGE
        {
            get { return _HRD_WAGE; }
            set { _HRD_WAGE = value; }
        }
        private double _HRD_WAGE = 0.00;
        public double PCB_WAGE
        {
            get { return _PCB_WAGE; }
            set { _PCB_WAGE = value; }
        }
        private double _PCB_WAGE = 0.00;
        public double MSO_WAGE
        {
            get { return _MSO_WAGE; }
            set { _MSO_WAGE = value; }
        }
        private double _MSO_WAGE = 0.00;
        public double BONUS_PCB_WAGE
        {
            get { return _BONUS_PCB_WAGE; }
            set { _BONUS_PCB_WAGE = value; }
        }
        private double _BONUS_PCB_WAGE = 0.00;
        public double BONUS_EPF_WAGE
        {
            get { return _BONUS_EPF_WAGE; }
            set { _BONUS_EPF_WAGE = value; }
        }
        private double _BONUS_EPF_WAGE = 0.00;
        public double BONUS_EPFVOL_WAGE
        {
            get { return _BONUS_EPFVOL_WAGE; }
            set { _BONUS_EPFVOL_WAGE = value; }
        }
        private double _BONUS_EPFVOL_WAGE = 0.00;
        /// <summary>
        /// Totals for contributions and wage bases, stored as simple values with zero defaults and
        /// not derived anywhere in this class.
        /// </summary>
        public double NTAXEXEMPTAMT
        {
            get { return _NTAXEXEMPTAMT; }
            set { _NTAXEXEMPTAMT = value; }
        }
        private double _NTAXEXEMPTAMT = 0.00;
        public double TOTAL_EPFEE
        {
            get { return _TOTAL_EPFEE; }
            set { _TOTAL_EPFEE = value; }
        }
        private double _TOTAL_EPFEE = 0.00;
        public double TOTAL_EPFER
        {
            get { return _TOTAL_EPFER; }
            set { _TOTAL_EPFER = value; }
        }
        private double _TOTAL_EPFER = 0;
        public double TOTAL_EPFVOLEE
        {
            get { return _TOTAL_EPFVOLEE; }
            set { _TOTAL_EPFVOLEE = value; }
        }
        private double _TOTAL_EPFVOLEE = 0;
        public double TOTAL_EPFVOLER
        {
            get { return _TOTAL_EPFVOLER; }
            set { _TOTAL_EPFVOLER = value; }
        }
        private double _TOTAL_EPFVOLER = 0;
        public double TOTAL_SOCSOEE
        {
            get { return _TOTAL_SOCSOEE; }
            set { _TOTAL_SOCSOEE = value; }
        }
        private double _TOTAL_SOCSOEE = 0;
        public double TOTAL_SOCSOER
        {
            get { return _TOTAL_SOCSOER; }
            set { _TOTAL_SOCSOER = value; }
        }
        private double _TOTAL_SOCSOER = 0;
        public double TOTAL_HRD
        {
            get { return _TOTAL_HRD; }
            set { _TOTAL_HRD = value; }
        }
        private double _TOTAL_HRD = 0;

        public double TOTAL_EPFWAGE
        {
            get { return _TOTAL_EPFWAGE; }
            set { _TOTAL_EPFWAGE = value; }
        }
        private double _TOTAL_EPFWAGE = 0.00;
        public double TOTAL_SOCSOWAGE
        {
            get { return _TOTAL_SOCSOWAGE; }
            set { _TOTAL_SOCSOWAGE = value; }
        }
        private double _TOTAL_SOCSOWAGE = 0.00;

        /// <summary>
        /// Free-form process type string; no logic in this class branches on it.
        /// </summary>
        public String PROCESSTYPE
        {
            get { return _PROCESSTYPE; }
            set { _PROCESSTYPE = value; }
        }
        private string _PROCESSTYPE;
        /// <summary>
        /// When true, the ordinary-pay branch of GetEmployeeBasic rescales the amount by FREQUENCY,
        /// provided RELOADBASIC is false. For monthly staff it uses FREQUENCY times DAILYRATE; for
        /// the others it scales by FREQUENCY over the day count from GetDayWorkPermonth.
        /// </summary>
        public bool TORMENEX_ENABLED
        {
            get { return _TORMENEX_ENABLED; }
            set { _TORMENEX_ENABLED = value; }
        }
        private bool _TORMENEX_ENABLED;
        /// <summary>
        /// Employer reference passed unchanged into every Com.UpdateWages call made by this class.
        /// </summary>
        public string EMPLOYER_CPF_REF
        {
            get { return _EMPLOYER_CPF_REF; }
            set { _EMPLOYER_CPF_REF = value; }
        }
        private string _EMPLOYER_CPF_REF;
        public double NONCPFWAGE
        {
            get { return _NONCPFWAGE; }
            set { _NONCPFWAGE = value; }
        }
        private double _NONCPFWAGE;
        public double NTSDFWAGE
        {
            get { return _NTSDFWAGE; }
            set { _NTSDFWAGE = value; }
        }
        private double _NTSDFWAGE;
        public double CPFADDITIONALWAGE
        {
            get { return _CPFADDITIONALWAGE; }
            set { _CPFADDITIONALWAGE = value; }
        }
        private double _CPFADDITIONALWAGE;
        public double NTOTALCPFALLW
        {
            get { return _NTOTALCPFALLW; }
            set { _NTOTALCPFALLW = value; }
        }
        private double _NTOTALCPFALLW;
        public double NBONUSUNIONWAGE
        {
            get { return _NBONUSUNIONWAGE; }
            set { _NBONUSUNIONWAGE = value; }
        }
        private double _NBONUSUNIONWAGE;
        public double NUNIONWAGE
        {
            get { return _NUNIONWAGE; }
            set { _NUNIONWAGE = value; }
        }
        private double _NUNIONWAGE;
        /// <summary>
        /// Flags and amounts held for callers; the basic-pay logic here only stores them.
        /// </summary>
        public bool XMONTH_EMPLOYEE
        {
            get { return _XMONTH_EMPLOYEE; }
            set { _XMONTH_EMPLOYEE = value; }
        }
        private bool _XMONTH_EMPLOYEE;
        public bool IS_XMONTH
        {
            get { return _IS_XMONTH; }
            set { _IS_XMONTH = value; }
        }
        private bool _IS_XMONTH;
        /// <summary>
        /// Overwritten in GetBasicSalaryFromCareer with the career row's GROSS_PAY. It is added to
        /// the basic only when MVP9397 or MVP2000 is set.
        /// </summary>
        public double NADJUST
        {
            get { return _NADJUST; }
            set { _NADJUST = value; }
        }
        private double _NADJUST;
        /// <summary>
        /// Set from the career row's MVP_INDICATOR when that is not empty. When true, ComputeNPVP
        /// adds CalcMVP over the table years 1990 to 1999.
        /// </summary>
        public bool MVP9397
        {
            get { return _MVP9397; }
            set { _MVP9397 = value; }
        }
        private bool _MVP9397;
        /// <summary>
        /// Set from MVP2000_INDICATOR for every career type except "MVC97", which forces it false.
        /// When true, ComputeNPVP adds CalcMVP over the years 2000 to 2200.
        /// </summary>
        public bool MVP2000
        {
            get { return _MVP2000; }
            set { _MVP2000 = value; }
        }
        private bool _MVP2000;
        /// <summary>
        /// Set to the career basic plus NINCREMENT, but only for TYPE "NEW" or when NINCREMENT is
        /// nonzero; otherwise it keeps its earlier value.
        /// </summary>
        public double NACTSALARY
        {
            get { return _NACTSALARY; }
            set { _NACTSALARY = value; }
        }
        private double _NACTSALARY;
        /// <summary>
        /// Extra increment added to the career basic before MVP processing; nothing in this class
        /// computes it.
        /// </summary>
        public double NINCREMENT
        {
            get { return _NINCREMENT; }
            set { _NINCREMENT = value; }
        }

        private double _NINCREMENT;
        /// <summary>
        /// The value "$PEN" cuts the MVP-adjusted basic to 80 percent, so 3000 becomes 2400.
        /// </summary>
        public string BENEFIT_SCHEME
        {
            get { return _BENEFIT_SCHEME; }
            set { _BENEFIT_SCHEME = value; }
        }
        private string _BENEFIT_SCHEME;
        /// <summary>
        /// When nonzero, CalcMVP scales by PERCENT_ / MTH / 10 instead of PERCENT_ / 100. With MTH
        /// 10 the two give the same factor.
        /// </summary>
        public double MTH
        {
            get { return _MTH; }
            set { _MTH = value; }
        }
        private double _MTH;

        /// <summary>
        /// Transfer flag. Together with RELOADBASIC and the first letter of PAY_TYPE, it decides
        /// whether DAYSWORKPERMONTH is replaced by FREQUENCY.
        /// </summary>
        private Boolean bPROCESSTRANSFER = false;
        public Boolean PROCESSTRANSFER
        {
            get { return bPROCESSTRANSFER; }
            set { bPROCESSTRANSFER = value; }
        }
        /// <summary>
        /// Reset to false at the start of GetEmployeeBasic and WeeklyPayRollCustomBasic. It is set
        /// true only on their full-month increment branch, so callers can tell that path ran.
        /// </summary>
        private bool _FULL_MONTH_INCREMENTED = false;
        public bool FULL_MONTH_INCREMENTED
        {
            get { return _FULL_MONTH_INCREMENTED; }
            set { _FULL_MONTH_INCREMENTED = value; }
        }
        /// <summary>
        /// The value "1" sends GetEmployeeBasic into WeeklyPayRollCustomBasic. It also opens the
        /// weekly branches of the prorating and termination checks.
        /// </summary>
        public String WEEKLY_PAYROLL_CUSTOM
        {
            get { return _WEEKLY_PAYROLL_CUSTOM; }
            set { _WEEKLY_PAYROLL_CUSTOM = value; }
        }
        private string _WEEKLY_PAYROLL_CUSTOM = string.Empty;
        /// <summary>
        /// In the weekly custom path, when this is true and Is_Found_Basic_Now is false,
        /// GetEmployeeBasic sets FREQUENCY to 0 and returns 0 without writing anything. Under the
        /// Customize_Company check, this flag alone causes the same early return.
        /// </summary>
        public bool Is_Found_Basic
        {
            get { return _Is_Found_Basic; }
            set { _Is_Found_Basic = value; }
        }
        private bool _Is_Found_Basic = false;
        public bool Is_Found_Basic_Now
        {
            get { return _Is_Found_Basic_Now; }
            set { _Is_Found_Basic_Now = value; }
        }
        private bool _Is_Found_Basic_Now = false;
        /// <summary>
        /// Overwritten from each career row read in GetBasicSalaryFromCareer and IncrementCycle.
        /// GetIncrementAmt then reads it, so its value depends on which row was read last.
        /// </summary>
        public string SALTYPE
        {
            get { return _SALTYPE; }
            set { _SALTYPE = value; }
        }
        private string _SALTYPE;
        /// <summary>
        /// Percentage applied by GetIncrementAmt. It is refreshed from the career row's PERCENTAMT
        /// in the same places as SALTYPE.
        /// </summary>
        public double PERCENT_AMT
        {
            get { return _PERCENT_AMT; }
            set { _PERCENT_AMT = value; }
        }
        private double _PERCENT_AMT;
        /// <summary>
        /// Drives TRIAL_RAN, which keys every stored-transaction lookup, and is passed to
        /// Com.UpdateWages.
        /// </summary>
        public Boolean TRIAL_RUN
        {
            get { return _TRIAL_RUN; }
            set { _TRIAL_RUN = value; }
        }
        private bool _TRIAL_RUN;

        /// <summary>
        /// When true, any nonzero value that SCRIPT_MAIN returns for the "BASIC" formula replaces
        /// the computed amount. A script result of exactly 0 never overrides.
        /// </summary>
        public Boolean SCRIPT_RUN
        {
            get { return _SCRIPT_RUN; }
            set { _SCRIPT_RUN = value; }
        }
        private bool _SCRIPT_RUN = false;

        public String BATCH_GROUP
        {
            get { return _BATCH_GROUP; }
            set { _BATCH_GROUP = value; }
        }
        private string _BATCH_GROUP;

        /// <summary>
        /// Character form of TRIAL_RUN, 'T' or 'F'. It is passed to every _P_HTRX.LoadByKey call
        /// together with period, cycle, employee and pay code.
        /// </summary>
        public char TRIAL_RAN
        {
            get
            {
                if (TRIAL_RUN) return 'T';
                else return 'F';
            }
        }
        /// <summary>
        /// Per-day rate. Daily staff get FREQUENCY times this, rounded to 2 places. The full-month
        /// increment branch recomputes it through Com.GetEmployeeDailyRate for pay types other than
        /// "H" and "D".
        /// </summary>
        public double DAILYRATE
        {
            get { return _DAILYRATE; }
            set { _DAILYRATE = value; }
        }
        private double _DAILYRATE = 0.00;

        /// <summary>
        /// Per-hour rate. Hourly staff get FREQUENCY times this; it is also recomputed on the
        /// full-month increment branch.
        /// </summary>
        public double HOURLYRATE
        {
            get { return _HOURLYRATE; }
            set { _HOURLYRATE = value; }
        }
        private double _HOURLYRATE = 0.00;
        /// <summary>
        /// Worked count for the cycle. It is multiplied by DAILYRATE or HOURLYRATE for daily and
        /// hourly staff, and copied to or from DAYSWORKPERMONTH depending on RELOADBASIC,
        /// PROCESSTRANSFER, CUSTOMID and PAY_TYPE. A value of 0 forces the basic of daily and
        /// hourly staff to 0.
        /// </summary>
        public double FREQUENCY
        {
            get { return _FREQUENCY; }
            set { _FREQUENCY = value; }
        }
        private double _FREQUENCY = 0.00;

        /// <summary>
        /// Result of CheckPay. When CheckPay returns true, ProrateHireTerminate uses this amount,
        /// rounded to 2 places, instead of its own formula.
        /// </summary>
        public double PRORATENSUMBASIC
        {
            get { return _PRORATENSUMBASIC; }
            set { _PRORATENSUMBASIC = value; }
        }
        private double _PRORATENSUMBASIC;
        /// <summary>
        /// Copied from HIRE_TERMINATE_PRORATE at the start of ProrateHireTerminate and again inside
        /// CheckPay, and compared there against the fixed formula codes.
        /// </summary>
        public String PRORATEFORMULATYPE
        {
            get { return _PRORATEFORMULATYPE; }
            set { _PRORATEFORMULATYPE = value; }
        }
        private string _PRORATEFORMULATYPE;
        /// <summary>
        /// The two parts of a resigned employee's pay from GetIncrementResigned. The first is days
        /// before PAYMENTDATE at BASEPREVIOUSSALARY; the second is days from PAYMENTDATE to
        /// TERMINATION_DATE at BASESALARY.
        /// </summary>
        public double RESNSALARY2
        {
            get { return _RESNSALARY2; }
            set { _RESNSALARY2 = value; }
        }
        private double _RESNSALARY2;
        public double RESNSALARY1
        {
            get { return _RESNSALARY1; }
            set { _RESNSALARY1 = value; }
        }
        private double _RESNSALARY1;
        /// <summary>
        /// The two parts of a new hire's pay from GetHiredIncrement, split at PAYMENTDATE in the
        /// same way as the resignation parts.
        /// </summary>
        public double HIREDNSALARY2
        {
            get { return _HIREDNSALARY2; }
            set { _HIREDNSALARY2 = value; }
        }
        private double _HIREDNSALARY2;
        public double HIREDNSALARY1
        {
            get { return _HIREDNSALARY1; }
            set { _HIREDNSALARY1 = value; }
        }
        private double _HIREDNSALARY1;
        /// <summary>
        /// Set inside GetSalary from HIRE_TERMINATE_PRORATE to choose the proration formula.
        /// </summary>
        public String MIDFORMULATYPE
        {
            get { return _MIDFORMULATYPE; }
            set { _MIDFORMULATYPE = value; }
        }
        private string _MIDFORMULATYPE;
        /// <summary>
        /// The two parts of the first-half pay built by GetIncrementMidMonth: before and from
        /// PAYMENTDATE, or a fixed mid-month amount in the first part.
        /// </summary>
        public double MIDNSALARY2
        {
            get { return _MIDNSALARY2; }
            set { _MIDNSALARY2 = value; }
        }
        private double _MIDNSALARY2;
        public double MIDNSALARY1
        {
            get { return _MIDNSALARY1; }
            set { _MIDNSALARY1 = value; }
        }
        private double _MIDNSALARY1;
        /// <summary>
        /// When false, most branches take DAYSWORKPERMONTH from FREQUENCY. When true, the increment
        /// helpers recount it from dates with Com.GetWorkingDay.
        /// </summary>
        public Boolean RELOADBASIC
        {
            get { return _RELOADBASIC; }
            set { _RELOADBASIC = value; }
        }
        private bool _RELOADBASIC;
        /// <summary>
        /// Currency code passed to Com.UpdateWages by GetEmployeeBasic and the weekly path.
        /// GeneratePayTransaction and the first branches of ReconcileTransaction pass fixed
        /// currency literals instead.
        /// </summary>
        public String FCURR_CODE
        {
            get { return _FCURR_CODE; }
            set { _FCURR_CODE = value; }
        }
        private string _FCURR_CODE = string.Empty;
        /// <summary>
        /// Returns "NONE" for an unset code. Comparisons against trimmed EMP_NO values from career
        /// rows therefore fail for an unset employee, rather than matching blank rows.
        /// </summary>
        public String EMPCODE
        {
            get
            {
                if (_EMPCODE == "" || _EMPCODE == null) return "NONE";
                else return _EMPCODE;
            }
            set { _EMPCODE = value; }
        }
        private string _EMPCODE;
        /// <summary>
        /// Expected as a year-and-month string. CheckPay reads the year from the first four
        /// characters and the month from the next two, and GetBasicSalaryFromCareer builds keys
        /// such as the year followed by "12".
        /// </summary>
        public String PERIOD
        {
            get
            {
                if (_PERIOD == "" || _PERIOD == null) return "NONE";
                else return _PERIOD;
            }
            set { _PERIOD = value; }
        }
        private string _PERIOD;
        /// <summary>
        /// The code treats "M" as the cycle ending at PERIODMIDDATE and "E" as the one ending at
        /// PERIODENDDATE. It handles "S" and "B" separately, and "1" to "5" as cycles that reuse
        /// stored rows.
        /// </summary>
        public String CYCLE
        {
            get
            {
                if (_PERIOD == "" || _PERIOD == null) return "NONE";
                else return _CYCLE;
            }
            set { _CYCLE = value; }
        }
        private string _CYCLE;

        /// <summary>
        /// Set to DOB by GetBasicSalaryFromCareer, so the career scan starts from the employee's
        /// earliest rows.
        /// </summary>
        public DateTime BASICSTARTDATE
        {
            get
            {
                if (_BASICSTARTDATE == null) return DateTime.Parse("01/01/1900");
                else return _BASICSTARTDATE;
            }
            set { _BASICSTARTDATE = value; }
        }
        private DateTime _BASICSTARTDATE;
        /// <summary>
        /// Upper bound for the career scan. Rows with a pay effective date after it end the loop.
        /// It is set per TYPE; for TYPE and cycle combinations that match no branch, it keeps its
        /// earlier value.
        /// </summary>
        public DateTime BASICENDDATE
        {
            get
            {
                if (_BASICENDDATE == null) return DateTime.Parse("01/01/1900");
                else return _BASICENDDATE;
            }
            set { _BASICENDDATE = value; }
        }
        private DateTime _BASICENDDATE;
        /// <summary>
        /// NVC values copied from career rows when MVC parses to 1 or more, or for TYPE "NEW" rows
        /// effective by the period end.
        /// </summary>
        public double NACCUMNVC
        {
            get { return _NACCUMNVC; }
            set { _NACCUMNVC = value; }
        }
        private double _NACCUMNVC = 0.00;
        /// <summary>
        /// Year and month used for the "LAST" career key (the year before NYEAR, month 12, then
        /// NYEAR month 1) and for Lib.DaysPerMonth in GetSalary.
        /// </summary>
        public int NYEAR
        {
            get { return _NYEAR; }
            set { _NYEAR = value; }
        }
        private int _NYEAR = 0;
        public int NMONTH
        {
            get { return _NMONTH; }
            set { _NMONTH = value; }
        }
        private int _NMONTH = 0;
        /// <summary>
        /// Reset to 0 at each GetBasicSalaryFromCareer call, then summed with GetIncrementAmt of
        /// every career row effective on or after PERIODSTARTDATE and within the scan.
        /// </summary>
        public double INCREMENT_OFFSET
        {
            get { return _INCREMENT_OFFSET; }
            set { _INCREMENT_OFFSET = value; }
        }
        private double _INCREMENT_OFFSET = 0.00;
        /// <summary>
        /// Set once per scan, when the first in-period row whose progression date falls in the
        /// period supplies its OLD_SALARY as the pre-increment basic.
        /// </summary>
        public Boolean BASICLGETOLDPAY
        {
            get { return _BASICLGETOLDPAY; }
            set { _BASICLGETOLDPAY = value; }
        }
        private bool _BASICLGETOLDPAY;
        /// <summary>
        /// Split point for increment proration: days before it are paid at BASEPREVIOUSSALARY, days
        /// from it at BASESALARY. For TYPE "NEW" it takes the pay effective date of the first
        /// career row or of the last row with a nonzero increment.
        /// </summary>
        public DateTime PAYMENTDATE
        {
            get
            {
                if (_PAYMENTDATE == null) return DateTime.Parse("01/01/1900");
                else return _PAYMENTDATE;
            }
            set { _PAYMENTDATE = value; }
        }
        private DateTime _PAYMENTDATE;
        /// <summary>
        /// Set alongside PAYMENTDATE from career rows. A progression date after PERIODSTARTDATE
        /// makes GetDayWorkPermonth count days from dates instead of using fixed half-month values.
        /// </summary>
        public DateTime PROGRESSIONDATE
        {
            get
            {
                if (_PROGRESSIONDATE == null) return DateTime.Parse("01/01/1900");
                else return _PROGRESSIONDATE;
            }
            set { _PROGRESSIONDATE = value; }
        }
        private DateTime _PROGRESSIONDATE;
        /// <summary>
        /// Organisation codes passed to Com.UpdateWages. Unset values read back as "NONE". For TYPE
        /// "NEW" the career scan replaces them with the Empserv* values.
        /// </summary>
        public String COMPANY
        {
            get
            {
                if (_COMPANY == "" || _COMPANY == null) return "NONE";
                else return _COMPANY;
            }
            set { _COMPANY = value; }
        }
        private string _COMPANY;
        public String DEPT
        {
            get
            {
                if (_DEPT == "" || _DEPT == null) return "NONE";
                else return _DEPT;
            }
            set { _DEPT = value; }
        }
        private string _DEPT;
        public String COSTCENTER
        {
            get
            {
                if (_COSTCENTER == "" || _COSTCENTER == null) return "NONE";
                else return _COSTCENTER;
            }
            set { _COSTCENTER = value; }
        }
        private string _COSTCENTER;
        public String CATEG
        {
            get
            {
                if (_CATEG == "" || _CATEG == null) return "NONE";
                else return _CATEG;
            }
            set { _CATEG = value; }
        }
        private string _CATEG;
        /// <summary>
        /// Marks staff paid in two cycles. Many branches subtract the stored "M" row from the "E"
        /// amount so the two halves add up to the month.
        /// </summary>
        public Boolean ISSEMIMONTHLYSTAFF
        {
            get { return _ISSEMIMONTHLYSTAFF; }
            set { _ISSEMIMONTHLYSTAFF = value; }
        }
        private bool _ISSEMIMONTHLYSTAFF;
        /// <summary>
        /// Weekly day value and month count used by the WORKING_YEAR proration: BASESALARY *
        /// NWKMONTH * days / WKDAYVALUE, or 0 when WKDAYVALUE is 0.
        /// </summary>
        public double WKDAYVALUE
        {
            get { return _WKDAYVALUE; }
            set { _WKDAYVALUE = value; }
        }
        private double _WKDAYVALUE = 0.00;
        public double NWKMONTH
        {
            get { return _NWKMONTH; }
            set { _NWKMONTH = value; }
        }
        private double _NWKMONTH = 0.00;
        /// <summary>
        /// Passed to Com.GetEmployeeHourlyRate when the full-month increment branch recomputes
        /// rates.
        /// </summary>
        public double ALLOWANCESUBNPL
        {
            get { return _ALLOWANCESUBNPL; }
            set { _ALLOWANCESUBNPL = value; }
        }
        private double _ALLOWANCESUBNPL = 0.00;
        public double ALLOWANCESUBGRP
        {
            get { return _ALLOWANCESUBGRP; }
            set { _ALLOWANCESUBGRP = value; }
        }
        private double _ALLOWANCESUBGRP = 0.00;
        /// <summary>
        /// Shared day or hour count for the current cycle. GetDayWorkPermonth, the increment
        /// helpers and CheckPay all overwrite it. The last value before Com.UpdateWages is the one
        /// recorded as the frequency.
        /// </summary>
        public double DAYSWORKPERMONTH
        {
            get { return _DAYSWORKPERMONTH; }
            set { _DAYSWORKPERMONTH = value; }
        }
        private double _DAYSWORKPERMONTH = 0.00;
        /// <summary>
        /// Working result for the BASIC line. It ends the run rounded to 2 places, and
        /// GeneratePayTransaction copies it into MSOWAGE, CPFWAGE and CPFORDINARYWAGE.
        /// </summary>
        public double MODIFYBASESALARY
        {
            get { return _MODIFYBASESALARY; }
            set { _MODIFYBASESALARY = value; }
        }
        private double _MODIFYBASESALARY = 0.00;
        /// <summary>
        /// Wage bases derived from MODIFYBASESALARY after the BASIC line is settled; UNIONWAGE is
        /// reset to 0 on the reconcile and current-cycle paths.
        /// </summary>
        public double UNIONWAGE
        {
            get { return _UNIONWAGE; }
            set { _UNIONWAGE = value; }
        }
        private double _UNIONWAGE = 0.00;
        public double MSOWAGE
        {
            get { return _MSOWAGE; }
            set { _MSOWAGE = value; }
        }
        private double _MSOWAGE = 0.00;
        public double CPFWAGE
        {
            get { return _CPFWAGE; }
            set { _CPFWAGE = value; }
        }
        private double _CPFWAGE = 0.00;
        public double CPFORDINARYWAGE
        {
            get { return _CPFORDINARYWAGE; }
            set { _CPFORDINARYWAGE = value; }
        }
        private double _CPFORDINARYWAGE = 0.00;
        /// <summary>
        /// Working days in the first half (start to mid date) and second half (day after mid to
        /// end). GetDayWorkPermonth fills them from DAYRATE_FMLR_CODE when no hire, termination or
        /// progression falls in the period, and clamps negatives to 0.
        /// </summary>
        public double WORKDAYFHALF
        {
            get { return _WORKDAYFHALF; }
            set { _WORKDAYFHALF = value; }
        }
        private double _WORKDAYFHALF = 0.00;
        public double WORKDAYSHALF
        {
            get { return _WORKDAYSHALF; }
            set { _WORKDAYSHALF = value; }
        }
        private double _WORKDAYSHALF = 0.00;
        /// <summary>
        /// Current rate: a monthly salary, or a per-day or per-hour rate depending on the staff
        /// flags. GetIncrementMidMonth replaces it with the career "NEW" salary.
        /// </summary>
        public double BASESALARY
        {
            get { return _BASESALARY; }
            set { _BASESALARY = value; }
        }
        private double _BASESALARY = 0.00;
        /// <summary>
        /// Rate before the latest increment, used for the days before PAYMENTDATE.
        /// GetIncrementMidMonth sets it from the career "OLD" salary.
        /// </summary>
        public double BASEPREVIOUSSALARY
        {
            get { return _BASEPREVIOUSSALARY; }
            set { _BASEPREVIOUSSALARY = value; }
        }
        private double _BASEPREVIOUSSALARY = 0.00;

        /// <summary>
        /// Hours per day, days per week and hours per year feed the hourly formulas. WORKING_HRS
        /// prorates BASESALARY * days * HRSWORKPERDAY * 12 / HRSWORKPERYEAR.
        /// </summary>
        public double HRSWORKPERDAY
        {
            get { return _HRSWORKPERDAY; }
            set { _HRSWORKPERDAY = value; }
        }
        private double _HRSWORKPERDAY = 0.00;
        public double DAYWORKPERWEEK
        {
            get { return _DAYWORKPERWEEK; }
            set { _DAYWORKPERWEEK = value; }
        }
        private double _DAYWORKPERWEEK = 0.00;
        public double HRSWORKPERYEAR
        {
            get { return _HRSWORKPERYEAR; }
            set { _HRSWORKPERYEAR = value; }
        }
        private double _HRSWORKPERYEAR = 0.00;
        /// <summary>
        /// Period bounds. PERIODMIDDATE ends the "M" cycle; "E" work for semi-monthly staff starts
        /// the day after it.
        /// </summary>
        public DateTime PERIODSTARTDATE
        {
            get { return _PERIODSTARTDATE; }
            set { _PERIODSTARTDATE = value; }
        }
        private DateTime _PERIODSTARTDATE;
        public DateTime PERIODMIDDATE
        {
            get { return _PERIODMIDDATE; }
            set { _PERIODMIDDATE = value; }
        }
        private DateTime _PERIODMIDDATE;
        public DateTime PERIODENDDATE
        {
            get { return _PERIODENDDATE; }
            set { _PERIODENDDATE = value; }
        }
        private DateTime _PERIODENDDATE;
        /// <summary>
        /// Pay group key used with the previous period to read period start and end dates from
        /// _PGRP_TRX.
        /// </summary>
        public String PAY_GROUP
        {
            get { return _PAY_GROUP; }
            set { _PAY_GROUP = value; }
        }
        private string _PAY_GROUP;
        /// <summary>
        /// A termination date between the period bounds is what most checks use to detect a
        /// resignation in the period.
        /// </summary>
        public DateTime TERMINATION_DATE
        {
            get { return _TERMINATION_DATE; }
            set { _TERMINATION_DATE = value; }
        }
        private DateTime _TERMINATION_DATE;
        public DateTime HIRED_DATE
        {
            get { return _HIRED_DATE; }
            set { _HIRED_DATE = value; }
        }
        private DateTime _HIRED_DATE;
        /// <summary>
        /// The first character selects the rate model: "D" multiplies the rate by days, "H" by days
        /// and hours, and "S" uses the configured proration formula. Several checks call Substring
        /// on it without a null test, so it must be set before those paths run.
        /// </summary>
        public String PAY_TYPE
        {
            get { return _PAY_TYPE; }
            set { _PAY_TYPE = value; }
        }
        private String _PAY_TYPE;
        /// <summary>
        /// Selects how GetDayWorkPermonth fills WORKDAYFHALF and WORKDAYSHALF. Two codes count from
        /// dates; the others set fixed equal values for both halves.
        /// </summary>
        public String DAYRATE_FMLR_CODE
        {
            get { return _DAYRATE_FMLR_CODE; }
            set { _DAYRATE_FMLR_CODE = value; }
        }
        private string _DAYRATE_FMLR_CODE;
        public String NPLRATE_FMLR_CODE
        {
            get { return _NPLRATE_FMLR_CODE; }
            set { _NPLRATE_FMLR_CODE = value; }
        }
        private string _NPLRATE_FMLR_CODE;
        /// <summary>
        /// Start date for the career scan, so every career row of the employee can be considered.
        /// </summary>
        public DateTime DOB
        {
            get { return _DOB; }
            set { _DOB = value; }
        }
        private DateTime _DOB;
        public String IS_SEMI_MTH
        {
            get { return _IS_SEMI_MTH; }
            set { _IS_SEMI_MTH = value; }
        }
        private String _IS_SEMI_MTH;
        /// <summary>
        /// Days not covered by a hire or termination, set only when SUBJECT_NPL is "T". It is the
        /// half or full period's working days minus the working days between the proration start
        /// and end dates.
        /// </summary>
        public double INSNPLDAY
        {
            get { return _INSNPLDAY; }
            set { _INSNPLDAY = value; }
        }
        private double _INSNPLDAY = 0.00;
        /// <summary>
        /// Staff type flags. Exactly one is expected to be true, since branches test them in order
        /// and take the first match.
        /// </summary>
        public Boolean ISMONTHLYSTAFF
        {
            get { return _ISMONTHLYSTAFF; }
            set { _ISMONTHLYSTAFF = value; }
        }
        private bool _ISMONTHLYSTAFF;
        /// <summary>
        /// Mid-month portion for semi-monthly staff: a percentage of BASESALARY, or a fixed amount
        /// when the percentage is 0. When both are 0, the "M" cycle pays nothing.
        /// </summary>
        public double MID_MTH_PERCENT
        {
            get { return _MID_MTH_PERCENT; }
            set { _MID_MTH_PERCENT = value; }
        }
        private double _MID_MTH_PERCENT;
        public double MID_MTH_AMT
        {
            get { return _MID_MTH_AMT; }
            set { _MID_MTH_AMT = value; }
        }
        private double _MID_MTH_AMT;
        public Boolean ISDAILYSTAFF
        {
            get { return _ISDAILYSTAFF; }
            set { _ISDAILYSTAFF = value; }
        }
        private bool _ISDAILYSTAFF;

        public Boolean ISHOURLYSTAFF
        {
            get { return _ISHOURLYSTAFF; }
            set { _ISHOURLYSTAFF = value; }
        }
        private bool _ISHOURLYSTAFF;
        /// <summary>
        /// Day count passed to Com.CalWorkDayMonthFormula and Com.GetEmployeeDailyRate.
        /// </summary>
        public double LASTMTHNDAYS
        {
            get { return _LASTMTHNDAYS; }
            set { _LASTMTHNDAYS = value; }
        }
        private double _LASTMTHNDAYS = 0.00;
        /// <summary>
        /// Parsed as an integer. Values of 1 or more copy the NVC accumulation, percent and maximum
        /// from career rows. A non-numeric value raises an exception wrapped with an "MVC variable
        /// data error" message.
        /// </summary>
        public string MVC
        {
            get { return _MVC; }
            set { _MVC = value; }
        }
        private string _MVC;
        /// <summary>
        /// "T" or "1" turns on hire and termination proration in ProrateHireTerminate. Any other
        /// value pays the normal cycle amount and may record missed days in INSNPLDAY.
        /// </summary>
        public string IS_HIRE_TRMT_PRORATE
        {
            get { return _IS_HIRE_TRMT_PRORATE; }
            set { _IS_HIRE_TRMT_PRORATE = value; }
        }
        private string _IS_HIRE_TRMT_PRORATE;
        /// <summary>
        /// When its string form is "1", proration uses the daily rate from
        /// GetEmployeeProrateDailyRate times the days, instead of the formula ladder.
        /// </summary>
        public int HIRE_TRMT_FLATDAY
        {
            get { return _HIRE_TRMT_FLATDAY; }
            set { _HIRE_TRMT_FLATDAY = value; }
        }
        private int _HIRE_TRMT_FLATDAY;
        /// <summary>
        /// Formula code for proration, compared with the fixed code properties below in
        /// ProrateHireTerminate, CheckPay, GetSalary and GetEmployeeProrateDailyRate.
        /// </summary>
        public string HIRE_TERMINATE_PRORATE
        {
            get { return _HIRE_TERMINATE_PRORATE; }
            set { _HIRE_TERMINATE_PRORATE = value; }
        }
        private string _HIRE_TERMINATE_PRORATE;
        /// <summary>
        /// "T" makes ProrateHireTerminate record the days outside the hire or termination span in
        /// INSNPLDAY when proration is off.
        /// </summary>
        public string SUBJECT_NPL
        {
            get { return _SUBJECT_NPL; }
            set { _SUBJECT_NPL = value; }
        }
        private string _SUBJECT_NPL;

        /// <summary>
        /// Fixed two-character formula codes. HIRE_TERMINATE_PRORATE and the formula-type fields
        /// are compared against these; the divisor named in each DAY property is the one its
        /// formula uses.
        /// </summary>
        public String CALENDAR_DAY
        {
            get { return _CALENDAR_DAY; }
        }
        private string _CALENDAR_DAY = "06";

        public String WORKING_YEAR
        {
            get { return _WORKING_YEAR; }
        }
        private string _WORKING_YEAR = "10";
        /// <summary>
        /// The only formula code with a setter. Its formula divides the days by DAYS_PER_USER.
        /// </summary>
        public String USER_DEFINED_DAYS
        {
            get { return _USER_DEFINED_DAYS; }
            set { _USER_DEFINED_DAYS = value; }
        }
        private string _USER_DEFINED_DAYS = "12";

        public String DAY14_PER_MTH
        {
            get { return _DAY14_PER_MTH; }
        }
        private string _DAY14_PER_MTH = "07";
        public String DAY16_PER_MTH
        {
            get { return _DAY16_PER_MTH; }
        }
        private string _DAY16_PER_MTH = "09";
        public String DAY22_PER_MTH
        {
            get { return _DAY22_PER_MTH; }
        }
        private string _DAY22_PER_MTH = "04";
        public String DAY24_PER_MTH
        {
            get { return _DAY24_PER_MTH; }
        }
        private string _DAY24_PER_MTH = "05";
        public String DAY26_PER_MTH
        {
            get { return _DAY26_PER_MTH; }
        }
        private string _DAY26_PER_MTH = "03";
        public String DAY30_PER_MTH
        {
            get { return _DAY30_PER_MTH; }
        }
        private string _DAY30_PER_MTH = "08";
        public String WORKING_HRS
        {
            get { return _WORKING_HRS; }
        }
        private string _WORKING_HRS = "11";
        public String WORKINGDAY_PER_MTH
        {
            get { return _WORKINGDAY_PER_MTH; }
        }
        private string _WORKINGDAY_PER_MTH = "01";
        public String WORKINGDAY_PER_WEEK
        {
            get { return _WORKINGDAY_PER_WEEK; }
        }
        private string _WORKINGDAY_PER_WEEK = "02";

        public string COMPANYCODE
        {
            get { return _COMPANYCODE; }
            set { _COMPANYCODE = value; }
        }
        private string _COMPANYCODE;
        /// <summary>
        /// Copied into Com.PROFILECODE before working-day counts, so Com.GetWorkingDay uses this
        /// profile's calendar.
        /// </summary>
        public string PROFILECODE
        {
            get { return _PROFILECODE; }
            set { _PROFILECODE = value; }
        }
        private string _PROFILECODE;
        /// <summary>
        /// Special values change flow: "$TCF" makes GeneratePayTransaction return at once; "$WKDAY"
        /// copies DAYSWORKPERMONTH into FREQUENCY on reload; "TRIGGERFROMPRORATE" copies the day
        /// count into FREQUENCY in GetDayWorkPermonth.
        /// </summary>
        public string CUSTOMID
        {
            get { return _CUSTOMID; }
            set { _CUSTOMID = value; }
        }
        private string _CUSTOMID;
        /// <summary>
        /// Divisor for the USER_DEFINED_DAYS formula.
        /// </summary>
        public double DAYS_PER_USER
        {
            get { return _DAYS_PER_USER; }
            set { _DAYS_PER_USER = value; }
        }
        private double _DAYS_PER_USER = 0.00;
        /// <summary>
        /// "T" makes GetEmployeeBasic pass BASESALARY unprorated, with FREQUENCY as the day count,
        /// and return at once. In GeneratePayTransaction's stored-row path it suppresses the
        /// recompute.
        /// </summary>
        public string IS_ADJ_BASIC
        {
            get { return _IS_ADJ_BASIC; }
            set { _IS_ADJ_BASIC = value; }
        }
        private string _IS_ADJ_BASIC;
        /// <summary>
        /// "INDONESIA" rounds the basic to whole units, halves away from zero, after the other
        /// rounding.
        /// </summary>
        public String COUNTRY
        {
            get { return _COUNTRY; }
            set { _COUNTRY = value; }
        }
        private string _COUNTRY;
        /// <summary>
        /// Starts at 1. It multiplies amounts when IsCurrencyPO is "1" or EXPATRIATE is "T" or "N",
        /// and only when it is greater than 0.
        /// </summary>
        public double EXCHANGE_RATE
        {
            get { return _EXCHANGE_RATE; }
            set { _EXCHANGE_RATE = value; }
        }
        private double _EXCHANGE_RATE = 1;
        public string IsCurrencyPO
        {
            get { return _IsCurrencyPO; }
            set { _IsCurrencyPO = value; }
        }
        private string _IsCurrencyPO = string.Empty;
        /// <summary>
        /// Set by IsPeriodIncrement when an increment lands in the period; it is not reset here.
        /// </summary>
        public bool IsIncrementThisMonth
        {
            get { return _IsIncrementThisMonth; }
            set { _IsIncrementThisMonth = value; }
        }
        private bool _IsIncrementThisMonth = false;
        /// <summary>
        /// Set by the hourly-to-monthly checks when the progression date is not the first of the
        /// month. When true, IncrementProrateBasic does not subtract the stored "M" row.
        /// </summary>
        public bool SkipMidMonthDeduction
        {
            get { return _SkipMidMonthDeduction; }
            set { _SkipMidMonthDeduction = value; }
        }
        private bool _SkipMidMonthDeduction = false;
        /// <summary>
        /// Pay effective date of the increment found by IsPeriodIncrement.
        /// </summary>
        public DateTime PayEffDate
        {
            get { return _PayEffDate; }
            set { _PayEffDate = value; }
        }
        private DateTime _PayEffDate = new DateTime();

        /// <summary>
        /// Progression dates and career ids of increments in a range, filled by CheckInc and read
        /// by IncrementCycle. A ten-space string marks an empty slot and ends IncrementCycle's
        /// loop.
        /// </summary>
        protected string[] CAREERINCDATE = new string[10];
        protected string[] CAREERINCID = new string[10];
        /// <summary>
        /// Performance bonus amounts picked up in IsPeriodIncrement. A row with code "INCR" moves
        /// the bonus into PB_BONUS_AI and zeroes PB_BONUS.
        /// </summary>
        public decimal PB_BONUS
        {
            get { return _PB_BONUS; }
            set { _PB_BONUS = value; }
        }
        private decimal _PB_BONUS = new decimal();
        public decimal PB_BONUS_AI
        {
            get { return _PB_BONUS_AI; }
            set { _PB_BONUS_AI = value; }
        }
        private decimal _PB_BONUS_AI = new decimal();
        /// <summary>
        /// Together with PROCESSTRANSFER, makes GetEmployeeBasic pass BASESALARY directly, in the
        /// same way as IS_ADJ_BASIC.
        /// </summary>
        public Boolean TRANSFERBASIC
        {
            get { return _TRANSFERBASIC; }
            set { _TRANSFERBASIC = value; }
        }
        private bool _TRANSFERBASIC;
        /// <summary>
        /// FCPFWAGE receives CPFWAGE at the end of GeneratePayTransaction; the other two are not
        /// set in this class.
        /// </summary>
        public double FCPFWAGE;
        public double FCPFAWWAGE;
        public double FCPFOWWAGE;
        /// <summary>
        /// Service-record organisation values. For TYPE "NEW" the career scan assigns them after
        /// the career row's values, so they are the ones kept.
        /// </summary>
        public string EmpServDepartment
        {
            get { return _EmpServDepartment; }
            set { _EmpServDepartment = value; }
        }
        private string _EmpServDepartment = string.Empty;
        public string EmpservCostCenter
        {
            get { return _EmpservCostCenter; }
            set { _EmpservCostCenter = value; }
        }
        private string _EmpservCostCenter = string.Empty;
        public string EmpservCompany
        {
            get { return _EmpservCompany; }
            set { _EmpservCompany = value; }
        }
        private string _EmpservCompany = string.Empty;
        public string EmpservGradeCode
        {
            get { return _EmpservGradeCode; }
            set { _EmpservGradeCode = value; }
        }
        private string _EmpservGradeCode = string.Empty;
        public string EmpservCategory
        {
            get { return _EmpservCategory; }
            set { _EmpservCategory = value; }
        }
        private string _EmpservCategory = string.Empty;
        public string EmpServEmployment
        {
            get { return _EmpServEmployment; }
            set { _EmpServEmployment = value; }
        }
        private string _EmpServEmployment = string.Empty;
        public string EmpServOccupationCode
        {
            get { return _EmpServOccupationCode; }
            set { _EmpServOccupationCode = value; }
        }
        private string _EmpServOccupationCode = string.Empty;
        /// <summary>
        /// Employment type compared with lists of codes in the customization checks of
        /// GetEmployeeBasic and IsPeriodIncrement.
        /// </summary>
        public string EMPLOYMENT_TYPE = String.Empty;
        /// <summary>
        /// "1" makes GeneratePayTransaction skip cycles "1" and "2" entirely.
        /// </summary>
        public string TransferClaim = "";
        /// <summary>
        /// Reference salary taken from the last career row read for TYPE "NEW".
        /// </summary>
        public double dReferenceSalary = 0.00;
        /// <summary>
        /// "T" or "N" applies EXCHANGE_RATE in ProrateMonthlyStaff and GetIncrementMidMonth.
        /// </summary>
        public string EXPATRIATE = "";
        /// <summary>
        /// Computation helper used for working-day counts, rates and Com.UpdateWages. It is never
        /// created here, so callers must set it before any method that uses it.
        /// </summary>
        public COMPUTATIONS Com;
        /// <summary>
        /// Library helper, created on first use by most methods when null.
        /// </summary>
        public Library Lib;

        /// <summary>
        /// "1" makes GeneratePayTransaction skip cycles "1" to "5" entirely.
        /// </summary>
        public string WeeklyAdHoc = "";
        /// <summary>
        /// Frequency of the stored "M" BASIC row. It is read at the start of GetEmployeeBasic for
        /// "E" cycles and in GetSemiMonthPay, and subtracted from full-period day counts.
        /// </summary>
        private double SemiMidWrokingDay = 0.00;
        /// <summary>
        /// Frequency of the stored "E" BASIC row, read for "M" cycles. When it is positive, the "M"
        /// cycle's day count becomes 0.
        /// </summary>
        private double SemiEndWorkingDay = 0.00;
        /// <summary>
        /// Set when GetSemiMonthPay finds no mid-month deduction. It makes GetDayWorkPermonth count
        /// both halves for semi-monthly staff in the end cycle.
        /// </summary>
        private bool IsFullSalary = false;
        /// <summary>
        /// When set, cycles "S" and "B" recompute the BASIC line only when CYCLE equals this value;
        /// other such cycles are zeroed.
        /// </summary>
        public string IsComputeBasic = "";
        /// <summary>
        /// Customization code tested in several branches for special handling of cycle "S" and of
        /// hourly or daily pay types.
        /// </summary>
        public string Customize_Company = string.Empty;

        /// <summary>
        /// NVC percentage and maximum copied from career rows along with NACCUMNVC.
        /// </summary>
        public double NVCPERCENT
        {
            get { return _NVCPERCENT; }
            set { _NVCPERCENT = value; }
        }
        double _NVCPERCENT = 0;
        public double NVCMAX
        {
            get { return _NVCMAX; }
            set { _NVCMAX = value; }
        }
        double _NVCMAX = 0;
        #endregion

        /// <summary>
        /// Script engine, created at the start of GeneratePayTransaction, GetEmployeeBasic,
        /// WeeklyPayRollCustomBasic and ReconcileTransaction, and set to null at their end.
        /// </summary>
        protected SCRIPT_MAIN SM;
        #region Functions
        public BASICSALARY()
        {
        }

        /// <summary>
        /// Stores the key fields and the caller's connection and transaction; the other inputs, Com
        /// included, are set through properties afterwards.
        /// </summary>
        public BASICSALARY(String EMPCODE, String PERIOD, string CYCLE, IDbConnection CONNECTIONS, IDbTransaction TRANSACTIONS)
            : this()
        {
            _EMPCODE = EMPCODE;
            _PERIOD = PERIOD;
            _CYCLE = CYCLE;
            this.CONNECTIONS = CONNECTIONS;
            this.TRANSACTIONS = TRANSACTIONS;
        }
        #region GeneratePayTransaction
        /// <summary>
        /// Entry point for one employee's BASIC line. CTYPE "" does a normal computation, "ADV"
        /// only derives wage bases, and other types reuse stored rows. EMPSTATUS "CL" zeroes the
        /// basic and "NT" reuses a stored row. It ends with MSOWAGE, CPFWAGE and CPFORDINARYWAGE
        /// equal to the settled MODIFYBASESALARY and FCPFWAGE set.
        /// </summary>
        public void GeneratePayTransaction(String CTYPE, String EMPSTATUS)
        {
            bool bRETIRED;
            _P_HTRX OBJTRX = new _P_HTRX(this.CONNECTIONS, this.TRANSACTIONS);
            SM = new SCRIPT_MAIN(this.CONNECTIONS, this.TRANSACTIONS);
            // "CL" status is handled as a retirement: the basic becomes 0 unless a script supplies
            // a value.
            bRETIRED = EMPSTATUS == "CL";

            // "$TCF" skips the BASIC line, leaving all wage fields as they were.
            if (CUSTOMID == "$TCF") return;

            if ((CYCLE == "1" || CYCLE == "2") && TransferClaim == "1")
                return;

            if ((CYCLE == "1" || CYCLE == "2" || CYCLE == "3" || CYCLE == "4" || CYCLE == "5") && this.WeeklyAdHoc == "1")
                return;

            // && binds tighter than ||, so this reads as (CTYPE empty and the status flag false)
            // or (Customize_Company matched, cycle "S" and the flag false).
            if (CTYPE == "" && Com.LAST_PAYMENT_DATE_STATUS == false || Customize_Company == "RES" && CYCLE == "S" && Com.LAST_PAYMENT_DATE_STATUS == false)
            {
                if (bRETIRED) //RETIREMENT
                {
                    MODIFYBASESALARY = 0;
                    DAYSWORKPERMONTH = 0;
                    // The formula is evaluated twice: once to test for nonzero and once to take
                    // the value.
                    if (SCRIPT_RUN && SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE) != 0)
                        MODIFYBASESALARY = SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE);

                    // Passes the zero or script basic to Com.UpdateWages, with DAYSWORKPERMONTH
                    // reset to 0 unless a script changed only the amount.
                    Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", 0, MODIFYBASESALARY,
0, DEPT, COSTCENTER, CATEG, COMPANYCODE, _EMPLOYER_CPF_REF, "", "SGD", "SGD", 1, 0, 0, 0, 0, "", "DESCRIPTION",
0, 0, HOURLYRATE, DAILYRATE, 0, 0, 0, 0, DAYSWORKPERMONTH, TRIAL_RUN, BATCH_GROUP);
                }
                else if (WEEKLY_PAYROLL_CUSTOM == "1")
                {
                    GetEmployeeBasic(false, CTYPE);
                }
                else if (CYCLE == "1" || CYCLE == "2" || CYCLE == "3" || CYCLE == "4" || CYCLE == "5")
                {
                    // Cycles "1" to "5" reuse a stored BASIC row when one exists. Without one,
                    // they pass either the script value or 0 to Com.UpdateWages, each with
                    // frequency 0.
                    OBJTRX.ClearDataSet();
                    if (OBJTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "BASIC", TRIAL_RAN))
                    {
                        DAYSWORKPERMONTH = OBJTRX.FREQUENCY;
                        MODIFYBASESALARY = OBJTRX.AMT_EE;
                        if (SCRIPT_RUN && SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE) != 0)
                            MODIFYBASESALARY = SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE);
                    }
                    else
                    {
                        if (SCRIPT_RUN && SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE) != 0)
                            Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", 0, SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE),
                            0, DEPT, COSTCENTER, CATEG, COMPANYCODE, _EMPLOYER_CPF_REF, "", "SGD", "SGD", 1, 0, 0, 0, 0, "", "DESCRIPTION",
                            0, 0, HOURLYRATE, DAILYRATE, 0, 0, 0, 0, 0, TRIAL_RUN, BATCH_GROUP);
                        else
                            Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", 0, 0,
                            0, DEPT, COSTCENTER, CATEG, COMPANYCODE, _EMPLOYER_CPF_REF, "", "SGD", "SGD", 1, 0, 0, 0, 0, "", "DESCRIPTION",
                            0, 0, HOURLYRATE, DAILYRATE, 0, 0, 0, 0, 0, TRIAL_RUN, BATCH_GROUP);
                    }
                }
                else if (!string.IsNullOrEmpty(_PAY_TYPE) && _PAY_TYPE.Length > 0 && _PAY_TYPE.Substring(0, 1) != "S" && !string.IsNullOrEmpty(_CUSTOMID) && _CUSTOMID != "$WKDAY")
                {
                    OBJTRX.ClearDataSet();
                    if (OBJTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "BASIC", TRIAL_RAN))
                    {
                        // Rewind positions the loaded row before its frequency and amount are read
                        // into the backing fields.
                        OBJTRX.Rewind();
                        _DAYSWORKPERMONTH = OBJTRX.FREQUENCY;
                        _MODIFYBASESALARY = OBJTRX.AMT_EE;

                    }
                    else
                    {
                        _DAYSWORKPERMONTH = 0;
                        _MODIFYBASESALARY = 0;
                    }
                    if (SCRIPT_RUN && SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE) != 0)
                        MODIFYBASESALARY = SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE);
                    // Uses the backing fields directly, so the day count is the stored frequency
                    // or 0 and the amount is the stored, zero or script value.
                    Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", 0, _MODIFYBASESALARY,
                    0, DEPT, COSTCENTER, CATEG, COMPANYCODE, _EMPLOYER_CPF_REF, "", "SGD", "SGD", 1, 0, 0, 0, 0, "", "DESCRIPTION",
                    0, 0, HOURLYRATE, DAILYRATE, 0, 0, 0, 0, _DAYSWORKPERMONTH, TRIAL_RUN, _BATCH_GROUP);

                }
                else if (EMPSTATUS == "NT")
                {
                    // "NT" status keeps a stored amount as is. Otherwise it passes the script
                    // value or 0 to Com.UpdateWages, then also takes the script value into
                    // MODIFYBASESALARY.
                    OBJTRX.ClearDataSet();
                    if (OBJTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "BASIC", TRIAL_RAN))
                        MODIFYBASESALARY = OBJTRX.AMT_EE;
                    else
                    {
                        if (SCRIPT_RUN && SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE) != 0)
                            Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", 0, SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE),
                            0, DEPT, COSTCENTER, CATEG, COMPANYCODE, _EMPLOYER_CPF_REF, "", "SGD", "SGD", 1, 0, 0, 0, 0, "", "DESCRIPTION",
                            0, 0, HOURLYRATE, DAILYRATE, 0, 0, 0, 0, 0, TRIAL_RUN, _BATCH_GROUP);
                        else
                            Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", 0, 0,
                            0, DEPT, COSTCENTER, CATEG, COMPANYCODE, _EMPLOYER_CPF_REF, "", "SGD", "SGD", 1, 0, 0, 0, 0, "", "DESCRIPTION",
                            0, 0, HOURLYRATE, DAILYRATE, 0, 0, 0, 0, 0, TRIAL_RUN, _BATCH_GROUP);
                        if (SCRIPT_RUN && SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE) != 0)
                            MODIFYBASESALARY = SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE);
                    }
                }
                else
                {
                    GetEmployeeBasic(false, CTYPE);
                }
                // Derived wage bases follow the settled basic; UNIONWAGE is cleared on this path.
                UNIONWAGE = 0;
                MSOWAGE = MODIFYBASESALARY;
                CPFWAGE = MODIFYBASESALARY;
                CPFORDINARYWAGE = CPFWAGE;
            }
            else if (CTYPE == "ADV" && Com.LAST_PAYMENT_DATE_STATUS == false)
            {
                UNIONWAGE = 0;
                MSOWAGE = MODIFYBASESALARY;
                CPFWAGE = MODIFYBASESALARY;
                CPFORDINARYWAGE = CPFWAGE;
            }
            else
            {
                // Remaining case (other CTYPE, or the status flag set): start from the stored
                // BASIC row for this cycle, or from zero when there is none.
                OBJTRX.ClearDataSet();
                if (OBJTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "BASIC", TRIAL_RAN))
                {
                    MODIFYBASESALARY = OBJTRX.AMT_EE;
                    DAYSWORKPERMONTH = OBJTRX.FREQUENCY;
                    if (SCRIPT_RUN && SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE) != 0)
                        MODIFYBASESALARY = SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE);
                }
                else
                {
                    MODIFYBASESALARY = 0;
                    DAYSWORKPERMONTH = 0;
                }

                // The non-short-circuit | evaluates both sides; the block runs for cycles "S" and
                // "B" and for any retired employee.
                if ((CYCLE == "S" || CYCLE == "B") | bRETIRED)
                {
                    // Only the cycle named in IsComputeBasic is recomputed here, and only when
                    // IS_ADJ_BASIC is not "T". Otherwise the stored values are kept without a new
                    // Com.UpdateWages call.
                    if (IsComputeBasic != string.Empty && CYCLE == IsComputeBasic)
                    {
                        if (this.IS_ADJ_BASIC != "T")
                        {
                            // HRATE starts as the daily rate, becomes the hourly rate for "H" pay
                            // types, and is 0 for any pay type not starting with "H" or "D". It is
                            // passed in a rate slot of Com.UpdateWages.
                            double HRATE = this.DAILYRATE;

                            if (SCRIPT_RUN && SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE) != 0)
                                MODIFYBASESALARY = SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE);

                            if (this._PAY_TYPE.Length > 0 && this._PAY_TYPE.Substring(0, 1).Trim() == "H")
                            {
                                HRATE = this.HOURLYRATE;
                            }
                            if (!string.IsNullOrEmpty(PAY_TYPE) && PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1) != "H" && PAY_TYPE.Substring(0, 1) != "D")
                            {
                                HRATE = 0;
                            }
                            Com.UpdateWages(this.PERIOD, this.CYCLE, EMPCODE, "BASIC", 0, this.MODIFYBASESALARY,
                            0, this.DEPT, this.COSTCENTER, this.CATEG, this.COMPANYCODE, this._EMPLOYER_CPF_REF, "", "SGD", "SGD", 1, 0, 0, HRATE, 0, "", "DESCRIPTION", 0, 0,
                            this.HOURLYRATE, this.DAILYRATE, 0, 0, 0, 0, this.DAYSWORKPERMONTH, this.TRIAL_RUN, this.BATCH_GROUP);
                        }
                    }
                    else
                    {
                        // Other "S"/"B" cycles, or retirees not matched above, get a zero basic
                        // unless a script supplies a value.
                        MODIFYBASESALARY = 0;
                        DAYSWORKPERMONTH = 0;
                        if (SCRIPT_RUN && SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE) != 0)
                            MODIFYBASESALARY = SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE);
                        Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", 0, MODIFYBASESALARY,
                        0, DEPT, COSTCENTER, CATEG, COMPANYCODE, _EMPLOYER_CPF_REF, "", "SGD", "SGD", 1, 0, 0, 0, 0, "", "DESCRIPTION",
                        0, 0, HOURLYRATE, DAILYRATE, 0, 0, 0, 0, DAYSWORKPERMONTH, TRIAL_RUN, BATCH_GROUP);
                    }

                }
                else if (Com.LAST_PAYMENT_DATE_STATUS == false)
                {
                    // When the status flag is false for other cycles, the full computation in
                    // GetEmployeeBasic runs after the stored values were loaded.
                    GetEmployeeBasic(false, CTYPE);
                }
                MSOWAGE = MODIFYBASESALARY;
                CPFWAGE = MODIFYBASESALARY;
                CPFORDINARYWAGE = CPFWAGE;
            }
            // Copies the final CPF wage for callers that read FCPFWAGE.
            FCPFWAGE = CPFWAGE;
            SM = null;
        }
        #endregion

        /// <summary>
        /// True only for semi-monthly staff whose nearest career row, loaded from PERIODSTARTDATE,
        /// has a pay effective date between the period start and mid dates.
        /// </summary>
        public bool IsIncrementMid()
        {
            bool _IsIncMid = false;

            if (this.Lib == null) this.Lib = new Library();

            _EMP_PROS OBJEMPPROS = new _EMP_PROS(this.CONNECTIONS, this.TRANSACTIONS);
            // Only the first row after Rewind is examined, so a later increment in the same range
            // is not detected.
            OBJEMPPROS.LoadNearest(EMPCODE, PERIODSTARTDATE);
            OBJEMPPROS.Rewind();
            if (OBJEMPPROS.EMP_NO.Trim() == EMPCODE && OBJEMPPROS.PAY_EFFECTIVE_DATE >= PERIODSTARTDATE && OBJEMPPROS.PAY_EFFECTIVE_DATE <= PERIODMIDDATE)
            {
                if (this.ISSEMIMONTHLYSTAFF)
                    _IsIncMid = true;
                else
                    _IsIncMid = false;

            }

            return _IsIncMid;
        }

        /// <summary>
        /// Same test as IsIncrementMid, but up to PERIODENDDATE and for every staff type.
        /// </summary>
        public bool IsIncrementEnd()
        {
            bool _IsIncMid = false;

            if (this.Lib == null) this.Lib = new Library();

            _EMP_PROS OBJEMPROS = new _EMP_PROS(this.CONNECTIONS, this.TRANSACTIONS);
            OBJEMPROS.LoadNearest(EMPCODE, PERIODSTARTDATE);

            if (OBJEMPROS.EMP_NO.Trim() == EMPCODE && OBJEMPROS.PAY_EFFECTIVE_DATE >= PERIODSTARTDATE && OBJEMPROS.PAY_EFFECTIVE_DATE <= PERIODENDDATE)
                _IsIncMid = true;

            OBJEMPROS = null;
            return _IsIncMid;
        }

        /// <summary>
        /// Scales a career amount by SALTYPE and PERCENT_AMT as left by the last career row read. A
        /// "Y" type gives VALUE / 12 * PERCENT_AMT / 100: 24000 at 100 percent gives 2000.
        /// Otherwise, percentages below 100 scale VALUE (500 at 80 gives 400), and 100 or more
        /// returns VALUE unchanged.
        /// </summary>
        public double GetIncrementAmt(double VALUE)
        {
            double RTN_VALUE = VALUE;

            if (this.Lib == null) this.Lib = new Library();

            if (this.SALTYPE.Trim() == "Y")
                RTN_VALUE = Math.Round((VALUE / 12) * this.PERCENT_AMT / 100, 2, MidpointRounding.ToEven);
            else if (PERCENT_AMT < 100)
                RTN_VALUE = Math.Round((VALUE * this.PERCENT_AMT / 100), 2, MidpointRounding.ToEven);

            return RTN_VALUE;
        }

        /// <summary>
        /// Reads the basic from the employee's career rows for a TYPE code. It first sets
        /// BASICENDDATE per TYPE, then scans rows from DOB up to that date, taking the last row's
        /// old or new salary, accumulating in-period increments and copying NVC, MVP and
        /// organisation data. The result is scaled by the row's percentage, divided by 12 for
        /// yearly salary types, rounded to 2 places with banker's rounding, and converted when
        /// IsCurrencyPO is "1".
        /// </summary>
        public double GetBasicSalaryFromCareer(String TYPE)
        {
            double nBASIC = 0;
            double nPERCENT = 100;
            double nINCREMENT_ACCUM;
            int sNEWYR = 0;
            bool bMONTHLYSAL;

            if (this.Lib == null) this.Lib = new Library();


            // "L2MTH" ends the scan the day before the previous period's start, or the day before
            // PERIODENDDATE when no pay group row is found.
            if (TYPE == "L2MTH")
            {
                _PGRP_TRX OBJPGRPTRX1 = new _PGRP_TRX(this.CONNECTIONS, this.TRANSACTIONS);
                OBJPGRPTRX1.ClearDataSet();
                if (this.PAY_GROUP != null && OBJPGRPTRX1.LoadByKey(this.PAY_GROUP, this.Lib.GetLastPeriod(PERIOD))) _BASICENDDATE = OBJPGRPTRX1.START_DATE;
                else _BASICENDDATE = PERIODENDDATE;
                _BASICENDDATE = _BASICENDDATE.AddDays(-1);
                OBJPGRPTRX1 = null;

            }
            else if (TYPE == "LMTH" || TYPE == "OLD_MVC")
            {
                _PGRP_TRX objpgrp = new _PGRP_TRX(this.CONNECTIONS, this.TRANSACTIONS);
                objpgrp.ClearDataSet();
                if (this.PAY_GROUP != null && objpgrp.LoadByKey(this.PAY_GROUP.Trim(), this.Lib.GetLastPeriod(PERIOD))) _BASICENDDATE = objpgrp.END_DATE;
                else _BASICENDDATE = PERIODENDDATE;
                objpgrp = null;
            }
            else if (TYPE == "LAST")
            {
                _PGRP_TRX OBJPGRPTRX = new _PGRP_TRX(this.CONNECTIONS, this.TRANSACTIONS);
                int lastyear = this.NYEAR - 1;
                OBJPGRPTRX.ClearDataSet();
                if (this.PAY_GROUP != null && OBJPGRPTRX.LoadByKey(this.PAY_GROUP, lastyear.ToString() + "12")) this._BASICENDDATE = OBJPGRPTRX.END_DATE;
                else if (OBJPGRPTRX.LoadByKey(this.PAY_GROUP, this.NYEAR.ToString() + "01")) this._BASICENDDATE = OBJPGRPTRX.END_DATE;
                OBJPGRPTRX = null;
            }

            else if (TYPE == "OLD" || TYPE == "OLDN")
            {
                if (this.CYCLE == "E" || this.CYCLE == "S")
                {
                    if (IsIncrementMid())
                    {
                        _BASICENDDATE = PERIODMIDDATE;
                        TYPE = "OLDN";
                    }
                    else if (IsIncrementEnd())
                        _BASICENDDATE = PERIODENDDATE;
                    else
                        _BASICENDDATE = PERIODENDDATE;
                }
                else
                {
                    _BASICENDDATE = PERIODENDDATE;
                }
            }

            else if (TYPE == "NEW" && CYCLE == "M")
                this._BASICENDDATE = PERIODMIDDATE;
            else if (TYPE == "NEW" && (CYCLE == "E" || CYCLE == "S" || CYCLE == "B"))
                this._BASICENDDATE = PERIODENDDATE;
            else if (TYPE == "NEW_MVC" && (CYCLE == "E" || CYCLE == "S" || CYCLE == "B"))
                this._BASICENDDATE = PERIODENDDATE;

            // Reset per call so offsets and accumulated old pay from a previous TYPE do not leak
            // into this one.
            this._INCREMENT_OFFSET = 0;
            nINCREMENT_ACCUM = 0;
            _BASICSTARTDATE = DOB;
            _BASICLGETOLDPAY = false;
            _EMP_PROS OBJEMPPROS = new _EMP_PROS(this.CONNECTIONS, this.TRANSACTIONS);

            if (CYCLE == "E" && !IsHired(PERIODSTARTDATE, PERIODENDDATE) && IsPeriodIncrement(PERIODSTARTDATE, PERIODENDDATE) && IsTerminated(PERIODSTARTDATE, PERIODENDDATE))
            {
                OBJEMPPROS.LoadNearestAscExcludeResigned(this.EMPCODE, this._BASICSTARTDATE);
            }
            else
            {
                OBJEMPPROS.LoadNearestAscExcludeResigned(this.EMPCODE, this._BASICSTARTDATE);
            }

            // The first row decides the starting basic before the loop refines it.
            OBJEMPPROS.Rewind();

            if (this.EMPCODE == OBJEMPPROS.EMP_NO.Trim())
            {
                // MVC types add the row's NVC to the new salary; "LAST" takes the new salary.
                if (TYPE == "NEW_MVC" || TYPE == "OLD_MVC")
                    nBASIC = OBJEMPPROS.NEW_SALARY + OBJEMPPROS.NVC;
                else if (TYPE == "LAST")
                    nBASIC = OBJEMPPROS.NEW_SALARY;
                else
                {
                    // "OLDEXIT" returns the first row's old salary at once, with no percentage,
                    // rounding or currency conversion.
                    if (TYPE == "OLDEXIT")
                    {
                        nBASIC = OBJEMPPROS.OLD_SALARY;
                        return nBASIC;
                    }
                    else if (TYPE == "OLD")
                        nBASIC = OBJEMPPROS.OLD_SALARY;
                    else
                    {
                        // Refreshes SALTYPE and PERCENT_AMT so GetIncrementAmt uses this row's
                        // settings.
                        SALTYPE = (OBJEMPPROS != null) ? OBJEMPPROS.SALTYPE : "";
                        PERCENT_AMT = (OBJEMPPROS != null) ? OBJEMPPROS.PERCENTAMT : 0;

                        // For "OLDN", a negative increment keeps the old salary; otherwise the new
                        // salary is the starting value.
                        if (GetIncrementAmt(OBJEMPPROS.INCREMENT_AMT) < 0 && TYPE == "OLDN")
                            nBASIC = OBJEMPPROS.OLD_SALARY;
                        else

                            nBASIC = OBJEMPPROS.NEW_SALARY;

                        try
                        {
                            // int.Parse throws on a non-numeric MVC; the catch rethrows with a
                            // data-error message and the parser's text.
                            if (TYPE == "NEW" && MVC != null
                                && MVC != "" && int.Parse(MVC) >= 1)
                            {
                                NACCUMNVC = OBJEMPPROS.NVCACCUM;
                                NVCPERCENT = OBJEMPPROS.NVCPERCENT;
                                NVCMAX = OBJEMPPROS.NVCMAX;
                            }
                        }
                        catch (Exception ex)
                        {
                            throw new Exception("MVC variable data error. Basicsalary.cs(ln:1557). " + ex.Message);
                        }

                    }
                }
            }
            else nBASIC = 0;

            // Walks the rows in order. It stops at the first row of another employee or the first
            // row effective after BASICENDDATE, so the last row within the range sets the final
            // values.
            OBJEMPPROS.Rewind();
            for (int ctr = 0; ctr < OBJEMPPROS.RowCount; ctr++)
            {
                SALTYPE = (OBJEMPPROS != null) ? OBJEMPPROS.SALTYPE : "";
                PERCENT_AMT = (OBJEMPPROS != null) ? OBJEMPPROS.PERCENTAMT : 0;

                if (this.EMPCODE != OBJEMPPROS.EMP_NO.Trim())
                    break;

                // For "NEW", every row effective by the period end overwrites the NVC fields, so
                // the latest one wins.
                if (OBJEMPPROS.PAY_EFFECTIVE_DATE <= PERIODENDDATE && TYPE == "NEW")
                {
                    NACCUMNVC = OBJEMPPROS.NVCACCUM;
                    NVCPERCENT = OBJEMPPROS.NVCPERCENT;
                    NVCMAX = OBJEMPPROS.NVCMAX;
                }

                if (OBJEMPPROS.PAY_EFFECTIVE_DATE > this._BASICENDDATE)
                    break;

                // nPERCENT keeps the percentage of the last row processed, and it is applied after
                // the loop.
                if (OBJEMPPROS.PERCENTAMT.ToString().Trim() == "")
                    nPERCENT = 100;
                else
                    nPERCENT = OBJEMPPROS.PERCENTAMT;

                // Rows effective in this period add their scaled increment to INCREMENT_OFFSET.
                // The first of them with an in-period progression date also supplies the
                // pre-increment salary.
                if (OBJEMPPROS.PAY_EFFECTIVE_DATE >= PERIODSTARTDATE)
                {
                    this.INCREMENT_OFFSET += GetIncrementAmt(OBJEMPPROS.INCREMENT_AMT);
                    if (!_BASICLGETOLDPAY && OBJEMPPROS.PROGRESSION_DATE >= PERIODSTARTDATE)
                    {
                        nINCREMENT_ACCUM = OBJEMPPROS.OLD_SALARY;
                        _BASICLGETOLDPAY = true;
                    }
                }

                if (TYPE == "LAST")
                    nBASIC = OBJEMPPROS.NEW_SALARY;
                else if (TYPE == "LMTH")
                    nBASIC = OBJEMPPROS.NEW_SALARY;
                else if (TYPE == "OLD")
                    nBASIC = OBJEMPPROS.OLD_SALARY;

                // This chain sets nBASIC for the row: "MVC97", "NEW", "LMTH" and "LAST" take
                // NEW_SALARY; any other TYPE, the MVC types included, takes OLD_SALARY.
                if (TYPE == "MVC97")
                {
                    nBASIC = OBJEMPPROS.NEW_SALARY;
                    try
                    {
                        if (!string.IsNullOrEmpty(MVC) && Lib.isNumeric(MVC, System.Globalization.NumberStyles.Float) && int.Parse(MVC.Trim()) >= 1)
                        {
                            NACCUMNVC = OBJEMPPROS.NVCACCUM;
                            NVCPERCENT = OBJEMPPROS.NVCPERCENT;
                            NVCMAX = OBJEMPPROS.NVCMAX;
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("MVC variable data error. Basicsalary.cs(ln:1616). " + ex.Message);
                    }

                }
                else if (TYPE == "NEW")
                {
                    // The career row's organisation codes are assigned first and then replaced by
                    // the Empserv* values, so the service-record values are kept.
                    this.COMPANY = OBJEMPPROS.COMPANYCODE;
                    this.DEPT = OBJEMPPROS.DEPARTMENT;
                    this.COSTCENTER = OBJEMPPROS.COST_CENTRE;
                    this.CATEG = OBJEMPPROS.CATEGORY;
                    this.COMPANYCODE = EmpservCompany;

                    this.DEPT = EmpServDepartment;

                    this.COSTCENTER = EmpservCostCenter;

                    this.COMPANY = EmpservCompany;

                    this.CATEG = EmpservCategory;

                    // The first row, and each later row with a nonzero increment, update
                    // PAYMENTDATE and PROGRESSIONDATE, so they end at the latest such row.
                    if (sNEWYR == 0 || OBJEMPPROS.INCREMENT_AMT != 0)
                    {
                        this.PAYMENTDATE = OBJEMPPROS.PAY_EFFECTIVE_DATE;
                        this.PROGRESSIONDATE = OBJEMPPROS.PROGRESSION_DATE;
                        sNEWYR++;
                    }
                    try
                    {
                        if (!string.IsNullOrEmpty(MVC) && Lib.isNumeric(MVC, System.Globalization.NumberStyles.Float) && int.Parse(MVC.Trim()) >= 1)
                        {
                            NACCUMNVC = OBJEMPPROS.NVCACCUM;
                            NVCPERCENT = OBJEMPPROS.NVCPERCENT;
                            NVCMAX = OBJEMPPROS.NVCMAX;
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("MVC variable data error. Basicsalary.cs(ln:1637). " + ex.Message);
                    }

                    nBASIC = OBJEMPPROS.NEW_SALARY;
                    dReferenceSalary = OBJEMPPROS.REF_SALARY;
                }
                else if (TYPE == "LMTH")
                    nBASIC = OBJEMPPROS.NEW_SALARY;
                else if (TYPE == "LAST")
                    nBASIC = OBJEMPPROS.NEW_SALARY;
                else
                    nBASIC = OBJEMPPROS.OLD_SALARY;

                //Need to handle different cal for MVP etc.
                if (!string.IsNullOrEmpty(OBJEMPPROS.MVP_INDICATOR))
                    MVP9397 = OBJEMPPROS.MVP_INDICATOR == "T" ? true : false;
                if (TYPE == "MVC97")
                    MVP2000 = false;
                else
                    MVP2000 = OBJEMPPROS.MVP2000_INDICATOR == "T" ? true : false;
                NADJUST = OBJEMPPROS.GROSS_PAY;
                // Without MVP flags, nBASIC is not changed here and NACTSALARY records basic plus
                // NINCREMENT.
                if (!MVP9397 && !MVP2000)
                {
                    if (TYPE == "NEW" || NINCREMENT != 0)
                        NACTSALARY = nBASIC + NINCREMENT;
                }
                else
                {
                    if (TYPE == "NEW" || NINCREMENT != 0)
                        NACTSALARY = nBASIC + NINCREMENT;
                    // With either MVP flag, the basic becomes ComputeNPVP(basic + NINCREMENT) plus
                    // GROSS_PAY. Under "$PEN" it is then cut to 80 percent: 2500 + 500 gives 3000,
                    // then 2400.
                    nBASIC = this.ComputeNPVP(nBASIC + NINCREMENT, true);
                    nBASIC += this.NADJUST;

                    if (BENEFIT_SCHEME == "$PEN")
                        nBASIC = Math.Round(nBASIC * 80.0 / 100.0, 2, MidpointRounding.ToEven);
                }
                OBJEMPPROS.MoveNext();
            }

            // A pre-increment salary found in the period replaces the old-salary result, so the
            // old basic reflects the row where the progression happened.
            if (TYPE == "OLD" || TYPE == "OLDN")
            {
                if (nINCREMENT_ACCUM > 0)
                    nBASIC = nINCREMENT_ACCUM;
            }

            // Reads SALTYPE from the row where the loop stopped; "Y" marks a yearly salary.
            if (OBJEMPPROS.SALTYPE.ToString().Trim().ToUpper() == "Y")
                bMONTHLYSAL = false;
            else
                bMONTHLYSAL = true;

            OBJEMPPROS = null;

            // Example: a yearly 36000 at 50 percent gives 36000 / 12 * 50 / 100 = 1500; a monthly
            // 3000 at 100 percent stays 3000.
            if (!bMONTHLYSAL)
                nBASIC = Math.Round(((nBASIC / 12) * nPERCENT / 100), 2, MidpointRounding.ToEven);
            else
                nBASIC = Math.Round((nBASIC * nPERCENT / 100), 2, MidpointRounding.ToEven);

            if (this.IsCurrencyPO == "1" && EXCHANGE_RATE > 0)
            {
                nBASIC = nBASIC * EXCHANGE_RATE;
            }

            return nBASIC;
        }


        /// <summary>
        /// Works out and records this cycle's basic. After the adjusted/transfer shortcut and the
        /// early zero returns, it follows the first matching branch: CASUAL, weekly custom, fixed
        /// cycles, a single-day "M" period, time clock, mid-month increment, hire with increment,
        /// resignation with increment, termination, hire, full-month increment, or ordinary pay.
        /// Each branch may take a script override, recomputes pay for daily and hourly staff, and
        /// rounds for Indonesia. Then nBASIC and MODIFYBASESALARY are rounded to 2 places and
        /// Com.INCREMENT_AMT is cleared. ISMODIFY is not read.
        /// </summary>
        public double GetEmployeeBasic(bool ISMODIFY, String CTYPE)
        {
            // An adjusted basic, or a transfer that carries its basic, passes BASESALARY
            // unprorated with FREQUENCY as the day count, and returns it without the final
            // rounding.
            if (IS_ADJ_BASIC == "T" || (PROCESSTRANSFER && TRANSFERBASIC))
            {
                DAYSWORKPERMONTH = FREQUENCY;
                Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", 0, BASESALARY,
                       0, DEPT, COSTCENTER, CATEG, COMPANYCODE, _EMPLOYER_CPF_REF, "", _FCURR_CODE, _FCURR_CODE,
                       1, 0, 0, 0, 0, "", "DESCRIPTION", 0, 0, HOURLYRATE, DAILYRATE, 0, 0, 0, 0, DAYSWORKPERMONTH, TRIAL_RUN, BATCH_GROUP);
                return BASESALARY;
            }

            bool bonus_month = false;
            bool bRehired = false;

            IsFullSalary = false;
            // Only under this _EMP_PROS.CustomizeCompany value, for the end cycle, semi-monthly
            // staff and the listed employment types, are the hourly-to-monthly and rehire checks
            // run. Otherwise both flags stay false.
            if (_EMP_PROS.CustomizeCompany == "LORREVEX" &&
                  CYCLE == "E" && ISSEMIMONTHLYSTAFF && (EMPLOYMENT_TYPE == "MRPE" || EMPLOYMENT_TYPE == "MRPO" || EMPLOYMENT_TYPE == "MRRT"))
            {
                bonus_month = IsLorreVexHourlyToMonthlyStaff(PERIODSTARTDATE, PERIODENDDATE);
                bRehired = IsHired(PERIODSTARTDATE, PERIODENDDATE, PERIODMIDDATE);
            }

            double nBASIC = 0;
            this.SM = new SCRIPT_MAIN(this.CONNECTIONS, this.TRANSACTIONS);
            if (this.Lib == null) this.Lib = new Library();

            _P_HTRX OBJHTRX;

            this._FULL_MONTH_INCREMENTED = false;
            OBJHTRX = new _P_HTRX(this.CONNECTIONS, this.TRANSACTIONS);

            // Loads the other half's stored frequency so GetDayWorkPermonth and proration can
            // subtract days already paid in that half.
            if (CYCLE == "E")
            {
                if (OBJHTRX.LoadByKey(PERIOD, "M", EMPCODE, "BASIC", TRIAL_RAN))
                {
                    SemiMidWrokingDay = OBJHTRX.FREQUENCY;
                }
            }
            else if (CYCLE == "M")
            {
                if (OBJHTRX.LoadByKey(PERIOD, "E", EMPCODE, "BASIC", TRIAL_RAN))
                {
                    SemiEndWorkingDay = OBJHTRX.FREQUENCY;
                }
            }

            // CASUAL does no computation; nBASIC stays 0 and only the final rounding and reset
            // run.
            if (CTYPE == "CASUAL")
            {
            }
            else if (WEEKLY_PAYROLL_CUSTOM == "1")
            {
                if (Is_Found_Basic && !Is_Found_Basic_Now)
                {
                    FREQUENCY = 0;
                    return 0;
                }

                // The weekly custom computation passes its own amount to Com.UpdateWages. Its
                // return value is not used, so this method returns 0 after rounding.
                this.WeeklyPayRollCustomBasic();
            }
            else
            {
                if (Customize_Company == "RES" && Is_Found_Basic)
                {
                    FREQUENCY = 0;
                    return 0;
                }
                // Fixed cycles "1" to "5", and hourly or daily pay types under the
                // Customize_Company match, reuse the stored row. Without one, they pass the script
                // value or 0 to Com.UpdateWages; nBASIC stays 0.
                if (CYCLE == "1" || CYCLE == "2" || CYCLE == "3" || CYCLE == "4" || CYCLE == "5" || (Customize_Company == "RES" && !string.IsNullOrEmpty(PAY_TYPE) && PAY_TYPE.Length > 0 && (PAY_TYPE.Substring(0, 1) == "H" || PAY_TYPE.Substring(0, 1) == "D")))
                {
                    OBJHTRX.ClearDataSet();
                    if (OBJHTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "BASIC", TRIAL_RAN))
                    {
                        DAYSWORKPERMONTH = OBJHTRX.FREQUENCY;
                        MODIFYBASESALARY = OBJHTRX.AMT_EE;
                        if (SCRIPT_RUN && SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE) != 0)
                            MODIFYBASESALARY = SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE);
                    }
                    else
                    {
                        if (SCRIPT_RUN && SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE) != 0)
                            Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", 0, SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE),
                            0, DEPT, COSTCENTER, CATEG, COMPANYCODE, _EMPLOYER_CPF_REF, "", "SGD", "SGD", 1, 0, 0, 0, 0, "", "DESCRIPTION",
                            0, 0, HOURLYRATE, DAILYRATE, 0, 0, 0, 0, 0, TRIAL_RUN, BATCH_GROUP);
                        else
                            Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", 0, 0,
                            0, DEPT, COSTCENTER, CATEG, COMPANYCODE, _EMPLOYER_CPF_REF, "", "SGD", "SGD", 1, 0, 0, 0, 0, "", "DESCRIPTION",
                            0, 0, HOURLYRATE, DAILYRATE, 0, 0, 0, 0, 0, TRIAL_RUN, BATCH_GROUP);
                    }
                }
                else if (CTYPE != "TIMECLK" && CYCLE == "M" && PERIODENDDATE == PERIODMIDDATE)
                {
                    MODIFYBASESALARY = 0;
                    if (!RELOADBASIC)
                        DAYSWORKPERMONTH = FREQUENCY;

                    if (CUSTOMID == "$WKDAY" && RELOADBASIC)
                        FREQUENCY = DAYSWORKPERMONTH;

                    if (SCRIPT_RUN && SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE) != 0)
                        MODIFYBASESALARY = SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE);

                    if ((ISDAILYSTAFF || ISHOURLYSTAFF) && FREQUENCY == 0)
                        MODIFYBASESALARY = 0;
                    else if (ISDAILYSTAFF && this._FREQUENCY > 0)
                        MODIFYBASESALARY = this.Lib.FltRound(this._FREQUENCY * this.DAILYRATE, 2);
                    else if (ISHOURLYSTAFF && this.FREQUENCY > 0)
                        MODIFYBASESALARY = this.Lib.FltRound(this._FREQUENCY * this.HOURLYRATE, 2);
                    // The empty branch leaves DAYSWORKPERMONTH as it is for reloaded transfers
                    // with an "S" pay type. In every other case with reload off, a transfer, or an
                    // "H"/"D" pay type, FREQUENCY becomes the day count.
                    if (PROCESSTRANSFER && RELOADBASIC && _PAY_TYPE.Length > 0 && _PAY_TYPE.Substring(0, 1) == "S")
                    {
                    }
                    else
                        if ((!RELOADBASIC || PROCESSTRANSFER) || (_PAY_TYPE.Length > 0 && (_PAY_TYPE.Substring(0, 1) == "H" || _PAY_TYPE.Substring(0, 1) == "D")))
                            DAYSWORKPERMONTH = FREQUENCY;

                    if (COUNTRY == "INDONESIA")
                    {
                        MODIFYBASESALARY = Math.Round(MODIFYBASESALARY, 0, MidpointRounding.AwayFromZero);
                    }
                    Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", 0, MODIFYBASESALARY,
                    0, DEPT, COSTCENTER, CATEG, COMPANYCODE, _EMPLOYER_CPF_REF, "", _FCURR_CODE, _FCURR_CODE, 1, 0, 0, 0, 0, "", "DESCRIPTION",
                    0, 0, this.HOURLYRATE, this.DAILYRATE, 0, 0, 0, 0, DAYSWORKPERMONTH, TRIAL_RUN, BATCH_GROUP);
                    nBASIC = MODIFYBASESALARY;
                }
                else if (CTYPE == "TIMECLK" && !ISMONTHLYSTAFF)
                {
                    MODIFYBASESALARY = CalculateNonMonthlyStaff();
                    if (CUSTOMID == "$WKDAY" && RELOADBASIC)
                        FREQUENCY = DAYSWORKPERMONTH;

                    if (!RELOADBASIC)
                    {
                        // GetDayWorkPermonth also rewrites DAYSWORKPERMONTH, which the next line
                        // replaces with FREQUENCY.
                        this.MODIFYBASESALARY *= this._FREQUENCY / this.GetDayWorkPermonth();
                        DAYSWORKPERMONTH = _FREQUENCY;
                    }
                    if (SCRIPT_RUN && SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE) != 0)
                        MODIFYBASESALARY = SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE);

                    if ((ISDAILYSTAFF || ISHOURLYSTAFF) && FREQUENCY == 0)
                        MODIFYBASESALARY = 0;
                    else if (ISDAILYSTAFF && this.FREQUENCY > 0)
                        MODIFYBASESALARY = this.Lib.FltRound(this.FREQUENCY * this.DAILYRATE, 2);
                    else if (ISHOURLYSTAFF && this.FREQUENCY > 0)
                        MODIFYBASESALARY = this.Lib.FltRound(this.FREQUENCY * this.HOURLYRATE, 2);
                    if (PROCESSTRANSFER && RELOADBASIC && _PAY_TYPE.Length > 0 && _PAY_TYPE.Substring(0, 1) == "S") // weekly payroll tf,dates cant follow with tf.js
                    {
                    }
                    else
                        if ((!RELOADBASIC || PROCESSTRANSFER) || (_PAY_TYPE.Length > 0 && (_PAY_TYPE.Substring(0, 1) == "H" || _PAY_TYPE.Substring(0, 1) == "D")))
                            DAYSWORKPERMONTH = FREQUENCY;

                    if (COUNTRY == "INDONESIA")
                    {
                        MODIFYBASESALARY = Math.Round(MODIFYBASESALARY, 0, MidpointRounding.AwayFromZero);
                    }
                    nBASIC = MODIFYBASESALARY;
                }
                else if (CYCLE == "M" && !IsHired(PERIODSTARTDATE, PERIODENDDATE) && IsPeriodIncrement(PERIODSTARTDATE.AddDays(1), PERIODMIDDATE))
                {
                    if (!RELOADBASIC)
                        DAYSWORKPERMONTH = this._FREQUENCY;
                    MODIFYBASESALARY = GetIncrementMidMonth();
                    if (CUSTOMID == "$WKDAY" && RELOADBASIC)
                        FREQUENCY = DAYSWORKPERMONTH;

                    if (SCRIPT_RUN && SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE) != 0)
                        MODIFYBASESALARY = SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE);

                    if ((ISDAILYSTAFF || ISHOURLYSTAFF) && _FREQUENCY == 0)
                        MODIFYBASESALARY = 0;
                    else if (ISDAILYSTAFF && this._FREQUENCY > 0)
                        MODIFYBASESALARY = this.Lib.FltRound(this._FREQUENCY * DAILYRATE, 2);
                    else if (ISHOURLYSTAFF && this._FREQUENCY > 0)
                        MODIFYBASESALARY = this.Lib.FltRound(this._FREQUENCY * HOURLYRATE, 2);
                    if (PROCESSTRANSFER && RELOADBASIC && _PAY_TYPE.Length > 0 && _PAY_TYPE.Substring(0, 1) == "S") // weekly payroll tf,dates cant follow with tf.js
                    {
                    }
                    else
                        if ((!RELOADBASIC || PROCESSTRANSFER) || (_PAY_TYPE.Length > 0 && (_PAY_TYPE.Substring(0, 1) == "H" || _PAY_TYPE.Substring(0, 1) == "D")))
                            DAYSWORKPERMONTH = this._FREQUENCY;
                    if (COUNTRY == "INDONESIA")
                    {
                        MODIFYBASESALARY = Math.Round(MODIFYBASESALARY, 0, MidpointRounding.AwayFromZero);
                    }
                    nBASIC = MODIFYBASESALARY;
                    Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", 0, MODIFYBASESALARY,
                    0, DEPT, COSTCENTER, CATEG, COMPANYCODE, _EMPLOYER_CPF_REF, "", _FCURR_CODE, _FCURR_CODE, 1, 0, 0, 0, 0, "", "DESCRIPTION",
                    0, 0, this.HOURLYRATE, this.DAILYRATE, 0, 0, 0, 0, DAYSWORKPERMONTH, TRIAL_RUN, BATCH_GROUP);


                }
                else if (CYCLE == "E" && ((!bonus_month && IsHired(PERIODSTARTDATE, PERIODENDDATE)) || (bonus_month) && bRehired) && IsPeriodIncrement(PERIODSTARTDATE, PERIODENDDATE))
                {
                    if (!RELOADBASIC)
                        DAYSWORKPERMONTH = this._FREQUENCY;
                    // GetHiredIncrement also subtracts the stored "M" row, so this is the
                    // end-cycle remainder.
                    MODIFYBASESALARY = GetHiredIncrement();
                    if (CUSTOMID == "$WKDAY" && RELOADBASIC)
                        FREQUENCY = DAYSWORKPERMONTH;

                    if (SCRIPT_RUN && SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE) != 0)
                        MODIFYBASESALARY = SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE);

                    if ((ISDAILYSTAFF || ISHOURLYSTAFF) && _FREQUENCY == 0)
                        MODIFYBASESALARY = 0;
                    else if (ISDAILYSTAFF && this._FREQUENCY > 0)
                        MODIFYBASESALARY = this.Lib.FltRound(this._FREQUENCY * DAILYRATE, 2);
                    else if (ISHOURLYSTAFF && this._FREQUENCY > 0)
                        MODIFYBASESALARY = this.Lib.FltRound(this._FREQUENCY * HOURLYRATE, 2);
                    if (PROCESSTRANSFER && RELOADBASIC && _PAY_TYPE.Length > 0 && _PAY_TYPE.Substring(0, 1) == "S") // weekly payroll tf,dates cant follow with tf.js
                    {
                    }
                    else
                        if ((!RELOADBASIC || PROCESSTRANSFER) || (_PAY_TYPE.Length > 0 && (_PAY_TYPE.Substring(0, 1) == "H" || _PAY_TYPE.Substring(0, 1) == "D")))
                            DAYSWORKPERMONTH = this.FREQUENCY;

                    if (COUNTRY == "INDONESIA")
                    {
                        MODIFYBASESALARY = Math.Round(MODIFYBASESALARY, 0, MidpointRounding.AwayFromZero);
                    }
                    nBASIC = MODIFYBASESALARY;
                    Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", 0, MODIFYBASESALARY,
                    0, DEPT, COSTCENTER, CATEG, COMPANYCODE, _EMPLOYER_CPF_REF, "", _FCURR_CODE, _FCURR_CODE, 1, 0, 0, 0, 0, "", "DESCRIPTION",
                    0, 0, this.HOURLYRATE, this.DAILYRATE, 0, 0, 0, 0, DAYSWORKPERMONTH, TRIAL_RUN, BATCH_GROUP);


                }
                else if (CYCLE == "E" &&
                        (
                            (!bonus_month && !IsHired(PERIODSTARTDATE, PERIODENDDATE)) || (bonus_month) && bRehired
                        )
                        && IsPeriodIncrement(PERIODSTARTDATE, PERIODENDDATE) && IsTerminated(PERIODSTARTDATE, PERIODENDDATE))
                {
                    if (!RELOADBASIC)
                        DAYSWORKPERMONTH = this._FREQUENCY;
                    MODIFYBASESALARY = GetIncrementResigned();
                    if (CUSTOMID == "$WKDAY" && RELOADBASIC)
                        FREQUENCY = DAYSWORKPERMONTH;

                    if (SCRIPT_RUN && SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE) != 0)
                        MODIFYBASESALARY = SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE);


                    if ((ISDAILYSTAFF || ISHOURLYSTAFF) && _FREQUENCY == 0)
                        MODIFYBASESALARY = 0;
                    else if (ISDAILYSTAFF && this._FREQUENCY > 0)
                        MODIFYBASESALARY = this.Lib.FltRound(this._FREQUENCY * DAILYRATE, 2);
                    else if (ISHOURLYSTAFF && this._FREQUENCY > 0)
                        MODIFYBASESALARY = this.Lib.FltRound(this._FREQUENCY * HOURLYRATE, 2);
                    if (PROCESSTRANSFER && RELOADBASIC && _PAY_TYPE.Length > 0 && _PAY_TYPE.Substring(0, 1) == "S") // weekly payroll tf,dates cant follow with tf.js
                    {
                    }
                    else
                        if ((!RELOADBASIC || PROCESSTRANSFER) || (_PAY_TYPE.Length > 0 && (_PAY_TYPE.Substring(0, 1) == "H" || _PAY_TYPE.Substring(0, 1) == "D")))
                            DAYSWORKPERMONTH = this._FREQUENCY;

                    if (COUNTRY == "INDONESIA")
                    {
                        MODIFYBASESALARY = Math.Round(MODIFYBASESALARY, 0, MidpointRounding.AwayFromZero);
                    }
                    nBASIC = MODIFYBASESALARY;
                    Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", 0, MODIFYBASESALARY,
                    0, DEPT, COSTCENTER, CATEG, COMPANYCODE, _EMPLOYER_CPF_REF, "", _FCURR_CODE, _FCURR_CODE, 1, 0, 0, 0, 0, "", "DESCRIPTION",
                    0, 0, this.HOURLYRATE, this.DAILYRATE, 0, 0, 0, 0, DAYSWORKPERMONTH, TRIAL_RUN, BATCH_GROUP);

                }
                else if (IsTerminated(PERIODSTARTDATE, PERIODENDDATE) || IsMidMonthTerEndMonthProcess())
                {
                    if (!RELOADBASIC)
                        DAYSWORKPERMONTH = this._FREQUENCY;
                    MODIFYBASESALARY = ProrateTerminatedStaff();
                    if (CUSTOMID == "$WKDAY" && RELOADBASIC)
                        FREQUENCY = DAYSWORKPERMONTH;

                    if (SCRIPT_RUN && SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE) != 0)
                        MODIFYBASESALARY = SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE);

                    if ((ISDAILYSTAFF || ISHOURLYSTAFF) && _FREQUENCY == 0)
                        MODIFYBASESALARY = 0;
                    else if (ISDAILYSTAFF && this._FREQUENCY > 0)
                        MODIFYBASESALARY = this.Lib.FltRound(this._FREQUENCY * DAILYRATE, 2);
                    else if (ISHOURLYSTAFF && this._FREQUENCY > 0)
                        MODIFYBASESALARY = this.Lib.FltRound(this._FREQUENCY * HOURLYRATE, 2);
                    if (PROCESSTRANSFER && RELOADBASIC && _PAY_TYPE.Length > 0 && _PAY_TYPE.Substring(0, 1) == "S") // weekly payroll tf,dates cant follow with tf.js
                    {
                    }
                    else
                        if ((!RELOADBASIC || PROCESSTRANSFER) || (_PAY_TYPE.Length > 0 && (_PAY_TYPE.Substring(0, 1) == "H" || _PAY_TYPE.Substring(0, 1) == "D")))
                            DAYSWORKPERMONTH = FREQUENCY;

                    if (COUNTRY == "INDONESIA")
                    {
                        MODIFYBASESALARY = Math.Round(MODIFYBASESALARY, 0, MidpointRounding.AwayFromZero);
                    }
                    nBASIC = MODIFYBASESALARY;
                    Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", 0, MODIFYBASESALARY,
                    0, DEPT, COSTCENTER, CATEG, COMPANYCODE, _EMPLOYER_CPF_REF, "", _FCURR_CODE, _FCURR_CODE, 1, 0, 0, 0, 0, "", "DESCRIPTION",
                    0, 0, this.HOURLYRATE, this.DAILYRATE, 0, 0, 0, 0, DAYSWORKPERMONTH, TRIAL_RUN, BATCH_GROUP);
                }
                else if ((!bonus_month && IsHired(PERIODSTARTDATE, PERIODENDDATE)) || (bonus_month && bRehired))
                {
                    if (!RELOADBASIC)
                        DAYSWORKPERMONTH = this._FREQUENCY;
                    MODIFYBASESALARY = ProrateHireStaff();
                    if (CUSTOMID == "$WKDAY" && RELOADBASIC)
                        FREQUENCY = DAYSWORKPERMONTH;

                    if (SCRIPT_RUN && SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE) != 0)
                        MODIFYBASESALARY = SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE);

                    if ((ISDAILYSTAFF || ISHOURLYSTAFF) && _FREQUENCY == 0)
                        MODIFYBASESALARY = 0;
                    else if (ISDAILYSTAFF && this._FREQUENCY > 0)
                        MODIFYBASESALARY = this.Lib.FltRound(this._FREQUENCY * DAILYRATE, 2);
                    else if (ISHOURLYSTAFF && this._FREQUENCY > 0)
                        MODIFYBASESALARY = this.Lib.FltRound(this._FREQUENCY * HOURLYRATE, 2);
                    if (PROCESSTRANSFER && RELOADBASIC && _PAY_TYPE.Length > 0 && _PAY_TYPE.Substring(0, 1) == "S") // weekly payroll tf,dates cant follow with tf.js
                    {
                    }
                    else
                        if ((!RELOADBASIC || PROCESSTRANSFER) || (_PAY_TYPE.Length > 0 && (_PAY_TYPE.Substring(0, 1) == "H" || _PAY_TYPE.Substring(0, 1) == "D")))
                            DAYSWORKPERMONTH = this._FREQUENCY;

                    if (COUNTRY == "INDONESIA")
                    {
                        MODIFYBASESALARY = Math.Round(MODIFYBASESALARY, 0, MidpointRounding.AwayFromZero);
                    }
                    nBASIC = MODIFYBASESALARY;
                    Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", 0, MODIFYBASESALARY,
                    0, DEPT, COSTCENTER, CATEG, COMPANYCODE, _EMPLOYER_CPF_REF, "", _FCURR_CODE, _FCURR_CODE, 1, 0, 0, 0, 0, "", "DESCRIPTION",
                    0, 0, this.HOURLYRATE, this.DAILYRATE, 0, 0, 0, 0, DAYSWORKPERMONTH, TRIAL_RUN, BATCH_GROUP);
                }
                else if (IsIncrementPeriod(PERIODSTARTDATE, PERIODENDDATE))
                {
                    MODIFYBASESALARY = IncrementProrateBasic();
                    this._FULL_MONTH_INCREMENTED = true;
                    // Called for its side effect of refreshing DAYSWORKPERMONTH and the half-month
                    // day counts before the reload checks.
                    this.GetDayWorkPermonth();
                    if (CUSTOMID == "$WKDAY" && RELOADBASIC)
                        FREQUENCY = DAYSWORKPERMONTH;

                    if (!RELOADBASIC)
                    {
                        // Guards the scaling: with a zero day count the amount is set to 0 instead
                        // of dividing by zero.
                        if (this.DAYSWORKPERMONTH == 0)
                            this.MODIFYBASESALARY = 0;
                        else
                            this.MODIFYBASESALARY *= this._FREQUENCY / this.GetDayWorkPermonth();
                        DAYSWORKPERMONTH = FREQUENCY;
                    }

                    if (SCRIPT_RUN && SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE) != 0)
                        MODIFYBASESALARY = SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE);

                    if (!string.IsNullOrEmpty(_PAY_TYPE) && _PAY_TYPE.Length > 0 && _PAY_TYPE.Substring(0, 1) != "H" && _PAY_TYPE.Substring(0, 1) != "D")
                    {
                        // For pay types not starting with "H" or "D", the rates are rebuilt from
                        // the new BASESALARY. The daily and hourly recomputation below then uses
                        // the post-increment rate.
                        DAILYRATE = Com.GetEmployeeDailyRate(this.BASESALARY, this._HRSWORKPERDAY, this.WKDAYVALUE, this.NWKMONTH, this.WORKDAYFHALF, this.WORKDAYSHALF, this.LASTMTHNDAYS, this.DAYWORKPERWEEK, this.HRSWORKPERYEAR);
                        HOURLYRATE = Com.GetEmployeeHourlyRate(BASESALARY, "BASIC", 12.0, HRSWORKPERYEAR, HRSWORKPERDAY, ALLOWANCESUBNPL);
                    }

                    if ((ISDAILYSTAFF || ISHOURLYSTAFF) && _FREQUENCY == 0)
                        MODIFYBASESALARY = 0;
                    else if (ISDAILYSTAFF && this._FREQUENCY > 0 && CUSTOMID != "$WKDAY")
                        MODIFYBASESALARY = this.Lib.FltRound(this._FREQUENCY * this.DAILYRATE, 2);
                    else if (ISHOURLYSTAFF && this._FREQUENCY > 0)
                        MODIFYBASESALARY = this.Lib.FltRound(this._FREQUENCY * this.HOURLYRATE, 2);
                    if (COUNTRY == "INDONESIA")
                    {
                        MODIFYBASESALARY = Math.Round(MODIFYBASESALARY, 0, MidpointRounding.AwayFromZero);
                    }
                    nBASIC = MODIFYBASESALARY;
                    Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", 0, MODIFYBASESALARY,
                    0, DEPT, COSTCENTER, CATEG, COMPANYCODE, _EMPLOYER_CPF_REF, "", _FCURR_CODE, _FCURR_CODE, 1, 0, 0, 0, 0, "", "DESCRIPTION",
                    0, 0, this.HOURLYRATE, this.DAILYRATE, 0, 0, 0, 0, DAYSWORKPERMONTH, TRIAL_RUN, BATCH_GROUP);

                }
                else
                {
                    MODIFYBASESALARY = GetSemiMonthPay();
                    GetDayWorkPermonth();
                    if (CUSTOMID == "$WKDAY" && RELOADBASIC)
                        FREQUENCY = DAYSWORKPERMONTH;

                    if (!RELOADBASIC)
                    {
                        // Without reload and with TORMENEX_ENABLED, monthly staff are paid
                        // FREQUENCY * DAILYRATE and other staff are scaled by FREQUENCY over the
                        // period day count.
                        if (this._TORMENEX_ENABLED)
                        {
                            if (this.ISMONTHLYSTAFF)
                                this.MODIFYBASESALARY = this.Lib.FltRound(this._FREQUENCY * DAILYRATE, 2);
                            else
                                this.MODIFYBASESALARY *= this._FREQUENCY / this.GetDayWorkPermonth();
                            DAYSWORKPERMONTH = FREQUENCY;
                        }
                        if (this.ISDAILYSTAFF)
                        {
                            this.MODIFYBASESALARY = this.Lib.FltRound(this._FREQUENCY * DAILYRATE, 2);
                        }

                        if (this.ISHOURLYSTAFF)
                        {
                            this.MODIFYBASESALARY = this.Lib.FltRound(this._FREQUENCY * HOURLYRATE, 2);
                        }
                    }
                    if (SCRIPT_RUN && SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE) != 0)
                        MODIFYBASESALARY = SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE);

                    if ((ISDAILYSTAFF || ISHOURLYSTAFF) && _FREQUENCY == 0)
                        MODIFYBASESALARY = 0;
                    else if (ISDAILYSTAFF && this._FREQUENCY > 0)
                        MODIFYBASESALARY = this.Lib.FltRound(this._FREQUENCY * DAILYRATE, 2);
                    else if (ISHOURLYSTAFF && this._FREQUENCY > 0)
                        MODIFYBASESALARY = this.Lib.FltRound(this._FREQUENCY * this.HOURLYRATE, 2);

                    if (COUNTRY == "INDONESIA")
                    {
                        MODIFYBASESALARY = Math.Round(MODIFYBASESALARY, 0, MidpointRounding.AwayFromZero);
                    }
                    nBASIC = MODIFYBASESALARY;
                    Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", 0, MODIFYBASESALARY,
                    0, DEPT, COSTCENTER, CATEG, COMPANYCODE, _EMPLOYER_CPF_REF, "", _FCURR_CODE, _FCURR_CODE, 1, 0, 0, 0, 0, "", "DESCRIPTION",
                    0, 0, this.HOURLYRATE, this.DAILYRATE, 0, 0, 0, 0, DAYSWORKPERMONTH, TRIAL_RUN, BATCH_GROUP);
                }
            }
            OBJHTRX = null;
            SM = null;
            // Rounds to 8 and then 2 places. Negative amounts are rounded on their absolute value
            // and negated, so -12.345 and 12.345 end with the same magnitude.
            nBASIC = nBASIC < 0 ? this.Lib.FltRound(this.Lib.FltRound(Math.Abs(nBASIC), 8), 2) * -1 : this.Lib.FltRound(Math.Round(nBASIC, 8, MidpointRounding.AwayFromZero), 2);
            MODIFYBASESALARY = MODIFYBASESALARY < 0 ? this.Lib.FltRound(this.Lib.FltRound(Math.Abs(MODIFYBASESALARY), 8), 2) * -1 : this.Lib.FltRound(this.Lib.FltRound(MODIFYBASESALARY, 8), 2);

            if (COUNTRY == "INDONESIA")
            {
                nBASIC = Math.Round(nBASIC, 0, MidpointRounding.AwayFromZero);
            }

            // Clears the increment amount that IsPeriodIncrement stored, so the next employee does
            // not inherit it.
            Com.INCREMENT_AMT = 0;
            return nBASIC;
        }

        /// <summary>
        /// Weekly custom version of the GetEmployeeBasic branch ladder, without the cycle-specific
        /// tests. Daily and hourly pay is FREQUENCY times the rate with no 2-place rounding.
        /// Indonesian whole-unit rounding applies only on the termination and hire branches. Every
        /// branch passes its amount to Com.UpdateWages and returns it.
        /// </summary>
        protected double WeeklyPayRollCustomBasic()
        {
            double nBASIC = 0;

            this.SM = new SCRIPT_MAIN(this.CONNECTIONS, this.TRANSACTIONS);
            if (this.Lib == null) this.Lib = new Library();

            this._FULL_MONTH_INCREMENTED = false;

            _P_HTRX OBJHTRX = new _P_HTRX(this.CONNECTIONS, this.TRANSACTIONS);

            // A hire with an increment in the same period is paid across PAYMENTDATE from
            // HIRED_DATE.
            if (IsHired(PERIODSTARTDATE, PERIODENDDATE) && IsPeriodIncrement(PERIODSTARTDATE, PERIODENDDATE))
            {
                if (!RELOADBASIC)
                    DAYSWORKPERMONTH = FREQUENCY;
                MODIFYBASESALARY = GetHiredIncrement();
                if (SCRIPT_RUN && SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE) != 0)
                    MODIFYBASESALARY = SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE);

                if ((ISDAILYSTAFF || ISHOURLYSTAFF) && _FREQUENCY == 0)
                    MODIFYBASESALARY = 0;
                else if (ISDAILYSTAFF && _FREQUENCY > 0)
                    MODIFYBASESALARY = _FREQUENCY * DAILYRATE;
                else if (ISHOURLYSTAFF && _FREQUENCY > 0)
                    MODIFYBASESALARY = _FREQUENCY * HOURLYRATE;
                if (PROCESSTRANSFER && RELOADBASIC && _PAY_TYPE.Length > 0 && _PAY_TYPE.Substring(0, 1) == "S") // weekly payroll tf,dates cant follow with tf.js
                {
                }
                else
                    if ((!RELOADBASIC || PROCESSTRANSFER) || (_PAY_TYPE.Length > 0 && (_PAY_TYPE.Substring(0, 1) == "H" || _PAY_TYPE.Substring(0, 1) == "D")))
                        DAYSWORKPERMONTH = FREQUENCY;

                nBASIC = MODIFYBASESALARY;
                Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", 0, MODIFYBASESALARY,
                    0, DEPT, COSTCENTER, CATEG, COMPANYCODE, _EMPLOYER_CPF_REF, "", _FCURR_CODE, _FCURR_CODE, 1, 0, 0, 0, 0, "", "DESCRIPTION",
                    0, 0, HOURLYRATE, DAILYRATE, 0, 0, 0, 0, DAYSWORKPERMONTH, TRIAL_RUN, BATCH_GROUP);
            }
            else if (!IsHired(PERIODSTARTDATE, PERIODENDDATE) && IsPeriodIncrement(PERIODSTARTDATE, PERIODENDDATE) && IsTerminated(PERIODSTARTDATE, PERIODENDDATE))
            {
                if (!RELOADBASIC)
                    DAYSWORKPERMONTH = FREQUENCY;
                MODIFYBASESALARY = GetIncrementResigned();
                if (SCRIPT_RUN && SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE) != 0)
                    MODIFYBASESALARY = SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE);

                if ((ISDAILYSTAFF || ISHOURLYSTAFF) && _FREQUENCY == 0)
                    MODIFYBASESALARY = 0;
                else if (ISDAILYSTAFF && _FREQUENCY > 0)
                    MODIFYBASESALARY = _FREQUENCY * DAILYRATE;
                else if (ISHOURLYSTAFF && _FREQUENCY > 0)
                    MODIFYBASESALARY = _FREQUENCY * HOURLYRATE;
                if (PROCESSTRANSFER && RELOADBASIC && _PAY_TYPE.Length > 0 && _PAY_TYPE.Substring(0, 1) == "S") // weekly payroll tf,dates cant follow with tf.js
                {
                }
                else
                    if ((!RELOADBASIC || PROCESSTRANSFER) || (_PAY_TYPE.Length > 0 && (_PAY_TYPE.Substring(0, 1) == "H" || _PAY_TYPE.Substring(0, 1) == "D")))
                        DAYSWORKPERMONTH = FREQUENCY;

                nBASIC = MODIFYBASESALARY;
                Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", 0, MODIFYBASESALARY,
                    0, DEPT, COSTCENTER, CATEG, COMPANYCODE, _EMPLOYER_CPF_REF, "", _FCURR_CODE, _FCURR_CODE, 1, 0, 0, 0, 0, "", "DESCRIPTION",
                    0, 0, HOURLYRATE, DAILYRATE, 0, 0, 0, 0, DAYSWORKPERMONTH, TRIAL_RUN, BATCH_GROUP);
            }
            else if (IsTerminated(PERIODSTARTDATE, PERIODENDDATE) || IsMidMonthTerEndMonthProcess())
            {
                if (!RELOADBASIC)
                    DAYSWORKPERMONTH = FREQUENCY;
                MODIFYBASESALARY = ProrateTerminatedStaff();
                if (SCRIPT_RUN && SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE) != 0)
                    MODIFYBASESALARY = SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE);

                if ((ISDAILYSTAFF || ISHOURLYSTAFF) && _FREQUENCY == 0)
                    MODIFYBASESALARY = 0;
                else if (ISDAILYSTAFF && _FREQUENCY > 0)
                    MODIFYBASESALARY = _FREQUENCY * DAILYRATE;
                else if (ISHOURLYSTAFF && _FREQUENCY > 0)
                    MODIFYBASESALARY = _FREQUENCY * HOURLYRATE;
                if (PROCESSTRANSFER && RELOADBASIC && _PAY_TYPE.Length > 0 && _PAY_TYPE.Substring(0, 1) == "S") // weekly payroll tf,dates cant follow with tf.js
                {
                }
                else
                    if ((!RELOADBASIC || PROCESSTRANSFER) || (_PAY_TYPE.Length > 0 && (_PAY_TYPE.Substring(0, 1) == "H" || _PAY_TYPE.Substring(0, 1) == "D")))
                        DAYSWORKPERMONTH = FREQUENCY;

                if (COUNTRY == "INDONESIA")
                {
                    MODIFYBASESALARY = Math.Round(MODIFYBASESALARY, 0, MidpointRounding.AwayFromZero);
                }
                nBASIC = MODIFYBASESALARY;
                Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", 0, MODIFYBASESALARY,
                0, DEPT, COSTCENTER, CATEG, COMPANYCODE, _EMPLOYER_CPF_REF, "", _FCURR_CODE, _FCURR_CODE, 1, 0, 0, 0, 0, "", "DESCRIPTION",
                0, 0, HOURLYRATE, DAILYRATE, 0, 0, 0, 0, DAYSWORKPERMONTH, TRIAL_RUN, BATCH_GROUP);
            }
            else if (IsHired(PERIODSTARTDATE, PERIODENDDATE))
            {
                if (!RELOADBASIC)
                    DAYSWORKPERMONTH = FREQUENCY;
                MODIFYBASESALARY = ProrateHireStaff();  // weekly tf dates
                if (SCRIPT_RUN && SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE) != 0)
                    MODIFYBASESALARY = SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE);

                if ((ISDAILYSTAFF || ISHOURLYSTAFF) && _FREQUENCY == 0)
                    MODIFYBASESALARY = 0;
                else if (ISDAILYSTAFF && _FREQUENCY > 0)
                    MODIFYBASESALARY = _FREQUENCY * DAILYRATE;
                else if (ISHOURLYSTAFF && _FREQUENCY > 0)
                    MODIFYBASESALARY = _FREQUENCY * HOURLYRATE;
                if (PROCESSTRANSFER && RELOADBASIC && _PAY_TYPE.Length > 0 && _PAY_TYPE.Substring(0, 1) == "S") // weekly payroll tf,dates cant follow with tf.js
                {
                }
                else
                    if ((!RELOADBASIC || PROCESSTRANSFER) || (_PAY_TYPE.Length > 0 && (_PAY_TYPE.Substring(0, 1) == "H" || _PAY_TYPE.Substring(0, 1) == "D")))
                        DAYSWORKPERMONTH = FREQUENCY;

                if (COUNTRY == "INDONESIA")
                {
                    MODIFYBASESALARY = Math.Round(MODIFYBASESALARY, 0, MidpointRounding.AwayFromZero);
                }
                nBASIC = MODIFYBASESALARY;
                Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", 0, MODIFYBASESALARY,
                0, DEPT, COSTCENTER, CATEG, COMPANYCODE, _EMPLOYER_CPF_REF, "", _FCURR_CODE, _FCURR_CODE, 1, 0, 0, 0, 0, "", "DESCRIPTION",
                0, 0, HOURLYRATE, DAILYRATE, 0, 0, 0, 0, DAYSWORKPERMONTH, TRIAL_RUN, BATCH_GROUP);
            }
            else if (IsIncrementPeriod(PERIODSTARTDATE, PERIODENDDATE))
            {
                MODIFYBASESALARY = IncrementProrateBasic();
                this._FULL_MONTH_INCREMENTED = true;
                this.GetDayWorkPermonth();

                if (!RELOADBASIC)
                {
                    if (this.DAYSWORKPERMONTH == 0)
                        this.MODIFYBASESALARY = 0;
                    else
                        this.MODIFYBASESALARY *= this._FREQUENCY / this.GetDayWorkPermonth();
                    DAYSWORKPERMONTH = FREQUENCY;
                }

                if (SCRIPT_RUN && SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE) != 0)
                    MODIFYBASESALARY = SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE);

                if (!string.IsNullOrEmpty(_PAY_TYPE) && _PAY_TYPE.Length > 0 && _PAY_TYPE.Substring(0, 1) != "H" && _PAY_TYPE.Substring(0, 1) != "D")
                {
                    // Here the rates are rebuilt from the scaled MODIFYBASESALARY, while
                    // GetEmployeeBasic rebuilds them from BASESALARY.
                    DAILYRATE = Com.GetEmployeeDailyRate(this.MODIFYBASESALARY, this._HRSWORKPERDAY, this.WKDAYVALUE, this.NWKMONTH, this.WORKDAYFHALF, this.WORKDAYSHALF, this.LASTMTHNDAYS, this.DAYWORKPERWEEK, this.HRSWORKPERYEAR);
                    HOURLYRATE = Com.GetEmployeeHourlyRate(this.MODIFYBASESALARY, "BASIC", 12.0, HRSWORKPERYEAR, HRSWORKPERDAY, ALLOWANCESUBNPL);
                }

                if ((ISDAILYSTAFF || ISHOURLYSTAFF) && _FREQUENCY == 0)
                    MODIFYBASESALARY = 0;
                else if (ISDAILYSTAFF && _FREQUENCY > 0)
                    MODIFYBASESALARY = _FREQUENCY * DAILYRATE;
                else if (ISHOURLYSTAFF && _FREQUENCY > 0)
                    MODIFYBASESALARY = _FREQUENCY * HOURLYRATE;

                nBASIC = MODIFYBASESALARY;
                Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", 0, MODIFYBASESALARY,
              0, DEPT, COSTCENTER, CATEG, COMPANYCODE, _EMPLOYER_CPF_REF, "", _FCURR_CODE, _FCURR_CODE, 1, 0, 0, 0, 0, "", "DESCRIPTION",
                0, 0, HOURLYRATE, DAILYRATE, 0, 0, 0, 0, DAYSWORKPERMONTH, TRIAL_RUN, BATCH_GROUP);
            }
            else
            {
                MODIFYBASESALARY = GetSemiMonthPay();
                GetDayWorkPermonth();
                if (SCRIPT_RUN && SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE) != 0)
                    MODIFYBASESALARY = SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE);

                if ((ISDAILYSTAFF || ISHOURLYSTAFF) && _FREQUENCY == 0)
                    MODIFYBASESALARY = 0;
                else if (ISDAILYSTAFF && _FREQUENCY > 0)
                    MODIFYBASESALARY = _FREQUENCY * DAILYRATE;
                else if (ISHOURLYSTAFF && _FREQUENCY > 0)
                    MODIFYBASESALARY = _FREQUENCY * HOURLYRATE;

                nBASIC = MODIFYBASESALARY;
                Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", 0, MODIFYBASESALARY,
                0, DEPT, COSTCENTER, CATEG, COMPANYCODE, _EMPLOYER_CPF_REF, "", _FCURR_CODE, _FCURR_CODE, 1, 0, 0, 0, 0, "", "DESCRIPTION",
                0, 0, HOURLYRATE, DAILYRATE, 0, 0, 0, 0, DAYSWORKPERMONTH, TRIAL_RUN, BATCH_GROUP);
            }
            OBJHTRX = null;
            SM = null;
            return nBASIC;
        }

        #region IncrementProrateBasic
        /// <summary>
        /// Basic for a period that contains an increment. For "M" it is the prorated first half or
        /// normal first-half pay. For "E" it is the full month across the increment, minus the
        /// stored "M" amount for semi-monthly staff unless SkipMidMonthDeduction is set. The weekly
        /// custom case follows the end-cycle rules. It returns 0 when no increment falls in the
        /// period.
        /// </summary>
        public double IncrementProrateBasic()
        {
            double nBASIC = 0;

            if (this.Lib == null) this.Lib = new Library();

            if (this.CYCLE == "M")
            {
                if (this.IsIncrementMid())
                    nBASIC = ProrateSemiMidStaff();
                else
                    nBASIC = GetSemiMonthPay();
            }
            else if (this.CYCLE == "E" && this.ISSEMIMONTHLYSTAFF)
            {
                if (this.IsIncrementPeriod(PERIODSTARTDATE, PERIODENDDATE))
                {
                    _P_HTRX OBJHTRX = new _P_HTRX(this.CONNECTIONS, this.TRANSACTIONS);
                    // Semi-monthly mode is switched off so ProrateMonthlyStaff and its increment
                    // lookup compute the whole month. It is switched back on once the stored
                    // first-half amount has been subtracted.
                    ISSEMIMONTHLYSTAFF = false;
                    nBASIC = ProrateMonthlyStaff();
                    OBJHTRX.ClearDataSet();
                    // Example: full month 3100 minus a stored "M" basic of 1500 leaves 1600 for
                    // the end cycle.
                    if (!SkipMidMonthDeduction)
                    {
                        if (OBJHTRX.LoadByKey(PERIOD, "M", EMPCODE, "BASIC", TRIAL_RAN))
                            nBASIC = nBASIC - OBJHTRX.AMT_EE;
                    }
                    ISSEMIMONTHLYSTAFF = true;
                    OBJHTRX = null;
                }
            }
            else if (this.CYCLE == "E" && !ISSEMIMONTHLYSTAFF)
            {
                if (this.IsIncrementPeriod(PERIODSTARTDATE, PERIODENDDATE))
                    nBASIC = ProrateMonthlyStaff();
            }
            else if (WEEKLY_PAYROLL_CUSTOM == "1")
            {
                if (ISSEMIMONTHLYSTAFF)
                {
                    if (this.IsIncrementPeriod(PERIODSTARTDATE, PERIODENDDATE))
                    {
                        _P_HTRX OBJHTRX = new _P_HTRX(this.CONNECTIONS, this.TRANSACTIONS);
                        ISSEMIMONTHLYSTAFF = false;
                        nBASIC = ProrateMonthlyStaff();
                        OBJHTRX.ClearDataSet();
                        if (OBJHTRX.LoadByKey(PERIOD, "M", EMPCODE, "BASIC", TRIAL_RAN))
                            nBASIC = nBASIC - OBJHTRX.AMT_EE;
                        ISSEMIMONTHLYSTAFF = true;
                        OBJHTRX = null;
                    }
                }

                // Runs after the semi-monthly block. Because the flag was restored to true there,
                // this block only acts for staff that were not semi-monthly.
                if (!ISSEMIMONTHLYSTAFF)
                {
                    if (this.IsIncrementPeriod(PERIODSTARTDATE, PERIODENDDATE))
                        nBASIC = ProrateMonthlyStaff();
                }
            }
            return nBASIC;
        }
        #endregion

        /// <summary>
        /// First-half basic with an increment. Monthly staff get MID_MTH_PERCENT of the old career
        /// basic plus the first-half increment (50 percent of 3000 plus 100 gives 1600), or the
        /// fixed MID_MTH_AMT when no percentage is set. Other staff get only the increment amount.
        /// </summary>
        public double ProrateSemiMidStaff()
        {
            if (this.Lib == null) this.Lib = new Library();
            double nSEMIMID = 0;

            if (this.ISMONTHLYSTAFF)
            {
                if (MID_MTH_PERCENT > 0)
                {
                    nSEMIMID = GetBasicSalaryFromCareer("OLD") * MID_MTH_PERCENT / 100;
                    nSEMIMID += GetIncrementfromCareer(false);
                    nSEMIMID = this.Lib.FltRound(nSEMIMID, 2);
                }
                else if (CYCLE == "M" && MID_MTH_PERCENT == 0 && MID_MTH_AMT == 0)
                {
                    nSEMIMID = 0;
                }
                else nSEMIMID = MID_MTH_AMT;
            }
            else if (this.ISDAILYSTAFF)
            {
                nSEMIMID = GetIncrementfromCareer(false);
                nSEMIMID = this.Lib.FltRound(nSEMIMID, 2);
            }
            else
            {
                nSEMIMID = GetIncrementfromCareer(false);
                nSEMIMID = this.Lib.FltRound(nSEMIMID, 2);
            }
            return nSEMIMID;
        }

        /// <summary>
        /// Full-period basic across an increment. Monthly staff get the old career basic plus the
        /// prorated increment. Daily and hourly staff are paid the old rate for working days before
        /// PAYMENTDATE and the new rate from it: 100 a day for 10 days plus 110 for 12 days gives
        /// 2320.
        /// </summary>
        public double ProrateMonthlyStaff()
        {
            if (this.Lib == null) this.Lib = new Library();
            double nMONTHSALARY = 0;
            Com.PROFILECODE = _PROFILECODE;

            nMONTHSALARY = 0;

            if (ISMONTHLYSTAFF)
            {
                nMONTHSALARY = GetBasicSalaryFromCareer("OLD") + GetIncrementfromCareer(false);
            }
            else if (ISDAILYSTAFF)
            {
                nMONTHSALARY = BASEPREVIOUSSALARY * Com.GetWorkingDay(PERIODSTARTDATE, PAYMENTDATE.AddDays(-1));
                nMONTHSALARY += BASESALARY * Com.GetWorkingDay(PAYMENTDATE, PERIODENDDATE);
                nMONTHSALARY = this.Lib.FltRound(nMONTHSALARY, 2);
            }
            else if (ISHOURLYSTAFF)
            {
                nMONTHSALARY = BASEPREVIOUSSALARY * HRSWORKPERDAY * Com.GetWorkingDay(PERIODSTARTDATE, PAYMENTDATE.AddDays(-1));
                nMONTHSALARY += BASESALARY * HRSWORKPERDAY * Com.GetWorkingDay(PAYMENTDATE, PERIODENDDATE);
                nMONTHSALARY = this.Lib.FltRound(nMONTHSALARY, 2);
            }
            else
            {
                nMONTHSALARY = GetIncrementfromCareer(false);
                nMONTHSALARY = this.Lib.FltRound(nMONTHSALARY, 2);
            }

            // Expatriate codes "T" and "N" convert the result when EXCHANGE_RATE is positive.
            if ((this.EXPATRIATE == "T" || this.EXPATRIATE == "N") && this.EXCHANGE_RATE > 0)
            {
                nMONTHSALARY = nMONTHSALARY * this.EXCHANGE_RATE;
            }

            return nMONTHSALARY;
        }

        /// <summary>
        /// Prorated increment amount for the current cycle. CheckInc fills the progression slots
        /// for the relevant date range, and IncrementCycle turns them into money; a false CheckInc
        /// gives 0. With is_negative_mid true, a zero first-half result for semi-monthly end cycles
        /// returns 0 at once.
        /// </summary>
        public double GetIncrementfromCareer(Boolean is_negative_mid)
        {
            double nINCREMENT;
            if (CYCLE == "M")
            {
                if (CheckInc(PERIODSTARTDATE, PERIODMIDDATE) == false)
                    nINCREMENT = 0;
                else
                    nINCREMENT = IncrementCycle(false);// MID MONTH
            }
            else if (CYCLE == "E" && ISSEMIMONTHLYSTAFF)
            {
                // For semi-monthly staff in the end cycle, an increment in the first half is
                // computed against the mid-month share. A second increment after the mid date adds
                // its own part.
                if (CheckInc(PERIODSTARTDATE, PERIODMIDDATE))
                {
                    if (this.MID_MTH_AMT != 0 && CYCLE == "E")
                        nINCREMENT = IncrementCycle(false);
                    else
                        nINCREMENT = IncrementCycle(true); //END MONTH

                    if (nINCREMENT == 0)
                    {
                        if (is_negative_mid)
                        {
                            nINCREMENT = 0;
                            return nINCREMENT;
                        }


                        if (CheckInc(PERIODSTARTDATE, PERIODENDDATE) == false)
                            nINCREMENT = 0;
                        else
                            nINCREMENT = IncrementCycle(false);
                    }
                    else
                    {
                        // The amount from IncrementCycle replaces the first-half result rather
                        // than adding to it when another increment is found after the mid date.
                        if (CheckInc(PERIODMIDDATE.AddDays(1), PERIODENDDATE))
                            nINCREMENT = IncrementCycle(false);
                    }
                }
                else
                {
                    if (CheckInc(PERIODMIDDATE, PERIODENDDATE) == false)
                        nINCREMENT = 0;
                    else
                        nINCREMENT = IncrementCycle(false);
                }
            }
            else
            {
                if (CheckInc(PERIODSTARTDATE, PERIODENDDATE) == false)
                    nINCREMENT = 0;
                else
                    nINCREMENT = IncrementCycle(false);
            }
            return nINCREMENT;
        }

        /// <summary>
        /// Money value of the increments recorded by CheckInc. For each slot it finds the career
        /// row with the same progression date and career id. Daily staff sum old and new daily
        /// salary times working days per segment. Other staff prorate each increment by the working
        /// days from the progression date to the period end (or termination) over the period's
        /// working days. The sum is rounded to 2 places.
        /// </summary>
        public double IncrementCycle(Boolean CheckFlag)
        {
            if (this.Lib == null) this.Lib = new Library();
            double mBASICINCR = 0, dRELTODAY = 0, dNINCR = 0, nLASTINCR;
            int pnt;
            bool IsFound;

            DateTime dOLDIDATE, dEFID;

            _EMP_PROS OBJEMPPROS = new _EMP_PROS(this.CONNECTIONS, this.TRANSACTIONS);
            Com.PROFILECODE = _PROFILECODE;

            dRELTODAY = Com.GetWorkingDay(PERIODSTARTDATE, PERIODENDDATE);

            mBASICINCR = 0;
            dNINCR = 0;

            for (pnt = 0; pnt <= 10; pnt++)
            {
                IsFound = false;

                // A ten-space slot marks the end of the recorded increments.
                if (CAREERINCDATE[pnt] == new string(' ', 10))
                {
                    break;
                }

                OBJEMPPROS.ClearDataSet();
                OBJEMPPROS.LoadNearestIncrementProgressionPlus(this.EMPCODE, DateTime.Parse(CAREERINCDATE[pnt]));
                OBJEMPPROS.Rewind();

                for (int ctr = 0; ctr < OBJEMPPROS.RowCount; ctr++)
                {
                    if (OBJEMPPROS.EMP_NO.Trim() != EMPCODE)
                        break;
                    // Rows are scanned only while their progression date matches the slot's date;
                    // the career id picks the exact row.
                    if (Lib.ResetDateTime(OBJEMPPROS.PROGRESSION_DATE) != Lib.ResetDateTime(CAREERINCDATE[pnt]))
                        break;
                    if (OBJEMPPROS.CAREERID.ToString() == CAREERINCID[pnt].Trim())
                    {
                        IsFound = true;
                        break;
                    }

                    OBJEMPPROS.MoveNext();
                }
                // PERCENT_AMT and SALTYPE come from the row where the scan stopped, so
                // GetIncrementAmt uses that row's settings.
                PERCENT_AMT = (OBJEMPPROS != null) ? OBJEMPPROS.PERCENTAMT : 0;
                SALTYPE = (OBJEMPPROS != null) ? OBJEMPPROS.SALTYPE : "";

                if (IsFound)
                {
                    dOLDIDATE = DateTime.Parse(CAREERINCDATE[pnt]);

                    // Each increment's segment runs to the day before the next recorded
                    // progression date, or to the mid or end date for the last one.
                    if (CAREERINCDATE[pnt + 1] != "          ")
                        dEFID = DateTime.Parse(CAREERINCDATE[pnt + 1]).AddDays(-1);
                    else if (CYCLE == "M")
                        dEFID = PERIODMIDDATE; // MID MONTH
                    else
                        dEFID = PERIODENDDATE;

                    if (ISDAILYSTAFF)
                    {
                        // Only the first segment also pays the old salary from the cycle start
                        // (the day after mid for semi-monthly end cycles) to the day before the
                        // first progression.
                        if (pnt == 0)
                        {
                            DateTime dPERIODSTARTDATE;
                            if (CYCLE == "M")
                                dPERIODSTARTDATE = PERIODSTARTDATE;
                            else
                            {
                                if (ISSEMIMONTHLYSTAFF)
                                    dPERIODSTARTDATE = PERIODMIDDATE.AddDays(1);
                                else
                                    dPERIODSTARTDATE = PERIODSTARTDATE;
                            }
                            mBASICINCR += OBJEMPPROS.OLD_SALARY * Com.GetWorkingDay(dPERIODSTARTDATE, dOLDIDATE.AddDays(-1));
                        }
                        mBASICINCR += OBJEMPPROS.NEW_SALARY * Com.GetWorkingDay(dOLDIDATE, dEFID);
                    }
                    else
                    {
                        // Example: an increment of 300 at 100 percent with 11 of 22 working days
                        // left gives GetIncrementAmt(3300) / 22 = 150.
                        if (TERMINATION_DATE >= PERIODSTARTDATE && TERMINATION_DATE <= PERIODENDDATE && dRELTODAY > 0)
                            dNINCR = (GetIncrementAmt(OBJEMPPROS.INCREMENT_AMT * Com.GetWorkingDay(dOLDIDATE, TERMINATION_DATE))) / dRELTODAY;
                        else if (dRELTODAY > 0)
                            dNINCR = (GetIncrementAmt(OBJEMPPROS.INCREMENT_AMT * Com.GetWorkingDay(dOLDIDATE, PERIODENDDATE))) / dRELTODAY;


                        // For "M" or when CheckFlag is set, the share outside the mid-month
                        // percentage is removed: with MID_MTH_PERCENT 50 the 150 above drops to 0.
                        if (CYCLE == "M" | CheckFlag)
                            dNINCR = dNINCR - (GetIncrementAmt(OBJEMPPROS.INCREMENT_AMT * (100 - MID_MTH_PERCENT) / 100));

                        mBASICINCR += (dNINCR);
                    }
                }
            }
            nLASTINCR = Math.Round(mBASICINCR, 2, MidpointRounding.ToEven);
            return nLASTINCR;
        }

        /// <summary>
        /// Records the progression dates and career ids of career rows whose progression is on or
        /// after StartDate, stopping at the first row effective after EndDate or belonging to
        /// another employee. At most nine slots are filled because storing stops at the array's
        /// upper index, leaving the last slot blank. It returns true when any such row exists, even
        /// one beyond the stored slots.
        /// </summary>
        public Boolean CheckInc(DateTime StartDate, DateTime EndDate)
        {
            int ans;
            bool val;

            _EMP_PROS OBJEMPPROS = new _EMP_PROS(this.CONNECTIONS, this.TRANSACTIONS);

            if (this.Lib == null) this.Lib = new Library();

            ans = 0;

            for (int i = 0; i <= CAREERINCDATE.GetUpperBound(0); i++)
            {
                // Every call clears all slots to ten spaces, so IncrementCycle never sees dates
                // from a previous range.
                CAREERINCDATE[i] = new string(' ', 10);
                CAREERINCID[i] = new string(' ', 10);
            }


            ans = 0;
            val = false;

            OBJEMPPROS.ClearDataSet();
            OBJEMPPROS.LoadNearest(EMPCODE, StartDate);
            OBJEMPPROS.Rewind();


            for (int i = 0; i < OBJEMPPROS.RowCount; i++)
            {
                if (EMPCODE != OBJEMPPROS.EMP_NO.Trim())
                {
                    break;
                }

                if (OBJEMPPROS.PAY_EFFECTIVE_DATE > EndDate)
                {
                    break;
                }
                if (OBJEMPPROS.PROGRESSION_DATE < StartDate)
                {
                    OBJEMPPROS.MoveNext();
                    continue;
                }
                else
                {
                    val = true;
                    if (ans < CAREERINCDATE.GetUpperBound(0))
                    {
                        // Dates are stored with Lib.DATEFORMAT and parsed back with DateTime.Parse
                        // in IncrementCycle, so both must agree.
                        CAREERINCDATE[ans] = OBJEMPPROS.PROGRESSION_DATE.ToString(Lib.DATEFORMAT);
                        CAREERINCID[ans] = OBJEMPPROS.CAREERID.ToString(); // Attach the career id with the progression
                    }
                    ans++;
                    OBJEMPPROS.MoveNext();
                }
            }
            return val;
        }

        /// <summary>
        /// True when a career row from the nearest point onward has both its pay effective date and
        /// its progression date inside the range, with a nonzero increment. The first match stores
        /// its INCREMENT_AMT in Com.INCREMENT_AMT.
        /// </summary>
        public Boolean IsIncrementPeriod(DateTime PeriodStartDate, DateTime PeriodEndDate)
        {
            Boolean bIncrement = false;

            _EMP_PROS OBJEMPROS = new _EMP_PROS(this.CONNECTIONS, this.TRANSACTIONS);
            OBJEMPROS.ClearDataSet();
            OBJEMPROS.LoadNearest(EMPCODE, PeriodStartDate);
            if (OBJEMPROS.RowCount > 0)
                OBJEMPROS.Rewind();
            for (int ctr = 0; ctr < OBJEMPROS.RowCount; ctr++)
            {

                if (EMPCODE != OBJEMPROS.EMP_NO.Trim())
                    break;
                if (OBJEMPROS.PAY_EFFECTIVE_DATE <= PeriodEndDate && OBJEMPROS.PAY_EFFECTIVE_DATE >= PeriodStartDate &&
                    OBJEMPROS.PROGRESSION_DATE <= PeriodEndDate && OBJEMPROS.PROGRESSION_DATE >= PeriodStartDate)
                {
                    if (OBJEMPROS.INCREMENT_AMT != 0)
                    {
                        Com.INCREMENT_AMT = OBJEMPROS.INCREMENT_AMT;
                        bIncrement = true;
                        break;
                    }
                }
                OBJEMPROS.MoveNext();
            }
            return bIncrement;
        }

        /// <summary>
        /// Hourly-to-monthly check used only under the _EMP_PROS.CustomizeCompany value tested
        /// below. For a nonzero in-period increment of the listed monthly types in the end cycle,
        /// it consults the service record. When the old employment type is one of the listed hourly
        /// codes and differs from the new one, a progression on day 1 returns false and clears
        /// SkipMidMonthDeduction; any other day returns true and sets it.
        /// </summary>
        public Boolean IsLorreVexHourlyToMonthlyStaff(DateTime PeriodStartDate, DateTime PeriodEndDate)
        {
            Boolean bIncrement = false;

            _EMP_PROS OBJEMPROS = new _EMP_PROS(this.CONNECTIONS, this.TRANSACTIONS);
            _EMPSERV OBJEMPSERV;
            OBJEMPROS.ClearDataSet();

            OBJEMPROS.LoadNearest(EMPCODE, PeriodStartDate);
            if (OBJEMPROS.RowCount > 0)
                OBJEMPROS.Rewind();
            for (int ctr = 0; ctr < OBJEMPROS.RowCount; ctr++)
            {

                if (EMPCODE != OBJEMPROS.EMP_NO.Trim())
                    break;


                if (OBJEMPROS.PAY_EFFECTIVE_DATE <= PeriodEndDate && OBJEMPROS.PAY_EFFECTIVE_DATE >= PeriodStartDate &&
                    OBJEMPROS.PROGRESSION_DATE <= PeriodEndDate && OBJEMPROS.PROGRESSION_DATE >= PeriodStartDate)
                {
                    if (OBJEMPROS.INCREMENT_AMT != 0)
                    {

                        if (_EMP_PROS.CustomizeCompany == "LORREVEX" &&
                            (OBJEMPROS.EMPLOYMENT_TYPE == "MRRT" ||
                            OBJEMPROS.EMPLOYMENT_TYPE == "MRGE" ||
                            OBJEMPROS.EMPLOYMENT_TYPE == "MRPE" ||
                            OBJEMPROS.EMPLOYMENT_TYPE == "MRPO") &&
                            CYCLE == "E" && !SkipMidMonthDeduction)
                        {
                            OBJEMPSERV = new _EMPSERV(CONNECTIONS, TRANSACTIONS);
                            if (OBJEMPSERV.LoadEmploymentType(this.EMPCODE, PERIOD))
                            {
                                if (OBJEMPSERV.EMPLOYMENT_TYPE != OBJEMPSERV.OLD_EMPLOYMENT_TYPE &&
                                    (OBJEMPSERV.OLD_EMPLOYMENT_TYPE == "HRRT" || OBJEMPSERV.OLD_EMPLOYMENT_TYPE == "HRCO" || OBJEMPSERV.OLD_EMPLOYMENT_TYPE == "HRNC"
                                    || OBJEMPSERV.OLD_EMPLOYMENT_TYPE == "HRFM" || OBJEMPSERV.OLD_EMPLOYMENT_TYPE == "HRGE"))
                                {
                                    if (OBJEMPROS.PROGRESSION_DATE.Day == 1)
                                    {
                                        SkipMidMonthDeduction = false;
                                        bIncrement = false;
                                        break;
                                    }
                                    SkipMidMonthDeduction = true;
                                    bIncrement = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                OBJEMPROS.MoveNext();
            }
            return bIncrement;
        }

        /// <summary>
        /// Hire proration for the current cycle. "M" pays from HIRED_DATE to the mid date. "E" for
        /// semi-monthly staff pays the second half when hired in the first half, otherwise from
        /// HIRED_DATE, or normal pay when hired before the period. Monthly-cycle staff are paid
        /// from HIRED_DATE to the end. The code string tells ProrateHireTerminate which full-half
        /// comparison applies. The result is rounded to 2 places and is 0 when no branch matches.
        /// </summary>
        public double ProrateHireStaff()
        {
            double nHIREPRORATE = 0;
            if (this.Lib == null) this.Lib = new Library();

            if (ISSEMIMONTHLYSTAFF && CYCLE == "M")
            {
                if (HIRED_DATE >= PERIODSTARTDATE && HIRED_DATE <= PERIODMIDDATE)
                    nHIREPRORATE = ProrateHireTerminate(HIRED_DATE, PERIODMIDDATE, "SM");
            }
            else if (ISSEMIMONTHLYSTAFF && CYCLE == "E")
            {
                if (HIRED_DATE <= PERIODMIDDATE && HIRED_DATE >= PERIODSTARTDATE)
                    nHIREPRORATE = ProrateHireTerminate(PERIODMIDDATE.AddDays(1), PERIODENDDATE, "SE");
                else if (HIRED_DATE >= PERIODSTARTDATE && HIRED_DATE <= PERIODENDDATE)
                    nHIREPRORATE = ProrateHireTerminate(HIRED_DATE, PERIODENDDATE, "ME");
                else
                {
                    nHIREPRORATE = GetSemiMonthPay();
                    GetDayWorkPermonth();
                }
            }
            else if (!ISSEMIMONTHLYSTAFF && CYCLE == "E")
            {
                if (HIRED_DATE >= PERIODSTARTDATE && HIRED_DATE <= PERIODENDDATE)
                {
                    nHIREPRORATE = ProrateHireTerminate(HIRED_DATE, PERIODENDDATE, "SE");
                }
            }
            else if (WEEKLY_PAYROLL_CUSTOM == "1" || (Customize_Company == "RES" && CYCLE == "S"))
            {
                if (ISSEMIMONTHLYSTAFF)
                {
                    if (HIRED_DATE <= PERIODMIDDATE && HIRED_DATE >= PERIODSTARTDATE)
                        nHIREPRORATE = ProrateHireTerminate(PERIODMIDDATE.AddDays(1), PERIODENDDATE, "SE");
                    else if (HIRED_DATE >= PERIODSTARTDATE && HIRED_DATE <= PERIODENDDATE)
                        nHIREPRORATE = ProrateHireTerminate(HIRED_DATE, PERIODENDDATE, "ME");
                    else
                    {
                        nHIREPRORATE = GetSemiMonthPay();
                        GetDayWorkPermonth();
                    }
                }

                if (!ISSEMIMONTHLYSTAFF)
                {
                    if (HIRED_DATE >= PERIODSTARTDATE && HIRED_DATE <= PERIODENDDATE)
                    {
                        nHIREPRORATE = ProrateHireTerminate(HIRED_DATE, PERIODENDDATE, "SE");
                    }
                }
            }
            nHIREPRORATE = this.Lib.FltRound(nHIREPRORATE, 2);
            return nHIREPRORATE;
        }

        /// <summary>
        /// Termination proration. "M" pays from the later of the period start and HIRED_DATE to
        /// TERMINATION_DATE (code "X"), or the first half when the termination is later. "E" for
        /// semi-monthly staff pays from the day after mid, or from a later hire, to
        /// TERMINATION_DATE. Other end cycles pay from the period start or HIRED_DATE to
        /// TERMINATION_DATE.
        /// </summary>
        public double ProrateTerminatedStaff()
        {
            double nTERMINATEPRORATE = 0;
            if (this.Lib == null) this.Lib = new Library();
            if (CYCLE == "M")
            {
                if (TERMINATION_DATE >= PERIODSTARTDATE && TERMINATION_DATE <= PERIODMIDDATE)
                {
                    if (HIRED_DATE >= PERIODSTARTDATE && HIRED_DATE <= PERIODMIDDATE)
                        nTERMINATEPRORATE = ProrateHireTerminate(HIRED_DATE, TERMINATION_DATE, "X");
                    else
                        nTERMINATEPRORATE = ProrateHireTerminate(PERIODSTARTDATE, TERMINATION_DATE, "X");
                }
                else if (HIRED_DATE >= PERIODSTARTDATE && HIRED_DATE <= PERIODMIDDATE)
                    nTERMINATEPRORATE = ProrateHireTerminate(HIRED_DATE, PERIODMIDDATE, "SM");
                else
                    nTERMINATEPRORATE = ProrateHireTerminate(PERIODSTARTDATE, PERIODMIDDATE, "SM");
            }
            else if (CYCLE == "E" && ISSEMIMONTHLYSTAFF)
            {
                if (TERMINATION_DATE >= PERIODMIDDATE || TERMINATION_DATE <= PERIODENDDATE)
                {
                    if (HIRED_DATE >= PERIODMIDDATE && HIRED_DATE <= PERIODENDDATE)
                        nTERMINATEPRORATE = ProrateHireTerminate(HIRED_DATE, TERMINATION_DATE, "ME");
                    else
                        nTERMINATEPRORATE = ProrateHireTerminate(PERIODMIDDATE.AddDays(1), TERMINATION_DATE, "ME");
                }
            }
            else if (CYCLE == "E" && !ISSEMIMONTHLYSTAFF)
            {
                if (HIRED_DATE >= PERIODSTARTDATE && HIRED_DATE <= PERIODENDDATE)
                    nTERMINATEPRORATE = ProrateHireTerminate(HIRED_DATE, TERMINATION_DATE, "SE");
                else
                    nTERMINATEPRORATE = ProrateHireTerminate(PERIODSTARTDATE, TERMINATION_DATE, "SE");
            }
            else if (WEEKLY_PAYROLL_CUSTOM == "1" || (Customize_Company == "RES" && CYCLE == "S"))
            {
                if (ISSEMIMONTHLYSTAFF)
                {
                    if (TERMINATION_DATE >= PERIODMIDDATE || TERMINATION_DATE <= PERIODENDDATE)
                    {
                        if (HIRED_DATE >= PERIODMIDDATE && HIRED_DATE <= PERIODENDDATE)
                            nTERMINATEPRORATE = ProrateHireTerminate(HIRED_DATE, TERMINATION_DATE, "ME");
                        else
                            nTERMINATEPRORATE = ProrateHireTerminate(PERIODMIDDATE.AddDays(1), TERMINATION_DATE, "ME");
                    }
                }

                if (!ISSEMIMONTHLYSTAFF)
                {
                    if (HIRED_DATE >= PERIODSTARTDATE && HIRED_DATE <= PERIODENDDATE)
                        nTERMINATEPRORATE = ProrateHireTerminate(HIRED_DATE, TERMINATION_DATE, "SE");
                    else
                        nTERMINATEPRORATE = ProrateHireTerminate(PERIODSTARTDATE, TERMINATION_DATE, "SE");
                }
            }
            nTERMINATEPRORATE = this.Lib.FltRound(nTERMINATEPRORATE, 2);
            return nTERMINATEPRORATE;
        }

        /// <summary>
        /// Prorates the basic between two dates. When proration is off, it pays normal cycle pay
        /// and may record NPL days. When on, it counts the days, pays a full half when the count
        /// equals that half's days, takes CheckPay's amount when available, or applies the daily
        /// rate or the formula ladder capped at BASESALARY. For "H" pay types the day count is
        /// finally turned into hours.
        /// </summary>
        public double ProrateHireTerminate(DateTime STARTDATE, DateTime ENDDATE, String CTYPE)
        {

            double nBASICSALARY = 0;
            Com.PROFILECODE = _PROFILECODE;

            PRORATEFORMULATYPE = this.HIRE_TERMINATE_PRORATE;

            // For "M" cycles it loads the stored end-cycle frequency; a positive value makes the
            // first half count 0 days for semi-monthly staff.
            if (this.CYCLE == "M")
            {
                _P_HTRX OBJP_HTRX = new _P_HTRX(this.CONNECTIONS, this.TRANSACTIONS);
                OBJP_HTRX.ClearDataSet();
                if (OBJP_HTRX.LoadByKey(this.PERIOD, "E", EMPCODE, "BASIC", TRIAL_RAN))
                {
                    SemiEndWorkingDay = OBJP_HTRX.FREQUENCY;
                }
            }

            if (this.Lib == null) this.Lib = new Library();

            if (this.IS_HIRE_TRMT_PRORATE == "T" || this.IS_HIRE_TRMT_PRORATE == "1")
            {
                if (PRORATEFORMULATYPE == this.CALENDAR_DAY)
                {
                    DAYSWORKPERMONTH = Com.GetWorkingDayByCalendarDay(STARTDATE, ENDDATE);
                }
                else
                {
                    if (CYCLE == "M" && SemiEndWorkingDay > 0 && ISSEMIMONTHLYSTAFF) DAYSWORKPERMONTH = 0;
                    else
                        DAYSWORKPERMONTH = Com.GetWorkingDay(STARTDATE, ENDDATE);
                }

                // A count equal to a full half or month means the span covers it entirely, so
                // normal cycle pay is used instead of a prorated figure.
                if ((CTYPE == "SE" && WORKDAYSHALF + WORKDAYFHALF == DAYSWORKPERMONTH)
                    || (CTYPE == "SM" && WORKDAYFHALF == DAYSWORKPERMONTH)
                    || (CTYPE == "ME" && WORKDAYSHALF == DAYSWORKPERMONTH && HIRED_DATE <= PERIODMIDDATE))
                {
                    nBASICSALARY = GetSemiMonthPay();
                    GetDayWorkPermonth();
                }
                else if (CheckPay() == true)
                {
                    nBASICSALARY = Lib.FltRound(PRORATENSUMBASIC, 2);
                }
                else
                {
                    // Pay types not starting with "S" are paid daily rate times days; for example
                    // 120 a day for 8 days gives 960.
                    if (PAY_TYPE != null && PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1) != "S")
                        nBASICSALARY = GetEmployeeProrateDailyRate() * DAYSWORKPERMONTH;
                    else
                        if (HIRE_TRMT_FLATDAY.ToString() == "1") //HirePrefix =  Flat Day
                        nBASICSALARY = GetEmployeeProrateDailyRate() * DAYSWORKPERMONTH;
                    else
                    {
                        // Each formula converts days to a share of BASESALARY. Under the DAY22
                        // code, 2200 for 11 days gives 2200 * 11 / 22 = 1100.
                        if (PRORATEFORMULATYPE == this.WORKING_YEAR)
                        {
                            if (WKDAYVALUE != 0)
                                nBASICSALARY = BASESALARY * NWKMONTH * DAYSWORKPERMONTH / WKDAYVALUE;
                            else
                                nBASICSALARY = 0;
                        }

                        else if (PRORATEFORMULATYPE == this.WORKINGDAY_PER_MTH)
                            nBASICSALARY = BASESALARY * (DAYSWORKPERMONTH / (WORKDAYSHALF + WORKDAYFHALF));

                        else if (PRORATEFORMULATYPE == this.WORKINGDAY_PER_WEEK)
                            nBASICSALARY = BASESALARY * 12.0 / (52.0 * DAYWORKPERWEEK) * DAYSWORKPERMONTH;

                        else if (PRORATEFORMULATYPE == this.DAY14_PER_MTH)
                            nBASICSALARY = BASESALARY * (DAYSWORKPERMONTH / 14);

                        else if (PRORATEFORMULATYPE == this.DAY24_PER_MTH)
                            nBASICSALARY = BASESALARY * (DAYSWORKPERMONTH / 24);

                        else if (PRORATEFORMULATYPE == this.DAY16_PER_MTH)
                            nBASICSALARY = BASESALARY * (DAYSWORKPERMONTH / 16);

                        else if (PRORATEFORMULATYPE == this.DAY30_PER_MTH)
                            nBASICSALARY = BASESALARY * (DAYSWORKPERMONTH / 30);

                        else if (PRORATEFORMULATYPE == this.DAY26_PER_MTH)
                            nBASICSALARY = BASESALARY * (DAYSWORKPERMONTH / 26);

                        else if (PRORATEFORMULATYPE == this.DAY22_PER_MTH)
                            nBASICSALARY = BASESALARY * (DAYSWORKPERMONTH / 22);

                        else if (PRORATEFORMULATYPE == this.WORKING_HRS)
                            nBASICSALARY = BASESALARY * (DAYSWORKPERMONTH * HRSWORKPERDAY * 12.0 / HRSWORKPERYEAR);

                        else if (PRORATEFORMULATYPE == this.USER_DEFINED_DAYS)
                            nBASICSALARY = BASESALARY * (DAYSWORKPERMONTH / DAYS_PER_USER);
                        else if (PRORATEFORMULATYPE == this.CALENDAR_DAY)
                            nBASICSALARY = BASESALARY * (DAYSWORKPERMONTH / Convert.ToDouble((PERIODENDDATE - PERIODSTARTDATE).Days + 1));

                        // A span covering more days than the formula's divisor would otherwise pay
                        // more than a full month.
                        if (nBASICSALARY > BASESALARY)
                            nBASICSALARY = BASESALARY;
                    }

                    if (PAY_TYPE != null && PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1) == "H")
                        DAYSWORKPERMONTH = DAYSWORKPERMONTH * HRSWORKPERDAY;
                }
            }
            else
            {
                // When proration is off, the days between the cycle start and end not covered by
                // STARTDATE to ENDDATE become INSNPLDAY, and full cycle pay is used.
                if (SUBJECT_NPL == "T")
                {
                    if (CYCLE == "M")
                        INSNPLDAY = Com.GetWorkingDay(PERIODSTARTDATE, PERIODMIDDATE) - Com.GetWorkingDay(STARTDATE, ENDDATE);
                    else if (CYCLE == "E" && !ISSEMIMONTHLYSTAFF)
                        INSNPLDAY = Com.GetWorkingDay(PERIODSTARTDATE, PERIODENDDATE) - Com.GetWorkingDay(STARTDATE, ENDDATE);
                    else if (CYCLE == "E" && ISSEMIMONTHLYSTAFF)
                        INSNPLDAY = Com.GetWorkingDay(PERIODMIDDATE.AddDays(1), PERIODENDDATE) - Com.GetWorkingDay(STARTDATE, ENDDATE);
                }

                if (RELOADBASIC)
                    DAYSWORKPERMONTH = Com.GetWorkingDay(STARTDATE, ENDDATE);
                nBASICSALARY = GetSemiMonthPay();
            }
            return nBASICSALARY;
        }

        /// <summary>
        /// Decides whether ProrateHireTerminate should use PRORATENSUMBASIC. It returns false for a
        /// termination in the first half of an "M" cycle, for pay types not starting with "S", and
        /// for staff that are not semi-monthly. For "M" it scales the mid-month share by the days
        /// worked. For "E" it prorates the month from the later of the period start and HIRED_DATE
        /// to the earlier of TERMINATION_DATE and the period end, then subtracts the stored "M"
        /// row.
        /// </summary>
        public Boolean CheckPay()
        {
            DateTime STARTDATE, ENDDATE;
            bool cp = false;
            Com.PROFILECODE = _PROFILECODE;

            if (this.Lib == null) this.Lib = new Library();

            if (TERMINATION_DATE >= PERIODSTARTDATE && TERMINATION_DATE <= PERIODMIDDATE && CYCLE == "M") cp = false;
            else if (PAY_TYPE != null && PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1) != "S") cp = false;
            else
            if (ISSEMIMONTHLYSTAFF && CYCLE == "M" && DAYSWORKPERMONTH != WORKDAYFHALF)
            {
                cp = true;
                if (MID_MTH_PERCENT != 0)
                    PRORATENSUMBASIC = MID_MTH_PERCENT / 100 * BASESALARY;
                else
                    PRORATENSUMBASIC = MID_MTH_AMT;

                // Example: 50 percent of 3000 is 1500; with 5 days and halves of 11 + 11 the
                // amount is 1500 * 5 * 2 / 22 = 681.82 before rounding.
                PRORATENSUMBASIC = PRORATENSUMBASIC * DAYSWORKPERMONTH * 2 / (WORKDAYFHALF + WORKDAYSHALF);
            }
            else
                if (ISSEMIMONTHLYSTAFF && CYCLE == "E")
            {
                cp = true;
                if (HIRED_DATE <= PERIODSTARTDATE)
                    STARTDATE = PERIODSTARTDATE;
                else
                    STARTDATE = HIRED_DATE;

                if (TERMINATION_DATE >= PERIODSTARTDATE && TERMINATION_DATE <= PERIODENDDATE)
                    ENDDATE = TERMINATION_DATE;
                else
                    ENDDATE = PERIODENDDATE;

                double dHRDAY = GetEmployeeProrateDailyRate();
                double dWorkDay = 0;

                if (PRORATEFORMULATYPE == this.CALENDAR_DAY)
                {
                    DAYSWORKPERMONTH = Com.GetWorkingDayByCalendarDay(STARTDATE, ENDDATE);
                }
                else
                dWorkDay = Com.GetWorkingDay(STARTDATE, ENDDATE);

                if (PAY_TYPE != null && PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1) != "S")
                    PRORATENSUMBASIC = dHRDAY * dWorkDay;
                else
                    if (HIRE_TRMT_FLATDAY.ToString() == "1") //HirePrefix =  Flat Day
                    PRORATENSUMBASIC = dHRDAY * dWorkDay;
                else
                {
                    if (PRORATEFORMULATYPE != this.CALENDAR_DAY)
                        DAYSWORKPERMONTH = dWorkDay;
                    // Re-reads the formula code before the ladder, so any change to
                    // PRORATEFORMULATYPE earlier in the call does not affect this choice.
                    PRORATEFORMULATYPE = HIRE_TERMINATE_PRORATE;

                    if (PRORATEFORMULATYPE == this.WORKING_YEAR)
                        PRORATENSUMBASIC = BASESALARY * 12 * DAYSWORKPERMONTH / WKDAYVALUE;

                    else if (PRORATEFORMULATYPE == this.WORKINGDAY_PER_MTH)
                        PRORATENSUMBASIC = BASESALARY * (DAYSWORKPERMONTH / (WORKDAYSHALF + WORKDAYFHALF));

                    else if (PRORATEFORMULATYPE == this.WORKINGDAY_PER_WEEK)
                        PRORATENSUMBASIC = BASESALARY * 12 / (52 * DAYWORKPERWEEK) * DAYSWORKPERMONTH;

                    else if (PRORATEFORMULATYPE == this.DAY14_PER_MTH)
                        PRORATENSUMBASIC = BASESALARY * (DAYSWORKPERMONTH / 14);

                    else if (PRORATEFORMULATYPE == this.DAY24_PER_MTH)
                        PRORATENSUMBASIC = BASESALARY * (DAYSWORKPERMONTH / 24);

                    else if (PRORATEFORMULATYPE == this.DAY16_PER_MTH)
                        PRORATENSUMBASIC = BASESALARY * (DAYSWORKPERMONTH / 16);

                    else if (PRORATEFORMULATYPE == this.DAY30_PER_MTH)
                        PRORATENSUMBASIC = BASESALARY * (DAYSWORKPERMONTH / 30);

                    else if (PRORATEFORMULATYPE == this.DAY26_PER_MTH)
                        PRORATENSUMBASIC = BASESALARY * (DAYSWORKPERMONTH / 26);

                    else if (PRORATEFORMULATYPE == this.DAY22_PER_MTH)
                        PRORATENSUMBASIC = BASESALARY * (DAYSWORKPERMONTH / 22);

                    else if (PRORATEFORMULATYPE == this.WORKING_HRS)
                        PRORATENSUMBASIC = BASESALARY * (DAYSWORKPERMONTH * HRSWORKPERDAY * 12.0 / HRSWORKPERYEAR);

                    else if (PRORATEFORMULATYPE == this.USER_DEFINED_DAYS)
                        PRORATENSUMBASIC = BASESALARY * (DAYSWORKPERMONTH / DAYS_PER_USER);
                    else if (PRORATEFORMULATYPE == this.CALENDAR_DAY)
                        PRORATENSUMBASIC = BASESALARY * (DAYSWORKPERMONTH / this.Lib.DaysInMonth(Int32.Parse(PERIOD.Substring(4, 2)), Int32.Parse(PERIOD.Substring(0, 4))));

                    if (PRORATENSUMBASIC > BASESALARY)
                        PRORATENSUMBASIC = BASESALARY;
                }
                // The day count is set to the plain working-day span, replacing the
                // formula-specific count used for the amount.
                DAYSWORKPERMONTH = dWorkDay;

                _P_HTRX OBJP_HTRX = new _P_HTRX(this.CONNECTIONS, this.TRANSACTIONS);
                // The first half already paid is removed from both the amount and the day count,
                // so the end cycle records only the remainder.
                if (OBJP_HTRX.LoadByKey(this.PERIOD, "M", EMPCODE, "BASIC", TRIAL_RAN))
                {
                    PRORATENSUMBASIC = PRORATENSUMBASIC - OBJP_HTRX.AMT_EE;
                    DAYSWORKPERMONTH = Com.GetWorkingDay(STARTDATE, ENDDATE); ;
                    DAYSWORKPERMONTH = DAYSWORKPERMONTH - OBJP_HTRX.FREQUENCY;
                }
            }
            else cp = false;
            return cp;
        }

        /// <summary>
        /// Returns and stores the cycle's day (or hour) count. When a hire, termination or
        /// progression falls inside the period, it counts days between dates by calendar or working
        /// days, reduced by the other half's stored frequency for semi-monthly staff. Otherwise it
        /// derives the half-month counts from DAYRATE_FMLR_CODE and chooses the cycle's share.
        /// Finally, transfers and "H"/"D" pay types sync the count with FREQUENCY.
        /// </summary>
        public double GetDayWorkPermonth()
        {
            if ((HIRED_DATE > PERIODSTARTDATE) || ((TERMINATION_DATE >= PERIODSTARTDATE && TERMINATION_DATE < PERIODENDDATE)) || (PROGRESSIONDATE > PERIODSTARTDATE))
            {
                // The calendar choice here follows Com.HIRE_TERMINATE_PRORATE, not this object's
                // HIRE_TERMINATE_PRORATE.
                if (Com.HIRE_TERMINATE_PRORATE == this.CALENDAR_DAY)
                {
                    if (ISSEMIMONTHLYSTAFF)
                    {
                        if (CYCLE == "M")
                        {
                            if (SemiEndWorkingDay == 0)
                                DAYSWORKPERMONTH = Com.GetWorkingDayByCalendarDay(PERIODSTARTDATE, PERIODMIDDATE);
                            else if (SemiEndWorkingDay > 0) DAYSWORKPERMONTH = 0;
                            else DAYSWORKPERMONTH = Com.GetWorkingDayByCalendarDay(PERIODMIDDATE, PERIODENDDATE) - 1 - SemiEndWorkingDay;
                        }
                        else
                        {
                            // Example: 22 working days with 10 already paid in the stored "M" row
                            // leaves 12 for the end cycle.
                            if (SemiMidWrokingDay == 0)
                                DAYSWORKPERMONTH = Com.GetWorkingDayByCalendarDay(PERIODSTARTDATE, PERIODENDDATE);
                            else if (SemiMidWrokingDay > 0) DAYSWORKPERMONTH = Com.GetWorkingDayByCalendarDay(PERIODSTARTDATE, PERIODENDDATE) - SemiMidWrokingDay;
                            else DAYSWORKPERMONTH = Com.GetWorkingDayByCalendarDay(PERIODSTARTDATE, PERIODENDDATE) + SemiMidWrokingDay;
                        }
                    }
                    else
                        DAYSWORKPERMONTH = Com.GetWorkingDayByCalendarDay(PERIODSTARTDATE, PERIODENDDATE);

                    if (PROCESSTRANSFER && RELOADBASIC && _PAY_TYPE.Length > 0 && _PAY_TYPE.Substring(0, 1) == "S") // weekly payroll tf,dates cant follow with tf.js
                    {
                    }
                    else if (PROCESSTRANSFER || (_PAY_TYPE.Length > 0 && (_PAY_TYPE.Substring(0, 1) == "H" || _PAY_TYPE.Substring(0, 1) == "D")))
                    {
                        if (CUSTOMID == "$WKDAY" && RELOADBASIC)
                            FREQUENCY = DAYSWORKPERMONTH;
                        else
                            if (CUSTOMID == "TRIGGERFROMPRORATE")
                            FREQUENCY = DAYSWORKPERMONTH;
                        else
                            DAYSWORKPERMONTH = FREQUENCY;
                    }

                    return DAYSWORKPERMONTH;
                }
                else
                {
                    if (ISSEMIMONTHLYSTAFF)
                    {
                        if (CYCLE == "M")
                        {
                            if (SemiEndWorkingDay == 0)
                                DAYSWORKPERMONTH = Com.GetWorkingDay(PERIODSTARTDATE, PERIODMIDDATE);
                            else if (SemiEndWorkingDay > 0) DAYSWORKPERMONTH = 0;
                            else DAYSWORKPERMONTH = Com.GetWorkingDay(PERIODMIDDATE, PERIODENDDATE) - SemiEndWorkingDay;
                        }
                        else
                        {
                            if (SemiMidWrokingDay == 0)
                                DAYSWORKPERMONTH = Com.GetWorkingDay(PERIODSTARTDATE, PERIODENDDATE);
                            else
                                if (SemiMidWrokingDay > 0) DAYSWORKPERMONTH = Com.GetWorkingDay(PERIODSTARTDATE, PERIODENDDATE) - SemiMidWrokingDay;
                            else DAYSWORKPERMONTH = Com.GetWorkingDay(PERIODSTARTDATE, PERIODENDDATE) + SemiMidWrokingDay;
                        }
                    }
                    else
                        DAYSWORKPERMONTH = Com.GetWorkingDay(PERIODSTARTDATE, PERIODENDDATE);

                    if (PROCESSTRANSFER && RELOADBASIC && _PAY_TYPE.Length > 0 && _PAY_TYPE.Substring(0, 1) == "S") // weekly payroll tf,dates cant follow with tf.js
                    {
                    }
                    else if (PROCESSTRANSFER || (_PAY_TYPE.Length > 0 && (_PAY_TYPE.Substring(0, 1) == "H" || _PAY_TYPE.Substring(0, 1) == "D")))
                    {
                        if (CUSTOMID == "$WKDAY" && RELOADBASIC)
                            FREQUENCY = DAYSWORKPERMONTH;
                        else
                            if (CUSTOMID == "TRIGGERFROMPRORATE")
                            FREQUENCY = DAYSWORKPERMONTH;
                        else
                            DAYSWORKPERMONTH = FREQUENCY;
                    }
                    return DAYSWORKPERMONTH;
                }
            }
            else
            {
                // Without a date event in the period, the half-month day counts come from
                // DAYRATE_FMLR_CODE: some codes count days between dates, the others set fixed
                // equal values for both halves. Any unlisted code leaves both values unchanged.
                if (DAYRATE_FMLR_CODE == "06") //calendar day
                {
                    WORKDAYFHALF = Com.GetWorkingDayByCalendarDay(PERIODSTARTDATE, PERIODMIDDATE);
                    WORKDAYSHALF = Com.GetWorkingDayByCalendarDay(PERIODMIDDATE.AddDays(1), PERIODENDDATE);
                }
                else
                    if (DAYRATE_FMLR_CODE == "01" || DAYRATE_FMLR_CODE == "11" || DAYRATE_FMLR_CODE == "02" || DAYRATE_FMLR_CODE == "10")
                {
                    WORKDAYFHALF = Com.GetWorkingDay(PERIODSTARTDATE, PERIODMIDDATE);
                    WORKDAYSHALF = Com.GetWorkingDay(PERIODMIDDATE.AddDays(1), PERIODENDDATE);
                }
                else
                        if (DAYRATE_FMLR_CODE == "03")
                {
                    WORKDAYFHALF = 13;
                    WORKDAYSHALF = 13;
                }
                else
                            if (DAYRATE_FMLR_CODE == "04")
                {
                    WORKDAYFHALF = 11;
                    WORKDAYSHALF = 11;
                }
                else
                            if (DAYRATE_FMLR_CODE == "05")
                {
                    WORKDAYFHALF = 12;
                    WORKDAYSHALF = 12;
                }
                else
                                if (DAYRATE_FMLR_CODE == "07")
                {
                    WORKDAYFHALF = 7.0;
                    WORKDAYSHALF = 7.0;
                }
                else
                                    if (DAYRATE_FMLR_CODE == "08")
                {
                    WORKDAYFHALF = 15.0;
                    WORKDAYSHALF = 15.0;
                }
                else
                                        if (DAYRATE_FMLR_CODE == "09")
                {
                    WORKDAYFHALF = 8.0;
                    WORKDAYSHALF = 8.0;
                }

                WORKDAYFHALF = WORKDAYFHALF < 0 ? 0 : WORKDAYFHALF;
                WORKDAYSHALF = WORKDAYSHALF < 0 ? 0 : WORKDAYSHALF;


                if (CYCLE == "M")
                {
                    if (ISMONTHLYSTAFF || ISDAILYSTAFF)
                    {
                        // For "M", monthly and daily staff get 0 days when no mid-month share is
                        // set or the end half is already stored; otherwise the first-half count.
                        if (MID_MTH_PERCENT == 0 && MID_MTH_AMT == 0 || SemiEndWorkingDay > 0) DAYSWORKPERMONTH = 0;
                        else
                            if (SemiEndWorkingDay == 0) DAYSWORKPERMONTH = WORKDAYFHALF;
                        else DAYSWORKPERMONTH = WORKDAYFHALF + WORKDAYSHALF - SemiEndWorkingDay;
                    }
                    else
                        if (MID_MTH_PERCENT == 0 && MID_MTH_AMT == 0)
                        DAYSWORKPERMONTH = 0;
                    else
                        DAYSWORKPERMONTH = HRSWORKPERDAY * WORKDAYFHALF;
                }
                else if (CYCLE == "E" || CYCLE == "S")
                {
                    // For "E" and "S", semi-monthly staff get the month minus days already stored
                    // for "M", or just the second half when a mid-month share applies. Others get
                    // both halves.
                    if (ISMONTHLYSTAFF || ISDAILYSTAFF)
                    {

                        if (SemiMidWrokingDay > 0 && ISSEMIMONTHLYSTAFF) DAYSWORKPERMONTH = WORKDAYSHALF + WORKDAYFHALF - SemiMidWrokingDay;
                        else if (ISSEMIMONTHLYSTAFF)
                        {
                            if (IsFullSalary || (MID_MTH_PERCENT == 0 && MID_MTH_AMT == 0)) DAYSWORKPERMONTH = WORKDAYSHALF + WORKDAYFHALF;
                            else DAYSWORKPERMONTH = WORKDAYSHALF;
                        }
                        else DAYSWORKPERMONTH = WORKDAYSHALF + WORKDAYFHALF;
                    }
                    else if (this.ISSEMIMONTHLYSTAFF && (this.MID_MTH_PERCENT != 0 || this.MID_MTH_AMT != 0))
                        DAYSWORKPERMONTH = WORKDAYSHALF * HRSWORKPERDAY;
                    else
                        DAYSWORKPERMONTH = HRSWORKPERDAY * (WORKDAYSHALF + WORKDAYFHALF);
                }
                else if (WEEKLY_PAYROLL_CUSTOM == "1")
                {
                    if (ISMONTHLYSTAFF)
                    {
                        if (ISSEMIMONTHLYSTAFF) DAYSWORKPERMONTH = WORKDAYSHALF;
                        else DAYSWORKPERMONTH = WORKDAYSHALF + WORKDAYFHALF;
                    }
                    else
                        if (ISDAILYSTAFF)
                    {
                        if (ISSEMIMONTHLYSTAFF) DAYSWORKPERMONTH = WORKDAYSHALF;
                        else DAYSWORKPERMONTH = WORKDAYSHALF + WORKDAYFHALF;
                    }
                    else

                        if (ISSEMIMONTHLYSTAFF) DAYSWORKPERMONTH = WORKDAYSHALF * HRSWORKPERDAY;
                    else DAYSWORKPERMONTH = HRSWORKPERDAY * (WORKDAYSHALF + WORKDAYFHALF);
                }
                if (PROCESSTRANSFER && RELOADBASIC && _PAY_TYPE.Length > 0 && _PAY_TYPE.Substring(0, 1) == "S") // weekly payroll tf,dates cant follow with tf.js
                {
                }
                else if (PROCESSTRANSFER || (_PAY_TYPE.Length > 0 && (_PAY_TYPE.Substring(0, 1) == "H" || _PAY_TYPE.Substring(0, 1) == "D")))
                {
                    if (CUSTOMID == "$WKDAY" && RELOADBASIC)
                        FREQUENCY = DAYSWORKPERMONTH;
                    else
                        if (CUSTOMID == "TRIGGERFROMPRORATE")
                        FREQUENCY = DAYSWORKPERMONTH;
                    else
                        DAYSWORKPERMONTH = FREQUENCY;
                }
                return DAYSWORKPERMONTH;
            }
        }

        #region GetMidMonthAmount
        /// <summary>
        /// Amount of the stored "M" BASIC row, or 0. The first lookup only checks that any "M" row
        /// exists for the employee before the BASIC lookup.
        /// </summary>
        public double GetMidMonthAmount()
        {
            double nMID_AMT = 0;
            _P_HTRX OBJHTRX = new _P_HTRX(this.CONNECTIONS, this.TRANSACTIONS);
            OBJHTRX.ClearDataSet();
            if (OBJHTRX.LoadByKey(PERIOD, "M", EMPCODE, TRIAL_RAN))
            {
                if (OBJHTRX.RowCount > 0)
                    OBJHTRX.ClearDataSet();
                if (OBJHTRX.LoadByKey(PERIOD, "M", EMPCODE, "BASIC", TRIAL_RAN))
                    nMID_AMT = OBJHTRX.AMT_EE;
            }
            return nMID_AMT;
        }
        #endregion

        /// <summary>
        /// Normal unprorated pay for the cycle. For "M": the mid-month percentage or amount for
        /// monthly staff, and first-half days times the rate for daily and hourly staff. For "E",
        /// "S" or weekly: the month minus the first-half share for semi-monthly staff, otherwise
        /// the whole month.
        /// </summary>
        public double GetSemiMonthPay()
        {
            double nSEMIMONTH = 0;
            _P_HTRX OBJHTRX = new _P_HTRX(this.CONNECTIONS, this.TRANSACTIONS);
            if (CYCLE == "M")
            {
                if (ISMONTHLYSTAFF)
                {
                    if (MID_MTH_PERCENT > 0)
                    {
                        if (OBJHTRX.LoadByKey(PERIOD, "E", EMPCODE, "BASIC", TRIAL_RAN))
                        {
                            // If the stored end-cycle row already equals the full salary, the
                            // first half pays 0 so the month is not paid twice.
                            if (BASESALARY == OBJHTRX.AMT_EE) nSEMIMONTH = 0;
                            else nSEMIMONTH = MID_MTH_PERCENT / 100 * BASESALARY;
                            SemiEndWorkingDay = OBJHTRX.FREQUENCY;
                        }
                        else
                            nSEMIMONTH = MID_MTH_PERCENT / 100 * BASESALARY;
                    }
                    else
                        nSEMIMONTH = MID_MTH_AMT;
                }
                else if (ISDAILYSTAFF)
                    nSEMIMONTH = WORKDAYFHALF * BASESALARY;
                else
                    nSEMIMONTH = HRSWORKPERDAY * WORKDAYFHALF * BASESALARY;

            }
            else if (CYCLE == "E" || CYCLE == "S" || WEEKLY_PAYROLL_CUSTOM == "1")
            {
                if (ISMONTHLYSTAFF)
                {
                    if (ISSEMIMONTHLYSTAFF)
                    {
                        if (MID_MTH_PERCENT > 0)
                        {
                            OBJHTRX.ClearDataSet();
                            if (OBJHTRX.LoadByKey(PERIOD, "M", EMPCODE, "BASIC", TRIAL_RAN))
                            {
                                // Example: 3000 with a stored "M" basic of 1500 leaves 1500. A
                                // stored 0 leaves the full salary and sets IsFullSalary.
                                nSEMIMONTH = BASESALARY - OBJHTRX.AMT_EE;
                                SemiMidWrokingDay = OBJHTRX.FREQUENCY;

                                if (nSEMIMONTH == BASESALARY && OBJHTRX.AMT_EE == 0)
                                    IsFullSalary = true;
                            }
                            else
                            {
                                nSEMIMONTH = BASESALARY;
                                IsFullSalary = true;
                            }
                        }
                        else
                            nSEMIMONTH = BASESALARY - MID_MTH_AMT;
                    }
                    else
                        nSEMIMONTH = BASESALARY;
                }
                else
                    if (ISDAILYSTAFF)
                {
                    if (ISSEMIMONTHLYSTAFF)
                        nSEMIMONTH = WORKDAYSHALF * BASESALARY;
                    else
                        nSEMIMONTH = (WORKDAYSHALF + WORKDAYFHALF) * BASESALARY;
                }
                else
                        if (ISSEMIMONTHLYSTAFF)
                {
                    // Hourly semi-monthly staff in the end cycle subtract the stored first-half
                    // wages row from the full month. Other cycles pay only the second-half hours.
                    _P_HTRX OBJEXISTTHISMONTHTRX = new _P_HTRX(this.CONNECTIONS, this.TRANSACTIONS);
                    OBJEXISTTHISMONTHTRX.LoadByKey(PERIOD, "M", EMPCODE, "BASIC", "WAGES", TRIAL_RAN);
                    System.Data.DataTable EXISTMHTRX = OBJEXISTTHISMONTHTRX.GetDataSet.Tables[0];
                    if(EXISTMHTRX != null && EXISTMHTRX.Rows.Count > 0 && CYCLE =="E"){
                        nSEMIMONTH = (HRSWORKPERDAY * (WORKDAYSHALF + WORKDAYFHALF) * BASESALARY) - Convert.ToDouble(EXISTMHTRX.Rows[0]["AMT_EE"]);
                    }
                    else if(CYCLE == "E"){
                        nSEMIMONTH = HRSWORKPERDAY * (WORKDAYSHALF + WORKDAYFHALF) * BASESALARY; //if not found, then calculate as normal
                    }
                    else {
                        nSEMIMONTH = HRSWORKPERDAY * WORKDAYSHALF * BASESALARY;
                    }
                }
                else
                    nSEMIMONTH = HRSWORKPERDAY * (WORKDAYSHALF + WORKDAYFHALF) * BASESALARY;
            }
            return nSEMIMONTH;
        }
        #region GetIncrementResigned
        /// <summary>
        /// Pay for a period where the employee resigns and an increment falls. If the increment is
        /// effective after the termination, all days are paid at BASEPREVIOUSSALARY. Otherwise days
        /// before PAYMENTDATE use the previous rate and days from it to TERMINATION_DATE the new
        /// rate. The sum is rounded to 2 places and the stored "M" row is subtracted.
        /// </summary>
        public Double GetIncrementResigned()
        {
            if (this.Lib == null) this.Lib = new Library();

            RESNSALARY1 = 0;
            RESNSALARY2 = 0;
            Com.PROFILECODE = _PROFILECODE;
            if (PAYMENTDATE > TERMINATION_DATE)// resign within this month before incremented 
            {
                if (RELOADBASIC) DAYSWORKPERMONTH = Com.GetWorkingDay(PERIODSTARTDATE, TERMINATION_DATE);
                RESNSALARY1 = GetSalary(BASEPREVIOUSSALARY, DAYSWORKPERMONTH);
            }
            else
            {
                if (RELOADBASIC)
                {
                    DAYSWORKPERMONTH = Com.GetWorkingDay(PERIODSTARTDATE, TERMINATION_DATE);
                    RESNSALARY1 = GetSalary(BASEPREVIOUSSALARY, Com.GetWorkingDay(PERIODSTARTDATE, PAYMENTDATE.AddDays(-1)));
                    RESNSALARY2 = GetSalary(BASESALARY, Com.GetWorkingDay(PAYMENTDATE, TERMINATION_DATE));
                }
                else
                {
                    // Without reload, the day count covers only the days before PAYMENTDATE, while
                    // both parts are still computed.
                    DAYSWORKPERMONTH = Com.GetWorkingDay(PERIODSTARTDATE, PAYMENTDATE.AddDays(-1));
                    RESNSALARY1 = GetSalary(BASEPREVIOUSSALARY, Com.GetWorkingDay(PERIODSTARTDATE, PAYMENTDATE.AddDays(-1)));
                    RESNSALARY2 = GetSalary(BASESALARY, Com.GetWorkingDay(PAYMENTDATE, TERMINATION_DATE));
                }
            }

            // For "H" pay types the day count is turned into hours before the first half's
            // frequency is subtracted.
            if (PAY_TYPE != null && PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1) == "H")
                DAYSWORKPERMONTH = DAYSWORKPERMONTH * HRSWORKPERDAY;
            double nRNSALARY = Math.Round(RESNSALARY1 + RESNSALARY2, 2, MidpointRounding.ToEven);
            _P_HTRX trx = new _P_HTRX(this.CONNECTIONS, this.TRANSACTIONS);
            trx.ClearDataSet();
            // The broader "M" lookup only confirms that a first-half row exists before loading its
            // BASIC row.
            if (trx.LoadByKey(PERIOD, "M", EMPCODE, TRIAL_RAN))
            {
                trx.ClearDataSet();
                if (trx.LoadByKey(PERIOD, "M", EMPCODE, "BASIC", TRIAL_RAN))
                {
                    nRNSALARY = nRNSALARY - trx.AMT_EE;
                    DAYSWORKPERMONTH = DAYSWORKPERMONTH - trx.FREQUENCY;
                }
            }
            return nRNSALARY;
        }
        #endregion

        /// <summary>
        /// Picks the termination test by cycle: first half for "M", second half for semi-monthly
        /// "E", whole month for other "E" and for weekly or the Customize_Company "S" cycle. Any
        /// other cycle returns false.
        /// </summary>
        public Boolean IsTerminated(DateTime PeriodStartDate, DateTime PeriodEndDate)
        {
            bool TERMINATE = false;
            if (CYCLE == "M")
                TERMINATE = CheckMidTerm();
            else if (CYCLE == "E" && ISSEMIMONTHLYSTAFF)
                TERMINATE = CheckSemiTerm();
            else if (CYCLE == "E" && !ISSEMIMONTHLYSTAFF)
                TERMINATE = CheckEndTerm();
            else
    if (WEEKLY_PAYROLL_CUSTOM == "1" || (Customize_Company == "RES" && CYCLE == "S"))//want to cacaulte weekly basic , journals are diff wag to nonweekly
                TERMINATE = CheckEndTerm();
            return TERMINATE;
        }

        /// <summary>
        /// True when the employee leaves after the mid date but before the period end, or is hired
        /// after the mid date and leaves by the end, with fewer working days than the second half.
        /// </summary>
        public Boolean CheckSemiTerm()
        {
            Boolean bTERMINATE = false;

            if (TERMINATION_DATE >= PERIODMIDDATE && TERMINATION_DATE < PERIODENDDATE)
                bTERMINATE = CheckFull(PERIODMIDDATE.AddDays(1), TERMINATION_DATE, WORKDAYSHALF);
            else
                if (HIRED_DATE >= PERIODMIDDATE && TERMINATION_DATE <= PERIODENDDATE)
                bTERMINATE = CheckFull(HIRED_DATE, TERMINATION_DATE, WORKDAYSHALF);

            return bTERMINATE;
        }

        /// <summary>
        /// A termination in the first half is always treated as terminated. Otherwise a first-half
        /// hire counts only when the span to TERMINATION_DATE is not a full half.
        /// </summary>
        public Boolean CheckMidTerm()
        {
            Boolean bTERMINATE = false;

            if (TERMINATION_DATE >= PERIODSTARTDATE && TERMINATION_DATE <= PERIODMIDDATE)
                bTERMINATE = true;
            else
                if (HIRED_DATE > PERIODSTARTDATE && HIRED_DATE <= PERIODMIDDATE)
                bTERMINATE = CheckFull(HIRED_DATE, TERMINATION_DATE, WORKDAYFHALF);

            return bTERMINATE;
        }

        /// <summary>
        /// True when the termination falls before the period end and the span is not a full month,
        /// or when a mid-period hire leaves on the last day. In the weekly custom case, leaving on
        /// the last day always counts.
        /// </summary>
        public Boolean CheckEndTerm()
        {
            Boolean bTERMINATE = false;
            if (TERMINATION_DATE >= PERIODSTARTDATE && TERMINATION_DATE < PERIODENDDATE)
                bTERMINATE = CheckFull(PERIODSTARTDATE, TERMINATION_DATE, WORKDAYFHALF + WORKDAYSHALF);
            else
                if (HIRED_DATE > PERIODSTARTDATE && TERMINATION_DATE == PERIODENDDATE)
                bTERMINATE = CheckFull(HIRED_DATE, PERIODENDDATE, WORKDAYFHALF + WORKDAYSHALF);
            else
                if ((TERMINATION_DATE == PERIODENDDATE) && WEEKLY_PAYROLL_CUSTOM == "1")
                return true;
            return bTERMINATE;
        }

        /// <summary>
        /// True for semi-monthly staff in the end cycle who left before the mid date while
        /// Com.LAST_PAYMENT_DATE is after it, so the end cycle still prorates them.
        /// </summary>
        public Boolean IsMidMonthTerEndMonthProcess()
        {
            bool bReturn = false;

            if (TERMINATION_DATE < PERIODMIDDATE && ISSEMIMONTHLYSTAFF && Com.LAST_PAYMENT_DATE > PERIODMIDDATE && CYCLE == "E")
            {
                bReturn = true;
            }
            return bReturn;
        }

        #region GetHiredIncrement
        /// <summary>
        /// Pay for a hire in a period with an increment. It pays from HIRED_DATE at the previous
        /// rate to the day before PAYMENTDATE and at the new rate from it, to TERMINATION_DATE when
        /// the employee also leaves in the period, otherwise to the period end. The sum is rounded
        /// to 2 places and the stored "M" BASIC row is subtracted.
        /// </summary>
        public double GetHiredIncrement()
        {
            double nHISALARY = 0;
            HIREDNSALARY1 = 0;
            HIREDNSALARY2 = 0;
            Com.PROFILECODE = _PROFILECODE;
            if (this.Lib == null) this.Lib = new Library();

            if (TERMINATION_DATE >= PERIODSTARTDATE && TERMINATION_DATE <= PERIODENDDATE)
            {
                // Leaving before the increment takes effect means only the previous rate applies.
                if (TERMINATION_DATE < PAYMENTDATE)
                {
                    if (RELOADBASIC) DAYSWORKPERMONTH = Com.GetWorkingDay(HIRED_DATE, TERMINATION_DATE);
                    HIREDNSALARY1 = GetSalary(BASEPREVIOUSSALARY, DAYSWORKPERMONTH);
                }
                else
                {
                    DAYSWORKPERMONTH = Com.GetWorkingDay(HIRED_DATE, TERMINATION_DATE);
                    HIREDNSALARY1 = GetSalary(BASEPREVIOUSSALARY, Com.GetWorkingDay(HIRED_DATE, PAYMENTDATE.AddDays(-1)));
                    HIREDNSALARY2 = GetSalary(BASESALARY, Com.GetWorkingDay(PAYMENTDATE, TERMINATION_DATE));
                }
                nHISALARY = Math.Round(HIREDNSALARY1 + HIREDNSALARY2, 2, MidpointRounding.ToEven);
            }
            else
            {
                if (RELOADBASIC) DAYSWORKPERMONTH = Com.GetWorkingDay(HIRED_DATE, PERIODENDDATE);
                HIREDNSALARY1 = GetSalary(BASEPREVIOUSSALARY, Com.GetWorkingDay(HIRED_DATE, PAYMENTDATE.AddDays(-1)));
                HIREDNSALARY2 = GetSalary(BASESALARY, Com.GetWorkingDay(PAYMENTDATE, PERIODENDDATE));
                nHISALARY = Math.Round(HIREDNSALARY1 + HIREDNSALARY2, 2, MidpointRounding.ToEven);
            }

            _P_HTRX trx = new _P_HTRX(this.CONNECTIONS, this.TRANSACTIONS);
            if (trx.LoadByKey(PERIOD, "M", EMPCODE, "BASIC", TRIAL_RAN))
            {
                nHISALARY = nHISALARY - trx.AMT_EE;
                DAYSWORKPERMONTH = DAYSWORKPERMONTH - trx.FREQUENCY;
            }
            trx = null;
            return nHISALARY;
        }
        #endregion

        /// <summary>
        /// Like IsIncrementPeriod, with extras. Its parameters hide the properties of the same
        /// name. Under the tested _EMP_PROS.CustomizeCompany value, end cycles for other employment
        /// types start the search at the mid date, and performance bonus rows near the range set
        /// PB_BONUS or PB_BONUS_AI. The first nonzero in-range increment sets IsIncrementThisMonth
        /// and PayEffDate, may set SkipMidMonthDeduction, and returns true.
        /// </summary>
        public Boolean IsPeriodIncrement(DateTime PERIODSTARTDATE, DateTime PERIODENDDATE)
        {
            Boolean bIncrement = false;

            _EMP_PROS OBJEMPROS = new _EMP_PROS(this.CONNECTIONS, this.TRANSACTIONS);
            _EMPSERV OBJEMPSERV;
            OBJEMPROS.ClearDataSet();
            if (_EMP_PROS.CustomizeCompany == "LORREVEX" &&
                CYCLE == "E" && (EMPLOYMENT_TYPE != "SAEE" && EMPLOYMENT_TYPE != "SATM" && EMPLOYMENT_TYPE != "SAGA"))
                PERIODSTARTDATE = this.PERIODMIDDATE;
            if (OBJEMPROS.LoadNearest(EMPCODE, PERIODSTARTDATE))
            {
                for (int ctr = 0; ctr < OBJEMPROS.RowCount; ctr++)
                {

                    if (EMPCODE != OBJEMPROS.EMP_NO.Trim())
                        break;
                    if (_EMP_PROS.CustomizeCompany == "LORREVEX" && OBJEMPROS.PB_BONUS != decimal.Zero
                        && OBJEMPROS.PAY_EFFECTIVE_DATE <= PERIODENDDATE
                        && OBJEMPROS.PAY_EFFECTIVE_DATE >= PERIODSTARTDATE.AddDays(-1))
                    {

                        // Which cycle picks up the bonus depends on employment type, and for other
                        // types on whether the effective day is up to the 15th ("M") or after it
                        // ("E").
                        if (OBJEMPROS.EMPLOYMENT_TYPE == "SAEE" || OBJEMPROS.EMPLOYMENT_TYPE == "SATM")
                            PB_BONUS = OBJEMPROS.PB_BONUS; //Permanent
                        else
                            if ((OBJEMPROS.EMPLOYMENT_TYPE == "SAGA" && CYCLE == "E")) //part time
                                PB_BONUS = OBJEMPROS.PB_BONUS;
                            else
                                if (OBJEMPROS.PAY_EFFECTIVE_DATE.Day < 16 && CYCLE == "M") PB_BONUS = OBJEMPROS.PB_BONUS;
                                else
                                    if (OBJEMPROS.PAY_EFFECTIVE_DATE.Day > 15 && CYCLE == "E") PB_BONUS = OBJEMPROS.PB_BONUS;

                        if (OBJEMPROS.CODE.Trim().ToUpper() == "INCR")
                        {
                            PB_BONUS_AI = PB_BONUS;
                            PB_BONUS = decimal.Zero;
                        }
                    }

                    if (OBJEMPROS.PAY_EFFECTIVE_DATE <= PERIODENDDATE && OBJEMPROS.PAY_EFFECTIVE_DATE >= PERIODSTARTDATE &&
                        OBJEMPROS.PROGRESSION_DATE <= PERIODENDDATE && OBJEMPROS.PROGRESSION_DATE >= PERIODSTARTDATE)
                    {
                        if (OBJEMPROS.INCREMENT_AMT != 0)
                        {

                            if (_EMP_PROS.CustomizeCompany == "LORREVEX" &&
                                (OBJEMPROS.EMPLOYMENT_TYPE == "MRRT" ||
                                OBJEMPROS.EMPLOYMENT_TYPE == "MRPE" ||
                                OBJEMPROS.EMPLOYMENT_TYPE == "MRPO" ||
                                OBJEMPROS.EMPLOYMENT_TYPE == "MRGE") &&
                                CYCLE == "E" && !SkipMidMonthDeduction)
                            {
                                OBJEMPSERV = new _EMPSERV(CONNECTIONS, TRANSACTIONS);
                                if (OBJEMPSERV.LoadEmploymentType(this.EMPCODE, PERIOD))
                                {
                                    if (OBJEMPSERV.EMPLOYMENT_TYPE != OBJEMPSERV.OLD_EMPLOYMENT_TYPE &&
                                        (OBJEMPSERV.OLD_EMPLOYMENT_TYPE == "HRRT" || OBJEMPSERV.OLD_EMPLOYMENT_TYPE == "HRCO" || OBJEMPSERV.OLD_EMPLOYMENT_TYPE == "HRNC"
                                        || OBJEMPSERV.OLD_EMPLOYMENT_TYPE == "HRFM" || OBJEMPSERV.OLD_EMPLOYMENT_TYPE == "HRGE"))
                                    {
                                        if (OBJEMPROS.PROGRESSION_DATE.Day == 1)
                                            SkipMidMonthDeduction = false;
                                        else
                                            SkipMidMonthDeduction = true;
                                    }
                                }
                            }
                            bIncrement = true;
                            this.IsIncrementThisMonth = true;
                            PayEffDate = OBJEMPROS.PAY_EFFECTIVE_DATE;
                            OBJEMPROS.MoveNext();
                            break;
                        }
                    }
                    OBJEMPROS.MoveNext();
                }
            }
            OBJEMPROS = null;
            return bIncrement;
        }

        /// <summary>
        /// True only for a hire after the period start, up to the end date, whose span is not a
        /// full month of working days.
        /// </summary>
        public Boolean IsHired(DateTime PERIODSTARTDATE, DateTime PERIODENDDATE)
        {
            if (HIRED_DATE > PERIODSTARTDATE && HIRED_DATE <= PERIODENDDATE)
                return CheckFull(HIRED_DATE, PERIODENDDATE, (WORKDAYFHALF + WORKDAYSHALF));
            return false;
        }

        /// <summary>
        /// Cycle-aware hire test: "M" checks hires in the first half, "E" and the Customize_Company
        /// "S" cycle check hires after the mid date. Each compares the span with a full month of
        /// working days, using the parameters that hide the properties.
        /// </summary>
        public Boolean IsHired(DateTime PERIODSTARTDATE, DateTime PERIODENDDATE, DateTime PERIODMIDDATE)
        {
            Boolean bHired = false;
            if (CYCLE == "M")
            {
                if (HIRED_DATE >= PERIODSTARTDATE && HIRED_DATE <= PERIODMIDDATE)
                    bHired = CheckFull(HIRED_DATE, PERIODMIDDATE, (WORKDAYFHALF + WORKDAYSHALF));
                else
                    bHired = false;
            }
            if (CYCLE == "E")
            {
                if (HIRED_DATE > PERIODMIDDATE && HIRED_DATE <= PERIODENDDATE)
                    bHired = CheckFull(HIRED_DATE, PERIODENDDATE, (WORKDAYFHALF + WORKDAYSHALF));
                else
                    bHired = false;
            }
            if (Customize_Company == "RES" && CYCLE == "S")//want to cacaulte weekly basic , journals are diff wag to nonweekly
            {
                if (HIRED_DATE > PERIODMIDDATE && HIRED_DATE <= PERIODENDDATE)
                    bHired = CheckFull(HIRED_DATE, PERIODENDDATE, (WORKDAYFHALF + WORKDAYSHALF));
                else
                    bHired = false;
            }

            return bHired;
        }

        /// <summary>
        /// Returns true when the working days between the dates differ from FullDay, meaning a
        /// partial span. For example, 22 working days against a FullDay of 22 returns false.
        /// </summary>
        public Boolean CheckFull(DateTime StartDate, DateTime EndDate, double FullDay)
        {
            double dday;
            Com.PROFILECODE = _PROFILECODE;

            dday = Com.GetWorkingDay(StartDate, EndDate);
            if (dday == FullDay)
                return false;
            else
                return true;
        }

        #region CalculateNonMonthlyStaff
        /// <summary>
        /// Multiplies the stored BASIC amount for this cycle by the career basic from
        /// GetBasicSalaryFromCareer("NEW"), or returns 0 when no stored row exists.
        /// </summary>
        public double CalculateNonMonthlyStaff()
        {
            double nCNMSTAFF = 0;
            _P_HTRX OBJTRX = new _P_HTRX(this.CONNECTIONS, this.TRANSACTIONS);
            if (OBJTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "BASIC", TRIAL_RAN))
                nCNMSTAFF = OBJTRX.AMT_EE * GetBasicSalaryFromCareer("NEW");
            return nCNMSTAFF;
        }
        #endregion

        #region GetIncrementMidMonth
        /// <summary>
        /// First-half pay when an increment falls in the first half. It loads the new and old
        /// career salaries, converts them by exchange rate where configured, then splits the days
        /// at PAYMENTDATE. A positive MID_MTH_AMT replaces the rate and, when nobody leaves in the
        /// first half, is paid as is. FREQUENCY is updated only when the employee leaves in the
        /// first half.
        /// </summary>
        public double GetIncrementMidMonth()
        {
            MIDNSALARY1 = 0;
            MIDNSALARY2 = 0;
            double nINCRMIDMTH = 0;
            double adjmthsal = MID_MTH_AMT;

            // With no mid-month share configured, the first half pays nothing and no career lookup
            // runs.
            if (CYCLE == "M" && MID_MTH_PERCENT == 0 && MID_MTH_AMT == 0)
            {
                return 0;
            }

            if (this.Lib == null) this.Lib = new Library();
			BASESALARY = GetBasicSalaryFromCareer("NEW");
			BASEPREVIOUSSALARY = GetBasicSalaryFromCareer("OLD");

			// With both the currency flag and an expatriate code set, the conversion is applied
			// twice.
			if (this.IsCurrencyPO == "1" && this.EXCHANGE_RATE > 0)
            {
                this.BASESALARY = this.BASESALARY * this.EXCHANGE_RATE;
                this.BASEPREVIOUSSALARY = this.BASEPREVIOUSSALARY * this.EXCHANGE_RATE;
                adjmthsal = adjmthsal * this.EXCHANGE_RATE;
            }
            if ((this.EXPATRIATE == "T" || this.EXPATRIATE == "N") && this.EXCHANGE_RATE > 0)
            {
                this.BASESALARY = this.BASESALARY * this.EXCHANGE_RATE;
                this.BASEPREVIOUSSALARY = this.BASEPREVIOUSSALARY * this.EXCHANGE_RATE;
                adjmthsal = adjmthsal * this.EXCHANGE_RATE;
            }
            Com.PROFILECODE = _PROFILECODE;

            // Leaving in the first half: a termination before PAYMENTDATE pays only the previous
            // rate; otherwise the old and new parts are split at PAYMENTDATE, starting from
            // HIRED_DATE when the hire is also in the first half.
            if (TERMINATION_DATE >= PERIODSTARTDATE && TERMINATION_DATE <= PERIODMIDDATE)
            {
                if (TERMINATION_DATE < PAYMENTDATE)
                {
                    if (RELOADBASIC) DAYSWORKPERMONTH = Com.GetWorkingDay(PERIODSTARTDATE, TERMINATION_DATE);
                    if (adjmthsal > 0)
                    {
                        MIDNSALARY1 = GetSalary(adjmthsal, DAYSWORKPERMONTH);
                    }
                    else
                        MIDNSALARY1 = GetSalary(BASEPREVIOUSSALARY, DAYSWORKPERMONTH);
                }
                else
                {
                    if (TERMINATION_DATE >= PERIODSTARTDATE && TERMINATION_DATE <= PERIODMIDDATE)
                    {
                        if (HIRED_DATE >= PERIODSTARTDATE && HIRED_DATE <= PERIODMIDDATE)
                        {
                            DAYSWORKPERMONTH = Com.GetWorkingDay(HIRED_DATE, TERMINATION_DATE);
                            if (adjmthsal > 0)
                            {
                                MIDNSALARY2 = GetSalary(adjmthsal, Com.GetWorkingDay(HIRED_DATE, TERMINATION_DATE));
                            }
                            else
                                MIDNSALARY2 = GetSalary(BASESALARY, Com.GetWorkingDay(HIRED_DATE, TERMINATION_DATE));
                        }
                        else
                        {
                            DAYSWORKPERMONTH = Com.GetWorkingDay(PERIODSTARTDATE, TERMINATION_DATE);
                            if (adjmthsal > 0)
                            {
                                MIDNSALARY2 = GetSalary(adjmthsal, Com.GetWorkingDay(PAYMENTDATE, TERMINATION_DATE));
                            }
                            else
                                MIDNSALARY2 = GetSalary(BASESALARY, Com.GetWorkingDay(PAYMENTDATE, TERMINATION_DATE));
                        }
                    }
                    else if (HIRED_DATE >= PERIODSTARTDATE && HIRED_DATE <= PERIODMIDDATE)
                    {
                        DAYSWORKPERMONTH = Com.GetWorkingDay(HIRED_DATE, PERIODMIDDATE);
                        if (adjmthsal > 0)
                        {
                            MIDNSALARY2 = GetSalary(adjmthsal, Com.GetWorkingDay(HIRED_DATE, PERIODMIDDATE));
                        }
                        else
                            MIDNSALARY2 = GetSalary(BASESALARY, Com.GetWorkingDay(HIRED_DATE, PERIODMIDDATE));
                    }
                    else
                    {
                        DAYSWORKPERMONTH = Com.GetWorkingDay(PERIODSTARTDATE, TERMINATION_DATE);
                        if (adjmthsal > 0)
                        {
                            MIDNSALARY2 = GetSalary(adjmthsal, Com.GetWorkingDay(PAYMENTDATE, TERMINATION_DATE));
                        }
                        else
                            MIDNSALARY2 = GetSalary(BASESALARY, Com.GetWorkingDay(PAYMENTDATE, TERMINATION_DATE));
                    }
                    if (adjmthsal > 0)
                    {
                        MIDNSALARY1 = GetSalary(adjmthsal, Com.GetWorkingDay(PERIODSTARTDATE, PAYMENTDATE.AddDays(-1)));
                    }
                    else
                        MIDNSALARY1 = GetSalary(BASEPREVIOUSSALARY, Com.GetWorkingDay(PERIODSTARTDATE, PAYMENTDATE.AddDays(-1)));
                }
                FREQUENCY = DAYSWORKPERMONTH;
                nINCRMIDMTH = Math.Round(MIDNSALARY1 + MIDNSALARY2, 2, MidpointRounding.ToEven);
            }
            else
            {
                if (RELOADBASIC)
                {
                    DAYSWORKPERMONTH = Com.GetWorkingDay(PERIODSTARTDATE, PERIODMIDDATE);
                    if (adjmthsal > 0)
                    {
                        MIDNSALARY1 = adjmthsal;
                        MIDNSALARY2 = 0;
                    }
                    else
                    {
                        MIDNSALARY1 = GetSalary(BASEPREVIOUSSALARY, Com.GetWorkingDay(PERIODSTARTDATE, PAYMENTDATE.AddDays(-1)));
                        MIDNSALARY2 = GetSalary(BASESALARY, Com.GetWorkingDay(PAYMENTDATE, PERIODMIDDATE));
                    }
                }
                else
                {
                    if (adjmthsal > 0)
                    {
                        MIDNSALARY1 = adjmthsal;
                        MIDNSALARY2 = 0;
                    }
                    else
                    {
                        // Without reload, the stored day count is split evenly between the old and
                        // new rates: 11 days pays 5.5 at each.
                        MIDNSALARY1 = GetSalary(BASEPREVIOUSSALARY, DAYSWORKPERMONTH / 2);
                        MIDNSALARY2 = GetSalary(BASESALARY, DAYSWORKPERMONTH / 2);
                    }
                }

                nINCRMIDMTH = Math.Round(MIDNSALARY1 + MIDNSALARY2, 2, MidpointRounding.ToEven);
            }
            return nINCRMIDMTH;
        }//end of GetIncrementMidMonth
        #endregion

        /// <summary>
        /// Daily rate for proration: "D" pay types use BASESALARY itself, "H" uses HRSWORKPERDAY
        /// times it, and "S" runs the Com formula matching HIRE_TERMINATE_PRORATE. The result is
        /// rounded to 2 places and is 0 for any other pay type or an unmatched code.
        /// </summary>
        public double GetEmployeeProrateDailyRate()
        {
            String HirePrefix = this.HIRE_TERMINATE_PRORATE;
            double _DailyRate = 0;
            Com.PROFILECODE = _PROFILECODE;
            if (this.Lib == null) this.Lib = new Library();

            if (this.PAY_TYPE != null && this.PAY_TYPE.Length > 0 && this.PAY_TYPE.Substring(0, 1) == "D")
                _DailyRate = BASESALARY;
            else if (PAY_TYPE != null && PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1) == "S")
            {
                Double Rate = BASESALARY;
                if (HirePrefix == WORKING_YEAR)
                    _DailyRate = Com.CalWorkDayMonthFormulaYear(Rate, WKDAYVALUE, NWKMONTH);
                else if (HirePrefix == WORKINGDAY_PER_MTH)
                    _DailyRate = Com.CalWorkDayMonthFormula(true, Rate, WORKDAYFHALF, WORKDAYSHALF, LASTMTHNDAYS);
                else if (HirePrefix == this.WORKINGDAY_PER_WEEK)
                    _DailyRate = Com.CalWorkDayWeekFormula(Rate, DAYWORKPERWEEK);
                else if (HirePrefix == this.DAY26_PER_MTH)
                    _DailyRate = Com.CalDay26MonthFormula(Rate);
                else if (HirePrefix == this.DAY22_PER_MTH)
                    _DailyRate = Com.CalDay22MonthFormula(Rate);
                else if (HirePrefix == this.DAY24_PER_MTH)
                    _DailyRate = Com.CalDay24MonthFormula(Rate);
                else if (HirePrefix == this.DAY14_PER_MTH)
                    _DailyRate = Com.CalDay14MonthFormula(Rate);
                else if (HirePrefix == this.DAY16_PER_MTH)
                    _DailyRate = Com.CalDay16MonthFormula(Rate);
                else if (HirePrefix == this.DAY30_PER_MTH)
                    _DailyRate = Com.CalDay30MonthFormula(Rate);
                else if (HirePrefix == this.CALENDAR_DAY)
                    _DailyRate = Com.CalendarDayFormula(Rate);
                else if (HirePrefix == this.WORKING_HRS)
                    _DailyRate = Com.WorkingHrsYearFormula(Rate);
                else if (HirePrefix == this.USER_DEFINED_DAYS)
                    _DailyRate = Com.UserDefinedDaysFormula(Rate, this.DAYS_PER_USER);
            }
            else if (PAY_TYPE != null && PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1) == "H")
            {
                _DailyRate = HRSWORKPERDAY * BASESALARY;
            }
            _DailyRate = this.Lib.FltRound(_DailyRate, 2);
            return _DailyRate;
        }

        #region GetSalary
        /// <summary>
        /// Converts a rate and a day count into pay: "D" multiplies, "H" also multiplies by
        /// HRSWORKPERDAY, and other pay types use the HIRE_TERMINATE_PRORATE formula. For example,
        /// under the DAY26 code 2600 for 13 days gives 1300. It returns 0 when no formula code
        /// matches.
        /// </summary>
        public double GetSalary(double nRate, double nDaysWorkPerMonth)
        {
            double nNEWSALARY = 0;
            if (this.Lib == null) this.Lib = new Library();
            if (PAY_TYPE != null && PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1) == "D")
                nNEWSALARY = nRate * nDaysWorkPerMonth;
            else
                if (PAY_TYPE != null && PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1) == "H")
                nNEWSALARY = nRate * nDaysWorkPerMonth * HRSWORKPERDAY;
            else
            {
                MIDFORMULATYPE = this._HIRE_TERMINATE_PRORATE;

                if (MIDFORMULATYPE == this.WORKING_YEAR)
                    nNEWSALARY = nRate * 12 * nDaysWorkPerMonth / WKDAYVALUE;
                else if (MIDFORMULATYPE == this.WORKINGDAY_PER_MTH)
                    nNEWSALARY = nRate * (nDaysWorkPerMonth / (WORKDAYSHALF + WORKDAYFHALF));
                else if (MIDFORMULATYPE == this.WORKINGDAY_PER_WEEK)
                    nNEWSALARY = nRate * 12 / (52 * DAYWORKPERWEEK) * nDaysWorkPerMonth;
                else if (MIDFORMULATYPE == this.DAY14_PER_MTH)
                    nNEWSALARY = nRate * (nDaysWorkPerMonth / 14);
                else if (MIDFORMULATYPE == this.DAY24_PER_MTH)
                    nNEWSALARY = nRate * (nDaysWorkPerMonth / 24);
                else if (MIDFORMULATYPE == this.DAY16_PER_MTH)
                    nNEWSALARY = nRate * (nDaysWorkPerMonth / 16);
                else if (MIDFORMULATYPE == this.DAY30_PER_MTH)
                    nNEWSALARY = nRate * (nDaysWorkPerMonth / 30);
                else if (MIDFORMULATYPE == this.DAY26_PER_MTH)
                    nNEWSALARY = nRate * (nDaysWorkPerMonth / 26);
                else if (MIDFORMULATYPE == this.DAY22_PER_MTH)
                    nNEWSALARY = nRate * (nDaysWorkPerMonth / 22);
                else if (MIDFORMULATYPE == this.WORKING_HRS)
                    nNEWSALARY = nRate * (nDaysWorkPerMonth * HRSWORKPERDAY * 12.0 / HRSWORKPERYEAR);
                else if (MIDFORMULATYPE == this.USER_DEFINED_DAYS)
                    nNEWSALARY = nRate * (nDaysWorkPerMonth / DAYS_PER_USER);
                else if (MIDFORMULATYPE == this.CALENDAR_DAY)
                    nNEWSALARY = nRate * nDaysWorkPerMonth / this.Lib.DaysPerMonth(NYEAR, NMONTH);
            }
            return nNEWSALARY;
        }
        #endregion

        #region MVP & NPVP

        /// <summary>
        /// Sums table-driven adjustments for CATEG over the given year range from the _NPVP rows. A
        /// negative PERCENT_ reduces the running total by that percentage; a positive one adds
        /// PERCENT_ of the running value, plus FIXAMOUNT and at least MIN_AMT when bCHECKMIN is
        /// true. The accumulated adjustment is returned rounded to 2 places.
        /// </summary>
        protected double CalcMVP(string sSTYR, string sENDYR, double dNACCUM, Boolean bCHECKMIN, double dNVALUE)
        {
            double CalcMVPRET = 0;
            Library Lib = new Library();
            _NPVP OBJNPVP = new _NPVP(this.CONNECTIONS, this.TRANSACTIONS);

            // The starting value includes the caller's accumulation. The local accumulation is
            // then reset so only this range's adjustments are returned.
            dNVALUE = dNVALUE + Math.Round(dNACCUM, 2, MidpointRounding.ToEven);
            CalcMVPRET = dNVALUE;
            dNACCUM = 0;
            if (OBJNPVP.LoadByKey(CATEG, sSTYR))
            {
                for (int ctr = 0; ctr < OBJNPVP.RowCount; ctr++)
                {

                    if (CATEG != OBJNPVP.CLASS_CODE)
                        break;
                    try
                    {
                        // A YEAR beyond the end of the range stops the scan; non-numeric years
                        // raise an exception with a data-error message.
                        if (int.Parse(OBJNPVP.YEAR) > int.Parse(sENDYR))
                            break;
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("NPVPObj.YEAR/sENDYR variable data error. Basicsalary.cs(ln:3164). " + ex.Message);
                    }

                    if (OBJNPVP.PERCENT_ < 0)
                    {
                        CalcMVPRET = Math.Round(((dNACCUM + dNVALUE) * (100.0 + OBJNPVP.PERCENT_) / 100.0), 2, MidpointRounding.ToEven);
                        CalcMVPRET = CalcMVPRET - dNVALUE;
                        dNACCUM = CalcMVPRET;
                    }
                    else
                    {
                        if (bCHECKMIN == false)
                        {
                            if (this.MTH != 0)
                                CalcMVPRET = Math.Round(OBJNPVP.PERCENT_ / this.MTH / 10 * CalcMVPRET, 2, MidpointRounding.ToEven);
                            else
                                CalcMVPRET = Math.Round(OBJNPVP.PERCENT_ / 100 * CalcMVPRET, 2, MidpointRounding.ToEven);
                        }

                        if (bCHECKMIN == true)
                        {
                            if (this.MTH != 0)
                                CalcMVPRET = OBJNPVP.FIXAMOUNT + Math.Round(OBJNPVP.PERCENT_ / this.MTH / 10 * CalcMVPRET, 2, MidpointRounding.ToEven);
                            else
                                CalcMVPRET = OBJNPVP.FIXAMOUNT + Math.Round(OBJNPVP.PERCENT_ / 100 * CalcMVPRET, 2, MidpointRounding.ToEven);
                        }
                        if (CalcMVPRET < OBJNPVP.MIN_AMT & bCHECKMIN == true)
                            CalcMVPRET = OBJNPVP.MIN_AMT;
                        dNACCUM = dNACCUM + CalcMVPRET;
                        CalcMVPRET = dNACCUM + dNVALUE;
                    }

                    OBJNPVP.MoveNext();
                }
            }
            CalcMVPRET = Math.Round(dNACCUM, 2, MidpointRounding.ToEven);

            OBJNPVP = null;
            return CalcMVPRET;
        }//end CalcMVP

        /// <summary>
        /// Returns the value plus the MVP adjustments for the flagged year ranges. When CATEG has
        /// no _NPVP rows it returns 0, which GetBasicSalaryFromCareer then uses as the basic before
        /// adding NADJUST.
        /// </summary>
        protected double ComputeNPVP(double dNVALUE, Boolean bCHECKMIN)
        {
            double ComputeNPVPRET = 0;
            double dTCACCUM = 0;
            _NPVP OBJNPVP = new _NPVP(this.CONNECTIONS, this.TRANSACTIONS);

            if (OBJNPVP.LoadByKey(CATEG) == false)
                return ComputeNPVPRET;

            ComputeNPVPRET = dNVALUE;

            if (MVP9397)
                ComputeNPVPRET = ComputeNPVPRET + this.CalcMVP("1990", "1999", dTCACCUM, bCHECKMIN, dNVALUE);

            if (MVP2000)
                ComputeNPVPRET = ComputeNPVPRET + this.CalcMVP("2000", "2200", dTCACCUM, bCHECKMIN, dNVALUE);
            return ComputeNPVPRET;
        }//end of ComputeNPVP
        #endregion

        #region ReconcileTransaction
        /// <summary>
        /// Re-derives the BASIC line for reconciliation. CTYPE "" recomputes through
        /// GetEmployeeBasic, "ADV" only derives wage bases, and other cases reload the stored row
        /// and rewrite it for "S"/"B" or normal cycles while the status flag is false. Every path
        /// then ends with a further Com.UpdateWages call carrying amount 0 and frequency 0.
        /// </summary>
        public void ReconcileTransaction(String CTYPE, String EMPSTATUS)
        {
            _P_HTRX OBJTRX = new _P_HTRX(this.CONNECTIONS, this.TRANSACTIONS);
            this.SM = new SCRIPT_MAIN(this.CONNECTIONS, this.TRANSACTIONS);

            if (CTYPE == "" && Com.LAST_PAYMENT_DATE_STATUS == false)
            {
                GetEmployeeBasic(false, CTYPE);
                UNIONWAGE = 0;
                MSOWAGE = MODIFYBASESALARY;
                CPFWAGE = MODIFYBASESALARY;
                CPFORDINARYWAGE = CPFWAGE;
            }
            else if (CTYPE == "ADV" && Com.LAST_PAYMENT_DATE_STATUS == false)
            {
                UNIONWAGE = 0;
                MSOWAGE = MODIFYBASESALARY;
                CPFWAGE = MODIFYBASESALARY;
                CPFORDINARYWAGE = CPFWAGE;
            }
            else
            {
                OBJTRX.ClearDataSet();
                if (OBJTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "BASIC", TRIAL_RAN))
                {
                    MODIFYBASESALARY = OBJTRX.AMT_EE;
                    DAYSWORKPERMONTH = OBJTRX.FREQUENCY;
                    if (SCRIPT_RUN && SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE) != 0)
                        MODIFYBASESALARY = SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE);
                }
                else
                {
                    MODIFYBASESALARY = 0;
                    DAYSWORKPERMONTH = 0;
                }

                // Cycles "S" and "B" are zeroed unless a script supplies a value, and are passed
                // on with zero rates.
                if ((CYCLE == "S" || CYCLE == "B") && Com.LAST_PAYMENT_DATE_STATUS == false)
                {
                    MODIFYBASESALARY = 0;
                    if (SCRIPT_RUN && SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE) != 0)
                        MODIFYBASESALARY = SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE);
                    Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", 0, MODIFYBASESALARY,
                       0, DEPT, COSTCENTER, CATEG, COMPANYCODE, _EMPLOYER_CPF_REF, "", "SGD", "SGD", 1, 0, 0, 0, 0, "", "DESCRIPTION",
                       0, 0, 0, 0, 0, 0, 0, 0, DAYSWORKPERMONTH, TRIAL_RUN, BATCH_GROUP);
                }
                else if (Com.LAST_PAYMENT_DATE_STATUS == false)
                {
                    // Other cycles pass BASESALARY, or the script value when nonzero, and adopt it
                    // as the modified basic.
                    if (SCRIPT_RUN && SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE) != 0)
                        BASESALARY = SM.GetValueFromFormulaCode("BASIC", this.EMPCODE, this.PERIOD, this.CYCLE);
                    Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", 0, BASESALARY,
                       0, DEPT, COSTCENTER, CATEG, COMPANYCODE, _EMPLOYER_CPF_REF, "", "SGD", "SGD", 1, 0, 0, 0, 0, "", "DESCRIPTION",
                       0, 0, 0, 0, 0, 0, 0, 0, DAYSWORKPERMONTH, TRIAL_RUN, BATCH_GROUP);
                    MODIFYBASESALARY = BASESALARY;
                }
                MSOWAGE = MODIFYBASESALARY;
                CPFWAGE = MODIFYBASESALARY;
                CPFORDINARYWAGE = CPFWAGE;
            }
            Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", 0, 0,
               0, DEPT, COSTCENTER, CATEG, COMPANYCODE, _EMPLOYER_CPF_REF, "", _FCURR_CODE, _FCURR_CODE, 1, 0, 0, 0, 0, "", "DESCRIPTION",
               0, 0, HOURLYRATE, DAILYRATE, 0, 0, 0, 0, 0, TRIAL_RUN, BATCH_GROUP);
            this.SM = null;
        }
        #endregion

        #region DeleteBuplicateBasic
        /// <summary>
        /// Removes duplicate rows for the given employee, period, cycle and pay code through
        /// _P_HTRX.DeleteBasicDuplicate, using this object's connection and transaction.
        /// </summary>
        public void DeleteBuplicateBasic(string EmpCode, string Period, string Cycle, string PayCode)
        {
            _P_HTRX OBJTRX = new _P_HTRX(this.CONNECTIONS, this.TRANSACTIONS);
            OBJTRX.DeleteBasicDuplicate(EmpCode, Period, Cycle, PayCode);
        }
        #endregion

        public bool ProcessPerformanceBonus(int CareerID)
        {
            bool returnEMPBONUS = false;
            _SALARY_INC EMPOBJ = new _SALARY_INC(this.CONNECTIONS, this.TRANSACTIONS);
            EMPOBJ.ClearDataSet();
            if (EMPOBJ.LoadByKey(CareerID))
            {
                decimal _PB_BONUS = EMPOBJ.P_BONUS;
            }
            EMPOBJ = null;
            return returnEMPBONUS;
        }

        public bool IsHourlyPromoteToMonthly()
        {
            bool bISMTHSTAFF = false;
            return bISMTHSTAFF;
        }
        #endregion
    }
    #endregion
}
