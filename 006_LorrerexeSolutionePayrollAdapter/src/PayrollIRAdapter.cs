/*
 * Computes per-employee CPF variance, contribution, voluntary and bonus figures for IRAS year-end
 * reporting, and rewrites voluntary amounts stored in YTDEMPL. The public entry methods first set
 * shared instance state: year, period bounds, employee filter and cycle. They then open a
 * connection through OpenDB, run their steps and close it again; on an exception they roll back
 * when a transaction was requested, close, and rethrow wrapped around the original. For
 * GenerateIRAS, RunEngine1 builds CALCULATEMAIN_TABLE from YTDEMPL sums and replays each
 * employee's periods through DOCPF, CheckCPFgroup, the CheckCPFPara methods and CalculateCPF,
 * which pass intermediate values to one another through instance fields rather than parameters.
 * RunEngine2, or RunEngine2ForProcessIras, then adds bonus, CPFEE, voluntary and overseas amounts
 * read from P_HTRX, IRDX8A and IRREFUND, so the order of these stages matters and an instance
 * carries one calculation's state at a time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Configuration;
using System.Web;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using Lorrerex.Misc;
using System.Runtime.CompilerServices;
using System.Linq;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    /// <summary>
    /// Holds one calculation's inputs, intermediate figures and result tables in instance fields.
    /// The entry methods (both GenerateIRAS overloads, RunReComputeVoluntary,
    /// RunReComputeVoluntaryNew, GetVoluntaryReport) assign the fields they depend on before
    /// opening the connection. Values set through the public properties beforehand are therefore
    /// overwritten wherever an entry method assigns them, and only survive where it does not
    /// (PERIODIN and CO_REG in some overloads, for example).
    /// </summary>
    public class PayrollIRAdapter
    {
        /// <summary>
        /// Connection handed to the data-access helpers built inside this class (_YTDEMPL, _EMPVOL,
        /// MESSAGELOG), so their reads and log writes run on the same connection as the queries
        /// issued through DB. It is captured right after DB.OpenDB in OpenDB, or taken from a
        /// connection passed in by the caller.
        /// </summary>
        IDbConnection _CONNECTIONS;
        /// <summary>
        /// Set only by OpenDB(true); it stays null for OpenDB(), OpenDB(false) and
        /// OpenDB(myDBConnect), so helpers constructed from it then work outside any transaction
        /// even if the passed connection object has one open.
        /// </summary>
        IDbTransaction _TRANSACTIONS;

        /// <summary>
        /// Assigned only by GenerateIRAS, RunReComputeVoluntary and GetVoluntaryReport. The numeric
        /// readers throughout RunEngine1, the CheckCPFPara methods, the Retrieve methods and
        /// UpdateBonusAndCPF call lib.isNumeric, so calling those public helpers directly on a
        /// fresh instance, before any of these entry methods, dereferences a null Library.
        /// </summary>
        Library lib;
        /// <summary>
        /// Created on first use in RunEngine2 and then reused by later runs, so it keeps the
        /// connection and transaction that were current when it was created rather than those of a
        /// later OpenDB.
        /// </summary>
        MESSAGELOG MsgLog_Obj;
        /// <summary>
        /// Result table with one row per employee and TYPE 'C' from GetCalculateMain, extended with
        /// TYPE 'L' rows by UpdateBonusAndCPF. RunEngine1 and RunEngine2 overwrite its placeholder
        /// columns in place, and both GenerateIRAS overloads and RunReComputeVoluntary return it.
        /// </summary>
        DataTable CALCULATEMAIN_TABLE;
        DataTable CALCULATEMAIN_TABLE_DETAIL;
        /// <summary>
        /// The IR8APARA row stored under year 9998, loaded in RunEngine2; only its INCLUDE2 column
        /// is consulted, in Retrieve_BONUSP, where a 'T' stops the current-year supplementary EE
        /// amount from being taken off the 'C' row.
        /// </summary>
        DataTable ADSQRYTBLREFPARA;
        /// <summary>
        /// IR8APARA settings for NYEAR, loaded in RunEngine2. Retrieve_BONUSP reads row 0 of it
        /// without a row-count check, which is why RunEngine2 calls Retrieve_BONUSP only when this
        /// table has rows.
        /// </summary>
        DataTable WWTABLEIR8APARA;
        DataTable IR8APARA_TABLE;
        /// <summary>
        /// Per-period YTD rows of the employee being processed; RunEngine1 and RecalculateVol
        /// reload it for every employee, while GetVoluntaryReport fills it with report rows and
        /// returns it.
        /// </summary>
        DataTable YTDEMPL_TABLE;
        DataTable YTDEMPL_CALCULATED_TABLE;
        myDBConnect _DB ;

        string sErrMsg;
        public myDBConnect DB
        {
            get { return _DB; }
            set { _DB = value; }
        }
        /// <summary>
        /// Reading this property dereferences DB, so it needs OpenDB to have run first; a non-empty
        /// DB.ErrMsg takes precedence over any value assigned here.
        /// </summary>
        public string ErrMsg
        {
            get { return (!string.IsNullOrEmpty(DB.ErrMsg)) ? (DB.ErrMsg) : (sErrMsg); }
            set { sErrMsg = value; }
        }

        /// <summary>
        /// Working values shared by RunEngine1, DOCPF, CheckCPFgroup, CheckCPFPara,
        /// CheckCPFPara_NEW2007 and CalculateCPF. These methods hand results to each other through
        /// the fields rather than through return values, so each employee iteration overwrites what
        /// the previous employee left, and a method called out of order sees stale values.
        /// </summary>
        double _EMPER_PERCENTAGE;
        double _EMPEE_PERCENTAGE;
        /// <summary>
        /// Year used to pick rows from the CPFNEW and CPFNEW2 rate tables. The GenerateIRAS
        /// overloads remap the report year onto it, RunReComputeVoluntary uses the report year as
        /// is, and RetrieveRecalculateVariance may override it for individual periods.
        /// </summary>
        int _CPFYEAR;
        string _CURRENTCYCLE;
        double _PRYEAR;
        double _NBONUS;
        int _CPFGROUP;
        double _NVOLER;
        double _NVOLEE;
        double _NVARIANCE;
        double _EMPLOYEECPFPAY;
        double _EMPLOYERCPFPAY;
        /// <summary>
        /// Wage base passed from the variance loops and CheckCPFPara_NEW2007 into CalculateCPF,
        /// which multiplies it by the employee and employer percentages.
        /// </summary>
        double _NCPFWAGE;
        double _AGEOFEMPLOYEE;
        /// <summary>
        /// Running total of wage already counted within one employee's period loop; compared with
        /// the variance in the 'short' path and with nCPFMax in the 'excess' path, and reset to 0
        /// for each employee by RunEngine1 and RecalculateVol.
        /// </summary>
        double _NACCUCPF;
        string _CFUND;
        string _FUND_LEVY;
        string _EMP_NO;
        /// <summary>
        /// These dates are parsed from the employee row; an empty column becomes 1 January 1900,
        /// which GetCPFParameter treats as "no date" when choosing the OWAW capping and which, as a
        /// DOB, gives CalcAge a very large age.
        /// </summary>
        DateTime _TERMINATION_DATE;
        DateTime _LAST_PAYMENT_DATE;
        DateTime _PR_APPROVE_DATE;
        DateTime _DOB;
        /// <summary>
        /// Employee and employer variances: CalculateCPF adds to them in 'var' mode, and RunEngine1
        /// combines them with the recorded and recomputed CPF at the end of each employee before
        /// writing VARIANCE_EE and VARIANCE_ER.
        /// </summary>
        double _EMPEEVARIANCE;
        double _EMPERVARIANCE;
        bool _NOTROUND;
        bool _ISZEROAMT;
        string _IS_TAX;
        bool _IS_IR21;
        int _NYEAR;
        int _NCALENDARDAY;
        bool _ISTRUNC;
        bool _EXCLUDEMEAL;
        string _LAST_YEAR;
        /// <summary>
        /// Quoted, comma-separated employee numbers such as 'E1','E2', inserted directly into IN
        /// (...) clauses by GetCompanyWithMostEmployees, GetVoluntaryReport and
        /// RunReComputeVoluntaryNew.
        /// </summary>
        string _LIST_OF_EMPLOYEES;
        string _PROFILECODE;
        string _COUNTRY;
        string _YEAR;
        string _PERIOD1;
        string _PERIOD2;
        /// <summary>
        /// SQL fragment beginning with AND, appended verbatim after the YTDEMPL join or period
        /// condition in the calculation queries; it is either built from the employee lists or
        /// taken unchanged from the caller's sAllQuery.
        /// </summary>
        string _EMPLOYEE_FILTER;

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
        public string CURRENTCYCLE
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
        public string CFUND
        {
            get { return _CFUND; }
            set { _CFUND = value; }
        }
        public string FUND_LEVY
        {
            get { return _FUND_LEVY; }
            set { _FUND_LEVY = value; }
        }
        public string EMP_NO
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
        /// <summary>
        /// Read-only; only the entry methods assign the backing field.
        /// </summary>
        public string EMPLOYEE_FILTER
        {
            get { return _EMPLOYEE_FILTER; }
        }

        public string BonuSPFromPeriod = "";
        /// <summary>
        /// When not empty, replaces YEAR followed by 02 as the upper period bound of the YTD bonus
        /// query in Retrieve_BONUSP.
        /// </summary>
        public string BonuSPToPeriod = "";

        /// <summary>
        /// OWAW capping looked up per employee in RunEngine1 and stored into that row's CPFCAPPING
        /// column; 0 until then and before CPFYEAR 2004.
        /// </summary>
        double _CPFCAPPING = 0;
        public double CPFCAPPING
        {
            get { return _CPFCAPPING; }
            set { _CPFCAPPING = value; }
        }

        /// <summary>
        /// When non-blank, queries replace their PERIOD1..PERIOD2 range with PERIOD IN ('...') and
        /// insert this text between the quotes as given, so several periods must already be joined
        /// in the form 202401','202402.
        /// </summary>
        string _PERIODIN = string.Empty;
        public string PERIODIN
        {
            get { return _PERIODIN; }
            set { _PERIODIN = value; }
        }

        /// <summary>
        /// Company registration used by the IR8APARA lookups; only the second GenerateIRAS overload
        /// assigns it, so other entry points see whatever value the instance already holds.
        /// </summary>
        string _CO_REG = string.Empty;
        public string CO_REG
        {
            get { return _CO_REG; }
            set { _CO_REG = value; }
        }

       
        #region DATABASE FUNCTION

        //open connection for this class
        public void OpenDB()
        {
            // Opens without a transaction, so _TRANSACTIONS stays null and Commit has nothing to
            // commit.
            OpenDB(false);
        }

        //open connection and start transaction for this class
        public void OpenDB(bool bWithTrans)
        {
            //open connection
            DB = new myDBConnect(); //DBCONNECT  
            // A DbToken in the session takes precedence over the SqlDatabase app setting. This
            // line dereferences HttpContext.Current, so the method needs a live web request
            // context even when the app settings alone would be enough.
            if (HttpContext.Current.Session["DbToken"] != null)
            {
                DB.SDATABASE = ((DbToken)HttpContext.Current.Session["DbToken"]).Database;
                DB.SUSER = ((DbToken)HttpContext.Current.Session["DbToken"]).User;
                DB.SUSERID = ((DbToken)HttpContext.Current.Session["DbToken"]).Id;
                DB.SSERVER = ((DbToken)HttpContext.Current.Session["DbToken"]).Server;
            }
            else if (ConfigurationManager.AppSettings["SqlDatabase"] != null)
            {
                // When SqlDatabase is present, SqlServer, SqlUser and SqlPassword must be present
                // too, because ToString is called on each of them.
                DB.SDATABASE = ConfigurationManager.AppSettings["SqlDatabase"].ToString();
                DB.SSERVER = ConfigurationManager.AppSettings["SqlServer"].ToString();
                DB.SUSER = ConfigurationManager.AppSettings["SqlUser"].ToString();
                DB.SUSERID = ConfigurationManager.AppSettings["SqlPassword"].ToString();
            }
            DB.SPARAMSYNTAX = "@";
            DB.OpenDB();
            // Captured after the connection opens so the data-access helpers created later in the
            // run share it.
            _CONNECTIONS = DB.ActiveConnection;
            _TRANSACTIONS = null;
            // One transaction object is stored in DB.dbTrans, DB.TRANSACTIONS and _TRANSACTIONS;
            // Commit and Rollback compare references so this single object is finished only once.
            if (bWithTrans)
            {
                //open transactions
                DB.dbTrans = _DB.dbConn.BeginTransaction();
                DB.TRANSACTIONS = _DB.dbTrans;
                _TRANSACTIONS = _DB.dbTrans;
            }
        }

        /// <summary>
        /// Adopts a connection opened elsewhere. No transaction is recorded in _TRANSACTIONS even
        /// if MyDB carries one, and CloseDB on this instance calls CloseDB on the shared object.
        /// </summary>
        public void OpenDB(myDBConnect MyDB)
        {
            //use the given connection for this class
            DB = MyDB;
            _CONNECTIONS = DB.ActiveConnection;
            _TRANSACTIONS = null;
        }

        //close all connection for this class
        public void CloseDB()
        {
            // Called on both the success and the failure path of every entry method, after Commit
            // or Rollback.
            DB.CloseDB();
        }

        //commit the transaction
        public bool Commit()
        {
            // Commits TRANSACTIONS first, then dbTrans only if it is a different object, so the
            // single transaction from OpenDB(true) is committed once. Exceptions from Commit
            // propagate to the caller; otherwise the method returns true.
            if (DB.TRANSACTIONS != null)
                DB.TRANSACTIONS.Commit();
            if (DB.dbTrans != null && !object.ReferenceEquals(DB.dbTrans, DB.TRANSACTIONS))
                DB.dbTrans.Commit();

            return true;
        }

        //rollback the transaction
        public bool Rollback()
        {
            // Any exception during rollback is swallowed and reported as false, so the catch
            // blocks that call this still rethrow the original error rather than the rollback
            // failure.
            bool bReturn = false;
            try
            {
                if (DB.TRANSACTIONS != null)
                    DB.TRANSACTIONS.Rollback();
                if (DB.dbTrans != null && !object.ReferenceEquals(DB.dbTrans, DB.TRANSACTIONS))
                    DB.dbTrans.Rollback();

                bReturn = true;
            }
            catch { }
            return bReturn;
        }

        #endregion

        /// <summary>
        /// Doubles single quotes inside each element of a list already joined with ',' so the
        /// result can sit between an outer pair of quotes. Example: A','O'N splits into A and O'N,
        /// becomes A','O''N, and the callers wrap it as 'A','O''N'. A null list is returned as
        /// null, which string concatenation in the callers turns into an empty string.
        /// </summary>
        private static string EscapeSqlList(string sList)
        {
            if (sList == null)
                return sList;
            string[] parts = sList.Split(new string[] { "','" }, StringSplitOptions.None);
            for (int i = 0; i < parts.Length; i++)
                parts[i] = parts[i].Replace("'", "''");
            return string.Join("','", parts);
        }

        /// <summary>
        /// Entry point driven by a CommonClass item: company, employee and adjustment lists, year,
        /// cycle and period bounds all come from item. It runs RunEngine1 and then either the full
        /// or the CPFEE-only second stage, and returns CALCULATEMAIN_TABLE. Any exception is
        /// rethrown wrapped with an empty message after a rollback (when bWithTrans) and close.
        /// </summary>
        public DataTable GenerateIRAS(bool bWithTrans, CommonClass item, bool bIsIR21, string PeriodIn = null, bool isProcessIrasOnly=false)
        {
            string StrCountry = item.sCompanyCode;
            string STREMP = item.EmpNo_MCO;
            string STREMP_ADJ = item.sIR8A_Adj_EmpList;
            string STRYEAR = item.sYear;
            string STRALLQUERY = "";
            string StrCycle = item.sCycle;

            // CPFYEAR starts as the report year and the branches below remap it to the rate-table
            // year. Traced: 2011 gives 2013, 2012 and 2013 give 2014, 2014 gives 2015 (the first
            // if sets it and no later branch matches), 2015 or later gives year plus one (2020
            // gives 2021), and earlier years stay unchanged.
            CPFYEAR = !string.IsNullOrEmpty(STRYEAR) ? Convert.ToInt32(STRYEAR) : DateTime.Now.Year;

            if (int.Parse(STRYEAR) >= int.Parse("2014") && (int.Parse(STRYEAR) <= int.Parse("2014")))
                CPFYEAR = 2015;

            if (int.Parse(STRYEAR) >= int.Parse("2012") && (int.Parse(STRYEAR) <= int.Parse("2013")))
                CPFYEAR = 2014;
            else if (int.Parse(STRYEAR) >= int.Parse("2011") && (int.Parse(STRYEAR) <= int.Parse("2011")))
                CPFYEAR = 2013;
            else if (int.Parse(STRYEAR) >= int.Parse("2012") && (int.Parse(STRYEAR) <= int.Parse("2012")))
                CPFYEAR = 2013;
            else if (int.Parse(STRYEAR) >= int.Parse("2015"))
                CPFYEAR = Convert.ToInt16(CPFYEAR) + 1;
            else if (int.Parse(STRYEAR) >= int.Parse("2011") && (int.Parse(STRYEAR) <= int.Parse("2011")))
                CPFYEAR += 1;

            // Cycle defaults to E; in this class it only appears in log messages.
            CURRENTCYCLE = !string.IsNullOrEmpty(StrCycle) ? StrCycle : "E";

            // NYEAR is the plain report year, used for IR8APARA lookups, IRDX8A and IRREFUND
            // queries and the leap-year day count.
            NYEAR = !string.IsNullOrEmpty(STRYEAR) ? Convert.ToInt32(STRYEAR) : DateTime.Now.Year;

            // Wraps the escaped list in the outer quotes, e.g. E1','E2 becomes 'E1','E2', ready
            // for an IN (...) clause.
            LIST_OF_EMPLOYEES = "'" + EscapeSqlList(STREMP) + "'";
            IS_IR21 = bIsIR21;
            COUNTRY = StrCountry;
            CALCULATEMAIN_TABLE = new DataTable();
            CALCULATEMAIN_TABLE_DETAIL = new DataTable();

            YEAR = STRYEAR;
            PERIOD1 = item.FromPeriod_MCO;
            PERIOD2 = item.ToPeriod_MCO;
            // A null PeriodIn clears PERIODIN, so queries fall back to the PERIOD1..PERIOD2 range
            // taken from the item.
            if (PeriodIn == null)
                PERIODIN = "";
            else PERIODIN = PeriodIn;

            

            // STRALLQUERY is empty in this overload, so the filter is always built from the lists:
            // employees in LIST_OF_EMPLOYEES and not in the adjustment list.
            if (String.IsNullOrEmpty(STRALLQUERY))
            {
                _EMPLOYEE_FILTER = " AND EMPLOYEE.EMP_NO IN (" + LIST_OF_EMPLOYEES + ") AND EMPLOYEE.EMP_NO NOT IN('" + EscapeSqlList(STREMP_ADJ) + "')";
            }
            else
            {
                _EMPLOYEE_FILTER = STRALLQUERY;
            }

            lib = new Library();
            try
            {
                // Opened inside the try so the catch can roll back; the engines read their inputs
                // from the fields assigned above.
                OpenDB(bWithTrans);

                //generate result 
                RunEngine1(bWithTrans);

                
                // isProcessIrasOnly swaps RunEngine2 for the shorter pass that fills only CPFEE
                // and skips bonus, voluntary, variance and overseas figures.
                if (isProcessIrasOnly)
                {
                    RunEngine2ForProcessIras(bWithTrans, "", false, item.sBatchIndicator);
                }
                else
                {
                    RunEngine2(bWithTrans, "", false, item.sBatchIndicator);
                }

                //commit all data
                if (bWithTrans)
                    Commit();

                //close db
                CloseDB();
            }
            catch (Exception ex)
            {
                //rollback all data in session when error
                if (bWithTrans)
                    Rollback();
                //close db
                CloseDB();

                //inform user there is error
                throw new Exception("", ex);
            }

            return CALCULATEMAIN_TABLE;
        }

        /// <summary>
        /// Same flow for a whole calendar year: periods become YEAR01 to YEAR12, sAllQuery may
        /// replace the list filter, and CO_REG is taken from CoReg. IsCpfMax takes precedence over
        /// isProcessIrasOnly and runs RunEngine2 in the mode that may fall back to IR8APARA by
        /// company.
        /// </summary>
        public DataTable GenerateIRAS(bool bWithTrans, string sCountry, string sListEmployees, string sIR8A_Adj_EmpList, string sYear, string sAllQuery, string sCycle, bool bIsIR21, string CoReg, string Company,string BatchInd, bool IsCpfMax=false, bool isProcessIrasOnly=false)
        {
            // Mapping in this overload: 2011 gives 2013, 2012 and 2013 give 2014, 2014 gives 2015,
            // 2015 and 2016 give year plus one, and 2017 or later stays unchanged, so 2020 stays
            // 2020 here but becomes 2021 in the CommonClass overload; earlier years stay
            // unchanged.
            CPFYEAR = !string.IsNullOrEmpty(sYear) ? Convert.ToInt32(sYear) : DateTime.Now.Year;
            if (int.Parse(sYear) >= int.Parse("2014") && (int.Parse(sYear) <= int.Parse("2014")))
                CPFYEAR = 2015;
            if (int.Parse(sYear) >= int.Parse("2012") && (int.Parse(sYear) <= int.Parse("2013")))
                CPFYEAR = 2014;

            else if (int.Parse(sYear) >= int.Parse("2011") && (int.Parse(sYear) <= int.Parse("2011")))
                CPFYEAR = 2013;
            else if (int.Parse(sYear) >= int.Parse("2012") && (int.Parse(sYear) <= int.Parse("2012")))
                CPFYEAR = 2013;
            else if (int.Parse(sYear) >= int.Parse("2015") && (int.Parse(sYear) <= int.Parse("2016")))
                CPFYEAR = Convert.ToInt16(CPFYEAR) + 1;
            else if (int.Parse(sYear) >= int.Parse("2017"))
                CPFYEAR = Convert.ToInt16(CPFYEAR);
            else if (int.Parse(sYear) >= int.Parse("2011") && (int.Parse(sYear) <= int.Parse("2011")))
                CPFYEAR += 1;

            CURRENTCYCLE = !string.IsNullOrEmpty(sCycle) ? sCycle : "E";

            NYEAR = !string.IsNullOrEmpty(sYear) ? Convert.ToInt32(sYear) : DateTime.Now.Year;

            LIST_OF_EMPLOYEES = "'" + EscapeSqlList(sListEmployees) + "'";
            IS_IR21 = bIsIR21;
            COUNTRY = sCountry;
            CALCULATEMAIN_TABLE = new DataTable();
            CALCULATEMAIN_TABLE_DETAIL = new DataTable();

            YEAR = sYear;
            // Full-year range, e.g. 2024 gives 202401 to 202412. PERIODIN is not assigned in this
            // overload, so a value left by an earlier call on the same instance still narrows
            // every query.
            PERIOD1 = sYear + "01";
            PERIOD2 = sYear + "12";

            // A non-empty sAllQuery replaces the list-based filter and is appended to the SQL as
            // given, so it has to start with AND.
            if (String.IsNullOrEmpty(sAllQuery))
            {
                _EMPLOYEE_FILTER = " AND EMPLOYEE.EMP_NO IN (" + LIST_OF_EMPLOYEES + ") AND EMPLOYEE.EMP_NO NOT IN('" + EscapeSqlList(sIR8A_Adj_EmpList) + "')";
            }
            else
            {
                _EMPLOYEE_FILTER = sAllQuery;
            }

            CO_REG = CoReg;
            lib = new Library();
            try
            {
                OpenDB(bWithTrans);

                //generate result 
                RunEngine1(bWithTrans);
                if (IsCpfMax)
                    RunEngine2(bWithTrans,Company,true,BatchInd);
                else if (isProcessIrasOnly)
                {
                    RunEngine2ForProcessIras(bWithTrans,"", false, BatchInd);
                }
                else
                    RunEngine2(bWithTrans,"",false, BatchInd);//18622

                //commit all data
                if (bWithTrans)
                    Commit();

                //close db
                CloseDB();
            }
            catch (Exception ex)
            {
                //rollback all data in session when error
                if (bWithTrans)
                    Rollback();
                //close db
                CloseDB();
                throw new Exception("", ex);
            }

            return CALCULATEMAIN_TABLE;
        }

        /// <summary>
        /// First stage: loads IR8APARA, the per-employee sums and the per-period sums, then for
        /// each employee works out whether the year's AW and OW reach the capping and replays the
        /// employee's periods to split the difference into employee and employer variance. It
        /// writes VARIANCE, NVARIANCE, EXCESS_PERIOD, CPFMAX, BONUS, CEMPLOYEECPF, CEMPLOYERCPF,
        /// VARIANCE_EE and VARIANCE_ER back into each row.
        /// </summary>
        protected void RunEngine1(bool bWithTrans)
        {
            //get table settings
            IR8APARA_TABLE = GetIR8APARA(bWithTrans, CO_REG);

            //get main data
            CALCULATEMAIN_TABLE = GetCalculateMain(bWithTrans, PERIOD1, PERIOD2, _EMPLOYEE_FILTER, 'C');
            CALCULATEMAIN_TABLE_DETAIL = GetCalculateMainDetail(bWithTrans, PERIOD1, PERIOD2, _EMPLOYEE_FILTER, 'C');

            //this is to get all the data period betw 1st and last to calculate variance
            YTDEMPL_CALCULATED_TABLE = GetCalculateYTDEMPL(bWithTrans, PERIOD1, PERIOD2, _EMPLOYEE_FILTER);

            // The loop tolerates a null table. Rows whose wages stay under the capping leave
            // through continue with only CPFCAPPING and CPFOWLIMIT updated, keeping the '0'
            // placeholders elsewhere.
            for (int j = 0; CALCULATEMAIN_TABLE != null && j < CALCULATEMAIN_TABLE.Rows.Count; j++)
            {
                //init data
                DataRow dr = CALCULATEMAIN_TABLE.Rows[j];

                bool bFirst = true;

                //this is the real data for calculating variance
                EMP_NO = (dr["EMP_NO"] != null && !string.IsNullOrEmpty(dr["EMP_NO"].ToString())) ? dr["EMP_NO"].ToString().Trim() : "";
                // Empty dates become 1 January 1900; GetCPFParameter compares TERMINATION_DATE and
                // LAST_PAYMENT_DATE against that value, and DOB feeds CalcAge in DOCPF.
                TERMINATION_DATE = (dr["TERMINATION_DATE"] != null && !string.IsNullOrEmpty(dr["TERMINATION_DATE"].ToString())) ? Convert.ToDateTime(dr["TERMINATION_DATE"].ToString()) : Convert.ToDateTime("01/01/1900");
                LAST_PAYMENT_DATE = (dr["LAST_PAYMENT_DATE"] != null && !string.IsNullOrEmpty(dr["LAST_PAYMENT_DATE"].ToString())) ? Convert.ToDateTime(dr["LAST_PAYMENT_DATE"].ToString()) : Convert.ToDateTime("01/01/1900");
                PR_APPROVE_DATE = (dr["PR_APPROVE_DATE"] != null && !string.IsNullOrEmpty(dr["PR_APPROVE_DATE"].ToString())) ? Convert.ToDateTime(dr["PR_APPROVE_DATE"].ToString()) : Convert.ToDateTime("01/01/1900");
                DOB = (dr["DOB"] != null && !string.IsNullOrEmpty(dr["DOB"].ToString())) ? Convert.ToDateTime(dr["DOB"].ToString()) : Convert.ToDateTime("01/01/1900");
                // Numeric columns are read through ToString plus lib.isNumeric, so DBNull, blanks
                // and non-numbers all become 0; the literal '0' placeholder columns from
                // GetCalculateMain arrive as strings and parse to 0.
                EMPEEVARIANCE = (dr["EMPEEVARIANCE"] != null && !string.IsNullOrEmpty(dr["EMPEEVARIANCE"].ToString()) && lib.isNumeric(dr["EMPEEVARIANCE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(dr["EMPEEVARIANCE"].ToString()) : 0;
                EMPERVARIANCE = (dr["EMPERVARIANCE"] != null && !string.IsNullOrEmpty(dr["EMPERVARIANCE"].ToString()) && lib.isNumeric(dr["EMPERVARIANCE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(dr["EMPERVARIANCE"].ToString()) : 0;
                double nCPFAWWage = (dr["CPFAWWAGE"] != null && !string.IsNullOrEmpty(dr["CPFAWWAGE"].ToString()) && lib.isNumeric(dr["CPFAWWAGE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(dr["CPFAWWAGE"].ToString()) : 0;
                double nCPFOWWage = (dr["CPFOWWAGE"] != null && !string.IsNullOrEmpty(dr["CPFOWWAGE"].ToString()) && lib.isNumeric(dr["CPFOWWAGE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(dr["CPFOWWAGE"].ToString()) : 0;
                double nCPFMax = (dr["CPFMAX"] != null && !string.IsNullOrEmpty(dr["CPFMAX"].ToString()) && lib.isNumeric(dr["CPFMAX"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(dr["CPFMAX"].ToString()) : 0;
                double nPaid = (dr["PAID"] != null && !string.IsNullOrEmpty(dr["PAID"].ToString()) && lib.isNumeric(dr["PAID"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(dr["PAID"].ToString()) : 0;
                string STRT_FUND_LEVY = (dr["FUND_LEVY"] != null && !string.IsNullOrEmpty(dr["FUND_LEVY"].ToString())) ? dr["FUND_LEVY"].ToString().Trim() : "";
                double nVariance = (dr["VARIANCE"] != null && !string.IsNullOrEmpty(dr["VARIANCE"].ToString()) && lib.isNumeric(dr["VARIANCE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(dr["VARIANCE"].ToString()) : 0;
                double nBonus = (dr["BONUS"] != null && !string.IsNullOrEmpty(dr["BONUS"].ToString()) && lib.isNumeric(dr["BONUS"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(dr["BONUS"].ToString()) : 0;
                double nCEmployeeCPF = (dr["CEMPLOYEECPF"] != null && !string.IsNullOrEmpty(dr["CEMPLOYEECPF"].ToString()) && lib.isNumeric(dr["CEMPLOYEECPF"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(dr["CEMPLOYEECPF"].ToString()) : 0;
                double nCEmployerCPF = (dr["CEMPLOYERCPF"] != null && !string.IsNullOrEmpty(dr["CEMPLOYERCPF"].ToString()) && lib.isNumeric(dr["CEMPLOYERCPF"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(dr["CEMPLOYERCPF"].ToString()) : 0;
                double nCPFOWLimit = (dr["CPFOWLIMIT"] != null && !string.IsNullOrEmpty(dr["CPFOWLIMIT"].ToString()) && lib.isNumeric(dr["CPFOWLIMIT"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(dr["CPFOWLIMIT"].ToString()) : 0;

                // Per-employee reset of the values the capping branches below write, so nothing
                // carries over from the previous employee.
                NBONUS = 0;
                NVARIANCE = 0;
                CPFCAPPING = 0;

                // From CPFYEAR 2004 the ceiling for AW is the OWAW capping for PERIOD2 minus the
                // year's capped OW total. Example: PERIOD2 202412 gives 102000; twelve months of
                // OW 7000, each capped at 6800, give 81600, so nCPFMax is 20400. With AW 30000 and
                // PAID 15000, min(20400, 30000) − 15000 makes NVARIANCE 5400; with PAID 20400 it
                // is 0.
                if (CPFYEAR >= 2004)
                {
                    CPFCAPPING = GetCPFParameter(PERIOD2, "OWAW");
                    dr["CPFCAPPING"] = CPFCAPPING;
                    //OW LIMIT
                    nCPFOWLimit = GetOWAWWage(PERIOD1, PERIOD2);
                    dr["CPFOWLIMIT"] = nCPFOWLimit;

                    // Employees whose AW plus OW stays below the capping skip the rest of the loop
                    // body, including the period replay.
                    if (nCPFAWWage + nCPFOWWage >= CPFCAPPING)
                    {
                        // Passing the difference through decimal keeps at most 15 significant
                        // digits, trimming binary noise before it is compared with AW.
                        nCPFMax = Convert.ToDouble(Convert.ToDecimal(CPFCAPPING - nCPFOWLimit));
                        if (nCPFMax < nCPFAWWage)
                            NVARIANCE = nCPFMax - nPaid;
                        else
                            NVARIANCE = nCPFAWWage - nPaid;

                    }
                    else
                        continue;

                }
                else
                {
                    // Before CPFYEAR 2004 the capping is fixed at 100000: an OW total above 72000
                    // leaves no room for AW (nCPFMax 0); otherwise nCPFMax is 100000 − OW, e.g. OW
                    // 60000 gives 40000, and the variance is min(nCPFMax, AW) − PAID.
                    dr["CPFCAPPING"] = 100000;
                    if (NBONUS + nCPFAWWage + nCPFOWWage >= 100000)
                    {
                        if (NBONUS + nCPFAWWage + nCPFOWWage >= 100000)
                        {
                            if (nCPFOWWage > 72000)
                                nCPFMax = 0 * nCPFOWWage;
                            else
                                nCPFMax = 100000 - nCPFOWWage;

                            if (nCPFMax < nCPFAWWage)
                                NVARIANCE = nCPFMax - nPaid + NBONUS;
                            else
                                NVARIANCE = nCPFAWWage - nPaid;
                        }
                        else if ((nCPFAWWage + NBONUS) != (nPaid + NBONUS))
                        {
                            NVARIANCE = nCPFAWWage - nPaid;
                        }
                    }
                    else
                        continue;

                }

                // nVariance decides the path in the period loop: positive takes the 'short' path,
                // zero or negative the 'excess' path. EMPERVARIANCE is reset here while
                // EMPEEVARIANCE keeps the value read from the row at the start of the iteration.
                nVariance = NVARIANCE;
                EMPLOYEECPFPAY = 0;
                EMPLOYERCPFPAY = 0;
                EMPERVARIANCE = 0;
                EMPER_PERCENTAGE = 0;
                EMPEE_PERCENTAGE = 0;

                #region CALCULATE AFTER GET VARIANCE
                //loop until find all ytd data for employee
                string STRT_FUND = "";
                NACCUCPF = 0;
                // Per-period YTD rows for this employee only, loaded through the class connection;
                // the loop below walks them in the order LoadForOWLimtOnly returns them.
                YTDEMPL_TABLE = GetYTDEMPLEmployee(EMP_NO, PERIOD1, PERIOD2);
                string STRT_DEFINE = "";
                
                string STRT_PERIOD = string.Empty;
                double nBonusRow = 0;
                double nEmployeeCPF = 0;
                double nEmployerCPF = 0;
                double nAWWage = 0;
                double nActualAWWageI = 0;
                double nDEFINE = 0;
                double nDEFINE1 = 0;
                //initialize cpf day based period (2017)
                CPFEE = 0;
                CPFER = 0;

                double nActualAWWage = 0;

                string strPERIOD = string.Empty;
                
                for (int uj = 0; uj < YTDEMPL_TABLE.Rows.Count; uj++)
                {
                    DataRow ytdEmplRow = YTDEMPL_TABLE.Rows[uj];

                    STRT_PERIOD = (ytdEmplRow["PERIOD"] != null && !string.IsNullOrEmpty(ytdEmplRow["PERIOD"].ToString())) ? ytdEmplRow["PERIOD"].ToString() : DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0');
                    strPERIOD = STRT_PERIOD;
                    // The bonus comes from the summary row, not from the period row, so nBonus
                    // grows by the row's BONUS once per period walked.
                    nBonusRow = (dr["BONUS"] != null && !string.IsNullOrEmpty(dr["BONUS"].ToString()) && lib.isNumeric(dr["BONUS"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(dr["BONUS"].ToString()) : 0;
                    nEmployeeCPF = (ytdEmplRow["EMPLOYEECPF"] != null && !string.IsNullOrEmpty(ytdEmplRow["EMPLOYEECPF"].ToString()) && lib.isNumeric(ytdEmplRow["EMPLOYEECPF"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(ytdEmplRow["EMPLOYEECPF"].ToString()) : 0;
                    nEmployerCPF = (ytdEmplRow["EMPLOYERCPF"] != null && !string.IsNullOrEmpty(ytdEmplRow["EMPLOYERCPF"].ToString()) && lib.isNumeric(ytdEmplRow["EMPLOYERCPF"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(ytdEmplRow["EMPLOYERCPF"].ToString()) : 0;
                    nAWWage = (ytdEmplRow["CPFAWWAGE"] != null && !string.IsNullOrEmpty(ytdEmplRow["CPFAWWAGE"].ToString()) && lib.isNumeric(ytdEmplRow["CPFAWWAGE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(ytdEmplRow["CPFAWWAGE"].ToString()) : 0;
                    nActualAWWage = (ytdEmplRow["ACTUAL_AW_PAID"] != null && !string.IsNullOrEmpty(ytdEmplRow["ACTUAL_AW_PAID"].ToString()) && lib.isNumeric(ytdEmplRow["ACTUAL_AW_PAID"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(ytdEmplRow["ACTUAL_AW_PAID"].ToString()) : 0;
                    nActualAWWageI += nActualAWWage;
                    
                    CPFGROUP = 0;
                    nBonus += nBonusRow;
                    nCEmployeeCPF += nEmployeeCPF;
                    nCEmployerCPF += nEmployerCPF;
                    // nDEFINE and nDEFINE1 hold the summary row's total recorded employee CPF
                    // (already absolute) and employer CPF; they are read on every pass but only
                    // used after the loop.
                    nDEFINE = Convert.ToDouble((dr["SUMOFEMPLOYEECPF"]));
                    nDEFINE1 = Convert.ToDouble((dr["SUMOFEMPLOYERCPF"]));

                    // 'short' path: the wage to count is AW minus PAID, since the bonus terms
                    // cancel, clamped so that NACCUCPF plus the wage never exceeds nVariance.
                    // Example: nVariance 5400, NACCUCPF 4000, period AW 3000 and PAID 0 give 3000,
                    // clamped to 1400, leaving NACCUCPF at 5400.
                    if (nVariance > 0)
                    {
                        NCPFWAGE = (nAWWage + nBonus) - (nPaid + nBonus);
                        if ((nVariance - (NACCUCPF + NCPFWAGE)) < 0)
                            NCPFWAGE = nVariance - NACCUCPF;
                        NACCUCPF = NACCUCPF + NCPFWAGE;
                        STRT_FUND = "short";
                    }
                    else
                    {
                        // 'excess' path: the wage is PAID plus the accumulated bonus; the month-12
                        // test yields the same value either way.
                        STRT_FUND = "excess";
                        if(strPERIOD.Substring(4,2) == "12")
                            NCPFWAGE = nPaid    + nBonus;  
                        else
                            NCPFWAGE = nPaid + nBonus;

                        // Records the first period in which the running actual AW paid exceeds
                        // nCPFMax; it is written to EXCESS_PERIOD and stays empty if the cap is
                        // never passed.
                        if ((nCPFMax - nActualAWWageI) < 0 && STRT_DEFINE == string.Empty)
                        {
                            STRT_DEFINE = strPERIOD;
                        }

                        // When this period pushes the running total past nCPFMax, the first such
                        // period contributes only the overshoot (NACCUCPF 18000 plus wage 4000
                        // against a max of 20400 gives 1600), and later ones contribute the full
                        // PAID plus bonus.
                        if ((nCPFMax - (NACCUCPF + NCPFWAGE)) < 0)
                        {
                            if (bFirst)
                            {
                                bFirst = false;
                                NCPFWAGE = NACCUCPF + NCPFWAGE - nCPFMax;
                            }
                            else
                            {
                                if (strPERIOD.Substring(4, 2) == "12")
                                    NCPFWAGE = nPaid + nBonus;
                                else
                                    NCPFWAGE = nPaid + nBonus;
                            }

                            NACCUCPF = NACCUCPF + nPaid + nBonus;
                        }
                        else
                        {
                            NACCUCPF = NACCUCPF + NCPFWAGE;
                        }

                        // Only periods with a positive wage and a non-zero variance feed
                        // CalculateCPF in 'var' mode, which adds their CPF to EMPEEVARIANCE and
                        // EMPERVARIANCE.
                        if (NCPFWAGE > 0 && nVariance != 0)
                            DOCPF(strPERIOD, STRT_FUND_LEVY, bWithTrans, ytdEmplRow, "var");
                        // PAID is the employee's total for the whole range, so it is zeroed after
                        // the first 'excess' period and later periods count the bonus only.
                        nPaid = 0;

                    }

                    //check until limit and break the loop
                    DOCPF(strPERIOD, STRT_FUND_LEVY, bWithTrans, ytdEmplRow, "cpf");
                    NCPFWAGE = 0;
                    // Leaves the period walk once the running total exceeds a positive variance;
                    // NCPFWAGE was just zeroed, so only NACCUCPF is compared.
                    if (nVariance - (NACCUCPF + NCPFWAGE) < 0 && nVariance > 0)
                    {
                        break;
                    }
                }

                // Each side's variance becomes recorded CPF for the range plus the 'var'
                // contributions minus the recomputed per-period CPF. Example: recorded EE 4000, no
                // 'var' additions and 3900 recomputed give an EE variance of 100.
                EMPEEVARIANCE = nDEFINE + EMPEEVARIANCE;
                EMPERVARIANCE = nDEFINE1 + EMPERVARIANCE;

                EMPEEVARIANCE -= CPFEE;
                EMPERVARIANCE -= CPFER;

                // A zero capping variance means nothing is reported for either side, whatever the
                // recomputation produced.
                if (nVariance == 0)
                {
                    EMPEEVARIANCE = 0;
                    EMPERVARIANCE = 0;
                }
                            
                // nVariance now holds the combined EE plus ER difference, used for the
                // small-difference test below.
                nVariance = EMPEEVARIANCE + EMPERVARIANCE;

                

                NACCUCPF = Math.Round(NACCUCPF, 2);

                // Both sides are zeroed when the rounded running total lands exactly on nCPFMax.
                if (nCPFMax == NACCUCPF)
                {
                    EMPEEVARIANCE = 0;
                    EMPERVARIANCE = 0;
                }

                // A combined difference from 1 to 3, of either sign, is dropped; otherwise a
                // 'short' employee's variances are negated, e.g. EE 100 becomes −100. A difference
                // under 1 is kept.
                if (System.Math.Abs(nVariance) >= 1 && System.Math.Abs(nVariance) <= 3)
                {
                    EMPEEVARIANCE = 0;
                    EMPERVARIANCE = 0;
                }
                else if (STRT_FUND == "short")
                {
                    EMPEEVARIANCE = EMPEEVARIANCE * -1;
                    EMPERVARIANCE = EMPERVARIANCE * -1;
                }

                if (STRT_FUND == "excess")
                {
                    if (nVariance > 0)
                        nVariance = nVariance * -1;
                }

                #endregion
                //put into dr
                dr["VARIANCE"] = NVARIANCE;
                // The NVARIANCE column holds only the magnitude of a negative variance: −500 gives
                // 500 and +300 gives 0, while VARIANCE keeps the signed value.
                dr["NVARIANCE"] = NVARIANCE < 0 ? NVARIANCE * -1 : 0;
                dr["EXCESS_PERIOD"] = STRT_DEFINE;//18622
                dr["CPFMAX"] = nCPFMax;
                dr["BONUS"] = nBonus;
                dr["CEMPLOYEECPF"] = nCEmployeeCPF;
                dr["CEMPLOYERCPF"] = nCEmployerCPF;
                dr["VARIANCE_EE"] = EMPEEVARIANCE;
                dr["VARIANCE_ER"] = EMPERVARIANCE;
                // Accepts the edits so the table carries no pending row changes; later stages read
                // these values back through the rows.
                CALCULATEMAIN_TABLE.AcceptChanges();
            }
        }

        /// <summary>
        /// Maps the employee's FUND_LEVY to a rate category for one period and hands off to
        /// CheckCPFgroup: CLASS1 becomes S, COW, CSM, NPE and PEN pass through, and PR and PR_ER
        /// are split by years since PR approval. Any other levy sets NCPFWAGE to 0 and calculates
        /// nothing, so CPFEE, CPFER and the variances stay unchanged for that period.
        /// </summary>
        private void DOCPF(string YTD_PERIOD, string FUND_LEVY, bool bWithTrans, DataRow drYTD, string bCalVar)
        {
            //get the age
            AGEOFEMPLOYEE = CalcAge(DOB, YTD_PERIOD);

            //Employee
            if ((FUND_LEVY == "CLASS1") || (FUND_LEVY == "COW") ||
                (FUND_LEVY == "CSM") || (FUND_LEVY == "NPE") || (FUND_LEVY == "PEN"))
            {
                if (FUND_LEVY == "CLASS1")
                    CFUND = "S";
                else
                    CFUND = FUND_LEVY;
                CheckCPFgroup(bWithTrans, CFUND, YTD_PERIOD, drYTD, bCalVar);
            }
            //PR ER 
            else if (FUND_LEVY == "PR_ER")
            {
                // PR years at the period: up to 1 gives PR1_ER, above 1 up to 2 gives PR2_ER,
                // beyond that PR3, the same category the PR levy uses. Example: approval in March
                // 2022 and period 202403 give 2.00, so PR2_ER.
                PRYEAR = GetPRYear(PR_APPROVE_DATE, YTD_PERIOD);
                if (PRYEAR <= 1)
                {
                    CFUND = "PR1_ER";
                }
                else if ((PRYEAR > 1) && (PRYEAR <= 2))
                {
                    CFUND = "PR2_ER";
                }
                else
                {
                    CFUND = "PR3";
                }
                CheckCPFgroup(bWithTrans, CFUND, YTD_PERIOD, drYTD, bCalVar);
            }
            //PR
            else if (FUND_LEVY == "PR")
            {
                // CPFGROUP is set to 4 before the lookup; CheckCPFPara or CheckCPFPara_NEW2007 may
                // set it again when their wage test passes.
                CPFGROUP = 4;
                PRYEAR = GetPRYear(PR_APPROVE_DATE, YTD_PERIOD);
                if (PRYEAR <= 1)
                {
                    CFUND = "PR1";
                }
                else if ((PRYEAR > 1) && (PRYEAR <= 2))
                {
                    CFUND = "PR2";
                }
                else
                {
                    CFUND = "PR3";
                }
                CheckCPFgroup(bWithTrans, CFUND, YTD_PERIOD, drYTD, bCalVar);
            }
            else
            {
                NCPFWAGE = 0;
            }

        }

        /// <summary>
        /// Short second stage: writes only CPFEE for each row, as annual extra CPF plus the
        /// absolute CPFEMP total, without subtracting voluntary amounts or IRREFUND refunds; other
        /// columns keep what RunEngine1 wrote.
        /// </summary>
        protected void RunEngine2ForProcessIras(bool bWithTrans, string CompanyCode, bool IsCpfMax, string BatchInd)
        {
            double nCPFEE = 0;
            // normal
            for (int i = 0; i < CALCULATEMAIN_TABLE.Rows.Count; i++)
            {
                DataRow dr = CALCULATEMAIN_TABLE.Rows[i];
                nCPFEE = RetrieveCPFEEForProcessIras(bWithTrans, dr["EMP_NO"].ToString(), NYEAR, CALCULATEMAIN_TABLE, BatchInd);
                dr["CPFEE"] = nCPFEE;
            }
        }

        /// <summary>
        /// Full second stage: loads the IR8APARA settings and profile, then for each employee sums
        /// allowances whose ALLOWNCE.IS_TAX is 2 from P_HTRX into the bonus. It fills VARIANCE,
        /// CPFEE, CPFER, VOLEMPEE, VOLEMPER and OVERSEA_CONT_EE from the Retrieve methods and
        /// finally applies the bonus-period adjustments in Retrieve_BONUSP.
        /// </summary>
        protected void RunEngine2(bool bWithTrans,string CompanyCode, bool IsCpfMax, string BatchInd)
        {
            double nCPFEE = 0;
            double nVolEmpEE = 0;
            double nVolEmpER = 0;
            double nVar = 0;
            double nOverseas =0;
            double nBonus = 0;

            // Iterates over a copy: UpdateBonusAndCPF may append 'L' rows to CALCULATEMAIN_TABLE
            // during the loop, and the copy keeps the count fixed while index i still matches the
            // original rows, which are never removed or reordered.
            DataTable dt = CALCULATEMAIN_TABLE.Copy();
            DataTable dt2 = new DataTable();
            DataTable dt3 = new DataTable();
            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            dicParams.Add("EMP_NO", "");
            dicParams.Add("PERIOD1", PERIOD1);
            dicParams.Add("PERIOD2", PERIOD2);
            dicParams.Add("YEAR", YEAR);
            dicParams.Add("ALLOW_CODE", "");
            

            //initialize
            NOTROUND = false;
            ISZEROAMT = false;
            IS_TAX = IS_IR21 ? "EA_IRA" : "IS_TAX";
            // Days in NYEAR, e.g. 366 for 2024 and 365 for 2025.
            NCALENDARDAY = DateTime.IsLeapYear(NYEAR) ? 366 : 365;
            ISTRUNC = false;
            EXCLUDEMEAL = false;
            LAST_YEAR = Convert.ToString(NYEAR - 1);
            MsgLog_Obj = (MsgLog_Obj == null) ? (new MESSAGELOG(_CONNECTIONS, _TRANSACTIONS)) : (MsgLog_Obj);

            ADSQRYTBLREFPARA = GetIR8APARA9999(bWithTrans, 9998);
            WWTABLEIR8APARA = GetIR8APARA(bWithTrans, NYEAR, CO_REG);
            // With IsCpfMax, an empty year and CO_REG lookup falls back to an IR8APARA lookup that
            // filters on the session's company code.
            if (IsCpfMax && (WWTABLEIR8APARA == null || WWTABLEIR8APARA.Rows.Count <= 0))
            {
                WWTABLEIR8APARA = GetIR8APARAByComp(bWithTrans, CompanyCode);
            }
            //get the most company with employees from employees code
            DataTable dtCompany = GetCompanyWithMostEmployees(bWithTrans, LIST_OF_EMPLOYEES);
            //get the profile code from the companies countries
            PROFILECODE = (dtCompany != null && dtCompany.Rows.Count > 0 && dtCompany.Rows[0]["COMPANYCODE"] != null) ?
                GetProfileCode(bWithTrans, dtCompany.Rows[0]["COMPANYCODE"].ToString(), COUNTRY) : "";

            string STRT_IS_BONUS_CPF = string.Empty;
            string STRT_IS_BONUS_PER = "190001";
            // A missing PAYPARA1 row for the profile is only logged; the run continues with the
            // same settings.
            if (!string.IsNullOrEmpty(PROFILECODE))
            {
                DataTable drPAYPARA1 = GetPAYPARA1(bWithTrans, PROFILECODE);
                if (drPAYPARA1.Rows.Count <= 0)
                {
                    MsgLog_Obj.LogThis("UNABLE TO LOCATE COMPANY YEAR DATABASE!", 0, "IRAS ADAPTER", NYEAR.ToString() + "01-12", CURRENTCYCLE, "PAYPARA1", "IRAS");
                }
            }

            // Missing IR8APARA settings are only logged, and not at all in IsCpfMax mode; the
            // bonus-period defaults below then stay in force.
            if ((WWTABLEIR8APARA == null || WWTABLEIR8APARA.Rows.Count <= 0) && !IsCpfMax)
            {
                MsgLog_Obj.LogThis("UNABLE TO LOCATE IR8APARA DATABASE!", 0, "IRAS ADAPTER", NYEAR.ToString() + "01-12", CURRENTCYCLE, "PAYPARA1", "IRAS");
            }

            // With settings present, PAID_1997_1998 decides whether allowance amounts are
            // restricted by BONUS_PERIOD; without settings every IS_TAX 2 amount counts and the
            // period defaults to 190001.
            if (WWTABLEIR8APARA != null & WWTABLEIR8APARA.Rows.Count > 0)
            {
                STRT_IS_BONUS_CPF = (WWTABLEIR8APARA != null && WWTABLEIR8APARA.Rows.Count >= 0 && WWTABLEIR8APARA.Rows[0]["PAID_1997_1998"] != null && !string.IsNullOrEmpty(WWTABLEIR8APARA.Rows[0]["PAID_1997_1998"].ToString())) ? WWTABLEIR8APARA.Rows[0]["PAID_1997_1998"].ToString() : "";
                STRT_IS_BONUS_PER = (WWTABLEIR8APARA != null && WWTABLEIR8APARA.Rows.Count >= 0 && WWTABLEIR8APARA.Rows[0]["BONUS_PERIOD"] != null && !string.IsNullOrEmpty(WWTABLEIR8APARA.Rows[0]["PAID_1997_1998"].ToString())) ? WWTABLEIR8APARA.Rows[0]["BONUS_PERIOD"].ToString() : "190001";
                
            }

            //loop variance calculated table
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                dicParams["EMP_NO"] = dr["EMP_NO"].ToString().Trim();
                nBonus = 0;
                // Per employee, sums AMT_EE (wrapped in Query.Decrypt according to
                // PayrollSession.IsEncrypt) for ALLOW transactions, grouped by period and pay
                // code, over PERIODIN or the PERIOD1..PERIOD2 range.
                string sSQL = "SELECT P_HTRX.EMPCODE, P_HTRX.PAYCODE, P_HTRX.PERIOD, COALESCE(SUM(" + Query.Decrypt("P_HTRX.AMT_EE", PayrollSession.IsEncrypt) + "), 0)  AS AMOUNT  FROM  P_HTRX WHERE " + (PERIODIN.ToString().Trim() != "" ? "P_HTRX.PERIOD IN ('" + PERIODIN + "')" : "P_HTRX.PERIOD BETWEEN " + DB.GetParamSyntax() + "PERIOD1 AND " + DB.GetParamSyntax() + "PERIOD2") + " AND P_HTRX.EMPCODE = " + DB.GetParamSyntax() + "EMP_NO AND P_HTRX.TRANSTYPE='ALLOW' GROUP BY P_HTRX.EMPCODE, P_HTRX.PERIOD , P_HTRX.PAYCODE ORDER BY P_HTRX.EMPCODE, P_HTRX.PERIOD , P_HTRX.PAYCODE ";
                DB.FillTable(sSQL, bWithTrans, ref dt2, dicParams);
                
                for (int j = 0; dt2 != null && j < dt2.Rows.Count; j++)
                {
                    //set the params values
                    dicParams["ALLOW_CODE"] = (dt2.Rows[j]["PAYCODE"] != null && !string.IsNullOrEmpty(dt2.Rows[j]["PAYCODE"].ToString())) ? dt2.Rows[j]["PAYCODE"].ToString().Trim() : "";

                    // Looks up each pay code's ALLOWNCE row for YEAR; only the first row is read,
                    // and dt3 is refilled through the same reference for every pay code.
                    sSQL = "SELECT TOP 1 * FROM ALLOWNCE WHERE ALLOW_CODE = " + DB.GetParamSyntax() + "ALLOW_CODE AND [YEAR] = " + DB.GetParamSyntax() + "YEAR ";
                    DB.FillTable(sSQL, bWithTrans, ref dt3, dicParams);

                    if (dt3 != null && dt3.Rows.Count > 0)
                    {
                        // Only codes whose IS_TAX is '2' add to nBonus. With the bonus-period
                        // setting 'T', the transaction period must be later than BONUS_PERIOD:
                        // 202403 counts against 202402, while 202402 does not.
                        if (!string.IsNullOrEmpty(dt3.Rows[0]["IS_TAX"].ToString()) && dt3.Rows[0]["IS_TAX"].ToString() == "2")
                        {

                            if (STRT_IS_BONUS_CPF == "T")
                            {
                                if (Convert.ToInt32(dt2.Rows[j]["PERIOD"].ToString()) > Convert.ToInt32(STRT_IS_BONUS_PER))
                                    nBonus += Convert.ToDouble(dt2.Rows[j]["AMOUNT"].ToString());
                            }
                            else nBonus += Convert.ToDouble(dt2.Rows[j]["AMOUNT"].ToString());
                        }
                    }
                    
                }

                // Adds the summed allowances to the employee's 'C' row BONUS before the CPF
                // figures are read.
                UpdateBonusAndCPF("C", dr["EMP_NO"].ToString(), nBonus, 0);

                // Each Retrieve call runs its own queries for this employee; RetrieveCPFEE
                // subtracts RetrieveNVolEmpee, which in turn may take the row's EMPEEVARIANCE
                // value.
                nCPFEE = RetrieveCPFEE(bWithTrans,dr["EMP_NO"].ToString(), NYEAR, CALCULATEMAIN_TABLE, BatchInd);
                nVolEmpEE = RetrieveNVolEmpee(bWithTrans, dr["EMP_NO"].ToString(), NYEAR, CALCULATEMAIN_TABLE);
                nVolEmpER = RetrieveNVolEmper(bWithTrans, dr["EMP_NO"].ToString(), NYEAR, CALCULATEMAIN_TABLE);
                nVar = RetrieveVariance(bWithTrans,dr["EMP_NO"].ToString(), NYEAR, CALCULATEMAIN_TABLE, BatchInd);
                nOverseas = Retrieve_Oversea(bWithTrans, dr["EMP_NO"].ToString(), NYEAR);

                // Results go into the original table at the same index as the copy's row.
                CALCULATEMAIN_TABLE.Rows[i]["VARIANCE"] = nVar;
                CALCULATEMAIN_TABLE.Rows[i]["CPFEE"] = nCPFEE;
                CALCULATEMAIN_TABLE.Rows[i]["CPFER"] = 0;
                CALCULATEMAIN_TABLE.Rows[i]["VOLEMPEE"] = nVolEmpEE;
                CALCULATEMAIN_TABLE.Rows[i]["VOLEMPER"] = nVolEmpER;
                CALCULATEMAIN_TABLE.Rows[i]["OVERSEA_CONT_EE"] = nOverseas;
                // Retrieve_BONUSP reads row 0 of WWTABLEIR8APARA without checking, so it runs only
                // when settings rows exist; its changes land on the 'C' and 'L' rows through
                // UpdateBonusAndCPF.
                if (WWTABLEIR8APARA != null & WWTABLEIR8APARA.Rows.Count > 0)
                    Retrieve_BONUSP(bWithTrans,dr["EMP_NO"].ToString(), NYEAR);

                
            }
        }

        //get data from table (table settings)
        private DataTable GetIR8APARA(bool bWithTrans, string CoReg)
        {
            // Year-only lookup, narrowed to CO_REG when PayrollSession.IsMcoVersion is '1'; a null
            // YEAR or CoReg is sent as an empty string.
            DataTable dt = new DataTable();
            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            dicParams.Add("YEAR", YEAR ?? "");
            dicParams.Add("CO_REG", CoReg ?? "");
            string sSQL = "SELECT * FROM IR8APARA WHERE [YEAR]=" + DB.GetParamSyntax() + "YEAR" + (PayrollSession.IsMcoVersion == "1" ? " AND CO_REG = " + DB.GetParamSyntax() + "CO_REG" : "");
            try
            {
                DB.FillTable(sSQL, bWithTrans, ref dt, dicParams);
            }
            catch (Exception ex)
            {
                // Failures are rethrown with the table name in the message and the original
                // exception inside.
                throw new Exception("Table open error: IR8APARA.", ex);
            }
            return dt;
        }
        /// <summary>
        /// Filters by the YEAR field and, when IsMcoVersion is '1', by the session's company code
        /// rather than by CO_REG.
        /// </summary>
        private DataTable GetIR8APARAByComp(bool bWithTrans, string CompCode)
        {
            DataTable dt = new DataTable();
            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            dicParams.Add("YEAR", YEAR);
            dicParams.Add("COMPANY_CODE", Convert.ToString(PayrollSession.sCompanyCode));
            string sSQL = string.Empty;
            if (PayrollSession.IsMcoVersion == "1")
                sSQL = "SELECT * FROM IR8APARA WHERE [YEAR] = " + DB.GetParamSyntax() + "YEAR AND COMPANY_CODE=" + DB.GetParamSyntax() + "COMPANY_CODE";
            else
                sSQL = "SELECT * FROM IR8APARA WHERE [YEAR] = " + DB.GetParamSyntax() + "YEAR ";
            try
            {
                DB.FillTable(sSQL, bWithTrans, ref dt, dicParams);
            }
            catch (Exception ex)
            {
                throw new Exception("Table open error: IR8APARA.", ex);
            }
            return dt;
        }

        //get data from table (table settings)
        public DataTable GetIR8APARA(bool bWithTrans, int YEAR, string CoReg)
        {
            // Filter by setting and year: outside MCO, year only; in MCO before 2017, year plus
            // session company code; from 2017, year plus CO_REG when CoReg is not the empty string
            // (null counts as given and is sent as ''), otherwise year only.
            DataTable dt = new DataTable();
            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            dicParams.Add("YEAR", YEAR);
            dicParams.Add("COMPANY_CODE", Convert.ToString(PayrollSession.sCompanyCode));
            dicParams.Add("CO_REG", CoReg ?? "");
            string sSQL = string.Empty;
            if (PayrollSession.IsMcoVersion == "1")
                if (YEAR < 2017)
                    sSQL = "SELECT * FROM IR8APARA WHERE [YEAR] = " + DB.GetParamSyntax() + "YEAR AND COMPANY_CODE=" + DB.GetParamSyntax() + "COMPANY_CODE";
                else if (CoReg != string.Empty)
                    sSQL = "SELECT * FROM IR8APARA WHERE [YEAR] = " + DB.GetParamSyntax() + "YEAR AND CO_REG = " + DB.GetParamSyntax() + "CO_REG";
                else sSQL = "SELECT * FROM IR8APARA WHERE [YEAR] = " + DB.GetParamSyntax() + "YEAR ";
            else
                sSQL = "SELECT * FROM IR8APARA WHERE [YEAR] = " + DB.GetParamSyntax() + "YEAR ";
            try
            {
                DB.FillTable(sSQL, bWithTrans, ref dt, dicParams);
            }
            catch (Exception ex)
            {
                throw new Exception("Table open error: IR8APARA.", ex);
            }
            return dt;
        }

        //get data from table (table settings)
        public DataTable GetIR8APARA9999(bool bWithTrans, int YEAR)
        {
            // Unfiltered lookup by an explicit year; RunEngine2 calls it with 9998.
            DataTable dt = new DataTable();
            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            dicParams.Add("YEAR", YEAR);
            string sSQL = "SELECT * FROM IR8APARA WHERE [YEAR] = " + DB.GetParamSyntax() + "YEAR";
            try
            {
                DB.FillTable(sSQL, bWithTrans, ref dt, dicParams);
            }
            catch (Exception ex)
            {
                throw new Exception("Table open error: IR8APARA.", ex);
            }
            return dt;
        }

        //get data from table (table employee)
        private DataTable GetCompanyWithMostEmployees(bool bWithTrans,string sEmployeeList)
        {
            // Returns at most one row, the COMPANYCODE with the highest employee count among
            // sEmployeeList, which is inserted into IN (...) as given.
            DataTable dt = new DataTable();
            string sSQL = "SELECT TOP 1 COMPANYCODE, COUNT(*) COUNTING FROM EMPLOYEE WHERE EMP_NO IN (" + sEmployeeList + ") GROUP BY COMPANYCODE ORDER BY COUNTING DESC ";
            try
            {
                DB.FillTable(sSQL, bWithTrans, ref dt);
            }
            catch (Exception ex)
            {
                throw new Exception("Table open error: EMPLOYEE.", ex);
            }
            return dt;
        }

        //get data from query (container)
        private string GetProfileCode(bool bWithTrans, string COMPANYCODE, string COUNTRY)
        {
            // The result starts empty; RunEngine2 treats an empty profile code as a reason to skip
            // the PAYPARA1 check.
            string sReturn = string.Empty;

            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            dicParams.Add("COMPANYCODE", COMPANYCODE);
            dicParams.Add("COUNTRY", COUNTRY);

            string sSQL = "SELECT TOP 1 [PROFILECODE] FROM COMPANIES_COUNTRIES WHERE [COMPANYCODE] = " + DB.GetParamSyntax() + "COMPANYCODE AND [COUNTRY] = " + DB.GetParamSyntax() + "COUNTRY ";
            try
            {
                DB.ExecuteScalar(sSQL, bWithTrans, ref sReturn,dicParams);
            }
            catch (Exception ex)
            {
                throw new Exception("Table open error: COMPANIES_COUNTRIES.", ex);
            }
            return sReturn;
        }

        //get data from table (table ytdempl)
        private DataTable GetYTDEMPL(bool bWithTrans)
        {
            DataTable dt = new DataTable();
            string sSQL = "SELECT * FROM YTDEMPL;";
            try
            {
                DB.FillTable(sSQL, bWithTrans, ref dt);
            }
            catch (Exception ex)
            {
                throw new Exception("Table open error: YTDEMPL.", ex);
            }
            return dt;
        }

        private DataTable GetPAYPARA1(bool bWithTrans,string PROFILECODE)
        {
            // Rows for the profile; RunEngine2 only checks whether any exist.
            DataTable dt = new DataTable();
            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            dicParams.Add("PROFILECODE", PROFILECODE);
            string sSQL = "SELECT * FROM PAYPARA1 WHERE PROFILECODE = " + DB.GetParamSyntax() + "PROFILECODE;";
            try
            {
                DB.FillTable(sSQL, bWithTrans, ref dt,dicParams);
            }
            catch (Exception ex)
            {
                throw new Exception("Table open error: PAYPARA1.", ex);
            }
            return dt;
        }

        private DataTable GetCPFTable(bool bWithTrans,string sTableName,string YEAR,string CPF_CAT)
        {
            // Rate rows for one year and category from the named table; sTableName is concatenated
            // into the SQL, and CheckCPFgroup passes only CPFNEW or CPFNEW2.
            DataTable dt = new DataTable();
            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            dicParams.Add("YEAR", YEAR);
            dicParams.Add("CPF_CAT", CPF_CAT);
            string sSQL = "SELECT * FROM " + sTableName + " WHERE [YEAR] = " + DB.GetParamSyntax() +"YEAR AND CPF_CAT = " + DB.GetParamSyntax() + "CPF_CAT; ";
            try
            {
                DB.FillTable(sSQL, bWithTrans, ref dt,dicParams);
            }
            catch (Exception ex)
            {
                throw new Exception("Table open error: " + sTableName + ".", ex);
            }
            return dt;
        }

        private DataTable GetYTDEMPLEmployee(string EMP_NO, string PERIOD1, string PERIOD2)
        {
            // Returns an empty table when LoadForOWLimtOnly reports false, so the period loop in
            // RunEngine1 simply does not run; the helper shares the class connection and
            // transaction.
            DataTable dt = new DataTable();
            Lorrerex.PayrollCore.DataAccess._YTDEMPL _YTDEMPL = new Lorrerex.PayrollCore.DataAccess._YTDEMPL(_CONNECTIONS, _TRANSACTIONS);
            _YTDEMPL.ClearDataSet();
            if (_YTDEMPL.LoadForOWLimtOnly(EMP_NO, PERIOD1, PERIOD2, PERIODIN))
            {
                dt = _YTDEMPL.GetDataSet.Tables[0];
            }
            return dt;
        }

        private DataTable GetCalculateMain(bool bWithTrans, string sPeriod1,string sPeriod2,string sAllQuery,char cType)
        {
            // One row per employee: trimmed identity fields, decrypted sums of CPFAWWAGE,
            // CPFOWWAGE, ACTUAL_AW_PAID (as PAID), EMPLOYERCPF and the absolute EMPLOYEECPF sum,
            // plus string '0' placeholders that the engines overwrite. cType becomes the TYPE
            // column ('C' in every call here), which UpdateBonusAndCPF matches on.
            DataTable dt = new DataTable();
            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            dicParams.Add("PERIOD1", sPeriod1 ?? "");
            dicParams.Add("PERIOD2", sPeriod2 ?? "");

            // The filter fragment follows the join condition directly, then either PERIODIN or the
            // inclusive PERIOD1..PERIOD2 range; ORDER BY EMP_NO fixes the row order that
            // RunEngine2 relies on when it writes back by index.
            string sSQL = "SELECT RTRIM(EMPLOYEE.EMP_NO) AS EMP_NO, RTRIM(EMPLOYEE.EMP_NAME) AS EMP_NAME, EMPLOYEE.FUND_AC_NO, EMPLOYEE.PR_APPROVE_DATE, EMPLOYEE.TERMINATION_DATE, EMPLOYEE.LAST_PAYMENT_DATE, EMPLOYEE.DOB, EMPLOYEE.FUND_LEVY, '0' VARIANCE, '0' VARIANCE_EE, '0' VARIANCE_ER, '0' EMPEEVARIANCE, '0' EMPERVARIANCE, '0' CPFMAX, '0' BONUS, '0' CEMPLOYEECPF, '0' CEMPLOYERCPF, '" + cType + "' [TYPE], '0' FUNDAMT, '0' CPFEE, '0' CPFER, '0' VOLEMPEE, '0' VOLEMPER, '0' OVERSEA_CONT_EE, COALESCE(SUM(" + Query.Decrypt("CPFAWWAGE", PayrollSession.IsEncrypt) + "), 0) CPFAWWAGE, COALESCE(SUM(" + Query.Decrypt("CPFOWWAGE", PayrollSession.IsEncrypt) + "), 0) CPFOWWAGE, ABS(COALESCE(SUM(" + Query.Decrypt("EMPLOYEECPF", PayrollSession.IsEncrypt) + "), 0)) SUMOFEMPLOYEECPF, COALESCE(SUM(" + Query.Decrypt("EMPLOYERCPF", PayrollSession.IsEncrypt) + "), 0) SUMOFEMPLOYERCPF, COALESCE(SUM(" + Query.Decrypt("ACTUAL_AW_PAID", PayrollSession.IsEncrypt) + "), 0) PAID, '0' CPFCAPPING,'0' NVARIANCE,'' EXCESS_PERIOD,0 CPFOWLIMIT FROM EMPLOYEE, YTDEMPL WHERE YTDEMPL.EMP_CODE = EMPLOYEE.EMP_NO " + sAllQuery + " AND " + (PERIODIN.ToString().Trim() != "" ? "YTDEMPL.PERIOD IN ('" + PERIODIN + "')" : " YTDEMPL.PERIOD >= " + DB.GetParamSyntax() + "PERIOD1 AND YTDEMPL.PERIOD <= " + DB.GetParamSyntax() + "PERIOD2 ") +
                            "GROUP BY EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, EMPLOYEE.PR_APPROVE_DATE, EMPLOYEE.FUND_AC_NO, EMPLOYEE.TERMINATION_DATE, EMPLOYEE.LAST_PAYMENT_DATE, EMPLOYEE.DOB, EMPLOYEE.FUND_LEVY, EMPLOYEE.PR_APPROVE_DATE ORDER BY EMP_NO ";
            try
            {
                DB.FillTable(sSQL, bWithTrans, ref dt, dicParams);
            }
            catch (Exception ex)
            {
                throw new Exception("Table open error: CALCULATE(TEMP TABLE).", ex);
            }
            return dt;
        }

        private DataTable GetCalculateMainDetail(bool bWithTrans, string sPeriod1, string sPeriod2, string sAllQuery, char cType)
        {
            // Per employee and period, with each amount taken from a correlated subquery over that
            // same period.
            DataTable dt = new DataTable();
            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            dicParams.Add("PERIOD1", sPeriod1 ?? "");
            dicParams.Add("PERIOD2", sPeriod2 ?? "");

            string sSQL = "SELECT  EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, EMPLOYEE.FUND_AC_NO, EMPLOYEE.PR_APPROVE_DATE, YTDEMPL.PERIOD, EMPLOYEE.TERMINATION_DATE, EMPLOYEE.LAST_PAYMENT_DATE, EMPLOYEE.DOB, EMPLOYEE.FUND_LEVY, EMPLOYEE.PR_APPROVE_DATE, '0' VARIANCE, '0' VARIANCE_EE, '0' VARIANCE_ER, '0' EMPEEVARIANCE, '0' EMPERVARIANCE, '0' CPFMAX, '0' BONUS, '0' CEMPLOYEECPF, '0' CEMPLOYERCPF, '" + cType + "' [TYPE], '0' FUNDAMT, '0' CPFEE, '0' VOLEMPEE, '0' OVERSEA_CONT_EE, (SELECT COALESCE(SUM(" + Query.Decrypt("Y1.CPFAWWAGE", PayrollSession.IsEncrypt) + "),\t\t\t0) FROM YTDEMPL Y1 WHERE Y1.EMP_CODE=EMPLOYEE.EMP_NO AND Y1.PERIOD=YTDEMPL.PERIOD) CPFAWWAGE, (SELECT COALESCE(SUM(" + Query.Decrypt("Y1.CPFOWWAGE", PayrollSession.IsEncrypt) + "),\t\t\t0) FROM YTDEMPL Y1 WHERE Y1.EMP_CODE=EMPLOYEE.EMP_NO AND Y1.PERIOD=YTDEMPL.PERIOD) CPFOWWAGE, (SELECT ABS(COALESCE(SUM(" + Query.Decrypt("Y1.EMPLOYEECPF", PayrollSession.IsEncrypt) + "),\t\t0)) FROM YTDEMPL Y1 WHERE Y1.EMP_CODE=EMPLOYEE.EMP_NO AND Y1.PERIOD=YTDEMPL.PERIOD) SUMOFEMPLOYEECPF, (SELECT COALESCE(SUM(" + Query.Decrypt("Y1.EMPLOYERCPF", PayrollSession.IsEncrypt) + "),\t\t0) FROM YTDEMPL Y1 WHERE Y1.EMP_CODE=EMPLOYEE.EMP_NO AND Y1.PERIOD=YTDEMPL.PERIOD) SUMOFEMPLOYERCPF, (SELECT COALESCE(SUM(" + Query.Decrypt("Y1.ACTUAL_AW_PAID", PayrollSession.IsEncrypt) + "),\t0) FROM YTDEMPL Y1 WHERE Y1.EMP_CODE=EMPLOYEE.EMP_NO AND Y1.PERIOD=YTDEMPL.PERIOD) PAID FROM EMPLOYEE, YTDEMPL WHERE YTDEMPL.EMP_CODE = EMPLOYEE.EMP_NO " +  sAllQuery + " AND " + (PERIODIN.ToString().Trim() != "" ? "YTDEMPL.PERIOD IN ('" + PERIODIN + "')" : " YTDEMPL.PERIOD >= " + DB.GetParamSyntax() + "PERIOD1 AND YTDEMPL.PERIOD <= " + DB.GetParamSyntax() + "PERIOD2 ") +
                            "GROUP BY EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, EMPLOYEE.PR_APPROVE_DATE, EMPLOYEE.FUND_AC_NO, YTDEMPL.PERIOD, EMPLOYEE.TERMINATION_DATE, EMPLOYEE.LAST_PAYMENT_DATE, EMPLOYEE.DOB, EMPLOYEE.FUND_LEVY, EMPLOYEE.PR_APPROVE_DATE ORDER BY EMP_NO ";
            try
            {
                DB.FillTable(sSQL, bWithTrans, ref dt, dicParams);
            }
            catch (Exception ex)
            {
                throw new Exception("Table open error: CALCULATE(TEMP TABLE).", ex);
            }
            return dt;
        }

        private DataTable GetCalculateYTDEMPL(bool bWithTrans, string sPeriod1, string sPeriod2, string sAllQuery)
        {
            // Per employee and period sums, ordered by employee and then period.
            DataTable dt = new DataTable();
            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            dicParams.Add("PERIOD1", sPeriod1 ?? "");
            dicParams.Add("PERIOD2", sPeriod2 ?? "");
            string sSQL = "SELECT EMPLOYEE.EMP_NO, EMPLOYEE.DOB, YTDEMPL.PERIOD, EMPLOYEE.FUND_LEVY, SUM(" + Query.Decrypt("YTDEMPL.CPFAWWAGE", PayrollSession.IsEncrypt) + ") AS CPFAWWAGE, SUM(" + Query.Decrypt("YTDEMPL.CPFOWWAGE", PayrollSession.IsEncrypt) + ") AS CPFOWWAGE, SUM(" + Query.Decrypt("YTDEMPL.ACTUAL_AW_PAID", PayrollSession.IsEncrypt) + ") AS PAID FROM EMPLOYEE, YTDEMPL WHERE YTDEMPL.EMP_CODE = EMPLOYEE.EMP_NO " + sAllQuery + " AND " + (PERIODIN.ToString().Trim() != "" ? "YTDEMPL.PERIOD IN ('" + PERIODIN + "')" : " YTDEMPL.PERIOD >= " + DB.GetParamSyntax() + "PERIOD1 AND YTDEMPL.PERIOD <= " + DB.GetParamSyntax() + "PERIOD2 ") + "GROUP BY YTDEMPL.PERIOD, EMPLOYEE.DOB, EMPLOYEE.FUND_LEVY, EMPLOYEE.EMP_NO ORDER BY EMPLOYEE.EMP_NO, YTDEMPL.PERIOD ";
            try
            {
                DB.FillTable(sSQL, bWithTrans, ref dt, dicParams);
            }
            catch (Exception ex)
            {
                throw new Exception("Table open error: CALCULATE(YTDEMPL TABLE).", ex);
            }
            return dt;
        }

        /// <summary>
        /// Sums the year's OW after capping each period separately, so no month counts more than
        /// its OWLIMIT. Example: 202401 rows with OW 5000 and 2000 make 7000, capped at 6800;
        /// 202402 with 6000 stays 6000; total 12800. The rows come from the EMP_NO, PERIOD1,
        /// PERIOD2 and PERIODIN fields.
        /// </summary>
        private double GetOWAWWage(string sPeriod1, string sPeriod2)
        {
            double nCPFOWWage = 0;
            double d1 = 0;
            string STRT_PERIOD = string.Empty;
            Lorrerex.PayrollCore.DataAccess._YTDEMPL _YTDEMPL = new Lorrerex.PayrollCore.DataAccess._YTDEMPL(_CONNECTIONS, _TRANSACTIONS);
            if (_YTDEMPL.LoadForOWLimtOnly(EMP_NO, PERIOD1, PERIOD2, PERIODIN))
            {
                _YTDEMPL.Rewind();
                STRT_PERIOD = _YTDEMPL.PERIOD;
                for (int i = 0; i < _YTDEMPL.RowCount; i++)
                {
                    // Rows with zero OW and zero employee and employer CPF are skipped entirely
                    // and do not close a period group.
                    if ((_YTDEMPL.CPFOWWAGE != 0 || _YTDEMPL.EMPLOYEECPF != 0) || (_YTDEMPL.EMPLOYERCPF != 0))
                    {
                        // Rows of the same period are summed; a new period closes the previous
                        // group through GetOWLIMIT, so rows of one period must arrive next to each
                        // other.
                        if (_YTDEMPL.PERIOD == STRT_PERIOD)
                            d1 += _YTDEMPL.CPFOWWAGE;
                        else
                        {
                            nCPFOWWage += GetOWLIMIT(STRT_PERIOD, d1);
                            d1 = _YTDEMPL.CPFOWWAGE;
                            STRT_PERIOD = _YTDEMPL.PERIOD;
                        }
                    }
                    _YTDEMPL.MoveNext();
                }
                // Closes the last open group; with no rows loaded the method returns 0.
                nCPFOWWage += GetOWLIMIT(STRT_PERIOD, d1);
            }
            return nCPFOWWage;
        }

        /// <summary>
        /// Caps one period's OW at that period's OWLIMIT: OW 7000 in 202412 gives 6800, while 5000
        /// stays 5000.
        /// </summary>
        private double GetOWLIMIT(string PERIOD, double NVALUE)
        {
            double funcResult = 0;
            if (NVALUE > GetCPFParameter((PERIOD), ("OWLIMIT")))
                funcResult = GetCPFParameter((PERIOD), ("OWLIMIT"));
            else
                funcResult = NVALUE;
            return funcResult;
        }

        /// <summary>
        /// Age in whole months divided by 12 and rounded to two places by lib.FltRound; the day of
        /// birth is ignored. Example: DOB July 1980 and period 202406 give 6 + 24288 − 23767 = 527
        /// months, so 43.92.
        /// </summary>
        private double CalcAge(DateTime DDATE, string YTD_PERIOD)
        {
            int YEAR, MONTH, DAY;
            double NAGE = 0;
            Library lib = new Library();
            YEAR = DDATE.Year;
            MONTH = DDATE.Month;
            DAY = DDATE.Day;
            NAGE = Convert.ToInt32(YTD_PERIOD.Substring(4,2)) + (Convert.ToInt32(YTD_PERIOD.Substring(0,4)) * 12 - (YEAR * 12 + MONTH));
            NAGE = lib.FltRound((NAGE / 12), 2);

            return NAGE;
        }

        /// <summary>
        /// Years since PR approval, measured at month granularity exactly like an age.
        /// </summary>
        private double GetPRYear(DateTime PR_APPROVE_DATE, string PERIOD)
        {
	        return CalcAge( PR_APPROVE_DATE, PERIOD );
        }

        /// <summary>
        /// Finds the rate row for this category and the employee's age band, applies the wage rule
        /// for the period and calculates CPF. Periods from 200707 read CPFNEW2 and earlier ones
        /// CPFNEW, both filtered by CPFYEAR rather than by the period's own year.
        /// </summary>
        private void CheckCPFgroup(bool bWithTrans, string CCPF_CAT, string PERIOD, DataRow dr, string bCalVar)
        {
            DataTable CPFQuery = new DataTable();
            if (Convert.ToInt32(PERIOD) >= Convert.ToInt32("200707"))
            {
                CPFQuery = GetCPFTable(bWithTrans,"CPFNEW2", CPFYEAR.ToString(),CCPF_CAT);
            }
            else
            {
                CPFQuery = GetCPFTable(bWithTrans,"CPFNEW",CPFYEAR.ToString(),CCPF_CAT);
            }
            //CPFNEW
            for (int ni = 0; ni < CPFQuery.Rows.Count; ni++)
            {
                double _AGE_FROM = (CPFQuery.Rows[ni] != null && CPFQuery.Rows[ni]["AGE_FROM"] != null && !string.IsNullOrEmpty(CPFQuery.Rows[ni]["AGE_FROM"].ToString())) ? Convert.ToDouble(CPFQuery.Rows[ni]["AGE_FROM"].ToString()) : 0;
                double _AGE_TO = (CPFQuery.Rows[ni] != null && CPFQuery.Rows[ni]["AGE_TO"] != null && !string.IsNullOrEmpty(CPFQuery.Rows[ni]["AGE_TO"].ToString())) ? Convert.ToDouble(CPFQuery.Rows[ni]["AGE_TO"].ToString()) : 0;
                // An AGE_TO of 0 or empty means no upper bound. The first band in returned order
                // that contains the age is used and the loop stops; if none matches, CalculateCPF
                // is not called and EMPLOYEECPFPAY and EMPLOYERCPFPAY keep their previous values.
                if (AGEOFEMPLOYEE >= _AGE_FROM && (AGEOFEMPLOYEE <= _AGE_TO || _AGE_TO == 0))
                {
                    //check parameters
                    if (Convert.ToInt32(PERIOD) <= Convert.ToInt32("200706"))
                    {//Before Dec 07
                        CheckCPFPara(CPFQuery.Rows[ni], dr);
                        CalculateCPF(bCalVar);
                    }
                    else
                    {
                        //After Dec 07
                        CheckCPFPara_NEW2007(CPFQuery.Rows[ni], dr, bCalVar);
                        CalculateCPF(bCalVar);
                    }


                    break;
                }
            }
        }

        /// <summary>
        /// When this period's AW plus OW reaches SALARY_FROM4, the percentages become EMP_R4 and
        /// EMP_E4 plus any EMPVOL voluntary rates for the employee and period. Below that threshold
        /// the percentages keep whatever earlier calls left in the fields.
        /// </summary>
        protected void CheckCPFPara(DataRow drCPF, DataRow drYTD)
        {
            //nCPFAWWage, nCPFOWWage
            double nCPFAWWage = (drYTD != null && drYTD["CPFAWWAGE"] != null && !string.IsNullOrEmpty(drYTD["CPFAWWAGE"].ToString()) && lib.isNumeric(drYTD["CPFAWWAGE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(drYTD["CPFAWWAGE"].ToString()) : 0;
            double nCPFOWWage = (drYTD != null && drYTD["CPFOWWAGE"] != null && !string.IsNullOrEmpty(drYTD["CPFOWWAGE"].ToString()) && lib.isNumeric(drYTD["CPFOWWAGE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(drYTD["CPFOWWAGE"].ToString()) : 0;
            double nCPFAWWageAmount = (drCPF != null && drCPF["SALARY_FROM4"] != null && !string.IsNullOrEmpty(drCPF["SALARY_FROM4"].ToString()) && lib.isNumeric(drCPF["SALARY_FROM4"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(drCPF["SALARY_FROM4"].ToString()) : 0;
            double nEMP_R4 = (drCPF != null && drCPF["EMP_R4"] != null && !string.IsNullOrEmpty(drCPF["EMP_R4"].ToString()) && lib.isNumeric(drCPF["EMP_R4"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(drCPF["EMP_R4"].ToString()) : 0;
            double nEMP_E4 = (drCPF != null && drCPF["EMP_E4"] != null && !string.IsNullOrEmpty(drCPF["EMP_E4"].ToString()) && lib.isNumeric(drCPF["EMP_E4"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(drCPF["EMP_E4"].ToString()) : 0;

            string STRT_PERIOD = (drYTD != null && drYTD["PERIOD"] != null && !string.IsNullOrEmpty(drYTD["PERIOD"].ToString())) ? drYTD["PERIOD"].ToString() : "190001";

            if ((nCPFAWWage + nCPFOWWage) >= nCPFAWWageAmount)
            {//satisfied condition
                CPFGROUP = 4;
                NVOLER = 0;
                NVOLEE = 0;

                // Voluntary rates stay 0 when EMPVOL has no row for the employee and period.
                Lorrerex.PayrollCore.DataAccess._EMPVOL _EMPVOL = new Lorrerex.PayrollCore.DataAccess._EMPVOL(_CONNECTIONS, _TRANSACTIONS);
                if (_EMPVOL.LoadByKey(EMP_NO, STRT_PERIOD))
                {
                    _EMPVOL.Rewind();
                    NVOLEE = _EMPVOL.EE_VOL;
                    NVOLER = _EMPVOL.ER_VOL;
                }

                EMPER_PERCENTAGE = nEMP_R4 + NVOLER;
                EMPEE_PERCENTAGE = nEMP_E4 + NVOLEE;
            }
        }

        /// <summary>
        /// The 200707-onward rule: optionally rebuilds the wage, then sets the percentages from
        /// S5_OW_ER and S5_AW_EE plus voluntary rates when the wage or the variance exceeds
        /// SALARY_TO5.
        /// </summary>
        protected void CheckCPFPara_NEW2007(DataRow drCPF, DataRow drYTD, string CalVar)
        {
            //nCPFAWWage, nCPFOWWage
            double nCPFAWWage = (drYTD != null && drYTD["CPFAWWAGE"] != null && !string.IsNullOrEmpty(drYTD["CPFAWWAGE"].ToString()) && lib.isNumeric(drYTD["CPFAWWAGE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(drYTD["CPFAWWAGE"].ToString()) : 0;
            double nCPFOWWage = (drYTD != null && drYTD["CPFOWWAGE"] != null && !string.IsNullOrEmpty(drYTD["CPFOWWAGE"].ToString()) && lib.isNumeric(drYTD["CPFOWWAGE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(drYTD["CPFOWWAGE"].ToString()) : 0;
            double nCPFMAXAmount = (drCPF != null && drCPF["SALARY_TO5"] != null && !string.IsNullOrEmpty(drCPF["SALARY_TO5"].ToString()) && lib.isNumeric(drCPF["SALARY_TO5"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(drCPF["SALARY_TO5"].ToString()) : 0;
            double nEMP_R5 = (drCPF != null && drCPF["S5_OW_ER"] != null && !string.IsNullOrEmpty(drCPF["S5_OW_ER"].ToString()) && lib.isNumeric(drCPF["S5_OW_ER"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(drCPF["S5_OW_ER"].ToString()) : 0;
            double nEMP_E5 = (drCPF != null && drCPF["S5_AW_EE"] != null && !string.IsNullOrEmpty(drCPF["S5_AW_EE"].ToString()) && lib.isNumeric(drCPF["S5_AW_EE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(drCPF["S5_AW_EE"].ToString()) : 0;

            string STRT_PERIOD = (drYTD != null && drYTD["PERIOD"] != null && !string.IsNullOrEmpty(drYTD["PERIOD"].ToString())) ? drYTD["PERIOD"].ToString() : "190001";

            double nActualAWWage = (drYTD != null && drYTD["ACTUAL_AW_PAID"] != null && !string.IsNullOrEmpty(drYTD["ACTUAL_AW_PAID"].ToString()) && lib.isNumeric(drYTD["ACTUAL_AW_PAID"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(drYTD["ACTUAL_AW_PAID"].ToString()) : 0;

            // Only in 'cpf' mode is the wage rebuilt here, as capped OW plus actual AW paid: OW
            // 7000 and actual AW 1000 in 202412 give 6800 + 1000 = 7800. In 'var' mode NCPFWAGE
            // keeps the value the caller set.
            if (CalVar == "cpf")
            {
                NCPFWAGE = GetOWLIMIT(drYTD["PERIOD"].ToString(), nCPFOWWage);
                NCPFWAGE += nActualAWWage;
            }

            // Qualifies when this period's AW plus OW, or the absolute NVARIANCE, exceeds
            // SALARY_TO5; otherwise the percentages stay as previously set.
            if ((((nCPFAWWage + nCPFOWWage) > nCPFMAXAmount)) || (Math.Abs(NVARIANCE) > nCPFMAXAmount))
            {//satisfied condition
                CPFGROUP = 4;
                NVOLER = 0;
                NVOLEE = 0;

                Lorrerex.PayrollCore.DataAccess._EMPVOL _EMPVOL = new Lorrerex.PayrollCore.DataAccess._EMPVOL(_CONNECTIONS, _TRANSACTIONS);
                if (_EMPVOL.LoadByKey(EMP_NO, STRT_PERIOD))
                {
                    _EMPVOL.Rewind();
                    NVOLEE = _EMPVOL.EE_VOL;
                    NVOLER = _EMPVOL.ER_VOL;
                }

                EMPER_PERCENTAGE = nEMP_R5 + NVOLER;
                EMPEE_PERCENTAGE = nEMP_E5 + NVOLEE;
            }
        }

        /// <summary>
        /// Monthly OW limit used from 2016: 202309 to 202312 gives 6300, 2024 gives 6800, 2025
        /// gives 7400, 202601 onward gives 8000, and any other period, including 201601 to 202308,
        /// gives 6000.
        /// </summary>
        private int GetOWWAGELIMIT(string Period)
        {
            int nFuncResult = 0;
            if (Convert.ToInt32(Period) >= Convert.ToInt32("202309") && (Convert.ToInt32(Period) <= Convert.ToInt32("202312"))) 
                nFuncResult = 6300; 
            else if (Convert.ToInt32(Period) >= Convert.ToInt32("202401") && (Convert.ToInt32(Period) <= Convert.ToInt32("202412"))) 
                nFuncResult = 6800; 
            else if (Convert.ToInt32(Period) >= Convert.ToInt32("202501") && (Convert.ToInt32(Period) <= Convert.ToInt32("202512"))) 
                nFuncResult = 7400; 
            else if (Convert.ToInt32(Period) >= Convert.ToInt32("202601")) 
                nFuncResult = 8000; 
            else nFuncResult = 6000; 
            return nFuncResult;
        }

        /// <summary>
        /// Returns a fixed amount for CPARAM and a yyyymm period. Branches are tested in order, so
        /// the newer ranges are checked before the older year-based fallbacks; an unknown CPARAM is
        /// logged and yields 0.
        /// </summary>
        protected double GetCPFParameter(string CPFPERIOD, string CPARAM)
        {
            double STRT_RETURN = 0;
            // Examples: 201505 gives 5500, 200806 falls to the 2006-onward branch and gives 5000,
            // and 202412 gives GetOWWAGELIMIT's 6800.
            if (CPARAM == "OWLIMITGOV")
            {
                if (int.Parse(CPFPERIOD) >= int.Parse("201601"))
                    STRT_RETURN = GetOWWAGELIMIT(CPFPERIOD);
                else if(int.Parse(CPFPERIOD) >= int.Parse("201109"))
                    STRT_RETURN = 5500;
                else if(int.Parse(CPFPERIOD) <= int.Parse("200312"))
                    STRT_RETURN = 7000;
                else if(CPFPERIOD.Substring(0, 4) == "2004")
                    STRT_RETURN = 6000;
                else if(CPFPERIOD.Substring(0, 4) == "2005")
                    STRT_RETURN = 5500;
                else if(int.Parse(CPFPERIOD.Substring(0, 4)) >= int.Parse("2006"))
                    STRT_RETURN = 5000;
            }
            else if (CPARAM == "OWLIMIT")
            {
                // Examples: 201505 gives 5000, 200806 gives 4500, 200412 gives 5500, and 202412
                // gives GetOWWAGELIMIT's 6800.
                if (int.Parse(CPFPERIOD) >= int.Parse("201601"))
                    STRT_RETURN = GetOWWAGELIMIT(CPFPERIOD);
                else if(int.Parse(CPFPERIOD) >= int.Parse("201109"))
                    STRT_RETURN = 5000;
                else if(int.Parse(CPFPERIOD) <= int.Parse("200312"))
                    STRT_RETURN = 6000;
                else if(CPFPERIOD.Substring(0, 4) == "2004")
                    STRT_RETURN = 5500;
                else if(CPFPERIOD.Substring(0, 4) == "2005")
                    STRT_RETURN = 5000;
                else if(int.Parse(CPFPERIOD.Substring(0, 4)) >= int.Parse("2006"))
                    STRT_RETURN = 4500;
            }
            else if (CPARAM == "OWAW")
            {
                // Within 201109 to 201112 the capping depends on the employee's dates: no
                // termination date (1 January 1900) gives 79333, a termination date with a last
                // payment before 201109 gives 76500, and otherwise 79333.
                if (int.Parse(CPFPERIOD) >= int.Parse("201109") && (int.Parse(CPFPERIOD) <= int.Parse("201112")))
                {
                    string STRT_PER7 = _TERMINATION_DATE.Year.ToString() + _TERMINATION_DATE.Month.ToString().PadLeft(2, '0');
                    string STRT_PER8 = _LAST_PAYMENT_DATE.Year.ToString() + _LAST_PAYMENT_DATE.Month.ToString().PadLeft(2, '0');

                    if (_TERMINATION_DATE == DateTime.Parse("01/01/1900"))
                        STRT_RETURN = 79333;
                    else if ((_LAST_PAYMENT_DATE != DateTime.Parse("01/01/1900"))
                        && Convert.ToInt32(STRT_PER8) < Convert.ToInt32("201109"))
                        STRT_RETURN = 76500;    // CPFCAPPING
                    else STRT_RETURN = 79333;   // CPFCAPPING
                }
                else if (int.Parse(CPFPERIOD) >= int.Parse("201601"))
                    STRT_RETURN = 102000;// CPFCAPPING
                else if (int.Parse(CPFPERIOD) >= int.Parse("201201"))
                    STRT_RETURN = 85000;// CPFCAPPING
                else if (int.Parse(CPFPERIOD) <= int.Parse("200312"))
                    STRT_RETURN = 100000;// CPFCAPPING
                else if (CPFPERIOD.Substring(0, 4) == "2004") 
                    STRT_RETURN = 93500;// CPFCAPPING
                else if (CPFPERIOD.Substring(0, 4) == "2005") 
                    STRT_RETURN = 85000;// CPFCAPPING
                else if (int.Parse(CPFPERIOD.Substring(0, 4)) >= int.Parse("2006"))
                    STRT_RETURN = 76500;// CPFCAPPING
            }
            else if (CPARAM == "OW")
            {
                // The 2023-onward ranges are tested first; then 201109 to 201112 gives 23333,
                // 201201 to 202212 gives 60000, and older periods fall through to the year-based
                // values.
                if (int.Parse(CPFPERIOD) >= int.Parse("202301") && (int.Parse(CPFPERIOD) <= int.Parse("202312")))
                    STRT_RETURN = 73200;
                else if (int.Parse(CPFPERIOD) >= int.Parse("202401") && (int.Parse(CPFPERIOD) <= int.Parse("202412")))
                    STRT_RETURN = 81600;
                else if (int.Parse(CPFPERIOD) >= int.Parse("202501") && (int.Parse(CPFPERIOD) <= int.Parse("202512")))
                    STRT_RETURN = 88800;
                else if (int.Parse(CPFPERIOD) >= int.Parse("202601"))
                    STRT_RETURN = 96000;
                else if (int.Parse(CPFPERIOD) >= int.Parse("201109") && (int.Parse(CPFPERIOD) <= int.Parse("201112")))
                {
                    STRT_RETURN = 23333;
                }
                else if (int.Parse(CPFPERIOD) >= int.Parse("201201"))
                    STRT_RETURN = 60000;
                else if (int.Parse(CPFPERIOD) <= int.Parse("200312")) 
                    STRT_RETURN = 72000;
                else if (CPFPERIOD.Substring(0, 4) == "2004") 
                    STRT_RETURN = 66000;
                else if (CPFPERIOD.Substring(0, 4) == "2005") 
                    STRT_RETURN = 60000;
                else if (int.Parse(CPFPERIOD.Substring(0, 4)) >= int.Parse("2006")) 
                    STRT_RETURN = 54000;
            }
            else if (CPARAM == "PERCENT")
            {
                // Percentage by period: up to 200312 gives 40, 2004 gives 33, and 2005 onward
                // gives 30.
                if (int.Parse(CPFPERIOD) <= int.Parse("200312")) 
                    STRT_RETURN = 40;
                else if (CPFPERIOD.Substring(0, 4) == "2004") 
                    STRT_RETURN = 33;
                else if (int.Parse(CPFPERIOD.Substring(0, 4)) >= int.Parse("2005")) 
                    STRT_RETURN = 30;
            }
            else
            {
                // An unknown parameter is logged through a new MESSAGELOG on the class connection
                // and 0 is returned.
                MESSAGELOG MyObjLog = new MESSAGELOG(_CONNECTIONS, _TRANSACTIONS);
                MyObjLog.LogThis("INVALID CPF PARAMETER: " + CPARAM + " @ GETCPFPARAMETER() - CPF.CS", 0, "CPF.CS", CPFPERIOD, CURRENTCYCLE, "SYSTEM", "PROCESS");
                MyObjLog = null;

            }

            return STRT_RETURN;
        }

        double nTotalCPF = 0;
        /// <summary>
        /// CPFEE and CPFER are the per-employee 'cpf' accumulators reset in RunEngine1; ACUTAL_CPF
        /// is written only in 'cap' mode.
        /// </summary>
        double CPFEE = 0;
        double CPFER = 0;
        double ACUTAL_CPF = 0;
        /// <summary>
        /// The employee share is floored and the combined share is rounded half away from zero,
        /// with the employer getting the remainder. Example: wage 1234.56 at 20 percent EE and 17
        /// percent ER gives floor(246.912) = 246, round(456.7872) = 457, and ER 457 − 246 = 211.
        /// </summary>
        protected void CalculateCPF(string CalVar)
        {
            EMPLOYEECPFPAY = NCPFWAGE * (EMPEE_PERCENTAGE / 100);
            EMPLOYEECPFPAY = Math.Floor(EMPLOYEECPFPAY);
            EMPLOYERCPFPAY = NCPFWAGE * ((EMPER_PERCENTAGE + EMPEE_PERCENTAGE) / 100);
            EMPLOYERCPFPAY = Math.Round(EMPLOYERCPFPAY, 0, MidpointRounding.AwayFromZero);
            EMPLOYERCPFPAY = EMPLOYERCPFPAY - EMPLOYEECPFPAY;
            
            // 'var' adds to the running variances and forces the employee side positive, 'cpf'
            // accumulates per-period contributions, 'cap' keeps only the latest total, and any
            // other mode leaves just EMPLOYEECPFPAY and EMPLOYERCPFPAY set.
            if (CalVar == "var")
            {
                EMPEEVARIANCE = EMPEEVARIANCE + EMPLOYEECPFPAY;
                EMPERVARIANCE = EMPERVARIANCE + EMPLOYERCPFPAY;
                EMPEEVARIANCE = Math.Abs(EMPEEVARIANCE);
            }
            else if (CalVar == "cpf")
            {
                CPFEE += EMPLOYEECPFPAY;
                CPFER += EMPLOYERCPFPAY;
            }
            else if (CalVar == "cap")
            {
                ACUTAL_CPF = Math.Abs(EMPLOYEECPFPAY) + EMPLOYERCPFPAY;
            }
        }

        /// <summary>
        /// Voluntary employer CPF minus the absolute IRREFUND employer refund for the batch,
        /// floored at 0: 300 − |−120| gives 180, and 100 − 200 gives 0.
        /// </summary>
        public double RetrieveVariance(bool bWithTrans, string EMP_NO, int YEAR, DataTable dt, string BatchInd)
        {
            double nvar = this.RetrieveNVolEmper(bWithTrans, EMP_NO, YEAR, dt) - Math.Abs(this.RetrieveAdjustmentER(bWithTrans, EMP_NO, YEAR, BatchInd));
            return nvar < 0 ? 0 : nvar;
        }

        /// <summary>
        /// Employee CPF: extra CPF from annual allowances plus the absolute CPFEMP total, minus
        /// voluntary employee CPF and the absolute IRREFUND employee refund for the batch, floored
        /// at 0. Example: 0 + 5000 − 300 − 200 gives 4500.
        /// </summary>
        public double RetrieveCPFEE(bool bWithTrans, string EMP_NO, int YEAR, DataTable dt, string BatchInd)
        {
            double nvar = this.RetrieveNExtraCPF(bWithTrans, EMP_NO, NYEAR) + Math.Abs(this.Retrieve_SumOfCPFEE(bWithTrans, EMP_NO, NYEAR)) - this.RetrieveNVolEmpee(bWithTrans, EMP_NO, NYEAR, CALCULATEMAIN_TABLE) - Math.Abs(this.RetrieveAdjustmentEE(bWithTrans, EMP_NO, NYEAR, BatchInd));
            return nvar < 0 ? 0 : nvar;
        }
        /// <summary>
        /// Same as RetrieveCPFEE without subtracting voluntary CPF or refunds.
        /// </summary>
        public double RetrieveCPFEEForProcessIras(bool bWithTrans, string EMP_NO, int YEAR, DataTable dt, string BatchInd)
        {
            double nvar = this.RetrieveNExtraCPF(bWithTrans, EMP_NO, NYEAR) + Math.Abs(this.Retrieve_SumOfCPFEE(bWithTrans, EMP_NO, NYEAR));
            return nvar < 0 ? 0 : nvar;
        }

        /// <summary>
        /// Sum of IRREFUND.EE_REFUND for the employee, year and batch in REC_ID; any query error
        /// yields 0 instead of propagating.
        /// </summary>
        public double RetrieveAdjustmentEE(bool bWithTrans, string EMP_NO, int YEAR, string BatchInd)
        {
            double db_DX8Adj = 0;

            string STR_QRY1 = "SELECT COALESCE(SUM(EE_REFUND), 0) FROM IRREFUND WHERE EMPCODE = " + DB.GetParamSyntax() + "EMP_NO AND YEAR1 = " + DB.GetParamSyntax() + "YEAR AND REC_ID=" + DB.GetParamSyntax() + "REC_ID";
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("EMP_NO", EMP_NO);
            dict.Add("YEAR", YEAR);
            dict.Add("REC_ID", BatchInd);

            try
            {
                DB.ExecuteScalar(STR_QRY1, bWithTrans, ref db_DX8Adj, dict);
            }
            catch
            {
                db_DX8Adj = 0;
            }

            return db_DX8Adj;
        }

        /// <summary>
        /// Employer counterpart of RetrieveAdjustmentEE, summing ER_REFUND; errors likewise yield
        /// 0.
        /// </summary>
        public double RetrieveAdjustmentER(bool bWithTrans, string EMP_NO, int YEAR, string BatchInd)
        {
            double db_DX8Adj = 0;

            string STR_QRY1 = "SELECT COALESCE(SUM(ER_REFUND), 0) FROM IRREFUND WHERE EMPCODE = " + DB.GetParamSyntax() + "EMP_NO AND YEAR1 = " + DB.GetParamSyntax() + "YEAR  AND REC_ID=" + DB.GetParamSyntax() + "REC_ID";
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("EMP_NO", EMP_NO);
            dict.Add("YEAR", YEAR);
            dict.Add("REC_ID", BatchInd);
            try
            {
                DB.ExecuteScalar(STR_QRY1, bWithTrans, ref db_DX8Adj ,dict);
            }
            catch
            {
                db_DX8Adj = 0;
            }

            return db_DX8Adj;
        }

        /// <summary>
        /// Voluntary employee CPF: the absolute YTDEMPL NSPDAILY total, replaced by
        /// IRDX8A.OTHER_CPFEE when that record's ID_TYPE is 'T', or otherwise by a positive
        /// EMPEEVARIANCE from the employee's row in dt.
        /// </summary>
        public double RetrieveNVolEmpee(bool bWithTrans, string EMP_NO, int YEAR, DataTable dt)
        {
            double nvalue = 0;
            double nvar = 0, nvar1 = 0;

            string STRT_IDTYPE = String.Empty;

            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            dicParams.Add("EMP_NO", EMP_NO);
            dicParams.Add("PERIOD1", PERIOD1);
            dicParams.Add("PERIOD2", PERIOD2);
            dicParams.Add("YEAR", YEAR);

            // ABS is applied to the sum, so mixed signs net out before the sign is dropped: 100
            // and −30 give 70.
            string sSQL = "SELECT ABS(COALESCE(SUM(" + Query.Decrypt("YTDEMPL.NSPDAILY", PayrollSession.IsEncrypt) + "), 0)) AS VOLEMPEE FROM  YTDEMPL WHERE " + (PERIODIN.ToString().Trim() != "" ? "YTDEMPL.PERIOD IN ('" + PERIODIN + "')" : "YTDEMPL.PERIOD >= " + DB.GetParamSyntax() + "PERIOD1 AND YTDEMPL.PERIOD <= " + DB.GetParamSyntax() + "PERIOD2") + " AND EMP_CODE = " + DB.GetParamSyntax() + "EMP_NO GROUP BY YTDEMPL.EMP_CODE ORDER BY YTDEMPL.EMP_CODE ";
            DB.ExecuteScalar(sSQL,bWithTrans, ref nvalue, dicParams);

            // The first IRDX8A record for the employee and year decides the source; a non-numeric
            // OTHER_CPFEE keeps the YTD total.
            sSQL = "SELECT TOP 1 * FROM IRDX8A WHERE EMPCODE=" + DB.GetParamSyntax() + "EMP_NO AND [YEAR] = " + DB.GetParamSyntax() + "YEAR ";
            DataTable dt2 = new DataTable();
            DB.FillTable(sSQL, bWithTrans, ref dt2, dicParams);
            if (dt2 != null && dt2.Rows.Count > 0)
            {
                STRT_IDTYPE = (dt2.Rows[0]["ID_TYPE"] != null && !string.IsNullOrEmpty(dt2.Rows[0]["ID_TYPE"].ToString())) ? dt2.Rows[0]["ID_TYPE"].ToString().Trim() : "";
                if (STRT_IDTYPE == "T")
                    nvalue = (dt2.Rows[0]["OTHER_CPFEE"] != null && !string.IsNullOrEmpty(dt2.Rows[0]["OTHER_CPFEE"].ToString()) && lib.isNumeric(dt2.Rows[0]["OTHER_CPFEE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(dt2.Rows[0]["OTHER_CPFEE"].ToString()) : nvalue;
            }

            // Without a 'T' record, a positive EMPEEVARIANCE on the employee's row replaces the
            // YTD figure; zero or negative leaves it unchanged.
            if (STRT_IDTYPE != "T")
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Quotes in the employee number are doubled for DataTable.Select, and only the
                    // first matching row is read.
                    DataRow[] dr = dt.Select("EMP_NO='" + EMP_NO.Trim().Replace("'", "''") + "'");
                    if (dr != null && dr.GetUpperBound(0) >= 0)
                    {
                        nvar = (dr[0]["EMPEEVARIANCE"] != null && !string.IsNullOrEmpty(dr[0]["EMPEEVARIANCE"].ToString()) && lib.isNumeric(dr[0]["EMPEEVARIANCE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(dr[0]["EMPEEVARIANCE"].ToString()) : 0;
                        nvar1 = (dr[0]["EMPERVARIANCE"] != null && !string.IsNullOrEmpty(dr[0]["EMPERVARIANCE"].ToString()) && lib.isNumeric(dr[0]["EMPERVARIANCE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(dr[0]["EMPERVARIANCE"].ToString()) : 0;
                        if (nvar != 0)
                        {
                            if (nvar > 0)
                                nvalue = Math.Abs(nvar);
                        }
                    }
                }

            }

            return nvalue;
        }

        /// <summary>
        /// Employer counterpart: NSPRATE total, RECORD_INDICATOR instead of ID_TYPE, OTHER_CPFER,
        /// and a positive EMPERVARIANCE as the override.
        /// </summary>
        public double RetrieveNVolEmper(bool bWithTrans, string EMP_NO, int YEAR, DataTable dt)
        {
            double nvalue = 0;
            double nvar=0,nvar1=0;

            string STRT_IDTYPE = String.Empty;

            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            dicParams.Add("EMP_NO", EMP_NO);
            dicParams.Add("PERIOD1", PERIOD1);
            dicParams.Add("PERIOD2", PERIOD2);
            dicParams.Add("YEAR", YEAR);

            string sSQL = "SELECT ABS(COALESCE(SUM(" + Query.Decrypt("YTDEMPL.NSPRATE", PayrollSession.IsEncrypt) + " ), 0)) AS VOLEMPER FROM  YTDEMPL WHERE " + (PERIODIN.ToString().Trim() != "" ? "YTDEMPL.PERIOD IN ('" + PERIODIN + "')" : "YTDEMPL.PERIOD >= " + DB.GetParamSyntax() + "PERIOD1 AND YTDEMPL.PERIOD <= " + DB.GetParamSyntax() + "PERIOD2") + " AND EMP_CODE = " + DB.GetParamSyntax() + "EMP_NO GROUP BY YTDEMPL.EMP_CODE ORDER BY YTDEMPL.EMP_CODE ";
            DB.ExecuteScalar(sSQL, bWithTrans, ref nvalue, dicParams);

            sSQL = "SELECT TOP 1 * FROM IRDX8A WHERE EMPCODE=" + DB.GetParamSyntax() + "EMP_NO AND [YEAR] = " + DB.GetParamSyntax() + "YEAR ";
            DataTable dt2 = new DataTable();
            DB.FillTable(sSQL, bWithTrans, ref dt2, dicParams);
            if (dt2 != null && dt2.Rows.Count > 0)
            {
                STRT_IDTYPE = (dt2.Rows[0]["RECORD_INDICATOR"] != null && !string.IsNullOrEmpty(dt2.Rows[0]["RECORD_INDICATOR"].ToString())) ? dt2.Rows[0]["RECORD_INDICATOR"].ToString().Trim() : "";
                if (STRT_IDTYPE == "T")
                    nvalue = (dt2.Rows[0]["OTHER_CPFER"] != null && !string.IsNullOrEmpty(dt2.Rows[0]["OTHER_CPFER"].ToString()) && lib.isNumeric(dt2.Rows[0]["OTHER_CPFER"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(dt2.Rows[0]["OTHER_CPFER"].ToString()) : nvalue;
            }

            if (STRT_IDTYPE != "T")
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    DataRow[] dr = dt.Select("EMP_NO='" + EMP_NO.Trim().Replace("'", "''") + "'");
                    if (dr != null && dr.GetUpperBound(0) >= 0)
                    {
                        nvar = (dr[0]["EMPEEVARIANCE"] != null && !string.IsNullOrEmpty(dr[0]["EMPEEVARIANCE"].ToString()) && lib.isNumeric(dr[0]["EMPEEVARIANCE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(dr[0]["EMPEEVARIANCE"].ToString()) : 0;
                        nvar1 = (dr[0]["EMPERVARIANCE"] != null && !string.IsNullOrEmpty(dr[0]["EMPERVARIANCE"].ToString()) && lib.isNumeric(dr[0]["EMPERVARIANCE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(dr[0]["EMPERVARIANCE"].ToString()) : 0;
                        if (nvar1 != 0)
                        {
                            if (nvar1 > 0)
                                nvalue = Math.Abs(nvar1);
                        }
                    }
                }
            }
            return nvalue;
        }

        /// <summary>
        /// Writes voluntary EE and ER amounts into only the lowest-ID YTDEMPL row for the employee
        /// and period. The amounts go into the SQL text through Query.Encrypt, while the keys are
        /// passed as parameters.
        /// </summary>
        public void UpdateYtdEmp(bool bWithTrans, string EMP_NO, string PERIOD, double VOLEE, double VOLER)
        {
            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            dicParams.Add("EMP_CODE", EMP_NO);
            dicParams.Add("PERIOD", PERIOD);

            string sSQL = "UPDATE YTDEMPL SET \r\n NSPDAILY=" + Query.Encrypt(VOLEE.ToString(), PayrollSession.IsEncrypt) + ",\r\n NSPRATE=" + Query.Encrypt(VOLER.ToString(), PayrollSession.IsEncrypt) + "\r\n WHERE ID = (SELECT TOP 1 ID FROM YTDEMPL WHERE EMP_CODE=" + DB.GetParamSyntax() + "EMP_CODE\r\n AND PERIOD=" + DB.GetParamSyntax() + "PERIOD ORDER BY ID)";
            DB.ExecuteNonQuery(sSQL, bWithTrans, dicParams);
        }

        /// <summary>
        /// Zeroes both voluntary columns on every YTDEMPL row for the employee and period.
        /// </summary>
        public void UpdateYtdEmp(bool bWithTrans, string EMP_NO, string PERIOD)
        {
            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            dicParams.Add("EMP_CODE", EMP_NO);
            dicParams.Add("PERIOD", PERIOD);

            string sSQL = "UPDATE YTDEMPL SET \r\n NSPDAILY=" + Query.Encrypt("0", PayrollSession.IsEncrypt) + ",\r\n NSPRATE=" + Query.Encrypt("0", PayrollSession.IsEncrypt) + "\r\n WHERE EMP_CODE=" + DB.GetParamSyntax() + "EMP_CODE\r\n AND PERIOD =" + DB.GetParamSyntax() + "PERIOD";
            DB.ExecuteNonQuery(sSQL, bWithTrans, dicParams);
        }

        /// <summary>
        /// Total AMT_EE for the CPFEMP pay code within PERIODIN or PERIOD1..PERIOD2, leaving out
        /// TRIAL_RUN 'T'; any query error yields 0.
        /// </summary>
        public double Retrieve_SumOfCPFEE(bool bWithTrans, string EMP_NO, int YEAR)
        {
            double DB_CPFEE = 0;
            string STR_QRY1 = "SELECT COALESCE(SUM(COALESCE(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + ",0)) , 0) SUMOFCPFEMPEE FROM P_HTRX WHERE " + (PERIODIN.ToString().Trim() != "" ? "P_HTRX.PERIOD IN ('" + PERIODIN + "')" : "P_HTRX.PERIOD >= " + DB.GetParamSyntax() + "PERIOD1 AND P_HTRX.PERIOD <= " + DB.GetParamSyntax() + "PERIOD2") + " AND P_HTRX.PAYCODE='CPFEMP' AND P_HTRX.EMPCODE=" + DB.GetParamSyntax() + "EMP_NO AND TRIAL_RUN <> 'T' GROUP BY P_HTRX.EMPCODE ORDER BY P_HTRX.EMPCODE ";

            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            dicParams.Add("EMP_NO", EMP_NO);
            dicParams.Add("YEAR", YEAR);
            dicParams.Add("PERIOD1", PERIOD1);
            dicParams.Add("PERIOD2", PERIOD2);

            try
            {
                
                DB.ExecuteScalar(STR_QRY1, bWithTrans, ref DB_CPFEE, dicParams);
            }
            catch
            {
                DB_CPFEE = 0;
            }
            
            return DB_CPFEE;
        }

        /// <summary>
        /// Sums AMT_EE of ALLOW transactions whose ALLOWNCE row for YEAR has IS_ANL 'T' and IS_FUND
        /// O or A, leaving out MOSQ, CDAC, EUCF and SINDA, and caps the sum at 22500.
        /// </summary>
        public double RetrieveNExtraCPF(bool bWithTrans, string EMP_NO, int YEAR)
        {
            double nvalue = 0;
            double nrate = 0;
            string STR_QRY1 = "SELECT COALESCE(SUM(COALESCE(" + Query.Decrypt("P_HTRX.AMT_EE", PayrollSession.IsEncrypt) + ", 0)), 0) NCPFWAGE FROM P_HTRX LEFT OUTER JOIN ALLOWNCE ON P_HTRX.PAYCODE=ALLOWNCE.ALLOW_CODE WHERE P_HTRX.TRANSTYPE='ALLOW' AND " + (PERIODIN.ToString().Trim() != "" ? "P_HTRX.PERIOD IN ('" + PERIODIN + "')" : "P_HTRX.PERIOD BETWEEN " + DB.GetParamSyntax() + "PERIOD1 AND " + DB.GetParamSyntax() + "PERIOD2") + " AND ALLOWNCE.[YEAR] = " + DB.GetParamSyntax() + "YEAR AND ALLOWNCE.IS_ANL='T' AND P_HTRX.EMPCODE = " + DB.GetParamSyntax() + "EMP_NO AND ALLOWNCE.IS_FUND IN ('O', 'A') AND P_HTRX.PAYCODE NOT IN ('MOSQ', 'CDAC', 'EUCF', 'SINDA') GROUP BY P_HTRX.EMPCODE ORDER BY P_HTRX.EMPCODE ";

            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            dicParams.Add("EMP_NO", EMP_NO);
            dicParams.Add("YEAR", YEAR);
            dicParams.Add("PERIOD1", PERIOD1);
            dicParams.Add("PERIOD2", PERIOD2);

            DB.ExecuteScalar(STR_QRY1, bWithTrans, ref nvalue, dicParams);

            
            if (nvalue > 22500)
                nvalue = 22500;
            

            nvalue = (nvalue * nrate) / 100;
            return nvalue;
        }

        /// <summary>
        /// Sum of IRDX8A.OVERSEA_CONT_EE for the employee and year, with nulls counted as 0.
        /// </summary>
        public double Retrieve_Oversea(bool bWithTrans, string EMP_NO, int YEAR)
        {
            double nvalue = 0;
            string STR_QRY1 = "SELECT COALESCE(SUM(COALESCE(IRDX8A.OVERSEA_CONT_EE, 0)), 0) OVERSEA_CONT_EE FROM IRDX8A WHERE IRDX8A.[YEAR] = " + DB.GetParamSyntax() + "YEAR AND IRDX8A.EMPCODE = " + DB.GetParamSyntax() + "EMP_NO GROUP BY IRDX8A.EMPCODE ORDER BY IRDX8A.EMPCODE ";

            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            dicParams.Add("EMP_NO", EMP_NO);
            dicParams.Add("YEAR", YEAR);
            dicParams.Add("PERIOD1", PERIOD1);
            dicParams.Add("PERIOD2", PERIOD2);

            DB.ExecuteScalar(STR_QRY1, bWithTrans, ref nvalue, dicParams);

            return nvalue;
        }

        /// <summary>
        /// Replays one employee's periods like RunEngine1, but with per-period bonus, a CPFYEAR
        /// override for some periods and the fund-levy dispatch inline. It leaves the result in
        /// EMPEEVARIANCE and EMPERVARIANCE.
        /// </summary>
        public void RetrieveRecalculateVariance(bool bWithTrans, DataTable YTDEMPL_TABLE, DataRow dr, string bCalVar)
        {
            EMPEEVARIANCE = 0;
            EMPERVARIANCE = 0;
            // NACCUCPF is not reset here, so the running total continues from the field's current
            // value.
            bool bFirst = true;

            double nCPFAWWage = (dr["CPFAWWAGE"] != null && !string.IsNullOrEmpty(dr["CPFAWWAGE"].ToString()) && lib.isNumeric(dr["CPFAWWAGE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(dr["CPFAWWAGE"].ToString()) : 0;
            double nCPFOWWage = (dr["CPFOWWAGE"] != null && !string.IsNullOrEmpty(dr["CPFOWWAGE"].ToString()) && lib.isNumeric(dr["CPFOWWAGE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(dr["CPFOWWAGE"].ToString()) : 0;
            double nCPFMax = (dr["CPFMAX"] != null && !string.IsNullOrEmpty(dr["CPFMAX"].ToString()) && lib.isNumeric(dr["CPFMAX"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(dr["CPFMAX"].ToString()) : 0;
            double nPaid = (dr["PAID"] != null && !string.IsNullOrEmpty(dr["PAID"].ToString()) && lib.isNumeric(dr["PAID"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(dr["PAID"].ToString()) : 0;
            string STRT_FUND_LEVY = (dr["FUND_LEVY"] != null && !string.IsNullOrEmpty(dr["FUND_LEVY"].ToString())) ? dr["FUND_LEVY"].ToString().Trim() : "";
            double nVariance = (dr["VARIANCE"] != null && !string.IsNullOrEmpty(dr["VARIANCE"].ToString()) && lib.isNumeric(dr["VARIANCE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(dr["VARIANCE"].ToString()) : 0;

            double nBonus = (dr["BONUS"] != null && !string.IsNullOrEmpty(dr["BONUS"].ToString()) && lib.isNumeric(dr["BONUS"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(dr["BONUS"].ToString()) : 0;
            double nCEmployeeCPF = (dr["CEMPLOYEECPF"] != null && !string.IsNullOrEmpty(dr["CEMPLOYEECPF"].ToString()) && lib.isNumeric(dr["CEMPLOYEECPF"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(dr["CEMPLOYEECPF"].ToString()) : 0;
            double nCEmployerCPF = (dr["CEMPLOYERCPF"] != null && !string.IsNullOrEmpty(dr["CEMPLOYERCPF"].ToString()) && lib.isNumeric(dr["CEMPLOYERCPF"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(dr["CEMPLOYERCPF"].ToString()) : 0;

            for (int j = 0; j < YTDEMPL_TABLE.Rows.Count; j++)
            {
                DataRow ytdEmplRow = YTDEMPL_TABLE.Rows[j];
                string STRT_PERIOD = (ytdEmplRow["PERIOD"] != null && !string.IsNullOrEmpty(ytdEmplRow["PERIOD"].ToString())) ? ytdEmplRow["PERIOD"].ToString() : DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0');
                double nBonusRow = (dr["BONUS"] != null && !string.IsNullOrEmpty(dr["BONUS"].ToString()) && lib.isNumeric(dr["BONUS"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(dr["BONUS"].ToString()) : 0;
                double nYTDAWWage = (ytdEmplRow["CPFAWWAGE"] != null && !string.IsNullOrEmpty(ytdEmplRow["CPFAWWAGE"].ToString()) && lib.isNumeric(ytdEmplRow["CPFAWWAGE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(ytdEmplRow["CPFAWWAGE"].ToString()) : 0;
                double nActualAWWage = (ytdEmplRow["ACTUAL_AW_PAID"] != null && !string.IsNullOrEmpty(ytdEmplRow["ACTUAL_AW_PAID"].ToString()) && lib.isNumeric(ytdEmplRow["ACTUAL_AW_PAID"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(ytdEmplRow["ACTUAL_AW_PAID"].ToString()) : 0;

                CPFGROUP = 0;
                AGEOFEMPLOYEE = CalcAge(DOB, STRT_PERIOD);

                // Each period takes the summary row's BONUS as is, without accumulating it as
                // RunEngine1 does.
                nBonus = nBonusRow;
                // Same 'short' clamp as in RunEngine1, using this period's actual AW paid instead
                // of the summary PAID.
                if (nVariance > 0)
                {
                    NCPFWAGE = (nYTDAWWage + nBonus) - (nActualAWWage + nBonus);
                    if ((nVariance - (NACCUCPF + NCPFWAGE)) < 0)
                        NCPFWAGE = nVariance - NACCUCPF;
                    NACCUCPF = NACCUCPF + NCPFWAGE;
                }
                else
                {
                    if(STRT_PERIOD.Substring(4,2) == "12")
                        NCPFWAGE = (nActualAWWage + nBonus);
                    else
                        NCPFWAGE = (nActualAWWage + nBonus);

                    // Periods that stay within nCPFMax are counted and then skipped with continue;
                    // only periods crossing or beyond the cap reach the rate lookup below.
                    if ((nCPFMax - (NACCUCPF + NCPFWAGE)) < 0)
                    {
                        if (bFirst)
                        {
                            bFirst = false;
                            NCPFWAGE = NACCUCPF + NCPFWAGE - nCPFMax;
                        }
                        else
                        {
                            if (STRT_PERIOD.Substring(4, 2) == "12")
                                NCPFWAGE = (nActualAWWage + nBonus);
                            else
                                NCPFWAGE = (nActualAWWage + nBonus);
                        }

                        NACCUCPF = NACCUCPF + (nActualAWWage + nBonus);
                    }
                    else
                    {
                        NACCUCPF = NACCUCPF + NCPFWAGE;
                        continue;
                    }
                }

                // Periods 200001 to 200003 use the 1999 rate table and 200301 to 200309 the 2002
                // table; others use the YEAR field, so CPFYEAR stays changed after the method
                // returns.
                if (Convert.ToInt32(STRT_PERIOD) >= Convert.ToInt32("200001") && (Convert.ToInt32(STRT_PERIOD) <= Convert.ToInt32("200003")))
                    CPFYEAR = Convert.ToInt32("1999");
                else if (Convert.ToInt32(STRT_PERIOD) >= Convert.ToInt32("200301") && (Convert.ToInt32(STRT_PERIOD) <= Convert.ToInt32("200309")))
                    CPFYEAR = Convert.ToInt32("2002");
                else
                    CPFYEAR = Convert.ToInt32(YEAR);


                //Employee
                if ((STRT_FUND_LEVY == "CLASS1") || (STRT_FUND_LEVY == "COW") ||
                    (STRT_FUND_LEVY == "CSM") || (STRT_FUND_LEVY == "NPE") || (STRT_FUND_LEVY == "PEN"))
                {
                    // Same levy mapping as DOCPF; an unrecognised levy does nothing here and
                    // leaves NCPFWAGE as set above.
                    if (STRT_FUND_LEVY == "CLASS1")
                        CFUND = "S";
                    else
                        CFUND = STRT_FUND_LEVY;
                    CheckCPFgroup(bWithTrans, CFUND, STRT_PERIOD, ytdEmplRow, bCalVar);
                }
                //PR ER 
                else if (STRT_FUND_LEVY == "PR_ER")
                {
                    PRYEAR = GetPRYear(PR_APPROVE_DATE, STRT_PERIOD);
                    if (PRYEAR <= 1)
                    {
                        CFUND = "PR1_ER";
                    }
                    else if ((PRYEAR > 1) && (PRYEAR <= 2))
                    {
                        CFUND = "PR2_ER";
                    }
                    else
                    {
                        CFUND = "PR3";
                    }
                    CheckCPFgroup(bWithTrans, CFUND, STRT_PERIOD, ytdEmplRow, bCalVar);
                }
                //PR
                else if (STRT_FUND_LEVY == "PR")
                {
                    CPFGROUP = 4;
                    PRYEAR = GetPRYear(PR_APPROVE_DATE, STRT_PERIOD);
                    if (PRYEAR <= 1)
                    {
                        CFUND = "PR1";
                    }
                    else if ((PRYEAR > 1) && (PRYEAR <= 2))
                    {
                        CFUND = "PR2";
                    }
                    else
                    {
                        CFUND = "PR3";
                    }
                    CheckCPFgroup(bWithTrans, CFUND, STRT_PERIOD, ytdEmplRow, bCalVar);
                }
            }

            // A combined difference from 1 to 3 is dropped; a positive one negates both sides.
            if (Math.Abs(nVariance) >= 1 && Math.Abs(nVariance) <= 3)
            {
                EMPEEVARIANCE = 0;
                EMPERVARIANCE = 0;
            }
            else if (nVariance > 0)
            {
                EMPEEVARIANCE = EMPEEVARIANCE * -1;
                EMPERVARIANCE = EMPERVARIANCE * -1;
            }
        }

        /// <summary>
        /// Applies bonus-period adjustments for one employee to the 'C' and 'L' rows, using the
        /// YTDEMPL BONUSP, BONUSPEE and BONUSPER sums and the IR8APARA switches PAID_1997_1998,
        /// INCLUDE1, INCLUDE2 and BONUS_PAID_1999.
        /// </summary>
        public DataTable Retrieve_BONUSP(bool bWithTrans, string EMP_NO, int YEAR)
        {
            DataTable dt = new DataTable();
            DataTable DataTable = new DataTable();
            double nBonusPer = 0;
            double nBonusCPFEE = 0;
            double nAdjSuppEE = 0;
            double nBonus = 0;
           
            // STRT_YEAR is the following year; it filters the IRDX8A lookup and defines the
            // INCLUDE2 window, e.g. YEAR 2024 gives 202501 to 202512.
            string STRT_YEAR=(YEAR+1).ToString();
            

            string STRT_PERIOD1,STRT_PERIOD2;

            // The YTD range defaults to YEAR01 to YEAR02 (202401 to 202402 for 2024), or runs up
            // to BonuSPToPeriod when that is set.
            STRT_PERIOD1 = YEAR.ToString() + "01";
            STRT_PERIOD2 = YEAR.ToString() + "02";
            if (BonuSPToPeriod != string.Empty)
                STRT_PERIOD2 = BonuSPToPeriod;

            double nBonusPEE = 0;

            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            dicParams.Add("EMP_NO", EMP_NO);
            dicParams.Add("YEAR", STRT_YEAR.ToString());
            dicParams.Add("PERIOD1", STRT_PERIOD1);
            dicParams.Add("PERIOD2", STRT_PERIOD2);

            string STRT_SQL = "SELECT YTDEMPL.EMP_CODE, YTDEMPL.PERIOD, SUM(" + Query.Decrypt("YTDEMPL.BONUSP",PayrollSession.IsEncrypt) + " ) BONUSP, SUM(" + Query.Decrypt("YTDEMPL.BONUSPEE",PayrollSession.IsEncrypt) + ") BONUSPEE, SUM(" + Query.Decrypt("YTDEMPL.BONUSPER",PayrollSession.IsEncrypt) + ") BONUSPER FROM YTDEMPL WHERE YTDEMPL.PERIOD BETWEEN " + DB.GetParamSyntax() + "PERIOD1 AND " + DB.GetParamSyntax() + "PERIOD2 AND YTDEMPL.EMP_CODE = " + DB.GetParamSyntax() + "EMP_NO GROUP BY YTDEMPL.EMP_CODE, YTDEMPL.PERIOD ORDER BY YTDEMPL.EMP_CODE, YTDEMPL.PERIOD ";
            DB.FillTable(STRT_SQL, bWithTrans, ref dt, dicParams);

            double nBONPERFEE = 0;
            double nBONPEEFEE = 0;

            string STRT_ISBONAPPLIRAS = (WWTABLEIR8APARA != null && WWTABLEIR8APARA.Rows.Count > 0 && WWTABLEIR8APARA.Rows[0]["PAID_1997_1998"] != null && !string.IsNullOrEmpty(WWTABLEIR8APARA.Rows[0]["PAID_1997_1998"].ToString())) ? WWTABLEIR8APARA.Rows[0]["PAID_1997_1998"].ToString() : "";
            string STRT_INCLUDE = (WWTABLEIR8APARA != null && WWTABLEIR8APARA.Rows.Count > 0 && WWTABLEIR8APARA.Rows[0]["INCLUDE1"] != null && !string.IsNullOrEmpty(WWTABLEIR8APARA.Rows[0]["INCLUDE1"].ToString())) ? WWTABLEIR8APARA.Rows[0]["INCLUDE1"].ToString() : "";
            // Read without the checks used on the neighbouring settings, relying on RunEngine2's
            // row-count guard.
            string STRT_BONUSPERIOD = WWTABLEIR8APARA.Rows[0]["BONUS_PERIOD"].ToString();
            string STRT_ISBONUSPAID = (WWTABLEIR8APARA != null && WWTABLEIR8APARA.Rows.Count > 0 && WWTABLEIR8APARA.Rows[0]["BONUS_PAID_1999"] != null && !string.IsNullOrEmpty(WWTABLEIR8APARA.Rows[0]["BONUS_PAID_1999"].ToString())) ? WWTABLEIR8APARA.Rows[0]["BONUS_PAID_1999"].ToString() : "";
            string STRT_ISBONSBMTTED = (WWTABLEIR8APARA != null && WWTABLEIR8APARA.Rows.Count > 0 && WWTABLEIR8APARA.Rows[0]["INCLUDE2"] != null && !string.IsNullOrEmpty(WWTABLEIR8APARA.Rows[0]["INCLUDE2"].ToString())) ? WWTABLEIR8APARA.Rows[0]["INCLUDE2"].ToString() : "";
            string STRT_BONUS = (ADSQRYTBLREFPARA != null && ADSQRYTBLREFPARA.Rows.Count > 0 && ADSQRYTBLREFPARA.Rows[0]["INCLUDE2"] != null && !string.IsNullOrEmpty(ADSQRYTBLREFPARA.Rows[0]["INCLUDE2"].ToString())) ? ADSQRYTBLREFPARA.Rows[0]["INCLUDE2"].ToString() : "";

            for (int i = 0; dt != null && i < dt.Rows.Count; i++)
            {
                nBonusPer = (dt.Rows[i]["BONUSPER"] != null && !string.IsNullOrEmpty(dt.Rows[i]["BONUSPER"].ToString())) ? Convert.ToDouble(dt.Rows[i]["BONUSPER"].ToString()) : 0;
                nBonusCPFEE = (dt.Rows[i]["BONUSPEE"] != null && !string.IsNullOrEmpty(dt.Rows[i]["BONUSPEE"].ToString())) ? Convert.ToDouble(dt.Rows[i]["BONUSPEE"].ToString()) : 0;

                // Only rows with a non-zero BONUSPEE take part in any adjustment.
                if (nBonusCPFEE != 0)
                {
                    // BONUSPEE in periods of YEAR itself is collected for removal from the 'C'
                    // row's CPFEE.
                    if (Math.Abs(nBonusCPFEE) != 0 && System.Convert.ToInt32(dt.Rows[i]["PERIOD"].ToString().Substring(0, 4)) == YEAR)
                    {
                        nAdjSuppEE += Math.Abs(nBonusCPFEE);
                    }

                    // With PAID_1997_1998 'T', rows up to BONUS_PERIOD add their BONUSP to the 'L'
                    // bonus and BONUSPEE to its CPF; otherwise, with INCLUDE2 'T', rows in the
                    // following year feed the 'C' adjustments.
                    if (STRT_ISBONAPPLIRAS == "T" && (STRT_BONUSPERIOD != System.String.Empty) && (Convert.ToInt32(dt.Rows[i]["PERIOD"].ToString()) <= Convert.ToInt32(STRT_BONUSPERIOD)))
                    {
                        double nBonudbspValue = 0;
                        if (dt.Rows[i]["BONUSP"].ToString() != "")
                        {
                            nBonudbspValue = System.Convert.ToDouble(dt.Rows[i]["BONUSP"].ToString());
                        }
                        nBonus += nBonudbspValue;
                        nBonusPEE += Math.Abs(nBonusCPFEE);
                    }
                    else if (STRT_ISBONSBMTTED == "T" && (Convert.ToDouble(dt.Rows[i]["PERIOD"].ToString()) >= Convert.ToDouble(STRT_YEAR + "01")) && (Convert.ToDouble(dt.Rows[i]["PERIOD"].ToString()) <= Convert.ToDouble(STRT_YEAR + "12")))
                    {
                        nBONPERFEE += Convert.ToDouble(dt.Rows[i]["BONUSP"].ToString());
                        nBONPEEFEE += Math.Abs(nBonusCPFEE);
                    }
                }

            }

            // Skipped when the year-9998 settings row has INCLUDE2 'T'.
            if (nAdjSuppEE != 0)
            {
                if(STRT_BONUS != "T")
                    UpdateBonusAndCPF("C", EMP_NO, 0, nAdjSuppEE * -1);
            }

            // With PAID_1997_1998 'T', INCLUDE1 'F' drops the employee CPF, while an IRDX8A record
            // for the following year replaces it with |SUPP_EE|.
            if (STRT_ISBONAPPLIRAS == "T")
            {
                STRT_SQL = "SELECT * FROM IRDX8A WHERE EMPCODE = " + DB.GetParamSyntax() + "EMP_NO AND [YEAR] = " + DB.GetParamSyntax() + "YEAR ";
                DB.FillTable(STRT_SQL, bWithTrans, ref DataTable,dicParams);


                if (STRT_INCLUDE == "F")
                    nBonusPEE = 0;
                else if (DataTable != null && DataTable.Rows.Count > 0)
                {
                    double nSuppEE = (DataTable.Rows[0]["SUPP_EE"] != null && !string.IsNullOrEmpty(DataTable.Rows[0]["SUPP_EE"].ToString()) && lib.isNumeric(DataTable.Rows[0]["SUPP_EE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(DataTable.Rows[0]["SUPP_EE"].ToString()) : 0;
                    nBonusPEE = Math.Abs(nSuppEE);
                }

                // A non-zero bonus creates or updates the 'L' row with the bonus and its CPF, and
                // the same CPF is then taken off the 'C' row: SUPP_EE 250 moves 250 from C to L.
                if (nBonus != 0)
                    UpdateBonusAndCPF("L", EMP_NO, nBonus, nBonusPEE);
                if (nBonusPEE != 0)
                    UpdateBonusAndCPF("C", EMP_NO, 0, nBonusPEE * -1);
            }

            // With BONUS_PAID_1999 'T', the following-year amounts are added to the 'C' row; an
            // empty INCLUDE1 drops their CPF part first.
            if (STRT_ISBONUSPAID == "T")
            {
                if (STRT_INCLUDE == "")
                    nBONPEEFEE = 0;
                if (nBONPERFEE != 0)
                    UpdateBonusAndCPF("C", EMP_NO, nBONPERFEE, nBONPEEFEE);
            }


            // Returns the YTD bonus rows read at the start; the method's effect is on
            // CALCULATEMAIN_TABLE.
            return dt;
        }

        /// <summary>
        /// Adds CV2 to BONUS and CV3 to CPFEE on the row matching the employee (case-insensitive,
        /// trimmed) and TYPE S. Example: a 'C' row with CPFEE 500 and CV3 −120 ends at 380. Without
        /// a match a new row is appended.
        /// </summary>
        private void UpdateBonusAndCPF(string S, string EMP_NO, double CV2, double CV3)
        {
            DataTable dt = CALCULATEMAIN_TABLE;
            bool brows = false;
            int rowI = -1;

            double nvar = 0;
            double nvar1 = 0;

            EMP_NO = !string.IsNullOrEmpty(EMP_NO) ? EMP_NO.ToUpper().Trim() : "";
            S = !string.IsNullOrEmpty(S) ? S.ToUpper().Trim() : "";

            for (int ui = 0; dt != null && ui < dt.Rows.Count; ui++)
            {
                string EMP_NO1 = (dt.Rows[ui]["EMP_NO"] != null && !string.IsNullOrEmpty(dt.Rows[ui]["EMP_NO"].ToString())) ? dt.Rows[ui]["EMP_NO"].ToString().Trim() : "";
                string STR_TYPE = (dt.Rows[ui]["TYPE"] != null && !string.IsNullOrEmpty(dt.Rows[ui]["TYPE"].ToString())) ? dt.Rows[ui]["TYPE"].ToString().Trim() : "";

                // There is no break, so when several rows match, the last one is used.
                if (EMP_NO1.ToUpper() == EMP_NO && S == STR_TYPE)
                {
                    brows = true;
                    rowI = ui;
                }
            }

            if (brows)
            {
                nvar = (dt.Rows[rowI]["BONUS"] != null && !string.IsNullOrEmpty(dt.Rows[rowI]["BONUS"].ToString()) && lib.isNumeric(dt.Rows[rowI]["BONUS"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(dt.Rows[rowI]["BONUS"].ToString()) : 0;
                nvar1 = (dt.Rows[rowI]["CPFEE"] != null && !string.IsNullOrEmpty(dt.Rows[rowI]["CPFEE"].ToString()) && lib.isNumeric(dt.Rows[rowI]["CPFEE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(dt.Rows[rowI]["CPFEE"].ToString()) : 0;
                dt.Rows[rowI]["BONUS"] = nvar + CV2;
                dt.Rows[rowI]["CPFEE"] = nvar1 + CV3;
            }
            else
            {
                nvar = 0;
                nvar1 = 0;
                // New rows carry only EMP_NO, TYPE, BONUS and CPFEE; other columns stay DBNull,
                // which the numeric readers in this class treat as 0.
                DataRow r = dt.NewRow();
                r["EMP_NO"] = EMP_NO;
                r["TYPE"] = S;
                r["BONUS"] = nvar + CV2;
                r["CPFEE"] = nvar1 + CV3;
                dt.Rows.Add(r);
            }
            dt.AcceptChanges();
        }

        /// <summary>
        /// Recomputes voluntary amounts for the year and writes them back to YTDEMPL, or clears
        /// them when IsClearVol is 'T', and returns CALCULATEMAIN_TABLE with VOLEMPEE and VOLEMPER
        /// filled. CPFYEAR is the plain report year here.
        /// </summary>
        public DataTable RunReComputeVoluntary(bool bWithTrans,string IsClearVol,string sCountry, string sListEmployees, string sIR8A_Adj_EmpList, string sYear, string sAllQuery, string sCycle, bool bIsIR21)
        {
            CPFYEAR = !string.IsNullOrEmpty(sYear) ? Convert.ToInt32(sYear) : DateTime.Now.Year;
            CURRENTCYCLE = !string.IsNullOrEmpty(sCycle) ? sCycle : "E";
            NYEAR = !string.IsNullOrEmpty(sYear) ? Convert.ToInt32(sYear) : DateTime.Now.Year;
            LIST_OF_EMPLOYEES = "'" + EscapeSqlList(sListEmployees) + "'";
            IS_IR21 = bIsIR21;
            COUNTRY = sCountry;
            CALCULATEMAIN_TABLE = new DataTable();
            CALCULATEMAIN_TABLE_DETAIL = new DataTable();

            YEAR = sYear;
            PERIOD1 = sYear + "01";
            PERIOD2 = sYear + "12";

            if (String.IsNullOrEmpty(sAllQuery))
            {
                _EMPLOYEE_FILTER = " AND EMPLOYEE.EMP_NO IN (" + LIST_OF_EMPLOYEES + ") AND EMPLOYEE.EMP_NO NOT IN('" + EscapeSqlList(sIR8A_Adj_EmpList) + "')";
            }
            else
            {
                _EMPLOYEE_FILTER = sAllQuery;
            }

            lib = new Library();
            try
            {
                OpenDB(bWithTrans);
                RecalculateVol(bWithTrans,IsClearVol);
                
                if (bWithTrans)
                    Commit();
                CloseDB();
            }
            catch (Exception ex)
            {
                if (bWithTrans)
                    Rollback();
                CloseDB();
                throw new Exception("", ex);
            }
            return CALCULATEMAIN_TABLE;
        }

        /// <summary>
        /// For each employee and period, recomputes CPF for AW plus OW and treats recorded CPF
        /// above the recomputed amount as voluntary, writing that difference to YTDEMPL.
        /// </summary>
        protected void RecalculateVol(bool bWithTrans,string IsClearVol)
        {
            CALCULATEMAIN_TABLE = GetCalculateMain(bWithTrans, PERIOD1, PERIOD2, _EMPLOYEE_FILTER, 'C');

            //this is the real data for calculating variance
            DataTable dt = new DataTable();
            string LUMP_EE_ER = string.Empty;
            // LUMP_EE_ER comes from the first CASUALALLOWANCE row when the column exists,
            // otherwise it stays empty.
            string sSQL = "SELECT * FROM CASUALALLOWANCE";
            try
            {
                DB.FillTable(sSQL, bWithTrans, ref dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    if (dt.Columns.Contains("LUMP_EE_ER"))
                        LUMP_EE_ER = dt.Rows[0]["LUMP_EE_ER"].ToString().Trim();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Table open error: CALCULATE(TEMP TABLE).", ex);
            }
            
            for (int j = 0; CALCULATEMAIN_TABLE != null && j < CALCULATEMAIN_TABLE.Rows.Count; j++)
            {
                //init data
                DataRow dr = CALCULATEMAIN_TABLE.Rows[j];

                //this is the real data for calculating variance
                EMP_NO = (dr["EMP_NO"] != null && !string.IsNullOrEmpty(dr["EMP_NO"].ToString())) ? dr["EMP_NO"].ToString().Trim() : "";
                TERMINATION_DATE = (dr["TERMINATION_DATE"] != null && !string.IsNullOrEmpty(dr["TERMINATION_DATE"].ToString())) ? Convert.ToDateTime(dr["TERMINATION_DATE"].ToString()) : Convert.ToDateTime("01/01/1900");
                LAST_PAYMENT_DATE = (dr["LAST_PAYMENT_DATE"] != null && !string.IsNullOrEmpty(dr["LAST_PAYMENT_DATE"].ToString())) ? Convert.ToDateTime(dr["LAST_PAYMENT_DATE"].ToString()) : Convert.ToDateTime("01/01/1900");
                PR_APPROVE_DATE = (dr["PR_APPROVE_DATE"] != null && !string.IsNullOrEmpty(dr["PR_APPROVE_DATE"].ToString())) ? Convert.ToDateTime(dr["PR_APPROVE_DATE"].ToString()) : Convert.ToDateTime("01/01/1900");
                DOB = (dr["DOB"] != null && !string.IsNullOrEmpty(dr["DOB"].ToString())) ? Convert.ToDateTime(dr["DOB"].ToString()) : Convert.ToDateTime("01/01/1900");
                EMPEEVARIANCE = (dr["EMPEEVARIANCE"] != null && !string.IsNullOrEmpty(dr["EMPEEVARIANCE"].ToString()) && lib.isNumeric(dr["EMPEEVARIANCE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(dr["EMPEEVARIANCE"].ToString()) : 0;
                EMPERVARIANCE = (dr["EMPERVARIANCE"] != null && !string.IsNullOrEmpty(dr["EMPERVARIANCE"].ToString()) && lib.isNumeric(dr["EMPERVARIANCE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(dr["EMPERVARIANCE"].ToString()) : 0;
                string STRT_FUND_LEVY = (dr["FUND_LEVY"] != null && !string.IsNullOrEmpty(dr["FUND_LEVY"].ToString())) ? dr["FUND_LEVY"].ToString().Trim() : "";

                EMPLOYEECPFPAY = 0;
                EMPLOYERCPFPAY = 0;
                EMPERVARIANCE = 0;
                EMPER_PERCENTAGE = 0;
                EMPEE_PERCENTAGE = 0;

                NACCUCPF = 0;
                // Per-period sums for the current EMP_NO, read again for every employee.
                YTDEMPL_TABLE = GetYTDEMPLEmployeeGroupByPeriod(bWithTrans);
                string STRT_PERIOD = string.Empty;
               
                double nEmployeeCPF = 0;
                double nEmployerCPF = 0;
                double nOWWage = 0;
                double nAWWage = 0;
                double nActualAWWage = 0;
                double nBonus = 0;
                double nCEmployerCPF = 0;
                double nVol=0;
                double CPFOWWAGE = 0;

                for (int ug = 0; ug < YTDEMPL_TABLE.Rows.Count; ug++)
                    {
                        DataRow ytdEmplRow = YTDEMPL_TABLE.Rows[ug];
                        nVol = 0;
                        nCEmployerCPF = 0;
                        
                        STRT_PERIOD = (ytdEmplRow["PERIOD"] != null && !string.IsNullOrEmpty(ytdEmplRow["PERIOD"].ToString())) ? ytdEmplRow["PERIOD"].ToString() : DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0');
                        nEmployeeCPF = (ytdEmplRow["EMPLOYEECPF"] != null && !string.IsNullOrEmpty(ytdEmplRow["EMPLOYEECPF"].ToString()) && lib.isNumeric(ytdEmplRow["EMPLOYEECPF"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(ytdEmplRow["EMPLOYEECPF"].ToString()) : 0;
                        nEmployerCPF = (ytdEmplRow["EMPLOYERCPF"] != null && !string.IsNullOrEmpty(ytdEmplRow["EMPLOYERCPF"].ToString()) && lib.isNumeric(ytdEmplRow["EMPLOYERCPF"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(ytdEmplRow["EMPLOYERCPF"].ToString()) : 0;
                        nOWWage = (ytdEmplRow["CPFOWWAGE"] != null && !string.IsNullOrEmpty(ytdEmplRow["CPFOWWAGE"].ToString()) && lib.isNumeric(ytdEmplRow["CPFOWWAGE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(ytdEmplRow["CPFOWWAGE"].ToString()) : 0;
                        nAWWage = (ytdEmplRow["CPFAWWAGE"] != null && !string.IsNullOrEmpty(ytdEmplRow["CPFAWWAGE"].ToString()) && lib.isNumeric(ytdEmplRow["CPFAWWAGE"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(ytdEmplRow["CPFAWWAGE"].ToString()) : 0;
                        nActualAWWage = (ytdEmplRow["ACTUAL_AW_PAID"] != null && !string.IsNullOrEmpty(ytdEmplRow["ACTUAL_AW_PAID"].ToString()) && lib.isNumeric(ytdEmplRow["ACTUAL_AW_PAID"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(ytdEmplRow["ACTUAL_AW_PAID"].ToString()) : 0;

                        // Clearing zeroes every row of the period and calculates nothing.
                        if(IsClearVol == "T")
                        {
                            UpdateYtdEmp(bWithTrans, EMP_NO, STRT_PERIOD);
                        }
                        else
                        {
                            // Periods without wage are skipped without touching YTDEMPL.
                            NCPFWAGE = nAWWage + nOWWage;
                            if (NCPFWAGE == 0)
                                continue;

                            AGEOFEMPLOYEE = CalcAge(DOB, STRT_PERIOD);
                    
                            if ((STRT_FUND_LEVY == "CLASS1") || (STRT_FUND_LEVY == "COW") ||
                                (STRT_FUND_LEVY == "CSM") || (STRT_FUND_LEVY == "NPE") || (STRT_FUND_LEVY == "PEN"))
                            {
                                if (STRT_FUND_LEVY == "CLASS1")
                                    CFUND = "S";
                                else
                                    CFUND = STRT_FUND_LEVY;
                                // In 'var' mode CheckCPFPara_NEW2007 keeps NCPFWAGE as AW plus OW,
                                // and CalculateCPF also adds into EMPEEVARIANCE and EMPERVARIANCE
                                // as a side effect.
                                CheckCPFgroup(bWithTrans, CFUND, STRT_PERIOD, ytdEmplRow, "var");

                                //recalculate employee
                                if(nEmployerCPF > EMPLOYERCPFPAY && EMPLOYERCPFPAY != nEmployerCPF){
                                    nCEmployerCPF = nEmployerCPF - EMPLOYERCPFPAY;
                                    if(LUMP_EE_ER == "T")
                                    {
                                        nVol = nEmployerCPF - EMPLOYERCPFPAY;
                                        nCEmployerCPF = EMPLOYERCPFPAY;
                                    }
                                }
                                
                                // The employee check runs last, so when both differences exist
                                // nVol ends up holding the employee difference (recorded EE 450
                                // against 400 gives 50).
                                if(nEmployeeCPF > EMPLOYEECPFPAY && EMPLOYEECPFPAY != nEmployeeCPF * -1){
                                    nVol = nEmployeeCPF - EMPLOYEECPFPAY;
                                }
                                
                            }
                            //PR ER 
                            else if (STRT_FUND_LEVY == "PR_ER")
                            {
                                PRYEAR = GetPRYear(PR_APPROVE_DATE, STRT_PERIOD);
                                if (PRYEAR <= 1)
                                {
                                    CFUND = "PR1_ER";
                                }
                                else if ((PRYEAR > 1) && (PRYEAR <= 2))
                                {
                                    CFUND = "PR2_ER";
                                }
                                else
                                {
                                    CFUND = "PR3";
                                }
                                CheckCPFgroup(bWithTrans, CFUND, STRT_PERIOD, ytdEmplRow, "var");

                                //recalculate employer/employee
                                if(nEmployerCPF > EMPLOYERCPFPAY && EMPLOYERCPFPAY != nEmployerCPF){
                                    nCEmployerCPF = nEmployerCPF - EMPLOYERCPFPAY;
                                    if(LUMP_EE_ER == "T")
                                    {
                                        nVol= nEmployerCPF - EMPLOYERCPFPAY;
                                        nCEmployerCPF = EMPLOYERCPFPAY;
                                    }
                                }
                                
                                if(nEmployeeCPF > EMPLOYEECPFPAY && EMPLOYEECPFPAY != nEmployeeCPF * -1){
                                    nVol = nEmployeeCPF - EMPLOYEECPFPAY;
                                }
                                
                            }
                            //PR
                            else if (STRT_FUND_LEVY == "PR")
                            {
                                CPFGROUP = 4;
                                PRYEAR = GetPRYear(PR_APPROVE_DATE, STRT_PERIOD);
                                if (PRYEAR <= 1)
                                {
                                    CFUND = "PR1";
                                }
                                else if ((PRYEAR > 1) && (PRYEAR <= 2))
                                {
                                    CFUND = "PR2";
                                }
                                else
                                {
                                    CFUND = "PR3";
                                }
                                CheckCPFgroup(bWithTrans, CFUND, STRT_PERIOD, ytdEmplRow, "var");
                                
                                //recalculate employer/employee
                                if(nEmployerCPF > EMPLOYERCPFPAY && EMPLOYERCPFPAY != nEmployerCPF){
                                    nCEmployerCPF = nEmployerCPF - EMPLOYERCPFPAY;
                                    if(LUMP_EE_ER == "T")
                                    {
                                        nVol = nEmployerCPF - EMPLOYERCPFPAY;
                                        nCEmployerCPF = EMPLOYERCPFPAY;
                                    }
                                }
                                
                                if(nEmployeeCPF > EMPLOYEECPFPAY && EMPLOYEECPFPAY != nEmployeeCPF * -1){
                                    nVol = nEmployeeCPF - EMPLOYEECPFPAY;
                                }
                                
                            }
                            else
                            {
                                // An unrecognised levy leaves nVol and nCEmployerCPF at 0, which
                                // are still written to YTDEMPL below.
                                NCPFWAGE = 0;
                            }

                            // These local accumulators collect the employee voluntary amount
                            // (CPFOWWAGE) and the employer one (nBonus) for the summary row.
                            CPFOWWAGE+=nVol;
                            nBonus +=nCEmployerCPF;
                            
                            // Writes into the lowest-ID row for the period, including zeros when
                            // nothing differs.
                            UpdateYtdEmp(bWithTrans, dr["EMP_NO"].ToString(), STRT_PERIOD, nVol, nCEmployerCPF);
                        }
                    }
                dr["VOLEMPEE"] = CPFOWWAGE;
                dr["VOLEMPER"] = nBonus;
                CALCULATEMAIN_TABLE.AcceptChanges();
            }
        }

        /// <summary>
        /// Per-period sums for EMP_NO over PERIOD1..PERIOD2; PERIODIN does not apply and there is
        /// no ORDER BY.
        /// </summary>
        private DataTable GetYTDEMPLEmployeeGroupByPeriod(bool bWithTrans)
        {
            DataTable dt = new DataTable();
            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            dicParams.Add("EMP_NO", EMP_NO);
            dicParams.Add("PERIOD1", PERIOD1);
            dicParams.Add("PERIOD2", PERIOD2);
            string sSQL ="SELECT PERIOD,SUM(" + Query.Decrypt("EMPLOYEECPF", PayrollSession.IsEncrypt) + ")EMPLOYEECPF,SUM(" + Query.Decrypt("EMPLOYERCPF", PayrollSession.IsEncrypt) + ")EMPLOYERCPF,SUM(" + Query.Decrypt("CPFOWWAGE", PayrollSession.IsEncrypt) + ")CPFOWWAGE,\r\n SUM(" + Query.Decrypt("CPFAWWAGE", PayrollSession.IsEncrypt) + ")CPFAWWAGE,SUM(" + Query.Decrypt("ACTUAL_AW_PAID", PayrollSession.IsEncrypt) + ")ACTUAL_AW_PAID FROM YTDEMPL WHERE EMP_CODE =" + DB.GetParamSyntax() + "EMP_NO\r\n AND PERIOD BETWEEN " + DB.GetParamSyntax() + "PERIOD1 AND " + DB.GetParamSyntax() + "PERIOD2 GROUP BY PERIOD ";
            try
            {
                DB.FillTable(sSQL, bWithTrans, ref dt,dicParams);
            }
            catch (Exception ex)
            {
                throw new Exception("Table open error: YTDEMPL.", ex);
            }
            return dt;
        }

         /// <summary>
         /// Builds the voluntary report table for the listed employees and overlays EE_VOL and
         /// ER_VOL from EMPVOL where an employee and period match; the table is returned named
         /// dt_vol.
         /// </summary>
         public DataTable GetVoluntaryReport(bool bWithTrans,string sHeading, string sPeriod, string sCountry, string sListEmployees, string sIR8A_Adj_EmpList, string sYear, string sAllQuery, string sCycle, bool bIsIR21)
        {
            CURRENTCYCLE = !string.IsNullOrEmpty(sCycle) ? sCycle : "E";
            NYEAR = !string.IsNullOrEmpty(sYear) ? Convert.ToInt32(sYear) : DateTime.Now.Year;
            LIST_OF_EMPLOYEES = "'" + EscapeSqlList(sListEmployees) + "'";
            IS_IR21 = bIsIR21;
            COUNTRY = sCountry;
            CALCULATEMAIN_TABLE = new DataTable();
            CALCULATEMAIN_TABLE_DETAIL = new DataTable();
            DataTable dt2 = new DataTable();
            // 'D' reports the whole of sYear; any other value is a single period used as both
            // bounds, and YEAR keeps its previous value.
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
                _EMPLOYEE_FILTER = " AND EMPLOYEE.EMP_NO IN (" + LIST_OF_EMPLOYEES + ") AND EMPLOYEE.EMP_NO NOT IN('" + EscapeSqlList(sIR8A_Adj_EmpList) + "')";
            }
            else
            {
                _EMPLOYEE_FILTER = sAllQuery;
            }

            lib = new Library();
            try
            {
                // Opens without a transaction whatever bWithTrans says.
                OpenDB();
                DataTable dt_empvol = new DataTable();
                
                // With a heading, only employees whose voluntary total over the range is non-zero
                // are listed.
                if(string.IsNullOrEmpty(sHeading))
                {
                    YTDEMPL_TABLE = GetYTDDataForVolReport(bWithTrans, _EMPLOYEE_FILTER);
                }
                else
                {
                    YTDEMPL_TABLE = GetYTDDataForVolReportWithHeading(bWithTrans, _EMPLOYEE_FILTER);
                }
                
                if (YTDEMPL_TABLE != null && YTDEMPL_TABLE.Rows.Count > 0)
                {
                    //dt_empvol
                    Dictionary<string, object> dicEmpVol = new Dictionary<string, object>();
                    dicEmpVol.Add("PERIOD1", PERIOD1 ?? "");
                    dicEmpVol.Add("PERIOD2", PERIOD2 ?? "");
                    string sSQL = "SELECT RTRIM(EMP_NO)EMP_NO,PERIOD,EE_VOL,ER_VOL FROM EMPVOL WHERE EMP_NO IN (" + LIST_OF_EMPLOYEES + ") AND PERIOD BETWEEN " + DB.GetParamSyntax() + "PERIOD1 AND " + DB.GetParamSyntax() + "PERIOD2";
                    if (DB.FillTable(sSQL, bWithTrans, ref dt_empvol, dicEmpVol))
                    {
                        if (dt_empvol != null && dt_empvol.Rows.Count > 0)
                        {
                            //EMP_NO, PERIOD
                            foreach (DataRow dr in YTDEMPL_TABLE.Rows)
                            {
                                // Matches on trimmed employee number and period; the first EMPVOL
                                // row wins.
                                DataRow[] dr_empvol = dt_empvol.Select("EMP_NO = '" + dr["EMP_NO"].ToString().Trim().Replace("'", "''") + "' AND PERIOD = '" + dr["PERIOD"].ToString().Trim() + "'");
                                if (dr_empvol != null && dr_empvol.Count() > 0)
                                {
                                    dr["EE_VOLNTRY_FUND"] = dr_empvol[0]["EE_VOL"];
                                    dr["ER_VOLNTRY_FUND"] = dr_empvol[0]["ER_VOL"];
                                }
                            }
                        }
                    }
                    YTDEMPL_TABLE.AcceptChanges();
                }
                YTDEMPL_TABLE.TableName = "dt_vol";
                CloseDB();
            }
            catch (Exception ex)
            {
                if (bWithTrans)
                    Rollback();
                CloseDB();
                throw new Exception("", ex);
            }
            return YTDEMPL_TABLE;
        }

        /// <summary>
        /// The second argument is the filter fragment starting with AND, appended after the period
        /// test. Rows are per employee, period and the two VOLNTRY_FUND columns, with decrypted
        /// wage and CPF sums and VOLEE, VOLER and VOLTOTAL from NSPDAILY and NSPRATE, nulls shown
        /// as 0.
        /// </summary>
        private DataTable GetYTDDataForVolReport(bool bWithTrans, string _LIST_OF_EMPLOYEES)
        {
            DataTable dt = new DataTable();
            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            dicParams.Add("EMP_NO", EMP_NO);
            dicParams.Add("PERIOD1", PERIOD1);
            dicParams.Add("PERIOD2", PERIOD2);
            string sSQL = "SELECT EMP_NO, EMP_NAME,FUND_LEVY, ISNULL(EE_VOLNTRY_FUND, 0) EE_VOLNTRY_FUND, ISNULL(ER_VOLNTRY_FUND, 0) ER_VOLNTRY_FUND, PERIOD, \r\n SUM(" + Query.Decrypt("CPFOWWAGE", PayrollSession.IsEncrypt) + ")CPFOWWAGE,\r\n SUM(" + Query.Decrypt("CPFAWWAGE", PayrollSession.IsEncrypt) + ")CPFAWWAGE,\r\n SUM(" + Query.Decrypt("ACTUAL_AW_PAID", PayrollSession.IsEncrypt) + ")ACTUAL_AW_PAID,\r\n SUM(" + Query.Decrypt("EMPLOYEECPF", PayrollSession.IsEncrypt) + ")EMPLOYEECPF,\r\n SUM(" + Query.Decrypt("EMPLOYERCPF", PayrollSession.IsEncrypt) + ")EMPLOYERCPF,\r\n ISNULL(SUM(" + Query.Decrypt("NSPDAILY", PayrollSession.IsEncrypt) + "),0)VOLEE,\r\n ISNULL(SUM(" + Query.Decrypt("NSPRATE", PayrollSession.IsEncrypt) + "),0)VOLER, \r\n ISNULL(SUM(" + Query.Decrypt("NSPDAILY", PayrollSession.IsEncrypt) + "+" + Query.Decrypt("NSPRATE", PayrollSession.IsEncrypt) + "),0)VOLTOTAL \r\n FROM EMPLOYEE LEFT JOIN YTDEMPL ON EMPLOYEE.EMP_NO = YTDEMPL.EMP_CODE \r\n WHERE \r\n PERIOD BETWEEN " + DB.GetParamSyntax() + "PERIOD1 AND " + DB.GetParamSyntax() + "PERIOD2 " + _LIST_OF_EMPLOYEES + "\r\n GROUP BY EMP_NO, EMP_NAME, FUND_LEVY, PERIOD, EE_VOLNTRY_FUND, ER_VOLNTRY_FUND";//18622
            try
            {
                DB.FillTable(sSQL, bWithTrans, ref dt,dicParams);
            }
            catch (Exception ex)
            {
                throw new Exception("Table open error: YTDEMPL.", ex);
            }
            return dt;
        }

        /// <summary>
        /// Same columns, limited through a derived table to employees whose NSPDAILY plus NSPRATE
        /// over the range is not zero.
        /// </summary>
        private DataTable GetYTDDataForVolReportWithHeading(bool bWithTrans, string _LIST_OF_EMPLOYEES)
        {
            DataTable dt = new DataTable();
            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            dicParams.Add("EMP_NO", EMP_NO);
            dicParams.Add("PERIOD1", PERIOD1);
            dicParams.Add("PERIOD2", PERIOD2);
            string sSQL = "SELECT EMP_NO, EMP_NAME,FUND_LEVY, ISNULL(EE_VOLNTRY_FUND, 0) EE_VOLNTRY_FUND, ISNULL(ER_VOLNTRY_FUND, 0) ER_VOLNTRY_FUND, PERIOD, \r\n SUM(" + Query.Decrypt("CPFOWWAGE", PayrollSession.IsEncrypt) + ")CPFOWWAGE,\r\n SUM(" + Query.Decrypt("CPFAWWAGE", PayrollSession.IsEncrypt) + ")CPFAWWAGE,\r\n SUM(" + Query.Decrypt("ACTUAL_AW_PAID", PayrollSession.IsEncrypt) + ")ACTUAL_AW_PAID,\r\n SUM(" + Query.Decrypt("EMPLOYEECPF", PayrollSession.IsEncrypt) + ")EMPLOYEECPF,\r\n SUM(" + Query.Decrypt("EMPLOYERCPF", PayrollSession.IsEncrypt) + ")EMPLOYERCPF,\r\n ISNULL(SUM(" + Query.Decrypt("NSPDAILY", PayrollSession.IsEncrypt) + "),0)VOLEE,\r\n ISNULL(SUM(" + Query.Decrypt("NSPRATE", PayrollSession.IsEncrypt) + "),0)VOLER, \r\n ISNULL(SUM(" + Query.Decrypt("NSPDAILY", PayrollSession.IsEncrypt) + "+" + Query.Decrypt("NSPRATE", PayrollSession.IsEncrypt) + "),0)VOLTOTAL \r\n FROM EMPLOYEE LEFT JOIN YTDEMPL ON EMPLOYEE.EMP_NO = YTDEMPL.EMP_CODE \r\n LEFT JOIN \r\n ( \r\n SELECT EMP_CODE, SUM(" + Query.Decrypt("NSPDAILY", PayrollSession.IsEncrypt) + "+" + Query.Decrypt("NSPRATE", PayrollSession.IsEncrypt) + ") VTOTAL FROM YTDEMPL WHERE PERIOD BETWEEN " + DB.GetParamSyntax() + "PERIOD1 AND " + DB.GetParamSyntax() + "PERIOD2 \r\n GROUP BY EMP_CODE \r\n ) AS TBL ON EMPLOYEE.EMP_NO = TBL.EMP_CODE \r\n WHERE \r\n PERIOD BETWEEN " + DB.GetParamSyntax() + "PERIOD1 AND " + DB.GetParamSyntax() + "PERIOD2 " + _LIST_OF_EMPLOYEES + "\r\n AND TBL.VTOTAL <> 0 \r\n GROUP BY EMP_NO, EMP_NAME, FUND_LEVY, PERIOD, EE_VOLNTRY_FUND, ER_VOLNTRY_FUND";//18622
            try
            {
                DB.FillTable(sSQL, bWithTrans, ref dt, dicParams);
            }
            catch (Exception ex)
            {
                throw new Exception("Table open error: YTDEMPL.", ex);
            }
            return dt;
        }

        /// <summary>
        /// Rewrites YTDEMPL voluntary columns straight from VOLCPF payroll transactions for the
        /// listed employees and year, or zeroes them when IsClearVol is 'T'; nothing is returned.
        /// </summary>
        public void RunReComputeVoluntaryNew(bool bWithTrans, string IsClearVol, string sCountry, string sListEmployees, string sIR8A_Adj_EmpList, string sYear, string sAllQuery, string sCycle, bool bIsIR21)
        {
            CURRENTCYCLE = !string.IsNullOrEmpty(sCycle) ? sCycle : "E";
            NYEAR = !string.IsNullOrEmpty(sYear) ? Convert.ToInt32(sYear) : DateTime.Now.Year;
            LIST_OF_EMPLOYEES = "'" + EscapeSqlList(sListEmployees) + "'";
            IS_IR21 = bIsIR21;
            COUNTRY = sCountry;

            YEAR = sYear;
            PERIOD1 = sYear + "01";
            PERIOD2 = sYear + "12";

            if (String.IsNullOrEmpty(sAllQuery))
            {
                _EMPLOYEE_FILTER = " AND EMPLOYEE.EMP_NO IN (" + LIST_OF_EMPLOYEES + ") AND EMPLOYEE.EMP_NO NOT IN('" + EscapeSqlList(sIR8A_Adj_EmpList) + "')";
            }
            else
            {
                _EMPLOYEE_FILTER = sAllQuery;
            }

            try
            {
                OpenDB(bWithTrans);

                bool bQry;
                DataTable dt = new DataTable();
                Dictionary<string, object> dicParams = new Dictionary<string, object>();
                dicParams.Add("PERIOD1", PERIOD1);
                dicParams.Add("PERIOD2", PERIOD2);
                dicParams.Add("YEAR", YEAR);

                if (IsClearVol == "T")
                {
                    // Clearing zeroes every YTDEMPL row of the listed employees for the whole year
                    // in one statement.
                    string sSQL = "UPDATE YTDEMPL SET \r\n NSPDAILY= " + Query.Encrypt("0", PayrollSession.IsEncrypt) + ",\r\n NSPRATE= " + Query.Encrypt("0", PayrollSession.IsEncrypt) + "\r\n WHERE EMP_CODE IN (" + LIST_OF_EMPLOYEES + ") \r\n AND PERIOD BETWEEN " + DB.GetParamSyntax() + "PERIOD1 AND " + DB.GetParamSyntax() + "PERIOD2";
                    DB.ExecuteNonQuery(sSQL, bWithTrans, dicParams);
                }
                else
                {
                    // VOLCPF totals per employee, period and cycle as absolute values, leaving out
                    // trial runs and groups whose EE and ER sums are both zero.
                    string sSQL = "SELECT EMPCODE, PERIOD, CYCLE, ABS(COALESCE(SUM(" + Query.Decrypt("P_HTRX.AMT_EE", PayrollSession.IsEncrypt) + "), 0)) AS VOLEMPEE,  ABS(COALESCE(SUM(" + Query.Decrypt("P_HTRX.AMT_ER", PayrollSession.IsEncrypt) + "), 0)) AS VOLEMPER FROM  P_HTRX WHERE P_HTRX.PERIOD >= " + DB.GetParamSyntax() + "PERIOD1  AND P_HTRX.PERIOD <= " + DB.GetParamSyntax() + "PERIOD2 AND EMPCODE IN (" + LIST_OF_EMPLOYEES + ") AND PAYCODE = 'VOLCPF' AND TRIAL_RUN <> 'T' GROUP BY P_HTRX.EMPCODE,P_HTRX.PERIOD,P_HTRX.CYCLE HAVING (SUM(" + Query.Decrypt("AMT_ER", PayrollSession.IsEncrypt) + ") <> 0 OR SUM(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + ") <> 0) ORDER BY P_HTRX.EMPCODE ";
                    bQry = DB.FillTable(sSQL, bWithTrans, ref dt, dicParams);

                    double nVolEmpee = 0;
                    double nVolEmper = 0;
                    string sPeriod = string.Empty;
                    string sEmpCode = string.Empty;
                    string sCycle1 = string.Empty;

                    if (dt != null && dt.Rows.Count > 0)
                    {
                        for (int n = 0; n < dt.Rows.Count; n++)
                        {
                            // A fresh dictionary per row, because keys are added with Add, which
                            // throws on a key that already exists.
                            dicParams = new Dictionary<string, object>();
                            nVolEmpee = Convert.ToDouble(dt.Rows[n]["VOLEMPEE"]);
                            nVolEmper = Convert.ToDouble(dt.Rows[n]["VOLEMPER"]);
                            sEmpCode = dt.Rows[n]["EMPCODE"].ToString();
                            sPeriod = dt.Rows[n]["PERIOD"].ToString();
                            sCycle1 = dt.Rows[n]["CYCLE"].ToString();
                            dicParams.Add("EMP_CODE", sEmpCode);    
                            dicParams.Add("PERIOD",sPeriod);
                            dicParams.Add("CYCLE", sCycle1);


                            // Writes to every YTDEMPL row for the employee, period and cycle,
                            // unlike UpdateYtdEmp, which updates only the lowest-ID row.
                            sSQL = "UPDATE YTDEMPL SET \r\n NSPDAILY=" + Query.Encrypt(nVolEmpee.ToString(), PayrollSession.IsEncrypt) + ",\r\n NSPRATE=" + Query.Encrypt(nVolEmper.ToString(), PayrollSession.IsEncrypt) + "\r\n WHERE EMP_CODE=" + DB.GetParamSyntax() + "EMP_CODE\r\n AND PERIOD=" + DB.GetParamSyntax() + "PERIOD\r\n AND CYCLE=" + DB.GetParamSyntax() + "CYCLE";
                            DB.ExecuteNonQuery(sSQL, bWithTrans, dicParams);
                        }
                    }
                }

                if (bWithTrans)
                    Commit();
                CloseDB();
            }
            catch (Exception ex)
            {
                if (bWithTrans)
                    Rollback();
                CloseDB();
                throw new Exception("", ex);
            }
        }
 
    }
}
