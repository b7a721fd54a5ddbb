using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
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
        private const string Site = "http://127.0.0.1:8080/ePayroll/";

        private static string SignIn(HttpClient client, string password)
        {
            string form = client.GetStringAsync(Site + "Login.aspx").Result;
            var fields = new Dictionary<string, string>
            {
                { "__VIEWSTATE", Hidden(form, "__VIEWSTATE") },
                { "__EVENTVALIDATION", Hidden(form, "__EVENTVALIDATION") },
                { "txtCompany", "DEMO" },
                { "txtUserId", "ADMIN" },
                { "txtPassword", password },
                { "btnLogin", "Sign In" },
            };
            HttpResponseMessage response = client.PostAsync(Site + "Login.aspx", new FormUrlEncodedContent(fields)).Result;
            return response.Content.ReadAsStringAsync().Result;
        }

        private static string Hidden(string html, string name)
        {
            Match m = Regex.Match(html, "id=\"" + name + "\" value=\"([^\"]*)\"");
            return m.Success ? System.Net.WebUtility.HtmlDecode(m.Groups[1].Value) : string.Empty;
        }

        private static HttpClient Browser()
        {
            return new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = true });
        }

        [Fact]
        public void SignInReachesTheHomePage()
        {
            using (HttpClient client = Browser())
            {
                string index = SignIn(client, "Admin#2026");
                Assert.Contains("SubMenu.aspx", index);
                Assert.Contains("ePayrollMain.aspx", index);

                // The left menu: the sections of the user's rights in the database, each opening a page.
                string menu = client.GetStringAsync(Site + "SubMenu.aspx?IconNodeId=0").Result;
                Assert.Contains("Payroll Setup", menu);
                Assert.Contains("PayrollSetup/N_E_Payroll.aspx", menu);

                // The home page greets the user; with no licence (no HEADCOUNT) it shows the licence message.
                string home = client.GetStringAsync(Site + "IconMenu/Index.aspx").Result;
                Assert.Matches("Good (Morning|Afternoon|Evening) ADMIN", home);
                Assert.Contains("HEADCOUNT table is missing", home);
            }
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            using (HttpClient client = Browser())
            {
                string page = SignIn(client, "not-the-password");
                Assert.Contains("Invalid User/Password.", page);
                Assert.DoesNotContain("SubMenu.aspx", page);
            }
        }
    }
}
