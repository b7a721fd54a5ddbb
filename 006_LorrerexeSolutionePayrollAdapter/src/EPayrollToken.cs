/*
 * Holds a user's payroll session settings and working state as settable properties on top of
 * BaseToken. It also has one static helper that reads a single ePayroll setup value from the
 * database. The properties carry no validation or defaults of their own, so until assigned,
 * strings and DataTables read null, bools false and ints 0. Many on/off settings are typed as
 * string rather than bool, so what they mean depends on the text stored in them. GetSetupParam
 * needs no token instance, only a DbConnect passed in by the caller.
 */
using System.Data;
using Lorrerex.DbUtil;


namespace Lorrerex.eSolution.ePayroll
{
    public partial class EPayrollToken : Lorrerex.Solution.Shared.Tokens.BaseToken
    {
        /// <summary>
        /// User and company identifiers are plain auto-properties, so an unassigned one reads as
        /// null rather than an empty string.
        /// </summary>
        public string SUserId { get; set; }
        /// <summary>
        /// This is a bool, unlike the string-typed IsDisableUpdateSalary beside it, so it reads
        /// false until assigned while the string reads null.
        /// </summary>
        public bool IsLockBasicSalary { get; set; }
        public string IsDisableUpdateSalary { get; set; }
        public string SCompanyCode { get; set; }

        public string SCompanyDesc { get; set; }

        public string IsOneEntityDB { get; set; }

        public string Empno { get; set; }

       

        public string SGroupDesc { get; set; }

        public string SGroupId { get; set; }

        public string IsAutoPromRpt { get; set; }

        public string SIsQuery { get; set; }

        public string SIsResUser { get; set; }

        public string SIsShowAgain { get; set; }

        public string IsUserLogin { get; set; }

        public string SIsWageHIde { get; set; }

        public string SProfileID { get; set; }

        /// <summary>
        /// QueryCode through XQuery are independent holders that nothing here combines or checks,
        /// and QueryID reads 0 until set.
        /// </summary>
        public string QueryCode { get; set; }

        public string QueryParamEMP { get; set; }

        public string QueryParamTRX { get; set; }

        public string QueryParamSRV { get; set; }

        public int QueryID { get; set; }

        public string QueryDescr { get; set; }

        public string QuerQueryParamSRVyParamEMP { get; set; }

        public string QueryParam { get; set; }

        public string WQUERY { get; set; }

        public string UQUERY { get; set; }

        public string XQuery { get; set; }

        public string Country { get; set; }

        public string CountryCode { get; set; }

        public string IsAuditTrail { get; set; }

        public string ShowAutoPromtBy { get; set; }

        public string SEmpCompanyCode { get; set; }

        public string SCompanyProfileCode { get; set; }

        public string ProfileEmpNo { get; set; }

        public string Payroll_Custom_TORMENEX { get; set; }

        public string ShowAllCompany { get; set; }

        public string ShowDropdownList { get; set; }

        public string sPrinterName { get; set; }
        public string SCusParamGroup { get; set; }
        public string sGLCatMap { get; set; }
        
        public string sMultiCurrency { get; set; }
        public string sMultiCurrencyFollowLocalAmt { get; set; }
        public string sGLPayroll { get; set; }

        public string BackupCompression { get; set; }
        public string sImportSet { get; set; }
        public string Payhist_dyn_col { get; set; }

        public string sPayslipExpire { get; set; }
        public string sChangeCategryDisabled { get; set; }
        public string sChangedDepCostAutoDisabled { get; set; }
        public string sCareerPayGroupEnabled { get; set; }


        public string sProjectYear { get; set; }

        public string sImport_2 { get; set; }
        public string Import_style_ver_ii_enable { get; set; }

        public string galnotix_gl_int { get; set; }


        public string EnableRateFreqBasic { get; set; }

        public string max_upload_size { get; set; }


        public string IsSmartSearch { get; set; }


        public string MailSender { get; set; }

        public string IsCasualSystem { get; set; }

        public string Iras_negative_amend { get; set; }
        public string NoDecimal { get; set; }

        public string show_payroll_ocu { get; set; }

        public string IsEmailPayslip { get; set; }

        public string Payroll_Custom_Solrevel { get; set; }

        public string Customize_company { get; set; }

        public string PayrollReport_Landscape2 { get; set; }

