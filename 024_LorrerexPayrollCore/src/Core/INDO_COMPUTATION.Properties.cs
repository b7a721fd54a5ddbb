/*
 * Holds the working state of one payroll computation as plain read/write properties: wage amounts,
 * contribution rates and caps, year-to-date totals, day and hour counts, dates, and short string
 * codes. Values go in through the setters and come out through the getters unchanged; no setter
 * validates, rounds or converts anything. Most number fields start at 0, most text fields at an
 * empty string, and a few flags at "N", "0" or true. Two behaviours sit on top of this state:
 * IsComputeTaxRefund turns the current status and Com's last-payment data into COMPUTE_TFUND, and
 * the two DoEncryptDecrypt methods wrap column text in Query calls when ISENCRYPT is "T".
 * EMPSTATUS, PERIOD and Com must be filled before IsComputeTaxRefund runs, because it reads them
 * only at the moment of the call.
 */
using System;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.PayrollCore.Core
{
    public partial class INDO_COMPUTATION
    {
        /// <summary>
        /// Number fields start at 0, so an amount that is never assigned counts as zero in any sum
        /// instead of raising an error. The setter stores any double, including negative values,
        /// NaN or infinity.
        /// </summary>
        private double _NCURRENTPAIDAW = 0;
        public double NCURRENTPAIDAW
        {
            get { return _NCURRENTPAIDAW; }
            set { _NCURRENTPAIDAW = value; }
        }

        /// <summary>
        /// Kept separate from NCURRENTOW and NCURRENTAW below. Nothing in these accessors keeps the
        /// three consistent with each other, so whoever writes one must update the others.
        /// </summary>
        private double _NCURRENTCPFWAGE = 0;
        public double NCURRENTCPFWAGE
        {
            get { return _NCURRENTCPFWAGE; }
            set { _NCURRENTCPFWAGE = value; }
        }

        private double _NCURRENTUNIONWAGE = 0;
        public double NCURRENTUNIONWAGE
        {
            get { return _NCURRENTUNIONWAGE; }
            set { _NCURRENTUNIONWAGE = value; }
        }

        private double _NCURRENTOW = 0;
        public double NCURRENTOW
        {
            get { return _NCURRENTOW; }
            set { _NCURRENTOW = value; }
        }

        private double _NCURRENTAW = 0;
        public double NCURRENTAW
        {
            get { return _NCURRENTAW; }
            set { _NCURRENTAW = value; }
        }

        /// <summary>
        /// Starts as an empty string rather than null, so comparisons and Length work before any
        /// assignment. A caller can still set it to null, and then Length would throw.
        /// </summary>
        private string _BONUSFLAG = "";
        public string BONUSFLAG
        {
            get { return _BONUSFLAG; }
            set { _BONUSFLAG = value; }
        }

        /// <summary>
        /// The four percentage properties store whatever scale the caller uses, such as 20 or 0.2.
        /// Nothing here converts or checks the range, so readers must use the same scale as the
        /// writer.
        /// </summary>
        private double _EMPER_PERCENTAGE = 0;
        public double EMPER_PERCENTAGE
        {
            get { return _EMPER_PERCENTAGE; }
            set { _EMPER_PERCENTAGE = value; }
        }

        private double _EMPEE_PERCENTAGE = 0;
        public double EMPEE_PERCENTAGE
        {
            get { return _EMPEE_PERCENTAGE; }
            set { _EMPEE_PERCENTAGE = value; }
        }

        private double _EMPER_VPERCENTAGE = 0;
        public double EMPER_VPERCENTAGE
        {
            get { return _EMPER_VPERCENTAGE; }
            set { _EMPER_VPERCENTAGE = value; }
        }

        private double _EMPEE_VPERCENTAGE = 0;
        public double EMPEE_VPERCENTAGE
        {
            get { return _EMPEE_VPERCENTAGE; }
            set { _EMPEE_VPERCENTAGE = value; }
        }

        /// <summary>
        /// MAX_CPF1 and MAX_CPF2 are independent values. Nothing requires one to be larger than the
        /// other or either to be positive.
        /// </summary>
        private double _MAX_CPF1 = 0;
        public double MAX_CPF1
        {
            get { return _MAX_CPF1; }
            set { _MAX_CPF1 = value; }
        }

        private double _MAX_CPF2 = 0;
        public double MAX_CPF2
        {
            get { return _MAX_CPF2; }
            set { _MAX_CPF2 = value; }
        }

        /// <summary>
        /// The four FACTOR values and the two WAGES values that follow are plain doubles. They are
        /// not derived from each other here, so each must be set on its own.
        /// </summary>
        private double _FACTOR1_3 = 0;
        public double FACTOR1_3
        {
            get { return _FACTOR1_3; }
            set { _FACTOR1_3 = value; }
        }

        private double _FACTOR2_3 = 0;
        public double FACTOR2_3
        {
            get { return _FACTOR2_3; }
            set { _FACTOR2_3 = value; }
        }

        private double _FACTOR1A_3 = 0;
        public double FACTOR1A_3
        {
            get { return _FACTOR1A_3; }
            set { _FACTOR1A_3 = value; }
        }

        private double _FACTOR2A_3 = 0;
        public double FACTOR2A_3
        {
            get { return _FACTOR2A_3; }
            set { _FACTOR2A_3 = value; }
        }

        private double _WAGES1_3 = 0;
        public double WAGES1_3
        {
            get { return _WAGES1_3; }
            set { _WAGES1_3 = value; }
        }

        private double _WAGES2_3 = 0;
        public double WAGES2_3
        {
            get { return _WAGES2_3; }
            set { _WAGES2_3 = value; }
        }

        /// <summary>
        /// The accessors read and write the field _HIRED_DATE, whose spelling differs from the
        /// property name, so a search for _HIRE_DATE will not find this storage. Any direct write
        /// to _HIRED_DATE also changes what HIRE_DATE returns.
        /// </summary>
        public DateTime HIRE_DATE
        {
            get { return _HIRED_DATE; }
            set { _HIRED_DATE = value; }
        }

        /// <summary>
        /// NYEAR, NMONTH and NDAY are separate ints with no calendar check. A month of 13 or a day
        /// of 0 is stored as given, so code that builds a DateTime from them can throw at that
        /// later point.
        /// </summary>
        private int _NYEAR = 0;
        public int NYEAR
        {
            get { return _NYEAR; }
            set { _NYEAR = value; }
        }

        private int _NMONTH = 0;
        public int NMONTH
        {
            get { return _NMONTH; }
            set { _NMONTH = value; }
        }

        private int _NDAY = 0;
        public int NDAY
        {
            get { return _NDAY; }
            set { _NDAY = value; }
        }

        /// <summary>
        /// The PLUSAMOUNT and MINUSWAGES pairs keep separate values for the _ER and _EE sides.
        /// Setting one side leaves the other untouched.
        /// </summary>
        private double _PLUSAMOUNT_ER = 0;
        public double PLUSAMOUNT_ER
        {
            get { return _PLUSAMOUNT_ER; }
            set { _PLUSAMOUNT_ER = value; }
        }

        private double _PLUSAMOUNT_EE = 0;
        public double PLUSAMOUNT_EE
        {
            get { return _PLUSAMOUNT_EE; }
            set { _PLUSAMOUNT_EE = value; }
        }

        private double _MINUSWAGES_ER = 0;
        public double MINUSWAGES_ER
        {
            get { return _MINUSWAGES_ER; }
            set { _MINUSWAGES_ER = value; }
        }

        private double _MINUSWAGES_EE = 0;
        public double MINUSWAGES_EE
        {
            get { return _MINUSWAGES_EE; }
            set { _MINUSWAGES_EE = value; }
        }

        /// <summary>
        /// Reads and writes _TERMINATION_DATE directly, so the property and the field always hold
        /// the same value.
        /// </summary>
        public DateTime TERMINATION_DATE
        {
            get { return _TERMINATION_DATE; }
            set { _TERMINATION_DATE = value; }
        }

        /// <summary>
        /// Starts false. It stays false until some caller sets it, because nothing in this class
        /// assigns it.
        /// </summary>
        private bool _ISGETMTHCPF = false;
        public bool ISGETMTHCPF
        {
            get { return _ISGETMTHCPF; }
            set { _ISGETMTHCPF = value; }
        }

        private double _NWAGE = 0;
        public double NWAGE
        {
            get { return _NWAGE; }
            set { _NWAGE = value; }
        }

        private double _NVCAMOUNT = 0;
        public double NVCAMOUNT
        {
            get { return _NVCAMOUNT; }
            set { _NVCAMOUNT = value; }
        }

        /// <summary>
        /// Unlike the other flags, this one starts true. A computation that must skip the ceiling
        /// has to set it to false explicitly on each new instance.
        /// </summary>
        private bool _APPLYCEILING = true;
        public bool APPLYCEILING
        {
            get { return _APPLYCEILING; }
            set { _APPLYCEILING = value; }
        }

        /// <summary>
        /// The year-to-date wage figures from here on hold whatever the caller loads. They do not
        /// add to themselves when NCURRENTOW or NCURRENTAW change.
        /// </summary>
        private double _NYTDOWWAGE = 0;
        public double NYTDOWWAGE
        {
            get { return _NYTDOWWAGE; }
            set { _NYTDOWWAGE = value; }
        }

        private double _NCPFAWCEILING = 0;
        public double NCPFAWCEILING
        {
            get { return _NCPFAWCEILING; }
            set { _NCPFAWCEILING = value; }
        }

        private double _NYTDACTAWWAGE = 0;
        public double NYTDACTAWWAGE
        {
            get { return _NYTDACTAWWAGE; }
            set { _NYTDACTAWWAGE = value; }
        }

        /// <summary>
        /// A value separate from MAX_CPF1 and MAX_CPF2. Setting one of them does not update the
        /// other.
        /// </summary>
        private double _NEWMAXCPF = 0;
        public double NEWMAXCPF
        {
            get { return _NEWMAXCPF; }
            set { _NEWMAXCPF = value; }
        }

        private double _NFIXAMOUNT = 0;
        public double NFIXAMOUNT
        {
            get { return _NFIXAMOUNT; }
            set { _NFIXAMOUNT = value; }
        }

        private double _YTDSALARY = 0;
        public double YTDSALARY
        {
            get { return _YTDSALARY; }
            set { _YTDSALARY = value; }
        }

        private double _NADJUBASIC = 0;
        public double NADJUBASIC
        {
            get { return _NADJUBASIC; }
            set { _NADJUBASIC = value; }
        }

        private double _NYTDMSOAWWAGE = 0;
        public double NYTDMSOAWWAGE
        {
            get { return _NYTDMSOAWWAGE; }
            set { _NYTDMSOAWWAGE = value; }
        }

        private double _NYTDAWWAGE = 0;
        public double NYTDAWWAGE
        {
            get { return _NYTDAWWAGE; }
            set { _NYTDAWWAGE = value; }
        }

        private double _NMAXCPFWAGE = 0;
        public double NMAXCPFWAGE
        {
            get { return _NMAXCPFWAGE; }
            set { _NMAXCPFWAGE = value; }
        }

        /// <summary>
        /// Text fields such as EMPNAME default to an empty string. The == comparisons in
        /// IsComputeTaxRefund are ordinal and case-sensitive, so EMPSTATUS must hold the exact
        /// upper-case code for a match.
        /// </summary>
        private string _EMPNAME = "";
        public string EMPNAME
        {
            get { return _EMPNAME; }
            set { _EMPNAME = value; }
        }

        /// <summary>
        /// IsComputeTaxRefund reads this value. Only "RE" or "TD" can ever lead to a refund there,
        /// and any other value, including an empty string or null, leaves COMPUTE_TFUND false.
        /// </summary>
        private string _EMPSTATUS = "";
        public string EMPSTATUS
        {
            get { return _EMPSTATUS; }
            set { _EMPSTATUS = value; }
        }

        /// <summary>
        /// LIMIT and LIMIT2 are unrelated storage slots. Nothing here enforces any order between
        /// them.
        /// </summary>
        private double _LIMIT = 0;
        public double LIMIT
        {
            get { return _LIMIT; }
            set { _LIMIT = value; }
        }

        private double _LIMIT2 = 0;
        public double LIMIT2
        {
            get { return _LIMIT2; }
            set { _LIMIT2 = value; }
        }

        private double _NCPFAWWAGE_SUB_CEILING = 0;
        public double NCPFAWWAGE_SUB_CEILING
        {
            get { return _NCPFAWWAGE_SUB_CEILING; }
            set { _NCPFAWWAGE_SUB_CEILING = value; }
        }

        private double _NCPFAWCAP = 0;
        public double NCPFAWCAP
        {
            get { return _NCPFAWCAP; }
            set { _NCPFAWCAP = value; }
        }

        /// <summary>
        /// Use the name as it stands. It is just another double and starts at 0 like the other
        /// year-to-date figures.
        /// </summary>
        private double _NYTDACTAWWAGE_200701 = 0;
        public double NYTDACTAWWAGE_200701
        {
            get { return _NYTDACTAWWAGE_200701; }
            set { _NYTDACTAWWAGE_200701 = value; }
        }

        /// <summary>
        /// Starts empty. Unlike the check in IsComputeTaxRefund, nothing in this class compares it
        /// against PERIOD.
        /// </summary>
        private string _OLDPERIOD = "";
        public string OLDPERIOD
        {
            get { return _OLDPERIOD; }
            set { _OLDPERIOD = value; }
        }

        private double _NTSDFWAGE = 0;
        public double NTSDFWAGE
        {
            get { return _NTSDFWAGE; }
            set { _NTSDFWAGE = value; }
        }

        private double _NMSOWAGE = 0;
        public double NMSOWAGE
        {
            get { return _NMSOWAGE; }
            set { _NMSOWAGE = value; }
        }

        private double _NUNIONWAGE = 0;
        public double NUNIONWAGE
        {
            get { return _NUNIONWAGE; }
            set { _NUNIONWAGE = value; }
        }

        private double _NADDAMT = 0;
        public double NADDAMT
        {
            get { return _NADDAMT; }
            set { _NADDAMT = value; }
        }

        private double _NMSOADDWAGE = 0;
        public double NMSOADDWAGE
        {
            get { return _NMSOADDWAGE; }
            set { _NMSOADDWAGE = value; }
        }

        /// <summary>
        /// The AW/OW amounts split by _EMPEE/_EMPER are four independent doubles. NCPF_EE and
        /// NCPF_ER further down are not computed from them here.
        /// </summary>
        private double _NAWCPFEMPEE = 0;
        public double NAWCPFEMPEE
        {
            get { return _NAWCPFEMPEE; }
            set { _NAWCPFEMPEE = value; }
        }

        private double _NOWCPFEMPEE = 0;
        public double NOWCPFEMPEE
        {
            get { return _NOWCPFEMPEE; }
            set { _NOWCPFEMPEE = value; }
        }

        private double _NAWCPFEMPER = 0;
        public double NAWCPFEMPER
        {
            get { return _NAWCPFEMPER; }
            set { _NAWCPFEMPER = value; }
        }

        private double _NOWCPFEMPER = 0;
        public double NOWCPFEMPER
        {
            get { return _NOWCPFEMPER; }
            set { _NOWCPFEMPER = value; }
        }

        private double _NGROSSWAGE = 0;
        public double NGROSSWAGE
        {
            get { return _NGROSSWAGE; }
            set { _NGROSSWAGE = value; }
        }

        private double _NOTWAGE = 0;
        public double NOTWAGE
        {
            get { return _NOTWAGE; }
            set { _NOTWAGE = value; }
        }

        private double _NNPLDAY = 0;
        public double NNPLDAY
        {
            get { return _NNPLDAY; }
            set { _NNPLDAY = value; }
        }

        private double _NABSENTDAY = 0;
        public double NABSENTDAY
        {
            get { return _NABSENTDAY; }
            set { _NABSENTDAY = value; }
        }

        /// <summary>
        /// Reads and writes _LAST_PAYMENT_DATE. IsComputeTaxRefund does not use this property; it
        /// reads Com.LAST_PAYMENT_DATE instead, so setting this value does not affect the refund
        /// decision.
        /// </summary>
        public DateTime LAST_PAYMENT_DATE
        {
            get { return _LAST_PAYMENT_DATE; }
            set { _LAST_PAYMENT_DATE = value; }
        }

        /// <summary>
        /// Starts as an empty string. An empty ERR_CODE cannot be told apart from one that was set
        /// to "" on purpose.
        /// </summary>
        private string _ERR_CODE = "";
        public string ERR_CODE
        {
            get { return _ERR_CODE; }
            set { _ERR_CODE = value; }
        }

        private double _NCPF_EE = 0;
        public double NCPF_EE
        {
            get { return _NCPF_EE; }
            set { _NCPF_EE = value; }
        }

        private double _NCPF_ER = 0;
        public double NCPF_ER
        {
            get { return _NCPF_ER; }
            set { _NCPF_ER = value; }
        }

        /// <summary>
        /// Stored as the text "N" rather than a bool. A caller who tests it with == must use the
        /// same case, because "n" does not equal "N".
        /// </summary>
        private string _INCLUDEVOLUNTORY = "N";
        public string INCLUDEVOLUNTORY
        {
            get { return _INCLUDEVOLUNTORY; }
            set { _INCLUDEVOLUNTORY = value; }
        }

        /// <summary>
        /// An int that starts at 0. Nothing checks that it is a valid week number.
        /// </summary>
        private int _LASTWEEK = 0;
        public int LASTWEEK
        {
            get { return _LASTWEEK; }
            set { _LASTWEEK = value; }
        }

        private string _VOLNTRY_DESC = "";
        public string VOLNTRY_DESC
        {
            get { return _VOLNTRY_DESC; }
            set { _VOLNTRY_DESC = value; }
        }

        private double _EE_VOLNTRY_FUND = 0;
        public double EE_VOLNTRY_FUND
        {
            get { return _EE_VOLNTRY_FUND; }
            set { _EE_VOLNTRY_FUND = value; }
        }

        private double _ER_VOLNTRY_FUND = 0;
        public double ER_VOLNTRY_FUND
        {
            get { return _ER_VOLNTRY_FUND; }
            set { _ER_VOLNTRY_FUND = value; }
        }

        /// <summary>
        /// The NTOTAL_ values store aggregates that the caller supplies. None of them is recomputed
        /// from NNPLDAY, NABSENTDAY or the other per-item fields.
        /// </summary>
        private double _NTOTAL_NPLDAY = 0;
        public double NTOTAL_NPLDAY
        {
            get { return _NTOTAL_NPLDAY; }
            set { _NTOTAL_NPLDAY = value; }
        }

        private double _NTOTAL_NPLHOUR = 0;
        public double NTOTAL_NPLHOUR
        {
            get { return _NTOTAL_NPLHOUR; }
            set { _NTOTAL_NPLHOUR = value; }
        }


        private double _NTOTAL_ABSENT = 0;
        public double NTOTAL_ABSENT
        {
            get { return _NTOTAL_ABSENT; }
            set { _NTOTAL_ABSENT = value; }
        }

        private double _NTOTAL_NPL = 0;
        public double NTOTAL_NPL
        {
            get { return _NTOTAL_NPL; }
            set { _NTOTAL_NPL = value; }
        }

        private double _NTOTAL_SHIFTALLOWANCE = 0;
        public double NTOTAL_SHIFTALLOWANCE
        {
            get { return _NTOTAL_SHIFTALLOWANCE; }
            set { _NTOTAL_SHIFTALLOWANCE = value; }
        }

        private double _NTOTAL_OT = 0;
        public double NTOTAL_OT
        {
            get { return _NTOTAL_OT; }
            set { _NTOTAL_OT = value; }
        }

        private double _NTOTAL_RD = 0;
        public double NTOTAL_RD
        {
            get { return _NTOTAL_RD; }
            set { _NTOTAL_RD = value; }
        }

        private double _NNPLFWL = 0;
        public double NNPLFWL
        {
            get { return _NNPLFWL; }
            set { _NNPLFWL = value; }
        }

        /// <summary>
        /// NEXRATE has its own backing field. NEXRATE_LOCAL below uses _NEXRATE_LOCAL, so the two
        /// rates never alias.
        /// </summary>
        private double _NEXRATE = 0;
        public double NEXRATE
        {
            get { return _NEXRATE; }
            set { _NEXRATE = value; }
        }

        /// <summary>
        /// Reads and writes _NEXRATE_LOCAL directly. A rate of 0 in either exchange-rate field
        /// would make any division by it give infinity or NaN in double arithmetic instead of
        /// throwing an exception.
        /// </summary>
        public double NEXRATE_LOCAL
        {
            get { return _NEXRATE_LOCAL; }
            set { _NEXRATE_LOCAL = value; }
        }

        private double _NCONVERTFWL = 0;
        public double NCONVERTFWL
        {
            get { return _NCONVERTFWL; }
            set { _NCONVERTFWL = value; }
        }

        private string _RENEWAL = "";
        public string RENEWAL
        {
            get { return _RENEWAL; }
            set { _RENEWAL = value; }
        }

        /// <summary>
        /// The three EMP_PASS dates read and write their underscore fields directly. No ordering
        /// between issue, expiry and cancel dates is enforced.
        /// </summary>
        public DateTime EMP_PASS_EXPIRY
        {
            get { return _EMP_PASS_EXPIRY; }
            set { _EMP_PASS_EXPIRY = value; }
        }

        public DateTime EMP_PASS_CANCEL
        {
            get { return _EMP_PASS_CANCEL; }
            set { _EMP_PASS_CANCEL = value; }
        }

        public DateTime EMP_PASS_ISSUE_DATE
        {
            get { return _EMP_PASS_ISSUE_DATE; }
            set { _EMP_PASS_ISSUE_DATE = value; }
        }

        /// <summary>
        /// The day counts are doubles, so half days such as 0.5 can be stored. WORKDAYSHALF and
        /// WORKDAYFHALF are separate and do not have to add up to NWORKINGDAY.
        /// </summary>
        private double _NWKDAY = 0;
        public double NWKDAY
        {
            get { return _NWKDAY; }
            set { _NWKDAY = value; }
        }

        private double _NWORKINGDAY = 0;
        public double NWORKINGDAY
        {
            get { return _NWORKINGDAY; }
            set { _NWORKINGDAY = value; }
        }

        private double _WORKDAYSHALF = 0;
        public double WORKDAYSHALF
        {
            get { return _WORKDAYSHALF; }
            set { _WORKDAYSHALF = value; }
        }

        private double _WORKDAYFHALF = 0;
        public double WORKDAYFHALF
        {
            get { return _WORKDAYFHALF; }
            set { _WORKDAYFHALF = value; }
        }

        /// <summary>
        /// Starts false, like ISDAILYRATESTAFF below. Both flags can be true at once because
        /// nothing here makes them exclusive.
        /// </summary>
        private bool _ISSEMIMONTHLYSTAFF = false;
        public bool ISSEMIMONTHLYSTAFF
        {
            get { return _ISSEMIMONTHLYSTAFF; }
            set { _ISSEMIMONTHLYSTAFF = value; }
        }

        private string _FUND_CLASS = "";
        public string FUND_CLASS
        {
            get { return _FUND_CLASS; }
            set { _FUND_CLASS = value; }
        }

        private double _NYTDMSOADD = 0;
        public double NYTDMSOADD
        {
            get { return _NYTDMSOADD; }
            set { _NYTDMSOADD = value; }
        }

        private string _CUSTOMID1 = "";
        public string CUSTOMID1
        {
            get { return _CUSTOMID1; }
            set { _CUSTOMID1 = value; }
        }

        private double _NSDFWAGE = 0;
        public double NSDFWAGE
        {
            get { return _NSDFWAGE; }
            set { _NSDFWAGE = value; }
        }

        /// <summary>
        /// The SDF percentage, minimum and ceiling are stored independently. A minimum above the
        /// ceiling is accepted.
        /// </summary>
        private double _SDFCEILING_PERCENT = 0;
        public double SDFCEILING_PERCENT
        {
            get { return _SDFCEILING_PERCENT; }
            set { _SDFCEILING_PERCENT = value; }
        }

        private double _SDFMIN_AMOUNT = 0;
        public double SDFMIN_AMOUNT
        {
            get { return _SDFMIN_AMOUNT; }
            set { _SDFMIN_AMOUNT = value; }
        }

        private double _SDFCEILING_AMOUNT = 0;
        public double SDFCEILING_AMOUNT
        {
            get { return _SDFCEILING_AMOUNT; }
            set { _SDFCEILING_AMOUNT = value; }
        }

        private string _NK_NO = "";
        public string NK_NO
        {
            get { return _NK_NO; }
            set { _NK_NO = value; }
        }

        private double _NFUNDWAGE = 0;
        public double NFUNDWAGE
        {
            get { return _NFUNDWAGE; }
            set { _NFUNDWAGE = value; }
        }

        private double _BASIC = 0;
        public double BASIC
        {
            get { return _BASIC; }
            set { _BASIC = value; }
        }

        private double _NBONUSUNIONWAGE = 0;
        public double NBONUSUNIONWAGE
        {
            get { return _NBONUSUNIONWAGE; }
            set { _NBONUSUNIONWAGE = value; }
        }

        private string _CFUNDCODE = "";
        public string CFUNDCODE
        {
            get { return _CFUNDCODE; }
            set { _CFUNDCODE = value; }
        }

        /// <summary>
        /// RFUND_CODE1, RFUND_CODE2 and SERVICE_CODE all start at "N" rather than an empty string,
        /// so an untouched instance reads "N" in each of them.
        /// </summary>
        private string _RFUND_CODE1 = "N";
        public string RFUND_CODE1
        {
            get { return _RFUND_CODE1; }
            set { _RFUND_CODE1 = value; }
        }

        private double _NTOTALALLOW = 0;
        public double NTOTALALLOW
        {
            get { return _NTOTALALLOW; }
            set { _NTOTALALLOW = value; }
        }

        private double _NTOTALATDOLLAR = 0;
        public double NTOTALATDOLLAR
        {
            get { return _NTOTALATDOLLAR; }
            set { _NTOTALATDOLLAR = value; }
        }

        private string _RFUND_CODE2 = "N";
        public string RFUND_CODE2
        {
            get { return _RFUND_CODE2; }
            set { _RFUND_CODE2 = value; }
        }

        private string _SERVICE_CODE = "N";
        public string SERVICE_CODE
        {
            get { return _SERVICE_CODE; }
            set { _SERVICE_CODE = value; }
        }

        private double _TOTAL_SERVAMT = 0;
        public double TOTAL_SERVAMT
        {
            get { return _TOTAL_SERVAMT; }
            set { _TOTAL_SERVAMT = value; }
        }

        private bool _ISDAILYRATESTAFF = false;
        public bool ISDAILYRATESTAFF
        {
            get { return _ISDAILYRATESTAFF; }
            set { _ISDAILYRATESTAFF = value; }
        }

        /// <summary>
        /// Starts at 0. If it is used as a multiplier before being set, it yields 0 rather than an
        /// error.
        /// </summary>
        private double _NDAILYRATE = 0;
        public double NDAILYRATE
        {
            get { return _NDAILYRATE; }
            set { _NDAILYRATE = value; }
        }

        private double _NALLOWANCESUB_GRP = 0;
        public double NALLOWANCESUB_GRP
        {
            get { return _NALLOWANCESUB_GRP; }
            set { _NALLOWANCESUB_GRP = value; }
        }

        /// <summary>
        /// Reads and writes _ANNUALCODE directly, the same way as the date properties above.
        /// </summary>
        public string ANNUALCODE
        {
            get { return _ANNUALCODE; }
            set { _ANNUALCODE = value; }
        }



        private double _EFFECTIVEBASESALARY = 0;
        public double EFFECTIVEBASESALARY
        {
            get { return _EFFECTIVEBASESALARY; }
            set { _EFFECTIVEBASESALARY = value; }
        }

        /// <summary>
        /// HRSWORKPERDAY, DAYWORKPERWEEK, HRSWORKPERYEAR and NMONTHPERYEAR all start at 0. Using
        /// any of them as a divisor before it is set gives infinity or NaN rather than an
        /// exception.
        /// </summary>
        private double _HRSWORKPERDAY = 0;
        public double HRSWORKPERDAY
        {
            get { return _HRSWORKPERDAY; }
            set { _HRSWORKPERDAY = value; }
        }


        private double _DAYWORKPERWEEK = 0;
        public double DAYWORKPERWEEK
        {
            get { return _DAYWORKPERWEEK; }
            set { _DAYWORKPERWEEK = value; }
        }

        private double _WKDAYVALUE = 0;
        public double WKDAYVALUE
        {
            get { return _WKDAYVALUE; }
            set { _WKDAYVALUE = value; }
        }

        private double _NWKMONTH = 0;
        public double NWKMONTH
        {
            get { return _NWKMONTH; }
            set { _NWKMONTH = value; }
        }

        private double _LASTMTHNDAYS = 0;
        public double LASTMTHNDAYS
        {
            get { return _LASTMTHNDAYS; }
            set { _LASTMTHNDAYS = value; }
        }
        /// <summary>
        /// Not derived from HRSWORKPERDAY and DAYWORKPERWEEK. For example, setting those to 8 and 5
        /// leaves this value at 0 until it is assigned.
        /// </summary>
        private double _HRSWORKPERYEAR = 0;
        public double HRSWORKPERYEAR
        {
            get { return _HRSWORKPERYEAR; }
            set { _HRSWORKPERYEAR = value; }
        }

        private double _NMONTHPERYEAR = 0;
        public double NMONTHPERYEAR
        {
            get { return _NMONTHPERYEAR; }
            set { _NMONTHPERYEAR = value; }
        }

        /// <summary>
        /// An int, unlike the double day counts. A fractional month count cannot be stored here.
        /// </summary>
        private int _SHF_AVG_MTH = 0;
        public int SHF_AVG_MTH
        {
            get { return _SHF_AVG_MTH; }
            set { _SHF_AVG_MTH = value; }
        }

        private double _SDF_FINAL = 0;
        public double SDF_FINAL
        {
            get { return _SDF_FINAL; }
            set { _SDF_FINAL = value; }
        }

        private double _FUND_CONTRIBUTE = 0;
        public double FUND_CONTRIBUTE
        {
            get { return _FUND_CONTRIBUTE; }
            set { _FUND_CONTRIBUTE = value; }
        }

        private double _NBONUSAMT = 0;
        public double NBONUSAMT
        {
            get { return _NBONUSAMT; }
            set { _NBONUSAMT = value; }
        }

        /// <summary>
        /// NTOTALDEDUCT, GROSSWAGE and NETWAGE are stored separately. NETWAGE is not computed as
        /// GROSSWAGE minus deductions in this class.
        /// </summary>
        private double _NTOTALDEDUCT = 0;
        public double NTOTALDEDUCT
        {
            get { return _NTOTALDEDUCT; }
            set { _NTOTALDEDUCT = value; }
        }

        private double _NALLOWWAGE = 0;
        public double NALLOWWAGE
        {
            get { return _NALLOWWAGE; }
            set { _NALLOWWAGE = value; }
        }

        private double _NDEDUCTWAGE = 0;
        public double NDEDUCTWAGE
        {
            get { return _NDEDUCTWAGE; }
            set { _NDEDUCTWAGE = value; }
        }

        private double _NTOTALCPFDEDUCT = 0;
        public double NTOTALCPFDEDUCT
        {
            get { return _NTOTALCPFDEDUCT; }
            set { _NTOTALCPFDEDUCT = value; }
        }

        private double _GROSSWAGE = 0;
        public double GROSSWAGE
        {
            get { return _GROSSWAGE; }
            set { _GROSSWAGE = value; }
        }

        private double _NETWAGE = 0;
        public double NETWAGE
        {
            get { return _NETWAGE; }
            set { _NETWAGE = value; }
        }

        private string _COMPANYCODE = "";
        public string COMPANYCODE
        {
            get { return _COMPANYCODE; }
            set { _COMPANYCODE = value; }
        }

        private string _PROFILECODE = "";
        public string PROFILECODE
        {
            get { return _PROFILECODE; }
            set { _PROFILECODE = value; }
        }

        /// <summary>
        /// Holds text even though the name reads like a flag. Compare it as a string, not as a
        /// bool.
        /// </summary>
        private string _ISINCPREFIXS = "";
        public string ISINCPREFIXS
        {
            get { return _ISINCPREFIXS; }
            set { _ISINCPREFIXS = value; }
        }

        private string _DEDUCT_MID_CPF = "";
        public string DEDUCT_MID_CPF
        {
            get { return _DEDUCT_MID_CPF; }
            set { _DEDUCT_MID_CPF = value; }
        }

        private string _CODE4 = "";
        public string CODE4
        {
            get { return _CODE4; }
            set { _CODE4 = value; }
        }

        private double _MSOMAX = 0;
        public double MSOMAX
        {
            get { return _MSOMAX; }
            set { _MSOMAX = value; }
        }

        private string _OEA_IRA = "";
        public string OEA_IRA
        {
            get { return _OEA_IRA; }
            set { _OEA_IRA = value; }
        }

        private double _MSOADDMAX = 0;
        public double MSOADDMAX
        {
            get { return _MSOADDMAX; }
            set { _MSOADDMAX = value; }
        }

        /// <summary>
        /// CP38_CODE and IS_FIX_GRP start at "N". ADD_FUND and CODE2 start empty, so "not set"
        /// looks different across these codes.
        /// </summary>
        private string _CP38_CODE = "N";
        public string CP38_CODE
        {
            get { return _CP38_CODE; }
            set { _CP38_CODE = value; }
        }

        private string _ADD_FUND = "";
        public string ADD_FUND
        {
            get { return _ADD_FUND; }
            set { _ADD_FUND = value; }
        }

        private string _IS_FIX_GRP = "N";
        public string IS_FIX_GRP
        {
            get { return _IS_FIX_GRP; }
            set { _IS_FIX_GRP = value; }
        }

        private string _CODE2 = "";
        public string CODE2
        {
            get { return _CODE2; }
            set { _CODE2 = value; }
        }

        private string _LOCAL_CURR_CODE = "";
        public string LOCAL_CURR_CODE
        {
            get { return _LOCAL_CURR_CODE; }
            set { _LOCAL_CURR_CODE = value; }
        }

        /// <summary>
        /// Reads and writes _TRANS_CURR_CODE. LOCAL_CURR_CODE has its own field, so the two codes
        /// are independent.
        /// </summary>
        public string TRANS_CURR_CODE
        {
            get { return _TRANS_CURR_CODE; }
            set { _TRANS_CURR_CODE = value; }
        }

        /// <summary>
        /// The CUST_ fields are free text that starts empty. Nothing restricts them to any set of
        /// values.
        /// </summary>
        private string _CUST_INCO_JST = "";
        public string CUST_INCO_JST
        {
            get { return _CUST_INCO_JST; }
            set { _CUST_INCO_JST = value; }
        }

        private string _CUST_JOB_TITLE = "";
        public string CUST_JOB_TITLE
        {
            get { return _CUST_JOB_TITLE; }
            set { _CUST_JOB_TITLE = value; }
        }

        private string _CUST_JKK_JHT_JKM = "";
        public string CUST_JKK_JHT_JKM
        {
            get { return _CUST_JKK_JHT_JKM; }
            set { _CUST_JKK_JHT_JKM = value; }
        }

        private string _CUST_TAX_ADJ = "";
        public string CUST_TAX_ADJ
        {
            get { return _CUST_TAX_ADJ; }
            set { _CUST_TAX_ADJ = value; }
        }

        private string _CUST_PRORATE_TAX = "";
        public string CUST_PRORATE_TAX
        {
            get { return _CUST_PRORATE_TAX; }
            set { _CUST_PRORATE_TAX = value; }
        }

        private string _CUST_NO_JAMSOSEE = "";
        public string CUST_NO_JAMSOSEE
        {
            get { return _CUST_NO_JAMSOSEE; }
            set { _CUST_NO_JAMSOSEE = value; }
        }

        private double _JSTWAGES = 0;
        public double JSTWAGES
        {
            get { return _JSTWAGES; }
            set { _JSTWAGES = value; }
        }

        private double _TAXWAGES = 0;
        public double TAXWAGES
        {
            get { return _TAXWAGES; }
            set { _TAXWAGES = value; }
        }

        private double _TAXWAGES_BONUS = 0;
        public double TAXWAGES_BONUS
        {
            get { return _TAXWAGES_BONUS; }
            set { _TAXWAGES_BONUS = value; }
        }

        /// <summary>
        /// The current-period amounts JKK, JKM and JPK are not added into YTD_JKK, YTD_JKM and
        /// YTD_JPK by these setters. Each year-to-date figure must be updated on its own.
        /// </summary>
        private double _JKK = 0;
        public double JKK
        {
            get { return _JKK; }
            set { _JKK = value; }
        }

        private double _JKM = 0;
        public double JKM
        {
            get { return _JKM; }
            set { _JKM = value; }
        }

        private double _JPK = 0;
        public double JPK
        {
            get { return _JPK; }
            set { _JPK = value; }
        }

        private double _JKN_EE = 0;
        public double JKN_EE
        {
            get { return _JKN_EE; }
            set { _JKN_EE = value; }
        }

        private double _JKN_ER = 0;
        public double JKN_ER
        {
            get { return _JKN_ER; }
            set { _JKN_ER = value; }
        }

        private double _YTD_JKK = 0;
        public double YTD_JKK
        {
            get { return _YTD_JKK; }
            set { _YTD_JKK = value; }
        }

        private double _YTD_JKM = 0;
        public double YTD_JKM
        {
            get { return _YTD_JKM; }
            set { _YTD_JKM = value; }
        }

        private double _YTD_JPK = 0;
        public double YTD_JPK
        {
            get { return _YTD_JPK; }
            set { _YTD_JPK = value; }
        }

        private double _YTD_GROSS = 0;
        public double YTD_GROSS
        {
            get { return _YTD_GROSS; }
            set { _YTD_GROSS = value; }
        }

        private double _YTD_INCO = 0;
        public double YTD_INCO
        {
            get { return _YTD_INCO; }
            set { _YTD_INCO = value; }
        }

        private double _TOTAL_INCOME = 0;
        public double TOTAL_INCOME
        {
            get { return _TOTAL_INCOME; }
            set { _TOTAL_INCOME = value; }
        }

        private double _YTD_JHTEE = 0;
        public double YTD_JHTEE
        {
            get { return _YTD_JHTEE; }
            set { _YTD_JHTEE = value; }
        }

        private double _YTD_EE = 0;
        public double YTD_EE
        {
            get { return _YTD_EE; }
            set { _YTD_EE = value; }
        }

        /// <summary>
        /// YTD_ER reads and writes the field _ER, not a _YTD_ER field. Any code that writes _ER
        /// directly changes YTD_ER.
        /// </summary>
        private double _ER = 0;
        public double YTD_ER
        {
            get { return _ER; }
            set { _ER = value; }
        }


        private double _YTD_JKN_ER = 0;
        public double YTD_JKN_ER
        {
            get { return _YTD_JKN_ER; }
            set { _YTD_JKN_ER = value; }
        }

        private double _YTD_JPEE = 0;
        public double YTD_JPEE
        {
            get { return _YTD_JPEE; }
            set { _YTD_JPEE = value; }
        }

        private double _YTD_JPER = 0;
        public double YTD_JPER
        {
            get { return _YTD_JPER; }
            set { _YTD_JPER = value; }
        }

        /// <summary>
        /// EE uses _EE, which is separate from YTD_EE's _YTD_EE and from _ER above.
        /// </summary>
        private double _EE = 0;
        public double EE
        {
            get { return _EE; }
            set { _EE = value; }
        }

        private double _BONUSWAGES = 0;
        public double BONUSWAGES
        {
            get { return _BONUSWAGES; }
            set { _BONUSWAGES = value; }
        }

        /// <summary>
        /// Stored as a double that starts at 0, unlike CUST_JOB_TITLE, which is a string. The two
        /// are not linked.
        /// </summary>
        private double _JOBTITLE = 0;
        public double JOBTITLE
        {
            get { return _JOBTITLE; }
            set { _JOBTITLE = value; }
        }

        private string _IS_CONTRIBUTE_JAMSOS = "";
        public string IS_CONTRIBUTE_JAMSOS
        {
            get { return _IS_CONTRIBUTE_JAMSOS; }
            set { _IS_CONTRIBUTE_JAMSOS = value; }
        }

        private double _YTD_JOBTITLE = 0;
        public double YTD_JOBTITLE
        {
            get { return _YTD_JOBTITLE; }
            set { _YTD_JOBTITLE = value; }
        }

        private double _YTD_JSTWAGES = 0;
        public double YTD_JSTWAGES
        {
            get { return _YTD_JSTWAGES; }
            set { _YTD_JSTWAGES = value; }
        }

        private double _YTD_NADJUSTWAGES = 0;
        public double YTD_NADJUSTWAGES
        {
            get { return _YTD_NADJUSTWAGES; }
            set { _YTD_NADJUSTWAGES = value; }
        }

        private double _YTD_TAXWAGES = 0;
        public double YTD_TAXWAGES
        {
            get { return _YTD_TAXWAGES; }
            set { _YTD_TAXWAGES = value; }
        }

        private double _YTD_BONUSWAGES = 0;
        public double YTD_BONUSWAGES
        {
            get { return _YTD_BONUSWAGES; }
            set { _YTD_BONUSWAGES = value; }
        }

        private double _YTD_BASIC = 0;
        public double YTD_BASIC
        {
            get { return _YTD_BASIC; }
            set { _YTD_BASIC = value; }
        }

        private double _SERVICEMONTH = 0;
        public double SERVICEMONTH
        {
            get { return _SERVICEMONTH; }
            set { _SERVICEMONTH = value; }
        }

        private string _INCOME_TAX_NO = "";
        public string INCOME_TAX_NO
        {
            get { return _INCOME_TAX_NO; }
            set { _INCOME_TAX_NO = value; }
        }

        /// <summary>
        /// REASON_TERMINATE_CODE and EXPATRIATE start as the text "0", not the number 0 or an empty
        /// string. A check against "" will not treat an untouched instance as empty.
        /// </summary>
        private string _REASON_TERMINATE_CODE = "0";
        public string REASON_TERMINATE_CODE
        {
            get { return _REASON_TERMINATE_CODE; }
            set { _REASON_TERMINATE_CODE = value; }
        }

        private string _EXPATRIATE = "0";
        public string EXPATRIATE
        {
            get { return _EXPATRIATE; }
            set { _EXPATRIATE = value; }
        }

        /// <summary>
        /// F_INCO reads and writes _LOACL_INCO. Search for that spelling to find every use of the
        /// storage.
        /// </summary>
        private double _LOACL_INCO = 0;
        public double F_INCO
        {
            get { return _LOACL_INCO; }
            set { _LOACL_INCO = value; }
        }

        private double _ORIGINAL_TAX_SALARY = 0;
        public double ORIGINAL_TAX_SALARY
        {
            get { return _ORIGINAL_TAX_SALARY; }
            set { _ORIGINAL_TAX_SALARY = value; }
        }

        private double _BASEPREVIOUSSALARY = 0;
        public double BASEPREVIOUSSALARY
        {
            get { return _BASEPREVIOUSSALARY; }
            set { _BASEPREVIOUSSALARY = value; }
        }

        /// <summary>
        /// A text flag that starts at "N", like the other "N" defaults above.
        /// </summary>
        private string _IS_ADJ_BASIC = "N";
        public string IS_ADJ_BASIC
        {
            get { return _IS_ADJ_BASIC; }
            set { _IS_ADJ_BASIC = value; }
        }

        private double _BACK_PAY_SALARY = 0;
        public double BACK_PAY_SALARY
        {
            get { return _BACK_PAY_SALARY; }
            set { _BACK_PAY_SALARY = value; }
        }

        /// <summary>
        /// IsComputeTaxRefund overwrites this on every call. A value set through this property
        /// survives only until the next call.
        /// </summary>
        private bool _COMPUTE_TFUND = false;
        public bool COMPUTE_TFUND
        {
            get { return _COMPUTE_TFUND; }
            set { _COMPUTE_TFUND = value; }
        }

        /// <summary>
        /// JP_MAX and JK_MAX are stored caps. Nothing here applies them to JPK or JKK.
        /// </summary>
        private double _JP_MAX = 0;
        public double JP_MAX
        {
            get { return _JP_MAX; }
            set { _JP_MAX = value; }
        }

        private double _JK_MAX = 0;
        public double JK_MAX
        {
            get { return _JK_MAX; }
            set { _JK_MAX = value; }
        }

        private int _JCC = 0;
        public int JCC
        {
            get { return _JCC; }
            set { _JCC = value; }
        }

        /// <summary>
        /// Starts false. Nothing in this class sets or reads it.
        /// </summary>
        private bool _IsIncrementThisMonth = false;
        public bool IsIncrementThisMonth
        {
            get { return _IsIncrementThisMonth; }
            set { _IsIncrementThisMonth = value; }
        }

        /// <summary>
        /// Reads and writes _PayEffDate directly.
        /// </summary>
        public DateTime PayEffDate
        {
            get { return _PayEffDate; }
            set { _PayEffDate = value; }
        }

        /// <summary>
        /// Decides whether this run should compute a tax refund and stores the answer in
        /// COMPUTE_TFUND instead of returning it. Only EMPSTATUS "RE" or "TD" can give true. For
        /// those statuses, true results when Com's last payment date falls in the same year and
        /// month as PERIOD, or when Com.LAST_PAYMENT_DATE_STATUS is true. EMPSTATUS, PERIOD and Com
        /// must be set before the call.
        /// </summary>
        protected void IsComputeTaxRefund()
        {
            // The reset comes first so that a true left over from an earlier call cannot survive
            // when the status no longer qualifies. Without it, every path that sets nothing would
            // keep the old answer.
            COMPUTE_TFUND = false;
            // An exact, case-sensitive match. Values such as "re" or "RE " fall through and leave
            // the flag false.
            if (EMPSTATUS == "RE" || EMPSTATUS == "TD")
            {
                // Builds a year-month key by appending the two-digit month to the year. Month 3
                // pads to "03", so the key is the four-digit year followed by "03". Without the
                // padding, month 3 would give one digit fewer and could never equal a
                // six-character period.
                string _PARAM = Com.LAST_PAYMENT_DATE.Year.ToString() + Com.LAST_PAYMENT_DATE.Month.ToString().PadLeft(2, '0');
                // An ordinal string comparison, so PERIOD must use the same
                // year-then-two-digit-month form exactly. An equal date in another format does not
                // match.
                if (_PARAM == PERIOD)
                {
                    COMPUTE_TFUND = true;
                }
                else
                {
                    // When the month differs, the outcome depends only on the boolean in Com. If
                    // that is false, the reset value of false stands.
                    if (Com.LAST_PAYMENT_DATE_STATUS == true)
                        COMPUTE_TFUND = true;
                }
            }
        }

        /// <summary>
        /// Returns column text for a query: when ISENCRYPT is "T", a decrypting wrapper for reads
        /// or an encrypting wrapper for writes; otherwise the column exactly as passed. IsSelect
        /// picks the direction.
        /// </summary>
        public string DoEncryptDecrypt(string column, bool IsSelect)
        {
            // The comparison is case-sensitive. Any other ISENCRYPT value, including "t", an empty
            // string or null, takes the plain branch.
            if (ISENCRYPT == "T")
            {
                // For reads, the output of Query.Decrypt is followed directly by the original
                // column text, with nothing between them. For writes, only the output of
                // Query.Encrypt is returned. ISENCRYPT is passed through in both cases.
                string eColumn = IsSelect == true ? Query.Decrypt(column, ISENCRYPT) + column : Query.Encrypt(column, ISENCRYPT);
                // column is a by-value parameter, so this assignment changes only the local copy
                // and not the caller's variable.
                column = eColumn;

                return eColumn;
            }
            else
            {
                // Returned unchanged, so callers get the same string they passed in when ISENCRYPT
                // is not "T".
                return column;
            }
        }

        /// <summary>
        /// A decrypt-only variant of DoEncryptDecrypt. When ISENCRYPT is "T" it returns just the
        /// output of Query.Decrypt, without the column text appended. It has no encrypt path, so it
        /// serves only reads.
        /// </summary>
        public string DoEncryptDecryptWithAlias(string column)
        {
            // Follows the same case-sensitive "T" rule as DoEncryptDecrypt. Any other value
            // returns the column as given.
            string eColumn = ISENCRYPT == "T" ? Query.Decrypt(column, ISENCRYPT) : column;
            column = eColumn;
            return eColumn;
        }
    }
}
