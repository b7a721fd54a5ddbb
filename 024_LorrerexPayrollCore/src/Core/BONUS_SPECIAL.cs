/*
 * Computes an employee's bonus or special payment for one period and cycle, and writes the results
 * as pay transaction rows and a bonus summary row for the employee. GeneratePayTransaction stores
 * the run type and dispatches. SPECIAL turns BONUS_AMT into an amount through Process_Spe and
 * writes it under ALLOW_CODE. BONUS and BONUSTRIAL go through Process_Bonus, which sets the bonus
 * window (DSTARTDATE to DENDDATE), the ceiling NMAX and the service months, and then hands over to
 * FindBonusTrx, which picks a base wage and factor, applies the eligibility cutoffs, prorates
 * through ComputeBonus and saves through AddBonusRec and UpdateBonusRec. The caller must fill the
 * public properties first (employee data, BonusTable, Com, dates, rates and flags), and the steps
 * read and overwrite shared instance fields, so the window dates and wage fields change as a run
 * proceeds. ProcessByBonusFormula is a separate entry point that writes variable bonus rows from a
 * supplied data row.
 */
using Advantage.Data.Provider;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollScript.Core;
using System;
namespace Lorrerex.PayrollCore.Core
{
    /// <summary>
    /// Serve as a container for USERDBFUNC function to call
    /// after evaluation.
    /// </summary>
    public class BONUS_SPECIAL
    {
        /// <summary>
        /// Serve as a connection to script executer
        /// </summary>
        protected SCRIPT_MAIN SM;
        /// <summary>
        /// Declare protected member variable 
        /// that holds the start date
        /// used by process_bonus and process_special_computation
        /// function.
        /// </summary>
        protected DateTime DSTARTDATE;
        /// <summary>
        /// Declare protected member variable 
        /// that holds the end date
        /// used by process_bonus and process_special_computation
        /// function.
        /// </summary>
        protected DateTime DENDDATE;
        /// <summary>
        /// Declare protected member variable
        /// that holds the bonus max paid value
        /// used by process_bonus and process_special_computation
        /// function.
        /// </summary>
        protected double NMAX;
        /// <summary>
        /// Declare protected member variable
        /// that holds the bonus amount
        /// used by process_bonus and process_special_computation
        /// function.
        /// </summary>
        protected double NBONUS;
        /// <summary>
        /// Declare protected member variable
        /// that holds the number of leaves taken
        /// used by process_bonus and process_special_computation
        /// function.
        /// </summary>
        protected double NLEAVETAKEN;
        /// <summary>
        /// Declare protected member variable
        /// that holds the number of service month
        /// used by process_bonus and process_special_computation
        /// function.
        /// </summary>
        protected double BONUSMONTH;
        /// <summary>
        /// Declare protected member variable
        /// that holds the number of divider
        /// used by process_bonus and process_special_computation
        /// function.
        /// </summary>
        protected double NDIVIDER;
        /// <summary>
        /// Declare protected member variable
        /// that holds the average number that contribute to bonus
        /// used by process_bonus and process_special_computation
        /// function.
        /// </summary>
        protected double NAVERAGE;
        /// <summary>
        /// Declare protected member variable
        /// that holds the worked contribute to bonus
        /// used by process_bonus and process_special_computation
        /// function.
        /// </summary>
        protected double NWC;
        /// <summary>
        /// Declare protected member variable
        /// that holds the Service Point contribute to bonus.
        /// used by process_bonus and process_special_computation
        /// function.
        /// </summary>
        protected double SERVPOINT;
        /// <summary>
        /// Declare protected member variable 
        /// that holds the employee field value 
        /// used by process_bonus and process_special_computation
        /// function.
        /// </summary>
        protected string CFIELDVALUE;
        /// <summary>
        /// Declare protected member variable
        /// that holds the calculation method
        /// used by process_bonus and process_special_computation
        /// function.
        /// </summary>
        protected string CMETHOD;
        /// <summary>
        /// Declare protected member variable
        /// that holds the cut off date
        /// used by process_bonus and process_special_computation
        /// function.
        /// </summary>
        protected string CENDDATE;
        /// <summary>
        /// Declare protected member variable
        /// that holds the process indicator, empty for BONUS or BONUSTRIAL
        /// used by process_bonus and process_special_computation
        /// function.
        /// </summary>
        protected string INDICATOR;
        /// <summary>
        /// Declare protected member that has access to
        /// the method of the Library class for process_bonus 
        /// and process_Special_computation function.
        /// </summary>
        protected Library lib;
        /// <summary>
        /// Decides whether FindBonusTrx calls ComputeBonus. FindBonusTrx sets it to true before
        /// looking up the bonus entry. The entry's IS_PRORATE flag can then clear it when
        /// TORMENEX_ENABLED is set, and so can the service-month rule tied to CUSTOMIZE_COMPANY.
        /// </summary>
        private bool _IS_PRORATE = false;
        /// <summary>
        /// Fund flags for the two variable bonus codes and for the main code, filled from the
        /// allowance setup of each code for PERIOD. A successful lookup stores the Fund value, or
        /// "N" when Fund is empty. A failed lookup leaves the previous value, which starts as null.
        /// </summary>
        private string _VARBONUS_CODE_FUND1 = null;
        private string _VARBONUS_CODE_FUND2 = null;
        private string _MAIN_CODE_FUND = null;
        /// <summary>
        /// The main and variable bonus codes come from the CODE, VARBONUS1 and VARBONUS2 columns of
        /// BonusTable row 0, trimmed, or "" when the table, row or value is missing. When a
        /// variable code equals the main code, FindBonusTrx folds its amount into the main wage.
        /// </summary>
        private string _MAIN_CODE = null;
        private string _VARBONUS_CODE1 = null;
        private string _VARBONUS_CODE2 = null;
        public bool IS_PRORATE { get { return _IS_PRORATE; } set { _IS_PRORATE = value; } }
        public string VARBONUS_CODE_FUND1 { get { return _VARBONUS_CODE_FUND1; } set { _VARBONUS_CODE_FUND1 = value; } }
        public string VARBONUS_CODE_FUND2 { get { return _VARBONUS_CODE_FUND2; } set { _VARBONUS_CODE_FUND2 = value; } }
        public string MAIN_CODE_FUND { get { return _MAIN_CODE_FUND; } set { _MAIN_CODE_FUND = value; } }
        /// <summary>
        /// The property is named MAIN_CODE1 but reads and writes _MAIN_CODE, the same value
        /// FindBonusTrx compares the variable codes against.
        /// </summary>
        public string MAIN_CODE1 { get { return _MAIN_CODE; } set { _MAIN_CODE = value; } }
        public string VARBONUS_CODE1 { get { return _VARBONUS_CODE1; } set { _VARBONUS_CODE1 = value; } }
        public string VARBONUS_CODE2 { get { return _VARBONUS_CODE2; } set { _VARBONUS_CODE2 = value; } }
        private bool _bSkipProcess = false;
        /// <summary>
        /// Reset to false at the start of FindBonusTrx and ProcessByBonusFormula. It becomes true
        /// only when the TERMINATE_AFTER test zeroes the wage, so the caller can tell that case
        /// apart from other zero results. It is only written here.
        /// </summary>
        public bool bSkipProcess { get { return _bSkipProcess; } set { _bSkipProcess = value; } }
        private string _EMPLOYER_CPF_REF = null;
        public string EMPLOYER_CPF_REF { get { return _EMPLOYER_CPF_REF; } set { _EMPLOYER_CPF_REF = value; } }
        private double _NHOURFACTOR = 0;
        /// <summary>
        /// Multiplier for pay types that do not start with "S". It is reset to 0, filled from the
        /// HOURLY value of a matching bonus entry, multiplied into the base wage, and stored as
        /// both PAYDAY and HOURLY_FACTOR in the summary row. With no matching entry it stays 0, and
        /// the hourly multiplication turns the base wage into 0.
        /// </summary>
        public double NHOURFACTOR { get { return _NHOURFACTOR; } set { _NHOURFACTOR = value; } }
        private bool _XMONTH_EMPLOYEE = false;
        public bool XMONTH_EMPLOYEE { get { return _XMONTH_EMPLOYEE; } set { _XMONTH_EMPLOYEE = value; } }
        private bool _IS_XMONTH = false;
        public bool IS_XMONTH { get { return _IS_XMONTH; } set { _IS_XMONTH = value; } }
        private bool _TORMENEX_ENABLED = false;
        /// <summary>
        /// When set, written amounts take their sign from Com.MultipliedPosNeg, the bonus entry's
        /// IS_PRORATE flag decides whether proration runs, and the TERMINATE_AFTER test in
        /// FindBonusTrx is reversed.
        /// </summary>
        public bool TORMENEX_ENABLED { get { return _TORMENEX_ENABLED; } set { _TORMENEX_ENABLED = value; } }
        /// <summary>
        /// WAGE and MTH_DAY are outputs that UpdateBonusRec copies from the summary row it saves:
        /// the wage basis, and the months or days used for proration.
        /// </summary>
        public double WAGE { get { return _WAGE; } set { _WAGE = value; } }
        public double MTH_DAY { get { return _MTH_DAY; } set { _MTH_DAY = value; } }
        private string _BONUSRUNDATE = null;
        /// <summary>
        /// Set by Process_Bonus to the window start and end joined with " To ", each formatted by
        /// Library.ResetDateTimeString.
        /// </summary>
        public string BONUSRUNDATE { get { return _BONUSRUNDATE; } set { _BONUSRUNDATE = value; } }
        private double _BONUSFACTOR = 0;
        /// <summary>
        /// Multiplier applied to the base wage. FindBonusTrx reads it from the FACTOR column, falls
        /// back to BONUS_FACTOR when that is 0, forces it to 1 for VALUE "4", and a matching bonus
        /// entry can replace it.
        /// </summary>
        public double BONUSFACTOR { get { return _BONUSFACTOR; } set { _BONUSFACTOR = value; } }
        private double _VARBONUS1 = 0;
        /// <summary>
        /// Variable bonus amounts, taken from VAR_AMT1/VAR_AMT2 of the bonus entry or, in
        /// ProcessByBonusFormula, from TARGET_AMT and EXTRA_AMT. They are written under their own
        /// codes, or added to the main wage and cleared when a code matches the main code.
        /// </summary>
        public double VARBONUS1 { get { return _VARBONUS1; } set { _VARBONUS1 = value; } }
        private double _VARBONUS2 = 0;
        public double VARBONUS2 { get { return _VARBONUS2; } set { _VARBONUS2 = value; } }
        private double _NSERVICEDAY = 0;
        /// <summary>
        /// Days of service counted by ComputeBonus for the day-based methods, after capping and
        /// leave deduction. For methods other than None and Service Month, UpdateBonusRec stores it
        /// as MTH_DAY.
        /// </summary>
        public double NSERVICEDAY { get { return _NSERVICEDAY; } set { _NSERVICEDAY = value; } }
        /// <summary>
        /// Declate private member variable
        /// that has access to the method of 
        /// the Computation class. Used by process_bonus
        /// and process_special_computation function.
        /// </summary>
        private COMPUTATIONS _Com = null;
        /// <summary>
        /// The connection and transaction are handed to the data-access objects, DbConnect and
        /// SCRIPT_MAIN created in this class, so both must be set before any processing method
        /// runs.
        /// </summary>
        private IDbConnection _CONNECTIONS = null;
        private IDbTransaction _TRANSACTIONS = null;
        /// <summary>
        /// Gives 'T' or 'F' from TRIAL_RUN. It is passed as the trial key when transaction and
        /// history rows are loaded. The stored TRIAL_RUN column uses the matching string "T" or
        /// "F".
        /// </summary>
        public char TRIAL_RAN { get { if (TRIAL_RUN) return 'T'; else return 'F'; } }
        private bool _TRIAL_RUN = false;
        public bool TRIAL_RUN { get { return _TRIAL_RUN; } set { _TRIAL_RUN = value; } }
        private bool _SCRIPT_RUN = false;
        /// <summary>
        /// When set, each written pay row first calls GetValueFromFormulaCode for its pay code. A
        /// non-zero result replaces the computed amount; a result of 0 leaves the computed amount
        /// in place.
        /// </summary>
        public bool SCRIPT_RUN { get { return _SCRIPT_RUN; } set { _SCRIPT_RUN = value; } }
        private string _EMPCODE = null;
        private string _PERIOD = null;
        private string _CYCLE = null;
        private string _CODE5 = null;
        /// <summary>
        /// CODE5 and PROFILECODE are copied onto Com at the start of Get_ServiceMth and
        /// ComputeBonus, before those methods call Com.GetWorkingDay.
        /// </summary>
        public string CODE5 { get { return _CODE5; } set { _CODE5 = value; } }
        /// <summary>
        /// When "T", GetLeaveTaken reads approved leave records in the window for the given leave
        /// code and stores the total in LESS_LEAVE_TAKEN. Otherwise it reads pay history or
        /// transaction rows for a fixed set of codes.
        /// </summary>
        private string _LINK_LEAVE = null;
        /// <summary>
        /// Declare Public access modified of member 
        /// _LINK_LEAVE
        /// </summary>
        public string LINK_LEAVE
        {
            get { return _LINK_LEAVE; }
            set { _LINK_LEAVE = value; }
        }
        private bool _RECALC = false;
        public bool RECALC { get { return _RECALC; } set { _RECALC = value; } }
        private string _ALLOW_CODE = null;
        private string _PROFILECODE = null;
        private string _BATCH_GROUP = null;
        public string BATCH_GROUP { get { return _BATCH_GROUP; } set { _BATCH_GROUP = value; } }
        /// <summary>
        /// Com must be set before a BONUS or BONUSTRIAL run. Get_ServiceMth and ComputeBonus assign
        /// to it unconditionally, the NCUTOFF 99 rules and the working-day methods call
        /// GetWorkingDay, and with TORMENEX_ENABLED the row writers call MultipliedPosNeg.
        /// </summary>
        public COMPUTATIONS Com { get { return _Com; } set { _Com = value; } }
        /// <summary>
        /// The working bonus amount. It starts as the base wage, is adjusted by factors, cutoffs
        /// and proration, and is then written as the main pay row. SPECIAL runs reuse it for the
        /// special amount.
        /// </summary>
        private double _NBONUSWAGE = 0;
        private bool _ISMONTHLYSTAFF = false;
        /// <summary>
        /// BONUS_PAYMENT selects how Process_Spe uses BONUS_AMT: 1 and 2 treat it as a percentage
        /// of the old or new career salary (monthly staff only), and 3 treats it as a flat amount.
        /// </summary>
        private double _BONUS_PAYMENT = 0;
        private double _BONUS_AMT = 0;
        private double _OLDSALARYCAREER = 0;
        private double _NEWSALARYCAREER = 0;
        public string PROFILECODE { get { return _PROFILECODE; } set { _PROFILECODE = value; } }
        private string _CTYPE = null;
        private string _BONUS_CALC = null;
        /// <summary>
        /// Cutoff rule for partial first and last months in Get_ServiceMth and
        /// GetEmployeeServiceMonth. The values 50, 90, 99 and 31 select fixed rules, 100 counts
        /// boundary months in full for Service Month, and any other value works as a day threshold,
        /// with 0 always counting the end month.
        /// </summary>
        private int _NCUTOFF = 0;
        /// <summary>
        /// Scratch year, month and day shared by the service-month methods and ComputeBonus. Each
        /// call overwrites them, so the public GYEAR, GMONTH and GDAY show whichever date was split
        /// last.
        /// </summary>
        private int _GYEAR = 0;
        private int _GMONTH = 0;
        private int _GDAY = 0;
        /// <summary>
        /// The checkboxes choose which leave kinds ComputeBonus deducts: 1 NPL, 2 SICK, 3 ANNU, 4
        /// ABSENT, HOSP HOSP. A matching _DAYS value above 0 is a minimum below which that kind is
        /// ignored. SCHECKBOXCONFIRM makes FindBonusTrx zero the bonus for staff not confirmed
        /// before the window end.
        /// </summary>
        private bool _SCHECKBOX1 = false;
        private bool _SCHECKBOX2 = false;
        private bool _SCHECKBOX3 = false;
        private bool _SCHECKBOX4 = false;
        private bool _SCHECKBOXHOSP = false;
        private bool _SCHECKBOXCONFIRM = false;
        /// <summary>
        /// Read only by the rule for one CUSTOMIZE_COMPANY value in FindBonusTrx.
        /// </summary>
        private bool _AUTO_RELEASE = false;
        public int SCHECKBOX1_DAYS { get; set; }
        public int SCHECKBOX2_DAYS { get; set; }
        public int SCHECKBOX3_DAYS { get; set; }
        public int SCHECKBOX4_DAYS { get; set; }
        public int SCHECKBOXHOSP_DAYS { get; set; }
        /// <summary>
        /// Selects how Process_Bonus sets the window. "By Pay Period" uses pay-group period dates,
        /// "By Calendar - Periodical" runs from MONTH/YEAR to MONTH2/YEAR2 of BonusTable, and any
        /// other value runs from 1 January of YEAR to the end of MONTH.
        /// </summary>
        private string _CLDR_PRD_METHOD = null;
        /// <summary>
        /// A value of 7 or 8 makes UpdateBonusRec store GRADE_CODE or SECTION_CODE in COSTCENTRE in
        /// place of the cost centre code.
        /// </summary>
        private int _CORDERFIELD = 0;
        /// <summary>
        /// Stored as the summary row's WAGE when VALUE is "4"; otherwise NBONUS is stored there.
        /// </summary>
        private double _BASESALARY = 0;
        public int CORDERFIELD { get { return _CORDERFIELD; } set { _CORDERFIELD = value; } }
        public double BASESALARY { get { return _BASESALARY; } set { _BASESALARY = value; } }
        public double EMPLOYERCPFPAY { get { return _EMPLOYERCPFPAY; } set { _EMPLOYERCPFPAY = value; } }
        public double EMPLOYEECPFPAY { get { return _EMPLOYEECPFPAY; } set { _EMPLOYEECPFPAY = value; } }
        private double _LASTMTHSALARY = 0;
        private double _LASTYEARSALARY = 0;
        private string _PAY_GROUP = null;
        /// <summary>
        /// Date passed to the career record lookup in GetCareerGrade when CMAPFIELD is "GRADE".
        /// </summary>
        private DateTime _BONUSEFFECTIVEDATE;
        public DateTime BONUSEFFECTIVEDATE { get { return _BONUSEFFECTIVEDATE; } set { _BONUSEFFECTIVEDATE = value; } }
        /// <summary>
        /// Filled by FindBonusTrx under the periodical method, first from the pay-group period
        /// CPAYPERIOD and then from PERIOD. The second load wins whenever it finds a row.
        /// </summary>
        private DateTime _PERIODSTARTDATE;
        private DateTime _PERIODMIDDATE;
        private DateTime _PERIODENDDATE;
        private DateTime _CONFIRM_ON_DATE;
        private DateTime _CONFIRM_DUE_DATE;
        /// <summary>
        /// The hire and termination dates clamp the service span. A TERMINATION_DATE equal to
        /// 01/01/1900 is treated throughout as no termination.
        /// </summary>
        private DateTime _HIRED_DATE;
        private DateTime _TERMINATION_DATE;
        public double LASTMTHSALARY { get { return _LASTMTHSALARY; } set { _LASTMTHSALARY = value; } }
        public double LASTYEARSALARY { get { return _LASTYEARSALARY; } set { _LASTYEARSALARY = value; } }
        public string PAY_GROUP { get { return _PAY_GROUP; } set { _PAY_GROUP = value; } }
        public DateTime PERIODSTARTDATE { get { return _PERIODSTARTDATE; } set { _PERIODSTARTDATE = value; } }
        public DateTime PERIODMIDDATE { get { return _PERIODMIDDATE; } set { _PERIODMIDDATE = value; } }
        public DateTime PERIODENDDATE { get { return _PERIODENDDATE; } set { _PERIODENDDATE = value; } }
        /// <summary>
        /// Added into the base wage through SERVPOINT when VALUE is "8", "9" or "10", and added
        /// again when SNPVP is "ServicePoint". Both additions can apply in the same run.
        /// </summary>
        private double _TOTAL_SERVAMT = 0;
        public double TOTAL_SERVAMT { get { return _TOTAL_SERVAMT; } set { _TOTAL_SERVAMT = value; } }
        /// <summary>
        /// Base wage for VALUE "11" (new) and "12" (old).
        /// </summary>
        private double _NEW_MVC = 0;
        private double _OLD_MVC = 0;
        /// <summary>
        /// Fallback factor used when the FACTOR column of BonusTable is 0.
        /// </summary>
        private double _BONUS_FACTOR = 0;
        public double OLD_MVC { get { return _OLD_MVC; } set { _OLD_MVC = value; } }
        public double NEW_MVC { get { return _NEW_MVC; } set { _NEW_MVC = value; } }
        public double BONUS_FACTOR { get { return _BONUS_FACTOR; } set { _BONUS_FACTOR = value; } }
        /// <summary>
        /// Chooses the employee value that bonus entries are matched on: the career grade at
        /// BONUSEFFECTIVEDATE for "GRADE", JOB_GRADE_CODE, CLASSIFICATION_CODE, or CATEGORY_CODE
        /// for any other value.
        /// </summary>
        public string CMAPFIELD { get { return _CMAPFIELD; } set { _CMAPFIELD = value; } }
        public string DEPARTMENT_CODE { get { return _DEPARTMENT_CODE; } set { _DEPARTMENT_CODE = value; } }
        public string COST_CENTRE_CODE { get { return _COST_CENTRE_CODE; } set { _COST_CENTRE_CODE = value; } }
        public string SECTION_CODE { get { return _SECTION_CODE; } set { _SECTION_CODE = value; } }
        public string COMPANY_CODE { get { return _COMPANY_CODE; } set { _COMPANY_CODE = value; } }
        public string EMP_NAME { get { return _EMP_NAME; } set { _EMP_NAME = value; } }
        public string PAY_TYPE { get { return _PAY_TYPE; } set { _PAY_TYPE = value; } }
        public string GRADE_CODE { get { return _GRADE_CODE; } set { _GRADE_CODE = value; } }
        public string JOB_GRADE_CODE { get { return _JOB_GRADE_CODE; } set { _JOB_GRADE_CODE = value; } }
        public string CATEGORY_CODE { get { return _CATEGORY_CODE; } set { _CATEGORY_CODE = value; } }
        public string CLASSIFICATION_CODE { get { return _CLASSIFICATION_CODE; } set { _CLASSIFICATION_CODE = value; } }
        private string _CMAPFIELD = null;
        private string _DEPARTMENT_CODE = null;
        private string _COST_CENTRE_CODE = null;
        private string _SECTION_CODE = null;
        private string _COMPANY_CODE = null;
        private string _EMP_NAME = null;
        private string _PAY_TYPE = null;
        private string _GRADE_CODE = null;
        private string _JOB_GRADE_CODE = null;
        private string _CATEGORY_CODE = null;
        private string _CLASSIFICATION_CODE = null;
        public string USERID { get { return _USERID; } set { _USERID = value; } }
        /// <summary>
        /// "NPVP" adds this period's NPVP allowance rows, summed by GetNPUP, to the base wage;
        /// "ServicePoint" adds TOTAL_SERVAMT.
        /// </summary>
        public string SNPVP { get { return _SNPVP; } set { _SNPVP = value; } }
        public DateTime CONFIRM_DUE_DATE { get { return _CONFIRM_DUE_DATE; } set { _CONFIRM_DUE_DATE = value; } }
        public DateTime CONFIRM_ON_DATE { get { return _CONFIRM_ON_DATE; } set { _CONFIRM_ON_DATE = value; } }
        /// <summary>
        /// Selects the base wage in FindBonusTrx. "1", "5" and "8" use the new career salary, "2",
        /// "6" and "9" the old one, "3" last year's salary, "7" and "10" last month's salary, "11"
        /// and "12" the new or old MVC, "13" the average BASIC over the window, and "4" the
        /// BONUS_AMT column with a factor of 1. Values 5 to 7 also add NWC rows and 8 to 10 add
        /// TOTAL_SERVAMT.
        /// </summary>
        public string VALUE { get { return _VALUE; } set { _VALUE = value; } }
        private string _USERID = null;
        private string _SNPVP = null;
        private string _VALUE = null;
        /// <summary>
        /// Starting value of NMAX, the proration ceiling; for the periodical method Process_Bonus
        /// replaces it.
        /// </summary>
        private double _NWKMONTH = 0;
        /// <summary>
        /// Period key for pay-group lookups. Process_Bonus overwrites it with SPAYPERIOD, YEAR +
        /// "01" or YEAR2 + MONTH2, and FindBonusTrx reads it under the periodical method.
        /// </summary>
        private string _CPAYPERIOD = null;
        private string _SPAYPERIOD = null;
        public double NWKMONTH { get { return _NWKMONTH; } set { _NWKMONTH = value; } }
        public string CPAYPERIOD
        {
            get
            {
                return this._CPAYPERIOD;
            }
            set
            {
                this._CPAYPERIOD = value;
            }
        }
        public string SPAYPERIOD
        {
            get
            {
                return this._SPAYPERIOD;
            }
            set
            {
                this._SPAYPERIOD = value;
            }
        }
        private string _FCURR_CODE = null;
        public string FCURR_CODE
        {
            get { return _FCURR_CODE; }
            set { _FCURR_CODE = value; }
        }
        /// <summary>
        /// One specific value turns on an extra check in FindBonusTrx that zeroes the bonus for
        /// confirmed staff with under 12 service months when AUTO_RELEASE is set.
        /// </summary>
        private string _CUSTOMIZE_COMPANY = string.Empty;
        public string CUSTOMIZE_COMPANY { get { return _CUSTOMIZE_COMPANY; } set { _CUSTOMIZE_COMPANY = value; } }
        public IDbConnection CONNECTIONS { get { return _CONNECTIONS; } set { _CONNECTIONS = value; } }
        public IDbTransaction TRANSACTIONS { get { return _TRANSACTIONS; } set { _TRANSACTIONS = value; } }

