/*
 * Holds one casual-worker payroll record, together with the settings and totals that travel with
 * it, as a WCF data contract whose public properties are the serialized members. The constructor
 * creates the period, user, pay code and query objects, so their getters return usable instances
 * on a new object. Every other member is a plain field behind a get/set pair, with no checks and
 * no derived values. The same type carries per-row data (employee, date, rate, hours, five
 * allowance code/amount slots) and run-wide values (date pairs, range flags, temp table names,
 * sort and report options), and callers fill whichever group they need.
 */
using System;
using System.Text;
using Lorrerex.eSolution.Class;
using System.Runtime.Serialization;
using Lorrerex.eSolution.ePayroll.Class;

namespace Lorrerex.eSolution.ePayroll.BO
{
    /// <summary>
    /// Only members marked with DataMemberAttribute are serialized, which here means the public
    /// properties and not the private fields. DataContractSerializer does not run the constructor
    /// or field initializers when it rebuilds an instance. Members absent from the payload
    /// therefore come back as null or 0, not as the empty strings and new objects set up here.
    /// </summary>
    [DataContractAttribute]
    public class Casual
    {
        private Query m_Query;
        private Period m_PERIOD;
        /// <summary>
        /// Starts null, unlike _DEPARTMENT_CODE and _SECTION_CODE, which start as empty strings, so
        /// code reading these string fields must allow for both null and empty.
        /// </summary>
        private string _EMPCODE;
        private string _EMPNAME;
        /// <summary>
        /// new DateTime() is DateTime.MinValue, the same value _FROMDATE and _TODATE get by
        /// default, so an unset date cannot be told apart from one explicitly set to MinValue.
        /// </summary>
        private DateTime _PDATE = new DateTime();
        private string _PERIOD;
        private string _BATCHNO;
        private int _ID;
        private string _VOUCHER;
        private string _DEPARTMENT_CODE_DESC;
        private string _SECTION_CODE_DESC;
        private string _DEPARTMENT_CODE = "";
        private double _RATE = 0;
        private double _HOUR = 0;
        private double _AMOUNT = 0;
        /// <summary>
        /// Five parallel slots: ALLOW_CODEn, ALLOW_CODEn_DESC and AMOUNTn with the same n belong
        /// together. All start empty or 0, so an unused slot reads as no code and a zero amount.
        /// </summary>
        private string _ALLOW_CODE1 = string.Empty;
        private string _ALLOW_CODE2 = string.Empty;
        private string _ALLOW_CODE3 = string.Empty;
        private string _ALLOW_CODE4 = string.Empty;
        private string _ALLOW_CODE5 = string.Empty;
        private string _ALLOW_CODE1_DESC = string.Empty;
        private string _ALLOW_CODE2_DESC = string.Empty;
        private string _ALLOW_CODE3_DESC = string.Empty;
        private string _ALLOW_CODE4_DESC = string.Empty;
        private string _ALLOW_CODE5_DESC = string.Empty;
        private double _AMOUNT1 = 0;
        private double _AMOUNT2 = 0;
        private double _AMOUNT3 = 0;
        private double _AMOUNT4 = 0;
        private double _AMOUNT5 = 0;
        /// <summary>
        /// Stored as set; nothing in this class adds AMOUNT or AMOUNT1 to AMOUNT5 into it. With
        /// AMOUNT1 = 10 and AMOUNT2 = 5 it stays 0 until a caller writes 15 or another total.
        /// </summary>
        private double _TOTAL_AMOUNT = 0;
        private string _SECTION_CODE = "";
        private string _CYCLE;
        private string _COMPANYCODE;
        private long _RANK;
        /// <summary>
        /// Created once per instance, and the STRINGBUILDER getter returns this same builder. Text
        /// appended through the property accumulates here until the setter swaps in another
        /// builder.
        /// </summary>
        private StringBuilder _STRINGBUILDER = new StringBuilder();
        private int _HEADCOUNT = 0;
        private string _WORKERTYPE = "";
        private string _SORTBY = "";
        private string _ISCPFWORKERONLY = "";
        private DateTime _BEGINDDATE = new DateTime();
        private DateTime _ENDDATE = new DateTime();
        private DateTime _FROMDATE;
        private DateTime _TODATE;
        private PayCode m_PAYCODEOBJ;
        private User m_User;

