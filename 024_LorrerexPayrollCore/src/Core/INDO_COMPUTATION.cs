/*
 * Holds the working state of the payroll computation class: employee and period inputs,
 * intermediate wage and contribution amounts, running totals, fixed override amounts, mode flags,
 * and references to a shared database connection, transaction and helper objects. Apart from
 * TRIAL_RAN, TESTSTART and TESTEND, every property is a plain get/set pass-through with no
 * validation, rounding or conversion, so whatever a caller stores is exactly what later readers
 * get. Unset members keep the language defaults: 0 for numbers, false for flags, null for strings
 * and references, and DateTime.MinValue for dates. The protected scratch fields are instance
 * state, so every method on the same object sees and overwrites the same values, and the order in
 * which methods write and read them matters.
 */
namespace Lorrerex.PayrollCore.Core
{
    public partial class INDO_COMPUTATION
    {
        #region "Employee Property"

        protected Lorrerex.PayrollScript.Core.SCRIPT_MAIN SM;
        /// <summary>
        /// TableCPF and TableCPFNew share one type but are separate references, and each is null
        /// until assigned; nothing here decides which one a computation reads, so a caller must set
        /// whichever one the code it runs uses.
        /// </summary>
        protected Lorrerex.PayrollCore.DataAccess._CPFNEW TableCPF;
        protected Lorrerex.PayrollCore.DataAccess._CPFNEW TableCPFNew;
        protected string STARTPERIOD;
        /// <summary>
        /// These counters are instance fields, not locals, so a value left by one method is still
        /// there when the next method runs, and two computations on one instance at the same time
        /// would overwrite each other's counters.
        /// </summary>
        protected int NKOUNT;
        protected int ii;
        protected int i;
        /// <summary>
        /// Month and year are kept as separate ints, and nothing here checks their range, so a
        /// month of 0 or 13 is stored as given and only becomes a problem for code that builds a
        /// date from it.
        /// </summary>
        protected int NYMONTH;
        protected int NYYEAR;
        /// <summary>
        /// COUNT and TOTAL are never reset here; they start at 0 only on a new instance, so reusing
        /// an instance for another run carries over the previous sums unless the caller clears
        /// them.
        /// </summary>
        protected int COUNT;
        protected double TOTAL;
        /// <summary>
        /// Both fields start at 0.0. As doubles, dividing by NDIVIDER while it is still zero gives
        /// infinity or NaN rather than throwing, so a missed assignment shows up as a strange
        /// amount instead of an exception.
        /// </summary>
        protected double NDIVIDER;
        protected double NMULTIPLIER;
        /// <summary>
        /// Until assigned, both dates are DateTime.MinValue, which compares earlier than any real
        /// date, so range checks against an unset start or end date pass or fail silently instead
        /// of raising an error.
        /// </summary>
        protected System.DateTime DSTARTDATE;
        protected System.DateTime DENDDATE;
        /// <summary>
        /// The year, month and day are held as three ints here, separate from the DateTime fields
        /// further down; nothing links the two forms, so updating one does not update the other.
        /// </summary>
        protected int CANCELYEAR;
        protected int CANCELMONTH;
        protected int CANCELDAY;
        /// <summary>
        /// Two independent year/month/day triples; each part is a plain int defaulting to 0, and no
        /// code here keeps a triple forming a valid calendar date.
        /// </summary>
        protected int YEAR;
        protected int MONTH;
        protected int DAY;
        protected int YEAR2;
        protected int MONTH2;
        protected int DAY2;
        /// <summary>
        /// Same triple pattern as above; a date stored here as parts does not update
        /// _EMP_PASS_ISSUE_DATE, and the reverse is also true.
        /// </summary>
        protected int ISSYEAR;
        protected int ISSMONTH;
        protected int ISSDAY;
        /// <summary>
        /// Expiry parts are kept apart from _EMP_PASS_EXPIRY, so any code that compares both forms
        /// must fill both.
        /// </summary>
        protected int EXPYEAR;
        protected int EXPMONTH;
        protected int EXPDAY;
        /// <summary>
        /// These parts are independent of PR_APPROVE_DATE; setting that property does not split it
        /// into these fields.
        /// </summary>
        protected int PRAPPYEAR;
        protected int PRAPPMONTH;
        protected int PRAPPDAY;
        /// <summary>
        /// Both flags default to false, so any behaviour they switch on stays off until a method
        /// sets them.
        /// </summary>
        protected bool ISPRORATEFUND;
        protected bool ISLEVY_MID;

		/// <summary>
		/// This switch is held as a string rather than a bool, so readers have to compare text; a
		/// null, an empty string or a mixed-case value are all stored as given.
		/// </summary>
		private string _ISENCRYPT;
        public string ISENCRYPT
        {
			get
            {
                return _ISENCRYPT;
            }
            set
            {
                _ISENCRYPT = value;
            }
        }

        /// <summary>
        /// Stored and returned unchanged; a negative value or NaN passes straight through.
        /// </summary>
        public double INCO
        {
			get
			{
				return _INCO;
			}
			set
			{
				_INCO = value;
			}
		}

        /// <summary>
        /// Plain pass-through with no sign check, so a refund entered as negative is kept negative.
        /// </summary>
        public double TAX_REFUND
		{
			get
			{
				return _TAX_REFUND;
			}
			set
			{
				_TAX_REFUND = value;
			}
		}

        /// <summary>
        /// Stored as given; nothing here recalculates other wage fields when this one changes.
        /// </summary>
        public double NADJUSTWAGES
		{
			get
			{
				return _NADJUSTWAGES;
			}
			set
			{
				_NADJUSTWAGES = value;
			}
		}

