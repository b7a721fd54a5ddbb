/*
 * Holds a flat data record made of strings, dates, decimals, doubles, one bool and one byte array,
 * each exposed through a plain get/set property. Every property is marked for data-contract
 * serialization, so the whole record can be written out and read back by a DataContractSerializer.
 * Each property reads and writes only its own backing field, with no validation and no derived
 * values. Because of that, members share no state and can be set in any order. Field initializers
 * give a newly constructed instance empty strings, zeros, DateTime.MinValue dates, an empty byte
 * array and a company code of "NONE".
 */
using System.Runtime.Serialization;
using System;

namespace Lorrerex.eSolution.ePayroll.BO
{
    /// <summary>
    /// The data contract is opt-in: only members carrying DataMember are serialized, which here
    /// means the public properties and not the private backing fields. Because no Order is given on
    /// any member, the serializer writes them alphabetically by name rather than in declaration
    /// order. Renaming a property changes its element name on the wire and breaks data written
    /// under the old name.
    /// </summary>
    [DataContract]
    public class EMPLOYEE_OBJ
    {
        /// <summary>
        /// String fields start as empty rather than null, so a normally constructed object can be
        /// read without null checks. A DataContractSerializer does not run constructors or field
        /// initializers when it deserializes, though. Any string member missing from incoming data
        /// therefore comes back null, not empty.
        /// </summary>
        private string _CODE = string.Empty;
        private string _EMP_NO = string.Empty;
        private string _EMP_NAME = string.Empty;
        private string _SURNAME = string.Empty;
        private string _MIDDLENAME = string.Empty;
        private string _FIRSTNAME = string.Empty;
        private string _EMP_ALIAS = string.Empty;
        private string _EMP_NATIVE_NAME = string.Empty;
        private string _BATCH_NO = string.Empty;
        /// <summary>
        /// This flag is held as free text rather than a bool, so nothing here limits which values
        /// it may take. An unset instance reads as an empty string, which is distinct from any
        /// explicit yes or no value.
        /// </summary>
        private string _IS_EPF_OLD = string.Empty;
        private string _SEX = string.Empty;
        private string _SEX_TITLE = string.Empty;
        private string _MARITAL_STATUS = string.Empty;
        private string _DOBCTRY = string.Empty;
        private string _EDUCATION_CODE = string.Empty;
        private string _BLOOD_TYPE = string.Empty;
        private string _RACE_CODE = string.Empty;
        private string _RELIGION_CODE = string.Empty;
        private string _CITIZEN_CODE = string.Empty;
        private string _NATIONAL_CODE = string.Empty;
        private string _NEW_IC = string.Empty;
        private string _OLD_IC = string.Empty;
        private string _PASSPORT_NO = string.Empty;
        /// <summary>
        /// new DateTime() is DateTime.MinValue with Kind Unspecified, so every date below reads as
        /// 1 January 0001 until assigned. The only way to tell an unset date from a set one is to
        /// compare it against DateTime.MinValue.
        /// </summary>
        private DateTime _HIRED_DATE = new DateTime();
        private DateTime _ORI_HIRED_DATE = new DateTime();
        private DateTime _PASSPORT_ISSUE_DATE = new DateTime();
        private DateTime _PASSPORT_EXPIRE_DATE = new DateTime();
        private DateTime _DOB = new DateTime();
        private DateTime _NEW_IC_EXPIRED_DATE = new DateTime();
        private string _ISLANG_SHOW = string.Empty;
        private string _SPOKEN_1 = string.Empty;
        private string _SPOKEN_2 = string.Empty;
        private string _SPOKEN_3 = string.Empty;
        private string _WRITTEN_1 = string.Empty;
        private string _WRITTEN_2 = string.Empty;
        private string _WRITTEN_3 = string.Empty;
        private string _HOBBY_1 = string.Empty;
        private string _HOBBY_2 = string.Empty;
        private string _HOBBY_3 = string.Empty;
        private string _WIN_ID = string.Empty;
        private string _MAIDEN_NAME = string.Empty;
        private string _PAY_GROUP = string.Empty;
        /// <summary>
        /// The photo starts as a zero-length array instead of null, so reading its Length works on
        /// a fresh instance. A deserialized instance without this member gets null instead, because
        /// initializers are skipped.
        /// </summary>
        private byte[] _PHOTOGRAPH = new byte[0];
        private DateTime _LASTUPDATEDATE = new DateTime();
        private DateTime _RETIRE_AGE_DATE = new DateTime();
        /// <summary>
        /// new decimal() is decimal zero, the same value as 0m. An unset retirement age is
        /// therefore indistinguishable from an explicit zero.
        /// </summary>
        private decimal _RETIRE_AGE = new decimal();
        private string _PASSPORT_PLACE_ISSUE = string.Empty;
        /// <summary>
        /// This is the only field given a non-empty default. A constructed instance reports "NONE"
        /// until a code is assigned. A deserialized one whose data lacks this member reports null
        /// instead, because the initializer never runs on that path.
        /// </summary>
        private string _COMPANY_CODE = "NONE";
        /// <summary>
        /// Initialized with "" rather than string.Empty; the two are the same value, so this field
        /// behaves like the other empty-string defaults.
        /// </summary>
        private string _E_PASS = "";
        private string _PERIOD = string.Empty;
        private string _INCOME_TAX_AC_NO = string.Empty;
        private string _FUND_AC_NO = string.Empty;
        private string _RFUND_CODE1 = string.Empty;
        private string _RFUND_CODE2 = string.Empty;
        private string _FUND_LEVY = string.Empty;
        private string _EMPLOYER_CPF_REF = string.Empty;
        private decimal _HIRED_AGE = new decimal();
        private string _PROBATION_PRD = string.Empty;
        private string _BATCH_GROUP = string.Empty;
        private string _WP_TYPE = string.Empty;
        private string _EP_TYPE = string.Empty;
        private string _DAYRATE_FMLR_CODE = string.Empty;
        private string _NPLRATE_FMLR_CODE = string.Empty;
        /// <summary>
        /// Work-pattern figures default to 0. The setters accept any double, including negative
        /// values, NaN or infinity, so any range rule has to be enforced by whoever fills the
        /// object.
        /// </summary>
        private double _HRS_WORK_PERYEAR = 0;
        private double _DAY_WORK_PERWEEK = 0;
        private string _BONUS_FACTOR = string.Empty;
        private string _IS_SEMI_MTH = string.Empty;
        private string _NOTICE_PRD = string.Empty;
        private string _NOTICE_BY = string.Empty;
        private string _NK_NO = string.Empty;
        private string _FUND_CLASS = string.Empty;
        private string _IS_CHG_FUND = string.Empty;
        private string _COST_CENTRE_CODE = string.Empty;
        private string _DEPARTMENT_CODE = string.Empty;
        private string _EMPLOYMENT_TYPE = string.Empty;
        private string _CATEGORY_CODE = string.Empty;
        private string _OCCUPATION_CODE = string.Empty;
        private string _DIVISION_CODE = string.Empty;
        private string _SECTION_CODE = string.Empty;
        private string _GRADE = string.Empty;
        private string _CLASSIFICATION_CODE = string.Empty;
        private double _BASE_WAGE = 0;
        private string _JOB_GRADE = string.Empty;
        private string _IC_CHECK_NO = string.Empty;
        private DateTime _TERMINATION_DATE = new DateTime();
        private string _SERVICE_YEAR = string.Empty;
        private DateTime _RESIGN_CREATION_DATE = new DateTime();
        private string _TERMINATION_STATUS = string.Empty;
        private DateTime _WITHDRAWN_DATE = new DateTime();
        private string _REASON_TERMINATE_CODE = string.Empty;
        private DateTime _LAST_PAYMENT_DATE = new DateTime();
        private string _BANK_AC_NO = string.Empty;
        private string _ADDR_COUNTRY = string.Empty;
        private string _EMG_COUNTRY = string.Empty;
        private string _EMG_COUNTRY2 = string.Empty;
        private string _SPOUSE_COUNTRY = string.Empty;
        private string _OVERSEA_COUNTRY = string.Empty;
        private string _LOCATION = string.Empty;
        private string _BRANCH = string.Empty;
        private string _FCURR_CODE = string.Empty;
        private string _TIER = string.Empty;
        private string _SCHEME = string.Empty;
        /// <summary>
        /// Defaults to false. A deserialized instance missing this member also ends up false, since
        /// that is the CLR default for bool, so both creation paths agree here.
        /// </summary>
        private bool _EncryptEpayslip = false;
        private string _PwdEncrypt = string.Empty;
        private DateTime _PR_APPROVE_DATE = new DateTime();
        private string _LEAVE_SCHEME = string.Empty;
        private string _JOBLEVEL = string.Empty;
        private string _PERSONAL_EMAIL = string.Empty;
        private double _MID_MTH_PERCENT = 0;