        private double _ALLOW_SUBJ_AMT = 0;
        private double _ALLOW_NON_SUBJ_AMT = 0;

        private string _REPORTOPTION;
        private string _REPORTTYPE;

        /// <summary>
        /// Three parallel groups of worker count, amount and hours share the A_, N_ and C_
        /// prefixes. They have no initializer, so they start at 0, and none is derived from
        /// another.
        /// </summary>
        private int _A_WORKER;
        private int _N_WORKER;
        private int _C_WORKER;
        private double _A_AMOUNT;
        private double _N_AMOUNT;
        private double _C_AMOUNT;
        private double _A_HOUR;
        private double _N_HOUR;
        private double _C_HOUR;

        /// <summary>
        /// Counts and temp-table names are plain storage. The names are strings held for other
        /// code, and nothing here creates, checks or clears the tables they name.
        /// </summary>
        private int _RecordCount = 0;
        private int _EmpCount = 0;
        private string _TempTableName = string.Empty;
        private string _BatchTempTable = string.Empty;
        private string _SectionTempTable = string.Empty;
        private string _DepartmentTempTable = string.Empty;
        private string _CostCenterCode = string.Empty;

        /// <summary>
        /// The five HAS_*_RANGE flags start false and are independent of the matching values.
        /// Setting FROMDATE and TODATE does not turn HAS_DATE_RANGE on, so the caller must set each
        /// flag itself.
        /// </summary>
        private bool _HAS_EMPLOYEE_RANGE = false;
        private bool _HAS_SECTION_RANGE = false;
        private bool _HAS_DEPARTMENT_RANGE = false;
        private bool _HAS_BATCH_RANGE = false;
        private bool _HAS_DATE_RANGE = false;

        /// <summary>
        /// Auto-properties with initializers; like the field defaults, these zeros apply only when
        /// an instance is built through the constructor.
        /// </summary>
        [DataMemberAttribute]
        public double OTHOURS { get; set; } = 0;
        [DataMemberAttribute]
        public double OTAMOUNT { get; set; } = 0;

        /// <summary>
        /// Fills the four object references, so PERIOD_OBJ, User, PAYCODEOBJ and Query are not null
        /// on a new instance until a caller assigns null. Each getter returns the stored instance
        /// itself, so editing it through the property changes this object.
        /// </summary>
        public Casual()
	{
        this.m_PERIOD = new Period();
        this.m_User = new User();
        this.m_PAYCODEOBJ = new PayCode();
        this.m_Query = new Query();     
		}
	

		#region "Public Properties"
		/// <summary>
		/// BEGINDDATE and ENDDATE are a separate pair from FROMDATE and TODATE; writing one pair
		/// leaves the other unchanged.
		/// </summary>
		[DataMemberAttribute]
        public DateTime BEGINDDATE 
		{
			get{return this._BEGINDDATE;}
			set{this._BEGINDDATE=value;}
		}


        [DataMemberAttribute]
        public DateTime ENDDATE
		{
			get{return this._ENDDATE;}
			set{this._ENDDATE=value;}
		}


        /// <summary>
        /// Held as a string that starts empty, and no set of allowed values is enforced here; the
        /// same holds for SORTBY and WORKERTYPE.
        /// </summary>
        [DataMemberAttribute]
        public string ISCPFWORKERONLY 
		{
			get{return this._ISCPFWORKERONLY;}
			set{this._ISCPFWORKERONLY=value;}
		}
		
		
		[DataMemberAttribute]
		public string SORTBY 
		{
			get{return this._SORTBY;}
			set{this._SORTBY=value;}
		}
		
		
		[DataMemberAttribute]
		public string WORKERTYPE 
		{
			get{return this._WORKERTYPE;}
			set{this._WORKERTYPE=value;}
		}
		
        [DataMemberAttribute]
        public double ALLOW_SUBJ_AMT
        {
            get { return this._ALLOW_SUBJ_AMT; }
            set { this._ALLOW_SUBJ_AMT = value; }
        }

