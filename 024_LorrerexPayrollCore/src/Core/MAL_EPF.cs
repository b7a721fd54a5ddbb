/*
 * Declares the instance state of the MAL_EPF partial class: run settings, employee and period
 * keys, a database connection and transaction, helper objects, wage bases, contribution amounts
 * and running totals. No calculation happens here. The fields are read and written by the class's
 * methods, and most public properties pass straight through to one backing field, so a value a
 * caller assigns is read back unchanged, with no validation or rounding. Everything is instance
 * state, so values persist across calls on the same object until they are overwritten. Unset
 * numbers read as 0, unset strings as null and unset dates as DateTime.MinValue.
 */
using System;
using System.Data;
using System.Security.Cryptography;
using ObjectLayer;
using Lorrerex.DbUtil;
using Lorrerex.PayrollScript.Core;
using Lorrerex.Engine.Leave;
using System.Data.SqlClient;
using System.Data.Common;

namespace Lorrerex.PayrollCore.Core
{
    public partial class MAL_EPF
    {
        #region "Protected Members"

        #region _protected members
        /// <summary>
        /// Protected, so subclasses and the class's own methods share this reference. It starts
        /// null and no property declared here exposes it, so it must be assigned before any member
        /// dereferences it, or a NullReferenceException follows.
        /// </summary>
        protected SCRIPT_MAIN ScriptMainObj = null;
        /// <summary>
        /// TableCPF and TableCPFNEW share a type but are independent references. Assigning one
        /// leaves the other null.
        /// </summary>
        protected DataAccess._CPFNEW TableCPF = null;
        protected DataAccess._CPFNEW TableCPFNEW = null;
        protected DataAccess._EPF_MY TableEPF_MY = null;

        /// <summary>
        /// Initialised to an empty string rather than null, unlike most string fields below. Length
        /// can therefore be read before assignment without a NullReferenceException, but Substring
        /// with a length beyond zero would still throw.
        /// </summary>
        protected string sStartPeriod = "";

        /// <summary>
        /// Three ints in one declaration. As instance fields they keep their last value between
        /// method calls instead of restarting at zero for each call, so a method that needs them at
        /// 0 has to set them itself.
        /// </summary>
        protected int nKount = 0, ii = 0, i = 0;

        protected int nYMonth = 0;
        protected int nYYear = 0;

        protected int nCount = 0;

        protected double dTotal = 0;
        /// <summary>
        /// These start at 0, and because they are doubles, dividing by an unset nDivider does not
        /// throw. 100 / 0.0 gives PositiveInfinity and 0 / 0.0 gives NaN, and either value flows
        /// silently into later arithmetic.
        /// </summary>
        protected double nDivider = 0;
        protected double nMultiplier = 0;

        /// <summary>
        /// DateTime.MinValue equals default(DateTime), so comparing against MinValue cannot tell an
        /// explicit MinValue assignment from a field that was never set.
        /// </summary>
        protected DateTime dateStartDate = DateTime.MinValue, dateEndDate = DateTime.MinValue;

        /// <summary>
        /// Date parts kept as separate ints that start at 0. new DateTime(0, 0, 0) throws
        /// ArgumentOutOfRangeException, because the year must be 1 to 9999, the month 1 to 12 and
        /// the day within that month. These parts must be filled before a DateTime is rebuilt from
        /// them. A February day of 30 fails the same way.
        /// </summary>
        protected int iCancelYear = 0, iCancelMonth = 0, iCancelDay = 0;

        protected int iYear = 0, iMonth = 0, iDay = 0;
        protected int iYear2 = 0, iMonth2 = 0, iDay2 = 0;

        /// <summary>
        /// The same 1-based range rule applies to the three issue, expiry and approval triples
        /// here. None of them is tied to a DateTime field, so updating one side does not update the
        /// other.
        /// </summary>
        protected int iEmpPassIssueYear = 0;
        protected int iEmpPassIssueMonth = 0;
        protected int iEmpPassIssueDay = 0;

        protected int iEmpPassExpYear = 0;
        protected int iEmpPassExpMonth = 0;
        protected int iEmpPassExpDay = 0;

        protected int iPR_ApproveYear = 0;
        protected int iPR_ApproveMonth = 0;
        protected int iPR_ApproveDay = 0;

        /// <summary>
        /// Both flags start false and have no property in this class, so only code inside the class
        /// hierarchy can change them.
        /// </summary>
        protected bool bIsProrateFund = false;
        protected bool bIsLevy_Mid = false;

        #endregion

        #endregion

        #region "Public Members"

        #region _private members

        /// <summary>
        /// This field starts below every real date. A test such as someDate &gt;= RETIRE_AGE_DATE
        /// is therefore true for any date until a real one is assigned.
        /// </summary>
        private DateTime _RETIRE_AGE_DATE = DateTime.MinValue;

        /// <summary>
        /// Starts null. With C# string ==, a null flag compares unequal to any literal without an
        /// exception, but calling an instance method such as Trim() on it throws
        /// NullReferenceException.
        /// </summary>
        private string _IS_CHG_FUND = null;

        /// <summary>
        /// Fixed amounts start at 0, so a deliberately assigned zero cannot be told apart from one
        /// that was never set.
        /// </summary>
        private double _FIXED_CPF_EE = 0;
        private double _FIXED_CPF_ER = 0;
        private double _FIXED_FWL = 0;
        private double _FIXED_SDF = 0;

