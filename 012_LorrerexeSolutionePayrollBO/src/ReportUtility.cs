/*
 * Holds the settings for one payroll report run as a single serializable object. A caller fills in
 * the properties its report needs, and the object is then passed or serialized whole. Every member
 * is a property backed by a field or auto-implemented, with no validation, computation or link
 * between members, so each getter returns exactly what its setter last stored. The regions are
 * named after report kinds but only organize the source; any property can be set for any report.
 * Defaults come from initializers, so they hold for objects built with the constructor, not
 * necessarily for deserialized ones.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    /// <summary>
    /// DataContract makes serialization opt-in: with DataContractSerializer, only members marked
    /// DataMember are written and read. No DataMember here sets Name or Order, so each member
    /// travels under its property name and in alphabetical order rather than declaration order.
    /// Renaming a property therefore renames it on the wire, and a peer still sending the old name
    /// would not match it, leaving that property unset on the receiving side.
    /// </summary>
    [DataContract]
    public class ReportUtility
    {
        /// <summary>
        /// Has no initializer, unlike most string fields here, so Name is null on a new object
        /// until a caller assigns it.
        /// </summary>
        private string m_Name;
        /// <summary>
        /// Backs the mNo property, which is the member name used in the contract, because
        /// DataMember sits on the property and not on this field. Like m_Name, it starts as null.
        /// </summary>
        private string No;
        private DateTime m_startDate;
        private DateTime m_endDate;
        /// <summary>
        /// A string.Empty start means a freshly constructed object returns empty strings rather
        /// than null. That only lasts until a setter stores null, since no setter here rejects or
        /// replaces a null value.
        /// </summary>
        private string m_groupby1 = string.Empty;
        private string m_groupby1_Desc = string.Empty;
        private string m_groupby2 = string.Empty;
        private string m_groupby2_Desc = string.Empty;
        private string m_orderby = string.Empty;
        /// <summary>
        /// This bool behind SumAllow and the string _SUM_ALW behind SUM_ALW are separate members
        /// with separate storage; assigning one never changes the other.
        /// </summary>
        private bool m_SumAllow = false;
        private string m_spaycodescript = string.Empty;
        private string m_sempcodescript = string.Empty;
        private bool m_IncludeFlag = false;
        private bool m_groupFlag = false;
        private bool m_subTotalFlag = false;
        private string m_reportType = string.Empty;
        private string m_reportFormat = string.Empty;
        private string m_ViewType = string.Empty;
        private string m_Option = string.Empty;
        private string m_Method = string.Empty;
        private string m_EmpNo = string.Empty;
        /// <summary>
        /// EmpFrom and EmpTo are two independent strings, and EMPFROMTO is a third field. Nothing
        /// here builds one from the others or checks that From sorts before To.
        /// </summary>
        private string m_EmpFrom = string.Empty;
        private string m_EmpTo = string.Empty;
        private string _sValueDate = string.Empty;
        private string _fromToQuery = string.Empty;
        private bool _printAnnuLeave = false;
        private bool _printSickLeave = false;
        private bool _printOccupation = false;
        private bool _printCategory = false;
        private bool _printBankPayAmt = false;
        private bool _printEmpAddr = false;
        private bool _printEmpRate = false;
        private bool _printMSO = false;
        private bool _printYTDAmt = false;
        private string _mvcOpt = string.Empty;
        private bool _printDMDirect = false;
        private string _profilecode = string.Empty;
        private bool _printEmpMessage = false;
        private string _printGlobalMessage = string.Empty;
        private bool _printItemLine = false;
        private bool _printDotMatrix = false;
        private bool _includeBenefitInKind = false;
        private bool _printCPFType = false;
        private bool _printZeroPayEmployee = false;
        private string _PrintSize = string.Empty;
        private string _expiredDate = string.Empty;
        private bool _certifyTrueCopy = false;
        private bool _generatePaySlip = false;
        private bool printChecking = false;
        private string _sPdfData = string.Empty;
        private string m_EnableRateFreqBasic = string.Empty;
        /// <summary>
        /// Backs IGroups; the property name differs from this field only in the case of its first
        /// letter.
        /// </summary>
        private int iGroups = 0;
        private int m_Type = 0;
        private bool _CheckNPL = false;
        private bool _CheckOT = false;
        private bool _CheckAbsent = false;
        private bool _CheckShift = false;
        private bool _IsPageBreak = false;
        private string _Country = string.Empty;
        private bool _IsOnlyCPFValriance = false;
        private string _remarks = string.Empty;
        private string _ID = string.Empty;
        private string _Status = string.Empty;
        private string _Printby = string.Empty;
        private string _ExportFlag = string.Empty;
        private string _CPF = string.Empty;
        private string _CPF2 = string.Empty;
        private string _Tax = string.Empty;
        private string _DepFrom = string.Empty;
        private string _CostcentreFrom = string.Empty;
        private string _Company = string.Empty;
        private string _Paycode = string.Empty;
        private string _Transtype = string.Empty;
        private string _PAYCODE_SORT = string.Empty;
        private string _INTSORT = string.Empty;
        private string _Tax2 = string.Empty;
        private int _Sort = 0;
        private double _Amount = 0d;
        private double _TotalAmount = 0d;
        /// <summary>
        /// Spelled _Fromula while its property is Formula; only the property name appears in the
        /// serialized contract.
        /// </summary>
        private string _Fromula = string.Empty;
        private string _Module = string.Empty;
        private bool _CompanyNewPage = false;
        private string _ReportName = string.Empty;
        private bool _bBritishDateFormat = false;
        private string _INPUTKEY = string.Empty;
        private int _METHOD = 0;
        private string _NSPCode = string.Empty;
        private string _cNSPCode = string.Empty;
        private double _nDay = 0d;
        private string _caption1 = string.Empty;
        private string _caption2 = string.Empty;
        private double _effectiveBaseSalary = 0d;
        private double _NSPDed = 0d;
        private double _NSPPayrollDed = 0d;
        private int _OTCounter = 0;
        private string _SearchBy = string.Empty;
        private string _Condition = string.Empty;
        private string _DECIMAL = string.Empty;
        private string _SUM_ALW = string.Empty;
        private string _D_GroupBy = string.Empty;
        private string _GroupBy = string.Empty;
        private string _PayslipExpire = string.Empty;
        private string _LeaveCode = string.Empty;
        private string _FORMAT = string.Empty;
        private string _BenefitInKind = string.Empty;
        private string _noOfLine = string.Empty;
        private string _noOfLineReimbursement = string.Empty;
        private string _multiCurrencyFAMOUNT = string.Empty;
        private bool _printNRIC = false;
        private string _UserID = string.Empty;
        private string _EPayCycle = string.Empty;
        private string _PeriodFrom = string.Empty;
        private string _PeriodTo = string.Empty;
        private string _Cycle = string.Empty;
        private string _CAT1 = string.Empty;
        private string _CAT2 = string.Empty;
        private string _PERIODFROMTO = string.Empty;
        private string _EMPFROMTO = string.Empty;
        private string _DEPFROMTO = string.Empty;
        private string _CSTFROMTO = string.Empty;
        private string _ExcludeIR21 = string.Empty;
        private string _DIVFROMTO = string.Empty;
        private string _SECFROMTO = string.Empty;
        private string _CATFROMTO = string.Empty;
        private string _OCUFROMTO = string.Empty;
        private bool _SCHEDULE = false;
        private bool _IsEncrypt = false;
        private string _GLID = string.Empty;
        private string _empIn = string.Empty;
        private string _year = string.Empty;
        private bool _MELRETRALeaveEnhancement = false;
        private bool _showEndCycleOnly = false;
        private bool _isUsingContractCurrency = false;
        /// <summary>
        /// The only string field set to a non-empty literal, so a constructed object returns and
        /// serializes "F" here even if no caller ever assigns it.
        /// </summary>
        private string _showBankName = "F";
        private string _IsNonPayItem = string.Empty;
        private string _isMidMth_Adv = string.Empty;
        private string _PayDate = string.Empty;
        private bool _printEmpDetails = false;
        private string _isPPARA_LV = string.Empty;
        private string _printHRD = string.Empty;
        private string _multi_level_costctr = string.Empty;
        private string _JobGrade = string.Empty;
        private string _Category = string.Empty;
        private string _ReportFooterFormat = string.Empty;
        private string _PwdEncrypt = string.Empty;

        /// <summary>
        /// Does nothing itself; all defaults come from the field and auto-property initializers,
        /// which run before this body. DataContractSerializer creates instances without calling any
        /// constructor, so on deserialization neither this body nor those initializers run. Members
        /// absent from the payload then come back as null, false, 0 or DateTime.MinValue instead of
        /// the defaults declared above.
        /// </summary>
        public ReportUtility()
        {
        }

        /// <summary>
        /// Auto-property that starts as an empty string on a constructed object; a deserialized
        /// object whose payload lacks this member holds null instead.
        /// </summary>
        [DataMember]
        public string ClaimGiro { get; set; } = "";

        /// <summary>
        /// The lower-case start is part of the contract name, so a peer has to send isMidMth_Adv
        /// with exactly this casing; XML element names are case-sensitive.
        /// </summary>
        [DataMember] 
        public string isMidMth_Adv
        {
            get
            {
                return _isMidMth_Adv;
            }
            set
            {
                _isMidMth_Adv = value;
            }
        }

        [DataMember]
        public string IsNonPayItem
        {
            get
            {
                return _IsNonPayItem;
            }
            set
            {
                _IsNonPayItem = value;
            }
        }

        /// <summary>
        /// Returns the field's "F" default until assigned. Because the value is stored with no
        /// check, any other text, or null, is kept exactly as given.
        /// </summary>
        [DataMember]
        public string showBankName
        {
            get
            {
                return _showBankName;
            }
            set
            {
                _showBankName = value;
            }
        }

        [DataMember]
        public bool MELRETRALeaveEnhancement
        {
            get
            {
                return _MELRETRALeaveEnhancement;
            }
            set
            {
                _MELRETRALeaveEnhancement = value;
            }
        }

        /// <summary>
        /// Auto-implemented with no field declared above; like the field-backed flags, it starts as
        /// false.
        /// </summary>
        [DataMember]
        public bool TRICORLeaveEnhancement { get; set; }

        /// <summary>
        /// Holds the year as a string, so no numeric range or format is enforced; any text, numeric
        /// or not, is stored the same way.
        /// </summary>
        [DataMember]        
        public string YEAR
        {
            get { return _year; }
            set { _year = value; }
        }
        
        /// <summary>
        /// Only a flag: setting it does not change PwdEncrypt or any other member, and the class
        /// reads it nowhere itself.
        /// </summary>
        [DataMember]
        public bool IsEncrypt
        {
            get
            {
                return _IsEncrypt;
            }
            set
            {
                _IsEncrypt = value;
            }
        }

        /// <summary>
        /// Keeps whatever string a caller assigns, with no encryption or hashing applied by this
        /// class. It is written into the serialized payload as stored, alongside the other report
        /// settings.
        /// </summary>
        [DataMember]
        public string PwdEncrypt
        {
            get
            {
                return _PwdEncrypt;
            }
            set
            {
                _PwdEncrypt = value;
            }
        }
  
        [DataMember]
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        [DataMember]
        public string Remarks
        {
            get { return _remarks; }
            set { _remarks = value; }
        }
        [DataMember]
        public string ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        [DataMember]
        public string Status
        {
            get { return _Status; }
            set { _Status = value; }
        }
        /// <summary>
        /// The getter and setter go straight to the field No, and this property is the only way
        /// code outside the class reaches that field.
        /// </summary>
        [DataMember]
        public string mNo
        {
            get { return No; }
            set { No = value; }
        }
        /// <summary>
        /// An int starting at 0; Type and the string ReportType are unrelated members with their
        /// own storage.
        /// </summary>
        [DataMember]
        public int Type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }


        #region MAINTENANCE_REPORT
        /// <summary>
        /// GroupBy1, GroupBy2, GroupBy and D_GroupBy are four independent strings. No code here
        /// ties a Groupby1_Desc or Groupby2_Desc description to its grouping value or keeps the two
        /// in step when one changes.
        /// </summary>
        [DataMember]
        public string GroupBy1
        {
            get
            {
                return m_groupby1;
            }
            set
            {
                m_groupby1 = value;
            }
        }

        /// <summary>
        /// Spelled Groupby1_Desc with a lower-case b, unlike GroupBy1; the contract name follows
        /// this spelling exactly, and the same holds for Groupby2_Desc.
        /// </summary>
        [DataMember]
        public string Groupby1_Desc
        {
            get
            {
                return m_groupby1_Desc;
            }
            set
            {
                m_groupby1_Desc = value;
            }
        }

        [DataMember]
        public string GroupBy2
        {
            get
            {
                return m_groupby2;
            }
            set
            {
                m_groupby2 = value;
            }
        }

        [DataMember]
        public string Groupby2_Desc
        {
            get
            {
                return m_groupby2_Desc;
            }
            set
            {
                m_groupby2_Desc = value;
            }
        }

        [DataMember]
        public string OrderBy
        {
            get
            {
                return m_orderby;
            }
            set
            {
                m_orderby = value;
            }
        }

        [DataMember]
        public bool SumAllow
        {
            get
            {
                return m_SumAllow;
            }
            set
            {
                m_SumAllow = value;
            }
        }

        /// <summary>
        /// Stored verbatim: this class does no escaping, trimming or parsing, so a consumer reads
        /// back exactly the text the caller assigned, and the same applies to Sempcodescript.
        /// </summary>
        [DataMember]
        public string Spaycodescript
        {
            get
            {
                return m_spaycodescript;
            }
            set
            {
                m_spaycodescript = value;
            }
        }

        [DataMember]
        public string Sempcodescript
        {
            get
            {
                return m_sempcodescript;
            }
            set
            {
                m_sempcodescript = value;
            }
        }

        [DataMember]
        public bool IncludeFlag
        {
            get
            {
                return m_IncludeFlag;
            }
            set
            {
                m_IncludeFlag = value;
            }
        }

        [DataMember]
        public bool GroupFlag
        {
            get
            {
                return m_groupFlag;
            }
            set
            {
                m_groupFlag = value;
            }
        }

        /// <summary>
        /// An int with no bounds check, so a negative or zero count is stored just as a positive
        /// one is.
        /// </summary>
        [DataMember]
        public int IGroups
        {
            get
            {
                return iGroups;
            }
            set
            {
                iGroups = value;
            }
        }
        
        [DataMember]
        public bool SubTotalFlag
        {
            get
            {
                return m_subTotalFlag;
            }
            set
            {
                m_subTotalFlag = value;
            }
        }

        /// <summary>
        /// ReportType and ReportFormat are free strings; nothing here restricts them to a known set
        /// of values or checks that they fit each other.
        /// </summary>
        [DataMember]
        public string ReportType
        {
            get
            {
                return m_reportType;
            }
            set
            {
                m_reportType = value;
            }
        }

        [DataMember]
        public string ReportFormat
        {
            get
            {
                return m_reportFormat;
            }
            set
            {
                m_reportFormat = value;
            }
        }

        [DataMember]
        public string ViewType
        {
            get
            {
                return m_ViewType;
            }
            set
            {
                m_ViewType = value;
            }
        }

        [DataMember]
        public string Option
        {
            get
            {
                return m_Option;
            }
            set
            {
                m_Option = value;
            }
        }

        [DataMember]
        public string Method
        {
            get
            {
                return m_Method;
            }
            set
            {
                m_Method = value;
            }
        }

        [DataMember]
        public string EmpNo
        {
            get
            {
                return m_EmpNo;
            }
            set
            {
                m_EmpNo = value;
            }
        }

        [DataMember]
        public string EmpFrom
        {
            get
            {
                return m_EmpFrom;
            }
            set
            {
                m_EmpFrom = value;
            }
        }

        [DataMember]
        public string EmpTo
        {
            get
            {
                return m_EmpTo;
            }
            set
            {
                m_EmpTo = value;
            }
        }

        /// <summary>
        /// A value date held as a string, unlike startDate and endDate, so no date format or
        /// validity check applies when it is assigned.
        /// </summary>
        [DataMember]
        public string SValueDate
        {
            get { return _sValueDate; }
            set { _sValueDate = value; }
        }

        /// <summary>
        /// Held like any other string; the class never builds or inspects this query text, and the
        /// separately stored FROMTO members do not feed into it.
        /// </summary>
        [DataMember]
        public string FromToQuery
        {
            get
            {
                return _fromToQuery;
            }
            set
            {
                _fromToQuery = value;
            }
        }
        #endregion

        #region PRINT_PAYSLIP

        [DataMember]
        public bool PrintAnnuLeave
        {
            get
            {
                return _printAnnuLeave;
            }
            set
            {
                _printAnnuLeave = value;
            }
        }

        [DataMember]
        public bool PrintSickLeave
        {
            get
            {
                return _printSickLeave;
            }
            set
            {
                _printSickLeave = value;
            }
        }

        [DataMember]
        public bool PrintOccupation
        {
            get
            {
                return _printOccupation;
            }
            set
            {
                _printOccupation = value;
            }
        }

        [DataMember]
        public bool PrintCategory
        {
            get
            {
                return _printCategory;
            }
            set
            {
                _printCategory = value;
            }
        }

        [DataMember]
        public bool PrintBankPayAmt
        {
            get
            {
                return _printBankPayAmt;
            }
            set
            {
                _printBankPayAmt = value;
            }
        }

        [DataMember]
        public bool PrintEmpAddr
        {
            get
            {
                return _printEmpAddr;
            }
            set
            {
                _printEmpAddr = value;
            }
        }

        /// <summary>
        /// Starts with a lower-case letter, unlike the neighbouring Print flags, and the serialized
        /// member name keeps that casing.
        /// </summary>
        [DataMember]
        public bool printEmpRate
        {
            get
            {
                return _printEmpRate;
            }
            set
            {
                _printEmpRate = value;
            }
        }

        [DataMember]
        public bool PrintMSO
        {
            get
            {
                return _printMSO;
            }
            set
            {
                _printMSO = value;
            }
        }

        [DataMember]
        public bool PrintYTDAmt
        {
            get
            {
                return _printYTDAmt;
            }
            set
            {
                _printYTDAmt = value;
            }
        }

        [DataMember]
        public string MvcOpt
        {
            get
            {
                return _mvcOpt;
            }
            set
            {
                _mvcOpt = value;
            }
        }

        [DataMember]
        public bool PrintDMDirect
        {
            get
            {
                return _printDMDirect;
            }
            set
            {
                _printDMDirect = value;
            }
        }

        [DataMember]
        public string profilecode
        {
            get
            {
                return _profilecode;
            }
            set
            {
                _profilecode = value;
            }
        }

        /// <summary>
        /// PrintEmpMessage is a bool, while PrintGlobalMessage below is a string; the two are
        /// unrelated in storage despite the shared naming.
        /// </summary>
        [DataMember]
        public bool PrintEmpMessage
        {
            get
            {
                return _printEmpMessage;
            }
            set
            {
                _printEmpMessage = value;
            }
        }

        [DataMember]
        public string PrintGlobalMessage
        {
            get
            {
                return _printGlobalMessage;
            }
            set
            {
                _printGlobalMessage = value;
            }
        }

        [DataMember]
        public bool PrintItemLine
        {
            get
            {
                return _printItemLine;
            }set
            {
                _printItemLine = value;
            }
        }
        [DataMember]
        public bool PrintDotMatrix
        {
            get
            {
                return _printDotMatrix;
            }
            set
            {
                _printDotMatrix = value;
            }
        }

        [DataMember]
        public bool IncludeBenefitInKind
        {
            get 
            {
                return _includeBenefitInKind; 
            }
            set 
            {
                _includeBenefitInKind = value;
            }
        }

        [DataMember]
        public bool PrintCPFType
        {
            get
            {
                return _printCPFType;
            }
            set
            {
                _printCPFType = value;
            }
        }

        [DataMember]
        public bool PrintZeroPayEmployee
        {
            get
            {
                return _printZeroPayEmployee;
            }
            set
            {
                _printZeroPayEmployee = value;
            }
        }

        /// <summary>
        /// The size is kept as a string, so any text is accepted and its meaning is left to whoever
        /// reads it.
        /// </summary>
        [DataMember]
        public string PrintSize
        {
            get
            {
                return _PrintSize;
            }
            set
            {
                _PrintSize = value;
            }
        }

        /// <summary>
        /// Expiry held as text; PayslipExpire further down is a separate string with its own field,
        /// and neither is derived from the other.
        /// </summary>
        [DataMember]
        public string ExpiredDate
        {
            get
            {
                return _expiredDate;
            }
            set
            {
                _expiredDate = value;
            }
        }

        [DataMember]
        public bool CertifyTrueCopy
        {
            get
            {
                return _certifyTrueCopy;
            }
            set
            {
                _certifyTrueCopy = value;
            }
        }

        [DataMember]
        public bool GeneratePaySlip
        {
            get
            {
                return _generatePaySlip;
            }
            set
            {
                _generatePaySlip = value;
            }
        }

        /// <summary>
        /// The backing field printChecking lacks the underscore prefix of the neighbouring print
        /// fields, but the property is an ordinary pass-through.
        /// </summary>
        [DataMember]
        public bool PrintChecking
        {
            get
            {
                return printChecking;
            }
            set
            {
                printChecking = value;
            }
        }

        /// <summary>
        /// Carries document content as one string. The class sets no size limit, so the whole value
        /// stays in memory and is serialized with every other member of the object.
        /// </summary>
        [DataMember]
        public string sPdfData
        {
            get
            {
                return _sPdfData;
            }
            set
            {
                _sPdfData = value;
            }
        }

        /// <summary>
        /// A string rather than a bool like the flags around it, so readers compare text values to
        /// interpret it.
        /// </summary>
        [DataMember]
        public string EnableRateFreqBasic
        {
            get
            {
                return m_EnableRateFreqBasic;
            }
            set
            {
                m_EnableRateFreqBasic = value;
            }
        }

        /// <summary>
        /// The four Check flags are independent bools that start false; setting one never affects
        /// the others.
        /// </summary>
        [DataMember]
        public bool CheckNPL
        {
            get
            {
                return _CheckNPL;
            }
            set
            {
                _CheckNPL = value;
            }
        }

        [DataMember]
        public bool CheckOT
        {
            get
            {
                return _CheckOT;
            }
            set
            {
                _CheckOT = value;
            }
        }

        [DataMember]
        public bool CheckAbsent
        {
            get
            {
                return _CheckAbsent;
            }
            set
            {
                _CheckAbsent = value;
            }
        }

        [DataMember]
        public bool CheckShift
        {
            get
            {
                return _CheckShift;
            }
            set
            {
                _CheckShift = value;
            }
        }

        #endregion

        #region CPF_TEXT_FILE

        [DataMember]
        public bool IsPageBreak
        {
            get
            {
                return _IsPageBreak;
            }
            set
            {
                _IsPageBreak = value;
            }
        }

        #endregion

        #region CPF_BORANG

        /// <summary>
        /// Free text; nothing here limits which values are stored.
        /// </summary>
        [DataMember]
        public string Country
        {
            get
            {
                return _Country;
            }
            set
            {
                _Country = value;
            }
        }

        /// <summary>
        /// Spelled IsOnlyCPFValriance; the contract keeps this spelling, so any peer has to use it
        /// exactly.
        /// </summary>
        [DataMember]
        public bool IsOnlyCPFValriance
        {
            get
            {
                return _IsOnlyCPFValriance;
            }
            set
            {
                _IsOnlyCPFValriance = value;
            }
        }

        #endregion

        #region DAILY_MOVEMENT
        [DataMember]
        public string Printby
        {
            get { return _Printby; }
            set { _Printby = value; }
        }
        #endregion

        #region STATUTORY_YEARLY

        [DataMember]
        public string ExportFlag
        {
            get { return _ExportFlag; }
            set { _ExportFlag = value; }
        }

        /// <summary>
        /// CPF and CPF2, like Tax and Tax2, are pairs of independent strings; this class keeps no
        /// relationship between the two members of either pair.
        /// </summary>
        [DataMember]
        public string CPF
        {
            get { return _CPF; }
            set { _CPF = value; }
        }

        [DataMember]
        public string CPF2
        {
            get { return _CPF2; }
            set { _CPF2 = value; }
        }

        [DataMember]
        public string Tax
        {
            get { return _Tax; }
            set { _Tax = value; }
        }

        [DataMember]
        public string DepFrom
        {
            get { return _DepFrom; }
            set { _DepFrom = value; }
        }

        [DataMember]
        public string CostcentreFrom
        {
            get { return _CostcentreFrom; }
            set { _CostcentreFrom = value; }
        }

        [DataMember]
        public string Company
        {
            get { return _Company; }
            set { _Company = value; }
        }

        [DataMember]
        public string JobGrade
        {
            get { return _JobGrade; }
            set { _JobGrade = value; }
        }

        /// <summary>
        /// The only property without DataMember, so DataContractSerializer neither writes nor reads
        /// it. After a round trip through that serializer, the receiver's object holds null here,
        /// whatever the sender assigned.
        /// </summary>
        public string Category
        {
            get { return _Category; }
            set { _Category = value; }
        }

        #endregion

        #region SDL_SPREADSHEET

        [DataMember]
        public string Paycode
        {
            get { return _Paycode; }
            set { _Paycode = value; }
        }

        [DataMember]
        public string Transtype
        {
            get { return _Transtype; }
            set { _Transtype = value; }
        }

        [DataMember]
        public string PAYCODE_SORT
        {
            get { return _PAYCODE_SORT; }
            set { _PAYCODE_SORT = value; }
        }

        [DataMember]
        public string INTSORT
        {
            get { return _INTSORT; }
            set { _INTSORT = value; }
        }

        [DataMember]
        public string Tax2
        {
            get { return _Tax2; }
            set { _Tax2 = value; }
        }

        /// <summary>
        /// Sort is an int, while PAYCODE_SORT and INTSORT are strings; all three are stored
        /// separately and none is parsed from another.
        /// </summary>
        [DataMember]
        public int Sort
        {
            get { return _Sort; }
            set { _Sort = value; }
        }

        [DataMember]
        public double Amount
        {
            get { return _Amount; }
            set { _Amount = value; }
        }

        /// <summary>
        /// Amount and TotalAmount are independent doubles starting at 0; this class never sums one
        /// into the other. Because they are binary doubles, arithmetic done on them elsewhere can
        /// show rounding: for example, 0.1 + 0.2 yields 0.30000000000000004.
        /// </summary>
        [DataMember]
        public double TotalAmount
        {
            get { return _TotalAmount; }
            set { _TotalAmount = value; }
        }

        [DataMember]
        public string Formula
        {
            get { return _Fromula; }
            set { _Fromula = value; }
        }
        #endregion

        #region PRINT_PAYSLIP_CRYSTAL


        /// <summary>
        /// Auto-implemented flags with no declared field; both start as false and carry no logic.
        /// </summary>
        [DataMember]
        public bool bOTRDMY { get; set; }
        [DataMember]
        public bool LocaleBM { get; set; }

        [DataMember]
        public string Module
        {
            get { return _Module; }
            set { _Module = value; }
        }

        [DataMember]
        public bool CompanyNewPage
        {
            get { return _CompanyNewPage; }
            set { _CompanyNewPage = value; }
        }

        /// <summary>
        /// ReportName is separate from Name near the top of the class; each has its own field, and
        /// the two can hold different values.
        /// </summary>
        [DataMember]
        public string ReportName
        {
            get { return _ReportName; }
            set { _ReportName = value; }
        }

        [DataMember]
        public bool bBritishDateFormat
        {
            get { return _bBritishDateFormat; }
            set { _bBritishDateFormat = value; }
        }

        [DataMember]
        public string INPUTKEY
        {
            get { return _INPUTKEY; }
            set { _INPUTKEY = value; }
        }

        /// <summary>
        /// An int that is distinct from the string Method; the two names differ only in case, and
        /// each keeps its own field, so both serialize as separate members.
        /// </summary>
        [DataMember]
        public int METHOD
        {
            get { return _METHOD; }
            set { _METHOD = value; }
        }

        /// <summary>
        /// NSPCode and cNSPCode are independent strings; nothing here copies one into the other.
        /// </summary>
        [DataMember]
        public string NSPCode
        {
            get { return _NSPCode; }
            set { _NSPCode = value; }
        }

        [DataMember]
        public string cNSPCode
        {
            get { return _cNSPCode; }
            set { _cNSPCode = value; }
        }

        /// <summary>
        /// A double, so fractional values such as 0.5 are kept as given, with no rounding to whole
        /// days.
        /// </summary>
        [DataMember]
        public double nDay
        {
            get { return _nDay; }
            set { _nDay = value; }
        }

        [DataMember]
        public string caption1
        {
            get { return _caption1; }
            set { _caption1 = value; }
        }

        /// <summary>
        /// Stored as assigned; the class does not compute it from NSPDed, nDay or any other member.
        /// </summary>
        [DataMember]
        public double effectiveBaseSalary
        {
            get { return _effectiveBaseSalary; }
            set { _effectiveBaseSalary = value; }
        }

        [DataMember]
        public string caption2
        {
            get { return _caption2; }
            set { _caption2 = value; }
        }

        /// <summary>
        /// NSPDed and NSPPayrollDed are two separate doubles starting at 0, with no check that
        /// either is non-negative.
        /// </summary>
        [DataMember]
        public double NSPDed
        {
            get { return _NSPDed; }
            set { _NSPDed = value; }
        }

        [DataMember]
        public double NSPPayrollDed
        {
            get { return _NSPPayrollDed; }
            set { _NSPPayrollDed = value; }
        }

        [DataMember]
        public int OTCounter
        {
            get { return _OTCounter; }
            set { _OTCounter = value; }
        }
        #endregion

        #region HISTORY_REPORT

        /// <summary>
        /// Both dates start at DateTime.MinValue on a constructed object. Nothing checks that
        /// startDate comes before endDate, so a caller can store a range where the end comes first.
        /// </summary>
        [DataMember]
        public DateTime  startDate
        {
            get { return m_startDate; }
            set { m_startDate = value; }
        }

        [DataMember]
        public DateTime endDate
        {
            get { return m_endDate; }
            set { m_endDate = value; }
        }

        [DataMember]
        public string SearchBy
        {
            get { return _SearchBy; }
            set { _SearchBy = value; }
        }

        [DataMember]
        public string Condition
        {
            get { return _Condition; }
            set { _Condition = value; }
        }

        /// <summary>
        /// Held as a string, not a number; a value such as "2" has to be parsed by whoever reads
        /// it.
        /// </summary>
        [DataMember]
        public string DECIMAL
        {
            get { return _DECIMAL; }
            set { _DECIMAL = value; }
        }

        [DataMember]
        public string GroupBy
        {
            get
            {
                return _GroupBy;
            }
            set
            {
                _GroupBy = value;
            }
        }

        #endregion

        #region REPORT_SETUP

        [DataMember]
        public string PayslipExpire
        {
            get { return _PayslipExpire; }
            set { _PayslipExpire = value; }
        }

        [DataMember]
        public string LeaveCode
        {
            get { return _LeaveCode; }
            set { _LeaveCode = value; }
        }

        /// <summary>
        /// The string counterpart to the bool SumAllow, with separate storage; both can be set to
        /// values that disagree.
        /// </summary>
        [DataMember]
        public string SUM_ALW
        {
            get { return _SUM_ALW; }
            set { _SUM_ALW = value; }
        }

        [DataMember]
        public string FORMAT
        {
            get { return _FORMAT; }
            set { _FORMAT = value; }
        }

        [DataMember]
        public string BenefitInKind
        {
            get { return _BenefitInKind; }
            set { _BenefitInKind = value; }
        }

        /// <summary>
        /// noOfLine and noOfLineReimbursement are distinct strings; neither is a number here, so
        /// their counts must be parsed by the reader.
        /// </summary>
        [DataMember]
        public string noOfLine
        {
            get { return _noOfLine; }
            set { _noOfLine = value; }
        }

        [DataMember]
        public string D_GroupBy
        {
            get { return _D_GroupBy; }
            set { _D_GroupBy = value; }
        }

        [DataMember]
        public bool printNRIC
        {
            get { return _printNRIC; }
            set { _printNRIC = value; }
        }

        [DataMember]
        public string UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }

        [DataMember]
        public string EPayCycle
        {
            get { return _EPayCycle; }
            set { _EPayCycle = value; }
        }

        /// <summary>
        /// PeriodFrom and PeriodTo are separate from the combined PERIODFROMTO string, and
        /// assigning one side does not update the other.
        /// </summary>
        [DataMember]
        public string PeriodFrom
        {
            get { return _PeriodFrom; }
            set { _PeriodFrom = value; }
        }

        [DataMember]
        public string PeriodTo
        {
            get { return _PeriodTo; }
            set { _PeriodTo = value; }
        }

        [DataMember]
        public string Cycle
        {
            get { return _Cycle; }
            set { _Cycle = value; }
        }

        [DataMember]
        public string CAT1
        {
            get { return _CAT1; }
            set { _CAT1 = value; }
        }

        [DataMember]
        public string CAT2
        {
            get { return _CAT2; }
            set { _CAT2 = value; }
        }

        /// <summary>
        /// Each FROMTO member is a single string field; this class does not split it into from and
        /// to parts or validate its content.
        /// </summary>
        [DataMember]
        public string PERIODFROMTO
        {
            get { return _PERIODFROMTO; }
            set { _PERIODFROMTO = value; }
        }

        [DataMember]
        public string EMPFROMTO
        {
            get { return _EMPFROMTO; }
            set { _EMPFROMTO = value; }
        }

        [DataMember]
        public string DEPFROMTO
        {
            get { return _DEPFROMTO; }
            set { _DEPFROMTO = value; }
        }

        [DataMember]
        public string CSTFROMTO
        {
            get { return _CSTFROMTO; }
            set { _CSTFROMTO = value; }
        }

        /// <summary>
        /// The backing field uses a lower-case first letter, but the contract name is the
        /// property's, MultiCurrencyFAMOUNT.
        /// </summary>
        [DataMember]
        public string MultiCurrencyFAMOUNT
        {
            get { return _multiCurrencyFAMOUNT; }
            set { _multiCurrencyFAMOUNT = value; }
        }

        [DataMember]
        public string ExcludeIR21
        {
            get { return _ExcludeIR21; }
            set { _ExcludeIR21 = value; }
        }
        #endregion

        #region CPF_EZY_RECORD

        [DataMember]
        public string DIVFROMTO
        {
            get { return _DIVFROMTO; }
            set { _DIVFROMTO = value; }
        }

        [DataMember]
        public string SECFROMTO
        {
            get { return _SECFROMTO; }
            set { _SECFROMTO = value; }
        }

        [DataMember]
        public string CATFROMTO
        {
            get { return _CATFROMTO; }
            set { _CATFROMTO = value; }
        }

        [DataMember]
        public string OCUFROMTO
        {
            get { return _OCUFROMTO; }
            set { _OCUFROMTO = value; }
        }

        #endregion

        #region PRINT_PAYSLIP_SCHEDULER

        /// <summary>
        /// A plain flag starting false; nothing in this class changes behaviour when it is set.
        /// </summary>
        [DataMember]	
        public bool SCHEDULE
        {
            get { return _SCHEDULE; }
            set { _SCHEDULE = value; }
        }

        [DataMember]
        public string GLID
        {
            get { return _GLID; }
            set { _GLID = value; }
        }

        /// <summary>
        /// Held as a single string; this class does not split it into separate employee values.
        /// </summary>
        [DataMember]
        public string EmpIn
        {
            get { return _empIn; }
            set { _empIn = value; }
        }

        #endregion

        #region CUSTOMIZATION
        [DataMember]
        public bool ShowEndCycleOnly
        {
            get { return _showEndCycleOnly; }
            set { _showEndCycleOnly = value; }
        }

        [DataMember]
        public bool IsUsingContractCurrency
        {
            get
            {
                return _isUsingContractCurrency;
            }
            set
            {
                _isUsingContractCurrency = value;
            }
        }

        /// <summary>
        /// Despite its print prefix, this property reads and writes _PayDate as a string, not a
        /// bool flag like printEmpDetails.
        /// </summary>
        [DataMember]
        public string printPayDate
        {
            get { return _PayDate; }
            set { _PayDate = value; }
        }

        [DataMember]
        public bool printEmpDetails
        {
            get { return _printEmpDetails; }
            set { _printEmpDetails = value; }
        }

        [DataMember]
        public string ISPPARA_LV
        {
            get { return _isPPARA_LV; }
            set { _isPPARA_LV = value; }
        }

        [DataMember]
        public string PrintHRD
        {
            get { return _printHRD; }
            set { _printHRD = value; }
        }

        [DataMember]
        public string multi_level_costctr
        {
            get { return _multi_level_costctr; }
            set { _multi_level_costctr = value; }
        }
        #endregion

        #region REIMBURSEMENT
        /// <summary>
        /// Auto-implemented bool that starts false, with no declared backing field.
        /// </summary>
        [DataMember]
        public bool isEPFVOL { get; set; }
        #endregion
        [DataMember]
        public string noOfLineReimbursement
        {
            get { return _noOfLineReimbursement; }
            set { _noOfLineReimbursement = value; }
        }

        [DataMember]
        public string ReportFooterFormat
        {
            get { return _ReportFooterFormat; }
            set { _ReportFooterFormat = value; }
        }

        /// <summary>
        /// An auto-property array with no initializer, so it is null until assigned. The property
        /// stores the array reference it receives, so a caller that later changes elements of that
        /// array changes what this property returns.
        /// </summary>
        [DataMember]
        public string[] xQueryList { get; set; }

        /// <summary>
        /// Starts as an empty string like ClaimGiro, and is unrelated in storage to CPF and CPF2.
        /// </summary>
        [DataMember]
        public string CpfOption { get; set; } = "";

        [DataMember]
        public bool IncludeHold { get; set; }

        /// <summary>
        /// Independent of GeneratePaySlip: the two flags have separate storage, and setting one
        /// leaves the other unchanged.
        /// </summary>
        [DataMember]
        public bool isGenerateEPayslip { get; set; }
    }
}
