/*
 * Carries one employee's pay-run values for a period as private fields, each reached through a
 * public property that hands back exactly what was last stored. An instance is created empty or
 * with a period and cycle, filled in through the properties, and then Process is called. No setter
 * checks its value, and no value is computed from another, so related figures such as salary and
 * rates only agree if the caller makes them agree. Anything never assigned reads as null,
 * DateTime.MinValue, 0 or false according to its type. It exposes the same public properties and
 * constructors as PAYROLL_MY, and being internal, it is visible only inside its assembly.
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
    /// Starting point for Singapore Pay Run Process
    /// </summary>
    internal class PAYROLL_SG
    {
        /// <summary>
        /// Employee identity and grouping strings start as null. None of them is trimmed,
        /// normalised or cross-checked, so COMPANY, DEPARTMENT and COSTCENTER can hold any
        /// combination.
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
        /// All five dates read DateTime.MinValue until assigned. Their order is never enforced, so
        /// PAYMENTDATE may fall before PERIODSTARTDATE without any error.
        /// </summary>
        private System.DateTime _PERIODSTARTDATE;
        private System.DateTime _PERIODMIDDATE;
        private System.DateTime _PERIODENDDATE;
        private System.DateTime _PROGRESSIONDATE;
        private System.DateTime _PAYMENTDATE;
        /// <summary>
        /// Money and time figures are doubles and inherit binary rounding (0.1 + 0.2 yields
        /// 0.30000000000000004). Any rounding to cents must be applied by the code that uses them.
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
        /// The staff-type flags all default to false and are not tied together, so zero, one or
        /// several can be true at the same time.
        /// </summary>
        private bool _ISMONTHLYSTAFF;
        private bool _ISHOURLYSTAFF;
        private bool _ISDAILYSTAFF;
        private bool _ISSEMIMONTHLYSTAFF;
        /// <summary>
        /// NMONTH and NYEAR are not derived from PERIOD and carry no bounds. A month of 0 or 13 is
        /// stored exactly as given.
        /// </summary>
        private int _NMONTH;
        private int _NYEAR;
        private string _CTYPE;
        /// <summary>
        /// Every property in this class follows this shape: the getter returns the field and the
        /// setter overwrites it. Null, empty or any other value is taken without a check.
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
        /// PERIOD and CYCLE can also be set through the two-argument constructor. Assigning PERIOD
        /// leaves LASTPERIOD untouched, because the two are separate fields.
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
        /// An unassigned date reads as DateTime.MinValue rather than throwing, so that value is
        /// indistinguishable from one set on purpose.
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
        /// The two half-period work-day counts are held separately and never combined here.
        /// Assigning 10 and 12 does not make 22 available anywhere.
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
        /// The current, previous and plain daily and hourly rates do not update one another. After
        /// CURRENTHOURLYRATE = 15, HOURLYRATE and PREVIOUSHOURLYRATE keep their earlier values, or
        /// 0 if never set.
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
        /// CPFWAGE and NONCPFWAGE are independent, with no stored total and no split done here, so
        /// each must be assigned by the caller.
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
        /// BASESALARY is a plain stored value. Setting it to 4000 changes neither
        /// BASEPREVIOUSSALARY nor any daily or hourly rate, which stay 0 until assigned.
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
        /// These working-time figures default to 0. Dividing a double by 0 yields Infinity or NaN
        /// rather than throwing, so a caller using an unset HRSWORKPERYEAR as a divisor gets 4000 /
        /// 0 = positive Infinity with no exception.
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
        /// INCREMENT_OFFSET and INCREMENTAMT are stored apart, and this class applies neither of
        /// them to any salary or rate.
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
        /// Each flag setter touches only its own field. Turning ISHOURLYSTAFF on leaves
        /// ISMONTHLYSTAFF, ISDAILYSTAFF and ISSEMIMONTHLYSTAFF as they were.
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

        /// <summary>
        /// NMONTH and NYEAR are read and written as given, with no link to PERIOD or the period
        /// dates.
        /// </summary>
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
        /// ERRORMSG stays null unless a caller sets it, since no member of this class assigns it. A
        /// null value is not evidence that processing succeeded.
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
        /// Calls only the object base constructor and sets no field, so the new instance holds type
        /// defaults throughout.
        /// </summary>
        public PAYROLL_SG() : base()
        {

        }

        /// <summary>
        /// Chains to the parameterless constructor before storing the arguments. Null or empty
        /// period and cycle strings are kept unchanged.
        /// </summary>
        public PAYROLL_SG(string PERIOD, string CYCLE) : this()
        {
            // The parameter names match the property names, so this. selects the properties.
            // Without it, the assignment would copy the parameter onto itself and PERIOD would
            // stay null.
            this.PERIOD = PERIOD;
            this.CYCLE = CYCLE;
        }

        /// <summary>
        /// Takes no arguments, returns void and contains no statements, so a call leaves the
        /// instance exactly as it was.
        /// </summary>
        public void Process()
        {
        }

    }
}