        private string _EMPLOYER_CPF_REF;
        private string _ENABLE_CFUND;
        private bool _TORMENEX_ENABLED;
        private bool _RECALC;
        private bool _RELOADBASIC;
        private string _SALARYMODE;

        private bool _XMONTH_EMPLOYEE = false; // xmonth for employee only
        private bool _IS_XMONTH = false;

        /// <summary>
        /// From here down to _nTmp_nCPFAWWage_Sub_Ceiling, each working value is private but has a
        /// public pass-through property. Outside code can read or overwrite these intermediate
        /// results between calls.
        /// </summary>
        private double _nTmp_nCurrentOWWage = 0.0;
        private double _nTmp_nCPFOrdWage = 0.0;
        private double _NCURRENT_ACTOWWAGE = 0.0;
        private double _NCURRENT_ACTAWWAGE = 0.0;
        private double _nExcess_Ee = 0.0;
        private double _nExcess_Er = 0.0;
        private double _nTmpWage = 0;
        private double _nTmp_nCurrentEmpeeCPF = 0.0;
        private double _nTmp_nCurrentEmperCPF = 0.0;
        private double _nTmp_nCPFAWWage_Sub_Ceiling = 0.0;

        /// <summary>
        /// Exposed unchanged through ANLVBAL_AMT.
        /// </summary>
        private double _ANLVBAL_AMT = 0;

        /// <summary>
        /// _nWorkDay and the public field nWorkDay are separate storage. nWorkDay is a plain field,
        /// not a property wrapping _nWorkDay, so writing one leaves the other as it was.
        /// </summary>
        private double _nWorkDay = 0;
        public double nWorkDay;

        /// <summary>
        /// The five doubles from _nTmpValue to _nCPFMaxBalance are each exposed by a same-named
        /// property without the underscore.
        /// </summary>
        private double _nTmpValue = 0;
        private double _nTmpValue2 = 0;
        private double _dCPFMax = 0;
        private double _nVariance = 0;
        private double _nCPFMaxBalance = 0;

        /// <summary>
        /// Held together with _TRANSACTIONS and assigned through CONNECTIONS and TRANSACTIONS. In
        /// ADO.NET, a command run on a connection that has an open local transaction must carry
        /// that transaction, and SqlClient throws InvalidOperationException if it does not.
        /// </summary>
        private IDbConnection _CONNECTIONS = null;
        private IDbTransaction _TRANSACTIONS = null;

        /// <summary>
        /// Starts null. It is set through LibObj, whose setter stores whatever it is given,
        /// including null.
        /// </summary>
        private Lorrerex.PayrollCore.Lib.Library _LibObj = null;

        /// <summary>
        /// No initializer. These are set through ComObj and PCB_MyObj, whose setters store the
        /// value without checks.
        /// </summary>
        private COMPUTATIONS _ComObj;
        private MAL_PCB _PCB_MyObj;

        /// <summary>
        /// The period, cycle, employee and batch keys start null and hold whatever the caller
        /// assigns through PERIOD, CYCLE, EMPCODE and BATCH_GROUP.
        /// </summary>
        private string _PERIOD = null;
        private string _CYCLE = null;
        private string _EMPCODE = null;
        private string _BATCH_GROUP = null;
        /// <summary>
        /// Starts false, so TRIAL_RAN reports 'F' until TRIAL_RUN is set to true.
        /// </summary>
        private bool _TRIAL_RUN = false;
        private bool _SCRIPT_RUN = false;

        private DataAccess._ALLOWNCE _TableAllowanceCodes = null;

        /// <summary>
        /// A string rather than a bool, so it carries whatever text the caller assigns, and null
        /// until then.
        /// </summary>
        private string _Is_Malaysia_Payroll;

        private string _sLastCPFCeiling = null;
        private string _CODE5;
        private string _IS_COMP_EPFVOL;
        private string _VOL_ROUND_METHOD;
        private string _EPF_BY_EE_TYPE;
        private string _EPF_BY_ER_TYPE;
        private double _nSINDA_Wage;
        private double _nCPF_PR_OWages = 0;
        private double _nCPF_PR_AWages = 0;

        /// <summary>
        /// The properties for these two are nOriginalCPFWage and IsCPF_Adjusted. The second
        /// property drops the field's b prefix, which matters when searching for uses.
        /// </summary>
        private double _nOriginalCPFWage = 0.0;
        private bool _bIsCPF_Adjusted = false;

        /// <summary>
        /// Running totals are binary doubles. For example, 0.1 + 0.2 gives 0.30000000000000004, so
        /// sums of cent amounts can be off by tiny fractions unless they are rounded before display
        /// or exact comparison.
        /// </summary>
        private double _dTotal_Allowance = 0.0;
        private double _dTotal_Deduction = 0.0;

        /// <summary>
        /// Every _dTotal_ field in this block has a matching public property without the
        /// underscore, so totals can be read or reset from outside.
        /// </summary>
        private double _dTotal_CPF = 0.0;
        private double _dTotal_CPFEmployer = 0.0;
        private double _dTotal_CPFEmployee = 0.0;