        public string EMPCODE { get { return _EMPCODE; } set { _EMPCODE = value; } }
        public string PERIOD { get { return _PERIOD; } set { _PERIOD = value; } }
        public string CYCLE { get { return _CYCLE; } set { _CYCLE = value; } }
        public string ALLOW_CODE { get { return _ALLOW_CODE; } set { _ALLOW_CODE = value; } }
        public double NBONUSWAGE { get { return _NBONUSWAGE; } set { _NBONUSWAGE = value; } }
        public bool ISMONTHLYSTAFF { get { return _ISMONTHLYSTAFF; } set { _ISMONTHLYSTAFF = value; } }
        public double BONUS_PAYMENT { get { return _BONUS_PAYMENT; } set { _BONUS_PAYMENT = value; } }
        public double BONUS_AMT { get { return _BONUS_AMT; } set { _BONUS_AMT = value; } }
        public double OLDSALARYCAREER { get { return _OLDSALARYCAREER; } set { _OLDSALARYCAREER = value; } }
        public double NEWSALARYCAREER { get { return _NEWSALARYCAREER; } set { _NEWSALARYCAREER = value; } }
        /// <summary>
        /// Only row 0 is read. It supplies YEAR, MONTH, YEAR2, MONTH2, CODE, VARBONUS1, VARBONUS2,
        /// FACTOR, BONUS_AMT, ROUNDING, HIRED_BEFORE, TERMINATE_AFTER and UNION_TABLE. A null table
        /// skips BONUS and BONUSTRIAL runs; otherwise it must hold at least one row.
        /// </summary>
        public DataTable BonusTable { get { return _BonusTable; } set { _BonusTable = value; } }
        public DateTime HIRED_DATE { get { return _HIRED_DATE; } set { _HIRED_DATE = value; } }
        public DateTime TERMINATION_DATE { get { return _TERMINATION_DATE; } set { _TERMINATION_DATE = value; } }
        public string BONUS_CALC { get { return _BONUS_CALC; } set { _BONUS_CALC = value; } }
        public int NCUTOFF { get { return _NCUTOFF; } set { _NCUTOFF = value; } }
        public int GYEAR { get { return _GYEAR; } set { _GYEAR = value; } }
        public int GMONTH { get { return _GMONTH; } set { _GMONTH = value; } }
        public int GDAY { get { return _GDAY; } set { _GDAY = value; } }

        public bool SCHECKBOX1 { get { return _SCHECKBOX1; } set { _SCHECKBOX1 = value; } }
        public bool SCHECKBOX2 { get { return _SCHECKBOX2; } set { _SCHECKBOX2 = value; } }
        public bool SCHECKBOX3 { get { return _SCHECKBOX3; } set { _SCHECKBOX3 = value; } }
        public bool SCHECKBOX4 { get { return _SCHECKBOX4; } set { _SCHECKBOX4 = value; } }
        public bool SCHECKBOXHOSP { get { return _SCHECKBOXHOSP; } set { _SCHECKBOXHOSP = value; } }
        public bool SCHECKBOXCONFIRM { get { return _SCHECKBOXCONFIRM; } set { _SCHECKBOXCONFIRM = value; } }
        public bool AUTO_RELEASE { get { return _AUTO_RELEASE; } set { _AUTO_RELEASE = value; } }
        public string CLDR_PRD_METHOD { get { return _CLDR_PRD_METHOD; } set { _CLDR_PRD_METHOD = value; } }
        private double _WAGE = 0;
        private double _MTH_DAY = 0;
        private double _EMPLOYERCPFPAY = 0;
        private double _EMPLOYEECPFPAY = 0;
        /// <summary>
        /// Both rates default to 1. NEXRATE converts, and is stored as EXCHANGE_RATE, when
        /// LOCAL_CURR_CODE matches FCURR_CODE; otherwise NEXRATE_LOCAL converts and EXCHANGE_RATE
        /// is stored as 1.
        /// </summary>
        private double _NEXRATE = 1;
        private string _TRANS_CURR_CODE = string.Empty;
        private double _NEXRATE_LOCAL = 1;
        public double NEXRATE { get { return _NEXRATE; } set { _NEXRATE = value; } }
        public string TRANS_CURR_CODE { get { return _TRANS_CURR_CODE; } set { _TRANS_CURR_CODE = value; } }
        public double NEXRATE_LOCAL { get { return _NEXRATE_LOCAL; } set { _NEXRATE_LOCAL = value; } }
        private string _IS_MULTI_CURRENCY = "";
        public string IS_MULTI_CURRENCY { get { return _IS_MULTI_CURRENCY; } set { _IS_MULTI_CURRENCY = value; } }
        private string _LOCAL_CURR_CODE = string.Empty;
        public string LOCAL_CURR_CODE { get { return _LOCAL_CURR_CODE; } set { _LOCAL_CURR_CODE = value; } }
        private bool _RELOADBASIC = false;
        public bool RELOADBASIC { get { return _RELOADBASIC; } set { _RELOADBASIC = value; } }
        private string _F_CURR_CODE = "";
        public string F_CURR_CODE { get { return _F_CURR_CODE; } set { _F_CURR_CODE = value; } }
        private DataTable _BonusTable = null;
        /// <summary>
        /// With this set, a final bonus of 0 sets IsBonusIsZeroAmount, and FindBonusTrx then writes
        /// neither pay rows nor a summary row for the employee.
        /// </summary>
        public bool CHECK_EXCLUDE_ZEROPAY{ get; set; }
        public bool IsBonusIsZeroAmount { get; set; }
        /// <summary>
        /// Used in the "52 Week Formula" method as the ceiling for both divider and service days,
        /// and as the actual divisor of the proration.
        /// </summary>
        public decimal dNumberOfWorkingDays = 0;
        /// <summary>
        /// Set by the "Calendar Days" method to the divider (365, 366 or NMAX), converted to int.
        /// </summary>
        public int SERVICE_DAY = 0;
        /// <summary>
        /// Set only when LINK_LEAVE is "T". Convert.ToInt32 rounds to the nearest even integer, so
        /// 2.5 days become 2 and 3.5 become 4.
        /// </summary>
        public int LESS_LEAVE_TAKEN = 0;
        /// <summary>
        /// The current month and year for the range test in GetFixAllowEmp. Both default to 0,
        /// which makes the current month index 0 until the caller sets them.
        /// </summary>
        public int NMONTH = 0;
        public int NYEAR = 0;
        /// <summary>
        /// Declare default class constructor
        /// </summary>
        public BONUS_SPECIAL() { }
        /// <summary>
        /// Declare parameterized class constructor
        /// </summary>
        /// <param name="EMPCODE">Value of the employee code</param>
        /// <param name="PERIOD">Value of the period</param>
        /// <param name="CYCLE">Value of the cycle</param>
        /// <param name="CONNECTIONS">Value of the database instance</param>
        /// <param name="TRANSACTIONS">Value of the database transaction</param>
        public BONUS_SPECIAL(string EMPCODE, string PERIOD, string CYCLE, IDbConnection CONNECTIONS, IDbTransaction TRANSACTIONS) : this()
        {
            // Keeps the key values and the shared connection and transaction that later loads and
            // saves are keyed on and run through.
            this.EMPCODE = EMPCODE;
            this.PERIOD = PERIOD;
            this.CYCLE = CYCLE;
            this.CONNECTIONS = CONNECTIONS;
            this.TRANSACTIONS = TRANSACTIONS;
        }
        /// <summary>
        /// Declare public method that has access to
        /// to call this process defined in this class
        /// </summary>
        /// <param name="CTYPE">Value of the type of process</param>