		/// <summary>
		/// Protected, so only this class and classes derived from it can read or change the rate;
		/// the default of 0.0 is kept if it is never set, and any amount multiplied by it would
		/// then come out as zero.
		/// </summary>
		protected double EXCHANGE_RATE 
        {
			get
			{
				return _EXCHANGE_RATE;
			}
			set
			{
				_EXCHANGE_RATE = value;
			}
		}

		/// <summary>
		/// Stored as given with no check; a null user id stays null.
		/// </summary>
		public string USERID
        {
			get
			{
				return _USERID;
			}
			set
			{
				_USERID = value;
			}
		}
		
		/// <summary>
		/// Holds whatever value is set; the property itself does no rounding.
		/// </summary>
		private double _NVCROUND;
		public double NVCROUND
        {
            get
            {
				return _NVCROUND;
			}
            set
            {
				_NVCROUND = value;
			}
		}

		/// <summary>
		/// The bank id and account number are two independent strings; setting one does not set or
		/// clear the other, and both default to null.
		/// </summary>
		private string _GLOBAL_ADJ_INDICATOR_BANK_ID;
        public string GLOBAL_ADJ_INDICATOR_BANK_ID
        {
            get
            {
				return _GLOBAL_ADJ_INDICATOR_BANK_ID;
			}
			set
            {
				_GLOBAL_ADJ_INDICATOR_BANK_ID = value;
			}
		}

		private string _GLOBAL_ADJ_INDICATOR_BANK_AC_NO;
        public string GLOBAL_ADJ_INDICATOR_BANK_AC_NO
        {
            get
            {
				return _GLOBAL_ADJ_INDICATOR_BANK_AC_NO;
			}
			set
            {
				_GLOBAL_ADJ_INDICATOR_BANK_AC_NO = value;
			}
		}

		/// <summary>
		/// Defaults to false until a caller sets it.
		/// </summary>
		private bool _SET_FUNDS;
        public bool SET_FUNDS
        {
            get
            { 
				return _SET_FUNDS; 
			}
			set
			{
				_SET_FUNDS = value;
			}
		}

		/// <summary>
		/// ORIGINAL_BASESALARY, BASESALARY and MODIFYBASESALARY are three separate fields; writing
		/// one never copies into the others, so code that needs the earlier value must copy it here
		/// before BASESALARY is changed.
		/// </summary>
		private double _ORIGINAL_BASESALARY;
        public double ORIGINAL_BASESALARY
        { 
			get
            {
				return _ORIGINAL_BASESALARY;
			}
			set
            {
				_ORIGINAL_BASESALARY = value;
			}
		}

		/// <summary>
		/// A plain flag defaulting to false; nothing here switches any other field when it changes.
		/// </summary>
		private bool _USE_OLDCPF;
        public bool USE_OLDCPF
        {
			get
			{
				return _USE_OLDCPF;
			}
			set
            {
				_USE_OLDCPF = value;
			}
		}

		/// <summary>
		/// Defaults to false and is stored exactly as set.
		/// </summary>
		private bool _ISCPFALLO;
        public bool ISCPFALLO
        {
			get
			{
				return _ISCPFALLO;
			}
			set
            {
				_ISCPFALLO = value;
			}
        }

		/// <summary>
		/// Another switch kept as text rather than a bool, so readers must compare strings and a
		/// null value is possible.
		/// </summary>
		private string _IS_CHG_FUND;
        public string IS_CHG_FUND
        {
			get
			{
				return _IS_CHG_FUND;
			}
			set
            {
				_IS_CHG_FUND = value;
			}
		}

		/// <summary>
		/// Fixed amounts are stored as given. A default of 0.0 cannot be told apart from an
		/// explicit zero through this property alone, so code that treats zero as "not fixed"
		/// cannot tell the difference.
		/// </summary>
		private double _FIXED_CPF_EE;
        public double FIXED_CPF_EE
        {
			get
			{
				return _FIXED_CPF_EE;
			}
			set
            {
				_FIXED_CPF_EE = value;
			}
		}

		/// <summary>
		/// Independent of FIXED_CPF_EE; setting one side does not derive the other.
		/// </summary>
		private double _FIXED_CPF_ER;
        public double FIXED_CPF_ER
        {
			get
			{
				return _FIXED_CPF_ER;
			}
			set
            {
				_FIXED_CPF_ER = value;
			}
		}

		/// <summary>
		/// Plain pass-through; a value of 0.0 is indistinguishable from unset.
		/// </summary>
		private double _FIXED_FWL;
        public double FIXED_FWL
        {
			get
			{
				return _FIXED_FWL;
			}
			set
			{
				_FIXED_FWL = value;
			}
		}

		/// <summary>
		/// Plain pass-through with the same zero-means-default behaviour as the other fixed
		/// amounts.
		/// </summary>
		private double _FIXED_SDF;
        public double FIXED_SDF
        {
			get
			{
				return _FIXED_SDF;
			}
			set
			{
				_FIXED_SDF = value;
			}
		}

        /// <summary>
        /// FIXED_JKNEE, FIXED_JKNER, FIXED_JPEE and FIXED_JPER follow the same pattern as the other
        /// fixed amounts: separate doubles, stored unchanged, defaulting to 0.0.
        /// </summary>
        public double FIXED_JKNEE
        {
            get 
			{
                return _FIXED_JKNEE; 
			}
            set 
			{
                _FIXED_JKNEE = value; 
			}
        }

        public double FIXED_JKNER
        {
            get 
			{
                return _FIXED_JKNER; 
			}
            set 
			{
                _FIXED_JKNER = value; 
			}
        }

        public double FIXED_JPEE
        {
            get 
			{
                return _FIXED_JPEE; 
			}
            set 
			{
                _FIXED_JPEE = value; 
			}
        }

