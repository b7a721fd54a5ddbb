/*
 * Holds the inputs and working values for one employee's pay run in a period as private fields,
 * each exposed through a public property that stores and returns the value unchanged. A caller
 * builds an instance, optionally passing the period and cycle to the constructor, then assigns the
 * rest through the properties before calling Process. No property validates its input or derives
 * one value from another, so every field stays exactly as last assigned. Unset fields keep the
 * language defaults: null strings, DateTime.MinValue dates, 0 for numbers and false for flags. The
 * class is internal, so only code in the same assembly can create or read it.
 */
using Advantage.Data.Provider;
using System.Data.SqlClient;
using System;
using System.Runtime.Remoting.Activation;
using System.Web;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore.DataAccess;

namespace Lorrerex.PayrollCore.Core
{
    /// <summary>
    /// Starting point for Malaysia Pay Run Process
    /// </summary>
    internal class PAYROLL_MY
    {
        /// <summary>
        /// Identity and grouping values for the employee being processed start as null. Nothing
        /// here trims, changes case or checks them against each other, so an EMPCODE that does not
        /// match EMPNAME goes unnoticed.
        /// </summary>
        private string _EMPCODE;
        private string _EMPNAME;
        private string _PERIOD;
        private string _LASTPERIOD;
        private string _CYCLE;
        private string _EMPSTATUS;
        private string _ERRORMSG;
        private string _LVYEAR;
        private string _COMPANY;
        private string _DEPARTMENT;
        private string _COSTCENTER;
        private string _CATEGORY;
        /// <summary>
        /// Period dates default to DateTime.MinValue. No setter checks their order, so
        /// PERIODSTARTDATE can be later than PERIODENDDATE and PERIODMIDDATE need not fall between
        /// them.
        /// </summary>
        private System.DateTime _PERIODSTARTDATE;
        private System.DateTime _PERIODMIDDATE;
        private System.DateTime _PERIODENDDATE;
        private System.DateTime _PROGRESSIONDATE;
        private System.DateTime _PAYMENTDATE;
        private System.DateTime _BASICSTARTDATE;
        private System.DateTime _BASICENDDATE;
        /// <summary>
        /// Rates, wages and working-time figures are doubles, so sums of money values can carry
        /// binary rounding error (0.1 + 0.2 gives 0.30000000000000004). Rounding to currency units
        /// has to happen where the values are used.
        /// </summary>
        private double _WORKDAYFIRSTHALF;
        private double _WORKDAYSECONDHALF;
        private double _INCREMENTAMT;
        private double _CURRENTDAILYRATE;
        private double _PREVIOUSDAILYRATE;
        private double _CURRENTHOURLYRATE;
        private double _PREVIOUSHOURLYRATE;
        private double _DAILYRATE;
        private double _HOURLYRATE;
        private double _CPFWAGE;
        private double _NONCPFWAGE;
        private double _BASEPREVIOUSSALARY;
        private double _BASESALARY;
        private double _HRSWORKPERYEAR;
        private double _HRSWORKPERDAY;
        private double _DAYSWORKPERMONTH;
        private double _DAYSWORKPERWEEK;
        private double _DAYSPERMONTH;
        private double _WKDAYVALUE;
        private double _NWKMONTH;
        private double _LASTMTHNDAYS;
        private double _NACCUMNVC;
        private double _INCREMENT_OFFSET;
        /// <summary>
        /// The four staff-type flags are independent booleans that all start false. Nothing keeps
        /// them mutually exclusive, so an instance can report no staff type or several at once.
        /// </summary>
        private bool _ISMONTHLYSTAFF;
        private bool _ISHOURLYSTAFF;
        private bool _ISDAILYSTAFF;
        private bool _ISSEMIMONTHLYSTAFF;
        private bool _BASICLGETOLDPAY;
        /// <summary>
        /// NMONTH and NYEAR are plain ints with no range check. They are neither parsed from nor
        /// kept in step with PERIOD, so an NMONTH of 13 is accepted as is.
        /// </summary>
        private int _NMONTH;
        private int _NYEAR;
        private string _CTYPE;
        /// <summary>
        /// Like every property below, this is a direct pass-through to its backing field. The
        /// getter returns the stored reference and the setter accepts any value, including null or
        /// an empty string.
        /// </summary>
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
        /// PERIOD and CYCLE are the two values the second constructor takes. LASTPERIOD is a
        /// separate field, so changing PERIOD does not move LASTPERIOD with it.
        /// </summary>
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

