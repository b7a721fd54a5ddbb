/*
 * Code-behind state and helpers for a payroll detail page that derives from EPayrollBasePage and
 * handles client callbacks through ICallbackEventHandler. It holds the current employee's fields,
 * the original statutory amounts, per-grid edit-mode flags and working DataTables for no-pay
 * leave, overtime, rest day, shift and allowance data. It exposes this state through simple
 * get/set properties. Static helpers wrap a column expression with Query.Decrypt or Query.Encrypt,
 * but only when EPayrollSession.IsEncrypt is exactly "T". Otherwise they return the column text
 * unchanged.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OracleClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlTypes;
using System.Web.UI.WebControls.WebParts;

// Business Logic Layer Classes
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.PayrollCore.Connection;

//Extension Business Logic Layer Classes
using Lorrerex.eSolution.ePayroll.BO;

//Class Layer
using Lorrerex.eSolution.Class.Misc;

//script engine

//Tab Strip

//class_recalculate
using Lorrerex.Engine.Leave;

//iepayroll
using IEpayroll;

using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class paydetail : EPayrollBasePage, System.Web.UI.ICallbackEventHandler
    {

       #region Variables

        //other
        private string _sUser;
        private string _sUserId;
        private string _sServer, _sDBName, _sCompanyCode, _sCompanyName, _sCountry;

        /// <summary>
        /// Numeric fields start at 0 and strings at null on each page instance, so a message log id
        /// of 0 cannot be told apart from one never assigned.
        /// </summary>
        int iMessageLogID;
        int iNewMessageLogID;
        string sSaveMessage;
        /// <summary>
        /// Until assigned, these TimeSpan fields hold TimeSpan.Zero and the DateTime fields hold
        /// DateTime.MinValue.
        /// </summary>
        TimeSpan TIMING, REFRESHING;
        DateTime STARTTIME, REFRESHTIME;

        private bool _bMultiCur;

        /// <summary>
        /// Both start null and can only be set through the public BATCH_GROUP and BQUERY
        /// properties.
        /// </summary>
        private string _BATCH_GROUP, _BQUERY;

        /// <summary>
        /// Starts null and is set only through RunObj, unlike PayrollRunObj below, which is
        /// constructed with every page instance.
        /// </summary>
        private Lorrerex.eSolution.ePayroll.Adapters.PayrollRunAdapter _RunObj;

        /// <summary>
        /// Null until a caller assigns dtHideWageEmployees, so readers must handle null.
        /// </summary>
        DataTable _dtHideWageEmployees;

        /// <summary>
        /// Connection and audit both use the configured payroll connection, so that audit rows
        /// match the data written.
        /// </summary>
        myDBConnect DB = new myDBConnect();

        string  XQUERY, UQUERY, WQUERY;

        _AUDIT audit = new _AUDIT();
        AUDIT auditmain = new AUDIT();
        /// <summary>
        /// Defaults to false, so the basic salary is unlocked unless code sets this.
        /// </summary>
        bool LOCKBASICSALARY = false;


        bool _OTInEditMode;
        bool _SFInEditMode;
        bool _ALLOWInEditMode;


        /// <summary>
        /// Built when the page instance is created; each request gets a fresh adapter.
        /// </summary>
        Lorrerex.eSolution.ePayroll.Adapters.PayrollRunAdapter PayrollRunObj = new Lorrerex.eSolution.ePayroll.Adapters.PayrollRunAdapter();



        /// <summary>
        /// Each table is created empty with no columns, and ASP.NET creates a new page per request.
        /// Rows put here last only for the current request unless stored elsewhere.
        /// </summary>
        DataTable npltable = new DataTable();
        DataTable overtimetable = new DataTable();
        DataTable restdaytable = new DataTable();
        DataTable shifttable = new DataTable();
        DataTable allowtable = new DataTable();
        DataTable tbldeletedallow = new DataTable();
        DataTable currencycodes = new DataTable();
        DataTable dtCodes = new DataTable();
        private string UserID;

        DataTable nplheaders = new DataTable();


        private bool SCRIPT_EMP_RUN = false;

        /// <summary>
        /// Strings are null and the DateTime fields are DateTime.MinValue until loaded, so an unset
        /// date compares equal to DateTime.MinValue.
        /// </summary>
        string EMPCODE, EMPNAME, PERIOD, CPFREFERENCE, CYCLE, IS_SEMI_MTH, PAY_TYPE, FUND_LEVY, PAYGROUP, LOCAL_CURR_CODE, FCURR_CODE, SCURR_CODE;
        DateTime DOB, PR_APPROVE_DATE, HIREDATE, TERMINATIONDATE, LASTPAYMENTDATE;
        string EMPLOYER_CPF_REF, CATEGORY_CODE, DEPARTMENT_CODE, COST_CENTER_CODE, COMPANY_CODE;

        DateTime _TRANSFER_DATE;
        /// <summary>
        /// Start at 0 and are exposed through the public ORIGINAL_* properties, so reading one
        /// before any assignment yields 0.
        /// </summary>
        double _ORIGINAL_SDF=0;
        double _ORIGINAL_FWL=0;
        double _ORIGINAL_CPFEE=0;
        double _ORIGINAL_CPFER=0;

        string _sNPLToolTip, _sAbsentToolTip;

        /// <summary>
        /// Protected fields let derived page classes reach them directly; the ORI_JKN_* and
        /// ORI_JP_* properties below wrap them, and each defaults to 0.
        /// </summary>
        protected double _ORI_JKN_EE, _ORI_JKN_ER;
        protected double _ORI_JP_EE, _ORI_JP_ER;

        #endregion

        #region public Properties

        public bool bMultiCur
        {
            get { return _bMultiCur; }
            set { _bMultiCur = value; }
        }

        public string sDBName
        {
            get { return _sDBName; }

            set { _sDBName = value; }
        }
        public string BATCH_GROUP
        {
            get { return _BATCH_GROUP; }
            set { _BATCH_GROUP = value; }
        }

        public string BQUERY
        {
            get { return _BQUERY; }
            set { _BQUERY = value; }
        }

        public Lorrerex.eSolution.ePayroll.Adapters.PayrollRunAdapter RunObj
        {
            get { return _RunObj; }
            set { _RunObj = value; }
        }

        public DataTable dtHideWageEmployees
        {
            get { return _dtHideWageEmployees; }
            set { _dtHideWageEmployees = value; }
        }

        public DateTime TRANSFER_DATE
        {
            get{ return _TRANSFER_DATE; }
            set{ _TRANSFER_DATE = value; }
        }

        public double ORIGINAL_SDF
        {
            get{ return _ORIGINAL_SDF; }
            set{ _ORIGINAL_SDF = value; }
        }

        public double ORIGINAL_FWL
        {
            get{ return _ORIGINAL_FWL; }
            set{ _ORIGINAL_FWL = value; }
        }

        public double ORIGINAL_CPFEE
        {
            get{ return _ORIGINAL_CPFEE; }
            set{ _ORIGINAL_CPFEE = value; }
        }

        public double ORIGINAL_CPFER
        {
            get{ return _ORIGINAL_CPFER; }
            set{ _ORIGINAL_CPFER = value; }
        }

        public string sNPLToolTip
        {
            get{ return _sNPLToolTip; }
            set{ _sNPLToolTip = value; }
        }

        public string sAbsentToolTip
        {
            get{ return _sAbsentToolTip; }
            set{ _sAbsentToolTip = value; }
        }

        /// <summary>
        /// Protected so the markup page class, which derives from this code-behind, can read the
        /// per-grid edit state while rendering.
        /// </summary>
        protected bool bALLOWInEditMode
        {
            get
            {
                return _ALLOWInEditMode;
            }
            set
            {
                _ALLOWInEditMode = value;
            }
        }
        protected bool bOTInEditMode
        {
            get
            {
                return _OTInEditMode;
            }
            set
            {
                _OTInEditMode = value;
            }
        }
        protected bool bNPLInEditMode
        {
            get
            {
                return _NPLInEditMode;
            }
            set
            {
                _NPLInEditMode = value;
            }
        }
        protected bool bRDInEditMode
        {
            get
            {
                return _RDInEditMode;
            }
            set
            {
                _RDInEditMode = value;
            }
        }
        protected bool bSFInEditMode
        {
            get
            {
                return _SFInEditMode;
            }
            set
            {
                _SFInEditMode = value;
            }
        }

        public double ORI_JKN_EE
        {
            get 
            {
                return _ORI_JKN_EE;
            }
            set
            {
                _ORI_JKN_EE = value;
            }
        }

        public double ORI_JKN_ER
        {
            get
            {
                return _ORI_JKN_ER;
            }
            set
            {
                _ORI_JKN_ER = value;
            }
        }
        public double ORI_JP_EE
        {
            get
            {
                return _ORI_JP_EE;
            }
            set
            {
                _ORI_JP_EE = value;
            }
        }
        public double ORI_JP_ER
        {
            get
            {
                return _ORI_JP_ER;
            }
            set
            {
                _ORI_JP_ER = value;
            }
        }

        #endregion

        #region Self-Defined Function

        /// <summary>
        /// The result depends only on the session flag. With IsEncrypt "T" and IsSelect true, it
        /// returns Query.Decrypt(column, "T") immediately followed by the column text. With
        /// IsSelect false, it returns Query.Encrypt(column, "T"). Any other flag value, including
        /// null, returns the column unchanged.
        /// </summary>
        public static string DoEncryptDecrypt(string column, bool IsSelect)
        {
            if (EPayrollSession.IsEncrypt == "T")
            {
                string tempWhere = IsSelect ? 
                    (Query.Decrypt(column, EPayrollSession.IsEncrypt) + column
                    ) : 
                    Query.Encrypt(column, EPayrollSession.IsEncrypt);
                column = tempWhere; return tempWhere;
            }
            else
                return column;
        }

        /// <summary>
        /// Decrypt-only, with the same "T" check as DoSumDecrypt. Unlike DoEncryptDecrypt, the
        /// column text is not appended after the decrypt expression.
        /// </summary>
        public static string DoEncryptDecryptWithAlias(string column)
        {
            string tempWhere = (EPayrollSession.IsEncrypt == "T") ? Query.Decrypt(column, EPayrollSession.IsEncrypt) : column; 
            column = tempWhere;
            return tempWhere;
        }

        /// <summary>
        /// Same body as DoEncryptDecryptWithAlias. The separate name only marks that it is meant
        /// for summed columns.
        /// </summary>
        public static string DoSumDecrypt(string column)
        {
            string tempWhere = (EPayrollSession.IsEncrypt == "T") ? Query.Decrypt(column, EPayrollSession.IsEncrypt) : column;
            column = tempWhere;
            return tempWhere;
        }

        /// <summary>
        /// Instance counterpart of DoEncryptDecrypt. On the select path it returns only the decrypt
        /// expression, without the column appended, which suits expressions placed beside a
        /// comparison operator.
        /// </summary>
        public string DoEncryptDecryptForOperator(string column, bool IsSelect)
        {
            if (EPayrollSession.IsEncrypt == "T")
            {
                string tempWhere = IsSelect ? Query.Decrypt(column, EPayrollSession.IsEncrypt) : Query.Encrypt(column, EPayrollSession.IsEncrypt);
                column = tempWhere; return tempWhere;
            }
            else
                return column;
        }

        //
        // PRIVATE Column Definitions
        // 
        DataTable dtResults;
        /// <summary>
        /// These result tables are not initialised and stay null until assigned, unlike the tables
        /// created above.
        /// </summary>
        DataTable dtResults_OT;
        DataTable dtResults_NPLABSENT;
        DataTable dtResults_Shift;
        DataTable dtResults_Restday;
        DataTable dtResults_Allowance;
        /// <summary>
        /// Running totals all start at 0 for each page instance.
        /// </summary>
        double dF_CPFEE = 0;
        double dF_CPFER = 0;
        double dF_FWL = 0;
        double dF_MSO = 0;
        double dF_SDF = 0;
        double dF_TOTALALW = 0;
        double dF_TOTALDED = 0;
        double df_VOLEE = 0;
        double df_VOLER = 0;

        #endregion

        #region Methods

        #region Security

        /// <summary>
        /// A compile-time constant key; the paired token value field stays null until set.
        /// </summary>
        private const string AntiXsrfTokenKey = "__AntiXsrfToken";
        private string _antiXsrfTokenValue;

        #endregion

        #endregion


    }
}