        public double FIXED_JPER
        {
            get 
			{
                return _FIXED_JPER; }
            set
			{
				_FIXED_JPER = value;
			}
		}

		/// <summary>
		/// A text reference stored as given; no format check is made here.
		/// </summary>
		private string _EMPLOYER_CPF_REF;
        public string EMPLOYER_CPF_REF
        {
			get
			{
				return _EMPLOYER_CPF_REF;
			}
			set
			{
				_EMPLOYER_CPF_REF = value;
			}
		}

        /// <summary>
        /// ENABLE_CFUND is text while CFUND further down is also text; the two are separate fields
        /// and setting one does not affect the other.
        /// </summary>
        private string _ENABLE_CFUND;
		public string ENABLE_CFUND
        {
			get
			{
				return _ENABLE_CFUND;
			}
			set
			{
				_ENABLE_CFUND = value;
			}
		}

		/// <summary>
		/// A plain flag defaulting to false.
		/// </summary>
		private bool _TORMENEX_ENABLED;
        public bool TORMENEX_ENABLED
        {
			get
			{
				return _TORMENEX_ENABLED;
			}
			set
			{
				_TORMENEX_ENABLED = value;
			}
		}

		/// <summary>
		/// RECALC and RELOADBASIC are independent flags; both default to false, so neither takes
		/// effect unless a caller sets it before the computation reads it.
		/// </summary>
		private bool _RECALC;
        public bool RECALC
        {
			get
			{
				return _RECALC;
			}
			set
			{
				_RECALC = value;
			}
		}

        private bool _RELOADBASIC;
		public bool RELOADBASIC
        {
			get 
			{
				return _RELOADBASIC; 
			}
			set
			{
				_RELOADBASIC = value;
			}
		}

		/// <summary>
		/// Held as free text; any mode value, including null, is accepted.
		/// </summary>
		private string _SALARYMODE;
        public string SALARYMODE
        {
			get
			{
				return _SALARYMODE;
			}
			set
			{
				_SALARYMODE = value;
			}
		}

		/// <summary>
		/// XMONTH_EMPLOYEE and IS_XMONTH are two separate flags, and setting one never sets the
		/// other.
		/// </summary>
		private bool _XMONTH_EMPLOYEE;
		public bool XMONTH_EMPLOYEE
        {
			get
			{
				return _XMONTH_EMPLOYEE;
			}
			set
			{
				_XMONTH_EMPLOYEE = value;
			}
		}

		private bool _IS_XMONTH;
		public bool IS_XMONTH 
        {
			get
			{
				return _IS_XMONTH;
			}
			set
			{
				_IS_XMONTH = value;
			}
		}

        /// <summary>
        /// The NTMP_ fields are scratch copies kept alongside the matching NCURRENT and NCPF
        /// fields; they are separate storage, so a value saved here survives later changes to the
        /// originals until it is overwritten.
        /// </summary>
        private double _NTMP_NCURRENTOWWAGE;
        public double NTMP_NCURRENTOWWAGE
        {
            get
            { return _NTMP_NCURRENTOWWAGE; }
            set
            {
                _NTMP_NCURRENTOWWAGE = value;
            }
        }

        /// <summary>
        /// Separate from NCPFORDWAGE; writing either leaves the other unchanged.
        /// </summary>
        private double _NTMP_NCPFORDWAGE;
        public double NTMP_NCPFORDWAGE
        {
            get
            { return _NTMP_NCPFORDWAGE; }
            set
            {
                _NTMP_NCPFORDWAGE = value;
            }
        }

        /// <summary>
        /// Separate from NCURRENTOWWAGE further down even though the names are close; each has its
        /// own backing field.
        /// </summary>
        private double _NCURRENT_ACTOWWAGE;
        public double NCURRENT_ACTOWWAGE
        {
            get
            {
                return _NCURRENT_ACTOWWAGE;
            }
            set
            {
                _NCURRENT_ACTOWWAGE = value;
            }

        }

        /// <summary>
        /// Separate from NCURRENTAWWAGE and NACTAWWAGE; all three keep their own values.
        /// </summary>
        private double _NCURRENT_ACTAWWAGE;
        public double NCURRENT_ACTAWWAGE
        {
            get
            { return _NCURRENT_ACTAWWAGE; }
            set
            {
                _NCURRENT_ACTAWWAGE = value;
            }
        }

        /// <summary>
        /// NEXCESS_EE and NEXCESS_ER are kept as two independent doubles, each defaulting to 0.0.
        /// </summary>
        private double _NEXCESS_EE;
        public double NEXCESS_EE
        {
            get
            { return _NEXCESS_EE; }
            set
            {
                _NEXCESS_EE = value;
            }
        }

        private double _NEXCESS_ER;
        public double NEXCESS_ER
        {
            get
            { return _NEXCESS_ER; }
            set
            {
                _NEXCESS_ER = value;
            }
        }

        /// <summary>
        /// A general scratch wage value; as instance state, it keeps whatever the last writer
        /// stored.
        /// </summary>
        private double _NTMPWAGE;
        public double NTMPWAGE
        {
            get
            { return _NTMPWAGE; }
            set
            {
                _NTMPWAGE = value;
            }
        }

        /// <summary>
        /// Scratch copies of the current contribution amounts, kept apart from NCURRENTEMPEECPF and
        /// NCURRENTEMPERCPF so a value can be held while the originals are recomputed.
        /// </summary>
        private double _NTMP_NCURRENTEMPEECPF;
        public double NTMP_NCURRENTEMPEECPF
        {
            get
            { return _NTMP_NCURRENTEMPEECPF; }
            set
            {
                _NTMP_NCURRENTEMPEECPF = value;
            }
        }
        private double _NTMP_NCURRENTEMPERCPF;
        public double NTMP_NCURRENTEMPERCPF
        {
            get
            { return _NTMP_NCURRENTEMPERCPF; }
            set
            {
                _NTMP_NCURRENTEMPERCPF = value;
            }
        }

