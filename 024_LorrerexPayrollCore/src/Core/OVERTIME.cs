using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.PayrollScript.Core;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;

namespace Lorrerex.PayrollCore.Core
{
    /// <summary>
    /// The wage accumulators (EPF_WAGE, CPFWAGE, MSOWAGE, OT_CPFWAGE and the rest) are only ever
    /// added to in this class and are never reset here, so running a second employee or period
    /// through the same instance adds on top of the first run's totals.
    /// </summary>
    public class OVERTIME
    {
        /// <summary>
        /// Script engine, created fresh in ProcessOvertime, UpdateAllow, AppendAW and
        /// DeductNPL_BYINCREMENT and set back to null when each finishes; while SCRIPT_RUN is true,
        /// a nonzero formula value from it replaces the amount computed here.
        /// </summary>
        protected SCRIPT_MAIN SM;

        /// <summary>
        /// Allowance-based wage that GetOTRateServ adds to the basic pay when it builds a rate; at
        /// the end of every GetOTRateServ call it is reset to the current-month subject-to-OT total
        /// and copied to NOTWAGE.
        /// </summary>
        private double OTWAGE;
        /// <summary>
        /// For monthly staff, the basic-plus-allowance amount after OTCeil has applied the
        /// classification or company ceiling; this is the figure that gets divided into an hourly
        /// rate.
        /// </summary>
        private double EFFECTIVEOTBASESALARY;
        /// <summary>
        /// For daily-rated and other staff, OTWAGE turned into an hourly amount as OTWAGE ×
        /// MONTHPERYEAR / HRSWORKPERYEAR, or 0 when no yearly hours are set.
        /// </summary>
        private double EFFECTIVEOTSALARY;
        /// <summary>
        /// Back pay that fits within the ordinary-wage limit (or all of it outside Singapore).
        /// DoCheckInc and ComputeBACKOWAW add to it, and CalPreOT resets it before use and saves it
        /// as the BACK allowance.
        /// </summary>
        private double INCAMOUNT_O;
        /// <summary>
        /// Back pay above the ordinary-wage limit (Singapore only), saved by CalPreOT as BACKNCPF
        /// unless both allowance codes share the same IS_FUND setting.
        /// </summary>
        private double INCAMOUNT_N;
        /// <summary>
        /// Overtime back pay. GetOTHrs adds to it once per matching overtime type, and CalPreOT
        /// rounds it and saves it as the BAOT allowance.
        /// </summary>
        private double OTPAY;
        /// <summary>
        /// Sum of GetBackPeriod results across all qualifying progression records in
        /// BackPayOTSalary.
        /// </summary>
        private double PAY;
        /// <summary>
        /// Accumulated monthly increment across progression records, passed as the per-month amount
        /// to ComputeBACKOWAW for terminated staff.
        /// </summary>
        private double INCREMENT;
        /// <summary>
        /// Accumulated overtime increment, the per-month salary rise that GetOTBackpay turns into
        /// an hourly back-pay rate; forced to 0 when AUTO_BAOT is "T" in Malaysia or Singapore.
        /// </summary>
        private double INCREMENTOT;
        /// <summary>
        /// Period text in yyyymm form, set by GetStartEndPeriod from the progression date (start)
        /// and the pay-effective date (end).
        /// </summary>
        private string STARTPERIOD;
        private string ENDPERIOD;
        /// <summary>
        /// Loop cursor and limit for GetBackPeriod; FROMPERIOD also picks the pay-group period that
        /// DoCheckInc loads.
        /// </summary>
        private string FROMPERIOD;
        private string TOPERIOD;
        /// <summary>
        /// Overtime hours that GetOTHrs collects for one factor before pricing the back pay.
        /// </summary>
        private double OTHOUR;
        /// <summary>
        /// True only on the first month of the GetBackPeriod loop, which is the only month that
        /// DoCheckInc prorates.
        /// </summary>
        private bool PRORATEFIRSTMONTH;
        /// <summary>
        /// Whole months from the progression month to the pay-effective month, e.g. 2024-03 to
        /// 2024-06 gives 3; negative values make DoCheckInc skip any back pay.
        /// </summary>
        private int INCCYCLE;
        /// <summary>
        /// Pay-group period dates for FROMPERIOD loaded by DoCheckInc; EDATE is the end date used
        /// for proration and may be cut short by the pay-effective or termination date.
        /// </summary>
        private DateTime STARTDATE;
        private DateTime ENDDATE;
        private DateTime EDATE;
        private DateTime MDATE;
        /// <summary>
        /// Overtime multiplier of the COMPANYOTTABLE row being processed; GetOTRateServ, MinOT and
        /// GetPreviousOT all read it, so it must be set before they run.
        /// </summary>
        private double FACTOR;
        /// <summary>
        /// Per-row copies of the overtime status, description, paycode and type number taken from
        /// COMPANYOTTABLE; OT_NO is the key used to match entries in otAlwList.
        /// </summary>
        private string OT_TYPE;
        private string OT_PAYCODE;
        private double OT_RATE;
        private string OT_DESCR;
        private int OT_NO;
        /// <summary>
        /// Allowance transaction wrapper shared by UpdateAllow, GetOTRateServ and the capping and
        /// guarantee methods. GeneratePayTransaction creates it and sets it back to null at the
        /// end, and CalPreOT and the hours-cap methods recreate it when it is missing.
        /// </summary>
        private _P_DTRXAW TablePayTRXAllowance;
        /// <summary>
        /// Overtime transaction wrapper holding the row being upserted; ProcessOvertime clears it
        /// after each COMPANYOTTABLE row and GetPreviousOT writes the reused rate into it.
        /// </summary>
        private _P_DTRXOT TablePayTrxOT;
        /// <summary>
        /// Daily deduction rate built by Process_leaveRec and passed to AppendAW; ProcessOvertime
        /// declares its own local NRATE, which hides this field inside that method.
        /// </summary>
        private double NRATE;
        /// <summary>
        /// Leave days (or hours for NPLHOUR) of the leave row being processed by Process_leaveRec.
        /// </summary>
        private double NDAY;
        /// <summary>
        /// Rate saved from the factor-1 overtime row when _TORMENEX_ENABLED is on; it stays in
        /// place between COMPANYOTTABLE rows so the higher-factor rows can reuse it.
        /// </summary>
        private double OT_10_TORMENEX;
        /// <summary>
        /// Overtime back-pay window read by GetOTHrs; GetStartEndPeriod fills each one only while
        /// it is null or empty, so the first qualifying progression record sets it and later ones
        /// keep it.
        /// </summary>
        private string OTENDPERIOD;
        private string OTSTARTPERIOD;

        /// <summary>
        /// Formula codes compared with the daily-rate and NPL-rate formula codes and with
        /// Com.HIRE_TERMINATE_PRORATE. WORKINGDAY_PER_MTH also serves as the literal "01" when this
        /// class builds January periods and first-of-month dates.
        /// </summary>
        private const string WORKING_YEAR = "10";
        private const string WORKINGDAY_PER_MTH = "01";
        private const string WORKINGDAY_PER_WEEK = "02";
        private const string DAY14_PER_MTH = "07";
        private const string DAY24_PER_MTH = "00";
        private const string DAY16_PER_MTH = "09";
        private const string DAY30_PER_MTH = "08";
        private const string DAY22_PER_MTH = "04";
        private const string CALENDAR_DAY = "06";
        private const string WORKING_HRS = "11";
        private const string DAY26_PER_MTH = "03";
        private const string MY_PAYGROUP = "14";

        /// <summary>
        /// Must be assigned before GeneratePayTransaction; it supplies decimal settings,
        /// working-day counts, daily-rate formulas, period lookups and the customisation code that
        /// several branches test.
        /// </summary>
        public COMPUTATIONS Com;
        /// <summary>
        /// Needed on entry by GetOTRateServ, CheckOTFlag and others; several methods replace it
        /// with a new Library, and DoCheckInc creates one only when it is null.
        /// </summary>
        public Library lib;
        /// <summary>
        /// Connection and transaction handed to every data-access wrapper this class creates.
        /// </summary>
        public System.Data.IDbConnection CONNECTIONS;
        public System.Data.IDbTransaction TRANSACTIONS;
        /// <summary>
        /// Optional list whose entries get OTRate set to the final rate of each overtime type whose
        /// number matches their OTType.
        /// </summary>
        public List<OTAllowance> otAlwList;

        private string _ERRMSG;
        private string _EMPCODE;
        private string _PERIOD;
        private string _CYCLE;
        private string _PAY_GROUP;
        private double _SERVICE_POINT;
        private double _POINT_AMT;
        private DateTime _TERMINATION_DATE;
        private DateTime _PERIODSTARTDATE;
        private DateTime _PERIODMIDDATE;
        private DateTime _PERIODENDDATE;
        private bool _ISSEMIMONTHLYSTAFF;
        private int _EFYEAR;
        private int _EFMONTH;
        private int _PRODAY;
        private int _PAYYEAR;
        private int _PAYMONTH;
        private int _PAYDAY;
        private bool _ISMONTHLYSTAFF;
        private bool _ISDAILYRATESTAFF;
        private int _MONTHPERYEAR;
        private double _HRSWORKPERDAY;
        private double _HRSWORKPERYEAR;
        private string _SALTYPE;
        private double _PERCENTAMT;
        private double _INCREMENTAMT;
        private double _INCREMENTAMTOT;
        private string _FORMULATYPE;
        private DateTime _HIRED_DATE;
        private DateTime _PROGRESSION_DATE;
        private DateTime _PAY_EFFECTIVE_DATE;
        private string _CODE;
        private double _NWKMONTH;
        private double _BASESALARY;
        private double _NEWSALARY;
        private double _DAILYRATE;
        private double _EFFECTIVEBASESALARY;
        private string _DAYRATE_FMLR_CODE;
        private string _NPLRATE_FMLR_CODE;
        private string _PAY_TYPE;
        private double _DAYWORKPERWEEK;
        private double _WKDAYVALUE;
        private double _NTOTAL_OT;
        private string _DECIMALFORMAT;
        private int _DECIMALP;
        private double _BASEPREVIOUSSALARY;
        private double _LASTMTHSALARY;
        private bool _CLEAR_VARIABLE;
        private bool _FLAGON;
        private double _SDF_MIN;
        private string _CLASSIFICATION_CODE;
        private double _TOTALALLOWSUBJ_TOOT;
        private double _TOTALSHIFTSUBJ_TOOT;
        private double _TOTALRDSUBJ_TOOT;
        private double _MSOWAGE;
        private bool _ISCPF;
        private double _CPFWAGE;
        private double _CPFORDWAGE;
        private double _CPFAWWAGE;
        private string _COMPANYCODE;
        private string _PROFILECODE;
        private string _DEPARTMENT;
        private string _CATEGORY;
        private string _COSTCENTER;
        private string _FCURR_CODE;

        /// <summary>
        /// Back pay Over Time
        /// </summary>
        /// <value>backpay over time</value>
        public double BACK_PAY_SALARY
        {
            get
            {
                return _BACK_PAY_SALARY;
            }
            set
            {
                _BACK_PAY_SALARY = value;
            }
        }

        /// <summary>
        /// link leave
        /// </summary>
        /// <value>link leave</value>
        public string LINK_LEAVE
        {
            get
            {
                return _LINK_LEAVE;
            }
            set
            {
                _LINK_LEAVE = value;
            }


        }

        /// <summary>
        /// Epf Wage
        /// </summary>
        /// <value>Epf Wage</value>
        public double EPF_WAGE
        {
            get
            {
                return _EPF_WAGE;
            }
            set
            {
                _EPF_WAGE = value;
            }
        }

        /// <summary>
        /// Epf Ord Wage
        /// </summary>
        /// <value> Epf Ord Wage</value>
        public double EPFORD_WAGE
        {
            get
            {
                return _EPFORD_WAGE;
            }
            set
            {
                _EPFORD_WAGE = value;
            }
        }

        /// <summary>
        /// Epf Vol Wage
        /// </summary>
        /// <value> Epf Wage</value>
        public double EPFVOL_WAGE
        {
            get
            {
                return _EPFVOL_WAGE;
            }
            set
            {
                _EPFVOL_WAGE = value;
            }
        }

        /// <summary>
        /// Epf Vol Ord Wage
        /// </summary>
        /// <value> Epf Vol Ord Wage</value>
        public double EPFVOLORD_WAGE
        {
            get
            {
                return _EPFVOLORD_WAGE;
            }
            set
            {
                _EPFVOLORD_WAGE = value;
            }
        }

        /// <summary>
        /// Socso Wage
        /// </summary>
        /// <value> Socso Wage</value>
        public double SOCSO_WAGE
        {
            get
            {
                return _SOCSO_WAGE;
            }
            set
            {
                _SOCSO_WAGE = value;
            }
        }

        /// <summary>
        /// Eis Wage
        /// </summary>
        /// <value> Eis Wage</value>
        public double EIS_WAGE
        {
            get
            {
                return _EIS_WAGE;
            }
            set
            {
                _EIS_WAGE = value;
            }
        }

        /// <summary>
        /// Hrd Wage.
        /// </summary>
        /// <value> Hrd Wage.</value>
        public double HRD_WAGE
        {
            get
            {
                return _HRD_WAGE;
            }
            set
            {
                _HRD_WAGE = value;
            }
        }

        /// <summary>
        /// Pcb Wage
        /// </summary>
        /// <value>Pcb Wage</value>
        public double PCB_WAGE
        {
            get
            {
                return _PCB_WAGE;
            }
            set
            {
                _PCB_WAGE = value;
            }
        }

        /// <summary>
        /// Mso Wage
        /// </summary>
        /// <value> Mso Wage</value>
        public double MSO_WAGE
        {
            get
            {
                return _MSO_WAGE;
            }
            set
            {
                _MSO_WAGE = value;
            }
        }

        /// <summary>
        /// Bonus Pcb Wage
        /// </summary>
        /// <value> Bonus Pcb Wage</value>
        public double BONUS_PCB_WAGE
        {
            get
            {
                return _BONUS_PCB_WAGE;
            }
            set
            {
                _BONUS_PCB_WAGE = value;
            }
        }


        /// <summary>
        /// Epf Wage For Bonus
        /// </summary>
        /// <value> Bonus Epf Wage</value>
        public double BONUS_EPF_WAGE
        {
            get
            {
                return _BONUS_EPF_WAGE;
            }
            set
            {
                _BONUS_EPF_WAGE = value;
            }
        }


        /// <summary>
        /// Epf Wage For Bonus
        /// </summary>
        /// <value> Bonus Epf Wage</value>
        public double BONUS_EPFVOL_WAGE
        {
            get
            {
                return _BONUS_EPFVOL_WAGE;
            }
            set
            {
                _BONUS_EPFVOL_WAGE = value;
            }
        }


        public double NTAXEXEMPTAMT
        {
            get
            {
                return _NTAXEXEMPTAMT;
            }
            set
            {
                _NTAXEXEMPTAMT = value;
            }
        }

        /// <summary>
        /// Total Epf Employee
        /// </summary>
        /// <value> Total Epf Employee</value>
        public double TOTAL_EPFEE
        {
            get
            {
                return _TOTAL_EPFEE;
            }
            set
            {
                _TOTAL_EPFEE = value;
            }
        }

        /// <summary>
        /// Total Epf Employer
        /// </summary>
        /// <value>Total Epf Employer</value>
        public double TOTAL_EPFER
        {
            get
            {
                return _TOTAL_EPFER;
            }
            set
            {
                _TOTAL_EPFER = value;
            }
        }

        /// <summary>
        /// Total Epf Voluntary Employee.
        /// </summary>
        /// <value>Total Epf Voluntary Employee.</value>
        public double TOTAL_EPFVOLEE
        {
            get
            {
                return _TOTAL_EPFVOLEE;
            }
            set
            {
                _TOTAL_EPFVOLEE = value;
            }
        }

        /// <summary>
        /// Total Epf Voluntary Employer
        /// </summary>
        /// <value>Total Epf Voluntary Employer</value>
        public double TOTAL_EPFVOLER
        {
            get
            {
                return _TOTAL_EPFVOLER;
            }
            set
            {
                _TOTAL_EPFVOLER = value;
            }
        }

        /// <summary>
        /// Total Socso Employee
        /// </summary>
        /// <value>Total Socso Employee</value>
        public double TOTAL_SOCSOEE
        {
            get
            {
                return _TOTAL_SOCSOEE;
            }
            set
            {
                _TOTAL_SOCSOEE = value;
            }
        }

        /// <summary>
        /// Total Socso Employer
        /// </summary>
        /// <value>Total Socso Employer</value>
        public double TOTAL_SOCSOER
        {
            get
            {
                return _TOTAL_SOCSOER;
            }
            set
            {
                _TOTAL_SOCSOER = value;
            }
        }

        /// <summary>
        /// Total Hrd.
        /// </summary>
        /// <value> Total Hrd.</value>
        public double TOTAL_HRD
        {
            get
            {
                return _TOTAL_HRD;
            }
            set
            {
                _TOTAL_HRD = value;
            }
        }

        /// <summary>
        /// Total Epf Wage
        /// </summary>
        /// <value> Total Epf Wage</value>
        public double TOTAL_EPFWAGE
        {
            get
            {
                return _TOTAL_EPFWAGE;
            }
            set
            {
                _TOTAL_EPFWAGE = value;
            }
        }

        /// <summary>
        /// Total Socso Wage
        /// </summary>
        /// <value>Total Socso Wage</value>
        public double TOTAL_SOCSOWAGE
        {
            get
            {
                return _TOTAL_SOCSOWAGE;
            }
            set
            {
                _TOTAL_SOCSOWAGE = value;
            }
        }

        /// <summary>
        /// indonesian working hours of employees
        /// </summary>
        public double WORKINGHOURS { set; get; }

        /// <summary>
        /// notwage
        /// </summary>
        /// <value>notwage</value>
        public double NOTWAGE
        {
            get
            {
                return _NOTWAGE;
            }
            set
            {
                _NOTWAGE = value;
            }
        }

        /// <summary>
        /// Backing fields for the public wage and total properties; the Malaysian branch of
        /// ProcessOvertime adds overtime amounts to the EPF, SOCSO, EIS, HRD and PCB wages
        /// according to the flags on each COMPANYOTTABLE row.
        /// </summary>
        private double _BACK_PAY_SALARY = 0;

        /// <summary>
        /// Defaults to "F"; only "T" makes CalPreOT finish with DeductNPL_BYINCREMENT.
        /// </summary>
        private string _LINK_LEAVE = "F";

        private double _EPF_WAGE = 0;
        private double _EPFORD_WAGE = 0;
        private double _EPFVOL_WAGE = 0;
        private double _EPFVOLORD_WAGE = 0;
        private double _SOCSO_WAGE = 0;
        private double _EIS_WAGE = 0;
        private double _HRD_WAGE = 0;
        private double _PCB_WAGE = 0;
        private double _MSO_WAGE = 0;
        private double _BONUS_PCB_WAGE = 0;
        private double _BONUS_EPF_WAGE = 0;
        private double _BONUS_EPFVOL_WAGE = 0;
        private double _NTAXEXEMPTAMT = 0;
        private double _TOTAL_EPFEE = 0;
        private double _TOTAL_EPFER = 0;
        private double _TOTAL_EPFVOLEE = 0;
        private double _TOTAL_EPFVOLER = 0;
        private double _TOTAL_SOCSOEE = 0;
        private double _TOTAL_SOCSOER = 0;
        private double _TOTAL_HRD = 0;
        private double _TOTAL_EPFWAGE = 0;
        private double _TOTAL_SOCSOWAGE = 0;
        /// <summary>
        /// Backing value for NOTWAGE, which GetOTRateServ sets to the current-month subject-to-OT
        /// total at the end of every call.
        /// </summary>
        private double _NOTWAGE = 0;

        /// <summary>
        /// CalOTStartPeriodDate() - Get Date of Calculation for Pre OT
        /// </summary>
        /// <returns>Calender OT Start Period Date</returns>
        private DateTime _CALOTSTARTPERIODDATE;
        /// <summary>
        /// GeneratePayTransaction sets this to DateTime.Now just before the pre-OT step and
        /// CALOTENDPERIODDATE just after it, so the pair times that step even when it is skipped.
        /// </summary>
        public DateTime CALOTSTARTPERIODDATE
        {
            get
            {
                return _CALOTSTARTPERIODDATE;
            }
            set
            {
                _CALOTSTARTPERIODDATE = value;
            }
        }

        private DateTime _CALOTENDPERIODDATE;
        public DateTime CALOTENDPERIODDATE
        {
            get
            {
                return _CALOTENDPERIODDATE;
            }
            set
            {
                _CALOTENDPERIODDATE = value;
            }
        }

        private DateTime _OTENDPERIODDATE;
        /// <summary>
        /// Together with OTSTARTPERIODDATE, this brackets the ProcessOvertime call with
        /// DateTime.Now timestamps.
        /// </summary>
        public DateTime OTENDPERIODDATE
        {
            get
            {
                return _OTENDPERIODDATE;
            }
            set
            {
                _OTENDPERIODDATE = value;
            }
        }

        private DateTime _OTSTARTPERIODDATE;
        public DateTime OTSTARTPERIODDATE
        {
            get
            {
                return _OTSTARTPERIODDATE;
            }
            set
            {
                _OTSTARTPERIODDATE = value;
            }
        }

        private string _LOCAL_CURR_CODE = string.Empty;
        /// <summary>
        /// Exchange rate from a transaction currency to the employee currency; UpdateAllow
        /// overwrites it through GetExRate in multi-currency mode.
        /// </summary>
        private double _NEXRATE = 0;
        /// <summary>
        /// "T" switches off overtime back pay in Malaysia and Singapore: BackPayOTSalary zeroes
        /// OTPAY and the OT increments before GetOTHrs can run.
        /// </summary>
        private string _AUTO_BAOT = string.Empty;
        /// <summary>
        /// Fund class "A" keeps overtime out of MSOWAGE in ProcessOvertime and GetCpfWage.
        /// </summary>
        private string _FUND_CLASS = string.Empty;
        /// <summary>
        /// Chooses the country-specific branches; the code only compares it with SINGAPORE,
        /// MALAYSIA and INDONESIA, and any other value takes the generic paths.
        /// </summary>
        private string _COUNTRY = "SINGAPORE";
        /// <summary>
        /// Foreign-currency copies of the CPF wage totals; they receive the same additions as
        /// CPFWAGE, CPFORDWAGE and CPFAWWAGE, with no currency conversion.
        /// </summary>
        public double FCPFWAGE = 0;
        public double FCPFAWWAGE = 0;
        public double FCPFOWWAGE = 0;
        private string _TRANS_CURR_CODE = string.Empty;
        /// <summary>
        /// Rate from the employee currency to the local currency, used to build CV_AMT_EE when the
        /// two currencies differ; defaults to 1.
        /// </summary>
        private double _NEXRATE_LOCAL = 1;
        private string _F_CURR_CODE = "";

        /// <summary>
        /// Get the Employer_CPF_Ref
        /// </summary>
        private string _EMPLOYER_CPF_REF;
        /// <summary>
        /// Copied into CPFREFERENCE on every overtime and allowance row this class saves.
        /// </summary>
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
        /// Get the Total TIMECARD_OT HOUR
        /// </summary>
        private double _TIMECARD_OTHOUR;
        /// <summary>
        /// Timecard overtime hours summed by GetOTHrsTimeCard, with the 1.5 and 2 factor hours
        /// already multiplied by their factor.
        /// </summary>
        public double TIMECARD_OTHOUR
        {
            get
            {
                return _TIMECARD_OTHOUR;
            }
            set
            {
                _TIMECARD_OTHOUR = value;
            }
        }

        /// <summary>
        /// Property: XMONTH_EMPLOYEE
        /// Is XMONTH_EMPLOYEE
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
        /// Property: TORMENEX_ENABLED
        /// Is TORMENEX_ENABLED
        /// </summary>
        private bool _TORMENEX_ENABLED;
        /// <summary>
        /// When true, overtime types with factor above 1 are priced from the factor-1 rate,
        /// fixed-rate capping in MinOT is rounded first, and DeductNPL_BYINCREMENT ends its leave
        /// window at the month before the pay-effective month.
        /// </summary>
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
        /// OT CPF Wage
        /// </summary>
        /// <value> OT CPF Wage</value>
        public double OT_CPFWAGE { get; set; }

        /// <summary>
        /// OT CPF Ordinary Wage
        /// </summary>
        public double OT_CPFORDWAGE { get; set; }

        /// <summary>
        /// Get the CPF Contribution Wage. - Foreign
        /// </summary>
        /// <value> OT CPF Wage</value>
        public double OT_FCPFWAGE { get; set; }

        /// <summary>
        /// Get the CPF Contribution Wage. - Foreign
        /// </summary>
        /// <value> OT CPF Wage</value>
        public double OT_FCPFOWWAGE { get; set; }

        /// <summary>
        /// Get the CPF Annual Wage. (O/T)
        /// </summary>
        /// <value> OT CPF Wage</value>
        public double OT_CPFAWWAGE { get; set; }

        /// <summary>
        /// Get the CPF Annual Wage. - foreign
        /// </summary>
        /// <value> OT CPF Wage</value>
        public double OT_FCPFAWWAGE { get; set; }

        /// <summary>
        /// Get the Local Currency Code
        /// </summary>
        public string LOCAL_CURR_CODE
        {
            get
            {
                return _LOCAL_CURR_CODE;
            }
            set
            {
                _LOCAL_CURR_CODE = value;
            }
        }

        /// <summary>
        /// Get the Exchange Rate for employees currency code (NEXRATE)
        /// </summary>
        public double NEXRATE
        {
            get
            {
                return _NEXRATE;
            }
            set
            {
                _NEXRATE = value;
            }
        }
        
        private string _CODE6;
        /// <summary>
        /// Returns the trimmed stored value, or "2" when it is null or blank.
        /// </summary>
        public string CODE6
        {
            get
            {
                if(_CODE6 != null && _CODE6.Trim().Length > 0) return _CODE6.Trim();
                else    return "2";
            }
            set
            {
                 _CODE6 = value;
            }
        }

        /// <summary>
        /// Property: TRIAL_RAN
        /// Is trial run
        /// </summary>
        public char TRIAL_RAN
        {
            // Character form of TRIAL_RUN ('T' or 'F'), passed as the trial key to every
            // transaction lookup in this class.
            get
            {
                if (TRIAL_RUN)
                    return 'T';
                else
                    return 'F';
            }
        }

        /// <summary>
        /// Property: TRIAL_RUN
        /// Is trial run
        /// </summary>
        private bool _TRIAL_RUN;
        /// <summary>
        /// Also written as "T"/"F" into the TRIAL_RUN column of each saved row.
        /// </summary>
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
        /// Property: SCRIPT_RUN
        /// Is using script
        /// </summary>
        private bool _SCRIPT_RUN;
        /// <summary>
        /// When true, a nonzero value from the script formula for a paycode replaces the amount
        /// computed here, both for overtime rows and for allowance rows.
        /// </summary>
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
        private bool _RELOADBASIC;
        /// <summary>
        /// Makes GeneratePayTransaction run CalPreOT for M and E cycles even for monthly staff, and
        /// makes ProcessOvertime stamp the employee's FCURR_CODE onto each overtime row.
        /// </summary>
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
        private double _LASTMTHNDAYS;
        /// <summary>
        /// Passed unchanged to Com.GetEmployeeDailyRate when Process_leaveRec builds a deduction
        /// rate.
        /// </summary>
        public double LASTMTHNDAYS
        {
            get
            {
                return _LASTMTHNDAYS;
            }
            set
            {
                _LASTMTHNDAYS = value;
            }
        }
        private double _WORKDAYFHALF;
        /// <summary>
        /// With WORKDAYSHALF, gives the working days used as the divisor by the "01" overtime
        /// formula; Process_leaveRec and DeductNPL_BYINCREMENT change both temporarily and then
        /// restore them.
        /// </summary>
        public double WORKDAYFHALF
        {
            get
            {
                return _WORKDAYFHALF;
            }
            set
            {
                _WORKDAYFHALF = value;
            }
        }

        private double _WORKDAYSHALF;
        public double WORKDAYSHALF
        {
            get
            {
                return _WORKDAYSHALF;
            }
            set
            {
                _WORKDAYSHALF = value;
            }
        }

