using System;
using System.Data;

namespace Lorrerex.WebUtil
{
    /// <summary>
    /// The signed-in user of the ePayroll web application (Session["LoginToken"]): the company
    /// database and pay period worked on, the user's profile (PayrollEntity), the modules the user
    /// may reach and the sign-in details. LoginSession reads it for the pages.
    /// </summary>
    [Serializable]
    public partial class LoginToken
    {
        public LoginToken()
        {
            PayrollEntity = new PayrollEntity();
        }

        public PayrollEntity PayrollEntity { get; set; }

        // who and where
        public string EmpNo { get; set; } = string.Empty;
        public string EmpName { get; set; } = string.Empty;
        public string EmpHiredDate { get; set; } = string.Empty;
        public string Company { get; set; } = string.Empty;
        public string LogCompany { get; set; } = string.Empty;
        public string OCompany { get; set; } = string.Empty;
        public string CrossDatabase { get; set; } = string.Empty;
        public string ProfileID { get; set; } = string.Empty;
        public string LogDateTime { get; set; } = string.Empty;
        public string Domain { get; set; } = string.Empty;

        // the pay period worked on
        public string Year { get; set; } = string.Empty;
        public string Month { get; set; } = string.Empty;
        public string Period { get; set; } = string.Empty;
        public string Cycle { get; set; } = string.Empty;

        // sign-in and password
        public string P { get; set; } = string.Empty;
        public string PayrollLogin { get; set; } = string.Empty;
        public string NeedChangePwd { get; set; } = string.Empty;
        public string ADChangePwd { get; set; } = string.Empty;
        public string RijndaelPwdEncrypt { get; set; } = string.Empty;
        // the date of the last password change, and the password-change page's notice and prompt
        public string LastChangePwd { get; set; } = string.Empty;
        public string ChgPwdMsg { get; set; } = string.Empty;
        public string ChgPwdPrompt { get; set; } = string.Empty;
        public bool IsMasterUser { get; set; }
        public bool IsCustomLoginSucceeded { get; set; }

        // navigation of the Solution portal
        public string Module { get; set; } = string.Empty;
        public string Page { get; set; } = string.Empty;
        public string GoTo { get; set; } = string.Empty;
        public string IndexPage { get; set; } = string.Empty;
        public string IndirectView { get; set; } = string.Empty;
        public string Style { get; set; } = string.Empty;
        public string TopMenu { get; set; } = string.Empty;
        public string HighlightMenu { get; set; } = string.Empty;
        public string LeftAutoHideSec { get; set; } = string.Empty;
        public string Enterprise { get; set; } = string.Empty;
        public string DeptMapField { get; set; } = string.Empty;

        // the other modules and the user's access in them
        public string EApplication { get; set; } = string.Empty;
        // the module a cross-module visit came from (its database stands in Session["CrossDbToken"])
        public string CrossEApplication { get; set; } = string.Empty;
        public string RuneLeave { get; set; } = string.Empty;
        public string RuneClaim { get; set; } = string.Empty;
        public string RuneRecruit { get; set; } = string.Empty;
        public string ELeaveAccess { get; set; } = string.Empty;
        public string ERecruitAccess { get; set; } = string.Empty;
        public string EAppraisalAccess { get; set; } = string.Empty;
        public string ETrainingAccess { get; set; } = string.Empty;
        public string EBookingAccess { get; set; } = string.Empty;
        public string EHRAccess { get; set; } = string.Empty;
        public string EJobAccess { get; set; } = string.Empty;
        public string ECrewAccess { get; set; } = string.Empty;
        public string EAttendanceAccess { get; set; } = string.Empty;
        // "1": the user is an administrator of the modules (the misc setup page); UserAdmSetup "1" lets him set
        // the user administrators
        public string IsUserAdmin { get; set; } = string.Empty;
        public string UserAdmSetup { get; set; } = string.Empty;
        // the names the other modules run under (blank: the module is not run)
        public string RuneTraining { get; set; } = string.Empty;
        public string RuneTimeClock { get; set; } = string.Empty;
        public string RuneAppraisal { get; set; } = string.Empty;
        public string RuneHR { get; set; } = string.Empty;
        public string RuneEmployee { get; set; } = string.Empty;
        public string RuneCasualLabor { get; set; } = string.Empty;
        public string RuneDutyRoster { get; set; } = string.Empty;
        public string RuneJob { get; set; } = string.Empty;
        public string RunePaySlip { get; set; } = string.Empty;
        public string RuneIras { get; set; } = string.Empty;
        public string RuneSharing { get; set; } = string.Empty;
        public string RuneTicket { get; set; } = string.Empty;
        public string IsProfileAdmin { get; set; } = string.Empty;
        public string IsProfileAdminOfeClaim { get; set; } = string.Empty;
        public string IsProfileAdminOfClaim { get; set; } = string.Empty;
        public string IsProfileAdminOfeHR { get; set; } = string.Empty;
        public string IsProfileAdminOfHris { get; set; } = string.Empty;
        public string IsProfileAdminOfRecruit { get; set; } = string.Empty;
        public string IsProfileAdminOfTimeSheet { get; set; } = string.Empty;
        public string IsProfileAdminOfJobSheet { get; set; } = string.Empty;
        public string IsProfileAdminOfeTransfer { get; set; } = string.Empty;
        public string IsProfileAdminOfAllocation { get; set; } = string.Empty;