        /// <summary>
        /// Stored as given; no ceiling is applied by the property itself.
        /// </summary>
        private double _NTMP_NCPFAWWAGE_SUB_CEILING;
        public double NTMP_NCPFAWWAGE_SUB_CEILING
        {
            get
            {
                return _NTMP_NCPFAWWAGE_SUB_CEILING; }
            set { 
                _NTMP_NCPFAWWAGE_SUB_CEILING = value; 
            }
        }
        /// <summary>
        /// A plain double defaulting to 0.0.
        /// </summary>
        private double _ANLVBAL_AMT;
        public double ANLVBAL_AMT
        {
            get
            {
                return _ANLVBAL_AMT;
            }
            set
            {
                _ANLVBAL_AMT = value;
            }
        }

        /// <summary>
        /// NWORKDAY is a public field rather than a property, so it can be passed by ref or out and
        /// written from outside with no accessor in between.
        /// </summary>
        public double NWORKDAY;
        /// <summary>
        /// NTMPVALUE and NTMPVALUE2 are general scratch values; being instance members, their
        /// contents carry from one method to the next until overwritten.
        /// </summary>
        private double _NTMPVALUE;
        public double NTMPVALUE
        {
            get
            {
                return _NTMPVALUE; } 
            set { 
                _NTMPVALUE = value; 
            }
        }
        private double _NTMPVALUE2;
        public double NTMPVALUE2
        {
            get
            { 
                return _NTMPVALUE2; 
            }
            set
            {
                _NTMPVALUE2 = value;
            }
        }
        /// <summary>
        /// A plain double; no limit is enforced when this value is set.
        /// </summary>
        private double _CPFMAX;
        public double CPFMAX{
            get 
            {
                return _CPFMAX;
            }
            set
            {
                _CPFMAX = value;
            }
        }

        /// <summary>
        /// Stored as given; a negative value is accepted.
        /// </summary>
        private double _NVARIANCE;
        public double NVARIANCE
        {
            get
            { 
                return _NVARIANCE; 
            }
            set
            {
                _NVARIANCE = value; 
            }
        }
        /// <summary>
        /// Independent of CPFMAX; setting one does not recompute the other.
        /// </summary>
        private double _NCPFMAXBALANCE;
        public double NCPFMAXBALANCE
        {
            get
            {
                return _NCPFMAXBALANCE;
            }
            set
            {
                _NCPFMAXBALANCE = value;
            }
        }

        /// <summary>
        /// Another switch kept as text, so readers compare strings, and null is a possible value.
        /// </summary>
        public string IS_MULTI_CURRENCY
        {
            get
            {
                return _IS_MULTI_CURRENCY;
            }
            set
            {
                _IS_MULTI_CURRENCY = value;
            }
        }

        /// <summary>
        /// Free text with no format check; the backing field _CODE8 is declared at the end of the
        /// class.
        /// </summary>
        public string CODE8
        {
            get
            {
                return _CODE8;
            }
            set
            {
                _CODE8 = value;
            }
        }

        /// <summary>
        /// The backing field _CPF_20_PERCENT is declared at the end of the class; the flag defaults
        /// to false.
        /// </summary>
        public bool CPF_20_PERCENT
        {
            get
            {
                return _CPF_20_PERCENT;
            }
            set
            {
                _CPF_20_PERCENT = value;
            }
        }

        /// <summary>
        /// FWL1TOFWL2 is text and FWLCHGDATE is a date, each with its backing field declared at the
        /// end of the class; an unset FWLCHGDATE is DateTime.MinValue.
        /// </summary>
        public string FWL1TOFWL2
        {
            get
            {
                return _FWL1TOFWL2;
            }
            set
            {
                _FWL1TOFWL2 = value;
            }
        }

        public System.DateTime FWLCHGDATE
        {
            get
            {
                return _FWLCHGDATE;
            }
            set
            {
                _FWLCHGDATE = value;
            }
        }

        /// <summary>
        /// Read-only and computed on every read from TRIAL_RUN, so it cannot drift from it:
        /// TRIAL_RUN true gives 'T' and false gives 'F'. To change it, set TRIAL_RUN.
        /// </summary>
        public char TRIAL_RAN
        {
            get
            {
                if (TRIAL_RUN)
                    return 'T';
                else
                    return 'F';
            }
        }

        /// <summary>
        /// Only stores the reference; nothing here opens, closes or disposes the connection, and a
        /// null is kept as given.
        /// </summary>
        private System.Data.IDbConnection _CONNECTIONS;
		public System.Data.IDbConnection CONNECTIONS 
        {
            get 
            {
                return _CONNECTIONS;
            }
            set
            {
                _CONNECTIONS = value;
            }
        }
		
		/// <summary>
		/// Held separately from CONNECTIONS, and nothing here checks that the transaction belongs
		/// to that connection or commits or rolls it back.
		/// </summary>
		private System.Data.IDbTransaction _TRANSACTIONS;
		public System.Data.IDbTransaction TRANSACTIONS 
        {
            get 
            {
                return _TRANSACTIONS;
            }
            set
            {
                _TRANSACTIONS = value;
            }
        }

        /// <summary>
        /// A helper object reference, null until assigned; any member call through it fails with a
        /// null reference exception if it was never set.
        /// </summary>
        private Lorrerex.PayrollCore.Lib.Library _lib;
        public Lorrerex.PayrollCore.Lib.Library lib
        {
            get
            {
                return _lib;
            }
            set 
            {
                _lib = value;
            }
        }

