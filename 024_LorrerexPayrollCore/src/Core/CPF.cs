/*
 * Holds the working state of one CPF payroll computation: configuration values copied from
 * APP_INFO.SETTINGS_FINAL by field initialisers when an instance is constructed, per-employee and
 * per-period inputs, intermediate wage and contribution figures, and running totals. Most members
 * are public properties that read or write a single field with no checks, so callers share state
 * by setting a property that a later step reads back. The connection, transaction, library and
 * computation references start null and must be assigned before use. Because settings are copied
 * at construction, an existing instance does not see later changes to SETTINGS_FINAL unless its
 * setters are used.
 */
using System;
using System.Data;

using Lorrerex.PayrollScript.Core;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;

namespace Lorrerex.PayrollCore.Core
{
    public partial class CPF
    {
        /// <summary>
        /// A public field, not a property, so it has no accessor and no checks; it starts at 0 and
        /// keeps whatever value a caller last wrote.
        /// </summary>
        public double NWORKDAY; 

        /// <summary>
        /// Field initialisers run before any constructor body, so SETTINGS_FINAL must already be
        /// loaded when a CPF is created. Each setting is read once per instance through the
        /// meltatra helpers, and later edits to the settings table do not reach an instance that
        /// already exists.
        /// </summary>
        private string _ISENCRYPT = meltatra._nulltochar(Lorrerex.PayrollCore.APP_INFO.SETTINGS_FINAL["ISENCRYPT"]);
        /// <summary>
        /// Read separately from _NACCUMNVC, which is derived from the same NVCROUND setting.
        /// Assigning NVCROUND later therefore leaves NACCUMNVC at its construction-time value.
        /// </summary>
        private double _NVCROUND = meltatra._ntodouble(Lorrerex.PayrollCore.APP_INFO.SETTINGS_FINAL["NVCROUND"]);

        /// <summary>
        /// The bank id and account number are both read as strings through meltatra._nulltochar and
        /// are exposed through the matching one-line properties further down.
        /// </summary>
        private string _GLOBAL_ADJ_INDICATOR_BANK_ID = meltatra._nulltochar(Lorrerex.PayrollCore.APP_INFO.SETTINGS_FINAL["GLOBAL_ADJ_INDICATOR_BANK_ID"]);
        private string _GLOBAL_ADJ_INDICATOR_BANK_AC_NO = meltatra._nulltochar(Lorrerex.PayrollCore.APP_INFO.SETTINGS_FINAL["GLOBAL_ADJ_INDICATOR_BANK_AC_NO"]);
        /// <summary>
        /// Convert.ToBoolean returns false when the setting is null and parses "True"/"False" text
        /// without regard to case. Any other string throws FormatException during construction, so
        /// a malformed SET_FUNDS, SET_FUNDS_WITH_TRANSFER or USE_OLDCPF entry prevents the instance
        /// from being created.
        /// </summary>
        private bool _SET_FUNDS = Convert.ToBoolean(Lorrerex.PayrollCore.APP_INFO.SETTINGS_FINAL["SET_FUNDS"]);
        private bool _SET_FUNDS_WITH_TRANSFER = Convert.ToBoolean(Lorrerex.PayrollCore.APP_INFO.SETTINGS_FINAL["SET_FUNDS_WITH_TRANSFER"]);

        /// <summary>
        /// Starts at 0 and is kept apart from _BASESALARY and _MODIFYBASESALARY, so each of the
        /// three salary figures can be set and read on its own.
        /// </summary>
        private double _ORIGINAL_BASESALARY = 0;
        private bool _USE_OLDCPF = Convert.ToBoolean(Lorrerex.PayrollCore.APP_INFO.SETTINGS_FINAL["USE_OLDCPF"]);

        /// <summary>
        /// Scratch figures for the contribution calculation. Each starts at 0.0 and is exposed
        /// through a public property with the same name minus the leading underscore, so outside
        /// code can inspect or overwrite an intermediate result between steps.
        /// </summary>
        private double _NTMPVALUE = 0.0;
        private double _NTMPVALUE2 = 0.0;
        private double _CPFMAX = 0.0;
        private double _NVARIANCE = 0.0;
        private double _NCPFMAXBALANCE = 0.0;
        private double _NTMP_NCURRENTOWWAGE = 0.0;
        private double _NTMP_NCPFORDWAGE = 0.0;
        private double _NCURRENT_ACTOWWAGE = 0.0;
        private double _NCURRENT_ACTAWWAGE = 0.0;
        private double _NEXCESS_EE = 0.0;
        private double _NEXCESS_ER = 0.0;
        private double _NTMPWAGE = 0.0;
        private double _NTMP_NCURRENTEMPEECPF = 0.0;
        private double _NTMP_NCURRENTEMPERCPF = 0.0;
        private double _NTMP_NCPFAWWAGE_SUB_CEILING = 0.0;
        private double _ANLVBAL_AMT = 0.0;

