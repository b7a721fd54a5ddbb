/*
 * Carries a wide set of payroll configuration values as one serializable data contract: formula
 * and currency codes, a profile, period, cycle and query, messages, rounding and ceiling settings,
 * contribution options and many on/off settings. Each property passes straight through to its
 * private field with no validation, parsing or cross-checking, so readers must interpret and check
 * the values themselves. Both constructors create fresh Code, Period, Cycle and Query objects, and
 * the parameterless one also creates a Profile, so a newly constructed instance has no null object
 * members. Strings start empty, numbers at zero and bools false, except enchashresignstaff, which
 * starts as "F".
 */
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    /// <summary>
    /// With DataContract on the class, DataContractSerializer writes only members marked
    /// DataMember. It does not run constructors or field initializers when it deserializes, so a
    /// member missing from incoming data stays null, zero or false instead of taking the defaults
    /// set in this class.
    /// </summary>
    [DataContract]
    public class SystemSetting
    {
        #region Variables Declaration
        /// <summary>
        /// These six object fields get no initializer; the constructors fill them, so code that
        /// adds a new constructor must create them too or the matching properties will return null.
        /// </summary>
        private Code m_formula;
        private Code m_localcurrency;
        private Profile m_profile;
        private Period m_period;
        private Cycle m_cycle;
        private Query m_query;
        /// <summary>
        /// String fields start as empty text, so reading any string property of a newly constructed
        /// instance never returns null, though a caller can still assign null through a setter.
        /// </summary>
        private string m_dateformat = string.Empty;
        private string m_probationperiod = string.Empty;
        private string m_linkleave = string.Empty;
        private string m_linkclaim = string.Empty;
        private string m_message1 = string.Empty;
        private string m_message2 = string.Empty;
        private string m_message3 = string.Empty;
        private string m_message4 = string.Empty;
        private string m_message5 = string.Empty;
        private string m_enchashmentcode = string.Empty;
        private string m_roundingformula = string.Empty;
        private string m_cpfmaxformula = string.Empty;
        private string m_nspcode = string.Empty;
        /// <summary>
        /// Ages, factors, premiums and discounts are decimals starting at 0.00M. They keep exact
        /// base-10 values, unlike the Jamsos values further down, which are doubles.
        /// </summary>
        private decimal m_retiredage = 0.00M;
        private string m_code2 = string.Empty;
        private string m_autoallow = string.Empty;
        private decimal m_bonusfactor = 0.00M;
        private string m_method = string.Empty;
        private string m_mosscheme = string.Empty;
        private string m_mvcscheme = string.Empty;
        private string m_mvcmax = string.Empty;
        private string m_mvc = string.Empty;
        private string m_defmvc = string.Empty;
        private string m_mvcmethod = string.Empty;
        private string m_msomax = string.Empty;
        private string m_msoaddmax = string.Empty;
        private decimal m_hiredage = 0.00M;
        private string m_hourworkperyear = string.Empty;
        private string m_dayratefmlrcode = string.Empty;
        private string m_nplratefmlrcode = string.Empty;
        private decimal m_premium = 0.00M;
        private string m_otratefmlcord = string.Empty;
        private string m_code6 = string.Empty;
        private string m_grpround = string.Empty;
        private string m_rdround = string.Empty;
        private string m_otceilingbasic = string.Empty;
        private string m_otceilingmin = string.Empty;
        private string m_otceilingmax = string.Empty;
        private string m_code5 = string.Empty;
        private string m_shfavgmonth = string.Empty;
        private string m_code12 = string.Empty;
        private string m_code15 = string.Empty;
        private string m_code16 = string.Empty;
        private string m_code1 = string.Empty;
        private string m_othrsceiling = string.Empty;
        private string m_onOTRDForAllCycle = string.Empty;
        private string m_onnpl = string.Empty;
        private string m_onnplhour = string.Empty;
        private string m_onabsent = string.Empty;
        private string m_onsfh = string.Empty;
        private string m_onrestday = string.Empty;
        private string m_onot = string.Empty;
        /// <summary>
        /// Every bool setting here starts false, so a new instance has each such option off until a
        /// caller sets it.
        /// </summary>
        private bool m_paysubcomfund = false;
        private bool m_confirmatonduenotice = false;
        private bool m_midmonthpaysubecttocpf = false;
        /// <summary>
        /// Unlike the other string fields, this one starts as "F" rather than empty, so an unset
        /// instance reports "F" for enchashresignstaff while its neighbours report empty text.
        /// </summary>
        private string m_enchashresignstaff = "F";
        private bool m_autodetectfwllevyifnplabsent = false;
        private bool m_additionalcom = false;
        private bool m_midmonthcpffactor = false;
        private bool m_proratenewhired = false;
        private bool m_enablescriptinject = false;
        /// <summary>
        /// The three Jamsos values are doubles starting at 0. Arithmetic on them is binary floating
        /// point, so results such as 0.1 + 0.2 need not equal 0.3 exactly, unlike the decimal
        /// members.
        /// </summary>
        private double m_jamsos_ee = 0;
        private double m_jamsos_er = 0;
        private double m_jamsos_it = 0;
        /// <summary>
        /// This field uses a b_ prefix, but it is serialized under its property name
        /// MidMonthPaySubjectToJST; the field name does not appear in the contract.
        /// </summary>
        private bool b_midmonthpaysubjecttojst = false;
        private string m_CUST_PRORATE_TAX = string.Empty;
        private string m_CUST_TAX_ADJ = string.Empty;
        private string m_CUST_NO_JAMSOSEE = string.Empty;
        private string m_CUST_JKK_JHT_JKM = string.Empty;
        private string m_CUST_INCO_JST = string.Empty;
        private string m_CUST_JOB_TITLE = string.Empty;
        private string m_CODE8 = string.Empty;
        /// <summary>
        /// The mid-month SDF setting is a string, whereas the mid-month CPF and JST settings are
        /// bools, so each is read and compared differently.
        /// </summary>
        private string m_MidMonthSubjectToSDF = string.Empty;
        /// <summary>
        /// An int starting at 0 with no range check, so a negative count is stored as given.
        /// </summary>
        private int m_publicHodiay = 0;
        private decimal m_discountCapping = 0.00M;
        private decimal m_discountReimbustment = 0.00M;
        private string m_rdceilingbasic = string.Empty;
        private string m_rdceilingmin = string.Empty;
        private string m_rdceilingmax = string.Empty;
        private string m_TaxRefund = string.Empty;
        private string m_IncoByMonthlyTYD = string.Empty;

        private string m_EmsRequiresApproval = string.Empty;
        private string m_EmsApprovalEmailAlert = string.Empty;

        /// <summary>
        /// RetentionYear accepts any int; 0, the default, and negative values pass through
        /// unchanged.
        /// </summary>
        private int m_RetentionYear = 0;
        private bool m_autoLockPeriod = false;
        /// <summary>
        /// Initialized with "" rather than string.Empty; both give the same empty string.
        /// </summary>
        private string m_CODE20 = "";

        private string m_CUST_JSTNPL = "";

        private string m_DeductMidSocso = string.Empty;
        private string m_DeductMidEis = string.Empty;
        private string m_EpfNoRound = string.Empty;
        private string m_IsCompEofVol = string.Empty;
        private string m_VolRoundMethod = string.Empty;
        private string m_AutoBoat = string.Empty;

        private string m_IS_FORMULA_RATE_HOUR_NPL = "";
        /// <summary>
        /// Starts at 0.00M and accepts any decimal, including zero or negative values, with no
        /// check here.
        /// </summary>
        private decimal m_AnnualSalaryMonth = 0.00M;

        private string m_AutoAdjustment = string.Empty;
        /// <summary>
        /// An int starting at 0, stored without any range check.
        /// </summary>
        private int m_UserDefineDay = 0;

        #endregion
        #region Construstor
        /// <summary>
        /// Builds every object member afresh, so each new SystemSetting has its own Code, Profile,
        /// Period, Cycle and Query objects and can be read without null checks.
        /// </summary>
        public SystemSetting()
        {
            m_formula = new Code();
            m_localcurrency = new Code();
            m_profile = new Profile();
            m_period = new Period();
            m_cycle = new Cycle();
            m_query = new Query();
        }
        /// <summary>
        /// The profile argument is assigned directly, with no null check; the other five object
        /// members are created new, exactly as in the parameterless constructor.
        /// </summary>
        public SystemSetting(Profile profile)
        {
            this.m_profile = profile;
            m_formula = new Code();
            m_localcurrency = new Code();
            m_period = new Period();
            m_cycle = new Cycle();
            m_query = new Query();

        }
        #endregion
        #region Function Declaration
        /// <summary>
        /// DataMember without a Name uses the property name as the serialized member name. Renaming
        /// a property here, including spellings such as PublicHodiay or DiscountReimbustment,
        /// changes the contract and breaks exchange with peers that use the old name.
        /// </summary>
        [DataMember]
        public int RetentionYear
        {
            get { return m_RetentionYear; }
            set { m_RetentionYear = value; }
        }

        /// <summary>
        /// Both EMS settings are strings with no fixed set of allowed values here, so any text,
        /// including null, is stored as given.
        /// </summary>
        [DataMember]
        public string EmsRequiresApproval
        {
            get { return m_EmsRequiresApproval; }
            set { m_EmsRequiresApproval = value; }
        }

        [DataMember]
        public string EmsApprovalEmailAlert
        {
            get { return m_EmsApprovalEmailAlert; }
            set { m_EmsApprovalEmailAlert = value; }
        }

        /// <summary>
        /// The serialized member name is PublicHodiay exactly as spelled, so a peer sending a
        /// differently spelled name would leave this at its default.
        /// </summary>
        [DataMember]
        public int PublicHodiay
        {
            get { return m_publicHodiay; }
            set { m_publicHodiay = value; }
        }

        /// <summary>
        /// DiscountCapping and DiscountReimbustment are stored as given, so a zero or negative cap
        /// is accepted without complaint.
        /// </summary>
        [DataMember]
        public decimal DiscountCapping
        {
            get { return m_discountCapping; }
            set { m_discountCapping = value; }
        }

        [DataMember]
        public decimal DiscountReimbustment
        {
            get { return m_discountReimbustment; }
            set { m_discountReimbustment = value; }
        }

        [DataMember]
        public string MidMonthSubjectToSDF
        {
            get { return m_MidMonthSubjectToSDF; }
            set { m_MidMonthSubjectToSDF = value; }
        }

        /// <summary>
        /// Member names are case-sensitive, so CODE20 and CODE8 are serialized separately from the
        /// lower-case code properties such as code2.
        /// </summary>
        [DataMember]
        public string CODE20
        {
            get { return m_CODE20; }
            set { m_CODE20 = value; }
        }

        [DataMember]
        public string CODE8
        {
            get { return m_CODE8; }
            set { m_CODE8 = value; }
        }

        /// <summary>
        /// The CUST_ settings are all strings that start empty and are stored without validation,
        /// whatever values their readers expect.
        /// </summary>
        [DataMember]
        public string CUST_JSTNPL
        {
            get { return m_CUST_JSTNPL; }
            set { m_CUST_JSTNPL = value; }
        }

        [DataMember]
        public string CUST_INCO_JST
        {
            get { return m_CUST_INCO_JST; }
            set { m_CUST_INCO_JST = value; }
        }

        /// <summary>
        /// The this. prefix here only qualifies the field; the property behaves the same as the
        /// unqualified ones around it.
        /// </summary>
        [DataMember]
        public string CUST_JOB_TITLE
        {
            get { return this.m_CUST_JOB_TITLE; }
            set { this.m_CUST_JOB_TITLE = value; }
        }

        [DataMember]
        public string CUST_JKK_JHT_JKM
        {
            get { return m_CUST_JKK_JHT_JKM; }
            set { m_CUST_JKK_JHT_JKM = value; }
        }

        [DataMember]
        public string CUST_NO_JAMSOSEE
        {
            get { return m_CUST_NO_JAMSOSEE; }
            set { this.m_CUST_NO_JAMSOSEE = value; }
        }

        [DataMember]
        public string CUST_TAX_ADJ
        {
            get { return m_CUST_TAX_ADJ; }
            set { this.m_CUST_TAX_ADJ = value; }
        }

        [DataMember]
        public string CUST_PRORATE_TAX
        {
            get { return m_CUST_PRORATE_TAX; }
            set { this.m_CUST_PRORATE_TAX = value; }
        }

        /// <summary>
        /// The Query object created by the constructors is discarded when this setter assigns
        /// another one, and null is accepted.
        /// </summary>
        [DataMember]
        public Query Query
        {
            get { return m_query; }
            set { m_query = value; }
        }

        /// <summary>
        /// Mid-month JST handling is a bool here, so it serializes as true or false, not as text.
        /// </summary>
        [DataMember]
        public bool MidMonthPaySubjectToJST
        {
            get
            {
                return this.b_midmonthpaysubjecttojst;
            }
            set { this.b_midmonthpaysubjecttojst = value; }
        }

        /// <summary>
        /// The setter stores any double, including negative values, NaN or infinity; nothing here
        /// limits the range.
        /// </summary>
        [DataMember]
        public double Jamsos_EE
        {
            get { return this.m_jamsos_ee; }
            set { this.m_jamsos_ee = value; }
        }

        [DataMember]
        public double Jamsos_ER
        {
            get { return this.m_jamsos_er; }
            set { this.m_jamsos_er = value; }
        }

        [DataMember]
        public double Jamsos_IT
        {
            get { return this.m_jamsos_it; }
            set { this.m_jamsos_it = value; }
        }

        /// <summary>
        /// Without an Order on DataMember, the serializer writes members in alphabetical order of
        /// their names rather than in declaration order, so moving properties within this file does
        /// not change the serialized layout.
        /// </summary>
        [DataMember]
        public Period Period
        {
            get
            {
                return m_period;
            }
            set
            {
                m_period = value;
            }
        }
        [DataMember]
        public Cycle Cycle
        {
            get
            {
                return m_cycle;
            }
            set
            {
                m_cycle = value;
            }
        }
        /// <summary>
        /// After the profile-taking constructor, this returns the object passed in; after the
        /// parameterless one, it returns the Profile created there.
        /// </summary>
        [DataMember]
        public Profile Profile
        {
            get
            {
                return m_profile;
            }
            set
            {
                m_profile = value;
            }
        }
        /// <summary>
        /// Lower-case property names such as dateformat are serialized exactly as written, so
        /// member names in this contract mix lower-case and PascalCase, and a peer must match each
        /// one.
        /// </summary>
        [DataMember]
        public string dateformat
        {
            get
            {
                return m_dateformat;
            }
            set
            {
                m_dateformat = value;
            }
        }
        /// <summary>
        /// Held as text rather than a number, so nothing here parses it or checks that it holds a
        /// valid period.
        /// </summary>
        [DataMember]
        public string probationperiod
        {
            get
            {
                return m_probationperiod;
            }
            set
            {
                m_probationperiod = value;
            }
        }
        [DataMember]
        public string linkleave
        {
            get
            {
                return m_linkleave;
            }
            set
            {
                m_linkleave = value;
            }
        }
        [DataMember]
        public string linkclaim
        {
            get
            {
                return m_linkclaim;
            }
            set
            {
                m_linkclaim = value;
            }
        }
        /// <summary>
        /// The five message properties are independent strings; no length limit or other check is
        /// applied here.
        /// </summary>
        [DataMember]
        public string message1
        {
            get
            {
                return m_message1;
            }
            set
            {
                m_message1 = value;
            }
        }
        [DataMember]
        public string message2
        {
            get
            {
                return m_message2;
            }
            set
            {
                m_message2 = value;
            }
        }
        [DataMember]
        public string message3
        {
            get
            {
                return m_message3;
            }
            set
            {
                m_message3 = value;
            }
        }
        [DataMember]
        public string message4
        {
            get
            {
                return m_message4;
            }
            set
            {
                m_message4 = value;
            }
        }
        [DataMember]
        public string message5
        {
            get
            {
                return m_message5;
            }
            set
            {
                m_message5 = value;
            }
        }
        [DataMember]
        public string enchashmentcode
        {
            get
            {
                return m_enchashmentcode;
            }
            set
            {
                m_enchashmentcode = value;
            }
        }
        /// <summary>
        /// The rounding and CPF maximum formulas are held as plain strings, separate from the
        /// Code-typed formula property below.
        /// </summary>
        [DataMember]
        public string roundingformula
        {
            get
            {
                return m_roundingformula;
            }
            set
            {
                m_roundingformula = value;
            }
        }
        [DataMember]
        public string cpfmaxformula
        {
            get
            {
                return m_cpfmaxformula;
            }
            set
            {
                m_cpfmaxformula = value;
            }
        }
        [DataMember]
        public string nspcode
        {
            get
            {
                return m_nspcode;
            }
            set
            {
                m_nspcode = value;
            }
        }
        /// <summary>
        /// A decimal rather than an int, so a fractional value such as 62.5 is kept exactly.
        /// </summary>
        [DataMember]
        public decimal retiredage
        {
            get
            {
                return m_retiredage;
            }
            set
            {
                m_retiredage = value;
            }
        }
        [DataMember]
        public string code2
        {
            get
            {
                return m_code2;
            }
            set
            {
                m_code2 = value;
            }
        }
        /// <summary>
        /// Holds a Code object, not a currency string; it is non-null on a constructed instance
        /// unless a caller assigns null.
        /// </summary>
        [DataMember]
        public Code localcurrency
        {
            get
            {
                return m_localcurrency;
            }
            set
            {
                m_localcurrency = value;
            }
        }
        [DataMember]
        public string autoallow
        {
            get
            {
                return m_autoallow;
            }
            set
            {
                m_autoallow = value;
            }
        }
        [DataMember]
        public bool confirmatonduenotice
        {
            get
            {
                return m_confirmatonduenotice;
            }
            set
            {
                m_confirmatonduenotice = value;
            }
        }
        [DataMember]
        public bool midmonthpaysubecttocpf
        {
            get
            {
                return m_midmonthpaysubecttocpf;
            }
            set
            {
                m_midmonthpaysubecttocpf = value;
            }
        }
        /// <summary>
        /// Returns "F" until set, because of the field initializer; after deserializing data that
        /// lacks this member, it returns null instead.
        /// </summary>
        [DataMember]
        public string enchashresignstaff
        {
            get
            {
                return m_enchashresignstaff;
            }
            set
            {
                m_enchashresignstaff = value;
            }
        }
        [DataMember]
        public bool autodetectfwllevyifnplabsent
        {
            get
            {
                return m_autodetectfwllevyifnplabsent;
            }
            set
            {
                m_autodetectfwllevyifnplabsent = value;
            }
        }
        [DataMember]
        public bool additionalcom
        {
            get
            {
                return m_additionalcom;
            }
            set
            {
                m_additionalcom = value;
            }
        }
        [DataMember]
        public bool midmonthcpffactor
        {
            get
            {
                return m_midmonthcpffactor;
            }
            set
            {
                m_midmonthcpffactor = value;
            }
        }
        [DataMember]
        public bool proratenewhired
        {
            get
            {
                return m_proratenewhired;
            }
            set
            {
                m_proratenewhired = value;
            }
        }
        /// <summary>
        /// Defaults to false; the setter only stores the flag and has no other effect in this
        /// class.
        /// </summary>
        [DataMember]
        public bool enablescriptinject
        {
            get
            {
                return m_enablescriptinject;
            }
            set
            {
                m_enablescriptinject = value;
            }
        }
        [DataMember]
        public bool paysubcomfund
        {
            get
            {
                return m_paysubcomfund;
            }
            set
            {
                m_paysubcomfund = value;
            }
        }
        /// <summary>
        /// Starts at 0.00M and is stored as given, so a caller that multiplies by it gets 0 unless
        /// it was set.
        /// </summary>
        [DataMember]
        public decimal bonusfactor
        {
            get
            {
                return m_bonusfactor;
            }
            set
            {
                m_bonusfactor = value;
            }
        }
        /// <summary>
        /// A Code object created by both constructors, not a formula string; assigning null here
        /// leaves formula returning null.
        /// </summary>
        [DataMember]
        public Code formula
        {
            get
            {
                return m_formula;
            }
            set
            {
                m_formula = value;
            }
        }
        [DataMember]
        public string method
        {
            get
            {
                return m_method;
            }
            set
            {
                m_method = value;
            }
        }
        [DataMember]
        public string mosscheme
        {
            get
            {
                return m_mosscheme;
            }
            set
            {
                m_mosscheme = value;
            }
        }
        [DataMember]
        public string mvcscheme
        {
            get
            {
                return m_mvcscheme;
            }
            set
            {
                m_mvcscheme = value;
            }
        }
        /// <summary>
        /// mvcmax, msomax and msoaddmax are strings, not numbers, so non-numeric text is stored
        /// without error.
        /// </summary>
        [DataMember]
        public string mvcmax
        {
            get
            {
                return m_mvcmax;
            }
            set
            {
                m_mvcmax = value;
            }
        }
        [DataMember]
        public string mvc
        {
            get
            {
                return m_mvc;
            }
            set
            {
                m_mvc = value;
            }
        }
        [DataMember]
        public string defmvc
        {
            get
            {
                return m_defmvc;
            }
            set
            {
                m_defmvc = value;
            }
        }
        [DataMember]
        public string mvcmethod
        {
            get
            {
                return m_mvcmethod;
            }
            set
            {
                m_mvcmethod = value;
            }
        }
        [DataMember]
        public string msomax
        {
            get
            {
                return m_msomax;
            }
            set
            {
                m_msomax = value;
            }
        }
        [DataMember]
        public string msoaddmax
        {
            get
            {
                return m_msoaddmax;
            }
            set
            {
                m_msoaddmax = value;
            }
        }
        /// <summary>
        /// Like retiredage, a decimal starting at 0.00M with no range check.
        /// </summary>
        [DataMember]
        public decimal hiredage
        {
            get
            {
                return m_hiredage;
            }
            set
            {
                m_hiredage = value;
            }
        }
        [DataMember]
        public string hourworkperyear
        {
            get
            {
                return m_hourworkperyear;
            }
            set
            {
                m_hourworkperyear = value;
            }
        }
        /// <summary>
        /// The day-rate, NPL-rate and OT-rate formula codes are plain strings, so nothing here
        /// checks that they match an existing code.
        /// </summary>
        [DataMember]
        public string dayratefmlrcode
        {
            get
            {
                return m_dayratefmlrcode;
            }
            set
            {
                m_dayratefmlrcode = value;
            }
        }
        [DataMember]
        public string nplratefmlrcode
        {
            get
            {
                return m_nplratefmlrcode;
            }
            set
            {
                m_nplratefmlrcode = value;
            }
        }
        /// <summary>
        /// Starts at 0.00M, and the setter stores any decimal, including a negative one.
        /// </summary>
        [DataMember]
        public decimal premium
        {
            get
            {
                return m_premium;
            }
            set
            {
                m_premium = value;
            }
        }
        [DataMember]
        public string otratefmlcord
        {
            get
            {
                return m_otratefmlcord;
            }
            set
            {
                m_otratefmlcord = value;
            }
        }
        [DataMember]
        public string code6
        {
            get
            {
                return m_code6;
            }
            set
            {
                m_code6 = value;
            }
        }
        [DataMember]
        public string grpround
        {
            get
            {
                return m_grpround;
            }
            set
            {
                m_grpround = value;
            }
        }
        [DataMember]
        public string rdround
        {
            get
            {
                return m_rdround;
            }
            set
            {
                m_rdround = value;
            }
        }
        /// <summary>
        /// The three OT ceiling values are strings, so a minimum larger than the maximum, or text
        /// that is not a number, is stored without complaint.
        /// </summary>
        [DataMember]
        public string otceilingbasic
        {
            get
            {
                return m_otceilingbasic;
            }
            set
            {
                m_otceilingbasic = value;
            }
        }
        [DataMember]
        public string otceilingmin
        {
            get
            {
                return m_otceilingmin;
            }
            set
            {
                m_otceilingmin = value;
            }
        }
        [DataMember]
        public string otceilingmax
        {
            get
            {
                return m_otceilingmax;
            }
            set
            {
                m_otceilingmax = value;
            }
        }
        /// <summary>
        /// The rest-day ceilings follow the same pattern as the OT ceilings: three unchecked
        /// strings that start empty.
        /// </summary>
        [DataMember]
        public string rdceilingbasic
        {
            get
            {
                return m_rdceilingbasic;
            }
            set
            {
                m_rdceilingbasic = value;
            }
        }
        [DataMember]
        public string rdceilingmin
        {
            get
            {
                return m_rdceilingmin;
            }
            set
            {
                m_rdceilingmin = value;
            }
        }
        [DataMember]
        public string rdceilingmax
        {
            get
            {
                return m_rdceilingmax;
            }
            set
            {
                m_rdceilingmax = value;
            }
        }
        [DataMember]
        public string othrsceiling
        {
            get
            {
                return m_othrsceiling;
            }
            set
            {
                m_othrsceiling = value;
            }
        }
        [DataMember]
        public string code5
        {
            get
            {
                return m_code5;
            }
            set
            {
                m_code5 = value;
            }
        }
        [DataMember]
        public string shfavgmonth
        {
            get
            {
                return m_shfavgmonth;
            }
            set
            {
                m_shfavgmonth = value;
            }
        }
        [DataMember]
        public string code12
        {
            get
            {
                return m_code12;
            }
            set
            {
                m_code12 = value;
            }
        }
        [DataMember]
        public string code15
        {
            get
            {
                return m_code15;
            }
            set
            {
                m_code15 = value;
            }
        }
        /// <summary>
        /// Serialized as Code16 with an upper-case C, unlike code1, code2, code5, code6, code12 and
        /// code15, so a peer must use that exact casing.
        /// </summary>
        [DataMember]
        public string Code16
        {
            get
            {
                return m_code16;
            }
            set
            {
                m_code16 = value;
            }
        }
        /// <summary>
        /// Starts empty and is stored as given; it is text, not a bool.
        /// </summary>
        [DataMember]
        public string onOTRDForAllCycle
        {
            get
            {
                return m_onOTRDForAllCycle;
            }
            set
            {
                m_onOTRDForAllCycle = value;
            }
        }
        /// <summary>
        /// The on... settings for NPL, NPL hours, absence, SFH, rest day and OT are separate
        /// strings, and setting one never changes another.
        /// </summary>
        [DataMember]
        public string onnpl
        {
            get
            {
                return m_onnpl;
            }
            set
            {
                m_onnpl = value;
            }
        }
        [DataMember]
        public string onnplhour
        {
            get
            {
                return m_onnplhour;
            }
            set
            {
                m_onnplhour = value;
            }
        }
        [DataMember]
        public string onabsent
        {
            get
            {
                return m_onabsent;
            }
            set
            {
                m_onabsent = value;
            }
        }
        [DataMember]
        public string onsfh
        {
            get
            {
                return m_onsfh;
            }
            set
            {
                m_onsfh = value;
            }
        }
        [DataMember]
        public string onrestday
        {
            get
            {
                return m_onrestday;
            }
            set
            {
                m_onrestday = value;
            }
        }
        [DataMember]
        public string onot
        {
            get
            {
                return m_onot;
            }
            set
            {
                m_onot = value;
            }
        }
        [DataMember]
        public string code1
        {
            get
            {
                return m_code1;
            }
            set
            {
                m_code1 = value;
            }
        }

        /// <summary>
        /// The mid-month SOCSO and EIS settings are strings, unlike the bool mid-month CPF setting.
        /// </summary>
        [DataMember]
        public string DeductMidSocso
        {
            get
            {
                return m_DeductMidSocso;
            }
            set
            {
                m_DeductMidSocso = value;
            }
        }

        [DataMember]
        public string DeductMidEis
        {
            get
            {
                return m_DeductMidEis;
            }
            set
            {
                m_DeductMidEis = value;
            }
        }

        [DataMember]
        public string EpfNoRound
        {
            get
            {
                return m_EpfNoRound;
            }
            set
            {
                m_EpfNoRound = value;
            }
        }

        [DataMember]
        public string IsCompEofVol
        {
            get
            {
                return m_IsCompEofVol;
            }
            set
            {
                m_IsCompEofVol = value;
            }
        }

        [DataMember]
        public string VolRoundMethod
        {
            get
            {
                return m_VolRoundMethod;
            }
            set
            {
                m_VolRoundMethod = value;
            }
        }

        /// <summary>
        /// Uses the short accessor form, but it stores and returns the field exactly as the longer
        /// properties do.
        /// </summary>
        [DataMember]
        public string AutoBoat
        {
            get { return m_AutoBoat; }
            set { m_AutoBoat = value; }
        }

        /// <summary>
        /// The field starts as "", so this returns empty text until it is set.
        /// </summary>
        [DataMember]
        public string IS_FORMULA_RATE_HOUR_NPL
        {
            get { return m_IS_FORMULA_RATE_HOUR_NPL; }
            set { m_IS_FORMULA_RATE_HOUR_NPL = value; }
        }

        /// <summary>
        /// A decimal starting at 0.00M; it accepts zero, fractions and negative values.
        /// </summary>
        [DataMember]
        public decimal AnnualSalaryMonth
        {
            get { return m_AnnualSalaryMonth; }
            set { m_AnnualSalaryMonth = value; }
        }

        [DataMember]
        public string AutoAdjustment
        {
            get { return m_AutoAdjustment; }
            set { m_AutoAdjustment = value; }
        }
        /// <summary>
        /// Returns 0 until set; the setter accepts any int.
        /// </summary>
        [DataMember]
        public int UserDefineDay
        {
            get { return m_UserDefineDay; }
            set { m_UserDefineDay = value; }
        }


        [DataMember]
        public string TaxRefund
        {
            get { return m_TaxRefund; }
            set { m_TaxRefund = value; }
        }

        [DataMember]
        public string IncoByMonthlyTYD
        {
            get { return m_IncoByMonthlyTYD; }
            set { m_IncoByMonthlyTYD = value; }
        }

        /// <summary>
        /// Defaults to false; the setter only records the flag.
        /// </summary>
        [DataMember]
        public bool AutoLockPeriod
        {
            get { return m_autoLockPeriod; }
            set { m_autoLockPeriod = value; }
        }

        #endregion
    }
}
