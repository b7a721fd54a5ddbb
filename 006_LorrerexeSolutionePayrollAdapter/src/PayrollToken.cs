/*
 * Builds one object per login that carries the user's payroll settings and access filters. The
 * constructor runs three steps in fixed order. InitializeEPayrollToken copies user, company and
 * SMTP values from the LoginToken. It then turns the user's stored report criteria into SQL WHERE
 * fragments through QueryBuilder, loads the ePayroll rows of E_SETUP0 into members, and probes
 * CFG_PARAM for module settings. ModuleAdmin then reads the comma list of module admin rights, and
 * SmtpAuthSyncToLoginToken fills SMTP values from the System settings when the login token carried
 * none. Some results are written back into the LoginToken and the HTTP session, so this object and
 * the login state share them.
 */
using System;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using System.Web;
using System.Configuration;
using System.Globalization;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    /// <summary>
    /// Most members are plain pairs of a backing field and a property; Empno is the only getter
    /// that alters the value it returns. Members loaded from E_SETUP0 keep their initializer
    /// (empty, null, "F" or "0") when the matching setup row is absent or the setup read fails.
    /// </summary>
    public class PayrollToken
    {
        protected DataTable dtMenu = new DataTable();
        public DataTable Menu
        {
            get
            {
                return dtMenu;
            }

            set
            {
                dtMenu = value;
            }
        }

        /// <summary>
        /// Set to "1" by ModuleAdmin when the module admin list holds E-LEAVE, and copied back to
        /// tokenLogin.IsProfileAdmin.
        /// </summary>
        protected string sIsLeaveAdmin = string.Empty;
        public string IsLeaveAdmin
        {

            get
            {
                return sIsLeaveAdmin;
            }

            set
            {
                sIsLeaveAdmin = value;
            }
        }

        /// <summary>
        /// Set to "1" by ModuleAdmin when the list holds E-CLAIM, and copied back to
        /// tokenLogin.IsProfileAdminOfeClaim.
        /// </summary>
        public string sIsClaimAdmin = string.Empty;
        public string IsClaimAdmin
        {
            get { return sIsClaimAdmin; }
            set { sIsClaimAdmin = value; }
        }

        /// <summary>
        /// Set to "1" by ModuleAdmin when the list holds E-HR; unlike the leave and claim flags, it
        /// is not copied back to the login token.
        /// </summary>
        public string sIsHRAdmin = string.Empty;
        public string IsHRAdmin
        {
            get { return sIsHRAdmin; }
            set { sIsHRAdmin = value; }
        }

        /// <summary>
        /// Loaded from the ePayroll setup row enable_rate_freq_basic, trimmed; it stays null when
        /// that row is missing.
        /// </summary>
        protected string sEnableRateFreqBasic;
        public string EnableRateFreqBasic
        {
            get
            {
                return sEnableRateFreqBasic;
            }

            set
            {
                sEnableRateFreqBasic = value;
            }
        }
      
        /// <summary>
        /// Backs sProjectYear and is loaded from the setup row ent_start_year; it stays null
        /// without that row.
        /// </summary>
        protected string PROJECTYEAR; 
        public string sProjectYear
        {
            get
            {
                return PROJECTYEAR;
            }
            set
            {
                PROJECTYEAR = value;
            }
        }
        /// <summary>
        /// Backs sImport_2 and is loaded from the setup row import_global_2, trimmed.
        /// </summary>
        protected string IMPORT_2; 
        public string sImport_2
        {
            get
            {
                return IMPORT_2;
            }
            set
            {
                IMPORT_2 = value;
            }
        }
        protected DataTable EMPLOYEEUC;
        public DataTable dtEmpUserControl
        {
            get
            {
                return EMPLOYEEUC;
            }
            set
            {
                EMPLOYEEUC = value;
            }
        }

        /// <summary>
        /// Loaded from change_cat_paygroup_disabled; it starts as an empty string, not null.
        /// </summary>
        private string CHANGECATEGORYDISABLED = string.Empty;
        public string sChangeCategryDisabled
        {
            get
            {
                return CHANGECATEGORYDISABLED;
            }
            set
            {
                CHANGECATEGORYDISABLED = value;
            }
        }
        /// <summary>
        /// Loaded from change_dep_cost_auto_disabled, trimmed; it starts as an empty string.
        /// </summary>
        private string CHANGEDEPCOSTAUTODISABLED = string.Empty;
        public string sChangedDepCostAutoDisabled
        {
            get
            {
                return CHANGEDEPCOSTAUTODISABLED;
            }
            set
            {
                CHANGEDEPCOSTAUTODISABLED = value;
            }
        }
        /// <summary>
        /// Loaded from career_paygroup_enabled; it has no initializer, so it stays null when the
        /// row is absent.
        /// </summary>
        private string CAREERPAYGROUPENABLED;
        public string sCareerPayGroupEnabled
        {
            get
            {
                return CAREERPAYGROUPENABLED;
            }
            set
            {
                CAREERPAYGROUPENABLED = value;
            }
        }

        protected int IHEADCOUNTNOTIFY = 0;
        public int iHeadCountNotify
        {
            get
            {
                return IHEADCOUNTNOTIFY;
            }
            set
            {
                IHEADCOUNTNOTIFY = value;
            }
        }
        protected int iHEADCOUNT = 0;
        public int iHeadCount
        {
            get
            {
                return iHEADCOUNT;
            }
            set
            {
                iHEADCOUNT = value;
            }
        }
        protected int IHEADCOUNTSUBSCRIBED = 0;
        public int iHeadCountSubscribed
        {
            get
            {
                return IHEADCOUNTSUBSCRIBED;
            }
            set
            {
                IHEADCOUNTSUBSCRIBED = value;
            }
        }

        /// <summary>
        /// Loaded from payslip_expire_date_disable, trimmed.
        /// </summary>
        protected string sPAYSLIPEXPIRE = string.Empty;
        public string sPayslipExpire
        {
            get
            {
                return sPAYSLIPEXPIRE;
            }
            set
            {
                sPAYSLIPEXPIRE = value;
            }
        }
        /// <summary>
        /// Loaded from the setup row import_global.
        /// </summary>
        protected string sIMPORTSET = string.Empty;
        public string sImportSet
        {
            get
            {
                return sIMPORTSET;
            }
            set
            {
                sIMPORTSET = value;
            }
        }
        /// <summary>
        /// Loaded from the setup row gl_cat_map.
        /// </summary>
        protected string sGLCATMAP = string.Empty;
        public string sGLCatMap
        {
            get
            {
                return sGLCATMAP;
            }
            set
            {
                sGLCATMAP = value;
            }
        }
        /// <summary>
        /// Loaded from the setup row gl_payroll.
        /// </summary>
        protected string sGLPAYROLL = string.Empty;
        public string sGLPayroll
        {
            get
            {
                return sGLPAYROLL;
            }
            set
            {
                sGLPAYROLL = value;
            }
        }

        protected string sISEADDRESS = string.Empty;
        public string IsEAddres
        {
            get
            {
                return sISEADDRESS;
            }
            set
            {
                sISEADDRESS = value;
            }
        }

        protected Object RUNOBJ = null;
        public Object Run_Obj
        {
            get
            {
                return RUNOBJ;
            }
            set
            {
                RUNOBJ = value;
            }
        }

        protected DataTable dtAllowanceCodes_Obj = null;
        public DataTable dtAllowanceCodes
        {
            get
            {

                return dtAllowanceCodes_Obj;
            }
            set
            {
                dtAllowanceCodes_Obj = value;
            }
        }


        protected DataTable dtEmployees_Obj = null;
        public DataTable dtEmployees
        {
            get
            {
                return dtEmployees_Obj;
            }
            set
            {
                dtEmployees_Obj = value;
            }
        }

        protected DataTable dtEmployeeTrials_Obj = null;

        public DataTable dtEmployeeTrials
        { get { return dtEmployeeTrials_Obj; } set { dtEmployeeTrials_Obj = value; } }
        /// <summary>
        /// Loaded from the setup row payroll_custom_tormenex, trimmed; it stays null when the row
        /// is absent.
        /// </summary>
        protected string sPayroll_Custom_TORMENEX;
        public string Payroll_Custom_TORMENEX
        {
            get
            {
                return sPayroll_Custom_TORMENEX;
            }
            set
            {
                sPayroll_Custom_TORMENEX = value;
            }
        }
        /// <summary>
        /// Taken as-is from PayrollEntity.dtEmployeeFilter, so the token and the login entity refer
        /// to the same table object.
        /// </summary>
        protected DataTable dtEmployeeFilter = null;
        public DataTable EmployeeFilter
        {
            get
            {
                return dtEmployeeFilter;
            }
            set
            {
                dtEmployeeFilter = value;
            }
        }

        /// <summary>
        /// Copied from the login entity and used, together with sProfileID, to find the companies
        /// in the single-company check.
        /// </summary>
        protected string sCountry = string.Empty;
        public string Country
        {
            get
            {
                return sCountry;
            }
            set
            {
                sCountry = value;
            }
        }
        /// <summary>
        /// Shares the DataTable reference held by PayrollEntity.dtUserAccess.
        /// </summary>
        protected DataTable dtUserAccess = null;
        public DataTable DtUserAccess
        {
            get { return dtUserAccess; }
            set { dtUserAccess = value; }
        }
        /// <summary>
        /// Copied from PayrollEntity.ProfileId; it is matched against
        /// Companies_Countries.PROFILECODE during initialization.
        /// </summary>
        protected string sProfileID = string.Empty;
        public string SProfileID
        {
            get { return sProfileID; }
            set { sProfileID = value; }
        }
        protected string sEmpno = string.Empty;
        public string Empno
        {
            // Returns the stored number trimmed and uppercased, so " ab12 " reads as "AB12"; null
            // and empty are returned unchanged, and the setter stores the raw value.
            get { return !String.IsNullOrEmpty(sEmpno) ? sEmpno.Trim().ToUpper() : sEmpno; }
            set { sEmpno = value; }
        }
        protected string sIsQuery = string.Empty;
        public string SIsQuery
        {
            get { return sIsQuery; }
            set { sIsQuery = value; }
        }
        protected string sIsWageHIde = string.Empty;
        public string SIsWageHIde
        {
            get { return sIsWageHIde; }
            set { sIsWageHIde = value; }
        }
        /// <summary>
        /// Holds the general user filter built by QueryBuilder from REPORTID when the access
        /// profile's ACCESS_QUERY is "Y"; otherwise it stays empty. It is mirrored into
        /// PayrollEntity.UQuery.
        /// </summary>
        protected string sUQuery = string.Empty;
        public string UQUERY
        {
            get { return sUQuery; }
            set { sUQuery = value; }
        }
        /// <summary>
        /// Copied from PayrollEntity.IsProfileUser.
        /// </summary>
        protected string sIsResUser = string.Empty;
        public string SIsResUser
        {
            get { return sIsResUser; }
            set { sIsResUser = value; }
        }
        protected string sUserId = string.Empty;
        public string SUserId
        {
            get { return sUserId; }
            set { sUserId = value; }
        }
        protected string sGroupId = string.Empty;
        public string SGroupId
        {
            get { return sGroupId; }
            set { sGroupId = value; }
        }
        protected string sGroupDesc = string.Empty;
        public string SGroupDesc
        {
            get { return sGroupDesc; }
            set { sGroupDesc = value; }
        }
        /// <summary>
        /// Copied from PayrollEntity.IsLockBasicSalary during initialization.
        /// </summary>
        protected bool isLockBasicSalary = false;
        public bool IsLockBasicSalary
        {
            get { return isLockBasicSalary; }
            set { isLockBasicSalary = value; }
        }
        protected string sIsAutoPromRpt;
        public string IsAutoPromRpt
        {
            get { return sIsAutoPromRpt; }
            set { sIsAutoPromRpt = value; }
        }
        /// <summary>
        /// Copied from PayrollEntity.IsDisableUpdateSalary; it has no initializer.
        /// </summary>
        protected string sIsDisableUpdateSalary;
        public string IsDisableUpdateSalary
        {
            get { return sIsDisableUpdateSalary; }
            set { sIsDisableUpdateSalary = value; }
        }
        /// <summary>
        /// Starts as PayrollEntity.Company but is replaced when the country and profile map to
        /// exactly one company.
        /// </summary>
        protected string sCompanyCode = string.Empty;
        public string SCompanyCode
        {
            get { return sCompanyCode; }
            set { sCompanyCode = value; }
        }
        /// <summary>
        /// Filled only when exactly one company matches the country and profile; otherwise it stays
        /// empty.
        /// </summary>
        protected string sCompanyDesc = string.Empty;
        public string SCompanyDesc
        {
            get { return sCompanyDesc; }
            set { sCompanyDesc = value; }
        }
        /// <summary>
        /// Holds the wage filter built from REPORT_WAGEID when WAGE_QUERY is "Q", and it is
        /// mirrored into PayrollEntity.WQuery.
        /// </summary>
        protected string sWQuery = string.Empty;
        public string WQUERY
        {
            get { return sWQuery; }
            set { sWQuery = value; }
        }
        protected string sIsUserLogin;
        public string IsUserLogin
        {
            get { return sIsUserLogin; }
            set { sIsUserLogin = value; }
        }

        protected string sCountryCode = string.Empty;
        public string CountryCode
        {
            get { return sCountryCode; }
            set { sCountryCode = value; }
        }


        protected string sShowAutoPromtBy;
        public string ShowAutoPromtBy
        {
            get { return sShowAutoPromtBy; }
            set { sShowAutoPromtBy = value; }
        }

        protected string sIsAuditTrail;
        public string IsAuditTrail
        {
            get { return sIsAuditTrail; }
            set { sIsAuditTrail = value; }
        }
        protected string sIsShowAgain;
        public string SIsShowAgain
        {
            get { return sIsShowAgain; }
            set { sIsShowAgain = value; }
        }

        protected string sEmpCompanyCode = string.Empty;
        public string SEmpCompanyCode
        {
            get { return sEmpCompanyCode; }
            set { sEmpCompanyCode = value; }
        }

        protected string sCompanyProfileCode = string.Empty;
        public string SCompanyProfileCode
        {
            get { return sCompanyProfileCode; }
            set { sCompanyProfileCode = value; }
        }
        protected string sPQuery = string.Empty;
        public string PQuery
        {
            get { return sPQuery; }
            set { sPQuery = value; }
        }

        protected string sCQuery = string.Empty;
        public string CQuery
        {
            get { return sCQuery; }
            set { sCQuery = value; }
        }

        protected string sXQuery = string.Empty;
        public string XQuery
        {
            get { return sXQuery; }
            set { sXQuery = value; }
        }


        protected int iQueryId = -1;
        public int QueryID
        {
            get { return iQueryId; }
            set { iQueryId = value; }
        }

        protected string sQueryCode = string.Empty;
        public string QueryCode
        {
            get { return sQueryCode; }
            set { sQueryCode = value; }
        }

        protected string sQueryDescr = string.Empty;
        public string QueryDescr
        {
            get { return sQueryDescr; }
            set { sQueryDescr = value; }
        }

        protected string sQueryParam = string.Empty;
        public string QueryParam
        {
            get { return sQueryParam; }
            set { sQueryParam = value; }
        }
        protected string sQueryType = string.Empty;
        public string QueryType
        {
            get { return sQueryType; }
            set { sQueryType = value; }
        }

        protected string sQueryParamEMP = string.Empty;
        public string QueryParamEMP
        {
            get { return sQueryParamEMP; }
            set { sQueryParamEMP = value; }
        }

        protected string sQueryParamTRX = string.Empty;
        public string QueryParamTRX
        {
            get { return sQueryParamTRX; }
            set { sQueryParamTRX = value; }
        }

        protected string sQueryParamSRV = string.Empty;
        public string QueryParamSRV
        {
            get { return sQueryParamSRV; }
            set { sQueryParamSRV = value; }
        }

        protected DataTable dtReportPaging = null;
        public DataTable ReportPaging
        {
            get { return dtReportPaging; }
            set { dtReportPaging = value; }
        }

        protected int iReportPageIndex = 0;
        public int ReportPageIndex
        {
            get { return iReportPageIndex; }
            set { iReportPageIndex = value; }
        }
        /// <summary>
        /// Loaded from the setup row show_all_company_tormenex.
        /// </summary>
        protected string sShowAllCompany = string.Empty;
        public string ShowAllCompany
        {
            get { return sShowAllCompany; }
            set { sShowAllCompany = value; }
        }

        /// <summary>
        /// Loaded from the setup row payroll_showdropdown.
        /// </summary>
        protected string sShowDropdownList = string.Empty;
        public string ShowDropdownList
        {
            get { return sShowDropdownList; }
            set { sShowDropdownList = value; }
        }
        /// <summary>
        /// Loaded from the setup row cust_param_group.
        /// </summary>
        protected string sCUSPARAMGROUP = string.Empty;
        public string SCusParamGroup
        {
            get { return sCUSPARAMGROUP; }
            set { sCUSPARAMGROUP = value; }
        }

        /// <summary>
        /// Loaded from the setup row e_payroll_printer_name.
        /// </summary>
        protected string sPRINTERNAME = string.Empty;
        public string sPrinterName
        {
            get { return sPRINTERNAME; }
            set { sPRINTERNAME = value; }
        }
        /// <summary>
        /// Loaded from the setup row named currency, trimmed.
        /// </summary>
        protected string sMULTICURRENCY = string.Empty;
        public string sMultiCurrency
        {
            get { return sMULTICURRENCY; }
            set { sMULTICURRENCY = value; }
        }

        /// <summary>
        /// Loaded from backup_compression; it stays null when the row is absent.
        /// </summary>
        protected string sBackupCompression;
        public string BackupCompression
        {
            get
            {
                return sBackupCompression;
            }

            set
            {
                sBackupCompression = value;
            }
        }

        /// <summary>
        /// Loaded from the setup row payhist_dyn_col, trimmed; it stays null when the row is
        /// absent.
        /// </summary>
        protected string sPayhist_dyn_col;
        public string Payhist_dyn_col
        {
            get
            {
                return sPayhist_dyn_col;
            }

            set
            {
                sPayhist_dyn_col = value;
            }
        }

        /// <summary>
        /// Loaded from the setup row of the same name, import_style_ver_ii_enable.
        /// </summary>
        protected string sImport_style_ver_ii_enable;
        public string Import_style_ver_ii_enable
        {
            get
            {
                return sImport_style_ver_ii_enable;
            }
            set
            {
                sImport_style_ver_ii_enable = value;
            }
        }

        /// <summary>
        /// Backs galnotix_gl_int and is loaded from the setup row galnotix_gl_int.
        /// </summary>
        protected string skaer_gl_int;
        public string galnotix_gl_int
        {
            get
            {
                return skaer_gl_int;
            }
            set
            {
                skaer_gl_int = value;
            }
        }

        #region Properties used by export/import/multiupload report
        /// <summary>
        /// Loaded from the setup row max_upload_size and kept as text; nothing here parses it as a
        /// number.
        /// </summary>
        protected string smax_upload_size = string.Empty;
        public string max_upload_size
        {
            get { return smax_upload_size; }
            set { smax_upload_size = value; }
        }
        #endregion

        #region SMTP Authentication
        /// <summary>
        /// The six SMTP values start as copies from the login token. When all six arrive null or
        /// empty, SmtpAuthSyncToLoginToken refills them from the System category of E_SETUP0.
        /// </summary>
        protected string sSMTPAuth = string.Empty;
        public string SMTPAuth
        {
            get { return sSMTPAuth; }
            set { sSMTPAuth = value; }
        }

        protected string sSMTPAuthID = string.Empty;
        public string SMTPAuthID
        {
            get { return sSMTPAuthID; }
            set { sSMTPAuthID = value; }
        }

        protected string sSMTPAuthName = string.Empty;
        public string SMTPAuthName
        {
            get { return sSMTPAuthName; }
            set { sSMTPAuthName = value; }
        }

        protected string sSMTPAuthPwd = string.Empty;
        public string SMTPAuthPwd
        {
            get { return sSMTPAuthPwd; }
            set { sSMTPAuthPwd = value; }
        }

        protected string sSMTPPort = string.Empty;
        public string SMTPPort
        {
            get { return sSMTPPort; }
            set { sSMTPPort = value; }
        }

        protected string sSMTPSSL = string.Empty;
        public string SMTPSSL
        {
            get { return sSMTPSSL; }
            set { sSMTPSSL = value; }
        }

        protected string sSMTPType = string.Empty;
        public string SMTPType
        {
            get { return sSMTPType; }
            set { sSMTPType = value; }
        }

        /// <summary>
        /// Loaded from the setup row is_smart_search.
        /// </summary>
        protected string sIsSmartSearch = string.Empty;
        public string IsSmartSearch
        {
            get { return sIsSmartSearch; }
            set { sIsSmartSearch = value; }
        }

        /// <summary>
        /// Copied from PayrollEntity.ProfileEmpNo.
        /// </summary>
        protected string sProfileEmpNo = string.Empty;
        public string ProfileEmpNo { get { return sProfileEmpNo; } set { sProfileEmpNo = value; } }

        /// <summary>
        /// Loaded from the setup row mail_sender, trimmed.
        /// </summary>
        protected string mail_sender = string.Empty;
        public string MailSender
        { get { return mail_sender; } set { mail_sender = value; } }

        /// <summary>
        /// use to saved empno of the selected employee, i.e. EmployeeDefault.aspx
        /// </summary>
        protected string selected_empno = string.Empty;
        public string SelectedEmpNo
        { get { return selected_empno; } set { selected_empno = value; } }

        protected string selected_empname = string.Empty;
        public string SelectedEmpName
        { get { return selected_empname; } set { selected_empname = value; } }


        /// <summary>
        /// Defaults to "F" and is replaced by the trimmed value of casual_labour_system when that
        /// row exists.
        /// </summary>
        protected string casual_labour_system = "F";
        public string IsCasualSystem
        { get { return casual_labour_system; } set { casual_labour_system = value; } }
        #endregion

        /// <summary>
        /// Loaded from iras_negative_amend; it defaults to an empty string.
        /// </summary>
        protected string _iras_negative_amend = "";
        public string Iras_negative_amend
        { get { return _iras_negative_amend; } set { _iras_negative_amend = value; } }


        /// <summary>
        /// Defaults to "F" and becomes "T" only when the PayrollEncrypt app setting is exactly "T"
        /// after trimming; E_SETUP0 does not set it.
        /// </summary>
        protected string _IsEncrypt = "F";
        public string IsEncrypt
        { get { return _IsEncrypt; } set { _IsEncrypt = value; } }

        /// <summary>
        /// Defaults to "F" and is replaced by the trimmed value of the setup row no_decimal.
        /// </summary>
        protected string _NoDecimal = "F";
        public string NoDecimal
        { get { return _NoDecimal; } set { _NoDecimal = value; } }


        /// <summary>
        /// Defaults to "0" and is loaded from payroll_show_ocu.
        /// </summary>
        protected string _show_payroll_ocu = "0";
        public string show_payroll_ocu
        { get { return _show_payroll_ocu; } set { _show_payroll_ocu = value; } }


        /// <summary>
        /// Defaults to "0" and is loaded from email_payslip.
        /// </summary>
        protected string _IsEmailPayslip = "0";
        public string IsEmailPayslip
        { get { return _IsEmailPayslip; } set { _IsEmailPayslip = value; } }

        /// <summary>
        /// Defaults to "0"; the value "1" from payroll_custom_solrevel also makes initialization
        /// read that row's SUB_CATEGORY as Solrevel_Commission_Code.
        /// </summary>
        protected string _Payroll_Custom_Solrevel = "0";
        public string Payroll_Custom_Solrevel
        { get { return _Payroll_Custom_Solrevel; } set { _Payroll_Custom_Solrevel = value; } }

        /// <summary>
        /// Taken from the Server of the DbToken stored in the session under "DbToken".
        /// </summary>
        protected string _SqlServerName = string.Empty;
        public string SqlServerName
        { get { return _SqlServerName; } set { _SqlServerName = value; } }

        /// <summary>
        /// Becomes "1" only when exactly one company matches the country and profile; otherwise it
        /// stays "0".
        /// </summary>
        protected string _IsOneEntityDB = "0";
        public string IsOneEntityDB
        { get { return _IsOneEntityDB; } set { _IsOneEntityDB = value; } }

        /// <summary>
        /// Filled from the SUB_CATEGORY column of the payroll_custom_solrevel row, and only when
        /// that row's value is "1".
        /// </summary>
        protected string _Solrevel_Commission_Code = "";
        public string Solrevel_Commission_Code
        { get { return _Solrevel_Commission_Code; } set { _Solrevel_Commission_Code = value; } }

        /// <summary>
        /// Loaded from svr_bank_export; the PARAM name is compared case-sensitively, unlike most
        /// setup rows.
        /// </summary>
        protected string _svr_bank_export = "0";
        public string svr_bank_export
        { get { return _svr_bank_export; } set { _svr_bank_export = value; } }


        /// <summary>
        /// Defaults to "F" and is loaded from npl_hourly_workcodeformula, matched case-sensitively
        /// in the second lookup chain.
        /// </summary>
        private string _npl_hourlyRate_follow_workcode = "F";
        public string Npl_hourlyRate_follow_workcode
        { get { return _npl_hourlyRate_follow_workcode; } set { _npl_hourlyRate_follow_workcode = value; } }

        /// <summary>
        /// Loaded from customize_company, trimmed and uppercased.
        /// </summary>
        private string customize_company = "";
        public string Customize_company
        {
            get { return customize_company; }
            set { customize_company = value; }
        }

        /// <summary>
        /// Loaded from payslip_showbankname and uppercased.
        /// </summary>
        private string _Payslip_ShowBankName = "";
        public string Payslip_ShowBankName
        {
            get { return _Payslip_ShowBankName; }
            set { _Payslip_ShowBankName = value; }
        }

        /// <summary>
        /// Backs Payslip_Leave and is loaded from payslip_ffleave, uppercased.
        /// </summary>
        private string Payslip_ffLeave = "";
        public string Payslip_Leave
        {
            get { return Payslip_ffLeave; }
            set { Payslip_ffLeave = value; }
        }

        /// <summary>
        /// Backs audit_exp_excel and is loaded from the setup row of that name, uppercased.
        /// </summary>
        private string chkaudit_exp_excel = "";
        public string audit_exp_excel
        {
            get { return chkaudit_exp_excel; }
            set { chkaudit_exp_excel = value; }
        }

        /// <summary>
        /// Backs G3_nonencrypt and is loaded from g3_nonencrypt, uppercased.
        /// </summary>
        private string G3_nonencryptFile = "";
        public string G3_nonencrypt
        {
            get { return G3_nonencryptFile; }
            set { G3_nonencryptFile = value; }
        }
        /// <summary>
        /// Backs manual_input_payperiod and is loaded from that setup row, uppercased.
        /// </summary>
        private string manual_input_pp = "";
        public string manual_input_payperiod
        {
            get { return manual_input_pp; }
            set { manual_input_pp = value; }
        }

        /// <summary>
        /// Loaded from ftp_upload, compared case-sensitively.
        /// </summary>
        private string ftp_Upload = "";
        public string FTP_Upload
        {
            get { return ftp_Upload; }
            set { ftp_Upload = value; }
        }

        /// <summary>
        /// Loaded from sftp_upload, compared case-sensitively.
        /// </summary>
        private string sftp_Upload = "";
        public string SFTP_Upload
        {
            get { return sftp_Upload; }
            set { sftp_Upload = value; }
        }
        /// <summary>
        /// Loaded from custom_bank_filename, compared case-sensitively and not uppercased.
        /// </summary>
        private string custom_bank_filename = "";
        public string Custom_Bank_FileName
        {
            get { return custom_bank_filename; }
            set { custom_bank_filename = value; }
        }
        /// <summary>
        /// Loaded from garvilio_bank_encrypt, compared case-sensitively.
        /// </summary>
        private string garvilio_bank_encrypt = "";
        public string GARVILIO_Bank_Encrypt
        {
            get { return garvilio_bank_encrypt; }
            set { garvilio_bank_encrypt = value; }
        }
        /// <summary>
        /// Loaded from the setup row glid and uppercased.
        /// </summary>
        private string _GLID = "";
        public string GLID
        {
            get { return _GLID; }
            set { _GLID = value; }
        }
        /// <summary>
        /// Loaded from sql_limit_access, compared case-sensitively.
        /// </summary>
        private string sql_limit_access = "";
        public string Sql_Limit_Access
        {
            get { return sql_limit_access; }
            set { sql_limit_access = value; }
        }
        /// <summary>
        /// Exposed as ShowFileBackUpRestore and loaded from show_backup_restore, uppercased.
        /// </summary>
        private string _HideFileBackUpRestore = "";
        public string ShowFileBackUpRestore
        {
            get { return _HideFileBackUpRestore; }
            set { _HideFileBackUpRestore = value; }
        }
        /// <summary>
        /// Loaded from skip_cpf_ref_validation and uppercased.
        /// </summary>
        private string _Skip_CpfRef_Validation = "";
        public string Skip_CpfRef_Validation
        {
            get { return _Skip_CpfRef_Validation; }
            set { _Skip_CpfRef_Validation = value; }
        }
        /// <summary>
        /// Loaded from show_fontsize; the value is uppercased and kept as text.
        /// </summary>
        protected string _FontSize = string.Empty;
        public string FontSize
        {
            get { return _FontSize; }
            set { _FontSize = value; }
        }
        /// <summary>
        /// Loaded from weekly_payroll_custom and uppercased.
        /// </summary>
        private string _Weekly_Payroll_Custom = "";
        public string Weekly_Payroll_Custom
        {
            get { return _Weekly_Payroll_Custom; }
            set { _Weekly_Payroll_Custom = value; }
        }
        /// <summary>
        /// Loaded from the setup row ems_only and uppercased.
        /// </summary>
        private string _EMS_ONLY = "";
        public string EMS_ONLY
        {
            get { return _EMS_ONLY; }
            set { _EMS_ONLY = value; }
        }

        /// <summary>
        /// Loaded from the setup row e_iras and uppercased.
        /// </summary>
        protected string _E_IRAS = string.Empty;
        public string E_IRAS
        {
            get { return _E_IRAS; }
            set { _E_IRAS = value; }
        }

        /// <summary>
        /// Loaded from the setup row saas_hc, trimmed but not uppercased.
        /// </summary>
        private string _SAAS_HEADCOUNT = string.Empty;
        public string SAAS_HEADCOUNT
        {
            get { return _SAAS_HEADCOUNT; }
            set { _SAAS_HEADCOUNT = value; }
        }

        /// <summary>
        /// Loaded from no_auto_upper_name.
        /// </summary>
        private string _IS_NO_AUTO_UPPERCASE = string.Empty;
        public string IS_NO_AUTO_UPPERCASE
        {
            get { return _IS_NO_AUTO_UPPERCASE; }
            set { _IS_NO_AUTO_UPPERCASE = value; }
        }

        /// <summary>
        /// Loaded from the setup row skip_trial_run_validate.
        /// </summary>
        private string _SKIP_TRIAL_RUN_VALIDATE = string.Empty;
        public string SKIP_TRIAL_RUN_VALIDATE
        {
            get { return _SKIP_TRIAL_RUN_VALIDATE; }
            set { _SKIP_TRIAL_RUN_VALIDATE = value; }
        }

        /// <summary>
        /// May be loaded from the setup row mco, but later in initialization it is set to "1"
        /// unconditionally once the module probes are reached.
        /// </summary>
        private string _IS_MCO_VERSION = "";
        public string IS_MCO_VERSION
        {
            get { return _IS_MCO_VERSION; }
            set { _IS_MCO_VERSION = value; }
        }
        /// <summary>
        /// Defaults to "0" and is loaded from large_emp_count.
        /// </summary>
        private string _IsLargeEmpCount = "0";

        public string IsLargeEmpCount
        { get { return _IsLargeEmpCount; } set { _IsLargeEmpCount = value; } }

        /// <summary>
        /// Loaded from donot_autofill_fullname.
        /// </summary>
        private string _DoNotAutoFillFullName = string.Empty;
        public string DoNotAutoFillFullName
        {
            get
            { return _DoNotAutoFillFullName; }
            set
            { _DoNotAutoFillFullName = value; }
        }

        /// <summary>
        /// Loaded from donot_autofill_confirmation_on.
        /// </summary>
        private string _DoNotAutoFillConfirmationOnDate = string.Empty;
        public string DoNotAutoFillConfirmationOnDate
        {
            get
            { return _DoNotAutoFillConfirmationOnDate; }
            set
            { _DoNotAutoFillConfirmationOnDate = value; }
        }

        /// <summary>
        /// Loaded from multi_level_access.
        /// </summary>
        private string _MultiLevelAccess = string.Empty;
        public string MultiLevelAccess
        {
            get
            { return _MultiLevelAccess; }
            set
            { _MultiLevelAccess = value; }
        }

        /// <summary>
        /// Loaded from the setup row tpayslip, trimmed.
        /// </summary>
        private string _tpayslip = string.Empty;
        public string Tpayslip
        {
            get
            {
                return _tpayslip;
            }
            set
            {
                _tpayslip = value;
            }
        }
        /// <summary>
        /// True only when encrypt_epayslip is exactly "1" after trimming; any other value, such as
        /// "T", leaves it false.
        /// </summary>
        private bool _EncryptEPayslip = false;
        public bool EncryptEPayslip
        {
            get { return _EncryptEPayslip; }
            set { _EncryptEPayslip = value; }
        }

        /// <summary>
        /// True only when show_cpf_entity is "1"; an absent row leaves the auto-property at false.
        /// </summary>
        public bool ShowCPFEntity { get; set; }
        /// <summary>
        /// Loaded from create_database, compared case-sensitively; it stays null when the row is
        /// absent.
        /// </summary>
        public string CreateDatabase { get; set; }
        /// <summary>
        /// Loaded from the setup row currency_po.
        /// </summary>
        private string _IsCurrencyPO = string.Empty;
        public string IsCurrencyPO
        {
            get { return _IsCurrencyPO; }
            set { _IsCurrencyPO = value; }
        }

        /// <summary>
        /// Loaded from disable_com_sel_payslip and uppercased.
        /// </summary>
        protected string _disComSelect = string.Empty;
        public string disComSelect
        {
            get { return _disComSelect; }
            set { _disComSelect = value; }
        }

        /// <summary>
        /// True only when the setup row direct_print holds "1".
        /// </summary>
        protected bool _IsDirectPrnt = false;
        public bool IsDirectPrint
        {
            get { return _IsDirectPrnt; }
            set { _IsDirectPrnt = value; }
        }

        /// <summary>
        /// True only when skip_head_count holds "1".
        /// </summary>
        protected bool _SkipHeadCountChecking = false;
        public bool SkipHeadCountChecking
        {
            get { return _SkipHeadCountChecking; }
            set { _SkipHeadCountChecking = value; }
        }
        protected bool _IsNewCasual = false;
        public bool IsNewCasual
        {
            get { return _IsNewCasual; }
            set { _IsNewCasual = value; }
        }

        /// <summary>
        /// Loaded from employee_display_sequence and kept as raw text.
        /// </summary>
        protected string _EmployeeDisplaySequence = string.Empty;
        public string EmployeeDisplaySequence
        {
            get { return _EmployeeDisplaySequence; }
            set { _EmployeeDisplaySequence = value; }
        }

        /// <summary>
        /// Loaded from the setup row headcount_by_nric.
        /// </summary>
        private string _HeadCountByNewIC = string.Empty;
        public string HeadCountByNewIC
        {
            get { return _HeadCountByNewIC; }
            set { _HeadCountByNewIC = value; }
        }

        /// <summary>
        /// Set from is_times_solution, where "1" gives true. It can also be switched on later when
        /// CFG_PARAM shows enabled modules. Its value from the setup row decides whether
        /// LeaveModule and ClaimModule are probed.
        /// </summary>
        private bool _TimeSolution = false;
        public bool TimeSolution//for check if timesoltion mode
        {
            get { return _TimeSolution; }
            set { _TimeSolution = value; }
        }

        /// <summary>
        /// Loaded from the setup row saas_transfer_db.
        /// </summary>
        private string _SaasTransferDB = string.Empty;
        public string SaasTransferDB
        {
            get { return _SaasTransferDB; }
            set { _SaasTransferDB = value; }
        }
        /// <summary>
        /// Loaded from bankfile_format and uppercased. It is the last test in the first lookup
        /// chain, so it is checked only after every other name fails to match.
        /// </summary>
        private string _bankFile_FormatType = string.Empty;
        public string bankFile_FormatType
        {
            get
            {
                return _bankFile_FormatType;
            }
            set
            {
                _bankFile_FormatType = value;
            }
        }
        /// <summary>
        /// Mirrors IS_HIDE_WAGE_ENTRY of the user access profile: true for "Y" and false for any
        /// other value when a profile row exists.
        /// </summary>
        private bool _IsEnabledEntryInModifyPayWithHideWage = false;
        public bool IsEnabledEntryInModifyPayWithHideWage
        {
            get
            { return _IsEnabledEntryInModifyPayWithHideWage; }
            set
            { _IsEnabledEntryInModifyPayWithHideWage = value; }
        }

        /// <summary>
        /// Mirrors IS_ALLOW_API of the user access profile: true only for "Y".
        /// </summary>
        private bool _IsEnabledAPISubmission = false;
        public bool IsEnabledAPISubmission
        {
            get
            { return _IsEnabledAPISubmission; }
            set
            { _IsEnabledAPISubmission = value; }
        }

        /// <summary>
        /// True only when transfer_payroll_with_uquery holds "1".
        /// </summary>
        private bool _IsTranferEmployeeFollowUserQuery = false;
        public bool IsTranferEmployeeFollowUserQuery
        {
            get
            { return _IsTranferEmployeeFollowUserQuery; }
            set
            { _IsTranferEmployeeFollowUserQuery = value; }
        }

        /// <summary>
        /// Loaded from email_iras in the second lookup chain.
        /// </summary>
        private string _EmailIras = string.Empty;
        public string EmailIras
        {
            get
            { return _EmailIras; }
            set
            { _EmailIras = value; }
        }

        /// <summary>
        /// Set only while TimeSolution came from the setup row: true when exactly one enabled
        /// 'Leave' module row exists in CFG_PARAM.
        /// </summary>
        private bool _LeaveModule = false;
        public bool LeaveModule
        {
            get
            { return _LeaveModule; }
            set
            { _LeaveModule = value; }
        }

        /// <summary>
        /// The claim counterpart of LeaveModule, which needs exactly one enabled 'Claim' row.
        /// </summary>
        private bool _ClaimModule = false;
        public bool ClaimModule
        {
            get
            {
                return _ClaimModule;
            }
            set
            { _ClaimModule = value; }
        }

        /// <summary>
        /// True only when round_5cent holds "1".
        /// </summary>
        private bool _IsRound5Cent = false;
        public bool IsRound5Cent
        {
            get
            { return _IsRound5Cent; }
            set
            { _IsRound5Cent = value; }
        }

        /// <summary>
        /// Loaded from the setup row casual_import_accessright.
        /// </summary>
        private string _CasualImportByAccessRight = string.Empty;
        public string CasualImportByAccessRight
        {
            get
            { return _CasualImportByAccessRight; }
            set
            { _CasualImportByAccessRight = value; }
        }
        /// <summary>
        /// Loaded from the setup row find_address_by_postal_code.
        /// </summary>
        private string _FindAddressByPostalCode = string.Empty;
        public string FindAddressByPostalCode
        {
            get
            { return _FindAddressByPostalCode; }
            set
            { _FindAddressByPostalCode = value; }
        }
        private string _CompanyRegistrationNumber = string.Empty;
        public string CompanyRegistrationNumber
        {
            get
            { return _CompanyRegistrationNumber; }
            set
            { _CompanyRegistrationNumber = value; }
        }

        /// <summary>
        /// To allow alphabet in NRIC No for Singapore employee
        /// </summary>
        private string _SkipNricAlphabet = string.Empty;
        /// <summary>
        /// Loaded from the setup row skip_nric_alphabet, trimmed.
        /// </summary>
        public string SkipNricAlphabet
        {
            get
            { return _SkipNricAlphabet; }
            set
            { _SkipNricAlphabet = value; }
        }

        /// <summary>
        /// Loaded from the setup row import_breakdown_cycle.
        /// </summary>
        private string _ImportBreakdownByCycle = string.Empty;
        public string ImportBreakdownByCycle
        {
            get
            { return _ImportBreakdownByCycle; }
            set
            { _ImportBreakdownByCycle = value; }
        }

        /// <summary>
        /// Loaded from the setup row show_timer.
        /// </summary>
        private string _showTimer = string.Empty;
        public string ShowTimer
        {
            get { return _showTimer; }
            set { _showTimer = value; }
        }

        /// <summary>
        /// Public field set from MASKED_NRIC of the access profile; it is true only for the exact
        /// text "T", and only when that column exists.
        /// </summary>
        public bool MaskNricByUserId = false;

        /// <summary>
        /// Loaded from process_income_data in the second lookup chain.
        /// </summary>
        private string _IsUseProcessedData = string.Empty;
        public string IsUseProcessedData
        {
            get { return _IsUseProcessedData; }
            set { _IsUseProcessedData = value; }
        }

        /// <summary>
        /// Loaded from the setup row iras_year and kept as text.
        /// </summary>
        private string _IrasYear = string.Empty;
        public string IrasYear
        {
            get
            { return _IrasYear; }
            set
            { _IrasYear = value; }
        }

        /// <summary>
        /// The order matters. ModuleAdmin writes the admin flags back into tokenLogin.
        /// SmtpAuthSyncToLoginToken queries the database only when the SMTP values copied in the
        /// first step are all null or empty. An early return inside InitializeEPayrollToken does
        /// not stop the two later steps. An exception from QueryBuilder propagates out of the
        /// constructor.
        /// </summary>
        public PayrollToken(ref DbConnect DbConn, LoginToken tokenLogin)
        {
            InitializeEPayrollToken(ref DbConn, tokenLogin);
            ModuleAdmin(tokenLogin);
            SmtpAuthSyncToLoginToken(ref DbConn);
        }

        /// <summary>
        /// Splits PayrollEntity.ModuleAdmin on commas, then trims and uppercases each item before
        /// matching it. Unknown items are ignored, repeats are harmless, and flags are only raised,
        /// never cleared. For example, " e-leave,E-CLAIM,X" sets IsLeaveAdmin and IsClaimAdmin to
        /// "1" while IsHRAdmin keeps its empty default.
        /// </summary>
        protected void ModuleAdmin(LoginToken tokenLogin)
        {
            if (!String.IsNullOrEmpty(tokenLogin.PayrollEntity.ModuleAdmin))
            {
                string[] moduleAdmin = null;
                moduleAdmin = tokenLogin.PayrollEntity.ModuleAdmin.Split(','); ;
                for (int x = 0; x <= moduleAdmin.Length - 1; x++)
                {
                    if (moduleAdmin[x].Trim().ToUpper() == "E-HR")
                    {
                        IsHRAdmin = "1";
                    }
                    else if (moduleAdmin[x].Trim().ToUpper() == "E-LEAVE")
                    {
                        IsLeaveAdmin = "1";
                    }
                    else if (moduleAdmin[x].Trim().ToUpper() == "E-CLAIM")
                    {
                        IsClaimAdmin = "1";
                    }
                }
            }
            // Runs even when the admin list is empty, so tokenLogin then receives the empty
            // defaults.
            tokenLogin.IsProfileAdmin = IsLeaveAdmin;
            tokenLogin.IsProfileAdminOfeClaim = IsClaimAdmin;
        }
        /// <summary>
        /// Fills the token in stages on the shared DbConn. The stages are login-entity copies, the
        /// user access profile and its filters, the ePayroll setup flags, the PayrollEncrypt app
        /// setting, single-company detection, SqlServerName from the session, and module probes. A
        /// failed read after the profile lookup closes the connection and returns, so later stages
        /// keep their defaults. The method needs HttpContext.Current with a session.
        /// </summary>
        public void InitializeEPayrollToken(ref DbConnect DbConn, LoginToken tokenLogin)
        {
            // Copies identity and access values from the login entity first, because sCountry and
            // sProfileID feed the company lookup further down.
            dtUserAccess = tokenLogin.PayrollEntity.dtUserAccess;
            dtEmployeeFilter = tokenLogin.PayrollEntity.dtEmployeeFilter;
            isLockBasicSalary = tokenLogin.PayrollEntity.IsLockBasicSalary;
            IsDisableUpdateSalary = tokenLogin.PayrollEntity.IsDisableUpdateSalary;
            sCompanyCode = tokenLogin.PayrollEntity.Company;
            sEmpno = tokenLogin.PayrollEntity.EmpNo;
            sGroupDesc = tokenLogin.PayrollEntity.GroupDesc;
            sGroupId = tokenLogin.PayrollEntity.GroupId;
            sIsAutoPromRpt = tokenLogin.PayrollEntity.IsAutoPromRpt;
            sIsQuery = tokenLogin.PayrollEntity.AccessQuery;
            sIsResUser = tokenLogin.PayrollEntity.IsProfileUser;
            sIsShowAgain = tokenLogin.PayrollEntity.IsShowAgain;
            sIsUserLogin = tokenLogin.PayrollEntity.IsUserLogin;
            sIsWageHIde = tokenLogin.PayrollEntity.WageQuery;
            sProfileID = tokenLogin.PayrollEntity.ProfileId;
            sUserId = tokenLogin.PayrollEntity.UserId;
            sCountry = tokenLogin.PayrollEntity.Country;
            sCountryCode = tokenLogin.PayrollEntity.CountryCode;
            sIsAuditTrail = tokenLogin.PayrollEntity.IsAuditTrail;
            sShowAutoPromtBy = tokenLogin.PayrollEntity.ShowAutoPromptBy;
            sEmpCompanyCode = tokenLogin.PayrollEntity.EmpCompanyCode;
            sCompanyProfileCode = tokenLogin.PayrollEntity.CompanyProfileCode;
            sProfileEmpNo = tokenLogin.PayrollEntity.ProfileEmpNo;

            // SMTP values come from the login token itself rather than from PayrollEntity.
            SMTPAuth = tokenLogin.SMTPAuth;
            SMTPAuthID = tokenLogin.SMTPAuthID;
            SMTPAuthName = tokenLogin.SMTPAuthName;
            SMTPAuthPwd = tokenLogin.SMTPAuthPwd;
            SMTPPort = tokenLogin.SMTPPort;
            SMTPSSL = tokenLogin.SMTPSSL;

            string sQrystr = string.Empty;
            bool isSucceed = false;
            // The entity's filters are cleared before the profile lookup. A user without a profile
            // row therefore leaves the entity with empty filters, not whatever it held before.
            tokenLogin.PayrollEntity.WQuery = "";
            tokenLogin.PayrollEntity.UQuery = "";
            DataTable dtUserAcessProfile = new DataTable();

            // Single quotes in the user id are doubled before concatenation, and a null id becomes
            // an empty string. Only the first returned row is used.
            sQrystr = "SELECT * FROM USER_ACCESS_PROFILE WHERE USERID ='" + (tokenLogin.PayrollEntity.UserId ?? "").Replace("'", "''") + "' ";
            isSucceed = DbConn.FillTable(sQrystr, false, ref dtUserAcessProfile);
            // The profile row is optional. Without it, both query filters, the hide-wage and API
            // flags keep their defaults, and MaskNricByUserId stays false.
            if (dtUserAcessProfile != null && dtUserAcessProfile.Rows.Count > 0)
            {
                // One ReportCodeM serves both lookups. Only REPORTID changes between them; USERID
                // and PERIOD stay the same, and QueryBuilder places PERIOD into its EMPSERV
                // subquery.
                ReportCodeM repOBJ = new ReportCodeM();
                repOBJ.USERID = tokenLogin.PayrollEntity.UserId;
                repOBJ.PERIOD = tokenLogin.Period;

                // ACCESS_QUERY must be exactly "Y" after trimming. REPORTID must then hold a value
                // that Convert.ToInt32 accepts.
                if (dtUserAcessProfile.Rows[0]["ACCESS_QUERY"].ToString().Trim() == "Y")
                {
                    repOBJ.REPORTID = Convert.ToInt32(dtUserAcessProfile.Rows[0]["REPORTID"]);
                    sUQuery = QueryBuilder(repOBJ, ref DbConn);

                }
                // The wage filter uses a different marker, "Q", and its own report id column.
                if (dtUserAcessProfile.Rows[0]["WAGE_QUERY"].ToString().Trim() == "Q")
                {
                    repOBJ.REPORTID = Convert.ToInt32(dtUserAcessProfile.Rows[0]["REPORT_WAGEID"]);
                    sWQuery = QueryBuilder(repOBJ, ref DbConn);
                }
                if (dtUserAcessProfile.Rows[0]["IS_HIDE_WAGE_ENTRY"].ToString().Trim() == "Y")
                    IsEnabledEntryInModifyPayWithHideWage = true;
                else
                    IsEnabledEntryInModifyPayWithHideWage = false;

                if (dtUserAcessProfile.Rows[0]["IS_ALLOW_API"].ToString().Trim() == "Y")
                    IsEnabledAPISubmission = true;
                else
                    IsEnabledAPISubmission = false;

                // The built fragments are written back so that code reading PayrollEntity sees the
                // same filters as this token.
                tokenLogin.PayrollEntity.WQuery = sWQuery;
                tokenLogin.PayrollEntity.UQuery = sUQuery;

                // Checking for the column first lets profile tables without MASKED_NRIC leave
                // masking off. The value is compared without trimming.
                if (dtUserAcessProfile.Columns.Contains("MASKED_NRIC"))
                    MaskNricByUserId = (dtUserAcessProfile.Rows[0]["MASKED_NRIC"].ToString() == "T") ? true : false;

                dtUserAcessProfile.Dispose();
                dtUserAcessProfile = null;

            }

            // The loop below reads PARAM at position 0, VALUE at position 1 and SUB_CATEGORY at
            // position 4, so the column order of this SELECT must not change.
            sQrystr = "SELECT PARAM, [VALUE], MEMO, DESCR, SUB_CATEGORY FROM E_SETUP0 WHERE CATEGORY='ePayroll' ";
            IDataReader dbread = null;
            isSucceed = DbConn.FillReader(sQrystr, false, ref dbread);
            // On failure the method returns before the app-setting check, the company lookup,
            // SqlServerName and the module probes, leaving all of them at their defaults.
            if (!isSucceed)
            {
                DbConn.CloseConnection();
                return;
            }
            while (dbread.Read())
            {
                // One if/else chain maps each setting row to one member. Most branches trim PARAM
                // and compare it in lower case, so its stored case does not matter. Branches that
                // read dbread["PARAM"] trim it but compare case-sensitively. Boolean members
                // become true only for exactly "1", rows that match no name are skipped, and a
                // name stored twice keeps the value of the last row read.
                if (dbread.GetValue(0).ToString().Trim().ToLower() == "payroll_custom_tormenex")
                    Payroll_Custom_TORMENEX = dbread.GetValue(1).ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "show_all_company_tormenex")
                    ShowAllCompany = dbread.GetValue(1).ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "payroll_showdropdown")
                    ShowDropdownList = dbread.GetValue(1).ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "e_payroll_printer_name")
                    sPrinterName = dbread.GetValue(1).ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "cust_param_group")
                    SCusParamGroup = dbread.GetValue(1).ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "gl_cat_map")
                    sGLCatMap = dbread.GetValue(1).ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "currency")
                    sMultiCurrency = dbread.GetValue(1).ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "gl_payroll")
                    sGLPayroll = dbread.GetValue(1).ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "backup_compression")
                    BackupCompression = dbread.GetValue(1).ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "import_global")
                    sImportSet = dbread.GetValue(1).ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "payhist_dyn_col")
                    Payhist_dyn_col = dbread.GetValue(1).ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "payslip_expire_date_disable")
                    sPayslipExpire = dbread.GetValue(1).ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "change_cat_paygroup_disabled")
                    CHANGECATEGORYDISABLED = dbread.GetValue(1).ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "change_dep_cost_auto_disabled")
                    CHANGEDEPCOSTAUTODISABLED = dbread.GetValue(1).ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "career_paygroup_enabled")
                    CAREERPAYGROUPENABLED = dbread.GetValue(1).ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "ent_start_year")
                    sProjectYear = dbread.GetValue(1).ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "import_global_2")
                    sImport_2 = dbread.GetValue(1).ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "import_style_ver_ii_enable")
                    Import_style_ver_ii_enable = dbread.GetValue(1).ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "galnotix_gl_int")
                    galnotix_gl_int = dbread.GetValue(1).ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "enable_rate_freq_basic")
                    sEnableRateFreqBasic = dbread.GetValue(1).ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "max_upload_size")
                    smax_upload_size = dbread.GetValue(1).ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "is_smart_search")
                    IsSmartSearch = dbread.GetValue(1).ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "mail_sender")
                    MailSender = dbread.GetValue(1).ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "casual_labour_system")
                    IsCasualSystem = dbread.GetValue(1).ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "iras_negative_amend")
                    Iras_negative_amend = dbread.GetValue(1).ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "no_decimal")
                    NoDecimal = dbread.GetValue(1).ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "payroll_show_ocu")
                    show_payroll_ocu = dbread.GetValue(1).ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "email_payslip")
                    IsEmailPayslip = dbread.GetValue(1).ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "payroll_custom_solrevel")
                    Payroll_Custom_Solrevel = dbread.GetValue(1).ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "customize_company")
                    customize_company = dbread.GetValue(1).ToString().Trim().ToUpper();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "payslip_showbankname")
                    Payslip_ShowBankName = dbread.GetValue(1).ToString().Trim().ToUpper();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "payslip_ffleave")
                    Payslip_ffLeave = dbread.GetValue(1).ToString().Trim().ToUpper();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "audit_exp_excel")
                    audit_exp_excel = dbread.GetValue(1).ToString().Trim().ToUpper();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "g3_nonencrypt")
                    G3_nonencrypt = dbread.GetValue(1).ToString().Trim().ToUpper();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "manual_input_payperiod")
                    manual_input_payperiod = dbread.GetValue(1).ToString().Trim().ToUpper();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "glid")
                    GLID = dbread.GetValue(1).ToString().Trim().ToUpper();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "show_backup_restore")
                    ShowFileBackUpRestore = dbread.GetValue(1).ToString().Trim().ToUpper();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "skip_cpf_ref_validation")
                    Skip_CpfRef_Validation = dbread.GetValue(1).ToString().Trim().ToUpper();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "show_fontsize")
                    FontSize = dbread.GetValue(1).ToString().Trim().ToUpper();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "e_iras")
                    E_IRAS = dbread.GetValue(1).ToString().Trim().ToUpper();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "weekly_payroll_custom")
                    Weekly_Payroll_Custom = dbread.GetValue(1).ToString().Trim().ToUpper();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "ems_only")
                    EMS_ONLY = dbread.GetValue(1).ToString().Trim().ToUpper();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "saas_hc")
                    SAAS_HEADCOUNT = dbread.GetValue(1).ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "no_auto_upper_name")
                    _IS_NO_AUTO_UPPERCASE = dbread.GetValue(1).ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "skip_trial_run_validate")
                    _SKIP_TRIAL_RUN_VALIDATE = dbread.GetValue(1).ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "mco")
                    _IS_MCO_VERSION = dbread.GetValue(1).ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "large_emp_count")
                    _IsLargeEmpCount = dbread.GetValue(1).ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "donot_autofill_fullname")
                    _DoNotAutoFillFullName = dbread.GetValue(1).ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "donot_autofill_confirmation_on")
                    _DoNotAutoFillConfirmationOnDate = dbread.GetValue(1).ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "multi_level_access")
                    _MultiLevelAccess = dbread.GetValue(1).ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "tpayslip")
                    _tpayslip = dbread.GetValue(1).ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "disable_com_sel_payslip")
                    disComSelect = dbread.GetValue(1).ToString().Trim().ToUpper();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "encrypt_epayslip")
                    _EncryptEPayslip = (dbread.GetValue(1).ToString().Trim() == "1") ? true : false;
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "show_cpf_entity")
                    ShowCPFEntity = (dbread.GetValue(1).ToString().Trim() == "1") ? true : false;
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "currency_po")
                    IsCurrencyPO = dbread.GetValue(1).ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "direct_print")
                    IsDirectPrint = (dbread.GetValue(1).ToString().Trim() == "1") ? true : false;
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "skip_head_count")
                    SkipHeadCountChecking = (dbread.GetValue(1).ToString().Trim() == "1") ? true : false;
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "employee_display_sequence")
                    EmployeeDisplaySequence = dbread.GetValue(1).ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "headcount_by_nric")
                    HeadCountByNewIC = dbread.GetValue(1).ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "is_times_solution")
                    TimeSolution = (dbread.GetValue(1).ToString().Trim() == "1") ? true : false;
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "saas_transfer_db")
                    SaasTransferDB = dbread.GetValue(1).ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "transfer_payroll_with_uquery")
                    IsTranferEmployeeFollowUserQuery = (dbread.GetValue(1).ToString().Trim() == "1") ? true : false;
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "round_5cent")
                    IsRound5Cent = (dbread.GetValue(1).ToString().Trim() == "1") ? true : false;
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "casual_import_accessright")
                    CasualImportByAccessRight = dbread.GetValue(1).ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "find_address_by_postal_code")
                    FindAddressByPostalCode = dbread.GetValue(1).ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "skip_nric_alphabet")
                    SkipNricAlphabet = dbread.GetValue(1).ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "import_breakdown_cycle")
                    ImportBreakdownByCycle = dbread.GetValue(1).ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "show_timer")
                    ShowTimer = dbread.GetValue(1).ToString().Trim();

                else if (dbread["PARAM"].ToString().Trim() == "svr_bank_export")
                    svr_bank_export = dbread["VALUE"].ToString().Trim();
                else if (dbread["PARAM"].ToString().Trim() == "ftp_upload")
                    FTP_Upload = dbread["VALUE"].ToString().Trim();
                else if (dbread["PARAM"].ToString().Trim() == "sftp_upload")
                    SFTP_Upload = dbread["VALUE"].ToString().Trim();
                else if (dbread["PARAM"].ToString().Trim() == "custom_bank_filename")
                    Custom_Bank_FileName = dbread["VALUE"].ToString().Trim();
                else if (dbread["PARAM"].ToString().Trim() == "garvilio_bank_encrypt")
                    GARVILIO_Bank_Encrypt = dbread["VALUE"].ToString().Trim();
                else if (dbread["PARAM"].ToString().Trim() == "sql_limit_access")
                    Sql_Limit_Access = dbread["VALUE"].ToString().Trim();
                else if (dbread["PARAM"].ToString().Trim() == "create_database")
                    CreateDatabase = dbread["VALUE"].ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "bankfile_format")
                    bankFile_FormatType = dbread.GetValue(1).ToString().Trim().ToUpper();

                // Runs on the same row right after the chain. When the payroll_custom_solrevel row
                // holds "1", the flag has just been set, and that row's SUB_CATEGORY becomes the
                // commission code wherever the row falls in the reader.
                if (Payroll_Custom_Solrevel == "1")
                {
                    if (dbread.GetValue(0).ToString().Trim().ToLower() == "payroll_custom_solrevel")
                        Solrevel_Commission_Code = dbread.GetValue(4).ToString().Trim();
                }
                // A second chain that is evaluated for every row, whether or not the first chain
                // matched. npl_hourly_workcodeformula is compared case-sensitively; the other
                // three names are compared in lower case.
                if (dbread["PARAM"].ToString().Trim() == "npl_hourly_workcodeformula")
                    Npl_hourlyRate_follow_workcode = dbread["VALUE"].ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "email_iras")
                    EmailIras = dbread.GetValue(1).ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "process_income_data")
                    IsUseProcessedData = dbread.GetValue(1).ToString().Trim();
                else if (dbread.GetValue(0).ToString().Trim().ToLower() == "iras_year")
                    IrasYear = dbread.GetValue(1).ToString().Trim();
            }
            // Closed here, before DbConn runs the company query.
            dbread.Close();

            // Changes happen only when PayrollEncrypt is exactly "T" after trimming; any other or
            // missing value leaves IsEncrypt at "F" and the session key "IsEncrypt" untouched.
            // This is separate from dbconn.IsEncrypt, which QueryBuilder passed to DecryptColumn
            // earlier.
            if (System.Configuration.ConfigurationManager.AppSettings["PayrollEncrypt"] != null
                && System.Configuration.ConfigurationManager.AppSettings["PayrollEncrypt"].ToString().Trim() == "T")
            {
                IsEncrypt = System.Configuration.ConfigurationManager.AppSettings["PayrollEncrypt"].ToString().Trim();
                HttpContext.Current.Session["IsEncrypt"] = System.Configuration.ConfigurationManager.AppSettings["PayrollEncrypt"].ToString().Trim();
            }

            DataTable dtEntity = new DataTable();
            // Lists the companies linked to the token's country and profile, with both values
            // quote-doubled and null treated as empty. The codes 'ALL' and 'NONE' are excluded,
            // and the names are RTRIM'd in SQL.
            sQrystr = " SELECT RTRIM(CC.COMPANYCODE) COMPANYCODE, RTRIM(C.COMPANYNAME) AS COMPANYNAME " +
                      " FROM Companies_Countries CC, Companies C, Countries CT " +
                      " WHERE CC.COUNTRY=CT.COUNTRY AND CC.COMPANYCODE=C.COMPANYCODE " +
                      " AND CC.COUNTRY='" + (sCountry ?? "").Replace("'", "''") + "' AND CC.PROFILECODE='" + (sProfileID ?? "").Replace("'", "''") + "' AND C.CompanyCode NOT IN ('ALL', 'NONE')";

            isSucceed = DbConn.FillTable(sQrystr, false, ref dtEntity);
            if (!isSucceed)
            {
                DbConn.CloseConnection();
                return;
            }
            // Only an exact single match replaces the login company code and sets IsOneEntityDB to
            // "1". Zero or several matches keep the login company and leave sCompanyDesc empty.
            if ((dtEntity != null) && (dtEntity.Rows.Count == 1))
            {
                sCompanyCode = dtEntity.Rows[0][0].ToString().Trim();
                sCompanyDesc = dtEntity.Rows[0]["COMPANYNAME"].ToString().Trim();

                IsOneEntityDB = "1";
            }

            // Precondition: the session holds a DbToken under "DbToken"; the as-cast yields null
            // for any other type.
            DbToken dbToken = HttpContext.Current.Session["DbToken"] as DbToken;
            SqlServerName = dbToken.Server;

            // Runs only when the setup flag is_times_solution was "1". A module counts as enabled
            // only when exactly one CFG_PARAM row matches, so zero or two rows both give false. A
            // failed count returns early and also skips the MCO assignment below.
            if (TimeSolution)//for check if timesoltion mode
            {
                int LMCount = 0;
                sQrystr = "SELECT count(id) FROM CFG_PARAM WHERE VALUE1 ='T' AND MODULE ='Module' AND CODE = 'Leave'";
                isSucceed = DbConn.ExecuteScalar(sQrystr, false, ref LMCount);
                if (!isSucceed)
                {
                    DbConn.CloseConnection();
                    return;
                }
                if (LMCount == 1)
                    LeaveModule = true;
                else
                    LeaveModule = false;

                LMCount = 0;
                sQrystr = "SELECT count(id) FROM CFG_PARAM WHERE VALUE1 ='T' AND MODULE ='Module' AND CODE = 'Claim'";
                isSucceed = DbConn.ExecuteScalar(sQrystr, false, ref LMCount);
                if (!isSucceed)
                {
                    DbConn.CloseConnection();
                    return;
                }
                if (LMCount == 1)
                    ClaimModule = true;
                else
                    ClaimModule = false;
            }

            // Assigned whenever execution reaches this point, replacing any value read from the
            // mco setup row with "1".
            _IS_MCO_VERSION = "1";
            // When the setup flag left time-solution mode off, it is inferred from the database.
            // LeaveModule and ClaimModule are not probed on this path, so they stay false even if
            // TimeSolution turns true.
            if (!TimeSolution)
            {
                int CurrTableCount = 0;

                // Checks sys.tables first, so a database without CFG_PARAM skips the second query
                // and keeps TimeSolution false.
                sQrystr = "SELECT COUNT(*) FROM sys.tables WHERE [object_id] = OBJECT_ID(N'CFG_PARAM')";
                isSucceed = DbConn.ExecuteScalar(sQrystr, false, ref CurrTableCount);
                if (!isSucceed)
                {
                    DbConn.CloseConnection();
                    return;
                }
                else if (CurrTableCount > 0)
                {
                    /*IF T-Solution DB*/
                    CurrTableCount = 0;
                    // Unlike the probes above, any positive count is enough here; the literals
                    // also differ, using MODULE 'MODULE' rather than 'Module'.
                    sQrystr = "SELECT COUNT(*) FROM CFG_PARAM WHERE MODULE = 'MODULE' AND VALUE1 = 'T'";
                    isSucceed = DbConn.ExecuteScalar(sQrystr, false, ref CurrTableCount);

                    if (!isSucceed)
                    {
                        DbConn.CloseConnection();
                        return;
                    }
                    if (CurrTableCount > 0)
                        TimeSolution = true;
                }
            }
        }


        /// <summary>
        /// If there is no smtp auth in E_SETUP0 property, sync up with LoginToken. 
        /// If no as well use system value
        /// </summary>
        /// <param name="DbConn">DB Connection</param>
        /// <returns>boll, determine whether sync is succeeded</returns>
        public bool SmtpAuthSyncToLoginToken(ref DbConnect DbConn)
        {
            // System settings are read only when all six values copied from the login token are
            // null or empty; if even one was supplied, nothing is loaded. A setting absent from
            // the table leaves that value empty. The method returns false only when the read
            // fails, after closing the connection; the skip path and a successful load both return
            // true.
            if (String.IsNullOrEmpty(SMTPAuth) && String.IsNullOrEmpty(SMTPAuthID)
                && String.IsNullOrEmpty(SMTPAuthName) && String.IsNullOrEmpty(SMTPAuthPwd)
                && String.IsNullOrEmpty(SMTPPort) && String.IsNullOrEmpty(SMTPSSL))
            {
                DataTable dtSmtpPara = new DataTable();
                string sQrystr = "SELECT * FROM E_SETUP0 WHERE CATEGORY='System' " +
                    "AND PARAM IN ('smtp_auth','smtp_auth_id','smtp_auth_name','smtp_auth_pwd','smtp_port','smtp_ssl')";

                if (!DbConn.OpenTable(sQrystr, ref dtSmtpPara))
                {
                    DbConn.CloseConnection();
                    return false;
                }

                // PARAM names are trimmed and compared case-sensitively. Each row can match at
                // most one name.
                foreach (DataRow Row in dtSmtpPara.Rows)
                {
                    if (Row["PARAM"].ToString().Trim() == "smtp_auth")
                        SMTPAuth = Row["VALUE"].ToString().Trim();
                    if (Row["PARAM"].ToString().Trim() == "smtp_auth_id")
                        SMTPAuthID = Row["VALUE"].ToString().Trim();
                    if (Row["PARAM"].ToString().Trim() == "smtp_auth_name")
                        SMTPAuthName = Row["VALUE"].ToString().Trim();
                    if (Row["PARAM"].ToString().Trim() == "smtp_auth_pwd")
                        SMTPAuthPwd = Row["VALUE"].ToString().Trim();
                    if (Row["PARAM"].ToString().Trim() == "smtp_port")
                        SMTPPort = Row["VALUE"].ToString().Trim();
                    if (Row["PARAM"].ToString().Trim() == "smtp_ssl")
                        SMTPSSL = Row["VALUE"].ToString().Trim();
                }

            }
            return true;
        }

        /// <summary>
        /// Turns the stored criteria rows of a report into one fragment of the form " AND( ... )"
        /// for appending to a WHERE clause on EMPLOYEE. Each row supplies table, column, operator,
        /// type, value, optional brackets and a relation word that joins it to the next row.
        /// EMPSERV criteria become an EMPLOYEE.EMP_NO IN subquery limited to obj.PERIOD, while
        /// other tables are compared directly. A report without rows yields an empty string.
        /// </summary>
        public string QueryBuilder(ReportCodeM obj, ref DbConnect dbconn)
        {
            ReportCodeMasterDAL rDal = new ReportCodeMasterDAL();
            string qWhereStatement = string.Empty;
            try
            {
                // Lookup, date parsing and assembly share one try block. Any exception becomes a
                // plain Exception with the message "Invalid Query.", and nothing in this class
                // catches it.
                DataTable dtDetail = rDal.GetReportDetailByReportID(obj, dbconn);
                int iQCount = dtDetail.Rows.Count;
                // This early return skips the final parenthesis wrapping, which needs at least
                // five characters.
                if (iQCount == 0)
                {
                    return "";
                }
                else
                {
                    // qEmpServL opens the subquery with a leading AND and serves the first row.
                    // qEmpServN has no leading AND and serves later rows, which the previous row's
                    // RelationType already joins. Each use is closed by the " ) " appended after
                    // the condition, and PERIOD is concatenated as given.
                    string qEmpServL = " AND EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND  EMPSERV.PERIOD='" + obj.PERIOD + "' AND ";
                    string qEmpServN = " EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND  EMPSERV.PERIOD='" + obj.PERIOD + "' AND ";
                    for (int i = 0; i < iQCount; i++)
                    {
                        DataRow dRow = dtDetail.Rows[i];

                        // Missing or empty columns become empty strings. FieldType and TableName
                        // are uppercased so later comparisons ignore their stored case, but
                        // OperateFlag is not, so only the exact text "Like" selects the wildcard
                        // form.
                        string LeftBracket = dRow["LeftFlag"] != null && !String.IsNullOrEmpty(dRow["LeftFlag"].ToString()) ? dRow["LeftFlag"].ToString().Trim() : "";
                        string ColumnName = dRow["ColumnName"] != null && !String.IsNullOrEmpty(dRow["ColumnName"].ToString()) ? dRow["ColumnName"].ToString().Trim() : "";
                        string OperateFlag = dRow["OperateFlag"] != null && !String.IsNullOrEmpty(dRow["OperateFlag"].ToString()) ? dRow["OperateFlag"].ToString().Trim() : "";
                        string DataType = dRow["FieldType"] != null && !String.IsNullOrEmpty(dRow["FieldType"].ToString()) ? dRow["FieldType"].ToString().Trim().ToUpper() : "";
                        string DataValue = dRow["FieldValue"] != null && !String.IsNullOrEmpty(dRow["FieldValue"].ToString()) ? dRow["FieldValue"].ToString().Trim() : "";


                        // Non-empty DATETIME values are parsed strictly as d/M/yyyy, so any other
                        // layout throws and ends as "Invalid Query.". The parsed date goes through
                        // the current culture's text form and back, is re-read as UTC in
                        // yyyy/MM/dd, and is written as yyyy-MM-dd. A value with day 5, month 3
                        // and year Y thus becomes "Y-03-05".
                        if (DataType == "DATETIME" && DataValue.ToUpper() != "NULL" && !String.IsNullOrEmpty(DataValue) && DataValue.Trim() != "''")
                        {
                            DataValue = DateTime.ParseExact(DataValue, "d/M/yyyy", CultureInfo.InvariantCulture).ToString();
                            DateTime parsedDateTime = DateTime.ParseExact(Convert.ToDateTime(DataValue).ToString("yyyy/MM/dd"), "yyyy/MM/dd", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
                            DateTimeOffset dto = new DateTimeOffset(parsedDateTime);

                            DataValue = dto.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        }

                        string RightBracket = dRow["RightFlag"] != null && !String.IsNullOrEmpty(dRow["RightFlag"].ToString()) ? dRow["RightFlag"].ToString().Trim() : "";
                        string TableName = dRow["TableName"] != null && !String.IsNullOrEmpty(dRow["TableName"].ToString()) ? dRow["TableName"].ToString().Trim().ToUpper() : "";
                        string RelationType = dRow["RelType"] != null && !String.IsNullOrEmpty(dRow["RelType"].ToString()) ? dRow["RelType"].ToString().Trim() : "";

                        // The relation "---" stands for no connector and becomes a single space.
                        if (RelationType == "---")
                        {
                            RelationType = " ";
                        }

                        // Empty, "''" or NULL dates become the text NULL with a blank operator.
                        // The quoted forms below then produce 'NULL', which the final Replace
                        // turns into IS NULL, giving for example "T.C   IS NULL". Every other
                        // value has its single quotes doubled so it stays inside its literal.
                        if (DataType == "DATETIME" && (DataValue.ToUpper() == "NULL" || String.IsNullOrEmpty(DataValue) || DataValue == "''"))
                        {
                            DataValue = "NULL";
                            OperateFlag = " ";
                        }
                        else
                        {
                            DataValue = DataValue.Replace("'", "''");
                        }

                        // Single-row report: the condition opens with AND, or with the EMPSERV
                        // subquery, and takes no relation word. Only this case has a separate
                        // DATETIME branch; multi-row reports handle dates through the quoted text
                        // branches.
                        if (i == 0 && iQCount == 1)
                        {
                            // Text types are quoted, and Like wraps the value as '%value%'.
                            if (DataType == "NVARCHAR" || DataType == "VARCHAR" || DataType == "CHAR" || DataType == "NCHAR")
                            {
                                if (OperateFlag == "Like")
                                {
                                    if (TableName.ToUpper().Trim() == "EMPSERV")
                                        qWhereStatement += qEmpServL + LeftBracket + "  " +
                            DecryptColumn(TableName + "." + ColumnName, TableName, dbconn.IsEncrypt)
                            + " " + OperateFlag + " '%" + DataValue + "%' " + RightBracket + " ) ";
                                    else
                                        qWhereStatement += " AND " + LeftBracket + " " + TableName + "." + ColumnName +
                                                       " " + OperateFlag + " '%" + DataValue + "%' " + RightBracket + " ";
                                }
                                else
                                {
                                    if (TableName.ToUpper().Trim() == "EMPSERV")
                                        qWhereStatement += qEmpServL + LeftBracket + " " +
                                           DecryptColumn(TableName + "." + ColumnName, TableName, dbconn.IsEncrypt) +
                                            " " + OperateFlag + " '" + DataValue + "' " + RightBracket + " ) ";
                                    else
                                        qWhereStatement += " AND " + LeftBracket + " " + TableName + "." + ColumnName +
                                                       " " + OperateFlag + " '" + DataValue + "' " + RightBracket + " ";
                                }
                            }
                            else if (DataType == "DATETIME")
                            {
                                // Single-row dates on EMPSERV compare CONVERT(DATE, column)
                                // against the yyyy-MM-dd literal; other tables pass the column
                                // through DecryptColumn.
                                if (TableName.ToUpper().Trim() == "EMPSERV")
                                    qWhereStatement += qEmpServL + LeftBracket + " CONVERT(DATE," + TableName + "." + ColumnName + ") " +
                            OperateFlag + " '" + DataValue + "' " + RightBracket + " ) ";
                                else
                                    qWhereStatement += " AND " + LeftBracket + "  " + DecryptColumn(TableName + "." + ColumnName, TableName, dbconn.IsEncrypt) +
                            " " + OperateFlag + " '" + DataValue + "' " + RightBracket + " ";
                            }
                            else
                            {
                                // Types other than text and DATETIME are inserted without quotes
                                // unless the operator is Like.
                                if (OperateFlag == "Like")
                                {
                                    if (TableName.ToUpper().Trim() == "EMPSERV")
                                        qWhereStatement += qEmpServL + LeftBracket + " " +
                        DecryptColumn(TableName + "." + ColumnName, TableName, dbconn.IsEncrypt) + " " +
                                OperateFlag + " '%" + DataValue + "%' " + RightBracket + " ) ";
                                    else
                                        qWhereStatement += " AND " + LeftBracket + " " + TableName + "." + ColumnName +
                                                       " " + OperateFlag + " '%" + DataValue + "%' " + RightBracket + " ";
                                }
                                else
                                {
                                    if (TableName.ToUpper().Trim() == "EMPSERV")
                                        qWhereStatement += qEmpServL + LeftBracket + "  " +
                            DecryptColumn(TableName + "." + ColumnName, TableName, dbconn.IsEncrypt) +
                                            " " + OperateFlag + " " + DataValue + " " + RightBracket + " ) ";
                                    else
                                        qWhereStatement += " AND " + LeftBracket + " " + TableName + "." + ColumnName +
                                                       " " + OperateFlag + " " + DataValue + " " + RightBracket + " ";
                                }
                            }
                        }
                        // First of several rows: it opens with AND or qEmpServL, as in the
                        // single-row case, and then appends this row's RelationType to join the
                        // next condition. The test i != iQCount - 1 is always true here because
                        // iQCount > 1.
                        if (i == 0 && iQCount > 1 && i != iQCount - 1)
                        {

                            if (DataType == "NVARCHAR" || DataType == "VARCHAR" || DataType == "DATETIME" || DataType == "CHAR" || DataType == "NCHAR")
                            {
                                if (OperateFlag == "Like")
                                {
                                    if (TableName.ToUpper().Trim() == "EMPSERV")
                                        qWhereStatement += qEmpServL + LeftBracket + "  " +
                            DecryptColumn(TableName + "." + ColumnName, TableName, dbconn.IsEncrypt)
                            + " " + OperateFlag + " '%" + DataValue + "%' " + RightBracket + " ) " + RelationType + " ";
                                    else
                                        qWhereStatement += " AND " + LeftBracket + " " + TableName + "." + ColumnName +
                                                       " " + OperateFlag + " '%" + DataValue + "%' " + RightBracket + " " + RelationType + " ";
                                }
                                else
                                {
                                    if (TableName.ToUpper().Trim() == "EMPSERV")
                                        qWhereStatement += qEmpServL + LeftBracket + "  " +
                            DecryptColumn(TableName + "." + ColumnName, TableName, dbconn.IsEncrypt)
                                            + " " + OperateFlag + " '" + DataValue + "' " + RightBracket + " ) " + RelationType + " ";
                                    else
                                        qWhereStatement += " AND " + LeftBracket + " " + TableName + "." + ColumnName +
                                                       " " + OperateFlag + " '" + DataValue + "' " + RightBracket + " " + RelationType + " ";
                                }
                            }
                            else
                            {
                                if (OperateFlag == "Like")
                                {
                                    if (TableName.ToUpper().Trim() == "EMPSERV")
                                        qWhereStatement += qEmpServL + LeftBracket + "  " +
                            DecryptColumn(TableName + "." + ColumnName, TableName, dbconn.IsEncrypt)
                            + " " + OperateFlag + " '%" + DataValue + "%' " + RightBracket + " ) " + RelationType + " ";
                                    else
                                        qWhereStatement += " AND " + LeftBracket + " " + TableName + "." + ColumnName +
                                                       " " + OperateFlag + " '%" + DataValue + "%' " + RightBracket + " " + RelationType + " "; ;
                                }
                                else
                                {
                                    if (TableName.ToUpper().Trim() == "EMPSERV")
                                        qWhereStatement += qEmpServL + LeftBracket + "  " +
                            DecryptColumn(TableName + "." + ColumnName, TableName, dbconn.IsEncrypt)
                                            + " " + OperateFlag + " " + DataValue + " " + RightBracket + " ) " + RelationType + " ";
                                    else
                                        qWhereStatement += " AND " + LeftBracket + " " + TableName + "." + ColumnName +
                                                       " " + OperateFlag + " " + DataValue + " " + RightBracket + " " + RelationType + " ";
                                }
                            }
                        }
                        // Middle rows get no leading AND because the previous row's RelationType
                        // already joins them; EMPSERV rows use qEmpServN.
                        if (i != 0 && i != iQCount - 1)
                        {
                            if (DataType == "NVARCHAR" || DataType == "VARCHAR" || DataType == "DATETIME" || DataType == "CHAR" || DataType == "NCHAR")
                            {
                                if (OperateFlag == "Like")
                                {
                                    if (TableName.ToUpper().Trim() == "EMPSERV")
                                        qWhereStatement += qEmpServN + LeftBracket + "  " +
                            DecryptColumn(TableName + "." + ColumnName, TableName, dbconn.IsEncrypt) + " "
                                            + OperateFlag + " '%" + DataValue + "%' " + RightBracket + " ) " + RelationType + " ";
                                    else
                                        qWhereStatement += " " + LeftBracket + " " + TableName + "." + ColumnName +
                                                       " " + OperateFlag + " '%" + DataValue + "%' " + RightBracket + " " + RelationType + " ";
                                }
                                else
                                {
                                    if (TableName.ToUpper().Trim() == "EMPSERV")
                                        qWhereStatement += qEmpServN + LeftBracket + "  " +
                            DecryptColumn(TableName + "." + ColumnName, TableName, dbconn.IsEncrypt)
                                            + " " + OperateFlag + " '" + DataValue + "' " + RightBracket + " ) " + RelationType + " ";
                                    else
                                        qWhereStatement += " " + LeftBracket + " " + TableName + "." + ColumnName +
                                                       " " + OperateFlag + " '" + DataValue + "' " + RightBracket + " " + RelationType + " ";
                                }
                            }
                            else
                            {
                                if (OperateFlag == "Like")
                                {
                                    if (TableName.ToUpper().Trim() == "EMPSERV")
                                        qWhereStatement += qEmpServN + LeftBracket + "  " +
                            DecryptColumn(TableName + "." + ColumnName, TableName, dbconn.IsEncrypt)
                            + " " + OperateFlag + " '%" + DataValue + "%' " + RightBracket + " ) " + RelationType + " ";
                                    else
                                        qWhereStatement += " " + LeftBracket + " " + TableName + "." + ColumnName +
                                                       " " + OperateFlag + " '%" + DataValue + "%' " + RightBracket + " " + RelationType + " ";
                                }
                                else
                                {
                                    if (TableName.ToUpper().Trim() == "EMPSERV")
                                        qWhereStatement += qEmpServN + LeftBracket + "  " +
                            DecryptColumn(TableName + "." + ColumnName, TableName, dbconn.IsEncrypt)
                                            + " " + OperateFlag + " '" + DataValue + "' " + RightBracket + " ) " + RelationType + " ";
                                    else
                                        qWhereStatement += " " + LeftBracket + " " + TableName + "." + ColumnName +
                                                       " " + OperateFlag + " " + DataValue + " " + RightBracket + " " + RelationType + " ";
                                }
                            }
                        }
                        // Last row of several: non-EMPSERV conditions drop RelationType, but
                        // EMPSERV conditions still append it, and the block after this removes
                        // that trailing word.
                        if (i != 0 && i == iQCount - 1)
                        {
                            if (DataType == "NVARCHAR" || DataType == "VARCHAR" || DataType == "DATETIME" || DataType == "CHAR" || DataType == "NCHAR")
                            {
                                if (OperateFlag == "Like")
                                {
                                    if (TableName.ToUpper().Trim() == "EMPSERV")
                                        qWhereStatement += qEmpServN + LeftBracket + "  " +
                            DecryptColumn(TableName + "." + ColumnName, TableName, dbconn.IsEncrypt)
                                            + " " + OperateFlag + " '%" + DataValue + "%' " + RightBracket + " ) " + RelationType + " ";
                                    else
                                        qWhereStatement += " " + LeftBracket + " " + TableName + "." + ColumnName +
                                                       " " + OperateFlag + " '%" + DataValue + "%' " + RightBracket + " ";
                                }
                                else
                                {
                                    if (TableName.ToUpper().Trim() == "EMPSERV")
                                        qWhereStatement += qEmpServN + LeftBracket + "  " +
                            DecryptColumn(TableName + "." + ColumnName, TableName, dbconn.IsEncrypt)
                                            + " " + OperateFlag + " '" + DataValue + "' " + RightBracket + " ) " + RelationType + " ";
                                    else
                                        qWhereStatement += " " + LeftBracket + " " + TableName + "." + ColumnName +
                                                       " " + OperateFlag + " '" + DataValue + "' " + RightBracket + " ";
                                }
                            }
                            else
                            {
                                if (OperateFlag == "Like")
                                {
                                    if (TableName.ToUpper().Trim() == "EMPSERV")
                                        qWhereStatement += qEmpServN + LeftBracket + "  " +
                            DecryptColumn(TableName + "." + ColumnName, TableName, dbconn.IsEncrypt)
                            + " " + OperateFlag + " '%" + DataValue + "%' " + RightBracket + " ) " + RelationType + " ";
                                    else
                                        qWhereStatement += " " + LeftBracket + " " + TableName + "." + ColumnName +
                                                       " " + OperateFlag + " '%" + DataValue + "%' " + RightBracket + " ";
                                }
                                else
                                {
                                    if (TableName.ToUpper().Trim() == "EMPSERV")
                                        qWhereStatement += qEmpServN + LeftBracket + "  " +
                            DecryptColumn(TableName + "." + ColumnName, TableName, dbconn.IsEncrypt)
                                            + " " + OperateFlag + " " + DataValue + " " + RightBracket + " ) " + RelationType + " ";
                                    else
                                        qWhereStatement += " " + LeftBracket + " " + TableName + "." + ColumnName +
                                                       " " + OperateFlag + " " + DataValue + " " + RightBracket + " ";
                                }
                            }
                        }

                        // If the last five characters contain AND or OR, the last four are cut.
                        // With "AND" the fragment ends " ) AND ", and cutting "AND " leaves " ) ".
                        // With "OR" it ends " ) OR ", and cutting " OR " leaves " )".
                        if (iQCount > 1 && i == iQCount - 1 && TableName.ToUpper().Trim() == "EMPSERV")
                        {
                            if (qWhereStatement.Substring(qWhereStatement.Length - 5).Contains("AND") || qWhereStatement.Substring(qWhereStatement.Length - 5).Contains("OR"))
                            {
                                qWhereStatement = qWhereStatement.Substring(0, qWhereStatement.Length - 4);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw new Exception("Invalid Query.");

            }
            // Applied after the loop and outside the try, turning each quoted 'NULL' made for
            // empty dates into IS NULL.
            qWhereStatement = qWhereStatement.Replace("'NULL'", "IS NULL");


            // Wraps everything after the leading AND in parentheses so the mix of AND and OR
            // inside stays grouped. For example, " AND  A.B = 'x' " becomes " AND( A.B = 'x' )".
            // Both first-row branches start the fragment with " AND " (five characters), which
            // this slicing relies on.
            return (qWhereStatement.Substring(0, 4) + "(" + qWhereStatement.Substring(5, qWhereStatement.Length - 5) + ")");
        }

        /// <summary>
        /// Returns the qualified column unchanged unless its text contains NEW_SALARY,
        /// INCREMENT_SALARY or OLD_SALARY. Those columns are handed to Query.Decrypt together with
        /// the connection's encryption setting. The test is a substring match on the whole
        /// Table.Column text.
        /// </summary>
        public string DecryptColumn(string Column, string Table, string Isencrypt)
        {


            if (Column.Contains("NEW_SALARY") || Column.Contains("INCREMENT_SALARY") || Column.Contains("OLD_SALARY"))
                return Query.Decrypt(Column, Isencrypt);

            return Column;

        }

        /// <summary>
        /// Reads one ePayroll setting by exact PARAM text, with quotes doubled and null treated as
        /// empty, and returns the trimmed VALUE of the first row. A failed read closes the
        /// connection and returns an empty string, as a missing row does, so callers cannot tell a
        /// missing setting from an empty one. Being static, it needs no token instance.
        /// </summary>
        public static string GetSetupParam(string paramName, ref DbConnect dbConn)
        {
            string qStr = string.Empty;

            qStr = "SELECT PARAM, [VALUE], MEMO, DESCR, SUB_CATEGORY FROM E_SETUP0 WHERE CATEGORY='ePayroll' AND PARAM='" + (paramName ?? "").Replace("'", "''") + "' ";
            DataTable SetupParams = new DataTable();

            if (!dbConn.OpenTable(qStr, ref SetupParams))
            {
                dbConn.CloseConnection();
                return string.Empty;
            }

            if (SetupParams != null && SetupParams.Rows.Count > 0)
                return SetupParams.Rows[0]["VALUE"].ToString().Trim();
            else
                return string.Empty;

        }
    }
}
