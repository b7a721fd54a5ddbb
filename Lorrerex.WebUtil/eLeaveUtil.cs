using System.Reflection;
using System.Web;

namespace Lorrerex.WebUtil
{
    /// <summary>
    /// The eLeave module's helpers that the misc setup page calls.
    /// </summary>
    public static class eLeaveUtil
    {
        /// <summary>
        /// The value of the signed-in user's LoginToken member of that name ("SMTPAuth", ...); blank where the
        /// token has no such member or there is no token.
        /// </summary>
        public static string GetTokenValue(string sName)
        {
            LoginToken token = HttpContext.Current.Session["LoginToken"] as LoginToken;
            PropertyInfo property = token == null ? null : typeof(LoginToken).GetProperty(sName);
            object value = property == null ? null : property.GetValue(token, null);
            return value == null ? string.Empty : value.ToString();
        }
    }
}
