/*
 * Answers every request with the same two text lines, "line1" and "line2", each ending in a
 * newline; the output does not depend on the request.
 */
using System;
using System.Web;
using System.Web.Services;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.None)]
    public class CPFAutocomplete : IHttpHandler
    {
        private DbConnect dbConn = new DbConnect();

        public void ProcessRequest(HttpContext context)
        {
            string varValue = context.Request.QueryString["q"];
            context.Response.Write("line1" + Environment.NewLine);
            context.Response.Write("line2" + Environment.NewLine);
        }

        /// <summary>
        /// False means ASP.NET creates a new instance per request.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
