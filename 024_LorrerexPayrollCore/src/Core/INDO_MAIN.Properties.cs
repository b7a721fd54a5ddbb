/*
 * Holds the working values of one INDO_MAIN instance as public read-write properties. Each
 * property returns and replaces one field, with no checks, conversion, rounding or side effects.
 * Amounts and rates are doubles, and some yes/no switches are bools while others are free strings.
 * Dates are DateTime, durations are TimeSpan, and tabular results are DataTable references kept
 * next to a database connection and transaction. Because no setter recomputes anything, related
 * values never update each other, so callers may set them in any order but must keep linked values
 * consistent themselves.
 */
namespace Lorrerex.PayrollCore.Core
{
    using System;
    using System.Data;

    public partial class INDO_MAIN
    {
        /// <summary>
        /// NPREVGRP_AMOUNT and NGRP_AMOUNT are separate fields, and writing one leaves the other
        /// unchanged. To keep the current amount as the previous one, a caller must copy it into
        /// NPREVGRP_AMOUNT before overwriting NGRP_AMOUNT.
        /// </summary>
        public double NPREVGRP_AMOUNT
        {
            get { return _NPREVGRP_AMOUNT; }
            set { _NPREVGRP_AMOUNT = value; }
        }

        public double NGRP_AMOUNT
        {
            get { return _NGRP_AMOUNT; }
            set { _NGRP_AMOUNT = value; }
        }

        /// <summary>
        /// The rates here accept any double, including zero, negatives or NaN. A value computed as
        /// 3000 / 26 is kept as 115.38461538461539, with no rounding to a fixed number of places.
        /// </summary>
        public double NLABSRATE
        {
            get { return _NLABSRATE; }
            set { _NLABSRATE = value; }
        }
        public double NLNPLRATE
        {
            get { return _NLNPLRATE; }
            set { _NLNPLRATE = value; }
        }
        public double NLNPLHRRATE
        {
            get { return _NLNPLHRRATE; }
            set { _NLNPLHRRATE = value; }
        }
        /// <summary>
        /// The value is an int, so it cannot hold a fraction. Assigning a double needs an explicit
        /// cast, which truncates 12.9 to 12. Zero is accepted as given.
        /// </summary>
        public int NMONTHPERYEAR
        {
            get { return _NMONTHPERYEAR; }
            set { _NMONTHPERYEAR = value; }
        }

        public double NACTSALARY
        {
            get { return _NACTSALARY; }
            set { _NACTSALARY = value; }
        }

        public double BASEOTPREVIOUSSALARY
        {
            get { return _BASEOTPREVIOUSSALARY; }
            set { _BASEOTPREVIOUSSALARY = value; }
        }
        /// <summary>
        /// NCPFAWCAP is independent of NCPFAWWAGE and CPFAWWAGE, and no setter clamps a wage to
        /// this cap. A wage above the cap stays above it unless the caller limits it.
        /// </summary>
        public double NCPFAWCAP
        {
            get { return _NCPFAWCAP; }
            set { _NCPFAWCAP = value; }
        }
        /// <summary>
        /// MVP9397 and MVP2000 are separate bools, so both can be true at once; nothing here makes
        /// them mutually exclusive.
        /// </summary>
        public bool MVP9397
        {
            get { return _MVP9397; }
            set { _MVP9397 = value; }
        }
        public bool MVP2000
        {
            get { return _MVP2000; }
            set { _MVP2000 = value; }
        }
        public double NCPFAWWAGE
        {
            get { return _NCPFAWWAGE; }
            set { _NCPFAWWAGE = value; }
        }
        /// <summary>
        /// No rounding is applied, so a sum such as 0.1 + 0.2 is stored as 0.30000000000000004. Any
        /// rounding to a fixed number of places must happen before the value is assigned.
        /// </summary>
        public double EMPLOYEECPFPAY
        {
            get { return _EMPLOYEECPFPAY; }
            set { _EMPLOYEECPFPAY = value; }
        }
        public double EMPLOYERCPFPAY
        {
            get { return _EMPLOYERCPFPAY; }
            set { _EMPLOYERCPFPAY = value; }
        }
        /// <summary>
        /// INCLUDEVOLUNTORY is a string rather than a bool, so any test on it depends on the exact
        /// text stored. For example, "Y", "y" and "Y " are three different values, and null is
        /// accepted.
        /// </summary>
        public string INCLUDEVOLUNTORY
        {
            get { return _INCLUDEVOLUNTORY; }
            set { _INCLUDEVOLUNTORY = value; }
        }
        public bool IS_FWL_CONVERT_PR
        {
            get { return _IS_FWL_CONVERT_PR; }
            set { _IS_FWL_CONVERT_PR = value; }
        }

        public double NINSNPLDAY
        {
            get { return _NINSNPLDAY; }
            set { _NINSNPLDAY = value; }
        }

        public double NSINDA_WAGE
        {
            get { return _NSINDA_WAGE; }
            set { _NSINDA_WAGE = value; }
        }