        /// <summary>
        /// No initialiser creates a COMPUTATIONS object, so _Com stays null until a caller assigns
        /// it through Com.
        /// </summary>
        private COMPUTATIONS _Com;
        /// <summary>
        /// Both run flags default to false. TRIAL_RAN derives its character from _TRIAL_RUN, so
        /// setting TRIAL_RUN is the way to change what TRIAL_RAN reports.
        /// </summary>
        private bool _TRIAL_RUN = false;
        private bool _SCRIPT_RUN = false;

        /* For DB Supported Provider */
        private IDbConnection _CONNECTIONS;
        /// <summary>
        /// The connection and the transaction are both null by default and are supplied through
        /// CONNECTIONS and TRANSACTIONS.
        /// </summary>
        private IDbTransaction _TRANSACTIONS;

        /// <summary>
        /// Defaults to null and is supplied through the lib property.
        /// </summary>
        private Library _lib;

        /// <summary>
        /// Calls ToString directly on the raw setting instead of going through a meltatra helper,
        /// so the IS_MALAYSIA_PAYROLL entry must be non-null or construction throws
        /// NullReferenceException. BATCH_GROUP and SALARYMODE are read the same way and have the
        /// same requirement.
        /// </summary>
        private string _IS_MALAYSIA_PAYROLL = Lorrerex.PayrollCore.APP_INFO.SETTINGS_FINAL["IS_MALAYSIA_PAYROLL"].ToString();
        private string _LASTCPFCEILING = meltatra._nulltochar(Lorrerex.PayrollCore.APP_INFO.SETTINGS_FINAL["LASTCPFCEILING"]);
        /// <summary>
        /// Protected and never initialised, so SM stays null until it is assigned.
        /// </summary>
        protected SCRIPT_MAIN SM;

        /// <summary>
        /// Every CPF instance creates two separate _CPFNEW objects. These references are non-null
        /// from construction and are never shared between instances.
        /// </summary>
        protected _CPFNEW TableCPF = new _CPFNEW();
        protected _CPFNEW TableCPFNew = new _CPFNEW();

        private string _CODE5 = null;
        private double _NSINDA_WAGE = 0.0;
        private double _NCPF_PR_OWAGES = 0.0;
        private double _NCPF_PR_AWAGES = 0.0;
        private double _NORIGINALCPFWAGE = 0;
        private bool _ISCPF_ADJUSTED = false;
        protected string STARTPERIOD;

        private string _BATCH_GROUP = Lorrerex.PayrollCore.APP_INFO.SETTINGS_FINAL["BATCH_GROUP"].ToString();

        /// <summary>
        /// Running totals start at 0.0 and are plain double properties. Accumulating into one means
        /// a read followed by a write, with no rounding: TOTAL_CPF += 12.5 on a total of 100 reads
        /// 100 and stores 112.5.
        /// </summary>
        private double _TOTAL_ALLOWANCE = 0.0;
        private double _TOTAL_DEDUCTION = 0.0;
        private double _TOTAL_CPF = 0.0;
        private double _TOTAL_CPFEMPLOYER = 0.0;
        private double _TOTAL_CPFEMPLOYEE = 0.0;
        private double _TOTAL_SDF = 0.0;
        private double _TOTAL_FWL = 0.0;
        private double _TOTAL_GROSSWAGE = 0.0;
        private double _TOTAL_NETTWAGE = 0.0;
        private double _TOTAL_BONUS = 0.0;




