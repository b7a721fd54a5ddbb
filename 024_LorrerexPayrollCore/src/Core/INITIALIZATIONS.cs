/*
 * Holds one employee's payroll settings for one period and fills them from an employee DataRow
 * plus database lookups that share the CONNECTIONS and TRANSACTIONS given to the constructor.
 * InitializeAll copies the row's columns into the backing fields, makes sure the Library and
 * COMPUTATIONS helpers exist, works out this year's and last year's pay-group year bounds, and
 * then runs InitializeWorkType and InitializeWorkDay. InitializePaygroupTrxOnly copies the same
 * columns and then, when asked, loads or generates the pay group's transaction records and the
 * employee calendar for the period's year. Lookup failures in the pay-group steps set ERRORMSG,
 * while bad row values throw with the column named.
 */
using System;
using System.Data;
using System.Globalization;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollCore.BusinessLogic;

namespace Lorrerex.PayrollCore.Core
{
	// Global Program Variables defined here

    public class INITIALIZATIONS
    {
        /// <summary>
        /// Shared computation helper. InitializeAll creates it only when it is null, and
        /// InitializeWorkDay reads the period start, mid and end dates from it. It must already be
        /// set before InitializePaygroupTrxOnly runs with bGenerate true, because that path does
        /// not create it.
        /// </summary>
        public COMPUTATIONS Com;
        /// <summary>
        /// Helper created on demand by InitializeAll, InitializeNWKMonth and InitializeWorkDay.
        /// InitializePaygroupLastTrx and InitializeLeaveSet use it without creating it, so one of
        /// those methods must run first.
        /// </summary>
        public Library lib;
	