        /// <summary>
        /// The factor is stored as given: 0.5 stays 0.5, and nothing limits it to the range 0 to 1.
        /// </summary>
        public double NPRORATE_CPFOW_FACTOR
        {
            get { return _NPRORATE_CPFOW_FACTOR; }
            set { _NPRORATE_CPFOW_FACTOR = value; }
        }
        /// <summary>
        /// LOCAL_CURR_CODE, FCURR_CODE and NEXRATE are held separately, and the rate is not derived
        /// from either code. Changing a code leaves NEXRATE at its last assigned value until it is
        /// set as well.
        /// </summary>
        public string LOCAL_CURR_CODE
        {
            get { return _LOCAL_CURR_CODE; }
            set { _LOCAL_CURR_CODE = value; }
        }
        public double NINCREMENT
        {
            get { return _NINCREMENT; }
            set { _NINCREMENT = value; }
        }
        public double NEXRATE
        {
            get { return _NEXRATE; }
            set { _NEXRATE = value; }
        }
        public bool ISSHOWMESSAGE
        {
            get { return _ISSHOWMESSAGE; }
            set { _ISSHOWMESSAGE = value; }
        }

        /// <summary>
        /// IS_MALAYSIA_PAYROLL and COUNTRY are independent strings; setting one neither changes nor
        /// checks the other, so the two can disagree.
        /// </summary>
        public string IS_MALAYSIA_PAYROLL
        {
            get { return _IS_MALAYSIA_PAYROLL; }
            set { _IS_MALAYSIA_PAYROLL = value; }
        }
        public string COUNTRY
        {
            get { return _COUNTRY; }
            set { _COUNTRY = value; }
        }
        public string EMPLOYEERESULTS
        {
            get { return _EMPLOYEERESULTS; }
            set { _EMPLOYEERESULTS = value; }
        }
        public string PRORATE_ALLW_FMLR
        {
            get { return _PRORATE_ALLW_FMLR; }
            set { _PRORATE_ALLW_FMLR = value; }
        }

        public string BATCH_GROUP
        {
            get { return _BATCH_GROUP; }
            set { _BATCH_GROUP = value; }
        }

        /// <summary>
        /// TimeSpan is a value type, so the getter hands back a copy, and a change must be written
        /// back through the setter. Compound assignment does this: TOTALSHIFT +=
        /// TimeSpan.FromHours(8) on a stored 16 hours reads back as 1.00:00:00.
        /// </summary>
        public TimeSpan TOTALSHIFT
        {
            get { return _TOTALSHIFT; }
            set { _TOTALSHIFT = value; }
        }

        public double NTOTAL_SF
        {
            get { return _NTOTAL_SF; }
            set { _NTOTAL_SF = value; }
        }

        public bool RECALC
        {
            get { return _RECALC; }
            set { _RECALC = value; }
        }
        /// <summary>
        /// Every read returns the same DataTable object, so rows added or removed through the
        /// returned reference are seen by every later reader. Assigning a new table only swaps the
        /// reference and leaves the old table's rows as they were. Null is accepted.
        /// </summary>
        public DataTable TEMP_RESULTS
        {
            get { return _TEMP_RESULTS; }
            set { _TEMP_RESULTS = value; }
        }
        /// <summary>
        /// The result tables are separate references, so clearing one does not clear the others. If
        /// the same DataTable is assigned to two of these properties, both names share one set of
        /// rows.
        /// </summary>
        public DataTable TEMP_RESULTS_OT
        {
            get { return _TEMP_RESULTS_OT; }
            set { _TEMP_RESULTS_OT = value; }
        }
        public DataTable TEMP_RESULTS_ALLOWANCE
        {
            get { return _TEMP_RESULTS_ALLOWANCE; }
            set { _TEMP_RESULTS_ALLOWANCE = value; }
        }
        public DataTable TEMP_RESULTS_NPLABSENT
        {
            get { return _TEMP_RESULTS_NPLABSENT; }
            set { _TEMP_RESULTS_NPLABSENT = value; }
        }
        public DataTable TEMP_RESULTS_SHIFT
        {
            get { return _TEMP_RESULTS_SHIFT; }
            set { _TEMP_RESULTS_SHIFT = value; }
        }
        public DataTable TEMP_RESULTS_RESTDAY
        {
            get { return _TEMP_RESULTS_RESTDAY; }
            set { _TEMP_RESULTS_RESTDAY = value; }
        }
        public TimeSpan TOTALRESTDAY
        {
            get { return _TOTALRESTDAY; }
            set { _TOTALRESTDAY = value; }
        }
        public string IS_FIX_NPL
        {
            get { return _IS_FIX_NPL; }
            set { _IS_FIX_NPL = value; }
        }
        /// <summary>
        /// ERRORCOUNT has no increment method of its own. ERRORCOUNT++ still works because C# reads
        /// the property, adds one and writes the result back, so 4 becomes 5. That read and write
        /// are two separate steps with no lock between them.
        /// </summary>
        public int ERRORCOUNT
        {
            get { return _ERRORCOUNT; }
            set { _ERRORCOUNT = value; }
        }
        /// <summary>
        /// The connection and transaction are plain references, and the setters do not open, close,
        /// begin, commit or dispose anything. Setting CONNECTIONS leaves TRANSACTIONS unchanged, so
        /// a transaction assigned with an earlier connection stays in place until it is replaced
        /// too.
        /// </summary>
        public IDbConnection CONNECTIONS
        {
            get { return _CONNECTIONS; }
            set { _CONNECTIONS = value; }
        }
        public IDbTransaction TRANSACTIONS
        {
            get { return _TRANSACTIONS; }
            set { _TRANSACTIONS = value; }
        }
        /// <summary>
        /// ORIGINALBASESALARY, MODIFYBASESALARY, BASESALARY and BASEPREVIOUSSALARY each have their
        /// own field. Writing BASESALARY leaves the others unchanged, so an earlier amount kept in
        /// one of them must be copied in before BASESALARY is overwritten.
        /// </summary>
        public double ORIGINALBASESALARY
        {
            get { return _ORIGINALBASESALARY; }
            set { _ORIGINALBASESALARY = value; }
        }
        public string CODE15
        {
            get { return _CODE15; }
            set { _CODE15 = value; }
        }
        public string CODE12
        {
            get { return _CODE12; }
            set { _CODE12 = value; }
        }
        /// <summary>
        /// RELOADBASIC and RECALNETTWAGE are plain bools. Setting them to true runs no work here,
        /// and they stay true until assigned false.
        /// </summary>
        public bool RELOADBASIC
        {
            get { return _RELOADBASIC; }
            set { _RELOADBASIC = value; }
        }
       