        /// <summary>
        /// The body is empty; all defaults come from the field initializers, which run before this
        /// body when the object is created with new. That initialization does not happen when a
        /// DataContractSerializer materializes the object.
        /// </summary>
        public EMPLOYEE_OBJ()
        {
          
        }

        /// <summary>
        /// Every property from here on has the same shape: the getter returns the backing field and
        /// the setter stores the incoming value as-is. Null, whitespace or over-long strings are
        /// all accepted, and a null assigned here replaces the empty-string default.
        /// </summary>
        [DataMember]
        public string CODE
        {
            get { return _CODE; }
            set { _CODE = value; }
        }

        [DataMember]
        public string EMP_NO
        {
            get { return _EMP_NO; }
            set { _EMP_NO = value; }
        }

        [DataMember]
        public string EMP_NAME
        {
            get { return _EMP_NAME; }
            set { _EMP_NAME = value; }
        }

        [DataMember]
        public string SURNAME
        {
            get { return _SURNAME; }
            set { _SURNAME = value; }
        }

        [DataMember]
        public string MIDDLENAME
        {
            get { return _MIDDLENAME; }
            set { _MIDDLENAME = value; }
        }

        [DataMember]
        public string FIRSTNAME
        {
            get { return _FIRSTNAME; }
            set { _FIRSTNAME = value; }
        }

