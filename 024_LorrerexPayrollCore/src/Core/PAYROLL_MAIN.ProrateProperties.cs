/*
 * Exposes the class's state as public properties that callers set before processing and read back
 * afterwards: dates, flags, codes, amounts, rates and DataTables. Most properties only read or
 * write one field, with no validation, rounding or side effects. The exceptions are the following:
 * ISENCRYPT turns a stored null into an empty string on read, PERFORMANCE has no setter,
 * EXCHANGE_RATE is protected, and several members are auto-properties with their own storage.
 * Because setters check nothing, any ordering or consistency between related properties, such as a
 * checkbox flag and its day count, is up to the caller.
 */
using System;
using System.Data;

namespace Lorrerex.PayrollCore.Core
{
    public partial class PAYROLL_MAIN
    {
        #region Property - PRORATEALLOWANCE
        /// <summary>
        /// Like the other setters here, it stores whatever int it receives, so zero or negative
        /// years are kept unchanged and returned by the getter.
        /// </summary>
        public int CPFYEAR
        {
            get { return _CPFYEAR; }
            set { _CPFYEAR = value; }
        }
        /// <summary>
        /// String properties such as this one keep null or empty text exactly as assigned. Callers
        /// must handle null themselves, since only ISENCRYPT replaces null on read.
        /// </summary>
        public string FUND_LEVY
        {
            get { return _FUND_LEVY; }
            set { _FUND_LEVY = value; }
        }
        public string PROCESSTYPE
        {
            get { return _PROCESSTYPE; }
            set { _PROCESSTYPE = value; }
        }
        public string CPAYMENTMODE
        {
            get { return _CPAYMENTMODE; }
            set { _CPAYMENTMODE = value; }
        }
        public DateTime FWL_TO_PR_DATE
        {
            get { return _FWL_TO_PR_DATE; }
            set { _FWL_TO_PR_DATE = value; }
        }
        /// <summary>
        /// HIRED_DATE and HIREDDATE are backed by two different fields, so setting one leaves the
        /// other untouched. Code that reads either property sees only what was assigned to that
        /// same property.
        /// </summary>
        public DateTime HIRED_DATE
        {
            get { return _HIRED_DATE; }
            set { _HIRED_DATE = value; }
        }
        /// <summary>
        /// Independent of HIRED_DATE despite the similar name. Assigning a date here does not
        /// update HIRED_DATE, and assigning HIRED_DATE does not update this one.
        /// </summary>
        public DateTime HIREDDATE
        {
            get { return _HIREDDATE; }
            set { _HIREDDATE = value; }
        }
        public DateTime PR_APPROVE_DATE
        {
            get { return _PR_APPROVE_DATE; }
            set { _PR_APPROVE_DATE = value; }
        }
        public DateTime DOB
        {
            get { return _DOB; }
            set { _DOB = value; }
        }
        public DateTime TERMINATION_DATE
        {
            get { return _TERMINATION_DATE; }
            set { _TERMINATION_DATE = value; }
        }
        public DateTime CONFIRM_ON_DATE
        {
            get { return _CONFIRM_ON_DATE; }
            set { _CONFIRM_ON_DATE = value; }
        }
        public DateTime CONFIRM_DUE_DATE
        {
            get { return _CONFIRM_DUE_DATE; }
            set { _CONFIRM_DUE_DATE = value; }
        }
        /// <summary>
        /// Held as a double with no rounding in the setter, so a value such as 1234.565 is kept at
        /// full double precision until some other code rounds it.
        /// </summary>
        public double LAST2MTHSALARY
        {
            get { return _LAST2MTHSALARY; }
            set { _LAST2MTHSALARY = value; }
        }

        public bool ISPRORATEALLOWANCE
        {
            get { return _ISPRORATEALLOWANCE; }
            set { _ISPRORATEALLOWANCE = value; }
        }

        /// <summary>
        /// Gets or sets the Policy Skill Development Ceiling per Employer
        /// </summary>
        public double SDFCEILING_AMOUNT
        {
            get { return _SDFCEILING_AMOUNT; }
            set { _SDFCEILING_AMOUNT = value; }
        }

