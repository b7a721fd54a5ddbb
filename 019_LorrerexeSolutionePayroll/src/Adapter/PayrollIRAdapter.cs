/*
 * Computes per-employee CPF contribution, variance and voluntary-contribution figures from YTDEMPL
 * payroll history and returns them in a DataTable, and can also write voluntary amounts back into
 * YTDEMPL. Each public entry point first stores the year, period range, employee filter and flags
 * in instance fields, then opens a connection (with a transaction when asked), runs its engine and
 * finally commits or rolls back and closes. RunEngine1 derives each employee's cap and variance by
 * walking every period row through DOCPF, CheckCPFgroup and CalculateCPF, which pass values to
 * each other only through shared fields such as NCPFWAGE, AGEOFEMPLOYEE, the two percentages and
 * the CPFEE/CPFER totals. RunEngine2 then adds allowance, CPF, voluntary, overseas and bonus
 * figures to the same CALCULATEMAIN_TABLE rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using System.Globalization;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.PayrollCore;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    /// <summary>
    /// Every working value lives in an instance field. The entry point sets these fields and the
    /// per-employee and per-period loops overwrite them. One instance can therefore serve only one
    /// run at a time, and each helper reads whatever fields the steps before it left behind.
    /// </summary>
    public class PayrollIRAdapter
    {
        /// <summary>
        /// Connection and transaction handed to the PayrollCore data-access objects (_YTDEMPL,
        /// _EMPVOL, MESSAGELOG) created in this class. OpenDB sets both, and _TRANSACTIONS stays
        /// null unless OpenDB was asked to begin a transaction.
        /// </summary>
        private IDbConnection _CONNECTIONS;
        private IDbTransaction _TRANSACTIONS;
        /// <summary>
        /// Assigned by the entry points before any engine runs. The isNumeric guards used
        /// throughout call it, so it must be set before RunEngine1, RunEngine2 or RecalculateVol
        /// read any row.
        /// </summary>
        private Library lib;
        /// <summary>
        /// RunEngine2 creates this on first use and reuses it afterwards. It is bound to the
        /// connection and transaction that were current at that moment.
        /// </summary>
        private Lorrerex.PayrollCore.BusinessLogic.MESSAGELOG MsgLog_Obj;
        /// <summary>
        /// Result table. GetCalculateMain fills it with one TYPE 'C' row per employee. RunEngine1
        /// writes the cap and variance columns, RunEngine2 writes the CPF, voluntary and overseas
        /// columns, and UpdateBonusAndCPF may append TYPE 'L' rows at the end.
        /// </summary>
        private DataTable CALCULATEMAIN_TABLE = null;
        private DataTable CALCULATEMAIN_TABLE_DETAIL = null;
        /// <summary>
        /// IR8APARA rows stored under year 9999. Retrieve_BONUSP reads the INCLUDE2 flag from row 0
        /// to decide whether excess bonus CPF is counted.
        /// </summary>
        private DataTable ADSQRYTBLREFPARA = null;
        /// <summary>
        /// IR8APARA rows for NYEAR and CO_REG. The flags in row 0 (PAID_1997_1998, BONUS_PERIOD,
        /// BONUS_PAID_1999, INCLUDE1, INCLUDE2) decide how RunEngine2 and Retrieve_BONUSP treat
        /// meal claims and bonus CPF.
        /// </summary>
        private DataTable WWTABLEIR8APARA = null;
        private DataTable IR8APARA_TABLE = null;
        /// <summary>
        /// Reused slot. RunEngine1 and RecalculateVol replace it with each employee's period rows,
        /// and GetVoluntaryReport stores the report result in it.
        /// </summary>
        private DataTable YTDEMPL_TABLE = null;
        private DataTable YTDEMPL_CALCULATED_TABLE = null;
        private myDBConnect _DB;
        protected String sErrMsg;
        /// <summary>
        /// Whole-number percentages that CheckCPFPara or CheckCPFPara_NEW2007 set to the table rate
        /// plus any EMPVOL voluntary rate. CalculateCPF divides them by 100.
        /// </summary>
        protected double _EMPER_PERCENTAGE;
        protected double _EMPEE_PERCENTAGE;
        /// <summary>
        /// Chooses which CPFNEW/CPFNEW2 rows GetCPFTable loads, through their [YEAR] column. The
        /// entry points map the report year onto it, and RetrieveRecalculateVariance overrides it
        /// for each period.
        /// </summary>
        protected int _CPFYEAR;
        protected string _CURRENTCYCLE;
        protected double _PRYEAR;
        protected double _NBONUS;
        protected int _CPFGROUP;        
        protected double _NVOLER;
        protected double _NVOLEE;
        /// <summary>
        /// Cap-based variance that RunEngine1 computes per employee. It is written back to the
        /// VARIANCE column; the period walk does not change it.
        /// </summary>
        protected double _NVARIANCE;
        protected double _EMPLOYEECPFPAY;
        protected double _EMPLOYERCPFPAY;
        /// <summary>
        /// Wage base that CalculateCPF applies the percentages to. RunEngine1, DOCPF,
        /// CheckCPFPara_NEW2007 (in "cpf" mode) and RecalculateVol each set it just before calling
        /// CheckCPFgroup.
        /// </summary>
        protected double _NCPFWAGE;
        /// <summary>
        /// Age in years, with fractions, from CalcAge. CheckCPFgroup compares it with each rate
        /// row's AGE_FROM and AGE_TO.
        /// </summary>
        protected double _AGEOFEMPLOYEE;
        /// <summary>
        /// Running total of wage already counted across one employee's period rows. It is compared
        /// with dbCPFMAX or dbVARIANCE to decide how much of the next row still counts.
        /// </summary>
        protected double _NACCUCPF;
        protected String _CFUND;
        protected String _FUND_LEVY;
        protected string _EMP_NO;
        /// <summary>
        /// An empty database value becomes 01/01/1900, and GetCPFParameter("OWAW") tests for that
        /// exact date to mean "no termination" or "no last payment".
        /// </summary>
        protected DateTime _TERMINATION_DATE;
        protected DateTime _LAST_PAYMENT_DATE;
        protected DateTime _PR_APPROVE_DATE;
        protected DateTime _DOB;
        /// <summary>
        /// Cap read from GetCPFParameter(PERIOD2, "OWAW") for each employee and copied into the
        /// row's CPFCAPPING column.
        /// </summary>
        protected double _CPFCAPPING = 0;
        protected double _EMPEEVARIANCE;
        protected double _EMPERVARIANCE;
        protected bool _NOTROUND;
        protected bool _ISZEROAMT;
        protected string _IS_TAX;
        /// <summary>
        /// Chooses which allowance flag column name RunEngine2 stores in IS_TAX.
        /// </summary>
        protected bool _IS_IR21;
        protected int _NYEAR;
        protected int _NCALENDARDAY;
        protected bool _ISTRUNC;
        protected bool _EXCLUDEMEAL;
        protected string _LAST_YEAR;
        /// <summary>
        /// Comma-separated SQL string literals such as 'E1','E2', built by wrapping the output of
        /// EscapeSqlList in single quotes. It is pasted straight into IN (...) clauses.
        /// </summary>
        protected string _LIST_OF_EMPLOYEES;
        protected string _PROFILECODE;
        protected string _COUNTRY;
        protected string _YEAR;
        protected string _PERIOD1;
        protected string _PERIOD2;
        /// <summary>
        /// SQL fragment appended directly after a WHERE condition, so it has to start with " AND".
        /// It is set only by the entry points, which is why the property has no setter.
        /// </summary>
        protected string _EMPLOYEE_FILTER;
        /// <summary>
        /// When not blank, most queries replace the PERIOD1..PERIOD2 range with PERIOD IN ('...')
        /// built from this value.
        /// </summary>
        protected string _PERIODIN = string.Empty;
        /// <summary>
        /// Registration code that GetIR8APARA uses to narrow IR8APARA when the session's
        /// IsMcoVersion is "1".
        /// </summary>
        protected string _CO_REG=String.Empty;

        /// <summary>
        /// Per-employee totals. RunEngine1 resets CPFEE and CPFER before each employee, and
        /// CalculateCPF adds to them in "cpf" mode. ACUTAL_CPF is set only in "cap" mode.
        /// </summary>
        protected double nTotalCPF = 0;
        protected double CPFEE = 0;
        protected double CPFER = 0;
        protected double ACUTAL_CPF = 0;
        #region "Getter and Setter"

        public myDBConnect DB
        {
            get { return _DB; }
            set { _DB = value; }
        }

        public String ErrMsg
        {
            // A non-empty message from the connection wrapper takes precedence over the locally
            // set one. DB must already be assigned, otherwise reading this property throws a
            // NullReferenceException.
            get { if (!String.IsNullOrEmpty(DB.ErrMsg)) return DB.ErrMsg; else return sErrMsg; }
            set { sErrMsg = value; }
        }

        public double EMPER_PERCENTAGE
        {
            get { return _EMPER_PERCENTAGE; }
            set { _EMPER_PERCENTAGE = value; }
        }

        public double EMPEE_PERCENTAGE
        {
            get { return _EMPEE_PERCENTAGE; }
            set { _EMPEE_PERCENTAGE = value; }
        }

        public int CPFYEAR
        {
            get { return _CPFYEAR; }
            set { _CPFYEAR = value; }
        }

        public String CURRENTCYCLE
        {
            get { return _CURRENTCYCLE; }
            set { _CURRENTCYCLE = value; }
        }

        public double PRYEAR
        {
            get { return _PRYEAR; }
            set { _PRYEAR = value; }
        }

        public double NBONUS
        {
            get { return _NBONUS; }
            set { _NBONUS = value; }
        }

        public int CPFGROUP
        {
            get { return _CPFGROUP; }
            set { _CPFGROUP = value; }
        }

        public double NVOLER
        {
            get { return _NVOLER; }
            set { _NVOLER = value; }
        }

        public double NVOLEE
        {
            get { return _NVOLEE; }
            set { _NVOLEE = value; }
        }

        public double NVARIANCE
        {
            get { return _NVARIANCE; }
            set { _NVARIANCE = value; }
        }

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

        public double NCPFWAGE
        {
            get { return _NCPFWAGE; }
            set { _NCPFWAGE = value; }
        }

        public double AGEOFEMPLOYEE
        {
            get { return _AGEOFEMPLOYEE; }
            set { _AGEOFEMPLOYEE = value; }
        }

        public double NACCUCPF
        {
            get { return _NACCUCPF; }
            set { _NACCUCPF = value; }
        }

        public String CFUND
        {
            get { return _CFUND; }
            set { _CFUND = value; }
        }

        public String FUND_LEVY
        {
            get { return _FUND_LEVY; }
            set { _FUND_LEVY = value; }
        }

        public String EMP_NO
        {
            get { return _EMP_NO; }
            set { _EMP_NO = value; }
        }

        public DateTime TERMINATION_DATE
        {
            get { return _TERMINATION_DATE; }
            set { _TERMINATION_DATE = value; }
        }

        public DateTime LAST_PAYMENT_DATE
        {
            get { return _LAST_PAYMENT_DATE; }
            set { _LAST_PAYMENT_DATE = value; }
        }

        public DateTime PR_APPROVE_DATE
        {
            get { return _PR_APPROVE_DATE; }
            set { _PR_APPROVE_DATE = value; }
        }

        public DateTime DOB
        {
            get { return _DOB; }
            set { _DOB = value; }
        }

        public double EMPEEVARIANCE
        {
            get { return _EMPEEVARIANCE; }
            set { _EMPEEVARIANCE = value; }
        }

        public double EMPERVARIANCE
        {
            get { return _EMPERVARIANCE; }
            set { _EMPERVARIANCE = value; }
        }

        public bool NOTROUND
        {
            get { return _NOTROUND; }
            set { _NOTROUND = value; }
        }

        public bool ISZEROAMT
        {
            get { return _ISZEROAMT; }
            set { _ISZEROAMT = value; }
        }

        public string IS_TAX
        {
            get { return _IS_TAX; }
            set { _IS_TAX = value; }
        }

        public bool IS_IR21
        {
            get { return _IS_IR21; }
            set { _IS_IR21 = value; }
        }

        public int NYEAR
        {
            get { return _NYEAR; }
            set { _NYEAR = value; }
        }

        public int NCALENDARDAY
        {
            get { return _NCALENDARDAY; }
            set { _NCALENDARDAY = value; }
        }

        public bool ISTRUNC
        {
            get { return _ISTRUNC; }
            set { _ISTRUNC = value; }
        }

        public bool EXCLUDEMEAL
        {
            get { return _EXCLUDEMEAL; }
            set { _EXCLUDEMEAL = value; }
        }

        public string LAST_YEAR
        {
            get { return _LAST_YEAR; }
            set { _LAST_YEAR = value; }
        }

        public string LIST_OF_EMPLOYEES
        {
            get { return _LIST_OF_EMPLOYEES; }
            set { _LIST_OF_EMPLOYEES = value; }
        }

        public string PROFILECODE
        {
            get { return _PROFILECODE; }
            set { _PROFILECODE = value; }
        }

        public string COUNTRY
        {
            get { return _COUNTRY; }
            set { _COUNTRY = value; }
        }

        public string YEAR
        {
            get { return _YEAR; }
            set { _YEAR = value; }
        }

        public string PERIOD1
        {
            get { return _PERIOD1; }
            set { _PERIOD1 = value; }
        }

        public string PERIOD2
        {
            get { return _PERIOD2; }
            set { _PERIOD2 = value; }
        }

        public string EMPLOYEE_FILTER
        {
            // No setter: only the entry points assign the underlying field when they build the
            // employee filter.
            get { return _EMPLOYEE_FILTER; }
        }
        public double CPFCAPPING
        {
            get { return _CPFCAPPING; }
            set { _CPFCAPPING = value; }
        }
        public string PERIODIN
        {
            get { return _PERIODIN; }
            set { _PERIODIN = value; }
        }
        public string CO_REG
        {
            get { return _CO_REG; }
            set { _CO_REG = value; }
        }
        #endregion

        #region "Database Handling"
        public void OpenDB()
        {
            OpenDB(false);
        }

        /// <summary>
        /// Credentials come from the session's DbToken when one exists, and otherwise from the
        /// SqlDatabase, SqlServer, SqlUser and SqlPassword app settings. HttpContext.Current has to
        /// exist, so this overload can only be used during a web request.
        /// </summary>
        public void OpenDB(bool bWithTrans)
        {
            DB = new myDBConnect();

            if ((DbToken)HttpContext.Current.Session["DbToken"] != null)
            {
                DB.SDATABASE = ((DbToken)HttpContext.Current.Session["DbToken"]).Database;
                DB.SUSER = ((DbToken)HttpContext.Current.Session["DbToken"]).User;
                DB.SUSERID = ((DbToken)HttpContext.Current.Session["DbToken"]).Id;
                DB.SSERVER = ((DbToken)HttpContext.Current.Session["DbToken"]).Server;
            }
            else if (System.Configuration.ConfigurationManager.AppSettings["SqlDatabase"] != null)
            {
                DB.SDATABASE = System.Configuration.ConfigurationManager.AppSettings["SqlDatabase"].ToString();
                DB.SSERVER = System.Configuration.ConfigurationManager.AppSettings["SqlServer"].ToString();
                DB.SUSER = System.Configuration.ConfigurationManager.AppSettings["SqlUser"].ToString();
                DB.SUSERID = System.Configuration.ConfigurationManager.AppSettings["SqlPassword"].ToString();
            }
            

            DB.SPARAMSYNTAX = "@";
            DB.OpenDB();

            _CONNECTIONS = DB.ActiveConnection;
            _TRANSACTIONS = null;

            // The one new transaction is stored in DB.dbTrans, DB.TRANSACTIONS and _TRANSACTIONS.
            // Commit and Rollback read the first two, and the data-access objects built later
            // receive the third.
            if (bWithTrans)
            {
                DB.dbTrans = DB.dbConn.BeginTransaction();
                DB.TRANSACTIONS = _DB.dbTrans;
                _TRANSACTIONS = _DB.dbTrans;
            }

        }

        /// <summary>
        /// Reuses a connection the caller has already opened and sets _TRANSACTIONS to null, so the
        /// _YTDEMPL and _EMPVOL objects built afterwards run without a transaction.
        /// </summary>
        public void OpenDB(myDBConnect MyDB)
        {
            DB = MyDB;

            _CONNECTIONS = DB.ActiveConnection;
            _TRANSACTIONS = null;

        }

        public void CloseDB()
        {
            DB.CloseDB();
        }

        /// <summary>
        /// Commits whichever of the two transaction fields is set. Any exception is swallowed and
        /// shows up only as a false return, which the entry points in this class do not check.
        /// </summary>
        public bool Commit()
        {
            bool ret = false;

            try
            {
                if (DB.TRANSACTIONS != null) DB.TRANSACTIONS.Commit();
                if (DB.dbTrans != null) DB.dbTrans.Commit();

                ret = true;
            }
            catch
            {
            }

            return ret;
        }

        /// <summary>
        /// Mirrors Commit: it rolls back whichever transaction field is set and reports a failure
        /// only through the return value.
        /// </summary>
        public bool Rollback()
        {
            bool ret = false;

            try
            {
                if (DB.TRANSACTIONS != null) DB.TRANSACTIONS.Rollback();
                if (DB.dbTrans != null) DB.dbTrans.Rollback();

                ret = true;
            }
            catch
            {
            }

            return ret;
        }
        #endregion

        #region Access for IRAS

        /// <summary>
        /// Entry point that takes its company, employee lists, year, cycle and period bounds from
        /// item. PeriodIn, when given, replaces the period range in most queries. sYear is passed
        /// to int.Parse for the year mapping, so it must hold a numeric year.
        /// </summary>
        public DataTable GenerateIRAS(bool bWithTrans, Lorrerex.eSolution.ePayroll.IrasIr21.Class.CommonClass item, bool bIsIR21,string PeriodIn=null)
        {
            string sCountry = item.sCompanyCode;
            string sListEmployees = item.EmpNo_MCO;
            string sIR8A_Adj_EmpList = item.sIR8A_Adj_EmpList;
            string sYear = item.sYear;
            string sAllQuery = "";
            string sCycle = item.sCycle;
           
            // Maps the report year onto a CPF rate year: 2014 gives 2015, 2012 or 2013 gives 2014,
            // 2011 gives 2013, and 2015 or later gives the year plus one (2020 gives 2021). Any
            // earlier year, for example 2010, keeps its own value.
            this.CPFYEAR = !String.IsNullOrEmpty(sYear) ? Convert.ToInt32(sYear) : System.DateTime.Now.Year;
            if (int.Parse(sYear) >= int.Parse("2014") && int.Parse(sYear) <= int.Parse("2014"))
                CPFYEAR = 2015;
            if (int.Parse(sYear) >= int.Parse("2012") && int.Parse(sYear) <= int.Parse("2013"))
                CPFYEAR = 2014;
            else if (int.Parse(sYear) >= int.Parse("2011") && int.Parse(sYear) <= int.Parse("2011"))
                CPFYEAR = 2013;
            else if (int.Parse(sYear) >= int.Parse("2012") && int.Parse(sYear) <= int.Parse("2012"))
                CPFYEAR = 2013;
            else if (int.Parse(sYear) >= int.Parse("2015"))
                CPFYEAR = Convert.ToInt16(CPFYEAR) + 1;
            else if (int.Parse(sYear) >= int.Parse("2011") && int.Parse(sYear) <= int.Parse("2011"))
                CPFYEAR += 1;

            // The cycle defaults to "E". NYEAR keeps the report year itself, unlike the mapped
            // CPFYEAR.
            this.CURRENTCYCLE = !String.IsNullOrEmpty(sCycle) ? sCycle : "E";
            NYEAR = !String.IsNullOrEmpty(sYear) ? Convert.ToInt32(sYear) : System.DateTime.Now.Year;

            // For example, the input A1','O'NEIL becomes 'A1','O''NEIL', ready for an IN list. A
            // null list becomes '' because concatenating null gives an empty string.
            this.LIST_OF_EMPLOYEES = "'" + EscapeSqlList(sListEmployees) + "'";
            this.IS_IR21 = bIsIR21;
            this.COUNTRY = sCountry;

            this.CALCULATEMAIN_TABLE = new DataTable();
            this.CALCULATEMAIN_TABLE_DETAIL = new DataTable();

            YEAR = sYear;
            PERIOD1 = item.FromPeriod_MCO;
            PERIOD2 = item.ToPeriod_MCO;

            // A null PeriodIn is stored as empty so that the queries' Trim() != "" tests fall back
            // to the PERIOD1/PERIOD2 range.
            if (PeriodIn == null)
            {
                PERIODIN = "";
            }
            else
            {
                PERIODIN = PeriodIn;
            }

            // sAllQuery is the empty local set above, so in this overload the filter is always
            // built from the two employee lists.
            if (String.IsNullOrEmpty(sAllQuery))
            {
                // Keeps employees in the selected list and drops those in the IR8A adjustment
                // list. With a null adjustment list the NOT IN compares against ''.
                this._EMPLOYEE_FILTER = " AND EMPLOYEE.EMP_NO IN (" + LIST_OF_EMPLOYEES + ") AND EMPLOYEE.EMP_NO NOT IN('" + EscapeSqlList(sIR8A_Adj_EmpList) + "')";
            }
            else
            {
                this._EMPLOYEE_FILTER = sAllQuery;
            }

            lib = new Library();

            // Fixed order: open, compute variances, add IR8A figures, commit, close. RunEngine2
            // reads the VARIANCE_EE/VARIANCE_ER work that RunEngine1 leaves in
            // CALCULATEMAIN_TABLE, so the two cannot be swapped.
            try
            {
                OpenDB(bWithTrans);
                RunEngine1(bWithTrans);
                RunEngine2(bWithTrans);
                if (bWithTrans) Commit();
                CloseDB();
            }
            catch (Exception e)
            {
                if (bWithTrans) Rollback();
                CloseDB();
                // The outer exception has an empty message, so the real cause is in
                // InnerException.
                throw new Exception("", e);
            }

            return CALCULATEMAIN_TABLE;
        }


       
        /// <summary>
        /// Same run as the item overload, with three differences: the period range is always the
        /// whole calendar year, sAllQuery can replace the employee filter, and CO_REG is stored for
        /// the IR8APARA lookups.
        /// </summary>
        public DataTable GenerateIRAS(bool bWithTrans, String sCountry,
            String sListEmployees, String sIR8A_Adj_EmpList, String sYear,
            String sAllQuery, String sCycle, Boolean bIsIR21,string CoReg)
        {

            // The mapping differs from the other overload for 2017 and later: 2015 and 2016 still
            // add one (2016 gives 2017), but 2017 onward keeps the year (2018 stays 2018). For
            // 2014 and earlier it gives the same results.
            this.CPFYEAR = !String.IsNullOrEmpty(sYear) ? Convert.ToInt32(sYear) : System.DateTime.Now.Year;
            if (int.Parse(sYear) >= int.Parse("2014") && int.Parse(sYear) <= int.Parse("2014"))
                CPFYEAR = 2015;
            if (int.Parse(sYear) >= int.Parse("2012") && int.Parse(sYear) <= int.Parse("2013"))
                CPFYEAR = 2014;
            else if (int.Parse(sYear) >= int.Parse("2011") && int.Parse(sYear) <= int.Parse("2011"))
                CPFYEAR = 2013;
            else if (int.Parse(sYear) >= int.Parse("2012") && int.Parse(sYear) <= int.Parse("2012"))
                CPFYEAR = 2013;
            else if (int.Parse(sYear) >= int.Parse("2015") && int.Parse(sYear) <= int.Parse("2016"))
                CPFYEAR = Convert.ToInt16(CPFYEAR) + 1;
            else if (int.Parse(sYear) >= int.Parse("2017"))
                CPFYEAR = Convert.ToInt16(CPFYEAR) ;
            else if (int.Parse(sYear) >= int.Parse("2011") && int.Parse(sYear) <= int.Parse("2011"))
                CPFYEAR += 1;

            this.CURRENTCYCLE = !String.IsNullOrEmpty(sCycle) ? sCycle : "E";
            NYEAR = !String.IsNullOrEmpty(sYear) ? Convert.ToInt32(sYear) : System.DateTime.Now.Year;

            this.LIST_OF_EMPLOYEES = "'" + EscapeSqlList(sListEmployees) + "'";
            this.IS_IR21 = bIsIR21;
            this.COUNTRY = sCountry;

            this.CALCULATEMAIN_TABLE = new DataTable();
            this.CALCULATEMAIN_TABLE_DETAIL = new DataTable();

            // PERIOD1 and PERIOD2 become YYYY01 and YYYY12, so 2018 gives 201801 and 201812.
            // RunEngine1 reads the OWAW cap at PERIOD2.
            YEAR = sYear;

            //change added for b12164 12133 date1 and date2 changes            
            PERIOD1 = sYear + "01";
            PERIOD2 = sYear + "12";

            // A non-empty sAllQuery is used word for word as the filter, so it too has to start
            // with " AND".
            if (String.IsNullOrEmpty(sAllQuery))
            {
                this._EMPLOYEE_FILTER = " AND EMPLOYEE.EMP_NO IN (" + LIST_OF_EMPLOYEES + ") AND EMPLOYEE.EMP_NO NOT IN('" + EscapeSqlList(sIR8A_Adj_EmpList) + "')";
            }
            else
            {
                this._EMPLOYEE_FILTER = sAllQuery;
            }

            // Has to be set before RunEngine1 and RunEngine2, because both pass CO_REG to
            // GetIR8APARA.
            CO_REG = CoReg;


            lib = new Library();

            try
            {
                OpenDB(bWithTrans);
                RunEngine1(bWithTrans);
                RunEngine2(bWithTrans);
                if (bWithTrans) Commit();
                CloseDB();
            }
            catch (Exception e)
            {
                if (bWithTrans) Rollback();
                CloseDB();
                throw new Exception("", e);
            }

            return CALCULATEMAIN_TABLE;
        }

        /// <summary>
        /// First pass. For each employee it caps the year's total wages, walks the employee's YTD
        /// period rows to rebuild the expected CPF, and stores the difference from the CPF actually
        /// recorded in VARIANCE_EE and VARIANCE_ER. Employees whose wages stay below the cap are
        /// skipped and keep their zero placeholders.
        /// </summary>
        protected void RunEngine1(bool bWithTrans)
        {
            // The result goes into IR8APARA_TABLE. RunEngine2 reloads IR8APARA into a separate
            // field for its own flags.
            IR8APARA_TABLE = GetIR8APARA(bWithTrans,CO_REG);

            //change added for b12164 12133 period1 and period2 changes
            CALCULATEMAIN_TABLE = GetCalculateMain(bWithTrans, PERIOD1, PERIOD2, _EMPLOYEE_FILTER, 'C');
            CALCULATEMAIN_TABLE_DETAIL = GetCalculateMainDetail(bWithTrans, PERIOD1, PERIOD2, _EMPLOYEE_FILTER, 'C');
            YTDEMPL_CALCULATED_TABLE = GetCalculateYTDEMPL(bWithTrans, PERIOD1, PERIOD2, _EMPLOYEE_FILTER);

            bool bIsChangedAge;

            // CALCULATEMAIN_TABLE is in EMP_NO order, and this loop reads and writes those rows in
            // place.
            for (int i = 0; CALCULATEMAIN_TABLE != null && i < CALCULATEMAIN_TABLE.Rows.Count; i++)
            {
                DataRow dr = CALCULATEMAIN_TABLE.Rows[i];

                //PER EMPLOYEE SET PARAMATERS
                #region "Declaration"
                EMP_NO = dr["EMP_NO"] != null && !String.IsNullOrEmpty(dr["EMP_NO"].ToString()) ? dr["EMP_NO"].ToString().Trim() : "";
                // Empty dates become 01/01/1900, which GetCPFParameter treats as "not set" and
                // which CalcAge turns into a very large age.
                TERMINATION_DATE = dr["TERMINATION_DATE"] != null && !String.IsNullOrEmpty(dr["TERMINATION_DATE"].ToString()) ? Convert.ToDateTime(dr["TERMINATION_DATE"].ToString()) : Convert.ToDateTime("01/01/1900");
                LAST_PAYMENT_DATE = dr["LAST_PAYMENT_DATE"] != null && !String.IsNullOrEmpty(dr["LAST_PAYMENT_DATE"].ToString()) ? Convert.ToDateTime(dr["LAST_PAYMENT_DATE"].ToString()) : Convert.ToDateTime("01/01/1900");
                PR_APPROVE_DATE = dr["PR_APPROVE_DATE"] != null && !String.IsNullOrEmpty(dr["PR_APPROVE_DATE"].ToString()) ? Convert.ToDateTime(dr["PR_APPROVE_DATE"].ToString()) : Convert.ToDateTime("01/01/1900");
                DOB = dr["DOB"] != null && !String.IsNullOrEmpty(dr["DOB"].ToString()) ? Convert.ToDateTime(dr["DOB"].ToString()) : Convert.ToDateTime("01/01/1900");

                EMPEEVARIANCE = dr["EMPEEVARIANCE"] != null && !String.IsNullOrEmpty(dr["EMPEEVARIANCE"].ToString()) && lib.isNumeric(dr["EMPEEVARIANCE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dr["EMPEEVARIANCE"].ToString()) : 0;
                EMPERVARIANCE = dr["EMPERVARIANCE"] != null && !String.IsNullOrEmpty(dr["EMPERVARIANCE"].ToString()) && lib.isNumeric(dr["EMPERVARIANCE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dr["EMPERVARIANCE"].ToString()) : 0;
                //END
                double dbCPFAWWAGE = dr["CPFAWWAGE"] != null && !String.IsNullOrEmpty(dr["CPFAWWAGE"].ToString()) && lib.isNumeric(dr["CPFAWWAGE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dr["CPFAWWAGE"].ToString()) : 0;
                double dbCPFOWWAGE = dr["CPFOWWAGE"] != null && !String.IsNullOrEmpty(dr["CPFOWWAGE"].ToString()) && lib.isNumeric(dr["CPFOWWAGE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dr["CPFOWWAGE"].ToString()) : 0;
                double dbCPFMAX = dr["CPFMAX"] != null && !String.IsNullOrEmpty(dr["CPFMAX"].ToString()) && lib.isNumeric(dr["CPFMAX"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dr["CPFMAX"].ToString()) : 0;
                double dbPAID = dr["PAID"] != null && !String.IsNullOrEmpty(dr["PAID"].ToString()) && lib.isNumeric(dr["PAID"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dr["PAID"].ToString()) : 0;
                string sFUND_LEVY = dr["FUND_LEVY"] != null && !String.IsNullOrEmpty(dr["FUND_LEVY"].ToString()) ? dr["FUND_LEVY"].ToString().Trim() : "";
                double dbVARIANCE = dr["VARIANCE"] != null && !String.IsNullOrEmpty(dr["VARIANCE"].ToString()) && lib.isNumeric(dr["VARIANCE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dr["VARIANCE"].ToString()) : 0;
                double dbBONUS = dr["BONUS"] != null && !String.IsNullOrEmpty(dr["BONUS"].ToString()) && lib.isNumeric(dr["BONUS"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dr["BONUS"].ToString()) : 0;
                double dbCEMPLOYEECPF = dr["CEMPLOYEECPF"] != null && !String.IsNullOrEmpty(dr["CEMPLOYEECPF"].ToString()) && lib.isNumeric(dr["CEMPLOYEECPF"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dr["CEMPLOYEECPF"].ToString()) : 0;
                double dbCEMPLOYERCPF = dr["CEMPLOYERCPF"] != null && !String.IsNullOrEmpty(dr["CEMPLOYERCPF"].ToString()) && lib.isNumeric(dr["CEMPLOYERCPF"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dr["CEMPLOYERCPF"].ToString()) : 0;
                // Cleared for each employee so that values left from the previous employee cannot
                // leak into this one's cap check.
                NBONUS =0;
                NVARIANCE = 0;
                CPFCAPPING = 0;

                // From CPFYEAR 2004 onward the cap depends on the period. Before that a fixed
                // 100000 is used, with 72000 as the ordinary-wage limit.
                if (CPFYEAR >= 2004)
                {
                    CPFCAPPING = GetCPFParameter(PERIOD2, "OWAW");

                    dr["CPFCAPPING"] = CPFCAPPING;

                    // Employees under the cap are skipped. Their VARIANCE, VARIANCE_EE and
                    // VARIANCE_ER keep the '0' placeholders from the query, but CPFCAPPING has
                    // already been written.
                    if (dbCPFAWWAGE + dbCPFOWWAGE < CPFCAPPING)
                        continue;

                    // The cap minus the year's ordinary wages, each month capped by GetOWAWWage,
                    // gives the room left for additional wages. Example: cap 102000 and capped OW
                    // 72000 give dbCPFMAX 30000. With AW 40000 and PAID 25000, NVARIANCE = 30000 -
                    // 25000 = 5000, because dbCPFMAX is below AW.
                    dbCPFMAX = Convert.ToDouble(Convert.ToDecimal(CPFCAPPING - GetOWAWWage(PERIOD1, PERIOD2)));
                    if (dbCPFMAX < dbCPFAWWAGE)
                        NVARIANCE = dbCPFMAX - dbPAID;
                    else
                        NVARIANCE = dbCPFAWWAGE - dbPAID;
                }
                else
                {
                    dr["CPFCAPPING"] = 100000;
                    if (NBONUS + dbCPFAWWAGE + dbCPFOWWAGE < 100000)
                        continue;

                    // An OW total above 72000 leaves no room at all. Otherwise the room is 100000
                    // - OW, so OW 60000 gives 40000.
                    if (dbCPFOWWAGE > 72000)
                        dbCPFMAX = 0;
                    else
                        dbCPFMAX = 100000 - dbCPFOWWAGE;

                    if (dbCPFMAX < dbCPFAWWAGE)
                        NVARIANCE = dbCPFMAX - dbPAID + NBONUS;
                    else
                        NVARIANCE = dbCPFAWWAGE - dbPAID;
                }
                // The sign chooses the walk below. A positive value follows the "short" path,
                // which spreads the variance over the months. Zero or negative follows the
                // "excess" path, which finds where paid wages went past dbCPFMAX.
                dbVARIANCE = NVARIANCE;

                EMPLOYEECPFPAY = 0;
                EMPLOYERCPFPAY = 0;
                EMPERVARIANCE = 0;
                EMPER_PERCENTAGE = 0;
                EMPEE_PERCENTAGE = 0;

                // Lets only the first month that crosses dbCPFMAX be trimmed to the overshoot.
                // Later months are counted in full.
                bIsChangedAge = true;
                string sVarianceCycle = "";
                NACCUCPF = 0;
                #endregion

                // This employee's period rows come from the _YTDEMPL loader. When the loader
                // reports failure the table is empty, and the walk below does nothing.
                YTDEMPL_TABLE = this.GetYTDEMPLEmployee(EMP_NO, PERIOD1, PERIOD2);

                string sYTD_Period = string.Empty;
                double dbBonus = 0;
                double dbEmployeeCPF = 0;
                double dbEmployerCPF = 0;
                double dbPaid = 0;
                double dbSumOfEmpeeCPF = 0;
                double dbSumOfEmperCPF = 0;
                CPFEE = 0;
                CPFER = 0;
              
               
                for (int x = 0; x < YTDEMPL_TABLE.Rows.Count; x ++)
                {
                    DataRow dr2 = YTDEMPL_TABLE.Rows[x];
                    // A row without a period is treated as the current year and month, for example
                    // 202405, so that Substring(4, 2) and the rate-table lookups still have six
                    // digits to work with.
                    sYTD_Period = dr2["PERIOD"] != null && !String.IsNullOrEmpty(dr2["PERIOD"].ToString()) ? dr2["PERIOD"].ToString() : System.DateTime.Now.Year.ToString() + System.DateTime.Now.Month.ToString().PadLeft(2, '0');
                    // Read from the employee's summary row rather than from dr2, so each period
                    // row adds that same BONUS value again to dbBONUS.
                    dbBonus = dr["BONUS"] != null && !String.IsNullOrEmpty(dr["BONUS"].ToString()) && lib.isNumeric(dr["BONUS"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dr["BONUS"].ToString()) : 0;
                    dbEmployeeCPF = dr2["EMPLOYEECPF"] != null && !String.IsNullOrEmpty(dr2["EMPLOYEECPF"].ToString()) && lib.isNumeric(dr2["EMPLOYEECPF"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dr2["EMPLOYEECPF"].ToString()) : 0;
                    dbEmployerCPF = dr2["EMPLOYERCPF"] != null && !String.IsNullOrEmpty(dr2["EMPLOYERCPF"].ToString()) && lib.isNumeric(dr2["EMPLOYERCPF"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dr2["EMPLOYERCPF"].ToString()) : 0;
                    dbCPFAWWAGE = dr2["CPFAWWAGE"] != null && !String.IsNullOrEmpty(dr2["CPFAWWAGE"].ToString()) && lib.isNumeric(dr2["CPFAWWAGE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dr2["CPFAWWAGE"].ToString()) : 0;
                    dbPaid = dr2["ACTUAL_AW_PAID"] != null && !String.IsNullOrEmpty(dr2["ACTUAL_AW_PAID"].ToString()) && lib.isNumeric(dr2["ACTUAL_AW_PAID"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dr2["ACTUAL_AW_PAID"].ToString()) : 0;

                    CPFGROUP = 0;  

                    dbBONUS += dbBonus;
                    dbCEMPLOYEECPF += dbEmployeeCPF;
                    dbCEMPLOYERCPF += dbEmployerCPF;

                    // Both come from the summary row, so every iteration assigns the same totals.
                    // With no period rows they stay 0.
                    dbSumOfEmpeeCPF = Convert.ToDouble(dr["SUMOFEMPLOYEECPF"]);
                    dbSumOfEmperCPF = Convert.ToDouble(dr["SUMOFEMPLOYERCPF"]);

                    // Short path. The bonus terms cancel, so NCPFWAGE is this row's AW minus the
                    // summary PAID. It is then clipped so that NACCUCPF never goes past
                    // dbVARIANCE. Example: variance 5000, NACCUCPF 3000, NCPFWAGE 4000 gives 5000
                    // - 7000 < 0, so NCPFWAGE becomes 2000 and NACCUCPF reaches 5000.
                    if (dbVARIANCE > 0)
                    {
                        NCPFWAGE = dbCPFAWWAGE + dbBONUS - (dbPAID + dbBONUS);

                        if (dbVARIANCE - (NACCUCPF + NCPFWAGE) < 0)
                            NCPFWAGE = dbVARIANCE - NACCUCPF;

                        NACCUCPF += NCPFWAGE;
                        sVarianceCycle = "short";
                    }
                    else
                    {
                        sVarianceCycle = "excess";

                        if (sYTD_Period.Substring(4, 2) == "12")
                            NCPFWAGE = dbPAID + dbBONUS;
                        else
                            NCPFWAGE = dbPAID + dbBONUS;

                        // Excess path. Example: dbCPFMAX 30000, dbPAID 35000, no bonus and
                        // NACCUCPF 0. Since 30000 - 35000 < 0 on the first crossing, NCPFWAGE
                        // becomes 0 + 35000 - 30000 = 5000, which is the part above the cap, and
                        // NACCUCPF becomes 35000.
                        if (dbCPFMAX - (NACCUCPF + NCPFWAGE) < 0)
                        {
                            if (bIsChangedAge)
                            {
                                bIsChangedAge = false;
                                //if the next year has no cpf then cpf will be calcualted in the year before 
                                //so the NCPFWAGE for the last month in the year should be modyfied
                                NCPFWAGE = NACCUCPF + NCPFWAGE - dbCPFMAX;
                            }
                            else
                            {
                                if (sYTD_Period.Substring(4, 2) == "12")
                                    NCPFWAGE = dbPAID + dbBONUS;
                                else
                                    NCPFWAGE = dbPAID + dbBONUS;
                            }

                            NACCUCPF = NACCUCPF + dbPAID + dbBONUS;
                        }
                        else
                        {
                            NACCUCPF += NCPFWAGE;
                        }

                        // Runs in "var" mode, so CalculateCPF adds the CPF on the overshoot to
                        // EMPEEVARIANCE and EMPERVARIANCE instead of to CPFEE and CPFER.
                        if (NCPFWAGE > 0 && dbVARIANCE != 0)
                            DOCPF(sYTD_Period, sFUND_LEVY, bWithTrans, dr2, "var");

                        // Clears the summary PAID after the first excess row, so later rows add
                        // only the bonus to NACCUCPF.
                        dbPAID = 0;
                    }

                    // Runs for every period row, so CPFEE and CPFER build up the expected CPF for
                    // the whole range. In "cpf" mode CheckCPFPara_NEW2007 replaces NCPFWAGE with
                    // the capped OW plus the actual AW paid.
                    DOCPF(sYTD_Period, sFUND_LEVY, bWithTrans, dr2, "cpf");
                     
                    // NCPFWAGE is cleared before the test, so the loop stops only once NACCUCPF
                    // has gone strictly past a positive variance. Reaching it exactly does not
                    // stop it.
                    NCPFWAGE = 0;
                    if (dbVARIANCE - (NACCUCPF + NCPFWAGE) < 0 && dbVARIANCE > 0)
                    {
                        break;
                    }
                }

                //IF CALCULATE VOLUNTARY FROM EMPLOYEE VARIANCE
                //EMPEEVARIANCE += EMPVOLFUND_VARIANCE
                //EMPERVARIANCE += EMPVOLFUND_VARIANCE
                dbSumOfEmpeeCPF += EMPEEVARIANCE;
                // Voluntary variance built up in "var" mode is added to the recorded totals before
                // the expected CPF is taken away.
                dbSumOfEmperCPF += EMPERVARIANCE;

                // Recorded CPF minus expected CPF. Example: SUMOFEMPLOYEECPF 5000 plus an EE
                // variance of 300, minus CPFEE 4800, gives EMPEEVARIANCE 500.
                EMPEEVARIANCE = dbSumOfEmpeeCPF - CPFEE;
                EMPERVARIANCE = dbSumOfEmperCPF - CPFER;
                dbVARIANCE = EMPEEVARIANCE + EMPERVARIANCE;

                // Rounded to cents first, so that an accumulated total matching dbCPFMAX compares
                // equal and clears both variances.
                NACCUCPF = System.Math.Round(NACCUCPF, 2);
                if (dbCPFMAX == NACCUCPF)
                {
                    EMPEEVARIANCE = 0;
                    EMPERVARIANCE = 0;

                }
                // A combined difference between 1 and 3 in size counts as rounding and is cleared,
                // for example EE 1 plus ER 1. Amounts below 1 in size are not covered here and are
                // negated on the short path.
                if (System.Math.Abs(dbVARIANCE) >= 1 && System.Math.Abs(dbVARIANCE) <= 3)
                {
                    EMPEEVARIANCE = 0;
                    EMPERVARIANCE = 0;
                }
                else if (sVarianceCycle == "short")
                {
                    EMPEEVARIANCE *= -1;
                    EMPERVARIANCE *= -1;
                }

                if (sVarianceCycle == "excess")
                {
                    if (dbVARIANCE > 0) dbVARIANCE *= -1;
                }

                // VARIANCE keeps the cap-based NVARIANCE. The period walk results go into
                // VARIANCE_EE and VARIANCE_ER, and these placeholder columns are strings, so each
                // double is stored in its string form.
                dr["VARIANCE"] = NVARIANCE;
                dr["CPFMAX"] = dbCPFMAX;
                dr["BONUS"] = dbBONUS;
                dr["CEMPLOYEECPF"] = dbCEMPLOYEECPF;
                dr["CEMPLOYERCPF"] = dbCEMPLOYERCPF;
                dr["VARIANCE_EE"] = EMPEEVARIANCE;
                dr["VARIANCE_ER"] = EMPERVARIANCE;

                // Accepts the edits so that later Select and Copy calls see the updated values as
                // the current version.
                this.CALCULATEMAIN_TABLE.AcceptChanges();

            }
        }

        /// <summary>
        /// Chooses the CPF category for one period from the employee's FUND_LEVY, then runs
        /// CheckCPFgroup. Any other levy sets NCPFWAGE to 0 and computes nothing, so CPFEE and
        /// CPFER do not change for that period.
        /// </summary>
        private void DOCPF(string YTD_PERIOD,string FUND_LEVY,bool bWithTrans,DataRow drYTD,string bCalVar)
        {
            // Age is measured at this period, so a birthday within the range can move later months
            // into another age band.
            AGEOFEMPLOYEE = CalcAge(DOB, YTD_PERIOD);
            if (FUND_LEVY == "CLASS1" || FUND_LEVY == "COW" || FUND_LEVY == "CSM" || FUND_LEVY == "NPE" || FUND_LEVY == "PEN")
            {
                if (FUND_LEVY == "CLASS1")
                {
                    CFUND = "S";
                }
                else
                {
                    CFUND = FUND_LEVY;
                }
                CheckCPFgroup(bWithTrans, CFUND, YTD_PERIOD, drYTD, bCalVar);
            }
            else if (FUND_LEVY == "PR_ER")
            {
                // PR years use the same month arithmetic as age. Example: approved in 2015-03,
                // period 201612 gives 21 months, which is 1.75 years, so the category is PR2_ER.
                PRYEAR = GetPRYear(PR_APPROVE_DATE, YTD_PERIOD);
                if (PRYEAR <= 1)
                {
                    CFUND = "PR1_ER";
                }
                else if (PRYEAR > 1 && PRYEAR <= 2)
                {
                    CFUND = "PR2_ER";
                }
                else
                {
                    CFUND = "PR3";
                }
                CheckCPFgroup(bWithTrans, CFUND, YTD_PERIOD, drYTD, bCalVar);
            }
            else if (FUND_LEVY == "PR")
            {
                // Preset here because CheckCPFPara and CheckCPFPara_NEW2007 set CPFGROUP only when
                // wages pass their salary threshold.
                CPFGROUP = 4;//This is a CPF condition which cannot be overwritten in CHECKCPFGRP
                PRYEAR = GetPRYear(PR_APPROVE_DATE, YTD_PERIOD);
                if (PRYEAR <= 1)
                {
                    CFUND = "PR1";
                }
                else if (PRYEAR > 1 && PRYEAR <= 2)
                {
                    CFUND = "PR2";
                }
                else
                {
                    CFUND = "PR3";
                }
                //273.7.2.7
                CheckCPFgroup(bWithTrans, CFUND, YTD_PERIOD, drYTD, bCalVar);
            }
            else
            {
                NCPFWAGE = 0;
            }
        }
        #endregion

        #region Access for IR8A
        /// <summary>
        /// Second pass over the employees from RunEngine1. For each one it adds meal-type
        /// allowances to BONUS, then fills CPFEE, the voluntary EE/ER amounts, VARIANCE and the
        /// overseas contribution, and finally applies the bonus CPF adjustments. The IR8A flags it
        /// sets are stored in fields for the helpers it calls.
        /// </summary>
        protected void RunEngine2(bool bWithTrans)
        {
            double dbEmpVariance = 0;
            double dbCPFEE = 0;
            double dbVolEmpEE = 0;
            double dbVolEmper = 0;
            double dbOverseaCont = 0;
            double dlgMealClaim = 0; //dbg20081202111042

            // The loop walks a snapshot, because UpdateBonusAndCPF can append TYPE 'L' rows to
            // CALCULATEMAIN_TABLE. Rows are only added at the end, so index i still points to the
            // same employee in both tables.
            DataTable dt = CALCULATEMAIN_TABLE.Copy();
            DataTable dtEMPLOYEE = new DataTable();
            DataTable dtALLOWNCE = new DataTable();

            // A single parameter dictionary is shared by both queries in the loop. Only EMP_NO and
            // ALLOW_CODE change from one row to the next.
            Dictionary<string, object> hsh = new Dictionary<string, object>();
            hsh.Add("EMP_NO", "");
            hsh.Add("PERIOD1", PERIOD1);
            hsh.Add("PERIOD2", PERIOD2);
            hsh.Add("YEAR", YEAR);
            hsh.Add("ALLOW_CODE", "");
            
            NOTROUND = false;
            ISZEROAMT = false;

            // IR21 runs read the EA_IRA flag, and all other runs read IS_TAX.
            IS_TAX = IS_IR21 ? "EA_IRA" : "IS_TAX";
            // For example, NYEAR 2020 gives 366 days and 2021 gives 365.
            NCALENDARDAY = DateTime.IsLeapYear(NYEAR) ? 366 : 365;
            ISTRUNC = false;
            EXCLUDEMEAL = false;
            LAST_YEAR = System.Convert.ToString(NYEAR - 1);

            #region Opening tables
            MsgLog_Obj = MsgLog_Obj == null ? new Lorrerex.PayrollCore.BusinessLogic.MESSAGELOG(this._CONNECTIONS, this._TRANSACTIONS) : MsgLog_Obj;
            // Row loaded under year 9999, with no company filter. Retrieve_BONUSP reads its
            // INCLUDE2 flag.
            ADSQRYTBLREFPARA = GetIR8APARA9999(bWithTrans, 9999);
            WWTABLEIR8APARA = GetIR8APARA(bWithTrans, NYEAR, CO_REG);

            // The profile belongs to the company with the most employees in the list. Ties are
            // broken in whatever order the database returns.
            DataTable WWTABLECOMPANIES = GetCompanyWithMostEmployees(bWithTrans, LIST_OF_EMPLOYEES);
            PROFILECODE = (WWTABLECOMPANIES != null &&
                WWTABLECOMPANIES.Rows.Count > 0 &&
                WWTABLECOMPANIES.Rows[0]["COMPANYCODE"] != null) ?
                GetProfileCode(bWithTrans, WWTABLECOMPANIES.Rows[0]["COMPANYCODE"].ToString(), COUNTRY) : "";

            // A missing PAYPARA1 profile is only logged, and processing carries on.
            if (!string.IsNullOrEmpty(PROFILECODE))
            {
                DataTable PAYPARA1_TABLE = GetPAYPARA1(bWithTrans, PROFILECODE);
                if (!(PAYPARA1_TABLE.Rows.Count > 0))
                {
                    MsgLog_Obj.LogThis("UNABLE TO LOCATE COMPANY YEAR DATABASE!", 0, "IRAS ADAPTER", NYEAR.ToString() + "01-12", this.CURRENTCYCLE, "PAYPARA1", "IRAS");
                }
            }

            // A missing IR8APARA row is logged but does not stop the run. The flags below then
            // fall back to "" and "190001".
            if (!(WWTABLEIR8APARA != null && WWTABLEIR8APARA.Rows.Count > 0))
            {
                MsgLog_Obj.LogThis("UNABLE TO LOCATE IR8APARA DATABASE!", 0, "IRAS ADAPTER", NYEAR.ToString() + "01-12", this.CURRENTCYCLE, "PAYPARA1", "IRAS");
            }
            string DB1997_1998, DBONUS_PERIOD;

            DB1997_1998 = WWTABLEIR8APARA != null && WWTABLEIR8APARA.Rows.Count > 0 && WWTABLEIR8APARA.Rows[0]["PAID_1997_1998"] != null &&
                !String.IsNullOrEmpty(WWTABLEIR8APARA.Rows[0]["PAID_1997_1998"].ToString()) ? WWTABLEIR8APARA.Rows[0]["PAID_1997_1998"].ToString() : "";
            DBONUS_PERIOD = WWTABLEIR8APARA != null && WWTABLEIR8APARA.Rows.Count > 0 && WWTABLEIR8APARA.Rows[0]["BONUS_PERIOD"] != null &&
                !String.IsNullOrEmpty(WWTABLEIR8APARA.Rows[0]["PAID_1997_1998"].ToString()) ? WWTABLEIR8APARA.Rows[0]["BONUS_PERIOD"].ToString() : "190001";
            #endregion
            
            // Walks the snapshot row by row. Each employee's data is read by EMP_NO, and results
            // are written back at the same index in CALCULATEMAIN_TABLE.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                hsh["EMP_NO"] = dr["EMP_NO"].ToString().Trim();

                dlgMealClaim = 0; //reset
                // Sums ALLOW transactions per period and pay code, so that one allowance can be
                // included for some periods and left out for others.
                string sqlStr = "SELECT P_HTRX.EMPCODE, P_HTRX.PAYCODE, P_HTRX.PERIOD, COALESCE(SUM(" + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + "), 0)" +
                    " AS AMOUNT " +
                    " FROM " +
                    " P_HTRX WHERE " + ((this.PERIODIN.ToString().Trim() != "") ? "P_HTRX.PERIOD IN ('" + this.PERIODIN + "')" : "P_HTRX.PERIOD BETWEEN " + DB.GetParamSyntax() + "PERIOD1 AND " + DB.GetParamSyntax() + "PERIOD2") +
                    " AND P_HTRX.EMPCODE = " + DB.GetParamSyntax() + "EMP_NO AND P_HTRX.TRANSTYPE='ALLOW'" +
                    " GROUP BY P_HTRX.EMPCODE, P_HTRX.PERIOD , P_HTRX.PAYCODE" +
                    " ORDER BY P_HTRX.EMPCODE, P_HTRX.PERIOD , P_HTRX.PAYCODE ";
                DB.FillTable(sqlStr, bWithTrans, ref dtEMPLOYEE, hsh);

                
                // For each pay code, the TOP 1 ALLOWNCE row for YEAR decides whether the amount
                // counts. Only IS_TAX equal to "2" adds to the meal claim.
                for (int j = 0; dtEMPLOYEE != null && j < dtEMPLOYEE.Rows.Count; j++)
                {
                    hsh["ALLOW_CODE"] = dtEMPLOYEE.Rows[j]["PAYCODE"] != null && !String.IsNullOrEmpty(dtEMPLOYEE.Rows[j]["PAYCODE"].ToString()) ? dtEMPLOYEE.Rows[j]["PAYCODE"].ToString().Trim() : "";
                    sqlStr = "SELECT TOP 1 * FROM ALLOWNCE WHERE ALLOW_CODE = " + DB.GetParamSyntax() + "ALLOW_CODE AND [YEAR] = " + DB.GetParamSyntax() + "YEAR ";
                    DB.FillTable(sqlStr, bWithTrans, ref dtALLOWNCE, hsh);
                    if (dtALLOWNCE != null && dtALLOWNCE.Rows.Count > 0 &&
                        !string.IsNullOrEmpty(dtALLOWNCE.Rows[0]["IS_TAX"].ToString()) &&
                        dtALLOWNCE.Rows[0]["IS_TAX"].ToString() == "2")
                    {

                        // When PAID_1997_1998 is "T", only periods after BONUS_PERIOD count. For
                        // example, with BONUS_PERIOD 201806 the 201807 row is added and the 201806
                        // row is not.
                        if (DB1997_1998 == "T")
                        {
                            if (Convert.ToInt32(dtEMPLOYEE.Rows[j]["PERIOD"].ToString()) > Convert.ToInt32(DBONUS_PERIOD))
                            {
                                dlgMealClaim += Convert.ToDouble(dtEMPLOYEE.Rows[j]["AMOUNT"].ToString());
                            }
                        }
                        else
                        {
                            dlgMealClaim += Convert.ToDouble(dtEMPLOYEE.Rows[j]["AMOUNT"].ToString());
                        }

                    }
                }

                // Adds the meal claim to BONUS on the employee's TYPE 'C' row and leaves CPFEE as
                // it is.
                UpdateBonusAndCPF("C", dt.Rows[i]["EMP_NO"].ToString(), dlgMealClaim, 0);

                // CPFEE needs RunEngine1's variance columns, so these calls read the live
                // CALCULATEMAIN_TABLE, not the snapshot.
                dbCPFEE = RetrieveCPFEE(bWithTrans, dt.Rows[i]["EMP_NO"].ToString(), NYEAR, CALCULATEMAIN_TABLE);
                dbVolEmpEE = RetrieveNVolEmpee(bWithTrans, dt.Rows[i]["EMP_NO"].ToString(), NYEAR, CALCULATEMAIN_TABLE);
                dbVolEmper = RetrieveNVolEmper(bWithTrans, dt.Rows[i]["EMP_NO"].ToString(), NYEAR, CALCULATEMAIN_TABLE);

                dbEmpVariance = RetrieveVariance(bWithTrans, dt.Rows[i]["EMP_NO"].ToString(), NYEAR, CALCULATEMAIN_TABLE);

                dbOverseaCont = Retrieve_Oversea(bWithTrans, dt.Rows[i]["EMP_NO"].ToString(), NYEAR);

                // CPFER is written as 0 whatever the employer amounts are. The employer voluntary
                // figure goes to VOLEMPER instead.
                CALCULATEMAIN_TABLE.Rows[i]["VARIANCE"] = dbEmpVariance;
                CALCULATEMAIN_TABLE.Rows[i]["CPFEE"] = dbCPFEE;
                CALCULATEMAIN_TABLE.Rows[i]["CPFER"] = 0;
                CALCULATEMAIN_TABLE.Rows[i]["VOLEMPEE"] = dbVolEmpEE;
                CALCULATEMAIN_TABLE.Rows[i]["VOLEMPER"] = dbVolEmper;
                CALCULATEMAIN_TABLE.Rows[i]["OVERSEA_CONT_EE"] = dbOverseaCont;

                // The returned table is not used. Retrieve_BONUSP does its work through
                // UpdateBonusAndCPF on CALCULATEMAIN_TABLE.
                Retrieve_BONUSP(bWithTrans, dr["EMP_NO"].ToString(), NYEAR);
            }
        }

        /// <summary>
        /// Used by RunEngine1. It filters by the string YEAR field, and adds a CO_REG filter only
        /// when the session's IsMcoVersion is "1".
        /// </summary>
        private DataTable GetIR8APARA(bool bWithTrans,string CoReg)
        {
            DataTable dt = new DataTable();

            Dictionary<string, object> hsh = new Dictionary<string, object>();
            hsh.Add("YEAR", this.YEAR ?? "");
            hsh.Add("CO_REG", CoReg ?? "");

            string wStr = "SELECT * FROM IR8APARA"
                + " WHERE [YEAR]=" + DB.GetParamSyntax() + "YEAR" + (EPayrollSession.IsMcoVersion == "1" ? " AND CO_REG = " + DB.GetParamSyntax() + "CO_REG" : "");

            try
            {
                DB.FillTable(wStr, bWithTrans, ref dt, hsh);
            }
            catch (Exception e)
            {
                throw new Exception("Table open error: IR8APARA.", e);
            }

            return dt;
        }

        /// <summary>
        /// When IsMcoVersion is "1", years before 2017 are filtered by the session company code and
        /// 2017 onward by CO_REG. Otherwise only the year is used.
        /// </summary>
        public DataTable GetIR8APARA(bool bWithTrans,int YEAR,string CoReg)
        {
            DataTable dt = new DataTable();

            Dictionary<string, object> hsh = new Dictionary<string, object>();
            hsh.Add("YEAR", YEAR);
            hsh.Add("COMPANY_CODE", EPayrollSession.sCompanyCode ?? "");
            hsh.Add("CO_REG", CoReg ?? "");

            string wStr = string.Empty;

            if (EPayrollSession.IsMcoVersion == "1")
            {
                if (YEAR < 2017)
                    wStr = "SELECT * FROM IR8APARA WHERE [YEAR] = " + DB.GetParamSyntax() + "YEAR AND COMPANY_CODE=" + DB.GetParamSyntax() + "COMPANY_CODE";
                else
                    wStr = "SELECT * FROM IR8APARA WHERE [YEAR] = " + DB.GetParamSyntax() + "YEAR AND CO_REG = " + DB.GetParamSyntax() + "CO_REG";
            }
            else
                wStr = "SELECT * FROM IR8APARA WHERE [YEAR] = " + DB.GetParamSyntax() + "YEAR ";

            try
            {
                DB.FillTable(wStr, bWithTrans, ref dt, hsh);
            }
            catch (Exception e)
            {
                throw new Exception("Table open error: IR8APARA.", e);
            }

            return dt;
        }

        /// <summary>
        /// Loads rows by year alone, with no company or registration filter. RunEngine2 calls it
        /// with 9999.
        /// </summary>
        public DataTable GetIR8APARA9999(bool bWithTrans, int YEAR)
        {
            DataTable dt = new DataTable();

            Dictionary<string, object> hsh = new Dictionary<string, object>();
            hsh.Add("YEAR", YEAR);
            string wStr ="SELECT * FROM IR8APARA WHERE [YEAR] = " + DB.GetParamSyntax() + "YEAR";

            try
            {
                DB.FillTable(wStr, bWithTrans, ref dt, hsh);
            }
            catch (Exception e)
            {
                throw new Exception("Table open error: IR8APARA.", e);
            }

            return dt;
        }

        /// <summary>
        /// sEmployeeList has to be an already quoted IN list such as LIST_OF_EMPLOYEES, because it
        /// is pasted into the SQL as it is.
        /// </summary>
        private DataTable GetCompanyWithMostEmployees(bool bWithTrans,
            string sEmployeeList)
        {
            DataTable dt = new DataTable();

            string wStr = "SELECT TOP 1 COMPANYCODE, COUNT(*) COUNTING "
                + " FROM EMPLOYEE"
                + " WHERE EMP_NO IN (" + sEmployeeList + ")"
                + " GROUP BY COMPANYCODE"
                + " ORDER BY COUNTING DESC ";

            try
            {
                DB.FillTable(wStr, bWithTrans, ref dt);
            }
            catch (Exception e)
            {
                throw new Exception("Table open error: EMPLOYEE.", e);
            }
             

            return dt;
        }

        /// <summary>
        /// Returns the first PROFILECODE for the company and country pair, or an empty string when
        /// the query returns nothing.
        /// </summary>
        private string GetProfileCode(bool bWithTrans, string COMPANYCODE,
            string COUNTRY)
        {
            string ret = string.Empty;

            Dictionary<string, object> hsh = new Dictionary<string, object>();
            hsh.Add("COMPANYCODE", COMPANYCODE);
            hsh.Add("COUNTRY", COUNTRY);

            string wStr = "SELECT TOP 1 [PROFILECODE]"
                + " FROM COMPANIES_COUNTRIES"
                + " WHERE [COMPANYCODE] = " + DB.GetParamSyntax() + "COMPANYCODE"
                + " AND [COUNTRY] = " + DB.GetParamSyntax() + "COUNTRY ";
            try
            {
                DB.ExecuteScalar(wStr, bWithTrans,ref ret, hsh);
            }
            catch (Exception e)
            {
                throw new Exception("Table open error: COMPANIES_COUNTRIES.", e);
            }


            return ret;
        }

        /// <summary>
        /// Loads the whole YTDEMPL table with no filter.
        /// </summary>
        private DataTable GetYTDEMPL(bool bWithTrans)
        {
            DataTable dt = new DataTable();

            string wStr = "SELECT * FROM YTDEMPL;";

            try
            {
                DB.FillTable(wStr, bWithTrans, ref dt);
            }
            catch (Exception e)
            {
                throw new Exception("Table open error: YTDEMPL.", e);
            }

            return dt;
        }

        /// <summary>
        /// RunEngine2 checks the result only for having any rows at all.
        /// </summary>
        private DataTable GetPAYPARA1(bool bWithTrans, string PROFILECODE)
        {
            DataTable dt = new DataTable();

            Dictionary<string, object> hsh = new Dictionary<string, object>();
            hsh.Add("PROFILECODE", PROFILECODE);

            string wStr = "SELECT * FROM PAYPARA1 WHERE PROFILECODE = " + DB.GetParamSyntax() + "PROFILECODE;";

            try
            {
                DB.FillTable(wStr, bWithTrans, ref dt, hsh);
            }
            catch (Exception e)
            {
                throw new Exception("Table open error: PAYPARA1.", e);
            }

            return dt;
        }

        /// <summary>
        /// The table name is joined into the SQL. The only caller, CheckCPFgroup, passes CPFNEW or
        /// CPFNEW2, together with CPFYEAR and the category.
        /// </summary>
        private DataTable GetCPFTable(bool bWithTrans,string sTableName,string YEAR,string CPF_CAT)
        {
            DataTable dt = new DataTable();

            Dictionary<string, object> hsh = new Dictionary<string, object>();
            hsh.Add("YEAR", YEAR);
            hsh.Add("CPF_CAT", CPF_CAT);
            
            string wStr = "SELECT * FROM " + sTableName
                        + " WHERE [YEAR] = " + DB.GetParamSyntax() + "YEAR"
                        + " AND CPF_CAT = " + DB.GetParamSyntax() + "CPF_CAT; ";

            try
            {
                DB.FillTable(wStr, bWithTrans, ref dt, hsh);
            }
            catch (Exception e)
            {
                throw new Exception("Table open error: " + sTableName + ".", e);
            }

            return dt;
        }

        ///<summary>
        /// Loads the YTD rows of one employee for the given period range
        ///</summary>
        private DataTable GetYTDEMPLEmployee(string EMP_NO,string PERIOD1,string PERIOD2)
        {
            DataTable dt = new DataTable();

            // Uses the adapter's connection and transaction. When LoadForOWLimtOnly returns false,
            // the returned table is empty and has no columns.
            Lorrerex.PayrollCore.DataAccess._YTDEMPL ytdemplObj = new Lorrerex.PayrollCore.DataAccess._YTDEMPL(this._CONNECTIONS, this._TRANSACTIONS);
            ytdemplObj.ClearDataSet();

            if (ytdemplObj.LoadForOWLimtOnly(EMP_NO, PERIOD1, PERIOD2, PERIODIN))
            {
                dt = ytdemplObj.GetDataSet.Tables[0];
            }

            return dt;
        }

        ///<summary>
        /// YTD EMPL GROUP BY
        ///</summary>
        private DataTable GetCalculateMain(bool bWithTrans, string sPeriod1, string sPeriod2,
            string sAllQuery, char cType)
        {
            DataTable dt = new DataTable();

            // Nulls become empty strings so the parameter list always has both keys, even when
            // PERIODIN is used instead.
            Dictionary<string, object> hsh = new Dictionary<string, object>();
            hsh.Add("PERIOD1", sPeriod1 ?? "");
            hsh.Add("PERIOD2", sPeriod2 ?? "");

            // One row per employee, with wage and CPF totals for the range. The quoted '0'
            // placeholders make string columns that later steps overwrite. The employee's CPF sum
            // is made positive with ABS, so its sign cannot cancel against the variance.
            string wStr = "SELECT "
                + "  EMPLOYEE.EMP_NO, "
                + "  EMPLOYEE.EMP_NAME, "
                + "  EMPLOYEE.FUND_AC_NO, "
                + "  EMPLOYEE.PR_APPROVE_DATE, "
                + "  EMPLOYEE.TERMINATION_DATE, "
                + "  EMPLOYEE.LAST_PAYMENT_DATE, "
                + "  EMPLOYEE.DOB, "
                + "  EMPLOYEE.FUND_LEVY, "
                + "  '0' VARIANCE, "
                + "  '0' VARIANCE_EE, "
                + "  '0' VARIANCE_ER, "
                + "  '0' EMPEEVARIANCE, "
                + "  '0' EMPERVARIANCE, "
                + "  '0' CPFMAX, "
                + "  '0' BONUS, "
                + "  '0' CEMPLOYEECPF, "
                + "  '0' CEMPLOYERCPF, "
                + "  '" + cType.ToString() + "' [TYPE], "
                + "  '0' FUNDAMT, "
                + "  '0' CPFEE, "
                + "  '0' CPFER, "
                + "  '0' VOLEMPEE, "
                + "  '0' VOLEMPER, "
                + "  '0' OVERSEA_CONT_EE, "
                + "  COALESCE(SUM(" + Query.Decrypt("CPFAWWAGE", EPayrollSession.IsEncrypt) + "), 0) CPFAWWAGE, "
                + "  COALESCE(SUM(" + Query.Decrypt("CPFOWWAGE", EPayrollSession.IsEncrypt) + "), 0) CPFOWWAGE, "
                + "  ABS(COALESCE(SUM(" + Query.Decrypt("EMPLOYEECPF", EPayrollSession.IsEncrypt) + "), 0)) SUMOFEMPLOYEECPF, "
                + "  COALESCE(SUM(" + Query.Decrypt("EMPLOYERCPF", EPayrollSession.IsEncrypt) + "), 0) SUMOFEMPLOYERCPF, "
                + "  COALESCE(SUM(" + Query.Decrypt("ACTUAL_AW_PAID", EPayrollSession.IsEncrypt) + "), 0) PAID, "
                + "  '0' CPFCAPPING "
                + " FROM EMPLOYEE, YTDEMPL "
                + " WHERE YTDEMPL.EMP_CODE = EMPLOYEE.EMP_NO "
                + sAllQuery
                + " AND "+ ((this.PERIODIN.ToString().Trim() != "") ? "YTDEMPL.PERIOD IN ('" + this.PERIODIN + "')" : " YTDEMPL.PERIOD >= " + DB.GetParamSyntax() + "PERIOD1 AND YTDEMPL.PERIOD <= " + DB.GetParamSyntax() + "PERIOD2 ")
                + "GROUP BY "
                + "  EMPLOYEE.EMP_NO, "
                + "  EMPLOYEE.EMP_NAME, "
                + "  EMPLOYEE.PR_APPROVE_DATE, "
                + "  EMPLOYEE.FUND_AC_NO, "
                + "  EMPLOYEE.TERMINATION_DATE, "
                + "  EMPLOYEE.LAST_PAYMENT_DATE, "
                + "  EMPLOYEE.DOB, "
                + "  EMPLOYEE.FUND_LEVY, "
                + "  EMPLOYEE.PR_APPROVE_DATE "
                + "ORDER BY EMP_NO ";
            
            try
            {
                DB.FillTable(wStr, bWithTrans, ref dt, hsh);
            }
            catch (Exception e)
            {
                throw new Exception("Table open error: CALCULATE(TEMP TABLE).", e);
            }

            return dt;
        }

        //change added for b12164 12133
        private DataTable GetCalculateMainDetail(bool bWithTrans, string sPeriod1, string sPeriod2,
            string sAllQuery, char cType)
        {
            DataTable dt = new DataTable();

            Dictionary<string, object> hsh = new Dictionary<string, object>();
            hsh.Add("PERIOD1", sPeriod1 ?? "");
            hsh.Add("PERIOD2", sPeriod2 ?? "");

            // Same columns as GetCalculateMain but one row per employee per period. Each period's
            // totals come from correlated subqueries on YTDEMPL.
            string wStr = "SELECT "
                + "  EMPLOYEE.EMP_NO, "
                + "  EMPLOYEE.EMP_NAME, "
                + "  EMPLOYEE.FUND_AC_NO, "
                + "  EMPLOYEE.PR_APPROVE_DATE, "
                + "  YTDEMPL.PERIOD, "
                + "  EMPLOYEE.TERMINATION_DATE, "
                + "  EMPLOYEE.LAST_PAYMENT_DATE, "
                + "  EMPLOYEE.DOB, "
                + "  EMPLOYEE.FUND_LEVY, "
                + "  EMPLOYEE.PR_APPROVE_DATE, "
                + "  '0' VARIANCE, "
                + "  '0' VARIANCE_EE, "
                + "  '0' VARIANCE_ER, "
                + "  '0' EMPEEVARIANCE, "
                + "  '0' EMPERVARIANCE, "
                + "  '0' CPFMAX, "
                + "  '0' BONUS, "
                + "  '0' CEMPLOYEECPF, "
                + "  '0' CEMPLOYERCPF, "
                + "  '" + cType.ToString() + "' [TYPE], "
                + "  '0' FUNDAMT, "
                + "  '0' CPFEE, "
                + "  '0' VOLEMPEE, "
                + "  '0' OVERSEA_CONT_EE, "
                + " (SELECT COALESCE(SUM(" + Query.Decrypt("Y1.CPFAWWAGE", EPayrollSession.IsEncrypt) + "), 0) FROM YTDEMPL Y1 WHERE Y1.EMP_CODE=EMPLOYEE.EMP_NO AND Y1.PERIOD=YTDEMPL.PERIOD) CPFAWWAGE,"
                + " (SELECT COALESCE(SUM(" + Query.Decrypt("Y1.CPFOWWAGE", EPayrollSession.IsEncrypt) + "), 0) FROM YTDEMPL Y1 WHERE Y1.EMP_CODE=EMPLOYEE.EMP_NO AND Y1.PERIOD=YTDEMPL.PERIOD) CPFOWWAGE,"
                + " (SELECT ABS(COALESCE(SUM(" + Query.Decrypt("Y1.EMPLOYEECPF", EPayrollSession.IsEncrypt) + "), 0)) FROM YTDEMPL Y1 WHERE Y1.EMP_CODE=EMPLOYEE.EMP_NO AND Y1.PERIOD=YTDEMPL.PERIOD) SUMOFEMPLOYEECPF,"
                + " (SELECT COALESCE(SUM(" + Query.Decrypt("Y1.EMPLOYERCPF", EPayrollSession.IsEncrypt) + "), 0) FROM YTDEMPL Y1 WHERE Y1.EMP_CODE=EMPLOYEE.EMP_NO AND Y1.PERIOD=YTDEMPL.PERIOD) SUMOFEMPLOYERCPF,"
                + " (SELECT COALESCE(SUM(" + Query.Decrypt("Y1.ACTUAL_AW_PAID", EPayrollSession.IsEncrypt) + "), 0) FROM YTDEMPL Y1 WHERE Y1.EMP_CODE=EMPLOYEE.EMP_NO AND Y1.PERIOD=YTDEMPL.PERIOD) PAID"

                + " FROM EMPLOYEE, YTDEMPL "
                + " WHERE YTDEMPL.EMP_CODE = EMPLOYEE.EMP_NO "
                + sAllQuery
                + " AND " + ((this.PERIODIN.ToString().Trim() != "") ? "YTDEMPL.PERIOD IN ('" + this.PERIODIN + "')" : " YTDEMPL.PERIOD >= " + DB.GetParamSyntax() + "PERIOD1 AND YTDEMPL.PERIOD <= " + DB.GetParamSyntax() + "PERIOD2 ")
                + "GROUP BY "
                + "  EMPLOYEE.EMP_NO, "
                + "  EMPLOYEE.EMP_NAME, "
                + "  EMPLOYEE.PR_APPROVE_DATE, "
                + "  EMPLOYEE.FUND_AC_NO, "
                + "  YTDEMPL.PERIOD, "
                + "  EMPLOYEE.TERMINATION_DATE, "
                + "  EMPLOYEE.LAST_PAYMENT_DATE, "
                + "  EMPLOYEE.DOB, "
                + "  EMPLOYEE.FUND_LEVY, "
                + "  EMPLOYEE.PR_APPROVE_DATE "
                + "ORDER BY EMP_NO ";

            try
            {
                DB.FillTable(wStr, bWithTrans, ref dt, hsh);
            }
            catch (Exception e)
            {
                throw new Exception("Table open error: CALCULATE(TEMP TABLE).", e);
            }

            return dt;
        }

        //change added for b12164 12133
        private DataTable GetCalculateYTDEMPL(bool bWithTrans, string sPeriod1, string sPeriod2,
            string sAllQuery)
        {
            // Loads per-employee, per-period sums of AW, OW and paid AW, ordered by employee and
            // then period, for the selected employees.
            DataTable dt = new DataTable();

            Dictionary<string, object> hsh = new Dictionary<string, object>();
            hsh.Add("PERIOD1", sPeriod1 ?? "");
            hsh.Add("PERIOD2", sPeriod2 ?? "");

            //change added for b12164 12133
            string wStr = "SELECT EMPLOYEE.EMP_NO, EMPLOYEE.DOB, YTDEMPL.PERIOD, EMPLOYEE.FUND_LEVY, SUM(" + Query.Decrypt("YTDEMPL.CPFAWWAGE", EPayrollSession.IsEncrypt) + ") AS CPFAWWAGE, SUM(" + Query.Decrypt("YTDEMPL.CPFOWWAGE", EPayrollSession.IsEncrypt) + ") AS CPFOWWAGE, "
                + "SUM(" + Query.Decrypt("YTDEMPL.ACTUAL_AW_PAID", EPayrollSession.IsEncrypt) + ") AS PAID "
                + " FROM EMPLOYEE, YTDEMPL "
                + " WHERE YTDEMPL.EMP_CODE = EMPLOYEE.EMP_NO "
                + sAllQuery
                + " AND " + ((this.PERIODIN.ToString().Trim() != "") ? "YTDEMPL.PERIOD IN ('" + this.PERIODIN + "')" : " YTDEMPL.PERIOD >= " + DB.GetParamSyntax() + "PERIOD1 AND YTDEMPL.PERIOD <= " + DB.GetParamSyntax() + "PERIOD2 ")
                + "GROUP BY "
                + " YTDEMPL.PERIOD,  "
                + " EMPLOYEE.DOB,  "
                + " EMPLOYEE.FUND_LEVY, "
                + " EMPLOYEE.EMP_NO "
                + "ORDER BY EMPLOYEE.EMP_NO, YTDEMPL.PERIOD "; 

            try
            {
                DB.FillTable(wStr, bWithTrans, ref dt, hsh);
            }
            catch (Exception e)
            {
                throw new Exception("Table open error: CALCULATE(YTDEMPL TABLE).", e);
            }

            return dt;
        }        

        /// <summary>
        /// Adds up the year's ordinary wages with each month capped at its OWLIMIT. Example: 201701
        /// rows of 4000 and 3000 make 7000, capped to 6000, and a 201702 row of 5000 stays 5000,
        /// giving 11000 in total. It reads the EMP_NO, PERIOD1 and PERIOD2 fields.
        /// </summary>
        private double GetOWAWWage(string sPeriod1,string sPeriod2)
        {
            double dOWAW = 0;
            double nOW = 0;
            string sPRD = String.Empty;
            Lorrerex.PayrollCore.DataAccess._YTDEMPL ytdemplObj = new Lorrerex.PayrollCore.DataAccess._YTDEMPL(this._CONNECTIONS, this._TRANSACTIONS);

            if (ytdemplObj.LoadForOWLimtOnly(EMP_NO, PERIOD1, PERIOD2, PERIODIN))
            {

                // Starts the first group at the first row's period. Rows are grouped while the
                // period stays the same, so rows of one period have to come one after another.
                ytdemplObj.Rewind();
                sPRD = ytdemplObj.PERIOD;
                for (int ctr = 0; ctr < ytdemplObj.RowCount; ctr++)
                {
                    // A row with no OW and no employee CPF is left out unless it carries employer
                    // CPF.
                    if (!(ytdemplObj.CPFOWWAGE == 0 && ytdemplObj.EMPLOYEECPF == 0) || ytdemplObj.EMPLOYERCPF != 0)
                    {
                        if (ytdemplObj.PERIOD == sPRD)
                            nOW = nOW + ytdemplObj.CPFOWWAGE;
                        else
                        {
                            dOWAW = dOWAW + GetOWLIMIT(sPRD, nOW);
                            nOW = ytdemplObj.CPFOWWAGE;
                            sPRD = ytdemplObj.PERIOD;
                        }
                    }

                    ytdemplObj.MoveNext();
                }

                // The last group is never closed inside the loop, so it is capped and added here.
                dOWAW = dOWAW + GetOWLIMIT(sPRD, nOW);
            }

            return dOWAW;
        }

        /// <summary>
        /// Returns the smaller of NVALUE and the OWLIMIT for the period. For example, 7000 in
        /// 201705 gives 6000, and 4000 gives 4000.
        /// </summary>
        private double GetOWLIMIT(string PERIOD, double NVALUE)
        {
            double nt = 0;
            if (NVALUE > GetCPFParameter(PERIOD, "OWLIMIT"))
                nt = GetCPFParameter(PERIOD, "OWLIMIT");
            else
                nt = NVALUE;

            return nt;
        }

        /// <summary>
        /// Counts months between the date's year and month and the YYYYMM period, ignoring the day,
        /// divides by 12 and passes the result to lib.FltRound with 2 places.
        /// </summary>
        private double CalcAge(DateTime DDATE, string YTD_PERIOD)
        {
            int YEAR, MONTH, DAY;
            double ret = 0;

            Library lib = new Library();

            YEAR = DDATE.Year;
            MONTH = DDATE.Month;
            DAY = DDATE.Day;
            
            // Example: a date in 1980-07 and period 201712 give 12 + 2017*12 - (1980*12 + 7) = 449
            // months, which is about 37.42 years.
            ret = System.Convert.ToInt32(YTD_PERIOD.Substring(4, 2)) + (System.Convert.ToInt32(YTD_PERIOD.Substring(0, 4)) * 12 - (YEAR * 12 + MONTH));
            ret = lib.FltRound(ret / 12, 2);

            return ret;
        }

        private double GetPRYear(DateTime PR_APPROVE_DATE, string PERIOD)
        {
            return CalcAge(PR_APPROVE_DATE, PERIOD);
        }

        ///<summary>
        ///Finds the CPF rate row for the employee's age and calculates the contribution for the passed YTD row.
        ///</summary>
        ///<param name="PERIOD">YTD Cycle.</param>
        private void CheckCPFgroup(bool bWithTrans, string CCPF_CAT, string PERIOD, DataRow dr,string bCalVar)
        {
            // Loads the rate rows for CPFYEAR and the category, uses the first row whose age band
            // contains AGEOFEMPLOYEE to set the percentages, and then has CalculateCPF compute the
            // amounts. When no band matches, nothing is computed and the fields keep their earlier
            // values.
            DataTable dt = new DataTable();

            // Periods from 200707 onward read CPFNEW2 and earlier periods read CPFNEW. This
            // matches the 200706 split below, so each table goes with its own rate reader.
            if (Convert.ToInt32(PERIOD) >= Convert.ToInt32("200707"))
            {
                dt = GetCPFTable(bWithTrans, "CPFNEW2", CPFYEAR.ToString(), CCPF_CAT);

            }
            else
            {
                dt = GetCPFTable(bWithTrans, "CPFNEW", CPFYEAR.ToString(), CCPF_CAT);
            }

            for (int j = 0; j < dt.Rows.Count; j++)
            {
                DataRow drCPF = dt.Rows[j];
                double age_from = drCPF != null && drCPF["AGE_FROM"] != null && !String.IsNullOrEmpty(drCPF["AGE_FROM"].ToString()) ? Convert.ToDouble(drCPF["AGE_FROM"].ToString()) : 0;
                double age_to = drCPF != null && drCPF["AGE_TO"] != null && !String.IsNullOrEmpty(drCPF["AGE_TO"].ToString()) ? Convert.ToDouble(drCPF["AGE_TO"].ToString()) : 0;

                // AGE_TO 0 means the band has no upper limit. Rows are tried in the order they are
                // returned, so with overlapping bands the first one wins.
                if (AGEOFEMPLOYEE >= age_from && 
                    (AGEOFEMPLOYEE <= age_to || age_to == 0)
                    )
                {
                    if (Convert.ToInt32(PERIOD) <= Convert.ToInt32("200706"))
                    {
                        CheckCPFPara(drCPF, dr);
                        CalculateCPF(bCalVar);
                    }
                    else
                    {
                        CheckCPFPara_NEW2007(drCPF, dr,bCalVar);
                        CalculateCPF(bCalVar);
                    }
                    return;
                }
            }
        }

        ///<summary>
        ///Gets the CPF Contribution rates for before july 2004.
        ///</summary>
        protected void CheckCPFPara(DataRow drCPF, DataRow drYTD)
        {
            // Rates for the older table. Only when AW plus OW reaches SALARY_FROM4 are the
            // percentages set to EMP_R4 for the employer and EMP_E4 for the employee, each plus
            // any EMPVOL voluntary rate for the period. Otherwise they keep their current values.
            double DMPAID,DBPAID;
            double wSalaryFrom4,wMpamt4,wBPamt4;
            string CPFPERIOD;
            

            DMPAID = drYTD != null && drYTD["CPFAWWAGE"] != null && !String.IsNullOrEmpty(drYTD["CPFAWWAGE"].ToString()) && lib.isNumeric(drYTD["CPFAWWAGE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(drYTD["CPFAWWAGE"].ToString()) : 0;
            DBPAID = drYTD != null && drYTD["CPFOWWAGE"] != null && !String.IsNullOrEmpty(drYTD["CPFOWWAGE"].ToString()) && lib.isNumeric(drYTD["CPFOWWAGE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(drYTD["CPFOWWAGE"].ToString()) : 0;

            wSalaryFrom4 = drCPF != null && drCPF["SALARY_FROM4"] != null && !String.IsNullOrEmpty(drCPF["SALARY_FROM4"].ToString()) && lib.isNumeric(drCPF["SALARY_FROM4"].ToString(), NumberStyles.Float) ? Convert.ToDouble(drCPF["SALARY_FROM4"].ToString()) : 0;
            wMpamt4 = drCPF != null && drCPF["EMP_R4"] != null && !String.IsNullOrEmpty(drCPF["EMP_R4"].ToString()) && lib.isNumeric(drCPF["EMP_R4"].ToString(), NumberStyles.Float) ? Convert.ToDouble(drCPF["EMP_R4"].ToString()) : 0;
            wBPamt4 = drCPF != null && drCPF["EMP_E4"] != null && !String.IsNullOrEmpty(drCPF["EMP_E4"].ToString()) && lib.isNumeric(drCPF["EMP_E4"].ToString(), NumberStyles.Float) ? Convert.ToDouble(drCPF["EMP_E4"].ToString()) : 0;
            CPFPERIOD = drYTD != null && drYTD["PERIOD"] != null && !String.IsNullOrEmpty(drYTD["PERIOD"].ToString()) ? drYTD["PERIOD"].ToString() : "190001";

            // Uses >=, so wages exactly equal to SALARY_FROM4 qualify.
            if (DMPAID + DBPAID >= wSalaryFrom4)
            {
                CPFGROUP = 4;

                NVOLER = 0;
                NVOLEE = 0;

                //198.5.1.4
                Lorrerex.PayrollCore.DataAccess._EMPVOL empvolObj = new Lorrerex.PayrollCore.DataAccess._EMPVOL(this._CONNECTIONS, this._TRANSACTIONS);

                // Voluntary rates come from the EMPVOL record for this employee and period.
                // Without one they stay at the zeros set above.
                if (empvolObj.LoadByKey(EMP_NO, CPFPERIOD))
                {
                    empvolObj.Rewind();
                    NVOLEE = empvolObj.EE_VOL;
                    NVOLER = empvolObj.ER_VOL;
                }

                EMPER_PERCENTAGE = wMpamt4 + NVOLER;
                EMPEE_PERCENTAGE = wBPamt4 + NVOLEE;
            }
        }

        ///<summary>
        ///Gets the CPF Contribution rates for after july 2007.
        ///</summary>
        protected void CheckCPFPara_NEW2007(DataRow drCPF,DataRow drYTD, string CalVar)
        {
            // Rates for CPFNEW2. In "cpf" mode the wage base is first rebuilt as capped OW plus
            // actual AW paid. Then, when AW plus OW is strictly above SALARY_TO5, the employer and
            // employee percentages become S5_OW_ER and S5_AW_EE plus any voluntary rates.
            string CPFPERIOD;
            double DWBPAID;
            double DWMPAID;

            DWMPAID = drYTD != null && drYTD["CPFAWWAGE"] != null && !String.IsNullOrEmpty(drYTD["CPFAWWAGE"].ToString()) && lib.isNumeric(drYTD["CPFAWWAGE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(drYTD["CPFAWWAGE"].ToString()) : 0;
            DWBPAID = drYTD != null && drYTD["CPFOWWAGE"] != null && !String.IsNullOrEmpty(drYTD["CPFOWWAGE"].ToString()) && lib.isNumeric(drYTD["CPFOWWAGE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(drYTD["CPFOWWAGE"].ToString()) : 0;

            double wSalaryFrom5 = drCPF != null && drCPF["SALARY_TO5"] != null && !String.IsNullOrEmpty(drCPF["SALARY_TO5"].ToString()) && lib.isNumeric(drCPF["SALARY_TO5"].ToString(), NumberStyles.Float) ? Convert.ToDouble(drCPF["SALARY_TO5"].ToString()) : 0;
            double wMpamt5 = drCPF != null && drCPF["S5_OW_ER"] != null && !String.IsNullOrEmpty(drCPF["S5_OW_ER"].ToString()) && lib.isNumeric(drCPF["S5_OW_ER"].ToString(), NumberStyles.Float) ? Convert.ToDouble(drCPF["S5_OW_ER"].ToString()) : 0;
            double wPamt5 = drCPF != null && drCPF["S5_AW_EE"] != null && !String.IsNullOrEmpty(drCPF["S5_AW_EE"].ToString()) && lib.isNumeric(drCPF["S5_AW_EE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(drCPF["S5_AW_EE"].ToString()) : 0;
            CPFPERIOD = drYTD != null && drYTD["PERIOD"] != null && !String.IsNullOrEmpty(drYTD["PERIOD"].ToString()) ? drYTD["PERIOD"].ToString() : "190001";
            double DUAW_PAID = drYTD != null && drYTD["ACTUAL_AW_PAID"] != null && !String.IsNullOrEmpty(drYTD["ACTUAL_AW_PAID"].ToString()) && lib.isNumeric(drYTD["ACTUAL_AW_PAID"].ToString(), NumberStyles.Float) ? Convert.ToDouble(drYTD["ACTUAL_AW_PAID"].ToString()) : 0;

            // Example: OW 7000 in 201705 is capped to 6000, and ACTUAL_AW_PAID 1500 makes NCPFWAGE
            // 7500. In "var" mode the NCPFWAGE set by the caller is kept.
            if (CalVar == "cpf")
            {
                NCPFWAGE = this.GetOWLIMIT(drYTD["PERIOD"].ToString(), DWBPAID);
                NCPFWAGE += DUAW_PAID;
            }

            // Strictly greater, unlike the >= in CheckCPFPara, so wages exactly equal to
            // SALARY_TO5 do not set the rates.
            if (DWMPAID + DWBPAID > wSalaryFrom5)
            {
                CPFGROUP = 4;

                NVOLER = 0;
                NVOLEE = 0;

                Lorrerex.PayrollCore.DataAccess._EMPVOL empvolObj = new Lorrerex.PayrollCore.DataAccess._EMPVOL(this._CONNECTIONS, this._TRANSACTIONS);

                if (empvolObj.LoadByKey(EMP_NO, CPFPERIOD))
                {
                    empvolObj.Rewind();
                    NVOLEE = empvolObj.EE_VOL;
                    NVOLER = empvolObj.ER_VOL;
                }

                EMPER_PERCENTAGE = wMpamt5 + NVOLER;
                EMPEE_PERCENTAGE = wPamt5 + NVOLEE;
            }
        }

        //241.14
        protected double GetCPFParameter(string CPFPERIOD, string CPARAM)
        {
            // Returns fixed amounts by period band for the named parameter. The tests run in
            // order, so the newer ranges (201601 and 201109 onward) are caught before the
            // year-based ones. A parameter name it does not know is logged and gives 0.
            double ret = 0;

            if (CPARAM == "OWLIMITGOV")
            {
                if (int.Parse(CPFPERIOD) >= int.Parse("201601"))
                    ret = 6000;
                else if (int.Parse(CPFPERIOD) >= int.Parse("201109"))
                    ret = 5500;
                else if (int.Parse(CPFPERIOD) <= int.Parse("200312"))
                    ret = 7000;
                else if (CPFPERIOD.Substring(0, 4) == "2004")
                    ret = 6000;
                else if (CPFPERIOD.Substring(0, 4) == "2005")
                    ret = 5500;
                else if (int.Parse(CPFPERIOD.Substring(0, 4)) >= int.Parse("2006"))
                    ret = 5000;
            }            
            else if (CPARAM == "OWLIMIT")
            {

                // Example: "201805" gives 6000, "201203" gives 5000, "200312" gives 6000 and
                // "200807" gives 4500 (not at or after 201109, not 2004 or 2005, and 2008 is at
                // least 2006).
                if (int.Parse(CPFPERIOD) >= int.Parse("201601"))
                    ret = 6000;
                else if (int.Parse(CPFPERIOD) >= int.Parse("201109"))
                    ret = 5000;
                else if (int.Parse(CPFPERIOD) <= int.Parse("200312"))
                    ret = 6000;
                else if (CPFPERIOD.Substring(0, 4) == "2004")
                    ret = 5500;
                else if (CPFPERIOD.Substring(0, 4) == "2005")
                    ret = 5000;
                else if (int.Parse(CPFPERIOD.Substring(0, 4)) >= int.Parse("2006"))
                    ret = 4500;
            }
            else if (CPARAM == "OWAW")
            {
                //CPFCAPPING updated - 17/05/2011 - 311.14.1
                if (int.Parse(CPFPERIOD) >= int.Parse("201109") && int.Parse(CPFPERIOD) <= int.Parse("201112"))
                {
                    //dbg20110908105520
                    string sTERMINATION_DATE = TERMINATION_DATE.Year.ToString() + TERMINATION_DATE.Month.ToString().PadLeft(2,'0');
                    string sLAST_PAYMENT_DATE = LAST_PAYMENT_DATE.Year.ToString() + LAST_PAYMENT_DATE.Month.ToString().PadLeft(2, '0');

                    // For periods from 201109 to 201112, an employee whose last payment was before
                    // 201109 gets 76500. With no termination date, or any other payment date, the
                    // result is 79333.
                    if (TERMINATION_DATE == Convert.ToDateTime("01/01/1900"))
                        ret = 79333;
                    else
                        if (LAST_PAYMENT_DATE != Convert.ToDateTime("01/01/1900") &&
                            Convert.ToInt32(sLAST_PAYMENT_DATE) < Convert.ToInt32("201109"))
                        {
                            ret = 76500;
                        }
                        else
                            ret = 79333;
                    
                }
                else if (Int32.Parse(CPFPERIOD) >= Convert.ToInt32("201601"))
                    ret = 102000;
                else if (Convert.ToInt32(CPFPERIOD) >= Convert.ToInt32("201201"))
                    ret = 85000;
                else if (Convert.ToInt32(CPFPERIOD) <= Convert.ToInt32("200312"))
                    ret = 100000;
                else if (CPFPERIOD.Substring(0, 4) == "2004")
                    ret = 93500;
                else if (CPFPERIOD.Substring(0, 4) == "2005")
                    ret = 85000;
                else if (Convert.ToInt32(CPFPERIOD.Substring(0, 4)) >= Convert.ToInt32("2006"))
                    ret = 76500;
            }
            else if (CPARAM == "OW")
            {
                //CPFCAPPING updated - 17/05/2011 - 311.14.1
                if (int.Parse(CPFPERIOD) >= int.Parse("201109") && int.Parse(CPFPERIOD) <= int.Parse("201112"))
                    ret = 23333;
                else if (int.Parse(CPFPERIOD) >= int.Parse("201201"))
                    ret = 60000;
                else if (Convert.ToInt32(CPFPERIOD) <= Convert.ToInt32("200312"))
                    ret = 72000;
                else if (CPFPERIOD.Substring(0, 4) == "2004")
                    ret = 66000;
                else if (CPFPERIOD.Substring(0, 4) == "2005")
                    ret = 60000;
                else if (Convert.ToInt32(CPFPERIOD.Substring(0, 4)) >= Convert.ToInt32("2006"))
                    ret = 54000;
            }
            else if (CPARAM == "PERCENT")
            {
                // Gives 40 up to 200312, 33 in 2004 and 30 from 2005 onward.
                if (Convert.ToInt32(CPFPERIOD) <= Convert.ToInt32("200312"))
                    ret = 40;
                else if (CPFPERIOD.Substring(0, 4) == "2004")
                    ret = 33;
                else if (Convert.ToInt32(CPFPERIOD.Substring(0, 4)) >= Convert.ToInt32("2005"))
                    ret = 30;
            }
            else
            {
                // The message log is created just for this message and then released.
                Lorrerex.PayrollCore.BusinessLogic.MESSAGELOG MSG = new Lorrerex.PayrollCore.BusinessLogic.MESSAGELOG(this._CONNECTIONS, this._TRANSACTIONS);
                MSG.LogThis("INVALID CPF PARAMETER: " + CPARAM + " @ GETCPFPARAMETER() - CPF.CS", 0, "CPF.CS", CPFPERIOD, this.CURRENTCYCLE, "SYSTEM", "PROCESS");
                MSG = null;
            }

            return ret;
        }

        ///<summary>
        ///To caluclate the CPF rate.
        ///</summary>
        protected void CalculateCPF(string CalVar)
        {
            // The employee share is rounded down, the combined share is rounded half away from
            // zero, and the employer gets what is left. Example: wage 1234, EE 20 and ER 17 give
            // EE floor(246.8) = 246, a total of round(456.58) = 457, and ER 211.
            EMPLOYEECPFPAY = NCPFWAGE * (EMPEE_PERCENTAGE / 100);
            EMPLOYEECPFPAY = Math.Floor(EMPLOYEECPFPAY); // dbg20080724082928

            EMPLOYERCPFPAY = NCPFWAGE * ((EMPER_PERCENTAGE + EMPEE_PERCENTAGE) / 100);
            EMPLOYERCPFPAY = Math.Round(EMPLOYERCPFPAY, 0, MidpointRounding.AwayFromZero); // dbg20080724082928 changed from floor to round
            EMPLOYERCPFPAY -= EMPLOYEECPFPAY;

            // The mode string decides where the result goes: "var" adds to the variance fields,
            // "cpf" adds to the CPFEE and CPFER totals, and "cap" stores the combined amount. Any
            // other mode changes only the two pay fields.
            if (CalVar == "var")
            {
                EMPEEVARIANCE = EMPEEVARIANCE + EMPLOYEECPFPAY;
                EMPERVARIANCE = EMPERVARIANCE + EMPLOYERCPFPAY;
                EMPEEVARIANCE = Math.Abs(EMPEEVARIANCE);
            }
            else if (CalVar == "cpf")
            {
                //sum of empee & er cpf is used for income tax
                CPFEE += EMPLOYEECPFPAY;
                CPFER += EMPLOYERCPFPAY;
            }
            else if (CalVar == "cap")
            {
                ACUTAL_CPF = Math.Abs(EMPLOYEECPFPAY) + EMPLOYERCPFPAY;
            }
        }

        /// <summary>
        /// Employer voluntary amount minus the absolute ER refund, with negative results raised to
        /// 0. For example, 300 - 500 gives 0.
        /// </summary>
        public double RetrieveVariance(bool bWithTrans, string EMP_NO, int YEAR, DataTable dt)
        {
            double ret = RetrieveNVolEmper(bWithTrans, EMP_NO, YEAR, dt) - Math.Abs(RetrieveAdjustmentER(bWithTrans, EMP_NO, YEAR));

            return ret < 0 ? 0 : ret;
        }

        /// <summary>
        /// Extra CPF plus the absolute CPFEMP total, minus the voluntary EE amount and the absolute
        /// EE refund, with negatives raised to 0. For example, 0 + 3000 - 200 - 100 gives 2700. It
        /// uses NYEAR and CALCULATEMAIN_TABLE from the adapter.
        /// </summary>
        public double RetrieveCPFEE(bool bWithTrans, string EMP_NO, int YEAR, DataTable dt)
        {
            double ret = RetrieveNExtraCPF(bWithTrans, EMP_NO, NYEAR) + Math.Abs(Retrieve_SumOfCPFEE(bWithTrans, EMP_NO, NYEAR)) -
                RetrieveNVolEmpee(bWithTrans, EMP_NO, NYEAR, this.CALCULATEMAIN_TABLE) - Math.Abs(RetrieveAdjustmentEE(bWithTrans, EMP_NO, NYEAR));

            return ret < 0 ? 0 : ret;
        }

        /// <summary>
        /// Sums EE_REFUND in IRREFUND for the employee and YEAR1. A failed query gives 0 instead of
        /// throwing.
        /// </summary>
        public double RetrieveAdjustmentEE(bool bWithTrans, string EMP_NO, int YEAR)
        {
            double ret = 0;

            string wStr = "SELECT COALESCE(SUM(EE_REFUND), 0) FROM IRREFUND"
                + " WHERE EMPCODE = " + DB.GetParamSyntax() + "EMP_NO AND YEAR1 = " + DB.GetParamSyntax() + "YEAR ";
            
            Dictionary<string, object> hsh = new Dictionary<string, object>();
            hsh.Add("EMP_NO", EMP_NO);
            hsh.Add("YEAR", YEAR);

            try
            {
                DB.ExecuteScalar(wStr, bWithTrans, ref ret, hsh);
            }
            catch
            {
                ret = 0;
            }

            return ret;
        }

        /// <summary>
        /// The ER_REFUND counterpart of RetrieveAdjustmentEE, with the same 0 when the query fails.
        /// </summary>
        public double RetrieveAdjustmentER(bool bWithTrans, string EMP_NO, int YEAR)
        {
            double ret = 0;

            string wStr = "SELECT COALESCE(SUM(ER_REFUND), 0) FROM IRREFUND"
                + " WHERE EMPCODE = " + DB.GetParamSyntax() + "EMP_NO AND YEAR1 = " + DB.GetParamSyntax() + "YEAR ";

            Dictionary<string, object> hsh = new Dictionary<string, object>();
            hsh.Add("EMP_NO", EMP_NO);
            hsh.Add("YEAR", YEAR);

            try
            {
                DB.ExecuteScalar(wStr,bWithTrans, ref ret, hsh);
            }
            catch
            {
                ret = 0;
            }

            return ret;
        }

        /// <summary>
        /// Voluntary employee amount: the absolute NSPDAILY total for the range, which is the
        /// column UpdateYtdEmp and RunReComputeVoluntaryNew fill with the EE voluntary value. An
        /// IRDX8A row with ID_TYPE "T" replaces it with OTHER_CPFEE. Otherwise a positive
        /// EMPEEVARIANCE on the employee's row replaces it.
        /// </summary>
        public double RetrieveNVolEmpee(bool bWithTrans, string EMP_NO,int YEAR,DataTable dt)
        {
            double wRet = 0;
            double dbEmpeecpfvariance = 0;
            double dbEmpercpfvariance = 0;
            string sIdType = string.Empty;

            Dictionary<string, object> hsh = new Dictionary<string, object>();
            hsh.Add("EMP_NO", EMP_NO);
            hsh.Add("PERIOD1", PERIOD1);
            hsh.Add("PERIOD2", PERIOD2);
            hsh.Add("YEAR", YEAR);

            string wStr = "SELECT ABS(COALESCE(SUM(" + Query.Decrypt("YTDEMPL.NSPDAILY", EPayrollSession.IsEncrypt) + "), 0)) AS VOLEMPEE" +
                " FROM " +
                " YTDEMPL WHERE " + ((this.PERIODIN.ToString().Trim() != "") ? "YTDEMPL.PERIOD IN ('" + this.PERIODIN + "')" : "YTDEMPL.PERIOD >= " + DB.GetParamSyntax() + "PERIOD1 AND YTDEMPL.PERIOD <= " + DB.GetParamSyntax() + "PERIOD2") +
                " AND EMP_CODE = " + DB.GetParamSyntax() + "EMP_NO" +
                " GROUP BY YTDEMPL.EMP_CODE" +
                " ORDER BY YTDEMPL.EMP_CODE ";

            // The parameter dictionary also holds YEAR, which only the IRDX8A query below needs.
            DB.ExecuteScalar(wStr, bWithTrans, ref wRet, hsh);

            //FOR DIFFERENT ID TYPE
            wStr = "SELECT TOP 1 * FROM IRDX8A WHERE EMPCODE=" + DB.GetParamSyntax() + "EMP_NO"
                + " AND [YEAR] = " + DB.GetParamSyntax() + "YEAR ";

            DataTable ir8aTable = new DataTable();

            DB.FillTable(wStr, bWithTrans, ref ir8aTable, hsh);

            // When OTHER_CPFEE is blank or not numeric, the NSPDAILY total is kept.
            if (ir8aTable != null && ir8aTable.Rows.Count > 0)
            {
                sIdType = ir8aTable.Rows[0]["ID_TYPE"] != null && !String.IsNullOrEmpty(ir8aTable.Rows[0]["ID_TYPE"].ToString()) ? ir8aTable.Rows[0]["ID_TYPE"].ToString().Trim() : "";
                if (sIdType == "T")
                    wRet = ir8aTable.Rows[0]["OTHER_CPFEE"] != null && !String.IsNullOrEmpty(ir8aTable.Rows[0]["OTHER_CPFEE"].ToString()) && lib.isNumeric(ir8aTable.Rows[0]["OTHER_CPFEE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(ir8aTable.Rows[0]["OTHER_CPFEE"].ToString()) : wRet;
            }

            if (sIdType != "T")
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Single quotes in EMP_NO are doubled so the DataTable filter expression stays
                    // valid. For example, O'NEIL becomes 'O''NEIL'.
                    DataRow[] drEmployee = dt.Select("EMP_NO='" + EMP_NO.Trim().Replace("'", "''") + "'");
                    if (drEmployee != null && (drEmployee.GetUpperBound(0) >= 0))
                    {
                        dbEmpeecpfvariance = drEmployee[0]["EMPEEVARIANCE"] != null && !String.IsNullOrEmpty(drEmployee[0]["EMPEEVARIANCE"].ToString()) && lib.isNumeric(drEmployee[0]["EMPEEVARIANCE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(drEmployee[0]["EMPEEVARIANCE"].ToString()) : 0;
                        dbEmpercpfvariance = drEmployee[0]["EMPERVARIANCE"] != null && !String.IsNullOrEmpty(drEmployee[0]["EMPERVARIANCE"].ToString()) && lib.isNumeric(drEmployee[0]["EMPERVARIANCE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(drEmployee[0]["EMPERVARIANCE"].ToString()) : 0;

                        // Only need to make additional calculations when there's a variance to add to volemp employee
                        if (dbEmpeecpfvariance != 0)
                        {
                            if (dbEmpeecpfvariance > 0)
                                wRet = Math.Abs(dbEmpeecpfvariance);
                        }
                    }
                }
            }

            return wRet;
        }

        /// <summary>
        /// Employer counterpart of RetrieveNVolEmpee. It uses the NSPRATE total, OTHER_CPFER for
        /// ID_TYPE "T", and a positive EMPERVARIANCE otherwise.
        /// </summary>
        public double RetrieveNVolEmper(bool bWithTrans, string EMP_NO, int YEAR, DataTable dt)
        {
            double wRet = 0;
            double dbEmpeecpfvariance = 0;
            double dbEmpercpfvariance = 0;
            string sIdType = string.Empty;

            Dictionary<string, object> hsh = new Dictionary<string, object>();
            hsh.Add("EMP_NO", EMP_NO);
            hsh.Add("PERIOD1", PERIOD1);
            hsh.Add("PERIOD2", PERIOD2);
            hsh.Add("YEAR", YEAR);

            string wStr = "SELECT ABS(COALESCE(SUM(" + Query.Decrypt("YTDEMPL.NSPRATE", EPayrollSession.IsEncrypt) + " ), 0)) AS VOLEMPER" +
             " FROM " +
             " YTDEMPL WHERE " + ((this.PERIODIN.ToString().Trim() != "") ? "YTDEMPL.PERIOD IN ('" + this.PERIODIN + "')" : "YTDEMPL.PERIOD >= " + DB.GetParamSyntax() + "PERIOD1 AND YTDEMPL.PERIOD <= " + DB.GetParamSyntax() + "PERIOD2") +
             " AND EMP_CODE = " + DB.GetParamSyntax() + "EMP_NO" +
             " GROUP BY YTDEMPL.EMP_CODE" +
             " ORDER BY YTDEMPL.EMP_CODE ";

            DB.ExecuteScalar(wStr, bWithTrans, ref wRet, hsh);

            //FOR DIFFERENT ID TYPE
              wStr = "SELECT TOP 1 * FROM IRDX8A WHERE EMPCODE=" + DB.GetParamSyntax() + "EMP_NO"
                + " AND [YEAR] = " + DB.GetParamSyntax() + "YEAR ";

            DataTable ir8aTable = new DataTable();

            DB.FillTable(wStr, bWithTrans, ref ir8aTable, hsh);

            if (ir8aTable != null && ir8aTable.Rows.Count > 0)
            {
                sIdType = ir8aTable.Rows[0]["ID_TYPE"] != null && !String.IsNullOrEmpty(ir8aTable.Rows[0]["ID_TYPE"].ToString()) ? ir8aTable.Rows[0]["ID_TYPE"].ToString().Trim() : "";
                if (sIdType == "T")
                    wRet = ir8aTable.Rows[0]["OTHER_CPFER"] != null && !String.IsNullOrEmpty(ir8aTable.Rows[0]["OTHER_CPFER"].ToString()) && lib.isNumeric(ir8aTable.Rows[0]["OTHER_CPFER"].ToString(), NumberStyles.Float) ? Convert.ToDouble(ir8aTable.Rows[0]["OTHER_CPFER"].ToString()) : wRet;
            }

            if (sIdType != "T")
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    DataRow[] drEmployee = dt.Select("EMP_NO='" + EMP_NO.Trim().Replace("'", "''") + "'");
                    if (drEmployee != null && (drEmployee.GetUpperBound(0) >= 0))
                    {
                        dbEmpeecpfvariance = drEmployee[0]["EMPEEVARIANCE"] != null && !String.IsNullOrEmpty(drEmployee[0]["EMPEEVARIANCE"].ToString()) && lib.isNumeric(drEmployee[0]["EMPEEVARIANCE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(drEmployee[0]["EMPEEVARIANCE"].ToString()) : 0;
                        dbEmpercpfvariance = drEmployee[0]["EMPERVARIANCE"] != null && !String.IsNullOrEmpty(drEmployee[0]["EMPERVARIANCE"].ToString()) && lib.isNumeric(drEmployee[0]["EMPERVARIANCE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(drEmployee[0]["EMPERVARIANCE"].ToString()) : 0;

                        // Only need to make additional calculations when there's a variance to add to volemp employer
                        if (dbEmpercpfvariance != 0)
                        {
                            if (dbEmpercpfvariance > 0)
                                wRet = Math.Abs(dbEmpercpfvariance);
                        }
                    }
                }
            }
            return wRet;
        }

        /// <summary>
        /// Writes voluntary EE into NSPDAILY and ER into NSPRATE on the lowest-ID YTDEMPL row of
        /// the employee and period. Any other rows of that period are left as they are.
        /// </summary>
        public void UpdateYtdEmp(bool bWithTrans,string EMP_NO, string PERIOD, Double VOLEE, Double VOLER)
        {
            Dictionary<string, object> hsh = new Dictionary<string, object>();
            hsh.Add("EMP_CODE", EMP_NO);
            hsh.Add("PERIOD", PERIOD);

            string string_tosave = "UPDATE YTDEMPL SET \r\n NSPDAILY=" + Query.Encrypt(VOLEE.ToString(), EPayrollSession.IsEncrypt) + ",\r\n NSPRATE=" + Query.Encrypt(VOLER.ToString(), EPayrollSession.IsEncrypt) +
                        "\r\n WHERE ID = (SELECT TOP 1 ID FROM YTDEMPL WHERE EMP_CODE=" + DB.GetParamSyntax() + "EMP_CODE\r\n AND PERIOD=" + DB.GetParamSyntax() + "PERIOD ORDER BY ID)";

            DB.ExecuteNonQuery(string_tosave, bWithTrans, hsh);
        }

        /// <summary>
        /// Sets NSPDAILY and NSPRATE to zero on every YTDEMPL row of the employee and period, not
        /// just the first.
        /// </summary>
        public void UpdateYtdEmp(bool bWithTrans, string EMP_NO, string PERIOD)
        {
            Dictionary<string, object> hsh = new Dictionary<string, object>();
            hsh.Add("EMP_CODE", EMP_NO);
            hsh.Add("PERIOD", PERIOD);

            string string_tosave = "UPDATE YTDEMPL SET \r\n NSPDAILY=" + Query.Encrypt("0", EPayrollSession.IsEncrypt) + ",\r\n NSPRATE=" + Query.Encrypt("0", EPayrollSession.IsEncrypt) +
                        "\r\n WHERE EMP_CODE=" + DB.GetParamSyntax() + "EMP_CODE\r\n AND PERIOD =" + DB.GetParamSyntax() + "PERIOD";

            DB.ExecuteNonQuery(string_tosave, bWithTrans, hsh);
        }

        ///<summary>
        /// returns sum of int sumOfCPFEE so that is include as part income for tax 
        ///</summary>
        public double Retrieve_SumOfCPFEE(bool bWithTrans, string EMP_NO, int YEAR)
        {
            // Totals the employee's CPFEMP transactions for the range, leaving out trial runs
            // (TRIAL_RUN 'T'). A failed query gives 0.
            double wRet = 0;

            string wStr = "SELECT COALESCE(SUM(COALESCE(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ",0)) , 0) SUMOFCPFEMPEE FROM P_HTRX"
                + " WHERE " + ((this.PERIODIN.ToString().Trim() != "") ? "P_HTRX.PERIOD IN ('" + this.PERIODIN + "')" : "P_HTRX.PERIOD >= " + DB.GetParamSyntax() + "PERIOD1 AND P_HTRX.PERIOD <= " + DB.GetParamSyntax() + "PERIOD2") + " AND P_HTRX.PAYCODE='CPFEMP' AND P_HTRX.EMPCODE=" + DB.GetParamSyntax() + "EMP_NO"
                + " AND TRIAL_RUN <> 'T' "
                + "GROUP BY P_HTRX.EMPCODE ORDER BY P_HTRX.EMPCODE ";
            
            Dictionary<string, object> hsh = new Dictionary<string, object>();
            hsh.Add("EMP_NO", EMP_NO);
            hsh.Add("YEAR", YEAR);
            hsh.Add("PERIOD1", PERIOD1);
            hsh.Add("PERIOD2", PERIOD2);
            try
            {
                DB.ExecuteScalar(wStr, bWithTrans,ref wRet, hsh);
            }
            catch
            {
                wRet = 0;
            }

            return wRet;
        }

        ///<summary>
        /// returns PAID WITH ALW_CODE CALLED 'O' and 'A'
        ///</summary>
        public double RetrieveNExtraCPF(bool bWithTrans,string EMP_NO, int YEAR)
        {
            // Sums allowance transactions whose ALLOWNCE row for YEAR has IS_ANL 'T' and IS_FUND
            // 'O' or 'A', leaving out the MOSQ, CDAC, EUCF and SINDA codes. The total is capped at
            // 22500 and then multiplied by prem/100.
            double ret = 0;
            double prem = 0;

            string wStr = "SELECT COALESCE(SUM(COALESCE(" + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + ", 0)), 0) NCPFWAGE"
                  + " FROM P_HTRX LEFT OUTER JOIN ALLOWNCE"
                  + " ON P_HTRX.PAYCODE=ALLOWNCE.ALLOW_CODE"
                  + " WHERE P_HTRX.TRANSTYPE='ALLOW' AND " + ((this.PERIODIN.ToString().Trim() != "") ? "P_HTRX.PERIOD IN ('" + this.PERIODIN + "')" : "P_HTRX.PERIOD BETWEEN " + DB.GetParamSyntax() + "PERIOD1 AND " + DB.GetParamSyntax() + "PERIOD2")
                  + " AND ALLOWNCE.[YEAR] = " + DB.GetParamSyntax() + "YEAR AND ALLOWNCE.IS_ANL='T' AND P_HTRX.EMPCODE = " + DB.GetParamSyntax() + "EMP_NO"
                  + " AND ALLOWNCE.IS_FUND IN ('O', 'A') AND P_HTRX.PAYCODE NOT IN ('MOSQ', 'CDAC', 'EUCF', 'SINDA') "
                  + " GROUP BY P_HTRX.EMPCODE ORDER BY P_HTRX.EMPCODE ";


            Dictionary<string, object> hsh = new Dictionary<string, object>();
            hsh.Add("EMP_NO", EMP_NO);
            hsh.Add("YEAR", YEAR);
            hsh.Add("PERIOD1", PERIOD1);
            hsh.Add("PERIOD2", PERIOD2);

            DB.ExecuteScalar(wStr, bWithTrans, ref ret, hsh);

            ret = ret > 22500 ? 22500 : ret;
            ret = ret * prem / 100;

            return ret;
        }

        /// <summary>
        /// Sums OVERSEA_CONT_EE from IRDX8A for the employee and year. Only EMP_NO and YEAR appear
        /// in the SQL.
        /// </summary>
        public double Retrieve_Oversea(bool bWithTrans,string EMP_NO, int YEAR)
        {
            double ret = 0;

            string wStr = "SELECT COALESCE(SUM(COALESCE(IRDX8A.OVERSEA_CONT_EE, 0)), 0) OVERSEA_CONT_EE FROM IRDX8A"
                + " WHERE IRDX8A.[YEAR] = " + DB.GetParamSyntax() + "YEAR AND IRDX8A.EMPCODE = " + DB.GetParamSyntax() + "EMP_NO"
                + " GROUP BY IRDX8A.EMPCODE ORDER BY IRDX8A.EMPCODE ";


            Dictionary<string, object> hsh = new Dictionary<string, object>();
            hsh.Add("EMP_NO", EMP_NO);
            hsh.Add("YEAR", YEAR);
            hsh.Add("PERIOD1", PERIOD1);
            hsh.Add("PERIOD2", PERIOD2);

            DB.ExecuteScalar(wStr, bWithTrans, ref ret, hsh);

            return ret;
        }

        // 273 - Re-calculate if it is necessary
        public void RetrieveRecalculateVariance(bool bWithTrans,
            DataTable YTDEMPL_TABLE, DataRow dr,string bCalVar)
        {
            // Repeats RunEngine1's period walk for one summary row and its YTD rows, but adds the
            // variance only for periods that are short or past the cap. NACCUCPF is not reset
            // here, so accumulation continues from its current value.
            EMPEEVARIANCE = 0;
            EMPERVARIANCE = 0;
            bool bIsChangedAge = true;

            double dbCPFAWWAGE = dr["CPFAWWAGE"] != null && !String.IsNullOrEmpty(dr["CPFAWWAGE"].ToString()) && lib.isNumeric(dr["CPFAWWAGE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dr["CPFAWWAGE"].ToString()) : 0;
            double dbCPFOWWAGE = dr["CPFOWWAGE"] != null && !String.IsNullOrEmpty(dr["CPFOWWAGE"].ToString()) && lib.isNumeric(dr["CPFOWWAGE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dr["CPFOWWAGE"].ToString()) : 0;
            double dbCPFMAX = dr["CPFMAX"] != null && !String.IsNullOrEmpty(dr["CPFMAX"].ToString()) && lib.isNumeric(dr["CPFMAX"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dr["CPFMAX"].ToString()) : 0;
            double dbPAID = dr["PAID"] != null && !String.IsNullOrEmpty(dr["PAID"].ToString()) && lib.isNumeric(dr["PAID"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dr["PAID"].ToString()) : 0;
            string sFUND_LEVY = dr["FUND_LEVY"] != null && !String.IsNullOrEmpty(dr["FUND_LEVY"].ToString()) ? dr["FUND_LEVY"].ToString().Trim() : "";
            double dbVARIANCE = dr["VARIANCE"] != null && !String.IsNullOrEmpty(dr["VARIANCE"].ToString()) && lib.isNumeric(dr["VARIANCE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dr["VARIANCE"].ToString()) : 0;
            double dbBONUS = dr["BONUS"] != null && !String.IsNullOrEmpty(dr["BONUS"].ToString()) && lib.isNumeric(dr["BONUS"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dr["BONUS"].ToString()) : 0;
            double dbCEMPLOYEECPF = dr["CEMPLOYEECPF"] != null && !String.IsNullOrEmpty(dr["CEMPLOYEECPF"].ToString()) && lib.isNumeric(dr["CEMPLOYEECPF"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dr["CEMPLOYEECPF"].ToString()) : 0;
            double dbCEMPLOYERCPF = dr["CEMPLOYERCPF"] != null && !String.IsNullOrEmpty(dr["CEMPLOYERCPF"].ToString()) && lib.isNumeric(dr["CEMPLOYERCPF"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dr["CEMPLOYERCPF"].ToString()) : 0;

            // Each row sets the age, CPF year and category before CheckCPFgroup runs in the
            // caller's bCalVar mode.
            for (int x = 0; x < YTDEMPL_TABLE.Rows.Count; x++)
            {
                DataRow dr2 = YTDEMPL_TABLE.Rows[x];
                string sYTD_Period = dr2["PERIOD"] != null && !String.IsNullOrEmpty(dr2["PERIOD"].ToString()) ? dr2["PERIOD"].ToString() : System.DateTime.Now.Year.ToString() + System.DateTime.Now.Month.ToString().PadLeft(2, '0');
                double dbBonus = dr["BONUS"] != null && !String.IsNullOrEmpty(dr["BONUS"].ToString()) && lib.isNumeric(dr["BONUS"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dr["BONUS"].ToString()) : 0;
                double dbYtdCPFAWWAGE = dr2["CPFAWWAGE"] != null && !String.IsNullOrEmpty(dr2["CPFAWWAGE"].ToString()) && lib.isNumeric(dr2["CPFAWWAGE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dr2["CPFAWWAGE"].ToString()) : 0;
                double dbYtdPaid = dr2["ACTUAL_AW_PAID"] != null && !String.IsNullOrEmpty(dr2["ACTUAL_AW_PAID"].ToString()) && lib.isNumeric(dr2["ACTUAL_AW_PAID"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dr2["ACTUAL_AW_PAID"].ToString()) : 0;
               
                CPFGROUP = 0;
                AGEOFEMPLOYEE = CalcAge(DOB, sYTD_Period);

                // Unlike RunEngine1, the bonus is assigned rather than added, so every row uses
                // the single summary BONUS.
                dbBONUS = dbBonus;

                if (dbVARIANCE > 0)
                {
                    NCPFWAGE = dbYtdCPFAWWAGE + dbBONUS - (dbYtdPaid + dbBONUS);

                    if (dbVARIANCE - (NACCUCPF + NCPFWAGE) < 0)
                        NCPFWAGE = dbVARIANCE - NACCUCPF;

                    NACCUCPF += NCPFWAGE;
                }
                else
                {
                    if (sYTD_Period.Substring(4, 2) == "12")
                        NCPFWAGE = dbYtdPaid + dbBONUS;
                    else
                        NCPFWAGE = dbYtdPaid + dbBONUS;

                    // The overshoot logic is the same as RunEngine1's. Example: dbCPFMAX 30000 and
                    // a first crossing at NACCUCPF 28000 with 4000 paid leaves NCPFWAGE 2000.
                    if (dbCPFMAX - (NACCUCPF + NCPFWAGE) < 0)
                    {
                        if (bIsChangedAge)
                        {
                            bIsChangedAge = false;
                            //if the next year has no cpf then cpf will be calcualted in the year before 
                            //so the NCPFWAGE for the last month in the year should be modyfied
                            NCPFWAGE = NACCUCPF + NCPFWAGE - dbCPFMAX;
                        }
                        else
                        {
                            if (sYTD_Period.Substring(4, 2) == "12")
                                NCPFWAGE = dbYtdPaid + dbBONUS;
                            else
                                NCPFWAGE = dbYtdPaid + dbBONUS;
                        }

                        NACCUCPF = NACCUCPF + dbYtdPaid + dbBONUS;
                    }
                    else
                    {
                        NACCUCPF += NCPFWAGE;
                        // Excess-path months still under dbCPFMAX add nothing to the variance and
                        // move on.
                        continue;
                    }
                }

                // Periods 200001 to 200003 use the 1999 rates and 200301 to 200309 use the 2002
                // rates. All other periods use YEAR, and this overwrites the CPFYEAR the entry
                // point set.
                if (Convert.ToInt32(sYTD_Period) >= Convert.ToInt32("200001") && Convert.ToInt32(sYTD_Period) <= Convert.ToInt32("200003"))
                {
                    //** 1999,2002 - 2003									
                    CPFYEAR = Convert.ToInt32("1999");
                }
                else if (Convert.ToInt32(sYTD_Period) >= Convert.ToInt32("200301") && Convert.ToInt32(sYTD_Period) <= Convert.ToInt32("200309"))
                {
                    //** 1999,2002 - 2003									
                    CPFYEAR = Convert.ToInt32("2002");
                }
                else
                {
                    CPFYEAR = Convert.ToInt32(YEAR);
                }

                if (sFUND_LEVY == "CLASS1" || sFUND_LEVY == "COW" || sFUND_LEVY == "CSM" || sFUND_LEVY == "NPE" || sFUND_LEVY == "PEN")
                {
                    if (sFUND_LEVY == "CLASS1")
                        CFUND = "S";
                    else
                        CFUND = sFUND_LEVY;

                    CheckCPFgroup(bWithTrans, CFUND, sYTD_Period, dr2, bCalVar);
                }
                else if (sFUND_LEVY == "PR_ER")
                {
                    PRYEAR = GetPRYear(PR_APPROVE_DATE, sYTD_Period);
                    if (PRYEAR <= 1) CFUND = "PR1_ER";
                    else if (PRYEAR > 1 && PRYEAR <= 2) CFUND = "PR2_ER";
                    else CFUND = "PR3";

                    CheckCPFgroup(bWithTrans, CFUND, sYTD_Period, dr2,bCalVar);
                }
                else if (sFUND_LEVY == "PR")
                {
                    CPFGROUP = 4; //This is a CPF condition which cannot be overwritten in CHECKCPFGRP

                    PRYEAR = GetPRYear(PR_APPROVE_DATE, sYTD_Period);
                    if (PRYEAR <= 1) CFUND = "PR1";
                    else if (PRYEAR > 1 && PRYEAR <= 2) CFUND = "PR2";
                    else CFUND = "PR3";

                    CheckCPFgroup(bWithTrans, CFUND, sYTD_Period, dr2,bCalVar);

                }

            }


            // As in RunEngine1, a difference of 1 to 3 is cleared. Otherwise a positive variance
            // turns both results negative.
            if (System.Math.Abs(dbVARIANCE) >= 1 && System.Math.Abs(dbVARIANCE) <= 3)
            {
                EMPEEVARIANCE = 0;
                EMPERVARIANCE = 0;
            }
            else
                if (dbVARIANCE > 0)
                {
                    EMPEEVARIANCE *= -1;
                    EMPERVARIANCE *= -1;
                }

        }

        ///<summary>
        /// only calculate ONLY ONCE A YEAR; WWTABLEIR8APARA
        /// correct the update as of 02/15/2014, 13343 - checked with CPF website and it only calculates respective month
        ///</summary>
        public DataTable Retrieve_BONUSP(bool bWithTrans, string EMP_NO, int YEAR)
        {
            // Applies the bonus CPF rules from the IR8APARA flags to one employee's rows in
            // CALCULATEMAIN_TABLE and returns the per-period bonus sums it read. It must run after
            // ADSQRYTBLREFPARA and WWTABLEIR8APARA are loaded, which RunEngine2 does before its
            // loop.
            DataTable ytdTable = new DataTable();
            DataTable ir8aTable = new DataTable();

            double wRet = 0;
            double bonus1999 = 0;
            double CPF_RETROPAY_EE = 0;
            double bonus1999_cpf = 0;
            double CPF_EXCEED_EE = 0;

            // For example, YEAR 2018 gives "2019", the bounds for the BONUS_PAID_1999 branch,
            // which compares periods from 201901 to 201912.
            string nextYear = Convert.ToString(YEAR + 1); //issue_iras

            string string_tocomputeX = "SELECT YTDEMPL.EMP_CODE, YTDEMPL.PERIOD, SUM(" + Query.Decrypt("YTDEMPL.BONUSP", EPayrollSession.IsEncrypt) + " ) BONUSP," +
                                 " SUM(" + Query.Decrypt("YTDEMPL.BONUSPEE", EPayrollSession.IsEncrypt) + ") BONUSPEE, SUM(" + Query.Decrypt("YTDEMPL.BONUSPER", EPayrollSession.IsEncrypt) + ") BONUSPER" +
                                 " FROM YTDEMPL WHERE YTDEMPL.PERIOD BETWEEN " + DB.GetParamSyntax() + "PERIOD1 AND " + DB.GetParamSyntax() + "PERIOD2 AND YTDEMPL.EMP_CODE = " + DB.GetParamSyntax() + "EMP_NO " +
                                 " GROUP BY YTDEMPL.EMP_CODE, YTDEMPL.PERIOD ORDER BY YTDEMPL.EMP_CODE, YTDEMPL.PERIOD ";

            Dictionary<string, object> hsh = new Dictionary<string, object>();
            hsh.Add("EMP_NO", EMP_NO);
            hsh.Add("YEAR", YEAR);
            hsh.Add("PERIOD1", PERIOD1);
            hsh.Add("PERIOD2", PERIOD2);

            DB.FillTable(string_tocomputeX, bWithTrans, ref ytdTable, hsh);


            double dbg = 0; //for dbg20090302170245
            double dbg2 = 0;
            string sPaid1997_1998, sInclude1, sBonusPaid1999;

            // Each period counts towards at most one bucket. It is a back-pay period when
            // PAID_1997_1998 is "T" and the period is not after BONUS_PERIOD, and a next-year
            // bonus period when BONUS_PAID_1999 is "T". Excess bonus CPF is gathered separately
            // whenever INCLUDE2 in the year-9999 row is "F".
            for (int i = 0; ytdTable != null && i < ytdTable.Rows.Count; i++)
            {
                dbg = ytdTable.Rows[i]["BONUSPER"] != null && !String.IsNullOrEmpty(ytdTable.Rows[i]["BONUSPER"].ToString()) ? Convert.ToDouble(ytdTable.Rows[i]["BONUSPER"].ToString()) : 0;
                dbg2 = ytdTable.Rows[i]["BONUSPEE"] != null && !String.IsNullOrEmpty(ytdTable.Rows[i]["BONUSPEE"].ToString()) ? Convert.ToDouble(ytdTable.Rows[i]["BONUSPEE"].ToString()) : 0;
                if (System.Math.Abs(dbg) != 0)
                {
                    if (ADSQRYTBLREFPARA != null && ADSQRYTBLREFPARA.Rows.Count > 0 &&
                            ADSQRYTBLREFPARA.Rows[0]["INCLUDE2"] != null && ADSQRYTBLREFPARA.Rows[0]["INCLUDE2"].ToString() == "F")
                        CPF_EXCEED_EE += System.Math.Abs(dbg);
                }

                //IN PAST BACKPAY ISSUE COMES UP, WOULD THEN MAKE PERSON PAY MORE CPF, SO WE IS 
                //HAVE TO TAKE IN CONSIDERATION.
                //IF INCLUDE1 = T THEN CPF REBATE
                //HENCE, EE & ER FOR BACKPAY IS STILL PRINTED ON IR8A

                //dbg20080423104630
                //start
                if (WWTABLEIR8APARA != null && WWTABLEIR8APARA.Rows.Count > 0 && 
                    WWTABLEIR8APARA.Rows[0]["PAID_1997_1998"].ToString().Trim() == "T" &&
                        !(Convert.ToInt32(ytdTable.Rows[i]["PERIOD"].ToString()) > Convert.ToInt32(WWTABLEIR8APARA.Rows[0]["BONUS_PERIOD"].ToString())))
                {
                    // A blank BONUSP counts as 0 here.
                    double dbg3 = 0;
                    if (ytdTable.Rows[i]["BONUSP"].ToString() != "")
                    {
                        dbg3 = Convert.ToDouble(ytdTable.Rows[i]["BONUSP"].ToString());
                    }
                    wRet += dbg3;
                    CPF_RETROPAY_EE += System.Math.Abs(dbg2);
                }
                //end

                else if (WWTABLEIR8APARA != null && WWTABLEIR8APARA.Rows.Count > 0 &&
                    WWTABLEIR8APARA.Rows[0]["BONUS_PAID_1999"].ToString() == "T" &&
                    Convert.ToDouble(ytdTable.Rows[i]["PERIOD"].ToString()) >=
                    Convert.ToDouble(nextYear + "01") &&
                    Convert.ToDouble(ytdTable.Rows[i]["PERIOD"].ToString()) <=
                    Convert.ToDouble(nextYear + "12"))
                {
                    bonus1999 += Convert.ToDouble(ytdTable.Rows[i]["BONUSP"].ToString());
                    bonus1999_cpf += System.Math.Abs(dbg2);
                }
            }

            // The amount is made positive and added to CPFEE on the employee's TYPE 'C' row.
            if (CPF_EXCEED_EE != 0)
            {
                UpdateBonusAndCPF("C", EMP_NO, 0, System.Math.Abs(CPF_EXCEED_EE * -1));
            }

            sPaid1997_1998 = WWTABLEIR8APARA != null && WWTABLEIR8APARA.Rows.Count > 0 && WWTABLEIR8APARA.Rows[0]["PAID_1997_1998"] != null &&
                !String.IsNullOrEmpty(WWTABLEIR8APARA.Rows[0]["PAID_1997_1998"].ToString()) ? WWTABLEIR8APARA.Rows[0]["PAID_1997_1998"].ToString() : "";
            sInclude1 = WWTABLEIR8APARA != null && WWTABLEIR8APARA.Rows.Count > 0 && WWTABLEIR8APARA.Rows[0]["INCLUDE1"] != null &&
                !String.IsNullOrEmpty(WWTABLEIR8APARA.Rows[0]["INCLUDE1"].ToString()) ? WWTABLEIR8APARA.Rows[0]["INCLUDE1"].ToString() : "";

            //For cpf rebate (ordinary wages)
            if (sPaid1997_1998 == "T")
            {
                string string_tocomputen = "SELECT * FROM IRDX8A WHERE EMPCODE = " + DB.GetParamSyntax() + "EMP_NO"
                  + " AND [YEAR] = " + DB.GetParamSyntax() + "YEAR ";
                DB.FillTable(string_tocomputen, bWithTrans, ref ir8aTable, hsh);

                // INCLUDE1 "F" drops the back-pay CPF. Otherwise an IRDX8A row's SUPP_EE replaces
                // the amount gathered from BONUSPEE.
                if (sInclude1 == "F")
                {
                    CPF_RETROPAY_EE = 0;
                }
                else
                    if (ir8aTable != null && ir8aTable.Rows.Count > 0)
                    {
                        double supp_ee = ir8aTable.Rows[0]["SUPP_EE"] != null && !String.IsNullOrEmpty(ir8aTable.Rows[0]["SUPP_EE"].ToString()) && lib.isNumeric(ir8aTable.Rows[0]["SUPP_EE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(ir8aTable.Rows[0]["SUPP_EE"].ToString()) : 0;
                        CPF_RETROPAY_EE = System.Math.Abs(supp_ee);
                    }

                // Together these move the back-pay CPF off the TYPE 'C' row and onto a TYPE 'L'
                // row. Example: with wRet 2000 and CPF 150, the L row gets BONUS 2000 and CPFEE
                // 150, and the C row's CPFEE falls by 150.
                if (wRet != 0) UpdateBonusAndCPF("L", EMP_NO, wRet, CPF_RETROPAY_EE);
                if (CPF_RETROPAY_EE != 0) UpdateBonusAndCPF("C", EMP_NO, 0, CPF_RETROPAY_EE * -1);
            }

            sBonusPaid1999 = WWTABLEIR8APARA != null && WWTABLEIR8APARA.Rows.Count > 0 && WWTABLEIR8APARA.Rows[0]["BONUS_PAID_1999"] != null &&
                !String.IsNullOrEmpty(WWTABLEIR8APARA.Rows[0]["BONUS_PAID_1999"].ToString()) ? WWTABLEIR8APARA.Rows[0]["BONUS_PAID_1999"].ToString() : "";

            //for benifit before 199
            if (sBonusPaid1999 == "T")
            {
                // A blank INCLUDE2 means the next-year bonus is added without its CPF.
                string sInclude2 = WWTABLEIR8APARA != null && WWTABLEIR8APARA.Rows.Count > 0 && WWTABLEIR8APARA.Rows[0]["INCLUDE2"] != null &&
                    !String.IsNullOrEmpty(WWTABLEIR8APARA.Rows[0]["INCLUDE2"].ToString()) ? WWTABLEIR8APARA.Rows[0]["INCLUDE2"].ToString() : "";

                if (sInclude2 == "")
                    bonus1999_cpf = 0;

                if (bonus1999 != 0)
                    UpdateBonusAndCPF("C", EMP_NO, bonus1999, bonus1999_cpf);
            }


            return ytdTable;
        }

        ///<summary>
        /// Update Bonus And Cpf
        ///</summary>
        ///<param name="S">C - Added in s25/; L - Added in s19</param>
        ///<param name="EMP_NO">Employee No</param>
        ///<param name="CV2">Current Variable Value</param>
        ///<param name="CV3">Current Variable Value</param>
        private void UpdateBonusAndCPF(string S, string EMP_NO, Double CV2, Double CV3)
        {
            // Adds CV2 to BONUS and CV3 to CPFEE on the row matching EMP_NO and type S, comparing
            // both trimmed and in upper case. When no row matches it appends one that holds only
            // those four columns.
            DataTable dt = this.CALCULATEMAIN_TABLE;
            bool bIsExisting = false;
            int intSelectedIndex = -1;
            Double dbBonus, dbCpfee;

            EMP_NO = !string.IsNullOrEmpty(EMP_NO) ? EMP_NO.ToUpper().Trim() : "";
            S = !string.IsNullOrEmpty(S) ? S.ToUpper().Trim() : "";

            // Scans every row, so if there are duplicates the last match is the one updated.
            for (int i = 0; dt != null && i < dt.Rows.Count; i++)
            {
                string bEmployee = dt.Rows[i]["EMP_NO"] != null && !String.IsNullOrEmpty(dt.Rows[i]["EMP_NO"].ToString()) ? dt.Rows[i]["EMP_NO"].ToString().Trim() : "";
                string bType = dt.Rows[i]["TYPE"] != null && !String.IsNullOrEmpty(dt.Rows[i]["TYPE"].ToString())? dt.Rows[i]["TYPE"].ToString().Trim() : "";

                if (bEmployee.ToUpper() == EMP_NO && S == bType)
                {
                    bIsExisting = true;
                    intSelectedIndex = i;
                }
            }

            // Example: a row with BONUS "0" and CPFEE "0" that receives CV2 1200 ends with BONUS
            // 1200. Blank or non-numeric values count as 0.
            if (bIsExisting)
            {
                dbBonus = dt.Rows[intSelectedIndex]["BONUS"] != null && !String.IsNullOrEmpty(dt.Rows[intSelectedIndex]["BONUS"].ToString()) && lib.isNumeric(dt.Rows[intSelectedIndex]["BONUS"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dt.Rows[intSelectedIndex]["BONUS"].ToString()) : 0;
                dbCpfee = dt.Rows[intSelectedIndex]["CPFEE"] != null && !String.IsNullOrEmpty(dt.Rows[intSelectedIndex]["CPFEE"].ToString()) && lib.isNumeric(dt.Rows[intSelectedIndex]["CPFEE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dt.Rows[intSelectedIndex]["CPFEE"].ToString()) : 0;
                
                dt.Rows[intSelectedIndex]["BONUS"] = dbBonus + CV2;
                dt.Rows[intSelectedIndex]["CPFEE"] = dbCpfee + CV3;
            }
            else
            {
                // The other columns of the new row stay DBNull, which the readers' empty-string
                // guards turn into 0.
                dbBonus = 0;
                dbCpfee = 0;
                DataRow row = dt.NewRow();
                row["EMP_NO"] = EMP_NO;
                row["TYPE"] = S;
                row["BONUS"] = dbBonus + CV2;
                row["CPFEE"] = dbCpfee + CV3;

                dt.Rows.Add(row);
            }

            dt.AcceptChanges();
        }

        #endregion

        //214.28

        #region RunReComputeVoluntary
        /// <summary>
        /// Run Recompute voluntary
        /// </summary>
        public DataTable RunReComputeVoluntary(bool bWithTrans, String IsClearVol , String sCountry,
            String sListEmployees, String sIR8A_Adj_EmpList, String sYear,
            String sAllQuery, String sCycle, Boolean bIsIR21)
        {
            // The year mapping is the same as the item overload of GenerateIRAS. For example, 2020
            // gives 2021 and 2013 gives 2014.
            this.CPFYEAR = !String.IsNullOrEmpty(sYear) ? Convert.ToInt32(sYear) : System.DateTime.Now.Year;
            if (int.Parse(sYear) >= int.Parse("2014") && int.Parse(sYear) <= int.Parse("2014"))
                CPFYEAR = 2015;
            if (int.Parse(sYear) >= int.Parse("2012") && int.Parse(sYear) <= int.Parse("2013"))
                CPFYEAR = 2014;
            else if (int.Parse(sYear) >= int.Parse("2011") && int.Parse(sYear) <= int.Parse("2011"))
                CPFYEAR = 2013;
            else if (int.Parse(sYear) >= int.Parse("2012") && int.Parse(sYear) <= int.Parse("2012"))
                CPFYEAR = 2013;
            else if (int.Parse(sYear) >= int.Parse("2015"))
                CPFYEAR = Convert.ToInt16(CPFYEAR) + 1;
            else if (int.Parse(sYear) >= int.Parse("2011") && int.Parse(sYear) <= int.Parse("2011"))
                CPFYEAR += 1;

            this.CURRENTCYCLE = !String.IsNullOrEmpty(sCycle) ? sCycle : "E";
            NYEAR = !String.IsNullOrEmpty(sYear) ? Convert.ToInt32(sYear) : System.DateTime.Now.Year;

            this.LIST_OF_EMPLOYEES = "'" + EscapeSqlList(sListEmployees) + "'";
            this.IS_IR21 = bIsIR21;
            this.COUNTRY = sCountry;

            this.CALCULATEMAIN_TABLE = new DataTable();
            this.CALCULATEMAIN_TABLE_DETAIL = new DataTable();

            YEAR = sYear;
            // Always the full calendar year of sYear.
            PERIOD1 = sYear + "01";
            PERIOD2 = sYear + "12";
        
             if (String.IsNullOrEmpty(sAllQuery))
            {
                this._EMPLOYEE_FILTER = " AND EMPLOYEE.EMP_NO IN (" + LIST_OF_EMPLOYEES + ") AND EMPLOYEE.EMP_NO NOT IN('" + EscapeSqlList(sIR8A_Adj_EmpList) + "')";
            }
             else
             {
                 this._EMPLOYEE_FILTER = sAllQuery;
             }

             lib = new Library();

             try
             {
                 OpenDB(bWithTrans);
                 
                 // With IsClearVol "T" it clears the voluntary columns. Otherwise it rebuilds them
                 // from the difference between recorded and computed CPF. Both go through the
                 // transaction when bWithTrans is set.
                 RecalculateVol(bWithTrans, IsClearVol);
                  
                 if (bWithTrans) Commit();
                 CloseDB();
             }
             catch (Exception e)
             {
                 if (bWithTrans) Rollback();
                 CloseDB();
                 throw new Exception("", e);
             }

             return CALCULATEMAIN_TABLE;
        }

        /// <summary>
        /// Builds a per-employee, per-period wage and CPF report and overlays the EMPVOL voluntary
        /// rates on it. sPeriod "D" covers the whole year. Any other value is used as a single
        /// YYYYMM period, and YEAR is left unchanged in that case.
        /// </summary>
        public DataTable GetVoluntaryReport(bool bWithTrans, string sHeading, string sPeriod, String sCountry,
            String sListEmployees, String sIR8A_Adj_EmpList, String sYear,
            String sAllQuery, String sCycle, Boolean bIsIR21)
        {
            this.CURRENTCYCLE = !String.IsNullOrEmpty(sCycle) ? sCycle : "E";
            NYEAR = !String.IsNullOrEmpty(sYear) ? Convert.ToInt32(sYear) : System.DateTime.Now.Year;

            this.LIST_OF_EMPLOYEES = "'" + EscapeSqlList(sListEmployees) + "'";
            this.IS_IR21 = bIsIR21;
            this.COUNTRY = sCountry;

            this.CALCULATEMAIN_TABLE = new DataTable();
            this.CALCULATEMAIN_TABLE_DETAIL = new DataTable();

            DataTable empvolTable = new DataTable();

            if (sPeriod == "D")
            {
                YEAR = sYear;
                PERIOD1 = sYear + "01";
                PERIOD2 = sYear + "12";
            }
            else
            {
                PERIOD1 = sPeriod;
                PERIOD2 = sPeriod;
            }

            if (String.IsNullOrEmpty(sAllQuery))
            {
                this._EMPLOYEE_FILTER = " AND EMPLOYEE.EMP_NO IN (" + LIST_OF_EMPLOYEES + ") AND EMPLOYEE.EMP_NO NOT IN('" + EscapeSqlList(sIR8A_Adj_EmpList) + "')";
            }
            else
            {
                this._EMPLOYEE_FILTER = sAllQuery;
            }

            lib = new Library();

            try
            {
                // Opens without a transaction whatever bWithTrans says, so the Rollback in the
                // catch has no transaction to act on.
                OpenDB();
                DataTable dt = new DataTable();

                // An empty heading lists every matching employee. Otherwise only employees with a
                // non-zero NSPDAILY plus NSPRATE total in the range are included.
                if (String.IsNullOrEmpty(sHeading))
                {
                    YTDEMPL_TABLE = this.GetYTDDataForVolReport(bWithTrans, _EMPLOYEE_FILTER);
                }
                else
                {
                    YTDEMPL_TABLE = this.GetYTDDataForVolReportWithHeading(bWithTrans, _EMPLOYEE_FILTER);
                }

                if (YTDEMPL_TABLE != null && YTDEMPL_TABLE.Rows.Count > 0)
                {
                    Dictionary<string, object> hsh = new Dictionary<string, object>();
                    hsh.Add("PERIOD1", PERIOD1 ?? "");
                    hsh.Add("PERIOD2", PERIOD2 ?? "");

                    // Loads EMPVOL rows for the listed employees over the same range, with EMP_NO
                    // right-trimmed so it matches the trimmed report keys.
                    string sqlSTR = "SELECT RTRIM(EMP_NO)EMP_NO,PERIOD,EE_VOL,ER_VOL FROM EMPVOL WHERE EMP_NO IN (" + LIST_OF_EMPLOYEES + ") AND PERIOD BETWEEN " + DB.GetParamSyntax() + "PERIOD1 AND " + DB.GetParamSyntax() + "PERIOD2";

                    if (DB.FillTable(sqlSTR, bWithTrans, ref empvolTable, hsh))
                    {

                        if (empvolTable != null && empvolTable.Rows.Count > 0)
                        {
                            foreach (DataRow dr in YTDEMPL_TABLE.Rows)
                            {

                                DataRow[] foundRows;
                                // Matches on EMP_NO and PERIOD. The first EMPVOL row found
                                // replaces the report's EE_VOLNTRY_FUND and ER_VOLNTRY_FUND.
                                foundRows = empvolTable.Select("EMP_NO = '" + dr["EMP_NO"].ToString().Trim().Replace("'", "''") + "' AND PERIOD = '" + dr["PERIOD"].ToString().Trim() + "'");
                                if (foundRows != null && foundRows.Count() > 0)
                                {
                                    dr["EE_VOLNTRY_FUND"] = foundRows[0]["EE_VOL"];
                                    dr["ER_VOLNTRY_FUND"] = foundRows[0]["ER_VOL"];
                                }
                            }
                        }
                    }

                    YTDEMPL_TABLE.AcceptChanges();
                }

                // The table name "dt_vol" is set even when the table is empty.
                YTDEMPL_TABLE.TableName = "dt_vol";
                
                CloseDB();
            }
            catch (Exception e)
            {
                if (bWithTrans) Rollback();
                CloseDB();
                throw new Exception("", e);
            }

            return YTDEMPL_TABLE;
        }

        /// <summary>
        /// The second argument is the employee filter fragment, appended after the PERIOD range, so
        /// it has to start with " AND". The EMP_NO parameter is passed but does not appear in the
        /// SQL.
        /// </summary>
        private DataTable GetYTDDataForVolReport(bool bWithTrans, string _LIST_OF_EMPLOYEES)
        {
            DataTable dt = new DataTable();

            Dictionary<string, object> hsh = new Dictionary<string, object>();
            hsh.Add("EMP_NO", EMP_NO);
            hsh.Add("PERIOD1", PERIOD1);
            hsh.Add("PERIOD2", PERIOD2);

            string wStr = "SELECT EMP_NO, EMP_NAME,FUND_LEVY, ISNULL(EE_VOLNTRY_FUND, 0) EE_VOLNTRY_FUND, ISNULL(ER_VOLNTRY_FUND, 0) ER_VOLNTRY_FUND, PERIOD, \r\n" +
                " SUM(" + Query.Decrypt("CPFOWWAGE", EPayrollSession.IsEncrypt) + ")CPFOWWAGE,\r\n" +
                " SUM(" + Query.Decrypt("CPFAWWAGE", EPayrollSession.IsEncrypt) + ")CPFAWWAGE,\r\n" +
                " SUM(" + Query.Decrypt("ACTUAL_AW_PAID", EPayrollSession.IsEncrypt) + ")ACTUAL_AW_PAID,\r\n" +
                " SUM(" + Query.Decrypt("EMPLOYEECPF", EPayrollSession.IsEncrypt) + ")EMPLOYEECPF,\r\n" +
                " SUM(" + Query.Decrypt("EMPLOYERCPF", EPayrollSession.IsEncrypt) + ")EMPLOYERCPF,\r\n" +
                " SUM(" + Query.Decrypt("NSPDAILY", EPayrollSession.IsEncrypt) + ")VOLEE,\r\n" +
                " SUM(" + Query.Decrypt("NSPRATE", EPayrollSession.IsEncrypt) + ")VOLER, \r\n" +
                " SUM(" + Query.Decrypt("NSPDAILY", EPayrollSession.IsEncrypt) + "+" + Query.Decrypt("NSPRATE", EPayrollSession.IsEncrypt) + ")VOLTOTAL \r\n" +
                " FROM EMPLOYEE LEFT JOIN YTDEMPL ON EMPLOYEE.EMP_NO = YTDEMPL.EMP_CODE \r\n" +
                " WHERE \r\n"+
                " PERIOD BETWEEN " + DB.GetParamSyntax() + "PERIOD1 AND " + DB.GetParamSyntax() + "PERIOD2 " + _LIST_OF_EMPLOYEES + "\r\n" +
                " GROUP BY EMP_NO, EMP_NAME, FUND_LEVY, PERIOD, EE_VOLNTRY_FUND, ER_VOLNTRY_FUND";

            try
            {
                DB.FillTable(wStr, bWithTrans, ref dt, hsh);
            }
            catch (Exception e)
            {
                throw new Exception("Table open error: YTDEMPL.", e);
            }

            return dt;
        }

        /// <summary>
        /// Same report as GetYTDDataForVolReport, joined to each employee's NSPDAILY plus NSPRATE
        /// total so that employees whose total is 0 are left out.
        /// </summary>
        private DataTable GetYTDDataForVolReportWithHeading(bool bWithTrans, string _LIST_OF_EMPLOYEES)
        {
            DataTable dt = new DataTable();

            Dictionary<string, object> hsh = new Dictionary<string, object>();
            hsh.Add("EMP_NO", EMP_NO);
            hsh.Add("PERIOD1", PERIOD1);
            hsh.Add("PERIOD2", PERIOD2);

            string wStr = "SELECT EMP_NO, EMP_NAME,FUND_LEVY, ISNULL(EE_VOLNTRY_FUND, 0) EE_VOLNTRY_FUND, ISNULL(ER_VOLNTRY_FUND, 0) ER_VOLNTRY_FUND, PERIOD, \r\n" +
                " SUM(" + Query.Decrypt("CPFOWWAGE", EPayrollSession.IsEncrypt) + ")CPFOWWAGE,\r\n" +
                " SUM(" + Query.Decrypt("CPFAWWAGE", EPayrollSession.IsEncrypt) + ")CPFAWWAGE,\r\n" +
                " SUM(" + Query.Decrypt("ACTUAL_AW_PAID", EPayrollSession.IsEncrypt) + ")ACTUAL_AW_PAID,\r\n" +
                " SUM(" + Query.Decrypt("EMPLOYEECPF", EPayrollSession.IsEncrypt) + ")EMPLOYEECPF,\r\n" +
                " SUM(" + Query.Decrypt("EMPLOYERCPF", EPayrollSession.IsEncrypt) + ")EMPLOYERCPF,\r\n" +
                " SUM(" + Query.Decrypt("NSPDAILY", EPayrollSession.IsEncrypt) + ")VOLEE,\r\n" +
                " SUM(" + Query.Decrypt("NSPRATE", EPayrollSession.IsEncrypt) + ")VOLER, \r\n" +
                " SUM(" + Query.Decrypt("NSPDAILY", EPayrollSession.IsEncrypt) + "+" + Query.Decrypt("NSPRATE", EPayrollSession.IsEncrypt) + ")VOLTOTAL \r\n" +
                " FROM EMPLOYEE LEFT JOIN YTDEMPL ON EMPLOYEE.EMP_NO = YTDEMPL.EMP_CODE \r\n" +
                " LEFT JOIN \r\n" +
                " ( \r\n"+
                " SELECT EMP_CODE, SUM(" + Query.Decrypt("NSPDAILY", EPayrollSession.IsEncrypt) + "+" + Query.Decrypt("NSPRATE", EPayrollSession.IsEncrypt) + ") VTOTAL FROM YTDEMPL WHERE PERIOD BETWEEN " + DB.GetParamSyntax() + "PERIOD1 AND " + DB.GetParamSyntax() + "PERIOD2 \r\n" +
                " GROUP BY EMP_CODE \r\n" +
                " ) AS TBL ON EMPLOYEE.EMP_NO = TBL.EMP_CODE \r\n" +
                " WHERE \r\n"+
                " PERIOD BETWEEN " + DB.GetParamSyntax() + "PERIOD1 AND " + DB.GetParamSyntax() + "PERIOD2 " + _LIST_OF_EMPLOYEES + "\r\n"+
                " AND TBL.VTOTAL <> 0 \r\n" +
                " GROUP BY EMP_NO, EMP_NAME, FUND_LEVY, PERIOD, EE_VOLNTRY_FUND, ER_VOLNTRY_FUND";



            try
            {
                DB.FillTable(wStr, bWithTrans, ref dt, hsh);
            }
            catch (Exception e)
            {
                throw new Exception("Table open error: YTDEMPL.", e);
            }

            return dt;
        }


        /// <summary>
        /// Copies voluntary CPF from payroll transactions straight into YTDEMPL instead of
        /// recomputing it. With IsClearVol "T" it zeroes NSPDAILY and NSPRATE for the listed
        /// employees over the whole year instead.
        /// </summary>
        public void RunReComputeVoluntaryNew(bool bWithTrans, string IsClearVol, String sCountry,
                String sListEmployees, String sIR8A_Adj_EmpList, String sYear,
                String sAllQuery, String sCycle, Boolean bIsIR21)
        {
            this.CURRENTCYCLE = !String.IsNullOrEmpty(sCycle) ? sCycle : "E";
            NYEAR = !String.IsNullOrEmpty(sYear) ? Convert.ToInt32(sYear) : System.DateTime.Now.Year;

            this.LIST_OF_EMPLOYEES = "'" + EscapeSqlList(sListEmployees) + "'";
            this.IS_IR21 = bIsIR21;
            this.COUNTRY = sCountry;

            YEAR = sYear;
            PERIOD1 = sYear + "01";
            PERIOD2 = sYear + "12";

            if (String.IsNullOrEmpty(sAllQuery))
            {
                this._EMPLOYEE_FILTER = " AND EMPLOYEE.EMP_NO IN (" + LIST_OF_EMPLOYEES + ") AND EMPLOYEE.EMP_NO NOT IN('" + EscapeSqlList(sIR8A_Adj_EmpList) + "')";
            }
            else
            {
                this._EMPLOYEE_FILTER = sAllQuery;
            }                        

            try
            {
                OpenDB(bWithTrans);

                bool rslt = false;

                DataTable dataTable = new DataTable();
                Dictionary<string, object> hsh = new Dictionary<string, object>();
                hsh.Add("PERIOD1", PERIOD1);
                hsh.Add("PERIOD2", PERIOD2);
                hsh.Add("YEAR", YEAR);

                if (IsClearVol == "T")
                {
                    string wStr ="UPDATE YTDEMPL SET \r\n"+
                                " NSPDAILY= " + Query.Encrypt("0", EPayrollSession.IsEncrypt) + ",\r\n" +
                                " NSPRATE= " + Query.Encrypt("0", EPayrollSession.IsEncrypt) + "\r\n" +
                                " WHERE EMP_CODE IN (" + LIST_OF_EMPLOYEES + ") \r\n"+
                                " AND PERIOD BETWEEN " + DB.GetParamSyntax() + "PERIOD1 AND " + DB.GetParamSyntax() + "PERIOD2";

                    DB.ExecuteNonQuery(wStr, bWithTrans, hsh);
                }
                else
                {
                    // Sums VOLCPF transactions by employee, period and cycle, leaving out trial
                    // runs and groups where both sums are 0. ABS makes the amounts written back
                    // positive.
                    string sqlStr = "SELECT EMPCODE, PERIOD, CYCLE, ABS(COALESCE(SUM(" + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + "), 0)) AS VOLEMPEE, " +
                        " ABS(COALESCE(SUM(" + Query.Decrypt("P_HTRX.AMT_ER", EPayrollSession.IsEncrypt) + "), 0)) AS VOLEMPER" +
                        " FROM " +
                        " P_HTRX WHERE P_HTRX.PERIOD >= " + DB.GetParamSyntax() + "PERIOD1 " +
                        " AND P_HTRX.PERIOD <= " + DB.GetParamSyntax() + "PERIOD2" +
                        " AND EMPCODE IN (" + LIST_OF_EMPLOYEES + ")" +
                        " AND PAYCODE = 'VOLCPF' AND TRIAL_RUN <> 'T' " +
                        " GROUP BY P_HTRX.EMPCODE,P_HTRX.PERIOD,P_HTRX.CYCLE" +
                        " HAVING (SUM(" + Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + ") <> 0 OR SUM(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ") <> 0)" +
                        " ORDER BY P_HTRX.EMPCODE ";
                    rslt = DB.FillTable(sqlStr, bWithTrans, ref dataTable, hsh);

                    double dbvolemp_ee = 0;
                    double dbvolemp_er = 0;
                    string sPeriod = string.Empty;
                    string sEmpCode = string.Empty;
                    string sCycle_YTD = string.Empty;

                    if (dataTable != null && dataTable.Rows.Count > 0)
                    {
                        for (int i = 0; i < dataTable.Rows.Count; i++)
                        {
                            // A fresh dictionary per row, so only the three keys this UPDATE uses
                            // are sent.
                            hsh = new Dictionary<string, object>();
                            dbvolemp_ee = Convert.ToDouble(dataTable.Rows[i]["VOLEMPEE"]);
                            dbvolemp_er = Convert.ToDouble(dataTable.Rows[i]["VOLEMPER"]);
                            sEmpCode = dataTable.Rows[i]["EMPCODE"].ToString();
                            sPeriod = dataTable.Rows[i]["PERIOD"].ToString();
                            sCycle_YTD = dataTable.Rows[i]["CYCLE"].ToString();
                            hsh.Add("EMP_CODE", sEmpCode);
                            hsh.Add("PERIOD", sPeriod);
                            hsh.Add("CYCLE", sCycle_YTD);

                            // Updates every YTDEMPL row for that employee, period and cycle.
                            // Periods or cycles without VOLCPF transactions keep their current
                            // values.
                            string string_tosave = "UPDATE YTDEMPL SET \r\n NSPDAILY=" + Query.Encrypt(dbvolemp_ee.ToString(), EPayrollSession.IsEncrypt) + ",\r\n NSPRATE=" + Query.Encrypt(dbvolemp_er.ToString(), EPayrollSession.IsEncrypt) +
                            "\r\n WHERE EMP_CODE=" + DB.GetParamSyntax() + "EMP_CODE\r\n AND PERIOD=" + DB.GetParamSyntax() + "PERIOD\r\n AND CYCLE=" + DB.GetParamSyntax() + "CYCLE";

                            DB.ExecuteNonQuery(string_tosave, bWithTrans, hsh);
                        }
                    }
                }

                if (bWithTrans) Commit();
                CloseDB();
            }
            catch (Exception e)
            {
                if (bWithTrans) Rollback();
                CloseDB();
                throw new Exception("", e);
            }
        }

        /// <summary>
        /// For each employee it compares each period's recorded CPF with the amounts CheckCPFgroup
        /// computes. The surplus becomes the voluntary EE and ER figures, which are written to
        /// YTDEMPL and summed into VOLEMPEE and VOLEMPER. With IsClearVol "T" it zeroes those
        /// columns period by period instead.
        /// </summary>
        protected void RecalculateVol(bool bWithTrans, string IsClearVol)
        {
            //change added for b12164 12133
            CALCULATEMAIN_TABLE = GetCalculateMain(bWithTrans, PERIOD1, PERIOD2, _EMPLOYEE_FILTER, 'C');

            for (int i = 0; CALCULATEMAIN_TABLE != null && i < CALCULATEMAIN_TABLE.Rows.Count; i++)
            {
                DataRow dr = CALCULATEMAIN_TABLE.Rows[i];

                //PER EMPLOYEE SET PARAMATERS
                #region "Declaration"
                EMP_NO = dr["EMP_NO"] != null && !String.IsNullOrEmpty(dr["EMP_NO"].ToString()) ? dr["EMP_NO"].ToString().Trim() : "";
                TERMINATION_DATE = dr["TERMINATION_DATE"] != null && !String.IsNullOrEmpty(dr["TERMINATION_DATE"].ToString()) ? Convert.ToDateTime(dr["TERMINATION_DATE"].ToString()) : Convert.ToDateTime("01/01/1900");
                LAST_PAYMENT_DATE = dr["LAST_PAYMENT_DATE"] != null && !String.IsNullOrEmpty(dr["LAST_PAYMENT_DATE"].ToString()) ? Convert.ToDateTime(dr["LAST_PAYMENT_DATE"].ToString()) : Convert.ToDateTime("01/01/1900");
                PR_APPROVE_DATE = dr["PR_APPROVE_DATE"] != null && !String.IsNullOrEmpty(dr["PR_APPROVE_DATE"].ToString()) ? Convert.ToDateTime(dr["PR_APPROVE_DATE"].ToString()) : Convert.ToDateTime("01/01/1900");
                DOB = dr["DOB"] != null && !String.IsNullOrEmpty(dr["DOB"].ToString()) ? Convert.ToDateTime(dr["DOB"].ToString()) : Convert.ToDateTime("01/01/1900");

                EMPEEVARIANCE = dr["EMPEEVARIANCE"] != null && !String.IsNullOrEmpty(dr["EMPEEVARIANCE"].ToString()) && lib.isNumeric(dr["EMPEEVARIANCE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dr["EMPEEVARIANCE"].ToString()) : 0;
                EMPERVARIANCE = dr["EMPERVARIANCE"] != null && !String.IsNullOrEmpty(dr["EMPERVARIANCE"].ToString()) && lib.isNumeric(dr["EMPERVARIANCE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dr["EMPERVARIANCE"].ToString()) : 0;
                //END
                string sFUND_LEVY = dr["FUND_LEVY"] != null && !String.IsNullOrEmpty(dr["FUND_LEVY"].ToString()) ? dr["FUND_LEVY"].ToString().Trim() : "";
                               
                EMPLOYEECPFPAY = 0;
                EMPLOYERCPFPAY = 0;
                EMPERVARIANCE = 0;
                EMPER_PERCENTAGE = 0;
                EMPEE_PERCENTAGE = 0;                
                // Reset per employee, but EMPLOYEECPFPAY and EMPLOYERCPFPAY are also compared
                // below, so the order of these resets matters.
                NACCUCPF = 0;
                #endregion

                //change added for b12164 12133
                YTDEMPL_TABLE = this.GetYTDEMPLEmployeeGroupByPeriod(bWithTrans);

                string sYTD_Period = string.Empty;
                double dbEmployeeCPF = 0;
                double dbEmployerCPF = 0;
                double dbCPFOWWAGE = 0;
                double dbCPFAWWAGE = 0;
                double dbPaid = 0;
                double dbVolEE = 0;
                double dbVolER = 0;
                double dbSumOfEmperCPF = 0;
                double dbSumOfEmpeeCPF = 0;

                // Rows are one per period, in the order the GROUP BY query returns them. The
                // employee is the one just stored in EMP_NO.
                for (int x = 0; x < YTDEMPL_TABLE.Rows.Count; x ++)
                {
                    DataRow dr2 = YTDEMPL_TABLE.Rows[x];
                    sYTD_Period = dr2["PERIOD"] != null && !String.IsNullOrEmpty(dr2["PERIOD"].ToString()) ? dr2["PERIOD"].ToString() : System.DateTime.Now.Year.ToString() + System.DateTime.Now.Month.ToString().PadLeft(2, '0');
                   
                    dbEmployeeCPF = dr2["EMPLOYEECPF"] != null && !String.IsNullOrEmpty(dr2["EMPLOYEECPF"].ToString()) && lib.isNumeric(dr2["EMPLOYEECPF"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dr2["EMPLOYEECPF"].ToString()) : 0;
                    dbEmployerCPF = dr2["EMPLOYERCPF"] != null && !String.IsNullOrEmpty(dr2["EMPLOYERCPF"].ToString()) && lib.isNumeric(dr2["EMPLOYERCPF"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dr2["EMPLOYERCPF"].ToString()) : 0;
                    dbCPFOWWAGE = dr2["CPFOWWAGE"] != null && !String.IsNullOrEmpty(dr2["CPFOWWAGE"].ToString()) && lib.isNumeric(dr2["CPFOWWAGE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dr2["CPFOWWAGE"].ToString()) : 0;
                    dbCPFAWWAGE = dr2["CPFAWWAGE"] != null && !String.IsNullOrEmpty(dr2["CPFAWWAGE"].ToString()) && lib.isNumeric(dr2["CPFAWWAGE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dr2["CPFAWWAGE"].ToString()) : 0;
                    dbPaid = dr2["ACTUAL_AW_PAID"] != null && !String.IsNullOrEmpty(dr2["ACTUAL_AW_PAID"].ToString()) && lib.isNumeric(dr2["ACTUAL_AW_PAID"].ToString(), NumberStyles.Float) ? Convert.ToDouble(dr2["ACTUAL_AW_PAID"].ToString()) : 0;
                   
                    if (IsClearVol == "T")
                    {
                        UpdateYtdEmp(bWithTrans, EMP_NO, sYTD_Period);
                    }
                    else
                    {
                        dbVolEE = 0;
                        dbVolER = 0;
                        // The wage base is AW plus OW with no OWLIMIT cap, because "var" mode does
                        // not rebuild NCPFWAGE.
                        NCPFWAGE = dbCPFAWWAGE + dbCPFOWWAGE;

                        // Periods with no wages are skipped and their YTDEMPL voluntary values
                        // stay as they are.
                        if (NCPFWAGE == 0) continue;
                        AGEOFEMPLOYEE = CalcAge(DOB, sYTD_Period);
                        if (sFUND_LEVY == "CLASS1" || sFUND_LEVY == "COW" || sFUND_LEVY == "CSM" || sFUND_LEVY == "NPE" || sFUND_LEVY == "PEN")
                        {
                            if (sFUND_LEVY == "CLASS1")
                                CFUND = "S";
                            else
                                CFUND = sFUND_LEVY;
                            // "var" mode also adds the computed amounts to EMPEEVARIANCE and
                            // EMPERVARIANCE, but only the pay fields are used below.
                            CheckCPFgroup(bWithTrans, CFUND, sYTD_Period, dr2, "var");

                            // The voluntary ER is the recorded employer CPF above the computed
                            // amount. For example, recorded 1100 against computed 1020 gives 80.
                            // Recorded amounts at or below the computed one leave it at 0.
                            if (dbEmployerCPF > EMPLOYERCPFPAY && EMPLOYERCPFPAY != dbEmployerCPF)
                            {
                                dbVolER = dbEmployerCPF - EMPLOYERCPFPAY;
                            }

                            // The employee side works the same way. For example, recorded 1300
                            // against computed 1200 gives 100.
                            if (dbEmployeeCPF > EMPLOYEECPFPAY && EMPLOYEECPFPAY != (dbEmployeeCPF * -1))
                            {
                                dbVolEE = dbEmployeeCPF - EMPLOYEECPFPAY;
                            }
                        }
                        else if (sFUND_LEVY == "PR_ER")
                        {
                            PRYEAR = GetPRYear(PR_APPROVE_DATE, sYTD_Period);
                            if (PRYEAR <= 1)
                                CFUND = "PR1_ER";
                            else if (PRYEAR > 1 && PRYEAR <= 2)
                                CFUND = "PR2_ER";
                            else
                                CFUND = "PR3";

                            CheckCPFgroup(bWithTrans, CFUND, sYTD_Period, dr2, "var");

                            if (dbEmployerCPF > EMPLOYERCPFPAY && EMPLOYERCPFPAY != dbEmployerCPF)
                            {
                                dbVolER = dbEmployerCPF - EMPLOYERCPFPAY;
                            }

                            if (dbEmployeeCPF > EMPLOYEECPFPAY && EMPLOYEECPFPAY != (dbEmployeeCPF * -1) )
                            {
                                dbVolEE = dbEmployeeCPF - EMPLOYEECPFPAY;
                            }

                        }
                        else if (sFUND_LEVY == "PR")
                        {
                            CPFGROUP = 4; //This is a CPF condition which cannot be overwritten in CHECKCPFGRP

                            PRYEAR = GetPRYear(PR_APPROVE_DATE, sYTD_Period);
                            if (PRYEAR <= 1)
                                CFUND = "PR1";
                            else if (PRYEAR > 1 && PRYEAR <= 2)
                                CFUND = "PR2";
                            else
                                CFUND = "PR3";

                            //273.7.2.7
                            CheckCPFgroup(bWithTrans, CFUND, sYTD_Period, dr2, "var");

                            if (dbEmployerCPF > EMPLOYERCPFPAY && EMPLOYERCPFPAY != dbEmployerCPF)
                            {
                                dbVolER =  dbEmployerCPF - EMPLOYERCPFPAY;
                            }

                            if (dbEmployeeCPF > EMPLOYEECPFPAY && EMPLOYEECPFPAY != (dbEmployeeCPF * -1))
                            {
                                dbVolEE = dbEmployeeCPF - EMPLOYEECPFPAY;                                
                            }
                        }
                        else
                        {
                            // For other levies nothing is computed, so 0 is written for both
                            // voluntary amounts.
                            NCPFWAGE = 0;
                        }

                        dbSumOfEmpeeCPF += dbVolEE;
                        dbSumOfEmperCPF += dbVolER;

                        // Writes to the lowest-ID row of the period, through the four-argument
                        // UpdateYtdEmp.
                        UpdateYtdEmp(bWithTrans, dr["EMP_NO"].ToString(), sYTD_Period, dbVolEE, dbVolER);
                    }
                }

                // These become the employee's yearly voluntary totals on the result row.
                dr["VOLEMPEE"] = dbSumOfEmpeeCPF;
                dr["VOLEMPER"] = dbSumOfEmperCPF;

                this.CALCULATEMAIN_TABLE.AcceptChanges();
            }
        }

        /// <summary>
        /// Per-period sums for the employee in EMP_NO over PERIOD1..PERIOD2. It ignores PERIODIN.
        /// </summary>
        private DataTable GetYTDEMPLEmployeeGroupByPeriod(bool bWithTrans)
        {
            DataTable dt = new DataTable();
            Dictionary<string, object> hsh = new Dictionary<string, object>();
            hsh.Add("EMP_NO", EMP_NO);
            hsh.Add("PERIOD1", PERIOD1);
            hsh.Add("PERIOD2", PERIOD2);

            string wStr = "SELECT PERIOD,SUM(" + Query.Decrypt("EMPLOYEECPF", EPayrollSession.IsEncrypt) + ")EMPLOYEECPF,SUM(" + Query.Decrypt("EMPLOYERCPF", EPayrollSession.IsEncrypt) + ")EMPLOYERCPF,SUM(" + Query.Decrypt("CPFOWWAGE", EPayrollSession.IsEncrypt) + ")CPFOWWAGE,\r\n"+
                            " SUM(" + Query.Decrypt("CPFAWWAGE", EPayrollSession.IsEncrypt) + ")CPFAWWAGE,SUM(" + Query.Decrypt("ACTUAL_AW_PAID", EPayrollSession.IsEncrypt) + ")ACTUAL_AW_PAID FROM YTDEMPL WHERE EMP_CODE =" + DB.GetParamSyntax() + "EMP_NO\r\n" +
                            " AND PERIOD BETWEEN " + DB.GetParamSyntax() + "PERIOD1 AND " + DB.GetParamSyntax() + "PERIOD2 GROUP BY PERIOD ";

            try
            {
                DB.FillTable(wStr, bWithTrans, ref dt, hsh);
            }
            catch (Exception e)
            {
                throw new Exception("Table open error: YTDEMPL.", e);
            }

            return dt;
        }
        /// <summary>
        /// Doubles single quotes inside each code of a list joined by "','", so the caller can wrap
        /// the result in quotes and use it in an IN clause. A null list is returned as null.
        /// </summary>
        private static string EscapeSqlList(string sList)
        {
            if (sList == null)
                return sList;
            // Splits only on the exact separator "','", so a lone quote inside a code is doubled
            // instead of being treated as a separator.
            string[] codes = sList.Split(new string[] { "','" }, StringSplitOptions.None);
            for (int k = 0; k < codes.Length; k++)
                codes[k] = codes[k].Replace("'", "''");
            return String.Join("','", codes);
        }
        #endregion
    }
}