        private double _No_Mth_Salary;
        /// <summary>
        /// For Malaysia, a positive value replaces MONTHPERYEAR when GetOTRateServ annualises the
        /// monthly wage.
        /// </summary>
        public double NO_MTH_SALARY
        {
            get
            {
                return _No_Mth_Salary;
            }
            set
            {
                _No_Mth_Salary = value;
            }
        }

        private string _BATCH_GROUP;
        /// <summary>
        /// Copied into BATCH_GROUP on every saved row.
        /// </summary>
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

        private double _PREVOT;
        /// <summary>
        /// When CS_CODE1 is "R", a nonzero value is used as OTWAGE directly and the previous-period
        /// allowance lookup is skipped.
        /// </summary>
        public double PREVOT
        {
            get
            {
                return _PREVOT;
            }
            set
            {
                _PREVOT = value;
            }
        }

        private string _CS_CODE1;
        /// <summary>
        /// Company rate rule: "R" prices overtime on last month's salary, and "T" first reuses the
        /// previous period's rate for the same factor; any other value falls back to FLAGON.
        /// </summary>
        public string CS_CODE1
        {
            get
            {
                return _CS_CODE1;
            }
            set
            {
                _CS_CODE1 = value;
            }
        }

        private double _CS_OT_CEILING_MAX;
        /// <summary>
        /// Company-level ceiling limits, used by OTCeil only when the employee's classification has
        /// no OTCEILING row; 0 means no limit.
        /// </summary>
        public double CS_OT_CEILING_MAX
        {
            get
            {
                return _CS_OT_CEILING_MAX;
            }
            set
            {
                _CS_OT_CEILING_MAX = value;
            }
        }

        private double _CS_OT_CEILING_MIN;
        public double CS_OT_CEILING_MIN
        {
            get
            {
                return _CS_OT_CEILING_MIN;
            }
            set
            {
                _CS_OT_CEILING_MIN = value;
            }
        }

        private string _CS_OT_CEILING_BASIC;
        /// <summary>
        /// Company-level ceiling rule for ProcessCeiling: "0" means basic plus allowance with no
        /// cap, "1" caps basic plus allowance, and any other value caps basic alone. For Malaysia,
        /// OTCeil turns a blank value into "0".
        /// </summary>
        public string CS_OT_CEILING_BASIC
        {
            get
            {
                return _CS_OT_CEILING_BASIC;
            }
            set
            {
                _CS_OT_CEILING_BASIC = value;
            }
        }

        private DataTable _COMPANYOTTABLE;
        /// <summary>
        /// One row per overtime type, with columns OT_RATE, OTTYPE, OT_DESC, OT_STATUS, SDF_MIN and
        /// the statutory flags (IS_FUND, IS_SOCSO and so on). It must be set before
        /// ProcessOvertime, and the workmen methods also look up flags in it by OTTYPE.
        /// </summary>
        public DataTable COMPANYOTTABLE
        {
            get
            {
                return _COMPANYOTTABLE;
            }
            set
            {
                _COMPANYOTTABLE = value;
            }
        }

        private double _BASEOTPREVIOUSSALARY;
        public string AUTO_BAOT
        {
            get
            {
                return _AUTO_BAOT;
            }
            set
            {
                _AUTO_BAOT = value;
            }
        }

        /// <summary>
        /// Only "MULTI" keeps foreign and converted amounts on overtime rows; any other value
        /// zeroes FAMOUNT_EE and CV_AMT_EE.
        /// </summary>
        public string IS_MULTI_CURRENCY = string.Empty;
        /// <summary>
        /// Only "1" lets OTCeil pass the classification's OT_FORMULA on to GetOTRateServ; any other
        /// value blanks it, so the "01" working-day formula is never used.
        /// </summary>
        public string IsOtFormulaCustomize = string.Empty;
        /// <summary>
        /// Overrides the default "OTALLW" allowance code that receives overtime moved out by the
        /// capping methods.
        /// </summary>
        public string OTALLOWCODE = string.Empty;
        /// <summary>
        /// When false, and neither script nor _TORMENEX_ENABLED applies, ProcessOvertime keeps the
        /// row's stored AMT_EE instead of computing hours × rate.
        /// </summary>
        public bool bIsComputeAmount=true;
        /// <summary>
        /// Set by CalPreOT when a nonzero BACK allowance is written (Singapore branch only).
        /// </summary>
        public bool IsBackPay = false;
        /// <summary>
        /// Last month's subject-to-OT allowance total; GetOTRateServ uses it in place of
        /// TOTALALLOWSUBJ_TOOT whenever the rate type is "".
        /// </summary>
        public double SubjectToOverTime_L = 0;
        /// <summary>
        /// Makes the extra previous-month increment check in GetPreviousOT run at most once for
        /// each instance.
        /// </summary>
        bool IsChecked = false;

        /// <summary>
        /// Extra pay added to the salary passed to GetOTRateServ. SalaryComponent_L is the
        /// last-month counterpart, and ProcessOvertime copies SalaryComponent into it while it is
        /// still 0.
        /// </summary>
        public double SalaryComponent = 0d;
        public double SalaryComponent_L = 0d;



        /// <summary>
        /// Leaves every property at its default; the caller must set connection, transaction and
        /// all inputs before calling any method.
        /// </summary>
        public OVERTIME()
        {

        }

        /// <summary>
        /// Trims the key values; a null EMPCODE, PERIOD or CYCLE throws NullReferenceException
        /// here.
        /// </summary>
        public OVERTIME(string EMPCODE, string PERIOD, string CYCLE, System.Data.IDbConnection CONNECTIONS, System.Data.IDbTransaction TRANSACTIONS)
            : this()
        {
            this.CONNECTIONS = CONNECTIONS;
            this.TRANSACTIONS = TRANSACTIONS;

            this.EMPCODE = EMPCODE.Trim();
            this.PERIOD = PERIOD.Trim();
            this.CYCLE = CYCLE.Trim();
        }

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

        public string PAY_GROUP
        {
            get
            {
                return _PAY_GROUP;
            }
            set
            {
                _PAY_GROUP = value;
            }
        }

        public DateTime TERMINATION_DATE
        {
            get
            {
                return _TERMINATION_DATE;
            }
            set
            {
                _TERMINATION_DATE = value;
            }
        }

        public DateTime PERIODSTARTDATE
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

        public DateTime PERIODMIDDATE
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

        public DateTime PERIODENDDATE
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

        public bool ISSEMIMONTHLYSTAFF
        {
            get
            {
                return _ISSEMIMONTHLYSTAFF;
            }
            set
            {
                _ISSEMIMONTHLYSTAFF = value;
            }
        }

        public int EFYEAR
        {
            get
            {
                return _EFYEAR;
            }
            set
            {
                _EFYEAR = value;
            }
        }

        public int EFMONTH
        {
            get
            {
                return _EFMONTH;
            }
            set
            {
                _EFMONTH = value;
            }
        }

        public int PRODAY
        {
            get
            {
                return _PRODAY;
            }
            set
            {
                _PRODAY = value;
            }
        }

        public int PAYYEAR
        {
            get
            {
                return _PAYYEAR;
            }
            set
            {
                _PAYYEAR = value;
            }
        }

        public int PAYMONTH
        {
            get
            {
                return _PAYMONTH;
            }
            set
            {
                _PAYMONTH = value;
            }
        }

        public int PAYDAY
        {
            get
            {
                return _PAYDAY;
            }
            set
            {
                _PAYDAY = value;
            }
        }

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

        public bool ISDAILYRATESTAFF
        {
            get
            {
                return _ISDAILYRATESTAFF;
            }
            set
            {
                _ISDAILYRATESTAFF = value;
            }
        }

        public int MONTHPERYEAR
        {
            get
            {
                return _MONTHPERYEAR;
            }
            set
            {
                _MONTHPERYEAR = value;
            }
        }

        public double HRSWORKPERDAY
        {
            get
            {
                return _HRSWORKPERDAY;
            }
            set
            {
                _HRSWORKPERDAY = value;
            }
        }

        public double HRSWORKPERYEAR
        {
            get
            {
                return _HRSWORKPERYEAR;
            }
            set
            {
                _HRSWORKPERYEAR = value;
            }
        }

        public string SALTYPE
        {
            get
            {
                return _SALTYPE;
            }
            set
            {
                _SALTYPE = value;
            }
        }

        public double PERCENTAMT
        {
            get
            {
                return _PERCENTAMT;
            }
            set
            {
                _PERCENTAMT = value;
            }
        }

        public double INCREMENTAMT
        {
            get
            {
                return _INCREMENTAMT;
            }
            set
            {
                _INCREMENTAMT = value;
            }
        }

        public double INCREMENTAMTOT
        {
            get
            {
                return _INCREMENTAMTOT;
            }
            set
            {
                _INCREMENTAMTOT = value;
            }
        }

        public string FORMULATYPE
        {
            get
            {
                return _FORMULATYPE;
            }
            set
            {
                _FORMULATYPE = value;
            }
        }

        public DateTime HIRED_DATE
        {
            get
            {
                return _HIRED_DATE;
            }
            set
            {
                _HIRED_DATE = value;
            }
        }

        public DateTime PROGRESSION_DATE
        {
            get
            {
                // Dates earlier than 1 Jan 1900 (such as an unset DateTime.MinValue) read back as
                // 1 Jan 1900; that text means the same date whether the culture parses it as
                // day-first or month-first.
                if (_PROGRESSION_DATE < Convert.ToDateTime("01/01/1900")) return Convert.ToDateTime("01/01/1900");
                else return _PROGRESSION_DATE;
            }
            set
            {
                _PROGRESSION_DATE = value;
            }
        }

        public DateTime PAY_EFFECTIVE_DATE
        {
            get
            {
                // Clamped to 1 Jan 1900 in the same way as PROGRESSION_DATE; note that
                // BackPayOTSalary writes the backing field directly, so the clamp applies only on
                // reads.
                if (_PAY_EFFECTIVE_DATE < Convert.ToDateTime("01/01/1900")) return Convert.ToDateTime("01/01/1900");
                else return _PAY_EFFECTIVE_DATE;
            }
            set
            {
                _PAY_EFFECTIVE_DATE = value;
            }
        }

        public string CODE
        {
            get
            {
                return _CODE;
            }
            set
            {
                _CODE = value;
            }
        }

        public double NWKMONTH
        {
            get
            {
                return _NWKMONTH;
            }
            set
            {
                _NWKMONTH = value;
            }
        }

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

        public double NEWSALARY
        {
            get
            {
                return _NEWSALARY;
            }
            set
            {
                _NEWSALARY = value;
            }
        }

        public double DAILYRATE
        {
            get
            {
                return _DAILYRATE;
            }
            set
            {
                _DAILYRATE = value;
            }
        }

        public double EFFECTIVEBASESALARY
        {
            get
            {
                return _EFFECTIVEBASESALARY;
            }
            set
            {
                _EFFECTIVEBASESALARY = value;
            }
        }

        public string DAYRATE_FMLR_CODE
        {
            get
            {
                return _DAYRATE_FMLR_CODE;
            }
            set
            {
                _DAYRATE_FMLR_CODE = value;
            }
        }

        public string NPLRATE_FMLR_CODE
        {
            get
            {
                return _NPLRATE_FMLR_CODE;
            }
            set
            {
                _NPLRATE_FMLR_CODE = value;
            }
        }

        public string PAY_TYPE
        {
            get
            {
                return _PAY_TYPE;
            }
            set
            {
                _PAY_TYPE = value;
            }
        }

        public double DAYWORKPERWEEK
        {
            get
            {
                return _DAYWORKPERWEEK;
            }
            set
            {
                _DAYWORKPERWEEK = value;
            }
        }

        public double WKDAYVALUE
        {
            get
            {
                return _WKDAYVALUE;
            }
            set
            {
                _WKDAYVALUE = value;
            }
        }

        public double NTOTAL_OT
        {
            get
            {
                return _NTOTAL_OT;
            }
            set
            {
                _NTOTAL_OT = value;
            }
        }

        public string DECIMALFORMAT
        {
            get
            {
                return _DECIMALFORMAT;
            }
            set
            {
                _DECIMALFORMAT = value;
            }
        }

        public int DECIMALP
        {
            get
            {
                return _DECIMALP;
            }
            set
            {
                _DECIMALP = value;
            }
        }

        public double LASTMTHSALARY
        {
            get
            {
                return _LASTMTHSALARY;
            }
            set
            {
                _LASTMTHSALARY = value;
            }
        }

        public double BASEPREVIOUSSALARY
        {
            get
            {
                return _BASEPREVIOUSSALARY;
            }
            set
            {
                _BASEPREVIOUSSALARY = value;
            }
        }

        public bool CLEAR_VARIABLE
        {
            get
            {
                return _CLEAR_VARIABLE;
            }
            set
            {
                _CLEAR_VARIABLE = value;
            }
        }

        public bool FLAGON
        {
            get
            {
                return _FLAGON;
            }
            set
            {
                _FLAGON = value;
            }
        }

        public double SDF_MIN
        {
            get
            {
                return _SDF_MIN;
            }
            set
            {
                _SDF_MIN = value;
            }
        }

        public string CLASSIFICATION_CODE
        {
            get
            {
                return _CLASSIFICATION_CODE;
            }
            set
            {
                _CLASSIFICATION_CODE = value;
            }
        }

        public double SERVICE_POINT
        {
            get
            {
                return _SERVICE_POINT;
            }
            set
            {
                _SERVICE_POINT = value;
            }
        }

        public double POINT_AMT
        {
            get
            {
                return _POINT_AMT;
            }
            set
            {
                _POINT_AMT = value;
            }
        }

        public double TOTALALLOWSUBJ_TOOT
        {
            get
            {
                return _TOTALALLOWSUBJ_TOOT;
            }
            set
            {
                _TOTALALLOWSUBJ_TOOT = value;
            }
        }

        public double TOTALSHIFTSUBJ_TOOT
        {
            get
            {
                return _TOTALSHIFTSUBJ_TOOT;
            }
            set
            {
                _TOTALSHIFTSUBJ_TOOT = value;
            }
        }

        public double TOTALRDSUBJ_TOOT
        {
            get
            {
                return _TOTALRDSUBJ_TOOT;
            }
            set
            {
                _TOTALRDSUBJ_TOOT = value;
            }
        }

        public double MSOWAGE
        {
            get
            {
                return _MSOWAGE;
            }
            set
            {
                _MSOWAGE = value;
            }
        }

        public bool ISCPF
        {
            get
            {
                return _ISCPF;
            }
            set
            {
                _ISCPF = value;
            }
        }

        public double CPFWAGE
        {
            get
            {
                return _CPFWAGE;
            }
            set
            {
                _CPFWAGE = value;
            }
        }

        public double CPFORDWAGE
        {
            get
            {
                return _CPFORDWAGE;
            }
            set
            {
                _CPFORDWAGE = value;
            }
        }

        public double CPFAWWAGE
        {
            get
            {
                return _CPFAWWAGE;
            }
            set
            {
                _CPFAWWAGE = value;
            }
        }

        public string COMPANYCODE
        {
            get
            {
                return _COMPANYCODE;
            }
            set
            {
                _COMPANYCODE = value;
            }
        }

        public string PROFILECODE
        {
            get
            {
                return _PROFILECODE;
            }
            set
            {
                _PROFILECODE = value;
            }
        }

        public double BASEOTPREVIOUSSALARY
        {
            get
            {
                return _BASEOTPREVIOUSSALARY;
            }
            set
            {
                _BASEOTPREVIOUSSALARY = value;
            }
        }

        public string ERRMSG
        {
            get
            {
                return _ERRMSG;
            }
            set
            {
                _ERRMSG = value;
            }
        }

        public string FUND_CLASS
        {
            get
            {
                return _FUND_CLASS;
            }
            set
            {
                _FUND_CLASS = value;
            }
        }

        public string COUNTRY
        {
            get
            {
                return _COUNTRY;
            }
            set
            {
                _COUNTRY = value;
            }
        }

        public string TRANS_CURR_CODE
        {
            get
            {
                return _TRANS_CURR_CODE;
            }
            set
            {
                _TRANS_CURR_CODE = value;
            }
        }

        public double NEXRATE_LOCAL
        {
            get
            {
                return _NEXRATE_LOCAL;
            }
            set
            {
                _NEXRATE_LOCAL = value;
            }
        }

        public string F_CURR_CODE
        {
            get
            {
                return _F_CURR_CODE;
            }
            set
            {
                _F_CURR_CODE = value;
            }
        }

        public string CTYPE { get; set; }

        public string USERID { get; set; }

        public string ALENCASH { get; set; }


        /// <summary>
        /// Main entry point: nothing runs unless Com.CheckPayTransaction accepts CTYPE, and Com
        /// must already be assigned.
        /// </summary>
        public void GeneratePayTransaction(string CTYPE)
        {
            if (Com.CheckPayTransaction(CTYPE))
            {
                // Loads the decimal settings into Com first, because the rate rounding in
                // ProcessOvertime and GetOTBackpay reads DECIMALP.
                Com.GetDecimal("O");
                TablePayTRXAllowance = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
                TablePayTrxOT = new _P_DTRXOT(CONNECTIONS, TRANSACTIONS);
                DECIMALFORMAT = Com.DECIMALFORMAT;
                DECIMALP = Com.DECIMALP;

                if (Com.CheckPayTransaction(CTYPE))
                {
                    _CALOTSTARTPERIODDATE = System.DateTime.Now;
                    // Back pay is computed only for the M and E cycles, and only when RELOADBASIC
                    // is set or the employee is daily-rated; monthly staff without RELOADBASIC get
                    // overtime only.
                    if (CYCLE == "M" || CYCLE == "E")
                    {
                        if (RELOADBASIC) CalPreOT(CTYPE);
                        else if (ISDAILYRATESTAFF) CalPreOT(CTYPE);
                    }

                    _CALOTENDPERIODDATE = System.DateTime.Now;

                    _OTSTARTPERIODDATE = System.DateTime.Now;
                    // Runs after CalPreOT so the back-pay steps have already used the shared
                    // wrappers; ProcessOvertime then creates or updates one overtime row per
                    // COMPANYOTTABLE entry.
                    ProcessOvertime();
                    _OTENDPERIODDATE = System.DateTime.Now;
                }

                // Dropping the wrappers means any later call to CalPreOT or the hours-cap methods
                // builds new ones, while ComputeGuaranteeOTAmtEmployee needs TablePayTRXAllowance
                // to have been created by one of those calls.
                TablePayTRXAllowance = null;
                TablePayTrxOT = null;
            }
        }

        /// <summary>
        /// Public so it can run outside GeneratePayTransaction; it creates the wrappers and decimal
        /// settings when they are missing, then saves back pay as allowances and may deduct NPL
        /// leave at the old rate.
        /// </summary>
        public void CalPreOT(string CTYPE)
        {
            if (TablePayTRXAllowance == null || TablePayTRXAllowance.CONNECTIONS == null)
            {
                TablePayTRXAllowance = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
                Com.GetDecimal("O");
                DECIMALFORMAT = Com.DECIMALFORMAT;
                DECIMALP = Com.DECIMALP;
            }
            if (TablePayTrxOT == null || TablePayTrxOT.CONNECTIONS == null)
                TablePayTrxOT = new _P_DTRXOT(CONNECTIONS, TRANSACTIONS);

            ALLOWANCE Allowance = new ALLOWANCE(CONNECTIONS, TRANSACTIONS);

            // Both totals are cleared before BackPayOTSalary because DoCheckInc and
            // ComputeBACKOWAW only add to them.
            INCAMOUNT_O = 0;
            INCAMOUNT_N = 0;
            BackPayOTSalary();

            // For Singapore, both the BACK and BACKNCPF allowance codes must exist for the year in
            // the first four characters of PERIOD; if either is missing, this throws before
            // anything is saved.
            if (COUNTRY == "SINGAPORE")
            {
                if (Allowance.LoadByKey("BACK", (PERIOD.Substring(0, 4))))
                {
                    Allowance.Rewind();
                    string S = Allowance.IS_FUND;
                    Allowance.ClearDataSet();

                    if (Allowance.LoadByKey("BACKNCPF", (PERIOD.Substring(0, 4))))
                    {
                        Allowance.Rewind();
                        string Y = Allowance.IS_FUND;
                        Allowance.ClearDataSet();

                        // When both codes carry the same IS_FUND value, splitting is pointless, so
                        // the excess is folded into BACK; e.g. O 300 and N 200 become BACK 500 and
                        // no BACKNCPF row.
                        if (S == Y)
                        {
                            INCAMOUNT_O += INCAMOUNT_N;
                            INCAMOUNT_N = 0;
                        }
                    }
                    else
                    {
                        throw new Exception("Unable to load BACKNCPF allowance code for year " + PERIOD.Substring(0, 4));
                    }
                }
                else
                {
                    throw new Exception("Unable to load BACK allowance code for year " + PERIOD.Substring(0, 4));
                }

                // Zero amounts are not written, so an existing BACK or BACKNCPF row from an
                // earlier run is left as it was.
                if (INCAMOUNT_O != 0)
                {
                    UpdateAllow("BACK", INCAMOUNT_O, "");
                    IsBackPay = true;
                }
                if (INCAMOUNT_N != 0)
                    UpdateAllow("BACKNCPF", INCAMOUNT_N, "");

            }

            // Indonesia and Malaysia keep only the BACK code; all back pay goes there, since
            // ComputeBACKOWAW never splits outside Singapore.
            if (COUNTRY == "INDONESIA" || COUNTRY == "MALAYSIA")
            {
                if (Allowance.LoadByKey("BACK", (PERIOD.Substring(0, 4))))
                {
                    Allowance.ClearDataSet();

                    if (INCAMOUNT_O != 0)
                        UpdateAllow("BACK", INCAMOUNT_O, "");
                }
                else
                {
                    throw new Exception("Unable to load BACK allowance code for year " + PERIOD.Substring(0, 4));
                }

            }

            // OTPAY was built up with rounding per factor, and it is rounded again to 2 places
            // before the nonzero test and the BAOT save.
            OTPAY = lib.FltRound(OTPAY, 2);

            if (OTPAY != 0)
            {
                if (Allowance.LoadByKey("BAOT", (PERIOD.Substring(0, 4))))
                    UpdateAllow("BAOT", OTPAY, "");
                else
                    throw new Exception("Unable to load BAOT allowance code for year " + PERIOD.Substring(0, 4));

            }

            // The NPL deduction at the old salary runs only when leave is linked, and one
            // particular CUSTOMIZE_COMPANY code skips it entirely.
            if (LINK_LEAVE == "T")
            {
                if (Com.CUSTOMIZE_COMPANY == "HIP") return;
                //NPL Deduction Referring on Increment
                //This method to deduct npl base on current year salary instead of refering next year periods when there is not gotten any records.
                DeductNPL_BYINCREMENT();
            }
        }

        /// <summary>
        /// Check OT Flag
        /// </summary>
        protected void CheckOTFlag()
        {
            // FLAGON true makes overtime use the current BASESALARY (status "C" path); false uses
            // LASTMTHSALARY. It turns on when the latest overtime-flag change has a pay-effective
            // date more than 2 months, by lib.MonthDateDiff, from the period start.
            FLAGON = false;
            int DateDif;
            _EMP_PROS Emp_prosOt = new _EMP_PROS(CONNECTIONS, TRANSACTIONS);
            if (Emp_prosOt.FindNearestOTFlag(EMPCODE, PERIODSTARTDATE, PERIODENDDATE))
            {
                // The found record must belong to this employee; if it does not, FLAGON stays
                // false.
                if (EMPCODE == Emp_prosOt.EMP_NO.ToString().Trim())
                {
                    DateDif = lib.MonthDateDiff(Emp_prosOt.PAY_EFFECTIVE_DATE, PERIODSTARTDATE);

                    if (DateDif > 2)
                        FLAGON = true;
                }
            }
            else
            {
                // When no flag record is found, a pay-effective date after the period end also
                // turns the flag on; these fields come from a wrapper that did not find a match.
                if (Emp_prosOt.PAY_EFFECTIVE_DATE > PERIODENDDATE)
                    FLAGON = true;
                else
                {
                    DateDif = lib.MonthDateDiff(Emp_prosOt.PAY_EFFECTIVE_DATE, PERIODSTARTDATE);
                    if (DateDif > 2)
                        FLAGON = true;
                }
            }
        }

        /// <summary>
        /// Process OverTime
        /// </summary>
        protected void ProcessOvertime()
        {
            // Prices every overtime type in COMPANYOTTABLE for this employee and period, upserts
            // its transaction row and adds the saved amount to the statutory wage totals;
            // CheckOTFlag must run first because the rate choice reads FLAGON.
            Dictionary<string, double> dict = new Dictionary<string, double>();
            CheckOTFlag();

            SM = new SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);
            NTOTAL_OT = 0;