        /// <summary>
        /// Per-employee and per-period inputs. The strings start null and the numbers start at 0.0
        /// until a caller sets them through the properties of the same names.
        /// </summary>
        private string _PERIOD = null;
        private string _CYCLE = null;
        private string _EMPCODE = null;
        private double _BASESALARY = 0.0;
        private double _MODIFYBASESALARY = 0.0;
        /// <summary>
        /// Computed once at construction by passing the NVCROUND setting through
        /// meltatra._ntodouble and then GeneralFunction._NVC. It does not follow later changes to
        /// the NVCROUND property, so a different value has to be assigned to NACCUMNVC directly.
        /// </summary>
        private double _NACCUMNVC = GeneralFunction._NVC(meltatra._ntodouble(APP_INFO.SETTINGS_FINAL["NVCROUND"]));
        /// <summary>
        /// Both pay-frequency flags default to false, so an instance counts as neither monthly nor
        /// semi-monthly until one is set.
        /// </summary>
        private bool _ISMONTHLYSTAFF = false;
        private bool _IS_SEMI_MTH = false;
        private double _DAYSWORKPERMONTH = 0.0;
        private double _NACTOW = 0.0;
        private double _NACTAW = 0.0;
        private double _NCPFORDWAGE = 0.0;
        private double _NCPFAWWAGE = 0.0;
        private string _FUND_LEVY = null;
        /// <summary>
        /// new DateTime() equals DateTime.MinValue, so these dates hold that value until they are
        /// assigned. Comparing against DateTime.MinValue distinguishes an unset date from a real
        /// one.
        /// </summary>
        private DateTime _PR_APPROVE_DATE = new DateTime();
        private DateTime _PERIODSTARTDATE = new DateTime();
        private DateTime _PERIODMIDDATE = new DateTime();
        private DateTime _PERIODENDDATE = new DateTime();
        private string _DEPARTMENT = null;
        private string _COSTCENTER = null;
        
        /// <summary>
        /// Unlike the flags read with Convert.ToBoolean, this value goes through
        /// meltatra._ntochar_false, the same helper used for RECALC and RELOADBASIC.
        /// </summary>
        private bool _ISCPFALLO = meltatra._ntochar_false(Lorrerex.PayrollCore.APP_INFO.SETTINGS_FINAL["ISCPFALLO"]);













        /// <summary>
        /// Starts null and is exposed through FCURR_CODE.
        /// </summary>
        private string _FCURR_CODE = null;

        /// <summary>
        /// TESTSTART and TESTEND expose these two fields read-only, so outside code cannot assign
        /// them, and they stay DateTime.MinValue unless a member of the class writes the fields.
        /// _ISENABLED, by contrast, has a public setter.
        /// </summary>
        private DateTime _TESTSTART = new DateTime();
        private DateTime _TESTEND = new DateTime();
        private bool _ISENABLED = false;

        /// <summary>
        /// Both values start at 0.0 and are exposed with public setters. A caller that never
        /// assigns the factor gets 0.0 back, not 1.0.
        /// </summary>
        private double _NPRORATE_CPFOW_FACTOR = 0.0;
        private double _NYTDACTAWWAGE_200707 = 0.0;

        /// <summary>
        /// _FWL1TOFWL2 starts null and _FWLCHGDATE starts at DateTime.MinValue. Both are read and
        /// set through the one-line properties declared further down.
        /// </summary>
        private string _FWL1TOFWL2 = null;
        private DateTime _FWLCHGDATE = new DateTime();

        /// <summary>
        /// Defaults to false, is not read from settings, and is changed through CPF_20_PERCENT.
        /// </summary>
        private bool _CPF_20_PERCENT = false;


        /// <summary>
        /// CustomizeProcess has neither an initialiser nor a property here, so it stays null until
        /// something inside the class assigns it.
        /// </summary>
        private CUSTOMIZE_PROCESS CustomizeProcess;

