using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The employee master's and e-documents' pages over HTTP on the started program, signed in as ADMIN.
    /// </summary>
    public class EmployeeProcSiteTests
    {
        /// <summary>
        /// The ad-hoc query page (UserControls/N_AdhocQuery) lists the employees with a tick box each; the first one
        /// ticked and "use query" activates an ad-hoc query of that one employee.
        /// </summary>
        [Fact]
        public void AdhocQueryActivatesTheQueryOfTheTickedEmployee()
        {
            using (var site = new WebSite())
            {
                site.SignIn();
                const string path = "UserControls/N_AdhocQuery.aspx";
                string page = site.Get(path);
                Assert.Contains("gvMain$ctl02$chkSelectMain", page);
                string result = site.PostBack(path, page, new Dictionary<string, string>
                {
                    { "gvMain$ctl02$chkSelectMain", "on" }, { "btnUseQuery", "btnUseQuery" },
                });
                Assert.Contains("Query Activated.", result);
                Assert.Matches("id=\"lblQuery\">AD-HOC<", result);
                Assert.Matches("id=\"lblTotalCount\">1<", result);
            }
        }
    }
}
