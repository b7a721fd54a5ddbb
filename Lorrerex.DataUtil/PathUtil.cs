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

        public static string GetSolutionName()
        {
            return GetPayrollPath().Trim('/');
        }
    }
}
