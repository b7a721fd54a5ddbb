/*
 * Declares the per-instance state of a payroll computation object and exposes most of it through
 * get/set properties. It holds references to the calculation components, pairs of START/END
 * timestamps with matching TimeSpan totals, and a large set of employee, period, wage, leave and
 * company values. Every property shown passes straight through to one backing field, except
 * ErrMsg, which substitutes an empty list for null. There are no methods here, so no call order is
 * enforced. All values live on the instance and persist until overwritten, so code that reuses one
 * instance sees whatever the last assignment left behind.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.PayrollCore.Connection;
using Advantage.Data.Provider;
using System.Collections.Generic;
using Lorrerex.PayrollScript;
using Lorrerex.PayrollScript.Core;
using Lorrerex.PayrollCore.Lib;
using System.Data;
using Lorrerex.PayrollCore.DataAccess;

namespace Lorrerex.PayrollCore.Core
{
    public partial class INDO_MAIN
    {
        /// <summary>
        /// Protected, so this class and derived classes can reach it. It has no initializer, so it
        /// holds null until assigned, and any member call through it before then throws
        /// NullReferenceException.
        /// </summary>
        protected SCRIPT_MAIN SM;
        /// <summary>
        /// A public field rather than a property, so callers read and write it directly with no
        /// checks. It starts at 0 on each new instance.
        /// </summary>
        public int ROWCOUNT;

        /// <summary>
        /// None of the component references from here through Shift has an initializer, so each
        /// holds null until code assigns it. Calling a member through one of them before that
        /// throws NullReferenceException.
        /// </summary>
        myDBConnect           DBCONNECT;
        INITIALIZATIONS       Init;
        VALIDATIONS           Validation;
        FIXEDALLOWANCE        Fixed;
        OVERTIME              OT;
        LEAVES                AllLeaves;
        PRORATEDALLOWANCE     ProAllow;
        GROSSRATEPAY          GRP;
        BONUS_SPECIAL      Bonus_Special;
        RESTDAY               Restday;
        SHIFT                 Shift;
        /// <summary>
        /// Writing null here gives the same value the field would have by default, so the
        /// assignment changes nothing at runtime.
        /// </summary>
        NSP                   Nsp = null;

        /// <summary>
        /// The stamps are declared as START/END pairs, one pair per stage. Each stamp defaults to
        /// DateTime.MinValue. Subtracting a START from its END gives a TimeSpan: START 08:00:00.000
        /// and END 08:00:03.250 give 3.25 seconds. If only END has been set, the difference spans
        /// back to year 1 and produces a very large span.
        /// </summary>
        DateTime EXECUTIONSTART, EXECUTIONEND, INITIALIZATIONSTART, INITIALIZATIONEND, BASICSTART, BASICEND, CPFSTART, CPFEND, GRPSTART, GRPEND, LEAVESTART, LEAVEEND,
            PROALLOWSTART, PROALLOWEND, FIXALLOWSTART, FIXALLOWEND, SHIFTSTART, SHIFTEND, OTSTART, OTEND, CALCNPLOTGRPSTART, CALCNPLOTGRPEND,
            B4PAYTRXSTART, B4PAYTRXEND, TESTSTART, TESTEND, CLEANSTART, CLEANEND, RESTSTART, RESTEND;

        /// <summary>
        /// Holds a DataTable reference and is null until assigned, so reading Rows before
        /// assignment throws.
        /// </summary>
        DataTable COMPANYOTTABLE;
        #region -Library-
        /// <summary>
        /// Field initializers run for every new INDO_MAIN before any constructor body. Each
        /// instance therefore gets its own Library, and lib is non-null from construction unless
        /// reassigned.
        /// </summary>
        Library lib = new Library();

        #endregion

        #region -Computation-
        /// <summary>
        /// Created by a field initializer like lib, so each instance has its own COMPUTATIONS
        /// object ready before any constructor code runs.
        /// </summary>
        COMPUTATIONS Com= new COMPUTATIONS();
        #endregion
        #region -Common-
        /// <summary>
        /// Has no initializer, so it stays null until assigned.
        /// </summary>
        _P_DTRXAW AllowTrxGlobal_Obj;
        #endregion

        #region -DECLARE ARRAY-
        /// <summary>
        /// A rectangular two-dimensional array that is null until allocated. Both dimensions are
        /// fixed when it is created; GetLength(0) and GetLength(1) return them, and an index
        /// outside either throws IndexOutOfRangeException.
        /// </summary>
        double[,] TArrays;
        #endregion

        #region -EMPLOYEE VARIABLE-
        /// <summary>
        /// A double that starts at 0.0 until set.
        /// </summary>
        double OT_10_TORMENEX;
        /// <summary>
        /// Both strings start as null, not empty. Testing them with string.IsNullOrEmpty treats
        /// "never set" and "set to empty" alike, while == "" does not match null.
        /// </summary>
        string GLOBAL_ADJ_INDICATOR_BANK_ID, GLOBAL_ADJ_INDICATOR_BANK_AC_NO;
        #endregion

        #region -NEW SCRIPT-

        #endregion


        #region -FESTIVAL-
        /// <summary>
        /// The festival backing fields declared here default to null for the string and DataTable
        /// and to 0.0 for the doubles.
        /// </summary>
        string _EXPATRIATE;
        double _FESTIVAL_MTH1;
        double _FESTIVAL_MTH2;
        double _FESTIVAL_MTH3;
        double _FESTIVAL_MTH4;
        /// <summary>
        /// Stores a reference only; DTFESTIVAL hands out this same object.
        /// </summary>
        DataTable _DTFESTIVAL;
        /// <summary>
        /// A plain pass-through with no trimming or validation. Assigning null stores null, and the
        /// getter then returns null.
        /// </summary>
        public string EXPATRIATE
        {
            get
            {
                return _EXPATRIATE;
            }
            set
            {
                _EXPATRIATE = value;
            }
        }
        /// <summary>
        /// Like the other FESTIVAL_ values, this is read and written with no range check, so
        /// negative amounts are stored as given.
        /// </summary>
        public double FESTIVAL_NACCUM
        {
            get
            {
                return _FESTIVAL_NACCUM;
            }
            set
            {
                _FESTIVAL_NACCUM = value;
            }
        }
        public double FESTIVAL_NVALUEADV
        {
            get
            {
                return _FESTIVAL_NVALUEADV;
            }
            set
            {
                _FESTIVAL_NVALUEADV = value;
            }
        }
        public double FESTIVAL_NAMT
        {
            get
            {
                return _FESTIVAL_NAMT;
            }
            set
            {
                _FESTIVAL_NAMT = value;
            }
        }
        public double FESTIVAL_NADVANCE
        {
            get
            {
                return _FESTIVAL_NADVANCE;
            }
            set
            {
                _FESTIVAL_NADVANCE = value;
            }
        }
        public double FESTIVAL_NVALUE
        {
            get
            {
                return _FESTIVAL_NVALUE;
            }
            set
            {
                _FESTIVAL_NVALUE = value;
            }
        }
        /// <summary>
        /// FESTIVAL_MTH1 to FESTIVAL_MTH4 read the four _FESTIVAL_MTH fields declared above. They
        /// are separate from MTH1 to MTH4 in the miscellaneous region, and writing one set leaves
        /// the other unchanged.
        /// </summary>
        public double FESTIVAL_MTH1
        {
            get
            {
                return _FESTIVAL_MTH1;
            }
            set
            {
                _FESTIVAL_MTH1 = value;
            }
        }
        public double FESTIVAL_MTH2
        {
            get
            {
                return _FESTIVAL_MTH2;
            }
            set
            {
                _FESTIVAL_MTH2 = value;
            }
        }
        public double FESTIVAL_MTH3
        {
            get
            {
                return _FESTIVAL_MTH3;
            }
            set
            {
                _FESTIVAL_MTH3 = value;
            }
        }
        public double FESTIVAL_MTH4
        {
            get
            {
                return _FESTIVAL_MTH4;
            }
            set
            {
                _FESTIVAL_MTH4 = value;
            }
        }
        /// <summary>
        /// FESTIVAL_NADVMTH, FESTIVAL_NADVYEAR and FESTIVAL_NFREQUENCY are ints that start at 0.
        /// Assigning a double needs an explicit cast, which truncates toward zero, so 3.9 is stored
        /// as 3.
        /// </summary>
        public int FESTIVAL_NADVMTH
        {
            get
            {
                return _FESTIVAL_NADVMTH;
            }
            set
            {
                _FESTIVAL_NADVMTH = value;
            }
        }
        public int FESTIVAL_NADVYEAR
        {
            get
            {
                return _FESTIVAL_NADVYEAR;
            }
            set
            {
                _FESTIVAL_NADVYEAR = value;
            }
        }
        public int FESTIVAL_NFREQUENCY
        {
            get
            {
                return _FESTIVAL_NFREQUENCY;
            }
            set
            {
                _FESTIVAL_NFREQUENCY = value;
            }
        }
        /// <summary>
        /// A string value, unlike the double FESTIVAL_NVALUE, so the two can hold unrelated data
        /// and are not converted into one another here.
        /// </summary>
        public string FESTIVAL_CVALUE
        {
            get
            {
                return _FESTIVAL_CVALUE;
            }
            set
            {
                _FESTIVAL_CVALUE = value;
            }
        }
        /// <summary>
        /// Returns the stored DataTable itself, not a copy. Rows a caller adds or edits through the
        /// returned table change this instance's table too, and assigning replaces the reference
        /// for all later readers.
        /// </summary>
        public DataTable DTFESTIVAL
        {
            get
            {
                return _DTFESTIVAL;
            }
            set
            {
                _DTFESTIVAL = value;
            }
        }
        #endregion


        #region -MISCELLANUEOUS-
        /// <summary>
        /// The miscellaneous backing fields start as null strings, 0.0 doubles and
        /// DateTime.MinValue for the date.
        /// </summary>
        string _BENEFIT_SCHEME;
        double _MTH1;
        double _MTH2;
        double _MTH3;
        double _MTH4;
        double _NVCROUND;
        string _ANNUALCODE;
        /// <summary>
        /// A non-nullable DateTime. A never-set value reads back as DateTime.MinValue, and
        /// comparing against that is how it can be told apart from a real date.
        /// </summary>
        DateTime _TRANSFER_DATE;
        string _MAIN_CODE;
        string _VARBONUS_CODE1;
        string _VARBONUS_CODE2;
        /// <summary>
        /// A string pass-through with no validation; null is stored as null.
        /// </summary>
        public string BENEFIT_SCHEME
        {
            get
            {
                return _BENEFIT_SCHEME;
            }
            set
            {
                _BENEFIT_SCHEME = value;
            }
        }
        /// <summary>
        /// MTH1 to MTH4 wrap _MTH1 to _MTH4, not the festival month fields, even though the names
        /// are similar.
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
        /// A double pass-through. Nothing here rounds the values passed through it; it just stores
        /// what it is given.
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
        /// <summary>
        /// Because the property is a non-nullable DateTime, it cannot report "no date" except
        /// through DateTime.MinValue.
        /// </summary>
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
        /// The property name ends in 1 but it reads and writes _MAIN_CODE. Search for both names
        /// when tracing this value.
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
        /// <summary>
        /// VARBONUS_CODE1 and VARBONUS_CODE2 are strings, while VARBONUS1 and VARBONUS2 further
        /// down are doubles backed by different fields. Setting a code does not set an amount.
        /// </summary>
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
        #endregion

        #region -NOT FOR EACH RUN-
        /// <summary>
        /// The bool fields start false, the strings null and the numbers 0. Nothing in these
        /// declarations resets them between uses of the same instance.
        /// </summary>
        bool _SET_FUNDS;
        bool _CPF_20_PERCENT;
        string _IS_CHG_FUND;
        bool _bSkipProcess;
        /// <summary>
        /// Typed by the System.Data interfaces rather than a provider class, so a connection or
        /// transaction from any ADO.NET provider, including the imported SqlClient and Advantage
        /// providers, fits in these fields.
        /// </summary>
        IDbTransaction _TRANSACTIONS;
        IDbConnection _CONNECTIONS;
        string _OTHER_USERID;
        string _ENABLE_CFUND;
        string _SALARYMODE;
        double _NORMAL_OT10C;
        double _NORMAL_OT15C;
        double _NORMAL_OT20C;
        bool _XMONTH_EMPLOYEE;
        bool _IS_XMONTH;
        bool _XMONTH_ENABLED;
        string _PRORATE_ALLW_FMLRX;
        double _NYTDOWWAGE;
        double _NCURRENTOWWAGE;
        double _NYTDAWWAGE;
        double _NCURRENTAWWAGE;
        double _NCURRENT_ACTAWWAGE;
        double _NCURRENT_ACTOWWAGE;
        /// <summary>
        /// Holds a DataTable reference exposed unchanged by dtEMPLOYEESTATUSLIST.
        /// </summary>
        DataTable _dtEMPLOYEESTATUSLIST;//DataTable
        double _NBONUS;
        string _sEmpStatus;
        string _sEmpStatusType;
        /// <summary>
        /// Exposed through ProcessedEmployees, and bPROCESSTRANSFER through PROCESSTRANSFER. Their
        /// names do not follow the underscore pattern of the other backing fields.
        /// </summary>
        int iProcessedEmployees;
        bool bPROCESSTRANSFER;
        string _BONUSRUNDATE;
        double _EMPLOYERCPF;
        double _VARBONUS1;
        double _VARBONUS2;
        double _NSERVICEDAY;
        string _FWL1TOFWL2;
        DateTime _FWLCHGDATE;
        int _INOTPROCESSED;
        /// <summary>
        /// Exposed through TRIAL_RUN, and defaults to false.
        /// </summary>
        bool _TRIAL_RUN;
        /// <summary>
        /// An int that starts at 0. Dividing a yearly amount by it while it is 0 would give integer
        /// DivideByZeroException or a double Infinity, depending on operand types.
        /// </summary>
        int _NMONTHPERYEAR;
        double _NACTSALARY;
        double _BASEOTPREVIOUSSALARY;
        
        double _NCPFAWCAP;
        string _LOCAL_CURR_CODE;
        double _NEXRATE;
        bool _ISSHOWMESSAGE;
        string _IS_MALAYSIA_PAYROLL;
        string _COUNTRY;
        int _ERRORCOUNT;
        string _EMPLOYEERESULTS;
        /// <summary>
        /// Null until the ErrMsg setter stores a list. The ErrMsg getter depends on that null
        /// state.
        /// </summary>
        List<string> sErrMsg;

        #region -PROPERTIES-
        /// <summary>
        /// A string pass-through; the getter returns whatever was last assigned, or null.
        /// </summary>
        public string LOGIN_USER
        {
            get
            {
                return _LOGIN_USER;
            }
            set
            {
                _LOGIN_USER = value;
            }
        }

        /// <summary>
        /// Protected, unlike most properties here, so only this class and derived classes can read
        /// or change the rate.
        /// </summary>
        protected double EXCHANGE_RATE
        {
            get
            {
                return _EXCHANGE_RATE;
            }
            set
            {
                _EXCHANGE_RATE = value;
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
        /// A bool pass-through that defaults to false.
        /// </summary>
        public bool IS_PROCESS
        {
            get
            {
                return _IS_PROCESS;
            }
            set
            {
                _IS_PROCESS = value;
            }
        }
        #endregion
        /// <summary>
        /// The property name matches its backing field minus the leading underscore. Inside the
        /// class, a typo between bSkipProcess and _bSkipProcess silently switches between the
        /// property and the field.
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
        /// <summary>
        /// A double pass-through with no range check.
        /// </summary>
        public double DAYS_PER_USER
        {
            get
            {
                return _DAYS_PER_USER;
            }
            set
            {
                _DAYS_PER_USER = value;
            }
        }

        /// <summary>
        /// A string flag, while CPF_20_PERCENT and SET_FUNDS below are bools. Tests on it must
        /// compare string contents, and a null value matches no literal.
        /// </summary>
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

        /// <summary>
        /// Also stored as a string rather than a bool, so it follows the same null and exact-match
        /// rules as IS_CHG_FUND.
        /// </summary>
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
        /// NORMAL_OT10C, NORMAL_OT15C and NORMAL_OT20C are independent doubles that start at 0.0.
        /// Setting one does not change the others.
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
        /// XMONTH_EMPLOYEE, IS_XMONTH and XMONTH_ENABLED are three separate bools. Nothing here
        /// keeps them consistent, so any combination of true and false can be stored.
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

        /// <summary>
        /// A bool pass-through that defaults to false.
        /// </summary>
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
        /// Reads and writes _PRORATE_ALLW_FMLRX, not _PRORATE_ALLW_FMLR. The two similarly named
        /// fields hold separate values.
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
        /// The year-to-date and current ordinary and additional wage properties are six independent
        /// doubles. Assigning a current value does not add it to the year-to-date value; for
        /// example, setting NCURRENTOWWAGE to 500 leaves NYTDOWWAGE unchanged.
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
        /// NCURRENT_ACTAWWAGE and NCURRENT_ACTOWWAGE are stored apart from NCURRENTAWWAGE and
        /// NCURRENTOWWAGE, so the two pairs can differ.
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


        /// <summary>
        /// Returns the stored DataTable itself. Changes made through the returned reference are
        /// seen by every other reader of this instance.
        /// </summary>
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
        /// <summary>
        /// A double pass-through with no rounding.
        /// </summary>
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
        /// <summary>
        /// sEmpStatus and sEmpStatusType are separate strings that default to null.
        /// </summary>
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
        /// An int counter exposed for direct assignment. In the default unchecked context, adding
        /// past int.MaxValue wraps to a negative number.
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

        /// <summary>
        /// A bool pass-through over bPROCESSTRANSFER that defaults to false.
        /// </summary>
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
        /// Callers always get a non-null list back, but not always the stored one.
        /// </summary>
        public List<string> ErrMsg
        {
            get
            {
                // While nothing has been stored, each get builds a new empty list and does not
                // keep it. Items added to that returned list are not retained, and two gets return
                // different objects.
                if (sErrMsg == null)
                {
                    return new List<string>();
                }
                return sErrMsg;
            }
            set
            {
                // The value passed in is what ends up stored, so assigning null puts the field
                // back to null and later gets again hand out fresh empty lists.
                if (sErrMsg == null) { sErrMsg = new List<string>(); }
                sErrMsg = value;
            }
        }
        #endregion

        #region -ORIGINAL VARIABLE-
        /// <summary>
        /// A double that starts at 0.0 and has no property here, so only INDO_MAIN code can reach
        /// it.
        /// </summary>
        double _ORIGINALBASESALARY;//double
        #endregion

        #region -USER INFORMATION-
        /// <summary>
        /// The user-information strings all start as null and have no properties here, so only code
        /// in INDO_MAIN can read them.
        /// </summary>
        string _SVNAME;//string
        string _DBNAME;//string
        string _USERID;//string
        string _PASSWD;//string
        string _EMPCODE;//string
        string _EMPNAME;//string
        string _PERIOD;//string
        string _LASTPERIOD;//string
        string _CYCLE;//string
        string _EMPSTATUS;//string
        string _USERIDNUMBER;//string
        string _USERNAME;//string
        string _LVYEAR;//string
        string _COMPANYCODE;//string
        string _COMPANY;//string
        string _DEPARTMENT;//string
        string _COSTCENTER;
        string _CATEGORY;//string
        /// <summary>
        /// These doubles default to 0.0. Any rate derived by dividing by one of the per-day,
        /// per-week or per-month counts while it is still 0.0 yields Infinity or NaN rather than an
        /// exception.
        /// </summary>
        double _WORKDAYFIRSTHALF;//double
        double _WORKDAYSECONDHALF;//double
        double _INCREMENTAMT;//double
        double _CURRENTDAILYRATE;//double
        double _PREVIOUSDAILYRATE;//double
        double _CURRENTHOURLYRATE;//double
        double _PREVIOUSHOURLYRATE;//double
        double _DAILYRATE;//double
        double _HOURLYRATE;//double
        double _CPFWAGE;//double
        double _NONCPFWAGE;//double
        double _BASEPREVIOUSSALARY;//double
        double _BASESALARY;//double
        double _HRSWORKPERYEAR;//double
        double _HRSWORKPERDAY;//double
        double _DAYSWORKPERMONTH;//double
        double _DAYSWORKPERWEEK;//double
        double _DAYSPERMONTH;//double        
        double _WKDAYVALUE;//double
        double _NWKMONTH;// double
        double _LASTMTHNDAYS;//double
        double _NACCUMNVC;//double
        double _INCREMENT_OFFSET;//double
        double _MODIFYBASESALARY;//double
        double _NCPFWAGE;//double
        /// <summary>
        /// The four staff-type bools are independent. Nothing here ensures exactly one of them is
        /// true; all four start false.
        /// </summary>
        bool _ISMONTHLYSTAFF;
        bool _ISHOURLYSTAFF;
        bool _ISDAILYSTAFF;
        bool _ISSEMIMONTHLYSTAFF;
        /// <summary>
        /// _NMONTH and _NYEAR are ints that start at 0. new DateTime(_NYEAR, _NMONTH, 1) would
        /// throw ArgumentOutOfRangeException until both hold valid values.
        /// </summary>
        int _NMONTH;
        int _NYEAR;
        string _CTYPE;
        /// <summary>
        /// The period and payment dates default to DateTime.MinValue until set.
        /// </summary>
        DateTime _PERIODSTARTDATE;//DateTime
        DateTime _PERIODMIDDATE;//DateTime
        DateTime _PERIODENDDATE;//DateTime
        DateTime _PROGRESSIONDATE;//DateTime
        DateTime _PAYMENTDATE;//DateTime
        /// <summary>
        /// A DataTable reference that is null until assigned.
        /// </summary>
        DataTable _BASICTABLE;//DataTable

        DateTime _HIRED_DATE;
        DateTime _TERMINATION_DATE;
        DateTime _CONFIRM_ON_DATE;
        DateTime _CONFIRM_DUE_DATE;

        double _TOTALALLOWSUBJ_TOOT;
        double _TOTALSHIFTSUBJ_TOOT;
        double _TOTALRDSUBJ_TOOT;
        double _ALLOWANCESUBNPL;
        double _ALLOWANCESUBGRP;
        string _SERVICE_CODE;
        double _TOTAL_SERVAMT;
        double _NUNIONWAGE;
        double _NALLOWWAGE;
        bool _ISGROSS;
        double _NTOTALCPFALLW;

        double _NBONUSUNIONWAGE;

        bool _ISCPF;

        double _NMSOWAGE;
        double _CPFORDWAGE;
        double _CPFAWWAGE;
        double _NTSDFWAGE;

        /// <summary>
        /// _OTADJUSTMENT is an int and _NOTADJUST a double, so the two are not interchangeable
        /// without conversion.
        /// </summary>
        int _OTADJUSTMENT;
        double _NOTADJUST;

        double _AGE;
        int _CPFYEAR;
        DateTime _HIREDDATE;
        DateTime _PR_APPROVE_DATE;

        #region -ADDITIONAL 12JUN07-
        #endregion
        string _FUND_LEVY;
        string _PROCESSTYPE;
        string _CPAYMENTMODE;

        DateTime _FWL_TO_PR_DATE;
        double _LAST2MTHSALARY;
        bool _ISPRORATEALLOWANCE;
        #region -ELEMENTS-
        #endregion

        #endregion
        #region -COMPUTATION RUN TIME-
        #region -RUN TIME-
        /// <summary>
        /// The run-time totals default to TimeSpan.Zero. Adding an END minus START difference to
        /// one accumulates the time: 1.5 s plus 2.25 s gives 3.75 s.
        /// </summary>
        TimeSpan _TOTALINITIALIZATION;
        TimeSpan _TOTALBASIC;
        TimeSpan _TOTALCPF;
        TimeSpan _TOTALGRP;
        TimeSpan _TOTALLEAVE;
        TimeSpan _TOTALALLOW;
        TimeSpan _TOTALOT;
        TimeSpan _TOTALCAL_OT;
        TimeSpan _TOTALPRO_OT;
        TimeSpan _B4PAYTRX;
        TimeSpan _CALCNPLOTGRP;
        TimeSpan _TEST;
        TimeSpan _TOTALEXECUTIONTIME;
        TimeSpan _CLEANUP;
        TimeSpan _TOTALRESTDAY;
        TimeSpan _TOTALSHIFT;
        #endregion


        //COMPANY VARIABLES
        double _SDFCEILING_AMOUNT;
        /// <summary>
        /// The company variables below have no properties unless listed further down, and they
        /// default to 0, null, false or DateTime.MinValue by type.
        /// </summary>
        double _SDFCEILING_PERCENT;
        double _SDFMIN_AMOUNT;
        string _PROFILECODE;
        int _BONUS_PAYMENT;
        double _BONUS_AMT;
        double _NBONUSWAGE;
        string _SCODE;
        string _PAY_GROUP;
        string _DAYRATE_FMLR_CODE;
        string _NPLRATE_FMLR_CODE;
        string _PAY_TYPE;
        DateTime _DOB;
        double _MSOMAX;
        double _MSOADDMAX;
        string _ADD_FUND;
        string _IS_FIX_GRP;
        int _SHF_AVG_MTH;
        DataTable _PERFORMANCE;
        DataTable _BONUSTRX;
        DataTable _BONUSTABLE;
        double _LASTMTHSALARY;
        double _NEW_MVC;
        double _OLD_MVC;
        double _BONUS_FACTOR;
        string _GRADE_CODE;
        string _JOB_GRADE_CODE;
        string _SECTION_CODE;
        string _CHECKTERM;
        bool _SCRIPT_RUN;
        bool _RECALNETTWAGE;
        bool _PAYTRXGENERATEDB4;
        string _SCLDR_PRD_METHOD;
        string _SVALUE;
        string _SPAYPERIOD;
        string _SNPVP;
        string _CMAPFIELD;
        string _BONUSCALC;
        bool _SCHECKBOX1;
        bool _SCHECKBOX2;
        bool _SCHECKBOX3;
        bool _SCHECKBOX4;
        bool _SCHECKBOXHOSP;
        bool _CHECKBOXCONFIRM;
        string _CODE15;
        string _CODE12;

        int _NCUTOFF;
        int _NCUSTOM;
        int _CORDERFIELD;

        DateTime _BONUSEFFECTIVEDATE;
        double _MID_MTH_AMT;
        double _MID_MTH_PERCENT;
        double _HRS_WORK_PERYEAR;
        double _DAY_WORK_PERWEEK;
        string _FUND_INITIAL;
        string _IS_CP22A_OLD;
        string _IS_SEMI_MTH;
        string _FCURR_CODE;
        string _HIRE_TERMINATE_PRORATE;
        int _HIRE_TRMT_FLATDAY;
        string _IS_HIRE_TRMT_PRORATE;
        string _MVC;
        string _SUBJECT_NPL;
        double _SERVICE_POINT;
        string _SVS_PERIOD;
        double _POINT_AMT;
        double _SVS_PERCENT;
        string _NK_NO;
        string _RFUND_CODE1;
        string _RFUND_CODE2;
        string _AUDIT;
        string _CLASSIFICATION_CODE;
        double _OT_HRS_CEILING;
        double _NMAXHOUR;
        double _NCPFORDWAGE;
        double _NTOTAL_NPL;
        string _CODE1;
        string _CODE6;
        string _CODE7;
        string _PREMIUM;
        string _OT_CEILING_BASIC;
        double _OT_CEILING_MAX;
        double _OT_CEILING_MIN;
        string _CP38_CODE;

        string _PRORATE_ALLW_FMLR;
        string _VOLNTRY_DESC;
        double _EE_VOLNTRY_FUND;
        double _ER_VOLNTRY_FUND;
        string _FUND_CLASS;
        DateTime _EMP_PASS_EXPIRY;
        DateTime _EMP_PASS_CANCEL;
        DateTime _EMP_PASS_ISSUE_DATE;
        string _DEDUCT_MID_CPF;
        string _ISINCPREFIXS;
        string _CODE4;
        string _CODE2;
        string _OEA_IRA;
        /// <summary>
        /// A string pass-through, so it follows the same null and exact-match rules as the other
        /// string flags.
        /// </summary>
        public string ISFULL_BASIC
        {
            get
            {
                return _ISFULL_BASIC;
            }
            set
            {
                _ISFULL_BASIC = value;
            }
        }                 
        /// <summary>
        /// _GYEAR, _GMONTH and _GDAY are separate ints that all start at 0. Combining them with new
        /// DateTime(_GYEAR, _GMONTH, _GDAY) throws ArgumentOutOfRangeException while any of them is
        /// still 0.
        /// </summary>
        int _GYEAR;
        int _GMONTH;
        int _GDAY;
        string _CUSTOMID1;
        string _CUSTOMID2;
        double _NTOTAL_OT;
        double _NTOTAL_RD;
        string _IS_PREMIUM_GRP;

        string _RESTDAY_OT;
        string _RESTDAY_FUND;
        string _RESTDAY_NPL;
        string _IS_FIX_NPL;

        /// <summary>
        /// The six result tables are null until assigned, and each is a separate DataTable
        /// reference.
        /// </summary>
        DataTable _TEMP_RESULTS;//DataTable
        DataTable _TEMP_RESULTS_OT;//DataTable
        DataTable _TEMP_RESULTS_NPLABSENT;//DataTable
        DataTable _TEMP_RESULTS_SHIFT;//DataTable
        DataTable _TEMP_RESULTS_RESTDAY;//DataTable
        DataTable _TEMP_RESULTS_ALLOWANCE;//DataTable

        bool _RECALC;
        double _FREQUENCY;
        double _NTOTAL_SF;
        string _BATCH_GROUP;
        string _LINK_LEAVE;
        string _LINK_CLAIM;
        string _CODE5;
        double _NINCREMENT;
        double _NPRORATE_CPFOW_FACTOR;
        double _NSINDA_WAGE;
        double _NINSNPLDAY;
        bool _IS_FWL_CONVERT_PR;
        string _INCLUDEVOLUNTORY;
        double _EMPLOYERCPFPAY;
        double _EMPLOYEECPFPAY;
        double _NCPFAWWAGE;
        bool _MVP9397;


        bool _MVP2000;
        double _NLNPLRATE;
        double _NLABSRATE;
        double _NLNPLHRRATE;
        string _CUSTOMID;
        double _NGRP_AMOUNT;
        double _NPREVGRP_AMOUNT;
        string _RENEWAL;
        string _CODE10;
        string _CUST_TAX_ADJ;
        string _CUST_PRORATE_TAX;
        string _CUST_NO_JAMSOSEE;
        string _CODE8;
        double _BONUS_HRSWRKPERDAY;
        double _MTH_DAY;
        string _DEDUCT_FUND;
        string _FLAG;
        string _RBONUSMETHOD;
        double _LVXOHOUR;
        double _LVXODAY;
        double _LVXDAY;
        double _LVXHOUR;
        double _LVCHOUR;
        double _LVLHOUR;
        double _LVDAY;
        double _LVHOUR;
        double _LVCDAY;
        double _LVLDAY;
        string _CLEAVE_CODE;
        string _ISENCRYPT;
        string _REASON_TERMINATE_CODE;
        string _NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL;
        #region -PROPERTIES-
        /// <summary>
        /// A string pass-through over _CODE8.
        /// </summary>
        public string CODE8
        {
            get
            {
                return _CODE8;
            }
            set
            {
                _CODE8 = value;
            }
        }

        /// <summary>
        /// The CUST_ string properties are plain pass-throughs with no validation; null stays null.
        /// </summary>
        public string CUST_INCO_JST
        {
            get
            {
                return _CUST_INCO_JST;
            }
            set
            {
                _CUST_INCO_JST = value;
            }
        }
        public string CUST_JOB_TITLE
        {
            get
            {
                return _CUST_JOB_TITLE;
            }
            set
            {
                _CUST_JOB_TITLE = value;
            }
        }
        public string CUST_JKK_JHT_JKM
        {
            get
            {
                return _CUST_JKK_JHT_JKM;
            }
            set
            {
                _CUST_JKK_JHT_JKM = value;
            }
        }
        public string CUST_NO_JAMSOSEE
        {
            get
            {
                return _CUST_NO_JAMSOSEE;
            }
            set
            {
                _CUST_NO_JAMSOSEE = value;
            }
        }

        /// <summary>
        /// Reads and writes _CUST_TAX_ADJ; CUST_PRORATE_TAX below wraps _CUST_PRORATE_TAX.
        /// </summary>
        public string CUST_TAX_ADJ
        {
            get
            {
                return _CUST_TAX_ADJ;
            }
            set
            {
                _CUST_TAX_ADJ = value;
            }
        }
        public string CUST_PRORATE_TAX
        {
            get
            {
                return _CUST_PRORATE_TAX;
            }
            set
            {
                _CUST_PRORATE_TAX = value;
            }
        }
        /// <summary>
        /// TOTALCAL_OT and TOTALPRO_OT are the only run-time TimeSpan totals given properties here.
        /// The other totals are private fields reached only from INDO_MAIN code.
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
        /// A string pass-through with no format check.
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
        /// Stored separately from _HRSWORKPERDAY, so setting this does not change the regular
        /// hours-per-day value.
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
        /// <summary>
        /// A double pass-through that defaults to 0.0.
        /// </summary>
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
        /// DEDUCT_FUND and FLAG are string pass-throughs that default to null.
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
        /// <summary>
        /// A string pass-through over _RBONUSMETHOD.
        /// </summary>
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
        /// The ten LV day and hour doubles are independent. Setting a day count does not recompute
        /// its hour count; for example, LVDAY of 2 leaves LVHOUR at whatever it held.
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
        /// A string pass-through that defaults to null.
        /// </summary>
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
        /// A string pass-through over _RENEWAL.
        /// </summary>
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
        /// Stored as a string, not a DateTime. Date comparisons need an explicit parse, and a null
        /// or badly formatted value makes DateTime.Parse throw.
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
        /// A double, so fractional service days such as 0.5 are kept as given.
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
        /// A double pass-through with no rounding applied here.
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
        /// An int pass-through that starts at 0.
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
        /// FWL1TOFWL2 is a string and FWLCHGDATE a DateTime. They are set separately, and
        /// FWLCHGDATE defaults to DateTime.MinValue.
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

        /// <summary>
        /// A bool pass-through over _TRIAL_RUN that defaults to false.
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
        /// <summary>
        /// A bool pass-through over _SCRIPT_RUN that defaults to false.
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
        #endregion
        #endregion
    }
}
