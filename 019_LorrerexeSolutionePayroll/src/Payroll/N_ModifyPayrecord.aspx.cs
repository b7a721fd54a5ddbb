/*
 * Holds the per-request state of a partial ASP.NET page class built on EPayrollBasePage. It
 * declares the server-control references the page works with: employee header fields, wage and
 * contribution text boxes under panel names for Singapore, Malaysia, Malaysia multi-currency and
 * Indonesia, popup grids, recalculation inputs, and hidden fields. It also declares private
 * working fields for a database helper, a connection, a transaction and user or server details.
 * Public properties expose simple backing fields with no checks, so other code can read and set
 * page values such as period, cycle, trial mode, dialog flags and the payroll run adapter.
 */
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class N_ModifyPayrecord : EPayrollBasePage
    {
        /// <summary>
        /// A new AccessTokenDB is built with every page instance. ASP.NET creates a fresh page
        /// object for each request, so nothing stored on it here carries over to the next postback.
        /// </summary>
        AccessTokenDB accesstoken = new AccessTokenDB();
        #region Globals

        /// <summary>
        /// Backing value for ShowDialog. It starts at 0 on every request because the page object is
        /// rebuilt each time.
        /// </summary>
        private int _ShowDialog = 0;
        /// <summary>
        /// Backing value for ShowURL. It starts as an empty string rather than null, so callers can
        /// read its length or compare it without a null check.
        /// </summary>
        private string _ShowURL = string.Empty;
        /// <summary>
        /// Starts empty on each request. Any message written here is lost after the response unless
        /// it is copied into a control or hidden field.
        /// </summary>
        string sSaveMessage = "";
        /// <summary>
        /// Like accesstoken, a new myDBConnect instance is made for each page object. It is not
        /// shared between requests.
        /// </summary>
        myDBConnect DB = new myDBConnect();
        /// <summary>
        /// These four strings have no initializer, so they stay null until something assigns them.
        /// Check for null before using them in SQL or string building.
        /// </summary>
        private string _sUser;
        private string _sUserId;
        private string _sServer;
        private string _sDBName;
        /// <summary>
        /// Backing field for RunObj. It is null until the RunObj setter assigns it, so a read
        /// before that returns null.
        /// </summary>
        private Adapters.PayrollRunAdapter _RunObj = null;
        /// <summary>
        /// CONNECTIONS and TRANSACTIONS are typed as the IDbConnection and IDbTransaction
        /// interfaces and start as null. A transaction only works on the connection that created
        /// it, so the two must be set and used as a pair.
        /// </summary>
        IDbConnection CONNECTIONS;
        IDbTransaction TRANSACTIONS;

        /// <summary>
        /// The protected control fields that follow get their values from the page's markup by
        /// matching the control ID to the field name. If a field is renamed without changing the
        /// markup ID, it stays null and throws when used.
        /// </summary>
        protected HtmlHead Head1;
        protected HtmlForm form1;
        /// <summary>
        /// ASP.NET AJAX needs a ScriptManager on the page before an UpdatePanel such as
        /// updateModify can do partial postbacks.
        /// </summary>
        protected ScriptManager scriptmanager;
        protected UpdatePanel updateModify;
        /// <summary>
        /// The page mixes HiddenField and HtmlInputHidden. Both post their Value back with the
        /// form, which makes them the way values survive between requests, unlike the plain private
        /// fields above.
        /// </summary>
        protected HiddenField hfIsRecalculate;
        protected HtmlInputHidden hfIsChangefund;
        protected HtmlInputHidden hidden_input_autoId;
        protected HtmlInputHidden hfRateRound;
        protected HiddenField hfFieldValue;
        protected HiddenField hfPeriod;
        protected HiddenField hfCycle;
        protected HiddenField hfTrial;
        protected HiddenField hfBatchCode;
        /// <summary>
        /// These command buttons raise server-side click events on postback.
        /// </summary>
        protected Button btnAddNewRow;
        protected Button btnDeleteRow;
        protected Button btnLoadEmployee;
        protected Button btnChangeFund;
        protected HtmlInputHidden hfLocalCur;
        protected HtmlInputHidden hfContractCur;
        protected HtmlInputHidden hfCpfReference;
        protected HiddenField hfFundCode1;
        protected HiddenField hfFundCode2;
        protected HiddenField hfHideWage;
        protected HiddenField IsHasChangeFundCode;
        protected HiddenField hfVolCpfEe;
        protected HiddenField hfVolCpfEr;
        protected DropDownList ddlProcessedEmpNo;
        protected HiddenField hfIsLock;
        protected Button btnFirst;
        protected Button btnPrevious;
        protected Button btnNext;
        protected Button btnLast;
        protected TextBox txtsrno;
        protected Button btnSave;
        protected Button btnCancel;
        protected Label lblTotalRecordCount;
        protected Button btnReCalculate;
        protected Button btnProRate;
        protected Button btnTrialConvert;
        protected Button btnBank;
        protected Button btnGenerateCalcText;
        protected Button btnPopupMessage;
        /// <summary>
        /// The employee selector uses the CustomDropDown.ePayrollDropDown type rather than a
        /// standard DropDownList.
        /// </summary>
        protected CustomDropDown.ePayrollDropDown ddlEmpNo;
        protected TextBox txtName;
        protected Button btnEmpPopupSearch;
        protected TextBox txtDepartment;
        protected TextBox txtHireDate;
        protected Label lblFundLevy;
        protected TextBox txtAge;
        protected TextBox txtFundLevy;
        protected TextBox txtTerminationDate;
        protected TextBox txtPaid;
        protected TextBox txtLastPaymentDate;
        protected TextBox txtBasicSalary;
        protected TextBox txtDailyRate;
        protected TextBox txtHourlyRate;
        protected TextBox txtPaygroup;
        protected TextBox txtType;
        protected DropDownList ddlPeriod1;
        protected TextBox txtPeriod2;
        protected TextBox txtCycleRun;
        protected DropDownList ddlTrialMode;
        protected CheckBox chkIsAdjustBasic;
        protected CheckBox chkAdjustIncome;
        /// <summary>
        /// Controls with the My suffix repeat the header set above (employee, name, search,
        /// department, hire date, age, termination, paid, last payment, rates, paygroup, type,
        /// periods, cycle, trial mode, adjust basic). The copy adds EPF, SOCSO, EIS and tax
        /// category boxes in place of the fund levy box. When you change one set, check whether its
        /// twin needs the same change.
        /// </summary>
        protected CustomDropDown.ePayrollDropDown ddlEmpNoMy;
        protected TextBox txtNameMy;
        protected Button btnEmpPopupSearchMy;
        protected TextBox txtEPFClass;
        protected TextBox txtDepartmentMy;
        protected TextBox txtHireDateMy;
        protected TextBox txtSOCSOClass;
        protected TextBox txtAgeMy;
        protected TextBox txtDpChild;
        protected TextBox txtTerminationDateMy;
        protected TextBox txtEISClass;
        protected TextBox txtPaidMy;
        protected TextBox txtLastPaymentDateMy;
        protected TextBox txtTaxCategory;
        protected TextBox txtBasicSalaryMy;
        protected TextBox txtDailyRateMy;
        protected TextBox txtHourlyRateMy;
        protected TextBox txtPaygroupMy;
        protected TextBox txtTypeMy;
        protected DropDownList ddlPeriod1My;
        protected TextBox txtPeriod2My;
        protected TextBox txtCycleRunMy;
        protected DropDownList ddlTrialModeMy;
        protected CheckBox chkIsAdjustBasicMy;
        /// <summary>
        /// HtmlGenericControl containers such as this div let server code show or hide whole blocks
        /// of markup at once.
        /// </summary>
        protected HtmlGenericControl divLeaveOTShiftRestDay;
        protected TextBox txtTotalNplAbsent;
        protected Button btnPopupNPLAbsent;
        protected TextBox txtTotalOverTime;
        protected Button btnPopupOverTime;
        protected TextBox txtTotalRestDay;
        protected Button btnPopupTotalRestDay;
        protected TextBox txtTotalShift;
        protected Button btnPopupTotalShift;
        protected HtmlGenericControl divMultiCurrWithTaxLine;
        protected Label lblSocoMulti;
        protected Label lblCpfTypeMulti;
        protected Label lblTaxLineMulti;
        protected HtmlGenericControl divMultiCurrencyAdHocHeader;
        protected HtmlGenericControl divSingleCurWithTaxLine;
        protected Label lblEis;
        protected Label lblIsSocso;
        protected Label lblCpfType;
        protected Label lblIsTax;
        protected HtmlTableCell tdAmount;
        protected HtmlGenericControl divSingleCurrencyAdHocHeader;
        protected HtmlTableCell tdAmount2;
        /// <summary>
        /// A GridView renders nothing until it is data bound. Its rows exist only during the
        /// request that binds or rebuilds them.
        /// </summary>
        protected GridView gvAdhocAllowance;
        protected HtmlGenericControl Span6;
        /// <summary>
        /// Wage sections are grouped into separate Panel controls (pnlSingaporeWages,
        /// pnlMalaysiaWages, pnlMalaysiaWagesMultiCurrency). Panels render as containers that can
        /// be switched on or off as a group.
        /// </summary>
        protected Panel pnlSingaporeWages;
        /// <summary>
        /// divIndonsiaJKN wraps the JKN and pension employee/employer boxes. The name is used as it
        /// stands.
        /// </summary>
        protected HtmlGenericControl divIndonsiaJKN;
        protected TextBox txtJknEmployee;
        protected TextBox txtJknEmployer;
        protected TextBox txtPensionEe;
        protected TextBox txtPensionEr;
        /// <summary>
        /// Local and contract contribution blocks sit in separate containers, so a page can show
        /// one currency view without the other.
        /// </summary>
        protected HtmlGenericControl divCpfWagesForLocalCurrency;
        protected HtmlGenericControl local_contribution;
        protected TextBox txtCPFWage1;
        protected TextBox txtCPFEmployee1;
        protected TextBox txtCPFEmployer1;
        protected Label lblMsoSummary1;
        protected TextBox txtSDFSummary1;
        protected TextBox txtFWLSummary1;
        protected TextBox txtMSOSummary1;
        protected HtmlGenericControl contract_totalWages;
        protected HtmlInputButton btnPopupVol;
        protected Label lblCPFWage3;
        protected TextBox txtCPFWage;
        protected Label lblCPFEmployee2;
        protected TextBox txtCPFEmployee2;
        protected Label lblCPFEmployer2;
        protected TextBox txtCPFEmployer2;
        protected Label lblSDF2;
        protected Label lblFWL;
        protected Label lblMso;
        protected TextBox txtSDF2;
        protected TextBox txtFWL2;
        protected TextBox txtMSO2;
        protected HtmlGenericControl contract_contribution;
        protected TextBox txtTotalAllowance;
        protected TextBox txtTotalDeduction;
        protected TextBox txtJKK;
        protected TextBox txtJKM;
        protected Label tdContractCurrency;
        protected TextBox txtContractCurrency;
        protected TextBox txtGrossWage;
        protected TextBox txtNettWage;
        protected Panel pnlMalaysiaWages;
        protected HtmlGenericControl id_EisContribution;
        protected TextBox txtEisWages;
        protected TextBox txtEisEE;
        protected TextBox txtEisEr;
        protected HtmlGenericControl id_SocsoContribution;
        protected TextBox txtSocsoWages;
        protected TextBox txtSocsoEE;
        protected TextBox txtSocsoER;
        protected HtmlGenericControl id_HrdEpfVolContribution;
        protected TextBox txtHRD;
        protected TextBox txtMyVolEE;
        protected TextBox txtMyVolER;
        protected HtmlGenericControl id_EpfContribution;
        protected TextBox txtEPFWages;
        protected TextBox txtEPfEe;
        protected TextBox txtEpfEr;
        protected HtmlGenericControl Id_MyTotalWages;
        protected TextBox txtMyTotalAllow;
        protected TextBox txtMyTotalDeduct;
        protected TextBox txtMyGrossWage;
        protected TextBox txtMyNetWages;
        protected TextBox txtTotalTaxableWage;
        protected TextBox txtTaxableWageY1;
        protected TextBox txtTaxableWageYT;
        protected Panel pnlMalaysiaWagesMultiCurrency;
        /// <summary>
        /// The multi-currency Malaysia panel keeps foreign and local versions of each contribution
        /// (EPF, voluntary, SOCSO, EIS, HRD) in separate text boxes, grouped under their own legend
        /// containers.
        /// </summary>
        protected HtmlGenericControl legendForeignEpfSocso;
        protected TextBox txtForeignEpfEr;
        protected TextBox txtForeignEpfEe;
        protected TextBox txtForeignVolEr;
        protected TextBox txtForeignVolEe;
        protected TextBox txtForeignSocsoEr;
        protected TextBox txtForeignSocEe;
        protected TextBox txtForeignnEisEr;
        protected TextBox txtForeignEisEe;
        protected TextBox txtForeignHrd;
        protected HtmlGenericControl legendLocalEpfSocso;
        protected TextBox txtLocalEpfEr;
        protected TextBox txtLocalEpfEe;
        protected TextBox txtLocalVolEr;
        protected TextBox txtLocalVolEe;
        protected TextBox txtLocalSoscoEr;
        protected TextBox txtLocalSoscoEe;
        protected TextBox txtLocalEisEr;
        protected TextBox txtLocalEisEe;
        protected TextBox txtLocalHrd;
        protected HtmlGenericControl legendLocalTotalWages;
        protected TextBox txtMultiMyTotalAllowance;
        protected TextBox txtMultiMyTotalDeduction;
        protected TextBox txtMultiMyEpfWage;
        protected TextBox txtMultiMySocsoWage;
        protected TextBox txtMultiMyEisWage;
        protected TextBox txtMultiMyTotalTaxableWage;
        protected TextBox txtMultiMyTaxableWageY1;
        protected TextBox txtMultiMyTaxalbeWageYT;
        protected HtmlGenericControl legendForeignTotalWages;
        protected TextBox txtMultiMyGrossWage;
        protected TextBox txtMultiMyNettWage;
        protected Label Label10;
        protected Label Label11;
        protected Label Label12;
        protected Label Label13;
        /// <summary>
        /// Each of these grids (NPL/absent, overtime, rest day, shift) pairs with a total text box
        /// and popup button declared earlier in the leave/OT section.
        /// </summary>
        protected GridView gvNplAbsent;
        protected Label Label8;
        protected Label Label14;
        protected Label Label15;
        protected Label Label16;
        protected GridView gvOverTime;
        protected Label Label17;
        protected Label Label18;
        protected Label Label19;
        protected Label Label20;
        protected GridView gvRestDay;
        protected Label Label21;
        protected Label Label22;
        protected Label Label23;
        protected Label Label24;
        protected GridView gvShift;
        /// <summary>
        /// The txtRecal, txtChange and txtIndoRecal text boxes hold values for recalculation
        /// inputs. Their contents arrive as strings, so they must be parsed before any arithmetic.
        /// </summary>
        protected TextBox txtRecalCpfWage;
        protected TextBox txtRecalCPFEE;
        protected TextBox txtRecalCPFER;
        protected TextBox txtRecalCpfOW;
        protected TextBox txtRecalCpfAW;
        protected Label lblRecalMso;
        protected TextBox txtRecalSDF;
        protected TextBox txtRecalFWL;
        protected TextBox txtRecalMSO;
        protected TextBox txtChangeEisWage;
        protected TextBox txtChangeSocsoWage;
        protected TextBox txtChangeHrd;
        protected TextBox txtChangeEpfWage;
        protected TextBox txtChangeEisEE;
        protected TextBox txtChangeSocsoEE;
        protected TextBox txtChangeVolEE;
        protected TextBox txtChangeEpfEE;
        protected TextBox txtChangeEisER;
        protected TextBox txtChangeSocSoER;
        protected TextBox txtChangeVolER;
        protected TextBox txtChangeEpfEr;
        protected TextBox txtIndoRecalJKNEE;
        protected TextBox txtIndoRecalJNKER;
        protected TextBox txtIndoRecalJPEE;
        protected TextBox txtIndoRecalJPER;
        protected TextBox txtIndoRecalCpfWage;
        protected TextBox txtIndoRecalEE;
        protected TextBox txtIndoRecalER;
        protected TextBox txtIndoRecalJst;
        protected TextBox txtIndoRecalFunction;
        protected CheckBox chkComputeInco;
        /// <summary>
        /// The hf...ID and hfRecal...Id hidden inputs carry identifiers between browser and server.
        /// Their Value is always a string, empty when nothing was set, so parse it with care.
        /// </summary>
        protected HtmlInputHidden hfCpfID;
        protected HtmlInputHidden hfSdfId;
        protected HtmlInputHidden hfFwlId;
        protected HtmlInputHidden hfNetWage;
        protected HtmlInputHidden hfTotalCPF;
        protected HtmlInputHidden hfRecalCpfEEId;
        protected HtmlInputHidden hfRecalCpfErId;
        protected HtmlInputHidden hfRecalSdfId;
        protected HtmlInputHidden hfRecalFwlId;
        protected HtmlInputHidden hfRecalMsoID;
        protected HtmlInputHidden hfEpfID;
        protected HtmlInputHidden hfHrdID;
        protected HtmlInputHidden hfSocsoID;
        protected HtmlInputHidden hfVolID;
        protected HtmlInputHidden hfMsoID;
        protected HtmlInputHidden hfEisID;
        protected HtmlInputHidden hfRecalEpfEEId;
        protected HtmlInputHidden hfRecalEpfERId;
        protected HtmlInputHidden hfRecalEpfVolEEId;
        protected HtmlInputHidden hfRecalEpfVolERId;
        protected HtmlInputHidden hfRecalSocEpfEEId;
        protected HtmlInputHidden hfRecalSocEpfERId;
        protected HtmlInputHidden hfRecalHRDId;
        /// <summary>
        /// The rounding hidden inputs (hfOTRounding, hfRDRounding, hfRoundingRate, hfGrpRound) sit
        /// beside the OT_ROUNDING, RD_ROUNDING and RATE_ROUNDING properties. Only the hidden inputs
        /// survive a postback on their own.
        /// </summary>
        protected HtmlInputHidden hfOTRounding;
        protected HtmlInputHidden hfRDRounding;
        protected HtmlInputHidden hfRoundingRate;
        protected HtmlInputHidden hfRecalEisErId;
        protected HtmlInputHidden hfRecalEisEeId;
        protected HtmlInputHidden hfGrpRound;
        protected HtmlInputHidden hfJknID;
        protected HtmlInputHidden hfJpID;
        protected HtmlInputHidden hfRecalJknEeId;
        protected HtmlInputHidden hfRecalJknErId;
        protected HtmlInputHidden hfRecalJpEeId;
        protected HtmlInputHidden hfRecalJpErId;
        protected HtmlInputHidden hfEmpNo;
        /// <summary>
        /// Two radio buttons offer the remove-only and remove-and-save choices. Whether they
        /// exclude each other depends on their group setting in the markup.
        /// </summary>
        protected RadioButton rdoRemoveOnly;
        protected RadioButton rdoRemoveAndSave;
        protected HtmlGenericControl IFrameEmpSearch; // the frame: Mono has no HtmlIframe
        protected Label Label1;
        protected Label Label2;
        protected Label Label7;
        /// <summary>
        /// gvCodeSetup, chkCheckAll and btnClearByEmpNo work as one block: a grid of codes, a
        /// select-all box and a clear action keyed by employee number.
        /// </summary>
        protected GridView gvCodeSetup;
        protected Button btnClearByEmpNo;
        protected CheckBox chkCheckAll;
        protected HtmlGenericControl divGrid;
        protected GridView gvIncorrect;
        protected Label Label9;
        protected Label Label3;
        protected Label Label4;
        protected Label lblCodeTax;
        protected Label lblCodeCPF;
        protected Label lblCodeOT;
        protected Label lblCodeNPL;
        protected Label lblCodeGRP;
        protected Label Label25;
        protected Label Label26;
        protected Label Label41;
        protected Label Label33;
        protected Label Label34;
        protected Label Label28;
        protected Label Label27;
        protected Label Label35;
        protected Label Label36;
        protected Label Label37;
        protected Label Label38;
        protected Label Label32;
        protected Label Label39;
        protected Label Label29;
        protected Label Label40;
        protected Label Label31;
        protected Label Label30;
        /// <summary>
        /// Separate allowance/deduction popup grids exist for the base layout and the My layout, so
        /// each binding must target the right grid.
        /// </summary>
        protected GridView gvAllowDeducPopup;
        protected GridView gvAllowDeducPopupMY;
        protected Label Label5;
        protected Label Label6;
        /// <summary>
        /// The message, CPF/voluntary-CPF and remark boxes each have their own save button
        /// (btnSaveRemark, btnAdjustVol, btnUemsRemark). Each of these actions reads only its own
        /// inputs.
        /// </summary>
        protected TextBox txtMessage1;
        protected TextBox txtMessage2;
        protected Button btnSaveRemark;
        protected TextBox txtcpfEe;
        protected TextBox txtcpfEr;
        protected TextBox txtvolcpfee;
        protected TextBox txtvolcpfer;
        protected Button btnAdjustVol;
        protected TextBox txtUemsRemark;
        protected Button btnUemsRemark;

        /// <summary>
        /// PERIOD and the string properties after it are plain pass-throughs. They accept null or
        /// empty values with no checks and keep them only for the current request.
        /// </summary>
        public string PERIOD
        {
            set { _PERIOD = value; }
            get { return _PERIOD; }
        }
        /// <summary>
        /// CYCLE is a plain string pass-through. It accepts null or empty and lasts only for this
        /// request.
        /// </summary>
        public string CYCLE
        {
            set { _CYCLE = value; }
            get { return _CYCLE; }
        }
        /// <summary>
        /// EMP_CODE simply stores whatever string it is given. Nothing here checks it against the
        /// employee drop-downs.
        /// </summary>
        public string EMP_CODE
        {
            set { _EMP_CODE = value; }
            get { return _EMP_CODE; }
        }
        /// <summary>
        /// EMP_NAME is a plain pass-through. Nothing here keeps it in step with txtName or
        /// txtNameMy.
        /// </summary>
        public string EMP_NAME
        {
            set { _EMP_NAME = value; }
            get { return _EMP_NAME; }
        }
        /// <summary>
        /// The rounding values are kept as strings here. Any code that uses them must convert them
        /// to numbers itself.
        /// </summary>
        public string OT_ROUNDING
        {
            set { _OT_ROUNDING = value; }
            get { return _OT_ROUNDING; }
        }
        public string RATE_ROUNDING
        {
            set { _RATE_ROUNDING = value; }
            get { return _RATE_ROUNDING; }
        }
        public string RD_ROUNDING
        {
            set { _RD_ROUNDING = value; }
            get { return _RD_ROUNDING; }
        }
        /// <summary>
        /// TRIALMODE is a plain string pass-through. Nothing here links it to ddlTrialMode or
        /// ddlTrialModeMy.
        /// </summary>
        public string TRIALMODE
        {
            set { _TRIALMODE = value; }
            get { return _TRIALMODE; }
        }
        /// <summary>
        /// SCRIPT_EMP_RUN and isSCRIPT_RUN are plain bool pass-throughs. Like every value stored
        /// only on the page object, they reset when the next request builds a new page.
        /// </summary>
        public bool SCRIPT_EMP_RUN
        {
            set { _SCRIPT_EMP_RUN = value; }
            get { return _SCRIPT_EMP_RUN; }
        }
        public bool isSCRIPT_RUN
        {
            set { _isSCRIPT_RUN = value; }
            get { return _isSCRIPT_RUN; }
        }
        /// <summary>
        /// ShowDialog takes any int. Other code gives each value its meaning.
        /// </summary>
        public int ShowDialog
        {
            set { _ShowDialog = value; }
            get { return _ShowDialog; }
        }
        /// <summary>
        /// ShowURL returns whatever string was last set, or empty if nothing set it in this
        /// request.
        /// </summary>
        public string ShowURL
        {
            set { _ShowURL = value; }
            get { return _ShowURL; }
        }
        /// <summary>
        /// IS_HIDE_WAGE is a plain bool pass-through. Nothing here ties it to the hfHideWage hidden
        /// field.
        /// </summary>
        public bool IS_HIDE_WAGE
        {
            set { _IS_HIDE_WAGE = value; }
            get { return _IS_HIDE_WAGE; }
        }
        /// <summary>
        /// PAY_TYPE and EMPLOYER_CPF_REF are plain string pass-throughs. They accept null or empty
        /// and last only for this request.
        /// </summary>
        public string PAY_TYPE
        {
            set { _PAY_TYPE = value; }
            get { return _PAY_TYPE; }
        }
        public string EMPLOYER_CPF_REF
        {
            set { _EMPLOYER_CPF_REF = value; }
            get { return _EMPLOYER_CPF_REF; }
        }
        /// <summary>
        /// RunObj gets and sets _RunObj directly. Setting null is allowed, and reading before any
        /// set returns null.
        /// </summary>
        public Adapters.PayrollRunAdapter RunObj
        {
            set { _RunObj = value; }
            get { return _RunObj; }
        }
        #endregion
    }
}
