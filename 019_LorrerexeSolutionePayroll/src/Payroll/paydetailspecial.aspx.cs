/*
 * Holds the per-request state of the paydetailspecial payroll page: properties, working tables,
 * database and audit fields, employee fields, and the server controls the page uses. Each property
 * is a plain get/set over a private or protected field. The class derives from EPayrollBasePage
 * and implements ICallbackEventHandler, so besides ordinary and partial postbacks the page can
 * answer client-script callbacks through RaiseCallbackEvent and GetCallbackResult. No property
 * checks or changes its value, so later code reads exactly what a caller stored. ASP.NET creates a
 * new page object for every request, so every field here starts at its type's default on each
 * postback.
 */
using System;using System.Collections.Generic;using System.Linq;using System.Web;using System.IO;
using System.Drawing.Printing;
using System.Data;
using System.Xml.Xsl;
using System.Web.Script.Serialization;

using Lorrerex.eSolution.Controls;
using Lorrerex.WebUtil;
using System.Web.Configuration;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetailspecial : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage, System.Web.UI.ICallbackEventHandler
    {
        #region "DECLARATIONS"

        /// <summary>
        /// Every property in this region is a pass-through: the getter returns the backing field
        /// and the setter stores value unchanged, with no range check, null check or change
        /// notification. Because the page object lives for one request only, a value set during one
        /// postback is gone on the next unless code loads it again. bMultiCur reads false until
        /// something sets it.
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
        /// <summary>
        /// Backed by _sDBName, which is declared with the private fields below. It is null, not
        /// empty, until assigned, so code that concatenates or compares it on a fresh request sees
        /// null.
        /// </summary>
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
        /// Wraps _BATCH_GROUP. Like the other string properties, it starts as null on every
        /// request.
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
        /// Stores the assigned string exactly as given, with no trimming or validation.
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
        /// Exposes _RunObj. PayrollRunObj, declared further down, has the same PayrollRunAdapter
        /// type but is a separate field. Assigning RunObj leaves PayrollRunObj unchanged, and the
        /// reverse is also true.
        /// </summary>
        public Lorrerex.eSolution.ePayroll.Adapters.PayrollRunAdapter RunObj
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
        /// Returns the same DataTable reference that was set, not a copy, so rows added or removed
        /// through either reference show up in both. Null until assigned.
        /// </summary>
        public System.Data.DataTable dtHideWageEmployees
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
        /// DateTime is a value type, so an unset TRANSFER_DATE reads as DateTime.MinValue rather
        /// than null. Code that needs to detect "not set" must compare against DateTime.MinValue.
        /// </summary>
        public DateTime TRANSFER_DATE
        {
            get
            {
                return _TRANSFER_DATE;
            }
            set
            {
                _TRANSFER_DATE = value;
            }
        }

        /// <summary>
        /// The four ORIGINAL_* properties each wrap one private double under the "original value"
        /// comment. A double starts at 0.0, so by value alone an original that was never set cannot
        /// be told apart from a real zero.
        /// </summary>
        public double ORIGINAL_SDF
        {
            get
            {
                return _ORIGINAL_SDF;
            }
            set
            {
                _ORIGINAL_SDF = value;
            }
        }

        public double ORIGINAL_FWL
        {
            get
            {
                return _ORIGINAL_FWL;
            }
            set
            {
                _ORIGINAL_FWL = value;
            }
        }

        public double ORIGINAL_CPFEE
        {
            get
            {
                return _ORIGINAL_CPFEE;
            }
            set
            {
                _ORIGINAL_CPFEE = value;
            }
        }

        public double ORIGINAL_CPFER
        {
            get
            {
                return _ORIGINAL_CPFER;
            }
            set
            {
                _ORIGINAL_CPFER = value;
            }
        }

        /// <summary>
        /// The four ORI_* properties wrap protected fields, unlike the ORIGINAL_* properties above.
        /// Derived classes, including the class compiled from the .aspx markup, can therefore read
        /// or write _ORI_JKN_EE and its siblings directly, bypassing the property. Both paths use
        /// the same storage.
        /// </summary>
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

        /// <summary>
        /// Plain string holder backed by _sNPLToolTip. Null until assigned, as is sAbsentToolTip
        /// below.
        /// </summary>
        public string sNPLToolTip
        {
            get
            {
                return _sNPLToolTip;
            }
            set
            {
                _sNPLToolTip = value;
            }
        }

        public string sAbsentToolTip
        {
            get
            {
                return _sAbsentToolTip;
            }
            set
            {
                _sAbsentToolTip = value;
            }
        }

        #endregion


        /// <summary>
        /// The five *InEditMode properties are protected rather than private. That lets
        /// data-binding and inline expressions in the markup read them, since the markup is
        /// compiled into a class derived from this one. Each starts false on every request.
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
        
        /// <summary>
        /// Held as a string, not a bool, so any test of it is a text comparison. The property does
        /// not normalise case or whitespace, so "Y" and "y " are different values.
        /// </summary>
        public string IS_SOLREVEL_CUSTOMIZE
        {
            get
            {
                return _IS_SOLREVEL_CUSTOMIZE;
            }
            set
            {
                _IS_SOLREVEL_CUSTOMIZE = value;
            }
        }
        public string SOLREVEL_CUSTOMIZE_CODE
        {
            get
            {
                return _SOLREVEL_CUSTOMIZE_CODE;
            }
            set
            {
                _SOLREVEL_CUSTOMIZE_CODE = value;
            }
        }
        /// <summary>
        /// Also string-typed, so the same text-comparison rule applies. Its backing field is null
        /// until set.
        /// </summary>
        public string NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL
        {
            get
            {
                return _NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL;
            }
            set
            {
                _NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = value;
            }
        }

        /// <summary>
        /// String flag over _IS_ADJ_BASIC, starting null on each request.
        /// </summary>
        public string IS_ADJ_BASIC
        {
            get
            {
                return _IS_ADJ_BASIC;
            }
            set
            {
                _IS_ADJ_BASIC = value;
            }
        }

        /// <summary>
        /// A double that starts at 0.0. Floating-point division by zero does not throw in C#: 100.0
        /// / 0.0 gives PositiveInfinity and 0.0 / 0.0 gives NaN. An unset value used as a divisor
        /// would therefore spread silently through later arithmetic.
        /// </summary>
        public double NEXRATE_LOCAL
        {
            get
            {
                return _NEXRATE_LOCAL;
            }
            set
            {
                _NEXRATE_LOCAL = value;
            }
        }

        /*  PRIVATE  DECLARATIONS */
        
        private DataTable npltable;
        /// <summary>
        /// These working DataTables stay null until page code creates or fills them. A table built
        /// during one postback is not present on the next unless it is rebuilt or restored from
        /// session or view state.
        /// </summary>
        private DataTable overtimetable;
        private DataTable restdaytable;
        private DataTable shifttable;
        private DataTable allowtable;
        private DataTable tbldeletedallow;
        private DataTable currencycodes;
        private DataTable dtCodes;
        /// <summary>
        /// UserID and _sUserId are separate fields with nothing linking them, so setting one leaves
        /// the other null.
        /// </summary>
        private string UserID;
        private string _sUser;
        private string _sUserId;
        private string _sServer;
        /// <summary>
        /// Backing store for the public sDBName property; the field and the property always hold
        /// the same value.
        /// </summary>
        private string _sDBName;
        private string _sCompanyCode;
        private string _sCompanyName;
        private string _sCountry;
        /// <summary>
        /// int fields start at 0, so a log id of 0 is also what an unassigned field looks like.
        /// </summary>
        private int iMessageLogID;
        private int iNewMessageLogID;
        private string sSaveMessage;
        /// <summary>
        /// TimeSpan and DateTime are value types. TIMING and REFRESHING start at TimeSpan.Zero, and
        /// STARTTIME and REFRESHTIME start at DateTime.MinValue.
        /// </summary>
        private TimeSpan TIMING;
        private TimeSpan REFRESHING;
        private DateTime STARTTIME;
        private DateTime REFRESHTIME;
        /// <summary>
        /// Another DataTable reference that starts null on each request.
        /// </summary>
        private DataTable nplheaders;
        private System.Data.DataTable dtEmployeeName;
        

        /// <summary>
        /// A single DataRow reference. A DataRow belongs to the DataTable that created it, so it
        /// can only be added to or read from that table's schema.
        /// </summary>
        private DataRow payrow;
        private bool _bMultiCur;
        private string _BATCH_GROUP;
        private string _BQUERY;
        private Lorrerex.eSolution.ePayroll.Adapters.PayrollRunAdapter _RunObj;
        private System.Data.DataTable _dtHideWageEmployees;
        /// <summary>
        /// Declared with no access modifier, so it is private, like every other bare declaration in
        /// this class.
        /// </summary>
        Lorrerex.PayrollCore.Connection.myDBConnect DB;
        /// <summary>
        /// An IDbTransaction is bound to the connection that began it, and ADO.NET commands on that
        /// connection must be given the transaction. CONNECTIONS and TRANSACTIONS therefore have to
        /// refer to the same connection. The transaction has to be committed or rolled back while
        /// that connection is still open.
        /// </summary>
        System.Data.IDbConnection CONNECTIONS;
        System.Data.IDbTransaction TRANSACTIONS;

        
        /// <summary>
        /// bool field, false until assigned.
        /// </summary>
        bool SCRIPT_EMP_RUN;
        /// <summary>
        /// Three strings in one declaration; each is null on a fresh request.
        /// </summary>
        string XQUERY, UQUERY, WQUERY;
        /// <summary>
        /// audit and auditmain have different types from different namespaces (_AUDIT from
        /// DataAccess, AUDIT from BusinessLogic). They are two independent objects, each null until
        /// created.
        /// </summary>
        Lorrerex.PayrollCore.DataAccess._AUDIT audit;
        Lorrerex.PayrollCore.BusinessLogic.AUDIT auditmain;
         
        
        /// <summary>
        /// Eleven private string fields declared together, all null until assigned.
        /// </summary>
        string EMPCODE, EMPNAME, PERIOD, CPFREFERENCE, CYCLE, IS_SEMI_MTH, PAY_TYPE, FUND_LEVY, PAYGROUP, LOCAL_CURR_CODE, FCURR_CODE;
        /// <summary>
        /// Five DateTime fields, each DateTime.MinValue rather than null when unset. A missing date
        /// such as an empty termination date can only be recognised by comparing against that
        /// value.
        /// </summary>
        DateTime DOB, PR_APPROVE_DATE, HIREDATE, TERMINATIONDATE, LASTPAYMENTDATE;
        /// <summary>
        /// A char defaults to '\0', so an unassigned TRIALMODE matches neither a letter nor a
        /// digit.
        /// </summary>
        char TRIALMODE;
       
        /// <summary>
        /// bool field, false on each request until set.
        /// </summary>
        bool LOCKBASICSALARY;
        string EMPLOYER_CPF_REF;
        string CATEGORY_CODE;
        string DEPARTMENT_CODE;
        string COST_CENTER_CODE;
        /// <summary>
        /// COMPANY_CODE and _sCompanyCode are separate string fields; assigning one does not change
        /// the other.
        /// </summary>
        string COMPANY_CODE;
        /// <summary>
        /// String field, null until assigned.
        /// </summary>
        string HIDEWAGE;

        /// <summary>
        /// Backing store for TRANSFER_DATE, which defaults to DateTime.MinValue.
        /// </summary>
        private DateTime _TRANSFER_DATE;

        // original value
        private double _ORIGINAL_SDF;
        /// <summary>
        /// Backing fields for the ORIGINAL_* properties above, each 0.0 until assigned.
        /// </summary>
        private double _ORIGINAL_FWL;
        private double _ORIGINAL_CPFEE;
        private double _ORIGINAL_CPFER;
        /// <summary>
        /// Protected rather than private, so these four are reachable from derived classes without
        /// going through the ORI_* properties.
        /// </summary>
        protected double _ORI_JKN_EE;
        protected double _ORI_JKN_ER;
        protected double _ORI_JP_EE;
        protected double _ORI_JP_ER;

        /// <summary>
        /// Backing fields for the two tooltip properties, null until set.
        /// </summary>
        private string _sNPLToolTip;
        private string _sAbsentToolTip;
        /// <summary>
        /// Backing field for NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL.
        /// </summary>
        private string _NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL;

        /// <summary>
        /// Seven doubles declared together, each 0.0 at start. Binary floating point cannot hold
        /// most decimal fractions exactly: 0.1 + 0.2 evaluates to 0.30000000000000004. Comparing
        /// sums of these amounts for equality therefore needs rounding or a tolerance.
        /// </summary>
        private double dF_CPFEE, dF_CPFER, dF_FWL, dF_SDF, dF_TOTALALW, dF_TOTALDED, dF_MSO;
        /// <summary>
        /// dMSO is a separate field from dF_MSO on the previous line; they share no storage.
        /// </summary>
        private double dMSO;

        /// <summary>
        /// Backing fields for the protected *InEditMode properties, all false at the start of every
        /// request.
        /// </summary>
        private bool _OTInEditMode;
        private bool _NPLInEditMode;
        private bool _RDInEditMode;
        private bool _SFInEditMode;
        private bool _ALLOWInEditMode;

        /// <summary>
        /// Independent of _RunObj and the RunObj property even though the type is the same. Each
        /// reference has to be assigned on its own.
        /// </summary>
        private Lorrerex.eSolution.ePayroll.Adapters.PayrollRunAdapter PayrollRunObj;

        // Prevent CSRF attack
        private const string AntiXsrfTokenKey = "__AntiXsrfToken";        
        /// <summary>
        /// Per-request string used together with the AntiXsrfTokenKey constant. As a const, the key
        /// is fixed at compile time and copied into every place that uses it.
        /// </summary>
        private string _antiXsrfTokenValue;

        /*  PAGE CONTROLS */

        protected System.Web.UI.HtmlControls.HtmlForm form1;
        /// <summary>
        /// The page framework assigns these protected fields from the controls whose IDs match the
        /// field names. A field with no matching ID stays null, so a rename has to be made in both
        /// places. ASP.NET AJAX allows only one ScriptManager per page. The UpdatePanel and the
        /// AjaxControlToolkit extenders below need it to be present.
        /// </summary>
        protected System.Web.UI.ScriptManager smPaydetail;
        /// <summary>
        /// A partial postback through this UpdatePanel still runs the full page lifecycle on the
        /// server. All fields in this class are rebuilt from defaults just as on a full postback;
        /// only the rendered output sent back is limited to the panel.
        /// </summary>
        protected System.Web.UI.UpdatePanel upMainPanel;
        protected System.Web.UI.WebControls.Panel pnlHeaders;
        protected System.Web.UI.WebControls.Label lblEmployee1;
        protected System.Web.UI.WebControls.TextBox txtEmployee1;
        protected System.Web.UI.WebControls.Label lblEmployeeName;
        protected System.Web.UI.HtmlControls.HtmlInputText txtName;
        protected System.Web.UI.WebControls.Label lblPeriod1;
        /// <summary>
        /// DropDownList.SelectedValue is a string. Its items and selection carry across postbacks
        /// through view state while view state is enabled.
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList ddlPeriod1;
        protected System.Web.UI.WebControls.Label lblTrialMode;
        protected System.Web.UI.WebControls.DropDownList ddlTrialMode;
        protected System.Web.UI.WebControls.Label lblPayGroup2;
        protected System.Web.UI.WebControls.TextBox txtPaygroup;
        protected System.Web.UI.WebControls.Label lblPaid;
        protected System.Web.UI.WebControls.TextBox txtPaid;
        protected System.Web.UI.WebControls.Label lblPeriod2;
        protected System.Web.UI.WebControls.TextBox txtPeriod2;
        protected System.Web.UI.WebControls.Label lblFundLevy;
        protected System.Web.UI.WebControls.TextBox txtFundLevy;
        protected System.Web.UI.WebControls.Label lblCycleRun;
        protected System.Web.UI.WebControls.TextBox txtCycleRun;
        protected System.Web.UI.WebControls.Label lblAge;
        protected System.Web.UI.WebControls.TextBox txtAge;
        protected System.Web.UI.WebControls.TextBox txtBatch;
        protected System.Web.UI.WebControls.TextBox txtHireDate;
        protected System.Web.UI.WebControls.Label lblType;
        protected System.Web.UI.WebControls.TextBox txtType;
        protected System.Web.UI.WebControls.Label lblDailyRate;
        protected System.Web.UI.WebControls.TextBox txtDailyRate;
        protected System.Web.UI.WebControls.Label lblHourlyRate;
        protected System.Web.UI.WebControls.TextBox txtHourlyRate;
        protected System.Web.UI.WebControls.Label lblDeptCode;
        protected System.Web.UI.WebControls.TextBox txtDepartment;
        protected System.Web.UI.WebControls.Label lblTerminationDate;
        protected System.Web.UI.WebControls.TextBox txtTerminationDate;
        protected System.Web.UI.WebControls.Label lblLastPaymentDate;
        protected System.Web.UI.WebControls.TextBox txtLastPaymentDate;
        protected System.Web.UI.WebControls.Panel pnlNPLMain;
        protected System.Web.UI.WebControls.Label lblNPL;
        protected System.Web.UI.WebControls.Label lblAbsent;
        protected System.Web.UI.WebControls.TextBox txtTotalNPLABS;
        protected System.Web.UI.WebControls.Button btnNPLABS;
        protected System.Web.UI.WebControls.Panel pnlNPL;
        protected System.Web.UI.WebControls.Panel pnlNPLHeader;
        /// <summary>
        /// GridView rows exist only after DataBind. After a postback the grid's rows come back from
        /// view state, not from the DataTable fields above, which start null again.
        /// </summary>
        protected System.Web.UI.WebControls.GridView gridviewnpl;
        protected System.Web.UI.WebControls.Panel pnlNPLFooter;
        protected System.Web.UI.WebControls.Button btnCancelNPL;
        protected System.Web.UI.WebControls.Button btnSaveNPL;
        /// <summary>
        /// A ModalPopupExtender shows its popup panel as a modal dialog when its target control is
        /// clicked or when server code calls Show(). Server code hides it with Hide(). This applies
        /// to each of the extenders of this type in the class.
        /// </summary>
        protected AjaxControlToolkit.ModalPopupExtender mpeNPLABS;
        protected System.Web.UI.HtmlControls.HtmlAnchor NA1;
        protected System.Web.UI.WebControls.Panel pnlOvertimeMain;
        protected System.Web.UI.WebControls.Label lblTotalOT1;
        protected System.Web.UI.WebControls.TextBox txtTotalOT1;
        protected System.Web.UI.WebControls.Button btnOvertime;
        protected System.Web.UI.WebControls.Panel pnlOvertime;
        protected System.Web.UI.WebControls.Label lblOTCalcX;
        protected System.Web.UI.WebControls.Panel pnlOTHeader;
        protected System.Web.UI.WebControls.GridView gridviewovertime;
        protected System.Web.UI.WebControls.Panel pnlovertimefooter;
        protected System.Web.UI.WebControls.Label lblTotalOTFooter;
        protected System.Web.UI.WebControls.Label lblTotalOT;
        protected System.Web.UI.WebControls.Button btnCancelOT;
        protected System.Web.UI.WebControls.Button btnSaveOT;
        protected AjaxControlToolkit.ModalPopupExtender mpeOT;
        protected System.Web.UI.HtmlControls.HtmlAnchor O1;
        protected System.Web.UI.HtmlControls.HtmlAnchor O2;
        protected System.Web.UI.HtmlControls.HtmlTableCell celRestday;
        protected System.Web.UI.WebControls.Panel pnlRestdayMain;
        protected System.Web.UI.WebControls.Label lblTotalRestday1;
        protected System.Web.UI.WebControls.TextBox txtTotalRestday1;
        protected System.Web.UI.WebControls.Button btnRestday;
        protected System.Web.UI.WebControls.Panel pnlRestday;
        protected System.Web.UI.WebControls.Label lblRestdayCalculation;
        protected System.Web.UI.WebControls.Panel pnlRestdayHdr;
        protected System.Web.UI.WebControls.GridView gridviewrestday;
        protected System.Web.UI.WebControls.Panel pnlRestdayFtr;
        protected System.Web.UI.WebControls.Label lblTotalRestdayFooter;
        protected System.Web.UI.WebControls.TextBox txtRestdayTotal;
        protected System.Web.UI.WebControls.Button btnRestdayCancel;
        protected System.Web.UI.WebControls.Button btnRestdayOK;
        protected AjaxControlToolkit.ModalPopupExtender mpRestday;
        protected System.Web.UI.HtmlControls.HtmlAnchor dmyRestdayOK;
        protected System.Web.UI.HtmlControls.HtmlAnchor dmyRestdayCancel;
        protected System.Web.UI.HtmlControls.HtmlTableCell celShift;
        protected System.Web.UI.WebControls.Panel pnlShiftMain;
        protected System.Web.UI.WebControls.Label lblTotalShift1;
        protected System.Web.UI.WebControls.TextBox txtTotalShift1;
        protected System.Web.UI.WebControls.Button btnShift;
        protected System.Web.UI.WebControls.Panel pnlShiftPopup;
        protected System.Web.UI.WebControls.Label lblShiftCalc;
        protected System.Web.UI.WebControls.Panel pnlShift;
        protected System.Web.UI.WebControls.GridView gridviewshift;
        protected System.Web.UI.WebControls.Panel pnlShiftFtr;
        protected System.Web.UI.HtmlControls.HtmlTable tblShiftFtr;
        protected System.Web.UI.WebControls.Label lblShiftFooterID;
        protected System.Web.UI.WebControls.TextBox txtShiftTotal;
        protected System.Web.UI.WebControls.Button btnShiftCancel;
        protected System.Web.UI.WebControls.Button btnShiftOK;
        protected AjaxControlToolkit.ModalPopupExtender mpShift;
        protected System.Web.UI.HtmlControls.HtmlAnchor dmyShiftCancel;
        protected System.Web.UI.HtmlControls.HtmlAnchor dmyShiftOK;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divAllowMCurrencyTitle;
        protected System.Web.UI.WebControls.Label hAllowanceCode;
        protected System.Web.UI.WebControls.Label hDescription;
        protected System.Web.UI.WebControls.Label hCPFType;
        protected System.Web.UI.WebControls.Label lblSplitAmt;
        protected System.Web.UI.WebControls.Label hForeignCurrency;
        protected System.Web.UI.WebControls.Label hExchangeRate;
        protected System.Web.UI.WebControls.Label hFreq;
        protected System.Web.UI.WebControls.Label hRate;
        protected System.Web.UI.WebControls.Label hForeign;
        protected System.Web.UI.WebControls.Label hContracted;
        protected System.Web.UI.WebControls.Button btnNewAllow;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divAllowSCurrencyTitle;
        protected System.Web.UI.WebControls.Label lblAllowSCurAllowCode;
        protected System.Web.UI.WebControls.Label lblAllowSCurDescription;
        protected System.Web.UI.WebControls.Label lblAllowSCurCPFType;
        protected System.Web.UI.WebControls.Label lblAllowSCurFrequency;
        protected System.Web.UI.WebControls.Label lblAllowSCurRate;
        protected System.Web.UI.WebControls.Label lblAllowSCurForeignAmt;
        protected System.Web.UI.WebControls.Button btnSCurAddAllow;
        protected System.Web.UI.WebControls.Panel pnlAllowanceCodePopup;
        protected System.Web.UI.WebControls.Label lblAllowanceLookup;
        protected System.Web.UI.WebControls.DropDownList ddlSearchAllwType;
        protected System.Web.UI.WebControls.TextBox txtCloseCode1;
        protected System.Web.UI.WebControls.Button btnCloseCode1;
        protected System.Web.UI.WebControls.Label Label17;
        protected System.Web.UI.WebControls.Label lblCode1;
        protected System.Web.UI.WebControls.Label lblCodeDesc;
        protected System.Web.UI.WebControls.Label lblCodeTax;
        protected System.Web.UI.WebControls.Label lblCodeCPF;
        protected System.Web.UI.WebControls.Label lblCodeOT;
        protected System.Web.UI.WebControls.Label lblCodeNPL;
        protected System.Web.UI.WebControls.Label lblCodeGRP;
        protected System.Web.UI.HtmlControls.HtmlGenericControl gvdiv;
        protected System.Web.UI.WebControls.GridView gvAllowanceCodes;
        protected System.Web.UI.WebControls.Button btnCancelCode1;
        protected System.Web.UI.WebControls.Label lblSummaryCodeText;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.HtmlControls.HtmlAnchor dummyLink;
        protected AjaxControlToolkit.ModalPopupExtender MPE;
        protected System.Web.UI.WebControls.Panel pnlForeign;
        protected System.Web.UI.WebControls.Label lblForeignCode1;
        protected System.Web.UI.WebControls.DropDownList ddlForeignCodeSelect;
        protected System.Web.UI.WebControls.TextBox txtForeignCodeSelect;
        protected System.Web.UI.WebControls.Button btnForeignCodeSelect;
        protected System.Web.UI.WebControls.Label Label5;
        protected System.Web.UI.WebControls.Label Label6;
        protected System.Web.UI.WebControls.GridView gvForeignCodes;
        protected System.Web.UI.WebControls.Button btnCancelForeignCode1;
        protected System.Web.UI.WebControls.Label lblSummaryForeignText;
        protected System.Web.UI.HtmlControls.HtmlAnchor dummyLinkForeign;
        protected AjaxControlToolkit.ModalPopupExtender mpeForeign;
        protected System.Web.UI.HtmlControls.HtmlGenericControl allowdiv;
        protected System.Web.UI.WebControls.GridView gridviewallow;
        protected System.Web.UI.WebControls.GridView gridviewallowsingle;
        protected System.Web.UI.WebControls.Panel pnlDeleteAllowance;
        protected System.Web.UI.WebControls.Button btnDeleteOK;
        protected System.Web.UI.WebControls.Button btnDeleteCancel;
        protected System.Web.UI.WebControls.Label lblCPFContribution;
        protected System.Web.UI.WebControls.Label lblTotalWages;
        protected System.Web.UI.WebControls.Button btnHelpAllInfo;
        protected System.Web.UI.WebControls.Label lblCPFWage1;
        protected System.Web.UI.WebControls.TextBox txtCPFWage1;
        protected System.Web.UI.WebControls.Label lblCPFEmployee1;
        protected System.Web.UI.WebControls.TextBox txtCPFEmployee1;
        protected System.Web.UI.WebControls.Label lblCPFEmployer1;
        protected System.Web.UI.WebControls.TextBox txtCPFEmployer1;
        protected System.Web.UI.WebControls.Label lblSDFFWL;
        protected System.Web.UI.WebControls.TextBox txtSDFSummary1;
        protected System.Web.UI.WebControls.TextBox txtFWLSummary1;
        protected System.Web.UI.WebControls.TextBox txtMSOSummary1;
        protected System.Web.UI.HtmlControls.HtmlTable tblJKN;
        protected System.Web.UI.WebControls.TextBox txtJknEmployer;
        protected System.Web.UI.WebControls.TextBox txtJknEmployee;
        protected System.Web.UI.WebControls.TextBox txtPensionEr;
        protected System.Web.UI.WebControls.TextBox txtPensionEe;
        protected System.Web.UI.WebControls.Label lblCPFEmployer2;
        protected System.Web.UI.WebControls.TextBox txtCPFEmployer2;
        protected System.Web.UI.WebControls.Label lblCPFEmployee2;
        protected System.Web.UI.WebControls.TextBox txtCPFEmployee2;
        protected System.Web.UI.WebControls.Label lblSDF2;
        protected System.Web.UI.WebControls.TextBox txtSDF2;
        protected System.Web.UI.WebControls.Label lblFWL;
        protected System.Web.UI.WebControls.TextBox txtFWL2;
        protected System.Web.UI.WebControls.TextBox txtMSO2;
        protected System.Web.UI.WebControls.Label lblTotalAllowance;
        protected System.Web.UI.WebControls.TextBox txtTotalAllowance;
        protected System.Web.UI.WebControls.Label lblTotalDeduction;
        protected System.Web.UI.WebControls.TextBox txtTotalDeduction;
        protected System.Web.UI.WebControls.Label lblContractedCurrency;
        protected System.Web.UI.WebControls.TextBox txtContractCurrency;
        protected System.Web.UI.WebControls.Label lblCPFWage3;
        protected System.Web.UI.WebControls.TextBox txtCPFWage;
        protected System.Web.UI.WebControls.Label lblGrossWage;
        protected System.Web.UI.WebControls.TextBox txtGrossWage;
        protected System.Web.UI.WebControls.Label lblNettWage;
        protected System.Web.UI.WebControls.TextBox txtNettWage;
        protected System.Web.UI.WebControls.Button btnBank1;
        protected System.Web.UI.WebControls.Button btnProrate;
        protected System.Web.UI.WebControls.Button btnTrialConvert;
        protected AjaxControlToolkit.ModalPopupExtender mpePopup;
        /// <summary>
        /// A ConfirmButtonExtender shows a browser confirmation before its target button posts
        /// back. If the user cancels, no postback occurs and no server-side click handler runs.
        /// </summary>
        protected AjaxControlToolkit.ConfirmButtonExtender confirmTrialConvert;
        protected System.Web.UI.WebControls.Panel pnlPopupDetail;
        protected System.Web.UI.WebControls.Label lblConfirmTrial;
        protected System.Web.UI.WebControls.Label lblDetailConfirmMessage;
        protected System.Web.UI.WebControls.Button btnTrialConvertOK;
        protected System.Web.UI.WebControls.Button btnTrialConvertCancel;
        protected System.Web.UI.WebControls.Button btnOK;
        protected System.Web.UI.WebControls.Button btnCancel;
        protected System.Web.UI.WebControls.Button btnRecalculate;
        protected System.Web.UI.WebControls.Label lblMessages;
        protected System.Web.UI.WebControls.Button btnPopupMessage;
        protected System.Web.UI.WebControls.Button btnMoveFirst;
        protected System.Web.UI.WebControls.Button btnPrevious;
        protected System.Web.UI.WebControls.Button btnNext;
        protected System.Web.UI.WebControls.Button btnMoveLast;
        protected AjaxControlToolkit.ModalPopupExtender mdlPopup;
        protected System.Web.UI.WebControls.Panel pnlPopup;
        protected System.Web.UI.WebControls.Label lblProgressTxt;
        protected AjaxControlToolkit.ModalPopupExtender ModalPopupChangeFund;
        protected System.Web.UI.HtmlControls.HtmlAnchor lnkChangeFundList;
        protected System.Web.UI.HtmlControls.HtmlAnchor lnkChangeFundClose;
        protected System.Web.UI.WebControls.Panel PanelChangeFundList;
        protected System.Web.UI.WebControls.Label lblChangeFundTitle;
        protected System.Web.UI.WebControls.Label lblChangeFundSDF;
        protected System.Web.UI.WebControls.TextBox txtChangeFundSDF;
        protected System.Web.UI.WebControls.Label lblChangeFundFWL;
        protected System.Web.UI.WebControls.TextBox txtChangeFundFWL;
        protected System.Web.UI.WebControls.Label lblChangeFundCPFEE;
        protected System.Web.UI.WebControls.TextBox txtChangeFundCPFEE;
        protected System.Web.UI.WebControls.Label lblChangeFundCPFER;
        protected System.Web.UI.WebControls.TextBox txtChangeFundCPFER;
        /// <summary>
        /// HiddenField values round-trip through the browser and come back as strings. Any
        /// arithmetic needs parsing first: a posted "12.50" has to go through double.Parse or
        /// double.TryParse. An empty Value makes double.Parse throw, while TryParse returns false.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hfChangeFundSDF;
        protected System.Web.UI.WebControls.HiddenField hfChangeFundFWL;
        protected System.Web.UI.WebControls.HiddenField hfChangeFundCpfEE;
        protected System.Web.UI.WebControls.HiddenField hfChagneFundCpfER;
        protected System.Web.UI.HtmlControls.HtmlTable tblChangeFundJKN;
        protected System.Web.UI.WebControls.TextBox txtJKNEmployerChangeFund;
        protected System.Web.UI.WebControls.HiddenField hfJKNEmployerChangeFund;
        protected System.Web.UI.WebControls.TextBox txtJKNEmployeeChangeFund;
        protected System.Web.UI.WebControls.HiddenField hfJKNEmployeeChangeFund;
        protected System.Web.UI.WebControls.TextBox txtJPEmployerChangeFund;
        protected System.Web.UI.WebControls.HiddenField hfJPEmployerChangeFund;
        protected System.Web.UI.WebControls.TextBox txtJPEmployeeChangeFund;
        protected System.Web.UI.WebControls.HiddenField hfJPEmployeeChnageFund;
        /// <summary>
        /// CheckBox.Checked reflects the posted form on each postback. An unchecked box sends
        /// nothing, and Checked then reads false.
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox chkComputeInco;
        protected System.Web.UI.WebControls.Button btnChangeFundReset;
        protected System.Web.UI.WebControls.Button btnChangeFundSave;
        protected System.Web.UI.WebControls.Button btnChangeFundClose;
        protected System.Web.UI.WebControls.HiddenField hfOriginalValueEE;
        protected System.Web.UI.WebControls.HiddenField hfOriginalValueER;
        protected System.Web.UI.WebControls.HiddenField hfOriginalValueFWL;
        protected System.Web.UI.WebControls.HiddenField hfOriginalValueSDF;
        protected AjaxControlToolkit.ModalPopupExtender mpeMessage;
        protected System.Web.UI.WebControls.Panel pnlMessage;
        protected System.Web.UI.WebControls.Label Label18;
        protected System.Web.UI.WebControls.TextBox txtMessage1;
        protected System.Web.UI.WebControls.TextBox txtMessage2;
        protected System.Web.UI.WebControls.Button btnSaveRemark;
        protected System.Web.UI.WebControls.HiddenField hfSelectAllowRow;
        protected System.Web.UI.WebControls.HiddenField hfPeriod;
        protected System.Web.UI.WebControls.HiddenField hfCycle;
        protected System.Web.UI.WebControls.HiddenField hfTrial;
        protected System.Web.UI.WebControls.HiddenField hfQuery;
        protected System.Web.UI.WebControls.HiddenField hfWageQuery;
        protected AjaxControlToolkit.ModalPopupExtender mpeEmpSearch;
        protected System.Web.UI.WebControls.Panel pnlEmpSearch;
        protected System.Web.UI.WebControls.Label Label11;
        /// <summary>
        /// A server-side HtmlGenericControl exposes the element's attributes through its Attributes
        /// collection, so server code can change them before rendering.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlGenericControl IFrameEmpSearch;
        protected System.Web.UI.WebControls.Button Button2;
        protected System.Web.UI.HtmlControls.HtmlAnchor EmpLnk1;
        protected System.Web.UI.HtmlControls.HtmlAnchor EmpLnk2;
        protected AjaxControlToolkit.ModalPopupExtender mpePopupDeleteEmployeeTrx;
        protected System.Web.UI.WebControls.Panel pnlPopupDetailEmployeeDelete;
        protected System.Web.UI.WebControls.Label lblConfirmDeleteEmployee;
        protected System.Web.UI.WebControls.Label lblDetailConfirmMessageEmployee1;
        protected System.Web.UI.WebControls.Button btnDeleteEmployeeOK;
        protected System.Web.UI.WebControls.Button btnDeleteEmployeeCancel;
        /// <summary>
        /// Another HiddenField; its Value is a string that is empty, not null, when nothing has
        /// been set.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hfLabelClearEmployee;
        protected System.Web.UI.WebControls.Button btnFakeEmpSearch;
        /// <summary>
        /// Button field assigned from the markup like the others; it is null if the markup has no
        /// control with this ID.
        /// </summary>
        protected System.Web.UI.WebControls.Button btnHidden;

    }
}