        public bool RECALNETTWAGE
        {
            get { return _RECALNETTWAGE; }
            set { _RECALNETTWAGE = value; }
        }
        public bool PAYTRXGENERATEDB4
        {
            get { return _PAYTRXGENERATEDB4; }
            set { _PAYTRXGENERATEDB4 = value; }
        }
        public double NTOTAL_OT
        {
            get { return _NTOTAL_OT; }
            set { _NTOTAL_OT = value; }
        }


        public double NTOTAL_NPL
        {
            get { return _NTOTAL_NPL; }
            set { _NTOTAL_NPL = value; }
        }
        public double NCPFWAGE
        {
            get { return _NCPFWAGE; }
            set { _NCPFWAGE = value; }
        }
        public double MODIFYBASESALARY
        {
            get { return _MODIFYBASESALARY; }
            set { _MODIFYBASESALARY = value; }
        }
        /// <summary>
        /// NMAXHOUR and OT_HRS_CEILING accept any double, and nothing checks how one compares with
        /// the other.
        /// </summary>
        public double NMAXHOUR
        {
            get { return _NMAXHOUR; }
            set { _NMAXHOUR = value; }
        }
        public double OT_HRS_CEILING
        {
            get { return _OT_HRS_CEILING; }
            set { _OT_HRS_CEILING = value; }
        }
        /// <summary>
        /// CUSTOMID, CUSTOMID1 and CUSTOMID2 are three independent strings; writing CUSTOMID1 does
        /// not touch CUSTOMID or CUSTOMID2.
        /// </summary>
        public string CUSTOMID1
        {
            get { return _CUSTOMID1; }
            set { _CUSTOMID1 = value; }
        }

        public string CUSTOMID
        {
            get { return _CUSTOMID; }
            set { _CUSTOMID = value; }
        }
        public string CUSTOMID2
        {
            get { return _CUSTOMID2; }
            set { _CUSTOMID2 = value; }
        }
      
        public double BONUS_FACTOR
        {
            get { return _BONUS_FACTOR; }
            set { _BONUS_FACTOR = value; }
        }
        /// <summary>
        /// GYEAR, GMONTH and GDAY are separate ints with no date check, so GMONTH = 13, or GDAY =
        /// 31 with GMONTH = 2, is accepted. Building a date from such parts with new
        /// DateTime(GYEAR, GMONTH, GDAY) throws ArgumentOutOfRangeException.
        /// </summary>
        public int GYEAR
        {
            get { return _GYEAR; }
            set { _GYEAR = value; }
        }
        public int GMONTH
        {
            get { return _GMONTH; }
            set { _GMONTH = value; }
        }
        public int GDAY
        {
            get { return _GDAY; }
            set { _GDAY = value; }
        }
        /// <summary>
        /// MSOMAX and MSOADDMAX are stored apart from NMSOWAGE, and no capping happens when any of
        /// them is assigned.
        /// </summary>
        public double MSOMAX
        {
            get { return _MSOMAX; }
            set { _MSOMAX = value; }
        }
        public double MSOADDMAX
        {
            get { return _MSOADDMAX; }
            set { _MSOADDMAX = value; }
        }
        public string ADD_FUND
        {
            get { return _ADD_FUND; }
            set { _ADD_FUND = value; }
        }