        /// <summary>
        /// Gets or sets the Policy Skill Development Ceiling per Employer base on percentage (%) of total Wages in the month 
        /// </summary>
        public double SDFCEILING_PERCENT
        {
            get { return _SDFCEILING_PERCENT; }
            set { _SDFCEILING_PERCENT = value; }
        }
        /// <summary>
        /// Gets or sets the Policy Skill Development Fund Minumum Amount
        /// </summary>
        public double SDFMIN_AMOUNT
        {
            get { return _SDFMIN_AMOUNT; }
            set { _SDFMIN_AMOUNT = value; }
        }

        /// <summary>
        /// BONUS_PAYMENT is an int while BONUS_AMT is a double, and the two share no storage.
        /// Assigning a fractional value here needs an explicit cast, which truncates: for example,
        /// (int)2.9 stores 2.
        /// </summary>
        public int BONUS_PAYMENT
        {
            get { return _BONUS_PAYMENT; }
            set { _BONUS_PAYMENT = value; }
        }

        public double BONUS_AMT
        {
            get { return _BONUS_AMT; }
            set { _BONUS_AMT = value; }
        }

        public double NBONUSWAGE
        {
            get { return _NBONUSWAGE; }
            set { _NBONUSWAGE = value; }
        }

        public string SCODE
        {
            get { return _SCODE; }
            set { _SCODE = value; }
        }

        public string PAY_GROUP
        {
            get { return _PAY_GROUP; }
            set { _PAY_GROUP = value; }
        }

        public string DAYRATE_FMLR_CODE
        {
            get { return _DAYRATE_FMLR_CODE; }
            set { _DAYRATE_FMLR_CODE = value; }
        }

        public string NPLRATE_FMLR_CODE
        {
            get { return _NPLRATE_FMLR_CODE; }
            set { _NPLRATE_FMLR_CODE = value; }
        }

        public string PAY_TYPE
        {
            get { return _PAY_TYPE; }
            set { _PAY_TYPE = value; }
        }


        /// <summary>
        /// Has no setter, so outside code cannot replace this table. The getter still returns the
        /// same DataTable reference each time, so rows a caller adds or edits change the table held
        /// by this object. A null field is returned as null.
        /// </summary>
        public DataTable PERFORMANCE
        {
            get { return _PERFORMANCE; }
        }

        /// <summary>
        /// The setter swaps the whole table reference. The getter returns that same object, so any
        /// edits callers make to its rows are shared with every other holder of the reference.
        /// </summary>
        public DataTable BONUSTRX
        {
            get { return _BONUSTRX; }
            set { _BONUSTRX = value; }
        }

        public DataTable BONUSTABLE
        {
            get { return _BONUSTABLE; }
            set { _BONUSTABLE = value; }
        }

        public string SCLDR_PRD_METHOD
        {
            get { return _SCLDR_PRD_METHOD; }
            set { _SCLDR_PRD_METHOD = value; }
        }

        public string SVALUE
        {
            get { return _SVALUE; }
            set { _SVALUE = value; }
        }

        public string SPAYPERIOD
        {
            get { return _SPAYPERIOD; }
            set { _SPAYPERIOD = value; }
        }

        public string SNPVP
        {
            get { return _SNPVP; }
            set { _SNPVP = value; }
        }

        public string CMAPFIELD
        {
            get { return _CMAPFIELD; }
            set { _CMAPFIELD = value; }
        }

        public string BONUSCALC
        {
            get { return _BONUSCALC; }
            set { _BONUSCALC = value; }
        }
        /// <summary>
        /// Each SCHECKBOX flag is separate from its matching *_DAYS auto-property further down.
        /// Turning a flag on does not give the day count a value; the count stays 0 until it is set
        /// separately.
        /// </summary>
        public bool SCHECKBOX1
        {
            get { return _SCHECKBOX1; }
            set { _SCHECKBOX1 = value; }
        }

        public bool SCHECKBOX2
        {
            get { return _SCHECKBOX2; }
            set { _SCHECKBOX2 = value; }
        }

        public bool SCHECKBOX3
        {
            get { return _SCHECKBOX3; }
            set { _SCHECKBOX3 = value; }
        }