        public void GeneratePayTransaction(string CTYPE)
        {

            // Only "BONUS", "BONUSTRIAL" and "SPECIAL" (with ALLOW_CODE set) lead to computation;
            // any other value only builds and releases SCRIPT_MAIN.
            _CTYPE = CTYPE;

            Process_Bonus_Spe();

        }
        /// <summary>
        /// Declare protected method that handles the 
        /// navigation for this process.
        /// </summary>
        protected void Process_Bonus_Spe()
        {
            // A new SCRIPT_MAIN is built on each call with the shared connection and transaction.
            // Only the SPECIAL branch uses it, and it is set back to null at the end, except when
            // a zero BONUS_AMT returns early.
            this.SM = new Lorrerex.PayrollScript.Core.SCRIPT_MAIN(this.CONNECTIONS, this.TRANSACTIONS);

            // BONUS and BONUSTRIAL differ only in the indicator passed on, which makes
            // UpdateBonusRec fill the employer CPF and total columns for the trial run.
            if (_CTYPE == "BONUS")
            {
                // IT17092601 To ensure normal bonus is not affected if "Bonus Table" is empty
                if (BonusTable != null) Process_Bonus("");
            }
            else if (_CTYPE == "BONUSTRIAL")
            {// IT17092601 To ensure normal bonus is not affected if "Bonus Table" is empty
                if (BonusTable != null) Process_Bonus("BONUSTRIAL");
            }
            else if ((_CTYPE == "SPECIAL") && (ALLOW_CODE != null))
            {
                // Process_Spe leaves its result in _NBONUSWAGE. A zero BONUS_AMT input stops here
                // with nothing written, while a non-zero input can still write 0 when no payment
                // rule matched.
                Process_Spe();
                if (this.BONUS_AMT == 0)
                { return; }

                double result = 0;
                // A row already keyed by period, cycle, employee, ALLOW_CODE and trial flag is
                // updated in place; otherwise the else branch adds one.
                _P_DTRXAW x = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
                if (x.LoadByKey(PERIOD, CYCLE, EMPCODE, ALLOW_CODE, TRIAL_RAN))
                {
                    // A positive NO on the existing row is passed as the ID key of _EMP_ALW. When
                    // GetFixAllowEmp finds an active "A" entry for the current month, that amount
                    // replaces the computed one: for example, a computed 500 and an active entry
                    // of 650 write 650.
                    if (x.NO > 0 && GetFixAllowEmp(x.NO, ref result))
                    {
                        _NBONUSWAGE = result;
                    }

                    x.ID = x.ID;
                    x.PERIOD = x.PERIOD;
                    x.CYCLE = x.CYCLE;
                    x.EMPCODE = x.EMPCODE;
                    x.PAYCODE = ALLOW_CODE;
                    // GetValueFromFormulaCode is evaluated for the check and again for the
                    // assignment. A formula that yields 0 leaves the computed amount in place.
                    if (_SCRIPT_RUN)
                    {
                        if (this.SM.GetValueFromFormulaCode(this.ALLOW_CODE, this.EMPCODE, this.PERIOD, this.CYCLE) != 0)
                            x.AMT_EE = this.SM.GetValueFromFormulaCode(this.ALLOW_CODE, this.EMPCODE, this.PERIOD, this.CYCLE);
                        else
                            x.AMT_EE = _NBONUSWAGE;
                    }
                    else
                        x.AMT_EE = _NBONUSWAGE;
                    // Keeps the size of the amount but takes the sign from Com.MultipliedPosNeg
                    // for this code and period; for example, -120 with a result of 1 becomes 120,
                    // and with -1 becomes -120.
                    if (_TORMENEX_ENABLED) x.AMT_EE = Math.Abs(x.AMT_EE) * Com.MultipliedPosNeg(this.ALLOW_CODE, this.PERIOD);
                    x.FREQUENCY = x.FREQUENCY;
                    x.RATE = x.RATE;
                    x.NO = x.NO;
                    x.DESCR = x.DESCR;
                    // Company, department, category, cost centre and batch group are refreshed
                    // from this instance's employee data on each save.
                    x.COMPANY = this.COMPANY_CODE;
                    x.DEPARTMENT = this.DEPARTMENT_CODE;
                    x.CATEGORY = this.CATEGORY_CODE;
                    x.COSTCENTER = this.COST_CENTRE_CODE;
                    x.BATCH_GROUP = this._BATCH_GROUP;
                    x.OT_TYPE = x.OT_TYPE;
                    // The foreign and source currency codes are both set to FCURR_CODE, and
                    // FAMOUNT_EE copies the amount as it stands before rounding.
                    x.FCURR_CODE = FCURR_CODE;
                    x.SCURR_CODE = FCURR_CODE;
                    x.FAMOUNT_EE = x.AMT_EE;
                    x.SPLIT_AMT = x.SPLIT_AMT;

                    // LOCAL_CURR_CODE must not be null here. When it equals FCURR_CODE, 100 at a
                    // NEXRATE of 1.35 gives a converted 135 with EXCHANGE_RATE 1.35; otherwise
                    // NEXRATE_LOCAL converts and EXCHANGE_RATE is stored as 1.
                    if (LOCAL_CURR_CODE.Trim() == FCURR_CODE)
                    {
                        x.CV_AMT_EE = x.AMT_EE * NEXRATE;
                        x.EXCHANGE_RATE = NEXRATE;
                    }
                    else
                    {
                        x.CV_AMT_EE = x.AMT_EE * NEXRATE_LOCAL;
                        x.EXCHANGE_RATE = 1;
                    }
                    if (TRIAL_RUN) x.TRIAL_RUN = "T";
                    else x.TRIAL_RUN = "F";
                    x.CPFREFERENCE = _EMPLOYER_CPF_REF;
                    lib = new Library();
                    // Library.FltRound is applied at 8 and then at 2 to AMT_EE only. The converted
                    // and foreign amounts were taken before this step, so they keep the unrounded
                    // figure.
                    x.AMT_EE = lib.FltRound(lib.FltRound(x.AMT_EE, 8), 2);
                    x.Save(10);
                }
                else
                {
                    // With no existing row a new one is added and keyed from this instance.
                    // GetFixAllowEmp is not consulted on this path, so the amount from Process_Spe
                    // or the formula is used.
                    x.AddNew();
                    x.PERIOD = PERIOD;
                    x.CYCLE = CYCLE;
                    x.EMPCODE = EMPCODE;
                    x.PAYCODE = ALLOW_CODE;
                    if (_SCRIPT_RUN)
                    {
                        if (this.SM.GetValueFromFormulaCode(this.ALLOW_CODE, this.EMPCODE, this.PERIOD, this.CYCLE) != 0)
                            x.AMT_EE = this.SM.GetValueFromFormulaCode(this.ALLOW_CODE, this.EMPCODE, this.PERIOD, this.CYCLE);
                        else
                            x.AMT_EE = _NBONUSWAGE;
                    }
                    else
                        x.AMT_EE = _NBONUSWAGE;
                    x.SPLIT_AMT = x.SPLIT_AMT;
                    if (_TORMENEX_ENABLED) x.AMT_EE = Math.Abs(x.AMT_EE) * Com.MultipliedPosNeg(this.ALLOW_CODE, this.PERIOD);
                    x.OT_TYPE = x.OT_TYPE;
                    x.FREQUENCY = x.FREQUENCY;
                    x.RATE = x.RATE;
                    x.NO = x.NO;
                    x.DESCR = x.DESCR;
                    x.COMPANY = this.COMPANY_CODE;
                    x.DEPARTMENT = this.DEPARTMENT_CODE;
                    x.CATEGORY = this.CATEGORY_CODE;
                    x.COSTCENTER = this.COST_CENTRE_CODE;
                    x.BATCH_GROUP = this._BATCH_GROUP;
                    if (TRIAL_RUN) x.TRIAL_RUN = "T";
                    else x.TRIAL_RUN = "F";
                    x.FCURR_CODE = FCURR_CODE;
                    x.SCURR_CODE = FCURR_CODE;
                    x.FAMOUNT_EE = x.AMT_EE;
                    if (LOCAL_CURR_CODE.Trim() == FCURR_CODE)
                    {
                        x.CV_AMT_EE = x.AMT_EE * NEXRATE;
                        x.EXCHANGE_RATE = NEXRATE;
                    }
                    else
                    {
                        x.CV_AMT_EE = x.AMT_EE * NEXRATE_LOCAL;
                        x.EXCHANGE_RATE = 1;
                    }
                    x.CPFREFERENCE = _EMPLOYER_CPF_REF;
                    lib = new Library();
                    x.AMT_EE = lib.FltRound(lib.FltRound(x.AMT_EE, 8), 2);
                    x.Save(10);
                }
            }
            SM = null;
        }
        /// <summary>
        /// Declare protected method that handles the special computtation
        /// </summary>
        protected void Process_Spe()
        {
            Library lib = new Library();
            // Non-monthly staff receive only a flat amount, under BONUS_PAYMENT 3, and get 0 for
            // any other code. Monthly staff also get percentage rules: payment 1 with
            // OLDSALARYCAREER 4000 and BONUS_AMT 12.5 gives 500, and payment 3 with BONUS_AMT 800
            // gives 800.
            if (ISMONTHLYSTAFF == false)
            {
                if (BONUS_PAYMENT == 3)
                    _NBONUSWAGE = BONUS_AMT;
                else
                    _NBONUSWAGE = 0;
            }
            else
            {
                // Percentages are rounded to 2 places with MidpointRounding.ToEven. For monthly
                // staff a BONUS_PAYMENT outside 1 to 3 leaves _NBONUSWAGE at whatever value it
                // held before.
                if (BONUS_PAYMENT == 1)
                    _NBONUSWAGE = Math.Round((OLDSALARYCAREER * BONUS_AMT / 100), 2, MidpointRounding.ToEven);
                else if (BONUS_PAYMENT == 2)
                    _NBONUSWAGE = Math.Round((NEWSALARYCAREER * BONUS_AMT / 100), 2, MidpointRounding.ToEven);
                else if (BONUS_PAYMENT == 3)
                    _NBONUSWAGE = BONUS_AMT;
            }
        }
        /// <summary>
        /// Declare protected method that handles the bonus computation
        /// </summary>
        /// <param name="INDICATOR">Value of the indicator, empty for BONUS or BONUSTRIAL</param>