        /// <summary>
        /// Each property from here to Is_Found_Basic_Now is a plain pass-through: the getter
        /// returns its field and the setter stores the value with no range or null check. A
        /// negative wage or a null class string is therefore kept exactly as given.
        /// </summary>
        public double EPF_WAGE
        {
            get
            {
                return _EPF_WAGE;
            }
            set
            {
                _EPF_WAGE = value;
            }
        }
        public double EPFORD_WAGE
        {
            get
            {
                return _EPFORD_WAGE;
            }
            set
            {
                _EPFORD_WAGE = value;
            }
        }
        public double EPFVOL_WAGE
        {
            get
            {
                return _EPFVOL_WAGE;
            }
            set
            {
                _EPFVOL_WAGE = value;
            }
        }
        public double EPFVOLORD_WAGE
        {
            get
            {
                return _EPFVOLORD_WAGE;
            }
            set
            {
                _EPFVOLORD_WAGE = value;
            }
        }
        public double SOCSO_WAGE
        {
            get
            {
                return _SOCSO_WAGE;
            }
            set
            {
                _SOCSO_WAGE = value;
            }
        }
        public double HRD_WAGE
        {
            get
            {
                return _HRD_WAGE;
            }
            set
            {
                _HRD_WAGE = value;
            }
        }
        public double PCB_WAGE
        {
            get
            {
                return _PCB_WAGE;
            }
            set
            {
                _PCB_WAGE = value;
            }
        }
        public double MSO_WAGE
        {
            get
            {
                return _MSO_WAGE;
            }
            set
            {
                _MSO_WAGE = value;
            }
        }
        public double BONUS_PCB_WAGE
        {
            get
            {
                return _BONUS_PCB_WAGE;
            }
            set
            {
                _BONUS_PCB_WAGE = value;
            }
        }
        public double BONUS_EPF_WAGE
        {
            get
            {
                return _BONUS_EPF_WAGE;
            }
            set
            {
                _BONUS_EPF_WAGE = value;
            }
        }
        public double BONUS_EPFVOL_WAGE
        {
            get
            {
                return _BONUS_EPFVOL_WAGE;
            }
            set
            {
                _BONUS_EPFVOL_WAGE = value;
            }
        }
        /// <summary>
        /// Follows the same pass-through pattern. Whatever a caller stores is returned unchanged,
        /// and a negative value is not clamped to zero.
        /// </summary>
        public double NTAXEXEMPTAMT
        {
            get
            {
                return _NTAXEXEMPTAMT;
            }
            set
            {
                _NTAXEXEMPTAMT = value;
            }
        }
        /// <summary>
        /// The EPF, SOCSO and HRD totals are doubles behind plain setters, so adding to one means
        /// reading it and writing the sum back. No accessor adds to or resets a total by itself.
        /// </summary>
        public double TOTAL_EPFEE
        {
            get
            {
                return _TOTAL_EPFEE;
            }
            set
            {
                _TOTAL_EPFEE = value;
            }
        }
        public double TOTAL_EPFER
        {
            get
            {
                return _TOTAL_EPFER;
            }
            set
            {
                _TOTAL_EPFER = value;
            }
        }
        public double TOTAL_EPFVOLEE
        {
            get
            {
                return _TOTAL_EPFVOLEE;
            }
            set
            {
                _TOTAL_EPFVOLEE = value;
            }
        }
        public double TOTAL_EPFVOLER
        {
            get
            {
                return _TOTAL_EPFVOLER;
            }
            set
            {
                _TOTAL_EPFVOLER = value;
            }
        }
        public double TOTAL_SOCSOEE
        {
            get
            {
                return _TOTAL_SOCSOEE;
            }
            set
            {
                _TOTAL_SOCSOEE = value;
            }
        }
        public double TOTAL_SOCSOER
        {
            get
            {
                return _TOTAL_SOCSOER;
            }
            set
            {
                _TOTAL_SOCSOER = value;
            }
        }
        public double TOTAL_HRD
        {
            get
            {
                return _TOTAL_HRD;
            }
            set
            {
                _TOTAL_HRD = value;
            }
        }
        public double TOTAL_EPFWAGE
        {
            get
            {
                return _TOTAL_EPFWAGE;
            }
            set
            {
                _TOTAL_EPFWAGE = value;
            }
        }
        public double TOTAL_SOCSOWAGE
        {
            get
            {
                return _TOTAL_SOCSOWAGE;
            }
            set
            {
                _TOTAL_SOCSOWAGE = value;
            }
        }
        /// <summary>
        /// The employee and employer voluntary percentages are stored exactly as supplied, and
        /// these accessors do not convert between a whole percentage and a fraction.
        /// </summary>
        public double EPF_VOLNTRY_EE_PREC
        {
            get
            {
                return _EPF_VOLNTRY_EE_PREC;
            }
            set
            {
                _EPF_VOLNTRY_EE_PREC = value;
            }
        }
        public double EPF_VOLNTRY_ER_PREC
        {
            get
            {
                return _EPF_VOLNTRY_ER_PREC;
            }
            set
            {
                _EPF_VOLNTRY_ER_PREC = value;
            }
        }
        /// <summary>
        /// EPF_CLASS, IS_COMP_EPFVOL and VOL_ROUND_METHOD are strings, so any value, including null
        /// or an empty string, is accepted and returned as is.
        /// </summary>
        public string EPF_CLASS
        {
            get
            {
                return _EPF_CLASS;
            }
            set
            {
                _EPF_CLASS = value;
            }
        }
        public string IS_COMP_EPFVOL
        {
            get
            {
                return _IS_COMP_EPFVOL;
            }
            set
            {
                _IS_COMP_EPFVOL = value;
            }
        }
        public string VOL_ROUND_METHOD
        {
            get
            {
                return _VOL_ROUND_METHOD;
            }
            set
            {
                _VOL_ROUND_METHOD = value;
            }
        }
        public double SOCSO_EMPER
        {
            get
            {
                return _SOCSO_EMPER;
            }
            set
            {
                _SOCSO_EMPER = value;
            }
        }
        public double SOCSO_EMPEE
        {
            get
            {
                return _SOCSO_EMPEE;
            }
            set
            {
                _SOCSO_EMPEE = value;
            }
        }
        /// <summary>
        /// Stored in its own field, separate from Is_Found_Basic and Is_Found_Basic_Now, so setting
        /// one of these flags leaves the others unchanged.
        /// </summary>
        public bool IS_SOLREVEL_FOUND_BASIC
        {
            get
            {
                return _IS_SOLREVEL_FOUND_BASIC;
            }
            set
            {
                _IS_SOLREVEL_FOUND_BASIC = value;
            }
        }
        public string WEEKLY_PAYROLL_CUSTOM
        {
            get
            {
                return _WEEKLY_PAYROLL_CUSTOM;
            }
            set
            {
                _WEEKLY_PAYROLL_CUSTOM = value;
            }
        }
        /// <summary>
        /// Is_Found_Basic and Is_Found_Basic_Now are independent booleans, and neither accessor
        /// updates the other. Keeping them consistent is up to whoever sets them.
        /// </summary>
        public bool Is_Found_Basic
        {
            get
            {
                return _Is_Found_Basic;
            }
            set
            {
                _Is_Found_Basic = value;
            }
        }
        public bool Is_Found_Basic_Now
        {
            get
            {
                return _Is_Found_Basic_Now;
            }
            set
            {
                _Is_Found_Basic_Now = value;
            }
        }