        private double _dTotal_SDF = 0.00;
        private double _dTotal_FWL = 0.00;
        private double _dTotal_GrossWage = 0.00;
        private double _dTotal_NettWage = 0.00;
        private double _dTotal_Bonus = 0.00;

        private double _dTotal_EPFWage = 0.0;
        private double _dTotal_EPFEmployer = 0.0;
        private double _dTotal_EPFEmployee = 0.0;

        private double _dTotal_EPFVOLEmployer = 0.0;
        private double _dTotal_EPFVOLEmployee = 0.0;

        private double _dTotal_SOCSOWage = 0.0;
        private double _dTotal_HRD = 0.00;

        /// <summary>
        /// Unlike the _dTotal_ fields above, none of these _nTotal_ fields has a public property
        /// among the members declared here.
        /// </summary>
        private double _nTotal_NPLDay = 0.00;
        private double _nTotal_NPLHour = 0.00;
        private double _nTotal_Absent = 0.00;
        private double _nTotal_NPL = 0.00;

        private double _nTotal_ShiftAllowance = 0.00;
        private double _nTotal_OT = 0.00;
        private double _nTotal_RD = 0.00;
        private double _nTotalAllow = 0.00;
        private double _nTotalDeduct = 0.00;
        private double _nTotalBonus = 0.00;
        private double _nTotalTax = 0.00;

        /// <summary>
        /// The final SDF, HRD and SOCSO amounts and _IsIncPreFixs have no property here either.
        /// </summary>
        private double _nSDF_Final = 0.00;
        private double _nHRD_Final = 0.00;
        private double _nSOCSO_Final = 0.00;
        private string _IsIncPreFixs;

        //NEW VARIABLES
        private string _Is_Deduct_Mid_CPF;
        /// <summary>
        /// _CODE4, and _CODE2 below, have no property, whereas _CODE5 is exposed as CODE5.
        /// </summary>
        private string _CODE4;

        private double _MSOMax;
        private string _OEA_IRA;
        private double _MSOAddMax;
        private string _CP38_Code;
        private string _Add_Fund;
        private string _Is_Fix_GRP;
        private string _CODE2;

