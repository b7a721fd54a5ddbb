/*
 * Holds one record as a flat bag of properties, each a plain get/set over its own private field
 * with no validation, conversion or cross-field logic. The class is a data contract, so only the
 * [DataMember] properties are serialized, under their property names; the backing fields are not.
 * Callers fill whatever subset of properties a step needs and read it back elsewhere. Nothing here
 * ties one property to another or needs calls in any order. Defaults come from the field
 * initializers: empty strings, false flags, a null posting key and DateTime.MinValue for the two
 * DateTime fields.
 */
using System;

using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    /// <summary>
    /// [DataContract] makes serialization opt-in, so a new property without [DataMember] is skipped
    /// silently. With no Name or Namespace given, the contract name is the class name and its
    /// namespace is derived from the CLR namespace, so renaming either breaks peers that expect the
    /// current contract.
    /// </summary>
    [DataContract]

    public class GL
    {
        /// <summary>
        /// The constructor does no work; the defaults come from the field initializers further
        /// down. DataContractSerializer runs neither constructors nor field initializers when it
        /// deserializes. A string member missing from incoming data is therefore null rather than
        /// string.Empty, and readers should allow for both.
        /// </summary>
        public GL()
        {
        }

        #region "Properties Procedure"

        #region "DataMember"

        /// <summary>
        /// The setter stores whatever it is given, null included, and that replaces the
        /// string.Empty default. The same holds for every string property in this class.
        /// </summary>
        [DataMember]
        public string CODE
        {
            get
            {
                return m_CODE;
            }
            set
            {
                m_CODE = value;
            }
        }

        /// <summary>
        /// No DataMember here sets Order, so the serializer writes members in alphabetical order of
        /// their names, not in declaration order. Moving properties around in this file leaves the
        /// wire format unchanged, but renaming one changes it.
        /// </summary>
        [DataMember]
        public string KEY
        {
            get
            {
                return m_KEY;
            }
            set
            {
                m_KEY = value;
            }
        }

        [DataMember]
        public string GLTYPE
        {
            get
            {
                return m_GLTYPE;
            }
            set
            {
                m_GLTYPE = value;
            }
        }

        [DataMember]
        public string BONUPARA
        {
            get
            {
                return m_BONUPARA;
            }
            set
            {
                m_BONUPARA = value;
            }
        }

        [DataMember]
        public string GLErrorMsg
        {
            get
            {
                return m_GLErrorMsg;
            }
            set
            {
                m_GLErrorMsg = value;
            }
        }

        [DataMember]
        public string PAYCODE
        {
            get
            {
                return m_PAYCODE;
            }
            set
            {
                m_PAYCODE = value;
            }
        }

        /// <summary>
        /// Kept as text. No numeric parsing, rounding or sign handling happens here, so conversion,
        /// and any handling of empty or non-numeric values, is left to whatever code reads AMTEE
        /// and AMTER.
        /// </summary>
        [DataMember]
        public string AMTEE
        {
            get
            {
                return m_AMTEE;
            }
            set
            {
                m_AMTEE = value;
            }
        }

        [DataMember]
        public string AMTER
        {
            get
            {
                return m_AMTER;
            }
            set
            {
                m_AMTER = value;
            }
        }

        [DataMember]
        public string Category
        {
            get
            {
                return m_Category;
            }
            set
            {
                m_Category = value;
            }
        }

        [DataMember]
        public string Allow_Code
        {
            get
            {
                return m_Allow_Code;
            }
            set
            {
                m_Allow_Code = value;
            }
        }

        [DataMember]
        public string ExcelOnly
        {
            get
            {
                return m_ExcelOnly;
            }
            set
            {
                m_ExcelOnly = value;
            }
        }

        /// <summary>
        /// PostingDate and POSTING_DATE further down have separate backing fields. Setting one
        /// leaves the other as it was, so code must read the same property it wrote. Both are
        /// strings, unlike the DateTime-typed DateofPosting, and no format is enforced on either.
        /// </summary>
        [DataMember]
        public string PostingDate
        {
            get
            {
                return m_PostingDate;
            }
            set
            {
                m_PostingDate = value;
            }
        }

        [DataMember]
        public string OracleTable
        {
            get
            {
                return m_OracleTable;
            }
            set
            {
                m_OracleTable = value;
            }
        }

        /// <summary>
        /// A non-nullable DateTime. If it is never set, or is absent from deserialized data, it
        /// holds DateTime.MinValue. The only way to tell "unset" from a real value is to compare
        /// against DateTime.MinValue.
        /// </summary>
        [DataMember]
        public DateTime LastDayOfMonth
        {
            get
            {
                return m_LastDayOfMonth;
            }
            set
            {
                m_LastDayOfMonth = value;
            }
        }

        /// <summary>
        /// The value is stored exactly as given, including its DateTimeKind. No conversion to UTC
        /// or local time happens here, so callers comparing it with other dates must agree on the
        /// kind themselves.
        /// </summary>
        [DataMember]
        public DateTime DateofPosting
        {
            get
            {
                return m_DateofPosting;
            }
            set
            {
                m_DateofPosting = value;
            }
        }

        [DataMember]
        public string GLCODE
        {
            get
            {
                return m_GLCODE;
            }
            set
            {
                m_GLCODE = value;
            }
        }

        [DataMember]
        public string Cost_Centre
        {
            get
            {
                return m_Cost_Centre;
            }
            set
            {
                m_Cost_Centre = value;
            }
        }

        [DataMember]
        public string GLReportFormat
        {
            get
            {
                return m_GLReportFormat;
            }
            set
            {
                m_GLReportFormat = value;
            }
        }

        [DataMember]
        public string FreeField
        {
            get
            {
                return m_FreeField;
            }
            set
            {
                m_FreeField = value;
            }
        }

        [DataMember]
        public string GLProcessReportType
        {
            get
            {
                return m_GLProcessReportType;
            }
            set
            {
                m_GLProcessReportType = value;
            }
        }

        /// <summary>
        /// Held as a string like the other settings. The class does not interpret it, so any
        /// rounding rule it selects is applied elsewhere.
        /// </summary>
        [DataMember]
        public string SDFRounding
        {
            get
            {
                return m_SDFRounding;
            }
            set
            {
                m_SDFRounding = value;
            }
        }

        /// <summary>
        /// DESC and GLDESC are independent fields. Filling one does not populate the other.
        /// </summary>
        [DataMember]
        public string DESC
        {
            get
            {
                return m_DESC;
            }
            set
            {
                m_DESC = value;
            }
        }

        [DataMember]
        public string SEQ
        {
            get
            {
                return m_SEQ;
            }
            set
            {
                m_SEQ = value;
            }
        }

        [DataMember]
        public string CONTROL
        {
            get
            {
                return m_CONTROL;
            }
            set
            {
                m_CONTROL = value;
            }
        }

        /// <summary>
        /// A date carried as an unparsed string. An empty value means only that nothing was
        /// assigned, not that a date was validated as missing.
        /// </summary>
        [DataMember]
        public string CHANGEDATE
        {
            get
            {
                return m_CHANGEDATE;
            }
            set
            {
                m_CHANGEDATE = value;
            }
        }

        [DataMember]
        public string PROFIT_CTR
        {
            get
            {
                return m_PROFIT_CTR;
            }
            set
            {
                m_PROFIT_CTR = value;
            }
        }

        [DataMember]
        public string COMPANY
        {
            get
            {
                return m_COMPANY;
            }
            set
            {
                m_COMPANY = value;
            }
        }

        [DataMember]
        public string POSTING_DATE
        {
            get
            {
                return m_POSTING_DATE;
            }
            set
            {
                m_POSTING_DATE = value;
            }
        }

        //For GL_DETAIL
        [DataMember]
        public bool Import
        {
            // The bool defaults to false. A deserialized object that lacks this member also reads
            // false, because an uninitialized bool is false either way.
            get
            {
                return m_Import;
            }
            set
            {
                m_Import = value;
            }
        }

        [DataMember]
        public string Department
        {
            get
            {
                return m_Department;
            }
            set
            {
                m_Department = value;
            }
        }

        [DataMember]
        public string Split_Paycode
        {
            get
            {
                return m_Split_Paycode;
            }
            set
            {
                m_Split_Paycode = value;
            }
        }

        [DataMember]
        public string Country
        {
            get
            {
                return m_Country;
            }
            set
            {
                m_Country = value;
            }
        }

        [DataMember]
        public string Cost_Centre_Desc
        {
            get
            {
                return m_Cost_Centre_Desc;
            }
            set
            {
                m_Cost_Centre_Desc = value;
            }
        }

        [DataMember]
        public string GLDESC
        {
            get
            {
                return m_GLDESC;
            }
            set
            {
                m_GLDESC = value;
            }
        }

        [DataMember]
        public string GL_LUMP_SUM
        {
            get
            {
                return m_GL_LUMP_SUM;
            }
            set
            {
                m_GL_LUMP_SUM = value;
            }
        }

        /// <summary>
        /// Only the property name TAXCODE reaches the serialized contract. The backing field's
        /// different casing (m_TaxCode) has no effect on it.
        /// </summary>
        [DataMember]
        public string TAXCODE
        {
            get
            {
                return m_TaxCode;
            }
            set
            {
                m_TaxCode = value;
            }
        }

        /// <summary>
        /// Nullable, so "no key" stays distinct from 0. It starts as null. Because EmitDefaultValue
        /// is left at its default of true, a null is still written out as a nil element rather than
        /// omitted.
        /// </summary>
        [DataMember]
        public int? POSTINGKEY
        {
            get
            {
                return m_PostingKey;
            }
            set
            {
                m_PostingKey = value;

            }
        }

        //For combination of category and job grade.
        [DataMember]
        public bool HasGLHeaderCategory
        {
            // Another independent flag, false by default. Setting it changes no other property.
            get { return _hasGLheaderCategory; }
            set { _hasGLheaderCategory = value; }
        }

        /// <summary>
        /// Include GL header with no GL detail
        /// </summary>
        [DataMember]
        public bool HasGLLine
        {
            // Defaults to false, and the getter only returns the stored flag. Any effect it has on
            // which header lines appear comes from the code that reads it.
            get { return _hasGLLine; }
            set { _hasGLLine = value; }
        }

        /// <summary>
        /// Make a decision here for custom report.
        /// </summary>
        [DataMember]
        public bool IsCustomGLReport
        {
            get { return _isCustomGLReport; }
            set { _isCustomGLReport = value; }
        }

        /// <summary>
        /// Defaults to false. As with every bool member here, data that omits it deserializes to
        /// false as well, so "off" and "not sent" look the same.
        /// </summary>
        [DataMember]
        public bool IsSumAndInsertByEmployee
        {
            get { return _isSumAndInsertByEmployee; }
            set { _isSumAndInsertByEmployee = value; }
        }

        [DataMember]
        public bool HasSubCode
        {
            get { return _hasSubCode; }
            set { _hasSubCode = value; }
        }

        /// <summary>
        /// Flag that holding GLReportType.
        /// </summary>
        [DataMember]
        public string CustomGLReportType
        {
            // The setter keeps the string as supplied. No check ties it to IsCustomGLReport, so
            // the two can disagree, for example a type string set while the flag is false.
            get { return _customGLReportType; }
            set { _customGLReportType = value; }
        }

        /// <summary>
        /// The pay codes kept out of the cost-centre split, each in quotes ('CODE','CODE2').
        /// </summary>
        [DataMember]
        public string CouncilItemExcldList
        {
            // The setter neither adds nor checks the quotes; the string is stored exactly as
            // supplied. A caller building it must quote and comma-separate each code itself, and
            // an empty string means no codes were given.
            get { return _councilItemExcldList; }
            set { _councilItemExcldList = value; }
        }

        [DataMember]
        public string DataBaseName
        {
            get { return m_DataBaseName; }
            set { m_DataBaseName = value; }
        }

        /// <summary>
        /// The backing field is named _noCostCentre, but the serialized member name is NOCOSTCTR,
        /// taken from the property.
        /// </summary>
        [DataMember]
        public string NOCOSTCTR
        {
            get { return _noCostCentre; }
            set { _noCostCentre = value; }
        }

        [DataMember]
        public string BONUSV
        {
            get { return _bonusv; }
            set { _bonusv = value; }
        }

        [DataMember]
        public string LUMP_SUM_PAYITEM
        {
            get { return _Lump_Sum_PayItem; }
            set { _Lump_Sum_PayItem = value; }
        }

        [DataMember]
        public string CUST_GL
        {
            get { return _Cust_GL; }
            set { _Cust_GL = value; }
        }

        [DataMember]
        public string DUMMY_DRACC
        {
            get { return _DummyDRAcc; }
            set { _DummyDRAcc = value; }

        }

        /// <summary>
        /// IsAllJobGrade and SelectedJobGrade are stored independently. Setting the flag does not
        /// clear the selected grade, and setting a grade does not clear the flag, so nothing here
        /// keeps the pair consistent.
        /// </summary>
        [DataMember]
        public bool IsAllJobGrade
        {
            get { return _isAllJobGrade; }
            set { _isAllJobGrade = value; }

        }

        [DataMember]
        public string SelectedJobGrade
        {
            get { return _selectedJobGrade; }
            set { _selectedJobGrade = value; }

        }

        [DataMember]
        public string BUSINESS_AREA
        {
            get
            {
                return m_Business_Area;
            }
            set
            {
                m_Business_Area = value;
            }
        }

        [DataMember]
        public string CST_MAPPING
        {
            get
            {
                return m_CST_Mapping;
            }
            set
            {
                m_CST_Mapping = value;
            }
        }

        [DataMember]
        public string DIVISION_CODE
        {
            get
            {
                return m_Division_Code;
            }
            set
            {
                m_Division_Code = value;
            }
        }

        /// <summary>
        /// An empty string by default. The class holds no fallback logic, so substituting this code
        /// for a record with a blank Cost_Centre happens elsewhere, if at all.
        /// </summary>
        [DataMember]
        public string BlankCostCentreGLCode
        {
            get
            {
                return m_blankcostCentreGLCode;
            }
            set
            {
                m_blankcostCentreGLCode = value;
            }
        }

        /// <summary>
        /// Separate from Category: assigning SelectedCategory leaves Category untouched and the
        /// reverse is also true.
        /// </summary>
        [DataMember]
        public string SelectedCategory
        {
            get
            {
                return m_selectedCategory;
            }
            set
            {
                m_selectedCategory = value;
            }
        }

        [DataMember]
        public string SAP_TEXT_CODE
        {
            get { return m_SAP_TEXT_CODE; }
            set { m_SAP_TEXT_CODE = value; }

        }
        [DataMember]
        public string Custom_Export
        {
            get { return m_Custom_Export; }
            set { m_Custom_Export = value; }

        }
        /// <summary>
        /// A plain flag, false by default. It is not derived from Split_Paycode or any other
        /// property.
        /// </summary>
        [DataMember]
        public bool IS_SPLIT
        {
            get { return m_IS_SPLIT; }
            set { m_IS_SPLIT = value; }
        }

        /// <summary>
        /// CUSTOM_MAPCODE and CUSTOM_MAPCODE2 are two unrelated slots. Neither falls back to the
        /// other when empty.
        /// </summary>
        [DataMember]
        public string CUSTOM_MAPCODE
        {
            get { return m_Custom_Mapcode; }
            set { m_Custom_Mapcode = value; }
        }

        [DataMember]
        public string CUSTOM_MAPCODE2
        {
            get { return m_Custom_Mapcode2; }
            set { m_Custom_Mapcode2 = value; }
        }

        [DataMember]
        public string CUSTOM_FIELD
        {
            get { return m_custom_field; }
            set { m_custom_field = value; }

        }

        #region " Private Variables"

        //All private variable name should be based on DataMember name except special reason

        private DateTime m_LastDayOfMonth;
        /// <summary>
        /// Neither this field nor m_LastDayOfMonth has an initializer, so both start at
        /// default(DateTime), which is DateTime.MinValue, whether the object is created with new or
        /// by deserialization.
        /// </summary>
        private DateTime m_DateofPosting;

        //Data member for GL error checking
        private string m_GLErrorMsg = string.Empty;

        //Data members from GL_DETAIL
        private string m_CODE = string.Empty;
        /// <summary>
        /// These initializers take effect only when the object is created with new. On
        /// deserialization, a field keeps a string.Empty value only if the incoming data carried
        /// one for its member.
        /// </summary>
        private string m_KEY = string.Empty;
        private string m_GLTYPE = string.Empty;
        private string m_BONUPARA = string.Empty;
        private string m_PAYCODE = string.Empty;
        private string m_AMTEE = string.Empty;
        private string m_AMTER = string.Empty;
        private string m_Category = string.Empty;
        private string m_Allow_Code = string.Empty;
        private string m_ExcelOnly = string.Empty;
        private string m_PostingDate = string.Empty;
        private string m_OracleTable = string.Empty;
        private string m_GLCODE = string.Empty;
        private string m_Cost_Centre = string.Empty;
        private string m_GLReportFormat = string.Empty;
        private string m_FreeField = string.Empty;
        private string m_GLProcessReportType = string.Empty;
        private string m_SDFRounding = string.Empty;
        private string m_DESC = string.Empty;
        private string m_SEQ = string.Empty;
        private string m_CONTROL = string.Empty;
        private string m_CHANGEDATE = string.Empty;
        private string m_PROFIT_CTR = string.Empty;
        private string m_COMPANY = string.Empty;
        private string m_POSTING_DATE = string.Empty;
        /// <summary>
        /// Writing false here only repeats the default value of bool. The explicit initializers on
        /// the flags below work the same way.
        /// </summary>
        private bool m_Import = false;
        private string m_Department = string.Empty;
        private string m_Split_Paycode = string.Empty;
        private string m_Country = string.Empty;
        private string m_Cost_Centre_Desc = string.Empty;
        private string m_GLDESC = string.Empty;
        private string m_GL_LUMP_SUM = string.Empty;
        private string m_TaxCode = string.Empty;

        /// <summary>
        /// Null is already the default for int?; the initializer only spells it out.
        /// </summary>
        private int? m_PostingKey = null;

        //For combination of category and job grade.
        private bool _hasGLheaderCategory = false;

        private bool _hasGLLine = false;

        private bool _isCustomGLReport = false;

        private bool _isSumAndInsertByEmployee = false;

        private bool _hasSubCode = false;

        private string m_DataBaseName = string.Empty;

        /// <summary>
        /// Holding value for GLReportType for custom report.
        /// </summary>
        private string _customGLReportType = string.Empty;
        /// <summary>
        /// Starts empty, meaning no pay codes are listed. The property exposes this field without
        /// trimming or re-quoting it.
        /// </summary>
        private string _councilItemExcldList = string.Empty;

        private string _noCostCentre = string.Empty;
        private string _bonusv = string.Empty;
        private string _Lump_Sum_PayItem = string.Empty;

        private string _Cust_GL = string.Empty;

        /// <summary>
        /// Backs DUMMY_DRACC. Like the other string fields, it is an empty string only on new
        /// objects, never after deserialization of data that omits the member.
        /// </summary>
        private string _DummyDRAcc = string.Empty;
        private bool _isAllJobGrade = false;
        private string _selectedJobGrade = string.Empty;

        private string m_Business_Area = string.Empty;

        private string m_CST_Mapping = string.Empty;

        private string m_Division_Code = string.Empty;

        /// <summary>
        /// Backs BlankCostCentreGLCode; the difference in casing between the field and the property
        /// does not matter to serialization.
        /// </summary>
        private string m_blankcostCentreGLCode = string.Empty;
        private string m_selectedCategory = string.Empty;

        private string m_SAP_TEXT_CODE = string.Empty;
        /// <summary>
        /// Backs IS_SPLIT. It is false until a caller or deserialized data sets it.
        /// </summary>
        private bool m_IS_SPLIT = false;
        private string m_Custom_Export = string.Empty;

        private string m_Custom_Mapcode = string.Empty;
        private string m_Custom_Mapcode2 = string.Empty;

        /// <summary>
        /// Backs CUSTOM_FIELD. This is the last field, and like all the others it is reached only
        /// through its property.
        /// </summary>
        private string m_custom_field = string.Empty;

        #endregion "Private Variables"

        #endregion "DataMember"

        #endregion "Properties Procedure"

    }
}
