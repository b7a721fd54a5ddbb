/*
 * Holds the inputs, intermediate figures and results of one employee's `CPF` calculation as a flat
 * set of mutable values. Each value is exposed through a get/set property. Every property here is
 * a plain pass-through: the setter stores the value exactly as given and the getter returns it,
 * with no validation, rounding, range check or change notification. No property reads or updates
 * any other, so related figures stay consistent only if the code that sets them keeps them so.
 * Most values start at their type's default; a few fields set a different starting value in their
 * declaration.
 */
namespace Lorrerex.PayrollCore.Core
{
    using System;

    public partial class CPF
    {
        /// <summary>
        /// Fields without an initializer start at the language defaults: 0 for `double` and `int`,
        /// false for `bool`, null for `string`, and default(DateTime) for `DateTime`. A value that
        /// was never assigned therefore reads the same as one explicitly set to that default, and
        /// nothing here can tell the two apart.
        /// </summary>
        private string _CATEGORY;
        private string _COMPANY;
        private double _NCPFWAGE;
        private bool _IS_FWL_CONVERT_PR;
        private double _FWL;
        private double _CPFEMPEE;
        private double _CPFEMPER;
        private double _CPFGROUP;
        /// <summary>
        /// `_DOB` is a non-nullable `DateTime`. A birth date that was never supplied reads as
        /// default(DateTime), which equals `DateTime.MinValue`, rather than as a missing value.
        /// </summary>
        private DateTime _DOB;
        private string _CFUND;
        /// <summary>
        /// `_PRYEAR` is stored as a `double`, while `_CPFYEAR` below is an `int`. The two are
        /// independent fields, and nothing here converts or compares one with the other.
        /// </summary>
        private double _PRYEAR;
        private string _CHECKTERM;
        private double _EMPLOYERCPFPAY;
        private double _EMPLOYEECPFPAY;
        private double _NEEVOLCPF;
        private double _NERVOLCPF;
        private int _CPFYEAR;
        private double _AGEOFEMPLOYEE;
        private double _NCURRENTMSOA;
        private double _NCURRENTMSOAWAGE;
        private double _NCURRENTMSO;
        private double _NCURRENTMSOWAGE;
        private double _NCURRENTEMPEECPF;
        private double _NCURRENTEMPERCPF;
        private double _NCURRENTOWWAGE;
        private double _NCURRENTAWWAGE;
        private double _NCURRENTGROSSWAGE;
        private double _NACTAWWAGE;
        private double _NCURRENTPAIDAW;
        private double _NCURRENTCPFWAGE;
        private double _NCURRENTUNIONWAGE;
        private double _NCURRENTOW;
        private double _NCURRENTAW;
        private string _BONUSFLAG;
        private double _EMPER_PERCENTAGE;
        private double _EMPEE_PERCENTAGE;
        private double _EMPER_VPERCENTAGE;
        private double _EMPEE_VPERCENTAGE;
        private double _MAX_CPF1;
        private double _MAX_CPF2;
        private double _FACTOR1_3;
        private double _FACTOR2_3;
        private double _FACTOR1A_3;
        private double _FACTOR2A_3;
        private double _WAGES1_3;
        private double _WAGES2_3;
        /// <summary>
        /// This field is exposed through the public property `HIRE_DATE`, not `HIRED_DATE`, so a
        /// search by either name alone will miss half of its uses.
        /// </summary>
        private DateTime _HIRED_DATE;
        /// <summary>
        /// `_NYEAR`, `_NMONTH` and `_NDAY` are plain integers that read 0 until set. Nothing here
        /// checks that they form a valid calendar date or ties them to any of the `DateTime`
        /// fields.
        /// </summary>
        private int _NYEAR;
        private int _NMONTH;
        private int _NDAY;
        private double _PLUSAMOUNT_ER;
        private double _PLUSAMOUNT_EE;
        private double _MINUSWAGES_ER;
        private double _MINUSWAGES_EE;
        /// <summary>
        /// `_TERMINATION_DATE` is non-nullable. An employee with no termination date set reads
        /// default(DateTime) here, the same value as `DateTime.MinValue`.
        /// </summary>
        private DateTime _TERMINATION_DATE;
        private bool _ISGETMTHCPF;
        private double _NWAGE;
        private double _NVCAMOUNT;
        /// <summary>
        /// Unlike the other `bool` fields, which start false, `_APPLYCEILING` starts true. A new
        /// instance reports `APPLYCEILING` as true until something sets it to false.
        /// </summary>
        private bool _APPLYCEILING = true;
        private double _NYTDOWWAGE;
        private double _NCPFAWCEILING;
        private double _NYTDACTAWWAGE;
        private double _NEWMAXCPF;
        private double _NFIXAMOUNT;
        private double _YTDSALARY;
        private double _NADJUBASIC;
        private double _NYTDMSOAWWAGE;
        private double _NYTDAWWAGE;
        private double _NMAXCPFWAGE;
        private string _EMPNAME;
        private string _EMPSTATUS;
        private double _LIMIT;
        private double _LIMIT2;
        private double _NCPFAWWAGE_SUB_CEILING;
        private double _NCPFAWCAP;
        /// <summary>
        /// This is a separate field from `_NYTDACTAWWAGE` above. Setting one leaves the other
        /// unchanged, so code that needs both must assign both.
        /// </summary>
        private double _NYTDACTAWWAGE_200701;
        private string _OLDPERIOD;
        private double _NTSDFWAGE;
        private double _NMSOWAGE;
        private double _NUNIONWAGE;
        private double _NADDAMT;
        private double _NMSOADDWAGE;
        private double _NAWCPFEMPEE;
        private double _NOWCPFEMPEE;
        private double _NAWCPFEMPER;
        private double _NOWCPFEMPER;
        /// <summary>
        /// `_NGROSSWAGE`, `_NCURRENTGROSSWAGE` and `_GROSSWAGE` are three independent stores.
        /// Nothing here derives one from another, so each holds only what was last written to it.
        /// </summary>
        private double _NGROSSWAGE;
        private double _NCURRENT_MSO_ADDON;
        private double _NOTWAGE;
        private double _NNPLDAY;
        private double _NABSENTDAY;
        /// <summary>
        /// Like the other `DateTime` fields, `_LAST_PAYMENT_DATE` reads default(DateTime) until
        /// assigned.
        /// </summary>
        private DateTime _LAST_PAYMENT_DATE;
        private string _ERR_CODE;
        /// <summary>
        /// `_NCPF_EE` and `_NCPF_ER` are kept apart from `_CPFEMPEE`, `_CPFEMPER`,
        /// `_EMPLOYEECPFPAY`, `_EMPLOYERCPFPAY`, `_NCURRENTEMPEECPF` and `_NCURRENTEMPERCPF`. None
        /// of these fields is computed from another in this class.
        /// </summary>
        private double _NCPF_EE;
        private double _NCPF_ER;
        private string _INCLUDEVOLUNTORY;
        /// <summary>
        /// `_LASTWEEK` starts at 5 rather than 0, so a new instance reports `LASTWEEK` as 5 until
        /// it is set.
        /// </summary>
        private int _LASTWEEK = 5;
        private string _VOLNTRY_DESC;
        private double _EE_VOLNTRY_FUND;
        private double _ER_VOLNTRY_FUND;
        private double _NTOTAL_NPLDAY;
        private double _NTOTAL_NPLHOUR;
        private double _NTOTAL_ABSENT;
        private double _NTOTAL_NPL;
        private double _NTOTAL_SHIFTALLOWANCE;
        private double _NTOTAL_OT;
        private double _NTOTAL_RD;
        private double _NNPLFWL;
        /// <summary>
        /// `_NEXRATE` starts at 0, while `_NEXRATE_LOCAL` on the next line starts at 1.0. The two
        /// fields have different starting values even though they are declared side by side.
        /// </summary>
        private double _NEXRATE;
        private double _NEXRATE_LOCAL = 1.0;
        private double _NCONVERTFWL;
        private string _RENEWAL;
        /// <summary>
        /// `_EMP_PASS_EXPIRY`, `_EMP_PASS_CANCEL` and `_EMP_PASS_ISSUE_DATE` are non-nullable. Each
        /// reads default(DateTime) when no date has been supplied.
        /// </summary>
        private DateTime _EMP_PASS_EXPIRY;
        private DateTime _EMP_PASS_CANCEL;
        private DateTime _EMP_PASS_ISSUE_DATE;
        private double _NWKDAY;
        private double _NWORKINGDAY;
        private double _WORKDAYSHALF;
        private double _WORKDAYFHALF;
        private bool _ISSEMIMONTHLYSTAFF;
        private string _FUND_CLASS;
        private double _NYTDMSOADD;
        private string _CUSTOMID1;
        private double _NSDFWAGE;
        private double _SDFCEILING_PERCENT;
        private double _SDFMIN_AMOUNT;
        private double _SDFCEILING_AMOUNT;
        private string _NK_NO;
        private double _NFUNDWAGE;
        private double _BASIC;
        private double _NBONUSUNIONWAGE;
        private string _CFUNDCODE;
        private string _RFUND_CODE1;
        private double _NTOTALALLOW;
        private double _NTOTALATDOLLAR;
        private string _RFUND_CODE2;
        private string _SERVICE_CODE;
        private double _TOTAL_SERVAMT;
        private bool _ISDAILYRATESTAFF;
        private double _NDAILYRATE;
        private double _NALLOWANCESUB_GRP;
        /// <summary>
        /// `_ANNUALCODE` starts as an empty string rather than null. Reading `ANNUALCODE` on a
        /// fresh instance therefore never yields null, unlike most string properties here.
        /// </summary>
        private string _ANNUALCODE = string.Empty;
        private double _EFFECTIVEBASESALARY;
        private double _HRSWORKPERDAY;
        private double _DAYWORKPERWEEK;
        private double _WKDAYVALUE;
        private double _NWKMONTH;
        private double _LASTMTHNDAYS;
        private double _HRSWORKPERYEAR;
        private double _NMONTHPERYEAR;
        /// <summary>
        /// `_SHF_AVG_MTH` starts at 1 rather than 0.
        /// </summary>
        private int _SHF_AVG_MTH = 1;
        private double _SDF_FINAL;
        private double _FUND_CONTRIBUTE;
        private double _NBONUSAMT;
        private double _NTOTALDEDUCT;
        private double _NALLOWWAGE;
        private double _NDEDUCTWAGE;
        private double _NTOTALCPFDEDUCT;
        private double _GROSSWAGE;
        private double _NETWAGE;
        private string _COMPANYCODE;
        private string _PROFILECODE;
        private string _ISINCPREFIXS;
        private string _DEDUCT_MID_CPF;
        private string _CODE4;
        private double _MSOMAX;
        private string _OEA_IRA;
        private double _MSOADDMAX;
        private string _CP38_CODE;
        private string _ADD_FUND;
        private string _IS_FIX_GRP;
        private string _CODE2;
        /// <summary>
        /// `_BUNIONCODE` through `_ACTUAL_FUND_LEVY` are initialized to empty strings, so their
        /// getters return a non-null value on a new instance. The string fields declared above
        /// them, apart from `_ANNUALCODE`, return null until set.
        /// </summary>
        private string _BUNIONCODE = "";
        private string _LOCAL_CURR_CODE = "";
        private string _TRANS_CURR_CODE = string.Empty;
        private string _CUSTOMIZE_COMPANY = string.Empty;
        private string _ACTUAL_FUND_LEVY = string.Empty;
        /// <summary>
        /// `_DEDUCT_FUND` starts as `"F"`, the only string field here with non-empty starting text.
        /// </summary>
        private string _DEDUCT_FUND = "F";
        /// <summary>
        /// Each property from here on is named after its backing field without the leading
        /// underscore, with one exception: `HIRE_DATE` stores into `_HIRED_DATE`. Assigning null to
        /// a string property stores null, even where the field started as an empty string.
        /// </summary>
        public string CATEGORY
        {
            get
            {
                return this._CATEGORY;
            }
            set
            {
                this._CATEGORY = value;
            }
        }

