using System.Web;

namespace Lorrerex.eSolution.ePayroll
{
    public partial class EPayrollSession
    {
        /// <summary>
        /// true when the user may approve every employee change (the EPayrollToken's setting);
        /// false when the session holds no EPayrollToken.
        /// </summary>
        public static bool IsEmsApprovalAdmin
        {
            get
            {
                EPayrollToken token = HttpContext.Current.Session["EPayrollToken"] as EPayrollToken;
                return token != null && token.EmsApprovalAdmin;
            }
        }

        /// <summary>
        /// Where approval mails go ("send_to_personal" for the personal e-mail; the EPayrollToken's
        /// setting); "" when the session holds no EPayrollToken.
        /// </summary>
        public static string EmsApprovalEmail
        {
            get
            {
                EPayrollToken token = HttpContext.Current.Session["EPayrollToken"] as EPayrollToken;
                return token != null ? token.EmsApprovalEmail ?? string.Empty : string.Empty;
            }
        }

        /// <summary>
        /// "1" when employee banks take the additional bank clearing codes (the EPayrollToken's
        /// setting); "" when the session holds no EPayrollToken.
        /// </summary>
        public static string Additional_BankClearCode
        {
            get
            {
                EPayrollToken token = HttpContext.Current.Session["EPayrollToken"] as EPayrollToken;
                return token != null ? token.Additional_BankClearCode ?? string.Empty : string.Empty;
            }
        }
    }
}
