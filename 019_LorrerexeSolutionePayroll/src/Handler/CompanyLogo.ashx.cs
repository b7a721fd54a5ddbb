/*
 * Sends a company's logo for the compCode query value. It opens a connection with the session's
 * DbToken, gets the logo bytes from CompanyAdapter and closes the connection before writing
 * anything. The bytes go out as image/jpeg only when at least one byte came back. With no compCode
 * or an empty array, the response has no body.
 */
using System;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.IO;

namespace Lorrerex.eSolution.ePayroll.Handler
{
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class CompanyLogo : IHttpHandler, System.Web.SessionState.IRequiresSessionState
    {
        Lorrerex.DbUtil.DbConnect DbConn = new Lorrerex.DbUtil.DbConnect();
        public void ProcessRequest(HttpContext context)
        {


            string compCode = context.Request.QueryString["compCode"];
            if (compCode != null)
            {
                MemoryStream ms = new MemoryStream();
                CompanyAdapter a = new CompanyAdapter();
                // The session is readable here because the class implements IRequiresSessionState.
                DbConn.OpenConnection(System.Web.HttpContext.Current.Session["DbToken"] as Lorrerex.DbUtil.DbToken);

                Byte[] bytes;
                bytes = a.getCompanyLogo(ref DbConn, compCode);
                // The connection is released before the response is built, whether or not an image
                // follows.
                DbConn.CloseConnection();
                if (bytes.Length > 0)
                {
                    context.Response.ContentType = "image/jpeg";
                    ms.Write(bytes, 0, bytes.Length);

                    context.Response.Buffer = true;
                    context.Response.BinaryWrite((byte[])bytes);
                    ms.Dispose();
                }

            }


        }

        /// <summary>
        /// Returning false makes ASP.NET create a fresh handler per request, so the DbConn field is
        /// never shared between requests.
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