        public string IS_FIX_GRP
        {
            get { return _IS_FIX_GRP; }
            set { _IS_FIX_GRP = value; }
        }
        public int SHF_AVG_MTH
        {
            get { return _SHF_AVG_MTH; }
            set { _SHF_AVG_MTH = value; }
        }
        public string DEDUCT_MID_CPF
        {
            get { return _DEDUCT_MID_CPF; }
            set { _DEDUCT_MID_CPF = value; }
        }
        public string ISINCPREFIXS
        {
            get { return _ISINCPREFIXS; }
            set { _ISINCPREFIXS = value; }
        }
        public string CODE4
        {
            get { return _CODE4; }
            set { _CODE4 = value; }
        }
        public string CODE2
        {
            get { return _CODE2; }
            set { _CODE2 = value; }
        }
        public string OEA_IRA
        {
            get { return _OEA_IRA; }
            set { _OEA_IRA = value; }
        }
        /// <summary>
        /// The issue, expiry and cancel dates are separate DateTime values with no ordering check.
        /// An expiry earlier than the issue date is kept exactly as given.
        /// </summary>
        public DateTime EMP_PASS_ISSUE_DATE
        {
            get { return _EMP_PASS_ISSUE_DATE; }
            set { _EMP_PASS_ISSUE_DATE = value; }
        }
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
        public double EE_VOLNTRY_FUND
        {
            get { return _EE_VOLNTRY_FUND; }
            set { _EE_VOLNTRY_FUND = value; }
        }
        public double ER_VOLNTRY_FUND
        {
            get { return _ER_VOLNTRY_FUND; }
            set { _ER_VOLNTRY_FUND = value; }
        }
        public string FUND_CLASS
        {
            get { return _FUND_CLASS; }
            set { _FUND_CLASS = value; }
        }
        public string VOLNTRY_DESC
        {
            get { return _VOLNTRY_DESC; }
            set { _VOLNTRY_DESC = value; }
        }
        public string CP38_CODE
        {
            get { return _CP38_CODE; }
            set { _CP38_CODE = value; }
        }
        public string CODE6
        {
            get { return _CODE6; }
            set { _CODE6 = value; }
        }
        public string CODE7
        {
            get { return _CODE7; }
            set { _CODE7 = value; }
        }
        public string PREMIUM
        {
            get { return _PREMIUM; }
            set { _PREMIUM = value; }
        }
        public string CODE1
        {
            get { return _CODE1; }
            set { _CODE1 = value; }
        }

        /// <summary>
        /// OT_CEILING_BASIC is a string switch beside the numeric OT_CEILING_MAX and
        /// OT_CEILING_MIN. Nothing ensures OT_CEILING_MIN is at most OT_CEILING_MAX, so a minimum
        /// of 500 with a maximum of 300 is stored unchanged.
        /// </summary>
        public string OT_CEILING_BASIC
        {
            get { return _OT_CEILING_BASIC; }
            set { _OT_CEILING_BASIC = value; }
        }

        public double OT_CEILING_MAX
        {
            get { return _OT_CEILING_MAX; }
            set { _OT_CEILING_MAX = value; }
        }

        public double OT_CEILING_MIN
        {
            get { return _OT_CEILING_MIN; }
            set { _OT_CEILING_MIN = value; }
        }
      
        public string CLASSIFICATION_CODE
        {
            get { return _CLASSIFICATION_CODE; }
            set { _CLASSIFICATION_CODE = value; }
        }
        public string AUDIT
        {
            get { return _AUDIT; }
            set { _AUDIT = value; }
        }
        public string RFUND_CODE1
        {
            get { return _RFUND_CODE1; }
            set { _RFUND_CODE1 = value; }
        }
        public string RFUND_CODE2
        {
            get { return _RFUND_CODE2; }
            set { _RFUND_CODE2 = value;  }
        }
        public string NK_NO
        {
            get { return _NK_NO; }
            set { _NK_NO = value; }
        }
        /// <summary>
        /// SVS_PERCENT is stored as written, with no scaling. Whether 5 or 0.05 stands for five
        /// percent depends only on the code that reads it.
        /// </summary>
        public double SVS_PERCENT
        {
            get { return _SVS_PERCENT; }
            set { _SVS_PERCENT = value; }
        }
        public double POINT_AMT
        {
            get { return _POINT_AMT; }
            set { _POINT_AMT = value; }
        }
        public string SVS_PERIOD
        {
            get { return _SVS_PERIOD; }
            set { _SVS_PERIOD = value; }
        }
        public double SERVICE_POINT
        {
            get { return _SERVICE_POINT; }
            set { _SERVICE_POINT = value; }
        }
        public string HIRE_TERMINATE_PRORATE
        {
            get { return _HIRE_TERMINATE_PRORATE; }
            set { _HIRE_TERMINATE_PRORATE = value; }
        }
        /// <summary>
        /// HIRE_TRMT_FLATDAY is an int, while IS_HIRE_TRMT_PRORATE and HIRE_TERMINATE_PRORATE are
        /// strings. All three are set independently, so a flat day count can be present whatever
        /// the switches hold.
        /// </summary>
        public int HIRE_TRMT_FLATDAY
        {
            get { return _HIRE_TRMT_FLATDAY; }
            set { _HIRE_TRMT_FLATDAY = value; }
        }
        public string IS_HIRE_TRMT_PRORATE
        {
            get { return _IS_HIRE_TRMT_PRORATE; }
            set { _IS_HIRE_TRMT_PRORATE = value; }
        }