        public bool SCHECKBOX4
        {
            get { return _SCHECKBOX4; }
            set { _SCHECKBOX4 = value; }
        }
        public bool SCHECKBOXHOSP
        {
            get { return _SCHECKBOXHOSP; }
            set { _SCHECKBOXHOSP = value; }
        }
        public bool CHECKBOXCONFIRM
        {
            get { return _CHECKBOXCONFIRM; }
            set { _CHECKBOXCONFIRM = value; }
        }

        public bool CHECK_EXCLUDE_ZEROPAY
        {
            get { return _CHECK_EXCLUDE_ZEROPAY; }
            set { _CHECK_EXCLUDE_ZEROPAY = value; }
        }



        /// <summary>
        /// A plain flag with no side effect. Setting it only changes what later readers of
        /// AUTO_RELEASE see.
        /// </summary>
        public bool AUTO_RELEASE
        {
            get { return _AUTO_RELEASE; }
            set { _AUTO_RELEASE = value; }
        }

        public int NCUTOFF
        {
            get { return _NCUTOFF; }
            set { _NCUTOFF = value; }
        }

        public int NCUSTOM
        {
            get { return _NCUSTOM; }
            set { _NCUSTOM = value; }
        }

        public int CORDERFIELD
        {
            get { return _CORDERFIELD; }
            set { _CORDERFIELD = value; }
        }


        public DateTime BONUSEFFECTIVEDATE
        {
            get { return _BONUSEFFECTIVEDATE; }
            set { _BONUSEFFECTIVEDATE = value; }
        }

        public string IS_PREMIUM_GRP
        {
            get { return _IS_PREMIUM_GRP; }
            set { _IS_PREMIUM_GRP = value; }
        }

        public string RESTDAY_OT
        {
            get { return _RESTDAY_OT; }
            set { _RESTDAY_OT = value; }
        }

        public string RESTDAY_FUND
        {
            get { return _RESTDAY_FUND; }
            set { _RESTDAY_FUND = value; }
        }

        public string RESTDAY_NPL
        {
            get { return _RESTDAY_NPL; }
            set { _RESTDAY_NPL = value; }
        }


        /// <summary>
        /// Stored as a double without checks, so a frequency of zero or a negative value is
        /// accepted here as given.
        /// </summary>
        public double FREQUENCY
        {
            get { return _FREQUENCY; }
            set { _FREQUENCY = value; }
        }

        public string LINK_LEAVE
        {
            get { return _LINK_LEAVE; }
            set { _LINK_LEAVE = value; }
        }

        public string LINK_CLAIM
        {
            get { return _LINK_CLAIM; }
            set { _LINK_CLAIM = value; }
        }

        public string CODE5
        {
            get { return _CODE5; }
            set { _CODE5 = value; }
        }


        public string ISENCRYPT
        {
            // The getter maps a null field to an empty string. For example, after ISENCRYPT =
            // null, reading ISENCRYPT gives "" and ISENCRYPT.Length gives 0 rather than throwing.
            // The setter still stores null, so only reads through this property get the
            // substitution.
            get { return _ISENCRYPT == null ? "" : _ISENCRYPT; }
            set { _ISENCRYPT = value; }
        }


        public string IS_SOLREVEL_CUSTOMIZE
        {
            get { return _IS_SOLREVEL_CUSTOMIZE; }
            set { _IS_SOLREVEL_CUSTOMIZE = value; }
        }


        public string SOLREVEL_CUSTOMIZE_CODE
        {
            get { return _SOLREVEL_CUSTOMIZE_CODE; }
            set { _SOLREVEL_CUSTOMIZE_CODE = value; }
        }



        public string NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL
        {
            get { return _NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL; }
            set { _NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = value; }
        }

        public string IS_ADJ_BASIC
        {
            get { return _IS_ADJ_BASIC; }
            set { _IS_ADJ_BASIC = value; }
        }


        /// <summary>
        /// The rate is stored as given, and zero or negative values are not rejected. It is
        /// separate from the protected EXCHANGE_RATE, and setting one does not change the other.
        /// </summary>
        public double NEXRATE_LOCAL
        {
            get { return _NEXRATE_LOCAL; }
            set { _NEXRATE_LOCAL = value; }
        }

