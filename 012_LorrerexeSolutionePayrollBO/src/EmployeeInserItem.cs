/*
 * Bundles an EmployeeItem with many further employee settings for serialization. These cover
 * retirement, login and pay values, fund and levy codes, organisation codes, bank details,
 * confirmation and probation settings, and three change flags. The constructor creates the
 * EmployeeItem. Most string fields start at literal placeholder codes instead of empty text, so an
 * object built in code and sent without changes carries those codes. Every property is a plain
 * pass-through to its field, with no validation and no link between fields. Because
 * DataContractSerializer skips constructors and field initializers, members missing from a payload
 * it reads come back null, false, zero or DateTime.MinValue, not these defaults.
 */
using System;
using System.Runtime.Serialization;

namespace  Lorrerex.eSolution.ePayroll.BO
{
    
    //DC = Data Contact
    //DM = Data Member
    [DataContract()]
    public class EmployeeInserItem
    {
        /// <summary>
        /// The field starts null but the constructor replaces it, so a constructed instance begins
        /// with its own EmployeeItem. Only the EItem setter or deserialization can leave it null.
        /// </summary>
        private EmployeeItem eItem = null;
        #region "Add Extra"
        /// <summary>
        /// The retirement date and age start at their type defaults (DateTime.MinValue and 0), and
        /// nothing here derives one from the other.
        /// </summary>
        private DateTime _RetiredAgeDate = new DateTime();
        private decimal _RetiredAge = new decimal();
        private string _Email = string.Empty;
        /// <summary>
        /// PayGroup defaults to STD, not empty, so an object that never sets it still carries that
        /// group.
        /// </summary>
        private string _PayGroup = "STD";
        private string _Year = string.Empty;
        private string _LoginPeriod = string.Empty;
        private string _PayType = string.Empty;
        private string _LOGIN_DB = string.Empty;
        private string _EPass = string.Empty;

        /// <summary>
        /// The empty literal here equals string.Empty, so FundAccNo starts empty like the other
        /// plain strings.
        /// </summary>
        private string _FundAccNo = "";
        /// <summary>
        /// The fund codes and the levy code start at the text NONE, so an unset code reads as that
        /// text and not as empty.
        /// </summary>
        private string _RfundCode1 = "NONE";
        private string _RfundCode2 = "NONE";
        private string _FundLevy = "NONE";
        private string _TerminationStatus = "AC"; // define employee deleteion status 
        private string _BatchGroup = "DEFAULT";
        /// <summary>
        /// These literal defaults (NA, M, F) are stored and serialized as they are; nothing in this
        /// class interprets them.
        /// </summary>
        private string _Wptype = "NA";
        private string _Eptype = "NA";
        private string _NoticeBy = "M";
        private string _NkNo = "F";
        private string _FundClass = "F";
        /// <summary>
        /// IsChgangeFund starts false. No property in this class sets it when a fund value changes.
        /// </summary>
        private bool _IsChgangeFund = false;

        /// <summary>
        /// The organisation codes all start at NONE, not at an empty string, so code that looks for
        /// an unset code would match NONE.
        /// </summary>
        private string _CostCentre = "NONE";
        private string _Department = "NONE";
        private string _Category = "NONE";
        private string _Occupation = "NONE";
        private string _Division = "NONE";
        private string _Section = "NONE";
        private string _Grade = "NONE";
        private string _Classification = "NONE";

        /// <summary>
        /// Both bank defaults are strings, so BankBranch keeps the leading zeros of 000.
        /// </summary>
        private string _BankID = "CHEQ";
        private string _BankBranch = "000";

        /// <summary>
        /// DateTime.Now is read once, in local time, when the object is constructed. LastupdateDate
        /// does not move when other properties change later.
        /// </summary>
        private DateTime _LastupdateDate = DateTime.Now;
        private string _CompanyCode = string.Empty;
        private string _IncomeTaxAccNo = string.Empty;
        private string _IcCheckNo = string.Empty;

        #endregion "Add Extra"