        protected void Process_Bonus(string INDICATOR)
        {
            Library lib = new Library();
            // INDICATOR is kept for UpdateBonusRec, and CMETHOD copies BONUS_CALC so that
            // ComputeBonus branches on the calculation method.
            this.INDICATOR = INDICATOR;
            this.CMETHOD = this._BONUS_CALC;
            // NMAX starts as NWKMONTH (12 stays 12); only the periodical method recomputes it
            // below.
            if (this.NWKMONTH == 12)
                this.NMAX = 12;
            else
                this.NMAX = this.NWKMONTH;
            // The end date comes from the pay-group period named by SPAYPERIOD and the start date
            // from period YEAR + "01" of the same pay group. A failed lookup leaves that date as
            // it was, which on a new instance is DateTime.MinValue. CPAYPERIOD is left as YEAR +
            // "01".
            if (this._CLDR_PRD_METHOD == "By Pay Period")
            {
                _PGRP_TRX x = new _PGRP_TRX(CONNECTIONS, TRANSACTIONS);
                this.CPAYPERIOD = this.SPAYPERIOD;
                if (x.LoadByKey(PAY_GROUP, CPAYPERIOD))
                    this.DENDDATE = x.END_DATE;
                this.CPAYPERIOD = this.BonusTable.Rows[0]["YEAR"].ToString() + "01";
                // The dataset is cleared so that the second LoadByKey starts from an empty object
                // and START_DATE is read from the new row.
                if (x.RowCount > 0)
                    x.ClearDataSet();
                if (x.LoadByKey(this.PAY_GROUP.ToString(), CPAYPERIOD))
                    this.DSTARTDATE = x.START_DATE;
            }
            else
            {
                if (this.CLDR_PRD_METHOD == "By Calendar - Periodical")
                {
                    try
                    {
                        // CPAYPERIOD becomes YEAR2 followed by a two-digit MONTH2; for example,
                        // 2024 and 3 give "202403". FindBonusTrx later loads pay-group dates with
                        // it. A non-numeric MONTH2 throws with the column named in the message.
                        if (Convert.ToInt32(this.BonusTable.Rows[0]["MONTH2"].ToString()) > 9)
                            CPAYPERIOD = this.BonusTable.Rows[0]["YEAR2"].ToString() + this.BonusTable.Rows[0]["MONTH2"].ToString();
                        else
                            CPAYPERIOD = this.BonusTable.Rows[0]["YEAR2"].ToString() + "0" + this.BonusTable.Rows[0]["MONTH2"].ToString();
                    }
                    catch (Exception Ex) { throw new Exception("MONTH2 variable in BonusTable data error. Bonus_Special.cs(ln:1221). " + Ex.Message); }
                    // The window runs from the 1st of MONTH/YEAR to the last day of MONTH2/YEAR2.
                    // The parsed month and year only size that last month, and they default to 1
                    // and the current year when the columns are not numeric.
                    DSTARTDATE = lib.ResetDateTime(this.BonusTable.Rows[0]["MONTH"].ToString(), "01", this.BonusTable.Rows[0]["YEAR"].ToString());
                    int nMonth = 1;
                    int nYear = DateTime.Now.Year;
                    if (lib.isNumeric(BonusTable.Rows[0]["MONTH2"].ToString(), System.Globalization.NumberStyles.Integer))
                    {                       
                            try{ nMonth = Convert.ToInt32(this.BonusTable.Rows[0]["MONTH2"].ToString()); }catch(Exception Ex) {throw new Exception ("MONTH2 variable in BonusTable data error. Bonus_Special.cs(ln:1241). " + Ex.Message); }                       
                            
                    }
                    if (lib.isNumeric(BonusTable.Rows[0]["YEAR2"].ToString(), System.Globalization.NumberStyles.Integer))
                    {                        
                            try{ nYear = Convert.ToInt32(this.BonusTable.Rows[0]["YEAR2"].ToString()); }catch(Exception Ex) {throw new Exception ("YEAR2 variable in BonusTable data error. Bonus_Special.cs(ln:1252). " + Ex.Message); }                       
                            
                    }
                    DENDDATE = lib.ResetDateTime(this.BonusTable.Rows[0]["MONTH2"].ToString(),
                        lib.DaysInMonth(nMonth, nYear).ToString(), this.BonusTable.Rows[0]["YEAR2"].ToString());
                    if (this.CMETHOD == "Service Month")
                    {
                        try
                        {
                            // Counts whole months inclusively through year*12+month indices: MONTH
                            // 4 of 2023 to MONTH2 3 of 2024 gives 24291 - 24280 + 1 = 12.
                            double ds_dateY2 = (Convert.ToInt32(this.BonusTable.Rows[0]["YEAR2"]) * 12) + Convert.ToInt32(this.BonusTable.Rows[0]["MONTH2"]);
                            double ds_dateY = (Convert.ToInt32(this.BonusTable.Rows[0]["YEAR"]) * 12) + Convert.ToInt32(this.BonusTable.Rows[0]["MONTH"]);
                            this.NMAX = Convert.ToDouble(ds_dateY2 - ds_dateY + 1);
                        }catch(Exception Ex) {throw new Exception ("MONTH2/YEAR2 variable in BonusTable data error. Bonus_Special.cs(ln:1268). " + Ex.Message); }                        
                    }
                    else
                    {
                        TimeSpan days_diff;
                        days_diff = new TimeSpan();
                        days_diff = DENDDATE - DSTARTDATE;
                        // For the day-based methods NMAX is the inclusive day count of the window;
                        // for example, 1 April 2023 to 31 March 2024 spans a 29 February and gives
                        // 365 + 1 = 366.
                        this.NMAX = days_diff.TotalDays + 1;
                        // NMAX is 0 only when DENDDATE is exactly one day before DSTARTDATE; that
                        // case is rejected with an exception.
                        if (this.NMAX == 0)
                        {
                            throw new Exception("Invalid Cut Off Bonus (Mth/Period). Bonus_Special.cs(ln:1418). ");
                        }
                    }
                }
                else
                {
                    // The window runs from 1 January of YEAR to the last day of MONTH in YEAR; for
                    // example, YEAR 2023 and MONTH 6 give 1 January to 30 June. The month and year
                    // default to 1 and the current year when not numeric, for sizing only.
                    DSTARTDATE = lib.ResetDateTime("01", "01", BonusTable.Rows[0]["YEAR"].ToString());
                    int monthVal = 1;
                    int yearVal = DateTime.Now.Year;
                    if (lib.isNumeric(BonusTable.Rows[0]["MONTH"].ToString(), System.Globalization.NumberStyles.Integer))
                    {                        
                            try{ monthVal = Convert.ToInt32(this.BonusTable.Rows[0]["MONTH"].ToString()); }catch(Exception Ex) {throw new Exception ("MONTH variable in BonusTable data error. Bonus_Special.cs(ln:1296). " + Ex.Message); }                        
                    }
                    if (lib.isNumeric(BonusTable.Rows[0]["YEAR"].ToString(), System.Globalization.NumberStyles.Integer))
                    {                        
                            try{ yearVal = Convert.ToInt32(this.BonusTable.Rows[0]["YEAR"].ToString()); }catch(Exception Ex) {throw new Exception ("YEAR variable in BonusTable data error. Bonus_Special.cs(ln:1308). " + Ex.Message); }    
                    }
                    try
                    {
                        DENDDATE = lib.ResetDateTime(BonusTable.Rows[0]["MONTH"].ToString(), lib.DaysInMonth(monthVal, yearVal).ToString(), BonusTable.Rows[0]["YEAR"].ToString());
                    }catch(Exception) 
                    {
                        // If building the end date fails, the last day of January of YEAR is tried
                        // instead, and a second failure throws.
                        try{ DENDDATE = lib.ResetDateTime("01", lib.DaysInMonth(1, yearVal).ToString(), BonusTable.Rows[0]["YEAR"].ToString()); }catch(Exception Ex) {throw new Exception ("DENDDATE variable has data error. ln:1325. " + Ex.Message); }                        
                    }
                }
            }
            this._BONUSRUNDATE = lib.ResetDateTimeString(DSTARTDATE) + " To " + lib.ResetDateTimeString(DENDDATE);
            //calculate service mth for bonus.
            BONUSMONTH = Get_ServiceMth();
            // FindBonusTrx reads BONUSMONTH, set just above, together with the window dates, so it
            // has to run last.
            FindBonusTrx();
        }
        /// <summary>
        /// Declare protected method that handles the 
        /// user allowance.
        /// </summary>
        /// <param name="ALLWCODE">Value of the allowance</param>
        /// <param name="VALUE">Value of the bonus</param>
        protected void AddBonusRec(string ALLWCODE, double VALUE)
        {
            // Writes or updates the pay row for ALLWCODE in this period, cycle and trial mode,
            // using its own SCRIPT_MAIN for formula lookups and releasing it at the end.
            this.SM = new Lorrerex.PayrollScript.Core.SCRIPT_MAIN(this.CONNECTIONS, this.TRANSACTIONS);
            // A row is written when the code is non-empty, or when VALUE is 0 even with an empty
            // code; a non-zero VALUE with an empty code writes nothing. Negative values are
            // clamped to 0, so -50 is written as 0.
            if (VALUE == 0 || ALLWCODE != "")
            {
                if (VALUE <= 0)
                    VALUE = 0;

                _P_DTRXAW x = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);

                if (x.LoadByKey(PERIOD, CYCLE, EMPCODE, ALLWCODE, TRIAL_RAN))
                {
                    // Rewind positions the loaded object on its first row before its fields are
                    // read and changed.
                    x.Rewind();

                    if (this._SCRIPT_RUN)
                    {
                        if (this.SM.GetValueFromFormulaCode(ALLWCODE, this.EMPCODE, this.PERIOD, this.CYCLE) != 0)
                            x.AMT_EE = this.SM.GetValueFromFormulaCode(ALLWCODE, this.EMPCODE, this.PERIOD, this.CYCLE);
                        else
                            x.AMT_EE = VALUE;

                    }
                    else
                        x.AMT_EE = VALUE;

                    if (_TORMENEX_ENABLED) x.AMT_EE = Math.Abs(x.AMT_EE) * Com.MultipliedPosNeg(ALLWCODE, this.PERIOD);
                    x.OT_TYPE = x.OT_TYPE;
                    x.PERIOD = x.PERIOD;
                    x.CYCLE = x.CYCLE;
                    x.EMPCODE = x.EMPCODE;
                    x.PAYCODE = x.PAYCODE;
                    x.RATE = x.RATE;
                    x.DESCR = x.DESCR;
                    x.FREQUENCY = x.FREQUENCY;
                    x.COMPANY = this.COMPANY_CODE;
                    x.DEPARTMENT = this.DEPARTMENT_CODE;
                    x.CATEGORY = this.CATEGORY_CODE;
                    x.COSTCENTER = this.COST_CENTRE_CODE;
                    x.SPLIT_AMT = x.SPLIT_AMT;
                    x.BATCH_GROUP = this.BATCH_GROUP;
                    if (TRIAL_RUN) x.TRIAL_RUN = "T";
                    else x.TRIAL_RUN = "F";
                    x.NO = x.NO;
                    x.ID = x.ID;
                    // A BonusTable with UNION_TABLE "T" marks the row with NO = -1; otherwise NO
                    // keeps its loaded value.
                    if (BonusTable != null)
                    {
                        if (BonusTable.Rows[0]["UNION_TABLE"].ToString() == "T") x.NO = -1;
                    }
                    x.FCURR_CODE = FCURR_CODE;
                    x.SCURR_CODE = FCURR_CODE;
                    x.FAMOUNT_EE = x.AMT_EE;
                    // Same currency rule as the SPECIAL writer: a local match converts with
                    // NEXRATE, otherwise NEXRATE_LOCAL converts and the stored rate is 1.
                    // FAMOUNT_EE and CV_AMT_EE take the amount before the final rounding.
                    if (LOCAL_CURR_CODE.Trim() == FCURR_CODE)
                    {
                        x.CV_AMT_EE = x.AMT_EE * NEXRATE;
                        x.EXCHANGE_RATE = NEXRATE;
                    }
                    else
                    {
                        x.CV_AMT_EE = x.AMT_EE * NEXRATE_LOCAL;
                        x.EXCHANGE_RATE = 1;
                    }
                    x.CPFREFERENCE = _EMPLOYER_CPF_REF;
                    lib = new Library();
                    x.AMT_EE = lib.FltRound(lib.FltRound(x.AMT_EE, 8), 2);
                    x.Save(10);
                }
                else
                {
                    // A new row takes its keys from this instance and ALLWCODE. NO is set to -1
                    // for a union table, and other fields start from the new row's defaults.
                    x.AddNew();

                    if (BonusTable != null)
                    {
                        if (BonusTable.Rows[0]["UNION_TABLE"].ToString() == "T") x.NO = -1;
                        else x.NO = x.NO;
                    }
                    else x.NO = x.NO;

                    x.OT_TYPE = x.OT_TYPE;
                    TRANS_CURR_CODE = x.FCURR_CODE;
                    x.RATE = x.RATE;
                    x.DESCR = x.DESCR;
                    x.FREQUENCY = x.FREQUENCY;
                    x.EMPCODE = EMPCODE;
                    x.PERIOD = PERIOD;
                    x.CYCLE = CYCLE;
                    x.PAYCODE = ALLWCODE;

                    if (this._SCRIPT_RUN)
                    {
                        if (this.SM.GetValueFromFormulaCode(ALLWCODE, this.EMPCODE, this.PERIOD, this.CYCLE) != 0)
                            x.AMT_EE = this.SM.GetValueFromFormulaCode(ALLWCODE, this.EMPCODE, this.PERIOD, this.CYCLE);
                        else
                            x.AMT_EE = VALUE;
                    }
                    else
                        x.AMT_EE = VALUE;
                    x.COMPANY = this.COMPANY_CODE;
                    x.DEPARTMENT = this.DEPARTMENT_CODE;
                    x.CATEGORY = this.CATEGORY_CODE;
                    x.COSTCENTER = this.COST_CENTRE_CODE;
                    x.SPLIT_AMT = x.SPLIT_AMT;
                    x.BATCH_GROUP = this.BATCH_GROUP;
                    if (TRIAL_RUN) x.TRIAL_RUN = "T";
                    else x.TRIAL_RUN = "F";
                    x.CPFREFERENCE = _EMPLOYER_CPF_REF;
                    x.FCURR_CODE = FCURR_CODE;
                    x.SCURR_CODE = FCURR_CODE;
                    x.FAMOUNT_EE = x.AMT_EE;
                    if (LOCAL_CURR_CODE.Trim() == FCURR_CODE)
                    {
                        x.CV_AMT_EE = x.AMT_EE * NEXRATE;
                        x.EXCHANGE_RATE = NEXRATE;
                    }
                    else
                    {
                        x.CV_AMT_EE = x.AMT_EE * NEXRATE_LOCAL;
                        x.EXCHANGE_RATE = 1;
                    }
                    // On this path the TORMENEX_ENABLED sign step comes after FAMOUNT_EE and
                    // CV_AMT_EE were set, so those two carry the amount as it was before the sign
                    // was applied.
                    if (_TORMENEX_ENABLED) x.AMT_EE = Math.Abs(x.AMT_EE) * Com.MultipliedPosNeg(ALLWCODE, this.PERIOD);
                    lib = new Library();
                    x.AMT_EE = lib.FltRound(lib.FltRound(x.AMT_EE, 8), 2);
                    x.Save(10);
                }
            }
            this.SM = null;
        }
        /// <summary>
        /// Declare protected method that retrieved the number of leave taken
        /// to be used for leave computation. 
        /// </summary>
        /// <param name="CLVCODE">Value of the Leave Code</param>
        /// <returns>
        /// Number of leave taken
        /// </returns>