        public string COMPANY
        {
            get
            {
                return this._COMPANY;
            }
            set
            {
                this._COMPANY = value;
            }
        }

        public double NCPFWAGE
        {
            get
            {
                return this._NCPFWAGE;
            }
            set
            {
                this._NCPFWAGE = value;
            }
        }

        public bool IS_FWL_CONVERT_PR
        {
            get
            {
                return this._IS_FWL_CONVERT_PR;
            }
            set
            {
                this._IS_FWL_CONVERT_PR = value;
            }
        }

        public double FWL
        {
            get
            {
                return this._FWL;
            }
            set
            {
                this._FWL = value;
            }
        }

        public double CPFEMPEE
        {
            get
            {
                return this._CPFEMPEE;
            }
            set
            {
                this._CPFEMPEE = value;
            }
        }

        public double CPFEMPER
        {
            get
            {
                return this._CPFEMPER;
            }
            set
            {
                this._CPFEMPER = value;
            }
        }

        public double CPFGROUP
        {
            get
            {
                return this._CPFGROUP;
            }
            set
            {
                this._CPFGROUP = value;
            }
        }

        public DateTime DOB
        {
            get
            {
                return this._DOB;
            }
            set
            {
                this._DOB = value;
            }
        }

        public string CFUND
        {
            get
            {
                return this._CFUND;
            }
            set
            {
                this._CFUND = value;
            }
        }