        public string CostCentreReport_New { get; set; }


        public string Additional_BankClearCode { get; set; }


        public string PayrollReport_SingleColumn { get; set; }


        public string GLID { get; set; }


        public string ShowFileBackUpRestore { get; set; }

        public string Skip_CpfRef_Validation { get; set; }


        public string FontSize { get; set; }


        public string E_IRAS { get; set; }

        public string Weekly_Payroll_Custom { get; set; }


        public string EMS_ONLY { get; set; }


        public string SAAS_HEADCOUNT { get; set; }

        
        public string IS_NO_AUTO_UPPERCASE { get; set; }


        public string SKIP_TRIAL_RUN_VALIDATE { get; set; }

        public string IS_MCO_VERSION { get; set; }

        public string IsLargeEmpCount { get; set; }
        public string DoNotAutoFillFullName { get; set; }
        public string DoNotAutoFillConfirmationOnDate { get; set; }

        public string MultiLevelAccess { get; set; }

        public string Tpayslip { get; set; }

        /// <summary>
        /// EncryptEPayslip is a bool and reads false until set, while the neighbouring SMTP
        /// settings are all strings.
        /// </summary>
        public bool EncryptEPayslip { get; set; }

        public string SMTPAuth { get; set; }

        public string SMTPAuthID { get; set; }

        public string SMTPAuthName { get; set; }

        public string SMTPAuthPwd { get; set; }

        /// <summary>
        /// The port is held as text, so any numeric use needs a parse by whoever reads it, and an
        /// unset value is null rather than a default port.
        /// </summary>
        public string SMTPPort { get; set; }


        public string SMTPSSL { get; set; }


        public string svr_bank_export { get; set; }
        public string FTP_Upload { get; set; }
        public string Custom_Bank_FileName { get; set; }
        public string SFTP_Upload { get; set; }
        public string GARVILIO_Bank_Encrypt { get; set; }
        public string Sql_Limit_Access { get; set; }

        public string Solrevel_Commission_Code { get; set; }
        public string Npl_hourlyRate_follow_workcode { get; set; }

        public string IsEncrypt{get; set; }

        public string SqlServerName { get; set; }
        /// <summary>
        /// DataTable properties such as this one start as null. A reader gets back the same table
        /// object that was last assigned, not a copy.
        /// </summary>
        public DataTable DtUserAccess
        {
            set;
            get;
        }
        public DataTable EmployeeFilter
        {
            get;
            set;
        }
        #pragma warning disable CS0108 // Member hides inherited member; missing new keyword
        public int iHeadCount { get; set; }
        #pragma warning restore CS0108 // Member hides inherited member; missing new keyword
        /// <summary>
        /// Both counters are ints and read 0 until assigned, so a real 0 cannot be told apart from
        /// a value never set.
        /// </summary>
        public int iHeadCountNotify { get; set; }


        public int iHeadCountSubscribed { get; set; }

        /// <summary>
        /// Typed as object, so callers must cast it back to the type they stored, and a wrong cast
        /// fails at that point, not here.
        /// </summary>
        public object Run_Obj
        {
            get;
            set;
        }

        public string SelectedEmpNo
        {
            get;
            set;
        }
        public DataTable dtEmployees
        {
            get;
            set;
        }
        public DataTable dtEmployeeTrials
        {
            get;
            set;
        }
        public string SelectedEmpName
        {
            get;
            set;
        }
        public DataTable ReportPaging
        {
            set;
            get;
        }
        public string IsEAddres
        {
            set;
            get;
        }
        /// <summary>
        /// A new token starts at page index 0.
        /// </summary>
        public int ReportPageIndex
        {
            set;
            get;
        }
        public DataTable Menu
        {
            set;
            get;
        }
        public DataTable dtEmpUserControl
        {
            set;
            get;
        }
        /// <summary>
        /// These five admin switches are bools, so a new token has all of them false until each is
        /// set.
        /// </summary>
        public bool LeaveAdmin
        {
            set;
            get;
        }
        public bool ClaimAdmin
        {
            set;
            get;
        }
        public bool HRAdmin
        {
            set;
            get;
        }
        public bool TimesheetAdmin
        {
            set;
            get;
        }
        public bool AllocationAdmin
        {
            set;
            get;
        }
        public DataTable LeftMenu
        {
            set;
            get;
        }
        public string NeedChangePwd
        {
            get;
            set;
        }
        public string IsCurrencyPO
        {
            get;
            set;
        }
     