        public string IS_MULTI_CURRENCY
        {
            get { return _IS_MULTI_CURRENCY; }
            set { _IS_MULTI_CURRENCY = value; }
        }



        public string CUSTOMIZE_COMPANY
        {
            get { return _CUSTOMIZE_COMPANY; }
            set { _CUSTOMIZE_COMPANY = value; }
        }



        public double DAYS_PER_USER
        {
            get { return _DAYS_PER_USER; }
            set { _DAYS_PER_USER = value; }
        }


        public string WEEKLY_PAYROLL_CUSTOM
        {
            get { return _WEEKLY_PAYROLL_CUSTOM; }
            set { _WEEKLY_PAYROLL_CUSTOM = value; }
        }


        /// <summary>
        /// Is_Found_Basic and Is_Found_Basic_Now use two different fields. Setting one flag leaves
        /// the other at its earlier value, so callers that need both must set both.
        /// </summary>
        public bool Is_Found_Basic
        {
            get { return _Is_Found_Basic; }
            set { _Is_Found_Basic = value; }
        }

        public bool Is_Found_Basic_Now
        {
            get { return _Is_Found_Basic_Now; }
            set { _Is_Found_Basic_Now = value; }
        }

        /// <summary>
        /// These auto-properties keep their own storage, separate from the underscore-prefixed
        /// fields used above. Until they are assigned, the int and double ones read as 0 and the
        /// string one reads as null.
        /// </summary>
        public int SCHECKBOX1_DAYS { set; get; }
        public int SCHECKBOX2_DAYS { set; get; }
        public int SCHECKBOX3_DAYS { set; get; }
        public int SCHECKBOX4_DAYS { set; get; }
        public int SCHECKBOXHOSP_DAYS { set; get; }
        public string FACTOR_UNIT { set; get; }
        public double WORKINGHOURS { set; get; }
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
        public bool DO_SPEED_UP_CPF
        {
            get { return _DO_SPEED_UP_CPF; }
            set { _DO_SPEED_UP_CPF = value; }
        }

        /// <summary>
        /// Auto-property that reads as null until a table is assigned. The getter returns the
        /// assigned reference itself, so edits to its rows are shared.
        /// </summary>
        public DataTable dtStaffDis { get; set; }

        public string LoginCompany
        {
            get { return _LoginCompany; }
            set { _LoginCompany = value; }
        }

        public string EmploymentType
        {
            get { return _EmploymentType; }
            set { _EmploymentType = value; }
        }
        public string DeptMapField
        {
            get { return _DeptMapField; }
            set { _DeptMapField = value; }
        }
        public double EmpLieuBalance
        {
            get { return _EmpLieuBalance; }
            set { _EmpLieuBalance = value; }
        }
        public bool IsDisMissal
        {
            get { return _IsDisMissal; }
            set { _IsDisMissal = value; }
        }

        public string ACTUAL_FUND_LEVY
        {
            get { return _ACTUAL_FUND_LEVY; }
            set { _ACTUAL_FUND_LEVY = value; }
        }

        public string ComputeActualFundVol
        {
            get { return _ComputeActualFundVol; }
            set { _ComputeActualFundVol = value; }
        }
        public DataTable NPL_TABLE
        {
            get { return _NPL_TABLE; }
            set { _NPL_TABLE = value; }
        }

        public string IsCurrencyPO
        {
            get { return _IsCurrencyPO; }
            set { _IsCurrencyPO = value; }
        }

        /// <summary>
        /// Protected, so only this class and classes derived from it can read or write it. Outside
        /// callers work with NEXRATE_LOCAL instead, which has a separate field.
        /// </summary>
        protected double EXCHANGE_RATE
        {
            get { return _EXCHANGE_RATE; }
            set { _EXCHANGE_RATE = value; }
        }
        public bool IsIncrementThisMonth
        {
            get { return _IsIncrementThisMonth; }
            set { _IsIncrementThisMonth = value; }
        }