        /// <summary>
        /// One-line accessors over the settings-backed fields at the top. Assigning through them
        /// overrides the value read from SETTINGS_FINAL for this instance only and does not write
        /// back to the settings table.
        /// </summary>
        public string ISENCRYPT { get { return _ISENCRYPT; } set { _ISENCRYPT = value; } }
        public double NVCROUND { get { return _NVCROUND; } set { _NVCROUND = value; } }
        public string GLOBAL_ADJ_INDICATOR_BANK_ID { get { return _GLOBAL_ADJ_INDICATOR_BANK_ID; } set { _GLOBAL_ADJ_INDICATOR_BANK_ID = value; } }
        public string GLOBAL_ADJ_INDICATOR_BANK_AC_NO { get { return _GLOBAL_ADJ_INDICATOR_BANK_AC_NO; } set { _GLOBAL_ADJ_INDICATOR_BANK_AC_NO = value; } }
        public bool SET_FUNDS { get { return _SET_FUNDS; } set { _SET_FUNDS = value; } }
        public bool SET_FUNDS_WITH_TRANSFER { get { return _SET_FUNDS_WITH_TRANSFER; } set { _SET_FUNDS_WITH_TRANSFER = value; } }
        public double ORIGINAL_BASESALARY { get { return _ORIGINAL_BASESALARY; } set { _ORIGINAL_BASESALARY = value; } }
        public bool USE_OLDCPF { get { return _USE_OLDCPF; } set { _USE_OLDCPF = value; } }
        public bool ISCPFALLO { get { return _ISCPFALLO; } set { _ISCPFALLO = value; } }