	//Key settings
        private bool _XMONTH_EMPLOYEE;
        /// <summary>
        /// Copied into Com only when InitializeAll creates Com; a Com that was already assigned
        /// keeps its own value.
        /// </summary>
        public bool XMONTH_EMPLOYEE
        {
            set { _XMONTH_EMPLOYEE = value; }
            get { return _XMONTH_EMPLOYEE; }
        }
        private bool _IS_XMONTH;
        public bool IS_XMONTH
        {
            set { _IS_XMONTH = value; }
            get { return _IS_XMONTH; }
        }
		
		
	    //datas passed in
	    private IDbConnection _CONNECTIONS;
        /// <summary>
        /// Every data-access object built in this class is given this connection together with
        /// TRANSACTIONS.
        /// </summary>
        public IDbConnection CONNECTIONS
        {
            set { _CONNECTIONS = value; }
            get { return _CONNECTIONS; }
        }
        private IDbTransaction _TRANSACTIONS;
        public IDbTransaction TRANSACTIONS
        {
            set { _TRANSACTIONS = value; }
            get { return _TRANSACTIONS; }
        }
        private DateTime _TESTSTART;
        public DateTime TESTSTART
        {
            set { _TESTSTART = value; }
            get { return _TESTSTART; }
        }
        private DateTime _TESTEND;
        public DateTime TESTEND
        {
            set { _TESTEND = value; }
            get { return _TESTEND; }
        }
        private string _EMPCODE;
        public string EMPCODE
        {
            set { _EMPCODE = value; }
            get { return _EMPCODE; }
        }
        private string _PERIOD;
        /// <summary>
        /// Read as YYYYMM: the first four characters are the year and the next two are the month.
        /// InitializeWorkDay and the pay-group methods parse it without a length check, while
        /// InitializeAll and InitializeLeaveSet check that it has at least four characters.
        /// </summary>
        public string PERIOD
        {
            set { _PERIOD = value; }
            get { return _PERIOD; }
        }
        private string _CYCLE;
        /// <summary>
        /// Only "M" and "E" are tested, and only in InitializeWorkDay when the period has no
        /// mid-period split.
        /// </summary>
        public string CYCLE
        {
            set { _CYCLE = value; }
            get { return _CYCLE; }
        }
        private string _ERRORMSG;
        /// <summary>
        /// Set by the pay-group methods when the pay-group master is not found for the year.
        /// Nothing here clears it, so it keeps an earlier message.
        /// </summary>
        public string ERRORMSG
        {
            set { _ERRORMSG = value; }
            get { return _ERRORMSG; }
        }
        private bool _ISMONTHLYSTAFF;
        /// <summary>
        /// InitializeWorkType resets the monthly, hourly and daily flags and then sets at most one
        /// of them from PAY_TYPE.
        /// </summary>
        public bool ISMONTHLYSTAFF
        {
            set { _ISMONTHLYSTAFF = value; }
            get { return _ISMONTHLYSTAFF; }
        }
        private bool _ISHOURLYSTAFF;
        public bool ISHOURLYSTAFF
        {
            set { _ISHOURLYSTAFF = value; }
            get { return _ISHOURLYSTAFF; }
        }
        private bool _ISDAILYSTAFF;
        public bool ISDAILYSTAFF
        {
            set { _ISDAILYSTAFF = value; }
            get { return _ISDAILYSTAFF; }
        }
        private bool _ISSEMIMONTHLYSTAFF;
        /// <summary>
        /// InitializeWorkType does not reset this flag. InitializeWorkDay sets it to false only
        /// when the period has no mid-period split.
        /// </summary>
        public bool ISSEMIMONTHLYSTAFF
        {
            set { _ISSEMIMONTHLYSTAFF = value; }
            get { return _ISSEMIMONTHLYSTAFF; }
        }
        private DateTime _PAYMENTDATE;
        /// <summary>
        /// InitializeWorkType resets this to a fixed placeholder date. That date string parses the
        /// same under day-first and month-first cultures.
        /// </summary>
        public DateTime PAYMENTDATE
        {
            set { _PAYMENTDATE = value; }
            get { return _PAYMENTDATE; }
        }
        private DateTime _PROGRESSIONDATE;
        public DateTime PROGRESSIONDATE
        {
            set { _PROGRESSIONDATE = value; }
            get { return _PROGRESSIONDATE; }
        }
        private double _HRSWORKPERDAY;
        /// <summary>
        /// Set only when the daily-hours lookup in InitializeWorkType finds a row. Otherwise the
        /// earlier value stays.
        /// </summary>
        public double HRSWORKPERDAY
        {
            set { _HRSWORKPERDAY = value; }
            get { return _HRSWORKPERDAY; }
        }
        private int _NMONTH;
        public int NMONTH
        {
            set { _NMONTH = value; }
            get { return _NMONTH; }
        }
        private int _NYEAR;
        public int NYEAR
        {
            set { _NYEAR = value; }
            get { return _NYEAR; }
        }
        private double _DAYSWORKPERMONTH;
        public double DAYSWORKPERMONTH
        {
            set { _DAYSWORKPERMONTH = value; }
            get { return _DAYSWORKPERMONTH; }
        }
        private double _HRSWORKPERYEAR;
        /// <summary>
        /// InitializeWorkDay copies this from HRS_WORK_PERYEAR, which is the value loaded from the
        /// row.
        /// </summary>
        public double HRSWORKPERYEAR
        {
            set { _HRSWORKPERYEAR = value; }
            get { return _HRSWORKPERYEAR; }
        }
        private double _DAYSWORKPERWEEK;
        public double DAYSWORKPERWEEK
        {
            set { _DAYSWORKPERWEEK = value; }
            get { return _DAYSWORKPERWEEK; }
        }
        private string _LVYEAR;
        /// <summary>
        /// Financial-period key from Com.GetFinPeriod(PERIOD). It is used with IS_CP22A_OLD to look
        /// up WKDAYVALUE.
        /// </summary>
        public string LVYEAR
        {
            set { _LVYEAR = value; }
            get { return _LVYEAR; }
        }
        private int _DAYSPERMONTH;
        public int DAYSPERMONTH
        {
            set { _DAYSPERMONTH = value; }
            get { return _DAYSPERMONTH; }
        }
        private double _WKDAYVALUE;
        /// <summary>
        /// Assigned only when the year-code lookup finds a row, so a failed lookup leaves the
        /// earlier value.
        /// </summary>
        public double WKDAYVALUE
        {
            set { _WKDAYVALUE = value; }
            get { return _WKDAYVALUE; }
        }
        private double _NWKMONTH;
        /// <summary>
        /// Comes from InitializeNWKMonth: FUND_INITIAL as an integer, or 12.
        /// </summary>
        public double NWKMONTH
        {
            set { _NWKMONTH = value; }
            get { return _NWKMONTH; }
        }
        private double _WORKDAYFIRSTHALF;
        /// <summary>
        /// Working days up to and including PERIODMIDDATE. It is 0.0 when the period has no split.
        /// </summary>
        public double WORKDAYFIRSTHALF
        {
            set { _WORKDAYFIRSTHALF = value; }
            get { return _WORKDAYFIRSTHALF; }
        }
        private double _WORKDAYSECONDHALF;
        /// <summary>
        /// Working days after PERIODMIDDATE. It covers the whole period when the period has no
        /// split.
        /// </summary>
        public double WORKDAYSECONDHALF
        {
            set { _WORKDAYSECONDHALF = value; }
            get { return _WORKDAYSECONDHALF; }
        }
        private string _LASTPERIOD;
        public string LASTPERIOD
        {
            set { _LASTPERIOD = value; }
            get { return _LASTPERIOD; }
        }
        private double _LASTMTHNDAYS;
        /// <summary>
        /// Working days of the previous period's pay-group record. If that record is missing, it is
        /// the current period's two halves added together.
        /// </summary>
        public double LASTMTHNDAYS
        {
            set { _LASTMTHNDAYS = value; }
            get { return _LASTMTHNDAYS; }
        }
        private bool _ISNEWEMPLOYEE;
        public bool ISNEWEMPLOYEE
        {
            set { _ISNEWEMPLOYEE = value; }
            get { return _ISNEWEMPLOYEE; }
        }
        private double _ALLOWANCESUBNPL;
        public double ALLOWANCESUBNPL
        {
            set { _ALLOWANCESUBNPL = value; }
            get { return _ALLOWANCESUBNPL; }
        }
        private double _ALLOWANCESUBGRP;
        public double ALLOWANCESUBGRP
        {
            set { _ALLOWANCESUBGRP = value; }
            get { return _ALLOWANCESUBGRP; }
        }
        private int _MONTHPERYEAR;
        /// <summary>
        /// Always set to 12 by InitializeWorkDay.
        /// </summary>
        public int MONTHPERYEAR
        {
            set { _MONTHPERYEAR = value; }
            get { return _MONTHPERYEAR; }
        }
        private DateTime _PERIODSTARTDATE;
        public DateTime PERIODSTARTDATE
        {
            set { _PERIODSTARTDATE = value; }
            get { return _PERIODSTARTDATE; }
        }
        private DateTime _PERIODMIDDATE;
        public DateTime PERIODMIDDATE
        {
            set { _PERIODMIDDATE = value; }
            get { return _PERIODMIDDATE; }
        }
        private DateTime _PERIODENDDATE;
        public DateTime PERIODENDDATE
        {
            set { _PERIODENDDATE = value; }
            get { return _PERIODENDDATE; }
        }
		