        public string MVC
        {
            get { return _MVC; }
            set { _MVC = value; }
        }

        public string SUBJECT_NPL
        {
            get { return _SUBJECT_NPL; }
            set { _SUBJECT_NPL = value; }
        }
        public double LASTMTHSALARY
        {
            get { return _LASTMTHSALARY; }
            set { _LASTMTHSALARY = value; }
        }
        /// <summary>
        /// NEW_MVC and OLD_MVC are doubles while MVC is a string. Assigning one does not parse
        /// into, or format from, the others.
        /// </summary>
        public double NEW_MVC
        {
            get { return _NEW_MVC; }
            set { _NEW_MVC = value; }
        }
        public double OLD_MVC
        {
            get { return _OLD_MVC; }
            set { _OLD_MVC = value; }
        }
        public string GRADE_CODE
        {
            get { return _GRADE_CODE; }
            set { _GRADE_CODE = value; }
        }
        public string JOB_GRADE_CODE
        {
            get { return _JOB_GRADE_CODE; }
            set { _JOB_GRADE_CODE = value; }
        }
        public string SECTION_CODE
        {
            get { return _SECTION_CODE; }
            set { _SECTION_CODE = value; }
        }
        public string USERIDNUMBER
        {
            get { return _USERIDNUMBER; }
            set { _USERIDNUMBER = value; }
        }
        public string USERNAME
        {
            get { return _USERNAME; }
            set { _USERNAME = value; }
        }
        public string CHECKTERM
        {
            get { return _CHECKTERM; }
            set { _CHECKTERM = value; }
        }
        public double NTOTAL_RD
        {
            get { return _NTOTAL_RD; }
            set { _NTOTAL_RD = value; }
        }
        /// <summary>
        /// MID_MTH_AMT and MID_MTH_PERCENT are not derived from each other. Setting the percentage
        /// to 40 leaves the amount at whatever was last written.
        /// </summary>
        public double MID_MTH_AMT
        {
            get { return _MID_MTH_AMT; }
            set { _MID_MTH_AMT = value; }
        }
        public double MID_MTH_PERCENT
        {
            get { return _MID_MTH_PERCENT; }
            set { _MID_MTH_PERCENT = value; }
        }
        /// <summary>
        /// HRS_WORK_PERYEAR and DAY_WORK_PERWEEK are distinct from HRSWORKPERYEAR and
        /// DAYSWORKPERWEEK further down. Each spelling has its own field, so writing one leaves the
        /// other at its previous value.
        /// </summary>
        public double HRS_WORK_PERYEAR
        {
            get { return _HRS_WORK_PERYEAR; }
            set { _HRS_WORK_PERYEAR = value; }
        }
        public double DAY_WORK_PERWEEK
        {
            get { return _DAY_WORK_PERWEEK; }
            set { _DAY_WORK_PERWEEK = value; }
        }
        public string FUND_INITIAL 
        {
            get { return _FUND_INITIAL; }
            set { _FUND_INITIAL = value; }
        }
        public string IS_CP22A_OLD
        {
            get { return _IS_CP22A_OLD; }
            set { _IS_CP22A_OLD = value; }
        }
        public string IS_SEMI_MTH
        {
            get { return _IS_SEMI_MTH; }
            set { _IS_SEMI_MTH = value; }
        }
        public string FCURR_CODE
        {
            get { return _FCURR_CODE; }
            set { _FCURR_CODE = value; }
        }
        /// <summary>
        /// These TimeSpan totals can be accumulated with +=: TOTALCPF at 1.5 seconds plus 0.25
        /// seconds reads back as 1.75 seconds. Nothing here resets them, so they keep growing until
        /// each is assigned TimeSpan.Zero.
        /// </summary>
        public TimeSpan TOTALEXECUTIONTIME
        {
            get { return _TOTALEXECUTIONTIME; }
            set { _TOTALEXECUTIONTIME = value; }
        }
        public TimeSpan TOTALINITIALIZATION
        {
            get { return _TOTALINITIALIZATION; }
            set { _TOTALINITIALIZATION = value; }
        }
        public TimeSpan TOTALBASIC
        {
            get { return _TOTALBASIC; }
            set { _TOTALBASIC = value; }
        }
        public TimeSpan TOTALCPF
        {
            get { return _TOTALCPF; }
            set { _TOTALCPF = value; }
        }
        public TimeSpan TOTALGRP
        {
            get { return _TOTALGRP; }
            set { _TOTALGRP = value; }
        }
        public TimeSpan TOTALLEAVE
        {
            get { return _TOTALLEAVE; }
            set { _TOTALLEAVE = value; }
        }
        public TimeSpan TOTALALLOW
        {
            get { return _TOTALALLOW; }
            set { _TOTALALLOW = value; }
        }
        public TimeSpan TOTALOT
        {
            get { return _TOTALOT; }
            set { _TOTALOT = value; }
        }
        public TimeSpan B4PAYTRX
        {
            get { return _B4PAYTRX; }
            set { _B4PAYTRX = value; }
        }
        public TimeSpan CALCNPLOTGRP
        {
            get { return _CALCNPLOTGRP; }
            set { _CALCNPLOTGRP = value; }
        }
        public TimeSpan TEST
        {
            get { return _TEST; }
            set { _TEST = value; }
        }
        public TimeSpan CLEANUP
        {
            get { return _CLEANUP; }
            set { _CLEANUP  = value; }
        }
       
