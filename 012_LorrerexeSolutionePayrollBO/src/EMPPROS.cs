/*
 * Declares three serializable data-transfer classes that hold employee record values: salary
 * amounts, review and effective dates, organisational codes and a few flags. None of them has any
 * behaviour beyond get/set properties over private fields. All computing, checking and storing of
 * these values is done by the code that fills and reads them. The classes are marked DataContract,
 * so DataContractSerializer writes only the members tagged DataMember, keyed by property name.
 * EMPPROS_OBJ is the wide record, EMPPROS_KEY repeats a subset of its names with some different
 * types and spellings, and EMPMISC_OBJ has its own small set of fields.
 */
using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
	/// <summary>
	/// Wide record of one employee entry, with current fields and OLD_ fields side by side. The
	/// field initializers give empty strings, zeros and DateTime.MinValue. DataContractSerializer
	/// creates instances without running constructors or initializers, so after deserialization a
	/// string member missing from the payload is null rather than string.Empty. Code comparing
	/// these strings with string.Empty should allow for both.
	/// </summary>
	[DataContract]
	public class EMPPROS_OBJ
	{
		/// <summary>
		/// Empty constructor: the defaults come only from the field initializers below, which run
		/// when code calls new but not when the serializer creates the object.
		/// </summary>
		public EMPPROS_OBJ()
		{
		}
		/// <summary>
		/// Unlike the other string fields, these two have no initializer, so CUSTOM1 and CUSTOM2
		/// read as null on a new instance, not as an empty string.
		/// </summary>
		string m_CUSTOM1;
		string m_CUSTOM2;
		private string _CustomizeCompany = string.Empty;
		/// <summary>
		/// Int fields such as this one and TER_ID start at 0, so a stored 0 cannot be told apart
		/// from a value never set.
		/// </summary>
		private int _CAREERID = 0;
		private string _EMP_NO = string.Empty;
		private string _CODE = string.Empty;
		/// <summary>
		/// Every DateTime field starts at DateTime.MinValue, which equals default(DateTime), so a
		/// date that was never filled reads as MinValue. A real date of 1 January 0001 would look
		/// the same, and the default's Kind is Unspecified.
		/// </summary>
		private DateTime _INCRE_REVIEW_DATE = DateTime.MinValue;
		private DateTime _NEXT_INCR_DATE = DateTime.MinValue;
		private DateTime _PROGRESSION_DATE = DateTime.MinValue;
		private DateTime _PAY_EFFECTIVE_DATE = DateTime.MinValue;
		private DateTime _CREATION_DATE = DateTime.MinValue;
		private DateTime _LASTUPDATEDATE = DateTime.MinValue;
		/// <summary>
		/// Amounts and rates in this block are double, so sums can carry binary rounding error: 0.1
		/// + 0.2 gives 0.30000000000000004. Round before storing or comparing for equality.
		/// </summary>
		private double _PERCENTAMT = 0.0;
		private string _SALARY_SCALE = string.Empty;
		/// <summary>
		/// IS_DELETE is a string, not a bool, so its meaning depends on the text values that
		/// callers agree on.
		/// </summary>
		private string _IS_DELETE = string.Empty;
		private string _COMPANYCODE = string.Empty;
		private string _CLASSIFICATION_CODE = string.Empty;
		private string _PAY_GROUP = string.Empty;
		/// <summary>
		/// NVC, NVCACCUM, NVCPERCENT, NVCMAX and AIPERCENT are independent doubles. No member here
		/// caps NVCACCUM at NVCMAX or derives one value from another, so any such rule must be
		/// applied by the caller.
		/// </summary>
		private double _NVC = 0.0;
		private double _NVCACCUM = 0.0;
		private double _NVCPERCENT = 0.0;
		private double _AIPERCENT = 0.0;
		private double _ANNUALINC = 0.0;
		private double _NVCMAX = 0.0;
		/// <summary>
		/// OLD_SALARY, INCREMENT_AMT and NEW_SALARY are stored separately, and nothing keeps
		/// NEW_SALARY equal to OLD_SALARY + INCREMENT_AMT. Code that changes one of them must set
		/// the others itself.
		/// </summary>
		private double _OLD_SALARY = 0.0;
		private double _INCREMENT_AMT = 0.0;
		private double _NEW_SALARY = 0.0;
		private string _PERIOD = string.Empty;
		private string _PERIOD2 = string.Empty;
		private string _EMPSTATUS = string.Empty;
		private string _COSTCENTRE = string.Empty;
		private string _CATEGORY = string.Empty;
		private string _COMPANY = string.Empty;
		private string _DEPARTMENT = string.Empty;
		private string _OCCUPATION = string.Empty;
		private string _SECTION = string.Empty;
		private string _DIVISION = string.Empty;
		private string _GRADE = string.Empty;
		private string _JOBGRADE = string.Empty;
		private double _GROSSWAGE = 0.0;
		private double _AGE = 0.0;
		private DateTime _END_DATE = DateTime.MinValue;
		/// <summary>
		/// This is the only field with a non-empty default, so a new instance reports SINGAPORE
		/// until COUNTRY is set. A deserialized instance whose payload lacks the member gets null
		/// instead.
		/// </summary>
		private string _COUNTRY = "SINGAPORE";
		/// <summary>
		/// Bool fields here and below start false, so an unset flag and an explicit false look the
		/// same.
		/// </summary>
		private bool _IS_HIDE_WAGE = false;
		/// <summary>
		/// Twelve numbered extra salary slots, each with its own property and no indexer, so code
		/// that loops over them has to name all twelve.
		/// </summary>
		private double _EXTRA_SALARY1 = 0.0;
		private double _EXTRA_SALARY2 = 0.0;
		private double _EXTRA_SALARY3 = 0.0;
		private double _EXTRA_SALARY4 = 0.0;
		private double _EXTRA_SALARY5 = 0.0;
		private double _EXTRA_SALARY6 = 0.0;
		private double _EXTRA_SALARY7 = 0.0;
		private double _EXTRA_SALARY8 = 0.0;
		private double _EXTRA_SALARY9 = 0.0;
		private double _EXTRA_SALARY10 = 0.0;
		private double _EXTRA_SALARY11 = 0.0;
		private double _EXTRA_SALARY12 = 0.0;
		private bool _IS_TORMENEX_APPLICATION = false;
		private string _SALTYPE = string.Empty;
		private string _REASONS = string.Empty;
		private string _REMARKS = string.Empty;
		/// <summary>
		/// Length of service is split over two doubles, years and months, and nothing here
		/// normalises them. For example, 18 months could arrive as 1 and 6 or as 0 and 18.
		/// </summary>
		private double _LEN_OF_SVS_YRS = 0.0;
		private double _LEN_OF_SVS_MTH = 0.0;
		/// <summary>
		/// These OLD_ fields sit beside the current fields of similar name, so one object can carry
		/// both values. Some spellings differ, for example OLD_COST_CENTRE against COSTCENTRE, so
		/// code mapping them by name must list each pair.
		/// </summary>
		private string _OLD_CATEGORY = string.Empty;
		private string _OLD_DEPARTMENT = string.Empty;
		private string _OLD_COMPANY = string.Empty;
		private string _OLD_SECTION = string.Empty;
		private string _OLD_COST_CENTRE = string.Empty;
		private string _OLD_PROGRESSION = string.Empty;
		private string _OLD_SCALE = string.Empty;
		private string _OLD_OCCUPATION = string.Empty;
		private string _OLD_JOBGRADE = string.Empty;
		private string _OLD_GRADE = string.Empty;
		private string _OLD_DIVISION = string.Empty;
		private DateTime _EFFECTIVE_DATE = DateTime.MinValue;
		private DateTime _PAYMENT_DATE = DateTime.MinValue;
		private DateTime _REJOIN_CREATION_DATE = DateTime.MinValue;
		private DateTime _NEWHIRE_CREATION_DATE = DateTime.MinValue;
		private DateTime _RESIGN_CREATION_DATE = DateTime.MinValue;
		private bool _IS_LAST_RECORD = false;
		private bool _IS_CHANGE_COMPANY = false;
		private string _EXCLUDE_COL = string.Empty;
		private string _LOCATION = string.Empty;
		private string _BRANCH = string.Empty;
		/// <summary>
		/// These fields use an m_ prefix instead of an underscore. The prefix has no effect on
		/// serialization, which goes by the property names.
		/// </summary>
		private string m_EmploymentType = string.Empty;
		private string m_WorkGroup = string.Empty;
		private string m_Scheme = string.Empty;
		/// <summary>
		/// From here on, money amounts use decimal rather than double. Mixing them with the double
		/// fields above needs an explicit cast such as (decimal)OLD_SALARY, which throws
		/// OverflowException for NaN or infinity.
		/// </summary>
		private decimal m_ComputedAmount = 0;
		private int _TER_ID = 0;
		/// <summary>
		/// FTE_ amounts and hours are decimal and start at 0. Dividing by FTE_FT_HR or FTE_PT_HR
		/// while it is still 0 throws DivideByZeroException, whereas double division would give
		/// infinity.
		/// </summary>
		private decimal _FTE_NEW_SAL = 0.0M;
		private decimal _FTE_OLD_SAL = 0.0M;
		private decimal _FTE_INC_AMT = 0.0M;
		private string _FTE_INC_TYPE = string.Empty;
		private string _FTE_EMP_TYPE = string.Empty;
		private decimal _FTE_FT_HR = 0.0M;
		private decimal _FTE_PT_HR = 0.0M;
		private string _SUPERVISOR_CODE = string.Empty;
		private decimal m_RefSalary = 0.0M;
		private string _JOBLEVEL = string.Empty;

		[DataMember]
		public string CustomizeCompany
		{
			set { _CustomizeCompany = value; }
			get { return _CustomizeCompany; }
		}
		[DataMember]
		public int CAREERID
		{
			get { return _CAREERID; }
			set { _CAREERID = value; }
		}
		[DataMember]
		public string EMP_NO
		{
			get { return _EMP_NO; }
			set { _EMP_NO = value; }
		}
		[DataMember]
		public string CODE
		{
			get { return _CODE; }
			set { _CODE = value; }
		}
		[DataMember]
		public System.DateTime INCRE_REVIEW_DATE
		{
			get { return _INCRE_REVIEW_DATE; }
			set { _INCRE_REVIEW_DATE = value; }
		}
		[DataMember]
		public System.DateTime NEXT_INCR_DATE
		{
			get { return _NEXT_INCR_DATE; }
			set { _NEXT_INCR_DATE = value; }
		}
		[DataMember]
		public System.DateTime PROGRESSION_DATE
		{
			get { return _PROGRESSION_DATE; }
			set { _PROGRESSION_DATE = value; }
		}
		[DataMember]
		public System.DateTime PAY_EFFECTIVE_DATE
		{
			get { return _PAY_EFFECTIVE_DATE; }
			set { _PAY_EFFECTIVE_DATE = value; }
		}
		[DataMember]
		public System.DateTime CREATION_DATE
		{
			get { return _CREATION_DATE; }
			set { _CREATION_DATE = value; }
		}
		[DataMember]
		public System.DateTime LASTUPDATEDATE
		{
			get { return _LASTUPDATEDATE; }
			set { _LASTUPDATEDATE = value; }
		}
		[DataMember]
		public double PERCENTAMT
		{
			get { return _PERCENTAMT; }
			set { _PERCENTAMT = value; }
		}
		[DataMember]
		public string SALARY_SCALE
		{
			get { return _SALARY_SCALE; }
			set { _SALARY_SCALE = value; }
		}
		[DataMember]
		public string IS_DELETE
		{
			get { return _IS_DELETE; }
			set { _IS_DELETE = value; }
		}
		[DataMember]
		public string COMPANYCODE
		{
			get { return _COMPANYCODE; }
			set { _COMPANYCODE = value; }
		}
		[DataMember]
		public string CLASSIFICATION_CODE
		{
			get { return _CLASSIFICATION_CODE; }
			set { _CLASSIFICATION_CODE = value; }
		}
		[DataMember]
		public string PAY_GROUP
		{
			get { return _PAY_GROUP; }
			set { _PAY_GROUP = value; }
		}
		[DataMember]
		public double NVC
		{
			get { return _NVC; }
			set { _NVC = value; }
		}
		[DataMember]
		public double NVCACCUM
		{
			get { return _NVCACCUM; }
			set { _NVCACCUM = value; }
		}
		[DataMember]
		public double NVCPERCENT
		{
			get { return _NVCPERCENT; }
			set { _NVCPERCENT = value; }
		}
		[DataMember]
		public double AIPERCENT
		{
			get { return _AIPERCENT; }
			set { _AIPERCENT = value; }
		}
		[DataMember]
		public double ANNUALINC
		{
			get { return _ANNUALINC; }
			set { _ANNUALINC = value; }
		}
		[DataMember]
		public double NVCMAX
		{
			get { return _NVCMAX; }
			set { _NVCMAX = value; }
		}
		[DataMember]
		public double OLD_SALARY
		{
			get { return _OLD_SALARY; }
			set { _OLD_SALARY = value; }
		}
		[DataMember]
		public double INCREMENT_AMT
		{
			get { return _INCREMENT_AMT; }
			set { _INCREMENT_AMT = value; }
		}
		[DataMember]
		public double NEW_SALARY
		{
			get { return _NEW_SALARY; }
			set { _NEW_SALARY = value; }
		}
		[DataMember]
		public string PERIOD
		{
			get { return _PERIOD; }
			set { _PERIOD = value; }
		}
		[DataMember]
		public string PERIOD2
		{
			get { return _PERIOD2; }
			set { _PERIOD2 = value; }
		}
		[DataMember]
		public string EMPSTATUS
		{
			get { return _EMPSTATUS; }
			set { _EMPSTATUS = value; }
		}
		[DataMember]
		public string COSTCENTRE
		{
			get { return _COSTCENTRE; }
			set { _COSTCENTRE = value; }
		}
		[DataMember]
		public string CATEGORY
		{
			get { return _CATEGORY; }
			set { _CATEGORY = value; }
		}
		[DataMember]
		public string COMPANY
		{
			get { return _COMPANY; }
			set { _COMPANY = value; }
		}
		[DataMember]
		public string DEPARTMENT
		{
			get { return _DEPARTMENT; }
			set { _DEPARTMENT = value; }
		}
		[DataMember]
		public string OCCUPATION
		{
			get { return _OCCUPATION; }
			set { _OCCUPATION = value; }
		}
		[DataMember]
		public string SECTION
		{
			get { return _SECTION; }
			set { _SECTION = value; }
		}
		/// <summary>
		/// DIVISION has no DataMember attribute, so inside this DataContract type
		/// DataContractSerializer neither writes nor reads it. A value set before a serialized call
		/// does not arrive on the other side, unlike OLD_DIVISION, which is marked.
		/// </summary>
		public string DIVISION
		{
			get { return _DIVISION; }
			set { _DIVISION = value; }
		}
		[DataMember]
		public string GRADE
		{
			get { return _GRADE; }
			set { _GRADE = value; }
		}
		[DataMember]
		public string JOBGRADE
		{
			get { return _JOBGRADE; }
			set { _JOBGRADE = value; }
		}
		[DataMember]
		public double GROSSWAGE
		{
			get { return _GROSSWAGE; }
			set { _GROSSWAGE = value; }
		}
		[DataMember]
		public double AGE
		{
			get { return _AGE; }
			set { _AGE = value; }
		}
		[DataMember]
		public System.DateTime END_DATE
		{
			get { return _END_DATE; }
			set { _END_DATE = value; }
		}
		[DataMember]
		public string COUNTRY
		{
			get { return _COUNTRY; }
			set { _COUNTRY = value; }
		}
		[DataMember]
		public bool IS_HIDE_WAGE
		{
			get { return _IS_HIDE_WAGE; }
			set { _IS_HIDE_WAGE = value; }
		}
		[DataMember]
		public double EXTRA_SALARY1
		{
			get { return _EXTRA_SALARY1; }
			set { _EXTRA_SALARY1 = value; }
		}
		[DataMember]
		public double EXTRA_SALARY2
		{
			get { return _EXTRA_SALARY2; }
			set { _EXTRA_SALARY2 = value; }
		}
		[DataMember]
		public double EXTRA_SALARY3
		{
			get { return _EXTRA_SALARY3; }
			set { _EXTRA_SALARY3 = value; }
		}
		[DataMember]
		public double EXTRA_SALARY4
		{
			get { return _EXTRA_SALARY4; }
			set { _EXTRA_SALARY4 = value; }
		}
		[DataMember]
		public double EXTRA_SALARY5
		{
			get { return _EXTRA_SALARY5; }
			set { _EXTRA_SALARY5 = value; }
		}
		[DataMember]
		public double EXTRA_SALARY6
		{
			get { return _EXTRA_SALARY6; }
			set { _EXTRA_SALARY6 = value; }
		}
		[DataMember]
		public double EXTRA_SALARY7
		{
			get { return _EXTRA_SALARY7; }
			set { _EXTRA_SALARY7 = value; }
		}
		[DataMember]
		public double EXTRA_SALARY8
		{
			get { return _EXTRA_SALARY8; }
			set { _EXTRA_SALARY8 = value; }
		}
		[DataMember]
		public double EXTRA_SALARY9
		{
			get { return _EXTRA_SALARY9; }
			set { _EXTRA_SALARY9 = value; }
		}
		[DataMember]
		public double EXTRA_SALARY10
		{
			get { return _EXTRA_SALARY10; }
			set { _EXTRA_SALARY10 = value; }
		}
		[DataMember]
		public double EXTRA_SALARY11
		{
			get { return _EXTRA_SALARY11; }
			set { _EXTRA_SALARY11 = value; }
		}
		[DataMember]
		public double EXTRA_SALARY12
		{
			get { return _EXTRA_SALARY12; }
			set { _EXTRA_SALARY12 = value; }
		}
		[DataMember]
		public bool IS_TORMENEX_APPLICATION
		{
			get { return _IS_TORMENEX_APPLICATION; }
			set { _IS_TORMENEX_APPLICATION = value; }
		}
		[DataMember]
		public string SALTYPE
		{
			get { return _SALTYPE; }
			set { _SALTYPE = value; }
		}
		[DataMember]
		public string REASONS
		{
			get { return _REASONS; }
			set { _REASONS = value; }
		}
		[DataMember]
		public string REMARKS
		{
			get { return _REMARKS; }
			set { _REMARKS = value; }
		}
		[DataMember]
		public double LEN_OF_SVS_YRS
		{
			get { return _LEN_OF_SVS_YRS; }
			set { _LEN_OF_SVS_YRS = value; }
		}
		[DataMember]
		public double LEN_OF_SVS_MTH
		{
			get { return _LEN_OF_SVS_MTH; }
			set { _LEN_OF_SVS_MTH = value; }
		}
		[DataMember]
		public string OLD_CATEGORY
		{
			get { return _OLD_CATEGORY; }
			set { _OLD_CATEGORY = value; }
		}
		[DataMember]
		public string OLD_DEPARTMENT
		{
			get { return _OLD_DEPARTMENT; }
			set { _OLD_DEPARTMENT = value; }
		}
		[DataMember]
		public string OLD_COMPANY
		{
			get { return _OLD_COMPANY; }
			set { _OLD_COMPANY = value; }
		}
		[DataMember]
		public string OLD_SECTION
		{
			get { return _OLD_SECTION; }
			set { _OLD_SECTION = value; }
		}
		[DataMember]
		public string OLD_COST_CENTRE
		{
			get { return _OLD_COST_CENTRE; }
			set { _OLD_COST_CENTRE = value; }
		}
		[DataMember]
		public string OLD_PROGRESSION
		{
			get { return _OLD_PROGRESSION; }
			set { _OLD_PROGRESSION = value; }
		}
		[DataMember]
		public string OLD_SCALE
		{
			get { return _OLD_SCALE; }
			set { _OLD_SCALE = value; }
		}
		[DataMember]
		public string OLD_OCCUPATION
		{
			get { return _OLD_OCCUPATION; }
			set { _OLD_OCCUPATION = value; }
		}
		[DataMember]
		public string OLD_JOBGRADE
		{
			get { return _OLD_JOBGRADE; }
			set { _OLD_JOBGRADE = value; }
		}
		[DataMember]
		public string OLD_GRADE
		{
			get { return _OLD_GRADE; }
			set { _OLD_GRADE = value; }
		}
		[DataMember]
		public string OLD_DIVISION
		{
			get { return _OLD_DIVISION; }
			set { _OLD_DIVISION = value; }
		}
		[DataMember]
		public System.DateTime EFFECTIVE_DATE
		{
			get { return _EFFECTIVE_DATE; }
			set { _EFFECTIVE_DATE = value; }
		}
		[DataMember]
		public System.DateTime PAYMENT_DATE
		{
			get { return _PAYMENT_DATE; }
			set { _PAYMENT_DATE = value; }
		}
		[DataMember]
		public System.DateTime REJOIN_CREATION_DATE
		{
			get { return _REJOIN_CREATION_DATE; }
			set { _REJOIN_CREATION_DATE = value; }
		}
		[DataMember]
		public System.DateTime NEWHIRE_CREATION_DATE
		{
			get { return _NEWHIRE_CREATION_DATE; }
			set { _NEWHIRE_CREATION_DATE = value; }
		}
		[DataMember]
		public System.DateTime RESIGN_CREATION_DATE
		{
			get { return _RESIGN_CREATION_DATE; }
			set { _RESIGN_CREATION_DATE = value; }
		}
		[DataMember]
		public bool IS_LAST_RECORD
		{
			get { return _IS_LAST_RECORD; }
			set { _IS_LAST_RECORD = value; }
		}
		[DataMember]
		public bool IS_CHANGE_COMPANY
		{
			get { return _IS_CHANGE_COMPANY; }
			set { _IS_CHANGE_COMPANY = value; }
		}
		[DataMember]
		public string EXCLUDE_COL
		{
			get { return _EXCLUDE_COL; }
			set { _EXCLUDE_COL = value; }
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
		public string EmploymentType
		{
			get { return m_EmploymentType; }
			set { m_EmploymentType = value; }
		}
		[DataMember]
		public string WorkGroup
		{
			get { return m_WorkGroup; }
			set { m_WorkGroup = value; }
		}
		[DataMember]
		public string Scheme
		{
			get { return m_Scheme; }
			set { m_Scheme = value; }
		}
		[DataMember]
		public decimal ComputedAmount
		{
			get { return m_ComputedAmount; }
			set { m_ComputedAmount = value; }
		}
		[DataMember]
		public int TER_ID
		{
			get { return _TER_ID; }
			set { _TER_ID = value; }
		}
		[DataMember]
		public decimal FTE_NEW_SAL
		{
			get { return _FTE_NEW_SAL; }
			set { _FTE_NEW_SAL = value; }
		}
		[DataMember]
		public decimal FTE_OLD_SAL
		{
			get { return _FTE_OLD_SAL; }
			set { _FTE_OLD_SAL = value; }
		}
		[DataMember]
		public decimal FTE_INC_AMT
		{
			get { return _FTE_INC_AMT; }
			set { _FTE_INC_AMT = value; }
		}
		[DataMember]
		public string FTE_INC_TYPE
		{
			get { return _FTE_INC_TYPE; }
			set { _FTE_INC_TYPE = value; }
		}
		[DataMember]
		public string FTE_EMP_TYPE
		{
			get { return _FTE_EMP_TYPE; }
			set { _FTE_EMP_TYPE = value; }
		}
		[DataMember]
		public decimal FTE_FT_HR
		{
			get { return _FTE_FT_HR; }
			set { _FTE_FT_HR = value; }
		}
		[DataMember]
		public decimal FTE_PT_HR
		{
			get { return _FTE_PT_HR; }
			set { _FTE_PT_HR = value; }
		}
		/// <summary>
		/// Like DIVISION, SUPERVISOR_CODE lacks DataMember, so it exists only on the local object
		/// and is dropped by DataContractSerializer.
		/// </summary>
		public string SUPERVISOR_CODE
		{
			get { return _SUPERVISOR_CODE; }
			set { _SUPERVISOR_CODE = value; }
		}

		/// <summary>
		/// With default DataMember settings a null value is still emitted, as an explicit nil
		/// element, so the null default of CUSTOM1 and CUSTOM2 survives a round trip.
		/// </summary>
		[DataMember]
		public string CUSTOM1
		{
			get { return m_CUSTOM1; }
			set { m_CUSTOM1 = value; }
		}
		[DataMember]
		public string CUSTOM2
		{
			get { return m_CUSTOM2; }
			set { m_CUSTOM2 = value; }
		}
		[DataMember]
		public decimal RefSalary
		{
			get { return m_RefSalary; }
			set { m_RefSalary = value; }
		}
		[DataMember]
		public string JOBLEVEL
		{
			get { return _JOBLEVEL; }
			set { _JOBLEVEL = value; }
		}
	}
	
	/// <summary>
	/// Smaller contract whose names partly overlap EMPPROS_OBJ, but several differ in type or
	/// spelling. PERCENTAMT is a string here and a double there; OLDSALARY, INCREMENT and
	/// COST_CENTRE differ from OLD_SALARY, INCREMENT_AMT and COSTCENTRE. Because
	/// DataContractSerializer matches members by name, those values must be copied between the two
	/// types explicitly.
	/// </summary>
	[DataContract]
	public class EMPPROS_KEY
	{
		public EMPPROS_KEY()
		{
		}
		private string _EMP_NO = string.Empty;
		[DataMember]
		public string EMP_NO
		{
			get { return _EMP_NO; }
			set { _EMP_NO = value; }
		}
		private string _CODE = string.Empty;
		[DataMember]
		public string CODE
		{
			get { return _CODE; }
			set { _CODE = value; }
		}
		private DateTime _PROGRESSION_DATE = DateTime.MinValue;
		[DataMember]
		public System.DateTime PROGRESSION_DATE
		{
			get { return _PROGRESSION_DATE; }
			set { _PROGRESSION_DATE = value; }
		}
		
		private DateTime _PAY_EFFECTIVE_DATE = DateTime.MinValue;
		[DataMember]
		public System.DateTime PAY_EFFECTIVE_DATE
		{
			get { return _PAY_EFFECTIVE_DATE; }
			set { _PAY_EFFECTIVE_DATE = value; }
		}
				
		/// <summary>
		/// PROJECT_START_YEAR exists only in this type, and 0 is its unset value.
		/// </summary>
		private int _PROJECT_START_YEAR = 0;
		[DataMember]
		public int PROJECT_START_YEAR
		{
			get { return _PROJECT_START_YEAR; }
			set { _PROJECT_START_YEAR = value; }
		}
		private string _COMPANYCODE = string.Empty;
		[DataMember]
		public string COMPANYCODE
		{
			get { return _COMPANYCODE; }
			set { _COMPANYCODE = value; }
		}		
		/// <summary>
		/// These amounts are doubles as in EMPPROS_OBJ, and again nothing checks that NEW_SALARY
		/// equals OLDSALARY plus INCREMENT.
		/// </summary>
		private double _NEW_SALARY = 0.0;
		[DataMember]
		public double NEW_SALARY
		{
			get { return _NEW_SALARY; }
			set { _NEW_SALARY = value; }
		}
		private double _INCREMENT = 0.0;
		[DataMember]
		public double INCREMENT
		{
			get { return _INCREMENT; }
			set { _INCREMENT = value; }
		}
		private double _OLDSALARY = 0.0;
		[DataMember]
		public double OLDSALARY
		{
			get { return _OLDSALARY; }
			set { _OLDSALARY = value; }
		}
		
		private string _PAY_GROUP = string.Empty;
		[DataMember]
		public string PAY_GROUP
		{
			get { return _PAY_GROUP; }
			set { _PAY_GROUP = value; }
		}
		
		private string _DEPARTMENT = string.Empty;
		[DataMember]
		public string DEPARTMENT
		{
			get { return _DEPARTMENT; }
			set { _DEPARTMENT = value; }
		}
		
		private string _COST_CENTRE = string.Empty;
		[DataMember]
		public string COST_CENTRE
		{
			get { return _COST_CENTRE; }
			set { _COST_CENTRE = value; }
		}
		
		/// <summary>
		/// Held as text, so numeric use needs parsing. double.TryParse returns false for the empty
		/// default instead of throwing, and the parse result depends on the culture used, since the
		/// decimal separator varies.
		/// </summary>
		private string _PERCENTAMT = string.Empty;
		[DataMember]
		public string PERCENTAMT
		{
			get { return _PERCENTAMT; }
			set { _PERCENTAMT = value; }
		}
		
		private string _CLASSIFICATION_CODE = string.Empty;
		[DataMember]
		public string CLASSIFICATION_CODE
		{
			get { return _CLASSIFICATION_CODE; }
			set { _CLASSIFICATION_CODE = value; }
		}
		
	}
	/// <summary>
	/// Separate small contract with three string indicator fields and a last-update stamp. Its only
	/// member names in common with the EMPPROS types are EMP_NO and LASTUPDATEDATE.
	/// </summary>
	[DataContract]
	public class EMPMISC_OBJ
	{
		public EMPMISC_OBJ()
		{
		}
		
		private string _EMP_NO = string.Empty;
		[DataMember]
		public string EMP_NO
		{
			get { return _EMP_NO; }
			set { _EMP_NO = value; }
		}
		
		/// <summary>
		/// IR21, DEMERIT_INDICATOR and NO_SDF are unrestricted strings, so their allowed values are
		/// not enforced here.
		/// </summary>
		private string _IR21 = string.Empty;
		[DataMember]
		public string IR21
		{
			get { return _IR21; }
			set { _IR21 = value; }
		}
		
		private string _DEMERIT_INDICATOR = string.Empty;
		[DataMember]
		public string DEMERIT_INDICATOR
		{
			get { return _DEMERIT_INDICATOR; }
			set { _DEMERIT_INDICATOR = value; }
		}
		
		private string _NO_SDF = string.Empty;
		[DataMember]
		public string NO_SDF
		{
			get { return _NO_SDF; }
			set { _NO_SDF = value; }
		}
		
		/// <summary>
		/// Starts at DateTime.MinValue like the other dates, so a record that was never stamped
		/// reads as MinValue.
		/// </summary>
		private DateTime _LASTUPDATEDATE = DateTime.MinValue;
		[DataMember]
		public System.DateTime LASTUPDATEDATE
		{
			get { return _LASTUPDATEDATE; }
			set { _LASTUPDATEDATE = value; }
		}
		
	}
}
