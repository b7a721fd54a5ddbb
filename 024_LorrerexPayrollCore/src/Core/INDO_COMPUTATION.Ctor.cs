/*
 * Holds the per-employee state of a payroll and tax computation: tax totals, wage caps, exchange
 * rates, frequency counters and text buffers, most starting at zero or empty. The keyed
 * constructor stores the period, cycle, employee code, connection and transaction, then reads that
 * employee's "BASIC" transaction row to seed days worked per month and the basic amount.
 * GeneratePayTransaction starts the calculation for a given type by handing straight to
 * CalculateEmpTrxValue.
 */
using System;
using System.Configuration;
using System.Data;
using System.Text;
using Lorrerex.PayrollCore.DataAccess;


namespace Lorrerex.PayrollCore.Core
{

    #region ::::::::: CLASS IDN ::::::::::
    public partial class INDO_COMPUTATION
    {

        #region ::::::::::  _INDO_PROPERTIES :::::::::: 

        protected double[] ar = new double[7];
        /// <summary>
        /// Sentinel date of 1 January 1900, parsed from a fixed year-month-day string when each
        /// instance is created.
        /// </summary>
        protected System.DateTime DEFAULT_DATE = System.Convert.ToDateTime("1900-01-01");

        private double _INCO = 0;
        private double TAX_DUE = 0;
        private double TAX_ON_TAX = 0;
        private double _TAX_REFUND = 0;
        private double _NADJUSTWAGES = 0;

        /// <summary>
        /// Defaults to 1.0, so converting an amount by this rate leaves it unchanged until a real
        /// rate is assigned.
        /// </summary>
        private double _EXCHANGE_RATE = 1.0;
        private string _USERID = "";
        private double _FIXED_JKNEE = 0;
        private double _FIXED_JKNER = 0;
        private double _FIXED_JPEE = 0;
        private double _FIXED_JPER = 0;

        private string _IS_MULTI_CURRENCY = "";
        private double _NEXRATE_LOCAL = 1.0;

        private string _ANNUALCODE = string.Empty;
        private string _TRANS_CURR_CODE = string.Empty;
        public double YTD_TAXONTAX = 0;




        private double EmpYtdMonth = 0;
        /// <summary>
        /// Starts at 12, a full year of employment, until a shorter span is set; the terminated
        /// counterpart below starts the same way.
        /// </summary>
        private double MonthToBeEmployedThisYear = 12;




        private double dJhtMaxWages = 0;
        private double dJkkMaxWages = 0;
        private double dJkmMaxWages = 0;



        private DateTime _PayEffDate = new DateTime();

        public bool IsRecalcuateInco = false;

        private double dJKKminimumCapping = 0;
        private double dJKMminimumCapping = 0;

        public double JKN_ALLOW = 0;
        public double JP_ALLOW = 0;

        public string TaxRefund = string.Empty;

        public DateTime RetiredAgeDate = new DateTime();

        public string BankAmountNotTally = string.Empty;
        public string IncoByMonthly = "";

        private bool IsloopTaxOnTax = false;

        private double EmpYtdMonth_Terminated = 0;
        private double MonthToBeEmployedThisYear_Terminated = 12;


        private double TotalAllwaonceBeforeIncomeTax = 0;
        private double TotalAllowanceTaxWages = 0;

        public double NTOTAL_OT_FREQ=0;
        public double NTOTAL_RD_REQ=0;
        public double NTOTAL_SHIFTALLOWANCE_FREQ=0;
        public double NTOTAL_NPL_FREQ=0;
        public double NTOTAL_ABSENT_FREQ = 0;

        public string CustomizeCompany = "";

        private bool IsTaxOnTax = false;

        public double dExemptedAmount = 0;
        public string AdjustIncome = "F";
        private StringBuilder sbYTD = new StringBuilder();

        /// <summary>
        /// Chosen once per instance: "P_HTRX_TRAX" only when the TriggerTurboProcess app setting is
        /// exactly "1"; a missing setting or any other value gives "P_HTRX".
        /// </summary>
        private String tablename = ConfigurationManager.AppSettings["TriggerTurboProcess"] != null && ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1" ? "P_HTRX_TRAX" : "P_HTRX";
        public String IsUse2024Rate = string.Empty;
        public int TaxableIncomeRoundingOff = 0;
        private bool IsCalculateAnnualize = false;
        #endregion

        #region ::::::::::  INDO_PROPERTIES :::::::::: 

        /// <summary>
        /// Leaves every field at its initializer; the keyed constructor below builds on it.
        /// </summary>
        public INDO_COMPUTATION()
        {

        }

        /// <summary>
        /// Key values and the connection and transaction must be stored before the lookup below,
        /// which reads them. TRIAL_RAN is not set here, so the lookup uses whatever value it
        /// already holds.
        /// </summary>
        public INDO_COMPUTATION(string PERIOD, string CYCLE, string EMPCODE, System.Data.IDbConnection CONNECTIONS, 
                                System.Data.IDbTransaction TRANSACTIONS): this()
        {
            this.PERIOD = PERIOD;
            this.CYCLE = CYCLE;
            this.EMPCODE = EMPCODE;
           
            this.CONNECTIONS = CONNECTIONS;
            this.TRANSACTIONS = TRANSACTIONS;

            // The loader gets the caller's connection and transaction, so its read runs inside the
            // same database transaction.
            _P_HTRX d = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            if (d.LoadByKey(PERIOD, CYCLE, EMPCODE, "BASIC", TRIAL_RAN))
            {
                // For example, a BASIC row with FREQUENCY 22 and AMT_EE 5000000 sets 22 days per
                // month and a basic amount of 5000000.
                DAYSWORKPERMONTH = d.FREQUENCY;
                _BASIC = d.AMT_EE;
            }
            else
            {
                // No BASIC row for this period, cycle and employee leaves both values at zero.
                DAYSWORKPERMONTH = 0;
                _BASIC = 0;
            }
            d = null;
        }
        #endregion


        /// <summary>
        /// CTYPE is passed through unchanged.
        /// </summary>
        public void GeneratePayTransaction(string CTYPE)
        {
           
            CalculateEmpTrxValue(CTYPE);
        }

        private double _INDO_BONUSWAGES = 0;
        private double _INDO_BASE_SALARY = 0;
        private double _INDO_JAMSOS_EE = 0;
        private double _INDO_JAMSOS_ER = 0;
        private double _INDO_JST = 0;
        private double _INDO_FUNCTION = 0;
        private double _INDO_FUNCTION_FOR_BONUS = 0;
        private double _INDO_JAMSOSTEK = 0;
        private double _INDO_INCOME_TAX = 0;
        private double _INDO_CALCULATE_INCOME = 0;
        private double _INDO_GROSS_WAGE = 0;
        private double _INDO_JP_EE = 0;
        private double _INDO_JP_ER = 0;


        private StringBuilder sb = new StringBuilder();
        private StringBuilder sbTaxWages = new StringBuilder();
        private StringBuilder _sbTaxCal = new StringBuilder();
        private StringBuilder sbLoopTax = new StringBuilder();

        
    }

    #endregion
}
