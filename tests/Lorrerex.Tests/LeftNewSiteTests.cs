using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>The eSolution portal's left menu frame (Lorrerex/eSolution/LeftNew) over HTTP on the started program, signed in as ADMIN.</summary>
    public class LeftNewSiteTests
    {
        // With no module chosen the frame holds the ePayroll menu: the sections of the ADMIN group's rights in the
        // menu tables, each opening its page in the main frame.
        [Fact]
        public void LeftNewShowsTheEPayrollMenuOfTheAdminsRights()
        {
            string section = Read("SELECT G.WORD FROM GROUP_PROFILE_DETAILS G JOIN GROUP_USER_PROFILE U ON U.GROUP_ID = G.GROUP_ID AND U.PROFILE_ID = G.PROFILE_ID " +
                "WHERE U.USERID = 'ADMIN' AND G.NODE_ID = 3005020 AND G.ALLOW_VIEW = 'T'").Rows[0][0].ToString().Trim();
            using (var site = new WebSite())
            {
                Assert.Contains("ePayrollMain.aspx", site.SignIn());
                string html = site.Get("Lorrerex/eSolution/LeftNew.aspx");
                Assert.Contains(section, html);
                Assert.Contains("PayrollSetup/N_E_Payroll.aspx", html);
            }
        }
    }
}
