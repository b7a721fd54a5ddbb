/*
 * Stores a user-built report definition: report identity and owner, one column's table, field and
 * flag settings, employee, period, date and cycle filters, up to four grouping, page-break and
 * ordering levels, and output options such as zero handling, remarks and titles. Every property
 * only stores and returns its field, so all interpretation happens in callers. Several settings
 * exist in parallel forms with separate fields, such as string Groupby1-4 and int
 * GroupbyOne-GroupbyFour; writing one form never updates another. Defaults are null, zero or
 * false, except empty strings for NewPage1-4, FinalQuery and AllowAmtType, and "SG" for
 * sCountryCode.
 */
using System;

/// <summary>
/// Summary description for ReportWriterProfileItem
/// </summary>
namespace Lorrerex.eSolution.ePayroll.Class
{
    /// <summary>
    /// No member validates, converts or derives anything, so a value read back is exactly what was
    /// last assigned, or the field default if nothing was.
    /// </summary>
    public class ReportWriterProfileItem
    {
        /// <summary>
        /// The property name starts with a lowercase s; its field starts as "SG", so reading it
        /// before any set gives that text rather than null.
        /// </summary>
        public string sCountryCode
        {
            get { return _sCountryCode; }
            set { _sCountryCode = value; }
        }

        /// <summary>
        /// ReportId and QueryId are separate ints starting at 0; nothing here links one to the
        /// other.
        /// </summary>
        private int iReportId;
        private int iQueryId;

        /// <summary>
        /// UserId and CUserId are stored independently; setting one leaves the other null.
        /// </summary>
        private string sUserId;
        private string sCUserId;
        private int iFieldId;
        private string sReportName;
        private string sReportDescr;
        private string sReportType;
        /// <summary>
        /// IsShared is an int rather than a bool, so any number can be stored and callers decide
        /// which values mean shared.
        /// </summary>
        private int iIsShared;

        /// <summary>
        /// Each instance has room for one column's selection, table, column name, description,
        /// header, operator, field type and value, flags and width; nothing here holds a collection
        /// of columns.
        /// </summary>
        private string sSelection;
        private string sTableName;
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
        /// Width is a float and starts at 0; no minimum or maximum is enforced.
        /// </summary>
        private float fWidth;
        private string sColumnMFlag;
        private string sDelFlag;
        private string sDisplayHeader;


        private string sEmpNo;
        private string sEmpNoFrom;
        private string sEmpNoTo;
        private string sEmpName;
        private string sPeriod;
        private string sPeriodFrom;
        private string sPeriodTo;
        private string sCycle;
        private string sPayCode;
        private string sDescr;
        /// <summary>
        /// AmtEE and AmtER are float, like PaymentProfileItem and unlike the decimal amounts in
        /// PayrollProfileItem, so whole units are lost above 16,777,216.
        /// </summary>
        private float fAmtEE;
        private float fAmtER;

        private string sDepartment;
        private string sCostcenter;
        private string sCategory;
        private string sCompany;

        /// <summary>
        /// String group-by keys, kept apart from the int GroupbyOne-GroupbyFour and from the
        /// descriptions in Group1Descr-Group4Descr and Groupby1Desc-Groupby2Desc; each form must be
        /// set on its own.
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
        /// These start as empty strings, while the parallel NewPageOne-NewPageFour fields start
        /// null, so the two sets read differently before anything is assigned.
        /// </summary>
        private string sNewPage1 = string.Empty;
        private string sNewPage2 = string.Empty;
        private string sNewPage3 = string.Empty;
        private string sNewPage4 = string.Empty;

        /// <summary>
        /// A single sort field and direction, stored apart from Orderby1-4 and
        /// SortbyOne-SortbyFour.
        /// </summary>
        private string sSortField;
        private string sSortDirect;
        private string sGrandTotal;
        private string sIncludeResign;
        /// <summary>
        /// Back FPeriodFrom, FPeriodTo, DateFrom, DateTo and FCycle; DateFrom and DateTo read
        /// sFDateFrom and sFDateTo, so the property and field names differ. They are independent of
        /// PeriodFrom, PeriodTo and Cycle.
        /// </summary>
        private string sFPeriodFrom;
        private string sFPeriodTo;
        private string sFDateFrom;
        private string sFDateTo;
        private string sFCycle;

        /// <summary>
        /// SQLTable and SQLField are plain text held for the free-form query builder; nothing here
        /// assembles them into FinalQuery.
        /// </summary>
        private string sSQLTable;
        private string sSQLField;

