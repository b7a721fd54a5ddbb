using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    /// <summary>
    /// The page's fields and the members its other pieces call, written from those calls: the
    /// run settings that PayrollRunAdapter.InitializeData fills through ref (PERIOD, CYCLE and the
    /// queries read them), the working tables of the run, and the connection of NewConnection.
    /// </summary>
    public partial class processbonus_bonusparam : EPayrollBasePage
    {
        private string _BATCH_GROUP = "DEFAULT";
        private string _CYCLE;
        private string _PERIOD;
        private string _XQUERY;
        private string _UQUERY;
        private string _BQUERY;
        private string _COUNTRY;
        private string _sDBName;
        private string _COMPANYCODE;
        private string _COMPANYNAME;
        private string _sUser;
        private string _sUserId;
        private string _sServer;
        private string _USERID;

        protected string BATCH_GROUP { get { return _BATCH_GROUP; } set { _BATCH_GROUP = value; } }
        protected string CYCLE { get { return _CYCLE; } set { _CYCLE = value; } }
        protected string PERIOD { get { return _PERIOD; } set { _PERIOD = value; } }
        protected string XQUERY { get { return _XQUERY; } set { _XQUERY = value; } }
        protected string UQUERY { get { return _UQUERY; } set { _UQUERY = value; } }
        protected string BQUERY { get { return _BQUERY; } set { _BQUERY = value; } }
        protected string COUNTRY { get { return _COUNTRY; } set { _COUNTRY = value; } }
        protected string USERID { get { return _USERID; } }

        private string sSQLFilterPastYear = "";
        private string sCustomizedTORMENEX;
        private int _CPFYEAR;
        private int iMessageLogID;
        private int iNewMessageLogID;
        private int iTempCount;
        private bool bonusError;
        private bool bonusReport;
        private bool festError;
        private bool festReport;
        private bool specialError;

        private PayrollRunAdapter Run_Obj;
        private DataRow dr;
        private DataTable BonusTable;
        private DataTable BonusTRX;
        private DataTable dtTrialHeader;
        private DataTable dtTrialDetail;
        private DataTable dtEmpStatus;
        private DataTable dtEmployee;
        private DataTable dtEmployeeTrial;
        private DataTable _dtEmployee;
        private DataTable _dtEmployeeTrial;
        private DataTable _dtBatch;
        private DataTable _dtEmpCodes;
        private Dictionary<string, object> dSession;

        private myDBConnect DB;
        private IDbConnection CONNECTIONS;
        private IDbTransaction TRANSACTIONS;

        /// <summary>
        /// First-load setup: the bonus tables, the page's lists, the batch groups of the period
        /// and the settings kept from the last visit.
        /// </summary>
        protected void Initialize()
        {
            InitializeAllTables();
            // The batch groups are read first: InitializeAllDropdowns closes and clears Run_Obj.
            Run_Obj.OpenDB();
            GetBatch();
            Run_Obj.CloseDB();
            InitializeBatch();
            InitializeAllDropdowns();
            GetPagePresets();
        }

        /// <summary>
        /// Opens a connection from the _s fields with no transaction.
        /// </summary>
        protected void NewConnection()
        {
            DB = new myDBConnect();
            DB.SDATABASE = _sDBName;
            DB.SSERVER = _sServer;
            DB.SUSER = _sUser;
            DB.SUSERID = _sUserId;
            DB.OpenDB();
            CONNECTIONS = DB.ActiveConnection;
            TRANSACTIONS = null;
            DB.Timeout = 0;
        }

        protected void EndConnection()
        {
            DB.CloseDB();
        }

        /// <summary>
        /// Clears the bonus run of the period and cycle for the page's employees, in one
        /// transaction.
        /// </summary>
        protected void SingaporeClearFunction()
        {
            Run_Obj = new PayrollRunAdapter();
            Run_Obj.OpenDB();
            Run_Obj.DB.dbTrans = Run_Obj.DB.dbConn.BeginTransaction();
            Run_Obj.ExecuteClearPeriodCyle(PERIOD, CYCLE, COUNTRY, BATCH_GROUP, XQUERY + UQUERY + BQUERY + sSQLFilterPastYear, Run_Obj.DB.dbTrans);
            Run_Obj.DB.dbTrans.Commit();
            Run_Obj.CloseDB();
            lblProcessStatus.Text = "Cleared successfully!";
        }

        protected void IndonesiaClearFunction()
        {
            SingaporeClearFunction();
        }
    }
}