        // mail
        // the mail server the pages send through: the SMTPServer setting of the web application
        public string SMTPServer { get; set; } = System.Configuration.ConfigurationManager.AppSettings["SMTPServer"] ?? string.Empty;
        public string SMTPAuth { get; set; } = string.Empty;
        public string SMTPAuthID { get; set; } = string.Empty;
        public string SMTPAuthName { get; set; } = string.Empty;
        public string SMTPAuthPwd { get; set; } = string.Empty;
        public string SMTPPort { get; set; } = string.Empty;
        public string SMTPSSL { get; set; } = string.Empty;
    }

    /// <summary>
    /// The user's ePayroll profile (USER_PROFILE, its group and access profile): employee filters
    /// (access, wage and ad-hoc queries), the menu rights table and the profile's switches.
    /// </summary>
    [Serializable]
    public class PayrollEntity
    {
        public string UserId { get; set; } = string.Empty;
        public string UserPwd { get; set; } = string.Empty;
        public string EmpNo { get; set; } = string.Empty;
        public string ProfileEmpNo { get; set; } = string.Empty;
        public string ProfileId { get; set; } = string.Empty;
        public string GroupId { get; set; } = string.Empty;
        public string GroupDesc { get; set; } = string.Empty;
        public string Company { get; set; } = string.Empty;
        public string EmpCompanyCode { get; set; } = string.Empty;
        public string CompanyProfileCode { get; set; } = string.Empty;
        public string Country { get; set; } = string.Empty;
        public string CountryCode { get; set; } = string.Empty;
        public string ModuleAdmin { get; set; } = string.Empty;
        public string AccessQuery { get; set; } = string.Empty;
        public string WageQuery { get; set; } = string.Empty;
        public string UQuery { get; set; } = string.Empty;
        public string WQuery { get; set; } = string.Empty;
        public string XQuery { get; set; } = string.Empty;
        public string IsUserLogin { get; set; } = string.Empty;
        public string IsProfileUser { get; set; } = string.Empty;
        public bool IsLockBasicSalary { get; set; }
        public string IsDisableUpdateSalary { get; set; } = string.Empty;
        public string IsAutoPromRpt { get; set; } = string.Empty;
        public string IsLock { get; set; } = string.Empty;
        public string IsShowAgain { get; set; } = string.Empty;
        public string IsAuditTrail { get; set; } = string.Empty;
        public string ShowAutoPromptBy { get; set; } = string.Empty;
        public string IsEAddress { get; set; } = string.Empty;
        public string PayRollCustomTORMENEX { get; set; } = string.Empty;
        public string ShowDropdownList { get; set; } = string.Empty;
        public string CustParamGroup { get; set; } = string.Empty;
        public string PrinterName { get; set; } = string.Empty;
        public string Multicur { get; set; } = string.Empty;
        public string GLPayroll { get; set; } = string.Empty;
        public string GLCatMap { get; set; } = string.Empty;
        public DataTable dtUserAccess { get; set; }
        public DataTable dtEmployeeFilter { get; set; }
    }
}
