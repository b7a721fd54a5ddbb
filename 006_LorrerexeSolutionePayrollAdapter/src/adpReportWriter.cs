/*
 * Holds report-definition data in two plain property bags. ReportCodeProfileItem describes one
 * code entry with its header, code type, data type, usage flag and country.
 * ReportWriterProfileItem carries a report's identity, column layout, employee and period filters,
 * grouping, sorting and export options. Each property reads and writes only its own private field,
 * with no validation, trimming or cross-field logic, so a value comes back exactly as it was set.
 * Neither class has a constructor or any method beyond its properties, so no call order is
 * required and callers set only the properties they need.
 */
using System.Data.SqlClient;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    /// <summary>
    /// Describes one code entry. It has one integer key, one string per attribute, and defaults
    /// only for the country name and country code.
    /// </summary>
    public class ReportCodeProfileItem
    {
        /// <summary>
        /// Starts at 0 until ID is set, so an item that was never assigned cannot be told apart
        /// from one whose ID really is 0.
        /// </summary>
        private int iID;
        private string sCode;
        private string sDescr;
        private string sHeader;
        private string sCodeType;
        private string sDataType;
        /// <summary>
        /// Country name and country code live in separate fields that never update each other.
        /// Setting Country to another name leaves sCountryCode at "SG" unless that property is set
        /// as well.
        /// </summary>
        private string sCountry = "SINGAPORE";
        private string _sCountryCode = "SG";
        /// <summary>
        /// Held as a string, not a bool, and null until IsUse is set. Callers comparing it must
        /// allow for null as well as whatever text values they store.
        /// </summary>
        private string sIsUse;

        /// <summary>
        /// The property name starts with a lowercase prefix, unlike the other properties, and is
        /// backed by _sCountryCode. Search for this exact spelling when tracing its use.
        /// </summary>
        public string sCountryCode
        {
            get
            {
                return _sCountryCode;
            }
            set
            {
                _sCountryCode = value;
            }
        }

        public int ID
        {
            get { return iID; }
            set { iID = value; }
        }

        public string Code
        {
            get { return sCode; }
            set { sCode = value; }
        }

        public string Descr
        {
            get { return sDescr; }
            set { sDescr = value; }
        }

        public string Header
        {
            get { return sHeader; }
            set { sHeader = value; }
        }

        public string CodeType
        {
            get { return sCodeType; }
            set { sCodeType = value; }
        }

        public string DataType
        {
            get { return sDataType; }
            set { sDataType = value; }
        }

        /// <summary>
        /// Returns "SINGAPORE" for a new item. Assigning null is accepted and later reads return
        /// null, not the default.
        /// </summary>
        public string Country
        {
            get { return sCountry; }
            set { sCountry = value; }
        }

        public string IsUse
        {
            get { return sIsUse; }
            set { sIsUse = value; }
        }
    }

    public partial class ReportWriterProfileItem
    {
        /// <summary>
        /// Holds one report definition with its selection, layout and filter settings as
        /// independent fields. Integer fields start at 0, the float fields at 0f, the bool fields
        /// at false, and the strings at null unless an initializer below gives them string.Empty or
        /// "SG".
        /// </summary>
        private int iReportId;
        private int iQueryId;
        private string sUserId;
        private int iFieldId;
        private string sReportName;
        private string sReportDescr;
        private string sReportType;
        /// <summary>
        /// An int rather than a bool, so any integer can be stored. A new item reads as 0.
        /// </summary>
        private int iIsShared;
        private string sSelection;
        private string sTableName;
        /// <summary>
        /// LeftFlag, OperateFlag, RightFlag, CodeFlag, ColumnMFlag and DelFlag are all free strings
        /// with no allowed set enforced here. Anything assigned, including null, is kept as is.
        /// </summary>
        private string sLeftFlag;
        private string sColumnName;
        private string sColumnDescr;
        private string sHeader;
        private string sOperateFlag;

        private string sFieldType;
        private string sFieldValue;
        private string sRightFlag;
        private string sCodeFlag;
        private string sRelType;
        /// <summary>
        /// Single-precision float, so column widths keep about seven significant digits.
        /// </summary>
        private float fWidth;
        private string sColumnMFlag;
        private string sDelFlag;
        /// <summary>
        /// A single employee number and a from/to pair are stored side by side. Setting one does
        /// not clear or check the others, and nothing here ensures that EmpNoFrom sorts before
        /// EmpNoTo.
        /// </summary>
        private string sEmpNo;
        private string sEmpNoFrom;
        private string sEmpNoTo;
        private string sEmpName;

        /// <summary>
        /// The period filter is held as text in three fields: a single Period plus a
        /// PeriodFrom/PeriodTo range. No date parsing or range check happens when they are set.
        /// </summary>
        private string sPeriod;
        private string sPeriodFrom;
        private string sPeriodTo;
        private string sCycle;
        private string sPayCode;
        private string sDescr;
        /// <summary>
        /// Both amounts are float, so large values lose precision. A value such as 12345678.9 is
        /// stored as 12345679.
        /// </summary>
        private float fAmtEE;
        private float fAmtER;
        private string sDepartment;
        private string sCostcenter;
        private string sCategory;
        private string sCompany;

        /// <summary>
        /// String forms of up to four grouping levels. These are separate from the int GroupbyOne
        /// to GroupbyFour set further down, and neither set mirrors the other.
        /// </summary>
        private string sGroupby1;
        private string sGroupby2;
        private string sGroupby3;
        private string sGroupby4;
        private string sGroup1Descr;
        private string sGroup2Descr;
        private string sGroup3Descr;
        private string sGroup4Descr;

        /// <summary>
        /// These four start as string.Empty, so NewPage1 to NewPage4 never read as null unless null
        /// is assigned explicitly.
        /// </summary>
        private string sNewPage1 = string.Empty;
        private string sNewPage2 = string.Empty;
        private string sNewPage3 = string.Empty;
        private string sNewPage4 = string.Empty;

        /// <summary>
        /// The four order-by strings are independent of the int SortbyOne to SortbyFour fields and
        /// of SortField/SortDirect. A caller must set whichever set it reads back.
        /// </summary>
        private string sOrderby1;
        private string sOrderby2;
        private string sOrderby3;
        private string sOrderby4;

        /// <summary>
        /// Sort field and direction are free text. Nothing restricts SortDirect to particular
        /// values.
        /// </summary>
        private string sSortField;
        private string sSortDirect;
        private string sGrandTotal;
        private string sIncludeResign;
        /// <summary>
        /// Inclusion of zero rows and exclusion of zero values are two separate string fields. Both
        /// can be set at once, and no precedence between them is decided here.
        /// </summary>
        private string _IncludeZero;
        private string _excludeZeroVal;

        // Earnings Report
        private string sFPeriodFrom;
        private string sFPeriodTo;
        /// <summary>
        /// These two fields are exposed as DateFrom and DateTo, without the F prefix that the
        /// fields and FPeriodFrom, FPeriodTo and FCycle carry.
        /// </summary>
        private string sFDateFrom;
        private string sFDateTo;
        private string sFCycle;

        /// <summary>
        /// The financial-period range is stored apart from FPeriodFrom and FPeriodTo. Setting one
        /// pair leaves the other unchanged.
        /// </summary>
        private string _FromFinancialPeriod;
        private string _ToFinancialPeriod;
        private string _CycleText;
        private string _Groupby1Desc;
        private string _Groupby2Desc;
        private string _ReportTitle;
        private string _ExcludeExportHeader;

        // report info table
        private string sSQLTable;
        /// <summary>
        /// SQLTable and SQLField are plain strings and are stored exactly as assigned. No quoting
        /// or escaping happens here.
        /// </summary>
        private string sSQLField;

        /// <summary>
        /// Defaults to "SG" for every new report item, independently of the country code on any
        /// ReportCodeProfileItem.
        /// </summary>
        private string _sCountryCode = "SG";

        /// <summary>
        /// Starts as string.Empty, so FinalQuery returns an empty string rather than null until it
        /// is assigned.
        /// </summary>
        private string m_sFinalQuery = string.Empty;

        /// <summary>
        /// Integer grouping selectors, one per level. They start at 0 and are stored separately
        /// from the string Groupby1 to Groupby4 fields.
        /// </summary>
        private int _GroupbyOne;
        private int _GroupbyTwo;
        private int _GroupbyThree;
        private int _GroupbyFour;
        /// <summary>
        /// Unlike sNewPage1 to sNewPage4, these have no initializer and start as null. For example,
        /// NewPage1 reads "" on a new item while NewPageOne reads null.
        /// </summary>
        private string _NewPageOne;
        private string _NewPageTwo;
        private string _NewPageThree;
        private string _NewPageFour;

        /// <summary>
        /// Integer sort selectors, one per level, starting at 0 and independent of the Orderby1 to
        /// Orderby4 strings.
        /// </summary>
        private int _SortbyOne;
        private int _SortbyTwo;
        private int _SortbyThree;
        private int _SortbyFour;
        /// <summary>
        /// Four separate booleans, all false on a new item. Setting one does not clear the others,
        /// so more than one can be true at the same time.
        /// </summary>
        private bool _rdo1;
        private bool _rdo2;
        private bool _rdo3;
        private bool _rdo4;

        /// <summary>
        /// The string Rdo is stored apart from the Rdo1 to Rdo4 booleans. Changing one side never
        /// updates the other.
        /// </summary>
        private string _rdo;

        /// <summary>
        /// Initialized to string.Empty, so AllowAmtType is non-null by default, unlike most string
        /// properties here.
        /// </summary>
        private string _allowAmtType = string.Empty;

        /// <summary>
        /// Free-text field with no default, null until UserDefineField is set.
        /// </summary>
        private string _UserDefineField;

        public string UserDefineField
        {
            get { return _UserDefineField; }
            set { _UserDefineField = value; }
        }

        /// <summary>
        /// Returns only _rdo. It is not derived from the Rdo1 to Rdo4 flags.
        /// </summary>
        public string Rdo
        {
            get { return _rdo; }
            set { _rdo = value; }
        }

        public bool Rdo4
        {
            get { return _rdo4; }
            set { _rdo4 = value; }
        }

        public bool Rdo3
        {
            get { return _rdo3; }
            set { _rdo3 = value; }
        }

        public bool Rdo2
        {
            get { return _rdo2; }
            set { _rdo2 = value; }
        }

        public bool Rdo1
        {
            get { return _rdo1; }
            set { _rdo1 = value; }
        }

        public int SortbyFour
        {
            get { return _SortbyFour; }
            set { _SortbyFour = value; }
        }

        public int SortbyThree
        {
            get { return _SortbyThree; }
            set { _SortbyThree = value; }
        }

        public int SortbyTwo
        {
            get { return _SortbyTwo; }
            set { _SortbyTwo = value; }
        }

        public int SortbyOne
        {
            get { return _SortbyOne; }
            set { _SortbyOne = value; }
        }

        public string NewPageFour
        {
            get { return _NewPageFour; }
            set { _NewPageFour = value; }
        }

        public string NewPageThree
        {
            get { return _NewPageThree; }
            set { _NewPageThree = value; }
        }

        public string NewPageTwo
        {
            get { return _NewPageTwo; }
            set { _NewPageTwo = value; }
        }

        /// <summary>
        /// Reads null on a new item, unlike NewPage1, because _NewPageOne has no initializer.
        /// </summary>
        public string NewPageOne
        {
            get { return _NewPageOne; }
            set { _NewPageOne = value; }
        }

        public int GroupbyFour
        {
            get { return _GroupbyFour; }
            set { _GroupbyFour = value; }
        }

        public int GroupbyThree
        {
            get { return _GroupbyThree; }
            set { _GroupbyThree = value; }
        }

        public int GroupbyTwo
        {
            get { return _GroupbyTwo; }
            set { _GroupbyTwo = value; }
        }

        public int GroupbyOne
        {
            get { return _GroupbyOne; }
            set { _GroupbyOne = value; }
        }

        /// <summary>
        /// Same lowercase-prefixed name as on ReportCodeProfileItem, but the two classes keep their
        /// own separate values.
        /// </summary>
        public string sCountryCode
        {
            get
            {
                return _sCountryCode;
            }
            set
            {
                _sCountryCode = value;
            }
        }

        public string SQLField
        {
            get
            {
                return sSQLField;
            }
            set
            {
                sSQLField = value;
            }
        }

        public string SQLTable
        {
            get
            {
                return sSQLTable;
            }
            set
            {
                sSQLTable = value;
            }
        }

        /// <summary>
        /// Returns whatever text was last assigned, or string.Empty on a new item. Nothing here
        /// builds it from the other properties.
        /// </summary>
        public string FinalQuery
        {
            get { return m_sFinalQuery; }
            set { m_sFinalQuery = value; }
        }

        public string GrandTotal
        {
            get { return sGrandTotal; }
            set { sGrandTotal = value; }
        }

        public string IncludeResign
        {
            get { return sIncludeResign; }
            set { sIncludeResign = value; }
        }

        public string FPeriodFrom
        {
            get { return sFPeriodFrom; }
            set { sFPeriodFrom = value; }
        }

        public string FPeriodTo
        {
            get { return sFPeriodTo; }
            set { sFPeriodTo = value; }
        }

        /// <summary>
        /// Reads and writes sFDateFrom. The value is a string, so no date format is checked.
        /// </summary>
        public string DateFrom
        {
            get { return sFDateFrom; }
            set { sFDateFrom = value; }
        }

        public string DateTo
        {
            get { return sFDateTo; }
            set { sFDateTo = value; }
        }

        public string FCycle
        {
            get { return sFCycle; }
            set { sFCycle = value; }
        }

        public string Selection
        {
            get { return sSelection; }
            set { sSelection = value; }
        }

        public string TableName
        {
            get { return sTableName; }
            set { sTableName = value; }
        }

        public string ColumnName
        {
            get { return sColumnName; }
            set { sColumnName = value; }
        }

        public string ColumnDescr
        {
            get { return sColumnDescr; }
            set { sColumnDescr = value; }
        }

        public string Header
        {
            get { return sHeader; }
            set { sHeader = value; }
        }

        public string OperateFlag
        {
            get { return sOperateFlag; }
            set { sOperateFlag = value; }
        }

        public string FieldType
        {
            get { return sFieldType; }
            set { sFieldType = value; }
        }

        public string FieldValue
        {
            get { return sFieldValue; }
            set { sFieldValue = value; }
        }

        public string CodeFlag
        {
            get { return sCodeFlag; }
            set { sCodeFlag = value; }
        }

        public string RelType
        {
            get { return sRelType; }
            set { sRelType = value; }
        }

        /// <summary>
        /// Stored as float, so a width of 0.1 comes back as the nearest single-precision value
        /// rather than exactly one tenth.
        /// </summary>
        public float Width
        {
            get { return fWidth; }
            set { fWidth = value; }
        }

        public string ColumnMFlag
        {
            get { return sColumnMFlag; }
            set { sColumnMFlag = value; }
        }

        public string DelFlag
        {
            get { return sDelFlag; }
            set { sDelFlag = value; }
        }

        public int QueryId
        {
            get { return iQueryId; }
            set { iQueryId = value; }
        }

        public int ReportId
        {
            get { return iReportId; }
            set { iReportId = value; }
        }

        public string UserId
        {
            get { return sUserId; }
            set { sUserId = value; }
        }

        public int FieldId
        {
            get { return iFieldId; }
            set { iFieldId = value; }
        }

        public string ReportName
        {
            get { return sReportName; }
            set { sReportName = value; }
        }

        public string ReportDescr
        {
            get { return sReportDescr; }
            set { sReportDescr = value; }
        }

        public string ReportType
        {
            get { return sReportType; }
            set { sReportType = value; }
        }

        public int IsShared
        {
            get { return iIsShared; }
            set { iIsShared = value; }
        }

        public string EmpNo
        {
            get { return sEmpNo; }
            set { sEmpNo = value; }
        }

        public string EmpNoFrom
        {
            get { return sEmpNoFrom; }
            set { sEmpNoFrom = value; }
        }

        public string EmpNoTo
        {
            get { return sEmpNoTo; }
            set { sEmpNoTo = value; }
        }

        public string EmpName
        {
            get { return sEmpName; }
            set { sEmpName = value; }
        }

        public string Period
        {
            get { return sPeriod; }
            set { sPeriod = value; }
        }

        public string PeriodFrom
        {
            get { return sPeriodFrom; }
            set { sPeriodFrom = value; }
        }

        public string PeriodTo
        {
            get { return sPeriodTo; }
            set { sPeriodTo = value; }
        }

        public string Cycle
        {
            get { return sCycle; }
            set { sCycle = value; }
        }

        public string PayCode
        {
            get { return sPayCode; }
            set { sPayCode = value; }
        }

        public string Descr
        {
            get { return sDescr; }
            set { sDescr = value; }
        }

        /// <summary>
        /// The employee amount and the employer amount are separate floats. Neither is computed
        /// from the other.
        /// </summary>
        public float AmtEE
        {
            get { return fAmtEE; }
            set { fAmtEE = value; }
        }

        public float AmtER
        {
            get { return fAmtER; }
            set { fAmtER = value; }
        }

        public string Department
        {
            get { return sDepartment; }
            set { sDepartment = value; }
        }

        public string Costcenter
        {
            get { return sCostcenter; }
            set { sCostcenter = value; }
        }

        public string Category
        {
            get { return sCategory; }
            set { sCategory = value; }
        }

        public string Company
        {
            get { return sCompany; }
            set { sCompany = value; }
        }

        public string Groupby1
        {
            get { return sGroupby1; }
            set { sGroupby1 = value; }
        }

        public string Groupby2
        {
            get { return sGroupby2; }
            set { sGroupby2 = value; }
        }

        public string Groupby3
        {
            get { return sGroupby3; }
            set { sGroupby3 = value; }
        }

        public string Groupby4
        {
            get { return sGroupby4; }
            set { sGroupby4 = value; }
        }

        /// <summary>
        /// Reads "" on a new item because sNewPage1 is initialized to string.Empty.
        /// </summary>
        public string NewPage1
        {
            get { return sNewPage1; }
            set { sNewPage1 = value; }
        }

        public string NewPage2
        {
            get { return sNewPage2; }
            set { sNewPage2 = value; }
        }

        public string NewPage3
        {
            get { return sNewPage3; }
            set { sNewPage3 = value; }
        }

        public string NewPage4
        {
            get { return sNewPage4; }
            set { sNewPage4 = value; }
        }

        public string Orderby1
        {
            get { return sOrderby1; }
            set { sOrderby1 = value; }
        }

        public string Orderby2
        {
            get { return sOrderby2; }
            set { sOrderby2 = value; }
        }

        public string Orderby3
        {
            get { return sOrderby3; }
            set { sOrderby3 = value; }
        }

        public string Orderby4
        {
            get { return sOrderby4; }
            set { sOrderby4 = value; }
        }

        public string Group1Descr
        {
            get { return sGroup1Descr; }
            set { sGroup1Descr = value; }
        }

        public string Group2Descr
        {
            get { return sGroup2Descr; }
            set { sGroup2Descr = value; }
        }

        public string Group3Descr
        {
            get { return sGroup3Descr; }
            set { sGroup3Descr = value; }
        }

        public string Group4Descr
        {
            get { return sGroup4Descr; }
            set { sGroup4Descr = value; }
        }

        public string LeftFlag
        {
            get { return sLeftFlag; }
            set { sLeftFlag = value; }
        }

        public string RightFlag
        {
            get { return sRightFlag; }
            set { sRightFlag = value; }
        }

        public string SortField
        {
            get { return sSortField; }
            set { sSortField = value; }
        }

        public string SortDirect
        {
            get { return sSortDirect; }
            set { sSortDirect = value; }
        }

        /// <summary>
        /// Returns _IncludeZero only. ExcludeZeroValue below reads a different field.
        /// </summary>
        public string IncludeZero
        {
            get { return _IncludeZero; }
            set { _IncludeZero = value; }
        }

        public string ExcludeZeroValue
        {
            get { return _excludeZeroVal; }
            set { _excludeZeroVal = value; }
        }

        public string FromFinancialPeriod
        {
            get { return _FromFinancialPeriod; }
            set { _FromFinancialPeriod = value; }
        }

        public string ToFinancialPeriod
        {
            get { return _ToFinancialPeriod; }
            set { _ToFinancialPeriod = value; }
        }

        public string CycleText
        {
            get { return _CycleText; }
            set { _CycleText = value; }
        }

        public string Groupby1Desc
        {
            get { return _Groupby1Desc; }
            set { _Groupby1Desc = value; }
        }

        public string Groupby2Desc
        {
            get { return _Groupby2Desc; }
            set { _Groupby2Desc = value; }
        }

        public string ReportTitle
        {
            get { return _ReportTitle; }
            set { _ReportTitle = value; }
        }

        public string ExcludeExportHeader
        {
            get { return _ExcludeExportHeader; }
            set { _ExcludeExportHeader = value; }
        }

        /// <summary>
        /// Declared here between the properties rather than with the other fields. Like them it
        /// starts as null.
        /// </summary>
        private string _RetrieveLatestCareer;

        public string RetrieveLatestCareer
        {
            get { return _RetrieveLatestCareer; }
            set { _RetrieveLatestCareer = value; }
        }

        /// <summary>
        /// Returns string.Empty on a new item, because _allowAmtType is initialized to
        /// string.Empty.
        /// </summary>
        public string AllowAmtType
        {
            get { return _allowAmtType; }
            set { _allowAmtType = value; }
        }
    }
}