        /// <summary>
        /// Null until assigned, like lib; the property does not create an instance.
        /// </summary>
        private COMPUTATIONS _Com;
        // Make "Com Public, so other Form also can use the methods and properties.
        public COMPUTATIONS Com
        {
            get 
            {
                return _Com; 
            }
            set
            {
                _Com = value;
            }
        }

        /// <summary>
        /// Source of TRIAL_RAN; defaults to false, so TRIAL_RAN reads 'F' until this is set.
        /// </summary>
        private bool _TRIAL_RUN;
        public bool TRIAL_RUN 
        {
            get
            {
                return _TRIAL_RUN;
            }
            set
            {
                _TRIAL_RUN = value;
            }

        }

        /// <summary>
        /// A plain flag defaulting to false.
        /// </summary>
        private bool _SCRIPT_RUN;
        public bool SCRIPT_RUN
        {
            get
            {
                return _SCRIPT_RUN;
            }
            set
            {
                _SCRIPT_RUN = value;
            }

        }

        /// <summary>
        /// Kept as text rather than a bool, so callers compare strings; null is possible if it is
        /// never set.
        /// </summary>
        private string _IS_MALAYSIA_PAYROLL;
        public string IS_MALAYSIA_PAYROLL
        {
            get
            {
                return _IS_MALAYSIA_PAYROLL;
            }
            set
            {
                _IS_MALAYSIA_PAYROLL = value;
            }
        }

        /// <summary>
        /// Held as a string even though the name suggests an amount, so any numeric use needs
        /// parsing elsewhere, and a null or non-numeric value is stored without complaint.
        /// </summary>
        private string _LASTCPFCEILING;
        public string LASTCPFCEILING
        {
            get
            {
                return _LASTCPFCEILING;
            }
            set
            {
                _LASTCPFCEILING = value;
            }

        }

        /// <summary>
        /// A plain double defaulting to 0.0.
        /// </summary>
        private double _NYTDACTAWWAGE_200707;
        public double NYTDACTAWWAGE_200707
        {
            get
            {
                return _NYTDACTAWWAGE_200707;
            }
            set
            {
                _NYTDACTAWWAGE_200707 = value;
            }
        }


        /// <summary>
        /// Free text with no check.
        /// </summary>
        private string _CODE5;
        public string CODE5
        {
            get
            {
                return _CODE5;
            }
            set
            {
                _CODE5 = value;
            }
        }

        /// <summary>
        /// Stored as given and defaulting to 0.0.
        /// </summary>
        private double _NSINDA_WAGE;
        public double NSINDA_WAGE
        {
            get
            {
                return _NSINDA_WAGE;
            }
            set
            {
                _NSINDA_WAGE = value;
            }
        }

        /// <summary>
        /// NCPF_PR_OWAGES and NCPF_PR_AWAGES are independent doubles, each stored unchanged.
        /// </summary>
        private double _NCPF_PR_OWAGES;
        public double NCPF_PR_OWAGES
        {
            get
            {
                return _NCPF_PR_OWAGES;
            }
            set
            {
                _NCPF_PR_OWAGES = value;
            }
        }

        private double _NCPF_PR_AWAGES;
        public double NCPF_PR_AWAGES
        {
            get
            {
                return _NCPF_PR_AWAGES;
            }
            set
            {
                _NCPF_PR_AWAGES = value;
            }
        }

        /// <summary>
        /// Separate from NCPFWAGE, so a value copied here is kept when NCPFWAGE is later changed.
        /// </summary>
        private double _NORIGINALCPFWAGE;
        public double NORIGINALCPFWAGE
        {
            get
            {
                return _NORIGINALCPFWAGE;
            }
            set
            {
                _NORIGINALCPFWAGE = value;
            }
        }

        /// <summary>
        /// Defaults to false and is stored exactly as set.
        /// </summary>
        private bool _ISCPF_ADJUSTED;
        public bool ISCPF_ADJUSTED
        {
            get
            {
                return _ISCPF_ADJUSTED;
            }
            set
            {
                _ISCPF_ADJUSTED = value;
            }
        }

        /// <summary>
        /// A factor kept as a double; no range check, so values above 1 or below 0 are accepted.
        /// </summary>
        private double _NPRORATE_CPFOW_FACTOR;
        public double NPRORATE_CPFOW_FACTOR
        {
            get
            {
                return _NPRORATE_CPFOW_FACTOR;
            }
            set
            {
                _NPRORATE_CPFOW_FACTOR = value;
            }
        }

        /// <summary>
        /// Free text defaulting to null.
        /// </summary>
        private string _BATCH_GROUP;
        public string BATCH_GROUP
        {
            get
            {
                return _BATCH_GROUP;
            }
            set
            {
                _BATCH_GROUP = value;
            }
        }

