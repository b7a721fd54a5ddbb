using System.Web;

namespace Lorrerex.eSolution.ePayroll.Core
{
    /// <summary>
    /// Gives the signed-in user's EPayrollToken kept in the session.
    /// </summary>
    public static class SessionManager
    {
        public static EPayrollToken getEPayrollToken()
        {
            return HttpContext.Current.Session["EPayrollToken"] as EPayrollToken;
        }
    }
}
