using System.Web;

namespace Lorrerex.WebUtil
{
    /// <summary>
    /// The pages' view of the session's LoginToken: each property reads and writes that member of
    /// Session["LoginToken"] (without a signed-in user there is none, and reading throws).
    /// </summary>
    public static class LoginSession
    {
        public static LoginToken LoginToken
        {
            get { return HttpContext.Current.Session["LoginToken"] as LoginToken; }
            set { HttpContext.Current.Session["LoginToken"] = value; }
        }

        public static PayrollEntity PayrollEntity
        {
            get { return LoginToken.PayrollEntity; }
            set { LoginToken.PayrollEntity = value; }
        }

        public static bool IsMasterUser
        {
            get { return LoginToken.IsMasterUser; }
            set { LoginToken.IsMasterUser = value; }
        }

        public static bool IsCustomLoginSucceeded
        {
            get { return LoginToken.IsCustomLoginSucceeded; }
            set { LoginToken.IsCustomLoginSucceeded = value; }
        }

        public static string Period
        {
            get { return LoginToken.Period; }
            set { LoginToken.Period = value; }
        }

        public static string Year
        {
            get { return LoginToken.Year; }
            set { LoginToken.Year = value; }
        }

        public static string Cycle
        {
            get { return LoginToken.Cycle; }
            set { LoginToken.Cycle = value; }
        }

        public static string Company
        {
            get { return LoginToken.Company; }
            set { LoginToken.Company = value; }
        }

        public static string Month
        {
            get { return LoginToken.Month; }
            set { LoginToken.Month = value; }
        }

        public static string EmpNo
        {
            get { return LoginToken.EmpNo; }
            set { LoginToken.EmpNo = value; }
        }

        public static string RijndaelPwdEncrypt
        {
            get { return LoginToken.RijndaelPwdEncrypt; }
            set { LoginToken.RijndaelPwdEncrypt = value; }
        }

        public static string DeptMapField
        {
            get { return LoginToken.DeptMapField; }
            set { LoginToken.DeptMapField = value; }
        }

        public static string EAppraisalAccess
        {
            get { return LoginToken.EAppraisalAccess; }
            set { LoginToken.EAppraisalAccess = value; }
        }

        public static string EmpHiredDate
        {
            get { return LoginToken.EmpHiredDate; }
            set { LoginToken.EmpHiredDate = value; }
        }

        public static string RuneLeave
        {
            get { return LoginToken.RuneLeave; }
            set { LoginToken.RuneLeave = value; }
        }

        public static string SMTPServer
        {
            get { return LoginToken.SMTPServer; }
            set { LoginToken.SMTPServer = value; }
        }

        public static string Domain
        {
            get { return LoginToken.Domain; }
            set { LoginToken.Domain = value; }
        }

        public static string NeedChangePwd
        {
            get { return LoginToken.NeedChangePwd; }
            set { LoginToken.NeedChangePwd = value; }
        }

        public static string Page
        {
            get { return LoginToken.Page; }
            set { LoginToken.Page = value; }
        }

        public static string EApplication
        {
            get { return LoginToken.EApplication; }
            set { LoginToken.EApplication = value; }
        }

        public static string Module
        {
            get { return LoginToken.Module; }
            set { LoginToken.Module = value; }
        }

        public static string GoTo
        {
            get { return LoginToken.GoTo; }
            set { LoginToken.GoTo = value; }
        }

        public static string Enterprise
        {
            get { return LoginToken.Enterprise; }
            set { LoginToken.Enterprise = value; }
        }

        public static string ELeaveAccess
        {
            get { return LoginToken.ELeaveAccess; }
            set { LoginToken.ELeaveAccess = value; }
        }

        public static string TopMenu
        {
            get { return LoginToken.TopMenu; }
            set { LoginToken.TopMenu = value; }
        }

        public static string SMTPAuth
        {
            get { return LoginToken.SMTPAuth; }
            set { LoginToken.SMTPAuth = value; }
        }

        public static string RuneRecruit
        {
            get { return LoginToken.RuneRecruit; }
            set { LoginToken.RuneRecruit = value; }
        }

        public static string RuneClaim
        {
            get { return LoginToken.RuneClaim; }
            set { LoginToken.RuneClaim = value; }
        }

        public static string LeftAutoHideSec
        {
            get { return LoginToken.LeftAutoHideSec; }
            set { LoginToken.LeftAutoHideSec = value; }
        }

        public static string IndexPage
        {
            get { return LoginToken.IndexPage; }
            set { LoginToken.IndexPage = value; }
        }

        public static string HighlightMenu
        {
            get { return LoginToken.HighlightMenu; }
            set { LoginToken.HighlightMenu = value; }
        }

        public static string ETrainingAccess
        {
            get { return LoginToken.ETrainingAccess; }
            set { LoginToken.ETrainingAccess = value; }
        }

        public static string ERecruitAccess
        {
            get { return LoginToken.ERecruitAccess; }
            set { LoginToken.ERecruitAccess = value; }
        }

        public static string EBookingAccess
        {
            get { return LoginToken.EBookingAccess; }
            set { LoginToken.EBookingAccess = value; }
        }

        public static string ADChangePwd
        {
            get { return LoginToken.ADChangePwd; }
            set { LoginToken.ADChangePwd = value; }
        }
    }
}
