using System;
using System.IO;
using System.Web;
using System.Web.SessionState;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.PayrollSetup;
using Xunit;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The web application's (019) handlers run in-process on the SQL Server stand-in
    /// (stubs/SqlServer/run.sh, db/*.sql loaded), with the session tokens the sign-in leaves.
    /// </summary>
    public class WebAppTests
    {
        private static string Run(IHttpHandler handler, string path, string query)
        {
            var writer = new StringWriter();
            var context = new HttpContext(new HttpRequest("", "http://127.0.0.1/ePayroll/" + path, query), new HttpResponse(writer));
            var session = new HttpSessionStateContainer("S1", new SessionStateItemCollection(), new HttpStaticObjectsCollection(),
                20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false);
            SessionStateUtility.AddHttpSessionStateToContext(context, session);
            context.Session["DbToken"] = new DbToken { Server = "127.0.0.1,1433", Database = "DEMO", User = "epayroll", Id = "ePayroll#2026", DbSource = 1 };
            HttpContext.Current = context;
            try
            {
                handler.ProcessRequest(context);
                context.Response.Flush();
            }
            finally
            {
                HttpContext.Current = null;
            }
            return writer.ToString();
        }

        [Fact]
        public void BankAutocompleteListsTheBankNamesThatStartWithThePrefix()
        {
            string output = Run(new AutocompleteData(), "PayrollSetup/AutocompleteData.ashx", "q=UNITED");

            Assert.Equal(new[] { "UNITED OVERSEAS BANK" }, output.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));
        }
    }
}
