using System.Net.Http;
using System.Text;
using Xunit;

namespace Lorrerex.Tests
{
    /// <summary>
    /// 019's EPayroll.asmx, the pay data entry's script service, called as its scripts call it (JSON) by the signed-in
    /// ADMIN on the started program.
    /// </summary>
    public class EPayrollServiceSiteTests
    {
        private static string Call(WebSite site, string operation, string json)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, WebSite.EPayroll + "EPayroll.asmx/" + operation) { Content = new StringContent(json, Encoding.UTF8, "application/json") };
            return site.Send(request).Content.ReadAsStringAsync().Result;
        }

        // ED_loadTRX lists the employee's pay lines of the period and cycle; a load whose rule nothing tells says so.
        [Fact]
        public void TransactionLoadListsTheEmployeesPayLinesAndAnUntoldLoadSaysSo()
        {
            using (var site = new WebSite())
            {
                site.SignIn();
                string args = "{\"Accesstoken\": {\"SqlServer\": \"127.0.0.1,1433\", \"CompanyKey\": \"DEMO\", \"User\": {\"UserID\": \"ADMIN\"}}, \"cycle\": \"E\", \"emp_no\": \"IRS00001\", \"period\": \"202601\", \"isCycle\": false}";
                string trx = Call(site, "ED_loadTRX", args);
                Assert.Contains("5000", trx);
                Assert.Contains("ED_loadAW: nothing in the code tells", Call(site, "ED_loadAW", args));
            }
        }
    }
}