        public DateTime PayEffDate
        {
            get { return _PayEffDate; }
            set { _PayEffDate = value; }
        }
        public string ADVANCE_CODE
        {
            get { return _ADVANCE_CODE; }
            set { _ADVANCE_CODE = value; }
        }
        /// <summary>
        /// The five deduction codes are five separate string properties rather than a collection.
        /// Code that handles all of them has to name each one, and adding another code means adding
        /// another property and field.
        /// </summary>
        public string DEDUCT_CODE1
        {
            get { return _DEDUCT_CODE1; }
            set { _DEDUCT_CODE1 = value; }
        }
        public string DEDUCT_CODE2
        {
            get { return _DEDUCT_CODE2; }
            set { _DEDUCT_CODE2 = value; }
        }
        public string DEDUCT_CODE3
        {
            get { return _DEDUCT_CODE3; }
            set { _DEDUCT_CODE3 = value; }
        }
        public string DEDUCT_CODE4
        {
            get { return _DEDUCT_CODE4; }
            set { _DEDUCT_CODE4 = value; }
        }
        public string DEDUCT_CODE5
        {
            get { return _DEDUCT_CODE5; }
            set { _DEDUCT_CODE5 = value; }
        }
        public double AMOUNT
        {
            get { return _AMOUNT; }
            set { _AMOUNT = value; }
        }
        public string ENCASH_EMP_NO
        {
            get { return _ENCASH_EMP_NO; }
            set { _ENCASH_EMP_NO = value; }
        }
        /// <summary>
        /// ENCASH_ID is an int and ENCASH_EMP_NO is a string. Nothing here links the two, so
        /// keeping them consistent is up to the caller.
        /// </summary>
        public int ENCASH_ID
        {
            get { return _ENCASH_ID; }
            set { _ENCASH_ID = value; }
        }
        public string ALEncashCode
        {
            get { return _ALEncashCode; }
            set { _ALEncashCode = value; }
        }
        public string ALEncahsMethod
        {
            get { return _ALEncahsMethod; }
            set { _ALEncahsMethod = value; }
        }
        public string ALServicePoint
        {
            get { return _ALServicePoint; }
            set { _ALServicePoint = value; }
        }
        public string ALPaymentMethod
        {
            get { return _ALPaymentMethod; }
            set { _ALPaymentMethod = value; }
        }
        public string ALEncashAmtOrPer
        {
            get { return _ALEncashAmtOrPer; }
            set { _ALEncashAmtOrPer = value; }
        }
        /// <summary>
        /// A double, so part-day counts such as 0.5 are held exactly. No check stops negative
        /// counts.
        /// </summary>
        public double ALNoOfDay
        {
            get { return _ALNoOfDay; }
            set { _ALNoOfDay = value; }
        }
        public string ALPayPeriod
        {
            get { return _ALPayPeriod; }
            set { _ALPayPeriod = value; }
        }
        public string TransferByPeriodAndCycle
        {
            get { return _TransferByPeriodAndCycle; }
            set { _TransferByPeriodAndCycle = value; }
        }
        public string LEAVE_SCHEME
        {
            get { return _LEAVE_SCHEME; }
            set { _LEAVE_SCHEME = value; }
        }

        /// <summary>
        /// Auto-property that starts at 0. Like the other auto-properties, it shares no storage
        /// with the field-backed members.
        /// </summary>
        public double TotalShiftRD { get; set; }
        public string CUSTOMID6
        {
            // The backing field name starts with two underscores (__CUSTOMID6). A search for
            // _CUSTOMID6 with a single underscore as a whole word will not find it when tracing
            // uses.
            get { return __CUSTOMID6; }
            set { __CUSTOMID6 = value; }
        }
        public string IsOverwriteRecurringAllowance
        {
            // Also backed by a double-underscore field. The value is a string rather than a bool,
            // so callers compare text, and a null value stays null on read.
            get { return __IsOverwriteRecurringAllowance; }
            set { __IsOverwriteRecurringAllowance = value; }
        }
        /// <summary>
        /// GuaranteeOT and CustomizeVPC are string auto-properties. They read as null until
        /// assigned and accept any text without checks.
        /// </summary>
        public string GuaranteeOT { get; set; }
        public string CustomizeVPC { set; get; }
        #endregion
    }
}
