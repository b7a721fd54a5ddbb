/*
 * Sends an employee's photo for the empID query value. It opens a connection with the session's
 * DbToken, gets the photo bytes from EmployeeAdapter and closes the connection. The bytes go out
 * as image/jpeg only when the array is not empty. A missing empID or an empty array gives a
 * response with no body.
 */
using System;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using Lorrerex.eSolution.ePayroll.Adapter;
using System.IO;

namespace Lorrerex.eSolution.ePayroll.Handler
{
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class UploadPhoto : IHttpHandler, System.Web.SessionState.IRequiresSessionState
    {
        Lorrerex.DbUtil.DbConnect DbConn = new Lorrerex.DbUtil.DbConnect();
        public void ProcessRequest(HttpContext context)
        {


            string empID = context.Request.QueryString["empID"];
            if (empID != null)
            {
                MemoryStream ms = new MemoryStream();
                EmployeeAdapter a = new EmployeeAdapter();
                // The session lookup depends on IRequiresSessionState; the connection is opened
                // with the token stored under DbToken.
                DbConn.OpenConnection(System.Web.HttpContext.Current.Session["DbToken"] as Lorrerex.DbUtil.DbToken);

                Byte[] bytes;
                bytes = a.getEmployeePhoto(ref DbConn, empID);
                    // The connection is closed before any output, so it is released even when no
                    // photo is written.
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
        /// False means a new instance per request, so the DbConn field is not reused across
        /// requests.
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
