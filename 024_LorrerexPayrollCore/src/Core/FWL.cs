/*
 * Holds one employee's data for one payroll period and cycle. The full constructor splits the
 * period text into a year and a month. It then loads the employee through EMPLOYEE.LoadByKey on
 * the caller's connection and transaction, and copies the pass, hire, termination and approval
 * dates and the renewal value into fields. Working days, rates and the month flags are not loaded
 * here; callers set them through the properties.
 */
using System;
using System.Data;

namespace Lorrerex.PayrollCore.Core
{
    public class FWL
    {
        /// <summary>
        /// The constructor stores the caller's connection and transaction here, so the employee
        /// lookup runs inside the caller's open transaction.
        /// </summary>
        public IDbConnection CONNECTIONS;
        public IDbTransaction TRANSACTIONS;

        private int NYEAR;
        private int NMONTH;
        private bool _XMONTH_EMPLOYEE;
        private bool _IS_XMONTH;
        private string _EMPCODE;

        private string _PERIOD;
        private string _CYCLE;
        private double _NWKDAY;
        private double _NWORKINGDAY;
        private bool _IS_FWL_CONVERT_PR;

        private DateTime _PERIODSTARTDATE;
        private DateTime _PERIODMIDDATE;
        private DateTime _PERIODENDDATE;
        private DateTime _EMP_PASS_EXPIRY;
        private DateTime _EMP_PASS_CANCEL;
        private DateTime _HIRED_DATE;
        private DateTime _TERMINATION_DATE;
        private DateTime _PR_APPROVE_DATE;
        private DateTime _EMP_PASS_ISSUE_DATE;

        private string _RENEWAL;
        private double _NCONVERTFWL;
        private double _NEXRATE;

        public bool XMONTH_EMPLOYEE { get { return _XMONTH_EMPLOYEE; } set { _XMONTH_EMPLOYEE = value; } }

        public bool IS_XMONTH { get { return _IS_XMONTH; } set { _IS_XMONTH = value; } }

        /// <summary>
        /// Null and empty both read back as "NONE", so callers can test one sentinel; the setter
        /// stores the raw value unchanged.
        /// </summary>
        public string EMPCODE { get { if (_EMPCODE == "" || _EMPCODE == null) return "NONE";else return _EMPCODE; } set { _EMPCODE = value; } }

        public string PERIOD { get { if (_PERIOD == "" || _PERIOD == null) return "NONE";else return _PERIOD; } set { _PERIOD = value; } }
        public string CYCLE { get { if (_CYCLE == "" || _CYCLE == null) return "NONE";else return _CYCLE; } set { _CYCLE = value; } }

        public double NWKDAY { get { return _NWKDAY; } set { _NWKDAY = value; } }
        public double NWORKINGDAY { get { return _NWORKINGDAY; } set { _NWORKINGDAY = value; } }
        public bool IS_FWL_CONVERT_PR { get { return _IS_FWL_CONVERT_PR; } set { _IS_FWL_CONVERT_PR = value; } }

        public DateTime PERIODSTARTDATE { get { return _PERIODSTARTDATE; } set { _PERIODSTARTDATE = value; } }
        public DateTime PERIODMIDDATE { get { return _PERIODMIDDATE; } set { _PERIODMIDDATE = value; } }
        public DateTime PERIODENDDATE { get { return _PERIODENDDATE; } set { _PERIODENDDATE = value; } }
        public DateTime EMP_PASS_EXPIRY { get { return _EMP_PASS_EXPIRY; } set { _EMP_PASS_EXPIRY = value; } }
        public DateTime EMP_PASS_CANCEL { get { return _EMP_PASS_CANCEL; } set { _EMP_PASS_CANCEL = value; } }
        public DateTime HIRED_DATE { get { return _HIRED_DATE; } set { _HIRED_DATE = value; } }
        public DateTime TERMINATION_DATE { get { return _TERMINATION_DATE; } set { _TERMINATION_DATE = value; } }
        public DateTime PR_APPROVE_DATE { get { return _PR_APPROVE_DATE; } set { _PR_APPROVE_DATE = value; } }
        public DateTime EMP_PASS_ISSUE_DATE { get { return _EMP_PASS_ISSUE_DATE; } set { _EMP_PASS_ISSUE_DATE = value; } }

        public string RENEWAL { get { return _RENEWAL; } set { _RENEWAL = value; } }
        public double NCONVERTFWL { get { return _NCONVERTFWL; } set { _NCONVERTFWL = value; } }
        public double NEXRATE { get { return _NEXRATE; } set { _NEXRATE = value; } }

        public FWL()
        {
        }

        /// <summary>
        /// Inside this body, EMPCODE, PERIOD, CYCLE, CONNECTIONS and TRANSACTIONS name the
        /// parameters, not the properties, so the null or empty test below checks the raw argument.
        /// </summary>
        public FWL(string EMPCODE, string PERIOD, string CYCLE, IDbConnection CONNECTIONS, IDbTransaction TRANSACTIONS) : this()
        {
            _EMPCODE = EMPCODE;

            _PERIOD = PERIOD;
            _CYCLE = CYCLE;

            this.CONNECTIONS = CONNECTIONS;
            this.TRANSACTIONS = TRANSACTIONS;

            // PERIOD must start with four year digits and two month digits, for example "202403"
            // gives NYEAR 2024 and NMONTH 3. A null, shorter or non-numeric period throws before
            // the employee is loaded.
            NYEAR = Int32.Parse(PERIOD.Substring(0, 4));
            NMONTH = Int32.Parse(PERIOD.Substring(4, 2));

            //Employee 
            if ((EMPCODE != null) && EMPCODE != "")
            {
                // Without an employee code this block is skipped. The date fields then keep
                // DateTime.MinValue and RENEWAL stays null.
                var EMP = new Lorrerex.PayrollCore.BusinessLogic.EMPLOYEE(CONNECTIONS, TRANSACTIONS);
                EMP.LoadByKey(EMPCODE);
                _EMP_PASS_EXPIRY = EMP.EMP_PASS_EXPIRY;
                _EMP_PASS_CANCEL = EMP.EMP_PASS_CANCEL;
                _HIRED_DATE = EMP.HIRED_DATE;
                _TERMINATION_DATE = EMP.TERMINATION_DATE;
                _PR_APPROVE_DATE = EMP.PR_APPROVE_DATE;
                _EMP_PASS_ISSUE_DATE = EMP.EMP_PASS_ISSUE_DATE;
                _RENEWAL = EMP.RENEWAL;
                // The loader is used only to copy these values and is not kept on the instance.
                EMP = null;
            }

            // This forces a full garbage collection every time this constructor runs.
            GC.Collect();
        }
    }
}