        public double PRYEAR
        {
            get
            {
                return this._PRYEAR;
            }
            set
            {
                this._PRYEAR = value;
            }
        }

        public string CHECKTERM
        {
            get
            {
                return this._CHECKTERM;
            }
            set
            {
                this._CHECKTERM = value;
            }
        }

        public double EMPLOYERCPFPAY
        {
            get
            {
                return this._EMPLOYERCPFPAY;
            }
            set
            {
                this._EMPLOYERCPFPAY = value;
            }
        }

        public double EMPLOYEECPFPAY
        {
            get
            {
                return this._EMPLOYEECPFPAY;
            }
            set
            {
                this._EMPLOYEECPFPAY = value;
            }
        }

        public double NEEVOLCPF
        {
            get
            {
                return this._NEEVOLCPF;
            }
            set
            {
                this._NEEVOLCPF = value;
            }
        }

        public double NERVOLCPF
        {
            get
            {
                return this._NERVOLCPF;
            }
            set
            {
                this._NERVOLCPF = value;
            }
        }

        public int CPFYEAR
        {
            get
            {
                return this._CPFYEAR;
            }
            set
            {
                this._CPFYEAR = value;
            }
        }

        public double AGEOFEMPLOYEE
        {
            get
            {
                return this._AGEOFEMPLOYEE;
            }
            set
            {
                this._AGEOFEMPLOYEE = value;
            }
        }

        public double NCURRENTMSOA
        {
            get
            {
                return this._NCURRENTMSOA;
            }
            set
            {
                this._NCURRENTMSOA = value;
            }
        }

        public double NCURRENTMSOAWAGE
        {
            get
            {
                return this._NCURRENTMSOAWAGE;
            }
            set
            {
                this._NCURRENTMSOAWAGE = value;
            }
        }

        public double NCURRENTMSO
        {
            get
            {
                return this._NCURRENTMSO;
            }
            set
            {
                this._NCURRENTMSO = value;
            }
        }

        public double NCURRENTMSOWAGE
        {
            get
            {
                return this._NCURRENTMSOWAGE;
            }
            set
            {
                this._NCURRENTMSOWAGE = value;
            }
        }

        public double NCURRENTEMPEECPF
        {
            get
            {
                return this._NCURRENTEMPEECPF;
            }
            set
            {
                this._NCURRENTEMPEECPF = value;
            }
        }

        public double NCURRENTEMPERCPF
        {
            get
            {
                return this._NCURRENTEMPERCPF;
            }
            set
            {
                this._NCURRENTEMPERCPF = value;
            }
        }

        public double NCURRENTOWWAGE
        {
            get
            {
                return this._NCURRENTOWWAGE;
            }
            set
            {
                this._NCURRENTOWWAGE = value;
            }
        }

        public double NCURRENTAWWAGE
        {
            get
            {
                return this._NCURRENTAWWAGE;
            }
            set
            {
                this._NCURRENTAWWAGE = value;
            }
        }

        public double NCURRENTGROSSWAGE
        {
            get
            {
                return this._NCURRENTGROSSWAGE;
            }
            set
            {
                this._NCURRENTGROSSWAGE = value;
            }
        }

        public double NACTAWWAGE
        {
            get
            {
                return this._NACTAWWAGE;
            }
            set
            {
                this._NACTAWWAGE = value;
            }
        }

        public double NCURRENTPAIDAW
        {
            get
            {
                return this._NCURRENTPAIDAW;
            }
            set
            {
                this._NCURRENTPAIDAW = value;
            }
        }

        public double NCURRENTCPFWAGE
        {
            get
            {
                return this._NCURRENTCPFWAGE;
            }
            set
            {
                this._NCURRENTCPFWAGE = value;
            }
        }

        public double NCURRENTUNIONWAGE
        {
            get
            {
                return this._NCURRENTUNIONWAGE;
            }
            set
            {
                this._NCURRENTUNIONWAGE = value;
            }
        }