        private double _BaseSalary;
        /// <summary>
        /// Exposed as ModifyBaseSalary, a property name that differs from the field name. The same
        /// holds for DaysWorkPerMonth over _nDaysWorkPerMonth.
        /// </summary>
        private double _dModifyBaseSalary;
        private double _nAccumNVC;
        /// <summary>
        /// Exposed as IsMonthlyStaff. _Is_Semi_Mth is exposed as Is_Semi_Mth, while
        /// _IsSemiMonthlyStaff further down is a separate field with no property, so setting
        /// Is_Semi_Mth leaves it unchanged.
        /// </summary>
        private bool _bIsMonthlyStaff;
        private bool _Is_Semi_Mth;
        private double _nDaysWorkPerMonth;
        private double _nActOW;
        private double _nActAW;
        private string _Fund_Levy;
        private string _EPF_CLASS;
        /// <summary>
        /// _CPF_Wage has no property, while _CPFOrd_Wage and _CPFAW_Wage below are exposed as
        /// CPFOrd_Wage and CPFAW_Wage.
        /// </summary>
        private double _CPF_Wage;
        private double _CPFOrd_Wage;
        private double _CPFAW_Wage;
        private string _GLOBAL_ADJ_INDICATOR_BANK_ID;
        private string _GLOBAL_ADJ_INDICATOR_BANK_AC_NO;
        private double _EPF_Wage;
        private double _EPFOrd_Wage;
        private double _EPFVOL_Wage;
        private double _EPFVOLOrd_Wage;
        private double _HRD_Wage;
        private double _SOCSO_Wage;
        private double _SOCSO_EmpEr;
        private double _SOCSO_EmpEe;
        private double _PCB_Wage;
        private double _nTaxExemptAmt;
        private double _nNormal_EPF_Relief;
        private double _nBonus_EPF_Relief;
        private double _BONUS_PCB_Wage;
        private double _BONUS_EPF_Wage;
        private double _BONUS_EPFVOL_Wage;
        /// <summary>
        /// Exposed as PR_Approve_Date. It is independent of the iPR_Approve int triple above, so
        /// setting one does not fill the other.
        /// </summary>
        private DateTime _PR_Approve_Date;
        /// <summary>
        /// The period setters do not check order. PeriodEndDate can end up earlier than
        /// PeriodStartDate, and subtracting them then yields a negative TimeSpan rather than an
        /// error.
        /// </summary>
        private DateTime _PeriodStartDate;
        private DateTime _PeriodMidDate;
        private DateTime _PeriodEndDate;
        private string _DepartmentCode;
        private string _CostCenterCode;
        private string _CategoryCode;
        private string _CompanyCode;
        private string _ProfileCode;
        private string _FCurr_Code;
        private string _LocalCurrCode;
        private string _CompanyName;
        private bool _bIs_FWL_Convert_PR;
        private double _FWL;
        private double _CPFEmpEe;
        private double _CPFEmpEr;
        private double _CPFGroup;
        private double _EmployerCPF_Pay;
        private double _EmployeeCPF_Pay;
        private double _EmployerEPF_Pay;
        private double _EmployeeEPF_Pay;
        private double _EmployerEPFVOL_Pay;
        private double _EmployeeEPFVOL_Pay;
        private DateTime _DOB;
        private string _CFund;
        private double _PRYear;
        private string _CheckTerm;
        /// <summary>
        /// _CPFYear is an int while most neighbouring amounts are doubles, so assigning a double to
        /// it needs an explicit cast that truncates toward zero; for example, 3.9 becomes 3.
        /// </summary>
        private int _CPFYear;
        /// <summary>
        /// This is not the field behind AGEOFEMPLOYEE, which uses _AGEOFEMPLOYEE, so writing that
        /// property does not change _dAgeOfEmployee.
        /// </summary>
        private double _dAgeOfEmployee;
        private double _nCurrentMSOA;
        private double _nCurrentMSOAWage;
        private double _nCurrentMSO;
        private double _nCurrentMSOWage;
        private double _nCurrentEmpEeCPF;
        private double _nCurrentEmpErCPF;
        private double _nCurrentOWWage;
        private double _nCurrentAWWage;
        private double _nCurrentMSOAWWage;
        private double _nActAWWage;
        private double _nCurrentPaidAW;
        private double _nCurrentCPF_Wage;
        private double _nCurrentUnionWage;
        private double _nCurrentOW;
        private double _nCurrentAW;
        private double _nCurrentEPF_Wage;
        private double _nCurrentEmpEr_EPF;
        private double _nCurrentEmpEe_EPF;
        private double _nCurrentEPFVOL_Wage;
        private double _nCurrentEmpEr_EPFVOL;
        private double _nCurrentEmpEe_EPFVOL;
        private double _nCurrentSOCSO_Wage;
        private double _nCurrentEmpEr_SOCSO;
        private double _nCurrentEmpEe_SOCSO;
        private double _nCurrentHRD_Wage;
        private double _nCurrentPCB_Wage;
        private double _nCurrentPCB_Relief;
        private double _nCurrentTaxExemptAmt;
        private double _nCurrentBONUS_PCB_Wage;
        private double _nCurrentBONUS_PCB_Relief;
        private double _nCurrentBONUS_EPF_Wage;
        private double _nCurrentBONUS_EPFVOL_Wage;
        private double _nCurrentBONUS_EPFVOL_PCB;
        private double _nCurrentGross_Wage;
        private string _cBonusFlag;
        /// <summary>
        /// The rate fields default to 0, and any product with an unset rate is therefore 0 rather
        /// than an error.
        /// </summary>
        private double _EmpEr_CPF_Percentage;
        private double _EmpEe_CPF_Percentage;
        private double _EmpEr_CPFVOL_Percentage;
        private double _EmpEe_CPFVOL_Percentage;
        private double _EmpEr_EPF_Percentage;
        private double _EmpEe_EPF_Percentage;
        private double _EmpEr_EPFVOL_Percentage;
        private double _EmpEe_EPFVOL_Percentage;
        private double _Max_CPF1;
        private double _Max_CPF2;
        private double _FACTOR1_3;
        private double _FACTOR2_3;
        private double _FACTOR1A_3;
        private double _FACTOR2A_3;
        private double _WAGES1_3;
        private double _WAGES2_3;
        /// <summary>
        /// With no initializer, these DateTimes read as DateTime.MinValue until assigned.
        /// </summary>
        private DateTime _Hired_Date;
        private DateTime _Termination_Date;
        private int _nYear;
        private int _nMonth;
        private int _nDay;
        private double _PlusAmount_Er;
        private double _PlusAmount_Ee;
        private double _MinusWages_Er;
        private double _MinusWages_Ee;
        private bool _IsGetMthCPF;
        private double _nWage;
        private double _nVCAmount;
        private bool _bApplyCeiling;
        private double _nYTDOWWage;
        private double _nCPFAWCeiling;
        private double _nYTDActAWWage;
        private double _dNewMaxCPF;
        private double _nFixAmount;
        private double _dYTDSalary;
        private double _nAdjuBasic;
        private double _nYTDMSOAWWage;
        private double _nYTDAWWage;
        private double _nMaxCPFWage;
        private string _EmpName;
        private string _EmpStatus;
        private double _dLimit;
        private double _dLimit2;
        private double _nCPFAWWage_Sub_Ceiling;
        private double _nCPFAWCap;
        /// <summary>
        /// _nYTDActAWWage_200701 has no property, while _nYTDActAWWage_200707 further down is
        /// exposed as nYTDActAWWage_200707.
        /// </summary>
        private double _nYTDActAWWage_200701;
        private string _OldPeriod;
        private double _nTSDFWage;
        private double _MSO_Wage;
        private double _nUnionWage;
        private double _nAddAmt;
        private double _nMSOAddWage;
        private double _nAWCPFEmpEe;
        private double _nOWCPFEmpEe;
        private double _nAWCPFEmpEr;
        private double _nOWCPFEmpEr;
        private double _nGrossWage;
        private double _nOTWage;
        private double _nNPLDay;
        private double _nAbsentDay;
        private DateTime _dateLast_Payment_Date;
        private string _sErr_Code;
        private double _nCPF_Ee;
        private double _nCPF_Er;
        private double _EE_VOLNTRY_FUND;
        private double _ER_VOLNTRY_FUND;
        private double _EPF_VOLNTRY_EE_PREC;
        private double _EPF_VOLNTRY_ER_PREC;
        private double _EmpEr_EPF;
        private double _EmpEe_EPF;
        private string _sIncludeVoluntory;
        private string _Volntry_Desc;
        private int _nLastWeek;
        private double _nNPLFWL;
        private double _NextRate;
        private double _nConvertFWL;
        private string _sRenewal;
        private DateTime _Emp_Pass_Expiry;
        private DateTime _Emp_Pass_Cancel;
        private DateTime _Emp_Pass_Issue_Date;
        private double _nWKDay;
        private double _nWorkingDay;
        private double _WorkDaySHalf;
        private double _WorkDayFHalf;
        private bool _IsSemiMonthlyStaff;
        private string _Fund_Class;
        private double _nYtdMSOAdd;
        private string _CustomID1;
        private double _nSDFWage;
        private double _SDFCeiling_Percent;
        private double _SDFMin_Amount;
        private double _SDFCeiling_Amount;
        private string _NK_No;
        private double _nFund_Wage;
        private double _nBasic;
        private double _nBonusUnionWage;
        private string _CFundCode;
        private string _RFund_Code1;
        private string _RFund_Code2;
        private bool _IsDailyRateStaff;
        private double _nDailyRate;
        private double _nAllowanceSub_GRP;
        private double _nEffectiveBaseSalary;
        private double _HrsWorkPerDay;
        private double _DayWorkPerWeek;
        private double _WKDayValue;
        private double _nWKMonth;
        private double _LastMthNDays;
        private double _HrsWorkPerYear;
        private double _MonthPerYear;
        private int _Shf_Avg_Mth;
        private double _nFund_Contribute;
        private double _nAllowWage;
        private double _nDeductWage;
        private double _nTotalCPFDeduct;
        private double _GrossWage;
        private double _NetWage;
        /// <summary>
        /// Exposed read-only by dateTestStart and dateTestEnd, so only code inside the class can
        /// set them, and callers see DateTime.MinValue until it does.
        /// </summary>
        private DateTime _dateTestStart;
        private DateTime _dateTestEnd;
        private bool _IsEnabled;
        /// <summary>
        /// Exposed as nProrate_CPFOW_Factor. It starts at 0, so multiplying a wage by it before
        /// assignment gives 0.
        /// </summary>
        private double _nProrate_CPFOW_Factor;
        private double _nYTDActAWWage_200707;
        /// <summary>
        /// Exposed as FWL1ToFWL2 and FWLChgDate. _CPF_20_PERCENT below is exposed as
        /// CPF_20_PERCENT.
        /// </summary>
        private string _FWL1ToFWL2;
        private DateTime _FWLChgDate;
        private bool _CPF_20_PERCENT;
        /// <summary>
        /// These last four fields have no property among the members declared here.
        /// </summary>
        private string _Is_Deduct_Mid_SOCSO;
        private double _ORIGINAL_BASESALARY;
        private bool _SET_FUNDS;
        private string _IsDisabledAgeCheckSOCEIS;

