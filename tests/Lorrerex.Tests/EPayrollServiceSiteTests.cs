using System.Net.Http;
using System.Text;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// 019's EPayroll.asmx, the pay data entry's script service, called as its scripts call it (JSON) by the signed-in
    /// ADMIN on the started program.
    /// </summary>
    public class EPayrollServiceSiteTests
    {
        private const string Token = "\"Accesstoken\": {\"SqlServer\": \"127.0.0.1,1433\", \"CompanyKey\": \"DEMO\", \"User\": {\"UserID\": \"ADMIN\"}}";

        private static string Call(WebSite site, string operation, string json)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, WebSite.EPayroll + "EPayroll.asmx/" + operation) { Content = new StringContent(json, Encoding.UTF8, "application/json") };
            return site.Send(request).Content.ReadAsStringAsync().Result;
        }

        // ED_loadTRX lists the employee's pay lines of the period and cycle; ED_loadAW, which gets no pay code, lists
        // none; the pay code loads list the year's allowances (BACK) apart from its deductions; the period load the year.
        [Fact]
        public void LoadsListThePayLinesPayCodesAndPeriods()
        {
            using (var site = new WebSite())
            {
                site.SignIn();
                string args = "{" + Token + ", \"cycle\": \"E\", \"emp_no\": \"IRS00001\", \"period\": \"202601\", \"isCycle\": false}";
                Assert.Contains("5000", Call(site, "ED_loadTRX", args));
                Assert.Equal("{\"d\":[]}", Call(site, "ED_loadAW", args));
                string codes = "{" + Token + ", \"reportUtil\": {}}";
                Assert.Contains("\"ALLOW_CODE\":\"BACK\"", Call(site, "ED_LoadAllowance", codes));
                Assert.DoesNotContain("\"BACK\"", Call(site, "ED_LoadDeduction", codes));
                Assert.Contains("\"ALLOW_CODE\":\"BACK\"", Call(site, "ED_LoadEarnDeduction", codes));
                Assert.Contains("\"PERIOD\":\"202612\"", Call(site, "ED_LoadPeriod", "{" + Token + ", \"CYCLE\": \"E\", \"emp_no\": \"IRS00001\"}"));
            }
        }

        // ED_LoadUpdate sets the employee's allowance line of the pay code to the row's amount.
        [Fact]
        public void UpdateSetsTheAllowanceLineToTheRowsAmount()
        {
            string[] cleanup = { "DELETE FROM P_HTRX WHERE EMPCODE = 'IRS00001' AND PAYCODE = 'EPTESTAW'" };
            Run(cleanup);
            Run("INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY) VALUES ('202601', 'E', 'IRS00001', 'EPTESTAW', 'ALLOW', 100, 0, 'DEMO')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string args = "{\"Data\": \"[{\\\"AMOUNT\\\": 250}]\", \"Type\": \"AW\", \"PayCode\": \"EPTESTAW\", " + Token + ", \"cycle\": \"E\", \"emp_no\": \"IRS00001\", \"period\": \"202601\", \"isCycle\": false}";
                    Assert.Equal("{\"d\":true}", Call(site, "ED_LoadUpdate", args));
                }
                Assert.Equal(250m, System.Convert.ToDecimal(Read("SELECT AMT_EE FROM P_HTRX WHERE EMPCODE = 'IRS00001' AND PAYCODE = 'EPTESTAW'").Rows[0][0]));
            }
            finally
            {
                Run(cleanup);
            }
        }

        // PV_GetAllowanceCount lists the allowances paid in the period range to the employees of the session's saved query.
        [Fact]
        public void SavedQueryListsThePeriodsAllowances()
        {
            string[] cleanup = { "DELETE FROM P_HTRX WHERE EMPCODE = 'IRS00001' AND PAYCODE = 'EPTESTQ'" };
            Run(cleanup);
            Run("INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', 'IRS00001', 'EPTESTQ', 'ALLOW', 80, 0, 'DEMO', 'F')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    Assert.Contains("\"PAYCODE\":\"EPTESTQ\"", Call(site, "PV_GetAllowanceCount", "{" + Token + ", \"obj\": [\"202601\", \"202601\", \"E\", false]}"));
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // Export_DownloadExcelDataEntry fills the plainest ExcelReport.xls with the pay lines of the sign-in's period and cycle.
        [Fact]
        public void DataEntryExportWritesThePeriodsPayLinesToExcel()
        {
            string[] cleanup = { "DELETE FROM P_HTRX WHERE EMPCODE = 'IRS00001' AND PAYCODE = 'EPTESTX'" };
            Run(cleanup);
            Run("INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', 'IRS00001', 'EPTESTX', 'ALLOW', 90, 0, 'DEMO', 'F')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string json = Call(site, "Export_DownloadExcelDataEntry", "{" + Token + "}");
                    Assert.StartsWith("{\"d\":[208,207,17,224,", json);
                    byte[] xls = System.Array.ConvertAll(json.Substring(6, json.Length - 8).Split(','), byte.Parse);
                    Assert.Contains("EPTESTX", Encoding.ASCII.GetString(xls));
                }
            }
            finally
            {
                Run(cleanup);
            }
        }
    }
}