        public double NCURRENTOW
        {
            get
            {
                return this._NCURRENTOW;
            }
            set
            {
                this._NCURRENTOW = value;
            }
        }

        public double NCURRENTAW
        {
            get
            {
                return this._NCURRENTAW;
            }
            set
            {
                this._NCURRENTAW = value;
            }
        }

        public string BONUSFLAG
        {
            get
            {
                return this._BONUSFLAG;
            }
            set
            {
                this._BONUSFLAG = value;
            }
        }

        public double EMPER_PERCENTAGE
        {
            get
            {
                return this._EMPER_PERCENTAGE;
            }
            set
            {
                this._EMPER_PERCENTAGE = value;
            }
        }

        public double EMPEE_PERCENTAGE
        {
            get
            {
                return this._EMPEE_PERCENTAGE;
            }
            set
            {
                this._EMPEE_PERCENTAGE = value;
            }
        }

        public double EMPER_VPERCENTAGE
        {
            get
            {
                return this._EMPER_VPERCENTAGE;
            }
            set
            {
                this._EMPER_VPERCENTAGE = value;
            }
        }

        public double EMPEE_VPERCENTAGE
        {
            get
            {
                return this._EMPEE_VPERCENTAGE;
            }
            set
            {
                this._EMPEE_VPERCENTAGE = value;
            }
        }

        public double MAX_CPF1
        {
            get
            {
                return this._MAX_CPF1;
            }
            set
            {
                this._MAX_CPF1 = value;
            }
        }

        public double MAX_CPF2
        {
            get
            {
                return this._MAX_CPF2;
            }
            set
            {
                this._MAX_CPF2 = value;
            }
        }

        public double FACTOR1_3
        {
            get
            {
                return this._FACTOR1_3;
            }
            set
            {
                this._FACTOR1_3 = value;
            }
        }

        public double FACTOR2_3
        {
            get
            {
                return this._FACTOR2_3;
            }
            set
            {
                this._FACTOR2_3 = value;
            }
        }

        public double FACTOR1A_3
        {
            get
            {
                return this._FACTOR1A_3;
            }
            set
            {
                this._FACTOR1A_3 = value;
            }
        }

        public double FACTOR2A_3
        {
            get
            {
                return this._FACTOR2A_3;
            }
            set
            {
                this._FACTOR2A_3 = value;
            }
        }

        public double WAGES1_3
        {
            get
            {
                return this._WAGES1_3;
            }
            set
            {
                this._WAGES1_3 = value;
            }
        }

        public double WAGES2_3
        {
            get
            {
                return this._WAGES2_3;
            }
            set
            {
                this._WAGES2_3 = value;
            }
        }

        /// <summary>
        /// `HIRE_DATE` reads and writes the field `_HIRED_DATE`.
        /// </summary>
        public DateTime HIRE_DATE
        {
            get
            {
                return this._HIRED_DATE;
            }
            set
            {
                this._HIRED_DATE = value;
            }
        }

        public int NYEAR
        {
            get
            {
                return this._NYEAR;
            }
            set
            {
                this._NYEAR = value;
            }
        }

        public int NMONTH
        {
            get
            {
                return this._NMONTH;
            }
            set
            {
                this._NMONTH = value;
            }
        }

        public int NDAY
        {
            get
            {
                return this._NDAY;
            }
            set
            {
                this._NDAY = value;
            }
        }

        public double PLUSAMOUNT_ER
        {
            get
            {
                return this._PLUSAMOUNT_ER;
            }
            set
            {
                this._PLUSAMOUNT_ER = value;
            }
        }

        public double PLUSAMOUNT_EE
        {
            get
            {
                return this._PLUSAMOUNT_EE;
            }
            set
            {
                this._PLUSAMOUNT_EE = value;
            }
        }

        public double MINUSWAGES_ER
        {
            get
            {
                return this._MINUSWAGES_ER;
            }
            set
            {
                this._MINUSWAGES_ER = value;
            }
        }

        public double MINUSWAGES_EE
        {
            get
            {
                return this._MINUSWAGES_EE;
            }
            set
            {
                this._MINUSWAGES_EE = value;
            }
        }

        public DateTime TERMINATION_DATE
        {
            get
            {
                return this._TERMINATION_DATE;
            }
            set
            {
                this._TERMINATION_DATE = value;
            }
        }

        public bool ISGETMTHCPF
        {
            get
            {
                return this._ISGETMTHCPF;
            }
            set
            {
                this._ISGETMTHCPF = value;
            }
        }

        public double NWAGE
        {
            get
            {
                return this._NWAGE;
            }
            set
            {
                this._NWAGE = value;
            }
        }

        public double NVCAMOUNT
        {
            get
            {
                return this._NVCAMOUNT;
            }
            set
            {
                this._NVCAMOUNT = value;
            }
        }

        /// <summary>
        /// `APPLYCEILING` reports true on a new instance, because its field is initialized to true.
        /// </summary>
        public bool APPLYCEILING
        {
            get
            {
                return this._APPLYCEILING;
            }
            set
            {
                this._APPLYCEILING = value;
            }
        }

        public double NYTDOWWAGE
        {
            get
            {
                return this._NYTDOWWAGE;
            }
            set
            {
                this._NYTDOWWAGE = value;
            }
        }

        public double NCPFAWCEILING
        {
            get
            {
                return this._NCPFAWCEILING;
            }
            set
            {
                this._NCPFAWCEILING = value;
            }
        }

        public double NYTDACTAWWAGE
        {
            get
            {
                return this._NYTDACTAWWAGE;
            }
            set
            {
                this._NYTDACTAWWAGE = value;
            }
        }

        public double NEWMAXCPF
        {
            get
            {
                return this._NEWMAXCPF;
            }
            set
            {
                this._NEWMAXCPF = value;
            }
        }