        #endregion

        #region _public members

        public DateTime RETIRE_AGE_DATE { get { return _RETIRE_AGE_DATE; } set { _RETIRE_AGE_DATE = value; } }
        /// <summary>
        /// An auto-implemented property with no named backing field. It reads null until assigned.
        /// </summary>
        public string EPF_NO_ROUND { get; set; }
        public string IS_CHG_FUND { get { return _IS_CHG_FUND; } set { _IS_CHG_FUND = value; } }

        public double FIXED_CPF_EE { get { return _FIXED_CPF_EE; } set { _FIXED_CPF_EE = value; } }
        public double FIXED_CPF_ER { get { return _FIXED_CPF_ER; } set { _FIXED_CPF_ER = value; } }
        public double FIXED_FWL { get { return _FIXED_FWL; } set { _FIXED_FWL = value; } }
        public double FIXED_SDF { get { return _FIXED_SDF; } set { _FIXED_SDF = value; } }

        public string EMPLOYER_CPF_REF { get { return _EMPLOYER_CPF_REF; } set { _EMPLOYER_CPF_REF = value; } }
        public string ENABLE_CFUND { get { return _ENABLE_CFUND; } set { _ENABLE_CFUND = value; } }
        /// <summary>
        /// Reads and writes _TORMENEX_ENABLED directly. The same pattern holds for RECALC,
        /// RELOADBASIC and SALARYMODE.
        /// </summary>
        public bool TORMENEX_ENABLED { get { return _TORMENEX_ENABLED; } set { _TORMENEX_ENABLED = value; } }
        public bool RECALC { get { return _RECALC; } set { _RECALC = value; } }
        public bool RELOADBASIC { get { return _RELOADBASIC; } set { _RELOADBASIC = value; } }
        public string SALARYMODE { get { return _SALARYMODE; } set { _SALARYMODE = value; } }
        public bool XMONTH_EMPLOYEE { get { return _XMONTH_EMPLOYEE; } set { _XMONTH_EMPLOYEE = value; } }
        /// <summary>
        /// The this. qualifier here is only style; the getter and setter behave like the
        /// unqualified ones above.
        /// </summary>
        public bool IS_XMONTH { get { return this._IS_XMONTH; } set { this._IS_XMONTH = value; } }

