/*
 * Holds the working state of the MAL_MAIN class. It keeps references to component objects typed
 * MAL_BASICSALARY, MAL_EPF, MAL_PCB, OVERTIME, LEAVES and others, start/end timestamps around
 * named stages, shared tables and arrays, and a large set of option flags, codes and amounts.
 * Nearly all of it is exposed through public properties that read and write a private backing
 * field directly, so callers set up and inspect a run by assigning and reading these properties.
 * TRIAL_RAN is the only property that derives its value. No field has an initializer, so until
 * assigned each holds its C# default: null, zero, false or DateTime.MinValue.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollScript.Core;


namespace Lorrerex.PayrollCore.Core
{
    public partial class MAL_MAIN
    {
        /// <summary>
        /// The only protected field, so a derived class can reach the SCRIPT_MAIN instance. Every
        /// other field here is private, either declared so or by the C# default for class members.
        /// </summary>
        protected SCRIPT_MAIN ScriptMainObj;
        /// <summary>
        /// Component references for each processing area. None is constructed in these
        /// declarations, so each stays null until assigned, and calling a member on one before then
        /// throws NullReferenceException.
        /// </summary>
        private PAYROLL_MY _Payroll_MYObj;
        /// <summary>
        /// Connection object typed myDBConnect. Like the component references, it is not created
        /// here and is null until set.
        /// </summary>
        private myDBConnect DBCONNECT;
        private MAL_BASICSALARY BasicSalaryObj;
        private INITIALIZATIONS InitObj;
        private VALIDATIONS ValidationObj;
        private FIXEDALLOWANCE FixedAllowObj;
        private OVERTIME OverTimeObj;
        private LEAVES LeavesObj;
        private PRORATEDALLOWANCE ProratedAllowObj;
        /// <summary>
        /// The field CPFObj holds a MAL_EPF instance and PCB_MyObj holds a MAL_PCB. Search by type
        /// as well as by field name when tracing where they are used.
        /// </summary>
        private MAL_EPF CPFObj;
        private MAL_PCB PCB_MyObj;
        private GROSSRATEPAY GrossRatePayObj;
        private BONUS_SPECIAL Bonus_SpecialObj;
        private MAL_RESTDAY RestDayObj;
        private SHIFT ShiftObj;
        private NSP Nsp;

        /// <summary>
        /// Start/end pairs bracketing named stages. A DateTime field defaults to DateTime.MinValue,
        /// so if neither value of a pair is set, End minus Start is TimeSpan.Zero. If only the
        /// start is set, the difference comes out negative.
        /// </summary>
        DateTime timeExecutionStart;
        DateTime timeExecutionEnd;
        DateTime timeInitializationStart;
        DateTime timeInitializationEnd;
        DateTime timeBasicStart;
        DateTime timeBasicEnd;
        DateTime timeCPFStart;
        DateTime timeCPFEnd;
        DateTime timeGRPStart;
        DateTime timeGRPEnd;
        DateTime timeLeaveStart;
        DateTime timeLeaveEnd;
        DateTime timeProAllowStart;
        DateTime timeProAllowEnd;
        DateTime timeFixAllowStart;
        DateTime timeFixAllowEnd;
        DateTime timeShiftStart;
        DateTime timeShiftEnd;
        DateTime timeOTStart;
        DateTime timeOTEnd;
        DateTime timeCalc_NPL_OT_GRP_Start;
        DateTime timeCalc_NPL_OT_GRP_End;
        DateTime timeB4PayTrxStart;
        DateTime timeB4PayTrxEnd;
        DateTime timeTestStart;
        DateTime timeTestEnd;
        DateTime timeCleanStart;
        DateTime timeCleanEnd;
        DateTime timeRestStart;
        DateTime timeRestEnd;
        
        /// <summary>
        /// Shared tables with no initializer. Each is null until loaded, so code reading Rows from
        /// one must run after it has been assigned.
        /// </summary>
        DataTable TablePParaOT;
        DataTable TablePParaRD;
        /// <summary>
        /// Helper objects shared by every member of the class rather than per-call locals. Whatever
        /// one method leaves in them is what the next method sees.
        /// </summary>
        Library LibObj;
        _ALLOWNCE TableAllowanceCodes;
        COMPUTATIONS ComObj;
        _P_DTRXAW AllowTrxGlobal_Obj;
        /// <summary>
        /// Two-dimensional array of doubles. Its bounds are fixed when it is allocated, and
        /// indexing past either dimension throws IndexOutOfRangeException.
        /// </summary>
        double[,] TArrays;
        /// <summary>
        /// Plain counters and values with no property, so only members of this class can reach
        /// them. Numeric ones start at 0 and the string at null.
        /// </summary>
        int iRecords;
        int iMonth;
        double OT_10_TORMENEX;
        string _OTRDAllCycle;

        /// <summary>
        /// Pass-through property: the getter returns the backing field and the setter stores the
        /// value unchanged, with no checks, so null or empty strings are kept as given. Every
        /// property below except TRIAL_RAN has this same shape.
        /// </summary>
        public string OTRDAllCycle
        {
            get { return _OTRDAllCycle; }
            set { _OTRDAllCycle = value; }
        }
        /// <summary>
        /// The backing fields for NEW_MODIFY_PAGE, IS_PROCESS, IS_ADJ_BASIC and CUSTOMIZE_COMPANY
        /// are declared further down with the other private fields. C# resolves class members
        /// regardless of declaration order, so where they sit has no effect on behavior.
        /// </summary>
        public bool NEW_MODIFY_PAGE
        {
            get { return _NEW_MODIFY_PAGE; }
            set { _NEW_MODIFY_PAGE = value; }
        }
        public bool IS_PROCESS
        {
            get { return _IS_PROCESS; }
            set { _IS_PROCESS = value; }
        }
        public string IS_ADJ_BASIC
        {
            get { return _IS_ADJ_BASIC; }
            set { _IS_ADJ_BASIC = value; }
        }
        public string CUSTOMIZE_COMPANY
        {
            get { return _CUSTOMIZE_COMPANY; }
            set { _CUSTOMIZE_COMPANY = value; }
        }
        /// <summary>
        /// From here on, most properties are declared directly after their own backing field.
        /// Numeric ones read 0 and string ones read null until set.
        /// </summary>
        double _FESTIVAL_NACCUM;
        public double FESTIVAL_NACCUM
        {
            get { return _FESTIVAL_NACCUM; }
            set { _FESTIVAL_NACCUM = value; }
        }
        double _FESTIVAL_NVALUEADV;
        public double FESTIVAL_NVALUEADV
        {
            get { return _FESTIVAL_NVALUEADV; }
            set { _FESTIVAL_NVALUEADV = value; }
        }
        double _FESTIVAL_NAMT;
        public double FESTIVAL_NAMT
        {
            get { return _FESTIVAL_NAMT; }
            set { _FESTIVAL_NAMT = value; }
        }
        double _FESTIVAL_NADVANCE;
        public double FESTIVAL_NADVANCE
        {
            get { return _FESTIVAL_NADVANCE; }
            set { _FESTIVAL_NADVANCE = value; }
        }
        double _FESTIVAL_NVALUE;
        public double FESTIVAL_NVALUE
        {
            get { return _FESTIVAL_NVALUE; }
            set { _FESTIVAL_NVALUE = value; }
        }
        double _FESTIVAL_MTH1;
        public double FESTIVAL_MTH1
        {
            get { return _FESTIVAL_MTH1; }
            set { _FESTIVAL_MTH1 = value; }
        }
        double _FESTIVAL_MTH2;
        public double FESTIVAL_MTH2
        {
            get { return _FESTIVAL_MTH2; }
            set { _FESTIVAL_MTH2 = value; }
        }
        double _FESTIVAL_MTH3;
        public double FESTIVAL_MTH3
        {
            get { return _FESTIVAL_MTH3; }
            set { _FESTIVAL_MTH3 = value; }
        }
        double _FESTIVAL_MTH4;
        public double FESTIVAL_MTH4
        {
            get { return _FESTIVAL_MTH4; }
            set { _FESTIVAL_MTH4 = value; }
        }
        int _FESTIVAL_NADVMTH;
        public int FESTIVAL_NADVMTH
        {
            get { return _FESTIVAL_NADVMTH; }
            set { _FESTIVAL_NADVMTH = value; }
        }
        int _FESTIVAL_NADVYEAR;
        public int FESTIVAL_NADVYEAR
        {
            get { return _FESTIVAL_NADVYEAR; }
            set { _FESTIVAL_NADVYEAR = value; }
        }
        int _FESTIVAL_NFREQUENCY;
        public int FESTIVAL_NFREQUENCY
        {
            get { return _FESTIVAL_NFREQUENCY; }
            set { _FESTIVAL_NFREQUENCY = value; }
        }
        string _FESTIVAL_CVALUE;
        public string FESTIVAL_CVALUE
        {
            get { return _FESTIVAL_CVALUE; }
            set { _FESTIVAL_CVALUE = value; }
        }
        /// <summary>
        /// Returns the DataTable reference itself, not a copy. Rows a caller adds or removes
        /// through the returned table change the table this object holds.
        /// </summary>
        DataTable _DTFESTIVAL;
        public DataTable DTFESTIVAL
        {
            get { return _DTFESTIVAL; }
            set { _DTFESTIVAL = value; }
        }
        string _BENEFIT_SCHEME;
        public string BENEFIT_SCHEME
        {
            get { return _BENEFIT_SCHEME; }
            set { _BENEFIT_SCHEME = value; }
        }
        double _MTH1;
        public double MTH1
        {
            get { return _MTH1; }
            set { _MTH1 = value; }
        }
        double _MTH2;
        public double MTH2
        {
            get { return _MTH2; }
            set { _MTH2 = value; }
        }
        double _MTH3;
        public double MTH3
        {
            get { return _MTH3; }
            set { _MTH3 = value; }
        }
        double _MTH4;
        public double MTH4
        {
            get { return _MTH4; }
            set { _MTH4 = value; }
        }
        /// <summary>
        /// DateTime is a value type, so reading TRANSFER_DATE returns a copy. An unset value reads
        /// as DateTime.MinValue rather than null.
        /// </summary>
        DateTime _TRANSFER_DATE;
        public DateTime TRANSFER_DATE
        {
            get { return _TRANSFER_DATE; }
            set { _TRANSFER_DATE = value; }
        }
        /// <summary>
        /// The property is named MAIN_CODE1, but its backing field is _MAIN_CODE. Both names refer
        /// to the same stored value.
        /// </summary>
        string _MAIN_CODE;
        public string MAIN_CODE1
        {
            get { return _MAIN_CODE; }
            set { _MAIN_CODE = value; }
        }
        string _VARBONUS_CODE1;
        public string VARBONUS_CODE1
        {
            get { return _VARBONUS_CODE1; }
            set { _VARBONUS_CODE1 = value; }
        }
        string _VARBONUS_CODE2;
        public string VARBONUS_CODE2
        {
            get { return _VARBONUS_CODE2; }
            set { _VARBONUS_CODE2 = value; }
        }
        /// <summary>
        /// Boolean options default to false, so a reader sees CPF_20_PERCENT or
        /// IsBonusRun_DeductPCB as false unless something assigned true.
        /// </summary>
        bool _CPF_20_PERCENT;
        public bool CPF_20_PERCENT
        {
            get { return _CPF_20_PERCENT; }
            set { _CPF_20_PERCENT = value; }
        }
        bool _IsBonusRun_DeductPCB;
        public bool IsBonusRun_DeductPCB
        {
            get { return _IsBonusRun_DeductPCB; }
            set { _IsBonusRun_DeductPCB = value; }
        }
        string _IS_CHG_FUND;
        public string IS_CHG_FUND
        {
            get { return _IS_CHG_FUND; }
            set { _IS_CHG_FUND = value; }
        }
        bool _bSkipProcess;
        public bool bSkipProcess
        {
            get { return _bSkipProcess; }
            set { _bSkipProcess = value; }
        }
        string _OTHER_USERID;
        public string OTHER_USERID
        {
            get { return _OTHER_USERID; }
            set { _OTHER_USERID = value; }
        }
        string _ENABLE_CFUND;
        public string ENABLE_CFUND
        {
            get { return _ENABLE_CFUND; }
            set { _ENABLE_CFUND = value; }
        }
        string _SALARYMODE;
        public string SALARYMODE
        {
            get { return _SALARYMODE; }
            set { _SALARYMODE = value; }
        }
        double _NORMAL_OT10C;
        public double NORMAL_OT10C
        {
            get { return _NORMAL_OT10C; }
            set { _NORMAL_OT10C = value; }
        }
        double _NORMAL_OT15C;
        public double NORMAL_OT15C
        {
            get { return _NORMAL_OT15C; }
            set { _NORMAL_OT15C = value; }
        }
        double _NORMAL_OT20C;
        public double NORMAL_OT20C
        {
            get { return _NORMAL_OT20C; }
            set { _NORMAL_OT20C = value; }
        }
        bool _XMONTH_EMPLOYEE;
        public bool XMONTH_EMPLOYEE
        {
            get { return _XMONTH_EMPLOYEE; }
            set { _XMONTH_EMPLOYEE = value; }
        }
        bool _IS_XMONTH;
        public bool IS_XMONTH
        {
            get { return _IS_XMONTH; }
            set { _IS_XMONTH = value; }
        }
        bool _TORMENEX_ENABLED;
        public bool TORMENEX_ENABLED
        {
            get { return _TORMENEX_ENABLED; }
            set { _TORMENEX_ENABLED = value; }
        }
        bool _XMONTH_ENABLED;
        public bool XMONTH_ENABLED
        {
            get { return _XMONTH_ENABLED; }
            set { _XMONTH_ENABLED = value; }
        }
        string _PRORATE_ALLW_FMLRX;
        public string PRORATE_ALLW_FMLRX
        {
            get { return _PRORATE_ALLW_FMLRX; }
            set { _PRORATE_ALLW_FMLRX = value; }
        }
        string _FESTIVE_DESC;
        public string FESTIVE_DESC
        {
            get { return _FESTIVE_DESC; }
            set { _FESTIVE_DESC = value; }
        }
        /// <summary>
        /// These wage figures are independent doubles. Assigning NCURRENTOWWAGE does not change
        /// NYTDOWWAGE, and the same holds for the AW pair and the ACT values.
        /// </summary>
        double _NYTDOWWAGE;
        public double NYTDOWWAGE
        {
            get { return _NYTDOWWAGE; }
            set { _NYTDOWWAGE = value; }
        }
        double _NCURRENTOWWAGE;
        public double NCURRENTOWWAGE
        {
            get { return _NCURRENTOWWAGE; }
            set { _NCURRENTOWWAGE = value; }
        }
        double _NYTDAWWAGE;
        public double NYTDAWWAGE
        {
            get { return _NYTDAWWAGE; }
            set { _NYTDAWWAGE = value; }
        }
        double _NCURRENTAWWAGE;
        public double NCURRENTAWWAGE
        {
            get { return _NCURRENTAWWAGE; }
            set { _NCURRENTAWWAGE = value; }
        }
        double _NCURRENT_ACTAWWAGE;
        public double NCURRENT_ACTAWWAGE
        {
            get { return _NCURRENT_ACTAWWAGE; }
            set { _NCURRENT_ACTAWWAGE = value; }
        }
        double _NCURRENT_ACTOWWAGE;
        public double NCURRENT_ACTOWWAGE
        {
            get { return _NCURRENT_ACTOWWAGE; }
            set { _NCURRENT_ACTOWWAGE = value; }
        }
        DataTable _dtEMPLOYEESTATUSLIST;
        public DataTable dtEMPLOYEESTATUSLIST
        {
            get { return _dtEMPLOYEESTATUSLIST; }
            set { _dtEMPLOYEESTATUSLIST = value; }
        }
        double _NBONUS;
        public double NBONUS
        {
            get { return _NBONUS; }
            set { _NBONUS = value; }
        }
        string _sEmpStatus;
        public string sEmpStatus
        {
            get { return _sEmpStatus; }
            set { _sEmpStatus = value; }
        }
        string _sEmpStatusType;
        public string sEmpStatusType
        {
            get { return _sEmpStatusType; }
            set { _sEmpStatusType = value; }
        }
        /// <summary>
        /// ProcessedEmployees and PROCESSTRANSFER wrap fields with i and b prefixes instead of the
        /// leading underscore used elsewhere, so a search for an underscore backing name will miss
        /// them. The setter accepts any int, including negatives.
        /// </summary>
        int iProcessedEmployees;
        public int ProcessedEmployees
        {
            get { return iProcessedEmployees; }
            set { iProcessedEmployees = value; }
        }
        bool bPROCESSTRANSFER;
        public bool PROCESSTRANSFER
        {
            get { return bPROCESSTRANSFER; }
            set { bPROCESSTRANSFER = value; }
        }
        /// <summary>
        /// BonusRunDate is held as a string, unlike TRANSFER_DATE and FWLChgDate, which are
        /// DateTime. No date parsing or validation happens when it is assigned.
        /// </summary>
        string _BonusRunDate;
        public string BonusRunDate
        {
            get { return _BonusRunDate; }
            set { _BonusRunDate = value; }
        }
        double _EmployerCPF;
        public double EmployerCPF
        {
            get { return _EmployerCPF; }
            set { _EmployerCPF = value; }
        }
        double _VarBonus1;
        public double VarBonus1
        {
            get { return _VarBonus1; }
            set { _VarBonus1 = value; }
        }
        double _VarBonus2;
        public double VarBonus2
        {
            get { return _VarBonus2; }
            set { _VarBonus2 = value; }
        }
        double _nServiceDay;
        public double nServiceDay
        {
            get { return _nServiceDay; }
            set { _nServiceDay = value; }
        }
        string _FWL1ToFWL2;
        public string FWL1ToFWL2
        {
            get { return _FWL1ToFWL2; }
            set { _FWL1ToFWL2 = value; }
        }
        DateTime _FWLChgDate;
        public DateTime FWLChgDate
        {
            get { return _FWLChgDate; }
            set { _FWLChgDate = value; }
        }
        /// <summary>
        /// Public counter wrapping _iNotProcessed. As with the other setters, any int is stored as
        /// given.
        /// </summary>
        int _iNotProcessed;
        public int iNotProcessed
        {
            get { return _iNotProcessed; }
            set { _iNotProcessed = value; }
        }
        /// <summary>
        /// Backing field for TRIAL_RUN. It is declared ahead of the read-only TRIAL_RAN, which
        /// reads it through that property.
        /// </summary>
        bool _TRIAL_RUN;
        /// <summary>
        /// Read-only character form of TRIAL_RUN, computed on each read rather than stored. True
        /// gives 'T' and false gives 'F', so with the field at its default of false it returns 'F'.
        /// It has no setter; change it by assigning TRIAL_RUN.
        /// </summary>
        public Char TRIAL_RAN
        {
            get { if (TRIAL_RUN) return 'T'; else return 'F'; }
        }
        public bool TRIAL_RUN
        {
            get { return _TRIAL_RUN; }
            set { _TRIAL_RUN = value; }
        }
        /// <summary>
        /// Backed by _SCRIPT_RUN, which is declared with the other private fields further down.
        /// </summary>
        public bool SCRIPT_RUN
        {
            get { return _SCRIPT_RUN; }
            set { _SCRIPT_RUN = value; }
        }
        /// <summary>
        /// Backing field for nMonthPerYear. Its property sits at the very end of the class, and as
        /// an int it reads 0 until assigned.
        /// </summary>
        int _nMonthPerYear;
        /// <summary>
        /// List reference with no initializer, so ErrorMessages returns null until a list is
        /// assigned, and calling Add on the result before then throws NullReferenceException. The
        /// setter replaces the whole list reference rather than merging entries.
        /// </summary>
        List<string> _ErrorMessages;
        public List<string> ErrorMessages
        {
            get { return _ErrorMessages; }
            set { _ErrorMessages = value; }
        }

        /// <summary>
        /// Private state with no property in these declarations. Only members of this class read
        /// and write it, and each value starts at its type default.
        /// </summary>
        bool _BasicLGetOldPay;
        DateTime _BasicStartDate;
        DateTime _BasicEndDate;
        DateTime _Confirm_On_Date;
        DateTime _Confirm_Due_Date;
        double _Last2MthSalary;
        bool _IsProrateAllowance;
        double _SOCSO_CLASS;
        string _EPF_CLASS;
        double _EPF_VOLNTRY_EE_PREC;
        double _EPF_VOLNTRY_ER_PREC;
        string _EPF_VOLNTRY_DESC;        
        string _IS_FOREIGN_TAX;
        string _WIFE_WORK_STATUS;
        double _DEPENDENT_CHILD;
        string _IS_MID_DEDUCT_SOCSO;
        string _IS_MID_DEDUCT_EPF;
        string _REP_ENDPERIOD;
        /// <summary>
        /// Both end-period values are stored as strings, so no date format is checked on
        /// assignment. Any text, including an empty string, is kept.
        /// </summary>
        public string REP_ENDPERIOD
        {
            get { return _REP_ENDPERIOD; }
            set { _REP_ENDPERIOD = value; }
        }
        string _NREP_ENDPERIOD;
        public  string NREP_ENDPERIOD
        {
            get { return _NREP_ENDPERIOD; }
            set { _NREP_ENDPERIOD = value; }
        }
        string _EMPLOYER_CPF_REF;
        public string EMPLOYER_CPF_REF
        {
            get { return _EMPLOYER_CPF_REF; }
            set { _EMPLOYER_CPF_REF = value; }
        }
        /// <summary>
        /// Numeric settings exposed unchanged. No range is enforced, so zero or negative values are
        /// stored as given.
        /// </summary>
        double _BONUS_HRSWRKPERDAY;
        public double BONUS_HRSWRKPERDAY
        {
            get { return _BONUS_HRSWRKPERDAY; }
            set { _BONUS_HRSWRKPERDAY = value; }
        }
        double _MTH_DAY;
        public double MTH_DAY
        {
            get { return _MTH_DAY; }
            set { _MTH_DAY = value; }
        }
        string _DEDUCT_FUND;
        public string DEDUCT_FUND
        {
            get { return _DEDUCT_FUND; }
            set { _DEDUCT_FUND = value; }
        }
        string _FLAG;
        public string FLAG
        {
            get { return _FLAG; }
            set { _FLAG = value; }
        }
        string _RBONUSMETHOD;
        public string RBONUSMETHOD
        {
            get { return _RBONUSMETHOD; }
            set { _RBONUSMETHOD = value; }
        }
        string _NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL;
        public string NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL
        {
            get { return _NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL; }
            set { _NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = value; }
        }
        /// <summary>
        /// The LV properties are independent doubles, and none recalculates another. For example,
        /// assigning LVDAY leaves LVHOUR as it was, so related values line up only if each is set.
        /// </summary>
        double _LVXOHOUR;
        public double LVXOHOUR
        {
            get { return _LVXOHOUR; }
            set { _LVXOHOUR = value; }
        }
        double _LVXODAY;
        public double LVXODAY
        {
            get { return _LVXODAY; }
            set { _LVXODAY = value; }
        }
        double _LVXDAY;
        public double LVXDAY
        {
            get { return _LVXDAY; }
            set { _LVXDAY = value; }
        }
        double _LVXHOUR;
        public double LVXHOUR
        {
            get { return _LVXHOUR; }
            set { _LVXHOUR = value; }
        }
        double _LVCHOUR;
        public double LVCHOUR
        {
            get { return _LVCHOUR; }
            set { _LVCHOUR = value; }
        }
        double _LVLHOUR;
        public double LVLHOUR
        {
            get { return _LVLHOUR; }
            set { _LVLHOUR = value; }
        }
        double _LVDAY;
        public double LVDAY
        {
            get { return _LVDAY; }
            set { _LVDAY = value; }
        }
        double _LVHOUR;
        public double LVHOUR
        {
            get { return _LVHOUR; }
            set { _LVHOUR = value; }
        }
        double _LVCDAY;
        public double LVCDAY
        {
            get { return _LVCDAY; }
            set { _LVCDAY = value; }
        }
        double _LVLDAY;
        public double LVLDAY
        {
            get { return _LVLDAY; }
            set { _LVLDAY = value; }
        }
        string _CLEAVE_CODE;
        public string CLEAVE_CODE
        {
            get { return _CLEAVE_CODE; }
            set { _CLEAVE_CODE = value; }
        }
        string _AUTOID;
        public string AUTOID
        {
            get { return _AUTOID; }
            set { _AUTOID = value; }
        }
        /// <summary>
        /// More private fields with no property here. Strings start null, bools false, numbers 0
        /// and DateTimes at DateTime.MinValue.
        /// </summary>
        string _TAX_STATUS;
        DateTime _RETIRE_AGE_DATE;
        string _ANNUALCODE;
        string _LINK_CLAIM;
        bool _AUTO_RELEASE;
        bool _SET_FUNDS;
        string _IS_MID_DEDUCT_EIS;
        string __IsOverwriteRecurringAllowance;
        /// <summary>
        /// Backing fields for the NEW_MODIFY_PAGE, IS_PROCESS, IS_ADJ_BASIC and CUSTOMIZE_COMPANY
        /// properties declared near the top of the class.
        /// </summary>
        bool _NEW_MODIFY_PAGE;
        bool _IS_PROCESS;
        string _IS_ADJ_BASIC;
        string _CUSTOMIZE_COMPANY;
        double _SDFCeiling_Amount;
        double _SDFCeiling_Percent;
        double _SDFMin_Amount;
        int _Bonus_Payment;
        double _Bonus_Amt;
        double _nBonusWage;
        string _sCode;
        string _Pay_Group;
        string _DayRate_FMLR_Code;
        string _NPLRate_FMLR_Code;
        string _Pay_Type;
        /// <summary>
        /// Three more DataTable references. Like the other tables, each is null until assigned.
        /// </summary>
        DataTable _PerformanceTable;
        DataTable _BonusTrxTable;
        DataTable _BonusTable;
        /// <summary>
        /// Backing field for the SCRIPT_RUN property declared earlier.
        /// </summary>
        bool _SCRIPT_RUN;
        string _sCldr_Prd_Method;
        string _sValue;
        string _sPayPeriod;
        string _sNPVP;
        string _cMapField;
        string _BonusCalc;
        /// <summary>
        /// Checkbox-style flags that default to false. Their capitalisation is mixed (_ScheckBox2
        /// against _SCheckBox1), so exact-case searches are needed to find them.
        /// </summary>
        bool _SCheckBox1;
        bool _ScheckBox2;
        bool _SCheckBox3;
        bool _SCheckBox4;
        bool _SCheckBoxHOSP;
        bool _CheckBoxConfirm;
        int _nCutOff;
        int _nCustom;
        int _cOrderField;
        DateTime _BonusEffectiveDate;
        string _CODE5;
        string _PCB_BY_FORMULA;
        string _CP39_IN_NETT_TAX_AMT;
        string _IS_COMP_EPFVOL;
        string _VOL_ROUND_METHOD;
        string _TAX_OPTION;
        string _IS_FORMULA_RATE_HOUR_NPL;
        string _Is_Deduct_Mid_CPF;
        string _Is_Premium_GRP;
        string _RestDay_OT;
        string _RestDay_Fund;
        string _RestDay_NPL;
        double _Frequency;
        string _Link_Leave;
        /// <summary>
        /// The rate and amount properties from here to the end use the pass-through shape and store
        /// doubles as given. No rounding or range check is applied, so fractional or negative
        /// values are kept as assigned.
        /// </summary>
        double _nLNPLRate;
        public double nLNPLRate
        {
            get { return _nLNPLRate; }
            set { _nLNPLRate = value; }
        }
        double _nLABSRate;
        public double nLABSRate
        {
            get { return _nLABSRate; }
            set { _nLABSRate = value; }
        }
        double _nLNPLHrRate;
        public double nLNPLHrRate
        {
            get { return _nLNPLHrRate; }
            set { _nLNPLHrRate = value; }
        }
        double _nGRP_Amount;
        public double nGRP_Amount
        {
            get { return _nGRP_Amount; }
            set { _nGRP_Amount = value; }
        }
        /// <summary>
        /// A separate field from nGRP_Amount. Setting either one never copies into the other.
        /// </summary>
        double _nPrevGRP_Amount;
        public double nPrevGRP_Amount
        {
            get { return _nPrevGRP_Amount; }
            set { _nPrevGRP_Amount = value; }
        }
        string _RENEWAL;
        public string RENEWAL
        {
            get { return _RENEWAL; }
            set { _RENEWAL = value; }
        }
        /// <summary>
        /// Public access to _nMonthPerYear, which is declared earlier next to the ErrorMessages
        /// list.
        /// </summary>
        public int nMonthPerYear
        {
            get { return _nMonthPerYear; }
            set { _nMonthPerYear = value; }
        }
    }
}