		//EMPLOYEE
        private string _PAY_GROUP;
        public string PAY_GROUP
        {
            set { _PAY_GROUP = value; }
            get { return _PAY_GROUP; }
        }
        private string _PAY_TYPE;
        public string PAY_TYPE
        {
            set { _PAY_TYPE = value; }
            get { return _PAY_TYPE; }
        }
        private DateTime _HIRED_DATE;
        public DateTime HIRED_DATE
        {
            set { _HIRED_DATE = value; }
            get { return _HIRED_DATE; }
        }
        private DateTime _TERMINATION_DATE;
        public DateTime TERMINATION_DATE
        {
            set { _TERMINATION_DATE = value; }
            get { return _TERMINATION_DATE; }
        }
        private string _DAYRATE_FMLR_CODE;
        public string DAYRATE_FMLR_CODE
        {
            set { _DAYRATE_FMLR_CODE = value; }
            get { return _DAYRATE_FMLR_CODE; }
        }
        private string _NPLRATE_FMLR_CODE;
        public string NPLRATE_FMLR_CODE
        {
            set { _NPLRATE_FMLR_CODE = value; }
            get { return _NPLRATE_FMLR_CODE; }
        }
        private DateTime _DOB;
        public DateTime DOB
        {
            set { _DOB = value; }
            get { return _DOB; }
        }
        private double _MID_MTH_AMT;
        public double MID_MTH_AMT
        {
            set { _MID_MTH_AMT = value; }
            get { return _MID_MTH_AMT; }
        }
        private double _MID_MTH_PERCENT;
        public double MID_MTH_PERCENT
        {
            set { _MID_MTH_PERCENT = value; }
            get { return _MID_MTH_PERCENT; }
        }
        private string _FUND_INITIAL;
        /// <summary>
        /// Trimmed text from the row. InitializeNWKMonth turns it into NWKMONTH.
        /// </summary>
        public string FUND_INITIAL
        {
            set { _FUND_INITIAL = value; }
            get { return _FUND_INITIAL; }
        }
        private string _IS_SEMI_MTH;
        public string IS_SEMI_MTH
        {
            set { _IS_SEMI_MTH = value; }
            get { return _IS_SEMI_MTH; }
        }
        private double _HRS_WORK_PERYEAR;
        public double HRS_WORK_PERYEAR
        {
            set { _HRS_WORK_PERYEAR = value; }
            get { return _HRS_WORK_PERYEAR; }
        }
        private double _DAY_WORK_PERWEEK;
        public double DAY_WORK_PERWEEK
        {
            set { _DAY_WORK_PERWEEK = value; }
            get { return _DAY_WORK_PERWEEK; }
        }
        private string _IS_CP22A_OLD;
        /// <summary>
        /// Passed unchanged as the second key of the year-code lookup in InitializeWorkDay.
        /// </summary>
        public string IS_CP22A_OLD
        {
            set { _IS_CP22A_OLD = value; }
            get { return _IS_CP22A_OLD; }
        }
		