        /// <summary>
        /// Public access to the private working values, letting callers read or seed intermediate
        /// results between calls.
        /// </summary>
        public double nTmp_nCurrentOWWage { get { return _nTmp_nCurrentOWWage; } set { _nTmp_nCurrentOWWage = value; } }
        public double nTmp_nCPFOrdWage { get { return _nTmp_nCPFOrdWage; } set { _nTmp_nCPFOrdWage = value; } }
        public double NCURRENT_ACTOWWAGE { get { return _NCURRENT_ACTOWWAGE; } set { _NCURRENT_ACTOWWAGE = value; } }
        public double NCURRENT_ACTAWWAGE { get { return _NCURRENT_ACTAWWAGE; } set { _NCURRENT_ACTAWWAGE = value; } }
        public double nExcess_Ee { get { return _nExcess_Ee; } set { _nExcess_Ee = value; } }
        public double nExcess_Er { get { return _nExcess_Er; } set { _nExcess_Er = value; } }
        public double nTmpWage { get { return this._nTmpWage; } set { this._nTmpWage = value; } }
        public double nTmp_nCurrentEmpeeCPF { get { return this._nTmp_nCurrentEmpeeCPF; } set { this._nTmp_nCurrentEmpeeCPF = value; } }
        public double nTmp_nCurrentEmperCPF { get { return this._nTmp_nCurrentEmperCPF; } set { this._nTmp_nCurrentEmperCPF = value; } }
        public double nTmp_nCPFAWWage_Sub_Ceiling { get { return this._nTmp_nCPFAWWage_Sub_Ceiling; } set { this._nTmp_nCPFAWWage_Sub_Ceiling = value; } }


        public double ANLVBAL_AMT { get { return _ANLVBAL_AMT; } set { _ANLVBAL_AMT = value; } }
        public double nTmpValue { get { return _nTmpValue; } set { _nTmpValue = value; } }
        public double nTmpValue2 { get { return this._nTmpValue2; } set { this._nTmpValue2 = value; } }
        public double dCPFMax { get { return _dCPFMax; } set { _dCPFMax = value; } }
        public double nVariance { get { return _nVariance; } set { _nVariance = value; } }
        public double nCPFMaxBalance { get { return _nCPFMaxBalance; } set { _nCPFMaxBalance = value; } }
        /// <summary>
        /// The setters store bank identifiers as given, with no trimming or format check.
        /// </summary>
        public string GLOBAL_ADJ_INDICATOR_BANK_ID { get { return this._GLOBAL_ADJ_INDICATOR_BANK_ID; } set { this._GLOBAL_ADJ_INDICATOR_BANK_ID = value; } }
        public string GLOBAL_ADJ_INDICATOR_BANK_AC_NO { get { return this._GLOBAL_ADJ_INDICATOR_BANK_AC_NO; } set { this._GLOBAL_ADJ_INDICATOR_BANK_AC_NO = value; } }
        public bool CPF_20_PERCENT { get { return _CPF_20_PERCENT; } set { _CPF_20_PERCENT = value; } }

        public string FWL1ToFWL2 { get { return _FWL1ToFWL2; } set { _FWL1ToFWL2 = value; } }
        public DateTime FWLChgDate { get { return _FWLChgDate; } set { _FWLChgDate = value; } }


        /// <summary>
        /// A read-only projection of TRIAL_RUN as one character. It has no setter, so it changes
        /// only when TRIAL_RUN changes.
        /// </summary>
        public char TRIAL_RAN
        {
            get
            {
                // true gives 'T' and false gives 'F'. It reads the TRIAL_RUN property, so the
                // result always follows the latest assignment.
                if (TRIAL_RUN == true)
                    return 'T';
                else
                    return 'F';
            }
        }

        /// <summary>
        /// System.Data.IDbConnection is the same type as the IDbConnection used for the field, so
        /// the full qualification changes nothing.
        /// </summary>
        public System.Data.IDbConnection CONNECTIONS { get { return _CONNECTIONS; } set { this._CONNECTIONS = value; } }
        public System.Data.IDbTransaction TRANSACTIONS { get { return _TRANSACTIONS; } set { this._TRANSACTIONS = value; } }
        public Lorrerex.PayrollCore.Lib.Library LibObj { get { return this._LibObj; } set { this._LibObj = value; } }

        /// <summary>
        /// The setters accept any value, including null, so a member that calls into these helpers
        /// depends on the caller having set them.
        /// </summary>
        public COMPUTATIONS ComObj { get { return _ComObj; } set { _ComObj = value; } }
        public MAL_PCB PCB_MyObj { get { return _PCB_MyObj; } set { _PCB_MyObj = value; } }

        public string PERIOD { get { return this._PERIOD; } set { this._PERIOD = value; } }
        public string CYCLE { get { return this._CYCLE; } set { this._CYCLE = value; } }
        public string EMPCODE { get { return this._EMPCODE; } set { this._EMPCODE = value; } }

        /// <summary>
        /// TRIAL_RUN appears after TRIAL_RAN, but C# member order does not matter, so TRIAL_RAN can
        /// use it.
        /// </summary>
        public bool TRIAL_RUN { get { return this._TRIAL_RUN; } set { this._TRIAL_RUN = value; } }

        public string BATCH_GROUP { get { return this._BATCH_GROUP; } set { this._BATCH_GROUP = value; } }

        public bool SCRIPT_RUN { get { return this._SCRIPT_RUN; } set { this._SCRIPT_RUN = value; } }