        /// <summary>
        /// Int counterparts to the string Groupby and Orderby settings; they start at 0 and are
        /// never synchronised with those strings.
        /// </summary>
        private int _GroupbyOne;
        private int _GroupbyTwo;
        private int _GroupbyThree;
        private int _GroupbyFour;
        private string _NewPageOne;
        private string _NewPageTwo;
        private string _NewPageThree;
        private string _NewPageFour;
        private int _SortbyOne;
        private int _SortbyTwo;
        private int _SortbyThree;
        private int _SortbyFour;
        /// <summary>
        /// Rdo1-Rdo4 start false and Rdo starts null; all five are separate fields, so setting one
        /// never clears or sets another.
        /// </summary>
        private bool _rdo1;
        private bool _rdo2;
        private bool _rdo3;
        private bool _rdo4;
        private string _rdo;
        private string _sCountryCode = "SG";

        /// <summary>
        /// Two independent user-defined text values, both null until set.
        /// </summary>
        private string _UserDefineField;
        private string _UserDefineField2;

        /// <summary>
        /// OrderbySeq is stored apart from Orderby1-4, so nothing checks that it lists the same
        /// fields.
        /// </summary>
        private string sOrderby1;
        private string sOrderby2;
        private string sOrderby3;
        private string sOrderby4;
        private string sOrderbySeq;

        /// <summary>
        /// Starts empty so FinalQuery never reads as null before it is assigned.
        /// </summary>
        private string m_sFinalQuery = string.Empty;

        //For new Rdow
        public string Rdo
        {
            get { return _rdo; }
            set { _rdo = value; }
        }