            // Rows are handled in table order, and that order decides which rows see
            // OT_10_TORMENEX already set.
            for (int i = 0; i < _COMPANYOTTABLE.Rows.Count; i++)
            {
                // A blank SDF_MIN means no minimum rate; a non-numeric value stops the whole run
                // with a wrapped exception.
                if (_COMPANYOTTABLE.Rows[i]["SDF_MIN"] != null && _COMPANYOTTABLE.Rows[i]["SDF_MIN"].ToString() != "")
                {
                    try
                    {
                        SDF_MIN = Convert.ToDouble(_COMPANYOTTABLE.Rows[i]["SDF_MIN"]);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("PPARA_OT.SDF_MIN variable data error. Overtime.cs(ln:1228). " + ex.Message);
                    }
                }
                else
                    SDF_MIN = 0;

                // Local rate that hides the NRATE field; it starts as the configured factor and is
                // later replaced by the final rounded rate.
                double NRATE;
                if (_COMPANYOTTABLE.Rows[i]["OT_RATE"] != null && _COMPANYOTTABLE.Rows[i]["OT_RATE"].ToString() != "")
                {
                    try
                    {
                        NRATE = Convert.ToDouble(_COMPANYOTTABLE.Rows[i]["OT_RATE"].ToString());
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("PPARA_OT.OT_RATE variable data error. Overtime.cs(ln:1243). " + ex.Message);
                    }
                }
                else
                    NRATE = 0.0;

                int nOTType;
                if (_COMPANYOTTABLE.Rows[i]["OTTYPE"] != null && _COMPANYOTTABLE.Rows[i]["OTTYPE"].ToString() != "")
                {
                    try
                    {
                        nOTType = Convert.ToInt32(_COMPANYOTTABLE.Rows[i]["OTTYPE"]);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("PPARA_OT.OTTYPE variable data error. Overtime.cs(ln:1258). " + ex.Message);
                    }
                }
                else
                    nOTType = 0;

                // Gives the last-month salary component a default on the first row, so later rows
                // see the same value.
                if (SalaryComponent_L == 0)
                    SalaryComponent_L = SalaryComponent;

                // Only types with a positive configured factor are priced; types with 0 or blank
                // only zero out a transaction row that already exists.
                if (NRATE > 0)
                {
                    // A new row starts at 0 hours; an existing row keeps its FREQUENCY (the hours
                    // already entered), ID and keys, so rerunning only reprices it.
                    if (!TablePayTrxOT.LoadByKey(PERIOD, CYCLE, EMPCODE, nOTType, TRIAL_RAN))
                    {
                        TablePayTrxOT.AddNew();
                        TablePayTrxOT.EMPCODE = EMPCODE;
                        TablePayTrxOT.PERIOD = PERIOD;
                        TablePayTrxOT.CYCLE = CYCLE;
                        TablePayTrxOT.FREQUENCY = 0;
                    }
                    else
                    {
                        TablePayTrxOT.EMPCODE = TablePayTrxOT.EMPCODE;
                        TablePayTrxOT.PERIOD = TablePayTrxOT.PERIOD;
                        TablePayTrxOT.CYCLE = TablePayTrxOT.CYCLE;

                        TablePayTrxOT.FREQUENCY = TablePayTrxOT.FREQUENCY;

                        TablePayTrxOT.ID = TablePayTrxOT.ID;
                    }

                    // OT_DESC serves as both the description and the paycode, so the paycode that
                    // script lookups and the amount dictionary use is the trimmed description.
                    OT_DESCR = _COMPANYOTTABLE.Rows[i]["OT_DESC"].ToString().Trim();
                    OT_PAYCODE = _COMPANYOTTABLE.Rows[i]["OT_DESC"].ToString().Trim();
                    FACTOR = NRATE; OT_NO = nOTType;
                    if (_COMPANYOTTABLE.Rows[i]["OT_STATUS"] != null && _COMPANYOTTABLE.Rows[i]["OT_STATUS"].ToString() != "")
                        OT_TYPE = _COMPANYOTTABLE.Rows[i]["OT_STATUS"].ToString().Trim();
                    else
                        OT_TYPE = "";

                    TablePayTrxOT.PAYCODE = OT_PAYCODE;
                    TablePayTrxOT.DESCR = OT_DESCR;
                    TablePayTrxOT.FACTOR = NRATE;
                    TablePayTrxOT.OT_TYPE = OT_TYPE;
                    TablePayTrxOT.NO = nOTType;

                    // The exchange rate is 1 when either currency code is blank or when they
                    // match, and NEXRATE_LOCAL otherwise; it is used only to work out FAMOUNT_EE
                    // and is then forced back to 1.
                    if (FCURR_CODE.Trim() != string.Empty && LOCAL_CURR_CODE.Trim() != string.Empty)
                    {
                        //In some cases, FCURR_CODE is empty while LOCAL_CURR_CODE is filled.
                        //And its local currency.
                        if (string.IsNullOrEmpty(FCURR_CODE))
                            TablePayTrxOT.EXCHANGE_RATE = 1;
                        //...but actually need to check actual local currency code.
                        else if (LOCAL_CURR_CODE.Trim() == FCURR_CODE.Trim())
                            TablePayTrxOT.EXCHANGE_RATE = 1;
                        else
                            TablePayTrxOT.EXCHANGE_RATE = NEXRATE_LOCAL;
                    }
                    else
                    {
                        TablePayTrxOT.EXCHANGE_RATE = 1;
                    }

                    // Rate source, by priority: status "C" uses current basic; CS_CODE1 "R" uses
                    // last month's salary; "T" reuses the previous period's rate if GetPreviousOT
                    // finds one; otherwise FLAGON picks current or last month. Each result is
                    // rounded to Com.DECIMALP.
                    if (_COMPANYOTTABLE.Rows[i]["OT_STATUS"].ToString().Trim() == "C")
                        TablePayTrxOT.RATE = lib.FltRound(GetOTRateServ(BASESALARY + SalaryComponent, "C"), Com.DECIMALP);
                    //Pre Month OT
                    else if (CS_CODE1 == "R")
                        TablePayTrxOT.RATE = lib.FltRound(GetOTRateServ(LASTMTHSALARY + SalaryComponent, ""), Com.DECIMALP);
                    //'T' Customize_OT Compute
                    else if (CS_CODE1 == "T")
                    {
                        // GetPreviousOT may itself turn FLAGON on before returning false, and the
                        // else-if below then sees the new value for this same row.
                        if (GetPreviousOT())
                        {
                            //Rate is assigned in GetPreviousOT()
                        }
                        else if (FLAGON)
                            TablePayTrxOT.RATE = lib.FltRound(GetOTRateServ(BASESALARY + SalaryComponent, "C"), Com.DECIMALP);
                        else
                            TablePayTrxOT.RATE = lib.FltRound(GetOTRateServ(LASTMTHSALARY + SalaryComponent_L, ""), Com.DECIMALP);
                    }
                    //Current Month OT
                    else if (FLAGON)
                        TablePayTrxOT.RATE = lib.FltRound(GetOTRateServ(BASESALARY + SalaryComponent, "C"), Com.DECIMALP);
                    else
                        TablePayTrxOT.RATE = lib.FltRound(GetOTRateServ(LASTMTHSALARY + SalaryComponent_L, ""), Com.DECIMALP);

                    // From here on NRATE holds the final rounded hourly rate, not the factor.
                    NRATE = TablePayTrxOT.RATE;

                    // Under TORMENEX the rate of the factor-1 type is stored and reused for the
                    // higher factors. This only works if the factor-1 row comes before them in
                    // COMPANYOTTABLE.
                    if (_TORMENEX_ENABLED && TablePayTrxOT.FACTOR == 1)
                        OT_10_TORMENEX = NRATE;

             
                    // With CLEAR_VARIABLE set, hours become 0, so the computed amount is 0 unless
                    // a script value replaces it.
                    if (CLEAR_VARIABLE) TablePayTrxOT.FREQUENCY = 0;  // Clear variables        

                    // The script formula is evaluated once for the test and again for the value;
                    // only a nonzero result overrides.
                    if (_SCRIPT_RUN && SM.GetValueFromFormulaCode(TablePayTrxOT.PAYCODE, EMPCODE, PERIOD, CYCLE) != 0)
                        TablePayTrxOT.AMT_EE = SM.GetValueFromFormulaCode(TablePayTrxOT.PAYCODE, EMPCODE, PERIOD, CYCLE);
                    else
                    {
                        // Plain path example: 4 hours at rate 15.50 gives 62.00; for factor-1 rows
                        // under _TORMENEX_ENABLED the same hours × own-rate rule applies.
                        double BasicOT = 0;
                        if (_TORMENEX_ENABLED && TablePayTrxOT.FACTOR > 1)
                        {
                            // Example: 4 hours × factor 1.5 × TORMENEX base rate 20.00 gives
                            // 120.00. This branch ignores this type's own RATE.
                            BasicOT = TablePayTrxOT.FREQUENCY * TablePayTrxOT.FACTOR * OT_10_TORMENEX;
                            TablePayTrxOT.AMT_EE = BasicOT;
                        }
                        else if (_TORMENEX_ENABLED)
                        {
                            BasicOT = TablePayTrxOT.FREQUENCY * TablePayTrxOT.RATE;
                            TablePayTrxOT.AMT_EE = BasicOT;
                        }
                        else
                        {
                            //Why add this properties? For Customize Dutch Payroll purpose, Dutch OT rate is compute via formula.
                            if (bIsComputeAmount)
                                TablePayTrxOT.AMT_EE = TablePayTrxOT.FREQUENCY * TablePayTrxOT.RATE;
                            else
                                TablePayTrxOT.AMT_EE = TablePayTrxOT.AMT_EE;
                        }
                    }

                    // Organisation fields and the trial flag always take this run's values, even
                    // on an existing row.
                    TablePayTrxOT.COMPANY = _COMPANYCODE;
                    TablePayTrxOT.DEPARTMENT = _DEPARTMENT;
                    TablePayTrxOT.CATEGORY = _CATEGORY;
                    TablePayTrxOT.COSTCENTER = _COSTCENTER;
                    TablePayTrxOT.FCURR_CODE = _FCURR_CODE;
                    TablePayTrxOT.BATCH_GROUP = _BATCH_GROUP;
                    if (TRIAL_RUN) TablePayTrxOT.TRIAL_RUN = "T"; else TablePayTrxOT.TRIAL_RUN = "F";
                    TablePayTrxOT.CPFREFERENCE = _EMPLOYER_CPF_REF;

                    // Without RELOADBASIC an existing row keeps its own FCURR_CODE, which the
                    // wrapper already holds from the load.
                    if (!RELOADBASIC)
                    {
                        TablePayTrxOT.FCURR_CODE = TablePayTrxOT.FCURR_CODE;
                    }
                    else
                    {
                        TablePayTrxOT.FCURR_CODE = FCURR_CODE;
                    }

                    // If local and employee currencies differ, FAMOUNT_EE is the amount and
                    // CV_AMT_EE converts it, e.g. 100 × 0.74 = 74; otherwise the exchange rate set
                    // above is 1, so both equal AMT_EE.
                    if (LOCAL_CURR_CODE.Trim() != FCURR_CODE.Trim())
                    {
                        TablePayTrxOT.FAMOUNT_EE = TablePayTrxOT.AMT_EE;
                        TablePayTrxOT.CV_AMT_EE = TablePayTrxOT.AMT_EE * NEXRATE_LOCAL;
                    }
                    else
                    {
                        TablePayTrxOT.FAMOUNT_EE = TablePayTrxOT.AMT_EE * TablePayTrxOT.EXCHANGE_RATE;
                        TablePayTrxOT.CV_AMT_EE = TablePayTrxOT.AMT_EE;
                    }

                    // Outside multi-currency mode, foreign and converted amounts are always stored
                    // as 0.
                    if (IS_MULTI_CURRENCY != "MULTI")
                    {
                        TablePayTrxOT.FAMOUNT_EE = 0;
                        TablePayTrxOT.CV_AMT_EE = 0;
                    }

                    TablePayTrxOT.SCURR_CODE = FCURR_CODE;
                    TablePayTrxOT.EXCHANGE_RATE = 1;

                    // Entries whose OTType matches this row's type number receive the final rate,
                    // whether or not any hours were worked.
                    if (otAlwList != null && otAlwList.Count > 0)
                    {
                        for (int l = 0; l < otAlwList.Count; l++)
                        {
                            if (otAlwList[l].OTType == OT_NO) otAlwList[l].OTRate = NRATE;
                        }
                    }

                    lib = new Library();
                    // Indonesia rounds to whole units, half away from zero (12345.5 becomes
                    // 12346); all other countries pass amounts through lib.FltRound at 2 places.
                    if (COUNTRY == "INDONESIA")
                    {
                        TablePayTrxOT.AMT_EE = Math.Round(TablePayTrxOT.AMT_EE, 0, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        TablePayTrxOT.AMT_EE = lib.FltRound(lib.FltRound(TablePayTrxOT.AMT_EE, 2), 2);
                        TablePayTrxOT.FAMOUNT_EE = lib.FltRound(lib.FltRound(TablePayTrxOT.FAMOUNT_EE, 2), 2);
                        TablePayTrxOT.CV_AMT_EE = lib.FltRound(lib.FltRound(TablePayTrxOT.CV_AMT_EE, 2), 2);
                    }

                    // The key is the trimmed upper-case paycode, so two priced rows with positive
                    // amounts and the same description make Dictionary.Add throw
                    // ArgumentException.
                    if (TablePayTrxOT.AMT_EE > 0)
                    {
                        dict.Add(TablePayTrxOT.PAYCODE.Trim().ToUpper(), TablePayTrxOT.AMT_EE);
                    }

                    // Saved before the wage totals are updated, so the totals use the rounded
                    // amount that was stored.
                    TablePayTrxOT.Save(5);

                    // Statutory wage totals only grow when ISCPF is set; the Singapore OT_CPF
                    // totals further down are updated regardless of ISCPF.
                    if (ISCPF)
                    {
                        // Malaysia: each flag on the overtime type routes the amount into its own
                        // wage total; one amount can count toward several totals.
                        if (COUNTRY == "MALAYSIA")
                        {
                            if (_COMPANYOTTABLE.Rows[i]["IS_SDF"].ToString().Trim() == "T")
                                HRD_WAGE += TablePayTrxOT.AMT_EE;
                            // A PCB-flagged type counts as regular PCB wage unless IS_PCB_FREQ is
                            // "T", in which case the block below treats it as bonus wage instead.
                            if (_COMPANYOTTABLE.Rows[i]["IS_PCB"].ToString().Trim() == "T" && _COMPANYOTTABLE.Rows[i]["IS_PCB_FREQ"].ToString().Trim() != "T")
                                PCB_WAGE += TablePayTrxOT.AMT_EE;

                            // Bonus treatment needs both IS_PCB_FREQ and IS_PCB to be "T"; it also
                            // feeds the bonus EPF wage when IS_FUND is "T", and the voluntary
                            // bonus wage when IS_VOLUNTARY is also "T".
                            if (_COMPANYOTTABLE.Rows[i]["IS_PCB_FREQ"].ToString().Trim() != "")
                            {
                                if (COMPANYOTTABLE.Rows[i]["IS_PCB_FREQ"].ToString().Trim() == "T" && _COMPANYOTTABLE.Rows[i]["IS_PCB"].ToString().Trim() == "T")
                                {
                                    BONUS_PCB_WAGE += TablePayTrxOT.AMT_EE;
                                    if (_COMPANYOTTABLE.Rows[i]["IS_FUND"].ToString().Trim() == "T")
                                    {
                                        BONUS_EPF_WAGE += TablePayTrxOT.AMT_EE;
                                        if (_COMPANYOTTABLE.Rows[i]["IS_VOLUNTARY"].ToString().Trim() == "T")
                                            BONUS_EPFVOL_WAGE += TablePayTrxOT.AMT_EE;
                                    }
                                }

                            }

                            // EPF wage and ordinary EPF wage both take the amount; this is
                            // separate from, and in addition to, the bonus EPF path above.
                            if (_COMPANYOTTABLE.Rows[i]["IS_FUND"].ToString().Trim() == "T")
                            {
                                EPF_WAGE += TablePayTrxOT.AMT_EE;
                                EPFORD_WAGE += TablePayTrxOT.AMT_EE;
                            }
                            if (_COMPANYOTTABLE.Rows[i]["IS_SOCSO"].ToString().Trim() == "T")
                                SOCSO_WAGE += TablePayTrxOT.AMT_EE;
                            if (_COMPANYOTTABLE.Rows[i]["IS_EIS"].ToString().Trim() == "T")
                                EIS_WAGE += TablePayTrxOT.AMT_EE;


                        }
                        else
                        {
                            // Other countries: IS_FUND "O" counts as ordinary CPF wage and "A" as
                            // additional wage, with matching foreign-currency copies; "MSO" counts
                            // the amount only when IS_SOCSO is "T" and FUND_CLASS is not "A".
                            NTOTAL_OT += TablePayTrxOT.AMT_EE;
                            if (_COMPANYOTTABLE.Rows[i]["IS_SOCSO"].ToString().Trim() == "T" && FUND_CLASS != "A")
                                MSOWAGE += TablePayTrxOT.AMT_EE;

                            if (_COMPANYOTTABLE.Rows[i]["IS_FUND"].ToString().Trim() == "O")
                            {
                                CPFWAGE += TablePayTrxOT.AMT_EE;
                                CPFORDWAGE += TablePayTrxOT.AMT_EE;

                                FCPFWAGE += TablePayTrxOT.AMT_EE;
                                FCPFOWWAGE += TablePayTrxOT.AMT_EE;
                            }
                            else if (_COMPANYOTTABLE.Rows[i]["IS_FUND"].ToString().Trim() == "A")
                            {
                                CPFWAGE += TablePayTrxOT.AMT_EE;
                                CPFAWWAGE += TablePayTrxOT.AMT_EE;

                                FCPFWAGE += TablePayTrxOT.AMT_EE;
                                FCPFAWWAGE += TablePayTrxOT.AMT_EE;
                            }
                        }
                    }


                    // Overtime-only CPF totals for Singapore, split by the same "O"/"A" rule; they
                    // are kept apart from CPFWAGE so callers can see the overtime share.
                    if (COUNTRY == "SINGAPORE")
                    {
                        if (_COMPANYOTTABLE.Rows[i]["IS_FUND"].ToString().Trim() == "O")
                        {
                            OT_CPFWAGE += TablePayTrxOT.AMT_EE;
                            OT_CPFORDWAGE += TablePayTrxOT.AMT_EE;

                            OT_FCPFWAGE += TablePayTrxOT.AMT_EE;
                            OT_FCPFOWWAGE += TablePayTrxOT.AMT_EE;
                        }
                        else if (_COMPANYOTTABLE.Rows[i]["IS_FUND"].ToString().Trim() == "A")
                        {
                            OT_CPFWAGE += TablePayTrxOT.AMT_EE;
                            OT_CPFAWWAGE += TablePayTrxOT.AMT_EE;

                            OT_FCPFWAGE += TablePayTrxOT.AMT_EE;
                            OT_FCPFAWWAGE += TablePayTrxOT.AMT_EE;
                        }
                    }
                }
                else
                {
                    // Zero-rate type: an existing row is kept but repriced to rate 0 and amount 0
                    // (or the script value). No matching row means nothing is written.
                    if (TablePayTrxOT.LoadByKey(PERIOD, CYCLE, EMPCODE, nOTType.ToString(), TRIAL_RAN))
                    {
                        if (_SCRIPT_RUN && SM.GetValueFromFormulaCode(TablePayTrxOT.PAYCODE, EMPCODE, PERIOD, CYCLE) != 0)
                            TablePayTrxOT.AMT_EE = SM.GetValueFromFormulaCode(TablePayTrxOT.PAYCODE, EMPCODE, PERIOD, CYCLE);
                        else
                            TablePayTrxOT.AMT_EE = 0;

                        TablePayTrxOT.RATE = 0;
                        TablePayTrxOT.PERIOD = TablePayTrxOT.PERIOD;
                        TablePayTrxOT.CYCLE = TablePayTrxOT.CYCLE;
                        TablePayTrxOT.EMPCODE = TablePayTrxOT.EMPCODE;
                        TablePayTrxOT.OT_TYPE = _COMPANYOTTABLE.Rows[i]["OT_STATUS"].ToString().Trim();
                        TablePayTrxOT.DESCR = TablePayTrxOT.DESCR;

                        if (FCURR_CODE.Trim() != string.Empty && LOCAL_CURR_CODE.Trim() != string.Empty)
                        {
                            //In some cases, FCURR_CODE is empty while LOCAL_CURR_CODE is filled.
                            //And its local currency.
                            if (string.IsNullOrEmpty(FCURR_CODE))
                                TablePayTrxOT.EXCHANGE_RATE = 1;
                            //If local currency is same as foreign currency code, exchange rate should be 1
                            else if (LOCAL_CURR_CODE.Trim() == FCURR_CODE.Trim())
                                TablePayTrxOT.EXCHANGE_RATE = 1;
                            else
                                TablePayTrxOT.EXCHANGE_RATE = NEXRATE_LOCAL;
                        }
                        else
                        {
                            TablePayTrxOT.EXCHANGE_RATE = 1;
                        }

                        // The factor is read again here, so a blank or non-numeric OT_RATE on a
                        // type that already has a row throws this wrapped exception.
                        try
                        {
                            TablePayTrxOT.FACTOR = Convert.ToDouble(_COMPANYOTTABLE.Rows[i]["OT_RATE"].ToString().Trim());
                        }
                        catch (Exception ex)
                        {
                            throw new Exception("PPARA_OT.OT_RATE variable data error. Overtime.cs(ln:1405). " + ex.Message);
                        }

                        TablePayTrxOT.FREQUENCY = TablePayTrxOT.FREQUENCY;
                        TablePayTrxOT.NO = TablePayTrxOT.NO;
                        TablePayTrxOT.PAYCODE = TablePayTrxOT.PAYCODE;
                        TablePayTrxOT.COMPANY = _COMPANYCODE;
                        TablePayTrxOT.DEPARTMENT = _DEPARTMENT;
                        TablePayTrxOT.CATEGORY = _CATEGORY;
                        TablePayTrxOT.COSTCENTER = _COSTCENTER;
                        TablePayTrxOT.FCURR_CODE = _FCURR_CODE;
                        TablePayTrxOT.ID = TablePayTrxOT.ID;
                        TablePayTrxOT.BATCH_GROUP = _BATCH_GROUP;
                        if (TRIAL_RUN) TablePayTrxOT.TRIAL_RUN = "T"; else TablePayTrxOT.TRIAL_RUN = "F";
                        TablePayTrxOT.CPFREFERENCE = _EMPLOYER_CPF_REF;

                        // Currency stamping, conversion, rounding and dictionary rules are the
                        // same as for priced rows above.
                        if (!RELOADBASIC)
                        {
                            TablePayTrxOT.FCURR_CODE = TablePayTrxOT.FCURR_CODE;
                        }
                        else
                        {
                            TablePayTrxOT.FCURR_CODE = FCURR_CODE;
                        }

                        TablePayTrxOT.SCURR_CODE = LOCAL_CURR_CODE;
                        if (LOCAL_CURR_CODE.Trim() != FCURR_CODE.Trim())
                        {
                            TablePayTrxOT.FAMOUNT_EE = TablePayTrxOT.AMT_EE;
                            TablePayTrxOT.CV_AMT_EE = TablePayTrxOT.AMT_EE * NEXRATE_LOCAL;
                        }
                        else
                        {
                            TablePayTrxOT.FAMOUNT_EE = TablePayTrxOT.AMT_EE * TablePayTrxOT.EXCHANGE_RATE;
                            TablePayTrxOT.CV_AMT_EE = TablePayTrxOT.AMT_EE;
                        }

                        if (IS_MULTI_CURRENCY != "MULTI")
                        {
                            TablePayTrxOT.FAMOUNT_EE = 0;
                            TablePayTrxOT.CV_AMT_EE = 0;
                        }

                        TablePayTrxOT.SCURR_CODE = FCURR_CODE;
                        TablePayTrxOT.EXCHANGE_RATE = 1;

                        lib = new Library();
                        if (COUNTRY == "INDONESIA")
                        {
                            TablePayTrxOT.AMT_EE = Math.Round(TablePayTrxOT.AMT_EE, 0, MidpointRounding.AwayFromZero);
                        }
                        else
                        {
                            TablePayTrxOT.AMT_EE = lib.FltRound(lib.FltRound(TablePayTrxOT.AMT_EE, 2), 2);
                            TablePayTrxOT.FAMOUNT_EE = lib.FltRound(lib.FltRound(TablePayTrxOT.FAMOUNT_EE, 2), 2);
                            TablePayTrxOT.CV_AMT_EE = lib.FltRound(lib.FltRound(TablePayTrxOT.CV_AMT_EE, 2), 2);
                        }

                        if (TablePayTrxOT.AMT_EE > 0)
                        {
                            dict.Add(TablePayTrxOT.PAYCODE.Trim().ToUpper(), TablePayTrxOT.AMT_EE);
                        }

                        // Zeroed rows are saved but not added to any wage total.
                        TablePayTrxOT.Save(5);
                    }
                }

                // Cleared after every row so the next LoadByKey or AddNew starts from an empty
                // wrapper.
                TablePayTrxOT.ClearDataSet();
            }

            SM = null;   
        }

        /// <summary>
        /// Process Back Pay on Old Salary
        /// </summary>
        public void BackPayOTSalary()
        {
            // Works out back pay for salary changes whose pay-effective date falls in this period:
            // it loops over the progression records, builds INCREMENT, INCREMENTOT and PAY, and
            // for E/M cycles turns past overtime hours into OTPAY.
            PAY = 0;
            OTPAY = 0;
            INCREMENT = 0;
            INCREMENTOT = 0;

            _EMP_PROS Emp_prosOt = new _EMP_PROS(CONNECTIONS, TRANSACTIONS);
            // Loads progression records near the period end; each record also sets the shared
            // SALTYPE, PERCENTAMT, NEWSALARY and date fields that DoCheckInc and GetIncrementAmt
            // read later.
            Emp_prosOt.LoadNearestFilterPayEffective(EMPCODE, PERIODENDDATE);

            for (int i = 0; i < Emp_prosOt.RowCount; i++)
            {
                SALTYPE = Emp_prosOt.SALTYPE.Trim();
                PERCENTAMT = Emp_prosOt.PERCENTAMT;
                INCREMENTAMT = Emp_prosOt.INCREMENT_AMT;
                INCREMENTAMTOT = Emp_prosOt.INCREMENT_AMT;
                NEWSALARY = Emp_prosOt.NEW_SALARY;
                // Rebuilds the dates from year, month and day to drop the time part.
                _PROGRESSION_DATE = DateTime.Parse(Emp_prosOt.PROGRESSION_DATE.Year.ToString() + "-" + Emp_prosOt.PROGRESSION_DATE.Month.ToString().PadLeft(2, '0') + "-" + Emp_prosOt.PROGRESSION_DATE.Day.ToString().PadLeft(2, '0')); //keep only date
                _PAY_EFFECTIVE_DATE = DateTime.Parse(Emp_prosOt.PAY_EFFECTIVE_DATE.Year.ToString() + "-" + Emp_prosOt.PAY_EFFECTIVE_DATE.Month.ToString().PadLeft(2, '0') + "-" + Emp_prosOt.PAY_EFFECTIVE_DATE.Day.ToString().PadLeft(2, '0')); //keep only date
                _CODE = Emp_prosOt.CODE.ToString().Trim();

                // GetStartEndPeriod also fills the period fields and the EF/PAY year and month
                // that GetBackPeriod loops over; false means there is no span to back-pay.
                if (!GetStartEndPeriod(Emp_prosOt.CAREERID))
                {
                    Emp_prosOt.MoveNext();
                    continue;
                }

                // Only changes whose pay-effective date lies inside this period are paid now;
                // earlier or later ones are skipped.
                if (lib.ResetDateTime(Emp_prosOt.PAY_EFFECTIVE_DATE) < lib.ResetDateTime(PERIODSTARTDATE))
                {
                    Emp_prosOt.MoveNext();
                    continue;
                }

                if (lib.ResetDateTime(Emp_prosOt.PAY_EFFECTIVE_DATE) > lib.ResetDateTime(PERIODENDDATE))
                {
                    Emp_prosOt.MoveNext();
                    continue;
                }

                // Semi-monthly split: the M cycle takes changes effective on or before the mid
                // date, and the E cycle for semi-monthly staff takes only those after it.
                if (CYCLE == "M" && lib.ResetDateTime(Emp_prosOt.PAY_EFFECTIVE_DATE) > lib.ResetDateTime(PERIODMIDDATE))
                {
                    Emp_prosOt.MoveNext();
                    continue;
                }

                if (CYCLE == "E" && ISSEMIMONTHLYSTAFF)
                {
                    if (lib.ResetDateTime(Emp_prosOt.PAY_EFFECTIVE_DATE) <= lib.ResetDateTime(PERIODMIDDATE))
                    {
                        Emp_prosOt.MoveNext();
                        continue;
                    }
                }


                // A change whose progression and pay-effective dates both fall in this period has
                // no earlier months to back-pay, so it is skipped.
                if (Emp_prosOt.PROGRESSION_DATE >= lib.ResetDateTime(PERIODSTARTDATE) &&
                           Emp_prosOt.PROGRESSION_DATE <= lib.ResetDateTime(PERIODENDDATE) &&
                            (Emp_prosOt.PAY_EFFECTIVE_DATE >= lib.ResetDateTime(PERIODSTARTDATE) &&
                             Emp_prosOt.PAY_EFFECTIVE_DATE <= lib.ResetDateTime(PERIODENDDATE)))
                {

                    Emp_prosOt.MoveNext();
                    continue;
                } //this is for today changes 

                // A joiner or rehire record with a backdated start and no increment is treated as
                // if the whole basic were the increment, times 12 for yearly salary types because
                // GetIncrementAmt divides by 12; e.g. 3000 becomes 36000, giving 3000 per month at
                // 100%.
                if ((_CODE == "FJOIN" || _CODE == "REJOIN" || _CODE == "REJOINED" || _CODE == "REHIRED" || _CODE == "REHIRE" || _CODE == "FSTART") &&
                            (_PROGRESSION_DATE < PERIODSTARTDATE && _PAY_EFFECTIVE_DATE >= PERIODSTARTDATE) &&
                            (INCREMENTAMT == 0))
                {
                    int Convertor = 1;
                    if (SALTYPE == "Y")
                        Convertor = 12;
                    INCREMENTAMT = BASESALARY * Convertor;
                }

                // INCREMENTOT uses the recorded increment, not the joiner substitute, so joiners
                // produce no overtime back pay.
                INCREMENTOT += GetIncrementAmt(INCREMENTAMTOT);
                INCREMENT += GetIncrementAmt(INCREMENTAMT);

                PAY += GetBackPeriod();
                Emp_prosOt.MoveNext();
            }

            Emp_prosOt = null;

            // AUTO_BAOT "T" turns off overtime back pay for Malaysia and Singapore before it can
            // be computed.
            if ((COUNTRY == "MALAYSIA" || COUNTRY == "SINGAPORE") && AUTO_BAOT == "T")
            {
                OTPAY = 0;
                INCREMENTAMTOT = 0;
                INCREMENTOT = 0;
            }

            // Overtime back pay only for E and M cycles with a nonzero increment: each "C"-status
            // overtime type of the profile has its past hours priced by GetOTHrs, and staff with
            // PAY_TYPE "SE" are left out.
            if (INCREMENTOT != 0 && (CYCLE == "E" || CYCLE == "M"))
            {
                _PPARA_OT PparaOt = new _PPARA_OT(CONNECTIONS, TRANSACTIONS);
                OTPAY = 0; if (PparaOt.LoadAll(PROFILECODE))
                {
                    PparaOt.Rewind();
                    for (int i = 0; i < PparaOt.RowCount; i++)
                    {
                        //OT BACK PAY for 'Customize OT' staff is not care. 
                        if (PparaOt.OT_STATUS == "C" && PAY_TYPE != "SE")
                        {
                            //Compute Back OT         
                            GetOTHrs(PparaOt.OT_RATE, PparaOt.IS_FUND, PparaOt.OTTYPE);

                        }
                        PparaOt.MoveNext();
                    }
                }

                PparaOt = null;
            }
        }