        [DataMemberAttribute]
        public double ALLOW_NON_SUBJ_AMT
        {
            get { return this._ALLOW_NON_SUBJ_AMT; }
            set { this._ALLOW_NON_SUBJ_AMT = value; }
        }

		[DataMemberAttribute]
        public int HEADCOUNT
		{
			get{return this._HEADCOUNT;}
			set{this._HEADCOUNT=value;}
		}

        [DataMemberAttribute]
        public PayCode PAYCODEOBJ
        {
            get { return this.m_PAYCODEOBJ; }
            set { this.m_PAYCODEOBJ = value; }
        }

        // String Builder
		[DataMemberAttribute]
        public System.Text.StringBuilder STRINGBUILDER
        {
            get { return this._STRINGBUILDER; }
            set { this._STRINGBUILDER = value; }
        }

        [DataMemberAttribute]
        public User User
        {
            get { return this.m_User; }
            set { this.m_User = value; }
        }


        [DataMemberAttribute]
        public string REPORTOPTION
        {
            get { return this._REPORTOPTION; }
            set { this._REPORTOPTION = value; }
        }

        /// <summary>
        /// Backed by _REPORTTYPE and separate from the ReportType auto-property near the end of the
        /// class. Data member names are case-sensitive, so both are serialized, and setting one
        /// does not change the other.
        /// </summary>
        [DataMemberAttribute]
        public string REPORTTYPE
        {
            get { return this._REPORTTYPE; }
            set { this._REPORTTYPE = value; }
        }

        [DataMemberAttribute]
        public int A_WORKER
        {
            get { return this._A_WORKER; }
            set { this._A_WORKER = value; }
        }
        [DataMemberAttribute]
        public int N_WORKER
        {
            get { return this._N_WORKER; }
            set { this._N_WORKER = value; }
        }
        [DataMemberAttribute]
        public int C_WORKER
        {
            get { return this._C_WORKER; }
            set { this._C_WORKER = value; }
        }
        [DataMemberAttribute]
        public double A_AMOUNT
        {
            get { return this._A_AMOUNT; }
            set { this._A_AMOUNT = value; }
        }
        [DataMemberAttribute]
        public double N_AMOUNT
        {
            get { return this._N_AMOUNT; }
            set { this._N_AMOUNT = value; }
        }
        [DataMemberAttribute]
        public double C_AMOUNT
        {
            get { return this._C_AMOUNT; }
            set { this._C_AMOUNT = value; }
        }
        [DataMemberAttribute]
        public double A_HOUR
        {
            get { return this._A_HOUR; }
            set { this._A_HOUR = value; }
        }
        [DataMemberAttribute]
        public double N_HOUR
        {
            get { return this._N_HOUR; }
            set { this._N_HOUR = value; }
        }
        [DataMemberAttribute]
        public double C_HOUR
        {
            get { return this._C_HOUR; }
            set { this._C_HOUR = value; }
        }

        [DataMemberAttribute]
        public Query Query
        {
            get { return this.m_Query; }
            set { this.m_Query = value; }
        }


        [DataMemberAttribute]
        public DateTime FROMDATE
        {
            get { return this._FROMDATE; }
            set { this._FROMDATE = value; }
        }

        [DataMemberAttribute]
        public DateTime TODATE
        {
            get { return this._TODATE; }
            set { this._TODATE = value; }
        }

        [DataMemberAttribute]
        public long RANK
        {
            get { return this._RANK; }
            set { this._RANK = value; }
        }

        /// <summary>
        /// PERIOD_OBJ holds a Period object while PERIOD holds a string. The two are not linked, so
        /// updating one leaves the other as it was.
        /// </summary>
        [DataMemberAttribute]
        public Period PERIOD_OBJ
        {
            get { return this.m_PERIOD; }
            set { this.m_PERIOD = value; }
        }

        [DataMemberAttribute]
        public string ALLOW_CODE1_DESC
        {
            get { return this._ALLOW_CODE1_DESC; }
            set { this._ALLOW_CODE1_DESC = value; }
        }