        public string UserDefineField
        {
            get { return _UserDefineField; }
            set { _UserDefineField = value; }
        }
        public string UserDefineField2
        {
            get { return _UserDefineField2; }
            set { _UserDefineField2 = value; }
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

        /// <summary>
        /// Listed from Four down to One, but each property reads and writes its own matching field.
        /// </summary>
        public int SortbyFour
        {
            get { return _SortbyFour; }
            set { _SortbyFour = value; }
        }
        public int SortbyThree
        {
            get { return this._SortbyThree; }
            set { _SortbyThree = value; }
        }
        public int SortbyTwo
        {
            get { return this._SortbyTwo; }
            set { _SortbyTwo = value; }
        }
        public int SortbyOne
        {
            get { return this._SortbyOne; }
            set { _SortbyOne = value; }
        }
        /// <summary>
        /// Returns null until set, unlike NewPage4, which starts as an empty string.
        /// </summary>
        public string NewPageFour
        {
            get { return this._NewPageFour; }
            set { _NewPageFour = value; }
        }
        public string NewPageThree
        {
            get { return this._NewPageThree; }
            set { _NewPageThree = value; }
        }
        public string NewPageTwo
        {
            get { return this._NewPageTwo; }
            set { _NewPageTwo = value; }
        }
        public string NewPageOne
        {
            get { return this._NewPageOne; }
            set { _NewPageOne = value; }
        }
        /// <summary>
        /// GroupbyOne-GroupbyFour default to 0, so an unset level reads the same as one explicitly
        /// set to 0.
        /// </summary>
        public int GroupbyFour
        {
            get { return this._GroupbyFour; }
            set { this._GroupbyFour = value; }
        }
        public int GroupbyThree
        {
            get { return this._GroupbyThree; }
            set { this._GroupbyThree = value; }
        }
        public int GroupbyTwo
        {
            get { return _GroupbyTwo; }
            set { _GroupbyTwo = value; }
        }
        public int GroupbyOne
        {
            get { return this._GroupbyOne; }
            set { _GroupbyOne = value; }
        }

        //End new rdow
        #region FreeForm_QueryBuilder

        public string SQLField
        {
            get { return sSQLField; }
            set { sSQLField = value; }
        }
        public string SQLTable
        {
            get { return sSQLTable; }
            set { sSQLTable = value; }
        }
        /// <summary>
        /// GrandTotal and IncludeResign are text, not bools; callers compare the stored string.
        /// </summary>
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
        /// <summary>
        /// DisplayHeader is stored apart from Header, so changing one leaves the other unchanged.
        /// </summary>
        public string DisplayHeader
        {
            get { return sDisplayHeader; }
            set { sDisplayHeader = value; }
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
        public string CUserId
        {
            get { return sCUserId; }
            set { sCUserId = value; }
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
        /// NewPage1-4 return an empty string before any set because of their field initialisers.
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
        public string OrderbySeq
        {
            get { return sOrderbySeq; }
            set { sOrderbySeq = value; }
        }

        /// <summary>
        /// Group1Descr-Group4Descr are separate from Groupby1Desc and Groupby2Desc further down;
        /// the two sets never share values.
        /// </summary>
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

        //New element for User To build a Report based on their selection.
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
        /// DateFrom and DateTo are strings, not DateTime, so no date format is enforced here.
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

        //Free Form Query
        public String FinalQuery
        {
            // Returns an empty string until assigned; any query text is stored exactly as given.
            get { return m_sFinalQuery; }
            set { m_sFinalQuery = value; }
        }

        /// <summary>
        /// IncludeZero and ExcludeZeroValue are separate settings; both may be set at once, and
        /// this class does not reconcile them.
        /// </summary>
        private string _IncludeZero;
        public string IncludeZero
        {
            get
            {
                return _IncludeZero;
            }
            set
            {
                _IncludeZero = value;
            }
        }

        private string _excludeZeroVal;
        public string ExcludeZeroValue
        {
            get
            {
                return _excludeZeroVal;
            }
            set
            {
                _excludeZeroVal = value;
            }
        }

        /// <summary>
        /// Like the other option strings here it starts null, so callers that test for a value must
        /// handle null as well as empty text.
        /// </summary>
        private string _includeDataBeforeHired;
        public string IncludeDataBeforeHired
        {
            get
            {
                return _includeDataBeforeHired;
            }
            set
            {
                _includeDataBeforeHired = value;
            }
        }

        private string _printAllEmployees;
        public string PrintAllEmployees
        {
            get
            {
                return _printAllEmployees;
            }
            set
            {
                _printAllEmployees = value;
            }
        }

        private string _printRemark;
        public string PrintRemark
        {
            get
            {
                return _printRemark;
            }
            set
            {
                _printRemark = value;
            }
        }


        /// <summary>
        /// A third period pair beside PeriodFrom/PeriodTo and FPeriodFrom/FPeriodTo; all three are
        /// stored independently.
        /// </summary>
        private string _FromFinancialPeriod;
        public string FromFinancialPeriod
        {
            get
            {
                return _FromFinancialPeriod;
            }
            set
            {
                _FromFinancialPeriod = value;
            }
        }

        private string _ToFinancialPeriod;
        public string ToFinancialPeriod
        {
            get
            {
                return _ToFinancialPeriod;
            }
            set
            {
                _ToFinancialPeriod = value;
            }
        }

        /// <summary>
        /// Kept separate from Cycle and FCycle; setting either of those does not fill CycleText.
        /// </summary>
        private string _CycleText;
        public string CycleText
        {
            get
            {
                return _CycleText;
            }
            set
            {
                _CycleText = value;
            }
        }

        /// <summary>
        /// Groupby1Desc and Groupby2Desc cover only two levels, while Group1Descr-Group4Descr cover
        /// four.
        /// </summary>
        private string _Groupby1Desc;
        public string Groupby1Desc
        {
            get
            {
                return _Groupby1Desc;
            }
            set
            {
                _Groupby1Desc = value;
            }
        }

        private string _Groupby2Desc;
        public string Groupby2Desc
        {
            get
            {
                return _Groupby2Desc;
            }
            set
            {
                _Groupby2Desc = value;
            }
        }

        /// <summary>
        /// Stored apart from ReportName and ReportDescr, so an unset title stays null even when
        /// those are filled.
        /// </summary>
        private string _ReportTitle;
        public string ReportTitle
        {
            get
            {
                return _ReportTitle;
            }
            set
            {
                _ReportTitle = value;
            }
        }

        private string _ExcludeExportHeader;
        public string ExcludeExportHeader
        {
            get
            {
                return _ExcludeExportHeader;
            }
            set
            {
                _ExcludeExportHeader = value;
            }
        }

        /// <summary>
        /// Text rather than a bool, starting null; nothing here limits its value.
        /// </summary>
        private string _RetrieveLatestCareer;
        public string RetrieveLatestCareer
        {
            get
            {
                return _RetrieveLatestCareer;
            }
            set
            {
                _RetrieveLatestCareer = value;
            }
        }

        /// <summary>
        /// Starts empty rather than null, unlike most option strings in this class.
        /// </summary>
        private string _allowAmtType = string.Empty;
        public string AllowAmtType
        {
            get
            {
                return _allowAmtType;
            }
            set
            {
                _allowAmtType = value;
            }
        }

        #endregion

    }
}