        public string LASTPERIOD
        {
            get
            {
                return _LASTPERIOD;
            }

            set
            {
                _LASTPERIOD = value;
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

        public string LVYEAR
        {
            get
            {
                return _LVYEAR;
            }

            set
            {
                _LVYEAR = value;
            }
        }

        /// <summary>
        /// Reading a date that was never assigned returns DateTime.MinValue rather than throwing. A
        /// caller therefore cannot tell an unset date from one deliberately set to that value.
        /// </summary>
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

        public DateTime PROGRESSIONDATE
        {
            get
            {
                return _PROGRESSIONDATE;
            }

            set
            {
                _PROGRESSIONDATE = value;
            }
        }

        public DateTime PAYMENTDATE
        {
            get
            {
                return _PAYMENTDATE;
            }

            set
            {
                _PAYMENTDATE = value;
            }
        }

        /// <summary>
        /// The two half-period work-day counts are stored apart and never summed here: with 10.5
        /// and 11 assigned, no property returns 21.5.
        /// </summary>
        public double WORKDAYFIRSTHALF
        {
            get
            {
                return _WORKDAYFIRSTHALF;
            }

            set
            {
                _WORKDAYFIRSTHALF = value;
            }
        }

        public double WORKDAYSECONDHALF
        {
            get
            {
                return _WORKDAYSECONDHALF;
            }

            set
            {
                _WORKDAYSECONDHALF = value;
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

        /// <summary>
        /// The current, previous and plain daily and hourly rates are six unrelated fields. Setting
        /// CURRENTDAILYRATE to 120 leaves DAILYRATE, PREVIOUSDAILYRATE and every hourly rate at
        /// whatever they held before, or 0 if never set.
        /// </summary>
        public double CURRENTDAILYRATE
        {
            get
            {
                return _CURRENTDAILYRATE;
            }

            set
            {
                _CURRENTDAILYRATE = value;
            }
        }

        public double PREVIOUSDAILYRATE
        {
            get
            {
                return _PREVIOUSDAILYRATE;
            }

            set
            {
                _PREVIOUSDAILYRATE = value;
            }
        }

        public double CURRENTHOURLYRATE
        {
            get
            {
                return _CURRENTHOURLYRATE;
            }

            set
            {
                _CURRENTHOURLYRATE = value;
            }
        }

        public double PREVIOUSHOURLYRATE
        {
            get
            {
                return _PREVIOUSHOURLYRATE;
            }

            set
            {
                _PREVIOUSHOURLYRATE = value;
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

        public double HOURLYRATE
        {
            get
            {
                return _HOURLYRATE;
            }

            set
            {
                _HOURLYRATE = value;
            }
        }

        /// <summary>
        /// CPFWAGE and NONCPFWAGE sit side by side with no total. The class does not split a wage
        /// between them, so a caller has to assign each one.
        /// </summary>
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

        public double NONCPFWAGE
        {
            get
            {
                return _NONCPFWAGE;
            }

            set
            {
                _NONCPFWAGE = value;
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

        /// <summary>
        /// Setting BASESALARY does not recalculate any rate. After BASESALARY = 3000 with nothing
        /// else set, DAILYRATE and HOURLYRATE both still read 0, and BASEPREVIOUSSALARY is not
        /// updated either.
        /// </summary>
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

        /// <summary>
        /// These working-time figures start at 0. Double division does not throw, so a caller
        /// dividing by an unset HRSWORKPERDAY or DAYSWORKPERMONTH gets Infinity or NaN instead of
        /// an exception: 3000 / 0 gives positive Infinity.
        /// </summary>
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

        public double DAYSWORKPERMONTH
        {
            get
            {
                return _DAYSWORKPERMONTH;
            }

            set
            {
                _DAYSWORKPERMONTH = value;
            }
        }

        public double DAYSWORKPERWEEK
        {
            get
            {
                return _DAYSWORKPERWEEK;
            }

            set
            {
                _DAYSWORKPERWEEK = value;
            }
        }

        public double DAYSPERMONTH
        {
            get
            {
                return _DAYSPERMONTH;
            }

            set
            {
                _DAYSPERMONTH = value;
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
        /// INCREMENT_OFFSET is stored separately from INCREMENTAMT, and this class applies neither
        /// of them to BASESALARY.
        /// </summary>
        public double INCREMENT_OFFSET
        {
            get
            {
                return _INCREMENT_OFFSET;
            }

            set
            {
                _INCREMENT_OFFSET = value;
            }
        }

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

        /// <summary>
        /// Each flag property only mirrors its field. Setting ISMONTHLYSTAFF to true does not clear
        /// ISHOURLYSTAFF, ISDAILYSTAFF or ISSEMIMONTHLYSTAFF.
        /// </summary>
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

        public bool ISHOURLYSTAFF
        {
            get
            {
                return _ISHOURLYSTAFF;
            }

            set
            {
                _ISHOURLYSTAFF = value;
            }
        }

        public bool ISDAILYSTAFF
        {
            get
            {
                return _ISDAILYSTAFF;
            }

            set
            {
                _ISDAILYSTAFF = value;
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

        public int NMONTH
        {
            get
            {
                return _NMONTH;
            }

            set
            {
                _NMONTH = value;
            }
        }

        public int NYEAR
        {
            get
            {
                return _NYEAR;
            }

            set
            {
                _NYEAR = value;
            }
        }

        /// <summary>
        /// ERRORMSG is null until something assigns it, and nothing in this class writes to it. A
        /// null value therefore does not by itself show that a step succeeded.
        /// </summary>
        public string ERRORMSG
        {
            get
            {
                return _ERRORMSG;
            }

            set
            {
                _ERRORMSG = value;
            }
        }

        public string EMPSTATUS
        {
            get
            {
                return _EMPSTATUS;
            }

            set
            {
                _EMPSTATUS = value;
            }
        }

        public string CTYPE
        {
            get
            {
                return _CTYPE;
            }

            set
            {
                _CTYPE = value;
            }
        }

        public string EMPNAME
        {
            get
            {
                return _EMPNAME;
            }

            set
            {
                _EMPNAME = value;
            }
        }

        /// <summary>
        /// Chains only to the object constructor and initialises no field, so every property starts
        /// at its type default.
        /// </summary>
        public PAYROLL_MY() : base()
        {

        }

        /// <summary>
        /// Runs the parameterless constructor first, then stores the two arguments. Null or empty
        /// strings are kept as given.
        /// </summary>
        public PAYROLL_MY(string PERIOD, string CYCLE) : this()
        {
            // The parameters share the property names, so this. is what routes the values to the
            // properties. Without it, PERIOD = PERIOD would assign the parameter to itself and
            // leave the field null.
            this.PERIOD = PERIOD;
            this.CYCLE = CYCLE;
        }

        /// <summary>
        /// Declared with no parameters and a void return, and its body has no statements, so
        /// calling it leaves every property as it was.
        /// </summary>
        public void Process()
        {
        }
    }
}