        /// <summary>
        /// The TOTAL_ fields are plain setters: assigning replaces the value, so anyone keeping a
        /// running sum must read, add and write back, and nothing here resets them between runs.
        /// </summary>
        private double _TOTAL_ALLOWANCE;
        public double TOTAL_ALLOWANCE
        {
            get
            {
                return _TOTAL_ALLOWANCE; }
            set
            {
                _TOTAL_ALLOWANCE = value;
            }
        }
        private double _TOTAL_DEDUCTION;
        public double TOTAL_DEDUCTION
        {
            get
            { return _TOTAL_DEDUCTION; }
            set
            {
                _TOTAL_DEDUCTION = value;
            }
        }
        private double _TOTAL_CPF;
        public double TOTAL_CPF
        {
            get
            { return _TOTAL_CPF; }
            set
            {
                _TOTAL_CPF = value;
            }
        }
        private double _TOTAL_CPFEMPLOYER;
        public double TOTAL_CPFEMPLOYER
        {
            get
            { return _TOTAL_CPFEMPLOYER; }
            set
            {
                _TOTAL_CPFEMPLOYER = value;
            }
        }
        private double _TOTAL_CPFEMPLOYEE;
        public double TOTAL_CPFEMPLOYEE
        {
            get
            { return _TOTAL_CPFEMPLOYEE; }
            set
            {
                _TOTAL_CPFEMPLOYEE = value;
            }
        }
        private double _TOTAL_SDF;
        public double TOTAL_SDF
        {
            get
            { return _TOTAL_SDF; }
            set
            {
                _TOTAL_SDF = value;
            }
        }
        private double _TOTAL_FWL;
        public double TOTAL_FWL
        {
            get
            { return _TOTAL_FWL; }
            set
            {
                _TOTAL_FWL = value;
            }
        }
        private double _TOTAL_GROSSWAGE;
        public double TOTAL_GROSSWAGE
        {
            get
            { return _TOTAL_GROSSWAGE; }
            set
            {
                _TOTAL_GROSSWAGE = value;
            }
        }
        private double _TOTAL_NETTWAGE;
        public double TOTAL_NETTWAGE
        {
            get
            { return _TOTAL_NETTWAGE; }
            set
            {
                _TOTAL_NETTWAGE = value;
            }
        }
        private double _TOTAL_BONUS;
        public double TOTAL_BONUS
        {
            get
            { return _TOTAL_BONUS; }
            set
            {
                _TOTAL_BONUS = value;
            }
        }






        /// <summary>
        /// TESTSTART and TESTEND have no setters, so only code inside this class can change their
        /// backing fields; until then they read DateTime.MinValue.
        /// </summary>
        private System.DateTime _TESTSTART;
        public System.DateTime TESTSTART
        {
            get
            {
                return _TESTSTART;
            }
        }

        private System.DateTime _TESTEND;
        public System.DateTime TESTEND
        {
            get
            {
                return _TESTEND;
            }
        }

        /// <summary>
        /// Defaults to false until a caller sets it.
        /// </summary>
        private bool _ISENABLED;
        public bool ISENABLED
        {
            get
            {
                return _ISENABLED;
            }
            set
            {
                _ISENABLED = value;
            }
        }

        /// <summary>
        /// Free text with no format check.
        /// </summary>
        private string _FCURR_CODE;
        public string FCURR_CODE
        {
            get
            {
                return _FCURR_CODE;
            }
            set
            {
                _FCURR_CODE = value;
            }
        }

        /// <summary>
        /// PERIOD and CYCLE are plain strings, stored unchanged, with no parsing or validation.
        /// </summary>
        private string _PERIOD;
        public string PERIOD
        {
            get
            {
                return _PERIOD;
            }
            set
            {
                _PERIOD = value;
            }
        }

        private string _CYCLE;
        public string CYCLE
        {
            get
            {
                return _CYCLE;
            }
            set
            {
                _CYCLE = value;
            }
        }
        /// <summary>
        /// Stored as given; an empty or null code is accepted.
        /// </summary>
        private string _EMPCODE;
        public string EMPCODE
        {
            get
            {
                return _EMPCODE;
            }
            set
            {
                _EMPCODE = value;
            }
        }

        /// <summary>
        /// Plain double; see ORIGINAL_BASESALARY for how it relates to the other salary fields.
        /// </summary>
        private double _BASESALARY;
        public double BASESALARY
        {
            get
            {
                return _BASESALARY;
            }
            set
            {
                _BASESALARY = value;
            }
        }

        private double _MODIFYBASESALARY;
        public double MODIFYBASESALARY
        {
            get
            {
                return _MODIFYBASESALARY;
            }
            set
            {
                _MODIFYBASESALARY = value;
            }
        }

        /// <summary>
        /// A plain double defaulting to 0.0.
        /// </summary>
        private double _NACCUMNVC;
        public double NACCUMNVC
        {
            get
            {
                return _NACCUMNVC;
            }
            set
            {
                _NACCUMNVC = value;
            }
        }

        /// <summary>
        /// ISMONTHLYSTAFF and IS_SEMI_MTH are separate flags and nothing stops both from being true
        /// at once.
        /// </summary>
        private bool _ISMONTHLYSTAFF;
        public bool ISMONTHLYSTAFF
        {
            get
            {
                return _ISMONTHLYSTAFF;
            }
            set
            {
                _ISMONTHLYSTAFF = value;
            }
        }

        private bool _IS_SEMI_MTH;
        public bool IS_SEMI_MTH
        {
            get
            {
                return _IS_SEMI_MTH;
            }
            set
            {
                _IS_SEMI_MTH = value;
            }
        }

        /// <summary>
        /// A double defaulting to 0.0; nothing here guards against zero.
        /// </summary>
        private double _DAYSWORKPERMONTH;
        public double DAYSWORKPERMONTH
        {
            get
            {
                return _DAYSWORKPERMONTH; }
            set
            {
                _DAYSWORKPERMONTH = value;
            }
        }

        /// <summary>
        /// NACTOW and NACTAW are independent doubles, stored unchanged.
        /// </summary>
        private double _NACTOW;
        public double NACTOW
        {
            get
            {
                return _NACTOW;
            }
            set
            {
                _NACTOW = value;
            }
        }
        private double _NACTAW;
        public double NACTAW
        {
            get
            {
                return _NACTAW; }
            set
            {
                _NACTAW = value;
            }
        }
        /// <summary>
        /// NCPFORDWAGE and NCPFAWWAGE each keep their own value; setting one never caps or adjusts
        /// the other.
        /// </summary>
        private double _NCPFORDWAGE;
        public double NCPFORDWAGE
        {
            get
            {
                return _NCPFORDWAGE;
            }
            set
            {
                _NCPFORDWAGE = value;
            }
        }
        private double _NCPFAWWAGE;
        public double NCPFAWWAGE
        {
            get
            {
                return _NCPFAWWAGE;
            }
            set
            {
                _NCPFAWWAGE = value;
            }
        }