		//Extra
        private string _FCURR_CODE;
        public string FCURR_CODE
        {
            set { _FCURR_CODE = value; }
            get { return _FCURR_CODE; }
        }
        private double _NEXRATE;
        /// <summary>
        /// Set by InitializeExchangeRate: 1.0 for the codes treated as needing no conversion,
        /// otherwise the stored rate for FCURR_CODE and PERIOD.
        /// </summary>
        public double NEXRATE
        {
            set { _NEXRATE = value; }
            get { return _NEXRATE; }
        }
        private double _NEXRATE_LOCAL = 1.0;
        /// <summary>
        /// Starts at 1.0, whereas the other numeric fields start at zero.
        /// </summary>
        public double NEXRATE_LOCAL
        {
            set { _NEXRATE_LOCAL = value; }
            get { return _NEXRATE_LOCAL; }
        }
        private double _AGE;
        public double AGE
        {
            set { _AGE = value; }
            get { return _AGE; }
        }
        private bool _ISPRORATEALLOWANCE;
        public bool ISPRORATEALLOWANCE
        {
            set { _ISPRORATEALLOWANCE = value; }
            get { return _ISPRORATEALLOWANCE; }
        }
        private string _PROFILECODE;
        public string PROFILECODE
        {
            set { _PROFILECODE = value; }
            get { return _PROFILECODE; }
        }

        private bool _IS_FORMULA_RATE_HOUR_NPL;
        public bool IS_FORMULA_RATE_HOUR_NPL
        {
            set { _IS_FORMULA_RATE_HOUR_NPL = value; }
            get { return _IS_FORMULA_RATE_HOUR_NPL; }
        }