        public string CreateDatabase
        {
            get;
            set;
        }
        public bool ShowCPFEntity
        {
            set;
            get;
        }
        public string disComSelect
        {
            set;
            get;
        }
        public bool IsDirectPrint
        {
            set;
            get;
        }
        public bool SkipHeadCountChecking
        {
            set;
            get;
        }
        public bool IsNewCasual
        {
            get;
            set;
        }
        public string EmployeeDisplaySequence
        {
            get;
            set;
        }
        public string HeadCountByNewIC
        {
            set;
            get;
        }
        public bool TimeSolution
        {
            get;
            set;
        } 
        public string SaasTransferDB
        {
            get;
            set;
        }
        public bool IsEnabledEntryInModifyPayWithHideWage
        {
            get;
            set;
        }
        public bool IsEnabledAPISubmission
        {
            get;
            set;
        }
        public bool IsTranferEmployeeFollowUserQuery
        {
            get;
            set;
        }
        public string EmailIras
        {
            get;
            set;
        }
        public bool LeaveModule
        {
            set;
            get;
        }
        public bool ClaimModule
        {
            set;
            get;
        }
        public bool IsRound5Cent
        {
            set;
            get;
        }
        public string Payslip_Leave
        {
            set;
            get;
        }
        public string bankFile_FormatType
        {
            set;
            get;
        }
        public string CasualImportByAccessRight
        {
            set;
            get;
        }
        public string FindAddressByPostalCode
        {
            set;
            get;
        }
        public string G3_nonencrypt
        {
            set;
            get;
        }
        public string manual_input_payperiod
        {
            set;
            get;
        }
        public string CompanyRegistrationNumber
        {
            set;
            get;
        }
        public string audit_exp_excel
        {
            set;
            get;
        }
        public string SkipNricAlphabet
        {
            set;
            get;
        }
        public string ImportBreakdownByCycle
        {
            set;
            get;
        }
        public string ShowTimer
        {
            set;
            get;
        }
        public string Payslip_ShowBankName
        {
            set;
            get;
        }
        public string MYImportTableList
        {
            set;
            get;
        }
        public string sDislogpos
        {
            set;
            get;
        }
        public string sCXLReport
        {
            set;
            get;
        }
        public string DisplayDropdownBy
        {
            set;
            get;
        }

        public string EmsApproval
        {
            set;
            get;
        }
        public string EmsApprovalEmail
        {
            set;
            get;
        }
        public bool EmsApprovalAdmin
        {
            set;
            get;
        }

        /// <summary>
        /// Reads false on a new token until assigned.
        /// </summary>
        public bool MaskNricByUserId { get; set; }

        /// <summary>
        /// Looks up one setting by name under CATEGORY 'ePayroll' in E_SETUP0 and returns its VALUE
        /// trimmed. It returns an empty string when the query fails or finds no row, so callers
        /// cannot tell a missing setting from a failed query or a stored blank. The connection is
        /// passed by ref and used as given.
        /// </summary>
        public static string GetSetupParam(string paramName, ref Lorrerex.DbUtil.DbConnect dbConn)
        {
            string strSQL = string.Empty;
            // The name is put into the SQL text with each single quote doubled, and null becomes
            // an empty name; for example O'Brien becomes PARAM='O''Brien'. Only VALUE is read
            // back, although four other columns are selected.
            strSQL = "SELECT PARAM, [VALUE], MEMO, DESCR, SUB_CATEGORY FROM E_SETUP0 WHERE CATEGORY='ePayroll' AND PARAM='" + (paramName ?? string.Empty).Replace("'", "''") + "' ";
            // OpenTable receives this table by ref, so it can fill or replace it.
            System.Data.DataTable dt = new System.Data.DataTable();
            // Only this failure path closes the connection before returning.
            if (!dbConn.OpenTable(strSQL, ref dt))
            {
                dbConn.CloseConnection();
                return string.Empty;
            }
            else if (dt != null && dt.Rows.Count > 0)
                return dt.Rows[0]["VALUE"].ToString().Trim();
            else
                return string.Empty;
        }
    }
}