        public DataAccess._ALLOWNCE TableAllowanceCodes { get { return this._TableAllowanceCodes; } set { this._TableAllowanceCodes = value; } }

        /// <summary>
        /// Is_Malaysia_Payroll is a string property, so callers compare text rather than test a
        /// bool.
        /// </summary>
        public string Is_Malaysia_Payroll { get { return _Is_Malaysia_Payroll; } set { _Is_Malaysia_Payroll = value; } }

        public string sLastCPFCeiling { get { return this._sLastCPFCeiling; } set { this._sLastCPFCeiling = value; } }

        public double nYTDActAWWage_200707 { get { return _nYTDActAWWage_200707; } set { _nYTDActAWWage_200707 = value; } }

        public string CODE5 { get { return this._CODE5; } set { this._CODE5 = value; } }

        public string IS_COMP_EPFVOL { get { return this._IS_COMP_EPFVOL; } set { this._IS_COMP_EPFVOL = value; } }
        public string VOL_ROUND_METHOD { get { return this._VOL_ROUND_METHOD; } set { this._VOL_ROUND_METHOD = value; } }

        public double nSINDA_Wage { get { return this._nSINDA_Wage; } set { this._nSINDA_Wage = value; } }


        /// <summary>
        /// Pass-through for the two wage amounts, with no rounding applied on set.
        /// </summary>
        public double nCPF_PR_OWages { get { return this._nCPF_PR_OWages; } set { this._nCPF_PR_OWages = value; } }
        public double nCPF_PR_AWages { get { return this._nCPF_PR_AWages; } set { this._nCPF_PR_AWages = value; } }

        public double nOriginalCPFWage { get { return this._nOriginalCPFWage; } set { this._nOriginalCPFWage = value; } }
        /// <summary>
        /// The property name drops the b prefix of its field, _bIsCPF_Adjusted.
        /// </summary>
        public bool IsCPF_Adjusted { get { return this._bIsCPF_Adjusted; } set { this._bIsCPF_Adjusted = value; } }

        public double nProrate_CPFOW_Factor { get { return _nProrate_CPFOW_Factor; } set { _nProrate_CPFOW_Factor = value; } }

        /// <summary>
        /// All total properties from here down are plain pass-throughs. Assigning 0 through them is
        /// how an outside caller would clear a total.
        /// </summary>
        public double dTotal_Allowance { get { return this._dTotal_Allowance; } set { this._dTotal_Allowance = value; } }
        public double dTotal_Deduction { get { return this._dTotal_Deduction; } set { this._dTotal_Deduction = value; } }

        public double dTotal_CPF { get { return this._dTotal_CPF; } set { this._dTotal_CPF = value; } }
        public double dTotal_CPFEmployer { get { return this._dTotal_CPFEmployer; } set { this._dTotal_CPFEmployer = value; } }
        public double dTotal_CPFEmployee { get { return this._dTotal_CPFEmployee; } set { this._dTotal_CPFEmployee = value; } }

        public double dTotal_EPFWage { get { return this._dTotal_EPFWage; } set { this._dTotal_EPFWage = value; } }
        public double dTotal_EPFEmployer { get { return this._dTotal_EPFEmployer; } set { this._dTotal_EPFEmployer = value; } }
        public double dTotal_EPFEmployee { get { return this._dTotal_EPFEmployee; } set { this._dTotal_EPFEmployee = value; } }

        public double dTotal_EPFVOLEmployer { get { return this._dTotal_EPFVOLEmployer; } set { this._dTotal_EPFVOLEmployer = value; } }
        public double dTotal_EPFVOLEmployee { get { return this._dTotal_EPFVOLEmployee; } set { this._dTotal_EPFVOLEmployee = value; } }

        public double dTotal_SDF { get { return this._dTotal_SDF; } set { this._dTotal_SDF = value; } }
        public double dTotal_HRD { get { return this._dTotal_HRD; } set { this._dTotal_HRD = value; } }
        public double dTotal_FWL { get { return this._dTotal_FWL; } set { this._dTotal_FWL = value; } }
        public double dTotal_GrossWage { get { return this._dTotal_GrossWage; } set { this._dTotal_GrossWage = value; } }
        public double dTotal_NettWage { get { return this._dTotal_NettWage; } set { this._dTotal_NettWage = value; } }

        public double dTotal_Bonus { get { return this._dTotal_Bonus; } set { this._dTotal_Bonus = value; } }

        public double dTotal_SOCSOWage { get { return this._dTotal_SOCSOWage; } set { this._dTotal_SOCSOWage = value; } }
        /// <summary>
        /// A pass-through like the other total properties, over _dTotal_EisWage.
        /// </summary>
        public double dTotal_EisWage { get { return this._dTotal_EisWage; } set { this._dTotal_EisWage = value; } }

        /// <summary>
        /// Getter only, with no setter. Callers can read these dates but not change them.
        /// </summary>
        public DateTime dateTestStart { get { return this._dateTestStart; } }
        public DateTime dateTestEnd { get { return this._dateTestEnd; } }

        public bool IsEnabled { get { return this._IsEnabled; } set { this._IsEnabled = value; } }

        public double BaseSalary { get { return this._BaseSalary; } set { this._BaseSalary = value; } }

