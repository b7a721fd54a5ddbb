using System.Web;
using System.Web.Services;

namespace Lorrerex.eSolution.ePayroll.AddOn
{
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class Handler1 : IHttpHandler
    {

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            context.Response.AddHeader("Content-Disposition", "attachment; filename=CPFLine.txt");

        }

        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