        [DataMember]
        public string EMP_ALIAS
        {
            get { return _EMP_ALIAS; }
            set { _EMP_ALIAS = value; }
        }

        [DataMember]
        public string EMP_NATIVE_NAME
        {
            get { return _EMP_NATIVE_NAME; }
            set { _EMP_NATIVE_NAME = value; }
        }

        [DataMember]
        public string BATCH_NO
        {
            get { return _BATCH_NO; }
            set { _BATCH_NO = value; }
        }

        /// <summary>
        /// The property passes the string flag through unchanged. Callers must compare it against
        /// whatever exact text their data uses, because no normalization of case or spacing happens
        /// here.
        /// </summary>
        [DataMember]
        public string IS_EPF_OLD
        {
            get { return _IS_EPF_OLD; }
            set { _IS_EPF_OLD = value; }
        }

        [DataMember]
        public string SEX
        {
            get { return _SEX; }
            set { _SEX = value; }
        }

        [DataMember]
        public string SEX_TITLE
        {
            get { return _SEX_TITLE; }
            set { _SEX_TITLE = value; }
        }

        [DataMember]
        public string MARITAL_STATUS
        {
            get { return _MARITAL_STATUS; }
            set { _MARITAL_STATUS = value; }
        }

        [DataMember]
        public string DOBCTRY
        {
            get { return _DOBCTRY; }
            set { _DOBCTRY = value; }
        }

        [DataMember]
        public string EDUCATION_CODE
        {
            get { return _EDUCATION_CODE; }
            set { _EDUCATION_CODE = value; }
        }

        [DataMember]
        public string BLOOD_TYPE
        {
            get { return _BLOOD_TYPE; }
            set { _BLOOD_TYPE = value; }
        }

        [DataMember]
        public string RACE_CODE
        {
            get { return _RACE_CODE; }
            set { _RACE_CODE = value; }
        }

        [DataMember]
        public string RELIGION_CODE
        {
            get { return _RELIGION_CODE; }
            set { _RELIGION_CODE = value; }
        }

        [DataMember]
        public string CITIZEN_CODE
        {
            get { return _CITIZEN_CODE; }
            set { _CITIZEN_CODE = value; }
        }

        [DataMember]
        public string NATIONAL_CODE
        {
            get { return _NATIONAL_CODE; }
            set { _NATIONAL_CODE = value; }
        }