        protected double GetLeaveTakenFromLV(string CLVCODE)
        {
            // Sums DAY plus HOUR of approved ("Y") leave rows for CLVCODE that fall inside the
            // window, and returns 0 when nothing loads. This local NLEAVETAKEN shadows the field
            // of the same name, which stays unchanged.
            double NLEAVETAKEN = 0;
            _LEAV_TRX l = new _LEAV_TRX(CONNECTIONS, TRANSACTIONS);
            if (l.LoadByKey(CLVCODE, EMPCODE))
            {
                l.Rewind();
                for (int j = 0; j < l.RowCount; j++)
                {
                    // The scan ends at the first row for another employee or leave code, or dated
                    // after DENDDATE, so later matching rows are not counted; the total is
                    // complete only when rows come grouped and in date order. Rows before
                    // DSTARTDATE are skipped.
                    if (l.EMPCODE.ToUpper().Trim() != EMPCODE.ToUpper().Trim())
                    { break; }
                    if (l.LEAVE_CODE.ToUpper().Trim() != CLVCODE.ToUpper().Trim())
                    { break; }
                    if (l.DATE > DENDDATE)
                    { break; }
                    if (l.DATE < DSTARTDATE)
                    { l.MoveNext(); continue; }
                    // DAY and HOUR are added as one figure, so a row with 1 day and 4 hours adds
                    // 5.
                    if (l.APPROVED == "Y") NLEAVETAKEN = NLEAVETAKEN + l.DAY + l.HOUR;
                    l.MoveNext();
                }
            }
            return NLEAVETAKEN;
        }
        /// <summary>
        /// Counts calendar days of approved leave entries for CLVCODE, each entry adding its
        /// inclusive span, so a start on the 3rd and an end on the 5th add 3. Entries that start
        /// before DSTARTDATE are skipped, and the first entry ending after DENDDATE ends the scan,
        /// so a full count needs entries in date order.
        /// </summary>
        protected double GetActualCalendarDayFromEmpLeave(string CLVCODE)
        {
            double NLEAVE = 0;
            _LEAV_TRX l = new _LEAV_TRX(CONNECTIONS, TRANSACTIONS);
            if (l.LoadEmpLeave(CLVCODE, EMPCODE))
            {
                DataSet ds = l.GetDataSet;
                if (ds != null && ds.Tables.Count > 0)
                {
                    DataTable dt = ds.Tables[0];
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DateTime dStartDate = Convert.ToDateTime(dt.Rows[i]["START_DATE"]);
                        DateTime dEndDate = Convert.ToDateTime(dt.Rows[i]["END_DATE"]);
                        string Approved = dt.Rows[i]["APRROVED"].ToString().Trim();
                        if (dEndDate > DENDDATE)
                        { break; }
                        if (dStartDate < DSTARTDATE)
                        { continue; }
                        if (Approved == "Y")
                            NLEAVE += (dEndDate - dStartDate).Days + 1;

                    }
                }
            }
            return NLEAVE;
        }

        /// <summary>
        /// Returns the leave units to deduct for one leave kind in the year of PERIOD. LINK_LEAVE
        /// "T" takes precedence and reads approved leave records in the window. Otherwise SICK and
        /// ANNU sum history amounts, NPL and ABSENT sum FREQUENCY of their transaction rows, and
        /// any other code, HOSP included, returns 0. PERIOD must begin with a four-digit year.
        /// </summary>
        protected double GetLeaveTaken(string CLVCODE)
        {
            double NLEAVETAKEN = 0;
            if (LINK_LEAVE == "T")
            {
                NLEAVETAKEN = GetLeaveTakenFromLV(CLVCODE);
                // LESS_LEAVE_TAKEN keeps the total as an int for the caller, rounded to even.
                LESS_LEAVE_TAKEN = Convert.ToInt32(NLEAVETAKEN);
            }
            else if (CLVCODE == "SICK")
            {
                _P_HTRX SH = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
                // The load starts at month 01 of PERIOD's year, and a row counts only when its
                // period lies between 01 and 12 of that year; PERIOD "202306" counts "202301" to
                // "202312". The first row for another employee ends the scan, and a non-numeric
                // period throws.
                if (SH.LoadByKey2(PERIOD.Substring(0,4) + "01", EMPCODE, "SICKLV_CUR", TRIAL_RAN))
                {
                    SH.Rewind();
                    for (int j = 0; j < SH.RowCount; j++)
                    {
                        if (SH.EMPCODE.Trim() != EMPCODE)
                        { break; }
                        try
                        {
                            if (Convert.ToInt32(SH.PERIOD) >= Convert.ToInt32(PERIOD.Substring(0, 4) + "01") &&
                                Convert.ToInt32(SH.PERIOD) <= Convert.ToInt32(PERIOD.Substring(0, 4) + "12"))
                                NLEAVETAKEN = NLEAVETAKEN + SH.AMT_EE;
                        }
                        catch (Exception Ex) { throw new Exception("PERIOD variable has data error. Bonus_Special.cs(ln:1503). " + Ex.Message); }
                        SH.MoveNext();
                    }
                }
            }
            else if (CLVCODE == "ANNU")
            {
                // Same pattern as SICK, summing the ANLV_CUR history amounts of the year.
                _P_HTRX AH = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
                if (AH.LoadByKey2(PERIOD.Substring(0, 4) + "01", EMPCODE, "ANLV_CUR", TRIAL_RAN))
                {
                    AH.Rewind();
                    for (int j = 0; j < AH.RowCount; j++)
                    {
                        if (AH.EMPCODE.Trim() != EMPCODE)
                        { break; }
                        try
                        {
                            if (Convert.ToInt32(AH.PERIOD) >= Convert.ToInt32(PERIOD.Substring(0, 4) + "01") &&
                                Convert.ToInt32(AH.PERIOD) <= Convert.ToInt32(PERIOD.Substring(0, 4) + "12"))

                                NLEAVETAKEN = NLEAVETAKEN + AH.AMT_EE;
                        }
                        catch (Exception Ex) { throw new Exception("PERIOD variable has data error. Bonus_Special.cs(ln:1529). " + Ex.Message); }
                        AH.MoveNext();
                    }
                }
            }
            else if (CLVCODE == "NPL")
            {
                // NPL sums the FREQUENCY of the year's transaction rows rather than an amount; the
                // loader takes the period before the employee code.
                _P_DTRXND ND = new _P_DTRXND(CONNECTIONS, TRANSACTIONS);
                if (ND.LoadByKey(PERIOD.Substring(0, 4) + "01", EMPCODE,TRIAL_RAN))
                {
                    ND.Rewind();
                    for (int j = 0; j < ND.RowCount; j++)
                    {
                        if (ND.EMPCODE.Trim() != EMPCODE)
                        { break; }
                        try
                        {
                            if (Convert.ToInt32(ND.PERIOD) >= Convert.ToInt32(PERIOD.Substring(0, 4) + "01") &&
                                Convert.ToInt32(ND.PERIOD) <= Convert.ToInt32(PERIOD.Substring(0, 4) + "12"))
                                NLEAVETAKEN = NLEAVETAKEN + ND.FREQUENCY;
                        }
                        catch (Exception Ex) { throw new Exception("TablePayTrxNPL.PERIOD/PERIOD variable has data error. Bonus_Special.cs(ln:1555). " + Ex.Message); }

                        ND.MoveNext();
                    }
                }
            }
              else if (CLVCODE == "ABSENT")
            {
                // ABSENT follows the NPL pattern, but its loader takes the employee code before
                // the period.
                _P_DTRXAS AS = new _P_DTRXAS(CONNECTIONS, TRANSACTIONS);
                if (AS.LoadByKey(EMPCODE, PERIOD.Substring(0, 4) + "01",TRIAL_RAN))
                {
                    AS.Rewind();
                    for (int j = 0; j < AS.RowCount; j++)
                    {
                        if (AS.EMPCODE.Trim() != EMPCODE)
                        { break; }
                        try
                        {
                            if (Convert.ToInt32(AS.PERIOD) >= Convert.ToInt32(PERIOD.Substring(0, 4) + "01") &&
                                Convert.ToInt32(AS.PERIOD) <= Convert.ToInt32(PERIOD.Substring(0, 4) + "12"))
                                NLEAVETAKEN = NLEAVETAKEN + AS.FREQUENCY;
                        }
                        catch (Exception Ex) { throw new Exception("TablePayTrxNPL.PERIOD/PERIOD variable has data error. Bonus_Special.cs(ln:1581). " + Ex.Message); }

                        AS.MoveNext();
                    }
                }
            }
            return NLEAVETAKEN;
        }
        /// <summary>
        /// Declare protected method that retrieved the average value 
        /// of field value.
        /// </summary>
        /// <param name="CFIELD">Value of the Field</param>
        /// <returns>
        /// Average value of the field value
        /// </returns>
        protected double GetAverage(string CFIELD)
        {
            string STPERIOD;
            string ENDPERIOD;
            int COUNT;
            double AVERAGE;
            string TEMPPERIOD;

            // Periods are built as yyyyMM from the window; a start in March of 2023 gives
            // "202303". Rows before STPERIOD are skipped, and the scan ends at another employee or
            // at a period after ENDPERIOD.
            STPERIOD = DSTARTDATE.Year.ToString() + DSTARTDATE.Month.ToString().PadLeft(2, '0');
            ENDPERIOD = DENDDATE.Year.ToString() + DENDDATE.Month.ToString().PadLeft(2, '0');
            _P_HTRX AVG = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            COUNT = 0;
            TEMPPERIOD = " ";
            AVERAGE = 0;
            if (AVG.LoadByKey(STPERIOD, EMPCODE,TRIAL_RAN))
            {
                AVG.Rewind();
                for (int j = 0; j < AVG.RowCount; j++)
                {
                    try
                    {
                        if (Convert.ToInt32(AVG.PERIOD) < Convert.ToInt32(STPERIOD))
                        { AVG.MoveNext(); continue; }
                    }
                    catch (Exception Ex) { throw new Exception("TableEmployeeHTRX.PERIOD/STPERIOD variable has data error. Bonus_Special.cs(ln:1621). " + Ex.Message); }
                    if (AVG.EMPCODE != EMPCODE)
                    {
                        break;
                    }
                    try
                    {
                        if (Convert.ToInt32(AVG.PERIOD) > Convert.ToInt32(ENDPERIOD))
                        {
                            break;
                        }
                    }
                    catch (Exception Ex) { throw new Exception("TableEmployeeHTRX.PERIOD/ENDPERIOD variable has data error. Bonus_Special.cs(ln:1636). " + Ex.Message); }
                    if (AVG.PAYCODE.ToUpper().Trim() == CFIELD.ToUpper().Trim())
                        AVERAGE = AVERAGE + AVG.AMT_EE;
                    // COUNT goes up on each change of period across the rows read, whatever their
                    // paycode. TEMPPERIOD starts as a space so that the first row counts. A period
                    // is counted twice if its rows are not consecutive.
                    if (AVG.PERIOD != TEMPPERIOD)
                    {
                        TEMPPERIOD = AVG.PERIOD;
                        COUNT = COUNT + 1;
                    }
                    AVG.MoveNext();
                }
            }

            // Only BASIC is divided into an average; any other field returns the plain sum. BASIC
            // of 3000 in each of three periods gives 9000 / 3 = 3000, and a sum of 0 is returned
            // without dividing.
            if ((AVERAGE > 0) && (CFIELD == "BASIC"))
                AVERAGE = AVERAGE / COUNT;

            return AVERAGE;
        }
        /// <summary>
        /// Declare protected method that retrieved the Service
        /// day of the employee. To be used for leave computation.
        /// </summary>
        /// <returns>
        /// Service day of the employee
        /// </returns>
        protected double GetServiceDay()
        {
            // Narrows DENDDATE to the termination date and DSTARTDATE to the hire date in the
            // fields themselves, so code that reads them afterwards sees the narrowed window.
            if ((TERMINATION_DATE != DateTime.Parse("01/01/1900")) && (TERMINATION_DATE < DENDDATE))
                DENDDATE = TERMINATION_DATE;
            if (HIRED_DATE > DSTARTDATE)
                DSTARTDATE = HIRED_DATE;
            // Inclusive day count: a start on 1 July and an end on 31 December give 183 + 1 = 184.
            return (DENDDATE - DSTARTDATE).Days + 1;
        }
        /// <summary>
        /// Declare protected member variable
        /// that retrieved the number of service month.
        /// </summary>
        /// <returns>
        /// Service month of the employee
        /// </returns>
        protected double GetEmployeeServiceMonth()
        {
            double result = 0;
            double d;
            Library lib = new Library();
            // Counts service months from HIRED_DATE to the termination date, or to today when not
            // terminated, as the difference of year*12+month indices, with the first and last
            // months adjusted by the NCUTOFF rule. It overwrites _GYEAR, _GMONTH and _GDAY.
            if (TERMINATION_DATE != DateTime.Parse("01/01/1900"))
            {
                _GYEAR = TERMINATION_DATE.Year;
                _GMONTH = TERMINATION_DATE.Month;
                _GDAY = TERMINATION_DATE.Day;
            }
            else
            {
                _GYEAR = DateTime.Now.Year;
                _GMONTH = DateTime.Now.Month;
                _GDAY = DateTime.Now.Day;
            }
            // With NCUTOFF 50 the end month counts only from day 15 on; an end on the 10th of
            // month 6 gives Y*12+5.
            if (_NCUTOFF == 50)
            {
                if (_GDAY >= 15)
                    result = (_GYEAR * 12) + GMONTH;
                else
                    result = (_GYEAR * 12) + _GMONTH - 1;
            }
            else if (_NCUTOFF == 90)
            {
                // With NCUTOFF 90 an end before the 15th counts as half a month: the 10th of month
                // 6 gives Y*12+5.5.
                if (_GDAY >= 15)
                    result = (_GYEAR * 12) + _GMONTH;
                else
                    result = (_GYEAR * 12) + _GMONTH - 0.5;
            }
            else if (_NCUTOFF == 99)
            {
                // With NCUTOFF 99 the end month is dropped when the working days from its 1st to
                // TERMINATION_DATE, counted by Com.GetWorkingDay, are fewer than the working days
                // of the whole month.
                d = Com.GetWorkingDay(lib.ResetDateTime(_GMONTH.ToString(), "01", _GYEAR.ToString()), lib.ResetDateTime(_GMONTH.ToString(), 
                    lib.DaysPerMonth(_GYEAR, _GMONTH).ToString(), _GYEAR.ToString()));
                if (Com.GetWorkingDay(lib.ResetDateTime(_GMONTH.ToString(), "01", _GYEAR.ToString()), TERMINATION_DATE) < d)
                    result = (_GYEAR * 12) + _GMONTH - 1;
                else
                    result = (_GYEAR * 12) + _GMONTH;
            }
            else if (_NCUTOFF == 31)
            {
                // With NCUTOFF 31 the end month counts only when its day is the last day of that
                // month.
                if (_GDAY < lib.DaysPerMonth(_GYEAR, _GMONTH))
                    result = (_GYEAR * 12) + _GMONTH - 1;
                else
                    result = (_GYEAR * 12) + _GMONTH;
            }
            else if (!((_GDAY <= _NCUTOFF) && (_NCUTOFF != 0)) || (_NCUTOFF == 100))
            {

                // For the remaining values the end month counts unless its day is at or below a
                // non-zero NCUTOFF. With NCUTOFF 20, a day of 15 gives Y*12+month-1 and a day of
                // 25 gives Y*12+month; NCUTOFF 0 always counts the month.
                result = (_GYEAR * 12) + _GMONTH;
            }
            else
            {
                result = (_GYEAR * 12) + _GMONTH - 1;
            }
            _GYEAR = HIRED_DATE.Year;
            _GMONTH = HIRED_DATE.Month;
            _GDAY = HIRED_DATE.Day;

            if (NCUTOFF == 50)
            {
                // With NCUTOFF 50 a hire after the 15th loses the hire month. With the end at
                // Y*12+12, a hire on the 20th of month 4 gives 8 and a hire on the 10th gives 9.
                if (_GDAY > 15)
                    result = result - ((_GYEAR * 12) + _GMONTH);
                else
                    result = result - ((_GYEAR * 12) + _GMONTH) + 1;
            }
            else if (NCUTOFF == 90)
            {
                // With NCUTOFF 90 a hire after the 15th counts half of the hire month, giving 8.5
                // in the same example.
                if (_GDAY > 15)
                    result = result - ((_GYEAR * 12) + _GMONTH) + (0.5);
                else
                    result = result - ((_GYEAR * 12) + _GMONTH) + 1;
            }
            else if (NCUTOFF == 99)
            {
                // With NCUTOFF 99 the hire month counts only when the working days from HIRED_DATE
                // to that month's end are not fewer than the working days of the whole month.
                d = Com.GetWorkingDay(lib.ResetDateTime(_GMONTH.ToString(), "01", _GYEAR.ToString()), lib.ResetDateTime(_GMONTH.ToString(), 
                    lib.DaysPerMonth(_GYEAR, _GMONTH).ToString(), _GYEAR.ToString()));
                if (Com.GetWorkingDay(HIRED_DATE, lib.ResetDateTime(_GMONTH.ToString(), lib.DaysPerMonth(_GYEAR, 
                    _GMONTH).ToString(), _GYEAR.ToString())) < d)
                    result = result - ((_GYEAR * 12) + _GMONTH);
                else
                    result = result - ((_GYEAR * 12) + _GMONTH) + 1;
            }
            else if (NCUTOFF == 31)
            {
                // With NCUTOFF 31 the hire month counts only for a hire on the 1st.
                if (_GDAY > 1)
                    result = result - ((_GYEAR * 12) + _GMONTH);
                else
                    result = result - ((_GYEAR * 12) + _GMONTH) + 1;
            }
            else
            {
                // _GDAY becomes the days left in the hire month including the hire day; a hire on
                // the 20th of a 31-day month gives 12. Under Service Month, NCUTOFF 100 always
                // counts the month, and a non-zero NCUTOFF above 12 drops it; otherwise it counts.
                _GDAY = lib.DaysPerMonth(_GYEAR, _GMONTH) - _GDAY + 1;
                if ((NCUTOFF == 100) && (_BONUS_CALC == "Service Month"))
                    result = result - ((_GYEAR * 12) + _GMONTH) + 1;
                else if ((_GDAY < _NCUTOFF) && (_NCUTOFF != 0) && (_BONUS_CALC == "Service Month"))
                    result = result - ((_GYEAR * 12) + _GMONTH);
                else
                    result = result - ((_GYEAR * 12) + _GMONTH) + 1;
            }
            return result;
        }

        /// <summary>
        /// Declare protected function to retrieved the service month
        /// </summary>
        /// <returns></returns>
        protected double Get_ServiceMth()
        {
            double result;
            double d;
            result = 0;
            Library lib = new Library();
            // Com must not be null here. The values copied onto it apply to the GetWorkingDay
            // calls of the NCUTOFF 99 rules.
            Com.CODE5 = _CODE5;
            Com.PROFILECODE = _PROFILECODE;

            // The termination month, adjusted by the NCUTOFF rules of GetEmployeeServiceMonth, is
            // the end only for a terminated employee under "Service Month". Otherwise the end is
            // the window's end month, with no adjustment.
            if ((TERMINATION_DATE != DateTime.Parse("01/01/1900")) && _BONUS_CALC == "Service Month")
            {
                _GYEAR = TERMINATION_DATE.Year;
                _GMONTH = TERMINATION_DATE.Month;
                _GDAY = TERMINATION_DATE.Day;
                if (_NCUTOFF == 50)
                {
                    if (_GDAY >= 15)
                        result = (_GYEAR * 12) + GMONTH;
                    else
                        result = (_GYEAR * 12) + _GMONTH - 1;
                }
                else if (_NCUTOFF == 90)
                {
                    if (_GDAY >= 15)
                        result = (_GYEAR * 12) + _GMONTH;
                    else
                        result = (_GYEAR * 12) + _GMONTH - 0.5;
                }
                else if (_NCUTOFF == 99)
                {
                    d = Com.GetWorkingDay(lib.ResetDateTime(_GMONTH.ToString(), "01", _GYEAR.ToString()), lib.ResetDateTime(_GMONTH.ToString(), 
                        lib.DaysPerMonth(_GYEAR, _GMONTH).ToString(), _GYEAR.ToString()));
                    if (Com.GetWorkingDay(lib.ResetDateTime(_GMONTH.ToString(), "01", _GYEAR.ToString()), TERMINATION_DATE) < d)
                        result = (_GYEAR * 12) + _GMONTH - 1;
                    else
                        result = (_GYEAR * 12) + _GMONTH;
                }
                else if (_NCUTOFF == 31)
                {
                    if (_GDAY < lib.DaysPerMonth(_GYEAR, _GMONTH))
                        result = (_GYEAR * 12) + _GMONTH - 1;
                    else
                        result = (_GYEAR * 12) + _GMONTH;
                }
                else if (!((_GDAY <= _NCUTOFF) && (_NCUTOFF != 0)) || (_NCUTOFF == 100))
                {
                    result = (_GYEAR * 12) + _GMONTH;
                }
                else
                {
                    result = (_GYEAR * 12) + _GMONTH - 1;
                }
            }
            else
            {
                _GYEAR = DENDDATE.Year;
                _GMONTH = DENDDATE.Month;
                _GDAY = DENDDATE.Day;
                // A window ending in December gives an end index of Y*12+12.
                result = (_GYEAR * 12) + _GMONTH;
            }
            // The start is the hire month when the hire year matches the window's start year, or
            // when the employee is not terminated; for a terminated employee hired in an earlier
            // year it is the window's start month. An employee hired long ago can therefore get a
            // count above NMAX, which ComputeBonus caps.
            if (HIRED_DATE.Year == DSTARTDATE.Year)
            {
                _GYEAR = HIRED_DATE.Year;
                _GMONTH = HIRED_DATE.Month;
                _GDAY = HIRED_DATE.Day;
            }
            else
            {
                if (TERMINATION_DATE != DateTime.Parse("01/01/1900"))
                {
                    _GYEAR = DSTARTDATE.Year;
                    _GMONTH = DSTARTDATE.Month;
                    _GDAY = DSTARTDATE.Day;
                }
                else
                {
                    _GYEAR = HIRED_DATE.Year;
                    _GMONTH = HIRED_DATE.Month;
                    _GDAY = HIRED_DATE.Day;
                }
            }
            // The start-month rules match those of GetEmployeeServiceMonth. With the end at
            // Y*12+12 and a hire on the 20th of month 4 of the same year, NCUTOFF 50 gives 8
            // service months.
            if (NCUTOFF == 50)
            {
                if (_GDAY > 15)
                    result = result - ((_GYEAR * 12) + _GMONTH);
                else
                    result = result - ((_GYEAR * 12) + _GMONTH) + 1;
            }
            else if (NCUTOFF == 90)
            {
                if (_GDAY > 15)
                    result = result - ((_GYEAR * 12) + _GMONTH) + (0.5);
                else
                    result = result - ((_GYEAR * 12) + _GMONTH) + 1;
            }
            else if (NCUTOFF == 99)
            {
                d = Com.GetWorkingDay(lib.ResetDateTime(_GMONTH.ToString(), "01", _GYEAR.ToString()), lib.ResetDateTime(_GMONTH.ToString(), lib.DaysPerMonth(_GYEAR,
                    _GMONTH).ToString(), _GYEAR.ToString()));
                if (Com.GetWorkingDay(HIRED_DATE, lib.ResetDateTime(_GMONTH.ToString(), lib.DaysPerMonth(_GYEAR, 
                    _GMONTH).ToString(), _GYEAR.ToString())) < d)
                    result = result - ((_GYEAR * 12) + _GMONTH);
                else
                    result = result - ((_GYEAR * 12) + _GMONTH) + 1;
            }
            else if (NCUTOFF == 31)
            {
                if (_GDAY > 1)
                    result = result - ((_GYEAR * 12) + _GMONTH);
                else
                    result = result - ((_GYEAR * 12) + _GMONTH) + 1;
            }
            else
            {
                _GDAY = lib.DaysPerMonth(_GYEAR, _GMONTH) - _GDAY + 1;
                if ((NCUTOFF == 100) && (_BONUS_CALC == "Service Month"))
                    result = result - ((_GYEAR * 12) + _GMONTH) + 1;
                else if ((_GDAY < _NCUTOFF) && (_NCUTOFF != 0) && (_BONUS_CALC == "Service Month"))
                    result = result - ((_GYEAR * 12) + _GMONTH);
                else
                    result = result - ((_GYEAR * 12) + _GMONTH) + 1;
            }
            return result;
        }
        /// <summary>
        /// Declare protected method that retrieved the wage
        /// to be included in the bonus wage.
        /// </summary>
        /// <param name="CCODE">Value of the PayCode from TablePayTrxAllowance to retrieved</param>
        /// <returns>
        /// Value of wage
        /// </returns>
        protected double GetNPUP(string CCODE)
        {
            // Sums AMT_EE of non-trial allowance rows for CCODE in exactly PERIOD for this
            // employee. Earlier periods are skipped, and the scan ends at another employee, at a
            // later period, or at a pay code whose first four characters differ from CCODE.
            double result = 0;
            _P_DTRXAW WORK = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            if (WORK.LoadByKey2(PERIOD, EMPCODE, CCODE,'F'))
            { 
                WORK.Rewind();
                for (int j = 0; j < WORK.RowCount; j++)
                {
                    try
                    {
                        if ( Convert.ToInt32(WORK.PERIOD) < Convert.ToInt32(PERIOD))
                        { WORK.MoveNext(); continue; }
                    }
                    catch (Exception Ex) { throw new Exception("TablePayTrxAllowance.PERIOD/PERIOD variable has data error. Bonus_Special.cs(ln:1813). " + Ex.Message); }

                    if (WORK.EMPCODE.Trim() != EMPCODE)
                    {
                        break;
                    }
                    // Pay codes that are null, blank or three characters or fewer pass without a
                    // check. For longer codes the four-character prefix is compared after Trim, so
                    // "NPVP2" counts for "NPVP", while "NWC1" ends the scan for "NWC".
                    if (WORK.PAYCODE != null && WORK.PAYCODE.Trim() != "" && WORK.PAYCODE.Trim().Length > 3 && WORK.PAYCODE.Substring(0, 4).Trim() != CCODE)
                    {
                        break;
                    }
                    try
                    {
                        if (Convert.ToInt32(WORK.PERIOD ) > Convert.ToInt32(PERIOD))
                        {
                            break;
                        }
                    }

                    catch (Exception Ex) { throw new Exception("TablePayTrxAllowance.PERIOD/PERIOD variable has data error. Bonus_Special.cs(ln:1832). " + Ex.Message); }

                    result = result + WORK.AMT_EE;
                    WORK.MoveNext();
                }
            }
            return result;
        }
        /// <summary>
        /// Declare protected method that is the core of bonus/special computation
        /// </summary>

        protected void ComputeBonus()
        {
            // Prorates NBONUSWAGE by the method in CMETHOD and then applies the ROUNDING rule of
            // BonusTable row 0. It relies on BONUSMONTH, NMAX and the window dates set by
            // Process_Bonus, deducts the selected leave, and can narrow DSTARTDATE and DENDDATE
            // through the service-day rules.
            double d;
            double NLEAVETAKEN_NPL;
            double NLEAVETAKEN_SICK;
            double NLEAVETAKEN_ANNU;
            double NLEAVETAKEN_ABSENT;
            double NLEAVETAKEN_HOSP;

            NLEAVETAKEN_NPL = 0;
            NLEAVETAKEN_SICK = 0;
            NLEAVETAKEN_ANNU = 0;
            NLEAVETAKEN_ABSENT = 0;
            NLEAVETAKEN_HOSP = 0;
            NLEAVETAKEN = 0;
            Library LIB = new Library();
            Com.CODE5 = _CODE5;
            Com.PROFILECODE = _PROFILECODE;

            // A _DAYS value above 0 works as a minimum, not as an allowance: with a minimum of 5,
            // 3 days of NPL are ignored, while 6 days are deducted in full.
            if (SCHECKBOX1)
            {
                NLEAVETAKEN_NPL = GetLeaveTaken("NPL");
                if (SCHECKBOX1_DAYS > 0 && NLEAVETAKEN_NPL < SCHECKBOX1_DAYS) NLEAVETAKEN_NPL = 0;
            }
            
            if (SCHECKBOX2) 
            { 
                NLEAVETAKEN_SICK = NLEAVETAKEN + GetLeaveTaken("SICK");
                if (SCHECKBOX2_DAYS > 0 && NLEAVETAKEN_SICK < SCHECKBOX2_DAYS) NLEAVETAKEN_SICK = 0;
            }
            if (SCHECKBOX3) 
            { 
                NLEAVETAKEN_ANNU = NLEAVETAKEN + GetLeaveTaken("ANNU");
                if (SCHECKBOX3_DAYS > 0 && NLEAVETAKEN_ANNU < SCHECKBOX3_DAYS) NLEAVETAKEN_ANNU = 0;
            }
            if (SCHECKBOX4)
            {
                NLEAVETAKEN_ABSENT = NLEAVETAKEN + GetLeaveTaken("ABSENT");
                if (SCHECKBOX4_DAYS > 0 && NLEAVETAKEN_ABSENT < SCHECKBOX4_DAYS) NLEAVETAKEN_ABSENT = 0;
            }
            if (SCHECKBOXHOSP)
            {
                NLEAVETAKEN_HOSP = NLEAVETAKEN + GetLeaveTaken("HOSP");
                if (SCHECKBOXHOSP_DAYS > 0 && NLEAVETAKEN_HOSP < SCHECKBOXHOSP_DAYS) NLEAVETAKEN_HOSP = 0;
            }

            // The total is in the units each source returns (days, days plus hours, amounts or
            // frequencies) and is deducted as days, or as months after dividing by 30.5.
            NLEAVETAKEN = NLEAVETAKEN_NPL + NLEAVETAKEN_SICK + NLEAVETAKEN_ANNU + NLEAVETAKEN_ABSENT + NLEAVETAKEN_HOSP;
            // "None" applies only the factor: 2000 with a factor of 1.5 gives 3000.
            if (CMETHOD == "None")
            { NBONUSWAGE = NBONUSWAGE * BONUSFACTOR; }
            else if (CMETHOD == "Service Month")
            {
                // Service months are capped at NMAX so that long service does not raise the bonus
                // above the full amount.
                if (BONUSMONTH > NMAX)
                    BONUSMONTH = NMAX;
                // With NCUTOFF 100 the days outside service in a partial hire or termination month
                // inside the window are added to the leave total. A hire on the 10th adds 9 days,
                // and a termination on the 20th of a 30-day month adds 10, each only when that
                // month's working days are short of the full month.
                if (NCUTOFF == 100)
                {
                    if ((HIRED_DATE >= DSTARTDATE) && (HIRED_DATE <= DENDDATE))
                    {
                        _GYEAR = HIRED_DATE.Year;
                        _GMONTH = HIRED_DATE.Month;
                        _GDAY = HIRED_DATE.Day;
                        d = Com.GetWorkingDay(LIB.ResetDateTime(_GMONTH.ToString(), "01", _GYEAR.ToString()), LIB.ResetDateTime(_GMONTH.ToString(), 
                            LIB.DaysPerMonth(_GYEAR, _GMONTH).ToString(), _GYEAR.ToString()));
                        if (Com.GetWorkingDay(HIRED_DATE ,LIB.ResetDateTime(_GMONTH.ToString(), LIB.DaysPerMonth(_GYEAR, _GMONTH).ToString(), 
                            _GYEAR.ToString())) < d)
                            NLEAVETAKEN = NLEAVETAKEN + (_GDAY - 1);
                    }
                    if ((TERMINATION_DATE >= DSTARTDATE) && (TERMINATION_DATE <= DENDDATE))
                    {
                        _GYEAR = TERMINATION_DATE.Year;
                        _GMONTH = TERMINATION_DATE.Month;
                        _GDAY = TERMINATION_DATE.Day;
                        d = Com.GetWorkingDay(LIB.ResetDateTime(_GMONTH.ToString(), "01", _GYEAR.ToString()), LIB.ResetDateTime(_GMONTH.ToString(), LIB.DaysPerMonth(_GYEAR,
                            _GMONTH).ToString(), _GYEAR.ToString()));
                        if (Com.GetWorkingDay(LIB.ResetDateTime(_GMONTH.ToString(), "01", _GYEAR.ToString()), TERMINATION_DATE) < d)
                            NLEAVETAKEN = NLEAVETAKEN + (LIB.DaysPerMonth(_GYEAR, _GMONTH) - _GDAY);
                    }
                }

                // Leave days become months by dividing by 30.5 and rounding to 2 places with
                // ToEven, so 15.25 days remove 0.5 months.
                if (NLEAVETAKEN != 0)
                    BONUSMONTH = BONUSMONTH - Math.Round(NLEAVETAKEN / 30.5, 2, MidpointRounding.ToEven);
                // Below NMAX the wage is prorated: 3000 with 9 of 12 months and a factor of 1.5
                // gives 3000 * 9 / 12 * 1.5 = 3375. At or above NMAX only the factor applies.
                if (BONUSMONTH < NMAX)
                    NBONUSWAGE = NBONUSWAGE * BONUSMONTH / NMAX * BONUSFACTOR;
                else
                    NBONUSWAGE = NBONUSWAGE * BONUSFACTOR;
            }
            else if (CMETHOD == "Calendar Days")
            {
                if (CLDR_PRD_METHOD == "By Calendar - Periodical")
                {
                    // The periodical divider is NMAX, the inclusive day count of the window from
                    // Process_Bonus. GetServiceDay is capped at that value and then reduced by
                    // leave.
                    NDIVIDER = NMAX;
                    NSERVICEDAY = GetServiceDay();
                    if (NSERVICEDAY > NDIVIDER)
                        NSERVICEDAY = NDIVIDER;
                    NSERVICEDAY = NSERVICEDAY - NLEAVETAKEN;
                }
                else
                {
                    try
                    {
                        // Outside the periodical method the divider is 365, or 366 when YEAR is a
                        // leap year. Service days above 365 are set to the length of that year.
                        if (DateTime.IsLeapYear(Convert.ToInt32(BonusTable.Rows[0]["YEAR"].ToString())) == true)
                            NDIVIDER = 366;
                        else
                            NDIVIDER = 365;
                    }
                    catch (Exception Ex) { throw new Exception("BonusTable.Rows[0][YEAR] variable has data error. Bonus_Special.cs(ln:1931). " + Ex.Message); }

                    NSERVICEDAY = GetServiceDay();
                    if (NSERVICEDAY > 365)
                    {
                        try
                        {
                            if (DateTime.IsLeapYear(Convert.ToInt32(BonusTable.Rows[0]["YEAR"].ToString())) == true)
                                NSERVICEDAY = 366;
                            else
                                NSERVICEDAY = 365;
                        }
                        catch (Exception Ex) { throw new Exception("BonusTable.Rows[0][YEAR] variable has data error. Bonus_Special.cs(ln:1947). " + Ex.Message); }
                    }
                    NSERVICEDAY = NSERVICEDAY - NLEAVETAKEN;
                }
                // Example: 2000 with a factor of 1 over 184 of 365 days gives 1008.219..., which
                // the rounding below turns into 1008.22. SERVICE_DAY records the divider.
                NBONUSWAGE = NBONUSWAGE * BONUSFACTOR * NSERVICEDAY / NDIVIDER;
                SERVICE_DAY = Convert.ToInt32(NDIVIDER);
            }
            else if (CMETHOD == "Working Days")
            {
                // The divider counts working days across the window for the periodical method, and
                // for By Pay Period when the window spans two years. Otherwise it spans from 1
                // January of the start year to 31 December of the end year.
                DateTime DS12 = Convert.ToDateTime(DSTARTDATE.Year.ToString() + "-01-01");
                DateTime DE12 = Convert.ToDateTime(DENDDATE.Year.ToString() + "-12-31");
                if (_CLDR_PRD_METHOD == "By Calendar - Periodical")
                    NDIVIDER = Com.GetWorkingDay(DSTARTDATE, DENDDATE);
                else if ((_CLDR_PRD_METHOD == "By Pay Period") && (DSTARTDATE.Year != DENDDATE.Year))
                    NDIVIDER = Com.GetWorkingDay(DSTARTDATE, DENDDATE);
                else
                    NDIVIDER = Com.GetWorkingDay(DS12, DE12);
                // The dates are narrowed to hire and termination in the fields, as GetServiceDay
                // does, before service working days are counted. The count is capped at 365, or
                // 366 when either year is a leap year.
                if ((TERMINATION_DATE != DateTime.Parse("01/01/1900")) && (TERMINATION_DATE < DENDDATE))
                    DENDDATE = TERMINATION_DATE;
                if (HIRED_DATE > DSTARTDATE)
                    DSTARTDATE = HIRED_DATE;
                NSERVICEDAY = Com.GetWorkingDay(DSTARTDATE, DENDDATE);
                if (NSERVICEDAY > 365)
                {
                    NSERVICEDAY = 365;
                    if ((DateTime.IsLeapYear(DSTARTDATE.Year) == true) || (DateTime.IsLeapYear(DENDDATE.Year) == true))
                        NSERVICEDAY = 366;
                }
                NSERVICEDAY = NSERVICEDAY - NLEAVETAKEN;
                try
                {
                    // A divider of 0 skips proration and applies only the factor; 2000 with a
                    // factor of 1 over 130 of 260 working days gives 1000.
                    if (NDIVIDER == 0)
                        NBONUSWAGE = NBONUSWAGE * BONUSFACTOR;
                    else
                        NBONUSWAGE = NBONUSWAGE * BONUSFACTOR * NSERVICEDAY / NDIVIDER;
                }
                catch { }

            }
            else if (CMETHOD == "52 Week Formula")
            {
                DateTime DS12 = Convert.ToDateTime(DSTARTDATE.Year.ToString() + "-01-01");
                DateTime DE12 = Convert.ToDateTime(DENDDATE.Year.ToString() + "-12-31");
                if (_CLDR_PRD_METHOD == "By Calendar - Periodical")
                    NDIVIDER = Com.GetWorkingDay(DSTARTDATE, DENDDATE);
                else
                    NDIVIDER = Com.GetWorkingDay(DS12, DE12);

                // The divider and the service days are both capped at dNumberOfWorkingDays, and
                // that value is the divisor below. With 260 working days, 130 service days and a
                // wage of 5200, the result is 5200 * 130 / 260 = 2600. When dNumberOfWorkingDays
                // is 0 the divider is capped to 0, so only the factor applies.
                if (NDIVIDER > Convert.ToDouble(dNumberOfWorkingDays))
                    NDIVIDER = Convert.ToDouble(dNumberOfWorkingDays);
                if ((TERMINATION_DATE != DateTime.Parse("01/01/1900")) && (TERMINATION_DATE < DENDDATE))
                    DENDDATE = TERMINATION_DATE;
                if (HIRED_DATE > DSTARTDATE)
                    DSTARTDATE = HIRED_DATE;
                NSERVICEDAY = Com.GetWorkingDay(DSTARTDATE, DENDDATE);



                if (NSERVICEDAY > Convert.ToDouble(dNumberOfWorkingDays))
                    NSERVICEDAY = Convert.ToDouble(dNumberOfWorkingDays);

                if (NSERVICEDAY > 365)
                {
                    NSERVICEDAY = 365;
                    if ((DateTime.IsLeapYear(DSTARTDATE.Year) == true) || (DateTime.IsLeapYear(DENDDATE.Year) == true))
                        NSERVICEDAY = 366;
                }
                NSERVICEDAY = NSERVICEDAY - NLEAVETAKEN;
                
                try
                {
                    if (NDIVIDER == 0)
                        NBONUSWAGE = NBONUSWAGE * BONUSFACTOR;
                    else
                        NBONUSWAGE = NBONUSWAGE * BONUSFACTOR * NSERVICEDAY / Convert.ToDouble(dNumberOfWorkingDays);
                }
                catch { }
            }
            else
            {
                // For an unknown method NDIVIDER is whatever an earlier call left. On a new
                // instance it is 0, which makes the wage 0.
                NSERVICEDAY = NDIVIDER - NLEAVETAKEN;
                if (NDIVIDER != 0)
                    NBONUSWAGE = NBONUSWAGE * BONUSFACTOR * NSERVICEDAY / NDIVIDER;
                else
                    NBONUSWAGE = 0;
            }
            // The amount is first rounded to 2 places with ToEven, and its fractional part is kept
            // for the half-step rules below.
            NBONUSWAGE = Math.Round(NBONUSWAGE, 2, MidpointRounding.ToEven);
            double ND_PARTVALUE = NBONUSWAGE - Math.Floor(NBONUSWAGE);
            // ROUNDING "2" applies Library.RoundWhole and "3" truncates down. "4" rounds to the
            // nearest half: 100.30 gives 100, 100.70 gives 101, and 100.50 stays 100.5. "5" rounds
            // up to the next half: 100.20 gives 100.5 and 100.70 gives 101, while whole numbers
            // stay. Any other value keeps the 2-place figure.
            if (BonusTable.Rows[0]["ROUNDING"].ToString() == "2")
                NBONUSWAGE = LIB.RoundWhole(NBONUSWAGE);
            else if (BonusTable.Rows[0]["ROUNDING"].ToString() == "3")
                NBONUSWAGE = Math.Floor(NBONUSWAGE);
            else if (BonusTable.Rows[0]["ROUNDING"].ToString() == "4")
            {
                if (ND_PARTVALUE < 0.5)
                    NBONUSWAGE = Math.Floor(NBONUSWAGE);
                else if (ND_PARTVALUE > 0.5)
                    NBONUSWAGE = Math.Floor(NBONUSWAGE) + 1;
                else
                    NBONUSWAGE = Math.Floor(NBONUSWAGE) + 0.5;
            }
            else if (BonusTable.Rows[0]["ROUNDING"].ToString() == "5")
            {
                if (ND_PARTVALUE == 0)
                { }
                else if (ND_PARTVALUE > 0.5)
                    NBONUSWAGE = Math.Floor(NBONUSWAGE) + 1;
                else
                    NBONUSWAGE = Math.Floor(NBONUSWAGE) + 0.5;
            }
        }
        /// <summary>
        /// Declare protected method that handles the update of the
        /// TableBonus with the computed value.
        /// </summary>
        protected void UpdateBonusRec()
        {
            // Writes one summary row per employee, loading it by EMPCODE or adding it when none
            // exists. FindBonusTrx calls it after proration, and also for an employee with no
            // career grade, so MTH_DAY and BONUS carry the figures of that point. MTH_DAY and WAGE
            // are copied back into _MTH_DAY and _WAGE.
            _BONUS BONUS = new _BONUS(CONNECTIONS, TRANSACTIONS);
            if (!BONUS.LoadByKey(EMPCODE))
                BONUS.AddNew();
            BONUS.EMPCODE = EMPCODE;
            //bonus link with common department/cost center/company code
            BONUS.DEPARTMENT = _DEPARTMENT_CODE;    //DEPARTMENT
            BONUS.COSTCENTRE = _COST_CENTRE_CODE;   //REF_COST_CENTRE
            BONUS.COMPANY = _COMPANY_CODE;          //COMPANY
            // CORDERFIELD 7 or 8 overwrites the cost centre just assigned with GRADE_CODE or
            // SECTION_CODE.
            if (this._CORDERFIELD == 7)
                BONUS.COSTCENTRE = GRADE_CODE;    //JOB_GRADE_CODE
            else if (this.CORDERFIELD == 8)
                BONUS.COSTCENTRE = this.SECTION_CODE;    //SECTION

            BONUS.NAME = this.EMP_NAME;
            BONUS.PAYTYPE = this.PAY_TYPE;
            BONUS.PAY_TYPE = this.PAY_TYPE;
            BONUS.FACTOR = this.BONUSFACTOR;
            BONUS.VAR_BONUS1 = this.VARBONUS1;
            BONUS.VAR_BONUS2 = this.VARBONUS2;
            BONUS.PAYDAY = this.NHOURFACTOR;
            BONUS.HOURLY_FACTOR = this.NHOURFACTOR;
            // Pay types starting with "S" store 0 as both hourly factor and pay day, whatever
            // NHOURFACTOR holds.
            if (this.PAY_TYPE != null && this.PAY_TYPE.Trim() != "" && this.PAY_TYPE.Trim().Length > 0 && this.PAY_TYPE.Substring(0, 1) == "S")
            {
                BONUS.HOURLY_FACTOR = 0;
                BONUS.PAYDAY = 0;
            }
            BONUS.HIRE_DATE = this.HIRED_DATE;
            // An unterminated employee leaves TERM_DATE as loaded, or as the default of a new row.
            if (this.TERMINATION_DATE != DateTime.Parse("01/01/1900"))
                BONUS.TERM_DATE = this.TERMINATION_DATE;
            else
                BONUS.TERM_DATE = BONUS.TERM_DATE;
            // MTH_DAY is 0 for "None", the capped and leave-reduced BONUSMONTH for "Service
            // Month", and NSERVICEDAY for the day-based methods.
            if (this.CMETHOD == "None")
                BONUS.MTH_DAY = 0;
            else if (this.CMETHOD == "Service Month")
                BONUS.MTH_DAY = this.BONUSMONTH;
            else
                BONUS.MTH_DAY = NSERVICEDAY;
            this._MTH_DAY = BONUS.MTH_DAY;
            // A negative wage is stored as a bonus of 0.
            if (this.NBONUSWAGE > 0)
                BONUS.BONUS = this.NBONUSWAGE;
            else
                BONUS.BONUS = 0;
            // WAGE is the base before hourly scaling and proration (NBONUS), or BASESALARY when
            // VALUE is "4".
            if (VALUE == "4")
                BONUS.WAGE = this._BASESALARY;
            else
                BONUS.WAGE = this.NBONUS;
            this._WAGE = BONUS.WAGE;
            BONUS.USERID = BONUS.USERID;
            BONUS.REPTYPE = BONUS.REPTYPE;
            BONUS.REPTYPEN = BONUS.REPTYPEN;
            BONUS.CPFER = BONUS.CPFER;
            BONUS.CPFEE = BONUS.CPFEE;
            BONUS.TOTAL = BONUS.TOTAL;
            BONUS.DEDUCT = BONUS.DEDUCT;
            // For a trial run the employer CPF comes from EMPLOYERCPFPAY and TOTAL becomes CPF
            // plus bonus, so 170 and 1000 give 1170; other runs keep the loaded values.
            if (INDICATOR == "BONUSTRIAL")
            {
                BONUS.CPFER = EMPLOYERCPFPAY;

                BONUS.TOTAL = BONUS.CPFER + BONUS.BONUS;
            }
            BONUS.Save();
        }
        /// <summary>
        /// Declare protected method that retrieved the Average Pay Wage.
        /// </summary>
        /// <param name="STPERIOD">Value of the effective period</param>
        /// <param name="ENDPERIOD">Value of the end period</param>
        /// <returns>
        /// Average Pay Wage
        /// </returns>
        protected double GetAveragePayWage(string STPERIOD, string ENDPERIOD)
        {
            // Averages BASIC pay per period over STPERIOD..ENDPERIOD from non-trial history,
            // returning 0 when nothing loads.
            int COUNT = 0;
            string TEMPPERIOD = "";
            double AVERAGE = 0;
            Library LIB = new Library();
            _P_HTRX AVG = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            if (AVG.LoadByKey(STPERIOD, EMPCODE,'F'))
            {
                AVG.Rewind();
                for (int j = 0; j < AVG.RowCount; j++)
                {
                    // The scan ends at another employee or at a period after ENDPERIOD. Earlier
                    // periods are not filtered here, so the load is relied on to start at
                    // STPERIOD.
                    if (AVG.EMPCODE.Trim() != EMPCODE)
                    {
                        break;
                    }
                    try
                    {
                        if (Convert.ToInt32(AVG.PERIOD) > Convert.ToInt32(ENDPERIOD))
                        {
                            break;
                        }
                    }
                    catch (Exception Ex) { throw new Exception("TableEmployeeHTRX.PERIOD/ENDPERIOD variable has data error. Bonus_Special.cs(ln:2123). " + Ex.Message); }
                    if (AVG.PAYCODE.Trim() == "BASIC")
                        AVERAGE = AVERAGE + AVG.AMT_EE;
                    // COUNT goes up on each change of period whatever the paycode, so a period
                    // without BASIC still adds to the divisor.
                    if (TEMPPERIOD != AVG.PERIOD)
                    {
                        TEMPPERIOD = AVG.PERIOD;
                        COUNT = COUNT + 1;
                    }
                    AVG.MoveNext();
                }
            }

            // BASIC totalling 9000.30 over three periods gives 3000.10, rounded to 2 places with
            // ToEven; with no periods the result is 0.
            if (COUNT != 0)
                AVERAGE = Math.Round(AVERAGE / COUNT, 2, MidpointRounding.ToEven);
            return AVERAGE;
        }
        /// <summary>
        /// Declare protected method that retrieved the career grade.
        /// </summary>
        /// <returns>
        /// Value of career grade
        /// </returns>
        protected string GetCareerGrade()
        {
            // Returns the trimmed GRADE of the career record found for the employee at
            // BONUSEFFECTIVEDATE, or "" when none is found; FindBonusTrx then writes a zero
            // summary row and stops.
            string result = "";
            _EMP_PROS EMPROS = new _EMP_PROS(CONNECTIONS, TRANSACTIONS);
            if (EMPROS.LoadByKey(EMPCODE, BONUSEFFECTIVEDATE))
                result = EMPROS.GRADE.ToString().Trim();
            return result;
        }
        #region Bonus Calculation
        /// <summary>
        /// Declare protected method that handles the bonus calculation
        /// </summary>
        protected void FindBonusTrx()
        {
            // Resets the per-run amounts so that values from an earlier employee on the same
            // instance do not carry over.
            _bSkipProcess = false;
            SERVPOINT = 0;
            NWC = 0;
            NAVERAGE = 0;
            VARBONUS1 = 0;
            VARBONUS2 = 0;
            NBONUSWAGE = 0;
            NHOURFACTOR = 0;

            _MAIN_CODE = BonusTable != null && BonusTable.Rows.Count > 0 && BonusTable.Rows[0]["CODE"] != null && !string.IsNullOrEmpty(BonusTable.Rows[0]["CODE"].ToString()) == true ? BonusTable.Rows[0]["CODE"].ToString().Trim() : "";
            _VARBONUS_CODE1 = BonusTable != null && BonusTable.Rows.Count > 0 && BonusTable.Rows[0]["VARBONUS1"] != null && !string.IsNullOrEmpty(BonusTable.Rows[0]["VARBONUS1"].ToString()) == true ? BonusTable.Rows[0]["VARBONUS1"].ToString().Trim() : "";
            _VARBONUS_CODE2 = BonusTable != null && BonusTable.Rows.Count > 0 && BonusTable.Rows[0]["VARBONUS2"] != null && !string.IsNullOrEmpty(BonusTable.Rows[0]["VARBONUS2"].ToString()) == true ? BonusTable.Rows[0]["VARBONUS2"].ToString().Trim() : "";

            Library LIB = new Library();
            AllowanceDAL A = new AllowanceDAL();
            Lorrerex.eSolution.ePayroll.BO.Allowance BO_Allowance = new Lorrerex.eSolution.ePayroll.BO.Allowance();
            DbConnect ORCL = new DbConnect();
            ORCL.dbConn = CONNECTIONS;
            ORCL.dbTrans = TRANSACTIONS;
            BO_Allowance.Code= _MAIN_CODE;
             BO_Allowance.Period.Value = PERIOD;
            // Each fund flag is set only when the allowance lookup for that code and PERIOD
            // succeeds.
            if (A.LoadIsFundByCodeAndYear(ref BO_Allowance,ORCL))
            {
                 if(!string.IsNullOrEmpty(BO_Allowance.Fund))
                 {
                     _MAIN_CODE_FUND = BO_Allowance.Fund;
                 }
                 else
                 {
                     _MAIN_CODE_FUND = "N";
                 }                
            }
            BO_Allowance = new Lorrerex.eSolution.ePayroll.BO.Allowance();
            BO_Allowance.Code = _VARBONUS_CODE1;
            BO_Allowance.Period.Value = PERIOD;
            if (A.LoadIsFundByCodeAndYear(ref BO_Allowance, ORCL))
            {
                if (!string.IsNullOrEmpty(BO_Allowance.Fund))
                {
                    _VARBONUS_CODE_FUND1 = BO_Allowance.Fund;
                }
                else
                {
                    _VARBONUS_CODE_FUND1 = "N";
                }                   
            }
            BO_Allowance = new Lorrerex.eSolution.ePayroll.BO.Allowance();
            BO_Allowance.Code = _VARBONUS_CODE2;
            BO_Allowance.Period.Value=PERIOD;
            if (A.LoadIsFundByCodeAndYear(ref BO_Allowance, ORCL))
            {
                if (!string.IsNullOrEmpty(BO_Allowance.Fund))
                {
                    _VARBONUS_CODE_FUND2 = BO_Allowance.Fund;
                }
                else
                {
                    _VARBONUS_CODE_FUND2 = "N";
                }

            }
            // VALUE "4" takes the flat BONUS_AMT column as the base. None of the VALUE branches
            // below match it, and its factor is forced to 1 further down.
            if (VALUE == "4")
            {
                try
                {
                    NBONUSWAGE = Convert.ToDouble(BonusTable.Rows[0]["BONUS_AMT"].ToString());
                }
                catch (Exception Ex) { throw new Exception("BONUS_AMT variable in BonusTable data error. Bonus_Special.cs(ln:2200). " + Ex.Message); }
            }
            else if (_CLDR_PRD_METHOD == "By Calendar - Periodical")
            {
                // Under the periodical method the pay-group dates for CPAYPERIOD, as set by
                // Process_Bonus, are loaded here.
                _PGRP_TRX p = new _PGRP_TRX(this.CONNECTIONS, this.TRANSACTIONS);
                if (p.LoadByKey(this.PAY_GROUP, this.CPAYPERIOD))
                {
                    this._PERIODSTARTDATE = p.START_DATE;
                    this._PERIODENDDATE = p.END_DATE;
                    this._PERIODMIDDATE = p.MID_DATE;
                }
            }

            // Values outside 1 to 13 leave the base at 0 unless a bonus entry later supplies a
            // fixed amount.
            if (VALUE == "1")
                NBONUSWAGE = NEWSALARYCAREER;//NEW_S
            else if (VALUE == "2")
                NBONUSWAGE = OLDSALARYCAREER;//OLD_S
            else if (VALUE == "3")
                NBONUSWAGE = LASTYEARSALARY;//LAST_S
            else if (VALUE == "5")
            {
                NBONUSWAGE = NEWSALARYCAREER;//NEW_S
                NWC = GetNPUP("NWC");
            }
            else if (VALUE == "6")
            {
                NBONUSWAGE = OLDSALARYCAREER;//OLD_S
                NWC = GetNPUP("NWC");
            }
            else if (VALUE == "7")
            {
                NBONUSWAGE = LASTMTHSALARY;//LAST_M
                NWC = GetNPUP("NWC");
            }
            else if (VALUE == "8")
            {
                NBONUSWAGE = NEWSALARYCAREER;//NEW_S
                SERVPOINT = TOTAL_SERVAMT;
            }
            else if (VALUE == "9")
            {
                NBONUSWAGE = OLDSALARYCAREER;//OLD_S
                SERVPOINT = TOTAL_SERVAMT;
            }
            else if (VALUE == "10")
            {
                NBONUSWAGE = LASTMTHSALARY;//LAST_M
                SERVPOINT = TOTAL_SERVAMT;
            }
            else if (VALUE == "11")
            {
                NBONUSWAGE = this._NEW_MVC;//NEW_MVC
                SERVPOINT = 0;
            }
            else if (VALUE == "12")
            {
                NBONUSWAGE = this._OLD_MVC;//OLD_MVC
                SERVPOINT = 0;
            }
            else if (VALUE == "13")
            {
                // The average BASIC over the window months, in yyyyMM form, becomes the base.
                NBONUSWAGE = GetAveragePayWage(DSTARTDATE.Year.ToString() + DSTARTDATE.Month.ToString().Trim().PadLeft(2, '0'),
                   DENDDATE.Year.ToString() + DENDDATE.Month.ToString().Trim().PadLeft(2, '0'));
                SERVPOINT = 0;
            }
            if (_CLDR_PRD_METHOD == "By Calendar - Periodical")
            {
                _PGRP_TRX p = new _PGRP_TRX(this.CONNECTIONS, this.TRANSACTIONS);
                // A second load by PERIOD overwrites the period dates whenever it finds a row.
                if (p.LoadByKey(this.PAY_GROUP, PERIOD))
                {
                    this._PERIODSTARTDATE = p.START_DATE;
                    this._PERIODENDDATE = p.END_DATE;
                    this._PERIODMIDDATE = p.MID_DATE;
                }
            }

            try
            {
                // A FACTOR that cannot be converted throws; a factor of 0 falls back to
                // BONUS_FACTOR.
                BONUSFACTOR = Convert.ToDouble(BonusTable.Rows[0]["FACTOR"].ToString());
            }
            catch (Exception Ex) { throw new Exception("FACTOR variable in BonusTable data error. Bonus_Special.cs(ln:2286). " + Ex.Message); }

            if (BONUSFACTOR == 0)
                BONUSFACTOR = BONUS_FACTOR;

            if (VALUE == "4")
            {
                BONUSFACTOR = 1;
            }

            if (CMAPFIELD == "GRADE")
            {
                CFIELDVALUE = GetCareerGrade();
                // With no career grade the employee gets a zero summary row, and the method
                // returns before any pay rows are written or removed.
                if (CFIELDVALUE == "")
                {
                    NBONUS = 0;
                    VARBONUS1 = 0;
                    VARBONUS2 = 0;
                    NBONUSWAGE = 0;
                    BONUSFACTOR = 0;
                    UpdateBonusRec();
                    return;
                }
            }
            else if (CMAPFIELD == "JOB_GRADE_CODE")
                CFIELDVALUE = JOB_GRADE_CODE;
            else if (CMAPFIELD == "CLASSIFICATION_CODE") 
                CFIELDVALUE = CLASSIFICATION_CODE;
            else
                CFIELDVALUE = CATEGORY_CODE;
            _IS_PRORATE = true;
            _BONUSTRX BONUS = new _BONUSTRX(this.CONNECTIONS, this.TRANSACTIONS);
            // An entry keyed on category and employee ("2") takes precedence; the entry for the
            // mapped field value ("1") is tried only when none exists. With neither, the factor
            // from BonusTable stays and NHOURFACTOR stays 0.
            if (BONUS.LoadByKey(USERID, "2", CATEGORY_CODE, EMPCODE))
            {
                BONUSFACTOR = 1;
                // Pay types not starting with "S" take the HOURLY value as NHOURFACTOR with a
                // factor of 1. Otherwise a non-zero FACTOR replaces the factor, or FIXAMOUNT
                // becomes the base wage.
                if (this.PAY_TYPE != null && this.PAY_TYPE.Trim() != "" && this.PAY_TYPE.Substring(0, 1) != "S")
                {
                    NHOURFACTOR = BONUS.HOURLY;
                    BONUSFACTOR = 1;
                }
                else if (BONUS.FACTOR != 0)
                    BONUSFACTOR = BONUS.FACTOR;
                //Fixed Amount by Emp.
                else
                    NBONUSWAGE = BONUS.FIXAMOUNT;
                // With TORMENEX_ENABLED, proration runs only when the entry's IS_PRORATE is "T"; a
                // null, empty or other value turns it off.
                if (TORMENEX_ENABLED)
                    _IS_PRORATE = string.IsNullOrEmpty(BONUS.IS_PRORATE) == true || BONUS.IS_PRORATE.Trim() != "T" ? false : true;
                VARBONUS1 = BONUS.VAR_AMT1;
                VARBONUS2 = BONUS.VAR_AMT2;
            }
            else if (BONUS.LoadByKey(USERID, "1", CFIELDVALUE))
            {
                // For the mapped-field entry the factor is cleared before the same three cases.
                // The fixed-amount case sets it to 1, matching the employee-level path.
                BONUSFACTOR = 0;
                if (this.PAY_TYPE != null && this.PAY_TYPE.Trim() != "" && this.PAY_TYPE.Substring(0, 1) != "S")
                {
                    NHOURFACTOR = BONUS.HOURLY;
                    BONUSFACTOR = 1;
                }
                else if (BONUS.FACTOR != 0)
                    BONUSFACTOR = BONUS.FACTOR;
                else
                {
                    BONUSFACTOR = 1;
                    NBONUSWAGE = BONUS.FIXAMOUNT;
                }
                if (TORMENEX_ENABLED)
                    _IS_PRORATE = string.IsNullOrEmpty(BONUS.IS_PRORATE) == true || BONUS.IS_PRORATE.Trim() != "T" ? false : true;
                VARBONUS1 = BONUS.VAR_AMT1;
                VARBONUS2 = BONUS.VAR_AMT2;
            }

            // The extras are added to the base: 3000 with NWC rows of 200 and no service points
            // gives 3200.
            NBONUSWAGE = NBONUSWAGE + NWC + SERVPOINT;

            if (SNPVP == "NPVP")
                NBONUSWAGE += GetNPUP("NPVP");
            if (SNPVP == "ServicePoint")
                NBONUSWAGE += TOTAL_SERVAMT;
            // NBONUS keeps the base before hourly scaling and proration, for UpdateBonusRec to
            // store as WAGE.
            NBONUS = NBONUSWAGE;

            // For pay types not starting with "S" the base is multiplied by NHOURFACTOR and
            // rounded: 250 with a factor of 8 gives 2000.
            if (this.PAY_TYPE != null && this.PAY_TYPE.ToString().Trim() != "" && this.PAY_TYPE.Substring(0, 1).Trim() != "S")
                NBONUSWAGE = Math.Round((NHOURFACTOR * NBONUSWAGE), 2, MidpointRounding.ToEven);
            try
            {
                // A HIRED_BEFORE other than 01/01/1900 zeroes the wage for anyone hired after it;
                // a value that cannot be converted throws.
                if (Convert.ToDateTime(this.BonusTable.Rows[0]["HIRED_BEFORE"].ToString()) != DateTime.Parse("01/01/1900"))
                {
                    if (HIRED_DATE > Convert.ToDateTime(this.BonusTable.Rows[0]["HIRED_BEFORE"]))
                        NBONUSWAGE = 0;
                }
            }catch(Exception Ex)
            {
                throw new Exception("HIRED_BEFORE variable in BonusTable data error. Bonus_Special.cs(ln:2376). " + Ex.Message);
            }
            // The TERMINATE_AFTER test is reversed when TORMENEX_ENABLED is set. Without it,
            // leavers after the date are excluded. With it, leavers on or before the date are
            // excluded.
            if (!TORMENEX_ENABLED)
            {
                try
                {
                    if (Convert.ToDateTime(BonusTable.Rows[0]["TERMINATE_AFTER"]) != DateTime.Parse("01/01/1900")
                        && TERMINATION_DATE != DateTime.Parse("01/01/1900"))
                    {
                        if (TERMINATION_DATE > Convert.ToDateTime(BonusTable.Rows[0]["TERMINATE_AFTER"].ToString()))
                        {
                            NBONUSWAGE = 0;
                            _bSkipProcess = true;
                        }
                    }
                } catch (Exception Ex)
                {
                    throw new Exception("TERMINATE_AFTER variable in BonusTable data error. Bonus_Special.cs(ln:2391). " + Ex.Message);
                }
            }
            else
            {
                try
                {
                    if (Convert.ToDateTime(BonusTable.Rows[0]["TERMINATE_AFTER"]) != DateTime.Parse("01/01/1900")
                        && TERMINATION_DATE != DateTime.Parse("01/01/1900"))
                    {
                        if (TERMINATION_DATE <= Convert.ToDateTime(BonusTable.Rows[0]["TERMINATE_AFTER"].ToString()))
                        {
                            NBONUSWAGE = 0;
                            _bSkipProcess = true;
                        }
                    }
                }
                catch (Exception Ex)
                {
                    throw new Exception("TERMINATE_AFTER variable in BonusTable data error. Bonus_Special.cs(ln:2410). " + Ex.Message);
                }
            }
            // Staff hired after the window end get 0. With SCHECKBOXCONFIRM, confirmation after
            // the end, or a due date on or after it, also gives 0.
            if (HIRED_DATE > DENDDATE)
                NBONUSWAGE = 0;
            else if (SCHECKBOXCONFIRM)
            {
                if (CONFIRM_ON_DATE > DENDDATE || CONFIRM_DUE_DATE >= DENDDATE)
                    NBONUSWAGE = 0;
            }
            // For one CUSTOMIZE_COMPANY value, with AUTO_RELEASE set, staff whose confirmation
            // date (later than 01/01/1901, from the loaded employment record) is already past but
            // who have under 12 service months get 0 and no proration.
            if (this.CUSTOMIZE_COMPANY == "LORDEVIA")
            {
                _EMPLOYMT EMPLOYMT = new _EMPLOYMT(this.TRANSACTIONS, this.CONNECTIONS);
                if (EMPLOYMT.LoadByEmpCode(EMPCODE))
                {
                    if (AUTO_RELEASE)
                    {
                        if (EMPLOYMT.CONFIRM_ON_DATE > DateTime.Parse("01/01/1901"))
                        {
                            if (DateTime.Compare(DateTime.Now, EMPLOYMT.CONFIRM_ON_DATE) == 1)
                            {
                                // GetEmployeeServiceMonth overwrites _GYEAR, _GMONTH and _GDAY
                                // here.
                                if (this.GetEmployeeServiceMonth() < 12)
                                {
                                    NBONUSWAGE = 0;
                                    _IS_PRORATE = false;
                                }
                            }
                        }
                    }
                }
                EMPLOYMT = null;
            }
            // Proration is skipped when the bonus entry is not marked prorated and TORMENEX_ENABLED
            // is on.
            if (_IS_PRORATE)
                ComputeBonus();
            // A variable bonus under the main code is merged into the main wage and cleared, so it
            // is not written again below. This happens after proration, so the variable amount is
            // not prorated.
            if (_VARBONUS_CODE1 == _MAIN_CODE)
            {
                NBONUSWAGE += VARBONUS1;
                VARBONUS1 = 0;
            }
            if (_VARBONUS_CODE2 == _MAIN_CODE)
            {
                NBONUSWAGE += VARBONUS2;
                VARBONUS2 = 0;
            }

            //If the processed amount is zero and zero pay is excluded, only flag the employee
            if (NBONUSWAGE == 0 && CHECK_EXCLUDE_ZEROPAY)
            {
                IsBonusIsZeroAmount = true;
            }
            else
            {
                // The main row is written under ALLOW_CODE. Existing variable bonus rows for this
                // period are then deleted and written again, so a rerun does not keep stale
                // amounts.
                AddBonusRec(ALLOW_CODE, NBONUSWAGE);
                _P_DTRXAW DTRX = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
                if (DTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, BonusTable.Rows[0]["VARBONUS1"].ToString(), TRIAL_RAN))
                    DTRX.DeleteCurrentRow();
                if (DTRX != null && DTRX.RowCount > 0)
                    DTRX.ClearDataSet();
                if (DTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, BonusTable.Rows[0]["VARBONUS2"].ToString(), TRIAL_RAN))
                    DTRX.DeleteCurrentRow();
                BO_Allowance = new Lorrerex.eSolution.ePayroll.BO.Allowance();
                BO_Allowance.Code = BonusTable.Rows[0]["VARBONUS1"].ToString();
                BO_Allowance.Period.Value = PERIOD;
                // A variable code with a formula code is written with 0, so that with SCRIPT_RUN
                // the formula result can fill it. Without a formula code, only a positive amount
                // is written.
                if (A.LoadFormulaCodeByCodeAndYear(ref BO_Allowance, ORCL))
                {
                    if (BO_Allowance.FormulaCode != "")
                        AddBonusRec(BonusTable.Rows[0]["VARBONUS1"].ToString(), 0);
                    else if (VARBONUS1 > 0)
                        AddBonusRec(BonusTable.Rows[0]["VARBONUS1"].ToString(), VARBONUS1);
                }
                BO_Allowance = new Lorrerex.eSolution.ePayroll.BO.Allowance();
                BO_Allowance.Code= BonusTable.Rows[0]["VARBONUS2"].ToString();
                BO_Allowance.Period.Value = PERIOD;
                if (A.LoadFormulaCodeByCodeAndYear(ref BO_Allowance, ORCL))
                {
                    if (BO_Allowance.FormulaCode != "")
                        AddBonusRec(BonusTable.Rows[0]["VARBONUS2"].ToString(), 0);
                    else if (VARBONUS2 > 0)
                        AddBonusRec(BonusTable.Rows[0]["VARBONUS2"].ToString(), VARBONUS2);
                }
                // The summary row is written after the pay rows, with the final wage and proration
                // figures.
                UpdateBonusRec();
            }
           
        }

        /// <summary>
        /// Writes variable bonus rows from a supplied row's TARGET_AMT and EXTRA_AMT under
        /// VARBONUS_CODE1 and VARBONUS_CODE2, without proration and without a main pay row or
        /// summary row. Both codes must be non-null, set by the caller or by an earlier
        /// FindBonusTrx.
        /// </summary>
        public void ProcessByBonusFormula(DataRow dr)
        {
            // Resets the per-run amounts as FindBonusTrx does, so NWC, SERVPOINT and NHOURFACTOR
            // are 0 for the rest of this method.
            _bSkipProcess = false;
            SERVPOINT = 0;
            NWC = 0;
            NAVERAGE = 0;
            VARBONUS1 = 0;
            VARBONUS2 = 0;
            NBONUSWAGE = 0;
            NHOURFACTOR = 0;

            Library LIB = new Library();

            AllowanceDAL A = new AllowanceDAL();
            Lorrerex.eSolution.ePayroll.BO.Allowance BO_Allowance = new Lorrerex.eSolution.ePayroll.BO.Allowance();
            DbConnect ORCL = new DbConnect();
            ORCL.dbConn = CONNECTIONS;
            ORCL.dbTrans = TRANSACTIONS;

            BO_Allowance = new Lorrerex.eSolution.ePayroll.BO.Allowance();
            BO_Allowance.Code = _VARBONUS_CODE1;
            BO_Allowance.Period.Value = PERIOD;
            if (A.LoadIsFundByCodeAndYear(ref BO_Allowance, ORCL))
            {
                if (!string.IsNullOrEmpty(BO_Allowance.Fund))
                {
                    _VARBONUS_CODE_FUND1 = BO_Allowance.Fund;
                }
                else
                {
                    _VARBONUS_CODE_FUND1 = "N";
                }
            }
            BO_Allowance = new Lorrerex.eSolution.ePayroll.BO.Allowance();
            BO_Allowance.Code = _VARBONUS_CODE2;
            BO_Allowance.Period.Value = PERIOD;
            if (A.LoadIsFundByCodeAndYear(ref BO_Allowance, ORCL))
            {
                if (!string.IsNullOrEmpty(BO_Allowance.Fund))
                {
                    _VARBONUS_CODE_FUND2 = BO_Allowance.Fund;
                }
                else
                {
                    _VARBONUS_CODE_FUND2 = "N";
                }

            }
            BONUSFACTOR = 1;
            // Both columns must convert to double; a DBNull value throws.
            VARBONUS1 = Convert.ToDouble(dr["TARGET_AMT"]);
            VARBONUS2 = Convert.ToDouble(dr["EXTRA_AMT"]);
            NBONUSWAGE = NBONUSWAGE + NWC + SERVPOINT;

            if (SNPVP == "NPVP")
                NBONUSWAGE += GetNPUP("NPVP");
            if (SNPVP == "ServicePoint")
                NBONUSWAGE += TOTAL_SERVAMT;
            NBONUS = NBONUSWAGE;

            // NHOURFACTOR was reset to 0 above, so for pay types not starting with "S" this sets
            // the base to 0 before the variable amounts are added.
            if (this.PAY_TYPE != null && this.PAY_TYPE.ToString().Trim() != "" && this.PAY_TYPE.Substring(0, 1).Trim() != "S")
                NBONUSWAGE = Math.Round((NHOURFACTOR * NBONUSWAGE), 2, MidpointRounding.ToEven);
                       
           

            // When both codes match, a single row gets the sum, so 500 and 200 write 700 and the
            // base is replaced by that sum. Otherwise each non-zero amount gets its own row and is
            // added to the base.
            if (this._VARBONUS_CODE1.Trim() == this._VARBONUS_CODE2.Trim())
            {
                NBONUSWAGE = this.VARBONUS1 + this.VARBONUS2;
                AddBonusRec(this._VARBONUS_CODE1, NBONUSWAGE);
                this.VARBONUS1 = 0;
                this.VARBONUS2 = 0;
            }
            else
            {
                //IT17030901 var amount got some issue when var1 and var2 are same. solve it by add the amount first before clear to 0
                if ( this.VARBONUS1 != 0)
                {
                    AddBonusRec(this._VARBONUS_CODE1,this.VARBONUS1);
                    this.NBONUSWAGE = this.NBONUSWAGE + this._VARBONUS1;
                    this._VARBONUS1 = 0;
                }
                if ( this.VARBONUS2 != 0)
                {
                    
                    AddBonusRec(this._VARBONUS_CODE2,this.VARBONUS2);
                    this.NBONUSWAGE = this.NBONUSWAGE + this._VARBONUS2;
                    this._VARBONUS2 = 0;
                }
            }
            
            //If the processed amount is zero and zero pay to PayTransaction is disabled, flag this employee
            if (NBONUSWAGE == 0)
            {
                
                // The rows are already written before this check, so the flag only informs the
                // caller here.
                if (CHECK_EXCLUDE_ZEROPAY)
                {
                    IsBonusIsZeroAmount = true;
                }

            }
        }
        #endregion
        /// <summary>
        /// Looks up the fixed allowance rows stored under ID and returns true with result set to
        /// AMT for the first row whose period covers the current month (NYEAR, NMONTH) and whose
        /// IS_PCB is "A". Otherwise it returns false with result 0.
        /// </summary>
        protected bool GetFixAllowEmp(int ID, ref double result)
        {
            bool retVal = false;
            result = 0;
            int oEndY;
            int oEndMth;
            int oStartY;
            int oStartMth;
            int oStartM;
            int oEndM;
            int oCurM;
            _EMP_ALW EMPALW = new _EMP_ALW(CONNECTIONS, TRANSACTIONS);
            if (EMPALW.LoadByKey(ID))
            {
                EMPALW.Rewind();
                for (int j = 0; j < EMPALW.RowCount; j++)
                {
                    // The first row belonging to another employee ends the scan.
                    if (EMPALW.EMP_NO.Trim() != EMPCODE.Trim())
                    {
                        break;
                    }
                    // Months are compared as year*12+month indices: NYEAR 2023 and NMONTH 6 give
                    // 24282.
                    oStartM = EMPALW.START_MTH + EMPALW.START_YEAR * 12;
                    oEndM = EMPALW.END_MTH + EMPALW.END_YEAR * 12;
                    oCurM = NMONTH + NYEAR * 12;
                    // An EFFDATE later than 01/01/1900 takes precedence over the START and END
                    // month fields, and the range then runs from the EFFDATE month to the ENDDATE
                    // month.
                    if (EMPALW.EFFDATE > DateTime.Parse("01/01/1900"))
                    {
                        oStartY = EMPALW.EFFDATE.Year;
                        oStartMth = EMPALW.EFFDATE.Month;
                        if (EMPALW.ENDDATE > DateTime.Parse("01/01/1900"))
                        {
                            oEndY = EMPALW.ENDDATE.Year;
                            oEndMth = EMPALW.ENDDATE.Month;
                        }
                        else
                        {
                            // Without an ENDDATE the end becomes 2999*12+12, so any current month
                            // index up to that value passes the upper bound.
                            oEndY = 2999;
                            oEndMth = 12;
                        }
                        oStartM = oStartY * 12 + oStartMth;
                        oEndM = oEndY * 12 + oEndMth;
                        if (oCurM >= oStartM && oCurM <= oEndM)
                        {
                            if (EMPALW.IS_PCB.Trim() == "A")
                            {
                                result = EMPALW.AMT;
                                retVal = true;
                                break;
                            }
                        }
                    }
                    else if ((oStartM == 22801 && oEndM == 22801) || (oStartM == 0 && oEndM == 0))
                    {
                        if (EMPALW.IS_PCB.Trim() == "A")
                        {
                            result = EMPALW.AMT;
                            retVal = true;
                            break;
                        }
                    }
                    else if (oCurM >= oStartM && oCurM <= oEndM)
                    {
                        if (EMPALW.IS_PCB.Trim() == "A")
                        {
                            result = EMPALW.AMT;
                            retVal = true;
                            break;
                        }
                    }
                    EMPALW.MoveNext();
                }
            }
            return retVal;
        }

    }
}
