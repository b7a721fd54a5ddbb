using System;
using System.Configuration;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.Class
{
    public static class VersionUtil
    {
        /// <summary>
        /// The claim module runs its newer version (web.config IsNewEClaim = 1), whose menu its own class builds.
        /// </summary>
        public static bool IsNewEClaim
        {
            get { return ConfigurationManager.AppSettings["IsNewEClaim"] == "1"; }
        }
    }

    public static class eAttendanceUtil
    {
        /// <summary>
        /// The signed-in user's LoginToken member of that name; blank where there is none.
        /// </summary>
        public static string GetTokenValue(string sName)
        {
            return eLeaveUtil.GetTokenValue(sName);
        }
    }

    public static class DateUtil
    {
        /// <summary>
        /// The day ("dd"), month ("mm") or four-digit year ("yy") of a date.
        /// </summary>
        public static string GetDayMonthYear(string sDate, string sPart)
        {
            DateTime date = Convert.ToDateTime(sDate);
            switch (sPart)
            {
                case "dd": return date.Day.ToString();
                case "mm": return date.Month.ToString();
                default: return date.Year.ToString();
            }
        }
    }
}

namespace Lorrerex.eSolution.ePayroll
{
    public static class ePayrollUtil
    {
        /// <summary>
        /// The signed-in user's LoginToken member of that name; blank where there is none.
        /// </summary>
        public static string GetTokenValue(string sName)
        {
            return eLeaveUtil.GetTokenValue(sName);
        }
    }
}
