/*
 * Holds the working state of a PAYROLL_MAIN instance as fields and public properties. That state
 * includes references to calculation objects such as BASICSALARY, CPF and OVERTIME, START/END
 * DateTime pairs, lookup DataTables, festival figures and a long list of run-level and
 * employee-level values. Most properties are plain pass-throughs that store and return one backing
 * field with no validation, rounding, conversion or copying. Two getters compute a result instead:
 * ErrMsg replaces a null list with an empty one, and read-only TRIAL_RAN turns the TRIAL_RUN flag
 * into a 'T' or 'F' character. Every member of the instance reads the same fields, so whatever was
 * assigned last before a read decides what that read sees.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.PayrollCore.Lib;
using System.Data.Common;
using System.Collections.Generic;
using Lorrerex.Engine.Leave;


namespace Lorrerex.PayrollCore.Core
{
    public partial class PAYROLL_MAIN
    {
        /// <summary>
        /// Public field rather than a property, starting at 0. Callers read and write it directly
        /// with no range check, so any int value, including a negative one, is accepted as is.
        /// </summary>
        public int ROWCOUNT = 0;


        #region vairables

        /// <summary>
        /// Calculation objects kept for the lifetime of the instance. None is created by an
        /// initializer, so each stays null until assigned, and calling an instance member on one
        /// before then throws NullReferenceException.
        /// </summary>
        BASICSALARY Basic;
        INITIALIZATIONS Init;
        VALIDATIONS Validation;
        FIXEDALLOWANCE Fixed;
        OVERTIME OT;
        PRORATEDALLOWANCE ProAllow;
        CPF Cpf;
        BONUS_SPECIAL Bonus_Special;
        SHIFT Shift;
        NSP Nsp;
        CUSTOMIZE_PROCESS CustomizeProcess;

        /// <summary>
        /// Timestamps declared in START/END pairs, with no initializers. Each holds
        /// DateTime.MinValue until assigned, so subtracting a START that was never set from a set
        /// END yields a span running back to year 1 rather than zero.
        /// </summary>
        DateTime EXECUTIONSTART, EXECUTIONEND, INITIALIZATIONSTART, INITIALIZATIONEND, BASICSTART, BASICEND, CPFSTART, CPFEND, GRPSTART, GRPEND;
        DateTime LEAVESTART, LEAVEEND, PROALLOWSTART, PROALLOWEND, FIXALLOWSTART, FIXALLOWEND, SHIFTSTART, SHIFTEND, OTSTART, OTEND, CALCNPLOTGRPSTART, CALCNPLOTGRPEND;
        DateTime B4PAYTRXSTART, B4PAYTRXEND, TESTSTART, TESTEND, CLEANSTART, CLEANEND, RESTSTART, RESTEND;
        /// <summary>
        /// Backing fields for COMPANYOTTABLE and RestDayTbl. Both are null until a caller assigns a
        /// table through the property.
        /// </summary>
        DataTable _COMPANYOTTABLE;
        DataTable _RestDayTbl;
        /// <summary>
        /// Explicitly set to null. Code that reads it must test for null first, since no
        /// initializer here creates an instance.
        /// </summary>
        _P_DTRXAW AllowTrxGlobal_Obj = null;
        /// <summary>
        /// Rank-two array that stays null until allocated. Its two lengths are fixed at allocation,
        /// so TArrays[i, j] throws IndexOutOfRangeException when i or j is past the matching bound.
        /// </summary>
        double[,] TArrays;
        /// <summary>
        /// Defaults to 0.0 until assigned.
        /// </summary>
        double OT_10_TORMENEX;
        /// <summary>
        /// Both start as empty strings rather than null, so calls such as Length or Trim on them
        /// succeed even before any assignment.
        /// </summary>
        string GLOBAL_ADJ_INDICATOR_BANK_ID = "";
        string GLOBAL_ADJ_INDICATOR_BANK_AC_NO = "";

        /// <summary>
        /// The setter stores the reference it is given, so the caller and this instance share one
        /// DataTable. Rows added or changed through either reference are seen by both, and
        /// assigning null simply makes later reads return null.
        /// </summary>
        public DataTable COMPANYOTTABLE
        {
            get
            {
                return _COMPANYOTTABLE;
            }
            set
            {
                _COMPANYOTTABLE = value;
            }
        }

        /// <summary>
        /// Same pass-through pattern as COMPANYOTTABLE: the table reference is shared, not copied,
        /// and reads return null until a table is assigned.
        /// </summary>
        public DataTable RestDayTbl
        {
            get
            {
                return _RestDayTbl;
            }
            set
            {
                _RestDayTbl = value;
            }
        }
        #region FestivalBonus Properties

        /// <summary>
        /// Festival fields start at their language defaults: every double and int at 0,
        /// _FESTIVAL_CVALUE and _BENEFIT_SCHEME at null, and _DTFESTIVAL at null.
        /// </summary>
        private double _FESTIVAL_NACCUM;
        private double _FESTIVAL_NVALUEADV;
        private double _FESTIVAL_NAMT;
        private double _FESTIVAL_NADVANCE;
        private double _FESTIVAL_NVALUE;
        /// <summary>
        /// _FESTIVAL_MTH1 to _FESTIVAL_MTH4 are four independent slots. Nothing ties them together
        /// or to the _MTH1 to _MTH4 fields declared further down.
        /// </summary>
        private double _FESTIVAL_MTH1;
        private double _FESTIVAL_MTH2;
        private double _FESTIVAL_MTH3;
        private double _FESTIVAL_MTH4;
        /// <summary>
        /// Month, year and frequency are held as ints, so a fractional value cannot be stored here.
        /// The setters accept any int without checking it against a calendar range.
        /// </summary>
        private int _FESTIVAL_NADVMTH;
        private int _FESTIVAL_NADVYEAR;
        private int _FESTIVAL_NFREQUENCY;
        private string _FESTIVAL_CVALUE;
        private DataTable _DTFESTIVAL;
        private string _BENEFIT_SCHEME;

        /// <summary>
        /// Each festival property maps to exactly one field with no rounding. For example, setting
        /// FESTIVAL_NAMT to 12.345 reads back 12.345, and a value never set reads back 0.
        /// </summary>
        public double FESTIVAL_NACCUM
        {
            get { return _FESTIVAL_NACCUM; }
            set { _FESTIVAL_NACCUM = value; }
        }
        public double FESTIVAL_NVALUEADV
        {
            get { return _FESTIVAL_NVALUEADV; }
            set { _FESTIVAL_NVALUEADV = value; }
        }

        public double FESTIVAL_NAMT
        {
            get { return _FESTIVAL_NAMT; }
            set { _FESTIVAL_NAMT = value; }
        }

        public double FESTIVAL_NADVANCE
        {
            get { return _FESTIVAL_NADVANCE; }
            set { _FESTIVAL_NADVANCE = value; }
        }

        public double FESTIVAL_NVALUE
        {
            get { return _FESTIVAL_NVALUE; }
            set { _FESTIVAL_NVALUE = value; }
        }

        public double FESTIVAL_MTH1
        {
            get { return _FESTIVAL_MTH1; }
            set { _FESTIVAL_MTH1 = value; }
        }
        public double FESTIVAL_MTH2
        {
            get { return _FESTIVAL_MTH2; }
            set { _FESTIVAL_MTH2 = value; }
        }
        public double FESTIVAL_MTH3
        {
            get { return _FESTIVAL_MTH3; }
            set { _FESTIVAL_MTH3 = value; }
        }
        public double FESTIVAL_MTH4
        {
            get { return _FESTIVAL_MTH4; }
            set { _FESTIVAL_MTH4 = value; }
        }
        public int FESTIVAL_NADVMTH
        {
            get { return _FESTIVAL_NADVMTH; }
            set { _FESTIVAL_NADVMTH = value; }
        }
        public int FESTIVAL_NADVYEAR
        {
            get { return _FESTIVAL_NADVYEAR; }
            set { _FESTIVAL_NADVYEAR = value; }
        }
        public int FESTIVAL_NFREQUENCY
        {
            get { return _FESTIVAL_NFREQUENCY; }
            set { _FESTIVAL_NFREQUENCY = value; }
        }
        /// <summary>
        /// String pass-through: null until set, so comparisons on it must allow for null.
        /// </summary>
        public string FESTIVAL_CVALUE
        {
            get { return _FESTIVAL_CVALUE; }
            set { _FESTIVAL_CVALUE = value; }
        }
        /// <summary>
        /// Holds the caller's DataTable reference itself, so later edits to that table are visible
        /// through DTFESTIVAL without reassigning it.
        /// </summary>
        public DataTable DTFESTIVAL
        {
            get { return _DTFESTIVAL; }
            set { _DTFESTIVAL = value; }
        }
        public string BENEFIT_SCHEME
        {
            get { return _BENEFIT_SCHEME; }
            set { _BENEFIT_SCHEME = value; }
        }


        #endregion

        /// <summary>
        /// Separate from the _FESTIVAL_MTH1 to _FESTIVAL_MTH4 fields. Setting MTH1 leaves
        /// FESTIVAL_MTH1 unchanged, and the reverse also holds.
        /// </summary>
        private double _MTH1;
        private double _MTH2;
        private double _MTH3;
        private double _MTH4;
        private double _NVCROUND;
        private string _ANNUALCODE;
        /// <summary>
        /// DateTime fields like this hold DateTime.MinValue until assigned. A check for "not set"
        /// therefore has to compare against MinValue, because a DateTime is never null.
        /// </summary>
        private DateTime _TRANSFER_DATE;
        /// <summary>
        /// Exposed through the MAIN_CODE1 property, whose name differs from this field's.
        /// </summary>
        private string _MAIN_CODE;
        private string _VARBONUS_CODE1;
        private string _VARBONUS_CODE2;
        /// <summary>
        /// These bool flags all start false. A caller that never sets one gets the false branch of
        /// any test on it.
        /// </summary>
        private bool _SET_FUNDS;
        private bool _SET_FUNDS_WITH_TRANSFER;                
        private bool _CPF_20_PERCENT;
        /// <summary>
        /// String-typed flags. They are null until assigned, so code testing them with Equals or a
        /// literal comparison must allow for null.
        /// </summary>
        private string _IS_CHG_FUND;
        private bool _bSkipProcess;
        private string _OTHER_USERID;
        private string _ENABLE_CFUND;
        private string _SALARYMODE;
        private double _NORMAL_OT10C;
        private double _NORMAL_OT15C;
        private double _NORMAL_OT20C;
        private bool _XMONTH_EMPLOYEE;
        private bool _IS_XMONTH;
        private bool _TORMENEX_ENABLED;
        private bool _XMONTH_ENABLED;
        private string _PRORATE_ALLW_FMLRX;
        private string _FESTIVE_DESC;
        private double _NYTDOWWAGE;
        private double _NCURRENTOWWAGE;
        private double _NYTDAWWAGE;
        private double _NCURRENTAWWAGE;
        private double _NCURRENT_ACTAWWAGE;
        private double _NCURRENT_ACTOWWAGE;
        /// <summary>
        /// Table reference exposed through dtEMPLOYEESTATUSLIST and shared with whoever assigns it.
        /// </summary>
        private DataTable _dtEMPLOYEESTATUSLIST;
        private double _NBONUS;
        private string _sEmpStatus;
        private string _sEmpStatusType;
        /// <summary>
        /// Exposed as ProcessedEmployees, not under its own name. It starts at 0, and the int would
        /// wrap past int.MaxValue in an unchecked context.
        /// </summary>
        private int iProcessedEmployees;
        /// <summary>
        /// Exposed as PROCESSTRANSFER; false until set.
        /// </summary>
        private bool bPROCESSTRANSFER;
        private string _BONUSRUNDATE;
        private double _EMPLOYERCPF;
        private double _VARBONUS1;
        private double _VARBONUS2;
        private double _NSERVICEDAY;

        private string _FWL1TOFWL2;
        private DateTime _FWLCHGDATE;
        private int _INOTPROCESSED;


        /// <summary>
        /// Null until the ErrMsg setter runs. While it stays null, ErrMsg hands out a throwaway
        /// list instead of this field.
        /// </summary>
        List<string> sErrMsg;





        /// <summary>
        /// _HIRED_DATE and _HIREDDATE are two distinct fields. Assigning one leaves the other at
        /// DateTime.MinValue.
        /// </summary>
        private DateTime _HIRED_DATE;
        private DateTime _TERMINATION_DATE;
        private DateTime _CONFIRM_ON_DATE;
        private DateTime _CONFIRM_DUE_DATE;
        /// <summary>
        /// Held as an int, so it defaults to 0 rather than to any calendar year.
        /// </summary>
        private int _CPFYEAR;
        private DateTime _HIREDDATE;
        private DateTime _PR_APPROVE_DATE;
        private string _FUND_LEVY;
        private string _PROCESSTYPE;
        private string _CPAYMENTMODE;
        private DateTime _FWL_TO_PR_DATE;
        private double _LAST2MTHSALARY;
        private bool _ISPRORATEALLOWANCE;


        /// <summary>
        /// Both start at TimeSpan.Zero and are exposed through TOTALCAL_OT and TOTALPRO_OT.
        /// </summary>
        private TimeSpan _TOTALCAL_OT, _TOTALPRO_OT;

        private double _SDFCEILING_AMOUNT;
        private double _SDFCEILING_PERCENT;
        private double _SDFMIN_AMOUNT;
        private int _BONUS_PAYMENT;
        private double _BONUS_AMT;
        private double _NBONUSWAGE;
        private string _SCODE;
        private string _PAY_GROUP;
        private string _DAYRATE_FMLR_CODE;
        private string _NPLRATE_FMLR_CODE;
        private string _PAY_TYPE;
        private DateTime _DOB;
        /// <summary>
        /// Three table references that are null until assigned. Nothing here builds their columns.
        /// </summary>
        private DataTable _PERFORMANCE;
        private DataTable _BONUSTRX;
        private DataTable _BONUSTABLE;
        private string _SCLDR_PRD_METHOD;
        private string _SVALUE;
        private string _SPAYPERIOD;
        private string _SNPVP;
        private string _CMAPFIELD;
        private string _BONUSCALC;
        /// <summary>
        /// Five checkbox flags plus _CHECKBOXCONFIRM, all false by default and independent of one
        /// another.
        /// </summary>
        private bool _SCHECKBOX1;
        private bool _SCHECKBOX2;
        private bool _SCHECKBOX3;
        private bool _SCHECKBOX4;
        private bool _SCHECKBOXHOSP;
        private bool _CHECKBOXCONFIRM;
        /// <summary>
        /// Integer settings defaulting to 0.
        /// </summary>
        private int _NCUTOFF;
        private int _NCUSTOM;
        private int _CORDERFIELD;
        /// <summary>
        /// Defaults to DateTime.MinValue, like the other dates.
        /// </summary>
        private DateTime _BONUSEFFECTIVEDATE;
        private string _IS_PREMIUM_GRP;
        private string _RESTDAY_OT;
        private string _RESTDAY_FUND;
        private string _RESTDAY_NPL;


        private double _FREQUENCY;
        private string _LINK_LEAVE;
        private string _LINK_CLAIM;
        private string _CODE5;

        private string _RENEWAL;
        private string _CODE10;
        private double _BONUS_HRSWRKPERDAY;
        private double _MTH_DAY;
        private string _DEDUCT_FUND;
        private string _FLAG;
        private string _RBONUSMETHOD;
        /// <summary>
        /// Ten leave-related doubles, each paired one to one with a public property of the same
        /// name without the underscore. Day and hour values are stored separately, and nothing
        /// converts one into the other.
        /// </summary>
        private double _LVXOHOUR;
        private double _LVXODAY;
        private double _LVXDAY;
        private double _LVXHOUR;
        private double _LVCHOUR;
        private double _LVLHOUR;
        private double _LVDAY;
        private double _LVHOUR;
        private double _LVCDAY;
        private double _LVLDAY;
        private string _CLEAVE_CODE;
        private bool _AUTO_RELEASE;
        private string _ISENCRYPT;

        /// <summary>
        /// String setting and table reference; both null until assigned.
        /// </summary>
        private string _NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL;
        private DataTable _NPL_TABLE;

        /// <summary>
        /// The array and both lists have no initializers, so each is null. Calling Add on bppList
        /// or otAlwList before a list is assigned throws NullReferenceException.
        /// </summary>
        string[] PayTransUseFrequecny;
        List<BackPayParameter> bppList;
        List<OTAllowance> otAlwList;
        /// <summary>
        /// Fields with double-underscore names, null until assigned. No property exposes them.
        /// </summary>
        string __CUSTOMID6;
        string __IsOverwriteRecurringAllowance;

        #endregion

        #region Property
        /// <summary>
        /// MTH1 to MTH4 are straight pass-throughs to _MTH1 to _MTH4 and default to 0.
        /// </summary>
        public double MTH1
        {
            get
            {
                return _MTH1;
            }
            set
            {
                _MTH1 = value;
            }
        }

        public double MTH2
        {
            get
            {
                return _MTH2;
            }
            set
            {
                _MTH2 = value;
            }
        }

        public double MTH3
        {
            get
            {
                return _MTH3;
            }
            set
            {
                _MTH3 = value;
            }
        }

        public double MTH4
        {
            get
            {
                return _MTH4;
            }
            set
            {
                _MTH4 = value;
            }
        }

        /// <summary>
        /// Stores the value as given. Nothing in the property rounds, even though other code may
        /// use it for rounding.
        /// </summary>
        public double NVCROUND
        {
            get
            {
                return _NVCROUND;
            }
            set
            {
                _NVCROUND = value;
            }
        }

        public string ANNUALCODE
        {
            get
            {
                return _ANNUALCODE;
            }
            set
            {
                _ANNUALCODE = value;
            }
        }

        public DateTime TRANSFER_DATE
        {
            get
            {
                return _TRANSFER_DATE;
            }
            set
            {
                _TRANSFER_DATE = value;
            }
        }

        /// <summary>
        /// Reads and writes _MAIN_CODE, so code that refers to the field and code that uses the
        /// property MAIN_CODE1 see the same value.
        /// </summary>
        public string MAIN_CODE1
        {
            get
            {
                return _MAIN_CODE;
            }
            set
            {
                _MAIN_CODE = value;
            }
        }

        public string VARBONUS_CODE1
        {
            get
            {
                return _VARBONUS_CODE1;
            }
            set
            {
                _VARBONUS_CODE1 = value;
            }
        }

        public string VARBONUS_CODE2
        {
            get
            {
                return _VARBONUS_CODE2;
            }
            set
            {
                _VARBONUS_CODE2 = value;
            }
        }

        /// <summary>
        /// SET_FUNDS and SET_FUNDS_WITH_TRANSFER are independent flags. Setting one does not change
        /// the other.
        /// </summary>
        public bool SET_FUNDS
        {
            get
            {
                return _SET_FUNDS;
            }
            set
            {
                _SET_FUNDS = value;
            }
        }

        public bool SET_FUNDS_WITH_TRANSFER
        {
            get
            {
                return _SET_FUNDS_WITH_TRANSFER;
            }
            set
            {
                _SET_FUNDS_WITH_TRANSFER = value;
            }
        }

        public bool CPF_20_PERCENT
        {
            get
            {
                return _CPF_20_PERCENT;
            }
            set
            {
                _CPF_20_PERCENT = value;
            }
        }

        public string IS_CHG_FUND
        {
            get
            {
                return _IS_CHG_FUND;
            }
            set
            {
                _IS_CHG_FUND = value;
            }
        }

        /// <summary>
        /// Public property whose name begins with a lower-case b, wrapping _bSkipProcess; false
        /// until set.
        /// </summary>
        public bool bSkipProcess
        {
            get
            {
                return _bSkipProcess;
            }
            set
            {
                _bSkipProcess = value;
            }
        }

        public string OTHER_USERID
        {
            get
            {
                return _OTHER_USERID;
            }
            set
            {
                _OTHER_USERID = value;
            }
        }

        public string ENABLE_CFUND
        {
            get
            {
                return _ENABLE_CFUND;
            }
            set
            {
                _ENABLE_CFUND = value;
            }
        }

        public string SALARYMODE
        {
            get
            {
                return _SALARYMODE;
            }
            set
            {
                _SALARYMODE = value;
            }
        }

        /// <summary>
        /// Three separate doubles with no relation enforced between them. For example, NORMAL_OT15C
        /// can be set lower than NORMAL_OT10C.
        /// </summary>
        public double NORMAL_OT10C
        {
            get
            {
                return _NORMAL_OT10C;
            }
            set
            {
                _NORMAL_OT10C = value;
            }
        }

        public double NORMAL_OT15C
        {
            get
            {
                return _NORMAL_OT15C;
            }
            set
            {
                _NORMAL_OT15C = value;
            }
        }

        public double NORMAL_OT20C
        {
            get
            {
                return _NORMAL_OT20C;
            }
            set
            {
                _NORMAL_OT20C = value;
            }
        }

        /// <summary>
        /// XMONTH_EMPLOYEE, IS_XMONTH and XMONTH_ENABLED are three unrelated fields. Setting any
        /// one of them leaves the others as they were.
        /// </summary>
        public bool XMONTH_EMPLOYEE
        {
            get
            {
                return _XMONTH_EMPLOYEE;
            }
            set
            {
                _XMONTH_EMPLOYEE = value;
            }
        }

        public bool IS_XMONTH
        {
            get
            {
                return _IS_XMONTH;
            }
            set
            {
                _IS_XMONTH = value;
            }
        }

        public bool TORMENEX_ENABLED
        {
            get
            {
                return _TORMENEX_ENABLED;
            }
            set
            {
                _TORMENEX_ENABLED = value;
            }
        }

        public bool XMONTH_ENABLED
        {
            get
            {
                return _XMONTH_ENABLED;
            }
            set
            {
                _XMONTH_ENABLED = value;
            }
        }

        /// <summary>
        /// String pass-through that is null by default; no parsing is done on assignment.
        /// </summary>
        public string PRORATE_ALLW_FMLRX
        {
            get
            {
                return _PRORATE_ALLW_FMLRX;
            }
            set
            {
                _PRORATE_ALLW_FMLRX = value;
            }
        }

        public string FESTIVE_DESC
        {
            get
            {
                return _FESTIVE_DESC;
            }
            set
            {
                _FESTIVE_DESC = value;
            }
        }

        /// <summary>
        /// Year-to-date and current wage figures kept side by side as plain doubles. The setters do
        /// not add one into another, so any total has to be computed by the code that uses them.
        /// </summary>
        public double NYTDOWWAGE
        {
            get
            {
                return _NYTDOWWAGE;
            }
            set
            {
                _NYTDOWWAGE = value;
            }
        }

        public double NCURRENTOWWAGE
        {
            get
            {
                return _NCURRENTOWWAGE;
            }
            set
            {
                _NCURRENTOWWAGE = value;
            }
        }

        public double NYTDAWWAGE
        {
            get
            {
                return _NYTDAWWAGE;
            }
            set
            {
                _NYTDAWWAGE = value;
            }
        }

        public double NCURRENTAWWAGE
        {
            get
            {
                return _NCURRENTAWWAGE;
            }
            set
            {
                _NCURRENTAWWAGE = value;
            }
        }

        /// <summary>
        /// The ACT variants are separate fields from NCURRENTAWWAGE and NCURRENTOWWAGE, and can
        /// hold different values at the same time.
        /// </summary>
        public double NCURRENT_ACTAWWAGE
        {
            get
            {
                return _NCURRENT_ACTAWWAGE;
            }
            set
            {
                _NCURRENT_ACTAWWAGE = value;
            }
        }

        public double NCURRENT_ACTOWWAGE
        {
            get
            {
                return _NCURRENT_ACTOWWAGE;
            }
            set
            {
                _NCURRENT_ACTOWWAGE = value;
            }
        }

        public DataTable dtEMPLOYEESTATUSLIST
        {
            get
            {
                return _dtEMPLOYEESTATUSLIST;
            }
            set
            {
                _dtEMPLOYEESTATUSLIST = value;
            }
        }

        public double NBONUS
        {
            get
            {
                return _NBONUS;
            }
            set
            {
                _NBONUS = value;
            }
        }

        public string sEmpStatus
        {
            get
            {
                return _sEmpStatus;
            }
            set
            {
                _sEmpStatus = value;
            }
        }

        public string sEmpStatusType
        {
            get
            {
                return _sEmpStatusType;
            }
            set
            {
                _sEmpStatusType = value;
            }
        }

        /// <summary>
        /// Public name for iProcessedEmployees. Reading and writing go straight to that field.
        /// </summary>
        public int ProcessedEmployees
        {
            get
            {
                return iProcessedEmployees;
            }
            set
            {
                iProcessedEmployees = value;
            }
        }

        public bool PROCESSTRANSFER
        {
            get
            {
                return bPROCESSTRANSFER;
            }
            set
            {
                bPROCESSTRANSFER = value;
            }
        }

        /// <summary>
        /// When sErrMsg is null, the getter builds a new empty list on each read and does not store
        /// it. ErrMsg.Add("x") then leaves sErrMsg null and the message is lost, while after ErrMsg
        /// = new List&lt;string&gt;() the same Add is kept. The setter stores the given list
        /// itself, so the caller and this instance share it.
        /// </summary>
        public List<string> ErrMsg
        {
            get
            {
                return sErrMsg != null ? sErrMsg : new List<string>();
            }
            set
            {
                sErrMsg = value;
            }
        }

        /// <summary>
        /// Pass-through to _BUNIONCODE with no transformation.
        /// </summary>
        public string BUNIONCODE
        {
            get
            {
                return _BUNIONCODE;
            }

            set
            {
                _BUNIONCODE = value;
            }
        }

        /// <summary>
        /// Pass-through int property; the setter accepts any value.
        /// </summary>
        public int PROCESSEDONETIME
        {
            get
            {
                return _PROCESSEDONETIME;
            }

            set
            {
                _PROCESSEDONETIME = value;
            }
        }

        /// <summary>
        /// TimeSpan is a value type, so reading returns a copy. To add time, assign back, for
        /// example TOTALCAL_OT = TOTALCAL_OT + TimeSpan.FromMinutes(30), which turns 1:00 into
        /// 1:30.
        /// </summary>
        public TimeSpan TOTALCAL_OT
        {
            get
            {
                return _TOTALCAL_OT;
            }

            set
            {
                _TOTALCAL_OT = value;
            }
        }

        /// <summary>
        /// Same rules as TOTALCAL_OT, but stored in its own field, so the two totals never affect
        /// each other.
        /// </summary>
        public TimeSpan TOTALPRO_OT
        {
            get
            {
                return _TOTALPRO_OT;
            }

            set
            {
                _TOTALPRO_OT = value;
            }
        }
        
        /// <summary>
        /// String pass-through, null until set.
        /// </summary>
        public string CODE10
        {
            get
            {
                return _CODE10;
            }
            set
            {
                _CODE10 = value;
            }
        }
        /// <summary>
        /// Pass-through to _EMPLOYER_CPF_REF; the value is stored as given.
        /// </summary>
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
        /// <summary>
        /// Doubles with no range check, so zero and negative values are stored unchanged. Any code
        /// that divides by them must guard against zero itself.
        /// </summary>
        public double BONUS_HRSWRKPERDAY
        {
            get
            {
                return _BONUS_HRSWRKPERDAY;
            }
            set
            {
                _BONUS_HRSWRKPERDAY = value;
            }
        }
        public double MTH_DAY
        {
            get
            {
                return _MTH_DAY;
            }
            set
            {
                _MTH_DAY = value;
            }
        }

        /// <summary>
        /// DEDUCT_FUND and FLAG store strings as given, with no trimming or case change.
        /// </summary>
        public string DEDUCT_FUND
        {
            get
            {
                return _DEDUCT_FUND;
            }
            set
            {
                _DEDUCT_FUND = value;
            }
        }

        public string FLAG
        {
            get
            {
                return _FLAG;
            }
            set
            {
                _FLAG = value;
            }
        }
        public string RBONUSMETHOD
        {
            get
            {
                return _RBONUSMETHOD;
            }
            set
            {
                _RBONUSMETHOD = value;
            }
        }
        /// <summary>
        /// The LV properties are one-to-one pass-throughs. Setting LVDAY does not update LVHOUR or
        /// any of the C, L, X or XO variants.
        /// </summary>
        public double LVXOHOUR
        {
            get
            {
                return _LVXOHOUR;
            }
            set
            {
                _LVXOHOUR = value;
            }
        }
        public double LVXODAY
        {
            get
            {
                return _LVXODAY;
            }
            set
            {
                _LVXODAY = value;
            }
        }
        public double LVXDAY
        {
            get
            {
                return _LVXDAY;
            }
            set
            {
                _LVXDAY = value;
            }
        }
        public double LVXHOUR
        {
            get
            {
                return _LVXHOUR;
            }
            set
            {
                _LVXHOUR = value;
            }
        }
        public double LVCHOUR
        {
            get
            {
                return _LVCHOUR;
            }
            set
            {
                _LVCHOUR = value;
            }
        }
        public double LVLHOUR
        {
            get
            {
                return _LVLHOUR;
            }
            set
            {
                _LVLHOUR = value;
            }
        }
        public double LVDAY
        {
            get
            {
                return _LVDAY;
            }
            set
            {
                _LVDAY = value;
            }
        }
        public double LVHOUR
        {
            get
            {
                return _LVHOUR;
            }
            set
            {
                _LVHOUR = value;
            }
        }
        public double LVCDAY
        {
            get
            {
                return _LVCDAY;
            }
            set
            {
                _LVCDAY = value;
            }
        }
        public double LVLDAY
        {
            get
            {
                return _LVLDAY;
            }
            set
            {
                _LVLDAY = value;
            }
        }
        /// <summary>
        /// Bool pass-through; it reads false until set.
        /// </summary>
        public bool IS_USE_EMPLOYEE_WORKINGHOURS
        {
            get
            {
                return _IS_USE_EMPLOYEE_WORKINGHOURS;
            }
            set
            {
                _IS_USE_EMPLOYEE_WORKINGHOURS = value;
            }
        }
        /// <summary>
        /// Double pass-through; the amount is kept unrounded.
        /// </summary>
        public double FIX_ALLOWANCE_SUBNPLAMT
        {
            get
            {
                return _FIX_ALLOWANCE_SUBNPLAMT;
            }
            set
            {
                _FIX_ALLOWANCE_SUBNPLAMT = value;
            }
        }
        public string CLEAVE_CODE
        {
            get
            {
                return _CLEAVE_CODE;
            }
            set
            {
                _CLEAVE_CODE = value;
            }
        }
        /// <summary>
        /// Independent bool flags, each wrapping one field with no side effects.
        /// </summary>
        public bool IS_CUSTOM_COMPANY_OT_CAPPING
        {
            get
            {
                return _IS_CUSTOM_COMPANY_OT_CAPPING;
            }
            set
            {
                _IS_CUSTOM_COMPANY_OT_CAPPING = value;
            }
        }
        public bool FULL_CASUAL_PAYROLL
        {
            get
            {
                return _FULL_CASUAL_PAYROLL;
            }
            set
            {
                _FULL_CASUAL_PAYROLL = value;
            }
        }

        public bool KEEP_USER_NPL
        {
            get
            {
                return _KEEP_USER_NPL;
            }
            set
            {
                _KEEP_USER_NPL = value;
            }
        }
        public string RENEWAL
        {
            get
            {
                return _RENEWAL;
            }
            set
            {
                _RENEWAL = value;
            }
        }
        /// <summary>
        /// The value is kept as text, not as a DateTime, and the setter does not parse it. Any date
        /// conversion and its failure handling belong to the code that reads it.
        /// </summary>
        public string BONUSRUNDATE
        {
            get
            {
                return _BONUSRUNDATE;
            }

            set
            {
                _BONUSRUNDATE = value;
            }
        }

        /// <summary>
        /// Double pass-through, so part days such as 0.5 are kept.
        /// </summary>
        public double NSERVICEDAY
        {
            get
            {
                return _NSERVICEDAY;
            }

            set
            {
                _NSERVICEDAY = value;
            }
        }

        /// <summary>
        /// VARBONUS1 and VARBONUS2 hold amounts, which is separate from the VARBONUS_CODE1 and
        /// VARBONUS_CODE2 strings.
        /// </summary>
        public double VARBONUS1
        {
            get
            {
                return _VARBONUS1;
            }

            set
            {
                _VARBONUS1 = value;
            }
        }

        public double VARBONUS2
        {
            get
            {
                return _VARBONUS2;
            }

            set
            {
                _VARBONUS2 = value;
            }
        }

        /// <summary>
        /// Double pass-through that defaults to 0.
        /// </summary>
        public double EMPLOYERCPF
        {
            get
            {
                return _EMPLOYERCPF;
            }

            set
            {
                _EMPLOYERCPF = value;
            }
        }

        /// <summary>
        /// Int pass-through for a count, starting at 0.
        /// </summary>
        public int INOTPROCESSED
        {
            get
            {
                return _INOTPROCESSED;
            }

            set
            {
                _INOTPROCESSED = value;
            }
        }

        /// <summary>
        /// String pass-through that is null until assigned.
        /// </summary>
        public string FWL1TOFWL2
        {
            get
            {
                return _FWL1TOFWL2;
            }

            set
            {
                _FWL1TOFWL2 = value;
            }
        }

        /// <summary>
        /// Defaults to DateTime.MinValue, so a date never assigned can't be told apart from a real
        /// MinValue.
        /// </summary>
        public DateTime FWLCHGDATE
        {
            get
            {
                return _FWLCHGDATE;
            }

            set
            {
                _FWLCHGDATE = value;
            }
        }
        #endregion



        #region NonGettableProperties


        /// <summary>
        /// Read-only and recomputed on every read, with no cached copy. It returns only 'T' or 'F':
        /// for example, TRIAL_RUN = true gives 'T', and the default false gives 'F'.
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
        /// Changing this flag changes TRIAL_RAN on the very next read, because TRIAL_RAN derives
        /// its character from this getter each time.
        /// </summary>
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

        #endregion


    }

}
