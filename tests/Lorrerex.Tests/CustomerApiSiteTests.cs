using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The customer API pages of ReportFlex over HTTP, signed in as ADMIN on the started program (login period 202601):
    /// the pay history JSON (ApiPayHistory) and the departments' total salary (CustomizeReport/ApiPayrollSubmission),
    /// each generated and posted to stubs/CustomerApi (127.0.0.1:8791, db/94's addresses), started here where it is
    /// not running yet. Each test makes its own employee and removes it and the rows its run wrote again.
    /// </summary>
    public class CustomerApiSiteTests
    {
        private static Process StartCustomerApi()
        {
            try { using (new TcpClient("127.0.0.1", 8791)) return null; }
            catch (SocketException) { }
            string dir = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs", "CustomerApi"))) dir = Path.GetDirectoryName(dir);
            var api = Process.Start(new ProcessStartInfo("python3", Path.Combine(dir, "stubs", "CustomerApi", "server.py") + " 8791") { UseShellExecute = false });
            for (int i = 0; i < 50; i++)
            {
                try { using (new TcpClient("127.0.0.1", 8791)) return api; }
                catch (SocketException) { System.Threading.Thread.Sleep(100); }
            }
            return api;
        }

        private static string[] RemoveEmployee(string emp) => new[]
        {
            "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM YTDEMPL WHERE EMP_CODE = '" + emp + "'",
            "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
        };

        private static readonly string[] RemovePayHistory =
        {
            "DELETE FROM API_PAYHISTORY_LOG WHERE JSON_ID IN (SELECT ID FROM API_PAYHIS_HEADER WHERE PERIOD = '202601')",
            "DELETE FROM API_PAYHIS_DETAIL WHERE JSON_ID IN (SELECT ID FROM API_PAYHIS_HEADER WHERE PERIOD = '202601')",
            "DELETE FROM API_PAYHIS_HEADER WHERE PERIOD = '202601'",
        };

        /// <summary>
        /// Pay history API: the run (the progress bar's task) builds the period's salary JSON from the employee's pay rows
        /// (basic salary, nett pay, CPF) and keeps it with its employees; Call API posts it with the vendor id and key of
        /// WEBAPIKEY, and the customer's answer is shown and logged as passed. DEMO's send carries DEMO's employees (the
        /// seeded IRS00001 and RPS00001 too), not another company's with a YTDEMPL row of the period (MY00001).
        /// </summary>
        [Fact]
        public void ApiPayHistoryGeneratesAndPostsThePeriodsSalaryJson()
        {
            Run(RemovePayHistory);
            Run(RemoveEmployee("APIPH1"));
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, HIRED_DATE, DEPARTMENT_CODE) VALUES ('APIPH1', 'PAY HISTORY API TEST', 'DEMO', '2020-01-06', 'GEN')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, COST_CENTRE, CATEGORY, OCCUPATION, SECTION, DEPARTMENT) VALUES ('APIPH1', '202601', 'DEMO', '', '', '', '', 'GEN')",
                "INSERT INTO YTDEMPL (EMP_CODE, PERIOD, CYCLE, AWCPFEMPER, OWCPFEMPER, AWCPFEMPEE, OWCPFEMPEE) VALUES ('APIPH1', '202601', 'E', 0, 510, 0, 600)",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, RATE, FREQUENCY, COMPANY) VALUES ('202601', 'E', 'APIPH1', 'BASIC', 'WAGES', 3000, 0, 3000, 22, 'DEMO')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, RATE, FREQUENCY, COMPANY) VALUES ('202601', 'E', 'APIPH1', 'CPFEMP', 'WAGES', -600, 510, 0, 1, 'DEMO')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, RATE, FREQUENCY, COMPANY) VALUES ('202601', 'E', 'APIPH1', 'NETT_WAGE', 'WAGES', 2400, 0, 0, 1, 'DEMO')");
            bool otherCompany = Read("SELECT EMP_CODE FROM YTDEMPL WHERE EMP_CODE = 'MY00001' AND PERIOD = '202601'").Rows.Count == 0;
            if (otherCompany) Run("INSERT INTO YTDEMPL (EMP_CODE, PERIOD, CYCLE, OWCPFEMPEE, OWCPFEMPER) VALUES ('MY00001', '202601', 'E', 0, 0)");
            Process api = StartCustomerApi();
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string page = "ReportFlex/ApiPayHistory.aspx";
                    string html = site.PostBack(page, site.Get(page), new Dictionary<string, string> { { "ddlPeriod", "202601" }, { "__EVENTTARGET", "pbProcessStatus" }, { "__EVENTARGUMENT", "" } });
                    string json = Read("SELECT JSON_DATA FROM API_PAYHIS_HEADER WHERE PERIOD = '202601'").Rows[0]["JSON_DATA"].ToString();
                    Assert.Contains("\"EmployeeCode\":\"APIPH1\"", json);
                    Assert.Contains("\"SalaryFixed\":3000.0", json);
                    Assert.Contains("\"NetPay\":2400.0", json);
                    Assert.Contains("\"TotalCPF\":1110.0", json);
                    Assert.Contains("\"EmployeeCode\":\"RPS00001\"", json);
                    Assert.Contains("\"EmployeeCode\":\"IRS00001\"", json);
                    Assert.DoesNotContain("MY00001", json);
                    html = site.PostBack(page, html, new Dictionary<string, string> { { "ddlPeriod", "202601" }, { "btnHiddenLoadReport", "btnHiddenLoadReport" } });
                    Assert.Contains("Generated successful.", html);
                    Assert.Contains("<td>APIPH1</td><td>PAY HISTORY API TEST</td><td>General</td><td>E</td>", html);
                    html = site.PostBack(page, html, new Dictionary<string, string> { { "ddlPeriod", "202601" }, { "btnCallApi", "btnCallApi" } });
                    Assert.Matches("Status Code: 200: 3 salary records of [A-Z0-9,]*APIPH1[A-Z0-9,]* received", html);
                    DataTable log = Read("SELECT API_STATUS FROM API_PAYHISTORY_LOG WHERE JSON_ID IN (SELECT ID FROM API_PAYHIS_HEADER WHERE PERIOD = '202601')");
                    Assert.Equal("Pass", log.Rows[0]["API_STATUS"].ToString());
                }
            }
            finally
            {
                Run(RemovePayHistory);
                Run(RemoveEmployee("APIPH1"));
                if (otherCompany) Run("DELETE FROM YTDEMPL WHERE EMP_CODE = 'MY00001' AND PERIOD = '202601'");
                if (api != null) { api.Kill(); api.Dispose(); }
            }
        }

        /// <summary>
        /// Payroll submission to the CYVEFEN API: Generate sums the period's pay by department (man-hours apart) into
        /// the total salary rows; Send posts each department's total, and the call is logged with what was sent.
        /// </summary>
        [Fact]
        public void ApiPayrollSubmissionGeneratesAndSendsTheDepartmentsTotalSalary()
        {
            int lastTotal = Convert.ToInt32(Read("SELECT ISNULL(MAX(ID), 0) M FROM API_TOTAL_SALARY").Rows[0]["M"]);
            int lastStatus = Convert.ToInt32(Read("SELECT ISNULL(MAX(ID), 0) M FROM WEB_API_STATUS").Rows[0]["M"]);
            Run(RemoveEmployee("APIPS1"));
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, HIRED_DATE, DEPARTMENT_CODE) VALUES ('APIPS1', 'PAYROLL SUBMISSION API TEST', 'DEMO', '2020-01-06', 'GEN')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, RATE, FREQUENCY, COMPANY, DEPARTMENT) VALUES ('202601', 'E', 'APIPS1', 'BASIC', 'WAGES', 3000, 0, 3000, 22, 'DEMO', 'GEN')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, RATE, FREQUENCY, COMPANY, DEPARTMENT) VALUES ('202601', 'E', 'APIPS1', 'MANHOUR', 'WAGES', 176, 0, 0, 1, 'DEMO', 'GEN')");
            Process api = StartCustomerApi();
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string page = "ReportFlex/CustomizeReport/ApiPayrollSubmission.aspx";
                    string html = site.PostBack(page, site.Get(page), new Dictionary<string, string> { { "ddlPeriod", "202601" }, { "btnGenerate", "btnGenerate" } });
                    Assert.Contains("Generated successful.", html);
                    DataTable total = Read("SELECT COMPANY, TOTAL_SALARY, FREQ FROM API_TOTAL_SALARY WHERE ID > " + lastTotal + " AND DEPARTMENT = 'GEN' AND PERIOD = '202601'");
                    Assert.Equal(1, total.Rows.Count);
                    Assert.Equal(3000m, Convert.ToDecimal(total.Rows[0]["TOTAL_SALARY"]));
                    Assert.Equal(176m, Convert.ToDecimal(total.Rows[0]["FREQ"]));

                    html = site.PostBack(page, html, new Dictionary<string, string> { { "ddlPeriod", "202601" }, { "btnCallApi", "btnCallApi" } });
                    Assert.Contains("Data Sent.", html);
                    Assert.Contains("Department :GEN", html);
                    DataTable status = Read("SELECT MESSAGE FROM WEB_API_STATUS WHERE ID > " + lastStatus + " AND CLIENT = 'CYVEFEN' AND API_NAME = 'TotalSalary' AND STATUS_CODE = '200'");
                    Assert.Contains(status.Rows.Cast<DataRow>(), r => r["MESSAGE"].ToString() == "Total salary 3000 of department GEN, period 202601 received");
                }
            }
            finally
            {
                Run("DELETE FROM API_TOTAL_SALARY WHERE ID > " + lastTotal, "DELETE FROM WEB_API_STATUS WHERE ID > " + lastStatus + " AND CLIENT = 'CYVEFEN'");
                Run(RemoveEmployee("APIPS1"));
                if (api != null) { api.Kill(); api.Dispose(); }
            }
        }
    }
}