        public double NFIXAMOUNT
        {
            get
            {
                return this._NFIXAMOUNT;
            }
            set
            {
                this._NFIXAMOUNT = value;
            }
        }

        public double YTDSALARY
        {
            get
            {
                return this._YTDSALARY;
            }
            set
            {
                this._YTDSALARY = value;
            }
        }

        public double NADJUBASIC
        {
            get
            {
                return this._NADJUBASIC;
            }
            set
            {
                this._NADJUBASIC = value;
            }
        }

        public double NYTDMSOAWWAGE
        {
            get
            {
                return this._NYTDMSOAWWAGE;
            }
            set
            {
                this._NYTDMSOAWWAGE = value;
            }
        }

        public double NYTDAWWAGE
        {
            get
            {
                return this._NYTDAWWAGE;
            }
            set
            {
                this._NYTDAWWAGE = value;
            }
        }

        public double NMAXCPFWAGE
        {
            get
            {
                return this._NMAXCPFWAGE;
            }
            set
            {
                this._NMAXCPFWAGE = value;
            }
        }

        public string EMPNAME
        {
            get
            {
                return this._EMPNAME;
            }
            set
            {
                this._EMPNAME = value;
            }
        }

        public string EMPSTATUS
        {
            get
            {
                return this._EMPSTATUS;
            }
            set
            {
                this._EMPSTATUS = value;
            }
        }

        public double LIMIT
        {
            get
            {
                return this._LIMIT;
            }
            set
            {
                this._LIMIT = value;
            }
        }

        public double LIMIT2
        {
            get
            {
                return this._LIMIT2;
            }
            set
            {
                this._LIMIT2 = value;
            }
        }

        public double NCPFAWWAGE_SUB_CEILING
        {
            get
            {
                return this._NCPFAWWAGE_SUB_CEILING;
            }
            set
            {
                this._NCPFAWWAGE_SUB_CEILING = value;
            }
        }

        public double NCPFAWCAP
        {
            get
            {
                return this._NCPFAWCAP;
            }
            set
            {
                this._NCPFAWCAP = value;
            }
        }

        /// <summary>
        /// `NYTDACTAWWAGE_200701` is independent of `NYTDACTAWWAGE`. Writing either property leaves
        /// the other untouched.
        /// </summary>
        public double NYTDACTAWWAGE_200701
        {
            get
            {
                return this._NYTDACTAWWAGE_200701;
            }
            set
            {
                this._NYTDACTAWWAGE_200701 = value;
            }
        }

        public string OLDPERIOD
        {
            get
            {
                return this._OLDPERIOD;
            }
            set
            {
                this._OLDPERIOD = value;
            }
        }

        public double NTSDFWAGE
        {
            get
            {
                return this._NTSDFWAGE;
            }
            set
            {
                this._NTSDFWAGE = value;
            }
        }

        public double NMSOWAGE
        {
            get
            {
                return this._NMSOWAGE;
            }
            set
            {
                this._NMSOWAGE = value;
            }
        }

        public double NUNIONWAGE
        {
            get
            {
                return this._NUNIONWAGE;
            }
            set
            {
                this._NUNIONWAGE = value;
            }
        }

        public double NADDAMT
        {
            get
            {
                return this._NADDAMT;
            }
            set
            {
                this._NADDAMT = value;
            }
        }

        public double NMSOADDWAGE
        {
            get
            {
                return this._NMSOADDWAGE;
            }
            set
            {
                this._NMSOADDWAGE = value;
            }
        }

        public double NAWCPFEMPEE
        {
            get
            {
                return this._NAWCPFEMPEE;
            }
            set
            {
                this._NAWCPFEMPEE = value;
            }
        }

        public double NOWCPFEMPEE
        {
            get
            {
                return this._NOWCPFEMPEE;
            }
            set
            {
                this._NOWCPFEMPEE = value;
            }
        }

        public double NAWCPFEMPER
        {
            get
            {
                return this._NAWCPFEMPER;
            }
            set
            {
                this._NAWCPFEMPER = value;
            }
        }

        public double NOWCPFEMPER
        {
            get
            {
                return this._NOWCPFEMPER;
            }
            set
            {
                this._NOWCPFEMPER = value;
            }
        }

        public double NGROSSWAGE
        {
            get
            {
                return this._NGROSSWAGE;
            }
            set
            {
                this._NGROSSWAGE = value;
            }
        }

        public double NCURRENT_MSO_ADDON
        {
            get
            {
                return this._NCURRENT_MSO_ADDON;
            }
            set
            {
                this._NCURRENT_MSO_ADDON = value;
            }
        }

        public double NOTWAGE
        {
            get
            {
                return this._NOTWAGE;
            }
            set
            {
                this._NOTWAGE = value;
            }
        }

        public double NNPLDAY
        {
            get
            {
                return this._NNPLDAY;
            }
            set
            {
                this._NNPLDAY = value;
            }
        }

        public double NABSENTDAY
        {
            get
            {
                return this._NABSENTDAY;
            }
            set
            {
                this._NABSENTDAY = value;
            }
        }

        public DateTime LAST_PAYMENT_DATE
        {
            get
            {
                return this._LAST_PAYMENT_DATE;
            }
            set
            {
                this._LAST_PAYMENT_DATE = value;
            }
        }

        public string ERR_CODE
        {
            get
            {
                return this._ERR_CODE;
            }
            set
            {
                this._ERR_CODE = value;
            }
        }

        public double NCPF_EE
        {
            get
            {
                return this._NCPF_EE;
            }
            set
            {
                this._NCPF_EE = value;
            }
        }

        public double NCPF_ER
        {
            get
            {
                return this._NCPF_ER;
            }
            set
            {
                this._NCPF_ER = value;
            }
        }