        /// <summary>
        /// EMPCODE, PERIOD, LASTPERIOD, CYCLE and LVYEAR are plain strings. PERIOD and LASTPERIOD
        /// are not checked against each other or against the period dates below.
        /// </summary>
        public string EMPCODE
        {
            get { return _EMPCODE; }
            set { _EMPCODE = value; }
        }
        public string PERIOD
        {
            get { return _PERIOD; }
            set { _PERIOD = value; }
        }
        public string LASTPERIOD
        {
            get { return _LASTPERIOD; }
            set { _LASTPERIOD = value; }
        }
        public string CYCLE
        {
            get { return _CYCLE; }
            set { _CYCLE = value; }
        }
        public string LVYEAR
        {
            get { return _LVYEAR; }
            set { _LVYEAR = value; }
        }
        public string SVNAME
        {
            get { return _SVNAME; }
            set { _SVNAME = value; }
        }
        public string DBNAME
        {
            get { return _DBNAME; }
            set { _DBNAME = value; }
        }
        public string USERID
        {
            get { return _USERID; }
            set { _USERID = value;}
        }
        public string PASSWD
        {
            get { return _PASSWD; }
            set { _PASSWD = value; }
        }
     
        /// <summary>
        /// PERIODSTARTDATE, PERIODMIDDATE and PERIODENDDATE have no ordering check, so a mid date
        /// outside the start-to-end range is kept. NMONTH and NYEAR are not derived from these
        /// dates either.
        /// </summary>
        public DateTime PERIODSTARTDATE
        {
            get { return _PERIODSTARTDATE; }
            set { _PERIODSTARTDATE = value; }
        }
        public DateTime PERIODMIDDATE
        {
            get { return _PERIODMIDDATE; }
            set { _PERIODMIDDATE = value; }
        }
        public DateTime PERIODENDDATE
        {
            get { return _PERIODENDDATE; }
            set { _PERIODENDDATE = value; }
        }
        public DateTime PROGRESSIONDATE
        {
            get { return _PROGRESSIONDATE; }
            set { _PROGRESSIONDATE = value; }
        }
        public DateTime PAYMENTDATE
        {
            get { return _PAYMENTDATE; }
            set { _PAYMENTDATE = value; }
        }
        /// <summary>
        /// WORKDAYFIRSTHALF and WORKDAYSECONDHALF are stored separately, and DAYSWORKPERMONTH is
        /// not computed from them. A total such as 11 + 11.5 = 22.5 has to be worked out and
        /// assigned by the caller.
        /// </summary>
        public double WORKDAYFIRSTHALF
        {
            get { return _WORKDAYFIRSTHALF; }
            set { _WORKDAYFIRSTHALF = value; }
        }
        public double WORKDAYSECONDHALF
        {
            get { return _WORKDAYSECONDHALF; }
            set { _WORKDAYSECONDHALF = value; }
        }
        public double INCREMENTAMT
        {
            get { return _INCREMENTAMT; }
            set {_INCREMENTAMT = value; }
        }
        /// <summary>
        /// The current, previous and plain daily and hourly rates are six independent doubles.
        /// Writing DAILYRATE does not update HOURLYRATE, so with HRSWORKPERDAY at 8, a daily rate
        /// of 120 still needs HOURLYRATE = 15 to be assigned separately.
        /// </summary>
        public double CURRENTDAILYRATE
        {
            get { return _CURRENTDAILYRATE; }
            set { _CURRENTDAILYRATE = value; }
        }
        public double PREVIOUSDAILYRATE
        {
            get { return _PREVIOUSDAILYRATE; }
            set { _PREVIOUSDAILYRATE = value; }
        }
        public double CURRENTHOURLYRATE
        {
            get { return _CURRENTHOURLYRATE; }
            set { _CURRENTHOURLYRATE = value; }
        }
        public double PREVIOUSHOURLYRATE
        {
            get { return _PREVIOUSHOURLYRATE; }
            set { _PREVIOUSHOURLYRATE = value; }
        }
        public double DAILYRATE
        {
            get { return _DAILYRATE; }
            set { _DAILYRATE = value; }
        }
        public double HOURLYRATE
        {
            get { return _HOURLYRATE; }
            set { _HOURLYRATE = value; }
        }
        /// <summary>
        /// CPFWAGE, NONCPFWAGE and the similarly named NCPFWAGE, NCPFORDWAGE and NCPFAWWAGE each
        /// have their own storage. CPFORDWAGE and NCPFORDWAGE, for example, can hold different
        /// values at the same time.
        /// </summary>
        public double CPFWAGE
        {
            get { return _CPFWAGE; }
            set { _CPFWAGE = value; }
        }
        public double NONCPFWAGE
        {
            get { return _NONCPFWAGE; }
            set { _NONCPFWAGE = value; }
        }
        public double BASEPREVIOUSSALARY
        {
            get { return _BASEPREVIOUSSALARY; }
            set { _BASEPREVIOUSSALARY = value; }
        }
        public double BASESALARY
        {
            get { return _BASESALARY; }
            set { _BASESALARY = value; }
        }
        public double HRSWORKPERYEAR
        {
            get { return _HRSWORKPERYEAR; }
            set { _HRSWORKPERYEAR = value; }
        }
        public double HRSWORKPERDAY
        {
            get { return _HRSWORKPERDAY; }
            set { _HRSWORKPERDAY = value; }
        }
        public double DAYSWORKPERMONTH
        {
            get { return _DAYSWORKPERMONTH; }
            set { _DAYSWORKPERMONTH = value; }
        }
        public double DAYSWORKPERWEEK
        {
            get { return _DAYSWORKPERWEEK; }
            set { _DAYSWORKPERWEEK = value; }
        }
        public double DAYSPERMONTH
        {
            get { return _DAYSPERMONTH; }
            set { _DAYSPERMONTH = value; }
        }
        public double WKDAYVALUE
        {
            get { return _WKDAYVALUE; }
            set { _WKDAYVALUE = value; }
        }
        public double NWKMONTH
        {
            get { return _NWKMONTH; }
            set { _NWKMONTH = value; }
        }
        public double LASTMTHNDAYS
        {
            get { return _LASTMTHNDAYS; }
            set { _LASTMTHNDAYS = value; }
        }
        public double NACCUMNVC
        {
            get { return _NACCUMNVC; }
            set { _NACCUMNVC = value; }
        }
        public double INCREMENT_OFFSET
        {
            get { return _INCREMENT_OFFSET; }
            set { _INCREMENT_OFFSET = value; }
        }
        public double NCPFORDWAGE
        {
            get { return _NCPFORDWAGE; }
            set { _NCPFORDWAGE = value; }
        }
        public string COMPANY
        {
            get { return _COMPANY; }
            set { _COMPANY = value; }
        }
        public string DEPARTMENT
        {
            get { return _DEPARTMENT; }
            set { _DEPARTMENT = value; }
        }
        public string COSTCENTER
        {
            get { return _COSTCENTER; }
            set { _COSTCENTER = value; }
        }
        public string CATEGORY
        {
            get { return _CATEGORY; }
            set { _CATEGORY = value; }
        }
        public string COMPANYCODE
        {
            get { return _COMPANYCODE; }
            set { _COMPANYCODE = value; }
        }
        public string PROFILECODE
        {
            get { return _PROFILECODE; }
            set { _PROFILECODE = value; }
        }
        /// <summary>
        /// The four staff-type bools are independent, so more than one of them, or none, can be
        /// true. Setting ISHOURLYSTAFF to true does not clear ISMONTHLYSTAFF.
        /// </summary>
        public bool ISMONTHLYSTAFF
        {
            get { return _ISMONTHLYSTAFF; }
            set { _ISMONTHLYSTAFF = value; }
        }
        public bool ISHOURLYSTAFF
        {
            get { return _ISHOURLYSTAFF; }
            set { _ISHOURLYSTAFF = value; }
        }
        public bool ISDAILYSTAFF
        {
            get { return _ISDAILYSTAFF; }
            set { _ISDAILYSTAFF = value; }
        }
        public bool ISSEMIMONTHLYSTAFF
        {
            get { return _ISSEMIMONTHLYSTAFF; }
            set { _ISSEMIMONTHLYSTAFF = value; }
        }
        /// <summary>
        /// NMONTH and NYEAR are ints with no range check, so 0 or 13 is stored for NMONTH. They are
        /// also separate from GMONTH and GYEAR above.
        /// </summary>
        public int NMONTH
        {
            get { return _NMONTH; }
            set { _NMONTH = value; }
        }
        public int NYEAR
        {
            get { return _NYEAR; }
            set { _NYEAR = value; }
        }
        public string EMPSTATUS
        {
            get { return _EMPSTATUS; }
            set { _EMPSTATUS = value; }
        }
        public string CTYPE
        {
            get { return _CTYPE; }
            set { _CTYPE = value; }
        }
        public string EMPNAME
        {
            get { return _EMPNAME; }
            set { _EMPNAME = value; }
        }
        /// <summary>
        /// BASICTABLE behaves like the result tables: every read returns the same DataTable object,
        /// so changes made through one reader are visible to all others.
        /// </summary>
        public DataTable BASICTABLE
        {
            get { return _BASICTABLE; }
            set { _BASICTABLE = value; }
        }
     