        /// <summary>
        /// Reads and writes _dModifyBaseSalary, not a field named after the property.
        /// </summary>
        public double ModifyBaseSalary { get { return this._dModifyBaseSalary; } set { this._dModifyBaseSalary = value; } }
        public double nAccumNVC { get { return this._nAccumNVC; } set { this._nAccumNVC = value; } }

        public bool IsMonthlyStaff { get { return this._bIsMonthlyStaff; } set { this._bIsMonthlyStaff = value; } }
        public bool Is_Semi_Mth { get { return this._Is_Semi_Mth; } set { this._Is_Semi_Mth = value; } }

        /// <summary>
        /// Backed by _nDaysWorkPerMonth. 0 is stored as given, and a later division by it would
        /// give Infinity or NaN rather than throw.
        /// </summary>
        public double DaysWorkPerMonth { get { return this._nDaysWorkPerMonth; } set { this._nDaysWorkPerMonth = value; } }

        public double nActOW { get { return this._nActOW; } set { this._nActOW = value; } }
        public double nActAW { get { return this._nActAW; } set { this._nActAW = value; } }

        public string Fund_Levy { get { return this._Fund_Levy; } set { this._Fund_Levy = value; } }
        public string EPF_CLASS { get { return this._EPF_CLASS; } set { this._EPF_CLASS = value; } }
        public double CPFOrd_Wage { get { return this._CPFOrd_Wage; } set { this._CPFOrd_Wage = value; } }
        public double CPFAW_Wage { get { return this._CPFAW_Wage; } set { this._CPFAW_Wage = value; } }

        public double EPF_Wage { get { return this._EPF_Wage; } set { this._EPF_Wage = value; } }
        public double EPFOrd_Wage { get { return this._EPFOrd_Wage; } set { this._EPFOrd_Wage = value; } }

        public double EPFVOL_Wage { get { return this._EPFVOL_Wage; } set { this._EPFVOL_Wage = value; } }
        public double EPFVOLOrd_Wage { get { return this._EPFVOLOrd_Wage; } set { this._EPFVOLOrd_Wage = value; } }

        public double HRD_Wage { get { return this._HRD_Wage; } set { this._HRD_Wage = value; } }

        public double SOCSO_Wage { get { return this._SOCSO_Wage; } set { this._SOCSO_Wage = value; } }
        public double SOCSO_EmpEr { get { return this._SOCSO_EmpEr; } set { this._SOCSO_EmpEr = value; } }
        public double SOCSO_EmpEe { get { return this._SOCSO_EmpEe; } set { this._SOCSO_EmpEe = value; } }

        public double PCB_Wage { get { return this._PCB_Wage; } set { this._PCB_Wage = value; } }
        public double nTaxExemptAmt { get { return this._nTaxExemptAmt; } set { this._nTaxExemptAmt = value; } }
        public double nNormal_EPF_Relief { get { return this._nNormal_EPF_Relief; } set { this._nNormal_EPF_Relief = value; } }
        public double nBonus_EPF_Relief { get { return this._nBonus_EPF_Relief; } set { this._nBonus_EPF_Relief = value; } }

        public double BONUS_PCB_Wage { get { return this._BONUS_PCB_Wage; } set { this._BONUS_PCB_Wage = value; } }
        public double BONUS_EPF_Wage { get { return this._BONUS_EPF_Wage; } set { this._BONUS_EPF_Wage = value; } }
        public double BONUS_EPFVOL_Wage { get { return this._BONUS_EPFVOL_Wage; } set { this._BONUS_EPFVOL_Wage = value; } }
        /// <summary>
        /// Both are auto-implemented with no named backing field, and they read 0 until assigned.
        /// </summary>
        public double nCPFBonusAmt { get; set; }
        public double nCPFBonusAmt2 { get; set; }

        public DateTime PR_Approve_Date { get { return this._PR_Approve_Date; } set { this._PR_Approve_Date = value; } }

        /// <summary>
        /// Start, mid and end dates are stored independently, and no setter keeps them in order or
        /// consistent with each other.
        /// </summary>
        public DateTime PeriodStartDate { get { return this._PeriodStartDate; } set { this._PeriodStartDate = value; } }
        public DateTime PeriodMidDate { get { return this._PeriodMidDate; } set { this._PeriodMidDate = value; } }
        public DateTime PeriodEndDate { get { return this._PeriodEndDate; } set { this._PeriodEndDate = value; } }

        public string DepartmentCode { get { return this._DepartmentCode; } set { this._DepartmentCode = value; } }
        public string CostCenterCode { get { return this._CostCenterCode; } set { this._CostCenterCode = value; } }
        public string CategoryCode { get { return this._CategoryCode; } set { this._CategoryCode = value; } }

        /// <summary>
        /// Backed by _AGEOFEMPLOYEE, which is separate from _dAgeOfEmployee.
        /// </summary>
        public double AGEOFEMPLOYEE { get { return this._AGEOFEMPLOYEE; } set { this._AGEOFEMPLOYEE = value; } }
        /// <summary>
        /// A string pass-through over _EPF_AGE_CHECK that reads null until assigned.
        /// </summary>
        public string EPF_AGE_CHECK { get { return this._EPF_AGE_CHECK; } set { this._EPF_AGE_CHECK = value; } }
        #endregion

        #endregion

    }
}