        public string INCLUDEVOLUNTORY
        {
            get
            {
                return this._INCLUDEVOLUNTORY;
            }
            set
            {
                this._INCLUDEVOLUNTORY = value;
            }
        }

        /// <summary>
        /// `LASTWEEK` returns 5 until a caller assigns a different value.
        /// </summary>
        public int LASTWEEK
        {
            get
            {
                return this._LASTWEEK;
            }
            set
            {
                this._LASTWEEK = value;
            }
        }

        public string VOLNTRY_DESC
        {
            get
            {
                return this._VOLNTRY_DESC;
            }
            set
            {
                this._VOLNTRY_DESC = value;
            }
        }

        public double EE_VOLNTRY_FUND
        {
            get
            {
                return this._EE_VOLNTRY_FUND;
            }
            set
            {
                this._EE_VOLNTRY_FUND = value;
            }
        }

        public double ER_VOLNTRY_FUND
        {
            get
            {
                return this._ER_VOLNTRY_FUND;
            }
            set
            {
                this._ER_VOLNTRY_FUND = value;
            }
        }

        public double NTOTAL_NPLDAY
        {
            get
            {
                return this._NTOTAL_NPLDAY;
            }
            set
            {
                this._NTOTAL_NPLDAY = value;
            }
        }

        public double NTOTAL_NPLHOUR
        {
            get
            {
                return this._NTOTAL_NPLHOUR;
            }
            set
            {
                this._NTOTAL_NPLHOUR = value;
            }
        }

        public double NTOTAL_ABSENT
        {
            get
            {
                return this._NTOTAL_ABSENT;
            }
            set
            {
                this._NTOTAL_ABSENT = value;
            }
        }

        public double NTOTAL_NPL
        {
            get
            {
                return this._NTOTAL_NPL;
            }
            set
            {
                this._NTOTAL_NPL = value;
            }
        }

        public double NTOTAL_SHIFTALLOWANCE
        {
            get
            {
                return this._NTOTAL_SHIFTALLOWANCE;
            }
            set
            {
                this._NTOTAL_SHIFTALLOWANCE = value;
            }
        }

        public double NTOTAL_OT
        {
            get
            {
                return this._NTOTAL_OT;
            }
            set
            {
                this._NTOTAL_OT = value;
            }
        }

        public double NTOTAL_RD
        {
            get
            {
                return this._NTOTAL_RD;
            }
            set
            {
                this._NTOTAL_RD = value;
            }
        }

        public double NNPLFWL
        {
            get
            {
                return this._NNPLFWL;
            }
            set
            {
                this._NNPLFWL = value;
            }
        }

        public double NEXRATE
        {
            get
            {
                return this._NEXRATE;
            }
            set
            {
                this._NEXRATE = value;
            }
        }

        /// <summary>
        /// `NEXRATE_LOCAL` returns 1.0 until set, whereas `NEXRATE` returns 0.
        /// </summary>
        public double NEXRATE_LOCAL
        {
            get
            {
                return this._NEXRATE_LOCAL;
            }
            set
            {
                this._NEXRATE_LOCAL = value;
            }
        }

        public double NCONVERTFWL
        {
            get
            {
                return this._NCONVERTFWL;
            }
            set
            {
                this._NCONVERTFWL = value;
            }
        }

        public string RENEWAL
        {
            get
            {
                return this._RENEWAL;
            }
            set
            {
                this._RENEWAL = value;
            }
        }

        public DateTime EMP_PASS_EXPIRY
        {
            get
            {
                return this._EMP_PASS_EXPIRY;
            }
            set
            {
                this._EMP_PASS_EXPIRY = value;
            }
        }

        public DateTime EMP_PASS_CANCEL
        {
            get
            {
                return this._EMP_PASS_CANCEL;
            }
            set
            {
                this._EMP_PASS_CANCEL = value;
            }
        }

        public DateTime EMP_PASS_ISSUE_DATE
        {
            get
            {
                return this._EMP_PASS_ISSUE_DATE;
            }
            set
            {
                this._EMP_PASS_ISSUE_DATE = value;
            }
        }

        public double NWKDAY
        {
            get
            {
                return this._NWKDAY;
            }
            set
            {
                this._NWKDAY = value;
            }
        }

        public double NWORKINGDAY
        {
            get
            {
                return this._NWORKINGDAY;
            }
            set
            {
                this._NWORKINGDAY = value;
            }
        }

        public double WORKDAYSHALF
        {
            get
            {
                return this._WORKDAYSHALF;
            }
            set
            {
                this._WORKDAYSHALF = value;
            }
        }

        public double WORKDAYFHALF
        {
            get
            {
                return this._WORKDAYFHALF;
            }
            set
            {
                this._WORKDAYFHALF = value;
            }
        }

        public bool ISSEMIMONTHLYSTAFF
        {
            get
            {
                return this._ISSEMIMONTHLYSTAFF;
            }
            set
            {
                this._ISSEMIMONTHLYSTAFF = value;
            }
        }

        public string FUND_CLASS
        {
            get
            {
                return this._FUND_CLASS;
            }
            set
            {
                this._FUND_CLASS = value;
            }
        }

        public double NYTDMSOADD
        {
            get
            {
                return this._NYTDMSOADD;
            }
            set
            {
                this._NYTDMSOADD = value;
            }
        }

        public string CUSTOMID1
        {
            get
            {
                return this._CUSTOMID1;
            }
            set
            {
                this._CUSTOMID1 = value;
            }
        }

        public double NSDFWAGE
        {
            get
            {
                return this._NSDFWAGE;
            }
            set
            {
                this._NSDFWAGE = value;
            }
        }

        public double SDFCEILING_PERCENT
        {
            get
            {
                return this._SDFCEILING_PERCENT;
            }
            set
            {
                this._SDFCEILING_PERCENT = value;
            }
        }

