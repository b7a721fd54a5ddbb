using Xunit;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The program's start over HTTP, as a browser goes through it: the sign-in of the ePayroll web
    /// application and its home page. Needs the host running (host/start.sh: the SQL Server stand-in,
    /// the services, the site on http://127.0.0.1:8080/ePayroll/).
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void SignInReachesTheHomePage()
        {
            using (var site = new WebSite())
            {
                string index = site.SignIn();
                Assert.Contains("SubMenu.aspx", index);
                Assert.Contains("ePayrollMain.aspx", index);

                // The left menu: the sections of the user's rights in the database, each opening a page.
                string menu = site.Get("SubMenu.aspx?IconNodeId=0");
                Assert.Contains("Payroll Setup", menu);
                Assert.Contains("PayrollSetup/N_E_Payroll.aspx", menu);

                // The home page greets the user; with no licence (no HEADCOUNT) it shows the licence message.
                string home = site.Get("IconMenu/Index.aspx");
                Assert.Matches("Good (Morning|Afternoon|Evening) ADMIN", home);
                Assert.Contains("HEADCOUNT table is missing", home);
            }
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            using (var site = new WebSite())
            {
                string page = site.SignIn("not-the-password");
                Assert.Contains("Invalid User/Password.", page);
                Assert.DoesNotContain("SubMenu.aspx", page);
            }
        }
    }
}