        #region "PayrollField"
        /// <summary>
        /// The confirmation dates start at DateTime.MinValue. The two formula strings start empty
        /// and are only stored; nothing here evaluates them.
        /// </summary>
        private DateTime _ConfirmOnDate = new DateTime();
        private DateTime _ConfirmDueDate = new DateTime();
        private string _DailyRateFormula = string.Empty;
        private string _NplFormula = string.Empty;
        /// <summary>
        /// HourWorkPerYear and DayWorkPerWeek are doubles and BonusFactor is a decimal, all
        /// starting at 0. None of them has a range check on set.
        /// </summary>
        private double _HourWorkPerYear = 0;
        private double _DayWorkPerWeek = 0;
        private decimal _BonusFactor = new decimal();

        /// <summary>
        /// DefaultSemiMonth and ProbationPeriod are strings, so any numeric meaning is left to the
        /// code that reads them.
        /// </summary>
        private string _DefaultSemiMonth = string.Empty;
        private string _ProbationPeriod = string.Empty;

        #endregion "PayrollField"

        #region "Export/Import Information"
        /// <summary>
        /// The three change flags start false. Nothing here compares old and new photo, Nric or
        /// date-of-birth values to set them.
        /// </summary>
        private Boolean _IsChangePhoto = false;
        private Boolean _IsChangeNric = false;
        private Boolean _IsChangeDOB = false;



        #endregion "Export/Import Information"

        /// <summary>
        /// Because of this constructor, EItem is not null on a constructed object; deserialization
        /// bypasses it.
        /// </summary>
        public EmployeeInserItem()
        {
            eItem = new EmployeeItem();
        }

        #region "Add Extra"

        /// <summary>
        /// The setter accepts null with no check, replacing the item the constructor created.
        /// </summary>
        [DataMember()]
        public EmployeeItem EItem
        {
            get { return eItem; }
            set { eItem = value; }
        }
        [DataMember()]
        public DateTime RetiredAgeDate
        {
            get { return _RetiredAgeDate; }
            set { _RetiredAgeDate = value; }
        }
        [DataMember()]
        public decimal RetiredAge
        {
            get { return _RetiredAge; }
            set { _RetiredAge = value; }
        }
        [DataMember()]
        public string Email
        {
            get { return _Email; }
            set { _Email = value; }
        }
        [DataMember()]
        public string PayGroup
        {
            get { return _PayGroup; }
            set { _PayGroup = value; }
        }
        [DataMember()]
        public string Year
        {
            get { return _Year; }
            set { _Year = value; }
        }
        [DataMember()]
        public string LoginPeriod
        {
            get { return _LoginPeriod; }
            set { _LoginPeriod = value; }
        }
        [DataMember()]
        public string PayType
        {
            get { return _PayType; }
            set { _PayType = value; }
        }
        [DataMember()]
        public string LOGIN_DB
        {
            get { return _LOGIN_DB; }
            set { _LOGIN_DB = value; }
        }
        [DataMember()]
        public string EPass
        {
            get { return _EPass; }
            set { _EPass = value; }
        }
        [DataMember()]
        public string FundAccNo
        {
            get { return _FundAccNo; }
            set { _FundAccNo = value; }
        }
        [DataMember()]
        public string RfundCode1
        {
            get { return _RfundCode1; }
            set { _RfundCode1 = value; }
        }
        [DataMember()]
        public string RfundCode2
        {
            get { return _RfundCode2; }
            set { _RfundCode2 = value; }
        }
        [DataMember()]
        public string FundLevy
        {
            get { return _FundLevy; }
            set { _FundLevy = value; }
        }
        [DataMember()]
        public string TerminationStatus
        {
            get { return _TerminationStatus; }
            set { _TerminationStatus = value; }
        }
        [DataMember()]
        public string BatchGroup
        {
            get { return _BatchGroup; }
            set { _BatchGroup = value; }
        }

        [DataMember()]
        public string Wptype
        {
            get { return _Wptype; }
            set { _Wptype = value; }
        }

        [DataMember()]
        public string Eptype
        {
            get { return _Eptype; }
            set { _Eptype = value; }
        }

        [DataMember()]
        public string NoticeBy
        {
            get { return _NoticeBy; }
            set { _NoticeBy = value; }
        }
        [DataMember()]
        public string NkNo
        {
            get { return _NkNo; }
            set { _NkNo = value; }
        }
        /// <summary>
        /// FundClass starts at F, the same literal as NkNo, but the two fields are independent.
        /// </summary>
        [DataMember()]
        public string FundClass
        { 
            get { return _FundClass; }
            set { _FundClass = value; }
        }

