/*
 * Defines serializable data-transfer types for payroll codes, salary scales, computation settings
 * and bank exports. Each class is marked [DataContract], and only its [DataMember] properties take
 * part in serialization; each property reads and writes one private backing field. The
 * constructors pre-create nested Category, Period, Cycle, FormulaType or Profile objects, so those
 * members start out non-null on a freshly built instance. The one property with logic,
 * Computation.iCODE6, stores its number as text and parses it back on read, falling back to 2 when
 * nothing usable is stored.
 */
using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    /// <summary>
    /// One type carries several groups of members: code and description columns, mapping columns,
    /// table and column names, search and sort settings, and a set of IsUpdate flags. Unset members
    /// keep their defaults: strings are string.Empty, numbers are zero and flags are false. Two
    /// fields differ: _Selected starts as null and m_sortBy starts as "CODE".
    /// </summary>
    [DataContract]
    public class Code
    {
        /// <summary>
        /// IsActive is an int here, as it is in CodeItem, not a bool, so any integer is stored as
        /// given. Nothing in this class maps it to true or false.
        /// </summary>
        private int m_IsActive = 0;
        private int m_ID = 0;
        private Category m_Category;
        private Period m_period;
        private Cycle m_Cycle;
        /// <summary>
        /// This integer is kept apart from the string MAPCODE and MAPCODE2. Nothing here keeps them
        /// in step, so setting one leaves the others unchanged.
        /// </summary>
        private int m_code_Mapcode = 0;
        /// <summary>
        /// This field has no initializer, so Selected returns null rather than string.Empty until
        /// it is assigned. Test for null before calling string methods on it.
        /// </summary>
        private string _Selected;



        /// <summary>
        /// Creates the three nested objects so that members such as Period and Cycle can be reached
        /// on a new instance without a null check. DataContractSerializer does not run constructors
        /// or field initializers when it builds an instance. In that case, members missing from the
        /// incoming data come back null or zero instead of these defaults.
        /// </summary>
        public Code()
        {
            this.m_Category = new Category();
            this.m_period = new Period();
            this.m_Cycle = new Cycle();
        }
        /// <summary>
        /// These field initializers run before the constructor body even though they appear after
        /// it in the source, so every default below is already set when the constructor runs.
        /// </summary>
        private double m_MVC = 0;
        private string m_Value = string.Empty;
        private string m_ApyMsg = string.Empty;
        private string m_N1Claim = string.Empty;
        private string m_Description = string.Empty;
        private string m_GroupCode = string.Empty ;
        private string m_CodeComplete1 = string.Empty;
        private string m_CodeComplete2 = string.Empty;
        private bool m_IsDuplicate = false;
        private string _sColumnName = string.Empty;
        private string _sColumnName2 = string.Empty;
        private string _sTblName = string.Empty;
        private bool bIsSearch = false;
        private string _SearchBy = string.Empty;
        private string m_MAPCODE = string.Empty;
        private string m_MAPFIELD = string.Empty;
        private string m_COMPANY_CODE = string.Empty; 
        private string m_ALLOW_CODE = string.Empty;
        private int m_TimeKeeper = 0;
        private string m_CustomizedCompany = String.Empty;
        /// <summary>
        /// This is the only string field with a non-empty default, so SORTBY already returns "CODE"
        /// on a new instance.
        /// </summary>
        private string m_sortBy = "CODE";
        private Boolean m_IsUpdateMapCode = false;
        private Boolean m_IsUpdateTwoMapCode = false;
        private Boolean m_IsUpdateMapCodeESS = false;
        /// <summary>
        /// This name differs from m_period only by letter case. This string is exposed as
        /// PeriodFor, while m_period holds the Period object behind the Period property. C# treats
        /// them as two separate fields, so an edit must pick the right one.
        /// </summary>
        private string m_Period = string.Empty;

        private string m_Email = string.Empty;
        private string m_DepRtpPwd = string.Empty;
        private string m_mapCodeExtra1 = string.Empty;
        private string m_MAPCODE2 = string.Empty;
        private string m_ETT = string.Empty;
        private string _MapType = string.Empty;
        private string _MapFor = string.Empty;
        /// <summary>
        /// The IsUpdate flags are independent booleans that default to false. This class does not
        /// make them exclusive, so combinations such as IsUpdateMapCode and IsUpdateTwoMapCode both
        /// being true can be represented.
        /// </summary>
        [DataMember]
        public bool IsUpdateMapCodeESS
        {
            get { return m_IsUpdateMapCodeESS; }
            set { m_IsUpdateMapCodeESS = value; }
        }
        [DataMember]
        public bool IsUpdateMapCode
        {
            get { return m_IsUpdateMapCode; }
            set { m_IsUpdateMapCode = value; }
        }
        [DataMember]
        public bool IsUpdateTwoMapCode
        {
            get { return m_IsUpdateTwoMapCode; }
            set { m_IsUpdateTwoMapCode = value; }
        }
        [DataMember]
        public double MVC
        {
            get { return this.m_MVC; }
            set { this.m_MVC = value; }
        }
        [DataMember]
        public string SORTBY
        {
            get { return this.m_sortBy; }
            set { this.m_sortBy = value; }
        }
        [DataMember]
        public string ALLOW_CODE
        {
            get { return this.m_ALLOW_CODE; }
            set { this.m_ALLOW_CODE = value; }
        }
        [DataMember]
        public string Email
        {
            get { return this.m_Email; }
            set { this.m_Email = value; }
        }
        /// <summary>
        /// The property is named DepRptPwd but its backing field is spelled m_DepRtpPwd, so search
        /// by both names when tracing it.
        /// </summary>
        [DataMember]
        public string DepRptPwd
        {
            get { return this.m_DepRtpPwd; }
            set { this.m_DepRtpPwd = value; }
        }
        [DataMember]
        public string ETT
        {
            get { return this.m_ETT; }
            set { this.m_ETT = value; }
        }
        [DataMember]
        public string MapType
        {
            get { return this._MapType; }
            set { this._MapType = value; }
        }
        [DataMember]
        public string MapFor
        {
            get { return this._MapFor; }
            set { this._MapFor = value; }
        }
        /// <summary>
        /// This flag is declared next to its property rather than with the other IsUpdate flags. It
        /// defaults to false like them.
        /// </summary>
        private Boolean m_IsUpdateWithCompanyCode = false;
        [DataMember]
        public bool IsUpdateWithCompanyCode
        {
            get { return m_IsUpdateWithCompanyCode; }
            set { m_IsUpdateWithCompanyCode = value; }
        }

        [DataMember]
        public string COMPANY_CODE
        {
            get { return this.m_COMPANY_CODE; }
            set { this.m_COMPANY_CODE = value; }
        }

        /// <summary>
        /// MAPCODE, MAPCODE2 and MapCodeExtra1 are separate strings. Assigning one does not copy
        /// into another.
        /// </summary>
        [DataMember]
        public string MAPCODE
        {
            get { return this.m_MAPCODE; }
            set { this.m_MAPCODE = value; }
        }
        [DataMember]
        public string MAPCODE2
        {
            get { return this.m_MAPCODE2; }
            set { this.m_MAPCODE2 = value; }
        }

        [DataMember]
        public int code_Mapcode
        {
            get { return this.m_code_Mapcode; }
            set { this.m_code_Mapcode = value; }
        }

        [DataMember]
        public string MAPFIELD
        {
            get { return this.m_MAPFIELD; }
            set { this.m_MAPFIELD = value; }
        }

        /// <summary>
        /// The setter accepts null, which replaces the instance the constructor created. Code that
        /// reads Period afterwards sees null.
        /// </summary>
        [DataMember]
        public Period Period
        {
            get { return this.m_period; }
            set { this.m_period = value; }
        }
        [DataMember]
        public Cycle Cycle
        {
            get { return this.m_Cycle; }
            set { this.m_Cycle = value; }
        }

        /// <summary>
        /// sColumnName, sColumnName2 and sTblName are stored exactly as assigned, with no checks
        /// here on their content or length.
        /// </summary>
        [DataMember]
        public string sColumnName
        {
            get { return _sColumnName; }
            set { _sColumnName = value; }
        }
        [DataMember]
        public string sColumnName2
        {
            get { return _sColumnName2; }
            set { _sColumnName2 = value; }
        }
        [DataMember]
        public string sTblName
        {
            get { return _sTblName; }
            set { _sTblName = value; }
        }

        [DataMember]
        public bool IsDuplicate
        {
            get { return this.m_IsDuplicate; }
            set { this.m_IsDuplicate = value; }
        }
        [DataMember]
        public int IsActive
        {
            get { return this.m_IsActive; }
            set { this.m_IsActive = value; }
        }
        /// <summary>
        /// CodeComplete1 and CodeComplete2 are independent strings that default to string.Empty.
        /// </summary>
        [DataMember]
        public string CodeComplete1
        {
            get
            {
                return this.m_CodeComplete1;
            }
            set
            {
                m_CodeComplete1 = value;
            }
        }
        [DataMember]
        public string CodeComplete2
        {
            get
            {
                return this.m_CodeComplete2;
            }
            set
            {
                m_CodeComplete2 = value;
            }
        }
        [DataMember]
        public string ApyMsg
        {
            get { return m_ApyMsg; }
            set { m_ApyMsg = value; }
        }
        [DataMember]
        public string N1Claim
        {
            get { return m_N1Claim; }
            set { m_N1Claim = value; }
        }
        [DataMember]
        public string MapCodeExtra1
        {
            get { return m_mapCodeExtra1; }
            set { m_mapCodeExtra1 = value; }
        }
        /// <summary>
        /// ID defaults to 0, so a new instance cannot be told apart from one whose ID was set to 0.
        /// </summary>
        [DataMember]
        public int ID
        {
            get { return this.m_ID; }
            set { this.m_ID = value; }
        }
        [DataMember]
        public string GroupCode
        {
            get
            {
                return this.m_GroupCode;
            }
            set
            {
                m_GroupCode = value;
            }
        }
        [DataMember]
        public string Description
        {
            get
            {
                return this.m_Description;
            }
            set
            {
                m_Description = value;
            }
        }
        /// <summary>
        /// Value is separate from CODE, and Description is separate from DESC. Each pair uses
        /// different backing fields, so filling one member leaves its counterpart empty.
        /// </summary>
        [DataMember]
        public string Value
        {
            get
            {
                return this.m_Value;
            }
            set
            {
                this.m_Value = value;
            }
        }
        /// <summary>
        /// This holds the Category object created in the constructor until it is replaced.
        /// Assigning null here leaves Category null.
        /// </summary>
        [DataMember]
        public Category Category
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
        /// <summary>
        /// TimeKeeper is an int that defaults to 0, and any integer is stored unchanged.
        /// </summary>
        [DataMember]
        public int TimeKeeper
        {
            get
            {
                return this.m_TimeKeeper;
            }
            set
            {
                this.m_TimeKeeper = value;
            }
        }
        [DataMember]
        public string CustomizedCompany
        {
            get
            {
                return this.m_CustomizedCompany;
            }
            set
            {
                this.m_CustomizedCompany = value;
            }
        }

        #region  Used In Local HRM 
        private double _TIER1 = 0;
        private double _TIER2 = 0;
        private string _CAT = string.Empty;
        /// <summary>
        /// TIER1 and TIER2 are independent doubles that default to 0. No ordering between them is
        /// enforced.
        /// </summary>
        [DataMember]
        public double TIER1
        {
            get
            {
                return this._TIER1;
            }
            set
            {
                this._TIER1 = value;
            }
        }
        [DataMember]
        public double TIER2
        {
            get
            {
                return this._TIER2;
            }
            set
            {
                this._TIER2 = value;
            }
        }
        [DataMember]
        public string CAT
        {
            get
            {
                return this._CAT;
            }
            set
            {
                this._CAT = value;
            }
        }
        /// <summary>
        /// This property is backed by m_CODE, which is declared further down the region. C# allows
        /// a field to be used before the point where it is declared in the class.
        /// </summary>
        [DataMember]
        public string CODE
        {
            get
            {
                return this.m_CODE;
            }
            set
            {
                this.m_CODE = value;
            }
        }

        [DataMember]
        public string DESC
        {
            get
            {
                return this.m_DESC;
            }
            set
            {
                this.m_DESC = value;
            }
        }
        /// <summary>
        /// IS_XMONTH is a plain bool that defaults to false.
        /// </summary>
        [DataMember]
        public bool IS_XMONTH
        {
            get { return this.m_IS_XMONTH; }
            set { this.m_IS_XMONTH = value; }
        }
        [DataMember]
        public string PAYGROUP
        {
            get { return this.m_PAYGROUP; }
            set { this.m_PAYGROUP = value; }
        }
        /// <summary>
        /// MINSAL and MAXSAL are stored independently. Nothing here enforces MINSAL &lt;= MAXSAL,
        /// so a pair such as 5000 and 3000 is kept as given.
        /// </summary>
        [DataMember]
        public double MINSAL
        {
            get { return this.m_MINSAL; }
            set { this.m_MINSAL = value; }
        }
        [DataMember]
        public double MAXSAL
        {
            get { return this.m_MAXSAL; }
            set { this.m_MAXSAL = value; }
        }
        private string m_CODE = string.Empty;
        private string m_DESC = string.Empty;
        private bool m_IS_XMONTH = false;
        private string m_PAYGROUP = string.Empty;
        private double m_MINSAL = 0;
        private double m_MAXSAL = 0;
        /// <summary>
        /// This field backs IsProfileDelete and defaults to false.
        /// </summary>
        private bool bIsProfileDelete = false;
        [DataMember]
        public bool IsProfileDelete
        {
            get { return this.bIsProfileDelete; }
            set { this.bIsProfileDelete =value; }
        } 
        /// <summary>
        /// IsSearch and SearchBy are set independently, so SearchBy can hold text while IsSearch is
        /// false.
        /// </summary>
        [DataMember]
        public bool IsSearch
        {
            get { return this.bIsSearch; }
            set { this.bIsSearch=value; }
        }
        [DataMember]
        public string SearchBy
        {
            get { return this._SearchBy; }
            set { this._SearchBy = value; }
        }
        /// <summary>
        /// These three flags default to false and are not tied to one another or to the IsUpdate
        /// flags declared earlier.
        /// </summary>
        private bool _IsUpdatePaygroup = false;
        private bool _IsUpdateSal = false;
        private bool _IsUpdateLORREVEXTier = false;
        [DataMember]
        public bool IsUpdatePaygroup
        {
            get { return this._IsUpdatePaygroup; }
            set { this._IsUpdatePaygroup = value; }
        }
        [DataMember]
        public bool IsUpdateSal
        {
            get { return this._IsUpdateSal; }
            set { this._IsUpdateSal = value; }
        }
        [DataMember]
        public bool IsUpdateLORREVEXTier
        {
            get { return this._IsUpdateLORREVEXTier; }
            set { this._IsUpdateLORREVEXTier = value; }
        }
        /// <summary>
        /// METHOD is backed by _Method and defaults to string.Empty.
        /// </summary>
        private string _Method = string.Empty;
        [DataMember]
        public string METHOD
        {
            get { return this._Method; }
            set { this._Method=value; }
        }
        #endregion

        #region  Used InTaxBordate
        /// <summary>
        /// This region's fields are strings that default to string.Empty, apart from two ints that
        /// default to 0.
        /// </summary>
        private string _SOCSO_CODE = string.Empty;
        private string _COUNTRY_ALPHA2 = string.Empty;
        private string _COUNTRY_ALPHA3 = string.Empty;
        private string _DIALING_CODE = string.Empty;
        private string _COUNTRY = string.Empty;
        /// <summary>
        /// Start and End are independent ints that both default to 0. This class does not check
        /// that Start is not greater than End.
        /// </summary>
        private int _Start = 0;
        private int _End = 0;
        private string _BMDESC = string.Empty;
        [DataMember]
        public string SOCSO_CODE
        {
            get { return this._SOCSO_CODE; }
            set { this._SOCSO_CODE = value; }
        }
        [DataMember]
        public string COUNTRY_ALPHA2
        {
            get { return this._COUNTRY_ALPHA2; }
            set { this._COUNTRY_ALPHA2 = value; }
        }
        [DataMember]
        public string COUNTRY_ALPHA3
        {
            get { return this._COUNTRY_ALPHA3; }
            set { this._COUNTRY_ALPHA3 = value; }
        }
        [DataMember]
        public string DIALING_CODE
        {
            get { return this._DIALING_CODE; }
            set { this._DIALING_CODE = value; }
        }
        [DataMember]
        public string COUNTRY
        {
            get { return this._COUNTRY; }
            set { this._COUNTRY = value; }
        }
        [DataMember]
        public int Start
        {
            get { return this._Start; }
            set { this._Start = value; }
        }
        [DataMember]
        public int End
        {
            get { return this._End; }
            set { this._End = value; }
        }
        [DataMember]
        public string BMDESC
        {
            get { return this._BMDESC; }
            set { this._BMDESC = value; }
        }
        #endregion
        /// <summary>
        /// PeriodFor reads and writes the string m_Period, not the Period object exposed by the
        /// Period property.
        /// </summary>
        [DataMember]
        public string PeriodFor
        {
            get { return this.m_Period; }
            set { this.m_Period = value; }
        }

        /// <summary>
        /// Selected returns null on a new instance because _Selected has no initializer.
        /// </summary>
        [DataMember]
        public string Selected
        {
            get { return this._Selected; }
            set { this._Selected = value; }
        }
    }


    /// <summary>
    /// A flat counterpart of Code that uses only strings and an int. Its Category and Period are
    /// plain strings, not the Category and Period objects that Code holds, and this class defines
    /// no conversion between the two.
    /// </summary>
    [DataContract]
    public class CodeItem
    {
        /// <summary>
        /// This constructor body is empty, so every default comes from the field initializers that
        /// follow.
        /// </summary>
        public CodeItem()
        {

        }

        private string _Category = string.Empty;
        private string _Code = string.Empty;
        private string _CompanyCode = string.Empty;
        private string _Period = string.Empty;

         [DataMember]
        public string Category
        {
            get { return this._Category; }
            set { this._Category = value; }
        }

         [DataMember]
         public string Code
         {
             get { return this._Code; }
             set { this._Code = value; }
         }

         [DataMember]
         public string CompanyCode
         {
             get { return this._CompanyCode; }
             set { this._CompanyCode = value; }
         }
         [DataMember]
         public string Period
         {
             get { return this._Period; }
             set { this._Period = value; }
         }


         /// <summary>
         /// IsActive is an int with default 0, matching the type used by Code.IsActive.
         /// </summary>
         private int _IsActive = 0;

         [DataMember]
         public int IsActive
         {
             get { return this._IsActive; }
             set { this._IsActive = value; }
         }
    }
    /// <summary>
    /// An item made of three strings. DESC_CODE reads and writes the field _Code_Desc, so the
    /// data-member name, which defaults to the property name, and the field name list the same
    /// words in opposite order.
    /// </summary>
    [DataContract]
    public class CodeAndDescItem
    {
        public CodeAndDescItem()
        { }
        private string _CODE=string.Empty;
        private string _Code_Desc = string.Empty;
        private string _Category = string.Empty;
        [DataMember]
        public string CODE
        {
            get { return this._CODE; }
            set { this._CODE = value; }
        }

        [DataMember]
        public string DESC_CODE
        {
            get { return this._Code_Desc; }
            set { this._Code_Desc = value; }
        }

        [DataMember]
        public string CATEGORY
        {
            get { return this._Category; }
            set { this._Category = value; }
        }
    }
    /// <summary>
    /// Amount is a decimal, whereas Code and Computation use double. Values such as 0.1 are
    /// therefore stored exactly rather than as the nearest binary fraction.
    /// </summary>
    [DataContract]
    public class SalaryScale
    {
        private Period m_period;
        private Cycle m_cycle;
        /// <summary>
        /// NYear is a string, so no numeric range is enforced, and string.Empty is its unset value.
        /// </summary>
        private string m_NYear = string.Empty;
        private string m_Code = string.Empty;
        private int m_Step = 0;
        /// <summary>
        /// The cast turns the double literal 0.0 into decimal zero, the same value as 0m.
        /// </summary>
        private Decimal m_Amount = (Decimal)0.0;
        private int m_ID = 0;

        /// <summary>
        /// Constructor.
        /// </summary>
        public SalaryScale()
        {
            // Pre-creates Period and Cycle so that a new SalaryScale exposes both as non-null.
            this.m_period = new Period();
            this.m_cycle = new Cycle();
        }

        [DataMember]
        public Period Period
        {
            get { return this.m_period; }
            set { this.m_period = value; }
        }

        [DataMember]
        public Cycle Cycle
        {
            get { return this.m_cycle; }
            set { this.m_cycle = value; }
        }

        [DataMember]
        public string NYear
        {
            get { return this.m_NYear; }
            set { this.m_NYear = value; }
        }

        [DataMember]
        public string Code
        {
            get { return this.m_Code; }
            set { this.m_Code = value; }
        }

        [DataMember]
        public int Step
        {
            get { return this.m_Step; }
            set { this.m_Step = value; }
        }

        [DataMember]
        public Decimal Amount
        {
            get { return this.m_Amount; }
            set { this.m_Amount = value; }
        }

        [DataMember]
        public int ID
        {
            get { return this.m_ID; }
            set { this.m_ID = value; }
        }
    }

    /// <summary>
    /// Numeric settings are doubles that default to 0 and accept any double, including negative
    /// values and NaN. Only iCODE6 converts its value.
    /// </summary>
    [DataContract]
    public class Computation
    {
        private Period m_PERIOD;
        private Cycle m_CYCLE;
        /// <summary>
        /// FORMULATYPE is an object created in the constructor. It is separate from the int
        /// IFORMULA, and setting one does not change the other.
        /// </summary>
        private FormulaType m_FORMULATYPE;
        /// <summary>
        /// Boolean is the .NET name for C#'s bool, so this field behaves exactly like the bool
        /// flags elsewhere in the file.
        /// </summary>
        private Boolean m_CMTH = false;
        private double m_LASTMTHNDAYS = 0;
        private double m_EFFECTIVEBASESALARY = 0;
        private double m_BASESALARY = 0;
        private double m_HRSWORKPERDAY = 0;
        private double m_WKDAYVALUE = 0;
        private double m_NWKMONTH = 0;
        private double m_WORKDAYFHALF = 0;
        private double m_WORKDAYSHALF = 0;
        private double m_NLMTHDAY = 0;
        private double m_DAYWORKPERWEEK = 0;
        private double m_HRSWORKPERYEAR = 0;
        private int m_IFORMULA = 0;
        private string m_PROFILECODE = string.Empty;
        private string m_PAY_TYPE = string.Empty;
        private string m_CTYPE = string.Empty;
        private string m_ETYPE = string.Empty;
        private double m_ALLOWANCESUBNPL = 0;
        private double m_MONTHPERYEAR = 0;
        private double m_DAYS_PER_USER = 0;


        /// <summary>
        /// Constructor.
        /// </summary>
        public Computation()
        {
            // Creates PERIOD, CYCLE and FORMULATYPE so that a new Computation exposes all three as
            // non-null.
            this.m_PERIOD = new Period();
            this.m_CYCLE = new Cycle();
            this.m_FORMULATYPE = new FormulaType();
        }

        [DataMember]
        public bool CMTH
        {
            get { return this.m_CMTH; }
            set { this.m_CMTH = value; }
        }

        [DataMember]
        public double LASTMTHNDAYS
        {
            get { return this.m_LASTMTHNDAYS; }
            set { this.m_LASTMTHNDAYS = value; }
        }

        [DataMember]
        public double EFFECTIVEBASESALARY
        {
            get { return this.m_EFFECTIVEBASESALARY; }
            set { this.m_EFFECTIVEBASESALARY = value; }
        }

        [DataMember]
        public double BASESALARY
        {
            get { return this.m_BASESALARY; }
            set { this.m_BASESALARY = value; }
        }

        [DataMember]
        public double HRSWORKPERDAY
        {
            get { return this.m_HRSWORKPERDAY; }
            set { this.m_HRSWORKPERDAY = value; }
        }

        [DataMember]
        public double WKDAYVALUE
        {
            get { return this.m_WKDAYVALUE; }
            set { this.m_WKDAYVALUE = value; }
        }

        [DataMember]
        public double NWKMONTH
        {
            get { return this.m_NWKMONTH; }
            set { this.m_NWKMONTH = value; }
        }

        [DataMember]
        public double WORKDAYFHALF
        {
            get { return this.m_WORKDAYFHALF; }
            set { this.m_WORKDAYFHALF = value; }
        }

        [DataMember]
        public double WORKDAYSHALF
        {
            get { return this.m_WORKDAYSHALF; }
            set { this.m_WORKDAYSHALF = value; }
        }

        [DataMember]
        public double NLMTHDAY
        {
            get { return this.m_NLMTHDAY; }
            set { this.m_NLMTHDAY = value; }
        }

        [DataMember]
        public double DAYWORKPERWEEK
        {
            get { return this.m_DAYWORKPERWEEK; }
            set { this.m_DAYWORKPERWEEK = value; }
        }

        [DataMember]
        public double HRSWORKPERYEAR
        {
            get { return this.m_HRSWORKPERYEAR; }
            set { this.m_HRSWORKPERYEAR = value; }
        }

        [DataMember]
        public int IFORMULA
        {
            get { return this.m_IFORMULA; }
            set { this.m_IFORMULA = value; }
        }

        [DataMember]
        public string PROFILECODE
        {
            get { return this.m_PROFILECODE; }
            set { this.m_PROFILECODE = value; }
        }

        [DataMember]
        public string PAY_TYPE
        {
            get { return this.m_PAY_TYPE; }
            set { this.m_PAY_TYPE = value; }
        }

        [DataMember]
        public Period PERIOD
        {
            get { return this.m_PERIOD; }
            set { this.m_PERIOD = value; }
        }

        [DataMember]
        public Cycle CYCLE
        {
            get { return this.m_CYCLE; }
            set { this.m_CYCLE = value; }
        }

        [DataMember]
        public FormulaType FORMULATYPE
        {
            get { return this.m_FORMULATYPE; }
            set { this.m_FORMULATYPE = value; }
        }

        [DataMember]
        public string CTYPE
        {
            get { return this.m_CTYPE; }
            set { this.m_CTYPE = value; }
        }

        [DataMember]
        public string ETYPE
        {
            get { return this.m_ETYPE; }
            set { this.m_ETYPE = value; }
        }

        [DataMember]
        public double ALLOWANCESUBNPL
        {
            get { return this.m_ALLOWANCESUBNPL; }
            set { this.m_ALLOWANCESUBNPL = value; }
        }
        [DataMember]
        public double MONTHPERYEAR
        {
            get { return this.m_MONTHPERYEAR; }
            set { this.m_MONTHPERYEAR = value; }
        }
        [DataMember]
        public double DAYS_PER_USER
        {
            get { return this.m_DAYS_PER_USER; }
            set { this.m_DAYS_PER_USER = value; }
        }
        /// <summary>
        /// Starts as "", so iCODE6 reports 2 until it is assigned. The setter is the only writer of
        /// this field, and it stores the text of an int.
        /// </summary>
        private string _CODE6 = "";
        /// <summary>
        /// This property is exposed as an int but stored in _CODE6 as a string. Each read parses
        /// that string again.
        /// </summary>
        [DataMember]
        public int iCODE6
        {
            get
            {
                // Null or whitespace-only text falls through to the default of 2. That covers the
                // initial "" and a null field left when an instance is built without running
                // initializers.
                if (this._CODE6 != null && this._CODE6.Trim() != "")
                {
                    try
                    {
                        // Parses the stored text. Because the setter writes value.ToString(),
                        // setting -7 stores "-7" and a read returns -7. A stored 0 returns 0, not
                        // the default 2, because "0" is not blank.
                        return Convert.ToInt32(this._CODE6);
                    }
                    catch (Exception ex)
                    {
                        // A parse failure, a FormatException for non-numeric text or an
                        // OverflowException outside the Int32 range, is rethrown as a plain
                        // Exception. The new exception's message includes the original message,
                        // but the original exception is not attached as its InnerException.
                        throw new Exception("CODE6 variable data error. Computation.cs(ln:188). " + ex.Message);
                    }
                }
                // Returned for null or blank text only. Any parsed value, including 0, is returned
                // as is.
                return 2;
            }
            set
            {
                // Stores the number as text so that the getter can parse it back. Setting 2
                // explicitly gives the same read result as never setting the property.
                this._CODE6 = value.ToString();
            }
        }
    }

    /// <summary>
    /// Date is a DateTime value type, so an unset instance reports DateTime.MinValue rather than
    /// null. Code starts as null because these auto-properties have no initializer.
    /// </summary>
    [DataContract]
    public class BankExport
    {
        public BankExport()
        {
            // Only Profile is pre-created. Assigning null later through the public setter leaves
            // it null.
            this.Profile = new Profile();
        }
        [DataMember]
        public Profile Profile { get; set; }

        [DataMember]
        public DateTime Date { get; set; }

        [DataMember]
        public string Code { get; set; }
    }
}