        /// <summary>
        /// Free text with no check.
        /// </summary>
        private string _FUND_LEVY;
        public string FUND_LEVY
        {
            get
            {
                return _FUND_LEVY;
            }
            set
            {
                _FUND_LEVY = value;
            }
        }

        /// <summary>
        /// A full date kept apart from the PRAPPYEAR, PRAPPMONTH and PRAPPDAY parts; neither form
        /// updates the other.
        /// </summary>
        private System.DateTime _PR_APPROVE_DATE;
        public System.DateTime PR_APPROVE_DATE
        {
            get
            {
                return _PR_APPROVE_DATE; }
            set
            {
                _PR_APPROVE_DATE = value;
            }
        }

        /// <summary>
        /// The start, mid and end dates are three independent DateTime values; nothing here checks
        /// that start comes before mid or mid before end.
        /// </summary>
        private System.DateTime _PERIODSTARTDATE;
        public System.DateTime PERIODSTARTDATE
        {
            get
            {
                return _PERIODSTARTDATE;
            }
            set
            {
                _PERIODSTARTDATE = value;
            }
        }
        private System.DateTime _PERIODMIDDATE;
        public System.DateTime PERIODMIDDATE
        {
            get
            {
                return _PERIODMIDDATE;
            }
            set
            {
                _PERIODMIDDATE = value;
            }
        }

        private System.DateTime _PERIODENDDATE;
        public System.DateTime PERIODENDDATE
        {
            get
            {
                return _PERIODENDDATE;
            }
            set
            {
                _PERIODENDDATE = value;
            }
        }
        /// <summary>
        /// DEPARTMENT, COSTCENTER, CATEGORY and COMPANY are plain strings stored as given.
        /// </summary>
        private string _DEPARTMENT;
        public string DEPARTMENT
        {
            get
            {
                return _DEPARTMENT;
            }
            set
            {
                _DEPARTMENT = value;
            }
        }

        private string _COSTCENTER;
        public string COSTCENTER
        {
            get
            {
                return _COSTCENTER;
            }
            set
            {
                _COSTCENTER = value;
            }
        }


        private string _CATEGORY;
        public string CATEGORY
        {
            get
            {
                return _CATEGORY;
            }
            set
            {
                _CATEGORY = value;
            }
        }

        private string _COMPANY;
        public string COMPANY
        {
            get
            {
                return _COMPANY;
            }
            set
            {
                _COMPANY = value;
            }
        }

        /// <summary>
        /// Stored as given and separate from NORIGINALCPFWAGE.
        /// </summary>
        private double _NCPFWAGE;
        public double NCPFWAGE
        {
            get
            {
                return _NCPFWAGE;
            }
            set
            {
                _NCPFWAGE = value;
            }
        }

        /// <summary>
        /// Defaults to false and is independent of the FWL amount below.
        /// </summary>
        private bool _IS_FWL_CONVERT_PR;
        public bool IS_FWL_CONVERT_PR
        {
            get
            {
                return _IS_FWL_CONVERT_PR;
            }
            set
            {
                _IS_FWL_CONVERT_PR = value;
            }
        }

        /// <summary>
        /// Separate from FIXED_FWL and TOTAL_FWL; each keeps its own value.
        /// </summary>
        private double _FWL;
        public double FWL
        {
            get
            {
                return _FWL;
            }
            set
            {
                _FWL = value;
            }
        }
        /// <summary>
        /// CPFEMPEE and CPFEMPER are independent doubles, each defaulting to 0.0.
        /// </summary>
        private double _CPFEMPEE;
        public double CPFEMPEE
        {
            get
            {
                return _CPFEMPEE;
            }
            set
            {
                _CPFEMPEE = value;
            }
        }

        private double _CPFEMPER;
        public double CPFEMPER
        {
            get
            {
                return _CPFEMPER;
            }
            set
            {
                _CPFEMPER = value;
            }
        }
        /// <summary>
        /// Held as a double, not an int or text.
        /// </summary>
        private double _CPFGROUP;
        public double CPFGROUP
        {
            get
            {
                return _CPFGROUP;
            }
            set
            {
                _CPFGROUP = value;
            }
        }
        /// <summary>
        /// Not linked to AGEOFEMPLOYEE; setting the date of birth does not recompute the age, and
        /// an unset date reads DateTime.MinValue.
        /// </summary>
        private System.DateTime _DOB;
        public System.DateTime DOB
        {
            get
            {
                return _DOB;
            }
            set
            {
                _DOB = value;
            }
        }

        /// <summary>
        /// Free text; see ENABLE_CFUND, which is a separate field.
        /// </summary>
        private string _CFUND;
        public string CFUND
        {
            get
            {
                return _CFUND;
            }
            set
            {
                _CFUND = value;
            }
        }

        /// <summary>
        /// Held as a double rather than an int, unlike CPFYEAR.
        /// </summary>
        private double _PRYEAR;
        public double PRYEAR
        {
            get
            {
                return _PRYEAR;
            }
            set
            {
                _PRYEAR = value;
            }
        }

        /// <summary>
        /// Free text with no check.
        /// </summary>
        private string _CHECKTERM;
        public string CHECKTERM
        {
            get
            {
                return _CHECKTERM;
            }
            set
            {
                _CHECKTERM = value;
            }
        }