        /// <summary>
        /// Checks the setting for null before calling ToString, so a missing IS_CHG_FUND entry
        /// yields "F" instead of an exception. Any other value is kept as its ToString text.
        /// </summary>
        private string _IS_CHG_FUND = Lorrerex.PayrollCore.APP_INFO.SETTINGS_FINAL["IS_CHG_FUND"] == null ? "F" :
                                      Lorrerex.PayrollCore.APP_INFO.SETTINGS_FINAL["IS_CHG_FUND"].ToString();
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
        /// The fixed amounts default to 0.0 and their properties have no checks, so a stored 0.0
        /// cannot be told apart from a value that was never assigned.
        /// </summary>
        private double _FIXED_CPF_EE = 0.0;
        public double FIXED_CPF_EE
        {
            get
            {
                return _FIXED_CPF_EE;
            }
            set
            {
                _FIXED_CPF_EE = value;
            }
        }
        private double _FIXED_CPF_ER = 0.0;
        public double FIXED_CPF_ER
        {
            get
            {
                return _FIXED_CPF_ER;
            }
            set
            {
                _FIXED_CPF_ER = value;
            }
        }
        private double _FIXED_FWL = 0.0;
        public double FIXED_FWL
        {
            get
            {
                return _FIXED_FWL;
            }
            set
            {
                _FIXED_FWL = value;
            }
        }
        private double _FIXED_SDF = 0.0;
        public double FIXED_SDF
        {
            get
            {
                return _FIXED_SDF;
            }
            set
            {
                _FIXED_SDF = value;
            }
        }
        /// <summary>
        /// Starts null, and the property returns null until a reference is stored.
        /// </summary>
        private string _EMPLOYER_CPF_REF = null;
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
        /// Public views of the scratch fields declared near the top. A value written through one of
        /// these setters is exactly what the next reader of that field sees, so any step can
        /// replace an intermediate wage, excess or contribution figure.
        /// </summary>
        public double NTMP_NCURRENTOWWAGE
        {
            get
            {
                return _NTMP_NCURRENTOWWAGE;
            }
            set
            {
                _NTMP_NCURRENTOWWAGE = value;
            }
        }
        public double NTMP_NCPFORDWAGE
        {
            get
            {
                return _NTMP_NCPFORDWAGE;
            }
            set
            {
                _NTMP_NCPFORDWAGE = value;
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
        public double NEXCESS_EE
        {
            get
            {
                return _NEXCESS_EE;
            }
            set
            {
                _NEXCESS_EE = value;
            }
        }
        public double NEXCESS_ER
        {
            get
            {
                return _NEXCESS_ER;
            }
            set
            {
                _NEXCESS_ER = value;
            }
        }
        public double NTMPWAGE
        {
            get
            {
                return _NTMPWAGE;
            }
            set
            {
                _NTMPWAGE = value;
            }
        }
        public double NTMP_NCURRENTEMPEECPF
        {
            get
            {
                return _NTMP_NCURRENTEMPEECPF;
            }
            set
            {
                _NTMP_NCURRENTEMPEECPF = value;
            }
        }
        public double NTMP_NCURRENTEMPERCPF
        {
            get
            {
                return _NTMP_NCURRENTEMPERCPF;
            }
            set
            {
                _NTMP_NCURRENTEMPERCPF = value;
            }
        }
        public double NTMP_NCPFAWWAGE_SUB_CEILING
        {
            get
            {
                return _NTMP_NCPFAWWAGE_SUB_CEILING;
            }
            set
            {
                _NTMP_NCPFAWWAGE_SUB_CEILING = value;
            }
        }
        public double ANLVBAL_AMT
        {
            get
            {
                return _ANLVBAL_AMT;
            }
            set
            {
                _ANLVBAL_AMT = value;
            }
        }
        public double NTMPVALUE
        {
            get
            {
                return _NTMPVALUE;
            }
            set
            {
                _NTMPVALUE = value;
            }
        }
        public double NTMPVALUE2
        {
            get
            {
                return _NTMPVALUE2;
            }
            set
            {
                _NTMPVALUE2 = value;
            }
        }
        /// <summary>
        /// CPFMAX, NVARIANCE and NCPFMAXBALANCE are stored independently, and no accessor
        /// recomputes a balance or variance when the maximum changes.
        /// </summary>
        public double CPFMAX
        {
            get
            {
                return _CPFMAX;
            }
            set
            {
                _CPFMAX = value;
            }
        }
        public double NVARIANCE
        {
            get
            {
                return _NVARIANCE;
            }
            set
            {
                _NVARIANCE = value;
            }
        }
        public double NCPFMAXBALANCE
        {
            get
            {
                return _NCPFMAXBALANCE;
            }
            set
            {
                _NCPFMAXBALANCE = value;
            }
        }
        /// <summary>
        /// A string rather than a bool, so its value is whatever text was stored, with no parsing.
        /// </summary>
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
        /// <summary>
        /// Uses the same null fallback as _IS_CHG_FUND, so a missing ENABLE_CFUND setting becomes
        /// "F".
        /// </summary>
        private string _ENABLE_CFUND = Lorrerex.PayrollCore.APP_INFO.SETTINGS_FINAL["ENABLE_CFUND"] == null ? "F" :
                                       Lorrerex.PayrollCore.APP_INFO.SETTINGS_FINAL["ENABLE_CFUND"].ToString();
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
        /// <summary>
        /// Not taken from settings: it starts false and stays off until TORMENEX_ENABLED is set.
        /// </summary>
        private bool _TORMENEX_ENABLED = false;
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
        public string FWL1TOFWL2 { get { return _FWL1TOFWL2; } set { _FWL1TOFWL2 = value; } }
        public DateTime FWLCHGDATE { get { return _FWLCHGDATE; } set { _FWLCHGDATE = value; } }
        public COMPUTATIONS Com { get { return _Com; } set { _Com = value; } }
        /// <summary>
        /// RECALC and RELOADBASIC go through meltatra._ntochar_false, not Convert.ToBoolean, so the
        /// setting text is not limited to "True"/"False".
        /// </summary>
        private bool _RECALC = meltatra._ntochar_false(Lorrerex.PayrollCore.APP_INFO.SETTINGS_FINAL["RECALC"]);
        private bool _RELOADBASIC = meltatra._ntochar_false(Lorrerex.PayrollCore.APP_INFO.SETTINGS_FINAL["RELOADBASIC"]);
        private string _SALARYMODE = Lorrerex.PayrollCore.APP_INFO.SETTINGS_FINAL["SALARYMODE"].ToString();
        /// <summary>
        /// Neither month flag comes from settings. Both start false and are set per run through
        /// XMONTH_EMPLOYEE and IS_XMONTH.
        /// </summary>
        private bool _XMONTH_EMPLOYEE = false;
        private bool _IS_XMONTH = false;
        public bool RECALC { get { return _RECALC; } set { _RECALC = value; } }
        public bool RELOADBASIC { get { return _RELOADBASIC; } set { _RELOADBASIC = value; } }
        public string SALARYMODE { get { return _SALARYMODE; } set { _SALARYMODE = value; } }
        public bool XMONTH_EMPLOYEE { get { return _XMONTH_EMPLOYEE; } set { _XMONTH_EMPLOYEE = value; } }
        public bool IS_XMONTH { get { return _IS_XMONTH; } set { _IS_XMONTH = value; } }
        public bool TRIAL_RUN { get { return _TRIAL_RUN; } set { _TRIAL_RUN = value; } }
        /// <summary>
        /// Has no setter and is worked out on every read from TRIAL_RUN: true gives 'T' and false
        /// gives 'F'.
        /// </summary>
        public char TRIAL_RAN { get { if (TRIAL_RUN) return 'T'; else return 'F'; } }
        public bool SCRIPT_RUN { get { return _SCRIPT_RUN; } set { _SCRIPT_RUN = value; } }
        public string BATCH_GROUP { get { return _BATCH_GROUP; } set { _BATCH_GROUP = value; } }

        //For DB Supported Provider
        public IDbConnection CONNECTIONS { get { return _CONNECTIONS; } set { _CONNECTIONS = value; } }
        public IDbTransaction TRANSACTIONS { get { return _TRANSACTIONS; } set { _TRANSACTIONS = value; } }

        public Library lib { get { return _lib; } set { _lib = value; } }
        /// <summary>
        /// Returns the raw setting text captured at construction, not a parsed boolean.
        /// </summary>
        public string IS_MALAYSIA_PAYROLL { get { return _IS_MALAYSIA_PAYROLL; } set { _IS_MALAYSIA_PAYROLL = value; } }
        public string LASTCPFCEILING { get { return _LASTCPFCEILING; } set { _LASTCPFCEILING = value; } }
        public double NYTDACTAWWAGE_200707 { get { return _NYTDACTAWWAGE_200707; } set { _NYTDACTAWWAGE_200707 = value; } }
        public string CODE5 { get { return _CODE5; } set { _CODE5 = value; } }
        public double NSINDA_WAGE { get { return _NSINDA_WAGE; } set { _NSINDA_WAGE = value; } }
        public double NCPF_PR_OWAGES { get { return _NCPF_PR_OWAGES; } set { _NCPF_PR_OWAGES = value; } }
        public double NCPF_PR_AWAGES { get { return _NCPF_PR_AWAGES; } set { _NCPF_PR_AWAGES = value; } }
        public double NORIGINALCPFWAGE { get { return _NORIGINALCPFWAGE; } set { _NORIGINALCPFWAGE = value; } }
        public bool ISCPF_ADJUSTED { get { return _ISCPF_ADJUSTED; } set { _ISCPF_ADJUSTED = value; } }
        public double NPRORATE_CPFOW_FACTOR { get { return _NPRORATE_CPFOW_FACTOR; } set { _NPRORATE_CPFOW_FACTOR = value; } }
        public double TOTAL_ALLOWANCE { get { return _TOTAL_ALLOWANCE; } set { _TOTAL_ALLOWANCE = value; } }
        public double TOTAL_DEDUCTION { get { return _TOTAL_DEDUCTION; } set { _TOTAL_DEDUCTION = value; } }
        public double TOTAL_CPF { get { return _TOTAL_CPF; } set { _TOTAL_CPF = value; } }
        public double TOTAL_CPFEMPLOYER { get { return _TOTAL_CPFEMPLOYER; } set { _TOTAL_CPFEMPLOYER = value; } }
        public double TOTAL_CPFEMPLOYEE { get { return _TOTAL_CPFEMPLOYEE; } set { _TOTAL_CPFEMPLOYEE = value; } }
        public double TOTAL_SDF { get { return _TOTAL_SDF; } set { _TOTAL_SDF = value; } }
        public double TOTAL_FWL { get { return _TOTAL_FWL; } set { _TOTAL_FWL = value; } }
        public double TOTAL_GROSSWAGE { get { return _TOTAL_GROSSWAGE; } set { _TOTAL_GROSSWAGE = value; } }
        public double TOTAL_NETTWAGE { get { return _TOTAL_NETTWAGE; } set { _TOTAL_NETTWAGE = value; } }
        public double TOTAL_BONUS { get { return _TOTAL_BONUS; } set { _TOTAL_BONUS = value; } }
        public DateTime TESTSTART { get { return _TESTSTART; } }
        public DateTime TESTEND { get { return _TESTEND; } }
        public bool ISENABLED { get { return _ISENABLED; } set { _ISENABLED = value; } }
        public string FCURR_CODE { get { return _FCURR_CODE; } set { _FCURR_CODE = value; } }
        public string PERIOD { get { return _PERIOD; } set { _PERIOD = value; } }
        public string CYCLE { get { return _CYCLE; } set { _CYCLE = value; } }
        public string EMPCODE { get { return _EMPCODE; } set { _EMPCODE = value; } }
        public double BASESALARY { get { return _BASESALARY; } set { _BASESALARY = value; } }
        public double MODIFYBASESALARY { get { return _MODIFYBASESALARY; } set { _MODIFYBASESALARY = value; } }
        public double NACCUMNVC { get { return _NACCUMNVC; } set { _NACCUMNVC = value; } }
        public bool ISMONTHLYSTAFF { get { return _ISMONTHLYSTAFF; } set { _ISMONTHLYSTAFF = value; } }
        public bool IS_SEMI_MTH { get { return _IS_SEMI_MTH; } set { _IS_SEMI_MTH = value; } }
        public double DAYSWORKPERMONTH { get { return _DAYSWORKPERMONTH; } set { _DAYSWORKPERMONTH = value; } }
        public double NACTOW { get { return _NACTOW; } set { _NACTOW = value; } }
        public double NACTAW { get { return _NACTAW; } set { _NACTAW = value; } }
        public double NCPFORDWAGE { get { return _NCPFORDWAGE; } set { _NCPFORDWAGE = value; } }
        public double NCPFAWWAGE { get { return _NCPFAWWAGE; } set { _NCPFAWWAGE = value; } }
        public string FUND_LEVY { get { return _FUND_LEVY; } set { _FUND_LEVY = value; } }
        public DateTime PR_APPROVE_DATE { get { return _PR_APPROVE_DATE; } set { _PR_APPROVE_DATE = value; } }
        public DateTime PERIODSTARTDATE { get { return _PERIODSTARTDATE; } set { _PERIODSTARTDATE = value; } }
        public DateTime PERIODMIDDATE { get { return _PERIODMIDDATE; } set { _PERIODMIDDATE = value; } }
        public DateTime PERIODENDDATE { get { return _PERIODENDDATE; } set { _PERIODENDDATE = value; } }
        public string DEPARTMENT { get { return _DEPARTMENT; } set { _DEPARTMENT = value; } }
        public string COSTCENTER { get { return _COSTCENTER; } set { _COSTCENTER = value; } }
           
        /// <summary>
        /// Protected working fields with no initialisers, so the ints start at 0, the doubles at
        /// 0.0, the bools at false and the DateTimes at DateTime.MinValue. Derived classes can read
        /// and change them directly without going through a property.
        /// </summary>
        protected int NKOUNT;
        protected int ii;
        protected int i;
        protected int NYMONTH;
        protected int NYYEAR;
        protected int COUNT;
        protected double TOTAL;
        /// <summary>
        /// NDIVIDER starts at 0.0, and double division by zero does not throw: 100 / 0.0 gives
        /// positive infinity and 0 / 0.0 gives NaN, so a division done before the divider is
        /// assigned silently produces those values.
        /// </summary>
        protected double NDIVIDER;
        protected double NMULTIPLIER;
        protected DateTime DSTARTDATE;
        protected DateTime DENDDATE;
        /// <summary>
        /// Dates are held here as separate year, month and day ints, so an out-of-range part such
        /// as month 0 or day 31 in a 30-day month is accepted until a DateTime is built from the
        /// parts, which then throws ArgumentOutOfRangeException.
        /// </summary>
        protected int CANCELYEAR;
        protected int CANCELMONTH;
        protected int CANCELDAY;
        protected int YEAR;
        protected int MONTH;
        protected int DAY;
        protected int YEAR2;
        protected int MONTH2;
        protected int DAY2;
        protected int ISSYEAR;
        protected int ISSMONTH;
        protected int ISSDAY;
        protected int EXPYEAR;
        protected int EXPMONTH;
        protected int EXPDAY;
        protected int PRAPPYEAR;
        protected int PRAPPMONTH;
        protected int PRAPPDAY;
        protected bool ISPRORATEFUND;
        protected bool ISLEVY_MID;
    }
}
