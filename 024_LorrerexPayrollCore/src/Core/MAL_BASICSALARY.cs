/*
 * Computes one employee's basic pay ("BASIC") for a single period and cycle, posts it through
 * ComObj.UpdateWages, and copies the amount into the statutory wage bases. GeneratePayTransaction
 * and ReconcileTransaction are the entry points. They reuse a stored BASIC posting, take a script
 * formula value, or call GetEmployeeBasic, which picks one proration path (mid-month increment,
 * hire, resignation, termination, full-period increment or plain cycle pay). The paths read salary
 * history through _EMP_PROS and earlier postings through _P_HTRX, and they hand results to each
 * other through shared instance properties such as dDaysWorkPerMonth, Frequency, BaseSalary,
 * BasePreviousSalary, SALTYPE, PERCENT_AMT and the career increment arrays. ComObj, the
 * connection, period dates, pay type and cycle must be set before any entry point runs, and
 * CheckInc must run before IncrementCycle.
 */
using System;

using System.Data;
using System.Globalization;

using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollScript.Core;

namespace Lorrerex.PayrollCore.Core
{

    /// <summary>
    /// Holds one employee's inputs and results as settable properties. The methods pass little
    /// through parameters; they read and overwrite these properties instead, so what a method sees
    /// depends on which methods ran before it on the same instance.
    /// </summary>
    public class MAL_BASICSALARY
    {
        #region DataMembers

        /// <summary>
        /// Dereferenced with no null check by the transaction methods and by every working-day
        /// count, so it must be assigned before GeneratePayTransaction, ReconcileTransaction or
        /// GetEmployeeBasic run. It supplies working-day counts, rate formulas, the
        /// LAST_PAYMENT_DATE_STATUS flag and the UpdateWages write.
        /// </summary>
        public COMPUTATIONS ComObj;
        /// <summary>
        /// Most methods create it on demand when it is still null; CalcMVP uses its own local
        /// instance instead.
        /// </summary>
        public Library LibObj;

        private string _PROCESSTYPE;
        private string _EMPLOYER_CPF_REF;

        private double _NONCPFWAGE;
        private double _NTSDFWAGE;
        private double _CPFADDITIONALWAGE;
        private double _NTOTALCPFALLW;

        private double _NBONUSUNIONWAGE;
        private double _NUNIONWAGE;

        private bool _XMONTH_EMPLOYEE;
        private bool _IS_XMONTH;

        /// <summary>
        /// Set from the GROSS_PAY of each salary-history row read in GetBasicSalaryFromCareer, and
        /// added to that row's result after the NPVP adjustment when an MVP flag is on.
        /// </summary>
        private double _NADJUST;
        /// <summary>
        /// MVP9397 and MVP2000 are refreshed for each history row; ComputeNPVP adds the 1990–1999
        /// adjustment when the first is set and the 2000–2200 adjustment when the second is set.
        /// </summary>
        private bool _MVP9397;
        private bool _MVP2000;
        /// <summary>
        /// Set to the history salary plus NINCREMENT for the "NEW" type, or whenever NINCREMENT is
        /// nonzero.
        /// </summary>
        private double _NACTSALARY;
        /// <summary>
        /// Added to the history salary before it goes through ComputeNPVP.
        /// </summary>
        private double _NINCREMENT;

        /// <summary>
        /// The scheme "$PEN" keeps 80 percent of the MVP-adjusted salary in
        /// GetBasicSalaryFromCareer.
        /// </summary>
        private string _BENEFIT_SCHEME;
        /// <summary>
        /// Divisor used by CalcMVP: when nonzero, a positive row rate is applied as percent / MTH /
        /// 10; when zero, as percent / 100.
        /// </summary>
        private double _MTH;
        private bool bPROCESSTRANSFER;
        private bool _FULL_MONTH_INCREMENTED;

        /// <summary>
        /// Passed to every data-access object this class creates. Both start null and are set
        /// either by the five-argument constructor or by the caller.
        /// </summary>
        public IDbConnection CONNECTIONS = null;
        public IDbTransaction TRANSACTIONS = null;
        /// <summary>
        /// Created at the start of GeneratePayTransaction, GetEmployeeBasic and
        /// ReconcileTransaction, and set to null at their end. GetEmployeeBasic nulls it on return,
        /// so a caller must create it again before using it after that call.
        /// </summary>
        protected SCRIPT_MAIN ScriptMainObj;
        protected _ALLOWNCE Allowance_Obj;

        public string PROCESSTYPE
        {
            get { return _PROCESSTYPE; }
            set { _PROCESSTYPE = value; }
        }

        public string EMPLOYER_CPF_REF
        {
            get { return _EMPLOYER_CPF_REF; }
            set { _EMPLOYER_CPF_REF = value; }
        }

        public double NONCPFWAGE
        {
            get { return _NONCPFWAGE; }
            set { _NONCPFWAGE = value; }
        }

        public double NTSDFWAGE
        {
            get { return _NTSDFWAGE; }
            set { _NTSDFWAGE = value; }
        }

        public double CPFADDITIONALWAGE
        {
            get { return _CPFADDITIONALWAGE; }
            set { _CPFADDITIONALWAGE = value; }
        }

        public double NTOTALCPFALLW
        {
            get { return _NTOTALCPFALLW; }
            set { _NTOTALCPFALLW = value; }
        }

        public double NBONUSUNIONWAGE
        {
            get { return _NBONUSUNIONWAGE; }
            set { _NBONUSUNIONWAGE = value; }
        }