        /// <summary>
        /// Get OT Rate
        /// CS - Getting OT Normal Rate
        /// HRSWORKPERYEAR - Normal Days x Normal Hrs x 12
        /// FACTOR - Factor
        /// BASESAL - Basic Salary
        /// OTWAGE - AL SL CL PL ML RL OL CE TOIL 
        /// </summary>
        /// <param name="BASESAL">Method argument BASESAL.</param>
        /// <returns>
        /// A double result.
        /// </returns>
        public double GetOTRateServ(double BASESAL, string OTTYPE)
        {
            // Returns the hourly rate for the current FACTOR. When OTTYPE is "" the allowance part
            // comes from last month (SubjectToOverTime_L); otherwise it comes from the current
            // TOTALALLOWSUBJ_TOOT, with shift and rest-day totals added in both cases.
            double OTRate = 0;
            string OTFormula = "";
            // This writes 1 back into the property, which prevents division by zero below and
            // makes every later "HRSWORKPERYEAR > 0" test true.
            if (HRSWORKPERYEAR == 0) HRSWORKPERYEAR = 1;

            //..Subject to OT = TOTAL ALLOWSUBJTOOT + TOTAL SHIFT ALLOWANCE + TOTAL RD ALLOWANCE TOTAL REST DAY
            if (OTTYPE == "")
                OTWAGE = SubjectToOverTime_L + TOTALSHIFTSUBJ_TOOT + TOTALRDSUBJ_TOOT;
            else
                OTWAGE = TOTALALLOWSUBJ_TOOT + TOTALSHIFTSUBJ_TOOT + TOTALRDSUBJ_TOOT;

            // For CS_CODE1 "R", a preset PREVOT wins; otherwise the previous period's summed
            // subject-to-OT allowance is reloaded, and it is used only when the query returns
            // exactly one summary row.
            if (CS_CODE1 == "R" && PREVOT != 0)
            {
                OTWAGE = PREVOT;
            }

            //..recompute - to follow staff category..
            else if (CS_CODE1 == "R")
            {
                TablePayTRXAllowance.ClearDataSet();

                if (TablePayTRXAllowance.LoadTotalAllowancePayRecordAmtSubOT(lib.GetLastPeriod(PERIOD), CYCLE, EMPCODE, TRIAL_RAN))
                {
                    //We must sure the result is only one record because we have summary it
                    if (TablePayTRXAllowance.RowCount == 1)
                    {
                        TablePayTRXAllowance.Rewind();
                        OTWAGE = TablePayTRXAllowance.AMT_EE;
                    }
                    TablePayTRXAllowance.ClearDataSet();
                }
            }

            // A zero factor gives a zero rate and skips MinOT, so neither the SDF_MIN floor nor a
            // fixed rate applies.
            if (FACTOR == 0)
                OTRate = 0;
            else if (ISMONTHLYSTAFF)
            {
                // Monthly staff with a minimum rate: the capped wage is annualised, e.g. 2600 × 12
                // / 2288 × 1.5 ≈ 20.45, then the service-point amount × MONTHPERYEAR /
                // HRSWORKPERYEAR is added without the factor.
                if (SDF_MIN > 0)
                {
                    EFFECTIVEOTBASESALARY = OTWAGE;
                    EFFECTIVEOTBASESALARY = OTCeil(BASESAL, EFFECTIVEOTBASESALARY, ref OTFormula);

                    // The "01" formula divides by the period's working days × WORKINGHOURS, e.g.
                    // 2600 / (22 × 8) × 1.5 ≈ 22.16; a zero divisor produces Infinity in double
                    // arithmetic, not an exception.
                    if ((OTFormula == WORKINGDAY_PER_MTH))  //'01' WORKING DAY per month
                        OTRate = EFFECTIVEOTBASESALARY / ((WORKDAYFHALF + WORKDAYSHALF) * WORKINGHOURS) * FACTOR;
                    else if (HRSWORKPERYEAR > 0)
                        OTRate = EFFECTIVEOTBASESALARY * MONTHPERYEAR / HRSWORKPERYEAR * FACTOR;
                    else
                        OTRate = 0;

                    OTRate += GetTotalServPointSubjToOT() * MONTHPERYEAR / HRSWORKPERYEAR;
                }
                else
                {
                    EFFECTIVEOTBASESALARY = OTWAGE;
                    EFFECTIVEOTBASESALARY = OTCeil(BASESAL, EFFECTIVEOTBASESALARY, ref OTFormula);

                    if ((OTFormula == WORKINGDAY_PER_MTH))  //'01' WORKING DAY per month
                        OTRate = EFFECTIVEOTBASESALARY / ((WORKDAYFHALF + WORKDAYSHALF) * WORKINGHOURS) * FACTOR;
                    else if (HRSWORKPERYEAR > 0)
                    {
                        // In Malaysia a positive NO_MTH_SALARY replaces MONTHPERYEAR, e.g. 13
                        // months instead of 12, which raises the rate by 13/12.
                        if(COUNTRY == "MALAYSIA")
                        {
                            if(NO_MTH_SALARY > 0)
                            {
                                OTRate = EFFECTIVEOTBASESALARY * NO_MTH_SALARY / HRSWORKPERYEAR * FACTOR;
                            }
                            else
                            {
                                OTRate = EFFECTIVEOTBASESALARY * MONTHPERYEAR / HRSWORKPERYEAR * FACTOR;
                            }
                        }
                        else
                        {
                            OTRate = EFFECTIVEOTBASESALARY * MONTHPERYEAR / HRSWORKPERYEAR * FACTOR;
                        }
                    }
                    else
                        OTRate = 0;
                }


                // Either monthly path then goes through MinOT, which may replace the rate with a
                // fixed rate, a floor, or 0 for "SE" staff.
                OTRate = MinOT(OTRate);
            }
            else if (ISDAILYRATESTAFF)
            {
                // Daily-rated staff: BASESAL is a day rate, split into hours by HRSWORKPERDAY;
                // e.g. OTWAGE 200 × 12 / 2400 = 1.00, plus 80 / 8 = 10, times 1.5 gives 16.50.
                // With no daily hours set, only the allowance part counts.
                if (HRSWORKPERYEAR > 0)
                    EFFECTIVEOTSALARY = OTWAGE * MONTHPERYEAR / HRSWORKPERYEAR;
                else
                    EFFECTIVEOTSALARY = 0;

                if (HRSWORKPERDAY > 0)
                {
                    OTRate = (EFFECTIVEOTSALARY + BASESAL / HRSWORKPERDAY) * FACTOR;
                }
                else
                {
                    OTRate = EFFECTIVEOTSALARY * FACTOR;
                }

                if (SDF_MIN > 0 && HRSWORKPERYEAR > 0) OTRate += GetTotalServPointSubjToOT() * MONTHPERYEAR / HRSWORKPERYEAR;
            
                OTRate = MinOT(OTRate);
            }
            else
            {
                // Other pay types treat BASESAL as already hourly and add it directly to the
                // hourly allowance part before applying the factor.
                if (HRSWORKPERYEAR > 0)
                    EFFECTIVEOTSALARY = OTWAGE * MONTHPERYEAR / HRSWORKPERYEAR;
                else
                    EFFECTIVEOTSALARY = 0;

                //If Pay Rate Type Exempt,                           
                OTRate = (EFFECTIVEOTSALARY + BASESAL) * FACTOR;

                if (SDF_MIN > 0 && HRSWORKPERYEAR > 0) OTRate += GetTotalServPointSubjToOT() * MONTHPERYEAR / HRSWORKPERYEAR;

                OTRate = MinOT(OTRate);
            }

            // Whatever wage was used, OTWAGE and NOTWAGE end up holding the current-month
            // subject-to-OT total.
            OTWAGE = TOTALALLOWSUBJ_TOOT + TOTALSHIFTSUBJ_TOOT + TOTALRDSUBJ_TOOT;
            NOTWAGE = OTWAGE;

            return OTRate;

        }

        /// <summary>
        /// Service points × amount per point, rounded to 2 places half-to-even, e.g. 3 × 4.125 =
        /// 12.375 becomes 12.38.
        /// </summary>
        public double GetTotalServPointSubjToOT()
        {
            double Amount = 0;

            Amount = Math.Round(SERVICE_POINT * POINT_AMT, 2, MidpointRounding.ToEven);

            return Amount;
        }

        /// <summary>
        /// Returns the OTWAGE total stored in the year-to-date records for Period. With Mid "M" it
        /// takes the M-cycle row only when this run is an E or S cycle; otherwise it adds up all
        /// rows for the period.
        /// </summary>
        public double GetMidMthOTRate(string Mid, string Period)
        {
            double OTRate = 0;

            _YTDEMPL Ytdempl = new _YTDEMPL(CONNECTIONS, TRANSACTIONS);

            // Under the "R" rule there is no mid-month rate, so 0 is returned at once.
            if ((CS_CODE1.Trim() == "R") && (Mid == "M")) return OTRate;

            List<string> _FieldList = new List<string>();
            _FieldList.Add("OTWAGE");

            if (Ytdempl.LoadNearest(EMPCODE, Period, _FieldList))
            {

                Ytdempl.Rewind();
                // The rows come back in key order, and reading stops at the first row of another
                // period or employee.
                for (int i = 0; i < Ytdempl.RowCount; i++)
                {
                    if (Ytdempl.PERIOD.Trim() != Period)
                    {
                        break;
                    }

                    if (Ytdempl.EMP_CODE.Trim() != EMPCODE)
                    {
                        break;
                    }

                    if (Mid == "M")
                    {
                        if ((Ytdempl.CYCLE.Trim() == "M") && (CYCLE == "E") || (Ytdempl.CYCLE.Trim() == "M") && CYCLE == "S")
                        {
                            OTRate = Ytdempl.OTWAGE;
                        }
                    }
                    else
                        OTRate += Ytdempl.OTWAGE;

                    Ytdempl.MoveNext();
                }
            }
            return OTRate;
        }

        /// <summary>
        /// Applies floors and fixed rates to a computed hourly rate: "SE" pay type returns 0; a
        /// fixed-rate classification returns FIXRATE × FACTOR; otherwise the rate is raised to
        /// SDF_MIN when SDF_MIN is set.
        /// </summary>
        public double MinOT(double rate)
        {
            double dMinOT;
            _OTCEILING Otceiling = new _OTCEILING(CONNECTIONS, TRANSACTIONS);

            // The fixed-rate rule needs an OTCEILING row for the classification with a nonzero
            // FIXRATE and OT_CEILING_BASIC "3", and it ignores the computed rate completely.
            if (PAY_TYPE.Trim() == "SE") dMinOT = 0;   //..because 'SE' is directly minimum.
            else if (Otceiling.LoadByKey(CLASSIFICATION_CODE.Trim()) && (Otceiling.FIXRATE != 0) && (Otceiling.OT_CEILING_BASIC.Trim() == "3"))
            { //Means use fix capping.
                // Under TORMENEX the fixed rate is rounded to 2 places before the factor is
                // applied, for example 10.125 becomes 10.12, then × 1.5 gives 15.18.
                if (_TORMENEX_ENABLED) dMinOT = System.Math.Round(Otceiling.FIXRATE, 2, MidpointRounding.ToEven) * FACTOR;
                else dMinOT = Otceiling.FIXRATE * FACTOR;
            }
            else if (SDF_MIN == 0)
                dMinOT = rate;
            else
            {
                // Floor example: a rate of 8.20 with SDF_MIN 9 becomes 9; a rate of 9.50 stays
                // 9.50.
                if (rate < SDF_MIN)
                    dMinOT = SDF_MIN;
                else
                    dMinOT = rate;
            }
            return dMinOT;
        }

        /// <summary>
        /// OT Celing
        /// </summary>
        /// <param name="Basic">Method argument Basic.</param>
        /// <param name="Allw">Method argument Allw.</param>
        /// <param name="OTFormula">OT formula of the classification.</param>
        /// <returns>
        /// A double result.
        /// </returns>
        public double OTCeil(double Basic, double Allw, ref string OTFormula)
        {
            // Caps the basic-plus-allowance figure by the classification's OTCEILING row, or by
            // the company CS_OT_* values when there is none, and passes back the classification
            // formula through OTFormula.
            if (COUNTRY == "MALAYSIA")
            {
                // Malaysia treats a blank company ceiling flag as "0" (no cap) and stores that
                // back into the property; CS_OT_CEILING_BASIC must not be null here.
                if (string.IsNullOrEmpty(CS_OT_CEILING_BASIC.Trim())) CS_OT_CEILING_BASIC = "0";
            }

            double dMaxLimit, dMinLimit;

            double OT_CEILING = 0;

            string cClassCode = CLASSIFICATION_CODE.Trim();
            _OTCEILING Otceiling = new _OTCEILING(CONNECTIONS, TRANSACTIONS);

            // "SE" staff get a ceiling of 0, so the monthly rate is 0 before MinOT returns 0 for
            // them anyway.
            if (PAY_TYPE.Trim() == "SE")
                OT_CEILING = 0;  // 'SE' is directly minimum
            else if (!Otceiling.LoadByKey(cClassCode))
            {
                // Company fallback: formula cleared, and the CS limits and flag are used.
                dMaxLimit = CS_OT_CEILING_MAX;
                dMinLimit = CS_OT_CEILING_MIN;
                OTFormula = string.Empty;
                OT_CEILING = ProcessCeiling(CS_OT_CEILING_BASIC, Basic, Allw, dMaxLimit, dMinLimit);
            }
            else
            {
                dMaxLimit = Otceiling.OT_CEILING_MAX;
                dMinLimit = Otceiling.OT_CEILING_MIN;
                OTFormula = Otceiling.OT_FORMULA;
                OT_CEILING = ProcessCeiling(Otceiling.OT_CEILING_BASIC, Basic, Allw, dMaxLimit, dMinLimit);
            }

            // The formula only survives when IsOtFormulaCustomize is "1"; otherwise GetOTRateServ
            // always uses the annual-hours path.
            if (IsOtFormulaCustomize != "1")
                OTFormula = "";

            return OT_CEILING;

        }

        /// <summary>
        /// Older two-flag form: "N"/"N" returns the uncapped sum with no floor, "Y"/"Y" caps the
        /// sum, "Y"/"N" caps basic only, and other pairs start from 0 before the minimum floor is
        /// applied.
        /// </summary>
        [Obsolete]
        private double ProcessCeiling(string Flag1, string Flag2, double Basic, double Allw, double MaxLimit, double MinLimit)
        {
            double OT_CEILING = 0.0;

            if (Flag1 == "N" && Flag2 == "N")
            {
                OT_CEILING = Basic + Allw;
                return OT_CEILING;
            }

            if (Flag1 == "Y" && Flag2 == "Y")
            {
                if (MaxLimit != 0)
                {
                    if ((Basic + Allw) >= MaxLimit)
                        OT_CEILING = MaxLimit;
                    else
                        OT_CEILING = Basic + Allw;
                }
                else
                {
                    OT_CEILING = Basic + Allw;
                }
            }

            else if (Flag1 == "Y" && Flag2 == "N")
            {
                if (MaxLimit != 0)
                {
                    if (Basic >= MaxLimit)
                        OT_CEILING = MaxLimit;
                    else
                        OT_CEILING = Basic;
                }
                else
                {
                    OT_CEILING = Basic;
                }
            }

            if (MinLimit != 0)
            {
                if (OT_CEILING < MinLimit) OT_CEILING = MinLimit;
            }

            return OT_CEILING;
        }

        /// <summary>
        /// Flag "0" returns basic + allowance straight away, with no cap and no minimum; "1" caps
        /// the sum, and any other flag caps basic alone and drops the allowance. Example with flag
        /// "1": 2600 + 400 against a max of 2500 gives 2500, and a min of 3000 would then raise it
        /// to 3000.
        /// </summary>
        private double ProcessCeiling(string flag, double basic, double allowance, double maxLimit, double minLimit)
        {
            double OT_CEILING;

            if (flag == "0")
            {
                OT_CEILING = GetOtAmountFromBasicAndAllowance(basic, allowance);
                return OT_CEILING;
            }

            if (flag == "1")
            {
                OT_CEILING = GetOtCappingFromBasicAndAllowance(basic, allowance, maxLimit);
            }
            else
            {
                OT_CEILING = GetOtCappingFromBasicOnly(basic, maxLimit);
            }

            if (minLimit != 0)
            {
                if (OT_CEILING < minLimit)
                {
                    OT_CEILING = minLimit;
                }
            }

            return OT_CEILING;
        }

        private double GetOtAmountFromBasicAndAllowance(double basic, double allowance)
        {
            double OT_CEILING = basic + allowance;
            return OT_CEILING;
        }

        /// <summary>
        /// A max of 0 means no cap; a sum exactly equal to the max returns the max.
        /// </summary>
        private double GetOtCappingFromBasicAndAllowance(double basic, double allowance, double max)
        {
            double OT_CEILING;
            // The Malaysia "ELTELIN" customisation works out its own ceiling.
            if (COUNTRY == "MALAYSIA" && Com.CUSTOMIZE_COMPANY == "ELTELIN")
            {
                CUSTOMIZE_ELTELIN cUST = new CUSTOMIZE_ELTELIN(CONNECTIONS, TRANSACTIONS);
                OT_CEILING = cUST.GetOvertimeCeilingElteLin(basic, allowance, max, EMPCODE, PERIOD);
            }
            else
            {
                // Default capping when the country is not Malaysia or the customisation code does
                // not match; the customised path delegates the whole calculation.
                OT_CEILING = basic + allowance;
                if (max != 0)
                {
                    if ((basic + allowance) >= max)
                    {
                        OT_CEILING = max;
                    }
                }
            }
            return OT_CEILING;
        }

        /// <summary>
        /// Caps basic only; a max of 0 means uncapped.
        /// </summary>
        private double GetOtCappingFromBasicOnly(double basic, double max)
        {
            double OT_CEILING = basic;
            if (max != 0)
            {
                if (basic >= max)
                {
                    OT_CEILING = max;
                }
            }

            return OT_CEILING;
        }

        /// <summary>
        /// Get Back pay for each salary increase from the start period to the end period.
        /// </summary>
        public double GetBackPeriod()
        {
            // Walks every month from STARTPERIOD to ENDPERIOD, calling DoCheckInc once per month
            // and prorating only the first one; it moves EFYEAR and EFMONTH forward as it goes, so
            // those fields end past the range.
            double nBackPay = 0;

            PRORATEFIRSTMONTH = true;

            // Months between progression and pay-effective, e.g. 2024-11 to 2025-02 gives 3;
            // DoCheckInc uses it to price the whole months after the first.
            INCCYCLE = PAYYEAR * 12 + PAYMONTH - (EFYEAR * 12 + EFMONTH);

            FROMPERIOD = STARTPERIOD;
            TOPERIOD = ENDPERIOD;
            // Periods compare as integers, so 202412 is followed by 202501 after the year rollover
            // below.
            while (int.Parse(FROMPERIOD) <= int.Parse(TOPERIOD))
            {
                nBackPay += DoCheckInc();
                PRORATEFIRSTMONTH = false;
                EFMONTH = EFMONTH + 1;
                // On rollover the year goes up and the period becomes year + "01"; months 10 to 12
                // are written as is, and lower months get a leading zero.
                if (EFMONTH > 12)
                {
                    EFYEAR = EFYEAR + 1;
                    FROMPERIOD = EFYEAR.ToString() + WORKINGDAY_PER_MTH;
                    EFMONTH = 1;
                }
                else if (EFMONTH > 9)
                    FROMPERIOD = EFYEAR.ToString() + EFMONTH.ToString();
                else
                    FROMPERIOD = EFYEAR.ToString() + "0" + EFMONTH.ToString();
            }
            return nBackPay;
        }

        /// <summary>
        /// Get Back pay for each salary increase from the start period to the end period.
        /// </summary>
        public double GetBackPeriodIndonesia()
        {
            // Same month walk and DoCheckInc calls as GetBackPeriod, with no difference in the
            // logic.
            double nBackPay = 0;

            PRORATEFIRSTMONTH = true;

            INCCYCLE = PAYYEAR * 12 + PAYMONTH - (EFYEAR * 12 + EFMONTH);
            FROMPERIOD = STARTPERIOD;
            TOPERIOD = ENDPERIOD;
            while (int.Parse(FROMPERIOD) <= int.Parse(TOPERIOD))
            {
                nBackPay += DoCheckInc();
                PRORATEFIRSTMONTH = false;
                EFMONTH = EFMONTH + 1;
                if (EFMONTH > 12)
                {
                    EFYEAR = EFYEAR + 1;
                    FROMPERIOD = EFYEAR.ToString() + WORKINGDAY_PER_MTH;
                    EFMONTH = 1;
                }
                else if (EFMONTH > 9)
                    FROMPERIOD = EFYEAR.ToString() + EFMONTH.ToString();
                else
                    FROMPERIOD = EFYEAR.ToString() + "0" + EFMONTH.ToString();

            }
            return nBackPay;
        }

        /// <summary>
        /// Do Check Increment
        /// </summary>
        public double DoCheckInc()
        {
           
            // Back pay for the month in FROMPERIOD. For monthly staff only the first month returns
            // an amount, and ComputeBACKOWAW and ComputeBACKPAY add the rest straight into
            // INCAMOUNT_O/N. Daily-rated staff add to INCAMOUNT_O on every month.
            double nBackPay = 0;
            _PGRP_TRX PgrpTrx = new _PGRP_TRX(CONNECTIONS, TRANSACTIONS);
            /* there maynot get incrmeent records during back pay, get start date and end date from pgrp_trx table */
            if (lib == null) lib = new Library();
            Com.PROFILECODE = _PROFILECODE;
            // The pay-group calendar must contain FROMPERIOD, or the run stops; its start, mid and
            // end dates drive all the proration below.
            if (PgrpTrx.LoadByKey(PAY_GROUP, FROMPERIOD))
            {
                STARTDATE = lib.ResetDateTime(PgrpTrx.START_DATE);
                ENDDATE = lib.ResetDateTime(PgrpTrx.END_DATE);
                EDATE = lib.ResetDateTime(PgrpTrx.END_DATE);
                MDATE = lib.ResetDateTime(PgrpTrx.MID_DATE);
            }
            else
            {
                throw new Exception("PGRP_TRX DOES NOT HAVE PERIOD: " + FROMPERIOD + " BASED FROM EMP_PROS ");
            }

            // A pay-effective month before the progression month gives a negative INCCYCLE, which
            // means no back pay.
            if (INCCYCLE >= 0)
            {

                double ndays = 0;
                double nbasic = 0;

                if (ISMONTHLYSTAFF)
                {
                    // The monthly increment after GetIncrementAmt applies the salary type and
                    // percentage.
                    EFFECTIVEBASESALARY = GetIncrementAmt(INCREMENTAMT);


                    // Uses the NPL-rate formula code, because the argument is not "DAILY".
                    FORMULATYPE = GetDailyRateFormulaType("");
                    Com.FORMULATYPE = _FORMULATYPE;
                    // Calendar days in the period, counting both ends, e.g. 1 to 31 March gives
                    // 31; this is the divisor for calendar-day proration.
                    nbasic = Convert.ToDouble((ENDDATE - STARTDATE).Days + 1);
                    if (FORMULATYPE == CALENDAR_DAY || Com.HIRE_TERMINATE_PRORATE == MY_PAYGROUP)
                        ndays = Com.GetWorkingDayByCalendarDay(lib.ResetDateTime(PROGRESSION_DATE), lib.ResetDateTime(ENDDATE));
                    else
                        ndays = Com.GetWorkingDay(lib.ResetDateTime(STARTDATE), lib.ResetDateTime(ENDDATE));
                    
                    // DAILYRATE is worked out from the formula code; codes that match none of
                    // these branches leave the previous DAILYRATE in place.
                    if (FORMULATYPE == WORKINGDAY_PER_MTH)
                    {
                        try
                        {
                            DAILYRATE = EFFECTIVEBASESALARY / ndays;
                        }
                        catch
                        {
                            DAILYRATE = 0;
                        }
                    }
                    else if (FORMULATYPE == WORKINGDAY_PER_WEEK)
                        DAILYRATE = Com.CalWorkDayWeekFormula(EFFECTIVEBASESALARY, DAYWORKPERWEEK);
                    else if (FORMULATYPE == DAY26_PER_MTH)
                        DAILYRATE = Com.CalDay26MonthFormula(EFFECTIVEBASESALARY);
                    else if (FORMULATYPE == DAY22_PER_MTH)
                        DAILYRATE = Com.CalDay22MonthFormula(EFFECTIVEBASESALARY);
                    else if (FORMULATYPE == DAY14_PER_MTH)
                        DAILYRATE = Com.CalDay14MonthFormula(EFFECTIVEBASESALARY);
                    else if (FORMULATYPE == DAY24_PER_MTH)
                        DAILYRATE = Com.CalDay24MonthFormula(EFFECTIVEBASESALARY);
                    else if (FORMULATYPE == DAY16_PER_MTH)
                        DAILYRATE = Com.CalDay16MonthFormula(EFFECTIVEBASESALARY);
                    else if (FORMULATYPE == DAY30_PER_MTH)
                        DAILYRATE = Com.CalDay30MonthFormula(EFFECTIVEBASESALARY);
                    else if (FORMULATYPE == CALENDAR_DAY)
                        DAILYRATE = Com.CalendarDayFormula(EFFECTIVEBASESALARY, STARTDATE, ENDDATE);
                    else if (FORMULATYPE == WORKING_HRS)
                        DAILYRATE = Com.WorkingHrsYearFormula(EFFECTIVEBASESALARY);

                    if (PRORATEFIRSTMONTH)
                    {
                        // When both dates fall inside this period, proration ends at the
                        // pay-effective date; for semi-monthly E cycles effective the day after
                        // the mid date, it ends one day earlier.
                        if (PROGRESSION_DATE >= STARTDATE &&
                               PROGRESSION_DATE <= ENDDATE &&
                                (PAY_EFFECTIVE_DATE >= STARTDATE &&
                                 PAY_EFFECTIVE_DATE <= ENDDATE))
                        {

                            EDATE = PAY_EFFECTIVE_DATE;
                            if (PAY_EFFECTIVE_DATE == MDATE.AddDays(1) && CYCLE == "E" && ISSEMIMONTHLYSTAFF)
                                EDATE = PAY_EFFECTIVE_DATE.AddDays(-1);
                        } //this is for today changes 

                        // A termination inside the period shortens the prorated span to the
                        // termination date.
                        if (TERMINATION_DATE != Com.DEFAULT_DATE &&
                            TERMINATION_DATE <= ENDDATE &&
                            TERMINATION_DATE >= STARTDATE)
                        {
                            EDATE = TERMINATION_DATE;
                        }
                        if (Com.HIRE_TERMINATE_PRORATE == CALENDAR_DAY || Com.HIRE_TERMINATE_PRORATE == MY_PAYGROUP)
                            ndays = Com.GetWorkingDayByCalendarDay(lib.ResetDateTime(PROGRESSION_DATE), lib.ResetDateTime(EDATE));
                        else
                            ndays = Com.GetWorkingDay(lib.ResetDateTime(STARTDATE), lib.ResetDateTime(EDATE));

                        // A joiner whose progression date equals the hire date is paid their new
                        // salary, not an increment: prorated for the first month, plus NEWSALARY ×
                        // (INCCYCLE − 1) for the whole months, e.g. half of 3000 + 2 × 3000 =
                        // 7500.
                        if ((CODE == "FSTART" || CODE == "FJOIN") && PROGRESSION_DATE == HIRED_DATE)
                        {
                            // In working-year mode the proration is BASESALARY × NWKMONTH ×
                            // working days / WKDAYVALUE, and only when WKDAYVALUE is positive.
                            if (Com.HIRE_TERMINATE_PRORATE == WORKING_YEAR && WKDAYVALUE > 0)
                            {
                                INCAMOUNT_O += BASESALARY * NWKMONTH * Com.GetWorkingDay(PROGRESSION_DATE,EDATE) / WKDAYVALUE;
                            }
                            else if (ndays > 0 && NEWSALARY > 0)
                            {
                                if (Com.HIRE_TERMINATE_PRORATE == CALENDAR_DAY)
                                {
                                    INCAMOUNT_O += ndays / nbasic * NEWSALARY;
                                }
                                else
                                {
                                    INCAMOUNT_O += Com.GetWorkingDay(PROGRESSION_DATE, EDATE) / ndays * NEWSALARY;
                                }
                            }
                            if (INCCYCLE != 0) INCAMOUNT_O += (NEWSALARY * (INCCYCLE - 1));
                        }
                        else if (ndays > 0)
                        {
                            // Regular increment: prorated as ndays / nbasic × increment in
                            // calendar modes (e.g. 16 / 31 × 310 = 160), or working days from
                            // progression to EDATE / ndays × increment otherwise.
                            if (Com.HIRE_TERMINATE_PRORATE == CALENDAR_DAY || Com.HIRE_TERMINATE_PRORATE == MY_PAYGROUP)
                            {
                                nBackPay = ndays / nbasic * GetIncrementAmt(INCREMENTAMT);
                            }
                            else
                            {
                                nBackPay = Com.GetWorkingDay(PROGRESSION_DATE, EDATE) / ndays * GetIncrementAmt(INCREMENTAMT);
                            }
                            // The first month is rounded to 2 places and split against the
                            // ordinary-wage limit; ComputeBACKPAY then adds the INCCYCLE − 1
                            // following months at the full increment.
                            ComputeBACKOWAW(FROMPERIOD, Math.Round(nBackPay, 2, MidpointRounding.ToEven));
                            ComputeBACKPAY(FROMPERIOD, INCCYCLE);
                        }
                    }
                }
                else if (ISDAILYRATESTAFF)
                {
                    // Daily-rated staff are paid per worked day counted from the year-to-date
                    // records, at the new salary for joiners or at the increment otherwise.
                    if ((CODE == "FSTART" || CODE == "FJOIN") && PROGRESSION_DATE == HIRED_DATE)
                        INCAMOUNT_O += GetDayDeduct(FROMPERIOD, TOPERIOD) * NEWSALARY;
                    else
                        INCAMOUNT_O += GetDayDeduct(FROMPERIOD, TOPERIOD) * GetIncrementAmt(INCREMENTAMT);
                }
                else nBackPay = 0;
            }

            // Resets Com's increment so later Com calls do not pick up a stale value.
            Com.INCREMENT_AMT = 0;

            PgrpTrx = null;

            return nBackPay;
        }