        /// <summary>
        /// EMPLOYERCPFPAY and EMPLOYEECPFPAY are independent doubles, stored unchanged.
        /// </summary>
        private double _EMPLOYERCPFPAY;
        public double EMPLOYERCPFPAY
        {
            get
            {
                return _EMPLOYERCPFPAY;
            }
            set
            {
                _EMPLOYERCPFPAY = value;
            }
        }
        private double _EMPLOYEECPFPAY;
        public double EMPLOYEECPFPAY
        {
            get
            {
                return _EMPLOYEECPFPAY;
            }
            set
            {
                _EMPLOYEECPFPAY = value;
            }
        }

        /// <summary>
        /// An int defaulting to 0; no range check is made.
        /// </summary>
        private int _CPFYEAR;
        public int CPFYEAR
        {
            get
            {
                return _CPFYEAR;
            }
            set
            {
                _CPFYEAR = value;
            }
        }
        /// <summary>
        /// A double set by callers; it is not derived from DOB here.
        /// </summary>
        private double _AGEOFEMPLOYEE;
        public double AGEOFEMPLOYEE
        {
            get
            {
                return _AGEOFEMPLOYEE;
            }
            set
            {
                _AGEOFEMPLOYEE = value;
            }
        }

        /// <summary>
        /// The NCURRENTMSO and NCURRENTMSOA amounts and their wage fields are four separate
        /// doubles, each stored unchanged.
        /// </summary>
        private double _NCURRENTMSOA;
        public double NCURRENTMSOA
        {
            get
            {
                return _NCURRENTMSOA;
            }
            set
            {
                _NCURRENTMSOA = value;
            }
        }

        private double _NCURRENTMSOAWAGE;
        public double NCURRENTMSOAWAGE
        {
            get
            {
                return _NCURRENTMSOAWAGE;
            }
            set
            {
                _NCURRENTMSOAWAGE = value;
            }
        }

        private double _NCURRENTMSO;
        public double NCURRENTMSO
        {
            get
            {
                return _NCURRENTMSO;
            }
            set
            {
                _NCURRENTMSO = value;
            }
        }

        private double _NCURRENTMSOWAGE;
        public double NCURRENTMSOWAGE
        {
            get
            {
                return _NCURRENTMSOWAGE;
            }
            set
            {
                _NCURRENTMSOWAGE = value;
            }
        }

        /// <summary>
        /// NCURRENTEMPEECPF and NCURRENTEMPERCPF are independent; see the NTMP_ copies above.
        /// </summary>
        private double _NCURRENTEMPEECPF;
        public double NCURRENTEMPEECPF
        {
            get
            {
                return _NCURRENTEMPEECPF;
            }
            set
            {
                _NCURRENTEMPEECPF = value;
            }
        }

        private double _NCURRENTEMPERCPF;
        public double NCURRENTEMPERCPF
        {
            get
            {
                return _NCURRENTEMPERCPF;
            }
            set
            {
                _NCURRENTEMPERCPF = value;
            }
        }

        /// <summary>
        /// Separate from NCURRENT_ACTOWWAGE and NTMP_NCURRENTOWWAGE.
        /// </summary>
        private double _NCURRENTOWWAGE;
        public double NCURRENTOWWAGE
        {
            get
            {
                return _NCURRENTOWWAGE;
            }
            set
            {
                _NCURRENTOWWAGE = value;
            }
        }

        /// <summary>
        /// Separate from NCURRENTMSOAWWAGE and NCURRENT_ACTAWWAGE.
        /// </summary>
        private double _NCURRENTAWWAGE;
        public double NCURRENTAWWAGE
        {
            get
            {
                return _NCURRENTAWWAGE;
            }
            set
            {
                _NCURRENTAWWAGE = value;
            }
        }

        private double _NCURRENTMSOAWWAGE;
        public double NCURRENTMSOAWWAGE
        {
            get
            {
                return _NCURRENTMSOAWWAGE;
            }
            set
            {
                _NCURRENTMSOAWWAGE = value;
            }
        }

        /// <summary>
        /// A plain double; nothing here sums it from the other wage fields.
        /// </summary>
        private double _NCURRENTGROSSWAGE;
        public double NCURRENTGROSSWAGE
        {
            get
            {
                return _NCURRENTGROSSWAGE;
            }
            set
            {
                _NCURRENTGROSSWAGE = value;
            }
        }

        /// <summary>
        /// Separate from NCURRENT_ACTAWWAGE and NACTAW; each keeps its own value.
        /// </summary>
        private double _NACTAWWAGE;
        public double NACTAWWAGE
        {
            get
            {
                return _NACTAWWAGE;
            }
            set
            {
                _NACTAWWAGE = value;
            }
        }


















        /// <summary>
        /// Private with no property here, so only code inside the class can read or set the hire
        /// date; it reads DateTime.MinValue until assigned.
        /// </summary>
        private System.DateTime _HIRED_DATE;

        //Termination date
        private System.DateTime _TERMINATION_DATE;

















        //CPF fixed amount to split into employer and employee




















        private System.DateTime _LAST_PAYMENT_DATE;












        /// <summary>
        /// The pass expiry, cancel and issue dates are private with no property here, so they are
        /// filled only from inside the class and read DateTime.MinValue until then.
        /// </summary>
        private System.DateTime _EMP_PASS_EXPIRY;

        //added to get the employee's pass cancel date

        private System.DateTime _EMP_PASS_CANCEL;

        //added to get the employee's pass issue date

        private System.DateTime _EMP_PASS_ISSUE_DATE;



















        /// <summary>
        /// Backing fields for FWL1TOFWL2, FWLCHGDATE and CPF_20_PERCENT; in C# a field's place in
        /// the class does not affect the properties above that use it.
        /// </summary>
        private string _FWL1TOFWL2;
        private System.DateTime _FWLCHGDATE;
        private bool _CPF_20_PERCENT;

        /// <summary>
        /// Backing field for CODE8, defaulting to null.
        /// </summary>
        private string _CODE8;


        #endregion

    }
}