        [DataMember]
        public string NEW_IC
        {
            get { return _NEW_IC; }
            set { _NEW_IC = value; }
        }

        [DataMember]
        public string OLD_IC
        {
            get { return _OLD_IC; }
            set { _OLD_IC = value; }
        }

        [DataMember]
        public string PASSPORT_NO
        {
            get { return _PASSPORT_NO; }
            set { _PASSPORT_NO = value; }
        }

        /// <summary>
        /// The date is stored as given, including its Kind. A UTC value and a local value with the
        /// same clock reading stay different here, and the serializer carries that Kind along with
        /// the value.
        /// </summary>
        [DataMember]
        public DateTime HIRED_DATE
        {
            get { return _HIRED_DATE; }
            set { _HIRED_DATE = value; }
        }

        [DataMember]
        public DateTime ORI_HIRED_DATE
        {
            get { return _ORI_HIRED_DATE; }
            set { _ORI_HIRED_DATE = value; }
        }

        [DataMember]
        public DateTime PASSPORT_ISSUE_DATE
        {
            get { return _PASSPORT_ISSUE_DATE; }
            set { _PASSPORT_ISSUE_DATE = value; }
        }

        [DataMember]
        public DateTime PASSPORT_EXPIRE_DATE
        {
            get { return _PASSPORT_EXPIRE_DATE; }
            set { _PASSPORT_EXPIRE_DATE = value; }
        }

        [DataMember]
        public DateTime DOB
        {
            get { return _DOB; }
            set { _DOB = value; }
        }

        [DataMember]
        public DateTime NEW_IC_EXPIRED_DATE
        {
            get { return _NEW_IC_EXPIRED_DATE; }
            set { _NEW_IC_EXPIRED_DATE = value; }
        }

        [DataMember]
        public string ISLANG_SHOW
        {
            get { return _ISLANG_SHOW; }
            set { _ISLANG_SHOW = value; }
        }

        [DataMember]
        public string SPOKEN_1
        {
            get { return _SPOKEN_1; }
            set { _SPOKEN_1 = value; }
        }

        [DataMember]
        public string SPOKEN_2
        {
            get { return _SPOKEN_2; }
            set { _SPOKEN_2 = value; }
        }

        [DataMember]
        public string SPOKEN_3
        {
            get { return _SPOKEN_3; }
            set { _SPOKEN_3 = value; }
        }

        [DataMember]
        public string WRITTEN_1
        {
            get { return _WRITTEN_1; }
            set { _WRITTEN_1 = value; }
        }

        [DataMember]
        public string WRITTEN_2
        {
            get { return _WRITTEN_2; }
            set { _WRITTEN_2 = value; }
        }

        [DataMember]
        public string WRITTEN_3
        {
            get { return _WRITTEN_3; }
            set { _WRITTEN_3 = value; }
        }

        [DataMember]
        public string HOBBY_1
        {
            get { return _HOBBY_1; }
            set { _HOBBY_1 = value; }
        }

        [DataMember]
        public string HOBBY_2
        {
            get { return _HOBBY_2; }
            set { _HOBBY_2 = value; }
        }

        [DataMember]
        public string HOBBY_3
        {
            get { return _HOBBY_3; }
            set { _HOBBY_3 = value; }
        }

        [DataMember]
        public string WIN_ID
        {
            get { return _WIN_ID; }
            set { _WIN_ID = value; }
        }

        [DataMember]
        public string MAIDEN_NAME
        {
            get { return _MAIDEN_NAME; }
            set { _MAIDEN_NAME = value; }
        }

        [DataMember]
        public string PAY_GROUP
        {
            get { return _PAY_GROUP; }
            set { _PAY_GROUP = value; }
        }

        /// <summary>
        /// The getter returns the stored array itself, not a copy, and the setter keeps the
        /// reference it is handed. Writing into the returned array, or into an array after
        /// assigning it, changes this object's photo too. Assigning null is accepted and replaces
        /// the empty default.
        /// </summary>
        [DataMember]
        public byte[] PHOTOGRAPH
        {
            get { return _PHOTOGRAPH; }
            set { _PHOTOGRAPH = value; }
        }

        [DataMember]
        public DateTime LASTUPDATEDATE
        {
            get { return _LASTUPDATEDATE; }
            set { _LASTUPDATEDATE = value; }
        }

