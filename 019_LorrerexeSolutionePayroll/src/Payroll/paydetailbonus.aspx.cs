/*
 * Declares the state of a payroll detail page that derives from EPayrollBasePage and implements
 * ICallbackEventHandler. The state covers the user and company context, payroll-run objects,
 * working DataTables, employee attributes, fund and contribution originals, edit-mode flags and
 * the page's server controls. Every public and protected property is a plain wrapper over a
 * backing field with no validation, so a reader sees exactly what was last assigned, or the type's
 * default. ASP.NET builds a new page object for each request, so none of these instance fields
 * keeps its value from one postback to the next. Values that must survive have to travel some
 * other way, for example in the HiddenField controls declared near the end.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.Controls;
using ObjectLayer;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.WebUtil;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.BusinessLogic;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetailbonus : EPayrollBasePage, System.Web.UI.ICallbackEventHandler
    {
        #region constants

        #region Session Constant

        /// <summary>
        /// These hold the user, server, database and company context. Despite the region name, they
        /// are ordinary mutable instance fields: the strings start as null, _bMultiCur starts as
        /// false, and values last only for the page object that set them. Of these, only _sDBName
        /// and _bMultiCur are exposed through properties below.
        /// </summary>
        private string _sUser;
        private string _sUserId;
        private string _sServer;
        private string _sDBName;
        private string _sCompanyCode;
        private string _sCompanyName;
        private bool _bMultiCur;

        /// <summary>
        /// Both IDs start at 0, the int default, and nothing in these declarations assigns them.
        /// </summary>
        private int iMessageLogID;
        private int iNewMessageLogID;

        /// <summary>
        /// With no access modifier this field is private. As a String it starts as null, so reading
        /// its Length before any assignment would throw.
        /// </summary>
        String sSaveMessage;

        #endregion

        #region Timing
        /// <summary>
        /// TimeSpan fields default to TimeSpan.Zero and DateTime fields to DateTime.MinValue until
        /// assigned. For example, DateTime.Now minus an unset STARTTIME comes out at about two
        /// thousand years rather than a short interval.
        /// </summary>
        private TimeSpan TIMING;
        private TimeSpan REFRESHING;
        private DateTime STARTTIME;
        private DateTime REFRESHTIME;
        #endregion

        /// <summary>
        /// This is null until assigned, so any loop over its Rows has to check for null first.
        /// </summary>
        private DataTable dtEmployeeName;

        #region Payrun

        /// <summary>
        /// These back the BATCH_GROUP, BQUERY, RunObj and dtHideWageEmployees properties. _RunObj
        /// starts as null and is a separate field from PayrollRunObj, which is created eagerly
        /// further down. Assigning one never changes the other.
        /// </summary>
        private string _BATCH_GROUP;
        private string _BQUERY;
        private PayrollRunAdapter _RunObj;
        private DataTable _dtHideWageEmployees;

        #endregion

        #endregion

        #region properties
        /// <summary>
        /// Each property in this region only passes through to its backing field: there is no
        /// validation, conversion or change notification. Setting a value therefore has no side
        /// effect beyond storing it.
        /// </summary>
        public bool bMultiCur
        {
            get
            {
                return _bMultiCur;
            }
            set
            {
                _bMultiCur = value;
            }
        }

        public string sDBName
        {
            get
            {
                return _sDBName;
            }
            set
            {
                _sDBName = value;
            }
        }

        /// <summary>
        /// BATCH_GROUP reads null until something sets it, because _BATCH_GROUP has no initializer.
        /// </summary>
        public string BATCH_GROUP
        {
            get
            {
                return _BATCH_GROUP;
            }
            set
            {
                _BATCH_GROUP = value;
            }
        }

        /// <summary>
        /// BQUERY stores whatever string it is given, unchanged. A caller that builds on it gets
        /// back exactly the last text assigned, or null.
        /// </summary>
        public string BQUERY
        {
            get
            {
                return _BQUERY;
            }
            set
            {
                _BQUERY = value;
            }
        }

        /// <summary>
        /// This exposes _RunObj, not the eagerly created PayrollRunObj. Reading it before any
        /// assignment returns null.
        /// </summary>
        public PayrollRunAdapter RunObj
        {
            get
            {
                return _RunObj;
            }
            set
            {
                _RunObj = value;
            }
        }

        /// <summary>
        /// The getter returns the same DataTable reference that was stored. Rows added or removed
        /// through it therefore change the table the page itself holds, because no copy is made
        /// here.
        /// </summary>
        public DataTable dtHideWageEmployees
        {
            get
            {
                return _dtHideWageEmployees;
            }
            set
            {
                _dtHideWageEmployees = value;
            }
        }

        /// <summary>
        /// This returns DateTime.MinValue until set, since _TRANSFER_DATE has no initializer.
        /// </summary>
        public DateTime TRANSFER_DATE
        {
            get { return _TRANSFER_DATE; }
            set { _TRANSFER_DATE = value; }
        }
        /// <summary>
        /// The four ORIGINAL_ values start at 0 through explicit initializers. They are separate
        /// from the hfOriginalValue hidden fields: those controls post back with the form, while
        /// these doubles return to 0 on every new page object.
        /// </summary>
        public double ORIGINAL_SDF
        {
            get { return _ORIGINAL_SDF; }
            set { _ORIGINAL_SDF = value; }
        }
        public double ORIGINAL_FWL
        {
            get { return _ORIGINAL_FWL; }
            set { _ORIGINAL_FWL = value; }
        }
        public double ORIGINAL_CPFEE
        {
            get { return _ORIGINAL_CPFEE; }
            set { _ORIGINAL_CPFEE = value; }
        }
        public double ORIGINAL_CPFER
        {
            get { return _ORIGINAL_CPFER; }
            set { _ORIGINAL_CPFER = value; }
        }

        /// <summary>
        /// Both tooltip backing fields start as empty strings rather than null, so reading or
        /// concatenating them needs no null check.
        /// </summary>
        public string sNPLToolTip
        {
            get { return _sNPLToolTip; }
            set { _sNPLToolTip = value; }
        }

        public string sAbsentToolTip
        {
            get { return _sAbsentToolTip; }
            set { _sAbsentToolTip = value; }
        }

        #region Edit modes
        /// <summary>
        /// The five edit-mode properties are protected, so this class and any derived class can
        /// reach them, but outside code cannot. Each one reads false until set, because its bool
        /// backing field has no initializer.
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
        /// <summary>
        /// Like the other edit-mode properties, this one wraps its own flag, so setting one mode
        /// leaves the others unchanged.
        /// </summary>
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
        #endregion

        /// <summary>
        /// These values are exposed as strings, not bools. Any test on them has to compare exact
        /// text, and string equality in C# is case-sensitive.
        /// </summary>
        public string IS_SOLREVEL_CUSTOMIZE { get { return _IS_SOLREVEL_CUSTOMIZE; } set { _IS_SOLREVEL_CUSTOMIZE = value; } }
        public string SOLREVEL_CUSTOMIZE_CODE { get { return _SOLREVEL_CUSTOMIZE_CODE; } set { _SOLREVEL_CUSTOMIZE_CODE = value; } }
        /// <summary>
        /// Its backing field is initialised to "N", so reading it before any assignment yields "N"
        /// rather than null.
        /// </summary>
        public string NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL { get { return _NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL; } set { _NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = value; } }
        public string IS_ADJ_BASIC { get { return _IS_ADJ_BASIC; } set { _IS_ADJ_BASIC = value; } }

        /// <summary>
        /// NEXRATE_LOCAL is a double, so arithmetic on it is subject to normal floating-point
        /// rounding, not exact decimal arithmetic.
        /// </summary>
        public double NEXRATE_LOCAL { get { return _NEXRATE_LOCAL; } set { _NEXRATE_LOCAL = value; } }

        /// <summary>
        /// The original JKN and JP employee and employer figures are backed by protected fields
        /// initialised to 0. Derived classes can therefore read or write those fields directly
        /// without going through these properties.
        /// </summary>
        public double ORI_JKN_EE { get { return _ORI_JKN_EE; } set { _ORI_JKN_EE = value; } }
        public double ORI_JKN_ER { get { return _ORI_JKN_ER; } set { _ORI_JKN_ER = value; } }
        public double ORI_JP_EE { get { return _ORI_JP_EE; } set { _ORI_JP_EE = value; } }
        public double ORI_JP_ER { get { return _ORI_JP_ER; } set { _ORI_JP_ER = value; } }
        #endregion

        #region variables

        /// <summary>
        /// These are working DataTables, and every one starts as null. Each has to be filled or
        /// created before its Rows or Columns are used.
        /// </summary>
        DataTable npltable;
        DataTable overtimetable;
        DataTable restdaytable;
        DataTable shifttable;
        DataTable allowtable;
        DataTable tbldeletedallow;
        DataTable currencycodes;
        DataTable dtCodes;

        /// <summary>
        /// The connection object is declared but not created, so DB is null until some code assigns
        /// it. Any member access through it before then throws NullReferenceException.
        /// </summary>
        myDBConnect DB;

        /// <summary>
        /// UserID is a field separate from _sUserId above, so assigning one does not update the
        /// other.
        /// </summary>
        string UserID;

        /// <summary>
        /// Each query string is null until assigned. In C#, concatenating a null string treats it
        /// as empty, so a missed assignment gives a shorter string rather than an error.
        /// </summary>
        string XQUERY;
        string UQUERY;
        string WQUERY;

        /// <summary>
        /// This audit object is created with every page object. auditmain, declared below with the
        /// differently named type AUDIT, stays null until assigned.
        /// </summary>
        _AUDIT audit = new _AUDIT();
        /// <summary>
        /// A new PayrollRunAdapter is constructed for each page object. It is a different instance
        /// from _RunObj, so work done through RunObj does not reach this one unless one is assigned
        /// to the other.
        /// </summary>
        PayrollRunAdapter PayrollRunObj = new PayrollRunAdapter();

        AUDIT auditmain;

        /// <summary>
        /// nplheaders and payrow both start as null. Indexing payrow by column before it is
        /// assigned throws.
        /// </summary>
        DataTable nplheaders;
        DataRow payrow;

        /// <summary>
        /// LOCKBASICSALARY defaults to false implicitly and SCRIPT_EMP_RUN is set to false
        /// explicitly. Both return to false on each new page object.
        /// </summary>
        bool LOCKBASICSALARY;
        bool SCRIPT_EMP_RUN = false;
        /// <summary>
        /// These two strings start as null. Comparing them with == is safe on null, but calling an
        /// instance method such as Trim on them before assignment throws.
        /// </summary>
        string EMPNAME;
        string CPFREFERENCE;

        /// <summary>
        /// These attributes are held as strings and start as null. A == comparison with a literal
        /// returns false on null instead of throwing.
        /// </summary>
        string IS_SEMI_MTH;       
        string PAY_TYPE;
        string FUND_LEVY;
        string PAYGROUP;

        /// <summary>
        /// The local and foreign currency codes are both null until assigned. Two unset codes
        /// compare equal with ==, because null == null is true.
        /// </summary>
        string LOCAL_CURR_CODE;
        string FCURR_CODE;

        /// <summary>
        /// The employee dates default to DateTime.MinValue. For example, an age worked out from an
        /// unset DOB would come out at about two thousand years.
        /// </summary>
        DateTime DOB;
        DateTime PR_APPROVE_DATE;
        DateTime HIREDATE;
        DateTime TERMINATIONDATE;
        DateTime LASTPAYMENTDATE;

        /// <summary>
        /// Like the other reference fields here, the employer reference starts as null.
        /// </summary>
        string EMPLOYER_CPF_REF;

        /// <summary>
        /// These four codes start as null. COMPANY_CODE is a separate field from _sCompanyCode, so
        /// setting one leaves the other unchanged.
        /// </summary>
        string CATEGORY_CODE;
        string DEPARTMENT_CODE;
        string COST_CENTER_CODE;
        string COMPANY_CODE;

        #region Edit mode flags
        /// <summary>
        /// These are the backing flags for the protected edit-mode properties. All default to
        /// false, and each property reads false until its flag is set.
        /// </summary>
        bool _OTInEditMode;
        bool _NPLInEditMode;
        bool _RDInEditMode;   
        bool _SFInEditMode;

        bool _ALLOWInEditMode;
        #endregion

        /// <summary>
        /// This backs TRANSFER_DATE and has no initializer, so it holds DateTime.MinValue until
        /// assigned.
        /// </summary>
        DateTime _TRANSFER_DATE;
        double _ORIGINAL_SDF = 0;
        double _ORIGINAL_FWL = 0;
        double _ORIGINAL_CPFEE = 0;
        double _ORIGINAL_CPFER = 0;

        /// <summary>
        /// Six doubles are declared in one statement, each explicitly 0. Nothing in the
        /// declarations ties them to the ORIGINAL_ values or to the totals text boxes.
        /// </summary>
        double dF_CPFEE = 0, dF_CPFER = 0, dF_FWL = 0, dF_SDF = 0, dF_TOTALALW = 0, dF_TOTALDED = 0;

        /// <summary>
        /// Initialising these to empty strings is what lets the tooltip properties return non-null
        /// text before any assignment.
        /// </summary>
        string _sNPLToolTip = "";
        string _sAbsentToolTip = "";

        string _NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = "N";

        /// <summary>
        /// These fields are protected rather than private, which is why derived classes can bypass
        /// the ORI_ properties. Both pairs start at 0.
        /// </summary>
        protected double _ORI_JKN_EE = 0, _ORI_JKN_ER = 0;
        protected double _ORI_JP_EE = 0, _ORI_JP_ER = 0;

        #endregion

        #region CSRF
        /// <summary>
        /// The key is a compile-time constant, so every reference to it uses exactly this text.
        /// _antiXsrfTokenValue starts as null on each new page object.
        /// </summary>
        private const string AntiXsrfTokenKey = "__AntiXsrfToken";
        private string _antiXsrfTokenValue;
        #endregion

        #region controls
        /// <summary>
        /// ASP.NET Web Forms assigns the page's server controls to protected fields whose names
        /// match their IDs. Renaming one of these fields without its matching ID leaves it null at
        /// run time. They are also null until the control tree is built, so they must not be used
        /// from a constructor or field initializer.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager smPaydetail;
        /// <summary>
        /// An UpdatePanel refreshes its contents through partial postbacks coordinated by the
        /// ScriptManager declared just before it. Each partial postback still builds a new page
        /// object and runs the server life cycle, so instance fields reset there too.
        /// </summary>
        protected global::System.Web.UI.UpdatePanel upMainPanel;
        protected global::System.Web.UI.WebControls.Panel pnlHeaders;
        protected global::System.Web.UI.WebControls.Label lblEmployee1;
        protected global::System.Web.UI.WebControls.TextBox txtEmployee1;
        protected global::System.Web.UI.WebControls.Label lblEmployeeName;
        /// <summary>
        /// txtName is an HtmlInputText rather than a TextBox, so its text is read and written
        /// through Value, not Text.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtName;
        protected global::System.Web.UI.WebControls.Label lblPeriod1;
        protected global::System.Web.UI.WebControls.DropDownList ddlPeriod1;
        protected global::System.Web.UI.WebControls.Label lblTrialMode;
        protected global::System.Web.UI.WebControls.DropDownList ddlTrialMode;
        protected global::System.Web.UI.WebControls.Label lblPayGroup2;
        protected global::System.Web.UI.WebControls.TextBox txtPaygroup;
        protected global::System.Web.UI.WebControls.Label lblPaid;
        protected global::System.Web.UI.WebControls.TextBox txtPaid;
        protected global::System.Web.UI.WebControls.Label lblPeriod2;
        protected global::System.Web.UI.WebControls.TextBox txtPeriod2;
        protected global::System.Web.UI.WebControls.Label lblFundLevy;
        protected global::System.Web.UI.WebControls.TextBox txtFundLevy;
        protected global::System.Web.UI.WebControls.Label lblCycleRun;
        protected global::System.Web.UI.WebControls.TextBox txtCycleRun;
        protected global::System.Web.UI.WebControls.Label lblAge;
        protected global::System.Web.UI.WebControls.TextBox txtAge;
        protected global::System.Web.UI.WebControls.TextBox txtBatch;
        protected global::System.Web.UI.WebControls.Label lblHireDate;
        protected global::System.Web.UI.WebControls.TextBox txtHireDate;
        protected global::System.Web.UI.WebControls.Label lblType;
        protected global::System.Web.UI.WebControls.TextBox txtType;
        protected global::System.Web.UI.WebControls.Label lblDailyRate;
        protected global::System.Web.UI.WebControls.TextBox txtDailyRate;
        protected global::System.Web.UI.WebControls.Label lblHourlyRate;
        protected global::System.Web.UI.WebControls.TextBox txtHourlyRate;
        protected global::System.Web.UI.WebControls.Label lblDeptCode;
        protected global::System.Web.UI.WebControls.TextBox txtDepartment;
        protected global::System.Web.UI.WebControls.Label lblTerminationDate;
        protected global::System.Web.UI.WebControls.TextBox txtTerminationDate;
        protected global::System.Web.UI.WebControls.Label lblLastPaymentDate;
        protected global::System.Web.UI.WebControls.TextBox txtLastPaymentDate;
        protected global::System.Web.UI.WebControls.Panel pnlNPLMain;
        protected global::System.Web.UI.WebControls.Label lblNPL;
        protected global::System.Web.UI.WebControls.Label lblAbsent;
        protected global::System.Web.UI.WebControls.TextBox txtTotalNPLABS;
        protected global::System.Web.UI.WebControls.Button btnNPLABS;
        protected global::System.Web.UI.WebControls.Panel pnlNPL;
        protected global::System.Web.UI.WebControls.Panel pnlNPLHeader;
        protected global::System.Web.UI.WebControls.GridView gridviewnpl;
        protected global::System.Web.UI.WebControls.Panel pnlNPLFooter;
        protected global::System.Web.UI.WebControls.Button btnCancelNPL;
        protected global::System.Web.UI.WebControls.Button btnSaveNPL;
        /// <summary>
        /// A ModalPopupExtender from the AjaxControlToolkit can be opened from server code with
        /// Show() and closed with Hide(). Each extender field in this block is a separate instance,
        /// so showing one does not hide another.
        /// </summary>
        protected global::AjaxControlToolkit.ModalPopupExtender mpeNPLABS;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor NA1;
        protected global::System.Web.UI.WebControls.Panel pnlOvertimeMain;
        protected global::System.Web.UI.WebControls.Label lblTotalOT1;
        protected global::System.Web.UI.WebControls.TextBox txtTotalOT1;
        protected global::System.Web.UI.WebControls.Button btnOvertime;
        protected global::System.Web.UI.WebControls.Panel pnlOvertime;
        protected global::System.Web.UI.WebControls.Label lblOTCalcX;
        protected global::System.Web.UI.WebControls.Panel pnlOTHeader;
        protected global::System.Web.UI.WebControls.GridView gridviewovertime;
        protected global::System.Web.UI.WebControls.Panel pnlovertimefooter;
        protected global::System.Web.UI.WebControls.Label lblTotalOTFooter;
        /// <summary>
        /// lblTotalOT is a Label, so its Text comes back on postback only through view state.
        /// txtRestdayTotal and txtShiftTotal, by contrast, are TextBox controls whose Text is
        /// posted with the form.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lblTotalOT;
        protected global::System.Web.UI.WebControls.Button btnCancelOT;
        protected global::System.Web.UI.WebControls.Button btnSaveOT;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeOT;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor O1;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor O2;
        /// <summary>
        /// celRestday and celShift are HtmlTableCell controls. Setting Visible to false on the
        /// server stops the whole cell from being rendered at all, rather than just hiding it in
        /// the browser.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlTableCell celRestday;
        protected global::System.Web.UI.WebControls.Panel pnlRestdayMain;
        protected global::System.Web.UI.WebControls.Label lblTotalRestday1;
        protected global::System.Web.UI.WebControls.TextBox txtTotalRestday1;
        protected global::System.Web.UI.WebControls.Button btnRestday;
        protected global::System.Web.UI.WebControls.Panel pnlRestday;
        protected global::System.Web.UI.WebControls.Label lblRestdayCalculation;
        protected global::System.Web.UI.WebControls.Panel pnlRestdayHdr;
        protected global::System.Web.UI.WebControls.GridView gridviewrestday;
        protected global::System.Web.UI.WebControls.Panel pnlRestdayFtr;
        protected global::System.Web.UI.WebControls.Label lblTotalRestdayFooter;
        protected global::System.Web.UI.WebControls.TextBox txtRestdayTotal;
        protected global::System.Web.UI.WebControls.Button btnRestdayCancel;
        protected global::System.Web.UI.WebControls.Button btnRestdayOK;
        protected global::AjaxControlToolkit.ModalPopupExtender mpRestday;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor dmyRestdayOK;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor dmyRestdayCancel;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell celShift;
        protected global::System.Web.UI.WebControls.Panel pnlShiftMain;
        protected global::System.Web.UI.WebControls.Label lblTotalShift1;
        protected global::System.Web.UI.WebControls.TextBox txtTotalShift1;
        protected global::System.Web.UI.WebControls.Button btnShift;
        protected global::System.Web.UI.WebControls.Panel pnlShiftPopup;
        protected global::System.Web.UI.WebControls.Label lblShiftCalc;
        protected global::System.Web.UI.WebControls.Panel pnlShift;
        protected global::System.Web.UI.WebControls.GridView gridviewshift;
        protected global::System.Web.UI.WebControls.Panel pnlShiftFtr;
        /// <summary>
        /// tblShiftFtr is an HtmlTable, so its rows and cells can be reached from server code
        /// through its Rows collection.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlTable tblShiftFtr;
        protected global::System.Web.UI.WebControls.Label lblShiftFooterID;
        protected global::System.Web.UI.WebControls.TextBox txtShiftTotal;
        protected global::System.Web.UI.WebControls.Button btnShiftCancel;
        protected global::System.Web.UI.WebControls.Button btnShiftOK;
        protected global::AjaxControlToolkit.ModalPopupExtender mpShift;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor dmyShiftCancel;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor dmyShiftOK;
        /// <summary>
        /// An HtmlGenericControl renders the tag it was declared with. Its attributes and inline
        /// styles are changed through the Attributes and Style collections.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divAllowMCurrencyTitle;
        protected global::System.Web.UI.WebControls.Label hAllowanceCode;
        protected global::System.Web.UI.WebControls.Label hDescription;
        protected global::System.Web.UI.WebControls.Label hCPFType;
        protected global::System.Web.UI.WebControls.Label lblSplitAmt;
        protected global::System.Web.UI.WebControls.Label hForeignCurrency;
        protected global::System.Web.UI.WebControls.Label hExchangeRate;
        protected global::System.Web.UI.WebControls.Label hFreq;
        protected global::System.Web.UI.WebControls.Label hRate;
        protected global::System.Web.UI.WebControls.Label hForeign;
        protected global::System.Web.UI.WebControls.Label hContracted;
        protected global::System.Web.UI.WebControls.Button btnNewAllow;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divAllowSCurrencyTitle;
        protected global::System.Web.UI.WebControls.Label lblAllowSCurAllowCode;
        protected global::System.Web.UI.WebControls.Label lblAllowSCurDescription;
        protected global::System.Web.UI.WebControls.Label lblAllowSCurCPFType;
        protected global::System.Web.UI.WebControls.Label lblAllowSCurFrequency;
        protected global::System.Web.UI.WebControls.Label lblAllowSCurRate;
        protected global::System.Web.UI.WebControls.Label lblAllowSCurForeignAmt;
        protected global::System.Web.UI.WebControls.Button btnSCurAddAllow;
        protected global::System.Web.UI.WebControls.Panel pnlAllowanceCodePopup;
        protected global::System.Web.UI.WebControls.Label lblAllowanceLookup;
        protected global::System.Web.UI.WebControls.DropDownList ddlSearchAllwType;
        protected global::System.Web.UI.WebControls.TextBox txtCloseCode1;
        protected global::System.Web.UI.WebControls.Button btnCloseCode1;
        protected global::System.Web.UI.WebControls.Label Label17;
        protected global::System.Web.UI.WebControls.Label lblCode1;
        protected global::System.Web.UI.WebControls.Label lblCodeDesc;
        protected global::System.Web.UI.WebControls.Label lblCodeTax;
        protected global::System.Web.UI.WebControls.Label lblCodeCPF;
        protected global::System.Web.UI.WebControls.Label lblCodeOT;
        protected global::System.Web.UI.WebControls.Label lblCodeNPL;
        protected global::System.Web.UI.WebControls.Label lblCodeGRP;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl gvdiv;
        protected global::System.Web.UI.WebControls.GridView gvAllowanceCodes;
        protected global::System.Web.UI.WebControls.Button btnCancelCode1;
        protected global::System.Web.UI.WebControls.Label lblSummaryCodeText;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor dummyLink;
        protected global::AjaxControlToolkit.ModalPopupExtender MPE;
        protected global::System.Web.UI.WebControls.Panel pnlForeign;
        protected global::System.Web.UI.WebControls.Label lblForeignCode1;
        protected global::System.Web.UI.WebControls.DropDownList ddlForeignCodeSelect;
        protected global::System.Web.UI.WebControls.TextBox txtForeignCodeSelect;
        protected global::System.Web.UI.WebControls.Button btnForeignCodeSelect;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::System.Web.UI.WebControls.Label Label6;
        protected global::System.Web.UI.WebControls.GridView gvForeignCodes;
        protected global::System.Web.UI.WebControls.Button btnCancelForeignCode1;
        protected global::System.Web.UI.WebControls.Label lblSummaryForeignText;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor dummyLinkForeign;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeForeign;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl allowdiv;
        /// <summary>
        /// These are two separate allowance GridView controls, each with its own data source and
        /// rows. Binding one leaves the other unchanged.
        /// </summary>
        protected global::System.Web.UI.WebControls.GridView gridviewallow;
        protected global::System.Web.UI.WebControls.GridView gridviewallowsingle;
        protected global::System.Web.UI.WebControls.Panel pnlDeleteAllowance;
        protected global::System.Web.UI.WebControls.Button btnDeleteOK;
        protected global::System.Web.UI.WebControls.Button btnDeleteCancel;
        protected global::System.Web.UI.WebControls.Label lblCPFContribution;
        protected global::System.Web.UI.WebControls.Label lblTotalWages;
        protected global::System.Web.UI.WebControls.Button btnHelpAllInfo;
        protected global::System.Web.UI.WebControls.Label lblCPFWage1;
        /// <summary>
        /// Amounts shown in these TextBox controls are strings. Using them in arithmetic requires
        /// parsing, and formatted text such as thousands separators has to match the culture used
        /// to parse it.
        /// </summary>
        protected global::System.Web.UI.WebControls.TextBox txtCPFWage1;
        protected global::System.Web.UI.WebControls.Label lblCPFEmployee1;
        protected global::System.Web.UI.WebControls.TextBox txtCPFEmployee1;
        protected global::System.Web.UI.WebControls.Label lblCPFEmployer1;
        protected global::System.Web.UI.WebControls.TextBox txtCPFEmployer1;
        protected global::System.Web.UI.WebControls.Label lblSDFFWL;
        protected global::System.Web.UI.WebControls.TextBox txtSDFSummary1;
        protected global::System.Web.UI.WebControls.TextBox txtFWLSummary1;
        protected global::System.Web.UI.WebControls.TextBox txtMSOSummary1;
        protected global::System.Web.UI.HtmlControls.HtmlTable tblJKN;
        protected global::System.Web.UI.WebControls.TextBox txtJknEmployer;
        protected global::System.Web.UI.WebControls.TextBox txtJknEmployee;
        protected global::System.Web.UI.WebControls.TextBox txtPensionEr;
        protected global::System.Web.UI.WebControls.TextBox txtPensionEe;
        protected global::System.Web.UI.WebControls.Label lblCPFEmployer2;
        protected global::System.Web.UI.WebControls.TextBox txtCPFEmployer2;
        protected global::System.Web.UI.WebControls.Label lblCPFEmployee2;
        protected global::System.Web.UI.WebControls.TextBox txtCPFEmployee2;
        protected global::System.Web.UI.WebControls.Label lblSDF2;
        protected global::System.Web.UI.WebControls.TextBox txtSDF2;
        protected global::System.Web.UI.WebControls.Label lblFWL;
        protected global::System.Web.UI.WebControls.TextBox txtFWL2;
        protected global::System.Web.UI.WebControls.TextBox txtMSO2;
        protected global::System.Web.UI.WebControls.Label lblTotalAllowance;
        protected global::System.Web.UI.WebControls.TextBox txtTotalAllowance;
        protected global::System.Web.UI.WebControls.Label lblTotalDeduction;
        protected global::System.Web.UI.WebControls.TextBox txtTotalDeduction;
        protected global::System.Web.UI.WebControls.Label lblContractedCurrency;
        protected global::System.Web.UI.WebControls.TextBox txtContractCurrency;
        protected global::System.Web.UI.WebControls.Label lblCPFWage3;
        protected global::System.Web.UI.WebControls.TextBox txtCPFWage;
        protected global::System.Web.UI.WebControls.Label lblGrossWage;
        protected global::System.Web.UI.WebControls.TextBox txtGrossWage;
        protected global::System.Web.UI.WebControls.Label lblNettWage;
        protected global::System.Web.UI.WebControls.TextBox txtNettWage;
        protected global::System.Web.UI.WebControls.Button btnBank1;
        protected global::System.Web.UI.WebControls.Button btnProrate;
        protected global::System.Web.UI.WebControls.Button btnTrialConvert;
        protected global::AjaxControlToolkit.ModalPopupExtender mpePopup;
        /// <summary>
        /// A ConfirmButtonExtender from the AjaxControlToolkit asks the user in the browser before
        /// its target button posts back. If the user cancels, no postback occurs and no server
        /// Click handler runs.
        /// </summary>
        protected global::AjaxControlToolkit.ConfirmButtonExtender confirmTrialConvert;
        protected global::System.Web.UI.WebControls.Panel pnlPopupDetail;
        protected global::System.Web.UI.WebControls.Label lblConfirmTrial;
        protected global::System.Web.UI.WebControls.Label lblDetailConfirmMessage;
        protected global::System.Web.UI.WebControls.Button btnTrialConvertOK;
        protected global::System.Web.UI.WebControls.Button btnTrialConvertCancel;
        protected global::System.Web.UI.WebControls.Button btnOK;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.Button btnRecalculate;
        protected global::System.Web.UI.WebControls.Label lblMessages;
        protected global::System.Web.UI.WebControls.Button btnPopupMessage;
        protected global::System.Web.UI.WebControls.Button btnMoveFirst;
        protected global::System.Web.UI.WebControls.Button btnPrevious;
        protected global::System.Web.UI.WebControls.Button btnNext;
        protected global::System.Web.UI.WebControls.Button btnMoveLast;
        protected global::AjaxControlToolkit.ModalPopupExtender mdlPopup;
        protected global::System.Web.UI.WebControls.Panel pnlPopup;
        protected global::System.Web.UI.WebControls.Label lblProgressTxt;
        protected global::AjaxControlToolkit.ModalPopupExtender ModalPopupChangeFund;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor lnkChangeFundList;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor lnkChangeFundClose;
        protected global::System.Web.UI.WebControls.Panel PanelChangeFundList;
        protected global::System.Web.UI.WebControls.Label lblChangeFundTitle;
        protected global::System.Web.UI.WebControls.Label lblChangeFundSDF;
        protected global::System.Web.UI.WebControls.TextBox txtChangeFundSDF;
        protected global::System.Web.UI.WebControls.Label lblChangeFundFWL;
        protected global::System.Web.UI.WebControls.TextBox txtChangeFundFWL;
        protected global::System.Web.UI.WebControls.Label lblChangeFundCPFEE;
        protected global::System.Web.UI.WebControls.TextBox txtChangeFundCPFEE;
        protected global::System.Web.UI.WebControls.Label lblChangeFundCPFER;
        protected global::System.Web.UI.WebControls.TextBox txtChangeFundCPFER;
        /// <summary>
        /// HiddenField values are posted back with the form, so unlike the instance fields above
        /// they are still available on the next request. Their Value is always a string, so numbers
        /// have to be parsed when read back.
        /// </summary>
        protected global::System.Web.UI.WebControls.HiddenField hfChangeFundSDF;
        protected global::System.Web.UI.WebControls.HiddenField hfChangeFundFWL;
        protected global::System.Web.UI.WebControls.HiddenField hfChangeFundCpfEE;
        protected global::System.Web.UI.WebControls.HiddenField hfChagneFundCpfER;
        protected global::System.Web.UI.HtmlControls.HtmlTable tblChangeFundJKN;
        protected global::System.Web.UI.WebControls.TextBox txtJKNEmployerChangeFund;
        protected global::System.Web.UI.WebControls.HiddenField hfJKNEmployerChangeFund;
        protected global::System.Web.UI.WebControls.TextBox txtJKNEmployeeChangeFund;
        protected global::System.Web.UI.WebControls.HiddenField hfJKNEmployeeChangeFund;
        protected global::System.Web.UI.WebControls.TextBox txtJPEmployerChangeFund;
        protected global::System.Web.UI.WebControls.HiddenField hfJPEmployerChangeFund;
        protected global::System.Web.UI.WebControls.TextBox txtJPEmployeeChangeFund;
        protected global::System.Web.UI.WebControls.HiddenField hfJPEmployeeChnageFund;
        /// <summary>
        /// An unchecked CheckBox sends nothing in the form post, and ASP.NET reads that absence as
        /// Checked being false.
        /// </summary>
        protected global::System.Web.UI.WebControls.CheckBox chkComputeInco;
        protected global::System.Web.UI.WebControls.Button btnChangeFundReset;
        protected global::System.Web.UI.WebControls.Button btnChangeFundSave;
        protected global::System.Web.UI.WebControls.Button btnChangeFundClose;
        /// <summary>
        /// These hidden fields are separate from the ORIGINAL_ double properties. Nothing in these
        /// declarations copies values between the two.
        /// </summary>
        protected global::System.Web.UI.WebControls.HiddenField hfOriginalValueEE;
        protected global::System.Web.UI.WebControls.HiddenField hfOriginalValueER;
        protected global::System.Web.UI.WebControls.HiddenField hfOriginalValueFWL;
        protected global::System.Web.UI.WebControls.HiddenField hfOriginalValueSDF;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeMessage;
        protected global::System.Web.UI.WebControls.Panel pnlMessage;
        protected global::System.Web.UI.WebControls.Label Label18;
        protected global::System.Web.UI.WebControls.TextBox txtMessage1;
        protected global::System.Web.UI.WebControls.TextBox txtMessage2;
        protected global::System.Web.UI.WebControls.Button btnSaveRemark;
        /// <summary>
        /// These hidden fields keep their Value across postbacks as strings. Any numeric use needs
        /// parsing, and the reader has to handle a Value that does not parse.
        /// </summary>
        protected global::System.Web.UI.WebControls.HiddenField hfSelectAllowRow;
        protected global::System.Web.UI.WebControls.HiddenField hfPeriod;
        protected global::System.Web.UI.WebControls.HiddenField hfCycle;
        protected global::System.Web.UI.WebControls.HiddenField hfTrial;
        protected global::System.Web.UI.WebControls.HiddenField hfQuery;
        protected global::System.Web.UI.WebControls.HiddenField hfWageQuery;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeEmpSearch;
        protected global::System.Web.UI.WebControls.Panel pnlEmpSearch;
        protected global::System.Web.UI.WebControls.Label Label11;
        /// <summary>
        /// As an HtmlGenericControl, any attribute of the rendered element, src included, is set
        /// through its Attributes collection.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl IFrameEmpSearch;
        protected global::System.Web.UI.WebControls.Button Button2;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor EmpLnk1;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor EmpLnk2;
        /// <summary>
        /// This is another ModalPopupExtender, separate from the others, with its own confirm panel
        /// and OK and Cancel buttons.
        /// </summary>
        protected global::AjaxControlToolkit.ModalPopupExtender mpePopupDeleteEmployeeTrx;
        protected global::System.Web.UI.WebControls.Panel pnlPopupDetailEmployeeDelete;
        protected global::System.Web.UI.WebControls.Label lblConfirmDeleteEmployee;
        protected global::System.Web.UI.WebControls.Label lblDetailConfirmMessageEmployee1;
        protected global::System.Web.UI.WebControls.Button btnDeleteEmployeeOK;
        protected global::System.Web.UI.WebControls.Button btnDeleteEmployeeCancel;
        protected global::System.Web.UI.WebControls.HiddenField hfLabelClearEmployee;
        /// <summary>
        /// A Button raises its server Click event only when the posted form names it as the
        /// submitting control. Client script that submits the form as this button triggers the same
        /// handler.
        /// </summary>
        protected global::System.Web.UI.WebControls.Button btnFakeEmpSearch;
        protected global::System.Web.UI.WebControls.Button btnHidden;
        #endregion
    }
}
