/*
 * Defines seven plain record classes that carry one row of values each, and the code that fills
 * them carries all of the rules. Each class keeps its values in private fields and exposes them
 * through get/set properties that pass values straight through. No member validates or transforms
 * what it stores, except CALENDAR_OBJ's computed weekday index. Every field starts at a non-null
 * default (string.Empty, 0, false or DateTime.MinValue) when an instance is built with new. The
 * classes share no state and need no call order. Properties marked [DataMember] make up the shape
 * that DataContractSerializer reads and writes.
 */
using System;
using System.Runtime.Serialization;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.BO
{
    #region "BANK"
    /// <summary>
    /// Summary description for BANK_OBJ.
    /// </summary>
    [DataContract]
    public class BANK_OBJ
    {
        #region "Private Member"
        /// <summary>
        /// Every backing field here has a non-null initial value, so a BANK_OBJ made with new
        /// returns string.Empty or 0 from each property. No setter checks its value, so a caller
        /// can still store null.
        /// </summary>
        private string _BANK_ID = string.Empty;
        private string _BANK_BRANCH = string.Empty;
        /// <summary>
        /// MULTI_CURR_FLAG and CURR_CODE are independent strings. Setting one does not change or
        /// check the other.
        /// </summary>
        private string _MULTI_CURR_FLAG = string.Empty;
        private string _CURR_CODE = string.Empty;
        private string _EMP_NO = string.Empty;
        /// <summary>
        /// AMOUNT and PERCENT_ are double, so a value such as 0.1 is held as the nearest binary
        /// fraction. COSTCTR_OBJ.D_PERCENT is a decimal and keeps such values exactly. No range is
        /// enforced, so negative or very large values pass through.
        /// </summary>
        private double _AMOUNT = 0;
        private double _PERCENT_ = 0;
        /// <summary>
        /// IS_DELETE and IS_DEFAULT are strings, not bool, so any text is accepted and an unset
        /// flag reads as string.Empty. Any test on them must match the exact text the writers use.
        /// </summary>
        private string _IS_DELETE = string.Empty;
        private string _IS_DEFAULT = string.Empty;
        /// <summary>
        /// BANK_AC_NO and REFERENCE_NO are kept as text, so leading zeros survive. Nothing parses
        /// them or checks their format.
        /// </summary>
        private string _BANK_AC_NO = string.Empty;
        private string _REFERENCE_NO = string.Empty;
        private string _PARTICULAR = string.Empty;
        #endregion

        #region "Public Property"
        /// <summary>
        /// A [DataMember] with no Name uses the property name as the serialized element name, so
        /// renaming a property changes the contract for every peer that exchanges the type.
        /// DataContractSerializer builds instances without running field initializers. A member
        /// missing from incoming data therefore leaves a string null, not string.Empty.
        /// </summary>
        [DataMember]
        public string BANK_ID
        {
            get { return _BANK_ID; }
            // Setters assign directly, so a BANK_OBJ can hold a BANK_ID with no BANK_BRANCH or
            // BANK_AC_NO. Any consistency between members is up to the caller.
            set { _BANK_ID = value; }
        }
        [DataMember]
        public string BANK_BRANCH
        {
            get { return _BANK_BRANCH; }
            set { _BANK_BRANCH = value; }
        }
        [DataMember]
        public string MULTI_CURR_FLAG
        {
            get { return _MULTI_CURR_FLAG; }
            set { _MULTI_CURR_FLAG = value; }
        }
        [DataMember]
        public string CURR_CODE
        {
            get { return _CURR_CODE; }
            set { _CURR_CODE = value; }
        }
        [DataMember]
        public string EMP_NO
        {
            get { return _EMP_NO; }
            set { _EMP_NO = value; }
        }
        /// <summary>
        /// No DataMember in this file sets Order, so DataContractSerializer writes members in
        /// alphabetical order, not in the order declared here.
        /// </summary>
        [DataMember]
        public double AMOUNT
        {
            get { return _AMOUNT; }
            set { _AMOUNT = value; }
        }
        [DataMember]
        public double PERCENT_
        {
            get { return _PERCENT_; }
            set { _PERCENT_ = value; }
        }
        [DataMember]
        public string IS_DELETE
        {
            get { return _IS_DELETE; }
            set { _IS_DELETE = value; }
        }
        [DataMember]
        public string IS_DEFAULT
        {
            get { return _IS_DEFAULT; }
            set { _IS_DEFAULT = value; }
        }
        [DataMember]
        public string BANK_AC_NO
        {
            get { return _BANK_AC_NO; }
            set { _BANK_AC_NO = value; }
        }
        [DataMember]
        public string REFERENCE_NO
        {
            get { return _REFERENCE_NO; }
            set { _REFERENCE_NO = value; }
        }
        [DataMember]
        public string PARTICULAR
        {
            get { return _PARTICULAR; }
            set { _PARTICULAR = value; }
        }
        #endregion
    }
    #endregion

    #region "ADDRESS"
    /// <summary>
    /// Summary description for ADDRESS_OBJ.
    /// </summary>
    [DataContract]
    public class ADDRESS_OBJ
    {
        #region "Private Member"
        /// <summary>
        /// ADDRESS_OBJ holds twenty-two string fields and one int ID, all with non-null initial
        /// values.
        /// </summary>
        private string _SPOUSE_NAME = string.Empty;
        private string _ADDRESS1 = string.Empty;
        private string _ADDRESS2 = string.Empty;
        private string _ADDRESS3 = string.Empty;
        /// <summary>
        /// HOMENO, MOBILENO, OFFICEEX, FAXNUMBER, PHONENUMBER and OFFICEPHONE are text, so a
        /// leading zero or '+' is kept as entered. None of them is checked for format.
        /// </summary>
        private string _HOMENO = string.Empty;
        private string _POSTAL = string.Empty;
        /// <summary>
        /// EMAIL and PERSONALEMAIL are separate strings. Neither is validated, and setting one
        /// leaves the other unchanged.
        /// </summary>
        private string _EMAIL = string.Empty;
        private string _MOBILENO = string.Empty;
        private string _OFFICEEX = string.Empty;
        private string _ADDRESSTYPE = string.Empty;
        private string _PERSON_NAME = string.Empty;
        private string _RELATIONSHIP = string.Empty;
        private string _EMP_NO = string.Empty;
        /// <summary>
        /// ISDEFAULT has no underscore, while BANK_OBJ uses IS_DEFAULT. Member names become
        /// serialized names, so code that copies between the two classes must map them by hand.
        /// </summary>
        private string _ISDEFAULT = string.Empty;
        private string _COMPANY = string.Empty;
        private string _FAXNUMBER = string.Empty;
        private string _PHONENUMBER = string.Empty;
        private string _COUNTRY = string.Empty;
        private string _STATE = string.Empty;
        /// <summary>
        /// ID starts at 0, so a new instance and a row whose ID really is 0 look the same to this
        /// class.
        /// </summary>
        private int _ID = 0;
        private string _EMERGENCYCONTACT = string.Empty;
        private string _OFFICEPHONE = string.Empty;
        private string _PERSONALEMAIL = string.Empty;
        #endregion

        #region "Public property"
        [DataMember]
        public string SPOUSE_NAME
        {
            get { return _SPOUSE_NAME; }
            set { _SPOUSE_NAME = value; }
        }
        [DataMember]
        public string ADDRESS1
        {
            get { return _ADDRESS1; }
            set { _ADDRESS1 = value; }
        }
        [DataMember]
        public string ADDRESS2
        {
            get { return _ADDRESS2; }
            set { _ADDRESS2 = value; }
        }
        [DataMember]
        public string ADDRESS3
        {
            get { return _ADDRESS3; }
            set { _ADDRESS3 = value; }
        }
        [DataMember]
        public string HOMENO
        {
            get { return _HOMENO; }
            set { _HOMENO = value; }
        }
        [DataMember]
        public string POSTAL
        {
            get { return _POSTAL; }
            set { _POSTAL = value; }
        }
        [DataMember]
        public string EMAIL
        {
            get { return _EMAIL; }
            set { _EMAIL = value; }
        }
        [DataMember]
        public string MOBILENO
        {
            get { return _MOBILENO; }
            set { _MOBILENO = value; }
        }
        [DataMember]
        public string OFFICEEX
        {
            get { return _OFFICEEX; }
            set { _OFFICEEX = value; }
        }
        [DataMember]
        public string ADDRESSTYPE
        {
            get { return _ADDRESSTYPE; }
            set { _ADDRESSTYPE = value; }
        }
        [DataMember]
        public string PERSON_NAME
        {
            get { return _PERSON_NAME; }
            set { _PERSON_NAME = value; }
        }
        [DataMember]
        public string RELATIONSHIP
        {
            get { return _RELATIONSHIP; }
            set { _RELATIONSHIP = value; }
        }
        /// <summary>
        /// EMP_NO also appears on BANK_OBJ, EMPLOYMENT_OBJ, PAYGROUP_OBJ, CALENDAR_OBJ and
        /// LEV_BEF_SCHEME. Nothing in these classes links instances through it, so matching rows by
        /// EMP_NO is done by the code that reads them.
        /// </summary>
        [DataMember]
        public string EMP_NO
        {
            get { return _EMP_NO; }
            set { _EMP_NO = value; }
        }
        [DataMember]
        public string ISDEFAULT
        {
            get { return _ISDEFAULT; }
            set { _ISDEFAULT = value; }
        }
        [DataMember]
        public string COMPANY
        {
            get { return _COMPANY; }
            set { _COMPANY = value; }
        }
        [DataMember]
        public string FAXNUMBER
        {
            get { return _FAXNUMBER; }
            set { _FAXNUMBER = value; }
        }
        [DataMember]
        public string PHONENUMBER
        {
            get { return _PHONENUMBER; }
            set { _PHONENUMBER = value; }
        }
        [DataMember]
        public string COUNTRY
        {
            get { return _COUNTRY; }
            set { _COUNTRY = value; }
        }
        [DataMember]
        public string STATE
        {
            get { return _STATE; }
            set { _STATE = value; }
        }
        /// <summary>
        /// ID is serialized with the other members, so a deserialized ADDRESS_OBJ keeps the ID it
        /// was sent with. An ID absent from the data reads as 0.
        /// </summary>
        [DataMember]
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        [DataMember]
        public string EMERGENCYCONTACT
        {
            get { return _EMERGENCYCONTACT; }
            set { _EMERGENCYCONTACT = value; }
        }
        [DataMember]
        public string OFFICEPHONE
        {
            get { return _OFFICEPHONE; }
            set { _OFFICEPHONE = value; }
        }
        [DataMember]
        public string PERSONALEMAIL
        {
            get { return _PERSONALEMAIL; }
            set { _PERSONALEMAIL = value; }
        }
        #endregion
    }
    #endregion

    #region "EMPLOYMENT"
    /// <summary>
    /// Summary description for EMPLOYMENT_OBJ.
    /// </summary>
    [DataContract]
    public class EMPLOYMENT_OBJ
    {
        #region "Private Member"
        private string _EMP_NO = string.Empty;
        private string _FESTIVAL_ADVANCE = string.Empty;
        private string _IS_DELETE = string.Empty;
        private string _RESTRAINT = string.Empty;
        private string _EMPLOYMENT_STATUS = string.Empty;
        private string _TENURE_SERV = string.Empty;
        private string _SHIFT_WORKER = string.Empty;
        /// <summary>
        /// PROBATION_PRD and RETIRE_AGE are doubles, so fractional values are accepted. No range is
        /// enforced, so zero or negative numbers are stored unchanged.
        /// </summary>
        private double _PROBATION_PRD = 0;
        private string _NSS_STATUS = string.Empty;
        /// <summary>
        /// IC_CHECK_NO is stored as given, and nothing here checks or normalises it.
        /// </summary>
        private string _IC_CHECK_NO = string.Empty;
        /// <summary>
        /// FCURR_CODE and CURR_CODE are separate strings, and no link is kept between them.
        /// </summary>
        private string _FCURR_CODE = string.Empty;
        private string _DEMERIT_INDICATOR = string.Empty;
        /// <summary>
        /// Every DateTime field here starts at DateTime.MinValue, which stands for "no date".
        /// DateTime is a value type and can never be null, so code that reads these fields must
        /// compare against DateTime.MinValue.
        /// </summary>
        private DateTime _LASTUPDATEDATE = DateTime.MinValue;
        private string _NS_SERVICE = string.Empty;
        /// <summary>
        /// EFFECTIVE_DATE, CONFIRM_DUE_DATE and CONFIRM_ON_DATE are not ordered against each other,
        /// so a CONFIRM_ON_DATE earlier than EFFECTIVE_DATE is kept as given.
        /// </summary>
        private DateTime _EFFECTIVE_DATE = DateTime.MinValue;
        private DateTime _CONFIRM_DUE_DATE = DateTime.MinValue;
        private DateTime _CONFIRM_ON_DATE = DateTime.MinValue;
        private double _RETIRE_AGE = 0;
        /// <summary>
        /// RETIRE_AGE_DATE is not derived from RETIRE_AGE. Changing one leaves the other as it was,
        /// so the two must be set together.
        /// </summary>
        private DateTime _RETIRE_AGE_DATE = DateTime.MinValue;
        private string _SUBTOCCP = string.Empty;
        private string _JOBLEVEL = string.Empty;
        private string _SERVICE_GRADE = string.Empty;
        private string _CURR_CODE = string.Empty;
        private string _UNIT = string.Empty;
        private DateTime _REAPPOINT_DATE = DateTime.MinValue;
        private DateTime _REEMPLOY_DATE = DateTime.MinValue;
        /// <summary>
        /// REAPPOINT_DATE, REEMPLOY_DATE and EXPIRY_DATE are plain values, and none is checked
        /// against EFFECTIVE_DATE.
        /// </summary>
        private DateTime _EXPIRY_DATE = DateTime.MinValue;
        #endregion

        #region "Public Property"
        [DataMember]
        public string EMP_NO
        {
            get { return _EMP_NO; }
            set { _EMP_NO = value; }
        }
        [DataMember]
        public string FESTIVAL_ADVANCE
        {
            get { return _FESTIVAL_ADVANCE; }
            set { _FESTIVAL_ADVANCE = value; }
        }
        [DataMember]
        public string IS_DELETE
        {
            get { return _IS_DELETE; }
            set { _IS_DELETE = value; }
        }
        [DataMember]
        public string RESTRAINT
        {
            get { return _RESTRAINT; }
            set { _RESTRAINT = value; }
        }
        [DataMember]
        public string EMPLOYMENT_STATUS
        {
            get { return _EMPLOYMENT_STATUS; }
            set { _EMPLOYMENT_STATUS = value; }
        }
        [DataMember]
        public string TENURE_SERV
        {
            get { return _TENURE_SERV; }
            set { _TENURE_SERV = value; }
        }
        [DataMember]
        public string SHIFT_WORKER
        {
            get { return _SHIFT_WORKER; }
            set { _SHIFT_WORKER = value; }
        }
        [DataMember]
        public double PROBATION_PRD
        {
            get { return _PROBATION_PRD; }
            set { _PROBATION_PRD = value; }
        }
        [DataMember]
        public string NSS_STATUS
        {
            get { return _NSS_STATUS; }
            set { _NSS_STATUS = value; }
        }
        [DataMember]
        public string IC_CHECK_NO
        {
            get { return _IC_CHECK_NO; }
            set { _IC_CHECK_NO = value; }
        }
        [DataMember]
        public string FCURR_CODE
        {
            get { return _FCURR_CODE; }
            set { _FCURR_CODE = value; }
        }
        [DataMember]
        public string DEMERIT_INDICATOR
        {
            get { return _DEMERIT_INDICATOR; }
            set { _DEMERIT_INDICATOR = value; }
        }
        /// <summary>
        /// No setter in this class refreshes LASTUPDATEDATE. It changes only when assigned
        /// directly, so editing other members leaves it at its old value.
        /// </summary>
        [DataMember]
        public DateTime LASTUPDATEDATE
        {
            get { return _LASTUPDATEDATE; }
            set { _LASTUPDATEDATE = value; }
        }
        [DataMember]
        public string NS_SERVICE
        {
            get { return _NS_SERVICE; }
            set { _NS_SERVICE = value; }
        }
        [DataMember]
        public DateTime EFFECTIVE_DATE
        {
            get { return _EFFECTIVE_DATE; }
            set { _EFFECTIVE_DATE = value; }
        }
        [DataMember]
        public DateTime CONFIRM_DUE_DATE
        {
            get { return _CONFIRM_DUE_DATE; }
            set { _CONFIRM_DUE_DATE = value; }
        }
        [DataMember]
        public DateTime CONFIRM_ON_DATE
        {
            get { return _CONFIRM_ON_DATE; }
            set { _CONFIRM_ON_DATE = value; }
        }
        [DataMember]
        public double RETIRE_AGE
        {
            get { return _RETIRE_AGE; }
            set { _RETIRE_AGE = value; }
        }
        [DataMember]
        public DateTime RETIRE_AGE_DATE
        {
            get { return _RETIRE_AGE_DATE; }
            set { _RETIRE_AGE_DATE = value; }
        }
        [DataMember]
        public string SUBTOCCP
        {
            get { return _SUBTOCCP; }
            set { _SUBTOCCP = value; }
        }
        [DataMember]
        public string JOBLEVEL
        {
            get { return _JOBLEVEL; }
            set { _JOBLEVEL = value; }
        }
        [DataMember]
        public string SERVICE_GRADE
        {
            get { return _SERVICE_GRADE; }
            set { _SERVICE_GRADE = value; }
        }
        [DataMember]
        public string CURR_CODE
        {
            get { return _CURR_CODE; }
            set { _CURR_CODE = value; }
        }
        [DataMember]
        public string UNIT
        {
            get { return _UNIT; }
            set { _UNIT = value; }
        }
        [DataMember]
        public DateTime REAPPOINT_DATE
        {
            get { return _REAPPOINT_DATE; }
            set { _REAPPOINT_DATE = value; }
        }
        [DataMember]
        public DateTime REEMPLOY_DATE
        {
            get { return _REEMPLOY_DATE; }
            set { _REEMPLOY_DATE = value; }
        }
        [DataMember]
        public DateTime EXPIRY_DATE
        {
            get { return _EXPIRY_DATE; }
            set { _EXPIRY_DATE = value; }
        }
        #endregion
    }
    #endregion

    #region "COSTCTR"
    /// <summary>
    /// Summary description for COSTCTR_OBJ.
    /// </summary>
    public class COSTCTR_OBJ
    {
        #region "Private Member"
        private string _EMPCODE = string.Empty;
        /// <summary>
        /// PERIOD is a string, so comparing or sorting periods compares text. Ordinally "10" sorts
        /// before "9", so text order matches numeric order only when the values have the same
        /// width.
        /// </summary>
        private string _PERIOD = string.Empty;
        private string _COST_CENTRE = string.Empty;
        private string _DEPARTMENT = string.Empty;
        /// <summary>
        /// D_PERCENT is the only decimal member in this file, so a value such as 33.33 is held
        /// exactly. Nothing here checks that the D_PERCENT values of rows sharing an EMPCODE and
        /// PERIOD add up to any total.
        /// </summary>
        private Decimal _D_PERCENT = 0;
        private int _ID = 0;
        #endregion

        #region "Public Property"
        /// <summary>
        /// EMPCODE is named differently from the EMP_NO members of the other classes, so its
        /// serialized name differs as well.
        /// </summary>
        [DataMember]
        public string EMPCODE
        {
            get { return _EMPCODE; }
            set { _EMPCODE = value; }
        }
        [DataMember]
        public string PERIOD
        {
            get { return _PERIOD; }
            set { _PERIOD = value; }
        }
        [DataMember]
        public string COST_CENTRE
        {
            get { return _COST_CENTRE; }
            set { _COST_CENTRE = value; }
        }
        [DataMember]
        public string DEPARTMENT
        {
            get { return _DEPARTMENT; }
            set { _DEPARTMENT = value; }
        }
        [DataMember]
        public decimal D_PERCENT
        {
            get { return _D_PERCENT; }
            set { _D_PERCENT = value; }
        }
        [DataMember]
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        #endregion
    }
    #endregion

    #region "PAYGROUP"
    /// <summary>
    /// Summary description for PAYGROUP_OBJ.
    /// </summary>
    [DataContract]
    public class PAYGROUP_OBJ
    {
        #region "Private Member"
        private string _EMP_NO = string.Empty;
        /// <summary>
        /// STARTDATE and ENDDATE both start at DateTime.MinValue and are not compared, so an
        /// ENDDATE before STARTDATE is stored as given.
        /// </summary>
        private DateTime _STARTDATE = DateTime.MinValue;
        private DateTime _ENDDATE = DateTime.MinValue;
        private string _PAY_GROUP = string.Empty;
        /// <summary>
        /// YEAR is a plain int and is not computed from STARTDATE or ENDDATE. It starts at 0.
        /// </summary>
        private int _YEAR = 0;
        /// <summary>
        /// DAILYRATEFORMULA and NPLFORMULA are stored as text only. Nothing in this class parses or
        /// evaluates them.
        /// </summary>
        private string _DAILYRATEFORMULA = string.Empty;
        private string _NPLFORMULA = string.Empty;
        /// <summary>
        /// HOURWORKPERYEAR and DAYWORKPERWEEK are doubles and can hold fractions. TOTALDAY and
        /// WEEKNUMBER are ints and cannot.
        /// </summary>
        private double _HOURWORKPERYEAR = 0;
        private double _DAYWORKPERWEEK = 0;
        private int _TOTALDAY = 0;
        private int _WEEKNUMBER = 0;
        /// <summary>
        /// DAY1 to DAY10 are ten separate string properties, not an array. Code that walks them
        /// must name each property in turn, and there is no slot for an eleventh value.
        /// </summary>
        private string _DAY1 = string.Empty;
        private string _DAY2 = string.Empty;
        private string _DAY3 = string.Empty;
        private string _DAY4 = string.Empty;
        private string _DAY5 = string.Empty;
        private string _DAY6 = string.Empty;
        private string _DAY7 = string.Empty;
        private string _DAY8 = string.Empty;
        private string _DAY9 = string.Empty;
        private string _DAY10 = string.Empty;
        #endregion

        #region "Public Property"
        [DataMember]
        public string EMP_NO
        {
            get { return _EMP_NO; }
            set { _EMP_NO = value; }
        }
        [DataMember]
        public DateTime STARTDATE
        {
            get { return _STARTDATE; }
            set { _STARTDATE = value; }
        }
        [DataMember]
        public DateTime ENDDATE
        {
            get { return _ENDDATE; }
            set { _ENDDATE = value; }
        }
        [DataMember]
        public string PAY_GROUP
        {
            get { return _PAY_GROUP; }
            set { _PAY_GROUP = value; }
        }
        [DataMember]
        public int YEAR
        {
            get { return _YEAR; }
            set { _YEAR = value; }
        }
        [DataMember]
        public string DAILYRATEFORMULA
        {
            get { return _DAILYRATEFORMULA; }
            set { _DAILYRATEFORMULA = value; }
        }
        [DataMember]
        public string NPLFORMULA
        {
            get { return _NPLFORMULA; }
            set { _NPLFORMULA = value; }
        }
        [DataMember]
        public double HOURWORKPERYEAR
        {
            get { return _HOURWORKPERYEAR; }
            set { _HOURWORKPERYEAR = value; }
        }
        [DataMember]
        public double DAYWORKPERWEEK
        {
            get { return _DAYWORKPERWEEK; }
            set { _DAYWORKPERWEEK = value; }
        }
        [DataMember]
        public int TOTALDAY
        {
            get { return _TOTALDAY; }
            set { _TOTALDAY = value; }
        }
        [DataMember]
        public int WEEKNUMBER
        {
            get { return _WEEKNUMBER; }
            set { _WEEKNUMBER = value; }
        }
        [DataMember]
        public string DAY1
        {
            get { return _DAY1; }
            set { _DAY1 = value; }
        }
        [DataMember]
        public string DAY2
        {
            get { return _DAY2; }
            set { _DAY2 = value; }
        }
        [DataMember]
        public string DAY3
        {
            get { return _DAY3; }
            set { _DAY3 = value; }
        }
        [DataMember]
        public string DAY4
        {
            get { return _DAY4; }
            set { _DAY4 = value; }
        }
        [DataMember]
        public string DAY5
        {
            get { return _DAY5; }
            set { _DAY5 = value; }
        }
        [DataMember]
        public string DAY6
        {
            get { return _DAY6; }
            set { _DAY6 = value; }
        }
        [DataMember]
        public string DAY7
        {
            get { return _DAY7; }
            set { _DAY7 = value; }
        }
        [DataMember]
        public string DAY8
        {
            get { return _DAY8; }
            set { _DAY8 = value; }
        }
        [DataMember]
        public string DAY9
        {
            get { return _DAY9; }
            set { _DAY9 = value; }
        }
        [DataMember]
        public string DAY10
        {
            get { return _DAY10; }
            set { _DAY10 = value; }
        }
        #endregion
    }
    #endregion

    #region "CALENDAR"
    /// <summary>
    /// Summary description for CALENDAR_OBJ.
    /// </summary>
    [DataContract]
    public class CALENDAR_OBJ
    {
        #region "Private Member"
        /// <summary>
        /// EMP_NO, DATE, WORKCODE and ID form the serialized row. DAY_OF_WEEK_START is computed
        /// from DATE.
        /// </summary>
        private string _EMP_NO = string.Empty;
        private DateTime _DATE = DateTime.MinValue;
        private string _WORKCODE = string.Empty;
        private int _ID = 0;
        #endregion

        #region "Public Property"
        [DataMember]
        public string EMP_NO
        {
            get { return _EMP_NO; }
            set { _EMP_NO = value; }
        }
        [DataMember]
        public DateTime DATE
        {
            get { return _DATE; }
            set { _DATE = value; }
        }
        [DataMember]
        public string WORKCODE
        {
            get { return _WORKCODE; }
            set { _WORKCODE = value; }
        }
        /// <summary>
        /// DAY_OF_WEEK_START has no [DataMember], so DataContractSerializer neither writes nor
        /// reads it. Each get recomputes it from DATE.
        /// </summary>
        public int DAY_OF_WEEK_START
        {
            get
            {
                // i starts at 0, but every DayOfWeek name has a case below, so this initial value
                // never decides the result.
                int i = 0;
                // DayOfWeek.ToString() returns the enum member name, such as "Friday". That name
                // does not depend on the current culture.
                String strDay = DATE.DayOfWeek.ToString();

                // ToUpperInvariant keeps "Friday" as "FRIDAY" even under cultures such as Turkish,
                // where culture-aware upper-casing changes i. The mapping counts from Monday = 0
                // to Sunday = 6, while the DayOfWeek enum has Sunday = 0 and Monday = 1, so the
                // result equals ((int)DayOfWeek + 6) % 7. For example, an unset DATE of
                // DateTime.MinValue falls on a Monday and yields 0, and a Sunday yields 6.
                switch (strDay.ToUpperInvariant())
                {
                    case "MONDAY":
                        i = 0;
                        break;
                    case "TUESDAY":
                        i = 1;
                        break;
                    case "WEDNESDAY":
                        i = 2;
                        break;
                    case "THURSDAY":
                        i = 3;
                        break;
                    case "FRIDAY":
                        i = 4;
                        break;
                    case "SATURDAY":
                        i = 5;
                        break;
                    case "SUNDAY":
                        i = 6;
                        break;
                }

                return i;
            }
            // The private setter stores nothing, so any assignment is discarded and the value
            // always comes from DATE.
            private set { }
        }
        [DataMember]
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        #endregion
    }
    #endregion

    #region "CODE"
    /// <summary>
    /// Summary description for CODE_OBJ.
    /// </summary>
    [DataContract]
    public class CODE_OBJ
    {
        #region "Private Member"
        /// <summary>
        /// CODE and CATEGORY are independent strings. This class does not check that a CODE is
        /// unique within its CATEGORY.
        /// </summary>
        private string _CODE = string.Empty;
        private string _CATEGORY = string.Empty;
        private string _DESC = string.Empty;
        /// <summary>
        /// ISACTIVE is a bool, unlike the string flags in BANK_OBJ and EMPLOYMENT_OBJ, so it has
        /// exactly two states. A new instance starts inactive.
        /// </summary>
        private bool _ISACTIVE = false;
        #endregion

        #region "Public Property"
        [DataMember]
        public string CODE
        {
            get { return _CODE; }
            set { _CODE = value; }
        }
        [DataMember]
        public string CATEGORY
        {
            get { return _CATEGORY; }
            set { _CATEGORY = value; }
        }
        [DataMember]
        public string DESC
        {
            get { return _DESC; }
            set { _DESC = value; }
        }
        [DataMember]
        public bool ISACTIVE
        {
            get { return _ISACTIVE; }
            set { _ISACTIVE = value; }
        }
        #endregion
    }
    #endregion
}
