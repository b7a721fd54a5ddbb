using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll;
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
            InContext(path, query, writer, context =>
            {
                handler.ProcessRequest(context);
                context.Response.Flush();
            });
            return writer.ToString();
        }

        private static void InContext(string path, string query, TextWriter writer, Action<HttpContext> action)
        {
            var context = new HttpContext(new HttpRequest("", "http://127.0.0.1/ePayroll/" + path, query), new HttpResponse(writer));
            var session = new HttpSessionStateContainer("S1", new SessionStateItemCollection(), new HttpStaticObjectsCollection(),
                20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false);
            SessionStateUtility.AddHttpSessionStateToContext(context, session);
            context.Session["DbToken"] = new DbToken { Server = "127.0.0.1,1433", Database = "DEMO", User = "epayroll", Id = "ePayroll#2026", DbSource = 1 };
            HttpContext.Current = context;
            try
            {
                action(context);
            }
            finally
            {
                HttpContext.Current = null;
            }
        }

        [Fact]
        public void BankAutocompleteListsTheBankNamesThatStartWithThePrefix()
        {
            string output = Run(new AutocompleteData(), "PayrollSetup/AutocompleteData.ashx", "q=UNITED");

            Assert.Equal(new[] { "UNITED OVERSEAS BANK" }, output.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));
        }

        [Fact]
        public void LeftMenuHoldsTheSectionsTheUserMayViewEachOpeningItsFirstViewablePage()
        {
            var access = new DataTable();
            access.Columns.Add("NODE_ID", typeof(int));
            access.Columns.Add("PARENT_ID", typeof(int));
            access.Columns.Add("WORD", typeof(string));
            access.Columns.Add("ALLOW_VIEW", typeof(string));
            access.Rows.Add(1005010, 0, "Employee", "T");
            access.Rows.Add(200010, 1005010, "Details", "F");
            access.Rows.Add(200012, 1005010, "Bank", "T");
            access.Rows.Add(3005020, 0, "Payroll Setup", "F");
            DataTable menu = null;

            InContext("ePayrollIndex.aspx", "", new StringWriter(), context =>
            {
                context.Session["EPayrollToken"] = new EPayrollToken { DtUserAccess = access };
                menu = new LeftMenuDataSet().GetMenuDataSet("ADMIN", "ADMIN", "EPAYROLL").Tables[0];
            });

            Assert.Equal(new[] { 1005010, 200012 }, menu.Rows.Cast<DataRow>().Select(r => (int)r["NODE_ID"]));
            Assert.All(menu.Rows.Cast<DataRow>(), r => Assert.Equal("PayrollSetup/N_EMSBank.aspx", r["CONTROL"]));
        }
    }
}