        public double NUNIONWAGE
        {
            get { return _NUNIONWAGE; }
            set { _NUNIONWAGE = value; }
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

        /// <summary>
        /// When true together with RELOADBASIC, salaried staff keep their computed day count. When
        /// true without reload, the GetEmployeeBasic branches copy Frequency into
        /// dDaysWorkPerMonth.
        /// </summary>
        public bool PROCESSTRANSFER
        {
            get { return bPROCESSTRANSFER; }
            set { bPROCESSTRANSFER = value; }
        }

        public bool FULL_MONTH_INCREMENTED
        {
            get { return _FULL_MONTH_INCREMENTED; }
            set { _FULL_MONTH_INCREMENTED = value; }
        }

        /// <summary>
        /// Overwritten from the SALTYPE of salary-history rows by GetBasicSalaryFromCareer and
        /// IncrementCycle. GetIncrementAmt treats "Y" as an annual amount and trims the value, so
        /// it must be non-null whenever that method runs.
        /// </summary>
        public string SALTYPE
        {
            get { return _SALTYPE; }
            set { _SALTYPE = value; }
        }

        /// <summary>
        /// Percentage applied by GetIncrementAmt; for non-annual amounts, any value of 100 or more
        /// leaves the amount unchanged.
        /// </summary>
        public double PERCENT_AMT
        {
            get { return _PERCENT_AMT; }
            set { _PERCENT_AMT = value; }
        }

        public bool TRIAL_RUN
        {
            get { return _bTrial_Run; }
            set { _bTrial_Run = value; }
        }

        public bool SCRIPT_RUN
        {
            get { return _SCRIPT_RUN; }
            set { _SCRIPT_RUN = value; }

        }

        public string BATCH_GROUP
        {
            get { return _sBatch_Group; }
            set { _sBatch_Group = value; }
        }

        private bool _bTrial_Run;
        private string _sBatch_Group;

        /// <summary>
        /// Multiplied by Frequency for daily staff and passed with every GetEmployeeBasic posting.
        /// The full-period increment branch recomputes it through ComObj from the new amount.
        /// </summary>
        public double DailyRate
        {
            get { return _DailyRate; }
            set { _DailyRate = value; }
        }

        public double HourlyRate
        {
            get { return _HourlyRate; }
            set { _HourlyRate = value; }
        }

        /// <summary>
        /// Days or hours entered for the period. In GetEmployeeBasic, daily and hourly staff are
        /// paid Frequency times their rate when it is positive and zero when it is zero; daily
        /// staff with CustomID "$WKDAY" are exempt in two branches. With "$WKDAY" and RELOADBASIC
        /// it is overwritten by the computed day count instead.
        /// </summary>
        public double Frequency
        {
            get { return _Frequency; }
            set { _Frequency = value; }
        }

        private double _dMidSalary1;
        private double _dMidSalary2;
        private string _sMidFormulaType;
        private double _dHiredSalary1;
        private double _dHiredSalary2;
        private double _dResSalary1;
        private double _dResSalary2;
        private string _sProrateFormulaType;
        private double _dProrateSumBasic;

        /// <summary>
        /// Filled by CheckPay only when it returns true; ProrateHireTerminate then uses it, rounded
        /// to cents, as the prorated amount.
        /// </summary>
        public double Prorate_nSumBasic
        {
            get { return _dProrateSumBasic; }
            set { _dProrateSumBasic = value; }
        }

        public string ProrateFormulaType
        {
            get { return _sProrateFormulaType; }
            set { _sProrateFormulaType = value; }
        }

        /// <summary>
        /// The Res_, Hired_ and Mid_ pairs hold the two parts of a split proration: pay at the
        /// previous rate before PaymentDate, and pay at the new rate (or the rate difference)
        /// afterwards. They are set by GetIncrementResigned, GetHiredIncrement and
        /// GetIncrementMidMonth, and each of these resets its pair to 0 first.
        /// </summary>
        public double Res_nSalary2
        {
            get { return _dResSalary2; }
            set { _dResSalary2 = value; }
        }

        public double Res_nSalary1
        {
            get { return _dResSalary1; }
            set { _dResSalary1 = value; }
        }

        public double Hired_nSalary2
        {
            get { return _dHiredSalary2; }
            set { _dHiredSalary2 = value; }
        }

        public double Hired_nSalary1
        {
            get { return _dHiredSalary1; }
            set { _dHiredSalary1 = value; }
        }

        /// <summary>
        /// GetSalary overwrites this with Hire_Terminate_Prorate on every call for a salaried pay
        /// type.
        /// </summary>
        public string Mid_FormulaType
        {
            get { return _sMidFormulaType; }
            set { _sMidFormulaType = value; }
        }

        public double Mid_nSalary2
        {
            get { return _dMidSalary2; }
            set { _dMidSalary2 = value; }
        }

        public double Mid_nSalary1
        {
            get { return _dMidSalary1; }
            set { _dMidSalary1 = value; }
        }

        /// <summary>
        /// When true, day counts are recounted from working or calendar days between dates. When
        /// false, the prorating methods work from the dDaysWorkPerMonth value the caller left,
        /// usually Frequency.
        /// </summary>
        public bool RELOADBASIC
        {
            get { return _ReloadBasic; }
            set { _ReloadBasic = value; }
        }

        /// <summary>
        /// Used as the final key of every _P_HTRX lookup, so a lookup only finds postings made with
        /// the same trial state.
        /// </summary>
        public char TRIAL_RAN
        {
            get
            {
                if (TRIAL_RUN)
                    return 'T';
                else
                    return 'F';
            }
        }

        /// <summary>
        /// CheckInc fills these with up to nine progression dates (formatted with
        /// LibObj.DATEFORMAT) and their career ids; every other slot holds ten spaces. Index 9 is
        /// never written, so it stays blank and ends IncrementCycle's loop. Before the first
        /// CheckInc the slots are null.
        /// </summary>
        protected string[] sCareerIncDate = new string[10];
        protected string[] sCareerIncID = new string[10];


        public string FCurr_Code
        {
            get { return _FCurr_Code; }
            set { _FCurr_Code = value; }
        }

        /// <summary>
        /// Returns "NONE" for a null or empty code, so database keys never get an empty value. The
        /// comparisons with a trimmed EMP_NO then match no history row.
        /// </summary>
        public string EMPCODE
        {
            get
            {
                if ((_EMPCODE == "") || (_EMPCODE == null))
                    return "NONE";
                else
                    return _EMPCODE;
            }
            set { _EMPCODE = value; }
        }

        public string PERIOD
        {
            get
            {
                if ((_PERIOD == "") || (_PERIOD == null))
                    return "NONE";
                else
                    return _PERIOD;
            }
            set { _PERIOD = value; }
        }

        /// <summary>
        /// An unset cycle reads as "NONE". That matches none of the cycle tests ("M", "E", "S",
        /// "B", "1" to "5"), so every method falls to its default branch.
        /// </summary>
        public string CYCLE
        {
            get
            {
                if ((_CYCLE == "") || (_CYCLE == null))
                    return "NONE";
                else
                    return _CYCLE;
            }
            set { _CYCLE = value; }
        }

        /// <summary>
        /// Set to DOB by GetBasicSalaryFromCareer as the date its history load starts from.
        /// </summary>
        public DateTime BASICSTARTDATE
        {
            get { return _BasicStartDate; }
            set { _BasicStartDate = value; }
        }

        /// <summary>
        /// Upper bound on the effective dates GetBasicSalaryFromCareer accepts; it is chosen from
        /// the salary type and the cycle.
        /// </summary>
        public DateTime BASICENDDATE
        {
            get { return _BasicEndDate; }
            set { _BasicEndDate = value; }
        }

        public double nAccumNVC
        {
            get { return _nAccumNVC; }
            set { _nAccumNVC = value; }
        }

        public int nYear
        {
            get { return _nYear; }
            set { _nYear = value; }
        }

        public int nMonth
        {
            get { return _nMonth; }
            set { _nMonth = value; }
        }

        /// <summary>
        /// GetBasicSalaryFromCareer resets it to 0, then adds the scaled increment of each history
        /// row that takes effect within the period.
        /// </summary>
        public double INCREMENT_OFFSET
        {
            get { return _Increment_OffSet; }
            set { _Increment_OffSet = value; }
        }

        public bool BASICLGETOLDPAY
        {
            get { return _BasicLGetOldPay; }
            set { _BasicLGetOldPay = value; }
        }

        /// <summary>
        /// Copied from PAY_EFFECTIVE_DATE when GetBasicSalaryFromCareer runs with "NEW". The split
        /// prorations pay BasePreviousSalary for the days before this date and BaseSalary from it
        /// on.
        /// </summary>
        public DateTime PaymentDate
        {
            get { return _PaymentDate; }
            set { _PaymentDate = value; }
        }

        public DateTime ProgressionDate
        {
            get { return _ProgressionDate; }
            set { _ProgressionDate = value; }
        }

        public string Company
        {
            get
            {
                if ((_Company == "") || (_Company == null))
                    return "NONE";
                else
                    return _Company;
            }
            set { _Company = value; }
        }

        public string DepartmentCode
        {
            get
            {
                if ((_DepartmentCode == "") || (_DepartmentCode == null))
                    return "NONE";
                else
                    return _DepartmentCode;
            }
            set { _DepartmentCode = value; }
        }

        public string CostCenterCode
        {
            get
            {
                if ((_CostCenterCode == "") || (_CostCenterCode == null))
                    return "NONE";
                else
                    return _CostCenterCode;
            }
            set { _CostCenterCode = value; }
        }

        public string CategoryCode
        {
            get
            {
                if ((_CategoryCode == "") || (_CategoryCode == null))
                    return "NONE";
                else
                    return _CategoryCode;
            }
            set { _CategoryCode = value; }
        }

        /// <summary>
        /// IncrementProrateBasic sets this to false while it prorates a full month and back to true
        /// afterwards, so the methods it calls see a non-semi-monthly employee.
        /// </summary>
        public bool IsSemiMonthlyStaff
        {
            get { return _IsSemiMonthlyStaff; }
            set { _IsSemiMonthlyStaff = value; }
        }

        public double WKDayValue
        {
            get { return _WKDayValue; }
            set { _WKDayValue = value; }
        }

        public double nWKMonth
        {
            get { return _nWKMonth; }
            set { _nWKMonth = value; }
        }

        public double ALLOWANCESUBNPL
        {
            get { return _AllowanceSubNPL; }
            set { _AllowanceSubNPL = value; }
        }

        public double ALLOWANCESUBGRP
        {
            get { return _AllowanceSubGRP; }
            set { _AllowanceSubGRP = value; }
        }

        /// <summary>
        /// The frequency posted with the BASIC amount: days, or hours for hourly pay types. Many
        /// methods overwrite it, and the increment and resignation paths reduce it by the frequency
        /// already posted for the first cycle.
        /// </summary>
        public double dDaysWorkPerMonth
        {
            get { return _DaysWorkPerMonth; }
            set { _DaysWorkPerMonth = value; }
        }

        /// <summary>
        /// The amount posted for BASIC. GeneratePayTransaction copies it into every wage base.
        /// </summary>
        public double ModifyBaseSalary
        {
            get { return _ModifyBaseSalary; }
            set { _ModifyBaseSalary = value; }
        }

        private string _EMPCODE;
        private string _PERIOD;
        private string _CYCLE;

        private DateTime _BasicStartDate;
        private DateTime _BasicEndDate;

        private double _nAccumNVC;
        private int _nYear;
        private int _nMonth;
        private double _Increment_OffSet;
        private bool _BasicLGetOldPay;

        private DateTime _PaymentDate;
        private DateTime _ProgressionDate;
        private string _Company;
        private string _DepartmentCode;
        private string _CostCenterCode;
        private string _CategoryCode;

        private bool _IsSemiMonthlyStaff;
        private bool _IsMonthlyStaff;
        private double _WKDayValue;
        private double _nWKMonth;
        private double _AllowanceSubNPL;
        private double _AllowanceSubGRP;
        private double _DaysWorkPerMonth;
        private double _ModifyBaseSalary;
        private double _UNION_Wage;
        private double _MSO_Wage;
        private double _CPF_Wage;
        private double _CPFOrd_Wage;
        private double _EPF_Wage;
        private double _EPFOrd_Wage;
        private double _EPFVOL_Wage;
        private double _EPFVOLOrd_Wage;
        private double _HRD_Wage;
        private double _SOCSO_Wage;
        private double _PCB_Wage;

        private double _WorkDayFHalf;
        private double _WorkDaySHalf;
        private double _BaseSalary;
        private double _BasePreviousSalary;
        private double _HrsWorkPerDay;
        private double _DayWorkPerWeek;

        private double _HrsWorkPerYear;
        private DateTime _PeriodStartDate;
        private DateTime _PeriodMidDate;
        private DateTime _PeriodEndDate;
        private string _Pay_Group;
        private DateTime _Hired_Date;
        private DateTime _Termination_Date;
        private string _Pay_Type;
        private string _DAYRATE_FMLR_CODE;
        private string _NPLRATE_FMLR_CODE;
        private DateTime _DOB;
        private string _Is_Semi_Mth;
        private double _InsNPLDay;
        private double _MID_MTH_PERCENT;
        private double _MID_MTH_AMT;
        private bool _IsDailyStaff;
        private double _LastMthNDays;
        private bool _IsHourlyStaff;
        private string _MVC;
        private string _Is_HIRE_TRMT_Prorate;
        /// <summary>
        /// The USER_DEFINED_DAYS formulas divide by this value, so it must be set before that
        /// formula code is used.
        /// </summary>
        private double _DAYS_PER_USER = 0.0;
        private int _HIRE_TRMT_FlatDay;
        private string _Hire_Terminate_Prorate;
        private string _Subject_NPL;
        private string _CompanyCode;
        private string _ProfileCode;
        private string _FCurr_Code;
        private bool _ReloadBasic;

        private double _Frequency;
        /// <summary>
        /// Formula codes compared with Hire_Terminate_Prorate and ComObj.HIRE_TERMINATE_PRORATE to
        /// choose how a partial period is prorated. The comparison is by exact string, so "01" and
        /// "1" are different codes.
        /// </summary>
        private string _WORKINGDAY_PER_MTH = "01";
        private string _WORKINGDAY_PER_WEEK = "02";
        private string _DAY26_PER_MTH = "03";
        private string _DAY22_PER_MTH = "04";
        private string _DAY24_PER_MTH = "05";
        private string _CALENDAR_DAY = "06";
        private string _DAY14_PER_MTH = "07";
        private string _DAY30_PER_MTH = "08";
        private string _DAY16_PER_MTH = "09";
        private string _WORKING_HRS = "11";
        private string _WORKING_YEAR = "10";
        private string _USER_DEFINED_DAYS = "12";
        private string _MY_PAYGROUP = "14";

        private string _CustomID;
        private double _DailyRate;
        private double _HourlyRate;
        private bool _SCRIPT_RUN;
        private string _SALTYPE;
        private double _PERCENT_AMT;
        /// <summary>
        /// For Script Used Only! Do not use for StaffNet!
        /// </summary>
        public double DAYS_PER_USER
        {
            get { return _DAYS_PER_USER; }
            set { _DAYS_PER_USER = value; }
        }

        public double HRSWORKPERYEAR
        {
            get { return _HrsWorkPerYear; }
            set { _HrsWorkPerYear = value; }
        }

        public double DAYWORKPERWEEK
        {
            get { return _DayWorkPerWeek; }
            set { _DayWorkPerWeek = value; }
        }

        public double HrsWorkPerDay
        {
            get { return _HrsWorkPerDay; }
            set { _HrsWorkPerDay = value; }
        }

        /// <summary>
        /// Rate for the days before PaymentDate in the split prorations; GetIncrementMidMonth
        /// replaces it with the career "OLD" value.
        /// </summary>
        public double BasePreviousSalary
        {
            get { return _BasePreviousSalary; }
            set { _BasePreviousSalary = value; }
        }

        /// <summary>
        /// The monthly salary for monthly staff. GetSemiMonthPay and GetSalary multiply it by days
        /// for daily pay types and by hours for hourly ones, so for those staff it acts as a day or
        /// hour rate.
        /// </summary>
        public double BaseSalary
        {
            get { return _BaseSalary; }
            set { _BaseSalary = value; }
        }

        /// <summary>
        /// Working days in the second half of the period. Its sum with WorkDayFHalf is the
        /// full-period count used by the proration formulas, IsHired and CheckEndTerm.
        /// </summary>
        public double WorkDaySHalf
        {
            get { return _WorkDaySHalf; }
            set { _WorkDaySHalf = value; }
        }

        public double WorkDayFHalf
        {
            get { return _WorkDayFHalf; }
            set { _WorkDayFHalf = value; }
        }

        public double PCB_Wage
        {
            get { return _PCB_Wage; }
            set { _PCB_Wage = value; }
        }

        public double SOCSO_Wage
        {
            get { return _SOCSO_Wage; }
            set { _SOCSO_Wage = value; }
        }

        public double HRD_Wage
        {
            get { return _HRD_Wage; }
            set { _HRD_Wage = value; }
        }

        public double EPFVOLOrd_Wage
        {
            get { return _EPFVOLOrd_Wage; }
            set { _EPFVOLOrd_Wage = value; }
        }

        public double EPFVOL_Wage
        {
            get { return _EPFVOL_Wage; }
            set { _EPFVOL_Wage = value; }
        }

        public double EPFOrd_Wage
        {
            get { return _EPFOrd_Wage; }
            set { _EPFOrd_Wage = value; }
        }

        public double EPF_Wage
        {
            get { return _EPF_Wage; }
            set { _EPF_Wage = value; }
        }

        public double CPFOrd_Wage
        {
            get { return _CPFOrd_Wage; }
            set { _CPFOrd_Wage = value; }
        }

        public double CPF_Wage
        {
            get { return _CPF_Wage; }
            set { _CPF_Wage = value; }
        }

        public double MSO_Wage
        {
            get { return _MSO_Wage; }
            set { _MSO_Wage = value; }
        }

        public double UNION_Wage
        {
            get { return _UNION_Wage; }
            set { _UNION_Wage = value; }
        }

        public DateTime Termination_Date
        {
            get { return _Termination_Date; }
            set { _Termination_Date = value; }
        }

        public DateTime Hired_Date
        {
            get { return _Hired_Date; }
            set { _Hired_Date = value; }
        }

        public DateTime PeriodEndDate
        {
            get { return _PeriodEndDate; }
            set { _PeriodEndDate = value; }
        }

        public DateTime PeriodMidDate
        {
            get { return _PeriodMidDate; }
            set { _PeriodMidDate = value; }
        }

        public DateTime PeriodStartDate
        {
            get { return _PeriodStartDate; }
            set { _PeriodStartDate = value; }
        }

        public string Pay_Group
        {
            get { return _Pay_Group; }
            set { _Pay_Group = value; }
        }

        public string Pay_Type
        {
            get { return _Pay_Type; }
            set { _Pay_Type = value; }
        }

        public string DayRate_FMLR_Code
        {
            get { return _DAYRATE_FMLR_CODE; }
            set { _DAYRATE_FMLR_CODE = value; }
        }

        public string NPLRate_FMLR_Code
        {
            get { return _NPLRATE_FMLR_CODE; }
            set { _NPLRATE_FMLR_CODE = value; }
        }

        public DateTime DOB
        {
            get { return _DOB; }
            set { _DOB = value; }
        }

        public string IS_SEMI_MTH
        {
            get { return _Is_Semi_Mth; }
            set { _Is_Semi_Mth = value; }
        }

        /// <summary>
        /// Set by ProrateHireTerminate when proration is off and Subject_NPL is "T": the working
        /// days of the cycle window minus the working days actually employed.
        /// </summary>
        public double InsNPLDay
        {
            get { return _InsNPLDay; }
            set { _InsNPLDay = value; }
        }

        public bool IsMonthlyStaff
        {
            get { return _IsMonthlyStaff; }
            set { _IsMonthlyStaff = value; }
        }

        /// <summary>
        /// Share of BaseSalary paid in the first cycle. When it is zero or less, the fixed
        /// Mid_Mth_Amt is used instead.
        /// </summary>
        public double Mid_Mth_Percent
        {
            get { return _MID_MTH_PERCENT; }
            set { _MID_MTH_PERCENT = value; }
        }

        public double Mid_Mth_Amt
        {
            get { return _MID_MTH_AMT; }
            set { _MID_MTH_AMT = value; }
        }

        public bool IsDailyStaff
        {
            get { return _IsDailyStaff; }
            set { _IsDailyStaff = value; }
        }

        public bool IsHourlyStaff
        {
            get { return _IsHourlyStaff; }
            set { _IsHourlyStaff = value; }
        }

        public double LASTMTHNDAYS
        {
            get { return _LastMthNDays; }
            set { _LastMthNDays = value; }
        }

        public string MVC
        {
            get { return _MVC; }
            set { _MVC = value; }
        }

        /// <summary>
        /// "T" or "1" turns on day-based proration in ProrateHireTerminate; any other value pays
        /// the full cycle amount from GetSemiMonthPay.
        /// </summary>
        public string Is_Hire_Trmt_Prorate
        {
            get { return _Is_HIRE_TRMT_Prorate; }
            set { _Is_HIRE_TRMT_Prorate = value; }
        }

        /// <summary>
        /// A value of 1 makes salaried proration pay the daily rate times the day count instead of
        /// using the formula chain.
        /// </summary>
        public int Hire_Trmt_FlatDay
        {
            get { return _HIRE_TRMT_FlatDay; }
            set { _HIRE_TRMT_FlatDay = value; }
        }

        public string Hire_Terminate_Prorate
        {
            get { return _Hire_Terminate_Prorate; }
            set { _Hire_Terminate_Prorate = value; }
        }

        public string Subject_NPL
        {
            get { return _Subject_NPL; }
            set { _Subject_NPL = value; }
        }

        /// <summary>
        /// Read-only accessors for the formula codes, so the methods all compare against the same
        /// strings.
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

        public string USER_DEFINED_DAYS
        {
            get { return _USER_DEFINED_DAYS; }
        }

        public string MY_PAYGROUP
        {
            get { return _MY_PAYGROUP; }
        }

        public string WORKINGDAY_PER_MTH
        {
            get { return _WORKINGDAY_PER_MTH; }
        }

        public string WORKINGDAY_PER_WEEK
        {
            get { return _WORKINGDAY_PER_WEEK; }
        }

        public string CompanyCode
        {
            get
            {
                return _CompanyCode;
            }
            set
            {
                _CompanyCode = value;
            }
        }

        public string ProfileCode
        {
            get { return _ProfileCode; }
            set { _ProfileCode = value; }
        }

        public string CustomID
        {
            get { return _CustomID; }
            set { _CustomID = value; }
        }

        private string _IS_ADJ_BASIC;
        /// <summary>
        /// "T" makes GetEmployeeBasic post BaseSalary and Frequency as they are, with no proration
        /// and no script override.
        /// </summary>
        public string IS_ADJ_BASIC
        {
            get { return _IS_ADJ_BASIC; }
            set { _IS_ADJ_BASIC = value; }
        }

        private string _COUNTRY;
        public string COUNTRY
        {
            get { return _COUNTRY; }
            set { _COUNTRY = value; }
        }

        #endregion DataMembers

        #region Constructor

        public MAL_BASICSALARY()
        {
        }
        /// <summary>
        /// For Script Used Only! Do not use for StaffNet!
        /// </summary>
        /// <param name="aEMPCODE"></param>
        /// <param name="aPERIOD"></param>
        /// <param name="aCYCLE"></param>
        /// <param name="CONNECTIONS"></param>
        /// <param name="TRANSACTIONS"></param>
        public MAL_BASICSALARY(string aEMPCODE, string aPERIOD, string aCYCLE, IDbConnection CONNECTIONS, IDbTransaction TRANSACTIONS)
            : this()
        {
            // Writes the backing fields directly; the getters still map empty values to "NONE".
            this._EMPCODE = aEMPCODE;
            this._PERIOD = aPERIOD;
            this._CYCLE = aCYCLE;

            this.CONNECTIONS = CONNECTIONS;
            this.TRANSACTIONS = TRANSACTIONS;
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Decides the BASIC amount from the run type aCTYPE and the employee status, then copies
        /// it into the wage bases. An empty type with LAST_PAYMENT_DATE_STATUS false is a normal
        /// run, "ADV" only recopies ModifyBaseSalary, and any other type reuses the stored posting.
        /// A fresh _P_HTRX reader and ScriptMainObj are created on each call.
        /// </summary>
        public void GeneratePayTransaction(string aCTYPE, string aEMPSTATUS)
        {
            _P_HTRX P_HTRX_OBJ = new _P_HTRX(CONNECTIONS, TRANSACTIONS);

            ScriptMainObj = new SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);
            if ((aCTYPE == "") && (ComObj.LAST_PAYMENT_DATE_STATUS == false))
            {
                // Cycles "1" to "5": a stored BASIC posting wins and nothing is written. Without
                // one, the script's BASIC value is posted when it is nonzero; otherwise zero is
                // posted.
                if (CYCLE == "1" || CYCLE == "2" || CYCLE == "3" || CYCLE == "4" || CYCLE == "5")
                {
                    P_HTRX_OBJ.ClearDataSet();
                    if (P_HTRX_OBJ.LoadByKey(PERIOD, CYCLE, EMPCODE, "BASIC", TRIAL_RAN))
                    {
                        // The stored frequency and amount are both kept. A nonzero script value
                        // then replaces the amount in memory, but the stored posting is left as it
                        // is.
                        dDaysWorkPerMonth = P_HTRX_OBJ.FREQUENCY;
                        ModifyBaseSalary = P_HTRX_OBJ.AMT_EE;
                        if ((_SCRIPT_RUN == true) && (ScriptMainObj.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE) != 0))
                            ModifyBaseSalary = ScriptMainObj.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE);
                    }
                    else if ((_SCRIPT_RUN == true) && (ScriptMainObj.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE) != 0))
                        ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC",
                                    0, ScriptMainObj.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE), 0,
                                    DepartmentCode, CostCenterCode, CategoryCode, CompanyCode,
                                    _EMPLOYER_CPF_REF, "", "SGD", "SGD", 1, 0, 0, 0, 0, "", "DESCRIPTION",
                                    0, 0, _HourlyRate, _DailyRate, 0, 0, 0, 0, 0, _bTrial_Run, BATCH_GROUP);
                    else
                        ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC",
                                    0, 0, 0,
                                    DepartmentCode, CostCenterCode, CategoryCode, CompanyCode,
                                    _EMPLOYER_CPF_REF, "", "SGD", "SGD", 1, 0, 0, 0, 0, "", "DESCRIPTION",
                                    0, 0, _HourlyRate, _DailyRate, 0, 0, 0, 0, 0, _bTrial_Run, BATCH_GROUP);
                }
                else if ((!string.IsNullOrEmpty(this._Pay_Type)) && (this._Pay_Type.Length > 0) && (this._Pay_Type.Substring(0, 1) != "S") && (!string.IsNullOrEmpty(this._CustomID)) && (this._CustomID != "$WKDAY"))
                {
                    // Pay types not starting with "S" that carry a CustomID other than "$WKDAY"
                    // re-post what is stored (zeros when nothing is), after a possible script
                    // override. A null or empty pay type skips this branch.
                    P_HTRX_OBJ.ClearDataSet();
                    if (P_HTRX_OBJ.LoadByKey(PERIOD, CYCLE, EMPCODE, "BASIC", TRIAL_RAN))
                    {
                        P_HTRX_OBJ.Rewind();
                        this._DaysWorkPerMonth = P_HTRX_OBJ.FREQUENCY;
                        this._ModifyBaseSalary = P_HTRX_OBJ.AMT_EE;
                    }
                    else
                    {
                        // With no stored row, zero amount and zero frequency are re-posted.
                        this._DaysWorkPerMonth = 0;
                        this._ModifyBaseSalary = 0;
                    }

                    // ModifyBaseSalary writes _ModifyBaseSalary, so the override reaches the
                    // UpdateWages call below.
                    if ((_SCRIPT_RUN == true) && (ScriptMainObj.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE) != 0))
                        ModifyBaseSalary = ScriptMainObj.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE);
                    // The frequency is posted here, whereas the other writes in this block pass 0.
                    ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC",
                                0, this._ModifyBaseSalary, 0,
                                DepartmentCode, CostCenterCode, CategoryCode, CompanyCode,
                                _EMPLOYER_CPF_REF, "", "SGD", "SGD", 1, 0, 0, 0, 0, "", "DESCRIPTION",
                                0, 0, _HourlyRate, _DailyRate, 0, 0, 0, 0, this._DaysWorkPerMonth, _bTrial_Run, this._sBatch_Group);
                }
                else if (aEMPSTATUS == "NT")
                {
                    // Status "NT": a stored amount is reused without writing anything; otherwise
                    // the script value or zero is posted.
                    P_HTRX_OBJ.ClearDataSet();
                    if (P_HTRX_OBJ.LoadByKey(PERIOD, CYCLE, EMPCODE, "BASIC", TRIAL_RAN))
                        ModifyBaseSalary = P_HTRX_OBJ.AMT_EE;
                    else if ((_SCRIPT_RUN == true) && (ScriptMainObj.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE) != 0))
                        ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC",
                                    0, ScriptMainObj.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE), 0,
                                    DepartmentCode, CostCenterCode, CategoryCode, CompanyCode,
                                    _EMPLOYER_CPF_REF, "", "SGD", "SGD", 1, 0, 0, 0, 0, "", "DESCRIPTION",
                                    0, 0, _HourlyRate, _DailyRate, 0, 0, 0, 0, 0, _bTrial_Run, _sBatch_Group);
                    else
                        ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC",
                                    0, 0, 0,
                                    DepartmentCode, CostCenterCode, CategoryCode, CompanyCode,
                                    _EMPLOYER_CPF_REF, "", "SGD", "SGD", 1, 0, 0, 0, 0, "", "DESCRIPTION",
                                    0, 0, _HourlyRate, _DailyRate, 0, 0, 0, 0, 0, _bTrial_Run, _sBatch_Group);

                    // Repeats the override so that ModifyBaseSalary matches the script value
                    // whether or not a posting was found.
                    if ((_SCRIPT_RUN == true) && (ScriptMainObj.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE) != 0))
                        ModifyBaseSalary = ScriptMainObj.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE);
                }
                else
                    GetEmployeeBasic(false, aCTYPE);

                // Every base gets the same basic amount, the ordinary parts equal the totals, and
                // the union wage is zero.
                UNION_Wage = 0;
                MSO_Wage = ModifyBaseSalary;
                CPF_Wage = ModifyBaseSalary;
                CPFOrd_Wage = CPF_Wage;
                EPF_Wage = ModifyBaseSalary;
                EPFOrd_Wage = EPF_Wage;
                EPFVOL_Wage = ModifyBaseSalary;
                EPFVOLOrd_Wage = EPFVOL_Wage;
                HRD_Wage = ModifyBaseSalary;
                SOCSO_Wage = ModifyBaseSalary;
                PCB_Wage = ModifyBaseSalary;
            }
            else if ((aCTYPE == "ADV") && (ComObj.LAST_PAYMENT_DATE_STATUS == false))
            {
                // "ADV" reads nothing, so ModifyBaseSalary must already hold the amount from the
                // caller or an earlier call.
                UNION_Wage = 0;
                MSO_Wage = ModifyBaseSalary;
                CPF_Wage = ModifyBaseSalary;
                CPFOrd_Wage = CPF_Wage;
                EPF_Wage = ModifyBaseSalary;
                EPFOrd_Wage = EPF_Wage;
                EPFVOL_Wage = ModifyBaseSalary;
                EPFVOLOrd_Wage = EPFVOL_Wage;
                HRD_Wage = ModifyBaseSalary;
                SOCSO_Wage = ModifyBaseSalary;
                PCB_Wage = ModifyBaseSalary;
            }
            else
            {
                // Any other type, or any type once LAST_PAYMENT_DATE_STATUS is true, starts from
                // the stored posting, or from zero when there is none.
                P_HTRX_OBJ.ClearDataSet();
                if (P_HTRX_OBJ.LoadByKey(PERIOD, CYCLE, EMPCODE, "BASIC", TRIAL_RAN))
                {
                    ModifyBaseSalary = P_HTRX_OBJ.AMT_EE;
                    dDaysWorkPerMonth = P_HTRX_OBJ.FREQUENCY;
                    if ((_SCRIPT_RUN == true) && (ScriptMainObj.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE) != 0))
                        ModifyBaseSalary = ScriptMainObj.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE);
                }
                else
                {
                    ModifyBaseSalary = 0;
                    dDaysWorkPerMonth = 0;
                }

                // Cycles "S" and "B" discard the stored values and post the script value or zero,
                // with frequency zero.
                if (CYCLE == "S" || CYCLE == "B")
                {
                    ModifyBaseSalary = 0;
                    dDaysWorkPerMonth = 0;
                    if ((_SCRIPT_RUN == true) && (ScriptMainObj.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE) != 0))
                        ModifyBaseSalary = ScriptMainObj.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE);

                    ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC",
                                0, ModifyBaseSalary, 0,
                                DepartmentCode, CostCenterCode, CategoryCode, CompanyCode,
                                _EMPLOYER_CPF_REF, "", "SGD", "SGD", 1, 0, 0, 0, 0, "", "DESCRIPTION",
                                0, 0, _HourlyRate, DailyRate, 0, 0, 0, 0, dDaysWorkPerMonth, _bTrial_Run, BATCH_GROUP);
                }
                else if (ComObj.LAST_PAYMENT_DATE_STATUS == false)
                {
                    // While the flag is false, BaseSalary (or the script value) is posted with the
                    // stored frequency and becomes ModifyBaseSalary. When the flag is true nothing
                    // is written and the stored amount stands.
                    if ((_SCRIPT_RUN == true) && (ScriptMainObj.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE) != 0))
                        BaseSalary = ScriptMainObj.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE);

                    ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC",
                                0, BaseSalary, 0,
                                DepartmentCode, CostCenterCode, CategoryCode, CompanyCode,
                                _EMPLOYER_CPF_REF, "", "SGD", "SGD", 1, 0, 0, 0, 0, "", "DESCRIPTION",
                                0, 0, _HourlyRate, _DailyRate, 0, 0, 0, 0, dDaysWorkPerMonth, _bTrial_Run, BATCH_GROUP);

                    ModifyBaseSalary = BaseSalary;
                }

                // UNION_Wage is not reset on this path and keeps its previous value.
                MSO_Wage = ModifyBaseSalary;
                CPF_Wage = ModifyBaseSalary;
                CPFOrd_Wage = CPF_Wage;
                EPF_Wage = ModifyBaseSalary;
                EPFOrd_Wage = EPF_Wage;
                EPFVOL_Wage = ModifyBaseSalary;
                EPFVOLOrd_Wage = EPFVOL_Wage;
                HRD_Wage = ModifyBaseSalary;
                SOCSO_Wage = ModifyBaseSalary;
                PCB_Wage = ModifyBaseSalary;
            }

            ScriptMainObj = null;
        }

        /// <summary>
        /// Looks only at the first history row LoadNearest returns for PeriodStartDate. Returns
        /// true when that row belongs to this employee, its effective date lies between
        /// PeriodStartDate and PeriodMidDate inclusive, and the employee is semi-monthly.
        /// </summary>
        public bool IsIncrementMid()
        {
            bool Result = false;
            if (LibObj == null)
                LibObj = new Library();

            _EMP_PROS EMP_PROS = new _EMP_PROS(CONNECTIONS, TRANSACTIONS);
            EMP_PROS.LoadNearest(EMPCODE, PeriodStartDate);
            EMP_PROS.Rewind();
            if ((EMP_PROS.EMP_NO.Trim() == EMPCODE) && (EMP_PROS.PAY_EFFECTIVE_DATE >= PeriodStartDate) && (EMP_PROS.PAY_EFFECTIVE_DATE <= PeriodMidDate) && (this.IsSemiMonthlyStaff))
                Result = true;
            return Result;
        }

        /// <summary>
        /// Makes the same first-row check through PeriodEndDate, without the semi-monthly condition
        /// and without rewinding first.
        /// </summary>
        public bool IsIncrementEnd()
        {
            bool Result = false;
            if (LibObj == null)
                LibObj = new Library();

            _EMP_PROS EMP_PROS = new _EMP_PROS(CONNECTIONS, TRANSACTIONS);
            EMP_PROS.LoadNearest(EMPCODE, PeriodStartDate);
            if ((EMP_PROS.EMP_NO.Trim() == EMPCODE) && (EMP_PROS.PAY_EFFECTIVE_DATE >= PeriodStartDate)
                && (EMP_PROS.PAY_EFFECTIVE_DATE <= PeriodEndDate))
                Result = true;
            EMP_PROS = null;
            return Result;
        }

        /// <summary>
        /// Scales an increment by SALTYPE and PERCENT_AMT and rounds to cents with banker's
        /// rounding. For annual type "Y", 12000 at 50 percent gives 12000 / 12 × 50 / 100 = 500.00.
        /// Otherwise a percentage below 100 scales the amount (1000 at 80 gives 800.00), and 100 or
        /// more returns it unrounded and unchanged.
        /// </summary>
        public double GetIncrementAmt(double aVALUE)
        {
            double Result = aVALUE;
            if (LibObj == null)
                LibObj = new Library();

            if (SALTYPE.Trim() == "Y")
                Result = Math.Round((aVALUE / 12 * PERCENT_AMT) / 100, 2, MidpointRounding.ToEven);
            else
            {
                if (PERCENT_AMT < 100)
                    Result = Math.Round((aVALUE * PERCENT_AMT) / 100, 2, MidpointRounding.ToEven);
            }

            return Result;
        }

        /// <summary>
        /// Reads salary history to return a salary for aTYPE. It first fixes _BasicEndDate from the
        /// type and cycle. It then loads history from DOB, takes a value from the first row, and
        /// walks rows in order up to _BasicEndDate, so the last qualifying row wins; MVP
        /// adjustments apply when flagged. Finally it scales by the last row's percentage, dividing
        /// by 12 for annual types. Side effects include INCREMENT_OFFSET, nAccumNVC, SALTYPE,
        /// PERCENT_AMT, the MVP flags and, for "NEW", PaymentDate and the organisation codes.
        /// </summary>
        public double GetBasicSalaryFromCareer(string aTYPE)
        {
            double Result = 0;
            double nPercent = 100;

            if (LibObj == null)
                LibObj = new Library();

            // "L2MTH" cuts off on the day before the start of the pay-group period from
            // LibObj.GetLastPeriod, or on PeriodEndDate minus one day when no pay-group row is
            // found.
            if (aTYPE == "L2MTH")
            {
                _PGRP_TRX PGRP_TRX_OBJ = new _PGRP_TRX(CONNECTIONS, TRANSACTIONS);
                PGRP_TRX_OBJ.ClearDataSet();
                if ((Pay_Group != null) && (PGRP_TRX_OBJ.LoadByKey(Pay_Group, LibObj.GetLastPeriod(PERIOD))))
                    _BasicEndDate = PGRP_TRX_OBJ.START_DATE;
                else
                    _BasicEndDate = PeriodEndDate;
                _BasicEndDate = _BasicEndDate.AddDays(-1);
                PGRP_TRX_OBJ = null;
            }
            else if ((aTYPE == "LMTH") || (aTYPE == "OLD_MVC"))
            {
                // "LMTH" and "OLD_MVC" cut off at the end of that same earlier pay-group period,
                // or at PeriodEndDate.
                _PGRP_TRX PGRP_TRX_OBJ = new _PGRP_TRX(CONNECTIONS, TRANSACTIONS);
                PGRP_TRX_OBJ.ClearDataSet();
                if ((Pay_Group != null) && (PGRP_TRX_OBJ.LoadByKey(Pay_Group.Trim(), LibObj.GetLastPeriod(PERIOD))))
                    _BasicEndDate = PGRP_TRX_OBJ.END_DATE;
                else
                    _BasicEndDate = PeriodEndDate;
                PGRP_TRX_OBJ = null;
            }
            else if (aTYPE == "LAST")
            {
                _PGRP_TRX PGRP_TRX_OBJ = new _PGRP_TRX(CONNECTIONS, TRANSACTIONS);
                // "LAST" cuts off at the end of the previous December's pay-group period, or else
                // at the end of January of nYear; when neither loads, _BasicEndDate keeps whatever
                // it held. nYear must be set.
                int nLastYear = nYear - 1;
                PGRP_TRX_OBJ.ClearDataSet();
                if ((Pay_Group != null) && (PGRP_TRX_OBJ.LoadByKey(Pay_Group, nLastYear.ToString() + "12")))
                    _BasicEndDate = PGRP_TRX_OBJ.END_DATE;
                else if (PGRP_TRX_OBJ.LoadByKey(Pay_Group, nYear.ToString() + "01"))
                    _BasicEndDate = PGRP_TRX_OBJ.END_DATE;
                PGRP_TRX_OBJ = null;

            }
            else if ((aTYPE == "OLD") || (aTYPE == "OLDN"))
            {
                // For "E" and "S" cycles, a first-half increment moves the cut-off to the mid date
                // and switches the type to "OLDN", which changes the negative-increment and
                // old-salary rules below.
                if ((CYCLE == "E") || (CYCLE == "S"))
                {
                    if (IsIncrementMid())
                    {
                        _BasicEndDate = PeriodMidDate;
                        aTYPE = "OLDN";
                    }
                    else if (IsIncrementEnd())
                        _BasicEndDate = PeriodEndDate;
                    else
                        _BasicEndDate = PeriodEndDate;
                }
                else
                    _BasicEndDate = PeriodEndDate;
            }
            else if ((aTYPE == "NEW") && (CYCLE == "M"))
                _BasicEndDate = PeriodMidDate;
            else if (((aTYPE == "NEW") || (aTYPE == "NEW_MVC"))
                    && ((CYCLE == "E")
                    || (CYCLE == "S")
                    || (CYCLE == "B")))
                _BasicEndDate = PeriodEndDate;


            // "NEW" cuts off at the mid date for M cycles and at the end date for E, S and B
            // cycles, as does "NEW_MVC" for those three. Types not handled above, such as "MVC97"
            // and "OLDEXIT", leave _BasicEndDate as it was.
            _Increment_OffSet = 0;
            double OldSalary = 0;
            // Loading in ascending order from the date of birth is what lets the last row at or
            // before _BasicEndDate decide the result.
            _BasicStartDate = DOB;
            _BasicLGetOldPay = false;

            _EMP_PROS EMP_PROS = new _EMP_PROS(CONNECTIONS, TRANSACTIONS);

            if ((CYCLE == "E") && (!IsHired(PeriodStartDate, PeriodEndDate))
                && (IsPeriodIncrement(PeriodStartDate, PeriodEndDate))
                && (IsTerminated(PeriodStartDate, PeriodEndDate)))
            {
                EMP_PROS.LoadNearestAscExcludeResigned(EMPCODE, _BasicStartDate);
            }
            else
            {
                EMP_PROS.LoadNearestAscExcludeResigned(EMPCODE, _BasicStartDate);
            }

            EMP_PROS.Rewind();

            // The first row sets the starting result and must belong to this employee; otherwise
            // the result starts at 0.
            if (EMPCODE == EMP_PROS.EMP_NO.Trim())
            {
                if ((aTYPE == "NEW_MVC") || (aTYPE == "OLD_MVC"))
                    Result = EMP_PROS.NEW_SALARY + EMP_PROS.NVC;
                else if (aTYPE == "LAST")
                    Result = EMP_PROS.NEW_SALARY;
                else
                {
                    // "OLDEXIT" returns the first row's OLD_SALARY at once, with no percentage
                    // scaling and no rounding.
                    if (aTYPE == "OLDEXIT")
                    {
                        Result = EMP_PROS.OLD_SALARY;
                        return Result;
                    }

                    if (aTYPE == "OLD")
                        Result = EMP_PROS.OLD_SALARY;
                    else
                    {
                        if (EMP_PROS != null)
                        {
                            // SALTYPE and PERCENT_AMT are taken from the first row so that
                            // GetIncrementAmt below scales that row's increment.
                            SALTYPE = EMP_PROS.SALTYPE;
                            PERCENT_AMT = EMP_PROS.PERCENTAMT;
                        }
                        else
                        {
                            SALTYPE = "";
                            PERCENT_AMT = 0;
                        }

                        // "OLDN" with a negative scaled increment keeps the old salary; every
                        // other type reaching here starts from NEW_SALARY.
                        if ((GetIncrementAmt(EMP_PROS.INCREMENT_AMT) < 0) && (aTYPE == "OLDN"))
                            Result = EMP_PROS.OLD_SALARY;
                        else
                            Result = EMP_PROS.NEW_SALARY;

                        if (aTYPE == "NEW")
                        {
                            // MVC goes through int.Parse, so it must be numeric whenever it is
                            // non-empty.
                            if ((MVC != null) && (MVC != "")
                                    && (int.Parse(MVC) >= 1))
                                nAccumNVC = EMP_PROS.NVCACCUM;
                        }
                    }
                }
            }
            else
                Result = 0;

            EMP_PROS.Rewind();

            // Each pass copies SALTYPE and PERCENT_AMT from the row before checking it, so they
            // end up holding the values of the row where the loop stops.
            for (int iEMP_PROS_Readon = 0; iEMP_PROS_Readon < EMP_PROS.RowCount; iEMP_PROS_Readon++)
            {
                if (EMP_PROS != null)
                {
                    SALTYPE = EMP_PROS.SALTYPE;
                    PERCENT_AMT = EMP_PROS.PERCENTAMT;
                }
                else
                {
                    SALTYPE = "";
                    PERCENT_AMT = 0;
                }

                if (EMPCODE != EMP_PROS.EMP_NO.Trim())
                    break;

                // For "NEW", nAccumNVC follows the last row effective by PeriodEndDate, including
                // a row just past _BasicEndDate that ends the walk.
                if ((EMP_PROS.PAY_EFFECTIVE_DATE <= PeriodEndDate) && (aTYPE == "NEW"))
                    nAccumNVC = EMP_PROS.NVCACCUM;

                // A row effective after the cut-off ends the walk; otherwise nPercent takes this
                // row's PERCENTAMT.
                if (EMP_PROS.PAY_EFFECTIVE_DATE > _BasicEndDate)
                    break;
                else if (EMP_PROS.PERCENTAMT.ToString().Trim() == "")
                    nPercent = 100;
                else
                    nPercent = EMP_PROS.PERCENTAMT;

                // Rows taking effect inside the period add their scaled increment to
                // INCREMENT_OFFSET. The first of them whose progression date is also inside the
                // period fixes OldSalary for the "OLD"/"OLDN" override below.
                if (EMP_PROS.PAY_EFFECTIVE_DATE >= PeriodStartDate)
                {
                    INCREMENT_OFFSET = INCREMENT_OFFSET + GetIncrementAmt(EMP_PROS.INCREMENT_AMT);
                    if ((!_BasicLGetOldPay) && (EMP_PROS.PROGRESSION_DATE >= PeriodStartDate))
                    {
                        OldSalary = EMP_PROS.OLD_SALARY;
                        _BasicLGetOldPay = true;
                    }
                }

                // Two chains set the row result, and the second decides. "MVC97", "NEW", "LMTH"
                // and "LAST" take NEW_SALARY; every other type, including "NEW_MVC", "OLD_MVC",
                // "L2MTH", "OLD" and "OLDN", takes OLD_SALARY.
                if (aTYPE == "LAST")
                    Result = EMP_PROS.NEW_SALARY;
                else if (aTYPE == "LMTH")
                    Result = EMP_PROS.NEW_SALARY;
                else if (aTYPE == "OLD")
                    Result = EMP_PROS.OLD_SALARY;

                if (aTYPE == "MVC97")
                {
                    Result = EMP_PROS.NEW_SALARY;
                    if ((String.IsNullOrEmpty(MVC) == false) && (LibObj.isNumeric(MVC, System.Globalization.NumberStyles.Float))
                         && (int.Parse(MVC.Trim()) >= 1))
                    {
                        nAccumNVC = EMP_PROS.NVCACCUM;
                    }
                }
                else if (aTYPE == "NEW")
                {
                    // "NEW" also copies the row's payment and progression dates and its company,
                    // department, cost-centre and category codes onto the instance, so later
                    // UpdateWages calls use them.
                    PaymentDate = EMP_PROS.PAY_EFFECTIVE_DATE;
                    ProgressionDate = EMP_PROS.PROGRESSION_DATE;
                    Company = EMP_PROS.COMPANYCODE;
                    DepartmentCode = EMP_PROS.DEPARTMENT;
                    CostCenterCode = EMP_PROS.COST_CENTRE;
                    CategoryCode = EMP_PROS.CATEGORY;
                    if ((String.IsNullOrEmpty(MVC) == false) && (LibObj.isNumeric(MVC, System.Globalization.NumberStyles.Float))
                         && (int.Parse(MVC.Trim()) >= 1))
                    {
                        nAccumNVC = EMP_PROS.NVCACCUM;
                    }
                    Result = EMP_PROS.NEW_SALARY;
                }
                else if (aTYPE == "LMTH")
                    Result = EMP_PROS.NEW_SALARY;
                else if (aTYPE == "LAST")
                    Result = EMP_PROS.NEW_SALARY;
                else
                    Result = EMP_PROS.OLD_SALARY;

                // An empty indicator leaves MVP9397 as the previous row set it.
                if (String.IsNullOrEmpty(EMP_PROS.MVP_INDICATOR) == false)
                    MVP9397 = (EMP_PROS.MVP_INDICATOR == "T");

                // "MVC97" never applies the 2000 adjustment.
                if (aTYPE == "MVC97")
                    MVP2000 = false;
                else
                    MVP2000 = (EMP_PROS.MVP2000_INDICATOR == "T");
                NADJUST = EMP_PROS.GROSS_PAY;

                // With neither MVP flag, the row salary is kept as it is. With either flag, the
                // salary plus NINCREMENT goes through ComputeNPVP, gross pay is added, and scheme
                // "$PEN" keeps 80 percent of the total (1000 becomes 800.00).
                if ((MVP9397 == false) && (MVP2000 == false))
                {
                    if ((aTYPE == "NEW") || (NINCREMENT != 0))
                        NACTSALARY = Result + NINCREMENT;
                }
                else
                {
                    if ((aTYPE == "NEW") || (NINCREMENT != 0))
                        NACTSALARY = Result + NINCREMENT;
                    Result = ComputeNPVP(Result + NINCREMENT, true);
                    Result = Result + NADJUST;

                    if (BENEFIT_SCHEME == "$PEN")
                        Result = Math.Round(((Result * 80) / 100), 2, MidpointRounding.ToEven);

                }

                EMP_PROS.MoveNext();
            }


            // OldSalary replaces the result only when it is positive.
            if ((aTYPE == "OLD") || (aTYPE == "OLDN"))
            {
                if (OldSalary > 0)
                    Result = OldSalary;
            }

            bool Result1;

            // Reads SALTYPE from wherever the reader stands after the loop; "Y" marks the salary
            // as annual.
            if (EMP_PROS.SALTYPE.ToString().Trim().ToUpper() == "Y")
                Result1 = false;
            else
                Result1 = true;

            EMP_PROS = null;
            // An annual 60000 at nPercent 100 gives 60000 / 12 = 5000.00; a monthly 3000 at 50
            // gives 1500.00.
            if (!Result1)
                Result = Math.Round(((Result / 12) * nPercent) / 100, 2, MidpointRounding.ToEven);
            else
                Result = Math.Round((Result * nPercent) / 100, 2, MidpointRounding.ToEven);

            return Result;
        }

        /// <summary>
        /// Computes the period's BASIC amount, posts it with UpdateWages (except on the time-clock
        /// path) and returns it. The first matching branch decides: adjusted basic, an M cycle
        /// whose mid date equals its end date, time-clock, mid-month increment, hire with
        /// increment, resignation with increment, termination, hire, full-period increment, or
        /// plain cycle pay. Each computing branch then applies, in this order, the $WKDAY sync, the
        /// script override and the daily/hourly Frequency rule, so for daily and hourly staff the
        /// Frequency product replaces a script value.
        /// </summary>
        public double GetEmployeeBasic(bool aISMODIFY, string aCTYPE)
        {
            // Adjusted basic: BaseSalary and Frequency are posted and returned unchanged, and
            // ScriptMainObj is not created on this path.
            if (this.IS_ADJ_BASIC == "T")
            {
                _DaysWorkPerMonth = this.Frequency;
                ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC",
                    0, this.BaseSalary, 0,
                    DepartmentCode, CostCenterCode, CategoryCode, CompanyCode,
                    _EMPLOYER_CPF_REF, "", _FCurr_Code, _FCurr_Code, 1, 0, 0, 0, 0, "", "DESCRIPTION",
                    0, 0, _HourlyRate, _DailyRate, 0, 0, 0, 0, _DaysWorkPerMonth, _bTrial_Run, BATCH_GROUP);
                return this.BaseSalary;
            }

            double Result = 0;
            ScriptMainObj = new SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);

            if (LibObj == null)
                LibObj = new Library();

            // Cleared on every computed call; only the full-period increment branch sets it to
            // true.
            _FULL_MONTH_INCREMENTED = false;
            _P_HTRX P_HTRX_OBJ = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            // An M cycle whose mid date equals its end date, outside time-clock runs. The amount
            // starts at 0, and only the script value or the daily/hourly rule can raise it.
            if ((aCTYPE != "TIMECLK") && (CYCLE == "M") && (PeriodEndDate == PeriodMidDate))
            {
                ModifyBaseSalary = 0;
                if (!_ReloadBasic)
                    dDaysWorkPerMonth = Frequency;

                //1--C-20171113-O$S-546 the user wants to update the custom amount for the "Days work this Month" 
                //the information by change of the my profile daily rate -->
                if ((this.CustomID == "$WKDAY") && (this._ReloadBasic))
                    this.Frequency = this.dDaysWorkPerMonth;
                //1--C-20171113-O$S-546 the user wants to update the custom amount for the "Days work this Month" 
                //the information by change of the my profile daily rate <--

                if ((_SCRIPT_RUN == true) && (ScriptMainObj.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE) != 0))
                    ModifyBaseSalary = ScriptMainObj.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE);

                // Daily staff with Frequency 10 and DailyRate 85.50 are paid 855; with Frequency 0
                // they are paid 0. Daily staff with CustomID "$WKDAY" are not recalculated in this
                // branch.
                if ((IsDailyStaff || IsHourlyStaff) && (_Frequency == 0))
                    ModifyBaseSalary = 0;
                else if (IsDailyStaff && (_Frequency > 0) && (CustomID != "$WKDAY"))
                    ModifyBaseSalary = _Frequency * DailyRate;
                else if (IsHourlyStaff && (_Frequency > 0))
                    ModifyBaseSalary = _Frequency * HourlyRate;

                // Decides whether Frequency becomes the posted frequency. Salaried transfers with
                // reload keep the computed count; otherwise Frequency is copied when reload is
                // off, when a transfer is running, or when the pay type starts with "H" or "D".
                // Pay_Type must be non-null whenever reload is on.
                if ((bPROCESSTRANSFER == true) && (_ReloadBasic == true) && (_Pay_Type.Length > 0) && (_Pay_Type.Substring(0, 1) == "S"))
                { }
                else if ((!((_ReloadBasic == true) && (!bPROCESSTRANSFER))) || ((_Pay_Type.Length > 0) && ((_Pay_Type.Substring(0, 1) == "H") || (_Pay_Type.Substring(0, 1) == "D"))))
                    dDaysWorkPerMonth = Frequency;

                // The currency comes from _FCurr_Code here, whereas GeneratePayTransaction and
                // ReconcileTransaction post "SGD" everywhere except the final reconciliation
                // write.
                ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC",
                           0, ModifyBaseSalary, 0,
                           DepartmentCode, CostCenterCode, CategoryCode, CompanyCode,
                           _EMPLOYER_CPF_REF, "", _FCurr_Code, _FCurr_Code, 1, 0, 0, 0, 0, "", "DESCRIPTION",
                           0, 0, _HourlyRate, _DailyRate, 0, 0, 0, 0, dDaysWorkPerMonth, _bTrial_Run, BATCH_GROUP);

                Result = ModifyBaseSalary;
            }
            else if ((aCTYPE == "TIMECLK") && (!this.IsMonthlyStaff))
            {
                // Time-clock runs for non-monthly staff start from the stored amount times the
                // career "NEW" value. Without reload this is scaled by Frequency over the period's
                // days: 2200 with Frequency 11 of 22 days gives 1100. This branch posts nothing.
                ModifyBaseSalary = CalculateNonMonthlyStaff();

                //1--C-20171113-O$S-546 the user wants to update the custom amount for the "Days work this Month" 
                //the information by change of the my profile daily rate -->
                if ((this.CustomID == "$WKDAY") && (this._ReloadBasic))
                    this.Frequency = this.dDaysWorkPerMonth;
                //1--C-20171113-O$S-546 the user wants to update the custom amount for the "Days work this Month" 
                //the information by change of the my profile daily rate <--

                if (!_ReloadBasic)
                {
                    // GetDayWorkPerMonth also writes dDaysWorkPerMonth, and sometimes Frequency,
                    // as a side effect; the next statement overwrites dDaysWorkPerMonth again.
                    this.ModifyBaseSalary = this.ModifyBaseSalary * (this._Frequency / this.GetDayWorkPerMonth());
                    this.dDaysWorkPerMonth = this._Frequency;
                }

                if ((_SCRIPT_RUN == true) && (ScriptMainObj.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE) != 0))
                    ModifyBaseSalary = ScriptMainObj.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE);

                if ((IsDailyStaff || IsHourlyStaff) && (_Frequency == 0))
                    ModifyBaseSalary = 0;
                else if (IsDailyStaff && (_Frequency > 0))
                    ModifyBaseSalary = _Frequency * DailyRate;
                else if (IsHourlyStaff && (_Frequency > 0))
                    ModifyBaseSalary = _Frequency * HourlyRate;


                if ((bPROCESSTRANSFER == true) && (_ReloadBasic == true) && (_Pay_Type.Length > 0) && (_Pay_Type.Substring(0, 1) == "S"))
                {
                }
                else if ((!((_ReloadBasic == true) && (!bPROCESSTRANSFER))) || ((_Pay_Type.Length > 0) && ((_Pay_Type.Substring(0, 1) == "H") || (_Pay_Type.Substring(0, 1) == "D"))))
                    dDaysWorkPerMonth = Frequency;

                Result = ModifyBaseSalary;
            }
            else if ((CYCLE == "M") && (!IsHired(PeriodStartDate, PeriodEndDate)) && (IsPeriodIncrement(PeriodStartDate.AddDays(1), PeriodMidDate)))
            {
                // An M cycle for someone not hired in the period, with an increment whose
                // effective and progression dates fall from the day after PeriodStartDate through
                // PeriodMidDate.
                if (!_ReloadBasic)
                    dDaysWorkPerMonth = _Frequency;

                // GetIncrementMidMonth also replaces BaseSalary and BasePreviousSalary with the
                // career values.
                ModifyBaseSalary = GetIncrementMidMonth();

                //1--C-20171113-O$S-546 the user wants to update the custom amount for the "Days work this Month" 
                //the information by change of the my profile daily rate -->
                if ((this.CustomID == "$WKDAY") && (this._ReloadBasic))
                    this.Frequency = this.dDaysWorkPerMonth;
                //1--C-20171113-O$S-546 the user wants to update the custom amount for the "Days work this Month" 
                //the information by change of the my profile daily rate <--

                if ((_SCRIPT_RUN == true) && (ScriptMainObj.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE) != 0))
                    ModifyBaseSalary = ScriptMainObj.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE);

                if ((IsDailyStaff || IsHourlyStaff) && (_Frequency == 0))
                    ModifyBaseSalary = 0;
                else if (IsDailyStaff && (_Frequency > 0))
                    ModifyBaseSalary = _Frequency * DailyRate;
                else if (IsHourlyStaff && (_Frequency > 0))
                    ModifyBaseSalary = _Frequency * HourlyRate;

                if ((bPROCESSTRANSFER == true) && (_ReloadBasic == true) && (_Pay_Type.Length > 0) && (_Pay_Type.Substring(0, 1) == "S"))
                { }
                else if ((!((_ReloadBasic == true) && (!bPROCESSTRANSFER))) || ((_Pay_Type.Length > 0) && ((_Pay_Type.Substring(0, 1) == "H") || (_Pay_Type.Substring(0, 1) == "D"))))
                    dDaysWorkPerMonth = _Frequency;

                Result = ModifyBaseSalary;
                ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC",
                               0, ModifyBaseSalary, 0,
                               DepartmentCode, CostCenterCode, CategoryCode, CompanyCode,
                               _EMPLOYER_CPF_REF, "", _FCurr_Code, _FCurr_Code, 1, 0, 0, 0, 0, "", "DESCRIPTION",
                               0, 0, _HourlyRate, _DailyRate, 0, 0, 0, 0, dDaysWorkPerMonth, _bTrial_Run, BATCH_GROUP);
            }
            else if ((CYCLE == "E") && (IsHired(PeriodStartDate, PeriodEndDate)) && (IsPeriodIncrement(PeriodStartDate, PeriodEndDate)))
            {
                // An E cycle for someone hired in the period who also has an increment in it.
                if (!_ReloadBasic)
                    dDaysWorkPerMonth = _Frequency;

                ModifyBaseSalary = GetHiredIncrement();

                //1--C-20171113-O$S-546 the user wants to update the custom amount for the "Days work this Month" 
                //the information by change of the my profile daily rate -->
                if ((this.CustomID == "$WKDAY") && (this._ReloadBasic))
                    this.Frequency = this.dDaysWorkPerMonth;
                //1--C-20171113-O$S-546 the user wants to update the custom amount for the "Days work this Month" 
                //the information by change of the my profile daily rate <--

                if ((_SCRIPT_RUN == true) && (ScriptMainObj.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE) != 0))
                    ModifyBaseSalary = ScriptMainObj.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE);

                if ((IsDailyStaff || IsHourlyStaff) && (_Frequency == 0))
                    ModifyBaseSalary = 0;
                else if (IsDailyStaff && (_Frequency > 0))
                    ModifyBaseSalary = _Frequency * DailyRate;
                else if (IsHourlyStaff && (_Frequency > 0))
                    ModifyBaseSalary = _Frequency * HourlyRate;

                if ((bPROCESSTRANSFER == true) && (_ReloadBasic == true) && (_Pay_Type.Length > 0) && (_Pay_Type.Substring(0, 1) == "S"))
                { }
                else if ((!((_ReloadBasic == true) && (!bPROCESSTRANSFER))) || ((_Pay_Type.Length > 0) && ((_Pay_Type.Substring(0, 1) == "H") || (_Pay_Type.Substring(0, 1) == "D"))))
                    dDaysWorkPerMonth = Frequency;

                Result = ModifyBaseSalary;
                ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC",
                               0, ModifyBaseSalary, 0,
                               DepartmentCode, CostCenterCode, CategoryCode, CompanyCode,
                               _EMPLOYER_CPF_REF, "", _FCurr_Code, _FCurr_Code, 1, 0, 0, 0, 0, "", "DESCRIPTION",
                               0, 0, _HourlyRate, _DailyRate, 0, 0, 0, 0, dDaysWorkPerMonth, _bTrial_Run, BATCH_GROUP);
            }
            else if ((CYCLE == "E") && (!IsHired(PeriodStartDate, PeriodEndDate)) && (IsPeriodIncrement(PeriodStartDate, PeriodEndDate))
                     && (IsTerminated(PeriodStartDate, PeriodEndDate)))
            {
                // An E cycle for someone not hired in the period, with an increment in the period
                // and a termination found by IsTerminated.
                if (!_ReloadBasic)
                    dDaysWorkPerMonth = _Frequency;

                ModifyBaseSalary = GetIncrementResigned();

                //1--C-20171113-O$S-546 the user wants to update the custom amount for the "Days work this Month" 
                //the information by change of the my profile daily rate -->
                if ((this.CustomID == "$WKDAY") && (this._ReloadBasic))
                    this.Frequency = this.dDaysWorkPerMonth;
                //1--C-20171113-O$S-546 the user wants to update the custom amount for the "Days work this Month" 
                //the information by change of the my profile daily rate <--

                if ((_SCRIPT_RUN == true) && (ScriptMainObj.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE) != 0))
                    ModifyBaseSalary = ScriptMainObj.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE);

                if ((IsDailyStaff || IsHourlyStaff) && (_Frequency == 0))
                    ModifyBaseSalary = 0;
                else if (IsDailyStaff && (_Frequency > 0))
                    ModifyBaseSalary = _Frequency * DailyRate;
                else if (IsHourlyStaff && (_Frequency > 0))
                    ModifyBaseSalary = _Frequency * HourlyRate;

                if ((bPROCESSTRANSFER == true) && (_ReloadBasic == true) && (_Pay_Type.Length > 0) && (_Pay_Type.Substring(0, 1) == "S"))
                { }
                else if ((!((_ReloadBasic == true) && (!bPROCESSTRANSFER))) || ((_Pay_Type.Length > 0) && ((_Pay_Type.Substring(0, 1) == "H") || (_Pay_Type.Substring(0, 1) == "D"))))
                    dDaysWorkPerMonth = _Frequency;

                Result = ModifyBaseSalary;
                ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC",
                               0, ModifyBaseSalary, 0,
                               DepartmentCode, CostCenterCode, CategoryCode, CompanyCode,
                               _EMPLOYER_CPF_REF, "", _FCurr_Code, _FCurr_Code, 1, 0, 0, 0, 0, "", "DESCRIPTION",
                               0, 0, _HourlyRate, _DailyRate, 0, 0, 0, 0, dDaysWorkPerMonth, _bTrial_Run, BATCH_GROUP);
            }
            else if (IsTerminated(PeriodStartDate, PeriodEndDate))
            {
                // Any other termination IsTerminated finds for this cycle.
                if (!_ReloadBasic)
                    dDaysWorkPerMonth = _Frequency;

                ModifyBaseSalary = ProrateTerminatedStaff();

                //1--C-20171113-O$S-546 the user wants to update the custom amount for the "Days work this Month" 
                //the information by change of the my profile daily rate -->
                if ((this.CustomID == "$WKDAY") && (this._ReloadBasic))
                    this.Frequency = this.dDaysWorkPerMonth;
                //1--C-20171113-O$S-546 the user wants to update the custom amount for the "Days work this Month" 
                //the information by change of the my profile daily rate <--

                if ((_SCRIPT_RUN == true) && (ScriptMainObj.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE) != 0))
                    ModifyBaseSalary = ScriptMainObj.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE);

                if ((IsDailyStaff || IsHourlyStaff) && (_Frequency == 0))
                    ModifyBaseSalary = 0;
                else if (IsDailyStaff && (_Frequency > 0))
                    ModifyBaseSalary = _Frequency * DailyRate;
                else if (IsHourlyStaff && (_Frequency > 0))
                    ModifyBaseSalary = _Frequency * HourlyRate;

                if ((bPROCESSTRANSFER == true) && (_ReloadBasic == true) && (_Pay_Type.Length > 0) && (_Pay_Type.Substring(0, 1) == "S"))
                { }
                else if ((!((_ReloadBasic == true) && (!bPROCESSTRANSFER))) || ((_Pay_Type.Length > 0) && ((_Pay_Type.Substring(0, 1) == "H") || (_Pay_Type.Substring(0, 1) == "D"))))
                    dDaysWorkPerMonth = Frequency;

                Result = ModifyBaseSalary;
                ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC",
                               0, ModifyBaseSalary, 0,
                               DepartmentCode, CostCenterCode, CategoryCode, CompanyCode,
                               _EMPLOYER_CPF_REF, "", _FCurr_Code, _FCurr_Code, 1, 0, 0, 0, 0, "", "DESCRIPTION",
                               0, 0, _HourlyRate, _DailyRate, 0, 0, 0, 0, dDaysWorkPerMonth, _bTrial_Run, BATCH_GROUP);
            }
            else if (IsHired(PeriodStartDate, PeriodEndDate))
            {
                // Hired within the period on a date that leaves less than the full working-day
                // count.
                if (!_ReloadBasic)
                    dDaysWorkPerMonth = _Frequency;

                ModifyBaseSalary = ProrateHireStaff();

                //1--C-20171113-O$S-546 the user wants to update the custom amount for the "Days work this Month" 
                //the information by change of the my profile daily rate -->
                if ((this.CustomID == "$WKDAY") && (this._ReloadBasic))
                    this.Frequency = this.dDaysWorkPerMonth;
                //1--C-20171113-O$S-546 the user wants to update the custom amount for the "Days work this Month" 
                //the information by change of the my profile daily rate <--

                if ((_SCRIPT_RUN == true) && (ScriptMainObj.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE) != 0))
                    ModifyBaseSalary = ScriptMainObj.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE);

                if ((IsDailyStaff || IsHourlyStaff) && (_Frequency == 0))
                    ModifyBaseSalary = 0;
                else if (IsDailyStaff && (_Frequency > 0))
                    ModifyBaseSalary = _Frequency * DailyRate;
                else if (IsHourlyStaff && (_Frequency > 0))
                    ModifyBaseSalary = _Frequency * HourlyRate;

                if ((bPROCESSTRANSFER == true) && (_ReloadBasic == true) && (_Pay_Type.Length > 0) && (_Pay_Type.Substring(0, 1) == "S"))
                { }
                else if ((!((_ReloadBasic == true) && (!bPROCESSTRANSFER))) || ((_Pay_Type.Length > 0) && ((_Pay_Type.Substring(0, 1) == "H") || (_Pay_Type.Substring(0, 1) == "D"))))
                    dDaysWorkPerMonth = _Frequency;

                Result = ModifyBaseSalary;
                ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC",
                               0, ModifyBaseSalary, 0,
                               DepartmentCode, CostCenterCode, CategoryCode, CompanyCode,
                               _EMPLOYER_CPF_REF, "", _FCurr_Code, _FCurr_Code, 1, 0, 0, 0, 0, "", "DESCRIPTION",
                               0, 0, _HourlyRate, _DailyRate, 0, 0, 0, 0, dDaysWorkPerMonth, _bTrial_Run, BATCH_GROUP);
            }

            else if (IsIncrementPeriod(PeriodStartDate, PeriodEndDate))
            {
                // An increment anywhere in the period; IsIncrementPeriod has also stored its
                // amount in ComObj.INCREMENT_AMT.
                ModifyBaseSalary = IncrementProrateBasic();
                // Marks the run as a full-period increment for callers reading
                // FULL_MONTH_INCREMENTED.
                _FULL_MONTH_INCREMENTED = true;

                // Called only for its side effect on dDaysWorkPerMonth (and on Frequency for
                // "$WKDAY" or "TRIGGERFROMPRORATE") before the sync below; the return value is
                // discarded.
                GetDayWorkPerMonth();

                //1--C-20171113-O$S-546 the user wants to update the custom amount for the "Days work this Month" 
                //the information by change of the my profile daily rate -->
                if ((this.CustomID == "$WKDAY") && (this._ReloadBasic))
                    this.Frequency = this.dDaysWorkPerMonth;
                //1--C-20171113-O$S-546 the user wants to update the custom amount for the "Days work this Month" 
                //the information by change of the my profile daily rate <--

                if (!_ReloadBasic)
                {
                    // Without reload, the prorated amount is scaled by Frequency over the working
                    // days: 3300 with Frequency 20 of 22 days gives 3000.
                    ModifyBaseSalary = ModifyBaseSalary * (Frequency / GetDayWorkPerMonth());
                    dDaysWorkPerMonth = _Frequency;
                }

                if ((_SCRIPT_RUN == true) && (ScriptMainObj.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE) != 0))
                    ModifyBaseSalary = ScriptMainObj.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE);

                // For pay types other than hourly and daily, the daily and hourly rates are
                // recomputed from the new amount, so the posting carries rates that match the
                // incremented basic. The hourly rate is based on 12 months.
                if ((!string.IsNullOrEmpty(_Pay_Type)) && (_Pay_Type.Length > 0) && (_Pay_Type.Substring(0, 1) != "H") && (_Pay_Type.Substring(0, 1) != "D"))
                {
                    this.DailyRate = ComObj.GetEmployeeDailyRate(this.ModifyBaseSalary, this.HrsWorkPerDay, this.WKDayValue, this.nWKMonth,
                                          this.WorkDayFHalf, this.WorkDaySHalf, this.LASTMTHNDAYS, this.DAYWORKPERWEEK,
                                          this.HRSWORKPERYEAR);
                    this.HourlyRate = ComObj.GetEmployeeHourlyRate(this.ModifyBaseSalary, "BASIC", 12, HRSWORKPERYEAR,
                                          this.HrsWorkPerDay, this.ALLOWANCESUBNPL);
                }

                if ((IsDailyStaff || IsHourlyStaff) && (_Frequency == 0))
                    ModifyBaseSalary = 0;
                else if (IsDailyStaff && (_Frequency > 0) && (CustomID != "$WKDAY"))
                    ModifyBaseSalary = _Frequency * DailyRate;
                else if (IsHourlyStaff && (_Frequency > 0))
                    ModifyBaseSalary = _Frequency * HourlyRate;

                Result = ModifyBaseSalary;
                ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC",
                               0, ModifyBaseSalary, 0,
                               DepartmentCode, CostCenterCode, CategoryCode, CompanyCode,
                               _EMPLOYER_CPF_REF, "", _FCurr_Code, _FCurr_Code, 1, 0, 0, 0, 0, "", "DESCRIPTION",
                               0, 0, _HourlyRate, _DailyRate, 0, 0, 0, 0, dDaysWorkPerMonth, _bTrial_Run, BATCH_GROUP);
            }
            else
            {
                // No hire, termination or increment applies, so the full cycle share from
                // GetSemiMonthPay is used.
                ModifyBaseSalary = GetSemiMonthPay();
                GetDayWorkPerMonth();

                //1--C-20171113-O$S-546 the user wants to update the custom amount for the "Days work this Month" 
                //the information by change of the my profile daily rate -->
                if ((this.CustomID == "$WKDAY") && (this._ReloadBasic))
                    this.Frequency = this.dDaysWorkPerMonth;
                //1--C-20171113-O$S-546 the user wants to update the custom amount for the "Days work this Month" 
                //the information by change of the my profile daily rate <--

                if (!(this.RELOADBASIC))
                {
                    // Without reload, daily and hourly staff get Frequency times their rate,
                    // rounded to cents by LibObj.FltRound.
                    if (this.IsDailyStaff)
                    {
                        ModifyBaseSalary = LibObj.FltRound((this._Frequency * this.DailyRate), 2);
                    }
                    if (this.IsHourlyStaff)
                    {
                        ModifyBaseSalary = LibObj.FltRound((this._Frequency * this.HourlyRate), 2);
                    }
                }
                if ((_SCRIPT_RUN == true) && (ScriptMainObj.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE) != 0))
                    ModifyBaseSalary = ScriptMainObj.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE);

                if ((IsDailyStaff || IsHourlyStaff) && (_Frequency == 0))
                    ModifyBaseSalary = 0;
                else if (IsDailyStaff && (_Frequency > 0))
                    ModifyBaseSalary = _Frequency * DailyRate;
                else if (IsHourlyStaff && (_Frequency > 0))
                    ModifyBaseSalary = _Frequency * HourlyRate;

                Result = ModifyBaseSalary;
                ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC",
                               0, ModifyBaseSalary, 0,
                               DepartmentCode, CostCenterCode, CategoryCode, CompanyCode,
                               _EMPLOYER_CPF_REF, "", _FCurr_Code, _FCurr_Code, 1, 0, 0, 0, 0, "", "DESCRIPTION",
                               0, 0, _HourlyRate, _DailyRate, 0, 0, 0, 0, dDaysWorkPerMonth, _bTrial_Run, BATCH_GROUP);
            }

            P_HTRX_OBJ = null;
            ScriptMainObj = null;
            return Result;
        }

        /// <summary>
        /// Returns the basic for a period with an increment. In an M cycle it prorates the first
        /// half when the increment falls in it, and otherwise pays the plain first-cycle share. In
        /// an E cycle it prorates the full month, and for semi-monthly staff subtracts the BASIC
        /// already posted for cycle "M" (for example 3100 − 1500 = 1600). Other cycles, and E
        /// cycles without an increment, return 0.
        /// </summary>
        public double IncrementProrateBasic()
        {
            double Result = 0.0;

            if (LibObj == null)
                LibObj = new Library();

            if (CYCLE == "M")
            {
                if (IsIncrementMid())
                    Result = ProrateSemiMidStaff();
                else
                    Result = GetSemiMonthPay();
            }
            else if ((CYCLE == "E") && (IsSemiMonthlyStaff))
            {
                if (IsIncrementPeriod(PeriodStartDate, PeriodEndDate))
                {
                    _P_HTRX P_HTRX_OBJ = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
                    // Cleared so that ProrateMonthlyStaff and the increment helpers it calls treat
                    // the whole month, then restored right after; an exception in between would
                    // leave it false on the instance.
                    IsSemiMonthlyStaff = false;
                    Result = ProrateMonthlyStaff();
                    P_HTRX_OBJ.ClearDataSet();
                    if (P_HTRX_OBJ.LoadByKey(PERIOD, "M", EMPCODE, "BASIC", TRIAL_RAN))
                        Result = Result - P_HTRX_OBJ.AMT_EE;
                    IsSemiMonthlyStaff = true;
                    P_HTRX_OBJ = null;
                }
            }
            else if ((CYCLE == "E") && (!IsSemiMonthlyStaff))
            {
                if (IsIncrementPeriod(PeriodStartDate, PeriodEndDate))
                    Result = ProrateMonthlyStaff();
            }

            return Result;
        }

        /// <summary>
        /// Monthly staff with a percentage get the old salary times that percentage plus the
        /// first-half increment: 4000 at 50 percent with an increment of 120 gives 2120.00. Without
        /// a percentage they get Mid_Mth_Amt unchanged. Daily and other staff get only the
        /// increment amount.
        /// </summary>
        public double ProrateSemiMidStaff()
        {
            if (LibObj == null)
                LibObj = new Library();

            double Result;
            if (IsMonthlyStaff)
            {
                if (Mid_Mth_Percent > 0)
                {
                    Result = GetBasicSalaryFromCareer("OLD") * Mid_Mth_Percent / 100;
                    Result = Result + GetIncrementFromCareer(false);
                    Result = Math.Round(Result, 2, MidpointRounding.ToEven);
                }
                else
                    Result = Mid_Mth_Amt;
            }
            else if (IsDailyStaff)
            {
                Result = GetIncrementFromCareer(false);
                Result = Math.Round(Result, 2, MidpointRounding.ToEven);
            }
            else
            {
                Result = GetIncrementFromCareer(false);
                Result = Math.Round(Result, 2, MidpointRounding.ToEven);
            }

            return Result;
        }

        /// <summary>
        /// Monthly staff get the old career salary plus the prorated increment. Daily staff get the
        /// previous rate for working days before PaymentDate plus the new rate from PaymentDate on
        /// (80 × 10 + 90 × 12 = 1880.00); hourly staff multiply each part by HrsWorkPerDay. Staff
        /// with none of the three flags get only the increment amount.
        /// </summary>
        public double ProrateMonthlyStaff()
        {
            if (LibObj == null)
                LibObj = new Library();
            // Every method here that asks ComObj for working-day counts sets PROFILECODE first.
            ComObj.PROFILECODE = _ProfileCode;

            double Result;
            if (IsMonthlyStaff)
                Result = GetBasicSalaryFromCareer("OLD") + GetIncrementFromCareer(false);
            else if (IsDailyStaff)
            {
                Result = BasePreviousSalary * ComObj.GetWorkingDay(PeriodStartDate, PaymentDate.AddDays(-1));
                Result = Result + (BaseSalary * ComObj.GetWorkingDay(PaymentDate, PeriodEndDate));
                Result = Math.Round(Result, 2, MidpointRounding.ToEven);
            }
            else if (IsHourlyStaff)
            {
                Result = BasePreviousSalary * HrsWorkPerDay * ComObj.GetWorkingDay(PeriodStartDate, PaymentDate.AddDays(-1));
                Result = Result + (BaseSalary * HrsWorkPerDay * ComObj.GetWorkingDay(PaymentDate, PeriodEndDate));
                Result = Math.Round(Result, 2, MidpointRounding.ToEven);
            }
            else
            {
                Result = GetIncrementFromCareer(false);
                Result = Math.Round(Result, 2, MidpointRounding.ToEven);
            }

            return Result;
        }

        /// <summary>
        /// Each CheckInc call refills the career arrays for its date window, and IncrementCycle
        /// uses whatever the latest call stored. M cycles look at the first half, non-semi-monthly
        /// E cycles and other cycles at the whole period, and semi-monthly E cycles combine the two
        /// halves as below.
        /// </summary>
        public double GetIncrementFromCareer(bool aIs_Negative_Mid)
        {
            double Result;
            if (CYCLE == "M")
            {
                if (!CheckInc(PeriodStartDate, PeriodMidDate))
                    Result = 0;
                else
                    Result = IncrementCycle(false);
            }
            else if ((CYCLE == "E") && (IsSemiMonthlyStaff))
            {
                // With an increment in the first half, IncrementCycle runs with the mid-month
                // deduction (aCheckFlag true) unless a fixed Mid_Mth_Amt is set.
                if (CheckInc(PeriodStartDate, PeriodMidDate))
                {
                    if ((Mid_Mth_Amt != 0) && (CYCLE == "E"))
                        Result = IncrementCycle(false);
                    else
                        Result = IncrementCycle(true);

                    // A zero result returns 0 when aIs_Negative_Mid is set; otherwise the whole
                    // period is checked again without the deduction.
                    if (Result == 0)
                    {
                        if (aIs_Negative_Mid)
                        {
                            Result = 0;
                            return Result;
                        }

                        if (!CheckInc(PeriodStartDate, PeriodEndDate))
                            Result = 0;
                        else
                            Result = IncrementCycle(false);
                    }
                    else
                    {
                        // A nonzero result is recomputed from the second-half window when that
                        // half also has an increment.
                        if (CheckInc(PeriodMidDate.AddDays(1), PeriodEndDate))
                            Result = IncrementCycle(false);
                    }
                }
                else
                {
                    // With no first-half increment, the window runs from PeriodMidDate, inclusive,
                    // to PeriodEndDate.
                    if (!CheckInc(PeriodMidDate, PeriodEndDate))
                        Result = 0;
                    else
                        Result = IncrementCycle(false);
                }
            }
            else
            {
                if (!CheckInc(PeriodStartDate, PeriodEndDate))
                    Result = 0;
                else
                    Result = IncrementCycle(false);
            }
            return Result;
        }

        /// <summary>
        /// Sums increment pay over the progression dates CheckInc recorded. CheckInc must run
        /// first, because unfilled slots are null and DateTime.Parse throws on null. Each recorded
        /// date opens a segment that ends the day before the next recorded date, or at the mid or
        /// end date. The total is rounded to cents.
        /// </summary>
        public double IncrementCycle(bool aCheckFlag)
        {
            if (LibObj == null)
                LibObj = new Library();

            _EMP_PROS EMP_PROS = new _EMP_PROS(CONNECTIONS, TRANSACTIONS);
            ComObj.PROFILECODE = _ProfileCode;
            double dWDAY = ComObj.GetWorkingDay(PeriodStartDate, PeriodEndDate);
            double dAMT = 0;
            double TMPDblAmt = 0;
            bool IsExist;

            for (int I = 0; I <= 10; I++)
            {
                IsExist = false;
                // The ten-space slot CheckInc always leaves at index 9 stops the loop, which keeps
                // the I + 1 lookahead below inside the array.
                if (sCareerIncDate[I] == new string(' ', 10))
                    break;

                EMP_PROS.ClearDataSet();
                // A row matches when its trimmed EMP_NO equals the employee code, its progression
                // date equals the recorded date after LibObj.ResetDateTime, and its career id
                // equals the recorded id.
                EMP_PROS.LoadNearestIncrementProgressionPlus(EMPCODE, DateTime.Parse(sCareerIncDate[I]));
                EMP_PROS.Rewind();
                for (int iEMP_PROS_Read = 0; iEMP_PROS_Read < EMP_PROS.RowCount; iEMP_PROS_Read++)
                {
                    if (EMP_PROS.EMP_NO.Trim() != EMPCODE)
                        break;
                    if (LibObj.ResetDateTime(EMP_PROS.PROGRESSION_DATE) != LibObj.ResetDateTime(sCareerIncDate[I]))
                        break;

                    if (EMP_PROS.CAREERID.ToString() == sCareerIncID[I].Trim())
                    {
                        IsExist = true;
                        break;
                    }

                    EMP_PROS.MoveNext();
                }

                if (EMP_PROS != null)
                {
                    // PERCENT_AMT and SALTYPE come from the row the inner search stopped on, which
                    // is the matched row when one was found; they feed GetIncrementAmt below.
                    PERCENT_AMT = EMP_PROS.PERCENTAMT;
                    SALTYPE = EMP_PROS.SALTYPE;
                }
                else
                {
                    PERCENT_AMT = 0;
                    SALTYPE = "";
                }

                // A recorded date with no matching career row adds nothing.
                if (IsExist == false)
                    continue;

                DateTime Beg_Date = DateTime.Parse(sCareerIncDate[I]);
                DateTime End_Date;
                if (sCareerIncDate[I + 1] != "          ")
                    End_Date = DateTime.Parse(sCareerIncDate[I + 1]).AddDays(-1);
                else if (CYCLE == "M")
                    End_Date = PeriodMidDate;
                else
                    End_Date = PeriodEndDate;

                // For daily staff, the first segment also pays OLD_SALARY for working days from
                // the cycle start (the day after mid for semi-monthly E cycles) up to the day
                // before it; each segment then pays NEW_SALARY per working day.
                if (IsDailyStaff)
                {
                    if (I == 0)
                    {
                        DateTime Date;
                        if (CYCLE == "M")
                            Date = PeriodStartDate;
                        else
                        {
                            if (IsSemiMonthlyStaff)
                                Date = PeriodMidDate.AddDays(1);
                            else
                                Date = PeriodStartDate;
                        }
                        dAMT = dAMT + (EMP_PROS.OLD_SALARY * ComObj.GetWorkingDay(Date, Beg_Date.AddDays(-1)));
                    }
                    dAMT = dAMT + (EMP_PROS.NEW_SALARY * ComObj.GetWorkingDay(Beg_Date, End_Date));
                }
                else
                {
                    // For other staff, the increment times the working days from the segment start
                    // to termination or period end is scaled by GetIncrementAmt, then divided by
                    // dWDAY. With increment 300, PERCENT_AMT 100, SALTYPE not "Y" and 11 of 22
                    // days, this gives 300 × 11 / 22 = 150.
                    if ((Termination_Date >= PeriodStartDate) && (Termination_Date <= PeriodEndDate) && (dWDAY > 0))
                        TMPDblAmt = GetIncrementAmt(EMP_PROS.INCREMENT_AMT * ComObj.GetWorkingDay(Beg_Date, Termination_Date)) / dWDAY;
                    else if (dWDAY > 0)
                        TMPDblAmt = GetIncrementAmt(EMP_PROS.INCREMENT_AMT * ComObj.GetWorkingDay(Beg_Date, PeriodEndDate)) / dWDAY;

                    // For M cycles or when aCheckFlag is set, GetIncrementAmt of increment × (100
                    // − Mid_Mth_Percent) / 100 is subtracted; with Mid_Mth_Percent 50, the 150
                    // above becomes 0.
                    if ((CYCLE == "M") | aCheckFlag)
                        TMPDblAmt = TMPDblAmt - GetIncrementAmt(EMP_PROS.INCREMENT_AMT * (100 - Mid_Mth_Percent) / 100);

                    dAMT = dAMT + TMPDblAmt;
                }
            }

            double Result = Math.Round(dAMT, 2, MidpointRounding.ToEven);
            return Result;
        }

        /// <summary>
        /// Resets both arrays to ten spaces, then loads history from aStartDate. It records the
        /// progression date and career id of each of this employee's rows that progress on or after
        /// aStartDate, and stops at the first row effective after aEndDate. Only nine entries
        /// (indices 0 to 8) are stored, but it returns true when any row qualified, stored or not.
        /// </summary>
        public bool CheckInc(DateTime aStartDate, DateTime aEndDate)
        {
            int J = 0;
            if (LibObj == null)
                LibObj = new Library();

            for (int Index = 0; Index <= sCareerIncDate.GetUpperBound(0); Index++)
            {
                sCareerIncDate[Index] = new string(' ', 10);
                sCareerIncID[Index] = new string(' ', 10);
            }
            J = 0;
            bool Result = false;

            _EMP_PROS EMP_PROS = new _EMP_PROS(CONNECTIONS, TRANSACTIONS);
            EMP_PROS.ClearDataSet();
            EMP_PROS.LoadNearest(EMPCODE, aStartDate);
            EMP_PROS.Rewind();
            for (int iEMP_PROS_Read = 0; iEMP_PROS_Read < EMP_PROS.RowCount; iEMP_PROS_Read++)
            {
                if (EMPCODE != EMP_PROS.EMP_NO.Trim())
                    break;

                if (EMP_PROS.PAY_EFFECTIVE_DATE > aEndDate)
                    break;

                // A row progressing before the window is skipped but does not end the walk.
                if (EMP_PROS.PROGRESSION_DATE < aStartDate)
                {
                    EMP_PROS.MoveNext();
                    continue;
                }

                Result = true;
                if (J < sCareerIncDate.GetUpperBound(0))
                {
                    sCareerIncDate[J] = EMP_PROS.PROGRESSION_DATE.ToString(LibObj.DATEFORMAT);
                    sCareerIncID[J] = EMP_PROS.CAREERID.ToString();
                }

                J++;
                EMP_PROS.MoveNext();
            }
            return Result;
        }

        /// <summary>
        /// The parameters share the property names and hide them inside this method. It returns
        /// true at the first row of this employee whose effective and progression dates both fall
        /// inside the range and whose increment is nonzero, and stores that increment in
        /// ComObj.INCREMENT_AMT.
        /// </summary>
        public bool IsIncrementPeriod(DateTime PeriodStartDate, DateTime PeriodEndDate)
        {
            bool Result = false;

            _EMP_PROS EMP_PROS = new _EMP_PROS(CONNECTIONS, TRANSACTIONS);
            EMP_PROS.ClearDataSet();
            EMP_PROS.LoadNearest(EMPCODE, PeriodStartDate);
            if (EMP_PROS.RowCount > 0)
                EMP_PROS.Rewind();

            for (int iEMP_PROS_Read = 0; iEMP_PROS_Read < EMP_PROS.RowCount; iEMP_PROS_Read++)
            {
                if (EMPCODE != EMP_PROS.EMP_NO.Trim())
                    break;

                if (((EMP_PROS.PAY_EFFECTIVE_DATE <= PeriodEndDate) && (EMP_PROS.PAY_EFFECTIVE_DATE >= PeriodStartDate)
                   && (EMP_PROS.PROGRESSION_DATE <= PeriodEndDate) && (EMP_PROS.PROGRESSION_DATE >= PeriodStartDate)))
                {
                    if (EMP_PROS.INCREMENT_AMT != 0)
                    {
                        ComObj.INCREMENT_AMT = EMP_PROS.INCREMENT_AMT;
                        Result = true;
                        break;
                    }
                }

                EMP_PROS.MoveNext();
            }

            return Result;
        }

        /// <summary>
        /// Picks the window to prorate from the hire date, the cycle and the semi-monthly flag.
        /// Semi-monthly M: hire to mid, when hired in the first half. Semi-monthly E: a first-half
        /// hire pays the second half from the day after mid, a later hire pays hire to end, and
        /// otherwise full cycle pay is returned. Non-semi-monthly E: hire to end. Other
        /// combinations return 0; the result is rounded to cents.
        /// </summary>
        public double ProrateHireStaff()
        {
            double Result = 0;

            if (LibObj == null)
                LibObj = new Library();
            if (IsSemiMonthlyStaff && CYCLE == "M")
            {

                if ((Hired_Date >= PeriodStartDate) && (Hired_Date <= PeriodMidDate))
                    Result = ProrateHireTerminate(Hired_Date, PeriodMidDate, "SM");
            }
            else if (IsSemiMonthlyStaff && CYCLE == "E")
            {
                if ((Hired_Date <= PeriodMidDate) && (Hired_Date >= PeriodStartDate))
                    Result = ProrateHireTerminate(PeriodMidDate.AddDays(1), PeriodEndDate, "SE");
                else if ((Hired_Date >= PeriodStartDate) && (Hired_Date <= PeriodEndDate))
                    Result = ProrateHireTerminate(Hired_Date, PeriodEndDate, "ME");
                else
                {
                    Result = GetSemiMonthPay();
                    GetDayWorkPerMonth();
                }
            }
            else if (!IsSemiMonthlyStaff && CYCLE == "E")
            {
                if ((Hired_Date >= PeriodStartDate) && (Hired_Date <= PeriodEndDate))
                {
                    Result = ProrateHireTerminate(Hired_Date, PeriodEndDate, "SE");
                }
            }

            Result = Math.Round(Result, 2, MidpointRounding.ToEven);

            return Result;
        }

        /// <summary>
        /// M cycle: a first-half termination prorates to the termination date with type "X", which
        /// matches none of the full-pay checks; otherwise the first half is prorated as "SM".
        /// Either way it starts from the hire date when that lies in the first half, else from
        /// PeriodStartDate. Semi-monthly E: from the hire date (when on or after mid) or the day
        /// after mid, to termination. Non-semi-monthly E: from the hire date or the period start,
        /// to termination. Other cycles return 0.
        /// </summary>
        public double ProrateTerminatedStaff()
        {
            double Result = 0;
            if (LibObj == null)
                LibObj = new Library();
            if (CYCLE == "M")
            {
                if ((Termination_Date >= PeriodStartDate) && (Termination_Date <= PeriodMidDate))
                {
                    if ((Hired_Date >= PeriodStartDate) && (Hired_Date <= PeriodMidDate))
                        Result = ProrateHireTerminate(Hired_Date, Termination_Date, "X");
                    else
                        Result = ProrateHireTerminate(PeriodStartDate, Termination_Date, "X");
                }
                else
                {
                    if ((Hired_Date >= PeriodStartDate) && (Hired_Date <= PeriodMidDate))
                        Result = ProrateHireTerminate(Hired_Date, PeriodMidDate, "SM");
                    else
                        Result = ProrateHireTerminate(PeriodStartDate, PeriodMidDate, "SM");
                }
            }
            else if ((CYCLE == "E") && (IsSemiMonthlyStaff))
            {
                if ((Termination_Date >= PeriodMidDate) || (Termination_Date <= PeriodEndDate))
                {
                    if ((Hired_Date >= PeriodMidDate) && (Hired_Date <= PeriodEndDate))
                        Result = ProrateHireTerminate(Hired_Date, Termination_Date, "ME");
                    else
                        Result = ProrateHireTerminate(PeriodMidDate.AddDays(1), Termination_Date, "ME");
                }
            }
            else if ((CYCLE == "E") && (!IsSemiMonthlyStaff))
            {
                if ((Hired_Date >= PeriodStartDate) && (Hired_Date <= PeriodEndDate))
                    Result = ProrateHireTerminate(Hired_Date, Termination_Date, "SE");
                else
                    Result = ProrateHireTerminate(PeriodStartDate, Termination_Date, "SE");
            }

            Result = Math.Round(Result, 2, MidpointRounding.ToEven);

            return Result;
        }

        /// <summary>
        /// With proration on, it derives a day count and returns full cycle pay when the window
        /// covers a full half or period. Otherwise it returns CheckPay's amount when that applies,
        /// or else the daily rate times days, or a formula amount capped at BaseSalary. With
        /// proration off, it records no-pay-leave days and returns full cycle pay. aCTYPE selects
        /// the full-pay test: "SE" the whole period, "SM" the first half, "ME" the second half for
        /// someone hired by mid.
        /// </summary>
        public double ProrateHireTerminate(DateTime aSTARTDATE, DateTime aENDDATE, string aCTYPE)
        {
            double Result = 0;

            ComObj.PROFILECODE = _ProfileCode;
            this.ProrateFormulaType = Hire_Terminate_Prorate;

            if (LibObj == null)
                LibObj = new Library();

            if ((Is_Hire_Trmt_Prorate == "T") || Is_Hire_Trmt_Prorate == "1")
            {
                // With reload the day count is recounted: calendar days for CALENDAR_DAY and
                // MY_PAYGROUP, working days otherwise. Without reload only MY_PAYGROUP recounts,
                // and every other formula keeps the count the caller left.
                if (_ReloadBasic)
                {
                    if (this.ProrateFormulaType == this.CALENDAR_DAY || this.ProrateFormulaType == this.MY_PAYGROUP)
                    {
                        dDaysWorkPerMonth = ComObj.GetWorkingDayByCalendarDay(aSTARTDATE, aENDDATE);
                    }
                    else
                    {
                        dDaysWorkPerMonth = ComObj.GetWorkingDay(aSTARTDATE, aENDDATE);
                    }
                }
                else
                {
                    if (this.ProrateFormulaType == this.MY_PAYGROUP)
                    {
                        dDaysWorkPerMonth = ComObj.GetWorkingDayByCalendarDay(aSTARTDATE, aENDDATE);
                    }
                }

                // An "SE" window with 22 working days against halves of 11 and 11 counts as a full
                // period and gets GetSemiMonthPay.
                if (((aCTYPE == "SE") && ((WorkDaySHalf + WorkDayFHalf) == dDaysWorkPerMonth))
                 || ((aCTYPE == "SM") && (WorkDayFHalf == dDaysWorkPerMonth))
                 || ((aCTYPE == "ME") && ((WorkDaySHalf == dDaysWorkPerMonth) && Hired_Date <= PeriodMidDate)))
                {
                    Result = GetSemiMonthPay();
                    GetDayWorkPerMonth();
                }
                else if (CheckPay())
                {
                    // CheckPay returns true only after filling Prorate_nSumBasic, which is used
                    // here rounded to cents. Failing that, non-salaried pay types and flat-day
                    // setups pay GetEmployeeProrateDailyRate times the day count.
                    Result = Math.Round(Prorate_nSumBasic, 2, MidpointRounding.ToEven);
                }
                else
                {
                    //1 -C- Change to newer method for calculating by day work 20180326  <
                    if ((Pay_Type != null) && (Pay_Type.Length > 0) && (Pay_Type.Substring(0, 1) != "S"))
                        Result = GetEmployeeProrateDailyRate() * dDaysWorkPerMonth;
                    else if (Hire_Trmt_FlatDay.ToString() == "1")
                        Result = GetEmployeeProrateDailyRate() * dDaysWorkPerMonth;
                    else
                    {
                        // Salaried staff use the formula that ProrateFormulaType selects.
                        // DAY26_PER_MTH with 2600 and 13 days gives 1300; WORKINGDAY_PER_WEEK with
                        // 3000, a 5-day week and 10 days gives 3000 × 12 / 260 × 10 ≈ 1384.62;
                        // CALENDAR_DAY with 3100 and 10 days of a 31-day period gives 1000. An
                        // unmatched code leaves Result at 0.
                        if (this.ProrateFormulaType == WORKING_YEAR)
                        {
                            // WORKING_YEAR returns 0 when WKDayValue is zero instead of dividing.
                            if (WKDayValue != 0)
                                Result = BaseSalary * nWKMonth * dDaysWorkPerMonth / WKDayValue;
                            else
                                Result = 0;
                        }
                        else if (this.ProrateFormulaType == WORKINGDAY_PER_MTH)
                            Result = BaseSalary * (dDaysWorkPerMonth / (WorkDaySHalf + WorkDayFHalf));
                        else if (this.ProrateFormulaType == WORKINGDAY_PER_WEEK)
                            Result = BaseSalary * 12 / (52 * DAYWORKPERWEEK) * dDaysWorkPerMonth;
                        else if (this.ProrateFormulaType == DAY14_PER_MTH)
                            Result = BaseSalary * (dDaysWorkPerMonth / 14);
                        else if (this.ProrateFormulaType == DAY24_PER_MTH)
                            Result = BaseSalary * (dDaysWorkPerMonth / 24);
                        else if (this.ProrateFormulaType == DAY16_PER_MTH)
                            Result = BaseSalary * (dDaysWorkPerMonth / 16);
                        else if (this.ProrateFormulaType == DAY30_PER_MTH)
                            Result = BaseSalary * (dDaysWorkPerMonth / 30);
                        else if (this.ProrateFormulaType == DAY26_PER_MTH)
                            Result = BaseSalary * (dDaysWorkPerMonth / 26);
                        else if (this.ProrateFormulaType == DAY22_PER_MTH)
                            Result = BaseSalary * (dDaysWorkPerMonth / 22);
                        else if (this.ProrateFormulaType == WORKING_HRS)
                            Result = BaseSalary * (dDaysWorkPerMonth * HrsWorkPerDay * 12 / HRSWORKPERYEAR);
                        //1 -C- Change to newer method for calculating by day work 20180326  <
                        else if (this.ProrateFormulaType == CALENDAR_DAY)
                            Result = BaseSalary * (dDaysWorkPerMonth / Convert.ToDouble((PeriodEndDate - PeriodStartDate).Days + 1));
                        else if (this.ProrateFormulaType == MY_PAYGROUP)
                            Result = BaseSalary * (dDaysWorkPerMonth / Convert.ToDouble((PeriodEndDate - PeriodStartDate).Days + 1));
                        // The cap means a day count above the divisor cannot pay more than a full
                        // salary. The hourly conversion that follows turns the posted frequency
                        // from days into hours.
                        if (Result > BaseSalary)
                            Result = BaseSalary;
                    }
                    //1--C-20180315-O-$ 8.2 - User does support for calculating by day.
                    if ((this.Pay_Type != null) && (this.Pay_Type.Length > 0) && (this.Pay_Type.Substring(0, 1) == "H"))
                        this.dDaysWorkPerMonth = this.dDaysWorkPerMonth * this.HrsWorkPerDay;
                }
            }
            else
            {
                // With proration off and Subject_NPL "T", the days outside the window become
                // InsNPLDay: 22 cycle days with 15 employed gives 7.
                if (Subject_NPL == "T")
                {
                    if (CYCLE == "M")
                        InsNPLDay = ComObj.GetWorkingDay(PeriodStartDate, PeriodMidDate) - ComObj.GetWorkingDay(aSTARTDATE, aENDDATE);
                    else if ((CYCLE == "E") && (!IsSemiMonthlyStaff))
                        InsNPLDay = ComObj.GetWorkingDay(PeriodStartDate, PeriodEndDate) - ComObj.GetWorkingDay(aSTARTDATE, aENDDATE);
                    else if ((CYCLE == "E") && (IsSemiMonthlyStaff))
                        InsNPLDay = ComObj.GetWorkingDay(PeriodMidDate.AddDays(1), PeriodEndDate) - ComObj.GetWorkingDay(aSTARTDATE, aENDDATE);
                }

                // Reload still recounts working days for the posted frequency, but the pay is the
                // full cycle share.
                if (_ReloadBasic)
                    dDaysWorkPerMonth = ComObj.GetWorkingDay(aSTARTDATE, aENDDATE);

                Result = GetSemiMonthPay();
            }

            return Result;
        }

        /// <summary>
        /// Returns true when it has filled Prorate_nSumBasic. A first-half termination in an M
        /// cycle and any non-salaried pay type return false. Semi-monthly M cycles whose day count
        /// differs from the first half, and every semi-monthly E cycle reaching here, compute an
        /// amount; everything else returns false.
        /// </summary>
        public bool CheckPay()
        {
            DateTime StartDate, EndDate;
            bool Result = false;
            ComObj.PROFILECODE = _ProfileCode;
            if (LibObj == null)
                LibObj = new Library();

            if ((Termination_Date >= PeriodStartDate) && (Termination_Date <= PeriodMidDate) && (CYCLE == "M"))
                Result = false;
            else if ((Pay_Type != null) && (Pay_Type.Length > 0) && (Pay_Type.Substring(0, 1) != "S"))
                Result = false;
            else if ((IsSemiMonthlyStaff) && (CYCLE == "M") && (dDaysWorkPerMonth != WorkDayFHalf))
            {
                // The first-cycle share is scaled by the days worked against an average half,
                // twice the days over both halves. BaseSalary 5000 at 50 percent is 2500, and 8
                // days with halves of 11 and 11 gives 2500 × 16 / 22 ≈ 1818.18; the caller rounds.
                Result = true;

                //1--C-20170619-O$S-36 the user can calculate the prorated amount by day work for the monthly staff for   800-1
                //the 1st cycle payment -->
                if (Mid_Mth_Percent != 0)
                    Prorate_nSumBasic = (Mid_Mth_Percent / 100) * BaseSalary;
                else
                    Prorate_nSumBasic = Mid_Mth_Amt;
                //1--C-20170619-O$S-36 the user can calculate the prorated amount by day work for the monthly staff for   800-1
                //the 1st cycle payment <--

                Prorate_nSumBasic = Prorate_nSumBasic * dDaysWorkPerMonth * 2 / (WorkDayFHalf + WorkDaySHalf);
            }
            else if ((IsSemiMonthlyStaff) && (CYCLE == "E"))
            {
                // The whole window, from the later of hire and period start to termination or
                // period end, is prorated; what cycle "M" already posted is subtracted afterwards.
                Result = true;
                if (Hired_Date <= PeriodStartDate)
                    StartDate = PeriodStartDate;
                else
                    StartDate = Hired_Date;

                if ((Termination_Date >= PeriodStartDate) && (Termination_Date <= PeriodEndDate))
                    EndDate = Termination_Date;
                else
                    EndDate = PeriodEndDate;

                // The daily rate and the day count (calendar days for CALENDAR_DAY, working days
                // otherwise) are computed up front, and non-salaried pay types and flat-day setups
                // use their product directly.
                double DayRate = GetEmployeeProrateDailyRate();
                double dWorkingDay = 0;
                //1 -C- Change to newer method for calculating by day work 20180326  >
                if (this.ProrateFormulaType == this.CALENDAR_DAY)
                {
                    dWorkingDay = ComObj.GetWorkingDayByCalendarDay(StartDate, EndDate);
                }
                else
                {
                    dWorkingDay = ComObj.GetWorkingDay(StartDate, EndDate);
                }
                //1 -C- Change to newer method for calculating by day work 20180326  <

                if ((Pay_Type != null) && (Pay_Type.Length > 0) && (Pay_Type.Substring(0, 1) != "S"))
                    Prorate_nSumBasic = DayRate * dWorkingDay;
                else if (Hire_Trmt_FlatDay.ToString() == "1")
                    Prorate_nSumBasic = DayRate * dWorkingDay;
                else
                {
                    //1--C-20180315-O-$ 8.2 - User does support for calculating by day.
                    dDaysWorkPerMonth = dWorkingDay;
                    // Salaried staff go through the formula chain on the full window, capped at
                    // BaseSalary. CALENDAR_DAY divides by the days in the month taken from PERIOD,
                    // whose first four characters are the year and next two the month.
                    this.ProrateFormulaType = Hire_Terminate_Prorate;
                    if (this.ProrateFormulaType == WORKING_YEAR)
                        Prorate_nSumBasic = BaseSalary * 12 * dDaysWorkPerMonth / WKDayValue;
                    else if (this.ProrateFormulaType == WORKINGDAY_PER_MTH)
                        Prorate_nSumBasic = BaseSalary * (dDaysWorkPerMonth / (WorkDaySHalf + WorkDayFHalf));
                    else if (this.ProrateFormulaType == WORKINGDAY_PER_WEEK)
                        Prorate_nSumBasic = BaseSalary * 12 / (52 * DAYWORKPERWEEK) * dDaysWorkPerMonth;
                    else if (this.ProrateFormulaType == DAY14_PER_MTH)
                        Prorate_nSumBasic = BaseSalary * (dDaysWorkPerMonth / 14);
                    else if (this.ProrateFormulaType == DAY24_PER_MTH)
                        Prorate_nSumBasic = BaseSalary * (dDaysWorkPerMonth / 24);
                    else if (this.ProrateFormulaType == DAY16_PER_MTH)
                        Prorate_nSumBasic = BaseSalary * (dDaysWorkPerMonth / 16);
                    else if (this.ProrateFormulaType == DAY30_PER_MTH)
                        Prorate_nSumBasic = BaseSalary * (dDaysWorkPerMonth / 30);
                    else if (this.ProrateFormulaType == DAY26_PER_MTH)
                        Prorate_nSumBasic = BaseSalary * (dDaysWorkPerMonth / 26);
                    else if (this.ProrateFormulaType == DAY22_PER_MTH)
                        Prorate_nSumBasic = BaseSalary * (dDaysWorkPerMonth / 22);
                    else if (this.ProrateFormulaType == WORKING_HRS)
                        Prorate_nSumBasic = BaseSalary * (dDaysWorkPerMonth * HrsWorkPerDay * 12 / HRSWORKPERYEAR);
                    else if (this.ProrateFormulaType == CALENDAR_DAY)
                        Prorate_nSumBasic = BaseSalary * (dDaysWorkPerMonth / LibObj.DaysInMonth(int.Parse(PERIOD.Substring(4, 2)), int.Parse(PERIOD.Substring(0, 4))));
                    else if (this.ProrateFormulaType == USER_DEFINED_DAYS)
                        Prorate_nSumBasic = BaseSalary * (dDaysWorkPerMonth / DAYS_PER_USER);
                    if (Prorate_nSumBasic > BaseSalary)
                        Prorate_nSumBasic = BaseSalary;
                    //1--C-20180315-O-$ 8.2 - User does support for calculating by day.  <
                }

                // The posted frequency is reset to the window count. When a first-cycle BASIC
                // posting exists, the count is recomputed in working days and reduced by that
                // posting's frequency.
                dDaysWorkPerMonth = dWorkingDay;

                _P_HTRX P_HTRX_OBJ = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
                // A window worth 3000 with 1500 already posted for cycle "M" leaves 1500.
                if (P_HTRX_OBJ.LoadByKey(PERIOD, "M", EMPCODE, "BASIC", TRIAL_RAN))
                {
                    Prorate_nSumBasic = Prorate_nSumBasic - P_HTRX_OBJ.AMT_EE;
                    dDaysWorkPerMonth = ComObj.GetWorkingDay(StartDate, EndDate);
                    dDaysWorkPerMonth = dDaysWorkPerMonth - P_HTRX_OBJ.FREQUENCY;
                }
            }
            else
                Result = false;

            return Result;
        }

        /// <summary>
        /// Sets and returns dDaysWorkPerMonth. Under CALENDAR_DAY proration with a mid-period hire,
        /// an early termination or an in-period progression, it counts calendar days (the second
        /// half only for semi-monthly staff) and returns early. Otherwise it takes the cycle's
        /// half-day counts, in hours for hourly staff. Both paths then apply a frequency rule that
        /// either copies Frequency in or, for "$WKDAY" with reload and for "TRIGGERFROMPRORATE",
        /// copies the count out to Frequency.
        /// </summary>
        public double GetDayWorkPerMonth()
        {
            if ((Hired_Date > PeriodStartDate) || ((Termination_Date >= PeriodStartDate) && (Termination_Date < PeriodEndDate)) || (ProgressionDate > PeriodStartDate))
            {
                if (ComObj.HIRE_TERMINATE_PRORATE == CALENDAR_DAY)
                {
                    if (IsSemiMonthlyStaff)
                    {
                        // Counts calendar days from PeriodMidDate and subtracts one, so the mid
                        // date itself is left out.
                        dDaysWorkPerMonth = ComObj.GetWorkingDayByCalendarDay(PeriodMidDate, PeriodEndDate) - 1;
                    }
                    else
                        dDaysWorkPerMonth = ComObj.GetWorkingDayByCalendarDay(PeriodStartDate, PeriodEndDate);

                    // && binds tighter than ||, so the second test reads: transfer, or a non-empty
                    // pay type starting with "H" or "D".
                    if ((bPROCESSTRANSFER == true) && (_ReloadBasic == true) && (_Pay_Type.Length > 0) && (_Pay_Type.Substring(0, 1) == "S"))
                    { }
                    else if ((bPROCESSTRANSFER == true) || (_Pay_Type.Length > 0) && ((_Pay_Type.Substring(0, 1) == "H") || (_Pay_Type.Substring(0, 1) == "D")))
                    {
                        //1--C-20171113-O$S-546 the user wants to update the custom amount for the "Days work this Month" 
                        //the information by change of the my profile daily rate -->
                        if ((this.CustomID == "$WKDAY") && (this._ReloadBasic))
                            this.Frequency = this.dDaysWorkPerMonth;
                        else if (this.CustomID == "TRIGGERFROMPRORATE")
                            this.Frequency = this.dDaysWorkPerMonth;
                        //1--C-20171113-O$S-546 the user wants to update the custom amount for the "Days work this Month" 
                        //the information by change of the my profile daily rate <--

                        else
                            dDaysWorkPerMonth = Frequency;
                    }
                    return dDaysWorkPerMonth;
                }
            }

            // Hourly, non-semi-monthly staff in an E cycle with 8 hours a day and halves of 11 and
            // 11 get 176. Cycles other than M, E and S leave the previous count.
            if (CYCLE == "M")
            {
                if (IsMonthlyStaff)
                    dDaysWorkPerMonth = WorkDayFHalf;
                else if (IsDailyStaff)
                    dDaysWorkPerMonth = WorkDayFHalf;
                else
                    dDaysWorkPerMonth = HrsWorkPerDay * WorkDayFHalf;
            }
            else if ((CYCLE == "E") || (CYCLE == "S"))
            {
                if (IsMonthlyStaff)
                {
                    if (IsSemiMonthlyStaff)
                        dDaysWorkPerMonth = WorkDaySHalf;
                    else
                        dDaysWorkPerMonth = WorkDaySHalf + WorkDayFHalf;
                }
                else if (IsDailyStaff)
                {
                    if (IsSemiMonthlyStaff)
                        dDaysWorkPerMonth = WorkDaySHalf;
                    else
                        dDaysWorkPerMonth = WorkDaySHalf + WorkDayFHalf;
                }
                else
                {
                    if (IsSemiMonthlyStaff)
                        dDaysWorkPerMonth = WorkDaySHalf * HrsWorkPerDay;
                    else
                        dDaysWorkPerMonth = HrsWorkPerDay * (WorkDaySHalf + WorkDayFHalf);
                }
            }

            // Same frequency rule as in the calendar-day path above.
            if ((bPROCESSTRANSFER == true) && (_ReloadBasic == true) && (_Pay_Type.Length > 0) && (_Pay_Type.Substring(0, 1) == "S"))
            {
            }
            else if ((bPROCESSTRANSFER == true) || (_Pay_Type.Length > 0) && ((_Pay_Type.Substring(0, 1) == "H") || (_Pay_Type.Substring(0, 1) == "D")))
            {
                //1--C-20171113-O$S-546 the user wants to update the custom amount for the "Days work this Month" 
                //the information by change of the my profile daily rate -->
                if ((this.CustomID == "$WKDAY") && (this._ReloadBasic))
                    this.Frequency = this.dDaysWorkPerMonth;
                else if (this.CustomID == "TRIGGERFROMPRORATE")
                    this.Frequency = this.dDaysWorkPerMonth;
                //1--C-20171113-O$S-546 the user wants to update the custom amount for the "Days work this Month" 
                //the information by change of the my profile daily rate <--

                else
                    dDaysWorkPerMonth = Frequency;
            }
            return dDaysWorkPerMonth;
        }

        /// <summary>
        /// Returns the unprorated basic for the cycle. M pays the first-cycle share; E and S pay
        /// the rest of the month for semi-monthly staff and everything otherwise. Daily and hourly
        /// staff are paid their half or full day counts times BaseSalary, times HrsWorkPerDay for
        /// hourly staff. Other cycles return 0.
        /// </summary>
        public double GetSemiMonthPay()
        {
            double Result = 0;
            _P_HTRX P_HTRX_OBJ = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            if (CYCLE == "M")
            {
                // Monthly staff: 5000 at 40 percent gives 2000; without a percentage, Mid_Mth_Amt
                // is paid.
                if (IsMonthlyStaff)
                {
                    //1--C-20170112-O$S-36 include the basic pay for the first pay period for the semi monthly staff in case 800-1
                    if (Mid_Mth_Percent > 0)
                        Result = Mid_Mth_Percent / 100 * BaseSalary;
                    else
                        Result = Mid_Mth_Amt;
                }
                else if (IsDailyStaff)
                    Result = WorkDayFHalf * BaseSalary;
                else
                    Result = HrsWorkPerDay * WorkDayFHalf * BaseSalary;
            }
            else if ((CYCLE == "E") || (CYCLE == "S"))
            {
                if (IsMonthlyStaff)
                {
                    if (IsSemiMonthlyStaff)
                    {
                        //1--C-20170111-O$S-36 include the basic pay for the first pay period for the semi monthly staff in case 800-1
                        if (Mid_Mth_Percent > 0)
                        {
                            // With a percentage, if the first cycle has any posting, the pay is
                            // BaseSalary minus that cycle's BASIC amount, and 0 when none of those
                            // postings is BASIC. With no posting, the remaining share is paid:
                            // 5000 at 40 percent leaves 3000.
                            P_HTRX_OBJ.ClearDataSet();
                            if (P_HTRX_OBJ.LoadByKey(PERIOD, "M", EMPCODE, TRIAL_RAN))
                            {
                                if (P_HTRX_OBJ.RowCount > 0)
                                    P_HTRX_OBJ.ClearDataSet();

                                if (P_HTRX_OBJ.LoadByKey(PERIOD, "M", EMPCODE, "BASIC", TRIAL_RAN))
                                    Result = BaseSalary - P_HTRX_OBJ.AMT_EE;
                            }
                            else
                                Result = BaseSalary * (100 - Mid_Mth_Percent) / 100;
                        }
                        else
                            Result = BaseSalary - Mid_Mth_Amt;
                    }
                    else
                        Result = BaseSalary;
                }
                else if (IsDailyStaff)
                {
                    if (IsSemiMonthlyStaff)
                        Result = WorkDaySHalf * BaseSalary;
                    else
                        Result = (WorkDaySHalf + WorkDayFHalf) * BaseSalary;
                }
                else
                {
                    if (IsSemiMonthlyStaff)
                        Result = HrsWorkPerDay * WorkDaySHalf * BaseSalary;
                    else
                        Result = HrsWorkPerDay * (WorkDaySHalf + WorkDayFHalf) * BaseSalary;
                }
            }

            return Result;
        }

        /// <summary>
        /// Prorates the last period of someone who has an increment and leaves in it, splitting at
        /// PaymentDate. A termination before PaymentDate pays all days at the previous rate.
        /// Otherwise the previous rate covers the days before PaymentDate and the new rate the rest
        /// up to termination; under MY_PAYGROUP the second part pays only the difference between
        /// the two rates, from ProgressionDate on. The result is rounded, then reduced by this
        /// cycle's BASIC posting whenever cycle "M" has postings.
        /// </summary>
        public double GetIncrementResigned()
        {
            if (LibObj == null)
                LibObj = new Library();

            this.Res_nSalary1 = 0;
            this.Res_nSalary2 = 0;
            ComObj.PROFILECODE = _ProfileCode;

            // Without reload, dDaysWorkPerMonth is used as the caller left it.
            if (PaymentDate > Termination_Date)
            {
                if (RELOADBASIC)
                    dDaysWorkPerMonth = ComObj.GetWorkingDay(PeriodStartDate, Termination_Date);
                this.Res_nSalary1 = GetSalary(this.BasePreviousSalary, dDaysWorkPerMonth);
            }
            else
            {
                if (RELOADBASIC)
                {
                    if (Hire_Terminate_Prorate == this.MY_PAYGROUP)
                    {
                        dDaysWorkPerMonth = ComObj.GetWorkingDay(PeriodStartDate, Termination_Date);
                        this.Res_nSalary1 = GetSalary(this.BasePreviousSalary, ComObj.GetWorkingDayByCalendarDay(PeriodStartDate, PaymentDate.AddDays(-1)));
                        this.Res_nSalary2 = GetSalary(this.BaseSalary - this.BasePreviousSalary, ComObj.GetWorkingDayByCalendarDay(ProgressionDate, Termination_Date));
                    }
                    else
                    {
                        // For a salaried type under DAY22_PER_MTH, a previous rate of 2200 for 10
                        // days and a new rate of 2420 for 5 days give 1000 + 550 = 1550.
                        dDaysWorkPerMonth = ComObj.GetWorkingDay(PeriodStartDate, Termination_Date);
                        this.Res_nSalary1 = GetSalary(this.BasePreviousSalary, ComObj.GetWorkingDay(PeriodStartDate, PaymentDate.AddDays(-1)));
                        this.Res_nSalary2 = GetSalary(this.BaseSalary, ComObj.GetWorkingDay(PaymentDate, Termination_Date));
                    }
                }
                else
                {
                    //1--C-20170317-O$S-381 The system does not calculate well for the semi monthly staff for the prorate type
                    //0-WORKDAYPERMONTH   -->
                    if (Hire_Terminate_Prorate == this.MY_PAYGROUP)
                    {
                        dDaysWorkPerMonth = ComObj.GetWorkingDay(PeriodStartDate, Termination_Date);
                        this.Res_nSalary1 = GetSalary(this.BasePreviousSalary, ComObj.GetWorkingDayByCalendarDay(PeriodStartDate, PaymentDate.AddDays(-1)));
                        this.Res_nSalary2 = GetSalary(this.BaseSalary - this.BasePreviousSalary, ComObj.GetWorkingDayByCalendarDay(ProgressionDate, Termination_Date));
                    }
                    else  //1--C-20180315-O-$ 8.2 - User does support for calculating by day.
                    {
                        // Without reload the split counts calendar days, and the second part
                        // starts at ProgressionDate.
                        dDaysWorkPerMonth = ComObj.GetWorkingDay(PeriodStartDate, Termination_Date);
                        this.Res_nSalary1 = GetSalary(this.BasePreviousSalary, ComObj.GetWorkingDayByCalendarDay(PeriodStartDate, PaymentDate.AddDays(-1)));
                        this.Res_nSalary2 = GetSalary(this.BaseSalary, ComObj.GetWorkingDayByCalendarDay(ProgressionDate, Termination_Date));
                    }
                    //1--C-20170317-O$S-381 The system does not calculate well for the semi monthly staff for the prorate type
                    //0-WORKDAYPERMONTH   <--

                }
            }

            // Hourly pay types post hours rather than days.
            if ((Pay_Type != null) && (Pay_Type.Length > 0) && (Pay_Type.Substring(0, 1) == "H"))
                dDaysWorkPerMonth = dDaysWorkPerMonth * HrsWorkPerDay;

            double Result = Math.Round((this.Res_nSalary1 + this.Res_nSalary2), 2, MidpointRounding.ToEven);

            _P_HTRX P_HTRX_OBJ = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            P_HTRX_OBJ.ClearDataSet();
            // The four-argument LoadByKey checks for any first-cycle posting; only then is the
            // current cycle's BASIC posting subtracted from the amount and the frequency.
            if (P_HTRX_OBJ.LoadByKey(PERIOD, "M", EMPCODE, TRIAL_RAN))
            {
                P_HTRX_OBJ.ClearDataSet();
                if (P_HTRX_OBJ.LoadByKey(PERIOD, CYCLE, EMPCODE, "BASIC", TRIAL_RAN))
                {
                    Result = Result - P_HTRX_OBJ.AMT_EE;
                    dDaysWorkPerMonth = dDaysWorkPerMonth - P_HTRX_OBJ.FREQUENCY;
                }
            }

            return Result;
        }

        /// <summary>
        /// Dispatches by cycle: M to CheckMidTerm, semi-monthly E to CheckSemiTerm, other E to
        /// CheckEndTerm. Any other cycle returns false.
        /// </summary>
        public bool IsTerminated(DateTime aPeriodStartDate, DateTime aPeriodEndDate)
        {
            bool Result = false;
            if (CYCLE == "M")
                Result = (CheckMidTerm());
            else if ((CYCLE == "E") && IsSemiMonthlyStaff)
                Result = (CheckSemiTerm());
            else if ((CYCLE == "E") && (!IsSemiMonthlyStaff))
                Result = (CheckEndTerm());

            return Result;
        }

        /// <summary>
        /// True when the second half is cut short. That is either a termination from mid to before
        /// the end with a working-day count from the day after mid that differs from WorkDaySHalf,
        /// or a hire on or after mid with termination by the end and a partial count.
        /// </summary>
        public bool CheckSemiTerm()
        {
            bool Result = false;

            if ((Termination_Date >= PeriodMidDate) && (Termination_Date < PeriodEndDate))
                Result = CheckFull(PeriodMidDate.AddDays(1), Termination_Date, WorkDaySHalf);
            else if ((Hired_Date >= PeriodMidDate) && (Termination_Date <= PeriodEndDate))
                Result = CheckFull(Hired_Date, Termination_Date, WorkDaySHalf);

            return Result;
        }

        /// <summary>
        /// A termination anywhere in the first half is true without counting days. Otherwise a hire
        /// after PeriodStartDate within the first half is true unless the working days from hire to
        /// termination equal WorkDayFHalf.
        /// </summary>
        public bool CheckMidTerm()
        {
            bool Result = false;

            if ((Termination_Date >= PeriodStartDate) && (Termination_Date <= PeriodMidDate))
                Result = true;
            else if ((Hired_Date > PeriodStartDate) && (Hired_Date <= PeriodMidDate))
                Result = CheckFull(Hired_Date, Termination_Date, WorkDayFHalf);

            return Result;
        }

        /// <summary>
        /// A termination before the end, or a later hire with termination exactly on the end date,
        /// is true when its working days differ from the full-period count of both halves.
        /// </summary>
        public bool CheckEndTerm()
        {
            bool Result = false;
            if ((Termination_Date >= PeriodStartDate) && (Termination_Date < PeriodEndDate))
                Result = CheckFull(PeriodStartDate, Termination_Date, WorkDayFHalf + WorkDaySHalf);
            else if ((Hired_Date > PeriodStartDate) && (Termination_Date == PeriodEndDate))
                Result = CheckFull(Hired_Date, PeriodEndDate, WorkDayFHalf + WorkDaySHalf);

            return Result;
        }

        /// <summary>
        /// Prorates the period of someone hired and given an increment in it, splitting at
        /// PaymentDate. Without reload, and with a termination on or after PaymentDate, the
        /// frequency is split evenly between the two rates: for a salaried type, 20 days at
        /// previous 3000 and new 3300 under DAY22_PER_MTH give 1363.64 + 1500 = 2863.64. The result
        /// is reduced by this cycle's BASIC posting when cycle "M" has postings.
        /// </summary>
        public double GetHiredIncrement()
        {
            double Result = 0;
            this.Hired_nSalary1 = 0;
            this.Hired_nSalary2 = 0;
            ComObj.PROFILECODE = _ProfileCode;
            if (LibObj == null)
                LibObj = new Library();

            if ((Termination_Date >= PeriodStartDate) && (Termination_Date <= PeriodEndDate))
            {
                if (Termination_Date < PaymentDate)
                {
                    if (RELOADBASIC)
                        dDaysWorkPerMonth = ComObj.GetWorkingDay(Hired_Date, Termination_Date);
                    this.Hired_nSalary1 = GetSalary(this.BasePreviousSalary, dDaysWorkPerMonth);
                }
                else
                {
                    if (RELOADBASIC)
                    {
                        //1--C-20171117-O$S-858 the system use the different calculation for the employe who has the pay group change 
                        //within the pay period -->
                        //1--C-20171113-O$S-552 the prorated amount calculation does not correct when consider the half day work 
                        //before the pay group is given -->
                        dDaysWorkPerMonth = ComObj.GetWorkingDay(Hired_Date, Termination_Date);
                        this.Hired_nSalary1 = GetSalary(this.BasePreviousSalary, ComObj.GetWorkingDay(Hired_Date, PaymentDate.AddDays(-1)));
                        this.Hired_nSalary2 = GetSalary(this.BaseSalary, ComObj.GetWorkingDay(PaymentDate, Termination_Date));
                        //1--C-20171113-O$S-552 the prorated amount calculation does not correct when consider the half day work 
                        //before the pay group is given <--
                        //1--C-20171117-O$S-858 <--
                    }
                    else
                    {
                        this.Hired_nSalary1 = GetSalary(this.BasePreviousSalary, dDaysWorkPerMonth / 2);
                        this.Hired_nSalary2 = GetSalary(this.BaseSalary, dDaysWorkPerMonth / 2);
                    }
                }
                Result = Math.Round((this.Hired_nSalary1 + this.Hired_nSalary2), 2, MidpointRounding.ToEven);
            }
            else
            {
                // With no termination in the period, reload recounts from hire to end. The two
                // parts run from hire to the day before PaymentDate and from PaymentDate to the
                // end.
                if (RELOADBASIC)
                    dDaysWorkPerMonth = ComObj.GetWorkingDay(Hired_Date, PeriodEndDate);
                this.Hired_nSalary1 = GetSalary(this.BasePreviousSalary, ComObj.GetWorkingDay(Hired_Date, PaymentDate.AddDays(-1)));
                this.Hired_nSalary2 = GetSalary(this.BaseSalary, ComObj.GetWorkingDay(PaymentDate, PeriodEndDate));
                Result = Math.Round((this.Hired_nSalary1 + this.Hired_nSalary2), 2, MidpointRounding.ToEven);
            }

            _P_HTRX P_HTRX_OBJ = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            P_HTRX_OBJ.ClearDataSet();
            if (P_HTRX_OBJ.LoadByKey(PERIOD, "M", EMPCODE, TRIAL_RAN))
            {
                P_HTRX_OBJ.ClearDataSet();
                if (P_HTRX_OBJ.LoadByKey(PERIOD, CYCLE, EMPCODE, "BASIC", TRIAL_RAN))
                {
                    Result = Result - P_HTRX_OBJ.AMT_EE;
                    dDaysWorkPerMonth = dDaysWorkPerMonth - P_HTRX_OBJ.FREQUENCY;
                }
            }

            P_HTRX_OBJ = null;
            return Result;
        }

        /// <summary>
        /// Same test as IsIncrementPeriod, but it does not write ComObj.INCREMENT_AMT, scans only
        /// when LoadNearest reports success, and does not rewind first.
        /// </summary>
        public bool IsPeriodIncrement(DateTime aPeriodStartDate, DateTime aPeriodEndDate)
        {
            bool Result = false;

            _EMP_PROS EMP_PROS = new _EMP_PROS(CONNECTIONS, TRANSACTIONS);
            EMP_PROS.ClearDataSet();
            if (EMP_PROS.LoadNearest(EMPCODE, aPeriodStartDate))
            {
                for (int iEMP_PROS_Read = 0; iEMP_PROS_Read < EMP_PROS.RowCount; iEMP_PROS_Read++)
                {
                    if (EMPCODE != EMP_PROS.EMP_NO.Trim())
                        break;

                    if ((EMP_PROS.PAY_EFFECTIVE_DATE <= aPeriodEndDate && EMP_PROS.PAY_EFFECTIVE_DATE >= aPeriodStartDate
                        && EMP_PROS.PROGRESSION_DATE <= aPeriodEndDate && EMP_PROS.PROGRESSION_DATE >= aPeriodStartDate))
                    {
                        if (EMP_PROS.INCREMENT_AMT != 0)
                        {
                            Result = true;
                            break;
                        }
                    }

                    EMP_PROS.MoveNext();
                }
            }

            EMP_PROS = null;
            return Result;
        }

        /// <summary>
        /// A hire on PeriodStartDate does not count. A later hire within the range is true only
        /// when its working days to the range end differ from the full-period count of both halves.
        /// </summary>
        public bool IsHired(DateTime aPeriodStartDate, DateTime aPeriodEndDate)
        {
            bool Result;
            if ((Hired_Date > aPeriodStartDate) && (Hired_Date <= aPeriodEndDate))
                Result = CheckFull(Hired_Date, aPeriodEndDate, WorkDayFHalf + WorkDaySHalf);
            else
                Result = false;
            return Result;
        }

        /// <summary>
        /// Returns true when the working days between the dates differ from aFullDay, that is, when
        /// the span is not full: 22 against 22 gives false, 15 against 22 gives true. The
        /// comparison is exact on doubles.
        /// </summary>
        public bool CheckFull(DateTime aStartDate, DateTime aEndDate, double aFullDay)
        {
            double dNWday = 0;

            ComObj.PROFILECODE = _ProfileCode;
            dNWday = ComObj.GetWorkingDay(aStartDate, aEndDate);

            bool Result;
            if (dNWday == aFullDay)
                Result = false;
            else
                Result = true;
            return Result;
        }

        /// <summary>
        /// Multiplies the current cycle's stored BASIC amount by the career value for "NEW"; with
        /// no posting it returns 0 without reading history. The career call also updates
        /// PaymentDate, the organisation codes and the other properties GetBasicSalaryFromCareer
        /// writes.
        /// </summary>
        public double CalculateNonMonthlyStaff()
        {
            double Result = 0;
            _P_HTRX P_HTRX_OBJ = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            if (P_HTRX_OBJ.LoadByKey(PERIOD, CYCLE, EMPCODE, "BASIC", TRIAL_RAN))
                Result = P_HTRX_OBJ.AMT_EE * (GetBasicSalaryFromCareer("NEW"));
            return Result;
        }

        /// <summary>
        /// Prorates the first half of an M cycle that has an increment, splitting at PaymentDate.
        /// BaseSalary and BasePreviousSalary are first replaced by the career "NEW" and "OLD"
        /// values. Without reload the frequency is split evenly between the two rates; with reload
        /// the parts run from the period start to the day before PaymentDate and from PaymentDate
        /// to mid.
        /// </summary>
        public double GetIncrementMidMonth()
        {
            this.Mid_nSalary1 = 0;
            this.Mid_nSalary2 = 0;
            double Result = 0;
            if (LibObj == null)
                LibObj = new Library();

            this.BaseSalary = GetBasicSalaryFromCareer("NEW");
            this.BasePreviousSalary = GetBasicSalaryFromCareer("OLD");
            ComObj.PROFILECODE = _ProfileCode;

            if ((Termination_Date >= PeriodStartDate) && (Termination_Date <= PeriodMidDate))
            {
                if (Termination_Date < PaymentDate)
                {
                    if (RELOADBASIC)
                        dDaysWorkPerMonth = ComObj.GetWorkingDay(PeriodStartDate, Termination_Date);
                    // A termination before PaymentDate is paid at the previous rate only.
                    this.Mid_nSalary1 = GetSalary(this.BasePreviousSalary, dDaysWorkPerMonth);
                }
                else
                {
                    if (RELOADBASIC)
                    {
                        dDaysWorkPerMonth = ComObj.GetWorkingDay(PeriodStartDate, PeriodMidDate);
                        this.Mid_nSalary1 = GetSalary(this.BasePreviousSalary, ComObj.GetWorkingDay(PeriodStartDate, PaymentDate.AddDays(-1)));
                        this.Mid_nSalary2 = GetSalary(this.BaseSalary, ComObj.GetWorkingDay(PaymentDate, PeriodMidDate));
                    }
                    else
                    {
                        this.Mid_nSalary1 = GetSalary(this.BasePreviousSalary, dDaysWorkPerMonth / 2);
                        this.Mid_nSalary2 = GetSalary(this.BaseSalary, dDaysWorkPerMonth / 2);
                    }
                }
                Result = Math.Round(this.Mid_nSalary1 + this.Mid_nSalary2, 2, MidpointRounding.ToEven);
            }
            else
            {
                if (RELOADBASIC)
                {
                    dDaysWorkPerMonth = ComObj.GetWorkingDay(PeriodStartDate, PeriodMidDate);
                    this.Mid_nSalary1 = GetSalary(this.BasePreviousSalary, ComObj.GetWorkingDay(PeriodStartDate, PaymentDate.AddDays(-1)));
                    this.Mid_nSalary2 = GetSalary(this.BaseSalary, ComObj.GetWorkingDay(PaymentDate, PeriodMidDate));
                }
                else
                {
                    this.Mid_nSalary1 = GetSalary(this.BasePreviousSalary, dDaysWorkPerMonth / 2);
                    this.Mid_nSalary2 = GetSalary(this.BaseSalary, dDaysWorkPerMonth / 2);
                }
                Result = Math.Round((this.Mid_nSalary1 + this.Mid_nSalary2), 2, MidpointRounding.ToEven);
            }

            return Result;
        }

        /// <summary>
        /// Daily pay types return BaseSalary itself, hourly ones HrsWorkPerDay × BaseSalary, and
        /// salaried ones the ComObj formula matching Hire_Terminate_Prorate. Any other pay type or
        /// unmatched formula gives 0; the result is rounded to cents.
        /// </summary>
        public double GetEmployeeProrateDailyRate()
        {
            string Formula_Type = Hire_Terminate_Prorate;
            double Result = 0;
            ComObj.PROFILECODE = _ProfileCode;
            if (LibObj == null)
                LibObj = new Library();

            //2-Daily
            if ((Pay_Type != null) && (Pay_Type.Length > 0) && (Pay_Type.Substring(0, 1) == "D"))
                Result = BaseSalary;
            else if ((Pay_Type != null) && (Pay_Type.Length > 0) && (Pay_Type.Substring(0, 1) == "S"))
            {
                double dAmount = BaseSalary;
                if (Formula_Type == WORKING_YEAR)
                    Result = ComObj.CalWorkDayMonthFormulaYear(dAmount, WKDayValue, nWKMonth);
                else if (Formula_Type == WORKINGDAY_PER_MTH)
                    Result = ComObj.CalWorkDayMonthFormula(true, dAmount, WorkDayFHalf,
                                WorkDaySHalf, LASTMTHNDAYS);
                else if (Formula_Type == WORKINGDAY_PER_WEEK)
                    Result = ComObj.CalWorkDayWeekFormula(dAmount, DAYWORKPERWEEK);
                else if (Formula_Type == DAY26_PER_MTH)
                    Result = ComObj.CalDay26MonthFormula(dAmount);
                else if (Formula_Type == DAY22_PER_MTH)
                    Result = ComObj.CalDay22MonthFormula(dAmount);
                else if (Formula_Type == DAY24_PER_MTH)
                    Result = ComObj.CalDay24MonthFormula(dAmount);
                else if (Formula_Type == DAY14_PER_MTH)
                    Result = ComObj.CalDay14MonthFormula(dAmount);
                else if (Formula_Type == DAY16_PER_MTH)
                    Result = ComObj.CalDay16MonthFormula(dAmount);
                else if (Formula_Type == DAY30_PER_MTH)
                    Result = ComObj.CalDay30MonthFormula(dAmount);
                else if (Formula_Type == CALENDAR_DAY)
                    Result = ComObj.CalendarDayFormula(dAmount);
                else if (Formula_Type == WORKING_HRS)
                    Result = ComObj.WorkingHrsYearFormula(dAmount);
                else if (Formula_Type == MY_PAYGROUP)
                    Result = ComObj.CalPayGroupMonthFormula(dAmount);
                else if (Formula_Type == USER_DEFINED_DAYS)
                    Result = ComObj.UserDefinedDaysFormula(dAmount, DAYS_PER_USER);
            }
            else if ((Pay_Type != null) && (Pay_Type.Length > 0) && (Pay_Type.Substring(0, 1) == "H"))
            {
                Result = HrsWorkPerDay * BaseSalary;
            }
            Result = Math.Round(Result, 2, MidpointRounding.ToEven);

            return Result;
        }

        /// <summary>
        /// Pays aRate for aDaysWorkPerMonth: rate × days for daily types, rate × days ×
        /// HrsWorkPerDay for hourly types, and the Hire_Terminate_Prorate formula for salaried
        /// types. DAY30_PER_MTH with 3000 and 10 days gives 1000. The result is not rounded, and an
        /// unmatched code gives 0.
        /// </summary>
        public double GetSalary(double aRate, double aDaysWorkPerMonth)
        {
            double Result = 0;
            if (LibObj == null)
                LibObj = new Library();

            if ((Pay_Type != null) && (Pay_Type.Length > 0) && (Pay_Type.Substring(0, 1) == "D"))
                Result = aRate * aDaysWorkPerMonth;
            else if ((Pay_Type != null) && (Pay_Type.Length > 0) && (Pay_Type.Substring(0, 1) == "H"))
                Result = aRate * aDaysWorkPerMonth * HrsWorkPerDay;
            else
            {
                this.Mid_FormulaType = _Hire_Terminate_Prorate;

                // CALENDAR_DAY divides by LibObj.DaysPerMonth for nYear and nMonth, so both must
                // be set. MY_PAYGROUP divides by the inclusive length of the period, start and end
                // dates both counted.
                if (this.Mid_FormulaType == this.WORKING_YEAR)
                    Result = aRate * 12 * aDaysWorkPerMonth / this.WKDayValue;
                else if (this.Mid_FormulaType == this.WORKINGDAY_PER_MTH)
                    Result = aRate * (aDaysWorkPerMonth / (WorkDaySHalf + WorkDayFHalf));
                else if (this.Mid_FormulaType == this.WORKINGDAY_PER_WEEK)
                    Result = aRate * 12 / (52 * DAYWORKPERWEEK) * aDaysWorkPerMonth;
                else if (this.Mid_FormulaType == this.DAY14_PER_MTH)
                    Result = aRate * (aDaysWorkPerMonth / 14);
                else if (this.Mid_FormulaType == this.DAY24_PER_MTH)
                    Result = aRate * (aDaysWorkPerMonth / 24);
                else if (this.Mid_FormulaType == this.DAY16_PER_MTH)
                    Result = aRate * (aDaysWorkPerMonth / 16);
                else if (this.Mid_FormulaType == this.DAY30_PER_MTH)
                    Result = aRate * (aDaysWorkPerMonth / 30);
                else if (this.Mid_FormulaType == this.DAY26_PER_MTH)
                    Result = aRate * (aDaysWorkPerMonth / 26);
                else if (this.Mid_FormulaType == this.DAY22_PER_MTH)
                    Result = aRate * (aDaysWorkPerMonth / 22);
                else if (this.Mid_FormulaType == this.WORKING_HRS)
                    Result = aRate * (aDaysWorkPerMonth * HrsWorkPerDay * 12 / HRSWORKPERYEAR);
                else if (this.Mid_FormulaType == this.USER_DEFINED_DAYS)
                    Result = aRate * (aDaysWorkPerMonth / DAYS_PER_USER);
                else if (this.Mid_FormulaType == this.CALENDAR_DAY)
                    Result = aRate * aDaysWorkPerMonth / LibObj.DaysPerMonth(nYear, nMonth);
                else if (this.Mid_FormulaType == this.MY_PAYGROUP)
                    Result = aRate * (aDaysWorkPerMonth / ((PeriodEndDate - PeriodStartDate).TotalDays + 1));
            }

            return Result;
        }

        /// <summary>
        /// Computes the adjustment from the NPVP rows of CategoryCode for years sSTYR through
        /// sENDYR. The incoming dNACCUM is folded into dNVALUE, then restarts at 0 and collects
        /// each row's amount; only that accumulated adjustment is returned, rounded. Positive rows
        /// apply to the running total: 1000 with two 5 percent rows, MTH 0 and no minimum gives 50,
        /// then 52.50, and returns 102.50. YEAR must parse as an integer.
        /// </summary>
        protected double CalcMVP(string sSTYR, string sENDYR, double dNACCUM, bool bCHECKMIN, double dNVALUE)
        {
            double Result = 0;
            Library LibObj = new Library();

            _NPVP NPVP = new _NPVP(CONNECTIONS, TRANSACTIONS);
            dNVALUE = dNVALUE + Math.Round(dNACCUM, 2, MidpointRounding.ToEven);
            Result = dNVALUE;
            dNACCUM = 0;

            if (NPVP.LoadByKey(this.CategoryCode, sSTYR))
            {
                for (int iNPVP_Read = 0; iNPVP_Read < NPVP.RowCount; iNPVP_Read++)
                {
                    if (CategoryCode != NPVP.CLASS_CODE)
                        break;

                    if (int.Parse(NPVP.YEAR) > int.Parse(sENDYR))
                        break;

                    // A negative percentage shrinks value plus accumulation: 1000 at −10 percent
                    // with nothing accumulated gives 900 − 1000 = −100, which becomes the
                    // accumulation.
                    if (NPVP.PERCENT_ < 0)
                    {
                        Result = Math.Round((((dNACCUM + dNVALUE) * (100 + NPVP.PERCENT_)) / 100), 2, MidpointRounding.ToEven);
                        Result = Result - dNVALUE;
                        dNACCUM = Result;
                    }
                    else
                    {
                        // With bCHECKMIN, the row's FIXAMOUNT is added and the amount is raised to
                        // MIN_AMT whenever it falls below it.
                        if (!bCHECKMIN)
                        {
                            if (MTH != 0)
                                Result = Math.Round((NPVP.PERCENT_ / MTH / 10 * Result), 2, MidpointRounding.ToEven);
                            else
                                Result = Math.Round((NPVP.PERCENT_ / 100 * Result), 2, MidpointRounding.ToEven);
                        }
                        else
                        {
                            if (MTH != 0)
                                Result = NPVP.FIXAMOUNT + Math.Round((NPVP.PERCENT_ / MTH / 10 * Result), 2, MidpointRounding.ToEven);
                            else
                                Result = NPVP.FIXAMOUNT + Math.Round((NPVP.PERCENT_ / 100 * Result), 2, MidpointRounding.ToEven);
                        }

                        if ((Result < NPVP.MIN_AMT) && bCHECKMIN)
                            Result = NPVP.MIN_AMT;

                        dNACCUM = dNACCUM + Result;
                        Result = dNACCUM + dNVALUE;
                    }

                    NPVP.MoveNext();
                }
            }

            Result = Math.Round(dNACCUM, 2, MidpointRounding.ToEven);
            NPVP = null;

            return Result;
        }

        /// <summary>
        /// Returns dNVALUE plus the 1990–1999 adjustment when MVP9397 is set and plus the 2000–2200
        /// adjustment when MVP2000 is set. When CategoryCode has no NPVP rows it returns 0 rather
        /// than dNVALUE.
        /// </summary>
        protected double ComputeNPVP(double dNVALUE, bool bCHECKMIN)
        {
            double Result = 0;
            double dNACCUM = 0;

            _NPVP NPVP = new _NPVP(CONNECTIONS, TRANSACTIONS);
            if (NPVP.LoadByKey(CategoryCode) == false)
                return Result;
            NPVP = null;

            Result = dNVALUE;
            if (MVP9397)
                Result = Result + CalcMVP("1990", "1999", dNACCUM, bCHECKMIN, dNVALUE);
            if (MVP2000)
                Result = Result + CalcMVP("2000", "2200", dNACCUM, bCHECKMIN, dNVALUE);

            return Result;
        }

        /// <summary>
        /// Follows the same branching as GeneratePayTransaction but refreshes only the union, MSO
        /// and CPF bases. Every path ends with an UpdateWages for BASIC passing amount 0, frequency
        /// 0 and the current hourly and daily rates, after whatever was posted earlier in the call.
        /// </summary>
        public void ReconcileTransaction(string CTYPE, string EMPSTATUS)
        {
            _P_HTRX P_HTRX_OBJ = new _P_HTRX(CONNECTIONS, TRANSACTIONS);

            ScriptMainObj = new SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);
            if ((CTYPE == "") && (ComObj.LAST_PAYMENT_DATE_STATUS == false))
            {
                // Normal runs recompute through GetEmployeeBasic, which posts its own amount and
                // nulls ScriptMainObj.
                GetEmployeeBasic(false, CTYPE);
                UNION_Wage = 0;
                MSO_Wage = ModifyBaseSalary;
                CPF_Wage = ModifyBaseSalary;
                CPFOrd_Wage = CPF_Wage;
            }
            else if ((CTYPE == "ADV") && (ComObj.LAST_PAYMENT_DATE_STATUS == false))
            {
                // "ADV" copies ModifyBaseSalary as it stands.
                UNION_Wage = 0;
                MSO_Wage = ModifyBaseSalary;
                CPF_Wage = ModifyBaseSalary;
                CPFOrd_Wage = CPF_Wage;
            }
            else
            {
                P_HTRX_OBJ.ClearDataSet();
                if (P_HTRX_OBJ.LoadByKey(PERIOD, CYCLE, EMPCODE, "BASIC", TRIAL_RAN))
                {
                    ModifyBaseSalary = P_HTRX_OBJ.AMT_EE;
                    dDaysWorkPerMonth = P_HTRX_OBJ.FREQUENCY;
                    if ((_SCRIPT_RUN == true) && (ScriptMainObj.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE) != 0))
                        ModifyBaseSalary = ScriptMainObj.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE);
                }
                else
                {
                    ModifyBaseSalary = 0;
                    dDaysWorkPerMonth = 0;
                }

                // Unlike GeneratePayTransaction, cycles "S" and "B" keep the stored frequency
                // here, post rates of 0, and are written only while LAST_PAYMENT_DATE_STATUS is
                // false.
                if ((CYCLE == "S" || CYCLE == "B") && ComObj.LAST_PAYMENT_DATE_STATUS == false)
                {
                    ModifyBaseSalary = 0;

                    if ((_SCRIPT_RUN == true) && (ScriptMainObj.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE) != 0))
                        ModifyBaseSalary = ScriptMainObj.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE);

                    ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC",
                                0, ModifyBaseSalary, 0,
                                DepartmentCode, CostCenterCode, CategoryCode, CompanyCode,
                                _EMPLOYER_CPF_REF, "", "SGD", "SGD", 1, 0, 0, 0, 0, "", "DESCRIPTION",
                                0, 0, 0, 0, 0, 0, 0, 0, dDaysWorkPerMonth, TRIAL_RUN, BATCH_GROUP);
                }
                else if (ComObj.LAST_PAYMENT_DATE_STATUS == false)
                {
                    if ((_SCRIPT_RUN == true) && (ScriptMainObj.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE) != 0))
                        this.BaseSalary = ScriptMainObj.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE);

                    ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC",
                                0, this.BaseSalary, 0,
                                DepartmentCode, CostCenterCode, CategoryCode, CompanyCode,
                                _EMPLOYER_CPF_REF, "", "SGD", "SGD", 1, 0, 0, 0, 0, "", "DESCRIPTION",
                                0, 0, 0, 0, 0, 0, 0, 0, dDaysWorkPerMonth, TRIAL_RUN, BATCH_GROUP);

                    ModifyBaseSalary = this.BaseSalary;
                }

                // The union wage is not reset on this path.
                MSO_Wage = ModifyBaseSalary;
                CPF_Wage = ModifyBaseSalary;
                CPFOrd_Wage = CPF_Wage;
            }
            // Uses the instance currency code and the actual rates, unlike the "SGD" writes above.
            ComObj.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC",
                   0, 0, 0,
                   DepartmentCode, CostCenterCode, CategoryCode, CompanyCode,
                   _EMPLOYER_CPF_REF, "", _FCurr_Code, _FCurr_Code, 1, 0, 0, 0, 0, "", "DESCRIPTION",
                   0, 0, _HourlyRate, _DailyRate, 0, 0, 0, 0, 0, TRIAL_RUN, BATCH_GROUP);

            ScriptMainObj = null;
        }

        #endregion Methods
    }

}
