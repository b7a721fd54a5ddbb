using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Lorrerex.Data.Helpers;
using Lorrerex.DbUtil;
using Xunit;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The two employee self-service portals over HTTP, as an employee goes through them from their sign-in
    /// (host/start.sh serves them: http://127.0.0.1:8080/ePaySlip/ and /eIRAS/). Each test makes its own
    /// employee, with her stored payslip and IR8A, and removes them; the module settings are db/46_portals.sql's
    /// (pwd_mtd 1: the portal password is EMPLOYEE.E_PASS).
    /// </summary>
    public class PortalSiteTests : IDisposable
    {
        private const string PaySlipSite = "http://127.0.0.1:8080/ePaySlip/";
        private const string IrasSite = "http://127.0.0.1:8080/eIRAS/";

        private readonly DbToken token = new DbToken { Server = "127.0.0.1,1433", Database = "DEMO", User = "epayroll", Id = "ePayroll#2026", DbSource = 1 };
        private readonly string empNo = "PT" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
        private readonly DbHelper db;

        public PortalSiteTests()
        {
            db = DbHelperFactory.Instance(token);
            db.ExecuteNonQuery("insert into EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE, E_PASS) values ({0}EMP_NO, 'PORTAL TEST', 'DEMO', 'Start#123')",
                new Dictionary<string, object> { { "EMP_NO", empNo } });
        }

        public void Dispose()
        {
            var key = new Dictionary<string, object> { { "EMP_NO", empNo } };
            db.ExecuteNonQuery("delete from TPAYSLIP where EMPCODE = {0}EMP_NO", key);
            db.ExecuteNonQuery("delete from E_IRAS where EMPNO = {0}EMP_NO", key);
            db.ExecuteNonQuery("delete from EMPLOYEE where EMP_NO = {0}EMP_NO", key);
        }

        private static byte[] Pdf(string text)
        {
            return Encoding.ASCII.GetBytes("%PDF-1.4\n% " + text + "\n%%EOF\n");
        }

        [Fact]
        public void EmployeeViewsHerPayslipAndChangesHerPassword()
        {
            db.ExecuteNonQuery("insert into TPAYSLIP (EMPCODE, PERIOD, CYCLE, COMPANYCODE, TPAYSLIP) values ({0}EMP_NO, '202601', 'E', 'DEMO', {0}PDF)",
                new Dictionary<string, object> { { "EMP_NO", empNo }, { "PDF", Pdf("payslip of " + empNo) } });

            using (var site = new WebSite(PaySlipSite))
            {
                // The sign-in hands on to the payslip page, which offers her period.
                string page = site.SignIn("Start#123", empNo);
                Assert.Contains("Online Payslip Viewer", page);
                Assert.Contains("value=\"202601E\"", page);

                var preview = new Dictionary<string, string> { { "ddlPeriod", "202601E" }, { "ddlReportType", "1" }, { "btnPreview", "btnPreview" } };

                // A wrong password is refused with the portal's message.
                preview["txtPassword"] = "wrong";
                string refused = site.PostBack("PaySlip/PaySlipLogin.aspx?role=emp", page, preview);
                Assert.Contains("alert('Invalid Password')", refused);

                // Her password opens the period's payslip: the stored PDF.
                preview["txtPassword"] = "Start#123";
                string pdf = site.PostBack("PaySlip/PaySlipLogin.aspx?role=emp", page, preview);
                Assert.StartsWith("%PDF", pdf);
                Assert.Contains("payslip of " + empNo, pdf);
                Assert.DoesNotContain("<html", pdf);

                // The password change: the module's page sends her on with its encrypted query.
                string change = site.Get("PaySlip/PaySlipChangePassword.aspx");
                string action = System.Net.WebUtility.HtmlDecode(Regex.Match(change, "<form[^>]* action=\"([^\"]+)\"").Groups[1].Value);
                string changed = site.PostBack(action, change, new Dictionary<string, string>
                {
                    { "txtOldPassword", "Start#123" }, { "txtNewPassword", "Next#456" }, { "txtConfirmPassword", "Next#456" }, { "btnSave", "btnSave" },
                });
                Assert.Contains("Your password has been changed.", changed);
            }

            // The new password is kept encrypted, and signs her in; the old one no longer does.
            object stored = db.ExecuteScalar("select E_PASS from EMPLOYEE where EMP_NO = {0}EMP_NO", new Dictionary<string, object> { { "EMP_NO", empNo } });
            Assert.NotEqual("Next#456", stored.ToString());
            using (var site = new WebSite(PaySlipSite))
            {
                Assert.Contains("Invalid Employee No/Password.", site.SignIn("Start#123", empNo));
                Assert.Contains("Online Payslip Viewer", site.SignIn("Next#456", empNo));
            }
        }

        [Fact]
        public void EmployeeViewsHerIR8AOfTheYear()
        {
            db.ExecuteNonQuery("insert into E_IRAS (EMPNO, COMPANY_CODE, YEAR, TYPE, REPORT) values ({0}EMP_NO, 'DEMO', '2025', '6', {0}PDF)",
                new Dictionary<string, object> { { "EMP_NO", empNo }, { "PDF", Pdf("IR8A 2025 of " + empNo) } });

            using (var site = new WebSite(IrasSite))
            {
                string page = site.SignIn("Start#123", empNo);
                Assert.Contains("Online IRAS Viewer", page);
                Assert.Contains("<option value=\"2025\">2025</option>", page);
                Assert.Contains(">IR8A</option>", page);

                string pdf = site.PostBack("Iras/IrasLogin.aspx?role=emp", page, new Dictionary<string, string>
                {
                    { "txtPassword", "Start#123" }, { "ddlYearMonthCycle", "2025" }, { "ddlReportType", "6" }, { "btnPreview", "btnPreview" },
                });
                Assert.StartsWith("%PDF", pdf);
                Assert.Contains("IR8A 2025 of " + empNo, pdf);
                Assert.DoesNotContain("<html", pdf);
            }
        }
    }
}
