/*
 * Holds the per-employee state for one payroll contribution run, which the other parts of this
 * partial class share: wage bases, running totals, flags and allowance amounts. Of the two
 * constructors, only the period/cycle/employee one loads the employee's BASIC transaction.
 * GeneratePayTransaction must then be called: it sets the ordinary wage ceiling from PERIOD,
 * publishes it to Com, and only then runs CalculateEmpTrxValue.
 */
using System;
using System.Data;
using System.Configuration;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Advantage.Data.Provider;
using System.Data.SqlClient;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollScript;
namespace Lorrerex.PayrollCore.Core {
    public partial class CPF {
        protected double[] ar = new double[7];
        /// <summary>
        /// Parses the ISO string, turns it into the current culture's short date text and parses
        /// that back with the same culture, giving that day at midnight as the sentinel date.
        /// </summary>
        protected DateTime DEFAULT_DATE = Convert.ToDateTime(Convert.ToDateTime("1900-01-01").ToShortDateString());
        double _EPF_WAGE = 0.0;
        double _EPFORD_WAGE = 0.0;
        double _EPFVOL_WAGE = 0.0;
        double _EPFVOLORD_WAGE = 0.0;
        double _SOCSO_WAGE = 0.0;
        double _HRD_WAGE = 0.0;
        double _PCB_WAGE = 0.0;
        double _MSO_WAGE = 0.0;
        double _BONUS_PCB_WAGE = 0.0;
        double _BONUS_EPF_WAGE = 0.0;
        double _BONUS_EPFVOL_WAGE = 0.0;
        double _NTAXEXEMPTAMT = 0.0;
        double _TOTAL_EPFEE = 0.0;
        double _TOTAL_EPFER = 0.0;
        double _TOTAL_EPFVOLEE = 0.0;
        double _TOTAL_EPFVOLER = 0.0;
        double _TOTAL_SOCSOEE = 0.0;
        double _TOTAL_SOCSOER = 0.0;
        double _TOTAL_HRD = 0.0;
        double _TOTAL_EPFWAGE = 0.0;
        double _TOTAL_SOCSOWAGE = 0.0;
        double _EPF_VOLNTRY_EE_PREC = 0.0;
        double _EPF_VOLNTRY_ER_PREC = 0.0;
        string _EPF_CLASS = string.Empty;
        string _IS_COMP_EPFVOL = string.Empty;
        string _VOL_ROUND_METHOD = string.Empty;
        double _SOCSO_EMPER = 0.0;
        double _SOCSO_EMPEE = 0.0;
        bool _IS_SOLREVEL_FOUND_BASIC = false;
        string _WEEKLY_PAYROLL_CUSTOM = string.Empty;
        bool _Is_Found_Basic = false;
        bool _Is_Found_Basic_Now = false;
        public string _CTYPE = "";

        bool IS_SDF_RAPL = false;


        string VOL_CYCLE = string.Empty;
        public double SDF_ALW = 0.0;
        public double MSO_ALW = 0.0;
        double _FIXED_ANLV_BAL = 0.0;
        string _IS_MULTI_CURRENCY = "";

        double contract_cpfwage = 0.0;
        double contract_aw = 0.0; 
        double contract_ow = 0.0;
        double famout_ee = 0;
        public double FCPFWAGE = 0.0;
        public double FCPFAWWAGE = 0.0;
        public double FCPFOWWAGE = 0.0;
        public string CPF_BORNED_BY_ER = string.Empty;
        public string CPF_BORNED_BY_EE = string.Empty;
        public string LumpSumEeAdEr = string.Empty;
        public string WORKER_TYPE = string.Empty;
        public string MIDMONTH_SDF = "F";
        public string BankAmountNotTally = string.Empty;
        double NPL_OW = 0.0;
        double NPL_AW = 0.0;
        DataTable _DT_WAGES = new DataTable();
        double YTDPMBS = 0.0;

        public double OW_ALW_ORI = 0.0;
        public double OW_ALW_PRO = 0.0;
        public double OW_ALW_RATE_AMT_ORI = 0.0;
        double nCurrent_AWCPFEMPEE = 0.0;
        double nCurrent_AWCPFEMPER = 0.0;
        double nCurrent_OWCPFEMPEE = 0.0;
        double nCurrent_OWCPFEMPER = 0.0;
        public double NTOTAL_OT_FREQ = 0.0;
        public double NTOTAL_RD_REQ = 0.0;
        public double NTOTAL_SHIFTALLOWANCE_FREQ = 0.0;
        public double NTOTAL_NPL_FREQ = 0.0;
        public double NTOTAL_ABSENT_FREQ = 0.0;
        public double NegativeAWWage = 0.0;
        double NegativeWageCurrent = 0.0;
        public string TenureService = "FT";
        DataTable dtWages = new DataTable();
        double nOWMSOLimit = 0.0;
        public string IsComputeBasic = "";
        double BONUSP = 0;
        double BONUSPEE = 0;
        double BONUSPER = 0;
        double NTempBasic = 0;
        /// <summary>
        /// Starts at 6000 and is replaced by the period-based ceiling each time
        /// GeneratePayTransaction runs.
        /// </summary>
        int OWWAGEMAX = 6000;