        /// <summary>
        /// These totals are not summed from any table. A table's rows can change while these
        /// doubles keep their last assigned value.
        /// </summary>
        public double TOTALALLOWSUBJ_TOOT
        {
            get { return _TOTALALLOWSUBJ_TOOT; }
            set {_TOTALALLOWSUBJ_TOOT = value; }
        }
        public double TOTALSHIFTSUBJ_TOOT
        {
            get { return _TOTALSHIFTSUBJ_TOOT; }
            set { _TOTALSHIFTSUBJ_TOOT = value; }
        }
        public double TOTALRDSUBJ_TOOT
        {
            get { return _TOTALRDSUBJ_TOOT; }
            set { _TOTALRDSUBJ_TOOT = value; }
        }
        public double ALLOWANCESUBNPL
        {
            get { return _ALLOWANCESUBNPL; }
            set { _ALLOWANCESUBNPL = value; }
        }
        public double ALLOWANCESUBGRP
        {
            get { return _ALLOWANCESUBGRP; }
            set { _ALLOWANCESUBGRP = value; }
        }
        public string SERVICE_CODE
        {
            get { return _SERVICE_CODE; }
            set { _SERVICE_CODE = value; }
        }
        public double TOTAL_SERVAMT
        {
            get { return _TOTAL_SERVAMT; }
            set { _TOTAL_SERVAMT = value; }
        }
        public double NUNIONWAGE
        {
            get { return _NUNIONWAGE; }
            set { _NUNIONWAGE = value; }
        }
        public double NALLOWWAGE
        {
            get { return _NALLOWWAGE; }
            set { _NALLOWWAGE = value; }
        }
        /// <summary>
        /// ISGROSS and ISCPF change only by assignment, and changing them does not recompute any
        /// wage property.
        /// </summary>
        public bool ISGROSS
        {
            get { return _ISGROSS; }
            set { _ISGROSS = value; }
        }
        public double NTOTALCPFALLW
        {
            get { return _NTOTALCPFALLW; }
            set { _NTOTALCPFALLW = value; }
        }
        public double NBONUSUNIONWAGE
        {
            get { return _NBONUSUNIONWAGE; }
            set { _NBONUSUNIONWAGE = value; }
        }
        public bool ISCPF
        {
            get { return _ISCPF; }
            set { _ISCPF = value; }
        }
        public double NMSOWAGE
        {
            get { return _NMSOWAGE; }
            set { _NMSOWAGE = value; }
        }
        public double CPFORDWAGE
        {
            get { return _CPFORDWAGE; }
            set { _CPFORDWAGE = value; }
        }
        public double CPFAWWAGE
        {
            get { return _CPFAWWAGE; }
            set { _CPFAWWAGE = value; }
        }
        public double NTSDFWAGE
        {
            get { return _NTSDFWAGE; }
            set { _NTSDFWAGE = value; }
        }
        /// <summary>
        /// OTADJUSTMENT is an int and NOTADJUST is a double, and the two are not linked. Assigning
        /// 2 to OTADJUSTMENT leaves NOTADJUST as it was.
        /// </summary>
        public int OTADJUSTMENT
        {
            get { return _OTADJUSTMENT; }
            set { _OTADJUSTMENT = value; }
        }
        public double NOTADJUST
        {
            get { return _NOTADJUST; }
            set { _NOTADJUST = value; }
        }