        /// <summary>
        /// Class Methods
        /// </summary>
        public INITIALIZATIONS()
        {

        }
        /// <summary>
        /// Only stores the keys and the database handles. No data is loaded until InitializeAll or
        /// InitializePaygroupTrxOnly runs.
        /// </summary>
        public INITIALIZATIONS(string EMPCODE, string CYCLE, string PERIOD, IDbConnection CONNECTIONS, IDbTransaction TRANSACTIONS)
            : this()
        {
            this.EMPCODE = EMPCODE;
            this.CYCLE = CYCLE;
            this.PERIOD = PERIOD;
            this.CONNECTIONS = CONNECTIONS;
            this.TRANSACTIONS = TRANSACTIONS;
        }
        /// <summary>
        /// Does nothing unless bGenerate is true. It loads the pay-group master for
        /// Com.GetCurrentYear(PERIOD), loads or generates that pay group's transaction records for
        /// PERIOD's first four characters, and then builds the employee calendar between the
        /// master's start and end dates. If the master is not found, only ERRORMSG is set and no
        /// calendar is built.
        /// </summary>
        protected void InitializePaygroupTrx(bool bGenerate)
        {
            if (bGenerate)
            {
                EMPLOYEE objEmployee = new EMPLOYEE(CONNECTIONS, TRANSACTIONS);
                PAYGROUPMASTER objPgrp = new PAYGROUPMASTER(CONNECTIONS, TRANSACTIONS);

                if (!objPgrp.LoadByKey(_PAY_GROUP.Trim(), Com.GetCurrentYear(PERIOD)))
                {
                    _ERRORMSG = "Unable to initialize PGRP_TRX table!";
                }
                else
                {
                    // Puts a fresh transaction object on the master, on the same connection and
                    // transaction, before loading.
                    objPgrp.paygroup = new _PGRP_TRX(CONNECTIONS, TRANSACTIONS);

                    if (!objPgrp.paygroup.LoadByKey(_PAY_GROUP.Trim(), int.Parse(PERIOD.Substring(0, 4))))
                    {
                        // Empties what the failed load left in the data set, then generates
                        // records for the master's date range. The calendar step below runs
                        // whether the records were loaded or generated.
                        objPgrp.paygroup.ClearDataSet();
                        objPgrp.GeneratePaygroupTRX(_PAY_GROUP.Trim(), int.Parse(PERIOD.Substring(0, 4)), objPgrp.StartDate, objPgrp.EndDate, false, false);
                    }
                    objEmployee.CalculateCalendar(Com.GetCurrentYear(PERIOD), _PAY_GROUP.Trim(), EMPCODE.Trim(), objPgrp.StartDate, objPgrp.EndDate);
                }
                objEmployee = null;
                objPgrp = null;
            }
        }
        /// <summary>
        /// Works like InitializePaygroupTrx but for the previous year. The master is keyed by
        /// Com.GetCurrentYear(PERIOD) minus 1, and the transaction records by the year of
        /// lib.GetLastPeriod(PERIOD). The calendar is built for the previous year.
        /// </summary>
        protected void InitializePaygroupLastTrx(bool bGenerate)
        {
            if (bGenerate)
            {
                EMPLOYEE objEmployee = new EMPLOYEE(CONNECTIONS, TRANSACTIONS);
                PAYGROUPMASTER objPgrp = new PAYGROUPMASTER(CONNECTIONS, TRANSACTIONS);
                int iYear = Com.GetCurrentYear(PERIOD) - 1;

                if (!objPgrp.LoadByKey(_PAY_GROUP.Trim(), iYear)) _ERRORMSG = "Unable To Initialize PGRP_TRX Table!";
                else
                {
                    objPgrp.paygroup = new _PGRP_TRX(CONNECTIONS, TRANSACTIONS);

                    if (!objPgrp.paygroup.LoadByKey(_PAY_GROUP.Trim(), int.Parse(lib.GetLastPeriod(PERIOD).Substring(0, 4))))
                    {
                        objPgrp.paygroup.ClearDataSet();
                        objPgrp.GeneratePaygroupTRX(_PAY_GROUP.Trim(), int.Parse(lib.GetLastPeriod(PERIOD).Substring(0, 4)), objPgrp.StartDate, objPgrp.EndDate, false, false);
                    }
                    objEmployee.CalculateCalendar(iYear, _PAY_GROUP.Trim(), EMPCODE.Trim(), objPgrp.StartDate, objPgrp.EndDate);
                }
                objEmployee = null;
                objPgrp = null;
            }
        }
        /// <summary>
        /// Sets the staff-type flags and the daily hours from PAY_TYPE. The lookup key maps "HRW"
        /// to "HR1", "D1W" to "D1" and "SNW" to "SN", and passes any other code through trimmed.
        /// The flag comes from the first letter of the unmapped code: "HRW" looks up "HR1" and
        /// marks hourly staff, and "SNW" looks up "SN" and marks monthly staff. PAY_TYPE must not
        /// be null, which InitializeAll ensures by storing "" instead.
        /// </summary>
        public void InitializeWorkType()
        {
            string strPaytype = "";

            _ISMONTHLYSTAFF = false;
            _ISHOURLYSTAFF = false;
            _ISDAILYSTAFF = false;
            _PAYMENTDATE = DateTime.Parse("01/01/1900");
            _PROGRESSIONDATE = DateTime.Parse("01/01/1900");

            if (_PAY_TYPE.Length > 0 && _PAY_TYPE.Trim() == "HRW") strPaytype = "HR1";
            else if (_PAY_TYPE.Length > 0 && _PAY_TYPE.Trim() == "D1W") strPaytype = "D1";
            else if (_PAY_TYPE.Length > 0 && _PAY_TYPE.Trim() == "SNW") strPaytype = "SN";
            else strPaytype = _PAY_TYPE.Trim();

            _PPARA_DR objPpara = new _PPARA_DR(CONNECTIONS, TRANSACTIONS);
            if (objPpara.LoadByKey(PROFILECODE, strPaytype))
                HRSWORKPERDAY = objPpara.DAILY_HOUR;

            objPpara = null;

            // An empty PAY_TYPE leaves all three flags false.
            if (_PAY_TYPE != "" && _PAY_TYPE != null)
            {
                if (_PAY_TYPE.Substring(0, 1) == "H") _ISHOURLYSTAFF = true;
                else if (_PAY_TYPE.Substring(0, 1) == "D") _ISDAILYSTAFF = true;
                else _ISMONTHLYSTAFF = true;
            }

        }
        /// <summary>
        /// Returns 12.0 unless FUND_INITIAL passes the integer check, in which case its integer
        /// value is returned: "6" gives 6.0, while "" or a non-numeric code gives 12.0. A parse
        /// failure is rethrown with the field named.
        /// </summary>
        protected double InitializeNWKMonth()
        {
            double d = 12.0;
            if (lib == null) lib = new Library();
            if (lib.isNumeric(_FUND_INITIAL.Trim(), NumberStyles.Integer))
            {
                try
                {
                    d = int.Parse(_FUND_INITIAL);
                }
                catch (Exception ex)
                {
                    throw new Exception("FUND_INITIAL variable data error. Initializations.cs(ln:828). " + ex.Message);
                }
            }
            return d;
        }
        /// <summary>
        /// Fills the period's working-day figures. It relies on Com already holding this period's
        /// start, mid and end dates, and on PAY_GROUP, DOB, FUND_INITIAL and the per-year hours
        /// already being loaded from the row. It resets DAYSWORKPERMONTH and ISNEWEMPLOYEE to their
        /// empty values before anything else.
        /// </summary>
        public void InitializeWorkDay()
        {
            if (lib == null) lib = new Library();
            DAYSWORKPERMONTH = 0.0;
            ISNEWEMPLOYEE = false;
            HRSWORKPERYEAR = HRS_WORK_PERYEAR;
            DAYSWORKPERWEEK = DAY_WORK_PERWEEK;
            LVYEAR = Com.GetFinPeriod(PERIOD);
            PERIODSTARTDATE = Com.PERIODSTARTDATE;
            PERIODMIDDATE = Com.PERIODMIDDATE;
            PERIODENDDATE = Com.PERIODENDDATE;
            _AGE = lib.CalcAge(DOB, PERIOD);
            // DaysInMonth takes the month first, then the year, both cut from PERIOD.
            DAYSPERMONTH = lib.DaysInMonth(int.Parse(PERIOD.Substring(4, 2)), int.Parse(PERIOD.Substring(0, 4)));
			
            _YRCODE objPyrCode = new _YRCODE(TRANSACTIONS, CONNECTIONS);
            if (objPyrCode.LoadByKey(LVYEAR, IS_CP22A_OLD))
                WKDAYVALUE = objPyrCode.VALUE;

            NWKMONTH = InitializeNWKMonth();

            // Equal start and mid dates mean the period has no split. All working days then go to
            // the second half: if Com.GetWorkingDay returns 22 for the whole period, the first
            // half is 0.0 and the second half is 22. With CYCLE "M", PERIODMIDDATE here is moved
            // to the end date. Com's own copy is not changed.
            if (PERIODSTARTDATE == PERIODMIDDATE)
            {

            _ISSEMIMONTHLYSTAFF = false;
                WORKDAYFIRSTHALF = 0.0;
                WORKDAYSECONDHALF = Com.GetWorkingDay(PERIODSTARTDATE, PERIODENDDATE);
                if (CYCLE == "M") PERIODMIDDATE = PERIODENDDATE;
                else if (CYCLE == "E") ISSEMIMONTHLYSTAFF = false;
            }
            else
            {
                // The mid date is counted in the first half and the second half starts the day
                // after, so no day is counted twice.
                WORKDAYFIRSTHALF = Com.GetWorkingDay(PERIODSTARTDATE, PERIODMIDDATE);
                WORKDAYSECONDHALF = Com.GetWorkingDay(PERIODMIDDATE.AddDays(1), PERIODENDDATE);
            }
            LASTPERIOD = Com.GetLastPeriod(PERIOD);

            _PGRP_TRX objPgrpTrx = new _PGRP_TRX(CONNECTIONS, TRANSACTIONS);
            objPgrpTrx.ClearDataSet();

            // Looks up the previous period's pay-group record to count last month's working days
            // from its own start and end dates.
            if (objPgrpTrx.LoadByKey(PAY_GROUP.Trim(), LASTPERIOD))
            {
                objPgrpTrx.Rewind();
                LASTMTHNDAYS = Com.GetWorkingDay(objPgrpTrx.START_DATE, objPgrpTrx.END_DATE);
            }
            else
                LASTMTHNDAYS = WORKDAYSECONDHALF + WORKDAYFIRSTHALF;


            MONTHPERYEAR = 12;
            NMONTH = int.Parse(PERIOD.Substring(4, 2));
            NYEAR = int.Parse(PERIOD.Substring(0, 4));
            objPyrCode = null;
            objPgrpTrx = null;
        }
        /// <summary>
        /// Treats an empty code, "SGD" or "NONE" as a rate of 1.0. Any other code is looked up for
        /// PERIOD, and if the lookup fails NEXRATE keeps its earlier value.
        /// </summary>
        protected void InitializeExchangeRate()
        {
            _EXRATE objExRate = new _EXRATE(CONNECTIONS, TRANSACTIONS);

            if ((FCURR_CODE == "" || FCURR_CODE == "SGD") || FCURR_CODE == "NONE")
            {
                NEXRATE = 1.0;
            }
            else if (objExRate.LoadByKey(FCURR_CODE, PERIOD))
            {
                NEXRATE = objExRate.EX_RATE;
            }
            objExRate = null;
        }
        /// <summary>
        /// Must run after EMPCODE, CYCLE, PERIOD, PROFILECODE and the database handles are set. It
        /// reads the employee's columns from dr, ensures lib and Com exist, checks that both years'
        /// pay-group bounds can be fetched, and then fills the work type and working days.
        /// </summary>
        public void InitializeAll(bool bGenerate, DataRow dr)
        {
            string strCy;
            int iLastCy;
            DateTime dCyStart;
            DateTime dCyEnd;
            DateTime dlCyStart;
            DateTime dlCyEnd;

            _EMPLOYEECALENDAR objCal = new _EMPLOYEECALENDAR(_CONNECTIONS, _TRANSACTIONS);

            // A Com already set gets the profile code here; one created below gets it there.
            if (Com != null) Com.PROFILECODE = _PROFILECODE;
            // A DataRow indexer returns DBNull.Value rather than null for an empty column, and
            // DBNull's ToString is "", so the empty-string test is what sends missing values to
            // the default. A column missing from the row throws from the indexer.
            if (dr["FCURR_CODE"] != null && dr["FCURR_CODE"].ToString() != "")
                _FCURR_CODE = dr["FCURR_CODE"].ToString().Trim();
            else
                _FCURR_CODE = "";

            if (dr["PAY_TYPE"] != null && dr["PAY_TYPE"].ToString() != "")
                _PAY_TYPE = dr["PAY_TYPE"].ToString().Trim();
            else
                _PAY_TYPE = "";

            if (dr["PAY_GROUP"] != null && dr["PAY_GROUP"].ToString() != "")
                _PAY_GROUP = dr["PAY_GROUP"].ToString().Trim();
            else
                _PAY_GROUP = "";

            if (dr["FUND_INITIAL"] != null && dr["FUND_INITIAL"].ToString() != "")
                _FUND_INITIAL = dr["FUND_INITIAL"].ToString().Trim();
            else
                _FUND_INITIAL = "";

            // The text is converted with the current culture. A missing DOB gets the same
            // placeholder date used elsewhere, and unparsable text is rethrown with the column
            // named.
            if (dr["DOB"] != null && dr["DOB"].ToString() != "")
            {
                try
                {
                    _DOB = Convert.ToDateTime(dr["DOB"].ToString());
                }
                catch (Exception ex)
                {
                    throw new Exception("dr[DOB] variable data error. Initialization.cs(ln:952). " + ex.Message);
                }
            }
            else
                _DOB = DateTime.Parse("01/01/1900");

            if (dr["HRS_WORK_PERYEAR"] != null && dr["HRS_WORK_PERYEAR"].ToString() != "")
            {
                try
                {
                    _HRS_WORK_PERYEAR = Convert.ToDouble(dr["HRS_WORK_PERYEAR"].ToString());
                }
                catch (Exception ex)
                {
                    throw new Exception("dr[HRS_WORK_PERYEAR] variable data error. Initialization.cs(ln:966). " + ex.Message);
                }
            }
            else
                _HRS_WORK_PERYEAR = 0.0;

            if (dr["DAY_WORK_PERWEEK"] != null && dr["DAY_WORK_PERWEEK"].ToString() != "")
            {
                try
                {
                    DAY_WORK_PERWEEK = Convert.ToDouble(dr["DAY_WORK_PERWEEK"].ToString());
                }
                catch (Exception ex)
                {
                    throw new Exception("dr[DAY_WORK_PERWEEK] variable data error. Initialization.cs(ln:980). " + ex.Message);
                }
            }
            else
                DAY_WORK_PERWEEK = 0.0;

            // These two codes are stored as read, without the trimming applied to the text columns
            // above.
            if (dr["NPLRATE_FMLR_CODE"] != null && dr["NPLRATE_FMLR_CODE"].ToString() != "")
                _NPLRATE_FMLR_CODE = dr["NPLRATE_FMLR_CODE"].ToString();
            else
                _NPLRATE_FMLR_CODE = "";

            if (dr["IS_CP22A_OLD"] != null && dr["IS_CP22A_OLD"].ToString() != "")
                _IS_CP22A_OLD = dr["IS_CP22A_OLD"].ToString();
            else
                _IS_CP22A_OLD = "";

            // Calendar year for the year-bound lookups. It is PERIOD's first four characters, or
            // the current year when PERIOD is shorter.
            if (PERIOD != null && PERIOD != "" && PERIOD.Length >= 4)
                strCy = PERIOD.Substring(0, 4);
            else
                strCy = DateTime.Now.Year.ToString();

            if (lib == null) lib = new Library();

            // The profile code and the XMONTH flags are copied only into a Com created here.
            if (Com == null)
            {
                Com = new COMPUTATIONS(EMPCODE, CYCLE, PERIOD, CONNECTIONS, TRANSACTIONS);
                Com.PROFILECODE = _PROFILECODE;
                Com.IS_XMONTH = _IS_XMONTH;
                Com.XMONTH_EMPLOYEE = _XMONTH_EMPLOYEE;
            }

            // Fetches this year's pay-group start and end dates. Failures in the year conversion
            // or in the lookup are rethrown with a message naming this step.
            try
            {
                iLastCy = Convert.ToInt32(strCy) - 1;
                dCyStart = lib.ResetDateTime(Com.YearStartDate(PAY_GROUP, Convert.ToInt32(strCy)));
                dCyEnd = lib.ResetDateTime(Com.YearEndDate(PAY_GROUP, Convert.ToInt32(strCy)));
            }
            catch (Exception ex)
            {
		
                throw new Exception("sCYear variable data error. Initialization.cs(ln:1021). " + ex.Message);
            }

            // The same lookup for the previous year, iLastCy, which is the current year minus one.
            try
            {
                dlCyStart = lib.ResetDateTime(Com.YearStartDate(PAY_GROUP, Convert.ToInt32(iLastCy)));
                dlCyEnd = lib.ResetDateTime(Com.YearEndDate(PAY_GROUP, Convert.ToInt32(iLastCy)));
            }
            catch (Exception ex)
            {
                throw new Exception("iLastYear variable data error. Initialization.cs(ln:1032). " + ex.Message);
            }

            // Runs last because both calls read values stored above: PAY_TYPE and PROFILECODE for
            // the work type, and PAY_GROUP, DOB, FUND_INITIAL, the per-year hours and Com for the
            // working days.
            InitializeWorkType();
            InitializeWorkDay();

        }
        /// <summary>
        /// Creates a leave-set record for PERIOD's year only when none exists yet, using fixed
        /// defaults. Nothing happens when PERIOD is null or shorter than four characters. lib must
        /// already be set.
        /// </summary>
        protected void InitializeLeaveSet()
        {
            _LEAVESET objLeaveset = new _LEAVESET(CONNECTIONS, TRANSACTIONS);

            if (PERIOD != null && PERIOD.Length >= 4 && !objLeaveset.LoadByKey(PERIOD.Substring(0, 4)))
            {
                objLeaveset.AddNew();
                objLeaveset.PERIOD = PERIOD.Substring(0, 4).Trim();
                objLeaveset.SCHEME = "";
                // ResetDateTime is called with month, day and year as text, so the record spans
                // the whole calendar year.
                objLeaveset.START_DATE = lib.ResetDateTime("1", "1", PERIOD.Substring(0, 4).Trim());
                objLeaveset.END_DATE = lib.ResetDateTime("12", "31", PERIOD.Substring(0, 4).Trim());
                objLeaveset.METHOD_C_A = "N";//new
                objLeaveset.CUT_OFF_DATE = 15;
                objLeaveset.LEAVE_ENTITLEMENT = "C";
                objLeaveset.PRORATE_METHOD = "M";
                objLeaveset.CURRENT_METHOD = "P";
                objLeaveset.CATEGORY = "L";
                objLeaveset.ALTERNATE = "Y";
                objLeaveset.INIT_CF = 0;
                objLeaveset.INIT_ADJU = 0;
                objLeaveset.INIT_DAY = 0;
                objLeaveset.INIT_ROUND = 0;
                objLeaveset.LEAVE_SCHEME = "";
                objLeaveset.LEAVE_CODE = "";
                objLeaveset.COMPANY_CODE = "";
                objLeaveset.CUT_OFF_QUERY = "";
                objLeaveset.Save();
            }
            objLeaveset = null;
        }