        [DataMember]
        public DateTime RETIRE_AGE_DATE
        {
            get { return _RETIRE_AGE_DATE; }
            set { _RETIRE_AGE_DATE = value; }
        }

        /// <summary>
        /// Held as decimal, so fractional ages are exact in base ten. Changing this to another
        /// numeric type changes the serialized contract for existing data.
        /// </summary>
        [DataMember]
        public decimal RETIRE_AGE
        {
            get { return _RETIRE_AGE; }
            set { _RETIRE_AGE = value; }
        }

        [DataMember]
        public string PASSPORT_PLACE_ISSUE
        {
            get { return _PASSPORT_PLACE_ISSUE; }
            set { _PASSPORT_PLACE_ISSUE = value; }
        }

        /// <summary>
        /// A caller that needs to know whether a company code was set should treat both "NONE" and
        /// null as unset. The first comes from construction and the second from deserialization
        /// without this member.
        /// </summary>
        [DataMember]
        public string COMPANY_CODE
        {
            get { return _COMPANY_CODE; }
            set { _COMPANY_CODE = value; }
        }
        [DataMember]
        public string E_PASS
        {
            get { return _E_PASS; }
            set { _E_PASS = value; }
        }
        [DataMember]
        public string PERIOD
        {
            get { return _PERIOD; }
            set { _PERIOD = value; }
        }
        [DataMember]
        public string INCOME_TAX_AC_NO
        {
            get { return _INCOME_TAX_AC_NO; }
            set { _INCOME_TAX_AC_NO = value; }
        }
        [DataMember]
        public string FUND_AC_NO
        {
            get { return _FUND_AC_NO; }
            set { _FUND_AC_NO = value; }
        }
        [DataMember]
        public string RFUND_CODE1
        {
            get { return _RFUND_CODE1; }
            set { _RFUND_CODE1 = value; }
        }
        [DataMember]
        public string RFUND_CODE2
        {
            get { return _RFUND_CODE2; }
            set { _RFUND_CODE2 = value; }
        }
        [DataMember]
        public string FUND_LEVY
        {
            get { return _FUND_LEVY; }
            set { _FUND_LEVY = value; }
        }
        [DataMember]
        public string EMPLOYER_CPF_REF
        {
            get { return _EMPLOYER_CPF_REF; }
            set { _EMPLOYER_CPF_REF = value; }
        }
        /// <summary>
        /// Also a decimal, like the retirement age, whereas the work-time and wage figures further
        /// down are doubles. Code that combines them has to convert between the two types
        /// explicitly.
        /// </summary>
        [DataMember]
        public decimal HIRED_AGE
        {
            get { return _HIRED_AGE; }
            set { _HIRED_AGE = value; }
        }
        [DataMember]
        public string PROBATION_PRD
        {
            get { return _PROBATION_PRD; }
            set { _PROBATION_PRD = value; }
        }
        [DataMember]
        public string BATCH_GROUP
        {
            get { return _BATCH_GROUP; }
            set { _BATCH_GROUP = value; }
        }
        [DataMember]
        public string WP_TYPE
        {
            get { return _WP_TYPE; }
            set { _WP_TYPE = value; }
        }
        [DataMember]
        public string EP_TYPE
        {
            get { return _EP_TYPE; }
            set { _EP_TYPE = value; }
        }
        [DataMember]
        public string DAYRATE_FMLR_CODE
        {
            get { return _DAYRATE_FMLR_CODE; }
            set { _DAYRATE_FMLR_CODE = value; }
        }
        [DataMember]
        public string NPLRATE_FMLR_CODE
        {
            get { return _NPLRATE_FMLR_CODE; }
            set { _NPLRATE_FMLR_CODE = value; }
        }
        /// <summary>
        /// Stays at 0 until assigned. For example, a fresh instance reports 0 hours per year and 0
        /// days per week, and nothing in this class derives one from the other.
        /// </summary>
        [DataMember]
        public double HRS_WORK_PERYEAR
        {
            get { return _HRS_WORK_PERYEAR; }
            set { _HRS_WORK_PERYEAR = value; }
        }
        [DataMember]
        public double DAY_WORK_PERWEEK
        {
            get { return _DAY_WORK_PERWEEK; }
            set { _DAY_WORK_PERWEEK = value; }
        }
        [DataMember]
        public string BONUS_FACTOR
        {
            get { return _BONUS_FACTOR; }
            set { _BONUS_FACTOR = value; }
        }
        /// <summary>
        /// Like the other text flags, this holds whatever string is assigned, with an empty
        /// default. An empty value and an explicit "no" value are distinct and both pass through
        /// unchanged.
        /// </summary>
        [DataMember]
        public string IS_SEMI_MTH
        {
            get { return _IS_SEMI_MTH; }
            set { _IS_SEMI_MTH = value; }
        }
        [DataMember]
        public string NOTICE_PRD
        {
            get { return _NOTICE_PRD; }
            set { _NOTICE_PRD = value; }
        }
        [DataMember]
        public string NOTICE_BY
        {
            get { return _NOTICE_BY; }
            set { _NOTICE_BY = value; }
        }
        [DataMember]
        public string NK_NO
        {
            get { return _NK_NO; }
            set { _NK_NO = value; }
        }
        [DataMember]
        public string FUND_CLASS
        {
            get { return _FUND_CLASS; }
            set { _FUND_CLASS = value; }
        }
        [DataMember]
        public string IS_CHG_FUND
        {
            get { return _IS_CHG_FUND; }
            set { _IS_CHG_FUND = value; }
        }
        [DataMember]
        public string COST_CENTRE_CODE
        {
            get { return _COST_CENTRE_CODE; }
            set { _COST_CENTRE_CODE = value; }
        }
        [DataMember]
        public string DEPARTMENT_CODE
        {
            get { return _DEPARTMENT_CODE; }
            set { _DEPARTMENT_CODE = value; }
        }
        [DataMember]
        public string EMPLOYMENT_TYPE
        {
            get { return _EMPLOYMENT_TYPE; }
            set { _EMPLOYMENT_TYPE = value; }
        }
        [DataMember]
        public string CATEGORY_CODE
        {
            get { return _CATEGORY_CODE; }
            set { _CATEGORY_CODE = value; }
        }
        [DataMember]
        public string OCCUPATION_CODE
        {
            get { return _OCCUPATION_CODE; }
            set { _OCCUPATION_CODE = value; }
        }
        [DataMember]
        public string DIVISION_CODE
        {
            get { return _DIVISION_CODE; }
            set { _DIVISION_CODE = value; }
        }
        [DataMember]
        public string SECTION_CODE
        {
            get { return _SECTION_CODE; }
            set { _SECTION_CODE = value; }
        }
        [DataMember]
        public string GRADE
        {
            get { return _GRADE; }
            set { _GRADE = value; }
        }
        [DataMember]
        public string CLASSIFICATION_CODE
        {
            get { return _CLASSIFICATION_CODE; }
            set { _CLASSIFICATION_CODE = value; }
        }
        /// <summary>
        /// The base wage is a double, unlike the decimal age fields. The setter stores any double
        /// without rounding to currency precision.
        /// </summary>
        [DataMember]
        public double BASE_WAGE
        {
            get { return _BASE_WAGE; }
            set { _BASE_WAGE = value; }
        }
        [DataMember]
        public string JOB_GRADE
        {
            get { return _JOB_GRADE; }
            set { _JOB_GRADE = value; }
        }
        [DataMember]
        public string IC_CHECK_NO
        {
            get { return _IC_CHECK_NO; }
            set { _IC_CHECK_NO = value; }
        }
        /// <summary>
        /// An unset termination date reads as DateTime.MinValue, not as a null or absent value.
        /// Code checking whether a termination date exists must therefore compare against that
        /// value.
        /// </summary>
        [DataMember]
        public DateTime TERMINATION_DATE
        {
            get { return _TERMINATION_DATE; }
            set { _TERMINATION_DATE = value; }
        }
        [DataMember]
        public string SERVICE_YEAR
        {
            get { return _SERVICE_YEAR; }
            set { _SERVICE_YEAR = value; }
        }
        [DataMember]
        public DateTime RESIGN_CREATION_DATE
        {
            get { return _RESIGN_CREATION_DATE; }
            set { _RESIGN_CREATION_DATE = value; }
        }
        [DataMember]
        public string TERMINATION_STATUS
        {
            get { return _TERMINATION_STATUS; }
            set { _TERMINATION_STATUS = value; }
        }
        [DataMember]
        public DateTime WITHDRAWN_DATE
        {
            get { return _WITHDRAWN_DATE; }
            set { _WITHDRAWN_DATE = value; }
        }
        [DataMember]
        public string REASON_TERMINATE_CODE
        {
            get { return _REASON_TERMINATE_CODE; }
            set { _REASON_TERMINATE_CODE = value; }
        }
        [DataMember]
        public DateTime LAST_PAYMENT_DATE
        {
            get { return _LAST_PAYMENT_DATE; }
            set { _LAST_PAYMENT_DATE = value; }
        }
        [DataMember]
        public string BANK_AC_NO
        {
            get { return _BANK_AC_NO; }
            set { _BANK_AC_NO = value; }
        }
        [DataMember]
        public string ADDR_COUNTRY
        {
            get { return _ADDR_COUNTRY; }
            set { _ADDR_COUNTRY = value; }
        }
        [DataMember]
        public string EMG_COUNTRY
        {
            get { return _EMG_COUNTRY; }
            set { _EMG_COUNTRY = value; }
        }
        [DataMember]
        public string EMG_COUNTRY2
        {
            get { return _EMG_COUNTRY2; }
            set { _EMG_COUNTRY2 = value; }
        }
        [DataMember]
        public string SPOUSE_COUNTRY
        {
            get { return _SPOUSE_COUNTRY; }
            set { _SPOUSE_COUNTRY = value; }
        }
        [DataMember]
        public string OVERSEA_COUNTRY
        {
            get { return _OVERSEA_COUNTRY; }
            set { _OVERSEA_COUNTRY = value; }
        }
        [DataMember]
        public string LOCATION
        {
            get { return _LOCATION; }
            set { _LOCATION = value; }
        }
        [DataMember]
        public string BRANCH
        {
            get { return _BRANCH; }
            set { _BRANCH = value; }
        }
        [DataMember]
        public string FCURR_CODE
        {
            get { return _FCURR_CODE; }
            set { _FCURR_CODE = value; }
        }
        [DataMember]
        public string TIER
        {
            get { return _TIER; }
            set { _TIER = value; }
        }
        [DataMember]
        public string SCHEME
        {
            get { return _SCHEME; }
            set { _SCHEME = value; }
        }
        /// <summary>
        /// A bool is serialized as a plain true or false member. Absent data yields false on both
        /// the constructor path and the deserialization path.
        /// </summary>
        [DataMember]
        public bool EncryptEpayslip
        {
            get { return _EncryptEpayslip; }
            set { _EncryptEpayslip = value; }
        }
        /// <summary>
        /// Stored and serialized exactly like the other string members: the setter keeps whatever
        /// text it receives, and the getter returns it unchanged. Nothing in this class transforms
        /// the value on the way in or out.
        /// </summary>
        [DataMember]
        public string PwdEncrypt
        {
            get { return _PwdEncrypt; }
            set { _PwdEncrypt = value; }
        }
        [DataMember]
        public DateTime PR_APPROVE_DATE
        {
            get { return _PR_APPROVE_DATE; }
            set { _PR_APPROVE_DATE = value; }
        }
        [DataMember]
        public string LEAVE_SCHEME
        {
            get { return _LEAVE_SCHEME; }
            set { _LEAVE_SCHEME = value; }
        }
        [DataMember]
        public string JOBLEVEL
        {
            get { return _JOBLEVEL; }
            set { _JOBLEVEL = value; }
        }
        [DataMember]
        public string PERSONAL_EMAIL
        {
            get { return _PERSONAL_EMAIL; }
            set { _PERSONAL_EMAIL = value; }
        }
        /// <summary>
        /// Defaults to 0 and accepts any double. As the last declared member it is still placed by
        /// name in the alphabetical serialization order, not at the end of the serialized data.
        /// </summary>
        [DataMember]
        public double MID_MTH_PERCENT
        {
            get { return _MID_MTH_PERCENT; }
            set { _MID_MTH_PERCENT = value; }
        }
    }
}