        public DataTable dtDropCent = new DataTable();
        string AwWagesExceedPeriod = string.Empty;
        double AgeBandChangeErPercent = 0.0;
        double AgeBandChangeEePercent = 0.0;
        public string VariableServiceCode = string.Empty;
        bool IsExcessCPF = false;

        /// <summary>
        /// Set once per instance when it is created: the trax table is used only when the
        /// TriggerTurboProcess setting exists and is exactly "1"; a missing key or any other value
        /// selects P_HTRX.
        /// </summary>
        string tablename = System.Configuration.ConfigurationManager.AppSettings["TriggerTurboProcess"] != null && System.Configuration.ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1" ? "P_HTRX_TRAX" : "P_HTRX";

        public CPF() { }
        /// <summary>
        /// The chained this() runs all field initialisers first. It then looks up the BASIC row for
        /// this period, cycle and employee, taking FREQUENCY as days worked per month and AMT_EE as
        /// the basic amount; if no row is found, both fall back to zero so later steps never see
        /// stale values.
        /// </summary>
        public CPF(string PERIOD,string CYCLE,string EMPCODE,IDbConnection CONNECTIONS,IDbTransaction TRANSACTIONS):this()
        {
            this.PERIOD = PERIOD;
            this.CYCLE = CYCLE;
            this.EMPCODE = EMPCODE;
            this.CONNECTIONS = CONNECTIONS;
            this.TRANSACTIONS = TRANSACTIONS;
            _P_HTRX _p_htrx = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            if (_p_htrx.LoadByKey(PERIOD, CYCLE, EMPCODE, "BASIC", TRIAL_RAN))
            {
                DAYSWORKPERMONTH = _p_htrx.FREQUENCY;
                _BASIC = _p_htrx.AMT_EE;
            }
            else
            {
                DAYSWORKPERMONTH = 0;
                _BASIC = 0;
            }
            _p_htrx = null;
        }

        /// <summary>
        /// Sets only CONNECTIONS, and only when DbConn is not null. PERIOD, CYCLE, EMPCODE and
        /// TRANSACTIONS stay unset and must be assigned before GeneratePayTransaction is called.
        /// </summary>
        public CPF(DbConnect DbConn):this()
        {
            #region Member Assignment
            if (DbConn != null)
            {
                CONNECTIONS = DbConn.dbConn;
            }
            #endregion
            
        }

        /// <summary>
        /// The order matters: the ceiling must be stored both here and in Com before
        /// CalculateEmpTrxValue runs, or the calculation would still use the previous or default
        /// limit.
        /// </summary>
        public void GeneratePayTransaction(string CTYPE)
        {
            OWWAGEMAX = GetOWWAGELIMIT(PERIOD);
            Com.OWWAGEMAX = OWWAGEMAX;
            CalculateEmpTrxValue(CTYPE);
        }

        /// <summary>
        /// Converts the period to an integer and matches it against numeric bands. The three closed
        /// bands give 6300, 6800 and 7400, periods at or after the last bound give 8000, and
        /// anything earlier gives 6000. For example, a period inside the second band returns 6800.
        /// A null period converts to 0 and so returns 6000, while non-numeric text makes
        /// Convert.ToInt32 throw a FormatException.
        /// </summary>
        private int GetOWWAGELIMIT(string Period)
        {
            var WAGELIMIT = 0;
            if (Convert.ToInt32(Period) >= Convert.ToInt32("202309") && Convert.ToInt32(Period) <= Convert.ToInt32("202312"))
                WAGELIMIT = 6300;
            else
            {
                if (Convert.ToInt32(Period) >= Convert.ToInt32("202401") && Convert.ToInt32(Period) <= Convert.ToInt32("202412"))
                    WAGELIMIT = 6800;
                else
                {
                    if (Convert.ToInt32(Period) >= Convert.ToInt32("202501") && Convert.ToInt32(Period) <= Convert.ToInt32("202512"))
                        WAGELIMIT = 7400;
                    else
                    {
                        if (Convert.ToInt32(Period) >= Convert.ToInt32("202601"))
                            WAGELIMIT = 8000;
                        else
                            WAGELIMIT = 6000;

                    }
                }
            }
            return WAGELIMIT;
        }

    }
}