        /// <summary>
        /// Copies the same row columns as InitializeAll, but does not create lib or Com and does
        /// not compute work type or working days. It then runs only the pay-group transaction step,
        /// which needs Com when bGenerate is true.
        /// </summary>
        public void InitializePaygroupTrxOnly(bool bGenerate, DataRow dr)
        {

            if (dr["FCURR_CODE"] != null && dr["FCURR_CODE"].ToString() != "")
                _FCURR_CODE = dr["FCURR_CODE"].ToString().Trim();
            else
                _FCURR_CODE = "";

            if (dr["PAY_TYPE"] != null && dr["PAY_TYPE"].ToString() != "")
                _PAY_TYPE = dr["PAY_TYPE"].ToString().Trim();
            else
                _PAY_TYPE = "";

            if (dr["PAY_GROUP"] != null && dr["PAY_GROUP"].ToString() != "")
                _PAY_GROUP = dr["PAY_GROUP"].ToString().Trim();
            else
                _PAY_GROUP = "";

            if (dr["FUND_INITIAL"] != null && dr["FUND_INITIAL"].ToString() != "")
                _FUND_INITIAL = dr["FUND_INITIAL"].ToString().Trim();
            else
                _FUND_INITIAL = "";

            if (dr["DOB"] != null && dr["DOB"].ToString() != "")
            {
                try
                {
                    _DOB = Convert.ToDateTime(dr["DOB"].ToString());
                }
                catch (Exception ex)
                {
                    throw new Exception("dr[DOB] variable data error. Initialization.cs(ln:1128). " + ex.Message);
                }
            }
            else
                _DOB = DateTime.Parse("01/01/1900");

            if (dr["HRS_WORK_PERYEAR"] != null && dr["HRS_WORK_PERYEAR"].ToString() != "")
            {
                try
                {
                    _HRS_WORK_PERYEAR = Convert.ToDouble(dr["HRS_WORK_PERYEAR"].ToString());
                }
                catch (Exception ex)
                {
                    throw new Exception("dr[HRS_WORK_PERYEAR]  variable data error. Initialization.cs(ln:1142). " + ex.Message);
                }
            }
            else
                _HRS_WORK_PERYEAR = 0.0;

            if (dr["DAY_WORK_PERWEEK"] != null && dr["DAY_WORK_PERWEEK"].ToString() != "")
            {
                try
                {
                    DAY_WORK_PERWEEK = Convert.ToDouble(dr["DAY_WORK_PERWEEK"].ToString());
                }
                catch (Exception ex)
                {
                    throw new Exception("dr[DAY_WORK_PERWEEK]  variable data error. Initialization.cs(ln:1156). " + ex.Message);
                }
            }
            else
                DAY_WORK_PERWEEK = 0.0;

            if (dr["NPLRATE_FMLR_CODE"] != null && dr["NPLRATE_FMLR_CODE"].ToString() != "")
                _NPLRATE_FMLR_CODE = dr["NPLRATE_FMLR_CODE"].ToString();
            else
                _NPLRATE_FMLR_CODE = "";

            if (dr["IS_CP22A_OLD"] != null && dr["IS_CP22A_OLD"].ToString() != "")
                _IS_CP22A_OLD = dr["IS_CP22A_OLD"].ToString();
            else
                _IS_CP22A_OLD = "";

            InitializePaygroupTrx(bGenerate);
        }
    }
}