        public double SDFMIN_AMOUNT
        {
            get
            {
                return this._SDFMIN_AMOUNT;
            }
            set
            {
                this._SDFMIN_AMOUNT = value;
            }
        }

        public double SDFCEILING_AMOUNT
        {
            get
            {
                return this._SDFCEILING_AMOUNT;
            }
            set
            {
                this._SDFCEILING_AMOUNT = value;
            }
        }

        public string NK_NO
        {
            get
            {
                return this._NK_NO;
            }
            set
            {
                this._NK_NO = value;
            }
        }

        public double NFUNDWAGE
        {
            get
            {
                return this._NFUNDWAGE;
            }
            set
            {
                this._NFUNDWAGE = value;
            }
        }

        public double BASIC
        {
            get
            {
                return this._BASIC;
            }
            set
            {
                this._BASIC = value;
            }
        }

        public double NBONUSUNIONWAGE
        {
            get
            {
                return this._NBONUSUNIONWAGE;
            }
            set
            {
                this._NBONUSUNIONWAGE = value;
            }
        }

        public string CFUNDCODE
        {
            get
            {
                return this._CFUNDCODE;
            }
            set
            {
                this._CFUNDCODE = value;
            }
        }

        public string RFUND_CODE1
        {
            get
            {
                return this._RFUND_CODE1;
            }
            set
            {
                this._RFUND_CODE1 = value;
            }
        }

        public double NTOTALALLOW
        {
            get
            {
                return this._NTOTALALLOW;
            }
            set
            {
                this._NTOTALALLOW = value;
            }
        }

        public double NTOTALATDOLLAR
        {
            get
            {
                return this._NTOTALATDOLLAR;
            }
            set
            {
                this._NTOTALATDOLLAR = value;
            }
        }

        public string RFUND_CODE2
        {
            get
            {
                return this._RFUND_CODE2;
            }
            set
            {
                this._RFUND_CODE2 = value;
            }
        }

        public string SERVICE_CODE
        {
            get
            {
                return this._SERVICE_CODE;
            }
            set
            {
                this._SERVICE_CODE = value;
            }
        }

        public double TOTAL_SERVAMT
        {
            get
            {
                return this._TOTAL_SERVAMT;
            }
            set
            {
                this._TOTAL_SERVAMT = value;
            }
        }

        public bool ISDAILYRATESTAFF
        {
            get
            {
                return this._ISDAILYRATESTAFF;
            }
            set
            {
                this._ISDAILYRATESTAFF = value;
            }
        }

        public double NDAILYRATE
        {
            get
            {
                return this._NDAILYRATE;
            }
            set
            {
                this._NDAILYRATE = value;
            }
        }

        public double NALLOWANCESUB_GRP
        {
            get
            {
                return this._NALLOWANCESUB_GRP;
            }
            set
            {
                this._NALLOWANCESUB_GRP = value;
            }
        }

        public string ANNUALCODE
        {
            get
            {
                return this._ANNUALCODE;
            }
            set
            {
                this._ANNUALCODE = value;
            }
        }

        public double EFFECTIVEBASESALARY
        {
            get
            {
                return this._EFFECTIVEBASESALARY;
            }
            set
            {
                this._EFFECTIVEBASESALARY = value;
            }
        }

        public double HRSWORKPERDAY
        {
            get
            {
                return this._HRSWORKPERDAY;
            }
            set
            {
                this._HRSWORKPERDAY = value;
            }
        }

        public double DAYWORKPERWEEK
        {
            get
            {
                return this._DAYWORKPERWEEK;
            }
            set
            {
                this._DAYWORKPERWEEK = value;
            }
        }

        public double WKDAYVALUE
        {
            get
            {
                return this._WKDAYVALUE;
            }
            set
            {
                this._WKDAYVALUE = value;
            }
        }

        public double NWKMONTH
        {
            get
            {
                return this._NWKMONTH;
            }
            set
            {
                this._NWKMONTH = value;
            }
        }

        public double LASTMTHNDAYS
        {
            get
            {
                return this._LASTMTHNDAYS;
            }
            set
            {
                this._LASTMTHNDAYS = value;
            }
        }

        public double HRSWORKPERYEAR
        {
            get
            {
                return this._HRSWORKPERYEAR;
            }
            set
            {
                this._HRSWORKPERYEAR = value;
            }
        }

        public double NMONTHPERYEAR
        {
            get
            {
                return this._NMONTHPERYEAR;
            }
            set
            {
                this._NMONTHPERYEAR = value;
            }
        }

        /// <summary>
        /// `SHF_AVG_MTH` returns 1 until set.
        /// </summary>
        public int SHF_AVG_MTH
        {
            get
            {
                return this._SHF_AVG_MTH;
            }
            set
            {
                this._SHF_AVG_MTH = value;
            }
        }

        public double SDF_FINAL
        {
            get
            {
                return this._SDF_FINAL;
            }
            set
            {
                this._SDF_FINAL = value;
            }
        }

        public double FUND_CONTRIBUTE
        {
            get
            {
                return this._FUND_CONTRIBUTE;
            }
            set
            {
                this._FUND_CONTRIBUTE = value;
            }
        }

        public double NBONUSAMT
        {
            get
            {
                return this._NBONUSAMT;
            }
            set
            {
                this._NBONUSAMT = value;
            }
        }

        public double NTOTALDEDUCT
        {
            get
            {
                return this._NTOTALDEDUCT;
            }
            set
            {
                this._NTOTALDEDUCT = value;
            }
        }

        public double NALLOWWAGE
        {
            get
            {
                return this._NALLOWWAGE;
            }
            set
            {
                this._NALLOWWAGE = value;
            }
        }

        public double NDEDUCTWAGE
        {
            get
            {
                return this._NDEDUCTWAGE;
            }
            set
            {
                this._NDEDUCTWAGE = value;
            }
        }