        /// <summary>
        /// Get Previous Rate for Overtime
        /// </summary>
        public bool GetPreviousOT()
        {
            // Looks in the previous period's overtime rows for a "C"-status row with the same
            // FACTOR and, when one is found, copies its RATE onto the current row and returns
            // true; NOTFOUND actually holds "found".
            string NPREVPERIOD = "";
            bool NOTFOUND = false;
            _P_DTRXOT PreOt = new _P_DTRXOT(CONNECTIONS, TRANSACTIONS);
            NPREVPERIOD = Com.GetLastPeriod(PERIOD);
            PreOt.LoadByKey(NPREVPERIOD, CYCLE, EMPCODE, TRIAL_RAN);

            PreOt.Rewind();
            // Rows come back in key order, and reading stops at the first row for another
            // employee, period or cycle.
            for (int i = 0; i < PreOt.RowCount; i++)
            {
                if (PreOt.EMPCODE.Trim() != EMPCODE)
                {
                    break;
                }

                if (PreOt.PERIOD.Trim() != NPREVPERIOD)
                {
                    break;
                }

                if (PreOt.CYCLE.Trim() != CYCLE)
                {
                    break;
                }

                if (PreOt.OT_TYPE == "C" && PreOt.FACTOR == FACTOR)
                {
                    NOTFOUND = true;
                    TablePayTrxOT.RATE = PreOt.RATE;
                    break;
                }
                PreOt.MoveNext();
            }

            // For one particular CUSTOMIZE_COMPANY code, when no rate was reused and FLAGON is
            // off, a positive increment whose progression and pay-effective dates both fall in the
            // previous month turns FLAGON on, so current salary is used; this check runs once per
            // instance.
            if (!NOTFOUND && Com.CUSTOMIZE_COMPANY == "FLEX"
                && !FLAGON && !IsChecked)
            {
                //if new joiner
                _EMP_PROS emp = new _EMP_PROS(CONNECTIONS, TRANSACTIONS);
                DateTime sDat = PERIODSTARTDATE.AddMonths(-1);
                DateTime eDat = PERIODENDDATE.AddMonths(-1);
                
                if (emp.FindNearestOTFlag(EMPCODE, sDat, eDat))
                {
                    if (emp.PAY_EFFECTIVE_DATE <= eDat
                        && emp.PAY_EFFECTIVE_DATE >= sDat
                        && emp.PROGRESSION_DATE <= eDat
                        && emp.PROGRESSION_DATE >= sDat)
                    {
                        if (emp.INCREMENT_AMT > 0)
                            FLAGON = true;
                    }
                }
                IsChecked = true;
            }

            return NOTFOUND;
        }

        /// <summary>
        /// Logic comes from Malaysia Payroll to compute back pay in terms of period
        /// </summary>
        /// <param name="cBackPeriod"></param>
        /// <param name="nIncCycle"></param>
        public void ComputeBACKPAY(string cBackPeriod, int nIncCycle)
        {
            // Adds back pay for the INCCYCLE − 1 months that follow cBackPeriod, one
            // ComputeBACKOWAW call per month; e.g. 202411 with INCCYCLE 3 covers 202412 and
            // 202501.
            int N;
            int cYear = int.Parse(cBackPeriod.Substring(0, 4));
            int cMonth = int.Parse(cBackPeriod.Substring(4, 2));

            N = 1;
            while (N <= nIncCycle - 1)
            {
                cMonth = cMonth + 1;
                if (cMonth > 12)
                {
                    cYear = cYear + 1;
                    cBackPeriod = cYear.ToString() + WORKINGDAY_PER_MTH;
                    cMonth = 1;
                }
                else if (cMonth > 9)
                    cBackPeriod = cYear.ToString() + cMonth.ToString();
                else
                    cBackPeriod = cYear.ToString() + "0" + cMonth.ToString();

                // 1 Jan 1900 means not terminated, and every month gets the monthly increment. A
                // terminated employee is only paid for months up to the termination month, and at
                // the accumulated INCREMENT instead.
                if (TERMINATION_DATE != DateTime.Parse("01/01/1900"))
                {
                    string strTerminationPeriod = TERMINATION_DATE.Year.ToString() + TERMINATION_DATE.Month.ToString().PadLeft(2, '0');
                    if (int.Parse(strTerminationPeriod) >= int.Parse(cBackPeriod))
                        ComputeBACKOWAW(cBackPeriod, INCREMENT);
                }
                else
                {
                    ComputeBACKOWAW(cBackPeriod, GetIncrementAmt(INCREMENTAMT));
                }
                N++;
            }
        }

        /// <summary>
        /// Logic comes from Malaysia Payroll to compute back pay in terms of period
        /// </summary>
        /// <param name="Period"></param>
        /// <param name="nIncrement"></param>
        public void ComputeBACKOWAW(string Period, double nIncrement)
        {
            // Splits one month's back pay between INCAMOUNT_O and INCAMOUNT_N. For Singapore, the
            // month's recorded ordinary wage plus the increment is held under the OW limit; every
            // other country puts it all in INCAMOUNT_O.
            double OW;
            double OWWAGE = 0;
            _YTDEMPL Ytdempl = new _YTDEMPL(CONNECTIONS, TRANSACTIONS);
            List<string> _FieldList = new List<string>();
            _FieldList.Add("CPFOWWAGE");

            if (COUNTRY == "SINGAPORE")
            {
                // The year-to-date ordinary wage is summed for the back-pay month, but the limit
                // comes from the current PERIOD.
                Ytdempl.LoadNearest(EMPCODE, Period, _FieldList);

                Ytdempl.Rewind();

                for (int i = 0; i < Ytdempl.RowCount; i++)
                {
                    if (Ytdempl.EMP_CODE.Trim() != EMPCODE)
                    {
                        break;
                    }

                    if (Ytdempl.PERIOD.Trim() != Period)
                    {
                        break;
                    }

                    OWWAGE += Ytdempl.CPFOWWAGE;

                    Ytdempl.MoveNext();
                }

                // Example with limit 6800: OW 6500 and increment 500 gives 300 to INCAMOUNT_O and
                // 200 to INCAMOUNT_N; OW already above 6800 sends all 500 to N; OW 6000 sends all
                // 500 to O.
                if (OWWAGE + nIncrement <= GetCPFParameter(PERIOD, "OWLIMIT"))
                    INCAMOUNT_O += nIncrement;
                else if (OWWAGE > GetCPFParameter(PERIOD, "OWLIMIT"))
                    INCAMOUNT_N += nIncrement;
                else
                {
                    OW = GetCPFParameter(PERIOD, "OWLIMIT") - OWWAGE;
                    if (nIncrement <= OW)
                        INCAMOUNT_O += nIncrement;
                    else
                    {
                        OW = nIncrement - OW;
                        INCAMOUNT_N += OW;
                        INCAMOUNT_O += GetCPFParameter(PERIOD, "OWLIMIT") - OWWAGE;
                    }
                }
            }

            //Added to compute BACK PAY without looking at OW/ORDINARY WAGES
            else
            {
                INCAMOUNT_O += nIncrement;
            }

            Ytdempl = null;
            _FieldList.Clear();
        }

        /// <summary>
        /// New formula to get OW from 2016 onwards
        /// </summary>
        private int GetOWWAGELIMIT(string Period)
        {
            // Picks the monthly ordinary-wage limit by yyyymm range, e.g. 202405 gives 6800 and
            // anything before 202309 gives 6000; a non-numeric period throws.
            int OW = 0;

            if (Convert.ToInt32(Period) >= Convert.ToInt32("202309") && Convert.ToInt32(Period) <= Convert.ToInt32("202312")) OW = 6300;
            else if (Convert.ToInt32(Period) >= Convert.ToInt32("202401") && Convert.ToInt32(Period) <= Convert.ToInt32("202412")) OW = 6800;
            else if (Convert.ToInt32(Period) >= Convert.ToInt32("202501") && Convert.ToInt32(Period) <= Convert.ToInt32("202512")) OW = 7400;
            else if (Convert.ToInt32(Period) >= Convert.ToInt32("202601")) OW = 8000;
            else OW = 6000;

            return OW;
        }

        public double GetCPFParameter(string CPFPERIOD, string CPARAM)
        {
            // Returns a value chosen by parameter name and yyyymm period; the checks run top-down,
            // so the first range that matches wins, e.g. OWLIMIT for 201510 gives 5000.
            double dValue = 0;
            if (CPARAM == "OWLIMITGOV")
            {
                if (int.Parse(CPFPERIOD) >= int.Parse("201601"))
                    dValue = GetOWWAGELIMIT(CPFPERIOD);
                else if (int.Parse(CPFPERIOD) >= int.Parse("201109"))
                    dValue = 5500;
                else if (int.Parse(CPFPERIOD) <= int.Parse("200312"))
                    dValue = 7000;
                else if (CPFPERIOD.Substring(0, 4) == "2004")
                    dValue = 6000;
                else if (CPFPERIOD.Substring(0, 4) == "2005")
                    dValue = 5500;
                else if (int.Parse(CPFPERIOD.Substring(0, 4)) >= int.Parse("2006"))
                    dValue = 5000;
            }
            else if (CPARAM == "OWLIMIT")
            {
                if (int.Parse(CPFPERIOD) >= int.Parse("201601"))
                    dValue = GetOWWAGELIMIT(CPFPERIOD);
                else if (int.Parse(CPFPERIOD) >= int.Parse("201109"))
                    dValue = 5000;
                else if (int.Parse(CPFPERIOD) <= int.Parse("200312"))
                    dValue = 6000;
                else if (CPFPERIOD.Substring(0, 4) == "2004")
                    dValue = 5500;
                else if (CPFPERIOD.Substring(0, 4) == "2005")
                    dValue = 5000;
                else if (int.Parse(CPFPERIOD.Substring(0, 4)) >= int.Parse("2006"))
                    dValue = 4500;
            }
            else if (CPARAM == "OWAW")
            {
                // For 2011-09 to 2011-12 the value depends on the termination date: unterminated
                // staff, or those terminated from 201109 on, get one value and earlier leavers get
                // the other.
                if (int.Parse(CPFPERIOD) >= int.Parse("201109") && int.Parse(CPFPERIOD) <= int.Parse("201112"))
                {
                    string strTerminationPeriod = TERMINATION_DATE.Year.ToString() + TERMINATION_DATE.Month.ToString().PadLeft(2, '0');
                    if (TERMINATION_DATE == DateTime.Parse("01/01/1900"))
                        dValue = 79333;
                    else if (TERMINATION_DATE != DateTime.Parse("01/01/1900") && Convert.ToInt32(strTerminationPeriod) < Convert.ToInt32("201109"))
                        dValue = 76500;
                    else dValue = 79333;
                }
                else if (int.Parse(CPFPERIOD) >= int.Parse("201601"))
                    dValue = 102000;
                else if (int.Parse(CPFPERIOD) >= int.Parse("201201"))
                    dValue = 85000;
                else if (int.Parse(CPFPERIOD) <= int.Parse("200312"))
                    dValue = 100000;
                else if (CPFPERIOD.Substring(0, 4) == "2004")
                    dValue = 93500;
                else if (CPFPERIOD.Substring(0, 4) == "2005")
                    dValue = 85000;
                else if (int.Parse(CPFPERIOD.Substring(0, 4)) >= int.Parse("2006"))
                    dValue = 76500;
            }
            else if (CPARAM == "OW")
            {
                if (int.Parse(CPFPERIOD) >= int.Parse("202301") && int.Parse(CPFPERIOD) <= int.Parse("202312"))
                    dValue = 73200;
                else if (int.Parse(CPFPERIOD) >= int.Parse("202401") && int.Parse(CPFPERIOD) <= int.Parse("202412"))
                    dValue = 81600;
                else if (int.Parse(CPFPERIOD) >= int.Parse("202501") && int.Parse(CPFPERIOD) <= int.Parse("202512"))
                    dValue = 88800;
                else if (int.Parse(CPFPERIOD) >= int.Parse("202601"))
                    dValue = 96000;
                else if (int.Parse(CPFPERIOD) >= int.Parse("201109") && int.Parse(CPFPERIOD) <= int.Parse("201112"))
                    dValue = 23333;
                else if (int.Parse(CPFPERIOD) >= int.Parse("201201"))
                    dValue = 60000;
                else if (int.Parse(CPFPERIOD) <= int.Parse("200312"))
                    dValue = 72000;
                else if (CPFPERIOD.Substring(0, 4) == "2004")
                    dValue = 66000;
                else if (CPFPERIOD.Substring(0, 4) == "2005")
                    dValue = 60000;
                else if (int.Parse(CPFPERIOD.Substring(0, 4)) >= int.Parse("2006"))
                    dValue = 54000;
            }
            else if (CPARAM == "PERCENT")
            {
                if (int.Parse(CPFPERIOD) <= int.Parse("200312"))
                    dValue = 40;
                else if (CPFPERIOD.Substring(0, 4) == "2004")
                    dValue = 33;
                else if (int.Parse(CPFPERIOD.Substring(0, 4)) >= int.Parse("2005"))
                    dValue = 30;
            }
            else
            {
                // Any other parameter name is logged and 0 is returned; a 0 OWLIMIT would send
                // every back-pay amount in ComputeBACKOWAW to INCAMOUNT_N.
                MESSAGELOG MsgLg = new MESSAGELOG(CONNECTIONS, TRANSACTIONS);
                MsgLg.LogThis("INVALID CPF PARAMETER: " + CPARAM + " @ GETCPFPARAMETER() - CPF.CS", 0, "CPF.CS", PERIOD, CYCLE, "SYSTEM", "PROCESS");
                MsgLg = null;
            }
            return dValue;
        }

        /// <summary>
        /// Get Day Deduct
        /// </summary>
        /// <param name="cFromPeriod">Method argument cFromPeriod.</param>
        /// <param name="cToPeriod">Method argument cToPeriod.</param>
        /// <returns>
        /// A double result.
        /// </returns>
        public double GetDayDeduct(string cFromPeriod, string cToPeriod)
        {
            // Counts days from the year-to-date records for one period: worked days (WORKDAY −
            // ABSENTDAY − NPLDAY, e.g. 22 − 1 − 2 = 19) for daily-rated staff, or lost days
            // (NPLDAY + ABSENTDAY) for everyone else.
            double ndays = 0;

            _YTDEMPL Ytdempl = new _YTDEMPL(CONNECTIONS, TRANSACTIONS);

            List<string> _FieldList = new List<string>();
            _FieldList.Add("WORKDAY");
            _FieldList.Add("ABSENTDAY");
            _FieldList.Add("NPLDAY");

            // The lookup starts at the FROMPERIOD field; DoCheckInc passes that same value as
            // cFromPeriod.
            Ytdempl.LoadNearest(EMPCODE, FROMPERIOD, _FieldList);

            Ytdempl.Rewind();

            for (int i = 0; i < Ytdempl.RowCount; i++)
            {
                // Rows before the start period are skipped; when that period is also cToPeriod,
                // only an M-cycle row counts during an E-cycle run.
                if (int.Parse(Ytdempl.PERIOD.Trim()) < int.Parse(cFromPeriod))
                {
                    Ytdempl.MoveNext();
                    continue;
                }

                if (Ytdempl.PERIOD.Trim() == cToPeriod)
                {
                    if (CYCLE == "E" && Ytdempl.CYCLE == "M")
                    {
                    }
                    else
                    {
                        Ytdempl.MoveNext();
                        continue;
                    }
                }

                // Reading stops at the first row after the start period, so only one period's rows
                // are ever counted.
                if (int.Parse(Ytdempl.PERIOD) > int.Parse(cFromPeriod))
                {
                    break;
                }

                if (ISDAILYRATESTAFF)
                    ndays += Ytdempl.WORKDAY - Ytdempl.ABSENTDAY - Ytdempl.NPLDAY;
                else
                    ndays = ndays + Ytdempl.NPLDAY + Ytdempl.ABSENTDAY;

                Ytdempl.MoveNext();
            }

            return ndays;
        }

        /// <summary>
        /// Get the Increment Amount.
        /// </summary>
        /// <param name="NV1"></param>
        /// <returns></returns>
        public double GetIncrementAmt(double NV1)
        {
            // Turns an increment into a monthly amount: yearly salary types divide by 12 and apply
            // the percentage (1200 at 100% gives 100.00); other types scale by the percentage only
            // below 100 (300 at 50% gives 150.00). A PERCENTAMT of 0 therefore gives 0.
            double Amt = NV1;

            if (SALTYPE == "Y")
                Amt = Math.Round(NV1 / 12 * PERCENTAMT / 100, 2, MidpointRounding.ToEven);
            else if (PERCENTAMT < 100)
                Amt = Math.Round(NV1 * PERCENTAMT / 100, 2, MidpointRounding.ToEven);

            return Amt;
        }

        /// <summary>
        /// Get Over time Hours
        /// </summary>
        /// <param name="NOTFACTOR">Method argument NOTFACTOR.</param>
        public void GetOTHrs(double NOTFACTOR, string IsFund, int Num)
        {
            // Adds to OTPAY the back pay on past overtime hours for one overtime type (factor,
            // fund flag and number) within the OTSTARTPERIOD..OTENDPERIOD window.
            OTHOUR = 0;

            _OTCEILING Otceiling = new _OTCEILING(CONNECTIONS, TRANSACTIONS);
            // Fixed-rate classifications are paid a flat rate, so a salary rise changes nothing
            // and no overtime back pay is due.
            if (Otceiling.LoadByKey(CLASSIFICATION_CODE) && (Otceiling.FIXRATE != 0) && (Otceiling.OT_CEILING_BASIC.Trim() == "3"))
            {
                return; //Means use fix capping
            }

            _P_DTRXOT PayTransOvertime = new _P_DTRXOT(CONNECTIONS, TRANSACTIONS);
            if (PayTransOvertime.LoadAllOTStartPeriod(EMPCODE, OTSTARTPERIOD, OTENDPERIOD, TRIAL_RAN))
            {
                PayTransOvertime.Rewind();
                for (int i = 0; i < PayTransOvertime.RowCount; i++)
                {
                    // Only periods before OTENDPERIOD count; reading stops at the first row at or
                    // after it.
                    if (!(int.Parse(PayTransOvertime.PERIOD) < int.Parse(OTENDPERIOD)))
                    {
                        break;
                    }

                    if (int.Parse(PayTransOvertime.PERIOD) == int.Parse(OTENDPERIOD))
                    {
                        if (PayTransOvertime.CYCLE == "M" && CYCLE == "E") 
                        {
                        }
                        else
                        {
                            PayTransOvertime.MoveNext();
                            continue;
                        }
                    }

                    _PPARA_OT PparaOt = new _PPARA_OT(CONNECTIONS, TRANSACTIONS);

                    if (PparaOt.RowCount > 0) PparaOt.ClearDataSet();
                    // When the profile defines this paycode, its factor, fund flag and "C" status
                    // must match; otherwise the transaction row's own factor and type are checked.
                    if (PparaOt.LoadByKey(PayTransOvertime.NO, PayTransOvertime.PAYCODE.Trim(), PROFILECODE))
                    {
                        PparaOt.Rewind();
                        if (PparaOt.OT_RATE == NOTFACTOR && PparaOt.IS_FUND == IsFund && PayTransOvertime.NO == Num && (PparaOt.OT_STATUS == "C"))
                            OTHOUR += PayTransOvertime.FREQUENCY;
                    }
                    else
                    {
                        if (PayTransOvertime.FACTOR == NOTFACTOR && PparaOt.IS_FUND == IsFund && PayTransOvertime.NO == Num && (PayTransOvertime.OT_TYPE == "C"))
                            OTHOUR += PayTransOvertime.FREQUENCY;

                    }

                    PayTransOvertime.MoveNext();
                }

            }
            // Hours found are priced by GetOTBackpay from INCREMENTOT, and the results add up
            // across the overtime types that BackPayOTSalary loops over.
            if (OTHOUR > 0)
                OTPAY += GetOTBackpay(NOTFACTOR);

            Otceiling = null;
        }

        /// <summary>
        /// Get Over Time Time Card
        /// </summary>
        /// <param name="NOTFACTOR"></param>
        public void GetOTHrsTimeCard(double NOTFACTOR)
        {

            //for DD/MM
            string StartPeriodMonth = STARTPERIOD.Substring(4, 2);
            // STARTPERIOD and ENDPERIOD must be at least six characters in yyyymm form; parsing
            // errors are rethrown wrapped.
            string StartPeriodYear = STARTPERIOD.Substring(0, 4);

            string EndPeriodMonth = ENDPERIOD.Substring(4, 2);
            string EndPeriodYear = ENDPERIOD.Substring(0, 4);

            int nStartMonth, nStartYear, nEndMonth, nEndYear, nDaysInMonth;
            try
            {
                nStartMonth = Convert.ToInt32(StartPeriodMonth);
                nStartYear = Convert.ToInt32(StartPeriodYear);

                nEndMonth = Convert.ToInt32(EndPeriodMonth);
                nEndYear = Convert.ToInt32(EndPeriodYear);
            }
            catch (Exception exTimecard)
            {
                throw new Exception("STARTPERIOD/ENDPERIOD variable data error. Leaves.cs(ln:2239). " + exTimecard.Message);
            }

            // The range runs from the first day of the start month to the last day of the end
            // month.
            nDaysInMonth = lib.DaysInMonth(nEndMonth, nEndYear);

            TIMECARD_OTHOUR = 0;
            DateTime StartDate;
            DateTime EndDate;

            StartDate = lib.ResetDateTime(StartPeriodMonth, WORKINGDAY_PER_MTH, StartPeriodYear);
            EndDate = lib.ResetDateTime(EndPeriodMonth, nDaysInMonth.ToString(), EndPeriodYear);

            _OTCEILING Otceiling = new _OTCEILING(CONNECTIONS, TRANSACTIONS);
            // Fixed-rate classifications get no timecard back pay, the same rule as in GetOTHrs.
            if (Otceiling.LoadByKey(CLASSIFICATION_CODE) && (Otceiling.FIXRATE != 0) && (Otceiling.OT_CEILING_BASIC.Trim() == "3"))
            {
                return; //Means use fix capping
            }

            _TIMECARD Timecard = new _TIMECARD(CONNECTIONS, TRANSACTIONS);
            if (Timecard.LoadByKey(EMPCODE, StartDate, EndDate))
            {
                for (int i = 0; i < Timecard.RowCount; i++)
                {

                    // Only factors 1, 1.5 and 2 collect hours; the 1.5 and 2 hours are weighted by
                    // their factor, e.g. 4 hours at 1.5 add 6, and any other factor collects
                    // nothing.
                    if (NOTFACTOR == 1)
                        TIMECARD_OTHOUR += Timecard.T10_HR;
                    else if (NOTFACTOR == 1.5)
                        TIMECARD_OTHOUR += (Timecard.T15_HR * 1.5);
                    else if (NOTFACTOR == 2)
                        TIMECARD_OTHOUR += (Timecard.T20_HR * 2);
                    Timecard.MoveNext();
                }
            }
            // Unlike GetOTHrs, this assigns OTPAY, so an earlier OTPAY total is replaced.
            if (TIMECARD_OTHOUR > 0)
                OTPAY = GetOTBackpayTimeCard(NOTFACTOR);

            Otceiling = null;
        }

        /// <summary>
        /// Get the Back Paying for OT
        /// </summary>
        /// <param name="NOTFACTOR">Method argument NOTFACTOR.</param>
        /// <returns>
        /// A double result.
        /// </returns>
        public double GetOTBackpay(double NOTFACTOR)
        {
            // Hourly increment rate rounded to DECIMALP, half-to-even, then times OTHOUR and
            // rounded to 2 places; monthly example: 200 × 12 × 1.5 / 2288 ≈ 1.5734, which becomes
            // 1.57 at DECIMALP 2 and 15.70 for 10 hours.
            double OTBackPay = 0;

            if (ISMONTHLYSTAFF && HRSWORKPERYEAR > 0)
            {
                OTBackPay = System.Math.Round(INCREMENTOT * MONTHPERYEAR * NOTFACTOR / HRSWORKPERYEAR, DECIMALP, MidpointRounding.ToEven) * OTHOUR;
                OTBackPay = Math.Round(OTBackPay, 2, MidpointRounding.ToEven);
            }
            else if (ISDAILYRATESTAFF)
            {
                // Daily-rated staff divide by HRSWORKPERDAY; if that is 0, double division yields
                // Infinity.
                OTBackPay = System.Math.Round(INCREMENTOT * NOTFACTOR / HRSWORKPERDAY, DECIMALP, MidpointRounding.ToEven) * OTHOUR;
                OTBackPay = Math.Round(OTBackPay, 2, MidpointRounding.ToEven);
            }
            else
            {
                OTBackPay = System.Math.Round(INCREMENTOT * NOTFACTOR, DECIMALP, MidpointRounding.ToEven) * OTHOUR;
                OTBackPay = Math.Round(OTBackPay, 2, MidpointRounding.ToEven);
            }

            return OTBackPay;
        }

        /// <summary>
        /// Get Back Paying for OT TIMECARD
        /// </summary>
        /// <param name="NOTFACTOR"></param>
        /// <returns></returns>
        public double GetOTBackpayTimeCard(double NOTFACTOR)
        {
            // Same structure as GetOTBackpay for timecard hours, except that the intermediate rate
            // is always rounded to 2 places and the daily-rated branch multiplies by
            // HRSWORKPERDAY.
            double OTBackPay = 0;

            if (ISMONTHLYSTAFF && HRSWORKPERYEAR > 0)
            {
                OTBackPay = System.Math.Round(INCREMENTOT * MONTHPERYEAR * NOTFACTOR / HRSWORKPERYEAR, 2, MidpointRounding.ToEven) * TIMECARD_OTHOUR;
                OTBackPay = Math.Round(OTBackPay, 2, MidpointRounding.ToEven);
            }
            else if (ISDAILYRATESTAFF)
            {
                OTBackPay = System.Math.Round(INCREMENTOT * NOTFACTOR * HRSWORKPERDAY, 2, MidpointRounding.ToEven) * TIMECARD_OTHOUR;
                OTBackPay = Math.Round(OTBackPay, 2, MidpointRounding.ToEven);
            }
            else
            {
                OTBackPay = System.Math.Round(INCREMENTOT * NOTFACTOR, 2, MidpointRounding.ToEven) * TIMECARD_OTHOUR;
                OTBackPay = Math.Round(OTBackPay, 2, MidpointRounding.ToEven);
            }

            return OTBackPay;
        }

