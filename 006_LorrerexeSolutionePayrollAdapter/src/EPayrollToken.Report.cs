using System.Web;

namespace Lorrerex.eSolution.ePayroll
{
    public partial class EPayrollToken
    {
        /// <summary>
        /// The signed-in user's token, as the pages keep it in Session["EPayrollToken"]; null
        /// when the session holds none.
        /// </summary>
        public static EPayrollToken Current
        {
            get { return HttpContext.Current.Session["EPayrollToken"] as EPayrollToken; }
        }
    }
}