        [DataMember()]
        public Boolean IsChgangeFund
        { 
            get { return _IsChgangeFund; }
            set { _IsChgangeFund = value; }
        }

        [DataMember()]
        public string CostCentre
        {
            get { return _CostCentre; }
            set { _CostCentre = value; }
        }
        [DataMember()]
        public string Department
        {
            get { return _Department; }
            set { _Department = value; }
        }
        [DataMember()]
        public string Category
        {
            get { return _Category; }
            set { _Category = value; }
        }
        [DataMember()]
        public string Occupation
        {
            get { return _Occupation; }
            set { _Occupation = value; }
        }
        [DataMember()]
        public string Division
        {
            get { return _Division; }
            set { _Division = value; }
        }
        [DataMember()]
        public string Section
        {
            get { return _Section; }
            set { _Section = value; }
        }
        [DataMember()]
        public string Grade
        {
            get { return _Grade; }
            set { _Grade = value; }
        }
        [DataMember()]
        public string Classification
        {
            get { return _Classification; }
            set { _Classification = value; }
        }

        [DataMember()]
        public string BankID
        {
            get { return _BankID; }
            set { _BankID = value; }
        }
        [DataMember()]
        public string BankBranch
        {
            get { return _BankBranch; }
            set { _BankBranch = value; }
        }

        [DataMember()]
        public DateTime LastupdateDate
        {
            get { return _LastupdateDate; }
            set { _LastupdateDate = value; }
        }
        [DataMember()]
        public string CompanyCode
        {
            get { return _CompanyCode; }
            set { _CompanyCode = value; }
        }

        [DataMember()]
        public string IncomeTaxAccNo
        {
            get { return _IncomeTaxAccNo; }
            set { _IncomeTaxAccNo = value; }
        }

        /// <summary>
        /// IcCheckNo, like IncomeTaxAccNo and CompanyCode, starts empty rather than at a
        /// placeholder code.
        /// </summary>
        [DataMember()]
        public string IcCheckNo 
        {
            get { return _IcCheckNo; }
            set { _IcCheckNo = value; }
        }

        /// <summary>
        /// The properties for the PayrollField and Export/Import fields also sit in this Add Extra
        /// region. Regions only group code and do not affect serialization.
        /// </summary>
        [DataMember()]
        public DateTime ConfirmOnDate
        {
            get { return _ConfirmOnDate; }
            set { _ConfirmOnDate = value; }
        }

        [DataMember()]
        public DateTime ConfirmDueDate
        {
            get { return _ConfirmDueDate; }
            set { _ConfirmDueDate = value; }
        }

        [DataMember()]
        public string DailyRateFormula
        {
            get { return _DailyRateFormula; }
            set { _DailyRateFormula = value; }
        }

        [DataMember()]
        public string NplFormula
        {
            get { return _NplFormula; }
            set { _NplFormula = value; }
        }

        [DataMember()]
        public double HourWorkPerYear
        {
            get { return _HourWorkPerYear; }
            set { _HourWorkPerYear = value; }
        }

        [DataMember()]
        public double DayWorkPerWeek
        {
            get { return _DayWorkPerWeek; }
            set { _DayWorkPerWeek = value; }
        }

        [DataMember()]
        public decimal BonusFactor
        {
            get { return _BonusFactor; }
            set { _BonusFactor = value; }
        }

        [DataMember()]
        public string DefaultSemiMonth
        {
            get { return _DefaultSemiMonth; }
            set { _DefaultSemiMonth = value; }
        }

        [DataMember()]
        public string ProbationPeriod
        {
            get { return _ProbationPeriod; }
            set { _ProbationPeriod = value; }
        }

        /// <summary>
        /// These flags serialize like any other member, so they only mean something when the sender
        /// sets them before sending.
        /// </summary>
        [DataMember()]
        public Boolean IsChangePhoto
        {
            get { return _IsChangePhoto; }
            set { _IsChangePhoto = value; }
        }

        [DataMember()]
        public Boolean IsChangeNric
        {
            get { return _IsChangeNric; }
            set { _IsChangeNric = value; }
        }

        [DataMember()]
        public Boolean IsChangeDOB
        {
            get { return _IsChangeDOB; }
            set { _IsChangeDOB = value; }
        }

        #endregion "Add Extra"

    }
}