        /// <summary>
        /// Get Start End Period
        /// </summary>
        /// <param name="ID">Method argument ID.</param>
        /// <returns>
        /// A System.Boolean value.
        /// </returns>
        public bool GetStartEndPeriod(int ID)
        {
            // Loads the progression record by career ID and sets the EF/PAY year, month and day
            // fields plus STARTPERIOD/ENDPERIOD; e.g. progression 2024-03-15 and pay-effective
            // 2024-06-01 give 202403 and 202406.
            bool Found;
            _EMP_PROS Emp_prosOt = new _EMP_PROS(CONNECTIONS, TRANSACTIONS);
            Emp_prosOt.LoadByKey(ID);

            EFYEAR = Emp_prosOt.PROGRESSION_DATE.Year;
            EFMONTH = Emp_prosOt.PROGRESSION_DATE.Month;
            PRODAY = Emp_prosOt.PROGRESSION_DATE.Day;
            PAYYEAR = Emp_prosOt.PAY_EFFECTIVE_DATE.Year;
            PAYMONTH = Emp_prosOt.PAY_EFFECTIVE_DATE.Month;
            PAYDAY = Emp_prosOt.PAY_EFFECTIVE_DATE.Day;

            STARTPERIOD = EFYEAR.ToString() + EFMONTH.ToString().PadLeft(2, '0');
            ENDPERIOD = PAYYEAR.ToString() + PAYMONTH.ToString().PadLeft(2, '0');

            // Singapore pay groups that do not start on day 1 map both dates to their pay-group
            // period through Com, so STARTPERIOD ends up as the progression period and
            // PAYYEAR/PAYMONTH follow the pay-effective period; ENDPERIOD keeps its calendar
            // value.
            if (PERIODSTARTDATE.Day != 1 && COUNTRY == "SINGAPORE")
            {
                STARTPERIOD = Com.GetOnlyPeriodFromDate(Emp_prosOt.PAY_EFFECTIVE_DATE, PAY_GROUP, PERIOD);
                PAYYEAR = int.Parse(STARTPERIOD.Substring(0, 4));
                PAYMONTH = int.Parse(STARTPERIOD.Substring(4, 2));

                STARTPERIOD = Com.GetOnlyPeriodFromDate(Emp_prosOt.PROGRESSION_DATE, PAY_GROUP, PERIOD);
                EFYEAR = int.Parse(STARTPERIOD.Substring(0, 4));
                EFMONTH = int.Parse(STARTPERIOD.Substring(4, 2));
            }

            // Malaysia with pay-group proration remaps only the start to its pay-group period.
            if (COUNTRY == "MALAYSIA" && Com.HIRE_TERMINATE_PRORATE == MY_PAYGROUP)
            {
                STARTPERIOD = Com.GetOnlyPeriodFromDate(Emp_prosOt.PROGRESSION_DATE, PAY_GROUP, PERIOD);
                EFYEAR = int.Parse(STARTPERIOD.Substring(0, 4));
                EFMONTH = int.Parse(STARTPERIOD.Substring(4, 2));
            }

            //not to compute if same day and month..
            if (lib.ResetDateTime(Emp_prosOt.PROGRESSION_DATE) == lib.ResetDateTime(Emp_prosOt.PAY_EFFECTIVE_DATE))
            {
                Found = false;
            }
            else if (int.Parse(ENDPERIOD) < int.Parse(STARTPERIOD) || int.Parse(STARTPERIOD) <= 0)
            {
                // An end before the start, or a start that parses as 0 or less, has no span to
                // back-pay.
                Found = false;
            }
            else
            {
                Found = true;
                // The overtime window is filled only once per instance, from the first record that
                // qualifies.
                if (OTSTARTPERIOD == "" || OTSTARTPERIOD == null) OTSTARTPERIOD = STARTPERIOD;
                if (OTENDPERIOD == "" || OTENDPERIOD == null) OTENDPERIOD = ENDPERIOD;

            }


            return Found;
        }

        /// <summary>
        /// Update Allowance
        /// </summary>
        /// <param name="CODE">Method argument CODE.</param>
        /// <param name="NAMOUNT">Method argument NAMOUNT.</param>
        /// <param name="BACKCODE">Method argument BACKCODE.</param>
        public void UpdateAllow(string CODE, double NAMOUNT, string BACKCODE)
        {
            // Upserts the allowance row for CODE with amount NAMOUNT for this employee and period,
            // applying the currency rules, a script override and rounding; the whole method runs
            // on the shared TablePayTRXAllowance, so that must exist.
            SM = new SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);

            if (TablePayTRXAllowance != null && TablePayTRXAllowance.RowCount > 0)
                TablePayTRXAllowance.ClearDataSet();

            // Default transaction currency; in multi-currency mode it is replaced by the
            // allowance's MULTI_CURR or the local currency, and BACK, BACKNCPF and BAOT always use
            // the employee currency.
            string cCurrCode = "SGD";

            if (IS_MULTI_CURRENCY == "MULTI")
            {
                _ALLOWNCE Allowance = new _ALLOWNCE(CONNECTIONS, TRANSACTIONS);
                if (Allowance.LoadByKey(CODE, Com.NYEAR.ToString()))
                {
                    cCurrCode = Allowance.MULTI_CURR.Trim() == string.Empty ? LOCAL_CURR_CODE : Allowance.MULTI_CURR.Trim();
                }

                if (CODE == "BACK" || CODE == "BACKNCPF" || CODE == "BAOT")
                    cCurrCode = FCURR_CODE;
            }

            if (!TablePayTRXAllowance.LoadByKey(PERIOD, CYCLE, EMPCODE, CODE, TRIAL_RAN))
            {
                TablePayTRXAllowance.AddNew();
                TablePayTRXAllowance.PAYCODE = CODE;
                TablePayTRXAllowance.AMT_EE = NAMOUNT;
                TablePayTRXAllowance.PERIOD = PERIOD;
                TablePayTRXAllowance.CYCLE = CYCLE;
                TablePayTRXAllowance.EMPCODE = EMPCODE;
            }
            else
            {
                TablePayTRXAllowance.PAYCODE = CODE;
                TablePayTRXAllowance.AMT_EE = NAMOUNT;
                TablePayTRXAllowance.PERIOD = TablePayTRXAllowance.PERIOD;
                TablePayTRXAllowance.CYCLE = TablePayTRXAllowance.CYCLE;
                TablePayTRXAllowance.EMPCODE = TablePayTRXAllowance.EMPCODE;
                TablePayTRXAllowance.ID = TablePayTRXAllowance.ID;

                // An existing row keeps its own transaction currency, which overrides the choice
                // made above.
                cCurrCode = TablePayTRXAllowance.SCURR_CODE;
            }



            // A nonzero script value replaces NAMOUNT only in AMT_EE; the foreign and converted
            // amounts below are still based on NAMOUNT.
            if (_SCRIPT_RUN && SM.GetValueFromFormulaCode(CODE, EMPCODE, PERIOD, CYCLE) != 0)
                TablePayTRXAllowance.AMT_EE = SM.GetValueFromFormulaCode(CODE, EMPCODE, PERIOD, CYCLE);

            TablePayTRXAllowance.FREQUENCY = TablePayTRXAllowance.FREQUENCY;
            TablePayTRXAllowance.RATE = TablePayTRXAllowance.RATE;
            TablePayTRXAllowance.NO = TablePayTRXAllowance.NO;
            TablePayTRXAllowance.DESCR = TablePayTRXAllowance.DESCR;
            TablePayTRXAllowance.COMPANY = _COMPANYCODE;
            TablePayTRXAllowance.DEPARTMENT = _DEPARTMENT;
            TablePayTRXAllowance.CATEGORY = _CATEGORY;
            TablePayTRXAllowance.COSTCENTER = _COSTCENTER;
            TablePayTRXAllowance.FCURR_CODE = _FCURR_CODE;
            TablePayTRXAllowance.OT_TYPE = TablePayTRXAllowance.OT_TYPE;
            TablePayTRXAllowance.SPLIT_AMT = TablePayTRXAllowance.SPLIT_AMT;
            TablePayTRXAllowance.BATCH_GROUP = _BATCH_GROUP;

            if (TRIAL_RUN) TablePayTRXAllowance.TRIAL_RUN = "T"; else TablePayTRXAllowance.TRIAL_RUN = "F";

            // GetExRate updates the NEXRATE property as a side effect; the rate stays 1 when any
            // currency code is blank or the transaction and employee currencies match.
            if (IS_MULTI_CURRENCY == "MULTI")
            {
                NEXRATE = GetExRate(cCurrCode);

                TablePayTRXAllowance.FCURR_CODE = FCURR_CODE;
                TablePayTRXAllowance.SCURR_CODE = cCurrCode;

                if (cCurrCode.Trim() != string.Empty && FCURR_CODE.Trim() != string.Empty && LOCAL_CURR_CODE.Trim() != string.Empty)
                {
                    //In some cases, FCURR_CODE is empty while LOCAL_CURR_CODE is filled.
                    //And its local currency.
                    if (string.IsNullOrEmpty(FCURR_CODE))
                        TablePayTRXAllowance.EXCHANGE_RATE = 1;
                    else if (cCurrCode.Trim() == FCURR_CODE.Trim())
                        TablePayTRXAllowance.EXCHANGE_RATE = 1;
                    else
                        TablePayTRXAllowance.EXCHANGE_RATE = NEXRATE;
                }
                else
                    TablePayTRXAllowance.EXCHANGE_RATE = 1;

                //If Local Currency is same as Foreign Currency, FAMOUNT_EE = AMT_EE
                if (cCurrCode.Trim() == FCURR_CODE.Trim())
                {
                    // Same currency: the foreign amount is NAMOUNT and the converted amount uses
                    // NEXRATE_LOCAL, e.g. 500 × 0.74 = 370; otherwise the foreign amount applies
                    // the exchange rate and the converted amount is NAMOUNT.
                    TablePayTRXAllowance.FAMOUNT_EE = NAMOUNT;
                    TablePayTRXAllowance.CV_AMT_EE = NAMOUNT * NEXRATE_LOCAL;
                }
                else
                {
                    TablePayTRXAllowance.FAMOUNT_EE = NAMOUNT * TablePayTRXAllowance.EXCHANGE_RATE;
                    TablePayTRXAllowance.CV_AMT_EE = NAMOUNT;
                }
            }
            else
            {
                // Outside multi-currency mode, a new row keeps the wrapper's defaults and an
                // existing row keeps its stored currency values.
                TablePayTRXAllowance.FAMOUNT_EE = TablePayTRXAllowance.FAMOUNT_EE;
                TablePayTRXAllowance.CV_AMT_EE = TablePayTRXAllowance.CV_AMT_EE;
                TablePayTRXAllowance.EXCHANGE_RATE = TablePayTRXAllowance.EXCHANGE_RATE;

                //May be refer from ytdempl or it will overwrite BASICSALARY currency..
                TablePayTRXAllowance.FCURR_CODE = TablePayTRXAllowance.FCURR_CODE;
                TablePayTRXAllowance.SCURR_CODE = TablePayTRXAllowance.SCURR_CODE;
            }

            lib = new Library();

            if (COUNTRY == "INDONESIA")
            {
                TablePayTRXAllowance.AMT_EE = Math.Round(TablePayTRXAllowance.AMT_EE, 0, MidpointRounding.AwayFromZero);
            }
            else
            {
                TablePayTRXAllowance.AMT_EE = lib.FltRound(lib.FltRound(TablePayTRXAllowance.AMT_EE, 2), 2);
            }

            TablePayTRXAllowance.CPFREFERENCE = _EMPLOYER_CPF_REF;

            TablePayTRXAllowance.Save(10);

            SM = null;
        }

        /// <summary>
        /// "DAILY" selects the day-rate formula code and any other value the NPL-rate code; a null
        /// code is returned as "".
        /// </summary>
        public string GetDailyRateFormulaType(string CTYPE)
        {
            if (CTYPE == "DAILY")
            {
                if (DAYRATE_FMLR_CODE != null) return DAYRATE_FMLR_CODE.Trim(); else return "";
            }
            else
            {
                if (NPLRATE_FMLR_CODE != null) return NPLRATE_FMLR_CODE.Trim(); else return "";
            }
        }

        /// <summary>
        /// Adds a system deduction row (paycode CFIELD, rate NRATE) for NFREQ days or hours;
        /// repeated calls with the same code and rate add to that row's frequency.
        /// </summary>
        protected void AppendAW(string CFIELD, double NRATE, double NFREQ)
        {
            SM = new SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);

            _ALLOWNCE Allow = new _ALLOWNCE(CONNECTIONS, TRANSACTIONS);
            _P_DTRXAW TrxAw = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            if (NFREQ != 0)
            {

                // System deduction rows are numbered downward from −993: a new row takes one below
                // the lowest existing number, e.g. −995 gives −996.
                int nNo = -993;

                // A missing allowance code for the year is created on the fly with IS_FUND "O",
                // taxable and other flags "F", and ERRMSG records that it was undefined.
                if (!Allow.LoadByKey(CFIELD.Trim(), PERIOD.Substring(0, 4)))
                {

                    _ERRMSG = CFIELD + "code undefined!. Please go to the Allowance Setup table to create the Allowance code.";

                    Allow.AddNew();
                    Allow.ID = Allow.ID;
                    Allow.ALLOW_CODE = CFIELD;
                    Allow.YEAR = PERIOD.Substring(0, 4);

                    if (CFIELD == "$DEDNPL" || CFIELD == "$DEDHRS")
                        Allow.DESC = "NPL INCREMENT DEDUCTION";
                    else if (CFIELD == "$DEDABS")
                        Allow.DESC = "ABSENT INCREMENT DEDUCTION";
                    else if (CFIELD == "$DEDINF")
                        Allow.DESC = "INFANT LEAVE DEDUCTION";
                    else
                        Allow.DESC = "";

                    Allow.IS_FUND = "O";
                    Allow.IS_TAX = 1;
                    Allow.IS_SDF = Allow.IS_SDF;
                    Allow.BFIELD = Allow.BFIELD;
                    Allow.IS_OT = "F";
                    Allow.IS_NSP = "F";
                    Allow.IS_NPL = "F";
                    Allow.IS_GRP = "F";
                    Allow.IS_GROSS = Allow.IS_GROSS;
                    Allow.IS_GROSS_RATEPAY = Allow.IS_GROSS_RATEPAY;
                    Allow.IS_MSO = Allow.IS_MSO;
                    Allow.IS_UNION = Allow.IS_UNION;
                    Allow.GLCODE = Allow.GLCODE;
                    Allow.GL_IDENTIFIER = Allow.GL_IDENTIFIER;
                    Allow.GROUPCODE = Allow.GROUPCODE;
                    Allow.RPTCODE = Allow.RPTCODE;
                    Allow.BACKALLOW = Allow.BACKALLOW;
                    Allow.IS_NPITEM = Allow.IS_NPITEM;
                    Allow.IS_CUSTOM = Allow.IS_CUSTOM;
                    Allow.IS_VOL = Allow.IS_VOL;
                    Allow.IS_SOCSO = Allow.IS_SOCSO;
                    Allow.IS_RECURRING = Allow.IS_RECURRING;
                    Allow.IS_PCB = Allow.IS_PCB;
                    Allow.IS_PCB_FREQ = Allow.IS_PCB_FREQ;
                    Allow.IS_FORMULA = Allow.IS_FORMULA;
                    Allow.IS_SHIFT = Allow.IS_SHIFT;
                    Allow.IS_ANL = Allow.IS_ANL;
                    Allow.IS_SICK_LV = Allow.IS_SICK_LV;
                    Allow.IS_ABSENT = Allow.IS_ABSENT;
                    Allow.IS_PRORATE = Allow.IS_PRORATE;
                    Allow.POPULATE = Allow.POPULATE;
                    Allow.ACTUAL_FORMULA = Allow.ACTUAL_FORMULA;
                    Allow.EA_IRA = Allow.EA_IRA;
                    Allow.TRNNO = Allow.TRNNO;
                    Allow.AMOUNT = Allow.AMOUNT;
                    Allow.RATE = Allow.RATE;
                    Allow.PAYCODE = Allow.PAYCODE;
                    Allow.FORMULA_CODE = Allow.FORMULA_CODE;
                    Allow.CROSS_RATE = Allow.CROSS_RATE;
                    Allow.Save();
                }

                if (TrxAw.RowCount > 0) TrxAw.ClearDataSet();

                if (TrxAw.LoadByMinKey993(PERIOD, CYCLE, EMPCODE, TRIAL_RAN))
                {
                    if (TrxAw.NO <= -993)
                        nNo = TrxAw.NO - 1;
                }
                if (TrxAw.RowCount > 0) TrxAw.ClearDataSet();

                // For hour-based allowance codes the daily rate is divided into hours, e.g. −80 /
                // 8 = −10; WORKINGHOURS must be nonzero for this.
                if (Allow.FACTOR_UNIT == "H") NRATE = NRATE / WORKINGHOURS; //if unit is H (hours) then divide by the normal hrs per day..

                // Rows match on both code and rate, so a different rate creates a separate row.
                if (!TrxAw.LoadByKey(PERIOD, CYCLE, EMPCODE, CFIELD, NRATE, TRIAL_RAN))
                {
                    TrxAw.AddNew();
                    TrxAw.EMPCODE = EMPCODE;
                    TrxAw.PERIOD = PERIOD;
                    TrxAw.CYCLE = CYCLE;
                    TrxAw.PAYCODE = CFIELD;
                    TrxAw.NO = nNo;
                    TrxAw.RATE = NRATE;
                }
                else
                {
                    TrxAw.ID = TrxAw.ID;
                    TrxAw.EMPCODE = TrxAw.EMPCODE;
                    TrxAw.PERIOD = TrxAw.PERIOD;
                    TrxAw.CYCLE = TrxAw.CYCLE;
                    TrxAw.PAYCODE = TrxAw.PAYCODE;
                    TrxAw.NO = TrxAw.NO;
                    TrxAw.RATE = TrxAw.RATE;
                }
                // Frequency builds up and the amount is rate × total frequency, e.g. an existing 2
                // days plus 1 at −100 gives −300; a zero rate leaves the amount at 0.
                if (NRATE != 0)
                {
                    TrxAw.FREQUENCY += NFREQ;
                    TrxAw.AMT_EE = NRATE * TrxAw.FREQUENCY;
                }
                else
                {
                    TrxAw.FREQUENCY = TrxAw.FREQUENCY;
                    TrxAw.AMT_EE = NRATE;
                }

                TrxAw.SPLIT_AMT = TrxAw.SPLIT_AMT;
                TrxAw.COMPANY = COMPANYCODE;
                TrxAw.DEPARTMENT = DEPARTMENT;
                TrxAw.EXCHANGE_RATE = TrxAw.EXCHANGE_RATE;
                TrxAw.CATEGORY = CATEGORY;
                TrxAw.COSTCENTER = COSTCENTER;
                TrxAw.FCURR_CODE = FCURR_CODE;
                TrxAw.OT_TYPE = "SYS";

                if (CFIELD == "$DEDNPL" || CFIELD == "$DEDHRS")
                    TrxAw.DESCR = "NPL INCREMENT DEDUCTION";
                else if (CFIELD == "$DEDABS")
                    TrxAw.DESCR = "ABSENT INCREMENT DEDUCTION";
                else if (CFIELD == "$DEDINF")
                    TrxAw.DESCR = "INFANT LEAVE INCREMENT DEDUCTION";
                else
                    TrxAw.DESCR = "";

                TrxAw.BATCH_GROUP = BATCH_GROUP;
                if (TRIAL_RUN) TrxAw.TRIAL_RUN = "T"; else TrxAw.TRIAL_RUN = "F";

                // A nonzero script value replaces the computed deduction.
                if (_SCRIPT_RUN && SM.GetValueFromFormulaCode(TrxAw.PAYCODE.Trim(), EMPCODE, PERIOD, CYCLE) != 0)
                    TrxAw.AMT_EE = SM.GetValueFromFormulaCode(TrxAw.PAYCODE.Trim(), EMPCODE, PERIOD, CYCLE);

                if (FCURR_CODE.Trim() != string.Empty && LOCAL_CURR_CODE.Trim() != string.Empty)
                {
                    //In some cases, FCURR_CODE is empty while LOCAL_CURR_CODE is filled.
                    //And its local currency.
                    if (string.IsNullOrEmpty(FCURR_CODE))
                        TrxAw.EXCHANGE_RATE = 1;
                    else if (LOCAL_CURR_CODE.Trim() == FCURR_CODE.Trim())
                        TrxAw.EXCHANGE_RATE = 1;
                    else
                        TrxAw.EXCHANGE_RATE = NEXRATE;
                }
                else
                {
                    TrxAw.EXCHANGE_RATE = 1;
                }

                // The foreign amount is converted only when both currency codes are set and
                // differ; the converted amount always equals AMT_EE.
                TrxAw.FAMOUNT_EE = TrxAw.AMT_EE;
                TrxAw.CV_AMT_EE = TrxAw.AMT_EE;
                if (FCURR_CODE.Trim() != string.Empty && LOCAL_CURR_CODE.Trim() != string.Empty && LOCAL_CURR_CODE.Trim() != FCURR_CODE.Trim())
                {
                    if (LOCAL_CURR_CODE.Trim() != FCURR_CODE.Trim())
                    {
                        TrxAw.FAMOUNT_EE = TrxAw.AMT_EE * TrxAw.EXCHANGE_RATE;
                    }
                }

                TrxAw.SCURR_CODE = LOCAL_CURR_CODE;
                TrxAw.FCURR_CODE = FCURR_CODE;

                lib = new Library();
                
                if (COUNTRY == "INDONESIA")
                {
                    TrxAw.AMT_EE = Math.Round(TrxAw.AMT_EE, 0, MidpointRounding.AwayFromZero);
                }
                else
                {
                    TrxAw.AMT_EE = lib.FltRound(lib.FltRound(TrxAw.AMT_EE, 2), 2);
                }

                TrxAw.CPFREFERENCE = _EMPLOYER_CPF_REF;

                TrxAw.Save(10);
            }