        [DataMemberAttribute]
        public string ALLOW_CODE2_DESC
        {
            get { return this._ALLOW_CODE2_DESC; }
            set { this._ALLOW_CODE2_DESC = value; }
        }

        [DataMemberAttribute]
        public string ALLOW_CODE3_DESC
        {
            get { return this._ALLOW_CODE3_DESC; }
            set { this._ALLOW_CODE3_DESC = value; }
        }

        [DataMemberAttribute]
        public string ALLOW_CODE4_DESC
        {
            get { return this._ALLOW_CODE4_DESC; }
            set { this._ALLOW_CODE4_DESC = value; }
        }

        [DataMemberAttribute]
        public string ALLOW_CODE5_DESC
        {
            get { return this._ALLOW_CODE5_DESC; }
            set { this._ALLOW_CODE5_DESC = value; }
        }

		[DataMemberAttribute]
        public string DEPARTMENT_CODE_DESC
		{
			get{return this._DEPARTMENT_CODE_DESC;}
			set{this._DEPARTMENT_CODE_DESC=value;}
		}

		[DataMemberAttribute]
        public string SECTION_CODE_DESC
		{
			get{return this._SECTION_CODE_DESC;}
			set{this._SECTION_CODE_DESC=value;}
		}
		
        
		
		[DataMemberAttribute]
        public string EMPCODE
        {
        	get{return this._EMPCODE;}
        	set{this._EMPCODE=value;}
        }

		[DataMemberAttribute]
        public string EMPNAME
        {
        	get{return this._EMPNAME;}
        	set{this._EMPNAME=value;}
        }

		[DataMemberAttribute]
        public DateTime PDATE
        {
        	get{return this._PDATE;}
        	set{this._PDATE=value;}
        }

		[DataMemberAttribute]
        public string PERIOD
        {
        	get{return this._PERIOD;}
        	set{this._PERIOD=value;}
        }

		[DataMemberAttribute]
        public string BATCHNO
        {
        	get{return this._BATCHNO;}
        	set{this._BATCHNO=value;}
        }
		
        [DataMemberAttribute]
        public int ID
        {
        	get{return this._ID;}
        	set{this._ID=value;}
        }

		[DataMemberAttribute]
        public string VOUCHER
        {
        	get{return this._VOUCHER;}
        	set{this._VOUCHER=value;}
        }

		[DataMemberAttribute]
        public string DEPARTMENT_CODE
        {
        	get{return this._DEPARTMENT_CODE;}
        	set{this._DEPARTMENT_CODE=value;}
        }

		[DataMemberAttribute]
        public double RATE
        {
        	get{return this._RATE;}
        	set{this._RATE=value;}
        }

		[DataMemberAttribute]
        public double HOUR
        {
        	get{return this._HOUR;}
        	set{this._HOUR=value;}
        }

		[DataMemberAttribute]
        public double AMOUNT
        {
        	get{return this._AMOUNT;}
        	set{this._AMOUNT=value;}
        }

		[DataMemberAttribute]
        public string ALLOW_CODE1
        {
        	get{return this._ALLOW_CODE1;}
        	set{this._ALLOW_CODE1=value;}
        }

		[DataMemberAttribute]
        public string ALLOW_CODE2
        {
        	get{return this._ALLOW_CODE2;}
        	set{this._ALLOW_CODE2=value;}
        }

		[DataMemberAttribute]
        public string ALLOW_CODE3
        {
        	get{return this._ALLOW_CODE3;}
        	set{this._ALLOW_CODE3=value;}
        }

		[DataMemberAttribute]
        public string ALLOW_CODE4
        {
        	get{return this._ALLOW_CODE4;}
        	set{this._ALLOW_CODE4=value;}
        }

		[DataMemberAttribute]
        public string ALLOW_CODE5
        {
        	get{return this._ALLOW_CODE5;}
        	set{this._ALLOW_CODE5=value;}
        }

		[DataMemberAttribute]
        public double AMOUNT1
        {
        	get{return this._AMOUNT1;}
        	set{this._AMOUNT1=value;}
        }