        public double NTOTALCPFDEDUCT
        {
            get
            {
                return this._NTOTALCPFDEDUCT;
            }
            set
            {
                this._NTOTALCPFDEDUCT = value;
            }
        }

        /// <summary>
        /// `GROSSWAGE` is separate from `NGROSSWAGE` and `NCURRENTGROSSWAGE`. Setting it does not
        /// change either of them.
        /// </summary>
        public double GROSSWAGE
        {
            get
            {
                return this._GROSSWAGE;
            }
            set
            {
                this._GROSSWAGE = value;
            }
        }

        public double NETWAGE
        {
            get
            {
                return this._NETWAGE;
            }
            set
            {
                this._NETWAGE = value;
            }
        }

        public string COMPANYCODE
        {
            get
            {
                return this._COMPANYCODE;
            }
            set
            {
                this._COMPANYCODE = value;
            }
        }

        public string PROFILECODE
        {
            get
            {
                return this._PROFILECODE;
            }
            set
            {
                this._PROFILECODE = value;
            }
        }

        public string ISINCPREFIXS
        {
            get
            {
                return this._ISINCPREFIXS;
            }
            set
            {
                this._ISINCPREFIXS = value;
            }
        }

        public string DEDUCT_MID_CPF
        {
            get
            {
                return this._DEDUCT_MID_CPF;
            }
            set
            {
                this._DEDUCT_MID_CPF = value;
            }
        }

        public string CODE4
        {
            get
            {
                return this._CODE4;
            }
            set
            {
                this._CODE4 = value;
            }
        }

        public double MSOMAX
        {
            get
            {
                return this._MSOMAX;
            }
            set
            {
                this._MSOMAX = value;
            }
        }

        public string OEA_IRA
        {
            get
            {
                return this._OEA_IRA;
            }
            set
            {
                this._OEA_IRA = value;
            }
        }

        public double MSOADDMAX
        {
            get
            {
                return this._MSOADDMAX;
            }
            set
            {
                this._MSOADDMAX = value;
            }
        }

        public string CP38_CODE
        {
            get
            {
                return this._CP38_CODE;
            }
            set
            {
                this._CP38_CODE = value;
            }
        }

        public string ADD_FUND
        {
            get
            {
                return this._ADD_FUND;
            }
            set
            {
                this._ADD_FUND = value;
            }
        }

        public string IS_FIX_GRP
        {
            get
            {
                return this._IS_FIX_GRP;
            }
            set
            {
                this._IS_FIX_GRP = value;
            }
        }

        public string CODE2
        {
            get
            {
                return this._CODE2;
            }
            set
            {
                this._CODE2 = value;
            }
        }

        public string BUNIONCODE
        {
            get
            {
                return this._BUNIONCODE;
            }
            set
            {
                this._BUNIONCODE = value;
            }
        }

        public string LOCAL_CURR_CODE
        {
            get
            {
                return this._LOCAL_CURR_CODE;
            }
            set
            {
                this._LOCAL_CURR_CODE = value;
            }
        }

        public string TRANS_CURR_CODE
        {
            get
            {
                return this._TRANS_CURR_CODE;
            }
            set
            {
                this._TRANS_CURR_CODE = value;
            }
        }

        public string CUSTOMIZE_COMPANY
        {
            get
            {
                return this._CUSTOMIZE_COMPANY;
            }
            set
            {
                this._CUSTOMIZE_COMPANY = value;
            }
        }

        public string ACTUAL_FUND_LEVY
        {
            get
            {
                return this._ACTUAL_FUND_LEVY;
            }
            set
            {
                this._ACTUAL_FUND_LEVY = value;
            }
        }

        /// <summary>
        /// `DEDUCT_FUND` returns `"F"` until a caller assigns another value.
        /// </summary>
        public string DEDUCT_FUND
        {
            get
            {
                return this._DEDUCT_FUND;
            }
            set
            {
                this._DEDUCT_FUND = value;
            }
        }

        /// <summary>
        /// The five auto-implemented `_CV` properties shadow the names of `NALLOWWAGE`,
        /// `NDEDUCTWAGE`, `NTOTALDEDUCT`, `NTOTALALLOW` and `NBONUSAMT`, but each has its own
        /// storage. They start at 0 and are never filled from their namesakes by this code, so each
        /// pair must be assigned separately.
        /// </summary>
        public double NALLOWWAGE_CV { get; set; }

        public double NDEDUCTWAGE_CV { get; set; }

        public double NTOTALDEDUCT_CV { get; set; }

        public double NTOTALALLOW_CV { get; set; }

        public double NBONUSAMT_CV { get; set; }

        /// <summary>
        /// This field, and `_NVCPERCENT` and `_NVCMAX` below, are declared beside their properties
        /// rather than in the field block at the top. They follow the same pattern and start at
        /// false or 0.
        /// </summary>
        private bool _FULL_CASUAL_PAYROLL;
        public bool FULL_CASUAL_PAYROLL
        {
            get
            {
                return this._FULL_CASUAL_PAYROLL;
            }
            set
            {
                this._FULL_CASUAL_PAYROLL = value;
            }
        }

        /// <summary>
        /// `_NVCPERCENT` is independent of `_NVCAMOUNT` and `_NVCMAX`. None of the three is
        /// computed from the others in this class.
        /// </summary>
        private double _NVCPERCENT;

        public double NVCPERCENT
        {
            get
            {
                return this._NVCPERCENT;
            }
            set
            {
                this._NVCPERCENT = value;
            }
        }

        /// <summary>
        /// `_NVCMAX` starts at 0, and no property here applies it as a limit when another value is
        /// set.
        /// </summary>
        private double _NVCMAX;

        public double NVCMAX
        {
            get
            {
                return this._NVCMAX;
            }
            set
            {
                this._NVCMAX = value;
            }
        }
    }
}