            SM = null;
        }

        /// <summary>
        /// Process LeaveRec for Leave days modification for increment purposes
        /// </summary>
        /// <param name="AdsQueryLeave"></param>
        protected void Process_leaveRec(_LEAV_TRX AdsQueryLeave, _PGRP_TRX PgrpTrx)
        {
            // Turns one NPL, NPLHOUR, ABSENT or INFANT leave row into a negative deduction at the
            // salary difference in BASESALARY; PERIODSTARTDATE, PERIODENDDATE and the working-day
            // fields are overwritten and must be restored by the caller.
            int dt, MONTHS, YEARS;
            string CLEAVECODE;

            if (AdsQueryLeave != null && AdsQueryLeave.LEAVE_CODE.Length>0)
                CLEAVECODE = AdsQueryLeave.LEAVE_CODE.Trim();
            else
                CLEAVECODE = "";

            string _cTempcleavecode = "";
            // Infant leave is priced like NPL but written under its own deduction code.
            if (CLEAVECODE == "INFANT")
            {
                _cTempcleavecode = CLEAVECODE;
                CLEAVECODE = "NPL";
            }

            if (CLEAVECODE == "NPL" || CLEAVECODE == "NPLHOUR" || CLEAVECODE == "ABSENT")
            {
                // NPLHOUR counts hours only; the other codes add DAY and HOUR together as the
                // frequency.
                if (CLEAVECODE == "NPLHOUR") NDAY = AdsQueryLeave.HOUR; else NDAY = AdsQueryLeave.DAY + AdsQueryLeave.HOUR;
                

                YEARS = AdsQueryLeave.DATE.Year;
                MONTHS = AdsQueryLeave.DATE.Month;
                dt = AdsQueryLeave.DATE.Day;

                // Starts with the calendar month of the leave date, then switches to the pay-group
                // period of the current payroll year that contains the date, if there is one.
                PERIODSTARTDATE = lib.ResetDateTime(MONTHS.ToString(), WORKINGDAY_PER_MTH, YEARS.ToString());
                PERIODENDDATE = lib.ResetDateTime(MONTHS.ToString(), lib.DaysInMonth(MONTHS, YEARS).ToString(), YEARS.ToString());
                if (PgrpTrx.LoadByKey(PAY_GROUP, Convert.ToInt16(PERIOD.Substring(0, 4)))) 
                {
                    if (PgrpTrx.RowCount > 0)
                    {
                        PgrpTrx.Rewind();
                        for (int i = 0; i < PgrpTrx.RowCount; i++)
                        {
                            if (AdsQueryLeave.DATE >= PgrpTrx.START_DATE && AdsQueryLeave.DATE <= PgrpTrx.END_DATE)
                            {
                                PERIODSTARTDATE = PgrpTrx.START_DATE;
                                PERIODENDDATE = PgrpTrx.END_DATE;
                                break;
                            }
                            PgrpTrx.MoveNext();
                        }
                    }
                }

                // The period's working days become the divisor for the daily rate, with nothing in
                // the second half.
                WORKDAYFHALF = Com.GetWorkingDay(PERIODSTARTDATE, PERIODENDDATE);
                WORKDAYSHALF = 0;
                Com.CLEAVECODE = CLEAVECODE;

                // The daily rate is rounded to DECIMALP + 1 places away from zero, then to
                // DECIMALP half-to-even, and negated so the row deducts.
                NRATE = System.Math.Round(System.Math.Round(Com.GetEmployeeDailyRate(BASESALARY, HRSWORKPERDAY, WKDAYVALUE, NWKMONTH, WORKDAYFHALF, WORKDAYSHALF,
                                LASTMTHNDAYS, DAYWORKPERWEEK, HRSWORKPERYEAR), DECIMALP + 1, MidpointRounding.AwayFromZero), DECIMALP, MidpointRounding.ToEven) * (-1);

                // Hourly NPL uses the annual hourly rate instead, e.g. 300 × 12 / 2400 = 1.50,
                // giving −1.50.
                if (CLEAVECODE == "NPLHOUR") NRATE = System.Math.Round((BASESALARY * 12 / HRSWORKPERYEAR), DECIMALP, MidpointRounding.ToEven) * (-1);

                if (CLEAVECODE == "NPL" && _cTempcleavecode == "")
                    AppendAW("$DEDNPL", NRATE, NDAY);
                else if (CLEAVECODE == "NPL" && _cTempcleavecode == "INFANT")
                    AppendAW("$DEDINF", NRATE, NDAY);
                else if (CLEAVECODE == "ABSENT")
                    AppendAW("$DEDABS", NRATE, NDAY);
                else if (CLEAVECODE == "NPLHOUR")
                    AppendAW("$DEDHRS", NRATE, NDAY);

                Com.CLEAVECODE = "";
            }
        }

        /// <summary>
        /// NPL Deduction by Increment (Refering on Current Year Salary)
        /// </summary> 
        protected void DeductNPL_BYINCREMENT()
        {
            // Deducts leave taken before this period at the amount of the latest salary rise:
            // BASESALARY is swapped for the rise, leave rows since the progression date are priced
            // by Process_leaveRec, and the period dates, salary and working days are then
            // restored.
            SM = new SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);
            _LEAV_TRX LeavTrx = new _LEAV_TRX(CONNECTIONS, TRANSACTIONS);
            _P_DTRXAW PTrxaw = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            _PGRP_TRX PgrpTrx = new _PGRP_TRX(CONNECTIONS, TRANSACTIONS);
            double ds;
            double WF;
            double WS;
            DateTime OLDPERIODSTARTDATE;
            DateTime OLDPERIODENDDATE;

            _EMP_PROS Emp_prosOt = new _EMP_PROS(CONNECTIONS, TRANSACTIONS);

            //Get latest pay effective date earlier than current period end period
            DateTime tDat;
            try
            {
                tDat = Convert.ToDateTime(lib.ResetDateTime(PERIODENDDATE));
            }
            catch (Exception exPROCESSOVERTIME)
            {
                throw new Exception("ENDPERIOD variable data error. Leaves.cs(ln:2659). " + exPROCESSOVERTIME.Message);
            }
            

            // Loads the latest salary changes with a pay-effective date no later than the period
            // end.
            if (Emp_prosOt.LoadByKeyPayEffective(EMPCODE, tDat))
            {
                int OLDPERIOD, NEWPERIOD;
                DateTime EFDATEOLD, EFDATENEW;
                try
                {
                    // The progression and pay-effective dates are turned into yyyymm integers so
                    // they can be compared with PERIOD.
                    EFDATEOLD = Emp_prosOt.PROGRESSION_DATE;
                    OLDPERIOD = Convert.ToInt32(EFDATEOLD.Year.ToString() + EFDATEOLD.Month.ToString().PadLeft(2, '0'));
                    EFDATENEW = Emp_prosOt.PAY_EFFECTIVE_DATE;
                    NEWPERIOD = Convert.ToInt32(EFDATENEW.Year.ToString() + EFDATENEW.Month.ToString().PadLeft(2, '0'));
                }
                catch (Exception exPROCESSOVERTIME)
                {
                    throw new Exception("EMP_PROS.PROGRESSION_DATE/PAY_EFFECTIVE_DATE variable data error. Leaves.cs(ln:2670). " + exPROCESSOVERTIME.Message);
                }

                int intPERIOD;
                try
                {
                    intPERIOD = Convert.ToInt32(PERIOD);
                }
                catch (Exception exPROCESSOVERTIME)
                {
                    throw new Exception("PERIOD variable data error. Leaves.cs(ln:2682). " + exPROCESSOVERTIME.Message);
                }

                //make sure it is not going to process at the new month
                if (OLDPERIOD != NEWPERIOD && intPERIOD <= NEWPERIOD)
                {
                    // Runs only for a backdated change whose pay-effective month has not yet
                    // passed; the saved values are put back at the end.
                    OLDPERIODSTARTDATE = PERIODSTARTDATE;
                    OLDPERIODENDDATE = PERIODENDDATE;
                    ds = BASESALARY;
                    WF = WORKDAYFHALF;
                    WS = WORKDAYSHALF;

                    /* rollback the basic salary to previous rate (salary point) and days to the gross days earlier
                    the current basic rate - previous basic rate should have the adjustment made, and the current gorss days back to previous gross days*/

                    PROGRESSION_DATE = Emp_prosOt.PROGRESSION_DATE;
                    PAY_EFFECTIVE_DATE = Emp_prosOt.PAY_EFFECTIVE_DATE;
                    // With an earlier record, the rise is the current basic minus that record's
                    // new salary (0 when the latest increment is not positive); with a single
                    // record it is the current basic minus the old salary, e.g. 3300 − 3000 = 300.
                    if (Emp_prosOt.RowCount > 1)
                    {
                        double nInc = Emp_prosOt.INCREMENT_AMT;
                        Emp_prosOt.MoveNext();
                        if (nInc > 0)
                            BASESALARY = BASESALARY - Emp_prosOt.NEW_SALARY;
                        else BASESALARY = 0;
                    }
                    else
                        BASESALARY = BASESALARY - Emp_prosOt.OLD_SALARY;

                    if (BASESALARY > 0)
                    {
                        // Only progression dates before this period have past leave to deduct; the
                        // window ends the day before the period start.
                        if (PROGRESSION_DATE < PERIODSTARTDATE)
                        {
                            DateTime tEmpPros = PERIODSTARTDATE.AddDays(-1);

                            // Under _TORMENEX_ENABLED the window instead ends on the last day of
                            // the month before the pay-effective month.
                            if (TORMENEX_ENABLED) {
                                tEmpPros = new DateTime(PAY_EFFECTIVE_DATE.Year, PAY_EFFECTIVE_DATE.Month, 1).AddDays(-1);
                            }

                            if (LeavTrx.LoadByKeyLeave(EMPCODE, PROGRESSION_DATE, tEmpPros))
                            {
                                // Existing system and prorated deductions for the period are
                                // deleted before the leave rows are reprocessed, so rerunning does
                                // not add duplicates; this only happens when leave rows are found.
                                PTrxaw.DeleteDirectSysDeduct(PERIOD, CYCLE, EMPCODE, true);
                                PTrxaw.DeleteDirectProratedDeduction(PERIOD, CYCLE, EMPCODE, false);
                                for (int DL = 0; DL < LeavTrx.RowCount; DL++)
                                {
                                    Process_leaveRec(LeavTrx, PgrpTrx);
                                    LeavTrx.MoveNext();
                                }
                            }
                        }
                    }
                    PERIODSTARTDATE = OLDPERIODSTARTDATE;
                    PERIODENDDATE = OLDPERIODENDDATE;
                    BASESALARY = ds;
                    WORKDAYFHALF = WF;
                    WORKDAYSHALF = WS;
                }
            }
            SM = null;
        }

        /// <summary>
        /// Caps overtime hours at MAXHOUR across cycles in the period and moves the excess amount
        /// into the OT allowance. Returns 1 when within the cap, 3 after trimming, 0 when nothing
        /// loads or MAXHOUR is 0 with other cycles already over, and −1 when other cycles alone
        /// exceed it.
        /// </summary>
        public double ComputeOTMaxEmployee(double MAXHOUR)
        {
            double Value = 0;
            double Cs1 = 0;
            double cYTDCs1 = 0;
            double NDeduct = 0;
            double nFrequency = 0;
            double nRate = 0;
            double nAllowAmt = 0;
            double nDeduct = 0;

            int nID = 0;
            int pID = 0;
            double uFrequency = 0;
            double oAmt = 0;

            string OTCODE = "OTALLW";
            if (OTALLOWCODE.Trim() != string.Empty) OTCODE = OTALLOWCODE;

            _P_DTRXOT Ds = new _P_DTRXOT(CONNECTIONS, TRANSACTIONS);

            // Creates the shared allowance wrapper when it is missing, because this may run after
            // GeneratePayTransaction has dropped it.
            if (TablePayTRXAllowance == null || TablePayTRXAllowance.CONNECTIONS == null)
            {
                TablePayTRXAllowance = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            }

            DataTable dt=new DataTable();
            if (Ds.LoadOTMaxFrequency(EMPCODE, PERIOD, TRIAL_RAN))
            {

                dt = Ds.GetDataSet.Tables[0];

                if(dt != null && dt.Rows.Count > 0)
                {
                    // Compute returns DBNull when no rows match, and its empty ToString is treated
                    // as 0; Cs1 holds the other cycles' hours and cYTDCs1 this cycle's.
                    object cs1 = dt.Compute("SUM(FREQUENCY)", "CYCLE<>'"+ CYCLE +"'");
                    object ycscs1 = dt.Compute("SUM(FREQUENCY)", "CYCLE='" + CYCLE + "'");

                    Cs1 = cs1.ToString() == string.Empty?0: lib.FltRound(Convert.ToDouble(cs1),2);
                    cYTDCs1 = ycscs1.ToString() == string.Empty ? 0 : lib.FltRound(Convert.ToDouble(ycscs1),2);
                }

                Ds.ClearDataSet();
                if (Cs1 <= MAXHOUR)
                {
                    // Example: cap 72, other cycles 30 and this cycle 50 gives an excess of 8
                    // hours, which is trimmed from this cycle's rows.
                    if (MAXHOUR - (cYTDCs1 + Cs1) >= 0)
                    {
                        Value = 1;
                    }
                    else
                    {
                        Value = 3;
                        nFrequency = 0;
                        nRate = 0;
                        oAmt = 0;
                        NDeduct = 0;
                        nDeduct = cYTDCs1 + Cs1 - MAXHOUR;
                        uFrequency = 0;
                        /***Update nDeduct into	last Transaction record***/
                        //Loading All OT
                        Ds.DeleteOTMaxAllow(EMPCODE, CYCLE, PERIOD);
                        Ds.ClearDataSet();
                        // Earlier cap allowances are deleted first, then this cycle's overtime
                        // rows are walked in load order, taking the excess out of them.
                        if (Ds.LoadOTMax(EMPCODE, PERIOD, CYCLE, TRIAL_RAN))
                        {
                            Ds.Rewind();
                            for (int i = 0; i < Ds.RowCount; i++)
                            {
                                nID = Ds.ID;
                                nFrequency = Ds.FREQUENCY;
                                nRate = Ds.RATE;
                                oAmt = Ds.AMT_EE;
                                NDeduct = 0;
                                _P_DTRXOT TempDs = new _P_DTRXOT(CONNECTIONS, TRANSACTIONS);
                                // A row that covers the remaining excess keeps only its remaining
                                // hours: 10 hours at 15 with 8 to remove keeps 2 hours (30.00) and
                                // moves 120.00 into the allowance; after that nothing more is
                                // removed.
                                if (nFrequency >= nDeduct)
                                {
                                    //to be used to update Daily Pay Transaction
                                    nDeduct = nFrequency - nDeduct;
                                    NDeduct = nRate * nDeduct;
                                    TempDs.ClearDataSet();
                                    if (TempDs.LoadOTMaxID(EMPCODE, PERIOD, OTCODE, CYCLE, TRIAL_RAN))
                                    {
                                        pID = TempDs.ID;
                                        uFrequency = TempDs.AMT_EE; // == ALLOWTOTAL fields

                                        Ds.ID = nID;
                                        Ds.FREQUENCY = nDeduct;
                                        Ds.AMT_EE = NDeduct;
                                        Ds.FAMOUNT_EE = 0;
                                        Ds.Save(3);

                                        if (pID > 0)
                                        {
                                            Ds.ID = pID;
                                            // The moved amount is added to the existing OT
                                            // allowance row found by LoadOTMaxID and then rounded.
                                            Ds.AMT_EE = uFrequency + nRate * (nFrequency - nDeduct);
                                            if (COUNTRY == "INDONESIA")
                                            {
                                                Ds.AMT_EE = Math.Round(Ds.AMT_EE, 0, MidpointRounding.AwayFromZero);
                                            }
                                            else
                                            {
                                                Ds.AMT_EE = lib.FltRound(lib.FltRound(Ds.AMT_EE, 2), 2);
                                            }
                                            Ds.FAMOUNT_EE = 0;
                                            Ds.Save(4);
                                        }
                                        else
                                        {
                                            if (TablePayTRXAllowance != null && TablePayTRXAllowance.RowCount > 0) TablePayTRXAllowance.ClearDataSet();

                                            CODE = "OTALLW";
                                            if (OTALLOWCODE.Trim() != string.Empty) CODE = OTALLOWCODE;

                                            // With no allowance row yet, a new one is created
                                            // carrying the moved amount.
                                            nAllowAmt = nRate * (nFrequency - nDeduct);
                                            if (!TablePayTRXAllowance.LoadByKey(PERIOD, CYCLE, EMPCODE, CODE, TRIAL_RAN))
                                            {
                                                TablePayTRXAllowance.AddNew();
                                                TablePayTRXAllowance.PAYCODE = CODE;
                                                TablePayTRXAllowance.AMT_EE = nAllowAmt;
                                                TablePayTRXAllowance.PERIOD = PERIOD;
                                                TablePayTRXAllowance.CYCLE = CYCLE;
                                                TablePayTRXAllowance.EMPCODE = EMPCODE;
                                                TablePayTRXAllowance.AMT_ER = 0;
                                                TablePayTRXAllowance.NO = 77777;
                                                TablePayTRXAllowance.COMPANY = _COMPANYCODE;
                                                TablePayTRXAllowance.DEPARTMENT = _DEPARTMENT;
                                                TablePayTRXAllowance.CATEGORY = _CATEGORY;
                                                TablePayTRXAllowance.COSTCENTER = _COSTCENTER;

                                                TablePayTRXAllowance.TRANSTYPE = "ALLOW";
                                                TablePayTRXAllowance.RATE = TablePayTRXAllowance.RATE;
                                                TablePayTRXAllowance.FREQUENCY = TablePayTRXAllowance.FREQUENCY;
                                                TablePayTRXAllowance.DESCR = TablePayTRXAllowance.DESCR;
                                                TablePayTRXAllowance.OT_TYPE = TablePayTRXAllowance.OT_TYPE;
                                                TablePayTRXAllowance.SPLIT_AMT = TablePayTRXAllowance.SPLIT_AMT;


                                                TablePayTRXAllowance.EXCHANGE_RATE = 1;
                                                TablePayTRXAllowance.FAMOUNT_EE = TablePayTRXAllowance.AMT_EE;
                                                TablePayTRXAllowance.CV_AMT_EE = TablePayTRXAllowance.AMT_EE;
                                                TablePayTRXAllowance.SCURR_CODE = FCURR_CODE;
                                                TablePayTRXAllowance.FCURR_CODE = FCURR_CODE;
                                                TablePayTRXAllowance.BATCH_GROUP = _BATCH_GROUP;

                                                if (TRIAL_RUN) TablePayTRXAllowance.TRIAL_RUN = "T"; else TablePayTRXAllowance.TRIAL_RUN = "F";
                                                lib = new Library();
                                                if (COUNTRY == "INDONESIA")
                                                {
                                                    TablePayTRXAllowance.AMT_EE = Math.Round(TablePayTRXAllowance.AMT_EE, 0, MidpointRounding.AwayFromZero);
                                                }
                                                else
                                                {
                                                    TablePayTRXAllowance.AMT_EE = lib.FltRound(lib.FltRound(TablePayTRXAllowance.AMT_EE, 2), 2);
                                                }

                                                TablePayTRXAllowance.CPFREFERENCE = _EMPLOYER_CPF_REF;
                                                TablePayTRXAllowance.SPLIT_AMT = "F";
                                                TablePayTRXAllowance.Save(10);

                                                // Leaves the row loop once a new allowance row has
                                                // been created.
                                                break;
                                            }
                                        }
                                    }
                                    nDeduct = 0;
                                    TempDs = null;
                                }
                                else
                                {
                                    //Get the Previous Frequency..

                                    nDeduct = nDeduct - nFrequency;
                                    // A row smaller than the remaining excess is zeroed and its
                                    // whole amount moves to the allowance; the rest of the excess
                                    // carries on to the next row.
                                    NDeduct = nRate * nFrequency;

                                    TempDs.ClearDataSet();
                                    if (TempDs.LoadOTMaxID(EMPCODE, PERIOD, CYCLE, TRIAL_RAN))
                                    {
                                        pID = TempDs.ID;
                                        uFrequency = TempDs.AMT_EE; // == ALLOWTOTAL field

                                        Ds.ID = nID;
                                        Ds.FREQUENCY = 0;
                                        Ds.AMT_EE = 0;
                                        Ds.FAMOUNT_EE = 0;
                                        Ds.Save(3);

                                        if (pID > 0)
                                        {
                                            Ds.ID = pID;
                                            Ds.FAMOUNT_EE = 0;
                                            Ds.AMT_EE = uFrequency + NDeduct;
                                            if (COUNTRY == "INDONESIA")
                                            {
                                                Ds.AMT_EE = Math.Round(Ds.AMT_EE, 0, MidpointRounding.AwayFromZero);
                                            }
                                            else
                                            {
                                                Ds.AMT_EE = lib.FltRound(lib.FltRound(Ds.AMT_EE, 2), 2);
                                            }
                                            Ds.Save(4);
                                        }
                                        else
                                        {
                                            if (TablePayTRXAllowance != null && TablePayTRXAllowance.RowCount > 0) TablePayTRXAllowance.ClearDataSet();

                                            CODE = "OTALLW";
                                            if (OTALLOWCODE.Trim() != string.Empty) CODE = OTALLOWCODE;

                                            nAllowAmt = NDeduct;
                                            if (!TablePayTRXAllowance.LoadByKey(PERIOD, CYCLE, EMPCODE, CODE, TRIAL_RAN))
                                            {
                                                TablePayTRXAllowance.AddNew();
                                                TablePayTRXAllowance.PAYCODE = CODE;
                                                TablePayTRXAllowance.AMT_EE = nAllowAmt;
                                                TablePayTRXAllowance.PERIOD = PERIOD;
                                                TablePayTRXAllowance.CYCLE = CYCLE;
                                                TablePayTRXAllowance.EMPCODE = EMPCODE;
                                                TablePayTRXAllowance.AMT_ER = 0;
                                                TablePayTRXAllowance.NO = 77777;
                                                TablePayTRXAllowance.COMPANY = _COMPANYCODE;
                                                TablePayTRXAllowance.DEPARTMENT = _DEPARTMENT;
                                                TablePayTRXAllowance.CATEGORY = _CATEGORY;
                                                TablePayTRXAllowance.COSTCENTER = _COSTCENTER;

                                                TablePayTRXAllowance.TRANSTYPE = "ALLOW";
                                                TablePayTRXAllowance.RATE = TablePayTRXAllowance.RATE;
                                                TablePayTRXAllowance.FREQUENCY = TablePayTRXAllowance.FREQUENCY;
                                                TablePayTRXAllowance.DESCR = TablePayTRXAllowance.DESCR;
                                                TablePayTRXAllowance.OT_TYPE = TablePayTRXAllowance.OT_TYPE;


                                                TablePayTRXAllowance.EXCHANGE_RATE = 1;
                                                TablePayTRXAllowance.FAMOUNT_EE = TablePayTRXAllowance.AMT_EE;
                                                TablePayTRXAllowance.CV_AMT_EE = TablePayTRXAllowance.AMT_EE;
                                                TablePayTRXAllowance.SCURR_CODE = FCURR_CODE;
                                                TablePayTRXAllowance.FCURR_CODE = FCURR_CODE;
                                                TablePayTRXAllowance.BATCH_GROUP = _BATCH_GROUP;
                                                if (TRIAL_RUN) TablePayTRXAllowance.TRIAL_RUN = "T"; else TablePayTRXAllowance.TRIAL_RUN = "F";
                                                lib = new Library();
                                                if (COUNTRY == "INDONESIA")
                                                {
                                                    TablePayTRXAllowance.AMT_EE = Math.Round(TablePayTRXAllowance.AMT_EE, 0, MidpointRounding.AwayFromZero);
                                                }
                                                else
                                                {
                                                    TablePayTRXAllowance.AMT_EE = lib.FltRound(lib.FltRound(TablePayTRXAllowance.AMT_EE, 2), 2);
                                                }

                                                TablePayTRXAllowance.CPFREFERENCE = _EMPLOYER_CPF_REF;
                                                TablePayTRXAllowance.SPLIT_AMT = "F";
                                                TablePayTRXAllowance.Save(10);
                                            }
                                        }
                                    }
                                    TempDs = null;
                                }
                                Ds.MoveNext();
                            }

                        }


                        // In multi-currency mode the allowance row's foreign and converted amounts
                        // are rewritten afterwards from its final AMT_EE, converting with
                        // NEXRATE_LOCAL when the currencies differ.
                        if (IS_MULTI_CURRENCY.Trim() == "MULTI" && FCURR_CODE.Trim() != string.Empty && LOCAL_CURR_CODE.Trim() != string.Empty)
                        {
                            //UPDATE on the Foreign code
                            if (TablePayTRXAllowance != null && TablePayTRXAllowance.RowCount > 0) TablePayTRXAllowance.ClearDataSet();

                            if (TablePayTRXAllowance.LoadByKey(PERIOD, CYCLE, EMPCODE, CODE, TRIAL_RAN))
                            {
                                if (TablePayTRXAllowance.ID > 0)
                                {
                                    Ds.ID = TablePayTRXAllowance.ID;
                                    Ds.AMT_EE = TablePayTRXAllowance.AMT_EE;
                                    Ds.FAMOUNT_EE = TablePayTRXAllowance.AMT_EE;

                                    if (LOCAL_CURR_CODE.Trim() != FCURR_CODE.Trim())
                                    {
                                        Ds.CV_AMT_EE = TablePayTRXAllowance.AMT_EE * NEXRATE_LOCAL;
                                        Ds.CV_AMT_EE = lib.FltRound(Ds.CV_AMT_EE, 2);
                                    }
                                    else
                                        Ds.CV_AMT_EE = TablePayTRXAllowance.AMT_EE;

                                    Ds.Save(6);
                                }
                            }
                        }

                    }
                }
                else if (MAXHOUR == 0)
                {
                    Value = 0;
                }
                else if (Cs1 > MAXHOUR)
                {
                    Value = -1;
                }
                else
                {
                    Value = -2;
                }
            }
            return Value;
        }

        /// <summary>
        /// Loads the rate from the transaction currency to the employee currency for the period; in
        /// every other case, including matching codes, it returns the current NEXRATE unchanged.
        /// </summary>
        private double GetExRate(string TransactionCode)
        {

            _EXRATE ExchangeRateNew = new _EXRATE(CONNECTIONS, TRANSACTIONS);

            if (IS_MULTI_CURRENCY.Trim() == "MULTI")
            {
                if (LOCAL_CURR_CODE.Trim() != string.Empty && TransactionCode.Trim() != string.Empty)
                {
                    if (FCURR_CODE.Trim().ToUpper() != TransactionCode.Trim().ToUpper())
                    {
                        ExchangeRateNew.LoadByKey(TransactionCode, FCURR_CODE, PERIOD);
                        NEXRATE = ExchangeRateNew.EX_RATE;
                    }
                }
            }


            return NEXRATE;
        }


        /// <summary>
        /// Caps basic + overtime + OT allowance at the OT_CEILING_MAX of the employee's CATEGORY
        /// row, taking the excess first from the allowance and then from overtime rows, and adds
        /// the overtime that remains into the CPF and MSO wage totals.
        /// </summary>
        public void ProcessWorkMenCapping(string CategoryCode)
        {
            double dWorkmen = 0;
            string cWorkMenCode = "";
            _P_DTRXOT DtxOT = new _P_DTRXOT(CONNECTIONS, TRANSACTIONS);
            _OTCEILING OTCeil = new _OTCEILING(CONNECTIONS, TRANSACTIONS);
            _P_DTRXAW PDTrnx = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);

            // "SE" staff are not capped and their overtime is not added to the wage totals here.
            if (PAY_TYPE.Trim() == "SE") return;    //...because 'SE' is directly minimum, so no need to process.

            string CODE = "OTALLW";
            if (OTALLOWCODE.Trim() != string.Empty) CODE = OTALLOWCODE;
            double TamountAW = 0;
            int nId = 0;
            // Reads the existing OT allowance amount and ID from the first row returned, if any.
            if (PDTrnx.LoadByKey(PERIOD, CYCLE, EMPCODE, CODE, TRIAL_RAN))
            {
                DataTable dAW = new DataTable();
                if(PDTrnx.GetDataSet.Tables.Count>0)
                {
                    dAW = PDTrnx.GetDataSet.Tables[0];
                    TamountAW = Convert.ToDouble(dAW.Rows[0]["AMT_EE"]);
                    nId = Convert.ToInt32(dAW.Rows[0]["ID"]);
                }
            }

            DataTable dOT = new DataTable();
            double TamountOT = 0;
            // Totals the overtime amounts that are subject to workmen capping.
            if (DtxOT.LoadOverTimeForWorkMan(PERIOD, CYCLE, EMPCODE, TRIAL_RAN))
            {
                if(DtxOT.GetDataSet.Tables.Count>0)
                {
                    dOT = DtxOT.GetDataSet.Tables[0];
                    if(dOT != null && dOT.Rows.Count > 0)
                    {
                        TamountOT = Convert.ToDouble(dOT.Compute("SUM(AMT_EE)", ""));
                    }
                }
            }

            if (TamountOT == 0 && TamountAW == 0) return;

            // The ceiling comes from the CATEGORY property; a missing row or a 0 max means no cap,
            // so overtime is only counted into wages.
            if (!OTCeil.LoadByCode(CATEGORY))
                dWorkmen = 0;
            else
                dWorkmen = OTCeil.OT_CEILING_MAX;

            if (dWorkmen == 0)
            {
                //...Processing the SUBJECT to Over Time...
                LoopOverTime(dOT);
            }
            else
            {
                Dictionary<string, object> WhereData = new Dictionary<string, object>();
                Dictionary<string, object> UpdateData = new Dictionary<string, object>();
                WhereData.Add("ID", nId);
                if ((BASESALARY + TamountOT + TamountAW) > dWorkmen)
                {
                    // Example: basic 2000 + OT 600 + allowance 200 against a cap of 2500 gives an
                    // excess of 300, rounded to 2 places.
                    double AdjustAmount = BASESALARY + TamountAW + TamountOT - dWorkmen;
                    AdjustAmount = lib.FltRound(lib.FltRound(AdjustAmount, 2), 2);
                    // When the excess is larger than the allowance, the allowance row is deleted
                    // and the rest, 100 in the example, is cut from overtime rows in order.
                    if (AdjustAmount > 0 && AdjustAmount > TamountAW)
                    {
                        string sSQLUpdate;

                        //...Get Rid of All the Allowance...
                        if (nId > 0)
                        {
                            sSQLUpdate = PDTrnx.PrepareDeleteStatement("P_HTRX", WhereData);
                            PDTrnx.ExecutePreparedStatement(sSQLUpdate, WhereData);
                        }

                        //...Get Back the Allowance AMOUNT to Over TIME...
                        AdjustAmount = AdjustAmount - TamountAW;

                        //...Subtract with Normal OT
                        if (dOT != null && dOT.Rows.Count > 0)
                        {
                            // Each overtime row's fund and SOCSO flags are looked up in
                            // COMPANYOTTABLE by its type number; no match leaves them blank, and
                            // then nothing is added to wages.
                            foreach (DataRow dr in dOT.Rows)
                            {
                                Dictionary<string, object> WData = new Dictionary<string, object>();
                                Dictionary<string, object> UData = new Dictionary<string, object>();

                                int nOTID = Convert.ToInt32(dr["ID"]);
                                double dOTFrequency = Convert.ToDouble(dr["AMT_EE"]);
                                double dOTRate = Convert.ToDouble(dr["RATE"]);
                                string NOWOTType = dr["NO"].ToString().Trim();

                                string IsFund = "";
                                string IsSocso = "";
                                if (COMPANYOTTABLE != null && COMPANYOTTABLE.Rows.Count>0)
                                {
                                    DataRow[] drCom = COMPANYOTTABLE.Select("OTTYPE='" + NOWOTType + "'");
                                    if(drCom != null && drCom.Length > 0)
                                    {
                                        IsFund = drCom[0]["IS_FUND"].ToString().Trim();
                                        IsSocso = drCom[0]["IS_SOCSO"].ToString().Trim();
                                    }
                                }


                                // The variable named as a frequency holds the row amount. A row
                                // smaller than the remaining excess is zeroed and left out of
                                // wages.
                                if (AdjustAmount > dOTFrequency)
                                {

                                    AdjustAmount = AdjustAmount - dOTFrequency;

                                    WData.Add("ID", nOTID);

                                    UData.Add("FREQUENCY",0);
                                    UData.Add("AMT_EE",0);

                                    cWorkMenCode = DtxOT.PrepareUpdateStatement("P_HTRX", UData, WData);
                                    UData.Add("ID", nOTID);
                                    DtxOT.ExecutePreparedStatement(cWorkMenCode, UData);
                                }
                                else if (AdjustAmount > 0)
                                {
                                    // The row that absorbs the last part of the excess keeps
                                    // amount − excess, with hours = amount / rate rounded to
                                    // Com.DECIMALP; e.g. 150 − 100 = 50 at rate 25 gives 2 hours,
                                    // and that amount is added to wages.
                                    dOTFrequency = dOTFrequency - AdjustAmount;
                                    Double nHourFreq = dOTFrequency / dOTRate;
                                    nHourFreq = Math.Round(nHourFreq, Com.DECIMALP, MidpointRounding.AwayFromZero);

                                    dOTFrequency = Math.Round(dOTFrequency, Com.DECIMALP, MidpointRounding.AwayFromZero);

                                    GetCpfWage(IsSocso, IsFund, dOTFrequency);

                                    WData.Add("ID", nOTID);

                                    UData.Add("FREQUENCY", nHourFreq);
                                    UData.Add("AMT_EE", dOTFrequency);

                                    cWorkMenCode = DtxOT.PrepareUpdateStatement("P_HTRX", UData, WData);
                                    UData.Add("ID", nOTID);
                                    DtxOT.ExecutePreparedStatement(cWorkMenCode, UData);


                                    AdjustAmount = 0;

                                }
                                else
                                {

                                    // Rows after the excess is used up stay unchanged and count
                                    // fully toward wages.
                                    GetCpfWage(IsSocso, IsFund, dOTFrequency);
                                }


                            }
                        }
                    }
                    else
                    {
                        // An excess no bigger than the allowance only lowers the allowance, e.g.
                        // 200 − 150 = 50, and all overtime counts toward wages.
                        TamountAW = TamountAW - AdjustAmount;
                        UpdateData.Add("AMT_EE", TamountAW);
                        cWorkMenCode = PDTrnx.PrepareUpdateStatement("P_HTRX", UpdateData,WhereData);
                        UpdateData.Add("ID", nId);
                        PDTrnx.ExecutePreparedStatement(cWorkMenCode, UpdateData);

                        //...Processing the SUBJECT to Over Time...
                        LoopOverTime(dOT);
                    }
                }
                else
                {
                    //...Processing the SUBJECT to Over Time...
                    LoopOverTime(dOT);
                }

            }
        }

        /// <summary>
        /// Adds an overtime amount to MSOWAGE when SOCSO-flagged and FUND_CLASS is not "A", and to
        /// the CPF totals as ordinary ("O") or additional ("A") wage, updating the foreign-currency
        /// copies too.
        /// </summary>
        private void GetCpfWage(string IsSocso, string IsFund, double Amt)
        {
            if (IsSocso == "T" && FUND_CLASS != "A")
            {
                MSOWAGE += Amt;
            }
            if (IsFund == "O")
            {
                CPFWAGE += Amt;
                CPFORDWAGE += Amt;

                FCPFWAGE += Amt;
                FCPFOWWAGE += Amt;
            }
            if (IsFund == "A")
            {
                CPFWAGE += Amt;
                CPFAWWAGE += Amt;

                FCPFWAGE += Amt;
                FCPFAWWAGE += Amt;
            }
        }

        /// <summary>
        /// Adds every overtime row's amount to the wage totals using its type's flags; rows whose
        /// type is not in COMPANYOTTABLE add nothing.
        /// </summary>
        private void LoopOverTime(DataTable dOT)
        {
            if (dOT != null && dOT.Rows.Count > 0)
            {
                foreach (DataRow dr in dOT.Rows)
                {
                    double dOTFrequency = Convert.ToDouble(dr["AMT_EE"]);
                    string NOWOTType = dr["NO"].ToString().Trim();

                    string IsFund = "";
                    string IsSocso = "";
                    if (COMPANYOTTABLE != null && COMPANYOTTABLE.Rows.Count > 0)
                    {
                        DataRow[] drCom = COMPANYOTTABLE.Select("OTTYPE='" + NOWOTType + "'");
                        if (drCom != null && drCom.Length > 0)
                        {
                            IsFund = drCom[0]["IS_FUND"].ToString().Trim();
                            IsSocso = drCom[0]["IS_SOCSO"].ToString().Trim();
                        }
                    }

                    GetCpfWage(IsSocso, IsFund, dOTFrequency);
                }
            }
        }

        /// <summary>
        /// Overwrites the amount of the allowance row for sAllowCode with dAmount, rounded to 2
        /// places, and clears its rate and frequency; a dRate of 0 or below does nothing.
        /// </summary>
        public void ProcessOTAllowance(double dRate, double dAmount, string sAllowCode)
        {
            string cWorkMenCode = "";

            _P_DTRXAW PDTrnx = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);

            if (dRate <= 0) return;

            // When no row matches, ID stays 0 and the update is issued for ID 0.
            int ID = 0;
            if (PDTrnx.LoadByKey(PERIOD, CYCLE, EMPCODE, sAllowCode, TRIAL_RAN))
            {
                DataTable d = new DataTable();
                if(PDTrnx.GetDataSet.Tables.Count>0)
                {
                    d = PDTrnx.GetDataSet.Tables[0];
                    ID = Convert.ToInt32(d.Rows[0]["ID"]);
                }
            }

            Dictionary<string, object> WData = new Dictionary<string, object>();
            Dictionary<string, object> UData = new Dictionary<string, object>();

            WData.Add("ID",ID);

            UData.Add("AMT_EE", lib.FltRound(lib.FltRound(dAmount, 2), 2));
            UData.Add("RATE", 0);
            UData.Add("FREQUENCY", 0);
            cWorkMenCode = PDTrnx.PrepareUpdateStatement("P_HTRX", UData,WData);
            UData.Add("ID", ID);
            PDTrnx.ExecutePreparedStatement(cWorkMenCode, UData);
           
        }
        

        /// <summary>
        /// Keeps the OTALLW2 allowance in step with the guaranteed overtime amount: a positive
        /// amount updates or creates the row, and anything else deletes the guarantee rows.
        /// TablePayTRXAllowance must already exist.
        /// </summary>
        public void ComputeGuaranteeOTAmtEmployee()
        {

            string cAllwCode = "OTALLW2";

            _P_DTRXOT DtxOT = new _P_DTRXOT(CONNECTIONS, TRANSACTIONS);
            if (DtxOT.LoadGuaranteeOTAmount(EMPCODE, PERIOD, TRIAL_RAN))
            {
                double AmtUpdate = DtxOT.AMT_EE;
                if (AmtUpdate > 0)
                {
                    if (TablePayTRXAllowance != null && TablePayTRXAllowance.RowCount > 0)
                        TablePayTRXAllowance.ClearDataSet();
                    // On update the old and new amounts are passed to the audit call after saving.
                    if (TablePayTRXAllowance.LoadByKey(PERIOD, CYCLE, EMPCODE, cAllwCode, TRIAL_RAN))
                    {
                        TablePayTRXAllowance.Rewind();
                        double AmtDel = TablePayTRXAllowance.AMT_EE;

                        TablePayTRXAllowance.AMT_EE = AmtUpdate;


                        TablePayTRXAllowance.ID = TablePayTRXAllowance.ID;
                        TablePayTRXAllowance.FAMOUNT_EE = TablePayTRXAllowance.FAMOUNT_EE;
                        TablePayTRXAllowance.CV_AMT_EE = TablePayTRXAllowance.CV_AMT_EE;
                        TablePayTRXAllowance.RATE = TablePayTRXAllowance.RATE;

                        TablePayTRXAllowance.Save(11);

                        //UPDATE
                        DtxOT.AuditForAutoUpdateOTALLW2(EMPCODE, CYCLE, PERIOD, AmtDel, AmtUpdate);
                    }
                    else
                    {


                        // New guarantee rows are saved in the employee currency with an exchange
                        // rate of 1, so the foreign and converted amounts equal the amount.
                        TablePayTRXAllowance.AddNew();
                        TablePayTRXAllowance.PAYCODE = cAllwCode;
                        TablePayTRXAllowance.AMT_EE = AmtUpdate;
                        TablePayTRXAllowance.PERIOD = PERIOD;
                        TablePayTRXAllowance.CYCLE = CYCLE;
                        TablePayTRXAllowance.EMPCODE = EMPCODE;
                        TablePayTRXAllowance.AMT_ER = 0;
                        TablePayTRXAllowance.NO = 77778;
                        TablePayTRXAllowance.COMPANY = _COMPANYCODE;
                        TablePayTRXAllowance.DEPARTMENT = _DEPARTMENT;
                        TablePayTRXAllowance.CATEGORY = _CATEGORY;
                        TablePayTRXAllowance.COSTCENTER = _COSTCENTER;

                        TablePayTRXAllowance.TRANSTYPE = "ALLOW";
                        TablePayTRXAllowance.RATE = TablePayTRXAllowance.RATE;
                        TablePayTRXAllowance.FREQUENCY = TablePayTRXAllowance.FREQUENCY;
                        TablePayTRXAllowance.DESCR = TablePayTRXAllowance.DESCR;
                        TablePayTRXAllowance.OT_TYPE = TablePayTRXAllowance.OT_TYPE;
                        TablePayTRXAllowance.SPLIT_AMT = TablePayTRXAllowance.SPLIT_AMT;


                        TablePayTRXAllowance.EXCHANGE_RATE = 1;
                        TablePayTRXAllowance.FAMOUNT_EE = TablePayTRXAllowance.AMT_EE;
                        TablePayTRXAllowance.CV_AMT_EE = TablePayTRXAllowance.AMT_EE;
                        TablePayTRXAllowance.SCURR_CODE = FCURR_CODE;
                        TablePayTRXAllowance.FCURR_CODE = FCURR_CODE;
                        TablePayTRXAllowance.BATCH_GROUP = _BATCH_GROUP;
                        if (TRIAL_RUN) TablePayTRXAllowance.TRIAL_RUN = "T"; else TablePayTRXAllowance.TRIAL_RUN = "F";

                        lib = new Library();
                        TablePayTRXAllowance.AMT_EE = lib.FltRound(lib.FltRound(TablePayTRXAllowance.AMT_EE, 2), 2);


                        TablePayTRXAllowance.CPFREFERENCE = _EMPLOYER_CPF_REF;
                        TablePayTRXAllowance.SPLIT_AMT = "F";
                        TablePayTRXAllowance.Save(10);
                    }
                }
                else
                {
                    DtxOT.DeleteGuaranteeOT(EMPCODE, CYCLE, PERIOD);
                    DtxOT.ClearDataSet();
                }
                
            }
        }

        /// <summary>
        /// Replaces a positive "PI" allowance with a "VPC" allowance equal to PI − (total overtime
        /// + baseSalary), floored at 0, e.g. 3500 − (400 + 2800) = 300; if the overtime total
        /// cannot be loaded, nothing changes.
        /// </summary>
        public void ComputeCustomizeVPC(double baseSalary)
        {
            string cCode = "PI";//Basic Incentives
            double PIAmount = 0;
            double OTAmount = 0;
            double CalAmount = 0;
            _P_DTRXAW TrxAW = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            if (TrxAW.LoadByKey(PERIOD, CYCLE, EMPCODE, cCode, TRIAL_RAN))
            {
                if (TrxAW.AMT_EE > 0)
                {
                    PIAmount = TrxAW.AMT_EE;
                    _P_DTRXOT TrxOT = new _P_DTRXOT(CONNECTIONS, TRANSACTIONS);
                    if (TrxOT.LoadTotalOTAmt_VPC(EMPCODE, PERIOD, CYCLE))
                    {
                        OTAmount = TrxOT.AMT_EE;

                        CalAmount = PIAmount - (OTAmount + baseSalary);
                        if (CalAmount < 0)
                            CalAmount = 0;

                        string cPaycode = "VPC";
                        _P_DTRXAW TrxAW1 = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
                        // An existing VPC row only gets its new amount; a new one copies number,
                        // organisation and rate details from the PI row.
                        if (TrxAW1.LoadByKey(PERIOD, CYCLE, EMPCODE, cPaycode, TRIAL_RAN))
                        {
                            TrxAW1.Rewind();
                            TrxAW1.PERIOD = TrxAW1.PERIOD;
                            TrxAW1.CYCLE = TrxAW1.CYCLE;
                            TrxAW1.EMPCODE = TrxAW1.EMPCODE;
                            TrxAW1.PAYCODE = TrxAW1.PAYCODE;
                            TrxAW1.AMT_EE = CalAmount;
                            TrxAW1.TRANSTYPE = TrxAW1.TRANSTYPE;
                            TrxAW1.RATE = TrxAW1.RATE;
                            TrxAW1.DESCR = TrxAW1.DESCR;
                            TrxAW1.NO = TrxAW1.NO;
                            TrxAW1.FREQUENCY = TrxAW1.FREQUENCY;
                            TrxAW1.BATCH_GROUP = TrxAW1.BATCH_GROUP;
                            TrxAW1.TRIAL_RUN = TrxAW1.TRIAL_RUN;
                            TrxAW1.ID = TrxAW1.ID;
                            TrxAW1.Save(1);
                        }
                        else
                        {
                            TrxAW1.AddNew();
                            TrxAW1.PAYCODE = cPaycode;
                            TrxAW1.AMT_EE = CalAmount;
                            TrxAW1.PERIOD = PERIOD;
                            TrxAW1.CYCLE = CYCLE;
                            TrxAW1.EMPCODE = EMPCODE;
                            TrxAW1.AMT_ER = 0;
                            TrxAW1.NO = TrxAW.NO;
                            TrxAW1.COMPANY = TrxAW.COMPANY;
                            TrxAW1.DEPARTMENT = TrxAW.DEPARTMENT;
                            TrxAW1.CATEGORY = TrxAW.CATEGORY;
                            TrxAW1.COSTCENTER = TrxAW.COSTCENTER;

                            TrxAW1.TRANSTYPE = "ALLOW";
                            TrxAW1.RATE = TrxAW.RATE;
                            TrxAW1.FREQUENCY = TrxAW.FREQUENCY;
                            TrxAW1.DESCR = TrxAW.DESCR;
                            TrxAW1.OT_TYPE = TrxAW.OT_TYPE;
                            TrxAW1.SPLIT_AMT = TrxAW.SPLIT_AMT;
                            TrxAW1.EXCHANGE_RATE = 1;
                            TrxAW1.FAMOUNT_EE = TrxAW1.AMT_EE;

                            TrxAW1.CV_AMT_EE = TrxAW1.AMT_EE;
                            TrxAW1.SCURR_CODE = FCURR_CODE;
                            TrxAW1.FCURR_CODE = FCURR_CODE;
                            TrxAW1.BATCH_GROUP = _BATCH_GROUP;
                            if (TRIAL_RUN) TrxAW1.TRIAL_RUN = "T"; else TrxAW1.TRIAL_RUN = "F";
                            lib = new Library();
                            TrxAW1.AMT_EE = lib.FltRound(lib.FltRound(TrxAW1.AMT_EE, 2), 2);
                            TrxAW1.CPFREFERENCE = _EMPLOYER_CPF_REF;
                            TrxAW1.SPLIT_AMT = "F";
                            TrxAW1.Save(10);
                        }
                        // The PI row is deleted once VPC has been written.
                        TrxAW.ID = TrxAW.ID;
                        TrxAW.DeleteCurrentRow();
                        TrxAW.Save(0);
                    }

                }
            }
        }

        /// <summary>
        /// Same hours cap as ComputeOTMaxEmployee, with the same return codes, but it only counts
        /// and trims rows whose paycode is in customCappingCode.
        /// </summary>
        public double ComputeCustomOTMaxEmployee(double maxCappingHrs, List<string> customCappingCode)
        {
            double Value = 0;
            double cs1 = 0;
            double cs1YTD = 0;
            double NDeduct = 0;
            double nDeduct = 0;
            double nFrequency = 0;
            double nRate = 0;
            double nAllowAmt = 0;

            int nID = 0;
            int pID = 0;
            double uFrequency = 0;
            double oAmt = 0;

            string OTCODE = "OTALLW";
            if (OTALLOWCODE.Trim() != string.Empty) OTCODE = OTALLOWCODE;

            _P_DTRXOT Ds = new _P_DTRXOT(CONNECTIONS, TRANSACTIONS);

            if (TablePayTRXAllowance == null || TablePayTRXAllowance.CONNECTIONS == null)
            {
                TablePayTRXAllowance = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            }
            //Total Hours
            DataTable dt=new DataTable();
            if (Ds.LoadOTMaxFrequencyPaycode(EMPCODE, PERIOD, TRIAL_RAN))
            {
                dt = Ds.GetDataSet.Tables[0];
                if (dt != null && dt.Rows.Count>0)
                {
                    // The codes are joined into a quoted IN list, e.g. OT15 and OT20 give PAYCODE
                    // IN ('OT15','OT20'); an empty list matches nothing, so both totals are 0.
                    string exp1 = "CYCLE<>'" + CYCLE + "' AND PAYCODE IN ('" + string.Join("','", customCappingCode) + "')";
                    string exp = "CYCLE='" + CYCLE + "' AND PAYCODE IN ('"+ string.Join("','", customCappingCode) + "')";
                    object os = dt.Compute("SUM(FREQUENCY)", exp1);
                    object oys = dt.Compute("SUM(FREQUENCY)", exp);

                    cs1 = os.ToString() == string.Empty ? 0 : lib.FltRound(Convert.ToDouble(os), 2);
                    cs1YTD = oys.ToString() == string.Empty ? 0 : lib.FltRound(Convert.ToDouble(oys), 2);
                }

                Ds.ClearDataSet();

                if (cs1 <= maxCappingHrs)
                {
                    if (maxCappingHrs - (cs1YTD + cs1) >= 0)
                    {
                        Value = 1;
                    }
                    else
                    {
                        Value = 3;
                        nFrequency = 0;
                        nRate = 0;


                        oAmt = 0;
                        NDeduct = 0;
                        // Excess hours over the cap, which are removed from matching rows in load
                        // order exactly as in ComputeOTMaxEmployee.
                        nDeduct = (cs1YTD + cs1) - maxCappingHrs;
                        uFrequency = 0;

                        /***Update nDeduct into	last Transaction record***/
                        Ds.DeleteOTMaxAllow(EMPCODE, CYCLE, PERIOD);
                        Ds.ClearDataSet();
                        if (Ds.LoadOTMaxPaycode(EMPCODE, PERIOD, CYCLE, TRIAL_RAN))
                        {
                            Ds.Rewind();
                            for (int i = 0; i < Ds.RowCount; i++)
                            {
                                // Rows with other paycodes are skipped, keeping all their hours
                                // and amount.
                                if (!customCappingCode.Contains(Ds.PAYCODE.Trim()))
                                {
                                    Ds.MoveNext();
                                    continue;
                                }

                                nID = Ds.ID;
                                nFrequency = Ds.FREQUENCY;
                                nRate = Ds.RATE;
                                oAmt = Ds.AMT_EE;
                                NDeduct = 0;

                                _P_DTRXOT TempDs = new _P_DTRXOT(CONNECTIONS, TRANSACTIONS);
                                // The trimming and allowance moves follow the same steps and
                                // examples as ComputeOTMaxEmployee, including leaving the loop
                                // once a new allowance row has been created.
                                if (nFrequency >= nDeduct)
                                {
                                    //to be used to update Daily Pay Transaction
                                    nDeduct = nFrequency - nDeduct;
                                    NDeduct = nRate * nDeduct;
                                    
                                    TempDs.ClearDataSet();
                                    if (TempDs.LoadOTMaxID(EMPCODE, PERIOD, OTCODE, CYCLE, TRIAL_RAN))
                                    {
                                        pID = TempDs.ID;
                                        uFrequency = TempDs.AMT_EE; // == ALLOWTOTAL fields

                                        Ds.ID = nID;
                                        Ds.FREQUENCY = nDeduct;
                                        Ds.AMT_EE = NDeduct;
                                        Ds.FAMOUNT_EE = 0;
                                        Ds.Save(3);

                                        if (pID > 0)
                                        {
                                            Ds.ID = pID;
                                            Ds.AMT_EE = uFrequency + nRate * (nFrequency - nDeduct);
                                            if (COUNTRY == "INDONESIA")
                                            {
                                                Ds.AMT_EE = Math.Round(Ds.AMT_EE, 0, MidpointRounding.AwayFromZero);
                                            }
                                            else
                                            {
                                                Ds.AMT_EE = lib.FltRound(lib.FltRound(Ds.AMT_EE, 2), 2);
                                            }
                                            Ds.FAMOUNT_EE = 0;
                                            Ds.Save(4);
                                        }
                                        else
                                        {
                                            if (TablePayTRXAllowance != null && TablePayTRXAllowance.RowCount > 0) TablePayTRXAllowance.ClearDataSet();

                                            CODE = "OTALLW";
                                            if (OTALLOWCODE.Trim() != string.Empty) CODE = OTALLOWCODE;

                                            nAllowAmt = nRate * (nFrequency - nDeduct);
                                            if (!TablePayTRXAllowance.LoadByKey(PERIOD, CYCLE, EMPCODE, CODE, TRIAL_RAN))
                                            {
                                                TablePayTRXAllowance.AddNew();
                                                TablePayTRXAllowance.PAYCODE = CODE;
                                                TablePayTRXAllowance.AMT_EE = nAllowAmt;
                                                TablePayTRXAllowance.PERIOD = PERIOD;
                                                TablePayTRXAllowance.CYCLE = CYCLE;
                                                TablePayTRXAllowance.EMPCODE = EMPCODE;
                                                TablePayTRXAllowance.AMT_ER = 0;
                                                TablePayTRXAllowance.NO = 77777;
                                                TablePayTRXAllowance.COMPANY = _COMPANYCODE;
                                                TablePayTRXAllowance.DEPARTMENT = _DEPARTMENT;
                                                TablePayTRXAllowance.CATEGORY = _CATEGORY;
                                                TablePayTRXAllowance.COSTCENTER = _COSTCENTER;

                                                TablePayTRXAllowance.TRANSTYPE = "ALLOW";
                                                TablePayTRXAllowance.RATE = TablePayTRXAllowance.RATE;
                                                TablePayTRXAllowance.FREQUENCY = TablePayTRXAllowance.FREQUENCY;
                                                TablePayTRXAllowance.DESCR = TablePayTRXAllowance.DESCR;
                                                TablePayTRXAllowance.OT_TYPE = TablePayTRXAllowance.OT_TYPE;
                                                TablePayTRXAllowance.SPLIT_AMT = TablePayTRXAllowance.SPLIT_AMT;


                                                TablePayTRXAllowance.EXCHANGE_RATE = 1;
                                                TablePayTRXAllowance.FAMOUNT_EE = TablePayTRXAllowance.AMT_EE;
                                                TablePayTRXAllowance.CV_AMT_EE = TablePayTRXAllowance.AMT_EE;
                                                TablePayTRXAllowance.SCURR_CODE = FCURR_CODE;
                                                TablePayTRXAllowance.FCURR_CODE = FCURR_CODE;
                                                TablePayTRXAllowance.BATCH_GROUP = _BATCH_GROUP;

                                                if (TRIAL_RUN) TablePayTRXAllowance.TRIAL_RUN = "T"; else TablePayTRXAllowance.TRIAL_RUN = "F";
                                                lib = new Library();
                                                if (COUNTRY == "INDONESIA")
                                                {
                                                    TablePayTRXAllowance.AMT_EE = Math.Round(TablePayTRXAllowance.AMT_EE, 0, MidpointRounding.AwayFromZero);
                                                }
                                                else
                                                {
                                                    TablePayTRXAllowance.AMT_EE = lib.FltRound(lib.FltRound(TablePayTRXAllowance.AMT_EE, 2), 2);
                                                }

                                                TablePayTRXAllowance.CPFREFERENCE = _EMPLOYER_CPF_REF;
                                                TablePayTRXAllowance.SPLIT_AMT = "F";
                                                TablePayTRXAllowance.Save(10);

                                                break;
                                            }
                                        }
                                    }
                                    nDeduct = 0;

                                    TempDs = null;
                                }
                                else
                                {
                                    //Get the Previous Frequency..

                                    nDeduct = nDeduct - nFrequency;
                                    NDeduct = nRate * nFrequency;

                                    TempDs.ClearDataSet();
                                    if (TempDs.LoadOTMaxID(EMPCODE, PERIOD, CYCLE, TRIAL_RAN))
                                    {
                                        pID = TempDs.ID;
                                        uFrequency = TempDs.AMT_EE; // == ALLOWTOTAL field

                                        Ds.ID = nID;
                                        Ds.FREQUENCY = 0;
                                        Ds.AMT_EE = 0;
                                        Ds.FAMOUNT_EE = 0;
                                        Ds.Save(3);

                                        if (pID > 0)
                                        {
                                            Ds.ID = pID;
                                            Ds.FAMOUNT_EE = 0;
                                            Ds.AMT_EE = uFrequency + NDeduct;
                                            if (COUNTRY == "INDONESIA")
                                            {
                                                Ds.AMT_EE = Math.Round(Ds.AMT_EE, 0, MidpointRounding.AwayFromZero);
                                            }
                                            else
                                            {
                                                Ds.AMT_EE = lib.FltRound(lib.FltRound(Ds.AMT_EE, 2), 2);
                                            }
                                            Ds.Save(4);
                                        }
                                        else
                                        {
                                            if (TablePayTRXAllowance != null && TablePayTRXAllowance.RowCount > 0) TablePayTRXAllowance.ClearDataSet();

                                            CODE = "OTALLW";
                                            if (OTALLOWCODE.Trim() != string.Empty) CODE = OTALLOWCODE;

                                            nAllowAmt = NDeduct;
                                            if (!TablePayTRXAllowance.LoadByKey(PERIOD, CYCLE, EMPCODE, CODE, TRIAL_RAN))
                                            {
                                                TablePayTRXAllowance.AddNew();
                                                TablePayTRXAllowance.PAYCODE = CODE;
                                                TablePayTRXAllowance.AMT_EE = nAllowAmt;
                                                TablePayTRXAllowance.PERIOD = PERIOD;
                                                TablePayTRXAllowance.CYCLE = CYCLE;
                                                TablePayTRXAllowance.EMPCODE = EMPCODE;
                                                TablePayTRXAllowance.AMT_ER = 0;
                                                TablePayTRXAllowance.NO = 77777;
                                                TablePayTRXAllowance.COMPANY = _COMPANYCODE;
                                                TablePayTRXAllowance.DEPARTMENT = _DEPARTMENT;
                                                TablePayTRXAllowance.CATEGORY = _CATEGORY;
                                                TablePayTRXAllowance.COSTCENTER = _COSTCENTER;

                                                TablePayTRXAllowance.TRANSTYPE = "ALLOW";
                                                TablePayTRXAllowance.RATE = TablePayTRXAllowance.RATE;
                                                TablePayTRXAllowance.FREQUENCY = TablePayTRXAllowance.FREQUENCY;
                                                TablePayTRXAllowance.DESCR = TablePayTRXAllowance.DESCR;
                                                TablePayTRXAllowance.OT_TYPE = TablePayTRXAllowance.OT_TYPE;


                                                TablePayTRXAllowance.EXCHANGE_RATE = 1;
                                                TablePayTRXAllowance.FAMOUNT_EE = TablePayTRXAllowance.AMT_EE;
                                                TablePayTRXAllowance.CV_AMT_EE = TablePayTRXAllowance.AMT_EE;
                                                TablePayTRXAllowance.SCURR_CODE = FCURR_CODE;
                                                TablePayTRXAllowance.FCURR_CODE = FCURR_CODE;
                                                TablePayTRXAllowance.BATCH_GROUP = _BATCH_GROUP;
                                                if (TRIAL_RUN) TablePayTRXAllowance.TRIAL_RUN = "T"; else TablePayTRXAllowance.TRIAL_RUN = "F";
                                                lib = new Library();
                                                if (COUNTRY == "INDONESIA")
                                                {
                                                    TablePayTRXAllowance.AMT_EE = Math.Round(TablePayTRXAllowance.AMT_EE, 0, MidpointRounding.AwayFromZero);
                                                }
                                                else
                                                {
                                                    TablePayTRXAllowance.AMT_EE = lib.FltRound(lib.FltRound(TablePayTRXAllowance.AMT_EE, 2), 2);
                                                }

                                                TablePayTRXAllowance.CPFREFERENCE = _EMPLOYER_CPF_REF;
                                                TablePayTRXAllowance.SPLIT_AMT = "F";
                                                TablePayTRXAllowance.Save(10);
                                            }

                                        }
                                    }
                                    TempDs = null;
                                }

                                Ds.MoveNext();
                            }
                        }

                        // In multi-currency mode the allowance row's foreign and converted amounts
                        // are rewritten from its final amount, as in ComputeOTMaxEmployee.
                        if (IS_MULTI_CURRENCY.Trim() == "MULTI" && FCURR_CODE.Trim() != string.Empty && LOCAL_CURR_CODE.Trim() != string.Empty)
                        {
                            //UPDATE on the Foreign code
                            if (TablePayTRXAllowance != null && TablePayTRXAllowance.RowCount > 0) TablePayTRXAllowance.ClearDataSet();

                            if (TablePayTRXAllowance.LoadByKey(PERIOD, CYCLE, EMPCODE, CODE, TRIAL_RAN))
                            {
                                if (TablePayTRXAllowance.ID > 0)
                                {
                                    Ds.ID = TablePayTRXAllowance.ID;
                                    Ds.AMT_EE = TablePayTRXAllowance.AMT_EE;
                                    Ds.FAMOUNT_EE = TablePayTRXAllowance.AMT_EE;

                                    if (LOCAL_CURR_CODE.Trim() != FCURR_CODE.Trim())
                                    {
                                        Ds.CV_AMT_EE = TablePayTRXAllowance.AMT_EE * NEXRATE_LOCAL;
                                        Ds.CV_AMT_EE = lib.FltRound(Ds.CV_AMT_EE, 2);
                                    }
                                    else
                                        Ds.CV_AMT_EE = TablePayTRXAllowance.AMT_EE;

                                    Ds.Save(6);
                                }
                            }
                        }
                    }
                }
                else if (maxCappingHrs == 0)
                {
                    Value = 0;
                }
                else if (cs1 > maxCappingHrs)
                {
                    Value = -1;
                }
                else
                {
                    Value = -2;
                }
            }

            return Value;
        }
        }

}
