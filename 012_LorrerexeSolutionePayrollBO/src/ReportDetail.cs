/*
 * Defines serializable data holders for a payroll reporting layer. ReportDetail describes one
 * report field and links to a ReportMain, a Cycle and two Period objects. ReportDetailItems is a
 * flatter variant that keeps cycle and periods as plain strings. ReportWriter carries run options
 * such as four grouping levels, a title and a period range, while Occupation and CostCentre are
 * code/name pairs and CustomSetting wraps a Profile. The classes only store values, so any
 * checking or reading of the flag strings happens in the code that fills or consumes them.
 */
using Lorrerex.eSolution.ePayroll.BO;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{    
    /// <summary>
    /// Every public property here carries DataMember, so the serialized member names are the
    /// property names; the private backing fields can be renamed without changing the contract, but
    /// renaming a property changes it.
    /// </summary>
    [DataContract]
	public class ReportDetail
	{
        /// <summary>
        /// Both constructors set these four references on a newly built instance, but
        /// DataContractSerializer creates objects without calling any constructor, so after
        /// deserialization they hold only what the payload supplied and may be null.
        /// </summary>
        private Cycle m_Cycle;
        private Period m_PeriodFrom;
        private Period m_PeriodTo;
        private ReportMain m_ReportMain;
        /// <summary>
        /// Field initializers also do not run during deserialization, so a string member missing
        /// from incoming data arrives as null rather than the empty string set here.
        /// </summary>
        private int m_FieldId = 0;
        private string m_TableName = string.Empty;
        private string m_LeftFlag = string.Empty;
        private string m_ColumnName = string.Empty;
        private string m_ColumnDescr = string.Empty;
        private string m_Header = string.Empty;
        private string m_OperateFlag = string.Empty;
        private string m_FieldType = string.Empty;
        private string m_FieldValue = string.Empty;
        private string m_RightFlag = string.Empty;
        private string m_CodeFlag = string.Empty;
        private string m_RelType = string.Empty;
        private int m_Width = 0;
        private string m_ColumnMFlag = string.Empty;
        private string m_DelFlag = string.Empty;
        private string _ErrMsg = string.Empty;
        private int _Id = 0;
        private string _UserSQL = string.Empty;
        private string _CodeType = string.Empty;
        private string _colFrom = string.Empty;
        private string _colTo = string.Empty;
        private string _allowAmtType = string.Empty;
        private string _dateFrom = string.Empty;
        private string _dateTo = string.Empty;
		/// <summary>
		/// Builds a detail with fresh Cycle, Period and ReportMain objects, so nested properties
		/// can be read or set at once without first assigning the parent objects.
		/// </summary>
		public ReportDetail()
		{
            m_Cycle = new Cycle();
            m_PeriodFrom = new Period();
            m_PeriodTo = new Period();
            m_ReportMain = new ReportMain();
		}

        /// <summary>
        /// Stores the given ReportMain as passed, with no null check, while still creating new
        /// Cycle and Period objects.
        /// </summary>
        public ReportDetail(ReportMain reportmain)
        {
            m_Cycle = new Cycle();
            m_PeriodFrom = new Period();
            m_PeriodTo = new Period();
            m_ReportMain = reportmain;
        }

        /// <summary>
        /// Because this is a DataMember, serializing a detail also serializes the ReportMain it
        /// points to; by default the serializer writes a separate copy of it for each detail that
        /// refers to it.
        /// </summary>
        [DataMember]
        public ReportMain ReportMain
        {
            get { return m_ReportMain; }
            set { m_ReportMain = value; }
        }

        [DataMember]
        public int FieldId
        {
            get { return m_FieldId; }
            set { m_FieldId = value; }
        }

        [DataMember]
        public string TableName
        {
            get { return m_TableName; }
            set { m_TableName = value; }
        }

        [DataMember]
        public string LeftFlag
        {
            get { return m_LeftFlag; }
            set { m_LeftFlag = value; }
        }

        [DataMember]
        public string ColumnName
        {
            get { return m_ColumnName; }
            set { m_ColumnName = value; }
        }

        [DataMember]
        public string ColumnDescr
        {
            get { return m_ColumnDescr; }
            set { m_ColumnDescr = value; }
        }

        [DataMember]
        public string Header
        {
            get { return m_Header; }
            set { m_Header = value; }
        }

        [DataMember]
        public string OperateFlag
        {
            get { return m_OperateFlag; }
            set { m_OperateFlag = value; }
        }

        [DataMember]
        public string FieldType
        {
            get { return m_FieldType; }
            set { m_FieldType = value; }
        }

        [DataMember]
        public string FieldValue
        {
            get { return m_FieldValue; }
            set { m_FieldValue = value; }
        }

        [DataMember]
        public string RightFlag
        {
            get { return m_RightFlag; }
            set { m_RightFlag = value; }
        }

        [DataMember]
        public string CodeFlag
        {
            get { return m_CodeFlag; }
            set { m_CodeFlag = value; }
        }

        [DataMember]
        public string RelType
        {
            get { return m_RelType; }
            set { m_RelType = value; }
        }

        /// <summary>
        /// Width is a plain int with no range check; it stays zero when nothing sets it.
        /// </summary>
        [DataMember]
        public int Width
        {
            get { return m_Width; }
            set { m_Width = value; }
        }

        /// <summary>
        /// As with ReportMain, the setter accepts any value, including null, so code that reads
        /// Cycle, PeriodFrom or PeriodTo after they have been assigned cannot rely on the objects
        /// the constructors created.
        /// </summary>
        [DataMember]
        public Cycle Cycle
        {
            get { return m_Cycle; }
            set { m_Cycle = value; }
        }

        [DataMember]
        public Period PeriodFrom
        {
            get { return m_PeriodFrom; }
            set { m_PeriodFrom = value; }
        }

        [DataMember]
        public Period PeriodTo
        {
            get { return m_PeriodTo; }
            set { m_PeriodTo = value; }
        }

        [DataMember]
        public string ColumnMFlag
        {
            get { return m_ColumnMFlag; }
            set { m_ColumnMFlag = value; }
        }

        [DataMember]
        public string DelFlag
        {
            get { return m_DelFlag; }
            set { m_DelFlag = value; }
        }

        /// <summary>
        /// ErrMsg, Id, UserSQL and the members after them use a different field prefix from those
        /// above, but they are serialized the same way, by property name.
        /// </summary>
        [DataMember]
        public string ErrMsg
        {
            get { return _ErrMsg; }
            set { _ErrMsg = value; }
        }

        [DataMember]
        public int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        [DataMember]
        public string UserSQL
        {
            get { return _UserSQL; }
            set { _UserSQL = value; }
        }

        [DataMember]
        public string CodeType
        {
            get { return _CodeType; }
            set { _CodeType = value; }
        }

        [DataMember]
        public string AllowAmtType
        {
            get { return _allowAmtType; }
            set { _allowAmtType = value; }
        }

        [DataMember]
        public string DateFrom
        {
            get { return _dateFrom; }
            set { _dateFrom = value; }
        }

        [DataMember]
        public string DateTo
        {
            get { return _dateTo; }
            set { _dateTo = value; }
        }

        /// <summary>
        /// ColFrom and ColTo are declared last although their fields come before AllowAmtType;
        /// without an Order on DataMember the serializer writes members alphabetically, so
        /// declaration order does not affect the serialized output.
        /// </summary>
        [DataMember]
        public string ColFrom
        {
            get { return _colFrom; }
            set { _colFrom = value; }
        }

        [DataMember]
        public string ColTo
        {
            get { return _colTo; }
            set { _colTo = value; }
        }
    }

    /// <summary>
    /// Unlike ReportDetail, this class puts DataMember on its private fields, so the serialized
    /// names are the underscored field names such as _ReportId and _CODETYPE; renaming a field
    /// changes the contract, while the public properties can be renamed freely.
    /// </summary>
    [DataContract]
    public class ReportDetailItems
    {
        /// <summary>
        /// None of these fields has an initializer, so a new instance holds null strings and zero
        /// ints until they are set, the same state a deserialized instance has for members absent
        /// from the payload.
        /// </summary>
        [DataMember]
        private int _ReportId;
        [DataMember]
        private string _TableName;
        [DataMember]
        private string _ColumnName;
        [DataMember]
        private string _ColumnDescr;
        [DataMember]
        private string _Header;
        [DataMember]
        private string _Cycle;
        [DataMember]
        private string _PeriodFrom;
        [DataMember]
        private string _PeriodTo;
        [DataMember]
        private int    _Width;
        [DataMember]
        private string _CODETYPE;
        [DataMember]
        private string _FieldType;
        public int ReportId
        {
            get { return _ReportId; }
            set { _ReportId = value; }
        }

        public string TableName
        {
            get { return _TableName; }
            set { _TableName = value; }
        }

        public string ColumnName
        {
            get { return _ColumnName; }
            set { _ColumnName = value; }
        }

        public string ColumnDescr
        {
            get { return _ColumnDescr; }
            set { _ColumnDescr = value; }
        }

        public string Header
        {
            get { return _Header; }
            set { _Header = value; }
        }

        /// <summary>
        /// Cycle, PeriodFrom and PeriodTo are strings here, not the Cycle and Period objects
        /// ReportDetail uses, so moving data between the two classes needs a conversion done by the
        /// caller.
        /// </summary>
        public string Cycle
        {
            get { return _Cycle; }
            set { _Cycle = value; }
        }

        public string PeriodFrom
        {
            get { return _PeriodFrom; }
            set { _PeriodFrom = value; }
        }

        public string PeriodTo
        {
            get { return _PeriodTo; }
            set { _PeriodTo = value; }
        }

        public int Width
        {
            get { return _Width; }
            set { _Width = value; }
        }

        /// <summary>
        /// The property name matches its field _CODETYPE; because the field is the data member, the
        /// serialized name stays _CODETYPE whatever this property is called.
        /// </summary>
        public string CODETYPE
        {
            get { return _CODETYPE; }
            set { _CODETYPE = value; }
        }
        public string FieldType
        {
            get { return _FieldType; }
            set { _FieldType = value; }
        }
    }
    /// <summary>
    /// Holds the options for one report run; every option apart from ReportId is a string,
    /// including switches such as IncludeZero and GrandTotal, so their accepted values are set by
    /// the code that reads them, not by this class.
    /// </summary>
    [DataContract]
    public class ReportWriter
    {
        /// <summary>
        /// Field prefixes are not a guide to type here, since iUserId holds a string; only the
        /// DataMember property names reach serialized output.
        /// </summary>
        private int iReportId = 0;
        private string iUserId = string.Empty;
        private string sPeriodFrom = string.Empty;
        private string sReportType = string.Empty;
        private string sGroup1Descr = string.Empty;
        private string sGroup2Descr = string.Empty;
        private string sGroup3Descr = string.Empty;
        private string sGroup4Descr = string.Empty;
        private string sGroupby1 = string.Empty;
        private string sGroupby2 = string.Empty;
        private string sGroupby3 = string.Empty;
        private string sGroupby4 = string.Empty;
        private string sNewPage1 = string.Empty;
        private string sNewPage2 = string.Empty;
        private string sNewPage3 = string.Empty;
        private string sNewPage4 = string.Empty;
        private string sOrderby1 = string.Empty;
        private string sOrderby2 = string.Empty;
        private string sOrderby3 = string.Empty;
        private string sOrderby4 = string.Empty;
        private string sGrandTotal = string.Empty;
        private string _IncludeZero = string.Empty;
        private string sPeriod = string.Empty;
        private string _ReportTitle = string.Empty;
        private string _ExcludeExportHeader = string.Empty;
        private string _RetrieveLatestCareer = string.Empty;
        private string sIncludeResign = string.Empty;
        private string sCycle = string.Empty;
        private string _CycleText = string.Empty;
        private string _FromFinancialPeriod = string.Empty;
        private string _ToFinancialPeriod = string.Empty;
        public ReportWriter()
        {
        }

        /// <summary>
        /// ReportId starts at 0 and every string option starts as the empty string on construction;
        /// after deserialization, missing members are null instead, since no constructor or field
        /// initializer runs then.
        /// </summary>
        [DataMember]
        public string PeriodFrom
        {
            get { return sPeriodFrom; }
            set { sPeriodFrom = value; }
        }
        [DataMember]
        public int ReportId
        {
            get { return iReportId; }
            set { iReportId = value; }
        }
        [DataMember]
        public string UserId
        {
            get { return iUserId; }
            set { iUserId = value; }
        }
        [DataMember]
        public string ReportType
        {
            get { return sReportType; }
            set { sReportType = value; }
        }
        [DataMember]
        public string Group1Descr
        {
            get { return sGroup1Descr; }
            set { sGroup1Descr = value; }
        }
        [DataMember]
        public string Group2Descr
        {
            get { return sGroup2Descr; }
            set { sGroup2Descr = value; }
        }
        [DataMember]
        public string Group3Descr
        {
            get { return sGroup3Descr; }
            set { sGroup3Descr = value; }
        }
        [DataMember]
        public string Group4Descr
        {
            get { return sGroup4Descr; }
            set { sGroup4Descr = value; }
        }
        /// <summary>
        /// The Groupby, GroupDescr, NewPage and Orderby sets are numbered 1 to 4 and stored
        /// independently, so the class accepts any mix, for example a Groupby2 set while Groupby1
        /// is empty.
        /// </summary>
        [DataMember]
        public string Groupby1
        {
            get { return sGroupby1; }
            set { sGroupby1 = value; }
        }
        [DataMember]
        public string Groupby2
        {
            get { return sGroupby2; }
            set { sGroupby2 = value; }
        }
        [DataMember]
        public string Groupby3
        {
            get { return sGroupby3; }
            set { sGroupby3 = value; }
        }
        [DataMember]
        public string Groupby4
        {
            get { return sGroupby4; }
            set { sGroupby4 = value; }
        }
        [DataMember]
        public string NewPage1
        {
            get { return sNewPage1; }
            set { sNewPage1 = value; }
        }
        [DataMember]
        public string NewPage2
        {
            get { return sNewPage2; }
            set { sNewPage2 = value; }
        }
        [DataMember]
        public string NewPage3
        {
            get { return sNewPage3; }
            set { sNewPage3 = value; }
        }
        [DataMember]
        public string NewPage4
        {
            get { return sNewPage4; }
            set { sNewPage4 = value; }
        }
        [DataMember]
        public string Orderby1
        {
            get { return sOrderby1; }
            set { sOrderby1 = value; }
        }
        [DataMember]
        public string Orderby2
        {
            get { return sOrderby2; }
            set { sOrderby2 = value; }
        }
        [DataMember]
        public string Orderby3
        {
            get { return sOrderby3; }
            set { sOrderby3 = value; }
        }
        [DataMember]
        public string Orderby4
        {
            get { return sOrderby4; }
            set { sOrderby4 = value; }
        }
        [DataMember]
        public string GrandTotal
        {
            get { return sGrandTotal; }
            set { sGrandTotal = value; }
        }
        [DataMember]
        public string IncludeZero
        {
            get { return _IncludeZero; }
            set { _IncludeZero = value; }
        }
        /// <summary>
        /// Period sits alongside PeriodFrom, FromFinancialPeriod and ToFinancialPeriod as separate
        /// strings, and nothing in this class keeps them consistent with one another.
        /// </summary>
        [DataMember]
        public string Period
        {
            get { return sPeriod; }
            set { sPeriod = value; }
        }
        [DataMember]
        public string ReportTitle
        {
            get { return _ReportTitle; }
            set { _ReportTitle = value; }
        }

        [DataMember]
        public string ExcludeExportHeader
        {
            get { return _ExcludeExportHeader; }
            set { _ExcludeExportHeader = value; }
        }

        [DataMember]
        public string RetrieveLatestCareer
        {
            get { return _RetrieveLatestCareer; }
            set { _RetrieveLatestCareer = value; }
        }

        [DataMember]
        public string IncludeResign
        {
            get { return sIncludeResign; }
            set { sIncludeResign = value; }
        }

        [DataMember]
        public string Cycle
        {
            get { return sCycle; }
            set { sCycle = value; }
        }

        [DataMember]
        public string CycleText
        {
            get { return _CycleText; }
            set { _CycleText = value; }
        }

        [DataMember]
        public string FromFinancialPeriod
        {
            get { return _FromFinancialPeriod; }
            set { _FromFinancialPeriod = value; }
        }

        [DataMember]
        public string ToFinancialPeriod
        {
            get { return _ToFinancialPeriod; }
            set { _ToFinancialPeriod = value; }
        }
    }

    /// <summary>
    /// Occupation and CostCentre have the same shape, a Code and a Name, both starting as empty
    /// strings; they are separate types, so one cannot be passed where the other is expected.
    /// </summary>
    [DataContract]
    public class Occupation
    {
        private string m_Code = string.Empty;
        private string m_Name = string.Empty;

        public Occupation()
        {
        }

        [DataMember]
        public string Code
        {
            get { return m_Code; }
            set { m_Code = value; }
        }
        [DataMember]
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
    }

    /// <summary>
    /// Same layout as Occupation, with DataMember on the properties, so the serialized names are
    /// Code and Name.
    /// </summary>
    [DataContract]
    public class CostCentre
    {
        private string m_Code = string.Empty;
        private string m_Name = string.Empty;

        public CostCentre()
        {
        }

        [DataMember]
        public string Code
        {
            get { return m_Code; }
            set { m_Code = value; }
        }
        [DataMember]
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
    }

    /// <summary>
    /// Unlike the other classes in this namespace, CustomSetting has no DataContract attribute, so
    /// its Profile property is not part of an explicit data contract.
    /// </summary>
    public class CustomSetting
    {
        private Profile m_profile;

        /// <summary>
        /// Creates a new Profile, so a freshly built setting already has a Profile to read or fill
        /// in.
        /// </summary>
        public CustomSetting()
        {
            m_profile = new Profile();            
        }

        /// <summary>
        /// Keeps the profile argument exactly as given, with no null check and nothing created in
        /// its place.
        /// </summary>
        public CustomSetting(Profile profile)
        {
            m_profile = profile;
        }

        public Profile Profile
        {
            get { return m_profile; }
            set { m_profile = value; }
        }

    }
}
