using System.Web;

namespace Lorrerex.DataUtil
{
    /// <summary>
    /// Where the web application runs: its virtual path ("/ePayroll") and its name ("ePayroll").
    /// Outside a web application both are "".
    /// </summary>
    public static class PathUtil
    {
        public static string GetPayrollPath()
        {
            string path = HttpRuntime.AppDomainAppVirtualPath;
            if (string.IsNullOrEmpty(path) || path == "/") return string.Empty;
            return path.TrimEnd('/');
        }

        // No claim module stands beside this program; the caller then takes its own default path.
        public static string GetClaimPath()
        {
            return string.Empty;
        }

        public static string GetSolutionName()
        {
            return GetPayrollPath().Trim('/');
        }
    }
}