        /// <summary>
        /// AGE is a double, so a fractional value such as 54.5 is kept. CPFYEAR is an int and is
        /// not derived from AGE or from any date here.
        /// </summary>
        public double AGE
        {
            get { return _AGE; }
            set { _AGE = value; }
        }
        public int CPFYEAR
        {
            get { return _CPFYEAR; }
            set { _CPFYEAR = value; }
        }

        public string FUND_LEVY
        {
            get { return _FUND_LEVY; }
            set { _FUND_LEVY = value; }
        }
 
        public string PROCESSTYPE
        {
            get { return _PROCESSTYPE; }
            set { _PROCESSTYPE = value; }
        }
        public string CPAYMENTMODE
        {
            get { return _CPAYMENTMODE; }
            set { _CPAYMENTMODE = value; }
        }
        /// <summary>
        /// FWL_TO_PR_DATE and IS_FWL_CONVERT_PR are set separately, so storing a date does not set
        /// the bool. HIRED_DATE is not compared with either of them.
        /// </summary>
        public DateTime FWL_TO_PR_DATE
        {
            get { return _FWL_TO_PR_DATE; }
            set { _FWL_TO_PR_DATE = value; }
        }
        public DateTime HIRED_DATE
        {
            get { return _HIRED_DATE; }
            set { _HIRED_DATE = value; }
        }
    }
}