		[DataMemberAttribute]
        public double AMOUNT2
        {
        	get{return this._AMOUNT2;}
        	set{this._AMOUNT2=value;}
        }

		[DataMemberAttribute]
        public double AMOUNT3
        {
        	get{return this._AMOUNT3;}
        	set{this._AMOUNT3=value;}
        }

		[DataMemberAttribute]
        public double AMOUNT4
        {
        	get{return this._AMOUNT4;}
        	set{this._AMOUNT4=value;}
        }

		[DataMemberAttribute]
        public double AMOUNT5
        {
        	get{return this._AMOUNT5;}
        	set{this._AMOUNT5=value;}
        }


        [DataMemberAttribute]
        public double TOTAL_AMOUNT
        {
            get { return this._TOTAL_AMOUNT; }
            set { this._TOTAL_AMOUNT = value; }
        }

		[DataMemberAttribute]
        public string SECTION_CODE
        {
        	get{return this._SECTION_CODE;}
        	set{this._SECTION_CODE=value;}
        }
		
		[DataMemberAttribute]
        public string CYCLE
        {
        	get{return this._CYCLE;}
        	set{this._CYCLE=value;}
        }

		[DataMemberAttribute]
        public string COMPANYCODE
        {
        	get{return this._COMPANYCODE;}
        	set{this._COMPANYCODE=value;}
        }
		
		/// <summary>
		/// Both counts start at 0 and are only stored; nothing here ties RecordCount to EmpCount or
		/// to HEADCOUNT.
		/// </summary>
		[DataMemberAttribute]
		public int RecordCount 
		{
			get{return this._RecordCount;}
			set{this._RecordCount=value;}
		}
		
		
		[DataMemberAttribute]
		public int EmpCount 
		{
			get{return this._EmpCount;}
			set{this._EmpCount=value;}
		}	
		
		
		[DataMemberAttribute]
		public string TempTableName 
		{
			get{return this._TempTableName;}
			set{this._TempTableName=value;}
		}	
		
		
		[DataMemberAttribute]
		public string BatchTempTable 
		{
			get{return this._BatchTempTable;}
			set{this._BatchTempTable=value;}
		}		
		
		
		
		[DataMemberAttribute]
		public string SectionTempTable 
		{
			get{return this._SectionTempTable;}
			set{this._SectionTempTable=value;}
		}
		
		
		[DataMemberAttribute]
		public string DepartmentTempTable 
		{
			get{return this._DepartmentTempTable;}
			set{this._DepartmentTempTable=value;}
		}
		
		
		[DataMemberAttribute]
		public string CostCenterCode 
		{
			get{return this._CostCenterCode;}
			set{this._CostCenterCode=value;}
		}		

		[DataMemberAttribute]
		public bool HAS_EMPLOYEE_RANGE 
		{
			get{return this._HAS_EMPLOYEE_RANGE;}
			set{this._HAS_EMPLOYEE_RANGE=value;}
		}
		
		
		
		[DataMemberAttribute]
		public bool HAS_SECTION_RANGE 
		{
			get{return this._HAS_SECTION_RANGE;}
			set{this._HAS_SECTION_RANGE=value;}
		}
		
		[DataMemberAttribute]
		public bool HAS_DEPARTMENT_RANGE 
		{
			get{return this._HAS_DEPARTMENT_RANGE;}
			set{this._HAS_DEPARTMENT_RANGE=value;}
		}
		
		[DataMemberAttribute]
		public bool HAS_BATCH_RANGE 
		{
			get{return this._HAS_BATCH_RANGE;}
			set{this._HAS_BATCH_RANGE=value;}
		}
		
		[DataMemberAttribute]
		public bool HAS_DATE_RANGE 
		{
			get{return this._HAS_DATE_RANGE;}
			set{this._HAS_DATE_RANGE=value;}
		}
		
		
		/// <summary>
		/// Auto-property with its own hidden backing field, independent of REPORTTYPE; it starts
		/// null.
		/// </summary>
		[DataMemberAttribute]
		public string ReportType 
		{
			get;
			set;
		}
		
		
		#endregion
		
	}
}
